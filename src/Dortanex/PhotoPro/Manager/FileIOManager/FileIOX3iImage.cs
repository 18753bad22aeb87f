/*
 * Reads preview images out of a multi-image container file and decodes them with SkiaSharp, makes
 * small thumbnails, and copies one image's raw bytes to another file. The readers parse a
 * directory of entries and pick an IMA2/IMAG entry by ordinal through getImageEntry. The choice is
 * steered by the sensor color from getColor and sometimes by the camera-model tag, and it may fall
 * back to the middle element of fileInfo.x3fDataList. A chosen entry holds a format code at +12,
 * width at +16, height at +20 and its payload from +28. Format 3 payloads become an in-memory BMP
 * through makeImageBitMap3, while formats 18, 25 and 26 go to the decoder as JPEG data.
 */
using System;
using System.Linq;
using System.Text;
using Dortanex.PhotoPro.Common;
using System.IO;
using SkiaSharp;
using System.Threading;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Adds no fields of its own. Every reader keeps its state in locals and in its own
    /// FileIOReadWrite, except the thumbnail readers, which work on a reader the caller has already
    /// opened and may close it themselves once the image bytes are read.
    /// </summary>
    public class FileIOX3iImage : FileIOX3fImage
    {
        /// <summary>
        /// Decodes one preview image from the directory at the start of the file into image. With
        /// uiReadFormat 0, the format code stored in the chosen entry decides how the payload is
        /// decoded. A nonzero value picks entries as if that format were present and must then
        /// equal the stored code, otherwise NOT_IMAGE is returned. Open and read errors are
        /// returned as they are, NG is returned when SkiaSharp yields no image, and otherwise the
        /// result of the last header read is returned.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref SKImage image, UInt32 uiReadFormat = 0)
        {
            EmReturn rtn = EmReturn.OK;
            // A fresh reader per call, closed once the header and payload are in memory.
            FileIOReadWrite fileRead = new FileIOReadWrite();

            rtn = fileRead.openRead(fileInfo.FileName);
            if(rtn != EmReturn.OK)
            {
                return rtn;
            }

            // The byte order must be set before the first multi-byte read, because the directory,
            // the color word and every header field below are read through this reader.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            DirectorySectionEntry entry = null;
            DirectorySection directory = new DirectorySection();

            FileIODirectorySection fileio = new FileIODirectorySection();

            // Fills directory with the entries of the directory section at the start of the file;
            // offsets in these entries are used as absolute file positions below.
            rtn = fileio.readX3IDirectorySection(fileRead, directory);

            if(rtn != EmReturn.OK)
            {
                return rtn;
            }

            EmColor color = EmColor.NON;

            // color is NON on every call at this point, so the sensor color is always taken from
            // the file through getColor.
            if (EmColor.NON == color)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool hasImageExif = false;

            // A caller forcing format 18 skips the color logic: the third IMA2/IMAG entry is used
            // when the camera-model tag contains one listed model string, otherwise the first.
            // hasImageExif stays false on this path, so the entry is never swapped later.
            if (18 == uiReadFormat)
            {
                string camType = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                if (-1 != camType.IndexOf("SD14"))
                {
                    entry = getImageEntry(directory, 3);
                }
                else
                {
                    entry = getImageEntry(directory, 1);
                }
            }
            else
            {
                //Exif情報拾えるのでIMA3を使用する。ColorMonoであってもExifあったらIMA3を使用する。
                switch (color)
                {
                    // Color sensor: the third image entry is preferred when findImage3 reports
                    // one, and hasImageExif records that it came from this directory so the later
                    // model check may swap it back to the first.
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    // Monochrome sensor: fourth entry first, then third, then first; only the
                    // third sets hasImageExif, so a fourth entry is never swapped.
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    // Any other color value uses the first image entry.
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
            }

            UInt32 imageOffset = 0;

            // getImageEntry returns null when the directory holds fewer IMA2/IMAG entries than the
            // ordinal asked for. The same selection is then repeated on the directory of the
            // middle element of x3fDataList, whose index is Count()/2, e.g. 1 for three elements
            // and 2 for four.
            if (entry == null)
            {
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
                // Entry offsets in that element's directory count from its HeadOffset, so it is
                // added to make a file position: Offset 0x200 in an element with HeadOffset
                // 0x10000 gives 0x10200.
                imageOffset = entry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else {
                // Entries from the top-level directory already hold file positions.
                imageOffset = entry.Offset;
            }

            UInt32 format = 0;

            // The format code sits 12 bytes into the entry; a forced uiReadFormat replaces it only
            // for the swap decision below.
            rtn = fileRead.readValue(imageOffset + 12, ref format);
            if (uiReadFormat != 0)
            {
                format = uiReadFormat;
            }

            // The third entry is swapped back to the first when the format is 18 or 3 and the
            // camera-model tag contains none of three listed model strings. hasImageExif is only
            // set when the top-level directory supplied the entry, so the new entry's Offset is
            // already a file position and needs no HeadOffset.
            if (hasImageExif == true)
            {
                if (format == 18 || format == 3)
                { 
                    string camType = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                    if (-1 == camType.IndexOf("SD14") && -1 == camType.IndexOf("SD10") && -1 == camType.IndexOf("SD9"))
                    {
                        entry = null;
                        entry = getImageEntry(directory, 1);
                        imageOffset = entry.Offset;
                    }
                }
            }

            // The payload begins after the entry's 28-byte header. The buffer is sized from the
            // entry's Length, e.g. an entry at 0x1000 with Length 5000 gives a read of 5000 bytes
            // starting at 0x101C.
            UInt32 startOffset = imageOffset + 28;
            UInt32 length = entry.Length;

            Byte[] imageBuf = new Byte[length];

            if (null == imageBuf)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }

            // readBytes fills imageBuf from startOffset; on failure the method returns that code
            // before anything is decoded.
            rtn = fileRead.readBytes(startOffset, ref imageBuf);
            if(rtn != EmReturn.OK)
            {
                imageBuf = null;
                return rtn;
            }

            UInt32 getFormat = 0;
            int width = 0;
            int height = 0;

            // The header is read again from the final entry, since the swap above may have changed
            // it; width and height are only needed when the format is 3.
            rtn = fileRead.readValue(imageOffset + 12, ref getFormat);
            rtn = fileRead.readValue(imageOffset + 16, ref width);
            rtn = fileRead.readValue(imageOffset + 20, ref height);
            // Everything needed for decoding is now in memory, so the file is closed before
            // SkiaSharp runs.
            fileRead.close();

            // A forced format must match the entry actually used: asking for 18 when the entry
            // holds 3 returns NOT_IMAGE. With uiReadFormat 0 any stored code passes.
            if (uiReadFormat != 0 && uiReadFormat != getFormat)
            {
                rtn = EmReturn.NOT_IMAGE;
                imageBuf = null;
                return rtn;
            }

            MemoryStream stream = null;

            Byte[] imageData = null;
            Byte[] tmpData = null;

            try
            {
                // Only codes 3, 18, 25 and 26 produce a stream; any other code leaves stream null
                // for the decode below.
                switch (getFormat)
                {
                    case 3:
                        // Format 3 payloads are 24-bit pixels that makeImageBitMap3 wraps in a BMP
                        // file; a null result on bad sizes leaves stream null.
                        imageData = makeImageBitMap3(imageBuf, width, height);
                        stream = null;
                        if (imageData != null)
                        {
                            stream = new MemoryStream(imageData);
                        }
                        break;
                    case 25:
                    case 26:
                        // Bytes 0xFF 0xD8 are the JPEG start-of-image marker. When the payload
                        // lacks them, a copy two bytes longer gets the marker in front, e.g. 1000
                        // payload bytes become 1002. A payload shorter than two bytes throws here
                        // and reaches the outer catch.
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new Byte[imageBuf.Length + 2];
                            Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                    case 18:
                        // Format 18 is prepared exactly like 25 and 26.
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new byte[imageBuf.Length + 2];
                            System.Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                }
                    


                try
                {
                    // ImageRotationCorrect receives image by reference together with the stream
                    // and the format code, so it may replace the decoded image. Only
                    // ArgumentException is caught here; it is logged and leaves image holding its
                    // previous value, so callers passing null get NG from the test below.
                    image = SKImage.FromEncodedData(stream);
                    FileIOUtility.ImageRotationCorrect(ref image, stream, getFormat);
                }
                catch (ArgumentException aex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                }

                // A null image returns NG; the finally block still runs but finds stream already
                // closed and set to null.
                if (image == null)
                    {
                        if (stream != null)
                        {
                            stream.Close();
                            stream = null;
                        }
                        imageBuf = null;
                        tmpData = null;
                        return EmReturn.NG;
                    }
                
            }
            catch (Exception exObj)
            {
                // Any other exception, including index errors from short payloads, is logged and
                // handed with the file name to throwDortanexException.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exObj.Message);
                DortanexPhotoProException.throwDortanexException(exObj, fileInfo.FileName);
            }
            finally
            {
                // Runs on every exit from the try, so the memory stream is closed whether decoding
                // succeeded, returned NG or threw; the decoded image is handed back only through
                // the ref parameter.
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                imageBuf = null;
                imageData = null;
                tmpData = null;
            }

            // rtn now holds the result of the height read above, OK on the normal path.
            return rtn;
        }

        /// <summary>
        /// Same entry selection, reading and format check as readX3iImage with the same parameters.
        /// It differs only in decoding: format 18 shares the case with 25 and 26, and the decoded
        /// image goes back without ImageRotationCorrect.
        /// </summary>
        public EmReturn readX3iImageForMac(ImageFileInfo fileInfo, ref SKImage image, UInt32 uiReadFormat = 0)
        {
            EmReturn rtn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            // Opens its own reader; an open error is returned at once.
            rtn = fileRead.openRead(fileInfo.FileName);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            DirectorySectionEntry entry = null;
            DirectorySection directory = new DirectorySection();

            FileIODirectorySection fileio = new FileIODirectorySection();

            // Parses the directory at the start of the file, as readX3iImage does.
            rtn = fileio.readX3IDirectorySection(fileRead, directory);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            EmColor color = EmColor.NON;

            if (EmColor.NON == color)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool hasImageExif = false;

            // A forced format 18 chooses the third or first entry by the camera-model tag, never
            // setting hasImageExif.
            if (18 == uiReadFormat)
            {
                string camType = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                if (-1 != camType.IndexOf("SD14"))
                {
                    entry = getImageEntry(directory, 3);
                }
                else
                {
                    entry = getImageEntry(directory, 1);
                }
            }
            else
            {
                //Exif情報拾えるのでIMA3を使用する。ColorMonoであってもExifあったらIMA3を使用する。
                switch (color)
                {
                    // Color sensors prefer the third entry and mark it for the model check below.
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    // Monochrome: fourth, third, then first entry; only the third is marked.
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
            }

            UInt32 imageOffset = 0;

            // The fallback to the middle element of x3fDataList works as in readX3iImage; offsets
            // there are relative to that element's HeadOffset.
            if (entry == null)
            {
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
                // Example: Offset 0x300 in an element at HeadOffset 0x8000 is read at 0x8300.
                imageOffset = entry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else
            {
                imageOffset = entry.Offset;
            }

            UInt32 format = 0;

            rtn = fileRead.readValue(imageOffset + 12, ref format);
            if (uiReadFormat != 0)
            {
                format = uiReadFormat;
            }

            // Swap back to the first entry under the same model and format conditions. directory
            // is the top-level one whenever hasImageExif is set, so entry.Offset stays absolute.
            if (hasImageExif == true)
            {
                if (format == 18 || format == 3)
                {
                    string camType = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                    if (-1 == camType.IndexOf("SD14") && -1 == camType.IndexOf("SD10") && -1 == camType.IndexOf("SD9"))
                    {
                        entry = null;
                        entry = getImageEntry(directory, 1);
                        imageOffset = entry.Offset;
                    }
                }
            }

            // Payload 28 bytes past the entry start, with its length taken from the entry's
            // Length.
            UInt32 startOffset = imageOffset + 28;
            UInt32 length = entry.Length;

            Byte[] imageBuf = new Byte[length];

            if (null == imageBuf)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }

            rtn = fileRead.readBytes(startOffset, ref imageBuf);
            if (rtn != EmReturn.OK)
            {
                imageBuf = null;
                return rtn;
            }

            UInt32 getFormat = 0;
            int width = 0;
            int height = 0;

            // Header fields are read again from the final entry.
            rtn = fileRead.readValue(imageOffset + 12, ref getFormat);
            rtn = fileRead.readValue(imageOffset + 16, ref width);
            rtn = fileRead.readValue(imageOffset + 20, ref height);
            // Closed before decoding; the payload is already in memory.
            fileRead.close();

            // NOT_IMAGE when a forced format differs from the one stored in the final entry.
            if (uiReadFormat != 0 && uiReadFormat != getFormat)
            {
                rtn = EmReturn.NOT_IMAGE;
                imageBuf = null;
                return rtn;
            }

            MemoryStream stream = null;

            Byte[] imageData = null;
            Byte[] tmpData = null;

            try
            {
                switch (getFormat)
                {
                    case 3:
                        imageData = makeImageBitMap3(imageBuf, width, height);
                        stream = null;
                        if (imageData != null)
                        {
                            stream = new MemoryStream(imageData);
                        }
                        break;
                    case 25:
                    case 26:
                    // The three JPEG codes share one branch here; a payload without the 0xFF 0xD8
                    // start marker gets it prepended.
                    case 18:
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new Byte[imageBuf.Length + 2];
                            Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                }

                try
                {
                    // This variant does no rotation correction; the image is returned as SkiaSharp
                    // decoded it.
                    image = SKImage.FromEncodedData(stream);
                }
                catch (ArgumentException aex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                }

                // NG when no image came out; the finally block then has nothing left to close
                // because stream is already null.
                if (image == null)
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                    imageBuf = null;
                    tmpData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception exObj)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exObj.Message);
                DortanexPhotoProException.throwDortanexException(exObj, fileInfo.FileName);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                imageBuf = null;
                imageData = null;
                tmpData = null;
            }

            return rtn;
        }

        /// <summary>
        /// Decodes one preview image from a chosen element of x3fDataList instead of from the start
        /// of the file. targetIndex must be a valid index into that list. The element's directory
        /// is parsed from its HeadOffset within fileSize bytes, and HeadOffset is added to every
        /// entry offset. There is no middle-element fallback here. The reader stays open through
        /// decoding and is closed at the end, or earlier on a failed read or a format mismatch.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref SKImage image, int targetIndex, UInt32 uiReadFormat = 0)
        {
            EmReturn rtn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            rtn = fileRead.openRead(fileInfo.FileName);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // targetInfo supplies HeadOffset and fileSize; fileInfo still supplies the file name,
            // byte order, header version and camera-model tag.
            ImageFileInfo targetInfo = fileInfo.x3fDataList[targetIndex];

            DirectorySectionEntry entry = null;
            DirectorySection directory = new DirectorySection();

            FileIODirectorySection fileio = new FileIODirectorySection();
            // Parses the element's own directory; the code below treats the offsets it fills in as
            // relative to targetInfo.HeadOffset.
            rtn = fileio.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            EmColor color = EmColor.NON;

            if (EmColor.NON == color)
            {
                // The color word is still read at the file's fixed position, not inside the
                // element, because getColor seeks to an absolute offset.
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool hasImageExif = false;

            // Entry selection is the same as in the first overload, but within the element's
            // directory.
            if (18 == uiReadFormat)
            {
                string camType = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                if (-1 != camType.IndexOf("SD14"))
                {
                    entry = getImageEntry(directory, 3);
                }
                else
                {
                    entry = getImageEntry(directory, 1);
                }
            }
            else
            {
                //Exif情報拾えるのでIMA3を使用する。ColorMonoであってもExifあったらIMA3を使用する。
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
            }
            UInt32 format = 0;
            // Header fields are at HeadOffset + Offset plus 12, 16 and 20: with HeadOffset 0x4000
            // and Offset 0x100 the format code is read at 0x410C.
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 12, ref format);

            if(uiReadFormat != 0)
            {
                format = uiReadFormat;
            }

            if (hasImageExif == true)
            {
                if (format == 18 || format == 3)
                { 
                    string camType = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                    if (-1 == camType.IndexOf("SD14") && -1 == camType.IndexOf("SD10") && -1 == camType.IndexOf("SD9"))
                    {
                        entry = null;
                        // Unlike the first overload, the swapped entry comes from the same element
                        // directory, so HeadOffset is still added below.
                        entry = getImageEntry(directory, 1);
                    }
                }
            }

            // Payload after the 28-byte header, e.g. 0x4000 + 0x100 + 28 = 0x411C.
            UInt32 startOffset = targetInfo.HeadOffset + entry.Offset + 28;
            UInt32 length = entry.Length;

            Byte[] imageBuf = new Byte[length];

            if(null == imageBuf)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }

            rtn = fileRead.readBytes(startOffset, ref imageBuf);

            if (rtn != EmReturn.OK)
            {
                imageBuf = null;
                // The reader is closed on this early return because otherwise it stays open until
                // decoding ends.
                fileRead.close();
                return rtn;
            }

            UInt32 getFormat = 0;
            int width = 0;
            int height = 0;

            // Header read from the final entry after any swap.
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 12, ref getFormat);
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 16, ref width);
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 20, ref height);

            if (uiReadFormat != 0 && uiReadFormat != getFormat)
            {
                rtn = EmReturn.NOT_IMAGE;
                imageBuf = null;
                fileRead.close();
                return rtn;
            }

            MemoryStream stream = null;

            Byte[] imageData = null;
            Byte[] tmpData = null;

            try
            {
                // Decoding is the same as in the first overload, including the start-marker repair
                // for 18, 25 and 26.
                switch (getFormat)
                {
                    case 3:
                        imageData = makeImageBitMap3(imageBuf, width, height);
                        stream = null;
                        if (imageData != null)
                        {
                            stream = new MemoryStream(imageData);
                        }
                        break;
                    case 25:
                    case 26:
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new Byte[imageBuf.Length + 2];
                            Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                    case 18:
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new byte[imageBuf.Length + 2];
                            System.Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                }

                try
                {
                    image = SKImage.FromEncodedData(stream);
                    // Rotation correction as in the first overload; it may replace image.
                    FileIOUtility.ImageRotationCorrect(ref image, stream, getFormat);
                }
                catch (ArgumentException aex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                }

                if (image == null)
                    {
                        if (stream != null)
                        {
                            stream.Close();
                            stream = null;
                        }
                        imageBuf = null;
                        tmpData = null;
                        return EmReturn.NG;
                    }
            }
            catch (Exception exObj)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exObj.Message);
                DortanexPhotoProException.throwDortanexException(exObj, fileInfo.FileName);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                imageBuf = null;
                imageData = null;
                tmpData = null;
            }

            // Closes the reader after the decoding block on the normal path.
            fileRead.close();

            return rtn;
        }

        /// <summary>
        /// ForMac counterpart of the targetIndex overload: same selection and reading, no rotation
        /// correction, and format 18 shares the JPEG branch with 25 and 26. It computes entryHead
        /// once and recomputes it after a swap.
        /// </summary>
        public EmReturn readX3iImageForMac(ImageFileInfo fileInfo, ref SKImage image, int targetIndex, UInt32 uiReadFormat = 0)
        {
            EmReturn rtn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            rtn = fileRead.openRead(fileInfo.FileName);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            ImageFileInfo targetInfo = fileInfo.x3fDataList[targetIndex];

            DirectorySectionEntry entry = null;
            DirectorySection directory = new DirectorySection();

            FileIODirectorySection fileio = new FileIODirectorySection();
            // The element directory is parsed from HeadOffset within fileSize bytes, as in
            // readX3iImage with targetIndex.
            rtn = fileio.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            EmColor color = EmColor.NON;

            if (EmColor.NON == color)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool hasImageExif = false;

            if (18 == uiReadFormat)
            {
                string camType = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                if (-1 != camType.IndexOf("SD14"))
                {
                    entry = getImageEntry(directory, 3);
                }
                else
                {
                    entry = getImageEntry(directory, 1);
                }
            }
            else
            {
                //Exif情報拾えるのでIMA3を使用する。ColorMonoであってもExifあったらIMA3を使用する。
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
            }
            // entryHead is the file position of the chosen entry; the format, width, height and
            // payload are at +12, +16, +20 and +28 from it.
            UInt32 entryHead = targetInfo.HeadOffset + entry.Offset;
            UInt32 format = 0;
            rtn = fileRead.readValue(entryHead + 12, ref format);

            if (uiReadFormat != 0)
            {
                format = uiReadFormat;
            }

            // Same swap condition as the other readers.
            if (hasImageExif == true)
            {
                if (format == 18 || format == 3)
                {
                    string camType = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                    if (-1 == camType.IndexOf("SD14") && -1 == camType.IndexOf("SD10") && -1 == camType.IndexOf("SD9"))
                    {
                        entry = null;
                        entry = getImageEntry(directory, 1);
                        // Recomputed so that the header and payload reads below follow the swapped
                        // entry.
                        entryHead = targetInfo.HeadOffset + entry.Offset;
                    }
                }
            }

            UInt32 startOffset = entryHead + 28;
            UInt32 length = entry.Length;

            Byte[] imageBuf = new Byte[length];

            if (null == imageBuf)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }

            rtn = fileRead.readBytes(startOffset, ref imageBuf);

            if (rtn != EmReturn.OK)
            {
                imageBuf = null;
                fileRead.close();
                return rtn;
            }

            UInt32 getFormat = 0;
            int width = 0;
            int height = 0;

            rtn = fileRead.readValue(entryHead + 12, ref getFormat);
            rtn = fileRead.readValue(entryHead + 16, ref width);
            rtn = fileRead.readValue(entryHead + 20, ref height);

            // NOT_IMAGE on a forced format mismatch; the reader is closed first.
            if (uiReadFormat != 0 && uiReadFormat != getFormat)
            {
                rtn = EmReturn.NOT_IMAGE;
                imageBuf = null;
                fileRead.close();
                return rtn;
            }

            MemoryStream stream = null;

            Byte[] imageData = null;
            Byte[] tmpData = null;

            try
            {
                switch (getFormat)
                {
                    case 3:
                        imageData = makeImageBitMap3(imageBuf, width, height);
                        stream = null;
                        if (imageData != null)
                        {
                            stream = new MemoryStream(imageData);
                        }
                        break;
                    case 18:
                    case 25:
                    case 26:
                        // Shared JPEG branch for 18, 25 and 26 with the start-marker repair.
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new Byte[imageBuf.Length + 2];
                            Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                }

                try
                {
                    // The decoded image goes back without ImageRotationCorrect.
                    image = SKImage.FromEncodedData(stream);
                }
                catch (ArgumentException aex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                }

                if (image == null)
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                    imageBuf = null;
                    tmpData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception exObj)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exObj.Message);
                DortanexPhotoProException.throwDortanexException(exObj, fileInfo.FileName);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                imageBuf = null;
                imageData = null;
                tmpData = null;
            }

            // Normal-path close after decoding.
            fileRead.close();

            return rtn;
        }

        /// <summary>
        /// Targets the index-th element of x3fDataList like the targetIndex overload, but takes
        /// width and height from the caller. They are used only to build the BMP for format 3, and
        /// the entry's stored size is not read. makeImageBitMap3 returns null for nonpositive
        /// values or when the padded rows exceed the payload, and that path ends in NG.
        /// </summary>
        public EmReturn readX3iImage(ImageFileInfo fileInfo, ref SKImage image, int width, int height, int index, UInt32 uiReadFormat = 0)
        {
            EmReturn rtn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            rtn = fileRead.openRead(fileInfo.FileName);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // index must lie within x3fDataList.
            ImageFileInfo targetInfo = fileInfo.x3fDataList[index];

            DirectorySectionEntry entry = null;
            DirectorySection directory = new DirectorySection();

            FileIODirectorySection fileio = new FileIODirectorySection();
            rtn = fileio.readDirectorySection(fileRead, directory, targetInfo.HeadOffset, targetInfo.fileSize);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            EmColor color = EmColor.NON;

            if (EmColor.NON == color)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool hasImageExif = false;

            // Entry selection matches the targetIndex overload.
            if (18 == uiReadFormat)
            {
                string camType = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                if (-1 != camType.IndexOf("SD14"))
                {
                    entry = getImageEntry(directory, 3);
                }
                else
                {
                    entry = getImageEntry(directory, 1);
                }
            }
            else
            {
                //Exif情報拾えるのでIMA3を使用する。ColorMonoであってもExifあったらIMA3を使用する。
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                            hasImageExif = true;
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
            }
            UInt32 format = 0;
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 12, ref format);

            if (uiReadFormat != 0)
            {
                format = uiReadFormat;
            }

            if (hasImageExif == true)
            {
                if (format == 18 || format == 3)
                { 
                    string camType = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camType);
                    if (-1 == camType.IndexOf("SD14") && -1 == camType.IndexOf("SD10") && -1 == camType.IndexOf("SD9"))
                    {
                        entry = null;
                        entry = getImageEntry(directory, 1);
                    }
                }
            }

            // Payload position: element HeadOffset + entry Offset + 28.
            UInt32 startOffset = targetInfo.HeadOffset + entry.Offset + 28;
            UInt32 length = entry.Length;

            Byte[] imageBuf = new Byte[length];

            if (null == imageBuf)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }

            // On a failed payload read the method returns here.
            rtn = fileRead.readBytes(startOffset, ref imageBuf);

            if (rtn != EmReturn.OK)
            {
                imageBuf = null;
                return rtn;
            }

            UInt32 getFormat = 0;

            // Only the format code is taken from the header in this overload.
            rtn = fileRead.readValue(targetInfo.HeadOffset + entry.Offset + 12, ref getFormat);

            // Closed before decoding, as in the first overload.
            fileRead.close();

            if (uiReadFormat != 0 && uiReadFormat != getFormat)
            {
                rtn = EmReturn.NOT_IMAGE;
                imageBuf = null;
                return rtn;
            }

            MemoryStream stream = null;
            Byte[] imageData = null;
            Byte[] tmpData = null;

            try
            {
                switch (getFormat)
                {
                    case 3:
                        // Uses the caller's width and height rather than the header's.
                        imageData = makeImageBitMap3(imageBuf, width, height);
                        stream = null;
                        if (imageData != null)
                        {
                            stream = new MemoryStream(imageData);
                        }
                        break;
                    case 25:
                    case 26:
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new Byte[imageBuf.Length + 2];
                            Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                    case 18:
                        if (!(imageBuf[0] == 0xFF && imageBuf[1] == 0xD8))
                        {
                            tmpData = new byte[imageBuf.Length + 2];
                            System.Buffer.BlockCopy(imageBuf, 0, tmpData, 2, imageBuf.Length);
                            tmpData[0] = 0xFF;
                            tmpData[1] = 0xD8;
                            stream = new MemoryStream(tmpData);
                        }
                        else
                        {
                            stream = new MemoryStream(imageBuf);
                        }
                        break;
                }

                try
                {
                    image = SKImage.FromEncodedData(stream);
                    // Rotation correction as in the other non-Mac readers.
                    FileIOUtility.ImageRotationCorrect(ref image, stream, getFormat);
                }
                catch (ArgumentException aex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                }

                if (image == null)
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                    imageBuf = null;
                    tmpData = null;
                    return EmReturn.NG;
                }

            }
            catch (Exception exObj)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exObj.Message);
                DortanexPhotoProException.throwDortanexException(exObj, fileInfo.FileName);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                imageBuf = null;
                imageData = null;
                tmpData = null;
            }
            return rtn;
        }
        /// <summary>
        /// Wraps a 24-bit pixel payload in a complete in-memory BMP file: a 14-byte file header, a
        /// 40-byte info header, and rows flipped bottom-up with each pixel's three bytes reversed.
        /// Source rows are read with the same 4-byte-aligned stride as the output rows. Returns
        /// null for a null buffer, a nonpositive size, rows that would not fit in buf, or a total
        /// that would not fit in an int.
        /// </summary>
        private Byte[] makeImageBitMap3(Byte[] buf, int width, int height)
        {
            //Get padding
            if (buf == null || width <= 0 || height <= 0)
            {
                return null;
            }

            // 24 bits per pixel is 3 bytes; the long keeps width * 24 from overflowing an int for
            // very wide images.
            long rowSize = (long)width * 24 / 8;

            // BMP rows are padded to a multiple of 4 bytes: width 5 gives 15 bytes, rounded up to
            // 16; width 4 gives 12, already aligned.
            if ((rowSize % 4) != 0)
            {
                rowSize = ((rowSize / 4) + 1) * 4;
            }

            long pixelSize = rowSize * height;
            // pixelSize must fit in the payload and, with the 54 header bytes added, in an int,
            // since the array lengths and loop indexes below are ints.
            if (pixelSize > buf.Length || pixelSize > int.MaxValue - 54)
            {
                return null;
            }

            // padding holds the full aligned row size in bytes, not the number of pad bytes.
            int padding = (int)rowSize;

            //HEADER作成
            var bitmapFileHeader = new byte[14];
            var bitmapInfoHeader = new byte[40];

            // Total file size is 14 + 40 + rowSize * height, e.g. 54 + 16 * 2 = 86 for a 5 x 2
            // image.
            int defSize = bitmapFileHeader.Length + bitmapInfoHeader.Length + padding * height;

            Byte[] bmp = new Byte[defSize];

            bitmapFileHeader[0] = 0x42;//Signature = BM
            bitmapFileHeader[1] = 0x4D;

            // Pixel data starts at 0x36 = 54, right after the two headers.
            bitmapFileHeader[10] = 0x36;//bitmap data offuset

            // The file size goes to bytes 2 to 5; BitConverter uses the machine byte order, which
            // matches BMP's little-endian fields on little-endian hosts.
            Buffer.BlockCopy(BitConverter.GetBytes(defSize), 0, bitmapFileHeader, 2, 4);

            Byte[] wd = BitConverter.GetBytes(width);
            Byte[] hg = BitConverter.GetBytes(height);

            // Info header size field; width and height go to bytes 4 and 8 below.
            bitmapInfoHeader[0] = 40;

            Buffer.BlockCopy(wd, 0, bitmapInfoHeader, 4, 4);
            Buffer.BlockCopy(hg, 0, bitmapInfoHeader, 8, 4);

            // One color plane at byte 12 and 24 bits per pixel at byte 14; the compression and
            // image-size fields stay zero, meaning uncompressed rows.
            bitmapInfoHeader[12] = 1;
            bitmapInfoHeader[14] = 24;

            // Both headers are copied to the front of bmp; the pixel rows follow at byte 54.
            Buffer.BlockCopy(bitmapFileHeader, 0, bmp, 0, bitmapFileHeader.Length);
            Buffer.BlockCopy(bitmapInfoHeader, 0, bmp, bitmapFileHeader.Length, bitmapInfoHeader.Length);

            //画像作成
            Byte[] imagebuf = new byte[padding * height];

            // Returns null if buf cannot supply every aligned row.
            if (buf.Length < (padding * height))
            {
                bmp = null;
            }
            else
            {
                // A positive height in the info header means bottom-up storage, so source row y is
                // written to output row height - 1 - y.
                for (int y = 0; y < height; y++)
                {
                    int Ypos = y * padding;
                    // Example for Ypos2 with height 3 and row size 16: y = 0 lands at byte 32, and
                    // y = 2 lands at 0.
                    int Ypos2 = ((padding * height) - padding * y - padding);

                    // Walks the whole aligned row in 3-byte steps, padding / 3 times: width 7
                    // gives a 24-byte row and 8 steps, so the pad bytes are copied too and stay in
                    // bounds.
                    for (int x = 0; x < (padding / 3); x++)
                    {
                        // Reverses the byte order within each pixel, because 24-bit BMP stores
                        // blue first; the source is taken to hold the opposite order.
                        imagebuf[Ypos2 + x * 3 + 0] = buf[Ypos + x * 3 + 2];
                        imagebuf[Ypos2 + x * 3 + 1] = buf[Ypos + x * 3 + 1];
                        imagebuf[Ypos2 + x * 3 + 2] = buf[Ypos + x * 3 + 0];
                    }
                }

                // The pixel rows go right after the 54 header bytes.
                Buffer.BlockCopy(imagebuf, 0, bmp, bitmapFileHeader.Length + bitmapInfoHeader.Length, imagebuf.Length);
            }
            return bmp;
        }

        /// <summary>
        /// Builds a thumbnail from a reader the caller has already opened, trying up to three
        /// times. Each attempt reads the version word at offset 4 and parses the directory at the
        /// start of the file. It takes the color from the argument, or from getColor when that is
        /// NON, then chooses an entry and decodes it. Finally it resizes the result through
        /// resizeImage to a size computed with 160. An attempt that throws is logged, followed by a
        /// garbage collection and a 500 ms pause; a non-null image ends the loop.
        /// </summary>
        public EmReturn readX3iThumbnail(FileIOReadWrite fileRead, EmColor color,
          ref SKImage image, ImageFileInfo fileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            byte[] buf = null;
            byte[] tmpBuf = null;
            MemoryStream stream = null;
            // isUnknow marks that no preferred entry was found, even in the middle element. That
            // path skips reading the payload and, for format 18, decodes the JPEG that the
            // element's tags locate.
            bool isUnknow = false;

            SKImage img = null;

            // Each attempt starts over with a fresh directory, color and entry.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    UInt32 version = 0;
                    // The version word at offset 4 later decides whether decoding happens before
                    // the size calculation.
                    rtn = fileRead.readValue(4, ref version);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    DirectorySection directory = new DirectorySection();

                    FileIODirectorySection fileio = new FileIODirectorySection();
                    rtn = fileio.readX3IDirectorySection(fileRead, directory);

                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    DirectorySectionEntry entry = null;

                    // tmpColor keeps the argument unchanged across attempts, so getColor reruns on
                    // every attempt when the argument is NON.
                    EmColor tmpColor = color;
                    //センサー色不明
                    if (EmColor.NON == tmpColor)
                    {
                        tmpColor = getColor(fileRead, version);
                    }

                    switch (tmpColor)
                    {
                        // For a color sensor the first image entry is taken whether or not
                        // findImage3X3i succeeds.
                        case EmColor.COLOR:
                            if (directory.findImage3X3i())
                            {
                                entry = getImageEntry(directory, 1);
                            }
                            else {
                                entry = getImageEntry(directory, 1);
                                isUnknow = false;
                            }
                            break;
                        // For a monochrome sensor, findImage4X3i selects the second entry;
                        // otherwise the first is used.
                        case EmColor.MONOCHROME:
                            if (directory.findImage4X3i())
                            {
                                entry = getImageEntry(directory, 2);
                            }
                            else if (directory.findImage4X3i())
                            {
                                entry = getImageEntry(directory, 1);
                            }
                            else {
                                entry = getImageEntry(directory, 1);
                                isUnknow = false;
                            }
                            break;
                        default:
                            entry = getImageEntry(directory, 1);
                            isUnknow = false;
                            break;
                    }

                    UInt32 imageOffset = 0;

                    // When the top-level directory has no image entry, the middle element's
                    // directory is searched with the ordinals 3 and 4 that the image readers use;
                    // falling back to its first entry sets isUnknow.
                    if (entry == null)
                    {
                        directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;

                        switch (tmpColor)
                        {
                            case EmColor.COLOR:
                                if (directory.findImage3())
                                {
                                    entry = getImageEntry(directory, 3);
                                }
                                else
                                {
                                    entry = getImageEntry(directory, 1);
                                    isUnknow = true;
                                }
                                break;
                            case EmColor.MONOCHROME:
                                if (directory.findImage4())
                                {
                                    entry = getImageEntry(directory, 4);
                                }
                                else if (directory.findImage3())
                                {
                                    entry = getImageEntry(directory, 3);
                                }
                                else
                                {
                                    entry = getImageEntry(directory, 1);
                                    isUnknow = true;
                                }
                                break;
                            default:
                                entry = getImageEntry(directory, 1);
                                isUnknow = true;
                                break;
                        }
                        // Offset made absolute with the middle element's HeadOffset.
                        imageOffset = entry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
                    }
                    else
                    {
                        imageOffset = entry.Offset;
                    }

                    UInt32 format = 0;
                    int widthI = 0;
                    int heightI = 0;

                    // A failed format read ends the method at once, without a retry.
                    rtn = fileRead.readValue(imageOffset + 12, ref format);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    // Payload and size are read only for a found entry; with isUnknow set, buf
                    // stays null and widthI and heightI stay 0.
                    if (isUnknow != true)
                    {
                        UInt32 startOffset = imageOffset + 28;
                        UInt32 length = entry.Length;

                        // Sized by the entry's Length and filled from 28 bytes past the entry
                        // start.
                        buf = new Byte[length];

                        if (buf == null)
                        {
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")");
                            return EmReturn.NG;
                        }

                        // A failed payload read returns without a retry.
                        rtn = fileRead.readBytes(startOffset, ref buf);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }

                        rtn = fileRead.readValue(imageOffset + 16, ref widthI);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }

                        rtn = fileRead.readValue(imageOffset + 20, ref heightI);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }
                        // Closes the caller's reader once the payload and size are in memory; the
                        // later steps use only buf.
                        fileRead.close();
                    }

                    switch (format)
                    {
                        case 3:
                            Byte[] imageData = null;
                            // Format 3 payloads become a BMP; a null result leaves stream null,
                            // and the decode below then gives NG.
                            imageData = makeImageBitMap3(buf, widthI, heightI);
                            stream = null;
                            if (imageData != null)
                            {
                                stream = new MemoryStream(imageData);
                            }
                            imageData = null;
                            break;
                        case 18:
                            UInt32 jpegoffset = 0;
                            UInt32 jpegsize = 0;

                            //Unknow
                            if (isUnknow == true)
                            {
                                // With isUnknow set, the JPEG is located by the middle element's
                                // JPEGINTERCHANGEFORMAT offset and length tags. The results of
                                // these tag reads are overwritten by the readBytes result, and a
                                // tag that is not found leaves its value at 0.
                                rtn = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref jpegoffset);
                                rtn = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref jpegsize);
                                byte[] tmpbuf = new byte[(int)jpegsize];

                                // The tag offset counts from 40 bytes past the entry start, 28 for
                                // the header plus 12: with imageOffset 0x1000 and jpegoffset 0x200
                                // the read starts at 0x1228.
                                rtn = fileRead.readBytes(imageOffset + jpegoffset + 28 + 12, ref tmpbuf);
                                fileRead.close();
                                if (rtn != EmReturn.OK)
                                {
                                    return rtn;
                                }

                                stream = new MemoryStream(tmpbuf);
                                img = SKImage.FromEncodedData(stream);

                                tmpbuf = null;
                                DortanexPhotoProUtility.garbageCollect();
                                // The result is built from a bitmap of the decoded image and
                                // returned by the check below without resizing; img itself is
                                // disposed in the finally block.
                                image = SKImage.FromBitmap(SKBitmap.FromImage(img));

                            }
                            else {
                                // Same start-marker repair as in the image readers, here for a
                                // found format-18 entry.
                                if (!(buf[0] == 0xFF && buf[1] == 0xD8))
                                {
                                    tmpBuf = new Byte[buf.Length + 2];
                                    if (tmpBuf == null)
                                    {
                                        DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                        buf = null;
                                        return EmReturn.NG;
                                    }

                                    Buffer.BlockCopy(buf, 0, tmpBuf, 2, buf.Length);
                                    tmpBuf[0] = 0xFF;
                                    tmpBuf[1] = 0xD8;
                                    stream = new MemoryStream(tmpBuf);
                                }
                                else
                                {
                                    stream = new MemoryStream(buf);
                                }
                                // Only the local references are cleared; the stream keeps the
                                // array it was created over.
                                buf = null;
                                tmpBuf = null;
                            }
                            break;
                        case 25:
                        case 26:
                            // Formats 25 and 26 get the same marker repair.
                            if (!(buf[0] == 0xFF && buf[1] == 0xD8))
                            {
                                tmpBuf = new Byte[buf.Length + 2];
                                if (tmpBuf == null)
                                {
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                    buf = null;
                                    return EmReturn.NG;
                                }

                                Buffer.BlockCopy(buf, 0, tmpBuf, 2, buf.Length);
                                tmpBuf[0] = 0xFF;
                                tmpBuf[1] = 0xD8;
                                stream = new MemoryStream(tmpBuf);
                            }
                            else
                            {
                                stream = new MemoryStream(buf);
                            }
                            buf = null;
                            tmpBuf = null;
                            break;
                    }

                    // Ends the isUnknow JPEG path; the finally block still disposes img and closes
                    // the stream.
                    if (isUnknow == true && image != null)
                    {
                        return rtn;
                    }

                    img = null;
                    // For one particular version value and widths above 221 the stream is decoded
                    // before the size calculation; every other case decodes inside the try below.
                    if (version == 0x00020002 && widthI > 221)
                    {
                        img = SKImage.FromEncodedData(stream);
                    }

                    int nw = 0;
                    int nh = 0;

                    // Passes 160 with the header width and height; nw and nh receive the size
                    // handed to resizeImage.
                    FileIOUtility.calculationThumbnailImageRatio(160, widthI, heightI, ref nw, ref nh, true);

                    DortanexPhotoProUtility.garbageCollect();

                    // Only ArgumentException from the decoder is caught here; it is logged, img
                    // stays null, and the method returns NG without another attempt.
                    try
                    {
                        if (img == null)
                        {
                            img = SKImage.FromEncodedData(stream);
                        }
                    }
                    catch (ArgumentException aex)
                    {
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + aex.Message);
                    }

                    // A failed decode ends the method with NG at once; only exceptions lead to
                    // another attempt.
                    if (img == null)
                    {
                        if (stream != null)
                        {
                            stream.Close();
                            stream = null;
                        }
                        buf = null;
                        tmpBuf = null;
                        return EmReturn.NG;
                    }

                    // resizeImage writes the thumbnail to image; a null result lets the loop run
                    // another attempt from the version read onward.
                    FileIOUtility.resizeImage(img, nw, nh, ref image);

                    if (image != null)
                    {
                        break;
                    }
                }
                catch (Exception exObj)
                {
                    // Logs the attempt number; the loop then waits 500 ms before the next attempt.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + exObj.Message);

                    // キャッシュ書き込みが終わるまで待ってリトライ
                    DortanexPhotoProUtility.garbageCollect();
                    Thread.Sleep(500);
                }
                finally
                {
                    // Runs after every attempt, including early returns. It disposes the decoded
                    // img, while the result stays in image, and it closes the stream.
                    if (img != null)
                    {
                        img.Dispose();
                    }

                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                    buf = null;
                    tmpBuf = null;
                }
            }
            // After three failed attempts rtn holds the last read result, which can be OK while
            // image is still null, so callers should check image as well.
            DortanexPhotoProUtility.garbageCollect();
            return rtn;
        }

        /// <summary>
        /// Builds a thumbnail from one element of x3fDataList. It still reads the version and
        /// parses the top-level directory, but then replaces that directory with the element's own.
        /// Selection therefore uses ordinals 3 and 4 as the image readers do, and every offset is
        /// made absolute with the element's HeadOffset. isUnknow is set whenever the first entry is
        /// taken.
        /// </summary>
        public EmReturn readX3iThumbnail(FileIOReadWrite fileRead, EmColor color,
          ref SKImage image, ImageFileInfo fileInfo, int targetIndex)
        {
            EmReturn rtn = EmReturn.OK;

            byte[] buf = null;
            byte[] tmpBuf = null;
            MemoryStream stream = null;
            bool isUnknow = false;

            SKImage img = null;

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    UInt32 version = 0;
                    // The version word is read, though this overload has no version-dependent
                    // step.
                    rtn = fileRead.readValue(4, ref version);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    DirectorySection directory = new DirectorySection();

                    FileIODirectorySection fileio = new FileIODirectorySection();
                    rtn = fileio.readX3IDirectorySection(fileRead, directory);

                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    DirectorySectionEntry entry = null;

                    EmColor tmpColor = color;
                    //センサー色不明
                    if (EmColor.NON == tmpColor)
                    {
                        tmpColor = getColor(fileRead, version);
                    }

                    // The element's directory replaces the top-level one parsed above; from here
                    // on only the directory at targetIndex is searched.
                    directory = fileInfo.x3fDataList[targetIndex].Directory;


                    switch (tmpColor)
                    {
                        case EmColor.COLOR:
                            // Color sensors use the element's third entry; falling back to the
                            // first sets isUnknow.
                            if (directory.findImage3())
                            {
                                entry = getImageEntry(directory, 3);
                            }
                            else
                            {
                                entry = getImageEntry(directory, 1);
                                isUnknow = true;
                            }
                            break;
                        case EmColor.MONOCHROME:
                            if (directory.findImage4())
                            {
                                entry = getImageEntry(directory, 4);
                            }
                            else if (directory.findImage3())
                            {
                                entry = getImageEntry(directory, 3);
                            }
                            else
                            {
                                entry = getImageEntry(directory, 1);
                                isUnknow = true;
                            }
                            break;
                        default:
                            entry = getImageEntry(directory, 1);
                            isUnknow = true;
                            break;
                    }

                    UInt32 imageOffset = 0;

                    // Offsets in the element's directory are relative to its HeadOffset, e.g. 0x80
                    // + 0x20000 = 0x20080.
                    imageOffset = entry.Offset + fileInfo.x3fDataList[targetIndex].HeadOffset;

                    UInt32 format = 0;
                    int widthI = 0;
                    int heightI = 0;

                    rtn = fileRead.readValue(imageOffset + 12, ref format);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    // Payload and size are read only when a preferred entry was found.
                    if (isUnknow != true)
                    {
                        UInt32 startOffset = imageOffset + 28;
                        UInt32 length2 = entry.Length;

                        buf = new Byte[length2];

                        if (buf == null)
                        {
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length2.ToString() + ")");
                            return EmReturn.NG;
                        }

                        rtn = fileRead.readBytes(startOffset, ref buf);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }

                        rtn = fileRead.readValue(imageOffset + 16, ref widthI);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }

                        rtn = fileRead.readValue(imageOffset + 20, ref heightI);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }
                        // Closes the caller's reader once the payload is in memory.
                        fileRead.close();
                    }

                    switch (format)
                    {
                        case 3:
                            Byte[] imageData = null;
                            // A null BMP leaves stream null.
                            imageData = makeImageBitMap3(buf, widthI, heightI);
                            stream = null;
                            if (imageData != null)
                            {
                                stream = new MemoryStream(imageData);
                            }
                            imageData = null;
                            break;
                        case 18:
                            UInt32 jpegoffset = 0;
                            UInt32 jpegsize = 0;

                            //Unknow
                            if (isUnknow == true)
                            {
                                // The JPEG offset and length come from the target element's tags
                                // here, not the middle element's.
                                rtn = fileInfo.x3fDataList[targetIndex].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref jpegoffset);
                                rtn = fileInfo.x3fDataList[targetIndex].getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref jpegsize);
                                byte[] tmpbuf = new byte[(int)jpegsize];

                                // Same 40-byte base as in the other thumbnail reader: the 28-byte
                                // header plus 12.
                                rtn = fileRead.readBytes(imageOffset + jpegoffset + 28 + 12, ref tmpbuf);
                                fileRead.close();
                                if (rtn != EmReturn.OK)
                                {
                                    return rtn;
                                }

                                stream = new MemoryStream(tmpbuf);
                                img = SKImage.FromEncodedData(stream);

                                tmpbuf = null;
                                DortanexPhotoProUtility.garbageCollect();
                                image = SKImage.FromBitmap(SKBitmap.FromImage(img));

                            }
                            else {
                                // Start-marker repair for a found format-18 entry.
                                if (!(buf[0] == 0xFF && buf[1] == 0xD8))
                                {
                                    tmpBuf = new Byte[buf.Length + 2];
                                    if (tmpBuf == null)
                                    {
                                        DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                        buf = null;
                                        return EmReturn.NG;
                                    }

                                    Buffer.BlockCopy(buf, 0, tmpBuf, 2, buf.Length);
                                    tmpBuf[0] = 0xFF;
                                    tmpBuf[1] = 0xD8;
                                    stream = new MemoryStream(tmpBuf);
                                }
                                else
                                {
                                    stream = new MemoryStream(buf);
                                }
                                buf = null;
                                tmpBuf = null;
                            }
                            break;
                        case 25:
                        case 26:
                            // Formats 25 and 26 get the same marker repair.
                            if (!(buf[0] == 0xFF && buf[1] == 0xD8))
                            {
                                tmpBuf = new Byte[buf.Length + 2];
                                if (tmpBuf == null)
                                {
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                    buf = null;
                                    return EmReturn.NG;
                                }

                                Buffer.BlockCopy(buf, 0, tmpBuf, 2, buf.Length);
                                tmpBuf[0] = 0xFF;
                                tmpBuf[1] = 0xD8;
                                stream = new MemoryStream(tmpBuf);
                            }
                            else
                            {
                                stream = new MemoryStream(buf);
                            }
                            buf = null;
                            tmpBuf = null;
                            break;
                    }

                    // Returns the isUnknow JPEG result without resizing.
                    if (isUnknow == true && image != null)
                    {
                        return rtn;
                    }

                    int nw = 0;
                    int nh = 0;

                    // Decoding always happens after the size calculation in this overload.
                    FileIOUtility.calculationThumbnailImageRatio(160, widthI, heightI, ref nw, ref nh, true);

                    DortanexPhotoProUtility.garbageCollect();


                    // Decoded without a local ArgumentException catch, so a decoder exception goes
                    // to the outer catch and triggers another attempt.
                    img = SKImage.FromEncodedData(stream);

                    if (img == null)
                    {
                        if (stream != null)
                        {
                            stream.Close();
                            stream = null;
                        }
                        buf = null;
                        tmpBuf = null;
                        return EmReturn.NG;
                    }

                    // The thumbnail is written to image; a null result leads to another attempt.
                    FileIOUtility.resizeImage(img, nw, nh, ref image);

                    if (image != null)
                    {
                        break;
                    }
                }
                catch (Exception exObj)
                {
                    // Logs the attempt number; a 500 ms wait follows.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + exObj.Message);

                    // キャッシュ書き込みが終わるまで待ってリトライ
                    DortanexPhotoProUtility.garbageCollect();
                    Thread.Sleep(500);
                }
                finally
                {
                    // Disposes the decoded img and closes the stream after every attempt.
                    if (img != null)
                    {
                        img.Dispose();
                    }

                    if (stream != null)
                    {
                        stream.Close();
                        stream = null;
                    }
                    buf = null;
                    tmpBuf = null;
                }
            }
            // Forces a collection after the loop; rtn may be OK even when image is null.
            DortanexPhotoProUtility.garbageCollect();
            return rtn;
        }

        //Jpeg/imageファイルにあるメイン画像を取得
        public EmReturn extractMainImage(ImageFileInfo fileInfo, String outputFilePath)
        {
            // Copies the raw payload bytes of one image entry to outputFilePath without decoding
            // them. The entry index comes from findFirstIMA2 and is passed to getImageEntry as its
            // ordinal; with -1 the method returns OK and writes nothing. If that ordinal is
            // absent, the entry is chosen in the middle element as in the image readers.
            EmReturn rtn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            rtn = fileRead.openRead(fileInfo.FileName);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            UInt32 imageOffset = 0;
            UInt32 imageLength = 0;

            DirectorySectionEntry entry = null;

            // findFirstIMA2 searches the directory already held in fileInfo, not a freshly parsed
            // one.
            int entryIndex = fileInfo.Directory.findFirstIMA2();

            if (entryIndex == -1)
            {
                return EmReturn.OK;
            }

            EmColor color = EmColor.NON;

            if (EmColor.NON == color)
            {
                // The color only matters for the middle-element fallback below.
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            // entryIndex is used as getImageEntry's 1-based ordinal over IMA2 and IMAG entries.
            entry = getImageEntry(fileInfo.Directory, entryIndex);

            UInt32 tmpOffset = 0;

            if (entry == null)
            {
                DirectorySection directory = new DirectorySection();
                directory = fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].Directory;
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            entry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            entry = getImageEntry(directory, 3);
                        }
                        else
                        {
                            entry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        entry = getImageEntry(directory, 1);
                        break;
                }
                // Made absolute with the middle element's HeadOffset.
                tmpOffset = entry.Offset + fileInfo.x3fDataList[fileInfo.x3fDataList.Count() / 2].HeadOffset;
            }
            else {
                tmpOffset = entry.Offset;
            }

            imageOffset = tmpOffset + 28;
            // The copied length drops the 28 header bytes when the entry is longer than that:
            // Length 5028 writes 5000 bytes from Offset + 28. Entries of 28 bytes or less keep
            // their full length.
            if (28 < entry.Length)
            {
                imageLength = (entry.Length - 28);
            }
            else
            {
                imageLength = entry.Length;
            }

            // Buffer sized from the length computed above.
            Byte[] imageBuf = new Byte[imageLength];

            // On a failed read the method returns before any output is created.
            rtn = fileRead.readBytes(imageOffset, ref imageBuf);

            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            // The source is closed only after a successful read; the output file is then written
            // in one call.
            fileRead.close();

            FileIOReadWrite outputFile = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openWrite");
            rtn = outputFile.openWrite(outputFilePath);
            // Writes the whole buffer and closes the output; the returned code comes from the
            // write.
            rtn = outputFile.writeBytes(imageBuf);
            outputFile.close();
            DortanexPhotoProUtility.Log("after close");

            return rtn;
        }

        /// <summary>
        /// Computes the span of the first IMA2/IMAG entry's data that ends just before the CAMF
        /// entry. It reads a 16-bit length 32 bytes into that entry and starts after it; the end is
        /// one byte before CAMF's offset. Example: an entry at 0x100, a stored length of 0x40 and
        /// CAMF at 0x1000 give start 0x160 and length 0xFFF - 0x160 = 0xE9F.
        /// </summary>
        private EmReturn getImage1OffsetLength(FileIOReadWrite fileRead, DirectorySection directory,
          ref UInt32 startOffset, ref UInt32 length)
        {
            EmReturn rtn = EmReturn.OK;
            UInt32 offset = 0;

            // Only the first matching entry counts; with none, offset stays 0 and the length is
            // read from file position 0.
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    offset = entry.Offset + 32;
                    break;
                }
            }

            UInt16 Ext_Data_len = 0;

            rtn = fileRead.readValue(offset, ref Ext_Data_len);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            // startOffset counts from offset, the position of the 16-bit length itself, not from
            // the byte after it.
            startOffset = offset + Ext_Data_len;

            UInt32 camfoffset = 0;

            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "CAMF")
                {
                    camfoffset = entry.Offset;
                    break;
                }
            }

            // With no CAMF entry, camfoffset stays 0, and in an unchecked context 0 - 1 wraps to
            // UInt32.MaxValue. The subtraction below wraps the same way when startOffset lies past
            // end.
            UInt32 end = camfoffset - 1;

            length = end - startOffset;

            return rtn;
        }


        /// <summary>
        /// Gives the payload span of the third IMA2/IMAG entry: the start is 28 bytes in, and the
        /// length is reduced by those 28 bytes. With fewer than three entries the ref values stay
        /// as passed; OK is returned either way.
        /// </summary>
        private EmReturn getImage3OffsetLength(FileIOReadWrite fileRead, DirectorySection directory,
          ref UInt32 startOffset, ref UInt32 length)
        {
            int seq = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (2 == seq)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length - 28;
                        break;
                    }
                    seq++;
                }
            }

            return EmReturn.OK;
        }


        /// <summary>
        /// Counts only entries typed IMA2, not IMAG, and takes the fourth. The length is the
        /// entry's full Length, not reduced by the 28-byte header. The refs are left unchanged and
        /// OK is returned when there is no fourth.
        /// </summary>
        private EmReturn getImage4OffsetLength(FileIOReadWrite fileRead, DirectorySection directory,
          ref UInt32 startOffset, ref UInt32 length)
        {
            int seq = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2")
                {
                    if (3 == seq)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length;
                        break;
                    }
                    seq++;
                }
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// Returns the seqNo-th entry, counted from 1, among IMA2 and IMAG entries in directory
        /// order; other types are skipped. Entries [IMA2, CAMF, IMAG] with seqNo 2 give the IMAG
        /// entry. A seqNo of 0 or less, or beyond the count, gives null, which callers test to
        /// trigger their fallbacks.
        /// </summary>
        private DirectorySectionEntry getImageEntry(DirectorySection directory, int seqNo)
        {
            int seq = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if ((seqNo - 1) == seq)
                    {
                        return entry;
                    }
                    seq++;
                }
            }

            return null;
        }

        //センサー色取得
        private EmColor getColor(FileIOReadWrite fileRead, UInt32 version)
        {
            // Moves the reader to 0x24 and reads a 32-bit word from there. Bit 0x2 set means
            // MONOCHROME and anything else COLOR, so NON is never returned. The file position is
            // left after that word, and the callers give explicit offsets to their later reads. If
            // the read fails, capund stays 0 and the result is COLOR.
            fileRead.seek(0x24);

            UInt32 capund = 0;

            fileRead.readValue(ref capund);

            UInt32 mask = 0x2;
            if ((capund & mask) != 0)
            {
                return EmColor.MONOCHROME;
            }

            return EmColor.COLOR;
        }
    }
}
