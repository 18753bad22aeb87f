/*
 * Copies the capability values reported by the image-processing library from a
 * StructDllCapabilityData record into a ClassDllCapabilityData object, along with the UnManagedDll
 * handle they belong to. One static method does all the work in a single straight pass. It stores
 * the handle first, then copies scalar values, Max and Min pairs, and rational Max, Min and Step
 * triples field by field. It turns each numeric switch into a bool by testing for exactly 1.
 * Nothing is validated, scaled, reduced or reordered, so the target holds the source numbers
 * unchanged. Target fields that the method does not assign keep whatever value they had before the
 * call.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Declares no fields and keeps no state. The class only groups the static conversion method,
    /// so callers never need an instance to use it.
    /// </summary>
    public class SetDllCapabilityData
    {
        /// <summary>
        /// Builds an instance with nothing to set up. No part of the conversion depends on an
        /// instance, because DllCapabilityStructDataToClassData is static and reads only its
        /// arguments.
        /// </summary>
        public SetDllCapabilityData()
        {
        }
        ~SetDllCapabilityData()
        {
        }

        /// <summary>
        /// Fills clsCapability in place from stCapability and records hdlDortanexDll in it. Nothing
        /// is returned, so the caller sees the result only through the object it passed in.
        /// clsCapability must be non-null, because the very first assignment dereferences it. A
        /// second call with the same target overwrites every field assigned below, so the object
        /// reflects the latest struct passed in rather than a merge of several calls.
        /// </summary>
        public static void DllCapabilityStructDataToClassData(ClassDllCapabilityData clsCapability, StructDllCapabilityData stCapability, UnManagedDll hdlDortanexDll)
        {
            // Every assignment runs inside this block. If one throws, the fields before the
            // failing line are already written and the rest are not, so the target is left partly
            // updated and no earlier value is restored.
            try
            {
                // The handle is stored before any capability value. A copy that fails partway
                // therefore still leaves the target holding the library handle passed in, and
                // later code that reads clsCapability can reach that handle without keeping its
                // own reference.
                clsCapability.hdlDortanexDll = hdlDortanexDll;

                // These header values are copied one to one with no range check. A usWidth or
                // usHeight of zero, or any usRotate or usProcessMode value, reaches the class
                // exactly as the library reported it.
                clsCapability.ulProcessVersion = stCapability.ulProcessVersion;
                clsCapability.usWidth = stCapability.usWidth;
                clsCapability.usHeight = stCapability.usHeight;
                clsCapability.usRotate = stCapability.usRotate;
                clsCapability.usProcessMode = stCapability.usProcessMode;

                // Each adjustment range arrives as three rationals, Max, Min and Step. Every
                // rational is copied as its separate slNum and slDen parts, never divided out. For
                // example, a Max with slNum 3 and slDen 2 is stored as 3 and 2, not as 1.5, and a
                // zero slDen passes through untouched, so any consumer that turns these into
                // numbers must handle that itself.
                clsCapability.srExposureColorMax.slNum = stCapability.srExposureColorMax.slNum;
                clsCapability.srExposureColorMax.slDen = stCapability.srExposureColorMax.slDen;
                // Min is copied without comparing it to Max. A reported Min of 5/1 with a Max of
                // 2/1 is stored as given, with no swap and no clamp.
                clsCapability.srExposureColorMin.slNum = stCapability.srExposureColorMin.slNum;
                clsCapability.srExposureColorMin.slDen = stCapability.srExposureColorMin.slDen;
                // Step is not checked against the span between Min and Max. A span of -2/1 to 2/1
                // with a Step of 1/3 is kept exactly as three numerator and denominator pairs, and
                // any rounding is left to whatever reads them.
                clsCapability.srExposureColorStep.slNum = stCapability.srExposureColorStep.slNum;
                clsCapability.srExposureColorStep.slDen = stCapability.srExposureColorStep.slDen;
                clsCapability.srContrastColorMax.slNum = stCapability.srContrastColorMax.slNum;
                clsCapability.srContrastColorMax.slDen = stCapability.srContrastColorMax.slDen;
                clsCapability.srContrastColorMin.slNum = stCapability.srContrastColorMin.slNum;
                clsCapability.srContrastColorMin.slDen = stCapability.srContrastColorMin.slDen;
                clsCapability.srContrastColorStep.slNum = stCapability.srContrastColorStep.slNum;
                clsCapability.srContrastColorStep.slDen = stCapability.srContrastColorStep.slDen;
                clsCapability.srShadowColorMax.slNum = stCapability.srShadowColorMax.slNum;
                clsCapability.srShadowColorMax.slDen = stCapability.srShadowColorMax.slDen;
                clsCapability.srShadowColorMin.slNum = stCapability.srShadowColorMin.slNum;
                clsCapability.srShadowColorMin.slDen = stCapability.srShadowColorMin.slDen;
                clsCapability.srShadowColorStep.slNum = stCapability.srShadowColorStep.slNum;
                clsCapability.srShadowColorStep.slDen = stCapability.srShadowColorStep.slDen;
                clsCapability.srHighlightColorMax.slNum = stCapability.srHighlightColorMax.slNum;
                clsCapability.srHighlightColorMax.slDen = stCapability.srHighlightColorMax.slDen;
                clsCapability.srHighlightColorMin.slNum = stCapability.srHighlightColorMin.slNum;
                clsCapability.srHighlightColorMin.slDen = stCapability.srHighlightColorMin.slDen;
                clsCapability.srHighlightColorStep.slNum = stCapability.srHighlightColorStep.slNum;
                clsCapability.srHighlightColorStep.slDen = stCapability.srHighlightColorStep.slDen;
                clsCapability.srSaturationColorMax.slNum = stCapability.srSaturationColorMax.slNum;
                clsCapability.srSaturationColorMax.slDen = stCapability.srSaturationColorMax.slDen;
                clsCapability.srSaturationColorMin.slNum = stCapability.srSaturationColorMin.slNum;
                clsCapability.srSaturationColorMin.slDen = stCapability.srSaturationColorMin.slDen;
                clsCapability.srSaturationColorStep.slNum = stCapability.srSaturationColorStep.slNum;
                clsCapability.srSaturationColorStep.slDen = stCapability.srSaturationColorStep.slDen;
                clsCapability.srSharpnessColorMax.slNum = stCapability.srSharpnessColorMax.slNum;
                clsCapability.srSharpnessColorMax.slDen = stCapability.srSharpnessColorMax.slDen;
                clsCapability.srSharpnessColorMin.slNum = stCapability.srSharpnessColorMin.slNum;
                clsCapability.srSharpnessColorMin.slDen = stCapability.srSharpnessColorMin.slDen;
                clsCapability.srSharpnessColorStep.slNum = stCapability.srSharpnessColorStep.slNum;
                clsCapability.srSharpnessColorStep.slDen = stCapability.srSharpnessColorStep.slDen;
                // The colour block ends with the fill light triple. Together with exposure,
                // contrast, shadow, highlight, saturation and sharpness, that gives seven colour
                // adjustment triples copied in this group.
                clsCapability.srX3FillLightColorMax.slNum = stCapability.srX3FillLightColorMax.slNum;
                clsCapability.srX3FillLightColorMax.slDen = stCapability.srX3FillLightColorMax.slDen;
                clsCapability.srX3FillLightColorMin.slNum = stCapability.srX3FillLightColorMin.slNum;
                clsCapability.srX3FillLightColorMin.slDen = stCapability.srX3FillLightColorMin.slDen;
                clsCapability.srX3FillLightColorStep.slNum = stCapability.srX3FillLightColorStep.slNum;
                clsCapability.srX3FillLightColorStep.slDen = stCapability.srX3FillLightColorStep.slDen;

                // The same Max, Min and Step rationals follow for the monochrome variants, kept in
                // fields separate from the colour set above. A monochrome control therefore reads
                // its limits only from these fields. This block copies no saturation range, unlike
                // the colour block.
                clsCapability.srExposureMonochromeMax.slNum = stCapability.srExposureMonochromeMax.slNum;
                clsCapability.srExposureMonochromeMax.slDen = stCapability.srExposureMonochromeMax.slDen;
                clsCapability.srExposureMonochromeMin.slNum = stCapability.srExposureMonochromeMin.slNum;
                clsCapability.srExposureMonochromeMin.slDen = stCapability.srExposureMonochromeMin.slDen;
                clsCapability.srExposureMonochromeStep.slNum = stCapability.srExposureMonochromeStep.slNum;
                clsCapability.srExposureMonochromeStep.slDen = stCapability.srExposureMonochromeStep.slDen;
                clsCapability.srContrastMonochromeMax.slNum = stCapability.srContrastMonochromeMax.slNum;
                clsCapability.srContrastMonochromeMax.slDen = stCapability.srContrastMonochromeMax.slDen;
                clsCapability.srContrastMonochromeMin.slNum = stCapability.srContrastMonochromeMin.slNum;
                clsCapability.srContrastMonochromeMin.slDen = stCapability.srContrastMonochromeMin.slDen;
                clsCapability.srContrastMonochromeStep.slNum = stCapability.srContrastMonochromeStep.slNum;
                clsCapability.srContrastMonochromeStep.slDen = stCapability.srContrastMonochromeStep.slDen;
                clsCapability.srShadowMonochromeMax.slNum = stCapability.srShadowMonochromeMax.slNum;
                clsCapability.srShadowMonochromeMax.slDen = stCapability.srShadowMonochromeMax.slDen;
                clsCapability.srShadowMonochromeMin.slNum = stCapability.srShadowMonochromeMin.slNum;
                clsCapability.srShadowMonochromeMin.slDen = stCapability.srShadowMonochromeMin.slDen;
                clsCapability.srShadowMonochromeStep.slNum = stCapability.srShadowMonochromeStep.slNum;
                clsCapability.srShadowMonochromeStep.slDen = stCapability.srShadowMonochromeStep.slDen;
                clsCapability.srHighlightMonochromeMax.slNum = stCapability.srHighlightMonochromeMax.slNum;
                clsCapability.srHighlightMonochromeMax.slDen = stCapability.srHighlightMonochromeMax.slDen;
                clsCapability.srHighlightMonochromeMin.slNum = stCapability.srHighlightMonochromeMin.slNum;
                clsCapability.srHighlightMonochromeMin.slDen = stCapability.srHighlightMonochromeMin.slDen;
                clsCapability.srHighlightMonochromeStep.slNum = stCapability.srHighlightMonochromeStep.slNum;
                clsCapability.srHighlightMonochromeStep.slDen = stCapability.srHighlightMonochromeStep.slDen;
                clsCapability.srSharpnessMonochromeMax.slNum = stCapability.srSharpnessMonochromeMax.slNum;
                clsCapability.srSharpnessMonochromeMax.slDen = stCapability.srSharpnessMonochromeMax.slDen;
                clsCapability.srSharpnessMonochromeMin.slNum = stCapability.srSharpnessMonochromeMin.slNum;
                clsCapability.srSharpnessMonochromeMin.slDen = stCapability.srSharpnessMonochromeMin.slDen;
                clsCapability.srSharpnessMonochromeStep.slNum = stCapability.srSharpnessMonochromeStep.slNum;
                clsCapability.srSharpnessMonochromeStep.slDen = stCapability.srSharpnessMonochromeStep.slDen;
                // The monochrome fill light triple closes this group. It is six triples against
                // seven on the colour side, the difference being saturation.
                clsCapability.srX3FillLightMonochromeMax.slNum = stCapability.srX3FillLightMonochromeMax.slNum;
                clsCapability.srX3FillLightMonochromeMax.slDen = stCapability.srX3FillLightMonochromeMax.slDen;
                clsCapability.srX3FillLightMonochromeMin.slNum = stCapability.srX3FillLightMonochromeMin.slNum;
                clsCapability.srX3FillLightMonochromeMin.slDen = stCapability.srX3FillLightMonochromeMin.slDen;
                clsCapability.srX3FillLightMonochromeStep.slNum = stCapability.srX3FillLightMonochromeStep.slNum;
                clsCapability.srX3FillLightMonochromeStep.slDen = stCapability.srX3FillLightMonochromeStep.slDen;

                // Only one highlight correction triple is copied, with no Color or Monochrome
                // suffix, so there is no per-mode split for this range in the target.
                clsCapability.srHighlightCorrectionMax.slNum = stCapability.srHighlightCorrectionMax.slNum;
                clsCapability.srHighlightCorrectionMax.slDen = stCapability.srHighlightCorrectionMax.slDen;
                clsCapability.srHighlightCorrectionMin.slNum = stCapability.srHighlightCorrectionMin.slNum;
                clsCapability.srHighlightCorrectionMin.slDen = stCapability.srHighlightCorrectionMin.slDen;
                clsCapability.srHighlightCorrectionStep.slNum = stCapability.srHighlightCorrectionStep.slNum;
                clsCapability.srHighlightCorrectionStep.slDen = stCapability.srHighlightCorrectionStep.slDen;

                // Colour adjustment limits are plain Max and Min values per channel, with no Step
                // field and no numerator and denominator split. They are copied directly, in red,
                // green and blue order.
                clsCapability.usColorAdjustRedMax = stCapability.usColorAdjustRedMax;
                clsCapability.usColorAdjustRedMin = stCapability.usColorAdjustRedMin;
                clsCapability.usColorAdjustGreenMax = stCapability.usColorAdjustGreenMax;
                clsCapability.usColorAdjustGreenMin = stCapability.usColorAdjustGreenMin;
                clsCapability.usColorAdjustBlueMax = stCapability.usColorAdjustBlueMax;
                clsCapability.usColorAdjustBlueMin = stCapability.usColorAdjustBlueMin;

                // The preset value is copied unchanged. The method does not translate it into any
                // enumeration of its own.
                clsCapability.usWhiteBalancePreset = stCapability.usWhiteBalancePreset;

                // usColorMode is copied as a raw value. Nothing here chooses between the colour
                // and monochrome ranges based on it, so both sets are copied whatever mode is
                // reported.
                clsCapability.usColorMode = stCapability.usColorMode;

                // Noise reduction ranges for colour images cover chroma, luma and banding. Each is
                // a Max, Min and Step rational triple copied part by part.
                clsCapability.srChromaNoiseColorMax.slNum = stCapability.srChromaNoiseColorMax.slNum;
                clsCapability.srChromaNoiseColorMax.slDen = stCapability.srChromaNoiseColorMax.slDen;
                clsCapability.srChromaNoiseColorMin.slNum = stCapability.srChromaNoiseColorMin.slNum;
                clsCapability.srChromaNoiseColorMin.slDen = stCapability.srChromaNoiseColorMin.slDen;
                clsCapability.srChromaNoiseColorStep.slNum = stCapability.srChromaNoiseColorStep.slNum;
                clsCapability.srChromaNoiseColorStep.slDen = stCapability.srChromaNoiseColorStep.slDen;
                // The luma and banding triples share the exact layout of the chroma one, so a new
                // noise range would follow the same six-line pattern.
                clsCapability.srLumaNoiseColorMax.slNum = stCapability.srLumaNoiseColorMax.slNum;
                clsCapability.srLumaNoiseColorMax.slDen = stCapability.srLumaNoiseColorMax.slDen;
                clsCapability.srLumaNoiseColorMin.slNum = stCapability.srLumaNoiseColorMin.slNum;
                clsCapability.srLumaNoiseColorMin.slDen = stCapability.srLumaNoiseColorMin.slDen;
                clsCapability.srLumaNoiseColorStep.slNum = stCapability.srLumaNoiseColorStep.slNum;
                clsCapability.srLumaNoiseColorStep.slDen = stCapability.srLumaNoiseColorStep.slDen;
                clsCapability.srBandingNoiseColorMax.slNum = stCapability.srBandingNoiseColorMax.slNum;
                clsCapability.srBandingNoiseColorMax.slDen = stCapability.srBandingNoiseColorMax.slDen;
                clsCapability.srBandingNoiseColorMin.slNum = stCapability.srBandingNoiseColorMin.slNum;
                clsCapability.srBandingNoiseColorMin.slDen = stCapability.srBandingNoiseColorMin.slDen;
                clsCapability.srBandingNoiseColorStep.slNum = stCapability.srBandingNoiseColorStep.slNum;
                clsCapability.srBandingNoiseColorStep.slDen = stCapability.srBandingNoiseColorStep.slDen;

                // The monochrome noise block covers only luma and banding. No chroma range is
                // copied for monochrome.
                clsCapability.srLumaNoiseMonochromeMax.slNum = stCapability.srLumaNoiseMonochromeMax.slNum;
                clsCapability.srLumaNoiseMonochromeMax.slDen = stCapability.srLumaNoiseMonochromeMax.slDen;
                clsCapability.srLumaNoiseMonochromeMin.slNum = stCapability.srLumaNoiseMonochromeMin.slNum;
                clsCapability.srLumaNoiseMonochromeMin.slDen = stCapability.srLumaNoiseMonochromeMin.slDen;
                clsCapability.srLumaNoiseMonochromeStep.slNum = stCapability.srLumaNoiseMonochromeStep.slNum;
                clsCapability.srLumaNoiseMonochromeStep.slDen = stCapability.srLumaNoiseMonochromeStep.slDen;
                clsCapability.srBandingNoiseMonochromeMax.slNum = stCapability.srBandingNoiseMonochromeMax.slNum;
                clsCapability.srBandingNoiseMonochromeMax.slDen = stCapability.srBandingNoiseMonochromeMax.slDen;
                clsCapability.srBandingNoiseMonochromeMin.slNum = stCapability.srBandingNoiseMonochromeMin.slNum;
                clsCapability.srBandingNoiseMonochromeMin.slDen = stCapability.srBandingNoiseMonochromeMin.slDen;
                clsCapability.srBandingNoiseMonochromeStep.slNum = stCapability.srBandingNoiseMonochromeStep.slNum;
                clsCapability.srBandingNoiseMonochromeStep.slDen = stCapability.srBandingNoiseMonochromeStep.slDen;

                // usColorAberrationSwitch is copied as its raw value and is not turned into a
                // bool, unlike the sc-prefixed switches further down. A reader must compare it
                // against the library's own values rather than test it as true or false.
                clsCapability.usColorAberrationSwitch = stCapability.usColorAberrationSwitch;
                // The profile, red and blue aberration ranges follow, each as a rational triple.
                // No green aberration range is copied in this set.
                clsCapability.srColorAberrationProfileMax.slNum = stCapability.srColorAberrationProfileMax.slNum;
                clsCapability.srColorAberrationProfileMax.slDen = stCapability.srColorAberrationProfileMax.slDen;
                clsCapability.srColorAberrationProfileMin.slNum = stCapability.srColorAberrationProfileMin.slNum;
                clsCapability.srColorAberrationProfileMin.slDen = stCapability.srColorAberrationProfileMin.slDen;
                clsCapability.srColorAberrationProfileStep.slNum = stCapability.srColorAberrationProfileStep.slNum;
                clsCapability.srColorAberrationProfileStep.slDen = stCapability.srColorAberrationProfileStep.slDen;
                clsCapability.srColorAberrationRedMax.slNum = stCapability.srColorAberrationRedMax.slNum;
                clsCapability.srColorAberrationRedMax.slDen = stCapability.srColorAberrationRedMax.slDen;
                clsCapability.srColorAberrationRedMin.slNum = stCapability.srColorAberrationRedMin.slNum;
                clsCapability.srColorAberrationRedMin.slDen = stCapability.srColorAberrationRedMin.slDen;
                clsCapability.srColorAberrationRedStep.slNum = stCapability.srColorAberrationRedStep.slNum;
                clsCapability.srColorAberrationRedStep.slDen = stCapability.srColorAberrationRedStep.slDen;
                clsCapability.srColorAberrationBlueMax.slNum = stCapability.srColorAberrationBlueMax.slNum;
                clsCapability.srColorAberrationBlueMax.slDen = stCapability.srColorAberrationBlueMax.slDen;
                clsCapability.srColorAberrationBlueMin.slNum = stCapability.srColorAberrationBlueMin.slNum;
                clsCapability.srColorAberrationBlueMin.slDen = stCapability.srColorAberrationBlueMin.slDen;
                clsCapability.srColorAberrationBlueStep.slNum = stCapability.srColorAberrationBlueStep.slNum;
                clsCapability.srColorAberrationBlueStep.slDen = stCapability.srColorAberrationBlueStep.slDen;

                // Like the aberration switch, usDefringeSwitch stays a raw value. The hue limits
                // on the next lines are whole values with their own Step field and are copied
                // directly, while range and fuzziness use rationals.
                clsCapability.usDefringeSwitch = stCapability.usDefringeSwitch;
                clsCapability.ssDefringeGreenHueMax = stCapability.ssDefringeGreenHueMax;
                clsCapability.ssDefringeGreenHueMin = stCapability.ssDefringeGreenHueMin;
                clsCapability.ssDefringeGreenHueStep = stCapability.ssDefringeGreenHueStep;
                // The green range and fuzziness triples are copied part by part, so a denominator
                // reported as zero is stored as zero here too.
                clsCapability.srDefringeGreenRangeMax.slNum = stCapability.srDefringeGreenRangeMax.slNum;
                clsCapability.srDefringeGreenRangeMax.slDen = stCapability.srDefringeGreenRangeMax.slDen;
                clsCapability.srDefringeGreenRangeMin.slNum = stCapability.srDefringeGreenRangeMin.slNum;
                clsCapability.srDefringeGreenRangeMin.slDen = stCapability.srDefringeGreenRangeMin.slDen;
                clsCapability.srDefringeGreenRangeStep.slNum = stCapability.srDefringeGreenRangeStep.slNum;
                clsCapability.srDefringeGreenRangeStep.slDen = stCapability.srDefringeGreenRangeStep.slDen;
                clsCapability.srDefringeGreenFuzzinessMax.slNum = stCapability.srDefringeGreenFuzzinessMax.slNum;
                clsCapability.srDefringeGreenFuzzinessMax.slDen = stCapability.srDefringeGreenFuzzinessMax.slDen;
                clsCapability.srDefringeGreenFuzzinessMin.slNum = stCapability.srDefringeGreenFuzzinessMin.slNum;
                clsCapability.srDefringeGreenFuzzinessMin.slDen = stCapability.srDefringeGreenFuzzinessMin.slDen;
                clsCapability.srDefringeGreenFuzzinessStep.slNum = stCapability.srDefringeGreenFuzzinessStep.slNum;
                clsCapability.srDefringeGreenFuzzinessStep.slDen = stCapability.srDefringeGreenFuzzinessStep.slDen;

                // The magenta defringe settings mirror the green ones field for field: hue as
                // whole values, and range and fuzziness as rational triples.
                clsCapability.ssDefringeMagentaHueMax = stCapability.ssDefringeMagentaHueMax;
                clsCapability.ssDefringeMagentaHueMin = stCapability.ssDefringeMagentaHueMin;
                clsCapability.ssDefringeMagentaHueStep = stCapability.ssDefringeMagentaHueStep;
                clsCapability.srDefringeMagentaRangeMax.slNum = stCapability.srDefringeMagentaRangeMax.slNum;
                clsCapability.srDefringeMagentaRangeMax.slDen = stCapability.srDefringeMagentaRangeMax.slDen;
                clsCapability.srDefringeMagentaRangeMin.slNum = stCapability.srDefringeMagentaRangeMin.slNum;
                clsCapability.srDefringeMagentaRangeMin.slDen = stCapability.srDefringeMagentaRangeMin.slDen;
                clsCapability.srDefringeMagentaRangeStep.slNum = stCapability.srDefringeMagentaRangeStep.slNum;
                clsCapability.srDefringeMagentaRangeStep.slDen = stCapability.srDefringeMagentaRangeStep.slDen;
                clsCapability.srDefringeMagentaFuzzinessMax.slNum = stCapability.srDefringeMagentaFuzzinessMax.slNum;
                clsCapability.srDefringeMagentaFuzzinessMax.slDen = stCapability.srDefringeMagentaFuzzinessMax.slDen;
                clsCapability.srDefringeMagentaFuzzinessMin.slNum = stCapability.srDefringeMagentaFuzzinessMin.slNum;
                clsCapability.srDefringeMagentaFuzzinessMin.slDen = stCapability.srDefringeMagentaFuzzinessMin.slDen;
                clsCapability.srDefringeMagentaFuzzinessStep.slNum = stCapability.srDefringeMagentaFuzzinessStep.slNum;
                clsCapability.srDefringeMagentaFuzzinessStep.slDen = stCapability.srDefringeMagentaFuzzinessStep.slDen;

                // Colour mixing limits are per-channel Max and Min pairs with no Step, copied as
                // plain values without any check that Min is below Max.
                clsCapability.usColorMixingRedMax = stCapability.usColorMixingRedMax;
                clsCapability.usColorMixingRedMin = stCapability.usColorMixingRedMin;
                clsCapability.usColorMixingGreenMax = stCapability.usColorMixingGreenMax;
                clsCapability.usColorMixingGreenMin = stCapability.usColorMixingGreenMin;
                clsCapability.usColorMixingBlueMax = stCapability.usColorMixingBlueMax;
                clsCapability.usColorMixingBlueMin = stCapability.usColorMixingBlueMin;

                // The struct reports this switch as a number, and only exactly 1 counts as on. A
                // value of 0 gives false, and so does any other value such as 2. Every numeric
                // switch converted in this method follows this same rule.
                if (stCapability.scFilmGrainSwitch == 1)
                    clsCapability.bFilmGrainSwitch = true;
                else
                    clsCapability.bFilmGrainSwitch = false;

                // The grain size and roughness ranges are copied whether or not the switch above
                // is on, so the target holds the reported limits even while the switch reads
                // false.
                clsCapability.srFilmGrainSizeMax.slNum = stCapability.srFilmGrainSizeMax.slNum;
                clsCapability.srFilmGrainSizeMax.slDen = stCapability.srFilmGrainSizeMax.slDen;
                clsCapability.srFilmGrainSizeMin.slNum = stCapability.srFilmGrainSizeMin.slNum;
                clsCapability.srFilmGrainSizeMin.slDen = stCapability.srFilmGrainSizeMin.slDen;
                clsCapability.srFilmGrainSizeStep.slNum = stCapability.srFilmGrainSizeStep.slNum;
                clsCapability.srFilmGrainSizeStep.slDen = stCapability.srFilmGrainSizeStep.slDen;
                clsCapability.srFilmGrainRoughnessMax.slNum = stCapability.srFilmGrainRoughnessMax.slNum;
                clsCapability.srFilmGrainRoughnessMax.slDen = stCapability.srFilmGrainRoughnessMax.slDen;
                clsCapability.srFilmGrainRoughnessMin.slNum = stCapability.srFilmGrainRoughnessMin.slNum;
                clsCapability.srFilmGrainRoughnessMin.slDen = stCapability.srFilmGrainRoughnessMin.slDen;
                clsCapability.srFilmGrainRoughnessStep.slNum = stCapability.srFilmGrainRoughnessStep.slNum;
                clsCapability.srFilmGrainRoughnessStep.slDen = stCapability.srFilmGrainRoughnessStep.slDen;

                // This switch uses the same exactly-1 rule as the film grain switch. The midpoint
                // and amount ranges below are copied regardless of its result.
                if (stCapability.scVignettingEffectSwitch == 1)
                    clsCapability.bVignettingEffectSwitch = true;
                else
                    clsCapability.bVignettingEffectSwitch = false;

                // The vignetting effect midpoint and amount are both rational triples, copied
                // numerator first and then denominator for Max, Min and Step.
                clsCapability.srVignettingEffectMidpointMax.slNum = stCapability.srVignettingEffectMidpointMax.slNum;
                clsCapability.srVignettingEffectMidpointMax.slDen = stCapability.srVignettingEffectMidpointMax.slDen;
                clsCapability.srVignettingEffectMidpointMin.slNum = stCapability.srVignettingEffectMidpointMin.slNum;
                clsCapability.srVignettingEffectMidpointMin.slDen = stCapability.srVignettingEffectMidpointMin.slDen;
                clsCapability.srVignettingEffectMidpointStep.slNum = stCapability.srVignettingEffectMidpointStep.slNum;
                clsCapability.srVignettingEffectMidpointStep.slDen = stCapability.srVignettingEffectMidpointStep.slDen;
                clsCapability.srVignettingEffectAmountMax.slNum = stCapability.srVignettingEffectAmountMax.slNum;
                clsCapability.srVignettingEffectAmountMax.slDen = stCapability.srVignettingEffectAmountMax.slDen;
                clsCapability.srVignettingEffectAmountMin.slNum = stCapability.srVignettingEffectAmountMin.slNum;
                clsCapability.srVignettingEffectAmountMin.slDen = stCapability.srVignettingEffectAmountMin.slDen;
                clsCapability.srVignettingEffectAmountStep.slNum = stCapability.srVignettingEffectAmountStep.slNum;
                clsCapability.srVignettingEffectAmountStep.slDen = stCapability.srVignettingEffectAmountStep.slDen;

                // Monochrome tone limits are per-channel Max and Min values with no Step, copied
                // unchanged.
                clsCapability.usMonochromeToneRedMax = stCapability.usMonochromeToneRedMax;
                clsCapability.usMonochromeToneRedMin = stCapability.usMonochromeToneRedMin;
                clsCapability.usMonochromeToneGreenMax = stCapability.usMonochromeToneGreenMax;
                clsCapability.usMonochromeToneGreenMin = stCapability.usMonochromeToneGreenMin;
                clsCapability.usMonochromeToneBlueMax = stCapability.usMonochromeToneBlueMax;
                clsCapability.usMonochromeToneBlueMin = stCapability.usMonochromeToneBlueMin;

                // This value is copied raw, without the exactly-1 conversion used for the
                // switches.
                clsCapability.usSpecialUIEnabled = stCapability.usSpecialUIEnabled;

                // The white balance temperature limits use the same numerator and denominator
                // triple as the adjustment sliders, not plain whole values.
                clsCapability.srWhiteBalanceTemperatureMax.slNum = stCapability.srWhiteBalanceTemperatureMax.slNum;
                clsCapability.srWhiteBalanceTemperatureMax.slDen = stCapability.srWhiteBalanceTemperatureMax.slDen;
                clsCapability.srWhiteBalanceTemperatureMin.slNum = stCapability.srWhiteBalanceTemperatureMin.slNum;
                clsCapability.srWhiteBalanceTemperatureMin.slDen = stCapability.srWhiteBalanceTemperatureMin.slDen;
                clsCapability.srWhiteBalanceTemperatureStep.slNum = stCapability.srWhiteBalanceTemperatureStep.slNum;
                clsCapability.srWhiteBalanceTemperatureStep.slDen = stCapability.srWhiteBalanceTemperatureStep.slDen;

                // usTrimmingMode and eAspectRatio are copied straight across without any mapping
                // between the two sides.
                clsCapability.usTrimmingMode = stCapability.usTrimmingMode;
                clsCapability.eAspectRatio = stCapability.eAspectRatio;

                // The colour HP correction switch uses the exactly-1 rule, and the level range
                // that follows is a rational triple copied whatever the switch gives.
                if (stCapability.scColorHPCorrectionSwitch == 1)
                    clsCapability.bColorHPCorrectionSwitch = true;
                else
                    clsCapability.bColorHPCorrectionSwitch = false;

                clsCapability.srColorHPCorrectionLevelMax.slNum = stCapability.srColorHPCorrectionLevelMax.slNum;
                clsCapability.srColorHPCorrectionLevelMax.slDen = stCapability.srColorHPCorrectionLevelMax.slDen;
                clsCapability.srColorHPCorrectionLevelMin.slNum = stCapability.srColorHPCorrectionLevelMin.slNum;
                clsCapability.srColorHPCorrectionLevelMin.slDen = stCapability.srColorHPCorrectionLevelMin.slDen;
                clsCapability.srColorHPCorrectionLevelStep.slNum = stCapability.srColorHPCorrectionLevelStep.slNum;
                clsCapability.srColorHPCorrectionLevelStep.slDen = stCapability.srColorHPCorrectionLevelStep.slDen;
                // This is the monochrome counterpart of the colour HP correction. It is converted
                // and copied the same way, independently of the colour switch above.
                if (stCapability.scMonochromeHPCorrectionSwitch == 1)
                    clsCapability.bMonochromeHPCorrectionSwitch = true;
                else
                    clsCapability.bMonochromeHPCorrectionSwitch = false;

                clsCapability.srMonochromeHPCorrectionLevelMax.slNum = stCapability.srMonochromeHPCorrectionLevelMax.slNum;
                clsCapability.srMonochromeHPCorrectionLevelMax.slDen = stCapability.srMonochromeHPCorrectionLevelMax.slDen;
                clsCapability.srMonochromeHPCorrectionLevelMin.slNum = stCapability.srMonochromeHPCorrectionLevelMin.slNum;
                clsCapability.srMonochromeHPCorrectionLevelMin.slDen = stCapability.srMonochromeHPCorrectionLevelMin.slDen;
                clsCapability.srMonochromeHPCorrectionLevelStep.slNum = stCapability.srMonochromeHPCorrectionLevelStep.slNum;
                clsCapability.srMonochromeHPCorrectionLevelStep.slDen = stCapability.srMonochromeHPCorrectionLevelStep.slDen;

                // The binning setting is copied unchanged, without mapping.
                clsCapability.eBinningSetting = stCapability.eBinningSetting;

                // Residual ranges exist for colour and for monochrome as separate rational
                // triples, copied one after the other.
                clsCapability.srResidualColorMax.slNum = stCapability.srResidualColorMax.slNum;
                clsCapability.srResidualColorMax.slDen = stCapability.srResidualColorMax.slDen;
                clsCapability.srResidualColorMin.slNum = stCapability.srResidualColorMin.slNum;
                clsCapability.srResidualColorMin.slDen = stCapability.srResidualColorMin.slDen;
                clsCapability.srResidualColorStep.slNum = stCapability.srResidualColorStep.slNum;
                clsCapability.srResidualColorStep.slDen = stCapability.srResidualColorStep.slDen;

                clsCapability.srResidualMonochromeMax.slNum = stCapability.srResidualMonochromeMax.slNum;
                clsCapability.srResidualMonochromeMax.slDen = stCapability.srResidualMonochromeMax.slDen;
                clsCapability.srResidualMonochromeMin.slNum = stCapability.srResidualMonochromeMin.slNum;
                clsCapability.srResidualMonochromeMin.slDen = stCapability.srResidualMonochromeMin.slDen;
                clsCapability.srResidualMonochromeStep.slNum = stCapability.srResidualMonochromeStep.slNum;
                clsCapability.srResidualMonochromeStep.slDen = stCapability.srResidualMonochromeStep.slDen;

                // GC removal limits for colour are a plain Max and Min pair. No monochrome pair is
                // copied.
                clsCapability.usGCRemovalColorMax = stCapability.usGCRemovalColorMax;
                clsCapability.usGCRemovalColorMin = stCapability.usGCRemovalColorMin;

                // The DC cropping raw limits are a plain Max and Min pair.
                clsCapability.usDCCroppingRawMax = stCapability.usDCCroppingRawMax;
                clsCapability.usDCCroppingRawMin = stCapability.usDCCroppingRawMin;

                // Preview raw size limits are copied for width and then height, each as a plain
                // Max and Min pair.
                clsCapability.usPreviewRawWidthMax = stCapability.usPreviewRawWidthMax;
                clsCapability.usPreviewRawWidthMin = stCapability.usPreviewRawWidthMin;
                clsCapability.usPreviewRawHeightMax = stCapability.usPreviewRawHeightMax;
                clsCapability.usPreviewRawHeightMin = stCapability.usPreviewRawHeightMin;

                // The monochrome tone preset is copied as a raw value, separately from the
                // per-channel tone limits earlier.
                clsCapability.usMonochromeTonePreset = stCapability.usMonochromeTonePreset;

                // GPU processing and the saved GPU card flag below each use the exactly-1 rule on
                // their own, so one can be true while the other is false.
                if (stCapability.scGPUProcessing == 1)
                    clsCapability.bGPUProcessing = true;
                else
                    clsCapability.bGPUProcessing = false;

                if (stCapability.scStSavedGPUCard == 1)
                    clsCapability.bstSavedGPUCard = true;
                else
                    clsCapability.bstSavedGPUCard = false;

                // The source field already carries a b prefix, yet it is compared with 1. It
                // therefore holds a number, not a bool, and is converted the same way as the sc
                // switches.
                if (stCapability.bPreliminaryFilename == 1)
                    clsCapability.bPreliminaryFilename = true;
                else
                    clsCapability.bPreliminaryFilename = false;

                // The colour tone curve histogram flag gets the same numeric-to-bool conversion.
                // The monochrome histogram flag is converted much later in the method.
                if (stCapability.bToneCurveEditorHistogram == 1)
                    clsCapability.bToneCurveEditorHistogram = true;
                else
                    clsCapability.bToneCurveEditorHistogram = false;

                // The display ratio range is a rational triple.
                clsCapability.srDisplayRatioMax.slNum = stCapability.srDisplayRatioMax.slNum;
                clsCapability.srDisplayRatioMax.slDen = stCapability.srDisplayRatioMax.slDen;
                clsCapability.srDisplayRatioMin.slNum = stCapability.srDisplayRatioMin.slNum;
                clsCapability.srDisplayRatioMin.slDen = stCapability.srDisplayRatioMin.slDen;
                clsCapability.srDisplayRatioStep.slNum = stCapability.srDisplayRatioStep.slNum;
                clsCapability.srDisplayRatioStep.slDen = stCapability.srDisplayRatioStep.slDen;

                // This is the first of four monochrome tone curve editor triples. The shadow,
                // dark, light and highlight curve triples that follow carry no Color or Monochrome
                // suffix.
                clsCapability.srToneCurveEditorHighlightMonochromeMax.slNum = stCapability.srToneCurveEditorHighlightMonochromeMax.slNum;
                clsCapability.srToneCurveEditorHighlightMonochromeMax.slDen = stCapability.srToneCurveEditorHighlightMonochromeMax.slDen;
                clsCapability.srToneCurveEditorHighlightMonochromeMin.slNum = stCapability.srToneCurveEditorHighlightMonochromeMin.slNum;
                clsCapability.srToneCurveEditorHighlightMonochromeMin.slDen = stCapability.srToneCurveEditorHighlightMonochromeMin.slDen;
                clsCapability.srToneCurveEditorHighlightMonochromeStep.slNum = stCapability.srToneCurveEditorHighlightMonochromeStep.slNum;
                clsCapability.srToneCurveEditorHighlightMonochromeStep.slDen = stCapability.srToneCurveEditorHighlightMonochromeStep.slDen;
                // The four curve triples copied here (shadow, dark, light and highlight) each use
                // the same Max, Min and Step numerator and denominator layout.
                clsCapability.srShadowCurveMax.slNum = stCapability.srShadowCurveMax.slNum;
                clsCapability.srShadowCurveMax.slDen = stCapability.srShadowCurveMax.slDen;
                clsCapability.srShadowCurveMin.slNum = stCapability.srShadowCurveMin.slNum;
                clsCapability.srShadowCurveMin.slDen = stCapability.srShadowCurveMin.slDen;
                clsCapability.srShadowCurveStep.slNum = stCapability.srShadowCurveStep.slNum;
                clsCapability.srShadowCurveStep.slDen = stCapability.srShadowCurveStep.slDen;
                clsCapability.srDarkCurveMax.slNum = stCapability.srDarkCurveMax.slNum;
                clsCapability.srDarkCurveMax.slDen = stCapability.srDarkCurveMax.slDen;
                clsCapability.srDarkCurveMin.slNum = stCapability.srDarkCurveMin.slNum;
                clsCapability.srDarkCurveMin.slDen = stCapability.srDarkCurveMin.slDen;
                clsCapability.srDarkCurveStep.slNum = stCapability.srDarkCurveStep.slNum;
                clsCapability.srDarkCurveStep.slDen = stCapability.srDarkCurveStep.slDen;
                clsCapability.srLightCurveMax.slNum = stCapability.srLightCurveMax.slNum;
                clsCapability.srLightCurveMax.slDen = stCapability.srLightCurveMax.slDen;
                clsCapability.srLightCurveMin.slNum = stCapability.srLightCurveMin.slNum;
                clsCapability.srLightCurveMin.slDen = stCapability.srLightCurveMin.slDen;
                clsCapability.srLightCurveStep.slNum = stCapability.srLightCurveStep.slNum;
                clsCapability.srLightCurveStep.slDen = stCapability.srLightCurveStep.slDen;
                clsCapability.srHighlightCurveMax.slNum = stCapability.srHighlightCurveMax.slNum;
                clsCapability.srHighlightCurveMax.slDen = stCapability.srHighlightCurveMax.slDen;
                clsCapability.srHighlightCurveMin.slNum = stCapability.srHighlightCurveMin.slNum;
                clsCapability.srHighlightCurveMin.slDen = stCapability.srHighlightCurveMin.slDen;
                clsCapability.srHighlightCurveStep.slNum = stCapability.srHighlightCurveStep.slNum;
                clsCapability.srHighlightCurveStep.slDen = stCapability.srHighlightCurveStep.slDen;

                // The light and dark monochrome editor ranges are copied here and the shadow one
                // later. The four monochrome editor triples are spread over the method rather than
                // grouped, so adding one means finding its neighbours by name.
                clsCapability.srToneCurveEditorLightMonochromeMax.slNum = stCapability.srToneCurveEditorLightMonochromeMax.slNum;
                clsCapability.srToneCurveEditorLightMonochromeMax.slDen = stCapability.srToneCurveEditorLightMonochromeMax.slDen;
                clsCapability.srToneCurveEditorLightMonochromeMin.slNum = stCapability.srToneCurveEditorLightMonochromeMin.slNum;
                clsCapability.srToneCurveEditorLightMonochromeMin.slDen = stCapability.srToneCurveEditorLightMonochromeMin.slDen;
                clsCapability.srToneCurveEditorLightMonochromeStep.slNum = stCapability.srToneCurveEditorLightMonochromeStep.slNum;
                clsCapability.srToneCurveEditorLightMonochromeStep.slDen = stCapability.srToneCurveEditorLightMonochromeStep.slDen;

                clsCapability.srToneCurveEditorDarkMonochromeMax.slNum = stCapability.srToneCurveEditorDarkMonochromeMax.slNum;
                clsCapability.srToneCurveEditorDarkMonochromeMax.slDen = stCapability.srToneCurveEditorDarkMonochromeMax.slDen;
                clsCapability.srToneCurveEditorDarkMonochromeMin.slNum = stCapability.srToneCurveEditorDarkMonochromeMin.slNum;
                clsCapability.srToneCurveEditorDarkMonochromeMin.slDen = stCapability.srToneCurveEditorDarkMonochromeMin.slDen;
                clsCapability.srToneCurveEditorDarkMonochromeStep.slNum = stCapability.srToneCurveEditorDarkMonochromeStep.slNum;
                clsCapability.srToneCurveEditorDarkMonochromeStep.slDen = stCapability.srToneCurveEditorDarkMonochromeStep.slDen;

                // Zoom limits for each edge, left, top, right and bottom, are copied as Max and
                // Min pairs.
                clsCapability.usZoomLeftMax = stCapability.usZoomLeftMax;
                clsCapability.usZoomLeftMin = stCapability.usZoomLeftMin;
                clsCapability.usZoomTopMax = stCapability.usZoomTopMax;
                clsCapability.usZoomTopMin = stCapability.usZoomTopMin;
                clsCapability.usZoomRightMax = stCapability.usZoomRightMax;
                clsCapability.usZoomRightMin = stCapability.usZoomRightMin;
                clsCapability.usZoomBottomMax = stCapability.usZoomBottomMax;
                clsCapability.usZoomBottomMin = stCapability.usZoomBottomMin;

                // Only the first range slider's limits are copied here. The second to fifth follow
                // after the shading fields.
                clsCapability.usToneCurveEditorRangeSlider1stMax = stCapability.usToneCurveEditorRangeSlider1stMax;
                clsCapability.usToneCurveEditorRangeSlider1stMin = stCapability.usToneCurveEditorRangeSlider1stMin;

                // The auto process flag uses the exactly-1 rule.
                if (stCapability.bAutoProcess == 1)
                    clsCapability.bAutoProcess = true;
                else
                    clsCapability.bAutoProcess = false;

                // Shading correction has separate colour and monochrome switches, each converted
                // on its own. Red and blue rational ranges for both modes follow.
                if (stCapability.bShadingCorrectionSwitchColor == 1)
                    clsCapability.bShadingCorrectionSwitchColor = true;
                else
                    clsCapability.bShadingCorrectionSwitchColor = false;

                if (stCapability.bShadingCorrectionSwitchMonochrome == 1)
                    clsCapability.bShadingCorrectionSwitchMonochrome = true;
                else
                    clsCapability.bShadingCorrectionSwitchMonochrome = false;

                // The red and blue colour shading ranges are copied whether or not the colour
                // shading switch is on.
                clsCapability.srShadingCorrectionRedColorMax.slNum = stCapability.srShadingCorrectionRedColorMax.slNum;
                clsCapability.srShadingCorrectionRedColorMax.slDen = stCapability.srShadingCorrectionRedColorMax.slDen;
                clsCapability.srShadingCorrectionRedColorMin.slNum = stCapability.srShadingCorrectionRedColorMin.slNum;
                clsCapability.srShadingCorrectionRedColorMin.slDen = stCapability.srShadingCorrectionRedColorMin.slDen;
                clsCapability.srShadingCorrectionRedColorStep.slNum = stCapability.srShadingCorrectionRedColorStep.slNum;
                clsCapability.srShadingCorrectionRedColorStep.slDen = stCapability.srShadingCorrectionRedColorStep.slDen;

                clsCapability.srShadingCorrectionBlueColorMax.slNum = stCapability.srShadingCorrectionBlueColorMax.slNum;
                clsCapability.srShadingCorrectionBlueColorMax.slDen = stCapability.srShadingCorrectionBlueColorMax.slDen;
                clsCapability.srShadingCorrectionBlueColorMin.slNum = stCapability.srShadingCorrectionBlueColorMin.slNum;
                clsCapability.srShadingCorrectionBlueColorMin.slDen = stCapability.srShadingCorrectionBlueColorMin.slDen;
                clsCapability.srShadingCorrectionBlueColorStep.slNum = stCapability.srShadingCorrectionBlueColorStep.slNum;
                clsCapability.srShadingCorrectionBlueColorStep.slDen = stCapability.srShadingCorrectionBlueColorStep.slDen;

                // The monochrome shading ranges also come as red and blue triples, mirroring the
                // colour ones.
                clsCapability.srShadingCorrectionRedMonochromeMax.slNum = stCapability.srShadingCorrectionRedMonochromeMax.slNum;
                clsCapability.srShadingCorrectionRedMonochromeMax.slDen = stCapability.srShadingCorrectionRedMonochromeMax.slDen;
                clsCapability.srShadingCorrectionRedMonochromeMin.slNum = stCapability.srShadingCorrectionRedMonochromeMin.slNum;
                clsCapability.srShadingCorrectionRedMonochromeMin.slDen = stCapability.srShadingCorrectionRedMonochromeMin.slDen;
                clsCapability.srShadingCorrectionRedMonochromeStep.slNum = stCapability.srShadingCorrectionRedMonochromeStep.slNum;
                clsCapability.srShadingCorrectionRedMonochromeStep.slDen = stCapability.srShadingCorrectionRedMonochromeStep.slDen;
                clsCapability.srShadingCorrectionBlueMonochromeMax.slNum = stCapability.srShadingCorrectionBlueMonochromeMax.slNum;
                clsCapability.srShadingCorrectionBlueMonochromeMax.slDen = stCapability.srShadingCorrectionBlueMonochromeMax.slDen;
                clsCapability.srShadingCorrectionBlueMonochromeMin.slNum = stCapability.srShadingCorrectionBlueMonochromeMin.slNum;
                clsCapability.srShadingCorrectionBlueMonochromeMin.slDen = stCapability.srShadingCorrectionBlueMonochromeMin.slDen;
                clsCapability.srShadingCorrectionBlueMonochromeStep.slNum = stCapability.srShadingCorrectionBlueMonochromeStep.slNum;
                clsCapability.srShadingCorrectionBlueMonochromeStep.slDen = stCapability.srShadingCorrectionBlueMonochromeStep.slDen;

                // This is the shadow monochrome editor range, the last of the four monochrome
                // editor triples.
                clsCapability.srToneCurveEditorShadowMonochromeMax.slNum = stCapability.srToneCurveEditorShadowMonochromeMax.slNum;
                clsCapability.srToneCurveEditorShadowMonochromeMax.slDen = stCapability.srToneCurveEditorShadowMonochromeMax.slDen;
                clsCapability.srToneCurveEditorShadowMonochromeMin.slNum = stCapability.srToneCurveEditorShadowMonochromeMin.slNum;
                clsCapability.srToneCurveEditorShadowMonochromeMin.slDen = stCapability.srToneCurveEditorShadowMonochromeMin.slDen;
                clsCapability.srToneCurveEditorShadowMonochromeStep.slNum = stCapability.srToneCurveEditorShadowMonochromeStep.slNum;
                clsCapability.srToneCurveEditorShadowMonochromeStep.slDen = stCapability.srToneCurveEditorShadowMonochromeStep.slDen;

                // Range sliders two through five are each a Max and Min pair, completing the set
                // begun with the first slider above.
                clsCapability.usToneCurveEditorRangeSlider2ndMax = stCapability.usToneCurveEditorRangeSlider2ndMax;
                clsCapability.usToneCurveEditorRangeSlider2ndMin = stCapability.usToneCurveEditorRangeSlider2ndMin;
                clsCapability.usToneCurveEditorRangeSlider3rdMax = stCapability.usToneCurveEditorRangeSlider3rdMax;
                clsCapability.usToneCurveEditorRangeSlider3rdMin = stCapability.usToneCurveEditorRangeSlider3rdMin;
                clsCapability.usToneCurveEditorRangeSlider4thMax = stCapability.usToneCurveEditorRangeSlider4thMax;
                clsCapability.usToneCurveEditorRangeSlider4thMin = stCapability.usToneCurveEditorRangeSlider4thMin;
                clsCapability.usToneCurveEditorRangeSlider5thMax = stCapability.usToneCurveEditorRangeSlider5thMax;
                clsCapability.usToneCurveEditorRangeSlider5thMin = stCapability.usToneCurveEditorRangeSlider5thMin;

                // Zoom display edge limits are kept apart from the zoom limits copied earlier and
                // follow the same left, top, right, bottom order.
                clsCapability.usZoomDisplayLeftMax = stCapability.usZoomDisplayLeftMax;
                clsCapability.usZoomDisplayLeftMin = stCapability.usZoomDisplayLeftMin;
                clsCapability.usZoomDisplayTopMax = stCapability.usZoomDisplayTopMax;
                clsCapability.usZoomDisplayTopMin = stCapability.usZoomDisplayTopMin;
                clsCapability.usZoomDisplayRightMax = stCapability.usZoomDisplayRightMax;
                clsCapability.usZoomDisplayRightMin = stCapability.usZoomDisplayRightMin;
                clsCapability.usZoomDisplayBottomMax = stCapability.usZoomDisplayBottomMax;
                clsCapability.usZoomDisplayBottomMin = stCapability.usZoomDisplayBottomMin;

                // In-camera tone control is a plain Max and Min pair.
                clsCapability.usInCameraToneControlMax = stCapability.usInCameraToneControlMax;
                clsCapability.usInCameraToneControlMin = stCapability.usInCameraToneControlMin;

                // The monochrome range sliders one to five are copied together here, while the
                // colour sliders are split across the method.
                clsCapability.usToneCurveEditorRangeSlider1stMonochromeMax = stCapability.usToneCurveEditorRangeSlider1stMonochromeMax;
                clsCapability.usToneCurveEditorRangeSlider1stMonochromeMin = stCapability.usToneCurveEditorRangeSlider1stMonochromeMin;
                clsCapability.usToneCurveEditorRangeSlider2ndMonochromeMax = stCapability.usToneCurveEditorRangeSlider2ndMonochromeMax;
                clsCapability.usToneCurveEditorRangeSlider2ndMonochromeMin = stCapability.usToneCurveEditorRangeSlider2ndMonochromeMin;
                clsCapability.usToneCurveEditorRangeSlider3rdMonochromeMax = stCapability.usToneCurveEditorRangeSlider3rdMonochromeMax;
                clsCapability.usToneCurveEditorRangeSlider3rdMonochromeMin = stCapability.usToneCurveEditorRangeSlider3rdMonochromeMin;
                clsCapability.usToneCurveEditorRangeSlider4thMonochromeMax = stCapability.usToneCurveEditorRangeSlider4thMonochromeMax;
                clsCapability.usToneCurveEditorRangeSlider4thMonochromeMin = stCapability.usToneCurveEditorRangeSlider4thMonochromeMin;
                clsCapability.usToneCurveEditorRangeSlider5thMonochromeMax = stCapability.usToneCurveEditorRangeSlider5thMonochromeMax;
                clsCapability.usToneCurveEditorRangeSlider5thMonochromeMin = stCapability.usToneCurveEditorRangeSlider5thMonochromeMin;

                // Effect slider ranges for colour mode and for monochrome tone are rational
                // triples.
                clsCapability.srColorModeEffectSliderMax.slNum = stCapability.srColorModeEffectSliderMax.slNum;
                clsCapability.srColorModeEffectSliderMax.slDen = stCapability.srColorModeEffectSliderMax.slDen;
                clsCapability.srColorModeEffectSliderMin.slNum = stCapability.srColorModeEffectSliderMin.slNum;
                clsCapability.srColorModeEffectSliderMin.slDen = stCapability.srColorModeEffectSliderMin.slDen;
                clsCapability.srColorModeEffectSliderStep.slNum = stCapability.srColorModeEffectSliderStep.slNum;
                clsCapability.srColorModeEffectSliderStep.slDen = stCapability.srColorModeEffectSliderStep.slDen;

                clsCapability.srMonochromeToneEffectSliderMax.slNum = stCapability.srMonochromeToneEffectSliderMax.slNum;
                clsCapability.srMonochromeToneEffectSliderMax.slDen = stCapability.srMonochromeToneEffectSliderMax.slDen;
                clsCapability.srMonochromeToneEffectSliderMin.slNum = stCapability.srMonochromeToneEffectSliderMin.slNum;
                clsCapability.srMonochromeToneEffectSliderMin.slDen = stCapability.srMonochromeToneEffectSliderMin.slDen;
                clsCapability.srMonochromeToneEffectSliderStep.slNum = stCapability.srMonochromeToneEffectSliderStep.slNum;
                clsCapability.srMonochromeToneEffectSliderStep.slDen = stCapability.srMonochromeToneEffectSliderStep.slDen;

                // The aberration control range is separate from the profile, red and blue
                // aberration ranges copied earlier.
                clsCapability.srColorAberrationControlMax.slNum = stCapability.srColorAberrationControlMax.slNum;
                clsCapability.srColorAberrationControlMax.slDen = stCapability.srColorAberrationControlMax.slDen;
                clsCapability.srColorAberrationControlMin.slNum = stCapability.srColorAberrationControlMin.slNum;
                clsCapability.srColorAberrationControlMin.slDen = stCapability.srColorAberrationControlMin.slDen;
                clsCapability.srColorAberrationControlStep.slNum = stCapability.srColorAberrationControlStep.slNum;
                clsCapability.srColorAberrationControlStep.slDen = stCapability.srColorAberrationControlStep.slDen;

                // This is written as a conditional expression instead of if/else, but the rule is
                // the same: only 1 gives true.
                clsCapability.bVignettingProfileSwitchColor = (stCapability.bVignettingProfileSwitchColor == 1) ? true : false;

                // The manual vignetting radius and amount ranges for colour are copied even when
                // the profile switch above converts to false.
                clsCapability.srVignettingManualRadiusColorMax.slNum = stCapability.srVignettingManualRadiusColorMax.slNum;
                clsCapability.srVignettingManualRadiusColorMax.slDen = stCapability.srVignettingManualRadiusColorMax.slDen;
                clsCapability.srVignettingManualRadiusColorMin.slNum = stCapability.srVignettingManualRadiusColorMin.slNum;
                clsCapability.srVignettingManualRadiusColorMin.slDen = stCapability.srVignettingManualRadiusColorMin.slDen;
                clsCapability.srVignettingManualRadiusColorStep.slNum = stCapability.srVignettingManualRadiusColorStep.slNum;
                clsCapability.srVignettingManualRadiusColorStep.slDen = stCapability.srVignettingManualRadiusColorStep.slDen;

                clsCapability.srVignettingManualAmountColorMax.slNum = stCapability.srVignettingManualAmountColorMax.slNum;
                clsCapability.srVignettingManualAmountColorMax.slDen = stCapability.srVignettingManualAmountColorMax.slDen;
                clsCapability.srVignettingManualAmountColorMin.slNum = stCapability.srVignettingManualAmountColorMin.slNum;
                clsCapability.srVignettingManualAmountColorMin.slDen = stCapability.srVignettingManualAmountColorMin.slDen;
                clsCapability.srVignettingManualAmountColorStep.slNum = stCapability.srVignettingManualAmountColorStep.slNum;
                clsCapability.srVignettingManualAmountColorStep.slDen = stCapability.srVignettingManualAmountColorStep.slDen;

                // The monochrome profile switch and its radius and amount ranges mirror the colour
                // set.
                clsCapability.bVignettingProfileSwitchMonochrome = (stCapability.bVignettingProfileSwitchMonochrome == 1) ? true : false;

                clsCapability.srVignettingManualRadiusMonochromeMax.slNum = stCapability.srVignettingManualRadiusMonochromeMax.slNum;
                clsCapability.srVignettingManualRadiusMonochromeMax.slDen = stCapability.srVignettingManualRadiusMonochromeMax.slDen;
                clsCapability.srVignettingManualRadiusMonochromeMin.slNum = stCapability.srVignettingManualRadiusMonochromeMin.slNum;
                clsCapability.srVignettingManualRadiusMonochromeMin.slDen = stCapability.srVignettingManualRadiusMonochromeMin.slDen;
                clsCapability.srVignettingManualRadiusMonochromeStep.slNum = stCapability.srVignettingManualRadiusMonochromeStep.slNum;
                clsCapability.srVignettingManualRadiusMonochromeStep.slDen = stCapability.srVignettingManualRadiusMonochromeStep.slDen;

                clsCapability.srVignettingManualAmountMonochromeMax.slNum = stCapability.srVignettingManualAmountMonochromeMax.slNum;
                clsCapability.srVignettingManualAmountMonochromeMax.slDen = stCapability.srVignettingManualAmountMonochromeMax.slDen;
                clsCapability.srVignettingManualAmountMonochromeMin.slNum = stCapability.srVignettingManualAmountMonochromeMin.slNum;
                clsCapability.srVignettingManualAmountMonochromeMin.slDen = stCapability.srVignettingManualAmountMonochromeMin.slDen;
                clsCapability.srVignettingManualAmountMonochromeStep.slNum = stCapability.srVignettingManualAmountMonochromeStep.slNum;
                clsCapability.srVignettingManualAmountMonochromeStep.slDen = stCapability.srVignettingManualAmountMonochromeStep.slDen;

                // Distortion profile switches and control ranges come colour first, then
                // monochrome, each switch converted with the exactly-1 rule.
                clsCapability.bDistortionProfileSwitchColor = (stCapability.bDistortionProfileSwitchColor == 1) ? true : false;

                clsCapability.srDistortionProfileControlColorMax.slNum = stCapability.srDistortionProfileControlColorMax.slNum;
                clsCapability.srDistortionProfileControlColorMax.slDen = stCapability.srDistortionProfileControlColorMax.slDen;
                clsCapability.srDistortionProfileControlColorMin.slNum = stCapability.srDistortionProfileControlColorMin.slNum;
                clsCapability.srDistortionProfileControlColorMin.slDen = stCapability.srDistortionProfileControlColorMin.slDen;
                clsCapability.srDistortionProfileControlColorStep.slNum = stCapability.srDistortionProfileControlColorStep.slNum;
                clsCapability.srDistortionProfileControlColorStep.slDen = stCapability.srDistortionProfileControlColorStep.slDen;

                clsCapability.bDistortionProfileSwitchMonochrome = (stCapability.bDistortionProfileSwitchMonochrome == 1) ? true : false;

                clsCapability.srDistortionProfileControlMonochromeMax.slNum = stCapability.srDistortionProfileControlMonochromeMax.slNum;
                clsCapability.srDistortionProfileControlMonochromeMax.slDen = stCapability.srDistortionProfileControlMonochromeMax.slDen;
                clsCapability.srDistortionProfileControlMonochromeMin.slNum = stCapability.srDistortionProfileControlMonochromeMin.slNum;
                clsCapability.srDistortionProfileControlMonochromeMin.slDen = stCapability.srDistortionProfileControlMonochromeMin.slDen;
                clsCapability.srDistortionProfileControlMonochromeStep.slNum = stCapability.srDistortionProfileControlMonochromeStep.slNum;
                clsCapability.srDistortionProfileControlMonochromeStep.slDen = stCapability.srDistortionProfileControlMonochromeStep.slDen;

                // Diffraction has switches only, one per mode, with no range copied.
                clsCapability.bDiffractionSwitchColor = (stCapability.bDiffractionSwitchColor == 1) ? true : false;
                clsCapability.bDiffractionSwitchMonochrome = (stCapability.bDiffractionSwitchMonochrome == 1) ? true : false;

                // Source and target names differ here: the struct field
                // eToneCurveEditorStringColor is stored in usToneCurveEditorStringColor, so a
                // search by either name alone misses the other side.
                clsCapability.usToneCurveEditorStringColor = stCapability.eToneCurveEditorStringColor;
                clsCapability.bToneCurveEditorPointsColor = (stCapability.bToneCurveEditorPointsColor == 1) ? true : false;

                // The monochrome counterpart keeps the same name on both sides, spelled as it
                // stands. Its points flag uses the exactly-1 rule.
                clsCapability.usToneurveEditorStringMonochrome = stCapability.usToneurveEditorStringMonochrome;
                clsCapability.bToneCurveEditorPointsMonochrome = (stCapability.bToneCurveEditorPointsMonochrome == 1) ? true : false;

                // The allowed-off and correction-effect flags below are each converted
                // independently. None of them depends on the value of another.
                clsCapability.bDistortionAllowedOFF = (stCapability.bDistortionAllowedOFF == 1) ? true : false;

                clsCapability.bColorAberrationAllowedOFF = (stCapability.bColorAberrationAllowedOFF == 1) ? true : false;

                clsCapability.bDistCorrectionEffect = (stCapability.bDistCorrectionEffect == 1) ? true : false;

                clsCapability.bCACorrectionEffect = (stCapability.bCACorrectionEffect == 1) ? true : false;

                clsCapability.bVignettingCorrectionEffect = (stCapability.bVignettingCorrectionEffect == 1) ? true : false;

                // This flag marks maker note data. The offset Max and Min that follow are copied
                // whether the flag is true or false.
                clsCapability.bMakerNoteData = (stCapability.bMakerNoteData == 1) ? true : false;

                clsCapability.uiMakerNoteOffsetMax = stCapability.uiMakerNoteOffsetMax;
                clsCapability.uiMakerNoteOffsetMin = stCapability.uiMakerNoteOffsetMin;

                // The raw IFD flag and offset limits follow the same pattern as the maker note
                // fields.
                clsCapability.bRawIFDData = (stCapability.bRawIFDData == 1) ? true : false;

                clsCapability.uiRawIFDOffsetMax = stCapability.uiRawIFDOffsetMax;
                clsCapability.uiRawIFDOffsetMin = stCapability.uiRawIFDOffsetMin;

                // This is the monochrome tone curve histogram flag, the counterpart of the colour
                // flag converted earlier.
                clsCapability.bToneCurveEditorHistogramMonochrome = (stCapability.bToneCurveEditorHistogramMonochrome == 1) ? true : false;

                // Another name mismatch: the struct field usDuoTonePreset is stored as
                // usColorModeDuoTonePreset.
                clsCapability.usColorModeDuoTonePreset = stCapability.usDuoTonePreset;

                // This line runs only after every copy above has succeeded, and it writes zero
                // into usAdjustmentVariable1 of the stCapability parameter. That field is not read
                // anywhere above, so none of the values stored in clsCapability depend on it.
                stCapability.usAdjustmentVariable1 = 0;
            }
            catch (Exception ex)
            {
                // The caught exception is thrown again, so callers receive the same exception
                // object and must deal with a partly filled clsCapability themselves. Nothing here
                // logs or wraps the exception.
                throw ex;
            }
        }
    }
}
