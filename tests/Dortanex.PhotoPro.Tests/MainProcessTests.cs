/*
 * Runs MainProcess jobs on files that the tests build themselves. These are System.Drawing JPEG
 * and TIFF images, X3F files laid out byte by byte with an SPPA section appended through
 * FileIOSPP, and X3I files that embed whole X3F files as frames. Every job reaches the engine
 * through the Engine property, which creates the singleton and runs its startup calls on first use
 * in a domain. Each made file gets a GUID name in EngineHost.Dir, so jobs do not overwrite each
 * other. ReadInfo and AdjustmentOf wrap the engine's readers and fail the test on any non-zero
 * return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The jobs of MainProcess (the engine) through MainProcess.getInstance(), started as the window program
    /// starts it (initializePreferenceMgr, initializeProcess), on JPEG/TIFF files made with System.Drawing and
    /// an X3F laid out as FileIOX3ffileInfo reads it. The jobs run in an EngineHost domain.
    /// </summary>
    public class MainProcessTests
    {
        /// <summary>
        /// Every [Fact] hands its body here together with the name "mainprocess". The test lambdas
        /// use only static members and their own locals, because the job is a
        /// CrossAppDomainDelegate.
        /// </summary>
        private static void InEngine(CrossAppDomainDelegate job) => EngineHost.Run("mainprocess", job);

        // ---- inside the engine domain ----
        private static MainProcess s_mp;

        private static MainProcess Engine
        {
            get
            {
                // Startup happens once per domain. Later jobs in the same domain reuse the started
                // engine and see any state that earlier jobs left in it.
                if (s_mp == null)
                {
                    s_mp = MainProcess.getInstance();
                    // The calls follow the window program's start order: preferences first, then
                    // the process. A non-zero return fails whichever test first touched Engine.
                    Assert.Equal(0, s_mp.initializePreferenceMgr());
                    Assert.Equal(0, s_mp.initializeProcess());
                    Assert.Equal(0, s_mp.getDllVerInfo());   // the engines
                }
                return s_mp;
            }
        }

        private static string Dir => EngineHost.Dir;

        /// <summary>
        /// Returns the path of a fresh bitmap saved in the given format. The name argument supplies
        /// the extension and any suffix after the GUID.
        /// </summary>
        private static string MakeImage(string name, ImageFormat format, int width = 64, int height = 48)
        {
            string path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + name);
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.CornflowerBlue);
                    // The top-left quarter uses integer division, so a 64x48 image gets a 32x24
                    // orange-red block; odd sizes round down.
                    g.FillRectangle(Brushes.OrangeRed, 0, 0, width / 2, height / 2);
                }
                bmp.Save(path, format);
            }
            return path;
        }

        /// <summary>
        /// A V4 X3F of process version 3.1 (served by the F23 engine): header, an IMA2 section with the
        /// in-camera JPEG (format 18), CAMF (directory entry 1, before the raw data, as FileIOSPP and FileIOSaveX3fFile
        /// expect; of the given type), a raw IMA2 section of data format raw, the SECd directory; then an SPPA section
        /// written by the project's FileIOSPP right after the raw section.
        /// </summary>
        internal static string MakeX3f(int w = 320, int h = 240, uint raw = 30, uint camf = 0)
        {
            // the in-camera JPEG carries an Exif APP1 whose IFD0 holds Make, as a camera writes it
            byte[] plain = File.ReadAllBytes(MakeImage(".jpg", ImageFormat.Jpeg, w, h)), make = Encoding.ASCII.GetBytes("DORTANEX\0");
            var exif = new MemoryStream();
            var ew = new BinaryWriter(exif);
            // The APP1 length is big-endian and counts its own two bytes. The total is 2 length +
            // 6 "Exif\0\0" + 8 TIFF header + 2 entry count + 12 entry + 4 next-IFD link = 34, plus
            // the Make bytes. With the 9-byte make that gives 43, which fits in the single low
            // byte written here.
            ew.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0, (byte)(34 + make.Length) }); ew.Write(Encoding.ASCII.GetBytes("Exif\0\0II"));
            // IFD0 sits at offset 8 and holds one entry: tag 0x010F of type 2, count make.Length,
            // value at offset 26 (8 header + 2 count + 12 entry + 4 link). The Make bytes follow
            // the zero next-IFD link at exactly that offset.
            ew.Write((ushort)42); ew.Write(8u); ew.Write((ushort)1); ew.Write((ushort)0x010F); ew.Write((ushort)2); ew.Write((uint)make.Length); ew.Write(26u); ew.Write(0u); ew.Write(make);
            // The plain JPEG's own SOI is skipped because the new stream already starts with FF
            // D8, which leaves the APP1 directly after SOI.
            ew.Write(plain, 2, plain.Length - 2);
            byte[] jpeg = exif.ToArray();
            var ms = new MemoryStream();
            var wr = new BinaryWriter(ms);
            wr.Write(Encoding.ASCII.GetBytes("FOVb")); wr.Write(0x00040000u); wr.Write(1u);
            // The shorts 3 and 1 are the process version 3.1, which the adjustment test reads back
            // as 0x0003000100000000.
            wr.Write((ushort)3); wr.Write((ushort)1); wr.Write((ushort)0); wr.Write((ushort)0);
            // The image size goes in height first, then width.
            wr.Write(new byte[16]); wr.Write(0u); wr.Write((uint)h); wr.Write((uint)w); wr.Write(0u); wr.Write(0u); wr.Write(0u);
            // Holds an offset and length pair per section, in the order that the SECd entries list
            // them.
            var dir = new List<uint>();
            // null stands for the CAMF section, so the order is in-camera JPEG, CAMF, raw. The raw
            // section gets 64 zero bytes in the requested data format.
            foreach (var section in new[] { Tuple.Create(18u, jpeg), null, Tuple.Create(raw, new byte[64]) })
            {
                dir.Add((uint)ms.Position);
                // CAMF gets its tag, version and type, then 16 zero bytes, or 48 for type 4, which
                // MakeX3i asks for.
                if (section == null) { wr.Write(Encoding.ASCII.GetBytes("SECc")); wr.Write(0x00020000u); wr.Write(camf); wr.Write(new byte[camf == 4 ? 48 : 16]); }
                else
                {
                    // The image section header is tag, version, 2, data format (18 for the JPEG),
                    // width, height and data length, each 4 bytes, followed by the data.
                    wr.Write(Encoding.ASCII.GetBytes("SECi")); wr.Write(0x00020000u); wr.Write(2u); wr.Write(section.Item1);
                    wr.Write((uint)w); wr.Write((uint)h); wr.Write((uint)section.Item2.Length); wr.Write(section.Item2);
                }
                while (ms.Position % 4 != 0) wr.Write((byte)0);
                // The length is measured up to the padded position, so it includes the padding to
                // a 4-byte boundary.
                dir.Add((uint)ms.Position - dir[dir.Count - 1]);
            }
            uint dirPos = (uint)ms.Position;
            wr.Write(Encoding.ASCII.GetBytes("SECd")); wr.Write(0x00020000u); wr.Write(3u);
            // Three 12-byte entries: offset, length and tag. The tag is CAMF for the second pair
            // (i == 2) and IMA2 for the first and third.
            for (int i = 0; i < 6; i += 2) { wr.Write(dir[i]); wr.Write(dir[i + 1]); wr.Write(Encoding.ASCII.GetBytes(i == 2 ? "CAMF" : "IMA2")); }
            // The file ends with the directory offset; AssertPreviewIfds reads these last 4 bytes
            // to find the directory.
            wr.Write(dirPos);
            string file = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".x3f");
            File.WriteAllBytes(file, ms.ToArray());

            // Reads the new file back through FileIO so FileIOSPP gets the section layout it
            // needs. It then opens the file for update and appends the SPPA section, and a return
            // other than OK fails the test.
            ImageFileInfo info = new ImageFileInfo();
            new FileIOManager().readFileInfo(file, info);
            var rw = new FileIOReadWrite();
            Assert.Equal(EmReturn.OK, rw.openUpdate(file));
            Assert.Equal(EmReturn.OK, new FileIOSPP().writeSppSection1st(rw, info));
            rw.close();
            return file;
        }

        /// <summary>
        /// An X3I as FileIOHeader / FileIOX3ifileInfo read it: the "FOVi" header (process version 3.1, the compose mask
        /// in the mark bits, frame count and sort table, no extended header entries), FRAM entries each a whole X3F
        /// (MakeX3f, type-4 CAMF) and the SECf directory.
        /// </summary>
        internal static string MakeX3i(int frames = 2)
        {
            var ms = new MemoryStream();
            var wr = new BinaryWriter(ms);
            // "FOVi" header with version 0x00040000 and 1, then process version 3.1 on the next
            // line.
            wr.Write(Encoding.ASCII.GetBytes("FOVi")); wr.Write(0x00040000u); wr.Write(1u);
            wr.Write((ushort)3); wr.Write((ushort)1); wr.Write(0u); wr.Write(new byte[16]);
            // One mask bit per frame, shifted up two: 2 frames give 0b11 << 2 = 12, and 1 frame
            // gives 4.
            wr.Write(((1u << frames) - 1) << 2); wr.Write(240u); wr.Write(320u); wr.Write(0u);
            // The frame count byte is followed by a 15-byte sort table of 0 to 14, whatever the
            // frame count.
            wr.Write((byte)frames); for (byte i = 0; i < 15; i++) wr.Write(i);
            wr.Write(0u); wr.Write(0u);
            var dir = new List<uint>();
            // Each frame is a separately made X3F with type-4 CAMF, copied whole. Its offset in
            // the X3I and its length go into the SECf entries.
            for (int i = 0; i < frames; i++) { byte[] x3f = File.ReadAllBytes(MakeX3f(camf: 4)); dir.Add((uint)ms.Position); dir.Add((uint)x3f.Length); wr.Write(x3f); }
            uint dirPos = (uint)ms.Position;
            wr.Write(Encoding.ASCII.GetBytes("SECf")); wr.Write(0x00020000u); wr.Write((uint)frames);
            for (int i = 0; i < dir.Count; i += 2) { wr.Write(dir[i]); wr.Write(dir[i + 1]); wr.Write(Encoding.ASCII.GetBytes("FRAM")); }
            // The trailer has the same layout as the X3F's: the last 4 bytes hold the directory
            // offset.
            wr.Write(dirPos);
            string file = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".x3i");
            File.WriteAllBytes(file, ms.ToArray());
            return file;
        }

        private static ImageFileInfo ReadInfo(string path)
        {
            ImageFileInfoItem item = new ImageFileInfoItem();
            // Any return other than OK fails the test, so callers can use the info without
            // checking it.
            Assert.Equal((int)EmMainReturn.OK, Engine.getFileInfo(path, item, false));
            return item.imageFileInfo;
        }

        private static ClassAdjustmentParameters AdjustmentOf(ImageFileInfo fi)
        {
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            // Asks the engine for the parameters it derives from the file info. The 0 and the
            // empty string are passed as they stand.
            Assert.Equal(0, Engine.getAdjustmentParameters(EmFilterMode.GetAdjustPram, 0, "", new AdjustmentParametersIF(fi), ref adj));
            return adj;
        }

        [Fact]
        public void GetFileInfo_ReadsX3fJpegAndTiff() => InEngine(() =>
        {
            // The type must match the content that each helper wrote: a built X3F, a JPEG and a
            // TIFF.
            Assert.Equal(EmFileType.X3F, ReadInfo(MakeX3f()).FileType);
            Assert.Equal(EmFileType.JPG, ReadInfo(MakeImage(".jpg", ImageFormat.Jpeg)).FileType);
            Assert.Equal(EmFileType.TIFF, ReadInfo(MakeImage(".tif", ImageFormat.Tiff)).FileType);
        });

        [Fact]
        public void GetFileInfo_ErrorsAndSkips() => InEngine(() =>
        {
            // A null item makes getFileInfo fail with ERROR_OTHER_ERROR, even for a readable JPEG.
            Assert.Equal((int)EmMainReturn.ERROR_OTHER_ERROR, Engine.getFileInfo(MakeImage(".jpg", ImageFormat.Jpeg), null, false));
            // a "._" file beside a picture is the system's hidden companion file: skipped before FileIO reads it
            string hidden = MakeImage("c.jpg", ImageFormat.Jpeg);
            string companion = Path.Combine(Dir, "._c.jpg");
            // The move only renames the file, so the content is still a valid JPEG and the skip
            // comes from the "._" name alone.
            File.Move(hidden, companion);
            Assert.Equal((int)EmMainReturn.ERROR_SKIP_FILE_INVALID_FILE_FORMAT, Engine.getFileInfo(companion, new ImageFileInfoItem(), false));
        });

        [Fact]
        public void Thumbnail_OfAJpegAndWrittenIntoAnX3f() => InEngine(() =>
        {
            string jpg = MakeImage(".jpg", ImageFormat.Jpeg, 640, 480);
            SKImage thumb = null;
            Assert.Equal(0, Engine.getThumbnailImage(jpg, ref thumb, ReadInfo(jpg)));
            // A 640-pixel-wide source gives a 160-pixel-wide thumbnail.
            Assert.Equal(160, thumb.Width);

            string x3f = MakeX3f();
            thumb = null;
            Assert.Equal(-1, Engine.getThumbnailImage(x3f, ref thumb, ReadInfo(x3f)));   // none yet
            // The thumbnail is made from the 640x480 JPEG and stored in the X3F. The file info is
            // read again afterwards so that the appended section is seen.
            Assert.Equal(0, Engine.setThumbnailImage(ReadInfo(x3f), EmColor.NOT_MONOCHROME, SKImage.FromEncodedData(jpg)));
            Assert.Equal(0, Engine.getThumbnailImage(x3f, ref thumb, ReadInfo(x3f)));
            Assert.Equal(new SKSizeI(160, 120), new SKSizeI(thumb.Width, thumb.Height));
        });

        [Fact]
        public void Thumbnail_WrittenIntoAnX3iTwiceAndTheFramesStillDevelop() => InEngine(() =>
        {
            string x3i = MakeX3i();
            SKImage thumb = null;
            Assert.Equal(-1, Engine.getThumbnailImage(x3i, ref thumb, ReadInfo(x3i)));   // none yet
            for (int i = 0; i < 2; i++)   // the second write replaces the first one's thumbnail
                Assert.Equal(0, Engine.setThumbnailImage(ReadInfo(x3i), EmColor.NOT_MONOCHROME, SKImage.FromEncodedData(MakeImage(".jpg", ImageFormat.Jpeg, 320, 240))));
            // Read after both writes, so fi describes the rewritten layout that the edit below
            // develops from.
            ImageFileInfo fi = ReadInfo(x3i);
            Assert.Equal(EmFileType.X3I, fi.FileType);
            Assert.Equal(2, fi.x3fDataList.Count);
            Assert.Equal(0, Engine.getThumbnailImage(x3i, ref thumb, fi));
            Assert.Equal(new SKSizeI(160, 120), new SKSizeI(thumb.Width, thumb.Height));
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            // Starts from frame 0's file info, then sets window 1, a 320x240 output size and the
            // edit-image development mode.
            Engine.fillAdjustParamFromFileInfo(fi, 0, ref adj);
            adj.usWindowID = 1; adj.usWidth = 320; adj.usHeight = 240;
            adj.uiDevelopingDesignation = (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING;
            int status = -1; SKBitmap bmp = null;
            var done = new System.Threading.ManualResetEvent(false);
            // Answers every progress call with iApp2DllNormalID.
            funcPtrPercentage progress = (percent, data) => Engine.iApp2DllNormalID;
            // The result arrives through the callback rather than the return value. The event lets
            // the test wait up to 30 seconds for the status and bitmap.
            Engine.getEditImage(E_RPEventID.RP_EVE_LOAD, adj, fi, progress, IntPtr.Zero, (inImage, lens, b, rc, cam, st, param) => { status = st; bmp = b; done.Set(); }, IntPtr.Zero, IntPtr.Zero, new stRECT(), null);
            Assert.True(done.WaitOne(30000));
            Assert.Equal(0, status);
            Assert.Equal(new SKSizeI(320, 240), new SKSizeI(bmp.Width, bmp.Height));
        });

        /// <summary>
        /// The preview section that setThumbnailImage appends (the last IMA2 of the file's directory): the JPEG the
        /// readers decode starts its data, and its IFDs follow, their offsets counted from 8 bytes before the data. The
        /// 0th IFD's strip is that JPEG, it links to the 1st IFD, which ends the chain, and the JPEG it points to is the
        /// 160x120 image the 1st IFD declares.
        /// </summary>
        private static void AssertPreviewIfds(string file)
        {
            byte[] f = File.ReadAllBytes(file);
            // The directory offset is in the last 4 bytes. The entry count sits at dirPos + 8,
            // after the tag and version.
            int dirPos = (int)BitConverter.ToUInt32(f, f.Length - 4), section = -1;
            // Entries are 12 bytes from dirPos + 12, with the tag at +8. The loop keeps the last
            // IMA2, which is the section setThumbnailImage appended.
            for (int i = 0; i < BitConverter.ToUInt32(f, dirPos + 8); i++)
                if (Encoding.ASCII.GetString(f, dirPos + 12 + i * 12 + 8, 4) == "IMA2") section = (int)BitConverter.ToUInt32(f, dirPos + 12 + i * 12);
            // Data starts 28 bytes in, after seven 4-byte header fields as MakeX3f writes them for
            // an image section.
            int data = section + 28, jpegEnd = data + 2;
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { f[data], f[data + 1] });
            while (!(f[jpegEnd] == 0xFF && f[jpegEnd + 1] == 0xD9)) jpegEnd++;
            int ifd0 = jpegEnd + 2;
            Func<int, Dictionary<ushort, uint>> entries = ifd =>
            {
                var tags = new Dictionary<ushort, uint>();
                // Maps each tag to the last 4 bytes of its 12-byte entry (tag, type, count,
                // value); a repeated tag keeps its last value.
                for (int i = 0; i < BitConverter.ToUInt16(f, ifd); i++) tags[BitConverter.ToUInt16(f, ifd + 2 + i * 12)] = BitConverter.ToUInt32(f, ifd + 2 + i * 12 + 8);
                return tags;
            };
            // The next-IFD link follows the count and the entries.
            Func<int, uint> next = ifd => BitConverter.ToUInt32(f, ifd + 2 + BitConverter.ToUInt16(f, ifd) * 12);
            var tags0 = entries(ifd0);
            // Offset 8 counted from data - 8 lands on data itself, so the strip is the preview
            // JPEG.
            Assert.Equal(8u, tags0[0x0111]);                          // StripOffsets
            // ifd0 - data spans the whole JPEG, EOI included.
            Assert.Equal((uint)(ifd0 - data), tags0[0x0117]);         // StripByteCounts
            // Adds the base data - 8 to turn the relative link into a file position.
            int ifd1 = data - 8 + (int)next(ifd0);
            Assert.Equal(0u, next(ifd1));
            int thumb = data - 8 + (int)tags0[0x0201];                // JPEGInterchangeFormat
            byte[] jpeg = new byte[tags0[0x0202]];
            Array.Copy(f, thumb, jpeg, 0, jpeg.Length);
            using (SKBitmap small = SKBitmap.Decode(jpeg)) Assert.Equal(new SKSizeI(160, 120), new SKSizeI(small.Width, small.Height));
        }

        [Fact]
        public void Thumbnail_WrittenIntoAnX3fAndAnX3iCarriesItsPreviewIfds() => InEngine(() =>
        {
            // The X3I gets a single frame.
            string x3f = MakeX3f(), x3i = MakeX3i(1);
            Assert.Equal(0, Engine.setThumbnailImage(ReadInfo(x3f), EmColor.NOT_MONOCHROME, SKImage.FromEncodedData(MakeImage(".jpg", ImageFormat.Jpeg, 640, 480))));
            AssertPreviewIfds(x3f);
            Assert.Equal(0, Engine.setThumbnailImage(ReadInfo(x3i), EmColor.NOT_MONOCHROME, SKImage.FromEncodedData(MakeImage(".jpg", ImageFormat.Jpeg, 320, 240))));
            AssertPreviewIfds(x3i);
        });

        [Fact]
        public void PreviewInCameraJpegAndMainImage() => InEngine(() =>
        {
            ImageFileInfo fi = ReadInfo(MakeX3f(320, 240));
            SKImage preview = null, inCamera = null;
            Assert.Equal(0, Engine.getPreviewImage(fi, ref preview));
            // Both widths follow from the 320x240 size given to MakeX3f.
            Assert.Equal(320, preview.Width);
            Assert.Equal(0, Engine.getInCameraJPEGImage(fi, ref inCamera));
            Assert.Equal(240, inCamera.Height);
            string main = Path.Combine(Dir, "main.jpg");
            Assert.Equal(0, Engine.extractMainImage(fi, main));
            // The extracted main image keeps the 320x240 size.
            using (Bitmap extracted = new Bitmap(main)) Assert.Equal(new Size(320, 240), extracted.Size);

            // a JPEG is its own preview and holds no in-camera JPEG
            ImageFileInfo jpg = ReadInfo(MakeImage(".jpg", ImageFormat.Jpeg, 200, 100));
            preview = inCamera = null;
            Assert.Equal(0, Engine.getPreviewImage(jpg, ref preview));
            Assert.Equal(200, preview.Width);
            // -1 here, because a plain JPEG has no in-camera JPEG.
            Assert.Equal(-1, Engine.getInCameraJPEGImage(jpg, ref inCamera));
        });

        [Fact]
        public void SaveImageFile_JpegTiff8AndTiff16FromTheDevelopedBitmap() => InEngine(() =>
        {
            string path = MakeImage(".jpg", ImageFormat.Jpeg, 240, 160);
            ImageFileInfo fi = ReadInfo(path);
            // Rotation is 90 degrees, yet the saved files below keep 240x160, so here the rotation
            // goes only into the Orientation tag.
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters { eRotate = ERotate.Dortanex_RL_90 };
            foreach (string outName in new[] { "out.jpg", "out8.tif" })
            {
                Ifd param = new Ifd();
                // saveImageFile fills param with the tags it writes, which the next lines read
                // back.
                Assert.Equal(0, Engine.saveImageFile(fi, Path.Combine(Dir, outName), SKImage.FromEncodedData(path), param, adj));
                ushort orientation = 0;   // the tag of SetIfdFromAdjustParameter for a JPEG source
                Assert.Equal(EmReturn.OK, param.getTagValue(EmTagID.Orientation, ref orientation));
                Assert.Equal((ushort)ERotate.Dortanex_RL_90, orientation);
                using (Bitmap saved = new Bitmap(Path.Combine(Dir, outName))) Assert.Equal(new Size(240, 160), saved.Size);
            }

            // no image: the engine's developed 48-bit BMP in <tmp>/input.tmp goes out as a 16-bit TIFF
            int w = 240, h = 160, row = (w * 6 + 3) / 4 * 4;
            // Header is 14 file bytes plus a 40-byte info header. It holds the data offset 54,
            // width at 18, height at 22, one plane and 48 bits; the pixels stay zero.
            byte[] bmp = new byte[54 + row * h];
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
            BitConverter.GetBytes(54).CopyTo(bmp, 10); BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(w).CopyTo(bmp, 18); BitConverter.GetBytes(h).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26); BitConverter.GetBytes((short)48).CopyTo(bmp, 28);
            Directory.CreateDirectory(Engine.m_tmpPath);
            // Written under the engine's temp path with its input file name, which the call with a
            // null image reads.
            File.WriteAllBytes(Path.Combine(Engine.m_tmpPath, Const.TMP_INPUT_NAME), bmp);
            Ifd tiff16 = new Ifd();
            // A TAG_PRM_TIFF_BIT of 16 in the parameter IFD asks for the 16-bit TIFF. The bits per
            // sample are read back from the saved file.
            IfdEntry bitsEntry = new IfdEntry { tagId = (uint)EmTagID.TAG_PRM_TIFF_BIT, fieldType = EmFieldType.SHORT, count = 1 };
            bitsEntry.Value.Add((ushort)16);
            tiff16.addEntry(bitsEntry);
            string out16 = Path.Combine(Dir, "out16.tif");
            Assert.Equal(0, Engine.saveImageFile(fi, out16, null, tiff16, adj));
            ushort bits = 0;
            Assert.Equal(EmReturn.OK, ReadInfo(out16).getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bits));
            Assert.Equal(16, bits);
        });

        [Fact]
        public void AdjustmentParameters_FromTheX3fAndBackIntoItsSppaSection() => InEngine(() =>
        {
            string x3f = MakeX3f();
            for (int i = 0; i < 2; i++)   // the second thumbnail rewrites the sections before it
                Assert.Equal(0, Engine.setThumbnailImage(ReadInfo(x3f), EmColor.NOT_MONOCHROME, SKImage.FromEncodedData(MakeImage(".jpg", ImageFormat.Jpeg, 320, 240))));
            ImageFileInfo fi = ReadInfo(x3f);
            ClassAdjustmentParameters adj = AdjustmentOf(fi);
            Assert.Equal(0x0003000100000000ul, (ulong)adj.eProcessVersion);   // from the file's header
            // Fills the remaining fields from frame 0's file info before changing two values.
            Engine.fillAdjustParamFromFileInfo(fi, 0, ref adj);
            // 7/10 and -2/10 must come back from the float struct as 0.7 and -0.2 to three
            // decimals.
            adj.srExposureColor = new ClassAdjustmentParameters.SRATIONAL { slNum = 7, slDen = 10 };
            adj.srContrastColor = new ClassAdjustmentParameters.SRATIONAL { slNum = -2, slDen = 10 };

            Assert.Equal(0, Engine.setX3FAdjustmentParameters(fi, adj));
            ImageFileInfo written = new ImageFileInfo();
            // Read with FileIOManager rather than the engine, so the values come from what was
            // written into the SPPA section.
            Assert.Equal(EmReturn.OK, new FileIOManager().readFileInfo(x3f, written));
            var st = new StructAdjustmentParametersFloat();   // the values, read back from the SPPA section
            SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(new AdjustmentParametersIF(written), ref st);
            Assert.Equal(0.7f, st.srExposureColor, 3);
            Assert.Equal(-0.2f, st.srContrastColor, 3);
            Engine.saveX3FAdjustmentParametersMain(fi, adj);
            // Read again so setSppaLastSection sees the file as saveX3FAdjustmentParametersMain
            // left it.
            fi = ReadInfo(x3f);
            Assert.Equal(EmReturn.OK, Engine.setSppaLastSection(fi, E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2, EProcessMode.PROCESS_MODE_0));
            Assert.Equal(E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2, Engine.getSppaLastSection(fi, EProcessMode.PROCESS_MODE_0));
            // the colour and the monochrome last section are kept apart
            Assert.Equal(EmReturn.OK, Engine.setSppaLastSection(fi, E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3, EProcessMode.PROCESS_MODE_1));
            // Re-reading proves that both groups were stored in the file.
            fi = ReadInfo(x3f);
            Assert.Equal(E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2, Engine.getSppaLastSection(fi, EProcessMode.PROCESS_MODE_0));
            Assert.Equal(E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3, Engine.getSppaLastSection(fi, EProcessMode.PROCESS_MODE_1));
            // All the writes above leave the process version from the header unchanged.
            Assert.Equal(0x0003000100000000ul, (ulong)AdjustmentOf(fi).eProcessVersion);
        });

        [Fact]
        public void CustomSetting_ExportImportRoundTrip() => InEngine(() =>
        {
            string xml = Path.Combine(Dir, "custom.xml");
            Engine.customAdjust.addColor("MyColor", new CustomAdjustColorEntry());
            Assert.Equal(0, Engine.export(xml));
            // Removing the name from the engine first means its presence in the fresh CustomAdjust
            // can only come from the XML.
            Engine.customAdjust.removeColor("MyColor");
            CustomAdjust imported = new CustomAdjust();
            Assert.Equal(0, Engine.import(xml, ref imported));
            Assert.Contains("MyColor", imported.getColorNameList());
        });

        [Fact]
        public void UndoRedo_ReturnsTheRecordedParameters() => InEngine(() =>
        {
            ReviewWindowInfoItem window = Engine.reviewWindowInfoManagement.reviewWindowInfoItemArray[0];
            window.clsAdjustmentParameters = new ClassAdjustmentParameters();
            // Records default parameters as the first state of window 0.
            Assert.Equal(0, Engine.setAjustmentValue(0));
            // a change the window marks as set is recorded; one it does not mark only replaces the last state
            window.clsAdjustmentParameters = new ClassAdjustmentParameters { bFlash = true };
            SetAdjustmentParameters.SetFieldPresents(window.clsAdjustmentParameters, EAdjustmentParameters.FLASH);
            Assert.Equal(0, Engine.setAjustmentValue(0));
            ClassAdjustmentParameters p = window.clsAdjustmentParameters.clone();
            // Undo restores the recorded default state, so bFlash goes back to false; redo brings
            // the flash change back.
            Assert.Equal(0, Engine.undoAdjustment(0, ref p));
            Assert.False(p.bFlash);
            Assert.Equal(0, Engine.redoAdjustment(0, ref p));
            Assert.True(p.bFlash);
            Engine.clearUndoRedoBuffer(0);
            p = new ClassAdjustmentParameters { bFlash = true };
            // With the buffer cleared, undo leaves p as it was.
            Engine.undoAdjustment(0, ref p);
            Assert.True(p.bFlash);   // nothing left to undo
        });

        [Fact]
        public void SetAjustmentValue_RejectsAWindowOutOfRangeOrWithoutParameters() => InEngine(() =>
        {
            // The limit itself is rejected, as is -1, so valid window IDs run from 0 to limit - 1.
            Assert.Equal((int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_REVIEW_WINDOW_ID, Engine.setAjustmentValue(Engine.reviewWindowInfoManagement.reviewwindowlimit));
            Assert.Equal((int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_REVIEW_WINDOW_ID, Engine.setAjustmentValue(-1));
            // This null stays in the domain's engine for any later job that uses window 1.
            Engine.reviewWindowInfoManagement.reviewWindowInfoItemArray[1].clsAdjustmentParameters = null;
            Assert.Equal((int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_ADJUST_PARAM, Engine.setAjustmentValue(1));
        });
    }
}
