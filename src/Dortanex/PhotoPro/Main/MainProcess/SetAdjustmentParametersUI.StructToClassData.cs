/*
 * Copies values edited in the float panel structure back into the stored adjustment parameters,
 * field by field, and marks each field it changes through
 * SetAdjustmentParameters.SetFieldPresents. Most sections first ask the library capability data
 * whether the setting is supported, through a nonzero step numerator, a nonzero mask, a true flag
 * or unequal maximum and minimum. A field is then stored and marked only when the new value
 * differs from what is stored. The order of sections matters: process version and ISO speed are
 * stored before the colour mode and noise sections that read them, colour mode comes before
 * duotone, red and green mixing come before the derived blue, and the monochrome tone RGB values
 * come before the preset that can overwrite them. Two local functions resolve the tone curve
 * string presets at the end against their capability masks.
 */
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using static Dortanex.PhotoPro.Common.Const;
using static Dortanex.PhotoPro.Common.DortanexPhotoProUtility;
namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersUI
    {
        /// <summary>
        /// [数据结构转换] 存储画像调整参数
        /// </summary>
        /// <param name="clAdjustment">    [IN/OUT] 存储集合的类</param>
        /// <param name="stAdjustment">    [IN] 调整参数的结构体 </param>
        /// <param name="clsDllCapability">[IN] DLL功能判断结果</param>
        public static void AdjustmentParametersStructFloatDataToClassData(ClassAdjustmentParameters clAdjustment, StructAdjustmentParametersFloat stAdjustment, ClassDllCapabilityData clsDllCapability)
        {
            // Maps a float preset value from the panel to a tone curve preset that the capability
            // mask allows. Capability 0 means the feature is absent, and the result is then NONE.
            Common.enTornCurveEditorPreset getPreset(float adjust, ushort capability)
            {
                // The float is truncated to ushort before the enum cast, so 2.9 becomes preset 2.
                Common.enTornCurveEditorPreset cs = (Common.enTornCurveEditorPreset)(ushort)adjust;
                // In the bit test below, subtraction binds tighter than the shift, so the
                // expression reads as capability & (1 << (preset - 1)). The mask is a ushort, so a
                // preset above 16 tests a bit that the mask cannot hold, the result is 0, and the
                // preset falls back to STANDARD.
                if (capability != 0)
                {
                    // Preset n is allowed when bit (n - 1) of the mask is set. For example, preset
                    // 3 tests 0b100. A preset that is not allowed, or NONE itself, falls back to
                    // STANDARD.
                    if ((capability & 1 << (int)cs - 1) <= 0 || cs == Common.enTornCurveEditorPreset.NONE)
                    {
                        // STANDARD is assigned without being tested against the mask. The fallback
                        // therefore holds even when the mask leaves STANDARD's own bit clear.
                        cs = Common.enTornCurveEditorPreset.STANDARD;
                    }
                }
                else
                {
                    // When the library offers no tone curve string presets, any incoming value is
                    // replaced by NONE.
                    cs = Common.enTornCurveEditorPreset.NONE;
                }
                // The result is only the resolved preset. Whether it is stored and marked is left
                // to changeNotApplicableValueToNone, which compares it with the value already
                // held.
                return cs;
            }

            // Stores the resolved preset (NONE where the library offers none); a change from the
            // stored value marks the field present.
            ushort changeNotApplicableValueToNone(Common.enTornCurveEditorPreset preset, Common.enTornCurveEditorPreset current, Common.EAdjustmentParameters field)
            {
                // The comparison is on resolved enum values, not on the raw panel float. For
                // example, a stored STANDARD with a panel value whose bit is clear resolves to
                // STANDARD again and marks nothing.
                if (preset != current)
                {
                    // The local function captures clAdjustment from the enclosing method, so the
                    // flag is set on the same object that the caller assigns the result to.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, field);
                }
                // The preset is returned whether or not it changed. The caller casts it back to
                // the enum and assigns it on each call, so an unchanged preset is simply written
                // over itself.
                return (ushort)preset;
            }

            #region [旋转角度] Rotate Enum
            // The incoming float is narrowed to ushort before the comparison, so fractional values
            // compare by their integer part.
            if (clAdjustment.eRotate != (Common.ERotate)(ushort)stAdjustment.eRotate)
            {
                if (clAdjustment.eRotate == Common.ERotate.NONE)
                {
                    clAdjustment.eRotate = Common.ERotate.DEFAULT;
                }
                // The panel float is truncated toward zero by the ushort cast and then widened to
                // int for the enum. For example, 2.7 and 2.0 both give rotation value 2, and 2.7
                // does not count as a change from a stored 2.
                clAdjustment.eRotate = (Common.ERotate)(int)(ushort)stAdjustment.eRotate;
                {
                    // Rotation has no capability gate, so any truncated panel value is accepted
                    // and marked whenever it differs from the stored one.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.ROTATAE);
                }
            }
            #endregion
            #region [SIGMA相机机种] SensorModel enum EAdjustmentParameters.SENSOR_MODEL

            // Change detection and assignment follow the same pattern as rotation: truncate to
            // ushort, and mark the field only when the value differs.
            if (clAdjustment.eSensorModel != (Common.ESensorModel)(ushort)stAdjustment.eSensorModel)
            {
                // Sensor model is also stored without any capability check, unlike process mode
                // below. It uses the same ushort truncation as rotation.
                clAdjustment.eSensorModel = (Common.ESensorModel)(int)(ushort)stAdjustment.eSensorModel;
                {
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SENSOR_MODEL);
                }
            }

            #endregion
            #region [处理版本] ProcessVersion long EAdjustmentParameters.PROCESS_VERSION
            // The process version is cast straight from the float, without the ushort step the
            // other enums use.
            if (clAdjustment.eProcessVersion != (Common.EProcessVersion)stAdjustment.eProcessVersion)
            {
                // The process version stored here is the value that checkColorModeProcessVersion
                // and CheckIsoSpeed read later in this same call. Moving this block after those
                // sections would make them judge the previous version.
                clAdjustment.eProcessVersion = (Common.EProcessVersion)stAdjustment.eProcessVersion;
                {
                    // PROCESS_VERSION is marked before any section that depends on the version
                    // runs, so the flag and the stored value agree for the rest of the call.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.PROCESS_VERSION);
                }
            }
            #endregion
            #region [相机设定ISO能力] IsoSpeed int EAdjustmentParameters.ISO_SPEED
            // The ISO speed stored here is what the noise sections below read through
            // CheckIsoSpeed later in this same call, so this block must run before them.
            if (clAdjustment.ulIsoSpeed != (uint)stAdjustment.ulIsoSpeed)
            {
                // The ISO value is truncated to UInt32 with no capability gate. For example, 399.9
                // becomes 399, which CheckIsoSpeed treats as below its 400 threshold unless the
                // process version is above Version4.
                clAdjustment.ulIsoSpeed = (UInt32)stAdjustment.ulIsoSpeed;
                {
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.ISO_SPEED);
                }
            }
            #endregion
            #region [闪光灯] Flash  EAdjustmentParameters.FLASH
            // Only exactly 1.0 means on. Any other value, such as 0.5, is stored as off, but it
            // still counts as a change when the stored value is already off, so the flag gets
            // marked.
            if ((clAdjustment.bFlash && stAdjustment.usFlash != 1.0f) || (!clAdjustment.bFlash && stAdjustment.usFlash != 0.0f))
            {
                // Flash has no capability gate. The change is judged by the two-sided test above,
                // and the exact 1.0 test here only picks the new state.
                if (stAdjustment.usFlash == 1.0f)
                {
                    clAdjustment.bFlash = true;
                }
                else
                {
                    clAdjustment.bFlash = false;
                }
                {
                    // FLASH is marked on any value that disagrees with the stored state, even when
                    // the stored state ends up unchanged.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.FLASH);
                }
            }
            #endregion
            #region [图像处理模式] Process  EAdjustmentParameters.PROCESS
            // Process mode is applied only when the library reports a nonzero process mode
            // capability. Otherwise the stored mode is left as it is and is not marked.
            if (clsDllCapability.usProcessMode != 0)
            {
                // The stored mode is compared with the truncated panel value, so 2.0 and 2.6 both
                // mean mode 2 and neither counts as a change from a stored mode 2.
                if (clAdjustment.eProcessMode != (Common.EProcessMode)(ushort)stAdjustment.eProcessMode)
                {
                    // No mask check is made for the process mode value itself. Any truncated value
                    // is stored once the capability is nonzero.
                    clAdjustment.eProcessMode = (Common.EProcessMode)(int)(ushort)stAdjustment.eProcessMode;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.PROCESS);
                    }
                }
            }
            #endregion

            #region [曝光] ExposureColor EAdjustmentParameters.EXPOSUREL_COLOR

            // Every rational setting below follows one rule. The float is converted using the
            // library's step. A step numerator of 0 means the library does not support the
            // setting, and the stored value is kept. Otherwise the stored value is replaced and
            // marked only when the numerator or denominator differs from the converted value.
            ClassAdjustmentParameters.SRATIONAL srTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureColor, clsDllCapability.srExposureColorStep);
            // srTemp is computed before the step check even when the step numerator is 0, but it
            // is read only inside this block.
            if (clsDllCapability.srExposureColorStep.slNum != 0)
            {
                // The comparison uses the numerator and denominator separately. Equal fractions
                // with different denominators, such as 1/2 and 2/4, therefore count as a change.
                if (clAdjustment.srExposureColor.slDen != srTemp.slDen || clAdjustment.srExposureColor.slNum != srTemp.slNum)
                {
                    // The conversion is run again with the same arguments that produced srTemp,
                    // and that result is what gets stored.
                    clAdjustment.srExposureColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureColor, clsDllCapability.srExposureColorStep);
                    {
                        // EXPOSUREL_COLOR is the field id as it stands in the enum. It is marked
                        // only after the new rational has been stored.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.EXPOSUREL_COLOR);
                    }
                }
            }
            #endregion

            #region [对比度] ContrastColor EAdjustmentParameters.CONTRAST_COLOR
            ClassAdjustmentParameters.SRATIONAL strngthTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastColor, clsDllCapability.srContrastColorStep);
            // Contrast is gated by its own step, srContrastColorStep. A library can therefore
            // support exposure but not contrast, or the reverse.
            if (clsDllCapability.srContrastColorStep.slNum != 0)
            {

                // Comparing the numerator and denominator separately catches a changed denominator
                // even when the numerators match, such as 3/10 against 3/100.
                if (clAdjustment.srContrastColor.slDen != strngthTemp.slDen || clAdjustment.srContrastColor.slNum != strngthTemp.slNum)
                {
                    clAdjustment.srContrastColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastColor, clsDllCapability.srContrastColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.CONTRAST_COLOR);
                    }
                }
            }

            #endregion

            #region [阴影] ShadowColor EAdjustmentParameters.SHADOW_COLOR
            ClassAdjustmentParameters.SRATIONAL bChroma = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowColor, clsDllCapability.srShadowColorStep);
            // Shadow uses srShadowColorStep for both the gate and the conversion, so a step that
            // is changed in the capability data changes both at once.
            if (clsDllCapability.srShadowColorStep.slNum != 0)
            {
                if (clAdjustment.srShadowColor.slDen != bChroma.slDen || clAdjustment.srShadowColor.slNum != bChroma.slNum)
                {
                    clAdjustment.srShadowColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowColor, clsDllCapability.srShadowColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADOW_COLOR);
                    }
                }
            }

            #endregion

            #region [高光] HighlightColor EAdjustmentParameters.HIGHLIGHT_COLOR
            ClassAdjustmentParameters.SRATIONAL haChroma = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightColor, clsDllCapability.srHighlightColorStep);
            // Highlight follows the same step rule as shadow, with its own step field.
            if (clsDllCapability.srHighlightColorStep.slNum != 0)
            {
                if (clAdjustment.srHighlightColor.slDen != haChroma.slDen || clAdjustment.srHighlightColor.slNum != haChroma.slNum)
                {
                    clAdjustment.srHighlightColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightColor, clsDllCapability.srHighlightColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.HIGHLIGHT_COLOR);
                    }
                }
            }

            #endregion

            #region [饱和度] SaturationColor EAdjustmentParameters.SATURATION_COLOR
            ClassAdjustmentParameters.SRATIONAL sHue = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSaturationColor, clsDllCapability.srSaturationColorStep);
            // Saturation is converted with srSaturationColorStep. A zero step numerator leaves the
            // stored saturation and its flag untouched.
            if (clsDllCapability.srSaturationColorStep.slNum != 0)
            {
                if (clAdjustment.srSaturationColor.slDen != sHue.slDen || clAdjustment.srSaturationColor.slNum != sHue.slNum)
                {
                    clAdjustment.srSaturationColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSaturationColor, clsDllCapability.srSaturationColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SATURATION_COLOR);
                    }
                }
            }

            #endregion

            #region [锐度] SharpnessColor EAdjustmentParameters.SHARPNESS_COLOR
            ClassAdjustmentParameters.SRATIONAL sharpnessTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessColor, clsDllCapability.srSharpnessColorStep);
            // Colour sharpness follows the same rule, gated by srSharpnessColorStep.
            if (clsDllCapability.srSharpnessColorStep.slNum != 0)
            {
                if (clAdjustment.srSharpnessColor.slDen != sharpnessTemp.slDen || clAdjustment.srSharpnessColor.slNum != sharpnessTemp.slNum)
                {
                    clAdjustment.srSharpnessColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessColor, clsDllCapability.srSharpnessColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHARPNESS_COLOR);
                    }
                }
            }
            #endregion

            #region [X3补光] X3FillLightColor  EAdjustmentParameters.X3FILLLIGHT_COLOR
            ClassAdjustmentParameters.SRATIONAL rawDetail = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightColor, clsDllCapability.srX3FillLightColorStep);
            if (clsDllCapability.srX3FillLightColorStep.slNum != 0)
            {
                // Fill light is the only colour tone setting here that is clamped after
                // conversion. The clamp runs only when a change is detected, so a stored value
                // that is already outside the limits stays as it is.
                if (clAdjustment.srX3FillLightColor.slDen != rawDetail.slDen || clAdjustment.srX3FillLightColor.slNum != rawDetail.slNum)
                {
                    // The value is replaced first and then clamped in place, so the flag below is
                    // marked even when the clamp brings the numerator back to the stored one. For
                    // example, stored 5/10, panel 0.8 giving 8/10, and a maximum numerator of 5
                    // end at 5/10 but still mark the field.
                    clAdjustment.srX3FillLightColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightColor, clsDllCapability.srX3FillLightColorStep);
                    // The clamp works on the numerator alone. It relies on the converted value and
                    // the capability limits sharing one denominator.
                    clAdjustment.srX3FillLightColor.slNum = clAdjustment.srX3FillLightColor.slNum > clsDllCapability.srX3FillLightColorMax.slNum ? clsDllCapability.srX3FillLightColorMax.slNum : clAdjustment.srX3FillLightColor.slNum;
                    // The minimum is applied after the maximum, so when the minimum is above the
                    // maximum, the minimum wins.
                    clAdjustment.srX3FillLightColor.slNum = clAdjustment.srX3FillLightColor.slNum < clsDllCapability.srX3FillLightColorMin.slNum ? clsDllCapability.srX3FillLightColorMin.slNum : clAdjustment.srX3FillLightColor.slNum;

                    {
                        // X3FILLLIGHT_COLOR is marked after both clamps, so the flag always goes
                        // with the clamped value.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.X3FILLLIGHT_COLOR);
                    }
                }
            }
            #endregion


            #region [曝光] Monochrome ExposureMonochrome  EAdjustmentParameters.EXPOSUREL_MONOCHROME

            ClassAdjustmentParameters.SRATIONAL srTempMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureMonochrome, clsDllCapability.srExposureMonochromeStep);
            // Monochrome exposure has its own step in the capability data, so colour and
            // monochrome exposure can be supported independently.
            if (clsDllCapability.srExposureMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srExposureMonochrome.slDen != srTempMonochrome.slDen || clAdjustment.srExposureMonochrome.slNum != srTempMonochrome.slNum)
                {
                    clAdjustment.srExposureMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureMonochrome, clsDllCapability.srExposureMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.EXPOSUREL_MONOCHROME);
                    }
                }
            }
            #endregion


            #region [对比度] Monochrome ContrastMonochrome EAdjustmentParameters.CONTRAST_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL strngthTempMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastMonochrome, clsDllCapability.srContrastMonochromeStep);
            if (clsDllCapability.srContrastMonochromeStep.slNum != 0)
            {

                // Monochrome contrast uses the same two-part comparison as colour contrast,
                // against srContrastMonochromeStep.
                if (clAdjustment.srContrastMonochrome.slDen != strngthTempMonochrome.slDen || clAdjustment.srContrastMonochrome.slNum != strngthTempMonochrome.slNum)
                {
                    clAdjustment.srContrastMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastMonochrome, clsDllCapability.srContrastMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.CONTRAST_MONOCHROME);
                    }
                }
            }

            #endregion


            #region  [阴影] ShadowMonochrome EAdjustmentParameters.SHADOW_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL bChromaMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowMonochrome, clsDllCapability.srShadowMonochromeStep);
            // Monochrome shadow is gated and converted by srShadowMonochromeStep.
            if (clsDllCapability.srShadowMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srShadowMonochrome.slDen != bChromaMonochrome.slDen || clAdjustment.srShadowMonochrome.slNum != bChromaMonochrome.slNum)
                {
                    clAdjustment.srShadowMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowMonochrome, clsDllCapability.srShadowMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADOW_MONOCHROME);
                    }
                }
            }

            #endregion

            #region  [高光] HighlightMonochrome EAdjustmentParameters.HIGHLIGHT_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL haChromaMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightMonochrome, clsDllCapability.srHighlightMonochromeStep);
            // Monochrome highlight is gated and converted by srHighlightMonochromeStep.
            if (clsDllCapability.srHighlightMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srHighlightMonochrome.slDen != haChromaMonochrome.slDen || clAdjustment.srHighlightMonochrome.slNum != haChromaMonochrome.slNum)
                {
                    clAdjustment.srHighlightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightMonochrome, clsDllCapability.srHighlightMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.HIGHLIGHT_MONOCHROME);
                    }
                }
            }

            #endregion

            #region  [锐度] SharpnessMonochrome EAdjustmentParameters.SHARPNESS_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL sharpnessTempMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessMonochrome, clsDllCapability.srSharpnessMonochromeStep);
            // Monochrome sharpness follows the same rule with srSharpnessMonochromeStep.
            if (clsDllCapability.srSharpnessMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srSharpnessMonochrome.slDen != sharpnessTempMonochrome.slDen || clAdjustment.srSharpnessMonochrome.slNum != sharpnessTempMonochrome.slNum)
                {
                    clAdjustment.srSharpnessMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessMonochrome, clsDllCapability.srSharpnessMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHARPNESS_MONOCHROME);
                    }
                }
            }
            #endregion


            #region [X3补光] X3FillLightMonochrome EAdjustmentParameters.X3FILLLIGHT_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL rawDetailMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightMonochrome, clsDllCapability.srX3FillLightMonochromeStep);
            if (clsDllCapability.srX3FillLightMonochromeStep.slNum != 0)
            {
                // As with the colour fill light, a stored monochrome value outside the limits is
                // not pulled back unless the panel value changes.
                if (clAdjustment.srX3FillLightMonochrome.slDen != rawDetailMonochrome.slDen || clAdjustment.srX3FillLightMonochrome.slNum != rawDetailMonochrome.slNum)
                {
                    clAdjustment.srX3FillLightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightMonochrome, clsDllCapability.srX3FillLightMonochromeStep);
                    // The monochrome fill light clamps its numerator in the same way: maximum
                    // first, then minimum.
                    clAdjustment.srX3FillLightMonochrome.slNum = clAdjustment.srX3FillLightMonochrome.slNum > clsDllCapability.srX3FillLightMonochromeMax.slNum ? clsDllCapability.srX3FillLightMonochromeMax.slNum : clAdjustment.srX3FillLightMonochrome.slNum;
                    // For example, with a minimum numerator of -10 and a maximum of 10, a
                    // converted -15 becomes -10 and 15 becomes 10, as long as the denominators
                    // match.
                    clAdjustment.srX3FillLightMonochrome.slNum = clAdjustment.srX3FillLightMonochrome.slNum < clsDllCapability.srX3FillLightMonochromeMin.slNum ? clsDllCapability.srX3FillLightMonochromeMin.slNum : clAdjustment.srX3FillLightMonochrome.slNum;

                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.X3FILLLIGHT_MONOCHROME);
                    }
                }
            }
            #endregion

            #region [高光补正] HighlightCorrection EAdjustmentParameters.HIGHLIGHT_CORRECTION
            ClassAdjustmentParameters.SRATIONAL bMode = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCorrection, clsDllCapability.srHighlightCorrectionStep);
            // The local above holds the converted highlight correction and is read only by the
            // comparison inside this gate.
            if (clsDllCapability.srHighlightCorrectionStep.slNum != 0)
            {
                if (clAdjustment.srHighlightCorrection.slDen != bMode.slDen || clAdjustment.srHighlightCorrection.slNum != bMode.slNum)
                {
                    // Highlight correction is not clamped here. Whatever the conversion with
                    // srHighlightCorrectionStep gives is stored as it is.
                    clAdjustment.srHighlightCorrection = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCorrection, clsDllCapability.srHighlightCorrectionStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.HIGHLIGHT_CORRECTION);
                    }
                }
            }
            #endregion

            #region [红色调整] ColorAdjustRed EAdjustmentParameters.COLOR_ADJUST_RED

            // A capability whose maximum equals its minimum is treated as unsupported, and the
            // stored value is left untouched.
            if (clsDllCapability.usColorAdjustRedMax != clsDllCapability.usColorAdjustRedMin)
            {
                // Panel values are fractions scaled by 32768 and truncated. For example, 0.5 gives
                // 16384 and 0.25 gives 8192.
                if (clAdjustment.usColorAdjustRed != (UInt16)(stAdjustment.usColorAdjustRed * 32768))
                {
                    // This reverses the forward conversion, which divides by 32768. A stored 16384
                    // goes out as 0.5 and comes back as 16384, so an untouched value does not mark
                    // the field.
                    clAdjustment.usColorAdjustRed = (UInt16)(stAdjustment.usColorAdjustRed * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ADJUST_RED);
                    }
                }
            }

            #endregion

            #region [绿色调整] ColorAdjustGreen EAdjustmentParameters.COLOR_ADJUST_GREEN

            // Green has its own maximum and minimum. Equal limits leave the stored green untouched
            // even when red was changed above.
            if (clsDllCapability.usColorAdjustGreenMax != clsDllCapability.usColorAdjustGreenMin)
            {
                if (clAdjustment.usColorAdjustGreen != (UInt16)(stAdjustment.usColorAdjustGreen * 32768))
                {
                    clAdjustment.usColorAdjustGreen = (UInt16)(stAdjustment.usColorAdjustGreen * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ADJUST_GREEN);
                    }
                }
            }

            #endregion

            #region [蓝色调整] ColorAdjustBlue EAdjustmentParameters.COLOR_ADJUST_BLUE
            // Colour adjust blue is read from the panel like red and green, unlike colour mixing
            // blue further down, which is derived.
            if (clsDllCapability.usColorAdjustBlueMax != clsDllCapability.usColorAdjustBlueMin)
            {
                if (clAdjustment.usColorAdjustBlue != (UInt16)(stAdjustment.usColorAdjustBlue * 32768))
                {
                    clAdjustment.usColorAdjustBlue = (UInt16)(stAdjustment.usColorAdjustBlue * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ADJUST_BLUE);
                    }
                }
            }
            #endregion

            #region [COLOR_WHITE_BALANCE] WhiteBalancePreset EAdjustmentParameters.WHITE_BALANCE_PRESET
            // White balance presets are gated by a bit mask. A mask of 0 skips the whole section.
            if (clsDllCapability.usWhiteBalancePreset != 0)
            {
                // The mask check runs only after a change is found, so a disallowed preset that is
                // already stored is left as it is.
                if (clAdjustment.eWhiteBalancePreset != (Common.EWhiteBalancePreset)(ushort)stAdjustment.eWhiteBalancePreset)
                {
                    clAdjustment.eWhiteBalancePreset = (Common.EWhiteBalancePreset)(int)(ushort)stAdjustment.eWhiteBalancePreset;

                    // Preset n is accepted only when bit (n - 1) of the mask is set. Otherwise
                    // AUTO is stored instead. AUTO is not checked against the mask.
                    if ((clsDllCapability.usWhiteBalancePreset & 1 << ((int)clAdjustment.eWhiteBalancePreset - 1)) <= 0)
                    {
                        // For example, mask 0b0101 allows presets 1 and 3. A request for preset 2
                        // tests bit 1, finds it clear, and stores AUTO, which is still marked
                        // below.
                        clAdjustment.eWhiteBalancePreset = Common.EWhiteBalancePreset.AUTO;
                    }
                    {
                        // WHITE_BALANCE_PRESET is marked whether the requested preset or the AUTO
                        // fallback was stored.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.WHITE_BALANCE_PRESET);
                    }
                }
            }
            #endregion

            #region [颜色模式] ColorMode enum EAdjustmentParameters.COLOR_MODE
            // Color mode is gated by its own capability mask, and it is also gated by the process
            // version already stored by the earlier process version block.
            if (clsDllCapability.usColorMode != 0)
            {
                // Change is judged on the truncated panel value, not on the value finally stored.
                // A request that resolves to the stored mode therefore still goes through this
                // branch.
                if (clAdjustment.eColorMode != (Common.EColorMode)(ushort)stAdjustment.eColorMode)
                {
                    // When the current process version does not allow color modes, NONE is stored
                    // whatever the panel sent.
                    bool processFlg = MainProcess.getInstance().checkColorModeProcessVersion(clAdjustment.eProcessVersion);
                    // The singleton's check receives the process version stored earlier in this
                    // call, not the one held before the call.
                    if (!processFlg)
                    {
                        // Storing NONE on this path does not mark COLOR_MODE, because the marking
                        // call sits only in the branch for allowed versions.
                        clAdjustment.eColorMode = Common.EColorMode.NONE;
                    }
                    else
                    {
                        clAdjustment.eColorMode = (Common.EColorMode)(int)(ushort)stAdjustment.eColorMode;
                        // A requested NONE is stored without a mask check, and it is not marked
                        // here.
                        if (clAdjustment.eColorMode != Common.EColorMode.NONE)
                        {
                            // Mode n needs bit (n - 1) of the mask. A mode that is not allowed
                            // falls back to MONOCHROME.
                            if (((long)clsDllCapability.usColorMode & 1 << (ushort)(clAdjustment.eColorMode - 1)) <= 0)
                            {
                                // For example, with mask 0b0011 a request for mode 3 tests bit 2,
                                // finds it clear and stores MONOCHROME. If MONOCHROME was already
                                // stored, the field is still marked.
                                clAdjustment.eColorMode = Common.EColorMode.MONOCHROME;
                            }
                            {
                                SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MODE);
                            }
                        }
                    }
                }
            }
            #endregion


            #region [颜色模式效果] ColorModeEffectSlider  EAdjustmentParameters.COLOR_MODE_EFFECT_SLIDER
            // The effect slider is converted and compared in the same way as the other rational
            // settings.
            ClassAdjustmentParameters.SRATIONAL colorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srColorModeEffectSliderStep);
            // This block and the next are exclusive on the step numerator: a nonzero step comes
            // here and a zero step goes below, so exactly one of them runs.
            if (clsDllCapability.srColorModeEffectSliderStep.slNum != 0)
            {
                if (clAdjustment.srColorModeEffectSlider.slDen != colorModeEffectSlider.slDen || clAdjustment.srColorModeEffectSlider.slNum != colorModeEffectSlider.slNum)
                {
                    // The stored value is taken from a fresh conversion and then adjusted by the
                    // sign of the step on the next line.
                    clAdjustment.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srColorModeEffectSliderStep);
                    // A negative step numerator zeroes the stored numerator. A positive step keeps
                    // the converted value.
                    clAdjustment.srColorModeEffectSlider.slNum = clsDllCapability.srColorModeEffectSliderStep.slNum > 0 ? clAdjustment.srColorModeEffectSlider.slNum : 0;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MODE_EFFECT_SLIDER);
                    }
                }
            }

            // When the library has no step for this slider, the value is forced to 0/10 and marked
            // on every call, even if nothing changed.
            if (clsDllCapability.srColorModeEffectSliderStep.slNum == 0)
            {
                // The converted result is overwritten on both parts straight away, so the panel
                // value has no effect on what this block stores.
                clAdjustment.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srColorModeEffectSliderStep);
                clAdjustment.srColorModeEffectSlider.slNum = 0;
                // With both parts fixed, the stored slider is 0/10 after this block whatever was
                // stored before.
                clAdjustment.srColorModeEffectSlider.slDen = 10;
                {
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MODE_EFFECT_SLIDER);
                }
            }



            #endregion


            #region [二色调预设] ColorModeDuoTonePreset enum ColorModeDuoTonePreset
            // This section runs after the color mode section, so it sees the color mode stored
            // during this same call.
            if (clsDllCapability.usColorModeDuoTonePreset != 0)
            {
                // Duotone change is judged on the truncated panel value only. A colour mode change
                // by itself does not bring the stored duotone preset back to COMPLEMENTARY_COLOR.
                if (clAdjustment.eDuoTonePreset != (Dortanex.PhotoPro.Common.EColorModeDuoTone)(ushort)stAdjustment.eDuoTonePreset)
                {
                    clAdjustment.eDuoTonePreset = (Common.EColorModeDuoTone)(int)(ushort)stAdjustment.eDuoTonePreset;

                    // A duotone preset is kept only while the color mode is DUOTONE. In every
                    // other mode it is reset to COMPLEMENTARY_COLOR, but still marked.
                    if (clAdjustment.eColorMode != Common.EColorMode.DUOTONE)
                    {
                        // For example, a panel duotone value of 2 is kept while colour mode is
                        // DUOTONE. In any other mode it is replaced by COMPLEMENTARY_COLOR, and
                        // that replacement is marked.
                        clAdjustment.eDuoTonePreset = Common.EColorModeDuoTone.COMPLEMENTARY_COLOR;
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MODE_DUO_TONE);
                    }
                }
            }
            #endregion


            #region [CHROMA_NOISE_SUPPRESSION] ChromaNoiseColor EAdjustmentParameters.CHROMA_NOISE_COLOR
            ClassAdjustmentParameters.SRATIONAL chromaNoise = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srChromaNoiseColor, clsDllCapability.srChromaNoiseColorStep);
            if (clsDllCapability.srChromaNoiseColorStep.slNum != 0)
            {
                // For example, with the process version at or below Version4, a changed chroma
                // value at ISO 200 is dropped, while the same change at ISO 400 is stored, because
                // ISO was stored earlier in this call.
                if (clAdjustment.srChromaNoiseColor.slDen != chromaNoise.slDen || clAdjustment.srChromaNoiseColor.slNum != chromaNoise.slNum)
                {
                    // Chroma noise is updated only when CheckIsoSpeed accepts the ISO speed set
                    // earlier in this call. If it does not, the stored value and its flag stay
                    // unchanged.
                    if (CheckIsoSpeed(clAdjustment))
                    {
                        // Chroma noise is stored unclamped, straight from the conversion with
                        // srChromaNoiseColorStep.
                        clAdjustment.srChromaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srChromaNoiseColor, clsDllCapability.srChromaNoiseColorStep);
                        {
                            SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.CHROMA_NOISE_COLOR);
                        }
                    }
                }
            }
            #endregion

            #region [LUMA_NOISE_SUPPRESSION] LumaNoiseColor EAdjustmentParameters.LUMA_NOISE_COLOR
            ClassAdjustmentParameters.SRATIONAL lumaNoise = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseColor, clsDllCapability.srLumaNoiseColorStep);
            if (clsDllCapability.srLumaNoiseColorStep.slNum != 0)
            {
                // Colour luma noise takes the same path as chroma noise: step gate, two-part
                // compare, then the ISO gate.
                if (clAdjustment.srLumaNoiseColor.slDen != lumaNoise.slDen || clAdjustment.srLumaNoiseColor.slNum != lumaNoise.slNum)
                {
                    // The same ISO gate applies to color luma noise.
                    if (CheckIsoSpeed(clAdjustment))
                    {
                        clAdjustment.srLumaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseColor, clsDllCapability.srLumaNoiseColorStep);
                        {
                            SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.LUMA_NOISE_COLOR);
                        }
                    }
                }

            }
            #endregion

            #region [带状色噪调整] BandingNoiseColor EAdjustmentParameters.BANDING_NOISE_COLOR
            ClassAdjustmentParameters.SRATIONAL banding = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseColor, clsDllCapability.srBandingNoiseColorStep);
            if (clsDllCapability.srBandingNoiseColorStep.slNum != 0)
            {
                // Banding noise is stored on any change once the step is nonzero, whatever the ISO
                // speed or process version.
                if (clAdjustment.srBandingNoiseColor.slDen != banding.slDen || clAdjustment.srBandingNoiseColor.slNum != banding.slNum)
                {
                    clAdjustment.srBandingNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseColor, clsDllCapability.srBandingNoiseColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.BANDING_NOISE_COLOR);
                    }
                }
            }

            #endregion

            #region [残留噪声] ResidualColor EAdjustmentParameters.RESIDUAL_COLOR
            ClassAdjustmentParameters.SRATIONAL Residual = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualColor, clsDllCapability.srResidualColorStep);
            if (clsDllCapability.srResidualColorStep.slNum != 0)
            {
                // Residual colour noise also has no ISO gate. It follows only the step rule.
                if (clAdjustment.srResidualColor.slDen != Residual.slDen || clAdjustment.srResidualColor.slNum != Residual.slNum)
                {
                    clAdjustment.srResidualColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualColor, clsDllCapability.srResidualColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.RESIDUAL_COLOR);
                    }
                }
            }
            #endregion

            #region [LUMA_NOISE_SUPPRESSION] LumaNoiseMonochrome EAdjustmentParameters.LUMA_NOISE_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL lumaNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseMonochrome, clsDllCapability.srLumaNoiseMonochromeStep);
            if (clsDllCapability.srLumaNoiseMonochromeStep.slNum != 0)
            {
                // Monochrome luma noise is the only monochrome noise setting that passes through
                // CheckIsoSpeed.
                if (clAdjustment.srLumaNoiseMonochrome.slDen != lumaNoiseMonochrome.slDen || clAdjustment.srLumaNoiseMonochrome.slNum != lumaNoiseMonochrome.slNum)
                {
                    // The same ISO gate applies to monochrome luma noise. Banding and residual
                    // noise have no such gate.
                    if (CheckIsoSpeed(clAdjustment))
                    {
                        clAdjustment.srLumaNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseMonochrome, clsDllCapability.srLumaNoiseMonochromeStep);
                        {
                            SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.LUMA_NOISE_MONOCHROME);
                        }
                    }
                }
            }
            #endregion

            #region [带状色噪调整] BandingNoiseMonochrome EAdjustmentParameters.BANDING_NOISE_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL bandingMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseMonochrome, clsDllCapability.srBandingNoiseMonochromeStep);
            if (clsDllCapability.srBandingNoiseMonochromeStep.slNum != 0)
            {
                // Monochrome banding noise has no ISO gate, matching colour banding noise.
                if (clAdjustment.srBandingNoiseMonochrome.slDen != bandingMonochrome.slDen || clAdjustment.srBandingNoiseMonochrome.slNum != bandingMonochrome.slNum)
                {
                    clAdjustment.srBandingNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseMonochrome, clsDllCapability.srBandingNoiseMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.BANDING_NOISE_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [残留噪声] ResidualMonochrome EAdjustmentParameters.RESIDUAL_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL ResidualMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualMonochrome, clsDllCapability.srResidualMonochromeStep);
            if (clsDllCapability.srResidualMonochromeStep.slNum != 0)
            {
                // Monochrome residual noise follows the plain step rule with
                // srResidualMonochromeStep.
                if (clAdjustment.srResidualMonochrome.slDen != ResidualMonochrome.slDen || clAdjustment.srResidualMonochrome.slNum != ResidualMonochrome.slNum)
                {
                    clAdjustment.srResidualMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualMonochrome, clsDllCapability.srResidualMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.RESIDUAL_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [COLOR_ABERRATION] ColorAberrationSwitch enum EAdjustmentParameters.COLOR_ABERRATION_SWITCH
            // The value is read before the capability check, so SYSTEM can be replaced by the
            // first mode that getCanSaveAberrationSwitch picks from the capability mask.
            Common.EColorAberrationSwitch eNewIndex = (Common.EColorAberrationSwitch)(ushort)stAdjustment.eColorAberrationSwitch;
            // With a zero switch mask, the stored switch is kept and eNewIndex is not used.
            if (clsDllCapability.usColorAberrationSwitch != 0)
            {

                // The comparison uses the raw panel value. A SYSTEM request therefore counts as a
                // change even when getCanSaveAberrationSwitch returns the mode already stored, and
                // the flag is still marked.
                if (clAdjustment.eColorAberrationSwitch != (Common.EColorAberrationSwitch)(ushort)stAdjustment.eColorAberrationSwitch)
                {
                    //RAW使用できないモードの場合、使用可能モード取得して、リストの先頭番号で固定する
                    clAdjustment.eColorAberrationSwitch = eNewIndex == Common.EColorAberrationSwitch.SYSTEM ? Common.DortanexPhotoProUtility.getCanSaveAberrationSwitch(clsDllCapability.usColorAberrationSwitch) : eNewIndex;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_SWITCH);
                    }
                }

            }
            #endregion

            #region [色付きブレ補正モード] ColorAberrationProfile EAdjustmentParameters.COLOR_ABERRATION_PROFILE

            ClassAdjustmentParameters.SRATIONAL bProfileModeTune = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationProfile, clsDllCapability.srColorAberrationProfileStep);
            // The forward conversion sends 1.0 for this profile under process version 6 or 7 when
            // turning off is not allowed. If the panel returns that 1.0 and it differs from what
            // is stored, it is stored and marked here.
            if (clsDllCapability.srColorAberrationProfileStep.slNum != 0)
            {
                if (clAdjustment.srColorAberrationProfile.slDen != bProfileModeTune.slDen || clAdjustment.srColorAberrationProfile.slNum != bProfileModeTune.slNum)
                {
                    clAdjustment.srColorAberrationProfile = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationProfile, clsDllCapability.srColorAberrationProfileStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_PROFILE);
                    }
                }
            }
            #endregion

            #region [色付きブレ補正] ColorAberrationRed EAdjustmentParameters.COLOR_ABERRATION_RED

            ClassAdjustmentParameters.SRATIONAL colorAberrationRed = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationRed, clsDllCapability.srColorAberrationRedStep);
            if (clsDllCapability.srColorAberrationRedStep.slNum != 0)
            {
                // The red aberration amount follows the step rule with srColorAberrationRedStep
                // and is not affected by the switch or allowed-off flags.
                if (clAdjustment.srColorAberrationRed.slDen != colorAberrationRed.slDen || clAdjustment.srColorAberrationRed.slNum != colorAberrationRed.slNum)
                {
                    clAdjustment.srColorAberrationRed = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationRed, clsDllCapability.srColorAberrationRedStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_RED);
                    }
                }
            }
            #endregion

            #region [色付きブレ補正] ColorAberrationBlue EAdjustmentParameters.COLOR_ABERRATION_BLUE

            ClassAdjustmentParameters.SRATIONAL colorAberrationBlue = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationBlue, clsDllCapability.srColorAberrationBlueStep);
            if (clsDllCapability.srColorAberrationBlueStep.slNum != 0)
            {
                // The blue aberration amount follows the same rule with its own step.
                if (clAdjustment.srColorAberrationBlue.slDen != colorAberrationBlue.slDen || clAdjustment.srColorAberrationBlue.slNum != colorAberrationBlue.slNum)
                {
                    clAdjustment.srColorAberrationBlue = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationBlue, clsDllCapability.srColorAberrationBlueStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_BLUE);
                    }
                }
            }
            #endregion

            #region [色付きぶれ補正]AICA EAdjustmentParameters.COLOR_ABERRATION_CONTROL

            ClassAdjustmentParameters.SRATIONAL colorAberrationControl = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationControl, clsDllCapability.srColorAberrationControlStep);
            if (clsDllCapability.srColorAberrationControlStep.slNum != 0)
            {
                // The aberration control value is gated and converted by
                // srColorAberrationControlStep. Nothing here ties it to the aberration switch.
                if (clAdjustment.srColorAberrationControl.slDen != colorAberrationControl.slDen || clAdjustment.srColorAberrationControl.slNum != colorAberrationControl.slNum)
                {
                    clAdjustment.srColorAberrationControl = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationControl, clsDllCapability.srColorAberrationControlStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_CONTROL);
                    }
                }
            }

            #endregion

            #region [色収差補正効果フラグ] bColorAberrationCorrectionEffect EAdjustmentParameters.COLOR_ABERRATION_CORRECTION_EFFECT

            // Any positive value counts as true here. This differs from the switches that require
            // exactly 1.0.
            bool bCAEffect = stAdjustment.bCACorrectionEffect > 0F ? true : false;
            // The boolean is derived before the gate, but a false capability flag leaves the
            // stored effect flag untouched.
            if (clsDllCapability.bCACorrectionEffect)
            {
                if (clAdjustment.bCACorrectionEffect != bCAEffect)
                {
                    clAdjustment.bCACorrectionEffect = bCAEffect;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_CORRECTION_EFFECT);
                    }
                }
            }

            #endregion

            #region [色収差補正有償無償フラグ] bColorAberrationAllowedOFF EAdjustmentParameters.COLOR_ABERRATION_ALLOWED_OFF

            // Positive means allowed off. Zero or a negative value means false.
            bool bCAAllowedOFF = stAdjustment.bColorAberrationAllowedOFF > 0F ? true : false;
            // This flag feeds the forward conversion. While it is false under process version 6 or
            // 7, the switch goes through getColorAberrationSwitchStatus and the profile is sent as
            // 1.0.
            if (clsDllCapability.bColorAberrationAllowedOFF)
            {
                if (clAdjustment.bColorAberrationAllowedOFF != bCAAllowedOFF)
                {
                    // Because the comparison is on booleans, panel values such as 0.5 and 1.0 both
                    // mean allowed off and do not count as a change from a stored true.
                    clAdjustment.bColorAberrationAllowedOFF = bCAAllowedOFF;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_ABERRATION_ALLOWED_OFF);
                    }
                }
            }

            #endregion

            #region [フリンジ補正] Defringe EAdjustmentParameters.DEFRINGE
            // The defringe switch is stored only when the library reports a nonzero switch
            // capability.
            if (clsDllCapability.usDefringeSwitch != 0)
            {
                // Truncation to ushort before the enum cast means 1.0 and 1.9 both select switch
                // value 1.
                if (clAdjustment.eDefringeSwitch != (Common.EFringeCorrectionSwitch)(ushort)stAdjustment.eDefringeSwitch)
                {
                    clAdjustment.eDefringeSwitch = (Common.EFringeCorrectionSwitch)(int)(ushort)stAdjustment.eDefringeSwitch;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE);
                    }
                }
            }


            #endregion
            #region [DEFRINGE_GREEN_HUE] DefringeGreenHue EAdjustmentParameters.DEFRINGE_GREEN_HUE
            // A hue step of 0 marks the hue as unsupported. The float is truncated to Int16, so
            // 12.9 becomes 12.
            if (clsDllCapability.ssDefringeGreenHueStep != 0)
            {
                // The Int16 cast truncates toward zero, so -12.9 becomes -12 and 12.9 becomes 12.
                if (clAdjustment.ssDefringeGreenHue != (Int16)stAdjustment.ssDefringeGreenHue)
                {
                    clAdjustment.ssDefringeGreenHue = (Int16)stAdjustment.ssDefringeGreenHue;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_GREEN_HUE);
                    }
                }
            }

            #endregion

            #region [DEFRINGE_GREEN_RANGE] DefringeGreenRange EAdjustmentParameters.DEFRINGE_GREEN_RANGE

            ClassAdjustmentParameters.SRATIONAL dfGreenRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenRange, clsDllCapability.srDefringeGreenRangeStep);
            if (clsDllCapability.srDefringeGreenRangeStep.slNum != 0)
            {
                // The green range follows the step rule with srDefringeGreenRangeStep and is
                // stored whatever the defringe switch holds.
                if (clAdjustment.srDefringeGreenRange.slDen != dfGreenRange.slDen || clAdjustment.srDefringeGreenRange.slNum != dfGreenRange.slNum)
                {
                    clAdjustment.srDefringeGreenRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenRange, clsDllCapability.srDefringeGreenRangeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_GREEN_RANGE);
                    }
                }
            }

            #endregion

            #region [DEFRINGE_GREEN_FUZZINESS] DefringeGreenFuzziness EAdjustmentParameters.DEFRINGE_GREEN_FUZZINESS

            ClassAdjustmentParameters.SRATIONAL dfGreenFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenFuzziness, clsDllCapability.srDefringeGreenFuzzinessStep);
            if (clsDllCapability.srDefringeGreenFuzzinessStep.slNum != 0)
            {
                // The green fuzziness is gated by its own step, independently of the green hue and
                // range.
                if (clAdjustment.srDefringeGreenFuzziness.slDen != dfGreenFuzziness.slDen || clAdjustment.srDefringeGreenFuzziness.slNum != dfGreenFuzziness.slNum)
                {
                    clAdjustment.srDefringeGreenFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenFuzziness, clsDllCapability.srDefringeGreenFuzzinessStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_GREEN_FUZZINESS);
                    }
                }
            }

            #endregion

            #region [DEFRINGE_MAGENTA_HUE] DefringeMagentaHue EAdjustmentParameters.DEFRINGE_MAGENTA_HUE
            // The magenta hue uses the same step gate and the same truncation as the green hue.
            if (clsDllCapability.ssDefringeMagentaHueStep != 0)
            {
                // For example, a panel magenta hue of -5.4 is stored as -5 and does not count as a
                // change from a stored -5.
                if (clAdjustment.ssDefringeMagentaHue != (Int16)stAdjustment.ssDefringeMagentaHue)
                {
                    clAdjustment.ssDefringeMagentaHue = (Int16)stAdjustment.ssDefringeMagentaHue;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_MAGENTA_HUE);
                    }
                }
            }

            #endregion

            #region [DEFRINGE_MAGENTA_RANGE] DefringeMagentaRange EAdjustmentParameters.DEFRINGE_MAGENTA_RANGE

            ClassAdjustmentParameters.SRATIONAL dfMagentaRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaRange, clsDllCapability.srDefringeMagentaRangeStep);
            if (clsDllCapability.srDefringeMagentaRangeStep.slNum != 0)
            {
                // The magenta range follows the step rule with srDefringeMagentaRangeStep.
                if (clAdjustment.srDefringeMagentaRange.slDen != dfMagentaRange.slDen || clAdjustment.srDefringeMagentaRange.slNum != dfMagentaRange.slNum)
                {
                    clAdjustment.srDefringeMagentaRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaRange, clsDllCapability.srDefringeMagentaRangeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_MAGENTA_RANGE);
                    }
                }
            }

            #endregion

            #region [DEFRINGE_MAGENTA_FUZZINESS] DefringeMagentaFuzziness EAdjustmentParameters.DEFRINGE_MAGENTA_FUZZINESS

            ClassAdjustmentParameters.SRATIONAL dfMagentaFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaFuzziness, clsDllCapability.srDefringeMagentaFuzzinessStep);
            if (clsDllCapability.srDefringeMagentaFuzzinessStep.slNum != 0)
            {
                // The magenta fuzziness follows the step rule with srDefringeMagentaFuzzinessStep.
                if (clAdjustment.srDefringeMagentaFuzziness.slDen != dfMagentaFuzziness.slDen || clAdjustment.srDefringeMagentaFuzziness.slNum != dfMagentaFuzziness.slNum)
                {
                    clAdjustment.srDefringeMagentaFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaFuzziness, clsDllCapability.srDefringeMagentaFuzzinessStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DEFRINGE_MAGENTA_FUZZINESS);
                    }
                }
            }

            #endregion

            #region [COLOR_MIXING] ColorMixingRed EAdjustmentParameters.COLOR_MIXING_RED

            // The color mixing weights use the same 32768 scaling as the color adjust values.
            if (clsDllCapability.usColorMixingRedMax != clsDllCapability.usColorMixingRedMin)
            {
                // For example, a panel 0.5 gives 16384, which equals a stored 16384, so nothing is
                // marked.
                if (clAdjustment.usColorMixingRed != (UInt16)(stAdjustment.usColorMixingRed * 32768))
                {
                    clAdjustment.usColorMixingRed = (UInt16)(stAdjustment.usColorMixingRed * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MIXING_RED);
                    }
                }
            }

            #endregion

            #region [COLOR_MIXING]ColorMixingGreen EAdjustmentParameters.COLOR_MIXING_GREEN
            if (clsDllCapability.usColorMixingGreenMax != clsDllCapability.usColorMixingGreenMin)
            {
                // Green mixing must be stored before the blue remainder is computed, which reads
                // the updated green.
                if (clAdjustment.usColorMixingGreen != (UInt16)(stAdjustment.usColorMixingGreen * 32768))
                {
                    clAdjustment.usColorMixingGreen = (UInt16)(stAdjustment.usColorMixingGreen * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MIXING_GREEN);
                    }
                }
            }

            #endregion

            #region [COLOR_MIXING] ColorMixingBlue EAdjustmentParameters.COLOR_MIXING_BLUE

            // Blue is derived, not read from the panel. It is what is left of 32768 after the red
            // and green values stored just above, so this line must stay after those two sections.
            // For example, red 16384 and green 8192 give blue 8192.
            UInt16 colorMixingBlue = (UInt16)(32768 - (clAdjustment.usColorMixingRed + clAdjustment.usColorMixingGreen));
            // Blue is computed before its gate and is never read from
            // stAdjustment.usColorMixingBlue. Only the remainder is compared and stored.
            if (clsDllCapability.usColorMixingBlueMax != clsDllCapability.usColorMixingBlueMin)
            {
                // Because blue follows red and green, a change to them that keeps the remainder
                // does not mark blue. For example, red 16384 to 12288 with green 8192 to 12288
                // keeps blue at 8192.
                if (clAdjustment.usColorMixingBlue != colorMixingBlue)
                {
                    clAdjustment.usColorMixingBlue = colorMixingBlue;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_MIXING_BLUE);
                    }
                }
            }

            #endregion

            #region [FILM_GRAIN_SWITCH] FilmGrainSwitch bool EAdjustmentParameters.FILM_GRAIN_SWITCH
            // The film grain switch uses the exact-1.0 rule, and only when the library reports the
            // switch as supported.
            if (clsDllCapability.bFilmGrainSwitch)
            {
                // The forward conversion writes only 1.0 or 0.0 for this switch, so an unchanged
                // round trip does not enter this branch.
                if ((clAdjustment.bFilmGrainSwitch && stAdjustment.usFilmGrainSwitch != 1.0f) || (!clAdjustment.bFilmGrainSwitch && stAdjustment.usFilmGrainSwitch != 0.0f))
                {
                    if (stAdjustment.usFilmGrainSwitch == 1.0f)
                    {
                        clAdjustment.bFilmGrainSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bFilmGrainSwitch = false;
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.FILM_GRAIN_SWITCH);
                    }
                }

            }

            #endregion

            #region [FILM_GRAIN_SIZE] FilmGrainSize EAdjustmentParameters.FILM_GRAIN_SIZE
            ClassAdjustmentParameters.SRATIONAL Size = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainSize, clsDllCapability.srFilmGrainSizeStep);
            if (clsDllCapability.srFilmGrainSizeStep.slNum != 0)
            {
                // Film grain size is stored whatever the film grain switch holds, following only
                // the step rule.
                if (clAdjustment.srFilmGrainSize.slDen != Size.slDen || clAdjustment.srFilmGrainSize.slNum != Size.slNum)
                {
                    clAdjustment.srFilmGrainSize = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainSize, clsDllCapability.srFilmGrainSizeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.FILM_GRAIN_SIZE);
                    }
                }
            }
            #endregion

            #region [FILM_GRAIN_ROUGHNESS] FilmGrinRoughness EAdjustmentParameters.FILM_GRAIN_ROUGHNESS
            ClassAdjustmentParameters.SRATIONAL roughness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainRoughness, clsDllCapability.srFilmGrainRoughnessStep);
            if (clsDllCapability.srFilmGrainRoughnessStep.slNum != 0)
            {
                // Roughness follows the step rule with srFilmGrainRoughnessStep, independently of
                // size.
                if (clAdjustment.srFilmGrainRoughness.slDen != roughness.slDen || clAdjustment.srFilmGrainRoughness.slNum != roughness.slNum)
                {
                    clAdjustment.srFilmGrainRoughness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainRoughness, clsDllCapability.srFilmGrainRoughnessStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.FILM_GRAIN_ROUGHNESS);
                    }
                }
            }

            #endregion

            #region [VIGNETTING_EFFECT_SWITCH] bool EAdjustmentParameters.VIGNETTING_EFFECT_SWITCH
            // The vignetting effect switch follows the same exact-1.0 rule as flash.
            if (clsDllCapability.bVignettingEffectSwitch)
            {
                // As with film grain, the forward conversion sends exactly 1.0 or 0.0, so only a
                // panel edit can make this test true.
                if ((clAdjustment.bVignettingEffectSwitch && stAdjustment.usVignettingEffectSwitch != 1.0f) || (!clAdjustment.bVignettingEffectSwitch && stAdjustment.usVignettingEffectSwitch != 0.0f))
                {
                    if (stAdjustment.usVignettingEffectSwitch == 1.0f)
                    {
                        clAdjustment.bVignettingEffectSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bVignettingEffectSwitch = false;
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_EFFECT_SWITCH);
                    }
                }

            }
            #endregion

            #region [VIGNETTING_EFFECT_MIDPOINT]VignettingEffectMidpoint EAdjustmentParameters.VIGNETTING_EFFECT_MIDPOINT

            ClassAdjustmentParameters.SRATIONAL VignettingEffectMidpoint = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectMidpoint, clsDllCapability.srVignettingEffectMidpointStep);
            if (clsDllCapability.srVignettingEffectMidpointStep.slNum != 0)
            {
                // The midpoint is stored whatever the vignetting effect switch holds.
                if (clAdjustment.srVignettingEffectMidpoint.slDen != VignettingEffectMidpoint.slDen || clAdjustment.srVignettingEffectMidpoint.slNum != VignettingEffectMidpoint.slNum)
                {
                    clAdjustment.srVignettingEffectMidpoint = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectMidpoint, clsDllCapability.srVignettingEffectMidpointStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_EFFECT_MIDPOINT);
                    }
                }
            }

            #endregion

            #region [VIGNETTING_EFFECT_AMOUNT] VignettingEffectAmount EAdjustmentParameters.VIGNETTING_EFFECT_AMOUNT

            ClassAdjustmentParameters.SRATIONAL VignettingEffectAmount = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectAmount, clsDllCapability.srVignettingEffectAmountStep);
            if (clsDllCapability.srVignettingEffectAmountStep.slNum != 0)
            {
                // The amount follows the step rule with srVignettingEffectAmountStep.
                if (clAdjustment.srVignettingEffectAmount.slDen != VignettingEffectAmount.slDen || clAdjustment.srVignettingEffectAmount.slNum != VignettingEffectAmount.slNum)
                {
                    clAdjustment.srVignettingEffectAmount = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectAmount, clsDllCapability.srVignettingEffectAmountStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_EFFECT_AMOUNT);
                    }
                }
            }

            #endregion

            #region [MONOCHROME_TONE] MonochromeToneRed EAdjustmentParameters.MONOCHROME_TONE_RED

            // The monochrome tone RGB values use the 32768 scaling. They can be overwritten later
            // in this call by the monochrome preset section.
            if (clsDllCapability.usMonochromeToneRedMax != clsDllCapability.usMonochromeToneRedMin)
            {
                // A red value stored here can be replaced later in this call by a preset table
                // value, and that replacement does not mark MONOCHROME_TONE_RED.
                if (clAdjustment.usMonochromeToneRed != (UInt16)(stAdjustment.usMonochromeToneRed * 32768))
                {
                    clAdjustment.usMonochromeToneRed = (UInt16)(stAdjustment.usMonochromeToneRed * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_RED);
                    }
                }
            }

            #endregion

            #region [MONOCHROME_TONE] MonochromeToneGreen EAdjustmentParameters.MONOCHROME_TONE_GREEN
            if (clsDllCapability.usMonochromeToneGreenMax != clsDllCapability.usMonochromeToneGreenMin)
            {
                // Green tone uses its own maximum and minimum, independently of red.
                if (clAdjustment.usMonochromeToneGreen != (UInt16)(stAdjustment.usMonochromeToneGreen * 32768))
                {
                    clAdjustment.usMonochromeToneGreen = (UInt16)(stAdjustment.usMonochromeToneGreen * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_GREEN);
                    }
                }
            }

            #endregion

            #region [MONOCHROME_TONE] MonochromeToneBlue EAdjustmentParameters.MONOCHROME_TONE_BLUE
            if (clsDllCapability.usMonochromeToneBlueMax != clsDllCapability.usMonochromeToneBlueMin)
            {
                // Blue tone is read from the panel, unlike colour mixing blue, which is derived.
                if (clAdjustment.usMonochromeToneBlue != (UInt16)(stAdjustment.usMonochromeToneBlue * 32768))
                {
                    clAdjustment.usMonochromeToneBlue = (UInt16)(stAdjustment.usMonochromeToneBlue * 32768);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_BLUE);
                    }
                }
            }

            #endregion



            #region [MONOCHROME_TONE] MonochromeToneEffectSlider  EAdjustmentParameters.MONOCHROME_TONE_EFFECT_SLIDER
            // The monochrome tone effect slider mirrors the color mode effect slider, including
            // the forced 0/10 when the library has no step.
            ClassAdjustmentParameters.SRATIONAL monochromeToneEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srMonochromeToneEffectSlider, clsDllCapability.srMonochromeToneEffectSliderStep);
            // As with the colour mode slider, this block and the zero-step block below are
            // exclusive on the step numerator.
            if (clsDllCapability.srMonochromeToneEffectSliderStep.slNum != 0)
            {
                if (clAdjustment.srMonochromeToneEffectSlider.slDen != monochromeToneEffectSlider.slDen || clAdjustment.srMonochromeToneEffectSlider.slNum != monochromeToneEffectSlider.slNum)
                {
                    clAdjustment.srMonochromeToneEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srMonochromeToneEffectSlider, clsDllCapability.srMonochromeToneEffectSliderStep);
                    // A negative step zeroes the numerator but keeps the converted denominator.
                    clAdjustment.srMonochromeToneEffectSlider.slNum = clsDllCapability.srMonochromeToneEffectSliderStep.slNum > 0 ? clAdjustment.srMonochromeToneEffectSlider.slNum : 0;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_EFFECT_SLIDER);
                    }
                }
            }

            // With no step, the value is forced to 0/10 and marked on every call.
            if (clsDllCapability.srMonochromeToneEffectSliderStep.slNum == 0)
            {
                clAdjustment.srMonochromeToneEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srMonochromeToneEffectSlider, clsDllCapability.srMonochromeToneEffectSliderStep);
                clAdjustment.srMonochromeToneEffectSlider.slNum = 0;
                // After this block the stored slider is 0/10 whatever the panel sent.
                clAdjustment.srMonochromeToneEffectSlider.slDen = 10;
                {
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_EFFECT_SLIDER);
                }
            }



            #endregion

            #region [MONOCHROME_TORNING] MonochromeToneStep  EAdjustmentParameters.MONOCHROME_TONE_PRESET
            // This section runs after the monochrome tone RGB sections, so a preset can replace
            // the RGB values set from the panel during this same call.
            if (clsDllCapability.usMonochromeTonePreset != 0)
            {
                // The preset section runs only on a preset change. Sending the same preset again
                // leaves the RGB values from the panel in place.
                if (clAdjustment.eMonochromeTonePreset != (Common.enMonochromeTorningPreset)(ushort)stAdjustment.eMonochromeTonePreset)
                {
                    clAdjustment.eMonochromeTonePreset = (Common.enMonochromeTorningPreset)(int)(ushort)stAdjustment.eMonochromeTonePreset;

                    // Preset n needs bit (n - 1) of the mask. A preset that is not allowed becomes
                    // MONOCHROME_TORNING_PRESET_NONE.
                    if ((clsDllCapability.usMonochromeTonePreset & 1 << ((int)clAdjustment.eMonochromeTonePreset - 1)) <= 0)
                    {
                        // For example, mask 0b1000 allows only preset 4. A request for preset 2
                        // tests bit 1, finds it clear, and stores MONOCHROME_TORNING_PRESET_NONE,
                        // which then goes on to the table lookup below.
                        clAdjustment.eMonochromeTonePreset = Common.enMonochromeTorningPreset.MONOCHROME_TORNING_PRESET_NONE;
                    }

                    // When the effect slider step is below 1, the RGB values come from the preset
                    // table instead of the sliders, except for the white paper preset.
                    if (clsDllCapability.srMonochromeToneEffectSliderStep.slNum < 1 && clAdjustment.eMonochromeTonePreset != Common.enMonochromeTorningPreset.MONOCHROME_TORNING_PRESET_WHITE_PAPER)
                    {
                        // Find returns null when no table row matches the preset. In that case the
                        // RGB values from the panel are kept.
                        var ct = MONOTONE_CALC_DATAS.Find(d => d.PRESET == clAdjustment.eMonochromeTonePreset);

                        // The step test above uses the same slider step as the zero-step slider
                        // block, so a library without that step both forces the slider to 0/10 and
                        // takes its RGB from this table.
                        if (ct != null)
                        {
                            // The table RGB values overwrite the stored ones, but the RGB fields
                            // are not marked here. Only the preset flag is marked below.
                            clAdjustment.usMonochromeToneRed = ct.R;
                            clAdjustment.usMonochromeToneGreen = ct.G;
                            // The three channels are written together from one table row, so they
                            // cannot mix table and panel values.
                            clAdjustment.usMonochromeToneBlue = ct.B;
                        }
                    }

                    {
                        // MONOCHROME_TONE_PRESET is marked whether or not a table row was found.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_TONE_PRESET);
                    }
                }
            }

            #endregion
            #region [ColorTemperature]WhiteBalanceTemperature EAdjustmentParameters.E_FID_srWhiteBalanceTemperature

            ClassAdjustmentParameters.SRATIONAL srWBTemperature = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srWhiteBalanceTemperature, clsDllCapability.srWhiteBalanceTemperatureStep);
            if (clsDllCapability.srWhiteBalanceTemperatureStep.slNum != 0)
            {
                // Colour temperature follows the plain step rule and is independent of the white
                // balance preset stored above.
                if (clAdjustment.srWhiteBalanceTemperature.slDen != srWBTemperature.slDen || clAdjustment.srWhiteBalanceTemperature.slNum != srWBTemperature.slNum)
                {
                    clAdjustment.srWhiteBalanceTemperature = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srWhiteBalanceTemperature, clsDllCapability.srWhiteBalanceTemperatureStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.E_FID_srWhiteBalanceTemperature);
                    }
                }
            }
            #endregion

            #region [TrimmingArea]TRIMMING_LEFT  EAdjustmentParameters.TRIMMING_LEFT

            // Trimming is applied only when the library reports a trimming mode above zero.
            if (clsDllCapability.usTrimmingMode > 0)
            {
                // The aspect ratio is copied on every call without a change check and without a
                // field flag.
                clAdjustment.eAspectRatio = (Common.E_ASPECT_RATIO_SETTING)(int)stAdjustment.eAspectRatioEnum;

                // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4. A change
                // to any one edge counts as a change to all four.
                if ((UInt16)System.Math.Round(stAdjustment.usTrimmingLeft) != clAdjustment.usTrimmingLeft ||
                    (UInt16)System.Math.Round(stAdjustment.usTrimmingTop) != clAdjustment.usTrimmingTop ||
                    (UInt16)System.Math.Round(stAdjustment.usTrimmingRight) != clAdjustment.usTrimmingRight ||
                    (UInt16)System.Math.Round(stAdjustment.usTrimmingBottom) != clAdjustment.usTrimmingBottom)
                {
                    // All four edges are rewritten together, and all four flags are marked
                    // together, so the library always receives a complete rectangle.
                    clAdjustment.usTrimmingLeft = (UInt16)System.Math.Round(stAdjustment.usTrimmingLeft);
                    // The edges are rounded again here rather than reused from the test above.
                    // Both use the same expression, so the stored edges match what was compared.
                    clAdjustment.usTrimmingTop = (UInt16)System.Math.Round(stAdjustment.usTrimmingTop);
                    clAdjustment.usTrimmingRight = (UInt16)System.Math.Round(stAdjustment.usTrimmingRight);
                    clAdjustment.usTrimmingBottom = (UInt16)System.Math.Round(stAdjustment.usTrimmingBottom);
                    {
                        // The four flags are marked one after another for the same change,
                        // including edges that did not move. The aspect ratio copied above is the
                        // eAspectRatioEnum that the forward conversion derived from these same
                        // edges.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TRIMMING_LEFT);
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TRIMMING_TOP);
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TRIMMING_RIGHT);
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TRIMMING_BOTTOM);
                    }
                }
            }
            #endregion
            #region[COLOR_HP_CORRECTION_SWITCH] bool ColorHPCorrectionSwitch EAdjustmentParameters.COLOR_HP_CORRECTION_SWITCH
            // The color HP correction switch uses the exact-1.0 rule.
            if (clsDllCapability.bColorHPCorrectionSwitch)
            {
                // The forward conversion sends 1.0 or 0.0 for this switch, so only a panel edit
                // takes this branch.
                if ((clAdjustment.bColorHPCorrectionSwitch == true && stAdjustment.bColorHPCorrectionSwitch != 1f) ||
                    (clAdjustment.bColorHPCorrectionSwitch == false && stAdjustment.bColorHPCorrectionSwitch != 0f))
                {
                    // Only exactly 1.0 turns the switch on. Any other nonzero panel value is
                    // stored as off.
                    if (stAdjustment.bColorHPCorrectionSwitch == 1.0f)
                    {
                        clAdjustment.bColorHPCorrectionSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bColorHPCorrectionSwitch = false;
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.COLOR_HP_CORRECTION_SWITCH);
                    }
                }
            }
            #endregion


            #region[MONOCHROME_HP_CORRECTION_SWITCH] bool MonochromeHPCorrectionSwitch EAdjustmentParameters.MONOCHROME_HP_CORRECTION_SWITCH
            // The monochrome HP correction switch uses the exact-1.0 rule.
            if (clsDllCapability.bMonochromeHPCorrectionSwitch)
            {
                // The monochrome switch is gated by its own capability flag, independently of the
                // colour one.
                if ((clAdjustment.bMonochromeHPCorrectionSwitch == true && stAdjustment.bMonochromeHPCorrectionSwitch != 1f) ||
                    (clAdjustment.bMonochromeHPCorrectionSwitch == false && stAdjustment.bMonochromeHPCorrectionSwitch != 0f))
                {
                    if (stAdjustment.bMonochromeHPCorrectionSwitch == 1.0f)
                    {
                        clAdjustment.bMonochromeHPCorrectionSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bMonochromeHPCorrectionSwitch = false;
                    }
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.MONOCHROME_HP_CORRECTION_SWITCH);
                    }
                }
            }
            #endregion

            #region  [GC_REMOVAL] GCRemovalColor EAdjustmentParameters.GC_REMOVAL_COLOR

            // GC removal is treated as a 0 or 1 value. It is supported when the capability maximum
            // is nonzero.
            if (clsDllCapability.usGCRemovalColorMax != 0)
            {
                // Change is detected only while the stored value is 0 or 1. A stored value outside
                // those two is never replaced here.
                if ((clAdjustment.usGCRemovalColor == 1) && (stAdjustment.usGCRemovalColor != 1.0F) || (clAdjustment.usGCRemovalColor == 0) && (stAdjustment.usGCRemovalColor != 0.0F))
                {
                    // The float is truncated, so 0.9 is stored as 0.
                    clAdjustment.usGCRemovalColor = (UInt16)stAdjustment.usGCRemovalColor;
                    {
                        // For example, stored 0 with panel 0.9 takes the branch, stores 0 again
                        // and still marks GC_REMOVAL_COLOR.
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.GC_REMOVAL_COLOR);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider1st EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_1ST
            // The range slider values are truncated to UInt16 with no scaling. For example, 127.8
            // becomes 127.
            if (clsDllCapability.usToneCurveEditorRangeSlider1stMax != clsDllCapability.usToneCurveEditorRangeSlider1stMin)
            {
                // For example, 127.0 and 127.8 both match a stored 127, so neither marks the
                // field.
                if (clAdjustment.usToneCurveEditorRangeSlider1st != (UInt16)stAdjustment.usToneCurveEditorRangeSlider1st)
                {
                    clAdjustment.usToneCurveEditorRangeSlider1st = (UInt16)stAdjustment.usToneCurveEditorRangeSlider1st;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_1ST);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider2nd EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_2ND
            if (clsDllCapability.usToneCurveEditorRangeSlider2ndMax != clsDllCapability.usToneCurveEditorRangeSlider2ndMin)
            {
                // Each range slider has its own maximum and minimum, so one slider can be
                // supported while another is not.
                if (clAdjustment.usToneCurveEditorRangeSlider2nd != (UInt16)stAdjustment.usToneCurveEditorRangeSlider2nd)
                {
                    clAdjustment.usToneCurveEditorRangeSlider2nd = (UInt16)stAdjustment.usToneCurveEditorRangeSlider2nd;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_2ND);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider3rd EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_3RD
            if (clsDllCapability.usToneCurveEditorRangeSlider3rdMax != clsDllCapability.usToneCurveEditorRangeSlider3rdMin)
            {
                // The third slider is truncated and compared in the same way as the first two.
                if (clAdjustment.usToneCurveEditorRangeSlider3rd != (UInt16)stAdjustment.usToneCurveEditorRangeSlider3rd)
                {
                    clAdjustment.usToneCurveEditorRangeSlider3rd = (UInt16)stAdjustment.usToneCurveEditorRangeSlider3rd;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_3RD);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider4th EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_4TH
            if (clsDllCapability.usToneCurveEditorRangeSlider4thMax != clsDllCapability.usToneCurveEditorRangeSlider4thMin)
            {
                // The fourth slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider4th != (UInt16)stAdjustment.usToneCurveEditorRangeSlider4th)
                {
                    clAdjustment.usToneCurveEditorRangeSlider4th = (UInt16)stAdjustment.usToneCurveEditorRangeSlider4th;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_4TH);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider5th EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_5TH
            if (clsDllCapability.usToneCurveEditorRangeSlider5thMax != clsDllCapability.usToneCurveEditorRangeSlider5thMin)
            {
                // The fifth slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider5th != (UInt16)stAdjustment.usToneCurveEditorRangeSlider5th)
                {
                    clAdjustment.usToneCurveEditorRangeSlider5th = (UInt16)stAdjustment.usToneCurveEditorRangeSlider5th;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_5TH);
                    }
                }
            }

            #endregion


            #region [InCameraToneControl]InCameraToneControl EAdjustmentParameters.IN_CAMERA_TONE_CONTROL

            // The in-camera tone control is truncated with no scaling, like the range sliders.
            if (clsDllCapability.usInCameraToneControlMax != clsDllCapability.usInCameraToneControlMin)
            {
                // No range check is made against the maximum or minimum. Those limits serve only
                // to tell whether the setting is supported.
                if (clAdjustment.usInCameraToneControl != (UInt16)stAdjustment.usInCameraToneControl)
                {
                    clAdjustment.usInCameraToneControl = (UInt16)stAdjustment.usInCameraToneControl;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.IN_CAMERA_TONE_CONTROL);
                    }
                }
            }
            #endregion

            #region [ShadowCurve] ShadowCurve  EAdjustmentParameters.SHADOW_CURVE

            ClassAdjustmentParameters.SRATIONAL ShadowCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowCurve, clsDllCapability.srShadowCurveStep);
            if (clsDllCapability.srShadowCurveStep.slNum != 0)
            {
                // Each colour curve point uses its own step, so shadow, dark, light and highlight
                // can be supported independently.
                if (clAdjustment.srShadowCurve.slDen != ShadowCurve.slDen || clAdjustment.srShadowCurve.slNum != ShadowCurve.slNum)
                {
                    clAdjustment.srShadowCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowCurve, clsDllCapability.srShadowCurveStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADOW_CURVE);
                    }
                }
            }
            #endregion

            #region [DarkCurve]DarkCurve  EAdjustmentParameters.DARK_CURVE

            ClassAdjustmentParameters.SRATIONAL DarkCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDarkCurve, clsDllCapability.srDarkCurveStep);
            if (clsDllCapability.srDarkCurveStep.slNum != 0)
            {
                // The dark point follows the step rule with srDarkCurveStep.
                if (clAdjustment.srDarkCurve.slDen != DarkCurve.slDen || clAdjustment.srDarkCurve.slNum != DarkCurve.slNum)
                {
                    clAdjustment.srDarkCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDarkCurve, clsDllCapability.srDarkCurveStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DARK_CURVE);
                    }
                }
            }
            #endregion

            #region [LightCurve] LightCurve  EAdjustmentParameters.LIGHT_CURVE

            ClassAdjustmentParameters.SRATIONAL LightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLightCurve, clsDllCapability.srLightCurveStep);
            if (clsDllCapability.srLightCurveStep.slNum != 0)
            {
                // The light point follows the step rule with srLightCurveStep.
                if (clAdjustment.srLightCurve.slDen != LightCurve.slDen || clAdjustment.srLightCurve.slNum != LightCurve.slNum)
                {
                    clAdjustment.srLightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLightCurve, clsDllCapability.srLightCurveStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.LIGHT_CURVE);
                    }
                }
            }
            #endregion

            #region[HighlightCurve] HighlightCurve  EAdjustmentParameters.HIGHLIGHT_CURVE

            ClassAdjustmentParameters.SRATIONAL HighlightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCurve, clsDllCapability.srHighlightCurveStep);
            if (clsDllCapability.srHighlightCurveStep.slNum != 0)
            {
                // The highlight point follows the step rule with srHighlightCurveStep.
                if (clAdjustment.srHighlightCurve.slDen != HighlightCurve.slDen || clAdjustment.srHighlightCurve.slNum != HighlightCurve.slNum)
                {
                    clAdjustment.srHighlightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCurve, clsDllCapability.srHighlightCurveStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.HIGHLIGHT_CURVE);
                    }
                }
            }
            #endregion

            #region [ToneCurveEditorHighlight]ToneCurveEditorHighlightMonochrome  EAdjustmentParameters.TONE_CURVE_EDITOR_HIGHLIGHT_MONOCHROME

            ClassAdjustmentParameters.SRATIONAL ToneCurveEditorHighlightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorHighlightMonochrome, clsDllCapability.srToneCurveEditorHighlightMonochromeStep);
            if (clsDllCapability.srToneCurveEditorHighlightMonochromeStep.slNum != 0)
            {
                // The monochrome curve editor points have steps separate from the colour curve
                // points above.
                if (clAdjustment.srToneCurveEditorHighlightMonochrome.slDen != ToneCurveEditorHighlightMonochrome.slDen || clAdjustment.srToneCurveEditorHighlightMonochrome.slNum != ToneCurveEditorHighlightMonochrome.slNum)
                {
                    clAdjustment.srToneCurveEditorHighlightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorHighlightMonochrome, clsDllCapability.srToneCurveEditorHighlightMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_HIGHLIGHT_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ToneCurveEditorLight]ToneCurveEditorLightMonochrome  EAdjustmentParameters.TONE_CURVE_EDITOR_LIGHT_MONOCHROME

            ClassAdjustmentParameters.SRATIONAL ToneCurveEditorLightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorLightMonochrome, clsDllCapability.srToneCurveEditorLightMonochromeStep);
            if (clsDllCapability.srToneCurveEditorLightMonochromeStep.slNum != 0)
            {
                // The monochrome light point follows the step rule with its own step.
                if (clAdjustment.srToneCurveEditorLightMonochrome.slDen != ToneCurveEditorLightMonochrome.slDen || clAdjustment.srToneCurveEditorLightMonochrome.slNum != ToneCurveEditorLightMonochrome.slNum)
                {
                    clAdjustment.srToneCurveEditorLightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorLightMonochrome, clsDllCapability.srToneCurveEditorLightMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_LIGHT_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ToneCurveEditorDark]ToneCurveEditorDarkMonochrome  EAdjustmentParameters.TONE_CURVE_EDITOR_DARK_MONOCHROME

            ClassAdjustmentParameters.SRATIONAL ToneCurveEditorDarkMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorDarkMonochrome, clsDllCapability.srToneCurveEditorDarkMonochromeStep);
            if (clsDllCapability.srToneCurveEditorDarkMonochromeStep.slNum != 0)
            {
                // The monochrome dark point follows the step rule with its own step.
                if (clAdjustment.srToneCurveEditorDarkMonochrome.slDen != ToneCurveEditorDarkMonochrome.slDen || clAdjustment.srToneCurveEditorDarkMonochrome.slNum != ToneCurveEditorDarkMonochrome.slNum)
                {
                    clAdjustment.srToneCurveEditorDarkMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorDarkMonochrome, clsDllCapability.srToneCurveEditorDarkMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_DARK_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ToneCurveEditorShadow]ToneCurveEditorShadowMonochrome  EAdjustmentParameters.TONE_CURVE_EDITOR_SHADOW_MONOCHROME

            ClassAdjustmentParameters.SRATIONAL ToneCurveEditorShadowMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorShadowMonochrome, clsDllCapability.srToneCurveEditorShadowMonochromeStep);
            if (clsDllCapability.srToneCurveEditorShadowMonochromeStep.slNum != 0)
            {
                // The monochrome shadow point follows the step rule with its own step.
                if (clAdjustment.srToneCurveEditorShadowMonochrome.slDen != ToneCurveEditorShadowMonochrome.slDen || clAdjustment.srToneCurveEditorShadowMonochrome.slNum != ToneCurveEditorShadowMonochrome.slNum)
                {
                    clAdjustment.srToneCurveEditorShadowMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorShadowMonochrome, clsDllCapability.srToneCurveEditorShadowMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_SHADOW_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider1stMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_1ST_MONOCHROME
            if (clsDllCapability.usToneCurveEditorRangeSlider1stMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider1stMonochromeMin)
            {
                // Monochrome range sliders have limits separate from the colour sliders and use
                // the same truncation.
                if (clAdjustment.usToneCurveEditorRangeSlider1stMonochrome != (UInt16)stAdjustment.usToneCurveEditorRangeSlider1stMonochrome)
                {
                    clAdjustment.usToneCurveEditorRangeSlider1stMonochrome = (UInt16)stAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_1ST_MONOCHROME);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider2ndMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_2ND_MONOCHROME
            if (clsDllCapability.usToneCurveEditorRangeSlider2ndMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider2ndMonochromeMin)
            {
                // The second monochrome slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome != (UInt16)stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome)
                {
                    clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = (UInt16)stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_2ND_MONOCHROME);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider3rdMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_3RD_MONOCHROME
            if (clsDllCapability.usToneCurveEditorRangeSlider3rdMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider3rdMonochromeMin)
            {
                // The third monochrome slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome != (UInt16)stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome)
                {
                    clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = (UInt16)stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_3RD_MONOCHROME);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider4thMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_4TH_MONOCHROME
            if (clsDllCapability.usToneCurveEditorRangeSlider4thMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider4thMonochromeMin)
            {
                // The fourth monochrome slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider4thMonochrome != (UInt16)stAdjustment.usToneCurveEditorRangeSlider4thMonochrome)
                {
                    clAdjustment.usToneCurveEditorRangeSlider4thMonochrome = (UInt16)stAdjustment.usToneCurveEditorRangeSlider4thMonochrome;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_4TH_MONOCHROME);
                    }
                }
            }

            #endregion

            #region [ToneCurveEditorRangeSlider]ToneCurveEditorRangeSlider5thMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_5TH_MONOCHROME
            if (clsDllCapability.usToneCurveEditorRangeSlider5thMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider5thMonochromeMin)
            {
                // The fifth monochrome slider follows the same truncation rule.
                if (clAdjustment.usToneCurveEditorRangeSlider5thMonochrome != (UInt16)stAdjustment.usToneCurveEditorRangeSlider5thMonochrome)
                {
                    clAdjustment.usToneCurveEditorRangeSlider5thMonochrome = (UInt16)stAdjustment.usToneCurveEditorRangeSlider5thMonochrome;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_RANGE_SLIDER_5TH_MONOCHROME);
                    }
                }
            }

            #endregion
            #region toneCurveControl.toneCurveStringProfileTuneColor EAdjustmentParameters.TONE_CURVE_EDITOR_STRING_COLOR
            {
                // The preset is resolved against the capability mask by getPreset. It is then
                // passed to changeNotApplicableValueToNone together with the current stored value
                // and the field id, and the result is stored.
                clAdjustment.eToneCurveEditorStringColor = (Common.enTornCurveEditorPreset)changeNotApplicableValueToNone(getPreset(stAdjustment.eToneurveEditorStringColor, clsDllCapability.usToneCurveEditorStringColor), clAdjustment.eToneCurveEditorStringColor, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_STRING_COLOR); ;
            }
            #endregion toneCurveControl.toneCurveStringProfileTuneColor

            #region toneCurveControl.toneCurveStringProfileTuneMonochrome EAdjustmentParameters.TONE_CURVE_EDITOR_STRING_MONOCHROME
            {
                // The monochrome string preset goes through the same two steps, using its own
                // capability mask.
                clAdjustment.eToneurveEditorStringMonochrome = (Common.enTornCurveEditorPreset)changeNotApplicableValueToNone(getPreset(stAdjustment.eToneurveEditorStringMonochrome, clsDllCapability.usToneurveEditorStringMonochrome), clAdjustment.eToneurveEditorStringMonochrome, Common.EAdjustmentParameters.TONE_CURVE_EDITOR_STRING_MONOCHROME);
            }
            #endregion toneCurveControl.toneCurveStringProfileTuneMonochrome


            #region [ShadingCorrectionSwitch] bool EAdjustmentParameters.SHADING_CORRECTION_SWITCH_COLOR
            // The shading correction switches use the exact-1.0 rule.
            if (clsDllCapability.bShadingCorrectionSwitchColor)
            {
                if ((clAdjustment.bShadingCorrectionSwitchColor == true && stAdjustment.bShadingCorrectionSwitchColor != 1f) ||
                    (clAdjustment.bShadingCorrectionSwitchColor == false && stAdjustment.bShadingCorrectionSwitchColor != 0f))
                {
                    // The ternary stores true only for exactly 1.0, the same result as the if-else
                    // form in the flash section.
                    clAdjustment.bShadingCorrectionSwitchColor = (stAdjustment.bShadingCorrectionSwitchColor == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_SWITCH_COLOR);
                    }
                }
            }
            #endregion
            #region [ShadingCorrectionSwitch] bool EAdjustmentParameters.SHADING_CORRECTION_SWITCH_MONOCHROME
            if (clsDllCapability.bShadingCorrectionSwitchMonochrome)
            {
                // The monochrome shading switch is gated by its own capability flag.
                if ((clAdjustment.bShadingCorrectionSwitchMonochrome == true && stAdjustment.bShadingCorrectionSwitchMonochrome != 1f) ||
                    (clAdjustment.bShadingCorrectionSwitchMonochrome == false && stAdjustment.bShadingCorrectionSwitchMonochrome != 0f))
                {
                    clAdjustment.bShadingCorrectionSwitchMonochrome = (stAdjustment.bShadingCorrectionSwitchMonochrome == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_SWITCH_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ShadingCorrectionRedColor] ShadingCorrectionRedColor EAdjustmentParameters.SHADING_CORRECTION_RED_COLOR
            ClassAdjustmentParameters.SRATIONAL ShadingCorrectionRedColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedColor, clsDllCapability.srShadingCorrectionRedColorStep);
            if (clsDllCapability.srShadingCorrectionRedColorStep.slNum != 0)
            {
                // The red shading amount is stored whatever the shading switch holds, following
                // only the step rule.
                if (clAdjustment.srShadingCorrectionRedColor.slDen != ShadingCorrectionRedColor.slDen || clAdjustment.srShadingCorrectionRedColor.slNum != ShadingCorrectionRedColor.slNum)
                {
                    clAdjustment.srShadingCorrectionRedColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedColor, clsDllCapability.srShadingCorrectionRedColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_RED_COLOR);
                    }
                }
            }
            #endregion
            #region [ShadingCorrectionBlueColor] ShadingCorrectionBlueColor EAdjustmentParameters.SHADING_CORRECTION_BLUE_COLOR
            ClassAdjustmentParameters.SRATIONAL ShadingCorrectionBlueColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueColor, clsDllCapability.srShadingCorrectionBlueColorStep);
            if (clsDllCapability.srShadingCorrectionBlueColorStep.slNum != 0)
            {
                // The blue shading amount follows the step rule with
                // srShadingCorrectionBlueColorStep.
                if (clAdjustment.srShadingCorrectionBlueColor.slDen != ShadingCorrectionBlueColor.slDen || clAdjustment.srShadingCorrectionBlueColor.slNum != ShadingCorrectionBlueColor.slNum)
                {
                    clAdjustment.srShadingCorrectionBlueColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueColor, clsDllCapability.srShadingCorrectionBlueColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_BLUE_COLOR);
                    }
                }
            }
            #endregion
            #region [ShadingCorrectionRedMonochrome] ShadingCorrectionRedMonochrome EAdjustmentParameters.SHADING_CORRECTION_RED_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL ShadingCorrectionRedMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedMonochrome, clsDllCapability.srShadingCorrectionRedMonochromeStep);
            if (clsDllCapability.srShadingCorrectionRedMonochromeStep.slNum != 0)
            {
                // The monochrome red shading amount follows the step rule with its own step.
                if (clAdjustment.srShadingCorrectionRedMonochrome.slDen != ShadingCorrectionRedMonochrome.slDen || clAdjustment.srShadingCorrectionRedMonochrome.slNum != ShadingCorrectionRedMonochrome.slNum)
                {
                    clAdjustment.srShadingCorrectionRedMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedMonochrome, clsDllCapability.srShadingCorrectionRedMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_RED_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [ShadingCorrectionBlueMonochrome] ShadingCorrectionBlueMonochrome EAdjustmentParameters.SHADING_CORRECTION_BLUE_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL ShadingCorrectionBlueMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueMonochrome, clsDllCapability.srShadingCorrectionBlueMonochromeStep);
            if (clsDllCapability.srShadingCorrectionBlueMonochromeStep.slNum != 0)
            {
                // The monochrome blue shading amount follows the step rule with its own step.
                if (clAdjustment.srShadingCorrectionBlueMonochrome.slDen != ShadingCorrectionBlueMonochrome.slDen || clAdjustment.srShadingCorrectionBlueMonochrome.slNum != ShadingCorrectionBlueMonochrome.slNum)
                {
                    clAdjustment.srShadingCorrectionBlueMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueMonochrome, clsDllCapability.srShadingCorrectionBlueMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.SHADING_CORRECTION_BLUE_MONOCHROME);
                    }
                }
            }

            #endregion

            #region [VignettingProfileSwitch] bool EAdjustmentParameters.VIGNETTING_PROFILE_SWITCH_COLOR
            // The vignetting profile switches use the exact-1.0 rule.
            if (clsDllCapability.bVignettingProfileSwitchColor)
            {
                // The forward conversion sends 1.0 or 0.0 for this switch, so only a panel edit
                // takes this branch.
                if ((clAdjustment.bVignettingProfileSwitchColor == true && stAdjustment.bVignettingProfileSwitchColor != 1f) ||
                    (clAdjustment.bVignettingProfileSwitchColor == false && stAdjustment.bVignettingProfileSwitchColor != 0f))
                {
                    clAdjustment.bVignettingProfileSwitchColor = (stAdjustment.bVignettingProfileSwitchColor == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_PROFILE_SWITCH_COLOR);
                    }
                }
            }
            #endregion
            #region [VignettingManualRadiusColor] VignettingManualRadiusColor EAdjustmentParameters.VIGNETTING_MANUAL_RADIUS_COLOR
            ClassAdjustmentParameters.SRATIONAL VignettingManualRadiusColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusColor, clsDllCapability.srVignettingManualRadiusColorStep);
            if (clsDllCapability.srVignettingManualRadiusColorStep.slNum != 0)
            {
                // The manual radius is stored whatever the profile switch holds, which matches the
                // forward conversion sending it regardless of the switch.
                if (clAdjustment.srVignettingManualRadiusColor.slDen != VignettingManualRadiusColor.slDen || clAdjustment.srVignettingManualRadiusColor.slNum != VignettingManualRadiusColor.slNum)
                {
                    clAdjustment.srVignettingManualRadiusColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusColor, clsDllCapability.srVignettingManualRadiusColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_MANUAL_RADIUS_COLOR);
                    }
                }
            }
            #endregion
            #region [VignettingManualAmountColor] VignettingManualAmountColor EAdjustmentParameters.VIGNETTING_MANUAL_AMOUNT_COLOR
            ClassAdjustmentParameters.SRATIONAL VignettingManualAmountColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountColor, clsDllCapability.srVignettingManualAmountColorStep);
            if (clsDllCapability.srVignettingManualAmountColorStep.slNum != 0)
            {
                // The manual amount follows the step rule with its own step.
                if (clAdjustment.srVignettingManualAmountColor.slDen != VignettingManualAmountColor.slDen || clAdjustment.srVignettingManualAmountColor.slNum != VignettingManualAmountColor.slNum)
                {
                    clAdjustment.srVignettingManualAmountColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountColor, clsDllCapability.srVignettingManualAmountColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_MANUAL_AMOUNT_COLOR);
                    }
                }
            }
            #endregion
            #region [VignettingProfileSwitchMonochrome] bool EAdjustmentParameters.VIGNETTING_PROFILE_SWITCH_MONOCHROME
            if (clsDllCapability.bVignettingProfileSwitchMonochrome)
            {
                // The monochrome profile switch is gated by its own capability flag.
                if ((clAdjustment.bVignettingProfileSwitchMonochrome == true && stAdjustment.bVignettingProfileSwitchMonochrome != 1f) ||
                    (clAdjustment.bVignettingProfileSwitchMonochrome == false && stAdjustment.bVignettingProfileSwitchMonochrome != 0f))
                {
                    clAdjustment.bVignettingProfileSwitchMonochrome = (stAdjustment.bVignettingProfileSwitchMonochrome == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_PROFILE_SWITCH_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [VignettingManualRadiusMonochrome] VignettingManualRadiusMonochrome EAdjustmentParameters.VIGNETTING_MANUAL_RADIUS_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL VignettingManualRadiusMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusMonochrome, clsDllCapability.srVignettingManualRadiusMonochromeStep);
            if (clsDllCapability.srVignettingManualRadiusMonochromeStep.slNum != 0)
            {
                // The monochrome manual radius follows the step rule with its own step.
                if (clAdjustment.srVignettingManualRadiusMonochrome.slDen != VignettingManualRadiusMonochrome.slDen || clAdjustment.srVignettingManualRadiusMonochrome.slNum != VignettingManualRadiusMonochrome.slNum)
                {
                    clAdjustment.srVignettingManualRadiusMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusMonochrome, clsDllCapability.srVignettingManualRadiusMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_MANUAL_RADIUS_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [VignettingManualAmountMonochrome] VignettingManualAmountMonochrome EAdjustmentParameters.VIGNETTING_MANUAL_AMOUNT_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL VignettingManualAmountMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountMonochrome, clsDllCapability.srVignettingManualAmountMonochromeStep);
            if (clsDllCapability.srVignettingManualAmountMonochromeStep.slNum != 0)
            {
                // The monochrome manual amount follows the step rule with its own step.
                if (clAdjustment.srVignettingManualAmountMonochrome.slDen != VignettingManualAmountMonochrome.slDen || clAdjustment.srVignettingManualAmountMonochrome.slNum != VignettingManualAmountMonochrome.slNum)
                {
                    clAdjustment.srVignettingManualAmountMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountMonochrome, clsDllCapability.srVignettingManualAmountMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_MANUAL_AMOUNT_MONOCHROME);
                    }
                }
            }
            #endregion

            #region [VIGNETTING_CORRECTION_EFFECT] bool bVignettingCorrectionEffect EAdjustmentParameters.VIGNETTING_CORRECTION_EFFECT

            // Any positive value counts as true, as with the aberration effect flag.
            bool bVCEffect = stAdjustment.bVignettingCorrectionEffect > 0F ? true : false;
            // The boolean is derived before the gate, and a false capability flag leaves the
            // stored effect flag untouched.
            if (clsDllCapability.bVignettingCorrectionEffect)
            {
                if (clAdjustment.bVignettingCorrectionEffect != bVCEffect)
                {
                    clAdjustment.bVignettingCorrectionEffect = bVCEffect;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.VIGNETTING_CORRECTION_EFFECT);
                    }
                }
            }

            #endregion
            #region [DITORTION_PROFILE_SWITCH] bool EAdjustmentParameters.DITORTION_PROFILE_SWITCH_COLOR
            // The distortion profile switches use the exact-1.0 rule.
            if (clsDllCapability.bDistortionProfileSwitchColor)
            {
                // Under process version 6 or 7 without allowed-off, the forward conversion sends
                // 1.0 here. Reading that back stores true when the capability flag permits.
                if ((clAdjustment.bDistortionProfileSwitchColor == true && stAdjustment.bDistortionProfileSwitchColor != 1f) ||
                    (clAdjustment.bDistortionProfileSwitchColor == false && stAdjustment.bDistortionProfileSwitchColor != 0f))
                {
                    clAdjustment.bDistortionProfileSwitchColor = (stAdjustment.bDistortionProfileSwitchColor == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DITORTION_PROFILE_SWITCH_COLOR);
                    }
                }
            }
            #endregion
            #region [DistortionProfileControlColor] float srDistortionProfileControl EAdjustmentParameters.DISTORTION_PROFILE_CONTROL_COLOR
            ClassAdjustmentParameters.SRATIONAL srDistortionProfileControlColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlColor, clsDllCapability.srDistortionProfileControlColorStep);
            if (clsDllCapability.srDistortionProfileControlColorStep.slNum != 0)
            {
                // The forced 1.0 control from the forward conversion is stored here only when it
                // differs from the stored control.
                if (clAdjustment.srDistortionProfileControlColor.slDen != srDistortionProfileControlColor.slDen || clAdjustment.srDistortionProfileControlColor.slNum != srDistortionProfileControlColor.slNum)
                {
                    clAdjustment.srDistortionProfileControlColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlColor, clsDllCapability.srDistortionProfileControlColorStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DISTORTION_PROFILE_CONTROL_COLOR);
                    }
                }
            }
            #endregion
            #region [DITORTION_PROFILE_SWITCH] bool EAdjustmentParameters.DITORTION_PROFILE_SWITCH_MONOCHROME
            if (clsDllCapability.bDistortionProfileSwitchMonochrome)
            {
                // The monochrome distortion switch is gated by its own capability flag.
                if ((clAdjustment.bDistortionProfileSwitchMonochrome == true && stAdjustment.bDistortionProfileSwitchMonochrome != 1f) ||
                    (clAdjustment.bDistortionProfileSwitchMonochrome == false && stAdjustment.bDistortionProfileSwitchMonochrome != 0f))
                {
                    clAdjustment.bDistortionProfileSwitchMonochrome = (stAdjustment.bDistortionProfileSwitchMonochrome == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DITORTION_PROFILE_SWITCH_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [DistortionProfileControlMonochrome] float srDistortionProfileControl EAdjustmentParameters.DISTORTION_PROFILE_CONTROL_MONOCHROME
            ClassAdjustmentParameters.SRATIONAL srDistortionProfileControlMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlMonochrome, clsDllCapability.srDistortionProfileControlMonochromeStep);
            if (clsDllCapability.srDistortionProfileControlMonochromeStep.slNum != 0)
            {
                // The monochrome control follows the step rule with its own step.
                if (clAdjustment.srDistortionProfileControlMonochrome.slDen != srDistortionProfileControlMonochrome.slDen || clAdjustment.srDistortionProfileControlMonochrome.slNum != srDistortionProfileControlMonochrome.slNum)
                {
                    clAdjustment.srDistortionProfileControlMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlMonochrome, clsDllCapability.srDistortionProfileControlMonochromeStep);
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DISTORTION_PROFILE_CONTROL_MONOCHROME);
                    }
                }
            }
            #endregion
            #region [DISTORTION_ALLOWED_OFF] bool bDistortionAllowedOFF EAdjustmentParameters.DISTORTION_ALLOWED_OFF

            // Any positive value counts as true.
            bool bDistAllowedOFF = stAdjustment.bDistortionAllowedOFF > 0F ? true : false;
            // The stored flag feeds the version test in both distortion blocks of the forward
            // conversion, so a change here decides whether those blocks force 1.0.
            if (clsDllCapability.bDistortionAllowedOFF)
            {
                if (clAdjustment.bDistortionAllowedOFF != bDistAllowedOFF)
                {
                    clAdjustment.bDistortionAllowedOFF = bDistAllowedOFF;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DISTORTION_ALLOWED_OFF);
                    }
                }
            }

            #endregion
            #region [DISCT_CORRECTION_EFFECT] bool bDistCorrectionEffect EAdjustmentParameters.DISCT_CORRECTION_EFFECT

            // Any positive value counts as true.
            bool bDistCEffect = stAdjustment.bDistCorrectionEffect > 0F ? true : false;
            if (clsDllCapability.bDistCorrectionEffect)
            {
                // The comparison is on booleans, so any positive panel value equals a stored true.
                if (clAdjustment.bDistCorrectionEffect != bDistCEffect)
                {
                    clAdjustment.bDistCorrectionEffect = bDistCEffect;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DISCT_CORRECTION_EFFECT);
                    }
                }
            }

            #endregion

            #region [DiffractionSwitch] bool EAdjustmentParameters.DIFFRACTION_SWITCH_COLOR
            // The diffraction switches use the exact-1.0 rule.
            if (clsDllCapability.bDiffractionSwitchColor)
            {
                // The forward conversion sends 1.0 or 0.0 for this switch, so only a panel edit
                // takes this branch.
                if ((clAdjustment.bDiffractionSwitchColor == true && stAdjustment.bDiffractionSwitchColor != 1f) ||
                    (clAdjustment.bDiffractionSwitchColor == false && stAdjustment.bDiffractionSwitchColor != 0f))
                {
                    clAdjustment.bDiffractionSwitchColor = (stAdjustment.bDiffractionSwitchColor == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DIFFRACTION_SWITCH_COLOR);
                    }
                }
            }
            #endregion
            #region [DiffractionSwitch] bool EAdjustmentParameters.DIFFRACTION_SWITCH_MONOCHROME
            if (clsDllCapability.bDiffractionSwitchMonochrome)
            {
                // The monochrome diffraction switch is gated by its own capability flag.
                if ((clAdjustment.bDiffractionSwitchMonochrome == true && stAdjustment.bDiffractionSwitchMonochrome != 1f) ||
                    (clAdjustment.bDiffractionSwitchMonochrome == false && stAdjustment.bDiffractionSwitchMonochrome != 0f))
                {
                    clAdjustment.bDiffractionSwitchMonochrome = (stAdjustment.bDiffractionSwitchMonochrome == 1f) ? true : false;
                    {
                        SetAdjustmentParameters.SetFieldPresents(clAdjustment, Common.EAdjustmentParameters.DIFFRACTION_SWITCH_MONOCHROME);
                    }
                }
            }

            #endregion
        }
    }
}
