/*
 * Parses TIFF/Exif-style IFD blocks from an image file into IfdEntry objects stored on an
 * ImageFileInfo, and writes single 12-byte entries back. readIfd detects the byte order at the
 * TIFF header and walks the 0th and 1st IFDs. It then follows pointer tags to the Exif,
 * Interoperability, maker-note and GPS blocks and, for DNG, to the SubIFDs. readSPPIFD,
 * readDNGPrivateData and readExtraCameraProfile parse further IFD-shaped blocks. Each block is
 * read in two passes: getIFDEntry decodes the entry headers and widens a shared byte range
 * covering out-of-line values, ReadMemoryOrFile fetches that range in one read, and getValue
 * decodes each value from those cached bytes or from the file. Every reader adds a tag kind to the
 * raw tag ID so entries from different blocks stay apart, and the pointer-following readers depend
 * on entries stored by earlier reads.
 */
using Common.Utility;
using CommonManager.Def;
using Dortanex.PhotoPro.Manager.CommonManager.Def;
using Dortanex.PhotoPro.Manager.MessageManager.Def;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Keeps the byte range of out-of-line values for the IFD currently being read as instance
    /// state, so one instance should parse one block at a time. Every reader resets that range
    /// before its first pass and reads it back in its second pass. Results flow back as EmReturn,
    /// and the first non-OK result stops the current walk.
    /// </summary>
    public class FileIOIFD
    {
        /// <summary>
        /// 次IFDデータ領域へのオフセット
        /// </summary>

        public long m_lNextDataPos = 0;


        /// <summary>
        /// Absolute file position where the merged range of out-of-line values for the current IFD
        /// starts. Zero together with m_ValOffsetEnd means no range yet. UpdateOffsetStartEnd seeds
        /// the range from the first out-of-line entry, and ReadMemoryOrFile uses this start to
        /// index into the cached buffer.
        /// </summary>
        internal long m_ValOffsetStart    = 0;
        /// <summary>
        /// Exclusive end of that range. The bulk buffer length is m_ValOffsetEnd minus
        /// m_ValOffsetStart, clamped to zero by the readers.
        /// </summary>
        internal long m_ValOffsetEnd      = 0;

        /// <summary>
        /// Largest gap in bytes that UpdateOffsetStartEnd bridges when joining a new value range to
        /// the current one. With 16, a value starting 16 bytes past the current end is still
        /// merged, and the gap bytes are simply read along with it.
        /// </summary>
        private long Thr_Align           = 16;



        /// <summary>
        /// IfdEntry読み込み
        /// </summary>
        /// <param name="fileRead">イメージビューア用OPENCLASS</param>
        /// <param name="fileInfo">イメージデータ格納クラス</param>
        /// <param name="byteOrderOffset">TIFFヘッダ開始位置</param>
        /// <returns></returns>
        public EmReturn readIfd(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            // byteOrderOffset is the absolute file position of the TIFF header. Every IFD offset
            // read below is relative to it and becomes a file position by adding it back.
            EmReturn emReturn = EmReturn.OK;
            byte[] tiffHeader = new byte[2];
            // Reads the two byte-order bytes. The reader's position after this read is where the
            // following sequential readValue calls continue.
            emReturn = fileRead.readBytes(byteOrderOffset, ref tiffHeader);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // The TIFF "MM" mark (0x4D 0x4D) selects big-endian. Any other pair, including "II",
            // falls to little-endian without further checks.
            if (tiffHeader[0] == 0x4D && tiffHeader[1] == 0x4D)
            {
                fileRead.byteOrder = EmByteOrder.BIG_ENDIAN;
            }
            else
            {
                fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;
            }
            // The detected order is saved on fileInfo because read1stIFD, readSubIFD and
            // readSPPIFD restore fileRead.byteOrder from exifByteOrder before reading. Other
            // readers can force little-endian on the same fileRead in the meantime.
            fileInfo.byteOrderOffset = byteOrderOffset;
            fileInfo.exifByteOrder = fileRead.byteOrder;
            ushort ifdIndicateNum = 0;
            // Reads the 16-bit field that follows the byte-order mark. Its value is not inspected;
            // the read only moves the position on to the 32-bit offset of the 0th IFD.
            emReturn = fileRead.readValue(ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            uint ifdOffset = new uint();
            emReturn = fileRead.readValue(ref ifdOffset);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // Converts the header-relative offset to a file position. Example: for a header at
            // byte 12 and a stored offset of 8, the 0th IFD's entry count is read at byte 20.
            ifdOffset = ifdOffset + byteOrderOffset;
            // Tag kind 0 leaves 0th-IFD tag IDs unchanged. On return, ifdOffset holds the
            // header-relative next-IFD link read after the entries, not a file position.
            emReturn = read0thIFD(fileRead, fileInfo, byteOrderOffset, 0x00000, ref ifdOffset, bSkip, bNotOverWriteRAW);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // A zero link ends the chain, so no 1st IFD is read. read1stIFD adds byteOrderOffset
            // itself because the link is still relative to the header.
            if (ifdOffset != 0)
            {
                emReturn = read1stIFD(fileRead, fileInfo, byteOrderOffset, ifdOffset, 0x10000, bSkip, bNotOverWriteRAW);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }
            }
            // The pointer-following readers search fileInfo.IfdInfo for their pointer tag, so they
            // must run after the 0th IFD has been stored. Each returns OK without reading anything
            // when its pointer entry is absent.
            emReturn = readExifIFD(fileRead, fileInfo, byteOrderOffset, 0x20000, bSkip, bNotOverWriteRAW);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            emReturn = readInteroperabilityIFD(fileRead, fileInfo, byteOrderOffset, 0x40000, bSkip, bNotOverWriteRAW);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // The maker note is parsed only when FileIOUtility.checkMaker accepts the file. DNG
            // types that fail that check stop here with NOT_SUPPORT, so their GPS and SubIFD
            // blocks are not read.
            if (FileIOUtility.checkMaker(fileInfo))
            {
                emReturn = readMakerNote(fileRead, fileInfo, byteOrderOffset, 0x80000, bSkip, bNotOverWriteRAW);
            }
            else if (fileInfo.FileType == EmFileType.DNG || fileInfo.FileType == EmFileType.DNG_Process6_Still || fileInfo.FileType == EmFileType.DNG_Process6_Frame || fileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                return EmReturn.NOT_SUPPORT;
            }
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            // GPS is read after the maker-note branch. emReturn can only be OK here, because every
            // earlier failure has already returned.
            emReturn = readGPSIFD(fileRead, fileInfo, byteOrderOffset, 0x70000, bSkip, bNotOverWriteRAW);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            // Only the plain DNG type follows SubIFD offsets. The Process6 DNG types skip this
            // block even when checkMaker let them through to this point.
            if (fileInfo.FileType == EmFileType.DNG)
            {
                long[] subIfdOffset = new long[0];
                // The SubIFD entry holds one or more header-relative offsets. A missing tag, a
                // failed lookup or a null array skips the SubIFDs and returns the OK left by the
                // GPS read.
                EmReturn emReturn1 = fileInfo.getTagValue(EmTagID.TAG_SUBIFD1, ref subIfdOffset);
                if (emReturn1 == EmReturn.OK && subIfdOffset != null)
                {
                    if (subIfdOffset.Length > 0)
                    {
                        // The first three SubIFDs get tag kinds 0x50000, 0x30000 and 0x60000, in
                        // that order. Any further offsets in the array are not read.
                        emReturn = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIfdOffset[0], 0x50000, bSkip, bNotOverWriteRAW);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                    }
                    if (subIfdOffset.Length > 1)
                    {
                        emReturn = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIfdOffset[1], 0x30000, bSkip, bNotOverWriteRAW);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                    }
                    if (subIfdOffset.Length > 2)
                    {
                        // The third SubIFD's status becomes the method result directly.
                        emReturn = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIfdOffset[2], 0x60000, bSkip, bNotOverWriteRAW);
                    }
                }
            }
            return emReturn;
        }

        /// <summary>
        /// 最初のIFD読み込み
        /// </summary>
        /// <param name="fileRead">イメージビューア用FILEOPEN</param>
        /// <param name="fileInfo">情報格納クラス</param>
        /// <param name="byteOrderOffset">TIFFヘッダ開始位置</param>
        /// <param name="tagKind"></param>
        /// <param name="ifdOffset">IFDオフセット</param>
        /// <returns></returns>
        private EmReturn read0thIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, ref uint ifdOffset, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Generic single-IFD reader called by readIfd, readExifIFD, readInteroperabilityIFD,
            // readMakerNote, readGPSIFD and readExtraCameraProfile. Unlike the other readers, it
            // takes ifdOffset as an absolute file position and writes the header-relative next-IFD
            // link back through the same ref parameter. It stores entries through
            // fileInfo.IfdInfo.addEntry.
            EmReturn emReturn = EmReturn.OK;

            ushort ifdIndicateNum = 0;
            // Reads the 16-bit entry count at the absolute position, which leaves the reader on
            // the first 12-byte entry.
            emReturn = fileRead.readValue(ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            // Header-relative position of the first entry. getIFDEntry combines it with each
            // entry's index to locate the entry's value field. Example: with the count at file
            // byte 20 and the header at 12, the entries start at byte 22 and entryBlockOffset is
            // 10.
            uint entryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            // All entries are read in one call. A count of 0 gives an empty buffer, and both
            // passes below then do nothing.
            byte[] buf = new byte[ifdIndicateNum * 12];
            emReturn = fileRead.readBytes(ref buf);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            //====== 次IFDへのオフセット ======
            emReturn = fileRead.readValue(ref ifdOffset);

            // At this point ifdOffset holds the header-relative link read just above, which
            // callers use to find the next IFD. fileIOReadMemory stays null in this method, so
            // ReadMemoryOrFile reads from the cache or from fileRead.
            FileIOReadMemory fileIOReadMemory = null;

            try
            {
                // One IfdEntry per slot is created up front, so the second pass revisits the
                // objects the first pass filled in, matched by the same ifdCount index.
                IfdEntry[] ifdEntry = new IfdEntry[ifdIndicateNum];
                for (int i = 0; i < ifdIndicateNum; i++)
                {
                    ifdEntry[i] = new IfdEntry();
                }

                // Clears the shared range left by a previous IFD. getIFDEntry relies on zero/zero
                // meaning that no range exists yet.
                m_ValOffsetStart = 0;
                m_ValOffsetEnd = 0;

                // 対象フィールド取得
                uint ifdCount = 0;
                // First pass: decodes the tag, type and count of each entry and widens the shared
                // range for values stored outside the entry. A failure, including an unknown field
                // type, abandons the whole IFD before any entry is stored.
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    emReturn = getIFDEntry(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, bSkip, bNotOverWriteRAW);

                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    ifdCount++;
                }

                // Bulk read of the merged range. Math.Max guards against a negative length, and
                // when no out-of-line value was seen the buffer is empty. Values that fell outside
                // the merged range are fetched one by one in the second pass.
                byte[] BufOffsetValue = new byte[Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
                emReturn = ReadMemoryOrFile(BufOffsetValue, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                // 対象フィールド取得
                ifdCount = 0;
                // Second pass: decodes each value, taking bytes from BufOffsetValue when they lie
                // inside it, and stores the entry. Entries rejected by DecideSkipByIDList are not
                // stored at all, while entries that DecideSkip accepts are stored with an empty
                // value list.
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    if (DecideSkipByIDList(ifdEntry[ifdCount], bSkip, bNotOverWriteRAW))
                    {
                        ifdCount++;
                        continue;
                    }
                    // getValue receives the same entry buffer and index as the first pass, because
                    // inline values are copied out of buf again.
                    emReturn = getValue(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, BufOffsetValue, bSkip, bNotOverWriteRAW);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }

                    // Stores through IfdInfo.addEntry. read1stIFD, readSubIFD and readSPPIFD store
                    // through fileInfo.addIfdEntry instead.
                    fileInfo.IfdInfo.addEntry(ifdEntry[ifdCount]);
                    ifdCount++;
                }
            }
            finally
            {
                // Disposes the memory reader on every exit path, including the early returns
                // inside the try.
                if (fileIOReadMemory != null)
                {
                    fileIOReadMemory.Dispose();
                    fileIOReadMemory = null;
                }
            }
            return emReturn;
        }

        /*---------------------------
        JPEG_JFIFの場合exif解析
        ---------------------------*/
        public EmReturn read1stIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint ifdOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Reads one header-relative IFD, such as the 1st IFD after the 0th IFD or the IFD
            // linked after the Exif IFD. Unlike read0thIFD, it does not return the next-IFD link,
            // so a chain is not followed past this block.
            EmReturn emReturn = EmReturn.OK;
            // Restores the byte order detected in readIfd. readDNGPrivateData and
            // readExtraCameraProfile set little-endian on the same kind of reader.
            fileRead.byteOrder = fileInfo.exifByteOrder;
            ushort ifdIndicateNum = 0;
            // The offset is relative to the TIFF header, so byteOrderOffset is added before the
            // count is read.
            emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // Same header-relative first-entry position as in read0thIFD.
            uint entryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            byte[] buf = new byte[ifdIndicateNum * 12];
            emReturn = fileRead.readBytes(ref buf);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // Stays null here as well, so value reads go to the cache or to fileRead.
            FileIOReadMemory fileIOReadMemory = null;

            try
            {
                IfdEntry[] ifdEntry = new IfdEntry[ifdIndicateNum];
                for (int i = 0; i < ifdIndicateNum; i++)
                {
                    ifdEntry[i] = new IfdEntry();
                }

                m_ValOffsetStart = 0;
                m_ValOffsetEnd = 0;

                // 対象フィールド取得
                uint ifdCount = 0;
                // Same two-pass scheme as read0thIFD: first the headers and the merged range, then
                // one bulk read, then the values.
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    emReturn = getIFDEntry(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, bSkip, bNotOverWriteRAW);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    ifdCount++;
                }
                // An empty buffer results when every value fits inline.
                byte[] BufOffsetValue = new byte[Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
                emReturn = ReadMemoryOrFile(BufOffsetValue, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                // 対象フィールド取得
                ifdCount = 0;
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    if (DecideSkipByIDList(ifdEntry[ifdCount], bSkip, bNotOverWriteRAW))
                    {
                        ifdCount++;
                        continue;
                    }
                    emReturn = getValue(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, BufOffsetValue, bSkip, bNotOverWriteRAW);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    // Entries keep the kind passed by the caller. The 1st IFD uses 0x10000, while
                    // an IFD linked after the Exif IFD keeps the Exif kind 0x20000.
                    fileInfo.addIfdEntry(ifdEntry[ifdCount]);
                    ifdCount++;
                }
            }
            finally
            {
                if (fileIOReadMemory != null)
                {
                    fileIOReadMemory.Dispose();
                    fileIOReadMemory = null;
                }
            }
            return emReturn;
        }

        /*---------------------------
        /DNGの場合のIFD解析
        ---------------------------*/
        public EmReturn readSubIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, long ifdOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Reads one DNG SubIFD at a header-relative offset passed as long, which is added to
            // byteOrderOffset for the count read. Otherwise it follows read1stIFD step for step,
            // including not following the next-IFD link.
            EmReturn emReturn = EmReturn.OK;
            fileRead.byteOrder = fileInfo.exifByteOrder;
            ushort ifdIndicateNum = 0;
            emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // Header-relative first-entry position, computed the same way as in the other readers.
            uint entryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            byte[] buf = new byte[ifdIndicateNum * 12];
            emReturn = fileRead.readBytes(ref buf);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            FileIOReadMemory fileIOReadMemory = null;

            try
            {
                IfdEntry[] ifdEntry = new IfdEntry[ifdIndicateNum];
                for (int i = 0; i < ifdIndicateNum; i++)
                {
                    ifdEntry[i] = new IfdEntry();
                }

                m_ValOffsetStart = 0;
                m_ValOffsetEnd = 0;

                // 対象フィールド取得
                uint ifdCount = 0;
                // First pass over the SubIFD entries. With bSkip set, DecideSkip keeps the data of
                // tags 0x500A4 and 0x500A5 under kind 0x50000 out of the merged range.
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    emReturn = getIFDEntry(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, bSkip, bNotOverWriteRAW);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    ifdCount++;
                }
                // One bulk read for the SubIFD's merged value range.
                byte[] BufOffsetValue = new byte[Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
                emReturn = ReadMemoryOrFile(BufOffsetValue, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                // 対象フィールド取得
                ifdCount = 0;
                // Second pass with the same skip rules as read0thIFD.
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    if (DecideSkipByIDList(ifdEntry[ifdCount], bSkip, bNotOverWriteRAW))
                    {
                        ifdCount++;
                        continue;
                    }
                    emReturn = getValue(fileRead, byteOrderOffset, entryBlockOffset, tagKind, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, BufOffsetValue, bSkip, bNotOverWriteRAW);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    fileInfo.addIfdEntry(ifdEntry[ifdCount]);
                    ifdCount++;
                }
            }
            finally
            {
                if (fileIOReadMemory != null)
                {
                    fileIOReadMemory.Dispose();
                    fileIOReadMemory = null;
                }
            }
            return emReturn;
        }


        /*---------------------------
        exifIFDの解析
        ---------------------------*/
        private EmReturn readExifIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Follows the Exif pointer from entries already stored, reads the Exif IFD with
            // read0thIFD, and then reads one linked IFD after it with the same tag kind.
            EmReturn emReturn = EmReturn.OK;
            IfdEntry ifdEntry;
            ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXIF_IFD_POINTER);
            if (ifdEntry == null)
            {
                return emReturn;
            }
            // The pointer's first decoded value is a header-relative offset. The cast unboxes it,
            // which holds when the pointer was decoded as a single LONG stored as uint.
            uint ifdOffset = (uint)ifdEntry.Value[0];
            ushort ifdIndicateNum = 0;
            // This count read returns early when the position can't be read. read0thIFD reads the
            // count again itself.
            emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // read0thIFD takes an absolute position, so the header offset is added here.
            uint nextIfdOffset = ifdOffset + byteOrderOffset;
            emReturn = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref nextIfdOffset, bSkip, bNotOverWriteRAW);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // nextIfdOffset now holds the header-relative link after the Exif IFD; zero means
            // there is no linked IFD.
            ifdOffset = nextIfdOffset;
            if (ifdOffset != 0)
            {
                emReturn = read1stIFD(fileRead, fileInfo, byteOrderOffset, ifdOffset, tagKind, bSkip, bNotOverWriteRAW);
                return emReturn;
            }
            return emReturn;
        }

        /*---------------------------
        interoperabilityIFDの解析
        ---------------------------*/
        private EmReturn readInteroperabilityIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Same lookup-and-read as readExifIFD, but for the Interoperability pointer. The link
            // after that IFD is not followed.
            EmReturn emReturn = EmReturn.OK;
            IfdEntry ifdEntry;
            ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_INTEROPERABILITY_IFD_POINTER);
            if (ifdEntry == null)
            {
                return emReturn;
            }
            // Header-relative offset taken from the pointer entry's first value, unboxed as uint.
            uint ifdOffset = (uint)ifdEntry.Value[0];
            ushort ifdIndicateNum = 0;
            emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            uint nextIfdOffset = ifdOffset + byteOrderOffset;
            emReturn = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref nextIfdOffset, bSkip, bNotOverWriteRAW);
            return emReturn;
        }

        /*---------------------------
        MakerNoteの解析
        ---------------------------*/
        private EmReturn readMakerNote(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Parses the maker note as an IFD embedded in the MakerNote tag's data. The entry's
            // valueOffset is already an absolute file position: getIFDEntry set it from the stored
            // offset plus byteOrderOffset when the data exceeds four bytes.
            EmReturn emReturn = EmReturn.OK;
            IfdEntry ifdEntry;
            ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            if (ifdEntry == null)
            {
                return emReturn;
            }
            // Skips 10 bytes at the start of the maker-note data to reach the entry count. The
            // position stays absolute, as read0thIFD expects. Offsets inside the maker-note
            // entries are still resolved against byteOrderOffset.
            uint ifdOffset = ifdEntry.valueOffset + 10;

            ushort ifdIndicateNum = 0;
            emReturn = fileRead.readValue(ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            // ifdOffset is passed by ref, so the link read after the maker-note entries overwrites
            // it. That link is not used further.
            emReturn = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref ifdOffset, bSkip, bNotOverWriteRAW);
            return emReturn;
        }

        /*---------------------------
        GPSinfoの解析
        ---------------------------*/
        private EmReturn readGPSIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
            // Same as readInteroperabilityIFD, but with the GPS pointer and the tag kind 0x70000
            // that readIfd passes.
            EmReturn emReturn = EmReturn.OK;
            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GPS_IFD_POINTER);
            if (ifdEntry == null)
            {
                return emReturn;
            }
            uint ifdOffset = (uint)ifdEntry.Value[0];
            ushort ifdIndicateNum = 0;
            emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            uint nextIfdOffset = ifdOffset + byteOrderOffset;
            emReturn = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref nextIfdOffset, bSkip, bNotOverWriteRAW);
            return emReturn;
        }

        // 高速化対応のため、関数化
        /// <summary>
        /// エントリの1個分を取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="byteOrderOffset"></param>
        /// <param name="entryBlockOffset"></param>
        /// <param name="tagKind"></param>
        /// <param name="buf"></param>
        /// <param name="bufIdx"></param>
        /// <param name="ifdEntry"></param>
        /// <returns></returns>
        public EmReturn getIFDEntry(FileIOReadWrite fileRead, uint byteOrderOffset, uint entryBlockOffset, uint tagKind, byte[] buf, int bufIdx,
                                    IfdEntry ifdEntry, FileIOReadMemory fileIOReadMemory, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            // First-pass decoder for one 12-byte entry in buf at bufIdx: bytes 0-1 hold the tag,
            // 2-3 the field type, 4-7 the count and 8-11 the value or offset. It fills the header
            // fields of ifdEntry. For values too large for the 4-byte field, it replaces
            // valueOffset with the absolute data position and widens the shared range. It reads
            // nothing from the file itself.
            EmReturn emReturn = EmReturn.OK;
            long offsetStart = 0, offsetEnd = 0;

            byte[] tagId = new byte[2];
            byte[] fieldType = new byte[2];
            byte[] count = new byte[4];
            byte[] valueOffsetBuf = new byte[4];

            // 高速化対応のため、データをメモリ上に読み込んだデータに変更
            Buffer.BlockCopy(buf, bufIdx, tagId, 0, tagId.Length);
            Buffer.BlockCopy(buf, bufIdx + 2, fieldType, 0, fieldType.Length);
            Buffer.BlockCopy(buf, bufIdx + 4, count, 0, count.Length);
            Buffer.BlockCopy(buf, bufIdx + 8, valueOffsetBuf, 0, valueOffsetBuf.Length);
            // Each multi-byte header field goes through fileRead.swap before BitConverter reads
            // it. The value field is swapped only where it is taken as an offset.
            fileRead.swap(tagId);
            fileRead.swap(fieldType);
            fileRead.swap(count);

            // Adding tagKind keeps entries from different blocks apart. Example: raw tag 0x0001
            // read with kind 0x40000 is stored as 0x40001.
            ifdEntry.tagId = BitConverter.ToUInt16(tagId, 0) + tagKind;
            ifdEntry.fieldType = (EmFieldType)BitConverter.ToUInt16(fieldType, 0);
            // The count is read as signed, so a stored count of 2^31 or more becomes negative.
            // DecideSkip skips negative counts and counts over one million for tags other than
            // 0xC634.
            ifdEntry.count = BitConverter.ToInt32(count, 0);
            // The default valueOffset is the absolute position of the entry's own 4-byte value
            // field. Example: entryBlockOffset 10, third entry (bufIdx 24) and header at 12 give
            // 10 + 24 + 8 + 12 = 54. entryStartOffsetInFile is 46, the start of that entry.
            ifdEntry.valueOffset = entryBlockOffset + (uint)bufIdx + 8 + byteOrderOffset;
            ifdEntry.entryStartOffsetInFile = entryBlockOffset + (uint)(bufIdx + byteOrderOffset);       // P.D241-026 #15 source:5

            // Entries that DecideSkip accepts get their out-of-line offset recorded but no range
            // update, so their data is never pulled into the bulk buffer.
            if (DecideSkip(fileRead, ifdEntry, valueOffsetBuf, byteOrderOffset, bSkip, bNotOverWriteRAW) == true)
            {
                return emReturn;
            }

            // Entries on the skip lists also stay out of the range. The second pass leaves them
            // out of the stored result as well.
            if (DecideSkipByIDList(ifdEntry, bSkip, bNotOverWriteRAW))
            {
                return emReturn;
            }

            // Each case compares the value size with the 4-byte field. BYTE, ASCII, SBYTE and
            // UNDEFINED stay inline up to 4 items, SHORT and SSHORT up to 2, and LONG, SLONG and
            // FLOAT up to 1. RATIONAL and SRATIONAL always go out of line, and DFLOAT does for any
            // count above 0. getValue uses the same thresholds.
            switch (ifdEntry.fieldType)
            {
                case EmFieldType.BYTE:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(valueOffsetBuf);
                        // Stored offsets are header-relative, so adding byteOrderOffset turns them
                        // into file positions. For BYTE, the range is count bytes long.
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.ASCII:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.SHORT:
                    if (ifdEntry.count > 2)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        // The range spans count × 2 bytes. Example: three SHORTs at stored offset
                        // 100 with the header at 12 cover bytes 112 to 118.
                        offsetEnd = offsetStart + ifdEntry.count * 2;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.LONG:
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.RATIONAL:
                    // Each RATIONAL is two 32-bit parts. Example: count 2 at stored offset 40 with
                    // the header at 12 yields the range 52 to 68.
                    fileRead.swap(valueOffsetBuf);
                    ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                    offsetStart = ifdEntry.valueOffset;
                    offsetEnd = offsetStart + ifdEntry.count * 4 * 2;

                    UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    break;
                case EmFieldType.SBYTE:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.UNDEFINED:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.SSHORT:
                    if (ifdEntry.count > 2)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 2;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.SLONG:
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    fileRead.swap(valueOffsetBuf);
                    ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                    offsetStart = ifdEntry.valueOffset;
                    offsetEnd = offsetStart + ifdEntry.count * 4 * 2;

                    UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    break;
                case EmFieldType.FLOAT:
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;
                case EmFieldType.DFLOAT:
                    // A DFLOAT with count 0 adds no range and keeps valueOffset on the value
                    // field.
                    if (ifdEntry.count > 0)
                    {
                        fileRead.swap(valueOffsetBuf);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(valueOffsetBuf, 0) + byteOrderOffset;
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 8;

                        UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, offsetStart, offsetEnd);
                    }
                    break;


                // Any unlisted field type returns NG, which makes the calling reader abandon the
                // whole IFD.
                default:
                    emReturn = EmReturn.NG;
                    break;
            }
            return emReturn;
        }

        // 高速化対応
        /// <summary>
        /// Offset参照のデータを取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="byteOrderOffset"></param>
        /// <param name="entryBlockOffset"></param>
        /// <param name="tagKind"></param>
        /// <param name="buf"></param>
        /// <param name="bufIdx"></param>
        /// <param name="ifdEntry"></param>
        /// <param name="fileIOReadMemory"></param>
        /// <param name="bufOffsetValue"></param>
        /// <returns></returns>
        public EmReturn getValue(FileIOReadWrite fileRead, uint byteOrderOffset, uint entryBlockOffset, uint tagKind, byte[] buf, int bufIdx,
                                    IfdEntry ifdEntry, FileIOReadMemory fileIOReadMemory, byte[] bufOffsetValue, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            // Second-pass decoder that turns one entry's bytes into values appended to
            // ifdEntry.Value, using the header fields getIFDEntry set. Inline values are copied
            // from the entry buffer. Out-of-line values come through ReadMemoryOrFile, which
            // prefers bufOffsetValue when the range lies inside it. valueSize is set only when the
            // value was out of line.
            EmReturn emReturn = EmReturn.OK;
            long offsetStart = 0, offsetEnd = 0;

        // With a null byte array, DecideSkip changes no offset and only answers whether to skip. A
        // skipped entry keeps an empty Value list and OK is returned, so the caller still stores
        // it.
        if (DecideSkip(fileRead, ifdEntry, null, byteOrderOffset, bSkip, bNotOverWriteRAW) == true)
            {
            return emReturn;
            }

            // byteOrderOffset依存を防ぐ。
            //valueOffset=8byteを開始バイト位置とする。
            byte[] bufTemp;
            // The out-of-line branches trust valueOffset to point at the data already, so the
            // thresholds here must stay identical to those in getIFDEntry.
            switch (ifdEntry.fieldType)
            {
                case EmFieldType.BYTE:
                    if (ifdEntry.count > 4)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        byte[] valueBuf = new byte[ifdEntry.count];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < valueBuf.Length; i++)
                        {
                            // Each byte is boxed as byte, so readers of Value must unbox it with
                            // the same type.
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        // Inline bytes are the first count bytes of the value field; a count of 0
                        // adds nothing.
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                    }
                    break;
                case EmFieldType.ASCII:
                    if (ifdEntry.count > 4)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        byte[] bufChar = new byte[ifdEntry.count];
                        emReturn = ReadMemoryOrFile(bufChar, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        // Keeps the bytes exactly as stored, including the terminating zero and
                        // anything after it, apart from the decoded string.
                        ifdEntry.OriginalASCIIByteArray = new byte[bufChar.Length];//Jpegに書き込まれていた値をそのまま保存する用
                        Array.Copy(bufChar, ifdEntry.OriginalASCIIByteArray, bufChar.Length);

                        // Finds the first zero byte. The string is cut there, and without a zero
                        // all count bytes are used.
                        int i = 0;
                        for (; i < ifdEntry.count; i++)
                        {
                            if (bufChar[i] == 0)
                            {
                                break;
                            }
                        }
                        byte[] Strbuf = new byte[i];
                        Buffer.BlockCopy(bufChar, 0, Strbuf, 0, Strbuf.Length);
                        bool IsASCIICode = true;
                        // For these two kind-adjusted tag IDs, a byte of 0x80 or above anywhere
                        // before the zero leaves the string empty instead of decoding it. Other
                        // tags pass every byte to Encoding.ASCII.
                        if (0x829A == ifdEntry.tagId || 0x13B== ifdEntry.tagId)  //計算時に利用することもあるので、ASCII外の文字については値を空白に置き換える
                        {
                            for (int j = 0; j < Strbuf.Length; j++)
                            {
                                if (0x80 <= Strbuf[j])
                                {
                                    IsASCIICode = false;
                                    break;
                                }
                            }
                        }
                        string str = "";

                        if (IsASCIICode)
                        {
                            str = Encoding.ASCII.GetString(Strbuf);
                        }

                        //jpeg出力時に1Byteスロット経由で、マルチバイトコードで出力するとIFDエントリ－解析時に、トリムできないので、補正する。
                        str = str.TrimEnd();
                        // One string is stored per ASCII entry, whatever the count, and valueSize
                        // records the stored byte count.
                        ifdEntry.Value.Add(str);
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);

                        byte[] Strbuf = new byte[ifdEntry.count];
                        // Strings of up to four bytes are read again from the file at valueOffset,
                        // which getIFDEntry left on the entry's value field, rather than taken
                        // from the copied valueBuf.
                        emReturn = fileRead.readBytes(ifdEntry.valueOffset, ref Strbuf);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        ifdEntry.OriginalASCIIByteArray = new byte[Strbuf.Length];//Jpegに書き込まれていた値をそのまま保存する用
                        Array.Copy(Strbuf, ifdEntry.OriginalASCIIByteArray, Strbuf.Length);
                        int i = 0;
                        for (; i < ifdEntry.count; i++)
                        {
                            if (Strbuf[i] == 0)
                            {
                                break;
                            }
                        }
                        // binBuf holds the bytes before the first zero, or all count bytes when
                        // there is none.
                        byte[] binBuf = new byte[i];
                        Buffer.BlockCopy(Strbuf, 0, binBuf, 0, binBuf.Length);


                        bool IsASCIICode = true;
                        if (0x829A == ifdEntry.tagId || 0x13B == ifdEntry.tagId)  //計算時に利用することもあるので、ASCII外の文字については値を空白に置き換える
                        {
                            for (int j = 0; j < binBuf.Length; j++)
                            {
                                if (0x80 <= binBuf[j])
                                {
                                    IsASCIICode = false;
                                    break;
                                }
                            }
                        }

                        string str = "";

                        if (IsASCIICode)
                        {
                            str = Encoding.ASCII.GetString(binBuf);
                        }

                        //jpeg出力時に1Byteスロット経由で、マルチバイトコードで出力するとIFDエントリ－解析時に、トリムできないので、補正する。
                        str = str.TrimEnd();
                        ifdEntry.Value.Add(str);
                    }
                    break;
                case EmFieldType.SHORT:
                    if (ifdEntry.count > 2)
                    {
                        // Out-of-line SHORTs: count 3 reads 6 bytes and adds three ushort values.
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 2;

                        byte[] valueBuf = new byte[ifdEntry.count * 2];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            ushort temp = 0;
                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                // Little-endian data is converted directly, while each big-endian
                                // element is copied to a 2-byte buffer and swapped first.
                                temp = BitConverter.ToUInt16(valueBuf, i * 2);
                            }
                            else
                            {
                                bufTemp = new byte[2];
                                Buffer.BlockCopy(valueBuf, i * 2, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToUInt16(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 2;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        // Inline SHORTs occupy the first 2 or 4 bytes of the value field and are
                        // swapped one by one in both byte orders, unlike the out-of-line path.
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            bufTemp = new byte[2];
                            Buffer.BlockCopy(valueBuf, i * 2, bufTemp, 0, bufTemp.Length);
                            fileRead.swap(bufTemp);
                            ushort temp = BitConverter.ToUInt16(bufTemp, 0);
                            ifdEntry.Value.Add(temp);
                        }
                    }
                    break;
                case EmFieldType.LONG:
                    if (ifdEntry.count > 1)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        byte[] valueBuf = new byte[ifdEntry.count * 4];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }

                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            uint temp = 0;
                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                temp = BitConverter.ToUInt32(valueBuf, i * 4);
                            }
                            else
                            {
                                bufTemp = new byte[4];
                                Buffer.BlockCopy(valueBuf, i * 4, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToUInt32(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 4;
                    }
                    else
                    {
                        // A LONG with count 0 or 1 is decoded from the whole value field and adds
                        // exactly one value.
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        fileRead.swap(valueBuf);
                        uint temp = BitConverter.ToUInt32(valueBuf, 0);
                        ifdEntry.Value.Add(temp);
                    }
                    break;
                case EmFieldType.RATIONAL:
                    offsetStart = ifdEntry.valueOffset;
                    offsetEnd = offsetStart + ifdEntry.count * 4 * 2;

                    // RATIONAL has no inline branch, and the buffer holds count
                    // numerator/denominator pairs.
                    byte[] valueBufRational = new byte[8 * ifdEntry.count];
                    emReturn = ReadMemoryOrFile(valueBufRational, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    // Adds 2 × count uint values in file order, numerator then denominator.
                    // Example: count 1 gives Value [n, d].
                    for (int i = 0; i < ifdEntry.count * 2; i++)
                    {
                        uint temp = 0;
                        // byteOrder関連を含めて調整
                        if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                        {
                            temp = BitConverter.ToUInt32(valueBufRational, i * 4);
                        }
                        else
                        {
                            bufTemp = new byte[4];
                            Buffer.BlockCopy(valueBufRational, i * 4, bufTemp, 0, bufTemp.Length);
                            fileRead.swap(bufTemp);
                            temp = BitConverter.ToUInt32(bufTemp, 0);
                        }
                        ifdEntry.Value.Add(temp);
                    }
                    ifdEntry.valueSize = 8 * ifdEntry.count;
                    break;
                // Signed bytes are stored unconverted as byte values, just like BYTE.
                case EmFieldType.SBYTE:
                    if (ifdEntry.count > 4)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        byte[] valueBuf = new byte[ifdEntry.count];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }

                        for (int i = 0; i < valueBuf.Length; i++)
                        {
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                    }
                    break;
                // UNDEFINED data is kept as one byte per list element, so a large block becomes a
                // long list.
                case EmFieldType.UNDEFINED:
                    if (ifdEntry.count > 4)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count;

                        byte[] valueBuf = new byte[ifdEntry.count];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }

                        for (int i = 0; i < valueBuf.Length; i++)
                        {
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            ifdEntry.Value.Add(valueBuf[i]);
                        }
                    }
                    break;
                // Same layout as SHORT, but each value is stored as short.
                case EmFieldType.SSHORT:
                    if (ifdEntry.count > 2)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 2;

                        byte[] valueBuf = new byte[ifdEntry.count * 2];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            short temp = 0;

                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                temp = BitConverter.ToInt16(valueBuf, i * 2);
                            }
                            else
                            {
                                bufTemp = new byte[2];
                                Buffer.BlockCopy(valueBuf, i * 2, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToInt16(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 2;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            bufTemp = new byte[2];
                            Buffer.BlockCopy(valueBuf, i * 2, bufTemp, 0, bufTemp.Length);
                            fileRead.swap(bufTemp);
                            short temp = BitConverter.ToInt16(bufTemp, 0);
                            ifdEntry.Value.Add(temp);
                        }
                    }
                    break;
                // Same layout as LONG, but each value is stored as int.
                case EmFieldType.SLONG:
                    if (ifdEntry.count > 1)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        byte[] valueBuf = new byte[ifdEntry.count * 4];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            int temp = 0;

                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                temp = BitConverter.ToInt32(valueBuf, i * 4);
                            }
                            else
                            {
                                bufTemp = new byte[4];
                                Buffer.BlockCopy(valueBuf, i * 4, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToInt32(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 4;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        fileRead.swap(valueBuf);
                        int temp = BitConverter.ToInt32(valueBuf, 0);
                        ifdEntry.Value.Add(temp);
                    }
                    break;
                // Same as RATIONAL, with the signed parts stored as int.
                case EmFieldType.SRATIONAL:
                    offsetStart = ifdEntry.valueOffset;
                    offsetEnd = offsetStart + ifdEntry.count * 4 * 2;

                    byte[] valueBufSRational = new byte[8 * ifdEntry.count];
                    emReturn = ReadMemoryOrFile(valueBufSRational, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    for (int i = 0; i < ifdEntry.count * 2; i++)
                    {
                        int temp = 0;

                        // byteOrder関連を含めて調整
                        if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                        {
                            temp = BitConverter.ToInt32(valueBufSRational, i * 4);
                        }
                        else
                        {
                            bufTemp = new byte[4];
                            Buffer.BlockCopy(valueBufSRational, i * 4, bufTemp, 0, bufTemp.Length);
                            fileRead.swap(bufTemp);
                            temp = BitConverter.ToInt32(bufTemp, 0);
                        }
                        ifdEntry.Value.Add(temp);
                    }
                    ifdEntry.valueSize = 8 * ifdEntry.count;
                    break;
                // FLOAT values are stored as float; a single value is read from the swapped value
                // field.
                case EmFieldType.FLOAT:
                    if (ifdEntry.count > 1)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 4;

                        byte[] valueBuf = new byte[ifdEntry.count * 4];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            float temp = 0;

                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                temp = BitConverter.ToSingle(valueBuf, i * 4);
                            }
                            else
                            {
                                bufTemp = new byte[4];
                                Buffer.BlockCopy(valueBuf, i * 4, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToSingle(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = 4 * ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        fileRead.swap(valueBuf);
                        float temp = BitConverter.ToSingle(valueBuf, 0);
                        ifdEntry.Value.Add(temp);
                    }
                    break;
                // Every DFLOAT with a count above 0 is out of line, at 8 bytes per value.
                case EmFieldType.DFLOAT:
                    if (ifdEntry.count > 0)
                    {
                        offsetStart = ifdEntry.valueOffset;
                        offsetEnd = offsetStart + ifdEntry.count * 8;

                        byte[] valueBuf = new byte[ifdEntry.count * 8];
                        emReturn = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, offsetStart, offsetEnd, bufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        for (int i = 0; i < ifdEntry.count; i++)
                        {
                            double temp = 0;

                            // byteOrder関連を含めて調整
                            if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN)
                            {
                                temp = BitConverter.ToDouble(valueBuf, i * 8);
                            }
                            else
                            {
                                bufTemp = new byte[8];
                                Buffer.BlockCopy(valueBuf, i * 8, bufTemp, 0, bufTemp.Length);
                                fileRead.swap(bufTemp);
                                temp = BitConverter.ToDouble(bufTemp, 0);
                            }
                            ifdEntry.Value.Add(temp);
                        }
                        ifdEntry.valueSize = 8 * ifdEntry.count;
                    }
                    else
                    {
                        byte[] valueBuf = new byte[4];
                        Buffer.BlockCopy(buf, bufIdx + 8, valueBuf, 0, valueBuf.Length);
                        fileRead.swap(valueBuf);
                        double temp = BitConverter.ToDouble(valueBuf, 0);
                        ifdEntry.Value.Add(temp);
                    }
                    break;


                // Unknown types return NG here too, though getIFDEntry has already rejected them
                // in the first pass.
                default:
                    emReturn = EmReturn.NG;
                    break;
            }
            return emReturn;
        }

        /// <summary>
        /// 読み込みRAWタイプとタグ番号に対する特殊処理、高速化に伴い、Offsetも読み込んでしまう不要なエントリもここでスキップ処理する。
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="ifdEntry"></param>
        /// <param name="byteOffset"></param>
        /// <param name="byteOrderOffset"></param>
        /// <param name="bSkip"></param>
        /// <returns></returns>
        private bool DecideSkip(FileIOReadWrite fileRead, IfdEntry ifdEntry, byte[] byteOffset, uint byteOrderOffset, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            // Decides whether an entry's data stays out of the bulk read and out of value
            // decoding. With bSkip set, three groups match: kind-adjusted ID 0x29000 of type
            // UNDEFINED, 0x500A4 and 0x500A5, and 0x144 and 0x145. Tag 0xC634 of type BYTE matches
            // whatever bSkip is. When byteOffset is given, as getIFDEntry does, the value field is
            // swapped and stored as the absolute data offset. getValue passes null and gets only
            // the answer.
            if (bSkip == true)
            {
                // Raw tag 0x9000 under the 0x20000 kind that readIfd uses for the Exif IFD gives
                // 0x29000. In the same way, 0x500A4 and 0x500A5 carry the 0x50000 kind of the
                // first SubIFD.
                if (ifdEntry.tagId == (uint)0x29000 && ifdEntry.fieldType == EmFieldType.UNDEFINED)
                {
                    if (byteOffset != null)
                    {
                        // The offset is taken for any count, even one whose data would fit inline.
                        fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
                    }
                    return true;
                }
                else if (ifdEntry.tagId == (uint)0x500A4 || ifdEntry.tagId == (uint)0x500A5)
                {
                    if (byteOffset != null)
                    {
                        fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
                    }
                    return true;
                }
                else if (ifdEntry.tagId == (uint)0x144 || ifdEntry.tagId == (uint)0x145)
                {
                    if (byteOffset != null)
                    {
                        fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
                    }
                    return true;
                }
            }

            // A 0xC634 entry of any other type returns false without reaching the count check
            // below.
            if (ifdEntry.tagId == (uint)0xC634)
            {
                if (ifdEntry.fieldType == EmFieldType.BYTE)
                {
                    if (byteOffset != null)
                    {
                        fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
                    }
                    return true;

                }
            }

            // Ver5.0 Add tag does not handle large number.
            else if (ifdEntry.count > 1000000 || ifdEntry.count < 0)
            {
                // For all other tags, counts above one million, or negative after the signed read,
                // are skipped. Their values are neither cached nor decoded, and the entry is still
                // stored empty.
                return true;
            }


            return false;
        }

        /// <summary>
        /// Checks the kind-adjusted tag ID against two lists from TagIDConst: unenableIfdTags when
        /// bSkip is set, and unenableIfdTagsNotOverWriteRAW when bNotOverWriteRAW is set. A match
        /// keeps the entry out of the range and out of the stored result. With both flags false,
        /// nothing is skipped.
        /// </summary>
        private bool DecideSkipByIDList(IfdEntry ifdEntry, bool bSkip, bool bNotOverWriteRAW)
        {
            if (bSkip && TagIDConst.unenableIfdTags.Contains((EmTagID)ifdEntry.tagId))
            {
                return true;
            }

            if (bNotOverWriteRAW && TagIDConst.unenableIfdTagsNotOverWriteRAW.Contains((EmTagID)ifdEntry.tagId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Offsetアクセスのまとめ読み取り対象の調整
        /// </summary>
        /// <param name="ValOffsetStart"></param>
        /// <param name="ValOffsetEnd"></param>
        /// <param name="TempStart"></param>
        /// <param name="TempEnd"></param>
        private void UpdateOffsetStartEnd(ref long ValOffsetStart, ref long ValOffsetEnd, long TempStart, long TempEnd)
        {
            // Grows the cached range only when a new value range touches or nearly touches it,
            // keeping one contiguous read. The first range seeds it. Example: with current [100,
            // 140), a value at [148, 160) begins 8 bytes after the end, within Thr_Align, so the
            // range becomes [100, 160). A value at [200, 210) is too far away and is read
            // separately later.
            if (ValOffsetStart == 0 && ValOffsetEnd == 0)
            {
                ValOffsetStart = TempStart;
                ValOffsetEnd = TempEnd;
                return;
            }
            // Extends forward when the new range starts at the end or up to 16 bytes past it. A
            // range that starts inside the current one changes nothing, and it is served from the
            // cache only if it also ends inside.
            if (TempStart >= ValOffsetEnd && TempStart <= ValOffsetEnd + Thr_Align)    // P.D241-026 #14 source:3 領域外参照修正
            {
                ValOffsetEnd = TempEnd;
            }
            // Extends backward when the new range ends at the start or up to 16 bytes before it.
            // Example: [80, 92) joined to [100, 160) gives [80, 160). Values listed in an order
            // that jumps around the file merge less, leaving more separate reads.
            if (TempEnd <= ValOffsetStart && TempEnd >= ValOffsetStart - Thr_Align)       // P.D241-026 #14 source:3 領域外参照修正
            {
                ValOffsetStart = TempStart;
            }
        }


        /// <summary>
        /// 対象領域の参照
        /// </summary>
        /// <param name="byteBuf"></param>
        /// <param name="fileRead"></param>
        /// <param name="byteStart"></param>
        /// <param name="byteEnd"></param>
        /// <returns></returns>
        public EmReturn ReadMemoryOrFile(byte[] byteBuf, FileIOReadWrite fileRead, FileIOReadMemory fileIOReadMemory, long byteStart, long byteEnd, byte[] bufOffsetValue = null)
        {
            // Fills byteBuf with the bytes from byteStart to byteEnd, trying three sources in
            // order: the cached bufOffsetValue, the in-memory reader, then fileRead at the
            // absolute position. The cached copy takes byteBuf.Length bytes, so callers size
            // byteBuf to byteEnd minus byteStart. A null byteBuf returns NG.
            EmReturn emReturn = EmReturn.OK;
            if (byteBuf == null)
            {
                return EmReturn.NG;
            }
            bool bReted = false;
            if (bufOffsetValue != null)
            {
                // A cache hit needs the request to start at or after m_ValOffsetStart and to end
                // within the buffer. Example: with cache start 100 and length 60, a request for
                // [148, 160) copies 12 bytes from index 48, while [150, 170) misses and is read
                // elsewhere.
                if (byteStart - m_ValOffsetStart >= 0 && byteEnd - m_ValOffsetStart <= bufOffsetValue.Length)
                {
                    Buffer.BlockCopy(bufOffsetValue, (int)(byteStart - m_ValOffsetStart), byteBuf, 0, byteBuf.Length);
                    bReted = true;
                }
            }

            if (false == bReted)
            {
                if (fileIOReadMemory != null)
                {
                    // The memory reader takes a 32-bit position. If it fails, the file read below
                    // is tried.
                    emReturn = fileIOReadMemory.readBytesFromMemory((uint)byteStart, ref byteBuf);
                }

                if (fileIOReadMemory == null || emReturn != EmReturn.OK)
                {
                    // Reached when fileIOReadMemory is null or has failed. The readers' bulk
                    // reads, which pass no cache and a null memory reader, end here.
                    emReturn = fileRead.readBytes(byteStart, ref byteBuf);
                }
            }

            return emReturn;
        }

        /// <summary>
        /// 対象タグ情報の書き込み
        /// </summary>
        /// <param name="fileUpdate"></param>
        /// <param name="usTagID"></param>
        /// <param name="usType"></param>
        /// <param name="uiCount"></param>
        /// <param name="adjustValue"></param>
        /// <param name="lDataOffset"></param>
        /// <returns></returns>
        public EmReturn setField(FileIOReadWrite fileUpdate, uint byteOrderOffset, uint entryBlockOffset, ushort usTagID, EmFieldType usType, uint uiCount, object adjustValue, long lOffsetFromSPPAHeader, ref long lDataOffset)
        {
            // Writes one 12-byte IFD entry at fileUpdate's current position. For SHORT and SSHORT
            // arrays and for rationals, the data is written first at lDataOffset. The data's file
            // position is lDataOffset + lOffsetFromSPPAHeader, while the entry stores lDataOffset
            // alone. After a data write, lDataOffset advances past the data so that consecutive
            // calls append.
            EmReturn emReturn = EmReturn.OK;

            // BitConverter.GetBytes produces the host byte order, and these fields are written
            // without fileUpdate.swap.
            byte[] ByteTagID = BitConverter.GetBytes(usTagID);
            byte[] ByteFieldID = BitConverter.GetBytes((ushort)usType);
            byte[] ByteCount = BitConverter.GetBytes(uiCount);
            byte[] ByteValueOffset = new byte[4] { 0, 0, 0, 0 };
            byte[] ByteValue = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };

            // Saved so that the entry is written at this position after a data write has moved the
            // file pointer.
            long lFileOffsetNow = fileUpdate.getPresentPosition();

            switch (usType)
            {
                case EmFieldType.BYTE:
                    // A BYTE value becomes a 2-byte array. CopyTo places it at entry bytes 8-9,
                    // and bytes 10-11 stay zero.
                    ByteValueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    break;
                case EmFieldType.SHORT:
                    if (uiCount > 1)
                    {
                        // adjustValue is taken as one 64-bit number, so a SHORT array always
                        // writes exactly 8 bytes of data.
                        ulong ulConverterTemp = Convert.ToUInt64(adjustValue);
                        ByteValue = BitConverter.GetBytes(ulConverterTemp);
                        int iOffsetTemp = (int)lDataOffset;
                        ByteValueOffset = BitConverter.GetBytes(iOffsetTemp);
                        // Example: lDataOffset 200 with the header at 1000 writes bytes 1200 to
                        // 1207, stores offset 200 in the entry, and sets lDataOffset to 208.
                        fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, ByteValue);
                        lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                        fileUpdate.seek(lFileOffsetNow);
                    }
                    else
                    {
                        ByteValueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    }
                    break;
                case EmFieldType.SSHORT:
                    if (uiCount > 1)
                    {
                        // SSHORT arrays arrive as a ready byte array that is written as is, so its
                        // length sets how far lDataOffset advances.
                        ByteValue = (byte[])adjustValue;
                        int iOffsetTemp = (int)lDataOffset;
                        ByteValueOffset = BitConverter.GetBytes(iOffsetTemp);
                        fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, ByteValue);
                        lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                        fileUpdate.seek(lFileOffsetNow);
                    }
                    else
                    {
                        ByteValueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    }
                    break;
                case EmFieldType.RATIONAL:
                case EmFieldType.SRATIONAL:
                    if(usType == EmFieldType.RATIONAL)
                    {
                        // A rational arrives as one 64-bit number, and its 8 GetBytes bytes are
                        // written at lDataOffset.
                        ByteValue = BitConverter.GetBytes(Convert.ToUInt64(adjustValue));
                    }
                    else
                    {
                        ByteValue = BitConverter.GetBytes(Convert.ToInt64(adjustValue));
                    }
                    int iOffsetTemp2 = (int)lDataOffset;
                    ByteValueOffset = BitConverter.GetBytes(iOffsetTemp2);
                    fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, ByteValue);
                    lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                    fileUpdate.seek(lFileOffsetNow);
                    break;
                // ASCII and LONG entries, like any other type, are written with a zero value field
                // and no data.
                case EmFieldType.ASCII:
                case EmFieldType.LONG:
                    break;
                default:
                    break;
            }

            // Assembles the tag (2 bytes), type (2), count (4) and value or offset (4), in that
            // order.
            byte[] ByteParam = new byte[12];

            ByteTagID.CopyTo(ByteParam, 0);
            ByteFieldID.CopyTo(ByteParam, ByteTagID.Length);
            ByteCount.CopyTo(ByteParam, ByteTagID.Length + ByteFieldID.Length);
            ByteValueOffset.CopyTo(ByteParam, ByteTagID.Length + ByteFieldID.Length + ByteCount.Length);
            emReturn = fileUpdate.writeBytes(ByteParam);

            return emReturn;
        }

        public EmReturn setField_fromIFD(FileIOReadWrite fileUpdate, uint byteOrderOffset, uint entryBlockOffset, ushort usTagID
                                        , EmFieldType usType, uint uiCount, IfdEntry adjustValue
                                        , long lOffsetFromSPPAHeader, ref long lDataOffset)
        {
            // Rewrites an existing entry in place from a decoded IfdEntry. The entry sits at
            // lOffsetFromSPPAHeader + byteOrderOffset, and out-of-line data goes back to
            // adjustValue.valueOffset, the absolute data position that getIFDEntry recorded.
            // lDataOffset is left unchanged.
            EmReturn emReturn = EmReturn.OK;

            byte[] ByteTagID = BitConverter.GetBytes(usTagID);
            byte[] ByteFieldID = BitConverter.GetBytes((ushort)usType);
            byte[] ByteCount = BitConverter.GetBytes(uiCount);
            byte[] ByteValueOffset = new byte[4] { 0, 0, 0, 0 };
            byte[] ByteValue = null;

            switch (usType)
            {
                case EmFieldType.BYTE:
                    // Only the first value is written, as two bytes at the start of the value
                    // field.
                    ByteValueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue.Value[0]));
                    break;
                case EmFieldType.SHORT:
                    // SHORT arrays are packed into 2 × count bytes in host order from the values
                    // in Value. The casts unbox them, which matches getValue storing them as
                    // ushort.
                    if (1 < uiCount)
                    {
                        UInt16[] tempAry = new UInt16[uiCount];
                        for (int i = 0; i < (long)uiCount; i++)
                        {
                            tempAry[i] = (UInt16)adjustValue.Value[i];
                        }

                        ByteValue = new byte[2 * uiCount];

                        byte[] tempByte = new byte[2];
                        for (int i = 0; i < (long)uiCount; i++)
                        {
                            tempByte = BitConverter.GetBytes(tempAry[i]);
                            tempByte.CopyTo(ByteValue, i * 2);
                        }

                        // Three or more SHORTs don't fit the 4-byte field and go back to the
                        // existing data location. Two SHORTs fit, so their 4 bytes replace the
                        // value field, and ByteValue is cleared to select the full 12-byte write.
                        if (2 < uiCount)
                        {
                            fileUpdate.writeBytes((long)adjustValue.valueOffset, ByteValue);
                        }
                        else
                        {
                            ByteValueOffset = ByteValue;
                            ByteValue = null;
                        }
                    }
                    else
                    {
                        ByteValueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue.Value[0]));
                    }
                    break;
                case EmFieldType.SSHORT:
                    // SSHORT writes only the first value inline, whatever the count.
                    ByteValueOffset = BitConverter.GetBytes(Convert.ToInt16(adjustValue.Value[0]));
                    break;
                case EmFieldType.RATIONAL:
                case EmFieldType.SRATIONAL:
                    if (usType == EmFieldType.RATIONAL)
                    {
                        // For rationals, Value holds 2 × count parts, as getValue decodes them,
                        // and every part is written back as a 4-byte word at valueOffset.
                        UInt32[] tempAry = new UInt32[2 * uiCount];
                        for (int i = 0; i < tempAry.Length; i++)
                        {
                            tempAry[i] = (UInt32)adjustValue.Value[i];
                        }

                        ByteValue = new byte[8 * uiCount];

                        byte[] tempByte = new byte[2];

                        for (int i = 0; i < tempAry.Length; i++)
                        {
                            tempByte = BitConverter.GetBytes(tempAry[i]);
                            tempByte.CopyTo(ByteValue, i * 4);
                        }
                    }
                    else
                    {
                        Int32[] tempAry = new Int32[2 * uiCount];
                        for (int i = 0; i < tempAry.Length; i++)
                        {
                            tempAry[i] = (Int32)adjustValue.Value[i];
                        }

                        ByteValue = new byte[8 * uiCount];

                        byte[] tempByte = new byte[2];

                        for (int i = 0; i < tempAry.Length; i++)
                        {
                            tempByte = BitConverter.GetBytes(tempAry[i]);
                            tempByte.CopyTo(ByteValue, i * 4);
                        }
                    }
                    fileUpdate.writeBytes((long)adjustValue.valueOffset, ByteValue);
                    break;
                case EmFieldType.ASCII:
                case EmFieldType.LONG:
                    break;
                default:
                    break;
            }

            // When data went out of line, only the first 8 bytes are written, so the entry's
            // stored offset is left untouched.
            if (ByteValue != null)
            {
                byte[] ByteParam = new byte[12 - 4];

                ByteTagID.CopyTo(ByteParam, 0);
                ByteFieldID.CopyTo(ByteParam, ByteTagID.Length);
                ByteCount.CopyTo(ByteParam, ByteTagID.Length + ByteFieldID.Length);
                emReturn = fileUpdate.writeBytes(lOffsetFromSPPAHeader + (long)byteOrderOffset, ByteParam);

                ByteParam = null;
            }
            else
            {
                // Otherwise the full entry, including the new inline value, is written; for ASCII
                // and LONG that field is all zeros.
                byte[] ByteParam = new byte[12];

                ByteTagID.CopyTo(ByteParam, 0);
                ByteFieldID.CopyTo(ByteParam, ByteTagID.Length);
                ByteCount.CopyTo(ByteParam, ByteTagID.Length + ByteFieldID.Length);
                ByteValueOffset.CopyTo(ByteParam, ByteTagID.Length + ByteFieldID.Length + ByteCount.Length);
                emReturn = fileUpdate.writeBytes(lOffsetFromSPPAHeader + (long)byteOrderOffset, ByteParam);

                ByteParam = null;
            }

            ByteTagID = null;
            ByteFieldID = null;
            ByteCount = null;
            ByteValue = null;

            return emReturn;
        }
    
    
    
        public EmReturn readSPPIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, bool bSkip)
        {
            // Reads three chained IFD-shaped blocks with tag kinds 0x210000, 0x220000 and
            // 0x230000. Each block has 4 leading bytes, a 32-bit entry count, the 12-byte entries,
            // and a 32-bit header-relative link to the next block. The first block starts at
            // header offset 20, and all offsets are resolved against byteOrderOffset.
            EmReturn emReturn = EmReturn.OK;
            fileRead.byteOrder = fileInfo.exifByteOrder;
            
            uint ifdIndicateNum = 0;
            // Starts at 20 so that the first iteration's +4 puts the count at header offset 24.
            uint ifdOffset = 20;
            byte[] buf = null;

            // The loop runs exactly three times, and UID doubles as the tag kind for that block.
            for (uint UID = 0x210000; UID <= 0x230000; UID += 0x10000)
            {
                ifdIndicateNum = 0;
                buf = null;
                ifdOffset += 4;

                // Unlike in the TIFF IFDs, the count here is read as 32 bits.
                emReturn = fileRead.readValue(byteOrderOffset + ifdOffset, ref ifdIndicateNum);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                // ifdOffset now points at the first entry and is passed as entryBlockOffset, so
                // value fields resolve to byteOrderOffset + ifdOffset + bufIdx + 8.
                ifdOffset += 4;

                buf = new byte[ifdIndicateNum * 12];
                emReturn = fileRead.readBytes(ref buf);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                FileIOReadMemory fileIOReadMemory = null;

                try
                {
                    IfdEntry[] ifdEntry = new IfdEntry[ifdIndicateNum];
                    for (int i = 0; i < ifdIndicateNum; i++)
                    {
                        ifdEntry[i] = new IfdEntry();
                    }

                    m_ValOffsetStart = 0;
                    m_ValOffsetEnd = 0;

                    // 対象フィールド取得
                    uint ifdCount = 0;
                    for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                    {
                        // bSkip is not forwarded to getIFDEntry, so only the 0xC634 rule and the
                        // count limit in DecideSkip apply here.
                        emReturn = getIFDEntry(fileRead, byteOrderOffset, ifdOffset, UID, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        ifdCount++;
                    }
                    byte[] BufOffsetValue = new byte[Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
                    emReturn = ReadMemoryOrFile(BufOffsetValue, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }

                    // 対象フィールド取得
                    ifdCount = 0;
                    for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                    {
                        // With bSkip set this works as an allow list: only tags in
                        // EnableSPPATagsSkip are decoded and stored. Without bSkip, every entry is
                        // kept.
                        if (bSkip && (!TagIDConst.EnableSPPATagsSkip.Contains(ifdEntry[ifdCount].tagId)))
                        {
                            ifdCount++;
                            continue;
                        }

                        emReturn = getValue(fileRead, byteOrderOffset, ifdOffset, UID, buf, bufIdx, ifdEntry[ifdCount], fileIOReadMemory, BufOffsetValue);
                        if (emReturn != EmReturn.OK)
                        {
                            return emReturn;
                        }
                        fileInfo.addIfdEntry(ifdEntry[ifdCount]);
                        ifdCount++;
                    }
                }
                finally
                {
                    if (fileIOReadMemory != null)
                    {
                        fileIOReadMemory.Dispose();
                        fileIOReadMemory = null;
                    }
                }

                // Example: a count at header offset 24 with 2 entries puts the link at 24 + 24 + 4
                // = 52. A link value of 100 then puts the next block's count at 104 and its
                // entries at 108.
                ifdOffset = getNextApd(fileRead, ifdIndicateNum, byteOrderOffset + ifdOffset - 4);
            }
            return emReturn;
        }

        /// <summary>
        /// SPPA次APP1を取得
        /// </summary>
        /// <param name="fR"></param>
        /// <param name="entryCount"></param>
        /// <param name="uiOffset"></param>
        /// <returns></returns>
        private uint getNextApd(FileIOReadWrite fR, uint entryCount, uint uiOffset)
        {
            // Reads the 32-bit link that follows a block's entries. uiOffset is the position of
            // the count, and 12 × entryCount + 4 skips the count and all entries.
            EmReturn emReturn = EmReturn.NG;
            uint UID_NextApd = 0;
            uiOffset += (12 * entryCount) + 4;
            emReturn = fR.readValue(uiOffset, ref UID_NextApd);
            return UID_NextApd;
        }

        public EmReturn readDNGPrivateData(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
        {
            // Parses the IFD embedded in the DNG private-data tag. Offsets inside it are relative
            // to the start of that tag's data, which is passed as byteOrderOffset, and entries get
            // kind 0x300000. Returns UNDEINED_TAG when the tag is absent, unlike the pointer
            // readers, which return OK.
            EmReturn emReturn = EmReturn.OK;
            // Little-endian is forced and stays set on fileRead. read1stIFD and readSubIFD restore
            // the Exif order themselves.
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            IfdEntry ifdEntry;
            ifdEntry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);

            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // valueOffset is the absolute start of the private data, because getIFDEntry resolved
            // it for the out-of-line value.
            uint offsetStart = ifdEntry.valueOffset;

            // The entry count sits 16 bytes into the private data.
            uint ifdOffset = offsetStart + 16;

            ushort ifdIndicateNum = 0;

            emReturn = fileRead.readValue(ifdOffset, ref ifdIndicateNum);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            uint entryBlockOffset = (uint)fileRead.getPresentPosition();

            byte[] buf = new byte[ifdIndicateNum * 12];
            emReturn = fileRead.readBytes(ref buf);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            FileIOReadMemory fileIOReadMemory = null;

            try
            {
                IfdEntry[] ifdEntry2 = new IfdEntry[ifdIndicateNum];
                for (int i = 0; i < ifdIndicateNum; i++)
                {
                    ifdEntry2[i] = new IfdEntry();
                }

                // 0x12 is 16 + 2, the first entry's position relative to offsetStart, so value
                // fields resolve to offsetStart + 18 + bufIdx + 8.
                uint entryBlockOffset2 = 0x12;
                m_ValOffsetStart = 0;
                m_ValOffsetEnd = 0;

                // 対象フィールド取得
                uint ifdCount = 0;
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {
                    emReturn = getIFDEntry(fileRead, offsetStart, entryBlockOffset2, 0x300000, buf, bufIdx, ifdEntry2[ifdCount], fileIOReadMemory);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    ifdCount++;
                }
                byte[] BufOffsetValue = new byte[Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
                emReturn = ReadMemoryOrFile(BufOffsetValue, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }

                // 対象フィールド取得
                ifdCount = 0;
                for (int bufIdx = 0; bufIdx < ifdIndicateNum * 12; bufIdx = bufIdx + 12)
                {

                    // Allow list as in readSPPIFD, but using EnablePrivateDataTagsSkip.
                    if (bSkip && (!TagIDConst.EnablePrivateDataTagsSkip.Contains(ifdEntry2[ifdCount].tagId)))
                    {
                        ifdCount++;
                        continue;
                    }

                    emReturn = getValue(fileRead, offsetStart, entryBlockOffset2, 0x300000, buf, bufIdx, ifdEntry2[ifdCount], fileIOReadMemory, BufOffsetValue);
                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    // Stored through IfdInfo.addEntry, as read0thIFD does.
                    imageFileInfo.IfdInfo.addEntry(ifdEntry2[ifdCount]);
                    ifdCount++;
                }
            }
            finally
            {
                if (fileIOReadMemory != null)
                {
                    fileIOReadMemory.Dispose();
                    fileIOReadMemory = null;
                }
            }
            return emReturn;
        }
        /// <summary>
        /// バックアップカメラプロファイルのタグを解析する
        /// ※カメラプロファイルモードへ切り替えた時、バックアップカメラプロファイルのタグを取得できなかったので、
        /// readIFD()の処理をベースに解析を行う(ただし、7エントリ決め打ち)
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="bSkip"></param>
        /// <returns></returns>
        public EmReturn readExtraCameraProfile(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
        {
            // Reads the seven embedded profile IFDs listed by the extra-camera-profile tag, in
            // list order. Each goes through read0thIFD with its own tag kind from tagKindTbl, and
            // little-endian is forced for all of them.
            EmReturn emReturn = EmReturn.OK;
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;
            
            IfdEntry ifdEntry;
            ifdEntry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXTRACAMERAPROFILE);
            if (ifdEntry == null)
            {
                // Without the tag there is nothing to read, and OK is returned.
                return emReturn;
            }
            //7つのオフセットを持つ
            EmTagKind[] tagKindTbl = { EmTagKind.TAG_KIND_Oth_EXTCAMERA0,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA1,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA2,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA3,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA4,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA5,
                                         EmTagKind.TAG_KIND_Oth_EXTCAMERA6};
            // Exactly seven values are required; any other count returns TAG_TYPE_UNMATCH before
            // anything is read.
            if (ifdEntry.Value.Count != tagKindTbl.Length)  // 7つのオフセットを持つ
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            // IFDオフセットを1つづつ読み込む
            int i = 0;
            // Each value is unboxed as uint, which matches what getValue stores for LONG arrays.
            foreach (uint ifdOffset in ifdEntry.Value)
            {
                // Each offset serves as the base for the offsets inside that profile, and the
                // entry count is read 8 bytes past it. Example: a profile at 5000 has its count at
                // 5008.
                uint nextIfdOffset = ifdOffset + 8;//スキップ+1
                // bNotOverWriteRAW is always false here, and read0thIFD resets the shared range
                // for each profile.
                emReturn = read0thIFD(fileRead, imageFileInfo, ifdOffset, (uint)tagKindTbl[i],
                                      ref nextIfdOffset, bSkip, false);
                if (emReturn != EmReturn.OK)
                {
                    return emReturn;
                }
                i++;
            }
            
        return emReturn;
    }
       



        /// <summary>
        /// 必要に応じてFileIOReadMemory作成。現状subIFDのみ利用可能性あり。
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private FileIOReadMemory ifNeeddFileIOReadMemory(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            // Creates an in-memory reader only for file types that
            // FileIOReadMemory.isSupportedFileType accepts. For other types, or when
            // initialization fails, it returns null, and ReadMemoryOrFile then reads from
            // fileRead.
            FileIOReadMemory fileIOReadMemory = null;

                if (FileIOReadMemory.isSupportedFileType(fileInfo.FileType))
                {
                    fileIOReadMemory = new FileIOReadMemory();
                    EmReturn emReturn = fileIOReadMemory.InitMemoryReadFileData(fileRead);
                    if (emReturn != EmReturn.OK)
                    {
                        return null;
                    }
                }

            return fileIOReadMemory;
        }

        /// <summary>
        /// 必要に応じてFileIOReadMemory作成。
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private FileIOReadMemory ifNeeddFileIOReadMemorySetByte(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint SetByte)
        {
            // Same as ifNeeddFileIOReadMemory, but passes SetByte to
            // InitMemoryReadFileDataSetByte; null again means that reads go to the file.
            FileIOReadMemory fileIOReadMemory = null;

            if (FileIOReadMemory.isSupportedFileType(fileInfo.FileType))
            {
                fileIOReadMemory = new FileIOReadMemory();
                EmReturn emReturn = fileIOReadMemory.InitMemoryReadFileDataSetByte(fileRead, SetByte);
                if (emReturn != EmReturn.OK)
                {
                    return null;
                }
            }

            return fileIOReadMemory;
        }
    }




}
