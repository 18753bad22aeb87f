/*
 * Builds the adjustment parameters for one file when a batch of settings is applied to several
 * files at once. The file's own parameters are generated first. Each adjustment named in the
 * request list is then copied from the batch parameters, but only where the file's capability data
 * shows that setting is available: a non-zero step or maximum, a true flag, or a set bit in a bit
 * mask. Some adjustments add further gates such as process version, ISO speed, current color mode
 * or lens profile, and trimming turns an aspect ratio into crop corners. Several cases read values
 * that earlier cases wrote, so the order of the request list matters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// パラメータ生成関数（アジャスト画面用）
        /// </summary>
        /// <param name="BatchParam">複数ファイルアジャスト用パラメータ</param>
        /// <param name="updataAdjust">更新するアジャストを複数指定</param>
        /// <param name="IfParamTemp">RAW文字列・プロファイル文字列生成用パラメータ</param>
        /// <returns>生成したパラメータ(返却値)</returns>
        public ClassAdjustmentParameters createAdjustParamBatch(
                                    ClassAdjustmentParameters BatchParam,
                                    List<EAdjustmentParameters> updataAdjust, AdjustmentParametersIF IfParamTemp)
        {
            // Capability data for this file is read once, and every case below tests it. A zero
            // step or maximum, a false flag or a cleared bit means the file cannot take that
            // setting, so its first-generation value stays. The same local is passed by ref to the
            // color aberration helpers.
            ClassDllCapabilityData capability = getClsDllCapabilityData(IfParamTemp.cFileInfo);

            // A new object is created on each call. Any field that is not named in updataAdjust,
            // or whose gate rejects the batch value, keeps whatever the first-generation call
            // below leaves in it.
            ClassAdjustmentParameters FileParam = new ClassAdjustmentParameters();
            //画像データの属性からパラメータ情報を更新する
            m_mainProcess.getAdjustmentParametersFirstGeneration(EmFilterMode.normalMode,
                                                0, "", IfParamTemp, ref FileParam);

            // Requested adjustments are handled in list order. An empty list returns the
            // first-generation parameters unchanged, and a repeated entry runs its case again
            // against the values already written. colorModeEffectSlider and duotone_preset read
            // FileParam.eColorMode, which color_mode may have just changed; if color_mode comes
            // after them in the list, they act on the file's original mode.
            foreach (EAdjustmentParameters i in updataAdjust)
            {
                switch (i)
                {
                    case EAdjustmentParameters.exposure_color:
                        // This is the plain pattern most cases follow. The batch value replaces
                        // the file value only when the file's step for that slider is non-zero;
                        // otherwise the file keeps its own value and nothing is reported.
                        if (capability.srExposureColorStep.slNum != 0)
                        {
                            FileParam.srExposureColor = BatchParam.srExposureColor;
                        }
                        break; 

                    case EAdjustmentParameters.contrast_color:
                        if (capability.srContrastColorStep.slNum != 0)
                        {
                            FileParam.srContrastColor = BatchParam.srContrastColor; 
                        }
                        break; 

                    case EAdjustmentParameters.shadow_color:
                        if (capability.srShadowColorStep.slNum != 0)
                        {
                            FileParam.srShadowColor = BatchParam.srShadowColor; 
                        }
                        break; 

                    case EAdjustmentParameters.saturation_color:
                        if (capability.srSaturationColorStep.slNum != 0)
                        {
                            FileParam.srSaturationColor = BatchParam.srSaturationColor; 
                        }
                        break; 

                    case EAdjustmentParameters.sharpness_color:
                        if (capability.srSharpnessColorStep.slNum != 0)
                        {
                            FileParam.srSharpnessColor = BatchParam.srSharpnessColor; 
                        }
                        break; 

                    case EAdjustmentParameters.highlight_color:
                        if (capability.srHighlightColorStep.slNum != 0)
                        {
                            FileParam.srHighlightColor = BatchParam.srHighlightColor; 
                        }
                        break; 

                    case EAdjustmentParameters.x3filllight_color:
                        if (capability.srX3FillLightColorStep.slNum != 0)
                        {
                            // Unlike the other sliders, fill light is not copied as it is. The
                            // batch value is passed through ClassAdjustmentParametersUtil.Fit
                            // together with this file's own maximum and minimum.
                            FileParam.srX3FillLightColor = ClassAdjustmentParametersUtil.Fit(capability.srX3FillLightColorMax, BatchParam.srX3FillLightColor, capability.srX3FillLightColorMin);
                        }
                        break; 

                    case EAdjustmentParameters.colorHPCorrectionSwitch:
                        // On/off switches are gated by a boolean capability flag instead of a step
                        // value.
                        if (capability.bColorHPCorrectionSwitch)
                        {
                            FileParam.bColorHPCorrectionSwitch = BatchParam.bColorHPCorrectionSwitch; 
                        }
                        break; 

                    case EAdjustmentParameters.gcRemoval_color:
                        // Here the gate is the capability maximum rather than a step; a maximum of
                        // zero leaves the file's own value.
                        if (capability.usGCRemovalColorMax != 0)
                        {
                            FileParam.usGCRemovalColor = BatchParam.usGCRemovalColor; 
                        }
                        break; 

                    case EAdjustmentParameters.HighlightCorrectionValue:
                        if (capability.srHighlightCorrectionStep.slNum != 0)
                        {
                            FileParam.srHighlightCorrection = BatchParam.srHighlightCorrection; 
                        }
                        break; 

                    case EAdjustmentParameters.whitebalance_preset:
                        // The preset is accepted when its bit is set in the capability mask, and
                        // the bit position is the enum value minus one. For example, a preset
                        // value of 3 tests 1 << 2, that is 4, so a mask of 6 accepts it and a mask
                        // of 3 rejects it.
                        if (0 < (capability.usWhiteBalancePreset & (1 << ((int)BatchParam.eWhiteBalancePreset - 1))))
                        {
                            FileParam.eWhiteBalancePreset = BatchParam.eWhiteBalancePreset; 
                        }

                        // This reads FileParam after the copy above. The temperature is copied
                        // when the batch preset was accepted as custom, and also when the batch
                        // preset was rejected but the file already used custom.
                        if (FileParam.eWhiteBalancePreset == EWhiteBalancePreset.custom)
                        {
                            FileParam.srWhiteBalanceTemperature = BatchParam.srWhiteBalanceTemperature; 
                        }
                        break; 

                    case EAdjustmentParameters.color_mode:
                        // There are two gates: the mode's bit (enum value minus one) must be set
                        // in the capability mask, and checkColorModeProcessVersion must accept the
                        // file's own process version, not the batch's.
                        if (0 < (capability.usColorMode & (1 << ((int)BatchParam.eColorMode - 1))))
                        {
                            if (checkColorModeProcessVersion(FileParam.eProcessVersion))
                            {
                                FileParam.eColorMode = BatchParam.eColorMode; 
                            }   
                        }
                        break; 

                    case EAdjustmentParameters.colorModeEffectSlider:
                        // The branch taken depends on the file's color mode as it stands now,
                        // which is either its first-generation mode or the mode color_mode wrote
                        // earlier in this loop.
                        if (FileParam.eColorMode == EColorMode.originalColorControl)
                        {
                            if (capability.srColorModeEffectSliderStep.slNum != 0)
                            {
                                FileParam.srColorModeEffectSlider = BatchParam.srColorModeEffectSlider;
                                // After the copy, the slNum part is floored at zero for original
                                // color control, so a batch value of -3 becomes 0 while 5 stays 5.
                                FileParam.srColorModeEffectSlider.slNum = Math.Max(0, BatchParam.srColorModeEffectSlider.slNum);
                            }
                        }
                        else if ((FileParam.eColorMode == EColorMode.duoTone) ||
                                 (FileParam.eColorMode == EColorMode.monochromePrint))
                        {
                            if (capability.srColorModeEffectSliderStep.slNum != 0)
                            {
                                FileParam.srColorModeEffectSlider = BatchParam.srColorModeEffectSlider;
                                // For duo tone and monochrome print the step check still applies,
                                // but the slNum part is set to zero whatever the batch held.
                                FileParam.srColorModeEffectSlider.slNum = 0;
                            }
                        }
                        else
                        {
                            if (capability.srColorModeEffectSliderStep.slNum != 0)
                            {
                                // Every other color mode takes the batch value unchanged once its
                                // step is non-zero.
                                FileParam.srColorModeEffectSlider = BatchParam.srColorModeEffectSlider;
                            }
                        }
                        break; 

                    case EAdjustmentParameters.duotone_preset:
                        //DuoTone:Noneは無条件に反映する
                        if ((BatchParam.eDuoTonePreset == EColorModeDuoTone.none) &&
                            (FileParam.eColorMode != EColorMode.monochromePrint))
                        {
                            // The none preset skips both the mask and the process version check,
                            // except when the file is in monochrome print. In that mode a none
                            // preset falls to the branch below and is tested like any other
                            // preset.
                            FileParam.eDuoTonePreset = BatchParam.eDuoTonePreset;
                        }
                        else
                        {
                            // Any other preset needs its mask bit (enum value minus one) and a
                            // process version for this file that checkColorModeProcessVersion
                            // accepts.
                            if (0 < (capability.usColorModeDuoTonePreset & (1 << ((int)BatchParam.eDuoTonePreset - 1))))
                            {
                                if (checkColorModeProcessVersion(FileParam.eProcessVersion))
                                {
                                    FileParam.eDuoTonePreset = BatchParam.eDuoTonePreset;
                                }
                            }
                        }
                        break; 

                    case EAdjustmentParameters.color_adjust:
                        // Each channel is gated by its own maximum, so a file that supports only
                        // some channels receives a partial update. Color mixing and monochrome
                        // tone below follow the same pattern.
                        if (capability.usColorAdjustRedMax != 0)
                        {
                            FileParam.usColorAdjustRed = BatchParam.usColorAdjustRed; 
                        }
                        if (capability.usColorAdjustGreenMax != 0)
                        {
                            FileParam.usColorAdjustGreen = BatchParam.usColorAdjustGreen; 
                        }
                        if (capability.usColorAdjustBlueMax != 0)
                        {
                            FileParam.usColorAdjustBlue = BatchParam.usColorAdjustBlue; 
                        }
                        break; 

                    case EAdjustmentParameters.chromaNoise_color:
                        if (capability.srChromaNoiseColorStep.slNum != 0)
                        {
                            //RAW 10.2～:ISOが400未満の場合はリセットする
                            if (281487861743616ul >= (ulong)(long)FileParam.eProcessVersion)
                            {
                                // This branch is taken when the file's process version, cast
                                // through long to ulong so that the comparison is unsigned, is at
                                // or below the constant. Here the value is copied only for ISO 400
                                // and above: an ISO 200 file keeps its first-generation value,
                                // while an ISO 800 file takes the batch value.
                                if ((float)FileParam.ulIsoSpeed >= 400f)
                                {
                                    FileParam.srChromaNoiseColor = BatchParam.srChromaNoiseColor; 
                                }
                            }
                            else
                            {
                                // Process versions above the constant take the chroma value
                                // without any ISO check.
                                FileParam.srChromaNoiseColor = BatchParam.srChromaNoiseColor; 
                            }
                        }
                        break; 

                    case EAdjustmentParameters.lumaNoise_color:
                        if (capability.srLumaNoiseColorStep.slNum != 0)
                        {
                            // Luminance noise uses the same process version test and ISO 400
                            // threshold as chroma noise above.
                            if (281487861743616ul >= (ulong)(long)FileParam.eProcessVersion)
                            {
                                if ((float)FileParam.ulIsoSpeed >= 400f)
                                {
                                    FileParam.srLumaNoiseColor = BatchParam.srLumaNoiseColor; 
                                }
                            }
                            else
                            {
                                FileParam.srLumaNoiseColor = BatchParam.srLumaNoiseColor; 
                            }
                        }
                        break; 

                    case EAdjustmentParameters.bandingNoise_color:
                        if (capability.srBandingNoiseColorStep.slNum != 0)
                        {
                            FileParam.srBandingNoiseColor = BatchParam.srBandingNoiseColor; 
                        }
                        break; 

                    case EAdjustmentParameters.residual_color:
                        if (capability.srResidualColorStep.slNum != 0)
                        {
                            FileParam.srResidualColor = BatchParam.srResidualColor;
                        }
                        break;

                    case EAdjustmentParameters.colorAberrationSwitch:
                        if (capability.usColorAberrationSwitch != 0)
                        {
                            /*
                            * Thirdパーティ製レンズ（本体アジャスト機能未対応DLLでThirdパーティ製レンズ対応）の条件
                            *・[Adjust]-[Defringe]-[Color Aberration]-[On]かつ[ON] => [TurnOn+Adjustment]に設定できる
                            *・プロファイル情報がある/ない、現在の[Adjust]-[Defringe]-[Color Aberration]はTurnOnとTurnOn+Adjustment、Off
                            *・バッチ反映画像は全てが[ON]。プロファイル情報ない画像があっても重畳レンズプロファイルありなしに関わらず、[ON]のまま
                            */
                            if (EColorAberrationSwitch.turnOff == BatchParam.eColorAberrationSwitch)
                            {
                                // turnOff and turnOn are each handed to a single helper, and the
                                // helper's boolean result is not used here.
                                isTurnOff(ref capability, ref BatchParam, ref FileParam);
                            }
                            else if (EColorAberrationSwitch.turnOn == BatchParam.eColorAberrationSwitch)
                            {
                                //Builtインレンズ、重畳プロファイルありなしに関わらず、[ON]に変更する
                                isTurnOn(ref capability, ref BatchParam, ref FileParam);
                            }
                            else if (EColorAberrationSwitch.turnOnAdjustment == BatchParam.eColorAberrationSwitch)
                            {
                                //1.Thirdパーティ製レンズ
                                //2.本体アジャスト機能未対応DLLで本体アジャスト機能対応レンズ
                                //基本、上記1と2は該当しない⇒プロファイルなしの場合、TurnOnに変更する
                                bool result = isTurnOnWithAdjust(ref capability, ref BatchParam, ref FileParam);
                                // turnOnAdjustment falls back in steps. isTurnOn runs only when
                                // isTurnOnWithAdjust returned false, and isTurnOff runs only when
                                // isTurnOn also returned false.
                                if (!result)
                                {
                                    //プロファイルなしの場合、Turnonに変更する
                                    result = isTurnOn(ref capability, ref BatchParam, ref FileParam);
                                }
                                //本体アジャスト機能未対応DLLで重畳プロファイル登録されたBuiltInレンズ（FOVEONレンズや未登録のBuiltInレンズ）を記録している場合、常態OFFに変更する
                                if (!result)
                                {
                                    //プロファイルがない場合、Offに変更する
                                    isTurnOff(ref capability, ref BatchParam, ref FileParam);
                                }
                            }
                            else
                            {
                                // Any other batch switch value is copied directly, without a
                                // helper.
                                FileParam.eColorAberrationSwitch = BatchParam.eColorAberrationSwitch;
                            }

                            //只今の[Adjust]-[Defringe]-[Color Aberration]はTurnOnとTurnOn+Adjustmentのみに
                            if ((capability.usColorAberrationSwitch & (int)EColorAberrationTurnOn.On_Adjust) > 0)
                            {
                                //プロファイルなしのThirdパーティ製レンズに対して[Lens Profile]変更してはならない
                                if (SetAdjustmentParametersFileIO.getLensProfileExistence(IfParamTemp.cFileInfo) || isTurnOnWithAdjust(ref capability, ref BatchParam, ref FileParam))
                                {
                                    //10.2以降本対応になるため10.2以降の仕様に沿う(apply(バッチ)と同様)
                                    if (capability.srColorAberrationProfileStep.slNum != 0)
                                    {
                                        // The profile and control values are reached only when the
                                        // capability mask has the On_Adjust bit and either the
                                        // file has lens profile data or isTurnOnWithAdjust returns
                                        // true. That helper is called here a second time with the
                                        // same ref arguments, after the switch has already been
                                        // settled above, and each value still needs its own
                                        // non-zero step.
                                        FileParam.srColorAberrationProfile = BatchParam.srColorAberrationProfile;
                                    }
                                    if (capability.srColorAberrationControlStep.slNum != 0)
                                    {
                                        FileParam.srColorAberrationControl = BatchParam.srColorAberrationControl;
                                    }
                                }
                            }


                            // Red and blue aberration values are applied whenever their steps are
                            // non-zero, whichever switch value the file ended up with.
                            if (capability.srColorAberrationRedStep.slNum != 0)
                            {
                                FileParam.srColorAberrationRed = BatchParam.srColorAberrationRed;
                            }
                            if (capability.srColorAberrationBlueStep.slNum != 0)
                            {
                                FileParam.srColorAberrationBlue = BatchParam.srColorAberrationBlue;
                            }
                        }
                        break;
                    case EAdjustmentParameters.defringe:
                        // The defringe switch and its six hue, fuzziness and range values are
                        // gated one by one, so a file can take any subset of them. The two hue
                        // steps are compared directly rather than through slNum.
                        if (capability.usDefringeSwitch != 0)
                        {
                            FileParam.eDefringeSwitch = BatchParam.eDefringeSwitch;
                        }

                        if (capability.ssDefringeGreenHueStep != 0)
                        {
                            FileParam.ssDefringeGreenHue = BatchParam.ssDefringeGreenHue;
                        }
                        if (capability.srDefringeGreenFuzzinessStep.slNum != 0)
                        {
                            FileParam.srDefringeGreenFuzziness = BatchParam.srDefringeGreenFuzziness;
                        }
                        if (capability.srDefringeGreenRangeStep.slNum != 0)
                        {
                            FileParam.srDefringeGreenRange = BatchParam.srDefringeGreenRange;
                        }
                        if (capability.ssDefringeMagentaHueStep != 0)
                        {
                            FileParam.ssDefringeMagentaHue = BatchParam.ssDefringeMagentaHue;
                        }
                        if (capability.srDefringeMagentaFuzzinessStep.slNum != 0)
                        {
                            FileParam.srDefringeMagentaFuzziness = BatchParam.srDefringeMagentaFuzziness;
                        }
                        if (capability.srDefringeMagentaRangeStep.slNum != 0)
                        {
                            FileParam.srDefringeMagentaRange = BatchParam.srDefringeMagentaRange;
                        }
                        break;
                    case EAdjustmentParameters.exposure_mono:
                        // Monochrome sliders have their own capability steps, separate from the
                        // color ones, so a file can accept a color value and reject the matching
                        // monochrome value.
                        if (capability.srExposureMonochromeStep.slNum != 0)
                        {
                            FileParam.srExposureMonochrome = BatchParam.srExposureMonochrome; 
                        }
                        break; 

                    case EAdjustmentParameters.contrast_mono:
                        if (capability.srContrastMonochromeStep.slNum != 0)
                        {
                            FileParam.srContrastMonochrome = BatchParam.srContrastMonochrome; 
                        }
                        break; 

                    case EAdjustmentParameters.shadow_mono:
                        if (capability.srShadowMonochromeStep.slNum != 0)
                        {
                            FileParam.srShadowMonochrome = BatchParam.srShadowMonochrome; 
                        }
                        break; 

                    case EAdjustmentParameters.sharpness_mono:
                        if (capability.srSharpnessMonochromeStep.slNum != 0)
                        {
                            FileParam.srSharpnessMonochrome = BatchParam.srSharpnessMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.highlight_mono:
                        if (capability.srHighlightMonochromeStep.slNum != 0)
                        {
                            FileParam.srHighlightMonochrome = BatchParam.srHighlightMonochrome; 
                        }
                        break; 

                    case EAdjustmentParameters.x3filllight_mono:
                        if (capability.srX3FillLightMonochromeStep.slNum != 0)
                        {
                            // Monochrome fill light goes through Fit with the monochrome maximum
                            // and minimum, the same way color fill light does above.
                            FileParam.srX3FillLightMonochrome = ClassAdjustmentParametersUtil.Fit(capability.srX3FillLightMonochromeMax, BatchParam.srX3FillLightMonochrome, capability.srX3FillLightMonochromeMin);
                        }
                        break;
                    case EAdjustmentParameters.monochromeHPCorrectionSwitch:
                        if (capability.bMonochromeHPCorrectionSwitch)
                        {
                            FileParam.bMonochromeHPCorrectionSwitch = BatchParam.bMonochromeHPCorrectionSwitch; 
                        }
                        break; 

                    case EAdjustmentParameters.colorMixing:
                        // As with color adjust, each mixing channel depends only on its own
                        // maximum.
                        if (capability.usColorMixingRedMax != 0)
                        {
                            FileParam.usColorMixingRed = BatchParam.usColorMixingRed; 
                        }
                        if (capability.usColorMixingGreenMax != 0)
                        {
                            FileParam.usColorMixingGreen = BatchParam.usColorMixingGreen; 
                        }
                        if (capability.usColorMixingBlueMax != 0)
                        {
                            FileParam.usColorMixingBlue = BatchParam.usColorMixingBlue; 
                        }
                        break; 

                    case EAdjustmentParameters.filmGrainSwitch:
                        if (capability.bFilmGrainSwitch)
                        {
                            FileParam.bFilmGrainSwitch = BatchParam.bFilmGrainSwitch; 
                        }
                        break; 

                    case EAdjustmentParameters.filmGrainSize:
                        // The film grain switch, size and roughness are separate request entries,
                        // so requesting the switch alone does not copy the size or roughness
                        // values.
                        if (capability.srFilmGrainSizeStep.slNum != 0)
                        {
                            FileParam.srFilmGrainSize = BatchParam.srFilmGrainSize; 
                        }
                        break; 

                    case EAdjustmentParameters.filmGrainRoughness:
                        if (capability.srFilmGrainRoughnessStep.slNum != 0)
                        {
                            FileParam.srFilmGrainRoughness = BatchParam.srFilmGrainRoughness; 
                        }
                        break; 

                    case EAdjustmentParameters.lumaNoise_mono:
                        if (capability.srLumaNoiseMonochromeStep.slNum != 0)
                        {
                            FileParam.srLumaNoiseMonochrome = BatchParam.srLumaNoiseMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.bandingNoise_mono:
                        if (capability.srBandingNoiseMonochromeStep.slNum != 0)
                        {
                            FileParam.srBandingNoiseMonochrome = BatchParam.srBandingNoiseMonochrome; 
                        }
                        break; 

                    case EAdjustmentParameters.residual_mono:
                        if (capability.srResidualMonochromeStep.slNum != 0)
                        {
                            FileParam.srResidualMonochrome = BatchParam.srResidualMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.vignettingEffectSwitch:
                        // Likewise, the vignetting effect switch, midpoint and amount are separate
                        // entries, each with its own gate.
                        if(capability.bVignettingEffectSwitch)
                        {
                            FileParam.bVignettingEffectSwitch = BatchParam.bVignettingEffectSwitch;
                        }
                        break;
                    case EAdjustmentParameters.vignettingEffectMidpoint:
                        if (capability.srVignettingEffectMidpointStep.slNum != 0)
                        {
                            FileParam.srVignettingEffectMidpoint = BatchParam.srVignettingEffectMidpoint;
                        }
                        break;
                    case EAdjustmentParameters.vignettingEffectAmount:
                        if (capability.srVignettingEffectAmountStep.slNum != 0)
                        {
                            FileParam.srVignettingEffectAmount = BatchParam.srVignettingEffectAmount; 
                        }
                        break; 

                    case EAdjustmentParameters.monochromeTone:
                        if (capability.usMonochromeToneRedMax != 0)
                        {
                            FileParam.usMonochromeToneRed = BatchParam.usMonochromeToneRed; 
                        }
                        if (capability.usMonochromeToneGreenMax != 0)
                        {
                            FileParam.usMonochromeToneGreen = BatchParam.usMonochromeToneGreen; 
                        }
                        if (capability.usMonochromeToneBlueMax != 0)
                        {
                            FileParam.usMonochromeToneBlue = BatchParam.usMonochromeToneBlue; 
                        }
                        break; 

                    case EAdjustmentParameters.monochromeToneEffectSlider:
                        if (capability.srMonochromeToneEffectSliderStep.slNum != 0)
                        {
                            FileParam.srMonochromeToneEffectSlider = BatchParam.srMonochromeToneEffectSlider;
                        }
                        break; 

                    case EAdjustmentParameters.monochromeTonePreset:
                        // The monochrome tone preset uses the same mask rule as the other presets:
                        // the bit position is the enum value minus one.
                        if (0 < (capability.usMonochromeTonePreset & (1 << ((int)BatchParam.eMonochromeTonePreset - 1))))
                        {
                            FileParam.eMonochromeTonePreset = BatchParam.eMonochromeTonePreset; 
                        }
                        break; 

                    case EAdjustmentParameters.trimming:
                        // Trimming runs only when the capability trimming mode is non-zero. The
                        // four corner values start at zero; one of the crop routines below fills
                        // them, and then simpleTrimming writes them into FileParam.
                        if (capability.usTrimmingMode != 0)
                        {
                            ushort usLeft = 0;
                            ushort usTop = 0;
                            ushort usRight = 0;
                            ushort usBottom = 0;

                            // Crop corners are computed only when the aspect ratio enum value is
                            // below 9, the data format is at or beyond MAXImageData, or the file
                            // is one of the two mosaic TIFF types. Otherwise the file's trimming
                            // is left as it was.
                            if ((int)BatchParam.eAspectRatio < 9 ||
                                IfParamTemp.cFileInfo.DataFormat >= (uint)EFileIOImageDataFormat.MAXImageData ||
                                EmFileType.TIF_MOSAIC == IfParamTemp.cFileInfo.FileType ||
                                EmFileType.TIF14_MOSAIC == IfParamTemp.cFileInfo.FileType)
                            {
                                // TIF_MOSAIC is the only type that reads the white balance tag;
                                // TIF14_MOSAIC and every other file that passed the test above
                                // take the shared branch further down.
                                if (EmFileType.TIF_MOSAIC == IfParamTemp.cFileInfo.FileType)
                                {
                                    ushort[] usWbPara = new ushort[4] { 0, 0, 0, 0 };
                                    // The first element of the tag, read into a four-element array
                                    // that starts at zero, selects the crop routine. A value of 8
                                    // and a value of 7 each pick their own table, and any other
                                    // value goes to trimmingByProperty with a predicate that
                                    // always returns true.
                                    IfParamTemp.cFileInfo.getTagValue(EmTagID.DPQ_WbParameter, ref usWbPara);
                                    if (8 == usWbPara[0])
                                    {
                                        //Bayer(BayerFaceIIの場合)
                                        //アスペクト比15 = AUTO/ 14 = CUSTOM
                                        DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                                                                                            (int)IfParamTemp.cFileInfo.FileHeader.imageRows,
                                                                                            (int)IfParamTemp.cFileInfo.FileHeader.imageColumns,
                                                                                            BatchParam.eAspectRatio,
                                                                                            ref usLeft, ref usTop, ref usRight, ref usBottom
                                        );
                                        if (0 == usLeft && 0 == usTop && 0 == usRight && 0 == usBottom)
                                        {
                                            // This break leaves the switch, not just the if. When
                                            // the table gives zero for all four corners,
                                            // simpleTrimming is skipped and the loop moves on to
                                            // the next requested adjustment with the file's
                                            // trimming unchanged.
                                            break;
                                        }
                                    }
                                    else if (7 == usWbPara[0])
                                    {
                                        //Bayer(Cropzoomの場合)
                                        //アスペクト比15 = AUTO/ 14 = CUSTOM
                                        DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS,
                                                                                            (int)IfParamTemp.cFileInfo.FileHeader.imageRows,
                                                                                            (int)IfParamTemp.cFileInfo.FileHeader.imageColumns,
                                                                                            BatchParam.eAspectRatio,
                                                                                            ref usLeft, ref usTop, ref usRight, ref usBottom
                                        );
                                        if (0 == usLeft && 0 == usTop && 0 == usRight && 0 == usBottom)
                                        {
                                            // This is the same early exit, for the crop zoom
                                            // table.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        //Bayer 他
                                        trimmingByProperty(Const.BAYER_IMAGE_NOMAL_DATAS,
                                                                () => true,
                                                                ref IfParamTemp, ref BatchParam, ref usLeft, ref usTop, ref usRight, ref usBottom);
                                    }
                                    // This is reached for the general Bayer branch and for the
                                    // table branches that gave a non-zero corner. The corners are
                                    // passed with FileParam by ref.
                                    simpleTrimming(ref FileParam, ref usLeft, ref usTop, ref usRight, ref usBottom);
                                }
                                else
                                {
                                    //プラットフォームで共通化する
                                    if (BatchParam.eAspectRatio != E_ASPECT_RATIO_SETTING.AUTO
                                        && BatchParam.eAspectRatio != E_ASPECT_RATIO_SETTING.CUSTOM)
                                    {
                                        // AUTO and CUSTOM produce no crop on this branch. Any
                                        // other ratio is turned into corners from the image rows
                                        // and columns, using the size table chosen for this file
                                        // type, and simpleTrimming then stores them.
                                        DortanexPhotoProUtility.getCropPosFromAspectRate((int)IfParamTemp.cFileInfo.FileHeader.imageRows,
                                                                                   (int)IfParamTemp.cFileInfo.FileHeader.imageColumns,
                                                                                   BatchParam.eAspectRatio,
                                                                                   ref usLeft, ref usTop, ref usRight, ref usBottom,
                                                                                   FileIOUtility.getCropNomalSizeDataTables(IfParamTemp.cFileInfo.FileType));
                                        simpleTrimming(ref FileParam, ref usLeft, ref usTop, ref usRight, ref usBottom);
                                    }
                                }
                            }
                        }
                        break;

                    case EAdjustmentParameters.toneCurveEditorRangeSlider1st:
                        // The tone curve range sliders are gated on their maximum rather than on a
                        // step. Each of the five color and five monochrome sliders is its own
                        // request entry.
                        if (capability.usToneCurveEditorRangeSlider1stMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider1st = BatchParam.usToneCurveEditorRangeSlider1st;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider2nd:
                        if (capability.usToneCurveEditorRangeSlider2ndMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider2nd = BatchParam.usToneCurveEditorRangeSlider2nd;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider3rd:
                        if (capability.usToneCurveEditorRangeSlider3rdMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider3rd = BatchParam.usToneCurveEditorRangeSlider3rd;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider4th:
                        if (capability.usToneCurveEditorRangeSlider4thMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider4th = BatchParam.usToneCurveEditorRangeSlider4th;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider5th:
                        if(capability.usToneCurveEditorRangeSlider5thMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider5th = BatchParam.usToneCurveEditorRangeSlider5th;
                        }
                        break;

                    case EAdjustmentParameters.inCameraToneControl:
                        // In-camera tone control is also gated on its maximum.
                        if (capability.usInCameraToneControlMax != 0)
                        {
                            FileParam.usInCameraToneControl = BatchParam.usInCameraToneControl;
                        }
                        break;
                    case EAdjustmentParameters.shadowCurve:
                        // The shadow, dark, light and highlight curves each check their own step
                        // and are copied independently of the range sliders.
                        if (capability.srShadowCurveStep.slNum != 0)
                        {
                            FileParam.srShadowCurve = BatchParam.srShadowCurve;
                        }
                        break;
                    case EAdjustmentParameters.darkCurve:
                        if (capability.srDarkCurveStep.slNum != 0)
                        {
                            FileParam.srDarkCurve = BatchParam.srDarkCurve;
                        }
                        break;
                    case EAdjustmentParameters.lightCurve:
                        if (capability.srLightCurveStep.slNum != 0)
                        {
                            FileParam.srLightCurve = BatchParam.srLightCurve;
                        }
                        break;
                    case EAdjustmentParameters.highlightCurve:
                        if (capability.srHighlightCurveStep.slNum != 0)
                        {
                            FileParam.srHighlightCurve = BatchParam.srHighlightCurve;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorHighlightMonochrome:
                        // The monochrome tone curve values use monochrome steps, so they can
                        // differ from the color curve gates for the same file.
                        if (capability.srToneCurveEditorHighlightMonochromeStep.slNum != 0)
                        {
                            FileParam.srToneCurveEditorHighlightMonochrome = BatchParam.srToneCurveEditorHighlightMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorLightMonochrome:
                        if (capability.srToneCurveEditorLightMonochromeStep.slNum != 0)
                        {
                            FileParam.srToneCurveEditorLightMonochrome = BatchParam.srToneCurveEditorLightMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorDarkMonochrome:
                        if (capability.srToneCurveEditorDarkMonochromeStep.slNum != 0)
                        {
                            FileParam.srToneCurveEditorDarkMonochrome = BatchParam.srToneCurveEditorDarkMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorShadowMonochrome:
                        if (capability.srToneCurveEditorShadowMonochromeStep.slNum != 0)
                        {
                            FileParam.srToneCurveEditorShadowMonochrome = BatchParam.srToneCurveEditorShadowMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider1stMonochrome:
                        if (capability.usToneCurveEditorRangeSlider1stMonochromeMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider1stMonochrome = BatchParam.usToneCurveEditorRangeSlider1stMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider2ndMonochrome:
                        if (capability.usToneCurveEditorRangeSlider2ndMonochromeMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider2ndMonochrome = BatchParam.usToneCurveEditorRangeSlider2ndMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider3rdMonochrome:
                        if (capability.usToneCurveEditorRangeSlider3rdMonochromeMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider3rdMonochrome = BatchParam.usToneCurveEditorRangeSlider3rdMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider4thMonochrome:
                        if (capability.usToneCurveEditorRangeSlider4thMonochromeMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider4thMonochrome = BatchParam.usToneCurveEditorRangeSlider4thMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorRangeSlider5thMonochrome:
                        if (capability.usToneCurveEditorRangeSlider5thMonochromeMax != 0)
                        {
                            FileParam.usToneCurveEditorRangeSlider5thMonochrome = BatchParam.usToneCurveEditorRangeSlider5thMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorStringColor:
                        // The string color choices use the same mask rule as the presets: the bit
                        // position is the enum value minus one.
                        if (0 < (capability.usToneCurveEditorStringColor & (1 << ((int)BatchParam.eToneCurveEditorStringColor - 1))))
                        {
                            FileParam.eToneCurveEditorStringColor = BatchParam.eToneCurveEditorStringColor;
                        }
                        break;
                    case EAdjustmentParameters.toneCurveEditorStringMonochrome:
                        if (0 < (capability.usToneurveEditorStringMonochrome & (1 << ((int)BatchParam.eToneurveEditorStringMonochrome - 1))))
                        {
                            FileParam.eToneurveEditorStringMonochrome = BatchParam.eToneurveEditorStringMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.shadingCorrectionSwitchColor:
                        if(capability.bShadingCorrectionSwitchColor)
                        {
                            // The shading correction switch and its red and blue values form one
                            // request entry. The values are considered only when the switch flag
                            // is supported, and each also needs a non-zero step.
                            FileParam.bShadingCorrectionSwitchColor = BatchParam.bShadingCorrectionSwitchColor;
                            if (capability.srShadingCorrectionRedColorStep.slNum != 0)
                            {
                                FileParam.srShadingCorrectionRedColor = BatchParam.srShadingCorrectionRedColor;
                            }
                            if (capability.srShadingCorrectionBlueColorStep.slNum != 0)
                            {
                                FileParam.srShadingCorrectionBlueColor = BatchParam.srShadingCorrectionBlueColor;
                            }
                        }
                        break;
                    case EAdjustmentParameters.shadingCorrectionSwitchMonochrome:
                        if (capability.bShadingCorrectionSwitchMonochrome)
                        {
                            // The monochrome shading correction nests its values under the switch
                            // flag in the same way.
                            FileParam.bShadingCorrectionSwitchMonochrome = BatchParam.bShadingCorrectionSwitchMonochrome;
                            if (capability.srShadingCorrectionRedMonochromeStep.slNum != 0)
                            {
                                FileParam.srShadingCorrectionRedMonochrome = BatchParam.srShadingCorrectionRedMonochrome;
                            }
                            if (capability.srShadingCorrectionBlueMonochromeStep.slNum != 0)
                            {
                                FileParam.srShadingCorrectionBlueMonochrome = BatchParam.srShadingCorrectionBlueMonochrome;
                            }
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerProfileSwitchColor:
                        if (capability.bVignettingProfileSwitchColor)
                        {
                            // The vignetting equalizer profile switch, radius and amount are
                            // separate entries, and the radius and amount do not depend on the
                            // switch flag.
                            FileParam.bVignettingProfileSwitchColor = BatchParam.bVignettingProfileSwitchColor;
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerRadiusColor:
                        if (capability.srVignettingManualRadiusColorStep.slNum != 0)
                        {
                            FileParam.srVignettingManualRadiusColor = BatchParam.srVignettingManualRadiusColor;
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerAmountColor:
                        if (capability.srVignettingManualAmountColorStep.slNum != 0)
                        {
                            FileParam.srVignettingManualAmountColor = BatchParam.srVignettingManualAmountColor;
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerProfileSwitchMonochrome:
                        if (capability.bVignettingProfileSwitchMonochrome)
                        {
                            // The monochrome equalizer switch, radius and amount follow the same
                            // separate-entry rule as the color ones.
                            FileParam.bVignettingProfileSwitchMonochrome = BatchParam.bVignettingProfileSwitchMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerRadiusMonochrome:
                        if (capability.srVignettingManualRadiusMonochromeStep.slNum != 0)
                        {
                            FileParam.srVignettingManualRadiusMonochrome = BatchParam.srVignettingManualRadiusMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.vignettingequalizerAmountMonochrome:
                        if (capability.srVignettingManualAmountMonochromeStep.slNum != 0)
                        {
                            FileParam.srVignettingManualAmountMonochrome = BatchParam.srVignettingManualAmountMonochrome;
                        }
                        break;
                    case EAdjustmentParameters.distortionEqualizerProfileSwitchColor:
                        if (capability.bDistortionProfileSwitchColor)
                        {
                            // Distortion control is nested under the switch capability, so a file
                            // without that flag never takes the control value, even when its
                            // control step is non-zero.
                            FileParam.bDistortionProfileSwitchColor = BatchParam.bDistortionProfileSwitchColor;
                            if (capability.srDistortionProfileControlColorStep.slNum != 0)
                            {
                                FileParam.srDistortionProfileControlColor = BatchParam.srDistortionProfileControlColor;
                            }
                        }
                        break;
                    case EAdjustmentParameters.distortionEqualizerProfileSwitchMonochrome:
                        if (capability.bDistortionProfileSwitchMonochrome)
                        {
                            FileParam.bDistortionProfileSwitchMonochrome = BatchParam.bDistortionProfileSwitchMonochrome;
                            if (capability.srDistortionProfileControlMonochromeStep.slNum != 0)
                            {
                                FileParam.srDistortionProfileControlMonochrome = BatchParam.srDistortionProfileControlMonochrome;
                            }
                        }
                        break;
                    case EAdjustmentParameters.diffractionSwitchColor:
                        if (capability.bDiffractionSwitchColor)
                        {
                            // The diffraction switches for color and monochrome are gated only by
                            // their own flags.
                            FileParam.bDiffractionSwitchColor = BatchParam.bDiffractionSwitchColor;
                        }
                        break;
                    case EAdjustmentParameters.diffractionSwitchMonochrome:
                        if (capability.bDiffractionSwitchMonochrome)
                        {
                            FileParam.bDiffractionSwitchMonochrome = BatchParam.bDiffractionSwitchMonochrome;
                        }
                        break;
                    default:
                        // A request entry with no case here is only logged together with its enum
                        // name; FileParam is not changed.
                        DortanexPhotoProUtility.Log("default:" + i, false);
                        break;
                }
            }
            // The object returned is the one created at the start of this call, so a caller
            // handling many files gets a separate result for each call.
            return FileParam;
        }
    }
}
