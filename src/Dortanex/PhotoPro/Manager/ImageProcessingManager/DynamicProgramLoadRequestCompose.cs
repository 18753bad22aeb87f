/*
 * Calls the native requestCompose export with adjustment parameters, a target rectangle, a
 * developing designation, the input image pointer, three callback delegates, a data pointer,
 * split-processing counters and a shutter-speed value. The delegate is bound by name each time
 * through UnManagedDll.GetProcDelegate; when it is null, no native call is made and DllReturn.FILE
 * is returned. Debug log entries bracket the native call, and the IntPtr result is narrowed to an
 * int by process bitness. The three delegates are marshaled as native function pointers, so native
 * code can call back into managed code while the call runs.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（requestComposeメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadRequestCompose
    {
        //IP Call requestCompose
        /// <summary>
        /// requestComposeメソッド名を格納する変数
        /// </summary>
        private const string methodName = "requestCompose";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadRequestCompose()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadRequestCompose()
        {
        }

        /// <summary>
        /// requestComposeからポインタを取得し、
        /// requestComposeへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">処理バージョンに見合ったアセンブリを格納した変数</param>
        /// <param name="stSAPD">StructAdjustmentParameters構造体</param>
        /// <param name="rcLoupeLockImagePixel">stRECT構造体</param>
        /// <param name="uiDevelopingDesignation">現像の設定</param>
        /// <param name="cpInputImage">入力画像へのポインタ</param>
        /// <param name="funcGetSurface">第一引数にサーフェイス要求サイズ、第二引数にサーフェイスアドレスを返す。</param>
        /// <param name="funcReturnSurface">第一引数に、funcGetSurfaceで取得したサーフェイスアドレスを設定するとそのアドレスが解放される。通常はfuncAddSurfaceで作成したサーフェイスを使用する。</param>
        /// <param name="funcCallBack">コールバック関数ポインタ</param>
        /// <param name="objData">オブジェクトへのポインタ</param>
        /// <param name="usTotalImage">分割処理の総数</param>
        /// <param name="usCurrentImageNumber">分割処理の番号</param>
        /// <param name="fShortestShutterSpped">最短シャッター速度（ＰＬユーザのみ使用）</param>
        /// <returns>requestComposeからの戻り値</returns>
        /// <exception cref="System.Exception">requestComposeからポインタが取得できなかったとき、例外をスローします</exception>
        public static int dllExecuteRequestCompose(UnManagedDll hdlDortanexDll, StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, UInt32 uiDevelopingDesignation, IntPtr cpInputImage, funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface, funcPtrPercentage funcCallBack, IntPtr objData, UInt16 usTotalImage, UInt16 usCurrentImageNumber, float fShortestShutterSpped)
        {
            int rtInt = 0;

            try
            {
                // The private delegate signature must match the native export parameter for
                // parameter, because the two structures are marshaled by value according to their
                // own layout definitions.
                ProcDelegateRequestCompose MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateRequestCompose>(methodName);

                if (MethodAddress != null)
                {
                    // Written only when the export is bound, so a missing export leaves no start
                    // and end pair in the debug log.
                    DortanexPhotoProUtility.LogDebug("+++RequestCompose Start!");
                    if (IntPtr.Size == 4)
                    {
                        // funcGetSurface, funcReturnSurface and funcCallBack stay reachable as
                        // arguments while this call runs. If native code keeps their function
                        // pointers and calls them later, the caller must hold references to the
                        // delegates so the garbage collector does not reclaim them.
                        rtInt = MethodAddress.Invoke(stSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface, funcCallBack, objData, usTotalImage, usCurrentImageNumber, fShortestShutterSpped).ToInt32();
                    }
                    else
                    {
                        // Reads the result as a long and casts, keeping the low 32 bits, since
                        // ToInt32 would throw for results outside the int range.
                        rtInt = (int)MethodAddress.Invoke(stSAPD, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurface, funcReturnSurface, funcCallBack, objData, usTotalImage, usCurrentImageNumber, fShortestShutterSpped).ToInt64();
                    }
                    // Skipped when the native call throws, so a start entry without a matching end
                    // entry marks a call that did not return normally.
                    DortanexPhotoProUtility.LogDebug("+++RequestCompose End!");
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
        /// requestCompose メソッド名を指定するデリゲートを指定する変数
        /// </summary>
        private delegate IntPtr ProcDelegateRequestCompose(StructAdjustmentParameters stSAPD, stRECT rcLoupeLockImagePixel, UInt32 uiDevelopingDesignation, IntPtr cpInputImage, funcPtrGetSurface funcGetSurface, funcPtrReturnSurface funcReturnSurface, funcPtrPercentage funcCallBack, IntPtr objData, UInt16 usTotalImage, UInt16 usCurrentImageNumber, float fShortestShutterSpped);
    }
}
