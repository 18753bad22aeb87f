/*
 * Turns an image's adjustment settings into metadata entries and appends them to an Ifd. Each
 * setting that IsFieldPresentsOrg reports as present becomes one IfdEntry with a numeric tag, a
 * field type (BYTE, SHORT, SRATIONAL or ASCII), a count and a value size. The main public method
 * writes the shared tags first, then either the colour set or the monochrome set depending on the
 * process mode, so only one of those two branches runs per call. Both branches reuse many of the
 * same tag numbers, each filled from the active mode's own fields. The make* helpers build the
 * entries and keep no state, and the class holds only constants, so one instance can serve any
 * number of calls. Entries go to addEntry in code order, and a setting that is absent, or fails
 * its data-format, file-type or ISO-speed check, adds nothing.
 */
using System;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class SetIfdFromAdjustParameter
    {
        /// <summary>
        /// Fixed denominator for the three colour-adjust components. 1 &lt;&lt; 15 is 32768, so a
        /// stored 32768 is written as 32768/32768 = 1.0 and a stored 16384 as 0.5.
        /// </summary>
        private const int COLOR_slDen = ((int)1 << 15);
        /// <summary>
        /// Denominator for the two defringe hue tags. It turns the stored whole number into a
        /// rational with the same value, e.g. a hue of -20 becomes -20/1.
        /// </summary>
        private const int DEFRINGEHUE_slDen = 1;
        /// <summary>
        /// DataFormat values checked by the high-pass and GC-removal blocks; only files that report
        /// 35 or 36 get those tags.
        /// </summary>
        private const uint DATAFORMAT_RAW_SDQ = 35u;
        private const uint DATAFORMAT_RAW_SDQH = 36u;

        public SetIfdFromAdjustParameter()
        {
        }

        /// <summary>
        /// Writes the shared tags, then exactly one mode-specific set, into ifd. clAdjustParam
        /// supplies both the values and the presence flags. fileInfo is read only inside the colour
        /// and mono branches, for the data-format and file-type checks. Nothing is cleared from ifd
        /// first, so calling this twice on the same ifd calls addEntry again for every tag; how
        /// repeated tags are handled is up to Ifd.
        /// </summary>
        public void setIfdMakerNoteJpegTiffFromAdjustParam(Ifd ifd,
                                                                    ClassAdjustmentParameters clAdjustParam,
                                                                    ImageFileInfo fileInfo)
        {
            // Starts as colour. Only an eProcessMode of exactly Monochrome sets it, so every other
            // mode value takes the colour branch.
            bool Mono_flag = false;

            //共通パラメータのセット
            setTagCommon(ifd, clAdjustParam);

            //Color / Mono の分岐
            if (clAdjustParam.eProcessMode == EProcessMode.Monochrome)
            {
                Mono_flag = true;
            }

            // setTagCommon has already run at this point, so the mode tags always follow the
            // aspect-ratio and rotation entries in insertion order.
            if (Mono_flag == false)
            {
                // Colour path: fileInfo drives the data-format, DNG and ISO checks inside it.
                setTagColor(ifd, clAdjustParam, fileInfo);
            }
            else
            {
                // Monochrome path; none of the colour-only tags, such as saturation or the colour
                // mode string, are written on this path.
                setTagMono(ifd, clAdjustParam, fileInfo);
            }

            return;
        }

        /// <summary>
        /// Writes the tags both modes share. Aspect ratio is written only when all four crop
        /// margins are present. A set with top, left and right margins but no bottom margin gets no
        /// aspect-ratio entry, even if eAspectRatio holds a value.
        /// </summary>
        private void setTagCommon(Ifd ifd, ClassAdjustmentParameters clAdjustParam)
        {
            if ((SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.CropMarginRight)) &&
                (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.CropMarginTop)) &&
                (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.CropMarginLeft)) &&
                (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.CropMarginBottom)))
            {
                // アスペクト比
                var aspectRatio = clAdjustParam.eAspectRatio;
                // The enum is cast straight to byte, so its numeric value goes into a single BYTE
                // entry. In an unchecked context, a value above 255 would keep only its low eight
                // bits.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)524402, ((byte)aspectRatio));
                ifd.addEntry(ifdEntry);
            }

            // 回転
            IfdEntry ifdRotateEntry = makeIfdEntryUshort((EmTagID)274, ((ushort)clAdjustParam.eRotate));
            // Rotation has no presence check. Tag 274 is added on every call, from whatever
            // eRotate holds, cast to a ushort.
            ifd.addEntry(ifdRotateEntry);
        }

        /// <summary>
        /// Writes only the rotation entry that setTagCommon also produces, with no aspect ratio and
        /// no mode tags. Using it together with setIfdMakerNoteJpegTiffFromAdjustParam on one ifd
        /// calls addEntry twice for tag 274.
        /// </summary>
        public void setIfdJpegTiffFromAdjustParam(Ifd ifd,
                                                          ClassAdjustmentParameters clAdjustParam)
        {
            // 回転
            IfdEntry ifdRotateEntry = makeIfdEntryUshort((EmTagID)274, ((ushort)clAdjustParam.eRotate));
            ifd.addEntry(ifdRotateEntry);
        }

        /// <summary>
        /// Colour-mode tags. Each block checks presence, builds one entry with a make* helper and
        /// adds it. Most values copy a signed rational's slNum/slDen pair as they are. The
        /// exceptions are: flags turned into 0/1, enums cast to byte or mapped to strings, values
        /// gated by data format, file type or ISO speed, and the colour triple with its fixed
        /// denominator.
        /// </summary>
        private void setTagColor(Ifd ifd,
                                    ClassAdjustmentParameters clAdjustParam,
                                    ImageFileInfo fileInfo)
        {
            //Color (カラー) 露出
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ExposureColor))
            {
                // Numerator and denominator are passed on unchanged. Nothing reduces the fraction
                // or checks for a zero denominator, so a stored 3/6 is written as 3/6 and a 0
                // denominator is written as 0.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524300
                , clAdjustParam.srExposureColor.slNum
                , clAdjustParam.srExposureColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）コントラスト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ContrastColor))
            {

                // Tags 524300 to 524306 (apart from 524304) are shared with the monochrome branch;
                // each holds the value of whichever mode is active.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524301
                , clAdjustParam.srContrastColor.slNum
                , clAdjustParam.srContrastColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）シャドウ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadowColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524302
                , clAdjustParam.srShadowColor.slNum
                , clAdjustParam.srShadowColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）ハイライト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.HighlightColor))
            {

                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524303
                , clAdjustParam.srHighlightColor.slNum
                , clAdjustParam.srHighlightColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）彩度
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.SaturationColor))
            {
                // Saturation has no monochrome counterpart, so tag 524304 appears only for colour
                // processing.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524304
                , clAdjustParam.srSaturationColor.slNum
                , clAdjustParam.srSaturationColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）シャープネス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.SharpnessColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524305
                , clAdjustParam.srSharpnessColor.slNum
                , clAdjustParam.srSharpnessColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）X3ライト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.X3FillLightColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524306
                , clAdjustParam.srX3FillLightColor.slNum
                , clAdjustParam.srX3FillLightColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //ハイパイフィルター
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorHPCorrectionSwitch))
            {
                // The high-pass switch is written only for DataFormat 35 or 36; any other format
                // skips it even when the setting is present. The single | evaluates both
                // comparisons, which gives the same result as || because neither comparison has
                // side effects.
                if ((fileInfo.DataFormat == DATAFORMAT_RAW_SDQ)
                    | (fileInfo.DataFormat == DATAFORMAT_RAW_SDQH))
                {
                    // The flag becomes a SHORT: true gives 1, false gives 0.
                    ushort ushortTemp = 0;
                    if (clAdjustParam.bColorHPCorrectionSwitch == true)
                    {
                        ushortTemp = (ushort)1;
                    }
                    IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)524411, ushortTemp);
                    ifd.addEntry(ifdEntry);
                }
            }

            //Color（カラー）GC成分除去
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.GCRemovalColor))
            {
                // Same data-format gate as the high-pass block, here written with ||.
                if ((fileInfo.DataFormat == DATAFORMAT_RAW_SDQ)
                    || (fileInfo.DataFormat == DATAFORMAT_RAW_SDQH))
                {
                    ushort ushortTemp = 0;
                    // Only a stored value of exactly 1 is written as 1. A stored 0, 2 or any other
                    // value is written as 0, so the tag only ever holds 0 or 1.
                    if (clAdjustParam.usGCRemovalColor == 1)
                    {
                        ushortTemp = (ushort)1;
                    }
                    IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528406, ushortTemp);
                    ifd.addEntry(ifdEntry);
                }
            }

            //ハイライト補正
            if ((SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.HighlightCorrection))
                && (fileInfo.FileType != EmFileType.DNG))
            {
                // Highlight correction is skipped for DNG files even when the setting is present;
                // every other file type gets it.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528385
                , clAdjustParam.srHighlightCorrection.slNum
                , clAdjustParam.srHighlightCorrection.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color カラー調整
            if ((SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAdjustRed))
                    && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAdjustGreen))
                    && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAdjustBlue)))
            {
                // Written only when all three components are present; if any one is missing, none
                // is written. Each component becomes a numerator over 32768, so red 49152, green
                // 32768 and blue 16384 give 1.5, 1.0 and 0.5.
                int[] intHRed = { clAdjustParam.usColorAdjustRed, COLOR_slDen };
                int[] intGRed = { clAdjustParam.usColorAdjustGreen, COLOR_slDen };
                int[] intBRed = { clAdjustParam.usColorAdjustBlue, COLOR_slDen };
                // One entry holds all three rationals in red, green, blue order, with count 3 and
                // 24 bytes of value data.
                IfdEntry ifdEntry = makeIfdEntrySRational3Int2((EmTagID)524308
                , intHRed
                , intGRed
                , intBRed);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）ルミナンスノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.LumaNoiseColor))
            {
                // Luma noise is written only when checkIsoSpeed accepts the process version and
                // ISO speed. The monochrome branch writes the same tag 524315 without this check.
                if (DortanexPhotoProUtility.checkIsoSpeed(clAdjustParam.eProcessVersion, clAdjustParam.ulIsoSpeed) == true)
                {
                    IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524315
                        , clAdjustParam.srLumaNoiseColor.slNum
                        , clAdjustParam.srLumaNoiseColor.slDen);
                    ifd.addEntry(ifdEntry);
                }
            }

            //Color（カラー）クロミナンスノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ChromaNoiseColor))
            {
                // Chroma noise uses the same ISO gate and has no monochrome counterpart.
                if (DortanexPhotoProUtility.checkIsoSpeed(clAdjustParam.eProcessVersion, clAdjustParam.ulIsoSpeed) == true)
                {
                    IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524314
                        , clAdjustParam.srChromaNoiseColor.slNum
                        , clAdjustParam.srChromaNoiseColor.slDen);
                    ifd.addEntry(ifdEntry);
                }
            }

            //Color（カラー）バンディングノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.BandingNoiseColor))
            {

                // Banding noise, like the residual noise below, has no ISO gate in either mode.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528386
                    , clAdjustParam.srBandingNoiseColor.slNum
                    , clAdjustParam.srBandingNoiseColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color (カラー)レジデュアルノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ResidualColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528405

                    , clAdjustParam.srResidualColor.slNum
                    , clAdjustParam.srResidualColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）色収差補正スイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAberrationSwitch))
            {
                // Switch enums are stored by their numeric value in one BYTE rather than reduced
                // to 0/1, so a value other than 0 or 1 is written as it is.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528388
                , (byte)clAdjustParam.eColorAberrationSwitch);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）色収差補正プロファイル
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAberrationProfile))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528389
                    , clAdjustParam.srColorAberrationProfile.slNum
                    , clAdjustParam.srColorAberrationProfile.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）色収差補正レッド色相
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAberrationRed))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528390
                    , clAdjustParam.srColorAberrationRed.slNum
                    , clAdjustParam.srColorAberrationRed.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）色収差補正ブルー色相
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAberrationBlue))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528391
                    , clAdjustParam.srColorAberrationBlue.slNum
                    , clAdjustParam.srColorAberrationBlue.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正スイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeSwitch))
            {
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528392
                    , (byte)clAdjustParam.eDefringeSwitch);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正グリーン色相
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeGreenHue))
            {
                // The hue is a whole number widened to int and paired with denominator 1. This
                // differs from the range and fuzziness tags, which carry their own slDen. A hue of
                // 15 is written as 15/1.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528393
                    , (int)clAdjustParam.ssDefringeGreenHue
                    , DEFRINGEHUE_slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正グリーンレンジ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeGreenRange))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528394
                    , clAdjustParam.srDefringeGreenRange.slNum
                    , clAdjustParam.srDefringeGreenRange.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正グリーンファジネス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeGreenFuzziness))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528395
                    , clAdjustParam.srDefringeGreenFuzziness.slNum
                    , clAdjustParam.srDefringeGreenFuzziness.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正マゼンタ色相
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeMagentaHue))
            {
                // Magenta hue follows the same whole-number rule as green hue.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528396
                    , (int)clAdjustParam.ssDefringeMagentaHue
                    , DEFRINGEHUE_slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正マゼンタレンジ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeMagentaRange))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528397
                    , clAdjustParam.srDefringeMagentaRange.slNum
                    , clAdjustParam.srDefringeMagentaRange.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）パープルフリンジ補正マゼンタファジネス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DefringeMagentaFuzziness))
            {

                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528398
                    , clAdjustParam.srDefringeMagentaFuzziness.slNum
                    , clAdjustParam.srDefringeMagentaFuzziness.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー） 色処理
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorMode))
            {
                // Colour mode and white balance are written as text from the utility's
                // enum-to-string mapping, not as numbers. The string's length sets the entry's
                // count and value size in makeIfdEntryAscii.
                string strTemp = DortanexPhotoProUtility.getStringFromEnum_ColorMode(clAdjustParam.eColorMode);
                IfdEntry ifdEntry = makeIfdEntryAscii((EmTagID)524349, strTemp);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）ホワイトバランス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.WhiteBalancePreset))
            {
                // A null string from the mapping would throw a NullReferenceException in
                // makeIfdEntryAscii, at strVal.Length.
                string strTemp = DortanexPhotoProUtility.getStringFromEnum_WhiteBalancePreset(clAdjustParam.eWhiteBalancePreset);
                IfdEntry ifdEntry = makeIfdEntryAscii((EmTagID)524295, strTemp);
                ifd.addEntry(ifdEntry);
            }

            //Color(カラー)シャドウカーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorShadowColor))
            {
                // The colour curves read srShadowCurve, srDarkCurve, srLightCurve and
                // srHighlightCurve. The mono branch fills the same tags, 528407 to 528410, from
                // its ToneCurveEditor*Monochrome fields.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528407
                    , clAdjustParam.srShadowCurve.slNum
                    , clAdjustParam.srShadowCurve.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color(カラー)暗部カーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorDarkColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528408
                    , clAdjustParam.srDarkCurve.slNum
                    , clAdjustParam.srDarkCurve.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）明部カーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorLightColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528409
                    , clAdjustParam.srLightCurve.slNum
                    , clAdjustParam.srLightCurve.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color（カラー）ハイライトカーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorHighlightColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528410
                    , clAdjustParam.srHighlightCurve.slNum
                    , clAdjustParam.srHighlightCurve.slDen);
                ifd.addEntry(ifdEntry);
            }

            //トーンカーブスライダー左右セレクト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider1st))
            {
                // The five range-slider positions are written unchanged as single SHORT values
                // under tags 528411 to 528415. Each slider has its own presence check, so any
                // subset can be written.
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528411, clAdjustParam.usToneCurveEditorRangeSlider1st);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider2nd))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528412, clAdjustParam.usToneCurveEditorRangeSlider2nd);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider3rd))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528413, clAdjustParam.usToneCurveEditorRangeSlider3rd);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider4th))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528414, clAdjustParam.usToneCurveEditorRangeSlider4th);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider5th))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528415, clAdjustParam.usToneCurveEditorRangeSlider5th);
                ifd.addEntry(ifdEntry);
            }

            //カラーモード＿エフェクトのスライダー
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorModeEffectSlider))
            {
                // The colour effect slider uses tag 528417; the monochrome tone effect slider uses
                // a different tag, 528418.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528417
                    , clAdjustParam.srColorModeEffectSlider.slNum
                    , clAdjustParam.srColorModeEffectSlider.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Tone Curve EditorのRGB,R,G,BをMetadataに記録する
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorStringColor))
            {
                // The tone-curve channel selection is stored as the enum's numeric value in a
                // BYTE. It shares tag 528429 with the mono branch.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528429
                    , (byte)clAdjustParam.eToneCurveEditorStringColor);
                ifd.addEntry(ifdEntry);
            }

            //Profileスイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DistortionProfileSwitchColor))
            {
                // Same bool-to-byte pattern used by every switch below: 1 when true, 0 when false.
                byte byteENABLE = 0;
                if (clAdjustParam.bDistortionProfileSwitchColor == true)
                {
                    byteENABLE = 1;
                }

                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528426
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }
            //Profile Control
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DistortionProfileControlColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528427
                    , clAdjustParam.srDistortionProfileControlColor.slNum
                    , clAdjustParam.srDistortionProfileControlColor.slDen);
                ifd.addEntry(ifdEntry);
            }
            //Color収差 Control PARAM
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorAberrationControl))
            {
                // Tags here are not in numeric order (528427 comes before 528419). Entries reach
                // addEntry in code order, so any sorting is left to Ifd.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528419
                    , clAdjustParam.srColorAberrationControl.slNum
                    , clAdjustParam.srColorAberrationControl.slDen);
                ifd.addEntry(ifdEntry);
            }
            //回折補正SWITCHのフラグ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DiffractionSwitchColor))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bDiffractionSwitchColor == true)
                {
                    byteENABLE = 1;
                }

                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528428
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }
            //SAE Profileスイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingProfileSwitchColor))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bVignettingProfileSwitchColor == true)
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528423
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //SAE radius
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingManualRadiusColor))
            {
                // The manual vignetting radius and amount are written whether or not the profile
                // switch above is on; each depends only on its own presence flag.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528424
                , clAdjustParam.srVignettingManualRadiusColor.slNum
                , clAdjustParam.srVignettingManualRadiusColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //SAE amount
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingManualAmountColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528425
                    , clAdjustParam.srVignettingManualAmountColor.slNum
                    , clAdjustParam.srVignettingManualAmountColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //シェーディング補正のフラグ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionSwitchColor))
            {
                // Shading correction follows the same pattern: the switch as a 0/1 byte, and red
                // and blue as independent rationals, each written on its own presence flag.
                byte byteENABLE = 0;
                if (clAdjustParam.bShadingCorrectionSwitchColor == true)
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528420, byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //Shading correction red
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionRedColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528421
                    , clAdjustParam.srShadingCorrectionRedColor.slNum
                    , clAdjustParam.srShadingCorrectionRedColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Shading correction blue		
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionBlueColor))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528422
                    , clAdjustParam.srShadingCorrectionBlueColor.slNum
                    , clAdjustParam.srShadingCorrectionBlueColor.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Color(カラー) Duo Tone プリセット
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DuoTonePreset))
            {
                // Duo tone preset is the last colour tag. Like the other presets, it is stored as
                // the enum's numeric value in a BYTE.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528434
                    , (byte)clAdjustParam.eDuoTonePreset);
                ifd.addEntry(ifdEntry);
            }
        }

        /// <summary>
        /// Monochrome counterpart of setTagColor, with the same block pattern. It reuses tag
        /// numbers where a setting exists in both modes and adds mono-only tags: colour mixing,
        /// film grain, vignetting effect, tone colour and tone preset. It omits colour-only
        /// settings such as saturation, GC removal, highlight correction, chroma noise, the colour
        /// triple, colour aberration, defringe, duo tone, and the colour mode and white balance
        /// strings.
        /// </summary>
        private void setTagMono(Ifd ifd,
                        ClassAdjustmentParameters clAdjustParam,
                        ImageFileInfo fileInfo)
        {
            //Mono　露出
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ExposureMonochrome))
            {

                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524300
                , clAdjustParam.srExposureMonochrome.slNum
                , clAdjustParam.srExposureMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono コントラスト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ContrastMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524301
                , clAdjustParam.srContrastMonochrome.slNum
                , clAdjustParam.srContrastMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono シャドウ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadowMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524302
                , clAdjustParam.srShadowMonochrome.slNum
                , clAdjustParam.srShadowMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　ハイライト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.HighlightMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524303
                , clAdjustParam.srHighlightMonochrome.slNum
                , clAdjustParam.srHighlightMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　シャープネス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.SharpnessMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524305
                , clAdjustParam.srSharpnessMonochrome.slNum
                , clAdjustParam.srSharpnessMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　X3ライト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.X3FillLightMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524306
                , clAdjustParam.srX3FillLightMonochrome.slNum
                , clAdjustParam.srX3FillLightMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //ハイパスフィルター切り替えフラグ(モノクローム)
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeHPCorrectionSwitch))
            {
                // Same data-format gate and same tag 524411 as the colour high-pass block, but fed
                // from the monochrome switch.
                if ((fileInfo.DataFormat == DATAFORMAT_RAW_SDQ)
                    | (fileInfo.DataFormat == DATAFORMAT_RAW_SDQH))
                {
                    ushort ushortTemp = 0;
                    if (clAdjustParam.bMonochromeHPCorrectionSwitch == true)
                    {
                        ushortTemp = (ushort)1;
                    }
                    IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)524411, ushortTemp);
                    ifd.addEntry(ifdEntry);
                }
            }

            //Mono モノパラ カラーミキシング
            if ((SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorMixingRed))
                && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorMixingGreen))
                && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ColorMixingBlue)))
            {
                // All three mixing values must be present or nothing is written. They go out as
                // three SHORTs in one entry with no denominator, unlike the colour triple's
                // rationals.
                IfdEntry ifdEntry = makeIfdEntryUshort3((EmTagID)528387
                , clAdjustParam.usColorMixingRed
                , clAdjustParam.usColorMixingGreen
                , clAdjustParam.usColorMixingBlue);
                ifd.addEntry(ifdEntry);
            }

            //Mono　フィルムグレイン
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.FilmGrainSwitch))
            {
                // Film grain switch as a 0/1 byte. The size and roughness below are written on
                // their own presence flags regardless of this switch.
                byte byteENABLE = 0;
                if (clAdjustParam.bFilmGrainSwitch == true)
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528399
                , byteENABLE);
                ifd.addEntry(ifdEntry);
            }
            //Mono　サイズ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.FilmGrainSize))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528400
                    , clAdjustParam.srFilmGrainSize.slNum
                    , clAdjustParam.srFilmGrainSize.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　ラフネス
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.FilmGrainRoughness))
            {

                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528401
                    , clAdjustParam.srFilmGrainRoughness.slNum
                    , clAdjustParam.srFilmGrainRoughness.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラルミナンスノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.LumaNoiseMonochrome))
            {
                // No ISO-speed check here, unlike the colour luma noise block; the value is
                // written whenever it is present.
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)524315
                    , clAdjustParam.srLumaNoiseMonochrome.slNum
                    , clAdjustParam.srLumaNoiseMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラバンディングノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.BandingNoiseMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528386
                    , clAdjustParam.srBandingNoiseMonochrome.slNum
                    , clAdjustParam.srBandingNoiseMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　レジデュアルノイズ低減
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ResidualMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528405
                    , clAdjustParam.srResidualMonochrome.slNum
                    , clAdjustParam.srResidualMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラ白枠スイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingEffectSwitch))
            {
                byte byteENABLE = 0;
                // Equals(true) on a bool gives the same result as == true: 1 for true, 0 for
                // false.
                if (clAdjustParam.bVignettingEffectSwitch.Equals(true))
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528402
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラ白枠半径
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingEffectMidpoint))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528403
                    , clAdjustParam.srVignettingEffectMidpoint.slNum
                    , clAdjustParam.srVignettingEffectMidpoint.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラ白枠アマウント
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingEffectAmount))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528404
                    , clAdjustParam.srVignettingEffectAmount.slNum
                    , clAdjustParam.srVignettingEffectAmount.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono モノパラ トーンカラー
            if ((SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeToneRed))
                    && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeToneGreen))
                    && (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeToneBlue)))
            {
                // Tone colour needs all three components present and is stored as three SHORTs
                // under 524412.
                IfdEntry ifdEntry = makeIfdEntryUshort3((EmTagID)524412
                    , clAdjustParam.usMonochromeToneRed
                    , clAdjustParam.usMonochromeToneGreen
                    , clAdjustParam.usMonochromeToneBlue);
                ifd.addEntry(ifdEntry);
            }

            //Mono(モノクローム)シャドウカーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorShadowMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528407
                    , clAdjustParam.srToneCurveEditorShadowMonochrome.slNum
                    , clAdjustParam.srToneCurveEditorShadowMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono(モノクローム)暗部カーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorDarkMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528408
                , clAdjustParam.srToneCurveEditorDarkMonochrome.slNum
                , clAdjustParam.srToneCurveEditorDarkMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono(モノクローム)明部カーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorLightMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528409
                    , clAdjustParam.srToneCurveEditorLightMonochrome.slNum
                    , clAdjustParam.srToneCurveEditorLightMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono(モノクローム)ハイライトカーブ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorHighlightMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528410
                    , clAdjustParam.srToneCurveEditorHighlightMonochrome.slNum
                    , clAdjustParam.srToneCurveEditorHighlightMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //トーンカーブスライダー左右セレクト
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider1stMonochrome))
            {
                // Slider fields with the Monochrome suffix fill the same tags, 528411 to 528415,
                // as the colour sliders.
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528411, clAdjustParam.usToneCurveEditorRangeSlider1stMonochrome);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider2ndMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528412, clAdjustParam.usToneCurveEditorRangeSlider2ndMonochrome);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider3rdMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528413, clAdjustParam.usToneCurveEditorRangeSlider3rdMonochrome);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider4thMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528414, clAdjustParam.usToneCurveEditorRangeSlider4thMonochrome);
                ifd.addEntry(ifdEntry);
            }

            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneCurveEditorColorRangeSlider5thMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntryUshort((EmTagID)528415, clAdjustParam.usToneCurveEditorRangeSlider5thMonochrome);
                ifd.addEntry(ifdEntry);
            }

            //Mono Tone Curve Editorの文字列をMetadataに記録する
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ToneurveEditorStringMonochrome))
            {
                // The mono tone-curve channel selection is stored as a byte under the same tag as
                // in the colour branch.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528429
                    , (byte)clAdjustParam.eToneurveEditorStringMonochrome);
                ifd.addEntry(ifdEntry);
            }

            //Profileスイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DistortionProfileSwitchMonochrome))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bDistortionProfileSwitchMonochrome == true)
                {
                    byteENABLE = 1;
                }

                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528426, byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //Profile Control
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DistortionProfileControlMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528427, clAdjustParam.srDistortionProfileControlMonochrome.slNum,
                    clAdjustParam.srDistortionProfileControlMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //回折補正SWITCHのフラグ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.DiffractionSwitchMonochrome))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bDiffractionSwitchMonochrome == true)
                {
                    byteENABLE = 1;
                }

                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528428
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }
            //Vignette Profileスイッチ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingProfileSwitchMonochrome))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bVignettingProfileSwitchMonochrome == true)
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528423
                    , byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //Mono　SAE radius
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingManualRadiusMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528424
                , clAdjustParam.srVignettingManualRadiusMonochrome.slNum
                , clAdjustParam.srVignettingManualRadiusMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono SAE amount
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.VignettingManualAmountMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528425
                    , clAdjustParam.srVignettingManualAmountMonochrome.slNum
                    , clAdjustParam.srVignettingManualAmountMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono　シェーディング補正のフラグ
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionSwitchMonochrome))
            {
                byte byteENABLE = 0;
                if (clAdjustParam.bShadingCorrectionSwitchMonochrome == true)
                {
                    byteENABLE = 1;
                }
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528420, byteENABLE);
                ifd.addEntry(ifdEntry);
            }

            //Mono　 shading correction red
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionRedMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528421
                    , clAdjustParam.srShadingCorrectionRedMonochrome.slNum
                    , clAdjustParam.srShadingCorrectionRedMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono 　shading correction blue
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.ShadingCorrectionBlueMonochrome))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528422
                    , clAdjustParam.srShadingCorrectionBlueMonochrome.slNum
                    , clAdjustParam.srShadingCorrectionBlueMonochrome.slDen);
                ifd.addEntry(ifdEntry);
            }

            //Mono MonochromeTone プリセット
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeTonePreset))
            {
                // Mono tone preset as an enum byte; its effect slider below uses tag 528418.
                IfdEntry ifdEntry = makeIfdEntryByte((EmTagID)528431
                    , (byte)clAdjustParam.eMonochromeTonePreset);
                ifd.addEntry(ifdEntry);
            }

            //Mono MonochromeTone エフェクトのスライダー
            if (SetAdjustmentParameters.IsFieldPresentsOrg(clAdjustParam, EAdjustmentParameters.MonochromeToneEffectSlider))
            {
                IfdEntry ifdEntry = makeIfdEntrySRationalFromInt2((EmTagID)528418
                    , clAdjustParam.srMonochromeToneEffectSlider.slNum
                    , clAdjustParam.srMonochromeToneEffectSlider.slDen);
                ifd.addEntry(ifdEntry);
            }
        }

        /// <summary>
        /// Builds one SRATIONAL entry holding three rationals. Each array gives its numerator at
        /// index 0 and denominator at index 1; any further elements are ignored. An array shorter
        /// than two elements throws IndexOutOfRangeException, and a null array throws
        /// NullReferenceException. Values are appended as numerator, denominator for R, then G,
        /// then B, six values in all.
        /// </summary>
        public IfdEntry makeIfdEntrySRational3Int2(EmTagID writeTagId,
                                                         int[] intR,
                                                         int[] intG,
                                                         int[] intB)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(intR[0]);
            ifdEntry.Value.Add(intR[1]);
            ifdEntry.Value.Add(intG[0]);
            ifdEntry.Value.Add(intG[1]);
            ifdEntry.Value.Add(intB[0]);
            ifdEntry.Value.Add(intB[1]);

            // count is the number of rationals (3), not the number of values. valueSize is 3 × 8 =
            // 24 bytes, because each SRATIONAL is two 4-byte integers.
            ifdEntry.count = 3;
            ifdEntry.valueSize = 6 * 4;
            ifdEntry.fieldType = EmFieldType.SRATIONAL;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }

        /// <summary>
        /// Builds one SHORT entry with three values in red, green, blue order.
        /// </summary>
        private IfdEntry makeIfdEntryUshort3(EmTagID writeTagId,
                                            ushort usRed,
                                            ushort usGreen,
                                            ushort usBlue)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(usRed);
            ifdEntry.Value.Add(usGreen);
            ifdEntry.Value.Add(usBlue);

            // Three 2-byte SHORTs make 6 bytes, so valueSize is 6; the single-value helpers leave
            // it at 0.
            ifdEntry.count = 3;
            ifdEntry.valueSize = 6;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }

        /// <summary>
        /// Builds a one-value SHORT entry.
        /// </summary>
        private IfdEntry makeIfdEntryUshort(EmTagID writeTagId,
                                            ushort usValue)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(usValue);
            ifdEntry.count = 1;
            // A single 2-byte SHORT gives valueSize 0. Across these helpers, valueSize is 0 for
            // data of 4 bytes or fewer and the byte count otherwise.
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }

        /// <summary>
        /// Builds one SRATIONAL entry from a numerator and denominator; most slider values in both
        /// branches go through here.
        /// </summary>
        private IfdEntry makeIfdEntrySRationalFromInt2(EmTagID writeTagId,
                                                       int intValNum,
                                                       int intValDen)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(intValNum);
            ifdEntry.Value.Add(intValDen);

            ifdEntry.count = 1;
            // One SRATIONAL is two 4-byte integers, i.e. 8 bytes. That is over 4, so valueSize is
            // nonzero.
            ifdEntry.valueSize = 2 * 4;
            ifdEntry.fieldType = EmFieldType.SRATIONAL;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }

        /// <summary>
        /// Builds a one-value BYTE entry. It is static because it uses no instance state.
        /// </summary>
        static private IfdEntry makeIfdEntryByte(EmTagID writeTagId,
                                                 byte byteVal)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(byteVal);
            ifdEntry.count = 1;
            // One byte fits in 4, so valueSize is 0.
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.BYTE;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }

        /// <summary>
        /// Builds an ASCII entry, storing the whole string as a single value.
        /// </summary>
        static private IfdEntry makeIfdEntryAscii(EmTagID writeTagId,
                                                  string strVal)
        {
            IfdEntry ifdEntry = null;

            ifdEntry = new IfdEntry();

            ifdEntry.Value.Add(strVal);
            // count is strVal's character count, e.g. a 9-character string gives count 9. A null
            // strVal throws NullReferenceException here at the latest.
            ifdEntry.count = strVal.Length;
            // valueSize applies the 4-byte rule to the character count: 9 characters give 9, while
            // 4 or fewer, e.g. 3, give 0.
            ifdEntry.valueSize = (strVal.Length > 4) ? strVal.Length : 0;
            ifdEntry.fieldType = EmFieldType.ASCII;
            ifdEntry.tagId = (uint)writeTagId;
            return ifdEntry;
        }
    }
}
