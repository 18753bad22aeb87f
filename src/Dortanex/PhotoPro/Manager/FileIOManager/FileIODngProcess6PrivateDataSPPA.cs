/*
 * Writes an edited set of SPPA private-data values back into a DNG file and into its
 * ImageFileInfo. The public updateDNGPrivateDataSPPA reads the mark bits to choose the color or
 * monochrome section identifier and maps that identifier (1, 2 or 3) to an SPPA kind. It checks
 * that every tag in updateTagInfo belongs to that kind, writes the identifier back to its entry,
 * then writes each requested entry through the private overload. updatePrivateDataField does the
 * byte-level write for one entry, either inside the 12-byte IFD entry or at the entry's value
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIODngProcess6PrivateDataSPPA
    {
        /// <summary>
        /// One helper instance, created with the object and never reassigned, serves all size
        /// checks and the SHORT and SRATIONAL writers.
        /// </summary>
        private FileIOComIfdWrite fileIOComIfdWrite = new FileIOComIfdWrite();

        /// <summary>
        /// モノクロか、フルカラーの[DNGPrivateData-SectionIdentifier]の値を調べて
        /// [DNGPrivateData-SPPA Section]に書き込む
        /// </summary>
        /// <param name="fileUpdate"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="updateTagInfo"></param>
        /// <returns></returns>
        public EmReturn updateDNGPrivateDataSPPA(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, Ifd updateTagInfo)
        {
            // Any failing step returns at once, so later steps never run. A bad identifier or a
            // foreign tag leaves the file unmodified, but a failure in the final step can leave
            // the new identifier already written.
            EmReturn rtn = EmReturn.OK;

            // モノクロのときは、[DNGPrivateDataSPPAModeSectionIdentifier]の値が0xFFFE
            uint tagMarkBitsValue = 0;
            EmTagKindDNGSPPA eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;
            // If the mark bits cannot be read, the method returns NG before anything in the file
            // is touched.
            if (!FileIOUtility.getFileTagMarkValue(imageFileInfo, ref tagMarkBitsValue))
            {
                DortanexPhotoProUtility.Log("error return from getFileTagMarkValue() ");
                return EmReturn.NG;
            }

            // Starts at 1, so SPPA1 is used if getTagValue leaves the value unchanged; the return
            // code of that lookup is not checked.
            ushort tagSectionIdentiferValue = 1;
            EmTagID eTagID = EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER;

			// fileはMPor Kpor
			// APTではMonocrome or Colorに合わせて書き込む
            if ((tagMarkBitsValue & 0x02u) > 0)
            {
                // Bit 1 of the mark bits selects the monochrome identifier. Mark bits of 0x02 or
                // 0x03 read the monochrome tag; 0x00 or 0x01 read the color tag.
                eTagID = EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER;            
            }

            imageFileInfo.getTagValue(eTagID, ref tagSectionIdentiferValue);

            // Identifiers 1, 2 and 3 map to SPPA1, SPPA2 and SPPA3; any other value is logged and
            // gives NG.
            switch (tagSectionIdentiferValue)
            {
                case 1:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;
                    break;
                case 2:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA2;
                    break;
                case 3:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA3;
                    break;
                default:
                    DortanexPhotoProUtility.Log("error of sectionIdentifer : sectionIdentifer =" + tagSectionIdentiferValue.ToString());
                    return EmReturn.NG;
            }

            bool isCheckOK;
            rtn = isCheckInputTagInfo(imageFileInfo, updateTagInfo, eTagKindDNGSPPAKind, out isCheckOK);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from sectionIdentifer() : rtn =" + rtn.ToString());
                return rtn;
            }
            // isCheckOK is false exactly when a tag of another kind was found, and that case also
            // ends with NG.
            if (!isCheckOK)
            {
                return EmReturn.NG;
            }

            // The identifier value is written back into the same color or monochrome entry it was
            // read from, before the requested values are written.
            rtn = setLastSectionTag(fileUpdate, imageFileInfo, eTagID, tagSectionIdentiferValue);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from setLastSectionTag() : rtn =" + rtn.ToString());
                return rtn;
            }


            rtn = updateDNGPrivateDataSPPA(fileUpdate, imageFileInfo, updateTagInfo, eTagKindDNGSPPAKind);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from updateDNGPrivateDataSPPA() : rtn =" + rtn.ToString());
                return rtn;
            }

            return rtn;
        }

        private EmReturn isCheckInputTagInfo(ImageFileInfo imageFileInfo, Ifd updateTagInfo, EmTagKindDNGSPPA eTagKindDNGSPPAKind, out bool isCheckOK)
        {
            // A tag belongs to the kind when its key with the low 12 bits cleared equals
            // 0x00300000 OR the kind value. For example, key 0x0030106D masks to 0x00301000, so it
            // passes only when (uint)kind is 0x1000. An empty updateTagInfo passes.
            EmReturn rtn = EmReturn.OK;

            isCheckOK = false;

            // 1. TagKindではないタグはないかチェック
            List<IfdEntry> list = updateTagInfo.list
                                        .Where(ex => (ex.Key & 0xFFFFF000u) != (0x00300000u | (uint)eTagKindDNGSPPAKind))
                                        .Select(ex => ex.Value)
                                        .ToList();
            
            if (list.Count > 0)
            {
                DortanexPhotoProUtility.Log("ifdentry tagKind error : count =" + list.Count.ToString());

                return EmReturn.NG;
            }


            isCheckOK = true;

            return rtn;
            
        }


        private EmReturn setLastSectionTag(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, EmTagID lastSectionTagID, ushort lastSectionValue)
        {
            // When the file has no entry for the identifier tag, nothing is written and OK is
            // returned. Otherwise a copy of the entry with Value[0] replaced is written over the
            // old one through updatePrivateDataField.
            EmReturn rtn = EmReturn.OK;

            IfdEntry preIfdEntry = imageFileInfo.fineIfdEntry(lastSectionTagID);

            if (preIfdEntry == null)
            {
                return EmReturn.OK;
            }

            IfdEntry newIfdEntry = new IfdEntry(preIfdEntry);
            newIfdEntry.Value[0] = lastSectionValue;

            rtn = updatePrivateDataField(fileUpdate, preIfdEntry, newIfdEntry);
            if (rtn != EmReturn.OK)
            {
                return EmReturn.OK;
            }

            return rtn;
        }

        /// <summary>
        /// モノクロか、フルカラーの[DNGPrivateData-SectionIdentifier]の値を調べて
        /// [DNGPrivateData-SPPA Section]に書き込む
        /// </summary>
        /// <param name="fileUpdate"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="updateTagInfo"></param>
        /// <param name="eTagKindDNGSPPAKind"></param>
        /// <returns></returns>
        private EmReturn updateDNGPrivateDataSPPA(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, Ifd updateTagInfo, EmTagKindDNGSPPA eTagKindDNGSPPAKind)
        {
            // Entries whose tag is not in the file are skipped. A found entry must match the file
            // entry's field type and count, or NG is returned; entries handled before it are
            // already written to both the file and memory.
            EmReturn rtn = EmReturn.OK;

            foreach (KeyValuePair<uint, IfdEntry> kv in updateTagInfo.list)
            {
                IfdEntry ifdEntry = kv.Value;

                IfdEntry ifdEntryFile = imageFileInfo.fineIfdEntry(ifdEntry.tagId);
                if (ifdEntryFile != null)
                {
                    // モノクロカメラで作成したファイルの変換
                    if (ifdEntry.fieldType != ifdEntryFile.fieldType || ifdEntry.count != ifdEntryFile.count)
                    {
                        return EmReturn.NG;
                    }

                    rtn = updatePrivateDataField(fileUpdate, ifdEntryFile, ifdEntry);
                    if (rtn != EmReturn.OK)
                    {
                        // A write failure ends the loop early and returns its code, and the
                        // in-memory values of this entry are not updated.
                        return rtn;
                    }

                    // value update
                    for (int index = 0; index < ifdEntryFile.Value.Count; index++)
                    {
                        // Values are copied into the file's in-memory entry only after its write
                        // succeeded, element by element over that entry's Value list.
                        ifdEntryFile.Value[index] = ifdEntry.Value[index];
                    }
                }
            }
            return rtn;
        }

        private EmReturn updatePrivateDataField(FileIOReadWrite fileUpdate, IfdEntry preIfdEntry, IfdEntry newIfdEntry)
        {
            // When isValueSizeOver(newIfdEntry, true) holds, the value lies outside the entry and
            // is written at preIfdEntry.valueOffset. Otherwise it goes into the entry's own value
            // field, 2 + 2 + 4 bytes (tag, type, count) after the entry start; an entry at 0x200
            // gives 0x208.
            EmReturn rtn = EmReturn.OK;
            uint entryOffset = preIfdEntry.entryStartOffsetInFile;

            byte[] writeBytes = new byte[4];

            uint writePos = 0;
            if(fileIOComIfdWrite.isValueSizeOver(newIfdEntry, true))
            {
                writePos = preIfdEntry.valueOffset;
            }
            else
            {
                writePos = entryOffset + 2 + 2 + 4;
            }

            // モノクロカメラで作成したファイルの変換

            switch (newIfdEntry.fieldType)
            {
                // BYTE is rejected when isValueSizeOver(newIfdEntry, false) holds or there are two
                // or more values. The single value is written as a 2-byte UInt16, so the next byte
                // of the value field also gets the high byte, which is 0 for values up to 255.
                case EmFieldType.BYTE:
                    // bit size over
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false))
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    // data count over
                    if (newIfdEntry.Value.Count >= 2)
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    writeBytes = BitConverter.GetBytes(Convert.ToUInt16(newIfdEntry.Value[0]));
                    rtn = fileUpdate.writeBytes(writePos, writeBytes);
                    break;
                // When isValueSizeOver(newIfdEntry, false) holds, the SHORT values are written by
                // writeIfdDataSHORTToFile after seeking to writePos. Otherwise only a single value
                // is allowed, and it is written as 2 bytes.
                case EmFieldType.SHORT:
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false))
                    {
                        rtn = fileUpdate.seek(writePos);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }

                        rtn = fileIOComIfdWrite.writeIfdDataSHORTToFile(fileUpdate, newIfdEntry);
                    }
                    else
                    {
                        // data count over
                        if (newIfdEntry.Value.Count >= 2)
                        {
                            return EmReturn.NOT_SUPPORT;
                        }
                        writeBytes = BitConverter.GetBytes(Convert.ToUInt16(newIfdEntry.Value[0]));
                        rtn = fileUpdate.writeBytes(writePos, writeBytes);
                    }
                    break;
                // SSHORT follows the same rules as BYTE, but the value is converted with Int16 so
                // negative values keep their sign.
                case EmFieldType.SSHORT:
                    // bit size over
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false))
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    // data count over
                    if (newIfdEntry.Value.Count >= 2)
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    writeBytes = BitConverter.GetBytes(Convert.ToInt16(newIfdEntry.Value[0]));
                    rtn = fileUpdate.writeBytes(writePos, writeBytes);
                    break;
                // SRATIONAL is always written through the helper at writePos, after seeking there.
                case EmFieldType.SRATIONAL:
                    rtn = fileUpdate.seek(writePos);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }
                    rtn = fileIOComIfdWrite.writeIfdDataSRATIONALGToFile(fileUpdate, newIfdEntry);
                    break;
                // Any other field type returns NOT_SUPPORT without writing.
                default:
                    return EmReturn.NOT_SUPPORT;
            }
            return rtn;
        }
    }
}
