/*
 * Runs one background task that takes commands from the shared queue and appends formatted lines
 * to a log file named once at start. Output commands are filtered by level and then written.
 * Setting commands replace the settings used for later writes, so changes apply in queue order. A
 * stop command ends the loop once the queue is empty. Stop queues that command, waits for the task
 * that Start stored, then disposes the queue, so Start must run first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Log
{
	
	/// <summary>
	/// ログサーバ
	/// ログを出力するスレッドはLogQueManageに対して排他をかける必要があるため、
	/// 複数スレッドから同時に出力した場合、ログの出力順序は入り乱れる可能性があります
	/// </summary>
	public static class OutputLogServer
	{
		/// <summary>
		/// ログ出力スレッド
		/// </summary>
		static Task OutputLogThread;

		/// <summary>
		/// ログ出力スレッド開始
		/// </summary>
		/// <param name="settings">開始時の設定</param>
		public static void Start(LogSettings settings)
		{
			// ログファイル名の決定
			string logFileName = CreateLogFile();

			// Both locals are captured by the task's closure, and only the worker task changes
			// them.
			bool isStop = false;
			LogMessageCreater logMessageCreater = new LogMessageCreater();

			// ログ出力スレッドの開始
			Task task = Task.Run(() =>
			{
				// 負荷は低い
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;

				// The loop continues after a stop command until the count reaches zero. For
				// example, if two messages are queued behind the stop, two more passes write them
				// before the task ends.
				do
				{
					// Blocks with no timeout until something is queued.
					LogMessageData logData = LogQueManage.WaitMessageInfinite();
					if (logData == null)
					{
						continue;
					}
					else if(logData.CommandId == LogCommandId.Stop)
					{
						// ログ停止コマンドが飛んできたら、それ以前のログまで出力して停止
						isStop = true;
						continue;
					}
					else if(logData.CommandId == LogCommandId.OutputLog)
					{
						// ログ出力命令
						WriteLog(settings, logMessageCreater, logData, logFileName);
						continue;
					}
					else if (logData.CommandId == LogCommandId.Setting)
					{
						// 設定変更命令
						settings = logData.Settings;
						continue;
					}
				}
				while (isStop != true || LogQueManage.GetCommandNum() != 0);
			}); // 非同期処理起動（内部でThread.Start相当の処理が実行される）

			// Stop waits on this task, so it must be set before Stop is called.
			OutputLogThread = task;
		}

		/// <summary>
		/// Queで取得したメッセージを出力する
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="logMessageCreater"></param>
		/// <param name="logMessageData"></param>
		/// <param name="logFileName"></param>
		private static void WriteLog(LogSettings settings , LogMessageCreater logMessageCreater , LogMessageData logMessageData  , string logFileName)
		{
			//指定したログレベルが出力対象でなかったら、処理を抜ける
			if (settings.OutputLogLevelSettings.ContainsKey(logMessageData.Level) == false || settings.OutputLogLevelSettings[logMessageData.Level] == false)
			{
				// A level missing from the dictionary counts as disabled. With only {Error: true},
				// a Debug entry is skipped without building its text.
				return;
			}

			var message = logMessageCreater.CreateMessage(logMessageData);

			try
			{
				// The file is opened in append mode and closed for every message, so each line is
				// on disk before the next command is taken.
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(
					logFileName,
					true))
				{
					sw.WriteLine(message);
				}
			}
			catch (System.IO.IOException)
			{
				// A message that cannot be written is dropped so the worker keeps running.
			}
		}

		/// <summary>
		/// ログ出力を停止する
		/// </summary>
		public static void Stop()
		{
			// ログ出力停止コマンドをQueに追加
			LogQueManage.AddMessage(new LogMessageData() { CommandId = LogCommandId.Stop });

			// ログ出力終了待機
			Task.WaitAll(OutputLogThread);

			// 取り残されたログ出力を開放する
			LogQueManage.Dispose();
		}

		/// <summary>
		/// ログの設定変更（出力先はアプリケーション起動後用）
		/// </summary>
		/// <param name="settings"></param>
		public static void ChangeSettings(LogSettings settings)
		{
			// 設定変更コマンドをQueに追加
			LogQueManage.AddMessage(new LogMessageData() { CommandId = LogCommandId.Setting , Settings = settings});
		}

		/// <summary>
		/// ログファイル作成
		/// </summary>
		private static string CreateLogFile()
		{
			// Logs go in a Log folder under the per-user local application data directory.
			string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			filePath = filePath + "\\DORTANEX\\DORTANEX_PhotoPro6";


			filePath = filePath + "\\Log";
			if (!System.IO.Directory.Exists(filePath))
			{
				// CreateDirectory also creates any missing parent folders in the path.
				System.IO.Directory.CreateDirectory(filePath);
			}
			// ログファイル名．
			return string.Format(filePath + GetLogFileNameFormat(), DateTime.Now.ToString("yyyyMMdd_HHmmss"));
		}

        /// <summary>
        /// Processes whose name starts with "FileConverter" use the separate save-log pattern. The
        /// {0} placeholder is filled with the start time in yyyyMMdd_HHmmss form.
        /// </summary>
        private static string GetLogFileNameFormat()
        {
            // ログファイル名．
            string logFileName = "\\SPP_Log_{0}.txt";
            string SaveLogFileName = "\\SPP_Save_Log_{0}.txt";

            System.Diagnostics.Process thisProc = System.Diagnostics.Process.GetCurrentProcess();
            if (thisProc.ProcessName.StartsWith("FileConverter"))
            {
                logFileName = SaveLogFileName;
            }
            return logFileName;
        }


		/// <summary>
		/// ログメッセージ作成
		/// </summary>
		private class LogMessageCreater
		{
			/// <summary>
			/// Each lambda is added to the multicast delegate after the reset lambda from the field
			/// initializer, and the lambdas run in the order added. A line reads time, level,
			/// thread, class, method, message, for example "09:05:03:007[App] Error : ThreadID:5 :
			/// Cls : Meth : text".
			/// </summary>
			public LogMessageCreater()
			{
				Creater += (LogMessageData data) =>
				{
					// The "00" and "000" formats pad with zeros, so hour 9 becomes "09" and
					// millisecond 7 becomes "007".
					Message += data.Time.Hour.ToString("00") + ":" + data.Time.Minute.ToString("00") + ":" + data.Time.Second.ToString("00") + ":" + data.Time.Millisecond.ToString("000");
				};

				Creater += (LogMessageData data) =>
				{
					Message += "[App] " + data.Level.ToString();
				};

				Creater += (LogMessageData data) =>
				{
					Message += " : ThreadID:" + data.ThreadID.ToString();
				};

				Creater += (LogMessageData data) =>
				{
					Message += " : " + data.ClassName;
				};

				Creater += (LogMessageData data) =>
				{
					Message += " : " + data.MethodName;
				};

				Creater += (LogMessageData data) =>
				{
					Message += " : " + data.Message;
				};
			}

			public string CreateMessage(LogMessageData logData)
			{
				// Invoking the chain first clears Message, then appends every part for this entry.
				Creater(logData);

				return Message;
			}
			
			

			/// <summary>
			/// 出力メッセージ作成関数プロトタイプ
			/// </summary>
			/// <param name="data"></param>
			private delegate void LogCreater(LogMessageData data);

			/// <summary>
			/// 出力メッセージ作成関数
			/// Createrをキューイングし、CreateMessage呼び出し時に順に実行する
			/// </summary>
			private LogCreater Creater = (data) => { Message = string.Empty; };

			/// <summary>
			/// 出力メッセージ
			/// ここにログを格納し、CreateMessage呼び出し時に返却する
			/// </summary>
			static string Message = string.Empty;
		}//class

	}//class
}
