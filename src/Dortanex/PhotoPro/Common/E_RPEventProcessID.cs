namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// RolePlaySend ProcessID List
    /// </summary>
    public enum E_RPEventProcessID : byte
    {
        /// <summary>
        /// There is no stop factor, wait until it is completed
        /// </summary>
        E_RP_PROCESS_NO_CANCEL_END_WAITE = 0x00,

        /// <summary>
        /// There is a stop factor, stop processing when stopping is instructed
        /// </summary>
        E_RP_PROCESS_CANCEL_END_WAITE,

        /// <summary>
        /// There is a stop factor, processing ends when stopping is instructed. And try to execute processing after the trial execution
        /// </summary>
        E_RP_PROCESS_CANCEL_OLD_DEL_NEW_RETRY,

        /// <summary>
        /// No stop factor, sequential execution processing
        /// </summary>
        E_RP_PROCESS_NO_CANCEL_FIRST_REQ_WAITE,

        /// <summary>
        /// There is a stop factor, processing ends when stopping is instructed. And try to execute processing after the trial execution
        /// </summary>
        E_RP_PROCESS_CANCEL_OLD_LEFT_NEW_ADD,

        /// <summary>
        /// No stop factor, processing equivalent to E_RP_PROCESS_CANCEL_END_WAITE
        /// </summary>
        E_RP_PROCESS_NO_CANCEL_RUN_REQ,

        /// <summary>
        /// No stop factor, processing equivalent to E_RP_PROCESS_NO_CANCEL_FIRST_REQ_WAITE
        /// </summary>
        E_RP_PROCESS_NO_CANCEL_FIRST_REQ_WAITE_WITHOUT_ACTIVE,

        /// <summary>
        /// Process None
        /// </summary>
        E_RP_PROCESS_NONE,

        E_PID_CALL_ERROR_MSG = 0x40,
        E_PID_CALL_IMAGE_WRITE = 0x41,
        E_PID_CALL_RETRY_MSG = 0x42,
        E_PID_CALL_RETRY_WRITE = 0x43,
        E_PID_ESTABLISH_ERROR_MSG = 0x44,
        E_PID_ESTABLISH_FIXIT_NOTICE = 0x45,
        E_PID_ESTABLISH_IMAGE_WRITE = 0x46,
        E_PID_ESTABLISH_RETRY_MSG = 0x47,
        E_PID_ESTABLISH_RETRY_WRITE = 0x48,
        E_PID_RETRY_WRITE_DONE = 0x49,
        E_PID_RETRY_WRITE_ERROR_DONE = 0x4A,
        E_PID_RETRY_WRITE_ERROR_PROC = 0x4B,
        E_PID_RETURN_FIXIT_NOTICE = 0x4C,
        RP_CANSEL = 0x4D,
        RP_POS_REV_CLOSE = 0x4E,
        RP_POS_REV_CLOSE_RETRY = 0x4F,
        RP_POS_REV_PRINT = 0x50,
        RP_POS_REV_RELOAD = 0x51,
        RP_POS_REV_RELOAD_RETRY = 0x52,
    }
}
