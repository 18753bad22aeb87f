using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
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

    }   //EmReturn


    /// <summary>
    /// オフセットの値　すべてのファイルで共通の値
    /// </summary>
    public enum EmOffset : long
    {
        /// <summary>
        /// Several members share the same number (MARK_BITS and V4_MARK_BITS are both 36 here), so
        /// converting a value back to a name can return either one.
        /// </summary>
        MARK_BITS = 24,
        ROTATION = 36,
        WHITE_BALANCE = 40,
        COLOR_MODE = 72,
        /// <summary>
        /// The V4_ offsets are each 12 greater than the matching non-V4 offset: 24→36 for MARK_BITS
        /// and 36→48 for ROTATION.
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
        /// Each V3 size is double its V2 size. This holds for both the type sizes (32→64) and the
        /// data sizes (128→256).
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
        /// <summary>
        /// Any numeric value other than 0 or 1 is not a named member here, so code that converts
        /// raw header values to this enum should validate them first.
        /// </summary>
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
    }   //EmColor

    /// <summary>
    /// Exif規格の値
    /// </summary>
    public enum EmExifSize : int
    {
        BYTE_ORDER = 2,
        TAG_ID = 2,
        DATA_TYPE = 2,
        COUNT = 4,
        OFFSET = 4,

        /// <summary>
        /// An Exif IFD entry is TAG_ID + DATA_TYPE + COUNT + OFFSET = 2 + 2 + 4 + 4 = 12 bytes. The
        /// OFF_* values below are the field positions inside that entry.
        /// </summary>
        ENTRY = 12,
        OFF_TAG_ID = 0,
        OFF_DATA_TYPE = 2,
        OFF_COUNT = 4,
        OFF_OFFSET = 8,

        /// <summary>
        /// An IFD is laid out as a 2-byte entry count, then count × ENTRY bytes, then a 4-byte next
        /// offset. For example, 5 entries take 2 + 60 + 4 = 66 bytes.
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
        /// A JPEG Exif header is laid out as SOI + APPx marker + segment length + Exif ID + byte
        /// order = 2 + 2 + 2 + 6 + 2 = 14 bytes.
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
        /// These numeric values are public and may be stored or compared as integers, so
        /// renumbering existing members would change their meaning.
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
    }   //EmFileType



    /// <summary>
    /// 出力選択用
    /// </summary>
    public enum EmOutInfoKind
    {
        COLOR_MODE = 0,
        WHITE_BALANCE = 1,
        NOISE_REDUCTION = 2,
        ROTATION = 3,
    }


    /// <summary>
    /// MP39 has no size factor stated here, unlike DOUBLE and HALF.
    /// </summary>
    public enum EmImageScalingRate
    {
        NORMAL = 0,
        DOUBLE = 1,
        HALF = 2,
        MP39 = 3
    }


    internal class X3FTagIdTable
    {
        //                                  ←※X3FTagIDテーブルで定義されている順
        private object[,] idNameArray = new Object[,]{
			{0x00100009,"AEMODE"},
            {0x00100005,"AFMODE"},
            {0x0010829D,"APERTURE"},
            {0x00100049,"AP_DESC"},
            {0x00100019,"BRACKET"},
            {0x0010004C,"BURST"},
            {0x0010010F,"CAMMANUF"},
            {0x00100110,"CAMMODEL"},
            {0x00100052,"CAMNAME"},
            {0x00100002,"CAMSERIAL"},
            {0x00100059,"CM_DESC"},
            {0x0010000B,"COLORSPACE"},
            {0x0010005A,"CONT_DESC"},
            {0x00100038,"DARKTEMP"},
            {0x00100003,"DRIVE"},
            {0x00109204,"EXPCOMP"},
            {0x0010004D,"EXPNET"},
            {0x0010004B,"EXPTIME"},
            {0x00100017,"FIRMVERS"},
            {0x00109209,"FLASH"},
            {0x00100046,"FLASHPOWER"},
            {0x0010920A,"FLENGTH"},
            {0x0010A405,"FLEQ35MM"},
            {0x00100006,"FOCUS"},
            {0x00100039,"FPGAVERS"},
            {0x00100053,"IMAGEBOARDID"},
            {0x00100055,"IMAGERTEMP"},
            {0x00108827,"ISO"},
            {0x00100048,"LENSARANGE"},
            {0x0010000A,"LENSFRANGE"},
            {0x00100027,"LENSMODEL"},
            {0x00100008,"PMODE"},
            {0x00100004,"RESOLUTION"},
            {0x00100112,"ROTATION"},
            {0x0010005C,"SATU_DESC"},
            {0x00100054,"SENSORID"},
            {0x0010005B,"SHARP_DESC"},
            {0x0010829A,"SHUTTER"},
            {0x0010004A,"SH_DESC"},
            {0x00100029,"TELECONV"},
            {0x00109003,"TIME"},
            {0x00100058,"WB_DESC"},
            {0x00100056,"FLASHEXPCOMP"},
		};


        /// <summary>
        /// タグ名からタグIDを取得する
        /// </summary>
        public EmReturn getTagId(string tagName, ref uint tagId)
        {
            // Each row holds two cells, so Length / 2 is the row count; with 43 rows Length is 86
            // and records is 43. Adding a column would break this count.
            int records = idNameArray.Length / 2;
            // This is a linear scan in table order, so if a name or ID appeared twice, the first
            // row would win. The whole table is read on every call.
            for (int x = 0; x < records; x++)
            {
                string name = Convert.ToString(idNameArray[x, 1]);
                // The name match is exact and case-sensitive. A null or unknown tagName returns
                // NOT_EXIST and leaves tagId unchanged.
                if (name == tagName)
                {
                    // tagId is written only on a match, so callers should check the return code
                    // before using it.
                    tagId = Convert.ToUInt32(idNameArray[x, 0]);
                    return EmReturn.OK;
                }
            }

            // A miss returns NOT_EXIST rather than NG, and the caller's ref value is left as it
            // was.
            return EmReturn.NOT_EXIST;
        }
        /// <summary>
        /// タグIDからタグ名を取得する
        /// </summary>
        public EmReturn tagTagName(uint tagId, ref string tagName)
        {
            // This uses the same row count as getTagId: two cells per row.
            int records = idNameArray.Length / 2;
            for (int x = 0; x < records; x++)
            {
                // Every ID in the table is a positive int literal below 2^31, so converting it to
                // uint never overflows.
                uint id = Convert.ToUInt32(idNameArray[x, 0]);
                if (id == tagId)
                {
                    // tagName is set only when an ID matches. On NOT_EXIST the caller's string is
                    // left untouched.
                    tagName = Convert.ToString(idNameArray[x, 1]);
                    return EmReturn.OK;
                }
            }

            return EmReturn.NOT_EXIST;
        }
    }

    /// <summary>
    /// This class is marked Serializable, so renaming or retyping its fields changes the serialized
    /// form.
    /// </summary>
    [Serializable]
    public class PropertySection
	{
        private uint m_propOffset;		                                                // プロパティーオフセット保持
        private string m_sectionIdentifier;                                             // セクション識別文字保持
        private uint m_sectionVersion;                                                  // セクションバージョン保持
        private uint m_entriesNumber;                                                   // エントリー数保持
        private uint m_characterFormat;                                                 // 文字列フォーマット保持
        private uint m_encryptionKey;                                                   // 暗号キー保持

        private uint m_totalLength;                                                     // 全ﾊﾞｲﾄ数保持

        public uint propOffset{
            get{
                return m_propOffset;
            }
            set{
                m_propOffset = value;
            }
        }
        public string sectionIdentifier{
            get{
                return m_sectionIdentifier;
            }
            set{
                m_sectionIdentifier = value;
            }
        }

        public uint sectionVersion{
            get{
                return m_sectionVersion;
            }
            set{
                m_sectionVersion = value;
            }
        }

        public uint entriesNumber{
            get{
                return m_entriesNumber;
            }
            set{
                m_entriesNumber = value;
            }
        }

        public uint characterFormat{
            get{
                return m_characterFormat;
            }
            set{
                m_characterFormat = value;
            }
        }

        public uint encryptionKey{
            get{
                return m_encryptionKey;
            }
            set{
                m_encryptionKey = value;
            }
        }

        /// <summary>
        /// The list is created when the object is built and has no setter, so callers add or remove
        /// entries on this same instance and it is never null after construction.
        /// </summary>
        private List<PropertySectionEntry> m_entry = new List<PropertySectionEntry>();
        
        /// <summary>
        /// totalLength is stored as given and is not recalculated when entries change.
        /// </summary>
        public uint totalLength{
            get{
                return m_totalLength;
            }
            set{
                m_totalLength = value;
            }
        }

        public List<PropertySectionEntry> entry{
            get{
                return m_entry;
            }
        }
    }

    /// <summary>
    /// This class is also Serializable, so the same field rules apply as for PropertySection.
    /// </summary>
    [Serializable]
    public class PropertySectionEntry
    {
        private uint m_offsetName;	                                                                        // 名前オフセット保持
        private uint m_offsetValue;		                                                                    // 値オフセット保持

        private string m_propName;  			                                                            // プロパティ名保持
        private string m_propValue;                                                                         // プロパティ値保持

        public uint offsetName
        {
            get
            {
                return m_offsetName;
            }
            set
            {
                m_offsetName = value;
            }
        }

        public uint offsetValue
        {
            get
            {
                return m_offsetValue;
            }
            set
            {
                m_offsetValue = value;
            }
        }
        public string propName
        {
            get
            {
                return m_propName;
            }
            set
            {
                m_propName = value;
            }
        }

        public string propValue
        {
            get
            {
                return m_propValue;
            }
            set
            {
                m_propValue = value;
            }
        }
    }
}
