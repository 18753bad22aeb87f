/*
 * Converts the tag values stored in an image file into the float adjustment-parameter struct used
 * for image processing. For JPEG/TIFF, each parameter is set to NaN and then read with
 * getTagValueCustomFloat. White-balance gains are decoded from a tag that may hold either text or
 * signed rationals, and fixed-point ushort triples are scaled into floats. For DNG, a public entry
 * point first runs a shared routine for camera and image information, then one of two routines
 * chosen by a flag. The methods share no state except the struct passed by ref, which each call
 * fills in place.
 */
using System.Linq;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        #region 設定値
        /// <summary>
        /// JPEG/TIFF用設定値の取得
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatDataJpegTiff(
            Manager.FileIOManager.ImageFileInfo imageFileInfo,
            ref Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment)
        {
            // Each read's status is stored here and then replaced by the next one; nothing
            // branches on it, so the method goes on through every parameter whatever an individual
            // read returns.
            Manager.FileIOManager.EmReturn emReturn = Manager.FileIOManager.EmReturn.ret_OK;

            // カラー補正パラメータ
            stAdjustment.srExposureColor = float.NaN;                   // 露出補正補正値（カラー）
            // Every float parameter below follows this pattern: set the field to NaN, then pass it
            // by ref with its tag ID to getTagValueCustomFloat. A field the read leaves untouched
            // therefore holds NaN, not 0 or a value left in the struct by an earlier call.
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttExposureColor,
                    ref stAdjustment.srExposureColor);
            stAdjustment.srContrastColor = float.NaN;                   // コントラスト補正値（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttContrastColor,
                    ref stAdjustment.srContrastColor);
            stAdjustment.srShadowColor = float.NaN;                     // 暗部補正値（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttShadowColor,
                    ref stAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = float.NaN;                  // 明部補正値（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttHighlightColor,
                    ref stAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = float.NaN;                 // 彩度補正値（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttSaturationColor,
                    ref stAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = float.NaN;                  // 鮮鋭度補正値（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttSharpnessColor,
                    ref stAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = float.NaN;                // X3 FillLight（カラー）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttX3FillLightColor,
                    ref stAdjustment.srX3FillLightColor);

            // Only one value is read for this parameter; unlike the color entries above, it gets
            // no monochrome copy below.
            stAdjustment.srHighlightCorrection = float.NaN;            // ハイライト補正（RAWのみ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttHighlightCorrection,
                    ref stAdjustment.srHighlightCorrection);

            // モノクロ補正パラメータ
            stAdjustment.srExposureMonochrome = float.NaN;              // 露出補正値（モノクロ）
            // Each monochrome value is read from the same tag ID as its color counterpart above
            // (cttExposureColor here, cttContrastColor next, and so on), so it takes whatever that
            // tag holds. Saturation and highlight correction have no monochrome entry.
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttExposureColor,
                    ref stAdjustment.srExposureMonochrome);
            stAdjustment.srContrastMonochrome = float.NaN;              // コントラスト補正値（モノクロ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttContrastColor,
                    ref stAdjustment.srContrastMonochrome);
            stAdjustment.srShadowMonochrome = float.NaN;                // 暗部補正値（モノクロ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttShadowColor,
                    ref stAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = float.NaN;             // 明部補正値（モノクロ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttHighlightColor,
                    ref stAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = float.NaN;             // 鮮鋭度補正値（モノクロ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttSharpnessColor,
                    ref stAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = float.NaN;           // X3 FillLight（モノクロ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttX3FillLightColor,
                    ref stAdjustment.srX3FillLightMonochrome);

            // ホワイトバランス関連(ユーザー設定時の設定値)
            float usColorAdjustRed = float.NaN;              // 色補正値（Red）
            float usColorAdjustGreen = float.NaN;            // 色補正値（Green）
            float usColorAdjustBlue = float.NaN;             // 色補正値（Blue）
            // タグタイプに応じた処理
            Manager.FileIOManager.EmFieldType tagType = imageFileInfo.getTagType(
                Manager.FileIOManager.EmTagID.cttWBAdj);
            // Declared once and reused for each noise-reduction tag lookup further down.
            Manager.FileIOManager.IfdEntry ifdEntry;

            // The field type reported for the white-balance tag decides which decoder runs. For
            // any other type the three gains stay NaN and pass through the zero checks below
            // unchanged, because NaN == 0 is false.
            if (tagType == Manager.FileIOManager.EmFieldType.FT_ASCII)
            {
                string dataStr = "";
                imageFileInfo.getTagValue(
                    Manager.FileIOManager.EmTagID.cttWBAdj,
                    ref dataStr);
                Common.FColorFloat cmyColorFloat = new Common.FColorFloat();
                // The text is parsed into a CMY color, and the gains are replaced only when
                // parsing reports success; otherwise they stay NaN.
                bool ret = Common.CalcurateAutoAdjustSetting.CCStringToCMY(dataStr, ref cmyColorFloat);
                if (ret)
                {
                    // The CMY filter values are converted to RGB gains, and each component is cast
                    // to float for the struct.
                    Common.FColorFloat rgbColor =
                        Common.CalcurateAutoAdjustSetting.CMYFilterToRGBGains(cmyColorFloat);
                    usColorAdjustRed = (float)rgbColor.R;
                    usColorAdjustGreen = (float)rgbColor.G;
                    usColorAdjustBlue = (float)rgbColor.B;
                }
            }
            else if (tagType == Manager.FileIOManager.EmFieldType.FT_SRATIONAL)
            {
                // Three signed rationals, each a numerator/denominator pair, one per channel in R,
                // G, B order.
                int[] dataRational = new int[6];    // 通常の色温度
                imageFileInfo.getTagValue(
                    Manager.FileIOManager.EmTagID.cttWBAdj,
                    ref dataRational);
                // getTagValue takes the array by ref and may hand back a different array, so the
                // length is checked before all six entries are indexed.
                if (dataRational.Count() == 6)
                {
                    // Each ratio is scaled by 32768 into the gain units used here: 1/2 gives 0.5 ×
                    // 32768 = 16384, and 1/1 gives 32768. The division is done in float, so a zero
                    // denominator yields infinity or NaN instead of throwing.
                    usColorAdjustRed = (float)((float)dataRational[0] / (float)dataRational[1]) * 32768f;
                    usColorAdjustGreen = (float)((float)dataRational[2] / (float)dataRational[3]) * 32768f;
                    usColorAdjustBlue = (float)((float)dataRational[4] / (float)dataRational[5]) * 32768f;
                }
            }
            // Each channel is checked on its own: an exact 0 (for example from a rational 0/5)
            // becomes 1. NaN compares unequal to 0 and is left as it is.
            if (usColorAdjustRed == 0)
            {
                usColorAdjustRed = 1;
            }
            if (usColorAdjustGreen == 0)
            {
                usColorAdjustGreen = 1;
            }
            if (usColorAdjustBlue == 0)
            {
                usColorAdjustBlue = 1;
            }
            // The gains are written to the struct only after the zero checks, so this method never
            // stores a gain of 0; -0 also compares equal to 0 and is replaced.
            stAdjustment.usColorAdjustRed = usColorAdjustRed;           // 色補正値（Red）
            stAdjustment.usColorAdjustGreen = usColorAdjustGreen;        // 色補正値（Green）
            stAdjustment.usColorAdjustBlue = usColorAdjustBlue;         // 色補正値（Blue）

            // NR
            ifdEntry = imageFileInfo.fineIfdEntry(Manager.FileIOManager.EmTagID.cttNRChroma);
            // Each noise-reduction tag is first looked up with fineIfdEntry, and the float read
            // runs only when an entry exists. When it does not, the NaN set here, and set again in
            // the else branch, remains.
            stAdjustment.srChromaNoiseColor = float.NaN;                // クロマノイズ除去補正値（カラー）
            if (ifdEntry != null)
            {
                emReturn = imageFileInfo.getTagValueCustomFloat(
                        imageFileInfo,
                        Manager.FileIOManager.EmTagID.cttNRChroma,
                        ref stAdjustment.srChromaNoiseColor);
            }
            else
            {
                stAdjustment.srChromaNoiseColor = float.NaN;
            }
            ifdEntry = imageFileInfo.fineIfdEntry(Manager.FileIOManager.EmTagID.cttNRLuma);
            stAdjustment.srLumaNoiseColor = float.NaN;                  // ルミナンスノイズ除去補正値（カラー）
            if (ifdEntry != null)
            {
                emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                     Manager.FileIOManager.EmTagID.cttNRLuma,
                    ref stAdjustment.srLumaNoiseColor);
            }
            else
            {
                stAdjustment.srLumaNoiseColor = float.NaN;
            }
            ifdEntry = imageFileInfo.fineIfdEntry(Manager.FileIOManager.EmTagID.cttNRBandingLevel);
            stAdjustment.srBandingNoiseColor = float.NaN;       // 縞ノイズ除去補正値（カラー）
            if (ifdEntry != null)
            {
                emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                     Manager.FileIOManager.EmTagID.cttNRBandingLevel,
                    ref stAdjustment.srBandingNoiseColor);
            }
            else
            {
                stAdjustment.srBandingNoiseColor = float.NaN;
            }
            ifdEntry = imageFileInfo.fineIfdEntry(Manager.FileIOManager.EmTagID.cttNRResidueRestANR);
            stAdjustment.srResidualColor = float.NaN;                  // チャンネルごとの残留ノイズ除去補正値（カラー）
            if (ifdEntry != null)
            {
                emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                     Manager.FileIOManager.EmTagID.cttNRResidueRestANR,
                    ref stAdjustment.srResidualColor);
            }
            else
            {
                stAdjustment.srResidualColor = float.NaN;
            }
            // Monochrome luma, banding and residual noise are copied from the color values just
            // read, NaN included; chroma noise gets no monochrome copy.
            stAdjustment.srLumaNoiseMonochrome = stAdjustment.srLumaNoiseColor;                  // ルミナンスノイズ除去補正値（モノクロ）
            stAdjustment.srBandingNoiseMonochrome = stAdjustment.srBandingNoiseColor;
            stAdjustment.srResidualMonochrome = stAdjustment.srResidualColor;

            // 色補正
            stAdjustment.eColorAberrationSwitch = float.NaN;                // 色収差補正ON/OFF
            // The aberration switch, profile and red/blue values are read into float fields like
            // every other parameter, so the on/off switch is a float too and is NaN when not read.
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRColorAberrationSwitch,
                    ref stAdjustment.eColorAberrationSwitch);
            stAdjustment.srColorAberrationProfile = float.NaN;              // 色収差補正プロファイル
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRColorAberrationProfile,
                    ref stAdjustment.srColorAberrationProfile);
            stAdjustment.srColorAberrationRed = float.NaN;                  // 色収差補正R
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRColorAberrationRed,
                    ref stAdjustment.srColorAberrationRed);
            stAdjustment.srColorAberrationBlue = float.NaN;                 // 色収差補正B
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRColorAberrationBlue,
                    ref stAdjustment.srColorAberrationBlue);

            // The defringe settings form two sets of hue, range and fuzziness, one for green and
            // one for magenta, each read with the NaN-then-read pattern.
            stAdjustment.eDefringeSwitch = float.NaN;                           // パープルフリンジ除去
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeSwitch,
                    ref stAdjustment.eDefringeSwitch);
            stAdjustment.ssDefringeGreenHue = float.NaN;                        // 除去する色相（Green）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeGreenHue,
                    ref stAdjustment.ssDefringeGreenHue);
            stAdjustment.srDefringeGreenRange = float.NaN;                      // 彩度(Green)
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeGreenRange,
                    ref stAdjustment.srDefringeGreenRange);
            stAdjustment.srDefringeGreenFuzziness = float.NaN;                  // ファジネス（Green）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeGreenFuzziness,
                    ref stAdjustment.srDefringeGreenFuzziness);
            stAdjustment.ssDefringeMagentaHue = float.NaN;                      // 除去する色相（Magenta）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeMagentaHue,
                    ref stAdjustment.ssDefringeMagentaHue);
            stAdjustment.srDefringeMagentaRange = float.NaN;                    // 彩度(Magenta)
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeMagentaRange,
                    ref stAdjustment.srDefringeMagentaRange);
            stAdjustment.srDefringeMagentaFuzziness = float.NaN;                // ファジネス（Magenta）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttNRDefringeMagentaFuzziness,
                    ref stAdjustment.srDefringeMagentaFuzziness);

            // 色混ぜ
            ushort[] usData = new ushort[3];
            // Color-mixing weights are three 16-bit fixed-point values where 32768 means 1.0:
            // 16384 gives 0.5, 32768 gives 1.0 and 65535 gives about 2.0. There is no NaN preset
            // here; if the array comes back as allocated, all three weights are 0.
            imageFileInfo.getTagValue(
                 Manager.FileIOManager.EmTagID.cttAdjustColorMixing,
                ref usData);
            stAdjustment.usColorMixingRed = (float)(usData[0] / 32768f);
            stAdjustment.usColorMixingGreen = (float)(usData[1] / 32768f);
            stAdjustment.usColorMixingBlue = (float)(usData[2] / 32768f);

            // フィルムグレイン
            stAdjustment.usFilmGrainSwitch = float.NaN;                            // フィルムグレインON/OFF
            // Film grain and the vignetting effect below come from tags with the NaN-then-read
            // pattern, whereas the DNG routine sets fixed vignetting-effect values.
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttFilmGrainSwitch,
                    ref stAdjustment.usFilmGrainSwitch);
            stAdjustment.srFilmGrainSize = float.NaN;                              // フィルムグレイン（粒状）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttFilmGrainSize,
                    ref stAdjustment.srFilmGrainSize);
            stAdjustment.srFilmGrainRoughness = float.NaN;                         // フィルムグレイン（あらさ）
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttFilmGrainRoughness,
                    ref stAdjustment.srFilmGrainRoughness);

            // 周辺光量効果
            stAdjustment.usVignettingEffectSwitch = float.NaN;                     // 周辺光量効果ON/OFF
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttVignettingEffectSwitch,
                    ref stAdjustment.usVignettingEffectSwitch);
            stAdjustment.srVignettingEffectMidpoint = float.NaN;                   // 効果の範囲
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttVignettingEffectMidpoint,
                    ref stAdjustment.srVignettingEffectMidpoint);
            stAdjustment.srVignettingEffectAmount = float.NaN;                     // 効果の強さ
            emReturn = imageFileInfo.getTagValueCustomFloat(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttVignettingEffectAmount,
                    ref stAdjustment.srVignettingEffectAmount);

            // モノトーン調整
            ushort[] usDatamt = new ushort[3];                                      // モノトーン調整
            // The monochrome tone uses the same 32768-based scaling as the color mixing above; for
            // example 24576 gives 0.75, and an unfilled array gives 0 for all three.
            imageFileInfo.getTagValue(
                 Manager.FileIOManager.EmTagID.cttFoveonFillLightMonoTone,
                ref usDatamt);
            stAdjustment.usMonochromeToneRed = (float)(usDatamt[0] / 32768f);
            stAdjustment.usMonochromeToneGreen = (float)(usDatamt[1] / 32768f);
            stAdjustment.usMonochromeToneBlue = (float)(usDatamt[2] / 32768f);
        }

        /// <summary>
        /// DNG用設定値の取得
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6(
             Main.MainProcess.AdjustmentParametersIF IfParam,
             ref Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment,
            bool isExtOrSPPA
            )
        {
            // DNG共通の取得処理
            AdjustmentParametersFileIOToStructFloatDataDNGProcess6Common(
                IfParam.cFileInfo,
                ref stAdjustment);

            // 内部用と外部用の設定の取得処理
            if (isExtOrSPPA)    // SPPA設定
            {
                // The common routine has already run, so any field that this routine or the
                // external-data routine also writes ends up with their value. This routine
                // receives the whole IfParam, while the external-data one gets only its cFileInfo.
                AdjustmentParametersFileIOToStructFloatDataDNGProcess6SPPA(
                    IfParam,
                    ref stAdjustment);
            }
            else    // 外部データ用設定
            {
                AdjustmentParametersFileIOToStructFloatDataDNGProcess6Ext(
                    IfParam.cFileInfo,
                    ref stAdjustment);
            }
        }

        /// <summary>
        /// DNG共通の設定値取得
        /// </summary>
        private static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6Common(
            Manager.FileIOManager.ImageFileInfo imageFileInfo,
            ref Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment)
        {
            // 画像情報関連
            ushort[] usversion = new ushort[4];                                 // バージョン
            // Each field taken from a tag goes through FileIOToStructFloatData with the tag ID and
            // the field's current value, and the result replaces the field.
            stAdjustment.eRotate = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttImageOrientation,
                    stAdjustment.eRotate);                                      // 画像回転情報
            stAdjustment.eSensorModel = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttSensorModel,
                    stAdjustment.eSensorModel);                                 // センサーモデル
            imageFileInfo.getTagValue(Manager.FileIOManager.EmTagID.cttProcessVersionDetail,
                ref usversion);
            // The four 16-bit version parts are packed into one 64-bit value, most significant
            // first. Parts 1, 2, 3, 4 give 0x0001000200030004, so comparing packed values orders
            // versions part by part.
            stAdjustment.eProcessVersion =                                      // 画像処理バージョン
                    ((ulong)usversion[0] << 48) + ((ulong)usversion[1] << 32) + ((ulong)usversion[2] << 16) + (ulong)usversion[3];

            stAdjustment.pCamfileData = string.Empty;                           // カメラプロセスファイルデータのパス名
            stAdjustment.ulIsoSpeed = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttPhotographicSensitivity,
                    stAdjustment.ulIsoSpeed);                                   // 推奨ISO感度
            stAdjustment.urFocalLength = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttFocalLength,
                    stAdjustment.urFocalLength);                                // レンズ焦点距離
            stAdjustment.urFNumber = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttFNumber,
                    stAdjustment.urFNumber);                                    // レンズF値
            stAdjustment.urShutterSpeed = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttExposureTime,
                    stAdjustment.urShutterSpeed);                               // シャッター速度
            stAdjustment.urObjectDistance = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttSubjectDistance,
                    stAdjustment.urObjectDistance);                             // 被写体距離

            // 露出補正値
            stAdjustment.srExposureCamera = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttDigitalCameraInformationExposure,
                    stAdjustment.srExposureCamera);

            // フラッシュ情報
            stAdjustment.usFlash = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttDigitalCameraInformationFlash,
                    stAdjustment.usFlash);

            // 画像処理モード (Bit1:HighISO)
            float value = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttImageProcessingmode,
                    stAdjustment.eProcessMode);
            // Only bit 1 of the processing-mode value is kept, giving 0 or 1. The float is cast to
            // uint before masking: 6 (binary 110) gives (6 & 0x02) >> 1 = 1, and 5 (binary 101)
            // gives 0.
            stAdjustment.eProcessMode = (((uint)value & 0x02) >> 1);


            // The vignetting effect is not read from the DNG; it is set to fixed values, switched
            // off with midpoint and amount at 0.5, whatever the file holds.
            stAdjustment.usVignettingEffectSwitch = 0f;
            stAdjustment.srVignettingEffectMidpoint = 0.5f;
            stAdjustment.srVignettingEffectAmount = 0.5f;
            // フラッシュ光量補正(本体)
            stAdjustment.srFlashExposure = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttAdjustFlash,
                    stAdjustment.srFlashExposure);

            // 画像のImageUnique値
            stAdjustment.pImageUniqueID = FileIOToStructFloatData(
                imageFileInfo,
                Manager.FileIOManager.EmTagID.cttImageUnique,
                0).ToString();

            // 画像データタイプ
            stAdjustment.eImageDataType = 3;

            // 高輝度補正(カラー）
            stAdjustment.bColorHPCorrectionSwitch = 0;                  // 高輝度補正ON/OFF
            // For DNG the highlight correction switches and levels, like the bracket, burst and
            // burst-exposure values further down, are fixed at 0 and not read from tags.
            stAdjustment.srColorHPCorrectionLevel = 0;                  // 高輝度補正Level
            // 高輝度補正(モノクロ）
            stAdjustment.bMonochromeHPCorrectionSwitch = 0;             // 高輝度補正ON/OFF
            stAdjustment.srMonochromeHPCorrectionLevel = 0;             // 高輝度補正Level

            // 連写フラグ
            stAdjustment.usBracket = 0;                                 // ブラケットフラグ
            stAdjustment.usBurst = 0;                                   // 連写フラグ

            // バースト撮影差分露光量
            stAdjustment.srExpnet = 0;

            // AFAE情報
            stAdjustment.eFocus = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttCameraInformation5,
                    stAdjustment.eFocus);

            // Binning設定
            stAdjustment.eBinningSetting = 1;

            // GC除去色
            stAdjustment.usGCRemovalColor = 1;

            // 編集不可
            byte ucMode = 0;
            // Bit 0x40 of this one-byte tag sets the DC cropping flag. The same tag is read again
            // below for other bits; ucMode starts at 0, so if the byte is not written the flag
            // comes out 0.
            imageFileInfo.getTagValue(
                Manager.FileIOManager.EmTagID.cttPPexData0003,
                ref ucMode);
            stAdjustment.usDCCroppingRaw = (ucMode & 0x40) != 0 ? (byte)1 : (byte)0;        // DC補正

            // プレビューサイズ
            stAdjustment.usPreviewRawWidth = 0;                         // プレビューとRAWの幅の比率の分母
            stAdjustment.usPreviewRawHeight = 0;                        // プレビューとRAWの高さの比率の分母

            // X3Fのみ
            stAdjustment.usZoomLeft = 0;                                // 現在の切り出し画像の座標（左右開始座標）
            // The zoom and display rectangles both span the whole image: left and top are 0, and
            // right and bottom come from the image width and height tags. A 6000 × 4000 image
            // gives (0, 0) to (6000, 4000).
            stAdjustment.usZoomTop = 0;                                 // 現在の切り出し画像の座標（上下開始座標）
            stAdjustment.usZoomRight = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttImageWidth,
                    stAdjustment.usZoomRight);                          // 現在の切り出し画像の座標（左右終了座標）
            stAdjustment.usZoomBottom = FileIOToStructFloatData(
                    imageFileInfo,
                    Manager.FileIOManager.EmTagID.cttImageHeight,
                    stAdjustment.usZoomBottom);                         // 現在の切り出し画像の座標（上下終了座標）
            stAdjustment.usZoomDisplayLeft = 0;                         // ディスプレイ表示スタート座標左
            stAdjustment.usZoomDisplayTop = 0;                          // ディスプレイ表示スタート座標上
            stAdjustment.usZoomDisplayRight = FileIOToStructFloatData(
                   imageFileInfo,
                   Manager.FileIOManager.EmTagID.cttImageWidth,
                   stAdjustment.usZoomDisplayRight);                    // ディスプレイ表示ストップ座標右
            stAdjustment.usZoomDisplayBottom = FileIOToStructFloatData(
                  imageFileInfo,
                  Manager.FileIOManager.EmTagID.cttImageHeight,
                  stAdjustment.usZoomDisplayBottom);                    // ディスプレイ表示ストップ座標下

            // カメラ内のトーンカーブ
            stAdjustment.usInCameraToneControl = FileIOToStructFloatData(
                  imageFileInfo,
                  Manager.FileIOManager.EmTagID.cttFoveonToneCurveOption,
                  stAdjustment.usInCameraToneControl);

            // STARTLEのみ
            byte ucVal = 0;
            // The same cttPPexData0003 byte is read again; bits 0x02 and 0x08 give the
            // distortion-OFF and color-aberration-OFF flags. A byte of 0x4A (binary 0100 1010)
            // sets DC cropping above and both of these flags to 1.
            imageFileInfo.getTagValue(
                Manager.FileIOManager.EmTagID.cttPPexData0003,
                ref ucVal);
            stAdjustment.bDistortionAllowedOFF = (ucVal & 0x02) != 0 ? (byte)1 : (byte)0;  // 歪曲OFF常時禁止
            stAdjustment.bColorAberrationAllowedOFF = (ucVal & 0x08) != 0 ? (byte)1 : (byte)0; // 色収差補正常時禁止
            byte usMask = 0;
            // In this mask byte the bits are not in field order: 0x01 is distortion, 0x02
            // vignetting and 0x08 color aberration, and 0x04 is not used here. For example, 0x09
            // sets distortion and color aberration to 1 and vignetting to 0.
            imageFileInfo.getTagValue(
                Manager.FileIOManager.EmTagID.cttPPexData0022, ref usMask);
            stAdjustment.bDistCorrectionEffect = (usMask & 0x01) != 0 ? (byte)1 : (byte)0; // 歪み補正
            stAdjustment.bCACorrectionEffect = (usMask & 0x08) != 0 ? (byte)1 : (byte)0; // 色収差補正
            stAdjustment.bVignettingCorrectionEffect = (usMask & 0x02) != 0 ? (byte)1 : (byte)0; // 周辺光量補正

            // マルチホイール　メーカーノートのオフセット
            stAdjustment.uiMakerNoteOffset = FileIOToStructFloatData(
                imageFileInfo,
                Manager.FileIOManager.EmTagID.cttMakerNotesOffset,
                stAdjustment.uiMakerNoteOffset);
        }
        #endregion
    }
} // Dortanex.PhotoPro.Main.MainProcess
