/*
 * Reads the fixed header at the start of an image file, or at a given offset, field by field into
 * fileInfo.FileHeader. The identifier, mark bits, rotation and, for readX3iHeader, the sort data
 * are also recorded as IfdEntry records in fileInfo.IfdInfo. The reader is then handed to
 * FileIOcHeaderExtended for the extended part. Each field read continues where the previous one
 * stopped, so the getter calls must stay in their present order. The byte-order and
 * process-version fields are read only from version 0x00040000 on in readHeader, and always in
 * readX3iHeader. update goes the other way, writing mark bits and rotation at fixed offsets in the
 * main header and at the same offsets past each x3fDataList item's HeadOffset.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    using System.Linq;

    using Dortanex.PhotoPro.Common;

    /// <summary>
    /// Holds no fields; every result is written into the passed ImageFileInfo and the reader's
    /// byteOrder.
    /// </summary>
    public class FileIOHeader
    {
        /// <summary>
        /// return headerSection
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public EmReturn readHeader(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo,
            bool bSkip = false)
        {
            EmReturn emRet = EmReturn.OK;

            uint version = 0;
            emRet = this.getVersion(fileRead, ref version);
            fileInfo.version = version;

            // From version 0x00040000 on, 4 bytes of byte order and 8 bytes of process version sit
            // between the version and the identifier; older headers go straight from version to
            // identifier. Only the process-version status can cause an early return here, because
            // the version and byte-order statuses are overwritten.
            if (0x00040000u <= fileInfo.version)
            {
                // バイトオーダ取得
                emRet = this.getEndiannessType(fileRead, fileInfo);

                // プロセスバージョン取得
                emRet = this.getProcessVersion(fileRead, fileInfo);

                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }

            // The byte order is applied only now, so the version and byte-order words were read
            // with the reader's earlier setting. For older versions, fileInfo.x3fByteOrder keeps
            // whatever value it already held.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // 画像固有IDの取得
            emRet = this.getUniqueIdentifier(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // フレームIDの取得
            emRet = this.getMarkBits(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ高さ取得
            emRet = this.getImageRows(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ幅取得
            emRet = this.getImageColumns(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 回転情報取得
            emRet = this.getRotation(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // ヘッダExt情報を正しく読めているか
            FileIOcHeaderExtended headerExtended = new FileIOcHeaderExtended();
            // The returned status is the extended reader's result. bSkip is passed on unchanged.
            emRet = headerExtended.readHeaderExtended(fileRead, fileInfo, bSkip);

            return emRet;
        }

        public EmReturn readHeader(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo,
            uint offset)
        {
            // Same sequence as the other readHeader, but the version word is read at offset
            // instead of at byte 4, and the extended reader receives the position four bytes
            // earlier. Example: offset 0x1004 passes 0x1000.
            EmReturn emRet = EmReturn.OK;

            uint version = 0;
            emRet = this.getVersion(fileRead, offset, ref version);
            fileInfo.version = version;

            if (0x00040000u <= fileInfo.version)
            {
                // バイトオーダ取得
                emRet = this.getEndiannessType(fileRead, fileInfo);

                // プロセスバージョン取得
                emRet = this.getProcessVersion(fileRead, fileInfo);

                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // 画像固有IDの取得
            emRet = this.getUniqueIdentifier(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // フレームIDの取得
            emRet = this.getMarkBits(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ高さ取得
            emRet = this.getImageRows(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ幅取得
            emRet = this.getImageColumns(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 回転情報取得
            emRet = this.getRotation(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // ヘッダExt情報を正しく読めているか
            FileIOcHeaderExtended headerExtended = new FileIOcHeaderExtended();
            emRet = headerExtended.readHeaderExtended(fileRead, fileInfo, offset - 4);

            return emRet;
        }

        public EmReturn readX3iHeader(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo,
            bool bSkip = false)
        {
            // Unlike readHeader, this reads byte order and process version whatever the version
            // value. It also reads the frame number and sort table after rotation and before the
            // extended part.
            EmReturn emRet = EmReturn.OK;

            uint version = 0;
            emRet = this.getVersion(fileRead, ref version);
            fileInfo.version = version;

            // バイトオーダ取得
            emRet = this.getEndiannessType(fileRead, fileInfo);

            // プロセスバージョン取得
            emRet = this.getProcessVersion(fileRead, fileInfo);

            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            // 画像固有IDの取得
            emRet = this.getUniqueIdentifier(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // フレームIDの取得
            emRet = this.getMarkBits(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ高さ取得
            emRet = this.getImageRows(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 画像データ幅取得
            emRet = this.getImageColumns(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // 回転情報取得
            emRet = this.getRotation(fileRead, fileInfo);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // ソート取得
            emRet = this.getSortData(fileRead, fileInfo);
            // The sort data sits right after rotation, so it must be read here, before the
            // extended reader takes over the position.
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // ヘッダExt情報を正しく読めているか
            FileIOcHeaderExtended headerExtended = new FileIOcHeaderExtended();
            emRet = headerExtended.readHeaderExtended(fileRead, fileInfo, bSkip);

            return emRet;
        }

        private EmReturn getVersion(FileIOReadWrite fileRead, ref uint version)
        {
            // The version is the 32-bit word at byte 4. This seek also positions the reader for
            // every field read after it.
            return fileRead.readValue(4, ref version);
        }

        private EmReturn getVersion(FileIOReadWrite fileRead, uint offset, ref uint version)
        {
            return fileRead.readValue(offset, ref version);
        }

        private EmReturn getEndiannessType(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // バイトオーダー
            uint seekvalue = 0;

            emRet = fileRead.readValue(ref seekvalue);
            // The raw word is stored and cast directly to EmByteOrder, so no value is rejected
            // here; an unexpected number becomes an unnamed enum value.
            fileInfo.FileHeader.endiannessType = seekvalue;

            // バイトオーダー設定
            fileInfo.x3fByteOrder = (EmByteOrder)seekvalue;

            return emRet;
        }

        private EmReturn getProcessVersion(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            ushort processmajorVersion = 0;
            ushort processminorVersion = 0;
            ushort processRevision = 0;
            ushort processBuildVersion = 0;

            // Four consecutive 16-bit values, 8 bytes in all. FileHeader is assigned only after
            // all four reads succeed, so a failure leaves its earlier values untouched.
            emRet = fileRead.readValue(ref processmajorVersion);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            emRet = fileRead.readValue(ref processminorVersion);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            emRet = fileRead.readValue(ref processRevision);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            emRet = fileRead.readValue(ref processBuildVersion);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.FileHeader.processMajorVersion = processmajorVersion;
            fileInfo.FileHeader.processMinorVersion = processminorVersion;
            fileInfo.FileHeader.processRevision = processRevision;
            fileInfo.FileHeader.processBuildVersion = processBuildVersion;

            return emRet;
        }

        /// <summary>
        /// 画像固有IDの取得
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <returns></returns>
        private EmReturn getUniqueIdentifier(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            // The number of bytes consumed is the length of the preallocated
            // FileHeader.uniqueIdentifier array, which fixes where the mark bits start.
            byte[] readbuf = new byte[fileInfo.FileHeader.uniqueIdentifier.Length];

            emRet = fileRead.readBytes(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            System.Buffer.BlockCopy(readbuf, 0, fileInfo.FileHeader.uniqueIdentifier, 0, readbuf.Length);

            // UniqueIDIfdEntry格納
            IfdEntry entry = new IfdEntry();
            // The IFD copy holds one Value element per identifier byte, and count ends equal to
            // the array length.
            entry.tagId = 0x01000005u;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.count = 0;
            for (int index = 0; index < readbuf.Length; index++)
            {
                entry.Value.Add(readbuf[index]);
                entry.count++;
            }

            fileInfo.IfdInfo.addEntry(entry);

            return emRet;
        }

        /// <summary>
        /// フレームIDの取得
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <returns></returns>
        private EmReturn getMarkBits(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            uint readbuf = 0;

            emRet = fileRead.readValue(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.FileHeader.markBits = readbuf;

            // FrameIDIfdEntry格納
            IfdEntry entry = new IfdEntry();
            // Tag 0x01000001 holds the mark bits as one LONG value. It is the same id that update
            // looks for to write mark bits back.
            entry.tagId = 0x01000001u;
            entry.fieldType = EmFieldType.LONG;
            entry.count = 1;
            entry.Value.Add(readbuf);
            fileInfo.IfdInfo.addEntry(entry);

            return emRet;
        }

        /// <summary>
        /// 画像データ高さ取得
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <returns></returns>
        private EmReturn getImageRows(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            uint readbuf = 0;

            emRet = fileRead.readValue(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.FileHeader.imageRows = readbuf;

            return emRet;
        }

        /// <summary>
        /// 画像データ幅取得
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <returns></returns>
        private EmReturn getImageColumns(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            uint readbuf = 0;

            emRet = fileRead.readValue(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.FileHeader.imageColumns = readbuf;

            return emRet;
        }

        /// <summary>
        /// 回転情報取得
        /// </summary>
        /// <param name="fileRead">Read専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <returns></returns>
        private EmReturn getRotation(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;
            uint readbuf = 0;

            emRet = fileRead.readValue(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            fileInfo.FileHeader.imageRotation = readbuf;

            // ImageRotationIfdEntry格納
            IfdEntry entry = new IfdEntry();
            // Tag 0x01000002 mirrors the rotation word; update uses this id to write rotation
            // back.
            entry.tagId = 0x01000002u;
            entry.fieldType = EmFieldType.LONG;
            entry.count = 1;
            entry.Value.Add(readbuf);
            fileInfo.IfdInfo.addEntry(entry);

            return emRet;
        }

        private EmReturn getSortData(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // フレームNo.情報取得
            byte[] readbuf = new byte[fileInfo.FileHeader.frameNum.Length];
            // The frame number and sort table are read back to back, with their lengths taken from
            // FileHeader's arrays.
            emRet = fileRead.readBytes(ref readbuf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            System.Buffer.BlockCopy(readbuf, 0, fileInfo.FileHeader.frameNum, 0, readbuf.Length);

            // ソート情報取得
            byte[] readbuf2 = new byte[fileInfo.FileHeader.sortTable.Length];
            emRet = fileRead.readBytes(ref readbuf2);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            System.Buffer.BlockCopy(readbuf2, 0, fileInfo.FileHeader.sortTable, 0, readbuf2.Length);

            // The buffer for tag 0x01000006 is sized for both arrays. The frame number is copied
            // from index 0 and the sort table from index 1, and the whole buffer becomes the tag's
            // byte values.
            byte[] readbuf3 = new byte[fileInfo.FileHeader.frameNum.Length + fileInfo.FileHeader.sortTable.Length];
            System.Buffer.BlockCopy(readbuf, 0, readbuf3, 0, fileInfo.FileHeader.frameNum.Length);
            System.Buffer.BlockCopy(readbuf2, 0, readbuf3, 1, fileInfo.FileHeader.sortTable.Length);

            // SortIfdEntry格納
            IfdEntry entry = new IfdEntry();
            entry.tagId = 0x01000006u;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.count = 0;
            for (int index = 0; index < readbuf3.Length; index++)
            {
                entry.Value.Add(readbuf3[index]);
                entry.count++;
            }

            fileInfo.IfdInfo.addEntry(entry);

            return emRet;
        }

        /// <summary>
        /// ヘッダーセクション書き込み
        /// </summary>
        /// <param name="fileUpdate">Write専用FileIOReadWriteクラス</param>
        /// <param name="fileInfo">ImageFileInfo</param>
        /// <param name="tagInfo">Ifd</param>
        /// <returns></returns>
        public EmReturn update(
            FileIOReadWrite fileUpdate,
            ImageFileInfo fileInfo,
            Ifd tagInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // Each block acts only when its tag is present. tag.Value[0] is cast to uint, so a
            // present tag must carry at least one value.
            if (tagInfo.list.ContainsKey(0x01000001u))
            {
                IfdEntry tag;
                tag = tagInfo.list[0x01000001u];
                uint offset = 0;

                // The offsets follow the read order. With the version at 4, the longer header adds
                // 12 bytes of byte order and process version, so a 16-byte identifier puts the
                // mark bits at 36, and at 24 without those 12 bytes. FOVi files use the longer
                // offsets whatever their version.
                if (0x00040000u <= fileInfo.version ||
                    fileInfo.FileType == EmFileType.FOVi)
                {
                    offset = 36;
                }
                else
                {
                    offset = 24;
                }

                fileUpdate.writeValue(offset, (uint)tag.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, (uint)tag.Value[0]);

                // For each extra data block, only bit 1 (0x2) is synced to the new main value, and
                // its other mark bits keep their own values. Example: new 0x5 and block 0x7 give
                // 0x5; new 0x2 and block 0x1 give 0x3.
                for (int index = 0; index < fileInfo.x3fDataList.Count(); index++)
                {
                    uint val = 0;
                    fileInfo.x3fDataList[index].getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref val);

                    if (((uint)tag.Value[0] & 0x00000002) == 0)
                    {
                        val &= 0xFFFFFFFD;
                    }
                    else
                    {
                        val |= 0x00000002;
                    }

                    // Each block's field is written at the same offset relative to its HeadOffset,
                    // and the block's cached tag value is updated to match.
                    fileUpdate.writeValue(offset + fileInfo.x3fDataList[index].HeadOffset, val);
                    fileInfo.x3fDataList[index].setTagValue(EmTagID.TAG_HEAD_MARK_BITS, val);
                }
            }

            // ExtTagMarkBitsが設定入力されていた場合は設定値を使用する
            if (tagInfo.list.ContainsKey(0x0008002Fu))
            {
                // This runs after the block above, so when both tags are given its value wins for
                // the main header. The x3fDataList blocks keep what the loop above wrote.
                IfdEntry tag;
                tag = tagInfo.list[0x0008002Fu];
                uint offset = 0;

                if (0x00040000u <= fileInfo.version ||
                    fileInfo.FileType == EmFileType.FOVi)
                {
                    offset = 36;
                }
                else
                {
                    offset = 24;
                }

                fileUpdate.writeValue(offset, (uint)tag.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, (uint)tag.Value[0]);
            }

            // Rotation lies three words after the mark bits, at 48 or 36. Unlike the mark bits,
            // the whole value is copied into every block.
            if (tagInfo.list.ContainsKey(0x01000002u))
            {
                IfdEntry tag;
                tag = tagInfo.list[0x01000002u];
                uint offset = 0;

                if (0x00040000u <= fileInfo.version ||
                    fileInfo.FileType == EmFileType.FOVi)
                {
                    offset = 48;
                }
                else
                {
                    offset = 36;
                }

                fileUpdate.writeValue(offset, (uint)tag.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, (uint)tag.Value[0]);

                for (int index = 0; index < fileInfo.x3fDataList.Count(); index++)
                {
                    fileUpdate.writeValue(offset + fileInfo.x3fDataList[index].HeadOffset, (uint)tag.Value[0]);
                    fileInfo.x3fDataList[index].setTagValue(EmTagID.TAG_HEAD_ROTATION, (uint)tag.Value[0]);
                }
            }

            // emRet is never reassigned, so this returns OK; the results of the writes are not
            // checked.
            return emRet;
        }
    }
}
