/*
 * Calls the native GetSurface export, passing the requested memory size by value and two
 * caller-supplied pointers, documented as a memory address and its index, unchanged. The delegate
 * is bound by name through UnManagedDll.GetProcDelegate on each call. If that returns null, the
 * DllReturn.FILE code is returned and no native code runs. The native IntPtr result is reduced to
 * an int by process bitness. No memory is managed here, so the caller owns whatever the two
 * pointers refer to and must keep it valid through the call.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（GetSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadGetSurface
    {
        //IP Call GetSurface
        /// <summary>
        /// GetSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "GetSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadGetSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadGetSurface()
        {
        }

        /// <summary>
        /// GetSurfaceからポインタを取得し、
        /// GetSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブ</param>
        /// <param name="uiRequestMemorySize">リクエストメモリーサイズ</param>
        /// <param name="uipMemoryAddress">メモリーアドレス</param>
        /// <param name="ulpIndex">メモリーアドレスのインデックス</param>
        /// <returns>GetSurfaceの返り値</returns>
        /// <exception cref="SystemException">GetSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteGetSurface(UnManagedDll hdlDortanexDll, UInt32 uiRequestMemorySize, IntPtr uipMemoryAddress, IntPtr ulpIndex)
        {
            // Holds the value given back to the caller: the native status, or DllReturn.FILE when
            // the export is not bound.
            int rtInt = 0;

            try
            {
                ProcDelegateGetSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateGetSurface>(methodName);

                if (MethodAddress != null)
                {
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke(uiRequestMemorySize, uipMemoryAddress, ulpIndex).ToInt32();
                    }
                    else
                    {
                        // Reading the full 64-bit value and casting keeps its low 32 bits, whereas
                        // ToInt32 would throw for values outside the int range.
                        rtInt = (int)MethodAddress.Invoke(uiRequestMemorySize, uipMemoryAddress, ulpIndex).ToInt64();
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
        ///  GetSurfaceメソッド名を格納するデリゲート
        /// </summary>
        /// <param name="uiRequestMemorySize">リクエストメモリーサイズ</param>
        /// <param name="uipMemoryAddress">メモリーアドレス</param>
        /// <param name="ulIndex">メモリーアドレスのインデックス</param>
        private delegate IntPtr ProcDelegateGetSurface(UInt32 uiRequestMemorySize, IntPtr uipMemoryAddress, IntPtr ulIndex);
    }
}
