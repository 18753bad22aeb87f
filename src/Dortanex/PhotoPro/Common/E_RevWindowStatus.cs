namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// The byte values 0 to 3 match E_FrmChkWindowStatus one for one.
    /// </summary>
    public enum E_RevWindowStatus : byte
    {
          E_REVWINDOW_UNINITIALIZED = 0x00,      /* RevWindow Not init */
          E_REVWINDOW_INITIALIZED = 0x01,      /* RevWindow init complete */
          E_REVWINDOW_REQUESTPROCESS_ACK_RECV = 0x02,      /* RevWindow  ACK Recv      */
          E_REVWINDOW_REQUESTPROCESS_END = 0x03,      /* RevWindow  Process End      */
    }
}
