/*
 * Numbers the IFD field types 1 to 13 by their TIFF names, with NON as 0, and adds aliases that
 * share those same values. Because aliases are equal values, a switch can name only one of them
 * per case, Enum.ToString may print any alias of a value, and a number above 13 stays an unnamed
 * value after the cast.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// フィールドタイプ（IFDエントリの型番号。FileIOIFDがファイルの2バイトをそのままキャストする）
    /// </summary>
    public enum EmFieldType
    {
        NON = 0,
        BYTE = 1,
        ASCII = 2,
        SHORT = 3,
        LONG = 4,
        RATIONAL = 5,
        SBYTE = 6,
        UNDEFINED = 7,
        SSHORT = 8,
        SLONG = 9,
        SRATIONAL = 10,
        FLOAT = 11,
        DFLOAT = 12,
        UNICODE = 13,

        // 呼び出し側で使われている別名
        UNKNOWN = NON, TIFF_NOTYPE = NON, EM_FIELD_TYPE_UNDEF = NON,
        DOUBLE = DFLOAT, IFD = UNICODE, TIFF_SHORT = SHORT, TIFF_INT32 = SLONG,
        TYPE_ASCII = ASCII, TYPE_SRATIONAL = SRATIONAL,
        EM_FIELD_TYPE_BYTE = BYTE, EM_FIELD_TYPE_SHORT = SHORT, EM_FIELD_TYPE_SSHORT = SSHORT, EM_FIELD_TYPE_SRATIONAL = SRATIONAL,
        fieldType1 = BYTE, fieldType2 = ASCII, fieldType3 = SHORT, fieldType4 = LONG, fieldType5 = RATIONAL,
        fieldType6 = SBYTE, fieldType7 = UNDEFINED, fieldType8 = SSHORT, fieldType9 = SLONG, fieldType10 = SRATIONAL,
        fieldType11 = FLOAT, fieldType12 = DFLOAT, fieldType13 = UNICODE,
    }
}
