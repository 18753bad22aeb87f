/*
 * Runs the native export querySelfAdjustment and returns its result as an int. It passes the
 * adjustment parameters and the input image by pointer, along with an adjustment type, a position,
 * three callback delegates and an opaque data pointer. Start and end messages are logged around
 * the native call, so a hang or a long run inside the export shows up in the debug log as a Start
 * with no End. If the delegate cannot be obtained, neither message is written and
 * RTCDLL_ARGUMENT_ERROR is returned.
 */
using System;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:QuerySelfAdjustment()用
	//   処理概要
	//      自動調整能力問い合わせ
	//   機能詳細
	//      ・自動調整能力問い合わせ
	//          与えられた入力画像領域から自動調整に用いるパラメータを自動算出する
	//      ・解像度機能指定/set high resolution mode
	//          演算関数は出力画像領域サイズの解像度が高くなると宣言する
	//      ・入力画像サイズの最大値は65500 * 65500以下でなければならない。
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadQuerySelfAdjustment
	{
		#region "delegate definition"

		/// <summary>
		/// funcGetSurface, funcReturnSurface and funcProgressCallback are marshaled as function
		/// pointers that the export can call back into managed code. usPositionX and usPositionY
		/// are 16-bit, which limits each coordinate to the range 0 to 65535.
		/// </summary>
		private delegate IntPtr ProcDelegateQuerySelfAdjustment(IntPtr stpSAPD, uint uiDevelopingDesignation,
									IntPtr cpInputImage, E_SELF_ADJ eType, ushort usPositionX, ushort usPositionY,
									funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface,
									funcPtrPercentage funcProgressCallback, IntPtr objData);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "querySelfAdjustment";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadQuerySelfAdjustment()
		{
		}

		~DynamicProgramLoadQuerySelfAdjustment()
		{

		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-29+/>

		//==============
		//   dllExecuteQuerySelfAdjustment()
		//   遅延呼出の実行
		public int dllExecuteQuerySelfAdjustment(UnManagedDll hdlDortanexDll, IntPtr stpSAPD, uint uiDevelopingDesignation,
									IntPtr cpInputImage, E_SELF_ADJ eType, ushort usPositionX, ushort usPositionY,
									funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface,
									funcPtrPercentage funcProgressCallback, IntPtr objData)
		{
			int returnValue = 0;

			try
			{
				//delegate関数を生成する
				ProcDelegateQuerySelfAdjustment methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateQuerySelfAdjustment>(methodName);

				if (methodCall != null)
				{
					DortanexPhotoProUtility.LogDebug("+++QuerySelfAdjust Start!");

					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(stpSAPD, uiDevelopingDesignation, cpInputImage, eType, usPositionX, usPositionY, funcGetSurface, funcReturnSurface,
						funcProgressCallback, objData).ToInt32();
					}
					else
					{
						returnValue = (int)methodCall(stpSAPD, uiDevelopingDesignation, cpInputImage, eType, usPositionX, usPositionY, funcGetSurface, funcReturnSurface,
						funcProgressCallback, objData).ToInt64();
					}
					
					// This line is reached only when the native call returns; an exception from
					// the call skips it and propagates to the caller.
					DortanexPhotoProUtility.LogDebug("+++QuerySelfAdjust End!");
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
