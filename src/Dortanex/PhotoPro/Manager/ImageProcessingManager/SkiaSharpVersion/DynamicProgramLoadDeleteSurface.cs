/*
 * Calls a native export that takes no arguments and returns its result as an int. The name looked
 * up is DeleteAddSurface, so that is the symbol the loaded library must export for the call to
 * happen. The delegate is bound on each call through UnManagedDll.GetProcDelegate, and a null
 * delegate yields DllReturn.FILE without any native call. The IntPtr result is narrowed to an int
 * according to process bitness.
 */
using System;
using Dortanex.PhotoPro.Common;
using PreferenceManager;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（DeleteSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadDeleteSurface
    {
        //IP Call DeleteSurface
        /// <summary>
        /// DeleteSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "DeleteAddSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadDeleteSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadDeleteSurface()
        {
        }

        /// <summary>
        /// DeleteSurfaceからポインタを取得し、
        /// DeleteSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブ</param>
        /// <returns>DeleteSurfaceの返り値</returns>
        /// <exception cref="SystemException">DeleteSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteDeleteSurface(UnManagedDll hdlDortanexDll)
        {
            int rtInt = 0;

            try
            {
                ProcDelegateDeleteSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateDeleteSurface>(methodName);

                if (MethodAddress != null)
                {
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke().ToInt32();
                    }
                    else
                    {
                        // On 64-bit processes the value is read as a long and cast, keeping the
                        // low 32 bits, because ToInt32 would throw for values outside the int
                        // range.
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
        ///  DeleteSurfaceメソッド名を格納するデリゲート
        /// </summary>
        private delegate IntPtr ProcDelegateDeleteSurface();
    }
}
