/*
 * Calls the surface library's delete export through a delegate looked up on the given handle and
 * turns the pointer-sized result into an int code.
 */
using System;
using ObjCRuntime;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    public class DynamicProgramLoadDeleteSurface
    {
        private const String methodName = "DeleteAddSurface";

        public DynamicProgramLoadDeleteSurface()
        {

        }

        ~DynamicProgramLoadDeleteSurface()
        {

        }

        public static int dllExecuteDeleteSurface(UnManagedDll hdlDortanexDll)
        {
            int returnCode = 0;

            try
            {
                // The delegate is looked up by the export name DeleteAddSurface.
                ProcDelegateDeleteSurface proc = hdlDortanexDll.GetProcDelegate<ProcDelegateDeleteSurface>("DeleteAddSurface");

                if (proc != null)
                {
                    // A 32-bit process converts the result with ToInt32, while a 64-bit one casts
                    // the 64-bit value to int and keeps only its low 32 bits.
                    if (IntPtr.Size == 4)
                        returnCode = proc().ToInt32();
                    else
                        returnCode = (int)proc().ToInt64();
                }
                else
                {
                    // A null delegate from the lookup yields code 4, and nothing is called.
                    returnCode = 4;
                }

                return returnCode;
            }
            catch (SystemException e)
            {
                throw e;
            }
        }

        #region " D E L E G A T E "
        // Delegates for Unmanaged Code deleteSurface
        [MonoNativeFunctionWrapper]
        delegate IntPtr ProcDelegateDeleteSurface();

        #endregion
    }
}
