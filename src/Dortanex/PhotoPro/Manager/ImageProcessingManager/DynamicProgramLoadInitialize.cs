/*
 * Binds the native export initialize from an already loaded UnManagedDll and calls it with three
 * raw pointers: a certification string, a DllCD structure and a temporary path. The caller owns
 * that unmanaged memory and must keep it valid for the duration of the call. This class only
 * forwards the pointers and returns the export's IntPtr result as an int, or RTCDLL_ARGUMENT_ERROR
 * when no delegate is obtained.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:Initialize()用
	//   処理概要
	//      初期化
	//   機能詳細
	//      ・初期化
	//          DLLのライセンス証情報、基盤ライブラリ特性データおよびProg3DortanexDllCD(プロセスセット識別子)を受け取り、
	//          DLLの内部大域データ初期化、基盤ライブラリ初期化および識別文字列、バージョン、処理単位サイズの
	//          問い合わせに対する準備を行う
	//   取込バッファ種別
	//        内部メモリを以下の優先順位で選択する。
	//        (1)CD々ライブ使用
	//        (2)ハードディスク使用
	//
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadInitialize
	{
		#region "delegate definition"

		/// <summary>
		/// All three arguments are IntPtr, so the marshaler converts nothing here. The strings and
		/// the structure must already sit in unmanaged memory in the layout the export expects.
		/// </summary>
		private delegate IntPtr ProcDelegateInitialize(IntPtr cpCertificationCharacterString, IntPtr stpDllCD, IntPtr cpTemporaryPath);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "initialize";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadInitialize()
		{
		}

		~DynamicProgramLoadInitialize()
		{
		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-7+/>

		//==============
		//   dllExecuteInitialize()
		//   遅延呼出の実行
		public int dllExecuteInitialize(UnManagedDll hdlDortanexDll, IntPtr cpCertificationCharacterString, IntPtr stpDllCD, IntPtr cpTemporaryPath)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateInitialize methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateInitialize>(methodName);
				if (methodCall != null)
				{
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(cpCertificationCharacterString, stpDllCD, cpTemporaryPath).ToInt32();
					}
					else
					{
						returnValue = (int)methodCall(cpCertificationCharacterString, stpDllCD, cpTemporaryPath).ToInt64();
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
