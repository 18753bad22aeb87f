/*
 * Calls the native AddSurface export through a delegate that UnManagedDll.GetProcDelegate binds by
 * name. It passes the address of a four-byte unmanaged buffer holding ulIndex, not the index
 * itself. The buffer is allocated and filled before the call, read back only when the call returns
 * 0, and released in the finally block on every exit. The native IntPtr result is narrowed to an
 * int according to process bitness. A null delegate yields the DllReturn.FILE code without any
 * native call.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（AddSurfaceメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadAddSurface
    {
        //IP Call AddSurface
        /// <summary>
        /// AddSurfaceメソッド名を格納する変数
        /// </summary>
        private const string methodName = "AddSurface";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadAddSurface()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadAddSurface()
        {
        }

        /// <summary>
        /// AddSurfaceからポインタを取得し、
        /// AddSurfaceへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブ</param>
        /// <param name="ulIndex">メモリーアドレスのインデックス</param>
        /// <returns>AddSurfaceの返り値</returns>
        /// <exception cref="SystemException">AddSurfaceから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteAddSurface(UnManagedDll hdlDortanexDll, UInt32 ulIndex)
        {
            int rtInt = 0;
            // Starts at IntPtr.Zero so the finally block can pass it to FreeHGlobal even when
            // allocation fails, and FreeHGlobal ignores a zero pointer.
            IntPtr pSurfaceIndex = IntPtr.Zero;

            try
            {
                pSurfaceIndex = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
                Marshal.StructureToPtr(ulIndex, pSurfaceIndex, false);

                ProcDelegateAddSurface MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateAddSurface>(methodName);

                if (MethodAddress != null)
                {
                    // On 64-bit processes ToInt32 throws OverflowException for values outside the
                    // int range, so that path reads the whole value and casts, keeping the low 32
                    // bits; a native -1 stays -1.
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke(pSurfaceIndex).ToInt32();
                    }
                    else
                    {
                        rtInt = (int)MethodAddress.Invoke(pSurfaceIndex).ToInt64();
                    }
                }
                else
                {
                    rtInt = Convert.ToInt32((int)(DllReturn.FILE));
                }

                if(rtInt == 0)
                {
                    // Must run before the finally block frees the buffer, after which the pointer
                    // no longer refers to valid memory.
                    UInt32 index = (UInt32)Marshal.PtrToStructure(pSurfaceIndex, typeof(UInt32));
                    DortanexPhotoProUtility.Log("addSurface succeeded. return index:", false);
                }
                
                return rtInt;
            }
            catch (SystemException e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeHGlobal(pSurfaceIndex);
            }
        }

        /// <summary>
        ///  AddSurfaceメソッド名を格納するデリゲート
        /// </summary>
        /// <param name="pIndex">メモリーアドレスのインデックス</param>
        private delegate IntPtr ProcDelegateAddSurface(IntPtr pIndex);
    }
}
