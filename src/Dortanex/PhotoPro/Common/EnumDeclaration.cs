/*
 * Declares the numeric codes the photo-processing code passes around: adjustment field
 * identifiers, process and colour modes, rotation, sensor, white balance, aspect ratio, colour
 * space, developing designations and return codes. In many of these enums the base members come
 * first, numbered by position or given explicit values, and a block of aliases follows that reuse
 * those values under other names. Because aliases share a number, Enum.ToString and Enum.GetName
 * may report any of the names for a value, and a switch cannot list two aliases of one value as
 * separate cases. Implicit numbering means that inserting a member shifts every later value.
 * Several enums fix ushort, UInt32 or ulong as their underlying type, which bounds the values they
 * can hold.
 */
using System;

namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Three states numbered 0 to 2; Non is 0, so it is the value of an unassigned field or of
    /// default(DuplicateImage).
    /// </summary>
    public enum DuplicateImage {
        Non,
        Duplicate,
        Unique,
    }
    /// <summary>
    /// Field identifiers for the adjustment parameter set. Base members are numbered by position
    /// from E_FID_usWidth = 0, so each value depends on where the member sits, and inserting or
    /// removing one renumbers every later field. All members after E_FID_usNumberOfFieldsItemMax
    /// are aliases of fields declared above.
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
        /// <summary>
        /// E_FID_eProcessMode counts to 14; the aliases PROCESS and ExposureCorrection further down
        /// both resolve to 14, so ExposureCorrection is this field and not any of the exposure
        /// fields.
        /// </summary>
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
        /// <summary>
        /// The three colour adjust fields are 29, 30 and 31 and sit next to each other, so the red
        /// field is followed by green and blue at consecutive values.
        /// </summary>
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
        /// <summary>
        /// E_FID_usWindowID is 67. Aliases with unrelated-looking names, such as GamutProfileID,
        /// EgSensorEnable, FIELD_PRESENCE_BASE_REFERENCE,
        /// E_ADJUSTMENT_PARAMETERS_USE_EFFECT_GAIN_VALUE and WindowIduniqueID, also resolve to 67,
        /// so at run time they cannot be told apart from this field.
        /// </summary>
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
        /// <summary>
        /// E_FID_usBracket (77) and E_FID_usBurst (78) each have an ADJ_PARAM_ alias, a
        /// PARAM_SB_PARAM_EFLAGS_ alias and a plain alias (Bracket, Burst) below.
        /// </summary>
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
        /// <summary>
        /// E_FID_srDisplayRatio counts to 101; E_ADJUSTMENT_PARAMETERS_DISPLAY_RATIO,
        /// iZoomViewStopedPos and DisplayRatio all resolve to 101.
        /// </summary>
        E_FID_srDisplayRatio,
        E_FID_srToneCurveEditorHighlightMonochrome,
        E_FID_srToneCurveEditorLightMonochrome,
        E_FID_srToneCurveEditorDarkMonochrome,
        E_FID_usZoomLeft,
        E_FID_usZoomTop,
        E_FID_usZoomRight,
        E_FID_usZoomBottom,
        E_FID_usToneCurveEditorRangeSlider1st,
        /// <summary>
        /// E_FID_bAutoProcess is 110. CleanUp, FIELD_PRESENCE_AUTO_PARAM,
        /// E_ADJUSTMENT_PARAMETERS_SAVE_IMAGE, AutoProcessCutPoint and ZoomDisplayLeft resolve
        /// here. The alias named AutoProcess does not: it resolves to
        /// E_FID_usToneCurveEditorRangeSlider1st, one line above at 109.
        /// </summary>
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
        /// <summary>
        /// E_FID_usDebug43 is the last member of the first implicit run, at 127.
        /// </summary>
        E_FID_usDebug43,
        /// <summary>
        /// These two members take fixed values equal to E_FID_eToneCurveEditorStringColor (149) and
        /// E_FID_eToneurveEditorStringMonochrome (151), which come further down. That makes them
        /// aliases placed in the middle of the list, and 149 and 151 only agree with those later
        /// members because counting restarts at E_FID_usDebug44 = 128.
        /// </summary>
        E_FID_ToneurveEditorStringColor = 149,
        E_FID_ToneurveEditorStringMonochrome = 151,
        /// <summary>
        /// This line resets the implicit counter so that numbering resumes right after
        /// E_FID_usDebug43 (127). Without = 128, this member would take 152, one past the explicit
        /// 151 above, and every value from here to E_FID_usNumberOfFieldsCurrentMax would move up
        /// by 24.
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
        /// <summary>
        /// Counted from E_FID_usDebug44 = 128, this member is 128 + 21 = 149 and equals the
        /// explicit E_FID_ToneurveEditorStringColor. E_FID_eToneurveEditorStringMonochrome, two
        /// lines on, is 151.
        /// </summary>
        E_FID_eToneCurveEditorStringColor,
        E_FID_pToneCurveEditorPointsColor,
        E_FID_eToneurveEditorStringMonochrome,
        E_FID_pToneCurveEditorPointsMonochrome,
        E_FID_bDistortionAllowedOFF,
        E_FID_bColorAberrationAllowedOFF,
        E_FID_bDistCorrectionEffect,
        E_FID_bCACorrectionEffect,
        E_FID_bVignettingCorrectionEffect,
        /// <summary>
        /// E_FID_srBrightnessValue counts to 158; its only alias is Brightness.
        /// </summary>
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
        /// E_FID_usNumberOfFieldsCurrentMax is 189, one past the last field E_FID_uiDebug72 (188),
        /// so it equals the count of field values 0 to 188. An array indexed by field needs that
        /// many slots to hold them all.
        /// </summary>
        E_FID_usNumberOfFieldsCurrentMax,
        /// <summary>
        /// Fixed at 192, three above the current count, which leaves 189 to 191 without a field
        /// name other than E_FID_usNumberOfFieldsCurrentMax at 189.
        /// </summary>
        E_FID_usNumberOfFieldsItemMax = 192,

        /// <summary>
        /// From here on, each member is an alias that takes the value of an E_FID_ field. Lookup by
        /// any of these names, Enum.Parse included, yields that field's number, while Enum.ToString
        /// on the number may return any name that shares it.
        /// </summary>
        E_ADJUSTMENT_PARAMETERS_DISPLAY_RATIO = E_FID_srDisplayRatio,
        ToneurveEditorStringMonochrome = E_FID_eToneurveEditorStringMonochrome,
        ADJ_PARAM_BRACKETING = E_FID_usBracket,
        ADJ_PARAM_BURST = E_FID_usBurst,
        ADJ_PARAM_COLOUR_MODE = E_FID_eCM_Desc,
        ADJ_PARAM_EXPNET = E_FID_srExpnet,
        ADJ_PARAM_EXPTIME = E_FID_srExptime,
        ADJ_PARAM_FOCUS_MODE = E_FID_eFocus,
        ADJ_PARAM_WB = E_FID_eWB_Desc,
        /// <summary>
        /// The PARAM_SB_PARAM_EFLAGS_ names reuse the same fields as the ADJ_PARAM_ names above.
        /// APEX and EXPNET are both 81, and SHUTTER and EXPTIME are both 82, as is
        /// PARAMETER_FIELD_ExposureTime.
        /// </summary>
        PARAM_SB_PARAM_EFLAGS_APEX = E_FID_srExpnet,
        PARAM_SB_PARAM_EFLAGS_BRACKET = E_FID_usBracket,
        PARAM_SB_PARAM_EFLAGS_BURST = E_FID_usBurst,
        PARAM_SB_PARAM_EFLAGS_CM = E_FID_eCM_Desc,
        PARAM_SB_PARAM_EFLAGS_FOCUS = E_FID_eFocus,
        PARAM_SB_PARAM_EFLAGS_SHUTTER = E_FID_srExptime,
        PARAM_SB_PARAM_EFLAGS_WB = E_FID_eWB_Desc,
        PARAMETER_FIELD_ExposureTime = E_FID_srExptime,
        PARAMETER_FIELD_FocusMode = E_FID_eFocus,
        /// <summary>
        /// R, G and B alias the colour adjust fields 29, 30 and 31. They do not alias the colour
        /// mixing or monochrome tone fields, which also come as red, green and blue triples.
        /// </summary>
        R = E_FID_usColorAdjustRed,
        G = E_FID_usColorAdjustGreen,
        B = E_FID_usColorAdjustBlue,
        CleanUp = E_FID_bAutoProcess,
        FIELD_PRESENCE_AUTO_PARAM = E_FID_bAutoProcess,
        E_ADJUSTMENT_PARAMETERS_SAVE_IMAGE = E_FID_bAutoProcess,
        E_ADJUSTMENT_PARAMETERS_USE_EFFECT_GAIN_VALUE = E_FID_usWindowID,
        FIELD_PRESENCE_BASE_REFERENCE = E_FID_usWindowID,
        iZoomViewStopedPos = E_FID_srDisplayRatio,
        EgSensorEnable = E_FID_usWindowID,
        GamutProfileID = E_FID_usWindowID,
        /// <summary>
        /// ColorProcessParameterColor and ToneCurveEditorPreset resolve to 149. The monochrome
        /// preset and string names in the next lines resolve to 151, each in several spellings.
        /// </summary>
        ColorProcessParameterColor = E_FID_eToneCurveEditorStringColor,
        ToneCurveEditorPreset = E_FID_eToneCurveEditorStringColor,
        ToneCurveEditorPresetMonochrome = E_FID_eToneurveEditorStringMonochrome,
        TONE_CURVE_EDITOR_STRING_MONOCHROME = E_FID_eToneurveEditorStringMonochrome,
        toneCurveEditorStringMonochrome = E_FID_eToneurveEditorStringMonochrome,
        PROCESS = E_FID_eProcessMode,
        REDUCED_ROTATION = E_FID_eRotate,
        ROTATAE = E_FID_eRotate,
        OutputAspectRatio = E_FID_eAspectRatio,
        /// <summary>
        /// OutputWidth and OutputHeight reuse E_FID_usWidth (0) and E_FID_usHeight (1), as do
        /// ImageWidth and ImageHeight further down.
        /// </summary>
        OutputWidth = E_FID_usWidth,
        OutputHeight = E_FID_usHeight,
        CroppingSize = E_FID_usDCCroppingRaw,
        COLOR_MODE_DUO_TONE = E_FID_eDuoTonePreset,
        /// <summary>
        /// The ColorFringeCorrection start, level and end names map to the magenta hue, range and
        /// fuzziness fields (47 to 49). The VHFringeCorrection triple maps to the green hue, range
        /// and fuzziness fields (44 to 46).
        /// </summary>
        StartColorFringeCorrectionLevel = E_FID_ssDefringeMagentaHue,
        ColorFringeCorrectionLevel = E_FID_srDefringeMagentaRange,
        EndColorFringeCorrectionLevel = E_FID_srDefringeMagentaFuzziness,
        StartVHFringeCorrectionLevel = E_FID_ssDefringeGreenHue,
        VHFringeCorrectionLevel = E_FID_srDefringeGreenRange,
        EndVHFringeCorrectionLevel = E_FID_srDefringeGreenFuzziness,
        Brightness = E_FID_srBrightnessValue,
        COLOR_ABERRATION_CORRECTION_EFFECT = E_FID_bCACorrectionEffect,
        DEFRINGE = E_FID_eDefringeSwitch,
        defringe = E_FID_eDefringeSwitch,
        DISCT_CORRECTION_EFFECT = E_FID_bDistCorrectionEffect,
        DITORTION_PROFILE_SWITCH_COLOR = E_FID_bDistortionProfileSwitchColor,
        DITORTION_PROFILE_SWITCH_MONOCHROME = E_FID_bDistortionProfileSwitchMonochrome,
        EXPOSUREL_COLOR = E_FID_srExposureColor,
        EXPOSUREL_MONOCHROME = E_FID_srExposureMonochrome,
        LensProfile = E_FID_pLensProfileData,
        /// <summary>
        /// trimming, MonochromeTone, colorMixing, color_adjust and ColorAdjust each name only the
        /// first field of a group. The rest of each group follows at consecutive values: trimming
        /// is 69 and E_FID_usTrimmingBottom is 72.
        /// </summary>
        trimming = E_FID_usTrimmingLeft,
        MonochromeTone = E_FID_usMonochromeToneRed,
        monochromeTone = E_FID_usMonochromeToneRed,
        colorMixing = E_FID_usColorMixingRed,
        color_adjust = E_FID_usColorAdjustRed,
        ColorAdjust = E_FID_usColorAdjustRed,
        ToneCurveEditorDark = E_FID_srDarkCurve,
        ToneCurveEditorHighlight = E_FID_srHighlightCurve,
        ToneCurveEditorLight = E_FID_srLightCurve,
        ToneCurveEditorShadow = E_FID_srShadowCurve,
        GCRemoval = E_FID_usGCRemovalColor,
        HighlightCorrectionValue = E_FID_srHighlightCorrection,
        distortionEqualizerProfileSwitchColor = E_FID_bDistortionProfileSwitchColor,
        distortionEqualizerProfileSwitchMonochrome = E_FID_bDistortionProfileSwitchMonochrome,
        vignettingequalizerAmountColor = E_FID_srVignettingManualAmountColor,
        vignettingequalizerAmountMonochrome = E_FID_srVignettingManualAmountMonochrome,
        vignettingequalizerProfileSwitchColor = E_FID_bVignettingProfileSwitchColor,
        vignettingequalizerProfileSwitchMonochrome = E_FID_bVignettingProfileSwitchMonochrome,
        vignettingequalizerRadiusColor = E_FID_srVignettingManualRadiusColor,
        vignettingequalizerRadiusMonochrome = E_FID_srVignettingManualRadiusMonochrome,
        COLOR_MODE_EFFECT_SLIDER = E_FID_srColorModeEffectSlider,
        AspectRatio = E_FID_eAspectRatio,
        /// <summary>
        /// AutoProcess resolves to E_FID_usToneCurveEditorRangeSlider1st (109), not to
        /// E_FID_bAutoProcess (110); AutoProcessCutPoint on the next line is the alias at 110.
        /// </summary>
        AutoProcess = E_FID_usToneCurveEditorRangeSlider1st,
        AutoProcessCutPoint = E_FID_bAutoProcess,
        BANDING_NOISE_COLOR = E_FID_srBandingNoiseColor,
        BANDING_NOISE_MONOCHROME = E_FID_srBandingNoiseMonochrome,
        BandingNoiseColor = E_FID_srBandingNoiseColor,
        BandingNoiseMonochrome = E_FID_srBandingNoiseMonochrome,
        /// <summary>
        /// BinningMode resolves to E_FID_eFocus (83), the same value as ADJ_PARAM_FOCUS_MODE.
        /// BinningSetting resolves to E_FID_eBinningSetting (84).
        /// </summary>
        BinningMode = E_FID_eFocus,
        BinningSetting = E_FID_eBinningSetting,
        /// <summary>
        /// BlackClipping is E_FID_bShadingCorrectionSwitchMonochrome (112), and HighlightClipping
        /// further down is E_FID_bShadingCorrectionSwitchColor (111), so both share values with the
        /// shading correction switch aliases.
        /// </summary>
        BlackClipping = E_FID_bShadingCorrectionSwitchMonochrome,
        Bracket = E_FID_usBracket,
        Burst = E_FID_usBurst,
        CHROMA_NOISE_COLOR = E_FID_srChromaNoiseColor,
        COLOR_ABERRATION_ALLOWED_OFF = E_FID_bColorAberrationAllowedOFF,
        COLOR_ABERRATION_BLUE = E_FID_srColorAberrationBlue,
        COLOR_ABERRATION_CONTROL = E_FID_srColorAberrationControl,
        COLOR_ABERRATION_PROFILE = E_FID_srColorAberrationProfile,
        COLOR_ABERRATION_RED = E_FID_srColorAberrationRed,
        COLOR_ABERRATION_SWITCH = E_FID_eColorAberrationSwitch,
        COLOR_ADJUST_BLUE = E_FID_usColorAdjustBlue,
        COLOR_ADJUST_GREEN = E_FID_usColorAdjustGreen,
        COLOR_ADJUST_RED = E_FID_usColorAdjustRed,
        COLOR_HP_CORRECTION_SWITCH = E_FID_bColorHPCorrectionSwitch,
        COLOR_MIXING_BLUE = E_FID_usColorMixingBlue,
        COLOR_MIXING_GREEN = E_FID_usColorMixingGreen,
        COLOR_MIXING_RED = E_FID_usColorMixingRed,
        COLOR_MODE = E_FID_eColorMode,
        CONTRAST_COLOR = E_FID_srContrastColor,
        CONTRAST_MONOCHROME = E_FID_srContrastMonochrome,
        /// <summary>
        /// CamFileData and CamfileData differ only in case. C# allows both as separate identifiers,
        /// and both hold the value of E_FID_pCamfileData (5).
        /// </summary>
        CamFileData = E_FID_pCamfileData,
        CamfileData = E_FID_pCamfileData,
        ChromaNoiseColor = E_FID_srChromaNoiseColor,
        ChromaticAberRationSwitch = E_FID_eColorAberrationSwitch,
        ColorAberrationBlue = E_FID_srColorAberrationBlue,
        ColorAberrationControl = E_FID_srColorAberrationControl,
        ColorAberrationControlBlue = E_FID_srColorAberrationBlue,
        ColorAberrationControlProfile = E_FID_srColorAberrationProfile,
        ColorAberrationControlRed = E_FID_srColorAberrationRed,
        ColorAberrationProfile = E_FID_srColorAberrationProfile,
        ColorAberrationRed = E_FID_srColorAberrationRed,
        ColorAberrationSwitch = E_FID_eColorAberrationSwitch,
        ColorHPCorrectionSwitch = E_FID_bColorHPCorrectionSwitch,
        ColorMixingBlue = E_FID_usColorMixingBlue,
        ColorMixingGreen = E_FID_usColorMixingGreen,
        ColorMixingRed = E_FID_usColorMixingRed,
        ColorMixingSetting = E_FID_usColorMixingRed,
        ColorMode = E_FID_eColorMode,
        ColorModeEffectSlider = E_FID_srColorModeEffectSlider,
        /// <summary>
        /// ColorModeShootingCondition is E_FID_eCM_Desc (80), a different field from ColorMode,
        /// which is E_FID_eColorMode (33). WhiteBalanceShootingCondition (79) and
        /// WhiteBalancePreset (32) are split the same way.
        /// </summary>
        ColorModeShootingCondition = E_FID_eCM_Desc,
        ColorSpace = E_FID_eColorSpace,
        ColorSpaceStandardProfile = E_FID_eColorSpace,
        ContrastColor = E_FID_srContrastColor,
        ContrastMonochrome = E_FID_srContrastMonochrome,
        DARK_CURVE = E_FID_srDarkCurve,
        DCCroppingRaw = E_FID_usDCCroppingRaw,
        DEFRINGE_GREEN_FUZZINESS = E_FID_srDefringeGreenFuzziness,
        DEFRINGE_GREEN_HUE = E_FID_ssDefringeGreenHue,
        DEFRINGE_GREEN_RANGE = E_FID_srDefringeGreenRange,
        DEFRINGE_MAGENTA_FUZZINESS = E_FID_srDefringeMagentaFuzziness,
        DEFRINGE_MAGENTA_HUE = E_FID_ssDefringeMagentaHue,
        DEFRINGE_MAGENTA_RANGE = E_FID_srDefringeMagentaRange,
        DIFFRACTION_SWITCH_COLOR = E_FID_bDiffractionSwitchColor,
        DIFFRACTION_SWITCH_MONOCHROME = E_FID_bDiffractionSwitchMonochrome,
        DISTORTION_ALLOWED_OFF = E_FID_bDistortionAllowedOFF,
        DISTORTION_PROFILE_CONTROL_COLOR = E_FID_srDistortionProfileControlColor,
        DISTORTION_PROFILE_CONTROL_MONOCHROME = E_FID_srDistortionProfileControlMonochrome,
        DarkCurveEditor = E_FID_srDarkCurve,
        DefringeGreenFuzziness = E_FID_srDefringeGreenFuzziness,
        DefringeGreenHue = E_FID_ssDefringeGreenHue,
        DefringeGreenRange = E_FID_srDefringeGreenRange,
        DefringeGreenRangeFuzziness = E_FID_srDefringeGreenFuzziness,
        DefringeGreenRangeHue = E_FID_ssDefringeGreenHue,
        DefringeMagentaFuzziness = E_FID_srDefringeMagentaFuzziness,
        DefringeMagentaHue = E_FID_ssDefringeMagentaHue,
        DefringeMagentaRange = E_FID_srDefringeMagentaRange,
        DefringeMagentaRangeFuzziness = E_FID_srDefringeMagentaFuzziness,
        DefringeMagentaRangeHue = E_FID_ssDefringeMagentaHue,
        DefringeSwitch = E_FID_eDefringeSwitch,
        DiffractionSwitchColor = E_FID_bDiffractionSwitchColor,
        DiffractionSwitchMonochrome = E_FID_bDiffractionSwitchMonochrome,
        DisplayRatio = E_FID_srDisplayRatio,
        DistortionProfileControlColor = E_FID_srDistortionProfileControlColor,
        DistortionProfileControlMonochrome = E_FID_srDistortionProfileControlMonochrome,
        DistortionProfileSwitchColor = E_FID_bDistortionProfileSwitchColor,
        DistortionProfileSwitchMonochrome = E_FID_bDistortionProfileSwitchMonochrome,
        /// <summary>
        /// ExposureBiasCamera is E_FID_srExposureCamera (11). ExposureColor and ExposureMonochrome
        /// are the separate fields at 15 and 22.
        /// </summary>
        ExposureBiasCamera = E_FID_srExposureCamera,
        ExposureColor = E_FID_srExposureColor,
        ExposureCorrection = E_FID_eProcessMode,
        ExposureMonochrome = E_FID_srExposureMonochrome,
        FILM_GRAIN_ROUGHNESS = E_FID_srFilmGrainRoughness,
        FILM_GRAIN_SIZE = E_FID_srFilmGrainSize,
        FILM_GRAIN_SWITCH = E_FID_bFilmGrainSwitch,
        FLASH = E_FID_bFlash,
        FNumber = E_FID_urFNumber,
        FilmGrainRoughness = E_FID_srFilmGrainRoughness,
        FilmGrainSize = E_FID_srFilmGrainSize,
        FilmGrainSwitch = E_FID_bFilmGrainSwitch,
        FlashExposureStandardProfile = E_FID_srFlashExposure,
        FlashOn = E_FID_bFlash,
        FocalLength = E_FID_urFocalLength,
        FringeCorrectionSwitch = E_FID_eDefringeSwitch,
        GCRemovalColor = E_FID_usGCRemovalColor,
        GC_REMOVAL_COLOR = E_FID_usGCRemovalColor,
        GPUProcessSwitch = E_FID_bGPUProcessing,
        HIGHLIGHT_COLOR = E_FID_srHighlightColor,
        HIGHLIGHT_CORRECTION = E_FID_srHighlightCorrection,
        HIGHLIGHT_CURVE = E_FID_srHighlightCurve,
        HIGHLIGHT_MONOCHROME = E_FID_srHighlightMonochrome,
        /// <summary>
        /// The HP…LevelDisplay names alias the correction level fields (74 for colour, 76 for
        /// monochrome), and the HP…Switch names alias the switches (73 and 75).
        /// </summary>
        HPColorCorrectionLevelDisplay = E_FID_srColorHPCorrectionLevel,
        HPColorCorrectionSwitch = E_FID_bColorHPCorrectionSwitch,
        HPMonochromeCorrectionLevelDisplay = E_FID_srMonochromeHPCorrectionLevel,
        HPMonochromeCorrectionSwitch = E_FID_bMonochromeHPCorrectionSwitch,
        HighlightClipping = E_FID_bShadingCorrectionSwitchColor,
        HighlightColor = E_FID_srHighlightColor,
        HighlightCorrection = E_FID_srHighlightCorrection,
        HighlightCorrectionLevel = E_FID_srHighlightCorrection,
        HighlightCurveEditor = E_FID_srHighlightCurve,
        HighlightMonochrome = E_FID_srHighlightMonochrome,
        IN_CAMERA_TONE_CONTROL = E_FID_usInCameraToneControl,
        ISO_SPEED = E_FID_ulIsoSpeed,
        ImageHeight = E_FID_usHeight,
        ImageRotate = E_FID_eRotate,
        ImageSizeStandardProfile = E_FID_eImageSize,
        ImageUniqueID = E_FID_pImageUniqueID,
        ImageWidth = E_FID_usWidth,
        IsoSpeedSetting = E_FID_ulIsoSpeed,
        LIGHT_CURVE = E_FID_srLightCurve,
        LUMA_NOISE_COLOR = E_FID_srLumaNoiseColor,
        LUMA_NOISE_MONOCHROME = E_FID_srLumaNoiseMonochrome,
        LensProfileData = E_FID_pLensProfileData,
        LightCurveEditor = E_FID_srLightCurve,
        LumaNoiseColor = E_FID_srLumaNoiseColor,
        LumaNoiseMonochrome = E_FID_srLumaNoiseMonochrome,
        /// <summary>
        /// The LuminanceNoise and LumaNoise spellings are interchangeable aliases of 35 and 37.
        /// </summary>
        LuminanceNoiseColor = E_FID_srLumaNoiseColor,
        LuminanceNoiseMonochrome = E_FID_srLumaNoiseMonochrome,
        MONOCHROME_HP_CORRECTION_SWITCH = E_FID_bMonochromeHPCorrectionSwitch,
        MONOCHROME_TONE_BLUE = E_FID_usMonochromeToneBlue,
        MONOCHROME_TONE_EFFECT_SLIDER = E_FID_srMonochromeToneEffectSlider,
        MONOCHROME_TONE_GREEN = E_FID_usMonochromeToneGreen,
        MONOCHROME_TONE_PRESET = E_FID_eMonochromeTonePreset,
        MONOCHROME_TONE_RED = E_FID_usMonochromeToneRed,
        MonochromeHPCorrectionSwitch = E_FID_bMonochromeHPCorrectionSwitch,
        MonochromeToneBlue = E_FID_usMonochromeToneBlue,
        MonochromeToneEffectSlider = E_FID_srMonochromeToneEffectSlider,
        MonochromeToneGreen = E_FID_usMonochromeToneGreen,
        MonochromeTonePreset = E_FID_eMonochromeTonePreset,
        MonochromeToneRed = E_FID_usMonochromeToneRed,
        ObjectDistance = E_FID_urObjectDistance,
        PROCESS_VERSION = E_FID_eProcessVersion,
        PreliminaryFileName = E_FID_pPreliminaryFilename,
        PreviewRawHeight = E_FID_usPreviewRawHeight,
        PreviewRawWidth = E_FID_usPreviewRawWidth,
        ProcessVersion = E_FID_eProcessVersion,
        RESIDUAL_COLOR = E_FID_srResidualColor,
        RESIDUAL_MONOCHROME = E_FID_srResidualMonochrome,
        ResidualColor = E_FID_srResidualColor,
        ResidualMonochrome = E_FID_srResidualMonochrome,
        SATURATION_COLOR = E_FID_srSaturationColor,
        SENSOR_MODEL = E_FID_eSensorModel,
        SHADING_CORRECTION_BLUE_COLOR = E_FID_srShadingCorrectionBlueColor,
        SHADING_CORRECTION_BLUE_MONOCHROME = E_FID_srShadingCorrectionBlueMonochrome,
        SHADING_CORRECTION_RED_COLOR = E_FID_srShadingCorrectionRedColor,
        SHADING_CORRECTION_RED_MONOCHROME = E_FID_srShadingCorrectionRedMonochrome,
        SHADING_CORRECTION_SWITCH_COLOR = E_FID_bShadingCorrectionSwitchColor,
        SHADING_CORRECTION_SWITCH_MONOCHROME = E_FID_bShadingCorrectionSwitchMonochrome,
        SHADOW_COLOR = E_FID_srShadowColor,
        SHADOW_CURVE = E_FID_srShadowCurve,
        SHADOW_MONOCHROME = E_FID_srShadowMonochrome,
        SHARPNESS_COLOR = E_FID_srSharpnessColor,
        SHARPNESS_MONOCHROME = E_FID_srSharpnessMonochrome,
        SaturationColor = E_FID_srSaturationColor,
        SensorModel = E_FID_eSensorModel,
        ShadingCorrectionBlueColor = E_FID_srShadingCorrectionBlueColor,
        ShadingCorrectionBlueMonochrome = E_FID_srShadingCorrectionBlueMonochrome,
        ShadingCorrectionRedColor = E_FID_srShadingCorrectionRedColor,
        ShadingCorrectionRedMonochrome = E_FID_srShadingCorrectionRedMonochrome,
        ShadingCorrectionSwitchColor = E_FID_bShadingCorrectionSwitchColor,
        ShadingCorrectionSwitchMonochrome = E_FID_bShadingCorrectionSwitchMonochrome,
        ShadowColor = E_FID_srShadowColor,
        ShadowCurveEditor = E_FID_srShadowCurve,
        ShadowMonochrome = E_FID_srShadowMonochrome,
        SharpnessColor = E_FID_srSharpnessColor,
        SharpnessMonochrome = E_FID_srSharpnessMonochrome,
        ShutterSpeed = E_FID_urShutterSpeed,
        TONE_CURVE_EDITOR_DARK_MONOCHROME = E_FID_srToneCurveEditorDarkMonochrome,
        TONE_CURVE_EDITOR_HIGHLIGHT_MONOCHROME = E_FID_srToneCurveEditorHighlightMonochrome,
        TONE_CURVE_EDITOR_LIGHT_MONOCHROME = E_FID_srToneCurveEditorLightMonochrome,
        TONE_CURVE_EDITOR_RANGE_SLIDER_1ST = E_FID_usToneCurveEditorRangeSlider1st,
        TONE_CURVE_EDITOR_RANGE_SLIDER_1ST_MONOCHROME = E_FID_usToneCurveEditorRangeSlider1stMonochrome,
        TONE_CURVE_EDITOR_RANGE_SLIDER_2ND = E_FID_usToneCurveEditorRangeSlider2nd,
        TONE_CURVE_EDITOR_RANGE_SLIDER_2ND_MONOCHROME = E_FID_usToneCurveEditorRangeSlider2ndMonochrome,
        TONE_CURVE_EDITOR_RANGE_SLIDER_3RD = E_FID_usToneCurveEditorRangeSlider3rd,
        TONE_CURVE_EDITOR_RANGE_SLIDER_3RD_MONOCHROME = E_FID_usToneCurveEditorRangeSlider3rdMonochrome,
        TONE_CURVE_EDITOR_RANGE_SLIDER_4TH = E_FID_usToneCurveEditorRangeSlider4th,
        TONE_CURVE_EDITOR_RANGE_SLIDER_4TH_MONOCHROME = E_FID_usToneCurveEditorRangeSlider4thMonochrome,
        TONE_CURVE_EDITOR_RANGE_SLIDER_5TH = E_FID_usToneCurveEditorRangeSlider5th,
        TONE_CURVE_EDITOR_RANGE_SLIDER_5TH_MONOCHROME = E_FID_usToneCurveEditorRangeSlider5thMonochrome,
        TONE_CURVE_EDITOR_SHADOW_MONOCHROME = E_FID_srToneCurveEditorShadowMonochrome,
        TONE_CURVE_EDITOR_STRING_COLOR = E_FID_eToneCurveEditorStringColor,
        TRIMMING_BOTTOM = E_FID_usTrimmingBottom,
        TRIMMING_LEFT = E_FID_usTrimmingLeft,
        TRIMMING_RIGHT = E_FID_usTrimmingRight,
        TRIMMING_TOP = E_FID_usTrimmingTop,
        ToneCurveEditorDarkMonochrome = E_FID_srToneCurveEditorDarkMonochrome,
        ToneCurveEditorHighlightMonochrome = E_FID_srToneCurveEditorHighlightMonochrome,
        ToneCurveEditorHistogramColor = E_FID_pToneCurveEditorHistogram,
        ToneCurveEditorLightMonochrome = E_FID_srToneCurveEditorLightMonochrome,
        ToneCurveEditorRangeSlider1st = E_FID_usToneCurveEditorRangeSlider1st,
        ToneCurveEditorRangeSlider1stMonochrome = E_FID_usToneCurveEditorRangeSlider1stMonochrome,
        ToneCurveEditorRangeSlider2nd = E_FID_usToneCurveEditorRangeSlider2nd,
        ToneCurveEditorRangeSlider2ndMonochrome = E_FID_usToneCurveEditorRangeSlider2ndMonochrome,
        ToneCurveEditorRangeSlider3rd = E_FID_usToneCurveEditorRangeSlider3rd,
        ToneCurveEditorRangeSlider3rdMonochrome = E_FID_usToneCurveEditorRangeSlider3rdMonochrome,
        ToneCurveEditorRangeSlider4th = E_FID_usToneCurveEditorRangeSlider4th,
        ToneCurveEditorRangeSlider4thMonochrome = E_FID_usToneCurveEditorRangeSlider4thMonochrome,
        ToneCurveEditorRangeSlider5th = E_FID_usToneCurveEditorRangeSlider5th,
        ToneCurveEditorRangeSlider5thMonochrome = E_FID_usToneCurveEditorRangeSlider5thMonochrome,
        ToneCurveEditorShadowMonochrome = E_FID_srToneCurveEditorShadowMonochrome,
        /// <summary>
        /// The Trimming…Display names map width to E_FID_usTrimmingRight (71) and height to
        /// E_FID_usTrimmingBottom (72). They carry whatever those fields hold, because an enum
        /// alias does no conversion between edges and sizes.
        /// </summary>
        TrimmingHeightDisplay = E_FID_usTrimmingBottom,
        TrimmingLeftDisplay = E_FID_usTrimmingLeft,
        TrimmingTopDisplay = E_FID_usTrimmingTop,
        TrimmingWidthDisplay = E_FID_usTrimmingRight,
        UniqueIDStandardProfile = E_FID_pImageUniqueID,
        VIGNETTING_CORRECTION_EFFECT = E_FID_bVignettingCorrectionEffect,
        VIGNETTING_EFFECT_AMOUNT = E_FID_srVignettingEffectAmount,
        VIGNETTING_EFFECT_MIDPOINT = E_FID_srVignettingEffectMidpoint,
        VIGNETTING_EFFECT_SWITCH = E_FID_bVignettingEffectSwitch,
        VIGNETTING_MANUAL_AMOUNT_COLOR = E_FID_srVignettingManualAmountColor,
        VIGNETTING_MANUAL_AMOUNT_MONOCHROME = E_FID_srVignettingManualAmountMonochrome,
        VIGNETTING_MANUAL_RADIUS_COLOR = E_FID_srVignettingManualRadiusColor,
        VIGNETTING_MANUAL_RADIUS_MONOCHROME = E_FID_srVignettingManualRadiusMonochrome,
        VIGNETTING_PROFILE_SWITCH_COLOR = E_FID_bVignettingProfileSwitchColor,
        VIGNETTING_PROFILE_SWITCH_MONOCHROME = E_FID_bVignettingProfileSwitchMonochrome,
        VignettingEffectAmount = E_FID_srVignettingEffectAmount,
        VignettingEffectMidpoint = E_FID_srVignettingEffectMidpoint,
        VignettingEffectSwitch = E_FID_bVignettingEffectSwitch,
        VignettingManualAmountColor = E_FID_srVignettingManualAmountColor,
        VignettingManualAmountMonochrome = E_FID_srVignettingManualAmountMonochrome,
        VignettingManualRadiusColor = E_FID_srVignettingManualRadiusColor,
        VignettingManualRadiusMonochrome = E_FID_srVignettingManualRadiusMonochrome,
        VignettingProfileSwitchColor = E_FID_bVignettingProfileSwitchColor,
        VignettingProfileSwitchMonochrome = E_FID_bVignettingProfileSwitchMonochrome,
        WHITE_BALANCE_PRESET = E_FID_eWhiteBalancePreset,
        WhiteBalancePreset = E_FID_eWhiteBalancePreset,
        WhiteBalanceShootingCondition = E_FID_eWB_Desc,
        /// <summary>
        /// WindowIDDCTemperature is E_FID_srWhiteBalanceTemperature (68), while WindowIduniqueID is
        /// E_FID_usWindowID (67).
        /// </summary>
        WindowIDDCTemperature = E_FID_srWhiteBalanceTemperature,
        WindowIduniqueID = E_FID_usWindowID,
        X3FILLLIGHT_COLOR = E_FID_srX3FillLightColor,
        X3FILLLIGHT_MONOCHROME = E_FID_srX3FillLightMonochrome,
        X3FillLightColor = E_FID_srX3FillLightColor,
        X3FillLightMonochrome = E_FID_srX3FillLightMonochrome,
        ZoomBottom = E_FID_usZoomBottom,
        /// <summary>
        /// ZoomDisplayLeft resolves to E_FID_bAutoProcess (110), not to E_FID_usZoomDisplayLeft
        /// (122); that field and the other ZoomDisplay fields have no alias.
        /// </summary>
        ZoomDisplayLeft = E_FID_bAutoProcess,
        ZoomLeft = E_FID_usZoomLeft,
        ZoomRight = E_FID_usZoomRight,
        ZoomTop = E_FID_usZoomTop,
        bDiffractionSwitchColor = E_FID_bDiffractionSwitchColor,
        bDiffractionSwitchMonochrome = E_FID_bDiffractionSwitchMonochrome,
        bDistortionProfileSwitchColor = E_FID_bDistortionProfileSwitchColor,
        bDistortionProfileSwitchMonochrome = E_FID_bDistortionProfileSwitchMonochrome,
        bShadingCorrectionSwitchColor = E_FID_bShadingCorrectionSwitchColor,
        bShadingCorrectionSwitchMonochrome = E_FID_bShadingCorrectionSwitchMonochrome,
        bVignettingProfileSwitchColor = E_FID_bVignettingProfileSwitchColor,
        bVignettingProfileSwitchMonochrome = E_FID_bVignettingProfileSwitchMonochrome,
        /// <summary>
        /// The lowercase names with _color and _mono suffixes alias the same fields as their
        /// CamelCase and upper-case twins; bandingNoise_color, BandingNoiseColor and
        /// BANDING_NOISE_COLOR are all 36.
        /// </summary>
        bandingNoise_color = E_FID_srBandingNoiseColor,
        bandingNoise_mono = E_FID_srBandingNoiseMonochrome,
        chromaNoise_color = E_FID_srChromaNoiseColor,
        colorAberrationSwitch = E_FID_eColorAberrationSwitch,
        colorHPCorrectionSwitch = E_FID_bColorHPCorrectionSwitch,
        colorModeEffectSlider = E_FID_srColorModeEffectSlider,
        color_mode = E_FID_eColorMode,
        contrast_color = E_FID_srContrastColor,
        contrast_mono = E_FID_srContrastMonochrome,
        darkCurve = E_FID_srDarkCurve,
        diffractionSwitchColor = E_FID_bDiffractionSwitchColor,
        diffractionSwitchMonochrome = E_FID_bDiffractionSwitchMonochrome,
        duoTonePreset = E_FID_eDuoTonePreset,
        duotone_preset = E_FID_eDuoTonePreset,
        eColorAberrationSwitch = E_FID_eColorAberrationSwitch,
        expnetDisplay = E_FID_srExpnet,
        exposure_color = E_FID_srExposureColor,
        exposure_mono = E_FID_srExposureMonochrome,
        exptimeDisplay = E_FID_srExptime,
        filmGrainRoughness = E_FID_srFilmGrainRoughness,
        filmGrainSize = E_FID_srFilmGrainSize,
        filmGrainSwitch = E_FID_bFilmGrainSwitch,
        gcRemoval_color = E_FID_usGCRemovalColor,
        highlightCurve = E_FID_srHighlightCurve,
        highlight_color = E_FID_srHighlightColor,
        highlight_mono = E_FID_srHighlightMonochrome,
        inCameraToneControl = E_FID_usInCameraToneControl,
        lightCurve = E_FID_srLightCurve,
        lumaNoise_color = E_FID_srLumaNoiseColor,
        lumaNoise_mono = E_FID_srLumaNoiseMonochrome,
        monochromeHPCorrectionSwitch = E_FID_bMonochromeHPCorrectionSwitch,
        monochromeToneEffectSlider = E_FID_srMonochromeToneEffectSlider,
        monochromeTonePreset = E_FID_eMonochromeTonePreset,
        pCamfileData = E_FID_pCamfileData,
        pLensProfileData = E_FID_pLensProfileData,
        residual_color = E_FID_srResidualColor,
        residual_mono = E_FID_srResidualMonochrome,
        saturation_color = E_FID_srSaturationColor,
        shadingCorrectionSwitchColor = E_FID_bShadingCorrectionSwitchColor,
        shadingCorrectionSwitchMonochrome = E_FID_bShadingCorrectionSwitchMonochrome,
        shadowCurve = E_FID_srShadowCurve,
        shadow_color = E_FID_srShadowColor,
        shadow_mono = E_FID_srShadowMonochrome,
        sharpness_color = E_FID_srSharpnessColor,
        sharpness_mono = E_FID_srSharpnessMonochrome,
        toneCurveEditorDarkMonochrome = E_FID_srToneCurveEditorDarkMonochrome,
        toneCurveEditorHighlightMonochrome = E_FID_srToneCurveEditorHighlightMonochrome,
        toneCurveEditorLightMonochrome = E_FID_srToneCurveEditorLightMonochrome,
        toneCurveEditorRangeSlider1st = E_FID_usToneCurveEditorRangeSlider1st,
        toneCurveEditorRangeSlider1stMonochrome = E_FID_usToneCurveEditorRangeSlider1stMonochrome,
        toneCurveEditorRangeSlider2nd = E_FID_usToneCurveEditorRangeSlider2nd,
        toneCurveEditorRangeSlider2ndMonochrome = E_FID_usToneCurveEditorRangeSlider2ndMonochrome,
        toneCurveEditorRangeSlider3rd = E_FID_usToneCurveEditorRangeSlider3rd,
        toneCurveEditorRangeSlider3rdMonochrome = E_FID_usToneCurveEditorRangeSlider3rdMonochrome,
        toneCurveEditorRangeSlider4th = E_FID_usToneCurveEditorRangeSlider4th,
        toneCurveEditorRangeSlider4thMonochrome = E_FID_usToneCurveEditorRangeSlider4thMonochrome,
        toneCurveEditorRangeSlider5th = E_FID_usToneCurveEditorRangeSlider5th,
        toneCurveEditorRangeSlider5thMonochrome = E_FID_usToneCurveEditorRangeSlider5thMonochrome,
        toneCurveEditorShadowMonochrome = E_FID_srToneCurveEditorShadowMonochrome,
        toneCurveEditorStringColor = E_FID_eToneCurveEditorStringColor,
        vignettingEffectAmount = E_FID_srVignettingEffectAmount,
        vignettingEffectMidpoint = E_FID_srVignettingEffectMidpoint,
        vignettingEffectSwitch = E_FID_bVignettingEffectSwitch,
        whitebalance_preset = E_FID_eWhiteBalancePreset,
        x3filllight_color = E_FID_srX3FillLightColor,
        x3filllight_mono = E_FID_srX3FillLightMonochrome,
    }

    /// <summary>
    /// Binning choices stored as ushort. default(EBinningSettingParameters) equals
    /// E_BINNING_ALWAYS_ON (0), and EBINNING_NULL aliases E_BINNING_FILE_SETTING (2) rather than 0.
    /// </summary>
    public enum EBinningSettingParameters : ushort
    {
        E_BINNING_ALWAYS_ON = 0,
        E_BINNING_ALWAYS_OFF,
        E_BINNING_FILE_SETTING,

        BINNING_OFF = E_BINNING_ALWAYS_OFF,
        BINNING_ON = E_BINNING_ALWAYS_ON,
        E_BINNING_OFF = E_BINNING_ALWAYS_OFF,
        OFF = E_BINNING_ALWAYS_OFF,
        EBINNING_NULL = E_BINNING_FILE_SETTING,
    }
    /// <summary>
    /// Values run from OFF 0 to BOTH 3, and BOTH equals MANUAL (1) | PROFILE (2) numerically,
    /// although no [Flags] attribute is set. The alias ON is MANUAL (1), while turnOn, AUTO,
    /// SWITCH_ON_AUTO and SYSTEM are PROFILE (2), so ON and turnOn hold different values.
    /// </summary>
    public enum EColorAberrationSwitch : ushort
    {
        E_ABERRATION_OFF = 0,
        E_ABERRATION_MANUAL,
        E_ABERRATION_PROFILE,
        E_ABERRATION_BOTH,

        OFF = E_ABERRATION_OFF,
        SWITCH_OFF = E_ABERRATION_OFF,
        turnOff = E_ABERRATION_OFF,
        ON = E_ABERRATION_MANUAL,
        turnOn = E_ABERRATION_PROFILE,
        turnOnAdjustment = E_ABERRATION_BOTH,
        AUTO = E_ABERRATION_PROFILE,
        SWITCH_ON_AUTO = E_ABERRATION_PROFILE,
        SYSTEM = E_ABERRATION_PROFILE,
    }

    /// <summary>
    /// Colour modes numbered 0 to 20 by position. E_COLOR_MODE_UNKNOWN (0) is the default and is
    /// also NONE, None and CM_INITIAL. __DUMMY__ sits at 255, well above the last mode,
    /// E_COLOR_MODE_LOOK (20).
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
        /// <summary>
        /// E_COLOR_MODE_OFF counts to 14; CM_FLAT and originalColorControl below resolve to it.
        /// </summary>
        E_COLOR_MODE_OFF,
        E_COLOR_MODE_POWDERBLUE,
        E_COLOR_MODE_DUOTONE,
        E_COLOR_MODE_WARMGOLD,
        E_COLOR_MODE_RICH,
        E_COLOR_MODE_CALM,
        E_COLOR_MODE_LOOK,

        __DUMMY__ = 0xFF,
        BLUE_COLOR = E_COLOR_MODE_POWDERBLUE,
        CINEMATIC = E_COLOR_MODE_CINEMA,
        CM_FLAT = E_COLOR_MODE_OFF,
        CM_INITIAL = E_COLOR_MODE_UNKNOWN,
        CM_LANDSCAPE = E_COLOR_MODE_LANDSCAPE,
        CM_MONOCHROME = E_COLOR_MODE_MONOCHROME,
        CM_NEUTRAL = E_COLOR_MODE_NEUTRAL,
        CM_PORTRAIT = E_COLOR_MODE_PORTRAIT,
        CM_SEPHIA = E_COLOR_MODE_SEPIA,
        CM_STANDARD = E_COLOR_MODE_STANDARD,
        CM_VIVID = E_COLOR_MODE_VIVID,
        /// <summary>
        /// DUOTONE, DuoTone and duoTone differ only in case and all equal E_COLOR_MODE_DUOTONE
        /// (16).
        /// </summary>
        DUOTONE = E_COLOR_MODE_DUOTONE,
        DuoTone = E_COLOR_MODE_DUOTONE,
        duoTone = E_COLOR_MODE_DUOTONE,
        FOVEON_CINEMA_BLUE = E_COLOR_MODE_FCBLUE,
        FOVEON_CINEMA_GREEN = E_COLOR_MODE_FCGREEN,
        FOVEON_CINEMA_YELLOW = E_COLOR_MODE_FCYELLOW,
        LANDSCAPE = E_COLOR_MODE_LANDSCAPE,
        MONOCHROME = E_COLOR_MODE_MONOCHROME,
        NEUTRAL = E_COLOR_MODE_NEUTRAL,
        NONE = E_COLOR_MODE_UNKNOWN,
        None = E_COLOR_MODE_UNKNOWN,
        PORTRAIT = E_COLOR_MODE_PORTRAIT,
        STANDARD = E_COLOR_MODE_STANDARD,
        SUNSET_RED = E_COLOR_MODE_SUNSETRED,
        VIVID = E_COLOR_MODE_VIVID,
        monochromePrint = E_COLOR_MODE_MONOCHROME,
        originalColorControl = E_COLOR_MODE_OFF,
    }
    /// <summary>
    /// Duo-tone presets numbered 0 to 10 by position. COMPLEMENTARY_COLOR sits apart at 255, and
    /// None and none both alias the UNKNOWN value 0.
    /// </summary>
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

        COMPLEMENTARY_COLOR = 0xFF,
        None = E_COLOR_MODE_DUO_TONE_UNKNOWN,
        none = E_COLOR_MODE_DUO_TONE_UNKNOWN,
    }
    /// <summary>
    /// Three curve modes, 0 to 2, with E_CURVE_MODE_UNKNOWN as the default.
    /// </summary>
    public enum ECurveMode : ushort
    {
        E_CURVE_MODE_UNKNOWN = 0,
        E_CURVE_MODE_LINEAR,
        E_CURVE_MODE_ORIGINAL,
    }

    /// <summary>
    /// Developing targets stored as UInt32, numbered 0 to 13 by position, with E_NONE at 0xFFFF
    /// (65535). The values line up member for member with E_DEVELOPING_DESIGNATION at the end of
    /// this file, except 8 (E_DIVIDE_SAVE), which has a name only here, so a cast between the two
    /// keeps the corresponding member.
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
        E_NONE = 0xFFFF,

        /// <summary>
        /// DRAPERE is E_QUICKPREVIEW_DEVELOPING (9), FINISH is E_FURUREZO_DEVELOPMENT (1), INVALID
        /// is E_NONE, PROOF is E_PREVIEW_DEVELOPING (0), and ZOOMDEVELOP is E_ZOOM_DEVELOPING (10).
        /// </summary>
        E_DevelopingDesignation_DRAPERE = E_QUICKPREVIEW_DEVELOPING,
        E_DevelopingDesignation_FINISH = E_FURUREZO_DEVELOPMENT,
        E_DevelopingDesignation_INVALID = E_NONE,
        E_DevelopingDesignation_PROOF = E_PREVIEW_DEVELOPING,
        E_DevelopingDesignation_ZOOMDEVELOP = E_ZOOM_DEVELOPING,
    }

    /// <summary>
    /// OFF 0, G 1, M 2 and GM 3, with GM equal to G | M numerically, although no [Flags] attribute
    /// is set. COLOR_FRINGE_CORRECT aliases E_DEFRINGE_M, VH_FRINGE_CORRECT aliases E_DEFRINGE_G,
    /// and COLOR_VH_FRINGE_CORRECT aliases E_DEFRINGE_GM.
    /// </summary>
    public enum EFringeCorrectionSwitch : ushort
    {
        E_DEFRINGE_OFF = 0,
        E_DEFRINGE_G,
        E_DEFRINGE_M,
        E_DEFRINGE_GM,

        COLOR_FRINGE_CORRECT = E_DEFRINGE_M,
        VH_FRINGE_CORRECT = E_DEFRINGE_G,
        COLOR_VH_FRINGE_CORRECT = E_DEFRINGE_GM,
    }

    /// <summary>
    /// Numbered 1 to 22 from E_MARK = 1, so no member has 0. default(EFunctionMode) is an unnamed
    /// value, for which Enum.IsDefined returns false and ToString returns the digits.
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
        /// <summary>
        /// The rating members run from 9 (E_RATE_ONE) to 13 (E_RATE_FIVE), with E_RATE_NONE at 14.
        /// The labels follow at 15 to 20, and the two _SYNC rotations at 21 and 22.
        /// </summary>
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
    /// 0 to 4 and 11 are non-negative and the other codes are negative. A test for value &lt; 0
    /// therefore does not catch MEMORY_SYSTEM_CAPCITY_ERROR (11), its alias
    /// IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE, or ERR_REQUIRED_COMPOSE (4). Numbers
    /// between the named ones, such as -3 or -12, have no name.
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

        ERR_REQUIRED_COMPOSE = RequestCompose,
        IPP_RETURN_CODE_OK = Success,
        OK = Success,
        IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE = MEMORY_SYSTEM_CAPCITY_ERROR,
    }

    /// <summary>
    /// Memory_Full is -13 here and in EIFReturnCode, but Add_Memory_Use is -14, which EIFReturnCode
    /// names Internal_Error. An int cast to the other of the two enums therefore gets a different
    /// name for -14.
    /// </summary>
    public enum EIFSurfaceReturnCode
    {
        Success = 0,            // success（iFormLib API）
        Error = -1,             // error（iFormLib API）
        Memory_Full = -13,      // memory insufficient（iFormLib API）
        Add_Memory_Use = -14,   // plural,

        IPP_RETURN_CODE_OK = Success,
    }

    /// <summary>
    /// Three modes, 0 to 2, with E_TOOL_NORMAL as the default.
    /// </summary>
    public enum EMultipleExposureAndHDRSwitch : ushort
    {
        E_TOOL_NORMAL = 0,
        E_TOOL_MULTIEXP,
        E_TOOL_HDR,
    }

    /// <summary>
    /// Stored as ushort: COLOR is 0, MONO is 1 and NONE is 0xFFFF (65535, the largest ushort).
    /// Explicit values 3 to 7 follow for MODE_MERGE, EM_ALL_PROCESS, EDIT, ADJUST_TRIMMING and
    /// BLACKPOINT, and 2 has no name. All the COLOR spellings, plus EM_NORMAL_PROCESS, ModeStandard
    /// and MODE_SINGLE, share 0, so a stored 0 does not say which name was meant.
    /// </summary>
    public enum EProcessMode : ushort
    {
        E_PROCESS_MODE_COLOR = 0,
        E_PROCESS_MODE_MONO,
        E_PROCESS_MODE_NONE = 0xFFFF,

        EM_NORMAL_PROCESS = E_PROCESS_MODE_COLOR,
        MODE_MERGE = 3,
        EM_ALL_PROCESS = 4,
        EDIT = 5,
        ADJUST_TRIMMING = 6,
        BLACKPOINT = 7,
        COLOR = E_PROCESS_MODE_COLOR,
        Color = E_PROCESS_MODE_COLOR,
        PROCESS_COLOR = E_PROCESS_MODE_COLOR,
        eProcessModeColor = E_PROCESS_MODE_COLOR,
        E_SPPA_MODE_COLOR = E_PROCESS_MODE_COLOR,
        PROCESS_MODE_0 = E_PROCESS_MODE_COLOR,
        MONO = E_PROCESS_MODE_MONO,
        Mono = E_PROCESS_MODE_MONO,
        Monochrome = E_PROCESS_MODE_MONO,
        PROCESS_BW = E_PROCESS_MODE_MONO,
        eProcessModeMono = E_PROCESS_MODE_MONO,
        PROCESS_MODE_1 = E_PROCESS_MODE_MONO,
        EM_PROCESS_MODE_NORMAL = EM_NORMAL_PROCESS,
        ModeStandard = EM_NORMAL_PROCESS,
        MODE_SINGLE = EM_NORMAL_PROCESS,
        ModeBracket = MODE_MERGE,
    }

    /// <summary>
    /// Stored as ulong. Each value reads as four 16-bit fields, most significant first; for
    /// example, E_PROCESS_1310 = 0x0001000300010000 gives 1, 3, 1 and 0. Plain numeric comparison
    /// therefore orders by the first field, then the next, so E_PROCESS_1320 &lt; E_PROCESS_2000,
    /// and FFFE and FFFF sort above every other member.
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
        /// <summary>
        /// This value splits into the fields 3, 1, 0 and 0, which places it above E_PROCESS_3000
        /// and below E_PROCESS_3110.
        /// </summary>
        E_PROCESS_3040 = 0x0003000100000000,
        E_PROCESS_3110 = 0x0003000100010000,
        E_PROCESS_3120 = 0x0003000100020000,
        E_PROCESS_3130 = 0x0003000100030000,
        E_PROCESS_4000 = 0x0004000000000000,
        E_PROCESS_4010 = 0x0004000000010000,
        E_PROCESS_6000 = 0x0006000000000000,
        E_PROCESS_7000 = 0x0007000000000000,
        E_PROCESS_8000 = 0x0008000000000000,
        E_PROCESS_FFFE = 0xFFFE000000000000,
        E_PROCESS_FFFF = 0xFFFF000000000000,

        /// <summary>
        /// EV_1_62 splits into 1, 6, 2 and 0, so it sorts above E_PROCESS_1320 and below
        /// E_PROCESS_2000. EV_3_0 aliases E_PROCESS_3000, and sdqh_bayer_Ver aliases
        /// E_PROCESS_7000.
        /// </summary>
        EV_1_62 = 0x0001000600020000,
        EV_3_0 = E_PROCESS_3000,
        sdqh_bayer_Ver = E_PROCESS_7000,
    }

    /// <summary>
    /// Status codes numbered by position from E_RTS_NORMAL = 0 to E_RTS_OUTPUT_NULL_ERROR = 36,
    /// followed by Continue, RP_EXECUTE and RP_NOT_EXECUTE at 0x100 to 0x102 (256 to 258).
    /// Inserting a member anywhere in the first run renumbers every later code.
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
        /// Counts to 11, the same number as EIFReturnCode.MEMORY_SYSTEM_CAPCITY_ERROR.
        /// </summary>
        E_RTS_MEMORY_SYSTEM_CAPCITY_ERROR,

        // CameraControlRequestProcess RESULT
        E_RTS_REQPRO_RTN_CANCEL_SUCCESS,
        /// <summary>
        /// The E_RTS_REQPRO_RTN_ codes (12 to 18) have different numbers from the EIFReturnCode
        /// members with similar names; Cancel_Success there is 1, for example, but 12 here. A plain
        /// cast between the two enums therefore does not map one onto the other.
        /// </summary>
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

        /// <summary>
        /// SUCCESS aliases E_RTS_NORMAL (0), E_ALREADY_CHECKED aliases
        /// E_RTS_VALID_ONLY_FOR_FIRST_TIME (5), and E_RTS_PLUGIN_LOAD aliases
        /// E_RTS_PLUGIN_DLL_NOT_FOUND (3).
        /// </summary>
        SUCCESS = E_RTS_NORMAL,
        E_ALREADY_CHECKED = E_RTS_VALID_ONLY_FOR_FIRST_TIME,
        E_RTS_PLUGIN_LOAD = E_RTS_PLUGIN_DLL_NOT_FOUND,

        Continue = 0x100,
        RP_EXECUTE = 0x101,
        RP_NOT_EXECUTE = 0x102,
    }

    /// <summary>
    /// Orientations stored as ushort: E_ROTATE_UNKNOWN 0, E_ROTATE_0 1, 0_MIRROR 2, 180 3,
    /// 180_MIRROR 4, 90CCW_MIRROR 5, 90CW 6, 90CW_MIRROR 7 and 90CCW 8. default(ERotate) is
    /// E_ROTATE_UNKNOWN, not E_ROTATE_0.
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

        /// <summary>
        /// NONE, NORMAL, DEFAULT, E_ROTATE_NONE and kRotateNormal are all E_ROTATE_0 (1), but
        /// kRotateNone is E_ROTATE_UNKNOWN (0). BOTH is E_ROTATE_180 (3).
        /// </summary>
        BOTH = E_ROTATE_180,
        DEFAULT = E_ROTATE_0,
        NONE = E_ROTATE_0,
        NORMAL = E_ROTATE_0,
        E_ROTATE_NONE = E_ROTATE_0,
        kRotateNone = E_ROTATE_UNKNOWN,
        kRotateNormal = E_ROTATE_0,
        /// <summary>
        /// Dortanex_RL_270, E_ROTATE_CW270, LEFT_90, M90, ROTATE_90_CCW and kRotate90CCW are
        /// E_ROTATE_90CCW (8). Dortanex_RL_90, E_ROTATE_CW90, RIGHT_90, R90, ROTATE_90_CW and
        /// kRotate90CW are E_ROTATE_90CW (6).
        /// </summary>
        Dortanex_RL_90 = E_ROTATE_90CW,
        Dortanex_RL_180 = E_ROTATE_180,
        Dortanex_RL_270 = E_ROTATE_90CCW,
        E_ROTATE_CW90 = E_ROTATE_90CW,
        E_ROTATE_CW180 = E_ROTATE_180,
        E_ROTATE_CW270 = E_ROTATE_90CCW,
        /// <summary>
        /// The TURN aliases map LR to E_ROTATE_0_MIRROR (2) and UD to E_ROTATE_180_MIRROR (4).
        /// Their CW90 forms sit on 7 and 5, the same values as MR90 and MR270.
        /// </summary>
        E_ROTATE_TURN_LR = E_ROTATE_0_MIRROR,
        E_ROTATE_TURN_LR_CW90 = E_ROTATE_90CW_MIRROR,
        E_ROTATE_TURN_UD = E_ROTATE_180_MIRROR,
        E_ROTATE_TURN_UD_CW90 = E_ROTATE_90CCW_MIRROR,
        FOVb = E_ROTATE_UNKNOWN,
        LEFT_90 = E_ROTATE_90CCW,
        RIGHT_90 = E_ROTATE_90CW,
        M90 = E_ROTATE_90CCW,
        R90 = E_ROTATE_90CW,
        MR90 = E_ROTATE_90CW_MIRROR,
        MR270 = E_ROTATE_90CCW_MIRROR,
        ROTATE_90_CCW = E_ROTATE_90CCW,
        ROTATE_90_CW = E_ROTATE_90CW,
        ROTATE_90_CCW_FLIP_V = E_ROTATE_90CCW_MIRROR,
        ROTATE_90_CW_FLIP_V = E_ROTATE_90CW_MIRROR,
        kRotate180 = E_ROTATE_180,
        kRotate90CCW = E_ROTATE_90CCW,
        kRotate90CW = E_ROTATE_90CW,
    }

    /// <summary>
    /// Sensor identifiers with explicit, sparse values: 0, 7, 13, 20, 22 to 24, 43, 44 and 46.
    /// Numbers in the gaps have no name, so Enum.IsDefined returns false for them and ToString
    /// returns the digits. Several aliases share one sensor value; SD9 and SD10, for example, are
    /// both 7.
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

        SD9 = E_SENSOR_F7,
        SD10 = E_SENSOR_F7,
        SD14 = E_SENSOR_F13,
        kSensorDP1 = E_SENSOR_F13,
        DP2MERRILL = E_SENSOR_F20,
        kSensorSD1 = E_SENSOR_F20,
        SENSOR_MODEL_DP = E_SENSOR_DP23,
        SENSOR_MODEL_CAP_23 = E_SENSOR_F23,
        DPSD_QUATTRO_TOP = E_SENSOR_TIGER,
        DQ2 = E_SENSOR_TIGER,
        kSensorSDQH = E_SENSOR_TIGER,
        fp = E_SENSOR_KN410,
        SENSOR_MODEL_60D = E_SENSOR_KN410,
        fpL = E_SENSOR_KN455,
        SENSOR_MODEL_FP_L = E_SENSOR_KN455,
        fpL2 = E_SENSOR_KN46,
        kSensorUnknown = E_SENSOR_UNKNOWN,
    }

    /// <summary>
    /// Four values, 0 to 3, with E_UNKNOWN as the default.
    /// </summary>
    public enum EVendeorNameEnum : ushort
    {
        E_UNKNOWN = 0,
        E_AMD = 1,
        E_NVIDIA = 2,
        E_IN_CPU = 3,
    }
    /// <summary>
    /// Presets numbered 0 to 11 by position. E_WB_UNKNOWN (0) is the default and is also
    /// WB_PRESET_INIT, and __DUMMY__ sits at 255. E_WB_AUTO has five names in all, so ToString on 1
    /// may return any of them.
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
        /// <summary>
        /// E_WB_AUTO_LIGHT (10) is a separate preset from E_WB_AUTO (1); its only alias is
        /// AUTO_WHITE_NATURAL.
        /// </summary>
        E_WB_AUTO_LIGHT,
        E_WB_COLOR_TEMP,

        __DUMMY__ = 0xFF,
        AUTO = E_WB_AUTO,
        Auto = E_WB_AUTO,
        PRESET_AUTO = E_WB_AUTO,
        WB_PRESET_AUTO = E_WB_AUTO,
        AUTO_WHITE = E_WB_AUTO,
        AUTO_WHITE_NATURAL = E_WB_AUTO_LIGHT,
        COLOR_MONOTONE = E_WB_MONOCHROME,
        WB_PRESET_MONOCHROME = E_WB_MONOCHROME,
        COLOR_TEMP = E_WB_COLOR_TEMP,
        CUSTOM_CAMERA = E_WB_CUSTOM,
        PRESET_CUSTOM = E_WB_CUSTOM,
        WB_PRESET_CUSTOM = E_WB_CUSTOM,
        custom = E_WB_CUSTOM,
        DAYLIGHT = E_WB_DAYLIGHT,
        SUNLIGHT = E_WB_DAYLIGHT,
        WB_PRESET_SUNLIGHT = E_WB_DAYLIGHT,
        FLASH = E_WB_FLASH,
        WB_PRESET_FLASH = E_WB_FLASH,
        FLUORESCENT = E_WB_FLUORESCENT,
        WB_PRESET_FLUORESCENT = E_WB_FLUORESCENT,
        INCANDESCENT = E_WB_INCANDESCENT,
        WB_PRESET_TUNGSTEN = E_WB_INCANDESCENT,
        OVERCAST = E_WB_OVERCAST,
        WB_PRESET_CLOUDY = E_WB_OVERCAST,
        SHADE = E_WB_SHADE,
        WB_PRESET_SHADE = E_WB_SHADE,
        WB_PRESET_INIT = E_WB_UNKNOWN,
    }

    /// <summary>
    /// Trimming aspect ratios with explicit values 0 to 27. ASPECT_RATIO_SETTING_DEFAULT resolves
    /// to E_ASPECT_RATIO_3_2 (3), as do SETTING_3_2 and SETTING_DX.
    /// </summary>
    public enum E_ASPECT_RATIO_SETTING
    {
        // Aspect Ratio of Trimming
        E_ASPECT_RATIO_UNKNOWN = 0,   /*!< Unknown */
        E_ASPECT_RATIO_21_9 = 1,      /*!< 21:9 */
        E_ASPECT_RATIO_16_9 = 2,      /*!< 16:9 */
        E_ASPECT_RATIO_3_2 = 3,       /*!< 3:2 */
        E_ASPECT_RATIO_4_3 = 4,       /*!< 4:3 */
        E_ASPECT_RATIO_1_1 = 5,       /*!< 1:1 */
        E_ASPECT_RATIO_4_5 = 6,       /*!< 4:5 */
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

        SETTING_10_8_DC = 17,
        ASPECT_RATIO_SETTING_7_5 = 18,
        ASPECT_15_9 = 19,
        ASPECT_RATIO_SETTING_2_1 = 20,
        ASPECT_RATIO_SETTING_13_5 = 21,
        ASPECT_RATIO_SETTING_16_10 = 22,
        /// <summary>
        /// Names that look alike can differ here: ASPECT_RATIO_16_9_DN_DCCROP_OFF has its own
        /// value, 23, while ASPECT_RATIO_16_9_DCCROP_OFF below is plain E_ASPECT_RATIO_16_9 (2).
        /// </summary>
        ASPECT_RATIO_16_9_DN_DCCROP_OFF = 23,
        ASPECT_RATIO_CROP = 24,
        ASPECT_RATIO_CROP_DCCROP_OFF = 25,
        AUTO = 26,
        CUSTOM = 27,
        ASPECT_FULL = E_ASPECT_RATIO_ORIGINAL,
        SENSOR_RATIO = E_ASPECT_RATIO_ORIGINAL,
        ASPECT_RATIO_SETTING_DEFAULT = E_ASPECT_RATIO_3_2,
        ASPECT_RATIO_SETTING_3_2 = E_ASPECT_RATIO_3_2,
        SETTING_3_2 = E_ASPECT_RATIO_3_2,
        SETTING_DX = E_ASPECT_RATIO_3_2,
        SETTING_DC = E_ASPECT_RATIO_DC_3_2,
        XXXX_DC_3_2 = E_ASPECT_RATIO_DC_3_2,
        ASPECT_RATIO_SETTING_16_9 = E_ASPECT_RATIO_16_9,
        Crop16_9 = E_ASPECT_RATIO_16_9,
        ASPECT_RATIO_16_9_DCCROP_OFF = E_ASPECT_RATIO_16_9,
        SPV_DC_16_9 = E_ASPECT_RATIO_DC_16_9,
        ASPECT_RATIO_SETTING_4_3 = E_ASPECT_RATIO_4_3,
        SPV_43 = E_ASPECT_RATIO_4_3,
        /// <summary>
        /// ASPECT_RATIO_SETTING_5_5 resolves to 1:1 (5), and SETTING_10_8 resolves to 4:5 (6).
        /// </summary>
        ASPECT_RATIO_SETTING_5_5 = E_ASPECT_RATIO_1_1,
        Crop1_1 = E_ASPECT_RATIO_1_1,
        XXXX_1_1 = E_ASPECT_RATIO_1_1,
        SETTING_10_8 = E_ASPECT_RATIO_4_5,
        ASPECT_RATIO_CROP45_DCCROP_OFF = E_ASPECT_RATIO_4_5,
        /// <summary>
        /// ASPECT_RATIO_CROP45 is SETTING_10_8_DC (17), while ASPECT_RATIO_CROP45_DCCROP_OFF above
        /// is E_ASPECT_RATIO_4_5 (6).
        /// </summary>
        ASPECT_RATIO_CROP45 = SETTING_10_8_DC,
        ASPECT_7_5 = ASPECT_RATIO_SETTING_7_5,
        Crop_16_9_by_Another = ASPECT_RATIO_16_9_DN_DCCROP_OFF,
    }
    /// <summary>
    /// Application control IDs 0 to 6. The E_RETRY_ aliases cover every ID except
    /// E_APPCTRL_CANCEL_ID (1), and E_RETRY_DISPLAY is the reload ID (3).
    /// </summary>
    public enum E_AppCtrlID {
        E_APPCTRL_NORMAL_ID = 0,
        E_APPCTRL_CANCEL_ID = 1,
        E_APPCTRL_CLOSE_ID = 2,
        E_APPCTRL_RELOAD_ID = 3,
        E_APPCTRL_PRINT_ID = 4,
        E_APPCTRL_SAVE_ID = 5,
        E_APPCTRL_OTHER_STATUS_ID = 6,

        E_RETRY_NONE = E_APPCTRL_NORMAL_ID,
        E_RETRY_CLOSE = E_APPCTRL_CLOSE_ID,
        E_RETRY_PRINT = E_APPCTRL_PRINT_ID,
        E_RETRY_SAVE = E_APPCTRL_SAVE_ID,
        E_RETRY_DISPLAY = E_APPCTRL_RELOAD_ID,
        E_RETRY_COMMON = E_APPCTRL_OTHER_STATUS_ID,
    }
    /// <summary>
    /// Colour spaces stored as UInt32; the base spaces run from 1 to 5 after UNKNOWN at 0.
    /// </summary>
    public enum E_COLOR_SPACE : UInt32
    {
        E_COLOR_SPACE_UNKNOWN = 0,    //!<image color space unknown
        E_COLOR_SPACE_SRGB,           //!<image color space sRGB
        E_COLOR_SPACE_ADOBERGB,       //!<image color space ADOBERGB
        E_COLOR_SPACE_APPLERGB,       //!<image color space APPLERGB
        E_COLOR_SPACE_COLORMATCH,     //!<image color space COLORMATCH
        E_COLOR_SPACE_PROPHOTO,       //!<image color space PROPHOTO
        /// <summary>
        /// The ADOBERGB2… values start again at 0x101, and each low byte equals the base space
        /// named after the 2; for example, 0x103 &amp; 0xFF is 3, which is E_COLOR_SPACE_APPLERGB.
        /// The _PHOTO aliases below name these same five values.
        /// </summary>
        E_COLOR_SPACE_ADOBERGB2SRGB = 0x101,         //!<image color space ADOBERGB2SRGB
        E_COLOR_SPACE_ADOBERGB2ADOBERGB,      //!<image color space ADOBERGB2ADOBERGB
        E_COLOR_SPACE_ADOBERGB2APPLERGB,      //!<image color space ADOBERGB2APPLERGB
        E_COLOR_SPACE_ADOBERGB2COLORMATCH,    //!<image color space ADOBERGB2COLORMATCH
        E_COLOR_SPACE_ADOBERGB2PROPHOTO,      //!<image color space ADOBERGB2PROPHOTO,

        /// <summary>
        /// E_COLOR_SPACE_MAX is 6, one past E_COLOR_SPACE_PROPHOTO. A check for value &lt;
        /// E_COLOR_SPACE_MAX therefore excludes the 0x101 to 0x105 values as well as DisplayP3
        /// (0x200) and ThroughRAW (0x201).
        /// </summary>
        E_COLOR_SPACE_MAX = 6,
        E_COLOR_SPACE_DisplayP3 = 0x200,
        E_COLOR_SPACE_ThroughRAW = 0x201,
        E_COLOR_SPACE_ADOBE_RGB = E_COLOR_SPACE_ADOBERGB,
        E_COLOR_SPACE_AdobeRGB = E_COLOR_SPACE_ADOBERGB,
        HISTOGRAMINFO_COLORSPACE_ADOBERGB = E_COLOR_SPACE_ADOBERGB,
        E_COLOR_SPACE_APPLE_RGB = E_COLOR_SPACE_APPLERGB,
        HISTOGRAMINFO_COLORSPACE_APPLERGB = E_COLOR_SPACE_APPLERGB,
        E_COLOR_SPACE_COLOR_MATCH_RGB = E_COLOR_SPACE_COLORMATCH,
        HISTOGRAMINFO_COLORSPACE_COLORMATCH = E_COLOR_SPACE_COLORMATCH,
        E_COLOR_SPACE_ROMM_RGB = E_COLOR_SPACE_PROPHOTO,
        E_COLOR_SPACE_ProPhoto = E_COLOR_SPACE_PROPHOTO,
        HISTOGRAMINFO_COLORSPACE_ROMM = E_COLOR_SPACE_PROPHOTO,
        /// <summary>
        /// sRGB and the HISTOGRAMINFO_COLORSPACE_ names alias the base spaces 1 to 5, not the 0x101
        /// values.
        /// </summary>
        sRGB = E_COLOR_SPACE_SRGB,
        HISTOGRAMINFO_COLORSPACE_SRGB = E_COLOR_SPACE_SRGB,
        E_COLOR_SPACE_SRGB_PHOTO = E_COLOR_SPACE_ADOBERGB2SRGB,
        E_COLOR_SPACE_ADOBE_RGB_PHOTO = E_COLOR_SPACE_ADOBERGB2ADOBERGB,
        E_COLOR_SPACE_APPLE_RGB_PHOTO = E_COLOR_SPACE_ADOBERGB2APPLERGB,
        E_COLOR_SPACE_COLOR_MATCH_RGB_PHOTO = E_COLOR_SPACE_ADOBERGB2COLORMATCH,
        E_COLOR_SPACE_ROMM_RGB_PHOTO = E_COLOR_SPACE_ADOBERGB2PROPHOTO,
    };
    /// <summary>
    /// Four explicit values, 0 to 3, with E_CUSTOM_UNKNOWN as the default.
    /// </summary>
    public enum E_CUSTOM_SETTING
    {
        E_CUSTOM_UNKNOWN = 0, // Unknown
        E_CUSTOM_NOTITLE = 1, // No Title
        E_CUSTOM_ORIGINAL = 2,// Factory Setting
        E_CUSTOM_USERSET = 3, // User Settings
    }
    /// <summary>
    /// Same numbering as EDevelopingDesignation, but 8 is skipped:
    /// E_DEVELOPING_DESIGNATION_QUICKPREVIEW is set to 9, which keeps every later member equal to
    /// its counterpart there.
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
        E_DEVELOPING_NONE = 0xFFFF,                         /*!< designation undifined */
    };
}
