/*
 * Reads the raw sensor data of a DNG file into the unmanaged buffer surfHuffman, then has a native
 * Huffman decoder expand it into rawImageInfo.rawImage. readDngRawImage reads the size,
 * compression and bits-per-sample tags and picks one of two paths. The lossless path copies tiles,
 * or a single strip if the tile tags are absent, and ends in decoder 51. The other path copies one
 * strip and ends in decoder 50. Both paths record the compressed byte count in
 * rawImageInfo.rowSize before decoding, and decoder 51 reads it as its source length. Most tag
 * lookups go through getTagID* helpers, which choose the SUB0 tag set when isDNGStill holds and
 * the main set otherwise.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.Runtime.InteropServices;
using System.Linq;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no instance state, so each call works only on the ImageFileInfo, RawImageInfo and
    /// buffer it is given; the public getTagID* methods let callers ask for the tag that matches
    /// the file's compression and kind.
    /// </summary>
    public class FileIODngProcess6RawImage
    {
        /// <summary>
        /// Used with bits per sample to turn a strip's byte count into a sample count.
        /// </summary>
        private const int BITS_LENGTH_IN_BYTE = 8;
        /// <summary>
        /// Each decoded sample takes two bytes in the destination, so the decoded size is samples
        /// times this value.
        /// </summary>
        private const int DST_BUF_BYTE_SIZE = 2;

        /// <summary>
        /// read DNG raw image
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">DortanexHuffman.dll process handle</param>
        /// <param name="imageFileInfo">cImageFileInfo member parameter of FileIODngDortanex</param>
        /// <param name="rawImageInfo">s_RawImageInfo structure of PhotoProMain.h (new defined structure that use only FileIODngDortanex class)</param>
        /// <param name="surfHuffman">use at the time of opligue huffman, argument of plguin-manager-layer</param>
        /// <returns>EmReturn</returns>
        public EmReturn readDngRawImage(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman)
        {
            EmReturn emRet = EmReturn.OK;
            UInt32 uiWidth = 0;
            UInt32 uiHeight = 0;
            UInt16 tempDNGRawCompression = 0;
            UInt16 bitsPerSample = 0;

            try
            {
                imageFileInfo.getTagValue(this.getTagIDImageWidthTotalPixels(imageFileInfo) , ref uiWidth);
                imageFileInfo.getTagValue(this.getTagIDImageHeightTotalPixels(imageFileInfo), ref uiHeight);
                imageFileInfo.getTagValue(this.getTagIDRawCompression(imageFileInfo), ref tempDNGRawCompression);

                // Any compression value other than LossLess, including one the enum does not name,
                // is sent to the uncompressed strip path below.
                enDNGRawCompression emDNGRawCompression = (enDNGRawCompression)tempDNGRawCompression;
                imageFileInfo.getTagValue(this.getTagIDBitPerSample(imageFileInfo), ref bitsPerSample);

                // The dimensions are stored first, because both decoders read imageColumns and
                // imageRows from rawImageInfo rather than from the locals.
                rawImageInfo.imageColumns = uiWidth;
                rawImageInfo.imageRows = uiHeight;

                if (emDNGRawCompression == enDNGRawCompression.LossLess)
                {
                    emRet = funcCompressionLossLess(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, emDNGRawCompression, bitsPerSample);
                }
                else
                {
                    emRet = funcNonComplession(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, bitsPerSample);
                }

                // After decoding, rowSize is replaced by four bytes per pixel in UInt32
                // arithmetic; for example, 6000 × 4000 gives 96,000,000. During decoding it held
                // the compressed byte count.
                rawImageInfo.rowSize = (uiWidth * uiHeight * 4);
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message);
                // Zeroing rowSize before rethrowing means a caller that catches the exception sees
                // no data size from the failed read.
                rawImageInfo.rowSize = 0;//when exception throwed, this function mast return paramter is 0.
                throw e;
            }
            return emRet;
        }

        /// <summary>
        /// read LossLess DNG raw image
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">DortanexHuffman.dll process handle</param>
        /// <param name="imageFileInfo">cImageFileInfo member parameter of FileIODngProcess6</param>
        /// <param name="rawImageInfo">s_RawImageInfo structure of PhotoProMain.h (new defined structure that use only FileIODngProcess6 class)</param>
        /// <param name="surfHuffman">use at the time of opligue huffman, argument of plguin-manager-layer</param>
        /// <param name="bitPerSample">TAG_BITSPERSAMPLE(0x0102)</param>
        /// <returns>EmReturn</returns>
        private EmReturn funcCompressionLossLess(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, enDNGRawCompression eDNGRawCompression, UInt16 bitPerSample)
        {
            EmReturn emRet = EmReturn.OK;
            UInt32 uiSize = 0;
            byte[] buf = null;
            UInt16 tileWidth = 0;
            UInt16 tileLength = 0;
            IfdEntry tileByteCountEntry = null;
            IfdEntry tileOffsetsEntry = null;
            IntPtr uiTileOffsets = IntPtr.Zero;
            IntPtr uiTileByteCounts = IntPtr.Zero;

            UInt16 usTileCounts = 0;
            UInt32 uiStripOffset = 0;
            UInt32 uiRowsPerStrip = 0;
            UInt32 uiStripByteCount = 0;
            try
            {
                UInt16 usWhiteLevel = 0;
                // The white level is read here but used only as an argument to decoder 51 at the
                // end of this method.
                imageFileInfo.getTagValue(this.getTagIDWhiteLebel(imageFileInfo), ref usWhiteLevel);//TAG_WHITELEVEL(0xC61D)    

                // The tag is read into four elements, but only element 0 goes to the decoder, as
                // the major process version.
                UInt16[] usProcessVersion = new UInt16[4];//TAG_PROCESS_VERSION(0xC65B)
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref usProcessVersion);

                //read tile
                emRet = this.getTileParam(imageFileInfo, ref tileWidth, ref tileLength, ref tileByteCountEntry, ref tileOffsetsEntry);
                // Tiles are used only when getTileParam finds the byte counts, width, length and
                // offsets; if any is missing, the else branch reads one strip instead, and the
                // tile arguments to decoder 51 stay zero.
                if (emRet == EmReturn.OK)
                {
                    // Builds an unmanaged array of 32-bit offsets for the native decoder.
                    // Marshal.Copy takes int[], so each value goes through an unchecked cast to
                    // int, which keeps the same 32 bits.
                    List<UInt32> listTileOffsetsTmpData = tileOffsetsEntry.Value.ConvertAll<UInt32>(x => (UInt32)x);
                    uiTileOffsets = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * tileOffsetsEntry.count);
                    Marshal.Copy(listTileOffsetsTmpData.ConvertAll<int>(x => (int)x).ToArray(), 0, uiTileOffsets, tileOffsetsEntry.count);
                    listTileOffsetsTmpData.Clear();
                    listTileOffsetsTmpData = null;

                    // Looked up again with the same tag ID that getTileParam used, so it refers to
                    // the same byte counts as tileByteCountEntry; it is copied to a second
                    // unmanaged array the same way as the offsets.
                    IfdEntry tileByteCountsEntry = imageFileInfo.fineIfdEntry(this.getTagIDTileByteCounts(imageFileInfo));
                
                    List<UInt32> listTileByteCountsTmpData = tileByteCountsEntry.Value.ConvertAll<UInt32>(x => (UInt32)x);
                    uiTileByteCounts = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)) * tileByteCountsEntry.count);
                    Marshal.Copy(listTileByteCountsTmpData.ConvertAll<int>(x => (int)x).ToArray(), 0, uiTileByteCounts, tileByteCountsEntry.count);
                    listTileByteCountsTmpData.Clear();
                    listTileByteCountsTmpData = null;


                    // The tile count comes from the offsets entry, narrowed to UInt16. Every
                    // per-tile array below is indexed by it, so the byte-count entry must have at
                    // least this many values.
                    usTileCounts = (UInt16)tileOffsetsEntry.count;
                    

                    Int32 iCurrentIndex = 0;
                    
                    UInt32[] uiTileByteCount = new UInt32[usTileCounts];
                    UInt32 uiMaxTileByteCount = 0;
                    bool bLossLessCompress = true;
                    bool[] bLossLessCompressTmp = new bool[usTileCounts];
                    // Works out how many bytes to copy for each tile. If a tile ends exactly where
                    // the next one starts, its tagged byte count is used; otherwise the gap up to
                    // the next tile's offset is used. Example: offsets 1000, 1500, 2200 and counts
                    // 500, 600, 300 give tile 0 500 bytes (1000 + 500 = 1500), tile 1 700 bytes
                    // (1500 + 600 ≠ 2200), tile 2 300 bytes. The total is 1500 and the largest is
                    // 700.
                    for (int i = 0; i < usTileCounts; i++)
                    {
                        if (i < usTileCounts - 1)
                        {
                            
                            bLossLessCompressTmp[i] =
                                ((UInt32)tileOffsetsEntry.Value[i] + (UInt32)tileByteCountEntry.Value[i] == (UInt32)tileOffsetsEntry.Value[i + 1]);
                            bLossLessCompress = (bLossLessCompress & bLossLessCompressTmp[i]);
                            uiTileByteCount[i] = (UInt32)(bLossLessCompressTmp[i] ? 
                                (UInt32)tileByteCountEntry.Value[i] : ((UInt32)tileOffsetsEntry.Value[i + 1] - (UInt32)tileOffsetsEntry.Value[i]));
                        }
                        else
                        {
                            //last tile
                            bLossLessCompressTmp[i] = true;
                            uiTileByteCount[i] = (UInt32)tileByteCountEntry.Value[i];
                        }

                        // The sum becomes rowSize, the source length given to decoder 51. The
                        // buffer at surfHuffman must hold at least this many bytes, because the
                        // tiles are packed into it one after another.
                        uiSize += uiTileByteCount[i];
                        uiMaxTileByteCount = (uiTileByteCount[i] > uiMaxTileByteCount ? uiTileByteCount[i] : uiMaxTileByteCount);
                    }

                    rawImageInfo.rowSize = uiSize;

                    // One buffer sized to the largest tile is reused for every read. readBytes is
                    // given the length of each tile, so smaller tiles use only the front of it.
                    buf = new byte[uiMaxTileByteCount];
                    FileIOReadWrite fileRead = new FileIOReadWrite();
                    try
                    {
                        emRet = fileRead.openRead(imageFileInfo.FileName);
                        if (emRet != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("readRawData openRead() error");
                            return emRet;
                        }
                    }
                    catch (Exception e)
                    {
                        // If opening throws, the reader is closed before the exception is
                        // rethrown.
                        this.fileClose(fileRead);
                        DortanexPhotoProUtility.Log("Exception occurred when openRead(), msg:" + e.Message);
                        throw;
                    }

                    for (int i = 0; i < usTileCounts; i++)
                    {
                        try
                        {
                            // Every tile before the last is read up to the next tile's offset, so
                            // the file position is already at tile i's start after tile i-1. A
                            // seek is done only for the first tile and for tiles whose end does
                            // not meet the next offset.
                            if (!bLossLessCompressTmp[i] || i == 0)
                            {
                                emRet = fileRead.seek((long)(UInt32)tileOffsetsEntry.Value[i]);
                                if (emRet != EmReturn.OK)
                                {
                                    DortanexPhotoProUtility.Log("readRawData seek() error");
                                    return emRet;
                                }
                            }
                            // Reads exactly this tile's computed length into the front of buf.
                            emRet = fileRead.readBytes(ref buf, (int)(uiTileByteCount[i]));
                            if (emRet != EmReturn.OK)
                            {
                                DortanexPhotoProUtility.Log("readRawData readBytes() error");
                                return emRet;
                            }
                        }
                        catch (Exception e)
                        {
                            this.fileClose(fileRead);
                            DortanexPhotoProUtility.Log("Exception occurred when seek() or readBytes(), msg:" + e.Message);
                            throw;

                        }

                        // Appends the tile at the running offset in surfHuffman, so the tiles sit
                        // back to back with no padding in the order the offsets list them.
                        Marshal.Copy(buf, 0, surfHuffman + iCurrentIndex, (int)uiTileByteCount[i]);
                        iCurrentIndex += (int)(uiTileByteCount[i]);
                    }
                    this.fileClose(fileRead);
                }
                else
                {
                    // Strip fallback: getStripImage copies the strip into surfHuffman, sets
                    // rowSize, and fills the strip offset, rows-per-strip and byte count that
                    // decoder 51 receives in place of tile data.
                    emRet = this.getStripImage(imageFileInfo, rawImageInfo, surfHuffman, bitPerSample, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCount, ref buf);
                    if (emRet != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("getStripImage() error");
                        return emRet;
                    }
                }

                // Both branches meet here. Decoder 51 gets either the tile arrays with zero strip
                // values or the strip values with zero tile values and null tile pointers, and it
                // tells the two apart from what it receives.
                emRet = this.CallHuffman51(hdlDortanexHuffmanDll, surfHuffman, rawImageInfo, bitPerSample,
                eDNGRawCompression, tileWidth, tileLength, uiTileOffsets, uiTileByteCounts, usTileCounts, usWhiteLevel,
                uiStripOffset, uiRowsPerStrip, uiStripByteCount, 
                usProcessVersion[0]);
            }

            finally
            {
                buf = null;
            }
            return emRet;
        }

        /// <summary>
        /// read non complession DNG raw image
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">DortanexHuffman.dll process handle</param>
        /// <param name="imageFileInfo">cImageFileInfo member parameter of FileIODngProcess6</param>
        /// <param name="rawImageInfo">s_RawImageInfo structure of PhotoProMain.h (new defined structure that use only FileIODngProcess6 class)</param>
        /// <param name="surfHuffman">use at the time of opligue huffman, argument of plguin-manager-layer</param>
        /// <param name="bitPerSample">TAG_BITSPERSAMPLE(0x0102)</param>
        /// <returns>EmReturn</returns>
        private EmReturn funcNonComplession(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, UInt16 bitPerSample)
        {
            EmReturn emRet = EmReturn.OK;
            byte[] buf = null;
            UInt32 uiStripOffset = 0;
            UInt32 uiRowsPerStrip = 0;
            UInt32 uiStripByteCount = 0;
            try
            {
                // Copies the first strip into surfHuffman and sets rowSize. The strip values it
                // returns are not passed on, because decoder 50 takes only the buffer, the
                // dimensions and the bit depth.
                emRet = this.getStripImage(imageFileInfo, rawImageInfo, surfHuffman, bitPerSample, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCount, ref buf);
                if (emRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("getStripImage() error");
                    return emRet;
                }

                // Runs only after the strip copy succeeds, since the decoder reads its input from
                // surfHuffman.
                emRet = this.CallHuffman50(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman, bitPerSample);
                if (emRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("CallHuffman50() error");
                    return emRet;
                }
            }
            finally
            {
                buf = null;
            }
            return emRet;
        }

        /// <summary>
        /// read tile parameters
        /// </summary>
        private EmReturn getTileParam(ImageFileInfo imageFileInfo, ref UInt16 usTileWidth, ref UInt16 usTileLength, ref IfdEntry tileByteCountEntry, ref IfdEntry tileOffsetsEntry)
        {
            EmReturn emRet = EmReturn.OK;
            // Checked first, so a file without tile byte counts fails before any other tile tag is
            // read.
            tileByteCountEntry = imageFileInfo.fineIfdEntry(this.getTagIDTileByteCounts(imageFileInfo));
            if (tileByteCountEntry == null)
            {
                DortanexPhotoProUtility.Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }

            UInt32 uiTileWidth = 0;
            emRet = imageFileInfo.getTagValue(this.getTagIDTileWidth(imageFileInfo), ref uiTileWidth);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() error");
                return emRet;
            }
            // Narrowed to UInt16 because decoder 51 takes 16-bit tile sizes; widths above 65535
            // would lose their high bits.
            usTileWidth = (UInt16)uiTileWidth;

            UInt32 uiTileLength = 0;
            emRet = imageFileInfo.getTagValue(this.getTagIDTileLength(imageFileInfo), ref uiTileLength);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() error");
                return emRet;
            }
            usTileLength = (UInt16)uiTileLength;

            tileOffsetsEntry = imageFileInfo.fineIfdEntry(this.getTagIDTileOffsets(imageFileInfo));
            if (tileOffsetsEntry == null)
            {
                DortanexPhotoProUtility.Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }
            return emRet;
        }

        /// <summary>
        /// read strip parameters
        /// </summary>
        private EmReturn getStripParam(ImageFileInfo imageFileInfo, ref UInt32 uiStripOffset, ref UInt32 uiRowsPerStrip, ref UInt32 uiStripByteCounts)
        {
            EmReturn emRet = EmReturn.OK;
            IfdEntry stripOffsetEntry = imageFileInfo.fineIfdEntry(this.getTagIDStripOffsets(imageFileInfo));
            if (stripOffsetEntry == null)
            {
                DortanexPhotoProUtility.Log("stripOffsetEntry() error");
                return EmReturn.UNDEINED_TAG;
            }
            uiStripOffset = (UInt32)stripOffsetEntry.Value[0];

            // no RowsPerStrip: the TIFF default 2^32-1, the whole image in one strip
            IfdEntry rawsPerStripEntry = imageFileInfo.fineIfdEntry(this.getTagIDRawsPerStrip(imageFileInfo));
            uiRowsPerStrip = (rawsPerStripEntry == null) ? UInt32.MaxValue : (UInt32)rawsPerStripEntry.Value[0];

            IfdEntry stripByteCountsEntry = imageFileInfo.fineIfdEntry(this.getTagIDStripByteCounts(imageFileInfo));
            if (stripByteCountsEntry == null)
            {
                DortanexPhotoProUtility.Log("fineIfdEntry() error");
                return EmReturn.UNDEINED_TAG;
            }
            uiStripByteCounts = (UInt32)stripByteCountsEntry.Value[0];
            return emRet;
        }

        /// <summary>
        /// read strip image
        /// </summary>
        private EmReturn getStripImage(ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, UInt32 bitPerSample
        , ref UInt32 uiStripOffset, ref UInt32 uiRowsPerStrip, ref UInt32 uiStripByteCounts, ref byte[] srcRawByteArray)
        {
            EmReturn emRet = EmReturn.OK;
            emRet = this.getStripParam(imageFileInfo, ref uiStripOffset, ref uiRowsPerStrip, ref uiStripByteCounts);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getStripParam() error");
                return emRet;
            }


            // Converts compressed bytes to a sample count. For example, 24,000,000 bytes at 12
            // bits per sample gives 192,000,000 bits ÷ 12 = 16,000,000 samples, which at two bytes
            // each is 32,000,000 bytes.
            UInt32 sampleNumber = (uiStripByteCounts * BITS_LENGTH_IN_BYTE) / bitPerSample;
            UInt32 imageLegth = sampleNumber * DST_BUF_BYTE_SIZE;
            // This is the decoded size rather than the strip's byte count; on the tile path's
            // strip fallback it is also the length that decoder 51 receives.
            rawImageInfo.rowSize = imageLegth;


            int destPosition = 0;
            // The array is sized to the strip byte count, and readRawData fills it to its full
            // length, so this size decides how much is read.
            srcRawByteArray = new byte[uiStripByteCounts];
            emRet = this.readRawData(imageFileInfo, uiStripOffset, uiStripByteCounts, ref srcRawByteArray);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("readRawData() error");
                return emRet;
            }
            // Copies the whole strip to the start of surfHuffman, which must hold at least
            // uiStripByteCounts bytes.
            Marshal.Copy(srcRawByteArray, destPosition, surfHuffman, srcRawByteArray.Length);
            return emRet;

        }

        /// <summary>
        /// Decodes the strip in surfHuffman into rawImageInfo.rawImage with the native version-50
        /// routine. Columns and rows are narrowed to UInt16. A nonzero status becomes NG, and
        /// exceptions are logged and rethrown.
        /// </summary>
        private EmReturn CallHuffman50(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman, UInt16 bitPerPixcel)
        {
            EmReturn emRet = EmReturn.OK;

            int returnStatus = 0;

            try
            {
                returnStatus = DynamicProgramLoadHuffmanDecode50.dllExecuteHuffmanDecode50(hdlDortanexHuffmanDll, surfHuffman, rawImageInfo.rawImage
                , (UInt16)rawImageInfo.imageColumns, (UInt16)rawImageInfo.imageRows, bitPerPixcel);

                if (returnStatus != 0)
                {
                    DortanexPhotoProUtility.Log("dllExecuteHuffmanDecode50() error , returnStatus:" + returnStatus);
                    emRet = EmReturn.NG;
                    return emRet;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred from dllExecuteHuffmanDecode50() msg:" + e.Message);
                throw e;
            }
            finally
            {
                // Runs on every exit, whether the call succeeded, failed or threw.
                DortanexPhotoProUtility.garbageCollect();
            }
            return emRet;
        }

        /// <summary>
        /// Hands the copied compressed data, and either the tile or the strip layout, to the native
        /// version-51 routine. A nonzero status becomes NG, and exceptions are logged and rethrown.
        /// </summary>
        private EmReturn CallHuffman51(UnManagedDll hdlDortanexHuffmanDll, IntPtr surfHuffman, RawImageInfo rawImageInfo, 
        UInt16 bitPerPixcel, enDNGRawCompression eDNGRawCompression, UInt16 usTileWidth, UInt16 usTileLength,
        IntPtr uiTileOffsets, IntPtr uiTileByteCounts, UInt16 usTileCounts, UInt16 usWhiteLevel,
        UInt32 uiStripOffset, UInt32 uiRowsPerStrip, UInt32 uiStripByteCount, UInt16 usProcessVersionMajor)
        {
            EmReturn emRet = EmReturn.OK;
            int returnStatus = 0;

            try
            {

                // The source length is rowSize as set by the tile or strip copy. The destination
                // length is two bytes per pixel; for example, 6000 × 4000 × 2 = 48,000,000. The
                // bit depth is narrowed to a byte.
                returnStatus = DynamicProgramLoadHuffmanDecode51.dllExecuteHuffmanDecode51(hdlDortanexHuffmanDll, surfHuffman,
                 rawImageInfo.rawImage, rawImageInfo.rowSize, (rawImageInfo.imageColumns * rawImageInfo.imageRows * 2), (UInt16)rawImageInfo.imageColumns, (UInt16)rawImageInfo.imageRows, (byte)bitPerPixcel, (UInt16)eDNGRawCompression,
                 uiStripOffset, uiRowsPerStrip, uiStripByteCount,
                 usTileWidth , usTileLength , uiTileOffsets , uiTileByteCounts , usTileCounts  , usWhiteLevel, usProcessVersionMajor);

                if (returnStatus != 0)
                {
                    DortanexPhotoProUtility.Log("dllExecuteHuffmanDecode51() error , returnStatus:" + returnStatus);
                    emRet = EmReturn.NG;
                    return emRet;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred from dllExecuteHuffmanDecode51() msg:" + e.Message);
                throw e;
            }
            finally
            {
                // Runs after the native call on every exit, as in CallHuffman50.
                DortanexPhotoProUtility.garbageCollect();
            }
            return emRet;
        }

       /// <summary>
        /// read raw image
        /// </summary>
        private EmReturn readRawData(ImageFileInfo imageFileInfo, UInt32 rawStripOffset, UInt32 rawBytesCount, ref byte[] readBuff)
        {
            EmReturn emRet = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            try
            {
                emRet = fileRead.openRead(imageFileInfo.FileName);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
                emRet = fileRead.seek((long)rawStripOffset);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
                emRet = fileRead.readBytes(ref readBuff);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred when readRawData(), msg:" + e.Message);
                throw;
            }
            finally
            {
                // Closing in finally releases the file on success, on a failed step and on an
                // exception alike.
                if (fileRead != null)
                {
                    fileRead.close();
                    fileRead = null;
                }
            }

            return emRet;
        }

        /// <summary>
        /// Closes the reader if one was given. Setting the parameter to null affects only this
        /// method's copy, not the caller's variable.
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
        /// 圧縮方式に応じて、タイルオフセットまたはストリップオフセットのタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawOffsetsByComp(ImageFileInfo imageFileInfo)
        {
            // Defaults to the strip offsets tag and switches to tile offsets only for LossLess,
            // matching the path readDngRawImage takes.
            EmTagID emTagID = this.getTagIDStripOffsets(imageFileInfo);
            enDNGRawCompression tempRawCompression = getDNGRawCompression(imageFileInfo);
            if (tempRawCompression == enDNGRawCompression.LossLess)
            {
                emTagID = this.getTagIDTileOffsets(imageFileInfo);
            }

            return emTagID;
        }


        /// <summary>
        /// 圧縮方式に応じて、タイルバイト数またはストリップバイト数のタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawByteCountsByComp(ImageFileInfo imageFileInfo)
        {
            // Same choice as getTagIDRawOffsetsByComp: tile byte counts for LossLess, strip byte
            // counts for every other value.
            EmTagID emTagID = EmTagID.NON;
            enDNGRawCompression tempRawCompression = getDNGRawCompression(imageFileInfo);
            if (tempRawCompression == enDNGRawCompression.LossLess)
            {
                emTagID = this.getTagIDTileByteCounts(imageFileInfo);
            }
            else
            {
                emTagID = this.getTagIDStripByteCounts(imageFileInfo);
            }
            return emTagID;
        }

        /// <summary>
        /// ファイル種別に応じた画像幅のタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID = this.getTagIDImageWidthTotalPixels(imageFileInfo);
            return emTagID;
        }

        /// <summary>
        /// ファイル種別に応じた画像高さのタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID = this.getTagIDImageHeightTotalPixels(imageFileInfo);
            return emTagID;
        }

        /// <summary>
        /// ファイル種別に応じたデフォルトクロップサイズのタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawImageValidPixels(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID = this.getTagIDImageValidPixels(imageFileInfo);
            return emTagID;
        }

        /// <summary>
        /// ファイル種別に応じたビット数/サンプルのタグIDを返す。
        /// </summary>
        public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
        {
            EmTagID emTagID = this.getTagIDBitPerSample(imageFileInfo);
            return emTagID;
        }

        /// <summary>
        /// Still images keep their raw data in the SUB0 tag set, so their compression is read from
        /// there.
        /// </summary>
        public EmTagID getTagIDRawCompression(ImageFileInfo imageFileInfo)
        {
            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_COMPRESSION;
            }
            return EmTagID.TAG_COMPRESSION;
        }

        public bool isDNGStill(ImageFileInfo imageFileInfo)
        {
            // True for the still file type, and for the frame type only when its mode string is
            // exactly "DNG-S".
            return imageFileInfo.FileType == EmFileType.DNG_Process6_Still ||　(imageFileInfo.FileType == EmFileType.DNG_Process6_Frame && imageFileInfo.FileMode == "DNG-S");
        }

        private enDNGRawCompression getDNGRawCompression(ImageFileInfo imageFileInfo)
        {
            UInt16 tempDNGRawCompression = 0;
            // Reads the compression tag chosen for this file's kind; the status of the read is not
            // checked, and the value is cast to the enum as is.
            imageFileInfo.getTagValue(this.getTagIDRawCompression(imageFileInfo), ref tempDNGRawCompression);

            enDNGRawCompression emDNGRawCompression = (enDNGRawCompression)tempDNGRawCompression;
            return emDNGRawCompression;
        }

        /// <summary>
        /// Like every getTagID helper below, this returns the SUB0 tag when isDNGStill holds and
        /// the main tag otherwise, so all lookups for one file use the same tag set.
        /// </summary>
        private EmTagID getTagIDImageWidthTotalPixels(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_IMAGEWIDTH;
            }
            return EmTagID.TAG_IMAGEWIDTH;
        }

        private EmTagID getTagIDImageHeightTotalPixels(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_IMAGEHEIGHT;
            }
            return EmTagID.TAG_IMAGEHEIGHT;
        }

        /// <summary>
        /// Returns the default crop size tag, which getTagIDRawImageValidPixels exposes as the
        /// image's valid pixel size.
        /// </summary>
        private EmTagID getTagIDImageValidPixels(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_DEFAULT_CROP_SIZE;
            }
            return EmTagID.TAG_DEFAULT_CROP_SIZE;
        }

        private EmTagID getTagIDBitPerSample(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_BITPERSAMPLE;
            }
            return EmTagID.TAG_BITSPERSAMPLE;
        }

        private EmTagID getTagIDTileByteCounts(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_TILEBYTECOUNTS;
            }
            return EmTagID.TAG_TILEBYTECOUNTS;
        }

        private EmTagID getTagIDTileWidth(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_TILEWIDTH;
            }
            return EmTagID.TAG_TILEWIDTH;
        }

        private EmTagID getTagIDTileLength(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_TILELENGTH;
            }
            return EmTagID.TAG_TILELENGTH;
        }

        private EmTagID getTagIDTileOffsets(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_TILEOFFSETS;
            }
            return EmTagID.TAG_TILEOFFSETS;
        }

        /// <summary>
        /// The white level found here is used only by the lossless path, which passes it to decoder
        /// 51.
        /// </summary>
        private EmTagID getTagIDWhiteLebel(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_WHITELEVEL;
            }
            return EmTagID.TAG_WHITELEVEL;
        }

        private EmTagID getTagIDStripOffsets(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_STRIPOFFSET;
            }
            return EmTagID.TAG_STRIPOFFSETS;
        }

        private EmTagID getTagIDStripByteCounts(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_STRIPBYTECOUNTS;
            }
            return EmTagID.TAG_STRIPBYTECOUNTS;
        }

        /// <summary>
        /// When no entry exists for this tag, getStripParam treats the whole image as one strip.
        /// </summary>
        private EmTagID getTagIDRawsPerStrip(ImageFileInfo imageFileInfo)
        {

            if (this.isDNGStill(imageFileInfo))
            {
                return EmTagID.TAG_SUB0_RAWSPERSTRIP;
            }
            return EmTagID.TAG_ROWSPERSTRIP;
        }
    }
}
