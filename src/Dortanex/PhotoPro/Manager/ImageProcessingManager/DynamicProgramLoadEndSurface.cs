/*
 * Calls the surface library's EndSurface export through a delegate looked up on the given handle
 * and turns the pointer-sized result into an int code.
 */
using System;
using ObjCRuntime;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    public class DynamicProgramLoadEndSurface
    {
        private const String methodName = "EndSurface";

        public DynamicProgramLoadEndSurface()
        {

        }

        ~DynamicProgramLoadEndSurface()
        {

        }

        public static int dllExecuteEndSurface(UnManagedDll hdlDortanexDll)
        {
            int returnCode = 0;

            try
            {
                ProcDelegateEndSurface proc = hdlDortanexDll.GetProcDelegate<ProcDelegateEndSurface>("EndSurface");
                
                if (proc != null)
                {
                    // The result is pointer-sized: ToInt32 in a 32-bit process, and in a 64-bit
                    // one a cast to int that keeps only the low 32 bits.
                    if (IntPtr.Size == 4)
                        returnCode = proc().ToInt32();
                    else
                        returnCode = (int)proc().ToInt64();
                }
                else
                {
                    // When the lookup yields no delegate, code 4 is returned and nothing is
                    // called.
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
	    // Delegates for Unmanaged Code EndSurface
	    [MonoNativeFunctionWrapper]
	    delegate IntPtr ProcDelegateEndSurface();
        #endregion
    }
}
