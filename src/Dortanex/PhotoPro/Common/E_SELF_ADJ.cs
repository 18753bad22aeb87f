/*
 * Uint-backed adjustment kinds: six members numbered 0 to 5, a none value, explicit codes 100 to
 * 109, and aliases onto the first block.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_SELF_ADJ : uint
    {
        E_SELF_ADJ_AUTO_COLOR,
        E_SELF_ADJ_AUTO_MONOCHROME,
        E_SELF_ADJ_EXPOSURE_COLOR,
        E_SELF_ADJ_EXPOSURE_MONOCHROME,
        E_SELF_ADJ_COLOR_BALANCE,
        E_SELF_ADJ_DEFRINGE,
        /// <summary>
        /// E_SELF_ADJ_NONE is 0xffffffff, the largest uint, and casting it to int gives -1.
        /// </summary>
        E_SELF_ADJ_NONE                      = 0xffffffff,

        /// <summary>
        /// The explicit codes 100 to 109 do not overlap 0 to 5 or the none value.
        /// </summary>
        D5AF = 100,
        D5MF = 101,
        DEF_PICKER_MODE_RGB = 102,
        DEF_PICKER_MODE_SPOT = 103,
        DEF_SELF_ADJ_DUST = 104,
        INSP_AUTO_ADJUST_NATURAL = 105,
        PRINT_SELF_ADJ = 106,
        SELF_CONTRAST_AUTO = 107,
        SELF_HIGHLIGHT_AUTO = 108,
        SELF_SHADOW_AUTO = 109,
        /// <summary>
        /// Aliases add no values; for example, SELF_WB_AUTO, DEF_SELF_ADJ_WB and D5AWB all equal
        /// E_SELF_ADJ_COLOR_BALANCE, which is 4.
        /// </summary>
        SELF_ADJ_COLOR = E_SELF_ADJ_AUTO_COLOR,
        SELF_ADJ_MONO = E_SELF_ADJ_AUTO_MONOCHROME,
        SELF_WB_AUTO = E_SELF_ADJ_COLOR_BALANCE,
        DEF_SELF_ADJ_WB = E_SELF_ADJ_COLOR_BALANCE,
        D5AWB = E_SELF_ADJ_COLOR_BALANCE,
        D5EV = E_SELF_ADJ_EXPOSURE_COLOR,
    }
}
