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
    }
}
