/*
 * Allocates one block of unmanaged COM task memory for image pixels, keeps it in a shared static
 * pointer, and later frees it. It also checks whether the combined output and temporary sizes fit
 * in free memory. Only the most recently allocated block is tracked, so getMemoryForImages must be
 * called before freeMemoryForImages.
 */
using System;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.MemoryManager
{
    public class ClassMemoryManager
    {
        /// <summary>
        /// Shared by all callers; it is the only handle freeMemoryForImages releases.
        /// </summary>
        private static IntPtr ipGetMemoryPointerSave = new IntPtr();

        public ClassMemoryManager()
        {
        }
        ~ClassMemoryManager()
        {
        }

        public static int getMemoryForImages(Int32 iOutputImagePixelMemorySize,
                                              ref IntPtr ipGetImageMemory)
        {       // getMemoryForImages
            try
            {
                int iMemInfoResult = 0;

                ipGetMemoryPointerSave = Marshal.AllocCoTaskMem(iOutputImagePixelMemorySize);

                if (ipGetMemoryPointerSave == IntPtr.Zero)
                {
                    // Returns 10 for a zero pointer and 0 on success; on failure the ref argument
                    // keeps its previous value.
                    iMemInfoResult = 10;
                }
                else
                {
                    ipGetImageMemory = ipGetMemoryPointerSave;
                }

                return iMemInfoResult;

            }
            catch (Exception eException)
            {
                throw eException;
            }

        }       // getMemoryForImages


        public static void freeMemoryForImages()
        {
            try
            {
                if (ipGetMemoryPointerSave != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ipGetMemoryPointerSave);
                    // Resetting to zero makes a repeated free call do nothing.
                    ipGetMemoryPointerSave = IntPtr.Zero;
                }
            }
            catch (Exception eException)
            {
                throw eException;
            }

        }       // freeMemoryForImages

        
        public static Boolean IsUseMemory(UInt32 uiOutputImagePixelMemorySize,
                                          UInt32 uiUsableTemporaryMemorySize)
        {                   // IsUseMemory
            // add one additional MB in case of overflow
            long lOutputImagePixelMemorySize = uiOutputImagePixelMemorySize;
            long lUsableTemporaryMemorySize = uiUsableTemporaryMemorySize;
            long lMemUsageInMB = lOutputImagePixelMemorySize + lUsableTemporaryMemorySize;

            // Shifting by 20 divides by 1,048,576 and drops the remainder, and the added 1 covers
            // it; for example, 3 MB plus 1 MB gives 4, then 5 MB is requested.
            return ClassMemoryManagerSystemInfo.isMemoryFailPoint((int)(1 + (lMemUsageInMB >> 20)));
        }       // IsUseMemory
    }
}
