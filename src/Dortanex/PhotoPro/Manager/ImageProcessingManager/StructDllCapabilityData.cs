using System;
using System.Runtime.InteropServices;
using SRATIONAL = Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassDllCapabilityData.SRATIONAL;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// DP_Developer Camera Capability Data構造体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct StructDllCapabilityData
    {
        /// <summary>
        /// Field order, types and Pack = 4 must match the native structure exactly, because the
        /// engine fills this struct by layout and any insertion, removal or reordering shifts every
        /// later field.
        /// </summary>
        public ulong ulProcessVersion;                          // DPDeveloper ProcessVersion
        /// <summary>
        /// Width, height and the other ushort fields here are 16-bit, so a value above 65535 cannot
        /// be reported through them.
        /// </summary>
        public ushort usWidth;                                  // 画像幅
        public ushort usHeight;                                 // 画像高さ
        public ushort usRotate;                                 // 画像回転
        public ushort usProcessMode;                            // 処理モード

        /// <summary>
        /// SRATIONAL values are signed fractions, read as numerator divided by denominator; check
        /// the denominator for zero before dividing.
        /// </summary>
        public SRATIONAL srExposureColorMax;                    // Exposure_Color Maxvalue
        public SRATIONAL srExposureColorMin;                    // Exposure_Color Minvalue
        /// <summary>
        /// Step is the increment between selectable values, so a slider from Min to Max has (Max -
        /// Min) / Step + 1 positions, for example -2 to 2 in steps of 1/3 gives 13.
        /// </summary>
        public SRATIONAL srExposureColorStep;                   // Exposure_Color Step

        public SRATIONAL srContrastColorMax;                    // Contrast_Color Maxvalue
        public SRATIONAL srContrastColorMin;                    // Contrast_Color Minvalue
        public SRATIONAL srContrastColorStep;                   // Contrast_Color Step

        public SRATIONAL srShadowColorMax;                      // Shadow_Color Maxvalue
        public SRATIONAL srShadowColorMin;                      // Shadow_Color Minvalue
        public SRATIONAL srShadowColorStep;                     // Shadow_Color Step

        public SRATIONAL srHighlightColorMax;                   // Highlight_Color Maxvalue
        public SRATIONAL srHighlightColorMin;                   // Highlight_Color Minvalue
        public SRATIONAL srHighlightColorStep;                  // Highlight_Color Step

        public SRATIONAL srSaturationColorMax;                  // Saturation_Color Maxvalue
        public SRATIONAL srSaturationColorMin;                  // Saturation_Color Minvalue
        public SRATIONAL srSaturationColorStep;                 // Saturation_Color Step

        public SRATIONAL srSharpnessColorMax;                   // Sharpness_Color Maxvalue
        public SRATIONAL srSharpnessColorMin;                   // Sharpness_Color Minvalue
        public SRATIONAL srSharpnessColorStep;                  // Sharpness_Color Step

        /// <summary>
        /// The X3 prefix is part of the native field name and is kept so the name still matches the
        /// engine's definition.
        /// </summary>
        public SRATIONAL srX3FillLightColorMax;                 // FillLight_Color Maxvalue
        public SRATIONAL srX3FillLightColorMin;                 // FillLight_Color Minvalue
        public SRATIONAL srX3FillLightColorStep;                // FillLight_Color Step

        public SRATIONAL srExposureMonochromeMax;               // Exposure_Monochrome Maxvalue
        public SRATIONAL srExposureMonochromeMin;               // Exposure_Monochrome Minvalue
        public SRATIONAL srExposureMonochromeStep;              // Exposure_Monochrome Step

        public SRATIONAL srContrastMonochromeMax;               // Contrast_Monochrome Maxvalue
        public SRATIONAL srContrastMonochromeMin;               // Contrast_Monochrome Minvalue
        public SRATIONAL srContrastMonochromeStep;              // Contrast_Monochrome Step

        public SRATIONAL srShadowMonochromeMax;                 // Shadow_Monochrome Maxvalue
        public SRATIONAL srShadowMonochromeMin;                 // Shadow_Monochrome Minvalue
        public SRATIONAL srShadowMonochromeStep;                // Shadow_Monochrome Step

        public SRATIONAL srHighlightMonochromeMax;              // Highlight_Monochrome Maxvalue
        public SRATIONAL srHighlightMonochromeMin;              // Highlight_Monochrome Minvalue
        public SRATIONAL srHighlightMonochromeStep;             // Highlight_Monochrome Step

        public SRATIONAL srSharpnessMonochromeMax;              // Sharpness_Monochrome Maxvalue
        public SRATIONAL srSharpnessMonochromeMin;              // Sharpness_Monochrome Minvalue
        public SRATIONAL srSharpnessMonochromeStep;             // Sharpness_Monochrome Step

        public SRATIONAL srX3FillLightMonochromeMax;            // FillLight_Monochrome Maxvalue
        public SRATIONAL srX3FillLightMonochromeMin;            // FillLight_Monochrome Minvalue
        public SRATIONAL srX3FillLightMonochromeStep;           // FillLight_Monochrome Step

        public SRATIONAL srHighlightCorrectionMax;              // HighlightCorrection Maxvalue
        public SRATIONAL srHighlightCorrectionMin;              // HighlightCorrection Minvalue
        public SRATIONAL srHighlightCorrectionStep;             // HighlightCorrection Step

        /// <summary>
        /// These six ColorAdjust limits are plain ushort values, not SRATIONAL, so they carry no
        /// denominator and no step.
        /// </summary>
        public ushort usColorAdjustRedMax;                      // ColorMixing Maxvalue
        public ushort usColorAdjustRedMin;                      // ColorMixing Minvalue
        public ushort usColorAdjustGreenMax;                    // ColorMixing Maxvalue
        public ushort usColorAdjustGreenMin;                    // ColorMixing Minvalue
        public ushort usColorAdjustBlueMax;                     // ColorMixing Maxvalue
        public ushort usColorAdjustBlueMin;                     // ColorMixing Minvalue

        public ushort usWhiteBalancePreset;                     // WhiteBalancePreset Preset Value

        /// <summary>
        /// Declared as uint despite the us prefix; changing it to ushort would shrink the field and
        /// misalign everything after it.
        /// </summary>
        public uint usColorMode;                                // ColorMode/Mono/Mono-Curve mode flag.

        public SRATIONAL srChromaNoiseColorMax;                 // ChromaNoise_Color Maxvalue
        public SRATIONAL srChromaNoiseColorMin;                 // ChromaNoise_Color Minvalue
        public SRATIONAL srChromaNoiseColorStep;                // ChromaNoise_Color Step

        public SRATIONAL srLumaNoiseColorMax;                   // LuminanceNoise_Color Maxvalue
        public SRATIONAL srLumaNoiseColorMin;                   // LuminanceNoise_Color Minvalue
        public SRATIONAL srLumaNoiseColorStep;                  // LuminanceNoise_Color Step

        public SRATIONAL srBandingNoiseColorMax;                // BandingNoise_Color Maxvalue
        public SRATIONAL srBandingNoiseColorMin;                // BandingNoise_Color Minvalue
        public SRATIONAL srBandingNoiseColorStep;               // BandingNoise_Color Step

        public SRATIONAL srLumaNoiseMonochromeMax;              // Luminance Noise_Monochrome Maxvalue
        public SRATIONAL srLumaNoiseMonochromeMin;              // Luminance Noise_Monochrome Minvalue
        public SRATIONAL srLumaNoiseMonochromeStep;             // Luminance Noise_Monochrome Step

        public SRATIONAL srBandingNoiseMonochromeMax;           // BandingNoise_Monochrome Maxvalue
        public SRATIONAL srBandingNoiseMonochromeMin;           // BandingNoise_Monochrome Minvalue
        public SRATIONAL srBandingNoiseMonochromeStep;          // BandingNoise_Monochrome Step

        /// <summary>
        /// This switch precedes the aberration ranges it governs; keep the pair together when
        /// editing.
        /// </summary>
        public ushort usColorAberrationSwitch;

        public SRATIONAL srColorAberrationProfileMax;           // ColorAberration Profile Max
        public SRATIONAL srColorAberrationProfileMin;           // ColorAberration Profile Min
        public SRATIONAL srColorAberrationProfileStep;          // ColorAberration Profile Step

        public SRATIONAL srColorAberrationRedMax;               // ColorAberration Red Max
        public SRATIONAL srColorAberrationRedMin;               // ColorAberration Red Min
        public SRATIONAL srColorAberrationRedStep;              // ColorAberration Red Step

        public SRATIONAL srColorAberrationBlueMax;              // ColorAberration Blue Max
        public SRATIONAL srColorAberrationBlueMin;              // ColorAberration Blue Min
        public SRATIONAL srColorAberrationBlueStep;             // ColorAberration Blue Step

        public ushort usDefringeSwitch;

        /// <summary>
        /// Hue limits and step are signed shorts, so the minimum may be negative, unlike the ushort
        /// ranges elsewhere.
        /// </summary>
        public short ssDefringeGreenHueMax;                     // DefringeGreenHue Max
        public short ssDefringeGreenHueMin;                     // DefringeGreenHue Min
        public short ssDefringeGreenHueStep;                    // DefringeGreenHue Step

        public SRATIONAL srDefringeGreenRangeMax;               // DefringeGreenRange Max
        public SRATIONAL srDefringeGreenRangeMin;               // DefringeGreenRange Min
        public SRATIONAL srDefringeGreenRangeStep;              // DefringeGreenRange Step

        public SRATIONAL srDefringeGreenFuzzinessMax;               // DefringeGreenFuzziness Max
        public SRATIONAL srDefringeGreenFuzzinessMin;               // DefringeGreenFuzziness Min
        public SRATIONAL srDefringeGreenFuzzinessStep;              // DefringeGreenFuzziness Step

        public short ssDefringeMagentaHueMax;                   // DefringeMagentaHue Max
        public short ssDefringeMagentaHueMin;                   // DefringeMagentaHue Min
        public short ssDefringeMagentaHueStep;                  // DefringeMagentaHue Step

        public SRATIONAL srDefringeMagentaRangeMax;             // DefringeMagentaRange Max
        public SRATIONAL srDefringeMagentaRangeMin;             // DefringeMagentaRange Min
        public SRATIONAL srDefringeMagentaRangeStep;            // DefringeMagentaRange Step

        public SRATIONAL srDefringeMagentaFuzzinessMax;             // DefringeMagentaFuzziness Max
        public SRATIONAL srDefringeMagentaFuzzinessMin;             // DefringeMagentaFuzziness Min
        public SRATIONAL srDefringeMagentaFuzzinessStep;            // DefringeMagentaFuzziness Step

        /// <summary>
        /// These ColorMixing limits are a separate set from the ColorAdjust limits above, and both
        /// sets must stay in the layout.
        /// </summary>
        public ushort usColorMixingRedMax;                  // ColorMixing Red Max
        public ushort usColorMixingRedMin;                  // ColorMixing Red Min

        public ushort usColorMixingGreenMax;                // ColorMixing Green Max
        public ushort usColorMixingGreenMin;                // ColorMixing Green Min

        public ushort usColorMixingBlueMax;                 // ColorMixing Blue Max
        public ushort usColorMixingBlueMin;                 // ColorMixing Blue Min

        /// <summary>
        /// A .NET char is two bytes (UTF-16), so each char switch in this struct occupies two bytes
        /// of the native layout; changing it to byte or bool would shift every later field.
        /// </summary>
        public char scFilmGrainSwitch;                          // Filmgrain switch

        public SRATIONAL srFilmGrainSizeMax;                    // FilmGrain Size Max
        public SRATIONAL srFilmGrainSizeMin;                    // FilmGrain Size Min
        public SRATIONAL srFilmGrainSizeStep;                   // FilmGrain Size Step

        public SRATIONAL srFilmGrainRoughnessMax;               // FilmGrain Roughness Max
        public SRATIONAL srFilmGrainRoughnessMin;               // FilmGrain Roughness Min
        public SRATIONAL srFilmGrainRoughnessStep;              // FilmGrain Roughness Step

        public char scVignettingEffectSwitch;                   // VignettingEffect switch

        public SRATIONAL srVignettingEffectMidpointMax;         // Vignetting Midpoint Max
        public SRATIONAL srVignettingEffectMidpointMin;         // Vignetting Midpoint Min
        public SRATIONAL srVignettingEffectMidpointStep;        // Vignetting Midpoint Step

        public SRATIONAL srVignettingEffectAmountMax;           // Vignetting Amount Max
        public SRATIONAL srVignettingEffectAmountMin;           // Vignetting Amount Min
        public SRATIONAL srVignettingEffectAmountStep;          // Vignetting Amount Step

        public ushort usMonochromeToneRedMax;                   // Monochrome Tone Red Max
        public ushort usMonochromeToneRedMin;                   // Monochrome Tone Red Min

        public ushort usMonochromeToneGreenMax;                 // Monochrome Tone Green Max
        public ushort usMonochromeToneGreenMin;                 // Monochrome Tone Green Min

        public ushort usMonochromeToneBlueMax;                  // Monochrome Tone Blue Max
        public ushort usMonochromeToneBlueMin;                  // Monochrome Tone Blue Min

        /// <summary>
        /// Read as a flag; zero means the feature is not supported.
        /// </summary>
        public ushort usSpecialUIEnabled;                       // SpecialUI support or not.

        public SRATIONAL srWhiteBalanceTemperatureMax;          // WhiteBalance Temperature Max
        public SRATIONAL srWhiteBalanceTemperatureMin;          // WhiteBalance Temperature Min
        public SRATIONAL srWhiteBalanceTemperatureStep;         // WhiteBalance Temperature Step

        /// <summary>
        /// Trimming mode is a mode code, not a range, so it has no Min or Max partner.
        /// </summary>
        public ushort usTrimmingMode;                           // Trimming Mode


        // <"HP Correction">

        public char scColorHPCorrectionSwitch;                  // HP Correction Switch(Color)

        /// <summary>
        /// Color and monochrome HP correction each have their own switch followed by Level Max, Min
        /// and Step; keep each switch directly before its own triple.
        /// </summary>
        public SRATIONAL srColorHPCorrectionLevelMax;           // HP Correction Level Max(Color)
        public SRATIONAL srColorHPCorrectionLevelMin;           // HP Correction Level Min(Color)
        public SRATIONAL srColorHPCorrectionLevelStep;          // HP Correction Level Step(Color)

        public char scMonochromeHPCorrectionSwitch;             // HP Correction Switch(Monochrome)

        public SRATIONAL srMonochromeHPCorrectionLevelMax;      // HP Correction Level Max(Monochrome)
        public SRATIONAL srMonochromeHPCorrectionLevelMin;      // HP Correction Level Min(Monochrome)
        public SRATIONAL srMonochromeHPCorrectionLevelStep;     // HP Correction Level Step(Monochrome)

        // </"HP Correction">

        public ushort eBinningSetting;                          // Image Binning Setting

        /// <summary>
        /// Residual ranges follow eBinningSetting directly; the e prefix marks an enumeration code
        /// stored as ushort.
        /// </summary>
        public SRATIONAL srResidualColorMax;                 // Residual Color Max
        public SRATIONAL srResidualColorMin;                 // Residual Color Min
        public SRATIONAL srResidualColorStep;                // Residual Color Step

        public SRATIONAL srResidualMonochromeMax;            // Residual Monochrome Max
        public SRATIONAL srResidualMonochromeMin;            // Residual Monochrome Min
        public SRATIONAL srResidualMonochromeStep;           // Residual Monochrome Step

        public SRATIONAL srHighlightCurveMax;           // Highlight Curve Max
        public SRATIONAL srHighlightCurveMin;           // Highlight Curve Min
        public SRATIONAL srHighlightCurveStep;          // Highlight Curve Step

        public SRATIONAL srLightCurveMax;           // Light Curve Max
        public SRATIONAL srLightCurveMin;           // Light Curve Min
        public SRATIONAL srLightCurveStep;          // Light Curve Step

        public ushort usGCRemovalColorMax;          // GC RemovalColor Max
        public ushort usGCRemovalColorMin;          // GC RemovalColor Min

        /// <summary>
        /// DCCroppingRaw limits are whole-unit ushort values with no step field.
        /// </summary>
        public ushort usDCCroppingRawMax;           // DCCroppingRaw Max
        public ushort usDCCroppingRawMin;           // DCCroppingRaw Min

        /// <summary>
        /// The preview raw width and height limits bound the raw preview size reported by the
        /// engine.
        /// </summary>
        public ushort usPreviewRawWidthMax;         // PreviewRawWidthMax
        public ushort usPreviewRawWidthMin;         // PreviewRawWidthMin

        public ushort usPreviewRawHeightMax;            // PreviewRawHeightMax
        public ushort usPreviewRawHeightMin;            // PreviewRawHeightMin

        public ushort eAspectRatio;         // AspectRatio

        public ushort usMonochromeTonePreset;       // MonochromeTonePreset

        // <"GPU Processing">
        public char scGPUProcessing;                                // GPUProcessing
        /// <summary>
        /// This field has no description; it is kept so the layout keeps its offsets.
        /// </summary>
        public char scStSavedGPUCard;
        // <"Preliminary file name">
        public char bPreliminaryFilename;

        // <"Tone curve editor histogram">
        public char bToneCurveEditorHistogram;

        /// <summary>
        /// Dark and shadow curve ranges share the Max, Min, Step pattern of the other curve ranges.
        /// </summary>
        public SRATIONAL srDarkCurveMax;        // DarkCurve Max
        public SRATIONAL srDarkCurveMin;        // DarkCurve Min
        public SRATIONAL srDarkCurveStep;       // DarkCurve Step
        public SRATIONAL srShadowCurveMax;      // ShadowCurve Max
        public SRATIONAL srShadowCurveMin;      // ShadowCurve Min
        public SRATIONAL srShadowCurveStep;     // ShadowCurve Step

        /// <summary>
        /// Display ratio is a fraction such as 1/2 and must be checked for a zero denominator like
        /// the other SRATIONAL values.
        /// </summary>
        public SRATIONAL srDisplayRatioMax;     // Display Ratio Max
        public SRATIONAL srDisplayRatioMin;     // Display Ratio Min
        public SRATIONAL srDisplayRatioStep;        // Display Ratio Step

        // <"Tone Curve Editor for Monochrome">
        public SRATIONAL srToneCurveEditorHighlightMonochromeMax;       // Highlight Max
        /// <summary>
        /// Monochrome tone curve editor ranges; the Shadow range for this editor comes later in the
        /// struct, not here.
        /// </summary>
        public SRATIONAL srToneCurveEditorHighlightMonochromeMin;       // Highlight Min
        public SRATIONAL srToneCurveEditorHighlightMonochromeStep;      // Highlight Step
        public SRATIONAL srToneCurveEditorLightMonochromeMax;           // Light  Max
        public SRATIONAL srToneCurveEditorLightMonochromeMin;           // Light  Min
        public SRATIONAL srToneCurveEditorLightMonochromeStep;          // Light  Step
        public SRATIONAL srToneCurveEditorDarkMonochromeMax;                    // Dark  Max
        public SRATIONAL srToneCurveEditorDarkMonochromeMin;                    // Dark  Min
        public SRATIONAL srToneCurveEditorDarkMonochromeStep;                   // Dark  Step 

        // <Zoom nail>
        public ushort usZoomLeftMax;            // ZoomLeft Max
        /// <summary>
        /// Zoom nail limits are separate from the Zoom display limits below; both sets must stay in
        /// the layout.
        /// </summary>
        public ushort usZoomLeftMin;            // ZoomLeft Min
        public ushort usZoomTopMax;         // ZoomTop Max
        public ushort usZoomTopMin;         // ZoomTop Min
        public ushort usZoomRightMax;           // ZoomRight Max
        public ushort usZoomRightMin;           // ZoomRight Min
        public ushort usZoomBottomMax;          // ZoomBottom Max
        public ushort usZoomBottomMin;          // ZoomBottom Min

        // <Tone curve editor for monochrome 1st range slider>
        public ushort usToneCurveEditorRangeSlider1stMax;       // SRATIONAL Max    : Converted value
        /// <summary>
        /// Range slider limits are SRATIONAL values the engine has already converted to ushort, so
        /// they are whole numbers and have no step.
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMin;       // SRATIONAL Min

        public char bAutoProcess;                               // AutoMode Switch

        // <"Shading Correction">
        public char bShadingCorrectionSwitchColor;              // ShadingCorrection switch
        /// <summary>
        /// Color and monochrome shading switches sit together before all the ranges, unlike the HP
        /// correction pairs above.
        /// </summary>
        public char bShadingCorrectionSwitchMonochrome;         // ShadingCorrection switch
        public SRATIONAL srShadingCorrectionRedColorMax;            // Shading Correction Red Color Max
        public SRATIONAL srShadingCorrectionRedColorMin;            // Shading Correction Red Color Min
        public SRATIONAL srShadingCorrectionRedColorStep;           // Shading Correction Red Color Step
        public SRATIONAL srShadingCorrectionBlueColorMax;           // Shading Correction Blue Color Max
        public SRATIONAL srShadingCorrectionBlueColorMin;           // Shading Correction Blue Color Min
        public SRATIONAL srShadingCorrectionBlueColorStep;          // Shading Correction Blue Color Step
        public SRATIONAL srShadingCorrectionRedMonochromeMax;           // Shading Correction Red Monochrome Max
        public SRATIONAL srShadingCorrectionRedMonochromeMin;           // Shading Correction Red Monochrome Min
        public SRATIONAL srShadingCorrectionRedMonochromeStep;          // Shading Correction Red Monochrome Step
        public SRATIONAL srShadingCorrectionBlueMonochromeMax;          // Shading Correction Blue Monochrome Max
        public SRATIONAL srShadingCorrectionBlueMonochromeMin;          // Shading Correction Blue Monochrome Min
        public SRATIONAL srShadingCorrectionBlueMonochromeStep;         // Shading Correction Blue Monochrome Step

        // <Tone curve editor for monochrome shadow>
        public SRATIONAL srToneCurveEditorShadowMonochromeMax;      // Shadow Max
        /// <summary>
        /// The shadow range for the monochrome tone curve editor sits here, after the shading
        /// fields, not with its other ranges.
        /// </summary>
        public SRATIONAL srToneCurveEditorShadowMonochromeMin;      // Shadow Min
        public SRATIONAL srToneCurveEditorShadowMonochromeStep;     // Shadow Step

        // <Tone curve editor for monochrome 2nd-5th range slider>
        public ushort usToneCurveEditorRangeSlider2ndMax;       // SRATIONAL Max    : Converted value
        /// <summary>
        /// The 2nd to 5th slider limits follow the same converted ushort form as the 1st slider.
        /// </summary>
        public ushort usToneCurveEditorRangeSlider2ndMin;       // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider3rdMax;       // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider3rdMin;       // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider4thMax;       // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider4thMin;       // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider5thMax;       // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider5thMin;       // SRATIONAL Min

        // <"Zoom">
        public ushort usZoomDisplayLeftMax;                 // ZoomLeft Max
        /// <summary>
        /// Display zoom limits are ushort edges, each with its own Max and Min.
        /// </summary>
        public ushort usZoomDisplayLeftMin;                 // ZoomLeft Min
        public ushort usZoomDisplayTopMax;                  // ZoomTop Max
        public ushort usZoomDisplayTopMin;                  // ZoomTop Min
        public ushort usZoomDisplayRightMax;                // ZoomRight Max
        public ushort usZoomDisplayRightMin;                // ZoomRight Min
        public ushort usZoomDisplayBottomMax;               // ZoomBottom Max
        public ushort usZoomDisplayBottomMin;               // ZoomBottom Min

        // <"PM Controle">
        public ushort usInCameraToneControlMax;             // Mode Max
        /// <summary>
        /// In-camera tone control gives a mode range; the preset Dark and Highlight limits that
        /// follow are converted ushort values.
        /// </summary>
        public ushort usInCameraToneControlMin;             // Mode Min
        public ushort usToneCurveEditorInCameraTonePresetDarkMax;           // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorInCameraTonePresetDarkMin;           // SRATIONAL Min
        public ushort usToneCurveEditorInCameraTonePresetHighlightMax;      // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorInCameraTonePresetHighlightMin;      // SRATIONAL Min

        // <"Tone Curve Editor for Monochrome Range Slider N". This pair should be the same definition as above.>
        public ushort usToneCurveEditorRangeSlider1stMonochromeMax;         // SRATIONAL Max    : Converted value
        /// <summary>
        /// These monochrome slider pairs follow the same definition as the slider pairs above, so
        /// keep both sets in step.
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMonochromeMin;         // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider2ndMonochromeMax;         // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider2ndMonochromeMin;         // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider3rdMonochromeMax;         // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider3rdMonochromeMin;         // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider4thMonochromeMax;         // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider4thMonochromeMin;         // SRATIONAL Min
        public ushort usToneCurveEditorRangeSlider5thMonochromeMax;         // SRATIONAL Max    : Converted value
        public ushort usToneCurveEditorRangeSlider5thMonochromeMin;         // SRATIONAL Min

        // <Latitude for color>
        public SRATIONAL srColorModeEffectSliderMax;
        /// <summary>
        /// Latitude ranges for color and monochrome are each a Max, Min and Step triple with no
        /// switch.
        /// </summary>
        public SRATIONAL srColorModeEffectSliderMin;
        public SRATIONAL srColorModeEffectSliderStep;

        // <Latitude for monochrome>
        public SRATIONAL srMonochromeToneEffectSliderMax;
        public SRATIONAL srMonochromeToneEffectSliderMin;
        public SRATIONAL srMonochromeToneEffectSliderStep;

        // <Distortion>
        public SRATIONAL srColorAberrationControlMax;               // Color aberration Max
        /// <summary>
        /// Each profile switch comes directly before the manual ranges it controls.
        /// </summary>
        public SRATIONAL srColorAberrationControlMin;               // Color aberration Min
        public SRATIONAL srColorAberrationControlStep;              // Color aberration Step
        public char bVignettingProfileSwitchColor;                  // Vignetting color profile use flag.
        public SRATIONAL srVignettingManualRadiusColorMax;          // Vignetting Manual Radius color Max.
        public SRATIONAL srVignettingManualRadiusColorMin;          // Vignetting Manual Radius color Min.
        public SRATIONAL srVignettingManualRadiusColorStep;         // Vignetting Manual Radius color Step.
        public SRATIONAL srVignettingManualAmountColorMax;          // Vignetting Manual Amount color Max.
        public SRATIONAL srVignettingManualAmountColorMin;          // Vignetting Manual Amount color Min.
        public SRATIONAL srVignettingManualAmountColorStep;         // Vignetting Manual Amount color Step.
        public char bVignettingProfileSwitchMonochrome;             // Vignetting monochrome profile use flag.
        public SRATIONAL srVignettingManualRadiusMonochromeMax;     // Vignetting Manual Radius monochrome Max.
        public SRATIONAL srVignettingManualRadiusMonochromeMin;     // Vignetting Manual Radius monochrome Min.
        public SRATIONAL srVignettingManualRadiusMonochromeStep;    // Vignetting Manual Radius monochrome Step.
        public SRATIONAL srVignettingManualAmountMonochromeMax;     // Vignetting Manual Amount monochrome Max.
        public SRATIONAL srVignettingManualAmountMonochromeMin;     // Vignetting Manual Amount monochrome Min.
        public SRATIONAL srVignettingManualAmountMonochromeStep;    // Vignetting Manual Amount monochrome Step.
        public char bDistortionProfileSwitchColor;                  // Distortion color profile use flag.
        public SRATIONAL srDistortionProfileControlColorMax;        // Distortion control color Max.
        public SRATIONAL srDistortionProfileControlColorMin;        // Distortion control color Min.
        public SRATIONAL srDistortionProfileControlColorStep;       // Distortion control color Step.
        public char bDistortionProfileSwitchMonochrome;             // Distortion monochrome profile use flag.
        public SRATIONAL srDistortionProfileControlMonochromeMax;   // Distortion control monochrome Max.
        public SRATIONAL srDistortionProfileControlMonochromeMin;   // Distortion control monochrome Min.
        public SRATIONAL srDistortionProfileControlMonochromeStep;  // Distortion control monochrome Step.
        public char bDiffractionSwitchColor;                        // Diffraction color profile use flag.
        public char bDiffractionSwitchMonochrome;                   // Diffraction monochrome profile use flag.

        // <Tone curve Editor for Color>
        public ushort eToneCurveEditorStringColor;                  // Tone curve Editor color mode.
        /// <summary>
        /// The points switch follows the ushort mode code; the char after the ushort keeps its
        /// two-byte width.
        /// </summary>
        public char bToneCurveEditorPointsColor;                    // Tone curve Editor color points switch.

        // <Tone curve Editor for Monochrome>
        public ushort usToneurveEditorStringMonochrome;             // Tone curve Editor monochrome string.
        /// <summary>
        /// The misspelled name of the field before this one is kept as it stands to match existing
        /// references.
        /// </summary>
        public char bToneCurveEditorPointsMonochrome;               // Tone curve Editor monochrome points switch.
        public char bDistortionAllowedOFF;                          // Distortion Allowed OFF.
        public char bColorAberrationAllowedOFF;                     // Color Aberration Allowed OFF.
        public char bDistCorrectionEffect;                          // Distortion correction effect.
        public char bCACorrectionEffect;                            // Color Aberration correction effect.
        public char bVignettingCorrectionEffect;                    // Vignetting correction effect.

        // <Metadata Setting>
        public char bMakerNoteData;                                 // Makernote Data Setting
        /// <summary>
        /// The MakerNote and RawIFD offset limits are 32-bit uint, wider than the ushort ranges
        /// elsewhere.
        /// </summary>
        public uint uiMakerNoteOffsetMax;                           // Makernote Offset Max
        public uint uiMakerNoteOffsetMin;                           // Makernote Offset Min
        public char bRawIFDData;                                    // RawIFD Data Setting
        public uint uiRawIFDOffsetMax;                              // RawIFD Offset Max
        public uint uiRawIFDOffsetMin;                              // RawIFD Offset Min

        // <Tone curve Editor for Monochrome Histogram>
        public char bToneCurveEditorHistogramMonochrome;            // Tone curve Editor monochrome histogram switch.

        // <Duo Tone>
        public ushort usDuoTonePreset;                              //  Duo-Tone Preset

        // <Debug/AD Setting>
        public char bDebug49;                                       // bDebug49
        /// <summary>
        /// The Debug fields are kept in order to preserve the layout even where their use is not
        /// described.
        /// </summary>
        public char bDebug50;                                       // bDebug50
        public char bDebug51;                                       // bDebug51
        public SRATIONAL srDebug52Max;                                  // srDebug52 Max
        public SRATIONAL srDebug52Min;                                  // srDebug52 Min
        public SRATIONAL srDebug52Step;                                 // srDebug52 Step
        public SRATIONAL srDebug53Max;                                  // srDebug53 Max
        public SRATIONAL srDebug53Min;                                  // srDebug53 Min
        public SRATIONAL srDebug53Step;                                 // srDebug53 Step
        public SRATIONAL srDebug54Max;                                  // srDebug54 Max
        public SRATIONAL srDebug54Min;                                  // srDebug54 Min
        public SRATIONAL srDebug54Step;                                 // srDebug54 Step
        public SRATIONAL srDebug55Max;                                  // srDebug55 Max
        public SRATIONAL srDebug55Min;                                  // srDebug55 Min
        public SRATIONAL srDebug55Step;                                 // srDebug55 Step
        public SRATIONAL srDebug56Max;                                  // srDebug56 Max
        public SRATIONAL srDebug56Min;                                  // srDebug56 Min
        public SRATIONAL srDebug56Step;                                 // srDebug56 Step
        public SRATIONAL srDebug57Max;                                  // srDebug57 Max
        public SRATIONAL srDebug57Min;                                  // srDebug57 Min
        public SRATIONAL srDebug57Step;                                 // srDebug57 Step
        public SRATIONAL srDebug58Max;                                  // srDebug58 Max
        public SRATIONAL srDebug58Min;                                  // srDebug58 Min
        public SRATIONAL srDebug58Step;                                 // srDebug58 Step
        public SRATIONAL srDebug59Max;                                  // srDebug59 Max
        public SRATIONAL srDebug59Min;                                  // srDebug59 Min
        public SRATIONAL srDebug59Step;                                 // srDebug59 Step

        // <Health check 追加要素>
        public ushort usDebug60Max;                                  // usDebug60 Max : Converted value
        public ushort usDebug60Min;                                  // usDebug60 Min
        public ushort usDebug61Max;                                  // usDebug61 Max : Converted value
        public ushort usDebug61Min;                                  // usDebug61 Min
        public ushort usDebug62Max;                                  // usDebug62 Max : Converted value
        public ushort usDebug62Min;                                  // usDebug62 Min
        public ushort usDebug63Max;                                  // usDebug63 Max : Converted value
        public ushort usDebug63Min;                                  // usDebug63 Min
        public ushort usDebug64Max;                                  // usDebug64 Max : Converted value
        public ushort usDebug64Min;                                  // usDebug64 Min
        public ushort usDebug65Max;                                  // usDebug65 Max : Converted value
        public ushort usDebug65Min;                                  // usDebug65 Min
        public ushort usDebug66Max;                                  // usDebug66 Max : Converted value
        public ushort usDebug66Min;                                  // usDebug66 Min
        public ushort usDebug67Max;                                  // usDebug67 Max : Converted value
        public ushort usDebug67Min;                                  // usDebug67 Min
        public ushort usDebug68;                                     // usDebug68
        public char bDebug69;                                        // Conbursionビットシフト処理の計算精度の変更オンオフ
        public char bDebug70;                                        // ConversionLUT精度豪華のビット増やす処理
        /// <summary>
        /// The 71 and 72 limits are uint, so they are four bytes wide, not two.
        /// </summary>
        public uint uiDebug71Max;                                  // uiDebug71 Max : Converted value
        public uint uiDebug71Min;                                  // uiDebug71 Min
        public uint uiDebug72Max;                                  // uiDebug72 Max : Converted value
        public uint uiDebug72Min;                                  // uiDebug72 Min

        /// <summary>
        /// Two general parameters close the struct; new native fields would be appended after
        /// these.
        /// </summary>
        public ushort usAdjustmentVariable1;            // Variable parameter for DRO Adjustment.
        public ushort usAdjustmentVariable2;            // Variable parameter for DRO Adjustment.
    }
}
