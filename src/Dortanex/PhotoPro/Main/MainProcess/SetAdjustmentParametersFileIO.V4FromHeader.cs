/*
 * Moves image-adjustment settings between an image file's tag entries and a
 * StructAdjustmentParametersFloat. The reader pulls each tag through FileIOToStructFloatData,
 * rescales the fixed-point colour and monochrome gains by 1/32768, and fills defaults where a gain
 * reads as zero or a tag has no fineIfdEntry. It then works out the monochrome preset and the
 * aspect ratio from values it has just read, so the order of its reads matters. A separate
 * initialiser sets eProcessMode from the file's tag-mark bits and file type. The writer goes the
 * other way: it emits fields under numeric parameter IDs through
 * setAdjustmentParameterToImageFileInfo into the caller's Ifd, turns enum presets into names and
 * packs the defringe settings into single 32-bit words.
 */
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using System;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    //FILE I/O
    /// <summary>
    /// FILE I/O
    /// </summary>
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// (V4以降)XPROヘッダーを参照して、構成体のデータをint化する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="stAdjustment"></param>
        public static void AdjustmentParametersFileIOToStructFloatDataV4FromHeader(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            //構成体カテゴリ均質画質調整
            stAdjustment.srExposureColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_EXPOSURE, stAdjustment.srExposureColor);
            // Every read here passes the field's current value as the third argument, so what the
            // struct held on entry goes along with each read. Later steps depend on fields read
            // earlier in this method: the monochrome preset uses the tone gains and the aspect
            // ratio uses the crop edges.
            stAdjustment.srContrastColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_CONTRAST, stAdjustment.srContrastColor);
            stAdjustment.srShadowColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_SHADOW, stAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_HIGHLIGHT, stAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_SATURATION, stAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_SHARPNESS, stAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_X3_FILL_LIGHT, stAdjustment.srX3FillLightColor);
            stAdjustment.srHighlightCorrection = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_HIGHLIGHT_CORRECTION, stAdjustment.srHighlightCorrection);
            //構成体カテゴリ白黒画質調整
            stAdjustment.srExposureMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_EXPOSURE, stAdjustment.srExposureMonochrome);
            // The monochrome group has no saturation or highlight-correction entry, and like the
            // colour group above it gets no default in this method.
            stAdjustment.srContrastMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_CONTRAST, stAdjustment.srContrastMonochrome);
            stAdjustment.srShadowMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_SHADOW, stAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_HIGHLIGHT, stAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_SHARPNESS, stAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_X3_FILL_LIGHT, stAdjustment.srX3FillLightMonochrome);

            //カラー調整(赤)
            stAdjustment.usColorAdjustRed = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_RED, stAdjustment.usColorAdjustRed) / 32768f;
            // The stored gain is fixed-point with 32768 as unity: 32768 gives 1.0, 16384 gives 0.5
            // and 49152 gives 1.5. An exact zero is treated as unset and replaced by 1, so this
            // method never produces a zero gain for red, green or blue.
            if (stAdjustment.usColorAdjustRed == 0f)
            {
                stAdjustment.usColorAdjustRed = 1f;    //デフォルト値としては1
            }
            //カラー調整(緑)
            stAdjustment.usColorAdjustGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_GREEN, stAdjustment.usColorAdjustGreen) / 32768f;
            if (stAdjustment.usColorAdjustGreen == 0f)
            {
                stAdjustment.usColorAdjustGreen = 1f;    //デフォルト値としては1
            }
            //カラー調整(青)
            stAdjustment.usColorAdjustBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_BLUE, stAdjustment.usColorAdjustBlue) / 32768f;
            if (stAdjustment.usColorAdjustBlue == 0f)
            {
                stAdjustment.usColorAdjustBlue = 1f;    //デフォルト値としては1
            }
            //ホワイトバランスプリセット
            stAdjustment.eWhiteBalancePreset = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_WHITE_BALANCE_PRESET, stAdjustment.eWhiteBalancePreset);
            //ホワイトバランス色温度
            stAdjustment.srWhiteBalanceTemperature = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_WHITE_BALANCE_TEMPERATURE, stAdjustment.srWhiteBalanceTemperature);
            //カラーモードプリセット
            stAdjustment.eColorMode = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_COLOR_OMODE_PRESET, stAdjustment.eColorMode);
            //FINEファイルが存在しない場合
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_CHROMA) != null)
            {
                //ノイズリダクション・緩和　色(輝度)
                stAdjustment.srChromaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_CHROMA, stAdjustment.srChromaNoiseColor);
            }
            else
            {
                // With no fineIfdEntry for the chroma tag, the field is set to 0.5 and the prior
                // value is dropped. The same present-or-0.5 pattern repeats below for luma,
                // banding and residual noise, in colour and in monochrome.
                stAdjustment.srChromaNoiseColor = 0.5f;
            }
            // The fineIfdEntry check is made per tag, so one noise setting can come from the file
            // while its neighbour falls back to 0.5.
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_LUMA) != null)
            {
                //ノイズリダクション・緩和　色(輝度)
                stAdjustment.srLumaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_LUMA, stAdjustment.srLumaNoiseColor);
            }
            else
            {
                stAdjustment.srLumaNoiseColor = 0.5f;
            }

            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_BANDING_ATUTO) != null)
            {
                //ノイズリダクション・緩和　バンディング色
                stAdjustment.srBandingNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_BANDING_ATUTO, stAdjustment.srBandingNoiseColor);
            }
            else
            {
                stAdjustment.srBandingNoiseColor = 0.5f;
            }

            //残留ノイズ低減機能実装対応
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_RESIDUAL) != null)
            {
                //ノイズリダクション・緩和　残留ノイズ低減色
                stAdjustment.srResidualColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_NR_RESIDUAL, stAdjustment.srResidualColor);
            }
            else
            {
                // The residual-noise fallback matches the other noise settings, so a file without
                // these entries gets a uniform 0.5 across the whole noise group.
                stAdjustment.srResidualColor = 0.5f;
            }

            //モノクロ調整(輝度)
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_LUMA) != null)
            {
                stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_LUMA, stAdjustment.srLumaNoiseMonochrome);
            }
            else
            {
                stAdjustment.srLumaNoiseMonochrome = 0.5f;
            }
            //モノクロノイズ低減(バンディング)
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_BANDING_ATUTO) != null)
            {
                stAdjustment.srBandingNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_BANDING_ATUTO, stAdjustment.srBandingNoiseMonochrome);
            }
            else
            {
                stAdjustment.srBandingNoiseMonochrome = 0.5f;
            }

            //残留ノイズ低減機能実装対応
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_RESIDUAL) != null)
            {
                //ノイズリダクション・緩和　残留ノイズ低減色
                stAdjustment.srResidualMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_NR_RESIDUAL, stAdjustment.srResidualMonochrome);
            }
            else
            {
                // This is the last 0.5 fallback. The defringe tags that follow use a different
                // rule.
                stAdjustment.srResidualMonochrome = 0.5f;
            }

            //色ずれ(フリンジ)自動補正 : 画質調整APの初期値は常に　オフ】
            //FINEファイルが存在しない場合
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_ENABLED) != null)
            {
                //色ずれ(フリンジ)　スイッチ
                stAdjustment.eDefringeSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_ENABLED, stAdjustment.eDefringeSwitch);
            }
            // Unlike the noise tags, the defringe switch and these defringe tags have no else
            // branch. An absent entry leaves the field at whatever value the caller's struct
            // already held.
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_HUE) != null)
            {
                //色ずれ(フリンジ)　緑 色相
                stAdjustment.ssDefringeGreenHue = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_HUE, stAdjustment.ssDefringeGreenHue);
            }
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_RANGE) != null)
            {
                //色ずれ(フリンジ)　緑 補正範囲
                stAdjustment.srDefringeGreenRange = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_RANGE, stAdjustment.srDefringeGreenRange);
            }
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_FUZZINESS) != null)
            {
                //色ずれ(フリンジ)　緑 fuzziness
                stAdjustment.srDefringeGreenFuzziness = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_GREEN_FUZZINESS, stAdjustment.srDefringeGreenFuzziness);
            }
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_HUE) != null)
            {
                //色ずれ(フリンジ)　マゼンタ 色相
                stAdjustment.ssDefringeMagentaHue = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_HUE, stAdjustment.ssDefringeMagentaHue);
            }
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_RANGE) != null)
            {
                //色ずれ(フリンジ)　マゼンタ 補正範囲
                stAdjustment.srDefringeMagentaRange = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_RANGE, stAdjustment.srDefringeMagentaRange);
            }
            // After this point the defringe fields may be a mix of file values and caller values,
            // depending on which entries exist.
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_FUZZINESS) != null)
            {
                //色ずれ(フリンジ)　マゼンタ fuzziness
                stAdjustment.srDefringeMagentaFuzziness = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_DEFRINGE_MAGENTA_FUZZINESS, stAdjustment.srDefringeMagentaFuzziness);
            }

            //マトリックスカラー(赤)
            stAdjustment.usColorMixingRed = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLORMIXING_RED, stAdjustment.usColorMixingRed) / 32768f;
            //マトリックスカラー(緑)
            stAdjustment.usColorMixingGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLORMIXING_GREEN, stAdjustment.usColorMixingGreen) / 32768f;
            //マトリックスカラー(青)
            stAdjustment.usColorMixingBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLORMIXING_BLUE, stAdjustment.usColorMixingBlue) / 32768f;
            //白黒画質調整(赤)                         
            stAdjustment.usMonochromeToneRed = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_RED, stAdjustment.usMonochromeToneRed) / 32768f;
            // The 1/32768 scaling matches the colour gains, and a zero becomes 1. The three
            // colour-mixing values just above are scaled too, but they stay at zero if they read
            // as zero.
            if (stAdjustment.usMonochromeToneRed == 0f)
            {
                stAdjustment.usMonochromeToneRed = 1f;    //デフォルト値としては1
            }
            //白黒画質調整(緑)
            stAdjustment.usMonochromeToneGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_GREEN, stAdjustment.usMonochromeToneGreen) / 32768f;
            if (stAdjustment.usMonochromeToneGreen == 0f)
            {
                stAdjustment.usMonochromeToneGreen = 1f;    //デフォルト値としては1
            }
            //白黒画質調整(青)
            stAdjustment.usMonochromeToneBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_BLUE, stAdjustment.usMonochromeToneBlue) / 32768f;
            if (stAdjustment.usMonochromeToneBlue == 0f)
            {
                stAdjustment.usMonochromeToneBlue = 1f;    //デフォルト値としては1
            }
            //白黒調整プリセットを設定する
            stAdjustment.eMonochromeTonePreset = 11f;    //「具現値指定」を初期値

            // The preset starts at 11, the direct-value entry named in the comment above. It
            // changes only if the RGB tone just read matches a table entry under
            // roundValueCompareTo with 0.025 passed as the tolerance argument.
            FColorFloat srcColor = new FColorFloat(stAdjustment.usMonochromeToneRed, stAdjustment.usMonochromeToneGreen, stAdjustment.usMonochromeToneBlue);
            foreach (Const.MonoTornDispData disp in Const.MONOTONE_DISP_DATAS)
            {
                // Table entries with a null colour are skipped. The loop breaks on the first
                // match, so when two entries both match, the earlier one in MONOTONE_DISP_DATAS
                // wins.
                if (disp.color != null && srcColor.roundValueCompareTo(disp.color, 0.025))
                {
                    stAdjustment.eMonochromeTonePreset = (int)disp.preset;
                    break;
                }
            }
            // The four crop edges must be read before the aspect-ratio call below, because it
            // takes width and height from them.
            stAdjustment.usTrimmingLeft = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_CROP_LEFT, stAdjustment.usTrimmingLeft);
            stAdjustment.usTrimmingTop = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_CROP_TOP, stAdjustment.usTrimmingTop);
            stAdjustment.usTrimmingRight = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_CROP_RIGHT, stAdjustment.usTrimmingRight);
            stAdjustment.usTrimmingBottom = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_CROP_BOTTOM, stAdjustment.usTrimmingBottom);
            // Width and height are absolute differences, so swapped edges give the same result.
            // For example, left 100 and right 4100 give width 4000, and top 3000 and bottom 200
            // give height 2800. usDCCroppingRaw is not read in this method, so the value the
            // struct carried in is the one passed.
            stAdjustment.eAspectRatioEnum = (int)DortanexPhotoProUtility.getAspectRateFromCropPos((ushort)Math.Abs(stAdjustment.usTrimmingRight - stAdjustment.usTrimmingLeft)
                                                        , (ushort)Math.Abs(stAdjustment.usTrimmingTop - stAdjustment.usTrimmingBottom)
                                                        , (ushort)stAdjustment.usDCCroppingRaw
                                                        , imageFileInfo.DataFormat);

            //色エッジ強調：「画質調整明示リクエスト書」（X3F_FILE_FORMAT_ADJUSTMENT_PARAM_REQUEST_20130227.xlsx）の項目22
            // [E_color_edge_enhancement]の仕様に基づいて更新をお願いします
            stAdjustment.bColorHPCorrectionSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_COLOR_HP_CORRECTION, stAdjustment.bColorHPCorrectionSwitch);

            //モノクロ「シャープネス：エッジ強調」：「画質調整明示リクエスト書」（X3F_FILE_FORMAT_ADJUSTMENT_PARAM_REQUEST_20130227.xlsx）の項目64
            //[edge_enhancement]の仕様に基づいて更新をお願いします
            stAdjustment.bMonochromeHPCorrectionSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_ADJUSTMENT_MONO_HP_CORRECTION, stAdjustment.bMonochromeHPCorrectionSwitch);

            //FINEファイルが存在しない場合
            if (imageFileInfo.fineIfdEntry(EmTagID.X3F_TAG_COLOR_REMOVAL_POWERLEVEL_SLIDE) != null)
            {
                //GCR掛け合わせ率
                stAdjustment.usGCRemovalColor = FileIOToStructFloatData(imageFileInfo, EmTagID.X3F_TAG_COLOR_REMOVAL_POWERLEVEL_SLIDE, stAdjustment.usGCRemovalColor);
            }
            else
            {
                // GCR falls back to 1 when its entry is absent, not to the 0.5 used by the noise
                // settings.
                stAdjustment.usGCRemovalColor = 1f;
            }
        }

        /// <summary>
        /// 画質パラメータ初期化(特殊実装部)
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="stAdjustment"></param>
        public static void AdjustmentParametersInitStructFloatData(
            ImageFileInfo imageFileInfo,
            ref StructAdjustmentParametersFloat stAdjustment)
        {
            // uiValue needs an initial value because it is passed by ref. It is examined only when
            // getFileTagMarkValue returns true.
            uint uiValue = 0u;

            // eProcessMode is set to 0 before the lookup, so a false return from
            // getFileTagMarkValue leaves normal mode in place.
            stAdjustment.eProcessMode = 0.0f;    //処理系モード(0:通常モード(unknown), 1:静止画(RAW))
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref uiValue))
            {
                //FoveonモードがNormalの場合
                if ((uiValue & 0x00000002) != 0x00000000 && imageFileInfo.FileType == EmFileType.RAW)
                {
                    // Mode 1 needs both bit 0x2 set in the mark value and a RAW file type. A value
                    // of 0x3 on a RAW file gives 1, while 0x1, or 0x3 on a non-RAW file, gives 0.
                    stAdjustment.eProcessMode = 1.0f;
                }
                else
                {
                    stAdjustment.eProcessMode = 0.0f;
                }
            }
        }

        /// <summary>
        /// 画質情報セット
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="stAdjustment"></param>
        /// <param name="Ifd"></param>
        public static void AdjustmentParametersStructDataToClassDataSpecific(ImageFileInfo imageFileInfo, StructAdjustmentParametersFloat stAdjustment, ref Ifd ifd)
        {
            // The struct arrives by value and is only read here; all output goes through ifd.
            // paramStringValue is shared by the two preset switches below. Each switch assigns it
            // on every branch, so the colour-mode check never sees the white-balance name.
            String paramStringValue = null;

            //ファームバージョンが1.33未満の場合の見做し値(下に一致)
            if (stAdjustment.uiX3FileVersion < 0x00040000u)
            {
                // 画質調整カテゴリ均質画質調整 露出
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000001u, stAdjustment.srExposureColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 コントラスト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000002u, stAdjustment.srContrastColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 シャドー
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000003u, stAdjustment.srShadowColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 ハイライト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000004u, stAdjustment.srHighlightColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 彩度
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000005u, stAdjustment.srSaturationColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 鮮鋭度
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000006u, stAdjustment.srSharpnessColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 X3 フィルライト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200000Au, stAdjustment.srX3FillLightColor, ref ifd);
                // 画質調整カテゴリ均質画質調整 ハイライト補正
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200000Fu, stAdjustment.srHighlightCorrection, ref ifd);
            }
            // The colour group, this monochrome group and the colour-gain group are written only
            // when uiX3FileVersion is below 0x00040000. Every write after the colour-gain block
            // happens whatever the version.
            if (stAdjustment.uiX3FileVersion < 0x00040000u)
            {
                // 画質調整カテゴリ白黒調整 露出
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Eu, stAdjustment.srExposureMonochrome, ref ifd);
                // 画質調整カテゴリ白黒調整 コントラスト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Fu, stAdjustment.srContrastMonochrome, ref ifd);
                // 画質調整カテゴリ白黒調整 シャドー
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000020u, stAdjustment.srShadowMonochrome, ref ifd);
                // 画質調整カテゴリ白黒調整 ハイライト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000021u, stAdjustment.srHighlightMonochrome, ref ifd);
                // 画質調整カテゴリ白黒調整 鮮鋭度
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000022u, stAdjustment.srSharpnessMonochrome, ref ifd);
                // 画質調整カテゴリ白黒調整 X3 フィルライト
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000023u, stAdjustment.srX3FillLightMonochrome, ref ifd);
            }

            // 画質調整カテゴリカラー調整 レッド
            if (stAdjustment.uiX3FileVersion < 0x00040000u)
            {
                // The gains are passed exactly as the struct holds them. This method does not
                // rescale them.
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000007u, stAdjustment.usColorAdjustRed, ref ifd);
                // 画質調整カテゴリカラー調整 グリーン
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000008u, stAdjustment.usColorAdjustGreen, ref ifd);
                // 画質調整カテゴリカラー調整 ブルー
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000009u, stAdjustment.usColorAdjustBlue, ref ifd);
            }
            // 画質調整カテゴリマトリックスカラー レッド
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000018u, stAdjustment.usColorMixingRed, ref ifd);
            // 画質調整カテゴリマトリックスカラー グリーン
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000019u, stAdjustment.usColorMixingGreen, ref ifd);
            // 画質調整カテゴリマトリックスカラー ブルー
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Au, stAdjustment.usColorMixingBlue, ref ifd);
            //「フィルムグレイン」フィルムグレインスイッチ
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Du, stAdjustment.usFilmGrainSwitch, ref ifd);
            //「フィルムグレイン」フィルムグレインサイズ
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Bu, stAdjustment.srFilmGrainSize, ref ifd);
            //「フィルムグレイン」フィルムグレイン粗さ
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200001Cu, stAdjustment.srFilmGrainRoughness, ref ifd);

            // 画質調整露出カテゴリホワイトバランスプリセット
            switch ((EWhiteBalancePreset)(ushort)stAdjustment.eWhiteBalancePreset)
            {
                // The float preset is truncated to ushort before the enum cast, so 3.7 is handled
                // as 3. A value not listed in the switch reaches default and no white-balance name
                // is written.
                case EWhiteBalancePreset.SUNLIGHT:
                    paramStringValue = "Sunlight";
                    break;
                case EWhiteBalancePreset.SHADE:
                    paramStringValue = "Shade";
                    break;
                case EWhiteBalancePreset.OVERCAST:
                    paramStringValue = "Overcast";
                    break;
                case EWhiteBalancePreset.INCANDESCENT:
                    paramStringValue = "Incandescent";
                    break;
                case EWhiteBalancePreset.FLUORESCENT:
                    paramStringValue = "Fluorescent";
                    break;
                case EWhiteBalancePreset.FLASH:
                    paramStringValue = "Flash";
                    break;
                case EWhiteBalancePreset.AUTO_WHITE:
                    paramStringValue = "Auto";
                    break;
                case EWhiteBalancePreset.COLOR_MONOTONE:
                    paramStringValue = "Monochrome";
                    break;
                case EWhiteBalancePreset.CUSTOM_CAMERA:
                    paramStringValue = "Custom";
                    break;
                case EWhiteBalancePreset.COLOR_TEMP:
                    paramStringValue = "ColorTemp";
                    break;
                case EWhiteBalancePreset.AUTO_WHITE_NATURAL:
                    paramStringValue = "Auto(Natural)";
                    break;
                default:
                    paramStringValue = null;
                    break;
            }
            // For an unlisted preset nothing is written under 0x01000003.
            if (paramStringValue != null)
            {
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x01000003u, paramStringValue, ref ifd);
            }

            // 画質調整カテゴリカラーモードプリセット
            switch ((EColorMode)(ushort)stAdjustment.eColorMode)
            {
                // Same truncate-then-cast rule as the white-balance switch. An unlisted colour
                // mode leaves paramStringValue null and nothing is written under 0x01000004.
                case EColorMode.STANDARD:
                    paramStringValue = "Standard";
                    break;
                case EColorMode.VIVID:
                    paramStringValue = "Vivid";
                    break;
                case EColorMode.NEUTRAL:
                    paramStringValue = "Neutral";
                    break;
                case EColorMode.PORTRAIT:
                    paramStringValue = "Portrait";
                    break;
                case EColorMode.LANDSCAPE:
                    paramStringValue = "Landscape";
                    break;
                case EColorMode.FOVEON_CINEMA_BLUE:
                    paramStringValue = "FCBlue";
                    break;
                case EColorMode.CINEMATIC:
                    paramStringValue = "Cinematic";
                    break;
                case EColorMode.SUNSET_RED:
                    paramStringValue = "SunsetRed";
                    break;
                case EColorMode.FOVEON_CINEMA_GREEN:
                    paramStringValue = "FCGreen";
                    break;
                case EColorMode.FOVEON_CINEMA_YELLOW:
                    paramStringValue = "FCYellow";
                    break;
                default:
                    paramStringValue = null;
                    break;
            }
            if (paramStringValue != null)
            {
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x01000004u, paramStringValue, ref ifd);
            }

            // 画質調整カテゴリノイズリダクション・カラーノイズ
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200000Cu, stAdjustment.srChromaNoiseColor, ref ifd);
            // 画質調整カテゴリノイズリダクション・緩和 色(輝度)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200000Du, stAdjustment.srLumaNoiseColor, ref ifd);
            // 画質調整カテゴリノイズリダクション・緩和 バンディング色
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000017u, stAdjustment.srBandingNoiseColor, ref ifd);

            //残留ノイズ低減機能実装対応
            // 画質調整カテゴリノイズリダクション・緩和 残留ノイズ低減色
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200002Cu, stAdjustment.srResidualColor, ref ifd);

            // 画質調整カテゴリノイズリダクション・緩和 輝度(輝度)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000024u, stAdjustment.srLumaNoiseMonochrome, ref ifd);
            // 画質調整カテゴリノイズリダクション・緩和 バンディング輝度
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000025u, stAdjustment.srBandingNoiseMonochrome, ref ifd);

            //残留ノイズ低減機能実装対応
            // 画質調整カテゴリノイズリダクション・緩和 残留ノイズ低減輝度
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200002Cu, stAdjustment.srResidualMonochrome, ref ifd);

            // 画質調整カテゴリ色ずれ(フリンジ) 自動補正
            if (1.0 == stAdjustment.eColorAberrationSwitch)
            {
                // The single aberration switch fans out into two flags at 0x02000011 and
                // 0x02000014. A value of 1 writes (1, 0), 2 writes (1, 1), and any other value,
                // including 0, writes (0, 0). The tests use exact float equality.
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000011u, 1.0f, ref ifd);
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000014u, 0.0f, ref ifd);
            }
            else if (2.0 == stAdjustment.eColorAberrationSwitch)
            {
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000011u, 1.0f, ref ifd);
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000014u, 1.0f, ref ifd);
            }
            else
            {
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000011u, 0.0f, ref ifd);
                setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000014u, 0.0f, ref ifd);
            }
            //「色ずれ(フリンジ)補正」補正プロファイル
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000010u, stAdjustment.srColorAberrationProfile, ref ifd);
            //「色ずれ(フリンジ)補正」色ずれ(フリンジ)補正調整(赤)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000012u, stAdjustment.srColorAberrationRed, ref ifd);
            //「色ずれ(フリンジ)補正」色ずれ(フリンジ)補正調整(青)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000013u, stAdjustment.srColorAberrationBlue, ref ifd);

            //「 色ずれ（フリンジ）補正」緑
            UInt32 uiDefGreen = 0;
            // defGreenSwitch and defMagentaSwitch first hold only the on/off bit taken from
            // eDefringeSwitch. Afterwards they are reused as scratch for each packed field.
            UInt32 defGreenSwitch = 0;
            UInt32 defMagentaSwitch = 0;
            // eDefringeSwitch picks which colours are on: 1 turns on green only, 2 magenta only
            // and 3 both. Any other value leaves both off.
            if (1.0 == stAdjustment.eDefringeSwitch)
            {
                defGreenSwitch = 1;
            }
            else if (2.0 == stAdjustment.eDefringeSwitch)
            {
                defMagentaSwitch = 1;
            }
            else if (3.0 == stAdjustment.eDefringeSwitch)
            {
                defGreenSwitch = 1;
                defMagentaSwitch = 1;
            }

            //「 色ずれ（フリンジ）補正」(0:「オフ」、1:「オン」)
            uiDefGreen = 0;
            // The green word is built by OR-ing fields at fixed shifts: the switch at bit 24, hue
            // at bit 16, range times 10 at bit 8 and fuzziness times 10 at bit 1. The switch must
            // be packed here, before defGreenSwitch is overwritten with the hue. The fields are
            // not masked, so a value wider than its gap lands on the next field's bits.
            uiDefGreen |= defGreenSwitch << 24;
            //「色ずれ（フリンジ）補正」色相
            defGreenSwitch = (uint)stAdjustment.ssDefringeGreenHue;
            uiDefGreen |= defGreenSwitch << 16;
            //「色ずれ（フリンジ）補正」補正範囲
            defGreenSwitch = Convert.ToUInt32(stAdjustment.srDefringeGreenRange * 10);
            // Convert.ToUInt32 rounds to the nearest integer with halves going to even. A range of
            // 2.5 gives 25, and 0.25 gives 2 because 2.5 rounds to even. A product below -0.5
            // throws OverflowException.
            uiDefGreen |= defGreenSwitch << 8;
            //「 色ずれ（フリンジ）補正」fuzziness
            defGreenSwitch = Convert.ToUInt32(stAdjustment.srDefringeGreenFuzziness * 10);
            uiDefGreen |= defGreenSwitch << 1;
            // The packed integer is converted to a float, and the float's IEEE-754 bytes are
            // reread as a uint, so the parameter receives the float's bit pattern rather than the
            // packed integer. For example, switch 1, hue 30, range 2.5 and fuzziness 1.0 pack to
            // 0x011E1914 (18749716), which becomes the float 18749716.0, and that float's bits are
            // what gets written. Packed values above 2^24 are rounded to a multiple of 2 or more,
            // so their lowest bits may be lost.
            uiDefGreen = BitConverter.ToUInt32(BitConverter.GetBytes((float)uiDefGreen), 0);
            // The argument here is the UInt32 bit pattern from the line above, not one of the
            // struct's float fields.
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000015u, uiDefGreen, ref ifd);


            // 「 色ずれ（フリンジ）補正」マゼンタ
            //色ずれ（フリンジ）補正」(0:「オフ」、1:「オン」)
            uiDefGreen = 0;
            // uiDefGreen was reset above and now builds the magenta word with the same layout.
            // defMagentaSwitch still holds only the on/off bit at this point, so it must be packed
            // before the hue overwrites it.
            uiDefGreen |= defMagentaSwitch << 24;
            //「色ずれ（フリンジ）補正」色相
            defMagentaSwitch = (uint)stAdjustment.ssDefringeMagentaHue;
            uiDefGreen |= defMagentaSwitch << 16;
            //「色ずれ（フリンジ）補正」補正範囲
            defMagentaSwitch = Convert.ToUInt32(stAdjustment.srDefringeMagentaRange * 10);
            uiDefGreen |= defMagentaSwitch << 8;
            //「 色ずれ（フリンジ）補正」fuzziness
            defMagentaSwitch = Convert.ToUInt32(stAdjustment.srDefringeMagentaFuzziness * 10);
            uiDefGreen |= defMagentaSwitch << 1;
            uiDefGreen = BitConverter.ToUInt32(BitConverter.GetBytes((float)uiDefGreen), 0);
            // The magenta word goes through the same float-bit-pattern conversion as the green one
            // and is written under 0x02000016, next to green's 0x02000015.
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000016u, uiDefGreen, ref ifd);

            // 画質調整カテゴリ周辺光量調整(効果が出るのは RAW系)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200002Bu, stAdjustment.usVignettingEffectSwitch, ref ifd);
            // 画質調整カテゴリ周辺光量調整(効果が出るのは RAW系)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x0200002Au, stAdjustment.srVignettingEffectMidpoint, ref ifd);
            // 画質調整カテゴリ周辺光量調整(効果が出るのは RAW系)
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000029u, stAdjustment.srVignettingEffectAmount, ref ifd);

            // 画質調整カテゴリ白黒調整 レッド
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000026u, stAdjustment.usMonochromeToneRed, ref ifd);
            // 画質調整カテゴリ白黒調整 グリーン
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000027u, stAdjustment.usMonochromeToneGreen, ref ifd);
            // 画質調整カテゴリ白黒調整 ブルー
            setAdjustmentParameterToImageFileInfo(imageFileInfo, 0x02000028u, stAdjustment.usMonochromeToneBlue, ref ifd);
        }
    }
}
