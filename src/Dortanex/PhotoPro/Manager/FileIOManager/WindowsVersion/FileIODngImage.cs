/*
 * Turns the uncompressed strip data of a DNG file into a System.Drawing image. When the
 * bits-per-sample tag is not 8, a 54-byte BMP header built from the file's TIFF tags is put in
 * front of the strip bytes; at 8 bits the strip bytes are used with no header. readDngImage and
 * extractMainImage read the SUB1 tags, and readDngThumbnail reads the primary-IFD tags. In a
 * 32-bit process, readDngImage and extractMainImage copy the strip to a file in 84000-byte blocks,
 * and readDngImage then loads that file. In a 64-bit process, and always in readDngThumbnail, the
 * whole strip is held in one array and decoded with ImageConverter. Exceptions are logged and
 * passed with the file name to DortanexPhotoProException.throwDortanexException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager.Properties;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIODngImage
    {
        private const int H_LIMIT_WIDTH = 6192;
        private const int H_LIMIT_HEIGHT = 4128;
        private const int V_LIMIT_WIDTH = 6192;
        private const int V_LIMIT_HEIGHT = 4128;

        /// <summary>
        /// Builds the main image from the temp file dngImage.bin in a 32-bit process, or directly
        /// in memory in a 64-bit one. It returns OK whenever no exception propagates out.
        /// </summary>
        public EmReturn readDngImage(ImageFileInfo fileInfo, ref Image image)
        {
            string path = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    // Header layout: a 14-byte file header plus a 40-byte BITMAPINFOHEADER. The
                    // fields filled are pixelSize at offset 2, the data offset 54 at 10, the
                    // info-header size 40 at 14, the width at 18, the negated height at 22, one
                    // plane at 26 and the bit count at 28. Every other byte, including compression
                    // at 30, stays zero.
                    byte[] bitmapHeaderBytes = new byte[54];
                    bitmapHeaderBytes[0] = 0x42; // B
                    bitmapHeaderBytes[1] = 0x4D; // M

                    // ヘッダサイズ
                    ushort bitspersample = 0;
                    fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_BITSPERSAMPLE, ref bitspersample);

                    ushort unWidth = 0;
                    ushort unHeight = 0;

                    EmReturn ret =
                        fileInfo.getTagValue(
                            EmTagID.TAG_SUB1_IMAGEWIDTH, ref unWidth);
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_IMAGEHEIGHT, ref unHeight);

                    ushort unSamplesPerPixel = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_SAMPLESPERPIXEL, ref unSamplesPerPixel);
                    // Example: a 4000 × 3000 image with 3 samples per pixel gives pixelSize
                    // 36,000,000 and, at offset 28, a bit count of 24.
                    int pixelSize = unWidth * unHeight * unSamplesPerPixel;

                    uint stripByteCounts = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripByteCounts);

                    byte[] tmp = BitConverter.GetBytes(pixelSize);
                    tmp.CopyTo(bitmapHeaderBytes, 2);
                    tmp = null;
                    tmp = BitConverter.GetBytes(54);
                    tmp.CopyTo(bitmapHeaderBytes, 10);
                    tmp = null;
                    tmp = BitConverter.GetBytes(40);
                    tmp.CopyTo(bitmapHeaderBytes, 14);
                    tmp = null;
                    tmp = BitConverter.GetBytes((int) unWidth);
                    tmp.CopyTo(bitmapHeaderBytes, 18);
                    tmp = null;
                    // A negative height marks the BMP rows as top-down, so the strip's first row
                    // appears at the top without any reordering.
                    tmp = BitConverter.GetBytes(unHeight * -1);
                    tmp.CopyTo(bitmapHeaderBytes, 22);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort) 1);
                    tmp.CopyTo(bitmapHeaderBytes, 26);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort) (unSamplesPerPixel*8));
                    tmp.CopyTo(bitmapHeaderBytes, 28);
                    tmp = null;

                    uint stripOffsets = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffsets);
                    // StripOffsets and StripByteCounts are each read as a single uint, so the data
                    // is taken as one contiguous strip starting here.
                    fileStream.Seek(stripOffsets, SeekOrigin.Begin);

                    byte[] data = null;
                    //32Bit
                    if (IntPtr.Size == 4)
                    {
                        string appDataFolderPath =
                            Environment.GetFolderPath(
                                Environment.SpecialFolder.LocalApplicationData);

                        string dortanexFolder =
                            appDataFolderPath + System.IO.Path.Combine(
                                Const.DORTANEX_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);

                        string tmpFolder = dortanexFolder + Const.TMP_DIRECTORY + @"\";

                        // Every call in a 32-bit process writes to this same file name, deleting
                        // any earlier copy first.
                        path = tmpFolder + @"dngImage.bin";

                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        uint dataLength = stripByteCounts;
                        uint index = 0;
                        byte[] buf = new byte[84000];
                        using (FileStream outStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                        {
                            index = 0;
                            if (bitspersample != 8)
                            {
                                outStream.Write(bitmapHeaderBytes, 0, 54);
                            }
                            //奇数処理込みのため以下のループ条件は<=としない
                            while (index + 84000u < dataLength)
                            {
                                fileStream.Read(buf, 0, 84000);
                                outStream.Write(buf, 0, 84000);
                                // A fresh zeroed array replaces the buffer after each block.
                                buf = Enumerable.Repeat((byte)0x00, buf.Length).ToArray();
                                index += 84000u;
                            }
                            // remain lies between 1 and 84000, and is 0 only when dataLength is 0.
                            uint remain = dataLength - index;
                            buf = null;
                            buf = new byte[remain];
                            fileStream.Read(buf, 0, (int)remain);
                            outStream.Write(buf, 0, (int)remain);

                            buf = Enumerable.Repeat((byte)0x00, buf.Length).ToArray();
                            buf = null;
                            outStream.Close();
                        }
                    }
                    //64Bit
                    else
                    {
                        // The 64-bit branch holds the whole strip in memory, with the header in
                        // front unless the samples are 8 bits.
                        if (bitspersample != 8)
                        {
                            data = new byte[stripByteCounts + 54];

                            bitmapHeaderBytes.CopyTo(data, 0);
                            fileStream.Read(data, 54, (int)stripByteCounts);
                        }
                        else
                        {
                            data = new byte[stripByteCounts];
                            fileStream.Read(data, 0, (int)stripByteCounts);
                        }

                        // ImageConverter.ConvertFrom treats the byte array as an encoded image; in
                        // the 8-bit case it receives the strip bytes with no BMP header.
                        ImageConverter cv = new ImageConverter();
                        image = (Image)cv.ConvertFrom(data);
                        data = null;
                    }

                    fileStream.Close();
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                // Logs the message and passes the exception and file name on; execution continues
                // past here only if that call returns.
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            try
            {
                // path is set only in the 32-bit branch, so a 64-bit call keeps the image created
                // inside the try. Image.FromFile keeps dngImage.bin open while the returned image
                // exists.
                if (IntPtr.Size == 4 && path != null)
                {
                    image = Image.FromFile(path);
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Same header-and-strip conversion as readDngImage, but from the primary IFD's tags. It
        /// always works in memory whatever the process bitness, with no temp file and no
        /// garbage-collection calls.
        /// </summary>
        public EmReturn readDngThumbnail(ImageFileInfo fileInfo, ref Image image)
        {
            try
            {
                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] bitmapHeaderBytes = new byte[54];
                    bitmapHeaderBytes[0] = 0x42; // B
                    bitmapHeaderBytes[1] = 0x4D; // M

                    // ヘッダサイズ
                    ushort bitspersample = 0;
                    fileInfo.getTagValue(
                        EmTagID.TAG_BITSPERSAMPLE, ref bitspersample);

                    ushort unWidth = 0;
                    ushort unHeight = 0;

                    EmReturn ret =
                        fileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref unWidth);
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_IMAGEHEIGHT, ref unHeight);

                    ushort unSamplesPerPixel = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SAMPLESPERPIXEL, ref unSamplesPerPixel);
                    int pixelSize = unWidth * unHeight * unSamplesPerPixel;

                    uint stripByteCounts = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_STRIPBYTECOUNTS, ref stripByteCounts);

                    byte[] tmp = BitConverter.GetBytes(pixelSize);
                    tmp.CopyTo(bitmapHeaderBytes, 2);
                    tmp = null;
                    tmp = BitConverter.GetBytes(54);
                    tmp.CopyTo(bitmapHeaderBytes, 10);
                    tmp = null;
                    tmp = BitConverter.GetBytes(40);
                    tmp.CopyTo(bitmapHeaderBytes, 14);
                    tmp = null;
                    tmp = BitConverter.GetBytes((int) unWidth);
                    tmp.CopyTo(bitmapHeaderBytes, 18);
                    tmp = null;
                    tmp = BitConverter.GetBytes(unHeight * -1);
                    tmp.CopyTo(bitmapHeaderBytes, 22);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort) 1);
                    tmp.CopyTo(bitmapHeaderBytes, 26);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort) (unSamplesPerPixel*8));
                    tmp.CopyTo(bitmapHeaderBytes, 28);
                    tmp = null;

                    uint stripOffsets = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_STRIPOFFSETS, ref stripOffsets);
                    fileStream.Seek(stripOffsets, SeekOrigin.Begin);

                    byte[] data = null;
                    if (bitspersample != 8)
                    {
                        data = new byte[stripByteCounts + 54];

                        bitmapHeaderBytes.CopyTo(data, 0);
                        fileStream.Read(data, 54, (int)stripByteCounts);
                    }
                    else
                    {
                        data = new byte[stripByteCounts];
                        fileStream.Read(data, 0, (int)stripByteCounts);
                    }

                    ImageConverter cv = new ImageConverter();
                    image = (Image)cv.ConvertFrom(data);
                    data = null;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Ignores the file and returns the bundled cinemaDNG resource image.
        /// </summary>
        public void readDngFrameFixThumbnail(ref Image image)
        {
            image = Resources.cinemaDNG;
        }

        /// <summary>
        /// img.Imagerが出力する抽出MainImageのサムネイル判定対象値
        /// </summary>
        public bool thumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Writes the main image to outputFilePath instead of returning it. The 32-bit branch
        /// copies the header and strip bytes straight into the file, while the 64-bit branch
        /// decodes them and re-encodes through Image.Save.
        /// </summary>
        public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath)
        {
            string path = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] bitmapHeaderBytes = new byte[54];
                    bitmapHeaderBytes[0] = 0x42; // B
                    bitmapHeaderBytes[1] = 0x4D; // M

                    // ヘッダサイズ
                    ushort bitspersample = 0;
                    fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_BITSPERSAMPLE, ref bitspersample);

                    ushort unWidth = 0;
                    ushort unHeight = 0;

                    EmReturn ret =
                        fileInfo.getTagValue(
                            EmTagID.TAG_SUB1_IMAGEWIDTH, ref unWidth);
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_IMAGEHEIGHT, ref unHeight);

                    ushort unSamplesPerPixel = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_SAMPLESPERPIXEL, ref unSamplesPerPixel);
                    int pixelSize = unWidth * unHeight * unSamplesPerPixel;

                    uint stripByteCounts = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripByteCounts);

                    byte[] tmp = BitConverter.GetBytes(pixelSize);
                    tmp.CopyTo(bitmapHeaderBytes, 2);
                    tmp = null;
                    tmp = BitConverter.GetBytes(54);
                    tmp.CopyTo(bitmapHeaderBytes, 10);
                    tmp = null;
                    tmp = BitConverter.GetBytes(40);
                    tmp.CopyTo(bitmapHeaderBytes, 14);
                    tmp = null;
                    tmp = BitConverter.GetBytes((int)unWidth);
                    tmp.CopyTo(bitmapHeaderBytes, 18);
                    tmp = null;
                    tmp = BitConverter.GetBytes(unHeight * -1);
                    tmp.CopyTo(bitmapHeaderBytes, 22);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort)1);
                    tmp.CopyTo(bitmapHeaderBytes, 26);
                    tmp = null;
                    tmp = BitConverter.GetBytes((ushort)(unSamplesPerPixel * 8));
                    tmp.CopyTo(bitmapHeaderBytes, 28);
                    tmp = null;

                    uint stripOffsets = 0;
                    ret = fileInfo.getTagValue(
                        EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffsets);
                    fileStream.Seek(stripOffsets, SeekOrigin.Begin);

                    byte[] data = null;
                    //32Bit
                    if (IntPtr.Size == 4)
                    {
                        path = outputFilePath;

                        uint dataLength = stripByteCounts;
                        uint index = 0;
                        byte[] buf = new byte[84000];
                        // FileMode.Create truncates an existing output file, where readDngImage
                        // deletes dngImage.bin and then opens it with OpenOrCreate.
                        using (FileStream outStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                        {
                            index = 0;
                            if (bitspersample != 8)
                            {
                                outStream.Write(bitmapHeaderBytes, 0, 54);
                            }
                            //奇数処理込みのため以下のループ条件は<=としない
                            while (index + 84000u < dataLength)
                            {
                                fileStream.Read(buf, 0, 84000);
                                outStream.Write(buf, 0, 84000);
                                buf = Enumerable.Repeat((byte)0x00, buf.Length).ToArray();
                                index += 84000u;
                            }
                            uint remain = dataLength - index;
                            buf = null;
                            buf = new byte[remain];
                            fileStream.Read(buf, 0, (int)remain);
                            outStream.Write(buf, 0, (int)remain);

                            buf = Enumerable.Repeat((byte)0x00, buf.Length).ToArray();
                            buf = null;
                            outStream.Close();
                        }
                    }
                    //64Bit
                    else
                    {
                        if (bitspersample != 8)
                        {
                            data = new byte[stripByteCounts + 54];

                            bitmapHeaderBytes.CopyTo(data, 0);
                            fileStream.Read(data, 54, (int)stripByteCounts);
                        }
                        else
                        {
                            data = new byte[stripByteCounts];
                            fileStream.Read(data, 0, (int)stripByteCounts);
                        }

                        ImageConverter cv = new ImageConverter();
                        Image image = (Image)cv.ConvertFrom(data);
                        // Image.Save with only a path picks the encoder from the image's own
                        // format, not from the file extension.
                        image.Save(outputFilePath);
                        data = null;
                    }

                    fileStream.Close();
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }
    }
}
