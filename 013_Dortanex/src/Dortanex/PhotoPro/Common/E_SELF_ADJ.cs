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
        /// None is the uint maximum, which keeps it apart from the adjustment values 0 to 5.
        /// </summary>
        E_SELF_ADJ_NONE                      = 0xffffffff,
    }
}
