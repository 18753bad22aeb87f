/* Stand-in for the native image libraries: C mirrors of the structures the C# callers marshal
 * (017 StructAdjustmentParameters: sequential, natural alignment; 017 StructDllCapabilityData: Pack=4),
 * field for field in the same order, so that sizes and offsets agree with Marshal.SizeOf/OffsetOf. */
#ifndef DPSTRUCTS_H
#define DPSTRUCTS_H
#include <stdint.h>

typedef struct { int32_t slNum, slDen; } SRATIONAL;
typedef struct { uint32_t ulNum, ulDen; } RATIONAL;
typedef struct { int32_t left, top, right, bottom; } stRECT;

typedef struct {
    uint16_t usNumberOfFields;
    uint32_t ulFieldPresents0, ulFieldPresents1, ulFieldPresents2, ulFieldPresents3, ulFieldPresents4, ulFieldPresents5;
    uint16_t usWidth, usHeight, eRotate, eSensorModel;
    uint64_t eProcessVersion;
    void *pCamfileData;
    uint32_t ulIsoSpeed;
    RATIONAL urFocalLength, urFNumber, urShutterSpeed, urObjectDistance;
    SRATIONAL srExposureCamera;
    uint16_t usFlash;
    void *pLensProfileData;
    uint16_t eProcessMode;
    SRATIONAL srExposureColor, srContrastColor, srShadowColor, srHighlightColor, srSaturationColor, srSharpnessColor;
    SRATIONAL srX3FillLightColor, srExposureMonochrome, srContrastMonochrome, srShadowMonochrome, srHighlightMonochrome, srSharpnessMonochrome;
    SRATIONAL srX3FillLightMonochrome, srHighlightCorrection;
    uint16_t usColorAdjustRed, usColorAdjustGreen, usColorAdjustBlue, eWhiteBalancePreset, eColorMode;
    SRATIONAL srChromaNoiseColor, srLumaNoiseColor, srBandingNoiseColor, srLumaNoiseMonochrome, srBandingNoiseMonochrome;
    uint16_t eColorAberrationSwitch;
    SRATIONAL srColorAberrationProfile, srColorAberrationRed, srColorAberrationBlue;
    uint16_t eDefringeSwitch;
    int16_t ssDefringeGreenHue;
    SRATIONAL srDefringeGreenRange, srDefringeGreenFuzziness;
    int16_t ssDefringeMagentaHue;
    SRATIONAL srDefringeMagentaRange, srDefringeMagentaFuzziness;
    uint16_t usColorMixingRed, usColorMixingGreen, usColorMixingBlue, usFilmGrainSwitch;
    SRATIONAL srFilmGrainSize, srFilmGrainRoughness;
    uint16_t usVignettingEffectSwitch;
    SRATIONAL srVignettingEffectMidpoint, srVignettingEffectAmount;
    uint16_t usMonochromeToneRed, usMonochromeToneGreen, usMonochromeToneBlue;
    uint32_t eImageSize, eColorSpace;
    SRATIONAL srFlashExposure;
    void *pImageUniqueID;
    uint32_t eImageDataType;
    uint16_t usWindowID;
    SRATIONAL srWhiteBalanceTemperature;
    uint16_t usTrimmingLeft, usTrimmingTop, usTrimmingRight, usTrimmingBottom, usColorHPCorrectionSwitch;
    SRATIONAL srColorHPCorrectionLevel;
    uint16_t usMonochromeHPCorrectionSwitch;
    SRATIONAL srMonochromeHPCorrectionLevel;
    uint16_t usBracket, usBurst, eWB_Desc, eCM_Desc;
    SRATIONAL srExpnet, srExptime;
    int32_t eFocus;
    uint16_t eBinningSetting;
    SRATIONAL srResidualColor, srResidualMonochrome;
    uint16_t usGCRemovalColor, usDCCroppingRaw, usPreviewRawWidth, usPreviewRawHeight, eAspectRatio, eMonochromeTonePreset;
    uint16_t usGPUProcessing;
    void *stSavedGPUCard, *pPreliminaryFilename, *pToneCurveEditorHistogram;
    SRATIONAL srDisplayRatio, srToneCurveEditorHighlightMonochrome, srShadowCurve, srDarkCurve, srLightCurve, srHighlightCurve;
    SRATIONAL srToneCurveEditorLightMonochrome, srToneCurveEditorDarkMonochrome;
    uint16_t usZoomLeft, usZoomTop, usZoomRight, usZoomBottom, usToneCurveEditorRangeSlider1st;
    uint8_t bAutoProcess, bShadingCorrectionSwitchColor, bShadingCorrectionSwitchMonochrome;
    SRATIONAL srShadingCorrectionRedColor, srShadingCorrectionBlueColor, srShadingCorrectionRedMonochrome, srShadingCorrectionBlueMonochrome, srToneCurveEditorShadowMonochrome;
    uint16_t usToneCurveEditorRangeSlider2nd, usToneCurveEditorRangeSlider3rd, usToneCurveEditorRangeSlider4th, usToneCurveEditorRangeSlider5th, usInCameraToneControl, usZoomDisplayLeft;
    uint16_t usZoomDisplayTop, usZoomDisplayRight, usZoomDisplayBottom, usToneCurveEditorRangeSlider1stMonochrome, usToneCurveEditorRangeSlider2ndMonochrome, usToneCurveEditorRangeSlider3rdMonochrome;
    uint16_t usToneCurveEditorRangeSlider4thMonochrome, usToneCurveEditorRangeSlider5thMonochrome;
    SRATIONAL srColorModeEffectSlider, srMonochromeToneEffectSlider, srColorAberrationControl;
    uint16_t bVignettingProfileSwitchColor;
    SRATIONAL srVignettingManualRadiusColor, srVignettingManualAmountColor;
    uint16_t bVignettingProfileSwitchMonochrome;
    SRATIONAL srVignettingManualRadiusMonochrome, srVignettingManualAmountMonochrome;
    uint16_t bDistortionProfileSwitchColor;
    SRATIONAL srDistortionProfileControlColor;
    uint16_t bDistortionProfileSwitchMonochrome;
    SRATIONAL srDistortionProfileControlMonochrome;
    uint8_t bDiffractionSwitchColor, bDiffractionSwitchMonochrome;
    uint16_t eToneCurveEditorStringColor;
    void *pToneCurveEditorPointsColor;
    uint16_t eToneurveEditorStringMonochrome;
    void *pToneCurveEditorPointsMonochrome;
    uint8_t bDistortionAllowedOFF, bColorAberrationAllowedOFF, bDistCorrectionEffect, bCACorrectionEffect, bVignettingCorrectionEffect;
    SRATIONAL srBrightnessValue;
    void *pMakerNoteData;
    uint32_t uiMakerNoteOffset;
    void *pRawIFDData;
    uint32_t uiRawIFDOffset;
    void *pToneCurveEditorHistogramMonochrome;
    uint16_t eDuoTonePreset;
} ADJUSTMENT_PARAMETERS;

#pragma pack(push, 4)
typedef struct {
    uint64_t ulProcessVersion;
    uint16_t usWidth, usHeight, usRotate, usProcessMode;
    SRATIONAL srExposureColorMax, srExposureColorMin, srExposureColorStep, srContrastColorMax, srContrastColorMin, srContrastColorStep;
    SRATIONAL srShadowColorMax, srShadowColorMin, srShadowColorStep, srHighlightColorMax, srHighlightColorMin, srHighlightColorStep;
    SRATIONAL srSaturationColorMax, srSaturationColorMin, srSaturationColorStep, srSharpnessColorMax, srSharpnessColorMin, srSharpnessColorStep;
    SRATIONAL srX3FillLightColorMax, srX3FillLightColorMin, srX3FillLightColorStep, srExposureMonochromeMax, srExposureMonochromeMin, srExposureMonochromeStep;
    SRATIONAL srContrastMonochromeMax, srContrastMonochromeMin, srContrastMonochromeStep, srShadowMonochromeMax, srShadowMonochromeMin, srShadowMonochromeStep;
    SRATIONAL srHighlightMonochromeMax, srHighlightMonochromeMin, srHighlightMonochromeStep, srSharpnessMonochromeMax, srSharpnessMonochromeMin, srSharpnessMonochromeStep;
    SRATIONAL srX3FillLightMonochromeMax, srX3FillLightMonochromeMin, srX3FillLightMonochromeStep, srHighlightCorrectionMax, srHighlightCorrectionMin, srHighlightCorrectionStep;
    uint16_t usColorAdjustRedMax, usColorAdjustRedMin, usColorAdjustGreenMax, usColorAdjustGreenMin, usColorAdjustBlueMax, usColorAdjustBlueMin;
    uint16_t usWhiteBalancePreset;
    uint32_t usColorMode;
    SRATIONAL srChromaNoiseColorMax, srChromaNoiseColorMin, srChromaNoiseColorStep, srLumaNoiseColorMax, srLumaNoiseColorMin, srLumaNoiseColorStep;
    SRATIONAL srBandingNoiseColorMax, srBandingNoiseColorMin, srBandingNoiseColorStep, srLumaNoiseMonochromeMax, srLumaNoiseMonochromeMin, srLumaNoiseMonochromeStep;
    SRATIONAL srBandingNoiseMonochromeMax, srBandingNoiseMonochromeMin, srBandingNoiseMonochromeStep;
    uint16_t usColorAberrationSwitch;
    SRATIONAL srColorAberrationProfileMax, srColorAberrationProfileMin, srColorAberrationProfileStep, srColorAberrationRedMax, srColorAberrationRedMin, srColorAberrationRedStep;
    SRATIONAL srColorAberrationBlueMax, srColorAberrationBlueMin, srColorAberrationBlueStep;
    uint16_t usDefringeSwitch;
    int16_t ssDefringeGreenHueMax, ssDefringeGreenHueMin, ssDefringeGreenHueStep;
    SRATIONAL srDefringeGreenRangeMax, srDefringeGreenRangeMin, srDefringeGreenRangeStep, srDefringeGreenFuzzinessMax, srDefringeGreenFuzzinessMin, srDefringeGreenFuzzinessStep;
    int16_t ssDefringeMagentaHueMax, ssDefringeMagentaHueMin, ssDefringeMagentaHueStep;
    SRATIONAL srDefringeMagentaRangeMax, srDefringeMagentaRangeMin, srDefringeMagentaRangeStep, srDefringeMagentaFuzzinessMax, srDefringeMagentaFuzzinessMin, srDefringeMagentaFuzzinessStep;
    uint16_t usColorMixingRedMax, usColorMixingRedMin, usColorMixingGreenMax, usColorMixingGreenMin, usColorMixingBlueMax, usColorMixingBlueMin;
    char scFilmGrainSwitch;
    SRATIONAL srFilmGrainSizeMax, srFilmGrainSizeMin, srFilmGrainSizeStep, srFilmGrainRoughnessMax, srFilmGrainRoughnessMin, srFilmGrainRoughnessStep;
    char scVignettingEffectSwitch;
    SRATIONAL srVignettingEffectMidpointMax, srVignettingEffectMidpointMin, srVignettingEffectMidpointStep, srVignettingEffectAmountMax, srVignettingEffectAmountMin, srVignettingEffectAmountStep;
    uint16_t usMonochromeToneRedMax, usMonochromeToneRedMin, usMonochromeToneGreenMax, usMonochromeToneGreenMin, usMonochromeToneBlueMax, usMonochromeToneBlueMin;
    uint16_t usSpecialUIEnabled;
    SRATIONAL srWhiteBalanceTemperatureMax, srWhiteBalanceTemperatureMin, srWhiteBalanceTemperatureStep;
    uint16_t usTrimmingMode;
    char scColorHPCorrectionSwitch;
    SRATIONAL srColorHPCorrectionLevelMax, srColorHPCorrectionLevelMin, srColorHPCorrectionLevelStep;
    char scMonochromeHPCorrectionSwitch;
    SRATIONAL srMonochromeHPCorrectionLevelMax, srMonochromeHPCorrectionLevelMin, srMonochromeHPCorrectionLevelStep;
    uint16_t eBinningSetting;
    SRATIONAL srResidualColorMax, srResidualColorMin, srResidualColorStep, srResidualMonochromeMax, srResidualMonochromeMin, srResidualMonochromeStep;
    SRATIONAL srHighlightCurveMax, srHighlightCurveMin, srHighlightCurveStep, srLightCurveMax, srLightCurveMin, srLightCurveStep;
    uint16_t usGCRemovalColorMax, usGCRemovalColorMin, usDCCroppingRawMax, usDCCroppingRawMin, usPreviewRawWidthMax, usPreviewRawWidthMin;
    uint16_t usPreviewRawHeightMax, usPreviewRawHeightMin, eAspectRatio, usMonochromeTonePreset;
    char scGPUProcessing, scStSavedGPUCard, bPreliminaryFilename, bToneCurveEditorHistogram;
    SRATIONAL srDarkCurveMax, srDarkCurveMin, srDarkCurveStep, srShadowCurveMax, srShadowCurveMin, srShadowCurveStep;
    SRATIONAL srDisplayRatioMax, srDisplayRatioMin, srDisplayRatioStep, srToneCurveEditorHighlightMonochromeMax, srToneCurveEditorHighlightMonochromeMin, srToneCurveEditorHighlightMonochromeStep;
    SRATIONAL srToneCurveEditorLightMonochromeMax, srToneCurveEditorLightMonochromeMin, srToneCurveEditorLightMonochromeStep, srToneCurveEditorDarkMonochromeMax, srToneCurveEditorDarkMonochromeMin, srToneCurveEditorDarkMonochromeStep;
    uint16_t usZoomLeftMax, usZoomLeftMin, usZoomTopMax, usZoomTopMin, usZoomRightMax, usZoomRightMin;
    uint16_t usZoomBottomMax, usZoomBottomMin, usToneCurveEditorRangeSlider1stMax, usToneCurveEditorRangeSlider1stMin;
    char bAutoProcess, bShadingCorrectionSwitchColor, bShadingCorrectionSwitchMonochrome;
    SRATIONAL srShadingCorrectionRedColorMax, srShadingCorrectionRedColorMin, srShadingCorrectionRedColorStep, srShadingCorrectionBlueColorMax, srShadingCorrectionBlueColorMin, srShadingCorrectionBlueColorStep;
    SRATIONAL srShadingCorrectionRedMonochromeMax, srShadingCorrectionRedMonochromeMin, srShadingCorrectionRedMonochromeStep, srShadingCorrectionBlueMonochromeMax, srShadingCorrectionBlueMonochromeMin, srShadingCorrectionBlueMonochromeStep;
    SRATIONAL srToneCurveEditorShadowMonochromeMax, srToneCurveEditorShadowMonochromeMin, srToneCurveEditorShadowMonochromeStep;
    uint16_t usToneCurveEditorRangeSlider2ndMax, usToneCurveEditorRangeSlider2ndMin, usToneCurveEditorRangeSlider3rdMax, usToneCurveEditorRangeSlider3rdMin, usToneCurveEditorRangeSlider4thMax, usToneCurveEditorRangeSlider4thMin;
    uint16_t usToneCurveEditorRangeSlider5thMax, usToneCurveEditorRangeSlider5thMin, usZoomDisplayLeftMax, usZoomDisplayLeftMin, usZoomDisplayTopMax, usZoomDisplayTopMin;
    uint16_t usZoomDisplayRightMax, usZoomDisplayRightMin, usZoomDisplayBottomMax, usZoomDisplayBottomMin, usInCameraToneControlMax, usInCameraToneControlMin;
    uint16_t usToneCurveEditorInCameraTonePresetDarkMax, usToneCurveEditorInCameraTonePresetDarkMin, usToneCurveEditorInCameraTonePresetHighlightMax, usToneCurveEditorInCameraTonePresetHighlightMin, usToneCurveEditorRangeSlider1stMonochromeMax, usToneCurveEditorRangeSlider1stMonochromeMin;
    uint16_t usToneCurveEditorRangeSlider2ndMonochromeMax, usToneCurveEditorRangeSlider2ndMonochromeMin, usToneCurveEditorRangeSlider3rdMonochromeMax, usToneCurveEditorRangeSlider3rdMonochromeMin, usToneCurveEditorRangeSlider4thMonochromeMax, usToneCurveEditorRangeSlider4thMonochromeMin;
    uint16_t usToneCurveEditorRangeSlider5thMonochromeMax, usToneCurveEditorRangeSlider5thMonochromeMin;
    SRATIONAL srColorModeEffectSliderMax, srColorModeEffectSliderMin, srColorModeEffectSliderStep, srMonochromeToneEffectSliderMax, srMonochromeToneEffectSliderMin, srMonochromeToneEffectSliderStep;
    SRATIONAL srColorAberrationControlMax, srColorAberrationControlMin, srColorAberrationControlStep;
    char bVignettingProfileSwitchColor;
    SRATIONAL srVignettingManualRadiusColorMax, srVignettingManualRadiusColorMin, srVignettingManualRadiusColorStep, srVignettingManualAmountColorMax, srVignettingManualAmountColorMin, srVignettingManualAmountColorStep;
    char bVignettingProfileSwitchMonochrome;
    SRATIONAL srVignettingManualRadiusMonochromeMax, srVignettingManualRadiusMonochromeMin, srVignettingManualRadiusMonochromeStep, srVignettingManualAmountMonochromeMax, srVignettingManualAmountMonochromeMin, srVignettingManualAmountMonochromeStep;
    char bDistortionProfileSwitchColor;
    SRATIONAL srDistortionProfileControlColorMax, srDistortionProfileControlColorMin, srDistortionProfileControlColorStep;
    char bDistortionProfileSwitchMonochrome;
    SRATIONAL srDistortionProfileControlMonochromeMax, srDistortionProfileControlMonochromeMin, srDistortionProfileControlMonochromeStep;
    char bDiffractionSwitchColor, bDiffractionSwitchMonochrome;
    uint16_t eToneCurveEditorStringColor;
    char bToneCurveEditorPointsColor;
    uint16_t usToneurveEditorStringMonochrome;
    char bToneCurveEditorPointsMonochrome, bDistortionAllowedOFF, bColorAberrationAllowedOFF, bDistCorrectionEffect, bCACorrectionEffect, bVignettingCorrectionEffect;
    char bMakerNoteData;
    uint32_t uiMakerNoteOffsetMax, uiMakerNoteOffsetMin;
    char bRawIFDData;
    uint32_t uiRawIFDOffsetMax, uiRawIFDOffsetMin;
    char bToneCurveEditorHistogramMonochrome;
    uint16_t usDuoTonePreset;
    char bDebug49, bDebug50, bDebug51;
    SRATIONAL srDebug52Max, srDebug52Min, srDebug52Step, srDebug53Max, srDebug53Min, srDebug53Step;
    SRATIONAL srDebug54Max, srDebug54Min, srDebug54Step, srDebug55Max, srDebug55Min, srDebug55Step;
    SRATIONAL srDebug56Max, srDebug56Min, srDebug56Step, srDebug57Max, srDebug57Min, srDebug57Step;
    SRATIONAL srDebug58Max, srDebug58Min, srDebug58Step, srDebug59Max, srDebug59Min, srDebug59Step;
    uint16_t usDebug60Max, usDebug60Min, usDebug61Max, usDebug61Min, usDebug62Max, usDebug62Min;
    uint16_t usDebug63Max, usDebug63Min, usDebug64Max, usDebug64Min, usDebug65Max, usDebug65Min;
    uint16_t usDebug66Max, usDebug66Min, usDebug67Max, usDebug67Min, usDebug68;
    char bDebug69, bDebug70;
    uint32_t uiDebug71Max, uiDebug71Min, uiDebug72Max, uiDebug72Min;
    uint16_t usAdjustmentVariable1, usAdjustmentVariable2;
} DLL_CAPABILITY_DATA;
#pragma pack(pop)

/* the capability items by kind, for filling the structure */
#define CAP_SR_STEPPED(X) \
    X(srExposureColor) X(srContrastColor) X(srShadowColor) X(srHighlightColor) X(srSaturationColor) X(srSharpnessColor) \
    X(srX3FillLightColor) X(srExposureMonochrome) X(srContrastMonochrome) X(srShadowMonochrome) X(srHighlightMonochrome) \
    X(srSharpnessMonochrome) X(srX3FillLightMonochrome) X(srHighlightCorrection) X(srChromaNoiseColor) \
    X(srLumaNoiseColor) X(srBandingNoiseColor) X(srLumaNoiseMonochrome) X(srBandingNoiseMonochrome) X(srColorAberrationProfile) \
    X(srColorAberrationRed) X(srColorAberrationBlue) X(srDefringeGreenRange) X(srDefringeGreenFuzziness) \
    X(srDefringeMagentaRange) X(srDefringeMagentaFuzziness) X(srFilmGrainSize) X(srFilmGrainRoughness) \
    X(srVignettingEffectMidpoint) X(srVignettingEffectAmount) X(srWhiteBalanceTemperature) X(srColorHPCorrectionLevel) \
    X(srMonochromeHPCorrectionLevel) X(srResidualColor) X(srResidualMonochrome) X(srHighlightCurve) X(srLightCurve) \
    X(srDarkCurve) X(srShadowCurve) X(srDisplayRatio) X(srToneCurveEditorHighlightMonochrome) X(srToneCurveEditorLightMonochrome) \
    X(srToneCurveEditorDarkMonochrome) X(srShadingCorrectionRedColor) X(srShadingCorrectionBlueColor) \
    X(srShadingCorrectionRedMonochrome) X(srShadingCorrectionBlueMonochrome) X(srToneCurveEditorShadowMonochrome) \
    X(srColorModeEffectSlider) X(srMonochromeToneEffectSlider) X(srColorAberrationControl) X(srVignettingManualRadiusColor) \
    X(srVignettingManualAmountColor) X(srVignettingManualRadiusMonochrome) X(srVignettingManualAmountMonochrome) \
    X(srDistortionProfileControlColor) X(srDistortionProfileControlMonochrome) X(srDebug52) X(srDebug53) \
    X(srDebug54) X(srDebug55) X(srDebug56) X(srDebug57) X(srDebug58) X(srDebug59)
#define CAP_INT_RANGE(X) \
    X(usColorAdjustRed) X(usColorAdjustGreen) X(usColorAdjustBlue) X(ssDefringeGreenHue) X(ssDefringeMagentaHue) \
    X(usColorMixingRed) X(usColorMixingGreen) X(usColorMixingBlue) X(usMonochromeToneRed) X(usMonochromeToneGreen) \
    X(usMonochromeToneBlue) X(usGCRemovalColor) X(usDCCroppingRaw) X(usPreviewRawWidth) X(usPreviewRawHeight) \
    X(usZoomLeft) X(usZoomTop) X(usZoomRight) X(usZoomBottom) X(usToneCurveEditorRangeSlider1st) X(usToneCurveEditorRangeSlider2nd) \
    X(usToneCurveEditorRangeSlider3rd) X(usToneCurveEditorRangeSlider4th) X(usToneCurveEditorRangeSlider5th) \
    X(usZoomDisplayLeft) X(usZoomDisplayTop) X(usZoomDisplayRight) X(usZoomDisplayBottom) X(usInCameraToneControl) \
    X(usToneCurveEditorInCameraTonePresetDark) X(usToneCurveEditorInCameraTonePresetHighlight) X(usToneCurveEditorRangeSlider1stMonochrome) \
    X(usToneCurveEditorRangeSlider2ndMonochrome) X(usToneCurveEditorRangeSlider3rdMonochrome) X(usToneCurveEditorRangeSlider4thMonochrome) \
    X(usToneCurveEditorRangeSlider5thMonochrome) X(uiMakerNoteOffset) X(uiRawIFDOffset) X(usDebug60) X(usDebug61) \
    X(usDebug62) X(usDebug63) X(usDebug64) X(usDebug65) X(usDebug66) X(usDebug67) X(uiDebug71) X(uiDebug72)
#define CAP_INT_STEP(X) \
    X(ssDefringeGreenHueStep) X(ssDefringeMagentaHueStep)
#define CAP_FLAGS(X) \
    X(scFilmGrainSwitch) X(scVignettingEffectSwitch) X(scColorHPCorrectionSwitch) X(scMonochromeHPCorrectionSwitch) \
    X(scGPUProcessing) X(scStSavedGPUCard) X(bPreliminaryFilename) X(bToneCurveEditorHistogram) X(bAutoProcess) \
    X(bShadingCorrectionSwitchColor) X(bShadingCorrectionSwitchMonochrome) X(bVignettingProfileSwitchColor) \
    X(bVignettingProfileSwitchMonochrome) X(bDistortionProfileSwitchColor) X(bDistortionProfileSwitchMonochrome) \
    X(bDiffractionSwitchColor) X(bDiffractionSwitchMonochrome) X(bToneCurveEditorPointsColor) X(bToneCurveEditorPointsMonochrome) \
    X(bDistortionAllowedOFF) X(bColorAberrationAllowedOFF) X(bDistCorrectionEffect) X(bCACorrectionEffect) \
    X(bVignettingCorrectionEffect) X(bMakerNoteData) X(bRawIFDData) X(bToneCurveEditorHistogramMonochrome) \
    X(bDebug49) X(bDebug50) X(bDebug51) X(bDebug69) X(bDebug70)

#endif
