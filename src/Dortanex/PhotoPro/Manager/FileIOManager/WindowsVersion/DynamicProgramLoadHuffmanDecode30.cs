/*
 * Calls the native routine exported as HuffmanDecode30 through a library handle that the caller
 * passes in. The static method fetches a delegate of the private signature, forwards the nine
 * arguments and returns the native result as an int. The class holds no state of its own.
 */
using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class DynamicProgramLoadHuffmanDecode30
    {
        private const string methodName = "HuffmanDecode30";

        public DynamicProgramLoadHuffmanDecode30()
        {
        }
        ~DynamicProgramLoadHuffmanDecode30()
        {
        }
        /// <summary>
        /// Width and height are 16-bit, so neither dimension can exceed 65535. By default the bool
        /// is marshaled as a 4-byte Win32 BOOL, and the export must expect that width.
        /// </summary>
        private delegate IntPtr ProcDelegateHuffmanDecode30(IntPtr ucpDataBuf,
                                                            IntPtr ucpimage,
                                                            UInt16 iWidth,
                                                            UInt16 iHeight,
                                                            IntPtr uipiCodeSize,
                                                            IntPtr uspiCode,
                                                            IntPtr uspiLength,
                                                            IntPtr uspDefInit,
                                                            bool isDecodeFloat32);

        public static int dllExecuteHuffmanDecode30(UnManagedDll hdlDortanexDll,
                                                    IntPtr ucpDataBuf,
                                                    IntPtr ucpimage,
                                                    UInt16 iWidth,
                                                    UInt16 iHeight,
                                                    IntPtr uipiCodeSize,
                                                    IntPtr uspiCode,
                                                    IntPtr uspiLength,
                                                    IntPtr uspDefInit,
                                                    bool isDecodeFloat32)
        {
            int retn = 0;
            try
            {
                // If the handle gives back null for this name, nothing is called and the method
                // returns 4.
                ProcDelegateHuffmanDecode30 procDelegate = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode30>(methodName);
                if (procDelegate != null)
                {
                    // The IntPtr result is narrowed with ToInt32. In a 64-bit process that throws
                    // OverflowException if the value does not fit in an int.
                    retn = procDelegate(ucpDataBuf,
                                        ucpimage,
                                        iWidth,
                                        iHeight,
                                        uipiCodeSize,
                                        uspiCode,
                                        uspiLength,
                                        uspDefInit,
                                        isDecodeFloat32).ToInt32();
                }
                else
                {
                    // This is the same code as in the HuffmanDecode06 wrapper for a missing
                    // export. A native result of 4 cannot be told apart from it.
                    retn = 4;
                }
                return retn;

            }
            catch (SystemException e)
            {
                // SystemException-derived exceptions are rethrown to the caller. Nothing is logged
                // or turned into a return code.
                throw e;
            }
        }
    }
}
