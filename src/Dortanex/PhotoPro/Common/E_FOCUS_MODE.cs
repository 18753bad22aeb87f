/*
 * Int-backed focus modes numbered 0 to 4, plus alias names that reuse those same values.
 */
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

        /// <summary>
        /// __DUMMY__ is 255, outside the 0 to 4 range. The members after it are set explicitly, so
        /// they do not continue counting from 255.
        /// </summary>
        __DUMMY__ = 0xFF,
        /// <summary>
        /// Aliases add no new values. For example, FOCUS_MANUAL and FOCUS_MODE_M both equal
        /// E_FOCUS_M, which is 3, so a switch cannot list an alias and its target as separate
        /// cases.
        /// </summary>
        AF_S = E_FOCUS_AF,
        FOCUS_AF = E_FOCUS_AF,
        FOCUS_MODE_AF = E_FOCUS_AF,
        FOCUS_AF_FAIL = E_FOCUS_NO_LOCK,
        FOCUS_MODE_NO_LOCK = E_FOCUS_NO_LOCK,
        FOCUS_AUTOSELECT = E_FOCUS_AUTOSELECT,
        FOCUS_MODE_AUTOSELECT = E_FOCUS_AUTOSELECT,
        FOCUS_MANUAL = E_FOCUS_M,
        FOCUS_MODE_M = E_FOCUS_M,
        FOCUS_UNKNOWN = E_FOCUS_UNKOWN,
    }
}
