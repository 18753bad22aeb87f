/*
 * Binds the native export HuffmanDecode30 from a loaded library to a private delegate and calls it
 * to decode the data buffer into the caller's image buffer. Width and height are ushort here, so
 * each dimension is limited to 65535. The code size, code, length and initial-value tables are all
 * caller-owned pointers. The isDecodeFloat32 flag is a bool with no marshalling attribute, so
 * under default delegate marshalling the native side receives it as a 4-byte value of 1 or 0. The
 * method returns the native result narrowed to int, or 4 when no delegate is obtained.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲート用クラスです。
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode30
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecode30";

        /// <summary>
        /// Has no body; the decode method is static and the class keeps no fields.
        /// </summary>
        public DynamicProgramLoadHuffmanDecode30()
        {
        }

        /// <summary>
        /// Has no body; instances own nothing that needs releasing.
        /// </summary>
        ~DynamicProgramLoadHuffmanDecode30()
        {
        }

        #endregion

        #region HuffmanDecode30

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="ucpDataBuf">rawデータポインタ</param>
        /// <param name="ucpimage">image data</param>
        /// <param name="iWidth">width of picture</param>
        /// <param name="iHeight">height of picture</param>
        /// <param name="uipiCodeSize">number bits byte codewords in the huffman table</param>
        /// <param name="uspiCode">huffman code table</param>
        /// <param name="uspiLength">word length per code</param>
        /// <param name="uspDefInit">initial white value, last white value</param>
        /// <param name="isDecodeFloat32">decode to float32</param>
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecode30(UnManagedDll hdlDortanexDll
                                                    , IntPtr ucpDataBuf
                                                    , IntPtr ucpimage
                                                    , ushort iWidth
                                                    , ushort iHeight
                                                    , IntPtr uipiCodeSize
                                                    , IntPtr uspiCode
                                                    , IntPtr uspiLength
                                                    , IntPtr uspDefInit
                                                    , bool isDecodeFloat32)
        {
            int intRet = 0;
            try
            {
                // The export is looked up by name on each call; no delegate is cached between
                // calls.
                ProcDelegateHuffmanDecode30 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode30>(methodName);
                if (procDlg != null)
                {
                    // The nine arguments go in the order ProcDelegateHuffmanDecode30 declares.
                    // ToInt32 throws OverflowException in a 64-bit process when the native result
                    // lies outside the int range.
                    intRet = (procDlg.Invoke(ucpDataBuf
                                             , ucpimage
                                             , iWidth
                                             , iHeight
                                             , uipiCodeSize
                                             , uspiCode
                                             , uspiLength
                                             , uspDefInit
                                             , isDecodeFloat32)).ToInt32();
                }
                else
                {
                    // Returned without calling native code when no delegate was obtained.
                    intRet = 4;
                }
                // Holds either the narrowed native result or the fixed 4.
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // Exceptions such as that overflow reach the caller instead of becoming a return
                // code.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecode30(IntPtr ucpDataBuf
                                                            , IntPtr ucpimage
                                                            , ushort iWidth
                                                            , ushort iHeight
                                                            , IntPtr uipiCodeSize
                                                            , IntPtr uspiCode
                                                            , IntPtr uspiLength
                                                            , IntPtr uspDefInit
                                                            , bool isDecodeFloat32);

        #endregion
    }
}
