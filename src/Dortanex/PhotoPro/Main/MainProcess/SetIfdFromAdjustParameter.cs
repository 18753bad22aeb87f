/*
 * Converts a ClassAdjustmentParameters object into Exif/TIFF IFD entries for JPEG and TIFF output
 * and appends them to a caller-supplied Ifd through addEntry. The main public method first writes
 * the tags shared by both modes (aspect ratio and orientation). It then writes either the color
 * adjustment set or the monochrome set, chosen by eProcessMode. Within each set, a tag is written
 * only when IsFieldPresentsOrg reports its field, and a few tags also depend on the file's
 * DataFormat, its FileType or an ISO-speed check. Private factory helpers build each IfdEntry with
 * its field type, count and valueSize, and the class keeps no state between calls beyond two
 * constants.
 */
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Holds no instance fields, only the two denominator constants. One instance can therefore
    /// serve any number of Ifd objects and calls, since each method works only from its arguments
    /// and the Ifd it is handed.
    /// </summary>
    public class SetIfdFromAdjustParameter
    {
        /// <summary>
        /// 色合調整値の分母。
        /// </summary>
        private const int COLOR_slDen = 0x8000;
        /// <summary>
        /// デフリンジ色相の分母。
        /// </summary>
        private const int DEFRINGEHUE_slDen = 1;

        /// <summary>
        /// Nothing to set up, because the methods read only their parameters and the constants
        /// above.
        /// </summary>
        public SetIfdFromAdjustParameter()
        { }
        
        /// <summary>
        /// Exif情報に調整情報を設定する関数。
        /// 標準Exif情報マネージャからのコピー元を作る。
        /// JPEG/TIFF用。Maker Note版。
        /// </summary>
        /// <param name="ifd">書き込むExif情報</param>
        /// <param name="clAdjustParam">調整パラメータクラス</param>
        /// <param name="fileInfo">ファイル情報</param>
        public void setIfdMakerNoteJpegTiffFromAdjustParam(
                                                    Ifd ifd,
                                                    ClassAdjustmentParameters clAdjustParam,
                                                    ImageFileInfo fileInfo)
        {
            // Starts false, so every process mode except Monochrome ends up in the first branch
            // below; only the Monochrome comparison sets it true.
            bool bColor = false;

            // Runs before either mode-specific set. The aspect-ratio and Orientation entries are
            // therefore the first ones this call passes to addEntry, whatever the mode.
            setTagCommon(ifd, clAdjustParam);

            // Only an exact Monochrome value counts, and every other EProcessMode value is handled
            // by setTagColor.
            if (EProcessMode.Monochrome == clAdjustParam.eProcessMode)
            {
                bColor = true;
            }

            // The two branches are exclusive. One call writes either the color tags or the
            // monochrome tags, never both, so a tag ID used by both sets gets at most one value
            // from this method.
            if (bColor == false)
            {
                // The color path also needs fileInfo, which gates the RAW/X3F-only switches and
                // excludes highlight correction for FILE_TYPE_TIFF32.
                setTagColor(ifd, clAdjustParam,fileInfo);
            }
            else
            {
                // The monochrome path uses fileInfo only for the data-format check on its HP
                // correction switch.
                setTagMono(ifd, clAdjustParam, fileInfo);
            }
        }

        /// <summary>
        /// IFDパラメータ設定機能 共通部分 Maker Note版
        /// </summary>
        /// <param name="ifd">IFDパラメータクラス Maker Note</param>
        /// <param name="clAdjustParam">調整パラメータクラス</param>
        private void setTagCommon(Ifd ifd, ClassAdjustmentParameters clAdjustParam)
        {
            // Reused for each tag in turn. Every entry is a fresh object from a factory helper and
            // is handed to addEntry before the variable is overwritten.
            IfdEntry entry; //一時待避用

            //アスペクト比
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.OutputAspectRatio) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.OutputWidth) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.OutputHeight) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.CroppingSize) == true)
            {
                // All four output fields must be present for the ratio to be written. If any of
                // aspect ratio, width, height or cropping size is absent, no PP_AspectRatio entry
                // is produced, even though only eAspectRatio's value is stored.
                E_ASPECT_RATIO_SETTING eTmp = clAdjustParam.eAspectRatio;
                // The enum is narrowed to one BYTE. In C#'s default unchecked context, the
                // explicit cast keeps only the low eight bits, so only enum values from 0 to 255
                // survive intact.
                entry = makeIfdEntryByte(EmTagID.PP_AspectRatio, (byte)eTmp);
                ifd.addEntry(entry);
            }

            //回転角度
            entry = makeIfdEntryUshort(EmTagID.Orientation, (ushort)clAdjustParam.eRotate);
            // Orientation has no presence check. It is added on every call from eRotate cast to
            // ushort, so whatever eRotate holds, including its default value, reaches the Ifd.
            ifd.addEntry(entry);
        }

        /// <summary>
        /// IFDパラメータ設定機能 JPEG/TIFF用 先頭部分 Maker Note版
        /// </summary>
        /// <param name="ifd">IFDパラメータクラス Maker Note版</param> 
        /// <param name="clAdjustParam">調整パラメータクラス</param>
        public void setIfdJpegTiffFromAdjustParam(
                                Ifd ifd,
                                ClassAdjustmentParameters clAdjustParam)
        {
            //回転角度
            IfdEntry entry;
            // Writes the same Orientation tag as setTagCommon and nothing else. Using both methods
            // on one Ifd therefore calls addEntry twice with the Orientation tag ID.
            entry = makeIfdEntryUshort(EmTagID.Orientation, (ushort)clAdjustParam.eRotate);
            ifd.addEntry(entry);
        }

        /// <summary>
        /// IFDパラメータ設定機能 カラー部分 Maker Note版
        /// </summary>
        /// <param name="ifd">IFDパラメータクラス Maker Note版</param>
        /// <param name="clAdjustParam">調整パラメータクラス</param>
        /// <param name="fileInfo">ファイル情報</param>
        private void setTagColor(Ifd ifd,
                                 ClassAdjustmentParameters clAdjustParam,
                                 ImageFileInfo fileInfo)
        {
            // Each block below checks its own presence flag independently, so any subset of the
            // color adjustments can be written. The entries reach addEntry in the fixed order of
            // these blocks.
            IfdEntry entry; //一時待避用
            //露出値(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ExposureColor) == true)
            {
                // Numerator and denominator are copied straight from the stored signed rational,
                // with no reduction or sign normalization. An exposure held as 6/10 is therefore
                // written as 6/10, not as 3/5.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ExposureColor,
                                                      clAdjustParam.srExposureColor.slNum,
                                                      clAdjustParam.srExposureColor.slDen);
                ifd.addEntry(entry);
            }
            //コントラスト(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ContrastColor) == true)
            {
                // Contrast follows the exposure pattern exactly: a presence flag, then the stored
                // slNum/slDen pair written as one SRATIONAL with count 1.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ContrastColor,
                                                      clAdjustParam.srContrastColor.slNum,
                                                      clAdjustParam.srContrastColor.slDen);
                ifd.addEntry(entry);
            }
            //シャドー(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadowColor) == true)
            {
                // Shadow and highlight have separate presence flags, so either can be written
                // without the other.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadowColor,
                                                        clAdjustParam.srShadowColor.slNum,
                                                        clAdjustParam.srShadowColor.slDen);
                ifd.addEntry(entry);
            }
            //ハイライト(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.HighlightColor) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_HighlightColor,
                                                         clAdjustParam.srHighlightColor.slNum,
                                                         clAdjustParam.srHighlightColor.slDen);
                ifd.addEntry(entry);
            }
            //彩度(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.SaturationColor) == true)
            {
                // Saturation appears only in this color path, so PP_SaturationColor is written
                // only when the process mode is not Monochrome.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_SaturationColor,
                                                     clAdjustParam.srSaturationColor.slNum,
                                                     clAdjustParam.srSaturationColor.slDen);
                ifd.addEntry(entry);
            }
            //鮮鋭度(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.SharpnessColor) == true)
            {
                // The sharpness rational is passed through as stored, and any denominator, zero
                // included, reaches the entry unchanged.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_SharpnessColor,
                                                    clAdjustParam.srSharpnessColor.slNum,
                                                    clAdjustParam.srSharpnessColor.slDen);
                ifd.addEntry(entry);
            }
            //フィルライト(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.X3FillLightColor) == true)
            {
                // Fill light reads the X3-prefixed field and writes the X3-prefixed tag, passing
                // the rational through like the other color values.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_X3FillLightColor,
                                                    clAdjustParam.srX3FillLightColor.slNum,
                                                    clAdjustParam.srX3FillLightColor.slDen);
                ifd.addEntry(entry);
            }
            //新アルゴリズム説明用フラグ(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorHPCorrectionSwitch) == true)
            {
                // The HP correction flag is written only for the two data formats tested here. For
                // any other DataFormat the block is skipped even when the field is present, so the
                // tag is absent rather than 0.
                if (fileInfo.DataFormat == Consts.IMAGE_X3I_DF_RAW ||
                    fileInfo.DataFormat == Consts.IMAGE_X3I_DF_X3F)
                {
                    // Starts at 0, so a false switch is stored as 0 and only true becomes 1,
                    // giving a SHORT of exactly 0 or 1.
                    ushort usTmp = 0;
                    if (clAdjustParam.bColorHPCorrectionSwitch)
                    {
                        usTmp = 1;
                    }
                    entry = makeIfdEntryUshort(EmTagID.PP_ColorHPCorrectionSwitch, usTmp);
                    ifd.addEntry(entry);
                }
            }
            //カラースムース
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.GCRemoval) == true)
            {
                // Uses the same RAW/X3F restriction as the HP flag, so any other DataFormat never
                // gets a PP_GCRemoval entry.
                if (fileInfo.DataFormat == Consts.IMAGE_X3I_DF_RAW ||
                    fileInfo.DataFormat == Consts.IMAGE_X3I_DF_X3F)
                {
                    ushort usTmp = 0;
                    // Only a stored value of exactly 1 maps to 1. A stored 0, 2 or any other
                    // ushort is written as 0, so the tag is a strict on/off flag whatever
                    // usGCRemovalColor holds.
                    if (clAdjustParam.usGCRemovalColor == 1)
                    {
                        usTmp = 1;
                    }
                    entry = makeIfdEntryUshort(EmTagID.PP_GCRemoval, usTmp);
                    ifd.addEntry(entry);
                }
            }
            //ハイライト補正
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.HighlightCorrection) == true &&
                 fileInfo.FileType != EmFileType.FILE_TYPE_TIFF32)
            {
                // Highlight correction is written for every file type except FILE_TYPE_TIFF32. For
                // that type the value is dropped even when its field is present.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_HighlightCorrection,
                                                    clAdjustParam.srHighlightCorrection.slNum,
                                                    clAdjustParam.srHighlightCorrection.slDen);
                ifd.addEntry(entry);
            }
            //色合調整
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.R) == true &&
                    clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.G) == true &&
                    clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.B) == true)
            {
                // Each channel becomes a two-element {numerator, denominator} array over the
                // shared 0x8000 denominator, which is the shape makeIfdEntrySRational3Int2 reads.
                // For example, a red value of 40960 becomes {40960, 32768}, which reads as 1.25.
                int[] intR = { clAdjustParam.usColorAdjustRed, COLOR_slDen };
                int[] intG = { clAdjustParam.usColorAdjustGreen, COLOR_slDen };
                int[] intB = { clAdjustParam.usColorAdjustBlue, COLOR_slDen };

                // All three channels go into one PP_Balance entry with count 3. The block requires
                // R, G and B to be present, so a partial set writes nothing rather than a tag with
                // missing channels.
                entry = makeIfdEntrySRational3Int2(EmTagID.PP_Balance, intR, intG, intB);
                ifd.addEntry(entry);
            }
            //ルミナンスノイズリダクション
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.LumaNoiseColor) == true &&
               DortanexPhotoProUtility.checkIsoSpeed
                   (clAdjustParam.eProcessVersion, clAdjustParam.ulIsoSpeed) == true)
            {
                // Luma noise is written only when checkIsoSpeed accepts the pair of
                // eProcessVersion and ulIsoSpeed; when it returns false, the field is skipped even
                // though present. The && short-circuits, so checkIsoSpeed runs only after the
                // presence check succeeds.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_LumaNoiseColor,
                                                    clAdjustParam.srLumaNoiseColor.slNum,
                                                    clAdjustParam.srLumaNoiseColor.slDen);
                ifd.addEntry(entry);
            }
            //クロマノイズリダクション
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ChromaNoiseColor) == true &&
               DortanexPhotoProUtility.checkIsoSpeed
                    (clAdjustParam.eProcessVersion, clAdjustParam.ulIsoSpeed) == true)
            {
                // Chroma noise has the same ISO-speed gate. The check is evaluated again here
                // rather than reused from the luma block, and it depends on the same two inputs.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ChromaNoiseColor,
                                                    clAdjustParam.srChromaNoiseColor.slNum,
                                                    clAdjustParam.srChromaNoiseColor.slDen);
                ifd.addEntry(entry);
            }
            //帯状ノイズリダクション
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.BandingNoiseColor) == true)
            {
                // Banding and residual noise, unlike luma and chroma, have no ISO gate and depend
                // only on their presence flags.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_BandingNoiseColor,
                                                    clAdjustParam.srBandingNoiseColor.slNum,
                                                    clAdjustParam.srBandingNoiseColor.slDen);
                ifd.addEntry(entry);
            }
            //残留ノイズリダクション(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ResidualColor) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ResidualColor,
                                                    clAdjustParam.srResidualColor.slNum,
                                                    clAdjustParam.srResidualColor.slDen);
                ifd.addEntry(entry);
            }
            //色収差補正スイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorAberrationSwitch) == true)
            {
                // The enum switch is stored as a single BYTE through an explicit cast, like the
                // aspect ratio.
                entry = makeIfdEntryByte(EmTagID.PP_ColorAberrationSwitch,
                                       (byte)clAdjustParam.eColorAberrationSwitch);
                ifd.addEntry(entry);
            }
            //補正プロファイル(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorAberrationProfile) == true)
            {
                // The aberration profile is a rational, not an enum, so it keeps its stored
                // denominator.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ColorAberrationProfile,
                                                    clAdjustParam.srColorAberrationProfile.slNum,
                                                    clAdjustParam.srColorAberrationProfile.slDen);
                ifd.addEntry(entry);
            }
            //補正値R(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorAberrationRed) == true)
            {
                // Red and blue aberration values are written as separate single-rational tags
                // rather than combined into a triple like PP_Balance. No green value is written.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ColorAberrationRed,
                                                    clAdjustParam.srColorAberrationRed.slNum,
                                                    clAdjustParam.srColorAberrationRed.slDen);
                ifd.addEntry(entry);
            }
            //補正値B(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorAberrationBlue) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ColorAberrationBlue,
                                                    clAdjustParam.srColorAberrationBlue.slNum,
                                                    clAdjustParam.srColorAberrationBlue.slDen);
                ifd.addEntry(entry);
            }

            //デフリンジスイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeSwitch) == true)
            {
                // The defringe switch, then the green and magenta hue/range/fuzziness groups, are
                // each gated on their own. One colour group can therefore be written without the
                // other, and values can be written while the switch is absent.
                entry = makeIfdEntryByte(EmTagID.PP_DefringeSwitch,
                                       (byte)clAdjustParam.eDefringeSwitch);
                ifd.addEntry(entry);
            }
            //デフリンジ緑色相
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeGreenHue) == true)
            {
                // The hue comes from ssDefringeGreenHue as the numerator over the constant
                // DEFRINGEHUE_slDen instead of from a stored rational pair, so the written
                // rational equals the stored integer, sign included.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeGreenHue,
                                                      clAdjustParam.ssDefringeGreenHue,
                                                      DEFRINGEHUE_slDen);
                ifd.addEntry(entry);
            }
            //デフリンジ緑範囲
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeGreenRange) == true)
            {
                // Range and fuzziness, unlike hue, come from stored rationals and keep their own
                // denominators.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeGreenRange,
                                                    clAdjustParam.srDefringeGreenRange.slNum,
                                                    clAdjustParam.srDefringeGreenRange.slDen);
                ifd.addEntry(entry);
            }
            //デフリンジ緑調整量
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeGreenFuzziness) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeGreenFuzziness,
                                                     clAdjustParam.srDefringeGreenFuzziness.slNum,
                                                     clAdjustParam.srDefringeGreenFuzziness.slDen);
                ifd.addEntry(entry);
            }
            //デフリンジ赤紫色相
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeMagentaHue) == true)
            {
                // Magenta hue mirrors green hue: the integer field over the denominator 1.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeMagentaHue,
                                                      clAdjustParam.ssDefringeMagentaHue,
                                                      DEFRINGEHUE_slDen);
                ifd.addEntry(entry);
            }
            //デフリンジ赤紫範囲
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeMagentaRange) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeMagentaRange,
                                                    clAdjustParam.srDefringeMagentaRange.slNum,
                                                    clAdjustParam.srDefringeMagentaRange.slDen);
                ifd.addEntry(entry);
            }
            //デフリンジ赤紫調整量
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DefringeMagentaFuzziness) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DefringeMagentaFuzziness,
                                                   clAdjustParam.srDefringeMagentaFuzziness.slNum,
                                                   clAdjustParam.srDefringeMagentaFuzziness.slDen);
                ifd.addEntry(entry);
            }
            //カラーモード(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorMode) == true)
            {
                // Color mode is written as text. getStringFromEnum_ColorMode turns the enum into a
                // string, and that string is stored as an ASCII entry whose count is the string's
                // length.
                string strTmp = DortanexPhotoProUtility.getStringFromEnum_ColorMode(clAdjustParam.eColorMode);
                entry = makeIfdEntryAscii(EmTagID.PP_ColorMode, strTmp);
                ifd.addEntry(entry);
            }
            //ホワイトバランス
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.WhiteBalancePreset) == true)
            {
                string strTmp = DortanexPhotoProUtility.getStringFromEnum_WhiteBalancePreset(clAdjustParam.eWhiteBalancePreset);
                // White balance goes under the WhiteBalance tag ID rather than a PP_ one, and it
                // is also an ASCII string built from the preset enum.
                entry = makeIfdEntryAscii(EmTagID.WhiteBalance, strTmp);
                ifd.addEntry(entry);
            }

            //トーンカーブエディタ シャドウ(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorShadow) == true)
            {
                // The four tone-curve points read srShadowCurve, srDarkCurve, srLightCurve and
                // srHighlightCurve, whose names differ from the ToneCurveEditor presence flags
                // that gate them.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorShadow,
                                                    clAdjustParam.srShadowCurve.slNum,
                                                    clAdjustParam.srShadowCurve.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ダーク(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorDark) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorDark,
                                                    clAdjustParam.srDarkCurve.slNum,
                                                    clAdjustParam.srDarkCurve.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ライト(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorLight) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorLight,
                                                    clAdjustParam.srLightCurve.slNum,
                                                    clAdjustParam.srLightCurve.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ハイライト(カラー)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorHighlight) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorHighlight,
                                                    clAdjustParam.srHighlightCurve.slNum,
                                                    clAdjustParam.srHighlightCurve.slDen);
                ifd.addEntry(entry);
            }

            //トーンカーブエディタ スライドバー 1
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider1st) == true)
            {
                // Range sliders are plain ushorts, written as single SHORT values with no
                // denominator.
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider1st,
                                                    clAdjustParam.usToneCurveEditorRangeSlider1st);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 2
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider2nd) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider2nd,
                                                    clAdjustParam.usToneCurveEditorRangeSlider2nd);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 3
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider3rd) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider3rd,
                                                    clAdjustParam.usToneCurveEditorRangeSlider3rd);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 4
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider4th) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider4th,
                                                    clAdjustParam.usToneCurveEditorRangeSlider4th);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 5
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider5th) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider5th,
                                                    clAdjustParam.usToneCurveEditorRangeSlider5th);
                ifd.addEntry(entry);
            }

            //カラーモードエフェクト スライダー
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorModeEffectSlider) == true)
            {
                // The effect slider is a signed rational passed through like the adjustment values
                // above.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ColorModeEffectSlider,
                                       clAdjustParam.srColorModeEffectSlider.slNum,
                                       clAdjustParam.srColorModeEffectSlider.slDen);
                ifd.addEntry(entry);
            }
            //カラースイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorProcessParameterColor) == true)
            {
                // The byte written under PP_ProcessParameterColor is eToneCurveEditorStringColor,
                // while the presence flag checked is ColorProcessParameterColor.
                entry = makeIfdEntryByte(EmTagID.PP_ProcessParameterColor,
                                       (byte)clAdjustParam.eToneCurveEditorStringColor);
                ifd.addEntry(entry);
            }
            //収差補正プロファイルスイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DistortionProfileSwitchColor) == true)
            {
                // The boolean switch becomes BYTE 1 for true and 0 for false. The diffraction,
                // vignetting and shading switches below use the same mapping.
                byte ucTmp = clAdjustParam.bDistortionProfileSwitchColor ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_DistortionProfileColor, ucTmp);
                ifd.addEntry(entry);
            }
            //収差補正コントロール値
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DistortionProfileControlColor) == true)
            {
                // The distortion control value is written whether or not the profile switch above
                // is present or on.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DistortionProfileControlColor,
                                                     clAdjustParam.srDistortionProfileControlColor.slNum,
                                                     clAdjustParam.srDistortionProfileControlColor.slDen);
                ifd.addEntry(entry);
            }
            //色収差補正コントロール値
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorAberrationControl) == true)
            {
                // Color aberration control is gated only by its own flag, independent of the
                // aberration switch written earlier.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ColorAberrationControl,
                                                     clAdjustParam.srColorAberrationControl.slNum,
                                                     clAdjustParam.srColorAberrationControl.slDen);
                ifd.addEntry(entry);
            }
            //回折現象補正スイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DiffractionSwitchColor) == true)
            {
                // Writes a BYTE for the diffraction switch, with the same 0/1 mapping.
                byte ucTmp = clAdjustParam.bDiffractionSwitchColor ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_DiffractionColor, ucTmp);
                ifd.addEntry(entry);
            }

            //周辺光量補正(カラー プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingProfileSwitchColor) == true)
            {
                byte ucTmp = clAdjustParam.bVignettingProfileSwitchColor ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_VignettingProfileColor, ucTmp);
                ifd.addEntry(entry);
            }
            //周辺光量補正(カラー プロファイル 範囲)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingManualRadiusColor) == true)
            {
                // Vignetting radius and amount are written independently of the profile switch, so
                // a radius can be written with the switch absent or false.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingManualRadiusColor,
                                                   clAdjustParam.srVignettingManualRadiusColor.slNum,
                                                   clAdjustParam.srVignettingManualRadiusColor.slDen);
                ifd.addEntry(entry);
            }
            //周辺光量補正(カラー プロファイル 補正量)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingManualAmountColor) == true)
            {
                // The amount keeps its stored denominator, like the radius.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingManualAmountColor,
                                                     clAdjustParam.srVignettingManualAmountColor.slNum,
                                                     clAdjustParam.srVignettingManualAmountColor.slDen);
                ifd.addEntry(entry);
            }

            //シェーディング補正(カラー プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionSwitchColor) == true)
            {
                // Shading switch, red and blue follow the same pattern, and no green shading value
                // is written.
                byte ucTmp = clAdjustParam.bShadingCorrectionSwitchColor ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_ShadingCorrectionColor, ucTmp);
                ifd.addEntry(entry);
            }
            //シェーディング補正 赤(カラー プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionRedColor) == true)
            {
                // The red and blue shading rationals are separate entries with count 1 each.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadingCorrectionRedColor,
                                                   clAdjustParam.srShadingCorrectionRedColor.slNum,
                                                   clAdjustParam.srShadingCorrectionRedColor.slDen);
                ifd.addEntry(entry);
            }
            //シェーディング補正 青(カラー プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionBlueColor) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadingCorrectionBlueColor,
                                                   clAdjustParam.srShadingCorrectionBlueColor.slNum,
                                                   clAdjustParam.srShadingCorrectionBlueColor.slDen);
                ifd.addEntry(entry);
            }

            //トーンカーブエディタ プリセットスイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorPreset) == true)
            {
                // The preset written under PP_ToneCurveEditorPreset is taken from eDuoTonePreset
                // and narrowed to a BYTE.
                entry = makeIfdEntryByte(EmTagID.PP_ToneCurveEditorPreset,
                                       (byte)clAdjustParam.eDuoTonePreset);
                ifd.addEntry(entry);
            }
        }

        /// <summary>
        /// IFDパラメータ設定機能 白黒部分 Maker Note版
        /// </summary>
        /// <param name="ifd">IFDパラメータクラス Maker Note版</param>
        /// <param name="clAdjustParam">調整パラメータクラス</param>
        /// <param name="fileInfo">ファイル情報</param>
        private void setTagMono(Ifd ifd,
                                 ClassAdjustmentParameters clAdjustParam,
                                 ImageFileInfo fileInfo)
        {
            // Mirrors much of the color writer but reads the Monochrome fields and writes them
            // under the color tag IDs. A reader of the Ifd therefore sees the same tags carrying
            // monochrome values.
            IfdEntry entry; //一時待避用

            //露出値(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ExposureMonochrome) == true)
            {
                // Exposure from srExposureMonochrome goes to PP_ExposureColor. The same pairing of
                // a monochrome field with a color tag holds for contrast, shadow, highlight,
                // sharpness and fill light below.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ExposureColor,
                                                    clAdjustParam.srExposureMonochrome.slNum,
                                                    clAdjustParam.srExposureMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //コントラスト(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ContrastMonochrome) == true)
            {
                // Contrast is gated on ContrastMonochrome and written under PP_ContrastColor.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ContrastColor,
                                                    clAdjustParam.srContrastMonochrome.slNum,
                                                    clAdjustParam.srContrastMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //シャドー(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadowMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadowColor,
                                                    clAdjustParam.srShadowMonochrome.slNum,
                                                    clAdjustParam.srShadowMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //ハイライト(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.HighlightMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_HighlightColor,
                                                    clAdjustParam.srHighlightMonochrome.slNum,
                                                    clAdjustParam.srHighlightMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //鮮鋭度(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.SharpnessMonochrome) == true)
            {
                // This path has no saturation block, so PP_SaturationColor is never written when
                // the mode is Monochrome.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_SharpnessColor,
                                                    clAdjustParam.srSharpnessMonochrome.slNum,
                                                    clAdjustParam.srSharpnessMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //フィルライト(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.X3FillLightMonochrome) == true)
            {
                // Fill light writes the monochrome rational under the X3 color tag.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_X3FillLightColor,
                                                    clAdjustParam.srX3FillLightMonochrome.slNum,
                                                    clAdjustParam.srX3FillLightMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //新アルゴリズム説明用フラグ(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.MonochromeHPCorrectionSwitch) == true)
            {
                // Uses the same RAW/X3F data-format gate as the color version, and the result also
                // goes to PP_ColorHPCorrectionSwitch, now carrying bMonochromeHPCorrectionSwitch
                // as 0 or 1.
                if (fileInfo.DataFormat == Consts.IMAGE_X3I_DF_RAW ||
                    fileInfo.DataFormat == Consts.IMAGE_X3I_DF_X3F)
                {
                    ushort usTmp = 0;
                    if (clAdjustParam.bMonochromeHPCorrectionSwitch)
                    {
                        usTmp = 1;
                    }
                    entry = makeIfdEntryUshort(EmTagID.PP_ColorHPCorrectionSwitch, usTmp);
                    ifd.addEntry(entry);
                }
            }
            //カラーミキシング
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorMixingRed) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorMixingGreen) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ColorMixingBlue) == true)
            {
                // Color mixing is written as three SHORT values in one entry, red then green then
                // blue, and only when all three fields are present.
                entry = makeIfdEntryUshort3(EmTagID.PP_ColorMixing,
                                            clAdjustParam.usColorMixingRed,
                                            clAdjustParam.usColorMixingGreen,
                                            clAdjustParam.usColorMixingBlue);
                ifd.addEntry(entry);
            }
            //フィルムグレイン
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.FilmGrainSwitch) == true)
            {
                // Film grain switch, size and roughness exist only in this path. Size and
                // roughness are written whether or not the switch is present or on.
                byte ucTmp = clAdjustParam.bFilmGrainSwitch ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_FilmGrain, ucTmp);
                ifd.addEntry(entry);
            }
            //グレインサイズ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.FilmGrainSize) == true)
            {
                // Grain size keeps its stored numerator and denominator unchanged.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_FilmGrainSize,
                                                    clAdjustParam.srFilmGrainSize.slNum,
                                                    clAdjustParam.srFilmGrainSize.slDen);
                ifd.addEntry(entry);
            }
            //グレインラフネス
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.FilmGrainRoughness) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_FilmGrainRoughness,
                                                    clAdjustParam.srFilmGrainRoughness.slNum,
                                                    clAdjustParam.srFilmGrainRoughness.slDen);
                ifd.addEntry(entry);
            }
            //ルミナンスノイズリダクション(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.LumaNoiseMonochrome) == true)
            {
                // Luma noise here has no checkIsoSpeed gate, unlike the color path. There is also
                // no chroma noise block, so monochrome output never has a PP_ChromaNoiseColor
                // entry.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_LumaNoiseColor,
                                                    clAdjustParam.srLumaNoiseMonochrome.slNum,
                                                    clAdjustParam.srLumaNoiseMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //帯状ノイズリダクション(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.BandingNoiseMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_BandingNoiseColor,
                                                    clAdjustParam.srBandingNoiseMonochrome.slNum,
                                                    clAdjustParam.srBandingNoiseMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //残留ノイズリダクション(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ResidualMonochrome) == true)
            {
                // Residual noise reuses PP_ResidualColor with the monochrome rational.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ResidualColor,
                                                    clAdjustParam.srResidualMonochrome.slNum,
                                                    clAdjustParam.srResidualMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //周辺光補正(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingEffectSwitch) == true)
            {
                // Vignetting effect switch, midpoint and amount use their own PP_VignettingEffect
                // tags, separate from the profile-based vignetting tags further down.
                byte ucTmp = clAdjustParam.bVignettingEffectSwitch ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_VignettingEffect, ucTmp);
                ifd.addEntry(entry);
            }
            //周辺光補正中間点(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingEffectMidpoint) == true)
            {
                // The midpoint is gated only by its own flag, not by the effect switch.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingEffectMidpoint,
                                                    clAdjustParam.srVignettingEffectMidpoint.slNum,
                                                    clAdjustParam.srVignettingEffectMidpoint.slDen);
                ifd.addEntry(entry);
            }
            //周辺光補正量(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingEffectAmount) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingEffectAmount,
                                                    clAdjustParam.srVignettingEffectAmount.slNum,
                                                    clAdjustParam.srVignettingEffectAmount.slDen);
                ifd.addEntry(entry);
            }
            //色調調整(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.MonochromeToneRed) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.MonochromeToneGreen) == true &&
                clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.MonochromeToneBlue) == true)
            {
                // Tone tint uses the same three-SHORT layout as color mixing and also requires
                // red, green and blue to be present.
                entry = makeIfdEntryUshort3(EmTagID.PP_MonochromeTone,
                                            clAdjustParam.usMonochromeToneRed,
                                            clAdjustParam.usMonochromeToneGreen,
                                            clAdjustParam.usMonochromeToneBlue);
                ifd.addEntry(entry);
            }

            //トーンカーブエディタ シャドウ(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorShadowMonochrome) == true)
            {
                // Tone-curve points reuse the color tag IDs with the Monochrome-suffixed fields.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorShadow,
                                                    clAdjustParam.srToneCurveEditorShadowMonochrome.slNum,
                                                    clAdjustParam.srToneCurveEditorShadowMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ダーク(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorDarkMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorDark,
                                                    clAdjustParam.srToneCurveEditorDarkMonochrome.slNum,
                                                    clAdjustParam.srToneCurveEditorDarkMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ライト(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorLightMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorLight,
                                                    clAdjustParam.srToneCurveEditorLightMonochrome.slNum,
                                                    clAdjustParam.srToneCurveEditorLightMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ ハイライト(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorHighlightMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ToneCurveEditorHighlight,
                                                    clAdjustParam.srToneCurveEditorHighlightMonochrome.slNum,
                                                    clAdjustParam.srToneCurveEditorHighlightMonochrome.slDen);
                ifd.addEntry(entry);
            }

            //トーンカーブエディタ スライドバー 1(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider1stMonochrome) == true)
            {
                // Range sliders write the monochrome ushort under the same slider tag IDs as the
                // color path.
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider1st,
                                                    clAdjustParam.usToneCurveEditorRangeSlider1stMonochrome);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 2(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider2ndMonochrome) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider2nd,
                                                    clAdjustParam.usToneCurveEditorRangeSlider2ndMonochrome);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 3(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider3rdMonochrome) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider3rd,
                                                    clAdjustParam.usToneCurveEditorRangeSlider3rdMonochrome);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 4(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider4thMonochrome) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider4th,
                                                    clAdjustParam.usToneCurveEditorRangeSlider4thMonochrome);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ スライドバー 5(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorRangeSlider5thMonochrome) == true)
            {
                entry = makeIfdEntryUshort(EmTagID.PP_ToneCurveEditorRangeSlider5th,
                                                    clAdjustParam.usToneCurveEditorRangeSlider5thMonochrome);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタスイッチ(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneurveEditorStringMonochrome) == true)
            {
                // The monochrome tone-curve switch goes under PP_ProcessParameterColor, the same
                // tag the color path uses, and it reads eToneurveEditorStringMonochrome.
                entry = makeIfdEntryByte(EmTagID.PP_ProcessParameterColor,
                                       (byte)clAdjustParam.eToneurveEditorStringMonochrome);
                ifd.addEntry(entry);
            }
            //収差補正プロファイルスイッチ(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DistortionProfileSwitchMonochrome) == true)
            {
                // The distortion, diffraction, vignetting-profile and shading blocks below match
                // the color ones tag for tag, each reading its Monochrome field.
                byte ucTmp = clAdjustParam.bDistortionProfileSwitchMonochrome ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_DistortionProfileColor, ucTmp);
                ifd.addEntry(entry);
            }
            //収差補正コントロール値(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DistortionProfileControlMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_DistortionProfileControlColor,
                                                     clAdjustParam.srDistortionProfileControlMonochrome.slNum,
                                                     clAdjustParam.srDistortionProfileControlMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //回折現象補正スイッチ(白黒)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.DiffractionSwitchMonochrome) == true)
            {
                byte ucTmp = clAdjustParam.bDiffractionSwitchMonochrome ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_DiffractionColor, ucTmp);
                ifd.addEntry(entry);
            }
            //周辺光量補正(白黒 プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingProfileSwitchMonochrome) == true)
            {
                byte ucTmp = clAdjustParam.bVignettingProfileSwitchMonochrome ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_VignettingProfileColor, ucTmp);
                ifd.addEntry(entry);
            }
            //周辺光量補正(白黒 プロファイル 範囲)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingManualRadiusMonochrome) == true)
            {
                // The radius goes to PP_VignettingManualRadiusColor whether or not the profile
                // switch was written.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingManualRadiusColor,
                                                   clAdjustParam.srVignettingManualRadiusMonochrome.slNum,
                                                   clAdjustParam.srVignettingManualRadiusMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //周辺光量補正(白黒 プロファイル 補正量)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.VignettingManualAmountMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_VignettingManualAmountColor,
                                                     clAdjustParam.srVignettingManualAmountMonochrome.slNum,
                                                     clAdjustParam.srVignettingManualAmountMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //シェーディングスイッチ(白黒 プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionSwitchMonochrome) == true)
            {
                // Shading switch, red and blue reuse the color shading tags.
                byte ucTmp = clAdjustParam.bShadingCorrectionSwitchMonochrome ? (byte)1 : (byte)0;
                entry = makeIfdEntryByte(EmTagID.PP_ShadingCorrectionColor, ucTmp);
                ifd.addEntry(entry);
            }
            //シェーディング赤(白黒 プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionRedMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadingCorrectionRedColor,
                                                   clAdjustParam.srShadingCorrectionRedMonochrome.slNum,
                                                   clAdjustParam.srShadingCorrectionRedMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //シェーディング青(白黒 プロファイル)
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ShadingCorrectionBlueMonochrome) == true)
            {
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_ShadingCorrectionBlueColor,
                                                   clAdjustParam.srShadingCorrectionBlueMonochrome.slNum,
                                                   clAdjustParam.srShadingCorrectionBlueMonochrome.slDen);
                ifd.addEntry(entry);
            }
            //トーンカーブエディタ モノトーンプリセットスイッチ
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.ToneCurveEditorPresetMonochrome) == true)
            {
                // Unlike most monochrome blocks, the preset goes under its own
                // PP_ToneCurveEditorPresetMonochrome tag instead of the color preset tag, taking
                // eMonochromeTonePreset as a byte.
                entry = makeIfdEntryByte(EmTagID.PP_ToneCurveEditorPresetMonochrome,
                                       (byte)clAdjustParam.eMonochromeTonePreset);
                ifd.addEntry(entry);
            }
            //モノトーンエフェクト スライドバー
            if (clAdjustParam.IsFieldPresentsOrg(EAdjustmentParameters.MonochromeToneEffectSlider) == true)
            {

                // This is the last entry of the monochrome set: the effect slider as a signed
                // rational under its own monochrome tag ID.
                entry = makeIfdEntrySRationalFromInt2(EmTagID.PP_MonochromeToneEffectSlider,
                                       clAdjustParam.srMonochromeToneEffectSlider.slNum,
                                       clAdjustParam.srMonochromeToneEffectSlider.slDen);
                ifd.addEntry(entry);
            }
        }

        /// <summary>
        /// IFDにRATIONAL型3値の書き込みができるように
        /// パラメータ設定をまとめる機能。
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="intR">Rの分子と分母</param>
        /// <param name="intG">Gの分子と分母</param>
        /// <param name="intB">Bの分子と分母</param>
        /// <returns>IFD情報の一要素</returns>
        public IfdEntry makeIfdEntrySRational3Int2(EmTagID writeTagId, int[] intR, int[] intG, int[] intB)
        {
            // Values are laid out as numerator then denominator per channel: R num, R den, G num,
            // G den, B num, B den. count 3 means three SRATIONAL values, and valueSize 24 is 3 × 8
            // bytes. Each array needs at least two elements, because [0] and [1] are read directly
            // and a shorter array throws IndexOutOfRangeException.
            IfdEntry entry = new IfdEntry
            {
                Value = { intR[0], intR[1], intG[0], intG[1], intB[0], intB[1] },
                count = 3,
                valueSize = 24,
                fieldType = EmFieldType.SRATIONAL,
                tagId = (uint)writeTagId
            };

            return entry;
        }

        /// <summary>
        /// IFDに3値のushort書き込みができるようにパラメータ設定をまとめる機能
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="usRed">1要素目</param>
        /// <param name="usGreen">2要素目</param>
        /// <param name="usBlue">3要素目</param>
        /// <returns>IFD情報の一要素</returns>
        private IfdEntry makeIfdEntryUshort3(EmTagID writeTagId, ushort usRed, ushort usGreen, ushort usBlue)
        {
            // Three SHORT values of 2 bytes each give valueSize 6, and the Value order of red,
            // green, blue follows the parameter order. The collection initializer calls Add on the
            // Value collection that the new entry already holds rather than assigning a new one.
            IfdEntry entry = new IfdEntry
            {
                Value = { usRed, usGreen, usBlue },
                count = 3,
                valueSize = 6,
                fieldType = EmFieldType.SHORT,
                tagId = (uint)writeTagId
            };

            return entry;
        }

        /// <summary>
        /// IFDにushort書き込みができるようにパラメータ設定をまとめる機能
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="usValue">設定値</param>
        /// <returns>IFD情報の一要素</returns>
        private IfdEntry
            makeIfdEntryUshort(EmTagID writeTagId, ushort usValue)
        {
            // A single SHORT is 2 bytes, so valueSize is 0, as for a single BYTE. The SRATIONAL
            // and multi-value helpers set valueSize to their byte length, matching the TIFF rule
            // that a value of four bytes or less sits inside the directory entry itself.
            IfdEntry entry = new IfdEntry //今が分岐とかないので、生成したIFDを返す即時モード
            {
                Value = { usValue },
                count = 1,
                valueSize = 0,
                fieldType = EmFieldType.SHORT,
                tagId = (uint)writeTagId
            };

            return entry;
        }

        /// <summary>
        /// IFDにRATIONAL型書き込みができるように
        /// パラメータ設定をまとめる機能。
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="intValNum">値の分子</param>
        /// <param name="intValDen">値の分母</param>
        /// <returns>IFD情報の一要素</returns>
        private IfdEntry makeIfdEntrySRationalFromInt2
                        (EmTagID writeTagId, int intValNum, int intValDen)
        {

            // One SRATIONAL is two 32-bit signed integers, numerator then denominator. That is why
            // count is 1 while Value holds two items and valueSize is 8. The denominator is not
            // checked, so a zero passes through as given.
            IfdEntry entry = new IfdEntry
            {
                Value = { intValNum, intValDen },
                count = 1,
                valueSize = 8,
                fieldType = EmFieldType.SRATIONAL, //UNDEFINEDのとき以外は[0]要素を変更する。
                tagId = (uint)writeTagId
            };

            return entry;
        }

        /// <summary>
        /// IFDにBYTE書き込みができるようにパラメータ設定をまとめる機能。
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="byteVal">設定値</param>
        /// <returns>IFD情報の一要素</returns>
        private static IfdEntry makeIfdEntryByte(EmTagID writeTagId, byte byteVal)
        {
            // One BYTE fits inside the directory entry, so valueSize is 0 and count is 1.
            IfdEntry ifdentry = new IfdEntry
            {
                Value = { byteVal },
                count = 1,
                valueSize = 0,
                fieldType = EmFieldType.BYTE, //UNDEFINEDのとき以外は[0]要素を変更する。
                tagId = (uint)writeTagId
            };

            return ifdentry;
        }

        /// <summary>
        /// IFDにASCIIを書き込みできるようにパラメータ設定をまとめる機能。
        /// </summary>
        /// <param name="writeTagId">書き込みタグID</param>
        /// <param name="strVal">値</param>
        /// <returns>IFD情報の一要素</returns>
        private static IfdEntry makeIfdEntryAscii(EmTagID writeTagId, string strVal)
        {
            // count is the string length, and valueSize is that length when it exceeds 4, else 0.
            // For example, a 6-character string gives count 6 and valueSize 6, while a 3-character
            // string gives count 3 and valueSize 0. strVal must not be null, because Length is
            // read directly and a null reference throws NullReferenceException.
            IfdEntry ifdentry = new IfdEntry
            {
                Value = { strVal },
                count = strVal.Length,
                valueSize = strVal.Length > 4 ? strVal.Length : 0,
                fieldType = EmFieldType.ASCII, //UNDEFINEDのとき以外は[0]要素を変更する。
                tagId = (uint)writeTagId
            };

            return ifdentry;
        }

    }
} // namepace MainProcess
