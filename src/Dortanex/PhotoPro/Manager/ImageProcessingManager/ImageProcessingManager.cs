/*
 * Callback signatures for native code that hand out and take back sized memory surfaces and report
 * percentages.
 */
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    #region delegate

    public delegate int funcPtrGetSurface(uint uiRequestMemorySize, IntPtr uipMemoryAddress, IntPtr ulpIndex);

    /// <summary>
    /// This one takes the index as a plain uint, while the get callback receives the index as a
    /// pointer.
    /// </summary>
    public delegate int funcPtrReturnSurface(IntPtr uipMemoryAddress, uint ulIndex);

    public delegate int funcPtrPercentage(int iPercentage, IntPtr objData);

    #endregion
}
