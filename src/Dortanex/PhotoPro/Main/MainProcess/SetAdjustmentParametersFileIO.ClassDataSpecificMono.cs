/*
 * Copies monochrome adjustment settings from a ClassAdjustmentParameters object into tags of an
 * ImageFileInfo, and appends each tag it writes to the given Ifd. There are two layouts. The V4
 * path picks a group base id from the last SPPA section and writes through the three helpers at
 * the end of the class. The DNG path gets its base id from getTagKindDNG, writes through the DNG
 * setters, and also works out the aspect ratio when trimming. Each tag id is the group or kind
 * base ORed with an EmTagID value. The V4 helpers can rewrite the file's SPP section, reread the
 * file and swap the caller's ImageFileInfo, so later writes in the same call go to the reread
 * object.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// Group1のアスペクト座標タグ
        /// </summary>
        private const uint ASPECT_COORDINATE_TAG_GP1 = 0x0008008F;

        /// <summary>
        /// classデータクラスからイメージファイル情報構造体に格納する（Mono仕様専用)
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="clsAdjustment">補正パラメータ情報クラス</param>
        /// <param name="ifd">Ifd</param>
        /// <returns>終了コード</returns>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificV4Mono(ref ImageFileInfo imageFileInfo, ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode mode)
        {
            // The last SPPA section chosen for this process mode decides which group IFD the
            // monochrome tags go into.
            E_SPPA_SELECT_GROUP selectGp = MainProcess.getInstance().getSppaLastSection(imageFileInfo, clsAdjustment.eProcessMode);
            uint ifdId = (uint)EmTagKind.EM_IFD_SPPA_GROUP1;
            // A group other than GP1, GP2 or GP3 falls to the default branch, so ifdId keeps its
            // GP1 starting value.
            switch (selectGp)
            {
                case E_SPPA_SELECT_GROUP.GP1:
                    ifdId = (uint)EmTagKind.EM_IFD_SPPA_GROUP1;
                    break;
                case E_SPPA_SELECT_GROUP.GP2:
                    ifdId = (uint)EmTagKind.EM_IFD_SPPA_GROUP2;
                    break;
                case E_SPPA_SELECT_GROUP.GP3:
                    ifdId = (uint)EmTagKind.EM_IFD_SPPA_GROUP3;
                    break;
                default:
                    break;
            }

            /* Monochrome */
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_EXPOSURE, clsAdjustment.srExposureMonochrome, ref ifd);
            // These calls pass imageFileInfo by ref, so a helper that rereads the file hands every
            // later call the new object. Their return codes are dropped, so a missing tag
            // (RETURN_ERROR_PARAM_INVALID) goes unnoticed here.
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_CONTRAST, clsAdjustment.srContrastMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_SHADOW, clsAdjustment.srShadowMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_HIGHLIGHT, clsAdjustment.srHighlightMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_SHARPNESS, clsAdjustment.srSharpnessMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_X3_FILL_LIGHT, clsAdjustment.srX3FillLightMonochrome, ref ifd);
            // Monochromeタブ内容
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_R, clsAdjustment.usColorMixingRed, ref ifd);
            // Integer-style values go through the helper that converts by the tag's field type.
            // For example, 300 sent to a BYTE tag makes Convert.ToByte throw OverflowException.
            // Nothing here catches it, so it leaves this method.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_G, clsAdjustment.usColorMixingGreen, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_B, clsAdjustment.usColorMixingBlue, ref ifd);
            // A bool goes through the same helper, and Convert turns true into 1 and false into 0
            // for BYTE, SHORT or SSHORT tags.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SWITCH, clsAdjustment.bFilmGrainSwitch, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SIZE, clsAdjustment.srFilmGrainSize, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_ROUGHNESS, clsAdjustment.srFilmGrainRoughness, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_LUMA_NOISE, clsAdjustment.srLumaNoiseMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BANDING_NOISE, clsAdjustment.srBandingNoiseMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_SWITCH, clsAdjustment.bVignettingEffectSwitch, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_MIDPOINT, clsAdjustment.srVignettingEffectMidpoint, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_EFFECT_AMOUNT, clsAdjustment.srVignettingEffectAmount, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_R, clsAdjustment.usMonochromeToneRed, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_G, clsAdjustment.usMonochromeToneGreen, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_B, clsAdjustment.usMonochromeToneBlue, ref ifd);

            // The empty rectangle is only replaced and written in trimming mode. In any other mode
            // the trimming tag is left as it is.
            stRECT trimmig = new stRECT();
            if (mode == EProcessMode.ADJUST_TRIMMING) //TRIMMING setting情報の書き込み
            {
                // The constructor takes left, top, right, bottom in that order, and the RECT
                // helper writes the four values in the same order.
                trimmig = new stRECT(clsAdjustment.usTrimmingLeft, clsAdjustment.usTrimmingTop, clsAdjustment.usTrimmingRight, clsAdjustment.usTrimmingBottom);
                // The RECT helper returns nothing and has no reread step, so a missing tag or a
                // non-SHORT field type simply skips this write.
                setAdjustmentParameterToImageFileInfoV4_RECT(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TRIMMING_SETTING, trimmig, ref ifd);
            }
            // The method returns ret, and ret is only reassigned by the first range-slider write
            // further down.
            EmReturn ret = EmReturn.RETURN_OK;
            //HP CORRECTION
            if (imageFileInfo.DataFormat == (uint)EM_SPPA_KIND.UNKNOWN)
            {
                // When the format is still UNKNOWN, MainProcess is called with this ImageFileInfo
                // before the format check below reads DataFormat.
                MainProcess.getInstance().getInputImageDataformat(imageFileInfo);
            }
            switch (imageFileInfo.DataFormat)
            {
                // For these six formats the hot-pixel switch in clsAdjustment is forced off,
                // whatever it was set to, so the tag below gets 0.
                case (uint)EM_SPPA_KIND.FOVEON_EXTENDED: //モノクロ
                case (uint)EM_SPPA_KIND.FOVEON_EXTENDED3:
                case (uint)EM_SPPA_KIND.FPL_EXTENDED_MONOCHROME:
                case (uint)EM_SPPA_KIND.FPL_EXTENDED_MONOCHROME2:
                case (uint)EM_SPPA_KIND.FPL_EXTENDED_MONOCHROME3:
                case (uint)EM_SPPA_KIND.FPL_EXTENDED_MONOCHROME4:
                    clsAdjustment.bMonochromeHPCorrectionSwitch = false;
                    break;
                default:
                    break;
            }
            // The switch is written as the int literals 1 or 0 rather than as the bool, and the
            // helper converts them to the tag's field type.
            if (true == clsAdjustment.bMonochromeHPCorrectionSwitch)
            {
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_HOT_PIXEL_CORRECTION, 1, ref ifd);
            }
            else
            {
                setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_HOT_PIXEL_CORRECTION, 0, ref ifd);
            }
            //残留色
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_RESIDUAL_COLOR, clsAdjustment.srResidualMonochrome, ref ifd);

            // モノ調整のRange調整
            ret = setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER1, clsAdjustment.usToneCurveEditorRangeSlider1stMonochrome, ref ifd);
            // From here on, ret holds only the result of the first slider write; later return
            // codes are discarded. For example, a missing slider 2 tag still lets the method
            // return RETURN_OK if slider 1 succeeded.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER2, clsAdjustment.usToneCurveEditorRangeSlider2ndMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER3, clsAdjustment.usToneCurveEditorRangeSlider3rdMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER4, clsAdjustment.usToneCurveEditorRangeSlider4thMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER5, clsAdjustment.usToneCurveEditorRangeSlider5thMonochrome, ref ifd);

            // モノ調整のShadow&Minute調整
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_SHADOW, clsAdjustment.srToneCurveEditorShadowMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_DARK, clsAdjustment.srToneCurveEditorDarkMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_LIGHT, clsAdjustment.srToneCurveEditorLightMonochrome, ref ifd);
            setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_HIGHLIGHT, clsAdjustment.srToneCurveEditorHighlightMonochrome, ref ifd);


            // The result can be RETURN_WARN_REREAD_REQUIRED when slider 1 needed the reread path.
            // The caller's imageFileInfo may then be a freshly read object.
            return ret;
        }

        /// <summary>
        /// classデータクラスからイメージファイル情報構造体に格納する(DNG仕様専用)
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="clsAdjustment">補正パラメータ情報クラス</param>
        /// <param name="ifd">Ifd</param>
        /// <returns>終了コード</returns>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificDngMono(ref ImageFileInfo imageFileInfo, ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode eProcessMode)
        {

            // ret is overwritten by almost every write below, so only the result of the last write
            // reaches the caller. An earlier error return is lost unless it throws.
            EmReturn ret = EmReturn.RETURN_OK;
            // The base id comes from getTagKindDNG for this file and mode, not from the SPPA group
            // switch used by the V4 path.
            uint ifdId = getTagKindDNG(imageFileInfo, eProcessMode);
            try
            {
                /* モノクロ */
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_EXPOSURE, clsAdjustment.srExposureMonochrome, ref ifd);
                // Unlike the V4 path, imageFileInfo is passed by value here, so these setters
                // cannot swap the caller's object.
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_CONTRAST, clsAdjustment.srContrastMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_SHADOW, clsAdjustment.srShadowMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_HIGHLIGHT, clsAdjustment.srHighlightMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BASE_SHARPNESS, clsAdjustment.srSharpnessMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_X3_FILL_LIGHT, clsAdjustment.srX3FillLightMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_LUMA_NOISE, clsAdjustment.srLumaNoiseMonochrome, ref ifd);
                //固定値で埋める
                clsAdjustment.srBandingNoiseMonochrome.slNum = 2;
                // Banding noise always goes out as 2/4. The value in clsAdjustment is overwritten
                // first, so the user's setting is replaced on that object too.
                clsAdjustment.srBandingNoiseMonochrome.slDen = 4;
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_BANDING_NOISE, clsAdjustment.srBandingNoiseMonochrome, ref ifd);

                
                /* Monochromeタブ */
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_R, clsAdjustment.usColorMixingRed, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                // Non-rational values are passed with EM_FIELD_TYPE_UNDEF, except the five range
                // sliders, which state SHORT.
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_G, clsAdjustment.usColorMixingGreen, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_COLOR_MIXING_B, clsAdjustment.usColorMixingBlue, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SWITCH, clsAdjustment.bFilmGrainSwitch, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_SIZE, clsAdjustment.srFilmGrainSize, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_FILM_GRAIN_ROUGHNESS, clsAdjustment.srFilmGrainRoughness, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_R, clsAdjustment.usMonochromeToneRed, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_G, clsAdjustment.usMonochromeToneGreen, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONE_B, clsAdjustment.usMonochromeToneBlue, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                //残留色
                setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_RESIDUAL_COLOR, clsAdjustment.srResidualMonochrome, ref ifd);


                // Trimming
                if (eProcessMode == EProcessMode.ADJUST_TRIMMING)
                {
                    // Starts from the user's chosen ratio. The checks below replace it only when
                    // the Group1 aspect-coordinate tag exists with at least three values.
                    E_ASPECT_RATIO_SETTING aspectValue = clsAdjustment.eAspectRatio;
                    // The Group1 entry is read from IfdInfo.list by the fixed tag 0x0008008F,
                    // whatever group ifdId points at. With no entry the chosen ratio is written
                    // unchanged.
                    IfdEntry aspectCoordinateGp1 = (imageFileInfo.IfdInfo.list.ContainsKey(ASPECT_COORDINATE_TAG_GP1)) ? imageFileInfo.IfdInfo.list[ASPECT_COORDINATE_TAG_GP1] : null;
                    if (aspectCoordinateGp1 != null) //Group1が空ならDCだろうがCropだろうが指定値で良い
                    {
                        // The third element is unboxed with a (byte) cast, so it must be stored as
                        // a byte. Any other boxed type throws InvalidCastException, which the
                        // catch below turns into EM_RETURN_ERROR_SYSTEM.
                        if (3 <= ((List<object>)aspectCoordinateGp1.Value).Count)
                        {
                            // aspectData describes the user's chosen ratio, not aspectValue. Both
                            // checks below therefore test the original choice even after
                            // aspectValue has been changed.
                            Const.AspectData aspectData = Const.ASPECT_STRING_DATAS.Find(data => data.Aspect == clsAdjustment.eAspectRatio);
                            if (imageFileInfo.FileType == EmFileType.EM_FILE_SPV)
                            {
                                // For SPV files the chosen ratio is ignored: element [2] above 0
                                // gives SPV_DC_16_9, and 0 gives SPV_43.
                                aspectValue = ((byte)((List<object>)aspectCoordinateGp1.Value)[2] > 0) ? E_ASPECT_RATIO_SETTING.SPV_DC_16_9 : E_ASPECT_RATIO_SETTING.SPV_43;
                            }
                            else
                            {
                                // When element [2] is above 0 and the chosen ratio is not a DC
                                // crop, the ratio becomes XXXX_DC_3_2. A DC-crop choice is kept.
                                if (((byte)((List<object>)aspectCoordinateGp1.Value)[2] > 0) &&
                                   (aspectData.isDcCrop == false)) //aspectRATIOがDCでない時のみDCにする
                                {// DCでありaspectValueがDC扱いでない時DCの比率にする             
                                    aspectValue = E_ASPECT_RATIO_SETTING.XXXX_DC_3_2;
                                }
                                // 非モドキであればDC_1:1として　WebRAWMono_CropとDC_1:1でエラー回避
                                ushort[] pixelOffset = new ushort[4];
                                // Reads the crop pixel offset into four ushorts. Only the first
                                // value is compared below.
                                imageFileInfo.getTagValue(EmTagID.EM_TAG_SPPA_CROP_PIXEL_OFFSET, ref pixelOffset);
                                // A first value equal to TYPE_SPEC99_WMONO combined with a DC-crop
                                // choice gives XXXX_1_1. This test and the DC_3_2 one need
                                // opposite isDcCrop values, so at most one of them applies.
                                if ((pixelOffset[0] == (byte)CROP_TYPE.TYPE_SPEC99_WMONO) && (aspectData.isDcCrop == true))
                                {
                                    aspectValue = E_ASPECT_RATIO_SETTING.XXXX_1_1; ;
                                }   
                            }
                        }
                    }
                    // The enum value itself is handed to the DNG setter as the aspect-ratio
                    // coordinate tag.
                    ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_ASPECT_RATIO_COORDINATE, aspectValue, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                }


                // モノ補正タブの調整
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_HIGHLIGHT, clsAdjustment.srToneCurveEditorHighlightMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_LIGHT, clsAdjustment.srToneCurveEditorLightMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_DARK, clsAdjustment.srToneCurveEditorDarkMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_SWITCH, clsAdjustment.bShadingCorrectionSwitchMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_VALUE_R, clsAdjustment.srShadingCorrectionRedMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_SHADING_CORRECTION_VALUE_B, clsAdjustment.srShadingCorrectionBlueMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_SHADOW, clsAdjustment.srToneCurveEditorShadowMonochrome, ref ifd);

                //Toneカーブ補正
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER1, clsAdjustment.usToneCurveEditorRangeSlider1stMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_SHORT);
                // The five range sliders are the only writes here that name SHORT as the field
                // type.
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER2, clsAdjustment.usToneCurveEditorRangeSlider2ndMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_SHORT);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER3, clsAdjustment.usToneCurveEditorRangeSlider3rdMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_SHORT);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER4, clsAdjustment.usToneCurveEditorRangeSlider4thMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_SHORT);
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_RANGE_SLIDER5, clsAdjustment.usToneCurveEditorRangeSlider5thMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_SHORT);

                // The tone effect slider value is stored under the range fine-adjust tag.
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_RANGE_FINE_ADJ, clsAdjustment.srMonochromeToneEffectSlider, ref ifd);

                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_PRESET_TONE, clsAdjustment.eMonochromeTonePreset, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);

                // レンズプロファイル補正の調整
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_PROFILE_SWITCH, clsAdjustment.bVignettingProfileSwitchMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_MANUAL_RADIUS, clsAdjustment.srVignettingManualRadiusMonochrome, ref ifd);
                ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_VIGNETTING_MANUAL_AMOUNT, clsAdjustment.srVignettingManualAmountMonochrome, ref ifd);

                // ディストーション補正の調整
                bool DistortionOnOffFlag = clsAdjustment.bDistortionProfileSwitchMonochrome;
                // When turning distortion off is not allowed, the switch is written as true and
                // the control value is not written at all. Only when it is allowed are both the
                // user's control value and the user's switch written.
                if (clsAdjustment.bDistortionAllowedOFF == false)
                {
                    DistortionOnOffFlag = true;
                }
                else
                {
                    ret = setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_DISTORTION_PROFILE_CONTROL, clsAdjustment.srDistortionProfileControlMonochrome, ref ifd);
                }
                // DistortionOnOffFlag is the user's switch, or true when the branch above forced
                // it.
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_DISTORTION_PROFILE_SWITCH, DistortionOnOffFlag, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);

                // ディフラクション補正
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_DIFFRACTION_PROFILE_POSITION, clsAdjustment.bDiffractionSwitchMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);



                //スクリーニング用(でFF13による逆変換文字列格納)
                ret = setAdjustmentParameterToImageFileInfoDNG(imageFileInfo, ifdId | (uint)EmTagID.EM_TAG_SPPA_MONOCHROME_TONECURVE_EDITOR_STRING, clsAdjustment.eToneurveEditorStringMonochrome, ref ifd, EmFieldType.EM_FIELD_TYPE_UNDEF);
            }
            catch
            {
                // Any exception ends the method early, and a system error is returned. Writes
                // already made stay in imageFileInfo and ifd.
                DortanexPhotoProUtility.Log("AdjustmentParametersStructDataToClassDataSpecificDngMono failed", false);
                return EmReturn.EM_RETURN_ERROR_SYSTEM;
            }
            // ret is the result of the tone-curve string write, the last call in the try block.
            return ret;
        }

        /// <summary>
        /// IfdEntryから調整パラメータをイメージファイル情報構造体に格納(for V4Mono)
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="tagHead">IFD</param>
        /// <param name="value">データ値</param>
        /// <param name="ifd">ifdエントリー情報</param>
        /// <returns>終了コード</returns>
        private static EmReturn setAdjustmentParameterToImageFileInfoV4(ref ImageFileInfo imageFileInfo, uint tagHead, object value, ref Ifd ifd)
        {
            // Only the failure path further down uses this FileIOSPP instance, to rewrite the SPP
            // section.
            FileIOSPP FileIOEntity = new FileIOSPP();

            // The tag must already exist in imageFileInfo. Its entry supplies the field type that
            // picks the conversion, and a missing tag returns RETURN_ERROR_PARAM_INVALID with
            // nothing written.
            IfdEntry ifdId = imageFileInfo.fineIfdEntry(tagHead);
            if (ifdId == null)
            {
                return EmReturn.RETURN_ERROR_PARAM_INVALID;
            }
            EmFieldType rettype = ifdId.fieldType;

            EmReturn retCode = EmReturn.EM_RETURN_ERROR_SYSTEM;

            try
            {
                // Only BYTE, SHORT and SSHORT are converted. Any other field type leaves retCode
                // as EM_RETURN_ERROR_SYSTEM and so goes down the reread path below.
                switch (rettype)
                {
                    case EmFieldType.EM_FIELD_TYPE_BYTE:
                        retCode = imageFileInfo.setTagValue((EmTagID)tagHead, Convert.ToByte(value));
                        break;
                    case EmFieldType.EM_FIELD_TYPE_SHORT:
                        retCode = imageFileInfo.setTagValue((EmTagID)tagHead, Convert.ToUInt16(value));
                        break;
                    case EmFieldType.EM_FIELD_TYPE_SSHORT:
                        retCode = imageFileInfo.setTagValue((EmTagID)tagHead, Convert.ToInt16(value));
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // Conversion or set exceptions are rethrown unchanged. The finally block still
                // logs, because retCode has not become RETURN_OK.
                throw;
            }
            finally
            {
                if (retCode != EmReturn.RETURN_OK)
                {
                    DortanexPhotoProUtility.Log("return from imageFileInfo.setTagValue retCode:" + retCode, false);
                }
            }

            // On success the entry is looked up again after the write and added to ifd, so ifd
            // receives the entry that now holds the value.
            if (retCode == EmReturn.RETURN_OK)
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                // On failure the current SPP data is written back into the file and the file is
                // read into a new ImageFileInfo. The return codes of openUpdate, updateSppSection
                // and readFileInfo each overwrite retCode, so none of them is checked.
                FileIOReadWrite readWrite = new FileIOReadWrite();
                retCode = readWrite.openUpdate(imageFileInfo.FileName);
                retCode = FileIOEntity.updateSppSection(readWrite, imageFileInfo);
                readWrite.close();
                Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager fileIOManager = new Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager();
                ImageFileInfo tmpimgFlieinfo = new ImageFileInfo();
                retCode = fileIOManager.readFileInfo(imageFileInfo.FileName, tmpimgFlieinfo, false, null, false, false);
                // The caller's reference now points to the reread object, because the parameter is
                // passed by ref.
                imageFileInfo = tmpimgFlieinfo;
                // The retry uses the field type of the old entry, and only a BYTE tag is set
                // again. A SHORT or SSHORT failure leaves retCode as readFileInfo's result.
                if (rettype == EmFieldType.EM_FIELD_TYPE_BYTE)
                {
                    retCode = imageFileInfo.setTagValue((EmTagID)tagHead, Convert.ToByte(value));
                }
                // If readFileInfo returned RETURN_OK and no retry ran (for example, on a SHORT
                // tag), this branch still adds the entry without a new value being set.
                if (retCode == EmReturn.RETURN_OK)
                {
                    ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
                    // This warning tells the caller that the file was rewritten and reread before
                    // the value went in.
                    return EmReturn.RETURN_WARN_REREAD_REQUIRED;
                }
            }
            // Reached after a first-try success or after a failed retry. Both give the enum value
            // 0, so the two cases cannot be told apart from the result.
            return 0;
        }

        /// <summary>
        /// IfdEntryから調整パラメータをイメージファイル情報構造体に格納（for V4Mono)
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="tagHead">IFD</param>
        /// <param name="value">SRATIONAL</param>
        /// <param name="ifd">ifdエントリー情報</param>
        /// <returns>終了コード</returns>
        private static EmReturn setAdjustmentParameterToImageFileInfoV4_SRATIONAL(ref ImageFileInfo imageFileInfo, uint tagHead, ClassAdjustmentParameters.SRATIONAL value, ref Ifd ifd)
        {
            // Same flow as the integer helper, but only SRATIONAL tags are handled. The value is
            // passed as a two-int array.
            FileIOSPP FileIOEntity = new FileIOSPP();

            IfdEntry ifdId = imageFileInfo.fineIfdEntry(tagHead);
            if (ifdId == null)
            {
                return EmReturn.RETURN_ERROR_PARAM_INVALID;
            }
            EmFieldType rettype = ifdId.fieldType;

            EmReturn retCode = EmReturn.EM_RETURN_ERROR_SYSTEM;

            try
            {
                // A tag of any other field type skips the write, leaves retCode as
                // EM_RETURN_ERROR_SYSTEM and goes down the reread path.
                if (rettype == EmFieldType.EM_FIELD_TYPE_SRATIONAL)
                {
                    // Numerator first, then denominator. The banding value 2/4, for example,
                    // becomes {2, 4}.
                    int[] setvalue = new int[2];
                    setvalue[0] = value.slNum;
                    setvalue[1] = value.slDen;
                    retCode = imageFileInfo.setTagValue((EmTagID)tagHead, setvalue);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (retCode != EmReturn.RETURN_OK)
                {
                    DortanexPhotoProUtility.Log("return from imageFileInfo.setTagValue retCode:" + retCode, false);
                }
            }

            // Add Entry
            if (retCode == EmReturn.RETURN_OK)
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                // The same rewrite-and-reread sequence as the integer helper; each step's return
                // code overwrites the last one unchecked.
                FileIOReadWrite readWrite = new FileIOReadWrite();
                retCode = readWrite.openUpdate(imageFileInfo.FileName);
                retCode = FileIOEntity.updateSppSection(readWrite, imageFileInfo);
                readWrite.close();
                Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager fileIOManager = new Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager();
                ImageFileInfo tmpimgFlieinfo = new ImageFileInfo();
                retCode = fileIOManager.readFileInfo(imageFileInfo.FileName, tmpimgFlieinfo, false, null, false, false);
                imageFileInfo = tmpimgFlieinfo;
                // The retry checks the old entry's field type, which is SRATIONAL here, because
                // any other type would have skipped the first attempt.
                if (rettype == EmFieldType.EM_FIELD_TYPE_SRATIONAL)
                {
                    int[] setvalue = new int[2];
                    setvalue[0] = value.slNum;
                    setvalue[1] = value.slDen;
                    retCode = imageFileInfo.setTagValue((EmTagID)tagHead, setvalue);
                }
                if (retCode == EmReturn.RETURN_OK)
                {
                    ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
                    return EmReturn.RETURN_WARN_REREAD_REQUIRED;
                }
            }
            // As in the integer helper, 0 is returned both after a first-try success and after a
            // failed retry.
            return 0;
        }

        /// <summary>
        /// Writes a four-value rectangle into a SHORT tag and adds the entry to ifd on success. It
        /// returns no code, and unlike the other two helpers it has no reread fallback.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfoV4_RECT(ref ImageFileInfo imageFileInfo, uint tagHead, stRECT value, ref Ifd ifd)
        {
            FileIOSPP FileIOEntity = new FileIOSPP();

            // A missing tag returns quietly, so a caller cannot tell that the trimming setting was
            // not written.
            IfdEntry ifdId = imageFileInfo.fineIfdEntry(tagHead);
            if (ifdId == null)
            {
                return;
            }
            EmFieldType rettype = ifdId.fieldType;

            EmReturn retCode = EmReturn.EM_RETURN_ERROR_SYSTEM;

            try
            {
                // Only SHORT tags are written. Any other field type leaves retCode as an error,
                // which the finally block logs, and nothing is added.
                if (rettype == EmFieldType.EM_FIELD_TYPE_SHORT)
                {
                    // Each side is cast to ushort, so values outside 0..65535 wrap instead of
                    // failing.
                    ushort[] trimmingarray = new ushort[4];
                    trimmingarray[0] = (ushort)value.left;
                    trimmingarray[1] = (ushort)value.top;
                    trimmingarray[2] = (ushort)value.right;
                    trimmingarray[3] = (ushort)value.bottom;
                    retCode = imageFileInfo.setTagValue((EmTagID)tagHead, trimmingarray);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (retCode != EmReturn.RETURN_OK)
                {
                    DortanexPhotoProUtility.Log("return from imageFileInfo.setTagValue retCode:" + retCode, false);
                }
            }

            // Add Entry
            if (retCode == EmReturn.RETURN_OK)
            {
                // The entry is looked up again after the write, so ifd receives the entry that
                // holds the new rectangle.
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
        }

  
    }
} 
