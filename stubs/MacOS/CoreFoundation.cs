// Stand-in for the host platform: the Mac OS CoreFoundation API (CFString.FromHandle), called members only
// (README: "Stand-ins"). A handle is the native UTF-16 text that Foundation.NSString.Handle hands out.
using System;
using System.Runtime.InteropServices;

namespace CoreFoundation
{
    public static class CFString
    {
        public static string FromHandle(IntPtr handle)
        {
            return handle == IntPtr.Zero ? null : Marshal.PtrToStringUni(handle);
        }
    }
}
