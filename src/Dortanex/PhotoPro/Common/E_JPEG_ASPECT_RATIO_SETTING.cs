/*
 * Int-backed aspect ratio settings, with 0 for unknown and the ratios numbered from 1 upward.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_JPEG_ASPECT_RATIO_SETTING : int
    {
        E_JPEG_ASPECT_RATIO_UNKNOWN     = 0,
        E_JPEG_ASPECT_RATIO_21_9,
        E_JPEG_ASPECT_RATIO_16_9,
        E_JPEG_ASPECT_RATIO_3_2,
        E_JPEG_ASPECT_RATIO_4_3,
        E_JPEG_ASPECT_RATIO_1_1,
        /// <summary>
        /// Value 6 is skipped: E_JPEG_ASPECT_RATIO_7_6 is 7, so SQRT2_1 is 8 and MAX is 9.
        /// </summary>
        E_JPEG_ASPECT_RATIO_7_6     = 7,
        E_JPEG_ASPECT_RATIO_SQRT2_1,
        E_JPEG_ASPECT_RATIO_MAX,
    }
}
