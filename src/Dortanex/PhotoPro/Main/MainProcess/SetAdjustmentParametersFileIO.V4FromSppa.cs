/*
 * Copies image adjustment settings, stored as tagged entries in IfParam.cFileInfo, into the float
 * fields of a StructAdjustmentParametersFloat passed by reference. Two section selectors on
 * IfParam choose which adjust IFD each group of tags is read from: eColorSec for the color-side
 * values and eMonoSec for the monochrome-side values. Each tag identifier is built by OR-ing that
 * section's tag kind into the tag code. Most values go straight through FileIOToStructFloatData,
 * but some are rescaled by 32768, kept away from zero, given fixed values when the tag is absent,
 * or matched against the monochrome tone preset table. The trimming rectangle is read with
 * FileIOToStructRectData and turned into an aspect ratio setting, using eProcessMode and
 * usDCCroppingRaw already in the struct, so the caller must set those before this call.
 */
using Dortanex.PhotoPro.Common;
using static Dortanex.PhotoPro.Common.Const;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using System;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// ******************************************************************************
        /// AdjustmentParametersFileIOToStructFloatDataV4dpからstAdjustmentにデータを転記する
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatDataV4FromSppa(AdjustmentParametersIF IfParam, ref StructAdjustmentParametersFloat stAdjustment)
        {   //データからstAdjustmentへ転写していく
            // Both section kinds start at the first adjust IFD. A selector value that matches none
            // of the cases below therefore reads from the first section.
            EmTagKind ColorIfd = EmTagKind.AdjustIfd1stTag;
            EmTagKind MonochromeIfd = EmTagKind.AdjustIfd1stTag;
            // The first-section case keeps the default, and only the second and third sections
            // change ColorIfd. Every color-side tag below is combined with this value.
            switch (IfParam.eColorSec)  //カラー系設定値が格納されているセクションからタグコードを生成
            {
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec1st:  //IFD固定
                    break;
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec2nd:
                    ColorIfd = EmTagKind.AdjustIfd2ndTag;
                    break;
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec3rd:
                    ColorIfd = EmTagKind.AdjustIfd3rdTag;
                    break;
            }

            // This mapping is separate from the color one, so the color and monochrome values in
            // one file can come from different sections.
            switch (IfParam.eMonoSec)  //モノクローム系設定値が格納されているセクションからタグコードを生成
            {
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec1st:  //IFD固定
                    break;
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec2nd:
                    MonochromeIfd = EmTagKind.AdjustIfd2ndTag;
                    break;
                case E_SPPA_SELECT_GROUP.eAdjustIfdSec3rd:
                    MonochromeIfd = EmTagKind.AdjustIfd3rdTag;
                    break;
            }

            //【1】トーン調整色系
            stAdjustment.srExposureColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_EXPOSURE_COLOR_TAG), stAdjustment.srExposureColor);
            // Each read ORs the section kind into the tag code to form the full EmTagID. It passes
            // the field's current value as the third argument, and the returned value replaces the
            // field.
            stAdjustment.srContrastColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_CONTRAST_COLOR_TAG), stAdjustment.srContrastColor);

            stAdjustment.srShadowColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_SHADOW_COLOR_TAG), stAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_HIGHLIGHT_COLOR_TAG), stAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_SATURATION_COLOR_TAG), stAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_SHARPNESS_COLOR_TAG), stAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_X3_FILL_LIGHT_COLOR_TAG), stAdjustment.srX3FillLightColor);
            // Highlight correction is read only from the color section; no monochrome counterpart
            // is read in this method.
            stAdjustment.srHighlightCorrection = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_HIGHLIGHT_CORRECTION_TAG), stAdjustment.srHighlightCorrection);

            //モノクローム
            stAdjustment.srExposureMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_EXPOSURE_TAG), stAdjustment.srExposureMonochrome);
            // The monochrome tone values use the tag codes without the COLOR suffix, combined with
            // MonochromeIfd instead of ColorIfd.
            stAdjustment.srContrastMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_CONTRAST_TAG), stAdjustment.srContrastMonochrome);

            stAdjustment.srShadowMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_SHADOW_TAG), stAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_HIGHLIGHT_TAG), stAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_SHARPNESS_TAG), stAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_X3_FILL_LIGHT_TAG), stAdjustment.srX3FillLightMonochrome);

            //【2】ホワイトバランス系
            stAdjustment.usColorAdjustRed = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_WHITE_BALANCE_SETTING_RED), stAdjustment.usColorAdjustRed) / 32768f;
            // The red white balance gain read above is divided by 32768, so a stored 32768 becomes
            // 1.0 and a stored 16384 becomes 0.5. A stored 0 would give 0.0, which the existing
            // note says breaks code that multiplies by 32K, so it is forced to 1.0 here. Green and
            // blue get the same guard below.
            if (stAdjustment.usColorAdjustRed == 0f)
            {   //32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usColorAdjustRed = 1f;
            }

            // Same scaling and zero guard as red: a stored 49152 gives 1.5, and a stored 0 is
            // replaced by 1.0 in the next statement.
            stAdjustment.usColorAdjustGreen = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_WHITE_BALANCE_SETTING_GREEN), stAdjustment.usColorAdjustGreen) / 32768f;
            if (stAdjustment.usColorAdjustGreen == 0f)
            {	//32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usColorAdjustGreen = 1f;
            }

            stAdjustment.usColorAdjustBlue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_WHITE_BALANCE_SETTING_BLUE), stAdjustment.usColorAdjustBlue) / 32768f;
            if (stAdjustment.usColorAdjustBlue == 0f)
            {	//32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usColorAdjustBlue = 1f;
            }

            // The preset and the temperature are stored as read, with no 32768 division and no
            // zero guard, unlike the three channel gains above.
            stAdjustment.eWhiteBalancePreset = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_WHITE_BALANCE_SETTING_PRESET), stAdjustment.eWhiteBalancePreset);
            stAdjustment.srWhiteBalanceTemperature = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_WHITE_BALANCE_SETTING_TEMPERATURE), stAdjustment.srWhiteBalanceTemperature);

            //【3】変換形式
            stAdjustment.eColorMode = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_MODE_TAG), stAdjustment.eColorMode);

            // st is reused for every presence check that follows. A null result from fineIfdEntry
            // means the tag is not in the selected section, and the value is then set directly
            // instead of read.
            IfdEntry st;
            //唯一、FileIOのみ対応するSE_CHROMA_NOISE_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_CHROMA_NOISE_TAG));
            // Chroma noise is read only when its tag exists. Files without the tag get 0.5, which
            // the existing note calls an undefined value. The luma, banding and residual blocks
            // below repeat the same pattern.
            if (st != null)
            {
                stAdjustment.srChromaNoiseColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_CHROMA_NOISE_TAG), stAdjustment.srChromaNoiseColor);
            }
            else
            {   //未定義値で初期化
                stAdjustment.srChromaNoiseColor = 0.5f;
            }

            //唯一、FileIOのみ対応するSE_LUMA_NOISE_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_LUMA_NOISE_TAG));
            // Luma noise in the color section follows the same rule: read when present, 0.5 when
            // absent.
            if (st != null)
            {
                stAdjustment.srLumaNoiseColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_LUMA_NOISE_TAG), stAdjustment.srLumaNoiseColor);
            }
            else
            {   //未定義値で初期化
                stAdjustment.srLumaNoiseColor = 0.5f;
            }

            //唯一、FileIOのみ対応するSE_BANDING_NOISE_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_BANDING_NOISE_TAG));
            // Banding noise in the color section: read when present, 0.5 when absent.
            if (st != null)
            {
                stAdjustment.srBandingNoiseColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_BANDING_NOISE_TAG), stAdjustment.srBandingNoiseColor);
            }
            else
            {
                //未定義値で初期化
                stAdjustment.srBandingNoiseColor = 0.5f;
            }

            //唯一、FileIOのみ対応するSE_Demosaicing_Residual_Color_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_Demosaicing_Residual_Color_TAG));
            // The residual color tag is looked up in the color section; an absent tag again leaves
            // 0.5 in srResidualColor.
            if (st != null)
            {
                stAdjustment.srResidualColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_Demosaicing_Residual_Color_TAG), stAdjustment.srResidualColor);
            }
            else
            {
                //未定義値で初期化
                stAdjustment.srResidualColor = 0.5f;
            }


            //モノクローム

            //唯一、FileIOのみ対応するSE_LUMA_NOISE_MONO_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_LUMA_NOISE_MONO_TAG));
            // The monochrome noise checks build their tags with MonochromeIfd. Their presence is
            // tested in the monochrome section, not the color one, so a file can have these
            // defaults on one side only. There is no chroma noise read for the monochrome side.
            if (st != null)
            {
                stAdjustment.srLumaNoiseMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_LUMA_NOISE_MONO_TAG), stAdjustment.srLumaNoiseMonochrome);
            }
            else
            {   //未定義値で初期化
                stAdjustment.srLumaNoiseMonochrome = 0.5f;
            }

            //唯一、FileIOのみ対応するSE_BANDING_NOISE_MONO_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_BANDING_NOISE_MONO_TAG));
            // Monochrome banding noise: read when present in the monochrome section, otherwise
            // 0.5.
            if (st != null)
            {
                stAdjustment.srBandingNoiseMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_BANDING_NOISE_MONO_TAG), stAdjustment.srBandingNoiseMonochrome);
            }
            else
            {   //未定義値で初期化
                stAdjustment.srBandingNoiseMonochrome = 0.5f;
            }

            //唯一、FileIOのみ対応するSE_Demosaicing_Residual_Monochrome_TAGにNULLタグ検索を行う(既データ向け由来)
            st = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_Demosaicing_Residual_Monochrome_TAG));
            // Monochrome residual value: read when present, otherwise 0.5, the same as its color
            // counterpart.
            if (st != null)
            {
                stAdjustment.srResidualMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_Demosaicing_Residual_Monochrome_TAG), stAdjustment.srResidualMonochrome);
            }
            else
            {   //未定義値で初期化
                stAdjustment.srResidualMonochrome = 0.5f;
            }

            //【4】色ズレ補正
            //カラー
            stAdjustment.eColorAberrationSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_ABERRATION_SWITCH), stAdjustment.eColorAberrationSwitch);
            // The chromatic aberration switch, profile, and red and blue amounts all come from the
            // color section and are stored unscaled.
            stAdjustment.srColorAberrationProfile = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_ABERRATION_PROFILE), stAdjustment.srColorAberrationProfile);
            stAdjustment.srColorAberrationRed = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_ABERRATION_RED), stAdjustment.srColorAberrationRed);
            stAdjustment.srColorAberrationBlue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_ABERRATION_BLUE), stAdjustment.srColorAberrationBlue);
            //パープルフリンジ補正
            stAdjustment.eDefringeSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_SWITCH), stAdjustment.eDefringeSwitch);
            // The purple fringe settings read a hue, range and fuzziness for green and then for
            // magenta, all from the color section with no scaling or defaults.
            stAdjustment.ssDefringeGreenHue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_GREEN_HUE), stAdjustment.ssDefringeGreenHue);
            stAdjustment.srDefringeGreenRange = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_GREEN_RANGE), stAdjustment.srDefringeGreenRange);
            stAdjustment.srDefringeGreenFuzziness = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_GREEN_FUZZINESS), stAdjustment.srDefringeGreenFuzziness);
            stAdjustment.ssDefringeMagentaHue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_MAGENTA_HUE), stAdjustment.ssDefringeMagentaHue);
            stAdjustment.srDefringeMagentaRange = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_MAGENTA_RANGE), stAdjustment.srDefringeMagentaRange);
            stAdjustment.srDefringeMagentaFuzziness = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_DEFRINGE_MAGENTA_FUZZINESS), stAdjustment.srDefringeMagentaFuzziness);

            //【5】カラーミキシング
            stAdjustment.usColorMixingRed = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_COLOR_MIXING_RED), stAdjustment.usColorMixingRed) / 32768f;
            // The color mixing channels come from the monochrome section and are divided by 32768
            // like the white balance gains. There is no zero guard here, so a stored 0 stays 0.0,
            // while 32768 gives 1.0.
            stAdjustment.usColorMixingGreen = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_COLOR_MIXING_GREEN), stAdjustment.usColorMixingGreen) / 32768f;
            stAdjustment.usColorMixingBlue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_COLOR_MIXING_BLUE), stAdjustment.usColorMixingBlue) / 32768f;

            //【6】グレインエフェクト
            stAdjustment.usFilmGrainSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_FILMGRAIN_SWITCH), stAdjustment.usFilmGrainSwitch);
            // The film grain switch, size and roughness are read unscaled from the monochrome
            // section.
            stAdjustment.srFilmGrainSize = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_FILMGRAIN_SIZE), stAdjustment.srFilmGrainSize);
            stAdjustment.srFilmGrainRoughness = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_FILMGRAIN_ROUGHNESS), stAdjustment.srFilmGrainRoughness);

            //【7】ビネットエフェクト
            stAdjustment.usVignettingEffectSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_VIGNETTING_SWITCH), stAdjustment.usVignettingEffectSwitch);
            // The vignetting switch, midpoint and amount also come from the monochrome section
            // with no scaling.
            stAdjustment.srVignettingEffectMidpoint = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_VIGNETTING_MIDPOINT), stAdjustment.srVignettingEffectMidpoint);
            stAdjustment.srVignettingEffectAmount = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_VIGNETTING_AMOUNT), stAdjustment.srVignettingEffectAmount);

            //【8】モノクロトーン

            //AdvancedToneEffectの32k排他を緩和
            stAdjustment.usMonochromeToneRed = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_MONOTONE_RED), stAdjustment.usMonochromeToneRed) / 32768f;
            // The monochrome tone channels are scaled by 32768, and a zero result is forced to
            // 1.0, as for white balance. The preset match below compares these guarded values, so
            // a channel stored as 0 is compared as 1.0. For example, stored values 0, 16384 and
            // 32768 are compared as 1.0, 0.5 and 1.0.
            if (stAdjustment.usMonochromeToneRed == 0f)
            {	//32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usMonochromeToneRed = 1f;
            }
            stAdjustment.usMonochromeToneGreen = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_MONOTONE_GREEN), stAdjustment.usMonochromeToneGreen) / 32768f;
            if (stAdjustment.usMonochromeToneGreen == 0f)
            {	//32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usMonochromeToneGreen = 1f;
            }
            // Blue is the last channel guarded before the three channels are packed into the
            // FColorFloat used for preset matching.
            stAdjustment.usMonochromeToneBlue = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_MONOTONE_BLUE), stAdjustment.usMonochromeToneBlue) / 32768f;
            if (stAdjustment.usMonochromeToneBlue == 0f)
            {	//32kよる排他制御を行っていないワークとの乖離を防ぐ(32Kをかけ合わせる仕様の場合、値0で送られてくるとエラーがおきる)
                stAdjustment.usMonochromeToneBlue = 1f;
            }

            //モノクロトーンプリセット識別のカスタム追加による強制設定
            stAdjustment.eMonochromeTonePreset = 11f;

            //FileIOデータからカラーコードを生成
            FColorFloat monotornfioColor = new FColorFloat(stAdjustment.usMonochromeToneRed, stAdjustment.usMonochromeToneGreen, stAdjustment.usMonochromeToneBlue);

            //上記FileIOデータから生成したカラーコードをモノクロトーンプリセットデータと比較
            //上位では未比較のデータ同士であったためここでは丸めあり比較
            foreach (MonoTornDispData data in MONOTONE_DISP_DATAS)
            {
                // eMonochromeTonePreset was set to 11 just above, and that value stays if no table
                // entry matches. Entries with a null color are skipped so they can never be
                // selected.
                if (data.color == null)
                {
                    continue;
                }
                else
                {
                    //色ずれ誤差を含めた差分判定調整値
                    double hutt_s = 0.025;

                    // The file's tone color is compared with the entry color using 0.025 as the
                    // allowed difference, which the existing note ties to color drift. The first
                    // matching entry in table order sets the preset and stops the loop, so when
                    // two entries both fall within tolerance, the earlier one wins.
                    if (monotornfioColor.roundValueCompareTo(data.color, hutt_s) == true)
                    {
                        // The preset is cast to int and then stored in the float field, which
                        // replaces the default 11.
                        stAdjustment.eMonochromeTonePreset = (int)data.preset;
                        break;
                    }
                }
            }

            //【9】トリミング
            uint TrimmigEffectTagKind = (uint)ColorIfd;

            // An eProcessMode of exactly 1.0, described as monochrome in the existing note, makes
            // trimming come from the monochrome section. Any other value, including 0, uses the
            // color section. Both branches assign, so the initial ColorIfd value only matters as a
            // declaration.
            if (stAdjustment.eProcessMode == 1f)
            {   //モノクローム(DPPの場合)
                TrimmigEffectTagKind = (uint)MonochromeIfd;
            }
            else
            {   //モノクローム以外
                TrimmigEffectTagKind = (uint)ColorIfd;
            }

            // The rectangle's four edges are copied unchanged into the trimming fields, which the
            // aspect ratio calls below then read back.
            stRECT rd = SetAdjustmentParametersFileIO.FileIOToStructRectData(IfParam.cFileInfo, (EmTagID)(TrimmigEffectTagKind | (uint)EmTagID.SE_DC_TRIMMING_EFFECT_TAG));
            stAdjustment.usTrimmingLeft = rd.left;
            stAdjustment.usTrimmingTop = rd.top;
            stAdjustment.usTrimmingRight = rd.right;
            stAdjustment.usTrimmingBottom = rd.bottom;

            // Width and height are taken as absolute differences, so a rectangle stored with right
            // below left or top above bottom still gives a positive size. For example, left 100,
            // right 4100, top 3000 and bottom 0 give 4000 by 3000. The value stored here is
            // replaced by the GetAspectRatioSetting result in the next statement, which works from
            // the four trimming edges and the data format.
            stAdjustment.eAspectRatioEnum = (int)DortanexPhotoProUtility.getAspectRateFromCropPos((ushort)Math.Abs(rd.right - rd.left), (ushort)Math.Abs(rd.top - rd.bottom),
                                                                                                                                  (ushort)stAdjustment.usDCCroppingRaw, IfParam.cFileInfo.DataFormat);

            /* （参照）
             * 編集エンジンから取得した切出し情報の補正を実施
             * 現在のトリミング枠の情報、アスペクト比の情報の取得を行う稀に、デフォルトのフルフレームとなるデータを持っている場合
             * が、存在するため、実施する */

            //ftnIRG_CL_cropPositionChangingが行うトリミングアスペクトぶれの防止
            stAdjustment.eAspectRatioEnum = (int)DortanexPhotoProUtility.GetAspectRatioSetting((ushort)stAdjustment.usTrimmingLeft, (ushort)stAdjustment.usTrimmingTop,
                                                                                                                                                (ushort)stAdjustment.usTrimmingRight, (ushort)stAdjustment.usTrimmingBottom,
                                                                                                                                                IfParam.cFileInfo.DataFormat);

            //【10】パラメトリック
            //カラー系HPCorrect切り分け処理の実装
            stAdjustment.bColorHPCorrectionSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_PARAMETRIC_CORRECT_SWITCH_TAG), stAdjustment.bColorHPCorrectionSwitch);
            //モノクローム系HPCorrect切り分け処理の実装
            stAdjustment.bMonochromeHPCorrectionSwitch = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_PARAMETRIC_CORRECT_SWITCH_MONO_TAG), stAdjustment.bMonochromeHPCorrectionSwitch);

            //【11】色再現
            IfdEntry GCRCAdjEntry = IfParam.cFileInfo.fineIfdEntry((EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_GRAY_REGI_ADJUST_TAG));
            // If the gray removal tag is absent, the value is set to 1.0, which the existing note
            // describes as the maximum of the color adjustment. The noise tags above use 0.5
            // instead, so the default for a missing tag depends on the tag.
            if (GCRCAdjEntry == null)
            {   //存在しないタグ呼び出しの際はカラー調整の最大値。（タグ不在の場合は数字ダイアルで最大値一致のため。。profileの同様の処理に合わせる)
                stAdjustment.usGCRemovalColor = 1f;
            }
            else
            {   //タグ存在時は通常の値取得
                // When the tag exists, the stored value is used as read, with no scaling.
                stAdjustment.usGCRemovalColor = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_GRAY_REGI_ADJUST_TAG), stAdjustment.usGCRemovalColor);
            }

            //【12】Tone Curve Editor
            //カラー
            stAdjustment.usToneCurveEditorRangeSlider1st = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_SHADOW_TAG), stAdjustment.usToneCurveEditorRangeSlider1st);
            // The tone curve editor's five range sliders and four curve points for color are read
            // unscaled from the color section.
            stAdjustment.usToneCurveEditorRangeSlider2nd = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_DARK_TAG), stAdjustment.usToneCurveEditorRangeSlider2nd);
            stAdjustment.usToneCurveEditorRangeSlider3rd = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_LIGHT_TAG), stAdjustment.usToneCurveEditorRangeSlider3rd);
            stAdjustment.usToneCurveEditorRangeSlider4th = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_HIGHLIGHT_TAG), stAdjustment.usToneCurveEditorRangeSlider4th);
            stAdjustment.usToneCurveEditorRangeSlider5th = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_SUBLIME_TAG), stAdjustment.usToneCurveEditorRangeSlider5th);
            stAdjustment.srShadowCurve = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_SHADOWS_TAG), stAdjustment.srShadowCurve);
            stAdjustment.srDarkCurve = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_DARK_TAG), stAdjustment.srDarkCurve);
            stAdjustment.srLightCurve = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_LIGHT_TAG), stAdjustment.srLightCurve);
            stAdjustment.srHighlightCurve = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_HIGHLIGHTS_TAG), stAdjustment.srHighlightCurve);

            //モノクローム
            //mono追加
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_SHADOW_MONO_TAG), stAdjustment.usToneCurveEditorRangeSlider1st);
            // The monochrome tone curve reads pass the color-side slider and curve fields read
            // just above as their third argument, not the monochrome fields. The color tone curve
            // block must therefore run before this one to keep what these calls receive.
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_DARK_MONO_TAG), stAdjustment.usToneCurveEditorRangeSlider2nd);
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_LIGHT_MONO_TAG), stAdjustment.usToneCurveEditorRangeSlider3rd);
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_HIGHLIGHT_MONO_TAG), stAdjustment.usToneCurveEditorRangeSlider4th);
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_RANGE_SLIDER_SUBLIME_MONO_TAG), stAdjustment.usToneCurveEditorRangeSlider5th);
            // The four monochrome curve points follow the same pattern, each taking the matching
            // color curve field as its third argument.
            stAdjustment.srToneCurveEditorShadowMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_SHADOWS_MONO_TAG), stAdjustment.srShadowCurve);
            stAdjustment.srToneCurveEditorDarkMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_DARK_MONO_TAG), stAdjustment.srDarkCurve);
            stAdjustment.srToneCurveEditorLightMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_LIGHT_MONO_TAG), stAdjustment.srLightCurve);
            // After this last monochrome curve point, the method ends by reading the color mode
            // effect slider from the color section.
            stAdjustment.srToneCurveEditorHighlightMonochrome = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)MonochromeIfd | (uint)EmTagID.SE_TONE_CURVE_EDITOR_HIGHLIGHTS_MONO_TAG), stAdjustment.srHighlightCurve);

            //Color Mode Effect部の読み込みを追加
            stAdjustment.srColorModeEffectSlider = SetAdjustmentParametersFileIO.FileIOToStructFloatData(IfParam.cFileInfo, (EmTagID)((uint)ColorIfd | (uint)EmTagID.SE_COLOR_MODE_EFFECT_TAG), stAdjustment.srColorModeEffectSlider);
        }
    }
}
