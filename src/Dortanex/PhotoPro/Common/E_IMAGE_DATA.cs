/*
 * Uint-backed kinds 0 to 3 by implicit increment, followed by the explicit values 100 and 101.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_IMAGE_DATA : uint
    {
        E_IMAGE_DATA_DARK = 0,
        E_IMAGE_DATA_UNPROCESSED,
        E_IMAGE_DATA_PREVIEW,
        E_IMAGE_DATA_DARKSUB,

        E_IMAGE_DATA_X3F = 100,
        STANDARD = 101,
    }
}
