/*
 * Reads the fixed-order leading header of an image file into an ImageFileInfo and mirrors selected
 * fields as IfdEntry tags in fileInfo.IfdInfo, then hands the stream to FileIOcHeaderExtended for
 * the rest of the header. Every read goes through one FileIOReadWrite, and each field is read
 * where the previous read stopped, so the calls must run in file-layout order. The version decides
 * the layout: at 262144 or above, an endianness value and a four-part process version follow it,
 * and that endianness becomes the reader's byte order for all later fields. The x3i reader always
 * reads those two fields and adds sort data before the extended header. update works the other
 * way, writing mark bits and rotation back at fixed offsets chosen by the same version test, and
 * repeating them for every embedded entry in x3fDataList at that entry's HeadOffset.
 */
using System;
using System.Linq;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no fields, so an instance carries no state between calls; all state lives in the
    /// reader's position and in the fileInfo passed in.
    /// </summary>
    public class FileIOHeader
    {
        /// <summary>
        /// ヘッダから画像情報を読み込む
        /// <para>CAM_P3_MainMemory_Organization_Spec_for_COP1_ver_1.00_100226.pdf - chapter 2</para>
        /// </summary>
        /// <param name="fileRead">ヘッダ情報</param>
        /// <param name="fileInfo">画像情報</param>
        public EmReturn readHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn errorCode = EmReturn.OK;
            uint version = 0;

            /* バージョン */
            errorCode = getVersion(fileRead, ref version);
            // The version is stored before the threshold test because update later uses
            // fileInfo.version to choose its write offsets.
            fileInfo.version = version;
            // Only files at version 262144 or above carry the endianness and process-version
            // fields here; older files go straight to the unique identifier.
            if (262144u <= fileInfo.version)
            {
                /* エンディアンタイプ */
                errorCode = getEndiannessType(fileRead, fileInfo);
                /* プロセスバージョン */
                errorCode = getProcessVersion(fileRead, fileInfo);
                if (errorCode != EmReturn.OK) return errorCode;
            }
            // Assigned on both paths, so later multi-byte reads use the file's order. For older
            // versions no endianness was read, and x3fByteOrder keeps whatever value fileInfo
            // already held. The version and endianness themselves are read before this, in the
            // reader's previous order.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            /* ユニーク識別子 */
            errorCode = getUniqueIdentifier(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* マークビット */
            errorCode = getMarkBits(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ高さ */
            errorCode = getImageRows(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ幅 */
            errorCode = getImageColumns(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* 回転情報 */
            errorCode = getRotation(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            // A fresh extended-header reader continues from the current stream position, right
            // after the rotation field, and receives bSkip unchanged.
            FileIOcHeaderExtended fileHeaderExtended = new FileIOcHeaderExtended();
            errorCode = fileHeaderExtended.readHeaderExtended(fileRead, fileInfo, bSkip);

            return errorCode;
        }

        /// <summary>
        /// ヘッダから画像情報を読み込む
        /// <para>CAM_P3_MainMemory_Organization_Spec_for_COP1_ver_1.00_100226.pdf - chapter 2</para>
        /// </summary>
        /// <param name="fileRead">ヘッダ情報</param>
        /// <param name="fileInfo">画像情報</param>
        public EmReturn readHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint offset)
        {
            EmReturn errorCode = EmReturn.OK;
            uint version = 0;

            /* バージョン */
            errorCode = getVersion(fileRead, offset, ref version);
            fileInfo.version = version;
            if (262144u <= fileInfo.version)
            {
                /* エンディアンタイプ */
                errorCode = getEndiannessType(fileRead, fileInfo);
                /* プロセスバージョン */
                errorCode = getProcessVersion(fileRead, fileInfo);
                if (errorCode != EmReturn.OK) return errorCode;
            }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            /* ユニーク識別子 */
            errorCode = getUniqueIdentifier(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* マークビット */
            errorCode = getMarkBits(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ高さ */
            errorCode = getImageRows(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ幅 */
            errorCode = getImageColumns(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* 回転情報 */
            errorCode = getRotation(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            FileIOcHeaderExtended fileHeaderExtended = new FileIOcHeaderExtended();
            // offset - 4 is handed to the extended reader, so offset is treated as the version's
            // position and must be at least 4; a smaller uint offset would wrap around to a very
            // large value.
            errorCode = fileHeaderExtended.readHeaderExtended(fileRead, fileInfo, offset - 4);

            return errorCode;
        }

        /// <summary>
        /// ヘッダから画像情報を読み込む
        /// <para>CAM_P3_MainMemory_Organization_Spec_for_COP1_ver_1.00_100226.pdf - chapter 2</para>
        /// </summary>
        /// <param name="fileRead">ヘッダ情報</param>
        /// <param name="fileInfo">画像情報</param>
        public EmReturn readX3iHeader(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn errorCode = EmReturn.OK;
            uint version = 0;

            /* バージョン */
            errorCode = getVersion(fileRead, ref version);
            fileInfo.version = version;
            /* エンディアンタイプ */
            errorCode = getEndiannessType(fileRead, fileInfo);
            /* プロセスバージョン */
            errorCode = getProcessVersion(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            /* ユニーク識別子 */
            errorCode = getUniqueIdentifier(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* マークビット */
            errorCode = getMarkBits(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ高さ */
            errorCode = getImageRows(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* イメージ幅 */
            errorCode = getImageColumns(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* 回転情報 */
            errorCode = getRotation(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            /* ソートデータ */
            errorCode = getSortData(fileRead, fileInfo);
            if (errorCode != EmReturn.OK) return errorCode;

            FileIOcHeaderExtended fileHeaderExtended = new FileIOcHeaderExtended();
            errorCode = fileHeaderExtended.readHeaderExtended(fileRead, fileInfo, bSkip);

            return errorCode;
        }

        /// <summary>
        /// バージョンの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="version"></param>
        EmReturn getVersion(FileIOReadWrite fileRead, ref uint version)
        {
            // Position 4 is fixed here, so the plain readHeader overloads expect the version 4
            // bytes into the stream.
            return fileRead.readValue(4, ref version);
        }

        /// <summary>
        /// バージョンの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="version"></param>
        EmReturn getVersion(FileIOReadWrite fileRead, uint offset, ref uint version)
        {
            return fileRead.readValue(offset, ref version);
        }

        /// <summary>
        /// エンディアンタイプの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getEndiannessType(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            uint endianness = 0;
            var errorCode = fileRead.readValue(ref endianness);

            fileInfo.FileHeader.endiannessType = endianness;
            // The raw value is cast straight to EmByteOrder, so the file must hold a number that
            // matches that enum's numbering; no range check is made.
            fileInfo.x3fByteOrder = (EmByteOrder)endianness;

            return errorCode;
        }

        /// <summary>
        /// プロセスバージョンの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getProcessVersion(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            ushort majorVersion = 0;
            ushort minorVersion = 0;
            ushort revision = 0;
            ushort buildVersion = 0;

            // Four ushort values are read in order major, minor, revision, build; the first
            // failure returns at once and leaves all four header fields unchanged.
            errorCode = fileRead.readValue(ref majorVersion);
            if (errorCode != EmReturn.OK) return errorCode;
            errorCode = fileRead.readValue(ref minorVersion);
            if (errorCode != EmReturn.OK) return errorCode;
            errorCode = fileRead.readValue(ref revision);
            if (errorCode != EmReturn.OK) return errorCode;
            errorCode = fileRead.readValue(ref buildVersion);
            if (errorCode != EmReturn.OK) return errorCode;

            fileInfo.FileHeader.processMajorVersion = majorVersion;
            fileInfo.FileHeader.processMinorVersion = minorVersion;
            fileInfo.FileHeader.processRevision = revision;
            fileInfo.FileHeader.processBuildVersion = buildVersion;

            return errorCode;
        }

        /// <summary>
        /// ユニーク識別子の取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getUniqueIdentifier(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            // The buffer size comes from the preallocated uniqueIdentifier array, so that array's
            // length fixes how many bytes are consumed; it must be allocated before this call.
            Byte[] uid = new byte[fileInfo.FileHeader.uniqueIdentifier.Length];

            errorCode = fileRead.readBytes(ref uid);
            if (errorCode != EmReturn.OK) return errorCode;

            Buffer.BlockCopy(uid, 0, fileInfo.FileHeader.uniqueIdentifier, 0, uid.Length);

            // The identifier is also published as tag 0x01000005 of type UNDEFINED with one value
            // per byte, so count ends equal to uid.Length.
            IfdEntry ifdAdd = new IfdEntry();
            ifdAdd.tagId = 0x01000005u;
            ifdAdd.fieldType = EmFieldType.UNDEFINED;
            ifdAdd.count = 0;
            for (int item = 0; item < uid.Length; item++)
            {
                ifdAdd.Value.Add(uid[item]);
                ifdAdd.count++;
            }
            fileInfo.IfdInfo.addEntry(ifdAdd);

            return errorCode;
        }

        /// <summary>
        /// マークビットの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getMarkBits(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            uint markBits = 0;

            // Mark bits, rows, columns and rotation are each read as a uint, which makes them
            // consecutive 4-byte fields; update relies on that spacing.
            errorCode = fileRead.readValue(ref markBits);
            if (errorCode != EmReturn.OK) return errorCode;

            fileInfo.FileHeader.markBits = markBits;

            // Tag 0x01000001 is the key update looks for to write the mark bits back.
            IfdEntry ifdAdd = new IfdEntry();
            ifdAdd.tagId = 0x01000001u;
            ifdAdd.fieldType = EmFieldType.LONG;
            ifdAdd.count = 1;
            ifdAdd.Value.Add(markBits);
            fileInfo.IfdInfo.addEntry(ifdAdd);

            return errorCode;
        }

        /// <summary>
        /// イメージの高さの取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getImageRows(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            uint imageRows = 0;

            errorCode = fileRead.readValue(ref imageRows);
            if (errorCode != EmReturn.OK) return errorCode;

            // Rows and columns are stored only on FileHeader; unlike mark bits and rotation, no
            // IfdEntry is added for them.
            fileInfo.FileHeader.imageRows = imageRows;

            return errorCode;
        }

        /// <summary>
        /// イメージの幅の取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getImageColumns(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            uint imageColumns = 0;

            errorCode = fileRead.readValue(ref imageColumns);
            if (errorCode != EmReturn.OK) return errorCode;

            fileInfo.FileHeader.imageColumns = imageColumns;

            return errorCode;
        }

        /// <summary>
        /// 回転情報の取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getRotation(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;

            uint imageRotation = 0;

            errorCode = fileRead.readValue(ref imageRotation);
            if (errorCode != EmReturn.OK) return errorCode;

            fileInfo.FileHeader.imageRotation = imageRotation;

            // Tag 0x01000002 is the key update looks for to write rotation back.
            IfdEntry ifdAdd = new IfdEntry();
            ifdAdd.tagId = 0x01000002u;
            ifdAdd.fieldType = EmFieldType.LONG;
            ifdAdd.count = 1;
            ifdAdd.Value.Add(imageRotation);
            fileInfo.IfdInfo.addEntry(ifdAdd);

            return errorCode;
        }

        /// <summary>
        /// ソートデータの取得
        /// <para>x3i専用</para>
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        EmReturn getSortData(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn errorCode = EmReturn.OK;
            // Both buffers take their sizes from the arrays already allocated in FileHeader, so
            // those lengths decide how many bytes of sort data are consumed.
            Byte[] frame = new byte[fileInfo.FileHeader.frameNum.Length];
            errorCode = fileRead.readBytes(ref frame);
            if (errorCode != EmReturn.OK) return errorCode;
            Buffer.BlockCopy(frame, 0, fileInfo.FileHeader.frameNum, 0, frame.Length);

            Byte[] sort = new byte[fileInfo.FileHeader.sortTable.Length];
            errorCode = fileRead.readBytes(ref sort);
            if (errorCode != EmReturn.OK) return errorCode;
            Buffer.BlockCopy(sort, 0, fileInfo.FileHeader.sortTable, 0, sort.Length);

            // The combined buffer is as long as both arrays together; frame bytes are copied from
            // index 0 and sort bytes from index 1, and the tag count ends equal to allData.Length.
            Byte[] allData = new byte[fileInfo.FileHeader.frameNum.Length + fileInfo.FileHeader.sortTable.Length];
            Buffer.BlockCopy(frame, 0, allData, 0, fileInfo.FileHeader.frameNum.Length);
            Buffer.BlockCopy(sort, 0, allData, 1, fileInfo.FileHeader.sortTable.Length);

            IfdEntry ifdAdd = new IfdEntry();
            ifdAdd.tagId = 0x01000006u;
            ifdAdd.fieldType = EmFieldType.UNDEFINED;
            ifdAdd.count = 0;
            for (int item = 0; item < allData.Length; item++)
            {
                ifdAdd.Value.Add(allData[item]);
                ifdAdd.count++;
            }
            fileInfo.IfdInfo.addEntry(ifdAdd);

            return errorCode;
        }

        /// <summary>
        /// ヘッダ情報の更新
        /// </summary>
        /// <param name="fileUpdate"></param>
        /// <param name="fileInfo"></param>
        /// <param name="tagInfo"></param>
        public EmReturn update(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn errorCode = EmReturn.OK;
            uint offset = 0;
            /* マークビットの取得 */
            if (tagInfo.list.ContainsKey(0x01000001u) == true)
            {
                IfdEntry markBits = tagInfo.list[0x01000001u];
                if(262144u <= fileInfo.version || fileInfo.FileType == EmFileType.FOVi)
                {
                    // The offset follows the read layout: the newer layout is 12 bytes longer
                    // before the mark bits (a 4-byte endianness plus four 2-byte process-version
                    // fields), so mark bits move from 24 to 36.
                    offset = 36;
                }
                else
                {
                    offset = 24;
                }
                fileUpdate.writeValue(offset, (uint)markBits.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, (uint)markBits.Value[0]);

                // The top-level offset choice is reused for every embedded entry, shifted by that
                // entry's HeadOffset; the entries are tested against the outer file's version and
                // type, not their own.
                for (int item = 0; item < fileInfo.x3fDataList.Count(); item++)
                {
                    uint fileMarkibit = 0;
                    fileInfo.x3fDataList[item].getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref fileMarkibit);

                    // Only bit value 2 is copied from the new mark bits; the entry's other bits
                    // stay as they were. Example: stored 0x5 with new 0x2 gives 0x7, and stored
                    // 0x7 with new 0x1 gives 0x5.
                    if ((((uint)markBits.Value[0]) & 2u) == 0)
                    {
                        fileMarkibit &= 0xFFFFFFFDu;
                    }
                    else
                    {
                        fileMarkibit |= 2u;
                    }

                    fileUpdate.writeValue(offset + fileInfo.x3fDataList[item].HeadOffset, fileMarkibit);
                    fileInfo.x3fDataList[item].setTagValue(EmTagID.TAG_HEAD_MARK_BITS, fileMarkibit);
                }
            }

            // Tag 0x0008002F writes to the same header position and tag value as the mark-bits
            // branch above, but only to the top-level header, not to the embedded entries.
            if(tagInfo.list.ContainsKey(0x0008002Fu) == true)
            {
                IfdEntry markBits = tagInfo.list[0x0008002Fu];
                if (262144u <= fileInfo.version || fileInfo.FileType == EmFileType.FOVi)
                {
                    offset = 36;
                }
                else
                {
                    offset = 24;
                }
                fileUpdate.writeValue(offset, (uint)markBits.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, (uint)markBits.Value[0]);
            }

            /* 回転情報の取得 */
            if (tagInfo.list.ContainsKey(0x01000002u) == true)
            {
                IfdEntry rotation = tagInfo.list[0x01000002u];
                if (262144u <= fileInfo.version || fileInfo.FileType == EmFileType.FOVi)
                {
                    // Rotation lies 12 bytes past the mark bits, after the 4-byte mark-bits, rows
                    // and columns fields, so its offset is 48 in the newer layout and 36 in the
                    // older one.
                    offset = 48;
                }
                else
                {
                    offset = 36;
                }
                fileUpdate.writeValue(offset, (uint)rotation.Value[0]);
                fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, (uint)rotation.Value[0]);
                // Unlike mark bits, rotation is copied whole into each embedded entry, overwriting
                // its previous value.
                for (int item = 0; item < fileInfo.x3fDataList.Count(); item++)
                {
                    fileUpdate.writeValue(offset + fileInfo.x3fDataList[item].HeadOffset, (uint)rotation.Value[0]);
                    fileInfo.x3fDataList[item].setTagValue(EmTagID.TAG_HEAD_ROTATION, (uint)rotation.Value[0]);
                }
            }
            // writeValue results are not examined, so this returns the initial OK whatever happens
            // during the writes.
            return errorCode;
        }
    }
}
