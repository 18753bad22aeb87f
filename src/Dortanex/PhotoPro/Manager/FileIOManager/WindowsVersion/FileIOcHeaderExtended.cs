/*
 * Reads and rewrites the extended header of an image file in one of two layouts: an entry-table
 * layout, used when the version value is 0x40000 or higher or when the file type is FOVi, and a
 * fixed layout of byte arrays for the 2.x and 3.x versions. The public read methods dispatch on
 * file type and version, decode entries and add IfdEntry objects to the ImageFileInfo. The update
 * methods pick a section from the file's mark value or a given mode, walk the linked sections from
 * the SPPA position to find its entry table, and write each requested tag there. For the fixed
 * layout they write the camera ID, the LED string and packed type and value arrays at fixed
 * offsets.
 */
using System;
using System.Text;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessing;
using System.Linq;


namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// @brief Manager class for HEADER.
    public class FileIOcHeaderExtended
    {
        /// @brief HEADERを、ファイルから読み込みます。
        /// @param fileRead 入力ストリーム
        /// @param fileInfo ファイル情報
        /// @param bSkip    Skip
        /// @retval EM_RET_OK      正常終了
        /// @retval EM_RET_NOMEM   ヒープエラー
        /// @retval EM_RET_ERROR   エラー発生
        /// @retval EM_RET_FOPEN   ファイルのOpenができない
        /// @retval EM_RET_FREAD   ファイルのReadができない
        /// @retval EM_RET_PARAM   ファイルフォーマットエラー
        public EmReturn readHeaderExtended(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            // FOVi files always take the entry-table reader, whatever their version value. Other
            // files choose a reader by version.
            EmReturn eRet = EmReturn.OK;

            //読み込み中
            if (EmFileType.FOVi != fileInfo.FileType)
            {
                // 0x40000 marks version 4.0, so a value such as 0x30001 is below it and takes the
                // fixed-layout reader. The update methods test the same threshold written as
                // 262144.
                if (0x40000 <= fileInfo.version)    //バージョンが4.0以上
                {
                    //バージョン4.0の読込
                    eRet = readV4(fileRead, fileInfo, bSkip);
                }
                else
                {
                    //バージョン2.0、3.0の読込
                    eRet = readV2xV3x(fileRead, fileInfo);
                }
            }
            else
            {
                // バージョン4.0の読込
                eRet = readV4(fileRead, fileInfo, bSkip);
            }

            return eRet;
        }    /* [] END OF FUNCTION */

        /// @brief HEADERを、メモリから読み込みます。
        /// @param fileRead   入力ストリーム
        /// @param fileInfo   ファイル情報
        /// @param offset     読み込み開始位置
        /// @retval EM_RET_OK      正常終了
        /// @retval EM_RET_NOMEM   ヒープエラー
        /// @retval EM_RET_ERROR   エラー発生
        /// @retval EM_RET_FOPEN   ファイルのOpenができない
        /// @retval EM_RET_FREAD   ファイルのReadができない
        /// @retval EM_RET_PARAM   ファイルフォーマットエラー
        public EmReturn readHeaderExtended(FileIOReadWrite fileRead,ImageFileInfo fileInfo, uint offset)
        {
            // This overload behaves like the one above, but the readers it calls add offset to the
            // header positions. The entry-table reader here also has no skip filter.
            EmReturn eRet = EmReturn.OK;

            //読み込み中
            if (EmFileType.FOVi != fileInfo.FileType)
            {
                // The branch choice is identical to the other overload; only the position
                // arguments differ.
                if (0x40000 <= fileInfo.version)    //バージョンが4.0以上
                {
                    //バージョン4.0の読込
                    eRet = readV4(fileRead, fileInfo, offset);
                }
                else
                {
                    //バージョン2.0、3.0の読込
                    eRet = readV2xV3x(fileRead, fileInfo, offset);
                }
            }
            else
            {
                // バージョン4.0の読込
                eRet = readV4(fileRead, fileInfo, offset);
            }

            return eRet;
        }    /* [] END OF FUNCTION */


        //バージョン4の読み込み
        private EmReturn readV4(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            // Entries are read in two passes over one 12-byte-per-entry table. The first pass
            // decodes each entry and widens the value range held by fileIFD. The second pass reads
            // the values from one shared buffer and stores the entries in fileInfo.IfdInfo.
            EmReturn eRet = EmReturn.OK;
            uint uiEntryCount = 0;

            // The entry count is read at an absolute position, 52 for most files and 68 for FOVi,
            // so a different header size changes only this constant.
            if (EmFileType.FOVi != fileInfo.FileType)
            {
                eRet = fileRead.readValue(52, ref uiEntryCount);
            }
            else
            {
                eRet = fileRead.readValue(68, ref uiEntryCount);
            }
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }
            // The table size is computed in 64 bits so that a large count cannot wrap. A count of
            // 0x20000000 gives 0x180000000 bytes, above int.MaxValue, so the method returns NG
            // before allocating. Passing this check also keeps the uint products in the later loop
            // bounds within int range.
            if ((ulong)uiEntryCount * 12UL > (ulong)int.MaxValue)
            {
                return EmReturn.NG;
            }



            //フィールドの情報
            uint position = (uint)fileRead.getPresentPosition();
            // The entry table is read from the stream's current position, which the count read has
            // just set.
            byte[] buffer = new byte[uiEntryCount * 12];
            eRet = fileRead.readBytes(ref buffer);
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }

            uint uilinkIFD = 0;
            eRet = fileRead.readValue(ref uilinkIFD);

            // Every slot is filled with a fresh IfdEntry first, because getIFDEntry and getValue
            // fill the object they are given rather than returning one.
            IfdEntry[] entry = new IfdEntry[uiEntryCount];
            for (int loop = 0; loop < uiEntryCount; loop++)
                entry[loop] = new IfdEntry();

            // The value range starts at zero. After the first pass, m_ValOffsetStart and
            // m_ValOffsetEnd bound the bytes that workBuffer must cover.
            FileIOIFD fileIFD = new FileIOIFD();
            fileIFD.m_ValOffsetStart = 0;
            fileIFD.m_ValOffsetEnd = 0;

            uint index = 0;
            // i walks the raw table in 12-byte steps while index counts entries, so i is always 12
            // times index. With 3 entries, i takes 0, 12 and 24. Any decode failure ends the read
            // before values are fetched.
            for (int i = 0; i < uiEntryCount * 12; i += 12)
            {
                eRet = fileIFD.getIFDEntry(fileRead, 0, 2u, 0x08000000u, buffer, i, entry[index], null, false, false);
                if (eRet != EmReturn.OK)
                {
                    return eRet;
                }
                index++;
            }

            // All values stored outside the entries are fetched with one ReadMemoryOrFile call
            // into workBuffer, which spans m_ValOffsetStart to m_ValOffsetEnd. The second pass
            // then resolves each entry's value from this buffer.
            byte[] workBuffer = new byte[Math.Max(fileIFD.m_ValOffsetEnd - fileIFD.m_ValOffsetStart, 0)];
            eRet = fileIFD.ReadMemoryOrFile(workBuffer, fileRead, null, fileIFD.m_ValOffsetStart, fileIFD.m_ValOffsetEnd, null);
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }

            index = 0;
            for (int i = 0; i < uiEntryCount * 12; i += 12)
            {
                // When bSkip is set, only tags listed in EnableV4HEADTagsSkip get a value and are
                // stored. index is still advanced for a skipped tag so that it stays in step with
                // i.
                if (bSkip && !TagIDConst.EnableV4HEADTagsSkip.Contains(entry[index].tagId))
                {
                    index++;
                    continue;
                }
                
                eRet = fileIFD.getValue(fileRead, 0, 2u, 0x08000000u, buffer, i, entry[index], null, workBuffer, false, false);
                if (eRet != EmReturn.OK)
                {
                    return eRet;
                }

                // Only entries whose value was read without error reach fileInfo. A failure
                // part-way leaves the earlier entries already added.
                fileInfo.IfdInfo.addEntry(entry[index]);

                index++;
            }

            return eRet;
        }    /* [] END OF FUNCTION */

        //バージョン4の読み込み
        private EmReturn readV4(FileIOReadWrite fileRead,ImageFileInfo fileInfo, uint offset)
        {
            EmReturn eRet = EmReturn.OK;
            uint uiEntryCount = 0;

            // The count sits 52 or 68 bytes after offset, which lets the header be read when it
            // starts somewhere other than position 0.
            if (EmFileType.FOVi != fileInfo.FileType)
            {
                eRet = fileRead.readValue(offset+52, ref uiEntryCount);
            }
            else
            {
                eRet = fileRead.readValue(offset+68,ref uiEntryCount);
            }
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }
            if ((ulong)uiEntryCount * 12UL > (ulong)int.MaxValue)
            {
                return EmReturn.NG;
            }

            //フィールドの情報
            uint position = (uint)fileRead.getPresentPosition();
            byte[] buffer = new byte[uiEntryCount * 12];
            eRet = fileRead.readBytes(ref buffer);
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }

            uint uilinkIFD = 0;
            eRet = fileRead.readValue(ref uilinkIFD);

            IfdEntry[] entry = new IfdEntry[uiEntryCount];
            for (int loop = 0; loop < uiEntryCount; loop++)
                entry[loop] = new IfdEntry();

            FileIOIFD fileIFD = new FileIOIFD();
            fileIFD.m_ValOffsetStart = 0;
            fileIFD.m_ValOffsetEnd = 0;

            uint index = 0;
            for (int i = 0; i < uiEntryCount * 12; i += 12)
            {
                eRet = fileIFD.getIFDEntry(fileRead, 0, 2u, 0x08000000u, buffer, i, entry[index], null, false, false);
                if (eRet != EmReturn.OK)
                {
                    return eRet;
                }
                index++;
            }

            // The shared value buffer is sized and filled exactly as in the other entry-table
            // reader.
            byte[] workBuffer = new byte[Math.Max(fileIFD.m_ValOffsetEnd - fileIFD.m_ValOffsetStart, 0)];
            eRet = fileIFD.ReadMemoryOrFile(workBuffer, fileRead, null, fileIFD.m_ValOffsetStart, fileIFD.m_ValOffsetEnd, null);
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }


            index = 0;
            for (int i = 0; i < uiEntryCount * 12; i += 12)
            {
                // There is no skip filter in this overload, so every decoded entry gets its value
                // and is added to fileInfo.IfdInfo.
                eRet = fileIFD.getValue(fileRead, 0, 2u, 0x08000000u, buffer, i, entry[index], null, workBuffer, false, false);
                if (eRet != EmReturn.OK)
                {
                    return eRet;
                }

                fileInfo.IfdInfo.addEntry(entry[index]);

                index++;
            }

            return eRet;
        }    /* [] END OF FUNCTION */

        //バージョン2,3の読み込み
        private EmReturn readV2xV3x(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            // Fixed layout read at the current stream position: a 32-byte camera ID, then for
            // 0x20003 and 3.x a 32-byte LED string, then a type array and a value array. Camera ID
            // and LED are stored with valueOffset 40 and 72, the positions that updateV2xV3x
            // writes them back to.
            EmReturn eRet = EmReturn.OK;
            byte[] cameraId    = new byte[32];
            byte[] externalLed = new byte[32];
            IfdEntry dataInfo;
            string strWork = null;

            switch (fileInfo.version)
            {
            // Versions 0x20001 and 0x20002 have no LED field, so the type and value arrays follow
            // the camera ID directly.
            case 0x20001:
            case 0x20002:
                eRet = fileRead.readBytes(ref cameraId);
                strWork = byteToString(cameraId, 32);

                dataInfo = new IfdEntry();
                dataInfo.count = cameraId.Length;
                dataInfo.valueSize = dataInfo.count;
                dataInfo.Value.Add(strWork);
                dataInfo.fieldType = EmFieldType.ASCII;
                // 40 is the camera ID's position in the file, recorded so that later edits know
                // where the field lives.
                dataInfo.valueOffset = 40;
                dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                fileInfo.addIfdEntry(dataInfo);

                // 32 type bytes describe 32 four-byte slots, so the value array is 32 × 4 = 128
                // bytes.
                getExtDataV2V3(fileRead, 32, 128, fileInfo);
                break;

            case 0x20003:
                eRet = fileRead.readBytes(ref cameraId);
                strWork = byteToString(cameraId, 32);
                dataInfo = new IfdEntry();
                dataInfo.count = cameraId.Length;
                dataInfo.valueSize = dataInfo.count;
                dataInfo.Value.Add(strWork);
                dataInfo.fieldType = EmFieldType.ASCII;
                dataInfo.valueOffset = 40;
                dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                fileInfo.addIfdEntry(dataInfo);

                eRet = fileRead.readBytes(ref externalLed);
                strWork = byteToString(externalLed, 32);

                dataInfo = new IfdEntry();
                dataInfo.count = externalLed.Length;
                dataInfo.valueSize = dataInfo.count;
                dataInfo.Value.Add(strWork);
                dataInfo.fieldType = EmFieldType.ASCII;
                // 72 is 40 plus the 32-byte camera ID, where the LED field begins.
                dataInfo.valueOffset = 72;
                dataInfo.tagId = (uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT;
                fileInfo.addIfdEntry(dataInfo);

                getExtDataV2V3(fileRead, 32, 128, fileInfo);
                break;

            case 0x30000:
            case 0x30001:
                eRet = fileRead.readBytes(ref cameraId);
                strWork = byteToString(cameraId, 32);

                dataInfo = new IfdEntry();
                dataInfo.count = cameraId.Length;
                dataInfo.valueSize = dataInfo.count;
                dataInfo.Value.Add(strWork);
                dataInfo.fieldType = EmFieldType.ASCII;
                dataInfo.valueOffset = 40;
                dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                fileInfo.addIfdEntry(dataInfo);

                eRet = fileRead.readBytes(ref externalLed);
                strWork = byteToString(externalLed, 32);

                dataInfo = new IfdEntry();
                dataInfo.count = externalLed.Length;
                dataInfo.valueSize = dataInfo.count;
                dataInfo.Value.Add(strWork);
                dataInfo.fieldType = EmFieldType.ASCII;
                dataInfo.valueOffset = 72;
                dataInfo.tagId = (uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT;
                fileInfo.addIfdEntry(dataInfo);

                // Version 3.x doubles both arrays: 64 type bytes and 64 × 4 = 256 value bytes.
                getExtDataV2V3(fileRead, 64, 256, fileInfo);
                break;

            case 0x40000:
                getExtDataV4(fileRead, fileInfo);
                break;

            default:
                // An unlisted version returns NG and adds nothing to fileInfo.
                eRet = EmReturn.NG;
                break;
            }

            return eRet;
        }

        //バージョン2,3の読み込み
        private EmReturn readV2xV3x(FileIOReadWrite fileRead,ImageFileInfo fileInfo, uint offset)
        {
            // Only the recorded valueOffset values change in this overload: each is shifted by
            // offset. The bytes themselves are still read from the stream's current position.
            EmReturn eRet = EmReturn.OK;
            byte[] cameraId = new byte[32];
            byte[] externalLed = new byte[32];
            IfdEntry dataInfo;
            string strWork = null;

            switch (fileInfo.version)
            {
                case 0x20001:
                case 0x20002:
                    eRet = fileRead.readBytes(ref cameraId);
                    strWork = byteToString(cameraId, 32);

                    dataInfo = new IfdEntry();
                    dataInfo.count = cameraId.Length;
                    dataInfo.valueSize = dataInfo.count;
                    dataInfo.Value.Add(strWork);
                    dataInfo.fieldType = EmFieldType.ASCII;
                    // The recorded position becomes offset + 40. With offset 0x100, for example,
                    // it is 0x128.
                    dataInfo.valueOffset = offset + 40;
                    dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                    fileInfo.addIfdEntry(dataInfo);

                    getExtDataV2V3(fileRead, 32, 128, fileInfo);
                    break;

                case 0x20003:
                    eRet = fileRead.readBytes(ref cameraId);
                    strWork = byteToString(cameraId, 32);
                    dataInfo = new IfdEntry();
                    dataInfo.count = cameraId.Length;
                    dataInfo.valueSize = dataInfo.count;
                    dataInfo.Value.Add(strWork);
                    dataInfo.fieldType = EmFieldType.ASCII;
                    dataInfo.valueOffset = offset + 40;
                    dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                    fileInfo.addIfdEntry(dataInfo);

                    eRet = fileRead.readBytes(ref externalLed);
                    strWork = byteToString(externalLed, 32);

                    dataInfo = new IfdEntry();
                    dataInfo.count = externalLed.Length;
                    dataInfo.valueSize = dataInfo.count;
                    dataInfo.Value.Add(strWork);
                    dataInfo.fieldType = EmFieldType.ASCII;
                    dataInfo.valueOffset = offset + 72;
                    dataInfo.tagId = (uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT;
                    fileInfo.addIfdEntry(dataInfo);

                    getExtDataV2V3(fileRead, 32, 128, fileInfo);
                    break;

                case 0x30000:
                case 0x30001:
                    eRet = fileRead.readBytes(ref cameraId);
                    strWork = byteToString(cameraId, 32);

                    dataInfo = new IfdEntry();
                    dataInfo.count = cameraId.Length;
                    dataInfo.valueSize = dataInfo.count;
                    dataInfo.Value.Add(strWork);
                    dataInfo.fieldType = EmFieldType.ASCII;
                    dataInfo.valueOffset = offset + 40;
                    dataInfo.tagId = (uint)EmTagID.TAG_ID_CAMERAID;
                    fileInfo.addIfdEntry(dataInfo);

                    eRet = fileRead.readBytes(ref externalLed);
                    strWork = byteToString(externalLed, 32);

                    dataInfo = new IfdEntry();
                    dataInfo.count = externalLed.Length;
                    dataInfo.valueSize = dataInfo.count;
                    dataInfo.Value.Add(strWork);
                    dataInfo.fieldType = EmFieldType.ASCII;
                    dataInfo.valueOffset = offset + 72;
                    dataInfo.tagId = (uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT;
                    fileInfo.addIfdEntry(dataInfo);

                    getExtDataV2V3(fileRead, 64, 256, fileInfo);
                    break;

                case 0x40000:
                    getExtDataV4(fileRead, fileInfo);
                    break;

                default:
                    eRet = EmReturn.NG;
                    break;
            }

            return eRet;
        }

        /// @brief バイト列をstring（ヌル止め）に変換
        //バイト列をstring（ヌル止め）に変換
        private string byteToString(byte[] src, int len)
        {
            // Returns the bytes before the first zero byte, scanning at most len bytes. For "AB"
            // followed by zeros, idx stops at 2 and the result is "AB". With no zero byte, all len
            // bytes are used.
            int idx = 0;

            for (idx = 0; idx < len; idx++)
            {
                if (src[idx] == 0)
                {
                    break;
                }
            }

            byte[] tmp = new byte[idx];
            System.Buffer.BlockCopy(src, 0, tmp, 0, tmp.Length);

            // Bytes above 0x7F are not ASCII and are decoded by Encoding.ASCII as '?'.
            string dst = System.Text.Encoding.ASCII.GetString(tmp);

            return dst;
        } /* [] END OF FUNCTION */

        /// @brief V2.x、V3.xのExtended Dataを取得
        /// version 2.xと3.xのExtended Dataは可変長ではないのでデータを固定値として取得する
        //V2.x、V3.xのExtended Dataを取得
        //version 2.xと3.xのExtended Dataは可変長ではないのでデータを固定値として取得する
        private EmReturn getExtDataV2V3(FileIOReadWrite fileRead, int dataTypeLen, int extDataLen, ImageFileInfo fileInfo)
        {
            // Reads the type array and then the value array, both from the current position. Each
            // nonzero type byte at index idx owns the four value bytes at idx × 4. The method
            // returns the status of the value-array read.
            EmReturn eRet = EmReturn.OK;
            byte[] dataType = new byte[dataTypeLen];
            byte[] extData  = new byte[extDataLen];

            // data typeを取得
            eRet = fileRead.readBytes(ref dataType);
            
            // 可変データを取得
            eRet = fileRead.readBytes(ref extData);

            //取得したextDataを4バイトに分割する
            byte[] tagData = new byte[4];
            // A zero type byte marks an empty slot and is skipped, so slot positions stay tied to
            // the index and not to the number of tags found.
            for (int idx = 0; idx < dataType.Length; idx++)
            {
                if (dataType[idx] != 0)
                {
                    //分割
                    System.Buffer.BlockCopy(extData, idx * 4, tagData, 0, tagData.Length);

                    //データ格納情報に情報を入れる
                    IfdEntry dataInfo = new IfdEntry();
                    // The tag ID is 0x02000000 plus the type byte; type 0x15 becomes 0x02000015.
                    // updateV2xV3x reverses this by keeping only the low byte.
                    dataInfo.tagId = ((uint)dataType[idx] + 0x02000000u);

                    switch (dataInfo.tagId)
                    {
                        case 0x02000015:
                        case 0x02000016:
                            // Tags 0x02000015 and 0x02000016 are unsigned integers, and every
                            // other tag is read as a float. BitConverter decodes the four bytes in
                            // the platform's byte order.
                            uint uiData = BitConverter.ToUInt32(tagData, 0);
                            dataInfo.fieldType = EmFieldType.LONG;
                            dataInfo.Value.Add(uiData);
                            break;

                        default:
                            float fData = BitConverter.ToSingle(tagData, 0);
                            dataInfo.fieldType = EmFieldType.FLOAT;
                            dataInfo.Value.Add(fData);
                            break;
                    }
                    dataInfo.count = 1;

                    //ファイルにデータを格納
                    fileInfo.IfdInfo.addEntry(dataInfo);
                }
            }
            return eRet;
        } /* [] END OF FUNCTION */


        /// @brief V4.x以降のExtended Dataを取得
        private EmReturn getExtDataV4(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn eRet = EmReturn.OK;
            FileIOIFD fileIFD = new FileIOIFD();

            //dummy
            return eRet;
        }



        /// @brief ヘッダ情報を、ファイルに上書きします。
        /// @param fileUpdate   ストリームポインタ
        /// @param fileInfo     画像ファイルデータ情報
        /// @param tagInfo      更新情報
        /// @param eMode        呼び出し元情報
        /// @retval EM_RET_OK   正常終了
        /// @retval EM_RET_FOPEN ファイルオープン失敗
        /// @retval EM_RET_NOF_EXIT_TAG      TAG存在なし
        /// @retval EM_RET_NOF_WRONG_TAG     不正なTAG
        public EmReturn update(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, EProcessMode eMode)
        {
            // Only the entry-table layout can be updated through this overload; any other version
            // returns NG without writing.
            EmReturn eRet = EmReturn.OK;

            if (262144 <= fileInfo.version || EmFileType.FOVi == fileInfo.FileType)
            {
                eRet = updateV4(fileUpdate, fileInfo, tagInfo, eMode);
            }
            else
            {
                eRet = EmReturn.NG;
            }

            return eRet;
        }

        /// @brief ヘッダ情報を、ファイルに上書きします。
        /// @param fileUpdate   ストリームポインタ
        /// @param fileInfo     画像ファイルデータ情報
        /// @param tagInfo      更新情報
        /// @retval EM_RET_OK   正常終了
        /// @retval EM_RET_FOPEN ファイルオープン失敗
        /// @retval EM_RET_NOF_EXIT_TAG      TAG存在なし
        /// @retval EM_RET_NOF_WRONG_TAG     不正なTAG
        public EmReturn update(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Unlike the overload above, this one falls back to the fixed-layout writer for
            // versions below 4.0.
            EmReturn eRet = EmReturn.OK;

            if (262144 <= fileInfo.version || EmFileType.FOVi == fileInfo.FileType)
            {
                eRet = updateV4(fileUpdate, fileInfo, tagInfo);
            }
            else
            {
                eRet = updateV2xV3x(fileUpdate, fileInfo, tagInfo);
            }

            return eRet;
        }

        //バージョン4のVHEAD編集
        private EmReturn updateV4(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // The section to edit is found from the file's mark value. If the mark value cannot be
            // read, NG is returned before anything is written.
            EmReturn eRet = EmReturn.OK;
            FileIOIFD fileIFD = new FileIOIFD();
            FileIOSPP fileSPP = new FileIOSPP();
            uint SPPA_pos = 0;

            fileSPP.getSPPAPos(fileInfo, ref SPPA_pos);
            uint uiMarkValue = 0;
            EmTagKind emTagKind = EmTagKind.TAG_KIND_SPP1;
            E_SPPA_SELECT_GROUP eType = E_SPPA_SELECT_GROUP.SPPSEL_SYSVAL;
            if (FileIOUtility.getFileTagMarkValue(fileInfo, ref uiMarkValue))
            {
                // With BIT01_VERIFYIMAGEOUT set, the last section is looked up in display mode;
                // otherwise capture mode is used.
                if (0 < (uiMarkValue & TagIDConst.BIT01_VERIFYIMAGEOUT))
                {
                    eType = fileSPP.getLastSection(fileInfo, EProcessMode.EM_PROCESSMODE_DISPLAY);
                }
                else
                {
                    eType = fileSPP.getLastSection(fileInfo, EProcessMode.EM_PROCESSMODE_CAPTURE);
                }

                // Sections map to tag kinds: SYSVAL to SPP1, COMMONAPP to SPP2 and SPECFUNC to
                // SPP3. Any other group keeps SPP1.
                switch (eType)
                {
                case E_SPPA_SELECT_GROUP.SPPSEL_SYSVAL:
                    emTagKind = EmTagKind.TAG_KIND_SPP1;
                    break;

                case E_SPPA_SELECT_GROUP.SPPSEL_COMMONAPP:
                    emTagKind = EmTagKind.TAG_KIND_SPP2;
                    break;

                case E_SPPA_SELECT_GROUP.SPPSEL_SPECFUNC:
                    emTagKind = EmTagKind.TAG_KIND_SPP3;
                    break;

                default:
                    break;
                }
            }
            else
            {
                eRet = EmReturn.NG;
                return eRet;
            }

            return updateV4Data(fileUpdate, fileInfo, tagInfo, SPPA_pos, emTagKind);
        }

        //バージョン4のVHEAD編集
        private EmReturn updateV4(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, EProcessMode eMode)
        {
            // The caller's mode picks the section directly, with no mark-value check, so this path
            // does not fail for lack of a mark value.
            FileIOSPP fileSPP = new FileIOSPP();
            uint SPPA_pos = 0;

            fileSPP.getSPPAPos(fileInfo, ref SPPA_pos);
            EmTagKind emTagKind = EmTagKind.TAG_KIND_SPP1;
            E_SPPA_SELECT_GROUP eType = E_SPPA_SELECT_GROUP.SPPSEL_SYSVAL;

            eType = fileSPP.getLastSection(fileInfo, eMode);

            switch (eType)
            {
            case E_SPPA_SELECT_GROUP.SPPSEL_SYSVAL:
                emTagKind = EmTagKind.TAG_KIND_SPP1;
                break;

            case E_SPPA_SELECT_GROUP.SPPSEL_COMMONAPP:
                emTagKind = EmTagKind.TAG_KIND_SPP2;
                break;

            case E_SPPA_SELECT_GROUP.SPPSEL_SPECFUNC:
                emTagKind = EmTagKind.TAG_KIND_SPP3;
                break;

            default:
                break;
            }

            return updateV4Data(fileUpdate, fileInfo, tagInfo, SPPA_pos, emTagKind);
        }

        //バージョン4のVHEAD編集
        private EmReturn updateV4Data(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo, uint uiSPPAOffset, EmTagKind eTagKind)
        {
            // Writes the tags from tagInfo into the entry table of the section given by eTagKind.
            // Positions come from getSectionEntryFieldPosition; lValueOffset is passed by ref to
            // each write, which may move it on.
            EmReturn eRet = EmReturn.OK;
            FileIOIFD fileIFD = new FileIOIFD();
            FileIOSPP fileSPP = new FileIOSPP();
            long lEntryOffset = 0;  //int32_tはなので意図的にちょっとバッドノウハウを使って多めのサイズにしてる
            long lValueOffset = 0;

            // A failed lookup returns before the seek, so nothing is written.
            eRet = getSectionEntryFieldPosition(fileUpdate, uiSPPAOffset, eTagKind, ref lEntryOffset, ref lValueOffset);
            if (eRet != EmReturn.OK)
            {
                return eRet;
            }

            fileUpdate.seek(lEntryOffset);

            foreach (var infoIFD in tagInfo.list)
            {
                // Only tags that already exist in fileInfo are written; other requested tags are
                // ignored.
                IfdEntry editEntry = fileInfo.fineIfdEntry(infoIFD.Key);

                if (editEntry != null)
                {
                    // The request takes the file's current valueOffset, so the value is written
                    // where the existing one is stored.
                    if (editEntry.valueOffset != infoIFD.Value.valueOffset)
                    {
                        infoIFD.Value.valueOffset = editEntry.valueOffset;
                    }
                    ushort uiTagId = (ushort)(infoIFD.Key & 0x0000FFFF);
                    int definIndex = fileSPP.getX3FTagDefineIndex(uiTagId);
                    // The field's slot comes from the low 16 bits of the tag's ID. Define index 3,
                    // for example, gives byte offset 36 within the table.
                    uint uiOffset = (uint)(definIndex * 12);
                    eRet = fileIFD.setField_fromIFD(fileUpdate, uiOffset, 2u, uiTagId, editEntry.fieldType, (uint)infoIFD.Value.count, infoIFD.Value, lEntryOffset, ref lValueOffset);
                }
            }

            // A failed write does not stop the loop, and the status returned is that of the last
            // write made.
            return eRet;
        }

        /// <summary>
        /// 指定CompoundIFDタグIDへのアクセスポジションを取得
        /// </summary>
        /// <param name="fileUpdate"></param>
        /// <param name="uiSppaPos">指定CompoundIFDの開始位置</param>
        /// <param name="eTagKind">探索タグ</param>
        /// <param name="lEntryOffset">エントリーオフセット</param>
        /// <param name="lValueOffset">ValueOffset</param>
        /// <returns></returns>
        private EmReturn getSectionEntryFieldPosition(FileIOReadWrite fileUpdate, uint uiSppaPos, EmTagKind eTagKind, ref long lEntryOffset, ref long lValueOffset)
        {
            // Follows the chain of sections from uiSppaPos up to the requested kind. Each step
            // adds 0x10000 to the kind, so kinds must be spaced by that amount. The next-section
            // value read from a link is taken as an offset from uiSppaPos.
            uint uiEntryCount = 0;
            // The first section begins 20 bytes after the SPPA position.
            uint uiNextOffset = 20;
            EmReturn eRet = EmReturn.OK;

            lEntryOffset = uiSppaPos;

            for (uint uiTagKind = (uint)EmTagKind.TAG_KIND_SPP1; uiTagKind <= (uint)eTagKind; uiTagKind += (0x00010000))
            {
                uiEntryCount = 0;

                // The section's entry count lies 4 bytes into the section.
                eRet = fileUpdate.readValue((lEntryOffset + uiNextOffset + 4), ref uiEntryCount);
                if (eRet != EmReturn.OK)
                {
                    return eRet;
                }

                // Count × 12 past the position left by the count read is the end of the entry
                // table, where the link to the next section is stored.
                lValueOffset = fileUpdate.getPresentPosition() + (uiEntryCount * 12);

                if (uiTagKind < (uint)eTagKind)
                {
                    //Next SPP offset
                    eRet = fileUpdate.readValue(lValueOffset, ref uiNextOffset);
                    if (eRet != EmReturn.OK)
                    {
                        return eRet;
                    }
                }

                // Stepping past the 4-byte link gives the start of the value area.
                lValueOffset = lValueOffset + 4;
            }
            // lValueOffset is returned relative to the SPPA position, and lEntryOffset points 8
            // bytes into the chosen section, past its first 4 bytes and the count. For SPP1 at
            // SPPA 1000, the count is read at 1024 and the entries start at 1028. With 5 entries,
            // the value area starts at 1092, returned as 92.
            lValueOffset = lValueOffset - uiSppaPos;
            lEntryOffset = lEntryOffset + (uiNextOffset + 4 + 4);

            return eRet;
        }

        /// <summary>
        /// 次のAPDポジションを取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="entryCount"></param>
        /// <param name="uiOffset"></param>
        /// <returns></returns>
        private uint getNextApd(FileIOReadWrite fileRead, uint entryCount, uint uiOffset)
        {
            // Returns the link stored 4 bytes after a table of entryCount 12-byte entries that
            // starts at uiOffset. With offset 100 and 3 entries, the link is read at 140.
            EmReturn eRet = EmReturn.NG;
            uint      uiNextOffset = 0;

            //エントリーの最後の位置に次のオフセットを取得
            uiOffset = uiOffset + (12 * entryCount);
            uiOffset += 4;
            eRet = fileRead.readValue(uiOffset, ref uiNextOffset);

            return uiNextOffset;
        }


        //バージョン2,3のVHEAD/VSPP編集
        private EmReturn updateV2xV3x(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Writes the fixed layout in place. The camera ID goes to 40, the LED string to 72,
            // and the type and value arrays are rebuilt entirely from tagInfo.
            EmReturn eRet = EmReturn.OK;

            if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_ID_CAMERAID))
            {
                IfdEntry workIfdEntry = tagInfo.list[(uint)EmTagID.TAG_ID_CAMERAID];
                // Zero-filled to 32 bytes so that a shorter ID stays zero-terminated in the fixed
                // field. An ID longer than 32 bytes is truncated to the field size.
                byte[] cameraId = Enumerable.Repeat((byte)0x00, 32).ToArray();
                byte[] cameraIdBytes = System.Text.Encoding.ASCII.GetBytes((string)workIfdEntry.Value[0]);
                Buffer.BlockCopy(cameraIdBytes, 0, cameraId, 0, Math.Min(cameraIdBytes.Length, cameraId.Length));

                fileUpdate.writeBytes(40, cameraId);
            }

            // 未使用版対応
            switch (fileInfo.version)
            {
            // Only these versions contain the 32-byte LED field at 72, which is why 2.0.1 and
            // 2.0.2 skip it.
            case 0x00020003:
            case 0x00030000:
            case 0x00030001:
                if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT))
                {
                    IfdEntry workIfdEntry = tagInfo.list[(uint)EmTagID.TAG_ID_EXTERNAL_LED_APPOINTMENT];
                    // The LED string is zero-padded and truncated to 32 bytes, like the camera ID
                    // above.
                    byte[] externalLed = Enumerable.Repeat((byte)0x00, 32).ToArray();
                    byte[] externalLedBytes = System.Text.Encoding.ASCII.GetBytes((string)workIfdEntry.Value[0]);
                    Buffer.BlockCopy(externalLedBytes, 0, externalLed, 0, Math.Min(externalLedBytes.Length, externalLed.Length));

                    fileUpdate.writeBytes(72, externalLed);
                }
                break;
            }

            byte[] bTagType = null;
            byte[] bTagBuffer = null;

            // VHEADのタグを編集
            switch (fileInfo.version)
            {
            case 0x00030000:
            case 0x00030001:
                // The array sizes match the reader: 64 types and 256 value bytes for 3.x, and 32
                // and 128 otherwise.
                bTagType = Enumerable.Repeat((byte)0x00, 64).ToArray();
                bTagBuffer = Enumerable.Repeat((byte)0x00, 256).ToArray();
                break;

            default:
                bTagType = Enumerable.Repeat((byte)0x00, 32).ToArray();
                bTagBuffer = Enumerable.Repeat((byte)0x00, 128).ToArray();
                break;
            }

            int count = 0;
            foreach (var item in tagInfo.list)
            {
                // Filling stops when every type slot is used, at 32 or 64 tags. Further tags in
                // tagInfo are not written.
                if (bTagType.Length == count)
                {
                    break;
                }

                IfdEntry infoIFD = item.Value;
                byte[] bWork;

                switch (infoIFD.tagId)
                {
                // These tag IDs never take a slot.
                case 0x01000001:
                case 0x01000002:
                case 0x01000003:
                case 0x01000004:
                case 0x08000001:
                case 0x08000002:
                    break;

                default:
                    // Only the low byte of the ID is stored, the inverse of the reader's
                    // 0x02000000 + type. Slots fill in the order of tagInfo.list.
                    bTagType[count] = (byte)(infoIFD.tagId & 0x000000FF);

                    bWork = new byte[4];
                    switch (infoIFD.fieldType)
                    {
                    case EmFieldType.LONG:
                        bWork = BitConverter.GetBytes((uint)infoIFD.Value[0]);
                        break;

                    case EmFieldType.FLOAT:
                        bWork = BitConverter.GetBytes((float)infoIFD.Value[0]);
                        break;

                    default:
                        // A field type other than LONG or FLOAT moves on to the next tag without
                        // using a slot. Its type byte is set, but the next stored tag writes over
                        // it.
                        continue;
                    }

                    // The four bytes are passed through fileUpdate.swap before being placed in
                    // slot count, at byte count × 4.
                    fileUpdate.swap(bWork);
                    Buffer.BlockCopy(bWork, 0, bTagBuffer, count * 4, bWork.Length);
                    count++;
                    break;
                }
            }

            // The arrays follow the camera ID and, where present, the LED field. For 0x20003 the
            // types are at 104 and the values at 136. For 3.x they are at 104 and 168, and for the
            // other versions at 72 and 104.
            long lOffsetTagType = 0;
            long lOffsetTagBuffer = 0;
            switch (fileInfo.version)
            {
            case 0x00020003:
                lOffsetTagType = 72 + 32;
                lOffsetTagBuffer = lOffsetTagType + 32;
                break;

            case 0x00030000:
            case 0x00030001:
                lOffsetTagType = 104;
                lOffsetTagBuffer = 104 + 64;
                break;

            default:
                lOffsetTagType = 72;
                lOffsetTagBuffer = 72 + 32;
                break;
            }

            // Both whole arrays are written, and unused slots stay zero, so any tag not in tagInfo
            // is removed from the file. The reader skips zero type bytes.
            fileUpdate.writeBytes(lOffsetTagType, bTagType);
            fileUpdate.writeBytes(lOffsetTagBuffer, bTagBuffer);


            return eRet;
        }
    }
}
