/*
 * Wraps two native exports of one loaded library, HuffmanDecode31 and HuffmanDecodeCAMF_forM7,
 * each behind its own private delegate type and static method. Both methods follow the same path:
 * look the export up by name through UnManagedDll.GetProcDelegate, call it with the caller's
 * pointers and values in declaration order, and narrow the IntPtr result to int. They share
 * nothing beyond the two name constants, so they can be called independently and in any order.
 * When no delegate is obtained, each method returns 4 without running native code. Any
 * SystemException from the lookup or the call is passed on to the caller.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲート用クラスです。
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode31
    {
        #region Delegate

        /// <summary>デリゲート メソッド名</summary>
        private const string methodName = "HuffmanDecode31";
        /// <summary>
        /// Export name for the second wrapper. It is resolved separately from methodName, so
        /// failing to bind one name does not change how calls to the other behave.
        /// </summary>
        private const string methodNameCAMF = "HuffmanDecodeCAMF_forM7";

        /// <summary>
        /// Has no body; both decode methods are static and the class keeps no fields.
        /// </summary>
        public DynamicProgramLoadHuffmanDecode31()
        {
        }

        /// <summary>
        /// Has no body; instances own no handle or buffer.
        /// </summary>
        ~DynamicProgramLoadHuffmanDecode31()
        {
        }

        #endregion
        #region HuffmanDecode31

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
        /// <param name="iImageFormatVersion">sections decoding</param>
        /// <param name="iImageTypeData">sections decoding</param>
        /// <param name="iDataFormat">sections decoding</param>
        /// <param name="uiRawSize">sections decoding</param>
        /// <param name="uiPixInfoH">X Y data pixel spec</param>
        /// <param name="uiPixInfoV">X Y data pixel spec</param>
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecode31(UnManagedDll hdlDortanexDll
                                                    , IntPtr ucpDataBuf
                                                    , IntPtr ucpimage
                                                    , ushort iWidth
                                                    , ushort iHeight
                                                    , IntPtr uipiCodeSize
                                                    , IntPtr uspiCode
                                                    , IntPtr uspiLength
                                                    , IntPtr uspDefInit
                                                    , int iImageFormatVersion
                                                    , int iImageTypeData
                                                    , int iDataFormat
                                                    , uint uiRawSize
                                                    , IntPtr uiPixInfoH
                                                    , IntPtr uiPixInfoV)
        {
            // Starts at 0, but is assigned on both branches before it is returned.
            int intRet = 0;
            try
            {
                // The export is resolved by name through the caller's handle on every call.
                ProcDelegateHuffmanDecode31 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode31>(methodName);
                // When there is no delegate, the else branch returns 4 and native code is not
                // touched.
                if (procDlg != null)
                {
                    // The fourteen arguments go in the order ProcDelegateHuffmanDecode31 declares.
                    // The three int values and uiRawSize are passed by value, while uiPixInfoH and
                    // uiPixInfoV are IntPtr, so they carry addresses of caller memory rather than
                    // numbers. In a 64-bit process, ToInt32 throws OverflowException when the
                    // result is outside the int range.
                    intRet = (procDlg.Invoke(ucpDataBuf
                                             , ucpimage
                                             , iWidth
                                             , iHeight
                                             , uipiCodeSize
                                             , uspiCode
                                             , uspiLength
                                             , uspDefInit
                                             , iImageFormatVersion
                                             , iImageTypeData
                                             , iDataFormat
                                             , uiRawSize
                                             , uiPixInfoH
                                             , uiPixInfoV)).ToInt32();
                }
                else
                {
                    // This fixed code is used when no delegate was obtained; no native code runs
                    // on this path.
                    intRet = 4;
                }
                // On success this is the native return value, narrowed to int.
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // A SystemException, including an overflow from ToInt32, goes to the caller
                // instead of becoming a code.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecode31(IntPtr ucpDataBuf
                                                            , IntPtr ucpimage
                                                            , ushort iWidth
                                                            , ushort iHeight
                                                            , IntPtr uipiCodeSize
                                                            , IntPtr uspiCode
                                                            , IntPtr uspiLength
                                                            , IntPtr uspDefInit
                                                            , int iImageFormatVersion
                                                            , int iImageTypeData
                                                            , int iDataFormat
                                                            , uint uiRawSize
                                                            , IntPtr uiPixInfoH
                                                            , IntPtr uiPixInfoV);

        #endregion

        #region HuffmanDecodeCAMF_forM7

        /// <summary>
        /// ライブラリDLL内のメソッドを動的リンクで実行するデリゲートです。
        /// </summary>
        /// <param name="hdlDortanexDll">ハンドル</param>
        /// <param name="ucpDataBuf">蓄積されたハフマン符号化済みバイナリ画像データへのポインタ</param>
        /// <param name="pOutBuf">生成されたRAW画像データへのポインタ</param>
        /// <param name="ulLengthOfDataInBytes">入出力バッファ長</param>
        /// <param name="uspiCode">ハフマンテーブルへのポインタ</param>
        /// <param name="uspiLength">DPCM code bit length</param>
        /// <returns>Value</returns>
        public static int dllExecuteHuffmanDecodeCAMF_forM7(UnManagedDll hdlDortanexDll
                                                    , IntPtr ucpDataBuf
                                                    , IntPtr pOutBuf
                                                    , uint ulSectionFormatVersion
                                                    , uint ulTypeOfCamfileData
                                                    , uint ulLengthOfDataInBytes
                                                    , ushort usInitVal
                                                    , ushort usImageInitVal
                                                    , uint ulCambCol
                                                    , uint ulCambRow
                                                    , IntPtr uspiCode
                                                    , IntPtr uspiLength
                                                    , IntPtr ucpReserved
                                                    , uint ulCompDataLength
                                                    )
        {
            // Starts at 0, but is assigned on both branches below.
            int intRet = 0;
            try
            {
                // Uses methodNameCAMF, not methodName, together with its own delegate type, so
                // this lookup is independent of the one in dllExecuteHuffmanDecode31.
                ProcDelegateHuffmanDecodeCAMF_forM7 procDlg = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecodeCAMF_forM7>(methodNameCAMF);
                // When no delegate is obtained, the else branch returns 4.
                if (procDlg != null)
                {
                    // Thirteen arguments in delegate order. pOutBuf fills the delegate's cpimage
                    // slot, since only position matters to the native call. usInitVal and
                    // usImageInitVal are 16-bit, while ulCambCol, ulCambRow and the two length
                    // values are uint, matching the delegate declaration. ucpReserved is forwarded
                    // like any other pointer. The IntPtr result is narrowed with ToInt32, which
                    // can throw OverflowException in a 64-bit process.
                    intRet = (procDlg.Invoke(ucpDataBuf
                                             , pOutBuf
                                             , ulSectionFormatVersion
                                             , ulTypeOfCamfileData
                                             , ulLengthOfDataInBytes
                                             , usInitVal
                                             , usImageInitVal
                                             , ulCambCol
                                             , ulCambRow
                                             , uspiCode
                                             , uspiLength
                                             , ucpReserved
                                             , ulCompDataLength
                                             )).ToInt32();
                }
                else
                {
                    // Returned without running native code when no delegate was obtained.
                    intRet = 4;
                }
                // Holds either the narrowed native result or the fixed 4.
                return intRet;
            }
            catch (System.SystemException ex)
            {
                // Passes a SystemException from the lookup, the call or the narrowing on to the
                // caller.
                throw ex;
            }
        }

        /// <summary>
        /// ライブラリDLL内のメソッドのデリゲート型です。
        /// </summary>
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateHuffmanDecodeCAMF_forM7(IntPtr ucpDataBuf
                                                                    , IntPtr cpimage
                                                                    , uint ulSectionFormatVersion
                                                                    , uint ulTypeOfCamfileData
                                                                    , uint ulLengthOfDataInBytes
                                                                    , ushort usInitVal
                                                                    , ushort usImageInitVal
                                                                    , uint ulCambCol
                                                                    , uint ulCambRow
                                                                    , IntPtr uspiCode
                                                                    , IntPtr uspiLength
                                                                    , IntPtr ucpReserved
                                                                    , uint ulCompDataLength);

        #endregion
    }
}
