using System;
#if __ANDROID__
using Android.Graphics;
#elif __IOS__
using SkiaSharp.Views.iOS;
#endif
using SkiaSharp;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex
{
	namespace PhotoPro
	{
		namespace Main
		{
			namespace MainProcess
			{
				// 画質パラメータUI同期
				public partial class SetAdjustmentParametersUI
				{
                    #region カメラ関連の調整量UI同期
	                // Ver.4.0以降で追加されたFOVEON関連のタグの読み込み
	                public static void getCameraAdjustInfo(ImageFileInfo info, ref ClassAdjustmentParameters param)
	                {
		                string	strValue = "";
		                byte	byteValue = 0;
		                int[]	slValue = new int[2];
		                ushort	usValue = 0;
		                short	ssValue = 0;
	             
                        // バージョン2.0追加項目　―ＳＴＡＲＴ―
	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_EXPOSURE_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srExposureColor.slNum = slValue[0];
			                    param.srExposureColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_CONTRAST_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srContrastColor.slNum = slValue[0];
			                    param.srContrastColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_SHADOW_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srShadowColor.slNum = slValue[0];
			                    param.srShadowColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_HIGHLIGHT_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srHighlightColor.slNum = slValue[0];
			                    param.srHighlightColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_SATURATION_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srSaturationColor.slNum = slValue[0];
			                    param.srSaturationColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_SHARPNESS_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srSharpnessColor.slNum = slValue[0];
			                    param.srSharpnessColor.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_FILLLIGHT_COLOR, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srX3FillLightColor.slNum = slValue[0];
			                    param.srX3FillLightColor.slDen = slValue[1];
		                    }
		
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_HP_COLOR, ref byteValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.bColorHPCorrectionSwitch = Convert.ToBoolean(byteValue);
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_GC_REMOVAL_COLOR, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usGCRemovalColor = usValue;
		                    }
		                    else
		                    {
			                    param.usGCRemovalColor = 1;
		                    }

                            if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_EXPOSURE_ADJ, ref slValue) == EmReturn.RETURN_NORMAL)
                            {
	                            param.srShadowCurve.slNum = slValue[0];
	                            param.srShadowCurve.slDen = slValue[1];
                            }

                            if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_YAXIS_SHOW_MODE, ref slValue) == EmReturn.RETURN_NORMAL)
                            {
                                param.srDarkCurve.slNum = slValue[0];
	                            param.srDarkCurve.slDen = slValue[1];
                            }

                            if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_FREQUENCY_ADJ, ref slValue) == EmReturn.RETURN_NORMAL)
                            {
	                            param.srLightCurve.slNum = slValue[0];
	                            param.srLightCurve.slDen = slValue[1];
                            }

                            if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_T_CURVE_SELECT_MODE, ref slValue) == EmReturn.RETURN_NORMAL)
                            {
	                            param.srHighlightCurve.slNum = slValue[0];
	                            param.srHighlightCurve.slDen = slValue[1];
                            }
		                }
                        // バージョン2.0追加項目　―ＥＮＤ―

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_EXPOSURE_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srExposureMonochrome.slNum = slValue[0];
			                    param.srExposureMonochrome.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_CONTRAST_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srContrastMonochrome.slNum = slValue[0];
			                    param.srContrastMonochrome.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_SHADOW_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srShadowMonochrome.slNum = slValue[0];
			                    param.srShadowMonochrome.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_HIGHLIGHT_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srHighlightMonochrome.slNum = slValue[0];
			                    param.srHighlightMonochrome.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_SHARPNESS_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srSharpnessMonochrome.slNum = slValue[0];
			                    param.srSharpnessMonochrome.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_FILLLIGHT_MONO, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srX3FillLightMonochrome.slNum = slValue[0];
			                    param.srX3FillLightMonochrome.slDen = slValue[1];
		                    }

		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_HP_MONO, ref byteValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.bMonochromeHPCorrectionSwitch = Convert.ToBoolean(byteValue);
		                    }
		                }
                    
	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_HIGHLIGHT_CORRECTION, ref slValue);
		                    param.srHighlightCorrection.slNum = slValue[0];
		                    param.srHighlightCorrection.slDen = slValue[1];
	                    }


	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
	                        info.IfdInfo.getTagValue(EmTagID.TAG_X3F_WB_PRESET, ref byteValue);
		                    param.eWhiteBalancePreset = (EWhiteBalancePreset)byteValue;

                            // バージョン2.0追加項目　―ＳＴＡＲＴ―
                            ushort temperature = 0;
                            if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_WB_TEMPERATURE, ref temperature) == EmReturn.RETURN_NORMAL)
                            {
                                param.srWhiteBalanceTemperature.slNum = temperature;
                                param.srWhiteBalanceTemperature.slDen = 1;
                            }
                            // バージョン2.0追加項目　―ＥＮＤ―
	                    }
	                    else
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_WB_PRESET_DORTANEX, ref strValue);
		                    param.eWhiteBalancePreset = DortanexPhotoProUtility.getEnumFromString_WhiteBalancePreset(strValue);
	                    }
	                    strValue	= "";
	                    byteValue	= 0;

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_COLOR_MODE, ref byteValue);
		                    param.eColorMode = (EColorMode)byteValue;
	                    }
	                    else
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_COLOR_MODE_DORTANEX, ref strValue);
		                    param.eColorMode = DortanexPhotoProUtility.getEnumFromString_ColorMode(strValue);
	                    }

                        if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MONODUO_PRESET, ref byteValue) == EmReturn.RETURN_NORMAL)
                        {
	                        param.eDuoTonePreset = (EColorModeDuoTone)byteValue;
                        }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_CHROMANR, ref slValue);
		                    param.srChromaNoiseColor.slNum = slValue[0];
		                    param.srChromaNoiseColor.slDen = slValue[1];
	                    }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_LUMANR, ref slValue);
		                    param.srLumaNoiseColor.slNum = slValue[0];
		                    param.srLumaNoiseColor.slDen = slValue[1];
	                    }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_STRIPNR, ref slValue);
		                    param.srBandingNoiseColor.slNum = slValue[0];
		                    param.srBandingNoiseColor.slDen = slValue[1];
	                    }

                        if (0x00040001u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
                        {
	                        info.IfdInfo.getTagValue(EmTagID.TAG_X3F_RESIDUAL_COLOR, ref slValue);
	                        param.srResidualColor.slNum = slValue[0];
	                        param.srResidualColor.slDen = slValue[1];
                        }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_LUMA_MONO, ref slValue);
		                    param.srLumaNoiseMonochrome.slNum = slValue[0];
		                    param.srLumaNoiseMonochrome.slDen = slValue[1];
	                    }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    info.IfdInfo.getTagValue(EmTagID.TAG_X3F_STRIP_MONO, ref slValue);
		                    param.srBandingNoiseMonochrome.slNum = slValue[0];
		                    param.srBandingNoiseMonochrome.slDen = slValue[1];
	                    }

                        if (0x00040001u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
                        {
	                        info.IfdInfo.getTagValue(EmTagID.TAG_X3F_RESIDUAL_MONO, ref slValue);
	                        param.srResidualMonochrome.slNum = slValue[0];
	                        param.srResidualMonochrome.slDen = slValue[1];
                        }

	                    strValue	= "";
	                    byteValue	= 0;

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_COLOR_ADJUST_R, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    if (usValue == 0)
			                    {
				                    usValue = 32768;
			                    }
			                    param.usColorAdjustRed = usValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_COLOR_ADJUST_G, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    if (usValue == 0)
			                    {
				                    usValue = 32768;
			                    }
			                    param.usColorAdjustGreen = usValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_COLOR_ADJUST_B, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    if (usValue == 0)
			                    {
				                    usValue = 32768;
			                    }
			                    param.usColorAdjustBlue = usValue;
		                    }
	                    }
	
	                    // バージョン2.1追加項目　―ＳＴＡＲＴ―
	                    if (0x00040001u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    // 色収差
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_FRINGE_SWITCH, ref byteValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.eDefringeSwitch = (EFringeCorrectionSwitch)byteValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_GREENHUE, ref ssValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.ssDefringeGreenHue = ssValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_GREEN_RANGE, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srDefringeGreenRange.slNum = slValue[0];
			                    param.srDefringeGreenRange.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_GREEN_FUZZINESS, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srDefringeGreenFuzziness.slNum = slValue[0];
			                    param.srDefringeGreenFuzziness.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MAGENTAHUE, ref ssValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.ssDefringeMagentaHue = ssValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MAGENTA_RANGE, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srDefringeMagentaRange.slNum = slValue[0];
			                    param.srDefringeMagentaRange.slDen = slValue[1];
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MAGENTA_FUZZINESS, ref slValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.srDefringeMagentaFuzziness.slNum = slValue[0];
			                    param.srDefringeMagentaFuzziness.slDen = slValue[1];
		                    }
	                    }
	                    // バージョン2.1追加項目　―ＥＮＤ―
	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MIX_R, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usColorMixingRed = usValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MIX_G, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usColorMixingGreen = usValue;
		                    }
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MIX_B, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usColorMixingBlue = usValue;
		                    }
	                    }

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MONO_TONE_R, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
                                if (usValue != 0)
                                {
			                        param.usMonochromeToneRed = usValue;
                                }
		                    }
		                    usValue = 0;
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MONO_TONE_G, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
                                if (usValue != 0)
                                {
			                        param.usMonochromeToneGreen = usValue;
                                }
		                    }
		                    usValue = 0;
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_MONO_TONE_B, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
                                if (usValue != 0)
                                {
			                        param.usMonochromeToneBlue = usValue;
                                }
		                    }
		                    usValue = 0;

		                    param.eMonochromeTonePreset = enMonochromeTorningPreset.None;
		                    FColorFloat value = new FColorFloat((double)param.usMonochromeToneRed / 32768.0, (double)param.usMonochromeToneGreen / 32768.0, (double)param.usMonochromeToneBlue / 32768.0);
		                    foreach (var data in Const.MONOTONE_DISP_DATAS)
		                    {
			                    if (data.color != null && value.roundValueCompareTo(data.color, 0.025) == true)
			                    {
				                    param.eMonochromeTonePreset = data.preset;
				                    break;
			                    }
		                    }
	                    }
	
	                    usValue = 0;

	                    if (0x00040000u <= info.version || EmFileType.FILE_TYPE_X3F == info.FileType)
	                    {
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_TRIMMING_LEFT, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usTrimmingLeft = usValue;
		                    }
		                    usValue = 0;
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_TRIMMING_TOP, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usTrimmingTop = usValue;
		                    }
		                    usValue = 0;
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_TRIMMING_RIGHT, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usTrimmingRight = usValue;
		                    }
		                    usValue = 0;
		                    if (info.IfdInfo.getTagValue(EmTagID.TAG_X3F_TRIMMING_BOTTOM, ref usValue) == EmReturn.RETURN_NORMAL)
		                    {
			                    param.usTrimmingBottom = usValue;
		                    }
		                    usValue = 0;

		                    if (param.usTrimmingRight == 0 && param.usTrimmingBottom == 0)
		                    {
			                    param.usTrimmingLeft = 0;
			                    param.usTrimmingRight = (ushort)info.FileHeader.imageRows;
			                    param.usTrimmingTop = 0;
			                    param.usTrimmingBottom = (ushort)info.FileHeader.imageColumns;
		                    }

		                    param.eAspectRatio = DortanexPhotoProUtility.getAspectRateFromCropPos((ushort)Math.Abs(param.usTrimmingRight - param.usTrimmingLeft), (ushort)Math.Abs(param.usTrimmingBottom - param.usTrimmingTop), (uint)param.usDCCroppingRaw, info.DataFormat);
	                    }
	                    else if (info.FileType == EmFileType.FILE_TYPE_BAYERBF)
	                    {
		                    byteValue = 0;
		                    info.IfdInfo.getTagValue(EmTagID.TAG_ASPECT_RATIO_SETTING, ref byteValue);

		                    param.eAspectRatio = (E_ASPECT_RATIO_SETTING)byteValue;
		                    ushort left = 0, right = 0, top = 0, bottom = 0;
		                    ushort[] bfArr = new ushort[4];
                            info.getTagValue(EmTagID.TAG_BF_FLAG, ref bfArr);
                            if (bfArr[0] == 8)  // bf
                            {
                                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                                (int)info.FileHeader.imageRows,
                                (int)info.FileHeader.imageColumns,
                                param.eAspectRatio,
                                ref left, ref top, ref right, ref bottom);
                            }
                            else if (bfArr[0] == 7)  // crop zoom
                            {
                                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS,
                                (int)info.FileHeader.imageRows,
                                (int)info.FileHeader.imageColumns,
                                param.eAspectRatio,
                                ref left, ref top, ref right, ref bottom);
                            }
                            else // normal
                            {
                                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_IMAGE_NOMAL_DATAS,
                                (int)info.FileHeader.imageRows,
                                (int)info.FileHeader.imageColumns,
                                param.eAspectRatio,
                                ref left, ref top, ref right, ref bottom);

                                // DNGV1.01でトリミング座標に数ピクセルのズレがあったグループと、１ピクセルのグループがあるため補正式で調整
                                FileIOUtility.checkDngVer(info, param.eAspectRatio, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, ref left, ref top, ref right, ref bottom);
                            }
		                    param.usTrimmingLeft = left;
		                    param.usTrimmingRight = right;
		                    param.usTrimmingTop = top;
		                    param.usTrimmingBottom = bottom;
	                    }
	                    else if (info.FileType == EmFileType.FILE_TYPE_BAYERBF_FF)
	                    {
		                    byteValue = 0;
		                    info.IfdInfo.getTagValue(EmTagID.TAG_ASPECT_RATIO_SETTING, ref byteValue);

		                    param.eAspectRatio = (E_ASPECT_RATIO_SETTING)byteValue;
		                    ushort left = 0, right = 0, top = 0, bottom = 0;
		                    ushort[] bfArr = new ushort[4];
                            info.getTagValue(EmTagID.TAG_BF_FLAG, ref bfArr);
                            if (bfArr[0] == 7)  // crop zoom
                            {
                                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS,
                                (int)info.FileHeader.imageRows,
                                (int)info.FileHeader.imageColumns,
                                param.eAspectRatio,
                                ref left, ref top, ref right, ref bottom);
                            }
                            else // normal
                            {
                                DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_FRAME_NOMAL_DATAS,
                                (int)info.FileHeader.imageRows,
                                (int)info.FileHeader.imageColumns,
                                param.eAspectRatio,
                                ref left, ref top, ref right, ref bottom);
                            }
		                    param.usTrimmingLeft = left;
		                    param.usTrimmingRight = right;
		                    param.usTrimmingTop = top;
		                    param.usTrimmingBottom = bottom;
	                    }
	                }
                    #endregion
                }
			}
		}
	}
}
