/*
 * Drives one adjustment pass in the native export requestProcess. Parameters and the input image
 * go in by pointer, and the rectangle and a uint designation go by value. The call also passes
 * surface get and return callbacks, a progress callback with its opaque data pointer, an output
 * buffer size and an output image pointer. The static method rebinds the export on each call, logs
 * around the native call and converts the IntPtr result to an int. When binding fails, nothing is
 * logged and RTCDLL_ARGUMENT_ERROR is returned.
 */
using System;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
	//-----------
	//   遅延呼出処理クラス:RequestProcess()用
	//   処理概要
	//      各調整
	//   機能詳細
	//      ・各調整
	//          パラメータ及び表示領域データを受け取り該当位置の表色値(Prg3UCD)上で各調整を加えて
	//          ロゥパルスの表色値(Prg3UCD)を生成する
	//      ・解像度機能指定/set high resolution mode
	//          演算関数は出力画像領域サイズの解像度が高くなると宣言する
	//      *黒潰し処理ブロック使用時は入出力画像は2ブロック単位の矩形である必要がある
	//
	//<ProcessingComponentsClassDefinition+/>
	//===========================================
{
	public class DynamicProgramLoadRequestProcess
	{
		#region "delegate definition"

		/// <summary>
		/// usOutputBufSize is a ushort, so the size handed to the export cannot exceed 65535; a
		/// caller holding a larger int must narrow it explicitly.
		/// </summary>
		private delegate IntPtr ProcDelegateRequestProcess(IntPtr pstSAPD, stRECT rcLoupeLockImagePixel, uint uiDevelopingDesignation,
			IntPtr cpInputImage, funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface,
			funcPtrPercentage funcCallBack, IntPtr objData, ushort usOutputBufSize, IntPtr cpOutputImage);

		#endregion

		#region "Constant definition"

		//メソッド名
		private const string methodName = "requestProcess";

		#endregion

		#region "Constructor"
		public DynamicProgramLoadRequestProcess()
		{
		}

		~DynamicProgramLoadRequestProcess()
		{

		}

		#endregion

		#region "Method definition"

		// <ProcessingComponentsClassDefinition-15+/>

		//==============
		//   dllExecuteRequestProcess()
		//   遅延呼出の実行
		public static int dllExecuteRequestProcess(
				UnManagedDll hdlDortanexDll, 
				IntPtr pstSAPD, 
				stRECT rcLoupeLockImagePixel, 
				uint uiDevelopingDesignation, 
				IntPtr cpInputImage, 
				funcPtrGetSurface funcGetSurface, 
				funcPtrReturnSurface funcReturnSurface,
				funcPtrPercentage funcCallBack, 
				IntPtr objData, 
				ushort usOutputBufSize, 
				IntPtr cpOutputImage)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateRequestProcess methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateRequestProcess>(methodName);
				if (methodCall != null)
				{
					DortanexPhotoProUtility.LogDebug("+++RequestProcess Start!");

					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						// Arguments are forwarded in the delegate's order. Swapping any two IntPtr
						// arguments would still compile but would hand the export the wrong
						// buffers.
						returnValue = methodCall(pstSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface,
										   funcCallBack, objData, usOutputBufSize, cpOutputImage).ToInt32();
					}
					else
					{
						returnValue = (int)methodCall(pstSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface,
										   funcCallBack, objData, usOutputBufSize, cpOutputImage).ToInt64();
					}
					DortanexPhotoProUtility.LogDebug("+++RequestProcess End!");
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
