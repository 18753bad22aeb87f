/*
 * Writes the color adjustment values held in a ClassAdjustmentParameters object into tag entries
 * of an ImageFileInfo and its Ifd. There is one path for V4-style files, one for DNG files, and a
 * dispatcher that sends monochrome work to the matching V4 or DNG mono method. Both color paths
 * first ask MainProcess for the last SPPA section of the device detail data and turn it into a tag
 * kind. Each tag ID is then ORed with that kind to form the key handed to a setter helper. Some
 * values are forced or derived before they are written, and several of those overrides are stored
 * back into the caller's clsAdjustment object, so they remain after return. Each color method
 * returns the result of its last write, and trimming (V4) and aspect ratio (DNG) are written only
 * in EDIT mode.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// カラーのV4用画像調整パラメーター構造体をアプリ内調整パラメータークラスに設定・Set adjustment parameter struct to adjustment parameter class specific V4 color
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報管理構造体•mage file information management structure</param>
        /// <param name="clsAdjustment">アプリ内調整パラメータークラス•</param>
        /// <param name="ifd">画像ファイル情報管理構造体•image file information management structure</param>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificV4Color(ref ImageFileInfo imageFileInfo,
            ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode mode)
        {
            // 機器詳細情報の最終セクションを取得・Get the last section of device detail information
            E_SPPA_SELECT_GROUP lastSection
                = MainProcess.getInstance().getSppaLastSection(imageFileInfo, clsAdjustment.eProcessMode);

            // Device tag kind shared by every write in the V4 method. Each key is built as this
            // kind ORed with an EmTagID, so the same tag ID is written under the kind chosen here.
            EmTagKind emTagKindDev;
            // Maps the last SPPA section to a V4 tag kind. SPPA_GROUP2 gives TAGKIND_DEVICE8 and
            // SPPA_GROUP3 gives TAGKIND_DEVICE9. Every other section, including SPPA_GROUP1, falls
            // to TAGKIND_DEVICE7.
            switch (lastSection)
            {
                // SPPA_GROUP2 selects DEVICE8. The DNG path maps the same section to the numeric
                // code 0x302000 instead.
                case E_SPPA_SELECT_GROUP.SPPA_GROUP2:
                    emTagKindDev = EmTagKind.TAGKIND_DEVICE8;
                    break;
                // SPPA_GROUP3 selects DEVICE9, the highest kind used by this method.
                case E_SPPA_SELECT_GROUP.SPPA_GROUP3:
                    emTagKindDev = EmTagKind.TAGKIND_DEVICE9;
                    break;
                // The default branch catches SPPA_GROUP1 and any unlisted section value, so
                // emTagKindDev is always assigned before first use.
                default:
                    emTagKindDev = EmTagKind.TAGKIND_DEVICE7;
                    break;
            }

            // 露出・ Exposure
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_EXPOSURE,
                    clsAdjustment.srExposureColor, ref ifd);

            // コントラスト・Contrast
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CONTRAST,
                    clsAdjustment.srContrastColor, ref ifd
            );

            // シャドウ・shadow
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_SHADOW,
                    clsAdjustment.srShadowColor, ref ifd);

            // ハイライト・Highlight
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT,
                    clsAdjustment.srHighlightColor, ref ifd);

            // 彩度・Saturation
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_SATURATION,
                    clsAdjustment.srSaturationColor, ref ifd);

            // シャープネス・sharpness
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_SHARPNESS, clsAdjustment.srSharpnessColor, ref ifd);

            // フィルライト（X3Fのみ有効）・Fill light (only effective with X3F)
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_FILLLIGHT,
                    clsAdjustment.srX3FillLightColor, ref ifd);

            // アプリケーションに不備がある可能性があるため、ハイライト補正は、勝手に増幅値10/10で設定する
            if (imageFileInfo.FileType == EmFileType.FILETYPE_RAWX)
            {
                // For FILETYPE_RAWX only, highlight correction is overwritten as 10/10 on the
                // caller's clsAdjustment before it is written. The value set by the caller is lost
                // for RAWX files and stays 10/10 after this method returns. Other file types keep
                // and write their own ratio.
                clsAdjustment.srHighlightCorrection.slDen = 10;
                // Numerator and denominator must both be set before the write that follows, so the
                // tag receives 10/10 and not a mix of old and new parts.
                clsAdjustment.srHighlightCorrection.slNum = 10;
            }

            // ハイライト補正 11bit rgb（raw3,4の時のみ有効）
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT_CORRECTION,
                clsAdjustment.srHighlightCorrection, ref ifd);

            // カラー調整赤・Color Adjust Red
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_RED,
                    (object)clsAdjustment.usColorAdjustRed, ref ifd);

            // カラー調整緑・Color Adjust Green
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_GREEN,
                    (object)clsAdjustment.usColorAdjustGreen, ref ifd);

            // カラー調整青・Color Adjust Blue
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_BLUE,
                    (object)clsAdjustment.usColorAdjustBlue, ref ifd);

            // ホワイトバランスモード・White balance mode
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_WHITE_BALANCE_MODE,
                    (object)clsAdjustment.eWhiteBalancePreset, ref ifd);

            // 色温度・色温度カスタム値・Color temperature, Color temperature custom value
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_WHITE_BALANCE,
                    (object)((ushort)(clsAdjustment.srWhiteBalanceTemperature.slNum)), ref ifd);

            // カラーモード・color mode
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_MODE,
                    (object)clsAdjustment.eColorMode, ref ifd);

            // クロマノイズ除去・Chroma noise removal
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CHROMANOISEREMOVAL, clsAdjustment.srChromaNoiseColor, ref ifd);

            // 輝度ノイズ除去・Luminance noise removal
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_LUMINANCENOISEREMOVAL, clsAdjustment.srLumaNoiseColor, ref ifd);

            // Banding noise removal
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_BANDINGNOISEREMOVAL, clsAdjustment.srBandingNoiseColor, ref ifd);

            // 色収差補正・Chromatic aberration correction
            if (EColorAberrationSwitch.ON == clsAdjustment.eColorAberrationSwitch)
            {
                // The three-way switch is written as a boxed float rather than the enum. ON writes
                // 1.00f and AUTO writes 2.00f.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CA, (object)1.00f, ref ifd);
            }
            else if (EColorAberrationSwitch.AUTO == clsAdjustment.eColorAberrationSwitch)
            {
                // AUTO is encoded as 2.00f. Code that reads the CA tag back must map 2.00f to
                // AUTO, not to a larger ON value.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CA, (object)2.00f, ref ifd);
            }
            else
            {
                // Any switch value other than ON or AUTO, including OFF, writes 0.00f.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CA, (object)0.00f, ref ifd);
            }

            // 収差補正プロファイル・Aberration correction profile
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CAPROFILECONTROL, clsAdjustment.srColorAberrationProfile, ref ifd);

            // 倍率色収差補正量（赤）・Chromatic aberration correction amount (red)
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CA2D_RED, clsAdjustment.srColorAberrationRed, ref ifd);

            // 倍率色収差補正量（青）・Chromatic aberration correction amount (blue)
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_CA2D_BLUE, clsAdjustment.srColorAberrationBlue, ref ifd);

            // パープルフリンジ補正調整・Purple fringe correction adjustment
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DEFRINGE_SWITCH, (object)clsAdjustment.eDefringeSwitch, ref ifd);

            // 緑色の色相・Green color hue
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_HUE, (object)clsAdjustment.ssDefringeGreenHue, ref ifd);

            // 緑色の範囲・Green area
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_RANGE, clsAdjustment.srDefringeGreenRange, ref ifd);

            // 緑色のぼかし・Green blur
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_FUZZINESS, clsAdjustment.srDefringeGreenFuzziness, ref ifd);

            // マゼンタの色相・Magenta hue
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_HUE, (object)clsAdjustment.ssDefringeMagentaHue, ref ifd);

            // マゼンタの範囲・Magenta color range
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_RANGE, clsAdjustment.srDefringeMagentaRange, ref ifd);

            // マゼンタのぼかし・Magenta blur
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_FUZZINESS, clsAdjustment.srDefringeMagentaFuzziness, ref ifd);

            // トリミング領域・Trimming area
            if (EProcessMode.EDIT == mode)
            {
                // Trimming is written only when mode is EDIT. In every other mode this method
                // leaves the trimming tag untouched.
                EmTagID emTagId = EmTagID.EMTAGID_TRIMMING_AREA;
                // The rectangle is built in left, top, right, bottom order from the four trimming
                // fields of clsAdjustment. If the stRECT constructor's argument order changes, the
                // edges land in the wrong slots.
                stRECT trimmingRect
                    = new stRECT(
                        clsAdjustment.usTrimmingLeft, clsAdjustment.usTrimmingTop,
                        clsAdjustment.usTrimmingRight, clsAdjustment.usTrimmingBottom);
                // The rectangle uses the RECT-specific setter, not the SRATIONAL or object setter
                // used elsewhere in this method.
                setAdjustmentParameterToImageFileInfoV4_RECT(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)emTagId, trimmingRect, ref ifd);
            }

            // 色収差/偏波フィルターコントロール（差分補正のオンオフ）・Color aberration/polarization filter control (ON/OFF of differential correction)
            if (0 == imageFileInfo.DataFormat)
            {
                // When DataFormat is still 0, MainProcess is asked to resolve the input image data
                // format for imageFileInfo before the switch below tests DataFormat.
                MainProcess.getInstance().getInputImageDataformat(imageFileInfo);    // ★再代入
            }
            // Decides whether color HP correction may stay on, based on the data format.
            switch (imageFileInfo.DataFormat)
            {
                // The six X3L/X3C VS/HS formats, with and without Pola, all share one branch. A
                // new format of this family has to be added here and to the GC removal switch
                // further down.
                case (uint)XDataFormat.FKIND_X3L_VS:
                case (uint)XDataFormat.FKIND_X3L_VS_Pola:
                case (uint)XDataFormat.FKIND_X3L_HS:
                case (uint)XDataFormat.FKIND_X3L_HS_Pola:
                case (uint)XDataFormat.FKIND_X3C_HS:
                case (uint)XDataFormat.FKIND_X3C_HS_Pola:
                    // For these formats the switch is forced off on the caller's clsAdjustment, so
                    // the tag below is written as 0 whatever the user chose. The change remains on
                    // the object after return.
                    clsAdjustment.bColorHPCorrectionSwitch = false;
                    break;
                // All other formats keep the caller's bColorHPCorrectionSwitch unchanged.
                default:
                    break;
            }
            // The bool is not written directly. It is turned into the literal 1 or 0 and passed as
            // an object.
            if (true == clsAdjustment.bColorHPCorrectionSwitch)
            {
                // true writes 1.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_HP_CORRECTION, 1, ref ifd);
            }
            else
            {
                // false, or any format forced off above, writes 0.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLOR_HP_CORRECTION, 0, ref ifd);
            }

            // Residual Color noise reduction
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_RESIDUAL_COLOR_NR, clsAdjustment.srResidualColor, ref ifd);

            // GC removal
            if (0 == imageFileInfo.DataFormat)
            {
                // Same DataFormat check as before the HP correction switch. It only calls
                // MainProcess again if DataFormat is still 0 at this point.
                MainProcess.getInstance().getInputImageDataformat(imageFileInfo);    // ★再代入
            }
            // Same six-format set as the HP correction switch, with the opposite kind of override:
            // GC removal is forced on.
            switch (imageFileInfo.DataFormat)
            {
                // These cases must list the same formats as the earlier switch. A format listed in
                // only one switch would get only one of the two overrides.
                case (uint)XDataFormat.FKIND_X3L_VS:
                case (uint)XDataFormat.FKIND_X3L_VS_Pola:
                case (uint)XDataFormat.FKIND_X3L_HS:
                case (uint)XDataFormat.FKIND_X3L_HS_Pola:
                case (uint)XDataFormat.FKIND_X3C_HS:
                case (uint)XDataFormat.FKIND_X3C_HS_Pola:
                    // Forces usGCRemovalColor to 1 on the caller's object for these formats, so
                    // the tag below is written as 1 regardless of the stored value.
                    clsAdjustment.usGCRemovalColor = 1;
                    break;
                // Other formats keep the stored usGCRemovalColor.
                default:
                    break;
            }
            // Only the exact value 1 counts as on. Any other value, for example 2, falls to the
            // else branch and is written as 0.
            if (1 == clsAdjustment.usGCRemovalColor)
            {
                // On: writes the literal 1.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_GC_REMOVAL, 1, ref ifd);
            }
            else
            {
                // Off: writes the literal 0 for any usGCRemovalColor other than 1.
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                    (uint)emTagKindDev | (uint)EmTagID.EMTAGID_GC_REMOVAL, 0, ref ifd);
            }

            // トーンカーブ操作スライダー1+2・Tone curve operation slider 1+2
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER1, (object)clsAdjustment.usToneCurveEditorRangeSlider1st, ref ifd);

            // トーンカーブ操作スライダー2+3・Tone curve operation slider 2+3
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER2, (object)clsAdjustment.usToneCurveEditorRangeSlider2nd, ref ifd);

            // トーンカーブ操作スライダー3+4・Tone curve operation slider 3+4
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER3, (object)clsAdjustment.usToneCurveEditorRangeSlider3rd, ref ifd);

            // トーンカーブ操作スライダー4+5・Tone curve operation slider 4+5
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER4, (object)clsAdjustment.usToneCurveEditorRangeSlider4th, ref ifd);

            // トーンカーブ操作スライダー5+6・Tone curve operation slider 5+6
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER5, (object)clsAdjustment.usToneCurveEditorRangeSlider5th, ref ifd);

            // Shadow Curve Gamma
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_SHADOW_CURVE, clsAdjustment.srShadowCurve, ref ifd);

            // Dark Curve Gamma
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_DARK_CURVE, clsAdjustment.srDarkCurve, ref ifd);

            // Light Curve Gamma
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_LIGHT_CURVE, clsAdjustment.srLightCurve, ref ifd);

            // Highlight Curve Gamma
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT_CURVE, clsAdjustment.srHighlightCurve, ref ifd);

            // Color Mode Effect Slider
            return setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo,
                (uint)emTagKindDev | (uint)EmTagID.EMTAGID_COLORMODE_EFFECT_SLIDER, clsAdjustment.srColorModeEffectSlider, ref ifd);
        }

        /// <summary>
        /// カラーのDNG用画像調整パラメーター構造体をアプリ内調整パラメータークラスに設定・Set adjustment parameter struct to adjustment parameter class specific DNG color
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報管理構造体•mage file information management structure</param>
        /// <param name="clsAdjustment">アプリ内調整パラメータークラス•</param>
        /// <param name="ifd">画像ファイル情報管理構造体•image file information management structure</param>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificDngColor(ref ImageFileInfo imageFileInfo,
            ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode eProcessMode)
        {
            // ①戻り値・return value
            EmReturn emRet = new EmReturn();

            // ②機器詳細タグコードを取得する。・②Get device detail tag code.
            uint usTagKindDev;
            // Gets the numeric device detail tag code for DNG from the last SPPA section. For
            // example, SPPA_GROUP2 gives 0x302000, and the exposure key is 0x302000 ORed with
            // EMTAGID_EXPOSURE.
            usTagKindDev = getTagKindDNG(imageFileInfo, eProcessMode);

            // Every DNG write runs inside this try. An exception from any setter or from the
            // aspect-ratio lookup stops the sequence, so the later tags are not written, and the
            // catch returns emRet as it stood after the last completed write.
            try
            {
                // 露出・ Exposure
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_EXPOSURE,
                            clsAdjustment.srExposureColor, ref ifd);

                // コントラスト・Contrast
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_CONTRAST,
                            clsAdjustment.srContrastColor, ref ifd);

                // シャドウ・shadow
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_SHADOW,
                            clsAdjustment.srShadowColor, ref ifd);

                // ハイライト・Highlight
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT,
                            clsAdjustment.srHighlightColor, ref ifd);

                // 彩度・Saturation
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_SATURATION,
                            clsAdjustment.srSaturationColor, ref ifd);

                // シャープネス・sharpness
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                            usTagKindDev | (uint)EmTagID.EMTAGID_SHARPNESS, clsAdjustment.srSharpnessColor, ref ifd);

                // フィルライト（X3Fのみ有効）・Fill light (only effective with X3F)
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_FILLLIGHT,
                            clsAdjustment.srX3FillLightColor, ref ifd);

                // ハイライト補正 11bit rgb（raw3,4の時のみ有効）
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT_CORRECTION,
                    clsAdjustment.srHighlightCorrection, ref ifd);

                // カラー調整赤・Color Adjust Red
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_RED,
                            (object)clsAdjustment.usColorAdjustRed, ref ifd, EmFieldType.TIFF_NOTYPE);

                // カラー調整緑・Color Adjust Green
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_GREEN,
                            (object)clsAdjustment.usColorAdjustGreen, ref ifd, EmFieldType.TIFF_NOTYPE);

                // カラー調整青・Color Adjust Blue
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_COLOR_ADJUST_BLUE,
                            (object)clsAdjustment.usColorAdjustBlue, ref ifd, EmFieldType.TIFF_NOTYPE);

                // ホワイトバランスモード・White balance mode
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_WHITE_BALANCE_MODE,
                            (object)clsAdjustment.eWhiteBalancePreset, ref ifd, EmFieldType.TIFF_NOTYPE);

                // カラーモード・color mode
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_COLOR_MODE,
                            (object)clsAdjustment.eColorMode, ref ifd, EmFieldType.TIFF_NOTYPE);
                
                // デュオトーンプリセット・DuoTone preset
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_DUO_TONE,
                            (object)clsAdjustment.eDuoTonePreset, ref ifd, EmFieldType.TIFF_NOTYPE);

                // クロマノイズ除去・Chroma noise removal
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_CHROMANOISEREMOVAL, clsAdjustment.srChromaNoiseColor, ref ifd);

                // 輝度ノイズ除去・Luminance noise removal
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_LUMINANCENOISEREMOVAL, clsAdjustment.srLumaNoiseColor, ref ifd);

                // バンディングノイズ除去・Banding noise removal
                clsAdjustment.srBandingNoiseColor.slNum = 2;
                // Banding noise is overwritten as 2/4 on the caller's clsAdjustment before
                // writing. The DNG tag always receives 2/4, and the object keeps that value after
                // return.
                clsAdjustment.srBandingNoiseColor.slDen = 4;
                // Banding noise is written from the just-overwritten field, so the 2/4 set above
                // is what is stored.
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_BANDINGNOISEREMOVAL, clsAdjustment.srBandingNoiseColor, ref ifd);

                // カラー収差補正の操作可能判定フラグがfalseの場合はOFF相当・If the judgment flag for whether color aberration correction is available is false, it is equivalent to OFF
                if (!clsAdjustment.bColorAberrationAllowedOFF)
                {
                    // 色収差補正・Chromatic aberration correction
                    EColorAberrationSwitch emCASwitch =
                        DortanexPhotoProUtility.getColorAberrationSwitchStatus(clsAdjustment.eColorAberrationSwitch);
                    // When bColorAberrationAllowedOFF is false, the stored switch is first mapped
                    // through getColorAberrationSwitchStatus and that result is written. The CA
                    // profile control tag is not written in this branch.
                    emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                        usTagKindDev | (uint)EmTagID.EMTAGID_CA, (object)emCASwitch, ref ifd, EmFieldType.TIFF_NOTYPE);
                }
                else
                {
                    // When OFF is allowed, the switch is written as stored and the CA profile
                    // control is written after it. The profile is therefore only recorded in this
                    // branch.
                    emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                        usTagKindDev | (uint)EmTagID.EMTAGID_CA, (object)clsAdjustment.eColorAberrationSwitch, ref ifd, EmFieldType.TIFF_NOTYPE);

                    // 倍率色収差補正プロファイル・Chromatic aberration correction profile
                    emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                        usTagKindDev | (uint)EmTagID.EMTAGID_CAPROFILECONTROL, clsAdjustment.srColorAberrationProfile, ref ifd);
                }

                // 倍率色収差補正量（赤）・Chromatic aberration correction amount (red)
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_CA2D_RED, clsAdjustment.srColorAberrationRed, ref ifd);

                // 倍率色収差補正量（青）・Chromatic aberration correction amount (blue)
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_CA2D_BLUE, clsAdjustment.srColorAberrationBlue, ref ifd);

                // パープルフリンジ補正調整・Purple fringe correction adjustment
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DEFRINGE_SWITCH, (object)clsAdjustment.eDefringeSwitch, ref ifd, EmFieldType.TIFF_NOTYPE);

                // 緑色の色相・Green color hue
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_HUE, (object)clsAdjustment.ssDefringeGreenHue, ref ifd, EmFieldType.TIFF_NOTYPE);

                // 緑色の範囲・Green area
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_RANGE, clsAdjustment.srDefringeGreenRange, ref ifd);

                // 緑色のぼかし・Green blur
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_GREEN_FUZZINESS, clsAdjustment.srDefringeGreenFuzziness, ref ifd);

                // マゼンタの色相・Magenta hue
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_HUE, (object)clsAdjustment.ssDefringeMagentaHue, ref ifd, EmFieldType.TIFF_NOTYPE);

                // マゼンタの範囲・Magenta color range
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_RANGE, clsAdjustment.srDefringeMagentaRange, ref ifd);

                // マゼンタのぼかし・Magenta blur
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DF_MAGENTA_FUZZINESS, clsAdjustment.srDefringeMagentaFuzziness, ref ifd);

                // 色温度カスタム値・Color temperature custom value
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_WHITE_BALANCE,
                            (object)clsAdjustment.srWhiteBalanceTemperature.slNum, ref ifd, EmFieldType.TIFF_NOTYPE);

                // Residual Color Noise Reduction
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_RESIDUAL_COLOR_NR, clsAdjustment.srResidualColor, ref ifd);

                // Highlight Curve Gamma
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_HIGHLIGHT_CURVE, clsAdjustment.srHighlightCurve, ref ifd);

                // Light Curve Gamma
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_LIGHT_CURVE, clsAdjustment.srLightCurve, ref ifd);

                // Aspect ratio is written only in EDIT mode. It starts from
                // clsAdjustment.eAspectRatio and may be replaced using crop data already in
                // imageFileInfo. clsAdjustment itself is not changed, because only the local copy
                // is reassigned.
                if (eProcessMode == EProcessMode.EDIT)
                {
                    // アスペクト比が編集モードの場合はDFから取得する
                    E_ASPECT_RATIO_SETTING eAspectRatio = clsAdjustment.eAspectRatio;

                    // DFに記録されていない場合は編集開始FileInfoから取得する
                    IfdEntry iEntry = imageFileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.EMTAGID_ASPECTRATIOCROP)
                        ? imageFileInfo.IfdInfo.list[(uint)EmTagID.EMTAGID_ASPECTRATIOCROP] : null;
                    // The crop entry is used only if it exists and has at least three values,
                    // because index 2 is read below. Otherwise eAspectRatio stays at the value
                    // taken from clsAdjustment.
                    if (null != iEntry && 3 <= iEntry.Value.Count)
                    {
                        // The AspectData entry is found by the aspect stored in clsAdjustment, not
                        // by the local eAspectRatio. Its isDcCrop flag drives both tests below,
                        // even after the local value has changed.
                        Const.AspectData data = Const.ASPECT_STRING_DATAS.Find(data => data.Aspect == clsAdjustment.eAspectRatio);
                        // DNG_MERRIL files take a separate, simpler rule. Other DNG files use the
                        // isDcCrop checks.
                        if (EmFileType.EMFILETYPE_DNG_MERRIL == imageFileInfo.FileType)
                        {
                            // For DNG_MERRIL, a third crop value above 0 gives Crop16_9 and 0
                            // gives ASPECT_FULL. This replaces the stored aspect entirely.
                            eAspectRatio = (byte)iEntry.Value[2] > 0 ? E_ASPECT_RATIO_SETTING.Crop16_9 : E_ASPECT_RATIO_SETTING.ASPECT_FULL;
                        }
                        else
                        {
                            // For other DNG files, a nonzero third crop value on an aspect whose
                            // data is not a DC crop switches to Crop_16_9_by_Another.
                            if ((byte)iEntry.Value[2] > 0 && false == data.isDcCrop)
                            {
                                // This assignment can still be replaced by the Crop1_1 test below,
                                // because that test runs afterwards.
                                eAspectRatio = E_ASPECT_RATIO_SETTING.Crop_16_9_by_Another;
                            }

                            // IASPECT_FULLからCROPに変わっていた場合。
                            ushort[] aspects = new ushort[4];
                            // Reads the separate EMTAGID_ASPECTRATIO tag into a four-element
                            // array. Only the first element is used.
                            imageFileInfo.getTagValue(EmTagID.EMTAGID_ASPECTRATIO, ref aspects);

                            // A first aspect value of 7 together with an isDcCrop entry gives
                            // Crop1_1. Because this test comes last, it wins over
                            // Crop_16_9_by_Another when both conditions hold.
                            if (aspects[0] == 7 && data.isDcCrop)
                            {
                                // Crop1_1 becomes the value written to the aspect ratio tag.
                                eAspectRatio = E_ASPECT_RATIO_SETTING.Crop1_1;
                            }
                        }
                    }

                    // Writes the aspect ratio that was finally chosen as an enum object under the
                    // current device kind.
                    emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                        usTagKindDev | (uint)EmTagID.EMTAGID_ASPECT_RATIO, (object)eAspectRatio, ref ifd, EmFieldType.TIFF_NOTYPE);
                }

                // Dark Curve Gamma
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DARK_CURVE, clsAdjustment.srDarkCurve, ref ifd);

                // Shadow Curve Gamma
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_SHADOW_CURVE, clsAdjustment.srShadowCurve, ref ifd);


                // トーンカーブ操作スライダー1+2・Tone curve operation slider 1+2
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER1, (object)clsAdjustment.usToneCurveEditorRangeSlider1st, ref ifd, EmFieldType.TIFF_SHORT);

                // 陰影補正オン・オフ
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_SHADINGCORRECTIONSWITCH, (object)clsAdjustment.bShadingCorrectionSwitchColor, ref ifd,
                    EmFieldType.TIFF_NOTYPE);

                // カラー陰影補正：赤・color shading correction: red
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_SHADINGCORRECTION_RED,
                            clsAdjustment.srShadingCorrectionRedColor, ref ifd);

                // カラー陰影補正：青・color shading correction: blue
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, usTagKindDev | (uint)EmTagID.EMTAGID_SHADINGCORRECTION_BLUE,
                    clsAdjustment.srShadingCorrectionBlueColor, ref ifd);

                // トーンカーブ操作スライダー2+3・Tone curve operation slider 2+3
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER2, (object)clsAdjustment.usToneCurveEditorRangeSlider2nd, ref ifd, EmFieldType.TIFF_SHORT);

                // トーンカーブ操作スライダー3+4・Tone curve operation slider 3+4
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER3, (object)clsAdjustment.usToneCurveEditorRangeSlider3rd, ref ifd, EmFieldType.TIFF_SHORT);

                // トーンカーブ操作スライダー4+5・Tone curve operation slider 4+5
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER4, (object)clsAdjustment.usToneCurveEditorRangeSlider4th, ref ifd, EmFieldType.TIFF_SHORT);

                // トーンカーブ操作スライダー5+6・Tone curve operation slider 5+6
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITOR_RANGE_SLIDER5, (object)clsAdjustment.usToneCurveEditorRangeSlider5th, ref ifd, EmFieldType.TIFF_SHORT);

                // Color Mode Effect Slider
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_COLORMODE_EFFECT_SLIDER, clsAdjustment.srColorModeEffectSlider, ref ifd);

                // 色収差補正上書き・Chromatic aberration correction overwrite
                clsAdjustment.srColorAberrationControl.slNum = 0;
                // Chromatic aberration manual control is overwritten as 0/10 on the caller's
                // object before writing. Any value supplied by the caller is replaced, and the
                // object keeps 0/10 afterwards.
                clsAdjustment.srColorAberrationControl.slDen = 10;
                // Writes the overwritten control. The DNG tag always receives 0/10.
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_CAPROFILEMANULCONTROL, clsAdjustment.srColorAberrationControl, ref ifd);

                // 色周辺光量補正オン・オフ・Color peripheral light correction on/off
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_VIGNETTINGPROFILECONTROL,
                    (object)clsAdjustment.bVignettingProfileSwitchColor, ref ifd,
                    EmFieldType.TIFF_NOTYPE);

                // 周辺光量補正（半径）・Peripheral light correction (radius)
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_VIGNETTINGMANUALRADIUS, clsAdjustment.srVignettingManualRadiusColor, ref ifd);

                // 周辺光量補正（光量）・Peripheral light correction (light amount)
                emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_VIGNETTINGMANUALAMOUNT, clsAdjustment.srVignettingManualAmountColor, ref ifd);

                // 歪曲収差補正オン・オフ
                bool isMassView = clsAdjustment.bDistortionProfileSwitchColor;
                // isMassView starts from bDistortionProfileSwitchColor. When bDistortionAllowedOFF
                // is false it is forced to true, and the distortion profile control tag is not
                // written.
                if (!clsAdjustment.bDistortionAllowedOFF)
                {
                    // OFF非搭載レンズの場合はON相当にしておく
                    isMassView = true;
                }
                else
                {
                    // The profile control is written only when OFF is allowed.
                    emRet = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo,
                        usTagKindDev | (uint)EmTagID.EMTAGID_DISTORTIONPROFILECONTROL, clsAdjustment.srDistortionProfileControlColor, ref ifd);
                }
                // The distortion switch is written in both branches, either as the stored bool or
                // as the forced true.
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DISTORTIONPROFILESWITCH,
                    (object)isMassView, ref ifd, EmFieldType.TIFF_NOTYPE);

                // 回折補正オン・オフ
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_DIFFRACTIONSWITCH,
                    (object)clsAdjustment.bDiffractionSwitchColor, ref ifd,
                    EmFieldType.TIFF_NOTYPE);

                // Last write of the DNG sequence. Its result becomes the method's return value,
                // and the earlier emRet values are overwritten without being examined.
                emRet = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo,
                    usTagKindDev | (uint)EmTagID.EMTAGID_TONECURVEEDITORSELECTTYPE,
                    (object)clsAdjustment.eToneCurveEditorStringColor, ref ifd,
                    EmFieldType.TIFF_NOTYPE);
            }
            catch
            {
                // The exception is swallowed. The caller receives the last stored emRet, or the
                // default EmReturn if the first write threw, and the exception itself is not
                // passed on.
                return emRet;
            }

            // Reached only when every write completed, so this is the tone curve editor select
            // type result.
            return emRet;
        }

        /// <summary>
        /// 機器詳細情報の最終セクションのタグコードを取得・Get device details information final section tag code
        /// </summary>
        /// <param name="imageFileInfo">画像調整情報を更新するFileInfoオブジェクト</param>
        /// <returns>対象RAWの機器詳細情報タグコード</returns>
        public static uint getTagKindDNG(ImageFileInfo imageFileInfo, EProcessMode eProcessMode)
        {
            // 機器詳細情報の最終セクションを取得
            E_SPPA_SELECT_GROUP lastSection
                = MainProcess.getInstance().getSppaLastSection(imageFileInfo, eProcessMode);

            // ②機器詳細タグコードを取得する。
            uint usTagKindDev = 0;
            // Maps the last SPPA section to a numeric DNG device code, which callers OR with an
            // EmTagID.
            switch (lastSection)
            {
                // SPPA_GROUP3 gives 0x303000.
                case E_SPPA_SELECT_GROUP.SPPA_GROUP3:
                    usTagKindDev = 0x303000;
                    break;
                // SPPA_GROUP2 gives 0x302000.
                case E_SPPA_SELECT_GROUP.SPPA_GROUP2:
                    usTagKindDev = 0x302000;
                    break;
                // SPPA_GROUP1 and any unlisted section share 0x301000, so a valid code is always
                // returned.
                case E_SPPA_SELECT_GROUP.SPPA_GROUP1:
                default:
                    usTagKindDev = 0x301000;
                    break;
            }
            // The 0 set at declaration is never returned, because every switch path assigns a
            // code.
            return usTagKindDev;
        }

        /// <summary>
        /// モノクロ用画像調整パラメーター構造体をアプリ内調整パラメータークラスに設定・Set adjustment parameter structure for monochrome image to adjustment parameter class in application
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報管理構造体・image file information management structure</param>
        /// <param name="clsAdjustment">アプリ内調整パラメータークラス・Application internal adjustment parameter class</param>
        /// <param name="ifd">タグ情報管理構造体・tag information management structure</param>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificMono(ref ImageFileInfo imageFileInfo,
            ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode mode)
        {
            // Default EmReturn. It is returned unchanged when the file type is none of X3F, RAWX,
            // DNG or DNG_MERRIL, and in that case no tags are written.
            EmReturn emRet = new EmReturn();

            // モノクロのV4用画像調整パラメーター構造体・V4 image adjustment parameter structure for monochrome
            if (EmFileType.EMFILETYPE_X3F == imageFileInfo.FileType || EmFileType.FILETYPE_RAWX == imageFileInfo.FileType)
            {
                // X3F and RAWX files take the V4 monochrome path.
                emRet = AdjustmentParametersStructDataToClassDataSpecificV4Mono(ref imageFileInfo, clsAdjustment, ref ifd, mode);
            }
            // モノクロのDNG用画像調整パラメーター構造体・DNG image adjustment parameter structure for monochrome
            else if (EmFileType.EMFILETYPE_DNG == imageFileInfo.FileType ||
                        EmFileType.EMFILETYPE_DNG_MERRIL == imageFileInfo.FileType)
            {
                // Both DNG and DNG_MERRIL files take the DNG monochrome path.
                emRet = AdjustmentParametersStructDataToClassDataSpecificDngMono(ref imageFileInfo, clsAdjustment, ref ifd, mode);
            }

            // Returns the result from whichever monochrome method ran, or the default when neither
            // branch matched.
            return emRet;
        }
    }
}
