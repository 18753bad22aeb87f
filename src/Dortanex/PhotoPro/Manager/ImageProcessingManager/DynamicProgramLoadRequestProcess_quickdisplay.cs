/*
 * Calls the native requestProcess_quickdisplay export with the same adjustment parameters,
 * rectangle, developing designation, input image, surface callbacks, progress callback and data
 * pointer as the requestCompose delegate. In place of the split-processing counters and shutter
 * speed, it passes an output buffer size and an output buffer pointer. The delegate is bound by
 * name on each call, and a null delegate returns DllReturn.FILE without a native call. Debug log
 * lines surround the native call, and the IntPtr result is narrowed to an int by process bitness.
 * The output buffer is caller-owned and only passed through, so it must exist and stay valid until
 * the call returns.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    ///クイックディスプレイイベントにて、動的プログラムロード（requestProcess_quickdisplayメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadRequestProcess_quickdisplay
    {
        //IP Call requestProcess_quickdisplay
        /// <summary>
        /// requestProcess_quickdisplayメソッド名を格納する変数
        /// </summary>
        private const string methodName = "requestProcess_quickdisplay";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadRequestProcess_quickdisplay()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadRequestProcess_quickdisplay()
        {
        }

        /// <summary>
        /// requestProcess_quickdisplayからポインタを取得し、
        /// requestProcess_quickdisplayへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブリファイル</param>
        /// <param name="stSAPD">画像処理パラメータ構造体構造体</param>
        /// <param name="rcLoupeLockImagePixel">プロセス対象矩形座標構造体</param>
        /// <param name="uiDevelopingDesignation">現像指示</param>
        /// <param name="cpInputImage">入力画像のポインタ</param>
        /// <param name="funcGetSurface">第一引数にサーフェイス要求サイズ、第二引数にサーフェイスアドレスを返す。</param>
        /// <param name="funcReturnSurface">第一引数に、funcGetSurfaceで取得したサーフェイスアドレスを設定するとそのアドレスが解放される。通常はfuncAddSurfaceで作成したサーフェイスを使用する。</param>
        /// <param name="funcCallBack">コールバック処理関数ポインタ</param>
        /// <param name="objData">オブジェクトへのポインタ</param>
        /// <param name="usOutputBufSize">出力バッファサイズ</param>
        /// <param name="cpOutputImage">出力バッファへのポインタ</param>
        /// <returns>requestProcess_quickdisplayの返り値</returns>
        /// <exception cref="SystemException">requestProcess_quickdisplayから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteRequestProcess_quickdisplay(UnManagedDll hdlDortanexDll, StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, UInt32 uiDevelopingDesignation, IntPtr cpInputImage, funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface, funcPtrPercentage funcCallBack, IntPtr objData, UInt16 usOutputBufSize, IntPtr cpOutputImage)
        {
            int rtInt = 0;

            try
            {
                // The private delegate signature must match the native export exactly, since the
                // two structures are marshaled by value and the three delegates as function
                // pointers.
                ProcDelegateRequestProcess_quickdisplay MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateRequestProcess_quickdisplay>(methodName);

                if (MethodAddress != null)
                {
                    // The log text reads RequestProcess rather than the export name, so searches
                    // of the debug log must use that text. The end entry is missing when the
                    // native call throws.
                    DortanexPhotoProUtility.LogDebug("+++RequestProcess Start!");
                    if (IntPtr.Size == 4)
                    {
                        // The callback delegates stay reachable while this call runs; if native
                        // code keeps their function pointers for later use, the caller must hold
                        // references to them. usOutputBufSize is a UInt16, so the size passed is
                        // at most 65535.
                        rtInt = MethodAddress.Invoke(stSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface, funcCallBack, objData, usOutputBufSize, cpOutputImage).ToInt32();
                    }
                    else
                    {
                        // The 64-bit path reads the whole value and casts it, keeping the low 32
                        // bits, where ToInt32 would throw OverflowException for results outside
                        // the int range.
                        rtInt = (int)MethodAddress.Invoke(stSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface, funcCallBack, objData, usOutputBufSize, cpOutputImage).ToInt64();
                    }
                    DortanexPhotoProUtility.LogDebug("+++RequestProcess End!");
                }
                else
                {
                    rtInt = Convert.ToInt32((int)(DllReturn.FILE));
                }

                return rtInt;
            }
            catch (SystemException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// requestProcess_quickdisplay メソッド名を格納するデリゲート
        /// </summary>
        private delegate IntPtr ProcDelegateRequestProcess_quickdisplay(StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, UInt32 uiDevelopingDesignation, IntPtr cpInputImage, funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface, funcPtrPercentage funcCallBack, IntPtr objData, UInt16 usOutputBufSize, IntPtr cpOutputImage);
    }
}
