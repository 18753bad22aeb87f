/*
 * Declares the numeric constants shared by the file I/O manager: result codes, fixed byte offsets
 * and field sizes for file headers, Exif IFD entries, JPEG segments and DNG headers, plus color,
 * byte-order, file-type, output-selection and scaling codes. None of these types hold state. Many
 * members are aliases that share a value with a base member. An alias compares equal to its base
 * member, and the two cannot both be case labels in one switch. ToString on a shared value may
 * return any of its names.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Failures are negative and OK is zero, but two success variants are positive. A test such as
    /// "result &lt; 0" treats 1 and 2 as success, while "result == OK" does not.
    /// </summary>
    public enum EmReturn
    {

        OK = 0,             // 成功
        NG = -1,            // 汎用エラー

        FILE_ERROR = -2,    // ファイルオープン、クローズのエラー
        NOT_EXIST = -3,     // Tagが見つからない場合
        UNDEINED_TAG = -4,  // Undefinedタグを見つけた
        NOT_IMAGE = -5,     // Imageファイルが無効である。

        TAG_TYPE_UNMATCH = -6,  // Tag DataTypeが一致しない
        EXIST = -7,  // Jpegなどに同じタグが存在する
        FILE_SIZE_ORVER = -8,  // Imageファイルのサイズが延世番選択を超えている

        NOT_SUPPORT = -9,       // サポートしてないカメラMode

        PARAM_ERROR = -10,              // 引数エラー
        NG_PARAMETER_OVER_SIZE = -11,   // 値の数がエントリのカウントを超える
        NoEffective32bitImageId = -12,  // 有効な32bit画像IDがない
        ERROR_RECORD = -14,             // レコードが不正（ディレクトリなど）
        ERROR_FILE_NOT_DRIVE_PERMISSION = -15,  // ドライブへのアクセス権がない
        ERROR_FILE_EXIST_NO_THUMB = -16,        // サムネイルがない
        RETURN_WARN_REREAD_REQUIRED = 1,        // 成功（ファイル情報を読み直した）
        EM_RET_SUCCESS_NO_USED_CM = 2,          // 成功（CMを使用しない）
        RETURN_EXPT = -17,              // SPP非対応の旧バージョン（SPPAセクションの作り直しはしない）

        // 呼び出し側で使われている別名
        RETURN_OK = OK, RETURN_NORMAL = OK, SUCCESS = OK, Success = OK, Ok = OK, NORMAL = OK, EM_OK = OK,
        EmReturnOK = OK, EM_RTN_OK = OK, EmReturn_Normal = OK, EM_RET_SUCCESS = OK,
        RETURN_ERR = NG, EM_RETURN_ERROR_SYSTEM = NG, EmReturnANY = NG,
        /// <summary>
        /// This alias has the same value as UNDEINED_TAG, so a caller cannot tell an X3F without an
        /// SPPA section from an undefined tag by value.
        /// </summary>
        EmReturnNoSPPAError = UNDEINED_TAG,     // readSppがSPPAセクションのないX3Fで返す
        RETURN_ERROR_PARAM_INVALID = PARAM_ERROR, NG_PARAMETER_ERROR = PARAM_ERROR,
        NG_ILLEGAL_ARGUMENT = TAG_TYPE_UNMATCH,

    }   //EmReturn


    /// <summary>
    /// オフセットの値　すべてのファイルで共通の値
    /// </summary>
    public enum EmOffset : long
    {
        /// <summary>
        /// These are byte positions; the long base type lets them be cast straight to a stream
        /// position. Each V4 offset is 12 more than its plain counterpart (24 to 36, 36 to 48).
        /// </summary>
        MARK_BITS = 24,
        ROTATION = 36,
        WHITE_BALANCE = 40,
        COLOR_MODE = 72,
        /// <summary>
        /// V4_MARK_BITS and ROTATION are both 36, so the enum treats them as the same value.
        /// </summary>
        V4_MARK_BITS = 36,
        V4_ROTATION = 48,
        V4_EXTENDED = 52,
        X3I_EXTENDED = 68,
    }   //EmOffset

    /// <summary>
    /// ビットサイズの値
    /// </summary>
    public enum EmExtendedDataTypesSize : int
    {
        /// <summary>
        /// In both versions the data size is four times this value: 32 becomes 128 and 64 becomes
        /// 256.
        /// </summary>
        V2 = 32,
        V3 = 64,
    }   //EmExtendedDataTypesSize

    /// <summary>
    /// ビットサイズの値
    /// </summary>
    public enum EmExtendedDataSize : int
    {
        V2 = 128,
        V3 = 256,
    }   //EmExtendedDataSize

    /// <summary>
    /// エンディアンの識別子
    /// </summary>
    public enum EmByteOrder : uint
    {
        BIG_ENDIAN = 0,    // Mac用
        LITTLE_ENDIAN = 1, // Win用
    }   //EmByteOrder

    /// <summary>
    /// カラーモード
    /// </summary>
    public enum EmColor : int
    {
        COLOR = 0,
        MONOCHROME = 1,
        NON = 2,
        NOT_FOUND = NON, NOT_MONOCHROME = COLOR, EmColor_XYZ = COLOR, COLORMONOFLAG_MONO = MONOCHROME, COLORMONOFLAG_COLOR = COLOR,   // 呼び出し側の別名
    }   //EmColor

    /// <summary>
    /// Exif規格の値
    /// </summary>
    public enum EmExifSize : int
    {
        /// <summary>
        /// Several members share the values 2 and 4, so only the member name shows which field is
        /// meant.
        /// </summary>
        BYTE_ORDER = 2,
        TAG_ID = 2,
        DATA_TYPE = 2,
        COUNT = 4,
        OFFSET = 4,

        /// <summary>
        /// An IFD entry is 2+2+4+4 = 12 bytes. The OFF_ members are the running sums 0, 2, 4 and 8
        /// of those field sizes.
        /// </summary>
        ENTRY = 12,
        OFF_TAG_ID = 0,
        OFF_DATA_TYPE = 2,
        OFF_COUNT = 4,
        OFF_OFFSET = 8,

        /// <summary>
        /// A whole IFD takes COUNT_OF_ENTRY + n*ENTRY + NEXT_OFFSET_SIZE bytes; three entries take
        /// 2+36+4 = 42.
        /// </summary>
        COUNT_OF_ENTRY = 2,
        NEXT_OFFSET_SIZE = 4,
    }   //EmExifSize

    /// <summary>
    /// JPEG規格の値
    /// </summary>
    public enum EmJpgSize : int
    {
        /// <summary>
        /// When the APP1 segment comes right after SOI, the first four sizes sum to 2+2+2+6 = 12.
        /// That sum is where the Exif byte-order mark begins.
        /// </summary>
        SOI = 2,
        APPX_MARKER = 2,
        SEG_LENGTH = 2,
        EXIF_ID = 6,
        BYTE_ORDER = 2,
    }   //EmJpgSize

    /// <summary>
    /// DNG規格のサイズ
    /// </summary>
    public enum EmDNGSize
    {
        /// <summary>
        /// Eight bytes is the length of a TIFF header, which a DNG file starts with.
        /// </summary>
        IFD_0TH_OFFSET = 8,
        PRIVATE_DATA_HEADER = 16,
        EXTRA_CAMERA_PROFILE_HEADER = 8, // 情報の開始場所
    }   //EmDNGSize

    public enum EmJpegPreviewImageSize
    {
        WIDTH = 640,    // サムネイル幅（固定値）
        HEIGHT = 480,    // サムネイル高さ（固定値）
    }   //EmJpegPreviewImageSize

    /// <summary>
    /// メーカーノートフィールド
    /// </summary>
    public enum EmMakerNoteSize : int
    {
        HEADER_SIZE = 10,
    }

    /// <summary>
    /// ファイルフォーマット
    /// </summary>
    public enum EmFileType : int
    {
        /// <summary>
        /// The reader only assigns values 0 to 9. The codes from 100 up only appear in comparisons,
        /// and that numbering leaves gaps such as 101 and 110.
        /// </summary>
        NON = 0,
        FOVb = 1,
        JPEG = 2,
        TIFF = 3,
        AVI = 4,
        FOVi = 5,       // X3Iファイルタイプ
        DNG = 6,
        DNG_Process6_Still = 7,    // FPと共通
        DNG_Process6_Frame = 8,    // FPと共通
        DNG_Process6_Cinema = 9,   // FPと共通

        // 読み込み側が設定しない種類（呼び出し側で判定だけされる）
        Raw = 100, TIF4 = 102, FILE_TYPE_TIFF32 = 103, TIF_MOSAIC = 104, TIF14_MOSAIC = 105,
        FILE_TYPE_BAYERBF = 106, FILE_TYPE_BAYERBF_FF = 107, TypeBayer = 108, TypeOnlyTrimmingRaws = 109, EM_FILE_SPV = 111,
        SDR = 112, SDI = 113, SX3F = 114, TX3F = 115, HII = 116, FILETYPE_RAWX = 117,
        EMFILETYPE_DNG_MERRIL = 118, EMFILETYPE_JPEG_RAW = 119, EMFILETYPE_VIRTUAL_COPY_RAW = 120, E_FILETYPE_LINEARRAW = 121, RW2 = 122, SR2 = 123,
        ARW = 124, NEF = 125, FileTypeSIRF = 126,
        CinemaDNGFolder = 130, TYPE_DIRECTORY = 132, TYPE_THUMBNAIL_RAW_EMBEDED = 133, First_Mail_6_0_Over = 135,
        Second_Mail_6_0_over = 136, Third_Mail = 137, M_New_First_Spa = 138, M_New_First_BW = 139, E_JPEGRAW = 140, E_JPEGRAWP = 141,
        E_JPEG8OUT = 142, E_PNGOUT = 143, E_TIFFRAW = 144, E_TIFFOUT = 145, E_Apple = 146, E_SIGMARAW = 147,
        JEDIT = 148, PSEUDO_DNG_FILE_DIG_FILTER = 149, PSEUDO_DNG_FILE_REVENG = 150, EmFileType_RAW12X3F_THUMB_NG = 151, EmFileType_RAW14X3F_THUMB_NG = 152,

        // 呼び出し側で使われている別名
        X3F = FOVb, FILE_TYPE_X3F = FOVb, EMFILETYPE_X3F = FOVb, EM_FILE_TYPE_X3F = FOVb, FileTypeX3F = FOVb, fjt_X3F = FOVb, RAW_LoadFile = FOVb, emRAW = FOVb, RAW = FOVb,
        X3I = FOVi, E_FILETYPE_X3I = FOVi, fjt_X3I = FOVi,
        MergedX3F = FOVi, TYPE_X3F_MERGED = FOVi, Float = FOVi, X3FJpeg = FOVi, TYPE_X3F_PLUS_JPEG = FOVi, X3F_FolderImport = FOVi, FileTypeDNG_X3F = FOVi, EmFileTypeX3F = FOVi, emX3F = FOVi,   // x3fDataListを持つ
        JPG = JPEG, TYPE_JPEG = JPEG, TYPE_JFIF = JPEG, E_FILETYPE_JPG = JPEG, EM_FILE_TYPE_JPEG = JPEG,
        TIFF16 = TIFF, TYPE_TIFF = TIFF, E_FILETYPE_TIFF = TIFF, fjt_TIFF = TIFF,
        TYPE_DNG = DNG, fjt_DNG = DNG, FileTypeDNG = DNG, EMFILETYPE_DNG = DNG, DNGJPG = DNG, DNGJPGNoCompress = DNG, DNGJPGAppleProRAW = DNG,
        DNG_Process6 = DNG_Process6_Still, DNG_Process6_Partial = DNG_Process6_Frame,
        /// <summary>
        /// These two aliases share values with FOVb and DNG_Process6_Still, so a test for either
        /// base type also matches them.
        /// </summary>
        SPJ = FOVb, SDNG = DNG_Process6_Still,   // V4 X3F / カメラDNG の調整値の書き戻し先
        FileTypeARW = ARW, FileTypeSR2 = SR2,
        FileType_DortanexCDNG_CS = DNG_Process6_Cinema, DORTANEX_IMAGE = DNG_Process6_Still, DORTANEX_IMAGE_DIR = DNG_Process6_Cinema, DORTANEX_IMAGE_DP0 = DNG_Process6_Frame,
        TYPE_RAW = Raw, E_FILETYPE_RAW = Raw, EMFILETYPE_RAW = Raw, M_RAW = Raw,
        TYPE_UNKNOWN = NON,
    }   //EmFileType



    /// <summary>
    /// 出力選択用
    /// </summary>
    public enum EmOutInfoKind
    {
        /// <summary>
        /// The values run 0 to 3 without gaps, so they can be used directly as array indices.
        /// </summary>
        COLOR_MODE = 0,
        WHITE_BALANCE = 1,
        NOISE_REDUCTION = 2,
        ROTATION = 3,
    }


    public enum EmImageScalingRate
    {
        /// <summary>
        /// The values run 0 to 3 without gaps; nothing in this enum gives the scale factor for
        /// MP39.
        /// </summary>
        NORMAL = 0,
        DOUBLE = 1,
        HALF = 2,
        MP39 = 3
    }
}
