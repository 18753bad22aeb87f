/*
 * Holds the fixed names, namespace URIs, format strings and lookup tables that tie XMP metadata to
 * DNG tags. The string constants give element and attribute names such as x:xmpmeta, rdf:RDF and
 * rdf:Description. xmlNameSpaceList pairs four namespace prefixes with their URIs.
 * xmpFileDefineInfoList maps 28 XMP properties (7 under tiff, 14 under exif and 7 under spp) to a
 * DNG tag ID, that tag's field type, the URI of the property's prefix, and the element index to
 * take from the tag's value array. Both nested record classes receive every value through their
 * constructors and expose only private setters, so no field of an entry can be reassigned from
 * outside once the static initializers have built the lists.
 */
using System.Collections.Generic;
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Groups compile-time constants with two static readonly lists that their field initializers
    /// build once. Entries in both lists refer to the same URI constants, so changing
    /// XMP_TAG_ATTRIBUTE_URI_TIFF or XMP_TAG_ATTRIBUTE_URI_EXIF alters both tables together.
    /// XMP_TAG_NAME_XMPMETA_PREFIX, XMP_TAG_NAME_XMPMETA_LOCALNAME and
    /// XMP_TAG_NAME_XMPMETA_NAMESPACE_URI spell out, in pieces, the same element that
    /// XMP_TAG_BASE_STRING_START and XMP_TAG_NAME_BASE write as text, so these forms must stay in
    /// step. XMP_REMOVE_XML_TAG is an exact XML declaration naming shift_jis, so it only matches
    /// text that uses that encoding name and the same quoting.
    /// </summary>
    public class FileIODngCinemaXmpDefine
    {

        #region XMPタグ定義
        /// <summary>
        /// XMPファイルタグ名 xml定義文字列
        /// </summary>
        public const string XMP_TAG_BASE_STRING_START = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">";

        /// <summary>
        /// XMPファイルタグ名 xml定義文字列
        /// </summary>
        public const string XMP_TAG_BASE_STRING_END = "</x:xmpmeta>";

        /// <summary>
        /// xmp定義書式
        /// </summary>
        public const string XMP_TAG_BASE_STRING_FORMAT = "{0} {1} {2}";

        /// <summary>
        /// XMPファイルタグ名 base
        /// </summary>
        public const string XMP_TAG_NAME_BASE = "x:xmpmeta";
        /// <summary>
        /// XMPファイルタグ名 rdf-rdf
        /// </summary>
        public const string XMP_TAG_NAME_RDF_RDF = "rdf:RDF";
        /// <summary>
        /// XMPファイルタグ名 rdf-description
        /// </summary>
        public const string XMP_TAG_NAME_RDF_DESCRIPTION = "rdf:Description";
        /// <summary>
        /// XMPファイルタグ名 spp-TopFile
        /// </summary>
        public const string XMP_TAG_NAME_SPP_TOP_FILE = "spp:TopFile";
        /// <summary>
        /// XMPファイルタグ名 spp-TotalSize
        /// </summary>
        public const string XMP_TAG_NAME_SPP_TOP_SIZE = "spp:TotalSize";
        /// <summary>
        /// XMPファイルタグ名 xmlns-spp
        /// </summary>
        public const string XMP_ATTRIBUTE_NAME_XMLNS_SPP = "xmlns:spp";


        /// <summary>
        /// XMPファイルタグ名 prefix
        /// </summary>
        public const string XMP_TAG_NAME_XMPMETA_PREFIX = "x";
        /// <summary>
        /// XMPファイルタグ名 localName
        /// </summary>
        public const string XMP_TAG_NAME_XMPMETA_LOCALNAME = "xmpmeta";
        /// <summary>
        /// XMPファイルタグ名 NamespaceURI
        /// </summary>
        public const string XMP_TAG_NAME_XMPMETA_NAMESPACE_URI = "adobe:ns:meta/";


        /// <summary>
        /// XMPファイルタグ名 {0}：numerator {1}：denominator
        /// </summary>
        public const string STRING_FORMAT_RATIONAL = "{0}/{1}";
        /// <summary>
        /// XMPファイルタグ定義 
        /// </summary>
        public const string XMP_TAG_NAME_SPP_MARKBIT = "spp:Markbit";
        /// <summary>
        /// tiff属性 orientation
        /// </summary>
        public const string XMP_TAG_NAME_TIFF_ORIENTATION = "tiff:Orientation";
        /// <summary>
        /// XMPファイルタグ定義 
        /// </summary>
        public const string XMP_TAG_NAME_XMP = "xmp";

        /// <summary>
        /// XMPファイルタグ定義 
        /// </summary>
        public const string XMP_TAG_NAME_THUMBNAILS = "Thumbnails";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_XMP_THUMBNAILS = "xmp:Thumbnails";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_RDF = "rdf";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_ALT = "Alt";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_LI = "li";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_PERSETYPE = "parseType";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_ATT_VALUE_RESOURCE = "Resource";

        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_XMPGIMG = "xmpGImg";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_WIDTH = "width";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_HEIGHT = "height";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_FORMAT = "format";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_IMAGE = "image";
        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        public const string XMP_TAG_NAME_XMPGIMG_FORMAT_VALUE = "JPEG";

        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        /// <remarks>{0}:testPrefix {1}:propertyName</remarks>
        public const string XMP_TAG_NAME_STRING_FORMAT_CREATE = "{0}:{1}";

        /// <summary>
        /// XMPファイルタグ定義
        /// </summary>
        /// <remarks>{0}:testPrefix {1}:propertyName</remarks>
        public const string XMP_TAG_NAME_STRING_FORMAT_REPLACE = "{0}:{1}=";

        /// <summary>
        /// XMPファイルプレフィックス定義 rdf
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_RDF = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        /// <summary>
        /// XMPファイルプレフィックス定義 tiff
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_TIFF = "http://ns.adobe.com/tiff/1.0/g/img/";
        /// <summary>
        /// XMPファイルプレフィックス定義 exif
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_EXIF = "http://ns.adobe.com/xap/1.0/g/img/";
        /// <summary>
        /// XMPファイルプレフィックス定義 spp
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_SPP = "http://ns.dortanex.com/dortanex-photo-pro/1.0/";
        /// <summary>
        /// XMPファイルプレフィックス定義 xmp
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_XMP = "http://ns.adobe.com/xap/1.0/";
        /// <summary>
        /// XMPファイルプレフィックス定義 xmpGIMG
        /// </summary>
        public const string XMP_TAG_ATTRIBUTE_URI_XMPGIMG = "https://www.dortanex-global.com/";

        /// <summary>
        /// XMPファイル xml定義削除文字
        /// </summary>
        public const string XMP_REMOVE_XML_TAG = "<?xml version=\"1.0\" encoding=\"shift_jis\"?>";
        #endregion



        /// <summary>
        /// xmlnsList定義
        /// </summary>
        public static readonly List<XmpFileDefineURIInfo> xmlNameSpaceList = new List<XmpFileDefineURIInfo>
        {
            new XmpFileDefineURIInfo("xmlns", "tiff", XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineURIInfo("xmlns", "exif", XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineURIInfo("xmlns", "xmp", XMP_TAG_ATTRIBUTE_URI_XMP),
            new XmpFileDefineURIInfo("xmlns", "xmpGImg", XMP_TAG_ATTRIBUTE_URI_XMPGIMG)
        };

        /// <summary>
        /// xmp定義を定義
        /// </summary>
        public static readonly List<XmpFileDefineAttributeInfo> xmpFileDefineInfoList = new List<XmpFileDefineAttributeInfo>
        {
            //TIFFタグ
            //        Width
            new XmpFileDefineAttributeInfo(
                "tiff",
                "ImageWidth",
                EmTagID.TAG_DEFAULT_CROP_SIZE,
                EmFieldType.LONG,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //        Length
            new XmpFileDefineAttributeInfo(
                "tiff",
                "ImageLength",
                EmTagID.TAG_DEFAULT_CROP_SIZE,
                EmFieldType.LONG,
                XMP_TAG_ATTRIBUTE_URI_TIFF,
                1),
            //        Manufacturer
            new XmpFileDefineAttributeInfo(
                "tiff",
                "Make",
                EmTagID.TAG_MAKE,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //        Model
            new XmpFileDefineAttributeInfo(
                "tiff",
                "Model",
                EmTagID.TAG_MODEL,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //        Orientation
            new XmpFileDefineAttributeInfo(
                "tiff",
                "Orientation",
                EmTagID.TAG_ORIENTATION,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //      Artist
            new XmpFileDefineAttributeInfo(
                "tiff",
                "Artist",
                EmTagID.TAG_ARTIST,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //      Copyright
            new XmpFileDefineAttributeInfo(
                "tiff",
                "Copyright",
                EmTagID.TAG_COPYRIGHT,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_TIFF),
            //EXIFタグ
            //      F number
            new XmpFileDefineAttributeInfo(
                "exif",
                "Fnumber",
                EmTagID.TAG_FNUMBER,
                EmFieldType.RATIONAL,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Exposure program
            new XmpFileDefineAttributeInfo(
                "exif",
                "ExposureProgram",
                EmTagID.TAG_EXPOSUREPROGRAM,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      ISO Speed
            new XmpFileDefineAttributeInfo(
                "exif",
                "RecommendedExposureIndex",
                EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX,
                EmFieldType.LONG,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Shutter Speed
            new XmpFileDefineAttributeInfo(
                "exif",
                "ShutterSpeedValue",
                EmTagID.TAG_SHUTTERSPEEDVALUE,
                EmFieldType.SRATIONAL,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Max_Aperture
            new XmpFileDefineAttributeInfo(
                "exif",
                "ApertureValue",
                EmTagID.TAG_APERTUREVALUE,
                EmFieldType.RATIONAL,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Focal length
            new XmpFileDefineAttributeInfo(
                "exif",
                "FocalLength",
                EmTagID.TAG_FOCALLENGTH,
                EmFieldType.RATIONAL,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Shooting Date
            new XmpFileDefineAttributeInfo(
                "exif",
                "DateTimeOriginal",
                EmTagID.TAG_DATETIMEORIGINAL,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Exposure Bias
            new XmpFileDefineAttributeInfo(
                "exif",
                "ExposureBiasValue",
                EmTagID.TAG_EXPOSUREBIASVALUE,
                EmFieldType.SRATIONAL,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Metering Mode
            new XmpFileDefineAttributeInfo(
                "exif",
                "MeteringMode",
                EmTagID.TAG_METERINGMODE,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Light Source
            new XmpFileDefineAttributeInfo(
                "exif",
                "LightSource",
                EmTagID.TAG_LIGHTSOURCE,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Color Space(EXIF tag)
            new XmpFileDefineAttributeInfo(
                "exif",
                "ColorSpace",
                EmTagID.TAG_COLORSPACE,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Focal Length in 35mm equivalent
            new XmpFileDefineAttributeInfo(
                "exif",
                "FocalLengthIn35mmFilm",
                EmTagID.TAG_FOCALLENGTHIN35MMFILM,
                EmFieldType.SHORT,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Image Unique ID
            new XmpFileDefineAttributeInfo(
                "exif",
                "ImageUniqueID",
                EmTagID.TAG_IMAGEUNIQUEID,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //      Lens model
            new XmpFileDefineAttributeInfo(
                "exif",
                "LensModel",
                EmTagID.TAG_LENSMODEL,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_EXIF),
            //Dortanex tags
            //      Markbit
            new XmpFileDefineAttributeInfo(
                "spp",
                "Markbit",
                EmTagID.TAG_MARKBITS,
                EmFieldType.LONG,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      White Balance
            new XmpFileDefineAttributeInfo(
                "spp",
                "WhiteBal",
                EmTagID.TAG_WHITEBALANCEMODE,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      Color Mode
            new XmpFileDefineAttributeInfo(
                "spp",
                "ColorMode",
                EmTagID.TAG_COLORMODE,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      Aspect Ratio
            new XmpFileDefineAttributeInfo(
                "spp",
                "AspectRatio",
                EmTagID.TAG_ASPECTRATIO,
                EmFieldType.BYTE,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      Drive Mode
            new XmpFileDefineAttributeInfo(
                "spp",
                "DriveMode",
                EmTagID.TAG_DRIVEMODE,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      Picture Quality Mode
            new XmpFileDefineAttributeInfo(
                "spp",
                "ProcSize",
                EmTagID.TAG_PICTUREQUALITYMODE,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_SPP),
            //      Firmware Version
            new XmpFileDefineAttributeInfo(
                "spp",
                "Firmware",
                EmTagID.TAG_DIGITALFIRMWAREVERSION,
                EmFieldType.ASCII,
                XMP_TAG_ATTRIBUTE_URI_SPP)
        };

        /// <summary>
        /// Xmpファイル定義クラス
        /// </summary>
        public class XmpFileDefineAttributeInfo
        {
            /// <summary>
            /// XMPファイルタグ名 prefix
            /// </summary>
            public string XmpPrefix { get; private set; }
            /// <summary>
            /// XMPファイルタグ名 プロパティ名
            /// </summary>
            public string XmpPropertyName { get; private set; }
            /// <summary>
            /// DNGタグID
            /// </summary>
            public EmTagID DngTagId { get; private set; }
            /// <summary>
            /// DNGフィールドタグ
            /// </summary>
            public EmFieldType DngFieldType { get; private set; }
            /// <summary>
            /// Uri
            /// </summary>
            public string Uri { get; private set; }
            /// <summary>
            /// Dng定義タグ配列の要素番号
            /// </summary>
            public int ValueArrayIndex { get; private set; }

            /// <summary>
            /// ステート固定値格納
            /// </summary>
            /// <param name="xmpPrefix"></param>
            /// <param name="xmpPropertyName"></param>
            /// <param name="dngTagId"></param>
            /// <param name="dngFieldType"></param>
            /// <param name="uri"></param>
            /// <param name="valueArrayIndex"></param>
            public XmpFileDefineAttributeInfo(string xmpPrefix, string xmpPropertyName, EmTagID dngTagId, EmFieldType dngFieldType, string uri, int valueArrayIndex = 0)
            {
                // The namespace prefix of the property, one of "tiff", "exif" or "spp" in
                // xmpFileDefineInfoList; together with XmpPropertyName it forms the qualified
                // name.
                this.XmpPrefix = xmpPrefix;
                // The local name under the prefix. XMP_TAG_NAME_STRING_FORMAT_CREATE joins the two
                // values, so prefix "spp" with "Markbit" gives "spp:Markbit", the same text as
                // XMP_TAG_NAME_SPP_MARKBIT, and "tiff" with "Orientation" gives
                // XMP_TAG_NAME_TIFF_ORIENTATION. XMP_TAG_NAME_STRING_FORMAT_REPLACE gives
                // "spp:Markbit=" for the attribute-with-value form.
                this.XmpPropertyName = xmpPropertyName;
                // The DNG tag that supplies the property's value. Two entries can share one tag:
                // ImageWidth and ImageLength both name TAG_DEFAULT_CROP_SIZE and differ only in
                // ValueArrayIndex.
                this.DngTagId = dngTagId;
                // Records how the tag's value is stored. The table uses LONG, ASCII, SHORT,
                // RATIONAL, SRATIONAL and BYTE. ShutterSpeedValue and ExposureBiasValue are
                // SRATIONAL, so their numerator may be negative, while Fnumber, ApertureValue and
                // FocalLength are unsigned RATIONAL. A rational formatted with
                // STRING_FORMAT_RATIONAL comes out as numerator/denominator, for example 28/10.
                this.DngFieldType = dngFieldType;
                // Stored without any check against XmpPrefix. The table keeps the two consistent
                // by passing, in every entry, the URI constant that belongs to its prefix: tiff
                // with XMP_TAG_ATTRIBUTE_URI_TIFF, exif with XMP_TAG_ATTRIBUTE_URI_EXIF, and spp
                // with XMP_TAG_ATTRIBUTE_URI_SPP.
                this.Uri = uri;
                // Defaults to 0, so single-valued tags read their first element. Only the
                // ImageLength entry passes 1, which selects the second element of
                // TAG_DEFAULT_CROP_SIZE, while ImageWidth takes the first. The index is not
                // checked against the tag's value count here.
                this.ValueArrayIndex = valueArrayIndex;
            }
        }

        /// <summary>
        /// Xmpファイル定義
        /// </summary>
        public class XmpFileDefineURIInfo
        {
            /// <summary>
            /// XMPファイルタグ名 prefix
            /// </summary>
            public string XmpPrefix { get; private set; }
            /// <summary>
            /// XMPファイルタグ名 プロパティ名
            /// </summary>
            public string XmpPropertyName { get; private set; }
            /// <summary>
            /// Uri
            /// </summary>
            public string Uri { get; private set; }

            /// <summary>
            /// All three values are required, with no defaults. In xmlNameSpaceList the prefix is
            /// "xmlns" and the property name is a namespace prefix, so
            /// XMP_TAG_NAME_STRING_FORMAT_CREATE turns an entry into a namespace declaration name
            /// such as "xmlns:tiff", with Uri as its value.
            /// </summary>
            public XmpFileDefineURIInfo(string xmpPrefix, string xmpPropertyName, string uri)
            {
                // Every entry in xmlNameSpaceList passes "xmlns" here, which marks the pair as a
                // namespace declaration rather than a metadata property.
                this.XmpPrefix = xmpPrefix;
                // The prefix being declared: tiff, exif, xmp or xmpGImg, where the last matches
                // XMP_TAG_NAME_XMPGIMG. The list declares neither spp nor rdf; the spp declaration
                // has its own attribute name in XMP_ATTRIBUTE_NAME_XMLNS_SPP.
                this.XmpPropertyName = xmpPropertyName;
                // For tiff and exif this is the same constant that the attribute entries of that
                // prefix carry, so the declaration and the properties using that prefix name the
                // same namespace.
                this.Uri = uri;
            }
        }
    }
}
