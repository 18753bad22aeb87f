/*
 * Carries one image's adjustment values as a flat value type: a ulong process version, a uint file
 * version, two strings, then a long alphabetical run of float fields. Every numeric field after
 * the first two is float whatever its name, so switches, enum choices, counts and offsets alike
 * must be cast back by the code that reads them.
 */
namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Adjustment parameters as plain numbers, the form the header, SPPA, XML and palette readers fill
    /// before SetAdjustmentParametersUI turns them into ClassAdjustmentParameters with the library's steps.
    /// </summary>
    public struct StructAdjustmentParametersFloat
    {
        /// <summary>
        /// Kept as ulong rather than float so the full process version survives. A float holds
        /// integers exactly only up to 2^24 = 16,777,216.
        /// </summary>
        public ulong eProcessVersion;
        public uint uiX3FileVersion;
        /// <summary>
        /// default(StructAdjustmentParametersFloat) leaves both strings null and every number 0, so
        /// any field a reader does not set stays null or 0.
        /// </summary>
        public string pCamfileData;
        public string pImageUniqueID;
        /// <summary>
        /// Assigning or passing the struct copies every field, so a change made on a copy does not
        /// reach the original. The two strings are shared by reference, and strings cannot be
        /// changed in place.
        /// </summary>
        public float bAutoProcess, bCACorrectionEffect, bColorAberrationAllowedOFF, bColorHPCorrectionSwitch;
        public float bDiffractionSwitchColor, bDiffractionSwitchMonochrome, bDistCorrectionEffect, bDistortionAllowedOFF;
        public float bDistortionProfileSwitchColor, bDistortionProfileSwitchMonochrome, bGPUProcessing, bMonochromeHPCorrectionSwitch;
        public float bShadingCorrectionSwitchColor, bShadingCorrectionSwitchMonochrome, bVignettingCorrectionEffect, bVignettingProfileSwitchColor;
        public float bVignettingProfileSwitchMonochrome, eAspectRatio, eAspectRatioEnum, eBinningSetting;
        public float eCM_Desc, eColorAberrationSwitch, eColorMode, eDefringeSwitch;
        public float eDuoTonePreset, eFocus, eImageDataType, eMonochromeTonePreset;
        public float eProcessMode, eRotate, eSensorModel, eToneurveEditorStringColor;
        public float eToneurveEditorStringMonochrome, eWB_Desc, eWhiteBalancePreset, pToneCurveEditorPointsColor;
        public float pToneCurveEditorPointsMonochrome, srBandingNoiseColor, srBandingNoiseMonochrome, srChromaNoiseColor;
        public float srColorAberrationBlue, srColorAberrationControl, srColorAberrationProfile, srColorAberrationRed;
        public float srColorHPCorrectionLevel, srColorModeEffectSlider, srContrastColor, srContrastMonochrome;
        public float srDarkCurve, srDebug3, srDebug4, srDefringeGreenFuzziness;
        public float srDefringeGreenRange, srDefringeMagentaFuzziness, srDefringeMagentaRange, srDisplayRatio;
        public float srDistortionProfileControlColor, srDistortionProfileControlMonochrome, srExpnet, srExposureCamera;
        public float srExposureColor, srExposureMonochrome, srFilmGrainRoughness, srFilmGrainSize;
        public float srFlashExposure, srHighlightColor, srHighlightCorrection, srHighlightCurve;
        public float srHighlightMonochrome, srLightCurve, srLumaNoiseColor, srLumaNoiseMonochrome;
        public float srMonochromeHPCorrectionLevel, srMonochromeToneEffectSlider, srResidualColor, srResidualMonochrome;
        public float srSaturationColor, srShadingCorrectionBlueColor, srShadingCorrectionBlueMonochrome, srShadingCorrectionRedColor;
        public float srShadingCorrectionRedMonochrome, srShadowColor, srShadowCurve, srShadowMonochrome;
        public float srSharpnessColor, srSharpnessMonochrome, srToneCurveEditorDarkMonochrome, srToneCurveEditorHighlightMonochrome;
        public float srToneCurveEditorLightMonochrome, srToneCurveEditorShadowMonochrome, srVignettingEffectAmount, srVignettingEffectMidpoint;
        public float srVignettingManualAmountColor, srVignettingManualAmountMonochrome, srVignettingManualRadiusColor, srVignettingManualRadiusMonochrome;
        public float srWhiteBalanceTemperature, srX3FillLightColor, srX3FillLightMonochrome, ssDefringeGreenHue;
        /// <summary>
        /// Large integers lose precision as float: an offset of 16,777,217 is stored as 16,777,216,
        /// and above 2^24 only every second integer (then every fourth, and so on) can be held.
        /// </summary>
        public float ssDefringeMagentaHue, uiMakerNoteOffset, ulIsoSpeed, urFNumber;
        public float urFocalLength, urObjectDistance, urShutterSpeed, usBracket;
        public float usBurst, usColorAdjustBlue, usColorAdjustGreen, usColorAdjustRed;
        public float usColorMixingBlue, usColorMixingGreen, usColorMixingRed, usDCCroppingRaw;
        public float usFilmGrainSwitch, usFlash, usGCRemovalColor, usHeight;
        public float usInCameraToneControl, usMonochromeToneBlue, usMonochromeToneGreen, usMonochromeToneRed;
        public float usPreviewRawHeight, usPreviewRawWidth, usToneCurveEditorRangeSlider1st, usToneCurveEditorRangeSlider1stMonochrome;
        public float usToneCurveEditorRangeSlider2nd, usToneCurveEditorRangeSlider2ndMonochrome, usToneCurveEditorRangeSlider3rd, usToneCurveEditorRangeSlider3rdMonochrome;
        public float usToneCurveEditorRangeSlider4th, usToneCurveEditorRangeSlider4thMonochrome, usToneCurveEditorRangeSlider5th, usToneCurveEditorRangeSlider5thMonochrome;
        /// <summary>
        /// Pixel positions such as the trimming and zoom edges are held exactly as float for any
        /// whole value up to 16,777,216.
        /// </summary>
        public float usTrimmingBottom, usTrimmingLeft, usTrimmingRight, usTrimmingTop;
        public float usVignettingEffectSwitch, usWidth, usZoomBottom, usZoomDisplayBottom;
        public float usZoomDisplayLeft, usZoomDisplayRight, usZoomDisplayTop, usZoomLeft;
        public float usZoomRight, usZoomTop;
    }
}
