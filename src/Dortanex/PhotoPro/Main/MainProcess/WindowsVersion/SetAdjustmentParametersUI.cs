/*
 * Fills a set of image-adjustment parameters from the tags stored in a raw file's IFD. The single
 * static method takes the file's parsed ImageFileInfo and the caller's ClassAdjustmentParameters
 * by reference, and writes most settings only when their tag reads back SUCCESS, so values the
 * caller filled in beforehand act as defaults. Nearly every tag group is read only when
 * info.version is at least 262144 or the file type is X3FV30; otherwise white balance and color
 * mode come from string-coded tags. Crop and aspect-ratio values are set last, along one of three
 * paths chosen by version and file type.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	public class SetAdjustmentParametersUI
	{
		/// <summary>
		/// Reads each setting straight into param, with no return value; the version/file-type test
		/// is repeated before each group rather than once, and two groups use the higher threshold
		/// 262145.
		/// </summary>
		public static void getCameraAdjustInfo(ImageFileInfo info, ref ClassAdjustmentParameters param)
		{
			// Holds the status of the latest tag read; each guarded assignment below checks it
			// right after its own read.
			EmReturn emReturn = EmReturn.ERR_UNKNOWN_PARAM;
			string text = "";
			byte b = 0;
			// Shared buffer for every two-part tag: element 0 goes to slNum and element 1 to slDen
			// of the target rational field.
			int[] array = new int[2];
			ushort num = 0;
			short num2 = 0;
			// Color-mode adjustments. A tag that fails to read leaves the matching field as the
			// caller set it.
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_EXPOSURE_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srExposureColor.slNum = array[0];
					param.srExposureColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_CONTRAST_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srContrastColor.slNum = array[0];
					param.srContrastColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SHADOW_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srShadowColor.slNum = array[0];
					param.srShadowColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_HIGHLIGHT_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srHighlightColor.slNum = array[0];
					param.srHighlightColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SATURATION_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srSaturationColor.slNum = array[0];
					param.srSaturationColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SHARPNESS_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srSharpnessColor.slNum = array[0];
					param.srSharpnessColor.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_X3FILL_COLOR, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srX3FillLightColor.slNum = array[0];
					param.srX3FillLightColor.slDen = array[1];
				}
				// Convert.ToBoolean on a byte gives true for any nonzero value.
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_HP_CORRECTION_SWITCH, ref b);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.bColorHPCorrectionSwitch = Convert.ToBoolean(b);
				}
				// A missing GC-removal tag is the one case in this group that sets a fixed
				// default, 1, instead of keeping the caller's value.
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_GC_REMOVAL_COLOR, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usGCRemovalColor = num;
				}
				else
				{
					param.usGCRemovalColor = 1;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SHADOW_CURVE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srShadowCurve.slNum = array[0];
					param.srShadowCurve.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DARK_CURVE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srDarkCurve.slNum = array[0];
					param.srDarkCurve.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_LIGHT_CURVE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srLightCurve.slNum = array[0];
					param.srLightCurve.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_HIGHLIGHT_CURVE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srHighlightCurve.slNum = array[0];
					param.srHighlightCurve.slDen = array[1];
				}
			}
			// Same pattern for the monochrome counterparts of the color settings.
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_EXPOSURE_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srExposureMonochrome.slNum = array[0];
					param.srExposureMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_CONTRAST_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srContrastMonochrome.slNum = array[0];
					param.srContrastMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SHADOW_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srShadowMonochrome.slNum = array[0];
					param.srShadowMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_HIGHLIGHT_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srHighlightMonochrome.slNum = array[0];
					param.srHighlightMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_SHARPNESS_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srSharpnessMonochrome.slNum = array[0];
					param.srSharpnessMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_X3FILL_MONO, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srX3FillLightMonochrome.slNum = array[0];
					param.srX3FillLightMonochrome.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_MONO_HP_CORRECTION_SWITCH, ref b);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.bMonochromeHPCorrectionSwitch = Convert.ToBoolean(b);
				}
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				// The status is not checked here, so both fields are always overwritten from
				// array.
				info.IfdInfo.getTagValue(EmTagID.X3_HIGHLIGHT_CORRECTION, ref array);
				param.srHighlightCorrection.slNum = array[0];
				param.srHighlightCorrection.slDen = array[1];
			}
			// Newer files store the white-balance preset as a byte cast straight to the enum;
			// older ones store a string that the utility maps to the enum.
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_WHITE_BALANCE_PRESET, ref b);
				param.eWhiteBalancePreset = (EWhiteBalancePreset)b;
				ushort value = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_WHITE_BALANCE_TEMP, ref value);
				if (emReturn == EmReturn.SUCCESS)
				{
					// The temperature is stored as a whole number over 1, e.g. a read of 5500
					// becomes 5500/1.
					param.srWhiteBalanceTemperature.slNum = value;
					param.srWhiteBalanceTemperature.slDen = 1;
				}
			}
			else
			{
				info.IfdInfo.getTagValue(EmTagID.X3_WHITE_BALANCE_PRESET_OLD, ref text);
				param.eWhiteBalancePreset = DortanexPhotoProUtility.getEnumFromString_WhiteBalancePreset(text);
			}
			// Cleared so the color-mode read does not see text or b left over from the
			// white-balance reads.
			text = "";
			b = 0;
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_COLOR_MODE, ref b);
				param.eColorMode = (EColorMode)b;
			}
			else
			{
				info.IfdInfo.getTagValue(EmTagID.X3_COLOR_MODE_OLD, ref text);
				param.eColorMode = DortanexPhotoProUtility.getEnumFromString_ColorMode(text);
			}
			// The duotone preset is read for every file, outside any version test.
			emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DUOTON_PRESET, ref b);
			if (emReturn == EmReturn.SUCCESS)
			{
				param.eDuoTonePreset = (EColorModeDuoTone)b;
			}
			// The noise-reduction rationals in this run are assigned without checking the read
			// status.
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_NOISE_REDUCTION_CHROMA, ref array);
				param.srChromaNoiseColor.slNum = array[0];
				param.srChromaNoiseColor.slDen = array[1];
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_NOISE_REDUCTION_LUMINANCE, ref array);
				param.srLumaNoiseColor.slNum = array[0];
				param.srLumaNoiseColor.slDen = array[1];
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_NOISE_REDUCTION_BANDING, ref array);
				param.srBandingNoiseColor.slNum = array[0];
				param.srBandingNoiseColor.slDen = array[1];
			}
			// The residual-noise tag needs version 262145 or more, one above the threshold used by
			// the other noise tags.
			if (info.version >= 262145u || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_NOISE_REDUCTION_RESIDUAL, ref array);
				param.srResidualColor.slNum = array[0];
				param.srResidualColor.slDen = array[1];
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_LUMNOISE_MONO, ref array);
				param.srLumaNoiseMonochrome.slNum = array[0];
				param.srLumaNoiseMonochrome.slDen = array[1];
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_BANDNOISE_MONO, ref array);
				param.srBandingNoiseMonochrome.slNum = array[0];
				param.srBandingNoiseMonochrome.slDen = array[1];
			}
			if (info.version >= 262145u || info.FileType == EmFileType.X3FV30)
			{
				info.IfdInfo.getTagValue(EmTagID.X3_REMAINN_MONO, ref array);
				param.srResidualMonochrome.slNum = array[0];
				param.srResidualMonochrome.slDen = array[1];
			}
			text = "";
			b = 0;
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_ADJUST_RED, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					// A stored 0 is replaced by 32768, so a zero channel becomes 32768 rather than
					// zero; e.g. a read of 0 sets usColorAdjustRed to 32768.
					if (num == 0)
					{
						num = 32768;
					}
					param.usColorAdjustRed = num;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_ADJUST_GREEN, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					if (num == 0)
					{
						num = 32768;
					}
					param.usColorAdjustGreen = num;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_ADJUST_BLUE, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					if (num == 0)
					{
						num = 32768;
					}
					param.usColorAdjustBlue = num;
				}
			}
			// The defringe group uses the 262145 threshold, like the residual-noise tags.
			if (info.version >= 262145u || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_SWITCH, ref b);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.eDefringeSwitch = (EFringeCorrectionSwitch)b;
				}
				// Hue values are read into a signed short, so they may be negative.
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_GREEN_HUE, ref num2);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.ssDefringeGreenHue = num2;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_GREEN_RANGE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srDefringeGreenRange.slNum = array[0];
					param.srDefringeGreenRange.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_GREEN_FUZZINESS, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srDefringeGreenFuzziness.slNum = array[0];
					param.srDefringeGreenFuzziness.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_MAGENTA_HUE, ref num2);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.ssDefringeMagentaHue = num2;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_MAGENTA_RANGE, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srDefringeMagentaRange.slNum = array[0];
					param.srDefringeMagentaRange.slDen = array[1];
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_DEFRINGE_MAGENTA_FUZZINESS, ref array);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.srDefringeMagentaFuzziness.slNum = array[0];
					param.srDefringeMagentaFuzziness.slDen = array[1];
				}
			}
			// Unlike the color-adjust values, the mixing values are stored as read, zero included.
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_MIXING_R, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usColorMixingRed = num;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_MIXING_G, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usColorMixingGreen = num;
				}
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_COLOR_MIXING_B, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usColorMixingBlue = num;
				}
			}
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_MONO_TONE_R, ref num);
				// A zero tone value is ignored, keeping the caller's value for that channel.
				if (emReturn == EmReturn.SUCCESS && num != 0)
				{
					param.usMonochromeToneRed = num;
				}
				// num is cleared between reads so no earlier value carries into the next read.
				num = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_MONO_TONE_G, ref num);
				if (emReturn == EmReturn.SUCCESS && num != 0)
				{
					param.usMonochromeToneGreen = num;
				}
				num = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_MONO_TONE_B, ref num);
				if (emReturn == EmReturn.SUCCESS && num != 0)
				{
					param.usMonochromeToneBlue = num;
				}
				num = 0;
				// Preset starts as ORIGINAL and is replaced only if the tone color matches a table
				// entry below.
				param.eMonochromeTonePreset = enMonochromeTorningPreset.ORIGINAL;
				// Each channel is divided by 32768.0, so a stored 32768 becomes 1.0 and 16384
				// becomes 0.5.
				FColorFloat color = new FColorFloat((double)param.usMonochromeToneRed / 32768.0, (double)param.usMonochromeToneGreen / 32768.0, (double)param.usMonochromeToneBlue / 32768.0);
				foreach (Const.MonoTornDispData dispData in Const.MONOTONE_DISP_DATAS)
				{
					// Entries without a color are skipped; the first entry within 0.025 of the
					// tone color sets the preset and ends the search.
					if (dispData.color != null && color.roundValueCompareTo(dispData.color, 0.025))
					{
						param.eMonochromeTonePreset = dispData.preset;
						break;
					}
				}
			}
			num = 0;
			if (info.version >= 262144 || info.FileType == EmFileType.X3FV30)
			{
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_TRIMMING_LEFT, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usTrimmingLeft = num;
				}
				num = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_TRIMMING_TOP, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usTrimmingTop = num;
				}
				num = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_TRIMMING_RIGHT, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usTrimmingRight = num;
				}
				num = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.X3_TRIMMING_BOTTOM, ref num);
				if (emReturn == EmReturn.SUCCESS)
				{
					param.usTrimmingBottom = num;
				}
				num = 0;
				// When right and bottom are both zero the crop spans the full image: right takes
				// imageRows and bottom takes imageColumns.
				if (param.usTrimmingRight == 0 && param.usTrimmingBottom == 0)
				{
					param.usTrimmingLeft = 0;
					param.usTrimmingRight = (ushort)info.FileHeader.imageRows;
					param.usTrimmingTop = 0;
					param.usTrimmingBottom = (ushort)info.FileHeader.imageColumns;
				}
				// The ushort differences are computed as int before Math.Abs, so a right smaller
				// than left still gives a positive width; e.g. left 100 and right 40 give a width
				// of 60.
				param.eAspectRatio = DortanexPhotoProUtility.getAspectRateFromCropPos((ushort)Math.Abs(param.usTrimmingRight - param.usTrimmingLeft), (ushort)Math.Abs(param.usTrimmingBottom - param.usTrimmingTop), (uint)param.usDCCroppingRaw, info.DataFormat);
				// Newer files end here, so the camera-frame paths below run only for older
				// versions that are not X3FV30.
				return;
			}
			// Older camera-frame files store only an aspect-ratio byte; the crop rectangle is
			// derived from it with a table chosen by ORIGINAL_IMAGE_INFO.
			if (info.FileType == EmFileType.X3FCAMERAFRAME)
			{
				b = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.ASPECT_RATIO, ref b);
				param.eAspectRatio = (E_ASPECT_RATIO_SETTING)b;
				ushort trimmingLeft = 0;
				ushort trimmingRight = 0;
				ushort trimmingTop = 0;
				ushort trimmingBottom = 0;
				ushort[] originalImageInfo = new ushort[4];
				info.getTagValue(EmTagID.ORIGINAL_IMAGE_INFO, ref originalImageInfo);
				// The first element of ORIGINAL_IMAGE_INFO, read through info itself rather than
				// IfdInfo, selects the table: 8, 7, or any other value.
				if (originalImageInfo[0] == 8)
				{
					DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_BF_IMAGE_NOMAL_DATAS, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, param.eAspectRatio, ref trimmingLeft, ref trimmingTop, ref trimmingRight, ref trimmingBottom);
				}
				else if (originalImageInfo[0] == 7)
				{
					DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, param.eAspectRatio, ref trimmingLeft, ref trimmingTop, ref trimmingRight, ref trimmingBottom);
				}
				else
				{
					DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_IMAGE_NOMAL_DATAS, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, param.eAspectRatio, ref trimmingLeft, ref trimmingTop, ref trimmingRight, ref trimmingBottom);
					// Only this default path passes the table's crop through checkDngVer, which
					// receives the four bounds by ref after the table lookup has set them.
					FileIOUtility.checkDngVer(info, param.eAspectRatio, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, ref trimmingLeft, ref trimmingTop, ref trimmingRight, ref trimmingBottom);
				}
				param.usTrimmingLeft = trimmingLeft;
				param.usTrimmingRight = trimmingRight;
				param.usTrimmingTop = trimmingTop;
				param.usTrimmingBottom = trimmingBottom;
				return;
			}
			// The DSLR frame type follows the same steps with its own tables and no checkDngVer
			// call; for any other older file type the trimming fields are left as the caller set
			// them.
			if (info.FileType == EmFileType.X3FCAMERAFRAME_DSLR)
			{
				b = 0;
				emReturn = info.IfdInfo.getTagValue(EmTagID.ASPECT_RATIO, ref b);
				param.eAspectRatio = (E_ASPECT_RATIO_SETTING)b;
				ushort trimmingLeft2 = 0;
				ushort trimmingRight2 = 0;
				ushort trimmingTop2 = 0;
				ushort trimmingBottom2 = 0;
				ushort[] originalImageInfo = new ushort[4];
				info.getTagValue(EmTagID.ORIGINAL_IMAGE_INFO, ref originalImageInfo);
				// Only the value 7 selects the zoom table here; every other value uses the frame
				// table.
				if (originalImageInfo[0] == 7)
				{
					DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, param.eAspectRatio, ref trimmingLeft2, ref trimmingTop2, ref trimmingRight2, ref trimmingBottom2);
				}
				else
				{
					DortanexPhotoProUtility.getCropPosFromAspectRateTable(Const.BAYER_FRAME_NOMAL_DATAS, (int)info.FileHeader.imageRows, (int)info.FileHeader.imageColumns, param.eAspectRatio, ref trimmingLeft2, ref trimmingTop2, ref trimmingRight2, ref trimmingBottom2);
				}
				param.usTrimmingLeft = trimmingLeft2;
				param.usTrimmingRight = trimmingRight2;
				param.usTrimmingTop = trimmingTop2;
				param.usTrimmingBottom = trimmingBottom2;
			}
		}
	}
}
