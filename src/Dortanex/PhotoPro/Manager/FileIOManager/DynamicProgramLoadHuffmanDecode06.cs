/*
 * Looks up the native export HuffmanDecode06 in an already loaded library through
 * UnManagedDll.GetProcDelegate and binds it to a private delegate type whose parameter list
 * mirrors the native signature. It then calls that export with the caller's pointers and sizes.
 * Every buffer and table is passed as a raw IntPtr, so the caller allocates them and must keep
 * them valid for the whole call. The native IntPtr result is narrowed to int and returned. When no
 * delegate is obtained, the method returns 4 without running native code. The class keeps no
 * state, and the decode method is static, so no instance is needed.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲート用クラスです。
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode06
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecode06";

        /// <summary>
        /// Has no body; the class has no instance fields to set up.
        /// </summary>
        public DynamicProgramLoadHuffmanDecode06()
        {
        }

        /// <summary>
        /// Has no body; instances hold no handle or buffer of their own to release.
        /// </summary>
        ~DynamicProgramLoadHuffmanDecode06()
        {
        }

        #endregion

        #region HuffmanDecode06

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="ucprawData">rawデータポインタ</param>
        /// <param name="iCols">width of picture</param>
        /// <param name="iRows">height of picture</param>
        /// <param name="uiHuffmanBits">number bits byte codewords in the huffman table</param>
        /// <param name="uipCodewordTable">huffman codewords</param>
        /// <param name="uipRowPtrTable">pointer to line offsets</param>
        /// <param name="uspDPCMTable">table with differentiel pulse code modulation values</param>
        /// <param name="bLutMode">Output LUT table is ??</param>
        /// <param name="uspLineDPCM">DPCM results for each line</param>
        /// <param name="ucpLineHuff">Huffman result output is stored here</param>
        /// <param name="uiSizeDPCM">Number of bit the DPCM codeword contains</param>
        /// <param name="uiCodewords">Codewords in tabel no of entries in the lut</param>
        /// <param name="ucpresData">image data</param>            
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecode06(UnManagedDll hdlDortanexDll,
                                                    IntPtr ucprawData,
                                                    uint iCols,
                                                    uint iRows,
                                                    uint uiHuffmanBits,
                                                    IntPtr uipCodewordTable,
                                                    IntPtr uipRowPtrTable,
                                                    IntPtr uspDPCMTable,
                                                    uint bLutMode,
                                                    IntPtr uspLineDPCM,
                                                    IntPtr ucpLineHuff,
                                                    uint uiSizeDPCM,
                                                    uint uiCodewords,
                                                    IntPtr ucpresData)
        {
            // Starts at 0, but each path below assigns it before it is returned.
            int intRet = 0;
            try
            {
                // The export is looked up by name on every call and nothing is cached here, so the
                // handle must still refer to a loaded library each time this method runs.
                ProcDelegateHuffmanDecode06 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode06>(methodName);
                // When the lookup gives no delegate, no native code runs and the method reports 4
                // instead of throwing.
                if (procDlg != null)
                {
                    // The arguments go in exactly the order and types that
                    // ProcDelegateHuffmanDecode06 declares, because only position and type reach
                    // the native function. The IntPtr result is narrowed with ToInt32, which in a
                    // 64-bit process throws OverflowException when the value is outside the int
                    // range, for example 0x100000000.
                    intRet = (procDlg.Invoke(ucprawData,
                                             iCols,
                                             iRows,
                                             uiHuffmanBits,
                                             uipCodewordTable,
                                             uipRowPtrTable,
                                             uspDPCMTable,
                                             bLutMode,
                                             uspLineDPCM,
                                             ucpLineHuff,
                                             uiSizeDPCM,
                                             uiCodewords,
                                             ucpresData)).ToInt32();
                }
                else
                {
                    // This fixed code is used when no delegate was obtained. The other decode
                    // wrappers here use the same value, except HuffmanDecode51, which uses 3.
                    intRet = 4;
                }
                // On success this is whatever the native function returned, after narrowing to
                // int.
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // Any SystemException from the lookup, the marshalled call or ToInt32, such as the
                // OverflowException above, is passed on to the caller rather than turned into a
                // return code.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecode06(IntPtr ucprawData,
                                                            uint iCols,
                                                            uint iRows,
                                                            uint uiHuffmanBits,
                                                            IntPtr uipCodewordTable,
                                                            IntPtr uipRowPtrTable,
                                                            IntPtr uspDPCMTable,
                                                            uint bLutMode,
                                                            IntPtr uspLineDPCM,
                                                            IntPtr ucpLineHuff,
                                                            uint uiSizeDPCM,
                                                            uint uiCodewords,
                                                            IntPtr ucpresData);

        #endregion
    }
}
