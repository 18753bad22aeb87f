/*
 * E_IMAGECOMPARE_NONE is -1, so the three compare modes take 0, 1 and 2.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_IMAGECOMPARE_MODE : int
    {
        E_IMAGECOMPARE_NONE = -1,
        E_IMAGECOMPARE_HORIZONTAL,
        E_IMAGECOMPARE_VERTIVAL,
        E_IMAGECOMPARE_OVERLAP
    }
}
