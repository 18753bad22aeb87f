/*
 * Gives the metadata tags this program handles a uint key each, all in one enumeration. Standard
 * TIFF, DNG, Exif and GPS numbers sit in the low 16 bits. A group prefix above them separates the
 * unprefixed block, the SUB0, SUB1, SUB2 and 1TH blocks, the 0x0008 group and the TAG_PROP_,
 * TAG_HEAD_, TAG_V4HEAD_, TAG_PRM_ and TAG_DNG_PVEXT_ groups, so one low number can occur in
 * several groups without clashing. TAG_SPP_ and TAG_DNG_PVSPP_ carry no prefix and overlap each
 * other. The closing part adds alias names that resolve to earlier members, so many spellings
 * share one value.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// The underlying type is uint, so each member, and any raw number cast to EmTagID, fits in 32
    /// bits; the largest value here, 0x10000018, needs 29 of them. Casting a number that no member
    /// defines still succeeds, so rejecting unknown tags needs Enum.IsDefined or a default branch.
    /// Because many names share a value, ToString and Enum.GetName may return any one of the
    /// sharing names. Two names with the same number cannot both be case labels in one switch, and
    /// adding both to a Dictionary keyed by EmTagID throws on the second Add.
    /// </summary>
    public enum EmTagID : uint
    {
        /// <summary>
        /// Zero is default(EmTagID), so an unassigned field or the out value of a failed
        /// Enum.TryParse reads as NON. No other member or alias resolves to 0. TAG_SPP_ and
        /// TAG_DNG_PVSPP_ start at 1, directly above it, and TAG_GPS_VERSIONID keeps a zero low
        /// half only under its 0x0007 prefix.
        /// </summary>
        NON                              = 0x0000,

        /// <summary>
        /// Members without a prefix hold the standard TIFF or DNG number itself: TAG_IMAGEWIDTH is
        /// 0x0100, which is 256. The same low number returns under prefixes further down, as
        /// 0x50100, 0x30100, 0x60100 and 0x10100, so each image's width entry is its own value and
        /// an EmTagID key never confuses them. Taking (uint)tag &amp; 0xFFFF of any of those five
        /// gives back 0x0100.
        /// </summary>
        TAG_IMAGEWIDTH                   = 0x0100,
        TAG_IMAGEHEIGHT                  = 0x0101,
        TAG_BITSPERSAMPLE                = 0x0102,
        TAG_COMPRESSION                  = 0x0103,
        TAG_PHOTOMETRICINTERPRETATION    = 0x0106,
        TAG_IMAGEDESCRIPTION             = 0x010E,
        TAG_MAKE                         = 0x010F,    //none
        TAG_MODEL                        = 0x0110,    //none
        TAG_STRIPOFFSETS                 = 0x0111,
        TAG_ORIENTATION                  = 0x0112,
        TAG_SAMPLESPERPIXEL              = 0x0115,
        TAG_ROWSPERSTRIP                 = 0x0116,
        TAG_STRIPBYTECOUNTS              = 0x0117,
        TAG_XRESOLUTION                  = 0x011A,
        TAG_YRESOLUTION                  = 0x011B,
        TAG_PLANARCONFIGURATION          = 0x011C,
        TAG_RESOLUTIONUNIT               = 0x0128,
        TAG_SOFTWARE                     = 0x0131,
        TAG_DATETIME                     = 0x0132,
        TAG_ARTIST                       = 0x013B,
        TAG_WHITEPOINT                   = 0x013E,
        TAG_PRIMARYCHROMATICITIES        = 0x013F,
        TAG_TILEWIDTH                    = 0x0142,
        TAG_TILELENGTH                   = 0x0143,
        TAG_TILEOFFSETS                  = 0x0144,
        TAG_TILEBYTECOUNTS               = 0x0145,
        /// <summary>
        /// 0x014A is the TIFF SubIFDs number and the only member with that low half. The sub-image
        /// members that follow are not built from it but from their own prefixes, 0x0005, 0x0003
        /// and 0x0006.
        /// </summary>
        TAG_SUBIFD1                      = 0x014A,
        TAG_YCBCRCOEFFICIENTS            = 0x0211,    //none
        TAG_YCBCRPOSITIONING             = 0x0213,    //none
        /// <summary>
        /// From here the block leaves ascending order: 0xC61D and 0xC620 come before 0x8298, and
        /// the entries after 0x8825 run 0x8773, 0xC4A5, 0xC634 and on. The compiler ignores
        /// declaration order, so this matters only when choosing a new number. The whole block has
        /// to be searched, because the enum accepts a repeated value without any error.
        /// </summary>
        TAG_WHITELEVEL                   = 0xC61D,
        TAG_DEFAULT_CROP_SIZE            = 0xC620,
        TAG_COPYRIGHT                    = 0x8298,
        TAG_PHOTOSHOPSETTINGS            = 0x8649,
        /// <summary>
        /// These two hold the standard IFD0 pointer numbers 0x8769 and 0x8825. The members for the
        /// tags inside those directories are filed under the 0x0002 and 0x0007 prefixes below, so a
        /// pointer number and the prefix of the entries it leads to have no arithmetic link. The
        /// same holds for TAG_SUB1_EXIF_IFD_POINTER, 0x38769.
        /// </summary>
        TAG_EXIF_IFD_POINTER             = 0x8769,
        TAG_GPS_IFD_POINTER              = 0x8825,
        TAG_ICC_PROFILE                  = 0x8773,    //none
        TAG_PRINTIM                      = 0xC4A5,    //none
        TAG_DNGPRIVATEDATA               = 0xC634,    //none
        TAG_EXTRACAMERAPROFILE           = 0xC6F5,    //none
        TAG_PROFILE_HUE_SATMAPDATA1      = 0xC6FA,    //none
        TAG_PROFILE_HUE_SATMAPDATA2      = 0xC6FB,    //none
        TAG_PROFILE_TONE_CURVE           = 0xC6FC,    //none
        TAG_OPCPODE_LIST2                = 0xC741,    //none
        TAG_OPCPODE_LIST3                = 0xC74E,    //none

        /// <summary>
        /// SUB0 members add 0x50000 to the standard number, so TAG_SUB0_IMAGEWIDTH is 0x50100 with
        /// low half 0x0100. The prefixes do not follow the sub index: SUB0 uses 0x0005, SUB1 0x0003
        /// and SUB2 0x0006. The value for a given sub-image therefore has to come from its own
        /// named member; it cannot be computed from the index.
        /// </summary>
        TAG_SUB0_IMAGEWIDTH                   = 0x50100,
        TAG_SUB0_IMAGEHEIGHT                  = 0x50101,
        TAG_SUB0_BITPERSAMPLE                 = 0x50102,
        TAG_SUB0_COMPRESSION                  = 0x50103,
        TAG_SUB0_PHOTOMETRICINTERPRETATION    = 0x50106,
        TAG_SUB0_STRIPOFFSET                  = 0x50111,
        /// <summary>
        /// The low half here is 0x0116, the same number as TAG_ROWSPERSTRIP and
        /// TAG_SUB1_ROWSPERSTRIP, so masking with 0xFFFF groups the three even though their names
        /// differ.
        /// </summary>
        TAG_SUB0_RAWSPERSTRIP                 = 0x50116,
        TAG_SUB0_STRIPBYTECOUNTS              = 0x50117,
        TAG_SUB0_TILEWIDTH                    = 0x50142,
        TAG_SUB0_TILELENGTH                   = 0x50143,
        TAG_SUB0_TILEOFFSETS                  = 0x50144,
        TAG_SUB0_TILEBYTECOUNTS               = 0x50145,
        /// <summary>
        /// The prefix starts at bit 16, so numbers above 0x7FFF take it the same way: 0xC61D plus
        /// 0x50000 gives 0x5C61D, and 0xC74E gives 0x5C74E below. No carry can reach the prefix,
        /// because a TIFF tag number never exceeds 0xFFFF.
        /// </summary>
        TAG_SUB0_WHITELEVEL                   = 0x5C61D,
        TAG_SUB0_DEFAULT_CROP_SIZE            = 0x5C620,
        TAG_SUB0_OPCPODE_LIST2                = 0x5C741,
        TAG_SUB0_OPCPODE_LIST3                = 0x5C74E,    //none

        /// <summary>
        /// SUB1 adds 0x30000. Its highest member, 0x3C4A5, stays below 0x300001, where
        /// TAG_DNG_PVEXT_ begins. Both groups start with hex digit 3, but they never share a value,
        /// and any standard number up to 0xFFFF under this prefix keeps that gap.
        /// </summary>
        TAG_SUB1_IMAGEWIDTH                   = 0x30100,
        TAG_SUB1_IMAGEHEIGHT                  = 0x30101,
        TAG_SUB1_BITSPERSAMPLE                = 0x30102,    //none
        TAG_SUB1_COMPRESSION                  = 0x30103,
        TAG_SUB1_PHOTOMETRICINTERPRETATION    = 0x30106,
        TAG_SUB1_IMAGEDESCRIPTION             = 0x3010E,    //none
        TAG_SUB1_MAKE                         = 0x3010F,    //none
        TAG_SUB1_MODEL                        = 0x30110,    //none
        TAG_SUB1_STRIPOFFSETS                 = 0x30111,
        TAG_SUB1_ORIENTATION                  = 0x30112,    //none
        TAG_SUB1_SAMPLESPERPIXEL              = 0x30115,
        TAG_SUB1_ROWSPERSTRIP                 = 0x30116,
        TAG_SUB1_STRIPBYTECOUNTS              = 0x30117,
        TAG_SUB1_XRESOLUTION                  = 0x3011A,    //none
        TAG_SUB1_YRESOLUTION                  = 0x3011B,    //none
        TAG_SUB1_PLANARCONFIGURATION          = 0x3011C,    //none
        TAG_SUB1_RESOLUTIONUNIT               = 0x30128,    //none
        TAG_SUB1_SOFTWARE                     = 0x30131,
        TAG_SUB1_DATETIME                     = 0x30132,
        TAG_SUB1_WHITEPOINT                   = 0x3013E,
        TAG_SUB1_PRIMARYCHROMATICITIES        = 0x3013F,
        TAG_SUB1_YCBCRCOEFFICIENTS            = 0x30211,    //none
        TAG_SUB1_YCBCRPOSITIONING             = 0x30213,    //none
        TAG_SUB1_COPYRIGHT                    = 0x38298,
        TAG_SUB1_PHOTOSHOPSETTINGS            = 0x38649,    //none
        TAG_SUB1_EXIF_IFD_POINTER             = 0x38769,
        TAG_SUB1_ICC_PROFILE                  = 0x38773,    //none
        TAG_SUB1_PRINTIM                      = 0x3C4A5,

        /// <summary>
        /// SUB2 has four members under prefix 0x0006, and each keeps its plain-block low half:
        /// 0x60111 pairs with TAG_STRIPOFFSETS 0x0111, and 0x60117 pairs with TAG_STRIPBYTECOUNTS
        /// 0x0117. No member of any other group uses the 0x0006 prefix.
        /// </summary>
        TAG_SUB2_IMAGEWIDTH                   = 0x60100,
        TAG_SUB2_IMAGEHEIGHT                  = 0x60101,
        TAG_SUB2_STRIPOFFSETS                 = 0x60111,
        TAG_SUB2_STRIPBYTECOUNTS              = 0x60117,

        /// <summary>
        /// Exif members add 0x20000. TAG_EXPOSURETIME, 0x0002829A, splits into (v &gt;&gt; 16) = 2
        /// and (v &amp; 0xFFFF) = 0x829A, the standard ExposureTime number. The prefix keeps this
        /// block apart from the TAG_PROP_ copies under 0x0010: TAG_PROP_SHUTTER is 0x10829A, with
        /// the same low half but a different value. EXIF_ExposureTime, TIFF_ExposureTime,
        /// E_TAG_EXPOSURE_TIME, CmIfdExposureInfo and DortanexIfdExposure all resolve here.
        /// </summary>
        TAG_EXPOSURETIME                 = 0x0002829A,
        TAG_FNUMBER                      = 0x0002829D,
        TAG_EXPOSUREPROGRAM              = 0x00028822,
        /// <summary>
        /// TAG_ISOSPEEDRATINGS, EXIF_IsoSpeed and E_TAG_ISO resolve to this value, 0x28827.
        /// TAG_ISOSPEEDRATINGS_2 and DortanexIfdISOSpeedAtCapture resolve to TAG_PROP_ISO,
        /// 0x108827. The two share the low half 0x8827, so an EmTagID key keeps them apart, but a
        /// key cut down to 16 bits would merge them.
        /// </summary>
        TAG_PHOTOGRAPICSENSITIVITY       = 0x00028827,
        TAG_SENSITIVITYTYPE              = 0x00028830,
        TAG_RECOMMENDEDEXPOSUREINDEX     = 0x00028832,
        TAG_EXIFVERSION                  = 0x00029000,
        TAG_DATETIMEORIGINAL             = 0x00029003,
        TAG_DATETIMEDIGITIZED            = 0x00029004,
        TAG_OFFSETTIME                   = 0x00029010,
        TAG_OFFSETTIMEORIGINAL           = 0x00029011,
        TAG_OFFSETTIMEDIGITIZED          = 0x00029012,
        TAG_COMPONENTSCONFIGURATION      = 0x00029101,
        TAG_COMPRESSEDBITSPERPIXEL       = 0x00029102,
        TAG_SHUTTERSPEEDVALUE            = 0x00029201,
        TAG_APERTUREVALUE                = 0x00029202,
        TAG_BRIGHTNESSVALUE              = 0x00029203,
        TAG_EXPOSUREBIASVALUE            = 0x00029204,
        TAG_MAXAPERTUREVALUE             = 0x00029205,
        TAG_SUBJECTDISTANCE              = 0x00029206,
        TAG_METERINGMODE                 = 0x00029207,
        TAG_LIGHTSOURCE                  = 0x00029208,
        TAG_FLASH                        = 0x00029209,
        TAG_FOCALLENGTH                  = 0x0002920A,
        TAG_MAKERNOTE                    = 0x0002927C,
        TAG_USERCOMMENT                  = 0x00029286,
        TAG_FLASHPIXVERSION              = 0x0002A000,
        TAG_COLORSPACE                   = 0x0002A001,
        TAG_PIXELXDIMENSION              = 0x0002A002,
        TAG_PIXELYDIMENSION              = 0x0002A003,
        /// <summary>
        /// This pointer lives in the Exif block at 0x2A005. The two members it leads to,
        /// TAG_INTEROPERABILITYINDEX and TAG_INTEROPVERSION, use prefix 0x0004 instead, with low
        /// halves 1 and 2.
        /// </summary>
        TAG_INTEROPERABILITY_IFD_POINTER = 0x0002A005,
        TAG_FOCALPLANEXRESOLUTION        = 0x0002A20E,
        TAG_FOCALPLANEYRESOLUTION        = 0x0002A20F,
        TAG_FOCALPLANERESOLUTIONUNIT     = 0x0002A210,
        TAG_SENSORMETHOD                 = 0x0002A217,
        TAG_FILESOURCE                   = 0x0002A300,
        TAG_SCENETYPE                    = 0x0002A301,
        TAG_CUSTOMRENDERED               = 0x0002A401,
        TAG_EXPOSUREMODE                 = 0x0002A402,
        /// <summary>
        /// Four different values carry white-balance names. EXIF_WhiteBalance and
        /// E_TAG_WHITE_BALANCE resolve here, 0x2A403. WHITEBALANCE_TAG, DPQ_WbParameter,
        /// CustomWhiteBalance and DortanexIfdWBMode resolve to TAG_WHITEBALANCEMODE, 0x80007.
        /// WhiteBalance, WHITEBALANCE_SETTING_TAG and TAG_WB_PRESET_DORTANEX resolve to
        /// TAG_WHITEBALANCEDESC, 0x80058, and WHITEBALANCE_IFD2_TAG and DortanexIfdWBAtCapture to
        /// TAG_PROP_WB_DESC, 0x100058. Check the target before reusing one of these names.
        /// </summary>
        TAG_WHITEBALANCE                 = 0x0002A403,
        TAG_DIGITALZOOMRATIO             = 0x0002A404,
        TAG_FOCALLENGTHIN35MMFILM        = 0x0002A405,
        TAG_SCENECAPTURETYPE             = 0x0002A406,
        TAG_CONTRAST                     = 0x0002A408,
        TAG_SATURATION                   = 0x0002A409,
        TAG_SHARPNESS                    = 0x0002A40A,
        TAG_IMAGEUNIQUEID                = 0x0002A420,
        TAG_BODYSERIALNUMBER             = 0x0002A431,
        TAG_LENSSPECIFICATION            = 0x0002A432,
        TAG_LENSMAKE                     = 0x0002A433,
        TAG_LENSMODEL                    = 0x0002A434,
        TAG_GAMMA                        = 0x0002A500,
        TAG_OFFSETSCHEMA                 = 0x0002EA1D,
        /// <summary>
        /// The two interoperability members add 0x40000 to 1 and 2. Without that prefix they would
        /// equal TAG_SPP_WHITEBALANCE and TAG_SPP_COLOR_MODE, so only the full value tells them
        /// apart.
        /// </summary>
        TAG_INTEROPERABILITYINDEX        = 0x00040001,
        TAG_INTEROPVERSION               = 0x00040002,

        /// <summary>
        /// The 1TH block adds 0x10000 to the standard number, so TAG_1TH_IMAGEWIDTH is 0x10100. Its
        /// height member is spelled IMAGELENGTH, where the plain block says IMAGEHEIGHT. Near the
        /// end, TAG_1TH_IMAGE_LENGTH resolves to 0x10101, but TAG_IMAGELENGTH resolves to the plain
        /// 0x0101, so that alias belongs to the plain block, not to this one.
        /// </summary>
        TAG_1TH_IMAGEWIDTH               = 0x00010100,
        TAG_1TH_IMAGELENGTH              = 0x00010101,
        TAG_1TH_BITSPERSAMPLE            = 0x00010102,
        TAG_1TH_COMPRESSION              = 0x00010103,
        TAG_1TH_PHOTOMETRICINTERPRETATION= 0x00010106,
        TAG_1TH_MAKE                     = 0x0001010F,
        TAG_1TH_MODEL                    = 0x00010110,
        TAG_1TH_STRIPOFFSETS             = 0x00010111,
        TAG_1TH_ORIENTATION              = 0x00010112,
        TAG_1TH_SAMPLESPERPIXEL          = 0x00010115,
        TAG_1TH_STRIPBYTECOUNTS          = 0x00010117,
        TAG_1TH_XRESOLUTION              = 0x0001011A,
        TAG_1TH_YRESOLUTION              = 0x0001011B,
        TAG_1TH_PLANARCONFIGURATION      = 0x0001011C,
        TAG_1TH_RESOLUTIONUNIT           = 0x00010128,
        TAG_1TH_DATETIME                 = 0x00010132,
        /// <summary>
        /// 0x0201 and 0x0202 are the standard JPEGInterchangeFormat offset and length numbers. They
        /// appear only in this block, so no plain or sub-image member shares these low halves.
        /// </summary>
        TAG_1TH_JPEGINTERCHANGEFORMAT    = 0x00010201,
        TAG_1TH_JPEGINTERCHANGEFORMATLENGTH = 0x00010202,
        TAG_1TH_YCBCRPOSITIONING         = 0x00010213,

        /// <summary>
        /// The 0x0008 group counts upward from 0x80002 instead of reusing standard numbers, so its
        /// low half is a running number, not a TIFF code: TAG_CAMERASERIALNUMBER is 2 and
        /// TAG_DRIVEMODE is 3. The count has holes, starting with 0x80001 and 0x80013. A new number
        /// here has to be checked against every 0x0008 value, including the 0x0008F0xx members at
        /// the end.
        /// </summary>
        TAG_CAMERASERIALNUMBER           = 0x00080002,
        TAG_DRIVEMODE                    = 0x00080003,
        TAG_PICTUREQUALITYMODE           = 0x00080004,
        TAG_AUTOFOCUSMODE                = 0x00080005,
        TAG_FOCUSMODE                    = 0x00080006,
        TAG_WHITEBALANCEMODE             = 0x00080007,
        TAG_CAMERAEXPOSUREMODE           = 0x00080008,
        TAG_AEMODE                       = 0x00080009,
        TAG_LENSFRANGE                   = 0x0008000A,
        TAG_MAKERCOLORSPACE              = 0x0008000B,
        TAG_EXPOSUREADJUSTMENT           = 0x0008000C,
        /// <summary>
        /// CustomContrastColor and PP_ContrastColor resolve to this member, 0x8000D. The Exif
        /// TAG_CONTRAST is 0x2A408 and TAG_V4HEAD_CONTRAST_ADJUST is 0x8000004, so these contrast
        /// names are distinct values and can sit side by side in one switch.
        /// </summary>
        TAG_MAKE_CONTRAST                = 0x0008000D,                        //'CONTRAST const==TAG_MAKE_CONTRAST const conflict error
        TAG_SHADOW                       = 0x0008000E,
        TAG_HIGHLIGHT                    = 0x0008000F,
        TAG_MAKE_SATURATION              = 0x00080010,                        //'SATURATION const==TAG_MAKE_CONTRAST const conflict error
        TAG_MAKE_SHARPNESS               = 0x00080011,                        //'SHARPNESS const==TAG_MAKE_CONTRAST const conflict error
        TAG_FILLLIGHT                    = 0x00080012,
        TAG_COLORADJUSTMENT              = 0x00080014,
        TAG_PPSETTINGMODE                = 0x00080015,
        TAG_JPEGQUALITY                  = 0x00080016,
        TAG_DIGITALFIRMWAREVERSION       = 0x00080017,
        TAG_PHOTOPROVERSION              = 0x00080018,
        TAG_AUTOBRACKETINGMODE           = 0x00080019,
        TAG_NOISEREDUCTIONCHROMA         = 0x0008001A,
        TAG_NOISEREDUCTIONLUMA           = 0x0008001B,
        /// <summary>
        /// TAG_PREVIEWIMAGEOFFSET and TAG_PREVIEWIMAGESIZE near the end resolve to these two,
        /// 0x8001C and 0x8001D, so either spelling reaches the same entry.
        /// </summary>
        TAG_PREVIEWOFFSET                = 0x0008001C,
        TAG_PREVIEWSIZE                  = 0x0008001D,
        TAG_PREVIEWRESOLUTION            = 0x0008001E,
        TAG_PREVIEWVERSION               = 0x0008001F,
        TAG_FLASHMODE                    = 0x00080020,
        TAG_AFLINENUMBER                 = 0x00080021,
        TAG_AFAREAAUTO                   = 0x00080022,
        TAG_AFAREAPOINT                  = 0x00080023,
        TAG_SCENEMODE                    = 0x00080024,
        TAG_RETOUCHMODE                  = 0x00080025,
        TAG_FILEMODE                     = 0x00080026,
        TAG_LENSID                       = 0x00080027,
        TAG_LENSHARDWAREVERSION          = 0x00080028,
        TAG_CONVERTERMOUNTING            = 0x00080029,
        TAG_LENSFOCALLENGTH              = 0x0008002A,
        TAG_LENSAPERTUREVALUE            = 0x0008002B,
        TAG_EFFECTIVEMAXAPERTURE         = 0x0008002C,
        TAG_ZOOMENCPOSITION              = 0x0008002D,
        TAG_SCALEENCPOSITION             = 0x0008002E,
        TAG_MARKBITS                     = 0x0008002F,
        TAG_CALIBRATIONINFO              = 0x00080030,
        TAG_CONTENTVERSIONNUMBER         = 0x00080031,
        TAG_AWBXYVALUE                   = 0x00080032,
        TAG_WHITEBALANCEGAIN             = 0x00080033,
        TAG_CCMATRIX                     = 0x00080034,
        TAG_XWEIGHTTABLEID               = 0x00080035,
        TAG_AWBINDIVIDUALADJ             = 0x00080036,
        TAG_AWBSITUATIONJUDGE            = 0x00080037,
        TAG_CAMERAADJUST1                = 0x00080038,
        TAG_CAMERAADJUST2                = 0x00080039,
        TAG_CAMERAADJUST3                = 0x0008003A,
        TAG_LENSCHARCORRECTION           = 0x0008003B,
        TAG_SHADINGOFWB                  = 0x0008003C,
        TAG_COLORMODE                    = 0x0008003D,
        TAG_HANDSHAKECORRECTION          = 0x0008003E,
        TAG_BESTFOCUSPOSITIONVAL         = 0x0008003F,
        TAG_INFRAREDFOCUSPOSITIONVAL     = 0x00080040,
        TAG_USERAFADJUSTMENTVAL          = 0x00080041,
        TAG_DEFOCUSVALUE                 = 0x00080042,
        TAG_AESENSORVALUEAMBIENT         = 0x00080043,
        TAG_AEJUDGEMENTRESULT            = 0x00080044,
        TAG_AESENSORVALUEPREFLASH        = 0x00080045,
        TAG_FLASHEXPVALUE                = 0x00080046,
        TAG_EXPESTIMATE                  = 0x00080047,
        TAG_LENSARANGE                   = 0x00080048,
        TAG_APERTUREDESC                 = 0x00080049,
        TAG_SHUTTERDESC                  = 0x0008004A,
        TAG_INTEGRATIONTIME              = 0x0008004B,
        TAG_NUMOFBURST                   = 0x0008004C,
        TAG_EXPNET                       = 0x0008004D,
        TAG_PARAMDISTORTION              = 0x0008004E,
        TAG_PARAMSHADING                 = 0x0008004F,
        TAG_PARAMCHROMAABERRATIONRCH     = 0x00080050,
        TAG_PARAMCHROMAABERRATIONBCH     = 0x00080051,
        TAG_CAMNAME                      = 0x00080052,
        TAG_IMAGERBOARDID                = 0x00080053,
        TAG_SENSORID                     = 0x00080054,
        TAG_IMAGERTEMP                   = 0x00080055,
        /// <summary>
        /// CustomFlashExposure, DortanexIfdFlashExposureCompensation and E_TAG_FLASH_EXPOSURE_COMP
        /// resolve to this value, 0x80056. DortanexIfdFEV resolves to TAG_PROP_FLASHEXPCOMP,
        /// 0x100056, which repeats the low half 0x0056 under prefix 0x0010.
        /// </summary>
        TAG_FLASHEXPCOMP                 = 0x00080056,
        TAG_CAMERAFIRMWAREVERSION        = 0x00080057,
        TAG_WHITEBALANCEDESC             = 0x00080058,
        TAG_COLORMODEDESC                = 0x00080059,
        TAG_CONTRASTDESC                 = 0x0008005A,
        TAG_SHARPNESSDESC                = 0x0008005B,
        TAG_SATURATIONDESC               = 0x0008005C,
        TAG_CAMERAADJUST4                = 0x0008005D,
        TAG_CAMERAADJUST5                = 0x0008005E,
        TAG_CAMERAADJUST6                = 0x0008005F,
        TAG_AWBXYVALUE_QV                = 0x00080060,
        TAG_WHITEBALANCEGAIN_QV          = 0x00080061,
        TAG_CCMATRIX_QV                  = 0x00080062,
        TAG_BRACKETAMOUNT                = 0x00080063,
        TAG_AFICON                       = 0x00080064,
        TAG_AESCNRATIO                   = 0x00080065,
        TAG_FACEDETECTRECT               = 0x00080066,
        TAG_AEFOCUSPOSITION              = 0x00080067,
        TAG_AEAPEXDRAFT                  = 0x00080068,
        TAG_AEAPEXSTILL                  = 0x00080069,
        TAG_ISOSTEP_AUTORANGE            = 0x0008006A,
        TAG_CWBXYVALUE                   = 0x0008006B,
        TAG_CHIEFRAYANGLE                = 0x0008006C,
        TAG_AESENSORVALUEAMBIENT_X3F     = 0x0008006D,
        TAG_CAMERAADJUST7                = 0x0008006E,
        TAG_DEVELOPRAW                   = 0x0008006F,
        TAG_CAMERAADJUST9                = 0x00080070,
        TAG_CAMERAADJUST10               = 0x00080071,
        TAG_ASPECTRATIO                  = 0x00080072,
        TAG_EVPTV                        = 0x00080073,
        TAG_WBCORRECTIONAB               = 0x00080074,
        TAG_WBCORRECTIONGM               = 0x00080075,
        TAG_AFSUPPORTINFO                = 0x00080076,
        TAG_AFLIMITPOS                   = 0x00080077,
        TAG_FACEDETECTSUBINFO            = 0x00080078,
        TAG_COLORSHADINGCOEFF            = 0x00080079,
        TAG_COLORSHADINGRATIO            = 0x0008007a,
        TAG_HIGHLIGHTPIXCELSWITCH        = 0x0008007b,
        TAG_BWTORNING                    = 0x0008007c,
        TAG_MONOTORNING                  = 0x0008007d,
        TAG_TONE_CONTROL                 = 0x0008007e,
        TAG_AFRESULTLOG                  = 0x0008007f,
        TAG_MONOFILTER                   = 0x00080080,
        TAG_COLORSHADING                 = 0x00080081,
        TAG_TONE_CURVE_PARAMETER         = 0x00080082,
        TAG_ACM                          = 0x00080083,
        TAG_DEVELOPCAMMODEL              = 0x00080084,
        TAG_DEVELOPRAWEVCOMP             = 0x00080085,
        TAG_CAPTUREISO                   = 0x00080086,
        TAG_CAPTURESIZE                  = 0x00080087,
        TAG_CAPTUREWB                    = 0x00080088,
        TAG_CAPTURECOLTEMP               = 0x00080089,
        TAG_CAPTUREWBCORR                = 0x0008008a,
        TAG_CAPTURECOLORSHADING          = 0x0008008b,
        TAG_CAPTURECAMVERSION            = 0x0008008c,
        TAG_BRACKETRANGE                 = 0x0008008d,
        TAG_CUSTOMBKT                    = 0x0008008e,
        TAG_CAMERA_ADJUST_11             = 0x0008008f,
        /// <summary>
        /// After 0x8008F the count jumps to 0x80100, so 0x80090 to 0x800FF hold no member. 0x80103
        /// is also unused, between TAG_DCCOUPLER and TAG_LENSFIRMWAREVERSION.
        /// </summary>
        TAG_BOARDTEMPERATURE             = 0x00080100,
        TAG_BATTERYREMAIN                = 0x00080101,
        TAG_DCCOUPLER                    = 0x00080102,
        TAG_LENSFIRMWAREVERSION          = 0x00080104,
        TAG_LENSCONFIGVERSION            = 0x00080105,
        TAG_LENSCALIBRATIONVERSION       = 0x00080106,
        TAG_LENSSYSTEMVERSION            = 0x00080107,
        TAG_IMAGECIRCLESIZE              = 0x00080108,
        TAG_CAMSYSTEMVERSION             = 0x00080109,
        TAG_ABERRATION_CORR_FLAGS        = 0x0008010A,
        TAG_FISHEYEFLG                   = 0x0008010B,
        TAG_BRACKETTYPE                  = 0x0008010C,
        TAG_BRACKETINFO                  = 0x0008010D,
        TAG_IMAGECOMPOSITE               = 0x0008010E,
        TAG_FOCUSRECT                    = 0x0008010F,
        TAG_FLASHFLAGS                   = 0x00080110,
        TAG_FLASHINFO                    = 0x00080111,
        TAG_ISOINFO                      = 0x00080112,
        TAG_COLORMODEEFFECT              = 0x00080113,
        TAG_HDR                          = 0x00080114,
        TAG_CSCORRFLGS                   = 0x00080115,
        TAG_CSCORRSLIDER                 = 0x00080116,
        TAG_CSCORRCALIBRATION            = 0x00080117,
        TAG_CAMERAID                     = 0x00080118,
        /// <summary>
        /// CustomSoftwareProcessVersion and DortanexRaw_FileTagProcessVersion both resolve to this
        /// value, 0x80119.
        /// </summary>
        TAG_PROCESS_VERSION              = 0x00080119,
        TAG_VIGCORRDATA                  = 0x0008011A,
        TAG_VIGRELIMAGEHEIGHT            = 0x0008011B,
        TAG_SHUTTERANGLE                 = 0x0008011C,
        TAG_DIRECTORSVIEWFINDERSIZE      = 0x0008011D,
        TAG_DIRECTORSVIEWFINDERSURROUND  = 0x0008011E,
        TAG_CAMERACALIBRATION            = 0x0008011F,
        TAG_WBGAIN_FOR_SPP               = 0x00080120,
        TAG_COLOR_TEMP_WBGAIN_FOR_SPP    = 0x00080121,
        TAG_COLOR_MATRIX_FOR_SPP         = 0x00080122,
        TAG_COLOR_TEMP_COLOR_MATRIX_FOR_SPP = 0x00080123,
        TAG_COLOR_MODE_MATRIX_FOR_SPP    = 0x00080124,
        TAG_UI_FLAGS                     = 0x00080125,
        TAG_LENS_PROFILE_FLAGS           = 0x00080126,
        TAG_TSTOP                        = 0x00080127,
        TAG_TSTOPRANGE                   = 0x00080128,
        TAG_COLOR_MODE_MATRIX2_FOR_SPP   = 0x00080129,
        TAG_PROFILE_HUE_SAT_MAP_DIMS_FOR_SPP = 0x0008012A,
        /// <summary>
        /// EMTAGID_ASPECTRATIOCROP and CustomDCCropping resolve to this value, 0x8012E.
        /// TAG_CROP_ZOOM_RATIO_JT, 0x81030, is a separate member with the same stem, and
        /// CustomCropping near the end is yet another value, 0x8F01C.
        /// </summary>
        TAG_CROP_ZOOM_RATIO              = 0x0008012E,
        TAG_PIXEL_COUNT_X                = 0x00080130,
        TAG_DUOTONE_ID                   = 0x00080132,
        TAG_HIGHLIGHT_HEADROOM           = 0x00080137,
        TAG_FADE                         = 0x00080138,
        TAG_VIGNETTE                     = 0x00080139,
        /// <summary>
        /// The hex count steps from 0x80139 to 0x80140, so 0x8013A to 0x8013F are unused. 0x8012F,
        /// 0x80131, 0x80133 to 0x80136, 0x80143 and 0x80144 are unused as well. 0x8012B to 0x8012D
        /// are taken by TAG_UNNAMED_INFO0 to 2, which are declared further down.
        /// </summary>
        TAG_COLOR_TEMPERATURE            = 0x00080140,
        TAG_SETTIMER                     = 0x00080141,
        TAG_GAINMAP_OFFSET_BYTES         = 0x00080142,
        TAG_APERTURE_OPTICAL_VALUE       = 0x00080145,
        TAG_FILTER_EFFECT                = 0x00080146,
        TAG_FOCIS_MAGNIFY_CENTER         = 0x00080147,

        /// <summary>
        /// A second run of the 0x0008 group starts at 0x81001 and counts without gaps up to
        /// 0x81032. The only repeated values in it are the literal copies below, the monochrome
        /// tone-curve names and the _MONOCHROME partners, so a new member here takes 0x81033 or
        /// above.
        /// </summary>
        TAG_HIGHLIGHTBLENDLEVEL          = 0x00081001,
        TAG_NOISEREDUCTIONBANDING        = 0x00081002,
        TAG_BWCOLORMIXING                = 0x00081003,

        TAG_COLORABERRATIONSWITCH        = 0x00081004,
        TAG_COLORABERRATIONPROFILE       = 0x00081005,
        TAG_COLORABERRATIONMANUALRED     = 0x00081006,
        TAG_COLORABERRATIONMANUALBLUE    = 0x00081007,

        TAG_DEFRINGECOLLECTIONSWITCH     = 0x00081008,
        TAG_DEFRINGEGREENHUE             = 0x00081009,
        TAG_DEFRINGEGREENRANGE           = 0x0008100A,
        TAG_DEFRINGEGREENAMOUNT          = 0x0008100B,
        TAG_DEFRINGEMAGENTAHUE           = 0x0008100C,
        TAG_DEFRINGEMAGENTARANGE         = 0x0008100D,
        TAG_DEFRINGEMAGENTAAMOUNT        = 0x0008100E,

        TAG_BWFILMGRAINSWITCH            = 0x0008100F,
        TAG_BWFILMGRAINSIZE              = 0x00081010,
        TAG_BWFILMGRAINROUGHNESS         = 0x00081011,

        TAG_BWVIGNETTINGSWITCH           = 0x00081012,
        TAG_BWVIGNETTINGPOSITION         = 0x00081013,
        TAG_BWVIGNETTINGADJUST           = 0x00081014,

        TAG_NOISEREDUCTIONRESIDUAL       = 0x00081015,

        TAG_GHOSTCOLORREMOV              = 0x00081016,
        /// <summary>
        /// Each of these four values carries three more names. 0x81017 is also
        /// TAG_TONECURVE_EDITOR_SHADOW_MONOCHROME, PP_ToneCurveEditorShadow and
        /// TAG_X3F_EXPOSURE_ADJ. 0x81018 is also TAG_TONECURVE_EDITOR_DARK_MONOCHROME,
        /// PP_ToneCurveEditorDark and TAG_X3F_YAXIS_SHOW_MODE. 0x81019 is also
        /// TAG_TONECURVE_EDITOR_LIGHT_MONOCHROM, PP_ToneCurveEditorLight and TAG_X3F_FREQUENCY_ADJ.
        /// 0x8101A is also TAG_TONECURVE_EDITOR_HIGH_LIGHTMONOCHROME, PP_ToneCurveEditorHighlight
        /// and TAG_X3F_T_CURVE_SELECT_MODE. A switch can list only one name from each set.
        /// </summary>
        TAG_TONECURVE_SHADOW             = 0x00081017,
        TAG_TONECURVE_DARK               = 0x00081018,
        TAG_TONECURVE_LIGHT              = 0x00081019,
        TAG_TONECURVE_HIGHLIGHT          = 0x0008101A,
        TAG_TONECURVE_1ST_RANGE          = 0x0008101B,
        TAG_TONECURVE_2ND_RANGE          = 0x0008101C,
        TAG_TONECURVE_3RD_RANGE          = 0x0008101D,
        TAG_TONECURVE_4TH_RANGE          = 0x0008101E,
        TAG_TONECURVE_5TH_RANGE          = 0x0008101F,
        TAG_LENS_TEYE                    = 0x00081020,

        /// <summary>
        /// These nine repeat the numbers as literals instead of naming the members above, so they
        /// stay equal only while both sides are written alike. Changing 0x8101A above without
        /// changing it here would give the two names separate values. The TAG_DNG_PVEXT_ and
        /// TAG_DNG_PVSPP_ groups, by contrast, give the monochrome tone-curve entries numbers of
        /// their own.
        /// </summary>
        TAG_TONECURVE_EDITOR_HIGH_LIGHTMONOCHROME = 0x0008101A,    //TAG_TONECURVE_HIGHLIGHT         == monochrome tone curve high light
        TAG_TONECURVE_EDITOR_LIGHT_MONOCHROM      = 0x00081019,    //TAG_TONECURVE_LIGHT             == monochrome tone curve light
        TAG_TONECURVE_EDITOR_DARK_MONOCHROME      = 0x00081018,    //TAG_TONECURVE_DARK              == monochrome tone curve dark
        TAG_TONECURVE_EDITOR_SHADOW_MONOCHROME    = 0x00081017,    //TAG_TONECURVE_SHADOW            == monochrome tone curve shadow
        TAG_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME = 0x0008101B,    //TAG_TONECURVE_1ST_RANGE         == monochrome tone curve 1st range
        TAG_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME = 0x0008101C,    //TAG_TONECURVE_2ND_RANGE         == monochrome tone curve 2nd range
        TAG_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME = 0x0008101D,    //TAG_TONECURVE_3RD_RANGE         == monochrome tone curve 3rd range
        TAG_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME = 0x0008101E,    //TAG_TONECURVE_4TH_RANGE         == monochrome tone curve 4th range
        TAG_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME = 0x0008101F,    //TAG_TONECURVE_5TH_RANGE         == monochrome tone curve 5th range

        /// <summary>
        /// The two effect sliders have their own values, 0x81021 and 0x81022, with
        /// PP_ColorModeEffectSlider and PP_MonochromeToneEffectSlider as aliases. Unlike the
        /// switches below, they do not share a number between colour and monochrome.
        /// </summary>
        TAG_COLOR_MODE_EFFECT_SLIDER             = 0x00081021,
        TAG_BW_TONING_EFFECT_SLIDER              = 0x00081022,

        TAG_COLOR_ABERRATION_CONTROL             = 0x00081023,
        /// <summary>
        /// From 0x81024 to 0x8102D, each _COLOR member and its _MONOCHROME partner hold the same
        /// value. In this group the two pages cannot be told apart by number, and ToString on
        /// 0x81024 may return either name. The aliases follow suit: ShadingCorrectionSwitchColor,
        /// ShadingCorrectionSwitchMonochrome, SHADINGCORRECTIONSWITCH_TAG and
        /// SHADINGCORRECTIONSWITCH_MONOCHROME_TAG are all 0x81024. The DNG groups split them:
        /// TAG_DNG_PVEXT_SHADING_CORRECTION_SWITCH_COLOR is 0x30005a and _MONOCHROME is 0x30005d.
        /// </summary>
        TAG_SHADING_CORRECTION_SWITCH_COLOR      = 0x00081024,
        TAG_SHADING_CORRECTION_SWITCH_MONOCHROME = 0x00081024,    //TAG_SHADING_CORRECTION_SWITCH==TAG_SHADING_CORRECTION_SWITCH_***
        TAG_SHADING_CORRECTION_RED_COLOR         = 0x00081025,
        TAG_SHADING_CORRECTION_RED_MONOCHROME    = 0x00081025,    //TAG_SHADING_CORRECTION_RED   ==TAG_SHADING_CORRECTION_RED_***
        TAG_SHADING_CORRECTION_BLUE_COLOR        = 0x00081026,
        TAG_SHADING_CORRECTION_BLUE_MONOCHROME   = 0x00081026,    //TAG_SHADING_CORRECTION_BLUE  ==TAG_SHADING_CORRECTION_BLUE_***
        TAG_VIGNETTING_PROFILE_SWITCH_COLOR      = 0x00081027,
        TAG_VIGNETTING_PROFILE_SWITCH_MONOCHROME = 0x00081027,    //TAG_VIGNETTING_PROFILE_SWITCH==TAG_VIGNETTING_PROFILE_SWITCH_***
        TAG_VIGNETTING_MANUAL_RADIUS_COLOR       = 0x00081028,
        TAG_VIGNETTING_MANUAL_RADIUS_MONOCHROME  = 0x00081028,    //TAG_VIGNETTING_MANUAL_RADIUS==TAG_VIGNETTING_MANUAL_RADIUS_***
        TAG_VIGNETTING_MANUAL_AMOUNT_COLOR       = 0x00081029,
        TAG_VIGNETTING_MANUAL_AMOUNT_MONOCHROME  = 0x00081029,    //TAG_VIGNETTING_MANUAL_AMOUNT==TAG_VIGNETTING_MANUAL_AMOUNT_***
        TAG_DISTORTION_PROFILE_SWITCH_COLOR      = 0x0008102A,
        TAG_DISTORTION_PROFILE_SWITCH_MONOCHROME = 0x0008102A,    //TAG_DISTORTION_PROFILE_SWITCH==TAG_DISTORTION_PROFILE_SWITCH_***
        TAG_DISTORTION_PROFILE_CONTROL_COLOR     = 0x0008102B,
        TAG_DISTORTION_PROFILE_CONTROL_MONOCHROME= 0x0008102B,    //TAG_DISTORTION_PROFILE_CONTROL==TAG_DISTORTION_PROFILE_CONTROL_***
        TAG_DIFFRACTION_SWITCH_COLOR             = 0x0008102C,
        TAG_DIFFRACTION_SWITCH_MONOCHROME        = 0x0008102C,    //TAG_DIFFRACTION_SWITCH==TAG_DIFFRACTION_SWITCH_***
        TAG_TONECURVE_EDITOR_STRING_COLOR        = 0x0008102D,
        TAG_TONECURVE_EDITOR_STRING_MONOCHROME   = 0x0008102D,    //TAG_TONECURVE_EDITOR_STRING==TAG_TONECURVE_EDITOR_STRING_***
        /// <summary>
        /// The points member has no colour or monochrome twin in this group and takes 0x8102E
        /// alone; the label string after it takes 0x8102F.
        /// </summary>
        TAG_TONECURVE_EDITOR_POINTS              = 0x0008102E,
        TAG_TORNING_COLORS_LABEL_STRING_MONOCHROME= 0x0008102F,

        /// <summary>
        /// These three match TAG_CROP_ZOOM_RATIO 0x8012E, TAG_PIXEL_COUNT_X 0x80130 and
        /// TAG_DUOTONE_ID 0x80132 by name but hold numbers of their own, 0x81030 to 0x81032.
        /// EMTAGID_ASPECTRATIOCROP, CustomDCCropping and TAG_X3F_MONODUO_PRESET point at the
        /// earlier members, and no alias points at these.
        /// </summary>
        TAG_CROP_ZOOM_RATIO_JT                   = 0x00081030,
        TAG_PIXEL_COUNT_X_JT                     = 0x00081031,
        TAG_DUO_TONE_ID_JT                       = 0x00081032,

        /// <summary>
        /// These fill 0x8012B to 0x8012D, between TAG_PROFILE_HUE_SAT_MAP_DIMS_FOR_SPP at 0x8012A
        /// and TAG_CROP_ZOOM_RATIO at 0x8012E, even though they are declared here.
        /// </summary>
        TAG_UNNAMED_INFO0                        = 0x0008012B,
        TAG_UNNAMED_INFO1                        = 0x0008012C,
        TAG_UNNAMED_INFO2                        = 0x0008012D,

        /// <summary>
        /// 0x80200 sits apart from both runs of the 0x0008 group, and no other name uses it.
        /// </summary>
        TAG_CAMERADEBUGINFO                      = 0x00080200,
        /// <summary>
        /// This repeats 0x80082, the value of TAG_TONE_CURVE_PARAMETER, so the two names are one
        /// value and cannot both be case labels in one switch.
        /// </summary>
        TAG_TONECURVE_EDITOR_SLIDER_PARAMETER    = 0x00080082,

        /// <summary>
        /// TAG_PROP_ members add 0x100000 to a low half that repeats another member's number.
        /// 0x10010F matches TAG_MAKE's 0x010F, 0x10829A matches TAG_EXPOSURETIME's 0x829A, and
        /// 0x100002 matches TAG_CAMERASERIALNUMBER's 0x0002. Since the prefix differs, each is its
        /// own value. The _2 aliases and most DortanexIfd...AtCapture aliases resolve into this
        /// block; TAG_MAKER does too, so it is 0x10010F rather than TAG_MAKE.
        /// </summary>
        TAG_PROP_CAMMANUF            = 0x10010F,
        TAG_PROP_CAMMODEL            = 0x100110,
        TAG_PROP_ROTATION            = 0x100112,
        TAG_PROP_SHUTTER             = 0x10829A,
        TAG_PROP_AP_DESC             = 0x100049,
        TAG_PROP_ISO                 = 0x108827,
        TAG_PROP_TIME                = 0x109003,
        TAG_PROP_EXPCOMP             = 0x109204,
        TAG_PROP_FLASH               = 0x109209,
        TAG_PROP_FLENGTH             = 0x10920A,
        TAG_PROP_CAMSERIAL           = 0x100002,
        TAG_PROP_DRIVE               = 0x100003,
        TAG_PROP_RESOLUTION          = 0x100004,
        TAG_PROP_AFMODE              = 0x100005,
        TAG_PROP_FOCUS               = 0x100006,
        TAG_PROP_PMODE               = 0x100008,
        TAG_PROP_AEMODE              = 0x100009,
        TAG_PROP_LENSFRANGE          = 0x10000a,
        TAG_PROP_COLORSPACE          = 0x10000b,
        TAG_PROP_FIRMVERS            = 0x100017,
        TAG_PROP_BRACKET             = 0x100019,
        TAG_PROP_LENSMODEL           = 0x100027,
        TAG_PROP_TELECONV            = 0x100029,
        TAG_PROP_BRACKETAMOUNT       = 0x100063,
        TAG_PROP_BRACKETRANGE        = 0x10008D,
        TAG_PROP_DARKTEMP            = 0x100038,
        TAG_PROP_FLASHPOWER          = 0x100046,
        TAG_PROP_LENSARANGE          = 0x100048,
        TAG_PROP_APERTURE            = 0x10829D,
        TAG_PROP_SH_DESC             = 0x10004A,
        TAG_PROP_EXPTIME             = 0x10004B,
        TAG_PROP_BURST               = 0x10004C,
        TAG_PROP_EXPNET              = 0x10004D,
        TAG_PROP_CAMNAME             = 0x100052,
        TAG_PROP_IMAGEBOARDID        = 0x100053,
        TAG_PROP_SENSORID            = 0x100054,
        TAG_PROP_IMAGERTEMP          = 0x100055,
        TAG_PROP_WB_DESC             = 0x100058,
        TAG_PROP_CM_DESC             = 0x100059,
        TAG_PROP_CONT_DESC           = 0x10005A,
        TAG_PROP_SHARP_DESC          = 0x10005B,
        TAG_PROP_SATU_DESC           = 0x10005C,
        TAG_PROP_FPGAVERS            = 0x10A001,
        TAG_PROP_FLEQ35MM            = 0x10A405,
        TAG_PROP_FLASHTTLMODE        = 0x10A406,
        TAG_PROP_FLASHEXPCOMP        = 0x100056,

        /// <summary>
        /// TAG_HEAD_ uses two prefixes, each counted from 1: 0x1000000 for the six members from
        /// TAG_HEAD_MARK_BITS to TAG_HEAD_SORT_DATA, and 0x2000000 for the adjustment members. The
        /// order differs from TAG_V4HEAD_: exposure is 0x2000001 here but 0x8000003 there, and
        /// contrast is 0x2000002 against 0x8000004. Moving a setting between the two layouts
        /// therefore needs an explicit member-to-member pairing, not an offset. No alias resolves
        /// into this block.
        /// </summary>
        TAG_HEAD_MARK_BITS                      = 0x1000001,
        TAG_HEAD_ROTATION                       = 0x1000002,
        TAG_HEAD_WHITEBALANCE                   = 0x1000003,
        TAG_HEAD_COLOR_MODE                     = 0x1000004,
        TAG_HEAD_UNIQUE_ID                      = 0x1000005,
        TAG_HEAD_SORT_DATA                      = 0x1000006,
        TAG_HEAD_EXPOSURE_ADJUST                = 0x2000001,
        TAG_HEAD_CONTRAST_ADJUST                = 0x2000002,
        TAG_HEAD_SHADOW_ADJUST                  = 0x2000003,
        TAG_HEAD_HIGHLIGHT_ADJUST               = 0x2000004,
        TAG_HEAD_SATURATION_ADJUST              = 0x2000005,
        TAG_HEAD_SHARPNESS_ADJUST               = 0x2000006,
        TAG_HEAD_COLOR_ADJUST_RED               = 0x2000007,
        TAG_HEAD_COLOR_ADJUST_GREEN             = 0x2000008,
        TAG_HEAD_COLOR_ADJUST_BLUE              = 0x2000009,
        TAG_HEAD_X3_FILL_LIGHT_ADJUST           = 0x200000A,
        /// <summary>
        /// 0x200000B is skipped between the X3 fill light and chroma noise members, and 0x200000E
        /// between luma noise and highlight blend, so the adjustment count has two holes.
        /// </summary>
        TAG_HEAD_CHROMA_NOISE_REDUC_LVL         = 0x200000C,
        TAG_HEAD_LUMA_NOISE_REDUCTION_LVL       = 0x200000D,
        TAG_HEAD_HIGHLIGHT_BLEND_LVL            = 0x200000F,
        TAG_HEAD_COLOR_ABER_CORREC_LVL          = 0x2000010,
        TAG_HEAD_COLOR_ABER_CORREC_ONOFF_SW     = 0x2000011,
        TAG_HEAD_COLOR_ABER_CORREC_RED          = 0x2000012,
        TAG_HEAD_COLOR_ABER_CORREC_BLUE         = 0x2000013,
        TAG_HEAD_COLOR_ABER_CORREC_LENS_SW      = 0x2000014,
        TAG_HEAD_DEFRINGE_GREEN                 = 0x2000015,
        TAG_HEAD_DEFRINGE_MAGENTA               = 0x2000016,
        TAG_HEAD_BANDING_NOISE_REDUC_LVL        = 0x2000017,
        TAG_HEAD_BW_COLOR_MIXING_RED            = 0x2000018,
        TAG_HEAD_BW_COLOR_MIXING_GREEN          = 0x2000019,
        TAG_HEAD_BW_COLOR_MIXING_BLUE           = 0x200001A,
        TAG_HEAD_BW_FILM_GRAIN_SIZE             = 0x200001B,
        TAG_HEAD_BW_FILM_GRAIN_ROUGHNESS        = 0x200001C,
        TAG_HEAD_BW_FILM_GRAIN_ONOFF_SW         = 0x200001D,
        TAG_HEAD_BW_EXPOSURE_ADJUST             = 0x200001E,
        TAG_HEAD_BW_CONTRAST_ADJUST             = 0x200001F,
        TAG_HEAD_BW_SHADOW_ADJUST               = 0x2000020,
        TAG_HEAD_BW_HIGHLIGHT_ADJUST            = 0x2000021,
        TAG_HEAD_BW_SHARPNESS_ADJUST            = 0x2000022,
        TAG_HEAD_BW_X3_FILL_LIGHT_ADJUST        = 0x2000023,
        TAG_HEAD_BW_LUMA_NOISE_REDUC_LVL        = 0x2000024,
        TAG_HEAD_BW_BANDING_NOISE_REDUC_LVL     = 0x2000025,
        TAG_HEAD_BW_TONING_COLORS_RED           = 0x2000026,
        TAG_HEAD_BW_TONING_COLORS_GREEN         = 0x2000027,
        TAG_HEAD_BW_TONING_COLORS_BLUE          = 0x2000028,
        TAG_HEAD_BW_VIGNETTING_ADJUST           = 0x2000029,
        TAG_HEAD_BW_VIGNETTING_POSITION         = 0x200002A,
        TAG_HEAD_BW_VIGNETTING_SW               = 0x200002B,
        TAG_HEAD_RESIDUAL_NOISE_REDUC_LVL       = 0x200002C,
        /// <summary>
        /// The same setting sits at a different number in each of three layouts: 0x200002D here,
        /// 0x8000041 for TAG_V4HEAD_SFD_4POINTS_XY_SHIFT and 0x3E for TAG_SPP_SFD_4POINTS_XY_SHIFT.
        /// </summary>
        TAG_HEAD_SFD_4POINTS_XY_SHIFT           = 0x200002D,

        /// <summary>
        /// TAG_V4HEAD_ adds 0x8000000. For 0x01 to 0x1E its low numbers equal the TAG_SPP_ numbers
        /// for the same setting, so TAG_V4HEAD_WHITEBALANCE is 0x8000001 and TAG_SPP_WHITEBALANCE
        /// is 1, and both BW toning blue members sit at 0x1E. The layouts part at 0x1F, where this
        /// block spends four members on crop positions and TAG_SPP_ spends one. Most TAG_X3F_ and
        /// X3F_TAG_ADJUSTMENT_ aliases resolve into this block.
        /// </summary>
        TAG_V4HEAD_WHITEBALANCE                 = 0x8000001,
        TAG_V4HEAD_COLOR_MODE                   = 0x8000002,
        TAG_V4HEAD_EXPOSURE_ADJUST              = 0x8000003,
        TAG_V4HEAD_CONTRAST_ADJUST              = 0x8000004,
        TAG_V4HEAD_SHADOW_ADJUST                = 0x8000005,
        TAG_V4HEAD_HIGHLIGHT_ADJUST             = 0x8000006,
        TAG_V4HEAD_SATURATION_ADJUST            = 0x8000007,
        TAG_V4HEAD_SHARPNESS_ADJUST             = 0x8000008,
        TAG_V4HEAD_X3_FILL_LIGHT_ADJUST         = 0x8000009,
        TAG_V4HEAD_HIGHLIGHT_BLEND_LVL          = 0x800000A,
        TAG_V4HEAD_COLOR_ADJUST_RED             = 0x800000B,
        TAG_V4HEAD_COLOR_ADJUST_GREEN           = 0x800000C,
        TAG_V4HEAD_COLOR_ADJUST_BLUE            = 0x800000D,
        TAG_V4HEAD_CHROMA_NOISE_REDUC_LVL       = 0x800000E,
        TAG_V4HEAD_LUMA_NOISE_REDUCTION_LVL     = 0x800000F,
        TAG_V4HEAD_BANDING_NOISE_REDUC_LVL      = 0x8000010,
        TAG_V4HEAD_BW_EXPOSURE_ADJUST           = 0x8000011,
        TAG_V4HEAD_BW_CONTRAST_ADJUST           = 0x8000012,
        TAG_V4HEAD_BW_SHADOW_ADJUST             = 0x8000013,
        TAG_V4HEAD_BW_HIGHLIGHT_ADJUST          = 0x8000014,
        TAG_V4HEAD_BW_SHARPNESS_ADJUST          = 0x8000015,
        TAG_V4HEAD_BW_X3_FILL_LIGHT_ADJUST      = 0x8000016,
        TAG_V4HEAD_BW_LUMA_NOISE_REDUC_LVL      = 0x8000017,
        TAG_V4HEAD_BW_BANDING_NOISE_REDUC_LVL   = 0x8000018,
        TAG_V4HEAD_BW_COLOR_MIXING_RED          = 0x8000019,
        TAG_V4HEAD_BW_COLOR_MIXING_GREEN        = 0x800001A,
        TAG_V4HEAD_BW_COLOR_MIXING_BLUE         = 0x800001B,
        TAG_V4HEAD_BW_TONING_COLORS_RED         = 0x800001C,
        TAG_V4HEAD_BW_TONING_COLORS_GREEN       = 0x800001D,
        TAG_V4HEAD_BW_TONING_COLORS_BLUE        = 0x800001E,
        /// <summary>
        /// The crop rectangle takes four values, and the aliases map sides to corners. Left is
        /// START_POSITION_X 0x800001F, top is START_POSITION_Y 0x8000020, right is END_POSITION_X
        /// 0x8000021 and bottom is END_POSITION_Y 0x8000022, for both the TAG_X3F_TRIMMING_ and the
        /// X3F_TAG_ADJUSTMENT_CROP_ names. TAG_DNG_PVEXT_ repeats the low numbers 0x1F to 0x22
        /// under 0x300000, and its AfterMaker_Trimming_ aliases map sides to corners the same way.
        /// </summary>
        TAG_V4HEAD_START_POSITION_X             = 0x800001F,
        TAG_V4HEAD_START_POSITION_Y             = 0x8000020,
        TAG_V4HEAD_END_POSITION_X               = 0x8000021,
        TAG_V4HEAD_END_POSITION_Y               = 0x8000022,
        TAG_V4HEAD_COLOR_SHADING_BLEND_RATIO    = 0x8000023,
        TAG_V4HEAD_COLOR_TEMPARTURE             = 0x8000024,
        TAG_V4HEAD_TONE_CURVE_COLLECT_SW        = 0x8000025,
        TAG_V4HEAD_TONE_CURVE_COLLECT_SHADOW    = 0x8000026,
        TAG_V4HEAD_TONE_CURVE_COLLECT_HILIGHT   = 0x8000027,
        /// <summary>
        /// The colour and BW switches are 0x8000028 and 0x800002A, and 0x8000029 and 0x800002B hold
        /// no member. In TAG_SPP_ the switches are 0x38 and 0x3A, and the numbers after them, 0x39
        /// and 0x3B, hold value members.
        /// </summary>
        TAG_V4HEAD_HPC_SW                       = 0x8000028,
        TAG_V4HEAD_BW_HPC_SW                    = 0x800002A,
        /// <summary>
        /// From here TAG_DNG_PVEXT_ uses the same low numbers as this block: colour aberration 0x2C
        /// to 0x2F, defringe 0x30 to 0x36, film grain 0x37 to 0x39 and residual 0x3F and 0x40
        /// appear both as 0x80000xx and as 0x3000xx. TAG_SPP_ holds the same settings 0x0C lower
        /// through 0x30, so its colour aberration switch is 0x20 and its defringe switch is 0x24.
        /// </summary>
        TAG_V4HEAD_COLOR_ABER_CORREC_ONOFF_SW   = 0x800002C,
        TAG_V4HEAD_COLOR_ABER_CORREC_LENS_SW    = 0x800002D,
        TAG_V4HEAD_COLOR_ABER_CORREC_RED        = 0x800002E,
        TAG_V4HEAD_COLOR_ABER_CORREC_BLUE       = 0x800002F,
        TAG_V4HEAD_DEFRINGE_CORREC_SW           = 0x8000030,
        TAG_V4HEAD_DEFRINGE_GREEN_HUE           = 0x8000031,
        TAG_V4HEAD_DEFRINGE_GREEN_HUE_RANGE     = 0x8000032,
        TAG_V4HEAD_DEFRINGE_GREEN_FUZZINESS     = 0x8000033,
        TAG_V4HEAD_DEFRINGE_MAGENT_HUE          = 0x8000034,
        TAG_V4HEAD_DEFRINGE_MAGENT_HUE_RANGE    = 0x8000035,
        TAG_V4HEAD_DEFRINGE_MAGENT_FUZZINESS    = 0x8000036,
        TAG_V4HEAD_BW_FILM_GRAIN_ONOFF_SW       = 0x8000037,
        TAG_V4HEAD_BW_FILM_GRAIN_SIZE           = 0x8000038,
        TAG_V4HEAD_BW_FILM_GRAIN_ROUGHNESS      = 0x8000039,
        /// <summary>
        /// The BW vignetting members, 0x3A to 0x3C, have no TAG_DNG_PVEXT_ counterpart, and
        /// 0x30003A to 0x30003C are unused. TAG_SPP_ holds them at 0x2E to 0x30, and the
        /// EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_ and SE_VIGNETTING_ aliases point there.
        /// </summary>
        TAG_V4HEAD_BW_VIGNETTING_SW             = 0x800003A,
        TAG_V4HEAD_BW_VIGNETTING_ADJUST         = 0x800003B,
        TAG_V4HEAD_BW_VIGNETTING_POSITION       = 0x800003C,
        TAG_V4HEAD_TONE_CURVE_COMP_MODE         = 0x800003D,
        TAG_V4HEAD_TONE_CURVE_COMP_INOUT_VALUE  = 0x800003E,
        /// <summary>
        /// The residual members split by page, 0x800003F for colour and 0x8000040 for monochrome.
        /// TAG_X3F_RESIDUAL_COLOR and X3F_TAG_ADJUSTMENT_COLOR_NR_RESIDUAL resolve to the first,
        /// and their _MONO counterparts to the second.
        /// </summary>
        TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_COLOR = 0x800003F,
        TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_MONO  = 0x8000040,
        TAG_V4HEAD_SFD_4POINTS_XY_SHIFT           = 0x8000041,
        TAG_V4HEAD_GHOST_CRRECTION_COLOR          = 0x8000042,
        TAG_V4HEADLENS_TYPE                       = 0x8000043,

        /// <summary>
        /// GPS members add 0x70000 to the standard GPS numbers 0x00 to 0x1F, one member per number,
        /// so TAG_GPS_LATITUDE is 0x70002. TAG_GPS_VERSIONID is 0x70000, and its low half is 0,
        /// NON's value. A key reduced to 16 bits could not tell the two apart; the full value can.
        /// </summary>
        TAG_GPS_VERSIONID                      = 0x00070000,
        TAG_GPS_LATITUDEREF                     = 0x00070001,
        TAG_GPS_LATITUDE                        = 0x00070002,
        TAG_GPS_LONGITUDEREF                    = 0x00070003,
        TAG_GPS_LONGITUDE                       = 0x00070004,
        TAG_GPS_ALTITUDEREF                    = 0x00070005,
        TAG_GPS_ALTITUDE                        = 0x00070006,
        TAG_GPS_TIMESTAMP                       = 0x00070007,
        TAG_GPS_SATELLITES                     = 0x00070008,
        TAG_GPS_STATES                          = 0x00070009,
        TAG_GPS_MEASUREMODE                     = 0x0007000A,
        TAG_GPS_DOP                            = 0x0007000B,
        TAG_GPS_SPEEDREF                        = 0x0007000C,
        TAG_GPS_SPEED                           = 0x0007000D,
        TAG_GPS_TRACKREF                        = 0x0007000E,
        TAG_GPS_TRACK                           = 0x0007000F,
        TAG_GPS_IMGDIRECTIONREF                = 0x00070010,
        TAG_GPS_IMGDIRECTION                    = 0x00070011,
        TAG_GPS_MAPDATUM                        = 0x00070012,
        TAG_GPS_DESTLATITUDEREF                = 0x00070013,
        TAG_GPS_DESTLATITUDE                    = 0x00070014,
        TAG_GPS_DESTLONGITUDEREF                = 0x00070015,
        TAG_GPS_DESTLONGITUDE                   = 0x00070016,
        TAG_GPS_DESTBEARINGREF                  = 0x00070017,
        TAG_GPS_DESTBEARING                     = 0x00070018,
        TAG_GPS_DESTDISTANCEREF                = 0x00070019,
        TAG_GPS_DESTDISTANCE                    = 0x0007001A,
        TAG_GPS_PROCESSINGMETHOD               = 0x0007001B,
        TAG_GPS_AREAINFORMATION                = 0x0007001C,
        TAG_GPS_DATESTAMP                       = 0x0007001D,
        TAG_GPS_DIFFERENTIAL                    = 0x0007001E,
        TAG_GPS_HPOSITIONINGERROR              = 0x0007001F,

        /// <summary>
        /// TAG_SPP_ members have no prefix and run from 0x01 to 0x53, with 0x52 unused, all below
        /// the plain block's 0x0100. They share most values with TAG_DNG_PVSPP_, which also has no
        /// prefix, so TAG_SPP_WHITEBALANCE and TAG_DNG_PVSPP_WHITE_BALANCE_PRESET are both 1. Some
        /// numbers belong to only one of the two groups, such as 0x2E here and 0x52 there. A raw
        /// value from 0x01 to 0x6D therefore carries one TAG_ name or two.
        /// </summary>
        TAG_SPP_WHITEBALANCE                      = 0x00000001,  //LOOK
        TAG_SPP_COLOR_MODE                        = 0x00000002,  //LOOK
        TAG_SPP_EXPOSURE_ADJUST                   = 0x00000003,  //LOOK
        TAG_SPP_CONTRAST_ADJUST                   = 0x00000004,  //LOOK
        TAG_SPP_SHADOW_ADJUST                     = 0x00000005,  //LOOK
        TAG_SPP_HIGHLIGHT_ADJUST                  = 0x00000006,  //LOOK
        TAG_SPP_SATURATION_ADJUST                 = 0x00000007,  //LOOK
        TAG_SPP_SHARPNESS_ADJUST                  = 0x00000008,  //LOOK
        TAG_SPP_X3_FILL_LIGHT_ADJUST              = 0x00000009,  //LOOK
        TAG_SPP_HIGHLIGHT_BLEND_LVL               = 0x0000000A,
        TAG_SPP_COLOR_ADJUST_RED                  = 0x0000000B,  //LOOK
        TAG_SPP_COLOR_ADJUST_GREEN                = 0x0000000C,  //LOOK
        TAG_SPP_COLOR_ADJUST_BLUE                 = 0x0000000D,  //LOOK
        TAG_SPP_CHROMA_NOISE_REDUC_LVL            = 0x0000000E,  //LOOK
        TAG_SPP_LUMA_NOISE_REDUCTION_LVL          = 0x0000000F,  //LOOK
        TAG_SPP_BANDING_NOISE_REDUC_LVL           = 0x00000010,  //LOOK
        TAG_SPP_BW_EXPOSURE_ADJUST                = 0x00000011,  //LOOK
        TAG_SPP_BW_CONTRAST_ADJUST                = 0x00000012,  //LOOK
        TAG_SPP_BW_SHADOW_ADJUST                  = 0x00000013,  //LOOK
        TAG_SPP_BW_HIGHLIGHT_ADJUST               = 0x00000014,  //LOOK
        TAG_SPP_BW_SHARPNESS_ADJUST               = 0x00000015,  //LOOK
        TAG_SPP_BW_X3_FILL_LIGHT_ADJUST           = 0x00000016,  //LOOK
        TAG_SPP_BW_LUMA_NOISE_REDUC_LVL           = 0x00000017,  //LOOK
        TAG_SPP_BW_BANDING_NOISE_REDUC_LVL        = 0x00000018,  //LOOK
        TAG_SPP_BW_COLOR_MIXING_RED               = 0x00000019,  //LOOK
        TAG_SPP_BW_COLOR_MIXING_GREEN             = 0x0000001A,  //LOOK
        TAG_SPP_BW_COLOR_MIXING_BLUE              = 0x0000001B,  //LOOK
        TAG_SPP_BW_TONING_COLORS_RED              = 0x0000001C,  //LOOK
        TAG_SPP_BW_TONING_COLORS_GREEN            = 0x0000001D,  //LOOK
        TAG_SPP_BW_TONING_COLORS_BLUE             = 0x0000001E,  //LOOK
        /// <summary>
        /// Crop is a single member here, 0x1F, the same value as TAG_DNG_PVSPP_CROP_AREA.
        /// EMTAGID_TRIMMING_AREA, EM_TAG_SPPA_MONOCHROME_TRIMMING_SETTING and
        /// SE_DC_TRIMMING_EFFECT_TAG all resolve to that shared value.
        /// </summary>
        TAG_SPP_CROP_AREA                         = 0x0000001F,
        TAG_SPP_COLOR_ABER_CORREC_ONOFF_SW        = 0x00000020,
        TAG_SPP_COLOR_ABER_CORREC_LENS_SW         = 0x00000021,
        TAG_SPP_COLOR_ABER_CORREC_RED             = 0x00000022,
        TAG_SPP_COLOR_ABER_CORREC_BLUE            = 0x00000023,
        TAG_SPP_DEFRINGE_CORREC_SW                = 0x00000024,
        TAG_SPP_DEFRINGE_GREEN_HUE                = 0x00000025,
        TAG_SPP_DEFRINGE_GREEN_HUE_RANGE          = 0x00000026,
        TAG_SPP_DEFRINGE_GREEN_FUZZINESS          = 0x00000027,
        TAG_SPP_DEFRINGE_MAGENT_HUE               = 0x00000028,
        TAG_SPP_DEFRINGE_MAGENT_HUE_RANGE         = 0x00000029,
        TAG_SPP_DEFRINGE_MAGENT_FUZZINESS         = 0x0000002A,
        TAG_SPP_BW_FILM_GRAIN_ONOFF_SW            = 0x0000002B,
        TAG_SPP_BW_FILM_GRAIN_SIZE                = 0x0000002C,
        TAG_SPP_BW_FILM_GRAIN_ROUGHNESS           = 0x0000002D,
        TAG_SPP_BW_VIGNETTING_SW                  = 0x0000002E,
        TAG_SPP_BW_VIGNETTING_ADJUST              = 0x0000002F,
        TAG_SPP_BW_VIGNETTING_POSITION            = 0x00000030,
        TAG_SPP_COLOR_SHADING_BLEND_RATIO         = 0x00000031,
        TAG_SPP_COLOR_TEMPARTURE                  = 0x00000032,  //LOOK
        TAG_SPP_TONE_CURVE_COLLECT_SW             = 0x00000033,
        TAG_SPP_TONE_CURVE_COLLECT_SHADOW         = 0x00000034,
        TAG_SPP_TONE_CURVE_COLLECT_HILIGHT        = 0x00000035,
        TAG_SPP_TONE_CURVE_COMP_MODE              = 0x00000036,
        TAG_SPP_TONE_CURVE_COMP_INOUT_VALUE       = 0x00000037,
        /// <summary>
        /// Each HPC switch is followed by its value member: 0x38 and 0x39 for colour, 0x3A and 0x3B
        /// for BW. EMTAGID_COLOR_HP_CORRECTION and SE_PARAMETRIC_CORRECT_SWITCH_TAG resolve to
        /// 0x38. EM_TAG_SPPA_MONOCHROME_HOT_PIXEL_CORRECTION and
        /// SE_PARAMETRIC_CORRECT_SWITCH_MONO_TAG resolve to 0x3A. No TAG_DNG_PVSPP_ member holds
        /// 0x38 to 0x3B.
        /// </summary>
        TAG_SPP_HPC_SW                            = 0x00000038,  //LOOK
        TAG_SPP_HPC_VALUE                         = 0x00000039,  //LOOK
        TAG_SPP_BW_HPC_SW                         = 0x0000003A,  //LOOK
        TAG_SPP_BW_HPC_VALUE                      = 0x0000003B,  //LOOK
        TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_COLOR    = 0x0000003C,
        TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_MONO     = 0x0000003D,
        TAG_SPP_SFD_4POINTS_XY_SHIFT              = 0x0000003E,
        /// <summary>
        /// This member, 0x3F, is the target of EMTAGID_GC_REMOVAL and
        /// SE_COLOR_GRAY_REGI_ADJUST_TAG. TAG_DNG_PVSPP_ does not use 0x3F; it jumps from 0x3D to
        /// 0x40.
        /// </summary>
        TAG_SPP_GHOST_CRRECTION_COLOR             = 0x0000003F,
        /// <summary>
        /// The nine colour tone-curve members, 0x40 to 0x48, and the nine BW ones, 0x49 to 0x51,
        /// equal the TAG_DNG_PVSPP_ tone-curve editor members one for one. For example,
        /// TAG_SPP_TONECURVE_SHADOW and TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_COLOR are both 0x45.
        /// </summary>
        TAG_SPP_TONECURVE_1ST                     = 0x00000040,  //LOOK
        TAG_SPP_TONECURVE_2ND                     = 0x00000041,  //LOOK
        TAG_SPP_TONECURVE_3RD                     = 0x00000042,  //LOOK
        TAG_SPP_TONECURVE_4TH                     = 0x00000043,  //LOOK
        TAG_SPP_TONECURVE_5TH                     = 0x00000044,  //LOOK
        TAG_SPP_TONECURVE_SHADOW                  = 0x00000045,  //LOOK
        TAG_SPP_TONECURVE_DARK                    = 0x00000046,  //LOOK
        TAG_SPP_TONECURVE_LIGHT                   = 0x00000047,  //LOOK
        TAG_SPP_TONECURVE_HIGHLIGHT               = 0x00000048,  //LOOK
        TAG_SPP_BW_TONECURVE_1ST                  = 0x00000049,
        TAG_SPP_BW_TONECURVE_2ND                  = 0x0000004A,
        TAG_SPP_BW_TONECURVE_3RD                  = 0x0000004B,
        TAG_SPP_BW_TONECURVE_4TH                  = 0x0000004C,
        TAG_SPP_BW_TONECURVE_5TH                  = 0x0000004D,
        TAG_SPP_BW_TONECURVE_SHADOW               = 0x0000004E,
        TAG_SPP_BW_TONECURVE_DARK                 = 0x0000004F,
        TAG_SPP_BW_TONECURVE_LIGHT                = 0x00000050,
        TAG_SPP_BW_TONECURVE_HIGHLIGHT            = 0x00000051,
        TAG_SPP_COLOR_MODE_EFFECT_SLIDER          = 0x00000053,

        TAG_PRM_SCALING_RATE    =  0x10000001,
        TAG_PRM_QUALITYNO       =  0x10000002,
        TAG_PRM_TIFF_BIT        =  0x10000003,
        TAG_PRM_PHOTOPROVERSIONE=  0x10000018,
        TAG_PRM_SAVE_X3F        =  0x10000004,
        TAG_PRM_SAVE_COPYRIGHT  =  0x10000006,

        TAG_DNG_PVEXT_WHITEBALANCE_PRESET                  = 0x300001,
        TAG_DNG_PVEXT_COLOR_MODE                           = 0x300002,
        TAG_DNG_PVEXT_EXPOSURE_COLOR                       = 0x300003,
        TAG_DNG_PVEXT_CONTRAST_COLOR                       = 0x300004,
        TAG_DNG_PVEXT_SHADOW_COLOR                         = 0x300005,
        TAG_DNG_PVEXT_HIGHLIGHT_COLOR                      = 0x300006,
        TAG_DNG_PVEXT_SATURATION_COLOR                     = 0x300007,
        TAG_DNG_PVEXT_SHARPNESS_COLOR                      = 0x300008,
        TAG_DNG_PVEXT_X3FILLLIGHT_COLOR                    = 0x300009,
        TAG_DNG_PVEXT_HIGHLIGHT_CORRECTION                 = 0x30000a,
        TAG_DNG_PVEXT_COLOR_ADJUST_RED                     = 0x30000b,
        TAG_DNG_PVEXT_COLOR_ADJUST_GREEN                   = 0x30000c,
        TAG_DNG_PVEXT_COLORA_DJUST_BLUE                    = 0x30000d,
        TAG_DNG_PVEXT_CHROMA_NOISE_COLOR                   = 0x30000e,
        TAG_DNG_PVEXT_LUMA_NOISE_COLOR                     = 0x30000f,
        TAG_DNG_PVEXT_BANDING_NOISE_COLOR                  = 0x300010,
        TAG_DNG_PVEXT_EXPOSURE_MONOCHROME                  = 0x300011,
        TAG_DNG_PVEXT_CONTRAST_MONOCHROME                  = 0x300012,
        TAG_DNG_PVEXT_SHADOW_MONOCHROME                    = 0x300013,
        TAG_DNG_PVEXT_HIGHLIGHT_MONOCHROME                 = 0x300014,
        TAG_DNG_PVEXT_SHARPNESS_MONOCHROME                 = 0x300015,
        TAG_DNG_PVEXT_X3FILLLIGHT_MONOCHROME               = 0x300016,
        TAG_DNG_PVEXT_LUMA_NOISE_MONOCHROME                = 0x300017,
        TAG_DNG_PVEXT_BANDING_NOISE_MONOCHROME             = 0x300018,
        TAG_DNG_PVEXT_COLOR_MIXING_RED                     = 0x300019,
        TAG_DNG_PVEXT_COLOR_MIXING_GREEN                   = 0x30001a,
        TAG_DNG_PVEXT_COLOR_MIXING_BLUE                    = 0x30001b,
        TAG_DNG_PVEXT_MONOCHROME_TONE_RED                  = 0x30001c,
        TAG_DNG_PVEXT_MONOCHROME_TONE_GREEN                = 0x30001d,
        TAG_DNG_PVEXT_MONOCHROME_TONE_BLUE                 = 0x30001e,
        TAG_DNG_PVEXT_CROP_AREA_START_POS_X                = 0x30001f,
        TAG_DNG_PVEXT_CROP_AREA_START_POS_Y                = 0x300020,
        TAG_DNG_PVEXT_CROP_AREA_END_POS_X                  = 0x300021,
        TAG_DNG_PVEXT_CROP_AREA_END_POS_Y                  = 0x300022,
        TAG_DNG_PVEXT_WHITE_BALANCE_TEMPERATURE            = 0x300024,
        TAG_DNG_PVEXT_COLOR_ABERRATION_SWITCH              = 0x30002c,
        TAG_DNG_PVEXT_COLOR_ABERRATION_PROFILE             = 0x30002d,
        TAG_DNG_PVEXT_COLOR_ABERRATION_RED                 = 0x30002e,
        TAG_DNG_PVEXT_COLOR_ABERRATION_BLUE                = 0x30002f,
        TAG_DNG_PVEXT_DEFRINGE_SWITCH                      = 0x300030,
        TAG_DNG_PVEXT_DEFRINGE_GREEN_HUE                   = 0x300031,
        TAG_DNG_PVEXT_DEFRINGE_GREEN_RANGE                 = 0x300032,
        TAG_DNG_PVEXT_DEFRINGE_GREEN_AMOUNT                = 0x300033,
        TAG_DNG_PVEXT_DEFRINGE_MAGENTA_HUE                 = 0x300034,
        TAG_DNG_PVEXT_DEFRINGE_MAGENTA_RANGE               = 0x300035,
        TAG_DNG_PVEXT_DEFRINGE_MAGENTA_AMOUNT              = 0x300036,
        TAG_DNG_PVEXT_FILMGRAIN_SWITCH                     = 0x300037,
        TAG_DNG_PVEXT_FILMGRAIN_SIZE                       = 0x300038,
        TAG_DNG_PVEXT_FILMGRAIN_ROUGHNESS                  = 0x300039,
        TAG_DNG_PVEXT_RESIDUAL_COLOR                       = 0x30003f,
        TAG_DNG_PVEXT_RESIDUAL_MONOCHROME                  = 0x300040,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_1ST_COLOR    = 0x300044,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_2ND_COLOR    = 0x300045,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_3RD_COLOR    = 0x300046,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_4TH_COLOR    = 0x300047,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_5TH_COLOR    = 0x300048,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SHADOW_COLOR        = 0x300049,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_DARK_COLOR          = 0x30004a,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_LIGHT_COLOR         = 0x30004b,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_HIGHLIGHT_COLOR     = 0x30004c,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME= 0x30004d,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME= 0x30004e,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME= 0x30004f,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME= 0x300050,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME= 0x300051,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_SHADOW_MONOCHROME    = 0x300052,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_DARK_MONOCHROME      = 0x300053,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_LIGHT_MONOCHROME     = 0x300054,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_HIGH_LIGHTMONOCHROME = 0x300055,
        TAG_DNG_PVEXT_ASPECT_RATIO                         = 0x300056,
        TAG_DNG_PVEXT_COLOR_MODE_EFFECT_SLIDER             = 0x300057,
        TAG_DNG_PVEXT_MONOCHROME_TONE_EFFECT_SLIDER        = 0x300058,
        TAG_DNG_PVEXT_COLOR_ABERRATION_CONTROL             = 0x300059,
        TAG_DNG_PVEXT_SHADING_CORRECTION_SWITCH_COLOR      = 0x30005a,
        TAG_DNG_PVEXT_SHADING_CORRECTION_RED_COLOR         = 0x30005b,
        TAG_DNG_PVEXT_SHADING_CORRECTION_BLUE_COLOR        = 0x30005c,
        TAG_DNG_PVEXT_SHADING_CORRECTION_SWITCH_MONOCHROME = 0x30005d,
        TAG_DNG_PVEXT_SHADING_CORRECTION_RED_MONOCHROME    = 0x30005e,
        TAG_DNG_PVEXT_SHADING_CORRECTION_BLUE_MONOCHROME   = 0x30005f,
        TAG_DNG_PVEXT_VIGNETTING_PROFILE_SWITCH_COLOR      = 0x300060,
        TAG_DNG_PVEXT_VIGNETTING_MANUAL_RADIUS_COLOR       = 0x300061,
        TAG_DNG_PVEXT_VIGNETTING_MANUAL_AMOUNT_COLOR       = 0x300062,
        TAG_DNG_PVEXT_VIGNETTING_PROFILE_SWITCH_MONOCHROME = 0x300063,
        TAG_DNG_PVEXT_VIGNETTING_MANUAL_RADIUS_MONOCHROME  = 0x300064,
        TAG_DNG_PVEXT_VIGNETTING_MANUAL_AMOUNT_MONOCHROME  = 0x300065,
        TAG_DNG_PVEXT_DISTORTION_PROFILE_SWITCH_COLOR      = 0x300066,
        TAG_DNG_PVEXT_DISTORTION_PROFILE_CONTROL_COLOR     = 0x300067,
        TAG_DNG_PVEXT_DISTORTION_PROFILE_SWITCH_MONOCHROME = 0x300068,
        TAG_DNG_PVEXT_DISTORTION_PROFILE_CONTROL_MONOCHROME= 0x300069,
        TAG_DNG_PVEXT_DIFFRACTION_SWITCH_COLOR             = 0x30006A,
        TAG_DNG_PVEXT_DIFFRACTION_SWITCH_MONOCHROME        = 0x30006B,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_STRING_COLOR        = 0x30006C,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_POINTS_COLOR        = 0x30006D,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_STRING_MONOCHROME   = 0x30006E,
        TAG_DNG_PVEXT_TONECURVE_EDITOR_POINTS_MONOCHROME   = 0x30006F,
        TAG_DNG_PVEXT_TORNING_COLORS_LABEL_STRING_MONOCHROME= 0x300070,
        TAG_DNG_PVEXT_DUO_TONE                             = 0x300071,

        TAG_DNG_PVSPP_WHITE_BALANCE_PRESET                  = 0x000001, //LOOK
        TAG_DNG_PVSPP_COLOR_MODE                            = 0x000002, //LOOK
        TAG_DNG_PVSPP_EXPOSURE_COLOR                        = 0x000003, //LOOK
        TAG_DNG_PVSPP_CONTRAST_COLOR                        = 0x000004, //LOOK
        TAG_DNG_PVSPP_SHADOW_COLOR                          = 0x000005, //LOOK
        TAG_DNG_PVSPP_HIGHLIGHT_COLOR                       = 0x000006, //LOOK
        TAG_DNG_PVSPP_SATURATION_COLOR                      = 0x000007, //LOOK
        TAG_DNG_PVSPP_SHARPNESS_COLOR                       = 0x000008, //LOOK
        TAG_DNG_PVSPP_X3FILLLIGHT_COLOR                     = 0x000009, //LOOK
        TAG_DNG_PVSPP_HIGHLIGHT_CORRECTION                  = 0x00000a, //LOOK
        TAG_DNG_PVSPP_COLOR_ADJUST_RED                      = 0x00000b, //LOOK
        TAG_DNG_PVSPP_COLOR_ADJUST_GREEN                    = 0x00000c, //LOOK
        TAG_DNG_PVSPP_COLOR_ADJUST_BLUE                     = 0x00000d, //LOOK
        TAG_DNG_PVSPP_CHROMA_NOISE_COLOR                    = 0x00000e, //LOOK
        TAG_DNG_PVSPP_LUMA_NOISE_COLOR                      = 0x00000f, //LOOK
        TAG_DNG_PVSPP_BANDING_NOISE_COLOR                   = 0x000010, //LOOK
        TAG_DNG_PVSPP_EXPOSURE_MONOCHROME                   = 0x000011, //LOOK
        TAG_DNG_PVSPP_CONTRAST_MONOCHROME                   = 0x000012, //LOOK
        TAG_DNG_PVSPP_SHADOW_MONOCHROME                     = 0x000013, //LOOK
        TAG_DNG_PVSPP_HIGHLIGHT_MONOCHROME                  = 0x000014, //LOOK
        TAG_DNG_PVSPP_SHARPNESS_MONOCHROME                  = 0x000015, //LOOK
        TAG_DNG_PVSPP_X3FILLLIGHT_MONOCHROME                = 0x000016, //LOOK
        TAG_DNG_PVSPP_LUMA_NOISE_MONOCHROME                 = 0x000017, //LOOK
        TAG_DNG_PVSPP_BANDING_NOISE_MONOCHROME              = 0x000018, //LOOK
        TAG_DNG_PVSPP_COLOR_MIXING_RED                      = 0x000019, //LOOK
        TAG_DNG_PVSPP_COLOR_MIXING_GREEN                    = 0x00001a, //LOOK
        TAG_DNG_PVSPP_COLOR_MIXING_BLUE                     = 0x00001b, //LOOK
        TAG_DNG_PVSPP_MONOCHROME_TONE_RED                   = 0x00001c, //LOOK
        TAG_DNG_PVSPP_MONOCHROME_TONE_GREEN                 = 0x00001d, //LOOK
        TAG_DNG_PVSPP_MONOCHROME_TONE_BLUE                  = 0x00001e, //LOOK
        TAG_DNG_PVSPP_CROP_AREA                             = 0x00001f,
        TAG_DNG_PVSPP_COLOR_ABERRATION_SWITCH               = 0x000020,
        TAG_DNG_PVSPP_COLOR_ABERRATION_PROFILE              = 0x000021,
        TAG_DNG_PVSPP_COLOR_ABERRATION_RED                  = 0x000022,
        TAG_DNG_PVSPP_COLOR_ABERRATION_BLUE                 = 0x000023,
        TAG_DNG_PVSPP_DEFRINGE_SWITCH                       = 0x000024,
        TAG_DNG_PVSPP_DEFRINGE_GREEN_HUE                    = 0x000025,
        TAG_DNG_PVSPP_DEFRINGE_GREEN_RANGE                  = 0x000026,
        TAG_DNG_PVSPP_DEFRINGE_GREEN_AMOUNT                 = 0x000027,
        TAG_DNG_PVSPP_DEFRINGE_MAGENTA_HUE                  = 0x000028,
        TAG_DNG_PVSPP_DEFRINGE_MAGENTA_RANGE                = 0x000029,
        TAG_DNG_PVSPP_DEFRINGE_MAGENTA_AMOUNT               = 0x00002a,
        TAG_DNG_PVSPP_FILM_GRAIN_SWITCH                     = 0x00002b,
        TAG_DNG_PVSPP_FILM_GRAIN_SIZE                       = 0x00002c,
        TAG_DNG_PVSPP_FILM_GRAIN_ROUGHNESS                  = 0x00002d,
        TAG_DNG_PVSPP_WHITE_BALANCE_TEMPERATURE             = 0x000032, //LOOK
        TAG_DNG_PVSPP_RESIDUAL_COLOR                        = 0x00003C,
        TAG_DNG_PVSPP_RESIDUAL_MONOCHROME                   = 0x00003D,
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_COLOR     = 0x000040, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_COLOR     = 0x000041, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_COLOR     = 0x000042, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_COLOR     = 0x000043, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_COLOR     = 0x000044, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_COLOR         = 0x000045, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_COLOR           = 0x000046, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_COLOR          = 0x000047, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_COLOR      = 0x000048, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME= 0x000049, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME= 0x00004a, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME= 0x00004b, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME= 0x00004c, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME= 0x00004d, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_MONOCHROME    = 0x00004e, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_MONOCHROME      = 0x00004f, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_MONOCHROME     = 0x000050, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_MONOCHROME = 0x000051, //LOOK
        TAG_DNG_PVSPP_ASPECT_RATIO                          = 0x000052,
        TAG_DNG_PVSPP_COLOR_MODE_EFFECT_SLIDER              = 0x000053,
        TAG_DNG_PVSPP_MONOCHROME_TONE_EFFECT_SLIDER         = 0x000054,
        TAG_DNG_PVSPP_COLOR_ABERRATION_CONTROL              = 0x000055,
        TAG_DNG_PVSPP_SHADING_CORRECTION_SWITCH_COLOR       = 0x000056,
        TAG_DNG_PVSPP_SHADING_CORRECTION_RED_COLOR          = 0x000057,
        TAG_DNG_PVSPP_SHADING_CORRECTION_BLUE_COLOR         = 0x000058,
        TAG_DNG_PVSPP_SHADING_CORRECTION_SWITCH_MONOCHROME  = 0x000059,
        TAG_DNG_PVSPP_SHADING_CORRECTION_RED_MONOCHROME     = 0x00005a,
        TAG_DNG_PVSPP_SHADING_CORRECTION_BLUE_MONOCHROME    = 0x00005b,
        TAG_DNG_PVSPP_VIGNETTING_PROFILE_SWITCH_COLOR       = 0x00005c,
        TAG_DNG_PVSPP_VIGNETTING_MANUAL_RADIUS_COLOR        = 0x00005d,
        TAG_DNG_PVSPP_VIGNETTING_MANUAL_AMOUNT_COLOR        = 0x00005e,
        TAG_DNG_PVSPP_VIGNETTING_PROFILE_SWITCH_MONOCHROME  = 0x00005f,
        TAG_DNG_PVSPP_VIGNETTING_MANUAL_RADIUS_MONOCHROME   = 0x000060,
        TAG_DNG_PVSPP_VIGNETTING_MANUAL_AMOUNT_MONOCHROME   = 0x000061,
        TAG_DNG_PVSPP_DISTORTION_PROFILE_SWITCH_COLOR       = 0x000062,
        TAG_DNG_PVSPP_DISTORTION_PROFILE_CONTROL_COLOR      = 0x000063,
        TAG_DNG_PVSPP_DISTORTION_PROFILE_SWITCH_MONOCHROME  = 0x000064,
        TAG_DNG_PVSPP_DISTORTION_PROFILE_CONTROL_MONOCHROME = 0x000065,
        TAG_DNG_PVSPP_DIFFRACTION_SWITCH_COLOR              = 0x000066,
        TAG_DNG_PVSPP_DIFFRACTION_SWITCH_MONOCHROME         = 0x000067,
        TAG_DNG_PVSPP_TONECURVE_EDITOR_STRING_COLOR         = 0x000068, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_POINTS_COLOR         = 0x000069, //LOOK
        TAG_DNG_PVSPP_TONECURVE_EDITOR_STRING_MONOCHROME    = 0x00006a,
        TAG_DNG_PVSPP_TONECURVE_EDITOR_POINTS_MONOCHROME    = 0x00006b,
        TAG_DNG_PVSPP_TORNING_COLORS_LABEL_STRING_MONOCHROME = 0x00006c,
        TAG_DNG_PVSPP_DUO_TONE                              = 0x00006d,

        TAG_DNG_IMAGE_THUMBEXIST              = 0x30F001,
        TAG_DNG_IMAGE_WIDTH                   = 0x00F002,
        TAG_DNG_IMAGE_HEIGHT                  = 0x00F003,
        TAG_DNG_IMAGE_BITPERSAMPLE            = 0x00F004,
        TAG_DNG_IMAGE_COMPRESSION             = 0x00F005,
        TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION = 0x00F006,
        TAG_DNG_IMAGE_OFFSETS                 = 0x00F007,
        TAG_DNG_IMAGE_BYTECOUNTS              = 0x00F008,

        TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER = 0x30FFFD,    //sppCam only
        TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER = 0x30FFFE,    //sppCam only
        TAG_DNG_OTHER_VERSION_NUMVER                   = 0x30FFFF, //It is need for SPP reverse compatiblity.  it didn't use.

        // 呼び出し側で使われている別名（調整値: SPPAグループ内・DNGプライベート・X3F V4ヘッダ・メーカーノート・Exif）
        AfterMaker_CA_Color_Value_1 = TAG_DNG_PVEXT_COLOR_ADJUST_RED, AfterMaker_CA_Color_Value_2 = TAG_DNG_PVEXT_COLOR_ADJUST_GREEN, AfterMaker_CA_Color_Value_3 = TAG_DNG_PVEXT_COLORA_DJUST_BLUE,
        AfterMaker_CD_Color_Switch = TAG_DNG_PVEXT_DIFFRACTION_SWITCH_COLOR, AfterMaker_CD_Monochrome_Switch = TAG_DNG_PVEXT_DIFFRACTION_SWITCH_MONOCHROME, AfterMaker_CM_Color_Value_1 = TAG_DNG_PVEXT_COLOR_MIXING_RED,
        AfterMaker_CM_Color_Value_2 = TAG_DNG_PVEXT_COLOR_MIXING_GREEN, AfterMaker_CM_Color_Value_3 = TAG_DNG_PVEXT_COLOR_MIXING_BLUE, AfterMaker_CM_Desc = TAG_DNG_PVEXT_COLOR_MODE,
        AfterMaker_CM_Effect_Value = TAG_DNG_PVEXT_COLOR_MODE_EFFECT_SLIDER, AfterMaker_Chroma_Noise_Value_ColorPage = TAG_DNG_PVEXT_CHROMA_NOISE_COLOR, AfterMaker_Color_Aberration_Blue = TAG_DNG_PVEXT_COLOR_ABERRATION_BLUE,
        AfterMaker_Color_Aberration_Profile = TAG_DNG_PVEXT_COLOR_ABERRATION_PROFILE, AfterMaker_Color_Aberration_Red = TAG_DNG_PVEXT_COLOR_ABERRATION_RED, AfterMaker_Color_Aberration_Switch = TAG_DNG_PVEXT_COLOR_ABERRATION_SWITCH,
        AfterMaker_Contrast_Value_ColorPage = TAG_DNG_PVEXT_CONTRAST_COLOR, AfterMaker_Contrast_Value_MonochromePage = TAG_DNG_PVEXT_CONTRAST_MONOCHROME, AfterMaker_Crop_Aspect = TAG_DNG_PVEXT_ASPECT_RATIO,
        AfterMaker_DC_Color_Control = TAG_DNG_PVEXT_DISTORTION_PROFILE_CONTROL_COLOR, AfterMaker_DC_Color_Switch = TAG_DNG_PVEXT_DISTORTION_PROFILE_SWITCH_COLOR, AfterMaker_DC_Monochrome_Control = TAG_DNG_PVEXT_DISTORTION_PROFILE_CONTROL_MONOCHROME,
        AfterMaker_DC_Monochrome_Switch = TAG_DNG_PVEXT_DISTORTION_PROFILE_SWITCH_MONOCHROME, AfterMaker_Defringe_Green_Fuzziness = TAG_DNG_PVEXT_DEFRINGE_GREEN_AMOUNT, AfterMaker_Defringe_Green_Hue = TAG_DNG_PVEXT_DEFRINGE_GREEN_HUE,
        AfterMaker_Defringe_Green_Range = TAG_DNG_PVEXT_DEFRINGE_GREEN_RANGE, AfterMaker_Defringe_Magenta_Fuzziness = TAG_DNG_PVEXT_DEFRINGE_MAGENTA_AMOUNT, AfterMaker_Defringe_Magenta_Hue = TAG_DNG_PVEXT_DEFRINGE_MAGENTA_HUE,
        AfterMaker_Defringe_Magenta_Range = TAG_DNG_PVEXT_DEFRINGE_MAGENTA_RANGE, AfterMaker_Defringe_Switch = TAG_DNG_PVEXT_DEFRINGE_SWITCH, AfterMaker_DuoTone_Preset_Mode = TAG_DNG_PVEXT_DUO_TONE,
        AfterMaker_Exposure_Value_ColorPage = TAG_DNG_PVEXT_EXPOSURE_COLOR, AfterMaker_Exposure_Value_MonochromePage = TAG_DNG_PVEXT_EXPOSURE_MONOCHROME, AfterMaker_Film_Grain_Roughness = TAG_DNG_PVEXT_FILMGRAIN_ROUGHNESS,
        AfterMaker_Film_Grain_Size = TAG_DNG_PVEXT_FILMGRAIN_SIZE, AfterMaker_Film_Grain_Switch = TAG_DNG_PVEXT_FILMGRAIN_SWITCH, AfterMaker_Highlight_Corrrection = TAG_DNG_PVEXT_HIGHLIGHT_CORRECTION,
        AfterMaker_Highlight_Value_ColorPage = TAG_DNG_PVEXT_HIGHLIGHT_COLOR, AfterMaker_Highlight_Value_MonochromePage = TAG_DNG_PVEXT_HIGHLIGHT_MONOCHROME, AfterMaker_Luma_Noise_Value_ColorPage = TAG_DNG_PVEXT_LUMA_NOISE_COLOR,
        AfterMaker_Luma_Noise_Value_MonochromePage = TAG_DNG_PVEXT_LUMA_NOISE_MONOCHROME, AfterMaker_MT_Color_Value_1 = TAG_DNG_PVEXT_MONOCHROME_TONE_RED, AfterMaker_MT_Color_Value_2 = TAG_DNG_PVEXT_MONOCHROME_TONE_GREEN,
        AfterMaker_MT_Color_Value_3 = TAG_DNG_PVEXT_MONOCHROME_TONE_BLUE, AfterMaker_MT_Effect_Value = TAG_DNG_PVEXT_MONOCHROME_TONE_EFFECT_SLIDER, AfterMaker_MT_Tone_Preset_Mode = TAG_DNG_PVEXT_TORNING_COLORS_LABEL_STRING_MONOCHROME,
        AfterMaker_PV_Color_Residual = TAG_DNG_PVEXT_RESIDUAL_COLOR, AfterMaker_PV_Monochrome_Residual = TAG_DNG_PVEXT_RESIDUAL_MONOCHROME, AfterMaker_SC_Color_Switch = TAG_DNG_PVEXT_SHADING_CORRECTION_SWITCH_COLOR,
        AfterMaker_SC_Color_Value_B = TAG_DNG_PVEXT_SHADING_CORRECTION_BLUE_COLOR, AfterMaker_SC_Color_Value_R = TAG_DNG_PVEXT_SHADING_CORRECTION_RED_COLOR, AfterMaker_SC_Monochrome_Switch = TAG_DNG_PVEXT_SHADING_CORRECTION_SWITCH_MONOCHROME,
        AfterMaker_SC_Monochrome_Value_B = TAG_DNG_PVEXT_SHADING_CORRECTION_BLUE_MONOCHROME, AfterMaker_SC_Monochrome_Value_R = TAG_DNG_PVEXT_SHADING_CORRECTION_RED_MONOCHROME, AfterMaker_Saturation_Value_ColorPage = TAG_DNG_PVEXT_SATURATION_COLOR,
        AfterMaker_Shadow_Value_ColorPage = TAG_DNG_PVEXT_SHADOW_COLOR, AfterMaker_Shadow_Value_MonochromePage = TAG_DNG_PVEXT_SHADOW_MONOCHROME, AfterMaker_Sharpness_Value_ColorPage = TAG_DNG_PVEXT_SHARPNESS_COLOR,
        AfterMaker_Sharpness_Value_MonochromePage = TAG_DNG_PVEXT_SHARPNESS_MONOCHROME, AfterMaker_TCEditor_Color_Points = TAG_DNG_PVEXT_TONECURVE_EDITOR_POINTS_COLOR, AfterMaker_TCEditor_Color_String = TAG_DNG_PVEXT_TONECURVE_EDITOR_STRING_COLOR,
        AfterMaker_TCEditor_Mono_Points = TAG_DNG_PVEXT_TONECURVE_EDITOR_POINTS_MONOCHROME, AfterMaker_TCEditor_Mono_String = TAG_DNG_PVEXT_TONECURVE_EDITOR_STRING_MONOCHROME, AfterMaker_TC_Dark_Control_Value = TAG_DNG_PVEXT_TONECURVE_EDITOR_DARK_COLOR,
        AfterMaker_TC_Dark_Monochrome = TAG_DNG_PVEXT_TONECURVE_EDITOR_DARK_MONOCHROME, AfterMaker_TC_Highlight_Control_Value = TAG_DNG_PVEXT_TONECURVE_EDITOR_HIGHLIGHT_COLOR, AfterMaker_TC_Highlight_Monochrome = TAG_DNG_PVEXT_TONECURVE_EDITOR_HIGH_LIGHTMONOCHROME,
        AfterMaker_TC_Light_Control_Value = TAG_DNG_PVEXT_TONECURVE_EDITOR_LIGHT_COLOR, AfterMaker_TC_Light_Monochrome = TAG_DNG_PVEXT_TONECURVE_EDITOR_LIGHT_MONOCHROME, AfterMaker_TC_Mono_Range_0 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME,
        AfterMaker_TC_Mono_Range_1 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME, AfterMaker_TC_Mono_Range_2 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME, AfterMaker_TC_Mono_Range_3 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME,
        AfterMaker_TC_Mono_Range_4 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME, AfterMaker_TC_Range_0 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_1ST_COLOR, AfterMaker_TC_Range_1 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_2ND_COLOR,
        AfterMaker_TC_Range_2 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_3RD_COLOR, AfterMaker_TC_Range_3 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_4TH_COLOR, AfterMaker_TC_Range_4 = TAG_DNG_PVEXT_TONECURVE_EDITOR_SLIDER_5TH_COLOR,
        AfterMaker_TC_Shadow_Control_Value = TAG_DNG_PVEXT_TONECURVE_EDITOR_SHADOW_COLOR, AfterMaker_TC_Shadow_Monochrome = TAG_DNG_PVEXT_TONECURVE_EDITOR_SHADOW_MONOCHROME, AfterMaker_Trimming_Bottom = TAG_DNG_PVEXT_CROP_AREA_END_POS_Y,
        AfterMaker_Trimming_Left = TAG_DNG_PVEXT_CROP_AREA_START_POS_X, AfterMaker_Trimming_Right = TAG_DNG_PVEXT_CROP_AREA_END_POS_X, AfterMaker_Trimming_Top = TAG_DNG_PVEXT_CROP_AREA_START_POS_Y,
        AfterMaker_VC_Color_Control = TAG_DNG_PVEXT_VIGNETTING_MANUAL_AMOUNT_COLOR, AfterMaker_VC_Color_Radius = TAG_DNG_PVEXT_VIGNETTING_MANUAL_RADIUS_COLOR, AfterMaker_VC_Color_Switch = TAG_DNG_PVEXT_VIGNETTING_PROFILE_SWITCH_COLOR,
        AfterMaker_VC_Monochrome_Control = TAG_DNG_PVEXT_VIGNETTING_MANUAL_AMOUNT_MONOCHROME, AfterMaker_VC_Monochrome_Radius = TAG_DNG_PVEXT_VIGNETTING_MANUAL_RADIUS_MONOCHROME, AfterMaker_VC_Monochrome_Switch = TAG_DNG_PVEXT_VIGNETTING_PROFILE_SWITCH_MONOCHROME,
        AfterMaker_WB_Desc = TAG_DNG_PVEXT_WHITEBALANCE_PRESET, AfterMaker_WB_Value = TAG_DNG_PVEXT_WHITE_BALANCE_TEMPERATURE, AfterMaker_X3_Fill_Light_Value_ColorPage = TAG_DNG_PVEXT_X3FILLLIGHT_COLOR,
        AfterMaker_X3_Fill_Light_Value_MonochromePage = TAG_DNG_PVEXT_X3FILLLIGHT_MONOCHROME, CmIfdApex = TAG_APERTUREVALUE, CmIfdExposureInfo = TAG_EXPOSURETIME,
        CmIfdIMAGEUNIQUEID = TAG_IMAGEUNIQUEID, CmTagBodySerial = TAG_BODYSERIALNUMBER, CmTagDigitalZoomRatio = TAG_DIGITALZOOMRATIO,
        CmTagFNumber = TAG_FNUMBER, CmTagOrientation = TAG_ORIENTATION, ColorAberrationSwitch = TAG_COLORABERRATIONSWITCH,
        CustomBandingNoise = TAG_NOISEREDUCTIONBANDING, CustomChromaNoise = TAG_NOISEREDUCTIONCHROMA, CustomColorAberrationBlue = TAG_COLORABERRATIONMANUALBLUE,
        CustomColorAberrationProfile = TAG_COLORABERRATIONPROFILE, CustomColorAberrationRed = TAG_COLORABERRATIONMANUALRED, CustomColorAberrationSwitch = TAG_COLORABERRATIONSWITCH,
        CustomColorMixing = TAG_BWCOLORMIXING, CustomContrastColor = TAG_MAKE_CONTRAST, CustomDCCropping = TAG_CROP_ZOOM_RATIO,
        CustomDefringeGreenFuzziness = TAG_DEFRINGEGREENAMOUNT, CustomDefringeGreenHue = TAG_DEFRINGEGREENHUE, CustomDefringeGreenRange = TAG_DEFRINGEGREENRANGE,
        CustomDefringeMagentaFuzziness = TAG_DEFRINGEMAGENTAAMOUNT, CustomDefringeMagentaHue = TAG_DEFRINGEMAGENTAHUE, CustomDefringeMagentaRange = TAG_DEFRINGEMAGENTARANGE,
        CustomDefringeSwitch = TAG_DEFRINGECOLLECTIONSWITCH, CustomExposureColor = TAG_EXPOSUREADJUSTMENT, CustomFilmGrainRoughness = TAG_BWFILMGRAINROUGHNESS,
        CustomFilmGrainSize = TAG_BWFILMGRAINSIZE, CustomFilmGrainSwitch = TAG_BWFILMGRAINSWITCH, CustomFlashExposure = TAG_FLASHEXPCOMP,
        CustomFocusDNG = TAG_FOCUSMODE, CustomHighlightColor = TAG_HIGHLIGHT, CustomHighlightCorrection = TAG_HIGHLIGHTBLENDLEVEL,
        CustomInCameraToneControl = TAG_TONE_CONTROL, CustomLumaNoise = TAG_NOISEREDUCTIONLUMA, CustomMonochromeTone = TAG_MONOTORNING,
        CustomResidualNoiseColor = TAG_NOISEREDUCTIONRESIDUAL, CustomSaturationColor = TAG_MAKE_SATURATION, CustomSensorModel = TAG_SENSORID,
        CustomShadowColor = TAG_SHADOW, CustomSharpnessColor = TAG_MAKE_SHARPNESS, CustomSoftwareProcessVersion = TAG_PROCESS_VERSION,
        CustomVignettingEffectAmount = TAG_BWVIGNETTINGADJUST, CustomVignettingEffectMidpoint = TAG_BWVIGNETTINGPOSITION, CustomVignettingEffectSwitch = TAG_BWVIGNETTINGSWITCH,
        CustomWhiteBalance = TAG_WHITEBALANCEMODE, CustomX3FillLightColor = TAG_FILLLIGHT, DIFFRACTIONCORRECTIONMONOSWITCH_TAG = TAG_DIFFRACTION_SWITCH_MONOCHROME,
        DIFFRACTIONCORRECTIONSWITCH_TAG = TAG_DIFFRACTION_SWITCH_COLOR, DIGITALDISTORTIONPROCESSINGSWITCH_TAG = TAG_DISTORTION_PROFILE_SWITCH_COLOR, DIGITALVIGNETTINGCORRECTIONPROCESSINGSWITCH_TAG = TAG_VIGNETTING_PROFILE_SWITCH_COLOR,
        DPQ_WbParameter = TAG_WHITEBALANCEMODE, DiffractionSwitchColor = TAG_DIFFRACTION_SWITCH_COLOR, DiffractionSwitchMonochrome = TAG_DIFFRACTION_SWITCH_MONOCHROME,
        DistortionProfileSwitchColor = TAG_DISTORTION_PROFILE_SWITCH_COLOR, DistortionProfileSwitchMonochrome = TAG_DISTORTION_PROFILE_SWITCH_MONOCHROME, DortanexIfdApexAtCapture = TAG_PROP_AP_DESC,
        DortanexIfdBurstAtCapture = TAG_PROP_BURST, DortanexIfdCameraModelName = TAG_PROP_CAMMODEL, DortanexIfdCameraRotation = TAG_PROP_ROTATION,
        DortanexIfdColorAtCapture = TAG_PROP_CM_DESC, DortanexIfdColorMode = TAG_COLORMODE, DortanexIfdContShootingAtCapture = TAG_PROP_DRIVE,
        DortanexIfdExposure = TAG_EXPOSURETIME, DortanexIfdExposureAtCapture = TAG_PROP_SH_DESC, DortanexIfdExposureBiasAtCapture = TAG_PROP_EXPCOMP,
        DortanexIfdFEV = TAG_PROP_FLASHEXPCOMP, DortanexIfdFNumberAtCapture = TAG_PROP_APERTURE, DortanexIfdFlashAtCapture = TAG_FLASH,
        DortanexIfdFlashExposureCompensation = TAG_FLASHEXPCOMP, DortanexIfdFocalLenAtCapture = TAG_PROP_FLENGTH, DortanexIfdFocusModeAtCapture = TAG_PROP_FOCUS,
        DortanexIfdIMAGEUNIQUEID = TAG_IMAGEUNIQUEID, DortanexIfdISOSpeedAtCapture = TAG_PROP_ISO, DortanexIfdWBAtCapture = TAG_PROP_WB_DESC,
        DortanexIfdWBMode = TAG_WHITEBALANCEMODE, DortanexRaw_FileTagProcessVersion = TAG_PROCESS_VERSION, EMTAGID_ASPECTRATIO = TAG_ASPECTRATIO,
        EMTAGID_ASPECTRATIOCROP = TAG_CROP_ZOOM_RATIO, EMTAGID_ASPECT_RATIO = TAG_DNG_PVSPP_ASPECT_RATIO, EMTAGID_BANDINGNOISEREMOVAL = TAG_DNG_PVSPP_BANDING_NOISE_COLOR,
        EMTAGID_CA = TAG_DNG_PVSPP_COLOR_ABERRATION_SWITCH, EMTAGID_CA2D_BLUE = TAG_DNG_PVSPP_COLOR_ABERRATION_BLUE, EMTAGID_CA2D_RED = TAG_DNG_PVSPP_COLOR_ABERRATION_RED,
        EMTAGID_CAPROFILECONTROL = TAG_DNG_PVSPP_COLOR_ABERRATION_PROFILE, EMTAGID_CAPROFILEMANULCONTROL = TAG_DNG_PVSPP_COLOR_ABERRATION_CONTROL, EMTAGID_CHROMANOISEREMOVAL = TAG_DNG_PVSPP_CHROMA_NOISE_COLOR,
        EMTAGID_COLORMODE_EFFECT_SLIDER = TAG_DNG_PVSPP_COLOR_MODE_EFFECT_SLIDER, EMTAGID_COLOR_ADJUST_BLUE = TAG_DNG_PVSPP_COLOR_ADJUST_BLUE, EMTAGID_COLOR_ADJUST_GREEN = TAG_DNG_PVSPP_COLOR_ADJUST_GREEN,
        EMTAGID_COLOR_ADJUST_RED = TAG_DNG_PVSPP_COLOR_ADJUST_RED, EMTAGID_COLOR_HP_CORRECTION = TAG_SPP_HPC_SW, EMTAGID_COLOR_MODE = TAG_DNG_PVSPP_COLOR_MODE,
        EMTAGID_CONTRAST = TAG_DNG_PVSPP_CONTRAST_COLOR, EMTAGID_DARK_CURVE = TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_COLOR, EMTAGID_DEFRINGE_SWITCH = TAG_DNG_PVSPP_DEFRINGE_SWITCH,
        EMTAGID_DF_GREEN_FUZZINESS = TAG_DNG_PVSPP_DEFRINGE_GREEN_AMOUNT, EMTAGID_DF_GREEN_HUE = TAG_DNG_PVSPP_DEFRINGE_GREEN_HUE, EMTAGID_DF_GREEN_RANGE = TAG_DNG_PVSPP_DEFRINGE_GREEN_RANGE,
        EMTAGID_DF_MAGENTA_FUZZINESS = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_AMOUNT, EMTAGID_DF_MAGENTA_HUE = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_HUE, EMTAGID_DF_MAGENTA_RANGE = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_RANGE,
        EMTAGID_DIFFRACTIONSWITCH = TAG_DNG_PVSPP_DIFFRACTION_SWITCH_COLOR, EMTAGID_DISTORTIONPROFILECONTROL = TAG_DNG_PVSPP_DISTORTION_PROFILE_CONTROL_COLOR, EMTAGID_DISTORTIONPROFILESWITCH = TAG_DNG_PVSPP_DISTORTION_PROFILE_SWITCH_COLOR,
        EMTAGID_DUO_TONE = TAG_DNG_PVSPP_DUO_TONE, EMTAGID_EXPOSURE = TAG_DNG_PVSPP_EXPOSURE_COLOR, EMTAGID_FILLLIGHT = TAG_DNG_PVSPP_X3FILLLIGHT_COLOR,
        EMTAGID_GC_REMOVAL = TAG_SPP_GHOST_CRRECTION_COLOR, EMTAGID_HIGHLIGHT = TAG_DNG_PVSPP_HIGHLIGHT_COLOR, EMTAGID_HIGHLIGHT_CORRECTION = TAG_DNG_PVSPP_HIGHLIGHT_CORRECTION,
        EMTAGID_HIGHLIGHT_CURVE = TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_COLOR, EMTAGID_LIGHT_CURVE = TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_COLOR, EMTAGID_LUMINANCENOISEREMOVAL = TAG_DNG_PVSPP_LUMA_NOISE_COLOR,
        EMTAGID_RESIDUAL_COLOR_NR = TAG_DNG_PVSPP_RESIDUAL_COLOR, EMTAGID_SATURATION = TAG_DNG_PVSPP_SATURATION_COLOR, EMTAGID_SHADINGCORRECTIONSWITCH = TAG_DNG_PVSPP_SHADING_CORRECTION_SWITCH_COLOR,
        EMTAGID_SHADINGCORRECTION_BLUE = TAG_DNG_PVSPP_SHADING_CORRECTION_BLUE_COLOR, EMTAGID_SHADINGCORRECTION_RED = TAG_DNG_PVSPP_SHADING_CORRECTION_RED_COLOR, EMTAGID_SHADOW = TAG_DNG_PVSPP_SHADOW_COLOR,
        EMTAGID_SHADOW_CURVE = TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_COLOR, EMTAGID_SHARPNESS = TAG_DNG_PVSPP_SHARPNESS_COLOR, EMTAGID_TONECURVEEDITORSELECTTYPE = TAG_DNG_PVSPP_TONECURVE_EDITOR_STRING_COLOR,
        EMTAGID_TONECURVEEDITOR_RANGE_SLIDER1 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_COLOR, EMTAGID_TONECURVEEDITOR_RANGE_SLIDER2 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_COLOR, EMTAGID_TONECURVEEDITOR_RANGE_SLIDER3 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_COLOR,
        EMTAGID_TONECURVEEDITOR_RANGE_SLIDER4 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_COLOR, EMTAGID_TONECURVEEDITOR_RANGE_SLIDER5 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_COLOR, EMTAGID_TRIMMING_AREA = TAG_DNG_PVSPP_CROP_AREA,
        EMTAGID_VIGNETTINGMANUALAMOUNT = TAG_DNG_PVSPP_VIGNETTING_MANUAL_AMOUNT_COLOR, EMTAGID_VIGNETTINGMANUALRADIUS = TAG_DNG_PVSPP_VIGNETTING_MANUAL_RADIUS_COLOR, EMTAGID_VIGNETTINGPROFILECONTROL = TAG_DNG_PVSPP_VIGNETTING_PROFILE_SWITCH_COLOR,
        EMTAGID_WHITE_BALANCE = TAG_DNG_PVSPP_WHITE_BALANCE_TEMPERATURE, EMTAGID_WHITE_BALANCE_MODE = TAG_DNG_PVSPP_WHITE_BALANCE_PRESET, EM_TAG_SPPA_MONOCHROME_ASPECT_RATIO_COORDINATE = TAG_DNG_PVSPP_ASPECT_RATIO,
        EM_TAG_SPPA_MONOCHROME_BANDING_NOISE = TAG_DNG_PVSPP_BANDING_NOISE_MONOCHROME, EM_TAG_SPPA_MONOCHROME_BASE_CONTRAST = TAG_DNG_PVSPP_CONTRAST_MONOCHROME, EM_TAG_SPPA_MONOCHROME_BASE_EXPOSURE = TAG_DNG_PVSPP_EXPOSURE_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_BASE_HIGHLIGHT = TAG_DNG_PVSPP_HIGHLIGHT_MONOCHROME, EM_TAG_SPPA_MONOCHROME_BASE_SHADOW = TAG_DNG_PVSPP_SHADOW_MONOCHROME, EM_TAG_SPPA_MONOCHROME_BASE_SHARPNESS = TAG_DNG_PVSPP_SHARPNESS_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_B = TAG_DNG_PVSPP_COLOR_MIXING_BLUE, EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_G = TAG_DNG_PVSPP_COLOR_MIXING_GREEN, EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_R = TAG_DNG_PVSPP_COLOR_MIXING_RED,
        EM_TAG_SPPA_MONOCHROME_DIFFRACTION_PROFILE_POSITION = TAG_DNG_PVSPP_DIFFRACTION_SWITCH_MONOCHROME, EM_TAG_SPPA_MONOCHROME_DISTORTION_PROFILE_CONTROL = TAG_DNG_PVSPP_DISTORTION_PROFILE_CONTROL_MONOCHROME, EM_TAG_SPPA_MONOCHROME_DISTORTION_PROFILE_SWITCH = TAG_DNG_PVSPP_DISTORTION_PROFILE_SWITCH_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_ROUGHNESS = TAG_DNG_PVSPP_FILM_GRAIN_ROUGHNESS, EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SIZE = TAG_DNG_PVSPP_FILM_GRAIN_SIZE, EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SWITCH = TAG_DNG_PVSPP_FILM_GRAIN_SWITCH,
        EM_TAG_SPPA_MONOCHROME_HOT_PIXEL_CORRECTION = TAG_SPP_BW_HPC_SW, EM_TAG_SPPA_MONOCHROME_LUMA_NOISE = TAG_DNG_PVSPP_LUMA_NOISE_MONOCHROME, EM_TAG_SPPA_MONOCHROME_RANGE_FINE_ADJ = TAG_DNG_PVSPP_MONOCHROME_TONE_EFFECT_SLIDER,
        EM_TAG_SPPA_MONOCHROME_RESIDUAL_COLOR = TAG_DNG_PVSPP_RESIDUAL_MONOCHROME, EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_SWITCH = TAG_DNG_PVSPP_SHADING_CORRECTION_SWITCH_MONOCHROME, EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_VALUE_B = TAG_DNG_PVSPP_SHADING_CORRECTION_BLUE_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_VALUE_R = TAG_DNG_PVSPP_SHADING_CORRECTION_RED_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_DARK = TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_HIGHLIGHT = TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_LIGHT = TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_PRESET_TONE = TAG_DNG_PVSPP_TORNING_COLORS_LABEL_STRING_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER1 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER2 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER3 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER4 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER5 = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_SHADOW = TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_MONOCHROME, EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_STRING = TAG_DNG_PVSPP_TONECURVE_EDITOR_STRING_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_TONE_B = TAG_DNG_PVSPP_MONOCHROME_TONE_BLUE, EM_TAG_SPPA_MONOCHROME_TONE_G = TAG_DNG_PVSPP_MONOCHROME_TONE_GREEN, EM_TAG_SPPA_MONOCHROME_TONE_R = TAG_DNG_PVSPP_MONOCHROME_TONE_RED,
        EM_TAG_SPPA_MONOCHROME_TRIMMING_SETTING = TAG_DNG_PVSPP_CROP_AREA, EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_AMOUNT = TAG_SPP_BW_VIGNETTING_ADJUST, EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_MIDPOINT = TAG_SPP_BW_VIGNETTING_POSITION,
        EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_SWITCH = TAG_SPP_BW_VIGNETTING_SW, EM_TAG_SPPA_MONOCHROME_VIGNETTING_MANUAL_AMOUNT = TAG_DNG_PVSPP_VIGNETTING_MANUAL_AMOUNT_MONOCHROME, EM_TAG_SPPA_MONOCHROME_VIGNETTING_MANUAL_RADIUS = TAG_DNG_PVSPP_VIGNETTING_MANUAL_RADIUS_MONOCHROME,
        EM_TAG_SPPA_MONOCHROME_VIGNETTING_PROFILE_SWITCH = TAG_DNG_PVSPP_VIGNETTING_PROFILE_SWITCH_MONOCHROME, EM_TAG_SPPA_MONOCHROME_X3_FILL_LIGHT = TAG_DNG_PVSPP_X3FILLLIGHT_MONOCHROME, EXIF_ExposureBiasValue = TAG_EXPOSUREBIASVALUE,
        EXIF_ExposureTime = TAG_EXPOSURETIME, EXIF_FNumber = TAG_FNUMBER, EXIF_FlashValue = TAG_FLASH,
        EXIF_FocalLength = TAG_FOCALLENGTH, EXIF_ImageUniqueID = TAG_IMAGEUNIQUEID, EXIF_IsoSpeed = TAG_PHOTOGRAPICSENSITIVITY,
        EXIF_ObjectDistance = TAG_SUBJECTDISTANCE, EXIF_ShutterSpeed = TAG_SHUTTERSPEEDVALUE, EXIF_TAG_ORIENTATION = TAG_ORIENTATION,
        EXIF_WhiteBalance = TAG_WHITEBALANCE, EXPOSURE_BIAS_X3F = TAG_PROP_EXPCOMP, E_DEPTH_REFLECTION_TIFFTAG_ORIENTATION = TAG_ORIENTATION,
        E_TAG_BRIGHTNESS_VALUE = TAG_BRIGHTNESSVALUE, E_TAG_COLOR_MODE = TAG_COLORMODE, E_TAG_COLOR_SPACE = TAG_PROP_COLORSPACE,
        E_TAG_COLOR_SPACE_INFO = TAG_MAKERCOLORSPACE, E_TAG_EXPOSURE_BIAS_VALUE = TAG_EXPOSUREBIASVALUE, E_TAG_EXPOSURE_TIME = TAG_EXPOSURETIME,
        E_TAG_FIRMWARE = TAG_CAMERAFIRMWAREVERSION, E_TAG_FLASH = TAG_FLASH, E_TAG_FLASH_EXPOSURE_COMP = TAG_FLASHEXPCOMP,
        E_TAG_FNUMBER = TAG_FNUMBER, E_TAG_FOCAL_LENGTH = TAG_FOCALLENGTH, E_TAG_FOCUS_MODE = TAG_FOCUSMODE,
        E_TAG_IMAGE_RESOLUTION_MODE = TAG_PICTUREQUALITYMODE, E_TAG_IMAGE_UNIQUE_ID = TAG_IMAGEUNIQUEID, E_TAG_ISO = TAG_PHOTOGRAPICSENSITIVITY,
        E_TAG_ORIENTATION = TAG_ORIENTATION, E_TAG_SENSOR_MODEL = TAG_SENSORID, E_TAG_SUBJECT_DISTANCE = TAG_SUBJECTDISTANCE,
        E_TAG_WHITE_BALANCE = TAG_WHITEBALANCE, ImageLength = TAG_IMAGEHEIGHT, ImageWidth = TAG_IMAGEWIDTH,
        LATERALCHROMATICABERRATIONEFFECTSWITCH_TAG = TAG_COLORABERRATIONSWITCH, MONODISTORTIONPROCESSINGSWITCH_TAG = TAG_DISTORTION_PROFILE_SWITCH_MONOCHROME, MONOVIGNETTINGCORRECTIONPROCESSINGSWITCH_TAG = TAG_VIGNETTING_PROFILE_SWITCH_MONOCHROME,
        Orientation = TAG_ORIENTATION, PP_AspectRatio = TAG_ASPECTRATIO, PP_Balance = TAG_COLORADJUSTMENT,
        PP_BandingNoiseColor = TAG_NOISEREDUCTIONBANDING, PP_ChromaNoiseColor = TAG_NOISEREDUCTIONCHROMA, PP_ColorAberrationBlue = TAG_COLORABERRATIONMANUALBLUE,
        PP_ColorAberrationControl = TAG_COLOR_ABERRATION_CONTROL, PP_ColorAberrationProfile = TAG_COLORABERRATIONPROFILE, PP_ColorAberrationRed = TAG_COLORABERRATIONMANUALRED,
        PP_ColorAberrationSwitch = TAG_COLORABERRATIONSWITCH, PP_ColorHPCorrectionSwitch = TAG_HIGHLIGHTPIXCELSWITCH, PP_ColorMixing = TAG_BWCOLORMIXING,
        PP_ColorMode = TAG_COLORMODE, PP_ColorModeEffectSlider = TAG_COLOR_MODE_EFFECT_SLIDER, PP_ContrastColor = TAG_MAKE_CONTRAST,
        PP_DefringeGreenFuzziness = TAG_DEFRINGEGREENAMOUNT, PP_DefringeGreenHue = TAG_DEFRINGEGREENHUE, PP_DefringeGreenRange = TAG_DEFRINGEGREENRANGE,
        PP_DefringeMagentaFuzziness = TAG_DEFRINGEMAGENTAAMOUNT, PP_DefringeMagentaHue = TAG_DEFRINGEMAGENTAHUE, PP_DefringeMagentaRange = TAG_DEFRINGEMAGENTARANGE,
        PP_DefringeSwitch = TAG_DEFRINGECOLLECTIONSWITCH, PP_DiffractionColor = TAG_DIFFRACTION_SWITCH_COLOR, PP_DistortionProfileColor = TAG_DISTORTION_PROFILE_SWITCH_COLOR,
        PP_DistortionProfileControlColor = TAG_DISTORTION_PROFILE_CONTROL_COLOR, PP_ExposureColor = TAG_EXPOSUREADJUSTMENT, PP_FilmGrain = TAG_BWFILMGRAINSWITCH,
        PP_FilmGrainRoughness = TAG_BWFILMGRAINROUGHNESS, PP_FilmGrainSize = TAG_BWFILMGRAINSIZE, PP_GCRemoval = TAG_GHOSTCOLORREMOV,
        PP_HighlightColor = TAG_HIGHLIGHT, PP_HighlightCorrection = TAG_HIGHLIGHTBLENDLEVEL, PP_LumaNoiseColor = TAG_NOISEREDUCTIONLUMA,
        PP_MonochromeTone = TAG_MONOTORNING, PP_MonochromeToneEffectSlider = TAG_BW_TONING_EFFECT_SLIDER, PP_ProcessParameterColor = TAG_PPSETTINGMODE,
        PP_ResidualColor = TAG_NOISEREDUCTIONRESIDUAL, PP_SaturationColor = TAG_MAKE_SATURATION, PP_ShadingCorrectionBlueColor = TAG_SHADING_CORRECTION_BLUE_COLOR,
        PP_ShadingCorrectionColor = TAG_SHADING_CORRECTION_SWITCH_COLOR, PP_ShadingCorrectionRedColor = TAG_SHADING_CORRECTION_RED_COLOR, PP_ShadowColor = TAG_SHADOW,
        PP_SharpnessColor = TAG_MAKE_SHARPNESS, PP_ToneCurveEditorDark = TAG_TONECURVE_DARK, PP_ToneCurveEditorHighlight = TAG_TONECURVE_HIGHLIGHT,
        PP_ToneCurveEditorLight = TAG_TONECURVE_LIGHT, PP_ToneCurveEditorPreset = TAG_TONECURVE_EDITOR_STRING_COLOR, PP_ToneCurveEditorPresetMonochrome = TAG_TONECURVE_EDITOR_STRING_MONOCHROME,
        PP_ToneCurveEditorRangeSlider1st = TAG_TONECURVE_1ST_RANGE, PP_ToneCurveEditorRangeSlider2nd = TAG_TONECURVE_2ND_RANGE, PP_ToneCurveEditorRangeSlider3rd = TAG_TONECURVE_3RD_RANGE,
        PP_ToneCurveEditorRangeSlider4th = TAG_TONECURVE_4TH_RANGE, PP_ToneCurveEditorRangeSlider5th = TAG_TONECURVE_5TH_RANGE, PP_ToneCurveEditorShadow = TAG_TONECURVE_SHADOW,
        PP_VignettingEffect = TAG_BWVIGNETTINGSWITCH, PP_VignettingEffectAmount = TAG_BWVIGNETTINGADJUST, PP_VignettingEffectMidpoint = TAG_BWVIGNETTINGPOSITION,
        PP_VignettingManualAmountColor = TAG_VIGNETTING_MANUAL_AMOUNT_COLOR, PP_VignettingManualRadiusColor = TAG_VIGNETTING_MANUAL_RADIUS_COLOR, PP_VignettingProfileColor = TAG_VIGNETTING_PROFILE_SWITCH_COLOR,
        PP_X3FillLightColor = TAG_FILLLIGHT, SE_BANDING_NOISE_MONO_TAG = TAG_DNG_PVSPP_BANDING_NOISE_MONOCHROME, SE_BANDING_NOISE_TAG = TAG_DNG_PVSPP_BANDING_NOISE_COLOR,
        SE_CHROMA_NOISE_TAG = TAG_DNG_PVSPP_CHROMA_NOISE_COLOR, SE_COLOR_ABERRATION_BLUE = TAG_DNG_PVSPP_COLOR_ABERRATION_BLUE, SE_COLOR_ABERRATION_PROFILE = TAG_DNG_PVSPP_COLOR_ABERRATION_PROFILE,
        SE_COLOR_ABERRATION_RED = TAG_DNG_PVSPP_COLOR_ABERRATION_RED, SE_COLOR_ABERRATION_SWITCH = TAG_DNG_PVSPP_COLOR_ABERRATION_SWITCH, SE_COLOR_GRAY_REGI_ADJUST_TAG = TAG_SPP_GHOST_CRRECTION_COLOR,
        SE_COLOR_MIXING_BLUE = TAG_DNG_PVSPP_COLOR_MIXING_BLUE, SE_COLOR_MIXING_GREEN = TAG_DNG_PVSPP_COLOR_MIXING_GREEN, SE_COLOR_MIXING_RED = TAG_DNG_PVSPP_COLOR_MIXING_RED,
        SE_COLOR_MODE_EFFECT_TAG = TAG_DNG_PVSPP_COLOR_MODE_EFFECT_SLIDER, SE_COLOR_MODE_TAG = TAG_DNG_PVSPP_COLOR_MODE, SE_CONTRAST_COLOR_TAG = TAG_DNG_PVSPP_CONTRAST_COLOR,
        SE_CONTRAST_TAG = TAG_DNG_PVSPP_CONTRAST_MONOCHROME, SE_DC_TRIMMING_EFFECT_TAG = TAG_DNG_PVSPP_CROP_AREA, SE_DEFRINGE_GREEN_FUZZINESS = TAG_DNG_PVSPP_DEFRINGE_GREEN_AMOUNT,
        SE_DEFRINGE_GREEN_HUE = TAG_DNG_PVSPP_DEFRINGE_GREEN_HUE, SE_DEFRINGE_GREEN_RANGE = TAG_DNG_PVSPP_DEFRINGE_GREEN_RANGE, SE_DEFRINGE_MAGENTA_FUZZINESS = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_AMOUNT,
        SE_DEFRINGE_MAGENTA_HUE = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_HUE, SE_DEFRINGE_MAGENTA_RANGE = TAG_DNG_PVSPP_DEFRINGE_MAGENTA_RANGE, SE_DEFRINGE_SWITCH = TAG_DNG_PVSPP_DEFRINGE_SWITCH,
        SE_Demosaicing_Residual_Color_TAG = TAG_DNG_PVSPP_RESIDUAL_COLOR, SE_Demosaicing_Residual_Monochrome_TAG = TAG_DNG_PVSPP_RESIDUAL_MONOCHROME, SE_EXPOSURE_COLOR_TAG = TAG_DNG_PVSPP_EXPOSURE_COLOR,
        SE_EXPOSURE_TAG = TAG_DNG_PVSPP_EXPOSURE_MONOCHROME, SE_FILMGRAIN_ROUGHNESS = TAG_DNG_PVSPP_FILM_GRAIN_ROUGHNESS, SE_FILMGRAIN_SIZE = TAG_DNG_PVSPP_FILM_GRAIN_SIZE,
        SE_FILMGRAIN_SWITCH = TAG_DNG_PVSPP_FILM_GRAIN_SWITCH, SE_HIGHLIGHT_COLOR_TAG = TAG_DNG_PVSPP_HIGHLIGHT_COLOR, SE_HIGHLIGHT_CORRECTION_TAG = TAG_DNG_PVSPP_HIGHLIGHT_CORRECTION,
        SE_HIGHLIGHT_TAG = TAG_DNG_PVSPP_HIGHLIGHT_MONOCHROME, SE_LUMA_NOISE_MONO_TAG = TAG_DNG_PVSPP_LUMA_NOISE_MONOCHROME, SE_LUMA_NOISE_TAG = TAG_DNG_PVSPP_LUMA_NOISE_COLOR,
        SE_MONOTONE_BLUE = TAG_DNG_PVSPP_MONOCHROME_TONE_BLUE, SE_MONOTONE_GREEN = TAG_DNG_PVSPP_MONOCHROME_TONE_GREEN, SE_MONOTONE_RED = TAG_DNG_PVSPP_MONOCHROME_TONE_RED,
        SE_PARAMETRIC_CORRECT_SWITCH_MONO_TAG = TAG_SPP_BW_HPC_SW, SE_PARAMETRIC_CORRECT_SWITCH_TAG = TAG_SPP_HPC_SW, SE_SATURATION_COLOR_TAG = TAG_DNG_PVSPP_SATURATION_COLOR,
        SE_SHADOW_COLOR_TAG = TAG_DNG_PVSPP_SHADOW_COLOR, SE_SHADOW_TAG = TAG_DNG_PVSPP_SHADOW_MONOCHROME, SE_SHARPNESS_COLOR_TAG = TAG_DNG_PVSPP_SHARPNESS_COLOR,
        SE_SHARPNESS_TAG = TAG_DNG_PVSPP_SHARPNESS_MONOCHROME, SE_TONE_CURVE_EDITOR_DARK_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_MONOCHROME, SE_TONE_CURVE_EDITOR_DARK_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_DARK_COLOR,
        SE_TONE_CURVE_EDITOR_HIGHLIGHTS_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_MONOCHROME, SE_TONE_CURVE_EDITOR_HIGHLIGHTS_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_HIGHLIGHT_COLOR, SE_TONE_CURVE_EDITOR_LIGHT_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_MONOCHROME,
        SE_TONE_CURVE_EDITOR_LIGHT_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_LIGHT_COLOR, SE_TONE_CURVE_EDITOR_SHADOWS_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_MONOCHROME, SE_TONE_CURVE_EDITOR_SHADOWS_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SHADOW_COLOR,
        SE_TONE_CURVE_RANGE_SLIDER_DARK_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_MONOCHROME, SE_TONE_CURVE_RANGE_SLIDER_DARK_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_2ND_COLOR, SE_TONE_CURVE_RANGE_SLIDER_HIGHLIGHT_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_MONOCHROME,
        SE_TONE_CURVE_RANGE_SLIDER_HIGHLIGHT_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_4TH_COLOR, SE_TONE_CURVE_RANGE_SLIDER_LIGHT_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_MONOCHROME, SE_TONE_CURVE_RANGE_SLIDER_LIGHT_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_3RD_COLOR,
        SE_TONE_CURVE_RANGE_SLIDER_SHADOW_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_MONOCHROME, SE_TONE_CURVE_RANGE_SLIDER_SHADOW_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_1ST_COLOR, SE_TONE_CURVE_RANGE_SLIDER_SUBLIME_MONO_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_MONOCHROME,
        SE_TONE_CURVE_RANGE_SLIDER_SUBLIME_TAG = TAG_DNG_PVSPP_TONECURVE_EDITOR_SLIDER_5TH_COLOR, SE_VIGNETTING_AMOUNT = TAG_SPP_BW_VIGNETTING_ADJUST, SE_VIGNETTING_MIDPOINT = TAG_SPP_BW_VIGNETTING_POSITION,
        SE_VIGNETTING_SWITCH = TAG_SPP_BW_VIGNETTING_SW, SE_WHITE_BALANCE_SETTING_BLUE = TAG_DNG_PVSPP_COLOR_ADJUST_BLUE, SE_WHITE_BALANCE_SETTING_GREEN = TAG_DNG_PVSPP_COLOR_ADJUST_GREEN,
        SE_WHITE_BALANCE_SETTING_PRESET = TAG_DNG_PVSPP_WHITE_BALANCE_PRESET, SE_WHITE_BALANCE_SETTING_RED = TAG_DNG_PVSPP_COLOR_ADJUST_RED, SE_WHITE_BALANCE_SETTING_TEMPERATURE = TAG_DNG_PVSPP_WHITE_BALANCE_TEMPERATURE,
        SE_X3_FILL_LIGHT_COLOR_TAG = TAG_DNG_PVSPP_X3FILLLIGHT_COLOR, SE_X3_FILL_LIGHT_TAG = TAG_DNG_PVSPP_X3FILLLIGHT_MONOCHROME, SHADINGCORRECTIONSWITCH_MONOCHROME_TAG = TAG_SHADING_CORRECTION_SWITCH_MONOCHROME,
        SHADINGCORRECTIONSWITCH_TAG = TAG_SHADING_CORRECTION_SWITCH_COLOR, SS_ExposureTime = TAG_PROP_EXPTIME, ShadingCorrectionSwitchColor = TAG_SHADING_CORRECTION_SWITCH_COLOR,
        ShadingCorrectionSwitchMonochrome = TAG_SHADING_CORRECTION_SWITCH_MONOCHROME, TAG_ASPECT_RATIO_SETTING = TAG_ASPECTRATIO, TAG_COLOR_MODE_DORTANEX = TAG_COLORMODEDESC,
        TAG_WB_PRESET_DORTANEX = TAG_WHITEBALANCEDESC, TAG_X3F_CHROMANR = TAG_V4HEAD_CHROMA_NOISE_REDUC_LVL, TAG_X3F_COLOR_ADJUST_B = TAG_V4HEAD_COLOR_ADJUST_BLUE,
        TAG_X3F_COLOR_ADJUST_G = TAG_V4HEAD_COLOR_ADJUST_GREEN, TAG_X3F_COLOR_ADJUST_R = TAG_V4HEAD_COLOR_ADJUST_RED, TAG_X3F_COLOR_MODE = TAG_V4HEAD_COLOR_MODE,
        TAG_X3F_CONTRAST_COLOR = TAG_V4HEAD_CONTRAST_ADJUST, TAG_X3F_CONTRAST_MONO = TAG_V4HEAD_BW_CONTRAST_ADJUST, TAG_X3F_EXPOSURE_ADJ = TAG_TONECURVE_SHADOW,
        TAG_X3F_EXPOSURE_COLOR = TAG_V4HEAD_EXPOSURE_ADJUST, TAG_X3F_EXPOSURE_MONO = TAG_V4HEAD_BW_EXPOSURE_ADJUST, TAG_X3F_FILLLIGHT_COLOR = TAG_V4HEAD_X3_FILL_LIGHT_ADJUST,
        TAG_X3F_FILLLIGHT_MONO = TAG_V4HEAD_BW_X3_FILL_LIGHT_ADJUST, TAG_X3F_FREQUENCY_ADJ = TAG_TONECURVE_LIGHT, TAG_X3F_FRINGE_SWITCH = TAG_V4HEAD_DEFRINGE_CORREC_SW,
        TAG_X3F_GC_REMOVAL_COLOR = TAG_V4HEAD_GHOST_CRRECTION_COLOR, TAG_X3F_GREENHUE = TAG_V4HEAD_DEFRINGE_GREEN_HUE, TAG_X3F_GREEN_FUZZINESS = TAG_V4HEAD_DEFRINGE_GREEN_FUZZINESS,
        TAG_X3F_GREEN_RANGE = TAG_V4HEAD_DEFRINGE_GREEN_HUE_RANGE, TAG_X3F_HIGHLIGHT_COLOR = TAG_V4HEAD_HIGHLIGHT_ADJUST, TAG_X3F_HIGHLIGHT_CORRECTION = TAG_V4HEAD_HIGHLIGHT_BLEND_LVL,
        TAG_X3F_HIGHLIGHT_MONO = TAG_V4HEAD_BW_HIGHLIGHT_ADJUST, TAG_X3F_HP_COLOR = TAG_V4HEAD_HPC_SW, TAG_X3F_HP_MONO = TAG_V4HEAD_BW_HPC_SW,
        TAG_X3F_LUMANR = TAG_V4HEAD_LUMA_NOISE_REDUCTION_LVL, TAG_X3F_LUMA_MONO = TAG_V4HEAD_BW_LUMA_NOISE_REDUC_LVL, TAG_X3F_MAGENTAHUE = TAG_V4HEAD_DEFRINGE_MAGENT_HUE,
        TAG_X3F_MAGENTA_FUZZINESS = TAG_V4HEAD_DEFRINGE_MAGENT_FUZZINESS, TAG_X3F_MAGENTA_RANGE = TAG_V4HEAD_DEFRINGE_MAGENT_HUE_RANGE, TAG_X3F_MIX_B = TAG_V4HEAD_BW_COLOR_MIXING_BLUE,
        TAG_X3F_MIX_G = TAG_V4HEAD_BW_COLOR_MIXING_GREEN, TAG_X3F_MIX_R = TAG_V4HEAD_BW_COLOR_MIXING_RED, TAG_X3F_MONODUO_PRESET = TAG_DUOTONE_ID,
        TAG_X3F_MONO_TONE_B = TAG_V4HEAD_BW_TONING_COLORS_BLUE, TAG_X3F_MONO_TONE_G = TAG_V4HEAD_BW_TONING_COLORS_GREEN, TAG_X3F_MONO_TONE_R = TAG_V4HEAD_BW_TONING_COLORS_RED,
        TAG_X3F_RESIDUAL_COLOR = TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_COLOR, TAG_X3F_RESIDUAL_MONO = TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_MONO, TAG_X3F_SATURATION_COLOR = TAG_V4HEAD_SATURATION_ADJUST,
        TAG_X3F_SHADOW_COLOR = TAG_V4HEAD_SHADOW_ADJUST, TAG_X3F_SHADOW_MONO = TAG_V4HEAD_BW_SHADOW_ADJUST, TAG_X3F_SHARPNESS_COLOR = TAG_V4HEAD_SHARPNESS_ADJUST,
        TAG_X3F_SHARPNESS_MONO = TAG_V4HEAD_BW_SHARPNESS_ADJUST, TAG_X3F_STRIPNR = TAG_V4HEAD_BANDING_NOISE_REDUC_LVL, TAG_X3F_STRIP_MONO = TAG_V4HEAD_BW_BANDING_NOISE_REDUC_LVL,
        TAG_X3F_TRIMMING_BOTTOM = TAG_V4HEAD_END_POSITION_Y, TAG_X3F_TRIMMING_LEFT = TAG_V4HEAD_START_POSITION_X, TAG_X3F_TRIMMING_RIGHT = TAG_V4HEAD_END_POSITION_X,
        TAG_X3F_TRIMMING_TOP = TAG_V4HEAD_START_POSITION_Y, TAG_X3F_T_CURVE_SELECT_MODE = TAG_TONECURVE_HIGHLIGHT, TAG_X3F_WB_PRESET = TAG_V4HEAD_WHITEBALANCE,
        TAG_X3F_WB_TEMPERATURE = TAG_V4HEAD_COLOR_TEMPARTURE, TAG_X3F_YAXIS_SHOW_MODE = TAG_TONECURVE_DARK, TIF3_ShutterSpeedValue = TAG_SHUTTERSPEEDVALUE,
        TIFF_ExposureTime = TAG_EXPOSURETIME, TagExposureBiasValue = TAG_EXPOSUREBIASVALUE, TagSubjectDist = TAG_SUBJECTDISTANCE,
        VignettingProfileSwitchColor = TAG_VIGNETTING_PROFILE_SWITCH_COLOR, VignettingProfileSwitchMonochrome = TAG_VIGNETTING_PROFILE_SWITCH_MONOCHROME, WHITEBALANCE_IFD2_TAG = TAG_PROP_WB_DESC,
        WHITEBALANCE_SETTING_TAG = TAG_WHITEBALANCEDESC, WHITEBALANCE_TAG = TAG_WHITEBALANCEMODE, WhiteBalance = TAG_WHITEBALANCEDESC,
        X3F_TAG_ADJUSTMENT_COLORMIXING_BLUE = TAG_V4HEAD_BW_COLOR_MIXING_BLUE, X3F_TAG_ADJUSTMENT_COLORMIXING_GREEN = TAG_V4HEAD_BW_COLOR_MIXING_GREEN, X3F_TAG_ADJUSTMENT_COLORMIXING_RED = TAG_V4HEAD_BW_COLOR_MIXING_RED,
        X3F_TAG_ADJUSTMENT_COLOR_BLUE = TAG_V4HEAD_COLOR_ADJUST_BLUE, X3F_TAG_ADJUSTMENT_COLOR_CONTRAST = TAG_V4HEAD_CONTRAST_ADJUST, X3F_TAG_ADJUSTMENT_COLOR_EXPOSURE = TAG_V4HEAD_EXPOSURE_ADJUST,
        X3F_TAG_ADJUSTMENT_COLOR_GREEN = TAG_V4HEAD_COLOR_ADJUST_GREEN, X3F_TAG_ADJUSTMENT_COLOR_HIGHLIGHT = TAG_V4HEAD_HIGHLIGHT_ADJUST, X3F_TAG_ADJUSTMENT_COLOR_HIGHLIGHT_CORRECTION = TAG_V4HEAD_HIGHLIGHT_BLEND_LVL,
        X3F_TAG_ADJUSTMENT_COLOR_HP_CORRECTION = TAG_V4HEAD_HPC_SW, X3F_TAG_ADJUSTMENT_COLOR_NR_BANDING_ATUTO = TAG_V4HEAD_BANDING_NOISE_REDUC_LVL, X3F_TAG_ADJUSTMENT_COLOR_NR_CHROMA = TAG_V4HEAD_CHROMA_NOISE_REDUC_LVL,
        X3F_TAG_ADJUSTMENT_COLOR_NR_LUMA = TAG_V4HEAD_LUMA_NOISE_REDUCTION_LVL, X3F_TAG_ADJUSTMENT_COLOR_NR_RESIDUAL = TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_COLOR, X3F_TAG_ADJUSTMENT_COLOR_RED = TAG_V4HEAD_COLOR_ADJUST_RED,
        X3F_TAG_ADJUSTMENT_COLOR_SATURATION = TAG_V4HEAD_SATURATION_ADJUST, X3F_TAG_ADJUSTMENT_COLOR_SHADOW = TAG_V4HEAD_SHADOW_ADJUST, X3F_TAG_ADJUSTMENT_COLOR_SHARPNESS = TAG_V4HEAD_SHARPNESS_ADJUST,
        X3F_TAG_ADJUSTMENT_COLOR_X3_FILL_LIGHT = TAG_V4HEAD_X3_FILL_LIGHT_ADJUST, X3F_TAG_ADJUSTMENT_CROP_BOTTOM = TAG_V4HEAD_END_POSITION_Y, X3F_TAG_ADJUSTMENT_CROP_LEFT = TAG_V4HEAD_START_POSITION_X,
        X3F_TAG_ADJUSTMENT_CROP_RIGHT = TAG_V4HEAD_END_POSITION_X, X3F_TAG_ADJUSTMENT_CROP_TOP = TAG_V4HEAD_START_POSITION_Y, X3F_TAG_ADJUSTMENT_DEFRINGE_ENABLED = TAG_V4HEAD_DEFRINGE_CORREC_SW,
        X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_FUZZINESS = TAG_V4HEAD_DEFRINGE_GREEN_FUZZINESS, X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_HUE = TAG_V4HEAD_DEFRINGE_GREEN_HUE, X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_RANGE = TAG_V4HEAD_DEFRINGE_GREEN_HUE_RANGE,
        X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_FUZZINESS = TAG_V4HEAD_DEFRINGE_MAGENT_FUZZINESS, X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_HUE = TAG_V4HEAD_DEFRINGE_MAGENT_HUE, X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_RANGE = TAG_V4HEAD_DEFRINGE_MAGENT_HUE_RANGE,
        X3F_TAG_ADJUSTMENT_MONO_BLUE = TAG_V4HEAD_BW_TONING_COLORS_BLUE, X3F_TAG_ADJUSTMENT_MONO_CONTRAST = TAG_V4HEAD_BW_CONTRAST_ADJUST, X3F_TAG_ADJUSTMENT_MONO_EXPOSURE = TAG_V4HEAD_BW_EXPOSURE_ADJUST,
        X3F_TAG_ADJUSTMENT_MONO_GREEN = TAG_V4HEAD_BW_TONING_COLORS_GREEN, X3F_TAG_ADJUSTMENT_MONO_HIGHLIGHT = TAG_V4HEAD_BW_HIGHLIGHT_ADJUST, X3F_TAG_ADJUSTMENT_MONO_HP_CORRECTION = TAG_V4HEAD_BW_HPC_SW,
        X3F_TAG_ADJUSTMENT_MONO_NR_BANDING_ATUTO = TAG_V4HEAD_BW_BANDING_NOISE_REDUC_LVL, X3F_TAG_ADJUSTMENT_MONO_NR_LUMA = TAG_V4HEAD_BW_LUMA_NOISE_REDUC_LVL, X3F_TAG_ADJUSTMENT_MONO_NR_RESIDUAL = TAG_V4HEAD_RESIDUAL_NOISE_REDUC_LVL_MONO,
        X3F_TAG_ADJUSTMENT_MONO_RED = TAG_V4HEAD_BW_TONING_COLORS_RED, X3F_TAG_ADJUSTMENT_MONO_SHADOW = TAG_V4HEAD_BW_SHADOW_ADJUST, X3F_TAG_ADJUSTMENT_MONO_SHARPNESS = TAG_V4HEAD_BW_SHARPNESS_ADJUST,
        X3F_TAG_ADJUSTMENT_MONO_X3_FILL_LIGHT = TAG_V4HEAD_BW_X3_FILL_LIGHT_ADJUST, X3F_TAG_ADJUSTMENT_WHITE_BALANCE_TEMPERATURE = TAG_V4HEAD_COLOR_TEMPARTURE, X3F_TAG_COLOR_OMODE_PRESET = TAG_V4HEAD_COLOR_MODE,
        X3F_TAG_COLOR_REMOVAL_POWERLEVEL_SLIDE = TAG_V4HEAD_GHOST_CRRECTION_COLOR, X3F_TAG_WHITE_BALANCE_PRESET = TAG_V4HEAD_WHITEBALANCE,
        // 番号の定義が最初のコミットにないタグ（0x0008F0xx は空き番号）
        fjt_IFD0_UniqueCameraModel = 0x0000C614, EM_TAG_SPPA_CROP_PIXEL_OFFSET = 0x0008F01A, BayerType = 0x0008F01B,
        CustomCropping = 0x0008F01C, CustomAdditionalModelNo = 0x0008F01D, CustomPicturePreset = 0x0008F01E,
        TAG_BF_FLAG = 0x0008F01F, EMTAGID_NUMBER_OF_GAIN = 0x0008F020, ZEmvr = 0x0008F021,
        X3F_FILE_VERSION = 0x0008F022, E_EXIF_PRIMARYIMAGEROTATIONANGLE = 0x0008F023, LensProfile_SourceFileName = 0x0008F024,
        DPPEx_LensProfile_SourceFileName = 0x0008F02E, CmTagBorderItuCountry = 0x0008F025, CmTagCFARepeatPatternDim = 0x0008F026,
        CmTagSubfileType = 0x0008F027, DortanexIfdStatus0 = 0x0008F028, E_TAG_DIGITAL_CORRECTION_ALLOWED_FLAG = 0x0008F029,
        E_TAG_DIGITAL_CORRECTION_SETTING_FLAG = 0x0008F02A, E_TAG_MERGE_PROCESS_MODE = 0x0008F02B, E_TAG_PICTURE_PROJECT = 0x0008F02C,
        E_TAG_PICTURE_PROJECT2 = 0x0008F02D,
        TIFFTAG_ORIENTATION = TAG_ORIENTATION, TIFF_COMPRESSION16BIT_IFD_ID = TAG_PRM_SAVE_X3F,
        FILE_QesColorSensorFlag = 0x0008F019,

        // 呼び出し側で使われている別名（X3FのPROPセクションの文字列形のタグ）
        TAG_EXPOSUREMODE_2 = TAG_PROP_PMODE, TAG_EXPOSURETIME_2 = TAG_PROP_SHUTTER, TAG_FNUMBER_2 = TAG_PROP_APERTURE,
        TAG_FOCALLENGTH_2 = TAG_PROP_FLENGTH, TAG_EXPOSUREBIASVALUE_2 = TAG_PROP_EXPCOMP, TAG_MAXAPERTUREVALUE_2 = TAG_PROP_LENSARANGE,
        TAG_METERINGMODE_2 = TAG_PROP_AEMODE, TAG_FLASH_2 = TAG_PROP_FLASH, TAG_ISOSPEEDRATINGS_2 = TAG_PROP_ISO,
        TAG_OLDDATETIMEORIGINAL = TAG_PROP_TIME, TAG_35MMFOCALLENGTH = TAG_PROP_FLEQ35MM, TAG_AFMODE_2 = TAG_PROP_AFMODE,
        TAG_DRIVEMODE_2 = TAG_PROP_DRIVE, TAG_MODEL_2 = TAG_PROP_CAMMODEL, TAG_BURSTSHOT_2 = TAG_PROP_BURST,
        // 呼び出し側で使われている別名（Exif・TIFF・メーカーノート）
        TAG_ISOSPEEDRATINGS = TAG_PHOTOGRAPICSENSITIVITY, TAG_SENSINGMETHOD = TAG_SENSORMETHOD,
        TAG_INTEROPERABILITYOFFSET = TAG_INTEROPERABILITY_IFD_POINTER, TAG_PREVIEWIMAGEOFFSET = TAG_PREVIEWOFFSET, TAG_PREVIEWIMAGESIZE = TAG_PREVIEWSIZE,
        TAG_MAKER = TAG_PROP_CAMMANUF, TAG_X_RESOLUTION = TAG_XRESOLUTION, TAG_Y_RESOLUTION = TAG_YRESOLUTION, TAG_ROWS_PER_STRIP = TAG_ROWSPERSTRIP,
        TAG_RESOLUTION = TAG_RESOLUTIONUNIT, TAG_IMAGE_LENGTH = TAG_IMAGEHEIGHT, TAG_IMAGELENGTH = TAG_IMAGEHEIGHT, TAG_ICCPROFILE = TAG_ICC_PROFILE,
        TAG_1TH_X_RESOLUTION = TAG_1TH_XRESOLUTION, TAG_1TH_Y_RESOLUTION = TAG_1TH_YRESOLUTION, TAG_1TH_IMAGE_LENGTH = TAG_1TH_IMAGELENGTH,
        TAG_AFMODE = TAG_AUTOFOCUSMODE, TAG_BURSTSHOT = TAG_NUMOFBURST, TAG_EXPOSUREMODESETTING = TAG_CAMERAEXPOSUREMODE,
        TAG_METERINGMODESETTING = TAG_AEMODE, TAG_FOCUSSETTING = TAG_FOCUSMODE, TAG_AUTOHDR = TAG_HDR,
        // 番号の定義が最初のコミットにないメーカーノートのタグ（0x0008F0xx は空き番号）
        TAG_MAKERNOTEVERSION = 0x0008F001, TAG_MAKERNOTEVERSION_2 = 0x0008F002, TAG_MODEID = 0x0008F003, TAG_MODEID_3 = 0x0008F004,
        TAG_PROCESSINGBACKEND = 0x0008F005, TAG_PROCESSINGBACKEND_3 = 0x0008F006, TAG_PROCESSINGBACKENDVER = 0x0008F007, TAG_PROCESSINGBACKENDVER_3 = 0x0008F008,
        TAG_PROCESSFLAG = 0x0008F009, TAG_CANDIDATEPROCESSFLAG = 0x0008F00A, TAG_SENSORAREACROP = 0x0008F00B, TAG_SDVERSION = 0x0008F00C,
        TAG_QPLEVEL = 0x0008F00D, TAG_AVERAGEBITRATE = 0x0008F00E, TAG_TEMPERATUREAUTO = 0x0008F00F, TAG_THUMBSHORTSIZE = 0x0008F010,
        TAG_PURPLEREDUCTION = 0x0008F011, TAG_TV_2 = 0x0008F012, TAG_TV_3 = 0x0008F013, TAG_ACTUALORGTV = 0x0008F014, TAG_XTOLD_TV = 0x0008F015,
        TAG_SUPPORTEDFILEFORMAT = 0x0008F016, TAG_MLTIMG_TRIMMING_WIDTH_INDEX = 0x0008F017, TAG_MLTIMG_TRIMMING_HEIGHT_INDEX = 0x0008F018,
    }
}
