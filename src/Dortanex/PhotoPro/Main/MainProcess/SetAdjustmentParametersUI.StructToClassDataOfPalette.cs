/*
 * Copies the palette's float UI adjustment values into clAdjustment, converting each one to its
 * stored type and marking each changed field present. One static method walks a fixed sequence of
 * settings. For each setting, a capability value in clsDllCapability decides whether the setting
 * is handled at all. The converted UI value is then compared with the stored one, and only a
 * difference leads to a write followed by SetAdjustmentParameters.SetFieldPresents. Rationals go
 * through AdjustmentParametersItemChange.FLOATtoSRATIONAL with a per-setting step, gains are
 * scaled by 32768 into ushort, presets are narrowed to ushort and cast to enums, numeric switches
 * become bools, and the trimming rectangle has no capability gate.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersUI
    {
        
        /// <summary>
        /// Copies the UI values in stAdjustment into clAdjustment, one setting at a time. A setting
        /// is copied only when clsDllCapability reports it as supported and the converted value
        /// differs from the stored one. Each copied setting is then marked present through
        /// SetFieldPresents. A setting that is unsupported or unchanged keeps its stored value and
        /// is not marked here. So calling this twice with the same input marks nothing the second
        /// time.
        /// </summary>
        public static void AdjustmentParametersStructFloatDataToClassDataOfPalette(ClassAdjustmentParameters clAdjustment, StructAdjustmentParametersFloat stAdjustment, ClassDllCapabilityData clsDllCapability)
        {
            // Reused for every rational setting. It always holds the conversion of the setting
            // being handled at that moment.
            ClassAdjustmentParameters.SRATIONAL srResultTemp;
            //露光量
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureColor, clsDllCapability.srExposureColorStep);
            // A step numerator of zero is how the capability data marks a setting as unsupported.
            // Such a setting is neither copied nor marked present.
            if (clsDllCapability.srExposureColorStep.slNum != 0)
            {
                // The numerator and denominator are compared one by one, not as a value. So 1/2
                // and 2/4 count as different, and the new form is stored and marked.
                if (clAdjustment.srExposureColor.slDen != srResultTemp.slDen
                    || clAdjustment.srExposureColor.slNum != srResultTemp.slNum)
                {
                    // The conversion is called again rather than storing srResultTemp. The stored
                    // value matches the one just compared only because both calls get the same
                    // inputs.
                    clAdjustment.srExposureColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureColor, clsDllCapability.srExposureColorStep);
                    // Marking present tells later code that this field holds a value to apply. The
                    // value must be stored first so that the mark never points at the old value.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_EXPOSURE_COLOR);
                }
            }
            //コントラスト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastColor, clsDllCapability.srContrastColorStep);
            // Contrast is gated by its own step, independently of exposure, so one call can mark
            // any mix of settings. Capability data that reports a zero contrast numerator leaves
            // the stored contrast as it is, even when the UI value moved.
            if (clsDllCapability.srContrastColorStep.slNum != 0)
            {
                // Trace: if the stored contrast is 0/1 and the conversion yields 5/10, the
                // denominators differ, so the block writes and marks. If the conversion also
                // yields 0/1, both parts match and the block is skipped.
                if (clAdjustment.srContrastColor.slDen != srResultTemp.slDen
                    || clAdjustment.srContrastColor.slNum != srResultTemp.slNum)
                {
                    // The step passed here must be the same srContrastColorStep used to build
                    // srResultTemp. With a different step, the stored value could differ from the
                    // value that was compared.
                    clAdjustment.srContrastColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastColor, clsDllCapability.srContrastColorStep);
                    // The field constant chooses which slot SetFieldPresents marks. It must
                    // correspond to srContrastColor, because the enum is passed as a plain int and
                    // nothing else ties it to the field just written.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_CONTRAST_COLOR);
                }
            }
            //シャドー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowColor, clsDllCapability.srShadowColorStep);
            // Shadow for color is separate from the monochrome shadow handled further down. Each
            // has its own step and its own field constant, so supporting one says nothing about
            // the other.
            if (clsDllCapability.srShadowColorStep.slNum != 0)
            {
                if (clAdjustment.srShadowColor.slDen != srResultTemp.slDen
                    || clAdjustment.srShadowColor.slNum != srResultTemp.slNum)
                {
                    // srResultTemp is overwritten by the next setting's conversion, so the value
                    // stored here is the only lasting copy of the converted shadow.
                    clAdjustment.srShadowColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowColor, clsDllCapability.srShadowColorStep);
                    // Only this branch marks the shadow field. When the shadow is unchanged, this
                    // method leaves its mark as it was before the call.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADOW_COLOR);
                }
            }
            //ハイライト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightColor, clsDllCapability.srHighlightColorStep);
            // The highlight gate reads only the numerator of srHighlightColorStep. A step with any
            // nonzero numerator counts as supported, whatever its denominator.
            if (clsDllCapability.srHighlightColorStep.slNum != 0)
            {
                if (clAdjustment.srHighlightColor.slDen != srResultTemp.slDen
                    || clAdjustment.srHighlightColor.slNum != srResultTemp.slNum)
                {
                    // Uses srHighlightColorStep again, matching the conversion held in
                    // srResultTemp, so the stored highlight equals the compared one.
                    clAdjustment.srHighlightColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightColor, clsDllCapability.srHighlightColorStep);
                    // Marks FIELD_HIGHLIGHT_COLOR, the color highlight slot.
                    // FIELD_HIGHLIGHT_MONOCHROME and FIELD_HIGHLIGHT_CORRECTION are set by their
                    // own blocks.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_HIGHLIGHT_COLOR);
                }
            }
            //彩度
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSaturationColor, clsDllCapability.srSaturationColorStep);
            // The conversion for saturation has already run before this gate. When the numerator
            // is zero, that result is simply not used and clAdjustment.srSaturationColor stays as
            // it was.
            if (clsDllCapability.srSaturationColorStep.slNum != 0)
            {
                if (clAdjustment.srSaturationColor.slDen != srResultTemp.slDen
                    || clAdjustment.srSaturationColor.slNum != srResultTemp.slNum)
                {
                    // Saturation exists only for color here; no monochrome saturation block
                    // follows.
                    clAdjustment.srSaturationColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSaturationColor, clsDllCapability.srSaturationColorStep);
                    // The saturation mark is set only once the new rational is in place.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SATURATION_COLOR);
                }
            }
            //シャープネス
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessColor, clsDllCapability.srSharpnessColorStep);
            // Trace for sharpness: a stored value of 2/1 and a conversion result of 4/2 differ in
            // both parts, so the block stores 4/2 and marks FIELD_SHARPNESS_COLOR.
            if (clsDllCapability.srSharpnessColorStep.slNum != 0)
            {
                if (clAdjustment.srSharpnessColor.slDen != srResultTemp.slDen
                    || clAdjustment.srSharpnessColor.slNum != srResultTemp.slNum)
                {
                    // Re-converts with srSharpnessColorStep. Changing either argument here without
                    // changing the matching conversion would let the stored value drift from the
                    // compared one.
                    clAdjustment.srSharpnessColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessColor, clsDllCapability.srSharpnessColorStep);
                    // The mark constant must stay paired with the sharpness field. Pairing it with
                    // another field would flag a slot whose value did not change.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHARPNESS_COLOR);
                }
            }

            //X3ライトカラー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightColor, clsDllCapability.srX3FillLightColorStep);
            // X3 fill light follows the same gate, compare, write and mark sequence. Its presence
            // mark, FIELD_X3_FILL_LIGHT_COLOR, is distinct from the monochrome X3 mark set later.
            if (clsDllCapability.srX3FillLightColorStep.slNum != 0)
            {
                if (clAdjustment.srX3FillLightColor.slDen != srResultTemp.slDen
                    || clAdjustment.srX3FillLightColor.slNum != srResultTemp.slNum)
                {
                    // Stores the X3 fill light rational converted with its own step.
                    clAdjustment.srX3FillLightColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightColor, clsDllCapability.srX3FillLightColorStep);
                    // Marks the color X3 fill light slot only.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_X3_FILL_LIGHT_COLOR);
                }
            }
            //露光量モノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureMonochrome, clsDllCapability.srExposureMonochromeStep);
            // From here the monochrome counterparts of exposure, contrast, shadow, highlight,
            // sharpness and X3 fill light repeat the color sequence with their own fields and
            // steps. A color change therefore never marks a monochrome field here, and a
            // monochrome change never marks a color one.
            if (clsDllCapability.srExposureMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srExposureMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srExposureMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome exposure, using srExposureMonochromeStep rather than
                    // the color exposure step.
                    clAdjustment.srExposureMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srExposureMonochrome, clsDllCapability.srExposureMonochromeStep);
                    // The monochrome exposure mark is independent of FIELD_EXPOSURE_COLOR set
                    // earlier.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_EXPOSURE_MONOCHROME);
                }
            }
            //コントラストモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastMonochrome, clsDllCapability.srContrastMonochromeStep);
            // Monochrome contrast is gated by srContrastMonochromeStep alone. A zero color
            // contrast step does not affect it.
            if (clsDllCapability.srContrastMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srContrastMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srContrastMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome contrast rational built from the monochrome UI value.
                    clAdjustment.srContrastMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srContrastMonochrome, clsDllCapability.srContrastMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_CONTRAST_MONOCHROME);
                }
            }
            //シャドー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowMonochrome, clsDllCapability.srShadowMonochromeStep);
            // Monochrome shadow uses its own step, so its rational may have a different
            // denominator from the color shadow even for the same UI number.
            if (clsDllCapability.srShadowMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srShadowMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srShadowMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes srShadowMonochrome. srShadowColor, handled earlier, is not touched
                    // here.
                    clAdjustment.srShadowMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowMonochrome, clsDllCapability.srShadowMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADOW_MONOCHROME);
                }
            }
            //ハイライト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightMonochrome, clsDllCapability.srHighlightMonochromeStep);
            // Monochrome highlight is compared part by part like the others, so a change in only
            // the denominator still counts as a change.
            if (clsDllCapability.srHighlightMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srHighlightMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srHighlightMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome highlight using srHighlightMonochromeStep.
                    clAdjustment.srHighlightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightMonochrome, clsDllCapability.srHighlightMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_HIGHLIGHT_MONOCHROME);
                }
            }
            //シャープネス
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessMonochrome, clsDllCapability.srSharpnessMonochromeStep);
            // Monochrome sharpness gate. A step numerator of zero leaves srSharpnessMonochrome and
            // its mark untouched by this call.
            if (clsDllCapability.srSharpnessMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srSharpnessMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srSharpnessMonochrome.slNum != srResultTemp.slNum)
                {
                    // Re-converts the monochrome sharpness with the same inputs as srResultTemp.
                    clAdjustment.srSharpnessMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srSharpnessMonochrome, clsDllCapability.srSharpnessMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHARPNESS_MONOCHROME);
                }
            }

            //X3ライトモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightMonochrome, clsDllCapability.srX3FillLightMonochromeStep);
            // The monochrome X3 fill light closes the monochrome group and is gated by
            // srX3FillLightMonochromeStep.
            if (clsDllCapability.srX3FillLightMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srX3FillLightMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srX3FillLightMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome X3 fill light.
                    clAdjustment.srX3FillLightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srX3FillLightMonochrome, clsDllCapability.srX3FillLightMonochromeStep);
                    // Marks FIELD_X3_FILL_LIGHT_MONOCHROME, separate from the color X3 slot.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_X3_FILL_LIGHT_MONOCHROME);
                }
            }

            //ハイライト補正
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCorrection, clsDllCapability.srHighlightCorrectionStep);
            // Highlight correction has a single field with no color or monochrome split. A change
            // here marks one slot, and the method does not check the color mode for it.
            if (clsDllCapability.srHighlightCorrectionStep.slNum != 0)
            {
                if (clAdjustment.srHighlightCorrection.slDen != srResultTemp.slDen
                    || clAdjustment.srHighlightCorrection.slNum != srResultTemp.slNum)
                {
                    // Stores the highlight correction rational converted with
                    // srHighlightCorrectionStep.
                    clAdjustment.srHighlightCorrection = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCorrection, clsDllCapability.srHighlightCorrectionStep);
                    // Marks FIELD_HIGHLIGHT_CORRECTION after the write.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_HIGHLIGHT_CORRECTION);
                }
            }

            //レッドゲイン
            if (clsDllCapability.usColorAdjustRedMax != clsDllCapability.usColorAdjustRedMin)
            {
                // The UI gain is a fraction scaled by 32768 into a ushort, for example 1.0 ->
                // 32768 and 0.5 -> 16384. The cast drops the fraction, so 0.99999 -> 32767. Values
                // of 2.0 or more, or below zero, do not fit in a ushort.
                if (clAdjustment.usColorAdjustRed != (ushort)(stAdjustment.usColorAdjustRed * 32768))
                {
                    // The same expression as the comparison above is used, so the stored value is
                    // exactly the one that was compared.
                    clAdjustment.usColorAdjustRed = (ushort)(stAdjustment.usColorAdjustRed * 32768);
                    // Red gain is gated by its range rather than a step. When max equals min,
                    // including when both are zero, the whole red gain block is skipped. Inside
                    // it, the mark follows the scaled write.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ADJUST_RED);
                }
            }
            //グリーンゲイン
            if (clsDllCapability.usColorAdjustGreenMax != clsDllCapability.usColorAdjustGreenMin)
            {
                // For green, a UI value of 1.25 scales to 40960 and 0.125 to 4096. Because the
                // comparison uses the truncated product, two UI values that truncate to the same
                // integer count as unchanged.
                if (clAdjustment.usColorAdjustGreen != (ushort)(stAdjustment.usColorAdjustGreen * 32768))
                {
                    // Stores the same truncated product that the comparison used.
                    clAdjustment.usColorAdjustGreen = (ushort)(stAdjustment.usColorAdjustGreen * 32768);
                    // Marks green gain only. Red and blue gains keep their own marks.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ADJUST_GREEN);
                }
            }
            //ブルーゲイン
            if (clsDllCapability.usColorAdjustBlueMax != clsDllCapability.usColorAdjustBlueMin)
            {
                // For blue, 0.75 scales to 24576 and 1.75 to 57344. The blue range is checked
                // separately from the red and green ranges.
                if (clAdjustment.usColorAdjustBlue != (ushort)(stAdjustment.usColorAdjustBlue * 32768))
                {
                    // Writes the scaled blue gain.
                    clAdjustment.usColorAdjustBlue = (ushort)(stAdjustment.usColorAdjustBlue * 32768);
                    // Marks FIELD_COLOR_ADJUST_BLUE after the write.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ADJUST_BLUE);
                }
            }
            //WB
            if (clsDllCapability.usWhiteBalancePreset != 0)
            {
                // The UI value is narrowed to 16 bits before it becomes the enum. Only its low 16
                // bits therefore reach the stored preset.
                if (clAdjustment.eWhiteBalancePreset != (EWhiteBalancePreset)(ushort)stAdjustment.eWhiteBalancePreset)
                {
                    // The enum cast does not check membership, so the stored preset may be any
                    // ushort value, including one that no named EWhiteBalancePreset member has.
                    clAdjustment.eWhiteBalancePreset = (EWhiteBalancePreset)(ushort)stAdjustment.eWhiteBalancePreset;
                    // Marks the white balance preset. The temperature, handled later, is marked
                    // separately.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_WHITE_BALANCE_PRESET);
                }
            }
            //ColorMode
            if (clsDllCapability.usColorMode != 0)
            {
                // Color mode uses the same nonzero capability test and ushort narrowing as the
                // white balance preset. A change here does not by itself write the effect slider,
                // which has its own gate and comparison.
                if (clAdjustment.eColorMode != (EColorMode)(ushort)stAdjustment.eColorMode)
                {
                    // Stores the narrowed color mode as EColorMode.
                    clAdjustment.eColorMode = (EColorMode)(ushort)stAdjustment.eColorMode;
                    // Marks FIELD_COLOR_MODE once the new mode is stored.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MODE);
                }
            }
            // The color mode effect slider has its own step. It is handled right after the color
            // mode itself, so both reflect the same UI state.
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srColorModeEffectSliderStep); 
            // Trace: with a zero slider step numerator, the slider keeps its stored value even if
            // the color mode was just changed and marked in the block above.
            if (clsDllCapability.srColorModeEffectSliderStep.slNum != 0)
            {
                if (clAdjustment.srColorModeEffectSlider.slDen != srResultTemp.slDen
                    || clAdjustment.srColorModeEffectSlider.slNum != srResultTemp.slNum)
                {
                    // Writes the effect slider converted with srColorModeEffectSliderStep.
                    clAdjustment.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srColorModeEffectSliderStep);
                    // Marks FIELD_COLOR_MODE_EFFECT_SLIDER.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MODE_EFFECT_SLIDER);
                }
            }
            //ColorModeDuoTone
            if (clsDllCapability.usColorModeDuoTonePreset != 0)
            {
                // The duo tone preset is gated by usColorModeDuoTonePreset being nonzero and
                // stored as EColorModeDuoTone after ushort narrowing. As with the other enum
                // casts, unnamed values pass through as numbers.
                if (clAdjustment.eDuoTonePreset != (EColorModeDuoTone)(ushort)stAdjustment.eDuoTonePreset)
                {
                    // Writes the narrowed duo tone preset.
                    clAdjustment.eDuoTonePreset = (EColorModeDuoTone)(ushort)stAdjustment.eDuoTonePreset;
                    // Marks FIELD_DUO_TONE_PRESET.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DUO_TONE_PRESET);
                }
            }

            //ノイズリダクション　色:トータル色範囲
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srChromaNoiseColor, clsDllCapability.srChromaNoiseColorStep);
            // The color noise reduction settings (chroma, luma, banding and residual) each have
            // their own step, field and mark. A change in one does not mark another.
            if (clsDllCapability.srChromaNoiseColorStep.slNum != 0)
            {
                if (clAdjustment.srChromaNoiseColor.slDen != srResultTemp.slDen
                    || clAdjustment.srChromaNoiseColor.slNum != srResultTemp.slNum)
                {
                    // Stores the chroma noise rational.
                    clAdjustment.srChromaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srChromaNoiseColor, clsDllCapability.srChromaNoiseColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_CHROMA_NOISE_COLOR);
                }
            }
            //ノイズリダクション　色:輝度
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseColor, clsDllCapability.srLumaNoiseColorStep);
            // Luma noise for color is gated by srLumaNoiseColorStep. Its monochrome counterpart
            // follows later with a separate step.
            if (clsDllCapability.srLumaNoiseColorStep.slNum != 0)
            {
                if (clAdjustment.srLumaNoiseColor.slDen != srResultTemp.slDen
                    || clAdjustment.srLumaNoiseColor.slNum != srResultTemp.slNum)
                {
                    // Writes the color luma noise value.
                    clAdjustment.srLumaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseColor, clsDllCapability.srLumaNoiseColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_LUMA_NOISE_COLOR);
                }
            }
            //ノイズリダクション　色:パターンノイズ補正
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseColor, clsDllCapability.srBandingNoiseColorStep);
            // Banding noise for color. A value that converts to the same numerator and denominator
            // as before leaves the field unmarked.
            if (clsDllCapability.srBandingNoiseColorStep.slNum != 0)
            {
                if (clAdjustment.srBandingNoiseColor.slDen != srResultTemp.slDen
                    || clAdjustment.srBandingNoiseColor.slNum != srResultTemp.slNum)
                {
                    // Stores the banding noise rational converted with its own step.
                    clAdjustment.srBandingNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseColor, clsDllCapability.srBandingNoiseColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_BANDING_NOISE_COLOR);
                }
            }
            //ノイズリダクション　色:きめ調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualColor, clsDllCapability.srResidualColorStep);
            // Residual noise for color is the last of the color noise group.
            if (clsDllCapability.srResidualColorStep.slNum != 0)
            {
                if (clAdjustment.srResidualColor.slDen != srResultTemp.slDen
                    || clAdjustment.srResidualColor.slNum != srResultTemp.slNum)
                {
                    // Writes the color residual noise.
                    clAdjustment.srResidualColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualColor, clsDllCapability.srResidualColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_RESIDUAL_COLOR);
                }
            }
            //ノイズリダクション　モノクローム:輝度
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseMonochrome, clsDllCapability.srLumaNoiseMonochromeStep);
            // Monochrome noise reduction has luma, banding and residual fields but no chroma
            // field, so this group can set at most three marks.
            if (clsDllCapability.srLumaNoiseMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srLumaNoiseMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srLumaNoiseMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome luma noise.
                    clAdjustment.srLumaNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLumaNoiseMonochrome, clsDllCapability.srLumaNoiseMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_LUMA_NOISE_MONOCHROME);
                }
            }
            //ノイズリダクション　モノクローム:パターンノイズ補正
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseMonochrome, clsDllCapability.srBandingNoiseMonochromeStep);
            // Monochrome banding noise, gated by srBandingNoiseMonochromeStep.
            if (clsDllCapability.srBandingNoiseMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srBandingNoiseMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srBandingNoiseMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome banding noise value.
                    clAdjustment.srBandingNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srBandingNoiseMonochrome, clsDllCapability.srBandingNoiseMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_BANDING_NOISE_MONOCHROME);
                }
            }
            //ノイズリダクション　モノクローム:きめ調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualMonochrome, clsDllCapability.srResidualMonochromeStep);
            // Monochrome residual noise closes the noise reduction group.
            if (clsDllCapability.srResidualMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srResidualMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srResidualMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome residual noise.
                    clAdjustment.srResidualMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srResidualMonochrome, clsDllCapability.srResidualMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_RESIDUAL_MONOCHROME);
                }
            }

            //排除収差補正
            if (clsDllCapability.usColorAberrationSwitch != 0)
            {
                // Unlike the bool switches later on, the aberration switch is an enum. Any ushort
                // UI value is stored as it is, rather than being reduced to on or off.
                if (clAdjustment.eColorAberrationSwitch != (EColorAberrationSwitch)(ushort)stAdjustment.eColorAberrationSwitch)
                {
                    // Writes the narrowed aberration switch.
                    clAdjustment.eColorAberrationSwitch = (EColorAberrationSwitch)(ushort)stAdjustment.eColorAberrationSwitch;
                    // Marks FIELD_COLOR_ABERRATION_SWITCH.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ABERRATION_SWITCH);
                }
            }
            //排除収差補正:プロファイル
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationProfile, clsDllCapability.srColorAberrationProfileStep);
            // The aberration profile is copied whenever its step allows it. It does not depend on
            // the aberration switch value just handled.
            if (clsDllCapability.srColorAberrationProfileStep.slNum != 0)
            {
                if (clAdjustment.srColorAberrationProfile.slDen != srResultTemp.slDen
                    || clAdjustment.srColorAberrationProfile.slNum != srResultTemp.slNum)
                {
                    // Stores the aberration profile rational.
                    clAdjustment.srColorAberrationProfile = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationProfile, clsDllCapability.srColorAberrationProfileStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ABERRATION_PROFILE);
                }
            }
            //レッド補正
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationRed, clsDllCapability.srColorAberrationRedStep);
            // The red aberration correction has its own step, which is separate from the red gain
            // and the red mixing ranges.
            if (clsDllCapability.srColorAberrationRedStep.slNum != 0)
            {
                if (clAdjustment.srColorAberrationRed.slDen != srResultTemp.slDen
                    || clAdjustment.srColorAberrationRed.slNum != srResultTemp.slNum)
                {
                    // Writes the red aberration correction.
                    clAdjustment.srColorAberrationRed = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationRed, clsDllCapability.srColorAberrationRedStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ABERRATION_RED);
                }
            }
            //ブルー補正
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationBlue, clsDllCapability.srColorAberrationBlueStep);
            // The blue aberration correction is gated and compared independently of red.
            if (clsDllCapability.srColorAberrationBlueStep.slNum != 0)
            {
                if (clAdjustment.srColorAberrationBlue.slDen != srResultTemp.slDen
                    || clAdjustment.srColorAberrationBlue.slNum != srResultTemp.slNum)
                {
                    // Stores the blue aberration correction.
                    clAdjustment.srColorAberrationBlue = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationBlue, clsDllCapability.srColorAberrationBlueStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ABERRATION_BLUE);
                }
            }
            //排除収差補正:色補正量
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationControl, clsDllCapability.srColorAberrationControlStep);
            // The aberration control amount is the last of the aberration group.
            if (clsDllCapability.srColorAberrationControlStep.slNum != 0)
            {
                if (clAdjustment.srColorAberrationControl.slDen != srResultTemp.slDen
                    || clAdjustment.srColorAberrationControl.slNum != srResultTemp.slNum)
                {
                    // Writes the aberration control rational.
                    clAdjustment.srColorAberrationControl = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorAberrationControl, clsDllCapability.srColorAberrationControlStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_ABERRATION_CONTROL);
                }
            }

            //紫フリンジ補正
            if (clsDllCapability.usDefringeSwitch != 0)
            {
                // The defringe switch is also an enum cast, so values other than 0 and 1 reach
                // eDefringeSwitch unchanged.
                if (clAdjustment.eDefringeSwitch != (EFringeCorrectionSwitch)(ushort)stAdjustment.eDefringeSwitch)
                {
                    // Stores the narrowed defringe switch.
                    clAdjustment.eDefringeSwitch = (EFringeCorrectionSwitch)(ushort)stAdjustment.eDefringeSwitch;
                    // Marks FIELD_DEFRINGE_SWITCH.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_SWITCH);
                }
            }
            //グリーン色相
            if (clsDllCapability.ssDefringeGreenHueStep != 0)
            {
                // The cast to short takes the UI hue as a whole number. No step or rounding
                // conversion is applied here.
                if (clAdjustment.ssDefringeGreenHue != (short)stAdjustment.ssDefringeGreenHue)
                {
                    // If the UI hue is fractional, the cast truncates toward zero, so 30.9 gives
                    // 30 and -30.9 gives -30. The comparison uses the same cast, so 30.2 and 30.8
                    // both count as 30.
                    clAdjustment.ssDefringeGreenHue = (short)stAdjustment.ssDefringeGreenHue;
                    // Marks the green hue only after it is stored.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_GREEN_HUE);
                }
            }
            //グリーン範囲
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenRange, clsDllCapability.srDefringeGreenRangeStep);
            // The green range is a rational with its own step. It is independent of the green hue
            // gate just above.
            if (clsDllCapability.srDefringeGreenRangeStep.slNum != 0)
            {
                if (clAdjustment.srDefringeGreenRange.slDen != srResultTemp.slDen
                    || clAdjustment.srDefringeGreenRange.slNum != srResultTemp.slNum)
                {
                    // Writes the green range.
                    clAdjustment.srDefringeGreenRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenRange, clsDllCapability.srDefringeGreenRangeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_GREEN_RANGE);
                }
            }
            //グリーンファジィネス
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenFuzziness, clsDllCapability.srDefringeGreenFuzzinessStep);
            // Green fuzziness is gated by srDefringeGreenFuzzinessStep.
            if (clsDllCapability.srDefringeGreenFuzzinessStep.slNum != 0)
            {
                if (clAdjustment.srDefringeGreenFuzziness.slDen != srResultTemp.slDen
                    || clAdjustment.srDefringeGreenFuzziness.slNum != srResultTemp.slNum)
                {
                    // Stores the green fuzziness rational.
                    clAdjustment.srDefringeGreenFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeGreenFuzziness, clsDllCapability.srDefringeGreenFuzzinessStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_GREEN_FUZZINESS);
                }
            }
            //マゼンタ色相
            if (clsDllCapability.ssDefringeMagentaHueStep != 0)
            {
                // The magenta hue is gated by a short step, and only zero versus nonzero matters
                // here. Negative steps count as supported.
                if (clAdjustment.ssDefringeMagentaHue != (short)stAdjustment.ssDefringeMagentaHue)
                {
                    // Uses the same truncating short cast as the comparison above.
                    clAdjustment.ssDefringeMagentaHue = (short)stAdjustment.ssDefringeMagentaHue;
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_MAGENTA_HUE);
                }
            }
            //マゼンタ範囲
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaRange, clsDllCapability.srDefringeMagentaRangeStep);
            // The magenta range mirrors the green range, with its own step and mark.
            if (clsDllCapability.srDefringeMagentaRangeStep.slNum != 0)
            {
                if (clAdjustment.srDefringeMagentaRange.slDen != srResultTemp.slDen
                    || clAdjustment.srDefringeMagentaRange.slNum != srResultTemp.slNum)
                {
                    // Writes the magenta range.
                    clAdjustment.srDefringeMagentaRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaRange, clsDllCapability.srDefringeMagentaRangeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_MAGENTA_RANGE);
                }
            }
            //マゼンタファジィネス
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaFuzziness, clsDllCapability.srDefringeMagentaFuzzinessStep);
            // Magenta fuzziness closes the defringe group.
            if (clsDllCapability.srDefringeMagentaFuzzinessStep.slNum != 0)
            {
                if (clAdjustment.srDefringeMagentaFuzziness.slDen != srResultTemp.slDen
                    || clAdjustment.srDefringeMagentaFuzziness.slNum != srResultTemp.slNum)
                {
                    // Stores the magenta fuzziness rational.
                    clAdjustment.srDefringeMagentaFuzziness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDefringeMagentaFuzziness, clsDllCapability.srDefringeMagentaFuzzinessStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DEFRINGE_MAGENTA_FUZZINESS);
                }
            }
            //色の加減レッド
            if (clsDllCapability.usColorMixingRedMax != clsDllCapability.usColorMixingRedMin)
            {
                // Uses the same 32768 scaling as the color gains, for example 0.25 -> 8192.
                if (clAdjustment.usColorMixingRed != ((ushort)(stAdjustment.usColorMixingRed * 32768)))
                {
                    // Repeats the scaled expression from the comparison, so for 0.5 both sides use
                    // 16384, and a second call with 0.5 finds a match.
                    clAdjustment.usColorMixingRed = (ushort)(stAdjustment.usColorMixingRed * 32768);
                    // Marks FIELD_COLOR_MIXING_RED.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MIXING_RED);
                }
            }
            //色の加減グリーン
            if (clsDllCapability.usColorMixingGreenMax != clsDllCapability.usColorMixingGreenMin)
            {
                // Green mixing is gated by its own max and min. A UI value of 0.625 scales to
                // 20480.
                if (clAdjustment.usColorMixingGreen != (ushort)(stAdjustment.usColorMixingGreen * 32768))
                {
                    // Stores the scaled green mixing value.
                    clAdjustment.usColorMixingGreen = (ushort)(stAdjustment.usColorMixingGreen * 32768);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MIXING_GREEN);
                }
            }
            //色の加減ブルー
            if (clsDllCapability.usColorMixingBlueMax != clsDllCapability.usColorMixingBlueMin)
            {
                // Blue mixing follows the same range gate and 32768 scaling, for example 0.0625 ->
                // 2048.
                if (clAdjustment.usColorMixingBlue != (ushort)(stAdjustment.usColorMixingBlue * 32768))
                {
                    // Writes the scaled blue mixing value.
                    clAdjustment.usColorMixingBlue = (ushort)(stAdjustment.usColorMixingBlue * 32768);
                    // Marks FIELD_COLOR_MIXING_BLUE.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MIXING_BLUE);
                }
            }

            //フィルムグレインスイッチ
            if (clsDllCapability.bFilmGrainSwitch)
            {
                // The UI switch is a number and the stored switch is a bool. The test fires
                // whenever the number does not match the bool's 1/0 form.
                if ((clAdjustment.bFilmGrainSwitch == true && stAdjustment.usFilmGrainSwitch != 1)
                    || (clAdjustment.bFilmGrainSwitch == false && stAdjustment.usFilmGrainSwitch != 0))
                {
                    // Only exactly 1 turns the switch on. Any other number, such as 2, turns it
                    // off.
                    if (stAdjustment.usFilmGrainSwitch == 1)
                    {
                        // Reached only for a UI value of exactly 1.
                        clAdjustment.bFilmGrainSwitch = true;
                    }
                    else
                    {
                        // Reached for 0 and for any other non-1 UI value that passed the test
                        // above.
                        clAdjustment.bFilmGrainSwitch = false;
                    }
                    // The mark is set once after either branch, so turning the switch on and
                    // turning it off are marked the same way.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_FILM_GRAIN_SWITCH);
                }
            }
            //フィルムグレインサイズ
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainSize, clsDllCapability.srFilmGrainSizeStep);
            // Grain size is copied whenever its step numerator is nonzero. It does not wait for
            // the film grain switch to be on.
            if (clsDllCapability.srFilmGrainSizeStep.slNum != 0)
            {
                if (clAdjustment.srFilmGrainSize.slDen != srResultTemp.slDen
                    || clAdjustment.srFilmGrainSize.slNum != srResultTemp.slNum)
                {
                    // Stores the grain size rational.
                    clAdjustment.srFilmGrainSize = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainSize, clsDllCapability.srFilmGrainSizeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_FILM_GRAIN_SIZE);
                }
            }
            //フィルムグレインラフネス
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainRoughness, clsDllCapability.srFilmGrainRoughnessStep);
            // Grain roughness is gated by its own step, independent of grain size.
            if (clsDllCapability.srFilmGrainRoughnessStep.slNum != 0)
            {
                if (clAdjustment.srFilmGrainRoughness.slDen != srResultTemp.slDen
                    || clAdjustment.srFilmGrainRoughness.slNum != srResultTemp.slNum)
                {
                    // Writes the grain roughness.
                    clAdjustment.srFilmGrainRoughness = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srFilmGrainRoughness, clsDllCapability.srFilmGrainRoughnessStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_FILM_GRAIN_ROUGHNESS);
                }
            }
            //周辺光量落ち補正スイッチ
            if (clsDllCapability.bVignettingEffectSwitch)
            {
                // Trace: with the switch stored true and a UI value of 1, the block is skipped.
                // Stored true with UI 0 enters, stores false and marks. Stored false with UI 1
                // enters, stores true and marks.
                if ((clAdjustment.bVignettingEffectSwitch == true && stAdjustment.usVignettingEffectSwitch != 1)
                    || (clAdjustment.bVignettingEffectSwitch == false && stAdjustment.usVignettingEffectSwitch != 0))
                {
                    // Only exactly 1 turns vignetting effect on.
                    if (stAdjustment.usVignettingEffectSwitch == 1)
                    {
                        clAdjustment.bVignettingEffectSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bVignettingEffectSwitch = false;
                    }
                    // Marks FIELD_VIGNETTING_EFFECT_SWITCH after either assignment.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_EFFECT_SWITCH);
                }
            }
            //周辺光量落ち補正中間点
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectMidpoint, clsDllCapability.srVignettingEffectMidpointStep);
            // The vignetting effect midpoint is handled regardless of the switch state set above.
            if (clsDllCapability.srVignettingEffectMidpointStep.slNum != 0)
            {
                if (clAdjustment.srVignettingEffectMidpoint.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingEffectMidpoint.slNum != srResultTemp.slNum)
                {
                    // Stores the midpoint rational.
                    clAdjustment.srVignettingEffectMidpoint = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectMidpoint, clsDllCapability.srVignettingEffectMidpointStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_EFFECT_MIDPOINT);
                }
            }
            //周辺光量落ち補正量
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectAmount, clsDllCapability.srVignettingEffectAmountStep);
            // The vignetting effect amount has its own step, separate from the manual vignetting
            // amounts handled later.
            if (clsDllCapability.srVignettingEffectAmountStep.slNum != 0)
            {
                if (clAdjustment.srVignettingEffectAmount.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingEffectAmount.slNum != srResultTemp.slNum)
                {
                    // Writes the vignetting effect amount.
                    clAdjustment.srVignettingEffectAmount = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingEffectAmount, clsDllCapability.srVignettingEffectAmountStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_EFFECT_AMOUNT);
                }
            }

            //モノクロームレッド
            if (clsDllCapability.usMonochromeToneRedMax != clsDllCapability.usMonochromeToneRedMin)
            {
                // Monochrome tone channels also use the 32768 scaling, so 1.5 -> 49152.
                if (clAdjustment.usMonochromeToneRed != ((ushort)(stAdjustment.usMonochromeToneRed * 32768)))
                {
                    // Monochrome tone red is gated by its own max and min, which are separate from
                    // the color gain and mixing ranges.
                    clAdjustment.usMonochromeToneRed = (ushort)(stAdjustment.usMonochromeToneRed * 32768);
                    // Marks FIELD_MONOCHROME_TONE_RED.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_TONE_RED);
                }
            }
            //モノクロームグリーン
            if (clsDllCapability.usMonochromeToneGreenMax != clsDllCapability.usMonochromeToneGreenMin)
            {
                // Example: 0.375 scales to 12288. The stored value is compared against that
                // truncated product.
                if (clAdjustment.usMonochromeToneGreen != (ushort)(stAdjustment.usMonochromeToneGreen * 32768))
                {
                    // Stores the scaled monochrome tone green.
                    clAdjustment.usMonochromeToneGreen = (ushort)(stAdjustment.usMonochromeToneGreen * 32768);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_TONE_GREEN);
                }
            }
            //モノクロームブルー
            if (clsDllCapability.usMonochromeToneBlueMax != clsDllCapability.usMonochromeToneBlueMin)
            {
                // Monochrome tone blue uses the same 32768 scaling with its own range gate.
                if (clAdjustment.usMonochromeToneBlue != (ushort)(stAdjustment.usMonochromeToneBlue * 32768))
                {
                    // Writes the scaled monochrome tone blue.
                    clAdjustment.usMonochromeToneBlue = (ushort)(stAdjustment.usMonochromeToneBlue * 32768);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_TONE_BLUE);
                }
            }
            //オペレーションFineMonochromeエフェクト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srMonochromeToneEffectSliderStep);
            if (clsDllCapability.srMonochromeToneEffectSliderStep.slNum != 0)
            {
                if (clAdjustment.srColorModeEffectSlider.slDen != srResultTemp.slDen
                    || clAdjustment.srColorModeEffectSlider.slNum != srResultTemp.slNum)
                {
                    clAdjustment.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorModeEffectSlider, clsDllCapability.srMonochromeToneEffectSliderStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_MODE_EFFECT_SLIDER);
                }
            }
            //オペレーションMonochromeトーン
            if (clsDllCapability.usMonochromeTonePreset != 0)
            {
                // The monochrome tone preset uses the same nonzero gate and ushort-to-enum cast as
                // the other presets, storing into eMonochromeTonePreset.
                if (clAdjustment.eMonochromeTonePreset != (enMonochromeTorningPreset)(ushort)stAdjustment.eMonochromeTonePreset)
                {
                    // Writes the narrowed monochrome tone preset.
                    clAdjustment.eMonochromeTonePreset = (enMonochromeTorningPreset)(ushort)stAdjustment.eMonochromeTonePreset;
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_TONE_PRESET);
                }
            }
            //ホワイトバランス色温度
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srWhiteBalanceTemperature, clsDllCapability.srWhiteBalanceTemperatureStep);
            // The white balance temperature is handled after the preset, so a preset change and a
            // temperature change can both be marked in one call.
            if (clsDllCapability.srWhiteBalanceTemperatureStep.slNum != 0)
            {
                // Trace: a stored temperature of 5500/1 and a conversion result of 6500/1 differ
                // in the numerator, so the block stores 6500/1 and marks
                // FIELD_WHITE_BALANCE_TEMPERATURE.
                if (clAdjustment.srWhiteBalanceTemperature.slDen != srResultTemp.slDen
                    || clAdjustment.srWhiteBalanceTemperature.slNum != srResultTemp.slNum)
                {
                    // Stores the temperature converted with srWhiteBalanceTemperatureStep.
                    clAdjustment.srWhiteBalanceTemperature = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srWhiteBalanceTemperature, clsDllCapability.srWhiteBalanceTemperatureStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_WHITE_BALANCE_TEMPERATURE);
                }
            }
            //トリミングポイント
            if (((ushort)Math.Round(stAdjustment.usTrimmingLeft) != clAdjustment.usTrimmingLeft)
                || ((ushort)Math.Round(stAdjustment.usTrimmingTop) != clAdjustment.usTrimmingTop)
                || ((ushort)Math.Round(stAdjustment.usTrimmingRight) != clAdjustment.usTrimmingRight)
                || ((ushort)Math.Round(stAdjustment.usTrimmingBottom) != clAdjustment.usTrimmingBottom))
            {
                // All four edges are written together even if only one changed. The stored
                // rectangle therefore always comes from a single UI state.
                clAdjustment.usTrimmingLeft = (ushort)Math.Round(stAdjustment.usTrimmingLeft);
                // Math.Round without a mode rounds halves to the nearest even number, so 10.5
                // gives 10, 11.5 gives 12 and 10.6 gives 11. The comparison uses the same
                // rounding, so 10.4 and 10.5 both match a stored 10.
                clAdjustment.usTrimmingTop = (ushort)Math.Round(stAdjustment.usTrimmingTop);
                // Rounds and narrows the right edge exactly as the comparison did.
                clAdjustment.usTrimmingRight = (ushort)Math.Round(stAdjustment.usTrimmingRight);
                // A negative UI edge rounds to a negative number, which does not fit in a ushort.
                clAdjustment.usTrimmingBottom = (ushort)Math.Round(stAdjustment.usTrimmingBottom);
                // The aspect ratio is copied only inside this block. A change to the aspect ratio
                // alone, with the same edges, is not stored here.
                clAdjustment.eAspectRatio = (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatioEnum;
                // All four trimming fields are marked present together, matching the four values
                // written above.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TRIMMING_POINT_LEFT);
                // All four edge marks are set even if only one edge moved.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TRIMMING_POINT_TOP);
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TRIMMING_POINT_RIGHT);
                // Marks the bottom edge, completing the four trimming marks.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TRIMMING_POINT_BOTTOM);
            }
            //高感度補正スイッチ:カラー用
            if (clsDllCapability.bColorHPCorrectionSwitch)
            {
                // This uses the same on/off rule as the other switches: only 1 is on.
                if ((clAdjustment.bColorHPCorrectionSwitch == true && stAdjustment.bColorHPCorrectionSwitch != 1)
                    || (clAdjustment.bColorHPCorrectionSwitch == false && stAdjustment.bColorHPCorrectionSwitch != 0))
                {
                    // Only exactly 1 turns color high-sensitivity correction on.
                    if (stAdjustment.bColorHPCorrectionSwitch == 1)
                    {
                        clAdjustment.bColorHPCorrectionSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bColorHPCorrectionSwitch = false;
                    }
                    // Marks FIELD_COLOR_HP_CORRECTION_SWITCH after either assignment.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_HP_CORRECTION_SWITCH);
                }
            }
            // The color high-sensitivity correction level is converted with its own step and
            // handled whatever the switch above holds. Turning the switch off does not stop the
            // level from being copied.
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorHPCorrectionLevel, clsDllCapability.srColorHPCorrectionLevelStep);
            // The level gate checks only srColorHPCorrectionLevelStep, not
            // bColorHPCorrectionSwitch.
            if (clsDllCapability.srColorHPCorrectionLevelStep.slNum != 0)
            {
                if (clAdjustment.srColorHPCorrectionLevel.slDen != srResultTemp.slDen
                    || clAdjustment.srColorHPCorrectionLevel.slNum != srResultTemp.slNum)
                {
                    // Stores the color correction level.
                    clAdjustment.srColorHPCorrectionLevel = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srColorHPCorrectionLevel, clsDllCapability.srColorHPCorrectionLevelStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_COLOR_HP_CORRECTION_LEVEL);
                }
            }
            //高感度補正スイッチ:モノクローム用
            if (clsDllCapability.bMonochromeHPCorrectionSwitch)
            {
                // The monochrome high-sensitivity switch is gated by bMonochromeHPCorrectionSwitch
                // in the capability data, separately from the color switch.
                if ((clAdjustment.bMonochromeHPCorrectionSwitch == true && stAdjustment.bMonochromeHPCorrectionSwitch != 1)
                    || (clAdjustment.bMonochromeHPCorrectionSwitch == false && stAdjustment.bMonochromeHPCorrectionSwitch != 0))
                {
                    // Only exactly 1 turns the monochrome correction on.
                    if (stAdjustment.bMonochromeHPCorrectionSwitch == 1)
                    {
                        clAdjustment.bMonochromeHPCorrectionSwitch = true;
                    }
                    else
                    {
                        clAdjustment.bMonochromeHPCorrectionSwitch = false;
                    }
                    // Marks FIELD_MONOCHROME_HP_CORRECTION_SWITCH.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_HP_CORRECTION_SWITCH);
                }
            }
            // The monochrome correction level is handled independently of the monochrome switch
            // state.
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srMonochromeHPCorrectionLevel, clsDllCapability.srMonochromeHPCorrectionLevelStep);
            if (clsDllCapability.srMonochromeHPCorrectionLevelStep.slNum != 0)
            {
                if (clAdjustment.srMonochromeHPCorrectionLevel.slDen != srResultTemp.slDen
                    || clAdjustment.srMonochromeHPCorrectionLevel.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome correction level.
                    clAdjustment.srMonochromeHPCorrectionLevel = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srMonochromeHPCorrectionLevel, clsDllCapability.srMonochromeHPCorrectionLevelStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_MONOCHROME_HP_CORRECTION_LEVEL);
                }
            }
            //DeepColorCorrection
            if (clsDllCapability.usGCRemovalColorMax != 0)
            {
                // The test fires only when the stored value is 0 or 1 and the UI value differs
                // from it. For example, stored 0 with UI 1 enters and stores 1, while a stored
                // value of 2 skips the block whatever the UI holds.
                if ((clAdjustment.usGCRemovalColor == 1 && stAdjustment.usGCRemovalColor != 1)
                    || (clAdjustment.usGCRemovalColor == 0 && stAdjustment.usGCRemovalColor != 0))
                {
                        // The UI value is narrowed to ushort without scaling, so it is stored as a
                        // raw number.
                        clAdjustment.usGCRemovalColor = (ushort)stAdjustment.usGCRemovalColor;
                    // Marks the field through its E_FIELD_CONSTANT member as spelled.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_GC_REMVOVAL_COLOR);
                }
            }
            //トーンカーブエディターシャドー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowCurve, clsDllCapability.srShadowCurveStep);
            // Each tone curve point is its own rational setting with its own step. Each is gated
            // and marked on its own.
            if (clsDllCapability.srShadowCurveStep.slNum != 0)
            {
                // Trace: a stored shadow curve of 0/1 and a conversion result of 10/1 differ, so
                // the block stores 10/1 and marks FIELD_SHADOW_CURVE.
                if (clAdjustment.srShadowCurve.slDen != srResultTemp.slDen
                    || clAdjustment.srShadowCurve.slNum != srResultTemp.slNum)
                {
                    // Writes the color shadow curve point.
                    clAdjustment.srShadowCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadowCurve, clsDllCapability.srShadowCurveStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADOW_CURVE);
                }
            }
            //トーンカーブエディターダーク
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDarkCurve, clsDllCapability.srDarkCurveStep);
            // The dark curve point is gated by srDarkCurveStep alone.
            if (clsDllCapability.srDarkCurveStep.slNum != 0)
            {
                if (clAdjustment.srDarkCurve.slDen != srResultTemp.slDen
                    || clAdjustment.srDarkCurve.slNum != srResultTemp.slNum)
                {
                    // Stores the dark curve point.
                    clAdjustment.srDarkCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDarkCurve, clsDllCapability.srDarkCurveStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DARK_CURVE);
                }
            }
            //トーンカーブエディターライト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLightCurve, clsDllCapability.srLightCurveStep);
            // The light curve point is gated and marked independently of the dark and highlight
            // points.
            if (clsDllCapability.srLightCurveStep.slNum != 0)
            {
                if (clAdjustment.srLightCurve.slDen != srResultTemp.slDen
                    || clAdjustment.srLightCurve.slNum != srResultTemp.slNum)
                {
                    // Writes the light curve point.
                    clAdjustment.srLightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srLightCurve, clsDllCapability.srLightCurveStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_LIGHT_CURVE);
                }
            }
            //トーンカーブエディターハイライト
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCurve, clsDllCapability.srHighlightCurveStep);
            // The highlight curve point closes the color tone curve group.
            if (clsDllCapability.srHighlightCurveStep.slNum != 0)
            {
                if (clAdjustment.srHighlightCurve.slDen != srResultTemp.slDen
                    || clAdjustment.srHighlightCurve.slNum != srResultTemp.slNum)
                {
                    // Stores the highlight curve point.
                    clAdjustment.srHighlightCurve = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srHighlightCurve, clsDllCapability.srHighlightCurveStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_HIGHLIGHT_CURVE);
                }
            }
            //トーンカーブエディターハイライトモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorHighlightMonochrome, clsDllCapability.srToneCurveEditorHighlightMonochromeStep);
            // Monochrome curve points run from highlight down to shadow, the reverse of the color
            // order. Each uses its own step and mark.
            if (clsDllCapability.srToneCurveEditorHighlightMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srToneCurveEditorHighlightMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srToneCurveEditorHighlightMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome highlight curve point.
                    clAdjustment.srToneCurveEditorHighlightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorHighlightMonochrome, clsDllCapability.srToneCurveEditorHighlightMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_HIGHLIGHT_MONOCHROME);
                }
            }
            //トーンカーブエディターライトモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorLightMonochrome, clsDllCapability.srToneCurveEditorLightMonochromeStep);
            // The monochrome light curve point is gated by its own step.
            if (clsDllCapability.srToneCurveEditorLightMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srToneCurveEditorLightMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srToneCurveEditorLightMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome light curve point.
                    clAdjustment.srToneCurveEditorLightMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorLightMonochrome, clsDllCapability.srToneCurveEditorLightMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_LIGHT_MONOCHROME);
                }
            }

            //トーンカーブエディターダークモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorDarkMonochrome, clsDllCapability.srToneCurveEditorDarkMonochromeStep);
            // The monochrome dark curve point.
            if (clsDllCapability.srToneCurveEditorDarkMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srToneCurveEditorDarkMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srToneCurveEditorDarkMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome dark curve point.
                    clAdjustment.srToneCurveEditorDarkMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorDarkMonochrome, clsDllCapability.srToneCurveEditorDarkMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_DARK_MONOCHROME);
                }
            }

            //トーンカーブエディターシャドーモノクローム
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorShadowMonochrome, clsDllCapability.srToneCurveEditorShadowMonochromeStep);
            // The monochrome shadow curve point is the last tone curve point.
            if (clsDllCapability.srToneCurveEditorShadowMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srToneCurveEditorShadowMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srToneCurveEditorShadowMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome shadow curve point.
                    clAdjustment.srToneCurveEditorShadowMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srToneCurveEditorShadowMonochrome, clsDllCapability.srToneCurveEditorShadowMonochromeStep);
                    // This mark is distinct from FIELD_SHADOW_CURVE used for the color shadow
                    // point.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_SMAHDOW_MONOCHROME);
                }
            }

            //トーンカーブエディターカラー用文字列
            if (clsDllCapability.usToneCurveEditorStringColor != 0)
            {
                // The color and monochrome tone curve presets share the enTornCurveEditorPreset
                // type but are gated, compared and marked separately.
                if (clAdjustment.eToneCurveEditorStringColor != (enTornCurveEditorPreset)(ushort)stAdjustment.eToneurveEditorStringColor)
                {
                    // Stores the narrowed color tone curve preset.
                    clAdjustment.eToneCurveEditorStringColor = (enTornCurveEditorPreset)(ushort)stAdjustment.eToneurveEditorStringColor;
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_STRING_COLOR);
                }
            }
            //トーンカーブエディターモノクローム用文字列
            if (clsDllCapability.usToneurveEditorStringMonochrome != 0)
            {
                // The monochrome preset has its own capability value and comparison.
                if (clAdjustment.eToneurveEditorStringMonochrome != (enTornCurveEditorPreset)(ushort)stAdjustment.eToneurveEditorStringMonochrome)
                {
                    // Writes the narrowed monochrome tone curve preset.
                    clAdjustment.eToneurveEditorStringMonochrome = (enTornCurveEditorPreset)(ushort)stAdjustment.eToneurveEditorStringMonochrome;
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TONE_CURVE_EDITOR_STRING_MONOCHROME);
                }
            }
            //シェーディング補正スイッチ:カラー
            if (clsDllCapability.bShadingCorrectionSwitchColor)
            {
                // This uses the same on/off rule: only 1 is on, and any other value is stored as
                // off.
                if ((clAdjustment.bShadingCorrectionSwitchColor == true && stAdjustment.bShadingCorrectionSwitchColor != 1)
                    || (clAdjustment.bShadingCorrectionSwitchColor == false && stAdjustment.bShadingCorrectionSwitchColor != 0))
                {
                    // Only exactly 1 turns color shading correction on.
                    if (stAdjustment.bShadingCorrectionSwitchColor == 1)
                    {
                        clAdjustment.bShadingCorrectionSwitchColor = true;
                    }
                    else
                    {
                        clAdjustment.bShadingCorrectionSwitchColor = false;
                    }
                    // Marks FIELD_SHADING_CORRECTION_SWITCH_COLOR after either assignment.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_SWITCH_COLOR);
                }
            }
            //シェーディング補正スイッチ:モノクローム
            if (clsDllCapability.bShadingCorrectionSwitchMonochrome)
            {
                // The monochrome shading switch is gated by its own capability bool.
                if ((clAdjustment.bShadingCorrectionSwitchMonochrome == true && stAdjustment.bShadingCorrectionSwitchMonochrome != 1)
                    || (clAdjustment.bShadingCorrectionSwitchMonochrome == false && stAdjustment.bShadingCorrectionSwitchMonochrome != 0))
                {
                    // Only exactly 1 turns monochrome shading correction on.
                    if (stAdjustment.bShadingCorrectionSwitchMonochrome == 1)
                    {
                        clAdjustment.bShadingCorrectionSwitchMonochrome = true;
                    }
                    else
                    {
                        clAdjustment.bShadingCorrectionSwitchMonochrome = false;
                    }
                    // Marks FIELD_SHADING_CORRECTION_SWITCH_MONOCHROME.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_SWITCH_MONOCHROME);
                }
            }
            //カラーレッド
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedColor, clsDllCapability.srShadingCorrectionRedColorStep);
            // Each shading channel is its own rational setting. Color and monochrome are checked
            // separately.
            if (clsDllCapability.srShadingCorrectionRedColorStep.slNum != 0)
            {
                // The shading channels are copied whenever their steps allow it, independently of
                // the shading switches above.
                if (clAdjustment.srShadingCorrectionRedColor.slDen != srResultTemp.slDen
                    || clAdjustment.srShadingCorrectionRedColor.slNum != srResultTemp.slNum)
                {
                    // Stores the color red shading channel.
                    clAdjustment.srShadingCorrectionRedColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedColor, clsDllCapability.srShadingCorrectionRedColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_RED_COLOR);
                }
            }
            //カラーブルー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueColor, clsDllCapability.srShadingCorrectionBlueColorStep);
            // The color blue shading channel is gated by its own step.
            if (clsDllCapability.srShadingCorrectionBlueColorStep.slNum != 0)
            {
                if (clAdjustment.srShadingCorrectionBlueColor.slDen != srResultTemp.slDen
                    || clAdjustment.srShadingCorrectionBlueColor.slNum != srResultTemp.slNum)
                {
                    // Writes the color blue shading channel.
                    clAdjustment.srShadingCorrectionBlueColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueColor, clsDllCapability.srShadingCorrectionBlueColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_BLUE_COLOR);
                }
            }
            //モノクロームレッド
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedMonochrome, clsDllCapability.srShadingCorrectionRedMonochromeStep);
            // The monochrome red shading channel, separate from the color red channel.
            if (clsDllCapability.srShadingCorrectionRedMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srShadingCorrectionRedMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srShadingCorrectionRedMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome red shading channel.
                    clAdjustment.srShadingCorrectionRedMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionRedMonochrome, clsDllCapability.srShadingCorrectionRedMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_RED_MONOCHROME);
                }
            }
            //モノクロームブルー
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueMonochrome, clsDllCapability.srShadingCorrectionBlueMonochromeStep);
            // The monochrome blue shading channel closes the shading group.
            if (clsDllCapability.srShadingCorrectionBlueMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srShadingCorrectionBlueMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srShadingCorrectionBlueMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome blue shading channel.
                    clAdjustment.srShadingCorrectionBlueMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srShadingCorrectionBlueMonochrome, clsDllCapability.srShadingCorrectionBlueMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_SHADING_CORRECTION_BLUE_MONOCHROME);
                }
            }
            //周辺光量落ち補正プロファイルスイッチ:カラー
            if (clsDllCapability.bVignettingProfileSwitchColor)
            {
                // The vignetting profile switch follows the bool rule. Only 1 turns it on.
                if ((clAdjustment.bVignettingProfileSwitchColor == true && stAdjustment.bVignettingProfileSwitchColor != 1)
                    || (clAdjustment.bVignettingProfileSwitchColor == false && stAdjustment.bVignettingProfileSwitchColor != 0))
                {
                    // Only exactly 1 turns the color vignetting profile on.
                    if (stAdjustment.bVignettingProfileSwitchColor == 1)
                    {
                        clAdjustment.bVignettingProfileSwitchColor = true;
                    }
                    else
                    {
                        clAdjustment.bVignettingProfileSwitchColor = false;
                    }
                    // Marks FIELD_VIGNETTING_SWITCH_COLOR.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_SWITCH_COLOR);
                }
            }
            //Color範囲調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusColor, clsDllCapability.srVignettingManualRadiusColorStep);
            // The color manual radius is handled after the profile switch but does not depend on
            // it. It is copied whenever its step is nonzero and the value changed.
            if (clsDllCapability.srVignettingManualRadiusColorStep.slNum != 0)
            {
                if (clAdjustment.srVignettingManualRadiusColor.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingManualRadiusColor.slNum != srResultTemp.slNum)
                {
                    // Stores the color manual radius.
                    clAdjustment.srVignettingManualRadiusColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusColor, clsDllCapability.srVignettingManualRadiusColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_RADIUS_COLOR);
                }
            }
            //Color量調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountColor, clsDllCapability.srVignettingManualAmountColorStep);
            // The color manual amount is gated by its own step.
            if (clsDllCapability.srVignettingManualAmountColorStep.slNum != 0)
            {
                if (clAdjustment.srVignettingManualAmountColor.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingManualAmountColor.slNum != srResultTemp.slNum)
                {
                    // Writes the color manual amount.
                    clAdjustment.srVignettingManualAmountColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountColor, clsDllCapability.srVignettingManualAmountColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_AMOUNT_COLOR);
                }
            }
            //周辺光量落ち補正プロファイルスイッチ:モノクローム
            if (clsDllCapability.bVignettingProfileSwitchMonochrome)
            {
                // The monochrome vignetting profile switch follows the bool rule with its own
                // capability flag.
                if ((clAdjustment.bVignettingProfileSwitchMonochrome == true && stAdjustment.bVignettingProfileSwitchMonochrome != 1)
                    || (clAdjustment.bVignettingProfileSwitchMonochrome == false && stAdjustment.bVignettingProfileSwitchMonochrome != 0))
                {
                    // Only exactly 1 turns the monochrome vignetting profile on.
                    if (stAdjustment.bVignettingProfileSwitchMonochrome == 1)
                    {
                        clAdjustment.bVignettingProfileSwitchMonochrome = true;
                    }
                    else
                    {
                        clAdjustment.bVignettingProfileSwitchMonochrome = false;
                    }
                    // Marks FIELD_VIGNETTING_SWITCH_MONOCHROME.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_SWITCH_MONOCHROME);
                }
            }
            //Monochrome範囲調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusMonochrome, clsDllCapability.srVignettingManualRadiusMonochromeStep);
            // The monochrome manual radius is independent of the monochrome profile switch.
            if (clsDllCapability.srVignettingManualRadiusMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srVignettingManualRadiusMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingManualRadiusMonochrome.slNum != srResultTemp.slNum)
                {
                    // Stores the monochrome manual radius.
                    clAdjustment.srVignettingManualRadiusMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualRadiusMonochrome, clsDllCapability.srVignettingManualRadiusMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_RADIUS_MONOCHROME);
                }
            }
            //Monochrome量調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountMonochrome, clsDllCapability.srVignettingManualAmountMonochromeStep);
            // The monochrome manual amount is gated by its own step.
            if (clsDllCapability.srVignettingManualAmountMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srVignettingManualAmountMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srVignettingManualAmountMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome manual amount.
                    clAdjustment.srVignettingManualAmountMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srVignettingManualAmountMonochrome, clsDllCapability.srVignettingManualAmountMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_VIGNETTING_AMOUNT_MONOCHROME);
                }
            }
            //周辺歪み補正プロファイルスイッチ:カラー
            if (clsDllCapability.bDistortionProfileSwitchColor)
            {
                // The distortion profile switch follows the bool rule. Only 1 turns it on.
                if ((clAdjustment.bDistortionProfileSwitchColor == true && stAdjustment.bDistortionProfileSwitchColor != 1)
                    || (clAdjustment.bDistortionProfileSwitchColor == false && stAdjustment.bDistortionProfileSwitchColor != 0))
                {
                    // Only exactly 1 turns the color distortion profile on.
                    if (stAdjustment.bDistortionProfileSwitchColor == 1)
                    {
                        clAdjustment.bDistortionProfileSwitchColor = true;
                    }
                    else
                    {
                        clAdjustment.bDistortionProfileSwitchColor = false;
                    }
                    // Marks FIELD_DISTORTION_PROFILE_SWITCH_COLOR.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DISTORTION_PROFILE_SWITCH_COLOR);
                }
            }
            //Color量調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlColor, clsDllCapability.srDistortionProfileControlColorStep);
            // The color distortion control is copied whatever bDistortionProfileSwitchColor holds.
            // Only its own step gates it.
            if (clsDllCapability.srDistortionProfileControlColorStep.slNum != 0)
            {
                if (clAdjustment.srDistortionProfileControlColor.slDen != srResultTemp.slDen
                    || clAdjustment.srDistortionProfileControlColor.slNum != srResultTemp.slNum)
                {
                    // Stores the color distortion control.
                    clAdjustment.srDistortionProfileControlColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlColor, clsDllCapability.srDistortionProfileControlColorStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DISTORTION_PROFILE_CONTROL_COLOR);
                }
            }
            //周辺歪み補正プロファイルスイッチ:モノクローム
            if (clsDllCapability.bDistortionProfileSwitchMonochrome)
            {
                // The monochrome distortion switch follows the bool rule with its own capability
                // flag.
                if ((clAdjustment.bDistortionProfileSwitchMonochrome == true && stAdjustment.bDistortionProfileSwitchMonochrome != 1)
                    || (clAdjustment.bDistortionProfileSwitchMonochrome == false && stAdjustment.bDistortionProfileSwitchMonochrome != 0))
                {
                    // Only exactly 1 turns the monochrome distortion profile on.
                    if (stAdjustment.bDistortionProfileSwitchMonochrome == 1)
                    {
                        clAdjustment.bDistortionProfileSwitchMonochrome = true;
                    }
                    else
                    {
                        clAdjustment.bDistortionProfileSwitchMonochrome = false;
                    }
                    // Marks FIELD_DISTORTION_PROFILE_SWITCH_MONOCHROME.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DISTORTION_PROFILE_SWITCH_MONOCHROME);
                }
            }
            //Monochrome量調整
            srResultTemp = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlMonochrome, clsDllCapability.srDistortionProfileControlMonochromeStep);
            // The monochrome distortion control is gated by its own step, independently of the
            // switch above.
            if (clsDllCapability.srDistortionProfileControlMonochromeStep.slNum != 0)
            {
                if (clAdjustment.srDistortionProfileControlMonochrome.slDen != srResultTemp.slDen
                    || clAdjustment.srDistortionProfileControlMonochrome.slNum != srResultTemp.slNum)
                {
                    // Writes the monochrome distortion control.
                    clAdjustment.srDistortionProfileControlMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stAdjustment.srDistortionProfileControlMonochrome, clsDllCapability.srDistortionProfileControlMonochromeStep);
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DISTORTION_PROFILE_CONTROL_MONOCHROME);
                }
            }
            //回折補正スイッチ:カラー用
            if (clsDllCapability.bDiffractionSwitchColor)
            {
                // The diffraction switch for color follows the bool rule. Only 1 turns it on.
                if ((clAdjustment.bDiffractionSwitchColor == true && stAdjustment.bDiffractionSwitchColor != 1)
                    || (clAdjustment.bDiffractionSwitchColor == false && stAdjustment.bDiffractionSwitchColor != 0))
                {
                    // Only exactly 1 turns color diffraction correction on.
                    if (stAdjustment.bDiffractionSwitchColor == 1)
                    {
                        clAdjustment.bDiffractionSwitchColor = true;
                    }
                    else
                    {
                        clAdjustment.bDiffractionSwitchColor = false;
                    }
                    // Marks FIELD_DIFFRACTION_SWITCH_COLOR.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DIFFRACTION_SWITCH_COLOR);
                }
            }
            //回折補正スイッチ:モノクローム用
            if (clsDllCapability.bDiffractionSwitchMonochrome)
            {
                // The diffraction switch for monochrome follows the bool rule. Only 1 turns it on.
                if ((clAdjustment.bDiffractionSwitchMonochrome == true && stAdjustment.bDiffractionSwitchMonochrome != 1)
                    || (clAdjustment.bDiffractionSwitchMonochrome == false && stAdjustment.bDiffractionSwitchMonochrome != 0))
                {
                    // Only exactly 1 turns monochrome diffraction correction on.
                    if (stAdjustment.bDiffractionSwitchMonochrome == 1)
                    {
                        clAdjustment.bDiffractionSwitchMonochrome = true;
                    }
                    else
                    {
                        clAdjustment.bDiffractionSwitchMonochrome = false;
                    }
                    // This is the last setting. The method returns nothing, so its results are the
                    // fields written into clAdjustment and the marks set through SetFieldPresents.
                    SetAdjustmentParameters.SetFieldPresents(clAdjustment, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_DIFFRACTION_SWITCH_MONOCHROME);
                }
            }
        }
    }
}
