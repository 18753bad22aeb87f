/*
 * Reads image adjustment parameters stored as tags in an image file into a
 * StructAdjustmentParametersFloat passed by ref, which is the only state the methods share. The
 * JPEG/TIFF reader presets each scalar to NaN before reading its tag. It turns white balance into
 * RGB gains from either a color string or signed rationals, reads noise values only when their
 * tags exist, and scales ushort triples by 32768. The DNG entry point always fills the common
 * fields first, then calls either the SPPA or the Ext reader depending on its flag. The common
 * part packs the process version, takes several flags from bits of single bytes, sets fixed
 * defaults and makes both zoom rectangles span the full image.
 */
using System.Linq;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// ANCの外部パラメータをファイルから設定する処理クラス
    /// </summary>
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// 指定のファイルの外部パラメータをファイルから抽出し保持するクラスにセットする処理(JPEG・TIFF画像用)。
        /// </summary>
        /// <param name="imageFileInfo">対象ファイル情報クラスインスタンス</param>
        /// <param name="stAdjustment">補正パラメータ情報構造体</param>
        public static void AdjustmentParametersFileIOToStructFloatDataJpegTiff(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Each field is set to NaN before its getTagValueCustomFloat call, so NaN is what
            // remains whenever the call does not write through the ref. The same preset-then-read
            // pair repeats for every scalar parameter below.
            stAdjustment.srExposureColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomExposureColor, ref stAdjustment.srExposureColor);

            stAdjustment.srContrastColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomContrastColor, ref stAdjustment.srContrastColor);

            stAdjustment.srShadowColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomShadowColor, ref stAdjustment.srShadowColor);

            stAdjustment.srHighlightColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomHighlightColor, ref stAdjustment.srHighlightColor);

            stAdjustment.srSaturationColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomSaturationColor, ref stAdjustment.srSaturationColor);

            stAdjustment.srSharpnessColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomSharpnessColor, ref stAdjustment.srSharpnessColor);

            stAdjustment.srX3FillLightColor = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomX3FillLightColor, ref stAdjustment.srX3FillLightColor);

            stAdjustment.srHighlightCorrection = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomHighlightCorrection, ref stAdjustment.srHighlightCorrection);

            // The monochrome exposure, contrast, shadow, highlight, sharpness and fill-light
            // fields are read from the same Color tag IDs as the fields above, so each one starts
            // from the value stored for its color counterpart. Saturation has no monochrome read
            // here.
            stAdjustment.srExposureMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomExposureColor, ref stAdjustment.srExposureMonochrome);

            stAdjustment.srContrastMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomContrastColor, ref stAdjustment.srContrastMonochrome);

            stAdjustment.srShadowMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomShadowColor, ref stAdjustment.srShadowMonochrome);

            stAdjustment.srHighlightMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomHighlightColor, ref stAdjustment.srHighlightMonochrome);

            stAdjustment.srSharpnessMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomSharpnessColor, ref stAdjustment.srSharpnessMonochrome);

            stAdjustment.srX3FillLightMonochrome = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomX3FillLightColor, ref stAdjustment.srX3FillLightMonochrome);


            // ホワイトバランス補正値
            float dGainR = float.NaN;
            float dGainG = float.NaN;
            float dGainB = float.NaN;
            // Six ints hold three numerator/denominator pairs for R, G and B when the tag is
            // SRATIONAL. The array is passed by ref, so the length check below tests whatever
            // array the read leaves.
            int[] srWhiteBalanceValue = new int[6];
            // The stored field type of the tag picks the decoding: an ASCII color string or signed
            // rationals. With any other type, all three gains stay NaN.
            EmFieldType eType = imageFileInfo.getTagType(EmTagID.CustomWhiteBalance);
            if (eType == EmFieldType.TYPE_ASCII)
            {
                // 型がASCIIの時
                string value = string.Empty;
                imageFileInfo.getTagValue(EmTagID.CustomWhiteBalance, ref value);
                FColorFloat colorFloat = new FColorFloat();
                // When the string cannot be turned into CMY values, the gains stay NaN. The zero
                // checks below do not replace them, because NaN never equals 0.0f.
                if (CalcurateAutoAdjustSetting.CCStringToCMY(value, ref colorFloat))
                {
                    // CMYFilterToRGBGains converts the parsed CMY filter into per-channel RGB
                    // gains, which are then narrowed to float.
                    FColorFloat filter = CalcurateAutoAdjustSetting.CMYFilterToRGBGains(colorFloat);
                    dGainR = (float)filter.R;
                    dGainG = (float)filter.G;
                    dGainB = (float)filter.B;
                }
            }
            else if (eType == EmFieldType.TYPE_SRATIONAL)
            {
                // 型がSRATIONALの時
                imageFileInfo.getTagValue(EmTagID.CustomWhiteBalance, ref srWhiteBalanceValue);
                // Count() comes from System.Linq. Any length other than six skips the computation
                // and leaves the gains NaN.
                if (srWhiteBalanceValue.Count() == 6)
                {
                    // Each gain is the numerator over the denominator, scaled by 32768. For
                    // example, a pair 1/2 gives 0.5 × 32768 = 16384, and 1/1 gives 32768.
                    dGainR = ((float)srWhiteBalanceValue[0] / (float)srWhiteBalanceValue[1]) * 32768.0f;
                    dGainG = ((float)srWhiteBalanceValue[2] / (float)srWhiteBalanceValue[3]) * 32768.0f;
                    dGainB = ((float)srWhiteBalanceValue[4] / (float)srWhiteBalanceValue[5]) * 32768.0f;
                }
            }

            // 計算結果が取得できなかった場合
            if (dGainR == 0.0f)
                dGainR = 1.0f;
            // As with red, a gain of exactly zero falls back to 1.0. NaN and all other values pass
            // through unchanged.
            if (dGainG == 0.0f)
                dGainG = 1.0f;
            if (dGainB == 0.0f)
                dGainB = 1.0f;

            // The three gains go into the color adjust fields whichever path produced them. They
            // are NaN when neither decoding succeeded.
            stAdjustment.usColorAdjustRed = dGainR;
            stAdjustment.usColorAdjustGreen = dGainG;
            stAdjustment.usColorAdjustBlue = dGainB;

            // fineIfdEntry serves as a presence test: the noise value is read only when an IFD
            // entry for the tag exists, and otherwise the field ends up NaN. The same pattern
            // repeats for luma, banding and residual noise, reusing the ifdEntry variable.
            IfdEntry? ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.CustomChromaNoise);

            stAdjustment.srChromaNoiseColor = float.NaN;
            if (ifdEntry != null)
            {
                imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomChromaNoise, ref stAdjustment.srChromaNoiseColor);
            }
            else
            {
                stAdjustment.srChromaNoiseColor = float.NaN;
            }

            ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.CustomLumaNoise);

            stAdjustment.srLumaNoiseColor = float.NaN;
            if (ifdEntry != null)
            {
                imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomLumaNoise, ref stAdjustment.srLumaNoiseColor);
            }
            else
            {
                stAdjustment.srLumaNoiseColor = float.NaN;
            }

            ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.CustomBandingNoise);

            stAdjustment.srBandingNoiseColor = float.NaN;
            if (ifdEntry != null)
            {
                imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomBandingNoise, ref stAdjustment.srBandingNoiseColor);
            }
            else
            {
                stAdjustment.srBandingNoiseColor = float.NaN;
            }

            ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.CustomResidualNoiseColor);

            stAdjustment.srResidualColor = float.NaN;
            if (ifdEntry != null)
            {
                imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomResidualNoiseColor, ref stAdjustment.srResidualColor);
            }
            else
            {
                stAdjustment.srResidualColor = float.NaN;
            }

            // The luma, banding and residual monochrome fields copy the color results, including
            // NaN when a tag was missing. Chroma noise gets no monochrome copy here. These copies
            // must come after the four reads above.
            stAdjustment.srLumaNoiseMonochrome = stAdjustment.srLumaNoiseColor;
            stAdjustment.srBandingNoiseMonochrome = stAdjustment.srBandingNoiseColor;
            stAdjustment.srResidualMonochrome = stAdjustment.srResidualColor;

            // Switch fields, such as the aberration and defringe switches, are read as floats just
            // like the numeric parameters, with the same NaN preset.
            stAdjustment.eColorAberrationSwitch = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomColorAberrationSwitch, ref stAdjustment.eColorAberrationSwitch);

            stAdjustment.srColorAberrationProfile = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomColorAberrationProfile, ref stAdjustment.srColorAberrationProfile);

            stAdjustment.srColorAberrationRed = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomColorAberrationRed, ref stAdjustment.srColorAberrationRed);

            stAdjustment.srColorAberrationBlue = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomColorAberrationBlue, ref stAdjustment.srColorAberrationBlue);

            stAdjustment.eDefringeSwitch = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeSwitch, ref stAdjustment.eDefringeSwitch);

            stAdjustment.ssDefringeGreenHue = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeGreenHue, ref stAdjustment.ssDefringeGreenHue);

            stAdjustment.srDefringeGreenRange = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeGreenRange, ref stAdjustment.srDefringeGreenRange);

            stAdjustment.srDefringeGreenFuzziness = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeGreenFuzziness, ref stAdjustment.srDefringeGreenFuzziness);

            stAdjustment.ssDefringeMagentaHue = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeMagentaHue, ref stAdjustment.ssDefringeMagentaHue);

            stAdjustment.srDefringeMagentaRange = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeMagentaRange, ref stAdjustment.srDefringeMagentaRange);

            stAdjustment.srDefringeMagentaFuzziness = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomDefringeMagentaFuzziness, ref stAdjustment.srDefringeMagentaFuzziness);

            // The color mixing tag is read as ushorts into an array passed by ref. The indexing
            // below assumes at least three elements.
            ushort[] srColorMixingValue = new ushort[3];
            imageFileInfo.getTagValue(EmTagID.CustomColorMixing, ref srColorMixingValue);
            // Each channel is divided by 32768, so a stored 32768 becomes 1.0 and 16384 becomes
            // 0.5. Elements the read leaves at their initial zero give 0.0.
            stAdjustment.usColorMixingRed = srColorMixingValue[0] / 32768.0f;
            stAdjustment.usColorMixingGreen = srColorMixingValue[1] / 32768.0f;
            stAdjustment.usColorMixingBlue = srColorMixingValue[2] / 32768.0f;

            stAdjustment.usFilmGrainSwitch = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomFilmGrainSwitch, ref stAdjustment.usFilmGrainSwitch);

            stAdjustment.srFilmGrainSize = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomFilmGrainSize, ref stAdjustment.srFilmGrainSize);

            stAdjustment.srFilmGrainRoughness = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomFilmGrainRoughness, ref stAdjustment.srFilmGrainRoughness);

            stAdjustment.usVignettingEffectSwitch = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomVignettingEffectSwitch, ref stAdjustment.usVignettingEffectSwitch);

            stAdjustment.srVignettingEffectMidpoint = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomVignettingEffectMidpoint, ref stAdjustment.srVignettingEffectMidpoint);

            stAdjustment.srVignettingEffectAmount = float.NaN;
            imageFileInfo.getTagValueCustomFloat<float>(imageFileInfo, EmTagID.CustomVignettingEffectAmount, ref stAdjustment.srVignettingEffectAmount);

            // Monochrome tone uses the same three-ushort layout and the same 32768 scale as color
            // mixing above.
            ushort[] srMonochromeToneValue = new ushort[3];
            imageFileInfo.getTagValue(EmTagID.CustomMonochromeTone, ref srMonochromeToneValue);
            stAdjustment.usMonochromeToneRed = srMonochromeToneValue[0] / 32768.0f;
            stAdjustment.usMonochromeToneGreen = srMonochromeToneValue[1] / 32768.0f;
            stAdjustment.usMonochromeToneBlue = srMonochromeToneValue[2] / 32768.0f;
        }


        /// <summary>
        /// 指定のファイルの外部パラメータをファイルから抽出し保持するクラスにセットする処理(DNG形式でFoveonモードで現像した画像用)。
        /// </summary>
        /// <param name="IfParam">データ読み込みIF</param>
        /// <param name="stAdjustment">補正パタメータ情報構造体</param>
        /// <param name="isExtOrSPPA">　ExternalまたはSPPAパラメータを取るとき　trueを入れる</param>
        public static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6(AdjustmentParametersIF IfParam, ref StructAdjustmentParametersFloat stAdjustment, bool isExtOrSPPA)
        {
            //Commonバージョン取得
            AdjustmentParametersFileIOToStructFloatDataDNGProcess6Common(IfParam.cFileInfo, ref stAdjustment);

            //Common以外のExternalパラメータまたはSPPAパラメータを取り込む
            if (isExtOrSPPA)
            {
                // By this point the common fields are already filled. The SPPA reader receives the
                // whole AdjustmentParametersIF, while the Ext reader below gets only its
                // cFileInfo.
                AdjustmentParametersFileIOToStructFloatDataDNGProcess6SPPA(IfParam, ref stAdjustment);
            }
            else
            {
                AdjustmentParametersFileIOToStructFloatDataDNGProcess6Ext(IfParam.cFileInfo, ref stAdjustment);
            }
        }



        /// <summary>
        /// 指定のファイルの外部パラメータをファイルから抽出し保持するクラスにセットする処理(DNG形式でFoveonモードで現像した画像用 Commonパラメータ)。
        /// </summary>
        /// <param name="imageFileInfo">対象ファイル情報クラスインスタンス</param>
        /// <param name="stAdjustment">補正パタメータ情報構造体</param> 
        private static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6Common(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Four ushorts hold the parts of the process version, which are packed below into one
            // 64-bit value.
            ushort[] srVersionValue = new ushort[4];

            // Each FileIOToStructFloatData call takes the tag ID and the field's current value,
            // and its result replaces that field.
            stAdjustment.eRotate = FileIOToStructFloatData(imageFileInfo, EmTagID.Orientation, stAdjustment.eRotate);

            stAdjustment.eSensorModel = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomSensorModel, stAdjustment.eSensorModel);

            imageFileInfo.getTagValue(EmTagID.CustomSoftwareProcessVersion, ref srVersionValue);
            // Each ushort takes 16 bits, with the first element highest: [1, 2, 3, 4] gives
            // 0x0001000200030004. The casts to ulong come before the shifts; without them the
            // shifts would run on int, where shift counts of 48 and 32 wrap to 16 and 0.
            stAdjustment.eProcessVersion = ((ulong)srVersionValue[0] << 48) + ((ulong)srVersionValue[1] << 32) + ((ulong)srVersionValue[2] << 16) + srVersionValue[3];

            stAdjustment.pCamfileData = string.Empty;      // JSON はメインプロセス側で記述する

            // The EXIF shooting values (ISO, focal length, F-number, shutter speed, object
            // distance, exposure bias and flash) each pass through the same reader.
            stAdjustment.ulIsoSpeed = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_IsoSpeed, stAdjustment.ulIsoSpeed);
            stAdjustment.urFocalLength = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_FocalLength, stAdjustment.urFocalLength);
            stAdjustment.urFNumber = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_FNumber, stAdjustment.urFNumber);
            stAdjustment.urShutterSpeed = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_ShutterSpeed, stAdjustment.urShutterSpeed);
            stAdjustment.urObjectDistance = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_ObjectDistance, stAdjustment.urObjectDistance);
            stAdjustment.srExposureCamera = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_ExposureBiasValue, stAdjustment.srExposureCamera);
            stAdjustment.usFlash = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_FlashValue, stAdjustment.usFlash);
            // The CustomCropping value goes into a local, and only its bit 1 becomes the process
            // mode. A stored 6 (binary 110) gives (6 & 2) >> 1 = 1, and a stored 5 (binary 101)
            // gives 0. Any fraction is dropped by the uint cast first.
            float eProcessModeDNG = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomCropping, stAdjustment.eProcessMode);
            stAdjustment.eProcessMode = (float)(((uint)eProcessModeDNG & 0x02u) >> 1);

            // These vignetting fields are fixed rather than read from the file: the effect is off,
            // with midpoint and amount at 0.5.
            stAdjustment.usVignettingEffectSwitch = 0.0f;
            stAdjustment.srVignettingEffectMidpoint = 0.5f;
            stAdjustment.srVignettingEffectAmount = 0.5f;

            stAdjustment.srFlashExposure = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomFlashExposure, stAdjustment.srFlashExposure);
            // The unique ID goes through the same float reader with 0.0f passed in. The float is
            // then converted with ToString, so the field holds the text of a number.
            stAdjustment.pImageUniqueID = FileIOToStructFloatData(imageFileInfo, EmTagID.EXIF_ImageUniqueID, 0.0f).ToString();
            stAdjustment.eImageDataType = 3.0f;                                   // DNG記録ファイル

            // The HP correction switches and levels for color and monochrome are all fixed at 0.
            stAdjustment.bColorHPCorrectionSwitch = 0.0f;
            stAdjustment.srColorHPCorrectionLevel = 0.0f;
            stAdjustment.bMonochromeHPCorrectionSwitch = 0.0f;
            stAdjustment.srMonochromeHPCorrectionLevel = 0.0f;

            // Bracket, burst and srExpnet are fixed at 0, and binning at 1. Only eFocus in this
            // group comes from a tag.
            stAdjustment.usBracket = 0.0f;
            stAdjustment.usBurst = 0.0f;
            stAdjustment.srExpnet = 0.0f;
            stAdjustment.eFocus = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomFocusDNG, stAdjustment.eFocus);
            stAdjustment.eBinningSetting = 1.0f;

            stAdjustment.usGCRemovalColor = 1.0f;

            // プレビュー設定有効フラグ
            byte usDCCroppingRawValue = 0;
            // The CustomDCCropping tag is read as one byte, and bit 0x40 sets the preview flag.
            // For example, 0x40 or 0x4A give 1, while 0x0A gives 0.
            imageFileInfo.getTagValue(EmTagID.CustomDCCropping, ref usDCCroppingRawValue);
            stAdjustment.usDCCroppingRaw = (usDCCroppingRawValue & 0x40) == 0x40 ? 1 : 0;

            // プレビュー時サイズ
            stAdjustment.usPreviewRawWidth = 0.0f;
            stAdjustment.usPreviewRawHeight = 0.0f;

            // プレビュー現像時抽出座標
            stAdjustment.usZoomLeft = 0.0f;
            // Both zoom rectangles span the whole image, from (0,0) to ImageWidth and ImageLength.
            // A 6000 × 4000 image gives right 6000 and bottom 4000 for both.
            stAdjustment.usZoomTop = 0.0f;
            stAdjustment.usZoomRight = FileIOToStructFloatData(imageFileInfo, EmTagID.ImageWidth, stAdjustment.usZoomRight);
            stAdjustment.usZoomBottom = FileIOToStructFloatData(imageFileInfo, EmTagID.ImageLength, stAdjustment.usZoomBottom);

            // プレビュー記録時抽出座標
            stAdjustment.usZoomDisplayLeft = 0.0f;
            stAdjustment.usZoomDisplayTop = 0.0f;
            stAdjustment.usZoomDisplayRight = FileIOToStructFloatData(imageFileInfo, EmTagID.ImageWidth, stAdjustment.usZoomDisplayRight);
            stAdjustment.usZoomDisplayBottom = FileIOToStructFloatData(imageFileInfo, EmTagID.ImageLength, stAdjustment.usZoomDisplayBottom);

            stAdjustment.usInCameraToneControl = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomInCameraToneControl, stAdjustment.usInCameraToneControl);

            byte bRefreactionByteVal = 0;
            // The same CustomDCCropping byte is read again for two more flags: bit 0x02 for
            // distortion and 0x08 for color aberration. A byte of 0x0A sets both flags, while 0x42
            // sets only the distortion flag.
            imageFileInfo.getTagValue(EmTagID.CustomDCCropping, ref bRefreactionByteVal);
            stAdjustment.bDistortionAllowedOFF = (bRefreactionByteVal & 0x02) == 0x02 ? 1 : 0;
            stAdjustment.bColorAberrationAllowedOFF = (bRefreactionByteVal & 0x08) == 0x08 ? 1 : 0;

            byte bCameraFunction3Bit = 0;
            // The CustomPicturePreset byte holds three flags: 0x01 for distortion, 0x08 for color
            // aberration and 0x02 for vignetting. For example, 0x09 gives distortion 1, aberration
            // 1 and vignetting 0, and 0x0B sets all three.
            imageFileInfo.getTagValue(EmTagID.CustomPicturePreset, ref bCameraFunction3Bit);
            stAdjustment.bDistCorrectionEffect = (bCameraFunction3Bit & 0x01) == 0x01 ? 1 : 0;
            stAdjustment.bCACorrectionEffect = (bCameraFunction3Bit & 0x08) == 0x08 ? 1 : 0;
            stAdjustment.bVignettingCorrectionEffect = (bCameraFunction3Bit & 0x02) == 0x02 ? 1 : 0;

            stAdjustment.uiMakerNoteOffset = FileIOToStructFloatData(imageFileInfo, EmTagID.CustomAdditionalModelNo, stAdjustment.uiMakerNoteOffset);
        }
    }
}
