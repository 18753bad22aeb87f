/*
 * Reads embedded image records out of a directory-indexed image file and turns them into
 * System.Drawing images, reduced thumbnails, or a raw copy on disk. Each reader opens the file or
 * receives a reader, applies the byte order from ImageFileInfo, and parses a directory of entries.
 * It then picks an IMA2 or IMAG entry through getImageEntry, using the requested format, the
 * camera-model tag and the colour flag from getColor, and reads the type, width and height fields
 * at fixed offsets in that entry's header. Type 3 payloads are wrapped into a 24-bit BMP by
 * makeImageBitMap3, while types 18, 25 and 26 are decoded as JPEG streams, with a start-of-image
 * marker added when it is missing. When the directory yields no entry, several readers fall back
 * to the middle element of fileInfo.x3fDataList and add that element's HeadOffset to the entry
 * offset, and the thumbnail readers retry up to three times.
 */
using System;
using System.Linq;
using System.Text;

using System.IO;
using System.Drawing;
using System.Threading;
using System.Drawing.Imaging;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Adds readers for this container's image entries on top of FileIOX3fImage. It holds no
    /// fields, so each call works with its own FileIOReadWrite and DirectorySection, or with the
    /// reader it is given, and calls do not share state through the instance.
    /// </summary>
    public class FileIOX3iImage : FileIOX3fImage
    {
        /// <summary>
        /// Decodes one embedded image of the whole file into image and returns OK, NG, NOT_IMAGE or
        /// a reader error code; unexpected exceptions are passed to throwDortanexException. A
        /// uiReadFormat of 0 lets the stored type decide. A non-zero value steers the entry choice
        /// and must equal the type read back from the file, or NOT_IMAGE is returned. image should
        /// be null on entry, because a null image after decoding is how a failed decode is
        /// detected.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref Image image, uint uiReadFormat = 0)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            // Set before any read, because the directory parser and every header read below go
            // through this same reader.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectorySection = new FileIODirectorySection();
            // The X3I directory is parsed from the whole file, and its IMA2/IMAG entries are what
            // getImageEntry counts when an entry is picked below.
            ret = fileIODirectorySection.readX3IDirectorySection(fileRead, directory);
            if (ret != EmReturn.OK) { return (ret); }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                // getColor seeks to 0x24 and tests one bit there. Every later read in this method
                // passes an explicit offset, so it does not matter where getColor leaves the
                // reader.
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // SD14で色モードが白黒で、撮ったのがMac版Camneoの縮小サムネイルの場合は、カラーを探す
            bool bSearchained3 = false;

            // A requested format of 18 ignores the colour flag. The camera-model tag alone selects
            // the third IMA2/IMAG entry when it contains SD14, and the first otherwise.
            // bSearchained3 stays false on this path, so the model check further down never
            // reverts this choice.
            if (uiReadFormat == 18)
            {
                string CamModel = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                if (-1 != CamModel.IndexOf("SD14"))
                {
                    targetEntry = this.getImageEntry(directory, 3);
                }
                else
                {
                    targetEntry = this.getImageEntry(directory, 1);
                }
            }
            else
            {
                // Colour files prefer the third entry; monochrome files prefer the fourth, then
                // the third. Any other flag, or a missing preferred entry, drops to the first.
                // Picking the third entry sets bSearchained3, which lets the later model check
                // switch back to entry 1.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

            }

            // headOffset ends up as an absolute file position of the chosen entry's header,
            // whichever directory it came from.
            uint headOffset = 0;

            // Foveon SD10でMACのCAMNEOで読んだファイルの場合はここに入ってくる
            if (null == targetEntry)
            {
                // The fallback uses the middle element of x3fDataList: with five elements
                // Count()/2 picks index 2, and with one element it picks index 0. Entry offsets in
                // that element's directory are relative to the element, which is why its
                // HeadOffset is added after the switch.
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                // Same preference order as the primary switch, but bSearchained3 is not set here.
                // This keeps the model check below, which recomputes offsets without any
                // HeadOffset, away from these element-relative entries.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

                // Example: an entry at offset 0x200 inside an element whose HeadOffset is 0x10000
                // gives a headOffset of 0x10200.
                headOffset = targetEntry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else
            {
                headOffset = targetEntry.Offset;
            }

            // The payload starts 28 bytes past the entry start, and the header fields read below
            // sit at +12 (type), +16 (width) and +20 (height). With a headOffset of 0x10200, the
            // data begins at 0x1021C.
            startOffset = headOffset + 28;   //Image2ヘッダーサイズ

            uint imageType = 0;

            // This first read of the type only feeds the bSearchained3 decision; the type is read
            // from the file again after the payload, and that second value selects the decoder.
            ret = fileRead.readValue(((long)headOffset + 12), ref imageType);

            // 指定できるなら指定させる
            if (0 != uiReadFormat)
            {
                // A non-zero uiReadFormat replaces the stored type for the decision just below,
                // but not for the decoding switch.
                imageType = uiReadFormat;
            }

            // Camneo2.9.0.1386前は常にIMA1で保存していたので、ここに
            // Camneo2.9.0.1386以降は、縮小サムネイルがIMA1、カラーサムネイルがIMA3なので、ここに来る。
            if (bSearchained3)
            {
                // Switching back to entry 1 needs all three conditions: entry 3 was picked from
                // the X3I directory, the type is 18 or 3, and the model tag contains none of SD14,
                // SD10 or SD9.
                if ((imageType == 18) ||
                     (imageType == 3))
                {
                    string CamModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                    // SD14、SD10、SD9ではない場合は、カラーだったjpgをIMA1で上書きする
                    if (((-1 == CamModel.IndexOf("SD14")) &&
                         (-1 == CamModel.IndexOf("SD10")) &&
                         (-1 == CamModel.IndexOf("SD9"))))
                    {
                        targetEntry = null;
                        targetEntry = this.getImageEntry(directory, 1);
                        // headOffset is recomputed without any HeadOffset because bSearchained3 is
                        // only set when the entry came from the X3I directory, whose offsets are
                        // already absolute.
                        headOffset = targetEntry.Offset;
                        startOffset = headOffset + 28;
                    }
                }
            }

            // The entry's recorded length is used as the byte count, and the bytes are read
            // starting at startOffset, 28 bytes past the entry start.
            length = targetEntry.Length;

            // Rejects a length above int.MaxValue, so the (int) cast below cannot turn negative,
            // or a length larger than the whole file. The reader is closed before returning NG.
            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            if (imgBin == null)
            {
                Common.DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);

                Common.DortanexPhotoProException.throwDortanexException((Exception)new OutOfMemoryException(), fileInfo.FileName, null);
            }

            ret = fileRead.readBytes(startOffset, ref imgBin);
            if (ret != EmReturn.OK) { imgBin = null; return (ret); }

            imageType = 0;

            // The type is now re-read from the file, so the stored value, not uiReadFormat, picks
            // the decoder. Width and height come from +16 and +20 of the same header and are only
            // used for type 3.
            ret = fileRead.readValue(((long)headOffset + 12), ref imageType);

            int width = 0, height = 0;

            ret = fileRead.readValue(((long)headOffset + 16), ref width);

            ret = fileRead.readValue(((long)headOffset + 20), ref height);

            // Closed before decoding, since everything needed now sits in imgBin, imageType, width
            // and height.
            fileRead.close();

            // 取得できたTAG値が指定と違った場合はNG
            if (0 != uiReadFormat)
            {
                // Example: a caller asking for 18 while the chosen entry stores 25 gets NOT_IMAGE,
                // and image is left as it was passed in.
                if (uiReadFormat != imageType)
                {
                    ret = EmReturn.NOT_IMAGE;
                    imgBin = null;
                    return (ret);
                }
            }

            MemoryStream ms = null;
            byte[] tmpBuf = null;
            byte[] tmpBuf2 = null;

            try
            {
                // Type 3 is a raw pixel buffer that makeImageBitMap3 turns into a BMP. Types 18,
                // 25 and 26 are JPEG data. Any other type leaves ms null, so no image can be
                // decoded from it.
                switch (imageType)
                {
                    case 3:
                        // makeImageBitMap3 returns null when imgBin is shorter than the padded
                        // pixel area; ms then stays null.
                        tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                        ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                        break;

                    case 18:
                    case 25:
                    case 26:
                        // A JPEG stream begins with the FF D8 start-of-image marker. When the
                        // stored bytes lack it, a buffer two bytes longer is built with the marker
                        // in front and the original bytes shifted by two. Otherwise imgBin is
                        // wrapped as it is.
                        if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                        {
                            tmpBuf2 = new byte[imgBin.Length + 2];
                            // Fill the image for open
                            Buffer.BlockCopy(imgBin, 0, tmpBuf2, 2, imgBin.Length);
                            tmpBuf2[0] = (byte)0xFF;
                            tmpBuf2[1] = (byte)0xD8;
                            ms = new MemoryStream(tmpBuf2);
                        }
                        else
                        {
                            ms = new MemoryStream(imgBin);
                        }
                        break;

                    default:
                        break;

                }

                try
                {
                    // Image.FromStream reports data it cannot decode with an ArgumentException,
                    // which is only logged here. Other exceptions reach the outer catch and are
                    // raised again through throwDortanexException with the file name.
                    image = System.Drawing.Image.FromStream(ms);
                }
                catch (ArgumentException ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }

                // Decode failure shows up as image still being null, which only works when the
                // caller passes image in as null.
                if (null == image)
                {
                    if (ms != null) { ms.Close(); ms = null; }
                    imgBin = null;
                    tmpBuf2 = null;
                    return (EmReturn.NG);
                }
            }

            catch (Exception ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                Common.DortanexPhotoProException.throwDortanexException(ex, (object)fileInfo.FileName);
            }
            finally
            {
                // Runs on every exit from the try, including the NG return above, so the stream is
                // closed whichever way the method leaves.
                if (ms != null) { ms.Close(); ms = null; }
                imgBin = null;
                tmpBuf = null;
                tmpBuf2 = null;
            }

            // On success, ret holds the result of the last header read, the height at +20.
            return (ret);
        }

        /// <summary>
        /// Performs the same steps as the three-argument readX3iImage: entry choice by model,
        /// colour and uiReadFormat, middle-element fallback, length check, type re-read and
        /// decoding of types 3, 18, 25 and 26. A change to one of the two bodies has to be made in
        /// the other for them to keep behaving alike.
        /// </summary>
        public EmReturn readX3iImageForMac(ImageFileInfo fileInfo, ref Image image, uint uiReadFormat = 0)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            // The byte order must be applied before readX3IDirectorySection, because the directory
            // and every header field are read through this reader.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectorySection = new FileIODirectorySection();
            ret = fileIODirectorySection.readX3IDirectorySection(fileRead, directory);
            if (ret != EmReturn.OK) { return (ret); }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // SD14で色モードが白黒で、撮ったのがMac版Camneoの縮小サムネイルの場合は、カラーを探す
            bool bSearchained3 = false;

            // Format 18 chooses between entry 3 and entry 1 from the SD14 substring of the
            // camera-model tag only, and leaves bSearchained3 false.
            if (uiReadFormat == 18)
            {
                string CamModel = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                if (-1 != CamModel.IndexOf("SD14"))
                {
                    targetEntry = this.getImageEntry(directory, 3);
                }
                else
                {
                    targetEntry = this.getImageEntry(directory, 1);
                }
            }
            else
            {
                // Preference order: colour takes entry 3, then entry 1; monochrome takes entry 4,
                // then 3, then 1. Only a pick of entry 3 here marks bSearchained3.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

            }

            uint headOffset = 0;

            // Foveon SD10でMACのCAMNEOで読んだファイルの場合はここに入ってくる
            if (null == targetEntry)
            {
                // Fallback to the middle element of x3fDataList (index Count()/2) when the X3I
                // directory gives no entry; its directory holds offsets relative to the element
                // start.
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

                // Turns the element-relative offset into an absolute one by adding the element's
                // HeadOffset.
                headOffset = targetEntry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else
            {
                headOffset = targetEntry.Offset;
            }

            startOffset = headOffset + 28;   //Image2ヘッダーサイズ

            uint imageType = 0;

            ret = fileRead.readValue(((long)headOffset + 12), ref imageType);

            // 指定できるなら指定させる
            if (0 != uiReadFormat)
            {
                imageType = uiReadFormat;
            }

            // Camneo2.9.0.1386前は常にIMA1で保存していたので、ここに
            // Camneo2.9.0.1386以降は、縮小サムネイルがIMA1、カラーサムネイルがIMA3なので、ここに来る。
            if (bSearchained3)
            {
                // The model check only runs for types 18 and 3 after entry 3 was taken from the
                // X3I directory; the type here may be the caller's uiReadFormat rather than the
                // stored one.
                if ((imageType == 18) ||
                     (imageType == 3))
                {
                    string CamModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                    // SD14、SD10、SD9ではない場合は、カラーだったjpgをIMA1で上書きする
                    if (((-1 == CamModel.IndexOf("SD14")) &&
                         (-1 == CamModel.IndexOf("SD10")) &&
                         (-1 == CamModel.IndexOf("SD9"))))
                    {
                        targetEntry = null;
                        targetEntry = this.getImageEntry(directory, 1);
                        // No HeadOffset is added, because this branch is only reachable when the
                        // entry came from the X3I directory.
                        headOffset = targetEntry.Offset;
                        startOffset = headOffset + 28;
                    }
                }
            }

            length = targetEntry.Length;

            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            if (imgBin == null)
            {
                Common.DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);

                Common.DortanexPhotoProException.throwDortanexException((Exception)new OutOfMemoryException(), fileInfo.FileName, null);
            }

            ret = fileRead.readBytes(startOffset, ref imgBin);
            if (ret != EmReturn.OK) { imgBin = null; return (ret); }

            imageType = 0;

            // From here on, the stored type decides the decoding, and a non-zero uiReadFormat must
            // match it exactly.
            ret = fileRead.readValue(((long)headOffset + 12), ref imageType);

            int width = 0, height = 0;

            ret = fileRead.readValue(((long)headOffset + 16), ref width);

            ret = fileRead.readValue(((long)headOffset + 20), ref height);

            fileRead.close();

            // 取得できたTAG値が指定と違った場合はNG
            if (0 != uiReadFormat)
            {
                // A mismatch returns NOT_IMAGE before any stream is created; the reader was
                // already closed just above.
                if (uiReadFormat != imageType)
                {
                    ret = EmReturn.NOT_IMAGE;
                    imgBin = null;
                    return (ret);
                }
            }

            MemoryStream ms = null;
            byte[] tmpBuf = null;
            byte[] tmpBuf2 = null;

            try
            {
                // Type 3 becomes a BMP via makeImageBitMap3, and 18, 25 and 26 go to the JPEG
                // path; other types leave ms null.
                switch (imageType)
                {
                    case 3:
                        tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                        ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                        break;

                    case 18:
                    case 25:
                    case 26:
                        // Adds the FF D8 marker in front of the data when the first two bytes are
                        // not already that marker.
                        if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                        {
                            tmpBuf2 = new byte[imgBin.Length + 2];
                            // Fill the image for open
                            Buffer.BlockCopy(imgBin, 0, tmpBuf2, 2, imgBin.Length);
                            tmpBuf2[0] = (byte)0xFF;
                            tmpBuf2[1] = (byte)0xD8;
                            ms = new MemoryStream(tmpBuf2);
                        }
                        else
                        {
                            ms = new MemoryStream(imgBin);
                        }
                        break;

                    default:
                        break;

                }

                try
                {
                    // Only ArgumentException is handled locally; a null image afterwards turns
                    // into an NG result.
                    image = System.Drawing.Image.FromStream(ms);
                }
                catch (ArgumentException ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }

                if (null == image)
                {
                    if (ms != null) { ms.Close(); ms = null; }
                    imgBin = null;
                    tmpBuf2 = null;
                    return (EmReturn.NG);
                }
            }

            catch (Exception ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                Common.DortanexPhotoProException.throwDortanexException(ex, (object)fileInfo.FileName);
            }
            finally
            {
                if (ms != null) { ms.Close(); ms = null; }
                imgBin = null;
                tmpBuf = null;
                tmpBuf2 = null;
            }

            // ret is the status of the last readValue call, the height read, when decoding
            // succeeds.
            return (ret);
        }


        /// <summary>
        /// Decodes an image from one element of fileInfo.x3fDataList rather than from the top-level
        /// X3I directory. targetIndex selects the element. Its directory is parsed starting at
        /// targetInfo.HeadOffset within targetInfo.fileSize, and every entry offset is then added
        /// to HeadOffset to get a file position. Unlike the whole-file readers, the reader stays
        /// open through decoding and is closed at the end.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref Image image, int targetIndex, uint uiReadFormat = 0)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            ImageFileInfo targetInfo = fileInfo.x3fDataList[targetIndex];

            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectorySection = new FileIODirectorySection();
            // readDirectorySection is bounded by the element's own start and size, so entry
            // offsets in the resulting directory are relative to that element.
            ret = fileIODirectorySection.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);
            if (ret != EmReturn.OK) { return (ret); }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                // The colour flag is still read from 0x24 of the file itself, not from inside the
                // selected element.
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // SD14で色モードが白黒で、撮ったのがMac版Camneoの縮小サムネイルの場合は、カラーを探す
            bool bSearchained3 = false;

            // Format 18 picks entry 3 for SD14 models and entry 1 otherwise, without marking
            // bSearchained3.
            if (uiReadFormat == 18)
            {
                string CamModel = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                if (-1 != CamModel.IndexOf("SD14"))
                {
                    targetEntry = this.getImageEntry(directory, 3);
                }
                else
                {
                    targetEntry = this.getImageEntry(directory, 1);
                }
            }
            else
            {
                // Same preference order as the whole-file reader: colour takes entry 3, then 1;
                // monochrome takes entry 4, then 3, then 1.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

            }

            uint imageType = 0;

            // Position of the type field: element HeadOffset + entry Offset + 12. Example: 0x8000
            // + 0x400 + 12 = 0x840C.
            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            // 指定できるなら指定させる
            if (0 != uiReadFormat)
            {
                // The override only affects the bSearchained3 check below; the type is re-read
                // from the file before decoding.
                imageType = uiReadFormat;
            }

            // Camneo2.9.0.1386前は常にIMA1で保存していたので、ここに
            // Camneo2.9.0.1386以降は、縮小サムネイルがIMA1、カラーサムネイルがIMA3なので、ここに来る。
            if (bSearchained3)
            {
                // Falls back to entry 1 for types 18 or 3 when entry 3 was chosen and the model
                // tag names none of SD14, SD10 or SD9.
                if ((imageType == 18) ||
                     (imageType == 3))
                {
                    string CamModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                    // SD14、SD10、SD9ではない場合は、カラーだったjpgをIMA1で上書きする
                    if (((-1 == CamModel.IndexOf("SD14")) &&
                         (-1 == CamModel.IndexOf("SD10")) &&
                         (-1 == CamModel.IndexOf("SD9"))))
                    {
                        targetEntry = null;
                        // No offsets need recomputing here, because startOffset is derived after
                        // this block from whichever entry is final.
                        targetEntry = this.getImageEntry(directory, 1);
                    }
                }
            }

            // With the example above, the payload starts at 0x8000 + 0x400 + 28 = 0x841C.
            startOffset = targetInfo.HeadOffset + targetEntry.Offset + 28;   //Image2ヘッダーサイズ
            length = targetEntry.Length;

            // Rejects lengths above int.MaxValue or above the file size, closing the reader before
            // returning NG.
            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            if (imgBin == null)
            {
                Common.DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);

                Common.DortanexPhotoProException.throwDortanexException((Exception)new OutOfMemoryException(), fileInfo.FileName, null);
            }

            ret = fileRead.readBytes(startOffset, ref imgBin);
            // This overload closes the reader itself when the payload read fails.
            if (ret != EmReturn.OK) { imgBin = null; fileRead.close(); return (ret); }

            imageType = 0;

            // Re-reading the type and reading width and height all use the same base of HeadOffset
            // + entry Offset.
            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            int width = 0, height = 0;

            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 16), ref width);

            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 20), ref height);

            // 取得できたTAG値が指定と違った場合はNG
            if (0 != uiReadFormat)
            {
                // A non-zero uiReadFormat has to match the stored type, otherwise NOT_IMAGE is
                // returned and the reader is closed.
                if (uiReadFormat != imageType)
                {
                    ret = EmReturn.NOT_IMAGE;
                    imgBin = null;
                    fileRead.close();
                    return (ret);
                }
            }

            MemoryStream ms = null;
            byte[] tmpBuf = null;
            byte[] tmpBuf2 = null;

            try
            {
                // Type 3 is converted with the width and height read from the header; types 18, 25
                // and 26 are decoded as JPEG.
                switch (imageType)
                {
                    case 3:
                        tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                        ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                        break;

                    case 18:
                    case 25:
                    case 26:
                        // The FF D8 marker is added at the front when the payload does not start
                        // with it.
                        if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                        {
                            tmpBuf2 = new byte[imgBin.Length + 2];
                            // Fill the image for open
                            Buffer.BlockCopy(imgBin, 0, tmpBuf2, 2, imgBin.Length);
                            tmpBuf2[0] = (byte)0xFF;
                            tmpBuf2[1] = (byte)0xD8;
                            ms = new MemoryStream(tmpBuf2);
                        }
                        else
                        {
                            ms = new MemoryStream(imgBin);
                        }
                        break;

                    default:
                        break;

                }

                try
                {
                    // Decode errors reported as ArgumentException are logged, and the null check
                    // below turns them into NG.
                    image = System.Drawing.Image.FromStream(ms);
                }
                catch (ArgumentException ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }

                if (null == image)
                {
                    if (ms != null) { ms.Close(); ms = null; }
                    imgBin = null;
                    tmpBuf2 = null;
                    return (EmReturn.NG);
                }
            }

            catch (Exception ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                Common.DortanexPhotoProException.throwDortanexException(ex, (object)fileInfo.FileName);
            }
            finally
            {
                if (ms != null) { ms.Close(); ms = null; }
                imgBin = null;
                tmpBuf = null;
                tmpBuf2 = null;
            }

            // The normal path closes the reader here, after the finally block has released the
            // stream and buffers.
            fileRead.close();

            return (ret);
        }

        /// <summary>
        /// Performs the same steps as the targetIndex overload of readX3iImage. The element of
        /// x3fDataList at targetIndex supplies the directory and the HeadOffset base for every
        /// read, and the reader is closed after decoding.
        /// </summary>
        public EmReturn readX3iImageForMac(ImageFileInfo fileInfo, ref Image image, int targetIndex, uint uiReadFormat = 0)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            ImageFileInfo targetInfo = fileInfo.x3fDataList[targetIndex];

            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectorySection = new FileIODirectorySection();
            // Parses only the byte range of the selected element, from its HeadOffset over its
            // fileSize.
            ret = fileIODirectorySection.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);
            if (ret != EmReturn.OK) { return (ret); }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                // The colour flag comes from 0x24 of the whole file.
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // SD14で色モードが白黒で、撮ったのがMac版Camneoの縮小サムネイルの場合は、カラーを探す
            bool bSearchained3 = false;

            if (uiReadFormat == 18)
            {
                string CamModel = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                if (-1 != CamModel.IndexOf("SD14"))
                {
                    targetEntry = this.getImageEntry(directory, 3);
                }
                else
                {
                    targetEntry = this.getImageEntry(directory, 1);
                }
            }
            else
            {
                // Entry preference by colour; choosing entry 3 sets bSearchained3 so that the
                // model check below can revert it.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

            }

            uint imageType = 0;

            // Type field at HeadOffset + entry Offset + 12.
            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            // 指定できるなら指定させる
            if (0 != uiReadFormat)
            {
                imageType = uiReadFormat;
            }

            // Camneo2.9.0.1386前は常にIMA1で保存していたので、ここに
            // Camneo2.9.0.1386以降は、縮小サムネイルがIMA1、カラーサムネイルがIMA3なので、ここに来る。
            if (bSearchained3)
            {
                // Only types 18 and 3 can revert from entry 3 to entry 1, and only when the model
                // tag lacks SD14, SD10 and SD9.
                if ((imageType == 18) ||
                     (imageType == 3))
                {
                    string CamModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                    // SD14、SD10、SD9ではない場合は、カラーだったjpgをIMA1で上書きする
                    if (((-1 == CamModel.IndexOf("SD14")) &&
                         (-1 == CamModel.IndexOf("SD10")) &&
                         (-1 == CamModel.IndexOf("SD9"))))
                    {
                        targetEntry = null;
                        targetEntry = this.getImageEntry(directory, 1);
                    }
                }
            }

            // The payload begins 28 bytes into the entry, measured from the element start.
            startOffset = targetInfo.HeadOffset + targetEntry.Offset + 28;   //Image2ヘッダーサイズ
            length = targetEntry.Length;

            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            if (imgBin == null)
            {
                Common.DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);

                Common.DortanexPhotoProException.throwDortanexException((Exception)new OutOfMemoryException(), fileInfo.FileName, null);
            }

            ret = fileRead.readBytes(startOffset, ref imgBin);
            // A failed payload read closes the reader and returns the reader's error.
            if (ret != EmReturn.OK) { imgBin = null; fileRead.close(); return (ret); }

            imageType = 0;

            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            int width = 0, height = 0;

            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 16), ref width);

            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 20), ref height);

            // 取得できたTAG値が指定と違った場合はNG
            if (0 != uiReadFormat)
            {
                // The type read back from the file must equal a non-zero uiReadFormat; otherwise
                // NOT_IMAGE is returned and the reader is closed.
                if (uiReadFormat != imageType)
                {
                    ret = EmReturn.NOT_IMAGE;
                    imgBin = null;
                    fileRead.close();
                    return (ret);
                }
            }

            MemoryStream ms = null;
            byte[] tmpBuf = null;
            byte[] tmpBuf2 = null;

            try
            {
                // Type 3 goes to makeImageBitMap3, types 18, 25 and 26 go to JPEG decoding, and
                // any other type decodes nothing.
                switch (imageType)
                {
                    case 3:
                        tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                        ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                        break;

                    case 18:
                    case 25:
                    case 26:
                        if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                        {
                            tmpBuf2 = new byte[imgBin.Length + 2];
                            // Fill the image for open
                            Buffer.BlockCopy(imgBin, 0, tmpBuf2, 2, imgBin.Length);
                            tmpBuf2[0] = (byte)0xFF;
                            tmpBuf2[1] = (byte)0xD8;
                            ms = new MemoryStream(tmpBuf2);
                        }
                        else
                        {
                            ms = new MemoryStream(imgBin);
                        }
                        break;

                    default:
                        break;

                }

                try
                {
                    // A decode failure reported as ArgumentException is logged and leads to NG
                    // through the null check below.
                    image = System.Drawing.Image.FromStream(ms);
                }
                catch (ArgumentException ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }

                if (null == image)
                {
                    if (ms != null) { ms.Close(); ms = null; }
                    imgBin = null;
                    tmpBuf2 = null;
                    return (EmReturn.NG);
                }
            }

            catch (Exception ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                Common.DortanexPhotoProException.throwDortanexException(ex, (object)fileInfo.FileName);
            }
            finally
            {
                if (ms != null) { ms.Close(); ms = null; }
                imgBin = null;
                tmpBuf = null;
                tmpBuf2 = null;
            }

            // Closed after decoding, as in the other targetIndex reader.
            fileRead.close();

            return (ret);
        }

        /// <summary>
        /// Like the targetIndex reader, but width and height come from the caller instead of the
        /// entry header, and only the type is read back from the file. index selects the element of
        /// x3fDataList. The given width and height size the BMP built for type 3, so they must
        /// describe how the raw pixel rows were stored.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref Image image, int width, int height, int index, uint uiReadFormat = 0)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            ImageFileInfo targetInfo = fileInfo.x3fDataList[index];

            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectorySection = new FileIODirectorySection();
            // The element's directory is parsed within its own bounds, from HeadOffset over
            // fileSize.
            ret = fileIODirectorySection.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);
            if (ret != EmReturn.OK) { return (ret); }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // SD14で色モードが白黒で、撮ったのがMac版Camneoの縮小サムネイルの場合は、カラーを探す
            bool bSearchained3 = false;

            // Format 18 selects entry 3 for SD14 models and entry 1 otherwise.
            if (uiReadFormat == 18)
            {
                string CamModel = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                if (-1 != CamModel.IndexOf("SD14"))
                {
                    targetEntry = this.getImageEntry(directory, 3);
                }
                else
                {
                    targetEntry = this.getImageEntry(directory, 1);
                }
            }
            else
            {
                // Colour prefers entry 3, and monochrome prefers entry 4, then 3; entry 1 is the
                // last resort in every case.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                            bSearchained3 = true;
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }
            }

            uint imageType = 0;

            // The stored type at HeadOffset + entry Offset + 12 feeds the model check below.
            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            // 指定できるなら指定させる
            if (0 != uiReadFormat)
            {
                imageType = uiReadFormat;
            }

            // Camneo2.9.0.1386前は常にIMA1で保存していたので、ここに
            // Camneo2.9.0.1386以降は、縮小サムネイルがIMA1、カラーサムネイルがIMA3なので、ここに来る。
            if (bSearchained3)
            {
                // Reverts an entry-3 pick to entry 1 for types 18 and 3 when the model tag
                // contains none of SD14, SD10 or SD9.
                if ((imageType == 18) ||
                     (imageType == 3))
                {
                    string CamModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref CamModel);

                    // SD14、SD10、SD9ではない場合は、カラーだったjpgをIMA1で上書きする
                    if (((-1 == CamModel.IndexOf("SD14")) &&
                         (-1 == CamModel.IndexOf("SD10")) &&
                         (-1 == CamModel.IndexOf("SD9"))))
                    {
                        targetEntry = null;
                        targetEntry = this.getImageEntry(directory, 1);
                    }
                }
            }

            // Payload start: HeadOffset + entry Offset + 28.
            startOffset = targetInfo.HeadOffset + targetEntry.Offset + 28;   //Image2ヘッダーサイズ
            length = targetEntry.Length;

            // The length must fit in an int and within the file size before the buffer is
            // allocated.
            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            if (imgBin == null)
            {
                Common.DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);

                Common.DortanexPhotoProException.throwDortanexException((Exception)new OutOfMemoryException(), fileInfo.FileName, null);
            }

            ret = fileRead.readBytes(startOffset, ref imgBin);
            if (ret != EmReturn.OK) { imgBin = null; return (ret); }

            imageType = 0;

            // Only the type is re-read here; width and height are never taken from the file in
            // this overload.
            ret = fileRead.readValue(((long)targetInfo.HeadOffset + (long)targetEntry.Offset + 12), ref imageType);

            // The reader is closed before decoding, since the payload and type are already in
            // memory.
            fileRead.close();

            // 取得できたTAG値が指定と違った場合はNG
            if (0 != uiReadFormat)
            {
                // A non-zero uiReadFormat that differs from the stored type gives NOT_IMAGE.
                if (uiReadFormat != imageType)
                {
                    ret = EmReturn.NOT_IMAGE;
                    imgBin = null;
                    return (ret);
                }
            }

            MemoryStream ms = null;
            byte[] tmpBuf = null;
            byte[] tmpBuf2 = null;

            try
            {
                switch (imageType)
                {
                    case 3:
                        // The caller's width sets the row stride: width 100 gives 300 bytes per
                        // row, already a multiple of 4, so the pixel area is 300 × height bytes.
                        tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                        ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                        break;

                    case 18:
                    case 25:
                    case 26:
                        // The start-of-image marker FF D8 is added in front of the payload when it
                        // is missing.
                        if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                        {
                            tmpBuf2 = new byte[imgBin.Length + 2];
                            // Fill the image for open
                            Buffer.BlockCopy(imgBin, 0, tmpBuf2, 2, imgBin.Length);
                            tmpBuf2[0] = (byte)0xFF;
                            tmpBuf2[1] = (byte)0xD8;
                            ms = new MemoryStream(tmpBuf2);
                        }
                        else
                        {
                            ms = new MemoryStream(imgBin);
                        }
                        break;

                    default:
                        break;

                }

                try
                {
                    // Logged ArgumentException plus a null image yields NG; other exceptions go to
                    // throwDortanexException.
                    image = System.Drawing.Image.FromStream(ms);
                }
                catch (ArgumentException ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }

                if (null == image)
                {
                    if (ms != null) { ms.Close(); ms = null; }
                    imgBin = null;
                    tmpBuf2 = null;
                    return (EmReturn.NG);
                }
            }

            catch (Exception ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                Common.DortanexPhotoProException.throwDortanexException(ex, (object)fileInfo.FileName);
            }
            finally
            {
                if (ms != null) { ms.Close(); ms = null; }
                imgBin = null;
                tmpBuf = null;
                tmpBuf2 = null;
            }

            return (ret);
        }

        /// <summary>
        /// Used before each allocation of a payload buffer. Lengths above int.MaxValue are refused
        /// so that the (int) casts cannot go negative, and lengths larger than the whole file are
        /// refused as well. Example: a 10,000-byte file and a recorded length of 12,000 give false.
        /// </summary>
        private static bool isLengthWithinFile(string fileName, uint length)
        {
            return (length <= int.MaxValue) && (length <= new System.IO.FileInfo(fileName).Length);
        }

        /// <summary>
        /// Builds a complete in-memory BMP file from a buffer of 24-bit pixels whose rows are
        /// already padded to the BMP stride. The result is 14 header bytes, 40 info-header bytes
        /// and the pixel rows stored bottom-up. It returns null when buf holds fewer than stride ×
        /// height bytes.
        /// </summary>
        private byte[] makeImageBitMap3(byte[] buf, int width, int height)
        {
            // BMP rows are padded to a multiple of 4 bytes. Example: width 5 gives 15 bytes per
            // row, rounded up to 16; width 4 gives exactly 12.
            int w = width * 24 / 8;
            if (0 != w % 4)
            {
                w = (w / 4 + 1) * 4;
            }

            // BFH is the 14-byte BMP file header, and DIB is the 40-byte info header that follows
            // it.
            byte[] BFH = new byte[14];
            byte[] DIB = new byte[40];

            // Example: width 5 and height 2 give 14 + 40 + 16 × 2 = 86 bytes in total.
            int fileSize = BFH.Length + DIB.Length + (w * height);
            byte[] newBuf = new byte[fileSize];
            // The "BM" signature, followed at byte 10 by the pixel-data offset 0x36 = 54 = 14 +
            // 40.
            BFH[0] = 0x42;
            BFH[1] = 0x4D;
            BFH[10] = 0x36;

            // BitConverter writes in the host byte order; on little-endian hosts this matches the
            // little-endian fields that BMP uses.
            byte[] fileSizeB = System.BitConverter.GetBytes(fileSize);

            Buffer.BlockCopy(fileSizeB, 0, BFH, 2, 4);

            byte[] dibWidth = System.BitConverter.GetBytes(width);
            byte[] dibHeight = System.BitConverter.GetBytes(height);

            // The info header records its own size 40, one plane and 24 bits per pixel.
            // Compression and image size stay zero, which BMP allows for uncompressed data. A
            // positive height makes the rows bottom-up.
            DIB[0] = 0x28;
            Buffer.BlockCopy(dibWidth, 0, DIB, 4, 4);
            Buffer.BlockCopy(dibHeight, 0, DIB, 8, 4);
            DIB[12] = 0x01;
            DIB[14] = 0x18;


            Buffer.BlockCopy(BFH, 0, newBuf, 0, BFH.Length);
            Buffer.BlockCopy(DIB, 0, newBuf, BFH.Length, DIB.Length);

            byte[] imgBuf = new byte[w * height];

            // buf is read with the padded stride w per row, so it must hold at least w × height
            // bytes.
            if (buf.Length >= w * height)
            {
                for (int i = 0; i < height; ++i)
                {
                    int offsetR = i * w;
                    // Rows are written in reverse order for the bottom-up layout. With height 3,
                    // source row 0 goes to offset 2w, row 1 to w and row 2 to 0.
                    int offsetW = w * height - w * i - w;

                    // Within each three-byte pixel the first and third bytes are swapped, and BMP
                    // stores each pixel as blue, green, red. With width 5 and stride 16, w/3 is 5,
                    // so the last padding byte of each row stays zero.
                    for (int j = 0; j < w / 3; ++j)
                    {
                        imgBuf[offsetW + j * 3] = buf[offsetR + j * 3 + 2];
                        imgBuf[offsetW + j * 3 + 1] = buf[offsetR + j * 3 + 1];
                        imgBuf[offsetW + j * 3 + 2] = buf[offsetR + j * 3];
                    }
                }


                System.Buffer.BlockCopy(imgBuf, 0, newBuf, BFH.Length + DIB.Length, imgBuf.Length);
            }
            else
            {
                newBuf = null;
            }

            return newBuf;
        }

        // Close FileRead 
        public EmReturn readX3iThumbnail(FileIOReadWrite fileRead, EmColor color , ref Image image, ImageFileInfo fileInfo)
        {
            // Builds a reduced thumbnail from a reader that the caller has already opened, making
            // up to three attempts. The entry is chosen from the X3I directory, or from the middle
            // element of x3fDataList when that yields nothing. The image is then decoded and
            // shrunk with GetThumbnailImage to a size derived from 160 and the source dimensions.
            // bMono marks the fallback case where the JPEG is located through tags of the middle
            // element instead of being read from the entry payload.
            EmReturn ret = EmReturn.OK;

            byte[] imgBin = null;
            byte[] bitMap = null;
            MemoryStream ms = null;
            Image img = null;
	        bool bMono = false;

            // Each attempt repeats the header and directory reads from scratch. An exception is
            // logged, followed by a forced collection and a 500 ms pause before the next attempt,
            // while a non-null thumbnail breaks out of the loop. After three failed attempts, the
            // last ret is returned and image is not set by this method.
            for (int i = 0; i < 3; ++i)
            {
                try
                {
                    uint version = 0;

                    // The version at file offset 4 is only compared with 0x20002 further down, to
                    // decide on a re-encode.
                    ret = fileRead.readValue(4, ref version);
                    if (ret != EmReturn.OK) { return (ret); }

                    DirectorySection directorySection = new DirectorySection();
                    FileIODirectorySection fileIODS = new FileIODirectorySection();
                    ret = fileIODS.readX3IDirectorySection(fileRead, directorySection);
                    if (ret != EmReturn.OK) { return (ret); }

                    uint length = 0, headOffset = 0;
                    DirectorySectionEntry directoryEntry = null;

                    // A caller-supplied colour wins; NON asks getColor to read the flag at 0x24.
                    EmColor emColor = color;

                    if (emColor == EmColor.NON)
                    {
                        emColor = this.getColor(fileRead, version);
                    }

                    // Colour takes the first IMA2/IMAG entry whichever way findImage3X3i answers.
                    // Monochrome takes the second entry when findImage4X3i is true and the first
                    // otherwise. These three branches always leave bMono false.
                    switch (emColor)
                    {
                        case EmColor.COLOR:
                            if (directorySection.findImage3X3i())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                            }
                            else
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                                bMono = false;
                            }
                            break;

                        case EmColor.MONOCHROME:
                            if (directorySection.findImage4X3i())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 2);
                            }
                            else if (directorySection.findImage4X3i())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                            }
                            else
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                                bMono = false;
                            }
                            break;

                        default:
                            directoryEntry = this.getImageEntry(directorySection, 1);
                            bMono = false;
                            break;
                    }


                    // FoveonのSD10はMac版で取ったファイルを読んだ場合、
                    // Winで保存したファイルとフォーマットが違うので、
                    // ここに来るので、スレッド内のビッグエンディアンに
                    // 変更する心配はない。

                    uint directoryEntryOffset = 0;

                    if (directoryEntry == null)
                    {
                        // The middle element of x3fDataList (index Count()/2) supplies the
                        // directory when none of the entries above exists. Falling back to entry 1
                        // there sets bMono, which routes type 18 through that element's JPEG tags.
                        directorySection = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                        switch (emColor)
                        {
                            case EmColor.COLOR:
                                if (directorySection.findImage3())
                                {
                                    directoryEntry = this.getImageEntry(directorySection, 3);
                                }
                                else
                                {
                                    directoryEntry = this.getImageEntry(directorySection, 1);
                                    bMono = true;
                                }
                                break;

                            case EmColor.MONOCHROME:
                                if (directorySection.findImage4())
                                {
                                    directoryEntry = this.getImageEntry(directorySection, 4);
                                }
                                else if (directorySection.findImage3())
                                {
                                    directoryEntry = this.getImageEntry(directorySection, 3);
                                }
                                else
                                {
                                    directoryEntry = this.getImageEntry(directorySection, 1);
                                    bMono = true;
                                }
                                break;

                            default:
                                directoryEntry = this.getImageEntry(directorySection, 1);
                                bMono = true;
                                break;
                        }

                        // The element-relative entry offset is made absolute by adding the
                        // element's HeadOffset. Example: 0x300 + 0x10000 = 0x10300.
                        directoryEntryOffset = directoryEntry.Offset + (fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset);
                    }
                    else
                    {
                        directoryEntryOffset = directoryEntry.Offset;
                    }

                    uint imgType = 0;
                    int width = 0, height = 0;

                    // 16 - 4 = 12 is the type field. The later reads at 32 - 4, 20 - 4 and 24 - 4
                    // are the payload start (+28), width (+16) and height (+20), the same layout
                    // used by readX3iImage.
                    ret = fileRead.readValue(((long)directoryEntryOffset + 16 - 4), ref imgType);
                    if (ret != EmReturn.OK) { return (ret); }

                    // Only the non-bMono path reads the payload, width and height and then closes
                    // the reader. With bMono set, width and height stay 0 and imgBin stays null.
                    if (bMono == false)
                    {
                        headOffset = directoryEntryOffset + 32 - 4;   //Image2ヘッダーサイズ
                        length = directoryEntry.Length;
                        // The length must fit in an int and within the file size; otherwise the
                        // attempt logs and returns NG without retrying.
                        if (!isLengthWithinFile(fileInfo.FileName, length))
                        {
                            Common.DortanexPhotoProUtility.Log("Invalid image length(size:" + length.ToString() + ")", false);
                            return (EmReturn.NG);
                        }
                        imgBin = new byte[(int)length];
                        if (imgBin == null)
                        {
                            Common.DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")", false);
                            return (EmReturn.NG);
                        }

                        ret = fileRead.readBytes(headOffset, ref imgBin);
                        if (ret != EmReturn.OK) { return (ret); }

                        ret = fileRead.readValue(((long)directoryEntryOffset + 20 - 4), ref width);
                        if (ret != EmReturn.OK) { return (ret); }

                        ret = fileRead.readValue(((long)directoryEntryOffset + 24 - 4), ref height);
                        if (ret != EmReturn.OK) { return (ret); }

                        fileRead.close();
                    }

                    switch (imgType)
                    {
                        case 3:
                            // Raw pixels become a BMP stream. A null result, because the buffer is
                            // too short, leaves ms null, and the later decode then fails.
                            byte[] tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                            ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                            tmpBuf = null;
                            break;

                        case 18:
                            uint imageOffset = 0;
                            uint imageLength = 0;

                            if (bMono == true)
                            {
                                // The JPEG is found through the middle element's
                                // interchange-format tags: their offset is added to the entry's
                                // absolute position plus 28 + 12 = 40 bytes. Example: an entry at
                                // 0x10300 and a tag offset of 0x100 give a read at 0x10428. The
                                // tag length is checked against the file size first.
                                ret = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref imageOffset);
                                ret = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref imageLength);

                                if (!isLengthWithinFile(fileInfo.FileName, imageLength))
                                {
                                    fileRead.close();
                                    return (EmReturn.NG);
                                }

                                byte[] readBuf = new byte[(int)imageLength];

                                ret = fileRead.readBytes(directoryEntryOffset + imageOffset + 28 + 12, ref readBuf);

                                fileRead.close();

                                if (ret != EmReturn.OK) { return (ret); }

                                ms = new MemoryStream(readBuf);
                                // The decode skips full validation. new Bitmap(img) copies the
                                // pixels into an image that does not depend on ms, so it outlives
                                // the finally block that disposes img and closes ms.
                                img = System.Drawing.Image.FromStream(ms, false, false);
                                readBuf = null;

                                DortanexPhotoProUtility.garbageCollect();

                                image = new Bitmap(img);
                            }
                            else
                            {
                                // When the payload lacks the FF D8 marker, a copy with the marker
                                // in front is decoded instead; otherwise imgBin is wrapped
                                // directly.
                                if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                                {
                                    bitMap = new byte[imgBin.Length + 2];
                                    if (bitMap == null)
                                    {
                                        Common.DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                        imgBin = null;
                                        return (EmReturn.NG);
                                    }

                                    System.Buffer.BlockCopy(imgBin, 0, bitMap, 2, imgBin.Length);

                                    bitMap[0] =	(byte)0xFF;
                                    bitMap[1] = (byte)0xD8;
                                    ms = new MemoryStream(bitMap);
                                }
                                else
                                {
                                    ms = new MemoryStream(imgBin);
                                }

                                imgBin = null;
                                bitMap = null;
                            }

                            break;
                        
                        case 25:
                        case 26:
                            // These types are handled only when a payload was read; with bMono
                            // set, ms stays null for them.
                            if (bMono == false)
                            {
                                if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                                {
                                    bitMap = new byte[imgBin.Length + 2];
                                    if (bitMap == null)
                                    {
                                        Common.DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                        imgBin = null;
                                        return (EmReturn.NG);
                                    }

                                    System.Buffer.BlockCopy(imgBin, 0, bitMap, 2, imgBin.Length);

                                    bitMap[0] = (byte)0xFF;
                                    bitMap[1] = (byte)0xD8;
                                    ms = new MemoryStream(bitMap);
                                }
                                else
                                {
                                    ms = new MemoryStream(imgBin);
                                }

                                imgBin = null;
                                bitMap = null;
                            }

                            break;

                        default:
                            break;

                    }

                    // bMono==true and success read TAG_1TH_JPEGINTERCHANGEFORMAT , no need to extract.
                    if ((bMono == true) && (image != null))
                    {
                        return (ret);
                    }

                    // For this version and widths above 221, the stream is replaced by a new JPEG
                    // encoding of the same pixels: decode, save as BMP, reload, save as JPEG. Only
                    // the replacement ms is carried forward, and the temporary objects are
                    // disposed.
                    if (version == 0x20002 && width > 221)
                    {
                        img = System.Drawing.Image.FromStream(ms, false, false);

                        Bitmap tBitmap = new Bitmap(ms);
                        MemoryStream tMS = new MemoryStream();
                        tBitmap.Save(tMS, ImageFormat.Bmp);

                        Image tImage = System.Drawing.Image.FromStream(tMS, false, false);

                        ms.Close();
                        ms = new MemoryStream();
                        tImage.Save(ms, ImageFormat.Jpeg);

                        tMS.Close();
                        tMS.Dispose();
                        tImage.Dispose();
                        tBitmap.Dispose();
                    }

                    int newWidth = 0;
                    int newHeight = 0;

                    // newWidth and newHeight are computed from the limit 160 and the source width
                    // and height read from the header.
                    FileIOUtility.calculationThumbnailImageRatio(160d, width, height, ref newWidth, ref newHeight, true);

                    DortanexPhotoProUtility.garbageCollect();

                    try
                    {
                        // This is the decode used for the thumbnail; an ArgumentException is
                        // logged and handled by the null check below.
                        img = System.Drawing.Image.FromStream(ms, false, false);
                    }
                    catch (ArgumentException ex)
                    {
                        Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                    }

                    // A null img ends the method with NG at once, without using the remaining
                    // attempts.
                    if (null == img)
                    {
                        if (ms != null) { ms.Close(); ms = null; }
                        imgBin = null;
                        bitMap = null;
                        return (EmReturn.NG);
                    }

                    // GetThumbnailImage needs an abort callback and a callback-data pointer; null
                    // and IntPtr.Zero are the values passed for them here.
                    image = img.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);

                    if (image != null)
                    {
                        break;
                    }
                }

                catch (Exception ex)
                {
                    // The message counts attempts from 1. continue starts the next attempt after
                    // the finally block has released this attempt's objects.
                    Common.DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + ex.Message, false);
                    DortanexPhotoProUtility.garbageCollect();

                    Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    // Runs after every attempt and on every return, so img is disposed and ms is
                    // closed before a retry or exit. A thumbnail produced by GetThumbnailImage is
                    // a separate image and remains usable.
                    if (img != null) { img.Dispose(); }

                    if (ms != null) { ms.Close(); ms = null; }

                    imgBin = null;
                    bitMap = null;
                }
            }

            // One more forced collection after the loop, whether or not a thumbnail was made.
            DortanexPhotoProUtility.garbageCollect();

            return (ret);
        }

        // Close FileRead 
        public EmReturn readX3iThumbnail(FileIOReadWrite fileRead, EmColor color, ref Image image, ImageFileInfo fileInfo, int targetIndex)
        {
            // Builds a thumbnail from the element of x3fDataList at targetIndex, using the
            // caller's reader and up to three attempts. The entry comes from that element's
            // directory, and its offset is made absolute with the element's HeadOffset. bMono is
            // set whenever only entry 1 is taken. For type 18 it reads the JPEG through the
            // element's interchange-format tags instead of the entry payload.
            EmReturn ret = EmReturn.OK;

            byte[] imgBin = null;
            byte[] bitMap = null;
            MemoryStream ms = null;
            Image img = null;
            bool bMono = false;

            // Each attempt re-reads the version and directory. Exceptions are logged and followed
            // by a collection and a 500 ms pause, and a non-null thumbnail ends the loop.
            for (int i = 0; i < 3; ++i)
            {
                try
                {
                    uint version = 0;

                    ret = fileRead.readValue(4, ref version);
                    if (ret != EmReturn.OK) { return (ret); }

                    DirectorySection directorySection = new DirectorySection();
                    FileIODirectorySection fileIODS = new FileIODirectorySection();
                    ret = fileIODS.readX3IDirectorySection(fileRead, directorySection);
                    if (ret != EmReturn.OK) { return (ret); }

                    uint length = 0, headOffset = 0;
                    DirectorySectionEntry directoryEntry = null;

                    EmColor emColor = color;

                    // NON makes getColor read the colour bit at 0x24; any other value from the
                    // caller is used as it is.
                    if (emColor == EmColor.NON)
                    {
                        emColor = this.getColor(fileRead, version);
                    }

                    // The choice of entry is made from the targetIndex element's directory. Colour
                    // prefers entry 3, and monochrome prefers entry 4, then 3. Taking entry 1 in
                    // any branch sets bMono.
                    directorySection = fileInfo.x3fDataList[targetIndex].Directory;
                    switch (emColor)
                    {
                        case EmColor.COLOR:
                            if (directorySection.findImage3())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 3);
                            }
                            else
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                                bMono = true;
                            }
                            break;

                        case EmColor.MONOCHROME:
                            if (directorySection.findImage4())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 4);
                            }
                            else if (directorySection.findImage3())
                            {
                                directoryEntry = this.getImageEntry(directorySection, 3);
                            }
                            else
                            {
                                directoryEntry = this.getImageEntry(directorySection, 1);
                                bMono = true;
                            }
                            break;

                        default:
                            directoryEntry = this.getImageEntry(directorySection, 1);
                            bMono = true;
                            break;
                    }

                    // Example: an entry at 0x400 in an element starting at 0x8000 has its header
                    // at 0x8400.
                    uint directoryEntryOffset = directoryEntry.Offset + fileInfo.x3fDataList[targetIndex].HeadOffset;

                    uint imgType = 0;
                    int width = 0, height = 0;

                    // The type sits at +12, width at +16, height at +20, and the payload begins at
                    // +28, all measured from directoryEntryOffset.
                    ret = fileRead.readValue(((long)directoryEntryOffset + 12), ref imgType);
                    if (ret != EmReturn.OK) { return (ret); }

                    // The payload, width and height are read only when bMono is false, and the
                    // reader is closed right after.
                    if (bMono == false)
                    {
                        headOffset = directoryEntryOffset + 28;   //Image2ヘッダーサイズ
                        length = directoryEntry.Length;
                        // Refuses lengths above int.MaxValue or the file size, logging the value
                        // and returning NG.
                        if (!isLengthWithinFile(fileInfo.FileName, length))
                        {
                            Common.DortanexPhotoProUtility.Log("Invalid image length(size:" + length.ToString() + ")", false);
                            return (EmReturn.NG);
                        }
                        imgBin = new byte[(int)length];
                        if (imgBin == null)
                        {
                            Common.DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")", false);
                            return (EmReturn.NG);
                        }

                        ret = fileRead.readBytes((long)headOffset, ref imgBin);
                        if (ret != EmReturn.OK) { return (ret); }

                        ret = fileRead.readValue(((long)directoryEntryOffset + 16), ref width);
                        if (ret != EmReturn.OK) { return (ret); }

                        ret = fileRead.readValue(((long)directoryEntryOffset + 20), ref height);
                        if (ret != EmReturn.OK) { return (ret); }

                        fileRead.close();
                    }

                    switch (imgType)
                    {
                        case 3:
                            // Raw pixels are wrapped as a BMP using the header width and height.
                            byte[] tmpBuf = this.makeImageBitMap3(imgBin, width, height);
                            ms = tmpBuf != null ? new MemoryStream(tmpBuf) : ms;
                            tmpBuf = null;
                            break;

                        case 18:
                            uint imageOffset = 0;
                            uint imageLength = 0;

                            if (bMono == true)
                            {
                                // The JPEG is located at directoryEntryOffset + tag offset + 40
                                // and read with the tag length, after that length is checked
                                // against the file size. The reader is closed whether or not the
                                // read succeeded.
                                ret = fileInfo.x3fDataList[targetIndex].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref imageOffset);
                                ret = fileInfo.x3fDataList[targetIndex].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref imageLength);

                                if (!isLengthWithinFile(fileInfo.FileName, imageLength))
                                {
                                    fileRead.close();
                                    return (EmReturn.NG);
                                }

                                byte[] readBuf = new byte[(int)imageLength];

                                ret = fileRead.readBytes(directoryEntryOffset + imageOffset + 28 + 12, ref readBuf);

                                fileRead.close();

                                if (ret != EmReturn.OK) { return (ret); }

                                ms = new MemoryStream(readBuf);
                                // The pixels are copied into a new Bitmap so that the result does
                                // not depend on ms, which finally closes.
                                img = System.Drawing.Image.FromStream(ms, false, false);
                                readBuf = null;

                                DortanexPhotoProUtility.garbageCollect();
                                image = new Bitmap(img);
                            }
                            else
                            {
                                // The FF D8 marker is added at the front when the payload lacks
                                // it.
                                if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                                {
                                    bitMap = new byte[imgBin.Length + 2];
                                    if (bitMap == null)
                                    {
                                        Common.DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                        imgBin = null;
                                        return (EmReturn.NG);
                                    }

                                    System.Buffer.BlockCopy(imgBin, 0, bitMap, 2, imgBin.Length);

                                    bitMap[0] = (byte)0xFF;
                                    bitMap[1] = (byte)0xD8;
                                    ms = new MemoryStream(bitMap);
                                }
                                else
                                {
                                    ms = new MemoryStream(imgBin);
                                }

                                imgBin = null;
                                bitMap = null;
                            }

                            break;

                        case 25:
                        case 26:
                            // Only a payload read on the non-bMono path is decoded for these
                            // types.
                            if (bMono == false)
                            {
                                if ((imgBin[0] != (byte)0xFF) || (imgBin[1] != (byte)0xD8))
                                {
                                    bitMap = new byte[imgBin.Length + 2];
                                    if (bitMap == null)
                                    {
                                        Common.DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                        imgBin = null;
                                        return (EmReturn.NG);
                                    }

                                    System.Buffer.BlockCopy(imgBin, 0, bitMap, 2, imgBin.Length);

                                    bitMap[0] = (byte)0xFF;
                                    bitMap[1] = (byte)0xD8;
                                    ms = new MemoryStream(bitMap);
                                }
                                else
                                {
                                    ms = new MemoryStream(imgBin);
                                }

                                imgBin = null;
                                bitMap = null;
                            }

                            break;

                        default:
                            break;

                    }

                    // bMono==true and success read TAG_1TH_JPEGINTERCHANGEFORMAT , no need to extract.
                    if ((bMono == true) && (image != null))
                    {
                        return (ret);
                    }

                    // For version 0x20002 and widths above 221, the stream is rebuilt as a fresh
                    // JPEG by way of a BMP round trip, and the intermediate objects are disposed.
                    if (version == 0x20002 && width > 221)
                    {
                        Bitmap tBitmap = new Bitmap(ms);
                        MemoryStream tMS = new MemoryStream();
                        tBitmap.Save(tMS, ImageFormat.Bmp);

                        Image tImage = System.Drawing.Image.FromStream(tMS, false, false);

                        ms.Close();
                        ms = new MemoryStream();
                        tImage.Save(ms, ImageFormat.Jpeg);

                        tMS.Close();
                        tMS.Dispose();
                        tImage.Dispose();
                        tBitmap.Dispose();
                    }

                    int newWidth = 0;
                    int newHeight = 0;

                    // The thumbnail size is derived from 160 and the source width and height from
                    // the header.
                    FileIOUtility.calculationThumbnailImageRatio(160d, width, height, ref newWidth, ref newHeight, true);

                    DortanexPhotoProUtility.garbageCollect();

                    try
                    {
                        // The JPEG or BMP stream is decoded without full validation;
                        // ArgumentException is logged.
                        img = System.Drawing.Image.FromStream(ms, false, false);
                    }
                    catch (ArgumentException ex)
                    {
                        Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                    }

                    // A failed decode returns NG immediately rather than retrying.
                    if (null == img)
                    {
                        if (ms != null) { ms.Close(); ms = null; }
                        imgBin = null;
                        bitMap = null;
                        return (EmReturn.NG);
                    }

                    // A non-null result breaks out of the retry loop; finally then disposes img
                    // and closes ms.
                    image = img.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);

                    if (image != null)
                    {
                        break;
                    }
                }

                catch (Exception ex)
                {
                    Common.DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + ex.Message, false);
                    DortanexPhotoProUtility.garbageCollect();

                    Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    // Runs after every attempt and on every return, releasing this attempt's image
                    // and stream.
                    if (img != null) { img.Dispose(); }

                    if (ms != null) { ms.Close(); ms = null; }

                    imgBin = null;
                    bitMap = null;
                }
            }

            // A forced collection follows the loop, whatever the outcome.
            DortanexPhotoProUtility.garbageCollect();

            return (ret);
        }

        /// <summary>
        /// Writes the bytes of one embedded image entry, without its 28-byte header, to
        /// outputFilePath. The entry is found by findFirstIMA2 on fileInfo.Directory, or through
        /// the middle element of x3fDataList when that lookup gives no entry. The return value is
        /// the result of the write.
        /// </summary>
        public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK) { return (ret); }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint startOffset = 0;
            uint length = 0;

            DirectorySectionEntry targetEntry = null;

            // -1 means no entry is found, and the method then returns OK without creating an
            // output file.
            int index = fileInfo.Directory.findFirstIMA2();

            if (-1 == index)
            {
                return (EmReturn.OK);
            }

            EmColor color = EmColor.NON;

            if (color == EmColor.NON)
            {
                // The colour flag only matters for the fallback selection below.
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // The index from findFirstIMA2 is passed as the seqNo that getImageEntry counts over
            // IMA2 and IMAG entries.
            targetEntry = this.getImageEntry(fileInfo.Directory, index);

            uint headOffset = 0;

            // Foveon SD10でMACのCAMNEOで読んだファイルの場合はここに入ってくる
            if (null == targetEntry)
            {
                DirectorySection directory = new DirectorySection();

                // The middle element (index Count()/2) provides a directory whose offsets are
                // relative to the element start. Colour prefers entry 3; monochrome prefers entry
                // 4, then 3; otherwise entry 1 is taken.
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            targetEntry = this.getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            targetEntry = this.getImageEntry(directory, 3);
                        }
                        else
                        {
                            targetEntry = this.getImageEntry(directory, 1);
                        }
                        break;

                    default:
                        targetEntry = this.getImageEntry(directory, 1);
                        break;
                }

                // The element's HeadOffset is added to make the position absolute.
                headOffset = targetEntry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else
            {
                headOffset = targetEntry.Offset;
            }

            startOffset = headOffset + 28;   //Image2ヘッダーサイズ

            // CAMOFFサブイメージヘッダに取得可能な最大サイズが書かれているが、実際には異なるっぽいのでやめる
            if (28 < targetEntry.Length)
            {
                // Example: a recorded length of 1,000 yields 972 bytes read from the entry start +
                // 28. A length of 28 or less is used unchanged.
                length = targetEntry.Length - 28;
            }
            else
            {
                length = targetEntry.Length;
            }

            // The length must fit in an int and within the file size before the buffer is
            // allocated.
            if (!isLengthWithinFile(fileInfo.FileName, length))
            {
                fileRead.close();
                return (EmReturn.NG);
            }

            byte[] imgBin = new byte[(int)length];

            ret = fileRead.readBytes(startOffset, ref imgBin);
            if (ret != EmReturn.OK) { return (ret); }

            // The source reader is closed before the output file is opened.
            fileRead.close();

            FileIOReadWrite fileWrite = new FileIOReadWrite();

            Common.DortanexPhotoProUtility.Log("before openWrite", false);
            ret = fileWrite.openWrite(outputFilePath);

            // The whole buffer is written in one call, and this write's status becomes the
            // method's result.
            ret = fileWrite.writeBytes(imgBin);

            fileWrite.close();

            Common.DortanexPhotoProUtility.Log("after close", false);

            return (ret);
        }

        /// <summary>
        /// Computes the payload range of the first IMA2 or IMAG entry: the entry point is Offset +
        /// 32, a 16-bit header size is read there, and the range runs to one byte before the first
        /// CAMF entry. Example: an IMA2 entry at 1,000, a header size of 40 and a CAMF entry at
        /// 5,000 give a start of 1,072 and a length of 4,999 − 1,072 = 3,927.
        /// </summary>
        private EmReturn getImage1OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            EmReturn ret = EmReturn.OK;

            uint imageEntryPointAddress = 0;

            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2")
                {
                    imageEntryPointAddress = entry.Offset + 32;
                    break;
                }
                else if (entry.Type == "IMAG")
                {
                    imageEntryPointAddress = entry.Offset + 32;
                    break;
                }
            }

            ushort imageHeaderSize = 0;

            // The header size is a ushort read at the entry point, in the reader's current byte
            // order; a failed read returns its code with startOffset and length unchanged.
            ret = fileRead.readValue(imageEntryPointAddress, ref imageHeaderSize);

            if (EmReturn.OK != ret)
            {
                return (ret);
            }

            startOffset = imageEntryPointAddress + imageHeaderSize;

            uint cameraEntryPointAddress = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "CAMF")
                {
                    cameraEntryPointAddress = entry.Offset;
                    break;
                }
            }

            uint imageEnd = (cameraEntryPointAddress - 1);

            length = (uint)(imageEnd - startOffset); //映像の終わり - 映像の開始

            return (ret);
        }

        /// <summary>
        /// Finds the third IMA2/IMAG entry in directory order and reports its data start, Offset +
        /// 28, and its length minus 28. With fewer than three such entries, startOffset and length
        /// are left as passed in. The result is OK in every case.
        /// </summary>
        private EmReturn getImage3OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2")
                {
                    if (count == 2)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length - 28;
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }
                else if (entry.Type == "IMAG")
                {
                    if (count == 2)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length - 28;
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            return (EmReturn.OK);
        }

        /// <summary>
        /// Finds the fourth IMA2 entry, ignoring IMAG entries, and reports Offset + 28 as the start
        /// and the full recorded Length. With fewer than four IMA2 entries, the outputs are left
        /// unchanged. The result is OK in every case.
        /// </summary>
        private EmReturn getImage4OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2")
                {
                    if (count == 3)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length;
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            return (EmReturn.OK);
        }

        /// <summary>
        /// Returns the seqNo-th IMA2/IMAG entry in directory order, counting from 1. Other entry
        /// types are skipped without being counted. Example: for entries IMA2, CAMF, IMAG, IMA2, a
        /// seqNo of 3 returns the last IMA2. A seqNo of 0 or beyond the number of image entries
        /// gives null, which is what triggers the middle-element fallback in the readers.
        /// </summary>
        private DirectorySectionEntry getImageEntry(DirectorySection directory, int seqNo)
        {
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                // TAG_FILE_DIR_30_MAIN IMA2 & TAG_FILE_DIR_20_THUMB IMAGを区別しない仕様
                if (entry.Type == "IMA2")
                {
                    if (count == (seqNo - 1))
                    {
                        return entry;
                    }
                    else
                    {
                        count++;
                    }
                }
                else if (entry.Type == "IMAG")
                {
                    if (count == (seqNo - 1))
                    {
                        return entry;
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Seeks the reader to absolute offset 0x24 and reads a 32-bit value there. When bit 0x2 is
        /// set, MONOCHROME is returned, otherwise COLOR, so NON is never returned. The reader's
        /// position is left just after that value, and the result of the read is not checked.
        /// </summary>
        private EmColor getColor(FileIOReadWrite fileRead, uint version)
        {
            fileRead.seek(0x24);

            uint value = 0;
            fileRead.readValue(ref value);

            uint mono = 0x2;

            if (0 != (value & mono))
            {
                return (EmColor.MONOCHROME);
            }

            return (EmColor.COLOR);
        }
    }

}
