/*
 * Reads and rewrites the extended header that follows the main image header, in two layouts.
 * Version 4 files and all FOVi files store a tag directory: readV4 reads an entry count, the
 * packed entries and their value area through FileIOIFD, and adds each decoded IfdEntry to
 * fileInfo.IfdInfo. Older V2/V3 files store fixed-width ASCII strings plus a table of type bytes
 * and 4-byte values, which readV2xV3x turns into IfdEntry objects with fixed offsets and tag IDs.
 * The update methods go the other way, writing an Ifd back either into an SPP section found by
 * walking its section chain (V4) or into the fixed V2/V3 fields that the read path decodes again.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOcHeaderExtended
    {
        /// <summary>
        /// offset of the first header string (V2/V3)
        /// </summary>
        private const uint HEADER_STRING_1_OFFSET = 40;
        /// <summary>
        /// offset of the second header string (V2/V3)
        /// </summary>
        private const uint HEADER_STRING_2_OFFSET = 72;
        /// <summary>
        /// base tag ID of the V2/V3 extended data
        /// </summary>
        private const uint EXT_DATA_TAG_BASE = 0x02000000;
        /// <summary>
        /// base tag ID of the extended format tags
        /// </summary>
        private const uint EXTENDED_TAG_BASE = 0x08000000;

        /// <summary>
        /// expand header
        /// </summary>
        /// <param name="fileRead">FileInput/Output</param>
        /// <param name="fileInfo">object of Image information</param>
        /// <param name="bSkip">executing flag of the tag skip</param>
        /// <returns></returns>
        public EmReturn readHeaderExtended(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            // FOVi files take the V4 path whatever their version number; other files choose by
            // comparing their version with VERSION_V4_0. bSkip reaches only the V4 reader, since
            // V2/V3 reading has no skip list.
            EmReturn eRt = EmReturn.OK;

            //2012.01.21 SPP tag interpretation
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                if (EmFileFormatVersion.VERSION_V4_0 <= fileInfo.version)
                {
                    eRt = readV4(fileRead, fileInfo, bSkip);
                }
                else
                {
                    eRt = readV2xV3x(fileRead, fileInfo);
                }
            }
            else
            {
                eRt = readV4(fileRead, fileInfo, bSkip);
            }


            return eRt;
        }

        /// <summary>
        /// expand header
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public EmReturn readHeaderExtended(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint offset)
        {
            // Same version dispatch as the bSkip overload, but each reader is told where the
            // header begins: offset is added to the entry-count position for V4 and to the
            // recorded string offsets for V2/V3. No tag skipping happens on this path.
            EmReturn eRt = EmReturn.OK;

            if (fileInfo.FileType != EmFileType.FOVi)
            {
                if (EmFileFormatVersion.VERSION_V4_0 <= fileInfo.version)
                {
                    eRt = readV4(fileRead, fileInfo, offset);
                }
                else
                {
                    eRt = readV2xV3x(fileRead, fileInfo, offset);
                }
            }
            else
            {
                eRt = readV4(fileRead, fileInfo, offset);
            }


            return eRt;
        }

        /// <summary>
        /// expand header V4
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="bSkip"></param>
        /// <returns></returns>
        /// 2012.01.21 SPP tag interpretation
        private EmReturn readV4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            // Two-pass read. The first pass parses each packed entry into ifdEntry and lets cIfd
            // note the extent of the value data. The values are then read in one block, and the
            // second pass decodes each entry against that block before adding it to the tag map. A
            // count of 0 leaves both loops empty and returns OK with nothing added.
            EmReturn eRt = EmReturn.OK;
            uint ifdEntryCnt = 0;

            //-----------reads the entry number-----------------
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                // FOVi files keep the count at a different fixed position; both positions are
                // absolute here, unlike in the offset overload.
                eRt = fileRead.readValue(FileIO_HEADEREXT.ENTRY_COUNT_OFFSET, ref ifdEntryCnt);
            }
            else
            {
                eRt = fileRead.readValue(FileIO_HEADEREXT.ENTRY_COUNT_OFFSET_FOVI, ref ifdEntryCnt);
            }
            if (eRt != EmReturn.OK)
                return eRt;
            // The product is compared as long, so a corrupt, very large count is rejected against
            // ARRAY_MAX_LENGTH instead of wrapping round and passing; the buffer below is sized
            // from the same product.
            if ((long)FileIO_IFD.ENTRY_SIZE * ifdEntryCnt > FileIOConstant.ARRAY_MAX_LENGTH)
                return EmReturn.NG;

            //-----------reads the Ifd entry array----------------
            uint apd = (uint)fileRead.getPresentPosition();
            byte[] readbuf = new byte[(FileIO_IFD.ENTRY_SIZE * ifdEntryCnt)];
            // The entry array is read from the reader's current position with no offset argument,
            // so it must directly follow the count in the file.
            eRt = fileRead.readBytes(ref readbuf);
            if (eRt != EmReturn.OK)
                return eRt;

            //-----------reads the APD--------------------------
            uint apdOffset = 0;
            eRt = fileRead.readValue(ref apdOffset);

            //Allocation
            IfdEntry[] ifdEntry = new IfdEntry[ifdEntryCnt];
            for (int i = 0; i < ifdEntryCnt; i++)
            {
                ifdEntry[i] = new IfdEntry();
            }

            FileIOIFD cIfd = new FileIOIFD();
            // Both bounds start at 0 before the first pass; the value buffer allocated after the
            // loop is sized from whatever range getIFDEntry leaves in them.
            cIfd.m_ValOffsetStart = 0;
            cIfd.m_ValOffsetEnd = 0;
            uint ifdCnt = 0;

            // i steps through the byte buffer one entry at a time while ifdCnt indexes the
            // matching IfdEntry, so ifdCnt equals i / ENTRY_SIZE throughout.
            for (int i = 0; i < (FileIO_IFD.ENTRY_SIZE * ifdEntryCnt); i += FileIO_IFD.ENTRY_SIZE)
            {

                eRt = cIfd.getIFDEntry(fileRead,
                                       FileIO_APD.OFF_EXTENDED,
                                       (uint)ArchiveImageID.ARCH_ID_V4_APD,
                                       (uint)V11Flags.V11F_FORMAT_EXTENDED,
                                       readbuf,
                                       i,
                                       ifdEntry[ifdCnt],
                                       null,
                                       false,
                                       false);

                if (eRt != EmReturn.OK)
                    return eRt;

                ifdCnt++;
            }

            byte[] readValueBuf = new byte[Math.Max((cIfd.m_ValOffsetEnd - cIfd.m_ValOffsetStart), 0)];
            // Reads the whole recorded value range in one call, so the second pass receives every
            // entry's value data through readValueBuf.
            eRt = cIfd.ReadMemoryOrFile(readValueBuf, fileRead, null, cIfd.m_ValOffsetStart, cIfd.m_ValOffsetEnd, null);
            if (eRt != EmReturn.OK)
                return eRt;

            ifdCnt = 0;
            // With bSkip set, only tags listed in EnableV4HEADTagsSkip are decoded and stored;
            // every other entry is passed over, but ifdCnt still advances to stay aligned with i.
            for (int i = 0; i < (FileIO_IFD.ENTRY_SIZE * ifdEntryCnt); i += FileIO_IFD.ENTRY_SIZE)
            {
                //Skip Process
                if (bSkip && !((ICollection<uint>)TagIDConst.EnableV4HEADTagsSkip).Contains(ifdEntry[ifdCnt].tagId))
                {
                    ifdCnt++;
                    continue;
                }

                eRt = cIfd.getValue(fileRead,
                                       FileIO_APD.OFF_EXTENDED,
                                       (uint)ArchiveImageID.ARCH_ID_V4_APD,
                                       (uint)V11Flags.V11F_FORMAT_EXTENDED,
                                       readbuf,
                                       i,
                                       ifdEntry[ifdCnt],
                                       null,
                                       readValueBuf,
                                       false,
                                       false);
                // A failed getValue returns at once; an entry goes into fileInfo.IfdInfo only
                // after its value was decoded, and entries added before the failure stay there.
                if (eRt != EmReturn.OK)
                    return eRt;

                //Updates the tag-map.
                fileInfo.IfdInfo.addEntry(ifdEntry[ifdCnt]);

                ifdCnt++;
            }
            return eRt;
        }

        /// <summary>
        /// expand header V4(With offset)
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private EmReturn readV4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint offset)
        {
            // Same two-pass read as the bSkip overload, except that the count is read at offset
            // plus the fixed position, for a header that does not start at file position 0, and
            // every entry is decoded without filtering.
            EmReturn eRt = EmReturn.OK;
            uint ifdEntryCnt = 0;

            //-----------reads the entry number-----------------
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                eRt = fileRead.readValue(offset + FileIO_HEADEREXT.ENTRY_COUNT_OFFSET, ref ifdEntryCnt);
            }
            else
            {
                eRt = fileRead.readValue(offset + FileIO_HEADEREXT.ENTRY_COUNT_OFFSET_FOVI, ref ifdEntryCnt);
            }
            if (eRt != EmReturn.OK)
                return eRt;
            if ((long)FileIO_IFD.ENTRY_SIZE * ifdEntryCnt > FileIOConstant.ARRAY_MAX_LENGTH)
                return EmReturn.NG;

            //-----------reads the Ifd entry array----------------
            uint apd = (uint)fileRead.getPresentPosition();
            byte[] readbuf = new byte[(FileIO_IFD.ENTRY_SIZE * ifdEntryCnt)];
            eRt = fileRead.readBytes(ref readbuf);
            if (eRt != EmReturn.OK)
                return eRt;

            //-----------reads the APD--------------------------
            uint apdOffset = 0;
            eRt = fileRead.readValue(ref apdOffset);

            //Allocation
            IfdEntry[] ifdEntry = new IfdEntry[ifdEntryCnt];
            for (int i = 0; i < ifdEntryCnt; i++)
            {
                ifdEntry[i] = new IfdEntry();
            }

            FileIOIFD cIfd = new FileIOIFD();
            cIfd.m_ValOffsetStart = 0;
            cIfd.m_ValOffsetEnd = 0;
            uint ifdCnt = 0;

            for (int i = 0; i < (FileIO_IFD.ENTRY_SIZE * ifdEntryCnt); i += FileIO_IFD.ENTRY_SIZE)
            {

                eRt = cIfd.getIFDEntry(fileRead,
                                       FileIO_APD.OFF_EXTENDED,
                                       (uint)ArchiveImageID.ARCH_ID_V4_APD,
                                       (uint)V11Flags.V11F_FORMAT_EXTENDED,
                                       readbuf,
                                       i,
                                       ifdEntry[ifdCnt],
                                       null,
                                       false,
                                       false);
                if (eRt != EmReturn.OK)
                    return eRt;

                ifdCnt++;
            }
            byte[] readValueBuf = new byte[Math.Max((cIfd.m_ValOffsetEnd - cIfd.m_ValOffsetStart), 0)];
            eRt = cIfd.ReadMemoryOrFile(readValueBuf, fileRead, null, cIfd.m_ValOffsetStart, cIfd.m_ValOffsetEnd, null);
            if (eRt != EmReturn.OK)
                return eRt;

            ifdCnt = 0;
            for (int i = 0; i < (FileIO_IFD.ENTRY_SIZE * ifdEntryCnt); i += FileIO_IFD.ENTRY_SIZE)
            {
                eRt = cIfd.getValue(fileRead,
                                       FileIO_APD.OFF_EXTENDED,
                                       (uint)ArchiveImageID.ARCH_ID_V4_APD,
                                       (uint)V11Flags.V11F_FORMAT_EXTENDED,
                                       readbuf,
                                       i,
                                       ifdEntry[ifdCnt],
                                       null,
                                       readValueBuf,
                                       false,
                                       false);
                if (eRt != EmReturn.OK)
                    return eRt;

                //Updates the tag-map.
                fileInfo.IfdInfo.addEntry(ifdEntry[ifdCnt]);

                ifdCnt++;
            }
            return eRt;
        }

        /// <summary>
        /// expand header V2 ・V3
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private EmReturn readV2xV3x(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            // Parses the fixed V2/V3 layout by version. Each camera string of STR_CAMERA_BODY
            // bytes becomes an ASCII IfdEntry whose valueOffset records where it lives (40 for the
            // first, 72 for the second) and whose tag is ID_COMMENTER or ID_COMMENTER + 1; then
            // the extended type/value table is read. The reads carry no position and run one after
            // another from the reader's current position, so the order of the calls in each case
            // follows the file layout.
            EmReturn eRt = EmReturn.OK;
            byte[] readbuf_1 = new byte[FileIO_V2V3.STR_CAMERA_BODY];
            byte[] readbuf_2 = new byte[FileIO_V2V3.STR_CAMERA_BODY];

            IfdEntry ifdEntry;
            string readVal = null;

            //ver2.0で１つ目のcameraID,lensIDがあるとき
            //ver3.0のcameraIDがあるとき
            switch (fileInfo.version)
            {
                case EmFileFormatVersion.CANON_VER_2_0:
                case EmFileFormatVersion.OLDFOVER_2_0:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    // count and valueSize are the full fixed field width, not the length of the
                    // decoded string.
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    // Version 2.0 has one string, so the type table is one string width wide,
                    // followed by EXT_DATA_LEN_2 bytes of values.
                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY, FileIO_V2V3.EXT_DATA_LEN_2, fileInfo);
                    break;

                //ver2.1で２つ目のcameraID,lensIDがあるとき
                case EmFileFormatVersion.CANON_VER_2_1:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    eRt = fileRead.readBytes(ref readbuf_2);
                    readVal = byteToString(readbuf_2, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_2.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_2_OFFSET;
                    // The second string is stored under the next tag ID up, which updateV2xV3x
                    // looks for when writing it back.
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER + 1;

                    fileInfo.addIfdEntry(ifdEntry);
                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY, FileIO_V2V3.EXT_DATA_LEN_2, fileInfo);
                    break;

                //ver3.0、ver3.1で１つ目のcameraID,lensIDがあるとき
                case EmFileFormatVersion.CANON_VER_3_0:
                case EmFileFormatVersion.CANON_VER_3_1:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    eRt = fileRead.readBytes(ref readbuf_2);
                    readVal = byteToString(readbuf_2, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_2.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_2_OFFSET;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER + 1;

                    fileInfo.addIfdEntry(ifdEntry);
                    // Version 3.x doubles the type table to two string widths and uses the
                    // EXT_DATA_LEN_3 value block.
                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY * 2, FileIO_V2V3.EXT_DATA_LEN_3, fileInfo);
                    break;

                //2012.05.14 オリジナル拡張性改良(SPP情報記録)
                case EmFileFormatVersion.VERSION_V4_0:
                    //V4.00
                    getExtDataV4(fileRead, fileInfo);
                    break;

                default:
                    // Versions outside the listed ones report NG without reading anything.
                    eRt = EmReturn.NG;
                    break;
            }

            return eRt;
        }

        /// <summary>
        /// expand header V2 ・V3 (With offset)
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private EmReturn readV2xV3x(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint offset)
        {
            // Mirrors the overload above; offset is added only to the recorded valueOffset of each
            // string, while the bytes themselves are still read from the reader's current
            // position.
            EmReturn eRt = EmReturn.OK;
            byte[] readbuf_1 = new byte[FileIO_V2V3.STR_CAMERA_BODY];
            byte[] readbuf_2 = new byte[FileIO_V2V3.STR_CAMERA_BODY];

            IfdEntry ifdEntry;
            string readVal = null;

            //ver2.0で１つ目のcameraID,lensIDがあるとき
            //ver3.0のcameraIDがあるとき
            switch (fileInfo.version)
            {
                case EmFileFormatVersion.CANON_VER_2_0:
                case EmFileFormatVersion.OLDFOVER_2_0:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET + offset;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY, FileIO_V2V3.EXT_DATA_LEN_2, fileInfo);
                    break;

                //ver2.1で２つ目のcameraID,lensIDがあるとき
                case EmFileFormatVersion.CANON_VER_2_1:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET + offset;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    eRt = fileRead.readBytes(ref readbuf_2);
                    readVal = byteToString(readbuf_2, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_2.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_2_OFFSET + offset;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER + 1;

                    fileInfo.addIfdEntry(ifdEntry);
                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY, FileIO_V2V3.EXT_DATA_LEN_2, fileInfo);
                    break;

                //ver3.0、ver3.1で１つ目のcameraID,lensIDがあるとき
                case EmFileFormatVersion.CANON_VER_3_0:
                case EmFileFormatVersion.CANON_VER_3_1:
                    eRt = fileRead.readBytes(ref readbuf_1);
                    readVal = byteToString(readbuf_1, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_1.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_1_OFFSET + offset;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER;

                    fileInfo.addIfdEntry(ifdEntry);

                    eRt = fileRead.readBytes(ref readbuf_2);
                    readVal = byteToString(readbuf_2, FileIO_V2V3.STR_CAMERA_BODY);
                    ifdEntry = new IfdEntry();
                    ifdEntry.count = readbuf_2.Length;
                    ifdEntry.valueSize = ifdEntry.count;
                    ifdEntry.Value.Add(readVal);
                    ifdEntry.fieldType = EmFieldType.ASCII;
                    ifdEntry.valueOffset = HEADER_STRING_2_OFFSET + offset;
                    ifdEntry.tagId = (uint)TagID.ID_COMMENTER + 1;

                    fileInfo.addIfdEntry(ifdEntry);
                    getExtDataV2V3(fileRead, FileIO_V2V3.STR_CAMERA_BODY * 2, FileIO_V2V3.EXT_DATA_LEN_3, fileInfo);
                    break;

                //2012.05.14 オリジナル拡張性改良(SPP情報記録)
                case EmFileFormatVersion.VERSION_V4_0:
                    //V4.00
                    getExtDataV4(fileRead, fileInfo);
                    break;

                default:
                    eRt = EmReturn.NG;
                    break;
            }

            return eRt;
        }

        /// <summary>
        /// convert a NUL-terminated byte array to a string
        /// </summary>
        /// <param name="src"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private string byteToString(byte[] src, int len)
        {
            // Takes bytes up to the first NUL within the first len bytes, e.g. 'A','B',0,'C' with
            // len 4 gives "AB"; with no NUL all len bytes are decoded. len must not exceed
            // src.Length, or the scan indexes past the array. ASCII decoding turns bytes above
            // 0x7F into '?'.
            int count = 0;
            for (count = 0; count < len; count++)
            {
                if (src[count] == '\0')
                {
                    break;
                }
            }

            byte[] readbuf = new byte[count];
            System.Buffer.BlockCopy(src, 0, readbuf, 0, readbuf.Length);

            return System.Text.Encoding.ASCII.GetString(readbuf);
        }

        /// <summary>
        /// get extended data V2 ・V3 
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="DataTypeLen"></param>
        /// <param name="ExtDataLen"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        //2012.05.14 オリジナル拡張性改良(SPP情報記録)
        private EmReturn getExtDataV2V3(FileIOReadWrite fileRead, int DataTypeLen, int ExtDataLen, ImageFileInfo fileInfo)
        {
            // The type table holds one byte per slot and the value table 4 bytes per slot, read
            // back to back. A zero type byte marks an empty slot and is skipped, but its 4 value
            // bytes still occupy the table, so slot i always reads from extData[i * 4]. Example:
            // dataType[3] = 0x15 gives tag 0x02000015, decoded as a uint from extData[12..15].
            EmReturn eRt = EmReturn.OK;

            byte[] dataType = new byte[DataTypeLen];
            byte[] extData = new byte[ExtDataLen];
            eRt = fileRead.readBytes(ref dataType);
            eRt = fileRead.readBytes(ref extData);

            byte[] readbuf = new byte[FileIO_V2V3.EXT_HEADER_DATASIZE];
            for (int i = 0; i < dataType.Length; i++)
            {
                if (dataType[i] != 0)
                {
                    // i * 4 plus EXT_HEADER_DATASIZE must stay within ExtDataLen, otherwise
                    // BlockCopy throws; readbuf is then decoded from index 0.
                    System.Buffer.BlockCopy(extData, i * 4, readbuf, 0, readbuf.Length);

                    IfdEntry ifdEntry = new IfdEntry();
                    ifdEntry.tagId = dataType[i] + EXT_DATA_TAG_BASE;

                    // Types 0x15 and 0x16 hold unsigned integers; every other type is read as a
                    // 32-bit float. BitConverter decodes in the machine's byte order.
                    if ((EXT_DATA_TAG_BASE + 0x15 == ifdEntry.tagId) || (EXT_DATA_TAG_BASE + 0x16 == ifdEntry.tagId))
                    {
                        uint work = System.BitConverter.ToUInt32(readbuf, 0);
                        ifdEntry.fieldType = EmFieldType.LONG;
                        ifdEntry.Value.Add(work);
                    }
                    else
                    {
                        float work = System.BitConverter.ToSingle(readbuf, 0);
                        ifdEntry.fieldType = EmFieldType.FLOAT;
                        ifdEntry.Value.Add(work);
                    }

                    ifdEntry.count = 1;

                    fileInfo.IfdInfo.addEntry(ifdEntry);
                }
            }
            return eRt;
        }

        /// <summary>
        /// expand header V4
        /// </summary>
        /// <returns></returns>
        //2012.05.14 オリジナル拡張性改良(SPP情報記録)
        private EmReturn getExtDataV4(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            int eRt = 0;
            FileIOIFD cIfd = new FileIOIFD();

            return (EmReturn)eRt;
        }

        /// <summary>
        /// ImageFileInfoのIfdEntry情報で更新
        /// </summary>
        /// <param name="fileUpdate">ファイルの更新位置</param>
        /// <param name="fileInfo">目的のFileInfo情報</param>
        /// <param name="tagInfo"></param>
        /// <param name="eMode"></param>
        /// <returns></returns>
        public EmReturn update(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, EProcessMode eMode)
        {
            // With a process mode, only the V4 layout (or any FOVi file) can be updated; V2/V3
            // files get NG here, while the overload without a mode handles them.
            EmReturn eRt = EmReturn.OK;
            if ((EmFileFormatVersion.VERSION_V4_0 <= fileInfo.version) || (fileInfo.FileType == EmFileType.FOVi))
            {
                eRt = updateV4(fileUpdate, fileInfo, tagInfo, eMode);
            }
            else
            {
                eRt = EmReturn.NG;
            }
            return eRt;
        }

        public EmReturn update(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Same layout choice as the mode overload, but older versions go to updateV2xV3x
            // instead of failing.
            EmReturn eRt = EmReturn.OK;
            if ((EmFileFormatVersion.VERSION_V4_0 <= fileInfo.version) || (fileInfo.FileType == EmFileType.FOVi))
            {
                eRt = updateV4(fileUpdate, fileInfo, tagInfo);
            }
            else
            {
                eRt = updateV2xV3x(fileUpdate, fileInfo, tagInfo);
            }
            return eRt;
        }

        /// <summary>
        /// ImageFileInfoのIfdEntry情報で更新
        /// </summary>
        /// <param name="fileUpdate">ファイルの更新位置</param>
        /// <param name="fileInfo">目的のFileInfo情報</param>
        /// <param name="tagInfo"></param>
        /// <returns></returns>
        private EmReturn updateV4(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            FileIOIFD fileIFD = new FileIOIFD();

            FileIOSPP fileSpp = new FileIOSPP();
            // Chooses which SPP section to write from the file's tag mark, then delegates to
            // updateV4Data. If the tag mark cannot be read, the update returns NG without writing;
            // a group other than 1, 2 or 3 falls back to SPP1.
            uint uiSppaPos = 0;
            fileSpp.getSPPAPos(fileInfo, ref uiSppaPos);
            UInt32 tagMark = 0;

            //   2012/05/14  オリジナル拡張性改良(SPP情報記録)
            EmTagKind eTagKind = EmTagKind.TAG_KIND_SPP1;
            E_SPPA_SELECT_GROUP eSecGroup = E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1;
            // Bit 1 (0x02) of the tag mark decides the lookup: when set, the last section is found
            // in EM_ALL_PROCESS mode, otherwise in EM_NORMAL_PROCESS mode.
            if (true == FileIOUtility.getFileTagMarkValue(fileInfo, ref tagMark))
            {
                //「１」ビットが立っているか
                if (0 < (tagMark & 0x02))
                {
                    //最終セクション「２」を取得
                    eSecGroup = fileSpp.getLastSection(fileInfo, EProcessMode.EM_ALL_PROCESS);
                }
                else
                {
                    //最終セクション「１」を取得
                    eSecGroup = fileSpp.getLastSection(fileInfo, EProcessMode.EM_NORMAL_PROCESS);
                }
                switch (eSecGroup)
                {
                    case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1:
                        eTagKind = EmTagKind.TAG_KIND_SPP1;
                        break;
                    case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_2:
                        eTagKind = EmTagKind.TAG_KIND_SPP2;
                        break;
                    case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_3:
                        eTagKind = EmTagKind.TAG_KIND_SPP3;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                return EmReturn.NG;
            }

            return updateV4Data(fileUpdate, fileInfo, tagInfo, uiSppaPos, eTagKind);
        }

        private EmReturn updateV4(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, Common.EProcessMode eMode)
        {
            // Same as the overload above without the tag-mark step: the caller's mode picks the
            // last section directly, and groups 1 to 3 map to SPP1 to SPP3 with SPP1 as fallback.
            FileIOSPP fileSpp = new FileIOSPP();
            uint uiSppaPos = 0;
            fileSpp.getSPPAPos(fileInfo, ref uiSppaPos);

            EmTagKind eTagKind = EmTagKind.TAG_KIND_SPP1;

            //最終セクションを取得
            E_SPPA_SELECT_GROUP eSecGroup = E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1;
            eSecGroup = fileSpp.getLastSection(fileInfo, eMode);
            switch (eSecGroup)
            {
                case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1:
                    eTagKind = EmTagKind.TAG_KIND_SPP1;
                    break;
                case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_2:
                    eTagKind = EmTagKind.TAG_KIND_SPP2;
                    break;
                case E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_3:
                    eTagKind = EmTagKind.TAG_KIND_SPP3;
                    break;
                default:
                    break;
            }

            return updateV4Data(fileUpdate, fileInfo, tagInfo, uiSppaPos, eTagKind);
        }

        private EmReturn updateV4Data(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, uint uiSPPAOffset, EmTagKind eTagKind)
        {
            // Writes each tag of tagInfo into the chosen SPP section. A tag is written only if
            // fileInfo already holds an entry for it, and that entry's valueOffset is first copied
            // into tagInfo so the write uses the position already known for the file. The returned
            // code is that of the last write, or OK if none was made.
            EmReturn eRt = EmReturn.OK;

            FileIOIFD cIfd = new FileIOIFD();

            FileIOSPP fileSpp = new FileIOSPP();

            long ifdOffset = 0;
            long valOffset = 0;
            // ifdOffset becomes the absolute start of the section's entry array and valOffset the
            // start of its value area relative to the SPPA position.
            eRt = getSectionEntryFieldPosition(fileUpdate, uiSPPAOffset, eTagKind, ref ifdOffset, ref valOffset);
            if (eRt != EmReturn.OK)
                return eRt;

            fileUpdate.seek(ifdOffset);
            UInt16 tagID = 0;
            foreach (var ifdTag in tagInfo.list)
            {
                IfdEntry entry = fileInfo.fineIfdEntry(ifdTag.Key);
                if (entry != null)
                {
                    if (entry.valueOffset != ifdTag.Value.valueOffset)
                    {
                        ifdTag.Value.valueOffset = entry.valueOffset;
                    }
                    // The key's low 16 bits are the tag number within the section; the entry slot
                    // is its defined index times 12 bytes per entry, e.g. an index of 3 puts the
                    // slot 36 bytes into the array.
                    tagID = (UInt16)(ifdTag.Key & 0x0000FFFF);
                    uint ifdOffsetTmp = (uint)(fileSpp.getX3FTagDefineIndex(tagID) * 12);
                    // valOffset is passed by reference so setField_fromIFD can move it on for the
                    // next tag's value.
                    eRt = cIfd.setField_fromIFD(fileUpdate, ifdOffsetTmp, (uint)ArchiveImageID.ARCH_ID_V4_APD, tagID, entry.fieldType, (uint)ifdTag.Value.count, ifdTag.Value, ifdOffset, ref valOffset);
                }
            }

            return eRt;
        }

        private EmReturn getSectionEntryFieldPosition(FileIOReadWrite fileUpdate, uint uiSppaPos, EmTagKind eTagKind, ref long lEntryOffset, ref long lValueOffset)
        {
            // Walks the SPP section chain from the SPPA section. Each section sits at uiNextOffset
            // from uiSppaPos and holds a leading 4-byte word, a 4-byte entry count, count entries
            // of 12 bytes, then a 4-byte offset of the next section, also relative to uiSppaPos.
            // The first section is 20 bytes in. The loop steps EmTagKind values by 0x10000, so it
            // relies on consecutive kinds being that far apart.
            uint uiEntryCnt = 0;
            uint uiNextOffset = 20;
            EmReturn eRt = EmReturn.OK;

            lEntryOffset = uiSppaPos;

            //eTagKindの位置までループ
            for (uint tagID = (uint)EmTagKind.TAG_KIND_SPPA; tagID <= (uint)eTagKind; tagID += 0x00010000)
            {
                //エントリ数ゲット
                uiEntryCnt = 0;
                // The count is the second word of the section header, at +4.
                eRt = fileUpdate.readValue(lEntryOffset + uiNextOffset + 4, ref uiEntryCnt);
                if (EmReturn.OK != eRt)
                {
                    return eRt;
                }
                // The position is taken just after the 4-byte count, so adding count * 12 lands on
                // the next-section word. Trace for the SPPA section alone, with uiSppaPos 1000 and
                // 5 entries: count read at 1024, position 1028, lValueOffset 1088, then 1092 after
                // the +4, returned as 92; lEntryOffset ends at 1000 + 20 + 8 = 1028, the first
                // entry.
                lValueOffset = fileUpdate.getPresentPosition() + (uiEntryCnt * 12);

                // The next offset is followed only for sections before the target, so uiNextOffset
                // still describes the target section when the loop ends.
                if (tagID < (uint)eTagKind)
                {
                    //Next Offset
                    eRt = fileUpdate.readValue(lValueOffset, ref uiNextOffset);
                    if (EmReturn.OK != eRt)
                    {
                        return eRt;
                    }
                }
                // Skips the next-section word, so the value area is taken to start right after it.
                lValueOffset += 4;
            }
            // lValueOffset is made relative to uiSppaPos, while lEntryOffset stays absolute:
            // uiSppaPos plus the target section's offset plus 8 bytes for its leading word and
            // count.
            lValueOffset -= uiSppaPos;
            lEntryOffset += (uiNextOffset + 4 + 4);

            return eRt;
        }

        private uint getNextApd(FileIOReadWrite fR, uint entryCount, uint uiOffset)
        {
            uint uiNextOffset = 0;

            uiOffset += (12 * entryCount) + 4;
            fR.readValue(uiOffset, ref uiNextOffset);

            return uiNextOffset;
        }

        private EmReturn updateV2xV3x(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Writes the V2/V3 header fields in place at fixed positions. Each camera string is
            // ASCII-encoded, truncated or zero-padded to STR_CAMERA_BODY bytes and written at 40,
            // or at 72 for the second string, which only versions 2.1, 3.0 and 3.1 have. The
            // stored value must be a string, since Value[0] is cast directly.
            EmReturn eRt = EmReturn.OK;

            //compare the CAMER_ID and LENS_ID with entry,if it founds get the event value and update
            //v2xx.v3xx
            if (tagInfo.list.ContainsKey((uint)TagID.ID_COMMENTER))
            {
                IfdEntry ifdEntry = tagInfo.list[(uint)TagID.ID_COMMENTER];
                byte[] writeVal = Enumerable.Repeat((byte)0x00, FileIO_V2V3.STR_CAMERA_BODY).ToArray();
                byte[] valConv = System.Text.Encoding.ASCII.GetBytes((string)ifdEntry.Value[0]);
                System.Buffer.BlockCopy(valConv, 0, writeVal, 0, Math.Min(valConv.Length, writeVal.Length));
                fileUpdate.writeBytes((long)HEADER_STRING_1_OFFSET, writeVal);
            }

            if ((FileIO_HEADEREXT.VERSION_2_1 == fileInfo.version) || (FileIO_HEADEREXT.VERSION_3_0 == fileInfo.version) || (FileIO_HEADEREXT.VERSION_3_1 == fileInfo.version))
            {
                if (tagInfo.list.ContainsKey((uint)TagID.ID_COMMENTER + 1))
                {
                    IfdEntry ifdEntry = tagInfo.list[(uint)TagID.ID_COMMENTER + 1];
                    byte[] writeVal = Enumerable.Repeat((byte)0x00, FileIO_V2V3.STR_CAMERA_BODY).ToArray();
                    byte[] valConv = System.Text.Encoding.ASCII.GetBytes((string)ifdEntry.Value[0]);
                    System.Buffer.BlockCopy(valConv, 0, writeVal, 0, Math.Min(valConv.Length, writeVal.Length));
                    fileUpdate.writeBytes((long)HEADER_STRING_2_OFFSET, writeVal);
                }
            }

            // The type table and value table are rebuilt from scratch, sized by version as the
            // reader expects; slots left unused stay zero, which getExtDataV2V3 reads as empty.
            byte[] writeExtData_1 = null;
            byte[] writeExtData_2 = null;
            if ((FileIO_HEADEREXT.VERSION_3_0 == fileInfo.version)||(FileIO_HEADEREXT.VERSION_3_1 == fileInfo.version))
            {
                writeExtData_1 = Enumerable.Repeat((byte)0x00, FileIO_V2V3.STR_CAMERA_BODY * 2).ToArray();
                writeExtData_2 = Enumerable.Repeat((byte)0x00, FileIO_V2V3.EXT_DATA_LEN_3).ToArray();
            }
            else
            {
                writeExtData_1 = Enumerable.Repeat((byte)0x00, FileIO_V2V3.STR_CAMERA_BODY).ToArray();
                writeExtData_2 = Enumerable.Repeat((byte)0x00, FileIO_V2V3.EXT_DATA_LEN_2).ToArray();
            }
            int iCnt = 0;
            foreach (var ifdTag in tagInfo.list)
            {
                // Stops once every type slot is filled; any further tags are not written.
                if (writeExtData_1.Length == iCnt)
                {
                    break;
                }
                IfdEntry ifdEntry = ifdTag.Value;
                switch (ifdEntry.tagId)
                {
                    // The comment tags and the two EXTENDED_TAG_BASE tags are not part of the
                    // type/value table and are left out of it.
                    case ((uint)TagID.ID_COMMENTER - 2):
                    case ((uint)TagID.ID_COMMENTER - 1):
                    case (uint)TagID.ID_COMMENTER:
                    case ((uint)TagID.ID_COMMENTER + 1):
                    case (EXTENDED_TAG_BASE + 1):
                    case (EXTENDED_TAG_BASE + 2):
                        break;
                    default:
                        // Only the low byte of the tag is kept, e.g. 0x02000015 is stored as 0x15,
                        // which the reader turns back into EXT_DATA_TAG_BASE + 0x15.
                        writeExtData_1[iCnt] = (byte)(ifdEntry.tagId & (uint)0x000000ff);

                        byte[] writeVal = new byte[FileIO_APD.ENTRY_VALUE_SIZE];

                        switch (ifdEntry.fieldType)
                        {
                            case EmFieldType.LONG:
                                writeVal = BitConverter.GetBytes((uint)ifdEntry.Value[0]);
                                break;
                            case EmFieldType.FLOAT:
                                writeVal = BitConverter.GetBytes((float)ifdEntry.Value[0]);
                                break;
                            default:
                                // Field types other than LONG and FLOAT go on to the next tag
                                // without advancing iCnt, so the next written tag reuses this slot
                                // and overwrites its type byte.
                                continue;
                        }
                        // swap is applied to the 4 value bytes before they are copied into slot
                        // iCnt, at byte iCnt * 4 of the value table.
                        fileUpdate.swap(writeVal);
                        System.Buffer.BlockCopy(writeVal, 0, writeExtData_2, iCnt * 4, writeVal.Length);
                        iCnt++;

                        break;
                }
            }

            long writeCount_1 = 0;
            long writeCount_2 = 0;
            // HeaderPos gives the file positions of the type table and the value table for each
            // layout; any version other than 2.1 or 3.x uses the 2.0 positions.
            if (FileIO_HEADEREXT.VERSION_2_1 == fileInfo.version)
            {
                writeCount_1 = (long)HeaderPos.V2_HED_EXT_DATA_CNT;
                writeCount_2 = (long)HeaderPos.V2_HED_EXT_DATA_TYPE;
            }
            else if ((FileIO_HEADEREXT.VERSION_3_0 == fileInfo.version)||(FileIO_HEADEREXT.VERSION_3_1 == fileInfo.version))
            {
                writeCount_1 = (long)HeaderPos.V3_HED_EXT_DATA_CNT;
                writeCount_2 = (long)HeaderPos.V3_HED_EXT_DATA_TYPE;
            }
            else
            {
                writeCount_1 = (long)HeaderPos.V2_HED_EXT_DATA_CNT_2_0;
                writeCount_2 = (long)HeaderPos.V2_HED_EXT_DATA_TYPE_2_0;
            }

            fileUpdate.writeBytes(writeCount_1, writeExtData_1);
            fileUpdate.writeBytes(writeCount_2, writeExtData_2);

            return eRt;
        }
    }
}
