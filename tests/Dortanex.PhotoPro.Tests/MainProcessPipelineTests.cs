/*
 * Drives MainProcess's develop path inside an EngineHost domain named "pipeline". Engine builds
 * one MainProcess singleton lazily and initializes preferences, process and library versions in
 * that order, and every test works through it. Helpers write real JPEG, TIFF and DNG files to
 * EngineHost.Dir, read their file info through the same instance and fill adjustment parameters
 * from it. Develop starts getEditImage, which reports through callbacks, and blocks until the end
 * callback fires. Most tests end with finalizeEditImage so the shared instance is free for the
 * next job, and the xUnit collection keeps this class from running in parallel with others in the
 * same collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The develop pipeline of MainProcess on the native stand-ins: engine choice, develop, save,
    /// cancel, auto adjustment and picker, batch, preliminary, zoom/loupe decisions. The jobs run
    /// in an EngineHost domain.
    /// </summary>
    [Collection("PreferenceManager")]
    public class MainProcessPipelineTests
    {
        /// <summary>
        /// The static s_mp that the jobs read is the copy of the domain the job runs in; every test
        /// here passes the same domain name.
        /// </summary>
        private static void InEngine(CrossAppDomainDelegate job) => EngineHost.Run("pipeline", job);

        // ---- inside the engine domain ----
        private static MainProcess s_mp;
        /// <summary>
        /// Folder where every test file is written and read back.
        /// </summary>
        private static string Dir => EngineHost.Dir;

        /// <summary>
        /// Builds the singleton only once. A non-zero code from any of the three steps fails the
        /// calling test, and s_mp stays null so the next call starts over.
        /// </summary>
        private static MainProcess Engine()
        {
            if (s_mp == null)
            {
                MainProcess mp = MainProcess.getInstance();
                Assert.Equal(0, mp.initializePreferenceMgr());
                Assert.Equal(0, mp.initializeProcess());
                Assert.Equal(0, mp.getDllVerInfo());
                s_mp = mp;
            }
            return s_mp;
        }

        /// <summary>
        /// Fills the whole image with the given colour and the top-left quarter with red (0..39 x
        /// 0..29 at the default 160 x 120), saves it in the given format and reads its file info.
        /// </summary>
        private static ImageFileInfo Image(string name, ImageFormat format, Color color, int width = 160, int height = 120)
        {
            string path = Path.Combine(Dir, name);
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                    g.FillRectangle(Brushes.Red, 0, 0, width / 4, height / 4);
                }
                bmp.Save(path, format);
            }
            return Info(path);
        }

        private static ImageFileInfo Info(string path)
        {
            ImageFileInfoItem item = new ImageFileInfoItem();
            // A non-zero result fails the test; the file info is taken out of the item.
            Assert.Equal(0, Engine().getFileInfo(path, item, false));
            return item.imageFileInfo;
        }

        private static ClassAdjustmentParameters Params(ImageFileInfo fi, ushort width, ushort height)
        {
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            // The file's own values come first, then window 1, the output size and the designation
            // overwrite them.
            Engine().fillAdjustParamFromFileInfo(fi, 0, ref adj);
            adj.usWindowID = 1;
            adj.usWidth = width;
            adj.usHeight = height;
            adj.uiDevelopingDesignation = (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING;
            return adj;
        }

        /// <summary>
        /// status starts at -999, so a result read before the end callback ran is easy to tell
        /// apart.
        /// </summary>
        private class Result { public int status = -999; public SKBitmap image; public IntPtr input; }

        /// <summary>getEditImage and the end callback's answer; answer is the progress callback's return.</summary>
        private static Result Develop(ImageFileInfo fi, ClassAdjustmentParameters adj, Func<int, int> answer = null)
        {
            Result r = new Result();
            ManualResetEvent done = new ManualResetEvent(false);
            // Without an answer function every progress call replies iApp2DllNormalID; with one,
            // the percentage decides the reply, which lets a test cancel.
            funcPtrPercentage progress = (percent, data) => answer == null ? Engine().iApp2DllNormalID : answer(percent);
            // The end callback stores the status, the bitmap and the input pointer, which auto
            // adjustment uses later, and then releases the wait.
            funcImageEditEndPtr end = (input, lens, bmp, rc, cam, status, param) => { r.status = status; r.image = bmp; r.input = input; done.Set(); };
            // A return of 0 only means the request was taken; the result comes through the end
            // callback.
            Assert.Equal(0, Engine().getEditImage(E_RPEventID.RP_EVE_LOAD, adj, fi, progress, IntPtr.Zero, end, IntPtr.Zero, IntPtr.Zero, new stRECT(), null));
            // Waits at most 30 seconds, so a develop that never ends fails here instead of
            // hanging.
            Assert.True(done.WaitOne(30000));
            // Keeps the progress delegate alive until the develop has ended.
            GC.KeepAlive(progress);
            return r;
        }

        /// <summary>
        /// A camera DNG as the DNG reader takes it, 320x240: IFD0 (Make, Software, a JPEG thumbnail and DefaultCropSize,
        /// read by a plain DNG's thumbnail and raw readers), SubIFDs [0] a 16-bit raw IFD and [1] the JPEG preview, an
        /// Exif IFD whose maker note holds tag 0x0119 (process version 6.0.0.0; another tag when version is false).
        /// </summary>
        internal static string MakeDng(string path, bool version = true)
        {
            // The JPEG is a solid blue 320 x 240 picture encoded at quality 90.
            SKBitmap bmp = new SKBitmap(320, 240);
            bmp.Erase(SKColors.Blue);
            byte[] jpg = SKImage.FromBitmap(bmp).Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Little-endian TIFF header: 0x002A4949 is written as "II" followed by 42, then a
                // zero placeholder for IFD0's offset, patched at the end.
                w.Write(0x002A4949); w.Write(0);
                // Offsets follow the write order: the JPEG at 8, the raw strip right after it, and
                // the maker note after 320 x 240 x 2 = 153600 raw bytes.
                uint img = Pos(w), raw = (uint)(img + jpg.Length), note = raw + 320 * 240 * 2;
                // The raw strip is all zeros; the maker note starts with a 10-byte ASCII prefix
                // before its own IFD.
                w.Write(jpg); w.Write(new byte[320 * 240 * 2]); w.Write(Encoding.ASCII.GetBytes("DORTANEX\0\0"));
                // Maker-note IFD holding one entry of four SHORTs; the version flag changes only
                // its tag number.
                Ifd(w, (version ? 0x119 : 0x118, 3, 4, Shorts(6, 0, 0, 0)));
                // Exif IFD: a MakerNote entry of type UNDEFINED whose count spans from the prefix
                // to the current position, covering the maker-note IFD just written, and whose
                // value is the prefix's offset.
                uint exif = Ifd(w, (0x927C, 7, (int)(Pos(w) - note), note));
                // Main raw IFD: 16 bits, no compression, one strip of 153600 bytes.
                // DefaultCropSize is two LONGs built as shorts 320, 0, 240, 0, so each pair forms
                // one 32-bit little-endian value.
                uint sub0 = Ifd(w, (0xFE, 4, 1, 0), (0x100, 4, 1, 320), (0x101, 4, 1, 240), (0x102, 3, 1, 16), (0x103, 3, 1, 1), (0x106, 3, 1, 32803),
                    (0x111, 4, 1, raw), (0x115, 3, 1, 1), (0x116, 4, 1, 240), (0x117, 4, 1, 320 * 240 * 2), (0xC620, 4, 2, Shorts(320, 0, 240, 0)));
                // Preview IFD, subfile type 1: the JPEG bytes stored as a JPEG-compressed strip.
                uint sub1 = Ifd(w, (0xFE, 4, 1, 1), (0x100, 4, 1, 320), (0x101, 4, 1, 240), (0x102, 3, 1, 8), (0x103, 3, 1, 7), (0x106, 3, 1, 6),
                    (0x111, 4, 1, img), (0x115, 3, 1, 3), (0x117, 4, 1, jpg.Length));
                // IFD0 is written last because it must hold the offsets of both SubIFDs and of the
                // Exif IFD; it repeats the JPEG as its own thumbnail strip.
                uint ifd0 = Ifd(w, (0x100, 4, 1, 320), (0x101, 4, 1, 240), (0x102, 3, 1, 8), (0x10F, 2, 9, Encoding.ASCII.GetBytes("DORTANEX\0")), (0x112, 3, 1, 1),
                    (0x111, 4, 1, img), (0x115, 3, 1, 3), (0x117, 4, 1, jpg.Length), (0x131, 2, 18, Encoding.ASCII.GetBytes("DORTANEX PhotoPro\0")),
                    (0x14A, 4, 2, BitConverter.GetBytes(sub0).Concat(BitConverter.GetBytes(sub1)).ToArray()), (0x8769, 4, 1, exif));
                // Patches the header's IFD0 offset now that it is known.
                w.Seek(4, SeekOrigin.Begin); w.Write(ifd0);
            }
            return path;
        }

        private static uint Pos(BinaryWriter w) => (uint)w.BaseStream.Position;
        /// <summary>
        /// Each value is cut to 16 bits and written as two little-endian bytes, so Shorts(6, 0, 0,
        /// 0) gives 8 bytes.
        /// </summary>
        private static byte[] Shorts(params int[] v) => v.SelectMany(x => BitConverter.GetBytes((ushort)x)).ToArray();

        /// <summary>An IFD at the writer's place: entries (tag, type, count, value: a number, or bytes placed after the IFD when more than 4).</summary>
        private static uint Ifd(BinaryWriter w, params (int tag, int type, int count, object v)[] entries)
        {
            // Out-of-line data starts right after the IFD: 2 bytes for the count, 12 per entry and
            // 4 for the next-IFD offset, so 11 entries put it at at + 138.
            uint at = Pos(w), data = at + 6 + 12 * (uint)entries.Length;
            MemoryStream extra = new MemoryStream();
            w.Write((ushort)entries.Length);
            foreach (var (tag, type, count, v) in entries)
            {
                // A number becomes its 4 little-endian bytes through Convert.ToUInt32; a byte
                // array is used as given.
                byte[] b = v as byte[] ?? BitConverter.GetBytes(Convert.ToUInt32(v));
                w.Write((ushort)tag); w.Write((ushort)type); w.Write(count);
                // Values longer than 4 bytes go into extra and the entry holds their offset;
                // shorter ones are padded with zeros to fill the 4-byte field.
                if (b.Length > 4) { w.Write(data + (uint)extra.Length); extra.Write(b, 0, b.Length); }
                else w.Write(b.Concat(new byte[4]).Take(4).ToArray());
            }
            // Next-IFD offset 0, then the gathered data, exactly where data pointed.
            w.Write(0); extra.WriteTo(w.BaseStream);
            return at;
        }

        [Fact]
        public void EngineChoice_PicksTheStandInLibraryOfTheFileType()
        {
            InEngine(() =>
            {
                MainProcess mp = Engine();
                Assert.NotEmpty(mp.clsDllCapabilityDataList);
                ImageFileInfo jpg = Image("c.jpg", ImageFormat.Jpeg, Color.Gray);
                // Both getters must pick the same entry for a JPEG.
                Assert.Equal(ClassImageProcessingConst.ulProcessVersionJPEGTIFF8, mp.getClassDllCapabilityData(jpg).ulProcessVersion);
                Assert.Equal(ClassImageProcessingConst.ulProcessVersionJPEGTIFF8, mp.getClsDllCapabilityData(jpg).ulProcessVersion);
                // No file info gives no capability.
                Assert.Null(mp.getClassDllCapabilityData(null));
            });
        }

        [Fact]
        public void Develop_EndCallbackGetsAnImageOfTheRequestedSize()
        {
            InEngine(() =>
            {
                ImageFileInfo fi = Image("d.jpg", ImageFormat.Jpeg, Color.Blue);
                Result r = Develop(fi, Params(fi, 80, 60));
                Assert.Equal(0, r.status);
                Assert.Equal(80, r.image.Width);
                Assert.Equal(60, r.image.Height);
                // the input was developed: blue outside the red corner (bottom-right pixel)
                SKColor px = r.image.GetPixel(70, 50);
                Assert.True(px.Blue > 200 && px.Red < 50, px.ToString());
                // Releases the develop so the next job can use the engine.
                Engine().finalizeEditImage(fi, true, 1);
                Engine().returnInitialSurface();
            });
        }

        [Fact]
        public void DevelopAndSave_ReadsBackAsJpegAndTiffOfThatSize()
        {
            InEngine(() =>
            {
                ImageFileInfo fi = Image("s.tif", ImageFormat.Tiff, Color.Green);
                ClassAdjustmentParameters adj = Params(fi, 64, 48);
                Result r = Develop(fi, adj);
                Assert.Equal(0, r.status);
                foreach (string name in new[] { "dev.jpg", "dev.tif" })
                {
                    string path = Path.Combine(Dir, name);
                    // The written format follows the path's extension, as the RawFormat check on
                    // the read-back shows.
                    Assert.Equal(0, Engine().saveImageFile(fi, path, SKImage.FromBitmap(r.image), new Ifd(), adj));
                    using (Bitmap saved = new Bitmap(path))
                    {
                        Assert.Equal(new Size(64, 48), saved.Size);
                        Assert.Equal(name.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Tiff, saved.RawFormat);
                    }
                }
                Engine().finalizeEditImage(fi, true, 1);
            });
        }

        [Fact]
        public void Develop_StopsWhenTheProgressCallbackAnswersCancel()
        {
            InEngine(() =>
            {
                ImageFileInfo fi = Image("x.jpg", ImageFormat.Jpeg, Color.Gray);
                // The reply turns to cancel only at 50 percent; until then the develop goes on
                // normally.
                Result r = Develop(fi, Params(fi, 80, 60), percent => percent == 50 ? Engine().iApp2DllCancelID : Engine().iApp2DllNormalID);
                // The end callback still fires, with the cancel-success status and no bitmap.
                Assert.Equal((int)EReturnStatus.E_RTS_REQPRO_RTN_CANCEL_SUCCESS, r.status);
                Assert.Null(r.image);
                // the engine is free again: the next develop runs
                Assert.Equal(0, Develop(fi, Params(fi, 40, 30)).status);
                Engine().finalizeEditImage(fi, true, 1);
            });
        }

        [Fact]
        public void AutoAdjustAndPicker_TakeTheLibrarysAnswer()
        {
            InEngine(() =>
            {
                ImageFileInfo fi = Image("a.jpg", ImageFormat.Jpeg, Color.FromArgb(30, 30, 30));
                ClassAdjustmentParameters adj = Params(fi, 80, 60);
                Result r = Develop(fi, adj);
                Assert.Equal(0, r.status);
                // A progress callback that always replies 0.
                funcPtrPercentage progress = (percent, data) => 0;

                // Auto and picker each start from a clone of the developed parameters, so their
                // results do not mix.
                ClassAdjustmentParameters auto = adj.clone();
                auto.eProcessMode = EProcessMode.E_PROCESS_MODE_COLOR;
                // Auto adjustment works on the input pointer that the end callback handed back.
                Assert.Equal(0, Engine().getAutoAdjustmentParametersMainProcess(fi, r.input, ref auto, progress, IntPtr.Zero, 1));
                Assert.True(auto.srExposureColor.slNum > 10, auto.srExposureColor.slNum.ToString());   // a dark image is brightened

                // white balance picked on the red corner: red is weighted down against blue
                ClassAdjustmentParameters picked = adj.clone();
                // The picker point (5, 5) lies inside the red quarter of the picture.
                Assert.Equal(0, Engine().getPickerAdjustmentParameters(fi, r.input, ref picked, E_SELF_ADJ.DEF_SELF_ADJ_WB, 5, 5, progress, IntPtr.Zero));
                Assert.True(picked.usColorAdjustRed < picked.usColorAdjustBlue, picked.usColorAdjustRed + " " + picked.usColorAdjustBlue);
                Engine().finalizeEditImage(fi, true, 1);
            });
        }

        [Fact]
        public void Dng_TheMakerNoteProcessVersionChoosesTheEngineThatDevelopsAndSaves()
        {
            InEngine(() =>
            {
                ImageFileInfo fi = Info(MakeDng(Path.Combine(Dir, "p.dng")));
                ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
                // Reading the DNG's adjustment parameters takes the process version from
                // maker-note tag 0x0119.
                Assert.Equal(0, Engine().getAdjustmentParameters(EmFilterMode.GetAdjustPram, 0, "", new AdjustmentParametersIF(fi), ref adj));
                Assert.Equal(0x0006000000000000UL, (ulong)adj.eProcessVersion);
                // Develops at the file's full size through the engine that version selects.
                Result r = Develop(fi, Params(fi, 320, 240));
                Assert.Equal(0, r.status);
                string jpg = Path.Combine(Dir, "p.jpg");
                Assert.Equal(0, Engine().saveImageFile(fi, jpg, SKImage.FromBitmap(r.image), new Ifd(), adj));
                using (Bitmap saved = new Bitmap(jpg)) Assert.Equal(new Size(320, 240), saved.Size);
                Engine().finalizeEditImage(fi, true, 1);
                Engine().returnInitialSurface();
                // without the process version no engine fits: the call's own -1
                ClassAdjustmentParameters none = new ClassAdjustmentParameters();
                Assert.Equal(-1, Engine().getAdjustmentParameters(EmFilterMode.GetAdjustPram, 0, "", new AdjustmentParametersIF(Info(MakeDng(Path.Combine(Dir, "n.dng"), false))), ref none));
            });
        }

        [Fact]
        public void Batch_MergesTheRequestedFieldsAndWritesEachFile()
        {
            InEngine(() =>
            {
                string x3f = MainProcessTests.MakeX3f();
                ImageFileInfo fi = Info(x3f);
                ClassAdjustmentParameters batch = new ClassAdjustmentParameters();
                batch.srExposureColor = new ClassAdjustmentParameters.SRATIONAL { slNum = 7, slDen = 10 };
                batch.srContrastColor = new ClassAdjustmentParameters.SRATIONAL { slNum = 3, slDen = 10 };
                var fields = new List<EAdjustmentParameters> { EAdjustmentParameters.exposure_color };
                // Only the fields listed in fields are taken from batch; every other field keeps
                // the file's value.
                ClassAdjustmentParameters merged = Engine().createAdjustParamBatch(batch, fields, new AdjustmentParametersIF(fi));
                Assert.Equal(7, merged.srExposureColor.slNum);
                Assert.Equal(0, merged.srContrastColor.slNum);   // not requested: the file's own value
                // Writes the merged values into the X3F file.
                Assert.Equal(0, Engine().setX3FAdjustmentParametersBatch(fi, merged, fields));
                ClassAdjustmentParameters back = new ClassAdjustmentParameters();   // read back from the file's SPPA section
                Assert.Equal(0, Engine().getAdjustmentParameters(EmFilterMode.GetAdjustPram, 0, "", new AdjustmentParametersIF(Info(x3f)), ref back));
                Assert.Equal(7, back.srExposureColor.slNum);
                Assert.Equal(10, back.srExposureColor.slDen);
                // A null file info returns -1.
                Assert.Equal(-1, Engine().setX3FAdjustmentParametersBatch(null, merged, fields));
            });
        }

        [Fact]
        public void Preliminary_DevelopsAnX3fIntoTheTempCacheAndDeletesTheEntry()
        {
            InEngine(() =>
            {
                MainProcess mp = Engine();
                string x3f = MainProcessTests.MakeX3f(raw: 41);   // a raw data format that is developed ahead
                // The cache entry is named by the path string's hash code inside m_tmpPath.
                string cached = mp.m_tmpPath + "/" + x3f.GetHashCode();
                mp.m_isOpen = false;   // no image is being opened (a develop sets it)
                // Starts the background develop; the loop below polls up to 100 x 100 ms = 10
                // seconds until the cached file exists and the flag is cleared.
                mp.preliminary(new List<string> { x3f }, 5, true, 1);
                for (int i = 0; i < 100 && !(File.Exists(cached) && !mp.m_isPreliminary); i++) Thread.Sleep(100);
                Assert.True(File.Exists(cached) && new FileInfo(cached).Length > 0);
                // Stopping makes sure no preliminary run is left going for later tests.
                mp.preliminaryStop(true, true, false);
                Assert.False(mp.m_isPreliminary);
                // Removes that file's cache entry.
                mp.preliminaryDeleteFile(x3f);
                Assert.False(File.Exists(cached));
            });
        }

        [Fact]
        public void Decision_AnswersForARectangleAndRatio()
        {
            InEngine(() =>
            {
                MainProcess mp = Engine();
                ImageFileInfo fi = Image("z.jpg", ImageFormat.Jpeg, Color.Gray);
                ClassAdjustmentParameters adj = Params(fi, 80, 60);
                Rectangle rect = new Rectangle(0, 0, 40, 30);
                // A zoom at ratio 2 on a 40 x 30 rectangle gives DRAPERE while the ninth argument
                // is false.
                Assert.Equal(EDevelopingDesignation.E_DevelopingDesignation_DRAPERE, mp.decision(E_RPEventID.ZOOM_EVENT_EXE, 2.0, rect, fi, ref adj, true, false, false, false, false, false, E_LOUPELOCK_STATUS.E_LOUPELOCK_DISABLE));
                // Setting the ninth argument to true turns the same zoom into FINISH.
                Assert.Equal(EDevelopingDesignation.E_DevelopingDesignation_FINISH, mp.decision(E_RPEventID.ZOOM_EVENT_EXE, 2.0, rect, fi, ref adj, true, false, false, true, false, false, E_LOUPELOCK_STATUS.E_LOUPELOCK_DISABLE));
                // A preview-cancel event gives INVALID.
                Assert.Equal(EDevelopingDesignation.E_DevelopingDesignation_INVALID, mp.decision(E_RPEventID.PREVIEW_CANCEL_COMMAND, 2.0, rect, fi, ref adj, true, false, false, false, false, false, E_LOUPELOCK_STATUS.E_LOUPELOCK_DISABLE));
                Assert.True(mp.decisionLoupe(new RectangleF(0, 0, 10, 10), fi));   // not an X3F: always redeveloped
            });
        }
    }
}
