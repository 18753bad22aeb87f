/*
 * Holds the fixed strings and mapping tables used to read and write XMP metadata in the DNG Cinema
 * format: element and attribute names, namespace URIs and format patterns. The attribute table
 * pairs each XMP property (prefix plus property name) with a DNG tag id, a DNG field type and a
 * namespace URI. The namespace table lists the prefixes that are declared with xmlns attributes.
 * Both tables are static and built once when the class is first used, and nothing in the class
 * changes them afterwards.
 */
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Works as a static holder: every member is a constant, a static table or a nested type, so
    /// callers never need an instance.
    /// </summary>
    public class FileIODngCinemaXmpDefine
    {
        public const string XMP_TAG_BASE_STRING_START = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">";
        public const string XMP_TAG_BASE_STRING_END = "</x:xmpmeta>";
        /// <summary>
        /// Joins three values with single spaces, for example "a", "b" and "c" give "a b c".
        /// </summary>
        public const string XMP_TAG_BASE_STRING_FORMAT = "{0} {1} {2}";

        public const string XMP_TAG_NAME_BASE = "x:xmpmeta";
        public const string XMP_TAG_NAME_RDF_RDF = "rdf:RDF";
        public const string XMP_TAG_NAME_RDF_DESCRIPTION = "rdf:Description";

        public const string XMP_TAG_NAME_SPP_TOP_FILE = "spp:TopFile";
        public const string XMP_TAG_NAME_SPP_TOP_SIZE = "spp:TotalSize";
        public const string XMP_ATTRIBUTE_NAME_XMLNS_SPP = "xmlns:spp";

        public const string XMP_TAG_NAME_XMPMETA_PREFIX = "x";
        public const string XMP_TAG_NAME_XMPMETA_LOCALNAME = "xmpmeta";
        public const string XMP_TAG_NAME_XMPMETA_NAMESPACE_URI = "adobe:ns:meta/";
        /// <summary>
        /// Writes a rational as numerator over denominator, for example 28 and 10 give "28/10".
        /// </summary>
        public const string STRING_FORMAT_RATIONAL = "{0}/{1}";
        public const string XMP_TAG_NAME_SPP_MARKBIT = "spp:Markbit";
        public const string XMP_TAG_NAME_TIFF_ORIENTATION = "tiff:Orientation";

        public const string XMP_TAG_NAME_XMP = "xmp";
        public const string XMP_TAG_NAME_THUMBNAILS = "Thumbnails";
        public const string XMP_TAG_NAME_XMP_THUMBNAILS = "xmp:Thumbnails";
        public const string XMP_TAG_NAME_RDF = "rdf";
        public const string XMP_TAG_NAME_ALT = "Alt";
        public const string XMP_TAG_NAME_LI = "li";
        public const string XMP_TAG_NAME_PERSETYPE = "parseType";
        public const string XMP_ATT_VALUE_RESOURCE = "Resource";

        public const string XMP_TAG_NAME_XMPGIMG = "xmpGImg";
        public const string XMP_TAG_NAME_WIDTH = "width";
        public const string XMP_TAG_NAME_HEIGHT = "height";
        public const string XMP_TAG_NAME_FORMAT = "format";
        public const string XMP_TAG_NAME_IMAGE = "image";
        public const string XMP_TAG_NAME_XMPGIMG_FORMAT_VALUE = "JPEG";
        /// <summary>
        /// Builds a qualified name from a prefix and a local name, for example "xmpGImg" and
        /// "width" give "xmpGImg:width".
        /// </summary>
        public const string XMP_TAG_NAME_STRING_FORMAT_CREATE = "{0}:{1}";
        public const string XMP_TAG_NAME_STRING_FORMAT_REPLACE = "{0}:{1}=";

        public const string XMP_TAG_ATTRIBUTE_URI_RDF = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        public const string XMP_TAG_ATTRIBUTE_URI_TIFF = "http://ns.adobe.com/tiff/1.0/g/img/";
        public const string XMP_TAG_ATTRIBUTE_URI_EXIF = "http://ns.adobe.com/xap/1.0/g/img/";
        public const string XMP_TAG_ATTRIBUTE_URI_SPP = "http://ns.vendor.example/raw-developer/1.0/";
        public const string XMP_TAG_ATTRIBUTE_URI_XMP = "http://ns.adobe.com/xap/1.0/";
        public const string XMP_TAG_ATTRIBUTE_URI_XMPGIMG = "https://www.vendor.example/";

        /// <summary>
        /// Literal text of an XML declaration that names Shift_JIS encoding. A declaration that
        /// differs in quotes, spacing or encoding name is not the same string.
        /// </summary>
        public const string XMP_REMOVE_XML_TAG = "<?xml version=\"1.0\" encoding=\"shift_jis\"?>";

        /// <summary>DNG Cinema アプリマーカー情報</summary>
        public static readonly List<XmpFileDefineAttributeInfo> xmpFileDefineInfoList = new List<XmpFileDefineAttributeInfo> {
            new XmpFileDefineAttributeInfo("tiff",        "ImageWidth",      EmTagID.TAG_DEFAULT_CROP_SIZE,      EmFieldType.LONG,      XMP_TAG_ATTRIBUTE_URI_TIFF, 0),
            new XmpFileDefineAttributeInfo("tiff",        "ImageLength",     EmTagID.TAG_DEFAULT_CROP_SIZE,      EmFieldType.LONG,      XMP_TAG_ATTRIBUTE_URI_TIFF, 1),
            new XmpFileDefineAttributeInfo("tiff",        "Make",            EmTagID.TAG_MAKE,                   EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineAttributeInfo("tiff",        "Model",           EmTagID.TAG_MODEL,                  EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineAttributeInfo("tiff",        "Orientation",     EmTagID.TAG_ORIENTATION,            EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineAttributeInfo("tiff",        "Artist",          EmTagID.TAG_ARTIST,                 EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineAttributeInfo("tiff",        "Copyright",       EmTagID.TAG_COPYRIGHT,              EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineAttributeInfo("exif",        "Fnumber",         EmTagID.TAG_FNUMBER,                EmFieldType.RATIONAL,  XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ExposureProgram", EmTagID.TAG_EXPOSUREPROGRAM,        EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "RecommendedExposureIndex",   EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX,  EmFieldType.LONG,      XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ShutterSpeedValue", EmTagID.TAG_SHUTTERSPEEDVALUE,    EmFieldType.SRATIONAL, XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ApertureValue",   EmTagID.TAG_APERTUREVALUE,          EmFieldType.RATIONAL,  XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "FocalLength",     EmTagID.TAG_FOCALLENGTH,            EmFieldType.RATIONAL,  XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "DateTimeOriginal",EmTagID.TAG_DATETIMEORIGINAL,       EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ExposureBiasValue",EmTagID.TAG_EXPOSUREBIASVALUE,     EmFieldType.SRATIONAL, XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "MeteringMode",    EmTagID.TAG_METERINGMODE,           EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "LightSource",     EmTagID.TAG_LIGHTSOURCE,            EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ColorSpace",      EmTagID.TAG_COLORSPACE,             EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "FocalLengthIn35mmFilm"   , EmTagID.TAG_FOCALLENGTHIN35MMFILM,     EmFieldType.SHORT,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "ImageUniqueID"    , EmTagID.TAG_IMAGEUNIQUEID,        EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("exif",        "LensModel"        , EmTagID.TAG_LENSMODEL,            EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineAttributeInfo("spp",         "Markbit",         EmTagID.TAG_MARKBITS,               EmFieldType.LONG,      XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "WhiteBal",        EmTagID.TAG_WHITEBALANCEMODE,       EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "ColorMode",       EmTagID.TAG_COLORMODE,              EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "AspectRatio",     EmTagID.TAG_ASPECTRATIO,            EmFieldType.BYTE,      XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "DriveMode",       EmTagID.TAG_DRIVEMODE,              EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "ProcSize",        EmTagID.TAG_PICTUREQUALITYMODE,     EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_SPP),
            new XmpFileDefineAttributeInfo("spp",         "Firmware",        EmTagID.TAG_DIGITALFIRMWAREVERSION, EmFieldType.ASCII,     XMP_TAG_ATTRIBUTE_URI_SPP)
        };

        /// <summary>導入情報サンプル</summary>
        public class XmpFileDefineAttributeInfo
        {
            /// <summary>
            /// Namespace prefix of the property, which is one of tiff, exif or spp in the attribute
            /// table.
            /// </summary>
            public string XmpPrefix { get; private set; }
            public string XmpPropertyName { get; private set; }
            /// <summary>
            /// Several XMP properties may share one tag id. ImageWidth and ImageLength both map to
            /// the default crop size tag.
            /// </summary>
            public EmTagID DngTagId { get; private set; }
            /// <summary>
            /// Type of the DNG field value. For example, Fnumber is RATIONAL, ShutterSpeedValue is
            /// SRATIONAL and Make is ASCII.
            /// </summary>
            public EmFieldType DngFieldType { get; private set; }
            public string Uri { get; private set; }
            /// <summary>
            /// Position within a multi-valued tag. In the table, ImageWidth uses 0 and ImageLength
            /// uses 1 of the same crop size tag, and these are the only two entries that pass an
            /// index.
            /// </summary>
            public int ValueArrayIndex { get; private set; }

            /// <summary>
            /// The index defaults to 0, so an entry for a single-valued tag points at the first
            /// element.
            /// </summary>
            public XmpFileDefineAttributeInfo(string xmpPrefix, string xmpPropertyName, EmTagID dngTagId, EmFieldType dngFieldType, string uri, int valueArrayIndex = 0)
            {
                this.XmpPrefix = xmpPrefix;
                this.XmpPropertyName = xmpPropertyName;
                this.DngTagId = dngTagId;
                this.DngFieldType = dngFieldType;
                this.Uri = uri;
                // Every property has a private setter and is assigned only here, so an entry
                // cannot change after it is built.
                this.ValueArrayIndex = valueArrayIndex;  
            }
        }

        /// <summary>名前空間URI情報サンプル</summary>
        public class XmpFileDefineURIInfo
        {
            /// <summary>
            /// Every entry in the namespace table uses "xmlns" here.
            /// </summary>
            public string XmpPrefix { get; private set; }
            public string XmpPropertyName { get; private set; }
            /// <summary>
            /// Value of the declaration attribute, which is the namespace URI bound to the prefix.
            /// </summary>
            public string Uri { get; private set; }

            /// <summary>
            /// Unlike the attribute entries, this entry carries no tag id, field type or index,
            /// because it only describes a namespace declaration.
            /// </summary>
            public XmpFileDefineURIInfo(string xmpPrefix, string xmpPropertyName, string uri)
            {
                this.XmpPrefix = xmpPrefix;
                this.XmpPropertyName = xmpPropertyName;
                // As with the attribute entries, the private setters limit assignment to this
                // constructor.
                this.Uri = uri;
            }
        }

        /// <summary>DNG Cinema 名前空間URI情報</summary>
        public static readonly List<XmpFileDefineURIInfo> xmlNameSpaceList = new List<XmpFileDefineURIInfo> {
            new XmpFileDefineURIInfo("xmlns",        "tiff",            XMP_TAG_ATTRIBUTE_URI_TIFF),
            new XmpFileDefineURIInfo("xmlns",        "exif",            XMP_TAG_ATTRIBUTE_URI_EXIF),
            new XmpFileDefineURIInfo("xmlns",        "xmp",             XMP_TAG_ATTRIBUTE_URI_XMP),
            new XmpFileDefineURIInfo("xmlns",        "xmpGImg",         XMP_TAG_ATTRIBUTE_URI_XMPGIMG),
        };
    }
}
