/*
 * Binds the native export HuffmanDecode50 from a loaded library and calls it with an input buffer,
 * an output buffer, and three 16-bit values for width, height and bits per pixel. The caller
 * allocates both buffers and keeps them valid during the call. The result is the native IntPtr
 * narrowed to int, or 4 when no delegate is obtained, and any SystemException is passed on to the
 * caller.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲート用クラスです。
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode50
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecode50";

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="pDataInputBuf">input Data</param>
        /// <param name="pDataOutputBuf">output Data</param>
        /// <param name="iWidth">width of picture</param>
        /// <param name="iHeight">height of picture</param> 
        /// <param name="iBitPerPixel">Number of bit per pixel</param>
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecode50(UnManagedDll hdlDortanexDll
                                                    , IntPtr pDataInputBuf
                                                    , IntPtr pDataOutputBuf
                                                    , ushort iWidth
                                                    , ushort iHeight
                                                    , ushort iBitPerPixel
            )
        {
            // Starts at 0, but is assigned on both branches before it is returned.
            int intRet = 0;
            try
            {
                // The export is looked up by name on each call and is not cached.
                ProcDelegateHuffmanDecode50 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode50>(methodName);
                if (procDlg != null)
                {
                    // Five arguments in the order ProcDelegateHuffmanDecode50 declares. ToInt32
                    // throws OverflowException in a 64-bit process if the native value is outside
                    // the int range.
                    intRet = (procDlg.Invoke(pDataInputBuf
                                             , pDataOutputBuf
                                             , iWidth
                                             , iHeight
                                             , iBitPerPixel)).ToInt32();
                }
                else
                {
                    // Returned without running native code when no delegate is obtained.
                    intRet = 4;
                }
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // Passes the exception on to the caller unchanged in type.
                throw ex;
            }
        }

        /// <summary>
        /// Has no body; the decode method is static.
        /// </summary>
        public DynamicProgramLoadHuffmanDecode50()
        {
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecode50(IntPtr pDataInputBuf
                                                            , IntPtr pDataOutputBuf
                                                            , ushort iWidth
                                                            , ushort iHeight
                                                            , ushort iBitPerPixel);

        #endregion
    }
}
