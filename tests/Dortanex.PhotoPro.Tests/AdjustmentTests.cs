/*
 * Each test runs its body inside an EngineHost domain and drives the engine's adjustment code
 * there, mostly through the MainProcess singleton. The tests then check the results: maker-note
 * tags in saved files, rational values and presence bits from panel floats, custom settings
 * round-tripped through XML, and undo/redo history counts. Loaded, MakerTags and MakerNote are
 * shared helpers. Loaded marks fields as if read from a file, MakerTags builds the tag IFD for an
 * X3F source, and MakerNote lists the entries of a saved file's maker note. Several tests touch
 * shared singleton state: the temporary input file, customAdjust and review window 2. Some of them
 * put that state back before they end.
 */
using System;
using System.IO;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The adjustment classes of the engine: the maker-note tags of SetIfdFromAdjustParameter in a saved
    /// file, the rules of SetAdjustmentParametersUI, the custom settings file and the undo/redo history
    /// of a review window, all through MainProcess.getInstance() where the program goes that way, in
    /// an EngineHost domain.
    /// </summary>
    public class AdjustmentTests
    {
        /// <summary>
        /// Every test body is handed to EngineHost.Run under the name "adjust". Mp and the helpers
        /// below are meant to be called only from inside such a body, where the engine's singleton
        /// lives.
        /// </summary>
        private static void InHost(CrossAppDomainDelegate job) => EngineHost.Run("adjust", job);

        // ---- inside the host domain ----
        private static MainProcess Mp => MainProcess.getInstance();

        /// <summary>
        /// Each call makes a new folder under EngineHost.Dir, named with a GUID in "N" format (32
        /// hex digits without hyphens), so files written by one test never overwrite another's. The
        /// full path is returned.
        /// </summary>
        private static string NewDir() => Directory.CreateDirectory(Path.Combine(EngineHost.Dir, Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Builds a signed rational from numerator and denominator. For example, R(5, 10) stands
        /// for 5/10 = 0.5.
        /// </summary>
        private static ClassAdjustmentParameters.SRATIONAL R(int num, int den) => new ClassAdjustmentParameters.SRATIONAL { slNum = num, slDen = den };

        private static bool Present(ClassAdjustmentParameters c, EAdjustmentParameters f)
        {
            // The six 32-bit presence words cover field ids 0 to 191, in that order.
            uint[] w = { c.ulFieldPresents0, c.ulFieldPresents1, c.ulFieldPresents2, c.ulFieldPresents3, c.ulFieldPresents4, c.ulFieldPresents5 };
            // The word is picked by f / 32. The bit index comes from 1u << f, and C# masks a uint
            // shift count to its low five bits, so that is f % 32. For example, f = 37 tests word
            // 1, bit 5.
            return (w[(int)f / 32] & (1u << (int)f)) != 0;
        }

        /// <summary>Parameters whose fields are present in the file's (Org) set, as read from a file.</summary>
        private static ClassAdjustmentParameters Loaded(params EAdjustmentParameters[] fields)
        {
            var p = new ClassAdjustmentParameters();
            // SetFieldPresents only marks the current presence words.
            foreach (var f in fields) SetAdjustmentParameters.SetFieldPresents(p, f);
            // Copying the current words into the Org words makes the fields look as if they came
            // from the file. MakerTags_FollowTheFileSetTheModeAndTheDataFormat shows that a field
            // marked only in the current set gets no maker-note tag.
            p.ulFieldPresents0Org = p.ulFieldPresents0; p.ulFieldPresents1Org = p.ulFieldPresents1; p.ulFieldPresents2Org = p.ulFieldPresents2;
            p.ulFieldPresents3Org = p.ulFieldPresents3; p.ulFieldPresents4Org = p.ulFieldPresents4; p.ulFieldPresents5Org = p.ulFieldPresents5;
            return p;
        }

        private static Ifd MakerTags(ClassAdjustmentParameters p, uint dataFormat = 0)
        {
            var ifd = new Ifd();
            // The source is always given as X3F. DataFormat defaults to 0, and a caller passes
            // Consts.IMAGE_X3I_DF_X3F to reach the tags written only for RAW/X3F data.
            new SetIfdFromAdjustParameter().setIfdMakerNoteJpegTiffFromAdjustParam(ifd, p, new ImageFileInfo { FileType = EmFileType.X3F, DataFormat = dataFormat });
            return ifd;
        }

        /// <summary>Entries (tag, type, count) of the maker-note IFD of a saved file ("SIGMA" header of 10 bytes).</summary>
        private static string MakerNote(string file)
        {
            var info = new ImageFileInfo();
            var manager = new FileIOManager();
            // readFileInfo must succeed first, because getMakerNoteIFDData works from the info it
            // fills.
            Assert.Equal(EmReturn.OK, manager.readFileInfo(file, info));
            Assert.Equal(EmReturn.OK, manager.getMakerNoteIFDData(info, out uint offset, out byte[] note));
            // The note is read as a TIFF-style IFD placed after the 10-byte header. The entry
            // count is at offset 10, and the 12-byte entries follow at offset 12. In each entry
            // the tag is at +0, the type at +2 and the count at +4; the 4-byte value field is not
            // read.
            string entries = "";
            // For example, tag 0x000C of type 10 (SRATIONAL) with count 1 gives "000C/10/1 ". The
            // trailing space stops a count of 1 from also matching a count of 10.
            for (int i = 0; i < BitConverter.ToUInt16(note, 10); i++)
                entries += string.Format("{0:X4}/{1}/{2} ", BitConverter.ToUInt16(note, 12 + 12 * i), BitConverter.ToUInt16(note, 14 + 12 * i), BitConverter.ToUInt32(note, 16 + 12 * i));
            return entries;
        }

        [Fact]
        public void SaveImageFile_WritesTheAdjustmentTagsOfARawSourceInJpegAndTiffAnd16BitTiff() => InHost(() =>
        {
            string dir = NewDir();
            // Exposure (colour) is marked as present in the file, so the engine writes a tag for
            // it. The rotation is not marked but is still used for the orientation.
            var p = Loaded(EAdjustmentParameters.E_FID_srExposureColor);
            p.srExposureColor = R(5, 10);
            p.eRotate = ERotate.Dortanex_RL_90;
            // A fresh 64x48 orange image is made for each save.
            SKImage Picture() { var bmp = new SKBitmap(64, 48); bmp.Erase(SKColors.Orange); return SKImage.FromBitmap(bmp); }

            // An X3F source gets the maker-note adjustment tags (block: its own thumbnail is not rewritten).
            foreach (string raw in new[] { Path.Combine(dir, "raw.jpg"), Path.Combine(dir, "raw.tif") })
            {
                // A JPEG destination and a TIFF destination must both carry the exposure tag when
                // the source is X3F.
                Assert.Equal(0, Mp.saveImageFile(new ImageFileInfo { FileType = EmFileType.X3F }, raw, Picture(), new Ifd(), p, true));
                Assert.Contains("000C/10/1 ", MakerNote(raw));  // exposure (colour), one SRATIONAL
            }
            // A JPEG source gets the orientation only.
            string jpg = Path.Combine(dir, "jpg.tif");
            // saveImageFile writes into the caller's Ifd. That lets the orientation taken from
            // p.eRotate be read back from request after the call.
            var request = new Ifd();
            Assert.Equal(0, Mp.saveImageFile(new ImageFileInfo { FileType = EmFileType.JPG }, jpg, Picture(), request, p, true));
            // For a JPEG source, tag 0x000C is absent in any type or count.
            Assert.DoesNotContain("000C/", MakerNote(jpg));
            ushort orientation = 0;
            Assert.Equal(EmReturn.OK, request.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation));
            Assert.Equal((ushort)ERotate.Dortanex_RL_90, orientation);

            // No image: the developed 48-bit bitmap in the temporary input file goes to a 16-bit TIFF and the input is removed.
            int w = 320, h = 240;
            // A BMP file needs a 54-byte header: a 14-byte file header plus a 40-byte info header.
            // At 6 bytes per pixel a row is 320 * 6 = 1920 bytes, a multiple of 4, so rows need no
            // padding. The total is 54 + 1920 * 240 = 460854 bytes, and the pixels stay black.
            var bmp48 = new byte[54 + w * 6 * h];
            bmp48[0] = (byte)'B'; bmp48[1] = (byte)'M';
            // Offset 10 holds where the pixel data starts (54) and offset 14 holds the info header
            // size (40).
            BitConverter.GetBytes(54).CopyTo(bmp48, 10); BitConverter.GetBytes(40).CopyTo(bmp48, 14);
            BitConverter.GetBytes(w).CopyTo(bmp48, 18); BitConverter.GetBytes(h).CopyTo(bmp48, 22);
            // Offset 26 holds the plane count (1) and offset 28 the bit depth (48). All other
            // fields stay zero, which means uncompressed.
            BitConverter.GetBytes((ushort)1).CopyTo(bmp48, 26); BitConverter.GetBytes((ushort)48).CopyTo(bmp48, 28);
            // With a null image, saveImageFile takes the developed bitmap from
            // Const.TMP_INPUT_NAME in m_tmpPath, so that folder must exist and hold the file.
            Directory.CreateDirectory(Mp.m_tmpPath);
            string input = Path.Combine(Mp.m_tmpPath, Const.TMP_INPUT_NAME);
            File.WriteAllBytes(input, bmp48);
            request = new Ifd();
            // The one-SHORT TAG_PRM_TIFF_BIT entry with value 16 asks for 16-bit output.
            request.addEntry(new IfdEntry { tagId = (uint)EmTagID.TAG_PRM_TIFF_BIT, fieldType = EmFieldType.SHORT, count = 1, Value = { (ushort)16 } });
            string tif16 = Path.Combine(dir, "out16.tif");
            Assert.Equal(0, Mp.saveImageFile(new ImageFileInfo { FileType = EmFileType.TIFF16 }, tif16, null, request, p, true));
            // The temporary input is deleted after a successful save.
            Assert.False(File.Exists(input));
            var info = new ImageFileInfo();
            Assert.Equal(EmReturn.OK, new FileIOManager().readFileInfo(tif16, info));
            ushort[] bits = new ushort[3];
            // BitsPerSample has one value per RGB channel, so three values are read.
            Assert.Equal(EmReturn.OK, info.IfdInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bits));
            Assert.Equal(new ushort[] { 16, 16, 16 }, bits);
        });

        [Fact]
        public void MakerTags_FollowTheFileSetTheModeAndTheDataFormat() => InHost(() =>
        {
            // A field marked only in the current set (not read from the file) gets no tag.
            var p = new ClassAdjustmentParameters { srExposureColor = R(5, 10) };
            // Only the current presence word is set here, not its Org copy.
            SetAdjustmentParameters.SetFieldPresents(p, EAdjustmentParameters.E_FID_srExposureColor);
            Assert.False(MakerTags(p).list.ContainsKey((uint)EmTagID.PP_ExposureColor));

            p = Loaded(EAdjustmentParameters.E_FID_srExposureColor, EAdjustmentParameters.E_FID_srExposureMonochrome, EAdjustmentParameters.E_FID_bColorHPCorrectionSwitch);
            p.srExposureColor = R(5, 10); p.srExposureMonochrome = R(-3, 10); p.bColorHPCorrectionSwitch = true;
            Ifd ifd = MakerTags(p);
            Assert.Equal(new object[] { 5, 10 }, ifd.list[(uint)EmTagID.PP_ExposureColor].Value.ToArray());
            Assert.True(ifd.list.ContainsKey((uint)EmTagID.TAG_ORIENTATION));
            Assert.False(ifd.list.ContainsKey((uint)EmTagID.PP_AspectRatio));               // needs ratio, width, height and crop size
            Assert.False(ifd.list.ContainsKey((uint)EmTagID.PP_ColorHPCorrectionSwitch));   // only RAW/X3F data
            // With RAW/X3F data the switch, stored as true, is written as one SHORT of value 1.
            Assert.Equal(new object[] { (ushort)1 }, MakerTags(p, Consts.IMAGE_X3I_DF_X3F).list[(uint)EmTagID.PP_ColorHPCorrectionSwitch].Value.ToArray());

            // Monochrome mode writes the monochrome values under the same tags.
            p.eProcessMode = EProcessMode.Monochrome;
            // The tag keeps its name, but the value written is srExposureMonochrome (-3/10).
            Assert.Equal(new object[] { -3, 10 }, MakerTags(p).list[(uint)EmTagID.PP_ExposureColor].Value.ToArray());

            // The aspect ratio tag appears only when all four output fields are present in the
            // file; the tag is then one byte holding the enum value.
            p = Loaded(EAdjustmentParameters.OutputAspectRatio, EAdjustmentParameters.OutputWidth, EAdjustmentParameters.OutputHeight, EAdjustmentParameters.CroppingSize);
            p.eAspectRatio = E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_16_9;
            Assert.Equal(new object[] { (byte)E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_16_9 }, MakerTags(p).list[(uint)EmTagID.PP_AspectRatio].Value.ToArray());
        });

        [Fact]
        public void PanelValues_AreStoredByTheLibrarysStepAndMarked() => InHost(() =>
        {
            var cap = new ClassDllCapabilityData();
            // A library step gives the precision a panel float is stored with. A step of 1/100
            // stores 1.25 as 125/100.
            cap.srExposureColorStep = new ClassDllCapabilityData.SRATIONAL { slNum = 1, slDen = 100 };
            // A zero numerator in a step marks the field as not offered, so its panel value is
            // neither stored nor marked.
            cap.srContrastColorStep = new ClassDllCapabilityData.SRATIONAL { slNum = 0, slDen = 10 };   // not offered by the library
            var cl = new ClassAdjustmentParameters { srExposureColor = R(0, 100) };
            var st = new StructAdjustmentParametersFloat();
            // The class values are copied into the float panel struct, and the struct is fed
            // straight back in.
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(cl, ref st);
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(cl, st, cap);
            // A field gets a presence bit only when its value differs from the stored one.
            Assert.False(Present(cl, EAdjustmentParameters.E_FID_srExposureColor));          // unchanged value: not marked
            cap.srWhiteBalanceTemperatureStep = new ClassDllCapabilityData.SRATIONAL { slNum = 1, slDen = 1 };
            st.srWhiteBalanceTemperature = 5500;                                                 // a new temperature marks the temperature alone
            // Only the temperature differs from the stored values, so it is the only new mark.
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(cl, st, cap);
            Assert.True(Present(cl, EAdjustmentParameters.E_FID_srWhiteBalanceTemperature));
            Assert.False(Present(cl, EAdjustmentParameters.E_FID_srExposureColor));

            st.srExposureColor = 1.25f; st.srContrastColor = 0.5f;
            st.eToneurveEditorStringColor = (float)enTornCurveEditorPreset.E_TONECURVE_HIGHKEY;
            // The capability word is a bit mask of the tone-curve presets the library accepts.
            cap.usToneCurveEditorStringColor = 1 << 2;                                           // preset 3 allowed
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(cl, st, cap);
            // 1.25 with a step of 1/100 gives 125/100.
            Assert.Equal(125, cl.srExposureColor.slNum); Assert.Equal(100, cl.srExposureColor.slDen);
            Assert.True(Present(cl, EAdjustmentParameters.E_FID_srExposureColor));
            // The contrast step was zero, so 0.5 is dropped and the stored 0 stays.
            Assert.Equal(0, cl.srContrastColor.slNum);
            Assert.False(Present(cl, EAdjustmentParameters.E_FID_srContrastColor));
            Assert.Equal(enTornCurveEditorPreset.E_TONECURVE_HIGHKEY, cl.eToneCurveEditorStringColor);
            Assert.True(Present(cl, EAdjustmentParameters.TONE_CURVE_EDITOR_STRING_COLOR));

            // A preset whose bit is clear in the mask is replaced by STANDARD.
            st.eToneurveEditorStringColor = (float)enTornCurveEditorPreset.E_TONECURVE_LOWKEY;   // not allowed: standard
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(cl, st, cap);
            Assert.Equal(enTornCurveEditorPreset.STANDARD, cl.eToneCurveEditorStringColor);
            // With an empty mask the preset becomes NONE instead of STANDARD.
            cap.usToneCurveEditorStringColor = 0;                                                // no presets at all: none
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(cl, st, cap);
            Assert.Equal(enTornCurveEditorPreset.NONE, cl.eToneCurveEditorStringColor);
        });

        [Fact]
        public void PaletteHPCorrectionLevels_AreStoredAndMarkedOnlyWhenChanged() => InHost(() =>
        {
            var cap = new ClassDllCapabilityData();
            cap.srColorHPCorrectionLevelStep = new ClassDllCapabilityData.SRATIONAL { slNum = 1, slDen = 10 };
            cap.srMonochromeHPCorrectionLevelStep = new ClassDllCapabilityData.SRATIONAL { slNum = 1, slDen = 10 };
            var cl = new ClassAdjustmentParameters { srColorHPCorrectionLevel = R(5, 10), srMonochromeHPCorrectionLevel = R(5, 10) };
            var st = new StructAdjustmentParametersFloat();
            // Copying the stored 5/10 levels into the panel first means the next call sees no
            // change.
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(cl, ref st);     // the panel starts from the stored levels
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassDataOfPalette(cl, st, cap);
            Assert.False(Present(cl, EAdjustmentParameters.E_FID_srColorHPCorrectionLevel));     // unchanged: not marked
            Assert.False(Present(cl, EAdjustmentParameters.E_FID_srMonochromeHPCorrectionLevel));

            st.srColorHPCorrectionLevel = 0.8f; st.srMonochromeHPCorrectionLevel = 0.3f;
            // With a step of 1/10, 0.8 becomes 8/10 and 0.3 becomes 3/10, and both levels are
            // marked.
            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassDataOfPalette(cl, st, cap);
            Assert.Equal(8, cl.srColorHPCorrectionLevel.slNum); Assert.Equal(3, cl.srMonochromeHPCorrectionLevel.slNum);
            Assert.True(Present(cl, EAdjustmentParameters.E_FID_srColorHPCorrectionLevel));
            Assert.True(Present(cl, EAdjustmentParameters.E_FID_srMonochromeHPCorrectionLevel));
        });

        [Fact]
        public void CustomSettings_RoundTripTheirValuesAndImportIntoTheMainSettings() => InHost(() =>
        {
            var color = new CustomAdjustColorEntry { Exposure = 1.5f, Contrast = -0.25f, ColorMode = 7 };
            var bwOff = new CustomAdjustBWEntry { Exposure = 0.75f, State = false };
            var bwOn = new CustomAdjustBWEntry { State = true, Size = 2.5f };
            // The entries go into the singleton's shared settings. The finally block removes them
            // so later tests in the same domain do not see them.
            Mp.customAdjust.addColor("AdjColor", color);
            Mp.customAdjust.addBW("AdjBWOff", bwOff);
            Mp.customAdjust.addBW("AdjBWOn", bwOn);
            string xml = Path.Combine(NewDir(), "custom.xml");
            try
            {
                // export writes the engine's custom settings to the XML file.
                Assert.Equal(0, Mp.export(xml));
                var imported = new CustomAdjust();
                // Passing a fresh target keeps the imported entries out of the engine's own
                // settings.
                Assert.Equal(0, Mp.import(xml, ref imported));
                Assert.Equal(1.5f, imported.getColor("AdjColor").Exposure);
                Assert.Equal(-0.25f, imported.getColor("AdjColor").Contrast);
                Assert.Equal(7, imported.getColor("AdjColor").ColorMode);
                Assert.Equal(0.75f, imported.getBW("AdjBWOff").Exposure);
                // A black-and-white entry with State false must come back false, not just as its
                // default.
                Assert.False(imported.getBW("AdjBWOff").State);                 // film grain "OFF"
                Assert.True(imported.getBW("AdjBWOn").State);
                Assert.Equal(2.5f, imported.getBW("AdjBWOn").Size);

                // Without a target the entries go into the engine's own settings.
                Mp.customAdjust.removeColor("AdjColor");
                // A null target sends the imported entries into Mp.customAdjust.
                CustomAdjust none = null;
                Assert.Equal(0, Mp.import(xml, ref none));
                Assert.Equal(1.5f, Mp.customAdjust.getColor("AdjColor").Exposure);
            }
            finally
            {
                Mp.customAdjust.removeColor("AdjColor");
                Mp.customAdjust.removeBW("AdjBWOff");
                Mp.customAdjust.removeBW("AdjBWOn");
            }
        });

        [Fact]
        public void UndoRedo_KeepsOneEntryPerNewFieldAndTheCurrentCrop() => InHost(() =>
        {
            const int win = 2;
            // Window 2's item holds the adjustment parameters and the undo/redo history that
            // MainProcess works on for that index.
            ReviewWindowInfoItem item = Mp.reviewWindowInfoManagement.reviewWindowInfoItemArray[win];
            // Clearing first means the counts below start from zero.
            Mp.clearUndoRedoBuffer(win);
            item.clsAdjustmentParameters = new ClassAdjustmentParameters();
            ClassAdjustmentParameters cur = item.clsAdjustmentParameters;
            cur.srExposureColor = R(5, 10);
            SetAdjustmentParameters.SetFieldPresents(cur, EAdjustmentParameters.E_FID_srExposureColor);
            // The first set records one history entry.
            Assert.Equal(0, Mp.setAjustmentValue(win));
            Assert.Equal(1, item.undoRedo.getUndoStackListCount());
            // The marked fields have not changed, so the count stays at 1.
            cur.srExposureColor = R(7, 10);                                      // same fields: the entry is not repeated
            Assert.Equal(0, Mp.setAjustmentValue(win));
            Assert.Equal(1, item.undoRedo.getUndoStackListCount());
            cur.srContrastColor = R(3, 10);
            // A newly marked field adds a second entry.
            SetAdjustmentParameters.SetFieldPresents(cur, EAdjustmentParameters.E_FID_srContrastColor);
            Assert.Equal(0, Mp.setAjustmentValue(win));
            Assert.Equal(2, item.undoRedo.getUndoStackListCount());

            // Undo works on a copy. The test then checks which values come from history and which
            // are kept from the copy.
            ClassAdjustmentParameters p = cur.clone();
            p.usTrimmingLeft = 40;                                               // the crop is not undone
            // The undo returns exposure 7, the value current when contrast was first marked, not
            // the first recorded 5. Contrast drops back to its unset 0, and the trimming value of
            // 40 on the copy is kept.
            Assert.Equal(0, Mp.undoAdjustment(win, ref p));
            Assert.Equal(7, p.srExposureColor.slNum);
            Assert.Equal(0, p.srContrastColor.slNum);
            Assert.Equal(40, p.usTrimmingLeft);
            // The entry that was undone is now the one redo entry.
            Assert.Equal(1, item.undoRedo.getRedoStackListCount());
            Assert.Equal(0, Mp.redoAdjustment(win, ref p));
            Assert.Equal(3, p.srContrastColor.slNum);

            // This undo makes the state one that has a redo entry before the new edit below.
            Assert.Equal(0, Mp.undoAdjustment(win, ref p));
            // The restored parameters become the window's current set, so the next set reads them.
            item.clsAdjustmentParameters = p;
            SetAdjustmentParameters.SetFieldPresents(p, EAdjustmentParameters.E_FID_srShadowColor);
            p.srShadowColor = R(1, 10);
            // Marking the shadow field is a new edit, and it empties the redo stack.
            Assert.Equal(0, Mp.setAjustmentValue(win));                       // a new edit drops the redo branch
            Assert.Equal(0, item.undoRedo.getRedoStackListCount());

            Mp.clearUndoRedoBuffer(win);
            Assert.Equal(0, item.undoRedo.getUndoStackListCount());
            // With no parameters object, setAjustmentValue returns ERROR_ADJUST_PARAM.
            item.clsAdjustmentParameters = null;
            Assert.Equal((int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_ADJUST_PARAM, Mp.setAjustmentValue(win));
            // A fresh object is put back so window 2 is left usable.
            item.clsAdjustmentParameters = new ClassAdjustmentParameters();
        });

        [Fact]
        public void UndoHistory_HoldsTenEntriesWithTheFieldsChangedSoFar() => InHost(() =>
        {
            var history = new UndoRedo();
            // Twelve entries are added, marking exposure and contrast in turn.
            for (int i = 0; i < 12; i++)
            {
                var p = new ClassAdjustmentParameters { srExposureColor = R(i, 10) };
                SetAdjustmentParameters.SetFieldPresents(p, i % 2 == 0 ? EAdjustmentParameters.E_FID_srExposureColor : EAdjustmentParameters.E_FID_srContrastColor);
                history.AddHistoy(p);
            }
            // The history keeps only the ten newest entries, so those for i = 0 and i = 1 are
            // gone.
            Assert.Equal(10, history.getUndoStackListCount());
            var back = new ClassAdjustmentParameters();
            // The undos return exposure 11 down to 2. Every restored entry has both fields marked,
            // because marks build up over the entries.
            for (int i = 11; i >= 2; i--)
            {
                history.Undo(ref back);
                Assert.Equal(i, back.srExposureColor.slNum);
                Assert.True(Present(back, EAdjustmentParameters.E_FID_srExposureColor) && Present(back, EAdjustmentParameters.E_FID_srContrastColor));
            }
            // An eleventh undo on an empty history leaves back as it was, still at 2.
            history.Undo(ref back);                                              // empty: nothing changes
            Assert.Equal(2, back.srExposureColor.slNum);
        });

        [Fact]
        public void SaveImageFile_FailsWhenTheTemporaryInputDoesNotDecode() => InHost(() =>
        {
            Directory.CreateDirectory(Mp.m_tmpPath);
            string input = Path.Combine(Mp.m_tmpPath, Const.TMP_INPUT_NAME);
            // 64 zero bytes have no "BM" signature and no encoded image data.
            File.WriteAllBytes(input, new byte[64]);                             // neither a 48-bit BMP nor an encoded image
            string jpg = Path.Combine(NewDir(), "out.jpg");
            // The save returns -1 and writes no output file.
            Assert.Equal(-1, Mp.saveImageFile(new ImageFileInfo { FileType = EmFileType.JPG }, jpg, null, new Ifd(), new ClassAdjustmentParameters(), true));
            Assert.False(File.Exists(jpg));
        });

        [Fact]
        public void ShutterSpeed_ReadsAFractionTextAsNumeratorOverDenominator() => InHost(() =>
        {
            var info = new ImageFileInfo { FileType = EmFileType.X3F };
            // The ASCII count of 6 is the five characters of "1/250" plus the terminating NUL.
            info.IfdInfo.addEntry(new IfdEntry { tagId = (uint)EmTagID.SS_ExposureTime, fieldType = EmFieldType.ASCII, count = 6, valueSize = 6, Value = { "1/250" } });
            // The text is split at the slash, giving numerator 1 and denominator 250.
            ClassAdjustmentParameters.RATIONAL shutter = SetAdjustmentParametersFileIO.getShutterValueRational(info);
            Assert.Equal(1u, shutter.ulNum);
            Assert.Equal(250u, shutter.ulDen);
        });

        [Fact]
        public void Flash_IsOnOnlyWhenTheFiredBitIsSet() => InHost(() =>
        {
            // In the EXIF Flash value, bit 0 means the flash fired. 0x10 (16) has bit 0 clear and
            // 0x19 (25) has it set.
            foreach (ushort flash in new ushort[] { 0x10, 0x19 })                // off (did not fire), auto (fired)
            {
                var info = new ImageFileInfo { FileType = EmFileType.X3F };
                // The low 16 bits, 0x9209, are the EXIF Flash tag.
                info.IfdInfo.addEntry(new IfdEntry { tagId = 0x00029209u, fieldType = EmFieldType.SHORT, count = 1, Value = { flash } });
                var st = new StructAdjustmentParametersFloat();
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4Common(info, ref st);
                // usFlash is 1 only when bit 0 of the tag is set.
                Assert.Equal(flash & 1, (int)st.usFlash);
            }
        });
    }
}
