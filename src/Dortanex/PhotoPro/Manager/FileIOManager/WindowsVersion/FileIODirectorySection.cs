/*
 * Locates and parses the directory section at the end of an image file. A 32-bit pointer in the
 * last four bytes of the file or region gives the section start. From there come a four-character
 * identifier, a version, an entry count, and a table of 12-byte entries, each holding an offset, a
 * length and a four-character ASCII type. The read overloads differ only in where that pointer
 * sits and in which identifier they accept, and each one clears and refills the caller's
 * DirectorySection. writeDirectorySection inserts one entry and rewrites the trailing pointer
 * after the grown table, while updateDirectorySection rewrites an existing slot in place. Both
 * then shift the offsets of entries that follow and reload fileInfo.Directory.entry from disk, so
 * memory matches the file. Every method depends on each read or write continuing from where the
 * previous one left the reader.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    using System;
    using System.Text;

    using Dortanex.PhotoPro.Common;

    /// <summary>
    /// Holds no fields; all state lives in the passed FileIOReadWrite and the target objects, so
    /// one instance can serve several files in turn.
    /// </summary>
    public class FileIODirectorySection
    {
        /// <summary>
        /// Locates the section through the last four bytes of the whole file. Before the entry
        /// loop, the first failing status is returned, or FILE_ERROR for a wrong identifier or a
        /// count above 255. After that, the status of the last read made is returned. With zero
        /// entries that is the count read's status. directory.entry is cleared first, so an early
        /// failure leaves it empty, although SectionId may already be set.
        /// </summary>
        public EmReturn readDirectorySection(
            FileIOReadWrite fileRead,
            DirectorySection directory)
        {
            EmReturn emRet = EmReturn.OK;

            // 戻り値用リスト初期化
            directory.entry.Clear();

            // ファイルサイズ取得
            uint size = fileRead.getFileSize();

            // 最終位置.SECd開始位置取得
            uint readOffset = 0;
            // The stored pointer is an absolute file position. Example: a 1000-byte file has its
            // pointer in bytes 996–999. A file shorter than 4 bytes makes size - 4 wrap around to
            // a huge unsigned position.
            emRet = fileRead.readValue(size - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            // Reading the identifier at the pointer also places the reader, so the version and
            // count reads that follow take the next two 32-bit words without another seek.
            emRet = fileRead.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // The four bytes are compared exactly, with no trimming, so any byte other than S, E,
            // C, d in that order fails.
            directory.SectionId = Encoding.ASCII.GetString(strId);
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            uint version = 0;
            emRet = fileRead.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileRead.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // The raw count is stored before the 255 limit is tested, so a rejected section still
            // reports the count it claimed.
            directory.EntriesNumber = entriesNumber;

            // Extended数が255を超える場合はNG
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            // Editendlistに入力ファイルのExtended(Offset, type, Length) を格納する
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Type
                string strType = null;
                // String Length
                uint Length = 0;

                // Entries are read back to back as offset, length, then a four-byte type, 12 bytes
                // each. No status is checked per entry; each read overwrites emRet, so only the
                // last one reaches the caller.
                emRet = fileRead.readValue(ref offset);
                emRet = fileRead.readValue(ref Length);
                byte[] strBuf = new byte[4];
                emRet = fileRead.readBytes(ref strBuf);
                // The type keeps all four ASCII characters as read, so lookups elsewhere, such as
                // the "SPPA" search, must match exactly four characters.
                strType = Encoding.ASCII.GetString(strBuf);

                // データセット
                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = Length;
                filetype.Type = strType;

                // リスト追加
                directory.entry.Add(filetype);
            }

            return emRet;
        }

        /// <summary>
        /// ディレクトリセクション読み込み(最終位置から)
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="directory">DirectorySection</param>
        /// <param name="len"></param>
        /// <returns></returns>
        public EmReturn readDirectorySection(FileIOReadWrite fileRead, DirectorySection directory, uint len)
        {
            // Same as the file-end form, except the pointer is taken from the four bytes ending at
            // len rather than at the file size; the pointer is still absolute. Example: len 5000
            // reads it from byte 4996, and bytes after len play no part in locating the section.
            EmReturn emRet = EmReturn.OK;

            // 戻り値用リスト初期化
            directory.entry.Clear();

            // SECd開始位置取得
            uint readOffset = 0;
            emRet = fileRead.readValue(len - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            emRet = fileRead.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionId = Encoding.ASCII.GetString(strId);
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            uint version = 0;
            emRet = fileRead.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileRead.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.EntriesNumber = entriesNumber;

            // Extended数が255を超える場合はNG
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            // Editendlistに入力ファイルのExtended(Offset, type, Length) を格納する
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Type
                string strType = null;
                // String Length
                uint Length = 0;

                emRet = fileRead.readValue(ref offset);
                emRet = fileRead.readValue(ref Length);
                byte[] strBuf = new byte[4];
                emRet = fileRead.readBytes(ref strBuf);
                strType = Encoding.ASCII.GetString(strBuf);

                // データセット
                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = Length;
                filetype.Type = strType;

                // リスト追加
                directory.entry.Add(filetype);
            }

            return emRet;
        }

        /// <summary>
        /// ディレクトリセクション読み込み(最終位置から)
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="directory">DirectorySection</param>
        /// <param name="position">開始位置</param>
        /// <param name="len">残りのDirectorySection長</param>
        /// <returns></returns>
        public EmReturn readDirectorySection(FileIOReadWrite fileRead, DirectorySection directory, uint position, uint len)
        {
            // Here the section lives inside a region that starts at position and is len bytes
            // long, and the pointer in the region's last four bytes is relative to position.
            // Example: position 2000 and len 600 read the pointer at 2596. A stored value of 450
            // then puts the identifier at 2450.
            EmReturn emRet = EmReturn.OK;

            // 戻り値用リスト初期化
            directory.entry.Clear();

            // SECd開始位置取得
            uint readOffset = 0;
            emRet = fileRead.readValue(len + position - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // The relative pointer must become absolute before the identifier read; otherwise the
            // identifier would be looked for near the start of the file.
            readOffset += position;

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            emRet = fileRead.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionId = Encoding.ASCII.GetString(strId);
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            uint version = 0;
            emRet = fileRead.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileRead.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.EntriesNumber = entriesNumber;

            // Extended数が255を超える場合はNG
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            // Editendlistに入力ファイルのExtended(Offset, type, Length) を格納する
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Type
                string strType = null;
                // String Length
                uint Length = 0;

                emRet = fileRead.readValue(ref offset);
                emRet = fileRead.readValue(ref Length);
                byte[] strBuf = new byte[4];
                emRet = fileRead.readBytes(ref strBuf);
                strType = Encoding.ASCII.GetString(strBuf);

                // データセット
                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = Length;
                filetype.Type = strType;

                // リスト追加
                directory.entry.Add(filetype);
            }

            return emRet;
        }

        /// <summary>
        /// X3Iディレクトリセクション読み込みの追加
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        public EmReturn readX3IDirectorySection(
            FileIOReadWrite fileRead,
            DirectorySection directory)
        {
            // Same layout, 255 limit and return rules as the file-end reader, but only the "SECf"
            // identifier is accepted, so a "SECd" section ends with FILE_ERROR.
            EmReturn emRet = EmReturn.OK;

            // 戻り値用リスト初期化
            directory.entry.Clear();

            // ファイルサイズ取得
            uint size = fileRead.getFileSize();

            // 最終位置.SECd開始位置取得
            uint readOffset = 0;
            emRet = fileRead.readValue(size - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            emRet = fileRead.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionId = Encoding.ASCII.GetString(strId);
            if (directory.SectionId != "SECf")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            uint version = 0;
            emRet = fileRead.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileRead.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            directory.EntriesNumber = entriesNumber;

            // Extended数が255を超える場合はNG
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }

            // Editendlistに入力ファイルのExtended(Offset, type, Length) を格納する
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Type
                string strType = null;
                // String Length
                uint Length = 0;

                emRet = fileRead.readValue(ref offset);
                emRet = fileRead.readValue(ref Length);
                byte[] strBuf = new byte[4];
                emRet = fileRead.readBytes(ref strBuf);
                strType = Encoding.ASCII.GetString(strBuf);

                // データセット
                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = Length;
                filetype.Type = strType;

                // リスト追加
                directory.entry.Add(filetype);
            }

            return emRet;
        }

        /// <summary>
        /// ディレクトリセクション編集
        /// </summary>
        /// <param name="fileUpdate">Read Write用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <param name="uiAddedOffset">PreviewImageファイルEditendのOffset値</param>
        /// <param name="lAddedByteSize">PreviewImageファイルEditendの長さ</param>
        /// <param name="strType">PreviewImageファイルのType</param>
        /// <returns></returns>
        public EmReturn writeDirectorySection(
            FileIOReadWrite fileUpdate,
            ImageFileInfo fileInfo,
            uint uiAddedOffset,
            uint lAddedByteSize,
            string strType)
        {
            // Adds one entry to the section in place. fileInfo.Directory.entry must already
            // describe the current table, because countIma2 and findImage3 are evaluated on it.
            // Only the header reads can return early; otherwise the returned status is that of the
            // last read in the reload loop, and the seek and write calls are not checked.
            EmReturn emRet = EmReturn.OK;

            // ファイルサイズ取得
            uint size = fileUpdate.getFileSize();

            // 最終位置.SECd開始位置取得
            uint readOffset = 0;
            emRet = fileUpdate.readValue(size - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            // The identifier bytes are read only to step past them to the version; unlike the
            // readers, this method does not compare them with "SECd".
            emRet = fileUpdate.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            uint version = 0;
            emRet = fileUpdate.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.Directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileUpdate.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // Extended数をカウント増やして上書き
            entriesNumber += 1;
            // The count is raised before anything else, so the slot arithmetic and the reload loop
            // below both use the new total.
            fileInfo.Directory.EntriesNumber = entriesNumber;
            // Step back over the count just read and overwrite it, which leaves the reader at the
            // first table entry, the position kept as offsetpos. Example: a stored 5 becomes 6.
            fileUpdate.seek(fileUpdate.getPresentPosition() - 4);
            fileUpdate.writeValue(entriesNumber);

            // 現在位置を記憶しておく
            long offsetpos = fileUpdate.getPresentPosition();

            // 編集済み位置を記憶しておく
            long editpos = fileUpdate.getPresentPosition() + ((entriesNumber - 1) * 12);

            // 編集済みList位置へ
            if (fileInfo.FileType == EmFileType.FOVb)
            {
                // For FOVb files the new entry is written into slot 3, at offsetpos + 3 × 12 =
                // offsetpos + 36, instead of at the end; editpos is not used on this path.
                fileUpdate.seek(fileUpdate.getPresentPosition() + 36);
            }
            else
            {
                // editpos is the position just past the old last entry. With a new count of 6 it
                // is offsetpos + 5 × 12 = offsetpos + 60.
                fileUpdate.seek(editpos);
            }

            // 追加前のImageファイルoffset, length取得
            byte[] bImageOffsetBufBefore = new byte[12];
            byte[] bImageOffsetBufBefore2 = new byte[12];
            // countIma2 decides how many existing entries slide one slot down to make room. A
            // value of 3 moves one entry and 4 moves two; any other value moves none.
            int countIma2 = fileInfo.Directory.countIma2();

            if (countIma2 == 3)
            {
                // Save the entry now in the target slot, then step back so the new entry
                // overwrites it; the saved copy is written to the next slot afterwards.
                fileUpdate.readBytes(ref bImageOffsetBufBefore);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);
            }
            else if (countIma2 == 4)
            {
                // Save the two entries from the target slot onward, then step back 24 bytes to the
                // start of the first, where the new entry goes.
                fileUpdate.readBytes(ref bImageOffsetBufBefore);
                fileUpdate.readBytes(ref bImageOffsetBufBefore2);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 24);
            }

            // 追加したtypeに応じて書き込む
            fileUpdate.writeValue(uiAddedOffset);
            // The new entry is 12 bytes, and the later writes stay on slot boundaries, only when
            // strType encodes to exactly four ASCII bytes.
            fileUpdate.writeValue(lAddedByteSize);
            fileUpdate.writeBytes(Encoding.ASCII.GetBytes(strType));

            // 追加前のImageファイルoffset, lengthを
            // 追加後のlengthに調整して上書き
            if (countIma2 == 3)
            {
                // With three counted entries, only one saved entry is rewritten, and it always
                // comes from the first buffer, the only one that was read.
                if (fileInfo.Directory.findImage3())
                {
                    // Only the offset field of the saved entry changes; its length and type bytes
                    // are written back as they were, one slot further down. Example: a saved
                    // offset 0x2000 with lAddedByteSize 0x500 becomes 0x2500.
                    uint addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore, 0);
                    addedDecOffset += (uint)lAddedByteSize;

                    byte[] bValue = BitConverter.GetBytes(addedDecOffset);
                    bValue.CopyTo(bImageOffsetBufBefore, 0);
                    fileUpdate.writeBytes(bImageOffsetBufBefore);
                }
                else
                {
                    uint addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore, 0);
                    addedDecOffset += (uint)lAddedByteSize;

                    byte[] bValue = BitConverter.GetBytes(addedDecOffset);
                    bValue.CopyTo(bImageOffsetBufBefore, 0);
                    fileUpdate.writeBytes(bImageOffsetBufBefore);
                }

                // The section-start pointer is written straight after the last entry moved, so it
                // now follows the grown table and sits 12 bytes later than before.
                fileUpdate.writeValue(readOffset);
            }
            else if (countIma2 == 4)
            {
                // Both saved entries get the same shift by lAddedByteSize and are written
                // consecutively, each landing one slot below where it was read.
                uint addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore, 0);
                addedDecOffset += (uint)lAddedByteSize;
                byte[] bValue = BitConverter.GetBytes(addedDecOffset);
                bValue.CopyTo(bImageOffsetBufBefore, 0);

                fileUpdate.writeBytes(bImageOffsetBufBefore);

                addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore2, 0);
                addedDecOffset += (uint)lAddedByteSize;
                bValue = BitConverter.GetBytes(addedDecOffset);
                bValue.CopyTo(bImageOffsetBufBefore2, 0);

                fileUpdate.writeBytes(bImageOffsetBufBefore2);

                fileUpdate.writeValue(readOffset);
            }
            else
            {
                // Nothing was displaced: the new entry went into the slot at editpos, and the
                // pointer follows it directly.
                fileUpdate.writeValue(readOffset);
            }

            // Directoryセクションの戻り値を設定する
            fileUpdate.seek(offsetpos);
            // Reload every entry, using the new count, from the table start, so
            // fileInfo.Directory.entry mirrors what is now on disk, including the shifted offsets.
            fileInfo.Directory.entry.Clear();
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Length
                uint length = 0;
                // Type
                string strType2 = null;

                emRet = fileUpdate.readValue(ref offset);
                emRet = fileUpdate.readValue(ref length);
                byte[] strBuf = new byte[4];
                emRet = fileUpdate.readBytes(ref strBuf);
                strType2 = Encoding.ASCII.GetString(strBuf);

                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = length;
                filetype.Type = strType2;

                // リスト追加
                fileInfo.Directory.entry.Add(filetype);
            }

            return emRet;
        }

        /// <summary>
        /// ディレクトリセクション編集
        /// </summary>
        /// <param name="fileUpdate">Read Write用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <param name="uiAddedOffset">保存済みデータ加算部offset</param>
        /// <param name="lAddedByteSize">保存済みデータ加算サイズ</param>
        /// <param name="strType">追加するdirectoryの名前</param>
        /// <returns></returns>
        public EmReturn updateDirectorySection(
            FileIOReadWrite fileUpdate,
            ImageFileInfo fileInfo,
            uint uiAddedOffset,
            uint lAddedByteSize,
            string strType,
            uint uiUpperLength)
        {
            // Changes an existing entry in place and shifts the offsets of up to two entries after
            // it by lAddedByteSize - uiUpperLength; the entry count and table size stay the same.
            // fileInfo.Directory.entry must already hold the current table, because the "SPPA"
            // search below indexes it before it is reloaded.
            EmReturn emRet = EmReturn.OK;

            // ファイルサイズ取得
            uint size = fileUpdate.getFileSize();

            // 最終位置.SECd開始位置取得
            uint readOffset = 0;
            emRet = fileUpdate.readValue(size - 4, ref readOffset);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 読み込んで文字列に変換
            byte[] strId = new byte[4];
            // Read only to move past the identifier to the version; the identifier is not checked.
            emRet = fileUpdate.readBytes(readOffset, ref strId);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            uint version = 0;
            emRet = fileUpdate.readValue(ref version);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.Directory.SectionVersion = version;

            // 入力リストExtended数取得
            uint entriesNumber = 0;
            emRet = fileUpdate.readValue(ref entriesNumber);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.Directory.EntriesNumber = entriesNumber;
            // The count is written back unchanged. The point of the rewrite is that the reader is
            // left at the first table entry, which becomes offsetpos.
            fileUpdate.seek(fileUpdate.getPresentPosition() - 4);
            fileUpdate.writeValue(entriesNumber);

            // 現在位置を記憶しておく
            long offsetpos = fileUpdate.getPresentPosition();

            // 編集済み位置からそれぞれのディレクトリ位置へ
            int nTag = 3;
            // FOVb files use the fixed slot 3. Other files use the first entry whose type is
            // exactly "SPPA", and fall back to slot 3 when there is none.
            if (fileInfo.FileType == EmFileType.FOVb)
            {
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * nTag);
            }
            else
            {
                for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
                {
                    // The loop bound comes from the count just read from disk, so the in-memory
                    // list must hold at least that many entries or the list indexer throws.
                    DirectorySectionEntry filetype = fileInfo.Directory.entry[i];
                    if (filetype.Type == "SPPA")
                    {
                        nTag = i;
                        break;
                    }
                }

                // Example: "SPPA" at index 2 moves the reader to offsetpos + 24, the offset field
                // of that entry.
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * nTag);
            }

            // 追加したtypeに応じて書き込む
            fileUpdate.writeValue(uiAddedOffset);
            // Only offset and length are replaced; the entry's four type bytes stay as they were.
            fileUpdate.writeValue(lAddedByteSize);

            // Every later seek is measured from offsetpos, so the reader is returned there after
            // each step; this keeps the reload loop starting at the first entry on every path.
            fileUpdate.seek(offsetpos);

            // 追加前のImageファイルoffset, length取得
            int countIma2 = fileInfo.Directory.countIma2();

            // The FOVb branch adjusts the entry in slot nTag + 1, and also nTag + 2 when four
            // entries are counted. The FOVi branch below applies the same steps with thresholds 1
            // and 2.
            if (countIma2 >= 3 && fileInfo.FileType == EmFileType.FOVb)
            {
                byte[] bImageOffsetBufBefore = new byte[12];
                // Jump from offsetpos to the entry after the target slot, save it, and step back
                // so the adjusted copy overwrites it.
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (nTag + 1));
                fileUpdate.readBytes(ref bImageOffsetBufBefore);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);

                uint addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore, 0);
                // In C#'s default unchecked context, a shrink works through wraparound. Example:
                // offset 10000, lAddedByteSize 300 and uiUpperLength 500 give 300 - 500 =
                // 4294967096, and 10000 plus that wraps to 9800.
                addedDecOffset += (uint)lAddedByteSize - (uint)uiUpperLength;

                byte[] bValue = BitConverter.GetBytes(addedDecOffset);
                bValue.CopyTo(bImageOffsetBufBefore, 0);
                fileUpdate.writeBytes(bImageOffsetBufBefore);
                fileUpdate.seek(offsetpos);

                if (countIma2 == 4)
                {
                    byte[] bImageOffsetBufBefore2 = new byte[12];
                    fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (nTag + 2));
                    fileUpdate.readBytes(ref bImageOffsetBufBefore2);
                    fileUpdate.seek(fileUpdate.getPresentPosition() - 12);

                    addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore2, 0);
                    addedDecOffset += (uint)lAddedByteSize - (uint)uiUpperLength;

                    bValue = BitConverter.GetBytes(addedDecOffset);
                    bValue.CopyTo(bImageOffsetBufBefore2, 0);
                    fileUpdate.writeBytes(bImageOffsetBufBefore2);
                    fileUpdate.seek(offsetpos);
                }
            }
            else if (countIma2 >= 1 && fileInfo.FileType == EmFileType.FOVi)
            {
                // Same adjustment for FOVi files, where nTag normally comes from the "SPPA"
                // search. It runs when at least one entry is counted, and the second following
                // entry is changed only when exactly two are counted.
                byte[] bImageOffsetBufBefore = new byte[12];
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (nTag + 1));
                fileUpdate.readBytes(ref bImageOffsetBufBefore);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);

                uint addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore, 0);
                addedDecOffset += (uint)lAddedByteSize - (uint)uiUpperLength;

                byte[] bValue = BitConverter.GetBytes(addedDecOffset);
                bValue.CopyTo(bImageOffsetBufBefore, 0);
                fileUpdate.writeBytes(bImageOffsetBufBefore);
                fileUpdate.seek(offsetpos);

                if (countIma2 == 2)
                {
                    byte[] bImageOffsetBufBefore2 = new byte[12];
                    fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (nTag + 2));
                    fileUpdate.readBytes(ref bImageOffsetBufBefore2);
                    fileUpdate.seek(fileUpdate.getPresentPosition() - 12);

                    addedDecOffset = BitConverter.ToUInt32(bImageOffsetBufBefore2, 0);
                    addedDecOffset += (uint)lAddedByteSize - (uint)uiUpperLength;

                    bValue = BitConverter.GetBytes(addedDecOffset);
                    bValue.CopyTo(bImageOffsetBufBefore2, 0);
                    fileUpdate.writeBytes(bImageOffsetBufBefore2);
                    fileUpdate.seek(offsetpos);
                }
            }

            // Directoryセクションの戻り値を設定する
            fileInfo.Directory.entry.Clear();
            // Rebuild the list from the first entry with the unchanged count; the returned status
            // is that of the last read in this loop.
            for (int cnt = 0; cnt < entriesNumber; cnt++)
            {
                // Offset
                uint offset = 0;
                // Length
                uint length = 0;
                // Type
                string strType2 = null;

                emRet = fileUpdate.readValue(ref offset);
                emRet = fileUpdate.readValue(ref length);
                byte[] strBuf = new byte[4];
                emRet = fileUpdate.readBytes(ref strBuf);
                strType2 = Encoding.ASCII.GetString(strBuf);

                DirectorySectionEntry filetype = new DirectorySectionEntry();
                filetype.Offset = offset;
                filetype.Length = length;
                filetype.Type = strType2;

                // リスト追加
                fileInfo.Directory.entry.Add(filetype);
            }

            return emRet;
        }
    }
}
