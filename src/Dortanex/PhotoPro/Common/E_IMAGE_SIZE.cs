/*
 * Uint-backed sizes from 0 to 6, a member set to 7, a separate value of 100, and aliases.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_IMAGE_SIZE : uint
    {
        E_IMAGE_SIZE_UNKNOWN = 0,
        E_IMAGE_SIZE_HI,
        E_IMAGE_SIZE_WIDE,
        E_IMAGE_SIZE_MED,
        E_IMAGE_SIZE_LOW,
        E_IMAGE_SIZE_UHD,
        E_IMAGE_SIZE_FHD,

        /// <summary>
        /// E_IMAGE_SIZE_MAX equals 7, one above E_IMAGE_SIZE_FHD at 6.
        /// </summary>
        E_IMAGE_SIZE_MAX = 7,
        STANDARD = 100,
        /// <summary>
        /// Aliases reuse values; for example, E_IMAGE_SIZE_NONE is 0, the same as
        /// E_IMAGE_SIZE_UNKNOWN.
        /// </summary>
        E_IMAGE_SIZE_HIGH = E_IMAGE_SIZE_HI,
        E_IMAGE_SIZE_MEDIUM = E_IMAGE_SIZE_MED,
        E_IMAGE_SIZE_NONE = E_IMAGE_SIZE_UNKNOWN,
    }
}
