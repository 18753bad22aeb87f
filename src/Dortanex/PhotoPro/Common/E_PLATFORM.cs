namespace Dortanex.PhotoPro.Common
{
    /// <summary>Platform ID values</summary>
    public enum E_PLATFORM : int
    {
        /// <summary>Win 32bit</summary>
        E_PLATFORM_WIN32 = 0,

        /// <summary>Win 64bit</summary>
        E_PLATFORM_WIN64 = 1,

        /// <summary>Mac 32bit</summary>
        E_PLATFORM_MAC32,

        /// <summary>Mac 64bit</summary>
        E_PLATFORM_MAC64,

        /// <summary>Linux 32bit</summary>
        E_PLATFORM_LINUX32,

        /// <summary>Linux 64bit</summary>
        E_PLATFORM_LINUX64,

        /// <summary>iOS</summary>
        E_PLATFORM_IOS,

        /// <summary>Android</summary>
        E_PLATFORM_ANDROID,
    }
}
