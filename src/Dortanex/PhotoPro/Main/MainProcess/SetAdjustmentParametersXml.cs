/*
 * Moves image-adjustment values between a StructAdjustmentParametersFloat and two stores: the
 * "Filter/..." keyed values handled by PreferenceManager, and the CustomAdjustColorEntry and
 * CustomAdjustBWEntry records used for custom scenes. For X3F, X3I, DNG and TIFF files the values
 * split into a color group and a monochrome group chosen by eProcessMode; every other file type
 * uses only the nine JT keys. Values are written as ToString text and read back through
 * floatParse, which fills the struct field by ref. Every load path also settles the aspect ratio,
 * recomputes the trimming rectangle from the image size, and applies version gates that can force
 * or remap the distortion and color aberration switches. setAspectForDng is the shared helper that
 * lets DNG and TIFF files take their aspect from a tag in the file's IFD list.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Apart from the finalizer, every member is either a const tag path or a static method, so
    /// callers never need an instance. Each const is a key handed to
    /// PreferenceManager.setSPhotoproXMLFileValue and getSPhotoproXMLFileStringValue. A value
    /// survives a save and reload only if the write method and the read method use the same
    /// constant for it. Renaming a path string therefore orphans any values already stored under
    /// the old path.
    /// </summary>
    public class SetAdjustmentParametersXml
    {
        #region SPhotoproSettingFile XML Tag

        #region Color XML Tag
        // Color Exposure
        public const string conststag_X3F_Brightness = "Filter/X3F_Brightness";
        // Color Contrast
        public const string conststag_X3F_Contrast = "Filter/X3F_Contrast";
        // Color Shadow
        public const string conststag_X3F_Shadow = "Filter/X3F_Shadow";
        // Color Hilight
        public const string conststag_X3F_Hilight = "Filter/X3F_Hilight";
        // Color Saturation
        public const string conststag_X3F_Saturation = "Filter/X3F_Saturation";
        // Color Sharpness
        public const string conststag_X3F_Sharpness = "Filter/X3F_Sharpness";
        // Color Fill Light
        public const string conststag_X3F_FillLight = "Filter/X3F_FillLight";

        // Monochrome Exposure
        public const string conststag_X3F_BrightnessBW = "Filter/X3F_BrightnessBW";
        // Monochrome Contrast
        public const string conststag_X3F_ContrasBWt = "Filter/X3F_ContrastBW";
        // Monochrome Shadow
        public const string conststag_X3F_ShadowBW = "Filter/X3F_ShadowBW";
        // Monochrome Highlight
        public const string conststag_X3F_HilightBW = "Filter/X3F_HilightBW";
        // Monochrome Sharpness
        public const string conststag_X3F_SharpnessBW = "Filter/X3F_SharpnessBW";
        // Monochrome Fill Light
        public const string conststag_X3F_FillLightBW = "Filter/X3F_FillLightBW";

        /// <summary>
        /// These are the per-channel color adjustment keys. The write method fills them from
        /// usColorAdjustRed, Green and Blue only when eProcessMode equals COLOR. The read method
        /// loads them in its else branch, which runs for every eProcessMode other than MONOCHRO. As
        /// a result, a mode value that is neither COLOR nor MONOCHRO writes nothing here but still
        /// reads these keys on load.
        /// </summary>
        public const string conststag_X3F_ColorR = "Filter/X3F_ColorR";
        public const string conststag_X3F_ColorG = "Filter/X3F_ColorG";
        public const string conststag_X3F_ColorB = "Filter/X3F_ColorB";

        /// <summary>
        /// Despite the Color in their names, these keys hold the monochrome mixing weights
        /// usColorMixingRed, Green and Blue. They are written and read only in the MONOCHRO
        /// branches. The write method's locals start at 0.33, 0.33 and 0.34, which sum to 1.0.
        /// </summary>
        public const string conststag_X3F_ColorBW_R = "Filter/X3F_ColorBW_R";
        public const string conststag_X3F_ColorBW_G = "Filter/X3F_ColorBW_G";
        public const string conststag_X3F_ColorBW_B = "Filter/X3F_ColorBW_B";

        /// <summary>
        /// These are the film grain keys, used by the monochrome branches only. GrainState holds
        /// usFilmGrainSwitch as float text. The custom-scene monochrome entry keeps the same switch
        /// as a bool in State, so the two stores encode the switch differently. The entry
        /// conversion methods translate between the two with a zero test.
        /// </summary>
        public const string conststag_X3F_GrainState = "Filter/X3F_GrainState";
        public const string conststag_X3F_GrainSize = "Filter/X3F_GrainSize";
        public const string conststag_X3F_GrainRoughness = "Filter/X3F_GrainRoughness";

        /// <summary>
        /// These keys cover highlight correction, white balance preset, white balance temperature
        /// and color mode, all in the color branch only. The first key's path ends in
        /// X3F_Hilight_Correct, so a setting file must use that exact text whatever the constant is
        /// called. The write method's locals start at 1 for highlight correction and 5000 for
        /// temperature.
        /// </summary>
        public const string conststag_X3F_HilightCorrection = "Filter/X3F_Hilight_Correct";
        public const string conststag_X3F_WhiteBalancePreset = "Filter/X3F_WhiteBalancePreset";
        public const string conststag_X3F_WhiteBalanceTemp = "Filter/X3F_WhiteBalanceTemp";
        public const string conststag_X3F_ColorMode = "Filter/X3F_ColorMode";

        /// <summary>
        /// The noise keys are split by mode. The three keys ending in Color plus ResidualNoiseColor
        /// belong to the color branch, and the two Monochrome keys plus ResidualNoiseMonochrome
        /// belong to the monochrome branch. The residual keys map to the struct fields
        /// srResidualColor and srResidualMonochrome, whose names lack the word Noise.
        /// </summary>
        public const string conststag_X3F_ChromaNoiseColor = "Filter/X3F_ChromaNoiseColor";
        public const string conststag_X3F_LumaNoiseColor = "Filter/X3F_LumaNoiseColor";
        public const string conststag_X3F_BandingNoiseColor = "Filter/X3F_BandingNoiseColor";
        public const string conststag_X3F_LumaNoiseMonochrome = "Filter/X3F_LumaNoiseMonochrome";
        public const string conststag_X3F_BandingNoiseMonochrome = "Filter/X3F_BandingNoiseMonochrome";
        public const string conststag_X3F_ResidualNoiseColor = "Filter/X3F_ResidualNoiseColor";
        public const string conststag_X3F_ResidualNoiseMonochrome = "Filter/X3F_ResidualNoiseMonochrome";

        /// <summary>
        /// These are the chromatic aberration keys for the color branch. On read, a gate may apply:
        /// bColorAberrationAllowedOFF is 0 and the masked process version matches one of the two
        /// checked constants. When it does, the profile key is never read and the switch is
        /// replaced by getColorAberrationSwitchStatus of its stored value. Red and blue are read in
        /// either case.
        /// </summary>
        public const string conststag_X3F_ColorAberrationSwitch = "Filter/X3F_ColorAberrationSwitch";
        public const string conststag_X3F_ColorAberrationProfile = "Filter/X3F_ColorAberrationProfile";
        public const string conststag_X3F_ColorAberrationRed = "Filter/X3F_ColorAberrationRed";
        public const string conststag_X3F_ColorAberrationBlue = "Filter/X3F_ColorAberrationBlue";

        /// <summary>
        /// These are the defringe keys, color branch only. The two hue values come from the
        /// ss-prefixed struct fields; range and fuzziness come from sr-prefixed ones. All are
        /// stored as float text and parsed back the same way.
        /// </summary>
        public const string conststag_X3F_DefringeSwitch = "Filter/X3F_DefringeSwitch";
        public const string conststag_X3F_DefringeGreenHue = "Filter/X3F_DefringeGreenHue";
        public const string conststag_X3F_DefringeGreenRange = "Filter/X3F_DefringeGreenRange";
        public const string conststag_X3F_DefringeGreenFuzziness = "Filter/X3F_DefringeGreenFuzziness";
        public const string conststag_X3F_DefringeMagentaHue = "Filter/X3F_DefringeMagentaHue";
        public const string conststag_X3F_DefringeMagentaRange = "Filter/X3F_DefringeMagentaRange";
        public const string conststag_X3F_DefringeMagentaFuzziness = "Filter/X3F_DefringeMagentaFuzziness";

        /// <summary>
        /// These are the vignetting effect keys for the monochrome branch, separate from the
        /// per-mode vignetting profile keys further down. The switch key is fed from
        /// usVignettingEffectSwitch through a local named eVignettingEffectSwitch. The custom-scene
        /// monochrome entry calls these VignettingSwitch, VignettingMidPoint and VignettingAmount.
        /// </summary>
        public const string conststag_X3F_VignettingEffectSwitch = "Filter/X3F_VignettingEffectSwitch";
        public const string conststag_X3F_VignettingEffectMidpoint = "Filter/X3F_VignettingEffectMidpoint";
        public const string conststag_X3F_VignettingEffectAmount = "Filter/X3F_VignettingEffectAmount";

        /// <summary>
        /// These are the monochrome tone channel keys. The write method's locals start at 1 for
        /// each channel. They are read and written only when eProcessMode is MONOCHRO, and the
        /// custom-scene monochrome entry calls them ToneR, ToneG and ToneB.
        /// </summary>
        public const string conststag_X3F_MonochromeToneRed = "Filter/X3F_MonochromeToneRed";
        public const string conststag_X3F_MonochromeToneGreen = "Filter/X3F_MonochromeToneGreen";
        public const string conststag_X3F_MonochromeToneBlue = "Filter/X3F_MonochromeToneBlue";

        /// <summary>
        /// Hpc holds bColorHPCorrectionSwitch in the color branch, and HpcBW holds
        /// bMonochromeHPCorrectionSwitch in the monochrome branch. Both switches are floats in the
        /// struct, so they are stored as float text such as "0" or "1" rather than as true or
        /// false.
        /// </summary>
        public const string conststag_X3F_Hpc = "Filter/X3F_Hpc";
        public const string conststag_X3F_HpcBW = "Filter/X3F_HpcBW";

        /// <summary>
        /// Despite the short constant name, this tag path ends in GhostColorRemovalColor. It
        /// carries usGCRemovalColor in the color branch only, and the write method's local for it
        /// starts at 1.
        /// </summary>
        public const string conststag_X3F_Ghost = "Filter/X3F_GhostColorRemovalColor";
        /// <summary>
        /// After the mode branches, this key is written for every X3F, X3I, DNG or TIFF file
        /// whatever eProcessMode is. The value is the integer of an E_ASPECT_RATIO_SETTING. The
        /// read method parses it with int.TryParse, so text that is missing or not an integer
        /// becomes enum value 0.
        /// </summary>
        public const string conststag_X3F_AspectRatio = "Filter/X3F_AspectRatio";
        /// <summary>
        /// This key records imageFileInfo.DataFormat at save time. The read method compares the
        /// stored format with the file's current DataFormat to choose how to convert the saved
        /// aspect ratio, so this key and the aspect key are written as a pair.
        /// </summary>
        public const string conststag_X3F_RawDataFormat = "Filter/X3F_RawDataFormat";

        /// <summary>
        /// The JT keys serve every file type outside X3F, X3I, DNG and TIFF. They reuse the color
        /// struct fields, such as srExposureColor, and are written and read with no eProcessMode
        /// test and no aspect or trimming handling. Fill light is not among them.
        /// </summary>
        public const string conststag_JT_Brightness = "Filter/JT_Brightness";
        public const string conststag_JT_Contrast = "Filter/JT_Contrast";
        public const string conststag_JT_Shadow = "Filter/JT_Shadow";
        public const string conststag_JT_Hilight = "Filter/JT_Hilight";
        public const string conststag_JT_Saturation = "Filter/JT_Saturation";
        public const string conststag_JT_Sharpness = "Filter/JT_Sharpness";

        /// <summary>
        /// These JT channel keys are fed from the same usColorAdjustRed, Green and Blue fields as
        /// the X3F ColorR, G and B keys. Which set a value lands in depends only on
        /// imageFileInfo.FileType.
        /// </summary>
        public const string conststag_JT_ColorR = "Filter/JT_ColorR";
        public const string conststag_JT_ColorG = "Filter/JT_ColorG";
        public const string conststag_JT_ColorB = "Filter/JT_ColorB";

        /// <summary>
        /// These are the color tone curve keys. The four curve values and range slider 1 round-trip
        /// unchanged. On read, sliders 2 to 5 get substitute values when their stored text is "0"
        /// or null.
        /// </summary>
        public const string conststag_X3F_ShadowCurve = "Filter/X3F_ToneCurveShadow";
        public const string conststag_X3F_DarkCurve = "Filter/X3F_ToneCurveDark";
        public const string conststag_X3F_LightCurve = "Filter/X3F_ToneCurveLight";
        public const string conststag_X3F_HighlightCurve = "Filter/X3F_ToneCurveHighlight";
        /// <summary>
        /// These are the range slider keys for the color tone curve. On read, sliders 2, 3, 4 and 5
        /// fall back to 64, 128, 192 and 255 when their text is exactly "0" or null. Slider 1 has
        /// no fallback, so a stored 0 stays 0.
        /// </summary>
        public const string conststag_X3F_ToneCuve_Range1 = "Filter/ToneCurveEditorRangeSlider1st";
        public const string conststag_X3F_ToneCuve_Range2 = "Filter/ToneCurveEditorRangeSlider2nd";
        public const string conststag_X3F_ToneCuve_Range3 = "Filter/ToneCurveEditorRangeSlider3rd";
        public const string conststag_X3F_ToneCuve_Range4 = "Filter/ToneCurveEditorRangeSlider4th";
        public const string conststag_X3F_ToneCuve_Range5 = "Filter/ToneCurveEditorRangeSlider5th";

        /// <summary>
        /// These are the monochrome counterparts of the tone curve keys, handled only in the
        /// MONOCHRO branches. In the custom-scene monochrome entry they are MonoHighlightCurve,
        /// MonoLightCurve, MonoDarkCurve and MonoShadowCurve.
        /// </summary>
        public const string conststag_X3FToneCurveEditorHighlightMonochrome = "Filter/X3FToneCurveEditorHighlightMonochrome";
        public const string conststag_X3FToneCurveEditorLightMonochrome = "Filter/X3FToneCurveEditorLightMonochrome";
        public const string conststag_X3FToneCurveEditorDarkMonochrome = "Filter/X3FToneCurveEditorDarkMonochrome";
        public const string conststag_X3FToneCurveEditorShadowMonochrome = "Filter/X3FToneCurveEditorShadowMonochrome";
        /// <summary>
        /// The monochrome range sliders follow the same read fallbacks as the color ones: 2nd to
        /// 64, 3rd to 128, 4th to 192 and 5th to 255 when the stored text is "0" or null. The 1st
        /// slider is read as stored.
        /// </summary>
        public const string conststag_X3FToneCurveEditorRangeSlider1stMonochrome = "Filter/X3FToneCurveEditorRangeSlider1stMonochrome";
        public const string conststag_X3FToneCurveEditorRangeSlider2ndMonochrome = "Filter/X3FToneCurveEditorRangeSlider2ndMonochrome";
        public const string conststag_X3FToneCurveEditorRangeSlider3rdMonochrome = "Filter/X3FToneCurveEditorRangeSlider3rdMonochrome";
        public const string conststag_X3FToneCurveEditorRangeSlider4thMonochrome = "Filter/X3FToneCurveEditorRangeSlider4thMonochrome";
        public const string conststag_X3FToneCurveEditorRangeSlider5thMonochrome = "Filter/X3FToneCurveEditorRangeSlider5thMonochrome";

        /// <summary>
        /// Both tag paths are spelled Toneurve, so a setting file must contain exactly that text.
        /// The values are the eToneurveEditorString fields stored as float text. The custom-scene
        /// entries hold them as ints under MonoTornCurvPreset and ColorTornCurvPreset.
        /// </summary>
        public const string conststag_X3FToneurveEditorStringMonochrome = "Filter/X3FToneurveEditorStringMonochrome";
        public const string conststag_X3FToneurveEditorStringColor = "Filter/X3FToneurveEditorStringColor";

        /// <summary>
        /// These are the shading correction keys: a switch plus red and blue amounts for each mode.
        /// Each group of three is written and read only in its own mode branch. The custom-scene
        /// entries cast the switch to int on save and back to float on load.
        /// </summary>
        public const string conststag_X3FShadingCorrectionSwitchColor = "Filter/X3FShadingCorrectionSwitchColor";
        public const string conststag_X3FShadingCorrectionRedColor = "Filter/X3FShadingCorrectionRedColor";
        public const string conststag_X3FShadingCorrectionBlueColor = "Filter/X3FShadingCorrectionBlueColor";
        public const string conststag_X3FShadingCorrectionSwitchMonochrome = "Filter/X3FShadingCorrectionSwitchMonochrome";
        public const string conststag_X3FShadingCorrectionRedMonochrome = "Filter/X3FShadingCorrectionRedMonochrome";
        public const string conststag_X3FShadingCorrectionBlueMonochrome = "Filter/X3FShadingCorrectionBlueMonochrome";

        /// <summary>
        /// This is the color-mode effect slider, color branch only. It is stored next to the
        /// eColorMode value kept under X3F_ColorMode and maps to ColorModeEffetSlider in the
        /// custom-scene color entry.
        /// </summary>
        public const string conststag_X3FColorModeEffectSlider = "Filter/X3FColorModeEffectSlider";

        /// <summary>
        /// These hold the monochrome tone preset and its effect slider, monochrome branch only. In
        /// the custom-scene monochrome entry they map to TonePreset and ToneEffectSlider with no
        /// cast in either direction.
        /// </summary>
        public const string conststag_X3FMonochromeTonePreset = "Filter/X3FMonochromeTonePreset";
        public const string conststag_X3FMonochromeToneEffectSlider = "Filter/X3FMonochromeToneEffectSlider";

        /// <summary>
        /// These hold the vignetting profile switch plus manual radius and amount for each mode.
        /// The write method's locals start the radius at 0.5 and the switch and amount at 0. On a
        /// custom-scene load the switch is cast from the entry's int to float.
        /// </summary>
        public const string conststag_X3FVignettingProfileSwitchColor = "Filter/X3FVignettingProfileSwitchColor";
        public const string conststag_X3FVignettingManualRadiusColor = "Filter/X3FVignettingManualRadiusColor";
        public const string conststag_X3FVignettingManualAmountColor = "Filter/X3FVignettingManualAmountColor";
        public const string conststag_X3FVignettingProfileSwitchMonochrome = "Filter/X3FVignettingProfileSwitchMonochrome";
        public const string conststag_X3FVignettingManualRadiusMonochrome = "Filter/X3FVignettingManualRadiusMonochrome";
        public const string conststag_X3FVignettingManualAmountMonochrome = "Filter/X3FVignettingManualAmountMonochrome";

        /// <summary>
        /// These hold the distortion profile switch and control for each mode. On read, a gate may
        /// apply: bDistortionAllowedOFF is 0 and the masked process version matches either checked
        /// constant. When it does, the switch is forced to 1 and the control key is skipped, so the
        /// struct keeps its previous control value.
        /// </summary>
        public const string conststag_X3FDistortionProfileSwitchColor = "Filter/X3FDistortionProfileSwitchColor";
        public const string conststag_X3FDistortionProfileControlColor = "Filter/X3FDistortionProfileControlColor";
        public const string conststag_X3FDistortionProfileSwitchMonochrome = "Filter/X3FDistortionProfileSwitchMonochrome";
        public const string conststag_X3FDistortionProfileControlMonochrome = "Filter/X3FDistortionProfileControlMonochrome";

        /// <summary>
        /// These are the diffraction switch keys, one per mode, each read without any gate.
        /// X3FColorAberrationControl, on the next line, belongs to the color branch only and has a
        /// write-side starting value of 1.
        /// </summary>
        public const string conststag_X3FDiffractionSwitchColor = "Filter/X3FDiffractionSwitchColor";
        public const string conststag_X3FDiffractionSwitchMonochrome = "Filter/X3FDiffractionSwitchMonochrome";
        public const string conststag_X3FColorAberrationControl = "Filter/X3FColorAberrationControl";

        /// <summary>
        /// This is the duo tone preset key, stored only in the color branch. The monochrome branch
        /// has no duo tone key, so a monochrome save or load leaves eDuoTonePreset alone.
        /// </summary>
        public const string conststag_X3F_DuoTonePreset = "Filter/X3F_DuoTonePreset";
        #endregion

        #endregion

        ~SetAdjustmentParametersXml()
        {
        }

        #region public method

        /// <summary>
        /// UpdateからConfirmの間に、stAdjustmentの補正値からsppの辞書に書き込む
        /// </summary>
        /// <param name="imageFileInfo">画像情報</param>
        /// <param name="stAdjustment">画像加工パラメータ</param>
        public static void AdjustmentParametersStructDataToSppXmlData(ImageFileInfo imageFileInfo, StructAdjustmentParametersFloat stAdjustment)
        {
            // Each local below receives a struct field's text just before that text goes to
            // setSPhotoproXMLFileValue. Every such call in this method passes true as its third
            // argument. The method returns nothing and gives the caller no sign of whether a write
            // took effect.
            string srExposureColor = "0";
            string srContrastColor = "0";
            string srShadowColor = "0";
            string srHighlightColor = "0";
            string srSaturationColor = "0";
            string srSharpnessColor = "0";
            string srX3FillLightColor = "0";

            string srExposureBW = "0";
            string srContrastBW = "0";
            string srShadowBW = "0";
            string srHighlightBW = "0";
            string srSharpnessBW = "0";
            string srX3FillLightBW = "0";

            string usColorAdjustRed = "1";
            string usColorAdjustGreen = "1";
            string usColorAdjustBlue = "1";

            string usColorMixingRed = "0.33";
            string usColorMixingGreen = "0.33";
            string usColorMixingBlue = "0.34";

            string usFilmGrainSwitch = "0";
            string srFilmGrainSize = "0";
            string srFilmGrainRoughness = "0";

            string srHighlightCorrection = "1";
            string eWhiteBalancePreset = "0";
            string srWhiteBalanceTemperature = "5000";
            string eColorMode = "0";

            string srChromaNoiseColor = "0";
            string srLumaNoiseColor = "0";
            string srBandingNoiseColor = "0";
            string srLumaNoiseMonochrome = "0";
            string srBandingNoiseMonochrome = "0";
            string srResidualNoiseColor = "0";
            string srResidualNoiseMonochrome = "0";

            string eColorAberrationSwitch = "0";
            string srColorAberrationProfile = "0";
            string srColorAberrationRed = "0";
            string srColorAberrationBlue = "0";

            string eDefringeSwitch = "0";
            string ssDefringeGreenHue = "0";
            string srDefringeGreenRange = "0";
            string srDefringeGreenFuzziness = "0";
            string ssDefringeMagentaHue = "0";
            string srDefringeMagentaRange = "0";
            string srDefringeMagentaFuzziness = "0";

            string eVignettingEffectSwitch = "0";
            string srVignettingEffectMidpoint = "0";
            string srVignettingEffectAmount = "0";

            string usMonochromeToneRed = "1";
            string usMonochromeToneGreen = "1";
            string usMonochromeToneBlue = "1";

            string bColorHPCorrectionSwitch = 0.ToString();
            string bMonochromeHPCorrectionSwitch = 0.ToString();

            string usGCRemovalColor = "1";

            // SETTING_3_2 is only the starting value. In the X3F, X3I, DNG and TIFF branch it is
            // replaced by either the struct's eAspectRatio or the aspect derived from the trimming
            // edges before anything is stored.
            string eAspectRatio = ((int)E_ASPECT_RATIO_SETTING.SETTING_3_2).ToString();

            string eRawDataFormat = "0";

            string srShadowCurve = "0";
            string srDarkCurve = "0";
            string srLightCurve = "0";
            string srHighlightCurve = "0";

            string usToneCurveEditorRangeSlider1st = "0";
            string usToneCurveEditorRangeSlider2nd = "0";
            string usToneCurveEditorRangeSlider3rd = "0";
            string usToneCurveEditorRangeSlider4th = "0";
            string usToneCurveEditorRangeSlider5th = "0";

            string srToneCurveEditorHighlightMonochrome = "0";
            string srToneCurveEditorLightMonochrome = "0";
            string srToneCurveEditorDarkMonochrome = "0";
            string srToneCurveEditorShadowMonochrome = "0";
            string usToneCurveEditorRangeSlider1stMonochrome = "0";
            string usToneCurveEditorRangeSlider2ndMonochrome = "0";
            string usToneCurveEditorRangeSlider3rdMonochrome = "0";
            string usToneCurveEditorRangeSlider4thMonochrome = "0";
            string usToneCurveEditorRangeSlider5thMonochrome = "0";

            string eToneurveEditorStringMonochrome = "0";
            string eToneurveEditorStringColor = "0";

            string bShadingCorrectionSwitchColor= "0";
            string srShadingCorrectionRedColor = "0";
            string srShadingCorrectionBlueColor = "0";
            string bShadingCorrectionSwitchMonochrome = "0";
            string srShadingCorrectionRedMonochrome = "0";
            string srShadingCorrectionBlueMonochrome = "0";

            string srColorModeEffectSlider = "0";

            string eMonochromeTonePreset = "0";
            string srMonochromeToneEffectSlider = "0";

            string bVignettingProfileSwitchColor = "0";
            string srVignettingManualRadiusColor = "0.5";
            string srVignettingManualAmountColor = "0";
            string bVignettingProfileSwitchMonochrome = "0";
            string srVignettingManualRadiusMonochrome = "0.5";
            string srVignettingManualAmountMonochrome = "0";

            string bDistortionProfileSwitchColor = "0";
            string srDistortionProfileControlColor = "1";
            string bDistortionProfileSwitchMonochrome = "0";
            string srDistortionProfileControlMonochrome = "1";

            string bDiffractionSwitchColor = "0";
            string bDiffractionSwitchMonochrome = "0";
            string srColorAberrationControl = "1";

            string eDuoTonePreset = "0";

            // The four types X3F, X3I, DNG and TIFF take the Filter/X3F keys, with per-mode groups
            // plus the aspect and data-format keys. Any other file type falls to the else branch
            // at the end, which stores nine values under the JT keys.
            if ((EmFileType.fjt_X3F == imageFileInfo.FileType) || (EmFileType.fjt_X3I == imageFileInfo.FileType)
                || (EmFileType.fjt_DNG == imageFileInfo.FileType) || (EmFileType.fjt_TIFF == imageFileInfo.FileType))
            {
                // 編集モードがカラーの時
                if (stAdjustment.eProcessMode == (float)eProcessMode.COLOR)
                {
                    // eProcessMode is held as a float and compared with the enum value cast to
                    // float. Only COLOR writes this group, and only MONOCHRO writes the next one.
                    // Any third value writes neither group but still reaches the aspect and
                    // data-format writes below.
                    srExposureColor = stAdjustment.srExposureColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Brightness, srExposureColor, true);

                    srContrastColor = stAdjustment.srContrastColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Contrast, srContrastColor, true);

                    srShadowColor = stAdjustment.srShadowColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Shadow, srShadowColor, true);

                    srHighlightColor = stAdjustment.srHighlightColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Hilight, srHighlightColor, true);

                    srSaturationColor = stAdjustment.srSaturationColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Saturation, srSaturationColor, true);

                    srSharpnessColor = stAdjustment.srSharpnessColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Sharpness, srSharpnessColor, true);

                    srX3FillLightColor = stAdjustment.srX3FillLightColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_FillLight, srX3FillLightColor, true);

                    // The channel adjustments go under the X3F ColorR, G and B keys here. The JT
                    // branch at the end stores the same three fields under the JT keys, so a value
                    // saved for one family of file types is not visible to the other.
                    usColorAdjustRed = stAdjustment.usColorAdjustRed.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorR, usColorAdjustRed, true);

                    usColorAdjustGreen = stAdjustment.usColorAdjustGreen.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorG, usColorAdjustGreen, true);

                    usColorAdjustBlue = stAdjustment.usColorAdjustBlue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorB, usColorAdjustBlue, true);

                    srHighlightCorrection = stAdjustment.srHighlightCorrection.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_HilightCorrection, srHighlightCorrection, true);

                    // The preset and temperature are written independently. The read method
                    // restores temperature before preset, and each value goes under its own key.
                    eWhiteBalancePreset = stAdjustment.eWhiteBalancePreset.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_WhiteBalancePreset, eWhiteBalancePreset, true);

                    srWhiteBalanceTemperature = stAdjustment.srWhiteBalanceTemperature.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_WhiteBalanceTemp, srWhiteBalanceTemperature, true);

                    eColorMode = stAdjustment.eColorMode.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorMode, eColorMode, true);

                    srChromaNoiseColor = stAdjustment.srChromaNoiseColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ChromaNoiseColor, srChromaNoiseColor, true);

                    srLumaNoiseColor = stAdjustment.srLumaNoiseColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_LumaNoiseColor, srLumaNoiseColor, true);

                    srBandingNoiseColor = stAdjustment.srBandingNoiseColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_BandingNoiseColor, srBandingNoiseColor, true);

                    // srResidualColor is the struct field behind the ResidualNoiseColor key. The
                    // read method and both custom-scene conversions use the same pairing.
                    srResidualNoiseColor = stAdjustment.srResidualColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ResidualNoiseColor, srResidualNoiseColor, true);

                    // The aberration switch and profile are written as the struct holds them.
                    // Forcing or remapping of these values happens only in the read method and the
                    // custom-scene color load, never on save.
                    eColorAberrationSwitch = stAdjustment.eColorAberrationSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorAberrationSwitch, eColorAberrationSwitch, true);

                    srColorAberrationProfile = stAdjustment.srColorAberrationProfile.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorAberrationProfile, srColorAberrationProfile, true);

                    srColorAberrationRed = stAdjustment.srColorAberrationRed.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorAberrationRed, srColorAberrationRed, true);

                    srColorAberrationBlue = stAdjustment.srColorAberrationBlue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorAberrationBlue, srColorAberrationBlue, true);

                    eDefringeSwitch = stAdjustment.eDefringeSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeSwitch, eDefringeSwitch, true);

                    ssDefringeGreenHue = stAdjustment.ssDefringeGreenHue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeGreenHue, ssDefringeGreenHue, true);

                    srDefringeGreenRange = stAdjustment.srDefringeGreenRange.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeGreenRange, srDefringeGreenRange, true);

                    srDefringeGreenFuzziness = stAdjustment.srDefringeGreenFuzziness.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeGreenFuzziness, srDefringeGreenFuzziness, true);

                    ssDefringeMagentaHue = stAdjustment.ssDefringeMagentaHue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeMagentaHue, ssDefringeMagentaHue, true);

                    srDefringeMagentaRange = stAdjustment.srDefringeMagentaRange.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeMagentaRange, srDefringeMagentaRange, true);

                    srDefringeMagentaFuzziness = stAdjustment.srDefringeMagentaFuzziness.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DefringeMagentaFuzziness, srDefringeMagentaFuzziness, true);

                    bColorHPCorrectionSwitch = stAdjustment.bColorHPCorrectionSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Hpc, bColorHPCorrectionSwitch, true);

                    usGCRemovalColor = stAdjustment.usGCRemovalColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_Ghost, usGCRemovalColor, true);

                    // The four curve values go out unchanged. The slider values that follow may be
                    // 0 here, but the read method turns a "0" for sliders 2 to 5 into 64, 128, 192
                    // or 255, so a saved 0 for those sliders does not come back as 0.
                    srShadowCurve = stAdjustment.srShadowCurve.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ShadowCurve, srShadowCurve, true);

                    srDarkCurve = stAdjustment.srDarkCurve.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DarkCurve, srDarkCurve, true);

                    srLightCurve = stAdjustment.srLightCurve.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_LightCurve, srLightCurve, true);

                    srHighlightCurve = stAdjustment.srHighlightCurve.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_HighlightCurve, srHighlightCurve, true);

                    usToneCurveEditorRangeSlider1st = stAdjustment.usToneCurveEditorRangeSlider1st.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ToneCuve_Range1, usToneCurveEditorRangeSlider1st, true);

                    usToneCurveEditorRangeSlider2nd = stAdjustment.usToneCurveEditorRangeSlider2nd.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ToneCuve_Range2, usToneCurveEditorRangeSlider2nd, true);

                    usToneCurveEditorRangeSlider3rd = stAdjustment.usToneCurveEditorRangeSlider3rd.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ToneCuve_Range3, usToneCurveEditorRangeSlider3rd, true);

                    usToneCurveEditorRangeSlider4th = stAdjustment.usToneCurveEditorRangeSlider4th.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ToneCuve_Range4, usToneCurveEditorRangeSlider4th, true);

                    usToneCurveEditorRangeSlider5th = stAdjustment.usToneCurveEditorRangeSlider5th.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ToneCuve_Range5, usToneCurveEditorRangeSlider5th, true);

                    eToneurveEditorStringColor = stAdjustment.eToneurveEditorStringColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneurveEditorStringColor, eToneurveEditorStringColor, true);

                    // The shading correction switch and its two amounts are written one after
                    // another as a group of three. The same grouping appears in the monochrome
                    // branch under the Monochrome keys.
                    bShadingCorrectionSwitchColor = stAdjustment.bShadingCorrectionSwitchColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionSwitchColor, bShadingCorrectionSwitchColor, true);
                    srShadingCorrectionRedColor = stAdjustment.srShadingCorrectionRedColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionRedColor, srShadingCorrectionRedColor, true);
                    srShadingCorrectionBlueColor = stAdjustment.srShadingCorrectionBlueColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionBlueColor, srShadingCorrectionBlueColor, true);

                    srColorModeEffectSlider = stAdjustment.srColorModeEffectSlider.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FColorModeEffectSlider, srColorModeEffectSlider, true);

                    // The vignetting profile switch, radius and amount are written as stored. If
                    // the struct still held the write-side starting values, they would be 0, 0.5
                    // and 0.
                    bVignettingProfileSwitchColor = stAdjustment.bVignettingProfileSwitchColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingProfileSwitchColor, bVignettingProfileSwitchColor, true);
                    srVignettingManualRadiusColor = stAdjustment.srVignettingManualRadiusColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingManualRadiusColor, srVignettingManualRadiusColor, true);
                    srVignettingManualAmountColor = stAdjustment.srVignettingManualAmountColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingManualAmountColor, srVignettingManualAmountColor, true);

                    // The distortion switch and control are saved exactly as they stand. This
                    // includes a switch that an earlier load forced to 1 under the version gate,
                    // so a forced value persists into the setting file.
                    bDistortionProfileSwitchColor = stAdjustment.bDistortionProfileSwitchColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDistortionProfileSwitchColor, bDistortionProfileSwitchColor, true);
                    srDistortionProfileControlColor = stAdjustment.srDistortionProfileControlColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDistortionProfileControlColor, srDistortionProfileControlColor, true);

                    bDiffractionSwitchColor = stAdjustment.bDiffractionSwitchColor.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDiffractionSwitchColor, bDiffractionSwitchColor, true);

                    // Aberration control and the duo tone preset are the last color-only values.
                    // Neither has a monochrome counterpart in this method.
                    srColorAberrationControl = stAdjustment.srColorAberrationControl.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FColorAberrationControl, srColorAberrationControl, true);

                    eDuoTonePreset = stAdjustment.eDuoTonePreset.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_DuoTonePreset, eDuoTonePreset, true);
                }
                // 編集モードがモノクロの時
                else if (stAdjustment.eProcessMode == (float)eProcessMode.MONOCHRO)
                {
                    // The monochrome group takes exposure through fill light from the
                    // Monochrome-suffixed struct fields and stores them under the BW-suffixed
                    // keys. This includes the constant conststag_X3F_ContrasBWt, whose path is
                    // Filter/X3F_ContrastBW.
                    srExposureBW = stAdjustment.srExposureMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_BrightnessBW, srExposureBW, true);

                    srContrastBW = stAdjustment.srContrastMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ContrasBWt, srContrastBW, true);

                    srShadowBW = stAdjustment.srShadowMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ShadowBW, srShadowBW, true);

                    srHighlightBW = stAdjustment.srHighlightMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_HilightBW, srHighlightBW, true);

                    srSharpnessBW = stAdjustment.srSharpnessMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_SharpnessBW, srSharpnessBW, true);

                    srX3FillLightBW = stAdjustment.srX3FillLightMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_FillLightBW, srX3FillLightBW, true);

                    // The usColorMixing fields go to the ColorBW keys. The custom-scene monochrome
                    // entry stores the same three fields as ColorAdjustR, G and B.
                    usColorMixingRed = stAdjustment.usColorMixingRed.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorBW_R, usColorMixingRed, true);

                    usColorMixingGreen = stAdjustment.usColorMixingGreen.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorBW_G, usColorMixingGreen, true);

                    usColorMixingBlue = stAdjustment.usColorMixingBlue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ColorBW_B, usColorMixingBlue, true);

                    // The film grain switch is stored as float text here. The custom-scene path
                    // instead turns it into a bool, where any nonzero value becomes true.
                    usFilmGrainSwitch = stAdjustment.usFilmGrainSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_GrainState, usFilmGrainSwitch, true);

                    srFilmGrainSize = stAdjustment.srFilmGrainSize.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_GrainSize, srFilmGrainSize, true);

                    srFilmGrainRoughness = stAdjustment.srFilmGrainRoughness.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_GrainRoughness, srFilmGrainRoughness, true);

                    srLumaNoiseMonochrome = stAdjustment.srLumaNoiseMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_LumaNoiseMonochrome, srLumaNoiseMonochrome, true);

                    srBandingNoiseMonochrome = stAdjustment.srBandingNoiseMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_BandingNoiseMonochrome, srBandingNoiseMonochrome, true);

                    srResidualNoiseMonochrome = stAdjustment.srResidualMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_ResidualNoiseMonochrome, srResidualNoiseMonochrome, true);

                    // The vignetting effect switch local takes usVignettingEffectSwitch. Amount is
                    // then written before midpoint, and the read method loads them in that same
                    // order.
                    eVignettingEffectSwitch = stAdjustment.usVignettingEffectSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_VignettingEffectSwitch, eVignettingEffectSwitch, true);

                    srVignettingEffectAmount = stAdjustment.srVignettingEffectAmount.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_VignettingEffectAmount, srVignettingEffectAmount, true);

                    srVignettingEffectMidpoint = stAdjustment.srVignettingEffectMidpoint.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_VignettingEffectMidpoint, srVignettingEffectMidpoint, true);

                    // The monochrome tone channels are written from the struct. Their write-side
                    // starting value is 1, while the mixing weights above started at 0.33, 0.33
                    // and 0.34.
                    usMonochromeToneRed = stAdjustment.usMonochromeToneRed.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_MonochromeToneRed, usMonochromeToneRed, true);

                    usMonochromeToneGreen = stAdjustment.usMonochromeToneGreen.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_MonochromeToneGreen, usMonochromeToneGreen, true);

                    usMonochromeToneBlue = stAdjustment.usMonochromeToneBlue.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_MonochromeToneBlue, usMonochromeToneBlue, true);

                    bMonochromeHPCorrectionSwitch = stAdjustment.bMonochromeHPCorrectionSwitch.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_HpcBW, bMonochromeHPCorrectionSwitch, true);

                    srToneCurveEditorHighlightMonochrome = stAdjustment.srToneCurveEditorHighlightMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorHighlightMonochrome, srToneCurveEditorHighlightMonochrome, true);

                    srToneCurveEditorLightMonochrome = stAdjustment.srToneCurveEditorLightMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorLightMonochrome, srToneCurveEditorLightMonochrome, true);

                    srToneCurveEditorDarkMonochrome = stAdjustment.srToneCurveEditorDarkMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorDarkMonochrome, srToneCurveEditorDarkMonochrome, true);

                    srToneCurveEditorShadowMonochrome = stAdjustment.srToneCurveEditorShadowMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorShadowMonochrome, srToneCurveEditorShadowMonochrome, true);

                    // All five monochrome range sliders are written as they are. The read side
                    // substitutes 64, 128, 192 and 255 for sliders 2 to 5 when it finds "0".
                    usToneCurveEditorRangeSlider1stMonochrome = stAdjustment.usToneCurveEditorRangeSlider1stMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorRangeSlider1stMonochrome, usToneCurveEditorRangeSlider1stMonochrome, true);

                    usToneCurveEditorRangeSlider2ndMonochrome = stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorRangeSlider2ndMonochrome, usToneCurveEditorRangeSlider2ndMonochrome, true);

                    usToneCurveEditorRangeSlider3rdMonochrome = stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorRangeSlider3rdMonochrome, usToneCurveEditorRangeSlider3rdMonochrome, true);

                    usToneCurveEditorRangeSlider4thMonochrome = stAdjustment.usToneCurveEditorRangeSlider4thMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorRangeSlider4thMonochrome, usToneCurveEditorRangeSlider4thMonochrome, true);

                    usToneCurveEditorRangeSlider5thMonochrome = stAdjustment.usToneCurveEditorRangeSlider5thMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneCurveEditorRangeSlider5thMonochrome, usToneCurveEditorRangeSlider5thMonochrome, true);

                    eToneurveEditorStringMonochrome = stAdjustment.eToneurveEditorStringMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FToneurveEditorStringMonochrome, eToneurveEditorStringMonochrome, true);

                    bShadingCorrectionSwitchMonochrome = stAdjustment.bShadingCorrectionSwitchMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionSwitchMonochrome, bShadingCorrectionSwitchMonochrome, true);
                    srShadingCorrectionRedMonochrome = stAdjustment.srShadingCorrectionRedMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionRedMonochrome, srShadingCorrectionRedMonochrome, true);
                    srShadingCorrectionBlueMonochrome = stAdjustment.srShadingCorrectionBlueMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FShadingCorrectionBlueMonochrome, srShadingCorrectionBlueMonochrome, true);

                    // The tone preset and effect slider are written together. They are the
                    // monochrome-only pair that the color branch has no key for.
                    eMonochromeTonePreset = stAdjustment.eMonochromeTonePreset.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FMonochromeTonePreset, eMonochromeTonePreset, true);
                    srMonochromeToneEffectSlider = stAdjustment.srMonochromeToneEffectSlider.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FMonochromeToneEffectSlider, srMonochromeToneEffectSlider, true);

                    bVignettingProfileSwitchMonochrome = stAdjustment.bVignettingProfileSwitchMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingProfileSwitchMonochrome, bVignettingProfileSwitchMonochrome, true);
                    srVignettingManualRadiusMonochrome = stAdjustment.srVignettingManualRadiusMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingManualRadiusMonochrome, srVignettingManualRadiusMonochrome, true);
                    srVignettingManualAmountMonochrome = stAdjustment.srVignettingManualAmountMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FVignettingManualAmountMonochrome, srVignettingManualAmountMonochrome, true);

                    // As in the color branch, the distortion switch and control are saved without
                    // the version gate that the read method applies.
                    bDistortionProfileSwitchMonochrome = stAdjustment.bDistortionProfileSwitchMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDistortionProfileSwitchMonochrome, bDistortionProfileSwitchMonochrome, true);
                    srDistortionProfileControlMonochrome = stAdjustment.srDistortionProfileControlMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDistortionProfileControlMonochrome, srDistortionProfileControlMonochrome, true);

                    bDiffractionSwitchMonochrome = stAdjustment.bDiffractionSwitchMonochrome.ToString();
                    PreferenceManager.setSPhotoproXMLFileValue(conststag_X3FDiffractionSwitchMonochrome, bDiffractionSwitchMonochrome, true);
                }
                // When DataFormat is still 0, the MainProcess singleton's getInputImageDataformat
                // is called with the file info. This happens before DataFormat is read twice
                // below: once by GetAspectRatioSetting and once as the stored raw data format.
                if (imageFileInfo.DataFormat == 0)
                {
                    MainProcess.getInstance().getInputImageDataformat(imageFileInfo);
                }
                // DNG and TIFF files keep the aspect already chosen in stAdjustment.eAspectRatio.
                // X3F and X3I files instead derive the aspect from the current trimming rectangle
                // and data format, so for them the stored aspect follows the crop edges.
                if (imageFileInfo.FileType == EmFileType.fjt_DNG || imageFileInfo.FileType == EmFileType.fjt_TIFF)
                {
                    eAspectRatio = ((int)stAdjustment.eAspectRatio).ToString();
                }
                else
                {
                    // Each trimming edge is a float in the struct and is cast to ushort, which
                    // drops any fraction before GetAspectRatioSetting matches the rectangle; for
                    // example, 120.9 becomes 120.
                    eAspectRatio = ((int)DortanexPhotoProUtility.GetAspectRatioSetting(
                        (ushort)stAdjustment.usTrimmingLeft,
                        (ushort)stAdjustment.usTrimmingTop,
                        (ushort)stAdjustment.usTrimmingRight,
                        (ushort)stAdjustment.usTrimmingBottom,
                        imageFileInfo.DataFormat)).ToString();
                }
                // The aspect is stored in every X3F, X3I, DNG or TIFF call whatever eProcessMode
                // is, so either mode's later read finds an aspect to reconcile.
                PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_AspectRatio, eAspectRatio, true);

                // Saving DataFormat lets the read method detect when these settings are applied to
                // a file whose data format differs. That difference drives the aspect conversion
                // switch there.
                eRawDataFormat = imageFileInfo.DataFormat.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_X3F_RawDataFormat, eRawDataFormat, true);
                return;
            }
            else
            {
                // Files of any other type store only exposure, contrast, shadow, highlight,
                // saturation, sharpness and the three channel adjustments, under JT keys.
                // eProcessMode, fill light, the monochrome fields, aspect and trimming are not
                // saved for them.
                srExposureColor = stAdjustment.srExposureColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Brightness, srExposureColor, true);

                srContrastColor = stAdjustment.srContrastColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Contrast, srContrastColor, true);

                srShadowColor = stAdjustment.srShadowColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Shadow, srShadowColor, true);

                srHighlightColor = stAdjustment.srHighlightColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Hilight, srHighlightColor, true);

                srSaturationColor = stAdjustment.srSaturationColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Saturation, srSaturationColor, true);

                srSharpnessColor = stAdjustment.srSharpnessColor.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_Sharpness, srSharpnessColor, true);

                usColorAdjustRed = stAdjustment.usColorAdjustRed.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_ColorR, usColorAdjustRed, true);

                usColorAdjustGreen = stAdjustment.usColorAdjustGreen.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_ColorG, usColorAdjustGreen, true);

                usColorAdjustBlue = stAdjustment.usColorAdjustBlue.ToString();
                PreferenceManager.setSPhotoproXMLFileValue(conststag_JT_ColorB, usColorAdjustBlue, true);
            }
        }

        /// <summary>
        /// UpdateからConfirmの間に、sppの辞書の補正値からパラメータに
        /// </summary>
        /// <param name="imageFileInfo">画像情報</param>
        /// <param name="stAdjustment">画像加工パラメータ</param>
        public static void AdjustmentParametersSppXmlToStructFloatData(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {

            // This method mirrors the write method. Each local takes the text returned by
            // getSPhotoproXMLFileStringValue for one key, and floatParse writes it into the
            // matching stAdjustment field through ref. The struct is updated in place, and any
            // field whose key this method does not read keeps the value it had on entry.
            string srExposureColor = "";
            string srContrastColor = "";
            string srShadowColor = "";
            string srHighlightColor = "";
            string srSaturationColor = "";
            string srSharpnessColor = "";
            string srX3FillLightColor = "";

            string srExposureBW = "";
            string srContrastBW = "";
            string srShadowBW = "";
            string srHighlightBW = "";
            string srSharpnessBW = "";
            string srX3FillLightBW = "";

            string usColorAdjustRed = "";
            string usColorAdjustGreen = "";
            string usColorAdjustBlue = "";

            string usColorMixingRed = "";
            string usColorMixingGreen = "";
            string usColorMixingBlue = "";

            string usFilmGrainSwitch = "";
            string srFilmGrainSize = "";
            string srFilmGrainRoughness = "";

            string srHighlightCorrection = "";
            string eWhiteBalancePreset = "";
            string srWhiteBalanceTemperature = "";
            string eColorMode = "";

            string srChromaNoiseColor = "";
            string srLumaNoiseColor = "";
            string srBandingNoiseColor = "";
            string srLumaNoiseMonochrome = "";
            string srBandingNoiseMonochrome = "";
            string srResidualNoiseColor = "";
            string srResidualNoiseMonochrome = "";

            string eColorAberrationSwitch = "";
            string srColorAberrationProfile = "";
            string srColorAberrationRed = "";
            string srColorAberrationBlue = "";

            string eDefringeSwitch = "";
            string ssDefringeGreenHue = "";
            string srDefringeGreenRange = "";
            string srDefringeGreenFuzziness = "";
            string ssDefringeMagentaHue = "";
            string srDefringeMagentaRange = "";
            string srDefringeMagentaFuzziness = "";

            string eVignettingEffectSwitch = "";
            string srVignettingEffectMidpoint = "";
            string srVignettingEffectAmount = "";

            string usMonochromeToneRed = "";
            string usMonochromeToneGreen = "";
            string usMonochromeToneBlue = "";

            string bColorHPCorrectionSwitch = "";
            string bMonochromeHPCorrectionSwitch = "";

            string usGCRemovalColor = "";
            string eRawDataFormat = "";

            string eAspectRatio = "";

            string srShadowCurve = "";
            string srDarkCurve = "";
            string srLightCurve = "";
            string srHighlightCurve = "";

            string usToneCurveEditorRangeSlider1st = "";
            string usToneCurveEditorRangeSlider2nd = "";
            string usToneCurveEditorRangeSlider3rd = "";
            string usToneCurveEditorRangeSlider4th = "";
            string usToneCurveEditorRangeSlider5th = "";

            string srToneCurveEditorHighlightMonochrome = "";
            string srToneCurveEditorLightMonochrome = "";
            string srToneCurveEditorDarkMonochrome = "";
            string srToneCurveEditorShadowMonochrome = "";
            string usToneCurveEditorRangeSlider1stMonochrome = "";
            string usToneCurveEditorRangeSlider2ndMonochrome = "";
            string usToneCurveEditorRangeSlider3rdMonochrome = "";
            string usToneCurveEditorRangeSlider4thMonochrome = "";
            string usToneCurveEditorRangeSlider5thMonochrome = "";

            string eToneurveEditorStringMonochrome = "";
            string eToneurveEditorStringColor = "";

            string bShadingCorrectionSwitchColor = "";
            string srShadingCorrectionRedColor = "";
            string srShadingCorrectionBlueColor = "";
            string bShadingCorrectionSwitchMonochrome = "";
            string srShadingCorrectionRedMonochrome = "";
            string srShadingCorrectionBlueMonochrome = "";

            string srColorModeEffectSlider = "";

            string eMonochromeTonePreset = "";
            string srMonochromeToneEffectSlider = "";

            string bVignettingProfileSwitchColor = "";
            string srVignettingManualRadiusColor = "";
            string srVignettingManualAmountColor = "";
            string bVignettingProfileSwitchMonochrome = "";
            string srVignettingManualRadiusMonochrome = "";
            string srVignettingManualAmountMonochrome = "";

            string bDistortionProfileSwitchColor = "";
            string srDistortionProfileControlColor = "";
            string bDistortionProfileSwitchMonochrome = "";
            string srDistortionProfileControlMonochrome = "";

            string bDiffractionSwitchColor = "";
            string bDiffractionSwitchMonochrome = "";
            string srColorAberrationControl = "";

            string eDuoTonePreset = "";

            // Xファイル、DNGだったとき
            if ((EmFileType.fjt_X3F == imageFileInfo.FileType) || (EmFileType.fjt_X3I == imageFileInfo.FileType)
                || (EmFileType.fjt_DNG == imageFileInfo.FileType) || (EmFileType.fjt_TIFF == imageFileInfo.FileType))
            {
                // 編集モードがモノクロの時
                if (stAdjustment.eProcessMode == (float)eProcessMode.MONOCHRO)
                {
                    // Here the MONOCHRO test comes first, and every other eProcessMode value falls
                    // to the color else branch. The write method differs: it tests COLOR and
                    // MONOCHRO separately and writes neither group for any other value.
                    srExposureBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_BrightnessBW);
                    DortanexPhotoProUtility.floatParse(srExposureBW, ref stAdjustment.srExposureMonochrome);

                    srContrastBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ContrasBWt);
                    DortanexPhotoProUtility.floatParse(srContrastBW, ref stAdjustment.srContrastMonochrome);

                    srShadowBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ShadowBW);
                    DortanexPhotoProUtility.floatParse(srShadowBW, ref stAdjustment.srShadowMonochrome);

                    srHighlightBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_HilightBW);
                    DortanexPhotoProUtility.floatParse(srHighlightBW, ref stAdjustment.srHighlightMonochrome);

                    srSharpnessBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_SharpnessBW);
                    DortanexPhotoProUtility.floatParse(srSharpnessBW, ref stAdjustment.srSharpnessMonochrome);

                    srX3FillLightBW = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_FillLightBW);
                    DortanexPhotoProUtility.floatParse(srX3FillLightBW, ref stAdjustment.srX3FillLightMonochrome);

                    // The monochrome mixing weights are read from the ColorBW keys written by the
                    // monochrome save branch. The color ColorR, G and B keys are untouched in this
                    // branch.
                    usColorMixingRed = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorBW_R);
                    DortanexPhotoProUtility.floatParse(usColorMixingRed, ref stAdjustment.usColorMixingRed);

                    usColorMixingGreen = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorBW_G);
                    DortanexPhotoProUtility.floatParse(usColorMixingGreen, ref stAdjustment.usColorMixingGreen);

                    usColorMixingBlue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorBW_B);
                    DortanexPhotoProUtility.floatParse(usColorMixingBlue, ref stAdjustment.usColorMixingBlue);

                    // The grain switch comes back as a float through floatParse, so it keeps
                    // whatever numeric text was stored rather than being limited to on and off
                    // values.
                    usFilmGrainSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_GrainState);
                    DortanexPhotoProUtility.floatParse(usFilmGrainSwitch, ref stAdjustment.usFilmGrainSwitch);

                    srFilmGrainSize = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_GrainSize);
                    DortanexPhotoProUtility.floatParse(srFilmGrainSize, ref stAdjustment.srFilmGrainSize);

                    srFilmGrainRoughness = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_GrainRoughness);
                    DortanexPhotoProUtility.floatParse(srFilmGrainRoughness, ref stAdjustment.srFilmGrainRoughness);

                    srLumaNoiseMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_LumaNoiseMonochrome);
                    DortanexPhotoProUtility.floatParse(srLumaNoiseMonochrome, ref stAdjustment.srLumaNoiseMonochrome);

                    srBandingNoiseMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_BandingNoiseMonochrome);
                    DortanexPhotoProUtility.floatParse(srBandingNoiseMonochrome, ref stAdjustment.srBandingNoiseMonochrome);

                    srResidualNoiseMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ResidualNoiseMonochrome);
                    DortanexPhotoProUtility.floatParse(srResidualNoiseMonochrome, ref stAdjustment.srResidualMonochrome);

                    // The vignetting effect switch key feeds usVignettingEffectSwitch. Amount and
                    // midpoint follow in the same order as in the write method.
                    eVignettingEffectSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_VignettingEffectSwitch);
                    DortanexPhotoProUtility.floatParse(eVignettingEffectSwitch, ref stAdjustment.usVignettingEffectSwitch);

                    srVignettingEffectAmount = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_VignettingEffectAmount);
                    DortanexPhotoProUtility.floatParse(srVignettingEffectAmount, ref stAdjustment.srVignettingEffectAmount);

                    srVignettingEffectMidpoint = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_VignettingEffectMidpoint);
                    DortanexPhotoProUtility.floatParse(srVignettingEffectMidpoint, ref stAdjustment.srVignettingEffectMidpoint);

                    usMonochromeToneRed = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_MonochromeToneRed);
                    DortanexPhotoProUtility.floatParse(usMonochromeToneRed, ref stAdjustment.usMonochromeToneRed);

                    usMonochromeToneGreen = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_MonochromeToneGreen);
                    DortanexPhotoProUtility.floatParse(usMonochromeToneGreen, ref stAdjustment.usMonochromeToneGreen);

                    usMonochromeToneBlue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_MonochromeToneBlue);
                    DortanexPhotoProUtility.floatParse(usMonochromeToneBlue, ref stAdjustment.usMonochromeToneBlue);

                    // The monochrome HP correction switch is read from HpcBW. The color Hpc key is
                    // read only in the color branch below.
                    bMonochromeHPCorrectionSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_HpcBW);
                    DortanexPhotoProUtility.floatParse(bMonochromeHPCorrectionSwitch, ref stAdjustment.bMonochromeHPCorrectionSwitch);

                    srToneCurveEditorHighlightMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorHighlightMonochrome);
                    DortanexPhotoProUtility.floatParse(srToneCurveEditorHighlightMonochrome, ref stAdjustment.srToneCurveEditorHighlightMonochrome);

                    srToneCurveEditorLightMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorLightMonochrome);
                    DortanexPhotoProUtility.floatParse(srToneCurveEditorLightMonochrome, ref stAdjustment.srToneCurveEditorLightMonochrome);

                    srToneCurveEditorDarkMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorDarkMonochrome);
                    DortanexPhotoProUtility.floatParse(srToneCurveEditorDarkMonochrome, ref stAdjustment.srToneCurveEditorDarkMonochrome);

                    srToneCurveEditorShadowMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorShadowMonochrome);
                    DortanexPhotoProUtility.floatParse(srToneCurveEditorShadowMonochrome, ref stAdjustment.srToneCurveEditorShadowMonochrome);

                    // Slider 1 is parsed as stored, with no fallback. Only the sliders after it
                    // get substitute values.
                    usToneCurveEditorRangeSlider1stMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorRangeSlider1stMonochrome);
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider1stMonochrome, ref stAdjustment.usToneCurveEditorRangeSlider1stMonochrome);

                    // For slider 2, a stored "0" or a null string becomes "64" before parsing, so
                    // a key that is absent or saved as 0 yields 64. Only the exact text "0"
                    // matches this test; "0.0" or any other spelling goes to floatParse unchanged.
                    usToneCurveEditorRangeSlider2ndMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorRangeSlider2ndMonochrome);
                    if(usToneCurveEditorRangeSlider2ndMonochrome == "0" || usToneCurveEditorRangeSlider2ndMonochrome == null)
                    {
                        usToneCurveEditorRangeSlider2ndMonochrome = "64";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider2ndMonochrome, ref stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome);

                    // Slider 3 falls back to "128" by the same rule. For example, a stored "0" is
                    // replaced by "128", and floatParse then fills the field from that text.
                    usToneCurveEditorRangeSlider3rdMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorRangeSlider3rdMonochrome);
                    if(usToneCurveEditorRangeSlider3rdMonochrome == "0" || usToneCurveEditorRangeSlider3rdMonochrome == null)
                    {
                        usToneCurveEditorRangeSlider3rdMonochrome = "128";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider3rdMonochrome, ref stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome);

                    // Slider 4 falls back to "192" when its text is "0" or null.
                    usToneCurveEditorRangeSlider4thMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorRangeSlider4thMonochrome);
                    if(usToneCurveEditorRangeSlider4thMonochrome == "0" || usToneCurveEditorRangeSlider4thMonochrome == null)
                    {
                        usToneCurveEditorRangeSlider4thMonochrome = "192";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider4thMonochrome, ref stAdjustment.usToneCurveEditorRangeSlider4thMonochrome);

                    // Slider 5 falls back to "255". This completes the evenly spaced fallbacks 64,
                    // 128, 192 and 255; slider 1 has none.
                    usToneCurveEditorRangeSlider5thMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneCurveEditorRangeSlider5thMonochrome);
                    if (usToneCurveEditorRangeSlider5thMonochrome == "0" || usToneCurveEditorRangeSlider5thMonochrome == null)
                    {
                        usToneCurveEditorRangeSlider5thMonochrome = "255";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider5thMonochrome, ref stAdjustment.usToneCurveEditorRangeSlider5thMonochrome);

                    eToneurveEditorStringMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneurveEditorStringMonochrome);
                    DortanexPhotoProUtility.floatParse(eToneurveEditorStringMonochrome, ref stAdjustment.eToneurveEditorStringMonochrome);

                    // The shading correction switch and its red and blue amounts are restored as a
                    // group, matching the three keys written by the monochrome save.
                    bShadingCorrectionSwitchMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionSwitchMonochrome);
                    DortanexPhotoProUtility.floatParse(bShadingCorrectionSwitchMonochrome, ref stAdjustment.bShadingCorrectionSwitchMonochrome);
                    srShadingCorrectionRedMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionRedMonochrome);
                    DortanexPhotoProUtility.floatParse(srShadingCorrectionRedMonochrome, ref stAdjustment.srShadingCorrectionRedMonochrome);
                    srShadingCorrectionBlueMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionBlueMonochrome);
                    DortanexPhotoProUtility.floatParse(srShadingCorrectionBlueMonochrome, ref stAdjustment.srShadingCorrectionBlueMonochrome);

                    eMonochromeTonePreset = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FMonochromeTonePreset);
                    DortanexPhotoProUtility.floatParse(eMonochromeTonePreset, ref stAdjustment.eMonochromeTonePreset);
                    srMonochromeToneEffectSlider = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FMonochromeToneEffectSlider);
                    DortanexPhotoProUtility.floatParse(srMonochromeToneEffectSlider, ref stAdjustment.srMonochromeToneEffectSlider);

                    bVignettingProfileSwitchMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingProfileSwitchMonochrome);
                    DortanexPhotoProUtility.floatParse(bVignettingProfileSwitchMonochrome, ref stAdjustment.bVignettingProfileSwitchMonochrome);
                    srVignettingManualRadiusMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingManualRadiusMonochrome);
                    DortanexPhotoProUtility.floatParse(srVignettingManualRadiusMonochrome, ref stAdjustment.srVignettingManualRadiusMonochrome);
                    srVignettingManualAmountMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingManualAmountMonochrome);
                    DortanexPhotoProUtility.floatParse(srVignettingManualAmountMonochrome, ref stAdjustment.srVignettingManualAmountMonochrome);

                    // The switch is parsed first, and the gate below may then overwrite it. As a
                    // result, the stored text for the switch has no effect when the gate holds.
                    bDistortionProfileSwitchMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDistortionProfileSwitchMonochrome);
                    DortanexPhotoProUtility.floatParse(bDistortionProfileSwitchMonochrome, ref stAdjustment.bDistortionProfileSwitchMonochrome);
                    // The gate holds when bDistortionAllowedOFF is 0 and GetMaskedProcessVarsion,
                    // called with mask 0xFFFF000000000000, returns 0x0006000000000000 or
                    // 0x0007000000000000. Example: with allowed-off 0 and a matching version, a
                    // stored switch of 0 still ends as 1f.
                    if ((0 == stAdjustment.bDistortionAllowedOFF)
                        && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                            || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
                    {
                        // Forcing 1f here also means the stored control value is skipped.
                        // srDistortionProfileControlMonochrome keeps whatever the struct held
                        // before this call.
                        stAdjustment.bDistortionProfileSwitchMonochrome = 1f;
                    }
                    else
                    {
                        // The control value is taken from the setting file only when the gate does
                        // not hold.
                        srDistortionProfileControlMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDistortionProfileControlMonochrome);
                        DortanexPhotoProUtility.floatParse(srDistortionProfileControlMonochrome, ref stAdjustment.srDistortionProfileControlMonochrome);
                    }

                    // The diffraction switch is read in the monochrome branch with no gate, so it
                    // always reflects the stored text.
                    bDiffractionSwitchMonochrome = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDiffractionSwitchMonochrome);
                    DortanexPhotoProUtility.floatParse(bDiffractionSwitchMonochrome, ref stAdjustment.bDiffractionSwitchMonochrome);
                }
                // カラーの時
                else
                {
                    // The color group runs for COLOR and for any eProcessMode that is not
                    // MONOCHRO.
                    srExposureColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Brightness);
                    DortanexPhotoProUtility.floatParse(srExposureColor, ref stAdjustment.srExposureColor);

                    srContrastColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Contrast);
                    DortanexPhotoProUtility.floatParse(srContrastColor, ref stAdjustment.srContrastColor);

                    srShadowColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Shadow);
                    DortanexPhotoProUtility.floatParse(srShadowColor, ref stAdjustment.srShadowColor);

                    srHighlightColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Hilight);
                    DortanexPhotoProUtility.floatParse(srHighlightColor, ref stAdjustment.srHighlightColor);

                    srSaturationColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Saturation);
                    DortanexPhotoProUtility.floatParse(srSaturationColor, ref stAdjustment.srSaturationColor);

                    srSharpnessColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Sharpness);
                    DortanexPhotoProUtility.floatParse(srSharpnessColor, ref stAdjustment.srSharpnessColor);

                    srX3FillLightColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_FillLight);
                    DortanexPhotoProUtility.floatParse(srX3FillLightColor, ref stAdjustment.srX3FillLightColor);

                    usColorAdjustRed = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorR);
                    DortanexPhotoProUtility.floatParse(usColorAdjustRed, ref stAdjustment.usColorAdjustRed);

                    usColorAdjustGreen = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorG);
                    DortanexPhotoProUtility.floatParse(usColorAdjustGreen, ref stAdjustment.usColorAdjustGreen);

                    usColorAdjustBlue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorB);
                    DortanexPhotoProUtility.floatParse(usColorAdjustBlue, ref stAdjustment.usColorAdjustBlue);

                    // Temperature is read before the preset, the reverse of the write order. Each
                    // value has its own key, so nothing links the two.
                    srWhiteBalanceTemperature = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_WhiteBalanceTemp);
                    DortanexPhotoProUtility.floatParse(srWhiteBalanceTemperature, ref stAdjustment.srWhiteBalanceTemperature);

                    eWhiteBalancePreset = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_WhiteBalancePreset);
                    DortanexPhotoProUtility.floatParse(eWhiteBalancePreset, ref stAdjustment.eWhiteBalancePreset);

                    eColorMode = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorMode);
                    DortanexPhotoProUtility.floatParse(eColorMode, ref stAdjustment.eColorMode);

                    srHighlightCorrection = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_HilightCorrection);
                    DortanexPhotoProUtility.floatParse(srHighlightCorrection, ref stAdjustment.srHighlightCorrection);

                    srChromaNoiseColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ChromaNoiseColor);
                    DortanexPhotoProUtility.floatParse(srChromaNoiseColor, ref stAdjustment.srChromaNoiseColor);

                    srLumaNoiseColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_LumaNoiseColor);
                    DortanexPhotoProUtility.floatParse(srLumaNoiseColor, ref stAdjustment.srLumaNoiseColor);

                    srBandingNoiseColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_BandingNoiseColor);
                    DortanexPhotoProUtility.floatParse(srBandingNoiseColor, ref stAdjustment.srBandingNoiseColor);

                    srResidualNoiseColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ResidualNoiseColor);
                    DortanexPhotoProUtility.floatParse(srResidualNoiseColor, ref stAdjustment.srResidualColor);

                    // The switch is parsed first so that getColorAberrationSwitchStatus below maps
                    // the stored value rather than the one the struct held before.
                    eColorAberrationSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorAberrationSwitch);
                    DortanexPhotoProUtility.floatParse(eColorAberrationSwitch, ref stAdjustment.eColorAberrationSwitch);
                    // This is the same version gate as for distortion, but keyed on
                    // bColorAberrationAllowedOFF. When it holds, the parsed switch is cast from
                    // float to ushort to EColorAberrationSwitch, mapped by
                    // getColorAberrationSwitchStatus, and stored back as float, and the profile
                    // key is not read. The float-to-ushort cast drops any fraction.
                    if ((0 == stAdjustment.bColorAberrationAllowedOFF)
                        && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                            || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
                    {
                        stAdjustment.eColorAberrationSwitch = (float)DortanexPhotoProUtility.getColorAberrationSwitchStatus((EColorAberrationSwitch)(ushort)(stAdjustment.eColorAberrationSwitch));
                    }
                    else
                    {
                        // The profile comes from the setting file only outside the gate. Inside
                        // the gate, srColorAberrationProfile keeps its value from before the call.
                        srColorAberrationProfile = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorAberrationProfile);
                        DortanexPhotoProUtility.floatParse(srColorAberrationProfile, ref stAdjustment.srColorAberrationProfile);
                    }
                    // The red and blue aberration amounts are read whether or not the gate held.
                    srColorAberrationRed = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorAberrationRed);
                    DortanexPhotoProUtility.floatParse(srColorAberrationRed, ref stAdjustment.srColorAberrationRed);

                    srColorAberrationBlue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ColorAberrationBlue);
                    DortanexPhotoProUtility.floatParse(srColorAberrationBlue, ref stAdjustment.srColorAberrationBlue);

                    eDefringeSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeSwitch);
                    DortanexPhotoProUtility.floatParse(eDefringeSwitch, ref stAdjustment.eDefringeSwitch);

                    ssDefringeGreenHue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeGreenHue);
                    DortanexPhotoProUtility.floatParse(ssDefringeGreenHue, ref stAdjustment.ssDefringeGreenHue);

                    srDefringeGreenRange = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeGreenRange);
                    DortanexPhotoProUtility.floatParse(srDefringeGreenRange, ref stAdjustment.srDefringeGreenRange);

                    srDefringeGreenFuzziness = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeGreenFuzziness);
                    DortanexPhotoProUtility.floatParse(srDefringeGreenFuzziness, ref stAdjustment.srDefringeGreenFuzziness);

                    ssDefringeMagentaHue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeMagentaHue);
                    DortanexPhotoProUtility.floatParse(ssDefringeMagentaHue, ref stAdjustment.ssDefringeMagentaHue);

                    srDefringeMagentaRange = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeMagentaRange);
                    DortanexPhotoProUtility.floatParse(srDefringeMagentaRange, ref stAdjustment.srDefringeMagentaRange);

                    srDefringeMagentaFuzziness = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DefringeMagentaFuzziness);
                    DortanexPhotoProUtility.floatParse(srDefringeMagentaFuzziness, ref stAdjustment.srDefringeMagentaFuzziness);

                    bColorHPCorrectionSwitch = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Hpc);
                    DortanexPhotoProUtility.floatParse(bColorHPCorrectionSwitch, ref stAdjustment.bColorHPCorrectionSwitch);

                    // usGCRemovalColor is read from the key whose path ends in
                    // GhostColorRemovalColor.
                    usGCRemovalColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Ghost);
                    DortanexPhotoProUtility.floatParse(usGCRemovalColor, ref stAdjustment.usGCRemovalColor);

                    // The four color curve values are read with no substitution. Only the range
                    // sliders below have fallbacks.
                    srShadowCurve = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ShadowCurve);
                    DortanexPhotoProUtility.floatParse(srShadowCurve, ref stAdjustment.srShadowCurve);

                    srDarkCurve = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DarkCurve);
                    DortanexPhotoProUtility.floatParse(srDarkCurve, ref stAdjustment.srDarkCurve);

                    srLightCurve = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_LightCurve);
                    DortanexPhotoProUtility.floatParse(srLightCurve, ref stAdjustment.srLightCurve);

                    srHighlightCurve = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_HighlightCurve);
                    DortanexPhotoProUtility.floatParse(srHighlightCurve, ref stAdjustment.srHighlightCurve);

                    usToneCurveEditorRangeSlider1st = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ToneCuve_Range1);
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider1st, ref stAdjustment.usToneCurveEditorRangeSlider1st);

                    // For the color slider 2, "0" or null becomes "64", exactly as on the
                    // monochrome side.
                    usToneCurveEditorRangeSlider2nd = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ToneCuve_Range2);
                    if(usToneCurveEditorRangeSlider2nd == "0" || usToneCurveEditorRangeSlider2nd == null)
                    {
                        usToneCurveEditorRangeSlider2nd = "64";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider2nd, ref stAdjustment.usToneCurveEditorRangeSlider2nd);

                    // The color slider 3 falls back to "128".
                    usToneCurveEditorRangeSlider3rd = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ToneCuve_Range3);
                    if(usToneCurveEditorRangeSlider3rd == "0" || usToneCurveEditorRangeSlider3rd == null)
                    {
                        usToneCurveEditorRangeSlider3rd = "128";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider3rd, ref stAdjustment.usToneCurveEditorRangeSlider3rd);

                    // The color slider 4 falls back to "192".
                    usToneCurveEditorRangeSlider4th = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ToneCuve_Range4);
                    if(usToneCurveEditorRangeSlider4th == "0" || usToneCurveEditorRangeSlider4th == null)
                    {
                        usToneCurveEditorRangeSlider4th = "192";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider4th, ref stAdjustment.usToneCurveEditorRangeSlider4th);

                    // The color slider 5 falls back to "255".
                    usToneCurveEditorRangeSlider5th = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_ToneCuve_Range5);
                    if(usToneCurveEditorRangeSlider5th == "0" || usToneCurveEditorRangeSlider5th == null)
                    {
                        usToneCurveEditorRangeSlider5th = "255";
                    }
                    DortanexPhotoProUtility.floatParse(usToneCurveEditorRangeSlider5th, ref stAdjustment.usToneCurveEditorRangeSlider5th);

                    eToneurveEditorStringColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FToneurveEditorStringColor);
                    DortanexPhotoProUtility.floatParse(eToneurveEditorStringColor, ref stAdjustment.eToneurveEditorStringColor);

                    // The shading correction switch and its amounts are restored as a group of
                    // three.
                    bShadingCorrectionSwitchColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionSwitchColor);
                    DortanexPhotoProUtility.floatParse(bShadingCorrectionSwitchColor, ref stAdjustment.bShadingCorrectionSwitchColor);
                    srShadingCorrectionRedColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionRedColor);
                    DortanexPhotoProUtility.floatParse(srShadingCorrectionRedColor, ref stAdjustment.srShadingCorrectionRedColor);
                    srShadingCorrectionBlueColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FShadingCorrectionBlueColor);
                    DortanexPhotoProUtility.floatParse(srShadingCorrectionBlueColor, ref stAdjustment.srShadingCorrectionBlueColor);

                    srColorModeEffectSlider = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FColorModeEffectSlider);
                    DortanexPhotoProUtility.floatParse(srColorModeEffectSlider, ref stAdjustment.srColorModeEffectSlider);

                    // The vignetting profile switch, radius and amount are read with no gate or
                    // substitution.
                    bVignettingProfileSwitchColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingProfileSwitchColor);
                    DortanexPhotoProUtility.floatParse(bVignettingProfileSwitchColor, ref stAdjustment.bVignettingProfileSwitchColor);
                    srVignettingManualRadiusColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingManualRadiusColor);
                    DortanexPhotoProUtility.floatParse(srVignettingManualRadiusColor, ref stAdjustment.srVignettingManualRadiusColor);
                    srVignettingManualAmountColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FVignettingManualAmountColor);
                    DortanexPhotoProUtility.floatParse(srVignettingManualAmountColor, ref stAdjustment.srVignettingManualAmountColor);

                    bDistortionProfileSwitchColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDistortionProfileSwitchColor);
                    DortanexPhotoProUtility.floatParse(bDistortionProfileSwitchColor, ref stAdjustment.bDistortionProfileSwitchColor);
                    // This is the color copy of the distortion gate, with the same allowed-off
                    // flag and the same two version constants as the monochrome branch.
                    if ((0 == stAdjustment.bDistortionAllowedOFF)
                        && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                            || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
                    {
                        // The switch is forced on, and srDistortionProfileControlColor keeps its
                        // prior struct value instead of the stored one.
                        stAdjustment.bDistortionProfileSwitchColor = 1f;
                    }
                    else
                    {
                        srDistortionProfileControlColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDistortionProfileControlColor);
                        DortanexPhotoProUtility.floatParse(srDistortionProfileControlColor, ref stAdjustment.srDistortionProfileControlColor);
                    }

                    bDiffractionSwitchColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FDiffractionSwitchColor);
                    DortanexPhotoProUtility.floatParse(bDiffractionSwitchColor, ref stAdjustment.bDiffractionSwitchColor);

                    // Aberration control and the duo tone preset are color-only keys. In a
                    // monochrome read these struct fields are left untouched.
                    srColorAberrationControl = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3FColorAberrationControl);
                    DortanexPhotoProUtility.floatParse(srColorAberrationControl, ref stAdjustment.srColorAberrationControl);

                    eDuoTonePreset =  PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_DuoTonePreset);
                    DortanexPhotoProUtility.floatParse(eDuoTonePreset, ref stAdjustment.eDuoTonePreset);
                }

                // Aspect handling runs after either mode branch. int.TryParse leaves temp at 0
                // when the key is missing or not an integer, so the starting aspect is then enum
                // value 0.
                eAspectRatio = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_AspectRatio);
                int.TryParse(eAspectRatio, out int temp);
                E_ASPECT_RATIO_SETTING aspectRatio = (E_ASPECT_RATIO_SETTING)temp;

                // The stored data format from save time and the file's current DataFormat together
                // select a conversion. A missing or unparsable stored format becomes 0 and takes
                // the outer default case.
                eRawDataFormat = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_RawDataFormat);
                int.TryParse(eRawDataFormat, out int tempDataFormat);
                // The outer switch groups saved formats 39/40 and 41/42. Inside, the current
                // DataFormat decides whether the aspect is kept, and otherwise how it moves
                // between SETTING_3_2, SETTING_10_8 and settings that isAspectRatioDCCropON
                // accepts.
                switch (tempDataFormat)
                {
                    case 39:
                    case 40:
                        // When saved as 39 or 40, a current format of 39 or 40 keeps the aspect. A
                        // current 41 or 42 keeps it only if isAspectRatioDCCropON accepts it and
                        // otherwise uses SETTING_10_8. A current 35 to 38 turns an accepted
                        // setting into SETTING_3_2.
                        switch (imageFileInfo.DataFormat)
                        {
                            case 41:
                            case 42:
                                aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? aspectRatio : E_ASPECT_RATIO_SETTING.SETTING_10_8;
                                break;
                            case 35:
                            case 36:
                            case 37:
                            case 38:
                                aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                break;
                            case 39:
                            case 40:
                                break;
                            default:
                                // For any other current format, setAspectForDng decides. It
                                // returns false for files that are not DNG or TIFF, and the aspect
                                // then falls back to SETTING_3_2. When it returns true it may
                                // already have changed the aspect from the file's tag, and the
                                // camera-model test below can still turn an accepted setting into
                                // SETTING_3_2.
                                if (!setAspectForDng(imageFileInfo, ref aspectRatio))
                                {
                                    aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                                }
                                else
                                {
                                    // Only the first element of the unique camera model tag is
                                    // compared with the model constant. The array is sized 4
                                    // before getTagValue fills it by ref.
                                    ushort[] cameraModel = new ushort[4];
                                    imageFileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref cameraModel);
                                    if (cameraModel[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
                                    {
                                        aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                    }
                                }
                                break;
                        }
                        break;
                    case 41:
                    case 42:
                        // When saved as 41 or 42, current formats 39 to 42 keep the aspect. A
                        // current 35 to 38 turns an accepted setting into SETTING_3_2, and any
                        // other format goes through setAspectForDng exactly as in the 39/40 case.
                        switch (imageFileInfo.DataFormat)
                        {
                            case 35:
                            case 36:
                            case 37:
                            case 38:
                                aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                break;
                            case 39:
                            case 40:
                            case 41:
                            case 42:
                                break;
                            default:
                                if (!setAspectForDng(imageFileInfo, ref aspectRatio))
                                {
                                    aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                                }
                                else
                                {
                                    ushort[] cameraModel = new ushort[4];
                                    imageFileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref cameraModel);
                                    if (cameraModel[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
                                    {
                                        aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                    }
                                }
                                break;
                        }
                        break;
                    default:
                        // This case covers a saved format outside 39 to 42, including 0 from a
                        // failed parse. Every inner case rewrites particular settings. For
                        // example, with a current format of 39 or 40, SETTING_DC becomes
                        // SETTING_10_8 and SETTING_10_8_DC becomes SETTING_3_2.
                        switch (imageFileInfo.DataFormat)
                        {
                            case 35:
                            case 36:
                            case 37:
                            case 38:
                                // This runs in two steps. First, any setting isAspectRatioDCCropON
                                // accepts becomes SETTING_3_2; then SETTING_10_8_DC, if still
                                // present, also becomes SETTING_3_2. Afterwards neither remains.
                                aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_10_8_DC ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                break;
                            case 39:
                            case 40:
                                // SETTING_DC becomes SETTING_10_8, which the next line leaves
                                // alone, and SETTING_10_8_DC becomes SETTING_3_2.
                                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC ? E_ASPECT_RATIO_SETTING.SETTING_10_8 : aspectRatio;
                                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_10_8_DC ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                break;
                            case 41:
                            case 42:
                                // Settings that isAspectRatioDCCropON rejects become SETTING_10_8,
                                // and accepted ones are kept. SETTING_DC itself ends as
                                // SETTING_10_8 either way, because of the second line.
                                aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? aspectRatio : E_ASPECT_RATIO_SETTING.SETTING_10_8;
                                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC ? E_ASPECT_RATIO_SETTING.SETTING_10_8 : aspectRatio;
                                break;
                            default:
                                // When setAspectForDng returns false, the same two rewrites used
                                // for formats 39/40 apply here, instead of the blanket SETTING_3_2
                                // fallback used by the other outer cases.
                                if (!setAspectForDng(imageFileInfo, ref aspectRatio))
                                {
                                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC ? E_ASPECT_RATIO_SETTING.SETTING_10_8 : aspectRatio;
                                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_10_8_DC ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                }
                                else
                                {
                                    ushort[] cameraModel = new ushort[4];
                                    imageFileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref cameraModel);
                                    if (cameraModel[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
                                    {
                                        aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(aspectRatio) ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                                    }
                                }
                                break;
                        }
                        break;
                }

                // The trimming rectangle is recomputed from the final aspect and the image's row
                // and column counts rather than read from the setting file. All four edges start
                // at 0 and are filled by ref.
                ushort usTrimmingLeft = 0;
                ushort usTrimmingTop = 0;
                ushort usTrimmingRight = 0;
                ushort usTrimmingBottom = 0;

                ushort[] productName = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref productName);

                // There are three crop sources, chosen by the camera model tag. One model uses the
                // fixed table Const.BAYER_BF_IMAGE_NOMAL_DATAS, and the next uses the zoom table
                // for the file type. Every other model uses getCropPosFromAspectRate with the
                // normal table, followed by checkDngVer.
                if (productName[0] == (int)ECameraModel.CAMERA_MODEL_SDQ_Compact)
                {
                    DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                        Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                        (int)imageFileInfo.FileHeader.imageRows,
                        (int)imageFileInfo.FileHeader.imageColumns,
                        aspectRatio,
                        ref usTrimmingLeft,
                        ref usTrimmingTop,
                        ref usTrimmingRight,
                        ref usTrimmingBottom);
                }
                else if (productName[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
                {
                    DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                        FileIOUtility.getCropZoomNomalSizeDataTables(imageFileInfo.FileType),
                        (int)imageFileInfo.FileHeader.imageRows,
                        (int)imageFileInfo.FileHeader.imageColumns,
                        aspectRatio,
                        ref usTrimmingLeft,
                        ref usTrimmingTop,
                        ref usTrimmingRight,
                        ref usTrimmingBottom);
                }
                else
                {
                    DortanexPhotoProUtility.getCropPosFromAspectRate(
                        (int)imageFileInfo.FileHeader.imageRows,
                        (int)imageFileInfo.FileHeader.imageColumns,
                        aspectRatio,
                        ref usTrimmingLeft,
                        ref usTrimmingTop,
                        ref usTrimmingRight,
                        ref usTrimmingBottom,
                        FileIOUtility.getCropNomalSizeDataTables(imageFileInfo.FileType));
                    // checkDngVer receives the edges by ref right after getCropPosFromAspectRate,
                    // so it can replace the values just computed. The two table-based branches
                    // above do not call it.
                    FileIOUtility.checkDngVer(imageFileInfo, aspectRatio, (int)imageFileInfo.FileHeader.imageRows, (int)imageFileInfo.FileHeader.imageColumns,
                    ref usTrimmingLeft, ref usTrimmingTop, ref usTrimmingRight, ref usTrimmingBottom);
                }
                // The edges and the final aspect are written together, so eAspectRatioEnum matches
                // the rectangle just computed. On save, the write method stores eAspectRatio for
                // DNG and TIFF, and the trimming edges for X3F and X3I.
                stAdjustment.usTrimmingLeft = usTrimmingLeft;
                stAdjustment.usTrimmingTop = usTrimmingTop;
                stAdjustment.usTrimmingRight = usTrimmingRight;
                stAdjustment.usTrimmingBottom = usTrimmingBottom;
                stAdjustment.eAspectRatioEnum = (int)aspectRatio;
                return;
            }
            else
            {
                // Other file types read back only the nine JT values. Trimming, aspect and all
                // monochrome fields in the struct keep their prior values.
                srExposureColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Brightness);
                DortanexPhotoProUtility.floatParse(srExposureColor, ref stAdjustment.srExposureColor);

                srContrastColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Contrast);
                DortanexPhotoProUtility.floatParse(srContrastColor, ref stAdjustment.srContrastColor);

                srShadowColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Shadow);
                DortanexPhotoProUtility.floatParse(srShadowColor, ref stAdjustment.srShadowColor);

                srHighlightColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Hilight);
                DortanexPhotoProUtility.floatParse(srHighlightColor, ref stAdjustment.srHighlightColor);

                srSaturationColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Saturation);
                DortanexPhotoProUtility.floatParse(srSaturationColor, ref stAdjustment.srSaturationColor);

                srSharpnessColor = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_Sharpness);
                DortanexPhotoProUtility.floatParse(srSharpnessColor, ref stAdjustment.srSharpnessColor);

                usColorAdjustRed = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_ColorR);
                DortanexPhotoProUtility.floatParse(usColorAdjustRed, ref stAdjustment.usColorAdjustRed);

                usColorAdjustGreen = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_ColorG);
                DortanexPhotoProUtility.floatParse(usColorAdjustGreen, ref stAdjustment.usColorAdjustGreen);

                usColorAdjustBlue = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_JT_ColorB);
                DortanexPhotoProUtility.floatParse(usColorAdjustBlue, ref stAdjustment.usColorAdjustBlue);
            }
        }

        /// <summary>
        /// カスタムシーンロードした時の画像データにパラメータをセットする
        /// </summary>
        /// <param name="colorEntry"></param>
        /// <param name="fileInfo"></param>
        /// <param name="stAdjustment"></param>
        public static void AdjustmentParametersSettingXmlColorToStructFloatData(CustomAdjustColorEntry colorEntry, ImageFileInfo fileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // This copies a custom-scene color entry into the color fields of stAdjustment. Like
            // the setting-file read, it recomputes the trimming rectangle and applies the
            // aberration and distortion version gates. Unlike that read, it converts the aspect by
            // the current DataFormat alone.
            stAdjustment.srExposureColor = colorEntry.Exposure;
            stAdjustment.srContrastColor = colorEntry.Contrast;
            // The entry's Blackness maps to the shadow field, and the save method maps it back the
            // same way.
            stAdjustment.srShadowColor = colorEntry.Blackness;
            stAdjustment.srHighlightColor = colorEntry.Highlight;
            stAdjustment.srSaturationColor = colorEntry.Saturation;
            stAdjustment.srSharpnessColor = colorEntry.Sharpness;
            stAdjustment.srX3FillLightColor = colorEntry.FillLight;
            stAdjustment.usColorAdjustRed = colorEntry.ColorAdjustR;
            stAdjustment.usColorAdjustGreen = colorEntry.ColorAdjustG;
            stAdjustment.usColorAdjustBlue = colorEntry.ColorAdjustB;
            stAdjustment.eWhiteBalancePreset = colorEntry.WhiteBalance;
            stAdjustment.srWhiteBalanceTemperature = colorEntry.ColorTemp;
            stAdjustment.eColorMode = colorEntry.ColorMode;
            stAdjustment.srHighlightCorrection = colorEntry.HilightCorrection;
            stAdjustment.srChromaNoiseColor = colorEntry.ChromaNoise;
            stAdjustment.srLumaNoiseColor = colorEntry.LumaNoise;
            stAdjustment.srBandingNoiseColor = colorEntry.BandingNoise;
            stAdjustment.srResidualColor = colorEntry.ResidualNoise;
            // The entry's switch is copied first. The gate below may replace it with
            // getColorAberrationSwitchStatus applied to the entry's own value, cast to ushort and
            // then to EColorAberrationSwitch.
            stAdjustment.eColorAberrationSwitch = colorEntry.ColorAberrationSW;
            if ((0 == stAdjustment.bColorAberrationAllowedOFF)
                && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                    || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
            {
                stAdjustment.eColorAberrationSwitch = (float)DortanexPhotoProUtility.getColorAberrationSwitchStatus((EColorAberrationSwitch)(ushort)(colorEntry.ColorAberrationSW));
            }
            else
            {
                // Outside the gate the profile is taken from the entry. Inside it, the struct
                // keeps its existing profile.
                stAdjustment.srColorAberrationProfile = colorEntry.ColorAberrationProfile;
            }
            stAdjustment.srColorAberrationRed = colorEntry.ColorAberrationRed;
            stAdjustment.srColorAberrationBlue = colorEntry.ColorAberrationBlue;
            stAdjustment.eDefringeSwitch = colorEntry.DefringeSW;
            stAdjustment.ssDefringeGreenHue = colorEntry.DefringeGreenHue;
            stAdjustment.srDefringeGreenRange = colorEntry.DefringeGreenRange;
            stAdjustment.srDefringeGreenFuzziness = colorEntry.DefringeGreenFuzziness;
            stAdjustment.ssDefringeMagentaHue = colorEntry.DefringeMagentaHue;
            stAdjustment.srDefringeMagentaRange = colorEntry.DefringeMagentaRange;
            stAdjustment.srDefringeMagentaFuzziness = colorEntry.DefringeMagentaFuzziness;

            // A saved SETTING_DX is replaced by the image's current eAspectRatioEnum, and every
            // other saved value is used as the starting aspect.
            E_ASPECT_RATIO_SETTING aspectRatio = (E_ASPECT_RATIO_SETTING)colorEntry.AspectRatioEnum;
            if (aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DX)
            {
                aspectRatio = (E_ASPECT_RATIO_SETTING)stAdjustment.eAspectRatioEnum;
            }

            // The conversion depends only on the file's current DataFormat. No saved data format
            // is compared, unlike in the setting-file read.
            switch (fileInfo.DataFormat)
            {
                // For formats 39 and 40, SETTING_10_8_DC becomes SETTING_3_2 and SETTING_DC
                // becomes SETTING_10_8. All other values pass through.
                case 39:
                case 40:
                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_10_8_DC ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC ? E_ASPECT_RATIO_SETTING.SETTING_10_8 : aspectRatio;
                    break;
                case 41:
                case 42:
                    // Enum values 8 through 13 and SETTING_DX are kept, and anything else becomes
                    // SETTING_10_8. For example, a starting value of 10 stays 10, while 2 becomes
                    // SETTING_10_8.
                    if ((8 <= (int)aspectRatio && (int)aspectRatio <= 13) || aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DX)
                    {
                        // DCやDXの場合はそのまま
                        break;
                    }
                    else
                    {
                        // それ以外の場合は10:8シリーズに変更
                        aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_10_8;
                    }
                    break;
                default:
                    // For DNG and TIFF, setAspectForDng has already adjusted the aspect from the
                    // file's tag. For other types it returns false; values 8 through 13 or
                    // SETTING_DC are then replaced by SETTING_3_2, and other values are kept.
                    if (!setAspectForDng(fileInfo, ref aspectRatio))
                    {
                        if ((8 <= (int)aspectRatio && (int)aspectRatio <= 13) || aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC)
                        {
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                        }
                    }
                    break;
            }

            // The crop is computed three ways, exactly as in the setting-file read, but from
            // fileInfo. None of these crop calls receives stAdjustment.
            ushort usTrimmingLeft = 0;
            ushort usTrimmingTop = 0;
            ushort usTrimmingRight = 0;
            ushort usTrimmingBottom = 0;

            ushort[] productName = new ushort[4];
            fileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref productName);

            if (productName[0] == (int)ECameraModel.CAMERA_MODEL_SDQ_Compact)
            {
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                    Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                    (int)fileInfo.FileHeader.imageRows,
                    (int)fileInfo.FileHeader.imageColumns,
                    aspectRatio,
                    ref usTrimmingLeft,
                    ref usTrimmingTop,
                    ref usTrimmingRight,
                    ref usTrimmingBottom);
            }
            else if (productName[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
            {
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                    FileIOUtility.getCropZoomNomalSizeDataTables(fileInfo.FileType),
                    (int)fileInfo.FileHeader.imageRows,
                    (int)fileInfo.FileHeader.imageColumns,
                    aspectRatio,
                    ref usTrimmingLeft,
                    ref usTrimmingTop,
                    ref usTrimmingRight,
                    ref usTrimmingBottom);
            }
            else
            {
                DortanexPhotoProUtility.getCropPosFromAspectRate(
                (int)fileInfo.FileHeader.imageRows,
                (int)fileInfo.FileHeader.imageColumns,
                aspectRatio,
                ref usTrimmingLeft,
                ref usTrimmingTop,
                ref usTrimmingRight,
                ref usTrimmingBottom,
                FileIOUtility.getCropNomalSizeDataTables(fileInfo.FileType));
                FileIOUtility.checkDngVer(fileInfo, aspectRatio, (int)fileInfo.FileHeader.imageRows, (int)fileInfo.FileHeader.imageColumns,
                    ref usTrimmingLeft, ref usTrimmingTop, ref usTrimmingRight, ref usTrimmingBottom);
            }
            stAdjustment.usTrimmingLeft = usTrimmingLeft;
            stAdjustment.usTrimmingTop = usTrimmingTop;
            stAdjustment.usTrimmingRight = usTrimmingRight;
            stAdjustment.usTrimmingBottom = usTrimmingBottom;
            stAdjustment.eAspectRatioEnum = (int)aspectRatio;
            // The remaining color fields follow the crop step. Their position after it changes
            // nothing, because the crop depends only on the aspect and the image size.
            stAdjustment.bColorHPCorrectionSwitch = colorEntry.HP_Correction;
            stAdjustment.usGCRemovalColor = colorEntry.GCRemovalColor;
            stAdjustment.srShadowCurve = colorEntry.ShadowCurve;
            stAdjustment.srDarkCurve = colorEntry.DarkCurve;
            stAdjustment.srLightCurve = colorEntry.LightCurve;
            stAdjustment.srHighlightCurve = colorEntry.HighlightCurve;
            stAdjustment.usToneCurveEditorRangeSlider1st = colorEntry.range1;
            stAdjustment.usToneCurveEditorRangeSlider2nd = colorEntry.range2;
            stAdjustment.usToneCurveEditorRangeSlider3rd = colorEntry.range3;
            stAdjustment.usToneCurveEditorRangeSlider4th = colorEntry.range4;
            stAdjustment.usToneCurveEditorRangeSlider5th = colorEntry.range5;

            // The preset values from the entry become the struct's float fields through implicit
            // conversion.
            stAdjustment.eToneurveEditorStringColor = colorEntry.ColorTornCurvPreset;
            stAdjustment.srColorModeEffectSlider = colorEntry.ColorModeEffetSlider;
            stAdjustment.srColorAberrationControl = colorEntry.ColorAberrationControl;

            // The shading, vignetting and distortion switches are cast to float explicitly from
            // the entry.
            stAdjustment.bShadingCorrectionSwitchColor = (float)colorEntry.ColorShadingCorrectSW;
            stAdjustment.srShadingCorrectionRedColor = colorEntry.ColorShadingCorrectRed;
            stAdjustment.srShadingCorrectionBlueColor = colorEntry.ColorShadingCorrectBlue;

            stAdjustment.bVignettingProfileSwitchColor = (float)colorEntry.ColorVignettingProfileSW;
            stAdjustment.srVignettingManualRadiusColor = colorEntry.ColorVignettingRadius;
            stAdjustment.srVignettingManualAmountColor = colorEntry.ColorVignettingAmount;

            // The distortion switch is copied from the entry, then passes through the same version
            // gate as in the setting-file read.
            stAdjustment.bDistortionProfileSwitchColor = (float)colorEntry.ColorDistortionProfileSW;
            if ((0 == stAdjustment.bDistortionAllowedOFF)
                && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                    || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
            {
                // The switch is forced on, and srDistortionProfileControlColor is left unchanged
                // rather than copied from the entry.
                stAdjustment.bDistortionProfileSwitchColor = 1f;
            }
            else
            {
                stAdjustment.srDistortionProfileControlColor = colorEntry.ColorDistortionProfileControl;
            }

            stAdjustment.bDiffractionSwitchColor = colorEntry.ColorDiffractionSW;

            // The duo tone preset is the last field. This method sets no monochrome field.
            stAdjustment.eDuoTonePreset = colorEntry.DuoTonePreset;
        }

        /// <summary>
        /// カスタムシーンロードした時の画像データにパラメータをセットする
        /// </summary>
        /// <param name="BWEntry"></param>
        /// <param name="fileInfo"></param>
        /// <param name="stAdjustment"></param>
        public static void AdjustmentParametersSettingXmlBWToStructFloatData(CustomAdjustBWEntry BWEntry, ImageFileInfo fileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // This is the monochrome counterpart. Blackness maps to the shadow field, and
            // ColorAdjustR, G and B map to the usColorMixing weights rather than the color
            // adjustment fields.
            stAdjustment.srExposureMonochrome = BWEntry.Exposure;
            stAdjustment.srContrastMonochrome = BWEntry.Contrast;
            stAdjustment.srShadowMonochrome = BWEntry.Blackness;
            stAdjustment.srHighlightMonochrome = BWEntry.Highlight;
            stAdjustment.srSharpnessMonochrome = BWEntry.Sharpness;
            stAdjustment.srX3FillLightMonochrome = BWEntry.FillLight;
            stAdjustment.usColorMixingRed = BWEntry.ColorAdjustR;
            stAdjustment.usColorMixingGreen = BWEntry.ColorAdjustG;
            stAdjustment.usColorMixingBlue = BWEntry.ColorAdjustB;
            // Convert.ToBoolean(false) is simply false. A State of false therefore sets GRAIN_OFF
            // and true sets GRAIN_ON; the save method reverses this by testing usFilmGrainSwitch
            // against 0.
            if (Convert.ToBoolean(false) == BWEntry.State)
            {
                stAdjustment.usFilmGrainSwitch = (float)eFilmGrainSwitch.GRAIN_OFF;
            }
            else
            {
                stAdjustment.usFilmGrainSwitch = (float)eFilmGrainSwitch.GRAIN_ON;
            }
            stAdjustment.srFilmGrainSize = BWEntry.Size;
            stAdjustment.srFilmGrainRoughness = BWEntry.Roughness;
            stAdjustment.srLumaNoiseMonochrome = BWEntry.LumaNoiseBW;
            stAdjustment.srBandingNoiseMonochrome = BWEntry.BandingNoiseBW;
            stAdjustment.srResidualMonochrome = BWEntry.ResidualNoiseBW;
            stAdjustment.usVignettingEffectSwitch = BWEntry.VignettingSwitch;
            stAdjustment.srVignettingEffectMidpoint = BWEntry.VignettingMidPoint;
            stAdjustment.srVignettingEffectAmount = BWEntry.VignettingAmount;
            stAdjustment.usMonochromeToneRed = BWEntry.ToneR;
            stAdjustment.usMonochromeToneGreen = BWEntry.ToneG;
            stAdjustment.usMonochromeToneBlue = BWEntry.ToneB;

            // Unlike the color load, there is no SETTING_DX substitution; the entry's aspect is
            // used as saved and then converted by the same DataFormat rules. A saved SETTING_DX on
            // formats 41 and 42 therefore stays SETTING_DX.
            E_ASPECT_RATIO_SETTING aspectRatio = (E_ASPECT_RATIO_SETTING)BWEntry.AspectRatioEnum;
            switch (fileInfo.DataFormat)
            {
                // For formats 39 and 40, SETTING_10_8_DC becomes SETTING_3_2 and SETTING_DC
                // becomes SETTING_10_8, as in the color load.
                case 39:
                case 40:
                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_10_8_DC ? E_ASPECT_RATIO_SETTING.SETTING_3_2 : aspectRatio;
                    aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC ? E_ASPECT_RATIO_SETTING.SETTING_10_8 : aspectRatio;
                    break;
                case 41:
                case 42:
                    // Enum values 8 through 13 and SETTING_DX are kept, and anything else becomes
                    // SETTING_10_8.
                    if((8 <= (int)aspectRatio && (int)aspectRatio <= 13) || aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DX)
                    {
                        break;
                    }
                    else
                    {
                        aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_10_8;
                    }
                    break;
                default:
                    if (!setAspectForDng(fileInfo, ref aspectRatio))
                    {
                        if ((8 <= (int)aspectRatio && (int)aspectRatio <= 13) || aspectRatio == E_ASPECT_RATIO_SETTING.SETTING_DC)
                        {
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                        }
                    }
                    break;
            }

            // The crop is computed three ways by camera model, identical to the color load, and
            // the struct's own trimming is not consulted.
            ushort usTrimmingLeft = 0;
            ushort usTrimmingTop = 0;
            ushort usTrimmingRight = 0;
            ushort usTrimmingBottom = 0;

            ushort[] productName = new ushort[4];
            fileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref productName);

            if (productName[0] == (int)ECameraModel.CAMERA_MODEL_SDQ_Compact)
            {
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                    Const.BAYER_BF_IMAGE_NOMAL_DATAS,
                    (int)fileInfo.FileHeader.imageRows,
                    (int)fileInfo.FileHeader.imageColumns,
                    aspectRatio,
                    ref usTrimmingLeft,
                    ref usTrimmingTop,
                    ref usTrimmingRight,
                    ref usTrimmingBottom);
            }
            else if (productName[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro)
            {
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(
                    FileIOUtility.getCropZoomNomalSizeDataTables(fileInfo.FileType),
                    (int)fileInfo.FileHeader.imageRows,
                    (int)fileInfo.FileHeader.imageColumns,
                    aspectRatio,
                    ref usTrimmingLeft,
                    ref usTrimmingTop,
                    ref usTrimmingRight,
                    ref usTrimmingBottom);
            }
            else
            {
                DortanexPhotoProUtility.getCropPosFromAspectRate(
                    (int)fileInfo.FileHeader.imageRows,
                    (int)fileInfo.FileHeader.imageColumns,
                    aspectRatio,
                    ref usTrimmingLeft,
                    ref usTrimmingTop,
                    ref usTrimmingRight,
                    ref usTrimmingBottom,
                    FileIOUtility.getCropNomalSizeDataTables(fileInfo.FileType));
                FileIOUtility.checkDngVer(fileInfo, aspectRatio, (int)fileInfo.FileHeader.imageRows, (int)fileInfo.FileHeader.imageColumns,
                    ref usTrimmingLeft, ref usTrimmingTop, ref usTrimmingRight, ref usTrimmingBottom);
            }
            stAdjustment.usTrimmingLeft = usTrimmingLeft;
            stAdjustment.usTrimmingTop = usTrimmingTop;
            stAdjustment.usTrimmingRight = usTrimmingRight;
            stAdjustment.usTrimmingBottom = usTrimmingBottom;
            stAdjustment.eAspectRatioEnum = (int)aspectRatio;
            // These are the remaining monochrome fields. The int preset from the entry widens to
            // float implicitly.
            stAdjustment.bMonochromeHPCorrectionSwitch = BWEntry.HP_CorrectionBW;
            stAdjustment.srToneCurveEditorShadowMonochrome = BWEntry.MonoShadowCurve;
            stAdjustment.srToneCurveEditorDarkMonochrome = BWEntry.MonoDarkCurve;
            stAdjustment.srToneCurveEditorLightMonochrome = BWEntry.MonoLightCurve;
            stAdjustment.srToneCurveEditorHighlightMonochrome = BWEntry.MonoHighlightCurve;
            stAdjustment.usToneCurveEditorRangeSlider1stMonochrome = BWEntry.MonoRange1;
            stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome = BWEntry.MonoRange2;
            stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome = BWEntry.MonoRange3;
            stAdjustment.usToneCurveEditorRangeSlider4thMonochrome = BWEntry.MonoRange4;
            stAdjustment.usToneCurveEditorRangeSlider5thMonochrome = BWEntry.MonoRange5;
            stAdjustment.eToneurveEditorStringMonochrome = BWEntry.MonoTornCurvPreset;

            // TonePreset and ToneEffectSlider are copied without a cast, matching the save method.
            stAdjustment.eMonochromeTonePreset = BWEntry.TonePreset;
            stAdjustment.srMonochromeToneEffectSlider = BWEntry.ToneEffectSlider;
            
            stAdjustment.bShadingCorrectionSwitchMonochrome = (float)BWEntry.MonoShadingCorrectSW;
            stAdjustment.srShadingCorrectionRedMonochrome = BWEntry.MonoShadingCorrectRed;
            stAdjustment.srShadingCorrectionBlueMonochrome = BWEntry.MonoShadingCorrectBlue;

            stAdjustment.bVignettingProfileSwitchMonochrome = (float)BWEntry.MonoVignettingProfileSW;
            stAdjustment.srVignettingManualRadiusMonochrome = BWEntry.MonoVignettingRadius;
            stAdjustment.srVignettingManualAmountMonochrome = BWEntry.MonoVignettingAmount;

            // The distortion gate matches the other load paths. This method sets no aberration
            // field, so there is no aberration gate here.
            stAdjustment.bDistortionProfileSwitchMonochrome = (float)BWEntry.MonoDistortionProfileSW;
            if ((0 == stAdjustment.bDistortionAllowedOFF)
                && (((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0006000000000000)
                    || ((long)DortanexPhotoProUtility.GetMaskedProcessVarsion(stAdjustment.eProcessVersion, 0xFFFF000000000000U) == 0x0007000000000000)))
            {
                // The switch is forced on, and srDistortionProfileControlMonochrome keeps its
                // prior value instead of the entry's.
                stAdjustment.bDistortionProfileSwitchMonochrome = 1f;
            }
            else
            {
                stAdjustment.srDistortionProfileControlMonochrome = BWEntry.MonoDistortionProfileControl;
            }
            // Diffraction is the last field set. No color field is touched by this method.
            stAdjustment.bDiffractionSwitchMonochrome = (float)BWEntry.MonoDiffractionSW;
        }

        /// <summary>
        /// 画像データッからカスタムシーンセーブ用のパラメータに
        /// </summary>
        /// <param name="stAdjustment"></param>
        /// <param name="colorEntry"></param>
        public static void AdjustmentParametersStructDataToSettingXmlColorData(StructAdjustmentParametersFloat stAdjustment, ref CustomAdjustColorEntry colorEntry)
        {
            // This copies the color fields of stAdjustment into a custom-scene color entry. Fields
            // held as floats but stored as ints are cast to int, which truncates toward zero; for
            // example, 1.9 becomes 1. No aspect conversion or trimming happens on save.
            colorEntry.Exposure = stAdjustment.srExposureColor;
            colorEntry.Contrast = stAdjustment.srContrastColor;
            colorEntry.Blackness = stAdjustment.srShadowColor;
            colorEntry.Highlight = stAdjustment.srHighlightColor;
            colorEntry.Saturation = stAdjustment.srSaturationColor;
            colorEntry.Sharpness = stAdjustment.srSharpnessColor;
            colorEntry.FillLight = stAdjustment.srX3FillLightColor;
            colorEntry.ColorAdjustR = stAdjustment.usColorAdjustRed;
            colorEntry.ColorAdjustG = stAdjustment.usColorAdjustGreen;
            colorEntry.ColorAdjustB = stAdjustment.usColorAdjustBlue;
            colorEntry.WhiteBalance = (int)stAdjustment.eWhiteBalancePreset;
            colorEntry.ColorTemp = stAdjustment.srWhiteBalanceTemperature;
            colorEntry.ColorMode = (int)stAdjustment.eColorMode;
            colorEntry.HilightCorrection = stAdjustment.srHighlightCorrection;
            colorEntry.ChromaNoise = stAdjustment.srChromaNoiseColor;
            colorEntry.LumaNoise = stAdjustment.srLumaNoiseColor;
            colorEntry.BandingNoise = stAdjustment.srBandingNoiseColor;
            colorEntry.ResidualNoise = stAdjustment.srResidualColor;
            // The aberration switch is saved as its current value. Any remapping happens only when
            // an entry is loaded.
            colorEntry.ColorAberrationSW = (int)stAdjustment.eColorAberrationSwitch;
            colorEntry.ColorAberrationProfile = stAdjustment.srColorAberrationProfile;
            colorEntry.ColorAberrationRed = stAdjustment.srColorAberrationRed;
            colorEntry.ColorAberrationBlue = stAdjustment.srColorAberrationBlue;
            colorEntry.DefringeSW = (int)stAdjustment.eDefringeSwitch;
            colorEntry.DefringeGreenHue = stAdjustment.ssDefringeGreenHue;
            colorEntry.DefringeGreenRange = stAdjustment.srDefringeGreenRange;
            colorEntry.DefringeGreenFuzziness = stAdjustment.srDefringeGreenFuzziness;
            colorEntry.DefringeMagentaHue = stAdjustment.ssDefringeMagentaHue;
            colorEntry.DefringeMagentaRange = stAdjustment.srDefringeMagentaRange;
            colorEntry.DefringeMagentaFuzziness = stAdjustment.srDefringeMagentaFuzziness;
            // The color entry's aspect comes from eAspectRatio, while the monochrome save takes
            // eAspectRatioEnum, and both load methods write eAspectRatioEnum.
            colorEntry.AspectRatioEnum = (int)stAdjustment.eAspectRatio;
            colorEntry.HP_Correction = stAdjustment.bColorHPCorrectionSwitch;
            colorEntry.GCRemovalColor = stAdjustment.usGCRemovalColor;
            colorEntry.ShadowCurve = stAdjustment.srShadowCurve;
            colorEntry.DarkCurve = stAdjustment.srDarkCurve;
            colorEntry.LightCurve = stAdjustment.srLightCurve;
            colorEntry.HighlightCurve = stAdjustment.srHighlightCurve;
            colorEntry.range1 = stAdjustment.usToneCurveEditorRangeSlider1st;
            colorEntry.range2 = stAdjustment.usToneCurveEditorRangeSlider2nd;
            colorEntry.range3 = stAdjustment.usToneCurveEditorRangeSlider3rd;
            colorEntry.range4 = stAdjustment.usToneCurveEditorRangeSlider4th;
            colorEntry.range5 = stAdjustment.usToneCurveEditorRangeSlider5th;
            colorEntry.ColorTornCurvPreset = (int)stAdjustment.eToneurveEditorStringColor;
            colorEntry.ColorModeEffetSlider = stAdjustment.srColorModeEffectSlider;
            colorEntry.ColorAberrationControl = stAdjustment.srColorAberrationControl;
            colorEntry.ColorShadingCorrectSW = (int)stAdjustment.bShadingCorrectionSwitchColor;
            colorEntry.ColorShadingCorrectRed = stAdjustment.srShadingCorrectionRedColor;
            colorEntry.ColorShadingCorrectBlue = stAdjustment.srShadingCorrectionBlueColor;
            colorEntry.ColorVignettingProfileSW = (int)stAdjustment.bVignettingProfileSwitchColor;
            colorEntry.ColorVignettingRadius = stAdjustment.srVignettingManualRadiusColor;
            colorEntry.ColorVignettingAmount = stAdjustment.srVignettingManualAmountColor;
            // The distortion switch and control are saved as they stand, including a switch that a
            // load forced to 1.
            colorEntry.ColorDistortionProfileSW = (int)stAdjustment.bDistortionProfileSwitchColor;
            colorEntry.ColorDistortionProfileControl = stAdjustment.srDistortionProfileControlColor;
            colorEntry.ColorDiffractionSW = (int)stAdjustment.bDiffractionSwitchColor;
            colorEntry.DuoTonePreset = (int)stAdjustment.eDuoTonePreset;
        }

        /// <summary>
        /// 画像データッからカスタムシーンセーブ用のパラメータに
        /// </summary>
        /// <param name="stAdjustment"></param>
        /// <param name="BWEntry"></param>
        public static void AdjustmentParametersStructDataToSettingXmlBWData(StructAdjustmentParametersFloat stAdjustment, ref CustomAdjustBWEntry BWEntry)
        {
            // In the monochrome save, the mixing weights go to ColorAdjustR, G and B, matching the
            // load method's mapping.
            BWEntry.Exposure = stAdjustment.srExposureMonochrome;
            BWEntry.Contrast = stAdjustment.srContrastMonochrome;
            BWEntry.Blackness = stAdjustment.srShadowMonochrome;
            BWEntry.Highlight = stAdjustment.srHighlightMonochrome;
            BWEntry.Sharpness = stAdjustment.srSharpnessMonochrome;
            BWEntry.FillLight = stAdjustment.srX3FillLightMonochrome;
            BWEntry.ColorAdjustR = stAdjustment.usColorMixingRed;
            BWEntry.ColorAdjustG = stAdjustment.usColorMixingGreen;
            BWEntry.ColorAdjustB = stAdjustment.usColorMixingBlue;
            // Any nonzero grain switch, such as 1 or 0.5, saves as true, and only exactly 0 saves
            // as false. The load turns these back into GRAIN_ON and GRAIN_OFF, so a value like 0.5
            // does not survive a round trip.
            if (0 == stAdjustment.usFilmGrainSwitch)
            {
                BWEntry.State = false;
            }
            else
            {
                BWEntry.State = true;
            }
            BWEntry.Size = stAdjustment.srFilmGrainSize;
            BWEntry.Roughness = stAdjustment.srFilmGrainRoughness;
            BWEntry.LumaNoiseBW = stAdjustment.srLumaNoiseMonochrome;
            BWEntry.BandingNoiseBW = stAdjustment.srBandingNoiseMonochrome;
            BWEntry.ResidualNoiseBW = stAdjustment.srResidualMonochrome;
            BWEntry.VignettingSwitch = stAdjustment.usVignettingEffectSwitch;
            BWEntry.VignettingMidPoint = stAdjustment.srVignettingEffectMidpoint;
            BWEntry.VignettingAmount = stAdjustment.srVignettingEffectAmount;
            BWEntry.ToneR = stAdjustment.usMonochromeToneRed;
            BWEntry.ToneG = stAdjustment.usMonochromeToneGreen;
            BWEntry.ToneB = stAdjustment.usMonochromeToneBlue;
            // The aspect is saved from eAspectRatioEnum, the field both load methods fill.
            BWEntry.AspectRatioEnum = (int)stAdjustment.eAspectRatioEnum;
            BWEntry.HP_CorrectionBW = stAdjustment.bMonochromeHPCorrectionSwitch;
            BWEntry.MonoShadowCurve = stAdjustment.srToneCurveEditorShadowMonochrome;
            BWEntry.MonoDarkCurve = stAdjustment.srToneCurveEditorDarkMonochrome;
            BWEntry.MonoLightCurve = stAdjustment.srToneCurveEditorLightMonochrome;
            BWEntry.MonoHighlightCurve = stAdjustment.srToneCurveEditorHighlightMonochrome;
            BWEntry.MonoRange1 = stAdjustment.usToneCurveEditorRangeSlider1stMonochrome;
            BWEntry.MonoRange2 = stAdjustment.usToneCurveEditorRangeSlider2ndMonochrome;
            BWEntry.MonoRange3 = stAdjustment.usToneCurveEditorRangeSlider3rdMonochrome;
            BWEntry.MonoRange4 = stAdjustment.usToneCurveEditorRangeSlider4thMonochrome;
            BWEntry.MonoRange5 = stAdjustment.usToneCurveEditorRangeSlider5thMonochrome;
            BWEntry.MonoTornCurvPreset = (int)stAdjustment.eToneurveEditorStringMonochrome;

            // TonePreset and ToneEffectSlider are copied without a cast, matching the load.
            BWEntry.TonePreset = stAdjustment.eMonochromeTonePreset;
            BWEntry.ToneEffectSlider = stAdjustment.srMonochromeToneEffectSlider;

            // The shading, vignetting, distortion and diffraction switches are cast to int,
            // truncating any fraction.
            BWEntry.MonoShadingCorrectSW = (int)stAdjustment.bShadingCorrectionSwitchMonochrome;
            BWEntry.MonoShadingCorrectRed = stAdjustment.srShadingCorrectionRedMonochrome;
            BWEntry.MonoShadingCorrectBlue = stAdjustment.srShadingCorrectionBlueMonochrome;

            BWEntry.MonoVignettingProfileSW = (int)stAdjustment.bVignettingProfileSwitchMonochrome;
            BWEntry.MonoVignettingRadius = stAdjustment.srVignettingManualRadiusMonochrome;
            BWEntry.MonoVignettingAmount = stAdjustment.srVignettingManualAmountMonochrome;

            BWEntry.MonoDistortionProfileSW = (int)stAdjustment.bDistortionProfileSwitchMonochrome;
            BWEntry.MonoDistortionProfileControl = stAdjustment.srDistortionProfileControlMonochrome;
            BWEntry.MonoDiffractionSW = (int)stAdjustment.bDiffractionSwitchMonochrome;
        }

        /// <summary>
        /// DNGのときは、DCのdpxのAspectを使用する
        /// DCのときは、DCを使用
        /// アスペクトを現在のAspectRatioに依存せずに設定する
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="aspectRatio"></param>
        private static bool setAspectForDng(ImageFileInfo fileInfo, ref E_ASPECT_RATIO_SETTING aspectRatio)
        {
            // The incoming aspect is kept in orgAspect so the table lookup below uses the caller's
            // value even after aspectRatio is reassigned. The method returns true for every DNG or
            // TIFF file, including when the tag is missing. For all other types it returns false
            // without touching aspectRatio.
            E_ASPECT_RATIO_SETTING orgAspect = aspectRatio;
            if (fileInfo.FileType == EmFileType.fjt_DNG || fileInfo.FileType == EmFileType.fjt_TIFF)
            {
                IfdEntry tag;
                // The tag is looked up by its numeric key in the file's IFD list. When it is
                // absent, a log line is written and aspectRatio stays as passed, yet the result is
                // still true, so callers skip their non-DNG fallback.
                if (fileInfo.IfdInfo.list.ContainsKey(524431u))
                {
                    tag = fileInfo.IfdInfo.list[524431u];
                }
                else
                {
                    tag = null;
                    DortanexPhotoProUtility.Log("DNGなのにDCクロップが取得できませんでした", false);
                }

                if (tag != null)
                {
                    // This finds the ASPECT_STRING_DATAS entry whose Aspect equals the caller's
                    // value. A null result means no entry matched.
                    var aspectData = Const.ASPECT_STRING_DATAS.Find(data => data.Aspect == orgAspect);
                    // With no matching entry, the third element of the tag's Value, cast to byte,
                    // alone decides the aspect: greater than 0 gives SETTING_10_8, and 0 gives
                    // SETTING_3_2.
                    if (aspectData == null)
                    {
                        // 見つからない場合も、DCクロップモードON==DC、それ以外はDXと割り切る
                        if ((byte)tag.Value[2] > 0)
                        {
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_10_8;
                        }
                        else
                        {
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                        }
                    }
                    else
                    {
                        // DNGだが、DC座標が格納されている
                        if ((byte)tag.Value[2] > 0 && !aspectData.isDcCrop)
                        {
                            // This is reached only for a matching entry that is not a DC crop
                            // while the tag's third byte is positive.
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_10_8;
                        }

                        // The camera-model test below applies only to DC-crop entries, so it can
                        // never undo the SETTING_10_8 set just above, which needs a non-DC-crop
                        // entry. For the checked model it turns a DC-crop aspect into SETTING_3_2;
                        // otherwise the caller's aspect is kept.
                        ushort[] cameraModel = new ushort[4];
                        fileInfo.getTagValue(EmTagID.fjt_IFD0_UniqueCameraModel, ref cameraModel);
                        if (cameraModel[0] == (int)ECameraModel.CAMERA_MODEL_DP2_Quattro && aspectData.isDcCrop)
                        {
                            aspectRatio = E_ASPECT_RATIO_SETTING.SETTING_3_2;
                        }
                    }
                }

                // Returning true tells callers the DNG/TIFF path handled the aspect, even when no
                // tag was found or nothing changed.
                return true;
            }

            // Returning false leaves aspectRatio exactly as passed, and each caller then applies
            // its own fallback.
            return false;
        }
        #endregion
    }
}
