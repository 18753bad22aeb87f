/*
 * Binds the native export HuffmanDecode51 from a loaded library and forwards eighteen values to
 * it. These cover a raw buffer and its decoded output buffer, both buffer lengths, the image size,
 * a byte of raw bit depth, a compression value, strip values, tile values, a white level and a
 * major process version. The strip values are passed as plain numbers, while the tile offsets and
 * tile byte counts are pointers to caller memory, passed alongside the 16-bit usTileCounts. The
 * result is the native IntPtr narrowed to int. Unlike the other decode wrappers here, this one
 * returns 3 when no delegate is obtained.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and only code in the same assembly
    /// can call dllExecuteHuffmanDecode51. It declares no constructor or finalizer.
    /// </summary>
    class DynamicProgramLoadHuffmanDecode51
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecode51";

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="ucRawData">input Data</param>
        /// <param name="ucDecodedData">output Data</param>
        /// <param name="uiRawDataLength">input Data Length</param>
        /// <param name="uiDecodedDataLength">output Data Length</param>
        /// <param name="usWidth">width of picture</param>
        /// <param name="usHeight">height of picture</param> 
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecode51(UnManagedDll hdlDortanexDll
                                                    , IntPtr ucRawData
                                                    , IntPtr ucDecodedData
                                                    , uint uiRawDataLength
                                                    , uint uiDecodedDataLength
                                                    , ushort usWidth
                                                    , ushort usHeight
                                                    , byte ucRawBit
                                                    , ushort usCompression
                                                    , uint   uiStripOffset
                                                    , uint   uiRowsPerStrip
                                                    , uint   uiStripByteCount
                                                    , ushort usTileWidth
                                                    , ushort usTileLength
                                                    , IntPtr uiTileOffsets
                                                    , IntPtr uiTileByteCounts
                                                    , ushort usTileCounts
                                                    , ushort usWhiteLevel
                                                    , ushort usProcessVersionMajor
            )
        {
            // Starts at 0, but is assigned on both branches before it is returned.
            int intRet = 0;
            try
            {
                // Looked up by name on each call; nothing is cached between calls.
                ProcDelegateHuffmanDecode51 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode51>(methodName);
                // When there is no delegate, the else branch reports 3.
                if (procDlg != null)
                {
                    // Eighteen arguments in delegate order. Widths, heights, tile sizes, the white
                    // level and the version are ushort, so a caller holding a larger number must
                    // narrow it first; for example, 70000 cast to ushort arrives as 4464. ToInt32
                    // throws OverflowException in a 64-bit process for a result outside the int
                    // range.
                    intRet = (procDlg.Invoke(ucRawData,
                                             ucDecodedData,
                                             uiRawDataLength,
                                             uiDecodedDataLength,
                                             usWidth,
                                             usHeight,
                                             ucRawBit,
                                             usCompression,
                                             uiStripOffset,
                                             uiRowsPerStrip,
                                             uiStripByteCount,
                                             usTileWidth,
                                             usTileLength,
                                             uiTileOffsets,
                                             uiTileByteCounts,
                                             usTileCounts,
                                             usWhiteLevel,
                                             usProcessVersionMajor)).ToInt32();
                }
                else
                {
                    // This wrapper uses 3 instead of the 4 used by the other decode wrappers, so
                    // callers comparing codes must handle it separately.
                    intRet = 3;
                }
                // Holds either the narrowed native result or the fixed 3.
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // A SystemException from the lookup, the call or ToInt32 reaches the caller.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecode51(IntPtr ucRawData,
                                                            IntPtr ucDecodedData,
                                                            uint uiRawDataLength,
                                                            uint uiDecodedDataLength,
                                                            ushort usWidth,
                                                            ushort usHeight,
                                                            byte ucRawBit,
                                                            ushort usCompression,
                                                            uint uiStripOffset,
                                                            uint uiRowsPerStrip,
                                                            uint uiStripByteCount,
                                                            ushort usTileWidth,
                                                            ushort usTileLength,
                                                            IntPtr uiTileOffsets,
                                                            IntPtr uiTileByteCounts,
                                                            ushort usTileCounts,
                                                            ushort usWhiteLevel,
                                                            ushort usProcessVersionMajor);

        #endregion
    }
}
