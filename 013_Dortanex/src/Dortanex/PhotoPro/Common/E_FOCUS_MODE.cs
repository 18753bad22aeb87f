namespace Dortanex.PhotoPro.Common
{
    /// <summary>Focus mode</summary>
    public enum E_FOCUS_MODE : int
    {
        /// <summary>Unknown</summary>
        E_FOCUS_UNKOWN = 0,

        /// <summary>AF mode</summary>
        E_FOCUS_AF,

        /// <summary>Focus disable power on</summary>
        E_FOCUS_NO_LOCK,

        /// <summary>MF mode</summary>
        E_FOCUS_M,

        /// <summary>Automatically select</summary>
        E_FOCUS_AUTOSELECT,
    }
}
