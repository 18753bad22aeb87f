/*
 * Int-backed run kinds 0 to 4, with the same names and values as E_FRMCHKWINDOW_RUN_KIND.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_REVWINDOW_RUN_KIND : int
    {
          E_NEW_WINDOW = 0,
          E_NEW_WINDOW_TEMP,
          E_EXISTING_WINDOW,
          E_EXISTING_WINDOW_TEMP,     
          E_UNNECESSARY
    }
}
