/*
 * Runs FileIOManager's reading and writing jobs against image files that the tests build
 * themselves, and checks the return codes, tag values, sizes and pixels that come back. Every Fact
 * passes its body to InHost, so it runs inside the EngineHost domain. There it shares one lazily
 * created FileIOManager and writes uniquely named files into EngineHost.Dir. Picture paints a
 * gradient whose red and green channels follow x and y, so AssertPixel can tell whether a written
 * image was moved, scaled, swapped or flipped. X3f and ExifJpeg assemble an X3F container and an
 * Exif JPEG byte by byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dortanex.PhotoPro.Manager.FileIOManager;
using SkiaSharp;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// FileIO part: the FileIOManager jobs on files the tests make (TIFF and JPEG from the project's
    /// own writers, an X3F laid out as FileIOX3ffileInfo reads it). FileIOManager loads HuffmanDll
    /// (JPEG encoder, stubs/native) relative to the entry assembly, so the jobs run in an EngineHost domain.
    /// </summary>
    public class FileIOTests
    {
        /// <summary>
        /// Only code reached from these jobs touches s_manager and Manager, so the cached manager
        /// belongs to the domain that EngineHost.Run executes them in.
        /// </summary>
        private static void InHost(CrossAppDomainDelegate job) => EngineHost.Run("fileio", job);

        // ---- inside the host domain ----
        private static FileIOManager s_manager;
        /// <summary>
        /// Created on the first call and reused by every later call in the same domain, so tests
        /// share one manager instead of constructing one each.
        /// </summary>
        private static FileIOManager Manager => s_manager ?? (s_manager = new FileIOManager());

        /// <summary>
        /// The GUID in "N" format makes each name unique, so tests never overwrite each other's
        /// files. The extension matters: writeFile refuses ".png", and writeFile_Tiff16 refuses
        /// ".jpg".
        /// </summary>
        private static string NewFile(string ext) => Path.Combine(EngineHost.Dir, Guid.NewGuid().ToString("N") + ext);

        private static SKImage Picture(int w, int h)
        {
            var bmp = new SKBitmap(w, h);
            // Pixel (x, y) becomes (x, y, 128) truncated to bytes. For example, (300, 5) gives
            // (44, 5, 128), so the gradient repeats every 256 pixels.
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) bmp.SetPixel(x, y, new SKColor((byte)x, (byte)y, 128));
            return SKImage.FromBitmap(bmp);
        }

        /// <summary>The request Ifd as MainProcess hands it to writeFile: it always holds the Exif white balance.</summary>
        private static Ifd Request(params IfdEntry[] more)
        {
            var ifd = new Ifd();
            // White balance is always the first entry, and the caller's entries follow in the
            // order given.
            ifd.addEntry(Entry((uint)EmTagID.TAG_WHITEBALANCE, EmFieldType.SHORT, (ushort)0));
            foreach (IfdEntry e in more) ifd.addEntry(e);
            return ifd;
        }

        /// <summary>A pixel of a written image (a TIFF's frame 1: its thumbnail) near (r, g, 128): a swapped or flipped one misses.</summary>
        internal static void AssertPixel(string file, int x, int y, int r, int g, int frame = 0)
        {
            using (var bitmap = new System.Drawing.Bitmap(file))
            {
                // Frame selection uses the Page dimension, so frame 1 of a multi-page TIFF is its
                // second image.
                bitmap.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, frame);
                System.Drawing.Color c = bitmap.GetPixel(x, y);
                // A tolerance of 8 per channel absorbs JPEG loss and resampling, yet still fails
                // on a neighbour a dozen pixels away or on swapped channels.
                Assert.True(Math.Abs(c.R - r) <= 8 && Math.Abs(c.G - g) <= 8 && Math.Abs(c.B - 128) <= 8, file + " frame " + frame + ": " + c);
            }
        }

        private static IfdEntry Entry(uint tag, EmFieldType type, params object[] values)
        {
            // The count equals the number of values. The values are added boxed as passed, so the
            // caller's choice of ushort or uint is what the entry carries.
            var e = new IfdEntry { tagId = tag, fieldType = type, count = values.Length };
            foreach (object v in values) e.Value.Add(v);
            return e;
        }

        /// <summary>An X3F without an SPPA section reads as EmReturnNoSPPAError, which MainProcess takes as OK.</summary>
        private static ImageFileInfo Read(string file, EmReturn expected = EmReturn.OK)
        {
            var info = new ImageFileInfo();
            // The info object is returned even when the expected code is not OK, so a test can go
            // on with an X3F that reads as EmReturnNoSPPAError.
            Assert.Equal(expected, Manager.readFileInfo(file, info));
            return info;
        }

        /// <summary>
        /// A V4 X3F as the reader parses it: header (version, byte order, unique id, mark bits, rows,
        /// columns, rotation, no extended entries), IMA2 sections (28-byte SECi header, then data), a CAMF
        /// section, the SECd directory and its offset in the last four bytes.
        /// </summary>
        private static string X3f(int w, int h)
        {
            byte[] jpeg = Picture(w, h).Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            // Two image sections with formats 18 and 30: the first holds the Exif JPEG, the second
            // 64 zero bytes.
            var images = new List<(uint format, byte[] data)> { (18, ExifJpeg(jpeg, "DORTANEX")), (30, new byte[64]) };
            var ms = new MemoryStream();
            var wr = new BinaryWriter(ms);
            wr.Write(Encoding.ASCII.GetBytes("FOVb")); wr.Write(0x00040000u); wr.Write(1u); wr.Write(new byte[8]);
            // The header is 60 bytes (4+4+4+8+16+4+4+4+4+4+4), so the first SECi starts at offset
            // 60. Rows (h) are written before columns (w).
            wr.Write(new byte[16]); wr.Write(0u); wr.Write((uint)h); wr.Write((uint)w); wr.Write(0u); wr.Write(0u); wr.Write(0u);
            var dir = new List<(uint offset, uint length, string type)>();
            foreach (var im in images)
            {
                // The section offset is taken before its header, so the directory points at "SECi"
                // itself.
                uint off = (uint)ms.Position;
                // The header is 28 bytes: tag, version, 2, format, width, height and data length,
                // each four bytes except the tag.
                wr.Write(Encoding.ASCII.GetBytes("SECi")); wr.Write(0x00020000u); wr.Write(2u); wr.Write(im.format);
                wr.Write((uint)w); wr.Write((uint)h); wr.Write((uint)im.data.Length); wr.Write(im.data);
                while (ms.Position % 4 != 0) wr.Write((byte)0);
                // The recorded length includes the alignment padding. The 64-byte section is 28 +
                // 64 = 92 bytes and needs none.
                dir.Add((off, (uint)ms.Position - off, "IMA2"));
            }
            // The CAMF entry is recorded before it is written, at the current position. Its length
            // of 28 covers "SECc", the version and 20 zero bytes.
            dir.Add(((uint)ms.Position, 28, "CAMF"));
            wr.Write(Encoding.ASCII.GetBytes("SECc")); wr.Write(0x00020000u); wr.Write(new byte[20]);
            uint dirPos = (uint)ms.Position;
            wr.Write(Encoding.ASCII.GetBytes("SECd")); wr.Write(0x00020000u); wr.Write((uint)dir.Count);
            // Each directory entry is 12 bytes: offset, length and a four-character type. The
            // count written just above is 3.
            foreach (var d in dir) { wr.Write(d.offset); wr.Write(d.length); wr.Write(Encoding.ASCII.GetBytes(d.type)); }
            // BinaryWriter writes little-endian, so the reader finds the directory position in the
            // last four bytes in that order.
            wr.Write(dirPos);
            string file = NewFile(".x3f");
            File.WriteAllBytes(file, ms.ToArray());
            return file;
        }

        /// <summary>The in-camera JPEG with an Exif APP1 whose IFD0 holds Make.</summary>
        private static byte[] ExifJpeg(byte[] jpeg, string make)
        {
            byte[] mk = Encoding.ASCII.GetBytes(make + "\0");
            var t = new MemoryStream();
            var w = new BinaryWriter(t);
            w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
            // The IFD holds one Make entry of type ASCII. Its offset is 26: 8 header bytes, a
            // 2-byte count, a 12-byte entry and a 4-byte next-IFD link, after which the make text
            // is written.
            w.Write((ushort)1); w.Write((ushort)0x010F); w.Write((ushort)2); w.Write((uint)mk.Length); w.Write(26u); w.Write(0u); w.Write(mk);
            var o = new MemoryStream();
            // The APP1 length counts its own two bytes and "Exif\0\0" (8) plus the TIFF block.
            // "DORTANEX\0" is 9 bytes, so the block is 35 and len is 43.
            int len = 8 + (int)t.Length;
            o.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)(len >> 8), (byte)len }, 0, 6);
            o.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
            o.Write(t.ToArray(), 0, (int)t.Length);
            // The source's leading FF D8 is skipped because the new stream already starts with
            // that marker.
            o.Write(jpeg, 2, jpeg.Length - 2);
            return o.ToArray();
        }

        [Fact]
        public void ReadsFileInfoAndTags() => InHost(() =>
        {
            string file = NewFile(".jpg");   // the project's JPEG writer puts the Exif tags in
            Assert.Equal(EmReturn.OK, Manager.writeFile(new ImageFileInfo(), file, Picture(200, 150), Request()));
            ImageFileInfo info = Read(file);
            Assert.Equal(EmFileType.JPEG, info.FileType);
            uint width = 0;
            ushort orientation = 0;
            Assert.Equal(EmReturn.OK, info.getTagValue(EmTagID.TAG_PIXELXDIMENSION, ref width));
            Assert.Equal(200u, width);
            // setTagValue only changes the in-memory info, and getTagValue reads that change back
            // without touching the file.
            Assert.Equal(EmReturn.OK, info.setTagValue(EmTagID.TAG_ORIENTATION, (ushort)6));
            Assert.Equal(EmReturn.OK, info.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation));
            Assert.Equal(6, orientation);
            string text = null;
            Assert.Equal(EmReturn.UNDEINED_TAG, info.getTagValue(EmTagID.TAG_LENSMODEL, ref text));
            SKImage thumb = null;
            Assert.Equal(EmReturn.OK, Manager.readThumbnail(file, EmColor.COLOR, ref thumb, info));
            // The 200x150 image yields a 160-wide thumbnail, matching the 160x120 frame checked in
            // the TIFF test.
            Assert.Equal(160, thumb.Width);
        });

        [Fact]
        public void ReadsAndWritesThumbnails() => InHost(() =>
        {
            string file = X3f(96, 64);
            ImageFileInfo info = Read(file, EmReturn.EmReturnNoSPPAError);
            Assert.Equal(EmReturn.OK, Manager.writeThumbnail(info, EmColor.COLOR, Picture(80, 40)));
            // The file info is read again after writeThumbnail, and readThumbnail is handed this
            // fresh copy.
            info = Read(file, EmReturn.EmReturnNoSPPAError);
            SKImage thumb = null;
            Assert.Equal(EmReturn.OK, Manager.readThumbnail(file, EmColor.COLOR, ref thumb, info));
            Assert.Equal(80, thumb.Width);
            // 64 * 80 / 96 is 53 by integer division, not the 40 rows of the picture that was
            // passed in.
            Assert.Equal(64 * 80 / 96, thumb.Height);   // scaled to the aspect of the file's image
        });

        [Fact]
        public void ReadsPreviewInCameraJpegAndExtractsMainImage() => InHost(() =>
        {
            string x3f = X3f(96, 64);
            ImageFileInfo info = Read(x3f, EmReturn.EmReturnNoSPPAError);
            SKImage image = null;
            // The in-camera JPEG, main image and extracted file all come back with the X3F's 96x64
            // size.
            Assert.Equal(EmReturn.OK, Manager.readInCameraJPEGImage(info, ref image));
            Assert.Equal(96, image.Width);
            image = null;
            Assert.Equal(EmReturn.OK, Manager.readMainImage(info, ref image));
            Assert.Equal(64, image.Height);
            string jpg = NewFile(".jpg");
            Assert.Equal(EmReturn.OK, Manager.extractMainImage(info, jpg));
            using (SKBitmap extracted = SKBitmap.Decode(jpg)) Assert.Equal(96, extracted.Width);
        });

        [Fact]
        public void WritesDevelopedImageAsTiff8Tiff16AndJpeg() => InHost(() =>
        {
            string jpg = NewFile(".jpg");
            Assert.Equal(EmReturn.OK, Manager.writeFile(new ImageFileInfo(), jpg, Picture(240, 180), Request()));
            ImageFileInfo info = Read(jpg);
            Assert.Equal(EmFileType.JPEG, info.FileType);
            SKImage image = null;
            Assert.Equal(EmReturn.OK, Manager.readMainImage(info, ref image));
            Assert.Equal(240, image.Width);
            string tif8 = NewTiff();
            ushort bits = 0;
            Assert.Equal(EmReturn.OK, Read(tif8).getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bits));
            Assert.Equal(8, bits);
            // An unscaled pixel of frame 0 must carry its own coordinates as red and green.
            AssertPixel(tif8, 10, 20, 10, 20);
            // The scale is 200 / 160 = 1.25, so thumbnail (80, 20) maps to image (100, 25) and
            // expects those colours.
            AssertPixel(tif8, 80, 20, 100, 25, 1);   // the thumbnail: 160x120 of the 200x150
            string odd = NewFile(".tif");   // 321 * 3 is no multiple of 4: the strip is the unpadded rows
            Assert.Equal(EmReturn.OK, Manager.writeFile(new ImageFileInfo(), odd, Picture(321, 10), Request()));
            uint strip = 0;
            Assert.Equal(EmReturn.OK, Read(odd).getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref strip));
            // Without row padding, 321 * 10 * 3 = 9630 bytes.
            Assert.Equal(321u * 10 * 3, strip);

            // 16 bit: the engine hands a 48-bit BMP (14 + 40 byte headers, rows padded to 4 bytes) top down, R,G,B
            int w = 321, h = 240, row = (w * 6 + 3) / 4 * 4;
            var bmp = new byte[54 + row * h];
            // The samples are little-endian 16-bit, so only the high bytes (offsets 1, 3 and 5)
            // are set to x/2, y and 128, and the 8-bit read in AssertPixel sees those values.
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) { int o = 54 + y * row + x * 6; bmp[o + 1] = (byte)(x / 2); bmp[o + 3] = (byte)y; bmp[o + 5] = 128; }
            BitConverter.GetBytes(54).CopyTo(bmp, 10); BitConverter.GetBytes(40).CopyTo(bmp, 14);
            // The header fields are: offset 10 points at the pixel data (54), offset 14 is the
            // info header size (40), 18 and 22 are width and height, and 28 is 48 bits per pixel.
            BitConverter.GetBytes(w).CopyTo(bmp, 18); BitConverter.GetBytes(h).CopyTo(bmp, 22); BitConverter.GetBytes((short)48).CopyTo(bmp, 28);
            string tif16 = NewFile(".tif");
            SKImage thumb = null;
            Assert.Equal(EmReturn.OK, Manager.writeFile_Tiff16(new ImageFileInfo(), tif16, bmp,
                Request(Entry((uint)EmTagID.TAG_PRM_TIFF_BIT, EmFieldType.SHORT, (ushort)16)), ref thumb));
            Assert.Equal(EmReturn.OK, Read(tif16).getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bits));
            Assert.Equal(16, bits);
            Assert.Equal(EmReturn.OK, Read(tif16).getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref strip));
            // 321 * 240 * 6 = 462240: the BMP's 2-byte row padding is dropped from the strip.
            Assert.Equal((uint)(w * h * 6), strip);
            // Pixel (100, 20) expects (100/2, 20).
            AssertPixel(tif16, 100, 20, 50, 20);
            // Thumbnail (50, 10) expects the colour of image (100, 20), so the thumbnail is at
            // half the image's scale.
            AssertPixel(tif16, 50, 10, 50, 20, 1);
            // Writing the 16-bit data under a ".jpg" name returns NOT_IMAGE.
            Assert.Equal(EmReturn.NOT_IMAGE, Manager.writeFile_Tiff16(new ImageFileInfo(), NewFile(".jpg"), bmp, Request(), ref thumb));
        });

        [Fact]
        public void WritesTagsAndSppaSectionIntoX3f() => InHost(() =>
        {
            string file = X3f(96, 64);
            ImageFileInfo info = Read(file, EmReturn.EmReturnNoSPPAError);
            var rw = new FileIOReadWrite();
            // The SPPA section is written through a FileIOReadWrite opened for update, and close
            // must follow before the file is read again.
            Assert.Equal(EmReturn.OK, rw.openUpdate(file));
            Assert.Equal(EmReturn.OK, new FileIOSPP().writeSppSection1st(rw, info));
            rw.close();
            // With the section present, reading now returns OK instead of EmReturnNoSPPAError.
            info = Read(file);   // all three SPPA groups are read back, and no fourth one
            Assert.NotNull(info.fineIfdEntry(0x00230003u));

            // The entry is copied and edited rather than changed in place, and the copy goes into
            // writeFileInfo alongside the rotation entry.
            var exposure = new IfdEntry(info.fineIfdEntry(0x00210003u));
            exposure.Value[0] = 5;
            exposure.Value[1] = 10;
            Assert.Equal(EmReturn.OK, Manager.writeFileInfo(info, Request(exposure, Entry((uint)EmTagID.TAG_HEAD_ROTATION, EmFieldType.LONG, 90u))));
            info = Read(file);
            uint rotation = 0;
            Assert.Equal(EmReturn.OK, info.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref rotation));
            Assert.Equal(90u, rotation);
            // The boxed ints 5 and 10 come back equal to int values, so the stored element type
            // survives the round trip.
            Assert.Equal(new object[] { 5, 10 }, info.fineIfdEntry(0x00210003u).Value.ToArray());
        });

        [Fact]
        public void ExtractMainImageRefusesAFileWithoutOne() => InHost(() =>
        {
            string jpg = NewFile(".jpg");
            Assert.Equal(EmReturn.OK, Manager.writeFile(new ImageFileInfo(), jpg, Picture(40, 30), Request()));
            string main = NewFile(".jpg");
            Assert.Equal(EmReturn.NOT_IMAGE, Manager.extractMainImage(Read(jpg), main));   // nothing written is no success
            // A refused extraction leaves no file behind at the target path.
            Assert.False(File.Exists(main));
        });

        [Fact]
        public void WritesOrientationIntoABigEndianTiff() => InHost(() =>
        {
            // an 8x8 RGB single-strip TIFF in Motorola byte order
            var t = new List<byte>();
            void U16(int v) { t.Add((byte)(v >> 8)); t.Add((byte)v); }
            void U32(int v) { U16(v >> 16); U16(v & 0xFFFF); }
            // A single SHORT sits left-justified in the 4-byte value field with 2 zero bytes after
            // it; anything else fills the field as a 32-bit value.
            void Tag(int id, int type, int count, int value) { U16(id); U16(type); U32(count); if (type == 3 && count == 1) { U16(value); U16(0); } else U32(value); }
            t.AddRange(Encoding.ASCII.GetBytes("MM")); U16(42); U32(8);
            U16(10);
            // The IFD at offset 8 has 10 entries and ends at 8 + 2 + 120 + 4 = 134. That is where
            // the three BitsPerSample shorts go, so the strip starts at 140.
            Tag(0x0100, 3, 1, 8); Tag(0x0101, 3, 1, 8); Tag(0x0102, 3, 3, 8 + 2 + 10 * 12 + 4);
            Tag(0x0103, 3, 1, 1); Tag(0x0106, 3, 1, 2); Tag(0x0111, 4, 1, 8 + 2 + 10 * 12 + 4 + 6);
            // Orientation starts at 1, StripByteCounts is 8 * 8 * 3 = 192, and there is one strip
            // of 8 rows.
            Tag(0x0112, 3, 1, 1); Tag(0x0115, 3, 1, 3); Tag(0x0116, 3, 1, 8); Tag(0x0117, 4, 1, 8 * 8 * 3);
            // A zero next-IFD link, then the three BitsPerSample values the 0x0102 entry points
            // at.
            U32(0); U16(8); U16(8); U16(8);
            for (int i = 0; i < 8 * 8 * 3; i++) t.Add(128);
            string file = NewFile(".tif");
            File.WriteAllBytes(file, t.ToArray());
            ImageFileInfo info = Read(file);
            // The new orientation of 6 has to be written in Motorola order for the read-back to
            // see 6.
            Assert.Equal(EmReturn.OK, Manager.writeFileInfo(info, Request(Entry((uint)EmTagID.TAG_ORIENTATION, EmFieldType.SHORT, (ushort)6))));
            ushort orientation = 0;
            Assert.Equal(EmReturn.OK, Read(file).getTagValue(EmTagID.TAG_ORIENTATION, ref orientation));
            Assert.Equal(6, orientation);
        });

        [Fact]
        public void RefusesWhatItCannotReadOrWrite() => InHost(() =>
        {
            string png = NewFile(".png");
            // Only the first four bytes of a PNG signature, with no image data after them.
            File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            Read(png, EmReturn.NOT_IMAGE);
            Assert.Equal(EmReturn.NOT_IMAGE, Manager.writeFile(new ImageFileInfo(), png, Picture(8, 8), Request()));
            string fake = NewFile(".tif");
            File.WriteAllBytes(fake, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 });   // a JPEG under a TIFF name
            // The check is only that the read does not succeed; no particular error code is
            // asserted.
            Assert.NotEqual(EmReturn.OK, Manager.readFileInfo(fake, new ImageFileInfo()));
            // writeThumbnail on a TIFF returns NOT_IMAGE, even though such a TIFF holds a
            // thumbnail in frame 1.
            Assert.Equal(EmReturn.NOT_IMAGE, Manager.writeThumbnail(Read(NewTiff()), EmColor.COLOR, Picture(8, 8)));
        });

        private static string NewTiff()
        {
            string file = NewFile(".tif");
            // A 200x150 gradient TIFF in 8 bits per sample, with its 160x120 thumbnail as frame 1.
            Assert.Equal(EmReturn.OK, Manager.writeFile(new ImageFileInfo(), file, Picture(200, 150), Request()));
            return file;
        }
    }
}
