/*
 * Calls the native ReturnSurface export with a memory address and an index, both passed by value,
 * and returns the native result as an int. Unlike the AddSurface wrapper, the index travels
 * directly rather than through an unmanaged buffer, so nothing is allocated or freed here. The
 * delegate is bound by name on each call; if GetProcDelegate returns null, the DllReturn.FILE code
 * is returned without a native call.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（ReturnSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadReturnSurface
    {
        //IP Call ReturnSurface
        /// <summary>
        /// ReturnSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "ReturnSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadReturnSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadReturnSurface()
        {
        }

        /// <summary>
        /// ReturnSurfaceからポインタを取得し、
        /// ReturnSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブ</param>
        /// <param name="uipMemoryAddress">メモリーアドレス</param>
        /// <param name="ulIndex">メモリーアドレスのインデックス</param>
        /// <returns>ReturnSurfaceの返り値</returns>
        /// <exception cref="SystemException">ReturnSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteReturnSurface(UnManagedDll hdlDortanexDll, IntPtr uipMemoryAddress, UInt32 ulIndex)
        {
            int rtInt = 0;

            try
            {
                // The delegate declares the index as UInt32, so it is marshaled as a 32-bit value
                // in that parameter position.
                ProcDelegateReturnSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateReturnSurface>(methodName);

                if (MethodAddress != null)
                {
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke(uipMemoryAddress, ulIndex).ToInt32();
                    }
                    else
                    {
                        // Reads the result as a long and casts it, keeping the low 32 bits, since
                        // ToInt32 would throw for values beyond the int range on 64-bit processes.
                        rtInt = (int)MethodAddress.Invoke(uipMemoryAddress, ulIndex).ToInt64();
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
        ///  ReturnSurfaceメソッド名を格納するデリゲート
        /// </summary>
        /// <param name="uipMemoryAddress">メモリーアドレス</param>
        /// <param name="ulIndex">メモリーアドレスのインデックス</param>
        private delegate IntPtr ProcDelegateReturnSurface(IntPtr uipMemoryAddress, UInt32 ulIndex);
    }
}
