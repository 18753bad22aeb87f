/*
 * Reads an image strip from a DNG file and turns it into an SKImage, an NSImage or an output file.
 * Each reader follows the same path. It pulls width, height, samples per pixel, bits per sample,
 * strip offset and strip byte count from the ImageFileInfo tags: the SUB1 tags for the main image,
 * the plain tags for the thumbnail. It then builds a BMP file header in a separate buffer, seeks
 * to the strip and reads it. When bits per sample is not 8 the header is put in front of the
 * strip; when it is 8 the strip is passed on unchanged. checkStripRange runs before any buffer the
 * size of the whole strip is allocated, and exceptions are logged and handed to
 * DortanexPhotoProException.throwDortanexException with the file name.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using SkiaSharp;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds only constants, so one instance can serve any number of files; each call opens and
    /// closes its own FileStream.
    /// </summary>
    public class FileIODngImage
    {
        private const int H_LIMIT_WIDTH = 6192;
        private const int H_LIMIT_HEIGHT = 4128;
        private const int V_LIMIT_WIDTH = 6192;
        private const int V_LIMIT_HEIGHT = 4128;

        /// <summary>
        /// sub1からbitmapを取得
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readDngImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Decodes the main image (SUB1 tags) into image. Only a process with pointers wider
            // than 4 bytes reads the strip. In a 32-bit process the method returns OK and image
            // keeps whatever value the caller passed in.
            byte[] imageData = null;

            try
            {
                // Collection runs before the stream is opened and again after imageData is
                // dropped, around the allocation of a buffer as large as the strip.
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {                
                    // The header buffer starts zeroed, so every field not set below stays 0; 0x42
                    // 0x4d are the two signature bytes a BMP file starts with.
                    byte[] headerData = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    headerData[0] = 0x42;
                    headerData[1] = 0x4d;

                    ushort sampleBit = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_BITSPERSAMPLE, ref sampleBit);

                    ushort width = 0;
                    ushort height = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEWIDTH, ref width);
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEHEIGHT, ref height);

                    ushort samplePerPixel = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_SAMPLESPERPIXEL, ref samplePerPixel);

                    // Goes into the BMP file-size field but counts pixel bytes only, with no
                    // header and no row padding; for example 6192 x 4128 x 3 = 76,681,728. The
                    // ushort operands are promoted to int before the multiplication.
                    int fileSize = width * height * samplePerPixel;

                    uint stripByte = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripByte);

                    // Fields go at the standard BMP header offsets: 2 file size, 10 offset of
                    // pixel data, 14 info-header size, 18 width, 22 height, 26 plane count, 28
                    // bits per pixel. Storing TOKEN_BMP_HEADER_SIZE at 10 places the pixel data
                    // right after the header, which is where the strip is copied.
                    BitConverter.GetBytes(fileSize).CopyTo(headerData, 2);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(headerData, 10);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(headerData, 14);
                    // width is a ushort, so GetBytes yields 2 bytes; the upper 2 bytes of the
                    // 4-byte width field keep their zero from the new buffer.
                    BitConverter.GetBytes(width).CopyTo(headerData, 18);                    
                    // height is promoted to int, so all 4 bytes of the field are written. The
                    // negative value marks rows as stored top to bottom; a height of 4128 is
                    // stored as -4128.
                    BitConverter.GetBytes(height * -1).CopyTo(headerData, 22);
                    BitConverter.GetBytes((ushort)1).CopyTo(headerData, 26);
                    // Bits per pixel is samples per pixel times 8, so 3 samples give 24; the
                    // BITSPERSAMPLE value read above is not used here.
                    BitConverter.GetBytes((ushort)(samplePerPixel * 8)).CopyTo(headerData, 28);
                    
                    uint stripOffset = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffset);
                    
                    // FileStream allows seeking past the end of the file, so a bad offset is
                    // rejected only by the range check that follows, not by this seek.
                    fileStream.Seek(stripOffset, SeekOrigin.Begin);

                    // The pointer-size test decides whether anything is read at all: with 4-byte
                    // pointers the block is skipped and no image is produced.
                    if (IntPtr.Size != 4)
                    {
                        // Stops a bad offset or length from causing a read past the end of the
                        // file or an array larger than FileIOConstant.ARRAY_MAX_LENGTH.
                        checkStripRange(fileStream, stripOffset, stripByte);

                        // With 8 bits per sample the strip goes to the decoder unchanged, so it
                        // must already be in a format SKImage.FromEncodedData recognizes.
                        // Otherwise the BMP header is copied first and the strip is read into the
                        // bytes right after it.
                        if (sampleBit != 8)
                        {
                            imageData = new byte[stripByte + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                            headerData.CopyTo(imageData, 0);
                            fileStream.Read(imageData, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)stripByte);
                        }
                        else
                        {
                            imageData = new byte[stripByte];
                            fileStream.Read(imageData, 0, (int)stripByte);
                        }

                        // FromEncodedData picks the decoder from the leading bytes, so the BMP
                        // signature is what selects BMP decoding in the header-prefixed case;
                        // image receives null if the bytes cannot be decoded.
                        image = SKImage.FromEncodedData(imageData);
                        imageData = null;
                    }

                    fileStream.Close();
                }

            }
            catch (Exception e)
            {
                // Every failure lands here, including the InvalidDataException from
                // checkStripRange and file I/O errors, and is logged before being passed on with
                // the file name.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }

        public EmReturn readDngImageForMac(ImageFileInfo fileInfo, ref NSImage image)
        {
            // Follows the same steps as readDngImage for the SUB1 strip, but with no pointer-size
            // test: the strip is read in every process and wrapped in an NSImage.
            byte[] imageData = null;

            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {                
                    byte[] headerData = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    headerData[0] = 0x42;
                    headerData[1] = 0x4d;

                    ushort sampleBit = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_BITSPERSAMPLE, ref sampleBit);

                    ushort width = 0;
                    ushort height = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEWIDTH, ref width);
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEHEIGHT, ref height);

                    ushort samplePerPixel = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_SAMPLESPERPIXEL, ref samplePerPixel);

                    int fileSize = width * height * samplePerPixel;

                    uint stripByte = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripByte);

                    BitConverter.GetBytes(fileSize).CopyTo(headerData, 2);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(headerData, 10);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(headerData, 14);
                    BitConverter.GetBytes(width).CopyTo(headerData, 18);
                    BitConverter.GetBytes(height * -1).CopyTo(headerData, 22);
                    BitConverter.GetBytes((ushort)1).CopyTo(headerData, 26);
                    BitConverter.GetBytes((ushort)(samplePerPixel * 8)).CopyTo(headerData, 28);

                    uint stripOffset = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffset);
                    
                    fileStream.Seek(stripOffset, SeekOrigin.Begin);
                    
                        // Here the range check follows the seek; no bytes are read before the
                        // check, so a bad offset or length still stops the method before the
                        // allocation.
                        checkStripRange(fileStream, stripOffset, stripByte);

                        if (sampleBit != 8)
                        {
                            imageData = new byte[stripByte + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                            headerData.CopyTo(imageData, 0);
                            fileStream.Read(imageData, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)stripByte);
                        }
                        else
                        {
                            imageData = new byte[stripByte];
                            fileStream.Read(imageData, 0, (int)stripByte);
                        }

                        // ToArray is a LINQ copy, so two strip-sized arrays are alive at this
                        // point before NSData is built from the copy.
                        image = new NSImage(NSData.FromArray(imageData.ToArray()));
                        imageData = null;

                    fileStream.Close();
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }

        /// <summary>
        /// sub0からbitmapを取得
        /// </summary>
        /// <returns></returns>
        public EmReturn readDngThumbnail(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Reads the thumbnail through the tags without the SUB1 prefix and decodes it like
            // readDngImage. It does this in every process and without the garbage-collection
            // calls.
            byte[] imageData = null;
            try
            {
                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {                
                    byte[] headerData = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    headerData[0] = 0x42;
                    headerData[1] = 0x4d;

                    ushort sampleBit = 0;
                    fileInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref sampleBit);

                    ushort width = 0;
                    ushort height = 0;
                    fileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref width);
                    fileInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref height);

                    ushort samplePerPixel = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SAMPLESPERPIXEL, ref samplePerPixel);

                    int fileSize = width * height * samplePerPixel;

                    uint stripByte = 0;
                    fileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref stripByte);

                    BitConverter.GetBytes(fileSize).CopyTo(headerData, 2);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(headerData, 10);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(headerData, 14);
                    BitConverter.GetBytes(width).CopyTo(headerData, 18);
                    BitConverter.GetBytes(height * -1).CopyTo(headerData, 22);
                    BitConverter.GetBytes((ushort)1).CopyTo(headerData, 26);
                    BitConverter.GetBytes((ushort)(samplePerPixel * 8)).CopyTo(headerData, 28);
                    
                    uint stripOffset = 0;
                    fileInfo.getTagValue(EmTagID.TAG_STRIPOFFSETS, ref stripOffset);

                    // Here the check comes before the seek, so a bad offset is rejected before the
                    // stream position moves.
                    checkStripRange(fileStream, stripOffset, stripByte);

                    fileStream.Seek(stripOffset, SeekOrigin.Begin);

                    if (sampleBit != 8)
                    {
                        imageData = new byte[stripByte + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                        headerData.CopyTo(imageData, 0);
                        fileStream.Read(imageData, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)stripByte);
                    }
                    else
                    {
                        imageData = new byte[stripByte];
                        fileStream.Read(imageData, 0, (int)stripByte);
                    }

                    image = SKImage.FromEncodedData(imageData);
                    imageData = null;

                    fileStream.Close();
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Sigma加工ファイル用のbitmapを生成
        /// </summary>
        /// <param name="image"></param>
        public void readDngFrameFixThumbnail(ref SKImage image)
        {
            // Ignores any file and decodes the cinemaDNG resource built into the assembly; image
            // becomes null if those bytes cannot be decoded.
            image = SKImage.FromEncodedData(FileIOManager_MAUI.Properties.Resources.cinemaDNG);
        }

        public bool thumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// stripの範囲がファイル内に収まっているかを確認
        /// </summary>
        private static void checkStripRange(FileStream fileStream, uint stripOffset, uint stripByte)
        {
            // The sum is taken in long so offset + length cannot wrap in uint. Leaving 54 bytes
            // under FileIOConstant.ARRAY_MAX_LENGTH leaves room for the header in front of the strip.
            if ((long)stripOffset + stripByte > fileStream.Length || stripByte > (uint)(FileIOConstant.ARRAY_MAX_LENGTH - ImageFileInfo.TOKEN_BMP_HEADER_SIZE))
            {
                // For example, a 10,000-byte file with offset 9,000 and count 2,000 gives 11,000 >
                // 10,000 and throws. An offset of 0xFFFFFF00 with a count of 0x200 would wrap to
                // 0x100 in uint, but is 0x100000100 as long. The exception reaches the caller's
                // catch block, which logs it.
                throw new InvalidDataException("strip data is out of file range");
            }
        }

        public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath)
        {
            // Writes the SUB1 strip to outputFilePath, creating or overwriting that file, with the
            // BMP header in front when bits per sample is not 8. The output holds these raw bytes,
            // not a re-encoded image.
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] headerData = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    headerData[0] = 0x42;
                    headerData[1] = 0x4d;

                    ushort sampleBit = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_BITSPERSAMPLE, ref sampleBit);

                    ushort width = 0;
                    ushort height = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEWIDTH, ref width);
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEHEIGHT, ref height);

                    ushort samplePerPixel = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_SAMPLESPERPIXEL, ref samplePerPixel);

                    int fileSize = width * height * samplePerPixel;

                    uint stripByte = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripByte);

                    BitConverter.GetBytes(fileSize).CopyTo(headerData, 2);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(headerData, 10);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(headerData, 14);
                    BitConverter.GetBytes(width).CopyTo(headerData, 18);
                    BitConverter.GetBytes(height * -1).CopyTo(headerData, 22);
                    BitConverter.GetBytes((ushort)1).CopyTo(headerData, 26);
                    BitConverter.GetBytes((ushort)(samplePerPixel * 8)).CopyTo(headerData, 28);

                    uint stripOffset = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffset);

                    fileStream.Seek(stripOffset, SeekOrigin.Begin);

                    byte[] data = null;

                    // A 32-bit process copies the raw strip in 84,000-byte chunks, a 64-bit process
                    // writes the whole buffer. Both write the header first when the sample depth is
                    // not 8 bits.
                    if (IntPtr.Size == 4)
                    {
                        string filePath = outputFilePath;
                        uint remainingStripByte = stripByte;
                        uint byteStep = 0;
                        // One 84,000-byte buffer is used for every full chunk, so memory stays
                        // flat however large the strip is.
                        byte[] buffer = new byte[84000];
                        FileStream tempStream = null;

                        using (tempStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            byteStep = 0;
                            if (sampleBit != 8)
                            {
                                // The header is written before any strip bytes so that the output
                                // has the same layout as the 64-bit path's buffer.
                                tempStream.Write(headerData, 0, ImageFileInfo.TOKEN_BMP_HEADER_SIZE);
                            }
                            // Copies full chunks while more bytes remain after the chunk. For
                            // 200,000 bytes the loop runs at 0 and 84,000, leaving 32,000. For
                            // exactly 168,000 bytes it runs once, and the last read takes 84,000.
                            // The final chunk is 1 to 84,000 bytes, or 0 for an empty strip.
                            while (byteStep + 84000 < remainingStripByte)
                            {
                                fileStream.Read(buffer, 0, 84000);
                                tempStream.Write(buffer, 0, 84000);

                                // The buffer is replaced with a fresh zero-filled array after each
                                // chunk, so no bytes from the previous chunk remain in it.
                                buffer = Enumerable.Repeat((byte)0, buffer.Length).ToArray();

                                byteStep += 84000;
                            }

                            // Size of the final partial chunk, read into an array of exactly that
                            // size.
                            uint lastReadSize = remainingStripByte - byteStep;

                            buffer = null;
                            buffer = new byte[lastReadSize];
                            fileStream.Read(buffer, 0, (int)lastReadSize);
                            tempStream.Write(buffer, 0, (int)lastReadSize);

                            buffer = Enumerable.Repeat((byte)0, buffer.Length).ToArray();
                            buffer = null;

                            tempStream.Close();
                        }
                        tempStream = null;
                    }
                    else
                    {
                        // The 64-bit path reads the whole strip into one array, so the offset and
                        // size are checked first.
                        checkStripRange(fileStream, stripOffset, stripByte);

                        if (sampleBit != 8)
                        {
                            data = new byte[stripByte + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                            headerData.CopyTo(data, 0);
                            fileStream.Read(data, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)stripByte);
                        }
                        else
                        {
                            data = new byte[stripByte];
                            fileStream.Read(data, 0, (int)stripByte);
                        }

                        var image = SKImage.FromEncodedData(data);

                        using (var output = File.Open(outputFilePath, FileMode.Create))
                        {
                            // save the data to a stream
                            var myData = SKData.CreateCopy(data);

                            // SKData.CreateCopy copies data and SaveTo writes those bytes as they
                            // are, so the file matches the in-memory buffer byte for byte.
                            myData.SaveTo(output);

                            output.Close();
                        }

                        data = null;
                    }

                    fileStream.Close();
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }
    }
}
