namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Stored in one byte. Values 0 to 3 are set explicitly, so reordering the members does not
    /// change them.
    /// </summary>
    public enum E_FrmChkWindowStatus : byte
    {
        E_FRMCHKWINDOW_UNINITIALIZED = 0x00,      /* FormCheckWindow Not init */
        E_FRMCHKWINDOW_INITIALIZED = 0x01,      /* FormCheckWindow init complete */
        E_FRMCHKWINDOW_REQUESTPROCESS_ACK_RECV = 0x02,      /* FormCheckWindow  ACK Recv      */
        E_FRMCHKWINDOW_REQUESTPROCESS_END = 0x03,      /* FormCheckWindow  Process End      */
    }
}
