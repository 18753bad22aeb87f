/*
 * Keeps one presence bit per adjustment parameter number across six mask words, and copies a full
 * adjustment parameter set between its class and struct forms. SetFieldPresents and
 * ReSetFieldPresents pick the word whose number range holds the parameter and set or clear its
 * bit. IsFieldPresents tests that bit, IsFieldPresentsOrg tests it in six separate Org words, and
 * SetNumberOfFields counts the set bits into usNumberOfFieldsInner. The two conversion methods
 * copy member by member in opposite directions, turning 0/1 switches into booleans and back. The
 * stored count is current only after SetNumberOfFields has run following the last change to the
 * masks.
 */
using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.CodeDom;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Holds no data of its own: every method is static, reads the range constants, and otherwise
    /// touches only the parameter objects passed to it, so calls on different parameter objects do
    /// not affect each other.
    /// </summary>
    public class SetAdjustmentParameters
    {
        /// <summary>
        /// Creating an instance is never needed to use the methods, because every method is static;
        /// the constructor sets nothing.
        /// </summary>
        public SetAdjustmentParameters()
        {
        }

        ~SetAdjustmentParameters()
        {
        }

        //========================================
        // void SetFieldPresents(ClassAdjustmentParameters clAdjustment, int iFieldPresentsNo)

        //    説 明 : フィールドプレゼント初期化用
        //========================================
        public static void SetFieldPresents(ClassAdjustmentParameters clAdjustment, int iFieldPresentsNo)
        {
            // Each range check tests the number against the inclusive start and end bounds of one
            // mask word, and the word whose bounds contain it gets the bit. The bit is the number
            // shifted into a 32-bit value, and C# uses only the low five bits of a 32-bit shift
            // count, so a number of 37 sets bit 5 of whichever word claims 37, just as 5 does.
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents0SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents0EBit))
            {
                // OR-ing in the bit leaves every other parameter's bit alone and makes the call
                // idempotent: setting a parameter that is already present changes nothing, so
                // duplicate calls have no further effect.
                clAdjustment.ulFieldPresents0 |= (1u << iFieldPresentsNo);
                // Returning as soon as one range matches means the first matching range decides
                // the word; if two ranges were made to overlap, only the earlier word would
                // receive the bit.
                return;
            }
            // Reached only when the number lies outside the first range; the same test repeats for
            // words 1 to 5, each with its own start and end constants.
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents1SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents1EBit))
            {
                clAdjustment.ulFieldPresents1 |= (1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents2SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents2EBit))
            {
                clAdjustment.ulFieldPresents2 |= (1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents3SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents3EBit))
            {
                clAdjustment.ulFieldPresents3 |= (1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents4SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents4EBit))
            {
                clAdjustment.ulFieldPresents4 |= (1u << iFieldPresentsNo);
                return;
            }
            // The last range needs no return because nothing follows it. A number that falls in
            // none of the six ranges leaves all words unchanged and raises no error, so an
            // unsupported number passes silently.
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents5SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents5EBit))
            {
                clAdjustment.ulFieldPresents5 |= (1u << iFieldPresentsNo);
            }
        }

        //========================================
        // ReSetFieldPresents(ADJUSTMENT_PARAMETERS* pAdjustment, int iFieldPresentsNo)
        //========================================
        public static void ReSetFieldPresents(ClassAdjustmentParameters clAdjustment, Dortanex.PhotoPro.Common.EAdjustmentParameters eFieldPresentsNo)
        {
            // Unlike SetFieldPresents, this takes the parameter as an enum and uses its underlying
            // integer as the bit number, so the enum values have to line up with the range
            // constants. An enum value with no named member still converts and is handled like any
            // other number.
            var iFieldPresentsNo = (int)eFieldPresentsNo;
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents0SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents0EBit))
            {
                // AND-ing with the complement of the bit clears that one bit and keeps the rest;
                // clearing a bit that is already zero changes nothing. With the same five-bit
                // shift rule, clearing 37 clears bit 5 of the word whose range holds 37.
                clAdjustment.ulFieldPresents0 &= ~(1u << iFieldPresentsNo);
                // As in SetFieldPresents, the first range that matches decides the word, and
                // usNumberOfFieldsInner keeps its old value until SetNumberOfFields runs again.
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents1SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents1EBit))
            {
                clAdjustment.ulFieldPresents1 &= ~(1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents2SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents2EBit))
            {
                clAdjustment.ulFieldPresents2 &= ~(1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents3SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents3EBit))
            {
                clAdjustment.ulFieldPresents3 &= ~(1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents4SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents4EBit))
            {
                clAdjustment.ulFieldPresents4 &= ~(1u << iFieldPresentsNo);
                return;
            }
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents5SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents5EBit))
            {
                // A number outside every range falls through all six checks and leaves the masks
                // unchanged.
                clAdjustment.ulFieldPresents5 &= ~(1u << iFieldPresentsNo);
            }
        }
        //========================================
        // SetNumberOfFields(ClassADJUSTMENT_PARAMETERS* pAdjustment)

        //    説 明 : フィールド数算出
        //========================================
        public static void SetNumberOfFields(ClassAdjustmentParameters clAdjustment)
        {
            // The loop index is shared by all six scans and reset by each loop's initializer, so
            // its value after one loop never carries into the next.
            int idx;

            // Starts at zero on every call, so the result is a fresh count rather than an
            // increment of the stored one.
            ushort usFields = 0;

            // Walks every number in the word's inclusive range and tests its bit, so a bit that no
            // number in the range maps to is never counted. Example: if the range were 0 to 31 and
            // ulFieldPresents0 held binary 1011, bits 0, 1 and 3 match and the count becomes 3.
            for (idx = ClassImageProcessingConst.ulFieldPresents0SBit; idx <= ClassImageProcessingConst.ulFieldPresents0EBit; ++idx)
            {
                // Any nonzero masked value means the bit is set. The bit position comes from the
                // number the same way as in SetFieldPresents, so a parameter set there is counted
                // here.
                if ((clAdjustment.ulFieldPresents0 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            // Same scan for the second word, bounded by the second pair of range constants, with
            // each bit position again taken from the low five bits of the number.
            for (idx = ClassImageProcessingConst.ulFieldPresents1SBit; idx <= ClassImageProcessingConst.ulFieldPresents1EBit; ++idx)
            {
                if ((clAdjustment.ulFieldPresents1 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            for (idx = ClassImageProcessingConst.ulFieldPresents2SBit; idx <= ClassImageProcessingConst.ulFieldPresents2EBit; ++idx)
            {
                if ((clAdjustment.ulFieldPresents2 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            for (idx = ClassImageProcessingConst.ulFieldPresents3SBit; idx <= ClassImageProcessingConst.ulFieldPresents3EBit; ++idx)
            {
                if ((clAdjustment.ulFieldPresents3 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            for (idx = ClassImageProcessingConst.ulFieldPresents4SBit; idx <= ClassImageProcessingConst.ulFieldPresents4EBit; ++idx)
            {
                if ((clAdjustment.ulFieldPresents4 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            // Last of the six scans; the total covers every word, and masks with no bits set
            // inside any range give a count of zero.
            for (idx = ClassImageProcessingConst.ulFieldPresents5SBit; idx <= ClassImageProcessingConst.ulFieldPresents5EBit; ++idx)
            {
                if ((clAdjustment.ulFieldPresents5 & (1 << idx)) > 0)
                {
                    usFields += 1;
                }
            }

            // Only usNumberOfFieldsInner is written here, and none of the other methods in this
            // class calls this one. After SetFieldPresents, ReSetFieldPresents or the
            // struct-to-class copy, the stored count stays at its old value until a caller runs
            // this again.
            clAdjustment.usNumberOfFieldsInner = usFields;
        }

        //========================================
        // IsFieldPresents(ADJUSTMENT_PARAMETERS* pAdjustment, int iFieldPresentsNo)
        //========================================
        public static bool IsFieldPresents(ClassAdjustmentParameters clAdjustment, Dortanex.PhotoPro.Common.EAdjustmentParameters eFieldPresentsNo)
        {
            // Reads only the current masks, never the Org words; the enum's integer value chooses
            // both the word and the bit, as in ReSetFieldPresents.
            var iFieldPresentsNo = (int)eFieldPresentsNo;
            // Defaults to false, which is also the answer for a number that no range covers.
            bool bFlag = false;

            // Uses an else-if chain where the setters use early returns; the effect is the same,
            // with the first matching range deciding which word is tested.
            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents0SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents0EBit))
            {
                // Any nonzero masked value counts as present. Example: with ulFieldPresents0
                // holding binary 100 and a number of 2 inside the first range, 1 << 2 is 4, 4 AND
                // 4 is 4, and the flag becomes true.
                if ((clAdjustment.ulFieldPresents0 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents1SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents1EBit))
            {
                if ((clAdjustment.ulFieldPresents1 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents2SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents2EBit))
            {
                if ((clAdjustment.ulFieldPresents2 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents3SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents3EBit))
            {
                if ((clAdjustment.ulFieldPresents3 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents4SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents4EBit))
            {
                if ((clAdjustment.ulFieldPresents4 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents5SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents5EBit))
            {
                if ((clAdjustment.ulFieldPresents5 & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }

            // A single return at the end serves every branch, including the one where no range
            // matched.
            return bFlag;
        }

        //========================================
        // IsFieldPresentsOrg(ADJUSTMENT_PARAMETERS* pAdjustment, int iFieldPresentsNo)
        //========================================
        public static bool IsFieldPresentsOrg(ClassAdjustmentParameters clAdjustment, Dortanex.PhotoPro.Common.EAdjustmentParameters eFieldPresentsNo)
        {
            // Same lookup as IsFieldPresents, but tested against the six Org mask words. No method
            // in this class writes those words, so their contents are set elsewhere.
            var iFieldPresentsNo = (int)eFieldPresentsNo;
            bool bFlag = false;

            if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents0SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents0EBit))
            {
                // Only the Org word is consulted, so a parameter can be present in the current
                // masks and absent here, or the other way round, and each method reports its own
                // set.
                if ((clAdjustment.ulFieldPresents0Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents1SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents1EBit))
            {
                if ((clAdjustment.ulFieldPresents1Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents2SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents2EBit))
            {
                if ((clAdjustment.ulFieldPresents2Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents3SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents3EBit))
            {
                if ((clAdjustment.ulFieldPresents3Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents4SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents4EBit))
            {
                if ((clAdjustment.ulFieldPresents4Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }
            else if ((iFieldPresentsNo >= ClassImageProcessingConst.ulFieldPresents5SBit) && (iFieldPresentsNo <= ClassImageProcessingConst.ulFieldPresents5EBit))
            {
                if ((clAdjustment.ulFieldPresents5Org & (1 << iFieldPresentsNo)) > 0)
                {
                    bFlag = true;
                }
            }

            // Returns false both when the Org bit is clear and when the number is outside every
            // range, so the result alone does not tell those cases apart.
            return bFlag;
        }

        //========================================
        // void AdjustmentParametersStructDataToClassData(ref StructAdjustmentParameters stAdjustment,ClassAdjustmentParameters pAdjustment)

        //    説 明 : ADJUSTMENT_PARAMETERS構造体のデータをクラスに変換する
        //========================================
        public static void AdjustmentParametersStructDataToClassData(ClassAdjustmentParameters clAdjustment, StructAdjustmentParameters stAdjustment)
        {
            // The six mask words are copied as they are, without being checked against the range
            // constants, so bits outside any range also arrive in the class. The struct's
            // usNumberOfFields is not read; SetNumberOfFields is the method here that recomputes
            // the class count from the copied words.
            clAdjustment.ulFieldPresents0 = stAdjustment.ulFieldPresents0;
            clAdjustment.ulFieldPresents1 = stAdjustment.ulFieldPresents1;
            clAdjustment.ulFieldPresents2 = stAdjustment.ulFieldPresents2;
            clAdjustment.ulFieldPresents3 = stAdjustment.ulFieldPresents3;
            clAdjustment.ulFieldPresents4 = stAdjustment.ulFieldPresents4;
            clAdjustment.ulFieldPresents5 = stAdjustment.ulFieldPresents5;

            // Width and height are assigned as they are; nothing here checks them for zero or
            // against the trimming and zoom rectangles copied further down.
            clAdjustment.usWidth = stAdjustment.usWidth;
            clAdjustment.usHeight = stAdjustment.usHeight;

            // Enum members such as rotation, sensor model and process version are assigned
            // directly, so the struct and class need compatible types for each; no range check is
            // made on the value.
            clAdjustment.eRotate = stAdjustment.eRotate;

            clAdjustment.eSensorModel = stAdjustment.eSensorModel;

            clAdjustment.eProcessVersion = stAdjustment.eProcessVersion;

            // Members with a p prefix are assigned directly with no conversion; whether the class
            // and struct then share the same underlying data depends on the member types, which
            // this method does not change.
            clAdjustment.pCamfileData = stAdjustment.pCamfileData;

            clAdjustment.ulIsoSpeed = stAdjustment.ulIsoSpeed;

            // Rational values travel as separate numerator and denominator members and are never
            // divided here, so a zero denominator passes through unchanged. The ur members use
            // ulNum and ulDen, the sr members slNum and slDen.
            clAdjustment.urFocalLength.ulNum = stAdjustment.urFocalLength.ulNum;
            clAdjustment.urFocalLength.ulDen = stAdjustment.urFocalLength.ulDen;

            clAdjustment.urFNumber.ulNum = stAdjustment.urFNumber.ulNum;
            clAdjustment.urFNumber.ulDen = stAdjustment.urFNumber.ulDen;

            clAdjustment.urShutterSpeed.ulNum = stAdjustment.urShutterSpeed.ulNum;
            clAdjustment.urShutterSpeed.ulDen = stAdjustment.urShutterSpeed.ulDen;

            clAdjustment.urObjectDistance.ulNum = stAdjustment.urObjectDistance.ulNum; // 被写体に対する距離情報
            clAdjustment.urObjectDistance.ulDen = stAdjustment.urObjectDistance.ulDen;

            // Copying the two halves member by member, rather than assigning the whole rational,
            // lets the struct and class keep their own rational types, which only need the same
            // member names.
            clAdjustment.srExposureCamera.slNum = stAdjustment.srExposureCamera.slNum;
            clAdjustment.srExposureCamera.slDen = stAdjustment.srExposureCamera.slDen;

            // A switch stored as a number becomes true only when it equals exactly 1; 0 and any
            // other value, such as 2, become false. Example: a usFlash of 2 gives bFlash false,
            // and the reverse copy writes it back as 0.
            clAdjustment.bFlash = (stAdjustment.usFlash == 1);

            clAdjustment.pLensProfileData = stAdjustment.pLensProfileData;

            clAdjustment.eProcessMode = stAdjustment.eProcessMode;

            // Colour and monochrome adjustments are kept as separate rationals, so copying one
            // group never touches the other.
            clAdjustment.srExposureColor.slNum = stAdjustment.srExposureColor.slNum;
            clAdjustment.srExposureColor.slDen = stAdjustment.srExposureColor.slDen;

            clAdjustment.srContrastColor.slNum = stAdjustment.srContrastColor.slNum;
            clAdjustment.srContrastColor.slDen = stAdjustment.srContrastColor.slDen;

            clAdjustment.srShadowColor.slNum = stAdjustment.srShadowColor.slNum;
            clAdjustment.srShadowColor.slDen = stAdjustment.srShadowColor.slDen;

            clAdjustment.srHighlightColor.slNum = stAdjustment.srHighlightColor.slNum;
            clAdjustment.srHighlightColor.slDen = stAdjustment.srHighlightColor.slDen;

            clAdjustment.srSaturationColor.slNum = stAdjustment.srSaturationColor.slNum;
            clAdjustment.srSaturationColor.slDen = stAdjustment.srSaturationColor.slDen;

            clAdjustment.srSharpnessColor.slNum = stAdjustment.srSharpnessColor.slNum;
            clAdjustment.srSharpnessColor.slDen = stAdjustment.srSharpnessColor.slDen;

            clAdjustment.srX3FillLightColor.slNum = stAdjustment.srX3FillLightColor.slNum;
            clAdjustment.srX3FillLightColor.slDen = stAdjustment.srX3FillLightColor.slDen;

            clAdjustment.srExposureMonochrome.slNum = stAdjustment.srExposureMonochrome.slNum;
            clAdjustment.srExposureMonochrome.slDen = stAdjustment.srExposureMonochrome.slDen;

            clAdjustment.srContrastMonochrome.slNum = stAdjustment.srContrastMonochrome.slNum;
            clAdjustment.srContrastMonochrome.slDen = stAdjustment.srContrastMonochrome.slDen;

            clAdjustment.srShadowMonochrome.slNum = stAdjustment.srShadowMonochrome.slNum;
            clAdjustment.srShadowMonochrome.slDen = stAdjustment.srShadowMonochrome.slDen;

            clAdjustment.srHighlightMonochrome.slNum = stAdjustment.srHighlightMonochrome.slNum;
            clAdjustment.srHighlightMonochrome.slDen = stAdjustment.srHighlightMonochrome.slDen;

            clAdjustment.srSharpnessMonochrome.slNum = stAdjustment.srSharpnessMonochrome.slNum;
            clAdjustment.srSharpnessMonochrome.slDen = stAdjustment.srSharpnessMonochrome.slDen;

            clAdjustment.srX3FillLightMonochrome.slNum = stAdjustment.srX3FillLightMonochrome.slNum;
            clAdjustment.srX3FillLightMonochrome.slDen = stAdjustment.srX3FillLightMonochrome.slDen;

            clAdjustment.srHighlightCorrection.slNum = stAdjustment.srHighlightCorrection.slNum;
            clAdjustment.srHighlightCorrection.slDen = stAdjustment.srHighlightCorrection.slDen;

            // Colour adjust, colour mixing and monochrome tone each come as three separate red,
            // green and blue numbers, copied one by one with no clamping.
            clAdjustment.usColorAdjustRed = stAdjustment.usColorAdjustRed;

            clAdjustment.usColorAdjustGreen = stAdjustment.usColorAdjustGreen;

            clAdjustment.usColorAdjustBlue = stAdjustment.usColorAdjustBlue;

            // White balance preset and colour mode are copied as enum values without being checked
            // against each other.
            clAdjustment.eWhiteBalancePreset = stAdjustment.eWhiteBalancePreset;

            clAdjustment.eColorMode = stAdjustment.eColorMode;

            clAdjustment.srChromaNoiseColor.slNum = stAdjustment.srChromaNoiseColor.slNum;
            clAdjustment.srChromaNoiseColor.slDen = stAdjustment.srChromaNoiseColor.slDen;

            clAdjustment.srLumaNoiseColor.slNum = stAdjustment.srLumaNoiseColor.slNum;
            clAdjustment.srLumaNoiseColor.slDen = stAdjustment.srLumaNoiseColor.slDen;

            clAdjustment.srBandingNoiseColor.slNum = stAdjustment.srBandingNoiseColor.slNum;
            clAdjustment.srBandingNoiseColor.slDen = stAdjustment.srBandingNoiseColor.slDen;

            clAdjustment.srLumaNoiseMonochrome.slNum = stAdjustment.srLumaNoiseMonochrome.slNum;
            clAdjustment.srLumaNoiseMonochrome.slDen = stAdjustment.srLumaNoiseMonochrome.slDen;

            clAdjustment.srBandingNoiseMonochrome.slNum = stAdjustment.srBandingNoiseMonochrome.slNum;
            clAdjustment.srBandingNoiseMonochrome.slDen = stAdjustment.srBandingNoiseMonochrome.slDen;

            // The colour aberration switch is an enum rather than a 0/1 number, so it is assigned
            // directly instead of being compared with 1.
            clAdjustment.eColorAberrationSwitch = stAdjustment.eColorAberrationSwitch;

            clAdjustment.srColorAberrationProfile.slNum = stAdjustment.srColorAberrationProfile.slNum;
            clAdjustment.srColorAberrationProfile.slDen = stAdjustment.srColorAberrationProfile.slDen;

            clAdjustment.srColorAberrationRed.slNum = stAdjustment.srColorAberrationRed.slNum;
            clAdjustment.srColorAberrationRed.slDen = stAdjustment.srColorAberrationRed.slDen;

            clAdjustment.srColorAberrationBlue.slNum = stAdjustment.srColorAberrationBlue.slNum;
            clAdjustment.srColorAberrationBlue.slDen = stAdjustment.srColorAberrationBlue.slDen;

            clAdjustment.eDefringeSwitch = stAdjustment.eDefringeSwitch;

            // The defringe hue members are plain numbers assigned as they are, while each hue's
            // range and fuzziness come as rationals.
            clAdjustment.ssDefringeGreenHue = stAdjustment.ssDefringeGreenHue;

            clAdjustment.srDefringeGreenRange.slNum = stAdjustment.srDefringeGreenRange.slNum;
            clAdjustment.srDefringeGreenRange.slDen = stAdjustment.srDefringeGreenRange.slDen;

            clAdjustment.srDefringeGreenFuzziness.slNum = stAdjustment.srDefringeGreenFuzziness.slNum;
            clAdjustment.srDefringeGreenFuzziness.slDen = stAdjustment.srDefringeGreenFuzziness.slDen;

            clAdjustment.ssDefringeMagentaHue = stAdjustment.ssDefringeMagentaHue;

            clAdjustment.srDefringeMagentaRange.slNum = stAdjustment.srDefringeMagentaRange.slNum;
            clAdjustment.srDefringeMagentaRange.slDen = stAdjustment.srDefringeMagentaRange.slDen;

            clAdjustment.srDefringeMagentaFuzziness.slNum = stAdjustment.srDefringeMagentaFuzziness.slNum;
            clAdjustment.srDefringeMagentaFuzziness.slDen = stAdjustment.srDefringeMagentaFuzziness.slDen;

            clAdjustment.usColorMixingRed = stAdjustment.usColorMixingRed;

            clAdjustment.usColorMixingGreen = stAdjustment.usColorMixingGreen;

            clAdjustment.usColorMixingBlue = stAdjustment.usColorMixingBlue;

            // Same exact-1 rule as the flash switch: only the value 1 turns film grain on in the
            // class, and the grain size and roughness below are copied whatever the switch holds.
            clAdjustment.bFilmGrainSwitch = (stAdjustment.usFilmGrainSwitch == 1);

            clAdjustment.srFilmGrainSize.slNum = stAdjustment.srFilmGrainSize.slNum;
            clAdjustment.srFilmGrainSize.slDen = stAdjustment.srFilmGrainSize.slDen;

            clAdjustment.srFilmGrainRoughness.slNum = stAdjustment.srFilmGrainRoughness.slNum;
            clAdjustment.srFilmGrainRoughness.slDen = stAdjustment.srFilmGrainRoughness.slDen;

            // The vignetting effect switch also follows the exact-1 rule, while its midpoint and
            // amount are copied regardless, so they survive while the effect is off.
            clAdjustment.bVignettingEffectSwitch = (stAdjustment.usVignettingEffectSwitch == 1);

            clAdjustment.srVignettingEffectMidpoint.slNum = stAdjustment.srVignettingEffectMidpoint.slNum;
            clAdjustment.srVignettingEffectMidpoint.slDen = stAdjustment.srVignettingEffectMidpoint.slDen;

            clAdjustment.srVignettingEffectAmount.slNum = stAdjustment.srVignettingEffectAmount.slNum;
            clAdjustment.srVignettingEffectAmount.slDen = stAdjustment.srVignettingEffectAmount.slDen;

            clAdjustment.usMonochromeToneRed = stAdjustment.usMonochromeToneRed;

            clAdjustment.usMonochromeToneGreen = stAdjustment.usMonochromeToneGreen;

            clAdjustment.usMonochromeToneBlue = stAdjustment.usMonochromeToneBlue;

            // Image size and colour space are copied as enum values; whatever number the struct
            // holds reaches the class unchanged.
            clAdjustment.eImageSize = stAdjustment.eImageSize;

            clAdjustment.eColorSpace = stAdjustment.eColorSpace;

            clAdjustment.srFlashExposure.slNum = stAdjustment.srFlashExposure.slNum;
            clAdjustment.srFlashExposure.slDen = stAdjustment.srFlashExposure.slDen;

            clAdjustment.pImageUniqueID = stAdjustment.pImageUniqueID;

            // The names differ across this pair: the struct's eImageDataType goes to the class's
            // eImageData, so a search for one name does not find the other side of the copy.
            clAdjustment.eImageData = stAdjustment.eImageDataType;

            clAdjustment.usWindowID = stAdjustment.usWindowID;

            clAdjustment.srWhiteBalanceTemperature.slNum = stAdjustment.srWhiteBalanceTemperature.slNum;
            clAdjustment.srWhiteBalanceTemperature.slDen = stAdjustment.srWhiteBalanceTemperature.slDen;

            // The four trimming edges are copied independently; nothing here checks that left is
            // below right or top below bottom.
            clAdjustment.usTrimmingLeft = stAdjustment.usTrimmingLeft;

            clAdjustment.usTrimmingTop = stAdjustment.usTrimmingTop;

            clAdjustment.usTrimmingRight = stAdjustment.usTrimmingRight;

            clAdjustment.usTrimmingBottom = stAdjustment.usTrimmingBottom;

            // Each HP correction switch follows the exact-1 rule, and its level rational is copied
            // whatever the switch holds, so a level is kept while the switch is off.
            clAdjustment.bColorHPCorrectionSwitch = (stAdjustment.usColorHPCorrectionSwitch == 1);

            clAdjustment.srColorHPCorrectionLevel.slNum = stAdjustment.srColorHPCorrectionLevel.slNum;
            clAdjustment.srColorHPCorrectionLevel.slDen = stAdjustment.srColorHPCorrectionLevel.slDen;

            clAdjustment.bMonochromeHPCorrectionSwitch = (stAdjustment.usMonochromeHPCorrectionSwitch == 1);

            clAdjustment.srMonochromeHPCorrectionLevel.slNum = stAdjustment.srMonochromeHPCorrectionLevel.slNum;
            clAdjustment.srMonochromeHPCorrectionLevel.slDen = stAdjustment.srMonochromeHPCorrectionLevel.slDen;

            // Bracket and burst values are plain numbers passed through unchanged; no conversion
            // or limit is applied.
            clAdjustment.usBracket = stAdjustment.usBracket;

            clAdjustment.usBurst = stAdjustment.usBurst;

            clAdjustment.eWB_Desc = stAdjustment.eWB_Desc;

            clAdjustment.eCM_Desc = stAdjustment.eCM_Desc;

            clAdjustment.srExpnet.slNum = stAdjustment.srExpnet.slNum;
            clAdjustment.srExpnet.slDen = stAdjustment.srExpnet.slDen;

            clAdjustment.srExptime.slNum = stAdjustment.srExptime.slNum;
            clAdjustment.srExptime.slDen = stAdjustment.srExptime.slDen;

            clAdjustment.eFocus = stAdjustment.eFocus;

            clAdjustment.eBinningSetting = stAdjustment.eBinningSetting;

            clAdjustment.srResidualColor.slNum = stAdjustment.srResidualColor.slNum;
            clAdjustment.srResidualColor.slDen = stAdjustment.srResidualColor.slDen;

            clAdjustment.srResidualMonochrome.slNum = stAdjustment.srResidualMonochrome.slNum;
            clAdjustment.srResidualMonochrome.slDen = stAdjustment.srResidualMonochrome.slDen;

            // These raw-related numbers, including the preview raw width and height, are copied as
            // they are and are not compared with usWidth and usHeight.
            clAdjustment.usGCRemovalColor = stAdjustment.usGCRemovalColor;

            clAdjustment.usDCCroppingRaw = stAdjustment.usDCCroppingRaw;

            clAdjustment.usPreviewRawWidth = stAdjustment.usPreviewRawWidth;

            clAdjustment.usPreviewRawHeight = stAdjustment.usPreviewRawHeight;

            // The struct keeps the aspect ratio as a number, so it is cast to the class enum here
            // and cast back to ushort in the reverse copy. An enum cast does not check that the
            // number names a defined member, so an unknown value arrives unchanged rather than
            // failing.
            clAdjustment.eAspectRatio = ((Dortanex.PhotoPro.Common.E_ASPECT_RATIO_SETTING)(stAdjustment.eAspectRatio));

            clAdjustment.eMonochromeTonePreset = stAdjustment.eMonochromeTonePreset;

            // The GPU processing switch follows the exact-1 rule; the saved GPU card member below
            // is assigned as a whole, whatever its type.
            clAdjustment.bGPUProcessing = (stAdjustment.usGPUProcessing == 1);

            clAdjustment.stSavedGPUCard = stAdjustment.stSavedGPUCard;

            clAdjustment.pPreliminaryFilename = stAdjustment.pPreliminaryFilename;

            clAdjustment.pToneCurveEditorHistogram = stAdjustment.pToneCurveEditorHistogram;

            // Display ratio and the tone curve values are copied as rationals like the other
            // adjustments; none is scaled or normalized here.
            clAdjustment.srDisplayRatio.slNum = stAdjustment.srDisplayRatio.slNum;
            clAdjustment.srDisplayRatio.slDen = stAdjustment.srDisplayRatio.slDen;

            clAdjustment.srToneCurveEditorHighlightMonochrome.slNum = stAdjustment.srToneCurveEditorHighlightMonochrome.slNum;
            clAdjustment.srToneCurveEditorHighlightMonochrome.slDen = stAdjustment.srToneCurveEditorHighlightMonochrome.slDen;

            clAdjustment.srShadowCurve.slNum = stAdjustment.srShadowCurve.slNum;
            clAdjustment.srShadowCurve.slDen = stAdjustment.srShadowCurve.slDen;

            clAdjustment.srDarkCurve.slNum = stAdjustment.srDarkCurve.slNum;
            clAdjustment.srDarkCurve.slDen = stAdjustment.srDarkCurve.slDen;

            clAdjustment.srLightCurve.slNum = stAdjustment.srLightCurve.slNum;
            clAdjustment.srLightCurve.slDen = stAdjustment.srLightCurve.slDen;

            clAdjustment.srHighlightCurve.slNum = stAdjustment.srHighlightCurve.slNum;
            clAdjustment.srHighlightCurve.slDen = stAdjustment.srHighlightCurve.slDen;

            clAdjustment.srToneCurveEditorLightMonochrome.slNum = stAdjustment.srToneCurveEditorLightMonochrome.slNum;
            clAdjustment.srToneCurveEditorLightMonochrome.slDen = stAdjustment.srToneCurveEditorLightMonochrome.slDen;

            clAdjustment.srToneCurveEditorDarkMonochrome.slNum = stAdjustment.srToneCurveEditorDarkMonochrome.slNum;
            clAdjustment.srToneCurveEditorDarkMonochrome.slDen = stAdjustment.srToneCurveEditorDarkMonochrome.slDen;

            // The zoom rectangle is copied edge by edge, separately from the zoom display
            // rectangle further down; the two are never compared.
            clAdjustment.usZoomLeft = stAdjustment.usZoomLeft;

            clAdjustment.usZoomTop = stAdjustment.usZoomTop;

            clAdjustment.usZoomRight = stAdjustment.usZoomRight;

            clAdjustment.usZoomBottom = stAdjustment.usZoomBottom;

            clAdjustment.usToneCurveEditorRangeSlider1st = stAdjustment.usToneCurveEditorRangeSlider1st;

            // Struct members whose names start with b are still numeric and compared with 1, while
            // the class members of the same names are booleans; the reverse copy writes them back
            // with Convert.ToByte or Convert.ToUInt16.
            clAdjustment.bAutoProcess = (stAdjustment.bAutoProcess == 1);

            clAdjustment.bShadingCorrectionSwitchColor = (stAdjustment.bShadingCorrectionSwitchColor == 1);

            clAdjustment.bShadingCorrectionSwitchMonochrome = (stAdjustment.bShadingCorrectionSwitchMonochrome == 1);

            // The range sliders are spread across the method: the first is copied above and the
            // second to fifth here. Each assignment reads only its own source member, so their
            // order does not change the result.
            clAdjustment.usToneCurveEditorRangeSlider2nd = stAdjustment.usToneCurveEditorRangeSlider2nd;
            clAdjustment.usToneCurveEditorRangeSlider3rd = stAdjustment.usToneCurveEditorRangeSlider3rd;

            clAdjustment.usToneCurveEditorRangeSlider4th = stAdjustment.usToneCurveEditorRangeSlider4th;
            clAdjustment.usToneCurveEditorRangeSlider5th = stAdjustment.usToneCurveEditorRangeSlider5th;

            // The in-camera tone control value is a plain number passed through as is, not turned
            // into a boolean like the switches around it.
            clAdjustment.usInCameraToneControl = stAdjustment.usInCameraToneControl;

            clAdjustment.usZoomDisplayLeft = stAdjustment.usZoomDisplayLeft;

            clAdjustment.usZoomDisplayTop = stAdjustment.usZoomDisplayTop;

            clAdjustment.usZoomDisplayRight = stAdjustment.usZoomDisplayRight;

            clAdjustment.usZoomDisplayBottom = stAdjustment.usZoomDisplayBottom;

            // Shading correction strengths for red and blue come as separate rationals for colour
            // and monochrome, alongside the two shading switches copied above.
            clAdjustment.srShadingCorrectionRedColor.slNum = stAdjustment.srShadingCorrectionRedColor.slNum;
            clAdjustment.srShadingCorrectionRedColor.slDen = stAdjustment.srShadingCorrectionRedColor.slDen;

            clAdjustment.srShadingCorrectionBlueColor.slNum = stAdjustment.srShadingCorrectionBlueColor.slNum;
            clAdjustment.srShadingCorrectionBlueColor.slDen = stAdjustment.srShadingCorrectionBlueColor.slDen;

            clAdjustment.srShadingCorrectionRedMonochrome.slNum = stAdjustment.srShadingCorrectionRedMonochrome.slNum;
            clAdjustment.srShadingCorrectionRedMonochrome.slDen = stAdjustment.srShadingCorrectionRedMonochrome.slDen;

            clAdjustment.srShadingCorrectionBlueMonochrome.slNum = stAdjustment.srShadingCorrectionBlueMonochrome.slNum;
            clAdjustment.srShadingCorrectionBlueMonochrome.slDen = stAdjustment.srShadingCorrectionBlueMonochrome.slDen;

            clAdjustment.srToneCurveEditorShadowMonochrome.slNum = stAdjustment.srToneCurveEditorShadowMonochrome.slNum;
            clAdjustment.srToneCurveEditorShadowMonochrome.slDen = stAdjustment.srToneCurveEditorShadowMonochrome.slDen;

            // The monochrome range sliders are numbered like the colour ones and copied the same
            // way, one member each.
            clAdjustment.usToneCurveEditorRangeSlider1stMonochrome = stAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;

            clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            clAdjustment.usToneCurveEditorRangeSlider4thMonochrome = stAdjustment.usToneCurveEditorRangeSlider4thMonochrome;

            clAdjustment.usToneCurveEditorRangeSlider5thMonochrome = stAdjustment.usToneCurveEditorRangeSlider5thMonochrome;

            // Effect slider values for colour mode and monochrome tone are rationals, copied
            // independently of the preset enums they accompany.
            clAdjustment.srColorModeEffectSlider.slNum = stAdjustment.srColorModeEffectSlider.slNum;
            clAdjustment.srColorModeEffectSlider.slDen = stAdjustment.srColorModeEffectSlider.slDen;

            clAdjustment.srMonochromeToneEffectSlider.slNum = stAdjustment.srMonochromeToneEffectSlider.slNum;
            clAdjustment.srMonochromeToneEffectSlider.slDen = stAdjustment.srMonochromeToneEffectSlider.slDen;

            clAdjustment.srColorAberrationControl.slNum = stAdjustment.srColorAberrationControl.slNum;
            clAdjustment.srColorAberrationControl.slDen = stAdjustment.srColorAberrationControl.slDen;

            // Vignetting and distortion profile switches follow the exact-1 rule; in the reverse
            // copy they go back through Convert.ToUInt16 rather than Convert.ToByte.
            clAdjustment.bVignettingProfileSwitchColor = (stAdjustment.bVignettingProfileSwitchColor == 1);

            clAdjustment.srVignettingManualRadiusColor.slNum = stAdjustment.srVignettingManualRadiusColor.slNum;
            clAdjustment.srVignettingManualRadiusColor.slDen = stAdjustment.srVignettingManualRadiusColor.slDen;

            clAdjustment.srVignettingManualAmountColor.slNum = stAdjustment.srVignettingManualAmountColor.slNum;
            clAdjustment.srVignettingManualAmountColor.slDen = stAdjustment.srVignettingManualAmountColor.slDen;

            clAdjustment.bVignettingProfileSwitchMonochrome = (stAdjustment.bVignettingProfileSwitchMonochrome == 1);

            clAdjustment.srVignettingManualRadiusMonochrome.slNum = stAdjustment.srVignettingManualRadiusMonochrome.slNum;
            clAdjustment.srVignettingManualRadiusMonochrome.slDen = stAdjustment.srVignettingManualRadiusMonochrome.slDen;

            clAdjustment.srVignettingManualAmountMonochrome.slNum = stAdjustment.srVignettingManualAmountMonochrome.slNum;
            clAdjustment.srVignettingManualAmountMonochrome.slDen = stAdjustment.srVignettingManualAmountMonochrome.slDen;

            clAdjustment.bDistortionProfileSwitchColor = (stAdjustment.bDistortionProfileSwitchColor == 1);

            clAdjustment.srDistortionProfileControlColor.slNum = stAdjustment.srDistortionProfileControlColor.slNum;
            clAdjustment.srDistortionProfileControlColor.slDen = stAdjustment.srDistortionProfileControlColor.slDen;

            clAdjustment.bDistortionProfileSwitchMonochrome = (stAdjustment.bDistortionProfileSwitchMonochrome == 1);

            clAdjustment.srDistortionProfileControlMonochrome.slNum = stAdjustment.srDistortionProfileControlMonochrome.slNum;
            clAdjustment.srDistortionProfileControlMonochrome.slDen = stAdjustment.srDistortionProfileControlMonochrome.slDen;

            // Diffraction switches use the exact-1 rule as well and are written back as bytes by
            // the reverse copy.
            clAdjustment.bDiffractionSwitchColor = (stAdjustment.bDiffractionSwitchColor == 1);

            clAdjustment.bDiffractionSwitchMonochrome = (stAdjustment.bDiffractionSwitchMonochrome == 1);

            // The tone curve string enums and point data are paired by colour and monochrome; the
            // monochrome string member is spelled eToneurveEditorStringMonochrome on both sides,
            // so the names match.
            clAdjustment.eToneCurveEditorStringColor = stAdjustment.eToneCurveEditorStringColor;

            clAdjustment.pToneCurveEditorPointsColor = stAdjustment.pToneCurveEditorPointsColor;

            clAdjustment.eToneurveEditorStringMonochrome = stAdjustment.eToneurveEditorStringMonochrome;

            clAdjustment.pToneCurveEditorPointsMonochrome = stAdjustment.pToneCurveEditorPointsMonochrome;

            // These five allowed-off and correction-effect flags become booleans by the exact-1
            // rule and go back as bytes in the reverse copy.
            clAdjustment.bDistortionAllowedOFF = (stAdjustment.bDistortionAllowedOFF == 1);

            clAdjustment.bColorAberrationAllowedOFF = (stAdjustment.bColorAberrationAllowedOFF == 1);

            clAdjustment.bDistCorrectionEffect = (stAdjustment.bDistCorrectionEffect == 1);

            clAdjustment.bCACorrectionEffect = (stAdjustment.bCACorrectionEffect == 1);

            clAdjustment.bVignettingCorrectionEffect = (stAdjustment.bVignettingCorrectionEffect == 1);

            // The brightness value rational is copied like every other rational, halves
            // separately, with no division.
            clAdjustment.srBrightnessValue.slNum = stAdjustment.srBrightnessValue.slNum;
            clAdjustment.srBrightnessValue.slDen = stAdjustment.srBrightnessValue.slDen;

            // Maker note and raw IFD data are each paired with an offset; both halves of each pair
            // are copied, so the data and its offset stay together.
            clAdjustment.pMakerNoteData = stAdjustment.pMakerNoteData;

            clAdjustment.uiMakerNoteOffset = stAdjustment.uiMakerNoteOffset;

            clAdjustment.pRawIFDData = stAdjustment.pRawIFDData;

            clAdjustment.uiRawIFDOffset = stAdjustment.uiRawIFDOffset;

            clAdjustment.pToneCurveEditorHistogramMonochrome = stAdjustment.pToneCurveEditorHistogramMonochrome;

            // The duo tone preset is the last member copied. Nothing here copies members by
            // reflection, so a member added to both types crosses only where it is written into
            // this method and the reverse one.
            clAdjustment.eDuoTonePreset = stAdjustment.eDuoTonePreset;
        }
        //========================================
        // void AdjustmentParametersClassDataToStructData(ref StructAdjustmentParameters stAdjustment,ClassAdjustmentParameters pAdjustment)

        //    説 明 : クラスのデータをADJUSTMENT_PARAMETERS構造体に変換する
        //========================================
        public static void AdjustmentParametersClassDataToStructData(ref StructAdjustmentParameters stAdjustment, ClassAdjustmentParameters clAdjustment)
        {
            // The count goes to the struct from usNumberOfFields, a different member from the
            // usNumberOfFieldsInner that SetNumberOfFields writes; the struct-to-class copy never
            // reads this member back.
            stAdjustment.usNumberOfFields = clAdjustment.usNumberOfFields;

            // Mask words go out exactly as held, so bits changed without a recount are still sent.
            stAdjustment.ulFieldPresents0 = clAdjustment.ulFieldPresents0;
            stAdjustment.ulFieldPresents1 = clAdjustment.ulFieldPresents1;
            stAdjustment.ulFieldPresents2 = clAdjustment.ulFieldPresents2;
            stAdjustment.ulFieldPresents3 = clAdjustment.ulFieldPresents3;
            stAdjustment.ulFieldPresents4 = clAdjustment.ulFieldPresents4;
            stAdjustment.ulFieldPresents5 = clAdjustment.ulFieldPresents5;

            // The struct is filled through the ref parameter, so the caller's own struct receives
            // every assignment, and any struct member not assigned here keeps whatever the
            // caller's struct already held.
            stAdjustment.usWidth = clAdjustment.usWidth;
            stAdjustment.usHeight = clAdjustment.usHeight;

            stAdjustment.eRotate = clAdjustment.eRotate;

            stAdjustment.eSensorModel = clAdjustment.eSensorModel;

            stAdjustment.eProcessVersion = clAdjustment.eProcessVersion;

            stAdjustment.pCamfileData = clAdjustment.pCamfileData;

            stAdjustment.ulIsoSpeed = clAdjustment.ulIsoSpeed;

            stAdjustment.urFocalLength.ulNum = clAdjustment.urFocalLength.ulNum;
            stAdjustment.urFocalLength.ulDen = clAdjustment.urFocalLength.ulDen;

            stAdjustment.urFNumber.ulNum = clAdjustment.urFNumber.ulNum;
            stAdjustment.urFNumber.ulDen = clAdjustment.urFNumber.ulDen;

            stAdjustment.urShutterSpeed.ulNum = clAdjustment.urShutterSpeed.ulNum;
            stAdjustment.urShutterSpeed.ulDen = clAdjustment.urShutterSpeed.ulDen;

            stAdjustment.urObjectDistance.ulNum = clAdjustment.urObjectDistance.ulNum;
            stAdjustment.urObjectDistance.ulDen = clAdjustment.urObjectDistance.ulDen;

            stAdjustment.srExposureCamera.slNum = clAdjustment.srExposureCamera.slNum;
            stAdjustment.srExposureCamera.slDen = clAdjustment.srExposureCamera.slDen;

            // Convert.ToUInt16 turns true into 1 and false into 0, matching the exact-1 test used
            // on the way in, so a true switch survives a round trip as 1.
            stAdjustment.usFlash = Convert.ToUInt16(clAdjustment.bFlash);

            stAdjustment.pLensProfileData = clAdjustment.pLensProfileData;

            stAdjustment.eProcessMode = clAdjustment.eProcessMode;

            stAdjustment.srExposureColor.slNum = clAdjustment.srExposureColor.slNum;
            stAdjustment.srExposureColor.slDen = clAdjustment.srExposureColor.slDen;

            stAdjustment.srContrastColor.slNum = clAdjustment.srContrastColor.slNum;
            stAdjustment.srContrastColor.slDen = clAdjustment.srContrastColor.slDen;

            stAdjustment.srShadowColor.slNum = clAdjustment.srShadowColor.slNum;
            stAdjustment.srShadowColor.slDen = clAdjustment.srShadowColor.slDen;

            stAdjustment.srHighlightColor.slNum = clAdjustment.srHighlightColor.slNum;
            stAdjustment.srHighlightColor.slDen = clAdjustment.srHighlightColor.slDen;

            stAdjustment.srSaturationColor.slNum = clAdjustment.srSaturationColor.slNum;
            stAdjustment.srSaturationColor.slDen = clAdjustment.srSaturationColor.slDen;

            stAdjustment.srSharpnessColor.slNum = clAdjustment.srSharpnessColor.slNum;
            stAdjustment.srSharpnessColor.slDen = clAdjustment.srSharpnessColor.slDen;

            stAdjustment.srX3FillLightColor.slNum = clAdjustment.srX3FillLightColor.slNum;
            stAdjustment.srX3FillLightColor.slDen = clAdjustment.srX3FillLightColor.slDen;

            stAdjustment.srExposureMonochrome.slNum = clAdjustment.srExposureMonochrome.slNum;
            stAdjustment.srExposureMonochrome.slDen = clAdjustment.srExposureMonochrome.slDen;

            stAdjustment.srContrastMonochrome.slNum = clAdjustment.srContrastMonochrome.slNum;
            stAdjustment.srContrastMonochrome.slDen = clAdjustment.srContrastMonochrome.slDen;

            stAdjustment.srShadowMonochrome.slNum = clAdjustment.srShadowMonochrome.slNum;
            stAdjustment.srShadowMonochrome.slDen = clAdjustment.srShadowMonochrome.slDen;

            stAdjustment.srHighlightMonochrome.slNum = clAdjustment.srHighlightMonochrome.slNum;
            stAdjustment.srHighlightMonochrome.slDen = clAdjustment.srHighlightMonochrome.slDen;

            stAdjustment.srSharpnessMonochrome.slNum = clAdjustment.srSharpnessMonochrome.slNum;
            stAdjustment.srSharpnessMonochrome.slDen = clAdjustment.srSharpnessMonochrome.slDen;

            stAdjustment.srX3FillLightMonochrome.slNum = clAdjustment.srX3FillLightMonochrome.slNum;
            stAdjustment.srX3FillLightMonochrome.slDen = clAdjustment.srX3FillLightMonochrome.slDen;

            stAdjustment.srHighlightCorrection.slNum = clAdjustment.srHighlightCorrection.slNum;
            stAdjustment.srHighlightCorrection.slDen = clAdjustment.srHighlightCorrection.slDen;

            stAdjustment.usColorAdjustRed = clAdjustment.usColorAdjustRed;

            stAdjustment.usColorAdjustGreen = clAdjustment.usColorAdjustGreen;

            stAdjustment.usColorAdjustBlue = clAdjustment.usColorAdjustBlue;

            stAdjustment.eWhiteBalancePreset = clAdjustment.eWhiteBalancePreset;

            stAdjustment.eColorMode = clAdjustment.eColorMode;

            stAdjustment.srChromaNoiseColor.slNum = clAdjustment.srChromaNoiseColor.slNum;
            stAdjustment.srChromaNoiseColor.slDen = clAdjustment.srChromaNoiseColor.slDen;

            stAdjustment.srLumaNoiseColor.slNum = clAdjustment.srLumaNoiseColor.slNum;
            stAdjustment.srLumaNoiseColor.slDen = clAdjustment.srLumaNoiseColor.slDen;

            stAdjustment.srBandingNoiseColor.slNum = clAdjustment.srBandingNoiseColor.slNum;
            stAdjustment.srBandingNoiseColor.slDen = clAdjustment.srBandingNoiseColor.slDen;

            stAdjustment.srLumaNoiseMonochrome.slNum = clAdjustment.srLumaNoiseMonochrome.slNum;
            stAdjustment.srLumaNoiseMonochrome.slDen = clAdjustment.srLumaNoiseMonochrome.slDen;

            stAdjustment.srBandingNoiseMonochrome.slNum = clAdjustment.srBandingNoiseMonochrome.slNum;
            stAdjustment.srBandingNoiseMonochrome.slDen = clAdjustment.srBandingNoiseMonochrome.slDen;

            stAdjustment.eColorAberrationSwitch = clAdjustment.eColorAberrationSwitch;

            stAdjustment.srColorAberrationProfile.slNum = clAdjustment.srColorAberrationProfile.slNum;
            stAdjustment.srColorAberrationProfile.slDen = clAdjustment.srColorAberrationProfile.slDen;

            stAdjustment.srColorAberrationRed.slNum = clAdjustment.srColorAberrationRed.slNum;
            stAdjustment.srColorAberrationRed.slDen = clAdjustment.srColorAberrationRed.slDen;

            stAdjustment.srColorAberrationBlue.slNum = clAdjustment.srColorAberrationBlue.slNum;
            stAdjustment.srColorAberrationBlue.slDen = clAdjustment.srColorAberrationBlue.slDen;

            stAdjustment.eDefringeSwitch = clAdjustment.eDefringeSwitch;

            stAdjustment.ssDefringeGreenHue = clAdjustment.ssDefringeGreenHue;


            stAdjustment.srDefringeGreenRange.slNum = clAdjustment.srDefringeGreenRange.slNum;
            stAdjustment.srDefringeGreenRange.slDen = clAdjustment.srDefringeGreenRange.slDen;

            stAdjustment.srDefringeGreenFuzziness.slNum = clAdjustment.srDefringeGreenFuzziness.slNum;
            stAdjustment.srDefringeGreenFuzziness.slDen = clAdjustment.srDefringeGreenFuzziness.slDen;

            stAdjustment.ssDefringeMagentaHue = clAdjustment.ssDefringeMagentaHue;

            stAdjustment.srDefringeMagentaRange.slNum = clAdjustment.srDefringeMagentaRange.slNum;
            stAdjustment.srDefringeMagentaRange.slDen = clAdjustment.srDefringeMagentaRange.slDen;

            stAdjustment.srDefringeMagentaFuzziness.slNum = clAdjustment.srDefringeMagentaFuzziness.slNum;
            stAdjustment.srDefringeMagentaFuzziness.slDen = clAdjustment.srDefringeMagentaFuzziness.slDen;

            stAdjustment.usColorMixingRed = clAdjustment.usColorMixingRed;

            stAdjustment.usColorMixingGreen = clAdjustment.usColorMixingGreen;

            stAdjustment.usColorMixingBlue = clAdjustment.usColorMixingBlue;

            // Film grain, vignetting effect and the HP correction switches below are written back
            // as 0 or 1 in the same way.
            stAdjustment.usFilmGrainSwitch = Convert.ToUInt16(clAdjustment.bFilmGrainSwitch);

            stAdjustment.srFilmGrainSize.slNum = clAdjustment.srFilmGrainSize.slNum;
            stAdjustment.srFilmGrainSize.slDen = clAdjustment.srFilmGrainSize.slDen;

            stAdjustment.srFilmGrainRoughness.slNum = clAdjustment.srFilmGrainRoughness.slNum;
            stAdjustment.srFilmGrainRoughness.slDen = clAdjustment.srFilmGrainRoughness.slDen;

            stAdjustment.usVignettingEffectSwitch = Convert.ToUInt16(clAdjustment.bVignettingEffectSwitch);

            stAdjustment.srVignettingEffectMidpoint.slNum = clAdjustment.srVignettingEffectMidpoint.slNum;
            stAdjustment.srVignettingEffectMidpoint.slDen = clAdjustment.srVignettingEffectMidpoint.slDen;

            stAdjustment.srVignettingEffectAmount.slNum = clAdjustment.srVignettingEffectAmount.slNum;
            stAdjustment.srVignettingEffectAmount.slDen = clAdjustment.srVignettingEffectAmount.slDen;

            stAdjustment.usMonochromeToneRed = clAdjustment.usMonochromeToneRed;

            stAdjustment.usMonochromeToneGreen = clAdjustment.usMonochromeToneGreen;

            stAdjustment.usMonochromeToneBlue = clAdjustment.usMonochromeToneBlue;

            stAdjustment.eImageSize = clAdjustment.eImageSize;

            stAdjustment.eColorSpace = clAdjustment.eColorSpace;

            stAdjustment.srFlashExposure.slNum = clAdjustment.srFlashExposure.slNum;
            stAdjustment.srFlashExposure.slDen = clAdjustment.srFlashExposure.slDen;

            stAdjustment.pImageUniqueID = clAdjustment.pImageUniqueID;

            // The class's eImageData feeds the struct's eImageDataType, the same renamed pair as
            // in the other direction.
            stAdjustment.eImageDataType = clAdjustment.eImageData;

            stAdjustment.usWindowID = clAdjustment.usWindowID;

            stAdjustment.srWhiteBalanceTemperature.slNum = clAdjustment.srWhiteBalanceTemperature.slNum;
            stAdjustment.srWhiteBalanceTemperature.slDen = clAdjustment.srWhiteBalanceTemperature.slDen;

            stAdjustment.usTrimmingLeft = clAdjustment.usTrimmingLeft;

            stAdjustment.usTrimmingTop = clAdjustment.usTrimmingTop;

            stAdjustment.usTrimmingRight = clAdjustment.usTrimmingRight;

            stAdjustment.usTrimmingBottom = clAdjustment.usTrimmingBottom;

            stAdjustment.usColorHPCorrectionSwitch = Convert.ToUInt16(clAdjustment.bColorHPCorrectionSwitch);

            stAdjustment.srColorHPCorrectionLevel.slNum = clAdjustment.srColorHPCorrectionLevel.slNum;
            stAdjustment.srColorHPCorrectionLevel.slDen = clAdjustment.srColorHPCorrectionLevel.slDen;

            stAdjustment.usMonochromeHPCorrectionSwitch = Convert.ToUInt16(clAdjustment.bMonochromeHPCorrectionSwitch);

            stAdjustment.srMonochromeHPCorrectionLevel.slNum = clAdjustment.srMonochromeHPCorrectionLevel.slNum;
            stAdjustment.srMonochromeHPCorrectionLevel.slDen = clAdjustment.srMonochromeHPCorrectionLevel.slDen;

            stAdjustment.usBracket = clAdjustment.usBracket;

            stAdjustment.usBurst = clAdjustment.usBurst;

            stAdjustment.eWB_Desc = clAdjustment.eWB_Desc;

            stAdjustment.eCM_Desc = clAdjustment.eCM_Desc;

            stAdjustment.srExpnet.slNum = clAdjustment.srExpnet.slNum;
            stAdjustment.srExpnet.slDen = clAdjustment.srExpnet.slDen;

            stAdjustment.srExptime.slNum = clAdjustment.srExptime.slNum;
            stAdjustment.srExptime.slDen = clAdjustment.srExptime.slDen;

            stAdjustment.eFocus = clAdjustment.eFocus;

            stAdjustment.eBinningSetting = clAdjustment.eBinningSetting;

            stAdjustment.srResidualColor.slNum = clAdjustment.srResidualColor.slNum;
            stAdjustment.srResidualColor.slDen = clAdjustment.srResidualColor.slDen;

            stAdjustment.srResidualMonochrome.slNum = clAdjustment.srResidualMonochrome.slNum;
            stAdjustment.srResidualMonochrome.slDen = clAdjustment.srResidualMonochrome.slDen;

            stAdjustment.usGCRemovalColor = clAdjustment.usGCRemovalColor;

            stAdjustment.usDCCroppingRaw = clAdjustment.usDCCroppingRaw;

            stAdjustment.usPreviewRawWidth = clAdjustment.usPreviewRawWidth;

            stAdjustment.usPreviewRawHeight = clAdjustment.usPreviewRawHeight;

            // Casting the enum to ushort stores its underlying number, the inverse of the cast in
            // the struct-to-class copy, so a value round-trips unchanged as long as it fits in 16
            // bits.
            stAdjustment.eAspectRatio = ((ushort)(clAdjustment.eAspectRatio));

            stAdjustment.eMonochromeTonePreset = clAdjustment.eMonochromeTonePreset;

            stAdjustment.usGPUProcessing = Convert.ToUInt16(clAdjustment.bGPUProcessing);

            stAdjustment.stSavedGPUCard = clAdjustment.stSavedGPUCard;

            stAdjustment.pPreliminaryFilename = clAdjustment.pPreliminaryFilename;

            stAdjustment.pToneCurveEditorHistogram = clAdjustment.pToneCurveEditorHistogram;

            stAdjustment.srDisplayRatio.slNum = clAdjustment.srDisplayRatio.slNum;
            stAdjustment.srDisplayRatio.slDen = clAdjustment.srDisplayRatio.slDen;

            stAdjustment.srToneCurveEditorHighlightMonochrome.slNum = clAdjustment.srToneCurveEditorHighlightMonochrome.slNum;
            stAdjustment.srToneCurveEditorHighlightMonochrome.slDen = clAdjustment.srToneCurveEditorHighlightMonochrome.slDen;

            stAdjustment.srShadowCurve.slNum = clAdjustment.srShadowCurve.slNum;
            stAdjustment.srShadowCurve.slDen = clAdjustment.srShadowCurve.slDen;

            stAdjustment.srDarkCurve.slNum = clAdjustment.srDarkCurve.slNum;
            stAdjustment.srDarkCurve.slDen = clAdjustment.srDarkCurve.slDen;

            stAdjustment.srLightCurve.slNum = clAdjustment.srLightCurve.slNum;
            stAdjustment.srLightCurve.slDen = clAdjustment.srLightCurve.slDen;

            stAdjustment.srHighlightCurve.slNum = clAdjustment.srHighlightCurve.slNum;
            stAdjustment.srHighlightCurve.slDen = clAdjustment.srHighlightCurve.slDen;

            stAdjustment.srToneCurveEditorLightMonochrome.slNum = clAdjustment.srToneCurveEditorLightMonochrome.slNum;
            stAdjustment.srToneCurveEditorLightMonochrome.slDen = clAdjustment.srToneCurveEditorLightMonochrome.slDen;

            stAdjustment.srToneCurveEditorDarkMonochrome.slNum = clAdjustment.srToneCurveEditorDarkMonochrome.slNum;
            stAdjustment.srToneCurveEditorDarkMonochrome.slDen = clAdjustment.srToneCurveEditorDarkMonochrome.slDen;

            stAdjustment.usZoomLeft = clAdjustment.usZoomLeft;

            stAdjustment.usZoomTop = clAdjustment.usZoomTop;

            stAdjustment.usZoomRight = clAdjustment.usZoomRight;

            stAdjustment.usZoomBottom = clAdjustment.usZoomBottom;

            stAdjustment.usToneCurveEditorRangeSlider1st = clAdjustment.usToneCurveEditorRangeSlider1st;

            // Convert.ToByte gives 1 for true and 0 for false; these struct members are filled as
            // bytes, while the vignetting and distortion profile switches further down use
            // Convert.ToUInt16.
            stAdjustment.bAutoProcess = Convert.ToByte(clAdjustment.bAutoProcess);

            stAdjustment.bShadingCorrectionSwitchColor = Convert.ToByte(clAdjustment.bShadingCorrectionSwitchColor);

            stAdjustment.bShadingCorrectionSwitchMonochrome = Convert.ToByte(clAdjustment.bShadingCorrectionSwitchMonochrome);

            // Here the shading correction rationals come before the second to fifth range sliders,
            // the reverse of the struct-to-class copy; every assignment is independent, so the
            // order has no effect.
            stAdjustment.srShadingCorrectionRedColor.slNum = clAdjustment.srShadingCorrectionRedColor.slNum;
            stAdjustment.srShadingCorrectionRedColor.slDen = clAdjustment.srShadingCorrectionRedColor.slDen;

            stAdjustment.srShadingCorrectionBlueColor.slNum = clAdjustment.srShadingCorrectionBlueColor.slNum;
            stAdjustment.srShadingCorrectionBlueColor.slDen = clAdjustment.srShadingCorrectionBlueColor.slDen;

            stAdjustment.srShadingCorrectionRedMonochrome.slNum = clAdjustment.srShadingCorrectionRedMonochrome.slNum;
            stAdjustment.srShadingCorrectionRedMonochrome.slDen = clAdjustment.srShadingCorrectionRedMonochrome.slDen;

            stAdjustment.srShadingCorrectionBlueMonochrome.slNum = clAdjustment.srShadingCorrectionBlueMonochrome.slNum;
            stAdjustment.srShadingCorrectionBlueMonochrome.slDen = clAdjustment.srShadingCorrectionBlueMonochrome.slDen;

            stAdjustment.srToneCurveEditorShadowMonochrome.slNum = clAdjustment.srToneCurveEditorShadowMonochrome.slNum;
            stAdjustment.srToneCurveEditorShadowMonochrome.slDen = clAdjustment.srToneCurveEditorShadowMonochrome.slDen;

            stAdjustment.usToneCurveEditorRangeSlider2nd = clAdjustment.usToneCurveEditorRangeSlider2nd;
            stAdjustment.usToneCurveEditorRangeSlider3rd = clAdjustment.usToneCurveEditorRangeSlider3rd;

            stAdjustment.usToneCurveEditorRangeSlider4th = clAdjustment.usToneCurveEditorRangeSlider4th;
            stAdjustment.usToneCurveEditorRangeSlider5th = clAdjustment.usToneCurveEditorRangeSlider5th;

            stAdjustment.usInCameraToneControl = clAdjustment.usInCameraToneControl;

            stAdjustment.usZoomDisplayLeft = clAdjustment.usZoomDisplayLeft;

            stAdjustment.usZoomDisplayTop = clAdjustment.usZoomDisplayTop;

            stAdjustment.usZoomDisplayRight = clAdjustment.usZoomDisplayRight;

            stAdjustment.usZoomDisplayBottom = clAdjustment.usZoomDisplayBottom;

            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = clAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = clAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;

            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = clAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = clAdjustment.usToneCurveEditorRangeSlider4thMonochrome;

            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = clAdjustment.usToneCurveEditorRangeSlider5thMonochrome;

            stAdjustment.srColorModeEffectSlider.slNum = clAdjustment.srColorModeEffectSlider.slNum;
            stAdjustment.srColorModeEffectSlider.slDen = clAdjustment.srColorModeEffectSlider.slDen;

            stAdjustment.srMonochromeToneEffectSlider.slNum = clAdjustment.srMonochromeToneEffectSlider.slNum;
            stAdjustment.srMonochromeToneEffectSlider.slDen = clAdjustment.srMonochromeToneEffectSlider.slDen;

            stAdjustment.srColorAberrationControl.slNum = clAdjustment.srColorAberrationControl.slNum;
            stAdjustment.srColorAberrationControl.slDen = clAdjustment.srColorAberrationControl.slDen;

            // Vignetting manual radius and amount are sent whatever the profile switch holds, so
            // the struct carries both the switch and the manual values.
            stAdjustment.bVignettingProfileSwitchColor = Convert.ToUInt16(clAdjustment.bVignettingProfileSwitchColor);

            stAdjustment.srVignettingManualRadiusColor.slNum = clAdjustment.srVignettingManualRadiusColor.slNum;
            stAdjustment.srVignettingManualRadiusColor.slDen = clAdjustment.srVignettingManualRadiusColor.slDen;

            stAdjustment.srVignettingManualAmountColor.slNum = clAdjustment.srVignettingManualAmountColor.slNum;
            stAdjustment.srVignettingManualAmountColor.slDen = clAdjustment.srVignettingManualAmountColor.slDen;

            stAdjustment.bVignettingProfileSwitchMonochrome = Convert.ToUInt16(clAdjustment.bVignettingProfileSwitchMonochrome);

            stAdjustment.srVignettingManualRadiusMonochrome.slNum = clAdjustment.srVignettingManualRadiusMonochrome.slNum;
            stAdjustment.srVignettingManualRadiusMonochrome.slDen = clAdjustment.srVignettingManualRadiusMonochrome.slDen;

            stAdjustment.srVignettingManualAmountMonochrome.slNum = clAdjustment.srVignettingManualAmountMonochrome.slNum;
            stAdjustment.srVignettingManualAmountMonochrome.slDen = clAdjustment.srVignettingManualAmountMonochrome.slDen;

            stAdjustment.bDistortionProfileSwitchColor = Convert.ToUInt16(clAdjustment.bDistortionProfileSwitchColor);

            stAdjustment.srDistortionProfileControlColor.slNum = clAdjustment.srDistortionProfileControlColor.slNum;
            stAdjustment.srDistortionProfileControlColor.slDen = clAdjustment.srDistortionProfileControlColor.slDen;

            stAdjustment.bDistortionProfileSwitchMonochrome = Convert.ToUInt16(clAdjustment.bDistortionProfileSwitchMonochrome);

            stAdjustment.srDistortionProfileControlMonochrome.slNum = clAdjustment.srDistortionProfileControlMonochrome.slNum;
            stAdjustment.srDistortionProfileControlMonochrome.slDen = clAdjustment.srDistortionProfileControlMonochrome.slDen;

            // Diffraction switches go back through Convert.ToByte, the same as the allowed-off and
            // correction-effect flags below.
            stAdjustment.bDiffractionSwitchColor = Convert.ToByte(clAdjustment.bDiffractionSwitchColor);

            stAdjustment.bDiffractionSwitchMonochrome = Convert.ToByte(clAdjustment.bDiffractionSwitchMonochrome);

            stAdjustment.eToneCurveEditorStringColor = clAdjustment.eToneCurveEditorStringColor;

            stAdjustment.pToneCurveEditorPointsColor = clAdjustment.pToneCurveEditorPointsColor;

            stAdjustment.eToneurveEditorStringMonochrome = clAdjustment.eToneurveEditorStringMonochrome;

            stAdjustment.pToneCurveEditorPointsMonochrome = clAdjustment.pToneCurveEditorPointsMonochrome;

            stAdjustment.bDistortionAllowedOFF = Convert.ToByte(clAdjustment.bDistortionAllowedOFF);

            stAdjustment.bColorAberrationAllowedOFF = Convert.ToByte(clAdjustment.bColorAberrationAllowedOFF);

            stAdjustment.bDistCorrectionEffect = Convert.ToByte(clAdjustment.bDistCorrectionEffect);

            stAdjustment.bCACorrectionEffect = Convert.ToByte(clAdjustment.bCACorrectionEffect);

            stAdjustment.bVignettingCorrectionEffect = Convert.ToByte(clAdjustment.bVignettingCorrectionEffect);

            stAdjustment.srBrightnessValue.slNum = clAdjustment.srBrightnessValue.slNum;
            stAdjustment.srBrightnessValue.slDen = clAdjustment.srBrightnessValue.slDen;

            // Data members with a p prefix are handed over by plain assignment, as in the other
            // direction, with their offsets copied alongside.
            stAdjustment.pMakerNoteData = clAdjustment.pMakerNoteData;

            stAdjustment.uiMakerNoteOffset = clAdjustment.uiMakerNoteOffset;

            stAdjustment.pRawIFDData = clAdjustment.pRawIFDData;

            stAdjustment.uiRawIFDOffset = clAdjustment.uiRawIFDOffset;

            stAdjustment.pToneCurveEditorHistogramMonochrome = clAdjustment.pToneCurveEditorHistogramMonochrome;

            // Nothing is returned; the result is the ref struct, which now holds the class values
            // for every member assigned above.
            stAdjustment.eDuoTonePreset = clAdjustment.eDuoTonePreset;
        }
    }
}
