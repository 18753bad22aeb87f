/*
 * Collects the numbers the X3F/X3I file code uses to place and size its header, extended header
 * and IFD data, plus the format, kind and tag codes it compares against. Many members are bound to
 * EmOffset, EmExifSize, EmExtendedDataSize, EmTagKind, EmTagID or FileIOManager constants, so they
 * follow those values. The rest are literals. The 3.x version words hold the major number in the
 * upper 16 bits and the minor in the lower, as VERSION_3_1 = 0x00030001 shows.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// FileIOの定数（X3F/X3Iのヘッダ・拡張ヘッダ・IFDの配置）。値は読み書きする側のコードが使う位置と大きさ。
    /// </summary>
    public static class FileIOConstant
    {
        /// <summary>
        /// A length aligned to this boundary rounds up to the next multiple of 4, e.g. a 13-byte
        /// section takes 16.
        /// </summary>
        public const int FOUR_ALIGNMENT = 4;                    // セクションの4バイト境界
        /// <summary>
        /// Equals .NET's Array.MaxLength for byte arrays (2,147,483,591 elements), so a size above
        /// it cannot be allocated as one byte[].
        /// </summary>
        public const int ARRAY_MAX_LENGTH = 0x7FFFFFC7;         // 1次元byte配列の最大要素数
    }

    public static class FileIO_IFD
    {
        /// <summary>
        /// Bound to EmExifSize.ENTRY so the two sizes cannot drift apart. A block of n entries
        /// takes n times this size.
        /// </summary>
        public const int ENTRY_SIZE = (int)EmExifSize.ENTRY;    // タグID(2)+型(2)+カウント(4)+値/オフセット(4)
    }

    public static class FileIO_HEADEREXT
    {
        public const long ENTRY_COUNT_OFFSET = (long)EmOffset.V4_EXTENDED;      // V4拡張ヘッダのエントリ数の位置
        public const long ENTRY_COUNT_OFFSET_FOVI = (long)EmOffset.X3I_EXTENDED;
        public const uint VERSION_2_1 = 0x00020003;             // 外部LED欄のある2.x
        public const uint VERSION_3_0 = 0x00030000;
        public const uint VERSION_3_1 = 0x00030001;
    }

    public static class FileIO_V2V3
    {
        public const int STR_CAMERA_BODY = 32;                  // カメラID・外部LED文字列、V2の型欄
        public const int EXT_DATA_LEN_2 = (int)EmExtendedDataSize.V2;
        public const int EXT_DATA_LEN_3 = (int)EmExtendedDataSize.V3;
        public const int EXT_HEADER_DATASIZE = 4;               // 拡張データ1件の値
    }

    public static class FileIO_APD
    {
        public const uint OFF_EXTENDED = 0;                     // 拡張ヘッダIFDのバイトオーダーオフセット
        public const int ENTRY_VALUE_SIZE = 4;
    }

    /// <summary>拡張ヘッダの型欄・値欄の位置</summary>
    public enum HeaderPos : long
    {
        /// <summary>
        /// Each type field starts a fixed distance after its count field: 72 + 32 = 104 and 104 +
        /// 32 = 136 for V2, and 104 + 64 = 168 for V3. The V2 2.0 type position and the later count
        /// positions are all 104, so a cast back from long cannot tell those names apart.
        /// </summary>
        V2_HED_EXT_DATA_CNT_2_0 = 72,
        V2_HED_EXT_DATA_TYPE_2_0 = 72 + 32,
        V2_HED_EXT_DATA_CNT = 104,
        V2_HED_EXT_DATA_TYPE = 104 + 32,
        V3_HED_EXT_DATA_CNT = 104,
        V3_HED_EXT_DATA_TYPE = 104 + 64,
    }

    public enum ArchiveImageID : uint
    {
        ARCH_ID_V4_APD = 2,                                     // V4拡張ヘッダのエントリブロック開始
    }

    public enum V11Flags : uint
    {
        V11F_FORMAT_EXTENDED = (uint)EmTagKind.TAG_KIND_V4EXTHED,
    }

    /// <summary>X3F/X3I 画像データの型（FileIOManagerのサムネイルデータフォーマットと同じ値: カメラ内JPEG、カラー、モノクロ）</summary>
    public enum EmImageData
    {
        /// <summary>
        /// Taken from FileIOManager's thumbnail data formats, so an EmImageData value and a
        /// thumbnail format compare as equal numbers.
        /// </summary>
        X3FV2FFCBJpeg = FileIOManager.THUM_DATA_FORMAT_IN_CAMERA,
        X3FV4Linear = FileIOManager.THUM_DATA_FORMAT_COLOR,
        X3FV4Jpeg = FileIOManager.THUM_DATA_FORMAT_MONO,
    }

    /// <summary>X3F/X3I ヘッダのファイルバージョン</summary>
    public static class EmFileFormatVersion
    {
        /// <summary>
        /// The 2.1, 3.0 and 3.1 members reuse FileIO_HEADEREXT's constants, so both names always
        /// carry the same value.
        /// </summary>
        public const uint OLDFOVER_2_0 = 0x00020001, CANON_VER_2_0 = 0x00020002, CANON_VER_2_1 = FileIO_HEADEREXT.VERSION_2_1,
            CANON_VER_3_0 = FileIO_HEADEREXT.VERSION_3_0, CANON_VER_3_1 = FileIO_HEADEREXT.VERSION_3_1, VERSION_V4_0 = 0x00040000;
    }

    public enum TagID : uint
    {
        ID_COMMENTER = 0x01000003,                              // ヘッダのカメラID文字列（+1は外部LED）
    }

    public static class IFD_ENTRY_ERROR
    {
        public const EmReturn OK = EmReturn.OK;
    }

    /// <summary>TIFFタグ（EmTagIDの同じタグ）</summary>
    public enum EmTiffTagID : uint
    {
        /// <summary>
        /// Each member is the numeric value of the EmTagID tag it is set from, so a cast between
        /// the two enums keeps the tag.
        /// </summary>
        IMAGEWIDTH = EmTagID.TAG_IMAGEWIDTH, IMAGELENGTH = EmTagID.TAG_IMAGEHEIGHT, COMPRESSION = EmTagID.TAG_COMPRESSION,
        ROWSPERSTRIP = EmTagID.TAG_ROWSPERSTRIP, STRIPBYTECOUNTS = EmTagID.TAG_STRIPBYTECOUNTS, STRIPOFFSETS = EmTagID.TAG_STRIPOFFSETS,
        TAG_ORIENTATION = EmTagID.TAG_ORIENTATION, TAG_XRESOLUTION = EmTagID.TAG_XRESOLUTION, TAG_YRESOLUTION = EmTagID.TAG_YRESOLUTION,
        TAG_RESOLUTION = EmTagID.TAG_RESOLUTIONUNIT, TAG_EXIF_MAKERNOTE = EmTagID.TAG_MAKERNOTE,
        TAG_1TH_COMPRESSION = EmTagID.TAG_1TH_COMPRESSION, TAG_1TH_IMAGELENGTH = EmTagID.TAG_1TH_IMAGELENGTH, TAG_1TH_IMAGEWIDTH = EmTagID.TAG_1TH_IMAGEWIDTH,
        TAG_1TH_JPEGINTERCHANGEFORMAT = EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, TAG_1TH_JPEGINTERCHANGEFORMATLENGTH = EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH,
        TAG_1TH_PLANARCONFIGURATION = EmTagID.TAG_1TH_PLANARCONFIGURATION, TAG_1TH_RESOLUTION = EmTagID.TAG_1TH_RESOLUTIONUNIT,
        TAG_1TH_SAMPLESPERPIXEL = EmTagID.TAG_1TH_SAMPLESPERPIXEL, TAG_1TH_STRIPBYTECOUNTS = EmTagID.TAG_1TH_STRIPBYTECOUNTS,
        TAG_1TH_STRIPOFFSETS = EmTagID.TAG_1TH_STRIPOFFSETS, TAG_1TH_XRESOLUTION = EmTagID.TAG_1TH_XRESOLUTION, TAG_1TH_YRESOLUTION = EmTagID.TAG_1TH_YRESOLUTION,
    }
}

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>タグIDの別名（EmTagIDの同じタグ）</summary>
    public static class DORTANEX
    {
        public static class TAGID
        {
            public const uint TAG_ASPECT_RATIO_INFO = (uint)EmTagID.TAG_DNG_PVSPP_ASPECT_RATIO;    // SPPAグループ内のアスペクト比
            public const uint TAG_LENS_ZOOM_TYPE = (uint)EmTagID.TAG_CROP_ZOOM_RATIO;
        }
    }
}

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// 画像データ形式の別名。最初のコミットに番号のない形式（SD9/SD10/SD14世代、Bayer）は、
    /// リーダー（FileIOX3fRawImage: 6, 30〜32, 35〜42）が返さない独自の値。
    /// </summary>
    public enum EmDataFormat : uint
    {
        /// <summary>
        /// All these kind codes start at 0x101 (257), above MAXImageData = 43. Each group below
        /// keeps its own range (0x20x, 0x21x, 0x22x, 0x23x), so apart from EM_SPPA_KIND.UNKNOWN = 0
        /// no group shares a value with another.
        /// </summary>
        X3F = 0x101, X3F2 = 0x102, X3F3 = 0x103, X3F4 = 0x104, X3I = 0x105, X3I2 = 0x106, X3I3 = 0x107, X3I4 = 0x108,
        EN_DTF_BAYER12 = 0x112, EN_DTF_BAYER14 = 0x114,
    }

    public enum EFileIOImageDataFormat : uint
    {
        MAXImageData = 43,      // リーダーが知る形式（〜42）の次
    }

    // 同じ画像データ形式の、呼び出し側で使われている別名の集まり（番号は最初のコミットにないので独自の値。0は未取得）
    public enum EM_SPPA_KIND : uint
    {
        UNKNOWN = 0, FOVEON_EXTENDED = 0x201, FOVEON_EXTENDED3 = 0x202, FPL_EXTENDED_MONOCHROME = 0x203,
        FPL_EXTENDED_MONOCHROME2 = 0x204, FPL_EXTENDED_MONOCHROME3 = 0x205, FPL_EXTENDED_MONOCHROME4 = 0x206,
    }

    public enum XDataFormat : uint
    {
        FKIND_X3L_VS = 0x211, FKIND_X3L_VS_Pola = 0x212, FKIND_X3L_HS = 0x213, FKIND_X3L_HS_Pola = 0x214, FKIND_X3C_HS = 0x215, FKIND_X3C_HS_Pola = 0x216,
    }

    public enum EmDF : uint
    {
        SF_X3F_YYY = 0x221, SF_X3F_14bits = 0x222,
    }

    public static class Consts
    {
        public const uint IMAGE_X3I_DF_RAW = 0x231, IMAGE_X3I_DF_X3F = 0x232;
    }
}
