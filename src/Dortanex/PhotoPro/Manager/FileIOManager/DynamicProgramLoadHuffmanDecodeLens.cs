/*
 * Binds the native export HuffmanDecodeLens from a loaded library and calls it with a source
 * pointer, a 32-bit size and a destination pointer, the shortest argument list among these
 * wrappers. Both buffers belong to the caller. The native IntPtr result is narrowed to int, or 4
 * is returned when no delegate is obtained.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲート用クラスです。
    /// </summary>
    public class DynamicProgramLoadHuffmanDecodeLens
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecodeLens";

        /// <summary>
        /// Has no body; the decode method is static.
        /// </summary>
        public DynamicProgramLoadHuffmanDecodeLens()
        {
        }

        /// <summary>
        /// Has no body; instances hold nothing to release.
        /// </summary>
        ~DynamicProgramLoadHuffmanDecodeLens()
        {
        }

        #endregion
        #region HuffmanDecodeLens

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="ucprawData">workBuf2Ptr data</param>
        /// <param name="uiDataSize">workBuf2SizeWord　data length</param>
        /// <param name="ucpresData">workBufPtr image data</param>
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecodeLens(UnManagedDll hdlDortanexDll
                                                    , IntPtr ucprawData
                                                    , uint uiDataSize
                                                    , IntPtr ucpresData
            )
        {
            int intRet = 0;
            try
            {
                // The export is looked up by name each call.
                ProcDelegateHuffmanDecodeLens procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecodeLens>(methodName);
                if (procDlg != null)
                {
                    // Three arguments in delegate order. ToInt32 throws OverflowException in a
                    // 64-bit process when the result is outside the int range.
                    intRet = (procDlg.Invoke(ucprawData
                                             , uiDataSize
                                             , ucpresData)).ToInt32();
                }
                else
                {
                    // Returned without running native code when no delegate was obtained.
                    intRet = 4;
                }
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // Any SystemException reaches the caller rather than becoming a return code.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecodeLens(IntPtr ucprawData
                                                              , uint uiDataSize
                                                              , IntPtr ucpresData);

        #endregion
    }
}
