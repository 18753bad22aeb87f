/*
 * E_ZOOM_NONE is -1, and E_ZOOM_100 to E_ZOOM_800 take 0 to 7, so each name's number is
 * (value+1)×100; for example, E_ZOOM_300 is 2.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_LOUPE_SIZE : int
    {
          E_ZOOM_NONE = -1,
       
          E_ZOOM_100 = 0,
          E_ZOOM_200 ,
          E_ZOOM_300 ,
          E_ZOOM_400 ,
          E_ZOOM_500 ,
          E_ZOOM_600 ,
          E_ZOOM_700 ,
          E_ZOOM_800 
    }
}
