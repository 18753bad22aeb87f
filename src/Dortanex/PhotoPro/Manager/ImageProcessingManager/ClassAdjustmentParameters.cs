/*
 * Holds a large set of image adjustment values, such as exposure, tone, colour, noise, lens
 * corrections, trimming, zoom and capture data. These are stored as rationals, enums, integers and
 * unmanaged pointers, together with six 32-bit presence words that mark which of 192 numbered
 * items are set. Values move between instances in several ways: clone and copy transfer a long
 * fixed list of members; copy_WithoutFieldPresent does the same but keeps the destination's live
 * presence words; copyAutoParam and SyncAuto transfer fixed subsets; and Synthesize transfers only
 * the items whose presence bit is set in the source, then ORs the presence words together.
 * initAutoParam puts a subset back to the values a new instance starts with. Pointer members are
 * copied as addresses, so several instances can refer to one unmanaged block. initToneCurvePoints
 * allocates the four tone-curve buffers while they are still zero, and Dispose clears ten pointer
 * fields back to IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Instances are mutable holders with a public setter on every member except usNumberOfFields,
    /// and no setter checks ranges, so any ushort, enum value or rational a caller assigns is
    /// stored unchanged. Members fall into three kinds that the transfer methods treat differently:
    /// plain values, structs (SRATIONAL, RATIONAL, RECT) that are copied whole on assignment, and
    /// IntPtr addresses whose assignment copies only the address, never the memory behind it.
    /// </summary>
    public class ClassAdjustmentParameters : IDisposable
    {
        #region "メンバ定義"
        #region "Member"
        /// <summary>
        /// Fixed number of presence bits: six uint words of 32 bits each give 6 × 32 = 192.
        /// Synthesize loops over exactly this many item numbers, 0 through 191, and splits them
        /// into six ranges of 32. Raising this count would also need a seventh word and a seventh
        /// range branch there, because item 192 would have no bit to test.
        /// </summary>
        private const ushort m_usNumberOfFields = 192;
        #endregion

        /// <summary>
        /// Kept apart from the constant count. clone and copy carry it across unchanged, and no
        /// other method in this class reads or changes it.
        /// </summary>
        private ushort m_usNumberOfFieldsInner;

        #region "Flag"
        /// <summary>
        /// Live presence words: bit b of word w stands for item number w × 32 + b, so item 37 is
        /// bit 5 of ulFieldPresents1 and item 191 is bit 31 of ulFieldPresents5. Synthesize reads
        /// the source's bits to decide which members to take, then ORs these words together.
        /// copy_WithoutFieldPresent is the one transfer that keeps the destination's own live
        /// words.
        /// </summary>
        private uint m_ulFieldPresents0;
        private uint m_ulFieldPresents1;
        private uint m_ulFieldPresents2;
        private uint m_ulFieldPresents3;
        private uint m_ulFieldPresents4;
        private uint m_ulFieldPresents5;
        #endregion

        #region "General"
        /// <summary>
        /// Width and height are ushort, so each tops out at 65535. Synthesize takes them from the
        /// source under the ImageWidth and ImageHeight items, and clone and copy carry them, while
        /// copyAutoParam and SyncAuto leave them alone.
        /// </summary>
        private ushort m_usWidth;
        private ushort m_usHeight;
        /// <summary>
        /// Starts at ERotate.NORMAL. Only clone, copy and Synthesize (ImageRotate item) change it
        /// from another instance.
        /// </summary>
        private ERotate m_eRotate = ERotate.NORMAL;
        private ESensorModel m_eSensorModel;
        /// <summary>
        /// This initializer runs before the constructor body, which then overwrites it with EV_3_0.
        /// A freshly built instance therefore reports EV_3_0, not EV_1_62, until a caller or a
        /// transfer sets another value.
        /// </summary>
        private EProcessVersion m_eProcessVersion = EProcessVersion.EV_1_62;
        /// <summary>
        /// Holds an unmanaged address. Every transfer that names this member copies the IntPtr
        /// value only, so source and destination then refer to the same block, and Dispose sets the
        /// field back to IntPtr.Zero.
        /// </summary>
        private IntPtr m_pCamfileData;
        /// <summary>
        /// Ends up as 400 in every new instance because the constructor assigns it. Synthesize
        /// takes the source's value under the IsoSpeedSetting item, and clone and copy carry it.
        /// </summary>
        private uint m_ulIsoSpeed;
        /// <summary>
        /// Carried by clone and copy, and by Synthesize under the FlashOn item. copyAutoParam and
        /// SyncAuto do not touch it.
        /// </summary>
        private Boolean m_bFlash;
        /// <summary>
        /// An address like m_pCamfileData. It is shared by clone, copy and Synthesize
        /// (pLensProfileData item) and cleared to zero by Dispose.
        /// </summary>
        private IntPtr m_pLensProfileData;
        /// <summary>
        /// No initializer, so it starts at the enum's zero value. Synthesize copies it when the
        /// ExposureCorrection item bit is set in the source.
        /// </summary>
        private EProcessMode m_eProcessMode;
        #endregion

        #region "Profile Color"
        /// <summary>
        /// Red, green and blue adjust values start at 0x8000 (32768, half of 65536). initAutoParam
        /// puts all three back to this starting value by reading them from a freshly built
        /// instance, so changing these initializers also changes what initAutoParam restores.
        /// </summary>
        private ushort m_usColorAdjustRed = 0x8000;
        private ushort m_usColorAdjustGreen = 0x8000;
        private ushort m_usColorAdjustBlue = 0x8000;
        /// <summary>
        /// Starts at DAYLIGHT. Every transfer method carries it, but initAutoParam does not reset
        /// it, so it survives a reset of the automatic values.
        /// </summary>
        private EWhiteBalancePreset m_eWhiteBalancePreset = EWhiteBalancePreset.DAYLIGHT;
        private EColorMode m_eColorMode = EColorMode.STANDARD;
        /// <summary>
        /// No initializer, so it starts at the enum's zero value. initAutoParam restores that same
        /// zero value from its temporary instance.
        /// </summary>
        private EColorAberrationSwitch m_eColorAberrationSwitch;
        private EFringeCorrectionSwitch m_eDefringeSwitch;
        /// <summary>
        /// Signed 16-bit hue values, both starting at 33. SyncAuto, copyAutoParam, clone and copy
        /// carry them, and Synthesize takes each under the DefringeGreenRangeHue or
        /// DefringeMagentaRangeHue item itself, not the item after it.
        /// </summary>
        private short m_ssDefringeGreenHue = 33;
        private short m_ssDefringeMagentaHue = 33;
        /// <summary>
        /// Mixing values start at 0x2A3D, 0x2A3D and 0x2B86. initAutoParam restores these three
        /// values from a new instance, so the initializers here are the reset targets.
        /// </summary>
        private ushort m_usColorMixingRed = 0x2A3D;
        private ushort m_usColorMixingGreen = 0x2A3D;
        private ushort m_usColorMixingBlue = 0x2B86;
        /// <summary>
        /// Both switches start false, and initAutoParam returns them to false. Synthesize takes
        /// them under FilmGrainSwitch and VignettingEffectSwitch.
        /// </summary>
        private Boolean m_bFilmGrainSwitch = false;
        private Boolean m_bVignettingEffectSwitch = false;
        #endregion

        #region "Profile Monochrome"
        /// <summary>
        /// Monochrome tone values start at 0x8000 like the colour adjust values, but initAutoParam
        /// does not reset these. SyncAuto, copyAutoParam, clone, copy and Synthesize
        /// (MonochromeTone, +1, +2) carry them.
        /// </summary>
        private ushort m_usMonochromeToneRed = 0x8000;
        private ushort m_usMonochromeToneGreen = 0x8000;
        private ushort m_usMonochromeToneBlue = 0x8000;
        #endregion

        #region "Profile Size Color Space"
        /// <summary>
        /// Starts at STANDARD size and sRGB. Only clone, copy and Synthesize
        /// (ImageSizeStandardProfile and ColorSpaceStandardProfile items) transfer them.
        /// </summary>
        private E_IMAGE_SIZE m_eImageSize = E_IMAGE_SIZE.STANDARD;
        private E_COLOR_SPACE m_eColorSpace = E_COLOR_SPACE.sRGB;
        #endregion

        #region "Profile Size Other"
        /// <summary>
        /// Explicitly zero, which is also the default for an IntPtr field. Dispose returns it to
        /// zero, and Synthesize shares the source's address under UniqueIDStandardProfile.
        /// </summary>
        private IntPtr m_pImageUniqueID = IntPtr.Zero;
        private E_IMAGE_DATA m_eImageData = E_IMAGE_DATA.STANDARD;
        /// <summary>
        /// Synthesize takes this under the WindowIduniqueID item. clone and copy carry it too.
        /// </summary>
        private ushort m_usWindowID;
        /// <summary>
        /// Trimming storage. The properties usTrimmingRight and usTrimmingBottom read and write
        /// m_usTrimmingWidth and m_usTrimmingHeight, so both naming schemes reach the same two
        /// fields. All four values start at 0, and SyncAuto, copyAutoParam, clone and copy carry
        /// all four together with eAspectRatio.
        /// </summary>
        private ushort m_usTrimmingLeft;
        private ushort m_usTrimmingTop;
        private ushort m_usTrimmingWidth;
        private ushort m_usTrimmingHeight;
        /// <summary>
        /// Starts at SENSOR_RATIO. Synthesize can set it from five different items: AspectRatio
        /// itself and each of the four trimming items.
        /// </summary>
        private E_ASPECT_RATIO_SETTING m_eAspectRatio = E_ASPECT_RATIO_SETTING.SENSOR_RATIO;
        private Boolean m_bColorHPCorrectionSwitch;
        private Boolean m_bMonochromeHPCorrectionSwitch;
        /// <summary>
        /// Carried only by clone, copy and Synthesize (Bracket and Burst items).
        /// </summary>
        private ushort m_usBracket;
        private ushort m_usBurst;
        /// <summary>
        /// These two are kept apart from eWhiteBalancePreset and eColorMode, with the same starting
        /// values. Synthesize takes them under the WhiteBalanceShootingCondition and
        /// ColorModeShootingCondition items, while SyncAuto and copyAutoParam leave them alone.
        /// </summary>
        private EWhiteBalancePreset m_eWB_Desc = EWhiteBalancePreset.DAYLIGHT;
        private EColorMode m_eCM_Desc = EColorMode.STANDARD;
        /// <summary>
        /// Starts at AF_S. Synthesize copies it when the BinningMode item bit is set in the source.
        /// </summary>
        private E_FOCUS_MODE m_eFocus = E_FOCUS_MODE.AF_S;
        /// <summary>
        /// Starts at OFF. clone, copy and Synthesize (BinningSetting item) assign this field
        /// directly instead of going through the eBinningSetting property, and both paths reach the
        /// same storage.
        /// </summary>
        private EBinningSettingParameters m_eBinningSetting = EBinningSettingParameters.OFF;
        /// <summary>
        /// Carried by every transfer method, including SyncAuto and copyAutoParam. Synthesize takes
        /// it under GCRemovalColor.
        /// </summary>
        private ushort m_usGCRemovalColor;
        /// <summary>
        /// These three are carried only by clone, copy and Synthesize (DCCroppingRaw,
        /// PreviewRawWidth and PreviewRawHeight items).
        /// </summary>
        private ushort m_usDCCroppingRaw;
        private ushort m_usPreviewRawWidth;
        private ushort m_usPreviewRawHeight;
        /// <summary>
        /// Starts at NORMAL. Carried by clone, copy, copyAutoParam and Synthesize
        /// (MonochromeTonePreset), but not by SyncAuto.
        /// </summary>
        private enMonochromeTorningPreset m_eMonochromeTonePreset = enMonochromeTorningPreset.NORMAL;
        /// <summary>
        /// SyncAuto, copyAutoParam, clone and copy carry this flag, and Synthesize carries it under
        /// GPUProcessSwitch.
        /// </summary>
        private Boolean m_bGPUProcessing;
        /// <summary>
        /// [利用したGPUカード固有番号]
        /// </summary>
        private IntPtr m_stSavedGPUCard;
        /// <summary>
        /// Address cleared by Dispose. It is shared by clone, copy and Synthesize
        /// (PreliminaryFileName item).
        /// </summary>
        private IntPtr m_pPreliminaryFilename;
        /// <summary>
        /// Colour histogram buffer address. When it is zero, initToneCurvePoints gives it a fresh
        /// 128-byte block from AllocCoTaskMem. clone, copy and Synthesize
        /// (ToneCurveEditorHistogramColor) share it, copyAutoParam does not, and Dispose sets it
        /// back to zero.
        /// </summary>
        private IntPtr m_pToneCurveEditorHistogram;
        /// <summary>
        /// Zoom rectangle edges all start at 0. Only clone, copy and Synthesize (ZoomLeft, ZoomTop,
        /// ZoomRight, ZoomBottom) transfer them.
        /// </summary>
        private ushort m_usZoomLeft;
        private ushort m_usZoomTop;
        private ushort m_usZoomRight;
        private ushort m_usZoomBottom;
        /// <summary>
        /// Five slider positions for the colour tone curve, starting at 0, 64, 128, 192 and 255,
        /// which are steps of 64 with the last one at 255. The setters check neither ascending
        /// order nor the 0–255 span. Synthesize takes the first one under the AutoProcess item and
        /// the rest under ZoomDisplayLeft + 8 through + 11.
        /// </summary>
        private ushort m_usToneCurveEditorRangeSlider1st = 0;
        private ushort m_usToneCurveEditorRangeSlider2nd = 64;
        private ushort m_usToneCurveEditorRangeSlider3rd = 128;
        private ushort m_usToneCurveEditorRangeSlider4th = 192;
        private ushort m_usToneCurveEditorRangeSlider5th = 255;
        /// <summary>
        /// Synthesize copies this flag when the AutoProcessCutPoint item bit is set. SyncAuto,
        /// clone and copy carry it, but copyAutoParam does not.
        /// </summary>
        private Boolean m_bAutoProcess;
        /// <summary>
        /// Synthesize takes the colour switch under the HighlightClipping item and the monochrome
        /// switch under the BlackClipping item.
        /// </summary>
        private Boolean m_bShadingCorrectionSwitchColor;
        private Boolean m_bShadingCorrectionSwitchMonochrome;
        #endregion

        #region "Display Size"
        /// <summary>
        /// Display zoom edges start at 0. Synthesize takes them under ZoomDisplayLeft + 12 through
        /// + 15, and clone and copy carry them.
        /// </summary>
        private ushort m_usZoomDisplayLeft;
        private ushort m_usZoomDisplayTop;
        private ushort m_usZoomDisplayRight;
        private ushort m_usZoomDisplayBottom;
        /// <summary>
        /// Carried by SyncAuto, clone, copy and Synthesize (ZoomDisplayLeft + 16), but not by
        /// copyAutoParam.
        /// </summary>
        private ushort m_usInCameraToneControl;
        /// <summary>
        /// Monochrome slider positions with the same 0, 64, 128, 192, 255 defaults and the same
        /// lack of order checks as the colour set. Synthesize takes them under ZoomDisplayLeft + 19
        /// through + 23.
        /// </summary>
        private ushort m_usToneCurveEditorRangeSlider1stMonochrome = 0;
        private ushort m_usToneCurveEditorRangeSlider2ndMonochrome = 64;
        private ushort m_usToneCurveEditorRangeSlider3rdMonochrome = 128;
        private ushort m_usToneCurveEditorRangeSlider4thMonochrome = 192;
        private ushort m_usToneCurveEditorRangeSlider5thMonochrome = 255;
        #endregion

        #region "Profile"
        /// <summary>
        /// Lens profile switches all start false. In Synthesize they sit at ZoomDisplayLeft offsets
        /// +27 and +30 (vignetting), +33 and +35 (distortion), and +37 and +38 (diffraction).
        /// </summary>
        private Boolean m_bVignettingProfileSwitchColor;
        private Boolean m_bVignettingProfileSwitchMonochrome;
        private Boolean m_bDistortionProfileSwitchColor;
        private Boolean m_bDistortionProfileSwitchMonochrome;
        private Boolean m_bDiffractionSwitchColor;
        private Boolean m_bDiffractionSwitchMonochrome;
        /// <summary>
        /// Backing field for the property eToneCurveEditorStringColor. The monochrome twin below is
        /// exposed under the field's own spelling, eToneurveEditorStringMonochrome.
        /// </summary>
        private enTornCurveEditorPreset m_eToneurveEditorStringColor;
        /// <summary>
        /// Colour point buffer address. When zero, initToneCurvePoints fills it with a 512-byte
        /// AllocHGlobal block of zeros. Transfers share the address, and Dispose resets it to zero.
        /// </summary>
        private IntPtr m_pToneCurveEditorPointsColor; 
        private enTornCurveEditorPreset m_eToneurveEditorStringMonochrome;
        private IntPtr m_pToneCurveEditorPointsMonochrome; 
        /// <summary>
        /// These five flags start false. Synthesize takes them under ZoomDisplayLeft + 43 through +
        /// 47, and clone and copy carry them.
        /// </summary>
        private Boolean m_bDistortionAllowedOFF;
        private Boolean m_bColorAberrationAllowedOFF;
        private Boolean m_bDistCorrectionEffect;
        private Boolean m_bCACorrectionEffect;
        private Boolean m_bVignettingCorrectionEffect;
        /// <summary>
        /// Two address/offset pairs. Synthesize takes them under ZoomDisplayLeft + 49 to + 52, and
        /// copyAutoParam assigns these fields directly rather than through their properties.
        /// Dispose zeroes the two addresses but leaves the offsets as they are.
        /// </summary>
        private IntPtr m_pMakerNoteData;
        private uint m_uiMakerNoteOffset;
        private IntPtr m_pRawIFDData;
        private uint m_uiRawIFDOffset;
        /// <summary>
        /// Monochrome histogram buffer, allocated like the colour one by initToneCurvePoints.
        /// Synthesize shares it under ZoomDisplayLeft + 53.
        /// </summary>
        private IntPtr m_pToneCurveEditorHistogramMonochrome;
        /// <summary>
        /// Carried by SyncAuto, copyAutoParam, clone, copy and Synthesize (duoTonePreset item).
        /// </summary>
        private EColorModeDuoTone m_eDuoTonePreset;
        /// <summary>
        /// The debug members from bDebug49 through uiDebug72 are not assigned by clone, copy,
        /// copyAutoParam, SyncAuto or Synthesize. A clone therefore starts them at their zero
        /// defaults, and other instances keep their own values.
        /// </summary>
        private Boolean m_bDebug49;
        private Boolean m_bDebug50;
        private Boolean m_bDebug51;
        private ushort m_usDebug60;
        private ushort m_usDebug61;
        private ushort m_usDebug62;
        private ushort m_usDebug63;
        private ushort m_usDebug64;
        private ushort m_usDebug65;
        private ushort m_usDebug66;
        private ushort m_usDebug67;
        private enDeug68 m_eDebug68;
        private IntPtr m_pDebug69;
        private IntPtr m_pDebug70;
        private uint m_uiDebug71;
        private uint m_uiDebug72;
        /// <summary>
        /// Carried by clone and copy only. No case in Synthesize's switch assigns it.
        /// </summary>
        private uint m_uiDevelopingDesignation;
        #endregion

        #region "back up"
        /// <summary>
        /// Backup count and presence words. Every transfer that copies the live presence words also
        /// copies these, and copy_WithoutFieldPresent overwrites them even though it keeps the live
        /// words. Synthesize ORs them like the live words, so it never clears an Org bit.
        /// </summary>
        private ushort m_usNumberOfFieldsOrg;
        #region "Flag"
        private uint m_ulFieldPresents0Org;
        private uint m_ulFieldPresents1Org;
        private uint m_ulFieldPresents2Org;
        private uint m_ulFieldPresents3Org;
        private uint m_ulFieldPresents4Org;
        private uint m_ulFieldPresents5Org;
        #endregion
        #endregion

        #region "Rational"
        /// <summary>
        /// These two have no initializer. srFlashExposure therefore starts as 0/0, unlike the
        /// initialized rationals whose denominators are at least 1, and every edge of
        /// rcLoupeLockImagePixel starts at 0. Synthesize takes srFlashExposure under
        /// FlashExposureStandardProfile. Only clone and copy carry the rectangle.
        /// </summary>
        public SRATIONAL srFlashExposure;
        public RECT rcLoupeLockImagePixel;
        /// <summary>
        /// Unsigned capture rationals start at 0/1. clone, copy and Synthesize (FocalLength,
        /// FNumber, ShutterSpeed, ObjectDistance) carry them, while copyAutoParam and SyncAuto do
        /// not.
        /// </summary>
        public RATIONAL urFocalLength = new RATIONAL() { ulNum = 0, ulDen = 1 };
        public RATIONAL urFNumber = new RATIONAL() { ulNum = 0, ulDen = 1 };
        public RATIONAL urShutterSpeed = new RATIONAL() { ulNum = 0, ulDen = 1 };
        public RATIONAL urObjectDistance = new RATIONAL() { ulNum = 0, ulDen = 1 };
        /// <summary>
        /// Starts at 0/1 while the adjustment rationals below start at 0/10. The two fractions are
        /// equal in value but not in fields, so code comparing slNum and slDen separately will see
        /// them as different.
        /// </summary>
        public SRATIONAL srExposureCamera = new SRATIONAL() { slNum = 0, slDen = 1 };
        /// <summary>
        /// Exposure, contrast, shadow, highlight, saturation, sharpness and fill-light rationals
        /// start at 0/10. Synthesize takes each under the item of the same subject, and
        /// copyAutoParam, clone and copy carry them, but SyncAuto does not.
        /// </summary>
        public SRATIONAL srExposureColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srContrastColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srShadowColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srHighlightColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srSaturationColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srSharpnessColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srX3FillLightColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srExposureMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srContrastMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srShadowMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srHighlightMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srSharpnessMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srX3FillLightMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Starts at 10/10, which equals 1. initAutoParam restores this value from its temporary
        /// instance.
        /// </summary>
        public SRATIONAL srHighlightCorrection = new SRATIONAL() { slNum = 10, slDen = 10 };
        /// <summary>
        /// Noise rationals start at 2/4, kept unreduced because nothing here simplifies fractions.
        /// initAutoParam restores only the two banding values. SyncAuto carries chroma and banding
        /// noise but not luminance noise.
        /// </summary>
        public SRATIONAL srChromaNoiseColor = new SRATIONAL() { slNum = 2, slDen = 4 };
        public SRATIONAL srLumaNoiseColor = new SRATIONAL() { slNum = 2, slDen = 4 };
        public SRATIONAL srBandingNoiseColor = new SRATIONAL() { slNum = 2, slDen = 4 };
        public SRATIONAL srLumaNoiseMonochrome = new SRATIONAL() { slNum = 2, slDen = 4 };
        public SRATIONAL srBandingNoiseMonochrome = new SRATIONAL() { slNum = 2, slDen = 4 };
        /// <summary>
        /// Starts at 10/10. The red and blue aberration values start at 0/10, and initAutoParam
        /// restores all three.
        /// </summary>
        public SRATIONAL srColorAberrationProfile = new SRATIONAL() { slNum = 10, slDen = 10 };
        public SRATIONAL srColorAberrationRed = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srColorAberrationBlue = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Defringe range and fuzziness start at 5/10. copyAutoParam carries the ranges but not the
        /// fuzziness values. Synthesize takes each range under the item one past its hue item.
        /// </summary>
        public SRATIONAL srDefringeGreenRange = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srDefringeGreenFuzziness = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srDefringeMagentaRange = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srDefringeMagentaFuzziness = new SRATIONAL() { slNum = 5, slDen = 10 };
        /// <summary>
        /// Film grain and vignetting effect rationals start at 5/10, that is 0.5. initAutoParam
        /// restores all four of them.
        /// </summary>
        public SRATIONAL srFilmGrainSize = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srFilmGrainRoughness = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srVignettingEffectMidpoint = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srVignettingEffectAmount = new SRATIONAL() { slNum = 5, slDen = 10 };
        /// <summary>
        /// Starts at 5000/1. Synthesize takes it under the WindowIDDCTemperature item, and every
        /// other transfer method carries it too.
        /// </summary>
        public SRATIONAL srWhiteBalanceTemperature = new SRATIONAL() { slNum = 5000, slDen = 1 };
        /// <summary>
        /// Correction levels start at 5/10. They travel with their switches in SyncAuto,
        /// copyAutoParam, clone, copy and Synthesize (HPColorCorrectionLevelDisplay,
        /// HPMonochromeCorrectionLevelDisplay).
        /// </summary>
        public SRATIONAL srColorHPCorrectionLevel = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srMonochromeHPCorrectionLevel = new SRATIONAL() { slNum = 5, slDen = 10 };
        /// <summary>
        /// Start at 0/1. Synthesize takes them under expnetDisplay and exptimeDisplay, and clone
        /// and copy carry them.
        /// </summary>
        public SRATIONAL srExpnet = new SRATIONAL() { slNum = 0, slDen = 1 };
        public SRATIONAL srExptime = new SRATIONAL() { slNum = 0, slDen = 1 };
        /// <summary>
        /// Residual values start at 3/6. clone and copy assign each of them twice from the same
        /// source, which leaves the same result.
        /// </summary>
        public SRATIONAL srResidualColor = new SRATIONAL() { slNum = 3, slDen = 6 };
        public SRATIONAL srResidualMonochrome = new SRATIONAL() { slNum = 3, slDen = 6 };
        /// <summary>
        /// These two are carried by clone and copy only. No Synthesize case assigns them.
        /// </summary>
        public SRATIONAL srDebug3 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug4 = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Synthesize takes the display ratio under DisplayRatio, and clone and copy carry it.
        /// </summary>
        public SRATIONAL srDisplayRatio = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Tone curve rationals start at 0/10. The colour four map to the ShadowCurveEditor,
        /// DarkCurveEditor, LightCurveEditor and HighlightCurveEditor items. The monochrome
        /// highlight, light and dark ones have their own ToneCurveEditor…Monochrome items, and the
        /// monochrome shadow one is at ZoomDisplayLeft + 7.
        /// </summary>
        public SRATIONAL srShadowCurve = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDarkCurve = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srLightCurve = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srHighlightCurve = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srToneCurveEditorHighlightMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srToneCurveEditorLightMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srToneCurveEditorDarkMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Shading correction rationals sit at ZoomDisplayLeft + 3 through + 6 in Synthesize.
        /// copyAutoParam, clone and copy carry them.
        /// </summary>
        public SRATIONAL srShadingCorrectionRedColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srShadingCorrectionBlueColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srShadingCorrectionRedMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srShadingCorrectionBlueMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srToneCurveEditorShadowMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Effect sliders and the aberration control are at ZoomDisplayLeft + 24, + 25 and + 26 in
        /// Synthesize.
        /// </summary>
        public SRATIONAL srColorModeEffectSlider = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srMonochromeToneEffectSlider = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srColorAberrationControl = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Manual vignetting radius starts at 5/10 and amount at 0/10 for both colour and
        /// monochrome. Synthesize takes them under ZoomDisplayLeft + 28, + 29, + 31 and + 32.
        /// </summary>
        public SRATIONAL srVignettingManualRadiusColor = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srVignettingManualAmountColor = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srVignettingManualRadiusMonochrome = new SRATIONAL() { slNum = 5, slDen = 10 };
        public SRATIONAL srVignettingManualAmountMonochrome = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// Distortion controls start at 10/10, that is 1, and are at ZoomDisplayLeft + 34 and + 36
        /// in Synthesize.
        /// </summary>
        public SRATIONAL srDistortionProfileControlColor = new SRATIONAL() { slNum = 10, slDen = 10 };
        public SRATIONAL srDistortionProfileControlMonochrome = new SRATIONAL() { slNum = 10, slDen = 10 };
        /// <summary>
        /// Synthesize takes this under ZoomDisplayLeft + 48, and clone, copy carry it.
        /// </summary>
        public SRATIONAL srBrightnessValue = new SRATIONAL() { slNum = 0, slDen = 10 };
        /// <summary>
        /// No transfer method in this class assigns srDebug52 through srDebug59, so each instance
        /// keeps its own values or its 0/10 start.
        /// </summary>
        public SRATIONAL srDebug52 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug53 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug54 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug55 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug56 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug57 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug58 = new SRATIONAL() { slNum = 0, slDen = 10 };
        public SRATIONAL srDebug59 = new SRATIONAL() { slNum = 0, slDen = 10 };
        #endregion

        /// <summary>
        /// Set once by Dispose(bool) so that later Dispose or finalizer calls return at once
        /// without repeating the field resets.
        /// </summary>
        private bool disposed;
        #endregion


        #region "メンバ参照/更新"
        /// <summary>
        /// Read-only: returns the fixed count 192, the same number of items Synthesize loops over.
        /// </summary>
        public ushort usNumberOfFields
        {
            get { return m_usNumberOfFields; }
        }

        public ushort usNumberOfFieldsInner
        {
            get { return m_usNumberOfFieldsInner; }
            set { m_usNumberOfFieldsInner = value; }
        }

        #region "Flag"
        /// <summary>
        /// Presence bits for items 0–31.
        /// </summary>
        public uint ulFieldPresents0
        {
            get { return m_ulFieldPresents0; }
            set { m_ulFieldPresents0 = value; }
        }

        /// <summary>
        /// Presence bits for items 32–63.
        /// </summary>
        public uint ulFieldPresents1
        {
            get { return m_ulFieldPresents1; }
            set { m_ulFieldPresents1 = value; }
        }

        /// <summary>
        /// Presence bits for items 64–95.
        /// </summary>
        public uint ulFieldPresents2
        {
            get { return m_ulFieldPresents2; }
            set { m_ulFieldPresents2 = value; }
        }

        /// <summary>
        /// Presence bits for items 96–127.
        /// </summary>
        public uint ulFieldPresents3
        {
            get { return m_ulFieldPresents3; }
            set { m_ulFieldPresents3 = value; }
        }

        /// <summary>
        /// Presence bits for items 128–159.
        /// </summary>
        public uint ulFieldPresents4
        {
            get { return m_ulFieldPresents4; }
            set { m_ulFieldPresents4 = value; }
        }

        /// <summary>
        /// Presence bits for items 160–191.
        /// </summary>
        public uint ulFieldPresents5
        {
            get { return m_ulFieldPresents5; }
            set { m_ulFieldPresents5 = value; }
        }
        #endregion

        #region "General"
        public ushort usWidth
        {
            get { return m_usWidth; }
            set { m_usWidth = value; }
        }

        public ushort usHeight
        {
            get { return m_usHeight; }
            set { m_usHeight = value; }
        }

        public ERotate eRotate
        {
            get { return m_eRotate; }
            set { m_eRotate = value; }
        }

        public ESensorModel eSensorModel
        {
            get { return m_eSensorModel; }
            set { m_eSensorModel = value;}
        }

        public EProcessVersion eProcessVersion
        {
            get { return m_eProcessVersion; }
            set { m_eProcessVersion = value; }
        }

        /// <summary>
        /// Plain setter: the old address is replaced without any release, and the new one is stored
        /// as given.
        /// </summary>
        public IntPtr pCamfileData
        {
            get { return m_pCamfileData; }
            set { m_pCamfileData = value; }
        }

        public uint ulIsoSpeed
        {
            get { return m_ulIsoSpeed; }
            set { m_ulIsoSpeed = value; }
        }

        public Boolean bFlash
        {
            get { return m_bFlash; }
            set { m_bFlash = value; }
        }

        public IntPtr pLensProfileData
        {
            get { return m_pLensProfileData; }
            set { m_pLensProfileData = value; }
        }

        public EProcessMode eProcessMode
        {
            get { return m_eProcessMode; }
            set { m_eProcessMode = value; }
        }
        #endregion

        #region "Profile Color"
        public ushort usColorAdjustRed
        {
            get { return m_usColorAdjustRed; }
            set { m_usColorAdjustRed = value; }
        }
        public ushort usColorAdjustGreen
        {
            get { return m_usColorAdjustGreen; }
            set { m_usColorAdjustGreen = value;}
        }
        public ushort usColorAdjustBlue
        {
            get { return m_usColorAdjustBlue; }
            set { m_usColorAdjustBlue = value; }
        }
        public EWhiteBalancePreset eWhiteBalancePreset
        {
            get { return m_eWhiteBalancePreset; }
            set { m_eWhiteBalancePreset = value; }
        }
        public EColorMode eColorMode
        {
            get { return m_eColorMode; }
            set { m_eColorMode = value; }
        }
        public EColorAberrationSwitch eColorAberrationSwitch
        {
            get { return m_eColorAberrationSwitch; }
            set { m_eColorAberrationSwitch = value; }
        }
        public EFringeCorrectionSwitch eDefringeSwitch
        {
            get { return m_eDefringeSwitch; }
            set { m_eDefringeSwitch = value; }
        }
        public Int16 ssDefringeGreenHue
        {
            get { return m_ssDefringeGreenHue; }
            set { m_ssDefringeGreenHue = value; }
        }
        public Int16 ssDefringeMagentaHue
        {
            get { return m_ssDefringeMagentaHue; }
            set { m_ssDefringeMagentaHue = value; }
        }
        public ushort usColorMixingRed
        {
            get { return m_usColorMixingRed; }
            set { m_usColorMixingRed = value; }
        }
        public ushort usColorMixingGreen
        {
            get { return m_usColorMixingGreen; }
            set { m_usColorMixingGreen = value; }
        }
        public ushort usColorMixingBlue
        {
            get { return m_usColorMixingBlue; }
            set { m_usColorMixingBlue = value; }
        }
        public Boolean bFilmGrainSwitch
        {
            get { return m_bFilmGrainSwitch; }
            set { m_bFilmGrainSwitch = value; }
        }
        public Boolean bVignettingEffectSwitch
        {
            get { return m_bVignettingEffectSwitch; }
            set { m_bVignettingEffectSwitch = value; }
        }
        #endregion

        #region "Profile Monochrome"
        public ushort usMonochromeToneRed
        {
            get { return m_usMonochromeToneRed; }
            set { m_usMonochromeToneRed = value; }
        }
        public ushort usMonochromeToneGreen
        {
            get { return m_usMonochromeToneGreen; }
            set { m_usMonochromeToneGreen = value; }
        }
        public ushort usMonochromeToneBlue
        {
            get { return m_usMonochromeToneBlue; }
            set { m_usMonochromeToneBlue = value; }
        }
        #endregion

        #region "Profile Size Color Space"
        public E_IMAGE_SIZE eImageSize
        {
            get { return m_eImageSize; }
            set { m_eImageSize = value; }
        }
        public E_COLOR_SPACE eColorSpace
        {
            get { return m_eColorSpace; }
            set { m_eColorSpace = value; }
        }
        #endregion

        #region "Profile Size Other"
        public IntPtr pImageUniqueID
        {
            get { return m_pImageUniqueID; }
            set { m_pImageUniqueID = value; }
        }
        public E_IMAGE_DATA eImageData
        {
            get { return m_eImageData; }
            set { m_eImageData = value; }
        }
        public ushort usWindowID
        {
            get { return m_usWindowID; }
            set { m_usWindowID = value; }
        }
        public ushort usTrimmingLeft
        {
            get { return m_usTrimmingLeft; }
            set { m_usTrimmingLeft = value; }
        }

        public ushort usTrimmingTop
        {
            get { return m_usTrimmingTop; }
            set { m_usTrimmingTop = value; }
        }
        /// <summary>
        /// Reads and writes m_usTrimmingWidth. Synthesize sets it together with eAspectRatio when
        /// the TrimmingWidthDisplay bit is present.
        /// </summary>
        public ushort usTrimmingRight
        {
            get { return m_usTrimmingWidth; }
            set { m_usTrimmingWidth = value; }
        }
        /// <summary>
        /// Reads and writes m_usTrimmingHeight. Synthesize sets it together with eAspectRatio when
        /// the TrimmingHeightDisplay bit is present.
        /// </summary>
        public ushort usTrimmingBottom
        {
            get { return m_usTrimmingHeight; }
            set { m_usTrimmingHeight = value; }
        }
        public E_ASPECT_RATIO_SETTING eAspectRatio
        {
            get { return m_eAspectRatio; }
            set { m_eAspectRatio = value; }
        }
        public Boolean bColorHPCorrectionSwitch
        {
            get { return m_bColorHPCorrectionSwitch; }
            set { m_bColorHPCorrectionSwitch = value; }
        }
        public Boolean bMonochromeHPCorrectionSwitch
        {
            get { return m_bMonochromeHPCorrectionSwitch; }
            set { m_bMonochromeHPCorrectionSwitch = value; }
        }
        public ushort usBracket
        {
            get { return m_usBracket; }
            set { m_usBracket = value; }
        }
        public ushort usBurst
        {
            get { return m_usBurst; }
            set { m_usBurst = value; }
        }
        public EWhiteBalancePreset eWB_Desc
        {
            get { return m_eWB_Desc; }
            set { m_eWB_Desc = value; }
        }
        public EColorMode eCM_Desc
        {
            get { return m_eCM_Desc; }
            set { m_eCM_Desc = value; }
        }
        public E_FOCUS_MODE eFocus
        {
            get { return m_eFocus; }
            set { m_eFocus = value; }
        }
        /// <summary>
        /// Same storage that clone, copy and Synthesize reach through m_eBinningSetting directly.
        /// </summary>
        public EBinningSettingParameters eBinningSetting
        {
            get { return m_eBinningSetting; }
            set { m_eBinningSetting = value; }
        }
        public ushort usGCRemovalColor
        {
            get { return m_usGCRemovalColor; }
            set { m_usGCRemovalColor = value; }
        }
        public ushort usDCCroppingRaw
        {
            get { return m_usDCCroppingRaw; }
            set { m_usDCCroppingRaw = value; }
        }
        public ushort usPreviewRawWidth
        {
            get { return m_usPreviewRawWidth; }
            set { m_usPreviewRawWidth = value; }
        }
        public ushort usPreviewRawHeight
        {
            get { return m_usPreviewRawHeight; }
            set { m_usPreviewRawHeight = value; }
        }
        public enMonochromeTorningPreset eMonochromeTonePreset
        {
            get { return m_eMonochromeTonePreset; }
            set { m_eMonochromeTonePreset = value; }
        }
        public Boolean bGPUProcessing
        {
            get { return m_bGPUProcessing; }
            set { m_bGPUProcessing = value; }
        }
        /// <summary>
        /// Assigning here copies only an address, so two instances can end up sharing one block.
        /// </summary>
        public IntPtr stSavedGPUCard
        {
            get { return m_stSavedGPUCard; }
            set { m_stSavedGPUCard = value; }
        }
        public IntPtr pPreliminaryFilename
        {
            get { return m_pPreliminaryFilename; }
            set { m_pPreliminaryFilename = value; }
        }
        public IntPtr pToneCurveEditorHistogram
        {
            get { return m_pToneCurveEditorHistogram; }
            set { m_pToneCurveEditorHistogram = value; }
        }

        public ushort usZoomLeft
        {
            get { return m_usZoomLeft; }
            set { m_usZoomLeft = value; }
        }

        public ushort usZoomTop
        {
            get { return m_usZoomTop; }
            set { m_usZoomTop = value; }
        }

        public ushort usZoomRight
        {
            get { return m_usZoomRight; }
            set { m_usZoomRight = value; }
        }

        public ushort usZoomBottom
        {
            get { return m_usZoomBottom; }
            set { m_usZoomBottom = value; }
        }
        public ushort usToneCurveEditorRangeSlider1st
        {
            get { return m_usToneCurveEditorRangeSlider1st; }
            set { m_usToneCurveEditorRangeSlider1st = value; }
        }
        public Boolean bAutoProcess
        {
            get { return m_bAutoProcess; }
            set { m_bAutoProcess = value; }
        }
        public Boolean bShadingCorrectionSwitchColor
        {
            get { return m_bShadingCorrectionSwitchColor; }
            set { m_bShadingCorrectionSwitchColor = value; }
        }
        public Boolean bShadingCorrectionSwitchMonochrome
        {
            get { return m_bShadingCorrectionSwitchMonochrome; }
            set { m_bShadingCorrectionSwitchMonochrome = value; }
        }
        public ushort usToneCurveEditorRangeSlider2nd
        {
            get { return m_usToneCurveEditorRangeSlider2nd; }
            set { m_usToneCurveEditorRangeSlider2nd = value; }
        }
        public ushort usToneCurveEditorRangeSlider3rd
        {
            get { return m_usToneCurveEditorRangeSlider3rd; }
            set { m_usToneCurveEditorRangeSlider3rd = value; }
        }
        public ushort usToneCurveEditorRangeSlider4th
        {
            get { return m_usToneCurveEditorRangeSlider4th; }
            set { m_usToneCurveEditorRangeSlider4th = value; }
        }
        public ushort usToneCurveEditorRangeSlider5th
        {
            get { return m_usToneCurveEditorRangeSlider5th; }
            set { m_usToneCurveEditorRangeSlider5th = value; }
        }
        #endregion

        #region "Display Size"
        public ushort usZoomDisplayLeft
        {
            get { return m_usZoomDisplayLeft; }
            set { m_usZoomDisplayLeft = value; }
        }

        public ushort usZoomDisplayTop
        {
            get { return m_usZoomDisplayTop; }
            set { m_usZoomDisplayTop = value; }
        }

        public ushort usZoomDisplayRight
        {
            get { return m_usZoomDisplayRight; }
            set { m_usZoomDisplayRight = value; }
        }

        public ushort usZoomDisplayBottom
        {
            get { return m_usZoomDisplayBottom; }
            set { m_usZoomDisplayBottom = value; }
        }
        public ushort usInCameraToneControl
        {
            get { return m_usInCameraToneControl; }
            set { m_usInCameraToneControl = value; }
        }
        public ushort usToneCurveEditorRangeSlider1stMonochrome
        {
            get { return m_usToneCurveEditorRangeSlider1stMonochrome; }
            set { m_usToneCurveEditorRangeSlider1stMonochrome = value; }
        }
        public ushort usToneCurveEditorRangeSlider2ndMonochrome
        {
            get { return m_usToneCurveEditorRangeSlider2ndMonochrome; }
            set { m_usToneCurveEditorRangeSlider2ndMonochrome = value; }
        }
        public ushort usToneCurveEditorRangeSlider3rdMonochrome
        {
            get { return m_usToneCurveEditorRangeSlider3rdMonochrome; }
            set { m_usToneCurveEditorRangeSlider3rdMonochrome = value; }
        }
        public ushort usToneCurveEditorRangeSlider4thMonochrome
        {
            get { return m_usToneCurveEditorRangeSlider4thMonochrome; }
            set { m_usToneCurveEditorRangeSlider4thMonochrome = value; }
        }
        public ushort usToneCurveEditorRangeSlider5thMonochrome
        {
            get { return m_usToneCurveEditorRangeSlider5thMonochrome; }
            set { m_usToneCurveEditorRangeSlider5thMonochrome = value; }
        }
        #endregion

        #region "Profile"
        public Boolean bVignettingProfileSwitchColor
        {
            get { return m_bVignettingProfileSwitchColor; }
            set { m_bVignettingProfileSwitchColor = value; }
        }

        public Boolean bVignettingProfileSwitchMonochrome
        {
            get { return m_bVignettingProfileSwitchMonochrome; }
            set { m_bVignettingProfileSwitchMonochrome = value; }
        }

        public Boolean bDistortionProfileSwitchColor
        {
            get { return m_bDistortionProfileSwitchColor; }
            set { m_bDistortionProfileSwitchColor = value; }
        }

        public Boolean bDistortionProfileSwitchMonochrome
        {
            get { return m_bDistortionProfileSwitchMonochrome; }
            set { m_bDistortionProfileSwitchMonochrome = value; }
        }

        public Boolean bDiffractionSwitchColor
        {
            get { return m_bDiffractionSwitchColor; }
            set { m_bDiffractionSwitchColor = value; }
        }

        public Boolean bDiffractionSwitchMonochrome
        {
            get { return m_bDiffractionSwitchMonochrome; }
            set { m_bDiffractionSwitchMonochrome = value; }
        }
        /// <summary>
        /// Backed by m_eToneurveEditorStringColor, a field whose name is spelled differently from
        /// this property.
        /// </summary>
        public enTornCurveEditorPreset eToneCurveEditorStringColor
        {
            get { return m_eToneurveEditorStringColor; }
            set { m_eToneurveEditorStringColor = value; }
        }
        public IntPtr pToneCurveEditorPointsColor
        {
            get { return m_pToneCurveEditorPointsColor; }
            set { m_pToneCurveEditorPointsColor = value;}
        }
        /// <summary>
        /// The monochrome property keeps the field's spelling, so code that sets the colour and
        /// monochrome presets uses two differently formed names.
        /// </summary>
        public enTornCurveEditorPreset eToneurveEditorStringMonochrome
        {
            get { return m_eToneurveEditorStringMonochrome; }
            set { m_eToneurveEditorStringMonochrome = value; }
        }
        public IntPtr pToneCurveEditorPointsMonochrome
        {
            get { return m_pToneCurveEditorPointsMonochrome; }
            set { m_pToneCurveEditorPointsMonochrome = value; }
        }
        public Boolean bDistortionAllowedOFF
        {
            get { return m_bDistortionAllowedOFF; }
            set { m_bDistortionAllowedOFF = value;}
        }

        public Boolean bColorAberrationAllowedOFF
        {
            get { return m_bColorAberrationAllowedOFF; }
            set { m_bColorAberrationAllowedOFF = value; }
        }

        public Boolean bDistCorrectionEffect
        {
            get { return m_bDistCorrectionEffect; }
            set { m_bDistCorrectionEffect = value; }
        }

        public Boolean bCACorrectionEffect
        {
            get { return m_bCACorrectionEffect; }
            set { m_bCACorrectionEffect = value; }
        }

        public Boolean bVignettingCorrectionEffect
        {
            get { return m_bVignettingCorrectionEffect; }
            set { m_bVignettingCorrectionEffect = value; }
        }
        /// <summary>
        /// Synthesize and the transfer methods copy this address together with uiMakerNoteOffset,
        /// so the pair stays matched across instances.
        /// </summary>
        public IntPtr pMakerNoteData
        {
            get { return m_pMakerNoteData; }
            set { m_pMakerNoteData = value; }
        }
        public uint uiMakerNoteOffset
        {
            get { return m_uiMakerNoteOffset; }
            set { m_uiMakerNoteOffset = value; }
        }
        public IntPtr pRawIFDData
        {
            get { return m_pRawIFDData; }
            set { m_pRawIFDData = value; }
        }
        public uint uiRawIFDOffset
        {
            get { return m_uiRawIFDOffset; }
            set { m_uiRawIFDOffset = value; }
        }
        public IntPtr pToneCurveEditorHistogramMonochrome
        {
            get { return m_pToneCurveEditorHistogramMonochrome; }
            set { m_pToneCurveEditorHistogramMonochrome = value; }
        }


        public EColorModeDuoTone eDuoTonePreset
        {
            get { return m_eDuoTonePreset; }
            set { m_eDuoTonePreset = value;}
        }
        public Boolean bDebug49
        {
            get { return m_bDebug49; }
            set { m_bDebug49 = value; }
        }
        public Boolean bDebug50
        {
            get { return m_bDebug50; }
            set { m_bDebug50 = value; }
        }
        public Boolean bDebug51
        {
            get { return m_bDebug51; }
            set { m_bDebug51 = value; }
        }
        public ushort usDebug60
        {
            get { return m_usDebug60; }
            set { m_usDebug60 = value; }
        }
        public ushort usDebug61
        {
            get { return m_usDebug61; }
            set { m_usDebug61 = value; }
        }
        public ushort usDebug62
        {
            get { return m_usDebug62; }
            set { m_usDebug62 = value; }
        }
        public ushort usDebug63
        {
            get { return m_usDebug63; }
            set { m_usDebug63 = value; }
        }
        public ushort usDebug64
        {
            get { return m_usDebug64; }
            set { m_usDebug64 = value; }
        }
        public ushort usDebug65
        {
            get { return m_usDebug65; }
            set { m_usDebug65 = value; }
        }
        public ushort usDebug66
        {
            get { return m_usDebug66; }
            set { m_usDebug66 = value; }
        }
        public ushort usDebug67
        {
            get { return m_usDebug67; }
            set { m_usDebug67 = value; }
        }
        public enDeug68 eDebug68
        {
            get { return m_eDebug68; }
            set { m_eDebug68 = value; }
        }

        public IntPtr pDebug69
        {
            get { return m_pDebug69; }
            set { m_pDebug69 = value; }
        }

        public IntPtr pDebug70
        {
            get { return m_pDebug70; }
            set { m_pDebug70 = value; }
        }


        public uint uiDebug71
        {
            get { return m_uiDebug71; }
            set { m_uiDebug71 = value; }
        }
        public uint uiDebug72
        {
            get { return m_uiDebug72; }
            set { m_uiDebug72 = value; }
        }

        public uint uiDevelopingDesignation
        {
            get { return m_uiDevelopingDesignation; }
            set { m_uiDevelopingDesignation = value; }
        }
        #endregion

        #region "back up"
        /// <summary>
        /// Backup count, carried by clone and copy only.
        /// </summary>
        public ushort usNumberOfFieldsOrg
        {
            get { return m_usNumberOfFieldsOrg; }
            set { m_usNumberOfFieldsOrg = value; }
        }
        #region "Flag"
        /// <summary>
        /// Org bits for items 0–31. IsFieldPresentsOrg hands this whole instance to
        /// SetAdjustmentParameters.IsFieldPresentsOrg.
        /// </summary>
        public uint ulFieldPresents0Org
        {
            get { return m_ulFieldPresents0Org; }
            set { m_ulFieldPresents0Org = value; }
        }

        public uint ulFieldPresents1Org
        {
            get { return m_ulFieldPresents1Org; }
            set { m_ulFieldPresents1Org = value; }
        }

        public uint ulFieldPresents2Org
        {
            get { return m_ulFieldPresents2Org; }
            set { m_ulFieldPresents2Org = value; }
        }

        public uint ulFieldPresents3Org
        {
            get { return m_ulFieldPresents3Org; }
            set { m_ulFieldPresents3Org = value; }
        }

        public uint ulFieldPresents4Org
        {
            get { return m_ulFieldPresents4Org; }
            set { m_ulFieldPresents4Org = value; }
        }

        public uint ulFieldPresents5Org
        {
            get { return m_ulFieldPresents5Org; }
            set { m_ulFieldPresents5Org = value; }
        }
        #endregion
        #endregion
        #endregion

        #region "生成/破棄"
        /// <summary>
        /// Field initializers run first, then this body sets the values that differ from them.
        /// initAutoParam relies on a new instance for its reset targets, and clone starts from one
        /// before copying.
        /// </summary>
        public ClassAdjustmentParameters()
        {
            disposed = false;
            // Overrides the EV_1_62 initializer, so every new instance, including the temporary
            // one in initAutoParam, reports EV_3_0.
            this.eProcessVersion = EProcessVersion.EV_3_0;
            this.ulIsoSpeed = 400;
        }

        /// <summary>
        /// Runs only when Dispose() was never called, because Dispose() removes the object from
        /// finalization with GC.SuppressFinalize.
        /// </summary>
        ~ClassAdjustmentParameters()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Finalization is suppressed before the resets run. After this call the finalizer
            // never fires, and the disposed flag stops a second Dispose from repeating the work.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Shared body for Dispose() and the finalizer. The first call does the work, and every
        /// later call returns at the guard.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // The flag is raised before the fields are touched, so a second caller reaching the
            // guard sees the instance as already disposed.
            disposed = true;

            // Each of the ten pointer fields below is set to IntPtr.Zero, and no Marshal free call
            // is made here. Because clone, copy and the other transfers share addresses, other
            // instances may still hold these same values. After this, initToneCurvePoints sees
            // zero fields and would allocate new buffers.
            this.pCamfileData = IntPtr.Zero;
            this.pImageUniqueID = IntPtr.Zero;
            this.pLensProfileData = IntPtr.Zero;
            this.pMakerNoteData = IntPtr.Zero;
            this.pPreliminaryFilename = IntPtr.Zero;
            this.pRawIFDData = IntPtr.Zero;
            this.pToneCurveEditorHistogram = IntPtr.Zero;
            this.pToneCurveEditorHistogramMonochrome = IntPtr.Zero;
            this.pToneCurveEditorPointsColor = IntPtr.Zero;
            this.pToneCurveEditorPointsMonochrome = IntPtr.Zero;
        }
        #endregion

        #region "複製"
        /// <summary>
        /// Whether the item was present in the parameters as first read (the *Org presence words).
        /// </summary>
        public bool IsFieldPresentsOrg(EAdjustmentParameters eFieldPresentsNo)
        {
            // Passes this instance and the item number straight through, and returns whatever the
            // helper answers.
            return SetAdjustmentParameters.IsFieldPresentsOrg(this, eFieldPresentsNo);
        }

        /// <summary>
        /// 調整パラメータを複製する
        /// </summary>
        /// <returns>複製した調整パラメータクラス</returns>
        public ClassAdjustmentParameters clone()
        {
            // Builds the copy on a new instance, so every member not named below keeps the
            // constructor's starting values; the debug group from bDebug49 to uiDebug72 and
            // srDebug52 to srDebug59 is in this case. The returned instance has its own disposed
            // flag set to false.
            ClassAdjustmentParameters cloneParam = new ClassAdjustmentParameters();

            cloneParam.bFilmGrainSwitch = this.bFilmGrainSwitch;
            cloneParam.bFlash = this.bFlash;
            cloneParam.bVignettingEffectSwitch = this.bVignettingEffectSwitch;
            cloneParam.eColorAberrationSwitch = this.eColorAberrationSwitch;
            cloneParam.eColorMode = this.eColorMode;
            cloneParam.eDefringeSwitch = this.eDefringeSwitch;
            cloneParam.eProcessMode = this.eProcessMode;
            cloneParam.eProcessVersion = this.eProcessVersion;
            cloneParam.eRotate = this.eRotate;
            cloneParam.eSensorModel = this.eSensorModel;
            cloneParam.eWhiteBalancePreset = this.eWhiteBalancePreset;
            // IntPtr members copy only the address, so the clone and the original refer to the
            // same unmanaged block. Disposing one zeroes only its own fields.
            cloneParam.pCamfileData = this.pCamfileData;
            cloneParam.pLensProfileData = this.pLensProfileData;
            // RECT and the rational types are structs, so these assignments copy every part; later
            // edits to one instance do not show in the other.
            cloneParam.rcLoupeLockImagePixel = this.rcLoupeLockImagePixel;
            cloneParam.srBandingNoiseColor = this.srBandingNoiseColor;
            cloneParam.srBandingNoiseMonochrome = this.srBandingNoiseMonochrome;
            cloneParam.srResidualColor = this.srResidualColor;
            cloneParam.srResidualMonochrome = this.srResidualMonochrome;
            cloneParam.srChromaNoiseColor = this.srChromaNoiseColor;
            cloneParam.srColorAberrationBlue = this.srColorAberrationBlue;
            cloneParam.srColorAberrationProfile = this.srColorAberrationProfile;
            cloneParam.srColorAberrationRed = this.srColorAberrationRed;
            cloneParam.srContrastColor = this.srContrastColor;
            cloneParam.srContrastMonochrome = this.srContrastMonochrome;
            cloneParam.srDefringeGreenFuzziness = this.srDefringeGreenFuzziness;
            cloneParam.srDefringeGreenRange = this.srDefringeGreenRange;
            cloneParam.srDefringeMagentaFuzziness = this.srDefringeMagentaFuzziness;
            cloneParam.srDefringeMagentaRange = this.srDefringeMagentaRange;
            cloneParam.srExposureCamera = this.srExposureCamera;
            cloneParam.srExposureColor = this.srExposureColor;
            cloneParam.srExposureMonochrome = this.srExposureMonochrome;
            cloneParam.srFilmGrainRoughness = this.srFilmGrainRoughness;
            cloneParam.srFilmGrainSize = this.srFilmGrainSize;
            cloneParam.srHighlightColor = this.srHighlightColor;
            cloneParam.srHighlightCorrection = this.srHighlightCorrection;
            cloneParam.srHighlightMonochrome = this.srHighlightMonochrome;
            cloneParam.srLumaNoiseColor = this.srLumaNoiseColor;
            cloneParam.srLumaNoiseMonochrome = this.srLumaNoiseMonochrome;
            cloneParam.srSaturationColor = this.srSaturationColor;
            cloneParam.srShadowColor = this.srShadowColor;
            cloneParam.srShadowMonochrome = this.srShadowMonochrome;
            cloneParam.srSharpnessColor = this.srSharpnessColor;
            cloneParam.srSharpnessMonochrome = this.srSharpnessMonochrome;
            cloneParam.srVignettingEffectAmount = this.srVignettingEffectAmount;
            cloneParam.srVignettingEffectMidpoint = this.srVignettingEffectMidpoint;
            cloneParam.srX3FillLightColor = this.srX3FillLightColor;
            cloneParam.srX3FillLightMonochrome = this.srX3FillLightMonochrome;
            cloneParam.ssDefringeGreenHue = this.ssDefringeGreenHue;
            cloneParam.ssDefringeMagentaHue = this.ssDefringeMagentaHue;
            cloneParam.uiDevelopingDesignation = this.uiDevelopingDesignation;
            // Both live and Org presence words are copied, so the clone reports exactly the same
            // present items as the original.
            cloneParam.ulFieldPresents0 = this.ulFieldPresents0;
            cloneParam.ulFieldPresents0Org = this.ulFieldPresents0Org;
            cloneParam.ulFieldPresents1 = this.ulFieldPresents1;
            cloneParam.ulFieldPresents1Org = this.ulFieldPresents1Org;
            cloneParam.ulFieldPresents2 = this.ulFieldPresents2;
            cloneParam.ulFieldPresents2Org = this.ulFieldPresents2Org;
            cloneParam.ulFieldPresents3 = this.ulFieldPresents3;
            cloneParam.ulFieldPresents3Org = this.ulFieldPresents3Org;
            cloneParam.ulFieldPresents4 = this.ulFieldPresents4;
            cloneParam.ulFieldPresents4Org = this.ulFieldPresents4Org;
            cloneParam.ulFieldPresents5 = this.ulFieldPresents5;
            cloneParam.ulFieldPresents5Org = this.ulFieldPresents5Org;
            cloneParam.ulIsoSpeed = this.ulIsoSpeed;
            cloneParam.urFNumber = this.urFNumber;
            cloneParam.urFocalLength = this.urFocalLength;
            cloneParam.urObjectDistance = this.urObjectDistance;
            cloneParam.urShutterSpeed = this.urShutterSpeed;
            cloneParam.usColorAdjustBlue = this.usColorAdjustBlue;
            cloneParam.usColorAdjustGreen = this.usColorAdjustGreen;
            cloneParam.usColorAdjustRed = this.usColorAdjustRed;
            cloneParam.usColorMixingBlue = this.usColorMixingBlue;
            cloneParam.usColorMixingGreen = this.usColorMixingGreen;
            cloneParam.usColorMixingRed = this.usColorMixingRed;
            cloneParam.usHeight = this.usHeight;
            cloneParam.usMonochromeToneBlue = this.usMonochromeToneBlue;
            cloneParam.usMonochromeToneGreen = this.usMonochromeToneGreen;
            cloneParam.usMonochromeToneRed = this.usMonochromeToneRed;
            cloneParam.usNumberOfFieldsInner = this.usNumberOfFieldsInner;
            cloneParam.usNumberOfFieldsOrg = this.usNumberOfFieldsOrg;
            cloneParam.usWidth = this.usWidth;
            cloneParam.eImageSize = this.eImageSize;
            cloneParam.eColorSpace = this.eColorSpace;
            cloneParam.srFlashExposure = this.srFlashExposure;
            cloneParam.pImageUniqueID = this.pImageUniqueID;
            cloneParam.eImageData = this.eImageData;
            cloneParam.usWindowID = this.usWindowID;
            cloneParam.srWhiteBalanceTemperature = this.srWhiteBalanceTemperature;
            cloneParam.usTrimmingLeft = this.usTrimmingLeft;
            cloneParam.usTrimmingTop = this.usTrimmingTop;
            cloneParam.usTrimmingRight = this.usTrimmingRight;
            cloneParam.usTrimmingBottom = this.usTrimmingBottom;
            cloneParam.eAspectRatio = this.eAspectRatio;
            cloneParam.bColorHPCorrectionSwitch = this.bColorHPCorrectionSwitch;
            cloneParam.srColorHPCorrectionLevel = this.srColorHPCorrectionLevel;
            cloneParam.bMonochromeHPCorrectionSwitch = this.bMonochromeHPCorrectionSwitch;
            cloneParam.srMonochromeHPCorrectionLevel = this.srMonochromeHPCorrectionLevel;
            cloneParam.usBracket = this.usBracket;
            cloneParam.usBurst = this.usBurst;
            cloneParam.eWB_Desc = this.eWB_Desc;
            cloneParam.eCM_Desc = this.eCM_Desc;
            cloneParam.srExpnet = this.srExpnet;
            cloneParam.srExptime = this.srExptime;
            cloneParam.eFocus = this.eFocus;
            // Assigned through the field rather than the eBinningSetting property, which reaches
            // the same storage.
            cloneParam.m_eBinningSetting = this.m_eBinningSetting;
            cloneParam.srResidualColor = this.srResidualColor;
            cloneParam.srResidualMonochrome = this.srResidualMonochrome;
            cloneParam.srDebug3 = this.srDebug3;
            cloneParam.srDebug4 = this.srDebug4;
            cloneParam.usGCRemovalColor = this.usGCRemovalColor;
            cloneParam.usDCCroppingRaw = this.usDCCroppingRaw;
            cloneParam.usPreviewRawWidth = this.usPreviewRawWidth;
            cloneParam.usPreviewRawHeight = this.usPreviewRawHeight;
            cloneParam.eMonochromeTonePreset = this.eMonochromeTonePreset;
            cloneParam.bGPUProcessing = this.bGPUProcessing;
            cloneParam.stSavedGPUCard = this.stSavedGPUCard;
            cloneParam.pPreliminaryFilename = this.pPreliminaryFilename;
            cloneParam.pToneCurveEditorHistogram = this.pToneCurveEditorHistogram;
            cloneParam.srDisplayRatio = this.srDisplayRatio;
            cloneParam.srToneCurveEditorHighlightMonochrome = this.srToneCurveEditorHighlightMonochrome;
            cloneParam.srShadowCurve = this.srShadowCurve;
            cloneParam.srDarkCurve = this.srDarkCurve;
            cloneParam.srLightCurve = this.srLightCurve;
            cloneParam.srHighlightCurve = this.srHighlightCurve;
            cloneParam.srToneCurveEditorLightMonochrome = this.srToneCurveEditorLightMonochrome;
            cloneParam.srToneCurveEditorDarkMonochrome = this.srToneCurveEditorDarkMonochrome;
            cloneParam.usZoomLeft = this.usZoomLeft;
            cloneParam.usZoomTop = this.usZoomTop;
            cloneParam.usZoomRight = this.usZoomRight;
            cloneParam.usZoomBottom = this.usZoomBottom;
            cloneParam.usToneCurveEditorRangeSlider1st = this.usToneCurveEditorRangeSlider1st;
            cloneParam.bAutoProcess = this.bAutoProcess;
            cloneParam.bShadingCorrectionSwitchColor = this.bShadingCorrectionSwitchColor;
            cloneParam.bShadingCorrectionSwitchMonochrome = this.bShadingCorrectionSwitchMonochrome;
            cloneParam.srShadingCorrectionRedColor = this.srShadingCorrectionRedColor;
            cloneParam.srShadingCorrectionBlueColor = this.srShadingCorrectionBlueColor;
            cloneParam.srShadingCorrectionRedMonochrome = this.srShadingCorrectionRedMonochrome;
            cloneParam.srShadingCorrectionBlueMonochrome = this.srShadingCorrectionBlueMonochrome;
            cloneParam.srToneCurveEditorShadowMonochrome = this.srToneCurveEditorShadowMonochrome;
            cloneParam.usToneCurveEditorRangeSlider2nd = this.usToneCurveEditorRangeSlider2nd;
            cloneParam.usToneCurveEditorRangeSlider3rd = this.usToneCurveEditorRangeSlider3rd;
            cloneParam.usToneCurveEditorRangeSlider4th = this.usToneCurveEditorRangeSlider4th;
            cloneParam.usToneCurveEditorRangeSlider5th = this.usToneCurveEditorRangeSlider5th;
            cloneParam.usInCameraToneControl = this.usInCameraToneControl;
            cloneParam.usZoomDisplayLeft = this.usZoomDisplayLeft;
            cloneParam.usZoomDisplayTop = this.usZoomDisplayTop;
            cloneParam.usZoomDisplayRight = this.usZoomDisplayRight;
            cloneParam.usZoomDisplayBottom = this.usZoomDisplayBottom;
            cloneParam.usToneCurveEditorRangeSlider1stMonochrome = this.usToneCurveEditorRangeSlider1stMonochrome;
            cloneParam.usToneCurveEditorRangeSlider2ndMonochrome = this.usToneCurveEditorRangeSlider2ndMonochrome;
            cloneParam.usToneCurveEditorRangeSlider3rdMonochrome = this.usToneCurveEditorRangeSlider3rdMonochrome;
            cloneParam.usToneCurveEditorRangeSlider4thMonochrome = this.usToneCurveEditorRangeSlider4thMonochrome;
            cloneParam.usToneCurveEditorRangeSlider5thMonochrome = this.usToneCurveEditorRangeSlider5thMonochrome;
            cloneParam.srColorModeEffectSlider = this.srColorModeEffectSlider;
            cloneParam.srMonochromeToneEffectSlider = this.srMonochromeToneEffectSlider;
            cloneParam.srColorAberrationControl = this.srColorAberrationControl;
            cloneParam.bVignettingProfileSwitchColor = this.bVignettingProfileSwitchColor;
            cloneParam.srVignettingManualRadiusColor = this.srVignettingManualRadiusColor;
            cloneParam.srVignettingManualAmountColor = this.srVignettingManualAmountColor;
            cloneParam.bVignettingProfileSwitchMonochrome = this.bVignettingProfileSwitchMonochrome;
            cloneParam.srVignettingManualRadiusMonochrome = this.srVignettingManualRadiusMonochrome;
            cloneParam.srVignettingManualAmountMonochrome = this.srVignettingManualAmountMonochrome;
            cloneParam.bDistortionProfileSwitchColor = this.bDistortionProfileSwitchColor;
            cloneParam.srDistortionProfileControlColor = this.srDistortionProfileControlColor;
            cloneParam.bDistortionProfileSwitchMonochrome = this.bDistortionProfileSwitchMonochrome;
            cloneParam.srDistortionProfileControlMonochrome = this.srDistortionProfileControlMonochrome;
            cloneParam.bDiffractionSwitchColor = this.bDiffractionSwitchColor;
            cloneParam.bDiffractionSwitchMonochrome = this.bDiffractionSwitchMonochrome;
            cloneParam.eToneCurveEditorStringColor = this.eToneCurveEditorStringColor;
            cloneParam.pToneCurveEditorPointsColor = this.pToneCurveEditorPointsColor;
            cloneParam.eToneurveEditorStringMonochrome = this.eToneurveEditorStringMonochrome;
            cloneParam.pToneCurveEditorPointsMonochrome = this.pToneCurveEditorPointsMonochrome;
            cloneParam.bDistortionAllowedOFF = this.bDistortionAllowedOFF;
            cloneParam.bColorAberrationAllowedOFF = this.bColorAberrationAllowedOFF;
            cloneParam.bDistCorrectionEffect = this.bDistCorrectionEffect;
            cloneParam.bCACorrectionEffect = this.bCACorrectionEffect;
            cloneParam.bVignettingCorrectionEffect = this.bVignettingCorrectionEffect;
            cloneParam.srBrightnessValue = this.srBrightnessValue;
            cloneParam.pMakerNoteData = this.pMakerNoteData;
            cloneParam.uiMakerNoteOffset = this.uiMakerNoteOffset;
            cloneParam.pRawIFDData = this.pRawIFDData;
            cloneParam.uiRawIFDOffset = this.uiRawIFDOffset;
            cloneParam.pToneCurveEditorHistogramMonochrome = this.pToneCurveEditorHistogramMonochrome;
            cloneParam.eDuoTonePreset = this.eDuoTonePreset;

            return cloneParam;
        }

        /// <summary>
        /// 調整パラメータをコピーする
        /// </summary>
        /// <param name="destParam">コピー先の調整パラメータクラス</param>
        public void copy(ref ClassAdjustmentParameters destParam)
        {
            // Writes the same list of members as clone into an existing destination. Members
            // outside that list keep the destination's current values rather than starting values.
            // destParam must not be null, since the first assignment dereferences it. The ref
            // argument is never reassigned, so the caller's variable still names the same object
            // afterwards.
            destParam.bFilmGrainSwitch = this.bFilmGrainSwitch;
            destParam.bFlash = this.bFlash;
            destParam.bVignettingEffectSwitch = this.bVignettingEffectSwitch;
            destParam.eColorAberrationSwitch = this.eColorAberrationSwitch;
            destParam.eColorMode = this.eColorMode;
            destParam.eDefringeSwitch = this.eDefringeSwitch;
            destParam.eProcessMode = this.eProcessMode;
            destParam.eProcessVersion = this.eProcessVersion;
            destParam.eRotate = this.eRotate;
            destParam.eSensorModel = this.eSensorModel;
            destParam.eWhiteBalancePreset = this.eWhiteBalancePreset;
            // The destination's previous address in each pointer member is simply replaced by this
            // instance's address, so both now share one block.
            destParam.pCamfileData = this.pCamfileData;
            destParam.pLensProfileData = this.pLensProfileData;
            destParam.rcLoupeLockImagePixel = this.rcLoupeLockImagePixel;
            destParam.srBandingNoiseColor = this.srBandingNoiseColor;
            destParam.srBandingNoiseMonochrome = this.srBandingNoiseMonochrome;
            destParam.srResidualColor = this.srResidualColor;
            destParam.srResidualMonochrome = this.srResidualMonochrome;
            destParam.srChromaNoiseColor = this.srChromaNoiseColor;
            destParam.srColorAberrationBlue = this.srColorAberrationBlue;
            destParam.srColorAberrationProfile = this.srColorAberrationProfile;
            destParam.srColorAberrationRed = this.srColorAberrationRed;
            destParam.srContrastColor = this.srContrastColor;
            destParam.srContrastMonochrome = this.srContrastMonochrome;
            destParam.srDefringeGreenFuzziness = this.srDefringeGreenFuzziness;
            destParam.srDefringeGreenRange = this.srDefringeGreenRange;
            destParam.srDefringeMagentaFuzziness = this.srDefringeMagentaFuzziness;
            destParam.srDefringeMagentaRange = this.srDefringeMagentaRange;
            destParam.srExposureCamera = this.srExposureCamera;
            destParam.srExposureColor = this.srExposureColor;
            destParam.srExposureMonochrome = this.srExposureMonochrome;
            destParam.srFilmGrainRoughness = this.srFilmGrainRoughness;
            destParam.srFilmGrainSize = this.srFilmGrainSize;
            destParam.srHighlightColor = this.srHighlightColor;
            destParam.srHighlightCorrection = this.srHighlightCorrection;
            destParam.srHighlightMonochrome = this.srHighlightMonochrome;
            destParam.srLumaNoiseColor = this.srLumaNoiseColor;
            destParam.srLumaNoiseMonochrome = this.srLumaNoiseMonochrome;
            destParam.srSaturationColor = this.srSaturationColor;
            destParam.srShadowColor = this.srShadowColor;
            destParam.srShadowMonochrome = this.srShadowMonochrome;
            destParam.srSharpnessColor = this.srSharpnessColor;
            destParam.srSharpnessMonochrome = this.srSharpnessMonochrome;
            destParam.srVignettingEffectAmount = this.srVignettingEffectAmount;
            destParam.srVignettingEffectMidpoint = this.srVignettingEffectMidpoint;
            destParam.srX3FillLightColor = this.srX3FillLightColor;
            destParam.srX3FillLightMonochrome = this.srX3FillLightMonochrome;
            destParam.ssDefringeGreenHue = this.ssDefringeGreenHue;
            destParam.ssDefringeMagentaHue = this.ssDefringeMagentaHue;
            destParam.uiDevelopingDesignation = this.uiDevelopingDesignation;
            // Unlike copy_WithoutFieldPresent, the destination's live and Org presence words are
            // overwritten here with this instance's words.
            destParam.ulFieldPresents0 = this.ulFieldPresents0;
            destParam.ulFieldPresents0Org = this.ulFieldPresents0Org;
            destParam.ulFieldPresents1 = this.ulFieldPresents1;
            destParam.ulFieldPresents1Org = this.ulFieldPresents1Org;
            destParam.ulFieldPresents2 = this.ulFieldPresents2;
            destParam.ulFieldPresents2Org = this.ulFieldPresents2Org;
            destParam.ulFieldPresents3 = this.ulFieldPresents3;
            destParam.ulFieldPresents3Org = this.ulFieldPresents3Org;
            destParam.ulFieldPresents4 = this.ulFieldPresents4;
            destParam.ulFieldPresents4Org = this.ulFieldPresents4Org;
            destParam.ulFieldPresents5 = this.ulFieldPresents5;
            destParam.ulFieldPresents5Org = this.ulFieldPresents5Org;
            destParam.ulIsoSpeed = this.ulIsoSpeed;
            destParam.urFNumber = this.urFNumber;
            destParam.urFocalLength = this.urFocalLength;
            destParam.urObjectDistance = this.urObjectDistance;
            destParam.urShutterSpeed = this.urShutterSpeed;
            destParam.usColorAdjustBlue = this.usColorAdjustBlue;
            destParam.usColorAdjustGreen = this.usColorAdjustGreen;
            destParam.usColorAdjustRed = this.usColorAdjustRed;
            destParam.usColorMixingBlue = this.usColorMixingBlue;
            destParam.usColorMixingGreen = this.usColorMixingGreen;
            destParam.usColorMixingRed = this.usColorMixingRed;
            destParam.usHeight = this.usHeight;
            destParam.usMonochromeToneBlue = this.usMonochromeToneBlue;
            destParam.usMonochromeToneGreen = this.usMonochromeToneGreen;
            destParam.usMonochromeToneRed = this.usMonochromeToneRed;
            destParam.usNumberOfFieldsInner = this.usNumberOfFieldsInner;
            destParam.usNumberOfFieldsOrg = this.usNumberOfFieldsOrg;
            destParam.usWidth = this.usWidth;
            destParam.eImageSize = this.eImageSize;
            destParam.eColorSpace = this.eColorSpace;
            destParam.srFlashExposure = this.srFlashExposure;
            destParam.pImageUniqueID = this.pImageUniqueID;
            destParam.eImageData = this.eImageData;
            destParam.usWindowID = this.usWindowID;
            destParam.srWhiteBalanceTemperature = this.srWhiteBalanceTemperature;
            destParam.usTrimmingLeft = this.usTrimmingLeft;
            destParam.usTrimmingTop = this.usTrimmingTop;
            destParam.usTrimmingRight = this.usTrimmingRight;
            destParam.usTrimmingBottom = this.usTrimmingBottom;
            destParam.eAspectRatio = this.eAspectRatio;
            destParam.bColorHPCorrectionSwitch = this.bColorHPCorrectionSwitch;
            destParam.srColorHPCorrectionLevel = this.srColorHPCorrectionLevel;
            destParam.bMonochromeHPCorrectionSwitch = this.bMonochromeHPCorrectionSwitch;
            destParam.srMonochromeHPCorrectionLevel = this.srMonochromeHPCorrectionLevel;
            destParam.usBracket = this.usBracket;
            destParam.usBurst = this.usBurst;
            destParam.eWB_Desc = this.eWB_Desc;
            destParam.eCM_Desc = this.eCM_Desc;
            destParam.srExpnet = this.srExpnet;
            destParam.srExptime = this.srExptime;
            destParam.eFocus = this.eFocus;
            destParam.m_eBinningSetting = this.m_eBinningSetting;
            destParam.srResidualColor = this.srResidualColor;
            destParam.srResidualMonochrome = this.srResidualMonochrome;
            destParam.srDebug3 = this.srDebug3;
            destParam.srDebug4 = this.srDebug4;
            destParam.usGCRemovalColor = this.usGCRemovalColor;
            destParam.usDCCroppingRaw = this.usDCCroppingRaw;
            destParam.usPreviewRawWidth = this.usPreviewRawWidth;
            destParam.usPreviewRawHeight = this.usPreviewRawHeight;
            destParam.eMonochromeTonePreset = this.eMonochromeTonePreset;
            destParam.bGPUProcessing = this.bGPUProcessing;
            destParam.stSavedGPUCard = this.stSavedGPUCard;
            destParam.pPreliminaryFilename = this.pPreliminaryFilename;
            destParam.pToneCurveEditorHistogram = this.pToneCurveEditorHistogram;
            destParam.srDisplayRatio = this.srDisplayRatio;
            destParam.srToneCurveEditorHighlightMonochrome = this.srToneCurveEditorHighlightMonochrome;
            destParam.srShadowCurve = this.srShadowCurve;
            destParam.srDarkCurve = this.srDarkCurve;
            destParam.srLightCurve = this.srLightCurve;
            destParam.srHighlightCurve = this.srHighlightCurve;
            destParam.srToneCurveEditorLightMonochrome = this.srToneCurveEditorLightMonochrome;
            destParam.srToneCurveEditorDarkMonochrome = this.srToneCurveEditorDarkMonochrome;
            destParam.usZoomLeft = this.usZoomLeft;
            destParam.usZoomTop = this.usZoomTop;
            destParam.usZoomRight = this.usZoomRight;
            destParam.usZoomBottom = this.usZoomBottom;
            destParam.usToneCurveEditorRangeSlider1st = this.usToneCurveEditorRangeSlider1st;
            destParam.bAutoProcess = this.bAutoProcess;
            destParam.bShadingCorrectionSwitchColor = this.bShadingCorrectionSwitchColor;
            destParam.bShadingCorrectionSwitchMonochrome = this.bShadingCorrectionSwitchMonochrome;
            destParam.srShadingCorrectionRedColor = this.srShadingCorrectionRedColor;
            destParam.srShadingCorrectionBlueColor = this.srShadingCorrectionBlueColor;
            destParam.srShadingCorrectionRedMonochrome = this.srShadingCorrectionRedMonochrome;
            destParam.srShadingCorrectionBlueMonochrome = this.srShadingCorrectionBlueMonochrome;
            destParam.srToneCurveEditorShadowMonochrome = this.srToneCurveEditorShadowMonochrome;
            destParam.usToneCurveEditorRangeSlider2nd = this.usToneCurveEditorRangeSlider2nd;
            destParam.usToneCurveEditorRangeSlider3rd = this.usToneCurveEditorRangeSlider3rd;
            destParam.usToneCurveEditorRangeSlider4th = this.usToneCurveEditorRangeSlider4th;
            destParam.usToneCurveEditorRangeSlider5th = this.usToneCurveEditorRangeSlider5th;
            destParam.usInCameraToneControl = this.usInCameraToneControl;
            destParam.usZoomDisplayLeft = this.usZoomDisplayLeft;
            destParam.usZoomDisplayTop = this.usZoomDisplayTop;
            destParam.usZoomDisplayRight = this.usZoomDisplayRight;
            destParam.usZoomDisplayBottom = this.usZoomDisplayBottom;
            destParam.usToneCurveEditorRangeSlider1stMonochrome = this.usToneCurveEditorRangeSlider1stMonochrome;
            destParam.usToneCurveEditorRangeSlider2ndMonochrome = this.usToneCurveEditorRangeSlider2ndMonochrome;
            destParam.usToneCurveEditorRangeSlider3rdMonochrome = this.usToneCurveEditorRangeSlider3rdMonochrome;
            destParam.usToneCurveEditorRangeSlider4thMonochrome = this.usToneCurveEditorRangeSlider4thMonochrome;
            destParam.usToneCurveEditorRangeSlider5thMonochrome = this.usToneCurveEditorRangeSlider5thMonochrome;
            destParam.srColorModeEffectSlider = this.srColorModeEffectSlider;
            destParam.srMonochromeToneEffectSlider = this.srMonochromeToneEffectSlider;
            destParam.srColorAberrationControl = this.srColorAberrationControl;
            destParam.bVignettingProfileSwitchColor = this.bVignettingProfileSwitchColor;
            destParam.srVignettingManualRadiusColor = this.srVignettingManualRadiusColor;
            destParam.srVignettingManualAmountColor = this.srVignettingManualAmountColor;
            destParam.bVignettingProfileSwitchMonochrome = this.bVignettingProfileSwitchMonochrome;
            destParam.srVignettingManualRadiusMonochrome = this.srVignettingManualRadiusMonochrome;
            destParam.srVignettingManualAmountMonochrome = this.srVignettingManualAmountMonochrome;
            destParam.bDistortionProfileSwitchColor = this.bDistortionProfileSwitchColor;
            destParam.srDistortionProfileControlColor = this.srDistortionProfileControlColor;
            destParam.bDistortionProfileSwitchMonochrome = this.bDistortionProfileSwitchMonochrome;
            destParam.srDistortionProfileControlMonochrome = this.srDistortionProfileControlMonochrome;
            destParam.bDiffractionSwitchColor = this.bDiffractionSwitchColor;
            destParam.bDiffractionSwitchMonochrome = this.bDiffractionSwitchMonochrome;
            destParam.eToneCurveEditorStringColor = this.eToneCurveEditorStringColor;
            destParam.pToneCurveEditorPointsColor = this.pToneCurveEditorPointsColor;
            destParam.eToneurveEditorStringMonochrome = this.eToneurveEditorStringMonochrome;
            destParam.pToneCurveEditorPointsMonochrome = this.pToneCurveEditorPointsMonochrome;
            destParam.bDistortionAllowedOFF = this.bDistortionAllowedOFF;
            destParam.bColorAberrationAllowedOFF = this.bColorAberrationAllowedOFF;
            destParam.bDistCorrectionEffect = this.bDistCorrectionEffect;
            destParam.bCACorrectionEffect = this.bCACorrectionEffect;
            destParam.bVignettingCorrectionEffect = this.bVignettingCorrectionEffect;
            destParam.srBrightnessValue = this.srBrightnessValue;
            destParam.pMakerNoteData = this.pMakerNoteData;
            destParam.uiMakerNoteOffset = this.uiMakerNoteOffset;
            destParam.pRawIFDData = this.pRawIFDData;
            destParam.uiRawIFDOffset = this.uiRawIFDOffset;
            destParam.pToneCurveEditorHistogramMonochrome = this.pToneCurveEditorHistogramMonochrome;
            destParam.eDuoTonePreset = this.eDuoTonePreset;
        }

        /// <summary>
        /// フィールド有無フラグを除いて調整パラメータをコピーする
        /// </summary>
        /// <param name="destParam">コピー先の調整パラメータクラス</param>
        public void copy_WithoutFieldPresent(ref ClassAdjustmentParameters destParam)
        {
            // The destination's six live presence words are saved first, then restored after the
            // full copy. Values change, but the destination still reports its own set of present
            // items. Org words are not saved and end up equal to this instance's. Example:
            // destination ulFieldPresents0 is 0x0000000F and this instance's is 0xFFFFFFFF.
            // Afterwards the destination's ulFieldPresents0 is still 0x0000000F, while its
            // ulFieldPresents0Org matches this instance's.
            uint fieldPresents0 = destParam.ulFieldPresents0;
            uint fieldPresents1 = destParam.ulFieldPresents1;
            uint fieldPresents2 = destParam.ulFieldPresents2;
            uint fieldPresents3 = destParam.ulFieldPresents3;
            uint fieldPresents4 = destParam.ulFieldPresents4;
            uint fieldPresents5 = destParam.ulFieldPresents5;

            // The order is required: the saves above must come before this call, because copy
            // overwrites all six live words.
            this.copy(ref destParam);

            // Puts back the words saved before the copy. Any presence change made by copy is
            // discarded here.
            destParam.ulFieldPresents0 = fieldPresents0;
            destParam.ulFieldPresents1 = fieldPresents1;
            destParam.ulFieldPresents2 = fieldPresents2;
            destParam.ulFieldPresents3 = fieldPresents3;
            destParam.ulFieldPresents4 = fieldPresents4;
            destParam.ulFieldPresents5 = fieldPresents5;
        }

        /// <summary>
        /// 自動調整パラメータをコピーする
        /// </summary>
        /// <param name="destParam">コピー先の調整パラメータクラス</param>
        public void copyAutoParam(ref ClassAdjustmentParameters destParam)
        {
            // Writes a narrower set than copy: adjustment switches; the exposure, tone, noise,
            // aberration, defringe range, film grain, vignetting and white balance rationals;
            // trimming and aspect ratio; tone curve data; shading correction; lens profile
            // switches; the live and Org presence words; and the maker-note and raw IFD
            // address/offset pairs. Image size, rotation, sensor model, process version, ISO,
            // F-number, shutter speed, zoom rectangles and bAutoProcess keep the destination's
            // values.
            destParam.bFilmGrainSwitch = this.bFilmGrainSwitch;
            destParam.bVignettingEffectSwitch = this.bVignettingEffectSwitch;
            destParam.eColorAberrationSwitch = this.eColorAberrationSwitch;
            destParam.eColorMode = this.eColorMode;
            destParam.eDefringeSwitch = this.eDefringeSwitch;
            destParam.eWhiteBalancePreset = this.eWhiteBalancePreset;
            destParam.srBandingNoiseColor = this.srBandingNoiseColor;
            destParam.srBandingNoiseMonochrome = this.srBandingNoiseMonochrome;
            destParam.srResidualColor = this.srResidualColor;
            destParam.srResidualMonochrome = this.srResidualMonochrome;
            destParam.srChromaNoiseColor = this.srChromaNoiseColor;
            destParam.srColorAberrationBlue = this.srColorAberrationBlue;
            destParam.srColorAberrationProfile = this.srColorAberrationProfile;
            destParam.srColorAberrationRed = this.srColorAberrationRed;
            destParam.srContrastColor = this.srContrastColor;
            destParam.srContrastMonochrome = this.srContrastMonochrome;
            destParam.srDefringeGreenRange = this.srDefringeGreenRange;
            destParam.srDefringeMagentaRange = this.srDefringeMagentaRange;
            destParam.srExposureColor = this.srExposureColor;
            destParam.srExposureMonochrome = this.srExposureMonochrome;
            destParam.srFilmGrainRoughness = this.srFilmGrainRoughness;
            destParam.srFilmGrainSize = this.srFilmGrainSize;
            destParam.srHighlightColor = this.srHighlightColor;
            destParam.srHighlightCorrection = this.srHighlightCorrection;
            destParam.srHighlightMonochrome = this.srHighlightMonochrome;
            destParam.srLumaNoiseColor = this.srLumaNoiseColor;
            destParam.srLumaNoiseMonochrome = this.srLumaNoiseMonochrome;
            destParam.srSaturationColor = this.srSaturationColor;
            destParam.srShadowColor = this.srShadowColor;
            destParam.srShadowMonochrome = this.srShadowMonochrome;
            destParam.srSharpnessColor = this.srSharpnessColor;
            destParam.srSharpnessMonochrome = this.srSharpnessMonochrome;
            destParam.srVignettingEffectAmount = this.srVignettingEffectAmount;
            destParam.srVignettingEffectMidpoint = this.srVignettingEffectMidpoint;
            destParam.srX3FillLightColor = this.srX3FillLightColor;
            destParam.srX3FillLightMonochrome = this.srX3FillLightMonochrome;
            destParam.ssDefringeGreenHue = this.ssDefringeGreenHue;
            destParam.ssDefringeMagentaHue = this.ssDefringeMagentaHue;
            destParam.usColorAdjustBlue = this.usColorAdjustBlue;
            destParam.usColorAdjustGreen = this.usColorAdjustGreen;
            destParam.usColorAdjustRed = this.usColorAdjustRed;
            destParam.usColorMixingBlue = this.usColorMixingBlue;
            destParam.usColorMixingGreen = this.usColorMixingGreen;
            destParam.usColorMixingRed = this.usColorMixingRed;
            destParam.usMonochromeToneBlue = this.usMonochromeToneBlue;
            destParam.usMonochromeToneGreen = this.usMonochromeToneGreen;
            destParam.usMonochromeToneRed = this.usMonochromeToneRed;
            // The presence words are replaced with this instance's words, not merged. The
            // destination may then mark items present whose values were not part of this subset.
            destParam.ulFieldPresents0 = this.ulFieldPresents0;
            destParam.ulFieldPresents0Org = this.ulFieldPresents0Org;
            destParam.ulFieldPresents1 = this.ulFieldPresents1;
            destParam.ulFieldPresents1Org = this.ulFieldPresents1Org;
            destParam.ulFieldPresents2 = this.ulFieldPresents2;
            destParam.ulFieldPresents2Org = this.ulFieldPresents2Org;
            destParam.ulFieldPresents3 = this.ulFieldPresents3;
            destParam.ulFieldPresents3Org = this.ulFieldPresents3Org;
            destParam.ulFieldPresents4 = this.ulFieldPresents4;
            destParam.ulFieldPresents4Org = this.ulFieldPresents4Org;
            destParam.ulFieldPresents5 = this.ulFieldPresents5;
            destParam.ulFieldPresents5Org = this.ulFieldPresents5Org;
            destParam.srWhiteBalanceTemperature = this.srWhiteBalanceTemperature;
            destParam.usTrimmingLeft = this.usTrimmingLeft;
            destParam.usTrimmingTop = this.usTrimmingTop;
            destParam.usTrimmingRight = this.usTrimmingRight;
            destParam.usTrimmingBottom = this.usTrimmingBottom;
            destParam.eAspectRatio = this.eAspectRatio;
            destParam.bColorHPCorrectionSwitch = this.bColorHPCorrectionSwitch;
            destParam.srColorHPCorrectionLevel = this.srColorHPCorrectionLevel;
            destParam.bMonochromeHPCorrectionSwitch = this.bMonochromeHPCorrectionSwitch;
            destParam.srMonochromeHPCorrectionLevel = this.srMonochromeHPCorrectionLevel;
            destParam.usGCRemovalColor = this.usGCRemovalColor;
            destParam.eMonochromeTonePreset = this.eMonochromeTonePreset;
            destParam.bGPUProcessing = this.bGPUProcessing;
            destParam.stSavedGPUCard = this.stSavedGPUCard;
            destParam.srShadowCurve = this.srShadowCurve;
            destParam.srDarkCurve = this.srDarkCurve;
            destParam.srLightCurve = this.srLightCurve;
            destParam.srHighlightCurve = this.srHighlightCurve;
            destParam.srToneCurveEditorHighlightMonochrome = this.srToneCurveEditorHighlightMonochrome;
            destParam.srToneCurveEditorLightMonochrome = this.srToneCurveEditorLightMonochrome;
            destParam.srToneCurveEditorDarkMonochrome = this.srToneCurveEditorDarkMonochrome;
            destParam.bShadingCorrectionSwitchColor = this.bShadingCorrectionSwitchColor;
            destParam.bShadingCorrectionSwitchMonochrome = this.bShadingCorrectionSwitchMonochrome;
            destParam.srShadingCorrectionRedColor = this.srShadingCorrectionRedColor;
            destParam.srShadingCorrectionBlueColor = this.srShadingCorrectionBlueColor;
            destParam.srShadingCorrectionRedMonochrome = this.srShadingCorrectionRedMonochrome;
            destParam.srShadingCorrectionBlueMonochrome = this.srShadingCorrectionBlueMonochrome;
            destParam.srToneCurveEditorShadowMonochrome = this.srToneCurveEditorShadowMonochrome;
            destParam.usToneCurveEditorRangeSlider1stMonochrome = this.usToneCurveEditorRangeSlider1stMonochrome;
            destParam.usToneCurveEditorRangeSlider2ndMonochrome = this.usToneCurveEditorRangeSlider2ndMonochrome;
            destParam.usToneCurveEditorRangeSlider3rdMonochrome = this.usToneCurveEditorRangeSlider3rdMonochrome;
            destParam.usToneCurveEditorRangeSlider4thMonochrome = this.usToneCurveEditorRangeSlider4thMonochrome;
            destParam.usToneCurveEditorRangeSlider5thMonochrome = this.usToneCurveEditorRangeSlider5thMonochrome;
            destParam.srColorModeEffectSlider = this.srColorModeEffectSlider;
            destParam.srMonochromeToneEffectSlider = this.srMonochromeToneEffectSlider;
            destParam.srColorAberrationControl = this.srColorAberrationControl;
            destParam.bVignettingProfileSwitchColor = this.bVignettingProfileSwitchColor;
            destParam.srVignettingManualRadiusColor = this.srVignettingManualRadiusColor;
            destParam.srVignettingManualAmountColor = this.srVignettingManualAmountColor;
            destParam.bVignettingProfileSwitchMonochrome = this.bVignettingProfileSwitchMonochrome;
            destParam.srVignettingManualRadiusMonochrome = this.srVignettingManualRadiusMonochrome;
            destParam.srVignettingManualAmountMonochrome = this.srVignettingManualAmountMonochrome;
            destParam.bDistortionProfileSwitchColor = this.bDistortionProfileSwitchColor;
            destParam.srDistortionProfileControlColor = this.srDistortionProfileControlColor;
            destParam.bDistortionProfileSwitchMonochrome = this.bDistortionProfileSwitchMonochrome;
            destParam.srDistortionProfileControlMonochrome = this.srDistortionProfileControlMonochrome;
            destParam.bDiffractionSwitchColor = this.bDiffractionSwitchColor;
            destParam.bDiffractionSwitchMonochrome = this.bDiffractionSwitchMonochrome;
            destParam.eToneCurveEditorStringColor = this.eToneCurveEditorStringColor;
            // Point buffer addresses are shared rather than duplicated, so both instances now edit
            // the same tone curve memory.
            destParam.pToneCurveEditorPointsColor = this.pToneCurveEditorPointsColor;
            destParam.eToneurveEditorStringMonochrome = this.eToneurveEditorStringMonochrome;
            destParam.pToneCurveEditorPointsMonochrome = this.pToneCurveEditorPointsMonochrome;
            destParam.usToneCurveEditorRangeSlider1st = this.usToneCurveEditorRangeSlider1st;
            destParam.usToneCurveEditorRangeSlider2nd = this.usToneCurveEditorRangeSlider2nd;
            destParam.usToneCurveEditorRangeSlider3rd = this.usToneCurveEditorRangeSlider3rd;
            destParam.usToneCurveEditorRangeSlider4th = this.usToneCurveEditorRangeSlider4th;
            destParam.usToneCurveEditorRangeSlider5th = this.usToneCurveEditorRangeSlider5th;
            destParam.eDuoTonePreset = this.eDuoTonePreset;
            // Assigned through fields directly. These reach the same storage as pMakerNoteData,
            // uiMakerNoteOffset, pRawIFDData and uiRawIFDOffset.
            destParam.m_pMakerNoteData = this.m_pMakerNoteData;
            destParam.m_uiMakerNoteOffset = this.m_uiMakerNoteOffset;
            destParam.m_pRawIFDData = this.m_pRawIFDData;
            destParam.m_uiRawIFDOffset = this.m_uiRawIFDOffset;
        }
        #endregion

        #region "更新処理"
        #region "調整パラメータ一括更新"
        /// <summary>
        /// Puts 19 members back to their starting values by building a temporary instance and
        /// copying from it, so the reset targets are whatever the initializers and constructor
        /// produce. For example, usColorAdjustRed returns to 0x8000, srHighlightCorrection to
        /// 10/10, srBandingNoiseColor to 2/4 and bFilmGrainSwitch to false. Presence words, colour
        /// mode, exposure and every other member keep their current values.
        /// </summary>
        public void initAutoParam()
        {
            // The temporary holds no unmanaged memory, since the constructor allocates none. It
            // only serves as a source of starting values.
            ClassAdjustmentParameters paramEx = new ClassAdjustmentParameters();

            // 復元
            this.bFilmGrainSwitch = paramEx.bFilmGrainSwitch;
            this.bVignettingEffectSwitch = paramEx.bVignettingEffectSwitch;
            this.eColorAberrationSwitch = paramEx.eColorAberrationSwitch;
            this.srBandingNoiseColor = paramEx.srBandingNoiseColor;
            this.srBandingNoiseMonochrome = paramEx.srBandingNoiseMonochrome;
            this.srColorAberrationBlue = paramEx.srColorAberrationBlue;
            this.srColorAberrationProfile = paramEx.srColorAberrationProfile;
            this.srColorAberrationRed = paramEx.srColorAberrationRed;
            this.srFilmGrainRoughness = paramEx.srFilmGrainRoughness;
            this.srFilmGrainSize = paramEx.srFilmGrainSize;
            this.srHighlightCorrection = paramEx.srHighlightCorrection;
            this.srVignettingEffectAmount = paramEx.srVignettingEffectAmount;
            this.srVignettingEffectMidpoint = paramEx.srVignettingEffectMidpoint;
            this.usColorAdjustBlue = paramEx.usColorAdjustBlue;
            this.usColorAdjustGreen = paramEx.usColorAdjustGreen;
            this.usColorAdjustRed = paramEx.usColorAdjustRed;
            this.usColorMixingBlue = paramEx.usColorMixingBlue;
            this.usColorMixingGreen = paramEx.usColorMixingGreen;
            this.usColorMixingRed = paramEx.usColorMixingRed;
        }
        /// <summary>
        /// 調整パラメータ一括更新
        /// </summary>
        /// <param name="preParam">調整パラメータクラス</param>
        //コピー(自動更新のパラメータのみ)
        public void SyncAuto(ClassAdjustmentParameters preParam)
        {
            // 自動調整更新
            this.bFilmGrainSwitch = preParam.bFilmGrainSwitch;
            // Copies a fixed list from preParam whatever its presence bits say, and leaves this
            // instance's presence words unchanged. Compared with copyAutoParam, it also takes
            // bAutoProcess, usInCameraToneControl and the GPU members. It does not take contrast,
            // exposure, saturation, luminance noise, tone curve or shading values. A null preParam
            // throws on the first line.
            this.bVignettingEffectSwitch = preParam.bVignettingEffectSwitch;
            this.eColorAberrationSwitch = preParam.eColorAberrationSwitch;
            this.eColorMode = preParam.eColorMode;
            this.eDefringeSwitch = preParam.eDefringeSwitch;
            this.eWhiteBalancePreset = preParam.eWhiteBalancePreset;
            this.srBandingNoiseColor = preParam.srBandingNoiseColor;
            this.srBandingNoiseMonochrome = preParam.srBandingNoiseMonochrome;
            this.srResidualColor = preParam.srResidualColor;
            this.srResidualMonochrome = preParam.srResidualMonochrome;
            this.srChromaNoiseColor = preParam.srChromaNoiseColor;
            this.srColorAberrationBlue = preParam.srColorAberrationBlue;
            this.srColorAberrationProfile = preParam.srColorAberrationProfile;
            this.srColorAberrationRed = preParam.srColorAberrationRed;
            this.srFilmGrainRoughness = preParam.srFilmGrainRoughness;
            this.srFilmGrainSize = preParam.srFilmGrainSize;
            this.ssDefringeGreenHue = preParam.ssDefringeGreenHue;
            this.ssDefringeMagentaHue = preParam.ssDefringeMagentaHue;
            this.usColorAdjustBlue = preParam.usColorAdjustBlue;
            this.usColorAdjustGreen = preParam.usColorAdjustGreen;
            this.usColorAdjustRed = preParam.usColorAdjustRed;
            this.usColorMixingBlue = preParam.usColorMixingBlue;
            this.usColorMixingGreen = preParam.usColorMixingGreen;
            this.usColorMixingRed = preParam.usColorMixingRed;
            this.usMonochromeToneBlue = preParam.usMonochromeToneBlue;
            this.usMonochromeToneGreen = preParam.usMonochromeToneGreen;
            this.usMonochromeToneRed = preParam.usMonochromeToneRed;
            this.srWhiteBalanceTemperature = preParam.srWhiteBalanceTemperature;
            // Trimming moves as four coordinates plus eAspectRatio, matching how Synthesize pairs
            // them.
            this.usTrimmingLeft = preParam.usTrimmingLeft;
            this.usTrimmingTop = preParam.usTrimmingTop;
            this.usTrimmingRight = preParam.usTrimmingRight;
            this.usTrimmingBottom = preParam.usTrimmingBottom;
            this.eAspectRatio = preParam.eAspectRatio;
            this.bColorHPCorrectionSwitch = preParam.bColorHPCorrectionSwitch;
            this.srColorHPCorrectionLevel = preParam.srColorHPCorrectionLevel;
            this.bMonochromeHPCorrectionSwitch = preParam.bMonochromeHPCorrectionSwitch;
            this.srMonochromeHPCorrectionLevel = preParam.srMonochromeHPCorrectionLevel;
            this.usGCRemovalColor = preParam.usGCRemovalColor;
            this.bGPUProcessing = preParam.bGPUProcessing;
            // The GPU card value is an address, so both instances then share it.
            this.stSavedGPUCard = preParam.stSavedGPUCard;
            this.bAutoProcess = preParam.bAutoProcess;
            this.usInCameraToneControl = preParam.usInCameraToneControl;
            this.eDuoTonePreset = preParam.eDuoTonePreset;
        }

        /// <summary>
        /// 調整パラメータ一括更新
        /// </summary>
        /// <param name="srcParam">調整パラメータクラス</param>
        public void Synthesize(ClassAdjustmentParameters srcParam)
        {
            // Merges srcParam item by item. For each item number 0–191, it tests the matching
            // presence bit in the source, and only when that bit is set does the switch copy the
            // member tied to that item. Afterwards it ORs the source's live and Org words into its
            // own. Items absent in the source leave this instance's values alone, so a source
            // whose words are all zero changes nothing. Example: if the source's ulFieldPresents1
            // is 0x00000020, only item 37 passes, and only the case labelled 37 copies a value.
            for (int i = 0; i < 192; i++)
            {

                // The six branches split 0–191 into ranges of 32, one per presence word. Each
                // branch skips to the next item when its bit is clear.
                if ((0 <= i && i <= 31))
                {
                    // For i from 0 to 31 the mask is 1 << i. At i = 31 that int is negative, but
                    // uint & int is evaluated as long with the uint zero-extended, so the test
                    // gives 0x80000000 when bit 31 is set and 0 otherwise.
                    if ((srcParam.ulFieldPresents0 & (1 << i)) == 0)
                    {
                        continue;
                    }
                }
                else if ((32 <= i && i <= 63))
                {
                    // Subtraction binds tighter than shift in C#, so this means 1 << (i - 32).
                    // Item 37 tests bit 5 (mask 0x20) of ulFieldPresents1.
                    if ((srcParam.ulFieldPresents1 & (1 << i - 32)) == 0)
                    {
                        continue;
                    }
                }
                else if ((64 <= i && i <= 95))
                {
                    // Item 70 tests bit 6 (mask 0x40) of ulFieldPresents2.
                    if ((srcParam.ulFieldPresents2 & (1 << i - 64)) == 0)
                    {
                        continue;
                    }
                }
                else if ((96 <= i && i <= 127))
                {
                    // Item 127 tests bit 31 of ulFieldPresents3, the same long-promoted test as
                    // bit 31 of the first word.
                    if ((srcParam.ulFieldPresents3 & (1 << i - 96)) == 0)
                    {
                        continue;
                    }
                }
                else if ((128 <= i && i <= 159))
                {
                    // Item 130 tests bit 2 (mask 0x4) of ulFieldPresents4.
                    if ((srcParam.ulFieldPresents4 & (1 << i - 128)) == 0)
                    {
                        continue;
                    }
                }
                else if ((160 <= i && i <= 191))
                {
                    // Last range: item 191 tests bit 31 of ulFieldPresents5, which is why the loop
                    // stops at 192.
                    if ((srcParam.ulFieldPresents5 & (1 << i - 160)) == 0)
                    {
                        continue;
                    }
                }

                // C# requires distinct case labels, so each item number selects at most one case.
                // An item number with no label reaches default and copies nothing, though its bit
                // is still ORed in after the loop.
                switch (i)
                {
                    case (int)EAdjustmentParameters.FilmGrainSwitch:
                        this.bFilmGrainSwitch = srcParam.bFilmGrainSwitch;
                        break;
                    case (int)EAdjustmentParameters.FlashOn:
                        this.bFlash = srcParam.bFlash;
                        break;
                    case (int)EAdjustmentParameters.VignettingEffectSwitch:
                        this.bVignettingEffectSwitch = srcParam.bVignettingEffectSwitch;
                        break;
                    case (int)EAdjustmentParameters.ChromaticAberRationSwitch:
                        this.eColorAberrationSwitch = srcParam.eColorAberrationSwitch;
                        break;
                    case (int)EAdjustmentParameters.ColorMode:
                        this.eColorMode = srcParam.eColorMode;
                        break;
                    case (int)EAdjustmentParameters.FringeCorrectionSwitch:
                        this.eDefringeSwitch = srcParam.eDefringeSwitch;
                        break;
                    // The ExposureCorrection item carries eProcessMode.
                    case (int)EAdjustmentParameters.ExposureCorrection:
                        this.eProcessMode = srcParam.eProcessMode;
                        break;
                    case (int)EAdjustmentParameters.ProcessVersion:
                        this.eProcessVersion = srcParam.eProcessVersion;
                        break;
                    case (int)EAdjustmentParameters.ImageRotate:
                        this.eRotate = srcParam.eRotate;
                        break;
                    case (int)EAdjustmentParameters.SensorModel:
                        this.eSensorModel = srcParam.eSensorModel;
                        break;
                    case (int)EAdjustmentParameters.WhiteBalancePreset:
                        this.eWhiteBalancePreset = srcParam.eWhiteBalancePreset;
                        break;
                    case (int)EAdjustmentParameters.pCamfileData:
                        this.pCamfileData = srcParam.pCamfileData;
                        break;
                    case (int)EAdjustmentParameters.pLensProfileData:
                        this.pLensProfileData = srcParam.pLensProfileData;
                        break;
                    case (int)EAdjustmentParameters.BandingNoiseColor:
                        this.srBandingNoiseColor = srcParam.srBandingNoiseColor;
                        break;
                    case (int)EAdjustmentParameters.BandingNoiseMonochrome:
                        this.srBandingNoiseMonochrome = srcParam.srBandingNoiseMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ChromaNoiseColor:
                        this.srChromaNoiseColor = srcParam.srChromaNoiseColor;
                        break;
                    case (int)EAdjustmentParameters.ColorAberrationControlBlue:
                        this.srColorAberrationBlue = srcParam.srColorAberrationBlue;
                        break;
                    case (int)EAdjustmentParameters.ColorAberrationControlProfile:
                        this.srColorAberrationProfile = srcParam.srColorAberrationProfile;
                        break;
                    case (int)EAdjustmentParameters.ColorAberrationControlRed:
                        this.srColorAberrationRed = srcParam.srColorAberrationRed;
                        break;
                    case (int)EAdjustmentParameters.ContrastColor:
                        this.srContrastColor = srcParam.srContrastColor;
                        break;
                    case (int)EAdjustmentParameters.ContrastMonochrome:
                        this.srContrastMonochrome = srcParam.srContrastMonochrome;
                        break;
                    case (int)EAdjustmentParameters.DefringeGreenRangeFuzziness:
                        this.srDefringeGreenFuzziness = srcParam.srDefringeGreenFuzziness;
                        break;
                    // The item one past DefringeGreenRangeHue carries srDefringeGreenRange, while
                    // DefringeGreenRangeHue itself, further down, carries ssDefringeGreenHue. The
                    // magenta pair uses the same layout.
                    case (int)EAdjustmentParameters.DefringeGreenRangeHue + 1:
                        this.srDefringeGreenRange = srcParam.srDefringeGreenRange;
                        break;
                    case (int)EAdjustmentParameters.DefringeMagentaRangeFuzziness:
                        this.srDefringeMagentaFuzziness = srcParam.srDefringeMagentaFuzziness;
                        break;
                    case (int)EAdjustmentParameters.DefringeMagentaRangeHue + 1:
                        this.srDefringeMagentaRange = srcParam.srDefringeMagentaRange;
                        break;
                    case (int)EAdjustmentParameters.ExposureBiasCamera:
                        this.srExposureCamera = srcParam.srExposureCamera;
                        break;
                    case (int)EAdjustmentParameters.ExposureColor:
                        this.srExposureColor = srcParam.srExposureColor;
                        break;
                    case (int)EAdjustmentParameters.ExposureMonochrome:
                        this.srExposureMonochrome = srcParam.srExposureMonochrome;
                        break;
                    case (int)EAdjustmentParameters.FilmGrainRoughness:
                        this.srFilmGrainRoughness = srcParam.srFilmGrainRoughness;
                        break;
                    case (int)EAdjustmentParameters.FilmGrainSize:
                        this.srFilmGrainSize = srcParam.srFilmGrainSize;
                        break;
                    case (int)EAdjustmentParameters.HighlightColor:
                        this.srHighlightColor = srcParam.srHighlightColor;
                        break;
                    case (int)EAdjustmentParameters.HighlightCorrectionLevel:
                        this.srHighlightCorrection = srcParam.srHighlightCorrection;
                        break;
                    case (int)EAdjustmentParameters.HighlightMonochrome:
                        this.srHighlightMonochrome = srcParam.srHighlightMonochrome;
                        break;
                    case (int)EAdjustmentParameters.LuminanceNoiseColor:
                        this.srLumaNoiseColor = srcParam.srLumaNoiseColor;
                        break;
                    case (int)EAdjustmentParameters.LuminanceNoiseMonochrome:
                        this.srLumaNoiseMonochrome = srcParam.srLumaNoiseMonochrome;
                        break;
                    case (int)EAdjustmentParameters.SaturationColor:
                        this.srSaturationColor = srcParam.srSaturationColor;
                        break;
                    case (int)EAdjustmentParameters.ShadowColor:
                        this.srShadowColor = srcParam.srShadowColor;
                        break;
                    case (int)EAdjustmentParameters.ShadowMonochrome:
                        this.srShadowMonochrome = srcParam.srShadowMonochrome;
                        break;
                    case (int)EAdjustmentParameters.SharpnessColor:
                        this.srSharpnessColor = srcParam.srSharpnessColor;
                        break;
                    case (int)EAdjustmentParameters.SharpnessMonochrome:
                        this.srSharpnessMonochrome = srcParam.srSharpnessMonochrome;
                        break;
                    case (int)EAdjustmentParameters.VignettingEffectAmount:
                        this.srVignettingEffectAmount = srcParam.srVignettingEffectAmount;
                        break;
                    case (int)EAdjustmentParameters.VignettingEffectMidpoint:
                        this.srVignettingEffectMidpoint = srcParam.srVignettingEffectMidpoint;
                        break;
                    case (int)EAdjustmentParameters.X3FillLightColor:
                        this.srX3FillLightColor = srcParam.srX3FillLightColor;
                        break;
                    case (int)EAdjustmentParameters.X3FillLightMonochrome:
                        this.srX3FillLightMonochrome = srcParam.srX3FillLightMonochrome;
                        break;
                    case (int)EAdjustmentParameters.DefringeGreenRangeHue:
                        this.ssDefringeGreenHue = srcParam.ssDefringeGreenHue;
                        break;
                    case (int)EAdjustmentParameters.DefringeMagentaRangeHue:
                        this.ssDefringeMagentaHue = srcParam.ssDefringeMagentaHue;
                        break;
                    case (int)EAdjustmentParameters.IsoSpeedSetting:
                        this.ulIsoSpeed = srcParam.ulIsoSpeed;
                        break;
                    case (int)EAdjustmentParameters.FNumber:
                        this.urFNumber = srcParam.urFNumber;
                        break;
                    case (int)EAdjustmentParameters.FocalLength:
                        this.urFocalLength = srcParam.urFocalLength;
                        break;
                    case (int)EAdjustmentParameters.ObjectDistance:
                        this.urObjectDistance = srcParam.urObjectDistance;
                        break;
                    case (int)EAdjustmentParameters.ShutterSpeed:
                        this.urShutterSpeed = srcParam.urShutterSpeed;
                        break;
                    // Colour adjust uses three consecutive item numbers: ColorAdjust for red, + 1
                    // for green and + 2 for blue. ColorMixingSetting and MonochromeTone below
                    // follow the same red, green, blue order.
                    case (int)EAdjustmentParameters.ColorAdjust + 2:
                        this.usColorAdjustBlue = srcParam.usColorAdjustBlue;
                        break;
                    case (int)EAdjustmentParameters.ColorAdjust + 1:
                        this.usColorAdjustGreen = srcParam.usColorAdjustGreen;
                        break;
                    case (int)EAdjustmentParameters.ColorAdjust:
                        this.usColorAdjustRed = srcParam.usColorAdjustRed;
                        break;
                    case (int)EAdjustmentParameters.ColorMixingSetting + 2:
                        this.usColorMixingBlue = srcParam.usColorMixingBlue;
                        break;
                    case (int)EAdjustmentParameters.ColorMixingSetting + 1:
                        this.usColorMixingGreen = srcParam.usColorMixingGreen;
                        break;
                    case (int)EAdjustmentParameters.ColorMixingSetting:
                        this.usColorMixingRed = srcParam.usColorMixingRed;
                        break;
                    case (int)EAdjustmentParameters.ImageHeight:
                        this.usHeight = srcParam.usHeight;
                        break;
                    case (int)EAdjustmentParameters.MonochromeTone + 2:
                        this.usMonochromeToneBlue = srcParam.usMonochromeToneBlue;
                        break;
                    case (int)EAdjustmentParameters.MonochromeTone + 1:
                        this.usMonochromeToneGreen = srcParam.usMonochromeToneGreen;
                        break;
                    case (int)EAdjustmentParameters.MonochromeTone:
                        this.usMonochromeToneRed = srcParam.usMonochromeToneRed;
                        break;
                    case (int)EAdjustmentParameters.ImageWidth:
                        this.usWidth = srcParam.usWidth;
                        break;
                    case (int)EAdjustmentParameters.ImageSizeStandardProfile:
                        this.eImageSize = srcParam.eImageSize;
                        break;
                    case (int)EAdjustmentParameters.ColorSpaceStandardProfile:
                        this.eColorSpace = srcParam.eColorSpace;
                        break;
                    case (int)EAdjustmentParameters.FlashExposureStandardProfile:
                        this.srFlashExposure = srcParam.srFlashExposure;
                        break;
                    case (int)EAdjustmentParameters.UniqueIDStandardProfile:
                        this.pImageUniqueID = srcParam.pImageUniqueID;
                        break;
                    case (int)EAdjustmentParameters.WindowIduniqueID:
                        this.usWindowID = srcParam.usWindowID;
                        break;
                    case (int)EAdjustmentParameters.WindowIDDCTemperature:
                        this.srWhiteBalanceTemperature = srcParam.srWhiteBalanceTemperature;
                        break;
                    // Each of the four trimming items also copies eAspectRatio. A source with any
                    // trimming bit set therefore brings its aspect ratio along even when its
                    // AspectRatio bit is clear.
                    case (int)EAdjustmentParameters.TrimmingLeftDisplay:
                        this.eAspectRatio = srcParam.eAspectRatio;
                        this.usTrimmingLeft = srcParam.usTrimmingLeft;
                        break;
                    case (int)EAdjustmentParameters.TrimmingTopDisplay:
                        this.eAspectRatio = srcParam.eAspectRatio;
                        this.usTrimmingTop = srcParam.usTrimmingTop;
                        break;
                    case (int)EAdjustmentParameters.TrimmingWidthDisplay:
                        this.eAspectRatio = srcParam.eAspectRatio;
                        this.usTrimmingRight = srcParam.usTrimmingRight;
                        break;
                    case (int)EAdjustmentParameters.TrimmingHeightDisplay:
                        this.eAspectRatio = srcParam.eAspectRatio;
                        this.usTrimmingBottom = srcParam.usTrimmingBottom;
                        break;
                    case (int)EAdjustmentParameters.HPColorCorrectionSwitch:
                        this.bColorHPCorrectionSwitch = srcParam.bColorHPCorrectionSwitch;
                        break;
                    case (int)EAdjustmentParameters.HPColorCorrectionLevelDisplay:
                        this.srColorHPCorrectionLevel = srcParam.srColorHPCorrectionLevel;
                        break;
                    case (int)EAdjustmentParameters.HPMonochromeCorrectionSwitch:
                        this.bMonochromeHPCorrectionSwitch = srcParam.bMonochromeHPCorrectionSwitch;
                        break;
                    case (int)EAdjustmentParameters.HPMonochromeCorrectionLevelDisplay:
                        this.srMonochromeHPCorrectionLevel = srcParam.srMonochromeHPCorrectionLevel;
                        break;
                    case (int)EAdjustmentParameters.Bracket:
                        this.usBracket = srcParam.usBracket;
                        break;
                    case (int)EAdjustmentParameters.Burst:
                        this.usBurst = srcParam.usBurst;
                        break;
                    case (int)EAdjustmentParameters.WhiteBalanceShootingCondition:
                        this.eWB_Desc = srcParam.eWB_Desc;
                        break;
                    case (int)EAdjustmentParameters.ColorModeShootingCondition:
                        this.eCM_Desc = srcParam.eCM_Desc;
                        break;
                    case (int)EAdjustmentParameters.expnetDisplay:
                        this.srExpnet = srcParam.srExpnet;
                        break;
                    case (int)EAdjustmentParameters.exptimeDisplay:
                        this.srExptime = srcParam.srExptime;
                        break;
                    // The BinningMode item carries eFocus, and the BinningSetting item that
                    // follows carries the binning setting field.
                    case (int)EAdjustmentParameters.BinningMode:
                        this.eFocus = srcParam.eFocus;
                        break;
                    case (int)EAdjustmentParameters.BinningSetting:
                        this.m_eBinningSetting = srcParam.m_eBinningSetting;
                        break;
                    case (int)EAdjustmentParameters.ResidualColor:
                        this.srResidualColor = srcParam.srResidualColor;
                        break;
                    case (int)EAdjustmentParameters.ResidualMonochrome:
                        this.srResidualMonochrome = srcParam.srResidualMonochrome;
                        break;
                    case (int)EAdjustmentParameters.GCRemovalColor:
                        this.usGCRemovalColor = srcParam.usGCRemovalColor;
                        break;
                    case (int)EAdjustmentParameters.DCCroppingRaw:
                        this.usDCCroppingRaw = srcParam.usDCCroppingRaw;
                        break;
                    case (int)EAdjustmentParameters.PreviewRawWidth:
                        this.usPreviewRawWidth = srcParam.usPreviewRawWidth;
                        break;
                    case (int)EAdjustmentParameters.PreviewRawHeight:
                        this.usPreviewRawHeight = srcParam.usPreviewRawHeight;
                        break;
                    case (int)EAdjustmentParameters.AspectRatio:
                        this.eAspectRatio = srcParam.eAspectRatio;
                        break;
                    case (int)EAdjustmentParameters.MonochromeTonePreset:
                        this.eMonochromeTonePreset = srcParam.eMonochromeTonePreset;
                        break;
                    case (int)EAdjustmentParameters.GPUProcessSwitch:
                        this.bGPUProcessing = srcParam.bGPUProcessing;
                        break;
                    // The item one past GPUProcessSwitch carries the stSavedGPUCard address.
                    case (int)EAdjustmentParameters.GPUProcessSwitch + 1:
                        this.stSavedGPUCard = srcParam.stSavedGPUCard;
                        break;
                    case (int)EAdjustmentParameters.PreliminaryFileName:
                        this.pPreliminaryFilename = srcParam.pPreliminaryFilename;
                        break;
                    case (int)EAdjustmentParameters.ToneCurveEditorHistogramColor:
                        this.pToneCurveEditorHistogram = srcParam.pToneCurveEditorHistogram;
                        break;
                    case (int)EAdjustmentParameters.ToneCurveEditorHighlightMonochrome:
                        this.srToneCurveEditorHighlightMonochrome = srcParam.srToneCurveEditorHighlightMonochrome;
                        break;
                    case (int)EAdjustmentParameters.DisplayRatio:
                        this.srDisplayRatio = srcParam.srDisplayRatio;
                        break;
                    case (int)EAdjustmentParameters.ShadowCurveEditor:
                        this.srShadowCurve = srcParam.srShadowCurve;
                        break;
                    case (int)EAdjustmentParameters.DarkCurveEditor:
                        this.srDarkCurve = srcParam.srDarkCurve;
                        break;
                    case (int)EAdjustmentParameters.LightCurveEditor:
                        this.srLightCurve = srcParam.srLightCurve;
                        break;
                    case (int)EAdjustmentParameters.HighlightCurveEditor:
                        this.srHighlightCurve = srcParam.srHighlightCurve;
                        break;
                    case (int)EAdjustmentParameters.ToneCurveEditorLightMonochrome:
                        this.srToneCurveEditorLightMonochrome = srcParam.srToneCurveEditorLightMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ToneCurveEditorDarkMonochrome:
                        this.srToneCurveEditorDarkMonochrome = srcParam.srToneCurveEditorDarkMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomLeft:
                        this.usZoomLeft = srcParam.usZoomLeft;
                        break;
                    case (int)EAdjustmentParameters.ZoomTop:
                        this.usZoomTop = srcParam.usZoomTop;
                        break;
                    case (int)EAdjustmentParameters.ZoomRight:
                        this.usZoomRight = srcParam.usZoomRight;
                        break;
                    case (int)EAdjustmentParameters.ZoomBottom:
                        this.usZoomBottom = srcParam.usZoomBottom;
                        break;
                    // The AutoProcess item carries the first colour tone curve slider. The
                    // AutoProcessCutPoint item carries bAutoProcess, and the two clipping items
                    // carry the shading correction switches.
                    case (int)EAdjustmentParameters.AutoProcess:
                        this.usToneCurveEditorRangeSlider1st = srcParam.usToneCurveEditorRangeSlider1st;
                        break;
                    case (int)EAdjustmentParameters.AutoProcessCutPoint:
                        this.bAutoProcess = srcParam.bAutoProcess;
                        break;
                    case (int)EAdjustmentParameters.HighlightClipping:
                        this.bShadingCorrectionSwitchColor = srcParam.bShadingCorrectionSwitchColor;
                        break;
                    case (int)EAdjustmentParameters.BlackClipping:
                        this.bShadingCorrectionSwitchMonochrome = srcParam.bShadingCorrectionSwitchMonochrome;
                        break;
                    // From here the labels are offsets from ZoomDisplayLeft, with one member per
                    // offset from + 3 to + 16 and from + 19 to + 53. A present bit whose number
                    // matches no label anywhere in the switch falls to default.
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 3:
                        this.srShadingCorrectionRedColor = srcParam.srShadingCorrectionRedColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 4:
                        this.srShadingCorrectionBlueColor = srcParam.srShadingCorrectionBlueColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 5:
                        this.srShadingCorrectionRedMonochrome = srcParam.srShadingCorrectionRedMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 6:
                        this.srShadingCorrectionBlueMonochrome = srcParam.srShadingCorrectionBlueMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 7:
                        this.srToneCurveEditorShadowMonochrome = srcParam.srToneCurveEditorShadowMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 8:
                        this.usToneCurveEditorRangeSlider2nd = srcParam.usToneCurveEditorRangeSlider2nd;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 9:
                        this.usToneCurveEditorRangeSlider3rd = srcParam.usToneCurveEditorRangeSlider3rd;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 10:
                        this.usToneCurveEditorRangeSlider4th = srcParam.usToneCurveEditorRangeSlider4th;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 11:
                        this.usToneCurveEditorRangeSlider5th = srcParam.usToneCurveEditorRangeSlider5th;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 12:
                        this.usZoomDisplayLeft = srcParam.usZoomDisplayLeft;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 13:
                        this.usZoomDisplayTop = srcParam.usZoomDisplayTop;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 14:
                        this.usZoomDisplayRight = srcParam.usZoomDisplayRight;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 15:
                        this.usZoomDisplayBottom = srcParam.usZoomDisplayBottom;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 16:
                        this.usInCameraToneControl = srcParam.usInCameraToneControl;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 19:
                        this.usToneCurveEditorRangeSlider1stMonochrome = srcParam.usToneCurveEditorRangeSlider1stMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 20:
                        this.usToneCurveEditorRangeSlider2ndMonochrome = srcParam.usToneCurveEditorRangeSlider2ndMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 21:
                        this.usToneCurveEditorRangeSlider3rdMonochrome = srcParam.usToneCurveEditorRangeSlider3rdMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 22:
                        this.usToneCurveEditorRangeSlider4thMonochrome = srcParam.usToneCurveEditorRangeSlider4thMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 23:
                        this.usToneCurveEditorRangeSlider5thMonochrome = srcParam.usToneCurveEditorRangeSlider5thMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 24:
                        this.srColorModeEffectSlider = srcParam.srColorModeEffectSlider;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 25:
                        this.srMonochromeToneEffectSlider = srcParam.srMonochromeToneEffectSlider;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 26:
                        this.srColorAberrationControl = srcParam.srColorAberrationControl;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 27:
                        this.bVignettingProfileSwitchColor = srcParam.bVignettingProfileSwitchColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 28:
                        this.srVignettingManualRadiusColor = srcParam.srVignettingManualRadiusColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 29:
                        this.srVignettingManualAmountColor = srcParam.srVignettingManualAmountColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 30:
                        this.bVignettingProfileSwitchMonochrome = srcParam.bVignettingProfileSwitchMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 31:
                        this.srVignettingManualRadiusMonochrome = srcParam.srVignettingManualRadiusMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 32:
                        this.srVignettingManualAmountMonochrome = srcParam.srVignettingManualAmountMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 33:
                        this.bDistortionProfileSwitchColor = srcParam.bDistortionProfileSwitchColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 34:
                        this.srDistortionProfileControlColor = srcParam.srDistortionProfileControlColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 35:
                        this.bDistortionProfileSwitchMonochrome = srcParam.bDistortionProfileSwitchMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 36:
                        this.srDistortionProfileControlMonochrome = srcParam.srDistortionProfileControlMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 37:
                        this.bDiffractionSwitchColor = srcParam.bDiffractionSwitchColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 38:
                        this.bDiffractionSwitchMonochrome = srcParam.bDiffractionSwitchMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 39:
                        this.eToneCurveEditorStringColor = srcParam.eToneCurveEditorStringColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 40:
                        // Pointer cases such as this one copy only the address, leaving both
                        // instances on the same buffer.
                        this.pToneCurveEditorPointsColor = srcParam.pToneCurveEditorPointsColor;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 41:
                        this.eToneurveEditorStringMonochrome = srcParam.eToneurveEditorStringMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 42:
                        this.pToneCurveEditorPointsMonochrome = srcParam.pToneCurveEditorPointsMonochrome;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 43:
                        this.bDistortionAllowedOFF = srcParam.bDistortionAllowedOFF;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 44:
                        this.bColorAberrationAllowedOFF = srcParam.bColorAberrationAllowedOFF;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 45:
                        this.bDistCorrectionEffect = srcParam.bDistCorrectionEffect;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 46:
                        this.bCACorrectionEffect = srcParam.bCACorrectionEffect;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 47:
                        this.bVignettingCorrectionEffect = srcParam.bVignettingCorrectionEffect;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 48:
                        this.srBrightnessValue = srcParam.srBrightnessValue;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 49:
                        this.pMakerNoteData = srcParam.pMakerNoteData;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 50:
                        this.uiMakerNoteOffset = srcParam.uiMakerNoteOffset;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 51:
                        this.pRawIFDData = srcParam.pRawIFDData;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 52:
                        this.uiRawIFDOffset = srcParam.uiRawIFDOffset;
                        break;
                    case (int)EAdjustmentParameters.ZoomDisplayLeft + 53:
                        this.pToneCurveEditorHistogramMonochrome = srcParam.pToneCurveEditorHistogramMonochrome;
                        break;
                    case (int)EAdjustmentParameters.duoTonePreset:
                        this.eDuoTonePreset = srcParam.eDuoTonePreset;
                        break;
                    // continue here acts like break, since nothing follows the switch inside the
                    // loop body.
                    default: continue;
                }
            }

            // Presence words are merged with OR rather than replaced, so a bit set in either
            // instance stays set. For example, 0x00000003 merged with a source's 0x00000006 gives
            // 0x00000007. No bit, live or Org, is cleared here.
            this.ulFieldPresents0 |= srcParam.ulFieldPresents0;
            this.ulFieldPresents0Org |= srcParam.ulFieldPresents0Org;
            this.ulFieldPresents1 |= srcParam.ulFieldPresents1;
            this.ulFieldPresents1Org |= srcParam.ulFieldPresents1Org;
            this.ulFieldPresents2 |= srcParam.ulFieldPresents2;
            this.ulFieldPresents2Org |= srcParam.ulFieldPresents2Org;
            this.ulFieldPresents3 |= srcParam.ulFieldPresents3;
            this.ulFieldPresents3Org |= srcParam.ulFieldPresents3Org;
            this.ulFieldPresents4 |= srcParam.ulFieldPresents4;
            this.ulFieldPresents4Org |= srcParam.ulFieldPresents4Org;
            this.ulFieldPresents5 |= srcParam.ulFieldPresents5;
            this.ulFieldPresents5Org |= srcParam.ulFieldPresents5Org;
        }
        #endregion 

        /// <summary>
        /// 調整パラメータのトーンカーブエディター用データを初期化する。
        /// </summary>
        public void initToneCurvePoints()
        {
            // Each of the four tone curve pointers is filled only while it is IntPtr.Zero.
            // Repeated calls keep existing buffers, and an address shared from another instance is
            // left in place. The two point buffers come from AllocHGlobal and the two histogram
            // buffers from AllocCoTaskMem, so freeing them takes Marshal.FreeHGlobal and
            // Marshal.FreeCoTaskMem respectively.
            if (this.pToneCurveEditorPointsColor == IntPtr.Zero)
            {
                this.pToneCurveEditorPointsColor = createToneCurvePtrData();
            }
            if (this.pToneCurveEditorPointsMonochrome == IntPtr.Zero)
            {
                this.pToneCurveEditorPointsMonochrome = createToneCurvePtrData();
            }

            // Colour and monochrome histograms each get their own 128-byte block, so they never
            // share memory at creation.
            if (this.pToneCurveEditorHistogram == IntPtr.Zero)
            {
                this.pToneCurveEditorHistogram = getToneCurveEditorHistogram();
            }
            if (this.pToneCurveEditorHistogramMonochrome == IntPtr.Zero)
            {
                this.pToneCurveEditorHistogramMonochrome = getToneCurveEditorHistogram();
            }
        }

        /// <summary>
        /// 調整パラメータのトーンカーブエディター用データを初期化する。
        /// </summary>
        private IntPtr createToneCurvePtrData()
        {
            // A new short array is all zeros, so the 256 entries turn into 256 × 2 = 512 zero
            // bytes.
            short[] tbl = new short[256];
            byte[] bytearray = new byte[tbl.Length * 2];
            // BitConverter.GetBytes follows the machine's byte order, so each short becomes two
            // bytes in that order. With every entry zero, the order does not change the content.
            for (int i = 0; i < tbl.Length; i++)
            {
                byte[] byteValue = BitConverter.GetBytes(tbl[i]);
                int index = i * 2;
                bytearray[index] = byteValue[0];
                bytearray[index + 1] = byteValue[1];
            }
            // AllocHGlobal does not clear memory, so the Copy that follows is what makes the block
            // zero. The requested size of 512 bytes matches bytearray.Length. The caller owns the
            // returned block, and AllocHGlobal throws OutOfMemoryException when it cannot
            // allocate.
            IntPtr ret = Marshal.AllocHGlobal(tbl.Length * 2);
            Marshal.Copy(bytearray, 0, ret, bytearray.Length);
            return ret;
        }

        /// <summary>
        /// 調整パラメータのトーンカーブエディター用データを初期化する。
        /// </summary>
        private IntPtr getToneCurveEditorHistogram()
        {
            // The array only supplies the length 128; its contents are never read.
            char[] val = new char[128];
            // Marshal.SizeOf(typeof(char)) gives the marshalled size of char, which is 1 byte, so
            // this requests 1 × 128 = 128 bytes. AllocCoTaskMem does not clear the block, so its
            // contents start undefined.
            return Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * val.Length);
        }
        #endregion

        #region "構造体"
        /// <summary>
        /// Signed numerator and denominator held as two 32-bit ints. Nothing reduces or checks the
        /// fraction, so 2/4 and 1/2 stay distinct field values, and a default instance is 0/0. As a
        /// struct, it is copied whole on every assignment.
        /// </summary>
        public struct SRATIONAL
        {
            private int m_slNum;
            private int m_slDen;

            public int slNum
            {
                get { return m_slNum; }
                set { m_slNum = value; }
            }
            public int slDen
            {
                get { return m_slDen; }
                set { m_slDen = value; }
            }
        }

        /// <summary>
        /// Unsigned version of the same pair, used for the capture rationals that start at 0/1.
        /// Copied whole on assignment like SRATIONAL.
        /// </summary>
        public struct RATIONAL
        {
            private uint m_ulNum;
            private uint m_ulDen;

            public uint ulNum
            {
                get { return m_ulNum; }
                set { m_ulNum = value; }
            }
            public uint ulDen
            {
                get { return m_ulDen; }
                set { m_ulDen = value; }
            }
        }

        /// <summary>
        /// Four ints in the order left, top, right, bottom, with nothing checking that right ≥ left
        /// or bottom ≥ top. rcLoupeLockImagePixel is its only use here, and only clone and copy
        /// transfer it.
        /// </summary>
        public struct RECT
        {
            private int m_left;
            private int m_top;
            private int m_right;
            private int m_bottom;

            public int left
            {
                get { return m_left; }
                set { m_left = value; }
            }
            public int top
            {
                get { return m_top; }
                set { m_top = value; }
            }
            public int right
            {
                get { return m_right; }
                set { m_right = value; }
            }
            public int bottom
            {
                get { return m_bottom; }
                set { m_bottom = value; }
            }
        }
        #endregion

    }
}
