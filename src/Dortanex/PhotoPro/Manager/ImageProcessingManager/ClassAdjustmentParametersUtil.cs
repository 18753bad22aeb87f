using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
	public static class ClassAdjustmentParametersUtil
	{
		//Kiểm tra
		public static int Compare(ClassAdjustmentParameters.SRATIONAL value1, ClassDllCapabilityData.SRATIONAL value2)
		{
			// A zero denominator is treated as smaller than anything and is tested on value1
			// first, so two zero denominators give -1, not 0. Otherwise 1/2 against 3/4 compares
			// 0.5 with 0.75 and returns a negative number.
			if (value1.slDen == 0)
			{
				return -1;
			}
			if (value2.slDen == 0)
			{
				return 1;
			}
            double value3 = ToDouble (value1);
			double value4 = ToDouble (value2);
			return value3.CompareTo(value4);
		}
		/// <summary>
		/// Copies only the numerator and denominator into a new adjustment-type value.
		/// </summary>
		public static ClassAdjustmentParameters.SRATIONAL ToAdjustParamType(ClassDllCapabilityData.SRATIONAL value)
		{

            ClassAdjustmentParameters.SRATIONAL adjustvalue = new ClassAdjustmentParameters.SRATIONAL ();
            adjustvalue.slDen = value.slDen;
			adjustvalue.slNum = value.slNum;
            return adjustvalue;
		}
		public static ClassAdjustmentParameters.SRATIONAL Fit(ClassDllCapabilityData.SRATIONAL max, ClassAdjustmentParameters.SRATIONAL value, ClassDllCapabilityData.SRATIONAL min)
		{
			// Any zero denominator leaves value unchanged, so Compare's zero-denominator ordering
			// never decides the clamp.
			if (max.slDen == 0 || min.slDen == 0 || value.slDen == 0)
			{
                return value;
			}
			// The comparison is by value, so with max 10/1 the value 20/2 is not clamped, while
			// 15/1 (15.0 > 10.0) returns 10/1.
			if (Compare(value, max) > 0)
			{
				return ToAdjustParamType(max);
			}
			// Only reached when value is not above max. With min -10/1, the value -12/1 returns
			// -10/1.
			if (Compare(value, min) < 0)
			{
				return ToAdjustParamType(min);
			}
			return value;
		}


		/// <summary>
		/// No zero check here, so callers test the denominator first, as Compare does.
		/// </summary>
		private static double ToDouble(ClassDllCapabilityData.SRATIONAL value)
		{
			return ((double)value.slNum / (double)value.slDen);
		}
		private static double ToDouble(ClassAdjustmentParameters.SRATIONAL value)
		{
			return ((double)value.slNum / (double)value.slDen);
		}
		/// <summary>
		/// Replaces only the numerator and keeps the denominator, so with denominator 10 an adjust
		/// of 5 gives 5/10. Whether the caller's own value changes depends on whether SRATIONAL is
		/// a struct or a class.
		/// </summary>
		public static ClassAdjustmentParameters.SRATIONAL updateValue(ClassAdjustmentParameters.SRATIONAL value, int adjust)
		{
			value.slNum = adjust;
			return value;
		}

        /// <summary>
        /// Exact field comparison, unlike Compare: 1/2 and 2/4 are unequal here even though both
        /// are 0.5.
        /// </summary>
        public static bool Equals (ClassAdjustmentParameters.SRATIONAL src, ClassAdjustmentParameters.SRATIONAL dest)
        {
            if (src.slDen != dest.slDen)
            {
                return false;
            }
            if (src.slNum != dest.slNum)
            {
                return false;
            }

            return true;
        }


		/// <summary>
		/// Returns false at the first field that differs. Fields not listed, such as eColorMode and
		/// the field-present masks, do not affect the result.
		/// </summary>
		public static bool Equals(ClassAdjustmentParameters src, ClassAdjustmentParameters dest)
		{
			if (src.eMonochromeTonePreset != dest.eMonochromeTonePreset)
			{
				return false;
			}
            if (!Equals(src.srToneCurveEditorHighlightMonochrome, dest.srToneCurveEditorHighlightMonochrome))
            {
				return false;
			}
			if (!Equals(src.srToneCurveEditorLightMonochrome, dest.srToneCurveEditorLightMonochrome))
			{
				return false;
			}
			if (!Equals(src.srToneCurveEditorDarkMonochrome, dest.srToneCurveEditorDarkMonochrome))
			{
				return false;
			}
			if (src.bShadingCorrectionSwitchColor != dest.bShadingCorrectionSwitchColor)
			{
				return false;
			}
			if (src.bShadingCorrectionSwitchMonochrome != dest.bShadingCorrectionSwitchMonochrome)
			{
				return false;
			}
			if (!Equals(src.srShadingCorrectionRedColor, dest.srShadingCorrectionRedColor))
			{
				return false;
			}
			if (!Equals(src.srShadingCorrectionBlueColor, dest.srShadingCorrectionBlueColor))
			{
				return false;
			}
			if (!Equals(src.srShadingCorrectionRedMonochrome, dest.srShadingCorrectionRedMonochrome))
			{
				return false;
			}
			if (!Equals(src.srShadingCorrectionBlueMonochrome, dest.srShadingCorrectionBlueMonochrome))
			{
				return false;
			}
			if (!Equals(src.srToneCurveEditorShadowMonochrome, dest.srToneCurveEditorShadowMonochrome))
			{
				return false;
			}
			if (src.usToneCurveEditorRangeSlider1stMonochrome != dest.usToneCurveEditorRangeSlider1stMonochrome)
			{
				return false;
			}
			if (src.usToneCurveEditorRangeSlider2ndMonochrome != dest.usToneCurveEditorRangeSlider2ndMonochrome)
			{
				return false;
			}
			if (src.usToneCurveEditorRangeSlider3rdMonochrome != dest.usToneCurveEditorRangeSlider3rdMonochrome)
			{
				return false;
			}
			if (src.usToneCurveEditorRangeSlider4thMonochrome != dest.usToneCurveEditorRangeSlider4thMonochrome)
			{
				return false;
			}
			if (src.usToneCurveEditorRangeSlider5thMonochrome != dest.usToneCurveEditorRangeSlider5thMonochrome)
			{
				return false;
			}
			if (!Equals(src.srColorModeEffectSlider, dest.srColorModeEffectSlider))
			{
				return false;
			}
			if (!Equals(src.srMonochromeToneEffectSlider, dest.srMonochromeToneEffectSlider))
			{
				return false;
			}
			if (!Equals(src.srColorAberrationControl, dest.srColorAberrationControl))
			{
				return false;
			}
			if (src.bVignettingProfileSwitchColor != dest.bVignettingProfileSwitchColor)
			{
				return false;
			}
			if (!Equals(src.srVignettingManualRadiusColor, dest.srVignettingManualRadiusColor))
			{
				return false;
			}
			if (!Equals(src.srVignettingManualAmountColor, dest.srVignettingManualAmountColor))
			{
				return false;
			}
			if (src.bVignettingProfileSwitchMonochrome != dest.bVignettingProfileSwitchMonochrome)
			{
				return false;
			}
			if (!Equals(src.srVignettingManualRadiusMonochrome, dest.srVignettingManualRadiusMonochrome))
			{
				return false;
			}
			if (!Equals(src.srVignettingManualAmountMonochrome, dest.srVignettingManualAmountMonochrome))
			{
				return false;
			}
			if (src.bDistortionProfileSwitchColor != dest.bDistortionProfileSwitchColor)
			{
				return false;
			}
			if (!Equals(src.srDistortionProfileControlColor, dest.srDistortionProfileControlColor))
			{
				return false;
			}
			if (src.bDistortionProfileSwitchMonochrome != dest.bDistortionProfileSwitchMonochrome)
			{
				return false;
			}
			if (!Equals(src.srDistortionProfileControlMonochrome, dest.srDistortionProfileControlMonochrome))
			{
				return false;
			}
			if (src.bDiffractionSwitchColor != dest.bDiffractionSwitchColor)
			{
				return false;
			}
			if (src.bDiffractionSwitchMonochrome != dest.bDiffractionSwitchMonochrome)
			{
				return false;
			}
			if (src.eToneCurveEditorStringColor != dest.eToneCurveEditorStringColor)
			{
				return false;
			}
			if (src.eToneurveEditorStringMonochrome != dest.eToneurveEditorStringMonochrome)
			{
				return false;
			}
            if (src.eDuoTonePreset != dest.eDuoTonePreset)
            {
                return false;
            }
			return true;
		}

        /// <summary>
        /// Returns true only when all three conditions hold. The after value's mask must mark color
        /// mode or duotone preset as present, at least one of those two fields must have changed,
        /// and the before or the after color mode must be BLUE_COLOR.
        /// </summary>
        public static bool IsColormodeChangeDuotone (ClassAdjustmentParameters before, ClassAdjustmentParameters after)
        {
            // If neither presence bit is set in after, the fields in after are not examined at
            // all.
            if ((after.ulFieldPresents1 & uColorModeBit) == 0 && (after.ulFieldPresents5 & uDuotonePresetBit) == 0)
            {
                return false;
            }
            if (before.eColorMode == after.eColorMode && before.eDuoTonePreset == after.eDuoTonePreset)
            {
                return false;
            }
            // For example, before in a mode other than BLUE_COLOR and after set to BLUE_COLOR with
            // bit 0x02 in ulFieldPresents1 returns true. A change between two other modes returns
            // false.
            if (before.eColorMode != EColorMode.BLUE_COLOR &&
                after.eColorMode != EColorMode.BLUE_COLOR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Masks tested against ulFieldPresents1 and ulFieldPresents5 respectively. They are static
        /// but not readonly, so any assignment inside this class would change every later check.
        /// </summary>
        static uint uColorModeBit = 0x02;
        static uint uDuotonePresetBit = 0x00000010;
    }
}
