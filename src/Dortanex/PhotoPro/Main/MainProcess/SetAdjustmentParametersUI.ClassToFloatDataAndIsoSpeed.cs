/*
 * Flattens a class-based set of image adjustment parameters into a struct whose fields are mostly
 * floats, and separately tests whether ISO-dependent handling applies. The conversion works field
 * by field. Rational values go through AdjustmentParametersItemChange.SRATIONALtoFLOAT, 16-bit
 * colour weights are scaled by 1/32768, booleans become 1.0f or 0.0f, enums are cast to int, and
 * crop, zoom and slider positions are copied unchanged. Two things depend on the process version:
 * the colour aberration and distortion fields are forced to fixed values when the masked main
 * version is 6 or 7. The aspect ratio is also derived from the trimming rectangle unless that
 * rectangle has a zero right or bottom edge. CheckIsoSpeed does not depend on the conversion and
 * can be called on its own.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Convert Adjustment (Structure of Class) Parameters in UI setting
    /// </summary>
    public partial class SetAdjustmentParametersUI
    {
        /// <summary>
        /// Convert Adjustment (Structure of Class) Parameters in UI setting
        /// </summary> 
        public static void AdjustmentParametersStrucClassDataTotFloatData(ClassAdjustmentParameters clAdjustment, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // The process version is stored here as the raw ulong, not masked; the masked main
            // version is computed later and used only in the version comparisons.
            stAdjustment.eProcessVersion = (ulong)clAdjustment.eProcessVersion;
            // Every field with the sr prefix goes through SRATIONALtoFLOAT in the same way, so any
            // change to that helper changes all of them together.
            stAdjustment.srExposureColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srExposureColor);
            stAdjustment.srContrastColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srContrastColor);
            stAdjustment.srShadowColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srX3FillLightColor);
            stAdjustment.srExposureMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srExposureMonochrome);
            stAdjustment.srContrastMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srContrastMonochrome);
            stAdjustment.srShadowMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srX3FillLightMonochrome);
            stAdjustment.srHighlightCorrection = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srHighlightCorrection);
            // A 16-bit integer divided by a float literal is computed in floating point, so there
            // is no integer truncation. For example, 32768 gives 1.0f and 16384 gives 0.5f.
            stAdjustment.usColorAdjustRed = clAdjustment.usColorAdjustRed / (float)32768.0f;
            stAdjustment.usColorAdjustGreen = clAdjustment.usColorAdjustGreen / (float)32768.0f;
            stAdjustment.usColorAdjustBlue = clAdjustment.usColorAdjustBlue / (float)32768.0f;
            // Preset and mode enums are passed on as plain ints, so the numbering of these enums
            // must match what consumers of the struct expect.
            stAdjustment.eWhiteBalancePreset = (int)clAdjustment.eWhiteBalancePreset;
            stAdjustment.eColorMode = (int)clAdjustment.eColorMode;
            stAdjustment.eDuoTonePreset = (int)clAdjustment.eDuoTonePreset;
            stAdjustment.srChromaNoiseColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srChromaNoiseColor);
            stAdjustment.srLumaNoiseColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srLumaNoiseColor);
            stAdjustment.srBandingNoiseColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srBandingNoiseColor);
            stAdjustment.srLumaNoiseMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srLumaNoiseMonochrome);
            stAdjustment.srBandingNoiseMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srBandingNoiseMonochrome);



            // The main process version is obtained by masking eProcessVersion with the MAIN
            // selector. The override branch is taken only when bColorAberrationAllowedOFF is false
            // and that masked value equals ProcessVersion6 or ProcessVersion7. In every other
            // case, including when that flag is true, the source values pass through.
            if (!clAdjustment.bColorAberrationAllowedOFF &&
                (((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion6 ||
                ((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion7))
            {
                // In the override branch the switch is passed through
                // getColorAberrationSwitchStatus rather than copied. The profile strength is fixed
                // at 1.0f whatever value the source holds.
                stAdjustment.eColorAberrationSwitch = (int)DortanexPhotoProUtility.getColorAberrationSwitchStatus(clAdjustment.eColorAberrationSwitch);
                stAdjustment.srColorAberrationProfile = 1.0f;
            }
            else
            {
                // Outside the version 6/7 override, the switch enum and the profile value are
                // taken directly from the source.
                stAdjustment.eColorAberrationSwitch = (int)clAdjustment.eColorAberrationSwitch;
                stAdjustment.srColorAberrationProfile = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorAberrationProfile);
            }
            // The red and blue aberration amounts are converted the same way in both branches
            // above; only the switch and the profile depend on the version test.
            stAdjustment.srColorAberrationRed = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorAberrationRed);
            stAdjustment.srColorAberrationBlue = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorAberrationBlue);
            stAdjustment.eDefringeSwitch = (int)clAdjustment.eDefringeSwitch;
            // The hue values with the ss prefix are assigned directly, with no rational
            // conversion. Only the range and fuzziness values go through SRATIONALtoFLOAT.
            stAdjustment.ssDefringeGreenHue = clAdjustment.ssDefringeGreenHue;
            stAdjustment.srDefringeGreenRange = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDefringeGreenRange);
            stAdjustment.srDefringeGreenFuzziness = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDefringeGreenFuzziness);
            stAdjustment.ssDefringeMagentaHue = clAdjustment.ssDefringeMagentaHue;
            stAdjustment.srDefringeMagentaRange = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDefringeMagentaRange);
            stAdjustment.srDefringeMagentaFuzziness = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDefringeMagentaFuzziness);
            // Here the cast is applied to the operand rather than the divisor. The result is the
            // same as for the colour adjust fields, so 32768 again maps to 1.0f.
            stAdjustment.usColorMixingRed = (float)clAdjustment.usColorMixingRed / 32768.0f;
            stAdjustment.usColorMixingGreen = (float)clAdjustment.usColorMixingGreen / 32768.0f;
            stAdjustment.usColorMixingBlue = (float)clAdjustment.usColorMixingBlue / 32768.0f;
            // The struct carries its switches as floats, so each boolean becomes 1.0f when true
            // and 0.0f when false. The same pattern repeats for every switch further down.
            if (clAdjustment.bFilmGrainSwitch == true)
            {
                stAdjustment.usFilmGrainSwitch = 1.0f;
            }
            else
            {
                stAdjustment.usFilmGrainSwitch = 0.0f;
            }
            // Film grain size and roughness are converted whatever the switch state, so a disabled
            // grain setting still carries its last values.
            stAdjustment.srFilmGrainSize = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srFilmGrainSize);
            stAdjustment.srFilmGrainRoughness = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srFilmGrainRoughness);
            if (clAdjustment.bVignettingEffectSwitch == true)
            {
                stAdjustment.usVignettingEffectSwitch = 1.0f;
            }
            else
            {
                stAdjustment.usVignettingEffectSwitch = 0.0f;
            }
            // The vignetting effect midpoint and amount are likewise converted regardless of
            // whether the effect switch is on.
            stAdjustment.srVignettingEffectMidpoint = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingEffectMidpoint);
            stAdjustment.srVignettingEffectAmount = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingEffectAmount);
            // Monochrome tone weights use the same 1/32768 scale as the colour adjust and colour
            // mixing weights.
            stAdjustment.usMonochromeToneRed = (float)clAdjustment.usMonochromeToneRed / 32768.0f;
            stAdjustment.usMonochromeToneGreen = (float)clAdjustment.usMonochromeToneGreen / 32768.0f;
            stAdjustment.usMonochromeToneBlue = (float)clAdjustment.usMonochromeToneBlue / 32768.0f;
            stAdjustment.srWhiteBalanceTemperature = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srWhiteBalanceTemperature);
            // The trimming edges are copied as they are. They must be assigned before the aspect
            // ratio check below, which reads them back from the struct.
            stAdjustment.usTrimmingLeft = clAdjustment.usTrimmingLeft;
            stAdjustment.usTrimmingTop = clAdjustment.usTrimmingTop;
            stAdjustment.usTrimmingRight = clAdjustment.usTrimmingRight;
            stAdjustment.usTrimmingBottom = clAdjustment.usTrimmingBottom;

            // The width is |right − left| and the height is |top − bottom|, computed in float so
            // that the edge order does not matter and no unsigned subtraction wraps. For example,
            // left 100 and right 500 give 400, and top 300 and bottom 50 give 250. These are
            // passed with usDCCroppingRaw and a zero last argument.
            stAdjustment.eAspectRatioEnum = (int)DortanexPhotoProUtility.getAspectRateFromCropPos((ushort)Math.Abs((float)clAdjustment.usTrimmingRight - (float)clAdjustment.usTrimmingLeft),
                                        (ushort)Math.Abs((float)clAdjustment.usTrimmingTop - (float)clAdjustment.usTrimmingBottom), clAdjustment.usDCCroppingRaw, (uint)0);

            // If either the right or the bottom edge is zero, the value computed on the previous
            // step is replaced by the stored eAspectRatio. This check must stay after that
            // computation, or the fallback would itself be overwritten.
            if ((stAdjustment.usTrimmingRight == 0.0f) || (stAdjustment.usTrimmingBottom == 0.0f))
            {
                stAdjustment.eAspectRatioEnum = (int)clAdjustment.eAspectRatio;
            }

            if (clAdjustment.bColorHPCorrectionSwitch == true)
            {
                stAdjustment.bColorHPCorrectionSwitch = 1.0f;
            }
            else
            {
                stAdjustment.bColorHPCorrectionSwitch = 0.0f;
            }
            if (clAdjustment.bMonochromeHPCorrectionSwitch == true)
            {
                stAdjustment.bMonochromeHPCorrectionSwitch = 1.0f;
            }
            else
            {
                stAdjustment.bMonochromeHPCorrectionSwitch = 0.0f;
            }
            // High-pass correction levels are converted independently of their switches above.
            stAdjustment.srColorHPCorrectionLevel = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorHPCorrectionLevel);
            stAdjustment.srMonochromeHPCorrectionLevel = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srMonochromeHPCorrectionLevel);
            stAdjustment.eBinningSetting = (int)clAdjustment.eBinningSetting;

            // The residual and debug values are converted with the same rational helper as the
            // other sr fields.
            stAdjustment.srResidualColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srResidualColor);
            stAdjustment.srResidualMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srResidualMonochrome);
            stAdjustment.srDebug3 = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDebug3);
            stAdjustment.srDebug4 = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDebug4);
            // These values are copied without scaling, unlike the us-prefixed colour weights that
            // are divided by 32768.
            stAdjustment.usGCRemovalColor = clAdjustment.usGCRemovalColor;
            stAdjustment.usDCCroppingRaw = clAdjustment.usDCCroppingRaw;
            stAdjustment.usPreviewRawWidth = clAdjustment.usPreviewRawWidth;
            stAdjustment.usPreviewRawHeight = clAdjustment.usPreviewRawHeight;
            // eAspectRatio is always the stored enum. eAspectRatioEnum, set earlier, may instead
            // come from the crop rectangle, so the two fields can differ.
            stAdjustment.eAspectRatio = (int)clAdjustment.eAspectRatio;
            stAdjustment.eMonochromeTonePreset = (int)clAdjustment.eMonochromeTonePreset;
            if (clAdjustment.bGPUProcessing == true)
            {
                stAdjustment.bGPUProcessing = 1.0f;
            }
            else
            {
                stAdjustment.bGPUProcessing = 0.0f;
            }
            // The display ratio is converted like the other rationals; no other step in this
            // method reads it.
            stAdjustment.srDisplayRatio = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDisplayRatio);


            // Tone curve point values for colour and monochrome go through the rational helper,
            // while the range slider positions below are copied as integers.
            stAdjustment.srToneCurveEditorHighlightMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srToneCurveEditorHighlightMonochrome);
            stAdjustment.srShadowCurve = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadowCurve);
            stAdjustment.srDarkCurve = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDarkCurve);
            stAdjustment.srLightCurve = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srLightCurve);
            stAdjustment.srHighlightCurve = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srHighlightCurve);
            stAdjustment.srToneCurveEditorLightMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srToneCurveEditorLightMonochrome);
            stAdjustment.srToneCurveEditorDarkMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srToneCurveEditorDarkMonochrome);

            // The zoom rectangle is copied edge by edge with no validation or reordering.
            stAdjustment.usZoomLeft = clAdjustment.usZoomLeft;
            stAdjustment.usZoomTop = clAdjustment.usZoomTop;
            stAdjustment.usZoomRight = clAdjustment.usZoomRight;
            stAdjustment.usZoomBottom = clAdjustment.usZoomBottom;
            stAdjustment.usToneCurveEditorRangeSlider1st = clAdjustment.usToneCurveEditorRangeSlider1st;

            // The automatic processing flag and the two shading correction switches follow the
            // same boolean-to-float pattern.
            if (clAdjustment.bAutoProcess == true)
            {
                stAdjustment.bAutoProcess = 1.0f;
            }
            else
            {
                stAdjustment.bAutoProcess = 0.0f;
            }
            if (clAdjustment.bShadingCorrectionSwitchColor == true)
            {
                stAdjustment.bShadingCorrectionSwitchColor = 1.0f;
            }
            else
            {
                stAdjustment.bShadingCorrectionSwitchColor = 0.0f;
            }
            if (clAdjustment.bShadingCorrectionSwitchMonochrome == true)
            {
                stAdjustment.bShadingCorrectionSwitchMonochrome = 1.0f;
            }
            else
            {
                stAdjustment.bShadingCorrectionSwitchMonochrome = 0.0f;
            }
            // The shading correction red and blue amounts are converted regardless of the shading
            // switches.
            stAdjustment.srShadingCorrectionRedColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadingCorrectionRedColor);
            stAdjustment.srShadingCorrectionBlueColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadingCorrectionBlueColor);
            stAdjustment.srShadingCorrectionRedMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadingCorrectionRedMonochrome);
            stAdjustment.srShadingCorrectionBlueMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srShadingCorrectionBlueMonochrome);
            stAdjustment.srToneCurveEditorShadowMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srToneCurveEditorShadowMonochrome);
            // The remaining colour range slider positions are copied unchanged, matching the first
            // slider assigned earlier.
            stAdjustment.usToneCurveEditorRangeSlider2nd = clAdjustment.usToneCurveEditorRangeSlider2nd;
            stAdjustment.usToneCurveEditorRangeSlider3rd = clAdjustment.usToneCurveEditorRangeSlider3rd;
            stAdjustment.usToneCurveEditorRangeSlider4th = clAdjustment.usToneCurveEditorRangeSlider4th;
            stAdjustment.usToneCurveEditorRangeSlider5th = clAdjustment.usToneCurveEditorRangeSlider5th;


            // The in-camera tone control, display zoom rectangle and monochrome slider positions
            // are all direct copies.
            stAdjustment.usInCameraToneControl = clAdjustment.usInCameraToneControl;
            stAdjustment.usZoomDisplayLeft = clAdjustment.usZoomDisplayLeft;
            stAdjustment.usZoomDisplayTop = clAdjustment.usZoomDisplayTop;
            stAdjustment.usZoomDisplayRight = clAdjustment.usZoomDisplayRight;
            stAdjustment.usZoomDisplayBottom = clAdjustment.usZoomDisplayBottom;
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = clAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = clAdjustment.usToneCurveEditorRangeSlider4thMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = clAdjustment.usToneCurveEditorRangeSlider5thMonochrome;
            // The effect slider values and the aberration control value are converted as
            // rationals. The aberration control does not take part in the version 6/7 override
            // above.
            stAdjustment.srColorModeEffectSlider = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorModeEffectSlider);
            stAdjustment.srMonochromeToneEffectSlider = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srMonochromeToneEffectSlider);
            stAdjustment.srColorAberrationControl = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srColorAberrationControl);

            // The vignetting profile switches and manual radius and amount values are handled
            // separately for colour and monochrome. The manual values are converted whether the
            // switch is on or off.
            if (clAdjustment.bVignettingProfileSwitchColor == true)
            {
                stAdjustment.bVignettingProfileSwitchColor = 1.0f;
            }
            else
            {
                stAdjustment.bVignettingProfileSwitchColor = 0.0f;
            }
            stAdjustment.srVignettingManualRadiusColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingManualRadiusColor);
            stAdjustment.srVignettingManualAmountColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingManualAmountColor);

            if (clAdjustment.bVignettingProfileSwitchMonochrome == true)
            {
                stAdjustment.bVignettingProfileSwitchMonochrome = 1.0f;
            }
            else
            {
                stAdjustment.bVignettingProfileSwitchMonochrome = 0.0f;
            }
            stAdjustment.srVignettingManualRadiusMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingManualRadiusMonochrome);
            stAdjustment.srVignettingManualAmountMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srVignettingManualAmountMonochrome);

            // This uses the same masked-version test as colour aberration but is gated by
            // bDistortionAllowedOFF. Under version 6 or 7 with that flag false, the colour
            // distortion switch is forced on and its control is fixed at 1.0f.
            if (!clAdjustment.bDistortionAllowedOFF &&
                (((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion6 ||
                ((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion7))
            {
                stAdjustment.bDistortionProfileSwitchColor = 1.0f;
                stAdjustment.srDistortionProfileControlColor = 1.0f;
            }
            else
            {
                // Otherwise the colour distortion switch and control follow the source values.
                if (clAdjustment.bDistortionProfileSwitchColor == true)
                {
                    stAdjustment.bDistortionProfileSwitchColor = 1.0f;
                }
                else
                {
                    stAdjustment.bDistortionProfileSwitchColor = 0.0f;
                }
                stAdjustment.srDistortionProfileControlColor = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDistortionProfileControlColor);
            }


            // The monochrome distortion fields repeat the colour test exactly, so both are forced
            // or both pass through together.
            if (!clAdjustment.bDistortionAllowedOFF &&
                (((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion6 ||
                ((ulong)DortanexPhotoProUtility.GetMaskedProcessVarsion(clAdjustment.eProcessVersion, (ulong)DortanexPhotoProUtility.ProFileSeterObtainEnum.MAIN)) == (ulong)ProcessVersionDefinition.ProcessVersion7))
            {
                stAdjustment.bDistortionProfileSwitchMonochrome = 1.0f;
                stAdjustment.srDistortionProfileControlMonochrome = 1.0f;
            }
            else
            {
                if (clAdjustment.bDistortionProfileSwitchMonochrome == true)
                {
                    stAdjustment.bDistortionProfileSwitchMonochrome = 1.0f;
                }
                else
                {
                    stAdjustment.bDistortionProfileSwitchMonochrome = 0.0f;
                }
                stAdjustment.srDistortionProfileControlMonochrome = AdjustmentParametersItemChange.SRATIONALtoFLOAT(clAdjustment.srDistortionProfileControlMonochrome);
            }

            // The diffraction switches for colour and monochrome are converted like the other
            // booleans, with no version dependency.
            if (clAdjustment.bDiffractionSwitchColor == true)
            {
                stAdjustment.bDiffractionSwitchColor = 1.0f;
            }
            else
            {
                stAdjustment.bDiffractionSwitchColor = 0.0f;
            }
            if (clAdjustment.bDiffractionSwitchMonochrome == true)
            {
                stAdjustment.bDiffractionSwitchMonochrome = 1.0f;
            }
            else
            {
                stAdjustment.bDiffractionSwitchMonochrome = 0.0f;
            }
            // The tone curve editor string enums are cast to int into the destination fields under
            // the names they carry in the struct.
            stAdjustment.eToneurveEditorStringColor = (int)clAdjustment.eToneCurveEditorStringColor;
            stAdjustment.eToneurveEditorStringMonochrome = (int)clAdjustment.eToneurveEditorStringMonochrome;
        }
        /// <summary>
        /// CheckIsoSpeed
        /// </summary>
        public static bool CheckIsoSpeed(ClassAdjustmentParameters param)
        {
            // The result starts false and is set true only when a condition holds, so any input
            // that fails both tests returns false.
            bool ret = false;

            // This compares the raw eProcessVersion, not the masked main version used in the
            // conversion above. For example, a version equal to ProcessVersion4 with ISO 200
            // returns false, while the same version with ISO 400 returns true, because the ISO
            // bound is inclusive.
            if ((ulong)param.eProcessVersion > (ulong)ProcessVersionDefinition.ProcessVersion4 || param.ulIsoSpeed >= 400)
            {
                ret = true;
            }
            return ret;
        }

    }
}
