/*
 * Reads a raw image file whose directory lists typed sections. It finds the image section and
 * reads its header to learn the data format, then takes one of two paths. Compressed data is
 * streamed into a caller-supplied unmanaged buffer and handed to a native Huffman decoder.
 * Otherwise an uncompressed block is copied straight into the output image buffer. After the image
 * it loads an optional lens profile file from a separate folder, decodes it natively, and then
 * reads the CAMF section, choosing a managed decoder, a native decoder or an XOR keystream by that
 * section's data type. Each pass shares one FileIOReadWrite whose position advances with every
 * read, so header reads must come before the data reads that follow them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.Text;
using Dortanex.PhotoPro.Common;
using System.Diagnostics;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// X3FRoFiファイルの読込クラス
    /// </summary>
    public class FileIOX3fRawImage
    {
        /// <summary>
        /// 一度のアクセスで読込むサイズ
        /// </summary>
        public static int READ_RAW_SIZE = 84000;

        /// <summary>
        /// 画像データの読込
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハンドル</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="lensFilePath">レンズファイルパス</param>
        /// <param name="rawImageInfo">Bitmapデータ</param>
        /// <returns>リターンコード</returns>
        public EmReturn readX3fRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                        String lensFilePath, RawImageInfo rawImageInfo,
                                        IntPtr surfHuffman, ref int iUnCompSize)
        {
            // This overload reads the image header at the bare directory offset of the chosen
            // image entry. The overload further below adds a caller-given offset, and
            // readX3fRawImageDataformat adds fileInfo.HeadOffset instead. The output buffers
            // rawImageInfo.rawImage and surfHuffman are owned by the caller and must already be
            // large enough for the chosen format.
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // This reader serves only the image pass. Every early return after this point closes
            // it first, and the lens and CAMF steps open their own readers.
            if ((ret = fileRead.openRead(fileInfo.FileName)) != EmReturn.OK)
            {
                return ret;
            }
            UInt32 imgOffset = 0, imgSize = 0;
            // Copies the byte order recorded in the parsed file info onto the reader before any
            // multi-byte header value is read.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // Picks the image section from the directory and returns its raw offset and length.
            // The result is NOT_IMAGE when no entry qualifies.
            if ((ret = getRawOffset(fileRead, fileInfo, ref imgOffset, ref imgSize)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            // The header is a 4-byte id followed by six 32-bit values, 28 bytes in all. The reader
            // is left just past it, which is where every format-specific reader below starts
            // reading.
            if ((ret = getIma2Header(fileRead, imgOffset, rawImageInfo)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            // The format number from the header selects the decoder. 30 goes to huffman30 and 6
            // goes to huffman06. 31, 32 and 35 to 42 go to huffman31. Any other value is treated
            // as uncompressed and copied directly.
            switch (rawImageInfo.dataFormat)
            {
                // X3F30（圧縮FullRaw）
                case 30:
                    if ((ret = huffman30(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, rawImageInfo,surfHuffman, ref iUnCompSize)) != EmReturn.OK)
                    {
                        fileRead.close();
                        return ret;
                    }
                    break;
                // X3F06（非圧縮FullRaw）
                case 6:
                    // imgSize minus 28 removes the image header from the section length to give
                    // the payload length. huffman06 works out its own data size from the longest
                    // directory entry.
                    if ((ret = huffman06(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, imgSize - 28, rawImageInfo, surfHuffman, ref iUnCompSize)) != EmReturn.OK)
                    {
                        fileRead.close();
                        return ret;
                    }
                    break;
                // X3F31（圧縮QuarterRaw）
                case 31:
                case 32:
                //X3F35（圧縮QuarterRaw）
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:

                    if ((ret = huffman31(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, rawImageInfo, surfHuffman, ref iUnCompSize)) != EmReturn.OK)
                    {
                        fileRead.close();
                        return ret;
                    }
                    //Fpfull + Fpquarter size
                    string pictureQualityMode = null;
                    // After huffman31 returns, iUnCompSize is replaced here whenever the quality
                    // tag can be read. If the tag lookup fails, the value set inside huffman31
                    // stays.
                    if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref pictureQualityMode) == EmReturn.OK)
                    {
                        // Example for 4000 rows and 6000 columns: "HI" gives 24,000,000×4 plus two
                        // quarter planes of 2000×3000×4, so 96,000,000 + 24,000,000 + 24,000,000 =
                        // 144,000,000 bytes. Any other mode gives three full planes, 288,000,000
                        // bytes.
                        if (pictureQualityMode == "HI")
                        {
                            iUnCompSize = ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                                    ((int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4) +
                                                    ((int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4);
                        }
                        else
                        {
                            iUnCompSize = ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                        ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                        ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4);
                        }
                    }
                    break;
                // X3F40（非圧縮QuarterRaw）
                default:
                    // Reads rowSize bytes from just past the header and copies them into rawImage.
                    // The caller's buffer must therefore hold at least rowSize bytes.
                    byte[] rawData = new byte[rawImageInfo.rowSize];
                    if ((ret = getRawData(fileRead, rawImageInfo, ref rawData)) != EmReturn.OK)
                    {
                        fileRead.close();
                        return ret;
                    }
                    Marshal.Copy(rawData, 0, rawImageInfo.rawImage, rawData.Length);
                    rawData = null;
                    break;
            }

            // The image reader is closed before the lens and CAMF steps, which reopen files on
            // their own.
            fileRead.close();

            // レンズデータ
            ret = getLensData(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo);
            // CAMF
            ret = getCamFileData(hdlDortanexHuffmanDll, fileInfo, rawImageInfo);

            // The lens result is overwritten by the CAMF result, so the returned code reflects
            // only CAMF reading, and a missing lens file does not fail the call. DataFormat is
            // recorded on fileInfo in every case that reaches this point.
            fileInfo.DataFormat = rawImageInfo.dataFormat;
            return ret;
        }

        /// <summary>
        /// 画像データの読込(ドライブ未マッチでDataFormatの判定を行う。
        /// </summary>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <returns>リターンコード</returns>
        public EmReturn readX3fRawImageDataformat(ImageFileInfo fileInfo)
        {
            // A light pass that fills in only fileInfo.DataFormat. It reads no pixel, lens or CAMF
            // data, so callers can pick a path before allocating buffers.
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            if ((ret = fileRead.openRead(fileInfo.FileName)) != EmReturn.OK)
            {
                return ret;
            }
            UInt32 imgOffset = 0, imgSize = 0, dataFormat = 0;
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            if ((ret = getRawOffset(fileRead, fileInfo, ref imgOffset, ref imgSize)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            // Unlike the first readX3fRawImage overload, this adds HeadOffset to the directory
            // offset before reading the format field.
            if ((ret = getIma2HeaderDataFormat(fileRead, imgOffset + fileInfo.HeadOffset, ref dataFormat)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            // Closed before DataFormat is stored, so the reader is released even though the
            // assignment cannot fail.
            fileRead.close();

            fileInfo.DataFormat = dataFormat;
            return ret;
        }

        /// <summary>
        /// 画像データの読込
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハンドル</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="lensFilePath">レンズファイルパス</param>
        /// <param name="rawImageInfo">Bitmapデータ</param>
        /// <returns>リターンコード</returns>
        public EmReturn readX3fRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                        String lensFilePath, RawImageInfo rawImageInfo,
                                        IntPtr surfHuffman, ref int iUnCompSize, UInt32 offset)
        {
            // Same flow as the first overload, but the header is read at imgOffset plus the
            // caller's offset. The status codes from the three decoders are not checked, so a
            // decoder that returns a failure code does not stop the pass. Exceptions thrown by the
            // native-call wrappers still propagate to the caller.
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            if ((ret = fileRead.openRead(fileInfo.FileName)) != EmReturn.OK)
            {
                return ret;
            }
            UInt32 imgOffset = 0, imgSize = 0;
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            if ((ret = getRawOffset(fileRead, fileInfo, ref imgOffset, ref imgSize)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            // The caller's offset shifts only where the header is read. The decoders then continue
            // from wherever this read leaves the reader.
            if ((ret = getIma2Header(fileRead, imgOffset + offset, rawImageInfo)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            switch (rawImageInfo.dataFormat)
            {
                // X3F30（圧縮FullRaw）
                case 30:
                    // Return value discarded; see the note at the top of this method.
                    huffman30(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;
                // X3F06（非圧縮FullRaw）
                case 6:
                    huffman06(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, imgSize - 28, rawImageInfo, surfHuffman, ref iUnCompSize);
                    break;
                // X3F31（圧縮QuarterRaw）
                case 31:
                case 32:
                //X3F35（圧縮QuarterRaw）
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:

                    huffman31(hdlDortanexHuffmanDll, fileInfo, fileRead, imgOffset, rawImageInfo, surfHuffman, ref iUnCompSize);
                    //Fpfull + Fpquarter size
                    string pictureQualityMode = null;
                    if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref pictureQualityMode) == EmReturn.OK)
                    {
                        if (pictureQualityMode == "HI")
                        {
                            iUnCompSize = ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                                    ((int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4) +
                                                    ((int)((rawImageInfo.imageRows / 2) * (rawImageInfo.imageColumns / 2)) * 4);
                        }
                        else
                        {
                            iUnCompSize = ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                        ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4) +
                                        ((int)(rawImageInfo.imageRows * rawImageInfo.imageColumns) * 4);
                        }
                    }
                    break;
                // X3F40（非圧縮QuarterRaw）
                default:
                    byte[] rawData = new byte[rawImageInfo.rowSize];
                    if ((ret = getRawData(fileRead, rawImageInfo, ref rawData)) != EmReturn.OK)
                    {
                        fileRead.close();
                        return ret;
                    }
                    Marshal.Copy(rawData, 0, rawImageInfo.rawImage, rawData.Length);
                    rawData = null;
                    break;
            }

            fileRead.close();

            // レンズデータ
            ret = getLensData(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo);
            // CAMF
            ret = getCamFileData(hdlDortanexHuffmanDll, fileInfo, rawImageInfo);

            fileInfo.DataFormat = rawImageInfo.dataFormat;
            return ret;
        }

        /// <summary>
        /// Raw情報の読込
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="offset">Offsetバイト数</param>
        /// <param name="size">最大サイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getRawOffset(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref UInt32 offset, ref UInt32 size)
        {
            // Walks the directory entries in order. An "IMAG" entry ends the search at once and is
            // chosen. For "IMA2" entries, the first one is skipped and the second one is chosen.
            // Example: entries PROP, IMA2, IMA2, CAMF select index 2, while PROP, IMA2, CAMF
            // select nothing.
            EmReturn ret = EmReturn.OK;
            DirectorySectionEntry entry = null;
            bool isIma2 = false;
            bool seved = false;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if (entry.Type == "IMAG")
                {
                    seved = true;
                    break;
                }
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (isIma2)
                    {
                        seved = true;
                        break;
                    }
                    isIma2 = true;
                    continue;
                }
            }
            // Reached without a selection when no entry qualified, including an empty directory.
            // entry is not read in that case.
            if (!seved)
            {
                return EmReturn.NOT_IMAGE;
            }

            // These are the raw directory values, and callers decide whether to add HeadOffset.
            offset = entry.Offset;
            size = entry.Length;
            return ret;
        }

        /// <summary>
        /// Reads the 4-byte section id and the first three 32-bit header fields from the given
        /// absolute offset, and returns only the third one, the data format. The id and the two
        /// values before the format are read only to move the position forward.
        /// </summary>
        private EmReturn getIma2HeaderDataFormat(FileIOReadWrite fileRead, UInt32 offset, ref UInt32 dataFormat)
        {
            EmReturn ret = EmReturn.OK;
            UInt32 imaId = 0, i4 = 0;
            byte[] cString = new byte[4];

            // This overload of readBytes takes an explicit position. The three readValue calls
            // then continue sequentially from there.
            if ((ret = fileRead.readBytes(offset, ref cString)) != EmReturn.OK)
            {
                return ret;
            }

            string strImaId = Encoding.ASCII.GetString(cString);
            if ((ret = fileRead.readValue(ref imaId)) != EmReturn.OK)
            {
                return ret;
            }
            if ((ret = fileRead.readValue(ref i4)) != EmReturn.OK)
            {
                return ret;
            }
            if ((ret = fileRead.readValue(ref dataFormat)) != EmReturn.OK)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Ima2 Headerの読込
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="offset">Offsetバイト数</param>
        /// <param name="rawImageInfo">Raw画像情報</param>
        /// <returns>リターンコード</returns>
        private EmReturn getIma2Header(FileIOReadWrite fileRead, UInt32 offset, RawImageInfo rawImageInfo)
        {
            // Header layout: a 4-byte ASCII id, then six UInt32 values in the reader's byte order,
            // namely version, data type, data format, columns, rows and rowSize. The fields are
            // copied into rawImageInfo only after all seven reads succeed, so a failed read leaves
            // rawImageInfo unchanged.
            EmReturn ret = EmReturn.OK;
            UInt32 imaId = 0, dataType = 0, dataFormat = 0;
            UInt32 columns = 0, rows = 0, rowSize = 0;
            String sectionId;
            byte[] cString = new byte[4];

            if ((ret = fileRead.readBytes(offset, ref cString)) != EmReturn.OK)
            {
                return ret;
            }
            sectionId = Encoding.ASCII.GetString(cString);

            if ((ret = fileRead.readValue(ref imaId)) != EmReturn.OK)
            {
                return ret;
            }
            if ((ret = fileRead.readValue(ref dataType)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref dataFormat)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref columns)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref rows)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref rowSize)) != EmReturn.OK)
            {
                return ret;
            }

            rawImageInfo.setionId = sectionId;
            rawImageInfo.imageFormatVersion = imaId;
            rawImageInfo.typeImageData = dataType;
            rawImageInfo.dataFormat = dataFormat;
            rawImageInfo.imageColumns = columns;
            rawImageInfo.imageRows = rows;
            // Callers use rowSize as the byte count of the data that follows. In the compressed
            // formats that is the compressed stream length. In the default branch it is the number
            // of bytes copied directly into rawImage.
            rawImageInfo.rowSize = rowSize;
            return ret;
        }

        /// <summary>
        /// huffman30の解凍処理
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="ima2Offset">ima2ブロックのオフセット</param>
        /// <returns>リターンコード</returns>
        private EmReturn huffman30(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, UInt32 ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            // Reads the compressed header and streams rowSize compressed bytes into surfHuffman in
            // chunks. It then decides between 16-bit and float output from the camera model, sets
            // iUnCompSize, and lets the native decoder expand surfHuffman into
            // rawImageInfo.rawImage. surfHuffman must hold rowSize bytes, and rawImage must hold
            // iUnCompSize bytes.
            EmReturn ret = EmReturn.OK;
            //ガーベジコレクタを使用して、メモリを開放
            short[] imgIniValRGB = Enumerable.Repeat((short)0, 4).ToArray();
            // Fourteen table words, each split into a code and its bit length by
            // getHuffman30Header.
            short[] huffTblCod = Enumerable.Repeat((short)0, 14).ToArray();    //コード
            short[] huffTblLen = Enumerable.Repeat((short)0, 14).ToArray();     //コードの長さ
            // Three compressed lengths, one per color channel, passed unchanged to the native
            // decoder.
            int[] pressDataLenRGB = Enumerable.Repeat(0, 3).ToArray();         // データのサイズ

            // ヘッダ情報読込
            ret = getHuffman30Header(fileRead, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB);

            Common.DortanexPhotoProUtility.garbageCollect();

            // The header just read occupies 4×2 + 14×2 + 3×4 = 48 bytes, so the compressed stream
            // begins at the reader's current position.
            byte[] rawData = new byte[READ_RAW_SIZE];

            int rawSize = (int)rawImageInfo.rowSize;
            int blockNo = 0;
            // Full chunks are copied while more than READ_RAW_SIZE bytes remain, and the remainder
            // goes in one final smaller chunk. When rowSize is an exact multiple, the last pass
            // copies a full-size tail chunk through the second branch. A rowSize of 0 skips the
            // loop entirely.
            while (rawSize > 0)
            {
                if (rawSize > READ_RAW_SIZE)
                {
                    ret = getRawData(fileRead, rawImageInfo, ref rawData);
                    if (ret != EmReturn.OK)
                    {
                        rawData = null;
                        return ret;
                    }

                    // Chunk k lands at byte k×READ_RAW_SIZE of the unmanaged buffer, so
                    // consecutive reads form one contiguous stream.
                    Marshal.Copy(rawData, 0, surfHuffman + (blockNo * READ_RAW_SIZE), READ_RAW_SIZE);

                    rawSize -= READ_RAW_SIZE;
                }
                if (rawSize <= READ_RAW_SIZE)
                {
                    byte[] rawData2 = new byte[rawSize];
                    ret = getRawData(fileRead, rawImageInfo, ref rawData2);
                    if (ret != EmReturn.OK)
                    {
                        rawData = null;
                        return ret;
                    }
                    // The tail goes to rowSize minus the bytes still left, which is exactly where
                    // the last full chunk ended. Example: 200000 − 32000 = 168000.
                    Marshal.Copy(rawData2, 0, surfHuffman + ((int)rawImageInfo.rowSize - rawSize), rawSize);
                    rawSize -= rawSize;
                }

                blockNo = blockNo + 1;
            }

            rawData = null;

            Common.DortanexPhotoProUtility.garbageCollect();

            string value = "";
            // The model name comes from the tag lookup first. If that leaves null, the property
            // section entry named "CAMMODEL" is used instead.
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref value);

            if (value == null)
            {
                foreach (PropertySectionEntry entry in fileInfo.Property.entry)
                {
                    if (entry.propName.Equals("CAMMODEL"))
                    {
                        value = entry.propValue;
                        break;
                    }
                }
            }

            int uiUnPackSize = 0;
            bool isDecodeFloat32 = false;
            // For the listed model strings the decoder writes 16-bit values, 2 bytes × 3 channels
            // per pixel. Every other model gets 32-bit floats, 4 × 3. Example: 2640 columns give
            // 15840 bytes per row in 16-bit mode and 31680 in float mode.
            if (value.Equals("DORTANEX SD9") || 
                value.Equals("DORTANEX SD10") ||
                value.Equals("DORTANEX SD14") ||
                value.Equals("DORTANEX DP1") ||
                value.Equals("DORTANEX DP1S") ||
                value.Equals("DORTANEX DP2") ||
                value.Equals("DORTANEX DP2S") ||
                value.Equals("DORTANEX SD15") ||
                value.Equals("DORTANEX DP1X") ||
                value.Equals("DORTANEX DP2X"))
            {
                uiUnPackSize = (int)rawImageInfo.imageColumns * 2 * 3;//4 3色UInt16
                isDecodeFloat32 = false;
            }
            else
            {
                uiUnPackSize = (int)rawImageInfo.imageColumns * 4 * 3;//4 3色float
                isDecodeFloat32 = true;
            }

            // Example: 15840 bytes per row × 1760 rows = 27,878,400 bytes, which is reported to
            // the caller as the decoded size.
            int iUnCompHuffmanSize = (int)(uiUnPackSize * rawImageInfo.imageRows);
            iUnCompSize = iUnCompHuffmanSize;

            var swDecode = new Stopwatch();
            swDecode.Start();

            // The width and height are narrowed to ushort for the native interface, so only
            // dimensions up to 65535 are passed intact.
            ushort imgWidth = (ushort)rawImageInfo.imageColumns;
            ushort imgHeight = (ushort)rawImageInfo.imageRows;

            // Decoding failures surface as exceptions from the wrapper, so ret here reflects only
            // the header and chunk reads.
            HuffmanDecode30DllCall(hdlDortanexHuffmanDll, rawImageInfo.rawImage, imgWidth, imgHeight,
                                      huffTblCod, huffTblLen, imgIniValRGB, pressDataLenRGB, surfHuffman, isDecodeFloat32);

            swDecode.Stop();
            Common.DortanexPhotoProUtility.Log(swDecode.Elapsed.ToString(), false);

            Common.DortanexPhotoProUtility.garbageCollect();

            return ret;
        }

        /// <summary>
        /// HuffmanDecode30のDll呼出
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハンドル</param>
        /// <param name="pResBuf">出力データ保存先バッファ</param>
        /// <param name="iWidth">画像横幅</param>
        /// <param name="iHeight">画像縦幅</param>
        /// <param name="pICode">ハフマン符号</param>
        /// <param name="pILength">ハフマン符号の長さ</param>
        /// <param name="pDefInit">スタートピクセル値</param>
        /// <param name="pDataLenRGB">圧縮データの長さ</param>
        private static void HuffmanDecode30DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf,
                                                    ushort iWidth, ushort iHeight, short[] pICode,
                                                    short[] pILength, short[] pDefInit, int[] pDataLenRGB, IntPtr surfHuffman, bool isDecodeFloat32)
        {
            // Copies the four managed tables into CoTaskMem blocks sized as element size × length.
            // It passes them, together with the caller's compressed and output buffers, to the
            // native routine. The blocks are freed after a zero result, and a nonzero result
            // becomes an ArgumentException.
            IntPtr pCompressedData = IntPtr.Zero;
            IntPtr pCode = IntPtr.Zero;
            IntPtr pLength = IntPtr.Zero;
            IntPtr pDef = IntPtr.Zero;
            IntPtr pDataLen = IntPtr.Zero;
            int result = 0;

            try
            {
                pDataLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)) * pDataLenRGB.Length);

                pCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(short)) * pICode.Length);
                pLength = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(short)) * pILength.Length);

                pDef = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(short)) * pDefInit.Length);

                Marshal.Copy(pICode, 0, pCode, pICode.Length);
                Marshal.Copy(pILength, 0, pLength, pILength.Length);
                Marshal.Copy(pDefInit, 0, pDef, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLen, pDataLenRGB.Length);

                // Arguments in native order: the compressed buffer, the output buffer, the
                // dimensions, the channel lengths, the code table, the length table and the start
                // values, then the float flag.
                result = DynamicProgramLoadHuffmanDecode30.dllExecuteHuffmanDecode30(hdlDortanexHuffmanDll, surfHuffman,
                                                                     pResBuf, iWidth, iHeight, pDataLen,
                                                                     pCode, pLength, pDef, isDecodeFloat32);
            }
            catch (SystemException ex)
            {
                Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                // Logs the message, then rethrows with the original stack trace preserved.
                throw;
            }

            // A native status other than zero is reported as an exception rather than as an
            // EmReturn value.
            if (result != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }

            Marshal.FreeCoTaskMem(pCode);
            Marshal.FreeCoTaskMem(pLength);
            Marshal.FreeCoTaskMem(pDef);
            Marshal.FreeCoTaskMem(pDataLen);

            Common.DortanexPhotoProUtility.garbageCollect();

            return;
        }

        /// <summary>
        /// huffman30のヘッダ情報の取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="imgIniValRGB">スタートピクセル値</param>
        /// <param name="huffTblCod">ハフマン符号</param>
        /// <param name="huffTblLen">ハフマン符号の長さ</param>
        /// <param name="pressDataLenRGB">圧縮データの長さ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getHuffman30Header(FileIOReadWrite fileRead, short[] imgIniValRGB,
                                             short[] huffTblCod, short[] huffTblLen, int[] pressDataLenRGB)
        {
            // Reads three groups in order. First come four UInt16 start values, of which only the
            // low 10 bits are kept. Then come 14 UInt16 table words, and then three 32-bit channel
            // lengths. The returned code is the status of the last read only.
            EmReturn ret = EmReturn.OK;

            UInt16 wTemp = 0;

            for (int i = 0; i < imgIniValRGB.Length; i++)
            {
                ret = fileRead.readValue(ref wTemp);
                // Example: a stored word of 0x1234 becomes 0x234, which is 564.
                imgIniValRGB[i] = (short)(wTemp & 0x3ff);
            }

            UInt16 cTemp = 0;
            for (int i = 0; i < huffTblCod.Length; i++)
            {
                ret = fileRead.readValue(ref cTemp);
                // The upper 12 bits are the code and the low 4 bits its length. Example: 0x0A53
                // gives code 0x0A5 (165) with length 3.
                huffTblCod[i] = (short)(cTemp >> 4);
                huffTblLen[i] = (short)(cTemp & 0xF);
            }

            for (int i = 0; i < pressDataLenRGB.Length; i++)
            {
                // Each length is read as a 32-bit integer in the reader's byte order.
                ret = fileRead.readValue(ref pressDataLenRGB[i]);
            }

            return ret;
        }

        /// <summary>
        /// huffman06の解凍処理
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="ima2Offset">ima2ブロックのオフセット</param>
        /// <param name="uiDataSize">圧縮データ</param>
        /// <returns>リターンコード</returns>
        private EmReturn huffman06(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, FileIOReadWrite fileRead, UInt32 ima2Offset, UInt32 uiDataSize, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            // getHuffman06Header loads the DPCM and codeword tables, the row offset table and the
            // compressed payload into managed arrays. This method then sets iUnCompSize for 16-bit
            // three-channel output, and the native wrapper copies the payload into surfHuffman and
            // decodes it into rawImage.
            EmReturn ret = EmReturn.OK;
            byte[] rawData = null;

            //ガーベジコレクタを使用して、メモリを開放
            uint iCols = 0;
            uint iRows = 0;
            // The default is 10 bits, which gives 1 << 10 = 1024 codewords. getHuffman06Header
            // sets the same value again.
            uint uiHuffmanBits = 10;  // huffman bits
            int[] pCodewordTable = null;
            int[] pRowPtrTable = null;
            short[] pDPCMTable = null;
            bool bLutMode = true;
            uint uiCodewords = 0;

            uint uiSizeDPCM = 0;
            short[] pLineDPCM = null;
            byte[] pLineHuff = null;

            // 圧縮ヘッダ情報の取得
            ret = getHuffman06Header(fileInfo, fileRead, rawImageInfo, ref rawData,
                                     ref iCols, ref iRows, ref uiHuffmanBits, ref pCodewordTable, ref pRowPtrTable,
                                     ref pDPCMTable, ref bLutMode, ref uiSizeDPCM, ref pLineDPCM, ref pLineHuff, ref uiCodewords);
            // A header failure returns before iUnCompSize is touched, so the caller's value is
            // left as it was.
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Example: 2268 columns × 2 bytes × 3 channels = 13608 bytes per row.
            int unPackDataLen = (int)rawImageInfo.imageColumns * 2 * 3;
            int uiUnCompSize = (int)(unPackDataLen * rawImageInfo.imageRows);
            iUnCompSize = uiUnCompSize;
            // surfHuffman must hold the whole payload read by the header step, because the wrapper
            // copies it there before decoding.
            HuffmanDecode06DllCall(hdlDortanexHuffmanDll, rawData, iCols, iRows, uiHuffmanBits, pCodewordTable, pRowPtrTable,
                pDPCMTable, bLutMode, pLineDPCM, pLineHuff, uiSizeDPCM, uiCodewords, rawImageInfo.rawImage, surfHuffman);
            Common.DortanexPhotoProUtility.garbageCollect();

            return ret;
        }

        /// <summary>
        /// HuffmanDecode06のDll呼出
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハンドル</param>
        /// <param name="rawData">未処理データ</param>
        /// <param name="iCols">画像幅</param>
        /// <param name="iRows">画像高さ</param>
        /// <param name="uiHuffmanBits">ハフマン符号ビットレート</param>
        /// <param name="pCodewordTable">コードワードテーブル</param>
        /// <param name="pRowPtrTable">ロウポインタテーブル</param>
        /// <param name="pDPCMTable">ダイヤフィックスDPCMテーブル</param>
        /// <param name="bLutMode">luキャッシュ設定値</param>
        /// <param name="pLineDPCM">ラインDPCM</param>
        /// <param name="pLineHuff">ラインHuffman</param>
        /// <param name="uiSizeDPCM">DPCMテーブルサイズ</param>
        /// <param name="uiCodewords">コードワードテーブルの表の数</param>
        /// <param name="resData">出力データ保存先バッファ</param>
        private static void HuffmanDecode06DllCall(UnManagedDll hdlDortanexHuffmanDll, byte[] rawData,
                                                    uint iCols, uint iRows, uint uiHuffmanBits,
                                                    int[] pCodewordTable, int[] pRowPtrTable,
                                                    short[] pDPCMTable, bool bLutMode,
                                                    short[] pLineDPCM, byte[] pLineHuff,
                                                    uint uiSizeDPCM, uint uiCodewords,
                                                    IntPtr resData, IntPtr surfHuffman)
        {
            // Copies the compressed payload into surfHuffman and the tables into CoTaskMem blocks,
            // then calls the native decoder, which writes into resData. The blocks are freed in
            // the finally clause whether or not the call throws. A nonzero native status is raised
            // as an ArgumentException only after that cleanup.
            IntPtr pCode = IntPtr.Zero;
            IntPtr pRow = IntPtr.Zero;
            IntPtr pDPCM = IntPtr.Zero;
            IntPtr pLine = IntPtr.Zero;
            IntPtr pHuff = IntPtr.Zero;
            IntPtr pSurfHuffman = IntPtr.Zero;

            // The native interface takes the LUT mode as the integer 1 or 0 rather than as a bool.
            uint uiLutMode = 1;

            if (bLutMode)
            {
                uiLutMode = 1;
            }
            else
            {
                uiLutMode = 0;
            }
            int result = 0;

            try
            {
                pCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(uint)) * pCodewordTable.Length);
                pRow = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(uint)) * pRowPtrTable.Length);

                pDPCM = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pDPCMTable.Length);
                pLine = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * pLineDPCM.Length);
                // Marshal.SizeOf(typeof(char)) is 1 under default marshalling, so this block holds
                // one byte per element of pLineHuff.
                pHuff = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * pLineHuff.Length);

                // The payload goes into the caller's buffer rather than a temporary one, so
                // surfHuffman must hold at least rawData.Length bytes.
                Marshal.Copy(rawData, 0, surfHuffman, rawData.Length);
                Marshal.Copy(pCodewordTable, 0, pCode, pCodewordTable.Length);
                Marshal.Copy(pRowPtrTable, 0, pRow, pRowPtrTable.Length);

                Marshal.Copy(pDPCMTable, 0, pDPCM, pDPCMTable.Length);
                Marshal.Copy(pLineDPCM, 0, pLine, pLineDPCM.Length);
                Marshal.Copy(pLineHuff, 0, pHuff, pLineHuff.Length);

                result = DynamicProgramLoadHuffmanDecode06.dllExecuteHuffmanDecode06(hdlDortanexHuffmanDll,
                        surfHuffman, iCols, iRows, uiHuffmanBits, pCode, pRow,
                        pDPCM, uiLutMode, pLine, pHuff, uiSizeDPCM, uiCodewords, resData);

            }
            catch (SystemException ex)
            {
                throw ex;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pCode);
                Marshal.FreeCoTaskMem(pRow);
                Marshal.FreeCoTaskMem(pDPCM);
                Marshal.FreeCoTaskMem(pLine);
                Marshal.FreeCoTaskMem(pHuff);

                // Runs on both the success and the exception path, so the tables are released
                // before any exception leaves this method.
                Common.DortanexPhotoProUtility.garbageCollect();
            }

            // Checked after the finally clause, so freeing has already happened when the exception
            // is thrown.
            if (result != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode06.dllExecuteInitHuffman");
            }

        }

        /// <summary>
        /// huffman06のヘッダ情報の取得
        /// </summary>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="rawImageInfo">データ個数</param>
        /// <param name="rawData">未処理データ</param>
        /// <param name="iCols">画像幅</param>
        /// <param name="iRows">画像高さ</param>
        /// <param name="uiHuffmanBits">ハフマン符号ビットレート</param>
        /// <param name="pCodewordTable">コードワードテーブル</param>
        /// <param name="pRowPtrTable">ロウポインタテーブル</param>
        /// <param name="pDPCMTable">ダイヤフィックスDPCMテーブル</param>
        /// <param name="bLutMode">luキャッシュ設定値</param>
        /// <param name="uiSizeDPCM">DPCMテーブルサイズ</param>
        /// <param name="pLineDPCM">ラインDPCM</param>
        /// <param name="pLineHuff">ラインHuffman</param>
        /// <param name="uiCodewords">コードワードテーブルの表の数</param>
        /// <returns></returns>
        private EmReturn getHuffman06Header(ImageFileInfo fileInfo, FileIOReadWrite fileRead,
                                              RawImageInfo rawImageInfo, ref byte[] rawData,
                                              ref uint iCols, ref uint iRows,
                                              ref uint uiHuffmanBits, ref int[] pCodewordTable, ref int[] pRowPtrTable,
                                              ref short[] pDPCMTable, ref bool bLutMode,
                                              ref uint uiSizeDPCM, ref short[] pLineDPCM, ref byte[] pLineHuff, ref uint uiCodewords)
        {
            // Works out the payload layout from the current position. First come 1024 16-bit DPCM
            // entries, then 1024 32-bit codewords, then the compressed bytes, and finally one
            // 32-bit row offset per row at the end. The row offsets are read first by seeking
            // ahead, and the reader then seeks back to read the tables and payload in order.
            EmReturn ret = EmReturn.OK;

            iCols = rawImageInfo.imageColumns;
            iRows = rawImageInfo.imageRows;

            bLutMode = true;
            uiHuffmanBits = 10;

            // uiCodewords = 1 << Numbits
            uiCodewords = (ushort)(1 << (int)uiHuffmanBits);
            // Saved so the reader can return here after reading the row offsets near the end of
            // the payload.
            Int64 origPresentPosition = fileRead.getPresentPosition();
            int index = 0;
            ulong temp = 0;
            // The longest directory entry is taken as the image section, independently of
            // getRawOffset's choice. Because the comparison is strict, the earliest entry wins a
            // tie.
            for (int i = 0; i < fileInfo.Directory.entry.Count; i++)
            {
                if (temp < fileInfo.Directory.entry[i].Length)
                {
                    temp = fileInfo.Directory.entry[i].Length;
                    index = i;
                }
            }

            // Subtracts the 28-byte image header, the same as the payload length in
            // readX3fRawImage.
            UInt32 uiDataSize = fileInfo.Directory.entry[index].Length - 28;
            // LUTテーブル分除いたデータという事
            int dataSize = (int)uiDataSize - ((int)uiCodewords * 4) - (int)(rawImageInfo.imageRows * 4);

            // Example: a payload of 10,000,000 bytes with 1512 rows leaves 10,000,000 − 4096 −
            // 6048 − 2048 = 9,987,808 compressed bytes.
            if (bLutMode)
            {
                dataSize -= ((int)uiCodewords * 2);
            }

            // The row offset table occupies the last rows×4 bytes of the payload.
            Int64 start = origPresentPosition + uiDataSize - (rawImageInfo.imageRows * 4);

            int uiPointerNeeded = 0;
            int uiPrevEntry = 0;

            // A negative seek target is reported as FILE_ERROR before any seek happens.
            if (start < 0)
                return EmReturn.FILE_ERROR;

            fileRead.seek(start);
            pRowPtrTable = new int[rawImageInfo.imageRows + 1];

            // The extra sentinel entry, set to the compressed byte count, lets the last row's
            // length be computed like every other row.
            pRowPtrTable[rawImageInfo.imageRows] = dataSize;

            // Tracks the largest gap between consecutive row offsets, which sizes pLineHuff.
            // Example: offsets 0, 500 and 1300 with 1700 bytes give gaps 0, 500, 800 and then 400
            // for the sentinel, so 800 bytes.
            for (int i = 0; i < rawImageInfo.imageRows; i++)
            {
                fileRead.readValue(ref pRowPtrTable[i]);

                if (pRowPtrTable[i] - uiPrevEntry > uiPointerNeeded)
                {
                    uiPointerNeeded = pRowPtrTable[i] - uiPrevEntry;
                }

                uiPrevEntry = pRowPtrTable[i];
            }

            if (pRowPtrTable[rawImageInfo.imageRows] - uiPrevEntry > uiPointerNeeded)
            {
                uiPointerNeeded = pRowPtrTable[rawImageInfo.imageRows] - uiPrevEntry;
            }

            // Returns to the start of the payload, where the DPCM table comes first.
            fileRead.seek(origPresentPosition);
            if (bLutMode)
            {
                pDPCMTable = new short[uiCodewords];

                for (int i = 0; i < uiCodewords; i++)
                {
                    fileRead.readValue(ref pDPCMTable[i]);
                }
            }

            pCodewordTable = new int[uiCodewords];

            for (int i = 0; i < uiCodewords; i++)
            {

                fileRead.readValue(ref pCodewordTable[i]);
            }

            // Three 16-bit working values per column for the native line buffer.
            uiSizeDPCM = rawImageInfo.imageColumns * 3;

            pLineDPCM = new short[uiSizeDPCM];

            pLineHuff = new byte[uiPointerNeeded];

            // The compressed bytes follow the two tables, so this read must come after both table
            // loops.
            rawData = new byte[dataSize];
            fileRead.readBytes(ref rawData);

            return ret;
        }

        /// <summary>
        /// 画像データの読込
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="rawImageInfo">Raw Dataの個数</param>
        /// <param name="rawData">Rawデータ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getRawData(FileIOReadWrite fileRead, RawImageInfo rawImageInfo, ref byte[] rawData)
        {
            // The caller chooses how many bytes are read by sizing the array. Reading continues
            // from wherever the previous read stopped, which is what lets huffman30 and huffman31
            // fetch consecutive chunks.
            EmReturn ret = EmReturn.OK;
            fileRead.getPresentPosition();

            ret = fileRead.readBytes(ref rawData);
            return ret;
        }

        /// <summary>
        /// レンズ情報の取得
        /// </summary>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="rawImageInfo">データ個数</param>
        /// <returns>リターンコード</returns>
        private EmReturn getLensData(UnManagedDll hdlDortanexHuffmanDllcall, ImageFileInfo fileInfo, string lensFilePath, RawImageInfo rawImageInfo)
        {
            // Looks up the lens model tag, falling back to the lens id. It reads
            // "<lensFilePath>/<name>.lpi" whole into m_lensInfo and decodes it natively into a
            // 30000-byte buffer. A missing file or a failed decode yields NOT_EXIST. The caller
            // discards this result, so lens data is optional.
            EmReturn ret = EmReturn.OK;

            string val = null;
            ret = fileInfo.getTagValue(EmTagID.TAG_PROP_LENSMODEL, ref val);
            if (ret != EmReturn.OK)
            {
                ret = fileInfo.getTagValue(EmTagID.TAG_LENSID, ref val);
            }

            // If neither tag yields a value, val stays null, and C# concatenates null as an empty
            // string, so the name becomes "<lensFilePath>/.lpi".
            string sLensFileName = lensFilePath + "/" + val + ".lpi";

            if (!File.Exists(sLensFileName))
            {
                return EmReturn.NOT_EXIST;
            }

            FileIOReadWrite fileRead = new FileIOReadWrite();
            fileRead.openRead(sLensFileName);
            uint fileSize = fileRead.getFileSize();
            // The buffer is resized to the file size first so that readBytes fills it with the
            // whole file.
            rawImageInfo.reSizeLensInfo((int)fileSize);

            ret = fileRead.readBytes(ref rawImageInfo.m_lensInfo);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            fileRead.close();

            //huffman decoding
            byte[] resData = new byte[30000];
            // The native call receives the full input length, and its output is always copied back
            // as exactly 30000 bytes.
            var iDataSize = (uint)rawImageInfo.m_lensInfo.Length;
            ret = (EmReturn)HuffmanDecodeLensDllCall(hdlDortanexHuffmanDllcall, rawImageInfo.m_lensInfo, iDataSize, ref resData);
            if (ret == EmReturn.OK)
            {
                // On success m_lensInfo is replaced by the whole 30000-byte buffer, whatever
                // length the decoder actually produced.
                rawImageInfo.m_lensInfo = resData;
            }
            else
            {
                //lens data was corrupted. free lens data
                Common.DortanexPhotoProUtility.Log("LensData was corrupted. Ignore lensData.", false);
                return EmReturn.NOT_EXIST;
            }

            Common.DortanexPhotoProUtility.garbageCollect();

            return ret;
        }

        /// <summary>
        /// CAMFファイルの解析処理
        /// </summary>
        /// <param name="fileInfo">ファイルデータ</param>
        /// <param name="rawImageInfo">Raw画像情報</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamFileData(UnManagedDll hdlDortanexHuffmanDllcall, ImageFileInfo fileInfo, RawImageInfo rawImageInfo)
        {
            // Opens a fresh reader and reads the 16-byte CAMF section header. It then dispatches
            // on the data type: 4 is decoded in managed code, 5 by the native decoder, and any
            // other value by the XOR keystream path. When the directory has no CAMF entry, the
            // header reader still returns OK with type 0 and offset 0, so the final branch runs.
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            if ((ret = fileRead.openRead(fileInfo.FileName)) != EmReturn.OK)
            {
                return ret;
            }

            byte[] secId = new byte[4];
            UInt32 secVersion = 0, secDataType = 0, secDataSize = 0;
            Int64 camfOffset = 0;

            if ((ret = getCamFileHeader(fileRead, fileInfo, ref secId, ref secVersion, ref secDataType, ref secDataSize, ref camfOffset)) != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            //CAMFファイルの読込
            if (secDataType == 4)
            {
                ret = getCamHuffman4(fileRead, fileInfo, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return ret;
            }
            else if (secDataType == 5)
            {
                ret = getCamHuffman5(hdlDortanexHuffmanDllcall, fileRead, fileInfo, secVersion, secDataType, camfOffset, secDataSize, rawImageInfo);
                fileRead.close();
                return ret;
            }
            else
            {
                ret = getCamEncrypted2(fileRead, fileInfo, camfOffset, rawImageInfo);
                fileRead.close();
                return ret;
            }
        }

        /// <summary>
        /// CAMFファイルからの情報読込
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="secId">セッションID</param>
        /// <param name="secVersion">セッションバージョン</param>
        /// <param name="secDataType">データ型</param>
        /// <param name="secDataSize">データサイズ</param>
        /// <param name="camfOffset">CAMFのオフセットサイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamFileHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo,
                               ref byte[] secId, ref UInt32 secVersion, ref UInt32 secDataType, ref UInt32 secDataSize,
                               ref Int64 camfOffset)
        {
            // Uses the first "CAMF" entry. It seeks to its offset plus HeadOffset and reads a
            // 4-byte id followed by three 32-bit values: version, data type and data size. The
            // reader is left 16 bytes past the section start, where the type-specific header
            // begins.
            EmReturn ret = EmReturn.OK;

            foreach (DirectorySectionEntry entry in fileInfo.Directory.entry)
            {
                if (entry.Type == "CAMF")
                {
                    ret = fileRead.seek((Int64)(entry.Offset + fileInfo.HeadOffset));
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    // Recorded so later steps can seek back relative to the section start.
                    camfOffset = entry.Offset + fileInfo.HeadOffset;
                    ret = fileRead.readBytes(ref secId);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    ret = fileRead.readValue(ref secVersion);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    ret = fileRead.readValue(ref secDataType);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    ret = fileRead.readValue(ref secDataSize);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Huffman Compression data(4)のデコードをしてサイズ別に取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="camfOffset">CAMFのオフセットサイズ</param>
        /// <param name="secDataSize">データサイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamHuffman4(FileIOReadWrite fileRead, ImageFileInfo fileInfo,
                                        Int64 camfOffset, UInt32 secDataSize, RawImageInfo rawImageInfo)
        {
            // Decodes a type-4 CAMF payload in managed code. Each value is a Huffman-coded
            // difference from a predictor, and the results are repacked as 12-bit values into
            // 16-bit entries. The entries are then written as byte pairs into a fixed
            // 10,240,000-byte camFile. Decoding stops early on an unknown code or an out-of-range
            // value, and the remaining entries are left at zero.
            EmReturn ret = EmReturn.OK;

            UInt32 DefInit = 0;
            UInt32 imgInit = 0;
            UInt32 cols = 0;
            UInt32 rows = 0;
            ushort[] HuffTable = new ushort[14];    // 0 - 12
            UInt32 CompressedSize = 0;

            //圧縮データ(4) header情報の取得
            ret = getComHuffman4Head(fileRead, ref DefInit, ref imgInit, ref cols, ref rows,
                                        ref HuffTable, ref CompressedSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The position just after the 44-byte type-4 header is where the bitstream starts, and
            // it is used below as the first row's start.
            Int64 origPresentPosition = fileRead.getPresentPosition();
            Int64 fileSize = fileRead.getFileSize();

            ret = fileRead.seek(camfOffset + 16);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Number of 16-bit entries needed to hold every value at 12 bits. Example: 64×48 =
            // 3072 values × 12 bits = 36864 bits = 4608 bytes = 2304 entries.
            UInt32 resetEntryNum = cols * rows * 12 / 8 / 2;   //Reset Entryの個数
            ushort lineLength = (ushort)cols;
            ushort lineCount = (ushort)rows;
            ushort startPixel = (ushort)DefInit;
            ushort[] HuffCode = new ushort[13];
            ushort[] HuffBits = new ushort[13];
            // Only the first 13 of the 14 header words are used. In each word the low 4 bits are
            // the code length and the upper 12 bits the code.
            for (int i = 0; i < 13; i++)
            {
                ushort PrevHuff = HuffTable[i];
                HuffBits[i] = (ushort)(PrevHuff & 0x0F);
                HuffCode[i] = (ushort)((PrevHuff & 0xFFF0) >> 4);
            }

            // Each row's bitstream is reloaded into a buffer of lineLength×2 bytes. PackBitStream
            // reads four bytes at fPos, so fPos + 3 must stay below that size or an
            // IndexOutOfRangeException is thrown.
            byte[] temp = new byte[lineLength * 2];
            UInt32 code = 0;
            byte iBytes = 0;
            UInt32 diffBits = 0;
            ulong fPos = 0;
            ushort imgValue = 0;
            // These hold the last value seen in each column parity of the current row, used to
            // predict the next value two columns to the right.
            short[] prevImgValue = new short[2];
            // These hold the first two values of the last row of each parity, so a value in column
            // 0 or 1 is predicted from the same column two rows above.
            short[,] prevAboveValue = new short[2, 2];
            Int64 startPosition = origPresentPosition;
            // Decoding restarts from the saved post-header position, not from the section offset
            // sought just above.
            fileRead.seek(startPosition);
            fileRead.readBytes(ref temp);

            ushort[] resetEntry = new ushort[resetEntryNum];
            for (int i = 0; i < resetEntryNum; i++)
            {
                resetEntry[i] = 0;
            }

            int resetEntryIndex = 0;
            UInt32 index = 0;
            UInt32 line = 0;
            UInt32 resetByte = 0;

            // Runs until every column of every row is decoded, or until a code lookup or range
            // check fails.
            while (index < lineLength && line < lineCount)
            {
                PackBitStream(temp, fPos, iBytes, ref code);
                if (!SearchHuffTable(code, HuffCode, HuffBits, ref diffBits))
                {
                    break;
                }

                // Predictor choice: the top-left 2×2 block starts from the header's start value,
                // the first two columns of later rows use the value two rows above, and every
                // other column uses the value two columns to the left.
                if (index < 2 && line < 2)
                {
                    imgValue = startPixel;
                }
                else if (index < 2)
                {
                    imgValue = (ushort)prevAboveValue[(int)index & 1, (int)line & 1];
                }
                else
                {
                    imgValue = (ushort)prevImgValue[(int)index & 1];
                }

                // Shifting left by the prefix length drops the Huffman code, and shifting right by
                // 32 − diffBits keeps the next diffBits bits as the difference. When diffBits is
                // 0, C# masks the shift count 32 to 0, which is why the zero case is handled
                // separately below.
                code <<= HuffBits[diffBits];
                code >>= 32 - (int)diffBits;

                short value = 0;
                if (diffBits == 0)
                {
                    value = 0;
                }
                else if (code >= (uint)(1 << ((int)diffBits - 1)))
                {
                    value = (short)code;
                }
                else
                {
                    value = (short)((int)(1u + code) - (1 << (int)diffBits));
                }
                value += (short)imgValue;
                // Only 12-bit results from 0 to 4095 are accepted. Any other value ends decoding.
                if (value >= 4096 || value < 0)
                {
                    break;
                }

                prevImgValue[(int)index & 1] = (short)(value & 4095);
                if (index < 2)
                {
                    prevAboveValue[(int)index & 1, (int)line & 1] = (short)(value & 4095);
                }

                // Advances by the prefix length plus the difference bits. Example: bit offset 6
                // plus 3 + 3 bits gives 12, so fPos rises by 1 and the bit offset becomes 4.
                fPos += (ulong)((iBytes + HuffBits[diffBits] + (long)diffBits) / 8);
                iBytes = (byte)((iBytes + HuffBits[diffBits] + (long)diffBits) % 8);

                ushort pixel = (ushort)value;
                // Four 12-bit values fill three 16-bit entries, and resetByte tracks which of the
                // four phases the next value belongs to. Example: in phase 0, the value 0xABC
                // gives the entry 0x00AB | 0xC000 = 0xC0AB, and phase 1 then ORs its top four bits
                // into bits 8 to 11.
                switch (resetByte)
                {
                    case 0:
                        resetEntry[resetEntryIndex] = (ushort)(pixel >> 4 & 0xFF);
                        resetEntry[resetEntryIndex] |= (ushort)(pixel << 12 & 0xF000);
                        resetByte = 1;
                        break;
                    case 1:
                        resetEntry[resetEntryIndex] |= (ushort)(pixel & 0xF00);
                        resetEntryIndex++;
                        resetEntry[resetEntryIndex] = (ushort)(pixel & 0xFF);
                        resetByte = 2;
                        break;
                    case 2:
                        resetEntry[resetEntryIndex] |= (ushort)(pixel << 4 & 0xFF00);
                        resetEntryIndex++;
                        resetEntry[resetEntryIndex] = (ushort)(pixel << 4 & 0xF0);
                        resetByte = 3;
                        break;
                    case 3:
                        resetEntry[resetEntryIndex] |= (ushort)(pixel << 8 & 0xFF00);
                        resetEntry[resetEntryIndex] |= (ushort)(pixel >> 8 & 0xF);
                        resetEntryIndex++;
                        resetByte = 0;
                        break;
                }

                index++;
                // At the end of a row the start position moves forward by the whole bytes consumed
                // and the next row is reloaded. The leftover bit offset in iBytes is kept, so the
                // bitstream continues across rows.
                if (index == lineLength)
                {
                    startPosition += (long)fPos;
                    fileRead.seek(startPosition);
                    fileRead.readBytes(ref temp);
                    fPos = 0;
                    index = 0;
                    line++;
                }
            }
            if (temp != null)
            {
                temp = null;
            }

            // Clears the entries after the first secDataSize bytes of packed output. Example: 4608
            // packed bytes with secDataSize 4000 clear entries 2000 through 2303. This assumes
            // secDataSize is no larger than the packed size.
            UInt32 dataSize = secDataSize;
            UInt32 restSize = cols * rows * 12 / 8 - dataSize;
            UInt32 restStart = dataSize / 2;
            for (uint i = restStart; i < restStart + restSize / 2; i++)
            {
                resetEntry[i] = 0;
            }

            // The buffer is a fixed 10,240,000 bytes because Marshal.SizeOf(typeof(char)) is 1.
            // Bytes past the decoded entries stay zero, and each entry is written as the two bytes
            // produced by ushortToBytes.
            rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 10240000];
            byte[] resetBytes = new byte[2];
            for (int i = 0; i < resetEntry.Length; i++)
            {
                fileRead.ushortToBytes(resetEntry[i], ref resetBytes);
                rawImageInfo.camFile[i * 2] = resetBytes[0];
                rawImageInfo.camFile[i * 2 + 1] = resetBytes[1];
            }
            resetEntry = null;

            return ret;
        }

        /// <summary>
        /// 画像データ取得を取得する時の構造体に配置
        /// </summary>
        /// <param name="pData">画像のデータ</param>
        /// <param name="pDataPos">検索対象場所</param>
        /// <param name="iBit">先頭から何ビット左シフトするか</param>
        /// <param name="iCode">配置対象</param>
        private void PackBitStream(byte[] pData, ulong pDataPos, byte iBit, ref UInt32 iCode)
        {
            // Builds a big-endian 32-bit window from four bytes at pDataPos, then shifts it left
            // by the bit offset (0–7) so that the next code starts at bit 31. At least 25 valid
            // bits remain, which covers a 12-bit prefix plus up to 12 difference bits.
            iCode = (UInt32)pData[pDataPos] << 24 | (UInt32)pData[pDataPos + 1] << 16 | (UInt32)pData[pDataPos + 2] << 8 | pData[pDataPos + 3];

            if (iBit != 0)
            {
                iCode = iCode << iBit;
            }
        }

        /// <summary>
        /// Huff tableの配列をなめて探す処理(SearchTable)
        /// </summary>
        /// <param name="Code">検索するコード</param>
        /// <param name="CodeList">コードの元配列</param>
        /// <param name="CodeLen">コードの長さ</param>
        /// <param name="iPos">位置</param>
        /// <returns>結果</returns>
        private bool SearchHuffTable(UInt32 Code, ushort[] CodeList, ushort[] CodeLen, ref UInt32 iPos)
        {
            bool ret = true;
            // mask[n] has the top n bits set. The entries are tried in table order and the first
            // prefix match wins. Its index is returned, and the caller also uses that index as the
            // number of difference bits. Meeting a length of 0 or more than 12 before a match ends
            // the search with false.
            UInt32[] mask = { 0, 0x80000000, 0xc0000000, 0xe0000000, 0xf0000000, 0xf8000000, 0xfc000000, 0xfe000000, 0xff000000, 0xff800000, 0xffc00000, 0xffe00000, 0xfff00000 };

            for (uint i = 0; i < 13; i++)
            {
                int length = CodeLen[i];
                if (length > 12 || length < 1)
                {
                    ret = false;
                    return ret;
                }
                UInt32 msk = mask[length];
                // Each 12-bit code is stored left-aligned within 12 bits, so shifting by 20 puts
                // it at bits 31 to 20. Example: length 3 with code 0xA00 matches a window starting
                // with the bits 101.
                UInt32 codeTemp = ((UInt32)CodeList[i]) << 20;
                codeTemp &= msk;
                if ((Code & msk) == (codeTemp))
                {
                    iPos = i;
                    return ret;
                }
            }

            return false;
        }

        /// <summary>
        /// 圧縮データ(4)初期Header情報の取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="DefInit">Reset Entryの初期値</param>
        /// <param name="imgInit">イメージの初期値</param>
        /// <param name="Cols">x座標</param>
        /// <param name="Rows">y座標</param>
        /// <param name="HuffTable">マップ</param>
        /// <param name="CompressedSize">圧縮サイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getComHuffman4Head(FileIOReadWrite fileRead, ref UInt32 DefInit, ref UInt32 imgInit,
                                              ref UInt32 Cols, ref UInt32 Rows, ref ushort[] HuffTable, ref UInt32 CompressedSize)
        {
            // Reads the 44-byte type-4 header in order: two UInt16 values, columns and rows as
            // UInt32, 14 UInt16 table words, and the compressed size. It stops at the first failed
            // read, leaving later outputs unchanged.
            EmReturn ret = EmReturn.OK;

            ushort temp = 0;
            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            DefInit = (UInt32)temp;

            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            imgInit = (UInt32)temp;

            if ((ret = fileRead.readValue(ref Cols)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref Rows)) != EmReturn.OK)
            {
                return ret;
            }

            for (int i = 0; i < 14; i++)
            {
                if ((ret = fileRead.readValue(ref HuffTable[i])) != EmReturn.OK)
                {
                    return ret;
                }
            }

            if ((ret = fileRead.readValue(ref CompressedSize)) != EmReturn.OK)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Reads the same 44-byte layout as getComHuffman4Head, but keeps the two leading values as
        /// ushort for the native call.
        /// </summary>
        private EmReturn getComHuffman5Head(FileIOReadWrite fileRead,
                                           ref ushort DefInit, ref ushort imgInit,
                                         ref UInt32 Cols, ref UInt32 Rows,
                                         ref ushort[] HuffTable,
                                         ref UInt32 CompressedSize)
        {
            EmReturn ret = EmReturn.OK;

            UInt16 temp = 0;
            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            DefInit = temp;

            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            imgInit = temp;

            if ((ret = fileRead.readValue(ref Cols)) != EmReturn.OK)
            {
                return ret;
            }

            if ((ret = fileRead.readValue(ref Rows)) != EmReturn.OK)
            {
                return ret;
            }
            for (int i = 0; i < 14; i++)
            {
                if ((ret = fileRead.readValue(ref HuffTable[i])) != EmReturn.OK)
                {
                    return ret;
                }
            }

            if ((ret = fileRead.readValue(ref CompressedSize)) != EmReturn.OK)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Huffman Compression data(5)のデコードをして取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="camfOffset">CAMFのオフセットサイズ</param>
        /// <param name="secDataSize">データサイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamHuffman5(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileRead, ImageFileInfo fileInfo,
                                        UInt32 secVersion, UInt32 secDataType, Int64 camfOffset,
                                        UInt32 secDataSize, RawImageInfo rawImageInfo)
        {
            // Reads the type-5 header and splits the first 9 table words. It copies CompressedSize
            // bytes from the current position into unmanaged memory and lets the native routine
            // decode them into a fixed 8,764,600-byte result. On success the whole result is
            // copied into camFile. Any exception becomes NG, and the blocks are freed in finally.
            EmReturn ret = EmReturn.OK;

            ushort DefInit = 0;
            ushort imgInit = 0;
            UInt32 cols = 0;
            UInt32 rows = 0;
            ushort[] HuffTable = new ushort[14];    // 0 - 12
            UInt32 CompressedSize = 0;

            //圧縮データ(5) header情報の取得
            ret = getComHuffman5Head(fileRead, ref DefInit, ref imgInit, ref cols, ref rows,
                                        ref HuffTable, ref CompressedSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            ushort[] HuffCode = new ushort[9];
            ushort[] HuffBits = new ushort[9];
            for (int i = 0; i < 9; i++)
            {
                ushort PrevHuff = HuffTable[i];
                // Here the low nibble goes to HuffCode and the upper 12 bits to HuffBits. The two
                // arrays are passed to the native call in the opposite pointer positions below.
                HuffCode[i] = (ushort)(PrevHuff & 0x0F);
                HuffBits[i] = (ushort)((PrevHuff & 0xFFF0) >> 4);
            }

            IntPtr pHuffmanCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * HuffBits.Length);
            IntPtr pHuffmanBit = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)) * HuffCode.Length);
            // Marshal.Copy has no ushort[] overload, so the arrays are passed as Int16[] with the
            // same bit patterns.
            Marshal.Copy((Int16[])HuffBits.Cast<Int16>(), 0, pHuffmanCode, HuffBits.Length);
            Marshal.Copy((Int16[])HuffCode.Cast<Int16>(), 0, pHuffmanBit, HuffCode.Length);
            IntPtr pHuffmanMap = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * (int)CompressedSize);
            // The compressed bytes follow the 44-byte header directly, so this copy must come
            // right after the header read.
            FileIOUtility.smallByteCopyFromFileToIntPtr(fileRead, pHuffmanMap, (int)CompressedSize);
            IntPtr pResult = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * 8764600);
            IntPtr pLineDPCM = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * HuffTable.Length);
            Marshal.Copy((Int16[])HuffTable.Cast<Int16>(), 0, pLineDPCM, HuffTable.Length);

            try
            {
                // Arguments: the compressed buffer, the result buffer, the section version, type
                // and size, the two start values, the dimensions, the two table blocks, a null
                // pointer and the compressed length. The native status is cast directly to
                // EmReturn.
                ret = (EmReturn)DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecodeCAMF_forM7(hdlDortanexHuffmanDll, pHuffmanMap, pResult, secVersion, secDataType, secDataSize, DefInit, imgInit, cols, rows, pHuffmanCode, pHuffmanBit, IntPtr.Zero, CompressedSize);
                if (ret == EmReturn.OK)
                {
                    rawImageInfo.camFile = new byte[Marshal.SizeOf(typeof(char)) * 8764600];
                    Marshal.Copy(pResult, rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                }
            }
            catch
            {
                ret = EmReturn.NG;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pHuffmanCode);
                Marshal.FreeCoTaskMem(pHuffmanBit);
                Marshal.FreeCoTaskMem(pHuffmanMap);
                Marshal.FreeCoTaskMem(pLineDPCM);
                Marshal.FreeCoTaskMem(pResult);
            }
            return ret;
        }

        /// <summary>
        /// 暗号化されたCAMF Section2を取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="camfOffset">CAMFのオフセットサイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamEncrypted2(FileIOReadWrite fileRead, ImageFileInfo fileInfo,
                                            Int64 camfOffset, RawImageInfo rawImageInfo)
        {
            // Gets the CAMF length from the directory at the end of the file and reads the 12-byte
            // header after the section header. It then reads length − 28 bytes and XORs each one
            // with a keystream generated from the header's seed. The result is copied into
            // camFile.
            EmReturn ret = EmReturn.OK;

            bool decrypt = true;

            //Directoryの個数を取得
            UInt32 secDataSize = 0;
            if ((ret = getCamEncryptedDir(fileRead, ref secDataSize)) != EmReturn.OK)
            {
                return ret;
            }

            // Example: a CAMF length of 1000 leaves 1000 − 16 − 12 = 972 data bytes after both
            // headers.
            UInt32 camMapper = secDataSize - 16 - 12;

            // Seeks past the 16-byte section header to the 12-byte header that holds the seed.
            if ((ret = fileRead.seek(camfOffset + 16)) != EmReturn.OK)
            {
                return ret;
            }

            UInt32 formatId = 0;    // CMbP
            UInt32 version = 0;     // "unknown"
            UInt32 seed = 0;        // マジックナンバー

            // data format2用ヘッダ情報
            if ((ret = getEncryptedCAMbHeader(fileRead, ref formatId, ref version, ref seed)) != EmReturn.OK)
            {
                return ret;
            }
            byte[] data = new byte[camMapper];
            if ((ret = fileRead.readBytes(ref data)) != EmReturn.OK)
            {
                return ret;
            }

            if (decrypt)
            {
                UInt32 random = seed;

                byte r = 0;
                // Each step advances a linear congruential sequence and scales it into a byte.
                // Since random is always below 244944 after the first step, r stays between 0 and
                // 255.
                for (int i = 0; i < camMapper; i++)
                {
                    random = (1597 * random + 51749) % 244944;
                    r = (byte)(random * 256 / 244944);
                    data[i] ^= r;
                }
            }

            UInt32 dataFormat6 = 0;
            if (rawImageInfo.dataFormat == 6)
            {
                // For format 6, camFile gets 4 extra bytes at the end, which stay zero because
                // only camMapper bytes are copied.
                dataFormat6 = 4;    // Raw形式によってCAMFにブロック幅の情報があるかが決まる。
            }

            rawImageInfo.camFile = new byte[camMapper + dataFormat6];
            System.Buffer.BlockCopy(data, 0, rawImageInfo.camFile, 0, (int)camMapper);
            data = null;
            return ret;
        }

        /// <summary>
        /// CAMF Section2のサイズ取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="size">サイズ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getCamEncryptedDir(FileIOReadWrite fileRead, ref UInt32 size)
        {
            // The last 4 bytes of the file give the offset of a directory block. That block holds
            // a 4-byte id, a version and an entry count, followed by entries of offset, length and
            // a 4-byte type. The length of the first "CAMF" entry is returned, or NOT_EXIST if
            // none is found.
            EmReturn ret = EmReturn.OK;

            UInt32 fileSize = fileRead.getFileSize();
            UInt32 noBlockOffset = 0;

            // Reads at an explicit position, the file size minus 4, rather than from the current
            // position.
            ret = fileRead.readValue(fileSize - 4, ref noBlockOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            byte[] id = new byte[4];
            ret = fileRead.readBytes(noBlockOffset, ref id);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            UInt32 imaId = 0;
            ret = fileRead.readValue(ref imaId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            UInt32 numsData = 0;
            ret = fileRead.readValue(ref numsData);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Each entry is 12 bytes. Read failures inside the loop do not stop it, so the type
            // comparison decides the outcome.
            for (int i = 0; i < numsData; i++)
            {
                UInt32 offset = 0;
                UInt32 dataSize = 0;
                byte[] sessionId = new byte[4];

                ret = fileRead.readValue(ref offset);
                ret = fileRead.readValue(ref dataSize);
                ret = fileRead.readBytes(ref sessionId);

                if (Encoding.ASCII.GetString(sessionId) == "CAMF")
                {
                    size = dataSize;
                    return EmReturn.OK;
                }
            }
            return EmReturn.NOT_EXIST;
        }

        /// <summary>
        /// Encrypted CAMF section(2)の共通Header情報
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="formatId">サイズID</param>
        /// <param name="version">ファイルバージョン</param>
        /// <param name="seed">シード値</param>
        /// <returns>リターンコード</returns>
        private EmReturn getEncryptedCAMbHeader(FileIOReadWrite fileRead, ref UInt32 formatId,
                                                 ref UInt32 version, ref UInt32 seed)
        {
            // Reads three consecutive UInt32 values and stops at the first failure. Only the
            // third, the seed, drives the keystream in getCamEncrypted2.
            EmReturn ret = EmReturn.OK;

            UInt32 temp = 0;

            // ヘッダ情報読込
            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            formatId = temp;

            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            version = temp;

            if ((ret = fileRead.readValue(ref temp)) != EmReturn.OK)
            {
                return ret;
            }
            seed = temp;

            return ret;
        }

        /// <summary>
        /// HuffmanDecodeLensのDll呼出
        /// </summary>
        private static int HuffmanDecodeLensDllCall(UnManagedDll hdlDortanexHuffmanDll, byte[] inData, uint iDataSize, ref byte[] resData)
        {
            // Copies the input into a CoTaskMem block and lets the native routine decode it into a
            // second block sized like resData. Exceptions free both blocks and return 1. A nonzero
            // native status is returned as is, without copying back. A zero status copies
            // resData.Length bytes back and frees both blocks.
            var retValHandle = 0;

            IntPtr pData = IntPtr.Zero;
            IntPtr pRes = IntPtr.Zero;

            try
            {
                pData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * inData.Length);
                pRes = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * resData.Length);

                Marshal.Copy(inData, 0, pData, inData.Length);

                retValHandle = DynamicProgramLoadHuffmanDecodeLens.dllExecuteHuffmanDecodeLens(
                    hdlDortanexHuffmanDll, pData, iDataSize, pRes);
            }
            catch (SystemException)
            {
                if (pData != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pData);
                    pData = IntPtr.Zero;
                }
                if (pRes != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pRes);
                    pRes = IntPtr.Zero;
                }
                Common.DortanexPhotoProUtility.Log("Exception occurred. So ignore LensData", false);
                return 1;
            }

            if (retValHandle != 0)
            {
                return retValHandle;
            }

            if (retValHandle == 0)
            {
                // Copies back exactly resData.Length bytes, matching the size of the output block
                // allocated above.
                Marshal.Copy(pRes, resData, 0, resData.Length);
            }
            if (pData != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pData);
                pData = IntPtr.Zero;
            }
            if (pRes != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pRes);
                pRes = IntPtr.Zero;
            }
            return retValHandle;
        }

        /// <summary>
        /// huffman31の解凍処理
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="fileInfo">解析したファイル情報</param>
        /// <param name="ima2Offset">ima2ブロックのオフセット</param>
        /// <returns>リターンコード</returns>
        private EmReturn huffman31(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo,
                                   FileIOReadWrite fileRead, UInt32 ima2Offset, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int uiUnCompHuffmanSize)
        {
            // Works like huffman30, but the header also carries three pairs of origin values, and
            // the start values are kept unmasked. It streams rowSize compressed bytes into
            // surfHuffman in the same chunked way. The native decoder also receives the header's
            // version, type, format and rowSize. Float output size is reported, though
            // readX3fRawImage may replace it using the quality tag.
            EmReturn ret = EmReturn.OK;

            ushort[] imgIniValRGB = Enumerable.Repeat((ushort)0, 4).ToArray();
            ushort[] huffTblCod = Enumerable.Repeat((ushort)0, 18).ToArray();
            ushort[] huffTblLen = Enumerable.Repeat((ushort)0, 18).ToArray();
            // Three pairs of origin values. The first value of each pair goes to the native "top"
            // block and the second to the "left" block.
            ushort[,] pixInfo = new ushort[3, 2];       // 左上origin座標値
            int[] pressDataLenRGB = Enumerable.Repeat(0, 3).ToArray();

            // ヘッダ情報読込
            ret = getHuffman31Header(fileRead, pixInfo, imgIniValRGB, huffTblCod, huffTblLen, pressDataLenRGB);

            Common.DortanexPhotoProUtility.garbageCollect();
            var swDummy = new Stopwatch();
            swDummy.Start();

            // The header consumes 3×4 + 4×2 + 18×2 + 3×4 = 68 bytes, so the compressed stream
            // starts at the current position, as in huffman30.
            byte[] rawData = new byte[READ_RAW_SIZE];

            int rawSize = (int)rawImageInfo.rowSize;
            int blockNo = 0;
            while (rawSize > 0)
            {
                if (rawSize > READ_RAW_SIZE)
                {
                    ret = getRawData(fileRead, rawImageInfo, ref rawData);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    Marshal.Copy(rawData, 0, surfHuffman + (blockNo * READ_RAW_SIZE), READ_RAW_SIZE);
                    rawSize -= READ_RAW_SIZE;
                }

                if (rawSize <= READ_RAW_SIZE)
                {
                    byte[] rawData2 = new byte[rawSize];
                    ret = getRawData(fileRead, rawImageInfo, ref rawData2);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    // The tail chunk is placed right after the last full chunk, at rowSize minus
                    // the remaining bytes.
                    Marshal.Copy(rawData2, 0, surfHuffman + ((int)rawImageInfo.rowSize - rawSize), rawSize);
                    rawSize -= rawSize;
                }

                blockNo = blockNo + 1;

            }
            swDummy.Stop();
            Common.DortanexPhotoProUtility.Log("-*-*-*- copy rawData to surfHuffman sw_READ_RAW_SIZE(" + rawData.Length.ToString() + ").ElapsedMilliseconds:" + swDummy.ElapsedMilliseconds.ToString(), false);

            rawData = null;
            Common.DortanexPhotoProUtility.garbageCollect();

            // Example: 2640 columns × 4 bytes × 3 channels = 31680 bytes per row.
            int unPackDataLen = (int)rawImageInfo.imageColumns * 4 * 3;//4 3色float
            int iUnCompHuffmanSize = (int)(unPackDataLen * rawImageInfo.imageRows);
            uiUnCompHuffmanSize = iUnCompHuffmanSize;

            var swDecode = new Stopwatch();
            swDecode.Start();

            ushort imgWidth = (ushort)rawImageInfo.imageColumns;
            ushort imgHeight = (ushort)rawImageInfo.imageRows;
            // The decoder reads the compressed bytes from surfHuffman and writes into rawImage, so
            // rawImage must hold the reported size. Failures arrive as exceptions.
            HuffmanDecode31DllCall(hdlDortanexHuffmanDll, rawImageInfo.rawImage, imgWidth, imgHeight,
                                   huffTblCod, huffTblLen, imgIniValRGB, pressDataLenRGB, surfHuffman, (int)rawImageInfo.imageFormatVersion,
                                    (int)rawImageInfo.typeImageData, (int)rawImageInfo.dataFormat, rawImageInfo.rowSize, pixInfo);
            swDecode.Stop();
            Common.DortanexPhotoProUtility.Log(swDecode.Elapsed.ToString(), false);

            return ret;
        }

        /// <summary>
        /// huffman31のヘッダ情報の取得
        /// </summary>
        /// <param name="fileRead">リードクラス</param>
        /// <param name="pixInfo">ピクセル情報</param>
        /// <param name="imgIniValRGB">スタートピクセル値</param>
        /// <param name="huffTblCod">ハフマン符号</param>
        /// <param name="huffTblLen">ハフマン符号の長さ</param>
        /// <param name="pressDataLenRGB">バイトデータの長さ</param>
        /// <returns>リターンコード</returns>
        private EmReturn getHuffman31Header(FileIOReadWrite fileRead, UInt16[,] pixInfo, ushort[] imgIniValRGB,
                                             ushort[] huffTblCod, ushort[] huffTblLen, int[] pressDataLenRGB)
        {
            // Reads three origin pairs, then four start values, then 18 table words split into a
            // 12-bit code and a 4-bit length, then three 32-bit channel lengths. pixInfo.Length /
            // 2 is 3 for the 3×2 array. The returned code is the status of the last read only.
            EmReturn ret = EmReturn.OK;

            UInt16 temp = 0;
            for (int i = 0; i < pixInfo.Length / 2; i++)
            {
                ret = fileRead.readValue(ref temp);
                pixInfo[i, 0] = temp;
                ret = fileRead.readValue(ref temp);
                pixInfo[i, 1] = temp;
            }

            for (int i = 0; i < imgIniValRGB.Length; i++)
            {
                ret = fileRead.readValue(ref temp);
                imgIniValRGB[i] = temp;

            }

            UInt16 cTemp = 0;
            for (int i = 0; i < huffTblCod.Length; i++)
            {
                ret = fileRead.readValue(ref cTemp);
                huffTblCod[i] = (ushort)(cTemp >> 4);
                huffTblLen[i] = (ushort)(cTemp & 0xF);
            }

            for (int i = 0; i < pressDataLenRGB.Length; i++)
            {
                ret = fileRead.readValue(ref pressDataLenRGB[i]);
            }

            return ret;
        }

        /// <summary>
        /// HuffmanDecode31のDll呼出
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">ハンドル</param>
        /// <param name="pResBuf">出力データ保存先バッファ</param>
        /// <param name="iWidth">画像横幅</param>
        /// <param name="iHeight">画像縦幅</param>
        /// <param name="pICode">ハフマン符号</param>
        /// <param name="pILength">ハフマン符号の長さ</param>
        /// <param name="pDefInit">スタートピクセル値</param>
        /// <param name="pDataLenRGB">圧縮データの長さ</param>
        /// <param name="iImageFormatVersion">イメージフォーマットバージョン</param>
        /// <param name="iImageTypeData">タイプイメージデータ</param>
        /// <param name="iDataFormat">データフォーマット</param>
        /// <param name="uiRawSize">Rawデータの個数</param>
        /// <param name="uiPixInfo">左上原点値</param>
        private static void HuffmanDecode31DllCall(UnManagedDll hdlDortanexHuffmanDll, IntPtr pResBuf,
                                                 ushort iWidth, ushort iHeight, ushort[] pICode,
                                                 ushort[] pILength, ushort[] pDefInit, int[] pDataLenRGB,
                                                 IntPtr surfHuffman, int iImageFormatVersion, int iImageTypeData,
                                                int iDataFormat, UInt32 uiRawSize, ushort[,] uiPixInfo)
        {
            // Copies the tables and the two origin columns into CoTaskMem blocks and calls the
            // native decoder. The blocks are freed after a zero result, and a nonzero status is
            // raised as an ArgumentException.
            IntPtr pCompressedData = IntPtr.Zero;
            IntPtr pCode = IntPtr.Zero;
            IntPtr pLength = IntPtr.Zero;
            IntPtr pDef = IntPtr.Zero;
            IntPtr pDataLen = IntPtr.Zero;
            IntPtr pPixInfoDataTop = IntPtr.Zero;
            IntPtr pPixInfoDataLeft = IntPtr.Zero;

            int result = 0;

            try
            {
                pDataLen = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)) * pDataLenRGB.Length);

                pCode = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * pICode.Length);
                pLength = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * pILength.Length);

                pDef = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * pDefInit.Length);

                // uiPixInfo.Length / 2 is 3, so each block holds three ushort values.
                pPixInfoDataTop = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * uiPixInfo.Length / 2);
                pPixInfoDataLeft = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ushort)) * uiPixInfo.Length / 2);

                // The 3×2 array is split into its first and second columns because the native
                // routine takes them as two separate arrays.
                ushort[] data1 = new ushort[3];
                ushort[] data2 = new ushort[3];
                for (int i = 0; i < 3; i++)
                {
                    data1[i] = uiPixInfo[i, 0];
                    data2[i] = uiPixInfo[i, 1];
                }
                // As with type 5, the ushort data are passed to Marshal.Copy as Int16[] with the
                // same bit patterns.
                Marshal.Copy((Int16[])pICode.Cast<Int16>(), 0, pCode, pICode.Length);
                Marshal.Copy((Int16[])pILength.Cast<Int16>(), 0, pLength, pILength.Length);
                Marshal.Copy((Int16[])pDefInit.Cast<Int16>(), 0, pDef, pDefInit.Length);
                Marshal.Copy(pDataLenRGB, 0, pDataLen, pDataLenRGB.Length);

                Marshal.Copy((Int16[])data1.Cast<Int16>(), 0, pPixInfoDataTop, data1.Length);
                Marshal.Copy((Int16[])data2.Cast<Int16>(), 0, pPixInfoDataLeft, data2.Length);

                // Beyond the type-30 arguments, this call also passes the header version, type and
                // format, the compressed byte count and the two origin arrays.
                result = DynamicProgramLoadHuffmanDecode31.dllExecuteHuffmanDecode31(hdlDortanexHuffmanDll, surfHuffman,
                                                pResBuf, iWidth, iHeight, pDataLen,
                                                pCode, pLength, pDef,
                                                iImageFormatVersion, iImageTypeData, iDataFormat,
                                                uiRawSize, pPixInfoDataTop, pPixInfoDataLeft);
            }
            catch (SystemException ex)
            {
                throw ex;
            }

            // A nonzero native status is raised as an exception, so huffman31 never sees it as a
            // return code.
            if (result != 0)
            {
                throw new ArgumentException("DynamicProgramLoadHuffmanDecode30.dllExecuteInitHuffman");
            }

            Marshal.FreeCoTaskMem(pCode);
            Marshal.FreeCoTaskMem(pLength);
            Marshal.FreeCoTaskMem(pDef);
            Marshal.FreeCoTaskMem(pDataLen);
            Marshal.FreeCoTaskMem(pPixInfoDataTop);
            Marshal.FreeCoTaskMem(pPixInfoDataLeft);

            return;
        }

    }
}
