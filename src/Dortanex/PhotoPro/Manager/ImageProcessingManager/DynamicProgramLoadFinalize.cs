/*
 * Calls the native export finalize, which takes no arguments, in an already loaded UnManagedDll.
 * It returns the export's result as an int, or RTCDLL_ARGUMENT_ERROR when the export cannot be
 * bound to a delegate.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:Finalize()用
	//   処理概要
	//      後処理
	//   機能詳細
	//       ・ DLLの後片付けを行う
	//
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadFinalize
	{
		#region "delegate definition"

		private delegate IntPtr ProcDelegateFinalize();

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "finalize";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadFinalize()
		{
		}

		~DynamicProgramLoadFinalize()
		{

		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-23+/>

		//==============
		//   dllExecuteFinalize()
		//   遅延呼出の実行
		public int dllExecuteFinalize(UnManagedDll hdlDortanexDll)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateFinalize methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateFinalize>(methodName);

				// Without this check a missing export would end in a NullReferenceException rather
				// than in a return code the caller can test.
				if (methodCall != null)
				{
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						// ToInt32 is used only when pointers are 4 bytes wide, because on a 64-bit
						// process it throws OverflowException for values outside the int range.
						returnValue = methodCall().ToInt32();
					}
					else
					{
						returnValue = (int)methodCall().ToInt64();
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
