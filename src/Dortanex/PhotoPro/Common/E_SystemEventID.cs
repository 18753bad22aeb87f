namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// EventID List
    /// </summary>
    public enum E_SystemEventID : int
    {
        /// <summary>
        /// For controlling open and close of window
        /// </summary>
        WM_ACTIVATE = 0x0006,

        /// <summary>
        /// WM_SYSCOMMAND VALUE
        /// </summary>
        WM_SYSCOMMAND = 0x0112,

        /// <summary>
        /// SC_MASK
        /// </summary>
        SC_MASK = 0xFFF0,

        /// <summary>
        /// SC_MINIMIZE
        /// </summary>
        SC_MINIMIZE = 0xF020,

        /// <summary>
        /// SC_MAXIMIZE
        /// </summary>
        SC_MAXIMIZE = 0xF030,

        /// <summary>
        /// WM_EXITSIZEMOVE
        /// </summary>
        WM_EXITSIZEMOVE = 0x0232,

        /// <summary>
        /// SC_RESTORE
        /// </summary>
        SC_RESTORE = 0xF120,

        /// <summary>
        /// WM_PAINT
        /// </summary>
        WM_PAINT = 0x000f,

        /// <summary>
        /// WM_DEVICECHANGE
        /// </summary>
        WM_DEVICECHANGE = 0x0219
    }
}
