/*
 * Reads a camera raw file's image block, its CAMF section and an external lens file into a
 * RawImageInfo. readX3iRawImage opens the file and finds the raw section through the directory
 * already parsed into fileInfo. It reads the 28-byte IMA2 header, then picks a path by dataFormat.
 * Formats 30, 6 and 31/32/35/36 stage compressed bytes in the caller's surfHuffman buffer and pass
 * them to native decoders that write rawImage; any other format is copied straight into rawImage.
 * After closing the file it decodes the lens file, then reopens the file to read CAMF, which is
 * prefix-code decoded (type 4 in managed code, type 5 natively) or XOR-scrambled with a seeded
 * sequence. getShutterSpeed later scans a decoded CAMF buffer for one named float parameter.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// X3FファイルからX3Iフォーマットの生データ、ヘッダー情報を読込みます。
    /// </summary>
    public class FileIOX3iRawImage : FileIOX3fRawImage
    {
        /// <summary>
        /// rawデータ、参照データ、ヘッダー情報を配列に読込みます。
        /// </summary>
        /// <param name="fileInfo">読込み対象ファイル情報</param>
        /// <param name="lensFilePath">レンズファイルパス</param>
        /// <param name="rawImageInfo">読込んだrawデータ、レンズファイル情報、ヘッダー情報</param>
        public EmReturn readX3iRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                        string lensFilePath, RawImageInfo rawImageInfo,
                                        IntPtr surfHuffman, ref int iUnCompSize)
        {

            // surfHuffman must already point at unmanaged memory big enough for the staged
            // compressed bytes, and rawImage must be big enough for the decoded output or the
            // copied block. iUnCompSize comes back as the decoded byte count for the compressed
            // formats and is not set on the plain-copy path.
            EmReturn getReturn = EmReturn.OK;

            FileIOReadWrite fileIO = new FileIOReadWrite();

            // Every early return after this successful open closes fileIO first, so no failure
            // path leaves the handle open.
            getReturn = fileIO.openRead(fileInfo.FileName);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            UInt32 offset = 0;
            UInt32 size = 0;

            // The byte order has to be set before any readValue, because every multi-byte header
            // field below is read through this reader and interpreted with it.
            fileIO.byteOrder = fileInfo.x3fByteOrder;
            // getRawOffset only walks fileInfo.Directory and does not touch the file position; the
            // seek happens inside getIma2Header.
            getReturn = getRawOffset(fileIO, fileInfo, ref offset, ref size);
            if (getReturn != EmReturn.OK)
            {
                fileIO.close();
                return getReturn;
            }
            // After this call the reader sits right after the 4-byte id plus six 32-bit fields,
            // which is 28 bytes into the section; every decoder below keeps reading from that
            // position.
            getReturn = getIma2Header(fileIO, offset, rawImageInfo);
            if (getReturn != EmReturn.OK)
            {
                fileIO.close();
                return getReturn;
            }
            // dataFormat comes from the IMA2 header just read. Each compressed case reads its own
            // table header and then the data, all in sequence from the current position.
            switch (rawImageInfo.dataFormat)
            {
                // Format 30 reads a 48-byte table header, streams rowSize bytes into surfHuffman
                // and decodes natively into rawImage.
                case 30:
                    // 形式 2 ラッセルレンジ/ハフマン（2.9）
                    getReturn = huffman30(hdlDortanexHuffmanDll,
                                          fileInfo, fileIO, offset,
                                          rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;
                case 6:
                    // size - 28 is the directory length of the section minus the IMA2 header, i.e.
                    // the bytes that follow the header.
                    getReturn = huffman06(hdlDortanexHuffmanDll,
                                          fileInfo, fileIO, offset, size - 28,
                                          rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;
                case 31:    // 圧縮なし SDQ3、SDQ7 FOVEON、圧縮 SDQ7 高圧縮はCAMFに入っているので関知しない
                case 32:    // 圧縮あり SDQ3、SDQ7ハイパー 通常圧縮FOVEON、圧縮ありSDQ7 通常圧縮はCAMFに入っているので関知しない
                case 35:    // 圧縮なし SDQH,SD MERRILL  形式2 “Bayer and FOVEON” の際のrawデータ
                case 36:    // 圧縮あり SDQH,SD MERRILL  形式2 “Bayer and FOVEON” の際のrawデータ
                    // All four formats share one decoder, which receives dataFormat, version and
                    // type so it can tell them apart.
                    getReturn = huffman31(hdlDortanexHuffmanDll,
                                          fileInfo, fileIO, offset,
                                          rawImageInfo, surfHuffman, ref iUnCompSize);

                    //SDPRO向け対応 高画質RAWアンロードなどでDataSize計算が異常な値になるため
                    string strPicQualityMode = null;
                    // huffman31 has already set iUnCompSize to rows * columns * 12. The picture
                    // quality tag overrides that value; if the tag cannot be read, the huffman31
                    // value stays.
                    EmReturn emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref strPicQualityMode);
                    if (emRet == EmReturn.OK)
                    {
                        if (strPicQualityMode == "HI")
                        {
                            // For "HI" the first plane is full size and the other two are quarter
                            // size, 4 bytes per sample. With 4000 rows and 6000 columns:
                            // 24,000,000 * 4 = 96,000,000 plus 2 * (2000 * 3000 * 4) = 48,000,000,
                            // giving 144,000,000. Odd dimensions lose the half sample through
                            // integer division (3001 / 2 = 1500).
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 +       //B
                                          (int)((rawImageInfo.imageRows/2) * (rawImageInfo.imageColumns/2)) * 4 +    //G
                                          (int)((rawImageInfo.imageRows/2) * (rawImageInfo.imageColumns/2)) * 4;     //R
                        }
                        else
                        {
                            // Three full planes at 4 bytes each. This matches what huffman31
                            // computed: 4000 x 6000 gives 288,000,000 bytes.
                            iUnCompSize = (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 +       //B
                                          (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4 +    //G
                                          (int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4;     //R

                        }
                    }
                    break;

                default:
                    // Unknown formats read exactly rowSize bytes, the whole block and not one row,
                    // from just after the header.
                    byte[] tmpRawData = new byte[rawImageInfo.rowSize];
                    getReturn = getRawData(fileIO, rawImageInfo, ref tmpRawData);
                    if (getReturn != EmReturn.OK)
                    {
                        fileIO.close();
                        return getReturn;
                    }
                    // rawImage must hold at least rowSize bytes for this copy.
                    Marshal.Copy(tmpRawData, 0, rawImageInfo.rawImage, tmpRawData.Length);
                    tmpRawData = null;
                    break;
            }
            // The reader is closed before the lens and CAMF steps, because getCamFileData opens
            // its own reader on the same file name.
            fileIO.close();
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // The lens result is overwritten on the next line, so a missing or undecodable lens
            // file never fails the load.
            getReturn = getLensData(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo);
            // The value returned at the end is the CAMF result once the raw read has succeeded.
            getReturn = getCamFileData(hdlDortanexHuffmanDll, fileInfo, rawImageInfo);

            //ビューワではDataFormat=31だが、
            //W13Gではfileinfo.DataFormatは値取得するタイミングで固定で=3を設定している。
            //しかし、generaterawのexifを作るうえでは、ビューワと同じく31をセットする必要がある。
            fileInfo.DataFormat = rawImageInfo.dataFormat;

            // Any raw-stage failure has already returned earlier, so only a CAMF outcome can reach
            // this point.
            return getReturn;
        }

        /// <summary>
        /// rawデータのセクション(2つ目のIMA2、またはIMAG)のオフセットとサイズを取得します。
        /// </summary>
        private EmReturn getRawOffset(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref UInt32 offset, ref UInt32 size)
        {
            // Scans entries in directory order. The first IMAG entry wins at once; otherwise the
            // second IMA2 entry is taken and the first one is skipped. Example: PROP, IMA2, IMA2,
            // CAMF selects index 2. IMA2, IMAG selects the IMAG entry. A single IMA2 with no IMAG
            // gives NOT_IMAGE.
            EmReturn getReturn = EmReturn.OK;
            DirectorySectionEntry entry = null;
            bool isFirstImageFound = false;
            bool isFound = false;

            for (int idx = 0; idx < fileInfo.Directory.EntriesNumber; idx++)
            {
                entry = fileInfo.Directory.entry[idx];
                // Type is compared as an exact four-character string, so case or padding
                // differences do not match.
                if (entry.Type == "IMAG")
                {
                    isFound = true;
                    break;
                }
                // The first IMA2 only sets the flag. The break on the second one keeps entry
                // pointing at it.
                if (entry.Type == "IMA2")
                {
                    if (isFirstImageFound)
                    {
                        isFound = true;
                        break;
                    }
                    isFirstImageFound = true;
                }
            }
            // When the loop runs out, entry still holds the last entry visited, so this flag check
            // is what keeps it from being used.
            if (!isFound)
            {
                return EmReturn.NOT_IMAGE;
            }
            // Length is the whole section including the 28-byte header, which is why the format-6
            // caller subtracts 28.
            offset = entry.Offset;
            size = entry.Length;
            return getReturn;
        }

        /// <summary>
        /// IMA2セクションのヘッダー情報を取得します。
        /// </summary>
        private EmReturn getIma2Header(FileIOReadWrite fileRead, UInt32 offset, RawImageInfo rawImageInfo)
        {
            // Layout at offset: a 4-byte ASCII id, then six 32-bit values in the reader's byte
            // order: version, image type, dataFormat, columns, rows, rowSize. The fields are
            // stored in rawImageInfo only after all seven reads succeed, so a short read leaves it
            // unchanged.
            EmReturn getReturn = EmReturn.OK;
            string sectionId = null;
            UInt32 imageFormatVersion = 0;
            UInt32 typeImageData = 0;
            UInt32 dataFormat = 0;
            UInt32 imageColumns = 0;
            UInt32 imageRows = 0;
            UInt32 rowSize = 0;

            byte[] sectionIdBytes = new byte[4];
            // This overload seeks to offset before reading; the readValue calls that follow
            // continue from there in sequence.
            getReturn = fileRead.readBytes((long)offset, ref sectionIdBytes);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            // The id is decoded but not checked against any expected value.
            sectionId = Encoding.ASCII.GetString(sectionIdBytes);

            getReturn = fileRead.readValue(ref imageFormatVersion);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref typeImageData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref dataFormat);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref imageColumns);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref imageRows);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref rowSize);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // rowSize is used by the callers as the total byte length of the data after the table
            // header (huffman30 and huffman31 read exactly rowSize bytes), not as the length of
            // one row.
            rawImageInfo.setionId = sectionId;
            rawImageInfo.imageFormatVersion = imageFormatVersion;
            rawImageInfo.typeImageData = typeImageData;
            rawImageInfo.dataFormat = dataFormat;
            rawImageInfo.imageColumns = imageColumns;
            rawImageInfo.imageRows = imageRows;
            rawImageInfo.rowSize = rowSize;
            return getReturn;
        }

        /// <summary>
        /// 生データ圧縮あり形式(dataFormat=30)を取得し、展開を行います。
        /// </summary>
        private EmReturn huffman30(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                  FileIOReadWrite fileRead,
                                  UInt32 ima2Offset,
                                  RawImageInfo rawImageInfo,
                                  IntPtr surfHuffman, ref int iUnCompSize)
        {
            // The array lengths are the header layout: 4 initial values, 14 code/length entries
            // and 3 per-channel compressed lengths. getHuffman30Header fills them in place.
            EmReturn getReturn = EmReturn.OK;
            Int16[] pHuffCode = Enumerable.Repeat((Int16)0, 14).ToArray();
            Int16[] pHuffLength = Enumerable.Repeat((Int16)0, 14).ToArray();
            Int16[] pInitVal = Enumerable.Repeat((Int16)0, 4).ToArray();
            int[] pDataLenRGB = Enumerable.Repeat(0, 3).ToArray();
            getReturn = getHuffman30Header(fileRead, pInitVal, pHuffCode, pHuffLength, pDataLenRGB);

            DortanexPhotoProUtility.garbageCollect();

            // READ_RAW_SIZE comes from the base class. Data is staged through this managed buffer
            // in chunks of that size and copied into surfHuffman.
            byte[] tmpRawData = new byte[READ_RAW_SIZE];

            // readsz counts the bytes of rowSize still to be copied. A rowSize of 0 skips the
            // loop.
            int readsz = (int)rawImageInfo.rowSize;

            int i = 0;
            // Trace with rowSize = 2.5R, where R = READ_RAW_SIZE. Pass 1 copies R bytes to offset
            // 0 and leaves 1.5R; the tail branch is skipped. Pass 2 copies R bytes to offset R and
            // leaves 0.5R; the tail branch then copies 0.5R to rowSize - 0.5R = 2R. If rowSize is
            // exactly 2R, pass 1 copies R and then the tail copies the remaining R to offset R.
            while (readsz > 0)
            {
                if (readsz > READ_RAW_SIZE)
                {
                    getReturn = getRawData(fileRead, rawImageInfo, ref tmpRawData);
                    if (getReturn != EmReturn.OK)
                    {
                        tmpRawData = null;
                        return getReturn;
                    }
                    // The offset i * READ_RAW_SIZE is int arithmetic added to the IntPtr, and it
                    // matches the bytes already copied because every earlier pass consumed exactly
                    // one full chunk.
                    Marshal.Copy(tmpRawData, 0, surfHuffman + (i * READ_RAW_SIZE), READ_RAW_SIZE);
                    readsz -= READ_RAW_SIZE;
                }
                if (readsz <= READ_RAW_SIZE)
                {
                    byte[] tmpBuf = new byte[readsz];

                    getReturn = getRawData(fileRead, rawImageInfo, ref tmpBuf);
                    if (getReturn != EmReturn.OK)
                    {
                        tmpRawData = null;
                        return getReturn;
                    }

                    // The tail offset comes from rowSize - readsz rather than i, so it lands right
                    // after every byte already copied.
                    Marshal.Copy(tmpBuf, 0, surfHuffman + (int)(rawImageInfo.rowSize - (UInt32)readsz), readsz);
                    readsz -= readsz;
                }
                i++;
            }
            tmpRawData = null;

            DortanexPhotoProUtility.garbageCollect();

            // The model string comes from the tag first. The property section is searched only
            // when the tag lookup leaves the value null.
            string camModel = "";
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
            if (camModel == null)
            {
                foreach (PropertySectionEntry property in fileInfo.Property.entry)
                {
                    if (property.propName.Equals("CAMMODEL"))
                    {
                        camModel = property.propValue;
                        break;
                    }
                }
            }

            int buffSize = 0;
            bool isDecodeFloat32 = false;
            // The listed model strings select 16-bit output (2 bytes per channel); every other
            // model selects 32-bit float output and sets isDecodeFloat32 for the native decoder.
            if (camModel.Equals("DORTANEX SD9") || camModel.Equals("DORTANEX SD10") || camModel.Equals("DORTANEX SD14") ||
                camModel.Equals("DORTANEX DP1") || camModel.Equals("DORTANEX DP1S") || camModel.Equals("DORTANEX DP2") ||
                camModel.Equals("DORTANEX DP2S") || camModel.Equals("DORTANEX SD15") || camModel.Equals("DORTANEX DP1X") ||
                camModel.Equals("DORTANEX DP2X"))
            {
                // Example: 2640 columns gives 2640 * 2 * 3 = 15,840 bytes per row.
                buffSize = (int)rawImageInfo.imageColumns * 2 * 3;
            }
            else
            {
                // With float output the same 2640 columns give 31,680 bytes per row.
                buffSize = (int)rawImageInfo.imageColumns * 4 * 3;
                isDecodeFloat32 = true;
            }
            // Example: 15,840 * 1760 rows = 27,878,400 bytes reported to the caller.
            iUnCompSize = (int)(buffSize * rawImageInfo.imageRows);

            Stopwatch swHuff = new Stopwatch();
            swHuff.Start();

            // Width and height are narrowed to 16 bits for the native interface, so values above
            // 65535 wrap.
            UInt16 width = (UInt16)rawImageInfo.imageColumns;
            UInt16 height = (UInt16)rawImageInfo.imageRows;
            // The native decoder reads the compressed bytes from surfHuffman and writes decoded
            // pixels to rawImage.
            HuffmanDecode30DllCall(hdlDortanexHuffmanDll,
                                   rawImageInfo.rawImage,
                                   width,
                                   height,
                                   pHuffCode,
                                   pHuffLength,
                                   pInitVal,
                                   pDataLenRGB,
                                   surfHuffman,
                                   isDecodeFloat32);

            swHuff.Stop();
            DortanexPhotoProUtility.Log(swHuff.Elapsed.ToString(), false);
            DortanexPhotoProUtility.garbageCollect();

            return getReturn;
        }

        /// <summary>
        /// ハフマン復号(dataFormat=30)DLLを呼出します。
        /// </summary>
        private static void HuffmanDecode30DllCall(UnManagedDll hdlDortanexHuffmanDll,
                                          IntPtr pResBuf,
                                          UInt16 iWidth, UInt16 iHeight,
                                          Int16[] pICode, Int16[] pILength,
                                          Int16[] pDefInit, int[] pDataLenRGB,
                                          IntPtr surfHuffman,
                                          bool isDecodeFloat32)
        {
            // Each managed table is copied into its own CoTaskMem block so the native decoder gets
            // stable unmanaged pointers; surfHuffman and pResBuf are passed through unchanged.
            IntPtr pH_ICode = IntPtr.Zero;
            IntPtr pH_ILength = IntPtr.Zero;
            IntPtr pH_DefInit = IntPtr.Zero;
            IntPtr pH_DataLen = IntPtr.Zero;

            int res = 0;
            try
            {
                // Block sizes: 3 ints = 12 bytes, 14 shorts = 28 bytes, 14 shorts = 28 bytes, 4
                // shorts = 8 bytes.
                pH_DataLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length);
                pH_ICode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pICode.Length);
                pH_ILength = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pILength.Length);
                pH_DefInit = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int16)) * pDefInit.Length);

                Marshal.Copy(pICode, 0, pH_ICode, pICode.Length);
                Marshal.Copy(pILength, 0, pH_ILength, pILength.Length);
                Marshal.Copy(pDefInit, 0, pH_DefInit, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pH_DataLen, pDataLenRGB.Length);

                // Argument order is input buffer, output buffer, width, height, then the length,
                // code, length-table and initial-value pointers.
                res = DynamicProgramLoadHuffmanDecode30.dllExecuteHuffmanDecode30(hdlDortanexHuffmanDll,
                                                                                  surfHuffman,
                                                                                  pResBuf,
                                                                                  iWidth, iHeight,
                                                                                  pH_DataLen,
                                                                                  pH_ICode, pH_ILength, pH_DefInit,
                                                                                  isDecodeFloat32);
            }
            catch (SystemException ex)
            {
                // The exception is logged and rethrown with a bare throw, so its original stack
                // trace is kept.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                throw;
            }
            // Any non-zero native status is turned into an ArgumentException.
            if (res != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }
            Marshal.FreeCoTaskMem(pH_ICode);
            Marshal.FreeCoTaskMem(pH_ILength);
            Marshal.FreeCoTaskMem(pH_DefInit);
            Marshal.FreeCoTaskMem(pH_DataLen);
            DortanexPhotoProUtility.garbageCollect();
        }

        /// <summary>
        /// 圧縮あり形式(dataFormat=30)のrawデータの情報を取得します。
        /// </summary>
        /// <param name="imgIniValRGB">DPCM差分値の算出用の初期値[RGB]</param>
        /// <param name="huffTblCod">ハフマンテーブル符号値</param>
        /// <param name="huffTblLen">ハフマンテーブル符号長</param>
        /// <param name="pressDataLenRGB">ハフマン圧縮後のデータサイズ[RGB]</param>
        private EmReturn getHuffman30Header(FileIOReadWrite fileRead,
                                       Int16[] imgIniValRGB,
                                       Int16[] huffTblCod,
                                       Int16[] huffTblLen,
                                       int[] pressDataLenRGB)
        {
            // Reads 48 bytes in sequence from right after the IMA2 header: four 16-bit initial
            // values kept to their low 10 bits, fourteen 16-bit table words, then three 32-bit
            // compressed lengths. Each read overwrites getReturn, so only the last read's status
            // is returned.
            EmReturn getReturn = EmReturn.OK;
            UInt16 tmpData = 0;
            UInt16 huffData;

            for (int idx = 0; idx < imgIniValRGB.Length; idx++)
            {
                getReturn = fileRead.readValue(ref tmpData);
                // & 1023 keeps 0..1023. Example: 0x1405 (5125) becomes 5.
                imgIniValRGB[idx] = (Int16)(tmpData & 1023);
            }

            huffData = 0;
            // Each word packs a 12-bit code above a 4-bit length. Example: 0x0A53 gives code 0xA5
            // (165) and length 3.
            for (int idx = 0; idx < huffTblCod.Length; idx++)
            {
                getReturn = fileRead.readValue(ref huffData);
                huffTblCod[idx] = (Int16)(huffData >> 4);
                huffTblLen[idx] = (Int16)(huffData & 15);
            }

            // readValue fills each array element in place through ref.
            for (int idx = 0; idx < pressDataLenRGB.Length; idx++)
            {
                getReturn = fileRead.readValue(ref pressDataLenRGB[idx]);
            }

            return getReturn;
        }

        /// <summary>
        /// 生データ圧縮あり形式(dataFormat=6)を取得し、展開を行います。
        /// </summary>
        private EmReturn huffman06(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                  FileIOReadWrite fileRead,
                                  UInt32 ima2Offset, UInt32 uiDataSize,
                                  RawImageInfo rawImageInfo,
                                  IntPtr surfHuffman, ref int iUnCompSize)
        {
            // The header reader builds every table and loads the compressed bytes into managed
            // arrays. HuffmanDecode06DllCall then copies them to unmanaged memory, including
            // surfHuffman, and decodes into rawImage.
            EmReturn getReturn = EmReturn.OK;
            byte[] rawData = null;
            UInt32 cols = 0;
            UInt32 rows = 0;
            UInt32 huffmanBits = 10;
            int[] codewordTable = null;
            int[] rowPtrTable = null;
            Int16[] dpcmTable = null;
            bool lutMode = true;
            UInt32 sizeDPCM = 0;
            Int16[] lineDPCM = null;
            byte[] lineHuff = null;
            UInt32 codewords = 0;

            getReturn = getHuffman06Header(fileInfo, fileRead, rawImageInfo, ref rawData, ref cols, ref rows, ref huffmanBits,
                                           ref codewordTable, ref rowPtrTable, ref dpcmTable, ref lutMode,
                                           ref sizeDPCM, ref lineDPCM, ref lineHuff, ref codewords);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // Output here is always 16-bit with three channels. Example: 2268 columns * 6 = 13,608
            // bytes per row, and * 1512 rows = 20,575,296 bytes.
            int buffSize = (int)rawImageInfo.imageColumns * 2 * 3;
            iUnCompSize = (int)(buffSize * rawImageInfo.imageRows);

            // The data size and offset passed into this method are not forwarded; the header
            // reader worked out its own sizes.
            HuffmanDecode06DllCall(hdlDortanexHuffmanDll, rawData, cols, rows, huffmanBits,
                                   codewordTable, rowPtrTable, dpcmTable, lutMode,
                                   lineDPCM, lineHuff, sizeDPCM, codewords,
                                   rawImageInfo.rawImage, surfHuffman);
            DortanexPhotoProUtility.garbageCollect();

            return getReturn;
        }

        /// <summary>
        /// ハフマン復号(dataFormat=6)DLLを呼出します。
        /// </summary>
        private static void HuffmanDecode06DllCall(UnManagedDll hdlDortanexHuffmanDll,
                                          byte[] rawData,
                                          UInt32 iCols, UInt32 iRows,
                                          UInt32 uiHuffmanBits,
                                          int[] pCodewordTable, int[] pRowPtrTable,
                                          Int16[] pDPCMTable, bool bLutMode,
                                          Int16[] pLineDPCM, byte[] pLineHuff,
                                          UInt32 uiSizeDPCM, UInt32 uiCodewords,
                                          IntPtr resData, IntPtr surfHuffman)
        {
            // The native side takes the LUT flag as a 32-bit 1 or 0, which is what the branch
            // below produces.
            IntPtr pH_CodewordTable = IntPtr.Zero;
            IntPtr pH_RowPtrTable = IntPtr.Zero;
            IntPtr pH_DPCMTable = IntPtr.Zero;
            IntPtr pH_LineDPCM = IntPtr.Zero;
            IntPtr pH_LineHuff = IntPtr.Zero;

            UInt32 lutMode = 1;
            if (bLutMode)
            {
                lutMode = 1;
            }
            else
            {
                lutMode = 0;
            }

            int res = 0;
            try
            {
                // The codeword and row-pointer tables are 4 bytes per entry; the DPCM table and
                // line buffer are 2 bytes per entry.
                pH_CodewordTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * pCodewordTable.Length);
                pH_RowPtrTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * pRowPtrTable.Length);
                pH_DPCMTable = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pDPCMTable.Length);
                pH_LineDPCM = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pLineDPCM.Length);
                // Marshal.SizeOf(typeof(char)) is 1, because char marshals as a one-byte ANSI
                // character by default, so this block is exactly pLineHuff.Length bytes.
                pH_LineHuff = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pLineHuff.Length);

                // The compressed bytes go into the caller's surfHuffman, which must hold at least
                // rawData.Length bytes.
                Marshal.Copy(rawData, 0, surfHuffman, rawData.Length);
                Marshal.Copy(pCodewordTable, 0, pH_CodewordTable, pCodewordTable.Length);
                Marshal.Copy(pRowPtrTable, 0, pH_RowPtrTable, pRowPtrTable.Length);
                Marshal.Copy(pDPCMTable, 0, pH_DPCMTable, pDPCMTable.Length);
                Marshal.Copy(pLineDPCM, 0, pH_LineDPCM, pLineDPCM.Length);
                Marshal.Copy(pLineHuff, 0, pH_LineHuff, pLineHuff.Length);

                res = DynamicProgramLoadHuffmanDecode06.dllExecuteHuffmanDecode06(hdlDortanexHuffmanDll,
                                                                                  surfHuffman,
                                                                                  iCols, iRows,
                                                                                  uiHuffmanBits,
                                                                                  pH_CodewordTable,
                                                                                  pH_RowPtrTable,
                                                                                  pH_DPCMTable,
                                                                                  lutMode,
                                                                                  pH_LineDPCM,
                                                                                  pH_LineHuff,
                                                                                  uiSizeDPCM,
                                                                                  uiCodewords,
                                                                                  resData);
            }
            finally
            {
                // The finally frees every block even when the native call throws. FreeCoTaskMem
                // accepts IntPtr.Zero, so blocks never allocated are fine too.
                Marshal.FreeCoTaskMem(pH_CodewordTable);
                Marshal.FreeCoTaskMem(pH_RowPtrTable);
                Marshal.FreeCoTaskMem(pH_DPCMTable);
                Marshal.FreeCoTaskMem(pH_LineDPCM);
                Marshal.FreeCoTaskMem(pH_LineHuff);
                DortanexPhotoProUtility.garbageCollect();
            }
            // The status is checked only after the blocks are freed, so the throw below leaves no
            // unmanaged memory behind.
            if (res != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode06.dllExecuteInitHuffman");
            }
        }

        /// <summary>
        /// 圧縮あり形式(dataFormat=6)のrawデータの情報を取得します。
        /// </summary>
        private EmReturn getHuffman06Header(ImageFileInfo fileInfo, FileIOReadWrite fileRead, RawImageInfo rawImageInfo,
                                            ref byte[] rawData, ref UInt32 iCols, ref UInt32 iRows,
                                            ref UInt32 uiHuffmanBits, ref int[] pCodewordTable, ref int[] pRowPtrTable,
                                            ref Int16[] pDPCMTable, ref bool bLutMode, ref UInt32 uiSizeDPCM,
                                            ref Int16[] pLineDPCM, ref byte[] pLineHuff, ref UInt32 uiCodewords)
        {
            // The parameters are fixed rather than read: LUT mode on, 10 bits, so 1 << 10 = 1024
            // codewords. The data region starts at the current position, right after the IMA2
            // header. It holds a 2048-byte DPCM table, a 4096-byte codeword table, the compressed
            // rows, and finally one 32-bit offset per row.
            EmReturn getReturn = EmReturn.OK;
            iCols = rawImageInfo.imageColumns;
            iRows = rawImageInfo.imageRows;
            bLutMode = true;
            uiHuffmanBits = 10;
            uiCodewords = 1u << (int)uiHuffmanBits;

            // startPosition marks the first byte after the IMA2 header. All positions below are
            // relative to it.
            long startPosition = fileRead.getPresentPosition();

            int largestIdx = 0;
            UInt64 largestLength = 0;
            // The entry with the largest Length is taken as the data section. The strict < keeps
            // the earlier index on ties.
            for (int idx = 0; idx < fileInfo.Directory.entry.Count; idx++)
            {
                if (largestLength < fileInfo.Directory.entry[idx].Length)
                {
                    largestLength = fileInfo.Directory.entry[idx].Length;
                    largestIdx = idx;
                }
            }
            DirectorySectionEntry entry = fileInfo.Directory.entry[largestIdx];

            // Example: a largest Length of 10,000,028 and 1512 rows give dataSize 10,000,000 and
            // rowTableSize 6048. huffDataSize is then 10,000,000 - 4096 - 6048 - 2048 = 9,987,808.
            UInt32 dataSize = entry.Length - 28;
            UInt32 rowTableSize = rawImageInfo.imageRows * 4;
            int huffDataSize = (int)dataSize - (int)uiCodewords * 4 - (int)rowTableSize;
            if (bLutMode)
            {
                huffDataSize -= (int)uiCodewords * 2;
            }
            // The row table sits in the last rowTableSize bytes of the data region. This check
            // only rejects a negative position.
            long rowTablePosition = startPosition + dataSize - rowTableSize;
            int maxRowSize = 0;
            int prevRowPtr = 0;
            if (rowTablePosition < 0)
            {
                return EmReturn.FILE_ERROR;
            }

            fileRead.seek(rowTablePosition);
            // The extra slot at index imageRows holds huffDataSize as an end marker, so the last
            // row's length is huffDataSize minus its start pointer.
            pRowPtrTable = new int[rawImageInfo.imageRows + 1];
            pRowPtrTable[rawImageInfo.imageRows] = huffDataSize;
            // maxRowSize is the largest gap between consecutive pointers, starting from 0.
            // Example: pointers 0, 6500, 13100 with end marker 19,400 give gaps 0, 6500, 6600,
            // 6300, so maxRowSize is 6600.
            for (int row = 0; row < rawImageInfo.imageRows; row++)
            {
                fileRead.readValue(ref pRowPtrTable[row]);
                if (pRowPtrTable[row] - prevRowPtr > maxRowSize)
                {
                    maxRowSize = pRowPtrTable[row] - prevRowPtr;
                }
                prevRowPtr = pRowPtrTable[row];
            }
            // This compares the gap from the last row pointer to the end marker, which the loop
            // alone does not cover.
            if (pRowPtrTable[rawImageInfo.imageRows] - prevRowPtr > maxRowSize)
            {
                maxRowSize = pRowPtrTable[rawImageInfo.imageRows] - prevRowPtr;
            }

            // The reader goes back to the start of the region so the tables are read in file order
            // after the row table was read from the end.
            fileRead.seek(startPosition);
            // The DPCM table is read first, 1024 16-bit values, and only in LUT mode.
            if (bLutMode)
            {
                pDPCMTable = new Int16[uiCodewords];
                for (int idx = 0; idx < uiCodewords; idx++)
                {
                    fileRead.readValue(ref pDPCMTable[idx]);
                }
            }
            pCodewordTable = new int[uiCodewords];
            for (int idx = 0; idx < uiCodewords; idx++)
            {
                fileRead.readValue(ref pCodewordTable[idx]);
            }

            // The DPCM line buffer holds one row of three channels. pLineHuff is sized to the
            // longest compressed row.
            uiSizeDPCM = rawImageInfo.imageColumns * 3;
            pLineDPCM = new Int16[uiSizeDPCM];
            pLineHuff = new byte[maxRowSize];
            // The compressed bytes begin 2048 + 4096 = 6144 bytes after startPosition and fill
            // huffDataSize bytes, stopping before the row table.
            rawData = new byte[huffDataSize];
            fileRead.readBytes(ref rawData);

            return getReturn;
        }

        /// <summary>
        /// 現在位置からrawデータを読込みます。
        /// </summary>
        private EmReturn getRawData(FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref byte[] rawData)
        {
            // The array's length decides how many bytes are read from the current position, so
            // callers size the array before calling.
            EmReturn getReturn = EmReturn.OK;
            getReturn = fileRead.readBytes(ref rawData);
            return getReturn;
        }

        /// <summary>
        /// レンズファイルを読込み、復号します。
        /// </summary>
        private EmReturn getLensData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo)
        {
            // The lens name comes from the lens model tag, or from the lens ID tag when that
            // lookup fails. The file is read whole into m_lensInfo, decoded natively into a
            // 30,000-byte buffer, and that buffer replaces m_lensInfo on success.
            EmReturn getReturn = EmReturn.OK;
            string lensName = null;
            getReturn = fileInfo.getTagValue(EmTagID.TAG_PROP_LENSMODEL, ref lensName);
            if (getReturn != EmReturn.OK)
            {
                getReturn = fileInfo.getTagValue(EmTagID.TAG_LENSID, ref lensName);
            }

            // Example: lensFilePath "C:\Lens" and name "ABC" give "C:\Lens\ABC.lpi". A null name
            // concatenates as empty, giving "C:\Lens\.lpi".
            string lensFile = lensFilePath + "\\" + lensName + ".lpi";
            // A missing file returns NOT_EXIST before any reader is opened.
            if (!File.Exists(lensFile))
            {
                return EmReturn.NOT_EXIST;
            }

            FileIOReadWrite lensRead = new FileIOReadWrite();
            lensRead.openRead(lensFile);
            // m_lensInfo is resized to the file size, so readBytes reads the whole file.
            UInt32 lensFileSize = lensRead.getFileSize();
            rawImageInfo.reSizeLensInfo((int)lensFileSize);
            getReturn = lensRead.readBytes(ref rawImageInfo.m_lensInfo);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            lensRead.close();

            // The output buffer has a fixed 30,000 bytes. The helper allocates an unmanaged block
            // of the same size and copies it back only on native success.
            byte[] decodedLensInfo = new byte[30000];
            UInt32 lensInfoSize = (UInt32)rawImageInfo.m_lensInfo.Length;
            // The native int status is cast straight to EmReturn. The helper returns 1 when a
            // SystemException is caught.
            getReturn = (EmReturn)HuffmanDecodeLensDllCall(hdlDortanexHuffmanDll, rawImageInfo.m_lensInfo, lensInfoSize, ref decodedLensInfo);
            if (getReturn == EmReturn.OK)
            {
                rawImageInfo.m_lensInfo = decodedLensInfo;
            }
            else
            {
                // On failure m_lensInfo keeps the undecoded file bytes, and NOT_EXIST is returned.
                DortanexPhotoProUtility.Log("LensData was corrupted. Ignore lensData.", false);
                return EmReturn.NOT_EXIST;
            }
            DortanexPhotoProUtility.garbageCollect();

            return getReturn;
        }

        /// <summary>
        /// CAMFセクションを読込み、形式に応じて展開または復号します。
        /// </summary>
        private EmReturn getCamFileData(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, RawImageInfo rawImageInfo)
        {
            // The reader is separate from the one in readX3iRawImage, which is already closed by
            // now. Each branch below closes it before returning.
            EmReturn getReturn = EmReturn.OK;
            FileIOReadWrite fileIO = new FileIOReadWrite();
            getReturn = fileIO.openRead(fileInfo.FileName);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            byte[] secId = new byte[4];
            UInt32 secVersion = 0;
            UInt32 secDataType = 0;
            UInt32 secDataSize = 0;
            long camfOffset = 0;
            // If the directory has no CAMF entry, the header reader still returns OK with
            // secDataType 0. That value falls through to getCamEncrypted2, whose own directory
            // scan then returns NOT_EXIST.
            getReturn = getCamFileHeader(fileIO, fileInfo, ref secId, ref secVersion, ref secDataType, ref secDataSize, ref camfOffset);
            if (getReturn != EmReturn.OK)
            {
                fileIO.close();
                return getReturn;
            }

            // Type 4 is decoded in managed code by getCamHuffman4.
            if (secDataType == 4)
            {
                getReturn = getCamHuffman4(fileIO, fileInfo, camfOffset, secDataSize, rawImageInfo);
                fileIO.close();
                return getReturn;
            }
            // Type 5 is decoded by the native library.
            if (secDataType == 5)
            {
                getReturn = getCamHuffman5(hdlDortanexHuffmanDll, fileIO, fileInfo, secVersion, secDataType, camfOffset, secDataSize, rawImageInfo);
                fileIO.close();
                return getReturn;
            }

            // Every type other than 4 and 5 takes the XOR-descrambling path.
            getReturn = getCamEncrypted2(fileIO, fileInfo, camfOffset, rawImageInfo);
            fileIO.close();
            return getReturn;
        }

        /// <summary>
        /// CAMFセクションのヘッダー情報を取得します。
        /// </summary>
        private EmReturn getCamFileHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref byte[] secId,
                                          ref UInt32 secVersion, ref UInt32 secDataType, ref UInt32 secDataSize,
                                          ref long camfOffset)
        {
            // Only the first CAMF entry is used. Its 16-byte section header is a 4-byte id plus
            // three 32-bit values, and the reader is left at Offset + 16, where the type-specific
            // header starts.
            EmReturn getReturn = EmReturn.OK;
            foreach (DirectorySectionEntry entry in fileInfo.Directory.entry)
            {
                // The outputs stay at their initial values when no entry matches.
                if (entry.Type == "CAMF")
                {
                    getReturn = fileRead.seek((long)entry.Offset);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    // camfOffset is set only after the seek has succeeded.
                    camfOffset = entry.Offset;
                    getReturn = fileRead.readBytes(ref secId);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    getReturn = fileRead.readValue(ref secVersion);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    getReturn = fileRead.readValue(ref secDataType);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    getReturn = fileRead.readValue(ref secDataSize);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    break;
                }
            }
            return getReturn;
        }

        /// <summary>
        /// ハフマン圧縮(形式4)のCAMFデータを展開します。
        /// </summary>
        private EmReturn getCamHuffman4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, long camfOffset, UInt32 secDataSize, RawImageInfo rawImageInfo)
        {
            // Reads the 44-byte type-4 header, then decodes 12-bit samples row by row from the
            // data that follows. Each sample is a difference from a predicted value, coded as a
            // prefix from a 13-entry table followed by codeIdx extra bits. Four samples are packed
            // into every three 16-bit words, and the words are copied into a 10,240,000-byte
            // camFile.
            EmReturn getReturn = EmReturn.OK;
            UInt32 defInit = 0;
            UInt32 imgInit = 0;
            UInt32 cols = 0;
            UInt32 rows = 0;
            UInt16[] huffTable = new UInt16[14];
            UInt32 compressedSize = 0;
            getReturn = getComHuffman4Head(fileRead, ref defInit, ref imgInit, ref cols, ref rows, ref huffTable, ref compressedSize);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            UInt64 dataPosition = (UInt64)fileRead.getPresentPosition();
            getReturn = fileRead.seek(camfOffset + 16);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // Words for 12 bits per sample. Example: 100 x 10 = 1000 samples * 12 / 8 = 1500
            // bytes, / 2 = 750 words, the same as 1000 / 4 * 3.
            UInt32 outputSize = cols * rows * 12 / 8 / 2;
            UInt16 width = (UInt16)cols;
            UInt16 height = (UInt16)rows;
            UInt16 defValue = (UInt16)defInit;
            // Only 13 of the 14 header words are used. Each splits into a 12-bit code (upper bits)
            // and a 4-bit length (low nibble).
            UInt16[] codeList = new UInt16[13];
            UInt16[] codeLen = new UInt16[13];

            for (int idx = 0; idx < 13; idx++)
            {
                UInt16 tableValue = huffTable[idx];
                codeLen[idx] = (UInt16)(tableValue & 0x000F);
                codeList[idx] = (UInt16)((tableValue & 0xFFF0) >> 4);
            }

            // One row buffer of width * 2 bytes is refilled from the file at every row start; the
            // bit reader works only inside this buffer.
            byte[] lineBuf = new byte[width * 2];
            UInt32 code = 0;
            // bitPos (0..7) and bytePos together mark the next unread bit in lineBuf.
            byte bitPos = 0;
            UInt32 codeIdx = 0;
            UInt64 bytePos = 0;
            UInt16 predictor = 0;
            // prevPixel holds the last sample for even and for odd columns; predictions use the
            // sample two columns back.
            Int16[] prevPixel = new Int16[2];
            // firstPixels keeps the samples of columns 0 and 1 for even and odd rows, used to
            // predict the start of a later row of the same parity.
            Int16[,] firstPixels = new Int16[2, 2];
            long linePosition = (long)dataPosition;

            // Decoding starts at the position right after the 44-byte header, captured before the
            // seek to camfOffset + 16.
            fileRead.seek(linePosition);
            fileRead.readBytes(ref lineBuf);

            UInt16[] output = new UInt16[outputSize];
            int outIdx = 0;
            UInt32 posX = 0;
            UInt32 posY = 0;
            UInt32 packPhase = 0;

            // Decoding ends when every row is done, when no table entry matches, or when a sample
            // falls outside 0..4095. Words not yet written stay 0.
            while (posX < width && posY < height)
            {
                // code gets the next 32 bits of the stream aligned to the left.
                PackBitStream(lineBuf, bytePos, bitPos, ref code);
                // codeIdx becomes the index of the matching entry, and it is also the number of
                // extra bits that follow the prefix.
                if (!SearchHuffTable(code, codeList, codeLen, ref codeIdx))
                {
                    break;
                }

                // The top-left 2x2 block uses defInit. Columns 0 and 1 of later rows use the value
                // stored for the same column and row parity. Other positions use the same-parity
                // sample two columns back.
                if (posX < 2 && posY < 2)
                {
                    predictor = defValue;
                }
                else if (posX < 2)
                {
                    predictor = (UInt16)firstPixels[posX & 1, posY & 1];
                }
                else
                {
                    predictor = (UInt16)prevPixel[posX & 1];
                }

                // The shift left drops the prefix; the shift right keeps the next codeIdx bits.
                // Example: prefix length 3 and codeIdx 5 give the 5 bits that follow the 3-bit
                // prefix.
                code <<= codeLen[codeIdx];
                code >>= 32 - (int)codeIdx;

                Int16 pixelValue = 0;
                // Extra bits with the top bit set are a positive difference; otherwise the
                // difference is bits + 1 - 2^codeIdx. Example with codeIdx 3: bits 101 give +5 and
                // bits 010 give 1 + 2 - 8 = -5. codeIdx 0 gives a difference of 0.
                if (codeIdx == 0)
                {
                    pixelValue = 0;
                }
                else if (code >= (UInt32)(1 << ((int)codeIdx - 1)))
                {
                    pixelValue = (Int16)code;
                }
                else
                {
                    pixelValue = (Int16)((int)(1 + code) - (1 << (int)codeIdx));
                }
                // Predictor plus difference must stay in 0..4095; anything else stops decoding.
                pixelValue += (Int16)predictor;
                if (pixelValue >= 4096 || pixelValue < 0)
                {
                    break;
                }

                // The 12-bit result becomes the prediction for the next same-parity column.
                prevPixel[posX & 1] = (Int16)(pixelValue & 0x0FFF);
                if (posX < 2)
                {
                    firstPixels[posX & 1, posY & 1] = (Int16)(pixelValue & 0x0FFF);
                }

                // The bit cursor advances by prefix length plus extra bits. Example: bitPos 6,
                // length 3, codeIdx 5 gives 14 bits, so bytePos + 1 and bitPos 6.
                bytePos += (UInt64)((bitPos + codeLen[codeIdx] + codeIdx) / 8);
                bitPos = (byte)((bitPos + codeLen[codeIdx] + codeIdx) % 8);

                UInt16 pixel = (UInt16)pixelValue;
                // Four 12-bit samples fill three words across four phases. Example: p0 = 0xABC
                // gives word0 = 0xC0AB, then p1 = 0xDEF adds 0x0D00 to make 0xCDAB and starts
                // word1 at 0x00EF.
                switch (packPhase)
                {
                    // Phase 0 puts p0's high 8 bits in the low byte and its low nibble in the top
                    // nibble.
                    case 0:
                        output[outIdx] = (UInt16)(pixel >> 4 & 0x00FF);
                        output[outIdx] |= (UInt16)(pixel << 12 & 0xF000);
                        packPhase = 1;
                        break;
                    // Phase 1 puts p1's top nibble in bits 8-11, closes the word, and starts the
                    // next one with p1's low byte.
                    case 1:
                        output[outIdx] |= (UInt16)(pixel & 0x0F00);
                        outIdx++;
                        output[outIdx] = (UInt16)(pixel & 0x00FF);
                        packPhase = 2;
                        break;
                    // Phase 2 puts p2's upper 8 bits in the high byte, closes the word, and starts
                    // the last one with p2's low nibble in bits 4-7.
                    case 2:
                        output[outIdx] |= (UInt16)(pixel << 4 & 0xFF00);
                        outIdx++;
                        output[outIdx] = (UInt16)(pixel << 4 & 0x00F0);
                        packPhase = 3;
                        break;
                    // Phase 3 puts p3's low byte in the high byte and its top nibble in the low
                    // nibble, completing 48 bits.
                    case 3:
                        output[outIdx] |= (UInt16)(pixel << 8 & 0xFF00);
                        output[outIdx] |= (UInt16)(pixel >> 8 & 0x000F);
                        outIdx++;
                        packPhase = 0;
                        break;
                }

                posX++;
                // At a row end the file position moves forward by the bytes used and the buffer is
                // refilled. bitPos is carried over, so a code that stopped mid-byte continues at
                // the same bit offset.
                if (posX == width)
                {
                    linePosition += (long)bytePos;
                    fileRead.seek(linePosition);
                    fileRead.readBytes(ref lineBuf);
                    bytePos = 0;
                    posX = 0;
                    posY++;
                }
            }
            lineBuf = null;

            // Words past the section's declared data size are zeroed.
            UInt32 camfSize = secDataSize;
            UInt32 decodedSize = cols * rows * 12 / 8;
            UInt32 paddingSize = decodedSize - camfSize;
            UInt32 paddingStart = camfSize / 2;
            // Example: a decoded size of 1500 bytes and secDataSize 1400 give 100 bytes of
            // padding, so words 700 to 749 are cleared.
            for (UInt32 idx = paddingStart; idx < paddingStart + paddingSize / 2; idx++)
            {
                output[idx] = 0;
            }

            // SizeOf(char) is 1, so camFile is 10,240,000 bytes; only the first output.Length * 2
            // bytes are written below.
            rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 10240000];
            byte[] twoBytes = new byte[2];
            // Each word is split into two bytes by the reader's ushortToBytes, so the byte order
            // inside camFile follows that helper.
            for (int idx = 0; idx < output.Length; idx++)
            {
                fileRead.ushortToBytes(output[idx], ref twoBytes);
                rawImageInfo.camFile[idx * 2] = twoBytes[0];
                rawImageInfo.camFile[idx * 2 + 1] = twoBytes[1];
            }
            output = null;

            return getReturn;
        }

        /// <summary>
        /// 指定位置から4バイトを取り出し、ビット位置分シフトした符号を作成します。
        /// </summary>
        private void PackBitStream(byte[] pData, UInt64 pDataPos, byte iBit, ref UInt32 iCode)
        {
            // Assembles 4 bytes most significant first, then shifts out the bits already used so
            // the next code starts at bit 31. Example: 0x12 0x34 0x56 0x78 with iBit 4 give
            // 0x23456780.
            iCode = (UInt32)pData[pDataPos] << 24 |
                    (UInt32)pData[pDataPos + 1] << 16 |
                    (UInt32)pData[pDataPos + 2] << 8 |
                    pData[pDataPos + 3];
            // The bytes shifted out are lost and the low bits become zero. Codes plus extra bits
            // therefore cannot use more than 32 - iBit bits.
            if (iBit != 0)
            {
                iCode = iCode << iBit;
            }
        }

        /// <summary>
        /// ハフマンテーブルから符号に一致する位置を検索します。
        /// </summary>
        private bool SearchHuffTable(UInt32 Code, UInt16[] CodeList, UInt16[] CodeLen, ref UInt32 iPos)
        {
            // masks[n] has the top n bits set, for n from 0 to 12.
            UInt32[] masks = new UInt32[]
            {
                0x00000000, 0x80000000, 0xC0000000, 0xE0000000,
                0xF0000000, 0xF8000000, 0xFC000000, 0xFE000000,
                0xFF000000, 0xFF800000, 0xFFC00000, 0xFFE00000,
                0xFFF00000
            };

            // Entries are tried in table order and the first prefix match wins. The returned index
            // doubles as the extra-bit count in getCamHuffman4.
            for (UInt32 idx = 0; idx < 13; idx++)
            {
                int length = CodeLen[idx];
                // A length outside 1..12 ends the search with false, even if a later entry would
                // match.
                if (length > 12 || length < 1)
                {
                    return false;
                }
                UInt32 mask = masks[length];
                // Shifting by 20 places the 12-bit code at bits 20-31, so its leading bits line up
                // with the top of Code. Example: code 0x600, length 3 gives 0x60000000 with mask
                // 0xE0000000, which matches any Code starting with 011.
                UInt32 codeBits = (UInt32)CodeList[idx] << 20 & mask;
                if ((Code & mask) == (codeBits & mask))
                {
                    iPos = idx;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ハフマン圧縮(形式4)のCAMFヘッダー情報を取得します。
        /// </summary>
        private EmReturn getComHuffman4Head(FileIOReadWrite fileRead, ref UInt32 DefInit, ref UInt32 imgInit,
                                            ref UInt32 Cols, ref UInt32 Rows, ref UInt16[] HuffTable, ref UInt32 CompressedSize)
        {
            // The type-4 header is read from right after the 16-byte CAMF section header: two
            // 16-bit initial values, 32-bit columns and rows, fourteen 16-bit table words, then a
            // 32-bit compressed size. That is 44 bytes.
            EmReturn getReturn = EmReturn.OK;
            UInt16 tmpData = 0;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            DefInit = tmpData;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            imgInit = tmpData;
            getReturn = fileRead.readValue(ref Cols);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref Rows);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            // HuffTable must have at least 14 elements; each word is read in place.
            for (int idx = 0; idx < 14; idx++)
            {
                getReturn = fileRead.readValue(ref HuffTable[idx]);
                if (getReturn != EmReturn.OK)
                {
                    return getReturn;
                }
            }
            // The compressed size is the last field, so the reader ends right at the start of the
            // compressed data.
            getReturn = fileRead.readValue(ref CompressedSize);
            return getReturn;
        }

        /// <summary>
        /// ハフマン圧縮(形式5)のCAMFヘッダー情報を取得します。
        /// </summary>
        private EmReturn getComHuffman5Head(FileIOReadWrite fileRead, ref UInt16 DefInit, ref UInt16 imgInit,
                                            ref UInt32 Cols, ref UInt32 Rows, ref UInt16[] HuffTable, ref UInt32 CompressedSize)
        {
            // The layout is identical to the type-4 header; only the initial values are returned
            // as 16-bit.
            EmReturn getReturn = EmReturn.OK;
            UInt16 tmpData = 0;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            DefInit = tmpData;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            imgInit = tmpData;
            getReturn = fileRead.readValue(ref Cols);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            getReturn = fileRead.readValue(ref Rows);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            for (int idx = 0; idx < 14; idx++)
            {
                getReturn = fileRead.readValue(ref HuffTable[idx]);
                if (getReturn != EmReturn.OK)
                {
                    return getReturn;
                }
            }
            getReturn = fileRead.readValue(ref CompressedSize);
            return getReturn;
        }

        /// <summary>
        /// ハフマン圧縮(形式5)のCAMFデータをDLLで展開します。
        /// </summary>
        private EmReturn getCamHuffman5(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileRead, ImageFileInfo fileInfo,
                                        UInt32 secVersion, UInt32 secDataType, long camfOffset, UInt32 secDataSize,
                                        RawImageInfo rawImageInfo)
        {
            // Reads the type-5 header, builds a 9-entry code and length list, and copies
            // compressedSize bytes from right after the header into unmanaged memory. The native
            // decoder then fills an 8,764,600-byte block, which is copied into camFile on success.
            EmReturn getReturn = EmReturn.OK;
            UInt16 defInit = 0;
            UInt16 imgInit = 0;
            UInt32 cols = 0;
            UInt32 rows = 0;
            UInt16[] huffTable = new UInt16[14];
            UInt32 compressedSize = 0;
            getReturn = getComHuffman5Head(fileRead, ref defInit, ref imgInit, ref cols, ref rows, ref huffTable, ref compressedSize);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            UInt16[] codeLen = new UInt16[9];
            UInt16[] codeList = new UInt16[9];
            for (int idx = 0; idx < 9; idx++)
            {
                // The length is the low nibble and the code is the top 4 bits. Example: 0x5A33
                // gives length 3 and code 5.
                UInt16 tableValue = huffTable[idx];
                codeLen[idx] = (UInt16)(tableValue & 0x000F);
                codeList[idx] = (UInt16)((tableValue & 0xFFF0) >> 12);
            }

            IntPtr pH_CodeList = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * codeList.Length);
            IntPtr pH_CodeLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * codeLen.Length);
            Marshal.Copy((Int16[])codeList.Cast<Int16>(), 0, pH_CodeList, codeList.Length);
            Marshal.Copy((Int16[])codeLen.Cast<Int16>(), 0, pH_CodeLen, codeLen.Length);

            // The compressed bytes are taken from the current position, right after the 44-byte
            // header.
            IntPtr pH_Compressed = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * (int)compressedSize);
            FileIOUtility.smallByteCopyFromFileToIntPtr(fileRead, pH_Compressed, (int)compressedSize);
            // SizeOf(char) is 1, so the decode block and the camFile built from it are both
            // 8,764,600 bytes.
            IntPtr pH_Decoded = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * 8764600);

            try
            {
                // The native status is cast straight to EmReturn, and camFile is replaced only
                // when that matches OK.
                getReturn = (EmReturn)DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecodeCAMF_forM7(hdlDortanexHuffmanDll,
                                                                                                          pH_Compressed,
                                                                                                          pH_Decoded,
                                                                                                          secVersion,
                                                                                                          secDataType,
                                                                                                          secDataSize,
                                                                                                          defInit,
                                                                                                          imgInit,
                                                                                                          cols,
                                                                                                          rows,
                                                                                                          pH_CodeList,
                                                                                                          pH_CodeLen,
                                                                                                          IntPtr.Zero,
                                                                                                          compressedSize);
                if (getReturn == EmReturn.OK)
                {
                    rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 8764600];
                    Marshal.Copy(pH_Decoded, rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                }
            }
            catch
            {
                // Any exception from the native call becomes NG instead of propagating.
                getReturn = EmReturn.NG;
            }
            finally
            {
                // The four blocks are freed whatever the outcome, and after the copy into camFile.
                Marshal.FreeCoTaskMem(pH_CodeList);
                Marshal.FreeCoTaskMem(pH_CodeLen);
                Marshal.FreeCoTaskMem(pH_Compressed);
                Marshal.FreeCoTaskMem(pH_Decoded);
            }

            return getReturn;
        }

        /// <summary>
        /// 暗号化されたCAMFデータを復号します。
        /// </summary>
        private EmReturn getCamEncrypted2(FileIOReadWrite fileRead, ImageFileInfo fileInfo, long camfOffset, RawImageInfo rawImageInfo)
        {
            // The section length is read from the directory at the end of the file, not from
            // fileInfo. The section has a 16-byte header and a 12-byte seed header, and the rest
            // is XOR-scrambled data that is descrambled in place and stored in camFile.
            EmReturn getReturn = EmReturn.OK;
            UInt32 camfLength = 0;
            getReturn = getCamEncryptedDir(fileRead, ref camfLength);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            // Example: a length of 40,028 gives 40,000 data bytes.
            UInt32 dataSize = camfLength - 16 - 12;

            // Seeking to camfOffset + 16 skips the section header, which getCamFileHeader has
            // already read.
            getReturn = fileRead.seek(camfOffset + 16);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            UInt32 formatId = 0;
            UInt32 version = 0;
            UInt32 seed = 0;
            // The seed is the third 32-bit value; the format id and version are read only to move
            // past them.
            getReturn = getEncryptedCAMbHeader(fileRead, ref formatId, ref version, ref seed);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // The data bytes follow right after the 12-byte seed header.
            byte[] camData = new byte[dataSize];
            getReturn = fileRead.readBytes(ref camData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // The key sequence starts from the seed and changes before every byte, so all bytes
            // are processed in order.
            UInt32 key = seed;
            for (int idx = 0; idx < dataSize; idx++)
            {
                // Both products stay well inside 32 bits, since key is always below 244944.
                // Example with seed 1: the first key is 53,346 and the second is 4,799.
                key = (1597 * key + 51749) % 244944;
                // key * 256 / 244944 always lies in 0..255. Example: 53,346 gives 55 and 4,799
                // gives 5.
                byte keyByte = (byte)(key * 256 / 244944);
                camData[idx] ^= keyByte;
            }

            // Format 6 gets 4 more bytes in camFile. A new array is zero-filled, so those bytes
            // are 0.
            UInt32 paddingSize = 0;
            if (rawImageInfo.dataFormat == 6)
            {
                paddingSize = 4;
            }
            rawImageInfo.camFile = new byte[dataSize + paddingSize];
            Buffer.BlockCopy(camData, 0, rawImageInfo.camFile, 0, (int)dataSize);
            camData = null;

            return getReturn;
        }

        /// <summary>
        /// ディレクトリセクションからCAMFセクションのサイズを取得します。
        /// </summary>
        private EmReturn getCamEncryptedDir(FileIOReadWrite fileRead, ref UInt32 size)
        {
            // The last 4 bytes of the file give the directory offset. The directory starts with a
            // 4-byte id, a 32-bit version and an entry count, followed by 12-byte entries (offset,
            // length, four-character type).
            EmReturn getReturn = EmReturn.OK;
            UInt32 fileSize = fileRead.getFileSize();
            UInt32 directoryOffset = 0;
            // fileSize - 4 is unsigned arithmetic on the size the reader reports.
            getReturn = fileRead.readValue((long)(fileSize - 4), ref directoryOffset);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            byte[] directoryId = new byte[4];
            // This overload seeks to the directory before reading the id; the fields after it are
            // read in sequence.
            getReturn = fileRead.readBytes((long)directoryOffset, ref directoryId);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            UInt32 directoryVersion = 0;
            getReturn = fileRead.readValue(ref directoryVersion);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            UInt32 entriesNumber = 0;
            getReturn = fileRead.readValue(ref entriesNumber);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }

            // Only the first CAMF entry's length is returned. If none is found, NOT_EXIST is
            // returned.
            for (int idx = 0; idx < entriesNumber; idx++)
            {
                UInt32 entryOffset = 0;
                UInt32 entryLength = 0;
                string entryType = null;
                byte[] entryTypeBytes = new byte[4];
                getReturn = fileRead.readValue(ref entryOffset);
                getReturn = fileRead.readValue(ref entryLength);
                getReturn = fileRead.readBytes(ref entryTypeBytes);
                entryType = Encoding.ASCII.GetString(entryTypeBytes);
                // The type is compared after ASCII decoding, as an exact four-character string.
                if (entryType == "CAMF")
                {
                    size = entryLength;
                    return EmReturn.OK;
                }
            }
            return EmReturn.NOT_EXIST;
        }

        /// <summary>
        /// 暗号化されたCAMFのヘッダー情報を取得します。
        /// </summary>
        private EmReturn getEncryptedCAMbHeader(FileIOReadWrite fileRead, ref UInt32 formatId, ref UInt32 version, ref UInt32 seed)
        {
            // Reads three 32-bit values in sequence: format id, version, and the seed used for
            // descrambling.
            EmReturn getReturn = EmReturn.OK;
            UInt32 tmpData = 0;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            formatId = tmpData;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            version = tmpData;
            getReturn = fileRead.readValue(ref tmpData);
            if (getReturn != EmReturn.OK)
            {
                return getReturn;
            }
            seed = tmpData;
            return getReturn;
        }

        /// <summary>
        /// レンズデータ復号DLLを呼出します。
        /// </summary>
        private static int HuffmanDecodeLensDllCall(UnManagedDll hdlDortanexHuffmanDll, byte[] pDataBuf, UInt32 iDataSize, ref byte[] pResBuf)
        {
            // Copies the input into unmanaged memory and gives the native decoder an output block
            // of the same size as pResBuf. The block is copied back only when the status is 0. A
            // caught SystemException frees both blocks, logs, and returns 1.
            IntPtr pH_DataBuf = IntPtr.Zero;
            IntPtr pH_ResBuf = IntPtr.Zero;
            int res = 0;
            try
            {
                // SizeOf(char) is 1, so both blocks match their arrays' byte lengths exactly.
                pH_DataBuf = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pDataBuf.Length);
                pH_ResBuf = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pResBuf.Length);
                Marshal.Copy(pDataBuf, 0, pH_DataBuf, pDataBuf.Length);
                // iDataSize is passed separately; the caller sets it to the input array's length.
                res = DynamicProgramLoadHuffmanDecodeLens.dllExecuteHuffmanDecodeLens(hdlDortanexHuffmanDll, pH_DataBuf, iDataSize, pH_ResBuf);
            }
            catch (SystemException)
            {
                if (pH_DataBuf != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pH_DataBuf);
                    pH_DataBuf = IntPtr.Zero;
                }
                if (pH_ResBuf != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pH_ResBuf);
                    pH_ResBuf = IntPtr.Zero;
                }
                DortanexPhotoProUtility.Log("Exception occurred. So ignore LensData", false);
                return 1;
            }
            // On a non-zero status pResBuf keeps its previous contents.
            if (res == 0)
            {
                Marshal.Copy(pH_ResBuf, pResBuf, 0, pResBuf.Length);
            }
            if (pH_DataBuf != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pH_DataBuf);
                pH_DataBuf = IntPtr.Zero;
            }
            if (pH_ResBuf != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pH_ResBuf);
                pH_ResBuf = IntPtr.Zero;
            }
            return res;
        }

        /// <summary>
        /// 圧縮あり形式(dataFormat=31.32.35.36)のrawデータの情報を取得します。
        /// </summary>
        /// <param name="pixInfo">rawデータの横位置</param>
        /// <param name="imgIniValRGB">DPCM差分値の算出用の初期値[RGB]</param>
        /// <param name="huffTblCod">ハフマンテーブル符号値</param>
        /// <param name="huffTblLen">ハフマンテーブル符号長</param>
        /// <param name="pressDataLenRGB">ハフマン圧縮後のデータサイズ[RGB]</param>
        private EmReturn getHuffman31Header(FileIOReadWrite fileRead,
                                       ushort[,] pixInfo,
                                       ushort[] imgIniValRGB,
                                       ushort[] huffTblCod,
                                       ushort[] huffTblLen,
                                       int[] pressDataLenRGB)

        {
            // Reads 68 bytes in sequence from right after the IMA2 header: six 16-bit values into
            // the 3x2 pixInfo (row by row), four 16-bit initial values kept unmasked (unlike
            // format 30), eighteen table words split into 12-bit code and 4-bit length, then three
            // 32-bit lengths.
            EmReturn getReturn = EmReturn.OK;
            UInt16 tmpData = 0;
            UInt16 huffData;


            // pixInfo.Length counts all elements, so a 3x2 array gives 6 / 2 = 3 row pairs.
            for (int idx = 0; idx < pixInfo.Length / 2; idx++)
            {
                getReturn = fileRead.readValue(ref tmpData);
                // もし、 |3 を（RGB）使用するデータにて 0 以外が格納されていて予測状況を確認したい場合は、|3 を行わずに 15(0xF) でマスク
                pixInfo[idx, 0] = tmpData;
                getReturn = fileRead.readValue(ref tmpData);
                // もし、 |3 を（RGB）使用するデータにて 0 以外が格納されていて予測状況を確認したい場合は、|3 を行わずに 15(0xF) でマスク
                pixInfo[idx, 1] = tmpData;
            }

            for (int idx = 0; idx < imgIniValRGB.Length; idx++)
            {
                getReturn = fileRead.readValue(ref tmpData);
                imgIniValRGB[idx] = tmpData;
            }

            huffData = 0;
            // Same split as format 30. Example: 0x0A53 gives code 165 and length 3.
            for (int idx = 0; idx < huffTblCod.Length; idx++)
            {
                getReturn = fileRead.readValue(ref huffData);
                huffTblCod[idx] = (ushort)(huffData >> 4);
                huffTblLen[idx] = (ushort)(huffData & 15);
            }

            // Only the last read's status reaches the return value.
            for (int idx = 0; idx < pressDataLenRGB.Length; idx++)
            {
                getReturn = fileRead.readValue(ref pressDataLenRGB[idx]);
            }

            return getReturn;
        }

        /// <summary>
        /// 生データ(rawdata2)圧縮あり形式(dataFormat=31.32.35.36)を取得します。
        /// 取得後圧縮また展開を行います。
        /// rawdata2 : rawデータ 情報(　images.type.format　属性　=　2　　を参照下さい)
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハフマン復号DLLハンドル</param>
        /// <param name="fileInfo">読込み対象ファイル</param>
        /// <param name="fileRead">読込み対象ファイルストリーム</param>
        /// <param name="ima2Offset">rawデータが先頭からどれだけ離れているか</param>
        /// <param name="rawImageInfo">読込み先格納クラス</param>
        private EmReturn huffman31(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                  FileIOReadWrite fileRead,
                                  UInt32 ima2Offset,
                                  RawImageInfo rawImageInfo, 
                                  IntPtr surfHuffman, ref int iUnCompSize)
        {

            // The flow matches huffman30: read the table header, stage rowSize bytes in
            // surfHuffman, decode natively into rawImage. This version also passes the header's
            // version, type and format plus the pixInfo pairs.
            EmReturn getReturn = EmReturn.OK;
            UInt16[] pInitVal = Enumerable.Repeat((UInt16)0, 4).ToArray();
            UInt16[] pHuffCode = Enumerable.Repeat((UInt16)0, 18).ToArray();
            UInt16[] pHuffLength = Enumerable.Repeat((UInt16)0, 18).ToArray();
            UInt16[,] pixInfo = { { 0, 0 }, { 0, 0 }, { 0, 0 } };
            int[] pDataLenRGB = Enumerable.Repeat(0, 3).ToArray();
            getReturn = getHuffman31Header(fileRead, pixInfo, pInitVal, pHuffCode, pHuffLength, pDataLenRGB);

            DortanexPhotoProUtility.garbageCollect();

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Same chunked staging as huffman30; the tail offset rowSize - readsz again follows
            // the last byte copied.
            byte[] tmpRawData = new byte[READ_RAW_SIZE];

            int readsz = (int)rawImageInfo.rowSize;

            int i = 0;
            while (readsz > 0)
            {
                if (readsz > READ_RAW_SIZE)
                {
                    getReturn = getRawData(fileRead, rawImageInfo, ref tmpRawData);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }
                    Marshal.Copy(tmpRawData, 0, surfHuffman + (i * READ_RAW_SIZE), READ_RAW_SIZE);
                    readsz -= READ_RAW_SIZE;
                }
                if (readsz <= READ_RAW_SIZE)
                {
                    byte[] tmpBuf = new byte[readsz];

                    getReturn = getRawData(fileRead, rawImageInfo, ref tmpBuf);
                    if (getReturn != EmReturn.OK)
                    {
                        return getReturn;
                    }

                    Marshal.Copy(tmpBuf, 0, surfHuffman + (int)(rawImageInfo.rowSize - (UInt32)readsz), readsz);
                    readsz -= readsz;
                }
                i++;
            }

            // The log records the chunk size and the copy time in milliseconds.
            sw.Stop();
            DortanexPhotoProUtility.Log("-*-*-*- copy rawData to surfHuffman sw_READ_RAW_SIZE(" + tmpRawData.Length +").ElapsedMilliseconds:" + sw.ElapsedMilliseconds.ToString(), false);
            tmpRawData = null;

            DortanexPhotoProUtility.garbageCollect();

            // Output is three 32-bit values per pixel. Example: 6000 columns * 12 = 72,000 bytes
            // per row, * 4000 rows = 288,000,000. readX3iRawImage may override this afterwards.
            int buffSize = (int)rawImageInfo.imageColumns * 4 * 3;
            iUnCompSize = (int)(buffSize * rawImageInfo.imageRows);

            Stopwatch swHuff = new Stopwatch();
            swHuff.Start();

            // Width and height are narrowed to 16 bits, as in the format-30 path.
            UInt16 width = (UInt16)rawImageInfo.imageColumns;
            UInt16 height = (UInt16)rawImageInfo.imageRows;
            // rowSize is passed so the decoder knows how many compressed bytes were staged.
            HuffmanDecode31DllCall(hdlDortanexHuffmanDll,
                                       rawImageInfo.rawImage,
                                       width,
                                       height,
                                       pHuffCode,
                                       pHuffLength,
                                       pInitVal,
                                       pDataLenRGB,
                                       surfHuffman,
                                       (int)rawImageInfo.imageFormatVersion,     //IMA形式のバージョン
                                       (int)rawImageInfo.typeImageData,          //データタイプ
                                       (int)rawImageInfo.dataFormat,              //データ形式
                                       rawImageInfo.rowSize,
                                       pixInfo);                               //RGB別の予測値の状態

            swHuff.Stop();
            DortanexPhotoProUtility.Log(swHuff.Elapsed.ToString(), false);

            return getReturn;

        }


        /// <summary>
        /// ハフマン復号(dataFormat=31.32.35.36)DLLを呼出します。
        /// </summary>
        ///
        /// <param name="pResBuf">復号済格納用バッファ</param>
        /// <param name="iWidth">復号バッファ横サイズ数</param>
        /// <param name="iHeight">復号バッファ縦サイズ数</param>
        /// <param name="pICode">ハフマン符号値テーブル</param>
        /// <param name="pILength">ハフマン符号長テーブル</param>
        /// <param name="pDefInit">差分値算出用初期値テーブル[RGB]</param>
        /// <param name="pDataLenRGB">ハフマン圧縮データサイズ[RGB]</param>
        /// <param name="surfHuffman">ハフマン圧縮データバッファ</param>
        /// <param name="iDataFormat">データ形式</param>
        /// <param name="uiRawSize">一行あたりのデータサイズ</param>
        /// <param name="uiPixInfo">各色の首振り情報</param>
        private static void HuffmanDecode31DllCall(UnManagedDll hdlDortanexHuffmanDll,
                                          IntPtr pResBuf,
                                          UInt16 iWidth, UInt16 iHeight,
                                          UInt16[] pICode, UInt16[] pILength,
                                          UInt16[] pDefInit, int[] pDataLenRGB,
                                          IntPtr surfHuffman,

                                          int iImageFormatVersion,     //IMA形式のバージョン
                                          int iImageTypeData,          //データタイプ
                                          int iDataFormat,             //データ形式
                                          UInt32 uiRawSize,
                                          UInt16[,] uiPixInfo)      //RGB別の予測値の状態
        {
            // Copies the tables into CoTaskMem blocks and splits pixInfo by column: column 0 of
            // each row goes to the X block, column 1 to the Y block, three 16-bit values each. Any
            // non-zero status becomes an ArgumentException.
            IntPtr pH_ICode = IntPtr.Zero;
            IntPtr pH_ILength = IntPtr.Zero;
            IntPtr pH_DefInit = IntPtr.Zero;
            IntPtr pH_DataLen = IntPtr.Zero;

            IntPtr pH_UipInpX = IntPtr.Zero;
            IntPtr pH_UipInpY = IntPtr.Zero;

            int res = 0;
            try
            {
                pH_DataLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)) * pDataLenRGB.Length);
                pH_ICode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pICode.Length);
                pH_ILength = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pILength.Length);
                pH_DefInit = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pDefInit.Length);
                // uiPixInfo.Length / 2 is 3 for the 3x2 array, so each block is 6 bytes.
                pH_UipInpX = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * uiPixInfo.Length / 2);
                pH_UipInpY = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * uiPixInfo.Length / 2);

                UInt16[] pInpXBuf = new UInt16[3];
                UInt16[] pInpYBuf = new UInt16[3];
                // The loop is fixed at 3 rows, matching the array built in huffman31.
                for (int idx = 0; idx < 3; idx++)
                {
                    pInpXBuf[idx] = uiPixInfo[idx, 0];   //横位置
                    pInpYBuf[idx] = uiPixInfo[idx, 1];    //前フレーム輝度値
                }

                // The code, length and initial-value tables go out as 16-bit blocks; the lengths
                // go out as 32-bit ints.
                Marshal.Copy((Int16[])pICode.Cast<Int16>(), 0, pH_ICode, pICode.Length);
                Marshal.Copy((Int16[])pILength.Cast<Int16>(), 0, pH_ILength, pILength.Length);
                Marshal.Copy((Int16[])pDefInit.Cast<Int16>(), 0, pH_DefInit, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pH_DataLen, pDataLenRGB.Length);

                Marshal.Copy((Int16[])pInpXBuf.Cast<Int16>(), 0, pH_UipInpX, pInpXBuf.Length);
                Marshal.Copy((Int16[])pInpYBuf.Cast<Int16>(), 0, pH_UipInpY, pInpYBuf.Length);

                // The native decoder reads surfHuffman and writes pResBuf. The arguments follow
                // the format-30 call, with version, type, format, raw size and the X/Y pointers
                // added.
                res = DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecode31(hdlDortanexHuffmanDll,
                                                                                  surfHuffman,
                                                                                  pResBuf,
                                                                                  iWidth, iHeight,
                                                                                  pH_DataLen,
                                                                                  pH_ICode, pH_ILength, pH_DefInit,

                                                                                  iImageFormatVersion,    //IMA形式のバージョン
                                                                                  iImageTypeData,        //データタイプ
                                                                                  iDataFormat,           //データ形式
                                                                                  uiRawSize,

                                                                                  pH_UipInpX,
                                                                                  pH_UipInpY);

            }
            catch (SystemException ex)
            {
                throw ex;
            }
            // The status is checked after the try block, so a failing decode throws before the
            // frees below.
            if (res != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }
            Marshal.FreeCoTaskMem(pH_ICode);
            Marshal.FreeCoTaskMem(pH_ILength);
            Marshal.FreeCoTaskMem(pH_DefInit);
            Marshal.FreeCoTaskMem(pH_DataLen);
            Marshal.FreeCoTaskMem(pH_UipInpX);
            Marshal.FreeCoTaskMem(pH_UipInpY);

        }

        /// <summary>
        /// ビューワの撮影時ステータスデータよりシャッタースピードを
        /// 取得する
        /// DrvViewer6_10-DrvInfo5-ShootingInfo5.csを一部改変
        /// Exiftoolなどである程度絞り込めそうだが、
        /// 旧来のハンドリングにバグがあったりすると、atxmp生成で
        /// このビューワで表示できる値が表示されなくなるため、
        /// このビューワの表示ロジックにあわせた
        /// </summary>
        /// <param name="camFile">MergeRawDataにおける、FileIOX3iRawImag.readX3iRawImage(...)
        /// の引数rawImageInfoのcamFile要素</param>
        /// <returns>シャッタースピード取得結果 取得失敗時は0が戻る</returns>
        public unsafe float getShutterSpeed(IntPtr camFile)
        {
            //バイト配列と文字列を比較することも可能だが、適切な比較ルーチンなどが思い当たらず
            //バイナリ配列のバイナリ表現文字列化して比較する方式
            byte[] target = ASCIIEncoding.ASCII.GetBytes("CaptureShutter");
            // Both the target and the candidate names are compared in BitConverter's hyphenated
            // hex form. A 14-character name becomes 14 * 3 - 1 = 41 characters.
            String strTarget =BitConverter.ToString(target, 0, target.Length);

            // The caller must supply at least 65,535 readable bytes at camFile; they are copied
            // into a managed array before scanning.
            byte* ptrb = (byte*)camFile.ToPointer();
            byte[] sourceBytes = new byte[65535]; ;
            for (int i = 0; i < 65535; i++) sourceBytes[i] = ptrb[i];
            float shutterSpeed = 0.0f;

            // i + 20 <= Length keeps the three 32-bit reads at i+8, i+12 and i+16 inside the
            // array.
            for (int i = 0;i + 20 <= sourceBytes.Length;i++)
            {
                // Each position where this 4-byte marker starts is treated as a record. Its fields
                // are offsets relative to i, read in the machine's byte order by BitConverter.
                if (sourceBytes[i] == 0x43 && sourceBytes[i+1] == 0x4D && sourceBytes[i+2] == 0x62 && sourceBytes[i+3] == 0x4D){
                    // The value at i+8 is read but not used later.
                    int camfType1 = BitConverter.ToInt32(sourceBytes, i + 4 + 4);
                    int offsetTypeName = BitConverter.ToInt32(sourceBytes, i + 4 + 4 + 4);
                    int offsetTypeValue = BitConverter.ToInt32(sourceBytes, i + 4 + 4 + 4 + 4);
                    // Records with negative or reversed name offsets, or with a value region past
                    // the buffer, are skipped and the scan continues.
                    if (offsetTypeName < 0 || offsetTypeValue < offsetTypeName || i + (long)offsetTypeValue + 12 > sourceBytes.Length) continue;
                    // The name bytes run from i + offsetTypeName up to i + offsetTypeValue. Their
                    // length is the difference of the two offsets.
                    String typeName = BitConverter.ToString(sourceBytes, i+offsetTypeName, offsetTypeValue - offsetTypeName);
                    // Only a prefix match is needed, so longer names that begin with the target
                    // also match.
                    if (typeName.Length >= strTarget.Length)
                    {
                        if (String.Compare(strTarget, typeName.Substring(0,strTarget.Length)) == 0)
                        {
                            // The parameter offset is read 8 bytes into the value region, relative
                            // to i again.
                            int offsetParams = BitConverter.ToInt32(sourceBytes, i + offsetTypeValue + 4 + 4);
                            // A bad parameter offset stops the whole scan, and 0 is returned.
                            if (offsetParams < 0 || i + (long)offsetParams + 4 > sourceBytes.Length) break;
                            // The shutter speed is the 4-byte float at i + offsetParams; the first
                            // matching record ends the scan.
                            shutterSpeed = BitConverter.ToSingle(sourceBytes, i + offsetParams);
                            break;
                        }
                    }
                    
                }
            }
            // The result is 0 when no record matches or the parameter offset was rejected.
            return shutterSpeed;
        }
    }
}
