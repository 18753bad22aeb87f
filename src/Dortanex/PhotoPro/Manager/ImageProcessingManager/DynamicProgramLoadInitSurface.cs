/*
 * Calls the native InitSurface export with a caller-supplied pointer documented as a
 * StructIPSurface structure and returns the native result as an int. The delegate is bound by name
 * on each call; a null delegate returns DllReturn.FILE without calling native code. The pointer is
 * passed through unchanged, so the caller owns the structure memory and must keep it valid, and
 * laid out as the native side reads it, until the call returns.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（InitSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadInitSurface
    {
        //IP Call InitSurface
        /// <summary>
        /// InitSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "InitSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadInitSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadInitSurface()
        {
        }

        /// <summary>
        /// InitSurfaceからポインタを取得し、
        /// InitSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブリファイル</param>
        /// <param name="stpSurface">StructIPSurface構造体</param>
        /// <returns>InitSurfaceの返り値</returns>
        /// <exception cref="SystemException">InitSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteInitSurface(UnManagedDll hdlDortanexDll, IntPtr stpSurface)
        {
            int rtInt = 0;

            try
            {
                ProcDelegateInitSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateInitSurface>(methodName);

                if (MethodAddress != null)
                {
                    // On 64-bit processes ToInt32 would throw OverflowException for results
                    // outside the int range, so the value is read as a long and cast, keeping the
                    // low 32 bits.
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke(stpSurface).ToInt32();
                    }
                    else
                    {
                        rtInt = (int)MethodAddress.Invoke(stpSurface).ToInt64();
                    }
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
        /// InitSurface メソッド名を格納するデリゲート
        /// </summary>
        private delegate IntPtr ProcDelegateInitSurface(IntPtr stpSurface);
    }
}
