namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// RolePlaySend RPProgressStatusDialogSaveProcessID List
    /// </summary>
    public enum E_RPProgressStatusDialogSave : int
    {
        /// <summary>
        /// Normal save
        /// </summary>
        E_RP_PROGRESS_STATUS_DIALOG_SAVE_NORMAL,

        /// <summary>
        /// temporary save
        /// </summary>
        E_RP_PROGRESS_STATUS_DIALOG_SAVE_OTHER
    }
}
