/*
 * Reads one file's stored adjustment settings into a StructAdjustmentParametersFloat, which is
 * passed by reference and filled field by field. The group reader builds each tag ID by ORing a
 * color or monochrome group base with an item index, then reads it through
 * FileIOToStructFloatData. Along the way it rescales some values, substitutes 1.0 or 0.5 in set
 * cases, and derives crop trimming from the aspect ratio and the default crop size. The common
 * reader fills in the file version, rotation, a packed process version, EXIF shooting values,
 * flash and the process mode. The group reader reads eProcessMode to pick a group for the aspect
 * ratio, so that field's value at call time matters.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using static Dortanex.PhotoPro.Main.MainProcess.MainProcess;



namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// アジャストメントパラメータのファイルIO設定変換クラス
    /// </summary>
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// 指定されたアジャストメントパラメーターGroupのデータをStructFloatDataに設定
        /// </summary>
        /// <param name="IfParam">アジャストメントパラメータ</param>
        /// <param name="stAdjustment">アジャストメントパラメータ</param>
        private static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6SPPA(
            AdjustmentParametersIF IfParam,
            ref StructAdjustmentParametersFloat stAdjustment)
        {
            // The shared MainProcess instance supplies the group-base map and the
            // default-crop-size tag lookup. The local variable reuses the class name, so
            // MainProcess in this method means the instance.
            MainProcess MainProcess = MainProcess.getInstance();
            // The color section enum picks a base value from SPPA_GROUP_TAG_KIND_MAP. It is cast
            // to uint so it can be ORed with item indexes. For a base whose low bits are clear,
            // colorAccess | 3 equals base + 3.
            uint colorAccess = (uint)MainProcess.SPPA_GROUP_TAG_KIND_MAP[IfParam.eColorSec];
            // The monochrome section gets its own base in the same way. Monochrome items use
            // indexes such as 17 to 30 and 73 to 108, which differ from the color indexes.
            uint monoAccess = (uint)MainProcess.SPPA_GROUP_TAG_KIND_MAP[IfParam.eMonoSec];
            // Every tag read and crop lookup in this method goes through this file info object.
            ImageFileInfo pImageFileInfoParam = IfParam.cFileInfo;

            // 露出補正値
            stAdjustment.srExposureColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 3), stAdjustment.srExposureColor);
            // コントラスト
            stAdjustment.srContrastColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 4), stAdjustment.srContrastColor);
            // シャドウ
            stAdjustment.srShadowColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 5), stAdjustment.srShadowColor);
            // ハイライト
            stAdjustment.srHighlightColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 6), stAdjustment.srHighlightColor);
            // 彩度
            stAdjustment.srSaturationColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 7), stAdjustment.srSaturationColor);
            // シャープネス(XYZ版)
            stAdjustment.srSharpnessColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 8), stAdjustment.srSharpnessColor);
            // 肌色補正(XYZ版)
            stAdjustment.srX3FillLightColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 9), stAdjustment.srX3FillLightColor);
            // 白飛び抑制レベル
            stAdjustment.srHighlightCorrection = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 10), stAdjustment.srHighlightCorrection);
            // Red
            stAdjustment.usColorAdjustRed = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 11), stAdjustment.usColorAdjustRed) / 32768.0f;
            // 標準値補正
            if (stAdjustment.usColorAdjustRed == 0.0f)
            {
                // The stored value is divided by 32768, so 32768 reads as 1.0 and 16384 as 0.5. A
                // result of exactly 0.0 is replaced by 1.0, so a zero red factor never reaches the
                // struct.
                stAdjustment.usColorAdjustRed = 1.0f;
            }
            // Green
            stAdjustment.usColorAdjustGreen = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 12), stAdjustment.usColorAdjustGreen) / 32768.0f;
            // 標準値補正 
            if (stAdjustment.usColorAdjustGreen == 0.0f)
            {
                // Green follows the same rule as red: stored/32768, with 0.0 replaced by 1.0.
                stAdjustment.usColorAdjustGreen = 1.0f;
            }
            // Blue
            stAdjustment.usColorAdjustBlue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 13), stAdjustment.usColorAdjustBlue) / 32768.0f;
            // Blue is read from index 13 and gets the same zero-to-1.0 substitution as red and
            // green.
            if(stAdjustment.usColorAdjustBlue == 0.0f)
            {
                // After this line, none of the three color adjust factors can be 0.0.
                stAdjustment.usColorAdjustBlue = 1.0f;
            }
            // WB Preset
            stAdjustment.eWhiteBalancePreset = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 1), stAdjustment.eWhiteBalancePreset);
            // カラーモードタイプ
            stAdjustment.eColorMode = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 2), stAdjustment.eColorMode);
            // DUOTONE
            stAdjustment.eDuoTonePreset = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 109), stAdjustment.eDuoTonePreset);
            // ノイズ低減鮮やか度
            IfdEntry noisevividness =  pImageFileInfoParam.fineIfdEntry((EmTagID)(colorAccess | 14));
            // Presence is checked first so that an absent chroma noise tag gives a fixed 0.5. The
            // field's current value passed to FileIOToStructFloatData is then not used.
            if (noisevividness != null)
            {
                // The tag exists, so its stored value is read into the field.
                stAdjustment.srChromaNoiseColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 14), stAdjustment.srChromaNoiseColor);
            }
            else
            {
                // With no tag at colorAccess | 14, chroma noise is set to 0.5.
                stAdjustment.srChromaNoiseColor = 0.5f;
            }
            // ノイズ低減輝度
            IfdEntry noisereduction = pImageFileInfoParam.fineIfdEntry((EmTagID)(colorAccess | 15));
            // Luma noise follows the same presence rule as chroma noise, using index 15.
            if (noisereduction != null)
            {
                // The tag is present, so the stored luma noise value is used.
                stAdjustment.srLumaNoiseColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 15), stAdjustment.srLumaNoiseColor);
            }
            else
            {
                // If the luma noise tag is missing, the value falls back to 0.5, matching the
                // chroma fallback.
                stAdjustment.srLumaNoiseColor = 0.5f;
            }
            // ノイズ低減バンディング
            stAdjustment.srBandingNoiseColor = 0.5f;

            //色収差補正ON/OFF
            stAdjustment.eColorAberrationSwitch = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 32), stAdjustment.eColorAberrationSwitch);
            //色収差補正データ番号
            stAdjustment.srColorAberrationProfile = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 33), stAdjustment.srColorAberrationProfile);
            //色収差補正R面
            stAdjustment.srColorAberrationRed = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 34), stAdjustment.srColorAberrationRed);
            //色収差補正B面
            stAdjustment.srColorAberrationBlue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 35), stAdjustment.srColorAberrationBlue);
            //紫フリンジ補正ON/OFF
            stAdjustment.eDefringeSwitch = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 36), stAdjustment.eDefringeSwitch);
            //紫フリンジ補正 Green Hue
            stAdjustment.ssDefringeGreenHue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 37), stAdjustment.ssDefringeGreenHue);
            //紫フリンジ補正 Green範囲
            stAdjustment.srDefringeGreenRange = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 38), stAdjustment.srDefringeGreenRange);
            //紫フリンジ補正 Green濃度
            stAdjustment.srDefringeGreenFuzziness = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 39), stAdjustment.srDefringeGreenFuzziness);
            //紫フリンジ補正 Magenta Hue
            stAdjustment.ssDefringeMagentaHue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 40), stAdjustment.ssDefringeMagentaHue);
            //紫フリンジ補正 Magenta範囲
            stAdjustment.srDefringeMagentaRange = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 41), stAdjustment.srDefringeMagentaRange);
            //紫フリンジ補正 Magenta濃度
            stAdjustment.srDefringeMagentaFuzziness = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 42), stAdjustment.srDefringeMagentaFuzziness);
            //WB色温度値
            stAdjustment.srWhiteBalanceTemperature = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 50), stAdjustment.srWhiteBalanceTemperature);

            // This tag ID is fixed and not ORed with colorAccess, so the same entry is read
            // whichever color section is chosen.
            stAdjustment.eWB_Desc = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)0x00300001, stAdjustment.eWB_Desc);
            // Like eWB_Desc, this uses a fixed tag ID that does not depend on the group base.
            stAdjustment.eCM_Desc = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)0x00300002, stAdjustment.eCM_Desc);
            // This is back on the group-relative scheme, at index 60 of the color group.
            stAdjustment.srResidualColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 60), stAdjustment.srResidualColor);

            //ハイライト
            stAdjustment.srHighlightCurve = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 72), stAdjustment.srHighlightCurve);
            //明るめ
            stAdjustment.srLightCurve = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 71), stAdjustment.srLightCurve);
            //暗め
            stAdjustment.srDarkCurve = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 70), stAdjustment.srDarkCurve);
            //シャドウ
            stAdjustment.srShadowCurve = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 69), stAdjustment.srShadowCurve);
            //トーンカーブエディタレンジスライダー　
            stAdjustment.usToneCurveEditorRangeSlider1st = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 64), stAdjustment.usToneCurveEditorRangeSlider1st);
            // The five range sliders take consecutive indexes 64 to 68, so slider n is read from
            // colorAccess | (63 + n).
            stAdjustment.usToneCurveEditorRangeSlider2nd = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 65), stAdjustment.usToneCurveEditorRangeSlider2nd);
            // The third slider is at index 66.
            stAdjustment.usToneCurveEditorRangeSlider3rd = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 66), stAdjustment.usToneCurveEditorRangeSlider3rd);
            // The fourth slider is at index 67.
            stAdjustment.usToneCurveEditorRangeSlider4th = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 67), stAdjustment.usToneCurveEditorRangeSlider4th);
            // The fifth slider is at index 68, right after the curve values at 69 to 72.
            stAdjustment.usToneCurveEditorRangeSlider5th = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 68), stAdjustment.usToneCurveEditorRangeSlider5th);
            //トーンカーブエディター「トーン」文字色タグ
            stAdjustment.eToneurveEditorStringColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 104), stAdjustment.eToneurveEditorStringColor);
            // A tone string color of 0.0 becomes 1.0. Any other value read is kept, so 2.0 stays
            // 2.0.
            stAdjustment.eToneurveEditorStringColor = (stAdjustment.eToneurveEditorStringColor == 0.0f) ? 1.0f : stAdjustment.eToneurveEditorStringColor;
            //トーンカーブエディター「プラス／マイナス」文字色タグ
            stAdjustment.pToneCurveEditorPointsColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 105), stAdjustment.pToneCurveEditorPointsColor);

            //周辺補正用シェーディングイメージ補正をするかしないか
            stAdjustment.bShadingCorrectionSwitchColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 86), stAdjustment.bShadingCorrectionSwitchColor);
            //周辺光補正rowパラメータ
            stAdjustment.srShadingCorrectionRedColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 87), stAdjustment.srShadingCorrectionRedColor);
            //周辺光補正colorパラメータ(緑は1.0固定)
            stAdjustment.srShadingCorrectionBlueColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 88), stAdjustment.srShadingCorrectionBlueColor);
            // カラーモード別スライダー
            stAdjustment.srColorModeEffectSlider = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 83), stAdjustment.srColorModeEffectSlider);
            // CA補正（生値補正）ファイル保存シーケンス0奇数固定
            stAdjustment.srColorAberrationControl = 0.0f;

            //プロファイルONかOFFか
            stAdjustment.bVignettingProfileSwitchColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 92), stAdjustment.bVignettingProfileSwitchColor);
            //半径地ユーザー入力値
            stAdjustment.srVignettingManualRadiusColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 93), stAdjustment.srVignettingManualRadiusColor);
            //Amountユーザ入力値
            stAdjustment.srVignettingManualAmountColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 94), stAdjustment.srVignettingManualAmountColor);

            //歪曲収差プロファイルONかOFFか
            stAdjustment.bDistortionProfileSwitchColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 98), stAdjustment.bDistortionProfileSwitchColor);
            //歪曲収差ユーザ入力値
            stAdjustment.srDistortionProfileControlColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 99), stAdjustment.srDistortionProfileControlColor);

            //回折補正ON/OFF
            stAdjustment.bDiffractionSwitchColor = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(colorAccess | 102), stAdjustment.bDiffractionSwitchColor);

            // アスペクト比設定
            stAdjustment.eAspectRatio = (float)pImageFileInfoParam.getAspectRatioFromFileInit(pImageFileInfoParam, stAdjustment.eProcessMode == 1 ? monoAccess : colorAccess);

            // This two-element buffer receives the default crop size. Element 0 and element 1
            // become the first two size arguments of each crop helper, in that order.
            long[] defaultSize = new long[2];
            // getTagIDDefaultCropSize picks which tag holds the default crop size for this file,
            // and the value is read into defaultSize by reference.
            pImageFileInfoParam.getTagValue(MainProcess.getTagIDDefaultCropSize(pImageFileInfoParam), ref defaultSize);
            // The four crop outputs start at 0 and are filled by reference by whichever crop
            // helper runs below.
            ushort cropRectWidth = 0;
            // This starts at 0 and is filled by the crop helper.
            ushort cropRectHeight = 0;
            // This starts at 0 and is filled by the crop helper.
            ushort aspectRatioWidth = 0;
            // This starts at 0 and is filled by the crop helper.
            ushort aspectRatioHeight = 0;

            // The first element of this four-value array chooses how the crop is computed.
            ushort[] availableCrop = new ushort[4];
            // The array is filled from a fixed tag ID. Only element 0 is examined afterward.
            pImageFileInfoParam.getTagValue((EmTagID)0x00080119, ref availableCrop);
            // A first element of 8 uses the fixed Bayer table and 7 uses a zoom table chosen by
            // file type. Any other value, including an array still holding its initial zeros, goes
            // to the generic computation in the else branch.
            if (availableCrop[0] == 8)
            {
                // Bayerファイルの場合、センサーサイズを返す
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                    (int)defaultSize[0],
                    (int)defaultSize[1],
                    (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatio,
                    ref cropRectWidth, ref cropRectHeight, ref aspectRatioWidth, ref aspectRatioHeight);
            }
            else if (availableCrop[0] == 7)
            {
                // The table comes from FileIOUtility according to pImageFileInfoParam.FileType, so
                // different file types can give different crops for the same aspect ratio.
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(FileIOUtility.getCropZoomNomalSizeDataTables(pImageFileInfoParam.FileType),
                    (int)defaultSize[0],
                    (int)defaultSize[1],
                    (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatio,
                    ref cropRectWidth, ref cropRectHeight, ref aspectRatioWidth, ref aspectRatioHeight);
            }
            else
            {
                // The generic aspect-ratio computation is given a per-file-type normal-size table
                // as its last argument. checkDngVer then receives the same four values by
                // reference, so it can replace what this call produced.
                DortanexPhotoProUtility.getCropPosFromAspectRate((int)defaultSize[0], (int)defaultSize[1],
                    (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatio,
                    ref cropRectWidth, ref cropRectHeight, ref aspectRatioWidth, ref aspectRatioHeight, FileIOUtility.getCropNomalSizeDataTables(pImageFileInfoParam.FileType));
                // DNGファイルの条件がイレギュラーな場合はキャプチャワンの実装のままとする
                FileIOUtility.checkDngVer(pImageFileInfoParam, (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatio,
                                   (int)defaultSize[0], (int)defaultSize[1],
                                   ref cropRectWidth, ref cropRectHeight,
                                   ref aspectRatioWidth, ref aspectRatioHeight);
            }

            // The four crop outputs are copied by position. The first output becomes the left
            // trim, the second the top trim, the third the right trim and the fourth the bottom
            // trim. Changing the helpers' output order changes the trimming.
            stAdjustment.usTrimmingLeft = cropRectWidth;
            // The second crop output becomes the top trim.
            stAdjustment.usTrimmingTop = cropRectHeight;
            // The third crop output becomes the right trim.
            stAdjustment.usTrimmingRight = aspectRatioWidth;
            // The fourth crop output becomes the bottom trim.
            stAdjustment.usTrimmingBottom = aspectRatioHeight;
            // The enum-form aspect ratio is a copy of eAspectRatio, the same value that drove the
            // crop lookup above.
            stAdjustment.eAspectRatioEnum = stAdjustment.eAspectRatio;

            // グループ8～11 露出補正値
            stAdjustment.srExposureMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 17), stAdjustment.srExposureMonochrome);
            // グループ8～11 コントラスト
            stAdjustment.srContrastMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 18), stAdjustment.srContrastMonochrome);
            // グループ8～11 シャドウ
            stAdjustment.srShadowMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 19), stAdjustment.srShadowMonochrome);
            // グループ8～11 ハイライト
            stAdjustment.srHighlightMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 20), stAdjustment.srHighlightMonochrome);
            // グループ8～11 シャープネス(XYZ版)
            stAdjustment.srSharpnessMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 21), stAdjustment.srSharpnessMonochrome);
            // グループ8～11 肌色補正(XYZ版)
            stAdjustment.srX3FillLightMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 22), stAdjustment.srX3FillLightMonochrome);

            // グループ8～11 ノイズ低減輝度
            stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 23), stAdjustment.srLumaNoiseMonochrome);
            // ノイズ低減輝度
            noisereduction = pImageFileInfoParam.fineIfdEntry((EmTagID)(colorAccess | 15));
            // Whether the color group's luma noise tag (colorAccess | 15) exists decides the
            // monochrome luma value. When it is present, monoAccess | 23 is read again. When it is
            // absent, the read made just above is replaced by 0.5.
            if (noisereduction != null)
            {
                // The monochrome value is read again from monoAccess | 23.
                stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 23), stAdjustment.srLumaNoiseMonochrome);
            }
            else
            {
                // Without the color luma tag, monochrome luma noise is fixed at 0.5.
                stAdjustment.srLumaNoiseMonochrome = 0.5f;
            }
            // ノイズ低減バンディング
            stAdjustment.srBandingNoiseMonochrome = 0.5f;

            // グループ8～11 色割合 R
            stAdjustment.usColorMixingRed = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 25), stAdjustment.usColorMixingRed) / 32768.0f;
            // グループ8～11 色割合 G
            stAdjustment.usColorMixingGreen = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 26), stAdjustment.usColorMixingGreen) / 32768.0f;
            // グループ8～11 色割合 B
            stAdjustment.usColorMixingBlue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 27), stAdjustment.usColorMixingBlue) / 32768.0f;
            // フィルムグレインエフェクト
            stAdjustment.usFilmGrainSwitch = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 43), stAdjustment.usFilmGrainSwitch);
            // フィルムグレインエフェクト 粒子の大きさ
            stAdjustment.srFilmGrainSize = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 44), stAdjustment.srFilmGrainSize);
            // フィルムグレインエフェクト 粒状感
            stAdjustment.srFilmGrainRoughness = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 45), stAdjustment.srFilmGrainRoughness);
            // グループ8～11 トナー効果 R
            stAdjustment.usMonochromeToneRed = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 28), stAdjustment.usMonochromeToneRed) / 32768.0f;
            // Toner factors use the same scale as the color adjust factors, stored/32768. A result
            // of 0.0 is replaced by 1.0. The color mixing values read just before get no such
            // substitution, so they can stay 0.0.
            if (stAdjustment.usMonochromeToneRed == 0.0f)
            {
                // A zero red toner factor is set to 1.0.
                stAdjustment.usMonochromeToneRed = 1.0f;
            }
            // グループ8～11 トナー効果 G
            stAdjustment.usMonochromeToneGreen = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 29), stAdjustment.usMonochromeToneGreen) / 32768.0f;
            // Green toner follows the red rule.
            if (stAdjustment.usMonochromeToneGreen == 0.0f)
            {
                // A zero green toner factor is set to 1.0.
                stAdjustment.usMonochromeToneGreen = 1.0f;
            }
            // グループ8～11 トナー効果 B
            stAdjustment.usMonochromeToneBlue = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 30), stAdjustment.usMonochromeToneBlue) / 32768.0f;
            // Blue toner follows the red rule.
            if (stAdjustment.usMonochromeToneBlue == 0.0f)
            {
                // After this line, none of the three toner factors can be 0.0.
                stAdjustment.usMonochromeToneBlue = 1.0f;
            }
            // グループ8～11 色の鮮やかさ
            stAdjustment.srResidualMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 61), stAdjustment.srResidualMonochrome);
            // グループ8～11 モノクロトーンプリセット
            stAdjustment.eMonochromeTonePreset = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 108), stAdjustment.eMonochromeTonePreset);

            //ハイライト
            stAdjustment.srToneCurveEditorHighlightMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 81), stAdjustment.srToneCurveEditorHighlightMonochrome);
            //明るめ
            stAdjustment.srToneCurveEditorLightMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 80), stAdjustment.srToneCurveEditorLightMonochrome);
            //暗め
            stAdjustment.srToneCurveEditorDarkMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 79), stAdjustment.srToneCurveEditorDarkMonochrome);
            //シャドウ
            stAdjustment.srToneCurveEditorShadowMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 78), stAdjustment.srToneCurveEditorShadowMonochrome);
            //トーンカーブエディタレンジスライダー
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 73), stAdjustment.usToneCurveEditorRangeSlider1stMonochrome);
            // The monochrome sliders use indexes 73 to 77, so slider n is read from monoAccess |
            // (72 + n).
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 74), stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome);
            // The third monochrome slider is at index 75.
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 75), stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome);
            // The fourth monochrome slider is at index 76.
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 76), stAdjustment.usToneCurveEditorRangeSlider4thMonochrome);
            // The fifth monochrome slider is at index 77. The monochrome curve values follow at 78
            // to 81.
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 77), stAdjustment.usToneCurveEditorRangeSlider5thMonochrome);
            // トーンカーブエディター「トーン」文字色タグ
            stAdjustment.eToneurveEditorStringMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 106), stAdjustment.eToneurveEditorStringMonochrome);
            // As in the color group, a tone string color of 0.0 becomes 1.0 and any other value is
            // kept.
            stAdjustment.eToneurveEditorStringMonochrome = (stAdjustment.eToneurveEditorStringMonochrome == 0.0f) ? 1.0f : stAdjustment.eToneurveEditorStringMonochrome;
            // トーンカーブエディター「プラス／マイナス」文字色タグ
            stAdjustment.pToneCurveEditorPointsMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 107), stAdjustment.pToneCurveEditorPointsMonochrome);
            // 周辺補正用シェーディングイメージ補正をするかしないか
            stAdjustment.bShadingCorrectionSwitchMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 89), stAdjustment.bShadingCorrectionSwitchMonochrome);
            // 周辺光補正rowパラメータ
            stAdjustment.srShadingCorrectionRedMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 90), stAdjustment.srShadingCorrectionRedMonochrome);
            // 周辺光補正colorパラメータ(緑は1.0固定)
            stAdjustment.srShadingCorrectionBlueMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 91), stAdjustment.srShadingCorrectionBlueMonochrome);
            // モノクロトーン別スライダー
            stAdjustment.srMonochromeToneEffectSlider = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 84), stAdjustment.srMonochromeToneEffectSlider);
            // プロファイルONかOFFか
            stAdjustment.bVignettingProfileSwitchMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 95), stAdjustment.bVignettingProfileSwitchMonochrome);
            // 半径地ユーザー入力値
            stAdjustment.srVignettingManualRadiusMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 96), stAdjustment.srVignettingManualRadiusMonochrome);
            // Amountユーザ入力値
            stAdjustment.srVignettingManualAmountMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 97), stAdjustment.srVignettingManualAmountMonochrome);
            // 歪曲収差プロファイルONかOFFか
            stAdjustment.bDistortionProfileSwitchMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 100), stAdjustment.bDistortionProfileSwitchMonochrome);
            // 歪曲収差ユーザ入力値
            stAdjustment.srDistortionProfileControlMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 101), stAdjustment.srDistortionProfileControlMonochrome);
            // 回折補正ON/OFF
            stAdjustment.bDiffractionSwitchMonochrome = FileIOToStructFloatData(pImageFileInfoParam, (EmTagID)(monoAccess | 103), stAdjustment.bDiffractionSwitchMonochrome);
        }

        /// <summary>
        /// 指定されたアジャストメントパラメータ「共通」グループのデータをStructFloatDataに設定
        /// </summary>
        /// <param name="imageFileInfo">Rawファイル情報クラス</param>
        /// <param name="stAdjustment">アジャストメントパラメータ</param>
        public static void AdjustmentParametersFileIOToStructFloatDataV4Common(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // This variable holds the rotation tag value first. It is later reused for the custom
            // mark value read by getFileTagMarkValue.
            uint eRotate = 0;

            // 画像バージョン
            stAdjustment.uiX3FileVersion = imageFileInfo.version;

            // The width and height are set to 0 here and are not read from the file in this
            // method.
            stAdjustment.usWidth = 0;
            // The height is zeroed, like the width.
            stAdjustment.usHeight = 0;

            // The rotation is read from a fixed tag ID into the uint and stored as a float. If the
            // read leaves it unchanged, it stays 0.
            imageFileInfo.getTagValue((EmTagID)0x01000002, ref eRotate);
            // The rotation is converted to float because every field in this struct is
            // float-valued.
            stAdjustment.eRotate = (float)eRotate;

            // The camera file data field is set to an empty string, not read from the file.
            stAdjustment.pCamfileData = "";

            // The process version is packed into 16-bit slots: major in bits 48 to 63, minor in 32
            // to 47, revision in 16 to 31 and build in 0 to 15.
            stAdjustment.eProcessVersion = 0;
            // The major version times 2^48 goes into the top slot. Major 3 gives
            // 0x0003000000000000.
            stAdjustment.eProcessVersion = imageFileInfo.FileHeader.processMajorVersion * 0x0001000000000000UL;
            // The minor version is added into bits 32 to 47. Because this is addition, a part
            // above 0xFFFF would carry into the next slot.
            stAdjustment.eProcessVersion = stAdjustment.eProcessVersion + imageFileInfo.FileHeader.processMinorVersion * 0x0000000100000000UL;
            // The revision is added into bits 16 to 31.
            stAdjustment.eProcessVersion = stAdjustment.eProcessVersion + imageFileInfo.FileHeader.processRevision * 0x0000000000010000UL;
            // The build version fills the low 16 bits with no multiplier.
            stAdjustment.eProcessVersion = stAdjustment.eProcessVersion + imageFileInfo.FileHeader.processBuildVersion;

            if (stAdjustment.eProcessVersion == 0x0003000000000000UL)
            {
                // FileIO型から付与した値に変更
                stAdjustment.eSensorModel = (float)EmSensorModel.EmSensorModel_SD15;
            }
            else
            {
                // カメラモデルデータチェックであるため、sFEMの値を上書きして渡す。
                stAdjustment.eSensorModel = 0.0f;
            }

            // ISO感度
            stAdjustment.ulIsoSpeed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00028827, stAdjustment.ulIsoSpeed);
            // 焦点距離
            stAdjustment.urFocalLength = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0002920A, stAdjustment.urFocalLength);
            // F値
            stAdjustment.urFNumber = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0002829D, stAdjustment.urFNumber);
            // シャッタースピード
            stAdjustment.urShutterSpeed = getShutterValueFloat(imageFileInfo);
            // 被写体距離
            stAdjustment.urObjectDistance = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00029206, stAdjustment.urObjectDistance);
            // 露出補正値
            stAdjustment.srExposureCamera = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00029204, stAdjustment.srExposureCamera);
            // フラッシュ
            ushort flash = 0;
            // The flash value starts at 0, so if the read leaves it unchanged, the result below is
            // 0.0. For example, 0x0019 has bit 0 set and gives 1.0, while 0x0010 gives 0.0.
            imageFileInfo.getTagValue((EmTagID)0x00029209, ref flash);
            // The fired bit decides the value: cleared becomes 0.0 and set becomes 1.0.
            if ((flash & 0x0001) == 0)
            {
                // Flash did not fire.
                stAdjustment.usFlash = 0.0f;
            }
            else
            {
                // Any value with bit 0 set, whatever its other bits, gives 1.0.
                stAdjustment.usFlash = 1.0f;
            }

            // EXIFのプロセスモードが存在してるか
            eRotate = 0;
            // カスタム画像Markに「Exif.EME」の文字データが入っている。
            // 0x00000002が存在する場合、Exif.EME。0x00000001であれば、Exif.EMである。
            stAdjustment.eProcessMode = (float)EmProcessMode.EmProcessExif_Mode_EM;
            // getFileTagMarkValue fills eRotate by reference and returns whether a mark was found.
            // If it returns false, the process mode keeps the EM value set just above.
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref eRotate))
            {
                // Exif.EME
                if ((eRotate & 0x00000002) != 0)
                {
                    // TypeBayerしかない
                    if (imageFileInfo.FileType == EmFileType.TypeBayer || imageFileInfo.FileType == EmFileType.TypeOnlyTrimmingRaws)
                    {
                        // EM_EME is chosen only when bit 0x2 is set and the file type is TypeBayer
                        // or TypeOnlyTrimmingRaws. For any other type with bit 0x2 set, control
                        // falls through to EM.
                        stAdjustment.eProcessMode = (float)EmProcessMode.EmProcessExif_Mode_EM_EME;
                        // The early return is needed because the EM assignment after this block
                        // would otherwise overwrite EM_EME.
                        return;
                    }
                }

                // Exif.EM
                stAdjustment.eProcessMode = (float)EmProcessMode.EmProcessExif_Mode_EM;
            }
        }
    }
}
