/*
 * Copies stored adjustment tags from an ImageFileInfo into a StructAdjustmentParametersFloat
 * passed by ref, with one FileIOToStructFloatData call per field that is given the tag ID and the
 * field's current value. The red, green and blue channel values of the colour adjust, colour
 * mixing and monochrome tone groups are scaled by 1/32768. Two banding-noise fields and the
 * colour-aberration control are set to constants instead of being read. After the tag reads, the
 * crop rectangle is recomputed from the default crop size, the Bayer type tag and the aspect ratio
 * just read, and it replaces the trimming values taken from the file. Exceptions in that last step
 * are swallowed, while exceptions in the tag reads reach the caller.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// 調整パラメータセット(FileIO用)
    /// </summary>
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// ファイル情報から、構造体情報(FLOAT型)にセットする DNG6拡張
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報クラス</param>
        /// <param name="stAdjustment">調整パラメータ(構造体)</param>
        private static void AdjustmentParametersFileIOToStructFloatDataDNGProcess6Ext(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Each line passes the helper a tag ID and the field's present value, then writes the
            // returned value back into that field, so the assignments do not depend on one
            // another. Order among them matters only where a later step reads a field, as the crop
            // step below reads eAspectRatio. These reads are outside the try block, so an
            // exception here leaves the earlier fields already overwritten in the caller's struct
            // (it is passed by ref) and the later ones unchanged.
            stAdjustment.srExposureColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Exposure_Value_ColorPage, stAdjustment.srExposureColor);
            stAdjustment.srContrastColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Contrast_Value_ColorPage, stAdjustment.srContrastColor);
            stAdjustment.srShadowColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Shadow_Value_ColorPage, stAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Highlight_Value_ColorPage, stAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Saturation_Value_ColorPage, stAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Sharpness_Value_ColorPage, stAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_X3_Fill_Light_Value_ColorPage, stAdjustment.srX3FillLightColor);
            // These are monochrome-page counterparts of the colour-page fields above, each read
            // from its own tag; saturation has no monochrome counterpart in this list.
            stAdjustment.srExposureMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Exposure_Value_MonochromePage, stAdjustment.srExposureMonochrome);
            stAdjustment.srContrastMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Contrast_Value_MonochromePage, stAdjustment.srContrastMonochrome);
            stAdjustment.srShadowMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Shadow_Value_MonochromePage, stAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Highlight_Value_MonochromePage, stAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Sharpness_Value_MonochromePage, stAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_X3_Fill_Light_Value_MonochromePage, stAdjustment.srX3FillLightMonochrome);
            stAdjustment.srHighlightCorrection = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Highlight_Corrrection, stAdjustment.srHighlightCorrection);
            // The three colour-adjust channels are cast to float and divided by 32768f, so a
            // returned 32768 becomes 1.0f and 16384 becomes 0.5f; the division applies to the
            // helper's return value.
            stAdjustment.usColorAdjustRed = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CA_Color_Value_1, stAdjustment.usColorAdjustRed) / 32768f;
            stAdjustment.usColorAdjustGreen = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CA_Color_Value_2, stAdjustment.usColorAdjustGreen) / 32768f;
            stAdjustment.usColorAdjustBlue = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CA_Color_Value_3, stAdjustment.usColorAdjustBlue) / 32768f;
            // The same AfterMaker_WB_Desc and AfterMaker_CM_Desc tags are read again further down
            // into eWB_Desc and eCM_Desc.
            stAdjustment.eWhiteBalancePreset = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_WB_Desc, stAdjustment.eWhiteBalancePreset);
            stAdjustment.eColorMode = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Desc, stAdjustment.eColorMode);
            stAdjustment.srChromaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Chroma_Noise_Value_ColorPage, stAdjustment.srChromaNoiseColor);
            stAdjustment.srLumaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Luma_Noise_Value_ColorPage, stAdjustment.srLumaNoiseColor);
            // Colour-page banding noise is not read from the file; it is fixed at 0.5f whatever
            // the file holds.
            stAdjustment.srBandingNoiseColor = 0.5f;
            // The monochrome page reads luma noise only; chroma noise is read for the colour page
            // alone.
            stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Luma_Noise_Value_MonochromePage, stAdjustment.srLumaNoiseMonochrome);
            // Monochrome banding noise is also fixed at 0.5f rather than taken from a tag.
            stAdjustment.srBandingNoiseMonochrome = 0.5f;
            stAdjustment.eColorAberrationSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Color_Aberration_Switch, stAdjustment.eColorAberrationSwitch);
            stAdjustment.srColorAberrationProfile = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Color_Aberration_Profile, stAdjustment.srColorAberrationProfile);
            stAdjustment.srColorAberrationRed = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Color_Aberration_Red, stAdjustment.srColorAberrationRed);
            stAdjustment.srColorAberrationBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Color_Aberration_Blue, stAdjustment.srColorAberrationBlue);
            stAdjustment.eDefringeSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Switch, stAdjustment.eDefringeSwitch);
            stAdjustment.ssDefringeGreenHue = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Green_Hue, stAdjustment.ssDefringeGreenHue);
            stAdjustment.srDefringeGreenRange = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Green_Range, stAdjustment.srDefringeGreenRange);
            stAdjustment.srDefringeGreenFuzziness = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Green_Fuzziness, stAdjustment.srDefringeGreenFuzziness);
            stAdjustment.ssDefringeMagentaHue = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Magenta_Hue, stAdjustment.ssDefringeMagentaHue);
            stAdjustment.srDefringeMagentaRange = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Magenta_Range, stAdjustment.srDefringeMagentaRange);
            stAdjustment.srDefringeMagentaFuzziness = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Defringe_Magenta_Fuzziness, stAdjustment.srDefringeMagentaFuzziness);
            // Colour-mixing channels use the same 32768 scale as the colour-adjust channels, e.g.
            // a returned 49152 becomes 1.5f.
            stAdjustment.usColorMixingRed = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Color_Value_1, stAdjustment.usColorMixingRed) / 32768f;
            stAdjustment.usColorMixingGreen = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Color_Value_2, stAdjustment.usColorMixingGreen) / 32768f;
            stAdjustment.usColorMixingBlue = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Color_Value_3, stAdjustment.usColorMixingBlue) / 32768f;
            // The film-grain switch, size and roughness are stored as returned, without any
            // scaling.
            stAdjustment.usFilmGrainSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Film_Grain_Switch, stAdjustment.usFilmGrainSwitch);
            stAdjustment.srFilmGrainSize = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Film_Grain_Size, stAdjustment.srFilmGrainSize);
            stAdjustment.srFilmGrainRoughness = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Film_Grain_Roughness, stAdjustment.srFilmGrainRoughness);
            // Monochrome-tone channels are scaled the same way; a returned 8192 becomes 0.25f.
            stAdjustment.usMonochromeToneRed = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_MT_Color_Value_1, stAdjustment.usMonochromeToneRed) / 32768f;
            stAdjustment.usMonochromeToneGreen = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_MT_Color_Value_2, stAdjustment.usMonochromeToneGreen) / 32768f;
            stAdjustment.usMonochromeToneBlue = (float)FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_MT_Color_Value_3, stAdjustment.usMonochromeToneBlue) / 32768f;
            stAdjustment.srWhiteBalanceTemperature = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_WB_Value, stAdjustment.srWhiteBalanceTemperature);
            // This tag was already read into eWhiteBalancePreset, and the next line's tag was read
            // into eColorMode. Both fields of each pair come from one tag, but each call passes
            // its own field's present value.
            stAdjustment.eWB_Desc = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_WB_Desc, stAdjustment.eWB_Desc);              // WhiteBalance
            stAdjustment.eCM_Desc = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Desc, stAdjustment.eCM_Desc);              // ColorMode
            stAdjustment.srResidualColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_PV_Color_Residual, stAdjustment.srResidualColor);
            stAdjustment.srResidualMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_PV_Monochrome_Residual, stAdjustment.srResidualMonochrome);
            stAdjustment.srHighlightCurve = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Highlight_Control_Value, stAdjustment.srHighlightCurve);
            stAdjustment.srLightCurve = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Light_Control_Value, stAdjustment.srLightCurve);
            // eAspectRatio must be assigned before the try block below, which converts it to
            // E_ASPECT_RATIO_SETTING to pick the crop rectangle.
            stAdjustment.eAspectRatio = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Crop_Aspect, stAdjustment.eAspectRatio);
            stAdjustment.eMonochromeTonePreset = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_MT_Tone_Preset_Mode, stAdjustment.eMonochromeTonePreset);
            stAdjustment.srDarkCurve = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Dark_Control_Value, stAdjustment.srDarkCurve);
            stAdjustment.srShadowCurve = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Shadow_Control_Value, stAdjustment.srShadowCurve);
            stAdjustment.srToneCurveEditorHighlightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Highlight_Monochrome, stAdjustment.srToneCurveEditorHighlightMonochrome);
            stAdjustment.srToneCurveEditorLightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Light_Monochrome, stAdjustment.srToneCurveEditorLightMonochrome);
            stAdjustment.srToneCurveEditorDarkMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Dark_Monochrome, stAdjustment.srToneCurveEditorDarkMonochrome);
            // The first colour range slider is read here, apart from AfterMaker_TC_Range_1 to _4
            // further down; since each read is independent, this split does not change the result.
            stAdjustment.usToneCurveEditorRangeSlider1st = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Range_0, stAdjustment.usToneCurveEditorRangeSlider1st);
            stAdjustment.bShadingCorrectionSwitchColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Color_Switch, stAdjustment.bShadingCorrectionSwitchColor);
            stAdjustment.bShadingCorrectionSwitchMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Monochrome_Switch, stAdjustment.bShadingCorrectionSwitchMonochrome);
            stAdjustment.srShadingCorrectionRedColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Color_Value_R, stAdjustment.srShadingCorrectionRedColor);
            stAdjustment.srShadingCorrectionBlueColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Color_Value_B, stAdjustment.srShadingCorrectionBlueColor);
            stAdjustment.srShadingCorrectionRedMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Monochrome_Value_R, stAdjustment.srShadingCorrectionRedMonochrome);
            stAdjustment.srShadingCorrectionBlueMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_SC_Monochrome_Value_B, stAdjustment.srShadingCorrectionBlueMonochrome);
            stAdjustment.srToneCurveEditorShadowMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Shadow_Monochrome, stAdjustment.srToneCurveEditorShadowMonochrome);
            stAdjustment.usToneCurveEditorRangeSlider2nd = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Range_1, stAdjustment.usToneCurveEditorRangeSlider2nd);
            stAdjustment.usToneCurveEditorRangeSlider3rd = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Range_2, stAdjustment.usToneCurveEditorRangeSlider3rd);
            stAdjustment.usToneCurveEditorRangeSlider4th = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Range_3, stAdjustment.usToneCurveEditorRangeSlider4th);
            stAdjustment.usToneCurveEditorRangeSlider5th = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Range_4, stAdjustment.usToneCurveEditorRangeSlider5th);
            // The monochrome range sliders use their own tags, AfterMaker_TC_Mono_Range_0 to _4,
            // and none of them are shared with the colour sliders.
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Mono_Range_0, stAdjustment.usToneCurveEditorRangeSlider1stMonochrome);
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Mono_Range_1, stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome);
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Mono_Range_2, stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome);
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Mono_Range_3, stAdjustment.usToneCurveEditorRangeSlider4thMonochrome);
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TC_Mono_Range_4, stAdjustment.usToneCurveEditorRangeSlider5thMonochrome);
            stAdjustment.srColorModeEffectSlider = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CM_Effect_Value, stAdjustment.srColorModeEffectSlider);
            stAdjustment.srMonochromeToneEffectSlider = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_MT_Effect_Value, stAdjustment.srMonochromeToneEffectSlider);
            // The colour-aberration control is reset to 0f rather than read, although the
            // aberration switch, profile and red and blue values above come from the file.
            stAdjustment.srColorAberrationControl = 0f;
            stAdjustment.bVignettingProfileSwitchColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Color_Switch, stAdjustment.bVignettingProfileSwitchColor);
            stAdjustment.srVignettingManualRadiusColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Color_Radius, stAdjustment.srVignettingManualRadiusColor);
            stAdjustment.srVignettingManualAmountColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Color_Control, stAdjustment.srVignettingManualAmountColor);
            stAdjustment.bVignettingProfileSwitchMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Monochrome_Switch, stAdjustment.bVignettingProfileSwitchMonochrome);
            stAdjustment.srVignettingManualRadiusMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Monochrome_Radius, stAdjustment.srVignettingManualRadiusMonochrome);
            stAdjustment.srVignettingManualAmountMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_VC_Monochrome_Control, stAdjustment.srVignettingManualAmountMonochrome);
            stAdjustment.bDistortionProfileSwitchColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_DC_Color_Switch, stAdjustment.bDistortionProfileSwitchColor);
            stAdjustment.srDistortionProfileControlColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_DC_Color_Control, stAdjustment.srDistortionProfileControlColor);
            stAdjustment.bDistortionProfileSwitchMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_DC_Monochrome_Switch, stAdjustment.bDistortionProfileSwitchMonochrome);
            stAdjustment.srDistortionProfileControlMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_DC_Monochrome_Control, stAdjustment.srDistortionProfileControlMonochrome);
            stAdjustment.bDiffractionSwitchColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CD_Color_Switch, stAdjustment.bDiffractionSwitchColor);
            stAdjustment.bDiffractionSwitchMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_CD_Monochrome_Switch, stAdjustment.bDiffractionSwitchMonochrome);
            stAdjustment.eToneurveEditorStringColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TCEditor_Color_String, stAdjustment.eToneurveEditorStringColor);
            stAdjustment.pToneCurveEditorPointsColor = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TCEditor_Color_Points, stAdjustment.pToneCurveEditorPointsColor);
            stAdjustment.eToneurveEditorStringMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TCEditor_Mono_String, stAdjustment.eToneurveEditorStringMonochrome);
            stAdjustment.pToneCurveEditorPointsMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_TCEditor_Mono_Points, stAdjustment.pToneCurveEditorPointsMonochrome);
            stAdjustment.eDuoTonePreset = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_DuoTone_Preset_Mode, stAdjustment.eDuoTonePreset);
            // The four trimming values read here survive only if the try block below throws before
            // its last four assignments; on success they are replaced by the rectangle computed
            // from the aspect ratio.
            stAdjustment.usTrimmingLeft = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Trimming_Left, stAdjustment.usTrimmingLeft);
            stAdjustment.usTrimmingTop = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Trimming_Top, stAdjustment.usTrimmingTop);
            stAdjustment.usTrimmingRight = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Trimming_Right, stAdjustment.usTrimmingRight);
            stAdjustment.usTrimmingBottom = FileIOToStructFloatData(imageFileInfo, EmTagID.AfterMaker_Trimming_Bottom, stAdjustment.usTrimmingBottom);
            // Only the crop computation is guarded. Its empty catch swallows every exception, so a
            // missing tag or an unexpected array leaves the trimming fields as read above.
            try
            {
                // Elements 0 and 1 are passed, cast from long to int, as the first two size
                // arguments of whichever crop routine runs.
                var stSize = new long[2];
                // The tag ID for the default crop size is obtained per file from the MainProcess
                // singleton, so it can differ between files.
                imageFileInfo.getTagValue(MainProcess.getInstance().getTagIDDefaultCropSize(imageFileInfo), ref stSize);
                // The four positions start at 0 and are filled through ref by the routine chosen
                // below, then copied into the struct together.
                ushort unLeft = 0;
                ushort unTop = 0;
                ushort unRight = 0;
                ushort unBottom = 0;
                // Four slots are allocated, but only element 0 decides which crop routine runs.
                var vunBayerType = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.BayerType, ref vunBayerType);
                if (vunBayerType[0] == 8) // ベイヤーBFの場合
                {
                    // This branch uses the fixed table Const.BAYER_BF_IMAGE_NOMAL_DATAS whatever
                    // the file type. The aspect value is truncated to int before the enum cast, so
                    // 2.0f and 2.9f both select enum value 2.
                    DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_BF_IMAGE_NOMAL_DATAS, (int)stSize[0], (int)stSize[1], (E_ASPECT_RATIO_SETTING)(int)stAdjustment.eAspectRatio, ref unLeft, ref unTop, ref unRight, ref unBottom);
                }
                else if (vunBayerType[0] == 7)
                {
                    // For Bayer type 7, the table comes from
                    // FileIOUtility.getCropZoomNomalSizeDataTables, keyed on the file type, and
                    // goes through the same table routine as the branch above.
                    DortanexPhotoProUtility.getCropPosFromAspectRateTable(FileIOUtility.getCropZoomNomalSizeDataTables(imageFileInfo.FileType), (int)stSize[0], (int)stSize[1], (E_ASPECT_RATIO_SETTING)(int)stAdjustment.eAspectRatio, ref unLeft, ref unTop, ref unRight, ref unBottom);
                }
                else
                {
                    // Any other Bayer type uses the non-table routine, which takes the normal-size
                    // tables for the file type as its last argument instead of its first.
                    DortanexPhotoProUtility.getCropPosFromAspectRate((int)stSize[0], (int)stSize[1], (E_ASPECT_RATIO_SETTING)(int)stAdjustment.eAspectRatio, ref unLeft, ref unTop, ref unRight, ref unBottom, FileIOUtility.getCropNomalSizeDataTables(imageFileInfo.FileType));
                    // checkDngVer runs only in this branch and after the first calculation, and it
                    // receives the four positions by ref so it can change what
                    // getCropPosFromAspectRate produced; the two table branches skip this step.
                    FileIOUtility.checkDngVer(imageFileInfo, (E_ASPECT_RATIO_SETTING)(int)stAdjustment.eAspectRatio, (int)stSize[0], (int)stSize[1], ref unLeft, ref unTop, ref unRight, ref unBottom);
                }
                // The positions reach the struct only after the chosen routine and any checkDngVer
                // call return, so a throw inside them keeps the trimming values read from the
                // file.
                stAdjustment.usTrimmingLeft = unLeft;
                stAdjustment.usTrimmingTop = unTop;
                stAdjustment.usTrimmingRight = unRight;
                stAdjustment.usTrimmingBottom = unBottom;
            }
            catch
            {

            }
        }
    }
}
