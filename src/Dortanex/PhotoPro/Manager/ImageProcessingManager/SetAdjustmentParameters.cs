/*
 * Tracks which adjustment items are present in a ClassAdjustmentParameters, using a bitmap spread
 * over six uint words, ulFieldPresents0 to ulFieldPresents5, and copies adjustment data between
 * that class and StructAdjustmentParameters. Each bit routine maps an item number to a word by
 * testing the six inclusive SBit..EBit ranges of ClassImageProcessingConst in a fixed order, then
 * sets, clears or tests one bit in that word with a shifted 1. SetNumberOfFields walks the same
 * ranges and stores how many bits are set, and IsFieldPresentsOrg tests the parallel Org words.
 * The two conversion methods copy member by member in opposite directions, turning 0/1 numbers
 * into bools and back. Apart from an empty constructor and finalizer, every method is static and
 * works only on the objects passed in.
 */
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Converging adjustment parameters part
    /// </summary>
    public class SetAdjustmentParameters
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SetAdjustmentParameters()
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SetAdjustmentParameters()
        {
        }

        /// <summary>
        /// Presence bit of each adjustment item, as the UI sets it through SetFieldPresents.
        /// </summary>
        public enum E_FIELD_CONSTANT
        {
            /// <summary>
            /// Every member takes its number from the EAdjustmentParameters item it names, so a
            /// cast between the two enums keeps the value, and that value is the bit number the
            /// presence routines below work with. No method here takes E_FIELD_CONSTANT, so a
            /// caller casts a member to int for SetFieldPresents(int), or to EAdjustmentParameters
            /// for the other routines.
            /// </summary>
            FIELD_BANDING_NOISE_COLOR = (int)EAdjustmentParameters.E_FID_srBandingNoiseColor,
            /// <summary>
            /// Members are listed in alphabetical order of their own names, which says nothing
            /// about bit order. C# also lets two enum members share a value, so this enum alone
            /// does not prove that each item gets a bit of its own.
            /// </summary>
            FIELD_BANDING_NOISE_MONOCHROME = (int)EAdjustmentParameters.E_FID_srBandingNoiseMonochrome,
            FIELD_CHROMA_NOISE_COLOR = (int)EAdjustmentParameters.E_FID_srChromaNoiseColor,
            /// <summary>
            /// Items whose EAdjustmentParameters name begins with sr, like this one, match class
            /// members that the conversions below copy as an slNum and slDen pair.
            /// </summary>
            FIELD_COLOR_ABERRATION_BLUE = (int)EAdjustmentParameters.E_FID_srColorAberrationBlue,
            FIELD_COLOR_ABERRATION_CONTROL = (int)EAdjustmentParameters.E_FID_srColorAberrationControl,
            FIELD_COLOR_ABERRATION_PROFILE = (int)EAdjustmentParameters.E_FID_srColorAberrationProfile,
            FIELD_COLOR_ABERRATION_RED = (int)EAdjustmentParameters.E_FID_srColorAberrationRed,
            /// <summary>
            /// Items whose EAdjustmentParameters name begins with e, such as this switch, match
            /// class members that the conversions copy as one value with no translation. This
            /// differs from the b items, which move between a bool in the class and a 1 or 0 in the
            /// struct.
            /// </summary>
            FIELD_COLOR_ABERRATION_SWITCH = (int)EAdjustmentParameters.E_FID_eColorAberrationSwitch,
            /// <summary>
            /// The us items, such as the three color adjust channels, are copied as plain numbers
            /// in both directions, and neither conversion checks their range.
            /// </summary>
            FIELD_COLOR_ADJUST_BLUE = (int)EAdjustmentParameters.E_FID_usColorAdjustBlue,
            FIELD_COLOR_ADJUST_GREEN = (int)EAdjustmentParameters.E_FID_usColorAdjustGreen,
            FIELD_COLOR_ADJUST_RED = (int)EAdjustmentParameters.E_FID_usColorAdjustRed,
            FIELD_COLOR_HP_CORRECTION_LEVEL = (int)EAdjustmentParameters.E_FID_srColorHPCorrectionLevel,
            /// <summary>
            /// This switch is a bool in the class. The struct's usColorHPCorrectionSwitch becomes
            /// true only when it equals 1, and it is written back as 1 or 0, so a stored 2 returns
            /// as 0 after one round trip.
            /// </summary>
            FIELD_COLOR_HP_CORRECTION_SWITCH = (int)EAdjustmentParameters.E_FID_bColorHPCorrectionSwitch,
            FIELD_COLOR_MIXING_BLUE = (int)EAdjustmentParameters.E_FID_usColorMixingBlue,
            FIELD_COLOR_MIXING_GREEN = (int)EAdjustmentParameters.E_FID_usColorMixingGreen,
            FIELD_COLOR_MIXING_RED = (int)EAdjustmentParameters.E_FID_usColorMixingRed,
            FIELD_COLOR_MODE = (int)EAdjustmentParameters.E_FID_eColorMode,
            FIELD_COLOR_MODE_EFFECT_SLIDER = (int)EAdjustmentParameters.E_FID_srColorModeEffectSlider,
            FIELD_CONTRAST_COLOR = (int)EAdjustmentParameters.E_FID_srContrastColor,
            FIELD_CONTRAST_MONOCHROME = (int)EAdjustmentParameters.E_FID_srContrastMonochrome,
            FIELD_DARK_CURVE = (int)EAdjustmentParameters.E_FID_srDarkCurve,
            FIELD_DEFRINGE_GREEN_FUZZINESS = (int)EAdjustmentParameters.E_FID_srDefringeGreenFuzziness,
            /// <summary>
            /// The ss hue items are single values, copied without the numerator and denominator
            /// split that the neighboring sr range and fuzziness items get.
            /// </summary>
            FIELD_DEFRINGE_GREEN_HUE = (int)EAdjustmentParameters.E_FID_ssDefringeGreenHue,
            FIELD_DEFRINGE_GREEN_RANGE = (int)EAdjustmentParameters.E_FID_srDefringeGreenRange,
            FIELD_DEFRINGE_MAGENTA_FUZZINESS = (int)EAdjustmentParameters.E_FID_srDefringeMagentaFuzziness,
            FIELD_DEFRINGE_MAGENTA_HUE = (int)EAdjustmentParameters.E_FID_ssDefringeMagentaHue,
            FIELD_DEFRINGE_MAGENTA_RANGE = (int)EAdjustmentParameters.E_FID_srDefringeMagentaRange,
            FIELD_DEFRINGE_SWITCH = (int)EAdjustmentParameters.E_FID_eDefringeSwitch,
            /// <summary>
            /// Diffraction, distortion, shading, sharpness, exposure and several other corrections
            /// come as separate Color and Monochrome items, each named by its own
            /// EAdjustmentParameters member. Marking one side therefore leaves the other side's bit
            /// as it was, unless both names share a number.
            /// </summary>
            FIELD_DIFFRACTION_SWITCH_COLOR = (int)EAdjustmentParameters.E_FID_bDiffractionSwitchColor,
            FIELD_DIFFRACTION_SWITCH_MONOCHROME = (int)EAdjustmentParameters.E_FID_bDiffractionSwitchMonochrome,
            FIELD_DISTORTION_PROFILE_CONTROL_COLOR = (int)EAdjustmentParameters.E_FID_srDistortionProfileControlColor,
            FIELD_DISTORTION_PROFILE_CONTROL_MONOCHROME = (int)EAdjustmentParameters.E_FID_srDistortionProfileControlMonochrome,
            FIELD_DISTORTION_PROFILE_SWITCH_COLOR = (int)EAdjustmentParameters.E_FID_bDistortionProfileSwitchColor,
            FIELD_DISTORTION_PROFILE_SWITCH_MONOCHROME = (int)EAdjustmentParameters.E_FID_bDistortionProfileSwitchMonochrome,
            /// <summary>
            /// The preset items map to enum members of the class that the conversions assign
            /// directly, so a number in the struct with no named enum member arrives in the class
            /// unchanged.
            /// </summary>
            FIELD_DUO_TONE_PRESET = (int)EAdjustmentParameters.E_FID_eDuoTonePreset,
            FIELD_EXPOSURE_COLOR = (int)EAdjustmentParameters.E_FID_srExposureColor,
            FIELD_EXPOSURE_MONOCHROME = (int)EAdjustmentParameters.E_FID_srExposureMonochrome,
            FIELD_FILM_GRAIN_ROUGHNESS = (int)EAdjustmentParameters.E_FID_srFilmGrainRoughness,
            FIELD_FILM_GRAIN_SIZE = (int)EAdjustmentParameters.E_FID_srFilmGrainSize,
            FIELD_FILM_GRAIN_SWITCH = (int)EAdjustmentParameters.E_FID_bFilmGrainSwitch,
            FIELD_GC_REMVOVAL_COLOR = (int)EAdjustmentParameters.E_FID_usGCRemovalColor,
            FIELD_HIGHLIGHT_COLOR = (int)EAdjustmentParameters.E_FID_srHighlightColor,
            /// <summary>
            /// FIELD_HIGHLIGHT_CORRECTION is a separate item from FIELD_HIGHLIGHT_COLOR and
            /// FIELD_HIGHLIGHT_MONOCHROME. It maps to srHighlightCorrection, a single item without
            /// Color and Monochrome versions.
            /// </summary>
            FIELD_HIGHLIGHT_CORRECTION = (int)EAdjustmentParameters.E_FID_srHighlightCorrection,
            FIELD_HIGHLIGHT_CURVE = (int)EAdjustmentParameters.E_FID_srHighlightCurve,
            FIELD_HIGHLIGHT_MONOCHROME = (int)EAdjustmentParameters.E_FID_srHighlightMonochrome,
            FIELD_LIGHT_CURVE = (int)EAdjustmentParameters.E_FID_srLightCurve,
            FIELD_LUMA_NOISE_COLOR = (int)EAdjustmentParameters.E_FID_srLumaNoiseColor,
            FIELD_LUMA_NOISE_MONOCHROME = (int)EAdjustmentParameters.E_FID_srLumaNoiseMonochrome,
            FIELD_MONOCHROME_HP_CORRECTION_LEVEL = (int)EAdjustmentParameters.E_FID_srMonochromeHPCorrectionLevel,
            FIELD_MONOCHROME_HP_CORRECTION_SWITCH = (int)EAdjustmentParameters.E_FID_bMonochromeHPCorrectionSwitch,
            FIELD_MONOCHROME_TONE_BLUE = (int)EAdjustmentParameters.E_FID_usMonochromeToneBlue,
            FIELD_MONOCHROME_TONE_GREEN = (int)EAdjustmentParameters.E_FID_usMonochromeToneGreen,
            /// <summary>
            /// FIELD_MONOCHROME_TONE_PRESET marks eMonochromeTonePreset. The class also carries
            /// srMonochromeToneEffectSlider, which no member of this enum names.
            /// </summary>
            FIELD_MONOCHROME_TONE_PRESET = (int)EAdjustmentParameters.E_FID_eMonochromeTonePreset,
            FIELD_MONOCHROME_TONE_RED = (int)EAdjustmentParameters.E_FID_usMonochromeToneRed,
            FIELD_RESIDUAL_COLOR = (int)EAdjustmentParameters.E_FID_srResidualColor,
            FIELD_RESIDUAL_MONOCHROME = (int)EAdjustmentParameters.E_FID_srResidualMonochrome,
            FIELD_SATURATION_COLOR = (int)EAdjustmentParameters.E_FID_srSaturationColor,
            FIELD_SHADING_CORRECTION_BLUE_COLOR = (int)EAdjustmentParameters.E_FID_srShadingCorrectionBlueColor,
            FIELD_SHADING_CORRECTION_BLUE_MONOCHROME = (int)EAdjustmentParameters.E_FID_srShadingCorrectionBlueMonochrome,
            FIELD_SHADING_CORRECTION_RED_COLOR = (int)EAdjustmentParameters.E_FID_srShadingCorrectionRedColor,
            FIELD_SHADING_CORRECTION_RED_MONOCHROME = (int)EAdjustmentParameters.E_FID_srShadingCorrectionRedMonochrome,
            FIELD_SHADING_CORRECTION_SWITCH_COLOR = (int)EAdjustmentParameters.E_FID_bShadingCorrectionSwitchColor,
            FIELD_SHADING_CORRECTION_SWITCH_MONOCHROME = (int)EAdjustmentParameters.E_FID_bShadingCorrectionSwitchMonochrome,
            FIELD_SHADOW_COLOR = (int)EAdjustmentParameters.E_FID_srShadowColor,
            FIELD_SHADOW_CURVE = (int)EAdjustmentParameters.E_FID_srShadowCurve,
            FIELD_SHADOW_MONOCHROME = (int)EAdjustmentParameters.E_FID_srShadowMonochrome,
            FIELD_SHARPNESS_COLOR = (int)EAdjustmentParameters.E_FID_srSharpnessColor,
            FIELD_SHARPNESS_MONOCHROME = (int)EAdjustmentParameters.E_FID_srSharpnessMonochrome,
            FIELD_TONE_CURVE_EDITOR_DARK_MONOCHROME = (int)EAdjustmentParameters.E_FID_srToneCurveEditorDarkMonochrome,
            FIELD_TONE_CURVE_EDITOR_HIGHLIGHT_MONOCHROME = (int)EAdjustmentParameters.E_FID_srToneCurveEditorHighlightMonochrome,
            FIELD_TONE_CURVE_EDITOR_LIGHT_MONOCHROME = (int)EAdjustmentParameters.E_FID_srToneCurveEditorLightMonochrome,
            FIELD_TONE_CURVE_EDITOR_SMAHDOW_MONOCHROME = (int)EAdjustmentParameters.E_FID_srToneCurveEditorShadowMonochrome,
            /// <summary>
            /// The two string items map to e members that are copied as single values. The point
            /// lists pToneCurveEditorPointsColor and pToneCurveEditorPointsMonochrome travel beside
            /// them in the conversions but have no member here.
            /// </summary>
            FIELD_TONE_CURVE_EDITOR_STRING_COLOR = (int)EAdjustmentParameters.E_FID_eToneCurveEditorStringColor,
            FIELD_TONE_CURVE_EDITOR_STRING_MONOCHROME = (int)EAdjustmentParameters.E_FID_eToneurveEditorStringMonochrome,
            /// <summary>
            /// The four FIELD_TRIMMING_POINT_ members map to usTrimmingBottom, Left, Right and Top.
            /// The conversions copy these as plain numbers and never check that left lies below
            /// right or top below bottom.
            /// </summary>
            FIELD_TRIMMING_POINT_BOTTOM = (int)EAdjustmentParameters.E_FID_usTrimmingBottom,
            FIELD_TRIMMING_POINT_LEFT = (int)EAdjustmentParameters.E_FID_usTrimmingLeft,
            FIELD_TRIMMING_POINT_RIGHT = (int)EAdjustmentParameters.E_FID_usTrimmingRight,
            FIELD_TRIMMING_POINT_TOP = (int)EAdjustmentParameters.E_FID_usTrimmingTop,
            /// <summary>
            /// The names here are shorter than the items they mark. VIGNETTING_AMOUNT and
            /// VIGNETTING_RADIUS map to the Manual amount and radius items, and VIGNETTING_SWITCH
            /// maps to the Profile switch, so when tracing a bit, search by the
            /// EAdjustmentParameters name rather than by this one.
            /// </summary>
            FIELD_VIGNETTING_AMOUNT_COLOR = (int)EAdjustmentParameters.E_FID_srVignettingManualAmountColor,
            FIELD_VIGNETTING_AMOUNT_MONOCHROME = (int)EAdjustmentParameters.E_FID_srVignettingManualAmountMonochrome,
            /// <summary>
            /// The vignetting effect items are separate from the manual and profile ones. Their
            /// switch is bVignettingEffectSwitch in the class, filled from the struct's
            /// usVignettingEffectSwitch by an if/else that also maps only 1 to true.
            /// </summary>
            FIELD_VIGNETTING_EFFECT_AMOUNT = (int)EAdjustmentParameters.E_FID_srVignettingEffectAmount,
            FIELD_VIGNETTING_EFFECT_MIDPOINT = (int)EAdjustmentParameters.E_FID_srVignettingEffectMidpoint,
            FIELD_VIGNETTING_EFFECT_SWITCH = (int)EAdjustmentParameters.E_FID_bVignettingEffectSwitch,
            FIELD_VIGNETTING_RADIUS_COLOR = (int)EAdjustmentParameters.E_FID_srVignettingManualRadiusColor,
            FIELD_VIGNETTING_RADIUS_MONOCHROME = (int)EAdjustmentParameters.E_FID_srVignettingManualRadiusMonochrome,
            FIELD_VIGNETTING_SWITCH_COLOR = (int)EAdjustmentParameters.E_FID_bVignettingProfileSwitchColor,
            FIELD_VIGNETTING_SWITCH_MONOCHROME = (int)EAdjustmentParameters.E_FID_bVignettingProfileSwitchMonochrome,
            /// <summary>
            /// Preset and temperature are separate items, so a caller can mark the white balance
            /// preset as present without the temperature, and the reverse.
            /// </summary>
            FIELD_WHITE_BALANCE_PRESET = (int)EAdjustmentParameters.E_FID_eWhiteBalancePreset,
            FIELD_WHITE_BALANCE_TEMPERATURE = (int)EAdjustmentParameters.E_FID_srWhiteBalanceTemperature,
            FIELD_X3_FILL_LIGHT_COLOR = (int)EAdjustmentParameters.E_FID_srX3FillLightColor,
            /// <summary>
            /// Several members that the conversion methods copy have no member in this enum, among
            /// them usWidth, eRotate, srMonochromeToneEffectSlider and pToneCurveEditorPointsColor.
            /// Their bits can only be reached through the EAdjustmentParameters overloads if that
            /// enum names them.
            /// </summary>
            FIELD_X3_FILL_LIGHT_MONOCHROME = (int)EAdjustmentParameters.E_FID_srX3FillLightMonochrome,
        }

        #region public method of converging adjustment parameters part
        /// <summary>
        /// The effective bit of setting "ulFieldPresents0"-"ulFieldPresents5"
        /// It sets to effective bit with "ulFieldPresents0"-"ulFieldPresents5".
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="iFieldPresentsNo">Effective bit</param>
        static public void SetFieldPresents(ClassAdjustmentParameters clAdjustment,int iFieldPresentsNo)
        {
            // The else-if chain picks the first of the six words whose inclusive SBit..EBit range
            // holds the number, so if two ranges overlapped, the earlier word would win.
            // ReSetFieldPresents, IsFieldPresents and IsFieldPresentsOrg use the same chain in the
            // same order, so all four agree on which word a number lives in. The range tests read
            // only constants, so a number that matches no range returns without ever touching
            // clAdjustment, even when it is null.
            if ((ClassImageProcessingConst.ulFieldPresents0SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents0EBit >= iFieldPresentsNo))
            {
                // C# masks a uint shift count to its low five bits, so the bit set within the
                // chosen word is the number modulo 32: a number of 5 ORs in 0x20, and so would 37.
                // The (uint)1 keeps the shift unsigned, so bit 31 gives 0x80000000 rather than a
                // negative int.
                clAdjustment.ulFieldPresents0 = clAdjustment.ulFieldPresents0 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else if ((ClassImageProcessingConst.ulFieldPresents1SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents1EBit >= iFieldPresentsNo))
            {
                // The same step on ulFieldPresents1. With a range that starts at 32, for example,
                // the number 32 sets bit 0 of this word because of the five-bit shift mask, and 63
                // sets bit 31.
                clAdjustment.ulFieldPresents1 = clAdjustment.ulFieldPresents1 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else if ((ClassImageProcessingConst.ulFieldPresents2SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents2EBit >= iFieldPresentsNo))
            {
                // OR only turns bits on. Setting a number that is already present leaves the word
                // unchanged, and no other bit of the word is touched. Within this class, only
                // ReSetFieldPresents clears a single bit, while
                // AdjustmentParametersStructDataToClassData replaces whole words.
                clAdjustment.ulFieldPresents2 = clAdjustment.ulFieldPresents2 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else if ((ClassImageProcessingConst.ulFieldPresents3SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents3EBit >= iFieldPresentsNo))
            {
                // The new word depends only on the old word and this number, so marks for several
                // numbers give the same result in any order: OR-ing 1 << 2 and 1 << 5 into 0
                // yields 0x24 either way round.
                clAdjustment.ulFieldPresents3 = clAdjustment.ulFieldPresents3 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else if ((ClassImageProcessingConst.ulFieldPresents4SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents4EBit >= iFieldPresentsNo))
            {
                // SetFieldPresents never updates usNumberOfFieldsInner. After marking items,
                // SetNumberOfFields has to run again before the stored count includes them.
                clAdjustment.ulFieldPresents4 = clAdjustment.ulFieldPresents4 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else if ((ClassImageProcessingConst.ulFieldPresents5SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents5EBit >= iFieldPresentsNo))
            {
                // This is the last range. A number outside all six, such as a negative one when
                // every range starts at zero or above, falls into the empty else and is ignored
                // without any error.
                clAdjustment.ulFieldPresents5 = clAdjustment.ulFieldPresents5 | (uint)((uint)1 << iFieldPresentsNo);
            }
            else
            {
                // NOP
            }
        }

        /// <summary>The same, for the item as EAdjustmentParameters names it.</summary>
        static public void SetFieldPresents(ClassAdjustmentParameters clAdjustment, EAdjustmentParameters eFieldPresentsNo)
        {
            // This overload only casts the enum to its number and delegates, so every rule of the
            // int version applies, including the silent no-op for a number that no range holds.
            SetFieldPresents(clAdjustment, (int)eFieldPresentsNo);
        }

        /// <summary>
        /// The effective bit of setting "ulFieldPresents0"-"ulFieldPresents5"
        /// It sets to effective bit with "ulFieldPresents0"-"ulFieldPresents5".
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="eFieldPresentsNo">Effective bit</param>
        static public void ReSetFieldPresents(ClassAdjustmentParameters clAdjustment, EAdjustmentParameters eFieldPresentsNo)
        {
            int iFieldPresentsNo;

            // There is no int overload for clearing, so the enum is cast once here and the same
            // number is reused by every range test below.
            iFieldPresentsNo = (int)eFieldPresentsNo;

            // This is the same chain, in the same order, as in SetFieldPresents, so a clear always
            // targets the word and bit that a set of the same item would have changed.
            if ((ClassImageProcessingConst.ulFieldPresents0SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents0EBit >= iFieldPresentsNo))
            {
                // AND with the complement clears only the chosen bit: clearing number 3 from 0x2C
                // ANDs with 0xFFFFFFF7 and leaves 0x24. The ~ operator on a uint yields a uint, so
                // the AND stays in uint, and clearing a bit that is already 0 leaves the word as
                // it was.
                clAdjustment.ulFieldPresents0 = (uint)(clAdjustment.ulFieldPresents0 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else if ((ClassImageProcessingConst.ulFieldPresents1SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents1EBit >= iFieldPresentsNo))
            {
                // As on the set path, the shift count is masked to five bits, so the bit cleared
                // in this word is the number modulo 32.
                clAdjustment.ulFieldPresents1 = (uint)(clAdjustment.ulFieldPresents1 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else if ((ClassImageProcessingConst.ulFieldPresents2SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents2EBit >= iFieldPresentsNo))
            {
                // Clearing does not lower usNumberOfFieldsInner. The count stays at its last
                // computed value until SetNumberOfFields runs again.
                clAdjustment.ulFieldPresents2 = (uint)(clAdjustment.ulFieldPresents2 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else if ((ClassImageProcessingConst.ulFieldPresents3SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents3EBit >= iFieldPresentsNo))
            {
                clAdjustment.ulFieldPresents3 = (uint)(clAdjustment.ulFieldPresents3 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else if ((ClassImageProcessingConst.ulFieldPresents4SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents4EBit >= iFieldPresentsNo))
            {
                clAdjustment.ulFieldPresents4 = (uint)(clAdjustment.ulFieldPresents4 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else if ((ClassImageProcessingConst.ulFieldPresents5SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents5EBit >= iFieldPresentsNo))
            {
                // A number that matches no range drops into the empty else and nothing is cleared.
                // Since only constants were read, a null clAdjustment causes no error in that
                // case, while a matching number throws NullReferenceException on the first read of
                // the word.
                clAdjustment.ulFieldPresents5 = (uint)(clAdjustment.ulFieldPresents5 & ~(uint)((uint)1 << iFieldPresentsNo));
            }
            else
            {
                // NOP
            }
        }

        /// <summary>
        /// It counts up valid fields contained "ulFieldPresents0"-"ulFieldPresents5".
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        static public void SetNumberOfFields(ClassAdjustmentParameters clAdjustment)
        {
            int i;
            // The counter starts at zero on every call, so the stored result replaces any earlier
            // count rather than adding to it, and a bitmap with no bits set in any range gives 0.
            ushort usNumberOfFields = 0;

            // Each loop tests every bit number from SBit to EBit inclusive against its own word,
            // using the same five-bit masked shift as the set and clear routines. Each position
            // tested is therefore the bit those routines change for that number. A range whose
            // SBit is above its EBit runs no iterations and adds nothing.
            for (i = ClassImageProcessingConst.ulFieldPresents0SBit; i <= ClassImageProcessingConst.ulFieldPresents0EBit; i++)
            {
                // For example, if ulFieldPresents0 is 0x24 and its range covers numbers 2 and 5,
                // this test succeeds at i = 2 and at i = 5 and adds 2. If the other five words
                // hold no set bits, they add nothing, and 2 is stored.
                if (((uint)clAdjustment.ulFieldPresents0 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }

            // Each for header resets the shared i, so the six loops are independent and would give
            // the same total in any order.
            for (i = ClassImageProcessingConst.ulFieldPresents1SBit; i <= ClassImageProcessingConst.ulFieldPresents1EBit; i++)
            {
                if (((uint)clAdjustment.ulFieldPresents1 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }
            for (i = ClassImageProcessingConst.ulFieldPresents2SBit; i <= ClassImageProcessingConst.ulFieldPresents2EBit; i++)
            {
                if (((uint)clAdjustment.ulFieldPresents2 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }
            for (i = ClassImageProcessingConst.ulFieldPresents3SBit; i <= ClassImageProcessingConst.ulFieldPresents3EBit; i++)
            {
                if (((uint)clAdjustment.ulFieldPresents3 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }
            for (i = ClassImageProcessingConst.ulFieldPresents4SBit; i <= ClassImageProcessingConst.ulFieldPresents4EBit; i++)
            {
                if (((uint)clAdjustment.ulFieldPresents4 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }
            for (i = ClassImageProcessingConst.ulFieldPresents5SBit; i <= ClassImageProcessingConst.ulFieldPresents5EBit; i++)
            {
                if (((uint)clAdjustment.ulFieldPresents5 & ((uint)1 << i)) > 0 )
                {
                    usNumberOfFields++;
                }
            }

            // The count goes to usNumberOfFieldsInner, while
            // AdjustmentParametersClassDataToStructData copies usNumberOfFields, so what reaches
            // the struct depends on how the class relates those two members. Set and clear do not
            // adjust the count, so this has to run after the last presence change for the count to
            // match the words.
            clAdjustment.usNumberOfFieldsInner = usNumberOfFields;
        }

        /// <summary>
        /// Check the effective bit of setting "ulFieldPresents0"-"ulFieldPresents5"
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="eFieldPresentsNo">Effective bit</param>
        /// <returns>true : It is effective. false : It is invalid.</returns>
        static public bool IsFieldPresents(ClassAdjustmentParameters clAdjustment, EAdjustmentParameters eFieldPresentsNo)
        {
            // The result starts false and turns true only when a range holds the number and its
            // bit is set. An unknown number and a clear bit therefore give the same false, and a
            // caller cannot tell them apart.
            bool blIsFieldPresents = false;
            int iFieldPresentsNo;

            iFieldPresentsNo = (int)eFieldPresentsNo;

            // The chain matches the set and clear routines, so after SetFieldPresents for an item,
            // this returns true until ReSetFieldPresents for that item runs, or until a struct
            // copy replaces the word.
            if ((ClassImageProcessingConst.ulFieldPresents0SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents0EBit >= iFieldPresentsNo))
            {
                // The mask isolates one bit, and > 0 on a uint means the same as != 0. A word of
                // 0x24 tested for number 5 gives 0x20 and true; tested for number 3, it gives 0
                // and false.
                if (((uint)clAdjustment.ulFieldPresents0 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents1SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents1EBit >= iFieldPresentsNo))
            {
                // Only the word the number falls in is read, so bits in the other five words have
                // no effect on the answer.
                if (((uint)clAdjustment.ulFieldPresents1 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents2SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents2EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents2 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents3SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents3EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents3 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents4SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents4EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents4 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents5SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents5EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents5 & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else
            {
                // NOP
            }

            // There is a single exit, and the method only reads the words, never changing
            // clAdjustment.
            return blIsFieldPresents;
        }
        #endregion

        #region method of converging adjustment parameters part
        /// <summary>
        /// Check the effective bit of setting "ulFieldPresents0"-"ulFieldPresents5"
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="eFieldPresentsNo">Effective bit</param>
        /// <returns>true : It is effective. false : It is invalid.</returns>
        static public bool IsFieldPresentsOrg(ClassAdjustmentParameters clAdjustment, EAdjustmentParameters eFieldPresentsNo)
        {
            // This mirrors IsFieldPresents step for step but reads the ulFieldPresents0Org to
            // ulFieldPresents5Org words instead. No method in this class writes those words, and
            // neither conversion copies them, so here they keep whatever value they already hold.
            bool blIsFieldPresents = false;
            int iFieldPresentsNo;

            iFieldPresentsNo = (int)eFieldPresentsNo;

            if ((ClassImageProcessingConst.ulFieldPresents0SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents0EBit >= iFieldPresentsNo))
            {
                // A number maps to the same word index and bit here as in IsFieldPresents, so
                // calling both for one item shows whether its bit differs between the live words
                // and the Org words.
                if (((uint)clAdjustment.ulFieldPresents0Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents1SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents1EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents1Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents2SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents2EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents2Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents3SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents3EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents3Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents4SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents4EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents4Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else if ((ClassImageProcessingConst.ulFieldPresents5SBit <= iFieldPresentsNo) && (ClassImageProcessingConst.ulFieldPresents5EBit >= iFieldPresentsNo))
            {
                if (((uint)clAdjustment.ulFieldPresents5Org & ((uint)1 << iFieldPresentsNo)) > 0 )
                {
                    blIsFieldPresents = true;
                }
            }
            else
            {
                // NOP
            }

            // The method returns false for a number that no range holds, which is the same answer
            // as for a clear bit.
            return blIsFieldPresents;
        }

        /// <summary>
        /// Translate "StructAdjustmentParameters" to ClassAdjustmentParameters
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="stAdjustment">Structure of adjustment parameter</param>
        static public void AdjustmentParametersStructDataToClassData(ClassAdjustmentParameters clAdjustment, StructAdjustmentParameters stAdjustment)
        {
            // The six presence words are replaced outright, so any bits set on the class before
            // this call are lost, and the class ends with exactly the struct's words, including
            // any bits outside the ranges. usNumberOfFields, usNumberOfFieldsInner and the Org
            // words are not written here; SetNumberOfFields recomputes a count from the words just
            // copied. A null clAdjustment throws NullReferenceException at this first assignment,
            // before anything is written.
            clAdjustment.ulFieldPresents0                       = stAdjustment.ulFieldPresents0;
            clAdjustment.ulFieldPresents1                       = stAdjustment.ulFieldPresents1;
            clAdjustment.ulFieldPresents2                       = stAdjustment.ulFieldPresents2;
            clAdjustment.ulFieldPresents3                       = stAdjustment.ulFieldPresents3;
            clAdjustment.ulFieldPresents4                       = stAdjustment.ulFieldPresents4;
            clAdjustment.ulFieldPresents5                       = stAdjustment.ulFieldPresents5;
            // Size, rotation, sensor model and process version are copied as they stand, with no
            // check against the trimming or zoom values copied further down. stAdjustment is only
            // read by this method.
            clAdjustment.usWidth                                = stAdjustment.usWidth;
            clAdjustment.usHeight                               = stAdjustment.usHeight;
            clAdjustment.eRotate                                = stAdjustment.eRotate;
            clAdjustment.eSensorModel                           = stAdjustment.eSensorModel;
            clAdjustment.eProcessVersion                        = stAdjustment.eProcessVersion;
            // pCamfileData, like the other p members below, is assigned directly, with no
            // conversion or check.
            clAdjustment.pCamfileData                           = stAdjustment.pCamfileData;
            clAdjustment.ulIsoSpeed                             = stAdjustment.ulIsoSpeed;
            // Each ur rational is moved as its numerator and denominator separately. Nothing
            // reduces the fraction or checks the denominator, so a focal length stored as 500/10
            // or 0/0 arrives exactly that way.
            clAdjustment.urFocalLength.ulNum                    = stAdjustment.urFocalLength.ulNum;
            clAdjustment.urFocalLength.ulDen                    = stAdjustment.urFocalLength.ulDen;
            clAdjustment.urFNumber.ulNum                        = stAdjustment.urFNumber.ulNum;
            clAdjustment.urFNumber.ulDen                        = stAdjustment.urFNumber.ulDen;
            clAdjustment.urShutterSpeed.ulNum                   = stAdjustment.urShutterSpeed.ulNum;
            clAdjustment.urShutterSpeed.ulDen                   = stAdjustment.urShutterSpeed.ulDen;
            clAdjustment.urObjectDistance.ulNum                 = stAdjustment.urObjectDistance.ulNum;
            clAdjustment.urObjectDistance.ulDen                 = stAdjustment.urObjectDistance.ulDen;
            // The sr rationals carry slNum and slDen. A value such as -2/3 arrives with the same
            // numerator and denominator the struct holds, and is not normalized.
            clAdjustment.srExposureCamera.slNum                 = stAdjustment.srExposureCamera.slNum;
            clAdjustment.srExposureCamera.slDen                 = stAdjustment.srExposureCamera.slDen;
            // Only an exact 1 turns the flag on: usFlash values of 0, 2 or any other number all
            // give false. The reverse conversion writes 1 or 0, so a struct value of 2 comes back
            // as 0 after one round trip.
            if (stAdjustment.usFlash == 1)
            {
              clAdjustment.bFlash                               = true; 
            }
            else
            {
              clAdjustment.bFlash                               = false; 
            }
            
            // The lens profile data and process mode are assigned directly, in the same way as
            // pCamfileData.
            clAdjustment.pLensProfileData                       = stAdjustment.pLensProfileData;
            clAdjustment.eProcessMode                           = stAdjustment.eProcessMode;
            // The Color group of exposure, contrast, shadow, highlight, saturation, sharpness and
            // fill light comes first, followed by the Monochrome group, which has no saturation
            // member in this copy.
            clAdjustment.srExposureColor.slNum                  = stAdjustment.srExposureColor.slNum;
            clAdjustment.srExposureColor.slDen                  = stAdjustment.srExposureColor.slDen;
            clAdjustment.srContrastColor.slNum                  = stAdjustment.srContrastColor.slNum;
            clAdjustment.srContrastColor.slDen                  = stAdjustment.srContrastColor.slDen;
            clAdjustment.srShadowColor.slNum                    = stAdjustment.srShadowColor.slNum;
            clAdjustment.srShadowColor.slDen                    = stAdjustment.srShadowColor.slDen;
            clAdjustment.srHighlightColor.slNum                 = stAdjustment.srHighlightColor.slNum;
            clAdjustment.srHighlightColor.slDen                 = stAdjustment.srHighlightColor.slDen;
            clAdjustment.srSaturationColor.slNum                = stAdjustment.srSaturationColor.slNum;
            clAdjustment.srSaturationColor.slDen                = stAdjustment.srSaturationColor.slDen;
            clAdjustment.srSharpnessColor.slNum                 = stAdjustment.srSharpnessColor.slNum;
            clAdjustment.srSharpnessColor.slDen                 = stAdjustment.srSharpnessColor.slDen;
            clAdjustment.srX3FillLightColor.slNum               = stAdjustment.srX3FillLightColor.slNum;
            clAdjustment.srX3FillLightColor.slDen               = stAdjustment.srX3FillLightColor.slDen;
            clAdjustment.srExposureMonochrome.slNum             = stAdjustment.srExposureMonochrome.slNum;
            clAdjustment.srExposureMonochrome.slDen             = stAdjustment.srExposureMonochrome.slDen;
            clAdjustment.srContrastMonochrome.slNum             = stAdjustment.srContrastMonochrome.slNum;
            clAdjustment.srContrastMonochrome.slDen             = stAdjustment.srContrastMonochrome.slDen;
            clAdjustment.srShadowMonochrome.slNum               = stAdjustment.srShadowMonochrome.slNum;
            clAdjustment.srShadowMonochrome.slDen               = stAdjustment.srShadowMonochrome.slDen;
            clAdjustment.srHighlightMonochrome.slNum            = stAdjustment.srHighlightMonochrome.slNum;
            clAdjustment.srHighlightMonochrome.slDen            = stAdjustment.srHighlightMonochrome.slDen;
            clAdjustment.srSharpnessMonochrome.slNum            = stAdjustment.srSharpnessMonochrome.slNum;
            clAdjustment.srSharpnessMonochrome.slDen            = stAdjustment.srSharpnessMonochrome.slDen;
            clAdjustment.srX3FillLightMonochrome.slNum          = stAdjustment.srX3FillLightMonochrome.slNum;
            clAdjustment.srX3FillLightMonochrome.slDen          = stAdjustment.srX3FillLightMonochrome.slDen;
            // srHighlightCorrection has no Color or Monochrome split and is copied once.
            clAdjustment.srHighlightCorrection.slNum            = stAdjustment.srHighlightCorrection.slNum;
            clAdjustment.srHighlightCorrection.slDen            = stAdjustment.srHighlightCorrection.slDen;
            // The color adjust channels are plain us numbers, copied with no range or sum check
            // across red, green and blue.
            clAdjustment.usColorAdjustRed                       = stAdjustment.usColorAdjustRed;
            clAdjustment.usColorAdjustGreen                     = stAdjustment.usColorAdjustGreen;
            clAdjustment.usColorAdjustBlue                      = stAdjustment.usColorAdjustBlue;
            // Enum members such as eWhiteBalancePreset and eColorMode are assigned directly. C#
            // does not validate enum values, so a number with no named member passes through
            // unchanged.
            clAdjustment.eWhiteBalancePreset                    = stAdjustment.eWhiteBalancePreset;
            clAdjustment.eColorMode                             = stAdjustment.eColorMode;
            clAdjustment.srChromaNoiseColor.slNum               = stAdjustment.srChromaNoiseColor.slNum;
            clAdjustment.srChromaNoiseColor.slDen               = stAdjustment.srChromaNoiseColor.slDen;
            clAdjustment.srLumaNoiseColor.slNum                 = stAdjustment.srLumaNoiseColor.slNum;
            clAdjustment.srLumaNoiseColor.slDen                 = stAdjustment.srLumaNoiseColor.slDen;
            clAdjustment.srBandingNoiseColor.slNum              = stAdjustment.srBandingNoiseColor.slNum;
            clAdjustment.srBandingNoiseColor.slDen              = stAdjustment.srBandingNoiseColor.slDen;
            clAdjustment.srLumaNoiseMonochrome.slNum            = stAdjustment.srLumaNoiseMonochrome.slNum;
            clAdjustment.srLumaNoiseMonochrome.slDen            = stAdjustment.srLumaNoiseMonochrome.slDen;
            clAdjustment.srBandingNoiseMonochrome.slNum         = stAdjustment.srBandingNoiseMonochrome.slNum;
            clAdjustment.srBandingNoiseMonochrome.slDen         = stAdjustment.srBandingNoiseMonochrome.slDen;
            // eColorAberrationSwitch is an enum in the class and is copied as it is, without the
            // 1-only rule that the b switches get.
            clAdjustment.eColorAberrationSwitch                 = stAdjustment.eColorAberrationSwitch;
            clAdjustment.srColorAberrationProfile.slNum         = stAdjustment.srColorAberrationProfile.slNum;
            clAdjustment.srColorAberrationProfile.slDen         = stAdjustment.srColorAberrationProfile.slDen;
            clAdjustment.srColorAberrationRed.slNum             = stAdjustment.srColorAberrationRed.slNum;
            clAdjustment.srColorAberrationRed.slDen             = stAdjustment.srColorAberrationRed.slDen;
            clAdjustment.srColorAberrationBlue.slNum            = stAdjustment.srColorAberrationBlue.slNum;
            clAdjustment.srColorAberrationBlue.slDen            = stAdjustment.srColorAberrationBlue.slDen;
            clAdjustment.eDefringeSwitch                        = stAdjustment.eDefringeSwitch;
            // The two ss hues are single values. Their range and fuzziness partners are copied as
            // numerator and denominator pairs.
            clAdjustment.ssDefringeGreenHue                     = stAdjustment.ssDefringeGreenHue;
            clAdjustment.srDefringeGreenRange.slNum             = stAdjustment.srDefringeGreenRange.slNum;
            clAdjustment.srDefringeGreenRange.slDen             = stAdjustment.srDefringeGreenRange.slDen;
            clAdjustment.srDefringeGreenFuzziness.slNum         = stAdjustment.srDefringeGreenFuzziness.slNum;
            clAdjustment.srDefringeGreenFuzziness.slDen         = stAdjustment.srDefringeGreenFuzziness.slDen;
            clAdjustment.ssDefringeMagentaHue                   = stAdjustment.ssDefringeMagentaHue;
            clAdjustment.srDefringeMagentaRange.slNum           = stAdjustment.srDefringeMagentaRange.slNum;
            clAdjustment.srDefringeMagentaRange.slDen           = stAdjustment.srDefringeMagentaRange.slDen;
            clAdjustment.srDefringeMagentaFuzziness.slNum       = stAdjustment.srDefringeMagentaFuzziness.slNum;
            clAdjustment.srDefringeMagentaFuzziness.slDen       = stAdjustment.srDefringeMagentaFuzziness.slDen;
            // The color mixing channels are copied as plain numbers, like the color adjust
            // channels above.
            clAdjustment.usColorMixingRed                       = stAdjustment.usColorMixingRed;
            clAdjustment.usColorMixingGreen                     = stAdjustment.usColorMixingGreen;
            clAdjustment.usColorMixingBlue                      = stAdjustment.usColorMixingBlue;

            // The same 1-only rule as usFlash, written as an if/else. These blocks and the ternary
            // forms further down apply one rule: 1 gives true, and anything else gives false.
            if (stAdjustment.usFilmGrainSwitch == 1)
            {
              clAdjustment.bFilmGrainSwitch                     = true;
            }
            else
            {
              clAdjustment.bFilmGrainSwitch                     = false;        
            } 
         
            // Film grain size and roughness are copied whatever the switch holds, so the class
            // keeps them even when the grain switch is off.
            clAdjustment.srFilmGrainSize.slNum                  = stAdjustment.srFilmGrainSize.slNum;
            clAdjustment.srFilmGrainSize.slDen                  = stAdjustment.srFilmGrainSize.slDen;
            clAdjustment.srFilmGrainRoughness.slNum             = stAdjustment.srFilmGrainRoughness.slNum;
            clAdjustment.srFilmGrainRoughness.slDen             = stAdjustment.srFilmGrainRoughness.slDen;

            // The vignetting effect switch follows the same 1-only rule. Its midpoint and amount
            // are copied whatever the switch holds.
            if (stAdjustment.usVignettingEffectSwitch == 1)
            {
              clAdjustment.bVignettingEffectSwitch              = true;
            }
            else
            {
              clAdjustment.bVignettingEffectSwitch              = false;
            }
            
            clAdjustment.srVignettingEffectMidpoint.slNum       = stAdjustment.srVignettingEffectMidpoint.slNum;
            clAdjustment.srVignettingEffectMidpoint.slDen       = stAdjustment.srVignettingEffectMidpoint.slDen;
            clAdjustment.srVignettingEffectAmount.slNum         = stAdjustment.srVignettingEffectAmount.slNum;
            clAdjustment.srVignettingEffectAmount.slDen         = stAdjustment.srVignettingEffectAmount.slDen;
            // The monochrome tone channels are plain numbers, copied in the same way as the color
            // adjust and mixing channels.
            clAdjustment.usMonochromeToneRed                    = stAdjustment.usMonochromeToneRed;
            clAdjustment.usMonochromeToneGreen                  = stAdjustment.usMonochromeToneGreen;
            clAdjustment.usMonochromeToneBlue                   = stAdjustment.usMonochromeToneBlue;
            // eImageSize and eColorSpace are enums and are assigned without validation.
            clAdjustment.eImageSize                             = stAdjustment.eImageSize;
            clAdjustment.eColorSpace                            = stAdjustment.eColorSpace;
            clAdjustment.srFlashExposure.slNum                  = stAdjustment.srFlashExposure.slNum;
            clAdjustment.srFlashExposure.slDen                  = stAdjustment.srFlashExposure.slDen;
            // pImageUniqueID is assigned directly, like the other p members.
            clAdjustment.pImageUniqueID                         = stAdjustment.pImageUniqueID;
            // The member names differ: the class's eImageData takes the struct's eImageDataType,
            // and the reverse method pairs them the same way.
            clAdjustment.eImageData                             = stAdjustment.eImageDataType;
            // usWindowID is copied as a plain number.
            clAdjustment.usWindowID                             = stAdjustment.usWindowID;
            clAdjustment.srWhiteBalanceTemperature.slNum        = stAdjustment.srWhiteBalanceTemperature.slNum;
            clAdjustment.srWhiteBalanceTemperature.slDen        = stAdjustment.srWhiteBalanceTemperature.slDen;
            // The trimming edges are copied as plain numbers, with no check against usWidth or
            // usHeight.
            clAdjustment.usTrimmingLeft                         = stAdjustment.usTrimmingLeft;
            clAdjustment.usTrimmingTop                          = stAdjustment.usTrimmingTop;
            clAdjustment.usTrimmingRight                        = stAdjustment.usTrimmingRight;
            clAdjustment.usTrimmingBottom                       = stAdjustment.usTrimmingBottom;
            // The ternary form applies the same rule as the if/else blocks: only 1 becomes true.
            clAdjustment.bColorHPCorrectionSwitch               = (stAdjustment.usColorHPCorrectionSwitch==1)? true : false;
            clAdjustment.srColorHPCorrectionLevel.slNum         = stAdjustment.srColorHPCorrectionLevel.slNum;
            clAdjustment.srColorHPCorrectionLevel.slDen         = stAdjustment.srColorHPCorrectionLevel.slDen;
            clAdjustment.bMonochromeHPCorrectionSwitch          = (stAdjustment.usMonochromeHPCorrectionSwitch==1)? true : false;
            clAdjustment.srMonochromeHPCorrectionLevel.slNum    = stAdjustment.srMonochromeHPCorrectionLevel.slNum;
            clAdjustment.srMonochromeHPCorrectionLevel.slDen    = stAdjustment.srMonochromeHPCorrectionLevel.slDen;
            // usBracket and usBurst are copied as plain numbers, in both directions.
            clAdjustment.usBracket                              = stAdjustment.usBracket;
            clAdjustment.usBurst                                = stAdjustment.usBurst;
            // eWB_Desc and eCM_Desc are enums, assigned directly.
            clAdjustment.eWB_Desc                               = stAdjustment.eWB_Desc;
            clAdjustment.eCM_Desc                               = stAdjustment.eCM_Desc;
            // srExpnet and srExptime are rationals and are copied as numerator and denominator
            // pairs.
            clAdjustment.srExpnet.slNum                         = stAdjustment.srExpnet.slNum;
            clAdjustment.srExpnet.slDen                         = stAdjustment.srExpnet.slDen;
            clAdjustment.srExptime.slNum                        = stAdjustment.srExptime.slNum;
            clAdjustment.srExptime.slDen                        = stAdjustment.srExptime.slDen;
            // eFocus and eBinningSetting are assigned directly.
            clAdjustment.eFocus                                 = stAdjustment.eFocus;
            clAdjustment.eBinningSetting                        = stAdjustment.eBinningSetting;
            clAdjustment.srResidualColor.slNum                  = stAdjustment.srResidualColor.slNum;
            clAdjustment.srResidualColor.slDen                  = stAdjustment.srResidualColor.slDen;
            clAdjustment.srResidualMonochrome.slNum             = stAdjustment.srResidualMonochrome.slNum;
            clAdjustment.srResidualMonochrome.slDen             = stAdjustment.srResidualMonochrome.slDen;
            // usGCRemovalColor, usDCCroppingRaw and the preview raw size are plain numbers, copied
            // unchanged.
            clAdjustment.usGCRemovalColor                       = stAdjustment.usGCRemovalColor;
            clAdjustment.usDCCroppingRaw                        = stAdjustment.usDCCroppingRaw;
            clAdjustment.usPreviewRawWidth                      = stAdjustment.usPreviewRawWidth;
            clAdjustment.usPreviewRawHeight                     = stAdjustment.usPreviewRawHeight;
            // The struct holds the aspect ratio as a number, and the cast turns it into
            // E_ASPECT_RATIO_SETTING without checking it. An undefined number becomes an enum
            // value with no name, and the reverse method casts it back to ushort, so the number
            // survives a round trip.
            clAdjustment.eAspectRatio                           = (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatio;
            clAdjustment.eMonochromeTonePreset                  = stAdjustment.eMonochromeTonePreset;   
            // usGPUProcessing follows the 1-only rule into bGPUProcessing.
            clAdjustment.bGPUProcessing                         = (stAdjustment.usGPUProcessing == 1)?true:false;
            // stSavedGPUCard is assigned as one value rather than member by member.
            clAdjustment.stSavedGPUCard                         = stAdjustment.stSavedGPUCard;
            // The preliminary file name and tone curve histogram are assigned directly, like the
            // other p members.
            clAdjustment.pPreliminaryFilename                   = stAdjustment.pPreliminaryFilename;
            clAdjustment.pToneCurveEditorHistogram              = stAdjustment.pToneCurveEditorHistogram;
            // srDisplayRatio is copied as a pair, with no check on its denominator.
            clAdjustment.srDisplayRatio.slNum                   = stAdjustment.srDisplayRatio.slNum;
            clAdjustment.srDisplayRatio.slDen                   = stAdjustment.srDisplayRatio.slDen;
            // The tone curve values, both the editor's monochrome ones and the shadow, dark, light
            // and highlight curves, are copied as numerator and denominator pairs.
            clAdjustment.srToneCurveEditorHighlightMonochrome.slNum = stAdjustment.srToneCurveEditorHighlightMonochrome.slNum;
            clAdjustment.srToneCurveEditorHighlightMonochrome.slDen = stAdjustment.srToneCurveEditorHighlightMonochrome.slDen;
            clAdjustment.srShadowCurve.slNum                    = stAdjustment.srShadowCurve.slNum;
            clAdjustment.srShadowCurve.slDen                    = stAdjustment.srShadowCurve.slDen;
            clAdjustment.srDarkCurve.slNum                      = stAdjustment.srDarkCurve.slNum;
            clAdjustment.srDarkCurve.slDen                      = stAdjustment.srDarkCurve.slDen;
            clAdjustment.srLightCurve.slNum                     = stAdjustment.srLightCurve.slNum;
            clAdjustment.srLightCurve.slDen                     = stAdjustment.srLightCurve.slDen;
            clAdjustment.srHighlightCurve.slNum                 = stAdjustment.srHighlightCurve.slNum;
            clAdjustment.srHighlightCurve.slDen                 = stAdjustment.srHighlightCurve.slDen;
            clAdjustment.srToneCurveEditorLightMonochrome.slNum = stAdjustment.srToneCurveEditorLightMonochrome.slNum;
            clAdjustment.srToneCurveEditorLightMonochrome.slDen = stAdjustment.srToneCurveEditorLightMonochrome.slDen;
            clAdjustment.srToneCurveEditorDarkMonochrome.slNum  = stAdjustment.srToneCurveEditorDarkMonochrome.slNum;
            clAdjustment.srToneCurveEditorDarkMonochrome.slDen  = stAdjustment.srToneCurveEditorDarkMonochrome.slDen;
            // The class carries two rectangles, usZoom and usZoomDisplay. Each edge is copied on
            // its own, with no check that left is below right or that one rectangle lies inside
            // the other.
            clAdjustment.usZoomLeft                             = stAdjustment.usZoomLeft;
            clAdjustment.usZoomTop                              = stAdjustment.usZoomTop;
            clAdjustment.usZoomRight                            = stAdjustment.usZoomRight;
            clAdjustment.usZoomBottom                           = stAdjustment.usZoomBottom;
            // The five range slider positions, for color and for monochrome, are copied with no
            // check on their order.
            clAdjustment.usToneCurveEditorRangeSlider1st        = stAdjustment.usToneCurveEditorRangeSlider1st;
            // Despite its name, the struct's bAutoProcess is compared with 1, so only 1 gives
            // true.
            clAdjustment.bAutoProcess                           = (stAdjustment.bAutoProcess==1)?true : false;
            // The shading correction switches follow the same 1-only rule.
            clAdjustment.bShadingCorrectionSwitchColor          = (stAdjustment.bShadingCorrectionSwitchColor==1)? true : false;
            clAdjustment.bShadingCorrectionSwitchMonochrome     = (stAdjustment.bShadingCorrectionSwitchMonochrome==1)? true : false;
            clAdjustment.usToneCurveEditorRangeSlider2nd        = stAdjustment.usToneCurveEditorRangeSlider2nd;
            clAdjustment.usToneCurveEditorRangeSlider3rd        = stAdjustment.usToneCurveEditorRangeSlider3rd;
            clAdjustment.usToneCurveEditorRangeSlider4th        = stAdjustment.usToneCurveEditorRangeSlider4th;
            clAdjustment.usToneCurveEditorRangeSlider5th        = stAdjustment.usToneCurveEditorRangeSlider5th;
            // usInCameraToneControl is copied as a plain number.
            clAdjustment.usInCameraToneControl                  = stAdjustment.usInCameraToneControl;
            clAdjustment.usZoomDisplayLeft                      = stAdjustment.usZoomDisplayLeft;
            clAdjustment.usZoomDisplayTop                       = stAdjustment.usZoomDisplayTop;
            clAdjustment.usZoomDisplayRight                     = stAdjustment.usZoomDisplayRight;
            clAdjustment.usZoomDisplayBottom                    = stAdjustment.usZoomDisplayBottom;
            // The shading correction red and blue amounts, for color and for monochrome, are
            // copied as rational pairs, whatever the matching switches hold.
            clAdjustment.srShadingCorrectionRedColor.slNum      = stAdjustment.srShadingCorrectionRedColor.slNum;
            clAdjustment.srShadingCorrectionRedColor.slDen      = stAdjustment.srShadingCorrectionRedColor.slDen;
            clAdjustment.srShadingCorrectionBlueColor.slNum     = stAdjustment.srShadingCorrectionBlueColor.slNum;
            clAdjustment.srShadingCorrectionBlueColor.slDen     = stAdjustment.srShadingCorrectionBlueColor.slDen;
            clAdjustment.srShadingCorrectionRedMonochrome.slNum = stAdjustment.srShadingCorrectionRedMonochrome.slNum;
            clAdjustment.srShadingCorrectionRedMonochrome.slDen = stAdjustment.srShadingCorrectionRedMonochrome.slDen;
            clAdjustment.srShadingCorrectionBlueMonochrome.slNum    = stAdjustment.srShadingCorrectionBlueMonochrome.slNum;
            clAdjustment.srShadingCorrectionBlueMonochrome.slDen    = stAdjustment.srShadingCorrectionBlueMonochrome.slDen;
            clAdjustment.srToneCurveEditorShadowMonochrome.slNum        = stAdjustment.srToneCurveEditorShadowMonochrome.slNum;
            clAdjustment.srToneCurveEditorShadowMonochrome.slDen        = stAdjustment.srToneCurveEditorShadowMonochrome.slDen;
            clAdjustment.usToneCurveEditorRangeSlider1stMonochrome      = stAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome      = stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome      = stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider4thMonochrome      = stAdjustment.usToneCurveEditorRangeSlider4thMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider5thMonochrome      = stAdjustment.usToneCurveEditorRangeSlider5thMonochrome;
            // The color mode and monochrome tone effect sliders are copied as pairs. The latter
            // has no E_FIELD_CONSTANT member.
            clAdjustment.srColorModeEffectSlider.slNum                  = stAdjustment.srColorModeEffectSlider.slNum;
            clAdjustment.srColorModeEffectSlider.slDen                  = stAdjustment.srColorModeEffectSlider.slDen;
            clAdjustment.srMonochromeToneEffectSlider.slNum             = stAdjustment.srMonochromeToneEffectSlider.slNum;
            clAdjustment.srMonochromeToneEffectSlider.slDen             = stAdjustment.srMonochromeToneEffectSlider.slDen;
            // srColorAberrationControl is a rational pair, separate from the
            // eColorAberrationSwitch assigned earlier.
            clAdjustment.srColorAberrationControl.slNum                 = stAdjustment.srColorAberrationControl.slNum;
            clAdjustment.srColorAberrationControl.slDen                 = stAdjustment.srColorAberrationControl.slDen;
            // Each profile switch follows the 1-only rule. The manual radius and amount next to it
            // are copied whatever the switch holds.
            clAdjustment.bVignettingProfileSwitchColor                  = (stAdjustment.bVignettingProfileSwitchColor==1)? true : false;
            clAdjustment.srVignettingManualRadiusColor.slNum            = stAdjustment.srVignettingManualRadiusColor.slNum;
            clAdjustment.srVignettingManualRadiusColor.slDen            = stAdjustment.srVignettingManualRadiusColor.slDen;
            clAdjustment.srVignettingManualAmountColor.slNum            = stAdjustment.srVignettingManualAmountColor.slNum;
            clAdjustment.srVignettingManualAmountColor.slDen            = stAdjustment.srVignettingManualAmountColor.slDen;
            clAdjustment.bVignettingProfileSwitchMonochrome             = (stAdjustment.bVignettingProfileSwitchMonochrome==1)? true : false;
            clAdjustment.srVignettingManualRadiusMonochrome.slNum       = stAdjustment.srVignettingManualRadiusMonochrome.slNum;
            clAdjustment.srVignettingManualRadiusMonochrome.slDen       = stAdjustment.srVignettingManualRadiusMonochrome.slDen;
            clAdjustment.srVignettingManualAmountMonochrome.slNum       = stAdjustment.srVignettingManualAmountMonochrome.slNum;
            clAdjustment.srVignettingManualAmountMonochrome.slDen       = stAdjustment.srVignettingManualAmountMonochrome.slDen;
            // The distortion profile switches for color and monochrome convert on their own, so
            // the two sides can differ.
            clAdjustment.bDistortionProfileSwitchColor                  = (stAdjustment.bDistortionProfileSwitchColor==1)? true : false;
            clAdjustment.srDistortionProfileControlColor.slNum          = stAdjustment.srDistortionProfileControlColor.slNum;
            clAdjustment.srDistortionProfileControlColor.slDen          = stAdjustment.srDistortionProfileControlColor.slDen;
            clAdjustment.bDistortionProfileSwitchMonochrome             = (stAdjustment.bDistortionProfileSwitchMonochrome==1)? true : false;
            clAdjustment.srDistortionProfileControlMonochrome.slNum     = stAdjustment.srDistortionProfileControlMonochrome.slNum;
            clAdjustment.srDistortionProfileControlMonochrome.slDen     = stAdjustment.srDistortionProfileControlMonochrome.slDen;
            // The diffraction switches follow the same rule, one for color and one for monochrome.
            clAdjustment.bDiffractionSwitchColor                        = (stAdjustment.bDiffractionSwitchColor==1)? true : false;
            clAdjustment.bDiffractionSwitchMonochrome                   = (stAdjustment.bDiffractionSwitchMonochrome==1)? true : false;
            // The tone curve editor string enums and point lists are assigned directly. The point
            // lists are p members, moved with no conversion.
            clAdjustment.eToneCurveEditorStringColor                    = stAdjustment.eToneCurveEditorStringColor;
            clAdjustment.pToneCurveEditorPointsColor                    = stAdjustment.pToneCurveEditorPointsColor;
            clAdjustment.eToneurveEditorStringMonochrome                = stAdjustment.eToneurveEditorStringMonochrome;
            clAdjustment.pToneCurveEditorPointsMonochrome               = stAdjustment.pToneCurveEditorPointsMonochrome;
            // Although there are no parentheses, == binds tighter than ?:, so these lines apply
            // the same 1-only rule as the bracketed forms above.
            clAdjustment.bDistortionAllowedOFF                          = stAdjustment.bDistortionAllowedOFF == 1? true : false;
            clAdjustment.bColorAberrationAllowedOFF                     = stAdjustment.bColorAberrationAllowedOFF == 1? true : false;
            clAdjustment.bDistCorrectionEffect                          = stAdjustment.bDistCorrectionEffect == 1? true : false;
            clAdjustment.bCACorrectionEffect                            = stAdjustment.bCACorrectionEffect == 1? true : false;
            clAdjustment.bVignettingCorrectionEffect                    = stAdjustment.bVignettingCorrectionEffect == 1? true : false;
            // srBrightnessValue is copied as a numerator and denominator pair.
            clAdjustment.srBrightnessValue.slNum                        = stAdjustment.srBrightnessValue.slNum;
            clAdjustment.srBrightnessValue.slDen                        = stAdjustment.srBrightnessValue.slDen;
            // Each data member is copied next to its offset, so the class ends with the maker note
            // data and its offset, and the raw IFD data and its offset, exactly as the struct
            // paired them.
            clAdjustment.pMakerNoteData                                 = stAdjustment.pMakerNoteData;
            clAdjustment.uiMakerNoteOffset                              = stAdjustment.uiMakerNoteOffset;
            clAdjustment.pRawIFDData                                    = stAdjustment.pRawIFDData;
            clAdjustment.uiRawIFDOffset                                 = stAdjustment.uiRawIFDOffset;
            clAdjustment.pToneCurveEditorHistogramMonochrome            = stAdjustment.pToneCurveEditorHistogramMonochrome;
            // This is the last member copied. Any class member not named in this method keeps the
            // value it had before the call.
            clAdjustment.eDuoTonePreset                                 = stAdjustment.eDuoTonePreset;

            return;
        }

        /// <summary>
        /// Translate "ClassAdjustmentParameters" to StructAdjustmentParameters
        /// </summary>
        /// <param name="clAdjustment">Class of adjustment parameter</param>
        /// <param name="stAdjustment">Structure of adjustment parameter</param>
        static public void AdjustmentParametersClassDataToStructData(ref StructAdjustmentParameters stAdjustment, ClassAdjustmentParameters clAdjustment)
        {
            // stAdjustment comes by ref, so each assignment writes the caller's own variable,
            // while clAdjustment is only read. A null clAdjustment throws NullReferenceException
            // on this first read, before any struct member is written. The count is taken from
            // usNumberOfFields, not from the usNumberOfFieldsInner member that SetNumberOfFields
            // fills.
            stAdjustment.usNumberOfFields                                   = clAdjustment.usNumberOfFields;
            // The six presence words are written whole, so the struct receives every set bit,
            // including bits outside the ranges.
            stAdjustment.ulFieldPresents0                                   = clAdjustment.ulFieldPresents0;
            stAdjustment.ulFieldPresents1                                   = clAdjustment.ulFieldPresents1;
            stAdjustment.ulFieldPresents2                                   = clAdjustment.ulFieldPresents2;
            stAdjustment.ulFieldPresents3                                   = clAdjustment.ulFieldPresents3;
            stAdjustment.ulFieldPresents4                                   = clAdjustment.ulFieldPresents4;
            stAdjustment.ulFieldPresents5                                   = clAdjustment.ulFieldPresents5;
            // Size, rotation, model, version and the camera data are copied back as plain values.
            stAdjustment.usWidth                                            = clAdjustment.usWidth;
            stAdjustment.usHeight                                           = clAdjustment.usHeight;
            stAdjustment.eRotate                                            = clAdjustment.eRotate;
            stAdjustment.eSensorModel                                       = clAdjustment.eSensorModel;
            stAdjustment.eProcessVersion                                    = clAdjustment.eProcessVersion;
            stAdjustment.pCamfileData                                       = clAdjustment.pCamfileData;
            stAdjustment.ulIsoSpeed                                         = clAdjustment.ulIsoSpeed;
            // The rational pairs go back as their two parts, unreduced and unchecked, mirroring
            // the other direction.
            stAdjustment.urFocalLength.ulNum                                = clAdjustment.urFocalLength.ulNum;
            stAdjustment.urFocalLength.ulDen                                = clAdjustment.urFocalLength.ulDen;
            stAdjustment.urFNumber.ulNum                                    = clAdjustment.urFNumber.ulNum;
            stAdjustment.urFNumber.ulDen                                    = clAdjustment.urFNumber.ulDen;
            stAdjustment.urShutterSpeed.ulNum                               = clAdjustment.urShutterSpeed.ulNum;
            stAdjustment.urShutterSpeed.ulDen                               = clAdjustment.urShutterSpeed.ulDen;
            stAdjustment.urObjectDistance.ulNum                             = clAdjustment.urObjectDistance.ulNum;
            stAdjustment.urObjectDistance.ulDen                             = clAdjustment.urObjectDistance.ulDen;
            stAdjustment.srExposureCamera.slNum                             = clAdjustment.srExposureCamera.slNum;
            stAdjustment.srExposureCamera.slDen                             = clAdjustment.srExposureCamera.slDen;

            // The bool becomes exactly 1 or 0, so a struct value of 2 read earlier is written back
            // as 0.
            if (clAdjustment.bFlash)
            {
              stAdjustment.usFlash                                          = 1;
            }
            else
            {
              stAdjustment.usFlash                                          = 0;
            }
            
            // The lens profile data and process mode go back unchanged.
            stAdjustment.pLensProfileData                                   = clAdjustment.pLensProfileData;
            stAdjustment.eProcessMode                                       = clAdjustment.eProcessMode;
            // The Color and Monochrome adjustment groups go back as rational pairs, in the same
            // grouping as the other direction.
            stAdjustment.srExposureColor.slNum                              = clAdjustment.srExposureColor.slNum;
            stAdjustment.srExposureColor.slDen                              = clAdjustment.srExposureColor.slDen;
            stAdjustment.srContrastColor.slNum                              = clAdjustment.srContrastColor.slNum;
            stAdjustment.srContrastColor.slDen                              = clAdjustment.srContrastColor.slDen;
            stAdjustment.srShadowColor.slNum                                = clAdjustment.srShadowColor.slNum;
            stAdjustment.srShadowColor.slDen                                = clAdjustment.srShadowColor.slDen;
            stAdjustment.srHighlightColor.slNum                             = clAdjustment.srHighlightColor.slNum;
            stAdjustment.srHighlightColor.slDen                             = clAdjustment.srHighlightColor.slDen;
            stAdjustment.srSaturationColor.slNum                            = clAdjustment.srSaturationColor.slNum;
            stAdjustment.srSaturationColor.slDen                            = clAdjustment.srSaturationColor.slDen;
            stAdjustment.srSharpnessColor.slNum                             = clAdjustment.srSharpnessColor.slNum;
            stAdjustment.srSharpnessColor.slDen                             = clAdjustment.srSharpnessColor.slDen;
            stAdjustment.srX3FillLightColor.slNum                           = clAdjustment.srX3FillLightColor.slNum;
            stAdjustment.srX3FillLightColor.slDen                           = clAdjustment.srX3FillLightColor.slDen;
            stAdjustment.srExposureMonochrome.slNum                         = clAdjustment.srExposureMonochrome.slNum;
            stAdjustment.srExposureMonochrome.slDen                         = clAdjustment.srExposureMonochrome.slDen;
            stAdjustment.srContrastMonochrome.slNum                         = clAdjustment.srContrastMonochrome.slNum;
            stAdjustment.srContrastMonochrome.slDen                         = clAdjustment.srContrastMonochrome.slDen;
            stAdjustment.srShadowMonochrome.slNum                           = clAdjustment.srShadowMonochrome.slNum;
            stAdjustment.srShadowMonochrome.slDen                           = clAdjustment.srShadowMonochrome.slDen;
            stAdjustment.srHighlightMonochrome.slNum                        = clAdjustment.srHighlightMonochrome.slNum;
            stAdjustment.srHighlightMonochrome.slDen                        = clAdjustment.srHighlightMonochrome.slDen;
            stAdjustment.srSharpnessMonochrome.slNum                        = clAdjustment.srSharpnessMonochrome.slNum;
            stAdjustment.srSharpnessMonochrome.slDen                        = clAdjustment.srSharpnessMonochrome.slDen;
            stAdjustment.srX3FillLightMonochrome.slNum                      = clAdjustment.srX3FillLightMonochrome.slNum;
            stAdjustment.srX3FillLightMonochrome.slDen                      = clAdjustment.srX3FillLightMonochrome.slDen;
            stAdjustment.srHighlightCorrection.slNum                        = clAdjustment.srHighlightCorrection.slNum;
            stAdjustment.srHighlightCorrection.slDen                        = clAdjustment.srHighlightCorrection.slDen;
            // The color adjust channels and the white balance and color mode enums are written
            // back unchanged.
            stAdjustment.usColorAdjustRed                                   = clAdjustment.usColorAdjustRed;
            stAdjustment.usColorAdjustGreen                                 = clAdjustment.usColorAdjustGreen;
            stAdjustment.usColorAdjustBlue                                  = clAdjustment.usColorAdjustBlue;
            stAdjustment.eWhiteBalancePreset                                = clAdjustment.eWhiteBalancePreset;
            stAdjustment.eColorMode                                         = clAdjustment.eColorMode;
            // The noise, aberration and defringe values go back as pairs or single values,
            // matching how they were read in.
            stAdjustment.srChromaNoiseColor.slNum                           = clAdjustment.srChromaNoiseColor.slNum;
            stAdjustment.srChromaNoiseColor.slDen                           = clAdjustment.srChromaNoiseColor.slDen;
            stAdjustment.srLumaNoiseColor.slNum                             = clAdjustment.srLumaNoiseColor.slNum;
            stAdjustment.srLumaNoiseColor.slDen                             = clAdjustment.srLumaNoiseColor.slDen;
            stAdjustment.srBandingNoiseColor.slNum                          = clAdjustment.srBandingNoiseColor.slNum;
            stAdjustment.srBandingNoiseColor.slDen                          = clAdjustment.srBandingNoiseColor.slDen;
            stAdjustment.srLumaNoiseMonochrome.slNum                        = clAdjustment.srLumaNoiseMonochrome.slNum;
            stAdjustment.srLumaNoiseMonochrome.slDen                        = clAdjustment.srLumaNoiseMonochrome.slDen;
            stAdjustment.srBandingNoiseMonochrome.slNum                     = clAdjustment.srBandingNoiseMonochrome.slNum;
            stAdjustment.srBandingNoiseMonochrome.slDen                     = clAdjustment.srBandingNoiseMonochrome.slDen;
            stAdjustment.eColorAberrationSwitch                             = clAdjustment.eColorAberrationSwitch;
            stAdjustment.srColorAberrationProfile.slNum                     = clAdjustment.srColorAberrationProfile.slNum;
            stAdjustment.srColorAberrationProfile.slDen                     = clAdjustment.srColorAberrationProfile.slDen;
            stAdjustment.srColorAberrationRed.slNum                         = clAdjustment.srColorAberrationRed.slNum;
            stAdjustment.srColorAberrationRed.slDen                         = clAdjustment.srColorAberrationRed.slDen;
            stAdjustment.srColorAberrationBlue.slNum                        = clAdjustment.srColorAberrationBlue.slNum;
            stAdjustment.srColorAberrationBlue.slDen                        = clAdjustment.srColorAberrationBlue.slDen;
            stAdjustment.eDefringeSwitch                                    = clAdjustment.eDefringeSwitch;
            stAdjustment.ssDefringeGreenHue                                 = clAdjustment.ssDefringeGreenHue;
            stAdjustment.srDefringeGreenRange.slNum                         = clAdjustment.srDefringeGreenRange.slNum;
            stAdjustment.srDefringeGreenRange.slDen                         = clAdjustment.srDefringeGreenRange.slDen;
            stAdjustment.srDefringeGreenFuzziness.slNum                     = clAdjustment.srDefringeGreenFuzziness.slNum;
            stAdjustment.srDefringeGreenFuzziness.slDen                     = clAdjustment.srDefringeGreenFuzziness.slDen;
            stAdjustment.ssDefringeMagentaHue                               = clAdjustment.ssDefringeMagentaHue;
            stAdjustment.srDefringeMagentaRange.slNum                       = clAdjustment.srDefringeMagentaRange.slNum;
            stAdjustment.srDefringeMagentaRange.slDen                       = clAdjustment.srDefringeMagentaRange.slDen;
            stAdjustment.srDefringeMagentaFuzziness.slNum                   = clAdjustment.srDefringeMagentaFuzziness.slNum;
            stAdjustment.srDefringeMagentaFuzziness.slDen                   = clAdjustment.srDefringeMagentaFuzziness.slDen;
            // The color mixing channels go back as plain numbers.
            stAdjustment.usColorMixingRed                                   = clAdjustment.usColorMixingRed;
            stAdjustment.usColorMixingGreen                                 = clAdjustment.usColorMixingGreen;
            stAdjustment.usColorMixingBlue                                  = clAdjustment.usColorMixingBlue;
            
            // The film grain switch becomes 1 or 0. Size and roughness are written whatever its
            // state.
            if (clAdjustment.bFilmGrainSwitch)
            {
              stAdjustment.usFilmGrainSwitch                                = 1;
            }
            else
            {
              stAdjustment.usFilmGrainSwitch                                = 0;   
            }
            
            stAdjustment.srFilmGrainSize.slNum                              = clAdjustment.srFilmGrainSize.slNum;
            stAdjustment.srFilmGrainSize.slDen                              = clAdjustment.srFilmGrainSize.slDen;

            stAdjustment.srFilmGrainRoughness.slNum                         = clAdjustment.srFilmGrainRoughness.slNum;
            stAdjustment.srFilmGrainRoughness.slDen                         = clAdjustment.srFilmGrainRoughness.slDen;
            
            // The vignetting effect switch becomes 1 or 0, using the same if/else form as the
            // flash and film grain switches.
            if (clAdjustment.bVignettingEffectSwitch)
            {
              stAdjustment.usVignettingEffectSwitch                         = 1;
            }
            else
            {
              stAdjustment.usVignettingEffectSwitch                         = 0;
            }
            
            stAdjustment.srVignettingEffectMidpoint.slNum                   = clAdjustment.srVignettingEffectMidpoint.slNum;
            stAdjustment.srVignettingEffectMidpoint.slDen                   = clAdjustment.srVignettingEffectMidpoint.slDen;
            stAdjustment.srVignettingEffectAmount.slNum                     = clAdjustment.srVignettingEffectAmount.slNum;
            stAdjustment.srVignettingEffectAmount.slDen                     = clAdjustment.srVignettingEffectAmount.slDen;
            // The monochrome tone channels, image size and color space go back unchanged.
            stAdjustment.usMonochromeToneRed                                = clAdjustment.usMonochromeToneRed;
            stAdjustment.usMonochromeToneGreen                              = clAdjustment.usMonochromeToneGreen;
            stAdjustment.usMonochromeToneBlue                               = clAdjustment.usMonochromeToneBlue;
            stAdjustment.eImageSize                                         = clAdjustment.eImageSize;
            stAdjustment.eColorSpace                                        = clAdjustment.eColorSpace;
            stAdjustment.srFlashExposure.slNum                              = clAdjustment.srFlashExposure.slNum;
            stAdjustment.srFlashExposure.slDen                              = clAdjustment.srFlashExposure.slDen;
            stAdjustment.pImageUniqueID                                     = clAdjustment.pImageUniqueID;
            // The reverse pairing of differently named members: the class's eImageData fills the
            // struct's eImageDataType.
            stAdjustment.eImageDataType                                     = clAdjustment.eImageData;
            stAdjustment.usWindowID                                         = clAdjustment.usWindowID;
            stAdjustment.srWhiteBalanceTemperature.slNum                    = clAdjustment.srWhiteBalanceTemperature.slNum;
            stAdjustment.srWhiteBalanceTemperature.slDen                    = clAdjustment.srWhiteBalanceTemperature.slDen;
            // The trimming edges go back as plain numbers.
            stAdjustment.usTrimmingLeft                                     = clAdjustment.usTrimmingLeft;
            stAdjustment.usTrimmingTop                                      = clAdjustment.usTrimmingTop;
            stAdjustment.usTrimmingRight                                    = clAdjustment.usTrimmingRight;
            stAdjustment.usTrimmingBottom                                   = clAdjustment.usTrimmingBottom;
            // A conditional between the int constants 1 and 0 has type int, and C# has no implicit
            // conversion from a non-constant int to ushort, so the cast is needed; true gives 1
            // and false gives 0.
            stAdjustment.usColorHPCorrectionSwitch                          = (ushort)(clAdjustment.bColorHPCorrectionSwitch==true ? 1 : 0);
            stAdjustment.srColorHPCorrectionLevel.slNum                     = clAdjustment.srColorHPCorrectionLevel.slNum;
            stAdjustment.srColorHPCorrectionLevel.slDen                     = clAdjustment.srColorHPCorrectionLevel.slDen;
            stAdjustment.usMonochromeHPCorrectionSwitch                     = (ushort)(clAdjustment.bMonochromeHPCorrectionSwitch==true ? 1 : 0);
            stAdjustment.srMonochromeHPCorrectionLevel.slNum                = clAdjustment.srMonochromeHPCorrectionLevel.slNum;
            stAdjustment.srMonochromeHPCorrectionLevel.slDen                = clAdjustment.srMonochromeHPCorrectionLevel.slDen;
            // Bracket, burst, descriptor enums and exposure rationals are written back unchanged.
            stAdjustment.usBracket                                          = clAdjustment.usBracket;
            stAdjustment.usBurst                                            = clAdjustment.usBurst;
            stAdjustment.eWB_Desc                                           = clAdjustment.eWB_Desc;
            stAdjustment.eCM_Desc                                           = clAdjustment.eCM_Desc;
            stAdjustment.srExpnet.slNum                                     = clAdjustment.srExpnet.slNum;
            stAdjustment.srExpnet.slDen                                     = clAdjustment.srExpnet.slDen;
            stAdjustment.srExptime.slNum                                    = clAdjustment.srExptime.slNum;
            stAdjustment.srExptime.slDen                                    = clAdjustment.srExptime.slDen;
            stAdjustment.eFocus                                             = clAdjustment.eFocus;
            stAdjustment.eBinningSetting                                    = clAdjustment.eBinningSetting;
            // The residual values go back as pairs. The GC removal, cropping and preview size
            // numbers go back as they are.
            stAdjustment.srResidualColor.slNum                              = clAdjustment.srResidualColor.slNum;
            stAdjustment.srResidualColor.slDen                              = clAdjustment.srResidualColor.slDen;
            stAdjustment.srResidualMonochrome.slNum                         = clAdjustment.srResidualMonochrome.slNum;
            stAdjustment.srResidualMonochrome.slDen                         = clAdjustment.srResidualMonochrome.slDen;
            stAdjustment.usGCRemovalColor                                   = clAdjustment.usGCRemovalColor;
            stAdjustment.usDCCroppingRaw                                    = clAdjustment.usDCCroppingRaw;
            stAdjustment.usPreviewRawWidth                                  = clAdjustment.usPreviewRawWidth;
            stAdjustment.usPreviewRawHeight                                 = clAdjustment.usPreviewRawHeight;
            // The enum is cast back to ushort, so whatever number it holds, named or not, reaches
            // the struct.
            stAdjustment.eAspectRatio                                       = (ushort)clAdjustment.eAspectRatio;
            stAdjustment.eMonochromeTonePreset                              = clAdjustment.eMonochromeTonePreset;
            // The same int-to-ushort cast turns bGPUProcessing into 1 or 0.
            stAdjustment.usGPUProcessing                                    = (ushort)(clAdjustment.bGPUProcessing==true ? 1 : 0);
            // stSavedGPUCard goes back as one value, and the file name and histogram as they are.
            stAdjustment.stSavedGPUCard                                     = clAdjustment.stSavedGPUCard;
            stAdjustment.pPreliminaryFilename                               = clAdjustment.pPreliminaryFilename;
            stAdjustment.pToneCurveEditorHistogram                          = clAdjustment.pToneCurveEditorHistogram;
            // The display ratio and the tone curve pairs go back unreduced.
            stAdjustment.srDisplayRatio.slNum                               = clAdjustment.srDisplayRatio.slNum;
            stAdjustment.srDisplayRatio.slDen                               = clAdjustment.srDisplayRatio.slDen;
            stAdjustment.srToneCurveEditorHighlightMonochrome.slNum         = clAdjustment.srToneCurveEditorHighlightMonochrome.slNum;
            stAdjustment.srToneCurveEditorHighlightMonochrome.slDen         = clAdjustment.srToneCurveEditorHighlightMonochrome.slDen;
            stAdjustment.srShadowCurve.slNum                                = clAdjustment.srShadowCurve.slNum;
            stAdjustment.srShadowCurve.slDen                                = clAdjustment.srShadowCurve.slDen;
            stAdjustment.srDarkCurve.slNum                                  = clAdjustment.srDarkCurve.slNum;
            stAdjustment.srDarkCurve.slDen                                  = clAdjustment.srDarkCurve.slDen;
            stAdjustment.srLightCurve.slNum                                 = clAdjustment.srLightCurve.slNum;
            stAdjustment.srLightCurve.slDen                                 = clAdjustment.srLightCurve.slDen;
            stAdjustment.srHighlightCurve.slNum                             = clAdjustment.srHighlightCurve.slNum;
            stAdjustment.srHighlightCurve.slDen                             = clAdjustment.srHighlightCurve.slDen;
            stAdjustment.srToneCurveEditorLightMonochrome.slNum             = clAdjustment.srToneCurveEditorLightMonochrome.slNum;
            stAdjustment.srToneCurveEditorLightMonochrome.slDen             = clAdjustment.srToneCurveEditorLightMonochrome.slDen;
            stAdjustment.srToneCurveEditorDarkMonochrome.slNum              = clAdjustment.srToneCurveEditorDarkMonochrome.slNum;
            stAdjustment.srToneCurveEditorDarkMonochrome.slDen              = clAdjustment.srToneCurveEditorDarkMonochrome.slDen;
            // The zoom rectangle edges and the first range slider go back as plain numbers.
            stAdjustment.usZoomLeft                                         = clAdjustment.usZoomLeft;
            stAdjustment.usZoomTop                                          = clAdjustment.usZoomTop;
            stAdjustment.usZoomRight                                        = clAdjustment.usZoomRight;
            stAdjustment.usZoomBottom                                       = clAdjustment.usZoomBottom;
            stAdjustment.usToneCurveEditorRangeSlider1st                    = clAdjustment.usToneCurveEditorRangeSlider1st;
            // Here the int result of the conditional is narrowed to byte, and C# requires that
            // cast explicitly; the value written is 1 or 0.
            stAdjustment.bAutoProcess                                       = (byte)(clAdjustment.bAutoProcess==true ? 1 : 0);
            stAdjustment.bShadingCorrectionSwitchColor                      = (byte)(clAdjustment.bShadingCorrectionSwitchColor==true ? 1 : 0);
            stAdjustment.bShadingCorrectionSwitchMonochrome                 = (byte)(clAdjustment.bShadingCorrectionSwitchMonochrome == true ? 1 : 0);
            // The shading correction amounts go back as pairs, whatever the switches above hold.
            stAdjustment.srShadingCorrectionRedColor.slNum                  = clAdjustment.srShadingCorrectionRedColor.slNum;
            stAdjustment.srShadingCorrectionRedColor.slDen                  = clAdjustment.srShadingCorrectionRedColor.slDen;
            stAdjustment.srShadingCorrectionBlueColor.slNum                 = clAdjustment.srShadingCorrectionBlueColor.slNum;
            stAdjustment.srShadingCorrectionBlueColor.slDen                 = clAdjustment.srShadingCorrectionBlueColor.slDen;
            stAdjustment.srShadingCorrectionRedMonochrome.slNum             = clAdjustment.srShadingCorrectionRedMonochrome.slNum;
            stAdjustment.srShadingCorrectionRedMonochrome.slDen             = clAdjustment.srShadingCorrectionRedMonochrome.slDen;
            stAdjustment.srShadingCorrectionBlueMonochrome.slNum            = clAdjustment.srShadingCorrectionBlueMonochrome.slNum;
            stAdjustment.srShadingCorrectionBlueMonochrome.slDen            = clAdjustment.srShadingCorrectionBlueMonochrome.slDen;
            stAdjustment.srToneCurveEditorShadowMonochrome.slNum            = clAdjustment.srToneCurveEditorShadowMonochrome.slNum;
            stAdjustment.srToneCurveEditorShadowMonochrome.slDen            = clAdjustment.srToneCurveEditorShadowMonochrome.slDen;
            // The remaining range sliders, the tone control number and the display zoom edges are
            // written back unchanged.
            stAdjustment.usToneCurveEditorRangeSlider2nd                    = clAdjustment.usToneCurveEditorRangeSlider2nd;
            stAdjustment.usToneCurveEditorRangeSlider3rd                    = clAdjustment.usToneCurveEditorRangeSlider3rd;
            stAdjustment.usToneCurveEditorRangeSlider4th                    = clAdjustment.usToneCurveEditorRangeSlider4th;
            stAdjustment.usToneCurveEditorRangeSlider5th                    = clAdjustment.usToneCurveEditorRangeSlider5th;
            stAdjustment.usInCameraToneControl                              = clAdjustment.usInCameraToneControl;
            stAdjustment.usZoomDisplayLeft                                  = clAdjustment.usZoomDisplayLeft;
            stAdjustment.usZoomDisplayTop                                   = clAdjustment.usZoomDisplayTop;
            stAdjustment.usZoomDisplayRight                                 = clAdjustment.usZoomDisplayRight;
            stAdjustment.usZoomDisplayBottom                                = clAdjustment.usZoomDisplayBottom;
            // The five monochrome range slider positions go back with no order check, as they came
            // in.
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome          = clAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome          = clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome          = clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome          = clAdjustment.usToneCurveEditorRangeSlider4thMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome          = clAdjustment.usToneCurveEditorRangeSlider5thMonochrome;
            // The effect sliders and the aberration control go back as rational pairs.
            stAdjustment.srColorModeEffectSlider.slNum                      = clAdjustment.srColorModeEffectSlider.slNum;
            stAdjustment.srColorModeEffectSlider.slDen                      = clAdjustment.srColorModeEffectSlider.slDen;
            stAdjustment.srMonochromeToneEffectSlider.slNum                 = clAdjustment.srMonochromeToneEffectSlider.slNum;
            stAdjustment.srMonochromeToneEffectSlider.slDen                 = clAdjustment.srMonochromeToneEffectSlider.slDen;
            stAdjustment.srColorAberrationControl.slNum                     = clAdjustment.srColorAberrationControl.slNum;
            stAdjustment.srColorAberrationControl.slDen                     = clAdjustment.srColorAberrationControl.slDen;
            // The vignetting profile switches take the ushort cast form and become 1 or 0; the
            // manual radius and amount go back as pairs.
            stAdjustment.bVignettingProfileSwitchColor                      = (ushort)(clAdjustment.bVignettingProfileSwitchColor==true ? 1 : 0);
            stAdjustment.srVignettingManualRadiusColor.slNum                = clAdjustment.srVignettingManualRadiusColor.slNum;
            stAdjustment.srVignettingManualRadiusColor.slDen                = clAdjustment.srVignettingManualRadiusColor.slDen;
            stAdjustment.srVignettingManualAmountColor.slNum                = clAdjustment.srVignettingManualAmountColor.slNum;
            stAdjustment.srVignettingManualAmountColor.slDen                = clAdjustment.srVignettingManualAmountColor.slDen;
            stAdjustment.bVignettingProfileSwitchMonochrome                 = (ushort)(clAdjustment.bVignettingProfileSwitchMonochrome==true ? 1 : 0);
            stAdjustment.srVignettingManualRadiusMonochrome.slNum           = clAdjustment.srVignettingManualRadiusMonochrome.slNum;
            stAdjustment.srVignettingManualRadiusMonochrome.slDen           = clAdjustment.srVignettingManualRadiusMonochrome.slDen;
            stAdjustment.srVignettingManualAmountMonochrome.slNum           = clAdjustment.srVignettingManualAmountMonochrome.slNum;
            stAdjustment.srVignettingManualAmountMonochrome.slDen           = clAdjustment.srVignettingManualAmountMonochrome.slDen;
            // The distortion profile switches become 1 or 0 independently for color and
            // monochrome, and their control values go back as pairs.
            stAdjustment.bDistortionProfileSwitchColor                      = (ushort)(clAdjustment.bDistortionProfileSwitchColor==true ? 1 : 0);
            stAdjustment.srDistortionProfileControlColor.slNum              = clAdjustment.srDistortionProfileControlColor.slNum;
            stAdjustment.srDistortionProfileControlColor.slDen              = clAdjustment.srDistortionProfileControlColor.slDen;
            stAdjustment.bDistortionProfileSwitchMonochrome                 = (ushort)(clAdjustment.bDistortionProfileSwitchMonochrome==true ? 1 : 0);
            stAdjustment.srDistortionProfileControlMonochrome.slNum         = clAdjustment.srDistortionProfileControlMonochrome.slNum;
            stAdjustment.srDistortionProfileControlMonochrome.slDen         = clAdjustment.srDistortionProfileControlMonochrome.slDen;
            // The diffraction switches use the byte cast form, giving 1 or 0.
            stAdjustment.bDiffractionSwitchColor                            = (byte)(clAdjustment.bDiffractionSwitchColor==true ? 1 : 0);
            stAdjustment.bDiffractionSwitchMonochrome                       = (byte)(clAdjustment.bDiffractionSwitchMonochrome==true ? 1 : 0);
            // The tone curve strings and point lists go back directly, without conversion.
            stAdjustment.eToneCurveEditorStringColor                        = clAdjustment.eToneCurveEditorStringColor;
            stAdjustment.pToneCurveEditorPointsColor                        = clAdjustment.pToneCurveEditorPointsColor;
            stAdjustment.eToneurveEditorStringMonochrome                    = clAdjustment.eToneurveEditorStringMonochrome;
            stAdjustment.pToneCurveEditorPointsMonochrome                   = clAdjustment.pToneCurveEditorPointsMonochrome;
            // The allowed-off and correction-effect flags each become 1 or 0 through a byte cast.
            stAdjustment.bDistortionAllowedOFF                              = (byte)(clAdjustment.bDistortionAllowedOFF==true ? 1 : 0);
            stAdjustment.bColorAberrationAllowedOFF                         = (byte)(clAdjustment.bColorAberrationAllowedOFF==true ? 1 : 0);
            stAdjustment.bDistCorrectionEffect                              = (byte)(clAdjustment.bDistCorrectionEffect==true? 1 : 0);
            stAdjustment.bCACorrectionEffect                                = (byte)(clAdjustment.bCACorrectionEffect==true ? 1 : 0);
            stAdjustment.bVignettingCorrectionEffect                        = (byte)(clAdjustment.bVignettingCorrectionEffect==true ? 1 : 0);
            // The brightness value goes back as a pair. The maker note and raw IFD data go back
            // next to their offsets.
            stAdjustment.srBrightnessValue.slNum                            = clAdjustment.srBrightnessValue.slNum;
            stAdjustment.srBrightnessValue.slDen                            = clAdjustment.srBrightnessValue.slDen;
            stAdjustment.pMakerNoteData                                     = clAdjustment.pMakerNoteData;
            stAdjustment.uiMakerNoteOffset                                  = clAdjustment.uiMakerNoteOffset;
            stAdjustment.pRawIFDData                                        = clAdjustment.pRawIFDData;
            stAdjustment.uiRawIFDOffset                                     = clAdjustment.uiRawIFDOffset;
            stAdjustment.pToneCurveEditorHistogramMonochrome                = clAdjustment.pToneCurveEditorHistogramMonochrome;
            // This is the last member written. After a struct-to-class-to-struct round trip, every
            // member both methods name comes back unchanged, except that flags other than 1 return
            // as 0 and the field count is taken from the class.
            stAdjustment.eDuoTonePreset                                     = clAdjustment.eDuoTonePreset;

            return;
        }
        #endregion
    }
}
