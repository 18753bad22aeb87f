/*
 * Calls the parameterless native EndSurface export and returns its result as an int. The delegate
 * is bound by name on each call through UnManagedDll.GetProcDelegate; when that returns null,
 * DllReturn.FILE is returned and no native call is made. No state is held between calls, so each
 * call repeats both the lookup and the native call.
 */
using System;
using Dortanex.PhotoPro.Common;
using PreferenceManager;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（EndSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadEndSurface
    {
        //IP Call EndSurface
        /// <summary>
        /// EndSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "EndSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadEndSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadEndSurface()
        {
        }

        /// <summary>
        /// EndSurfaceからポインタを取得し、
        /// EndSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブ</param>
        /// <returns>EndSurfaceの返り値</returns>
        /// <exception cref="SystemException">EndSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteEndSurface(UnManagedDll hdlDortanexDll)
        {
            int rtInt = 0;

            try
            {
                ProcDelegateEndSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateEndSurface>(methodName);

                if (MethodAddress != null)
                {
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke().ToInt32();
                    }
                    else
                    {
                        // The 64-bit branch reads the full value and casts it, keeping the low 32
                        // bits, since IntPtr.ToInt32 throws OverflowException when the value does
                        // not fit in an int.
                        rtInt = (int)MethodAddress.Invoke().ToInt64();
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
        ///  EndSurfaceメソッド名を格納するデリゲート
        /// </summary>
        private delegate IntPtr ProcDelegateEndSurface();
    }
}
