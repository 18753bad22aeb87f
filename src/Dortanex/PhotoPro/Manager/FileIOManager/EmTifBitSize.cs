/*
 * Names the two TIFF bit depths; each value is bits per sample.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public enum EmTifBitSize
    {
        TIFF_8 = 8,
        TIFF_16 = 16
    }
}
