/*
 * Binds the native export requestEstimate and calls it with adjustment parameters and a rectangle
 * passed by value, a uint designation, and a pointer for the usable temporary memory size. It
 * returns the export's result as an int. The method is static and builds a fresh delegate on each
 * call, so it can be used without creating an instance.
 */
using System;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:RequestEstimate()用
	//   処理概要
	//      未定義
	//   機能詳細
	//      未定義
	//	 
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadRequestEstimate
	{
		#region "delegate definition"

		/// <summary>
		/// The parameter order and types here must match the export exactly, because the marshaler
		/// builds the native call frame from this signature.
		/// </summary>
		delegate IntPtr ProcDelegateRequestEstimate(StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, uint uiDevelopingDesignation, IntPtr uipUsableTemporaryMemorySize);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "requestEstimate";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadRequestEstimate()
		{
		}

		~DynamicProgramLoadRequestEstimate()
		{

		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-37+/>

		//==============
		//   dllExecuteRequestEstimate()
		//   遅延呼出の実行
		public static int dllExecuteRequestEstimate(UnManagedDll hdlDortanexDll, StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, uint uiDevelopingDesignation, IntPtr uipUsableTemporaryMemorySize)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateRequestEstimate methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateRequestEstimate>(methodName);

				if (methodCall != null)
				{
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(stSAPD,
													rcLoupeLockImagePixel,
													uiDevelopingDesignation,
													uipUsableTemporaryMemorySize).ToInt32();
					}
					else
					{
						// The extra parentheses change nothing: the cast still applies to the
						// ToInt64 result and keeps its low 32 bits, so a returned 0x100000003
						// would read as 3.
						returnValue = (int)(methodCall(stSAPD,
								rcLoupeLockImagePixel,
								uiDevelopingDesignation,
								uipUsableTemporaryMemorySize).ToInt64());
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
