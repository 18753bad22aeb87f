/*
 * Looks up the native export callBackProcess in an already loaded UnManagedDll, calls it with a
 * managed callback delegate and an opaque data pointer, and returns the native IntPtr result as an
 * int. The lookup is repeated on every call, and the class keeps no state between calls.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出し処理クラス:CallBackProcess()用
	//   処理概要
	//      コールバック関数の設定
	//   機能詳細
	//      コールバック関数を設定する
	//
	//      DLL提供の関数ではないが、CallBackProcessのDLLへの登録をアシストするため、
	//      定義《本関数をDLLでexternするものではありませんので、ご注意ください》
	//      callBackProcess(IntPtr funcCallBack,IntPtr objData);
	//      ホストプロセスで登録したメソッドアドレス
	//      ホストプロセスで登録した変数のアドレス
	//      を受け取り、DLLの内部大域処理で使用する変数に格納する。
	//
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadCallBackProcess
	{
		#region "delegate definition"

		/// <summary>
		/// Parameter order and types must match the export. If the native side keeps the marshaled
		/// funcCallBack pointer, the caller has to keep that delegate reachable for as long as the
		/// pointer may be called.
		/// </summary>
		private delegate IntPtr ProcDelegateCallBackProcess(funcPtrPercentage funcCallBack, IntPtr objData);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "callBackProcess";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadCallBackProcess()
		{
		}

		~DynamicProgramLoadCallBackProcess()
		{

		}

		#endregion

		#region "Method definition"

	   // <ProcessingComponentsClassDefinition-35+/>

		//==============
		//   dllExecuteCallBackProcess()
		//   遅延呼出の実行
		public int dllExecuteCallBackProcess(UnManagedDll hdlDortanexDll, funcPtrPercentage funcCallBack, IntPtr objData)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateCallBackProcess methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateCallBackProcess>(methodName);
				if (methodCall != null)
				{
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(funcCallBack, objData).ToInt32();
					}
					else
					{
						// On a 64-bit process the cast to int keeps only the low 32 bits, so a
						// returned 0x100000005 reads as 5.
						returnValue = (int)methodCall(funcCallBack, objData).ToInt64();
					}
				}
				else
				{
					returnValue = (int)E_RETURN_CODE_DLL.RTCDLL_ARGUMENT_ERROR;
				}

				return returnValue;
			}
			catch (SystemException e)
			{
				throw e;
			}
		}
	}
		#endregion
}
