using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	// startFileConverter, moved from 010's WindowsVersion/MainProcess.ColorSpaceAndBitmap.cs: hands a request to FileConverter.exe over its IPC channel.
	public partial class MainProcess
	{
		// クライアント通信用の構造体
		private RemoteTranceObject.ClassFileInfo m_msg;

		public void startFileConverter(ImageFileInfo fileInfo, string argInputFileName,string outFileName, Ifd param,int mode=0)
		{
			string inputFileName = argInputFileName;
			Process[] pr = null;

			String FileName = null;
			// mode chooses the input path: 0 joins the temp folder and the given name, 1 uses
			// fileInfo.FileName, and any other value uses the given name as it is. The same mode
			// is also passed on to DataTrance.
			if (mode == 0)
			{
				FileName = m_tmpPath + System.IO.Path.DirectorySeparatorChar + inputFileName;
			}
			else if (mode == 1)
			{
				FileName = fileInfo.FileName;
			}
			else
			{
				FileName = inputFileName;
			}

			try
			{
				//FileConverterがタスクリストに登録されているか。
				pr = Process.GetProcessesByName("FileConverter");
				// Under Mono the converter runs in the runtime's process, which has another name.
				if (Type.GetType("Mono.Runtime") != null)
				{
					pr = Process.GetProcesses();
				}
				bool isExist = false;

				// isExist ends true if any listed process matches. If a converter is already
				// running, channel registration is skipped and only the proxy lookup below runs.
				foreach (Process tmp in pr)
				{
					if (isMonoFileConverter(tmp))
					{
						isExist = true;
					}
				}

				//タスクリストになかったら起動する。
				if (!isExist)
				{

					//プロセス set
					ProcessStartInfo startInfo = new ProcessStartInfo();
					// The converter is started from the application base folder with a hidden
					// window and is not waited on; the 500 ms sleep gives it time to open its IPC
					// server.
					startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "FileConverter.exe";
					startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    DortanexPhotoProUtility.Log("System.Environment.UserDomainName: " + System.Environment.UserDomainName);
                    DortanexPhotoProUtility.Log("System.Environment.UserName: " + System.Environment.UserName);

					Process.Start(startInfo);
					Thread.Sleep(500);
					IpcClientChannel ipcc = new IpcClientChannel();
					int Retry = 0;

					// Registration is tried up to 100 times with no pause between tries. The two
					// HResults handled below end the loop as success; any other RemotingException
					// leads to another try, and exceptions of other types leave the loop and reach
					// the outer catch.
					for (Retry = 0; Retry < 100; ++Retry)
					{
						try
						{
							DortanexPhotoProUtility.Log(" *** exec RegisterChannel: pre : count = " + (Retry + 1)); // Trace
							ChannelServices.RegisterChannel(ipcc, false);
							break;
						}
						catch (RemotingException e)
						{
							int iHR = Marshal.GetHRForException(e);
							DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message + " hresult:" + iHR);

							// 既にChannelが登録されている場合
							if (iHR == -2146233077 ||
								iHR == -2146233087)
							{
								DortanexPhotoProUtility.Log("--Exception this HResult:" + e.Message + " is already registered. so ignore this exception");
								break;
							}
						}
					}
					// Retry reaches 100 only when no attempt broke out of the loop.
					if (Retry == 100)
					{
						DortanexPhotoProUtility.Log("give up to RegisterChannel");
						throw new RemotingException();
					}

				} // if(!isExist)

                // クライアント通信用の構造体
                m_msg = (RemoteTranceObject.ClassFileInfo)Activator.GetObject(typeof(RemoteTranceObject.ClassFileInfo),
													"ipc://FileConverter_Process/message");

				// ファイルコンバータ
				DortanexPhotoProUtility.Log("inputFile: " + FileName);

				int ConvRetry = 0;
				int C_RETRY_MAX = 30;
				// A RemotingException waits 5 s before the next try, so 30 failures take about 150
				// s. Any other exception is logged and the loop tries again at once. The loop ends
				// early only when DataTrance returns normally.
				for (ConvRetry = 0; ConvRetry < C_RETRY_MAX; ConvRetry++)
				{
					try
					{
						DortanexPhotoProUtility.LogDebug("FileConv Connect!");
						m_msg.DataTrance(mode, outFileName, FileName, fileInfo, param);
						break;
					}
					catch (RemotingException e)
					{
						DortanexPhotoProUtility.LogDebug("FileConv Failed!");
						DortanexPhotoProUtility.Log("RemotingException occurred hr: " + Marshal.GetHRForException(e) + " msg:" + e.Message + " but try next:" + ConvRetry);
						Thread.Sleep(5000);
					}
					catch (Exception e)
					{
						DortanexPhotoProUtility.LogDebug("FileConv Failed!");
						//ファイルコンバータ側でエラーが発生しているか、ファイルが生成できている場合
						DortanexPhotoProUtility.Log("--Exception occurred but might be created output file by FileConverter." + "msg:" + e.Message); // Trace
					}
				}
				if (ConvRetry == C_RETRY_MAX)
				{
					DortanexPhotoProUtility.Log("give up to m_msg.DataTrance");
					throw new RemotingException();
				}
				// The output file's presence is only logged; a missing file does not raise an
				// error here.
				if (System.IO.File.Exists(outFileName))
				{
					DortanexPhotoProUtility.Log("output file exsist so succeeded. Outputfile:" + outFileName);
				}

				// 撮影データ変換処理 End
				DortanexPhotoProUtility.LogDebug("FileConvFinish");
			}
			catch (RemotingException e)
			{
				DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
				throw;
			}
			catch (DortanexPhotoProException e)
			{
				DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
				throw e;
			}
			catch (Exception e)
			{
				DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
				// throwDortanexException always throws, so any other exception leaves this method
				// wrapped with its mapped error ID.
				DortanexPhotoProException.throwDortanexException(e);
			}
		}

		/// <summary>
		/// Under Mono a FileConverter.exe process is the runtime's process that has loaded FileConverter.exe.
		/// </summary>
		private static bool isMonoFileConverter(Process process)
		{
			// a process listed a moment ago may have exited since: its name and modules then throw
			try
			{
				if (process.ProcessName == "FileConverter")
				{
					return true;
				}
				// Reading Modules can throw for a process that has exited or cannot be accessed;
				// the catch below turns that into false.
				foreach (ProcessModule module in process.Modules)
				{
					if (module.ModuleName == "FileConverter.exe")
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}
}
