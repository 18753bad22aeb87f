/*
 * Int-backed filter modes 0 to 3, explicit codes 100 to 110, and aliases that map back onto 0 to
 * 3.
 */
namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Filter mode
    /// </summary>
    public enum EmFilterMode : int
    {
        /// <summary>
        /// None
        /// </summary>
        NON_MODE = 0,

        /// <summary>
        /// X3F
        /// </summary>
        X3F_MODE,

        /// <summary>
        /// Automatic setting
        /// </summary>
        AUTO_MODE,

        /// <summary>
        /// Custom filter
        /// </summary>
        CUSTOM_MODE,

        /// <summary>
        /// The explicit codes 100 to 110 do not overlap the modes 0 to 3.
        /// </summary>
        BlackAndWhit = 100,
        CleanUp = 101,
        EM_FILTER_MODE_AFP = 102,
        EditWithoutAuto = 103,
        FILTER_MODE_PREVIEW = 104,
        GetAdjustPram = 105,
        LPF = 106,
        RandomMode = 107,
        RecommendMode = 108,
        SingleHueCorrection = 109,
        UpdateTree = 110,
        /// <summary>
        /// Four names (Default, NORMAL, normalMode and Disabled) all equal NON_MODE, which is 0, so
        /// a stored 0 cannot tell them apart; X3I likewise equals X3F_MODE, which is 1.
        /// </summary>
        Auto = AUTO_MODE,
        Custom = CUSTOM_MODE,
        Default = NON_MODE,
        NORMAL = NON_MODE,
        normalMode = NON_MODE,
        Disabled = NON_MODE,
        X3I = X3F_MODE,
    }
}
