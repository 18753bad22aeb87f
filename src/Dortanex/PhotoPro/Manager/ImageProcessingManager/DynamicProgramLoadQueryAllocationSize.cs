/*
 * Calls the native export queryAllocationSize with a StructAdjustmentParameters value, an input
 * rectangle and a uint designation, all passed by value. The output-rectangle and bytes-per-pixel
 * pointers are passed through unchanged for the export to use. The int return value is the
 * export's own result narrowed from IntPtr, or RTCDLL_ARGUMENT_ERROR when the delegate cannot be
 * obtained.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:QueryAllocationSize()用
	//   処理概要
	//      画像領域サイズを得る
	//   機能詳細
	//      ・画像領域サイズを得る
	//          アサイメント時に用いる入出力画像領域確保量を算出する
	//
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadQueryAllocationSize
	{
		#region "delegate definition"

		/// <summary>
		/// StructAdjustmentParameters and stRECT are marshaled by value, so their managed field
		/// layout must match the structures the export declares.
		/// </summary>
		delegate IntPtr ProcDelegateQueryAllocationSize(StructAdjustmentParameters stSAPD, stRECT rcInputImagePixel, uint uiDevelopingDesignation, 
			IntPtr rcpOutputImagePixel, IntPtr uspBytePerPixel);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "queryAllocationSize";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadQueryAllocationSize()
		{
		}

		~DynamicProgramLoadQueryAllocationSize()
		{

		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-8+/>

		//==============
		//   dllExecuteQueryAllocationSize()
		//   遅延呼出の実行
		public int dllExecuteQueryAllocationSize(UnManagedDll hdlDortanexDll, StructAdjustmentParameters stSAPD, stRECT rcInputImagePixel, uint uiDevelopingDesignation,
			IntPtr rcpOutputImagePixel, IntPtr uspBytePerPixel)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateQueryAllocationSize methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateQueryAllocationSize>(methodName);
				// When binding fails, the two pointers are never handed to native code and nothing
				// is called.
				if (methodCall != null)
				{
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(stSAPD, rcInputImagePixel, uiDevelopingDesignation, rcpOutputImagePixel, uspBytePerPixel).ToInt32();
					}
					else
					{
						returnValue = (int)methodCall(stSAPD, rcInputImagePixel, uiDevelopingDesignation, rcpOutputImagePixel, uspBytePerPixel).ToInt64();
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
