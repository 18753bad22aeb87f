/*
 * Reads the pixel data and calibration blocks of a directory-based raw file into a RawImageInfo,
 * decoding compressed pixels through an unmanaged library reached via an UnManagedDll handle.
 * readX3iRawImage drives the sequence: it locates the image section in the file's directory and
 * reads its seven-field header. It then picks a decoder by the header's data format, streaming the
 * compressed bytes into the caller's surfHuffman buffer before the unmanaged call writes pixels
 * into rawImageInfo.rawImage. After the pixel reader is closed, separate readers load an optional
 * lens-profile file and the CAMF section, which is either Huffman-coded (types 4 and 5) or
 * XOR-scrambled. Header readers share one FileIOReadWrite whose position carries from step to
 * step, so their call order matters.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Read X3I raw image
    /// </summary>
    public class FileIOX3iRawImage : FileIOX3fRawImage
    {
        /// <summary>
        /// Read X3FRawImage
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="iUnCompSize"></param>
        /// <returns></returns>
        public EmReturn readX3iRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn emRet = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // On an open failure the error is returned at once, since there is nothing to close
            // yet.
            emRet = fileRead.openRead(fileInfo.FileName);
            if (emRet != EmReturn.OK) return emRet;
            UInt32 rawOffset = 0;
            UInt32 rawSize = 0;
            // The byte order is set before any multi-byte read, so every readValue in the helpers
            // below decodes with the order recorded in fileInfo.
            fileRead.byteOrder = fileInfo.x3fByteOrder;
            // getRawOffset chooses which directory entry holds the pixels; rawSize is that entry's
            // full length, used only by the format-6 path.
            emRet = this.getRawOffset(fileRead, fileInfo, ref rawOffset, ref rawSize);
            if (EmReturn.OK != emRet)
            {
                fileRead.close();
                return emRet;
            }
            // Reads the section header at rawOffset and leaves the reader just after it, which is
            // where each decoder below starts reading its own compressed-data header.
            emRet = this.getIma2Header(fileRead, rawOffset, rawImageInfo);
            if (EmReturn.OK != emRet)
            {
                fileRead.close();
                return emRet;
            }
            // The header's dataFormat selects the decoder; any value not listed is treated as
            // uncompressed and copied straight into rawImage.
            switch (rawImageInfo.dataFormat)
            {
                case 30:
                    emRet = this.huffman30(hdlDortanexHuffmanDll, fileInfo, fileRead, rawOffset, rawImageInfo, surfHuffman, ref iUnCompSize);
                    if (EmReturn.OK != emRet) { fileRead.close(); return emRet; }
                    break;
                case 6:
                    // rawSize - 28 removes the section header read by getIma2Header: a 4-byte id
                    // plus six 4-byte fields is 4 + 6 × 4 = 28 bytes.
                    emRet = this.huffman06(hdlDortanexHuffmanDll, fileInfo, fileRead, rawOffset, rawSize - 28, rawImageInfo, surfHuffman, ref iUnCompSize);
                    if (EmReturn.OK != emRet) { fileRead.close(); return emRet; }
                    break;
                case 31:
                case 32:
                case 35:
                case 36:
                    // Formats 31, 32, 35 and 36 share one decoder, which receives the format
                    // number and other header fields along with the tables.
                    emRet = this.huffman31(hdlDortanexHuffmanDll, fileInfo, fileRead, rawOffset, rawImageInfo, surfHuffman, ref iUnCompSize);
                    if (EmReturn.OK != emRet) { fileRead.close(); return emRet; }
                    {
                        // When the picture-quality tag can be read, the size from huffman31 is
                        // replaced: "HI" gives one full plane plus two half-by-half planes at 4
                        // bytes per sample, any other value three full planes. Example with 600
                        // rows and 400 columns: full plane 240,000 × 4 = 960,000 bytes, each
                        // quarter plane 300 × 200 × 4 = 240,000, total 1,440,000 against 2,880,000
                        // otherwise. Odd dimensions are floored by the unsigned division; a
                        // missing tag keeps huffman31's value.
                        String pictureQualityMode = null;

                        // HighISO mode
                        if (EmReturn.OK == fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref pictureQualityMode))
                        {
                            // True III-H is 1/4 pixels.
                            if (pictureQualityMode == "HI")
                                iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 + (int)((rawImageInfo.imageRows / 2u) * (rawImageInfo.imageColumns / 2u)) * 4 + (int)((rawImageInfo.imageRows / 2u) * (rawImageInfo.imageColumns / 2u)) * 4;
                            else
                                iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 + (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4;
                        }
                    }
                    break;
                default:
                    // The uncompressed path reads rowSize bytes from just after the section header
                    // as one block, so rawImage must hold at least rowSize bytes.
                    Byte[] rawData = new Byte[rawImageInfo.rowSize];
                    emRet = this.getRawData(fileRead, rawImageInfo, ref rawData);
                    if (EmReturn.OK != emRet)
                    {
                        fileRead.close();
                        return emRet;
                    }
                    System.Runtime.InteropServices.Marshal.Copy(rawData, 0, rawImageInfo.rawImage, rawData.Length);
                    rawData = null;
                    break;
            }
            // The pixel reader is closed before the lens and CAMF steps because each of those
            // opens its own reader.
            fileRead.close();
            // This status is overwritten by the next call, so a missing or undecodable lens file
            // never fails the read; only the CAMF step's status is returned.
            emRet = this.getLensData(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo);
            emRet = this.getCamFileData(hdlDortanexHuffmanDll, fileInfo, rawImageInfo);
            // The header's data format is copied onto fileInfo after every step has run, including
            // when the CAMF step failed.
            fileInfo.DataFormat = rawImageInfo.dataFormat;
            return emRet;
        }
        /// <summary>
        /// Get RawOffset
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private EmReturn getRawOffset(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref UInt32 offset, ref UInt32 size)
        {
            EmReturn emRet = EmReturn.OK;
            DirectorySectionEntry entry = null;
            Boolean isIMA2 = false;
            // 최초의 IMA2를 Thumnail로 보고, 두번째 TMA2를 RawImage라 판단한다.
            // 따라서, Directory에서 영상을 찾으면서, IMA2기 최초 나왔으면 isIMA2를 true로 하고, IMA2가 두번째라면 실제 RAW, IMAG를 RAW로 판단한다.
            Boolean isFindImageBlock = false;
            // Walks the directory in order: an "IMAG" entry is taken at once, the first "IMA2"
            // only sets isIMA2, and the second "IMA2" is taken. Example: entries CAMF, IMA2, IMA2
            // select the third; IMA2, IMAG select the IMAG; a lone IMA2 selects nothing and
            // NOT_IMAGE is returned.
            for (Int32 index = 0; index < fileInfo.Directory.EntriesNumber; index++)
            {
                entry = fileInfo.Directory.entry[index];
                if (true == entry.Type.Equals("IMAG"))
                {
                    isFindImageBlock = true;
                    break;
                }
                else if ((true == entry.Type.Equals("IMA2")) || (true == entry.Type.Equals("IMAG")))
                {
                    if (isIMA2 == true)
                    {
                        isFindImageBlock = true;
                        break;
                    }
                    else
                    {
                        isIMA2 = true;
                    }
                }
            }
            if (false == isFindImageBlock) return EmReturn.NOT_IMAGE;
            // entry still holds the entry at which the loop broke, so offset and size describe the
            // chosen section; they stay untouched when nothing is found.
            offset = entry.Offset;
            size = entry.Length;
            return emRet;
        }
        /// <summary>
        /// Get ima2Header
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="offset"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getIma2Header(FileIOReadWrite fileRead, UInt32 offset, RawImageInfo rawImageInfo)
        {
            EmReturn emRet = EmReturn.OK;
            String setionId = null;
            UInt32 imageFormatVersion = 0;
            UInt32 typeImageData = 0;
            UInt32 dataFormat = 0;
            UInt32 imageColumns = 0;
            UInt32 imageRows = 0;
            UInt32 rowSize = 0;
            Byte[] buffer = new Byte[sizeof(UInt32)];
           
            // The 4-byte id is read at the absolute offset, which also moves the reader there; the
            // six UInt32 fields follow sequentially, leaving the position at offset + 28.
            emRet = fileRead.readBytes(offset, ref buffer);
            if (EmReturn.OK != emRet) return emRet;
            setionId = Encoding.ASCII.GetString(buffer);
            emRet = fileRead.readValue(ref imageFormatVersion);
            if (EmReturn.OK != emRet) return emRet;
            emRet = fileRead.readValue(ref typeImageData);
            if (EmReturn.OK != emRet) return emRet;
            emRet = fileRead.readValue(ref dataFormat);
            if (EmReturn.OK != emRet) return emRet;
            emRet = fileRead.readValue(ref imageColumns);
            if (EmReturn.OK != emRet) return emRet;
            emRet = fileRead.readValue(ref imageRows);
            if (EmReturn.OK != emRet) return emRet;
            emRet = fileRead.readValue(ref rowSize);
            if (EmReturn.OK != emRet) return emRet;
            // 앞에서 저장한 값을 보관한다.
            rawImageInfo.setionId = setionId;
            rawImageInfo.imageFormatVersion = imageFormatVersion;
            rawImageInfo.typeImageData = typeImageData;
            rawImageInfo.dataFormat = dataFormat;
            rawImageInfo.imageColumns = imageColumns;
            rawImageInfo.imageRows = imageRows;
            rawImageInfo.rowSize = rowSize;
            return emRet;
        }
        /// <summary>
        /// decompress Huffman 30
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="fileRead"></param>
        /// <param name="ima2Offset"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="surfHuffman"></param>
        /// <param name="iUnCompSize"></param>
        /// <returns></returns>
        private EmReturn huffman30(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, UInt32 ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn emRet = EmReturn.OK;
            // The tables are sized 14, 14 and 4, but getHuffman30Header takes them positionally in
            // the order (4, 14, 14): huffTblLen receives the four 10-bit initial values,
            // imgIniValRGB the 14 codes and huffTblCod the 14 code lengths. The decode call passes
            // them on as codes, lengths, initial values, the order the unmanaged function takes.
            Int16[] imgIniValRGB = Enumerable.Repeat((Int16)0, 14).ToArray();
            Int16[] huffTblCod = Enumerable.Repeat((Int16)0, 14).ToArray();
            Int16[] huffTblLen = Enumerable.Repeat((Int16)0, 4).ToArray();
            Int32[] pressDataLenRGB = Enumerable.Repeat(0, 3).ToArray();
            // The Huffman header is read from the current position, right after the section
            // header: 4 × 2 + 14 × 2 + 3 × 4 = 48 bytes.
            emRet = this.getHuffman30Header(fileRead, huffTblLen, imgIniValRGB, huffTblCod, pressDataLenRGB);
            DortanexPhotoProUtility.garbageCollect();
            Byte[] tmpRawData;
            tmpRawData = new Byte[FileIOX3fRawImage.READ_RAW_SIZE];
            // Copies rowSize bytes into surfHuffman in READ_RAW_SIZE chunks, placing the last
            // partial chunk at rowSize minus what remains. Trace with rowSize = 2 × READ_RAW_SIZE
            // + 100: pass one copies a chunk to offset 0; pass two copies a chunk to offset
            // READ_RAW_SIZE, and its second branch copies the last 100 bytes to 2 × READ_RAW_SIZE.
            // surfHuffman must hold at least rowSize bytes.
            Int32 calcCount = (Int32)rawImageInfo.rowSize;
            Int32 loopCount = 0;

            //반복문으로 frame에 데이터 입력
            while (calcCount > 0)
            {
                if (calcCount > FileIOX3fRawImage.READ_RAW_SIZE)
                {
                    emRet = this.getRawData(fileRead, rawImageInfo, ref tmpRawData);
                    if (EmReturn.OK != emRet)
                    {
                        tmpRawData = null;
                        return emRet;
                    }

                    Marshal.Copy(tmpRawData, 0, surfHuffman + (loopCount * FileIOX3fRawImage.READ_RAW_SIZE), FileIOX3fRawImage.READ_RAW_SIZE);
                    calcCount -= FileIOX3fRawImage.READ_RAW_SIZE;
                }

                if (calcCount <= FileIOX3fRawImage.READ_RAW_SIZE)
                {
                    // The last buffer is allocated at the exact remaining length because
                    // getRawData reads as many bytes as the array holds; an exact multiple of
                    // READ_RAW_SIZE also ends through this branch.
                    Byte[] tmpRawData2 = new Byte[calcCount];
                    emRet = this.getRawData(fileRead, rawImageInfo, ref tmpRawData2);
                    if (EmReturn.OK != emRet)
                    {
                        tmpRawData = null;
                        return emRet;
                    }
                    Marshal.Copy(tmpRawData2, 0, surfHuffman + (int)(rawImageInfo.rowSize - calcCount), calcCount);
                    calcCount -= calcCount;
                }
                loopCount++;
            }
            tmpRawData = null;
            DortanexPhotoProUtility.garbageCollect();

            String captureMode = "";
            // The camera model comes from the tag first; only if the tag call leaves captureMode
            // null is the property section scanned for a "CAMMODEL" entry.
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref captureMode);
            if (captureMode == null)
            {
                foreach (PropertySectionEntry propEntry in fileInfo.Property.entry)
                {
                    if (propEntry.propName.Equals("CAMMODEL"))
                    {
                        captureMode = propEntry.propValue;
                        break;
                    }
                }
            }

            int ushortFlag = 0;
            Boolean isDecodeFloat32 = false;
            // Models in this fixed list decode to 16-bit samples with stride columns × 2 × 3;
            // every other model decodes to 32-bit floats with stride columns × 4 × 3. Example with
            // 4,000 columns and 2,000 rows: 24,000 bytes per row and 48,000,000 in total for a
            // listed model, 96,000,000 otherwise.
            if (captureMode.Equals("DORTANEX SD9") ||
               captureMode.Equals("DORTANEX SD10") ||
               captureMode.Equals("DORTANEX SD14") ||
               captureMode.Equals("DORTANEX DP1") ||
               captureMode.Equals("DORTANEX DP1S") ||
               captureMode.Equals("DORTANEX DP2") ||
               captureMode.Equals("DORTANEX DP2S") ||
               captureMode.Equals("DORTANEX SD15") ||
               captureMode.Equals("DORTANEX DP1X") ||
               captureMode.Equals("DORTANEX DP2X") )
            {
                ushortFlag = (int)rawImageInfo.imageColumns * 2 * 3; // 인벤트 영상 전용 코드.
            }
            else
            {
                ushortFlag = (int)rawImageInfo.imageColumns * 4 * 3;
                isDecodeFloat32 = true;
            }
            iUnCompSize = (int)(ushortFlag * rawImageInfo.imageRows);

            Stopwatch sw_huff_process = new Stopwatch();

            sw_huff_process.Start();
            // The unmanaged decoder takes 16-bit dimensions, so only the low 16 bits of columns
            // and rows are passed; sizes above 65,535 do not survive the cast.
            UInt16 width = (UInt16)rawImageInfo.imageColumns;
            UInt16 height = (UInt16)rawImageInfo.imageRows;

            // The decoder reads the compressed bytes from surfHuffman and writes into rawImage; no
            // status comes back, and a decoder failure surfaces as an exception from
            // HuffmanDecode30DllCall.
            HuffmanDecode30DllCall(hdlDortanexHuffmanDll, rawImageInfo.rawImage, width, height, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB, surfHuffman, isDecodeFloat32);

            sw_huff_process.Stop();
            // Only the decode step is timed and logged, as an elapsed TimeSpan string.
            DortanexPhotoProUtility.Log(sw_huff_process.Elapsed.ToString(), false);
            DortanexPhotoProUtility.garbageCollect();

            return emRet;
        }
        /// <summary>
        /// Huffman Decode30 DllCall
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="pResBuf"></param>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        /// <param name="pICode"></param>
        /// <param name="pILength"></param>
        /// <param name="pDefInit"></param>
        /// <param name="pDataLenRGB"></param>
        /// <param name="surfHuffman"></param>
        /// <param name="isDecodeFloat32"></param>
        private static void HuffmanDecode30DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf, UInt16 iWidth, UInt16 iHeight, Int16[] pICode, Int16[] pILength, Int16[] pDefInit, Int32[] pDataLenRGB, IntPtr surfHuffman, Boolean isDecodeFloat32)
        {
            IntPtr pDecHuff = IntPtr.Zero;
            IntPtr pHuffCode = IntPtr.Zero;
            IntPtr pHuffLen = IntPtr.Zero;
            IntPtr pHuffInit = IntPtr.Zero;
            IntPtr pDataLenRGBPtr = IntPtr.Zero;
            Int32 RtnVal = 0;

            try
            {
                // Each managed table is copied into its own CoTaskMem block sized element size ×
                // length because the unmanaged function takes raw pointers; surfHuffman and
                // pResBuf are passed through as given.
                pDataLenRGBPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length);
                pHuffCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pICode.Length);
                pHuffLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pILength.Length);
                pHuffInit = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pDefInit.Length);

                Marshal.Copy(pICode, 0, pHuffCode, pICode.Length);
                Marshal.Copy(pILength, 0, pHuffLen, pILength.Length);
                Marshal.Copy(pDefInit, 0, pHuffInit, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLenRGBPtr, pDataLenRGB.Length);

                // A SystemException during allocation or the call is logged and rethrown by the
                // bare throw; after the try, any nonzero result becomes an ArgumentException.
                RtnVal = DynamicProgramLoadHuffmanDecode30.dllExecuteHuffmanDecode30(hdlDortanexHuffmanDll, surfHuffman, pResBuf, iWidth, iHeight, pDataLenRGBPtr, pHuffCode, pHuffLen, pHuffInit, isDecodeFloat32);
            }
            catch (SystemException ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                throw;
            }

            if (RtnVal != 0) { throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman"); }
            // The four blocks are freed once the result has been checked as zero.
            Marshal.FreeCoTaskMem(pHuffCode);
            Marshal.FreeCoTaskMem(pHuffLen);
            Marshal.FreeCoTaskMem(pHuffInit);
            Marshal.FreeCoTaskMem(pDataLenRGBPtr);
            DortanexPhotoProUtility.garbageCollect();
        }
        /// <summary>
        /// Get Huffman 30 Header
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="imgIniValRGB"></param>
        /// <param name="huffTblLen"></param>
        /// <param name="huffTblCod"></param>
        /// <param name="pressDataLenRGB"></param>
        /// <returns></returns>
        private EmReturn getHuffman30Header(FileIOReadWrite fileRead, Int16[] imgIniValRGB, Int16[] huffTblCod, Int16[] huffTblLen, Int32[] pressDataLenRGB)
        {
            EmReturn emRet = EmReturn.OK;

            // Because the caller passes arrays positionally, this first loop fills the caller's
            // 4-entry array, keeping only the low 10 bits of each word: 0xFC05 becomes 0x005.
            UInt16 var_i = 0;
            for (Int32 loop_i = 0; loop_i < imgIniValRGB.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref var_i);
                imgIniValRGB[loop_i] = (Int16)(var_i & 0x3FF);
            }
            var_i = 0;
            // Each table word carries a 12-bit code above a 4-bit length: 0x1A3 gives code 0x1A
            // and length 3. Both output arrays share the index, so the length array must be at
            // least as long as the code array.
            for (Int32 loop_i = 0; loop_i < huffTblCod.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref var_i);
                huffTblCod[loop_i] = (Int16)(var_i >> 4);
                huffTblLen[loop_i] = (Int16)(var_i & 15);
            }
            // Three 32-bit compressed lengths follow; each read overwrites emRet, so the returned
            // status reflects only the last read.
            for (Int32 loop_i = 0; loop_i < pressDataLenRGB.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref pressDataLenRGB[loop_i]);
            }
            return emRet;
        }
        /// <summary>
        /// Huffman 0.6 decode
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="fileRead"></param>
        /// <param name="ima2Offset"></param>
        /// <param name="uiDataSize"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="surfHuffman"></param>
        /// <param name="iUnCompSize"></param>
        /// <returns></returns>
        private EmReturn huffman06(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, UInt32 ima2Offset, UInt32 uiDataSize, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn emRet = EmReturn.OK;
            Byte[] rawData = null;
            UInt32 iCols = 0;
            UInt32 iRows = 0;
            UInt32 uiHuffmanBits = 10;//huffman 06
            Int32[] pCodewordTable = null;
            Int32[] pRowPtrTable = null;
            Int16[] pDPCMTable = null;
            Boolean bLutMode = true;
            UInt32 uiSizeDPCM = 0;
            Int16[] pLineDPCM = null;
            Byte[] pLineHuff = null;
            UInt32 uiCodewords = 0;

            // All tables and the compressed payload come from getHuffman06Header, which also sets
            // the code width to 10 bits (1,024 codewords) and turns LUT mode on, replacing the
            // initial values here.
            emRet = this.getHuffman06Header(fileInfo, fileRead, rawImageInfo, ref rawData, ref iCols, ref iRows, ref uiHuffmanBits, ref pCodewordTable, ref pRowPtrTable, ref pDPCMTable, ref bLutMode, ref uiSizeDPCM, ref pLineDPCM, ref pLineHuff, ref uiCodewords);
            if (EmReturn.OK != emRet) { return emRet; }

            // Format 6 always decodes to 16-bit samples, three per pixel: 4,000 columns give
            // 24,000 bytes per row.
            Int32 ushortFlag = (int)rawImageInfo.imageColumns * 2 * 3; // true ii etc..
            iUnCompSize = (int)(ushortFlag * rawImageInfo.imageRows);

            HuffmanDecode06DllCall(hdlDortanexHuffmanDll, rawData, iCols, iRows, uiHuffmanBits, pCodewordTable, pRowPtrTable, pDPCMTable, bLutMode, pLineDPCM, pLineHuff, uiSizeDPCM, uiCodewords, rawImageInfo.rawImage, surfHuffman);
            DortanexPhotoProUtility.garbageCollect();

            return emRet;
        }
        /// <summary>
        /// Huffman 0.6 decode Call
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="rawData"></param>
        /// <param name="iCols"></param>
        /// <param name="iRows"></param>
        /// <param name="uiHuffmanBits"></param>
        /// <param name="pCodewordTable"></param>
        /// <param name="pRowPtrTable"></param>
        /// <param name="pDPCMTable"></param>
        /// <param name="bLutMode"></param>
        /// <param name="pLineDPCM"></param>
        /// <param name="pLineHuff"></param>
        /// <param name="uiSizeDPCM"></param>
        /// <param name="uiCodewords"></param>
        /// <param name="resData"></param>
        /// <param name="surfHuffman"></param>
        private static void HuffmanDecode06DllCall(UnManagedDll hdlDortanexHuffmanDll, Byte[] rawData, UInt32 iCols, UInt32 iRows, UInt32 uiHuffmanBits, Int32[] pCodewordTable, Int32[] pRowPtrTable, Int16[] pDPCMTable, Boolean bLutMode, Int16[] pLineDPCM, Byte[] pLineHuff, UInt32 uiSizeDPCM, UInt32 uiCodewords, IntPtr resData, IntPtr surfHuffman)
        {
            IntPtr pDecodeCodeWordTable = IntPtr.Zero;
            IntPtr pDecodeRowPtrTable = IntPtr.Zero;
            IntPtr pDecodeDPCMTable = IntPtr.Zero;
            IntPtr pDecodeLineDPCM = IntPtr.Zero;
            IntPtr pDecodeLineHuff = IntPtr.Zero;
            IntPtr huffBitMask = IntPtr.Zero;
            // The unmanaged side takes LUT mode as an unsigned 1 or 0 rather than a managed
            // Boolean.
            UInt32 bLutMode2 = 1;
            if (bLutMode)
            {
                bLutMode2 = 1;
            }
            else
            {
                bLutMode2 = 0;
            }

            Int32 RtnVal = 0;
            try
            {
                // Block sizes follow the element sizes (4 bytes for the codeword and row-pointer
                // tables, 2 for the DPCM arrays); Marshal.SizeOf(typeof(Char)) is 1, the
                // marshalled ANSI size, so pLineHuff gets one byte per element.
                pDecodeCodeWordTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * pCodewordTable.Length);
                pDecodeRowPtrTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * pRowPtrTable.Length);
                pDecodeDPCMTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pDPCMTable.Length);
                pDecodeLineDPCM = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pLineDPCM.Length);
                pDecodeLineHuff = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * pLineHuff.Length);

                // Unlike the other decoders, the compressed payload is written into surfHuffman
                // here from a managed array, so surfHuffman must hold at least rawData.Length
                // bytes.
                Marshal.Copy(rawData, 0, surfHuffman, rawData.Length);

                Marshal.Copy(pCodewordTable, 0, pDecodeCodeWordTable, pCodewordTable.Length);
                Marshal.Copy(pRowPtrTable, 0, pDecodeRowPtrTable, pRowPtrTable.Length);
                Marshal.Copy(pDPCMTable, 0, pDecodeDPCMTable, pDPCMTable.Length);
                Marshal.Copy(pLineDPCM, 0, pDecodeLineDPCM, pLineDPCM.Length);
                Marshal.Copy(pLineHuff, 0, pDecodeLineHuff, pLineHuff.Length);

                RtnVal = DynamicProgramLoadHuffmanDecode06.dllExecuteHuffmanDecode06(hdlDortanexHuffmanDll, surfHuffman, iCols, iRows, uiHuffmanBits, pDecodeCodeWordTable, pDecodeRowPtrTable, pDecodeDPCMTable, bLutMode2, pDecodeLineDPCM, pDecodeLineHuff, uiSizeDPCM, uiCodewords, resData);
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block frees every block whether the call succeeded or threw;
                // FreeCoTaskMem accepts IntPtr.Zero, so a failure partway through allocation is
                // covered too.
                Marshal.FreeCoTaskMem(pDecodeCodeWordTable);
                Marshal.FreeCoTaskMem(pDecodeRowPtrTable);
                Marshal.FreeCoTaskMem(pDecodeDPCMTable);
                Marshal.FreeCoTaskMem(pDecodeLineDPCM);
                Marshal.FreeCoTaskMem(pDecodeLineHuff);
                DortanexPhotoProUtility.garbageCollect();
            }
            // A nonzero result is turned into an exception only after cleanup has run.
            if (RtnVal != 0) { throw new ArgumentException("DynamicProgramLoadHuffmanDecode06.dllExecuteInitHuffman"); }
        }
        /// <summary>
        /// Get Huffman06 header
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="fileRead"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="rawData"></param>
        /// <param name="iCols"></param>
        /// <param name="iRows"></param>
        /// <param name="uiHuffmanBits"></param>
        /// <param name="pCodewordTable"></param>
        /// <param name="pRowPtrTable"></param>
        /// <param name="pDPCMTable"></param>
        /// <param name="bLutMode"></param>
        /// <param name="uiSizeDPCM"></param>
        /// <param name="pLineDPCM"></param>
        /// <param name="pLineHuff"></param>
        /// <param name="uiCodewords"></param>
        /// <returns></returns>
        private EmReturn getHuffman06Header(ImageFileInfo fileInfo, FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref Byte[] rawData, ref UInt32 iCols, ref UInt32 iRows, ref UInt32 uiHuffmanBits, ref Int32[] pCodewordTable, ref Int32[] pRowPtrTable, ref Int16[] pDPCMTable, ref Boolean bLutMode, ref UInt32 uiSizeDPCM, ref Int16[] pLineDPCM, ref Byte[] pLineHuff, ref UInt32 uiCodewords)
        {
            EmReturn emRet = EmReturn.OK;
            //huffman06
            iCols = rawImageInfo.imageColumns;
            iRows = rawImageInfo.imageRows;
            bLutMode = true;
            uiHuffmanBits = 10;
            // 1 << 10 = 1,024 codewords, which sizes both the DPCM lookup table and the codeword
            // table.
            uiCodewords = (UInt32)(1 << (int)uiHuffmanBits);

            // 32X7Mark_II 대응(HCV)
            long presentPosition  = fileRead.getPresentPosition();
            Int32 offsetPosition = 0;
            UInt64 totalSize = 0;
            // 4개의 entry 중 가장 데이터 크기가 큰 것을 HCV 데이터로 본다.
            for (Int32 index = 0; index < fileInfo.Directory.entry.Count; index++)
            {
                if (totalSize < fileInfo.Directory.entry[index].Length)
                {
                    totalSize = fileInfo.Directory.entry[index].Length;
                    offsetPosition = index;
                }
            }

            // The payload size is the chosen entry's length minus the 28-byte section header.
            UInt32 uiDataSize = fileInfo.Directory.entry[offsetPosition].Length - 28;

            // The payload runs DPCM table (1,024 × 2 bytes), codeword table (1,024 × 4), row data,
            // then one 4-byte row pointer per row; iRLenMax is the room left for row data.
            // Example: payload 1,000,000 bytes and 1,000 rows give 1,000,000 − 4,096 − 4,000 −
            // 2,048 = 989,856 bytes.
            UInt32 uiRowPtrLen = sizeof(UInt32) * rawImageInfo.imageRows;
            Int32 iRLenMax = (Int32)uiDataSize - (Int32)(uiCodewords * sizeof(UInt32)) - (Int32)uiRowPtrLen;
            if (bLutMode) { iRLenMax -= (Int32)uiCodewords * sizeof(Int16); }
            // ra is the file position of the row-pointer table, the last 4 × rows bytes of the
            // payload; a negative value means the sizes do not fit and FILE_ERROR is returned.
            Int64 ra = presentPosition + uiDataSize - uiRowPtrLen;
            Int32 iDataLenMax = 0;
            Int32 presentPos2 = 0;

            if (ra < 0) { return EmReturn.FILE_ERROR; }
            fileRead.seek(ra);
            // One extra slot holds iRLenMax as an end sentinel, so the last row's length is
            // measured like the others.
            pRowPtrTable = new Int32[rawImageInfo.imageRows + 1];
            pRowPtrTable[rawImageInfo.imageRows] = iRLenMax;

            // Row pointers are offsets into the row data; the largest gap between consecutive
            // pointers, starting from 0, is the longest compressed row. Example: pointers 0, 300,
            // 750 with sentinel 1,000 give gaps 0, 300, 450 and 250, so iDataLenMax is 450.
            for (UInt32 iLop = 0; iLop < rawImageInfo.imageRows; iLop++)
            {
                fileRead.readValue(ref pRowPtrTable[iLop]);

                if ((pRowPtrTable[iLop] - presentPos2) > iDataLenMax)
                {
                    iDataLenMax = pRowPtrTable[iLop] - presentPos2;
                }
                presentPos2 = pRowPtrTable[iLop];
            }
            if ((pRowPtrTable[rawImageInfo.imageRows] - presentPos2) > iDataLenMax)
            {
                iDataLenMax = pRowPtrTable[rawImageInfo.imageRows] - presentPos2;
            }
            // Returns to the payload start, where the DPCM table comes first when LUT mode is on.
            fileRead.seek(presentPosition);

            if (bLutMode)
            {
                pDPCMTable = new Int16[uiCodewords];
                for (UInt32 iLop = 0; iLop < uiCodewords; iLop++)
                {
                    fileRead.readValue(ref pDPCMTable[iLop]);
                }
            }

            pCodewordTable = new Int32[uiCodewords];
            for (UInt32 iLop = 0; iLop < uiCodewords; iLop++)
            {
                fileRead.readValue(ref pCodewordTable[iLop]);
            }
            // The per-line DPCM buffer holds three values per column, and pLineHuff is sized to
            // the longest compressed row found above.
            uiSizeDPCM = rawImageInfo.imageColumns * 3;
            pLineDPCM = new Int16[uiSizeDPCM];
            pLineHuff = new Byte[iDataLenMax];

            // Data Copy
            rawData = new Byte[iRLenMax];
            fileRead.readBytes(ref rawData);

            return emRet;
        }
        /// <summary>
        /// Read RawData
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private EmReturn getRawData(FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref Byte[] rawData)
        {
            EmReturn emRet = EmReturn.OK;
            // Reads as many bytes as the array holds from the reader's current position, so
            // callers size the array to set the read length; the chunked copies rely on each call
            // continuing where the last stopped.
            Int64 tmpOffset = fileRead.getPresentPosition();
            emRet = fileRead.readBytes(ref rawData); // Data Copy
            return emRet;
        }
        /// <summary>
        /// Get Lens Data
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getLensData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // Lens 파일 Open
            // 해당 경로에 .lpi 파일 lensModel+".lpi"

            // get lensModel
            String lensModel = null;
            // The lens name comes from the lens-model tag, falling back to the lens-ID tag, and
            // becomes the file name, so lensFilePath + "/" + name + ".lpi" must match a file
            // exactly.
            emRet = fileInfo.getTagValue(EmTagID.TAG_PROP_LENSMODEL, ref lensModel);
            if (EmReturn.OK != emRet)
            {
                emRet = fileInfo.getTagValue(EmTagID.TAG_LENSID, ref lensModel);
            }

            String strLensFilePath = lensFilePath + "/" + lensModel + ".lpi";

            // A missing profile returns NOT_EXIST, which readX3iRawImage overwrites, so lens data
            // stays optional.
            if (System.IO.File.Exists(strLensFilePath) == false)
            {
                return EmReturn.NOT_EXIST;
            }

FileIOReadWrite fileRead = new FileIOReadWrite();
fileRead.openRead(strLensFilePath);
            // m_lensInfo is resized to the whole file and filled from it, then replaced by the
            // decoded result on success.
            UInt32 lensSize = fileRead.getFileSize();
            rawImageInfo.reSizeLensInfo((Int32)lensSize);
            emRet = fileRead.readBytes(ref rawImageInfo.m_lensInfo);
            if (EmReturn.OK != emRet)
            {
                return emRet;
            }
            fileRead.close();
            // The decoder writes into a fixed 30,000-byte buffer; on success that whole buffer
            // becomes m_lensInfo, so consumers see 30,000 bytes whatever the decoded length.
            byte[] pResBuf = new byte[30000];
            UInt32 iDataSize = (UInt32)rawImageInfo.m_lensInfo.Length;
            emRet = (EmReturn)HuffmanDecodeLensDllCall(hdlDortanexHuffmanDll, rawImageInfo.m_lensInfo, iDataSize, ref pResBuf);
            if (emRet == EmReturn.OK)
            {
                rawImageInfo.m_lensInfo = pResBuf;
            }
            else
            {
                // On a decode failure m_lensInfo keeps the file's raw bytes and NOT_EXIST is
                // reported.
                DortanexPhotoProUtility.Log("LensData was corrupted. Ignore lensData.", false);
                return EmReturn.NOT_EXIST;
            }
            DortanexPhotoProUtility.garbageCollect();
            return emRet;
        }
        /// <summary>
        /// Get Cam file Data
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getCamFileData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, RawImageInfo rawImageInfo)
        {
            EmReturn emRet = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // The file is reopened by name, independent of the pixel reader closed earlier.
            emRet = fileRead.openRead(fileInfo.FileName);
            if (emRet != EmReturn.OK) { return emRet; }

            Byte[] secId = new Byte[sizeof(UInt32)];
            UInt32 secVersion = 0;
            UInt32 secDataType = 0;
            UInt32 secDataSize = 0;
            Int64 camfOffset = 0;
            // If no directory entry is CAMF, the header reader returns OK with every field still
            // zero, so secDataType is 0 and the scrambled-block path runs with camfOffset 0.
            emRet = this.getCamFileHeader(fileRead, fileInfo, ref secId, ref secVersion, ref secDataType, ref secDataSize, ref camfOffset);
            if (emRet != EmReturn.OK)
            {
                fileRead.close();
                return emRet;
            }

            // The section's data type chooses the reader: type 4 is decoded in managed code, type
            // 5 by the unmanaged library, and any other value as a scrambled block; each branch
            // closes the reader before returning.
            if (secDataType == 4)
            {
                // 2014년 6월 4일 현재
                // [17] Holdlight, [18] Merrill, [23] DPQuattro 지원 모델임.
                emRet = this.getCamHuffman4(fileRead, fileInfo, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return emRet;
            }
            else if (secDataType == 5)
            {
                // 2014년 6월 4일 현재 
                // [28] SDQuatttro, [29] SDQuattroH
                emRet = this.getCamHuffman5(hdlDortanexHuffmanDll, fileRead, fileInfo, secVersion, secDataType, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return emRet;
            }

            emRet = this.getCamEncrypted2(fileRead, fileInfo, camfOffset, rawImageInfo);
            fileRead.close();
            return emRet;
        }
        /// <summary>
        /// Read CamFileHeader
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="secId"></param>
        /// <param name="secVersion"></param>
        /// <param name="secDataType"></param>
        /// <param name="secDataSize"></param>
        /// <param name="camfOffset"></param>
        /// <returns></returns>
        private EmReturn getCamFileHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref Byte[] secId, ref UInt32 secVersion, ref UInt32 secDataType, ref UInt32 secDataSize, ref Int64 camfOffset)
        {
            EmReturn emRet = EmReturn.OK;

            // Only the first CAMF entry is read; its header is a 4-byte id and three UInt32
            // fields, 16 bytes in all, which is why later steps seek to camfOffset + 16.
            foreach (DirectorySectionEntry e in fileInfo.Directory.entry)
            {
                if (e.Type == "CAMF")
                {
                    // The seek positions the reader and is checked, so an offset past the file
                    // stops here.
                    emRet = fileRead.seek(e.Offset);
                    if (emRet != EmReturn.OK) { return emRet; }
                    camfOffset = (Int64)e.Offset;
                    emRet = fileRead.readBytes(ref secId);
                    if (emRet != EmReturn.OK) { return emRet; }
                    emRet = fileRead.readValue(ref secVersion);
                    if (emRet != EmReturn.OK) { return emRet; }
                    emRet = fileRead.readValue(ref secDataType);
                    if (emRet != EmReturn.OK) { return emRet; }
                    emRet = fileRead.readValue(ref secDataSize);
                    if (emRet != EmReturn.OK) { return emRet; }
                    break;
                }
            }
            return emRet;
        }
        /// <summary>
        /// Get Cam file Huffman 4
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="camfOffset"></param>
        /// <param name="secDataSize"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getCamHuffman4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, Int64 camfOffset, UInt32 secDataSize, RawImageInfo rawImageInfo)
        {

            EmReturn emRet = EmReturn.OK;
            UInt32 DefInit = 0;
            UInt32 imgInit = 0;
            UInt32 Cols = 0;
            UInt32 Rows = 0;
            UInt16[] HuffTable = new UInt16[14];
            UInt32 CompressedSize = 0;
            // The compression header after the 16-byte section header is 2 + 2 + 4 + 4 + 14 × 2 +
            // 4 = 44 bytes; nStartOffset is the first coded byte after it.
            emRet = this.getComHuffman4Head(fileRead, ref DefInit, ref imgInit, ref Cols, ref Rows, ref HuffTable, ref CompressedSize);
            if (emRet != EmReturn.OK) { return emRet; }
            UInt64 nStartOffset = (UInt64)fileRead.getPresentPosition();
            UInt64 nFilePointer = fileRead.getFileSize();

            emRet = fileRead.seek(camfOffset + 16); // 16 = secId + secversion + secdata Type
            if (emRet != EmReturn.OK) { return emRet; }

            // Output words needed for rows × columns 12-bit samples: 1.5 bytes each, halved for
            // 16-bit words. Example: 100 × 100 gives 10,000 × 12 / 8 = 15,000 bytes, 7,500 words.
            UInt32 uiHuffSize = (Rows * Cols * 12 / 8) / 2;

            UInt16 iAllCol = (UInt16)Cols;
            UInt16 iAllRow = (UInt16)Rows;
            UInt64 iCnt2 = 0;
            UInt16 img0 = (UInt16)(DefInit);
            UInt16[] huffCode = new UInt16[13];
            UInt16[] bitLength = new UInt16[13];
            // Only 13 of the 14 table words are used; each splits into a 12-bit code (bits 4–15)
            // and a 4-bit length (bits 0–3).
            for (int i = 0; i < 13; i++)
            {
                UInt16 code = HuffTable[i];
                bitLength[i] = (UInt16)(code & 0xF);
                huffCode[i] = (UInt16)((code & 0xFFF0) >> 4);
            }

            // one row of compressed data is buffered at a time
            Byte[] pTmpData = new Byte[iAllCol * 2];
            UInt32 varU32 = 0;
            Byte bit = 0;
            UInt32 iPos = 0;
            UInt64 pData = 0;
            UInt16 iCombData = 0;
            Int16[] pdatatmp = new Int16[2];
            Int16[,] pData2 = new Int16[2, 2];
            // Each row's coded bytes are loaded into pTmpData from readOffset; the buffer is
            // columns × 2 bytes, so a row's codes plus PackBitStream's 4-byte lookahead must fit
            // in it.
            Int64 readOffset = (Int64)nStartOffset;
            fileRead.seek(readOffset);
            fileRead.readBytes(ref pTmpData);

            UInt16[] tmpdata = new UInt16[uiHuffSize];
            for (int i = 0; i < uiHuffSize; i++)
            {
                tmpdata[i] = 0;
            }

            Int32 cnt = 0;
            bit = 0;
            pData = 0;
            varU32 = 0;
            UInt32 col = 0;
            UInt32 row = 0;
            UInt32 count = 0;
            // Decoding ends at the last row, at the first code not found in the table, or at a
            // sample outside 0–4,095; words not reached keep their zero.
            while (col < iAllCol && row < iAllRow)
            {
                PackBitStream(pTmpData, pData, bit, ref varU32);
                if (!SearchHuffTable(varU32, huffCode, bitLength, ref iPos))
                {
                    break;
                }
                // Prediction: the first two columns of the first two rows use DefInit; later rows'
                // first two columns use the value two rows up in the same column (pData2 is
                // indexed by column and row parity); all other columns use the value two columns
                // to the left (pdatatmp by column parity).
                if (col < 2 && row < 2)
                {
                    iCombData = img0;
                }
                else if (col < 2)
                {
                    iCombData = (UInt16)pData2[col & 1, row & 1];
                }
                else
                {
                    iCombData = (UInt16)pdatatmp[col & 1];
                }
                // After the code come iPos difference bits: shifting left by the code length drops
                // the code, and shifting right by 32 − iPos keeps those bits, so the matched table
                // index is also the difference's bit count.
                varU32 <<= bitLength[iPos];
                varU32 >>= 32 - (Int32)iPos;

                Int16 varb = 0;
                // A value with its top bit set is a positive difference; otherwise it stands for
                // value + 1 − 2^iPos. Example with iPos 3: bits 101 give +5, bits 010 give 2 + 1 −
                // 8 = −5. Index 0 means no difference bits and a difference of 0.
                if (iPos == 0)
                {
                    varb = 0;
                }
                else if (varU32 >= (UInt32)(1 << ((Int32)iPos - 1)))
                {
                    varb = (Int16)varU32;
                }
                else
                {
                    varb = (Int16)((Int32)(1 + varU32) - (1 << (Int32)iPos));
                }
                varb += (Int16)iCombData;

                // Samples must fit 12 bits; any other value ends decoding for the whole block.
                if (varb >= 4096 || varb < 0) { break; }

                pdatatmp[col & 1] = (Int16)(varb & 4095);

                if (col < 2) { pData2[col & 1, row & 1] = (Int16)(varb & 4095); }

                // The bit cursor moves by code length plus difference bits: whole bytes advance
                // pData, the remainder stays in bit. Example: bit 5, length 3, iPos 4 make 12
                // bits, so pData grows by 1 and bit becomes 4.
                pData += (UInt64)((bit + bitLength[iPos] + (Int64)iPos) / 8);

                bit = (Byte)((bit + bitLength[iPos] + (Int64)iPos) % 8);

                UInt16 tmpData = (UInt16)varb;
                // Four samples fill three words as count cycles 0–3. With samples A, B, C, D
                // written as nibbles high to low (A2 A1 A0 and so on), the words become A0 B2 A2
                // A1, then C2 C1 B1 B0, then D1 D0 C0 D2.
                switch (count)
                {
                    case 0:
                        tmpdata[cnt] = (UInt16)((tmpData >> 4) & 0xFF);
                        tmpdata[cnt] |= (UInt16)((tmpData << 12) & 0xF000);
                        count = 1;
                        break;
                    case 1:
                        tmpdata[cnt] |= (UInt16)((tmpData & 0xF00));
                        cnt++;
                        tmpdata[cnt] = (UInt16)((tmpData) & 0xFF);
                        count = 2;
                        break;
                    case 2:
                        tmpdata[cnt] |= (UInt16)(((tmpData << 4) & 0xFF00));
                        cnt++;
                        tmpdata[cnt] = (UInt16)((tmpData << 4) & 0xF0);
                        count = 3;
                        break;
                    case 3:
                        tmpdata[cnt] |= (UInt16)(((tmpData << 8) & 0xFF00));
                        tmpdata[cnt] |= (UInt16)(((tmpData >> 8) & 0xF));
                        cnt++;
                        count = 0;
                        break;
                    default:
                        break;
                }

                col++;
                // At a row's end the next row is loaded from where this row's codes ended; bit is
                // not reset, so a row's codes can begin inside the byte where the previous row
                // stopped.
                if (col == iAllCol)
                {
                    readOffset += (Int64)pData;
                    iCnt2 += pData;
                    fileRead.seek(readOffset);
                    fileRead.readBytes(ref pTmpData);
                    pData = 0;
                    col = 0;
                    row++;
                }
            } // End of While

            if (pTmpData != null)
            {
                pTmpData = null;
            }

            // Clears the words past the first secDataSize bytes up to the full packed size.
            // Example: a 100 × 100 image (15,000 bytes) with secDataSize 10,000 zeroes words 5,000
            // through 7,499.
            UInt32 start = secDataSize;
            UInt32 iFillSize = (Rows * Cols * 12) / 8 - start;
            UInt32 iFillSize2 = start / 2;

            //Padding
            for (uint z = iFillSize2; z < iFillSize2 + iFillSize / 2; z++)
            {
                tmpdata[z] = 0;
            }

            // camFile is a fixed 10,240,000-byte buffer (Marshal.SizeOf(typeof(Char)) is 1); only
            // the first 2 × uiHuffSize bytes are filled and the rest stay zero.
            rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(Char)) * (10240 * 1000)];

            Byte[] tmpdata2 = new Byte[2];
            for (int z = 0; z < tmpdata.Length; z++)
            {
                // Each word is split into two bytes by the reader's ushortToBytes, so the byte
                // order inside camFile follows that helper.
                fileRead.ushortToBytes(tmpdata[z], ref tmpdata2);

                rawImageInfo.camFile[z * 2] = tmpdata2[0];
                rawImageInfo.camFile[(z * 2) + 1] = tmpdata2[1];
            }

            tmpdata = null;

            return emRet;
        }
        /// <summary>
        /// Pack ByteS tream
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pDataPos"></param>
        /// <param name="iBit"></param>
        /// <param name="iCode"></param>
        private void PackBitStream(Byte[] pData, UInt64 pDataPos, Byte iBit, ref UInt32 iCode)
        {
            // Loads four bytes at pDataPos as a big-endian 32-bit value, then shifts out the iBit
            // bits already consumed so the next unread bit sits at bit 31; pDataPos + 3 must lie
            // inside the buffer.
            iCode = (UInt32)(pData[pDataPos] << 24) | (UInt32)(pData[pDataPos + 1] << 16) | (UInt32)(pData[pDataPos + 2] << 8) | ((UInt32)(pData[pDataPos + 3]));
            if (iBit != 0) { iCode <<= iBit; }
        }
        /// <summary>
        /// Search Huff Table
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="CodeList"></param>
        /// <param name="CodeLen"></param>
        /// <param name="iPos"></param>
        /// <returns></returns>
        private Boolean SearchHuffTable(UInt32 Code, UInt16[] CodeList, UInt16[] CodeLen, ref UInt32 iPos)
        {
            // Entry n has its top n bits set and entry 0 is empty, so a code of length n is
            // compared on the top n bits of the stream word.
            UInt32[] pHuffTable = { 0, 0x80000000, 0xC0000000, 0xE0000000, 0xF0000000, 0xF8000000, 0xFC000000, 0xFE000000, 0xFF000000, 0xFF800000, 0xFFC00000, 0xFFE00000, 0xFFF00000 };
            for (UInt32 nPos = 0; nPos < 13; nPos++)
            {
                Int32 iBitLen = CodeLen[nPos];
                // Entries are tried in table order and the first match wins; any entry whose
                // length is outside 1–12 ends the search with false, even if a later entry would
                // match.
                if (iBitLen > 12 || iBitLen < 1)
                {
                    return false;
                }
                UInt32 pDataBitMask = pHuffTable[iBitLen];
                // Codes are 12 bits wide and left-aligned: shifting by 20 puts the code's top bit
                // at bit 31. Example: code 0x400 with length 2 gives 0x40000000 under mask
                // 0xC0000000, matching any stream word starting with bits 01.
                UInt32 CmpData = (UInt32)(CodeList[nPos] << 20) & pDataBitMask;
                if ((Code & pDataBitMask) == (CmpData & pDataBitMask))
                {
                    iPos = nPos;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Get Cam Huffman 4 Head
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="DefInit"></param>
        /// <param name="imgInit"></param>
        /// <param name="Cols"></param>
        /// <param name="Rows"></param>
        /// <param name="HuffTable"></param>
        /// <param name="CompressedSize"></param>
        /// <returns></returns>
        private EmReturn getComHuffman4Head(FileIOReadWrite fileRead, ref UInt32 DefInit, ref UInt32 imgInit, ref UInt32 Cols, ref UInt32 Rows, ref UInt16[] HuffTable, ref UInt32 CompressedSize)
        {
            EmReturn emRet = EmReturn.OK;
            UInt16 var16 = 0;
            
            // Fields are read in file order: two 16-bit initial values, 32-bit columns and rows,
            // 14 16-bit table words and a 32-bit compressed size; the first failed read is
            // returned at once.
            emRet = fileRead.readValue(ref var16);
            if (emRet != EmReturn.OK) { return emRet; }
            DefInit = var16;
            emRet = fileRead.readValue(ref var16);
            if (emRet != EmReturn.OK) { return emRet; }
            imgInit = var16;
            emRet = fileRead.readValue(ref Cols);
            if (emRet != EmReturn.OK) { return emRet; }
            emRet = fileRead.readValue(ref Rows);
            if (emRet != EmReturn.OK) { return emRet; }
            for (int lop = 0; lop < 14; lop++)
            {
                emRet = fileRead.readValue(ref HuffTable[lop]);
                if (emRet != EmReturn.OK) { return emRet; }
            }
           
            emRet = fileRead.readValue(ref CompressedSize);
            return emRet;
        }
        /// <summary>
        /// Get Cam Huffman 5 Head
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="DefInit"></param>
        /// <param name="imgInit"></param>
        /// <param name="Cols"></param>
        /// <param name="Rows"></param>
        /// <param name="HuffTable"></param>
        /// <param name="CompressedSize"></param>
        /// <returns></returns>
        private EmReturn getComHuffman5Head(FileIOReadWrite fileRead, ref UInt16 DefInit, ref UInt16 imgInit, ref UInt32 Cols, ref UInt32 Rows, ref UInt16[] HuffTable, ref UInt32 CompressedSize)
        {
            EmReturn emRet = EmReturn.OK;
            UInt16 var16 = 0;
            // Reads the same 44-byte layout as the type-4 head; only the two initial values are
            // kept as UInt16.
            emRet = fileRead.readValue(ref var16);
            if (emRet != EmReturn.OK) { return emRet; }
            DefInit = var16;
            emRet = fileRead.readValue(ref var16);
            if (emRet != EmReturn.OK) { return emRet; }
            imgInit = var16;
            emRet = fileRead.readValue(ref Cols);
            if (emRet != EmReturn.OK) { return emRet; }
            emRet = fileRead.readValue(ref Rows);
            if (emRet != EmReturn.OK) { return emRet; }
            for (int lop = 0; lop < 14; lop++)
            {
                emRet = fileRead.readValue(ref HuffTable[lop]);
                if (emRet != EmReturn.OK) { return emRet; }
            }
            emRet = fileRead.readValue(ref CompressedSize);
            return emRet;
        }
        /// <summary>
        /// Get Cam Huffman5
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="camfOffset"></param>
        /// <param name="secDataSize"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getCamHuffman5(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileRead, ImageFileInfo fileInfo, UInt32 secVersion, UInt32 secDataType, Int64 camfOffset, UInt32 secDataSize, RawImageInfo rawImageInfo)
        {

            EmReturn emRet = EmReturn.OK;
            UInt16 DefInit = 0;
            UInt16 imgInit = 0;
            UInt32 Cols = 0;
            UInt32 Rows = 0;
            UInt16[] HuffTable = new UInt16[14];
            UInt32 CompressedSize = 0;
            emRet = this.getComHuffman5Head(fileRead, ref DefInit, ref imgInit, ref Cols, ref Rows, ref HuffTable, ref CompressedSize);
            if (emRet != EmReturn.OK) { return emRet; }
            // Only nine table words are used; each gives a length from bits 0–3 and, unlike type
            // 4, a code from bits 12–15 only. Example: 0xA123 gives code 0xA and length 3.
            UInt16[] huffCode = new UInt16[9];
            UInt16[] bitLength = new UInt16[9];
            for (int zz = 0; zz < 9; zz++)
            {
                UInt16 code = HuffTable[zz];
                bitLength[zz] = (UInt16)(code & 0xF);
                huffCode[zz] = (UInt16)((code & 0xFFF0) >> 12);
            }

            IntPtr pCodeAddress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * huffCode.Length);
            IntPtr huffCodeLengthAddress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * bitLength.Length);

            // Marshal.Copy takes short arrays but not UInt16 arrays, so each table is converted
            // before copying.
            Marshal.Copy(huffCode.Cast<short>().ToArray(), 0, pCodeAddress, huffCode.Length);
            Marshal.Copy(bitLength.Cast<short>().ToArray(), 0, huffCodeLengthAddress, bitLength.Length);

            // The coded data, CompressedSize bytes from just after the 44-byte head, is copied
            // into unmanaged memory for the decoder.
            IntPtr srcBufAddress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * (int)CompressedSize);

            FileIOUtility.smallByteCopyFromFileToIntPtr(fileRead, srcBufAddress, (int)CompressedSize);

            // The output buffer is a fixed 8,764,600 bytes (Marshal.SizeOf(typeof(Char)) is 1),
            // and on success all of it is copied to camFile however much the decoder wrote.
            IntPtr DstBufAddress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * 8764600);
            IntPtr defInitAddress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * HuffTable.Length);
            Marshal.Copy(HuffTable.Cast<short>().ToArray(), 0, defInitAddress, HuffTable.Length);
            try
            {
                // The library's integer result is cast to EmReturn, so only a value equal to
                // EmReturn.OK fills camFile.
                emRet = (EmReturn)DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecodeCAMF_forM7(hdlDortanexHuffmanDll, srcBufAddress, DstBufAddress, secVersion, secDataType, secDataSize, DefInit, imgInit, Cols, Rows, pCodeAddress, huffCodeLengthAddress, IntPtr.Zero, CompressedSize);

                if (emRet == EmReturn.OK)
                {
                    rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(Char)) * 8764600];

                    Marshal.Copy(DstBufAddress, rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                }
                return emRet;
            }
            catch (Exception ex)
            {
                // Any exception from the call becomes NG; the finally block frees all five blocks
                // on every path, including the return inside the try.
                emRet = EmReturn.NG;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pCodeAddress);
                Marshal.FreeCoTaskMem(huffCodeLengthAddress);
                Marshal.FreeCoTaskMem(srcBufAddress);
                Marshal.FreeCoTaskMem(defInitAddress);
                Marshal.FreeCoTaskMem(DstBufAddress);
            }
            return emRet;
        }

        /// <summary>
        /// Get CAM File Encrypted 2
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="camfOffset"></param>
        /// <param name="rawImageInfo"></param>
        /// <returns></returns>
        private EmReturn getCamEncrypted2(FileIOReadWrite fileRead, ImageFileInfo fileInfo, Int64 camfOffset, RawImageInfo rawImageInfo)
        {
            EmReturn emRet = EmReturn.OK;
            Boolean firstDataIsEncrypted = true;
            UInt32 encryptedDirSize = 0;
            // The CAMF length comes from the directory reached through the file's last four bytes,
            // not from the section header.
            emRet = this.getCamEncryptedDir(fileRead, ref encryptedDirSize);
            if (emRet != EmReturn.OK) { return emRet; }
            // The 16-byte section header and the 12-byte scrambling header (three UInt32 reads
            // below) are removed from the directory length; the arithmetic is unsigned, so a
            // length under 28 wraps around.
            UInt32 camfDataSize = encryptedDirSize - 16U - 12U; // id 8byte + dirTypeId + dirLen
            emRet = fileRead.seek(camfOffset + 16); // secId (8bytes) + secVersion(4) + dataType (4)
            if (emRet != EmReturn.OK) { return emRet; }

            UInt32 encAlgorithmId = 0;
            UInt32 encAlgorithmVersion = 0;
            UInt32 encFirstDataSeed = 0;

            emRet = this.getEncryptedCAMbHeader(fileRead, ref encAlgorithmId, ref encAlgorithmVersion, ref encFirstDataSeed);
            if (emRet != EmReturn.OK) { return emRet; }
            Byte[] encryptedData = new Byte[camfDataSize];
            emRet = fileRead.readBytes(ref encryptedData);
            if (emRet != EmReturn.OK) { return emRet; }
            if (firstDataIsEncrypted == true)
            {
                // Each byte is XORed with the next value of a linear congruential sequence started
                // from the header's seed and scaled to 0–255 by × 256 / 244,944. Example: seed 0
                // gives state 51,749 and key byte 51,749 × 256 / 244,944 = 54.
                UInt32 decodeSeed = encFirstDataSeed;
                Byte decodeValue = 0;
                for (UInt32 lop = 0; lop < camfDataSize; lop++)
                {
                    decodeSeed = (1597 * decodeSeed + 51749) % 244944;
                    decodeValue = (Byte)(decodeSeed * 256 / 244944);
                    encryptedData[lop] = (Byte)(encryptedData[lop] ^ decodeValue);
                }
            }
            // For data format 6 the CAMF buffer gets 4 extra zero bytes after the data; other
            // formats get the exact length.
            UInt32 encDataType = rawImageInfo.dataFormat;
            UInt32 delta = 0;
            if (encDataType == 6)
            {
                delta = 4;
            }
            rawImageInfo.camFile = new Byte[camfDataSize + delta];
            Buffer.BlockCopy(encryptedData, 0, rawImageInfo.camFile, 0, (Int32)camfDataSize);
            encryptedData = null;
            return emRet;
        }


        /// <summary>
        /// Get Cam Encrypted Dir
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private EmReturn getCamEncryptedDir(FileIOReadWrite fileRead, ref UInt32 size)
        {

            EmReturn emRet = EmReturn.OK;
            UInt32 offset = 0;
            size = 0;
            // The last four bytes of the file hold the directory's offset; reading the id there
            // moves the reader, and the version and entry count follow.
            UInt32 fileSize = fileRead.getFileSize();
            emRet = fileRead.readValue(fileSize - 4U, ref offset);
            if (emRet != EmReturn.OK) { return emRet; }
            Byte[] dirId = new Byte[4];
            emRet = fileRead.readBytes(offset, ref dirId);
            if (emRet != EmReturn.OK) { return emRet; }
            UInt32 dirVersion = 0;
            emRet = fileRead.readValue(ref dirVersion);
            if (emRet != EmReturn.OK) { return emRet; }
            UInt32 dirEntryCount = 0;
            emRet = fileRead.readValue(ref dirEntryCount);
            if (emRet != EmReturn.OK) { return emRet; }

            // Each entry is three 4-byte fields read in order (a value, a length and an ASCII
            // type); the length of the first entry typed "CAMF" is returned, otherwise NOT_EXIST.
            for (UInt32 lop = 0; lop < dirEntryCount; lop++)
            {
                UInt32 dirType = 0;
                UInt32 len = 0;
                Byte[] typeId = new Byte[4];
                emRet = fileRead.readValue(ref dirType);
                emRet = fileRead.readValue(ref len);
                emRet = fileRead.readBytes(ref typeId);
                if (Encoding.ASCII.GetString(typeId) == "CAMF")
                {
                    size = len;
                    return EmReturn.OK;
                }
            }
            return EmReturn.NOT_EXIST;
        }
        /// <summary>
        /// Get Encrypted CAMB Header
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="formatId"></param>
        /// <param name="version"></param>
        /// <param name="seed"></param>
        /// <returns></returns>
        private EmReturn getEncryptedCAMbHeader(FileIOReadWrite fileRead, ref UInt32 formatId, ref UInt32 version, ref UInt32 seed)
        {
            EmReturn emRet = EmReturn.OK;
            UInt32 var32 = 0;
            // Three consecutive UInt32 values are read from the current position; each out
            // parameter is set only after its read succeeds, so a failure leaves the later ones
            // unchanged.
            emRet = fileRead.readValue(ref var32);
            if (emRet != EmReturn.OK) { return emRet; }
            formatId = var32;
            emRet = fileRead.readValue(ref var32);
            if (emRet != EmReturn.OK) { return emRet; }
            version = var32;
            emRet = fileRead.readValue(ref var32);
            if (emRet != EmReturn.OK) { return emRet; }
            seed = var32;
            return emRet;
        }
        /// <summary>
        /// Huffman Lens Decode Call
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="pDataBuf"></param>
        /// <param name="iDataSize"></param>
        /// <param name="pResBuf"></param>
        /// <returns></returns>
        private static Int32 HuffmanDecodeLensDllCall(UnManagedDll hdlDortanexHuffmanDll, Byte[] pDataBuf, UInt32 iDataSize, ref Byte[] pResBuf)
        {
            IntPtr pDecHuff = IntPtr.Zero;
            IntPtr pSrcBuf = IntPtr.Zero;
            Int32 RtnVal = 0;
            try
            {
                // Both blocks are sized in bytes (Marshal.SizeOf(typeof(Char)) is 1): the source
                // matches the input array and the destination matches pResBuf, which bounds what
                // the decoder may write.
                pSrcBuf = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * pDataBuf.Length);
                pDecHuff = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * pResBuf.Length);

                Marshal.Copy(pDataBuf, 0, pSrcBuf, pDataBuf.Length);
                RtnVal = DynamicProgramLoadHuffmanDecodeLens.dllExecuteHuffmanDecodeLens(hdlDortanexHuffmanDll, pSrcBuf, iDataSize, pDecHuff);
            }
            catch (SystemException)
            {
                // An exception frees whichever blocks were allocated, logs, and returns 1 instead
                // of throwing.
                if (pSrcBuf != IntPtr.Zero) { Marshal.FreeCoTaskMem(pSrcBuf); pSrcBuf = IntPtr.Zero; }
                if (pDecHuff != IntPtr.Zero) { Marshal.FreeCoTaskMem(pDecHuff); pDecHuff = IntPtr.Zero; }
                DortanexPhotoProUtility.Log("Exception occurred. So ignore LensData", false);
                return 1;
            }
            // A nonzero result is returned as is; only a zero result copies all pResBuf.Length
            // bytes back into pResBuf before both blocks are freed.
            if (RtnVal != 0) { return RtnVal; }
            if (RtnVal == 0)
            {
                Marshal.Copy(pDecHuff, pResBuf, 0, pResBuf.Length);
            }
            if (pSrcBuf != IntPtr.Zero) { Marshal.FreeCoTaskMem(pSrcBuf); pSrcBuf = IntPtr.Zero; }
            if (pDecHuff != IntPtr.Zero) { Marshal.FreeCoTaskMem(pDecHuff); pDecHuff = IntPtr.Zero; }
            return RtnVal;
        }
        /// <summary>
        /// Huffman31decode
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileInfo"></param>
        /// <param name="fileRead"></param>
        /// <param name="ima2Offset"></param>
        /// <param name="rawImageInfo"></param>
        /// <param name="surfHuffman"></param>
        /// <param name="iUnCompSize"></param>
        /// <returns></returns>
        private EmReturn huffman31(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, UInt32 ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            EmReturn emRet = EmReturn.OK;
            // Tables are sized 18, 18 and 4 plus a 3 × 2 block table; getHuffman31Header takes
            // them positionally as (block table, 4, 18, 18), so huffTblLen gets the four initial
            // values, imgIniValRGB the 18 codes and huffTblCod the 18 lengths, matching the code,
            // length, initial-value order of the decode call.
            UInt16[] imgIniValRGB = Enumerable.Repeat((UInt16)0, 18).ToArray();
            UInt16[] huffTblCod = Enumerable.Repeat((UInt16)0, 18).ToArray();
            UInt16[] huffTblLen = Enumerable.Repeat((UInt16)0, 4).ToArray();
            UInt16[,] pixInfo = new UInt16[3, 2];
            Int32[] pressDataLenRGB = Enumerable.Repeat(0, 3).ToArray();
            emRet = this.getHuffman31Header(fileRead, pixInfo, huffTblLen, imgIniValRGB, huffTblCod, pressDataLenRGB);
            DortanexPhotoProUtility.garbageCollect();
            Stopwatch sw_READ_RAW = new Stopwatch();
            sw_READ_RAW.Start();
            Byte[] tmpRawData;
            tmpRawData = new Byte[FileIOX3fRawImage.READ_RAW_SIZE];
            // The same chunked copy as the format-30 path moves rowSize bytes into surfHuffman, so
            // surfHuffman must hold at least rowSize bytes.
            Int32 calcCount = (Int32)rawImageInfo.rowSize;
            Int32 loopCount = 0;

            //반복문으로 frame에 데이터 입력
            while (calcCount > 0)
            {
                if (calcCount > FileIOX3fRawImage.READ_RAW_SIZE)
                {
                    emRet = this.getRawData(fileRead, rawImageInfo, ref tmpRawData);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }

                    Marshal.Copy(tmpRawData, 0, surfHuffman + (loopCount * FileIOX3fRawImage.READ_RAW_SIZE), FileIOX3fRawImage.READ_RAW_SIZE);
                    calcCount -= FileIOX3fRawImage.READ_RAW_SIZE;
                }

                if (calcCount <= FileIOX3fRawImage.READ_RAW_SIZE)
                {
                    Byte[] tmpRawData2 = new Byte[calcCount];
                    emRet = this.getRawData(fileRead, rawImageInfo, ref tmpRawData2);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }
                    Marshal.Copy(tmpRawData2, 0, surfHuffman + (int)(rawImageInfo.rowSize - calcCount), calcCount);
                    calcCount -= calcCount;
                }
                loopCount++;
            }
            sw_READ_RAW.Stop();

            // Logs the chunk size and the copy time in milliseconds.
            DortanexPhotoProUtility.Log("-*-*-*- copy rawData to surfHuffman sw_READ_RAW_SIZE(" + tmpRawData.Length.ToString() + ").ElapsedMilliseconds:" + sw_READ_RAW.ElapsedMilliseconds.ToString(), false);
            tmpRawData = null;
            DortanexPhotoProUtility.garbageCollect();

            // These formats always decode to 4-byte samples, three per pixel; readX3iRawImage may
            // replace this size from the picture-quality tag.
            Int32 ushortFlag = (int)rawImageInfo.imageColumns * 4 * 3;
            iUnCompSize = (int)(ushortFlag * rawImageInfo.imageRows);

            Stopwatch sw_huff_process = new Stopwatch();

            sw_huff_process.Start();

            UInt16 width = (UInt16)rawImageInfo.imageColumns;
            UInt16 height = (UInt16)rawImageInfo.imageRows;

            // Besides the tables, the decoder receives the header's format version, image type,
            // data format and rowSize, plus the block table split into row and column arrays.
            HuffmanDecode31DllCall(hdlDortanexHuffmanDll, rawImageInfo.rawImage, width, height, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB, surfHuffman, (int)rawImageInfo.imageFormatVersion, (int)rawImageInfo.typeImageData, (int)rawImageInfo.dataFormat, rawImageInfo.rowSize, pixInfo);

            sw_huff_process.Stop();
            DortanexPhotoProUtility.Log(sw_huff_process.Elapsed.ToString(), false);

            return emRet;
        }
        /// <summary>
        /// Get Huffman31header
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="imgIniValRGB"></param>
        /// <param name="huffTblLen"></param>
        /// <param name="huffTblCod"></param>
        /// <param name="pressDataLenRGB"></param>
        /// <returns></returns>
        private EmReturn getHuffman31Header(FileIOReadWrite fileRead, UInt16[,] pixInfo, UInt16[] imgIniValRGB, UInt16[] huffTblCod, UInt16[] huffTblLen, Int32[] pressDataLenRGB)
        {
            EmReturn emRet = EmReturn.OK;

            UInt16 var_i = 0;
            // pixInfo.Length counts all six cells, so halving it gives three rows, each read as
            // two 16-bit values.
            for (Int32 loop_i = 0; loop_i < pixInfo.Length / 2; loop_i++)
            {
                emRet = fileRead.readValue(ref var_i);
                pixInfo[loop_i, 0] = var_i;
                emRet = fileRead.readValue(ref var_i);
                pixInfo[loop_i, 1] = var_i;
            }
            // Unlike format 30, the initial values keep all 16 bits with no mask.
            for (Int32 loop_i = 0; loop_i < imgIniValRGB.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref var_i);
                imgIniValRGB[loop_i] = var_i;
            }
            var_i = 0;
            // Table words split as in format 30: the upper 12 bits become the code and the low 4
            // bits the length, both stored at the same index.
            for (Int32 loop_i = 0; loop_i < huffTblCod.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref var_i);
                huffTblCod[loop_i] = (UInt16)(var_i >> 4);
                huffTblLen[loop_i] = (UInt16)(var_i & 15);
            }
            for (Int32 loop_i = 0; loop_i < pressDataLenRGB.Length; loop_i++)
            {
                emRet = fileRead.readValue(ref pressDataLenRGB[loop_i]);
            }
            return emRet;
        }
        /// <summary>
        /// Huffman Decode 31 Dll Call
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="pResBuf"></param>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        /// <param name="pICode"></param>
        /// <param name="pILength"></param>
        /// <param name="pDefInit"></param>
        /// <param name="pDataLenRGB"></param>
        /// <param name="surfHuffman"></param>
        /// <param name="iImageFormatVersion"></param>
        /// <param name="iImageTypeData"></param>
        /// <param name="iDataFormat"></param>
        /// <param name="uiRawSize"></param>
        /// <param name="uiPixInfo"></param>
        private static void HuffmanDecode31DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf, UInt16 iWidth, UInt16 iHeight, UInt16[] pICode, UInt16[] pILength, UInt16[] pDefInit, Int32[] pDataLenRGB, IntPtr surfHuffman, Int32 iImageFormatVersion, Int32 iImageTypeData, Int32 iDataFormat, UInt32 uiRawSize, UInt16[,] uiPixInfo)
        {
            IntPtr pDecHuff = IntPtr.Zero;
            IntPtr pptrHuffCode = IntPtr.Zero;
            IntPtr pptrHuffLen = IntPtr.Zero;
            IntPtr pptrHuffInit = IntPtr.Zero;
            IntPtr pDataLenRGBPtr = IntPtr.Zero;
            IntPtr pBlockInfoRowPtr = IntPtr.Zero;
            IntPtr pBlockInfoColPtr = IntPtr.Zero;

            Int32 RtnVal = 0;
            try
            {
                pDataLenRGBPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length);
                pptrHuffCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pICode.Length);
                pptrHuffLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pILength.Length);
                pptrHuffInit = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pDefInit.Length);
                pBlockInfoRowPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * (uiPixInfo.Length / 2));
                pBlockInfoColPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * (uiPixInfo.Length / 2));

                // The 3 × 2 block table is split by column: each row's first value goes to one
                // array and its second to another, each passed as three 16-bit values.
                UInt16[] pptrBlockInfoRowTemp = new UInt16[3];
                UInt16[] pptrBlockInfoColTemp = new UInt16[3];
                for (Int32 loop_i = 0; loop_i < 3; loop_i++)
                {
                    pptrBlockInfoRowTemp[loop_i] = uiPixInfo[loop_i, 0];
                    pptrBlockInfoColTemp[loop_i] = uiPixInfo[loop_i, 1];
                }

                Marshal.Copy(pICode.Cast<short>().ToArray(), 0, pptrHuffCode, pICode.Length);
                Marshal.Copy(pILength.Cast<short>().ToArray(), 0, pptrHuffLen, pILength.Length);
                Marshal.Copy(pDefInit.Cast<short>().ToArray(), 0, pptrHuffInit, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLenRGBPtr, pDataLenRGB.Length);
                Marshal.Copy(pptrBlockInfoRowTemp.Cast<short>().ToArray(), 0, pBlockInfoRowPtr, pptrBlockInfoRowTemp.Length);
                Marshal.Copy(pptrBlockInfoColTemp.Cast<short>().ToArray(), 0, pBlockInfoColPtr, pptrBlockInfoColTemp.Length);
                // The result is checked after the try, and any nonzero value raises an
                // ArgumentException before the blocks are freed.
                RtnVal = DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecode31(hdlDortanexHuffmanDll, surfHuffman, pResBuf, iWidth, iHeight, pDataLenRGBPtr, pptrHuffCode, pptrHuffLen, pptrHuffInit, iImageFormatVersion, iImageTypeData, iDataFormat, uiRawSize, pBlockInfoRowPtr, pBlockInfoColPtr);
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            if (RtnVal != 0) { throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman"); }
            Marshal.FreeCoTaskMem(pptrHuffCode);
            Marshal.FreeCoTaskMem(pptrHuffLen);
            Marshal.FreeCoTaskMem(pptrHuffInit);
            Marshal.FreeCoTaskMem(pDataLenRGBPtr);
            Marshal.FreeCoTaskMem(pBlockInfoColPtr);
            Marshal.FreeCoTaskMem(pBlockInfoRowPtr);
        }

        /// <summary>
        /// Find ShutterSpeed in campFile
        /// </summary>
        /// <param name="camFile"></param>
        /// <returns></returns>
        public unsafe float getShutterSpeed(IntPtr camFile)
        {
            // The name is compared in hyphenated hex form, so matching its prefix amounts to a
            // byte-for-byte prefix match on the stored name.
            Byte[] str = ASCIIEncoding.ASCII.GetBytes("CaptureShutter");
            String str1 = BitConverter.ToString(str, 0, str.Length);
            // Copies the first 65,535 bytes at camFile into a managed array through an unsafe
            // pointer, so the memory behind camFile must be at least that long.
            byte* pTmpData2 = (byte*)(camFile);
            Byte[] TmpData = new Byte[65535];
            float retValue = 0;
            for (int i = 0; i < 65535; i++)
            {
                TmpData[i] = *(pTmpData2 + i);
            }
            // 'C', 'M', 'b', 'M'
            for (Int32 iLoop = 0; iLoop + 20 <= TmpData.Length; iLoop++)
            {
                if (TmpData[iLoop] == 67 && TmpData[iLoop + 1] == 77 && TmpData[iLoop + 2] == 98 && TmpData[iLoop + 3] == 77)
                {
                    // Offsets are relative to the marker: the name runs from marker +
                    // camFileLocation to marker + nextLoc, and the value's offset is stored 8
                    // bytes past marker + nextLoc; BitConverter reads them in the machine's byte
                    // order.
                    int itemNo = BitConverter.ToInt32(TmpData, iLoop + 4 + 4);
                    int camFileLocation = BitConverter.ToInt32(TmpData, iLoop + 4 + 4 + 4);
                    int nextLoc = BitConverter.ToInt32(TmpData, iLoop + 4 + 4 + 4 + 4); // next location
                    // Candidates with a negative name offset, a name ending before it starts, or a
                    // value-offset field past the array are skipped and the scan continues.
                    if (camFileLocation < 0 || nextLoc < camFileLocation || iLoop + (long)nextLoc + 12 > TmpData.Length) continue;
                    String words = BitConverter.ToString(TmpData, iLoop+ camFileLocation, (nextLoc - camFileLocation));
                    int rawLength = words.Length;
                    if (str1.Length <= rawLength)
                    {
                        if (string.Compare(str1, words.Substring(0, str1.Length)) == 0)
                        {
                            int valueIndex = BitConverter.ToInt32(TmpData, iLoop + nextLoc + 4 + 4);
                            // The first matching name ends the scan whether or not its value
                            // offset is in range; 0 is returned when nothing matches.
                            if (valueIndex < 0 || iLoop + (long)valueIndex + 4 > TmpData.Length) break;
                            retValue = BitConverter.ToSingle(TmpData, iLoop + valueIndex); // 핵심 코드
                            break;
                        }
                    }
                }
            }
            return retValue;
        }
    }
}
