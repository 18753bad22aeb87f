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
    }
}
