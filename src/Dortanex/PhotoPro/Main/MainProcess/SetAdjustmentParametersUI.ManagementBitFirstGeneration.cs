/*
 * Builds the presence mask of adjustment parameter fields from a capability record. It zeroes the
 * field count and six presence words, then calls SetFieldPresents once per field index from 0 to
 * 164. Some indices are set unconditionally. The rest depend on a capability value being non-zero,
 * true, or having a maximum different from its minimum. The finished count and words are then
 * copied into the matching Org fields as a snapshot. The capability record is only read; all
 * output goes into the adjustment object passed in.
 */
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// MainProcessクラスの追加機能
    /// 現像パラメータの存在確認制御管理機能
    /// </summary>
    public partial class SetAdjustmentParametersUI
    {
        /// <summary>
        /// Recomputes, from scratch, which adjustment fields clAdjustment reports as present, using
        /// only values read from clsDllCapability. No value is returned; the effect is the changed
        /// presence words, count and Org copies on clAdjustment. Both arguments are dereferenced
        /// without a null check, so a null argument throws on first use. The step members such as
        /// srExposureColorStep are also read through, so they must be non-null.
        /// </summary>
        public static void AdjustmentParametersManagementBitFirstGeneration(ClassAdjustmentParameters clAdjustment, Manager.ImageProcessingManager.ClassDllCapabilityData clsDllCapability)
        {
            // 現存するパラメータフィールドとその数をクリア
            clAdjustment.usNumberOfFieldsInner = 0;

            // All six words are zeroed before any index is set. The method only ever calls
            // SetFieldPresents and never clears a flag itself. Without this reset, a flag left by
            // an earlier call with a different capability record would still be reported as
            // present.
            clAdjustment.ulFieldPresents0 = 0;
            clAdjustment.ulFieldPresents1 = 0;
            clAdjustment.ulFieldPresents2 = 0;
            clAdjustment.ulFieldPresents3 = 0;
            clAdjustment.ulFieldPresents4 = 0;
            clAdjustment.ulFieldPresents5 = 0;

            // ディジタル現像パラメータの存在設定
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 0);	// ビット設定

            // 常に存在
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 1);
            // Indices 0 to 13 do not depend on the capability record. Every call of this method
            // reports them as present, even for an all-zero record.
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 2);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 3);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 4);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 5);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 6);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 7);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 8);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 9);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 10);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 11);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 12);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 13);

            // A numeric mode counts as supported whenever it is non-zero. A usProcessMode of 0
            // leaves index 14 clear, and any other value, such as 1, sets it.
            if (clsDllCapability.usProcessMode != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 14);
            }

            // From here on, a step member counts as available when its slNum is non-zero. For
            // example, srExposureColorStep.slNum = 5 sets index 15, while slNum = 0 leaves it
            // clear. No other part of the step is examined.
            if (clsDllCapability.srExposureColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 15);
            }

            if (clsDllCapability.srContrastColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 16);
            }

            if (clsDllCapability.srShadowColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 17);
            }

            if (clsDllCapability.srHighlightColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 18);
            }

            if (clsDllCapability.srSaturationColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 19);
            }

            if (clsDllCapability.srSharpnessColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 20);
            }

            if (clsDllCapability.srX3FillLightColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 21);
            }

            // The monochrome indices 22 to 27 are tested on their own step members, separately
            // from the colour indices 15 to 21. A record can therefore enable a colour adjustment
            // without its monochrome counterpart, or the reverse.
            if (clsDllCapability.srExposureMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 22);
            }

            if (clsDllCapability.srContrastMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 23);
            }

            if (clsDllCapability.srShadowMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 24);
            }

            if (clsDllCapability.srHighlightMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 25);
            }

            if (clsDllCapability.srSharpnessMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 26);
            }

            if (clsDllCapability.srX3FillLightMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 27);
            }

            // Index 28 follows the same slNum rule and has no colour or monochrome variant.
            if (clsDllCapability.srHighlightCorrectionStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 28);
            }

            // For paired limits, the field counts as present when Max and Min differ. Red Max 100
            // with Min 100 leaves index 29 clear, while Max 200 with Min 0 sets it. Only equality
            // is tested, so a Max below its Min still sets the index.
            if (clsDllCapability.usColorAdjustRedMax != clsDllCapability.usColorAdjustRedMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 29);
            }

            if (clsDllCapability.usColorAdjustGreenMax != clsDllCapability.usColorAdjustGreenMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 30);
            }

            if (clsDllCapability.usColorAdjustBlueMax != clsDllCapability.usColorAdjustBlueMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 31);
            }

            // Index 32 is decided by usWhiteBalancePreset alone. The white balance temperature
            // step is tested separately much later, for index 68.
            if (clsDllCapability.usWhiteBalancePreset != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 32);
            }

            if (clsDllCapability.usColorMode != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 33);
            }

            // The noise indices 34 to 38 use the slNum rule. Chroma noise has only a colour step
            // here, and luma and banding noise have both colour and monochrome steps.
            if (clsDllCapability.srChromaNoiseColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 34);
            }

            if (clsDllCapability.srLumaNoiseColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 35);
            }

            if (clsDllCapability.srBandingNoiseColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 36);
            }

            if (clsDllCapability.srLumaNoiseMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 37);
            }

            if (clsDllCapability.srBandingNoiseMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 38);
            }

            // Index 39 comes from the aberration switch value. Indices 40 to 42 are tested on
            // their own step counts, so they can be set even when usColorAberrationSwitch is 0.
            if (clsDllCapability.usColorAberrationSwitch != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 39);
            }

            if (clsDllCapability.srColorAberrationProfileStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 40);
            }

            if (clsDllCapability.srColorAberrationRedStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 41);
            }

            if (clsDllCapability.srColorAberrationBlueStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 42);
            }

            if (clsDllCapability.usDefringeSwitch != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 43);
            }

            // Unlike the neighbouring step members, ssDefringeGreenHueStep is a plain value
            // compared with zero directly. Any non-zero value, negative ones included, sets index
            // 44. Index 47 works the same way for magenta.
            if (clsDllCapability.ssDefringeGreenHueStep != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 44);
            }

            if (clsDllCapability.srDefringeGreenRangeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 45);
            }

            if (clsDllCapability.srDefringeGreenFuzzinessStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 46);
            }

            if (clsDllCapability.ssDefringeMagentaHueStep != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 47);
            }

            if (clsDllCapability.srDefringeMagentaRangeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 48);
            }

            if (clsDllCapability.srDefringeMagentaFuzzinessStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 49);
            }

            // Colour mixing reuses the Max-differs-from-Min rule on separate red, green and blue
            // limits, giving indices 50, 51 and 52.
            if (clsDllCapability.usColorMixingRedMax != clsDllCapability.usColorMixingRedMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 50);
            }

            if (clsDllCapability.usColorMixingGreenMax != clsDllCapability.usColorMixingGreenMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 51);
            }

            if (clsDllCapability.usColorMixingBlueMax != clsDllCapability.usColorMixingBlueMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 52);
            }

            // フィルムグレイン効果スイッチ
            if (clsDllCapability.bFilmGrainSwitch)
            {
                // Index 53 is the film grain switch, taken straight from the boolean
                // bFilmGrainSwitch.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 53);
            }

            // フィルムグレイン効果スイッチが ON(true)なら、以下の各プロパティが有効
            if (clsDllCapability.srFilmGrainSizeStep.slNum != 0)
            {
                // Although the preceding comment ties these properties to the switch being ON,
                // indices 54 and 55 are chosen only from their own slNum values. Index 54 can
                // therefore be set while index 53 stays clear.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 54);
            }

            if (clsDllCapability.srFilmGrainRoughnessStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 55);
            }

            // 周辺光量補正効果スイッチ
            if (clsDllCapability.bVignettingEffectSwitch)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 56);
            }

            // 周辺光量補正効果スイッチが ON(true)なら、以下の各プロパティが有効
            if (clsDllCapability.srVignettingEffectMidpointStep.slNum != 0)
            {
                // As with film grain, the vignetting midpoint (57) and amount (58) indices ignore
                // bVignettingEffectSwitch and depend only on their own step counts.
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 57);
            }

            if (clsDllCapability.srVignettingEffectAmountStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 58);
            }

            // Monochrome tone uses the Max-differs-from-Min rule per colour channel, giving
            // indices 59, 60 and 61.
            if (clsDllCapability.usMonochromeToneRedMax != clsDllCapability.usMonochromeToneRedMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 59);
            }

            if (clsDllCapability.usMonochromeToneGreenMax != clsDllCapability.usMonochromeToneGreenMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 60);
            }

            if (clsDllCapability.usMonochromeToneBlueMax != clsDllCapability.usMonochromeToneBlueMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 61);
            }

            // Indices 62 to 67 are set without any condition, so they are present for every
            // capability record.
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 62);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 63);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 64);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 65);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 66);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 67);

            if (clsDllCapability.srWhiteBalanceTemperatureStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 68);
            }

            // A single test controls four indices. A usTrimmingMode of 0 leaves 69 to 72 all
            // clear, and a value such as 2 sets all four. These four are never set individually.
            if (0 < clsDllCapability.usTrimmingMode)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 69);

                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 70);

                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 71);

                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 72);
            }

            // HP correction pairs a switch index with a level index for colour (73, 74) and for
            // monochrome (75, 76). Each level depends only on its own step count, not on its
            // switch.
            if (clsDllCapability.bColorHPCorrectionSwitch)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 73);
            }

            if (clsDllCapability.srColorHPCorrectionLevelStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 74);
            }

            if (clsDllCapability.bMonochromeHPCorrectionSwitch)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 75);
            }

            if (clsDllCapability.srMonochromeHPCorrectionLevelStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 76);
            }

            // Indices 77 to 83 are unconditional. The calls name their indices explicitly, in the
            // order 77, 78, 79, 80, 83, 81, 82, so index 83 is set before 81 and 82.
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 77);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 78);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 79);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 80);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 83);

            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 81);
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 82);

            // eBinningSetting is compared with 0, so any non-zero binning value sets index 84.
            if (clsDllCapability.eBinningSetting != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 84);
            }

            // The residual indices 85 and 86 follow the same slNum rule, split into colour and
            // monochrome.
            if (clsDllCapability.srResidualColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 85);
            }

            if (clsDllCapability.srResidualMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 86);
            }

            // Index 89 is the next index set after 86. Indices 87 and 88 are set further down by
            // the highlight and light curve steps.
            if (clsDllCapability.usGCRemovalColorMax != clsDllCapability.usGCRemovalColorMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 89);
            }

            // The cropping and preview size limits give indices 90, 91 and 92. Each is set only
            // when its Max differs from its Min.
            if (clsDllCapability.usDCCroppingRawMax != clsDllCapability.usDCCroppingRawMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 90);
            }
            if (clsDllCapability.usPreviewRawWidthMax != clsDllCapability.usPreviewRawWidthMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 91);
            }
            if (clsDllCapability.usPreviewRawHeightMax != clsDllCapability.usPreviewRawHeightMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 92);
            }

            // eAspectRatio is compared with 0, so any non-zero aspect setting sets index 93.
            if (clsDllCapability.eAspectRatio != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 93);
            }

            if (clsDllCapability.usMonochromeTonePreset != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 94);
            }

            // These boolean capabilities map directly to indices 95 to 98. Writing the test as ==
            // true or as true == has the same effect as testing the boolean directly.
            if (clsDllCapability.bGPUProcessing == true)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 95);
            }

            if (true == clsDllCapability.bstSavedGPUCard)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 96);
            }

            if (true == clsDllCapability.bPreliminaryFilename)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 97);
            }

            if (true == clsDllCapability.bToneCurveEditorHistogram)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 98);
            }

            // The tone curve and curve-step checks name indices out of numeric sequence: 101, 102,
            // 100, 99, 88 and 87. Each check sets exactly the index it names.
            if (clsDllCapability.srDisplayRatioStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 101);
            }

            if (clsDllCapability.srToneCurveEditorHighlightMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 102);
            }

            if (clsDllCapability.srShadowCurveStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 100);
            }

            if (clsDllCapability.srDarkCurveStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 99);
            }

            if (clsDllCapability.srLightCurveStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 88);
            }

            if (clsDllCapability.srHighlightCurveStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 87);
            }

            if (clsDllCapability.srToneCurveEditorLightMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 103);
            }

            if (clsDllCapability.srToneCurveEditorDarkMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 104);
            }

            // Zoom edges use the Max-differs-from-Min rule, with left, top, right and bottom
            // mapped to indices 105, 106, 107 and 108.
            if (clsDllCapability.usZoomLeftMax != clsDllCapability.usZoomLeftMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 105);
            }

            if (clsDllCapability.usZoomTopMax != clsDllCapability.usZoomTopMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 106);
            }

            if (clsDllCapability.usZoomRightMax != clsDllCapability.usZoomRightMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 107);
            }

            if (clsDllCapability.usZoomBottomMax != clsDllCapability.usZoomBottomMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 108);
            }

            // Index 109 is the first colour range slider. Sliders two to five follow later as
            // indices 118 to 121.
            if (clsDllCapability.usToneCurveEditorRangeSlider1stMax != clsDllCapability.usToneCurveEditorRangeSlider1stMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 109);
            }

            // Index 110 is set from the boolean bAutoProcess alone.
            if (clsDllCapability.bAutoProcess)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 110);
            }

            // Shading correction has separate colour and monochrome switches (111, 112). Its red
            // and blue steps (113 to 116) are tested independently of those switches.
            if (clsDllCapability.bShadingCorrectionSwitchColor)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 111);
            }
            if (clsDllCapability.bShadingCorrectionSwitchMonochrome)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 112);
            }

            if (clsDllCapability.srShadingCorrectionRedColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 113);
            }
            if (clsDllCapability.srShadingCorrectionBlueColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 114);
            }
            if (clsDllCapability.srShadingCorrectionRedMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 115);
            }
            if (clsDllCapability.srShadingCorrectionBlueMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 116);
            }
            // Index 117 is the monochrome shadow step of the tone curve editor. It is tested here,
            // after the shading indices, and follows the same slNum rule.
            if (clsDllCapability.srToneCurveEditorShadowMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 117);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider2ndMax != clsDllCapability.usToneCurveEditorRangeSlider2ndMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 118);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider3rdMax != clsDllCapability.usToneCurveEditorRangeSlider3rdMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 119);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider4thMax != clsDllCapability.usToneCurveEditorRangeSlider4thMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 120);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider5thMax != clsDllCapability.usToneCurveEditorRangeSlider5thMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 121);
            }
            // Index 126 is tested here, before the display zoom indices 122 to 125 that follow,
            // and uses the same Max-differs-from-Min rule.
            if (clsDllCapability.usInCameraToneControlMax != clsDllCapability.usInCameraToneControlMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 126);
            }
            // Display zoom edges map left, top, right and bottom to indices 122, 123, 124 and 125.
            // Each is set when its own Max differs from its Min.
            if (clsDllCapability.usZoomDisplayLeftMax != clsDllCapability.usZoomDisplayLeftMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 122);
            }
            if (clsDllCapability.usZoomDisplayTopMax != clsDllCapability.usZoomDisplayTopMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 123);
            }
            if (clsDllCapability.usZoomDisplayRightMax != clsDllCapability.usZoomDisplayRightMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 124);
            }
            if (clsDllCapability.usZoomDisplayBottomMax != clsDllCapability.usZoomDisplayBottomMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 125);
            }

            if (clsDllCapability.usZoomDisplayBottomMax != clsDllCapability.usZoomDisplayBottomMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 125);
            }

            // The monochrome range sliders one to five map to indices 129 to 133 by the same
            // Max-differs-from-Min rule as their colour counterparts.
            if (clsDllCapability.usToneCurveEditorRangeSlider1stMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider1stMonochromeMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 129);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider2ndMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider2ndMonochromeMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 130);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider3rdMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider3rdMonochromeMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 131);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider4thMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider4thMonochromeMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 132);
            }
            if (clsDllCapability.usToneCurveEditorRangeSlider5thMonochromeMax != clsDllCapability.usToneCurveEditorRangeSlider5thMonochromeMin)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 133);
            }
            // The colour mode and monochrome tone effect sliders give indices 134 and 135, each
            // set when its step count is non-zero.
            if (clsDllCapability.srColorModeEffectSliderStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 134);
            }
            if (clsDllCapability.srMonochromeToneEffectSliderStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 135);
            }

            // Index 136 uses the slNum rule for the aberration control step, separate from the
            // aberration switch and steps tested earlier.
            if (clsDllCapability.srColorAberrationControlStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 136);
            }

            // Vignetting profile switches and manual radius and amount steps are tested one by one
            // for colour (137 to 139) and monochrome (140 to 142). A manual step can be present
            // without its switch.
            if (clsDllCapability.bVignettingProfileSwitchColor)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 137);
            }

            if (clsDllCapability.srVignettingManualRadiusColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 138);
            }
            if (clsDllCapability.srVignettingManualAmountColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 139);
            }
            if (clsDllCapability.bVignettingProfileSwitchMonochrome)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 140);
            }
            if (clsDllCapability.srVignettingManualRadiusMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 141);
            }
            if (clsDllCapability.srVignettingManualAmountMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 142);
            }

            // A test of != false is equivalent to testing the boolean itself. Distortion uses a
            // switch plus a control step for each of colour (143, 144) and monochrome (145, 146).
            if (clsDllCapability.bDistortionProfileSwitchColor != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 143);
            }
            if (clsDllCapability.srDistortionProfileControlColorStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 144);
            }
            if (clsDllCapability.bDistortionProfileSwitchMonochrome != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 145);
            }
            if (clsDllCapability.srDistortionProfileControlMonochromeStep.slNum != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 146);
            }

            // Diffraction has switch indices only, 147 for colour and 148 for monochrome, with no
            // step members tested.
            if (clsDllCapability.bDiffractionSwitchColor != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 147);
            }

            if (clsDllCapability.bDiffractionSwitchMonochrome != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 148);
            }

            // The tone curve editor string values are compared with zero, while the points values
            // are booleans. Colour gives indices 149 and 150, and monochrome gives 151 and 152.
            if (clsDllCapability.usToneCurveEditorStringColor != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 149);
            }

            if (clsDllCapability.bToneCurveEditorPointsColor != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 150);
            }

            if (clsDllCapability.usToneurveEditorStringMonochrome != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 151);
            }

            if (clsDllCapability.bToneCurveEditorPointsMonochrome != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 152);
            }

            // Indices 153 to 157 are each set from a single boolean in the capability record.
            if (clsDllCapability.bDistortionAllowedOFF != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 153);
            }

            if (clsDllCapability.bColorAberrationAllowedOFF != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 154);
            }

            if (clsDllCapability.bDistCorrectionEffect != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 155);
            }

            if (clsDllCapability.bCACorrectionEffect != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 156);
            }

            if (clsDllCapability.bVignettingCorrectionEffect != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 157);
            }

            // Index 158 is set unconditionally, between the conditional indices 157 and 159.
            SetAdjustmentParameters.SetFieldPresents(clAdjustment, 158);

            if (clsDllCapability.bMakerNoteData != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 159);
            }

            // Offset maxima are compared with zero rather than with a minimum. A
            // uiMakerNoteOffsetMax of 0 leaves index 160 clear. Index 162 does the same for
            // uiRawIFDOffsetMax.
            if (clsDllCapability.uiMakerNoteOffsetMax != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 160);
            }

            if (clsDllCapability.bRawIFDData != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 161);
            }

            if (clsDllCapability.uiRawIFDOffsetMax != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 162);
            }

            if (clsDllCapability.bToneCurveEditorHistogramMonochrome != false)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 163);
            }

            // Index 164 is the highest index named here. It is set when usColorModeDuoTonePreset
            // is non-zero.
            if (clsDllCapability.usColorModeDuoTonePreset != 0)
            {
                SetAdjustmentParameters.SetFieldPresents(clAdjustment, 164);
            }

            // After all indices are decided, the count in usNumberOfFieldsInner is copied into
            // usNumberOfFieldsOrg. This copy must come last, or the snapshot would miss indices
            // set after it.
            clAdjustment.usNumberOfFieldsOrg = clAdjustment.usNumberOfFieldsInner;
            // Each presence word is copied into its Org counterpart. The values computed here then
            // stay available under the Org names, even if the non-Org words or count are changed
            // afterwards.
            clAdjustment.ulFieldPresents0Org = clAdjustment.ulFieldPresents0;
            clAdjustment.ulFieldPresents1Org = clAdjustment.ulFieldPresents1;
            clAdjustment.ulFieldPresents2Org = clAdjustment.ulFieldPresents2;
            clAdjustment.ulFieldPresents3Org = clAdjustment.ulFieldPresents3;
            clAdjustment.ulFieldPresents4Org = clAdjustment.ulFieldPresents4;
            clAdjustment.ulFieldPresents5Org = clAdjustment.ulFieldPresents5;
        }
    }
}
