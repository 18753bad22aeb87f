/*
 * Calls a native routine exported as HuffmanDecode06 from a library handle that the caller
 * supplies. dllExecuteHuffmanDecode06 asks the handle for a delegate of the private signature and
 * passes its thirteen arguments through unchanged. It then narrows the native pointer-sized return
 * value to an int. The class keeps no state, and its constructor and finalizer are empty, so all
 * the work goes through the static method.
 */
using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class DynamicProgramLoadHuffmanDecode06
    {
        /// <summary>
        /// The export name looked up in the native library. If the lookup gives back null, the
        /// method returns 4 instead of calling anything.
        /// </summary>
        private const string methodName = "HuffmanDecode06";

        public DynamicProgramLoadHuffmanDecode06()
        {
        }
        ~DynamicProgramLoadHuffmanDecode06()
        {
        }
        /// <summary>
        /// The native signature. Arguments are marshaled by position and type, so their order and
        /// widths must match the export. The IntPtr arguments are raw buffer addresses that must
        /// stay valid for the whole call.
        /// </summary>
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
            int retn = 0;
            try
            {
                // The delegate is fetched again on every call. Nothing is cached in this class.
                ProcDelegateHuffmanDecode06 procDelegate = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode06>(methodName);
                if (procDelegate != null)
                {
                    // ToInt32 narrows the pointer-sized result. In a 64-bit process, a value
                    // outside the int range throws OverflowException, which reaches the caller
                    // through the catch below.
                    retn = procDelegate(ucprawData,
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
                                        ucpresData).ToInt32();
                }
                else
                {
                    // 4 is the result when no delegate was obtained. A native call that itself
                    // returns 4 looks the same to the caller.
                    retn = 4;
                }
                return retn;
            }
            catch (SystemException e)
            {
                // Exceptions that derive from SystemException go back to the caller. All other
                // exceptions pass through without being caught.
                throw e;
            }
        }

    }
}
