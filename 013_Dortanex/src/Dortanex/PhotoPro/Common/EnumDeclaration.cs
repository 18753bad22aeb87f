using System;

namespace Dortanex.PhotoPro.Common
{
    public enum DuplicateImage {
        Non,
        Duplicate,
        Unique,
    }
    /// <summary>
    /// Values are positional up to the first explicit value. Inserting or reordering a member
    /// renumbers all that follow it, so E_FID_usWidth through E_FID_usDebug43 are 0 to 127.
    /// </summary>
    public enum EAdjustmentParameters
    {
        E_FID_usWidth,
        E_FID_usHeight,
        E_FID_eRotate,
        E_FID_eSensorModel,
        E_FID_eProcessVersion,
        E_FID_pCamfileData,
        E_FID_ulIsoSpeed,
        E_FID_urFocalLength,
        E_FID_urFNumber,
        E_FID_urShutterSpeed,
        E_FID_urObjectDistance,
        E_FID_srExposureCamera,
        E_FID_bFlash,
        E_FID_pLensProfileData,
        E_FID_eProcessMode,
        E_FID_srExposureColor,
        E_FID_srContrastColor,
        E_FID_srShadowColor,
        E_FID_srHighlightColor,
        E_FID_srSaturationColor,
        E_FID_srSharpnessColor,
        E_FID_srX3FillLightColor,
        E_FID_srExposureMonochrome,
        E_FID_srContrastMonochrome,
        E_FID_srShadowMonochrome,
        E_FID_srHighlightMonochrome,
        E_FID_srSharpnessMonochrome,
        E_FID_srX3FillLightMonochrome,
        E_FID_srHighlightCorrection,
        E_FID_usColorAdjustRed,
        E_FID_usColorAdjustGreen,
        E_FID_usColorAdjustBlue,
        E_FID_eWhiteBalancePreset,
        E_FID_eColorMode,
        E_FID_srChromaNoiseColor,
        E_FID_srLumaNoiseColor,
        E_FID_srBandingNoiseColor,
        E_FID_srLumaNoiseMonochrome,
        E_FID_srBandingNoiseMonochrome,
        E_FID_eColorAberrationSwitch,
        E_FID_srColorAberrationProfile,
        E_FID_srColorAberrationRed,
        E_FID_srColorAberrationBlue,
        E_FID_eDefringeSwitch,
        E_FID_ssDefringeGreenHue,
        E_FID_srDefringeGreenRange,
        E_FID_srDefringeGreenFuzziness,
        E_FID_ssDefringeMagentaHue,
        E_FID_srDefringeMagentaRange,
        E_FID_srDefringeMagentaFuzziness,
        E_FID_usColorMixingRed,
        E_FID_usColorMixingGreen,
        E_FID_usColorMixingBlue,
        E_FID_bFilmGrainSwitch,
        E_FID_srFilmGrainSize,
        E_FID_srFilmGrainRoughness,
        E_FID_bVignettingEffectSwitch,
        E_FID_srVignettingEffectMidpoint,
        E_FID_srVignettingEffectAmount,
        E_FID_usMonochromeToneRed,
        E_FID_usMonochromeToneGreen,
        E_FID_usMonochromeToneBlue,
        E_FID_eImageSize,
        E_FID_eColorSpace,
        E_FID_srFlashExposure,
        E_FID_pImageUniqueID,
        E_FID_eImageDataType,
        E_FID_usWindowID,
        E_FID_srWhiteBalanceTemperature,
        E_FID_usTrimmingLeft,
        E_FID_usTrimmingTop,
        E_FID_usTrimmingRight,
        E_FID_usTrimmingBottom,
        E_FID_bColorHPCorrectionSwitch,
        E_FID_srColorHPCorrectionLevel,
        E_FID_bMonochromeHPCorrectionSwitch,
        E_FID_srMonochromeHPCorrectionLevel,
        E_FID_usBracket,
        E_FID_usBurst,
        E_FID_eWB_Desc,
        E_FID_eCM_Desc,
        E_FID_srExpnet,
        E_FID_srExptime,
        E_FID_eFocus,
        E_FID_eBinningSetting,
        E_FID_srResidualColor,
        E_FID_srResidualMonochrome,
        E_FID_srHighlightCurve,
        E_FID_srLightCurve,
        E_FID_usGCRemovalColor,
        E_FID_usDCCroppingRaw,
        E_FID_usPreviewRawWidth,
        E_FID_usPreviewRawHeight,
        E_FID_eAspectRatio,
        E_FID_eMonochromeTonePreset,
        E_FID_bGPUProcessing,
        E_FID_stSavedGPUCard,
        E_FID_pPreliminaryFilename,
        E_FID_pToneCurveEditorHistogram,
        E_FID_srDarkCurve,
        E_FID_srShadowCurve,
        E_FID_srDisplayRatio,
        E_FID_srToneCurveEditorHighlightMonochrome,
        E_FID_srToneCurveEditorLightMonochrome,
        E_FID_srToneCurveEditorDarkMonochrome,
        E_FID_usZoomLeft,
        E_FID_usZoomTop,
        E_FID_usZoomRight,
        E_FID_usZoomBottom,
        E_FID_usToneCurveEditorRangeSlider1st,
        E_FID_bAutoProcess,
        E_FID_bShadingCorrectionSwitchColor,
        E_FID_bShadingCorrectionSwitchMonochrome,
        E_FID_srShadingCorrectionRedColor,
        E_FID_srShadingCorrectionBlueColor,
        E_FID_srShadingCorrectionRedMonochrome,
        E_FID_srShadingCorrectionBlueMonochrome,
        E_FID_srToneCurveEditorShadowMonochrome,
        E_FID_usToneCurveEditorRangeSlider2nd,
        E_FID_usToneCurveEditorRangeSlider3rd,
        E_FID_usToneCurveEditorRangeSlider4th,
        E_FID_usToneCurveEditorRangeSlider5th,
        E_FID_usZoomDisplayLeft,
        E_FID_usZoomDisplayTop,
        E_FID_usZoomDisplayRight,
        E_FID_usZoomDisplayBottom,
        E_FID_usInCameraToneControl,
        E_FID_usDebug43,
        /// <summary>
        /// 149 and 151 are the same numbers that E_FID_eToneCurveEditorStringColor and
        /// E_FID_eToneurveEditorStringMonochrome reach below. Each pair is one value, and
        /// Enum.ToString may return either name.
        /// </summary>
        E_FID_ToneurveEditorStringColor = 149,
        E_FID_ToneurveEditorStringMonochrome = 151,
        /// <summary>
        /// The explicit 128 resumes the count just after E_FID_usDebug43 (127). Without it, this
        /// member would follow 151 and take 152.
        /// </summary>
        E_FID_usDebug44 = 128,
        E_FID_usToneCurveEditorRangeSlider1stMonochrome,
        E_FID_usToneCurveEditorRangeSlider2ndMonochrome,
        E_FID_usToneCurveEditorRangeSlider3rdMonochrome,
        E_FID_usToneCurveEditorRangeSlider4thMonochrome,
        E_FID_usToneCurveEditorRangeSlider5thMonochrome,
        E_FID_srColorModeEffectSlider,
        E_FID_srMonochromeToneEffectSlider,
        E_FID_srColorAberrationControl,
        E_FID_bVignettingProfileSwitchColor,
        E_FID_srVignettingManualRadiusColor,
        E_FID_srVignettingManualAmountColor,
        E_FID_bVignettingProfileSwitchMonochrome,
        E_FID_srVignettingManualRadiusMonochrome,
        E_FID_srVignettingManualAmountMonochrome,
        E_FID_bDistortionProfileSwitchColor,
        E_FID_srDistortionProfileControlColor,
        E_FID_bDistortionProfileSwitchMonochrome,
        E_FID_srDistortionProfileControlMonochrome,
        E_FID_bDiffractionSwitchColor,
        E_FID_bDiffractionSwitchMonochrome,
        E_FID_eToneCurveEditorStringColor,
        E_FID_pToneCurveEditorPointsColor,
        E_FID_eToneurveEditorStringMonochrome,
        E_FID_pToneCurveEditorPointsMonochrome,
        E_FID_bDistortionAllowedOFF,
        E_FID_bColorAberrationAllowedOFF,
        E_FID_bDistCorrectionEffect,
        E_FID_bCACorrectionEffect,
        E_FID_bVignettingCorrectionEffect,
        E_FID_srBrightnessValue,
        E_FID_pMakerNoteData,
        E_FID_uiMakerNoteOffset,
        E_FID_pRawIFDData,
        E_FID_uiRawIFDOffset,
        E_FID_pToneCurveEditorHistogramMonochrome,
        E_FID_eDuoTonePreset,
        E_FID_bDebug49,
        E_FID_bDebug50,
        E_FID_bDebug51,
        E_FID_srDebug52,
        E_FID_srDebug53,
        E_FID_srDebug54,
        E_FID_srDebug55,
        E_FID_srDebug56,
        E_FID_srDebug57,
        E_FID_srDebug58,
        E_FID_srDebug59,
        E_FID_usDebug60,
        E_FID_usDebug61,
        E_FID_usDebug62,
        E_FID_usDebug63,
        E_FID_usDebug64,
        E_FID_usDebug65,
        E_FID_usDebug66,
        E_FID_usDebug67,
        E_FID_eDebug68,
        E_FID_pDebug69,
        E_FID_pDebug70,
        E_FID_uiDebug71,
        E_FID_uiDebug72,
        /// <summary>
        /// Implicit value of 189, one past E_FID_uiDebug72 (188). Adding a member before it raises
        /// it.
        /// </summary>
        E_FID_usNumberOfFieldsCurrentMax,
        /// <summary>
        /// Pinned at 192, so it does not move when members are added.
        /// </summary>
        E_FID_usNumberOfFieldsItemMax = 192
    }

    public enum EBinningSettingParameters : ushort
    {
        E_BINNING_ALWAYS_ON = 0,
        E_BINNING_ALWAYS_OFF,
        E_BINNING_FILE_SETTING,
    }
    /// <summary>
    /// BOTH is 3, the bitwise OR of MANUAL (1) and PROFILE (2), though the type has no Flags
    /// attribute.
    /// </summary>
    public enum EColorAberrationSwitch : ushort
    {
        E_ABERRATION_OFF = 0,
        E_ABERRATION_MANUAL,
        E_ABERRATION_PROFILE,
        E_ABERRATION_BOTH,
    }

    /// <summary>
    /// Positional from 0 to 20. E_COLOR_MODE_OFF is 14, not the last value.
    /// </summary>
    public enum EColorMode : ushort
    {
        E_COLOR_MODE_UNKNOWN,
        E_COLOR_MODE_SEPIA,
        E_COLOR_MODE_MONOCHROME,
        E_COLOR_MODE_STANDARD,
        E_COLOR_MODE_VIVID,
        E_COLOR_MODE_NEUTRAL,
        E_COLOR_MODE_PORTRAIT,
        E_COLOR_MODE_LANDSCAPE,
        E_COLOR_MODE_FCBLUE,
        E_COLOR_MODE_SUNSETRED,
        E_COLOR_MODE_FCGREEN,
        E_COLOR_MODE_FCYELLOW,
        E_COLOR_MODE_CINEMA,
        E_COLOR_MODE_TANDORANGE,
        E_COLOR_MODE_OFF,
        E_COLOR_MODE_POWDERBLUE,
        E_COLOR_MODE_DUOTONE,
        E_COLOR_MODE_WARMGOLD,
        E_COLOR_MODE_RICH,
        E_COLOR_MODE_CALM,
        E_COLOR_MODE_LOOK,
    }
    public enum EColorModeDuoTone : ushort
    {
        E_COLOR_MODE_DUO_TONE_UNKNOWN,
        E_COLOR_MODE_DUO_TONE_R1,
        E_COLOR_MODE_DUO_TONE_OR1,
        E_COLOR_MODE_DUO_TONE_YE1,
        E_COLOR_MODE_DUO_TONE_YG1,
        E_COLOR_MODE_DUO_TONE_G1,
        E_COLOR_MODE_DUO_TONE_G2,
        E_COLOR_MODE_DUO_TONE_B1,
        E_COLOR_MODE_DUO_TONE_B2,
        E_COLOR_MODE_DUO_TONE_P1,
        E_COLOR_MODE_DUO_TONE_M1,
    }
    public enum ECurveMode : ushort
    {
        E_CURVE_MODE_UNKNOWN = 0,
        E_CURVE_MODE_LINEAR,
        E_CURVE_MODE_ORIGINAL,
    }

    /// <summary>
    /// Same numbers as E_DEVELOPING_DESIGNATION for 0 to 7 and 9 to 13. E_DIVIDE_SAVE (8) has no
    /// name there.
    /// </summary>
    public enum EDevelopingDesignation : UInt32
    {
        E_PREVIEW_DEVELOPING,
        E_FURUREZO_DEVELOPMENT,
        E_LOUPE,
        E_LOUPE_LOCK,
        E_8BIT_IMAGE_SAVE,
        E_16BIT_IMAGE_SAVE,
        E_8BIT_AUTO_IMAGE_SAVE,
        E_16BIT_AUTO_IMAGE_SAVE,
        E_DIVIDE_SAVE,
        E_QUICKPREVIEW_DEVELOPING,
        E_ZOOM_DEVELOPING,
        E_PREVIEW_AUTO_DEVELOPING,
        E_FURUREZO_AUTO_DEVELOPING,
        E_PRELIMINARY_DEVELOPING,
        /// <summary>
        /// 0xFFFF is 65535, not UInt32.MaxValue.
        /// </summary>
        E_NONE = 0xFFFF
    }

    /// <summary>
    /// GM is 3, the bitwise OR of G (1) and M (2).
    /// </summary>
    public enum EFringeCorrectionSwitch : ushort
    {
        E_DEFRINGE_OFF = 0,
        E_DEFRINGE_G,
        E_DEFRINGE_M,
        E_DEFRINGE_GM
    }

    /// <summary>
    /// Starts at 1, so default(EFunctionMode) is an unnamed 0. E_ROTATE_L_SYNC ends at 22.
    /// </summary>
    public enum EFunctionMode
    {
        E_MARK = 1,
        E_MONO,
        E_LOCK,
        E_DETETE,
        E_ROTATE_R,
        E_ROTATE_L,
        E_ROTATE_R_ALL,
        E_ROTATE_L_ALL,
        E_RATE_ONE,
        E_RATE_TWO,
        E_RATE_THREE,
        E_RATE_FOUR,
        E_RATE_FIVE,
        E_RATE_NONE,
        E_LABEL_RED,
        E_LABEL_YELLOW,
        E_LABEL_GREEN,
        E_LABEL_BLUE,
        E_LABEL_PURPLE,
        E_LABEL_NONE,
        E_ROTATE_R_SYNC,
        E_ROTATE_L_SYNC,
    }

    /// <summary>
    /// A sign test alone does not sort these codes, because MEMORY_SYSTEM_CAPCITY_ERROR is a
    /// positive 11. Gaps such as -3 and -5 to -10 have no names.
    /// </summary>
    public enum EIFReturnCode
    {
        Success = 0,                /*!<! return success(iFormFacade API) */
        Cancel_Success = 1,         /*!<! return cancel success(iFormFacade API) */
        Compose_Complete = 2,       /*!<! return compose complete(iFormFacade API) */
        Divided_Image = 3,          /*!<! return divided image(iFormFacade API) */
        RequestCompose = 4,         /*!<! return request compose(iFormFacade API) */
        Error = -1,                 /*!<! return error(iFormFacade API) */
        Invalid_Parameter = -2,     /*!<! return invalid parameter(iFormFacade API) */
        Request_No_Support = -4,    /*!<! return request no support(iFormFacade API) */
        icc_Error = -11,            /*!<! return icc error(iFormFacade API) */
        Memory_Full = -13,          /*!<! return memory full(iFormFacade API) */
        Internal_Error = -14,       /*!<! return internal error(iFormFacade API) */
        tempfile_Error = -17,       /*!<! return tempfile error(iFormFacade API) */
        clfile_Error = -18,         /*!<! return clfile error(iFormFacade API) */
        gpuProcess_Error = -19,     /*!<! return gpu process error(iFormFacade API) */
        Output_NULL_Error = -20,    /*!< return Output_NULL error */
        MEMORY_SYSTEM_CAPCITY_ERROR = 11,       /*!< return error (CameraUtility API) */
    }

    /// <summary>
    /// -13 means the same as EIFReturnCode.Memory_Full, but -14 here is Add_Memory_Use, while in
    /// EIFReturnCode it is Internal_Error. Casting between the two types changes the meaning.
    /// </summary>
    public enum EIFSurfaceReturnCode
    {
        Success = 0,            // success（iFormLib API）
        Error = -1,             // error（iFormLib API）
        Memory_Full = -13,      // memory insufficient（iFormLib API）
        Add_Memory_Use = -14,   // plural
    }

    public enum EMultipleExposureAndHDRSwitch : ushort
    {
        E_TOOL_NORMAL = 0,
        E_TOOL_MULTIEXP,
        E_TOOL_HDR,
    }

    public enum EProcessMode : ushort
    {
        E_PROCESS_MODE_COLOR = 0,
        E_PROCESS_MODE_MONO,
        /// <summary>
        /// 0xFFFF is ushort.MaxValue, kept apart from the 0 and 1 modes.
        /// </summary>
        E_PROCESS_MODE_NONE = 0xFFFF,
    }

    /// <summary>
    /// Each value packs three 16-bit fields from the top down, and the low 16 bits are always 0.
    /// For example, E_PROCESS_2110 = 0x0002_0001_0001_0000 gives 2, 1, 1. Because the fields run
    /// most significant first, comparing raw values orders versions, so 1320 is less than 2000.
    /// </summary>
    public enum EProcessVersion : ulong
    {
        E_PROCESS_0000 = 0x00000000,
        E_PROCESS_0100 = 0x0000000100000000,
        E_PROCESS_1000 = 0x0001000000000000,
        E_PROCESS_1100 = 0x0001000100000000,
        E_PROCESS_1110 = 0x0001000100010000,
        E_PROCESS_1200 = 0x0001000200000000,
        E_PROCESS_1210 = 0x0001000200010000,
        E_PROCESS_1300 = 0x0001000300000000,
        E_PROCESS_1310 = 0x0001000300010000,
        E_PROCESS_1320 = 0x0001000300020000,
        E_PROCESS_2000 = 0x0002000000000000,
        E_PROCESS_2010 = 0x0002000000010000,
        E_PROCESS_2020 = 0x0002000000020000,
        E_PROCESS_2100 = 0x0002000100000000,
        E_PROCESS_2110 = 0x0002000100010000,
        E_PROCESS_3000 = 0x0003000000000000,
        E_PROCESS_3040 = 0x0003000100000000,
        E_PROCESS_3110 = 0x0003000100010000,
        E_PROCESS_3120 = 0x0003000100020000,
        E_PROCESS_3130 = 0x0003000100030000,
        E_PROCESS_4000 = 0x0004000000000000,
        E_PROCESS_4010 = 0x0004000000010000,
        E_PROCESS_6000 = 0x0006000000000000,
        E_PROCESS_7000 = 0x0007000000000000,
        E_PROCESS_8000 = 0x0008000000000000,
        /// <summary>
        /// The top two values exceed long.MaxValue, which is why the type is ulong.
        /// </summary>
        E_PROCESS_FFFE = 0xFFFE000000000000,
        E_PROCESS_FFFF = 0xFFFF000000000000,
    }

    /// <summary>
    /// Positional, and comments and blank lines do not count. NORMAL is 0 and ERROR is 1, and
    /// inserting a member shifts every code after it.
    /// </summary>
    public enum EReturnStatus
    {
        E_RTS_NORMAL = 0,
        E_RTS_ERROR,

        E_RTS_PLUGIN_FOLDER_NOT_FOUND,
        E_RTS_PLUGIN_DLL_NOT_FOUND,
        E_RTS_PLUGIN_METHOD_NOT_FOUND,

        // specification error
        E_RTS_VALID_ONLY_FOR_FIRST_TIME,
        E_RTS_SENSOR_ID_ERROR,
        E_RTS_CAMERA_MODEL_ERROR,
        E_RTS_PROCESS_VERSION_ERROR,
        E_RTS_FILE_VERSION_ERROR,

        // system error
        E_RTS_MEMORY_GET_ERROR,
        /// <summary>
        /// By position this is 11, the same number as EIFReturnCode.MEMORY_SYSTEM_CAPCITY_ERROR.
        /// </summary>
        E_RTS_MEMORY_SYSTEM_CAPCITY_ERROR,

        // CameraControlRequestProcess RESULT
        E_RTS_REQPRO_RTN_CANCEL_SUCCESS,
        E_RTS_REQPRO_RTN_ERROR,
        E_RTS_REQPRO_RTN_INVALID_PARAM,
        E_RTS_REQPRO_RTN_RQST_NOSPPRT,
        E_RTS_REQPRO_RTN_ICC_ERROR,
        E_RTS_REQPRO_RTN_MEMORY_FULL,
        E_RTS_REQPRO_RTN_INTERNAL_ERROR,

        // CameraControlSurface RESULT
        E_RTS_SURFACE_RTN_ERROR,
        E_RTS_SURFACE_RTN_MEMORY_FULL,
        E_RTS_SURFACE_RTN_ADD_MEMORY_USE,

        // FuncImage RESULT
        E_RTS_FUNCIMAGE_OTHER_ERROR,
        E_RTS_FUNCIMAGE_TEMPIO_ERROR,
        E_RTS_FUNCIMAGE_CLFILE_ERROR,
        E_RTS_FUNCIMAGE_GPUPROC_ERROR,

        // Common error
        E_RTS_BUSY_ERROR,
        E_RTS_FILE_INVALID_ERROR,
        E_RTS_FILEIO_ERROR,
        E_RTS_FILE_NOT_FOUND_ERROR,
        E_RTS_FILE_PROTECTED_ERROR,
        E_RTS_FILE_READ_ERROR,
        E_RTS_FILE_WRITE_ERROR,
        E_RTS_DISK_FULL_ERROR,
        E_RTS_PREV_IMAGE_ERROR,
        E_RTS_SYSTEM_ERROR,
        E_RTS_OUTPUT_NULL_ERROR,
    }

    /// <summary>
    /// Positional and not in angle order: E_ROTATE_0 is 1, E_ROTATE_90CCW_MIRROR is 5, and
    /// E_ROTATE_90CCW is 8. Adding to a value does not rotate, and reordering changes every number.
    /// </summary>
    public enum ERotate : ushort
    {
        E_ROTATE_UNKNOWN = 0,
        E_ROTATE_0,
        E_ROTATE_0_MIRROR,
        E_ROTATE_180,
        E_ROTATE_180_MIRROR,
        E_ROTATE_90CCW_MIRROR,
        E_ROTATE_90CW,
        E_ROTATE_90CW_MIRROR,
        E_ROTATE_90CCW,
    }

    /// <summary>
    /// Values are sparse and explicit, from 0 and 7 up to 46. Incrementing a value does not reach
    /// the next sensor, and most numbers in between are unnamed.
    /// </summary>
    public enum ESensorModel : ushort
    {
        E_SENSOR_UNKNOWN = 0,
        E_SENSOR_F7 = 7,
        E_SENSOR_F13 = 13,
        E_SENSOR_F20 = 20,
        E_SENSOR_DP23 = 22,
        E_SENSOR_F23 = 23,
        E_SENSOR_TIGER = 24,
        E_SENSOR_KN410 = 43,
        E_SENSOR_KN455 = 44,
        E_SENSOR_KN46 = 46,
    }

    /// <summary>
    /// E_IN_CPU is 3, and 0 stands for an unknown vendor.
    /// </summary>
    public enum EVendeorNameEnum : ushort
    {
        E_UNKNOWN = 0,
        E_AMD = 1,
        E_NVIDIA = 2,
        E_IN_CPU = 3,
    }
    /// <summary>
    /// Positional from 0 to 11. E_WB_UNKNOWN is the 0 default.
    /// </summary>
    public enum EWhiteBalancePreset : ushort
    {
        E_WB_UNKNOWN = 0,
        E_WB_AUTO,
        E_WB_DAYLIGHT,
        E_WB_SHADE,
        E_WB_OVERCAST,
        E_WB_INCANDESCENT,
        E_WB_FLUORESCENT,
        E_WB_FLASH,
        E_WB_CUSTOM,
        E_WB_MONOCHROME,
        E_WB_AUTO_LIGHT,
        E_WB_COLOR_TEMP,
    }

    public enum E_ASPECT_RATIO_SETTING
    {
        // Aspect Ratio of Trimming
        E_ASPECT_RATIO_UNKNOWN = 0,   /*!< Unknown */
        E_ASPECT_RATIO_21_9 = 1,      /*!< 21:9 */
        E_ASPECT_RATIO_16_9 = 2,      /*!< 16:9 */
        E_ASPECT_RATIO_3_2 = 3,       /*!< 3:2 */
        E_ASPECT_RATIO_4_3 = 4,       /*!< 4:3 */
        E_ASPECT_RATIO_1_1 = 5,       /*!< 1:1 */
        E_ASPECT_RATIO_4_5 = 4,       /*!< 4:5 */
        E_ASPECT_RATIO_7_6 = 7,       /*!< 7:6 */
        E_ASPECT_RATIO_DC_21_9 = 8,      /*!< DC 21:9 */
        E_ASPECT_RATIO_DC_16_9 = 9,      /*!< DC 16:9 */
        E_ASPECT_RATIO_DC_3_2 = 10,      /*!< DC 3:2 */
        E_ASPECT_RATIO_DC_4_3 = 11,      /*!< DC 4:3 */
        E_ASPECT_RATIO_DC_1_1 = 12,      /*!< DC 1:1 */
        E_ASPECT_RATIO_DC_7_6 = 13,       /*!< DC 7:6 */
        E_ASPECT_SQRT2_1 = 14,             /*!< SQRT2:1 */
        E_ASPECT_DC_SQRT2_1 = 15,      /*!< DC SQRT2:1 */
        E_ASPECT_RATIO_ORIGINAL = 16,    /*!< Original Ratio  */
    }
    public enum E_AppCtrlID {
        E_APPCTRL_NORMAL_ID = 0,
        E_APPCTRL_CANCEL_ID = 1,
        E_APPCTRL_CLOSE_ID = 2,
        E_APPCTRL_RELOAD_ID = 3,
        E_APPCTRL_PRINT_ID = 4,
        E_APPCTRL_SAVE_ID = 5,
        E_APPCTRL_OTHER_STATUS_ID = 6
    }
    /// <summary>
    /// 0 to 5 are single spaces. The jump to 0x101 makes the ADOBERGB2 values run 257 to 261, so 6
    /// to 256 are unnamed.
    /// </summary>
    public enum E_COLOR_SPACE : UInt32
    {
        E_COLOR_SPACE_UNKNOWN = 0,    //!<image color space unknown
        E_COLOR_SPACE_SRGB,           //!<image color space sRGB
        E_COLOR_SPACE_ADOBERGB,       //!<image color space ADOBERGB
        E_COLOR_SPACE_APPLERGB,       //!<image color space APPLERGB
        E_COLOR_SPACE_COLORMATCH,     //!<image color space COLORMATCH
        E_COLOR_SPACE_PROPHOTO,       //!<image color space PROPHOTO
        E_COLOR_SPACE_ADOBERGB2SRGB = 0x101,         //!<image color space ADOBERGB2SRGB
        E_COLOR_SPACE_ADOBERGB2ADOBERGB,      //!<image color space ADOBERGB2ADOBERGB
        E_COLOR_SPACE_ADOBERGB2APPLERGB,      //!<image color space ADOBERGB2APPLERGB
        E_COLOR_SPACE_ADOBERGB2COLORMATCH,    //!<image color space ADOBERGB2COLORMATCH
        E_COLOR_SPACE_ADOBERGB2PROPHOTO,      //!<image color space ADOBERGB2PROPHOTO
    };
    public enum E_CUSTOM_SETTING
    {
        E_CUSTOM_UNKNOWN = 0, // Unknown
        E_CUSTOM_NOTITLE = 1, // No Title
        E_CUSTOM_ORIGINAL = 2,// Factory Setting
        E_CUSTOM_USERSET = 3, // User Settings
    }
    /// <summary>
    /// Quick preview is pinned at 9, so 8 is skipped and the later members line up with
    /// EDevelopingDesignation.
    /// </summary>
    public enum E_DEVELOPING_DESIGNATION : UInt32
    {
        E_DEVELOPING_DESIGNATION_PREVIEW = 0,               /*!< designation ( preview developing) */
        E_DEVELOPING_DESIGNATION_FULLRES,                   /*!< designation ( Fururezo development) */
        E_DEVELOPING_DESIGNATION_LOUPE,                     /*!< designation ( loupe) */
        E_DEVELOPING_DESIGNATION_LOUPE_LOCK,                /*!< designation ( Loupe Lock ) */
        E_DEVELOPING_DESIGNATION_8BIT_SAVE,                 /*!< designation ( 8bit Image Save ) */
        E_DEVELOPING_DESIGNATION_16BIT_SAVE,                /*!< designation ( 16bit Image Save ) */
        E_DEVELOPING_DESIGNATION_AUTO_8BIT_SAVE,            /*!< designation ( 8bit Image Auto Save ) */
        E_DEVELOPING_DESIGNATION_AUTO_16BIT_SAVE,           /*!< designation ( 16bit Image Auto Save ) */
        E_DEVELOPING_DESIGNATION_QUICKPREVIEW = 9,          /*!< designation ( quick preview developing) */
        E_DEVELOPING_DESIGNATION_ZOOM,                      /*!< designation ( zoom developing) */
        E_DEVELOPING_DESIGNATION_PREVIEW_AUTO,              /*!< designation ( Auto Preview Developing ) */
        E_DEVELOPING_DESIGNATION_FURUREZO_AUTO,             /*!< designation ( Auto Full-Resolution Developing ) */
        E_DEVELOPING_DESIGNATION_PRELIMINARY,               /*!< designation ( create preliminary jpg ) */
        /// <summary>
        /// 0xFFFF is 65535, not UInt32.MaxValue.
        /// </summary>
        E_DEVELOPING_NONE = 0xFFFF,                         /*!< designation undifined */
    };
}
