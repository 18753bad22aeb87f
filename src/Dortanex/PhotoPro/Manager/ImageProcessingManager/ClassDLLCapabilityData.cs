/*
 * Holds a table of limits and switches for image adjustments. The table mixes integer Min/Max
 * pairs, SRATIONAL Max/Min/Step triples read as numerator over denominator, on/off flags and
 * bit-field words. The constructor loads fixed defaults into nearly every member, and callers then
 * read or overwrite them through the public properties and fields. Copy pushes the table member by
 * member into another instance that already exists. The five IsSpecialUi methods answer their
 * questions by masking usSpecialUIEnabled with private constants. A reference to an unmanaged DLL
 * wrapper is carried along, but neither Copy nor Dispose touches it, and Dispose only sets a flag
 * that makes later calls return early.
 */
using System;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
	/// <summary>
	/// Dynamic link library possibility information
	/// </summary>
    public class ClassDllCapabilityData :IDisposable
	{
		/// <summary>
		/// Structure showing the signed RATIONAL type
		/// </summary>
		public struct SRATIONAL
		{
			/// <summary>
			/// Numerator half of the signed pair. A value is read as slNum divided by slDen, so 20
			/// over 10 stands for 2.0 and -20 over 10 for -2.0. Both halves are 32-bit signed ints.
			/// A default SRATIONAL holds 0 over 0, so any pair left unset has a zero denominator.
			/// Each pair the constructor below assigns gets a denominator of 10, 6, 4 or 1, never
			/// zero.
			/// </summary>
			private int m_slNum;
			private int m_slDen;

			/// <summary>
			/// The slNum and slDen properties wrap the private fields with no checks. A zero or
			/// negative denominator is stored exactly as given, and the fraction is never reduced,
			/// so 20/10 and 2/1 stay distinct pairs even though they stand for the same value.
			/// </summary>
			public int slNum
			{
				get {return m_slNum;}
				set{ m_slNum = value;}
			}
			public int slDen
			{
				get {return m_slDen;}
				set{ m_slDen = value;}
			}
		};

		/// <summary>
		/// Structure showing the unsigned RATIONAL type
		/// </summary>
		public struct RATIONAL
		{
			/// <summary>
			/// Unsigned counterpart of SRATIONAL with the same two-member layout but 32-bit
			/// unsigned members. It therefore cannot hold negative limits such as the -20 over 10
			/// minimums that the SRATIONAL triples below use.
			/// </summary>
			private uint m_ulNum;
			private uint m_ulDen;

			public uint ulNum
			{
				get {return m_ulNum;}
				set{ m_ulNum = value;}
			}
			public uint ulDen
			{
				get {return m_ulDen;}
				set{ m_ulDen = value;}
			}
		};

		//---------------------------------------------------
		//
		//
		//---------------------------------------------------
		private UnManagedDll m_hdlDortanexDll;	// Reference to the unmanaged DLL interface
		/// <summary>
		/// A 64-bit version value, stored and copied as a single number. The constructor gives it a
		/// fixed literal, and nothing in this class splits it into parts or compares it with
		/// anything.
		/// </summary>
		private ulong m_ulProcessVersion;//Applicable processing version
		/// <summary>
		/// Width and height are 16-bit unsigned, so each one tops out at 65535 pixels. Larger sizes
		/// would need a wider type, here and in the matching properties and constructor
		/// assignments.
		/// </summary>
		private ushort m_usWidth; //pixel number(Width)
		private ushort m_usHeight; //Pixel number(Height)
		/// <summary>
		/// A plain 16-bit number with no range check. Whatever is assigned is kept and copied as
		/// is.
		/// </summary>
		private ushort m_usRotate; //Rotating numbers
		/// <summary>
		/// Bit field whose layout is listed on the usProcessMode property. It is stored and copied
		/// as one number, and no method in this class decodes its bits.
		/// </summary>
		private ushort m_usProcessMode;			//Mode for processing
		/// <summary>
		/// Each of the three ColorAdjust channels has a Min/Max pair and no step field. This
		/// differs from the SRATIONAL settings further down, which carry Max, Min and Step.
		/// </summary>
		private ushort m_usColorAdjustRedMax; //The allowable Max.value of "Red" in setting of ColorAdjust
		private ushort m_usColorAdjustRedMin; //The allowable Min.value of "Red" in setting of ColorAdjust
		private ushort m_usColorAdjustGreenMax;//The allowable Max.value of "Green" in setting of ColorAdjust
		private ushort m_usColorAdjustGreenMin;//The allowable Min.value of "Green" in setting of ColorAdjust
		private ushort m_usColorAdjustBlueMax;//The allowable Max.value of "Blue" in setting of ColorAdjust
		private ushort m_usColorAdjustBlueMin; //The allowable Min.value of "Blue" in setting of ColorAdjust
		/// <summary>
		/// A preset bit mask rather than a single preset number. Each set bit stands on its own, so
		/// callers test it with AND rather than comparing for equality.
		/// </summary>
		private ushort m_usWhiteBalancePreset; //WhiteBalance PresetValue
		/// <summary>
		/// Declared uint despite the us prefix, and the wider type matters. The constructor default
		/// sets bit 16, which a ushort could not hold. The property below is uint as well, so the
		/// full value survives Copy.
		/// </summary>
		private uint m_usColorMode;				// Color page
		/// <summary>
		/// A switch word, not a bool. It holds several bits at once, so callers should mask it
		/// rather than compare it with 1.
		/// </summary>
		private ushort m_usColorAberrationSwitch;
		/// <summary>
		/// Bit 0 is the green defringe switch and bit 1 the magenta one, as the usDefringeSwitch
		/// property lists. The hue limits that follow are signed 16-bit integers, not SRATIONAL
		/// pairs.
		/// </summary>
		private ushort m_usDefringeSwitch;
		/// <summary>
		/// Signed shorts, so a hue limit or step may be negative. Each color has its own
		/// Max/Min/Step set, next to the SRATIONAL range and fuzziness triples further down.
		/// </summary>
		private short m_ssDefringeGreenHueMax; //Green enhancement Hue maximum
		private short m_ssDefringeGreenHueMin; //Green enhancement Hue minimum
		private short m_ssDefringeGreenHueStep;// Green enhancement Hue step-width
		private short m_ssDefringeMagentaHueMax; //Magenta enhancement Hue maximum
		private short m_ssDefringeMagentaHueMin; //Magenta enhancement Hue  minimum
		private short m_ssDefringeMagentaHueStep; // Magenta enhancement Hue step-width
		/// <summary>
		/// ColorMixing limits follow the ColorAdjust pattern: one Min/Max pair per channel and no
		/// step.
		/// </summary>
		private ushort m_usColorMixingRedMax;
		private ushort m_usColorMixingRedMin;
		private ushort m_usColorMixingGreenMax;
		private ushort m_usColorMixingGreenMin;
		private ushort m_usColorMixingBlueMax;
		private ushort m_usColorMixingBlueMin;

		/// <summary>
		/// Plain on/off flags. Each pairs with SRATIONAL triples further down, srFilmGrain* and
		/// srVignettingEffect*, that carry its slider limits.
		/// </summary>
		private bool m_bFilmGrainSwitch;
		private bool m_bVignettingEffectSwitch;
		/// <summary>
		/// MonochromeTone channel limits use the same Min/Max-per-channel layout as ColorAdjust and
		/// ColorMixing.
		/// </summary>
		private ushort m_usMonochromeToneRedMax; //The allowable Max.value of "Red" in setting of MonochromeTone
		private ushort m_usMonochromeToneRedMin; //The allowable Min.value of "Red" in setting of MonochromeTone
		private ushort m_usMonochromeToneGreenMax;//The allowable Max.value of "Green" in setting of  MonochromeTone
		private ushort m_usMonochromeToneGreenMin;//The allowable Min.value of "Green" in setting of  MonochromeTone
		private ushort m_usMonochromeToneBlueMax;//The allowable Max.value of "Blue" in setting of MonochromeTone
		private ushort m_usMonochromeToneBlueMin; //The allowable Min.value of "Blue" in setting of MonochromeTone
		/// <summary>
		/// Bit field read by the IsSpecialUi methods through the masks declared further down. Bit 0
		/// is color exposure, bit 1 monochrome exposure, bit 2 ColorAdjust and bit 3 defringe. Bits
		/// 4 to 15 are kept and copied, but no mask here tests them.
		/// </summary>
		private ushort m_usSpecialUIEnabled; //Special UI
		/// <summary>
		/// Kept as a 16-bit number rather than a bool. Its property comment names 0 as off and 1 as
		/// on.
		/// </summary>
		private ushort m_usTrimmingMode; //Trimming mode
		/// <summary>
		/// Per-space HP correction switches. Their level ranges are the srColorHPCorrectionLevel*
		/// and srMonochromeHPCorrectionLevel* triples below.
		/// </summary>
		private bool m_bColorHPCorrectionSwitch;
		private bool m_bMonochromeHPCorrectionSwitch;
		/// <summary>
		/// Held as a ushort despite the e prefix. It is treated as a plain number everywhere in
		/// this class.
		/// </summary>
		private ushort m_eBinningSetting; // Binning setting values
		/// <summary>
		/// Integer limits with no step field, stored as given.
		/// </summary>
		private ushort m_usGCRemovalColorMax;
		private ushort m_usGCRemovalColorMin;

		/// <summary>
		/// Two independent GPU flags. Nothing in this class links one to the other.
		/// </summary>
		private bool m_bGPUProcessing;//GPUProcessing
		private bool m_bstSavedGPUCard;//Whether the GPU is stored
		/// <summary>
		/// Preview zoom edge limits, one Min/Max pair for each of the four edges.
		/// </summary>
		private ushort m_usZoomLeftMax;
		private ushort m_usZoomLeftMin;
		private ushort m_usZoomTopMax;
		private ushort m_usZoomTopMin;
		private ushort m_usZoomRightMax;
		private ushort m_usZoomRightMin;
		private ushort m_usZoomBottomMax;
		private ushort m_usZoomBottomMin;

        /// <summary>
        /// First color range slider limits. The 2nd to 5th pairs are declared a few fields further
        /// down, after the auto-process and shading flags, so the five sliders are not contiguous.
        /// </summary>
        private ushort m_usToneCurveEditorRangeSlider1stMax;		// 1st ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider1stMin;		// 1st ToneCurveEditorRangeSlider Min
		/// <summary>
		/// Auto-process flag, copied by Copy along with the other flags.
		/// </summary>
		private bool m_bAutoProcess;//Auto process
		private bool m_bShadingCorrectionSwitchColor;//Whether Shading correction it is COLOR space
		private bool m_bShadingCorrectionSwitchMonochrome;//Whether Shading correction it is BLACK and White space
        private ushort m_usToneCurveEditorRangeSlider2ndMax;		// 2nd ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider2ndMin;		// 2nd ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider3rdMax;		// 3rd ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider3rdMin;		// 3rd ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider4thMax;		// 4th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider4thMin;		// 4th ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider5thMax;		// 5th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider5thMin;		// 5th ToneCurveEditorRangeSlider Min
		/// <summary>
		/// Display zoom limits. They are separate from the preview zoom fields above but use the
		/// same per-edge Min/Max layout.
		/// </summary>
		private ushort m_usZoomDisplayLeftMax;
		private ushort m_usZoomDisplayLeftMin;
		private ushort m_usZoomDisplayTopMax;
		private ushort m_usZoomDisplayTopMin;
		private ushort m_usZoomDisplayRightMax;
		private ushort m_usZoomDisplayRightMin;
		private ushort m_usZoomDisplayBottomMax;
		private ushort m_usZoomDisplayBottomMin;
		/// <summary>
		/// Integer Min/Max pair with no step field.
		/// </summary>
		private ushort m_usInCameraToneControlMax; //The allowable Max.value of InCameraToneControl
		private ushort m_usInCameraToneControlMin;	//The allowable Min.Value of InCameraToneControl

        /// <summary>
        /// Monochrome counterparts of the five color range sliders. The 1st to 5th Monochrome names
        /// match the 6th to 10th in the trailing comments.
        /// </summary>
        private ushort m_usToneCurveEditorRangeSlider1stMonochromeMax;		// 6th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider1stMonochromeMin;		// 6th ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider2ndMonochromeMax;		// 7th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider2ndMonochromeMin;		// 7th ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider3rdMonochromeMax;		// 8th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider3rdMonochromeMin;		// 8th ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider4thMonochromeMax;		// 9th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider4thMonochromeMin;		// 9th ToneCurveEditorRangeSlider Min
        private ushort m_usToneCurveEditorRangeSlider5thMonochromeMax;		// 10th ToneCurveEditorRangeSlider Max
        private ushort m_usToneCurveEditorRangeSlider5thMonochromeMin;		// 10th ToneCurveEditorRangeSlider Min
		/// <summary>
		/// Profile and diffraction switches come in color and monochrome pairs. In the constructor
		/// and in Copy, each vignetting or distortion switch is handled just before its
		/// srVignettingManual* or srDistortionProfileControl* triples.
		/// </summary>
		private bool m_bVignettingProfileSwitchColor;
		private bool m_bVignettingProfileSwitchMonochrome;
		private bool m_bDistortionProfileSwitchColor;
		private bool m_bDistortionProfileSwitchMonochrome;
		private bool m_bDiffractionSwitchColor;
		private bool m_bDiffractionSwitchMonochrome;
        /// <summary>
        /// Spline settings are ushort, while the control-point flags are bool, for both color and
        /// monochrome.
        /// </summary>
        private ushort m_usToneCurveEditorStringColor;				// ToneCurveEditor Color Grade Curve - Spline
        private bool m_bToneCurveEditorPointsColor;					// ToneCurveEditor Color Graph Control Points
        private ushort m_usToneurveEditorStringMonochrome;				// ToneCurveEditor Monochrome Grade Curve - Spline
        private bool m_bToneCurveEditorPointsMonochrome;				// ToneCurveEditor Monochrome Graph Control Points
		/// <summary>
		/// The two AllowedOFF flags and the three CorrectionEffect flags after them are plain
		/// bools, each set and copied on its own.
		/// </summary>
		private bool m_bDistortionAllowedOFF;
		private bool m_bColorAberrationAllowedOFF;
		private bool m_bPreliminaryFilename;
		private bool m_bDistCorrectionEffect;//Is the correction effect of distortion seen or not?
		private bool m_bCACorrectionEffect; //Whether it sees a red aberration blue aberration correction effect
		private bool m_bVignettingCorrectionEffect;
		/// <summary>
		/// MakerNote and RawIFD each have a presence flag plus a 32-bit Min/Max offset pair, so an
		/// offset can go up to 4294967295.
		/// </summary>
		private bool m_bMakerNoteData;//MakerNote data is possible or not
		private uint m_uiMakerNoteOffsetMax;//MakerNote data offset maximum
		private uint m_uiMakerNoteOffsetMin;//MakerNote data offset minimum
		private bool m_bRawIFDData;//RawIFD data is possible or not
		private uint m_uiRawIFDOffsetMax;//RawIFD data offset maximum
		private uint m_uiRawIFDOffsetMin;//RawIFD data offset minimum
        private bool m_bToneCurveEditorHistogramMonochrome;				// ToneCurveEditor Monochrome Histogram
		/// <summary>
		/// Preset bit mask stored in 16 bits.
		/// </summary>
		private ushort m_usColorModeDuoTonePreset;
		private bool m_bToneCurveEditorHistogram;							// ToneCurveEditor Color Histogram
		/// <summary>
		/// Cropping limits, followed by Min/Max pairs for the preview raw width and height.
		/// </summary>
		private ushort m_usDCCroppingRawMax;
		private ushort m_usDCCroppingRawMin;
		private ushort m_usPreviewRawWidthMax;
		private ushort m_usPreviewRawWidthMin;
		private ushort m_usPreviewRawHeightMax;
		private ushort m_usPreviewRawHeightMin;
		/// <summary>
		/// Aspect ratio held as a ushort despite the e prefix.
		/// </summary>
		private ushort m_eAspectRatio;
		private ushort m_usMonochromeTonePreset;
		/// <summary>
		/// Debug-numbered fields from 49 to 72. The constructor sets the bools to false and the
		/// numbers to zero. Copy assigns none of them, so a destination keeps its own Debug values.
		/// </summary>
		private bool m_bDebug49;
		private bool m_bDebug50;
		private bool m_bDebug51;
		private ushort m_usDebug60Max;
		private ushort m_usDebug60Min;
		private ushort m_usDebug61Max;
		private ushort m_usDebug61Min;
		private ushort m_usDebug62Max;
		private ushort m_usDebug62Min;
		private ushort m_usDebug63Max;
		private ushort m_usDebug63Min;
		private ushort m_usDebug64Max;
		private ushort m_usDebug64Min;
		private ushort m_usDebug65Max;
		private ushort m_usDebug65Min;
		private ushort m_usDebug66Max;
		private ushort m_usDebug66Min;
		private ushort m_usDebug67Max;
		private ushort m_usDebug67Min;
		private ushort m_usDebug68;		
		private bool m_bDebug69;		
		private bool m_bDebug70;		
		/// <summary>
		/// The declaration order here is 71Max, 72Max, 71Min, 72Min. The properties and constructor
		/// use 71Max, 71Min, 72Max, 72Min, so match these by name, not by position.
		/// </summary>
		private uint m_uiDebug71Max;
		private uint m_uiDebug72Max;
		private uint m_uiDebug71Min;
		private uint m_uiDebug72Min;

		//Value of SRATIONAL type
		public SRATIONAL srExposureColorMax;
		/// <summary>
		/// The SRATIONAL limits are public fields, not properties, which lets the constructor, Copy
		/// and callers assign srX.slNum in place. If they became properties, statements such as
		/// dest.srExposureColorMax.slNum = ... would stop compiling, because a property returns a
		/// copy of the struct. Each setting comes as a Max, Min and Step triple.
		/// </summary>
		public SRATIONAL srExposureColorMin;
		public SRATIONAL srExposureColorStep;
		public SRATIONAL srContrastColorMax;
		public SRATIONAL srContrastColorMin;
		public SRATIONAL srContrastColorStep;
		public SRATIONAL srShadowColorMax;
		public SRATIONAL srShadowColorMin;
		public SRATIONAL srShadowColorStep;
		public SRATIONAL srHighlightColorMax;
		public SRATIONAL srHighlightColorMin;
		public SRATIONAL srHighlightColorStep;
		public SRATIONAL srSaturationColorMax;
		public SRATIONAL srSaturationColorMin;
		public SRATIONAL srSaturationColorStep;
		public SRATIONAL srSharpnessColorMax;
		public SRATIONAL srSharpnessColorMin;
		public SRATIONAL srSharpnessColorStep;
		public SRATIONAL srX3FillLightColorMax;
		public SRATIONAL srX3FillLightColorMin;
		public SRATIONAL srX3FillLightColorStep;

		/// <summary>
		/// The monochrome group repeats the color group without a saturation triple: exposure,
		/// contrast, shadow, highlight, sharpness and X3FillLight.
		/// </summary>
		public SRATIONAL srExposureMonochromeMax;
		public SRATIONAL srExposureMonochromeMin;
		public SRATIONAL srExposureMonochromeStep;
		public SRATIONAL srContrastMonochromeMax;
		public SRATIONAL srContrastMonochromeMin;
		public SRATIONAL srContrastMonochromeStep;
		public SRATIONAL srShadowMonochromeMax;
		public SRATIONAL srShadowMonochromeMin;
		public SRATIONAL srShadowMonochromeStep;
		public SRATIONAL srHighlightMonochromeMax;
		public SRATIONAL srHighlightMonochromeMin;
		public SRATIONAL srHighlightMonochromeStep;
		public SRATIONAL srSharpnessMonochromeMax;
		public SRATIONAL srSharpnessMonochromeMin;
		public SRATIONAL srSharpnessMonochromeStep;
		public SRATIONAL srX3FillLightMonochromeMax;
		public SRATIONAL srX3FillLightMonochromeMin;
		public SRATIONAL srX3FillLightMonochromeStep;
		/// <summary>
		/// A single HighlightCorrection triple with no color/monochrome split.
		/// </summary>
		public SRATIONAL srHighlightCorrectionMax;
		public SRATIONAL srHighlightCorrectionMin;
		public SRATIONAL srHighlightCorrectionStep;
		/// <summary>
		/// Chroma noise has only a color triple. Luma and banding noise have both color and
		/// monochrome triples.
		/// </summary>
		public SRATIONAL srChromaNoiseColorMax;
		public SRATIONAL srChromaNoiseColorMin;
		public SRATIONAL srChromaNoiseColorStep;
		public SRATIONAL srLumaNoiseColorMax;
		public SRATIONAL srLumaNoiseColorMin;
		public SRATIONAL srLumaNoiseColorStep;
		public SRATIONAL srBandingNoiseColorMax;
		public SRATIONAL srBandingNoiseColorMin;
		public SRATIONAL srBandingNoiseColorStep;
		public SRATIONAL srLumaNoiseMonochromeMax;
		public SRATIONAL srLumaNoiseMonochromeMin;
		public SRATIONAL srLumaNoiseMonochromeStep;
		public SRATIONAL srBandingNoiseMonochromeMax;
		public SRATIONAL srBandingNoiseMonochromeMin;
		public SRATIONAL srBandingNoiseMonochromeStep;
		/// <summary>
		/// Color aberration has three triples: a profile strength plus separate red and blue
		/// limits.
		/// </summary>
		public SRATIONAL srColorAberrationProfileMax;
		public SRATIONAL srColorAberrationProfileMin;
		public SRATIONAL srColorAberrationProfileStep;
		public SRATIONAL srColorAberrationRedMax;
		public SRATIONAL srColorAberrationRedMin;
		public SRATIONAL srColorAberrationRedStep;
		public SRATIONAL srColorAberrationBlueMax;
		public SRATIONAL srColorAberrationBlueMin;
		public SRATIONAL srColorAberrationBlueStep;
		/// <summary>
		/// Green and magenta each get a range triple and a fuzziness triple. Their hue limits live
		/// in the ssDefringe* shorts instead.
		/// </summary>
		public SRATIONAL srDefringeGreenRangeMax;
		public SRATIONAL srDefringeGreenRangeMin;
		public SRATIONAL srDefringeGreenRangeStep;
		public SRATIONAL srDefringeGreenFuzzinessMax;
		public SRATIONAL srDefringeGreenFuzzinessMin;
		public SRATIONAL srDefringeGreenFuzzinessStep;
		public SRATIONAL srDefringeMagentaRangeMax;
		public SRATIONAL srDefringeMagentaRangeMin;
		public SRATIONAL srDefringeMagentaRangeStep;
		public SRATIONAL srDefringeMagentaFuzzinessMax;
		public SRATIONAL srDefringeMagentaFuzzinessMin;
		public SRATIONAL srDefringeMagentaFuzzinessStep;
		/// <summary>
		/// Size and roughness triples for the film grain effect switched by bFilmGrainSwitch.
		/// </summary>
		public SRATIONAL srFilmGrainSizeMax;
		public SRATIONAL srFilmGrainSizeMin;
		public SRATIONAL srFilmGrainSizeStep;
		public SRATIONAL srFilmGrainRoughnessMax;
		public SRATIONAL srFilmGrainRoughnessMin;
		public SRATIONAL srFilmGrainRoughnessStep;
		/// <summary>
		/// Midpoint and amount triples for the vignetting effect switched by
		/// bVignettingEffectSwitch.
		/// </summary>
		public SRATIONAL srVignettingEffectMidpointMax;
		public SRATIONAL srVignettingEffectMidpointMin;
		public SRATIONAL srVignettingEffectMidpointStep;
		public SRATIONAL srVignettingEffectAmountMax;
		public SRATIONAL srVignettingEffectAmountMin;
		public SRATIONAL srVignettingEffectAmountStep;
		/// <summary>
		/// White balance temperature uses whole-number denominators, so its Max, Min and Step are
		/// plain integers.
		/// </summary>
		public SRATIONAL srWhiteBalanceTemperatureMax;
		public SRATIONAL srWhiteBalanceTemperatureMin;
		public SRATIONAL srWhiteBalanceTemperatureStep;

		/// <summary>
		/// Level triples for the HP correction switches, one set per space.
		/// </summary>
		public SRATIONAL srColorHPCorrectionLevelMax;
		public SRATIONAL srColorHPCorrectionLevelMin;
		public SRATIONAL srColorHPCorrectionLevelStep;
		public SRATIONAL srMonochromeHPCorrectionLevelMax;
		public SRATIONAL srMonochromeHPCorrectionLevelMin;
		public SRATIONAL srMonochromeHPCorrectionLevelStep;
		/// <summary>
		/// Residual triples for color and monochrome. Their constructor values use a denominator
		/// that is not a power of ten.
		/// </summary>
		public SRATIONAL srResidualColorMax;
		public SRATIONAL srResidualColorMin;
		public SRATIONAL srResidualColorStep;
		public SRATIONAL srResidualMonochromeMax;
		public SRATIONAL srResidualMonochromeMin;
		public SRATIONAL srResidualMonochromeStep;
		/// <summary>
		/// srDebug3 and srDebug4 are copied by Copy, unlike the Debug-numbered members from 49
		/// onward.
		/// </summary>
		public SRATIONAL srDebug3Max;
		public SRATIONAL srDebug3Min;
		public SRATIONAL srDebug3Step;
		public SRATIONAL srDebug4Max;
		public SRATIONAL srDebug4Min;
		public SRATIONAL srDebug4Step;
		/// <summary>
		/// Display ratio triple. Its Max and Min use a denominator of 1, while its Step uses 10.
		/// </summary>
		public SRATIONAL srDisplayRatioMax;
		public SRATIONAL srDisplayRatioMin;
		public SRATIONAL srDisplayRatioStep;

        /// <summary>
        /// Monochrome highlight triple for the tone curve editor. Its light, dark and shadow
        /// partners are srToneCurveEditorLightMonochrome*, srToneCurveEditorDarkMonochrome* and,
        /// after the shading triples, srToneCurveEditorShadowMonochrome*.
        /// </summary>
        public SRATIONAL srToneCurveEditorHighlightMonochromeMax;		// ToneCurveEditor 1st Control Point Mono
        public SRATIONAL srToneCurveEditorHighlightMonochromeMin;		// ToneCurveEditor 1st Control Point Mono
        public SRATIONAL srToneCurveEditorHighlightMonochromeStep;		// ToneCurveEditor 1st Control Point Mono

		/// <summary>
		/// Four curve triples (shadow, dark, light, highlight) without a space suffix. They sit
		/// beside the monochrome tone curve triples.
		/// </summary>
		public SRATIONAL srShadowCurveMax;
		public SRATIONAL srShadowCurveMin;
		public SRATIONAL srShadowCurveStep;
		public SRATIONAL srDarkCurveMax;
		public SRATIONAL srDarkCurveMin;
		public SRATIONAL srDarkCurveStep;
		public SRATIONAL srLightCurveMax;
		public SRATIONAL srLightCurveMin;
		public SRATIONAL srLightCurveStep;
		public SRATIONAL srHighlightCurveMax;
		public SRATIONAL srHighlightCurveMin;
		public SRATIONAL srHighlightCurveStep;
		public SRATIONAL srToneCurveEditorLightMonochromeMax;
		public SRATIONAL srToneCurveEditorLightMonochromeMin;
		public SRATIONAL srToneCurveEditorLightMonochromeStep;
		public SRATIONAL srToneCurveEditorDarkMonochromeMax;
		public SRATIONAL srToneCurveEditorDarkMonochromeMin;
		public SRATIONAL srToneCurveEditorDarkMonochromeStep;
		/// <summary>
		/// Shading correction has only red and blue triples, with no green, in both the color and
		/// monochrome spaces.
		/// </summary>
		public SRATIONAL srShadingCorrectionRedColorMax;
		public SRATIONAL srShadingCorrectionRedColorMin;
		public SRATIONAL srShadingCorrectionRedColorStep;
		public SRATIONAL srShadingCorrectionBlueColorMax;
		public SRATIONAL srShadingCorrectionBlueColorMin;
		public SRATIONAL srShadingCorrectionBlueColorStep;
		public SRATIONAL srShadingCorrectionRedMonochromeMax;
		public SRATIONAL srShadingCorrectionRedMonochromeMin;
		public SRATIONAL srShadingCorrectionRedMonochromeStep;
		public SRATIONAL srShadingCorrectionBlueMonochromeMax;
		public SRATIONAL srShadingCorrectionBlueMonochromeMin;
		public SRATIONAL srShadingCorrectionBlueMonochromeStep;
		public SRATIONAL srToneCurveEditorShadowMonochromeMax;
		public SRATIONAL srToneCurveEditorShadowMonochromeMin;
		public SRATIONAL srToneCurveEditorShadowMonochromeStep;
		/// <summary>
		/// Effect slider triples for color mode and monochrome tone. Their Step numerator equals
		/// the denominator, so the step is a whole unit.
		/// </summary>
		public SRATIONAL srColorModeEffectSliderMax;
		public SRATIONAL srColorModeEffectSliderMin;
		public SRATIONAL srColorModeEffectSliderStep;
		public SRATIONAL srMonochromeToneEffectSliderMax;
		public SRATIONAL srMonochromeToneEffectSliderMin;
		public SRATIONAL srMonochromeToneEffectSliderStep;

		/// <summary>
		/// Color aberration control triple, separate from the profile, red and blue triples above.
		/// </summary>
		public SRATIONAL srColorAberrationControlMax;
		public SRATIONAL srColorAberrationControlMin;
		public SRATIONAL srColorAberrationControlStep;
		/// <summary>
		/// Manual vignetting radius and amount triples, one set per space, beside the
		/// bVignettingProfileSwitch* flags.
		/// </summary>
		public SRATIONAL srVignettingManualRadiusColorMax;
		public SRATIONAL srVignettingManualRadiusColorMin;
		public SRATIONAL srVignettingManualRadiusColorStep;
		public SRATIONAL srVignettingManualAmountColorMax;
		public SRATIONAL srVignettingManualAmountColorMin;
		public SRATIONAL srVignettingManualAmountColorStep;
		public SRATIONAL srVignettingManualRadiusMonochromeMax;
		public SRATIONAL srVignettingManualRadiusMonochromeMin;
		public SRATIONAL srVignettingManualRadiusMonochromeStep;
		public SRATIONAL srVignettingManualAmountMonochromeMax;
		public SRATIONAL srVignettingManualAmountMonochromeMin;
		public SRATIONAL srVignettingManualAmountMonochromeStep;
		/// <summary>
		/// Distortion profile control triples, one per space, beside the bDistortionProfileSwitch*
		/// flags.
		/// </summary>
		public SRATIONAL srDistortionProfileControlColorMax;
		public SRATIONAL srDistortionProfileControlColorMin;
		public SRATIONAL srDistortionProfileControlColorStep;
		public SRATIONAL srDistortionProfileControlMonochromeMax;
		public SRATIONAL srDistortionProfileControlMonochromeMin;
		public SRATIONAL srDistortionProfileControlMonochromeStep;
		/// <summary>
		/// Debug triples 52 to 59. The constructor zeroes them, and Copy does not assign them.
		/// </summary>
		public SRATIONAL srDebug52Max;
		public SRATIONAL srDebug52Min;
		public SRATIONAL srDebug52Step;
		public SRATIONAL srDebug53Max;
		public SRATIONAL srDebug53Min;
		public SRATIONAL srDebug53Step;
		public SRATIONAL srDebug54Max;
		public SRATIONAL srDebug54Min;
		public SRATIONAL srDebug54Step;
		public SRATIONAL srDebug55Max;
		public SRATIONAL srDebug55Min;
		public SRATIONAL srDebug55Step;
		public SRATIONAL srDebug56Max;
		public SRATIONAL srDebug56Min;
		public SRATIONAL srDebug56Step;
		public SRATIONAL srDebug57Max;
		public SRATIONAL srDebug57Min;
		public SRATIONAL srDebug57Step;
		public SRATIONAL srDebug58Max;
		public SRATIONAL srDebug58Min;
		public SRATIONAL srDebug58Step;
		
		public SRATIONAL srDebug59Max;
		public SRATIONAL srDebug59Min;
		public SRATIONAL srDebug59Step;

		//---------------------------------------------------
		// Private constant
		//---------------------------------------------------
		private const ushort m_usSpecialUiFullResMask = 0x000f;
		/// <summary>
		/// Masks over usSpecialUIEnabled. Each single-bit mask selects one feature bit, and the
		/// FullRes mask 0x000f above is their union (0x8 | 0x4 | 0x2 | 0x1). FullRes therefore
		/// holds only when all four bits are set.
		/// </summary>
		private const ushort m_usSpecialUiDefringeMask = 0x0008;
		private const ushort m_usSpecialUiColorAdjustMask = 0x0004;
		private const ushort m_usSpecialUiBwExposureMask = 0x0002;
		private const ushort m_usSpecialUiColorExposureMask = 0x0001;

		/// <summary>
		/// Set by Dispose(bool) so that a second Dispose, or the finalizer after Dispose, returns
		/// at once. No other member checks it, so the properties, Copy and the IsSpecialUi methods
		/// keep working after disposal.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Handle of the unmanaged DLL interface (image processing engine)
		/// </summary>
		public UnManagedDll hdlDortanexDll
		{
			// Plain get and set with no checks. The constructor does not assign it, so it keeps
			// its default until a caller sets it. Neither Copy nor Dispose reads or releases it,
			// so its lifetime stays with whoever supplied it.
			get{return m_hdlDortanexDll;}
			set{m_hdlDortanexDll = value;}
		}
		/// <summary>
		/// Applicable dll possibility table version number
		/// </summary>
		public ulong ulProcessVersion
		{
			get{return m_ulProcessVersion;}
			set{m_ulProcessVersion = value;}
		}
		/// <summary>
		/// Main image pixel number (Width)
		/// </summary>
		public ushort usWidth
		{
			// Accepts any ushort, including 0. No check ties the width to the height or to the
			// preview raw limits.
			get{return m_usWidth;}
			set{m_usWidth = value;}
		}
		/// <summary>
		/// Main image pixel counts(Height)
		/// </summary>
		public ushort usHeight
		{
			get{return m_usHeight;}
			set{m_usHeight = value;}
		}
		/// <summary>
		/// Main image -Rotating angle
		/// </summary>
		public ushort usRotate
		{
			get{return m_usRotate;}
			set{m_usRotate = value;}
		}
		/// <summary>
		/// Processing mode information
		/// b0(LSB) "0"Full size display and storing, "1"Reduced image
		/// b1      Reserved
		/// b2      Reserved
		/// b3      Reserved
		/// b4      Reserved
		/// b5      Reserved
		/// b6      Reserved
		/// b7      Reserved
		/// b8      Reserved
		/// b9      Reserved
		/// b10      Reserved
		/// b11      Reserved
		/// b12      Reserved
		/// b13      Reserved
		/// b14      Reserved
		/// b15(MSB) "0"Release version, "1"Debug version
		/// </summary>
		public ushort usProcessMode
		{
			// Returns the raw 16-bit word. Callers test the flags from the summary themselves, for
			// example (usProcessMode & 0x0001) != 0 for a reduced image and (usProcessMode &
			// 0x8000) != 0 for a debug build.
			get{return m_usProcessMode;}
			set{m_usProcessMode = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", the setting possible allowable maximum from "Red"
		/// </summary>
		public ushort usColorAdjustRedMax
		{
			get{return m_usColorAdjustRedMax;}
			set{m_usColorAdjustRedMax = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", the setting possible allowable minimum from "Red"
		/// </summary>
		public ushort usColorAdjustRedMin
		{
			get{return m_usColorAdjustRedMin;}
			set{m_usColorAdjustRedMin = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", it can set up an allowable maximum from "Green" in a possible thing
		/// </summary>
		public ushort usColorAdjustGreenMax
		{
			get{return m_usColorAdjustGreenMax;}
			set{m_usColorAdjustGreenMax = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", it can set up the allowable minimum from "Green" in a possible thing
		/// </summary>
		public ushort usColorAdjustGreenMin
		{
			get{return m_usColorAdjustGreenMin;}
			set{m_usColorAdjustGreenMin = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", the setting possible allowable maximum from "Blue"
		/// </summary>
		public ushort usColorAdjustBlueMax
		{
			get{return m_usColorAdjustBlueMax;}
			set{m_usColorAdjustBlueMax = value;}
		}
		/// <summary>
		/// In the user interface of "ColorAdjust", the setting possible allowable minimum from "Blue"
		/// </summary>
		public ushort usColorAdjustBlueMin
		{
			get{return m_usColorAdjustBlueMin;}
			set{m_usColorAdjustBlueMin = value;}
		}
		/// <summary>
		/// White balance preset flags
        /// </summary>
		public ushort usWhiteBalancePreset
		{
			get{return m_usWhiteBalancePreset;}
			set{m_usWhiteBalancePreset = value;}
		}
		/// <summary>
		/// Color mode flags
		/// </summary>
		public uint usColorMode
		{
			// Returns the full 32-bit value. A caller that narrows it to a ushort would lose bit
			// 16, which the constructor default sets.
			get{return m_usColorMode;}
			set{m_usColorMode = value;}
		}
		/// <summary>
		/// Color Aberration ON/OFF switch
		/// </summary>
		public ushort usColorAberrationSwitch
		{
			get{return m_usColorAberrationSwitch;}
			set{m_usColorAberrationSwitch = value;}
		}
		/// <summary>
		/// Defringe ON/OFF
		/// b0 : LSB： Defringe Green On ：“1”，Off: "0"
		/// b1 ： Defringe Magenta On : "1"，Off: "0"
		/// </summary>
		public ushort usDefringeSwitch
		{
			// Green is read as (usDefringeSwitch & 0x0001) != 0 and magenta as (usDefringeSwitch &
			// 0x0002) != 0. The word is stored as given, so higher bits are kept too.
			get{return m_usDefringeSwitch;}
			set{m_usDefringeSwitch = value;}
		}
		/// <summary>
		/// Green enhancement Hue maximum
		/// </summary>
		public short ssDefringeGreenHueMax
		{
			get{return m_ssDefringeGreenHueMax;}
			set{m_ssDefringeGreenHueMax = value;}
		}
		/// <summary>
		/// Green enhancement Hue minimum
		/// </summary>
		public short ssDefringeGreenHueMin
		{
			get{return m_ssDefringeGreenHueMin;}
			set{m_ssDefringeGreenHueMin = value;}
		}
		/// <summary>
		/// Green enhancement Hue step-width
		/// </summary>
		public short ssDefringeGreenHueStep
		{
			get{return m_ssDefringeGreenHueStep;}
			set{m_ssDefringeGreenHueStep = value;}
		}
		/// <summary>
		/// Magenta enhancement Hue maximum
		/// </summary>
		public short ssDefringeMagentaHueMax
		{
			get{return m_ssDefringeMagentaHueMax;}
			set{m_ssDefringeMagentaHueMax = value;}
		}
		/// <summary>
		/// Magenta enhancement Hue minimum
		/// </summary>
		public short ssDefringeMagentaHueMin
		{
			get{return m_ssDefringeMagentaHueMin;}
			set{m_ssDefringeMagentaHueMin = value;}
		}
		/// <summary>
		/// Magenta enhancement Hue step-width
		/// </summary>
		public short ssDefringeMagentaHueStep
		{
			get{return m_ssDefringeMagentaHueStep;}
			set{m_ssDefringeMagentaHueStep = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup maximum from "Red"
		/// </summary>
		public ushort usColorMixingRedMax
		{
			get{return m_usColorMixingRedMax;}
			set{m_usColorMixingRedMax = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup minimum from "Red"
		/// </summary>
		public ushort usColorMixingRedMin
		{
			get{return m_usColorMixingRedMin;}
			set{m_usColorMixingRedMin = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup  maximum from "Green"
		/// </summary>
		public ushort usColorMixingGreenMax
		{
			get{return m_usColorMixingGreenMax;}
			set{m_usColorMixingGreenMax = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup  minimum from "Green"
		/// </summary>
		public ushort usColorMixingGreenMin
		{
			get{return m_usColorMixingGreenMin;}
			set{m_usColorMixingGreenMin = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup  maximum from "Blue"
		/// </summary>
		public ushort usColorMixingBlueMax
		{
			get{return m_usColorMixingBlueMax;}
			set{m_usColorMixingBlueMax = value;}
		}
		/// <summary>
		/// user interface of "ColorMixing" in the possible setup  minimum from "Blue"
		/// </summary>
		public ushort usColorMixingBlueMin
		{
			get{return m_usColorMixingBlueMin;}
			set{m_usColorMixingBlueMin = value;}
		}
		/// <summary>
		/// FilmGrain ON/OFF
		/// </summary>
		public bool bFilmGrainSwitch
		{
			get{return m_bFilmGrainSwitch;}
			set{m_bFilmGrainSwitch = value;}
		}
		/// <summary>
		/// Vignetting Effect ON/OFF
		/// </summary>
		public bool bVignettingEffectSwitch
		{
			get{return m_bVignettingEffectSwitch;}
			set{m_bVignettingEffectSwitch = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", the setting possible allowable maximum from " Red "
		/// </summary>
		public ushort usMonochromeToneRedMax
		{
			get{return m_usMonochromeToneRedMax;}
			set{m_usMonochromeToneRedMax = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", the setting possible allowable minimum from " Red "
		/// </summary>
		public ushort usMonochromeToneRedMin
		{
			get{return m_usMonochromeToneRedMin;}
			set{m_usMonochromeToneRedMin = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", it can set up an allowable maximum from " Green " in a possible thing
		/// </summary>
		public ushort usMonochromeToneGreenMax
		{
			get{return m_usMonochromeToneGreenMax;}
			set{m_usMonochromeToneGreenMax = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", it can set up an allowable minimum from " Green " in a possible thing
		/// </summary>
		public ushort usMonochromeToneGreenMin
		{
			get{return m_usMonochromeToneGreenMin;}
			set{m_usMonochromeToneGreenMin = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", the setting possible allowable maximum from " Blue "
		/// </summary>
		public ushort usMonochromeToneBlueMax
		{
			get{return m_usMonochromeToneBlueMax;}
			set{m_usMonochromeToneBlueMax = value;}
		}
		/// <summary>
		/// In the user interface of "MonochromeTone", it can set up an allowable minimum from " Blue " in a possible thing
		/// </summary>
		public ushort usMonochromeToneBlueMin
		{
			get{return m_usMonochromeToneBlueMin;}
			set{m_usMonochromeToneBlueMin = value;}
		}
		/// <summary>
		/// Special UI：
        /// b0 : LSB： "0"Color ExposureAdjust No, "1"Color ExposureAdjust Yes
        /// b1 : "0"BW ExposureAdjust No, "1"BW ExposureAdjust Yes
        /// b2 : "0"ColorAdjust No,  "1"ColorAdjust Yes
        /// b3 : "0"DefringAdjust No, "1"DefringAdjust Yes
        /// FULL Screen Adjust is available when b0 to b3 are all set
		/// </summary>
		public ushort usSpecialUIEnabled
		{
			// The IsSpecialUi methods read the same backing field on every call and cache nothing,
			// so an assignment here changes their results right away.
			get{return m_usSpecialUIEnabled;}
			set{m_usSpecialUIEnabled = value;}
		}
		/// <summary>
		/// Trimming Mode ： "0":OFF,  "1":ON
		/// </summary>
		public ushort usTrimmingMode
		{
			get{return m_usTrimmingMode;}
			set{m_usTrimmingMode = value;}
		}
		/// <summary>
		/// High Pass Filter (HPF) correction ON/OFF in the COLOR space
		/// </summary>
		public bool bColorHPCorrectionSwitch
		{
			get{return m_bColorHPCorrectionSwitch;}
			set{m_bColorHPCorrectionSwitch = value;}
		}
		/// <summary>
		/// High Pass Filter (HPF) correction ON/OFF in the BLACK and White space
		/// </summary>
		public bool bMonochromeHPCorrectionSwitch
		{
			get{return m_bMonochromeHPCorrectionSwitch;}
			set{m_bMonochromeHPCorrectionSwitch = value;}
		}
		/// <summary>
		/// Binning setting values
		/// </summary>
		public ushort eBinningSetting
		{
			get{return m_eBinningSetting;}
			set{m_eBinningSetting = value;}
		}
		/// <summary>
		/// image processing parameters: Maximum green correction removal
		/// </summary>
		public ushort usGCRemovalColorMax
		{
			get{return m_usGCRemovalColorMax;}
			set{m_usGCRemovalColorMax = value;}
		}
		/// <summary>
		/// image processing parameters: Minimum green correction removal
		/// </summary>
		public ushort usGCRemovalColorMin
		{
			get{return m_usGCRemovalColorMin;}
			set{m_usGCRemovalColorMin = value;}
		}		
		/// <summary>
		/// Cropping of RAW-maximum image
		/// </summary>
		public ushort usDCCroppingRawMax
		{
			get{return m_usDCCroppingRawMax;}
			set{m_usDCCroppingRawMax = value;}
		}
		/// <summary>
		/// minimum RAW image of the Cropping
		/// </summary>
		public ushort usDCCroppingRawMin
		{
			get{return m_usDCCroppingRawMin;}
			set{m_usDCCroppingRawMin = value;}
		}
		/// <summary>
		/// image Preview-maximum RAW width image
		/// </summary>
		public ushort usPreviewRawWidthMax
		{
			get{return m_usPreviewRawWidthMax;}
			set{m_usPreviewRawWidthMax = value;}
		}
		/// <summary>
		/// image Preview-minimum RAW width image
		/// </summary>
		public ushort usPreviewRawWidthMin
		{
			get{return m_usPreviewRawWidthMin;}
			set{m_usPreviewRawWidthMin = value;}
		}		
		/// <summary>
		/// image Preview - The maximum image of the RAW length
		/// </summary>
		public ushort usPreviewRawHeightMax
		{
			get{return m_usPreviewRawHeightMax;}
			set{m_usPreviewRawHeightMax = value;}
		}
		/// <summary>
		/// image Preview - minimum RAW image length
		/// </summary>
		public ushort usPreviewRawHeightMin
		{
			get{return m_usPreviewRawHeightMin;}
			set{m_usPreviewRawHeightMin = value;}
		}
		/// <summary>
		/// aspect ratio of the image interface of the preview
		/// </summary>
		public ushort eAspectRatio
		{
			get{return m_eAspectRatio;}
			set{m_eAspectRatio = value;}
		}
		/// <summary>
		/// The preset of the balance of Mono color
		/// </summary>
		public ushort usMonochromeTonePreset
		{
			get{return m_usMonochromeTonePreset;}
			set{m_usMonochromeTonePreset = value;}
		}
		/// <summary>
		/// Will the processing with GPU be offered?
		/// </summary>
		public bool bGPUProcessing
		{
			get{return m_bGPUProcessing;}
			set{m_bGPUProcessing = value;}
		}
		/// <summary>
		/// GPU will be saved?
		/// </summary>
		public bool bstSavedGPUCard
		{
			get{return m_bstSavedGPUCard;}
			set{m_bstSavedGPUCard = value;}
		}
		/// <summary>
		/// Is a prefix attached to the file for preservation
		/// </summary>
		public bool bPreliminaryFilename
		{
			get{return m_bPreliminaryFilename;}
			set{m_bPreliminaryFilename = value;}
		}		
		/// <summary>
		/// Will the histogram of the tone curve editor be offered?
		/// </summary>
		public bool bToneCurveEditorHistogram
		{
			get{return m_bToneCurveEditorHistogram;}
			set{m_bToneCurveEditorHistogram = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ maximum left
		/// </summary>
		public ushort usZoomLeftMax
		{
			get{return m_usZoomLeftMax;}
			set{m_usZoomLeftMax = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ minimum left
		/// </summary>
		public ushort usZoomLeftMin
		{
			get{return m_usZoomLeftMin;}
			set{m_usZoomLeftMin = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ maximum upward
		/// </summary>
		public ushort usZoomTopMax
		{
			get{return m_usZoomTopMax;}
			set{m_usZoomTopMax = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ minimum upward
		/// </summary>
		public ushort usZoomTopMin
		{
			get{return m_usZoomTopMin;}
			set{m_usZoomTopMin = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ maximum right
		/// </summary>
		public ushort usZoomRightMax
		{
			get{return m_usZoomRightMax;}
			set{m_usZoomRightMax = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ minimum right
		/// </summary>
		public ushort usZoomRightMin
		{
			get{return m_usZoomRightMin;}
			set{m_usZoomRightMin = value;}
		}		
		/// <summary>
		/// Preview area zoom settings_ maximum down
		/// </summary>
		public ushort usZoomBottomMax
		{
			get{return m_usZoomBottomMax;}
			set{m_usZoomBottomMax = value;}
		}
		/// <summary>
		/// Preview area zoom settings_ minimum down
		/// </summary>
		public ushort usZoomBottomMin
		{
			get{return m_usZoomBottomMin;}
			set{m_usZoomBottomMin = value;}
		}
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMax
        {
            get { return m_usToneCurveEditorRangeSlider1stMax; }
            set { m_usToneCurveEditorRangeSlider1stMax = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMin
        {
            get { return m_usToneCurveEditorRangeSlider1stMin; }
            set { m_usToneCurveEditorRangeSlider1stMin = value; }
        }
		/// <summary>
		/// Whether it works by the Auto auto image processing
		/// </summary>
		public bool bAutoProcess
		{
			get{return m_bAutoProcess;}
			set{m_bAutoProcess = value;}
		}
		/// <summary>
		/// Whether Shading correction it is in the COLOR space
		/// </summary>
		public bool bShadingCorrectionSwitchColor
		{
			get{return m_bShadingCorrectionSwitchColor;}
			set{m_bShadingCorrectionSwitchColor = value;}
		}
		/// <summary>
		/// Whether Shading correction it is in the BLACK and White space
		/// </summary>
		public bool bShadingCorrectionSwitchMonochrome
		{
			get{return m_bShadingCorrectionSwitchMonochrome;}
			set{m_bShadingCorrectionSwitchMonochrome = value;}
		}
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider2ndMax
        {
            get { return m_usToneCurveEditorRangeSlider2ndMax; }
            set { m_usToneCurveEditorRangeSlider2ndMax = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider2ndMin
        {
            get { return m_usToneCurveEditorRangeSlider2ndMin; }
            set { m_usToneCurveEditorRangeSlider2ndMin = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider3rdMax
        {
            get { return m_usToneCurveEditorRangeSlider3rdMax; }
            set { m_usToneCurveEditorRangeSlider3rdMax = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider3rdMin
        {
            get { return m_usToneCurveEditorRangeSlider3rdMin; }
            set { m_usToneCurveEditorRangeSlider3rdMin = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider4thMax
        {
            get { return m_usToneCurveEditorRangeSlider4thMax; }
            set { m_usToneCurveEditorRangeSlider4thMax = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider4thMin
        {
            get { return m_usToneCurveEditorRangeSlider4thMin; }
            set { m_usToneCurveEditorRangeSlider4thMin = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider5thMax
        {
            get { return m_usToneCurveEditorRangeSlider5thMax; }
            set { m_usToneCurveEditorRangeSlider5thMax = value; }
        }
        /// <summary>
        /// ToneCurveEditor Color Levels Curve - Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider5thMin
        {
            get { return m_usToneCurveEditorRangeSlider5thMin; }
            set { m_usToneCurveEditorRangeSlider5thMin = value; }
        }
		/// <summary>
		/// Zoom setting of the review display_maximum left
		/// </summary>
		public ushort usZoomDisplayLeftMax
		{
			get{return m_usZoomDisplayLeftMax;}
			set{m_usZoomDisplayLeftMax = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_minimum left
		/// </summary>
		public ushort usZoomDisplayLeftMin
		{
			get{return m_usZoomDisplayLeftMin;}
			set{m_usZoomDisplayLeftMin = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_maximum upward
		/// </summary>
		public ushort usZoomDisplayTopMax
		{
			get{return m_usZoomDisplayTopMax;}
			set{m_usZoomDisplayTopMax = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_minimum upward
		/// </summary>
		public ushort usZoomDisplayTopMin
		{
			get{return m_usZoomDisplayTopMin;}
			set{m_usZoomDisplayTopMin = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_maximum right
		/// </summary>
		public ushort usZoomDisplayRightMax
		{
			get{return m_usZoomDisplayRightMax;}
			set{m_usZoomDisplayRightMax = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_minimum right
		/// </summary>
		public ushort usZoomDisplayRightMin
		{
			get{return m_usZoomDisplayRightMin;}
			set{m_usZoomDisplayRightMin = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_maximum down
		/// </summary>
		public ushort usZoomDisplayBottomMax
		{
			get{return m_usZoomDisplayBottomMax;}
			set{m_usZoomDisplayBottomMax = value;}
		}
		/// <summary>
		/// Zoom setting of the review display_minimum down
		/// </summary>
		public ushort usZoomDisplayBottomMin
		{
			get{return m_usZoomDisplayBottomMin;}
			set{m_usZoomDisplayBottomMin = value;}
		}
		/// <summary>
		///  InCameraToneControl
		/// </summary>
		public ushort usInCameraToneControlMax
		{
			// A plain integer range with no step, unlike the SRATIONAL triples.
			get{return m_usInCameraToneControlMax;}
			set{m_usInCameraToneControlMax = value;}
		}
		/// <summary>
		/// InCameraToneControl
		/// </summary>
		public ushort usInCameraToneControlMin
		{
			get{return m_usInCameraToneControlMin;}
			set{m_usInCameraToneControlMin = value;}
		}
        /// <summary>
        /// 6th ToneCurveEditorRangeSlider Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMonochromeMax
        {
            get { return m_usToneCurveEditorRangeSlider1stMonochromeMax; }
            set { m_usToneCurveEditorRangeSlider1stMonochromeMax = value; }
        }
        /// <summary>
        /// 6th ToneCurveEditorRangeSlider Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider1stMonochromeMin
        {
            get { return m_usToneCurveEditorRangeSlider1stMonochromeMin; }
            set { m_usToneCurveEditorRangeSlider1stMonochromeMin = value; }
        }
        /// <summary>
        /// 7th ToneCurveEditorRangeSlider Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider2ndMonochromeMax
        {
            get { return m_usToneCurveEditorRangeSlider2ndMonochromeMax; }
            set { m_usToneCurveEditorRangeSlider2ndMonochromeMax = value; }
        }
        /// <summary>
        /// 7th ToneCurveEditorRangeSlider Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider2ndMonochromeMin
        {
            get { return m_usToneCurveEditorRangeSlider2ndMonochromeMin; }
            set { m_usToneCurveEditorRangeSlider2ndMonochromeMin = value; }
        }
        /// <summary>
        /// 8th ToneCurveEditorRangeSlider Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider3rdMonochromeMax
        {
            get { return m_usToneCurveEditorRangeSlider3rdMonochromeMax; }
            set { m_usToneCurveEditorRangeSlider3rdMonochromeMax = value; }
        }
        /// <summary>
        /// 8th ToneCurveEditorRangeSlider Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider3rdMonochromeMin
        {
            get { return m_usToneCurveEditorRangeSlider3rdMonochromeMin; }
            set { m_usToneCurveEditorRangeSlider3rdMonochromeMin = value; }
        }
        /// <summary>
        /// 9th ToneCurveEditorRangeSlider Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider4thMonochromeMax
        {
            get { return m_usToneCurveEditorRangeSlider4thMonochromeMax; }
            set { m_usToneCurveEditorRangeSlider4thMonochromeMax = value; }
        }
        /// <summary>
        /// 9th ToneCurveEditorRangeSlider Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider4thMonochromeMin
        {
            get { return m_usToneCurveEditorRangeSlider4thMonochromeMin; }
            set { m_usToneCurveEditorRangeSlider4thMonochromeMin = value; }
        }
        /// <summary>
        /// 10th ToneCurveEditorRangeSlider Maximum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider5thMonochromeMax
        {
            get { return m_usToneCurveEditorRangeSlider5thMonochromeMax; }
            set { m_usToneCurveEditorRangeSlider5thMonochromeMax = value; }
        }
        /// <summary>
        /// 10th ToneCurveEditorRangeSlider Minimum
        /// </summary>
        public ushort usToneCurveEditorRangeSlider5thMonochromeMin
        {
            get { return m_usToneCurveEditorRangeSlider5thMonochromeMin; }
            set { m_usToneCurveEditorRangeSlider5thMonochromeMin = value; }
        }
		/// <summary>
		/// In the COLOR space, is the setting of VignettingProfile either especially enabled or not? Set ON/OFF switch
		/// </summary>
		public bool bVignettingProfileSwitchColor
		{
			get{return m_bVignettingProfileSwitchColor;}
			set{m_bVignettingProfileSwitchColor = value;}
		}
		/// <summary>
		/// In the BLACK and White space, is the setting of VignettingProfile either especially enabled or not? Set ON/OFF switch
		/// </summary>
		public bool bVignettingProfileSwitchMonochrome
		{
			get{return m_bVignettingProfileSwitchMonochrome;}
			set{m_bVignettingProfileSwitchMonochrome = value;}
		}
		/// <summary>
		/// Either especially in the COLOR space, DistortionProfile are valid setting or not? Set ON/OFF switch
		/// </summary>
		public bool bDistortionProfileSwitchColor
		{
			get{return m_bDistortionProfileSwitchColor;}
			set{m_bDistortionProfileSwitchColor = value;}
		}
		/// <summary>
		/// Either especially in the BLACK and White space, DistortionProfile are valid setting or not? Set ON/OFF switch
		/// </summary>
		public bool bDistortionProfileSwitchMonochrome
		{
			get{return m_bDistortionProfileSwitchMonochrome;}
			set{m_bDistortionProfileSwitchMonochrome = value;}
		}
		/// <summary>
		/// In the COLOR space, DiffractionCorrection ON/OFF
		/// </summary>
		public bool bDiffractionSwitchColor
		{
			get{return m_bDiffractionSwitchColor;}
			set{m_bDiffractionSwitchColor = value;}
		}
		/// <summary>
		/// In the BLACK and White space, DiffractionCorrection ON/OFF
		/// </summary>
		public bool bDiffractionSwitchMonochrome
		{
			get{return m_bDiffractionSwitchMonochrome;}
			set{m_bDiffractionSwitchMonochrome = value;}
		}		
        /// <summary>
        /// ToneCurveEditor Color Grade Curve - Spline
        /// </summary>
        public ushort usToneCurveEditorStringColor
        {
            get { return m_usToneCurveEditorStringColor; }
            set { m_usToneCurveEditorStringColor = value; }
        }
        /// <summary>
        /// ToneCurveEditor Grade Curve Control Points
        /// </summary>
        public bool bToneCurveEditorPointsColor
        {
            get { return m_bToneCurveEditorPointsColor; }
            set { m_bToneCurveEditorPointsColor = value; }
        }
        /// <summary>
        /// ToneCurveEditor Monochrome Grade Curve - Spline
        /// </summary>
        public ushort usToneurveEditorStringMonochrome
        {
            // The field and property spell this name usToneurveEditorStringMonochrome, so a search
            // for ToneCurveEditorString finds only the color member.
            get { return m_usToneurveEditorStringMonochrome; }
            set { m_usToneurveEditorStringMonochrome = value; }
        }
        /// <summary>
        /// ToneCurveEditor Monochrome Grade Curve Control Points
        /// </summary>
        public bool bToneCurveEditorPointsMonochrome
        {
            get { return m_bToneCurveEditorPointsMonochrome; }
            set { m_bToneCurveEditorPointsMonochrome = value; }
        }		
		/// <summary>
		/// distortion is possible or not in the OFF setting
		/// </summary>
		public bool bDistortionAllowedOFF
		{
			get{return m_bDistortionAllowedOFF;}
			set{m_bDistortionAllowedOFF = value;}
		}		
		/// <summary>
		/// Color aberration may or may not be OFF with settings
		/// </summary>
		public bool bColorAberrationAllowedOFF
		{
			get{return m_bColorAberrationAllowedOFF;}
			set{m_bColorAberrationAllowedOFF = value;}
		}		
		/// <summary>
		/// Correction effect of distortion is visible or not
		/// </summary>
		public bool bDistCorrectionEffect
		{
			get{return m_bDistCorrectionEffect;}
			set{m_bDistCorrectionEffect = value;}
		}
		/// <summary>
		/// Whether the correction effect of the color aberration (red and blue) is visible?
		/// </summary>
		public bool bCACorrectionEffect
		{
			get{return m_bCACorrectionEffect;}
			set{m_bCACorrectionEffect = value;}
		}
		/// <summary>
		/// Correction effect of vignetting is visible or not
		/// </summary>
		public bool bVignettingCorrectionEffect
		{
			get{return m_bVignettingCorrectionEffect;}
			set{m_bVignettingCorrectionEffect = value;}
		}
		/// <summary>
		/// Whether MakerNote data is possible?
		/// </summary>
		public bool bMakerNoteData
		{
			get{return m_bMakerNoteData;}
			set{m_bMakerNoteData = value;}
		}
		/// <summary>
		/// MakerNote data offset of the maximum
		/// </summary>
		public uint uiMakerNoteOffsetMax
		{
			// Both offset limits are uint. With the constructor defaults, any 32-bit offset falls
			// inside the range.
			get{return m_uiMakerNoteOffsetMax;}
			set{m_uiMakerNoteOffsetMax = value;}
		}
		/// <summary>
		/// MakerNote data offset of the minimum
		/// </summary>
		public uint uiMakerNoteOffsetMin
		{
			get{return m_uiMakerNoteOffsetMin;}
			set{m_uiMakerNoteOffsetMin = value;}
		}
		/// <summary>
		/// Whether RawIFD data is possible?
		/// </summary>
		public bool bRawIFDData
		{
			get{return m_bRawIFDData;}
			set{m_bRawIFDData = value;}
		}
		/// <summary>
		/// RawIFD The maximum data offset
		/// </summary>
		public uint uiRawIFDOffsetMax
		{
			get{return m_uiRawIFDOffsetMax;}
			set{m_uiRawIFDOffsetMax = value;}
		}
		/// <summary>
		/// RawIFD The minimum data offset
		/// </summary>
		public uint uiRawIFDOffsetMin
		{
			get{return m_uiRawIFDOffsetMin;}
			set{m_uiRawIFDOffsetMin = value;}
		}
		/// <summary>
		/// Will the histogram of the tone curve editor be offered in the BLACK and White space?
		/// </summary>
		public bool bToneCurveEditorHistogramMonochrome
		{
			get{return m_bToneCurveEditorHistogramMonochrome;}
			set{m_bToneCurveEditorHistogramMonochrome = value;}
		}		
        /// <summary>
        /// The preset of the balance of DUO tone color
        /// </summary>
        public ushort usColorModeDuoTonePreset
        {
            get { return m_usColorModeDuoTonePreset; }
            set { m_usColorModeDuoTonePreset = value; }
        }
		/// <summary>
		/// Debug test function
		/// </summary>
		public bool bDebug49
		{
			get{return m_bDebug49;}
			set{m_bDebug49 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public bool bDebug50
		{
			get{return m_bDebug50;}
			set{m_bDebug50 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public bool bDebug51
		{
			get{return m_bDebug51;}
			set{m_bDebug51 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug60Max
		{
			get{return m_usDebug60Max;}
			set{m_usDebug60Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug60Min
		{
			get{return m_usDebug60Min;}
			set{m_usDebug60Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug61Max
		{
			get{return m_usDebug61Max;}
			set{m_usDebug61Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug61Min
		{
			get{return m_usDebug61Min;}
			set{m_usDebug61Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug62Max
		{
			get{return m_usDebug62Max;}
			set{m_usDebug62Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug62Min
		{
			get{return m_usDebug62Min;}
			set{m_usDebug62Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug63Max
		{
			get{return m_usDebug63Max;}
			set{m_usDebug63Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug63Min
		{
			get{return m_usDebug63Min;}
			set{m_usDebug63Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug64Max
		{
			get{return m_usDebug64Max;}
			set{m_usDebug64Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug64Min
		{
			get{return m_usDebug64Min;}
			set{m_usDebug64Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug65Max
		{
			get{return m_usDebug65Max;}
			set{m_usDebug65Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug65Min
		{
			get{return m_usDebug65Min;}
			set{m_usDebug65Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug66Max
		{
			get{return m_usDebug66Max;}
			set{m_usDebug66Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug66Min
		{
			get{return m_usDebug66Min;}
			set{m_usDebug66Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug67Max
		{
			get{return m_usDebug67Max;}
			set{m_usDebug67Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug67Min
		{
			get{return m_usDebug67Min;}
			set{m_usDebug67Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public ushort usDebug68
		{
			get{return m_usDebug68;}
			set{m_usDebug68 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public bool bDebug69
		{
			get{return m_bDebug69;}
			set{m_bDebug69 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public bool bDebug70
		{
			get{return m_bDebug70;}
			set{m_bDebug70 = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public uint uiDebug71Max
		{
			// The constructor assigns the 71 and 72 pairs through these properties. Copy does not
			// use them.
			get{return m_uiDebug71Max;}
			set{m_uiDebug71Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public uint uiDebug71Min
		{
			get{return m_uiDebug71Min;}
			set{m_uiDebug71Min = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public uint uiDebug72Max
		{
			get{return m_uiDebug72Max;}
			set{m_uiDebug72Max = value;}
		}
		/// <summary>
		/// Debug test function
		/// </summary>
		public uint uiDebug72Min
		{
			get{return m_uiDebug72Min;}
			set{m_uiDebug72Min = value;}
		}
		
		/// <summary>
		/// Whether it is a Special UI FullRes?
		/// </summary>
		/// <returns>bool</returns>
		/// <example>
        /// This sample shows how to call the <see cref="IsSpecialUiFullRes"/> method and its returned boolean.
        /// <code>
		/// if (IsSpecialUiFullRes())
		/// </code>
        /// </example>
		public bool IsSpecialUiFullRes()
		{
			// Masks off bits 0 to 3 and requires all four to be set. With the default 0x001f,
			// 0x001f & 0x000f = 0x000f, so the result is true. With 0x0007, the result is 0x0007,
			// not 0x000f, so it is false. Bits above 3 never change the answer.
			if ((m_usSpecialUIEnabled & m_usSpecialUiFullResMask) != m_usSpecialUiFullResMask)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Whether it is a Special UI Defringe?
		/// </summary>
		/// <returns>bool</returns>
		/// <example>
		/// <code>
		///  if IsSpecialUiDefringe()
		/// </code>
        /// </example>
		public bool IsSpecialUiDefringe()
		{
			// Tests bit 3 alone. 0x001f & 0x0008 = 0x0008 gives true, while 0x0007 & 0x0008 = 0
			// gives false. The other bits are ignored.
			if ((m_usSpecialUIEnabled & m_usSpecialUiDefringeMask) != m_usSpecialUiDefringeMask)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Whether it is a Special UI ColorAdjust?
		/// </summary>
		/// <returns>bool</returns>
		/// <example>
		/// <code>
		/// if IsSpecialUiColorAdjust()
		/// </code>
        /// </example>
		public bool IsSpecialUiColorAdjust()
		{
			// Tests bit 2 alone. 0x0004 & 0x0004 = 0x0004 gives true, and 0x000b & 0x0004 = 0
			// gives false.
			if ((m_usSpecialUIEnabled & m_usSpecialUiColorAdjustMask) != m_usSpecialUiColorAdjustMask)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Whether it is a Special UI BwExposure?
		/// </summary>
		/// <returns>bool</returns>
		/// <example>
		/// <code>
		/// if IsSpecialUiBwExposure()
		/// </code>
        /// </example>
		public bool IsSpecialUiBwExposure()
		{
			// Tests bit 1 alone. 0x0002 gives true, and 0x000d (bits 0, 2 and 3 set) gives false.
			if ((m_usSpecialUIEnabled & m_usSpecialUiBwExposureMask) != m_usSpecialUiBwExposureMask)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Whether it is a Special UI ColorExposure?
		/// </summary>
		/// <returns>bool</returns>
		/// <example>
		/// <code>
		/// if IsSpecialUiColorExposure()
		/// </code>
        /// </example>
		public bool IsSpecialUiColorExposure()
		{
			// Tests bit 0 alone, so any odd value gives true and any even value, such as 0x000e,
			// gives false.
			if ((m_usSpecialUIEnabled & m_usSpecialUiColorExposureMask) != m_usSpecialUiColorExposureMask)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// The copy of this possibility object is done
		/// </summary>
		/// <param name="dest">Designation of copy destination</param>
		public void Copy(ref ClassDllCapabilityData dest)
		{
			// Writes this object's values onto dest member by member, through the public
			// properties and fields. dest must already be an instance: a null dest throws
			// NullReferenceException on this first assignment. dest is a class reference, so the
			// writes land on the caller's object, and the method never replaces the reference
			// passed by ref. The handle, the disposed flag and the Debug49 to Debug72 members are
			// not assigned. Passing this object as dest rewrites each value with itself.
			dest.ulProcessVersion = ulProcessVersion;
			dest.usWidth = usWidth;
			dest.usHeight = usHeight;
			dest.usRotate = usRotate;
			dest.usProcessMode = usProcessMode;
			// Each SRATIONAL is copied numerator first, then denominator. With both halves copied,
			// the result equals assigning the whole struct, and because the struct holds only two
			// ints, nothing is shared between source and dest afterwards.
			dest.srExposureColorMax.slNum = srExposureColorMax.slNum;
			dest.srExposureColorMax.slDen = srExposureColorMax.slDen;
			dest.srExposureColorMin.slNum = srExposureColorMin.slNum;
			dest.srExposureColorMin.slDen = srExposureColorMin.slDen;
			dest.srExposureColorStep.slNum = srExposureColorStep.slNum;
			dest.srExposureColorStep.slDen = srExposureColorStep.slDen;
			dest.srContrastColorMax.slNum = srContrastColorMax.slNum;	
			dest.srContrastColorMax.slDen = srContrastColorMax.slDen;
			dest.srContrastColorMin.slNum = srContrastColorMin.slNum;
			dest.srContrastColorMin.slDen = srContrastColorMin.slDen;
			dest.srContrastColorStep.slNum = srContrastColorStep.slNum;
			dest.srContrastColorStep.slDen = srContrastColorStep.slDen;
			dest.srShadowColorMax.slNum = srShadowColorMax.slNum;   
			dest.srShadowColorMax.slDen = srShadowColorMax.slDen;  
			dest.srShadowColorMin.slNum = srShadowColorMin.slNum;  
			dest.srShadowColorMin.slDen = srShadowColorMin.slDen;  
			dest.srShadowColorStep.slNum = srShadowColorStep.slNum;   
			dest.srShadowColorStep.slDen = srShadowColorStep.slDen;   
			dest.srHighlightColorMax.slNum = srHighlightColorMax.slNum;   
			dest.srHighlightColorMax.slDen = srHighlightColorMax.slDen; 
			dest.srHighlightColorMin.slNum = srHighlightColorMin.slNum; 
			dest.srHighlightColorMin.slDen = srHighlightColorMin.slDen;   
			dest.srHighlightColorStep.slNum = srHighlightColorStep.slNum;
			dest.srHighlightColorStep.slDen = srHighlightColorStep.slDen;
			dest.srSaturationColorMax.slNum = srSaturationColorMax.slNum;
			dest.srSaturationColorMax.slDen = srSaturationColorMax.slDen; 
			dest.srSaturationColorMin.slNum = srSaturationColorMin.slNum;   
			dest.srSaturationColorMin.slDen = srSaturationColorMin.slDen;    
			dest.srSaturationColorStep.slNum = srSaturationColorStep.slNum;   
			dest.srSaturationColorStep.slDen = srSaturationColorStep.slDen;   
			dest.srSharpnessColorMax.slNum = srSharpnessColorMax.slNum;  
			dest.srSharpnessColorMax.slDen = srSharpnessColorMax.slDen;   
			dest.srSharpnessColorMin.slNum = srSharpnessColorMin.slNum;
			dest.srSharpnessColorMin.slDen = srSharpnessColorMin.slDen;
			dest.srSharpnessColorStep.slNum = srSharpnessColorStep.slNum;   
			dest.srSharpnessColorStep.slDen = srSharpnessColorStep.slDen;
			dest.srX3FillLightColorMax.slNum = srX3FillLightColorMax.slNum;
			dest.srX3FillLightColorMax.slDen = srX3FillLightColorMax.slDen;
			dest.srX3FillLightColorMin.slNum = srX3FillLightColorMin.slNum;
			dest.srX3FillLightColorMin.slDen = srX3FillLightColorMin.slDen;
			dest.srX3FillLightColorStep.slNum = srX3FillLightColorStep.slNum;  
			dest.srX3FillLightColorStep.slDen = srX3FillLightColorStep.slDen;  
			dest.srExposureMonochromeMax.slNum = srExposureMonochromeMax.slNum;   
			dest.srExposureMonochromeMax.slDen = srExposureMonochromeMax.slDen;  
			dest.srExposureMonochromeMin.slNum = srExposureMonochromeMin.slNum;  
			dest.srExposureMonochromeMin.slDen = srExposureMonochromeMin.slDen; 
			dest.srExposureMonochromeStep.slNum = srExposureMonochromeStep.slNum; 
			dest.srExposureMonochromeStep.slDen = srExposureMonochromeStep.slDen;
			dest.srContrastMonochromeMax.slNum = srContrastMonochromeMax.slNum; 
			dest.srContrastMonochromeMax.slDen = srContrastMonochromeMax.slDen;  
			dest.srContrastMonochromeMin.slNum = srContrastMonochromeMin.slNum;  
			dest.srContrastMonochromeMin.slDen = srContrastMonochromeMin.slDen; 
			dest.srContrastMonochromeStep.slNum = srContrastMonochromeStep.slNum;  
			dest.srContrastMonochromeStep.slDen = srContrastMonochromeStep.slDen; 
			dest.srShadowMonochromeMax.slNum = srShadowMonochromeMax.slNum;  
			dest.srShadowMonochromeMax.slDen = srShadowMonochromeMax.slDen;   
			dest.srShadowMonochromeMin.slNum = srShadowMonochromeMin.slNum;  
			dest.srShadowMonochromeMin.slDen = srShadowMonochromeMin.slDen; 
			dest.srShadowMonochromeStep.slNum = srShadowMonochromeStep.slNum;
			dest.srShadowMonochromeStep.slDen = srShadowMonochromeStep.slDen;
			dest.srHighlightMonochromeMax.slNum = srHighlightMonochromeMax.slNum;
			dest.srHighlightMonochromeMax.slDen = srHighlightMonochromeMax.slDen; 
			dest.srHighlightMonochromeMin.slNum = srHighlightMonochromeMin.slNum; 
			dest.srHighlightMonochromeMin.slDen = srHighlightMonochromeMin.slDen;   
			dest.srHighlightMonochromeStep.slNum = srHighlightMonochromeStep.slNum;   
			dest.srHighlightMonochromeStep.slDen = srHighlightMonochromeStep.slDen;   
			dest.srSharpnessMonochromeMax.slNum = srSharpnessMonochromeMax.slNum;   
			dest.srSharpnessMonochromeMax.slDen = srSharpnessMonochromeMax.slDen;   
			dest.srSharpnessMonochromeMin.slNum = srSharpnessMonochromeMin.slNum;
			dest.srSharpnessMonochromeMin.slDen = srSharpnessMonochromeMin.slDen;
			dest.srSharpnessMonochromeStep.slNum = srSharpnessMonochromeStep.slNum;   
			dest.srSharpnessMonochromeStep.slDen = srSharpnessMonochromeStep.slDen;
			dest.srX3FillLightMonochromeMax.slNum = srX3FillLightMonochromeMax.slNum;
			dest.srX3FillLightMonochromeMax.slDen = srX3FillLightMonochromeMax.slDen;
			dest.srX3FillLightMonochromeMin.slNum = srX3FillLightMonochromeMin.slNum;
			dest.srX3FillLightMonochromeMin.slDen = srX3FillLightMonochromeMin.slDen;
			dest.srX3FillLightMonochromeStep.slNum = srX3FillLightMonochromeStep.slNum;  
			dest.srX3FillLightMonochromeStep.slDen = srX3FillLightMonochromeStep.slDen;  
			dest.srHighlightCorrectionMax.slNum = srHighlightCorrectionMax.slNum;
			dest.srHighlightCorrectionMax.slDen = srHighlightCorrectionMax.slDen;  
			dest.srHighlightCorrectionMin.slNum = srHighlightCorrectionMin.slNum;  
			dest.srHighlightCorrectionMin.slDen = srHighlightCorrectionMin.slDen; 
			dest.srHighlightCorrectionStep.slNum = srHighlightCorrectionStep.slNum;  
			dest.srHighlightCorrectionStep.slDen = srHighlightCorrectionStep.slDen;  
			dest.usColorAdjustRedMax = usColorAdjustRedMax;         
			dest.usColorAdjustRedMin = usColorAdjustRedMin;         
			dest.usColorAdjustGreenMax = usColorAdjustGreenMax;         
			dest.usColorAdjustGreenMin = usColorAdjustGreenMin;         
			dest.usColorAdjustBlueMax = usColorAdjustBlueMax;         
			dest.usColorAdjustBlueMin = usColorAdjustBlueMin;         
			dest.usWhiteBalancePreset = usWhiteBalancePreset;         
			// Copied through the uint property, so bit 16 of the color mode survives.
			dest.usColorMode = usColorMode;         
			dest.srChromaNoiseColorMax.slNum = srChromaNoiseColorMax.slNum;  
			dest.srChromaNoiseColorMax.slDen = srChromaNoiseColorMax.slDen;  
			dest.srChromaNoiseColorMin.slNum = srChromaNoiseColorMin.slNum;
			dest.srChromaNoiseColorMin.slDen = srChromaNoiseColorMin.slDen; 
			dest.srChromaNoiseColorStep.slNum = srChromaNoiseColorStep.slNum;  
			dest.srChromaNoiseColorStep.slDen = srChromaNoiseColorStep.slDen;  
			dest.srLumaNoiseColorMax.slNum = srLumaNoiseColorMax.slNum;  
			dest.srLumaNoiseColorMax.slDen = srLumaNoiseColorMax.slDen;  
			dest.srLumaNoiseColorMin.slNum = srLumaNoiseColorMin.slNum; 
			dest.srLumaNoiseColorMin.slDen = srLumaNoiseColorMin.slDen; 
			dest.srLumaNoiseColorStep.slNum = srLumaNoiseColorStep.slNum; 
			dest.srLumaNoiseColorStep.slDen = srLumaNoiseColorStep.slDen;
			dest.srBandingNoiseColorMax.slNum = srBandingNoiseColorMax.slNum; 
			dest.srBandingNoiseColorMax.slDen = srBandingNoiseColorMax.slDen; 
			dest.srBandingNoiseColorMin.slNum = srBandingNoiseColorMin.slNum; 
			dest.srBandingNoiseColorMin.slDen = srBandingNoiseColorMin.slDen;
			dest.srBandingNoiseColorStep.slNum = srBandingNoiseColorStep.slNum;
			dest.srBandingNoiseColorStep.slDen = srBandingNoiseColorStep.slDen;
			dest.srLumaNoiseMonochromeMax.slNum = srLumaNoiseMonochromeMax.slNum; 
			dest.srLumaNoiseMonochromeMax.slDen = srLumaNoiseMonochromeMax.slDen;    
			dest.srLumaNoiseMonochromeMin.slNum = srLumaNoiseMonochromeMin.slNum;  
			dest.srLumaNoiseMonochromeMin.slDen = srLumaNoiseMonochromeMin.slDen; 
			dest.srLumaNoiseMonochromeStep.slNum = srLumaNoiseMonochromeStep.slNum; 
			dest.srLumaNoiseMonochromeStep.slDen = srLumaNoiseMonochromeStep.slDen;
			dest.srBandingNoiseMonochromeMax.slNum = srBandingNoiseMonochromeMax.slNum; 
			dest.srBandingNoiseMonochromeMax.slDen = srBandingNoiseMonochromeMax.slDen; 
			dest.srBandingNoiseMonochromeMin.slNum = srBandingNoiseMonochromeMin.slNum; 
			dest.srBandingNoiseMonochromeMin.slDen = srBandingNoiseMonochromeMin.slDen;
			dest.srBandingNoiseMonochromeStep.slNum = srBandingNoiseMonochromeStep.slNum;
			dest.srBandingNoiseMonochromeStep.slDen = srBandingNoiseMonochromeStep.slDen;
			// Each switch is copied right before or near the ranges it goes with. The assignments
			// are independent, so their order does not change the result.
			dest.usColorAberrationSwitch = usColorAberrationSwitch;
			dest.srColorAberrationProfileMax.slNum = srColorAberrationProfileMax.slNum;
			dest.srColorAberrationProfileMax.slDen = srColorAberrationProfileMax.slDen;
			dest.srColorAberrationProfileMin.slNum = srColorAberrationProfileMin.slNum;
			dest.srColorAberrationProfileMin.slDen = srColorAberrationProfileMin.slDen;
			dest.srColorAberrationProfileStep.slNum = srColorAberrationProfileStep.slNum;
			dest.srColorAberrationProfileStep.slDen = srColorAberrationProfileStep.slDen;
			dest.srColorAberrationRedMax.slNum = srColorAberrationRedMax.slNum;
			dest.srColorAberrationRedMax.slDen = srColorAberrationRedMax.slDen;
			dest.srColorAberrationRedMin.slNum = srColorAberrationRedMin.slNum; 
			dest.srColorAberrationRedMin.slDen = srColorAberrationRedMin.slDen; 
			dest.srColorAberrationRedStep.slNum = srColorAberrationRedStep.slNum; 
			dest.srColorAberrationRedStep.slDen = srColorAberrationRedStep.slDen;
			dest.srColorAberrationBlueMax.slNum = srColorAberrationBlueMax.slNum;
			dest.srColorAberrationBlueMax.slDen = srColorAberrationBlueMax.slDen;
			dest.srColorAberrationBlueMin.slNum = srColorAberrationBlueMin.slNum;
			dest.srColorAberrationBlueMin.slDen = srColorAberrationBlueMin.slDen;
			dest.srColorAberrationBlueStep.slNum = srColorAberrationBlueStep.slNum;  
			dest.srColorAberrationBlueStep.slDen = srColorAberrationBlueStep.slDen;  
			dest.usDefringeSwitch = usDefringeSwitch;             
			dest.ssDefringeGreenHueMax = ssDefringeGreenHueMax;     
			dest.ssDefringeGreenHueMin = ssDefringeGreenHueMin;     
			dest.ssDefringeGreenHueStep = ssDefringeGreenHueStep;
			dest.srDefringeGreenRangeMax.slNum = srDefringeGreenRangeMax.slNum;
			dest.srDefringeGreenRangeMax.slDen = srDefringeGreenRangeMax.slDen;   
			dest.srDefringeGreenRangeMin.slNum = srDefringeGreenRangeMin.slNum;
			dest.srDefringeGreenRangeMin.slDen = srDefringeGreenRangeMin.slDen;
			dest.srDefringeGreenRangeStep.slNum = srDefringeGreenRangeStep.slNum;
			dest.srDefringeGreenRangeStep.slDen = srDefringeGreenRangeStep.slDen;
			dest.srDefringeGreenFuzzinessMax.slNum = srDefringeGreenFuzzinessMax.slNum;   
			dest.srDefringeGreenFuzzinessMax.slDen = srDefringeGreenFuzzinessMax.slDen;
			dest.srDefringeGreenFuzzinessMin.slNum = srDefringeGreenFuzzinessMin.slNum;
			dest.srDefringeGreenFuzzinessMin.slDen = srDefringeGreenFuzzinessMin.slDen;
			dest.srDefringeGreenFuzzinessStep.slNum = srDefringeGreenFuzzinessStep.slNum;
			dest.srDefringeGreenFuzzinessStep.slDen = srDefringeGreenFuzzinessStep.slDen;
			dest.ssDefringeMagentaHueMax = ssDefringeMagentaHueMax;    
			dest.ssDefringeMagentaHueMin = ssDefringeMagentaHueMin;    
			dest.ssDefringeMagentaHueStep = ssDefringeMagentaHueStep;
			dest.srDefringeMagentaRangeMax.slNum = srDefringeMagentaRangeMax.slNum;  
			dest.srDefringeMagentaRangeMax.slDen = srDefringeMagentaRangeMax.slDen;
			dest.srDefringeMagentaRangeMin.slNum = srDefringeMagentaRangeMin.slNum;
			dest.srDefringeMagentaRangeMin.slDen = srDefringeMagentaRangeMin.slDen;
			dest.srDefringeMagentaRangeStep.slNum = srDefringeMagentaRangeStep.slNum;
			dest.srDefringeMagentaRangeStep.slDen = srDefringeMagentaRangeStep.slDen;
			dest.srDefringeMagentaFuzzinessMax.slNum = srDefringeMagentaFuzzinessMax.slNum;
			dest.srDefringeMagentaFuzzinessMax.slDen = srDefringeMagentaFuzzinessMax.slDen;
			dest.srDefringeMagentaFuzzinessMin.slNum = srDefringeMagentaFuzzinessMin.slNum;
			dest.srDefringeMagentaFuzzinessMin.slDen = srDefringeMagentaFuzzinessMin.slDen;
			dest.srDefringeMagentaFuzzinessStep.slNum = srDefringeMagentaFuzzinessStep.slNum;
			dest.srDefringeMagentaFuzzinessStep.slDen = srDefringeMagentaFuzzinessStep.slDen;
			dest.usColorMixingRedMax = usColorMixingRedMax;       
			dest.usColorMixingRedMin = usColorMixingRedMin;       
			dest.usColorMixingGreenMax = usColorMixingGreenMax;       
			dest.usColorMixingGreenMin = usColorMixingGreenMin;       
			dest.usColorMixingBlueMax = usColorMixingBlueMax;       
			dest.usColorMixingBlueMin = usColorMixingBlueMin;       
			dest.bFilmGrainSwitch = bFilmGrainSwitch;
			dest.srFilmGrainSizeMax.slNum = srFilmGrainSizeMax.slNum;  
			dest.srFilmGrainSizeMax.slDen = srFilmGrainSizeMax.slDen;  
			dest.srFilmGrainSizeMin.slNum = srFilmGrainSizeMin.slNum; 
			dest.srFilmGrainSizeMin.slDen = srFilmGrainSizeMin.slDen; 
			dest.srFilmGrainSizeStep.slNum = srFilmGrainSizeStep.slNum;
			dest.srFilmGrainSizeStep.slDen = srFilmGrainSizeStep.slDen;
			dest.srFilmGrainRoughnessMax.slNum = srFilmGrainRoughnessMax.slNum; 
			dest.srFilmGrainRoughnessMax.slDen = srFilmGrainRoughnessMax.slDen; 
			dest.srFilmGrainRoughnessMin.slNum = srFilmGrainRoughnessMin.slNum; 
			dest.srFilmGrainRoughnessMin.slDen = srFilmGrainRoughnessMin.slDen; 
			dest.srFilmGrainRoughnessStep.slNum = srFilmGrainRoughnessStep.slNum; 
			dest.srFilmGrainRoughnessStep.slDen = srFilmGrainRoughnessStep.slDen; 
			dest.bVignettingEffectSwitch = bVignettingEffectSwitch;
			dest.srVignettingEffectMidpointMax.slNum = srVignettingEffectMidpointMax.slNum;   
			dest.srVignettingEffectMidpointMax.slDen = srVignettingEffectMidpointMax.slDen;  
			dest.srVignettingEffectMidpointMin.slNum = srVignettingEffectMidpointMin.slNum;  
			dest.srVignettingEffectMidpointMin.slDen = srVignettingEffectMidpointMin.slDen; 
			dest.srVignettingEffectMidpointStep.slNum = srVignettingEffectMidpointStep.slNum; 
			dest.srVignettingEffectMidpointStep.slDen = srVignettingEffectMidpointStep.slDen;
			dest.srVignettingEffectAmountMax.slNum = srVignettingEffectAmountMax.slNum;  
			dest.srVignettingEffectAmountMax.slDen = srVignettingEffectAmountMax.slDen; 
			dest.srVignettingEffectAmountMin.slNum = srVignettingEffectAmountMin.slNum; 
			dest.srVignettingEffectAmountMin.slDen = srVignettingEffectAmountMin.slDen; 
			dest.srVignettingEffectAmountStep.slNum = srVignettingEffectAmountStep.slNum;
			dest.srVignettingEffectAmountStep.slDen = srVignettingEffectAmountStep.slDen;
			dest.usMonochromeToneRedMax = usMonochromeToneRedMax;      
			dest.usMonochromeToneRedMin = usMonochromeToneRedMin;      
			dest.usMonochromeToneGreenMax = usMonochromeToneGreenMax;      
			dest.usMonochromeToneGreenMin = usMonochromeToneGreenMin;      
			dest.usMonochromeToneBlueMax = usMonochromeToneBlueMax;      
			dest.usMonochromeToneBlueMin = usMonochromeToneBlueMin;      
			// After this line, dest's IsSpecialUi methods give the same answers as this object's,
			// because they read only this value and the constant masks.
			dest.usSpecialUIEnabled = usSpecialUIEnabled;                     
			dest.srWhiteBalanceTemperatureMax.slNum = srWhiteBalanceTemperatureMax.slNum;
			dest.srWhiteBalanceTemperatureMax.slDen = srWhiteBalanceTemperatureMax.slDen;
			dest.srWhiteBalanceTemperatureMin.slNum = srWhiteBalanceTemperatureMin.slNum;
			dest.srWhiteBalanceTemperatureMin.slDen = srWhiteBalanceTemperatureMin.slDen;
			dest.srWhiteBalanceTemperatureStep.slNum = srWhiteBalanceTemperatureStep.slNum;
			dest.srWhiteBalanceTemperatureStep.slDen = srWhiteBalanceTemperatureStep.slDen;
			dest.usTrimmingMode = usTrimmingMode;
			dest.bColorHPCorrectionSwitch = bColorHPCorrectionSwitch;             
			dest.srColorHPCorrectionLevelMax.slNum = srColorHPCorrectionLevelMax.slNum;  
			dest.srColorHPCorrectionLevelMax.slDen = srColorHPCorrectionLevelMax.slDen;  
			dest.srColorHPCorrectionLevelMin.slNum = srColorHPCorrectionLevelMin.slNum;
			dest.srColorHPCorrectionLevelMin.slDen = srColorHPCorrectionLevelMin.slDen;
			dest.srColorHPCorrectionLevelStep.slNum = srColorHPCorrectionLevelStep.slNum; 
			dest.srColorHPCorrectionLevelStep.slDen = srColorHPCorrectionLevelStep.slDen;
			dest.bMonochromeHPCorrectionSwitch = bMonochromeHPCorrectionSwitch;     
			dest.srMonochromeHPCorrectionLevelMax.slNum = srMonochromeHPCorrectionLevelMax.slNum;
			dest.srMonochromeHPCorrectionLevelMax.slDen = srMonochromeHPCorrectionLevelMax.slDen;
			dest.srMonochromeHPCorrectionLevelMin.slNum = srMonochromeHPCorrectionLevelMin.slNum;
			dest.srMonochromeHPCorrectionLevelMin.slDen = srMonochromeHPCorrectionLevelMin.slDen;
			dest.srMonochromeHPCorrectionLevelStep.slNum = srMonochromeHPCorrectionLevelStep.slNum;
			dest.srMonochromeHPCorrectionLevelStep.slDen = srMonochromeHPCorrectionLevelStep.slDen;
			dest.eBinningSetting = eBinningSetting;
			dest.srResidualColorMax.slNum = srResidualColorMax.slNum;
			dest.srResidualColorMax.slDen = srResidualColorMax.slDen;
			dest.srResidualColorMin.slNum = srResidualColorMin.slNum;   
			dest.srResidualColorMin.slDen = srResidualColorMin.slDen;
			dest.srResidualColorStep.slNum = srResidualColorStep.slNum;   
			dest.srResidualColorStep.slDen = srResidualColorStep.slDen;
			dest.srResidualMonochromeMax.slNum = srResidualMonochromeMax.slNum;
			dest.srResidualMonochromeMax.slDen = srResidualMonochromeMax.slDen;
			dest.srResidualMonochromeMin.slNum = srResidualMonochromeMin.slNum;
			dest.srResidualMonochromeMin.slDen = srResidualMonochromeMin.slDen;
			dest.srResidualMonochromeStep.slNum = srResidualMonochromeStep.slNum;
			dest.srResidualMonochromeStep.slDen = srResidualMonochromeStep.slDen;
			// The only Debug-named triples that Copy transfers. The later Debug members are not
			// copied.
			dest.srDebug3Max.slNum = srDebug3Max.slNum;
			dest.srDebug3Max.slDen = srDebug3Max.slDen;
			dest.srDebug3Min.slNum = srDebug3Min.slNum;
			dest.srDebug3Min.slDen = srDebug3Min.slDen;
			dest.srDebug3Step.slNum = srDebug3Step.slNum;
			dest.srDebug3Step.slDen = srDebug3Step.slDen;
			dest.srDebug4Max.slNum = srDebug4Max.slNum;
			dest.srDebug4Max.slDen = srDebug4Max.slDen;
			dest.srDebug4Min.slNum = srDebug4Min.slNum;
			dest.srDebug4Min.slDen = srDebug4Min.slDen;
			dest.srDebug4Step.slNum = srDebug4Step.slNum;
			dest.srDebug4Step.slDen = srDebug4Step.slDen;
			dest.usGCRemovalColorMax = usGCRemovalColorMax;
			dest.usGCRemovalColorMin = usGCRemovalColorMin;

			dest.usDCCroppingRawMax = usDCCroppingRawMax;
			dest.usDCCroppingRawMin = usDCCroppingRawMin;
			dest.usPreviewRawWidthMax = usPreviewRawWidthMax;
			dest.usPreviewRawWidthMin = usPreviewRawWidthMin;
			dest.usPreviewRawHeightMax = usPreviewRawHeightMax;
			dest.usPreviewRawHeightMin = usPreviewRawHeightMin;
			dest.eAspectRatio = eAspectRatio;                        
			dest.usMonochromeTonePreset = usMonochromeTonePreset;                        
			dest.bGPUProcessing = bGPUProcessing;                        
			dest.bstSavedGPUCard = bstSavedGPUCard;                        
			dest.bPreliminaryFilename = bPreliminaryFilename;
			dest.bToneCurveEditorHistogram = bToneCurveEditorHistogram;
			dest.srDisplayRatioMax.slNum = srDisplayRatioMax.slNum;
			dest.srDisplayRatioMax.slDen = srDisplayRatioMax.slDen;
			dest.srDisplayRatioMin.slNum = srDisplayRatioMin.slNum;
			dest.srDisplayRatioMin.slDen = srDisplayRatioMin.slDen;
			dest.srDisplayRatioStep.slNum = srDisplayRatioStep.slNum;
			dest.srDisplayRatioStep.slDen = srDisplayRatioStep.slDen;
			dest.srToneCurveEditorHighlightMonochromeMax.slNum = srToneCurveEditorHighlightMonochromeMax.slNum;
			dest.srToneCurveEditorHighlightMonochromeMax.slDen = srToneCurveEditorHighlightMonochromeMax.slDen;
			dest.srToneCurveEditorHighlightMonochromeMin.slNum = srToneCurveEditorHighlightMonochromeMin.slNum;
			dest.srToneCurveEditorHighlightMonochromeMin.slDen = srToneCurveEditorHighlightMonochromeMin.slDen;
			dest.srToneCurveEditorHighlightMonochromeStep.slNum = srToneCurveEditorHighlightMonochromeStep.slNum;
			dest.srToneCurveEditorHighlightMonochromeStep.slDen = srToneCurveEditorHighlightMonochromeStep.slDen;
			dest.srShadowCurveMax.slNum = srShadowCurveMax.slNum;
			dest.srShadowCurveMax.slDen = srShadowCurveMax.slDen;
			dest.srShadowCurveMin.slNum = srShadowCurveMin.slNum;
			dest.srShadowCurveMin.slDen = srShadowCurveMin.slDen;
			dest.srShadowCurveStep.slNum = srShadowCurveStep.slNum;
			dest.srShadowCurveStep.slDen = srShadowCurveStep.slDen;
			dest.srDarkCurveMax.slNum = srDarkCurveMax.slNum;
			dest.srDarkCurveMax.slDen = srDarkCurveMax.slDen;
			dest.srDarkCurveMin.slNum = srDarkCurveMin.slNum;
			dest.srDarkCurveMin.slDen = srDarkCurveMin.slDen;
			dest.srDarkCurveStep.slNum = srDarkCurveStep.slNum;
			dest.srDarkCurveStep.slDen = srDarkCurveStep.slDen;
			dest.srLightCurveMax.slNum = srLightCurveMax.slNum;
			dest.srLightCurveMax.slDen = srLightCurveMax.slDen;
			dest.srLightCurveMin.slNum = srLightCurveMin.slNum;
			dest.srLightCurveMin.slDen = srLightCurveMin.slDen;
			dest.srLightCurveStep.slNum = srLightCurveStep.slNum;
			dest.srLightCurveStep.slDen = srLightCurveStep.slDen;
			dest.srHighlightCurveMax.slNum = srHighlightCurveMax.slNum;
			dest.srHighlightCurveMax.slDen = srHighlightCurveMax.slDen;
			dest.srHighlightCurveMin.slNum = srHighlightCurveMin.slNum;
			dest.srHighlightCurveMin.slDen = srHighlightCurveMin.slDen;
			dest.srHighlightCurveStep.slNum = srHighlightCurveStep.slNum;
			dest.srHighlightCurveStep.slDen = srHighlightCurveStep.slDen;
			dest.srToneCurveEditorLightMonochromeMax.slNum = srToneCurveEditorLightMonochromeMax.slNum;
			dest.srToneCurveEditorLightMonochromeMax.slDen = srToneCurveEditorLightMonochromeMax.slDen;
			dest.srToneCurveEditorLightMonochromeMin.slNum = srToneCurveEditorLightMonochromeMin.slNum;
			dest.srToneCurveEditorLightMonochromeMin.slDen = srToneCurveEditorLightMonochromeMin.slDen;
			dest.srToneCurveEditorLightMonochromeStep.slNum = srToneCurveEditorLightMonochromeStep.slNum;
			dest.srToneCurveEditorLightMonochromeStep.slDen = srToneCurveEditorLightMonochromeStep.slDen;
			dest.srToneCurveEditorDarkMonochromeMax.slNum = srToneCurveEditorDarkMonochromeMax.slNum;
			dest.srToneCurveEditorDarkMonochromeMax.slDen = srToneCurveEditorDarkMonochromeMax.slDen;
			dest.srToneCurveEditorDarkMonochromeMin.slNum = srToneCurveEditorDarkMonochromeMin.slNum;
			dest.srToneCurveEditorDarkMonochromeMin.slDen = srToneCurveEditorDarkMonochromeMin.slDen;
			dest.srToneCurveEditorDarkMonochromeStep.slNum = srToneCurveEditorDarkMonochromeStep.slNum;
			dest.srToneCurveEditorDarkMonochromeStep.slDen = srToneCurveEditorDarkMonochromeStep.slDen;
			dest.usZoomLeftMax = usZoomLeftMax;
			dest.usZoomLeftMin = usZoomLeftMin;
			dest.usZoomTopMax = usZoomTopMax;
			dest.usZoomTopMin = usZoomTopMin;
			dest.usZoomRightMax = usZoomRightMax;
			dest.usZoomRightMin = usZoomRightMin;
			dest.usZoomBottomMax = usZoomBottomMax;
			dest.usZoomBottomMin = usZoomBottomMin;
            // Tone curve slider pairs are copied in two places: the 1st pair here, and the 2nd to
            // 5th pairs after the monochrome shadow triple. Nothing copies members automatically,
            // so a new member needs its own line somewhere in this list.
            dest.usToneCurveEditorRangeSlider1stMax = usToneCurveEditorRangeSlider1stMax;
            dest.usToneCurveEditorRangeSlider1stMin = usToneCurveEditorRangeSlider1stMin;
			dest.bAutoProcess = bAutoProcess;
			dest.bShadingCorrectionSwitchColor = bShadingCorrectionSwitchColor;
			dest.bShadingCorrectionSwitchMonochrome = bShadingCorrectionSwitchMonochrome;
			dest.srShadingCorrectionRedColorMax.slNum = srShadingCorrectionRedColorMax.slNum;
			dest.srShadingCorrectionRedColorMax.slDen = srShadingCorrectionRedColorMax.slDen;
			dest.srShadingCorrectionRedColorMin.slNum = srShadingCorrectionRedColorMin.slNum;
			dest.srShadingCorrectionRedColorMin.slDen = srShadingCorrectionRedColorMin.slDen;
			dest.srShadingCorrectionRedColorStep.slNum = srShadingCorrectionRedColorStep.slNum;
			dest.srShadingCorrectionRedColorStep.slDen = srShadingCorrectionRedColorStep.slDen;
			dest.srShadingCorrectionBlueColorMax.slNum = srShadingCorrectionBlueColorMax.slNum;
			dest.srShadingCorrectionBlueColorMax.slDen = srShadingCorrectionBlueColorMax.slDen;
			dest.srShadingCorrectionBlueColorMin.slNum = srShadingCorrectionBlueColorMin.slNum;
			dest.srShadingCorrectionBlueColorMin.slDen = srShadingCorrectionBlueColorMin.slDen;
			dest.srShadingCorrectionBlueColorStep.slNum = srShadingCorrectionBlueColorStep.slNum;
			dest.srShadingCorrectionBlueColorStep.slDen = srShadingCorrectionBlueColorStep.slDen;
			dest.srShadingCorrectionRedMonochromeMax.slNum = srShadingCorrectionRedMonochromeMax.slNum;
			dest.srShadingCorrectionRedMonochromeMax.slDen = srShadingCorrectionRedMonochromeMax.slDen;
			dest.srShadingCorrectionRedMonochromeMin.slNum = srShadingCorrectionRedMonochromeMin.slNum;
			dest.srShadingCorrectionRedMonochromeMin.slDen = srShadingCorrectionRedMonochromeMin.slDen;
			dest.srShadingCorrectionRedMonochromeStep.slNum = srShadingCorrectionRedMonochromeStep.slNum;
			dest.srShadingCorrectionRedMonochromeStep.slDen = srShadingCorrectionRedMonochromeStep.slDen;
			dest.srShadingCorrectionBlueMonochromeMax.slNum = srShadingCorrectionBlueMonochromeMax.slNum;
			dest.srShadingCorrectionBlueMonochromeMax.slDen = srShadingCorrectionBlueMonochromeMax.slDen;
			dest.srShadingCorrectionBlueMonochromeMin.slNum = srShadingCorrectionBlueMonochromeMin.slNum;
			dest.srShadingCorrectionBlueMonochromeMin.slDen = srShadingCorrectionBlueMonochromeMin.slDen;
			dest.srShadingCorrectionBlueMonochromeStep.slNum = srShadingCorrectionBlueMonochromeStep.slNum;
			dest.srShadingCorrectionBlueMonochromeStep.slDen = srShadingCorrectionBlueMonochromeStep.slDen;
			dest.srToneCurveEditorShadowMonochromeMax.slNum = srToneCurveEditorShadowMonochromeMax.slNum;
			dest.srToneCurveEditorShadowMonochromeMax.slDen = srToneCurveEditorShadowMonochromeMax.slDen;
			dest.srToneCurveEditorShadowMonochromeMin.slNum = srToneCurveEditorShadowMonochromeMin.slNum;
			dest.srToneCurveEditorShadowMonochromeMin.slDen = srToneCurveEditorShadowMonochromeMin.slDen;
			dest.srToneCurveEditorShadowMonochromeStep.slNum = srToneCurveEditorShadowMonochromeStep.slNum;
			dest.srToneCurveEditorShadowMonochromeStep.slDen = srToneCurveEditorShadowMonochromeStep.slDen;
            dest.usToneCurveEditorRangeSlider2ndMax = usToneCurveEditorRangeSlider2ndMax;
            dest.usToneCurveEditorRangeSlider2ndMin = usToneCurveEditorRangeSlider2ndMin;
            dest.usToneCurveEditorRangeSlider3rdMax = usToneCurveEditorRangeSlider3rdMax;
            dest.usToneCurveEditorRangeSlider3rdMin = usToneCurveEditorRangeSlider3rdMin;
            dest.usToneCurveEditorRangeSlider4thMax = usToneCurveEditorRangeSlider4thMax;
            dest.usToneCurveEditorRangeSlider4thMin = usToneCurveEditorRangeSlider4thMin;
            dest.usToneCurveEditorRangeSlider5thMax = usToneCurveEditorRangeSlider5thMax;
            dest.usToneCurveEditorRangeSlider5thMin = usToneCurveEditorRangeSlider5thMin;

			dest.usInCameraToneControlMax = usInCameraToneControlMax;
			dest.usInCameraToneControlMin = usInCameraToneControlMin;
			dest.usZoomDisplayLeftMax = usZoomDisplayLeftMax;
			dest.usZoomDisplayLeftMin = usZoomDisplayLeftMin;
			dest.usZoomDisplayTopMax = usZoomDisplayTopMax;
			dest.usZoomDisplayTopMin = usZoomDisplayTopMin;
			dest.usZoomDisplayRightMax = usZoomDisplayRightMax;
			dest.usZoomDisplayRightMin = usZoomDisplayRightMin;
			dest.usZoomDisplayBottomMax = usZoomDisplayBottomMax;
			dest.usZoomDisplayBottomMin = usZoomDisplayBottomMin;
            dest.usToneCurveEditorRangeSlider1stMonochromeMax = usToneCurveEditorRangeSlider1stMonochromeMax;
            dest.usToneCurveEditorRangeSlider1stMonochromeMin = usToneCurveEditorRangeSlider1stMonochromeMin;
            dest.usToneCurveEditorRangeSlider2ndMonochromeMax = usToneCurveEditorRangeSlider2ndMonochromeMax;
            dest.usToneCurveEditorRangeSlider2ndMonochromeMin = usToneCurveEditorRangeSlider2ndMonochromeMin;
            dest.usToneCurveEditorRangeSlider3rdMonochromeMax = usToneCurveEditorRangeSlider3rdMonochromeMax;
            dest.usToneCurveEditorRangeSlider3rdMonochromeMin = usToneCurveEditorRangeSlider3rdMonochromeMin;
            dest.usToneCurveEditorRangeSlider4thMonochromeMax = usToneCurveEditorRangeSlider4thMonochromeMax;
            dest.usToneCurveEditorRangeSlider4thMonochromeMin = usToneCurveEditorRangeSlider4thMonochromeMin;
            dest.usToneCurveEditorRangeSlider5thMonochromeMax = usToneCurveEditorRangeSlider5thMonochromeMax;
            dest.usToneCurveEditorRangeSlider5thMonochromeMin = usToneCurveEditorRangeSlider5thMonochromeMin;
			dest.srColorModeEffectSliderMax.slNum = srColorModeEffectSliderMax.slNum;
			dest.srColorModeEffectSliderMax.slDen = srColorModeEffectSliderMax.slDen;
			dest.srColorModeEffectSliderMin.slNum = srColorModeEffectSliderMin.slNum;
			dest.srColorModeEffectSliderMin.slDen = srColorModeEffectSliderMin.slDen;
			dest.srColorModeEffectSliderStep.slNum = srColorModeEffectSliderStep.slNum;
			dest.srColorModeEffectSliderStep.slDen = srColorModeEffectSliderStep.slDen;
			dest.srMonochromeToneEffectSliderMax.slNum = srMonochromeToneEffectSliderMax.slNum;
			dest.srMonochromeToneEffectSliderMax.slDen = srMonochromeToneEffectSliderMax.slDen;
			dest.srMonochromeToneEffectSliderMin.slNum = srMonochromeToneEffectSliderMin.slNum;
			dest.srMonochromeToneEffectSliderMin.slDen = srMonochromeToneEffectSliderMin.slDen;
			dest.srMonochromeToneEffectSliderStep.slNum = srMonochromeToneEffectSliderStep.slNum;
			dest.srMonochromeToneEffectSliderStep.slDen = srMonochromeToneEffectSliderStep.slDen;
			dest.srColorAberrationControlMax.slNum = srColorAberrationControlMax.slNum;
			dest.srColorAberrationControlMax.slDen = srColorAberrationControlMax.slDen;
			dest.srColorAberrationControlMin.slNum = srColorAberrationControlMin.slNum;
			dest.srColorAberrationControlMin.slDen = srColorAberrationControlMin.slDen;
			dest.srColorAberrationControlStep.slNum = srColorAberrationControlStep.slNum;
			dest.srColorAberrationControlStep.slDen = srColorAberrationControlStep.slDen;
			dest.bVignettingProfileSwitchColor = bVignettingProfileSwitchColor;
			dest.srVignettingManualRadiusColorMax.slNum = srVignettingManualRadiusColorMax.slNum;
			dest.srVignettingManualRadiusColorMax.slDen = srVignettingManualRadiusColorMax.slDen;
			dest.srVignettingManualRadiusColorMin.slNum = srVignettingManualRadiusColorMin.slNum;
			dest.srVignettingManualRadiusColorMin.slDen = srVignettingManualRadiusColorMin.slDen;
			dest.srVignettingManualRadiusColorStep.slNum = srVignettingManualRadiusColorStep.slNum;
			dest.srVignettingManualRadiusColorStep.slDen = srVignettingManualRadiusColorStep.slDen;
			dest.srVignettingManualAmountColorMax.slNum = srVignettingManualAmountColorMax.slNum;
			dest.srVignettingManualAmountColorMax.slDen = srVignettingManualAmountColorMax.slDen;
			dest.srVignettingManualAmountColorMin.slNum = srVignettingManualAmountColorMin.slNum;
			dest.srVignettingManualAmountColorMin.slDen = srVignettingManualAmountColorMin.slDen;
			dest.srVignettingManualAmountColorStep.slNum = srVignettingManualAmountColorStep.slNum;
			dest.srVignettingManualAmountColorStep.slDen = srVignettingManualAmountColorStep.slDen;
			dest.bVignettingProfileSwitchMonochrome = bVignettingProfileSwitchMonochrome;
			dest.srVignettingManualRadiusMonochromeMax.slNum = srVignettingManualRadiusMonochromeMax.slNum;
			dest.srVignettingManualRadiusMonochromeMax.slDen = srVignettingManualRadiusMonochromeMax.slDen;
			dest.srVignettingManualRadiusMonochromeMin.slNum = srVignettingManualRadiusMonochromeMin.slNum;
			dest.srVignettingManualRadiusMonochromeMin.slDen = srVignettingManualRadiusMonochromeMin.slDen;
			dest.srVignettingManualRadiusMonochromeStep.slNum = srVignettingManualRadiusMonochromeStep.slNum;
			dest.srVignettingManualRadiusMonochromeStep.slDen = srVignettingManualRadiusMonochromeStep.slDen;
			dest.srVignettingManualAmountMonochromeMax.slNum = srVignettingManualAmountMonochromeMax.slNum;
			dest.srVignettingManualAmountMonochromeMax.slDen = srVignettingManualAmountMonochromeMax.slDen;
			dest.srVignettingManualAmountMonochromeMin.slNum = srVignettingManualAmountMonochromeMin.slNum;
			dest.srVignettingManualAmountMonochromeMin.slDen = srVignettingManualAmountMonochromeMin.slDen;
			dest.srVignettingManualAmountMonochromeStep.slNum = srVignettingManualAmountMonochromeStep.slNum;
			dest.srVignettingManualAmountMonochromeStep.slDen = srVignettingManualAmountMonochromeStep.slDen;
			dest.bDistortionProfileSwitchColor = bDistortionProfileSwitchColor;
			dest.srDistortionProfileControlColorMax.slNum = srDistortionProfileControlColorMax.slNum;
			dest.srDistortionProfileControlColorMax.slDen = srDistortionProfileControlColorMax.slDen;
			dest.srDistortionProfileControlColorMin.slNum = srDistortionProfileControlColorMin.slNum;
			dest.srDistortionProfileControlColorMin.slDen = srDistortionProfileControlColorMin.slDen;
			dest.srDistortionProfileControlColorStep.slNum = srDistortionProfileControlColorStep.slNum;
			dest.srDistortionProfileControlColorStep.slDen = srDistortionProfileControlColorStep.slDen;
			dest.bDistortionProfileSwitchMonochrome = bDistortionProfileSwitchMonochrome;
			dest.srDistortionProfileControlMonochromeMax.slNum = srDistortionProfileControlMonochromeMax.slNum;
			dest.srDistortionProfileControlMonochromeMax.slDen = srDistortionProfileControlMonochromeMax.slDen;
			dest.srDistortionProfileControlMonochromeMin.slNum = srDistortionProfileControlMonochromeMin.slNum;
			dest.srDistortionProfileControlMonochromeMin.slDen = srDistortionProfileControlMonochromeMin.slDen;
			dest.srDistortionProfileControlMonochromeStep.slNum = srDistortionProfileControlMonochromeStep.slNum;
			dest.srDistortionProfileControlMonochromeStep.slDen = srDistortionProfileControlMonochromeStep.slDen;
			dest.bDiffractionSwitchColor = bDiffractionSwitchColor;
			dest.bDiffractionSwitchMonochrome = bDiffractionSwitchMonochrome;
            dest.usToneCurveEditorStringColor = usToneCurveEditorStringColor;
            dest.bToneCurveEditorPointsColor = bToneCurveEditorPointsColor;
            dest.usToneurveEditorStringMonochrome = usToneurveEditorStringMonochrome;
            dest.bToneCurveEditorPointsMonochrome = bToneCurveEditorPointsMonochrome;
			dest.bDistortionAllowedOFF = bDistortionAllowedOFF;
			dest.bColorAberrationAllowedOFF = bColorAberrationAllowedOFF;
			dest.bDistCorrectionEffect = bDistCorrectionEffect;
			dest.bCACorrectionEffect = bCACorrectionEffect;
			dest.bVignettingCorrectionEffect = bVignettingCorrectionEffect;
			dest.bMakerNoteData = bMakerNoteData;
			dest.uiMakerNoteOffsetMax = uiMakerNoteOffsetMax;
			dest.uiMakerNoteOffsetMin = uiMakerNoteOffsetMin;
			dest.bRawIFDData = bRawIFDData;
			dest.uiRawIFDOffsetMax = uiRawIFDOffsetMax;
			dest.uiRawIFDOffsetMin = uiRawIFDOffsetMin;
			dest.bToneCurveEditorHistogramMonochrome = bToneCurveEditorHistogramMonochrome;
			// Last assignment. Any member added to the class needs a matching line in this method,
			// or dest keeps its old value for it.
			dest.usColorModeDuoTonePreset = usColorModeDuoTonePreset;
		}
		/// <summary>
		/// Constructor; sets the default capability values
		/// </summary>
		public ClassDllCapabilityData()
		{
			// Fills in default limits and switches, mostly through the properties, and writes the
			// SRATIONAL fields directly. Every value is a literal, so two fresh instances hold
			// equal tables. The handle is left at its default.
			disposed = false;

			// A fixed version literal, stored as given. Nothing here splits it into fields.
			ulProcessVersion = 1688849860263936;

			// 10848 by 7232 fits the 16-bit fields and gives a width-to-height ratio of 10848 /
			// 7232 = 1.5.
			usWidth = 10848;
			usHeight = 7232;
			usRotate = 165;
			// 0x0003 sets bit 0, which the usProcessMode table names as reduced image, and bit 1.
			// Bit 15 stays clear, which that table names as the release version.
			usProcessMode = 0x0003;

			// Exposure color runs from Min -20/10 = -2.0 to Max 20/10 = 2.0 in steps of 1/10 =
			// 0.1. That gives (2.0 - (-2.0)) / 0.1 + 1 = 41 positions. Because Max, Min and Step
			// share the denominator 10, the positions are the integer numerators -20, -19, ... 20.
			// Contrast, shadow, highlight, saturation and sharpness below repeat these values.
			srExposureColorMax.slNum = 20;
			srExposureColorMax.slDen = 10;
			srExposureColorMin.slNum = -20;
			srExposureColorMin.slDen = 10;
			srExposureColorStep.slNum = 1;
			srExposureColorStep.slDen = 10;
			srContrastColorMax.slNum = 20;	
			srContrastColorMax.slDen = 10;
			srContrastColorMin.slNum = -20;
			srContrastColorMin.slDen = 10;
			srContrastColorStep.slNum = 1;
			srContrastColorStep.slDen = 10;
			srShadowColorMax.slNum = 20;   
			srShadowColorMax.slDen = 10;  
			srShadowColorMin.slNum = -20;  
			srShadowColorMin.slDen = 10;  
			srShadowColorStep.slNum = 1;   
			srShadowColorStep.slDen = 10;   
			srHighlightColorMax.slNum = 20;   
			srHighlightColorMax.slDen = 10; 
			srHighlightColorMin.slNum = -20; 
			srHighlightColorMin.slDen = 10;   
			srHighlightColorStep.slNum = 1;
			srHighlightColorStep.slDen = 10;
			srSaturationColorMax.slNum = 20;
			srSaturationColorMax.slDen = 10; 
			srSaturationColorMin.slNum = -20;   
			srSaturationColorMin.slDen = 10;    
			srSaturationColorStep.slNum = 1;   
			srSaturationColorStep.slDen = 10;   
			srSharpnessColorMax.slNum = 20;  
			srSharpnessColorMax.slDen = 10;   
			srSharpnessColorMin.slNum = -20;
			srSharpnessColorMin.slDen = 10;
			srSharpnessColorStep.slNum = 1;   
			srSharpnessColorStep.slDen = 10;
			// X3FillLight is wider: -50/10 to 50/10 by 1/10, so -5.0 to 5.0 with 101 positions.
			srX3FillLightColorMax.slNum = 50;
			srX3FillLightColorMax.slDen = 10;
			srX3FillLightColorMin.slNum = -50;
			srX3FillLightColorMin.slDen = 10;
			srX3FillLightColorStep.slNum = 1;  
			srX3FillLightColorStep.slDen = 10;  
			// The monochrome triples copy the matching color defaults: -2.0 to 2.0 by 0.1, and
			// -5.0 to 5.0 for X3FillLight.
			srExposureMonochromeMax.slNum = 20;   
			srExposureMonochromeMax.slDen = 10;  
			srExposureMonochromeMin.slNum = -20;  
			srExposureMonochromeMin.slDen = 10; 
			srExposureMonochromeStep.slNum = 1; 
			srExposureMonochromeStep.slDen = 10;
			srContrastMonochromeMax.slNum = 20; 
			srContrastMonochromeMax.slDen = 10;  
			srContrastMonochromeMin.slNum = -20;  
			srContrastMonochromeMin.slDen = 10; 
			srContrastMonochromeStep.slNum = 1;  
			srContrastMonochromeStep.slDen = 10; 
			srShadowMonochromeMax.slNum = 20;  
			srShadowMonochromeMax.slDen = 10;   
			srShadowMonochromeMin.slNum = -20;  
			srShadowMonochromeMin.slDen = 10; 
			srShadowMonochromeStep.slNum = 1;
			srShadowMonochromeStep.slDen = 10;
			srHighlightMonochromeMax.slNum = 20;
			srHighlightMonochromeMax.slDen = 10; 
			srHighlightMonochromeMin.slNum = -20; 
			srHighlightMonochromeMin.slDen = 10;   
			srHighlightMonochromeStep.slNum = 1;   
			srHighlightMonochromeStep.slDen = 10;   
			srSharpnessMonochromeMax.slNum = 20;   
			srSharpnessMonochromeMax.slDen = 10;   
			srSharpnessMonochromeMin.slNum = -20;
			srSharpnessMonochromeMin.slDen = 10;
			srSharpnessMonochromeStep.slNum = 1;   
			srSharpnessMonochromeStep.slDen = 10;
			srX3FillLightMonochromeMax.slNum = 50;
			srX3FillLightMonochromeMax.slDen = 10;
			srX3FillLightMonochromeMin.slNum = -50;
			srX3FillLightMonochromeMin.slDen = 10;
			srX3FillLightMonochromeStep.slNum = 1;  
			srX3FillLightMonochromeStep.slDen = 10;  
			// HighlightCorrection runs 0/10 to 10/10 by 1/10, so 0.0 to 1.0 with 11 positions.
			srHighlightCorrectionMax.slNum = 10;
			srHighlightCorrectionMax.slDen = 10;  
			srHighlightCorrectionMin.slNum = 0;  
			srHighlightCorrectionMin.slDen = 10; 
			srHighlightCorrectionStep.slNum = 1;  
			srHighlightCorrectionStep.slDen = 10;  
			// Each ColorAdjust channel defaults to 0 to 32768, which is 0x8000 and well inside the
			// ushort range.
			usColorAdjustRedMax = 32768;         
			usColorAdjustRedMin = 0;         
			usColorAdjustGreenMax = 32768;         
			usColorAdjustGreenMin = 0;         
			usColorAdjustBlueMax = 32768;         
			usColorAdjustBlueMin = 0;         
			// 0x07ff sets the low eleven bits, bits 0 to 10, and leaves bits 11 to 15 clear.
			usWhiteBalancePreset = 0x07ff;         
			// 0x0001fffc sets bits 2 through 16 and leaves bits 0 and 1 clear. Bit 16 is why the
			// field is a uint.
			usColorMode = 0x0001fffc;         
			// The noise triples use quarters: 0/4 to 4/4 by 1/4 gives 0, 0.25, 0.5, 0.75 and 1.0,
			// five positions. The luma and banding triples, color and monochrome, repeat this.
			srChromaNoiseColorMax.slNum = 4;  
			srChromaNoiseColorMax.slDen = 4;  
			srChromaNoiseColorMin.slNum = 0;
			srChromaNoiseColorMin.slDen = 4; 
			srChromaNoiseColorStep.slNum = 1;  
			srChromaNoiseColorStep.slDen = 4;  
			srLumaNoiseColorMax.slNum = 4;  
			srLumaNoiseColorMax.slDen = 4;  
			srLumaNoiseColorMin.slNum = 0;  
			srLumaNoiseColorMin.slDen = 4; 
			srLumaNoiseColorStep.slNum = 1; 
			srLumaNoiseColorStep.slDen = 4;
			srBandingNoiseColorMax.slNum = 4; 
			srBandingNoiseColorMax.slDen = 4; 
			srBandingNoiseColorMin.slNum = 0; 
			srBandingNoiseColorMin.slDen = 4;
			srBandingNoiseColorStep.slNum = 1;
			srBandingNoiseColorStep.slDen = 4;
			srLumaNoiseMonochromeMax.slNum = 4; 
			srLumaNoiseMonochromeMax.slDen = 4;    
			srLumaNoiseMonochromeMin.slNum = 0;  
			srLumaNoiseMonochromeMin.slDen = 4; 
			srLumaNoiseMonochromeStep.slNum = 1; 
			srLumaNoiseMonochromeStep.slDen = 4;
			srBandingNoiseMonochromeMax.slNum = 4; 
			srBandingNoiseMonochromeMax.slDen = 4; 
			srBandingNoiseMonochromeMin.slNum = 0; 
			srBandingNoiseMonochromeMin.slDen = 4;
			srBandingNoiseMonochromeStep.slNum = 1;
			srBandingNoiseMonochromeStep.slDen = 4;
			// 0x0007 sets bits 0, 1 and 2. The profile triple then runs 0.0 to 2.0, and the red
			// and blue triples -2.0 to 2.0, all in steps of 0.1.
			usColorAberrationSwitch = 0x0007;
			srColorAberrationProfileMax.slNum = 20;
			srColorAberrationProfileMax.slDen = 10;
			srColorAberrationProfileMin.slNum = 0;
			srColorAberrationProfileMin.slDen = 10;
			srColorAberrationProfileStep.slNum = 1;
			srColorAberrationProfileStep.slDen = 10;
			srColorAberrationRedMax.slNum = 20;
			srColorAberrationRedMax.slDen = 10;
			srColorAberrationRedMin.slNum = -20; 
			srColorAberrationRedMin.slDen = 10; 
			srColorAberrationRedStep.slNum = 1; 
			srColorAberrationRedStep.slDen = 10;
			srColorAberrationBlueMax.slNum = 20;
			srColorAberrationBlueMax.slDen = 10;
			srColorAberrationBlueMin.slNum = -20;
			srColorAberrationBlueMin.slDen = 10;
			srColorAberrationBlueStep.slNum = 1;  
			srColorAberrationBlueStep.slDen = 10;  
			// 0x0003 turns on both bit 0 (green) and bit 1 (magenta).
			usDefringeSwitch = 0x0003;             
			// Green hue runs 0 to 50 in integer steps of 1, so (50 - 0) / 1 + 1 = 51 positions.
			// Magenta below matches.
			ssDefringeGreenHueMax = 50;             
			ssDefringeGreenHueMin = 0;             
			ssDefringeGreenHueStep = 1;
			// The defringe range and fuzziness triples, for green and magenta, each run 0/10 to
			// 10/10 by 1/10, i.e. 0.0 to 1.0 with 11 positions.
			srDefringeGreenRangeMax.slNum = 10;
			srDefringeGreenRangeMax.slDen = 10;   
			srDefringeGreenRangeMin.slNum = 0;
			srDefringeGreenRangeMin.slDen = 10;
			srDefringeGreenRangeStep.slNum = 1;
			srDefringeGreenRangeStep.slDen = 10;
			srDefringeGreenFuzzinessMax.slNum = 10;   
			srDefringeGreenFuzzinessMax.slDen = 10;
			srDefringeGreenFuzzinessMin.slNum = 0;
			srDefringeGreenFuzzinessMin.slDen = 10;
			srDefringeGreenFuzzinessStep.slNum = 1;
			srDefringeGreenFuzzinessStep.slDen = 10;
			ssDefringeMagentaHueMax = 50;    
			ssDefringeMagentaHueMin = 0;    
			ssDefringeMagentaHueStep = 1;
			srDefringeMagentaRangeMax.slNum = 10;  
			srDefringeMagentaRangeMax.slDen = 10;
			srDefringeMagentaRangeMin.slNum = 0;
			srDefringeMagentaRangeMin.slDen = 10;
			srDefringeMagentaRangeStep.slNum = 1;
			srDefringeMagentaRangeStep.slDen = 10;
			srDefringeMagentaFuzzinessMax.slNum = 10;
			srDefringeMagentaFuzzinessMax.slDen = 10;
			srDefringeMagentaFuzzinessMin.slNum = 0;
			srDefringeMagentaFuzzinessMin.slDen = 10;
			srDefringeMagentaFuzzinessStep.slNum = 1;
			srDefringeMagentaFuzzinessStep.slDen = 10;
			// ColorMixing channels share the ColorAdjust defaults of 0 to 32768.
			usColorMixingRedMax = 32768;       
			usColorMixingRedMin = 0;       
			usColorMixingGreenMax = 32768;       
			usColorMixingGreenMin = 0;       
			usColorMixingBlueMax = 32768;       
			usColorMixingBlueMin = 0;       
			// Film grain is switched on. Its size and roughness then start at 1/10 rather than 0,
			// so 0.1 to 1.0 by 0.1 gives 10 positions each.
			bFilmGrainSwitch = true;
			srFilmGrainSizeMax.slNum = 10;  
			srFilmGrainSizeMax.slDen = 10;  
			srFilmGrainSizeMin.slNum = 1; 
			srFilmGrainSizeMin.slDen = 10; 
			srFilmGrainSizeStep.slNum = 1;
			srFilmGrainSizeStep.slDen = 10;
			srFilmGrainRoughnessMax.slNum = 10; 
			srFilmGrainRoughnessMax.slDen = 10; 
			srFilmGrainRoughnessMin.slNum = 1; 
			srFilmGrainRoughnessMin.slDen = 10; 
			srFilmGrainRoughnessStep.slNum = 1; 
			srFilmGrainRoughnessStep.slDen = 10; 
			bVignettingEffectSwitch = true;
			// Vignetting effect midpoint and amount both run 0.0 to 1.0 by 0.1, 11 positions each.
			srVignettingEffectMidpointMax.slNum = 10;   
			srVignettingEffectMidpointMax.slDen = 10;  
			srVignettingEffectMidpointMin.slNum = 0;  
			srVignettingEffectMidpointMin.slDen = 10; 
			srVignettingEffectMidpointStep.slNum = 1; 
			srVignettingEffectMidpointStep.slDen = 10;
			srVignettingEffectAmountMax.slNum = 10;  
			srVignettingEffectAmountMax.slDen = 10; 
			srVignettingEffectAmountMin.slNum = 0; 
			srVignettingEffectAmountMin.slDen = 10; 
			srVignettingEffectAmountStep.slNum = 1;
			srVignettingEffectAmountStep.slDen = 10;
			// MonochromeTone channels share the 0 to 32768 default used by ColorAdjust and
			// ColorMixing.
			usMonochromeToneRedMax = 32768;      
			usMonochromeToneRedMin = 0;      
			usMonochromeToneGreenMax = 32768;      
			usMonochromeToneGreenMin = 0;      
			usMonochromeToneBlueMax = 32768;      
			usMonochromeToneBlueMin = 0;      
			// 0x001f sets bits 0 to 4. Bits 0 to 3 make every IsSpecialUi method return true, and
			// bit 4 is kept but tested by no mask.
			usSpecialUIEnabled = 0x001f;                     
			// White balance temperature uses a denominator of 1: 2500 to 10000 by 100 gives (10000
			// - 2500) / 100 + 1 = 76 positions.
			srWhiteBalanceTemperatureMax.slNum = 10000;
			srWhiteBalanceTemperatureMax.slDen = 1;
			srWhiteBalanceTemperatureMin.slNum = 2500;
			srWhiteBalanceTemperatureMin.slDen = 1;
			srWhiteBalanceTemperatureStep.slNum = 100;
			srWhiteBalanceTemperatureStep.slDen = 1;
			// 1, which the usTrimmingMode property comment names as on.
			usTrimmingMode = 0x0001;
			bColorHPCorrectionSwitch = true;             
			// The color HP correction level is 0/10 for Max, Min and Step, so the range is the
			// single value 0 and the step is zero. Stepping from Min to Max by it never advances.
			// The monochrome triple below is the same.
			srColorHPCorrectionLevelMax.slNum = 0;  
			srColorHPCorrectionLevelMax.slDen = 10;  
			srColorHPCorrectionLevelMin.slNum = 0;
			srColorHPCorrectionLevelMin.slDen = 10;
			srColorHPCorrectionLevelStep.slNum = 0; 
			srColorHPCorrectionLevelStep.slDen = 10;
			bMonochromeHPCorrectionSwitch = true;     
			srMonochromeHPCorrectionLevelMax.slNum = 0;
			srMonochromeHPCorrectionLevelMax.slDen = 10;
			srMonochromeHPCorrectionLevelMin.slNum = 0;
			srMonochromeHPCorrectionLevelMin.slDen = 10;
			srMonochromeHPCorrectionLevelStep.slNum = 0;
			srMonochromeHPCorrectionLevelStep.slDen = 10;
			// 0x0ffc sets bits 2 through 11 and leaves bits 0, 1 and 12 to 15 clear.
			eBinningSetting = 0x0ffc;
			// Residual uses sixths: 0/6 to 6/6 by 1/6 gives seven positions from 0 to 1.0. One
			// sixth has no exact decimal or binary form, so converting to floating point yields
			// rounded steps.
			srResidualColorMax.slNum = 6;
			srResidualColorMax.slDen = 6;    
			srResidualColorMin.slNum = 0;   
			srResidualColorMin.slDen = 6;
			srResidualColorStep.slNum = 1;   
			srResidualColorStep.slDen = 6;
			srResidualMonochromeMax.slNum = 6;
			srResidualMonochromeMax.slDen = 6;
			srResidualMonochromeMin.slNum = 0;
			srResidualMonochromeMin.slDen = 6;
			srResidualMonochromeStep.slNum = 1;
			srResidualMonochromeStep.slDen = 6;
			// srDebug3 and srDebug4 are all zero over 10, giving a zero range and a zero step.
			srDebug3Max.slNum = 0;
			srDebug3Max.slDen = 10;
			srDebug3Min.slNum = 0;
			srDebug3Min.slDen = 10;
			srDebug3Step.slNum = 0;
			srDebug3Step.slDen = 10;
			srDebug4Max.slNum = 0;
			srDebug4Max.slDen = 10;
			srDebug4Min.slNum = 0;
			srDebug4Min.slDen = 10;
			srDebug4Step.slNum = 0;
			srDebug4Step.slDen = 10;
			// GC removal defaults to 0x0000 to 0x1000, i.e. 0 to 4096.
			usGCRemovalColorMax = 0x1000;
			usGCRemovalColorMin = 0x0000;
			// Cropping defaults to 0 to 32768.
			usDCCroppingRawMax = 32768;
			usDCCroppingRawMin = 0;
			// Preview raw width and height limits start at 0 for both ends, so each range holds
			// only 0 until set.
			usPreviewRawWidthMax = 0;
			usPreviewRawWidthMin = 0;
			usPreviewRawHeightMax = 0;
			usPreviewRawHeightMin = 0;
			eAspectRatio = 0;
			// 0x07ff sets bits 0 to 10, the same pattern as the white balance preset.
			usMonochromeTonePreset = 0x07ff;
			bGPUProcessing = true;
			bstSavedGPUCard = true;
			bPreliminaryFilename = true;
			bToneCurveEditorHistogram = true;
			// Display ratio runs from 0/1 to 1600/1, i.e. 0 to 1600, with a step of 0/10, which is
			// zero.
			srDisplayRatioMax.slNum = 1600;
			srDisplayRatioMax.slDen = 1;
			srDisplayRatioMin.slNum = 0;
			srDisplayRatioMin.slDen = 1;
			srDisplayRatioStep.slNum = 0;
			srDisplayRatioStep.slDen = 10;
			// The monochrome highlight triple and the four curve triples that follow all run
			// -20/10 to 20/10 by 1/10, so -2.0 to 2.0 with 41 positions.
			srToneCurveEditorHighlightMonochromeMax.slNum = 20;
			srToneCurveEditorHighlightMonochromeMax.slDen = 10;
			srToneCurveEditorHighlightMonochromeMin.slNum = -20;
			srToneCurveEditorHighlightMonochromeMin.slDen = 10;
			srToneCurveEditorHighlightMonochromeStep.slNum = 1;
			srToneCurveEditorHighlightMonochromeStep.slDen = 10;
			srShadowCurveMax.slNum = 20;
			srShadowCurveMax.slDen = 10;
			srShadowCurveMin.slNum = -20;
			srShadowCurveMin.slDen = 10;
			srShadowCurveStep.slNum = 1;
			srShadowCurveStep.slDen = 10;
			srDarkCurveMax.slNum = 20;
			srDarkCurveMax.slDen = 10;
			srDarkCurveMin.slNum = -20;
			srDarkCurveMin.slDen = 10;
			srDarkCurveStep.slNum = 1;
			srDarkCurveStep.slDen = 10;
			srLightCurveMax.slNum = 20;
			srLightCurveMax.slDen = 10;
			srLightCurveMin.slNum = -20;
			srLightCurveMin.slDen = 10;
			srLightCurveStep.slNum = 1;
			srLightCurveStep.slDen = 10;
			srHighlightCurveMax.slNum = 20;
			srHighlightCurveMax.slDen = 10;
			srHighlightCurveMin.slNum = -20;
			srHighlightCurveMin.slDen = 10;
			srHighlightCurveStep.slNum = 1;
			srHighlightCurveStep.slDen = 10;
			srToneCurveEditorLightMonochromeMax.slNum = 20;
			srToneCurveEditorLightMonochromeMax.slDen = 10;
			srToneCurveEditorLightMonochromeMin.slNum = -20;
			srToneCurveEditorLightMonochromeMin.slDen = 10;
			srToneCurveEditorLightMonochromeStep.slNum = 1;
			srToneCurveEditorLightMonochromeStep.slDen = 10;
			srToneCurveEditorDarkMonochromeMax.slNum = 20;
			srToneCurveEditorDarkMonochromeMax.slDen = 10;
			srToneCurveEditorDarkMonochromeMin.slNum = -20;
			srToneCurveEditorDarkMonochromeMin.slDen = 10;
			srToneCurveEditorDarkMonochromeStep.slNum = 1;
			srToneCurveEditorDarkMonochromeStep.slDen = 10;

            // All eight preview zoom limits default to 0, so each edge range collapses to the
            // single value 0 until a caller sets real bounds.
            usZoomLeftMax = 0;
            usZoomLeftMin = 0;
            usZoomTopMax = 0;
            usZoomTopMin = 0;
            usZoomRightMax = 0;
            usZoomRightMin = 0;
            usZoomBottomMax = 0;
            usZoomBottomMin = 0;
            // 0 to 255 gives 256 integer positions. The 2nd to 4th color sliders repeat this.
            usToneCurveEditorRangeSlider1stMax = 255;
            usToneCurveEditorRangeSlider1stMin = 0;
			bAutoProcess = true;                    
			bShadingCorrectionSwitchColor = true;			
			bShadingCorrectionSwitchMonochrome = true;
			// The shading triples run -10/10 to 10/10 by 1/10, so -1.0 to 1.0 with 21 positions,
			// for red and blue in both spaces.
			srShadingCorrectionRedColorMax.slNum = 10;  
			srShadingCorrectionRedColorMax.slDen = 10;  
			srShadingCorrectionRedColorMin.slNum = -10; 
			srShadingCorrectionRedColorMin.slDen = 10; 
			srShadingCorrectionRedColorStep.slNum = 1;  
			srShadingCorrectionRedColorStep.slDen = 10;  
			srShadingCorrectionBlueColorMax.slNum = 10;  
			srShadingCorrectionBlueColorMax.slDen = 10;  
			srShadingCorrectionBlueColorMin.slNum = -10; 
			srShadingCorrectionBlueColorMin.slDen = 10; 
			srShadingCorrectionBlueColorStep.slNum = 1; 
			srShadingCorrectionBlueColorStep.slDen = 10;
			srShadingCorrectionRedMonochromeMax.slNum = 10; 
			srShadingCorrectionRedMonochromeMax.slDen = 10;  
			srShadingCorrectionRedMonochromeMin.slNum = -10;  
			srShadingCorrectionRedMonochromeMin.slDen = 10; 
			srShadingCorrectionRedMonochromeStep.slNum = 1;  
			srShadingCorrectionRedMonochromeStep.slDen = 10; 
			srShadingCorrectionBlueMonochromeMax.slNum = 10; 
			srShadingCorrectionBlueMonochromeMax.slDen = 10;  
			srShadingCorrectionBlueMonochromeMin.slNum = -10;  
			srShadingCorrectionBlueMonochromeMin.slDen = 10; 
			srShadingCorrectionBlueMonochromeStep.slNum = 1; 
			srShadingCorrectionBlueMonochromeStep.slDen = 10;
			// The monochrome shadow triple matches the other curve triples: -2.0 to 2.0 by 0.1.
			srToneCurveEditorShadowMonochromeMax.slNum = 20;
			srToneCurveEditorShadowMonochromeMax.slDen = 10;
			srToneCurveEditorShadowMonochromeMin.slNum = -20;
			srToneCurveEditorShadowMonochromeMin.slDen = 10;
			srToneCurveEditorShadowMonochromeStep.slNum = 1;
			srToneCurveEditorShadowMonochromeStep.slDen = 10;


            usToneCurveEditorRangeSlider2ndMax = 255;
            usToneCurveEditorRangeSlider2ndMin = 0;
            usToneCurveEditorRangeSlider3rdMax = 255;
            usToneCurveEditorRangeSlider3rdMin = 0;
            usToneCurveEditorRangeSlider4thMax = 255;
            usToneCurveEditorRangeSlider4thMin = 0;
            usToneCurveEditorRangeSlider5thMax = 255;
            // The 5th slider starts at 15 instead of 0, so it covers 255 - 15 + 1 = 241 positions.
            // The 5th monochrome slider below does the same.
            usToneCurveEditorRangeSlider5thMin = 15;

            // The display zoom limits, like the preview zoom limits above, all default to 0.
            usZoomDisplayLeftMax = 0;
            usZoomDisplayLeftMin = 0;
            usZoomDisplayTopMax = 0;
            usZoomDisplayTopMin = 0;
            usZoomDisplayRightMax = 0;
            usZoomDisplayRightMin = 0;
            usZoomDisplayBottomMax = 0;
            usZoomDisplayBottomMin = 0;

			// 0x0000 to 0x8000, i.e. 0 to 32768.
			usInCameraToneControlMax = 0x8000;
			usInCameraToneControlMin = 0x0000;
            // The monochrome sliders repeat the color defaults: 0 to 255, with the 5th starting at
            // 15.
            usToneCurveEditorRangeSlider1stMonochromeMax = 255;
			usToneCurveEditorRangeSlider1stMonochromeMin = 0;	
            usToneCurveEditorRangeSlider2ndMonochromeMax = 255;
			usToneCurveEditorRangeSlider2ndMonochromeMin = 0;
			usToneCurveEditorRangeSlider3rdMonochromeMax = 255;
			usToneCurveEditorRangeSlider3rdMonochromeMin = 0;
			usToneCurveEditorRangeSlider4thMonochromeMax = 255;
			usToneCurveEditorRangeSlider4thMonochromeMin = 0;
			usToneCurveEditorRangeSlider5thMonochromeMax = 255;
			usToneCurveEditorRangeSlider5thMonochromeMin = 15;
			// The effect sliders run -50/10 to 50/10 with a step of 10/10. That is -5.0 to 5.0 by
			// 1.0, giving (5.0 - (-5.0)) / 1.0 + 1 = 11 positions.
			srColorModeEffectSliderMax.slNum = 50;
			srColorModeEffectSliderMax.slDen = 10;
			srColorModeEffectSliderMin.slNum = -50;
			srColorModeEffectSliderMin.slDen = 10;
			srColorModeEffectSliderStep.slNum = 10;
			srColorModeEffectSliderStep.slDen = 10;
			srMonochromeToneEffectSliderMax.slNum = 50;
			srMonochromeToneEffectSliderMax.slDen = 10;
			srMonochromeToneEffectSliderMin.slNum = -50;
			srMonochromeToneEffectSliderMin.slDen = 10;
			srMonochromeToneEffectSliderStep.slNum = 10;
			srMonochromeToneEffectSliderStep.slDen = 10;

			// All zero over 10, so the aberration control range is the single value 0 with a zero
			// step.
			srColorAberrationControlMax.slNum = 0;
			srColorAberrationControlMax.slDen = 10;
			srColorAberrationControlMin.slNum = 0;
			srColorAberrationControlMin.slDen = 10;
			srColorAberrationControlStep.slNum = 0;
			srColorAberrationControlStep.slDen = 10;

			bVignettingProfileSwitchColor = true;
			// Manual vignetting radius runs 0.0 to 1.0 (11 positions), and amount runs -1.0 to 1.0
			// (21 positions), both by 0.1. The monochrome triples below match.
			srVignettingManualRadiusColorMax.slNum = 10;
			srVignettingManualRadiusColorMax.slDen = 10;
			srVignettingManualRadiusColorMin.slNum = 0;
			srVignettingManualRadiusColorMin.slDen = 10;
			srVignettingManualRadiusColorStep.slNum = 1;
			srVignettingManualRadiusColorStep.slDen = 10;
			srVignettingManualAmountColorMax.slNum = 10;
			srVignettingManualAmountColorMax.slDen = 10;
			srVignettingManualAmountColorMin.slNum = -10;
			srVignettingManualAmountColorMin.slDen = 10;
			srVignettingManualAmountColorStep.slNum = 1;
			srVignettingManualAmountColorStep.slDen = 10;
			bVignettingProfileSwitchMonochrome = true;
			srVignettingManualRadiusMonochromeMax.slNum = 10;
			srVignettingManualRadiusMonochromeMax.slDen = 10;
			srVignettingManualRadiusMonochromeMin.slNum = 0;
			srVignettingManualRadiusMonochromeMin.slDen = 10;
			srVignettingManualRadiusMonochromeStep.slNum = 1;
			srVignettingManualRadiusMonochromeStep.slDen = 10;
			srVignettingManualAmountMonochromeMax.slNum = 10;
			srVignettingManualAmountMonochromeMax.slDen = 10;
			srVignettingManualAmountMonochromeMin.slNum = -10;
			srVignettingManualAmountMonochromeMin.slDen = 10;
			srVignettingManualAmountMonochromeStep.slNum = 1;
			srVignettingManualAmountMonochromeStep.slDen = 10;
			bDistortionProfileSwitchColor = true;
			// Distortion profile control runs 0/10 to 20/10 by 1/10, so 0.0 to 2.0 with 21
			// positions, in both spaces.
			srDistortionProfileControlColorMax.slNum = 20;
			srDistortionProfileControlColorMax.slDen = 10;
			srDistortionProfileControlColorMin.slNum = 0;
			srDistortionProfileControlColorMin.slDen = 10;
			srDistortionProfileControlColorStep.slNum = 1;
			srDistortionProfileControlColorStep.slDen = 10;
			bDistortionProfileSwitchMonochrome = true;
			srDistortionProfileControlMonochromeMax.slNum = 20;
			srDistortionProfileControlMonochromeMax.slDen = 10;
			srDistortionProfileControlMonochromeMin.slNum = 0;
			srDistortionProfileControlMonochromeMin.slDen = 10;
			srDistortionProfileControlMonochromeStep.slNum = 1;
			srDistortionProfileControlMonochromeStep.slDen = 10;
			bDiffractionSwitchColor = true;
			bDiffractionSwitchMonochrome = true;
            // Both spline values default to 255, and both control-point flags to true.
            usToneCurveEditorStringColor = 255;
            bToneCurveEditorPointsColor = true;
            usToneurveEditorStringMonochrome = 255;
            bToneCurveEditorPointsMonochrome = true;
			bDistortionAllowedOFF = true;
			bColorAberrationAllowedOFF = true;
			bDistCorrectionEffect = true;
			bCACorrectionEffect = true;
			bVignettingCorrectionEffect = true;
			bMakerNoteData = true;
			// The MakerNote and RawIFD offset ranges both cover the whole uint span, 0x00000000 to
			// 0xffffffff.
			uiMakerNoteOffsetMax = 0xffffffff;
			uiMakerNoteOffsetMin = 0x00000000;
			bRawIFDData = true;
			uiRawIFDOffsetMax = 0xffffffff;
			uiRawIFDOffsetMin = 0x00000000;
			bToneCurveEditorHistogramMonochrome = true;
			// Writes the backing field directly rather than through usColorModeDuoTonePreset. Both
			// do the same, since the setter has no logic. 0x03ff sets bits 0 to 9.
			m_usColorModeDuoTonePreset = 0x03ff;

			// Debug flags start false, and the debug triples 52 to 59 start at zero over 10. Copy
			// transfers none of these.
			bDebug49 = false;
			bDebug50 = false;
			bDebug51 = false;
			srDebug52Max.slNum = 0;
			srDebug52Max.slDen = 10;
			srDebug52Min.slNum = 0;
			srDebug52Min.slDen = 10;
			srDebug52Step.slNum = 0;
			srDebug52Step.slDen = 10;
			srDebug53Max.slNum = 0;
			srDebug53Max.slDen = 10;
			srDebug53Min.slNum = 0;
			srDebug53Min.slDen = 10;
			srDebug53Step.slNum = 0;
			srDebug53Step.slDen = 10;
			srDebug54Max.slNum = 0;
			srDebug54Max.slDen = 10;
			srDebug54Min.slNum = 0;
			srDebug54Min.slDen = 10;
			srDebug54Step.slNum = 0;
			srDebug54Step.slDen = 10;
			srDebug55Max.slNum = 0;
			srDebug55Max.slDen = 10;
			srDebug55Min.slNum = 0;
			srDebug55Min.slDen = 10;
			srDebug55Step.slNum = 0;
			srDebug55Step.slDen = 10;
			srDebug56Max.slNum = 0;
			srDebug56Max.slDen = 10;
			srDebug56Min.slNum = 0;
			srDebug56Min.slDen = 10;
			srDebug56Step.slNum = 0;
			srDebug56Step.slDen = 10;
			srDebug57Max.slNum = 0;
			srDebug57Max.slDen = 10;
			srDebug57Min.slNum = 0;
			srDebug57Min.slDen = 10;
			srDebug57Step.slNum = 0;
			srDebug57Step.slDen = 10;
			srDebug58Max.slNum = 0;
			srDebug58Max.slDen = 10;
			srDebug58Min.slNum = 0;
			srDebug58Min.slDen = 10;
			srDebug58Step.slNum = 0;
			srDebug58Step.slDen = 10;
			srDebug59Max.slNum = 0;
			srDebug59Max.slDen = 10;
			srDebug59Min.slNum = 0;
			srDebug59Min.slDen = 10;
			srDebug59Step.slNum = 0;
			srDebug59Step.slDen = 10;
			// All remaining Debug limits start at zero, which makes each Max equal its Min.
			usDebug60Max = 0x0000;
			usDebug60Min = 0x0000;
			usDebug61Max = 0x0000;
			usDebug61Min = 0x0000;
			usDebug62Max = 0x0000;
			usDebug62Min = 0x0000;
			usDebug63Max = 0x0000;
			usDebug63Min = 0x0000;
			usDebug64Max = 0x0000;
			usDebug64Min = 0x0000;
			usDebug65Max = 0x0000;
			usDebug65Min = 0x0000;
			usDebug66Max = 0x0000;
			usDebug66Min = 0x0000;
			usDebug67Max = 0x0000;
			usDebug67Min = 0x0000;
			usDebug68 = 0x0000;
			bDebug69 = false;					
			bDebug70 = false;					
			uiDebug71Max = 0x00000000;			
			uiDebug71Min = 0x00000000;			
			uiDebug72Max = 0x00000000;			
			uiDebug72Min = 0x00000000;			
		}
		/// <summary>
		/// Terminate function
		/// </summary>
		~ClassDllCapabilityData()
		{
			// Release only unmanaged resources.
			Dispose(false);
		}
        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        /// <remarks>
        /// Dispose, in this case, calls the private overloaded method <see cref="Dispose(bool)"/> 
        /// where the Boolean disposing parameter is set to <c>true</c>.
        /// </remarks>
        /// <example>
        /// This sample shows how to call the <see cref="Dispose"/> method.
        /// <code>
        /// myInstance.Dispose();
        /// </code>	
        /// </example>
        public void Dispose()
        {
            // Suppresses finalization before the cleanup call, so the finalizer will not run
            // Dispose(false) later for this instance. Calling Dispose again is harmless. The
            // object held in hdlDortanexDll is not released here.
            GC.SuppressFinalize(this);
            // The first call flips the disposed flag. Any later call returns early, including a
            // finalizer call that was not suppressed.
            Dispose(true);
        }
		/// <summary>
		/// Detail of the release 
		/// </summary>
		/// <param name="disposing">If this is a true value, release and manage the resources used.</param>
		/// <example>
		/// This sample shows how to call the <see cref="Dispose(bool)"/> method.
		/// <code>
		/// Dispose(true);
		/// </code>
        /// </example>
		private void Dispose(bool disposing)
		{
			// Guards against repeated disposal. Once the flag is set, every later call, from
			// Dispose() or from the finalizer, returns without doing anything.
			if(this.disposed)
			{
				// If it is done already, it ends it.
				return;
			}			
			// The flag is the only state this changes. No managed or unmanaged resource is
			// released, and the class's other members keep working afterwards.
			this.disposed = true;
		}
	}
}
