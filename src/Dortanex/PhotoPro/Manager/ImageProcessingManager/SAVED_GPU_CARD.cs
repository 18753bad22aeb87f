using System;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// The GPU card chosen in the preferences, handed to the developing library through
    /// ClassAdjustmentParameters.stSavedGPUCard (strings are native ANSI buffers).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SAVED_GPU_CARD
    {
        public char cDeviceId;
        public IntPtr pDriverVersion;
        public UInt16 usVRAMSize;
        public char cPlatformId;
        public IntPtr pPlatformVersion;
        public IntPtr pPlatformVendor;
    }
}
