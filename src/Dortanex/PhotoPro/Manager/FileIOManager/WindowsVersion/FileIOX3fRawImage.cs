/*
 * Reads the image section of an X3F raw file, plus the lens and CAMF data blocks that belong with
 * it, into a caller-supplied RawImageInfo. readX3fRawImage selects an IMAG/IMA2 entry from the
 * directory already parsed into ImageFileInfo and reads that section's header to learn the data
 * format. Formats 30, 6 and 31–42 go to native Huffman decoders reached through the UnManagedDll
 * handle, with surfHuffman as the compressed input area and rawImage as the output. Any other
 * format is copied into rawImage as it is. After the reader is closed, getLensData decodes a
 * per-lens .lpi file and getCamFileData reopens the file and picks one of three CAMF readers by
 * the section's type field. fileInfo must already hold the directory, byte order and head offset,
 * and the caller must size rawImage and surfHuffman.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Diagnostics;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no per-file state apart from the shared READ_RAW_SIZE. Each method opens its own
    /// FileIOReadWrite or receives one. Results go only into the RawImageInfo, the ImageFileInfo
    /// and the ref arguments the caller passes in.
    /// </summary>
    public class FileIOX3fRawImage
    {
        /// <summary>
        /// Chunk size in bytes for the copy loops in huffman30 and huffman31. It is public and
        /// static but not readonly, so changing it affects every caller. For example, a
        /// 200,000-byte block is copied as 84,000 + 84,000 + 32,000 bytes.
        /// </summary>
        public static int READ_RAW_SIZE = 84000;
        //---------------------------------------------------------------
        public EmReturn readX3fRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            // On the success path iRet ends up holding getCamFileData's status, because the value
            // returned by getLensData is overwritten before it is checked. A missing or
            // undecodable lens file therefore never fails this call.
            EmReturn iRet = EmReturn.OK;
            
            // open X3F file
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // Nothing is open yet when this fails, so this is the one early return that has no
            // close() before it.
            iRet = fileRead.openRead(fileInfo.FileName);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }        

            //--------
            // DIRECTORY HEADER

            // get offset to rawData
            uint offset = 0;         
            uint size = 0;
            // Must be set before any multi-byte read. The image header fields and every later
            // readValue on this reader are interpreted with this order.
            fileRead.byteOrder = fileInfo.x3fByteOrder;
            // offset is the chosen entry's stored Offset, used below without adding
            // fileInfo.HeadOffset. size is that entry's Length in bytes.
            iRet = getRawOffset(fileRead, fileInfo, ref offset, ref size);//SENSOR_DATの開始位置を取得
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            // get image data header
            iRet = getIma2Header(fileRead, offset, rawImageInfo);
            // After a successful header read the reader sits just past the header fields.
            // huffman30, huffman31 and the default branch all start reading their data from
            // exactly there, with no seek in between.
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            //--------
            // IMAGE
            switch (rawImageInfo.dataFormat)
            {
                // huffman compression 14bit
                case 30:
                        // Copies rowSize compressed bytes into surfHuffman and decodes them
                        // natively into rawImage. iUnCompSize becomes rows × columns × 3 channels
                        // × 2 or 4 bytes, depending on the camera model string.
                        iRet = huffman30(hdlDortanexHuffmanDll,fileInfo, fileRead, offset, rawImageInfo, surfHuffman, ref iUnCompSize);
                        if (iRet != EmReturn.OK)
                        {
                            // failed
                            fileRead.close();
                            return iRet;
                        }
                    break;

                // huffman compression 12bit
                case 6:
                        // size − 28 removes, from the entry length, the 28 bytes that
                        // getIma2Header reads: a 4-byte ID plus six uint fields.
                        // getHuffman06Header still derives its own block sizes from the largest
                        // directory entry.
                        iRet = huffman06(hdlDortanexHuffmanDll,fileInfo, fileRead, offset, size-28, rawImageInfo, surfHuffman, ref iUnCompSize);
                        if (iRet != EmReturn.OK)
                        {
                            // failed
                            fileRead.close();
                            return iRet;
                        }
                    break;

                // huffman compression 12bit
                case 31:
                // Formats 31, 32 and 35 to 42 share one native decoder. Formats 33 and 34 are not
                // listed, so they fall through to the uncompressed default branch.
                case 32:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                        iRet = huffman31(hdlDortanexHuffmanDll,fileInfo, fileRead, offset, rawImageInfo, surfHuffman, ref iUnCompSize);
                        if (iRet != EmReturn.OK)
                        {
                            // failed
                            fileRead.close();
                            return iRet;
                        }

                    // For formats 31–42 the output size is recomputed from the picture quality
                    // tag. If the tag cannot be read, the value huffman31 already set (rows ×
                    // columns × 12) is kept.
                    string sQuality = null;
                    EmReturn iRet3 = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref sQuality);
                    if (iRet3 == EmReturn.OK)
                    {
                        // "HI" counts one full-size 4-byte plane plus two quarter-size planes. For
                        // 4000 rows × 6000 columns: 96,000,000 + 24,000,000 + 24,000,000 =
                        // 144,000,000 bytes.
                        if (sQuality == "HI")
                        {
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4
                                 + (int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4;
                        }
                        else
                        {
                            // Any other quality string counts three full-size 4-byte planes. For
                            // 4000 × 6000 that is 3 × 96,000,000 = 288,000,000 bytes, the same
                            // figure huffman31 computes.
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4;
                        }
                    }


                    break;

                // uncompressed
                default:
                    // rowSize is used here as the byte length of the whole data block, as it is in
                    // the chunked copy loops. The entire block is therefore read in a single
                    // array.
                    byte[] buf = new byte[rawImageInfo.rowSize];
                        iRet = getRawData(fileRead, rawImageInfo, ref buf);
                        if (iRet != EmReturn.OK)
                        {
                            // failed
                            fileRead.close();
                            return iRet;
                        }

                        // rawImage must point to at least rowSize bytes of caller-owned memory.
                        // The copy writes the full buffer length with no bound check against the
                        // destination.
                        Marshal.Copy(buf, 0, rawImageInfo.rawImage, buf.Length);
                        buf = null;
                    break;
            }

            //--------
            // CLOSE
            fileRead.close();

            //--------
            // LensData
            iRet = getLensData(hdlDortanexHuffmanDll,fileInfo, lensFilePath, rawImageInfo);

            //--------
            // CAMF
            iRet = getCamFileData(hdlDortanexHuffmanDll,fileInfo, rawImageInfo);

            // save
            fileInfo.DataFormat = rawImageInfo.dataFormat;

            // success
            return iRet;
        }


        /// <summary>
        /// Opens the file only long enough to read the data format field from the image section
        /// header, then stores it in fileInfo.DataFormat. No pixel, lens or CAMF data is read, and
        /// nothing is allocated for image data.
        /// </summary>
        public EmReturn readX3fRawImageDataformat(ImageFileInfo fileInfo)
        {
            EmReturn iRet = EmReturn.OK;
            
            //--------
            // OPEN X3F file
            FileIOReadWrite fileRead = new FileIOReadWrite();
            iRet = fileRead.openRead(fileInfo.FileName);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }        

            //--------
            // DIRECTORY HEADER

            // get offset to rawData
            uint offset = 0;         
            uint size = 0;
            fileRead.byteOrder = fileInfo.x3fByteOrder;
            iRet = getRawOffset(fileRead, fileInfo, ref offset, ref size);//SENSOR_DATの開始位置を取得
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            // get image data header
            uint dataformat = 0;
            // Unlike readX3fRawImage, this path shifts the directory offset by fileInfo.HeadOffset
            // before reading the header.
            iRet = getIma2HeaderDataFormat(fileRead, offset + fileInfo.HeadOffset, ref dataformat);
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            //--------
            // CLOSE
            fileRead.close();

            // save
            fileInfo.DataFormat = dataformat;

            // success
            return iRet;
        }

        /// <summary>
        /// Follows the same flow as the first overload. The extra offset argument is added to the
        /// directory offset only when the image header is read. The decoders receive the unshifted
        /// ima2Offset, and the CAMF and lens steps are unaffected.
        /// </summary>
        public EmReturn readX3fRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize, uint offset)
        {
            // As in the first overload, the value finally returned is getCamFileData's status, so
            // the decoding and lens steps do not decide the result once the header has been read.
            EmReturn iRet = EmReturn.OK;

            // open X3F file
            FileIOReadWrite fileRead = new FileIOReadWrite();
            iRet = fileRead.openRead(fileInfo.FileName);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            //--------
            // DIRECTORY HEADER

            // get offset to rawData
            uint ima2Offset, size;
            ima2Offset = size = 0;
            fileRead.byteOrder = fileInfo.x3fByteOrder;
            iRet = getRawOffset(fileRead, fileInfo, ref ima2Offset, ref size);
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            // get image data header
            iRet = getIma2Header(fileRead, ima2Offset + offset, rawImageInfo);
            if (iRet != EmReturn.OK)
            {
                // failed
                fileRead.close();
                return iRet;
            }

            //--------
            // IMAGE
            switch (rawImageInfo.dataFormat)
            {
                // huffman compression 14bit
                case 30:
                    huffman30(hdlDortanexHuffmanDll,fileInfo, fileRead, ima2Offset, rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;

                // huffman compression 12bit
                case 6:
                    huffman06(hdlDortanexHuffmanDll, fileInfo, fileRead, ima2Offset, size - 28, rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;

                // huffman compression 12bit
                case 31:
                case 32:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                    huffman31(hdlDortanexHuffmanDll, fileInfo, fileRead, ima2Offset, rawImageInfo, surfHuffman, ref iUnCompSize);

                    string sQuality = null;
                    EmReturn iRet3 = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref sQuality);
                    if (iRet3 == EmReturn.OK)
                    {
                        if (sQuality == "HI")
                        {
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4
                                 + (int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4;
                        }
                        else
                        {
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4
                                 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4;
                        }
                    }

                    break;

                // uncompressed
                default:
                    byte[] buf = new byte[rawImageInfo.rowSize];
                    iRet = getRawData(fileRead, rawImageInfo, ref buf);
                    if (iRet != EmReturn.OK)
                    {
                        // failed
                        fileRead.close();
                        return iRet;
                    }

                    Marshal.Copy(buf, 0, rawImageInfo.rawImage, buf.Length);
                    buf = null;
                    break;
            }

            //--------
            // CLOSE
            fileRead.close();

            //--------
            // LensData
            iRet = getLensData(hdlDortanexHuffmanDll,fileInfo, lensFilePath, rawImageInfo);

            //--------
            // CAMF
            iRet = getCamFileData(hdlDortanexHuffmanDll, fileInfo, rawImageInfo);

            // save
            fileInfo.DataFormat = rawImageInfo.dataFormat;

            // success
            return iRet;
        }

        /// <summary>
        /// Chooses which directory entry holds the image. The first "IMAG" entry wins at once.
        /// Otherwise the second "IMA2" entry met during the scan is taken, and the first IMA2 is
        /// passed over. When neither rule matches, the result is NOT_IMAGE and offset and size are
        /// left untouched.
        /// </summary>
        private EmReturn getRawOffset(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint offset, ref uint size)
        {
            EmReturn iRet = EmReturn.OK;
            DirectorySectionEntry entryInfo = null;
            bool isValidEntry = false;

            // search image entry
            bool bIMA2exist = false;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entryInfo = fileInfo.Directory.entry[i];

                //------------
                if (entryInfo.Type == "IMAG")
                {
                    isValidEntry = true;
                    break;
                }

                if (entryInfo.Type == "IMA2" || entryInfo.Type == "IMAG")
                {
                    // The first IMA2 only raises the flag; the next IMA2 is selected. For example,
                    // entries PROP, IMA2, IMA2, CAMF select index 2. A directory with one IMA2 and
                    // no IMAG returns NOT_IMAGE.
                    if (bIMA2exist) {
                        isValidEntry = true;
                        break;
                    }
                    bIMA2exist = true;
                }
                //------------
            }

            // This flag is needed because, when the loop runs out without a match, entryInfo still
            // refers to the last entry scanned.
            if (!isValidEntry)
            {
                // failed
                return EmReturn.NOT_IMAGE;
            }

            // get offset
            offset = entryInfo.Offset;
            size = entryInfo.Length;

            return iRet;
        }

        /// <summary>
        /// Reads the first four header fields at an absolute offset, only to reach the data format.
        /// The third uint here sits in the slot that getIma2Header stores as typeImageData. The
        /// fourth is the same dataFormat that getIma2Header reports.
        /// </summary>
        private EmReturn getIma2HeaderDataFormat(FileIOReadWrite fileRead, uint offset, ref uint dataFormat)
        {
            EmReturn iRet = EmReturn.OK;
            string sectionId = null;
            uint imageFormatVersion = 0;
            uint dataFormatVersion =0;

            byte[] idbuf = new byte[4];
            // The offset overload of readBytes positions the reader. The three readValue calls
            // that follow continue sequentially from there.
            iRet = fileRead.readBytes(offset, ref idbuf);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get section id
            sectionId = System.Text.Encoding.ASCII.GetString(idbuf);


            // get image format version
            iRet = fileRead.readValue(ref imageFormatVersion);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get version of data format
            iRet = fileRead.readValue(ref dataFormatVersion);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get data format
            iRet = fileRead.readValue(ref dataFormat);

            return iRet;
        }

        /// <summary>
        /// Reads the image section header at an absolute offset: a 4-byte ASCII ID, then six uints
        /// in the order format version, image data type, data format, columns, rows and row size.
        /// rawImageInfo is written only after every read has succeeded, so a failed read leaves its
        /// earlier values in place.
        /// </summary>
        private EmReturn getIma2Header(FileIOReadWrite fileRead, uint offset, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;
            string sectionId = null;
            uint imageFormatVersion = 0, typeImageData = 0, dataFormat = 0,
                imageColumns = 0, imageRows = 0, rowSize = 0;

            byte[] idbuf = new byte[4];
            iRet = fileRead.readBytes(offset, ref idbuf);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get section id
            sectionId = System.Text.Encoding.ASCII.GetString(idbuf);


            // get image format version
            iRet = fileRead.readValue(ref imageFormatVersion);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get data type of image data(2D)
            iRet = fileRead.readValue(ref typeImageData);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get type of compression
            iRet = fileRead.readValue(ref dataFormat);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get image size
            iRet = fileRead.readValue(ref imageColumns);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }
            iRet = fileRead.readValue(ref imageRows);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            // get row size
            iRet = fileRead.readValue(ref rowSize);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }


            // set to imageInfo
            rawImageInfo.setionId = sectionId;
            rawImageInfo.imageFormatVersion = imageFormatVersion;
            rawImageInfo.typeImageData = typeImageData;
            rawImageInfo.dataFormat = dataFormat;
            rawImageInfo.imageColumns = imageColumns;
            rawImageInfo.imageRows = imageRows;
            // Callers treat rowSize as the byte length of the whole data block that follows this
            // header. The chunked loops and the uncompressed branch each read exactly rowSize
            // bytes from here.
            rawImageInfo.rowSize = rowSize;
            return iRet;
        }

        /// <summary>
        /// Reads the format-30 compression header and copies the compressed block into surfHuffman
        /// in chunks. It then chooses 16-bit or float output by camera model, sets iUnCompSize, and
        /// runs the native decoder, which writes into rawImageInfo.rawImage.
        /// </summary>
        private EmReturn huffman30(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, uint ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn iRet = EmReturn.OK;

            // getHuffman30Header reads exactly as many values as each array holds, so these
            // lengths define the header layout. That is 4 ushort initial values, 14 ushort table
            // entries and 3 int lengths: 8 + 28 + 12 = 48 bytes.
            Int16[] imgIniValRGB = Enumerable.Repeat<Int16>(0, 4).ToArray();
            Int16[] huffTblCod = Enumerable.Repeat<Int16>(0, 14).ToArray();
            Int16[] huffTblLen = Enumerable.Repeat<Int16>(0, 14).ToArray();
            Int32[] pressDataLenRGB = Enumerable.Repeat<Int32>(0, 3).ToArray();

            // get compressed data header
            iRet = getHuffman30Header(fileRead, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB);

            DortanexPhotoProUtility.garbageCollect();

            byte[] buf = new byte[READ_RAW_SIZE];
            // Example: rowSize 200,000. Pass 1 copies 84,000 bytes to offset 0. Pass 2 copies
            // 84,000 bytes to 84,000, which leaves 32,000, so the same pass also copies the tail
            // to 168,000. A block of at most 84,000 bytes goes through the tail branch alone, and
            // a rowSize of 0 copies nothing.
            int iSizeLeft = (int)rawImageInfo.rowSize;
            int iLoopCnt = 0;
            while (iSizeLeft > 0)
            {
                if (iSizeLeft > READ_RAW_SIZE)
                {
                    iRet = getRawData(fileRead, rawImageInfo, ref buf);

                    if (iRet != EmReturn.OK)
                    {
                        buf = null;
                        return iRet;
                    }

                    // iLoopCnt × READ_RAW_SIZE is the right destination because full chunks are
                    // taken only while more than one chunk remains. Every earlier pass has
                    // therefore copied exactly READ_RAW_SIZE bytes.
                    Marshal.Copy(buf, 0, (IntPtr)(surfHuffman + iLoopCnt * READ_RAW_SIZE), READ_RAW_SIZE);

                    iSizeLeft -= READ_RAW_SIZE;
                }

                if (iSizeLeft <= READ_RAW_SIZE)
                {
                    // The tail is read into an array of exactly iSizeLeft bytes so that getRawData
                    // stops at the block end. Its destination, rowSize − iSizeLeft, is the number
                    // of bytes already copied.
                    byte[] buf2 = new byte[iSizeLeft];
                    iRet = getRawData(fileRead, rawImageInfo, ref buf2);

                    if (iRet != EmReturn.OK)
                    {
                        buf = null;
                        return iRet;
                    }

                    Marshal.Copy(buf2, 0, (IntPtr)(surfHuffman + (int)((long)rawImageInfo.rowSize - iSizeLeft)), iSizeLeft);
                    iSizeLeft -= iSizeLeft;
                }

                iLoopCnt++;
            }
            
            buf = null;

            DortanexPhotoProUtility.garbageCollect();

            // compress
            string sCammodel = "";
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref sCammodel);
            // Falls back to scanning the property list for "CAMMODEL" only when the tag lookup
            // leaves the string null. An empty string from the initializer does not trigger the
            // scan.
            if (sCammodel == null)
            {
                foreach (PropertySectionEntry e in fileInfo.Property.entry)
                {
                    if (e.propName.Equals("CAMMODEL"))
                    {
                        sCammodel = e.propValue;
                        break;
                    }
                }
            }
            int iUnCompressedSize = 0;
            bool isDecodeFloat32 = false;
            // Only the listed model strings get 16-bit integer output. Every other value,
            // including an empty string, takes the 32-bit float path and sets isDecodeFloat32.
            if (sCammodel.Equals("DORTANEX SD9") || sCammodel.Equals("DORTANEX SD10") ||
                sCammodel.Equals("DORTANEX SD14") || sCammodel.Equals("DORTANEX DP1") ||
                sCammodel.Equals("DORTANEX DP1S") || sCammodel.Equals("DORTANEX DP2") ||
                sCammodel.Equals("DORTANEX DP2S") || sCammodel.Equals("DORTANEX SD15") ||
                sCammodel.Equals("DORTANEX DP1X") || sCammodel.Equals("DORTANEX DP2X"))
            {
                // Bytes per decoded row: columns × 2-byte samples × 3 channels. For example, 2640
                // columns give 15,840 bytes, against 31,680 on the float path.
                iUnCompressedSize = (int)(rawImageInfo.imageColumns * 2 * 3);   // sizeof(ushort)
            }
            else
            {
                iUnCompressedSize = (int)(rawImageInfo.imageColumns * 4 * 3);   // sizeof(float)
                isDecodeFloat32 = true;
            }

            // Total decoded bytes. For example, 15,840 bytes per row × 1760 rows = 27,878,400. The
            // int casts cap this at int range.
            iUnCompSize = (int)((int)iUnCompressedSize * (int)rawImageInfo.imageRows);
            Stopwatch sw = new Stopwatch();
            sw.Start();

            //raw
            ushort iCols = (ushort)rawImageInfo.imageColumns;
            // The native decoder takes ushort dimensions, so any column or row count above 65,535
            // would be cut to its low 16 bits.
            ushort iRows = (ushort)rawImageInfo.imageRows;

            // surfHuffman carries the compressed input and rawImage receives the decoded output. A
            // nonzero native status surfaces as an ArgumentException, not as an EmReturn, so
            // readX3fRawImage callers see it as an exception.
            HuffmanDecode30DllCall(hdlDortanexHuffmanDll,
                                    rawImageInfo.rawImage,
                                    iCols,
                                    iRows,
                                    huffTblCod,
                                    huffTblLen,
                                    imgIniValRGB,
                                    pressDataLenRGB,
                                    surfHuffman,
                                    isDecodeFloat32);

            sw.Stop();
            DortanexPhotoProUtility.Log(sw.Elapsed.ToString(), false);

            DortanexPhotoProUtility.garbageCollect();

            return iRet;
        }

        // DLL:rawData to decode
        private static void HuffmanDecode30DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf, ushort iWidth, ushort iHeight, Int16[] pICode, Int16[] pILength, Int16[] pDefInit, Int32[] pDataLenRGB, IntPtr surfHuffman, bool isDecodeFloat32)
        {
            // The native entry point takes raw pointers, so each managed table is copied into its
            // own CoTaskMem block before the call.
            IntPtr pInputDataBufPtr = IntPtr.Zero;
            IntPtr pICodePtr = IntPtr.Zero;
            IntPtr pILengthPtr = IntPtr.Zero;
            IntPtr pDefInitPtr = IntPtr.Zero;
            IntPtr pDataLenRGBPtr = IntPtr.Zero;
            int irtn = 0;
            try
            {
                // Huffman compress info.
                pDataLenRGBPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length));
                pICodePtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Int16)) * pICode.Length));
                pILengthPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Int16)) * pILength.Length));
                pDefInitPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Int16)) * pDefInit.Length));

                Marshal.Copy(pICode, 0, pICodePtr, pICode.Length);
                Marshal.Copy(pILength, 0, pILengthPtr, pILength.Length);
                Marshal.Copy(pDefInit, 0, pDefInitPtr, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLenRGBPtr, pDataLenRGB.Length);

                // Argument order matters here: compressed input first, output second, then width,
                // height, the lengths, codes, code lengths and initial values, with the float flag
                // last.
                irtn = DynamicProgramLoadHuffmanDecode30.dllExecuteHuffmanDecode30(hdlDortanexHuffmanDll,
                                                                                   surfHuffman,                     // compressed Input
                                                                                   pResBuf,     // Uncompressed output
                                                                                   iWidth,
                                                                                   iHeight,
                                                                                   pDataLenRGBPtr,
                                                                                   pICodePtr,
                                                                                   pILengthPtr,
                                                                                   pDefInitPtr,
                                                                                   isDecodeFloat32);
            }
            catch (SystemException ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                throw;// Caller will be using this error msg to report caller.
            }
            if (irtn != 0)
            {
                throw new System.ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }

            if (pICodePtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pICodePtr);
            }

            if (pILengthPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pILengthPtr);
            }

            if (pDefInitPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pDefInitPtr);
            }

            if (pDataLenRGBPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pDataLenRGBPtr);
            }

            DortanexPhotoProUtility.garbageCollect();
        }

        /// <summary>
        /// Reads the format-30 header from the current position. It takes 4 initial values, then 14
        /// packed table entries each split into a 12-bit code and a 4-bit length, then 3 int
        /// compressed lengths. The arrays are filled in place, so they must be pre-sized by the
        /// caller.
        /// </summary>
        private EmReturn getHuffman30Header(FileIOReadWrite fileRead, Int16[] imgIniValRGB, Int16[] huffTblCod, Int16[] huffTblLen, Int32[] pressDataLenRGB)
        {
            EmReturn iRet = EmReturn.OK;

            // initial value of color
            UInt16 tmp = 0;
            for (int i = 0; i < imgIniValRGB.Length; ++i)
            {
                iRet = fileRead.readValue(ref tmp);
                // Only the low 10 bits are kept, so each initial value is 0–1023. For example, a
                // stored 0x0C05 becomes 0x0005.
                imgIniValRGB[i] = (Int16)(tmp & 0x03FF);
            }
            
            // huffman value and length
            tmp = 0;
            for (int i = 0; i < huffTblCod.Length; ++i)
            {
                iRet = fileRead.readValue(ref tmp);
                // Upper 12 bits give the code and the low 4 bits give its length. For example,
                // 0x01A3 splits into code 0x1A and length 3.
                huffTblCod[i] = (Int16)(tmp >> 4);
                huffTblLen[i] = (Int16)(tmp & 0x000F);
            }

            //compress data size value
            for (int i = 0; i < pressDataLenRGB.Length; ++i)
            {
                iRet = fileRead.readValue(ref pressDataLenRGB[i]);
            }

            return iRet;
        }

        /// <summary>
        /// Loads the format-6 tables, row pointers and compressed bytes through getHuffman06Header,
        /// sets iUnCompSize for 16-bit output, and passes everything to the native decoder.
        /// ima2Offset and uiDataSize do not take part in the computation.
        /// </summary>
        private EmReturn huffman06(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, uint ima2Offset, uint uiDataSize, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn iRet = EmReturn.OK;

            byte[] rawData = null;
            uint iCols = 0;
            uint iRows = 0;
            // These defaults are overwritten by getHuffman06Header, which fixes 10 Huffman bits
            // (1024 codewords) and turns LUT mode on.
            uint uiHuffmanBits = 10;
            int[] pCodewordTable = null;
            int[] pRowPtrTable = null;
            short[] pDPCMTable = null;
            bool bLutMode = true;

            uint uiSizeDPCM = 0;
            short[] pLineDPCM = null;
            byte[] pLineHuff = null;
            uint uiCodewords = 0;

            iRet = getHuffman06Header(fileInfo, fileRead, rawImageInfo, ref rawData, ref iCols, ref iRows, ref uiHuffmanBits, ref pCodewordTable, ref pRowPtrTable, ref pDPCMTable, ref bLutMode, ref uiSizeDPCM, ref pLineDPCM, ref pLineHuff, ref uiCodewords);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // compress
            int iUnCompressedSize = 0;
            // Format 6 always decodes to 16-bit samples: columns × 2 bytes × 3 channels per row.
            // For example, 2268 columns × 1512 rows give 13,608 × 1512 = 20,575,296 bytes.
            iUnCompressedSize = (int)(rawImageInfo.imageColumns * 2 * 3);   // sizeof(ushort)
            iUnCompSize = (int)((int)iUnCompressedSize * (int)rawImageInfo.imageRows);

            // Here the compressed block is a managed array that the wrapper copies into
            // surfHuffman, whereas formats 30 and 31 fill surfHuffman beforehand.
            HuffmanDecode06DllCall(hdlDortanexHuffmanDll,
                                                                                rawData,
                                                                                iCols,
                                                                                iRows,
                                                                                uiHuffmanBits,
                                                                                pCodewordTable,
                                                                                pRowPtrTable,
                                                                                pDPCMTable,
                                                                                bLutMode,
                                                                                pLineDPCM,
                                                                                pLineHuff,
                                                                                uiSizeDPCM,
                                                                                (uint)uiCodewords,
                                                                                rawImageInfo.rawImage,
                                                                                surfHuffman);

            DortanexPhotoProUtility.garbageCollect();

            return iRet;
        }

        /// <summary>
        /// Marshals the format-6 tables into CoTaskMem, copies rawData into surfHuffman, and calls
        /// the native decoder with resData as output. All five blocks are released in finally, and
        /// only after that is a nonzero status raised as an ArgumentException.
        /// </summary>
        private static void HuffmanDecode06DllCall(UnManagedDll hdlDortanexHuffmanDll, byte[] rawData, uint iCols, uint iRows, uint uiHuffmanBits, int[] pCodewordTable,
                                                            int[] pRowPtrTable, short[] pDPCMTable, bool bLutMode, short[] pLineDPCM, byte[] pLineHuff, uint uiSizeDPCM, uint uiCodewords, IntPtr resData, IntPtr surfHuffman)
        {
            // 14bitのRAWデータ生データを、DLLでデコードして、ByteデータをWork用広域メモリに届ける
            IntPtr pCodewordTablePtr = IntPtr.Zero;
            IntPtr pRowPtrTablePtr = IntPtr.Zero;
            IntPtr pDPCMTablePtr = IntPtr.Zero;
            IntPtr pLineDPCMPtr = IntPtr.Zero;
            IntPtr pLineHuffPtr = IntPtr.Zero;

            // The native side takes the LUT flag as a uint: 1 for on, 0 for off.
            uint iLutMode = 1;
            if (bLutMode == false)
            {
                iLutMode = 0;
            }

            int irtn = 0;
            try
            {
                //dll(1/3)
                pCodewordTablePtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt32)) * pCodewordTable.Length));
                pRowPtrTablePtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt32)) * pRowPtrTable.Length));
                pDPCMTablePtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * pDPCMTable.Length));
                pLineDPCMPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * pLineDPCM.Length));
                // Marshal.SizeOf(typeof(char)) is 1, because char marshals as a one-byte ANSI
                // character. This allocation is therefore pLineHuff.Length bytes.
                pLineHuffPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Char)) * pLineHuff.Length));

                //dll(2/3)
                Marshal.Copy(rawData, 0, surfHuffman, rawData.Length);
                Marshal.Copy(pCodewordTable, 0, pCodewordTablePtr, pCodewordTable.Length);
                Marshal.Copy(pRowPtrTable, 0, pRowPtrTablePtr, pRowPtrTable.Length);
                Marshal.Copy(pDPCMTable, 0, pDPCMTablePtr, pDPCMTable.Length);
                Marshal.Copy(pLineDPCM, 0, pLineDPCMPtr, pLineDPCM.Length);
                Marshal.Copy(pLineHuff, 0, pLineHuffPtr, pLineHuff.Length);

                //dll(3/3)
                irtn = DynamicProgramLoadHuffmanDecode06.dllExecuteHuffmanDecode06(hdlDortanexHuffmanDll,
                                                                            surfHuffman,
                                                                            iCols,
                                                                            iRows,
                                                                            uiHuffmanBits,
                                                                            pCodewordTablePtr,
                                                                            pRowPtrTablePtr,
                                                                            pDPCMTablePtr,
                                                                            iLutMode,
                                                                            pLineDPCMPtr,
                                                                            pLineHuffPtr,
                                                                            uiSizeDPCM,
                                                                            uiCodewords,
                                                                            resData);
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pCodewordTablePtr);
                Marshal.FreeCoTaskMem(pRowPtrTablePtr);
                Marshal.FreeCoTaskMem(pDPCMTablePtr);
                Marshal.FreeCoTaskMem(pLineDPCMPtr);
                Marshal.FreeCoTaskMem(pLineHuffPtr);

                DortanexPhotoProUtility.garbageCollect();
            }

            if (irtn != 0)
            {
                throw new System.ArgumentException("DynamicProgramLoadHuffmanDecode06.dllExecuteInitHuffman");
            }
        }

        /// <summary>
        /// Lays out the format-6 body that follows the 28-byte header. In order it holds a
        /// 1024-entry short DPCM table (LUT mode), a 1024-entry int codeword table, the compressed
        /// rows, and a table of one int row pointer per row in the last rows × 4 bytes. It reads
        /// the row table first, then returns to read the rest in file order.
        /// </summary>
        private EmReturn getHuffman06Header(ImageFileInfo fileInfo, FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref byte[] rawData, ref uint iCols, ref uint iRows, ref uint uiHuffmanBits, ref int[] pCodewordTable, ref int[] pRowPtrTable, ref short[] pDPCMTable, ref bool bLutMode, ref uint uiSizeDPCM, ref short[] pLineDPCM, ref byte[] pLineHuff, ref uint uiCodewords)
        {
            EmReturn iRet = EmReturn.OK;

            iCols = rawImageInfo.imageColumns;
            iRows = rawImageInfo.imageRows;
            bLutMode = true;

            uiHuffmanBits = 10;

            // 1 << 10 = 1024 codewords. The codeword table is therefore 4096 bytes and the DPCM
            // table 2048 bytes.
            uiCodewords = (uint)(1 << (int)uiHuffmanBits);

            // The position right after the image header. The DPCM and codeword tables start here,
            // and the row table is located relative to it.
            long presentOffset = fileRead.getPresentPosition();
            //
            // 密度が一番大きいダイレクトエントリを探し出す
            int maxIdxiOfEntryNumber = 0;
            ulong maxlength = 0;
            // The image body is taken from the directory entry with the greatest Length. On a tie
            // the earlier entry wins, because the comparison is strict.
            for (int i = 0; i < fileInfo.Directory.entry.Count; i++)
            {
                if (maxlength < fileInfo.Directory.entry[i].Length)
                {
                    maxlength = fileInfo.Directory.entry[i].Length;
                    maxIdxiOfEntryNumber = i;
                }
            }
            //
            int iComCamfSize;
            DirectorySectionEntry entryInfo = fileInfo.Directory.entry[maxIdxiOfEntryNumber];
            // Subtracting 28 removes the image header already read, leaving the body size.
            uint newCamfSize = entryInfo.Length - 28;
            uint uiRowSize = rawImageInfo.imageRows * 4;
            // Compressed byte count = body − codeword table − row table − DPCM table. For example,
            // a 5,000,028-byte entry with 1512 rows gives 5,000,000 − 4096 − 6048 − 2048 =
            // 4,987,808.
            iComCamfSize = (int)newCamfSize - (int)uiCodewords * 4 - (int)uiRowSize;
            if (bLutMode)
            {
                iComCamfSize -= (int)uiCodewords * 2;
            }
            //
            long camfOffset = presentOffset + newCamfSize - uiRowSize;
            //
            int maxSizeLineIHUFF = 0;
            int iOldByteOffset = 0;

            // The expression is evaluated in long, so a body shorter than the row table gives a
            // negative position, which is rejected here.
            if (camfOffset < 0)
            {
                return EmReturn.FILE_ERROR;
            }
            //
            //
            fileRead.seek(camfOffset);
            //
            pRowPtrTable = new int[rawImageInfo.imageRows + 1];
            // The extra last slot holds the end of the compressed block. The length of the final
            // row then comes out as a difference like every other row.
            pRowPtrTable[rawImageInfo.imageRows] = iComCamfSize;
            for (int i = 0; i < rawImageInfo.imageRows; i++)
            {
                fileRead.readValue(ref pRowPtrTable[i]);

                // Tracks the largest byte distance between consecutive row starts, beginning from
                // 0. For example, pointers 0, 3200, 6500 with end 9800 give gaps 0, 3200, 3300 and
                // 3300, so the maximum is 3300.
                if ((pRowPtrTable[i] - iOldByteOffset) > maxSizeLineIHUFF)
                {
                    maxSizeLineIHUFF = pRowPtrTable[i] - iOldByteOffset;
                }

                iOldByteOffset = pRowPtrTable[i];
            }

            if ((pRowPtrTable[rawImageInfo.imageRows] - iOldByteOffset) > maxSizeLineIHUFF)
            {
                maxSizeLineIHUFF = pRowPtrTable[rawImageInfo.imageRows] - iOldByteOffset;
            }

            // return to pos
            fileRead.seek(presentOffset);
            //
            //
            if (bLutMode)
            {
                // The reader is back at presentOffset, so the tables are read in file order: the
                // DPCM table first (only in LUT mode, which is always on here), then the codeword
                // table.
                pDPCMTable = new short[uiCodewords];
                for (int i = 0; i < uiCodewords; ++i)
                {
                    fileRead.readValue(ref pDPCMTable[i]);
                }

            }
            pCodewordTable = new int[uiCodewords];
            for (int i = 0; i < uiCodewords; ++i)
            {
                fileRead.readValue(ref pCodewordTable[i]);
            }
            // pLineDPCM has room for one row of three channels. pLineHuff has room for the longest
            // row's compressed bytes, as measured from the row table.
            uiSizeDPCM = rawImageInfo.imageColumns * 3;
            pLineDPCM = new short[uiSizeDPCM];
            pLineHuff = new byte[maxSizeLineIHUFF];
            // rawData receives the iComCamfSize bytes that follow the codeword table, which is
            // everything up to the row pointer table.
            rawData = new byte[iComCamfSize];
            fileRead.readBytes(ref rawData);

            return iRet;
        }

        /// <summary>
        /// Fills the whole array from the current position, so the array length is the read size.
        /// Callers size it to rowSize or to one chunk.
        /// </summary>
        private EmReturn getRawData(FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref byte[] rawData)
        {
            EmReturn iRet = EmReturn.OK;
            long presentOffset = fileRead.getPresentPosition();

            // data
            iRet = fileRead.readBytes(ref rawData);

            return iRet;
        }

        /// <summary>
        /// Looks up the lens id (the lens-model property tag first, then the lens id tag). It reads
        /// lensFilePath\&lt;id&gt;.lpi and replaces m_lensInfo with its natively decoded form. A
        /// missing file, or a decode failure, returns NOT_EXIST.
        /// </summary>
        private EmReturn getLensData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;

            string sLensId = null;

            //Searching order
            // 1. Look PROP_LENS_MODEL data
            // 2. If 1 didn't succeeded, look LENSID instead. 
            iRet = fileInfo.getTagValue(EmTagID.TAG_PROP_LENSMODEL, ref sLensId);
            if (iRet != EmReturn.OK)
            {
                // If PROP_LENS_MODEL didn't succeeded, look LENSID instead.
                iRet = fileInfo.getTagValue(EmTagID.TAG_LENSID, ref sLensId);
            }

            // The id is used as it stands for the file name, with an .lpi extension, inside
            // lensFilePath.
            string filePath = lensFilePath + "\\" + sLensId + ".lpi";
            if (!System.IO.File.Exists(filePath))
            {
                // failed
                return EmReturn.NOT_EXIST;
            }
            FileIOReadWrite fileRead = new FileIOReadWrite();
            fileRead.openRead(filePath);
            uint fileSz = fileRead.getFileSize();
            // The lens buffer is resized to the file's byte length, so a single readBytes call
            // reads the whole file.
            rawImageInfo.reSizeLensInfo((int)fileSz);//set size

            // data
            iRet = fileRead.readBytes(ref rawImageInfo.m_lensInfo);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            fileRead.close();

            byte[] pResBuf;
            // Decoded output always goes into a fixed 30,000-byte buffer. On success m_lensInfo
            // becomes that buffer, so its length is 30,000 whatever the decoder actually wrote.
            uint decodedBufSize = 30000;
            pResBuf = new byte[decodedBufSize];
            uint iDataSize = (uint)rawImageInfo.m_lensInfo.Length;
            // compress
            iRet = (EmReturn)HuffmanDecodeLensDllCall(hdlDortanexHuffmanDll,rawImageInfo.m_lensInfo, iDataSize, ref pResBuf);
            //
            if (iRet == EmReturn.OK) {
                rawImageInfo.m_lensInfo = pResBuf;
            } else {
                // On failure m_lensInfo still holds the encoded bytes just read from the .lpi
                // file.
                DortanexPhotoProUtility.Log("LensData was corrupted. Ignore lensData.", false);
                return EmReturn.NOT_EXIST;
            }
            DortanexPhotoProUtility.garbageCollect();

            return iRet;
        }

        /// <summary>
        /// Reopens the file, reads the CAMF section header, and dispatches on its type field. Type
        /// 4 is decoded in managed code, type 5 by the native decoder, and anything else goes to
        /// the XOR-scrambled reader. The result lands in rawImageInfo.camFile.
        /// </summary>
        private EmReturn getCamFileData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;

            // open X3F file
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // The file is opened again because readX3fRawImage closes its own reader before
            // calling here.
            iRet = fileRead.openRead(fileInfo.FileName);
            if (iRet != EmReturn.OK)
            {
                // failed
                return iRet;
            }

            byte[] secId = new byte[4];
            uint secVersion = 0;
            uint secDataType = 0;
            uint secDataSize = 0;
            Int64 camfOffset = 0;
            // If the directory has no CAMF entry, this still returns OK with secDataType left at
            // 0. Control then falls to getCamEncrypted2, which looks CAMF up again in the
            // directory stored at the file end.
            iRet = getCamFileHeader(fileRead, fileInfo, ref secId, ref secVersion, ref secDataType, ref secDataSize, ref camfOffset);
            if (iRet != EmReturn.OK)
            {
                fileRead.close();
                return iRet;
            }

            if (secDataType == 4)
            {
                iRet = getCamHuffman4(fileRead, fileInfo, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return iRet;
            }

            if (secDataType == 5)
            {
                iRet = getCamHuffman5(hdlDortanexHuffmanDll, fileRead, fileInfo, secVersion, secDataType, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return iRet;
            }

            // Every type other than 4 and 5, including 0, takes this path.
            iRet = getCamEncrypted2(fileRead, fileInfo, camfOffset, rawImageInfo);
            fileRead.close();

            return iRet;
        }

        /// <summary>
        /// Uses only the first "CAMF" directory entry and reads 16 bytes at Offset + HeadOffset: a
        /// 4-byte ID, version, type and data size. The reader is left at camfOffset + 16, where the
        /// type-specific head begins.
        /// </summary>
        private EmReturn getCamFileHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref byte[] secId, ref uint secVersion, ref uint secDataType, ref uint secDataSize, ref Int64 camfOffset)
        {
            EmReturn iRet = EmReturn.OK;

            foreach (DirectorySectionEntry e in fileInfo.Directory.entry)
            {
                // found CAMF
                if (e.Type == "CAMF")
                {
                    // to head
                    iRet = fileRead.seek(e.Offset + fileInfo.HeadOffset);
                    if (iRet != EmReturn.OK)
                    {
                        return iRet;
                    }
                    camfOffset = e.Offset + fileInfo.HeadOffset;

                    // Section ID
                    iRet = fileRead.readBytes(ref secId);
                    if (iRet != EmReturn.OK)
                    {
                        return iRet;
                    }

                    // Section version
                    iRet = fileRead.readValue(ref secVersion);
                    if (iRet != EmReturn.OK)
                    {
                        return iRet;
                    }

                    // Section type
                    iRet = fileRead.readValue(ref secDataType);
                    if (iRet != EmReturn.OK)
                    {
                        return iRet;
                    }

                    // Section data size
                    iRet = fileRead.readValue(ref secDataSize);
                    if (iRet != EmReturn.OK)
                    {
                        return iRet;
                    }

                    break;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Decodes a type-4 CAMF block in managed code. It reads the head, decodes each 12-bit
        /// sample from a Huffman-coded prefix plus difference bits against a predictor, and packs
        /// four samples into three ushorts. It then zeroes the tail beyond secDataSize and copies
        /// the words byte by byte into camFile.
        /// </summary>
        private EmReturn getCamHuffman4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, Int64 camfOffset, uint secDataSize, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;
            
            // Initial value of color
            uint defInitRGB = 0;
            uint imgInitRGB = 0;

            // size
            uint cols, rows;
            cols = rows = 0;

            // huffman table
            UInt16[] huffTable = new UInt16[14];

            // compress
            uint compressedSize = 0;

            // Head layout: two ushort initial values, uint columns, uint rows, 14 ushort table
            // entries and a uint compressed size, which is 44 bytes.
            iRet = getComHuffman4Head(fileRead, ref defInitRGB, ref imgInitRGB, ref cols, ref rows, ref huffTable, ref compressedSize);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // Marks the first compressed byte, right after the head. Decoding starts from this
            // position.
            ulong iPresentOffset = (ulong)fileRead.getPresentPosition();
            ulong iFileSizeTemp = fileRead.getFileSize();

            iRet = fileRead.seek(camfOffset + 16);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            
            // get packed data
            uint iDecompSize = cols * rows * 12 / 8 / 2;       // uint to ushort

            // iDecompSize counts ushort words for cols × rows 12-bit samples. For example, cols 4
            // and rows 2 give 96 bits, 12 bytes, 6 words. iSemiRows holds cols and iCols holds
            // rows, so colCount walks along a row and rowCount moves down the rows.
            UInt16 iSemiRows = (UInt16)cols;
            UInt16 iCols     = (UInt16)rows;

            ulong iTotalOffset = 0;

            // The head's first value seeds the predictor for the first two columns of the first
            // two rows.
            UInt16 unCompSumCheckstart = (UInt16)defInitRGB;
            UInt16[] codeTable = new UInt16[13];
            UInt16[] codeList = new UInt16[13];

            // make code table
            for (int i = 0; i < 13; ++i)
            {
                // Only 13 of the 14 entries are used. Each keeps its code length in the low nibble
                // and a left-aligned 12-bit code above it. For example, 0xA003 gives length 3 and
                // code 0xA00, whose top three bits 101 form the prefix.
                UInt16 tmpCode = huffTable[i];
                codeList[i] = (UInt16)(tmpCode & 0x000F);	// code length
                codeTable[i] = (UInt16)((tmpCode & 0xFFF0) >> 4);
            }

            // read compressed data
            byte[] pPresedData = new byte[iSemiRows * 2];
            UInt32 code = 0;
            byte iBit = 0;
            uint iPos = 0;
            UInt64 iFilePos = 0;
            UInt16 iLastVal = 0;
            short[] iLastValList = new short[2];
            short[,] iLastValTable = new short[2, 2];
            // The window holds cols × 2 bytes read from the current row start. Each row is decoded
            // out of it, and it is reloaded from the next row's byte position.
            long nextPresentOffset = (long)iPresentOffset;
            fileRead.seek(nextPresentOffset);
            fileRead.readBytes(ref pPresedData);
            UInt16[] pDecompData = new UInt16[iDecompSize];
            // A new UInt16 array is already zero. Any samples not reached after an early break
            // therefore stay 0.
            for (UInt64 n = 0; n < iDecompSize; ++n)
            {
                pDecompData[n] = 0;
            }

            int iDecompOffset = 0;
            UInt32 colCount = 0, rowCount = 0;
            UInt32 barrelCount = 0;

            // Runs until every column of every row is decoded or a break stops it. iFilePos and
            // iBit together give the bit position inside the window.
            while (colCount < iSemiRows && rowCount < iCols)
            {
                // Loads a 32-bit big-endian window at the current byte, shifted by iBit. Prefix
                // (at most 12 bits) plus difference bits (at most 12) need 24 bits, and at least
                // 25 valid bits remain after a shift of up to 7.
                PackBitStream(pPresedData, iFilePos, iBit, ref code);
                if (!SearchHuffTable(code, codeTable, codeList, ref iPos))
                {
                    // A prefix that matches no entry ends decoding early. The method still returns
                    // OK, with the rest of the output zero and the black tail applied.
                    break;	//huffman value not found;
                }

                // Predictor choice. The first 2 × 2 samples use the head value. Columns 0–1 of
                // later rows use the same column two rows up, from iLastValTable by column and row
                // parity. Every other column uses the sample two columns to the left in the same
                // row, from iLastValList.
                if (colCount < 2 && rowCount < 2)
                {
                    iLastVal = unCompSumCheckstart;
                }
                else if (colCount < 2)
                {
                    iLastVal = (UInt16)iLastValTable[colCount & 1, rowCount & 1];
                }
                else
                {
                    iLastVal = (UInt16)iLastValList[colCount & 1];
                }

                // The matched table index iPos doubles as the number of difference bits. The left
                // shift drops the prefix, and the right shift by 32 − iPos keeps the next iPos
                // bits. For example, length 3 and iPos 4 take bits 4–7 of the window.
                code <<= codeList[iPos];
                code >>= (32 - (int)iPos);
                Int16 diffValue = 0;
                
                if (iPos == 0){
                    diffValue = 0;
                } else {
                    // A leading 1 means a positive difference and a leading 0 a negative one. With
                    // iPos 3, bits 101 give +5 and 010 give 2 + 1 − 8 = −5. iPos 0 means a
                    // difference of 0 with no extra bits.
                    if (code >= (uint)(1 << (int)(iPos - 1))) {
                        diffValue = (Int16)(code); //プラス側
                    } else {
                        diffValue = (Int16)((1 + code) - (1 << (int)(iPos)));//マイナス側
                    }                
                }

                diffValue += (short)iLastVal;
                // The reconstructed sample must fit 12 bits (0–4095). A value outside that range
                // stops decoding, like an unmatched prefix.
                if (diffValue >= 4096 || diffValue < 0){
                    break;//decompress error
                }
                // Updated for every sample, so column c + 2 of this row predicts from column c.
                iLastValList[colCount & 1] = (short)(diffValue & 0x0FFF);//get next comparing  value in next colmun
                if (colCount < 2)
                {	
                    iLastValTable[colCount & 1, rowCount & 1] = (short)(diffValue & 0x0FFF);
                }

                // advance bit position
                iFilePos += (ulong)((iBit + codeList[iPos] + iPos) / 8);
                // The bits consumed are the prefix length plus iPos. For example, iBit 6, length 3
                // and iPos 4 make 13 bits: advance 1 byte and set iBit to 5.
                iBit = (byte)((iBit + codeList[iPos] + iPos) % 8);

                UInt16 setBit12 = (UInt16)diffValue;

                // Four samples a, b, c, d fill three words. Word 0 gets a's high 8 bits in its low
                // byte, b's high nibble in bits 8–11 and a's low nibble on top. Word 1 gets b's
                // low byte, then c's high 8 bits in its high byte. Word 2 gets c's low nibble in
                // bits 4–7, d's high nibble in bits 0–3 and d's low byte on top.
                switch (barrelCount)
                {
                    case 0:
                        pDecompData[iDecompOffset] = (UInt16)((setBit12 >> 4) & 0x00FF);
                        pDecompData[iDecompOffset] |= (UInt16)((setBit12 << 12) & 0xF000);
                        barrelCount = 1;
                        break;
                    case 1:
                        pDecompData[iDecompOffset] |= (UInt16)(setBit12 & 0x0F00);
                        iDecompOffset++;
                        pDecompData[iDecompOffset] = (UInt16)(setBit12 & 0x00FF);
                        barrelCount = 2;
                        break;
                    case 2:
                        pDecompData[iDecompOffset] |= (UInt16)((setBit12 << 4) & 0xFF00);
                        iDecompOffset++;
                        pDecompData[iDecompOffset] = (UInt16)((setBit12 << 4) & 0x00F0);
                        barrelCount = 3;
                        break;
                    case 3:
                        pDecompData[iDecompOffset] |= (UInt16)((setBit12 << 8) & 0xFF00);
                        pDecompData[iDecompOffset] |= (UInt16)((setBit12 >> 8) & 0x000F);
                        iDecompOffset++;
                        barrelCount = 0;
                        break;
                }

                colCount++;

                // The row is finished. The window is reloaded at the byte where this row's bits
                // stopped.
                if (colCount == iSemiRows)
                {
                    // Only whole bytes are added and iBit is kept, so the next row continues at
                    // the exact bit where this row ended. Rows are not byte-aligned.
                    nextPresentOffset += (long)iFilePos;
                    iTotalOffset += iFilePos;

                    fileRead.seek(nextPresentOffset);
                    fileRead.readBytes(ref pPresedData);

                    iFilePos = 0;
                    colCount = 0;
                    rowCount++;
                }
            }

            if (pPresedData != null)
            {
                pPresedData = null;
            }

            //last data is Black
            uint dataEndOffset = secDataSize;
            // Bytes beyond secDataSize, up to the full packed size cols × rows × 12 / 8, are
            // zeroed as words. For example, a 12-byte image with secDataSize 8 zeroes words 4 and
            // 5.
            uint totalOffset = cols * rows * 12 / 8;
            uint offsetDiff = totalOffset - dataEndOffset;
            uint sumCountS2 = dataEndOffset / 2;
            for (uint i = sumCountS2; i < sumCountS2 + offsetDiff / 2; i++)
            {
                pDecompData[i] = 0;//get black
            }

            // camFile is 10,240,000 bytes, since SizeOf(char) is 1. The decoded words need
            // pDecompData.Length × 2 of them.
            rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 10240000];
            byte[] tmpByte = new byte[2];
            for (int i = 0; i < pDecompData.Length; i++)
            {
                // Each word is split into two bytes by the reader's ushortToBytes and stored at
                // positions 2i and 2i + 1.
                fileRead.ushortToBytes(pDecompData[i], ref tmpByte);
                rawImageInfo.camFile[i * 2] = tmpByte[0];
                rawImageInfo.camFile[i * 2 + 1] = tmpByte[1];
            }
            pDecompData = null;
            return iRet;
        }

        /// <summary>
        /// Builds a big-endian 32-bit value from four bytes at pDataPos and shifts it left by iBit
        /// so the next unread bit is the top bit. For example, bytes 12 34 56 78 with iBit 4 give
        /// 0x23456780. pDataPos + 3 must lie inside the array.
        /// </summary>
        private void PackBitStream(byte[] pData, UInt64 pDataPos, byte iBit, ref UInt32 iCode)
        {
            iCode = (UInt32)pData[pDataPos] << 24 |
                    (UInt32)pData[pDataPos + 1] << 16 |
                    (UInt32)pData[pDataPos + 2] << 8 |
                    pData[pDataPos + 3];

            if (iBit != 0)		// special shift
            {
                iCode = iCode << iBit;
            }
            return;
        }

        /// <summary>
        /// Returns the index of the first entry whose top CodeLen bits equal the top bits of Code.
        /// The table order decides ties. CodeList receives the code values and CodeLen the lengths,
        /// as getCamHuffman4 passes them.
        /// </summary>
        private bool SearchHuffTable(UInt32 Code, UInt16[] CodeList, UInt16[] CodeLen, ref uint iPos)
        {
            UInt32[] BitMask =
            {
                0x00000000,	// [ 0]
                0x80000000,	// [ 1] 
                0xC0000000,	// [ 2] 
                0xE0000000,	// [ 3] 
                0xF0000000,	// [ 4] 
                0xF8000000,	// [ 5] 
                0xFC000000,	// [ 6] 
                0xFE000000,	// [ 7] 
                0xFF000000,	// [ 8] BitLength of 8
                0xFF800000,	// [ 9] 
                0xFFC00000,	// [10] 
                0xFFE00000,	// [11]
                0xFFF00000,	// [12]
            };

            for (uint i = 0; i < 13; ++i)
            {
                int len = CodeLen[i];
                // Lengths are checked while scanning, so a bad length stops the search only if no
                // earlier entry has matched.
                if (len > 12 || len < 1)
                {
                    return false;	// table error
                }

                UInt32 bitMask = BitMask[len];
                // Shifting the 12-bit code by 20 puts it in bits 20–31, aligned with the masked
                // top of Code. For example, code 0xA00 with length 3 becomes 0xA0000000 under mask
                // 0xE0000000, which matches any window starting with 101.
                UInt32 value = (UInt32)CodeList[i] << 20 & bitMask;
                if ((Code & bitMask) == (value & bitMask))
                {
                    iPos = i;
                    return true;
                }
            }

            return false;	// not found;
        }

        /// <summary>
        /// Reads the 44-byte type-4 head in order: two ushort initial values (returned widened to
        /// uint), uint columns and rows, 14 ushort table entries, and a uint compressed size. The
        /// first failing read ends it.
        /// </summary>
        private EmReturn getComHuffman4Head(FileIOReadWrite fileRead, ref uint DefInit, ref uint imgInit, ref uint Cols, ref uint Rows, ref UInt16[] HuffTable, ref uint CompressedSize)
        {
            EmReturn iRet = EmReturn.OK;

            // initial value of color
            UInt16 readData = 0;
            iRet = fileRead.readValue(ref readData);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            DefInit = readData;

            // not use initial value of color in ImageSensor
            iRet = fileRead.readValue(ref readData);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            imgInit = readData;

            // image size
            iRet = fileRead.readValue(ref Cols);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            iRet = fileRead.readValue(ref Rows);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // huffman table
            for (int i = 0; i < 14; ++i)
            {
                iRet = fileRead.readValue(ref HuffTable[i]);
                if (iRet != EmReturn.OK)
                {
                    return iRet;
                }
            }

            // compressed data size
            iRet = fileRead.readValue(ref CompressedSize);

            return iRet;
        }

        /// <summary>
        /// Same layout and order as the type-4 head, but the two initial values stay UInt16,
        /// because the type-5 native decoder takes them as such.
        /// </summary>
        private EmReturn getComHuffman5Head(FileIOReadWrite fileRead, ref UInt16 DefInit, ref UInt16 imgInit, ref uint Cols, ref uint Rows, ref UInt16[] HuffTable, ref uint CompressedSize)
        {
            EmReturn iRet = EmReturn.OK;

            // initial value of color
            UInt16 readData = 0;
            iRet = fileRead.readValue(ref readData);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            DefInit = readData;

            // not use initial value of color in ImageSensor
            iRet = fileRead.readValue(ref readData);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            imgInit = readData;

            // image size
            iRet = fileRead.readValue(ref Cols);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            iRet = fileRead.readValue(ref Rows);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // huffman table
            for (int i = 0; i < 14; ++i)
            {
                iRet = fileRead.readValue(ref HuffTable[i]);
                if (iRet != EmReturn.OK)
                {
                    return iRet;
                }
            }

            // compressed data size
            iRet = fileRead.readValue(ref CompressedSize);

            return iRet;
        }

        /// <summary>
        /// Reads the type-5 head, packs the first 9 table entries into code and length arrays, and
        /// copies compressedSize bytes from the file into unmanaged memory. It then has the native
        /// decoder expand them into an 8,764,600-byte block that is copied whole into camFile.
        /// </summary>
        private EmReturn getCamHuffman5(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint secVersion, uint secDataType, Int64 camfOffset, uint secDataSize, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;

            // Initial value of color
            UInt16 defInitRGB = 0;
            UInt16 imgInitRGB = 0;

            // size
            uint cols, rows;
            cols = rows = 0;

            // huffman table
            UInt16[] huffTable = new UInt16[14];

            // compress
            uint compressedSize = 0;

            // read ColorCompensation
            iRet = getComHuffman5Head(fileRead, ref defInitRGB, ref imgInitRGB, ref cols, ref rows, ref huffTable, ref compressedSize);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // huffman data
            /* huffman table
             typedef struct CheckCodeTable{
             *	UInt16	CodeBits	: 4;
             *	UInt16	CodeVal		: 12;
             *} CHECK_CODE;
             */
            UInt16[] codeList = new UInt16[9];
            UInt16[] codeTable = new UInt16[9];
            // Only 9 of the 14 entries are used, split like the bit-field struct shown above: low
            // 4 bits give the length, upper 12 bits the code.
            for (int i = 0; i < 9; ++i)
            {
                UInt16 tmpCode = huffTable[i];
                codeList[i] = (UInt16)(tmpCode & 0x000F);
                codeTable[i] = (UInt16)((tmpCode & 0xFFF0) >> 4);
            }

            IntPtr pCodeTablePtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * codeTable.Length);
            IntPtr pCodeListPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * codeList.Length);
            // Marshal.Copy has no UInt16 overload, so the arrays are passed as short.
            Marshal.Copy(codeTable.Cast<short>().ToArray(), 0, pCodeTablePtr, codeTable.Length);
            Marshal.Copy(codeList.Cast<short>().ToArray(), 0, pCodeListPtr, codeList.Length);

            // compressed data
            IntPtr pCompressedDataPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * (int)compressedSize);
            // The compressed bytes start at the current position, directly after the head read
            // above.
            FileIOUtility.smallByteCopyFromFileToIntPtr(fileRead, pCompressedDataPtr, (int)compressedSize);

            // camera specific data
            IntPtr pCamSpecificDataPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * 8764600);

            // The output block is 8,764,600 bytes (SizeOf(char) is 1). On success it is copied
            // whole into camFile, however much of it the decoder filled.
            try
            {
                // The native status is cast straight to EmReturn and compared with OK. Any
                // exception thrown inside the try becomes NG.
                iRet = (EmReturn)(DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecodeCAMF_forM7(
                                        hdlDortanexHuffmanDll,
                                        pCompressedDataPtr,
                                        pCamSpecificDataPtr,
                                        secVersion,
                                        secDataType,
                                        secDataSize,
                                        defInitRGB,
                                        imgInitRGB,
                                        cols,
                                        rows,
                                        pCodeTablePtr,
                                        pCodeListPtr,
                                        IntPtr.Zero,
                                        compressedSize));

                if (iRet == EmReturn.OK)
                {
                    rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 8764600];
                    Marshal.Copy(pCamSpecificDataPtr, rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                }
            }
            catch
            {
                iRet = EmReturn.NG;
            }
            finally
            {
                // All four blocks are released on every outcome.
                Marshal.FreeCoTaskMem(pCodeTablePtr);
                Marshal.FreeCoTaskMem(pCodeListPtr);
                Marshal.FreeCoTaskMem(pCompressedDataPtr);
                Marshal.FreeCoTaskMem(pCamSpecificDataPtr);
            }

            return iRet;
        }

        /// <summary>
        /// Finds the CAMF size in the directory stored at the file end, skips the 16-byte section
        /// header, and reads the formatId, version and seed fields. It then XORs the remaining
        /// bytes with a seed-driven byte sequence and stores them in camFile.
        /// </summary>
        private EmReturn getCamEncrypted2(FileIOReadWrite fileRead, ImageFileInfo fileInfo, Int64 camfOffset, RawImageInfo rawImageInfo)
        {
            EmReturn iRet = EmReturn.OK;

            //
            bool bIsEncryptedCamf = true;

            // get directory size
            uint secDataSize = 0;
            iRet = getCamEncryptedDir(fileRead, ref secDataSize);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // Strips the 16-byte section header and the 12 bytes of the three uint fields read
            // next. For example, a 100,028-byte section leaves 100,000 data bytes.
            uint dataSize = secDataSize - 16 - 12;
            //
            uint var = 16;
            // Positions the reader right after the section header, at the formatId field.
            iRet = fileRead.seek(camfOffset + var);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            uint formatId = 0;
            uint version = 0;
            uint seed = 0;
            iRet = getEncryptedCAMbHeader(fileRead, ref formatId, ref version, ref seed);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            //
            // read encrypted data
            uint compressedSize = dataSize;
            byte[] compressedData = new byte[dataSize];
            iRet = fileRead.readBytes(ref compressedData);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            //
            uint compOffset = seed;
            byte RC = 0;

            if (bIsEncryptedCamf)
            {
                // Each byte is XORed with the next value of a linear congruential sequence started
                // from the seed. With seed 1: 1597 + 51749 = 53346, so RC = 53346 × 256 / 244944 =
                // 55. The next step gives 4799, so RC = 5.
                for (int i = 0; i < dataSize; ++i)
                {
                    // Get next random code
                    compOffset = 1597 * compOffset + 51749;
                    // After each modulo compOffset is below 244944. RC is therefore always 0–255,
                    // and later multiplications by 1597 stay below 2^32.
                    compOffset %= 244944; // pseudo-random no.

                    RC = (byte)(compOffset * 256 / 244944);

                    // decrypt data
                    compressedData[i] ^= RC;
                }
            }

            // raw
            byte surplus = 0;
            // For data format 6 the stored block is 4 bytes longer than the data. The extra bytes
            // are left zero by the new array.
            if (rawImageInfo.dataFormat == 6)
            {
                surplus = 4;
            }

            int totalDataSize = (int)dataSize + (int)surplus;

            // For example, 100,000 data bytes give a 100,000-byte camFile, or 100,004 bytes for
            // format 6 with zeros at the end.
            rawImageInfo.camFile = new byte[totalDataSize];
            Buffer.BlockCopy(compressedData, 0, rawImageInfo.camFile, 0, (int)dataSize);
            compressedData = null;

            return iRet;
        }

        /// <summary>
        /// Reads the directory position from the file's last 4 bytes, skips the 4-byte ID and one
        /// uint, and reads the entry count. It then scans 12-byte entries (offset, size, 4-byte
        /// ASCII type) and returns the size of the first "CAMF".
        /// </summary>
        private EmReturn getCamEncryptedDir(FileIOReadWrite fileRead, ref uint size)
        {
            EmReturn iRet = EmReturn.OK;

            uint fileSize = fileRead.getFileSize();
            uint presedDataDir = 0;

            // The offset overload of readValue positions the reader, so later reads continue from
            // the end of the file.
            iRet = fileRead.readValue(fileSize - 4, ref presedDataDir);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // directory header
            byte[] secId = new byte[4];
            uint junk1, numEntries;
            junk1 = numEntries = 0;

            iRet = fileRead.readBytes((long)presedDataDir, ref secId);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            iRet = fileRead.readValue(ref junk1);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            iRet = fileRead.readValue(ref numEntries);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }

            // get directory data
            for (int i = 0; i < numEntries; ++i)
            {
                // Each entry is read completely before its type is checked, so the reader stays
                // aligned on the 12-byte entries.
                uint targetOffset, targetSize;
                targetOffset = targetSize = 0;

                iRet = fileRead.readValue(ref targetOffset);
                iRet = fileRead.readValue(ref targetSize);

                byte[] targetId = new byte[4];
                iRet = fileRead.readBytes(ref targetId);

                // find target
                string idString = System.Text.Encoding.ASCII.GetString(targetId);
                if (idString == "CAMF")
                {
                    size = targetSize;
                    return EmReturn.OK;
                }
            }

            // Reached when no entry is typed CAMF, including when the count is 0.
            return EmReturn.NOT_EXIST;
        }

        /// <summary>
        /// Reads three consecutive uints: format id, version and the seed for the XOR sequence.
        /// </summary>
        private EmReturn getEncryptedCAMbHeader(FileIOReadWrite fileRead, ref uint formatId, ref uint version, ref uint seed)
        {
            EmReturn iRet = EmReturn.OK;

            // read format id
            uint secHeader = 0;
            iRet = fileRead.readValue(ref secHeader);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            formatId = secHeader;

            // read version
            iRet = fileRead.readValue(ref secHeader);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            version = secHeader;

            // read seed
            iRet = fileRead.readValue(ref secHeader);
            if (iRet != EmReturn.OK)
            {
                return iRet;
            }
            seed = secHeader;

            return iRet;
        }

        /// <summary>
        /// Copies the encoded lens bytes into unmanaged memory, runs the native lens decoder into a
        /// block the size of pResBuf, and copies that block back only on status 0. It returns 1
        /// when a SystemException occurs, and the native status otherwise.
        /// </summary>
        private static int HuffmanDecodeLensDllCall(UnManagedDll hdlDortanexHuffmanDll, byte[] pDataBuf, uint iDataSize, ref byte[] pResBuf)
        {
            IntPtr pInputDataBufPtr = IntPtr.Zero;
            IntPtr pOutputDataBufPtr = IntPtr.Zero;
            int irtn = 0;
            try
            {
                // Both blocks are byte-sized, since Marshal.SizeOf(typeof(char)) is 1.
                pInputDataBufPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pDataBuf.Length);
                pOutputDataBufPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pResBuf.Length);

                Marshal.Copy(pDataBuf, 0, pInputDataBufPtr, pDataBuf.Length);
                irtn = DynamicProgramLoadHuffmanDecodeLens.dllExecuteHuffmanDecodeLens(hdlDortanexHuffmanDll, pInputDataBufPtr, iDataSize, pOutputDataBufPtr);
            }
            catch (SystemException)
            {
                if (pInputDataBufPtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pInputDataBufPtr);
                    pInputDataBufPtr = IntPtr.Zero;
                }

                if (pOutputDataBufPtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pOutputDataBufPtr);
                    pOutputDataBufPtr = IntPtr.Zero;
                }
                DortanexPhotoProUtility.Log("Exception occurred. So ignore LensData", false);
                // Reports failure as 1, which getLensData treats like any non-OK status.
                return 1;
            }
            if (irtn != 0)
            {
                return irtn;
            }

            if (irtn == 0)
            {
                // The whole output block, pResBuf.Length bytes, is copied back whatever the
                // decoder wrote.
                Marshal.Copy(pOutputDataBufPtr, pResBuf, 0, pResBuf.Length);
            }

            if (pInputDataBufPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pInputDataBufPtr);
                pInputDataBufPtr = IntPtr.Zero;
            }

            if (pOutputDataBufPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pOutputDataBufPtr);
                pOutputDataBufPtr = IntPtr.Zero;
            }

            return irtn;
        }

        /// <summary>
        /// Same chunked copy into surfHuffman as huffman30, but with the format-31 header. Output
        /// is always three float channels. The image header's version, type, format and rowSize are
        /// passed through to the native decoder.
        /// </summary>
        private EmReturn huffman31(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, uint ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn iRet = EmReturn.OK;

            // These sizes fix the header layout read by getHuffman31Header: 3 x/y pairs (12
            // bytes), 4 initial values (8), 18 table entries (36) and 3 int lengths (12), which is
            // 68 bytes.
            UInt16[] huffTblCod = Enumerable.Repeat<UInt16>(0, 18).ToArray();
            UInt16[] huffTblLen = Enumerable.Repeat<UInt16>(0, 18).ToArray();
            UInt16[] imgIniValRGB = Enumerable.Repeat<UInt16>(0, 4).ToArray();
            UInt16[,] uiPixInfo = new UInt16[3, 2];
            Int32[] pressDataLenRGB = Enumerable.Repeat<Int32>(0, 3).ToArray();

            // get compressed data header
            iRet = getHuffman31Header(fileRead, uiPixInfo, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB);

            DortanexPhotoProUtility.garbageCollect();

            Stopwatch sw_getRawData = new Stopwatch();
            sw_getRawData.Start();

            byte[] buf = new byte[READ_RAW_SIZE];
            int iSizeLeft = (int)rawImageInfo.rowSize;
            int iLoopCnt = 0;

            while (iSizeLeft > 0)
            {
                if (iSizeLeft > READ_RAW_SIZE)
                {
                    iRet = getRawData(fileRead, rawImageInfo, ref buf);

                    if (iRet != EmReturn.OK)
                    {
                        // failed
                        return iRet;
                    }
                    else
                    {
                        Marshal.Copy(buf, 0, (IntPtr)(surfHuffman + iLoopCnt * READ_RAW_SIZE), READ_RAW_SIZE);
                        iSizeLeft -= READ_RAW_SIZE;
                    }
                }

                if (iSizeLeft <= READ_RAW_SIZE)
                {
                    byte[] buf2 = new byte[iSizeLeft];
                    iRet = getRawData(fileRead, rawImageInfo, ref buf2);

                    if (iRet != EmReturn.OK)
                    {
                        // failed
                        return iRet;
                    }
                    else
                    {
                        Marshal.Copy(buf2, 0, (IntPtr)(surfHuffman + (int)((long)rawImageInfo.rowSize - iSizeLeft)), iSizeLeft);
                        iSizeLeft -= iSizeLeft;
                    }

                }

                iLoopCnt++;

            }
            sw_getRawData.Stop();
            DortanexPhotoProUtility.Log("-*-*-*- copy rawData to surfHuffman sw_READ_RAW_SIZE(" + buf.Length.ToString() + ").ElapsedMilliseconds:" + sw_getRawData.ElapsedMilliseconds.ToString(), false);
            buf = null;
            DortanexPhotoProUtility.garbageCollect();

            // compress
            int iUnCompressedSize = (int)(rawImageInfo.imageColumns * 4 * 3);   // sizeof(float)
            // Float output: columns × 4 bytes × 3 channels per row. For example, 6000 × 12 =
            // 72,000 bytes per row, × 4000 rows = 288,000,000.
            iUnCompSize = (int)((int)iUnCompressedSize * (int)rawImageInfo.imageRows);

            Stopwatch sw = new Stopwatch();
            sw.Start();
            //rawInfo
            ushort iCols = (ushort)rawImageInfo.imageColumns;
            ushort iRows = (ushort)rawImageInfo.imageRows;

            // Unlike format 30, the decoder also receives the header's version, type and data
            // format, plus rowSize as the compressed byte count.
            HuffmanDecode31DllCall(hdlDortanexHuffmanDll,
                                    rawImageInfo.rawImage,
                                    iCols,
                                    iRows,
                                    huffTblCod,
                                    huffTblLen,
                                    imgIniValRGB,
                                    pressDataLenRGB,
                                    surfHuffman,
                                    (int)rawImageInfo.imageFormatVersion,
                                    (int)rawImageInfo.typeImageData,
                                    (int)rawImageInfo.dataFormat,
                                    rawImageInfo.rowSize,
                                    uiPixInfo);


            sw.Stop();
            DortanexPhotoProUtility.Log(sw.Elapsed.ToString(), false);

            return iRet;
        }

        /// <summary>
        /// Reads the format-31 header from the current position. The 16-bit values come in order:
        /// x/y pairs, initial values, then table entries split into a 12-bit code and a 4-bit
        /// length. The three int compressed lengths follow. The arrays are filled in place, so
        /// their lengths define how much is read.
        /// </summary>
        private EmReturn getHuffman31Header(FileIOReadWrite fileRead, UInt16[,] pixInfo, UInt16[] imgIniValRGB, UInt16[] huffTblCod, UInt16[] huffTblLen, Int32[] pressDataLenRGB)
        {
            EmReturn iRet = EmReturn.OK;

            // effective pixel position
            UInt16 tmp = 0;
            // A [3,2] array has Length 6, so this reads 3 pairs, storing x in column 0 and y in
            // column 1.
            for (int i = 0; i < (pixInfo.Length / 2); ++i)
            {
                iRet = fileRead.readValue(ref tmp);
                pixInfo[i, 0] = tmp;
                iRet = fileRead.readValue(ref tmp);
                pixInfo[i, 1] = tmp;
            }

            // initial value of color
            for (int i = 0; i < imgIniValRGB.Length; ++i)
            {
                iRet = fileRead.readValue(ref tmp);
                // Unlike format 30, the initial values keep all 16 bits.
                imgIniValRGB[i] = tmp;
            }

            // huffman value and length
            tmp = 0;
            for (int i = 0; i < huffTblCod.Length; ++i)
            {
                iRet = fileRead.readValue(ref tmp);
                huffTblCod[i] = (UInt16)(tmp >> 4);
                huffTblLen[i] = (UInt16)(tmp & 0x000F);
            }

            //compress data size value
            for (int i = 0; i < pressDataLenRGB.Length; ++i)
            {
                iRet = fileRead.readValue(ref pressDataLenRGB[i]);
            }

            return iRet;
        }

        /// <summary>
        /// Splits the pixel positions into separate x and y arrays, copies every table into
        /// CoTaskMem, and calls the format-31 native decoder. A nonzero status is raised as an
        /// ArgumentException, and the blocks are released afterwards on the success path.
        /// </summary>
        private static void HuffmanDecode31DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf, ushort iWidth, ushort iHeight, UInt16[] pICode, UInt16[] pILength, UInt16[] pDefInit,
                                                       Int32[] pDataLenRGB, IntPtr surfHuffman, int iImageFormatVersion, int iImageTypeData, int iDataFormat, uint uiRawSize, UInt16[,] uiPixInfo)
        {
            IntPtr pInputDataBufPtr = IntPtr.Zero;
            IntPtr pICodePtr = IntPtr.Zero;
            IntPtr pILengthPtr = IntPtr.Zero;
            IntPtr pDefInitPtr = IntPtr.Zero;
            IntPtr pDataLenRGBPtr = IntPtr.Zero;
            IntPtr pUiPixInfo = IntPtr.Zero;
            IntPtr pUiPixInfo2 = IntPtr.Zero;
            int irtn = 0;
            try
            {
                //Huffman compress info.
                pDataLenRGBPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length));
                pICodePtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * pICode.Length));
                pILengthPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * pILength.Length));
                pDefInitPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * pDefInit.Length));
                //
                pUiPixInfo = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * uiPixInfo.Length / 2));
                // Each position block is SizeOf(UInt16) × 6 / 2 = 6 bytes, room for three 16-bit
                // values.
                pUiPixInfo2 = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(UInt16)) * uiPixInfo.Length / 2));

                //uiPixInfo[3][2] split into x and y positions
                UInt16[] eff_x_pos = new UInt16[3];
                UInt16[] eff_y_pos = new UInt16[3];
                for (int i = 0; i < 3; i++)
                {
                    eff_x_pos[i] = uiPixInfo[i, 0];
                    eff_y_pos[i] = uiPixInfo[i, 1];
                }

                //
                Marshal.Copy(pICode.Cast<short>().ToArray(), 0, pICodePtr, pICode.Length);
                Marshal.Copy(pILength.Cast<short>().ToArray(), 0, pILengthPtr, pILength.Length);
                Marshal.Copy(pDefInit.Cast<short>().ToArray(), 0, pDefInitPtr, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLenRGBPtr, pDataLenRGB.Length);
                Marshal.Copy(eff_x_pos.Cast<short>().ToArray(), 0, pUiPixInfo, eff_x_pos.Length);
                Marshal.Copy(eff_y_pos.Cast<short>().ToArray(), 0, pUiPixInfo2, eff_y_pos.Length);

                // surfHuffman is the compressed input and pResBuf the output. The two position
                // blocks go last: x values first, then y values.
                irtn = DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecode31(hdlDortanexHuffmanDll,
                                                                                   surfHuffman,                     // compressed Input
                                                                                   pResBuf,     // Uncompressed output
                                                                                   iWidth,
                                                                                   iHeight,
                                                                                   pDataLenRGBPtr,
                                                                                   pICodePtr,
                                                                                   pILengthPtr,
                                                                                   pDefInitPtr,
                                                                                   iImageFormatVersion,
                                                                                   iImageTypeData,
                                                                                   iDataFormat,
                                                                                   uiRawSize,
                                                                                   pUiPixInfo,
                                                                                   pUiPixInfo2);
            }
            catch (SystemException e)
            {
                throw e;
            }

            if (irtn != 0)
            {
                throw new System.ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }


            if (pICodePtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pICodePtr);
            }

            if (pILengthPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pILengthPtr);
            }

            if (pDefInitPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pDefInitPtr);
            }

            if (pDataLenRGBPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pDataLenRGBPtr);
            }

            if (pUiPixInfo != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pUiPixInfo);
            }

            if (pUiPixInfo2 != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pUiPixInfo2);
            }
        }
    }
}
