using System;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Loader of one native library (sensor developing, surface and Huffman libraries), through libdl.
    /// ipModuleHandle is IntPtr.Zero when the library could not be loaded.
    /// </summary>
    public class UnManagedDll : IDisposable
    {
        [DllImport("libdl.so.2", SetLastError = true)] private static extern IntPtr dlopen(string fileName, int flags);
        [DllImport("libdl.so.2")] private static extern IntPtr dlsym(IntPtr handle, string symbol);
        [DllImport("libdl.so.2")] private static extern int dlclose(IntPtr handle);
        private const int RTLD_NOW = 2;

        public IntPtr ipModuleHandle { get; private set; }

        public UnManagedDll(string sDllPath)
        {
            // paths are built with "\\" by the Windows callers
            ipModuleHandle = dlopen(sDllPath.Replace('\\', '/'), RTLD_NOW);
        }

        /// <summary>Returns null when the library does not export sMethodName.</summary>
        public T GetProcDelegate<T>(string sMethodName) where T : Delegate
        {
            IntPtr ipProc = dlsym(ipModuleHandle, sMethodName);
            return ipProc == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<T>(ipProc);
        }

        public void Dispose()
        {
            if (ipModuleHandle != IntPtr.Zero)
            {
                dlclose(ipModuleHandle);
                ipModuleHandle = IntPtr.Zero;
            }
        }
    }
}
