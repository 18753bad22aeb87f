/*
 * Loads the raw sensor data of a DNG image into the unmanaged source buffer surfHuffman, then has
 * the native decoder in the loaded Huffman library write the decoded samples into
 * rawImageInfo.rawImage. readDngRawImage reads the size, compression and bits-per-sample tags.
 * Lossless JPEG data takes the tile path, or a single-strip path when the tile tags are missing,
 * and then decoder entry 51. Any other compression reads one strip and uses decoder entry 50.
 * Every tag ID comes from isDNGStill, which selects the main IFD tags or the SUB0 tags, so the
 * same file type must be used throughout.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using static Dortanex.PhotoPro.Common.DortanexPhotoProUtility;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Stateless apart from its constants. Every call re-reads tags from the ImageFileInfo it is
    /// given, and the caller owns surfHuffman and rawImageInfo.rawImage.
    /// </summary>
    public class FileIODngProcess6RawImage
    {
        /// <summary>
        /// Used by getStripImage to turn a packed byte count into a sample count.
        /// </summary>
        private const int BITS_LENGTH_IN_BYTE = 8;

        /// <summary>
        /// dst filebuffer count is 2byte (16bit)
        /// </summary>
        private const int DST_BUF_BYTE_SIZE = 2;

        /// <summary>
        /// メソッド名：readDngRawImage
        /// メソッド機能：Dng圧縮画像からのRawデータ読み込み
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="rawImageInfo">Rawファイル情報</param>
        /// <param name="hdlDortanexHuffmanDll">DLLハンドラ</param>
        /// <returns>処理結果</returns>
        public EmReturn readDngRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman)
        {
            // Holds the result of whichever read-and-decode branch runs. An exception never
            // reaches the final return, because the catch rethrows it.
            EmReturn ret = EmReturn.OK;

            try
            {
                uint uiImageWidth = 0, uiImageHeight = 0;

                ushort usCompression = 0;

                // Each tag ID follows isDNGStill, so Still files read SUB0 tags and Frame files
                // read main IFD tags.
                imageFileInfo.getTagValue(getTagIDImageWidthTotalPixels(imageFileInfo), ref uiImageWidth);
                imageFileInfo.getTagValue(getTagIDImageHeightTotalPixels(imageFileInfo), ref uiImageHeight);
                imageFileInfo.getTagValue(getTagIDRawCompression(imageFileInfo), ref usCompression);
                // Any value other than lossless JPEG, including a missing tag left at 0, falls
                // into the non-compressed branch below.
                enDNGRawCompression usDNGRawCompression = (enDNGRawCompression)usCompression;

                ushort usBitPerSample = 0;
                imageFileInfo.getTagValue(getTagIDBitPerSample(imageFileInfo), ref usBitPerSample);

                // Columns and rows must be set before decoding, because CallHuffman50 and
                // CallHuffman51 read them to size and shape the output.
                rawImageInfo.imageColumns = uiImageWidth;          
                rawImageInfo.imageRows = uiImageHeight;

                // Lossless JPEG may be tiled or stripped, and funcCompressionLossLess decides
                // which. Every other compression value is read as one strip and handed to decoder
                // entry 50.
                if (usDNGRawCompression == enDNGRawCompression.TAG_VALUE_LOSSLESSJPEG)
                {
                    ret = funcCompressionLossLess(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, usDNGRawCompression, usBitPerSample);
                }
                else
                {
                    ret = funcNonComplession(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, usBitPerSample);
                }

                // Runs after decoding, so the decoders saw the source byte count in rowSize. From
                // here on it holds width × height × 4 in uint arithmetic, for example 6000 × 4000
                // × 4 = 96,000,000.
                rawImageInfo.rowSize = uiImageWidth * uiImageHeight * 4;
            }
            catch (Exception ex)
            {
                // Zeroing rowSize before rethrowing lets a caller that catches the exception tell
                // that no image was loaded.
                Log("Exception occurred msg:" + ex.Message);

                // 異常終了した場合は、リード完了でないことが判別できるように、ファイル情報を0で作成する
                rawImageInfo.rowSize = 0;

                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Gathers the white level, process version and tile layout, then copies every tile back to
        /// back into surfHuffman. When a tile tag is missing, it reads the strip instead. Both
        /// paths end in CallHuffman51, which receives the tile arguments and the strip arguments,
        /// and the path not taken leaves its set at zero.
        /// </summary>
        private EmReturn funcCompressionLossLess(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, nint surfHuffman, enDNGRawCompression eDNGRawCompression, ushort bitPerSample)
        {
            // Tile dimensions, tile count and the two unmanaged arrays stay at zero on the strip
            // path, and the decoder receives them that way.
            ushort usTileWidth = 0, usTileLength = 0;
            uint rawBytesCount = 0;
            byte[] readBuff = null;

            IfdEntry tileByteCountEntry = null;
            IfdEntry tileOffsetsEntry = null;
            IntPtr uiTileOffsetsPtr = IntPtr.Zero;
            IntPtr uiTileByteCountsPtr = IntPtr.Zero;

            ushort usTileCounts = 0;

            // Filled only by the strip path. On the tile path they are passed to the decoder as
            // zeros.
            uint uiStripOffset = 0, uiRowsPerStrip = 0, uiStripByteCount = 0;
            EmReturn ret = EmReturn.OK;

            try
            {
                ushort usWhiteLevel = 0;
                // The white level goes to the decoder unchanged.
                imageFileInfo.getTagValue(getTagIDWhiteLebel(imageFileInfo), ref usWhiteLevel);

                // Four elements are allocated for the process version, but only element 0 reaches
                // CallHuffman51, as its major version.
                ushort[] usProcessVersion = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref usProcessVersion);


                // OK only when the tile byte counts, width, length and offsets are all present.
                // Any other result sends control to the strip read in the else branch.
                ret = getTileParam(imageFileInfo, ref usTileWidth, ref usTileLength, ref tileByteCountEntry, ref tileOffsetsEntry);

                if (ret == EmReturn.OK)
                {
                    // TagID:0x144tileOffsets 
                    var uiTileOffsets = tileOffsetsEntry.Value.ConvertAll(x => (uint)x);
                    uiTileOffsetsPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(uint)) * tileOffsetsEntry.count);
                    // Marshal.Copy has no uint overload, so each offset is cast to int. In an
                    // unchecked context this keeps its 32-bit pattern, and the native side
                    // receives an array of count 4-byte values.
                    Marshal.Copy(uiTileOffsets.ConvertAll<int>(x => (int)x).ToArray(), 0, uiTileOffsetsPtr, tileOffsetsEntry.count);
                    uiTileOffsets.Clear();

                    // TagID:0x0145tileByteCounts
                    IfdEntry tagOffsetByteCount = imageFileInfo.fineIfdEntry(getTagIDTileByteCounts(imageFileInfo));
                    // This reads the same tag ID that getTileParam used for tileByteCountEntry,
                    // and copies it into a second unmanaged uint array for the decoder.
                    var uiTileByteCounts = tagOffsetByteCount.Value.ConvertAll(x => (uint)x);
                    uiTileByteCountsPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(uint)) * tagOffsetByteCount.count);
                    Marshal.Copy(uiTileByteCounts.ConvertAll<int>(x => (int)x).ToArray(), 0, uiTileByteCountsPtr, tagOffsetByteCount.count);
                    uiTileByteCounts.Clear();


                    // tileByteCount
                    usTileCounts = (ushort)tileOffsetsEntry.count;
                    // Running write position in surfHuffman. Each tile's bytes land right after
                    // the previous tile's.
                    int destOffset = 0;

                    // readByteSizes holds how many bytes to read for each tile.
                    // isContinuousSeekAlways[i] records whether tile i ends exactly where tile i +
                    // 1 starts.
                    var readByteSizes = new uint[(int)usTileCounts];     // 読み込みサイズ
                    uint maxReadSize = 0;
                    var isContinuous = true;
                    var isContinuousSeekAlways = new bool[(int)usTileCounts];

                    // For each tile but the last, a tile that ends at the next offset reads its
                    // byte count. Otherwise it reads the whole span up to the next offset, padding
                    // included. For example, offsets 1000 and 1600 with a count of 500 give a read
                    // of 600. The last tile reads exactly its byte count. The reads therefore
                    // cover the file from the first offset to the end of the last tile without
                    // gaps.
                    for (int i = 0; i < usTileCounts; i++)
                    {
                        if (i < usTileCounts - 1)
                        {
                            isContinuousSeekAlways[i] = ((uint)tileOffsetsEntry.Value[i] + (uint)tileByteCountEntry.Value[i]) == (uint)tileOffsetsEntry.Value[i + 1];
                            isContinuous &= isContinuousSeekAlways[i];

                            readByteSizes[i] = isContinuousSeekAlways[i] ? (uint)tileByteCountEntry.Value[i] : (uint)tileOffsetsEntry.Value[i + 1] - (uint)tileOffsetsEntry.Value[i];
                        }
                        else
                        {
                            isContinuousSeekAlways[i] = true;
                            readByteSizes[i] = (uint)tileByteCountEntry.Value[i];
                        }
                        // The total becomes the source size for the decoder. The largest single
                        // read sizes the one buffer that every tile reuses.
                        rawBytesCount += readByteSizes[i];
                        maxReadSize = readByteSizes[i] > maxReadSize ? readByteSizes[i] : maxReadSize;
                    }
                    // CallHuffman51 passes this byte count to the native decoder as the amount of
                    // valid data in surfHuffman.
                    rawImageInfo.rowSize = rawBytesCount;


                    // One buffer of the largest tile read is reused for all tiles, so a tile read
                    // never needs its own allocation.
                    readBuff = new byte[maxReadSize];

                    #region ファイルリード
                    FileIOReadWrite fileRead = new FileIOReadWrite();
                    try
                    {
                        // A failed open returns its code before any byte is copied to surfHuffman.
                        if ((ret = fileRead.openRead(imageFileInfo.FileName)) != EmReturn.OK)
                        {
                            Log("readRawData openRead() error");
                            return ret;
                        }
                    }
                    catch (Exception ex)
                    {
                        fileClose(fileRead);
                        Log("Exception occurred when openRead(), msg:" + ex.Message);
                        throw;
                    }

                    // Tile i is read at its file offset and copied to surfHuffman at the sum of
                    // the earlier read sizes.
                    for (int i = 0; i < usTileCounts; i++)
                    {
                        try
                        {
                            // The first tile always needs a seek to its offset. Because each
                            // earlier read extends to the next offset, every later read starts
                            // where the previous one ended.
                            if (!isContinuousSeekAlways[i] || i == 0)
                            {
                                if ((ret = fileRead.seek((uint)tileOffsetsEntry.Value[i])) != EmReturn.OK)
                                {
                                    Log("readRawData seek() error");
                                    return ret;
                                }
                            }

                            // Reads exactly readByteSizes[i] bytes into the front of readBuff. Any
                            // bytes beyond that length are left over from an earlier tile and are
                            // not copied.
                            if ((ret = fileRead.readBytes(ref readBuff, (int)readByteSizes[i])) != EmReturn.OK)
                            {
                                Log("readRawData readBytes() error");
                                return ret;
                            }
                        }
                        catch (Exception ex)
                        {
                            // On an exception the file is closed before rethrowing, so the handle
                            // does not outlive the failure.
                            fileClose(fileRead);
                            Log("Exception occurred when seek() or readBytes(), msg:" + ex.Message);
                            throw;
                        }

                        // surfHuffman must hold at least rawBytesCount bytes, because destOffset
                        // advances by every read size, padding included.
                        Marshal.Copy(readBuff, 0, surfHuffman + destOffset, (int)readByteSizes[i]);
                        destOffset += (int)readByteSizes[i];
                    }

                    // Reached only when every tile was read. The file is then closed before
                    // decoding begins.
                    fileClose(fileRead);
                    #endregion

                }
                else
                {
                    // TAG_TILEWIDTHのみ設定されているET7のStill画像はFrame画像と同じ形式のため、Stripで画像を取得する
                    ret = getStripImage(imageFileInfo, rawImageInfo, surfHuffman, bitPerSample, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCount, ref readBuff);
                    // In the strip fallback, getStripImage has already filled surfHuffman, set
                    // rowSize and returned the strip offset, rows per strip and byte count for the
                    // decoder.
                    if (ret != EmReturn.OK)
                    {
                        Log("getStripImage() error");
                        return ret;
                    }
                }

                // Both the tile path and the strip fallback reach this call with the same argument
                // list. Unused parameters stay at zero or IntPtr.Zero.
                ret = CallHuffman51(hdlDortanexHuffmanDll, surfHuffman, rawImageInfo, bitPerSample, eDNGRawCompression, usTileWidth, usTileLength, uiTileOffsetsPtr, uiTileByteCountsPtr, usTileCounts, usWhiteLevel, uiStripOffset, uiRowsPerStrip, uiStripByteCount, usProcessVersion[0]);
            }
            finally
            {
                // Drops the managed read buffer on every exit, including early returns and
                // exceptions.
                readBuff = null;
            }

            return ret;
        }

        /// <summary>
        /// Reads the single strip into surfHuffman, then decodes it with entry 50. The strip
        /// offset, rows and byte count it obtains are not passed on, because entry 50 takes only
        /// the buffers, size and bit depth.
        /// </summary>
        private EmReturn funcNonComplession(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, nint surfHuffman, ushort bitPerSample)
        {
            EmReturn ret = EmReturn.OK; 
            byte[] srcRawByteArray = null;
            uint uiStripOffset = 0, uiRowsPerStrip = 0, uiStripByteCounts = 0;

            try
            {
                // getStripImage also sets rawImageInfo.rowSize, which readDngRawImage later
                // overwrites.
                ret = getStripImage(imageFileInfo, rawImageInfo, surfHuffman, bitPerSample, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCounts, ref srcRawByteArray);
                if (ret != EmReturn.OK)
                {
                    Log("getStripImage() error");
                    return ret;
                }

                // Runs only after the strip is fully copied into surfHuffman, which is the
                // decoder's source.
                ret = CallHuffman50(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, bitPerSample);
                if (ret != EmReturn.OK)
                {
                    Log("CallHuffman50() error");
                    return ret;
                }
            }
            finally
            {
                srcRawByteArray = null;
            }

            return ret;
        }

        /// <summary>
        /// Looks up four tags in a fixed order and returns at the first missing one. Outputs set
        /// before that failure stay set, so a missing tile width can still leave tileByteCountEntry
        /// assigned.
        /// </summary>
        private EmReturn getTileParam(ImageFileInfo imageFileInfo, ref ushort usTileWidth, ref ushort usTileLength,
            ref IfdEntry tileByteCountEntry, ref IfdEntry tileOffsetsEntry)
        {
            EmReturn ret = EmReturn.OK;

            // A null entry means the tag is absent, which the caller treats as a reason to fall
            // back to strips.
            tileByteCountEntry = imageFileInfo.fineIfdEntry(getTagIDTileByteCounts(imageFileInfo));
            if (tileByteCountEntry == null)
            {
                Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }

            uint uiTileWidth = 0;
            // getTagValue's own result code is passed straight back when the width cannot be read.
            ret = imageFileInfo.getTagValue(getTagIDTileWidth(imageFileInfo), ref uiTileWidth);
            if (ret != EmReturn.OK)
            {
                Log("getTagValue() error");
                return ret;
            }
            // Truncated to ushort because the decoder takes 16-bit tile dimensions.
            usTileWidth = (ushort)uiTileWidth;

            uint uiTileLength = 0;
            ret = imageFileInfo.getTagValue(getTagIDTileLength(imageFileInfo), ref uiTileLength);
            if (ret != EmReturn.OK)
            {
                Log("getTagValue() error");
                return ret;
            }
            // Truncated to 16 bits in the same way as the width.
            usTileLength = (ushort)uiTileLength;

            tileOffsetsEntry = imageFileInfo.fineIfdEntry(getTagIDTileOffsets(imageFileInfo));
            if (tileOffsetsEntry == null)
            {
                Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }

            return ret;
        }

        /// <summary>
        /// Treats the image as one strip. Only element 0 of the offsets and byte counts is used,
        /// even when the tags hold more values.
        /// </summary>
        private EmReturn getStripParam(ImageFileInfo imageFileInfo, ref uint uiStripOffset, ref uint uiRowsPerStrip, ref uint uiStripByteCounts)
        {
            EmReturn ret = EmReturn.OK;

            // A missing offsets tag fails the read. A missing rows-per-strip tag is allowed.
            IfdEntry stripOffsetEntry = imageFileInfo.fineIfdEntry(getTagIDStripOffsets(imageFileInfo));
            if (stripOffsetEntry == null)
            {
                Log("stripOffsetEntry() error");
                return EmReturn.UNDEINED_TAG;
            }
            uiStripOffset = (uint)stripOffsetEntry.Value[0];

            // no RowsPerStrip: the TIFF default 2^32-1, the whole image in one strip
            IfdEntry rawsPerStripEntry = imageFileInfo.fineIfdEntry(getTagIDRawsPerStrip(imageFileInfo));
            // The value is passed on to CallHuffman51 on the lossless fallback path.
            uiRowsPerStrip = rawsPerStripEntry == null ? uint.MaxValue : (uint)rawsPerStripEntry.Value[0];

            // As with the offsets tag, a missing byte count fails the whole strip read with
            // UNDEINED_TAG.
            IfdEntry stripByteCountsEntry = imageFileInfo.fineIfdEntry(getTagIDStripByteCounts(imageFileInfo));
            if (stripByteCountsEntry == null)
            {
                Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }
            uiStripByteCounts = (uint)stripByteCountsEntry.Value[0];

            return ret;
        }

        /// <summary>
        /// Reads the first strip and copies it to the start of surfHuffman. It also stores in
        /// rowSize the size the strip will have once each sample is widened to 16 bits.
        /// </summary>
        private EmReturn getStripImage(ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, uint bitPerSample, ref uint uiStripOffset, ref uint uiRowsPerStrip, ref uint uiStripByteCounts, ref byte[] srcRawByteArray)
        {

            EmReturn ret = EmReturn.OK;


            // A missing strip tag stops the read before any file I/O or buffer allocation.
            ret = getStripParam(imageFileInfo, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCounts);
            if (ret != EmReturn.OK)
            {
                Log("getStripParam() error");
                return ret;
            }

            // ファイル内の1行の長さが出力バッファ長と異なる可能性があるため、出力バッファに読む。
            //              sizeof(short) / byteperbits * stripbytecount / boolperbit * 2
            uint readSize = uiStripByteCounts * BITS_LENGTH_IN_BYTE / bitPerSample * DST_BUF_BYTE_SIZE;
            // Computed left to right in uint. For 12-bit data with a 3,000,000-byte strip:
            // 3,000,000 × 8 / 12 × 2 = 4,000,000 bytes.
            rawImageInfo.rowSize = readSize;

            int destOffset = 0;

            #region ファイルリード
            // Sized to exactly the strip's byte count, so the count-less readBytes overload in
            // readRawData fills the whole array.
            srcRawByteArray = new byte[uiStripByteCounts];

            ret = readRawData(imageFileInfo, uiStripOffset, uiStripByteCounts, ref srcRawByteArray);
            if (ret != EmReturn.OK)
            {
                Log("readRawData() error");
                return ret;
            }
            #endregion

            // The whole strip lands at offset 0 of surfHuffman, so that buffer must hold at least
            // the strip's byte count.
            Marshal.Copy(srcRawByteArray, destOffset, surfHuffman, srcRawByteArray.Length);

            return ret;
        }

        #region CallHuffman
        /// <summary>
        /// Thin wrapper around decoder entry 50. It maps a non-zero native status to NG, logs and
        /// rethrows exceptions, and runs garbageCollect after every call, whether it succeeds or
        /// fails.
        /// </summary>
        private EmReturn CallHuffman50(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, ushort bitPerPixcel)
        {
            EmReturn ret = EmReturn.OK;
            int returnStatus = 0;
            try
            {
                // Source is surfHuffman and destination is rawImage. Width and height are
                // truncated to ushort, so each must stay below 65536.
                returnStatus = DynamicProgramLoadHuffmanDecode50.dllExecuteHuffmanDecode50(hdlDortanexHuffmanDll, surfHuffman, rawImageInfo.rawImage, (ushort)rawImageInfo.imageColumns, (ushort)rawImageInfo.imageRows, bitPerPixcel);
                if (returnStatus != 0)
                {
                    Log("dllExecuteHuffmanDecode50() error , returnStatus:" + returnStatus);
                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                Log("Exception occurred from dllExecuteHuffmanDecode50() msg:" + ex.Message);
                throw ex;
            }
            finally
            {
                garbageCollect();
            }

            return ret;
        }

        /// <summary>
        /// Wrapper around decoder entry 51 with the same error and cleanup handling as
        /// CallHuffman50. The caller supplies all tile and strip arguments, with zeros for the
        /// layout not in use.
        /// </summary>
        private EmReturn CallHuffman51(UnManagedDll hdlDortanexHuffmanDll, IntPtr surfHuffman, RawImageInfo rawImageInfo,
            ushort bitPerPixcel, enDNGRawCompression eDNGRawCompression, ushort usTileWidth, ushort usTileLength, 
            IntPtr uiTileOffsets, IntPtr uiTileByteCounts, ushort usTileCounts, ushort usWhiteLevel,
            uint uiStripOffset, uint uiRowsPerStrip, uint uiStripByteCount, ushort usProcessVersionMajor)
        {
            EmReturn ret = EmReturn.OK;
            int returnStatus = 0;
            try
            {
                // The source size is the current rowSize, and the destination size is columns ×
                // rows × 2 because each decoded sample is 16 bits. For example, 6000 × 4000 gives
                // 48,000,000 bytes. The bit depth is narrowed to a byte.
                returnStatus = DynamicProgramLoadHuffmanDecode51.dllExecuteHuffmanDecode51(hdlDortanexHuffmanDll, surfHuffman,
                    rawImageInfo.rawImage, rawImageInfo.rowSize, rawImageInfo.imageColumns * rawImageInfo.imageRows * DST_BUF_BYTE_SIZE, (ushort)rawImageInfo.imageColumns, (ushort)rawImageInfo.imageRows, 
                    (byte)bitPerPixcel, (ushort)eDNGRawCompression,
                    uiStripOffset, uiRowsPerStrip, uiStripByteCount,
                    usTileWidth, usTileLength, uiTileOffsets, uiTileByteCounts, usTileCounts, usWhiteLevel, usProcessVersionMajor);
                if (returnStatus != 0)
                {
                    Log("dllExecuteHuffmanDecode51() error , returnStatus:" + returnStatus);
                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                Log("Exception occurred from dllExecuteHuffmanDecode51() msg:" + ex.Message);
                throw ex;
            }
            finally
            {
                // Runs after every decode attempt, including NG returns and exceptions.
                garbageCollect();
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// メソッド名：readRawData
        /// メソッド機能：画像からのRawデータ読み込み
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="rawStripOffset">ファイル先頭からのバイトオフセット値</param>
        /// <param name="rawBytesCount">読み込みデータ数</param>
        /// <param name="readBuff">読み込みデータ</param>
        /// <returns>処理結果</returns>
        private EmReturn readRawData(ImageFileInfo imageFileInfo, uint rawStripOffset, uint rawBytesCount, ref byte[] readBuff)
        {
            // Opens the file, seeks to the offset and fills the whole of readBuff. The first
            // failing step's code is returned, and no later step runs.
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            try
            {
                if ((ret = fileRead.openRead(imageFileInfo.FileName)) != EmReturn.OK)
                {
                    return ret;
                }

                if ((ret = fileRead.seek(rawStripOffset)) != EmReturn.OK)
                {
                    return ret;
                }

                // Uses the overload without a count, so the array's length decides how much is
                // read, and rawBytesCount is not consulted.
                if ((ret = fileRead.readBytes(ref readBuff)) != EmReturn.OK)
                {
                    return ret;
                }
            }
            catch (Exception ex)
            {
                Log("Exception occurred when readRawData(), msg:" + ex.Message);
                throw;
            }
            finally
            {
                // Closes the file on every exit, both successful and failing, so each call opens
                // and releases its own handle.
                if (fileRead != null)
                {
                    fileRead.close();
                    fileRead = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Setting the parameter to null affects only this method's copy. The caller's variable
        /// still refers to the closed object.
        /// </summary>
        private void fileClose(FileIOReadWrite fileRead)
        {
            if (fileRead != null)
            {
                fileRead.close();
                fileRead = null;
            }
        }

        /// <summary>
        /// メソッド名：getTagIDRawOffsetsByComp
        /// メソッド機能
        /// 圧縮方法で、RawOffsetsのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawOffsetsByComp(ImageFileInfo imageFileInfo)
        {
            // Strip offsets are the default, and the tile offsets tag replaces them only when the
            // compression tag reads as lossless JPEG.
            EmTagID emTagID = getTagIDStripOffsets(imageFileInfo);

            if (getDNGRawCompression(imageFileInfo) == enDNGRawCompression.TAG_VALUE_LOSSLESSJPEG)
            {
                emTagID = getTagIDTileOffsets(imageFileInfo);
            }

            return emTagID;
        }

        /// <summary>
        /// メソッド名：getTagIDRawByteCountsByComp
        /// メソッド機能
        /// 圧縮方法で、RawByteCountsのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawByteCountsByComp(ImageFileInfo imageFileInfo)
        {
            // Uses the same compression test as getTagIDRawOffsetsByComp, so the offsets and
            // byte-count tags always come from the same layout.
            EmTagID emTagID = EmTagID.NON;

            if (getDNGRawCompression(imageFileInfo) == enDNGRawCompression.TAG_VALUE_LOSSLESSJPEG)
            {
                emTagID = getTagIDTileByteCounts(imageFileInfo);
            }
            else
            {
                emTagID = getTagIDStripByteCounts(imageFileInfo);
            }
            return emTagID;
        }

        /// <summary>
        /// メソッド名：getTagIDRawWidth
        /// メソッド機能
        /// RawWidthのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
        {
            // Public alias for the private width mapping, so callers get the same main-or-SUB0
            // choice that the read path uses.
            return getTagIDImageWidthTotalPixels(imageFileInfo);
        }

        /// <summary>
        /// メソッド名：getTagIDRawHeight
        /// メソッド機能
        /// RawHeightのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
        {
            // Public alias for the private height mapping, which uses the same isDNGStill test.
            return getTagIDImageHeightTotalPixels(imageFileInfo);
        }

        /// <summary>
        /// メソッド名：getTagIDRawImageValidPixels
        /// メソッド機能
        /// RawImageValidPixelsのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawImageValidPixels(ImageFileInfo imageFileInfo)
        {
            // Returns the default crop size tag, in its main or SUB0 form.
            return getTagIDImageValidPixels(imageFileInfo);
        }

        /// <summary>
        /// メソッド名：getTagIDRawBitPerSample
        /// メソッド機能
        /// RawBitPerSampleのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
        {
            // Public alias for the bits-per-sample mapping used by readDngRawImage.
            return getTagIDBitPerSample(imageFileInfo);
        }

        /// <summary>
        /// メソッド名：getTagIDRawCompression
        /// メソッド機能
        /// RawCompressionのTagIDを取得
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public EmTagID getTagIDRawCompression(ImageFileInfo imageFileInfo)
        {
            // The compression tag decides between the tile and strip paths, so it must come from
            // the same IFD as the data tags.
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_COMPRESSION;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_COMPRESSION;
            }
            return emTagID;
        }

        /// <summary>
        /// メソッド名：isDNGStill
        /// メソッド機能
        /// ST6(S)かを判断(==)
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public bool isDNGStill(ImageFileInfo imageFileInfo)
        {
            // True for a Process6 Still file, or for a Process6 Frame file whose FileMode is
            // exactly "DNG-S". Every other combination is false.
            if (imageFileInfo.FileType != EmFileType.DNG_Process6_Still 
                    && (imageFileInfo.FileType != EmFileType.DNG_Process6_Frame || imageFileInfo.FileMode != "DNG-S"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The getTagValue result is ignored, so if the tag cannot be read the value stays 0 and is
        /// cast to the enum unchanged.
        /// </summary>
        private enDNGRawCompression getDNGRawCompression(ImageFileInfo imageFileInfo)
        {
            ushort usCompression = 0;

            // Raw画像の圧縮
            imageFileInfo.getTagValue(getTagIDRawCompression(imageFileInfo), ref usCompression);

            return (enDNGRawCompression)usCompression;
        }

        #region TagID
        /// <summary>
        /// Each mapping below returns the main IFD tag for non-Still files and its SUB0 counterpart
        /// for Still files, using the isDNGStill test.
        /// </summary>
        private EmTagID getTagIDImageWidthTotalPixels(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_IMAGEWIDTH;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_IMAGEWIDTH;
            }
            return emTagID;
        }
        /// <summary>
        /// Mirrors the width mapping for the image height.
        /// </summary>
        private EmTagID getTagIDImageHeightTotalPixels(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_IMAGEHEIGHT;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_IMAGEHEIGHT;
            }
            return emTagID;
        }
        /// <summary>
        /// Returns the default crop size tag, in its main or SUB0 form.
        /// </summary>
        private EmTagID getTagIDImageValidPixels(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_DEFAULT_CROP_SIZE;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_DEFAULT_CROP_SIZE;
            }
            return emTagID;
        }
        /// <summary>
        /// Picks the bit depth tag, which sets the readSize divisor in getStripImage.
        /// </summary>
        private EmTagID getTagIDBitPerSample(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_BITSPERSAMPLE;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_BITPERSAMPLE;
            }
            return emTagID;
        }

        /// <summary>
        /// getTileParam and funcCompressionLossLess both read this tag ID, so they see the same
        /// entry.
        /// </summary>
        private EmTagID getTagIDTileByteCounts(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_TILEBYTECOUNTS;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_TILEBYTECOUNTS;
            }
            return emTagID;
        }
        /// <summary>
        /// Its value is truncated to ushort in getTileParam.
        /// </summary>
        private EmTagID getTagIDTileWidth(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_TILEWIDTH;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_TILEWIDTH;
            }
            return emTagID;
        }
        /// <summary>
        /// Its value is truncated to ushort in getTileParam.
        /// </summary>
        private EmTagID getTagIDTileLength(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_TILELENGTH;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_TILELENGTH;
            }
            return emTagID;
        }
        /// <summary>
        /// Also returned by getTagIDRawOffsetsByComp for lossless JPEG files.
        /// </summary>
        private EmTagID getTagIDTileOffsets(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;

            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_TILEOFFSETS;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_TILEOFFSETS;
            }
            return emTagID;
        }

        /// <summary>
        /// Picks the white level tag that funcCompressionLossLess passes to the decoder.
        /// </summary>
        private EmTagID getTagIDWhiteLebel(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;
            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_WHITELEVEL;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_WHITELEVEL;
            }
            return emTagID;
        }

        /// <summary>
        /// Only the first value of this tag is used, in getStripParam.
        /// </summary>
        private EmTagID getTagIDStripOffsets(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;
            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_STRIPOFFSETS;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_STRIPOFFSET;
            }
            return emTagID;
        }
        /// <summary>
        /// Only the first value of this tag is used, in getStripParam.
        /// </summary>
        private EmTagID getTagIDStripByteCounts(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;
            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_STRIPBYTECOUNTS;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_STRIPBYTECOUNTS;
            }
            return emTagID;
        }

        /// <summary>
        /// When this tag is absent, getStripParam substitutes uint.MaxValue.
        /// </summary>
        private EmTagID getTagIDRawsPerStrip(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID;
            if (!isDNGStill(imageFileInfo))
            {
                emTagID = EmTagID.TAG_ROWSPERSTRIP;
            }
            else
            {
                emTagID = EmTagID.TAG_SUB0_RAWSPERSTRIP;
            }
            return emTagID;
        }
        #endregion
    }
}
