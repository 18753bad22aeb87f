/*
 * Declares a callback type that takes an ImageFileInfo and a requested width and height and
 * returns an int, plus the X3F data-format codes 35 to 42; ImageFileInfo tests DataFormat against
 * 35 to 38.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOComDefine
    {
        public delegate int GetRequestImageHandler(ImageFileInfo imageFileInfo, ushort imageWidth, ushort imageHeight);

        /// <summary>X3Fの画像データ形式（事前現像する形式、35〜42）</summary>
        public enum emDataFormat : uint
        {
            EM_DATA_FORMAT_JPEG_10_BIT_SONIC = 35, EM_DATA_FORMAT_JPEG_12_BIT_SONIC = 36, EM_DATA_FORMAT_JPEG_14_BIT_SONIC = 37,
            EM_DATA_FORMAT_RAW_12_BIT_SONIC = 38, EM_DATA_FORMAT_RAW_14_BIT_4x5 = 39, EM_DATA_FORMAT_RAW_14_BIT_4x5_HF = 40,
            EM_DATA_FORMAT_RAW_16_BIT_4x5 = 41, EM_DATA_FORMAT_RAW_16_BIT_4x5_HF = 42,
        }
    }
}
