/*
 * Copies embedded image byte ranges out of a DNG file into byte arrays: the thumbnail, the primary
 * preview, the alternate preview and the gain map. Each reader gets an offset and a length from
 * tag values held on the ImageFileInfo. It then opens the file read-only, seeks to the offset,
 * validates the range with checkImageRange and reads the bytes into a newly allocated array. The
 * three strip-based readers take separate uint offset and count tags, while the gain map reader
 * takes both from one long array tag. Failures are logged and handed, with the file name, to
 * DortanexPhotoProException.throwDortanexException, and garbage collection is requested before and
 * after each read.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNG-Image-Classes. 
    /// Reading image data from DNGfiles
    /// 
    ///  Ver:  6.*.*.* Developed.
    /// </summary>
    public class FileIODngProcess6Image
    {
        /// <summary>
        /// Checks that an image data range lies within the file.
        /// </summary>
        private static void checkImageRange(Stream fs, long offset, long count)
        {
            // A range is accepted only if it starts inside the file and ends at or before its end.
            // Comparing count with fs.Length - offset, rather than adding offset + count, avoids
            // overflow. For example, with a 1000-byte file, offset 900 and count 100 pass, while
            // count 101 throws.
            if (offset < 0 || count < 0 || offset > fs.Length || count > fs.Length - offset)
            {
                // This is thrown inside the callers' try block, so it is logged and rethrown
                // through throwDortanexException like any other read failure.
                throw new InvalidDataException("Image data range lies outside the file.");
            }
        }

        /// <summary>
        /// ThumbnailImage読み込み
        /// </summary>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="outByteImage">Binary Image Data</param>
        /// <returns>return</returns>
        public EmReturn readDngThumbnailImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            EmReturn ret = EmReturn.OK;
            // The out buffer starts as null, so it is assigned on every path and stays null if
            // anything below throws.
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                // The stream is opened read-only, and the using block disposes it before the
                // method returns or the catch block runs.
                using (FileStream fsSrc = new FileStream(
                    imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    //OffsetするIFD FileOfffset
                    uint stripOffsets = 0;
                    // The thumbnail's offset and byte count come from the TAG_STRIPOFFSETS and
                    // TAG_STRIPBYTECOUNTS values already held by imageFileInfo; the file itself is
                    // only read for the image bytes.
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_STRIPOFFSETS, ref stripOffsets);

                    //JPGファイルOffset
                    fsSrc.Seek(stripOffsets, SeekOrigin.Begin);

                    uint stripBytecounts = 0;
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref stripBytecounts);
                    // The seek above can move past the end of the file without error. This check
                    // is what rejects an out-of-range offset or length before a buffer of that
                    // size is allocated.
                    checkImageRange(fsSrc, stripOffsets, stripBytecounts);

                    //byte配列Set
                    outByteImage = new byte[stripBytecounts];

                    //byte配列にファイル読み込み
                    fsSrc.Read(outByteImage, 0, (int)stripBytecounts);
                }
            }
            catch (Exception exc)
            {
                // Any failure, including a failed range check or a file that cannot be opened, is
                // logged with its message and then passed with the file name to
                // throwDortanexException.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" +
                       exc.Message, false);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exc, imageFileInfo.FileName, null);
            }

            //Garbage Collection.
            DortanexPhotoProUtility.garbageCollect();
            // The value returned here is always OK; the EmReturn values from getTagValue are
            // stored in ret but are not returned.
            return EmReturn.OK;
        }

        /// <summary>
        /// PrimaryImage読み込み
        /// </summary>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="outByteImage">Binary Image Data</param>
        /// <returns>return</returns>
        public EmReturn readDngPrimaryPreviewImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            EmReturn ret = EmReturn.OK;
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fsSrc = new FileStream(
                    imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    //OffsetするIFD FileOfffset
                    uint stripOffsets = 0;
                    // The steps are the same as in the thumbnail reader, but the range comes from
                    // the SUB1 strip tags.
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPOFFSETS, ref stripOffsets);

                    //JPGファイルOffset
                    fsSrc.Seek(stripOffsets, SeekOrigin.Begin);

                    uint stripBytecounts = 0;
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref stripBytecounts);
                    checkImageRange(fsSrc, stripOffsets, stripBytecounts);

                    //byte配列Set
                    outByteImage = new byte[stripBytecounts];

                    //byte配列にファイル読み込み
                    fsSrc.Read(outByteImage, 0, (int)stripBytecounts);
                }
            }
            catch (Exception exc)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" +
                       exc.Message, false);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exc, imageFileInfo.FileName, null);
            }

            //Garbage Collection.
            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }


        /// <summary>
        /// AlternateImage読み込み
        /// </summary>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="outByteImage">Binary Image Data</param>
        /// <returns>return</returns>
        public EmReturn readDngAlternatePreviewImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            EmReturn ret = EmReturn.OK;
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fsSrc = new FileStream(
                    imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    //OffsetするIFD FileOfffset
                    uint stripOffsets = 0;
                    // The steps are the same again, using the SUB2 strip tags.
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_SUB2_STRIPOFFSETS, ref stripOffsets);

                    //JPGファイルOffset
                    fsSrc.Seek(stripOffsets, SeekOrigin.Begin);

                    uint stripBytecounts = 0;
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_SUB2_STRIPBYTECOUNTS, ref stripBytecounts);
                    checkImageRange(fsSrc, stripOffsets, stripBytecounts);

                    //byte配列Set
                    outByteImage = new byte[stripBytecounts];

                    //byte配列にファイル読み込み
                    fsSrc.Read(outByteImage, 0, (int)stripBytecounts);
                }
            }
            catch (Exception exc)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" +
                       exc.Message, false);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exc, imageFileInfo.FileName, null);
            }

            //Garbage Collection.
            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }

        /// <summary>
        /// GainMapImage読み込み
        /// </summary>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="outByteImage">Binary Image Data</param>
        /// <returns>return</returns>
        public EmReturn readDngGainMapImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            EmReturn ret = EmReturn.OK;
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fsSrc = new FileStream(
                    imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    // The gain map tag holds a long array: element 0 is used as the file offset
                    // and element 1 as the byte count.
                    long[] strip = null;
                    ret = imageFileInfo.getTagValue(EmTagID.TAG_GAINMAP_OFFSET_BYTES, ref strip);
                    // If the tag lookup fails, nothing is read, outByteImage stays null, and that
                    // failing result is what the method returns.
                    if (ret == EmReturn.OK)
                    {
                        //JPGファイルOffset
                        fsSrc.Seek(strip[0], SeekOrigin.Begin);
                        // Bytes are read only when the array has exactly two elements and a
                        // non-negative count; otherwise the method returns OK with a null buffer
                        // after the seek. For example, {4096, 2048} reads 2048 bytes starting at
                        // offset 4096.
                        if (strip.Length == 2 && 0 <= strip[1])
                        {
                            checkImageRange(fsSrc, strip[0], strip[1]);
                            //byte配列Set
                            outByteImage = new byte[strip[1]];
                            //byte配列にファイル読み込み
                            fsSrc.Read(outByteImage, 0, (int)strip[1]);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" +
                       exc.Message, false);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exc, imageFileInfo.FileName, null);
            }

            //Garbage Collection.
            DortanexPhotoProUtility.garbageCollect();
            // Unlike the three strip readers, this reader returns ret, so a failed tag lookup is
            // reported to the caller.
            return ret;
        } 
    }
}
