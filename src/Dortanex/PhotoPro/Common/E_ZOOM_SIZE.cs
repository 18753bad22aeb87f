/*
 * E_ZOOM_NONE is -1, and E_ZOOM_6 through E_ZOOM_1600 take 0 to 9. So E_ZOOM_100 is 4 here, unlike
 * E_LOUPE_SIZE, where E_ZOOM_100 is 0.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_ZOOM_SIZE : int
    {
          E_ZOOM_NONE                      = -1,
       
          E_ZOOM_6   = 0,
          E_ZOOM_12_5,
          E_ZOOM_25,
          E_ZOOM_50,
          E_ZOOM_100,
          E_ZOOM_200 ,
          E_ZOOM_300 ,
          E_ZOOM_400 ,
          E_ZOOM_800 ,
          E_ZOOM_1600 
       
    }
}
