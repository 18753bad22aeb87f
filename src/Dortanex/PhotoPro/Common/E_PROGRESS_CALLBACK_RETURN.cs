namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// The return value of the callback function on the application side
    /// </summary>
    public enum E_PROGRESS_CALLBACK_RETURN : int
    {
        /// <summary>
        /// Continue processing
        /// </summary>
        E_PROGRESS_CALLBACK_OK = 0,

        /// <summary>
        /// Cancel processing
        /// </summary>
        E_PROGRESS_CALLBACK_CANCEL = 1,

        /// <summary>
        /// It indicates occurrence of a system error
        /// </summary>
        E_PROGRESS_CALLBACK_SYSTEM_ERR = -1,

        /// <summary>
        /// It indicates an occurrence of an internal application error
        /// </summary>
        E_PROGRESS_CALLBACK_APP_ERR = -2,
    }
}
