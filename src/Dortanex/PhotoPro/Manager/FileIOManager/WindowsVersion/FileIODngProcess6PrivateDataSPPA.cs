using System.Linq;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNG update process class for privateData overwriting
    /// </summary>
    public class FileIODngProcess6PrivateDataSPPA
    {
        private FileIOComIfdWrite fileIOComIfdWrite = new FileIOComIfdWrite();

        /// <summary>
        /// update DNG private date for FileIOUpdate.writeIfdEntryList() : updateDNGPVTypeSPPA equivalent
        /// </summary>
        /// <param name="fileUpdate">update destination FileIO class</param>
        /// <param name="imageFileInfo">update destination 's imageFileInfo</param>
        /// <param name="updateTagInfo">DNG information to be update.</param>
        /// <returns></returns>
        public EmReturn updateDNGPrivateDataSPPA(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, Ifd updateTagInfo)
        {
            EmReturn rtn = EmReturn.OK;
            uint chipSeriesType = 0;
            EmTagKindDNGSPPA eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;

            // get FileTag : chipSeriesType
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref chipSeriesType) == false)
            {
                DortanexPhotoProUtility.Log("error return from getFileTagMarkValue() ", false);
                return EmReturn.NG;
            }

            // get sectionldentifer value
            ushort sectionldentiferNow = 1; // default = 1

            // Which identifier tag names the active section depends on bit 0x2 of the file tag
            // mark value: set means monochrome, clear means color.
            EmTagID lastSectionTagID = EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER; // default : OTHER_COLOR
            if (0 < (chipSeriesType & 0x00000002)) // 1 : other monochrome(0x2)
            {
                lastSectionTagID = EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER; // when other monoChrome
            }
            // If the tag is missing, the default of 1 is kept, so section 1 is chosen.
            imageFileInfo.getTagValue(lastSectionTagID, ref sectionldentiferNow);

            // get section tag kind
            switch (sectionldentiferNow)
            {
                case 1:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1; // PIC1 haeder section
                    break;
                case 2:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA2; // PIC2 haeder section
                    break;
                case 3:
                    eTagKindDNGSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA3; // PIC3 haeder section
                    break;
                default:
                    DortanexPhotoProUtility.Log("error of sectionIdentifer : sectionIdentifer =" + sectionldentiferNow.ToString(),
                        false);
                    return EmReturn.NG;
            }

            // compare input tag and key tagkind
            bool isCheckOK = false;
            rtn = isCheckInputTagInfo(imageFileInfo, updateTagInfo, eTagKindDNGSPPAKind, out isCheckOK);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from sectionIdentifer() : rtn =" + rtn.ToString(),
                    false);
                return rtn;
            }
            if (isCheckOK == false)
            {
                return EmReturn.NG;
            }

            // last Section write
            rtn = setLastSectionTag(fileUpdate, imageFileInfo, lastSectionTagID, sectionldentiferNow);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from setLastSectionTag() : rtn =" + rtn.ToString(),
                    false);
                return rtn;
            }

            // privateData write
            rtn = updateDNGPrivateDataSPPA(fileUpdate, imageFileInfo, updateTagInfo, eTagKindDNGSPPAKind);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("error return from updateDNGPrivateDataSPPA() : rtn =" + rtn.ToString(),
                    false);
                return rtn;
            }

            return rtn;
        }

        private EmReturn isCheckInputTagInfo(ImageFileInfo imageFileInfo, Ifd updateTagInfo, 
            EmTagKindDNGSPPA eTagKindDNGSPPAKind, out bool isCheckOK)
        {
            EmReturn rtn = EmReturn.OK;
            isCheckOK = false;

            // get IfdEntry of Outof eTagKindDNGSPPAKind
            var tagKindOuterIfdEntries = updateTagInfo.list.Where(ex => ((ex.Key & 0xFFFFF000) != (0x00300000 | (uint)eTagKindDNGSPPAKind)))
                                .Select(ex => ex.Value).ToList(); // ex else eTagKindDNGSPPAKind

            if (tagKindOuterIfdEntries.Count > 0)
            {
                DortanexPhotoProUtility.Log("ifdentry tagKind error : count =" + tagKindOuterIfdEntries.Count.ToString(),
                        false);
                return EmReturn.NG;
            }

            isCheckOK = true;
            return rtn;
        }

        private EmReturn setLastSectionTag(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, EmTagID lastSectionTagID, ushort lastSectionValue)
        {
            EmReturn rtn = EmReturn.OK;

            // get ifdEntry of lastSectionTag
            IfdEntry preIfdEntry = imageFileInfo.fineIfdEntry(lastSectionTagID);

            // not found lastSecrionTag then return 
            if (preIfdEntry == null)
            {
                return EmReturn.OK;
            }

            // make lastSectionTag
            IfdEntry lastSectionEntry = new IfdEntry(preIfdEntry);
            // Only the first value changes; the copy keeps the old entry's type, count and
            // offsets.
            lastSectionEntry.Value[0] = (object)lastSectionValue; // set lastsectionValue

            // writer
            rtn = updatePrivateDataField(fileUpdate, preIfdEntry, lastSectionEntry); // update private field by multi IfdEntry
            if (rtn != EmReturn.OK)
            {
                // A failed write is reported as OK here, so the caller goes on to write the
                // private data.
                return EmReturn.OK;
            }
            return rtn;
        }

        private EmReturn updateDNGPrivateDataSPPA(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, Ifd updateTagInfo,
                                                    EmTagKindDNGSPPA eTagKindDNGSPPAKind)
        {
            EmReturn rtn = EmReturn.OK;

            // update IfdEntry
            foreach (var entry in updateTagInfo.list)
            {
                IfdEntry ifdEntry1 = entry.Value;
                uint entryOffset = ifdEntry1.entryStartOffsetInFile;

                IfdEntry ifdEntry2 = imageFileInfo.fineIfdEntry(ifdEntry1.tagId);
                if (ifdEntry2 != null)
                {
                    // The type and count must match the existing entry so the new value takes up
                    // exactly the old bytes.
                    if ((ifdEntry1.fieldType != ifdEntry2.fieldType) ||
                        (ifdEntry1.count != ifdEntry2.count))
                    {
                        return EmReturn.NG;
                    }

                    // update IfdEntry
                    rtn = updatePrivateDataField(fileUpdate, ifdEntry2, ifdEntry1);
                    if (rtn != EmReturn.OK)
                    {
                        // A failed write ends the loop and its result is passed back to the
                        // caller.
                        return rtn;
                    }
                    // update image FileInfo to new IfdEntry
                    for (int i = 0; i < ifdEntry2.Value.Count; i++)
                    {
                        ifdEntry2.Value[i] = ifdEntry1.Value[i];
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// update fild data
        /// </summary>
        /// <param name="fileUpdate">update destination class fileIO</param>
        /// <param name="preIfdEntry">current IfdEntry</param>
        /// <param name="newIfdEntry">new Privatedata IfdEntry</param>
        /// <returns></returns>
        private EmReturn updatePrivateDataField(FileIOReadWrite fileUpdate, IfdEntry preIfdEntry, IfdEntry newIfdEntry)
        {
            EmReturn rtn = EmReturn.OK;
            // Only the low 16 bits are the tag number stored in the file; the upper bits hold the
            // section kind.
            ushort tagCode = (ushort)(newIfdEntry.tagId & 0xFFFF);
            uint entryOffset = preIfdEntry.entryStartOffsetInFile;
            // count is taken from the new entry, but the earlier match check makes it equal to the
            // file entry's count.
            int count = newIfdEntry.count; // assert SHORT or SSHORT type only ( RATIONAL type not need)
            byte[] tmpBytes = new byte[4];
            uint offsetValueToWrite = 0;

            // detect value size over 4 byte
            if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, true))
            {
                // A larger value lives elsewhere, so it is written at the existing entry's
                // valueOffset, not at the new entry's.
                offsetValueToWrite = preIfdEntry.valueOffset;
            }
            else // overwrite only Value field(override)
            {
                // A value of 4 bytes or less sits inside the 12-byte entry, after tag (2), type
                // (2) and count (4); an entry at 0x100 has its value at 0x108.
                offsetValueToWrite = entryOffset + 2 + 2 + 4;
            }

            switch (newIfdEntry.fieldType)
            {
                case EmFieldType.BYTE: // no check, but not recode
                    // Value size less than 4byte
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false)) // check size before
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    // Only a single value fits the two-byte write below.
                    if (newIfdEntry.Value.Count >= 2) // check Value size
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    // BYTE value set ( ex SPPA3 documentName )
                    tmpBytes = System.BitConverter.GetBytes(System.Convert.ToUInt16(newIfdEntry.Value[0]));
                    rtn = fileUpdate.writeBytes(offsetValueToWrite, tmpBytes);
                    break;
                case EmFieldType.SHORT:
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false)) // check size before
                    {
                        // Value size over 4byte ( No such use? )
                        rtn = fileUpdate.seek(offsetValueToWrite);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }
                        rtn = fileIOComIfdWrite.writeIfdDataSHORTToFile(fileUpdate, newIfdEntry);
                    }
                    else // Value size less than 4byte
                    {
                        if (newIfdEntry.Value.Count >= 2) // check Value size
                        {
                            return EmReturn.NOT_SUPPORT;
                        }
                        // SHOR value set ( ex SPPA exprocess )
                        tmpBytes = System.BitConverter.GetBytes(System.Convert.ToUInt16(newIfdEntry.Value[0]));
                        rtn = fileUpdate.writeBytes(offsetValueToWrite, tmpBytes);
                    }
                    break;
                case EmFieldType.SSHORT:
                    if (fileIOComIfdWrite.isValueSizeOver(newIfdEntry, false)) // check size before
                    {
                        return EmReturn.NOT_SUPPORT; //  Value size over 4byte ( no such case )
                    }
                    if (newIfdEntry.Value.Count >= 2) // check Value size
                    {
                        return EmReturn.NOT_SUPPORT;
                    }
                    // SSHOR value set ( ex SPPA unsharpMaskIam )
                    tmpBytes = System.BitConverter.GetBytes(System.Convert.ToInt16(newIfdEntry.Value[0]));
                    rtn = fileUpdate.writeBytes(offsetValueToWrite, tmpBytes);
                    break;
                case EmFieldType.SRATIONAL:
                    rtn = fileUpdate.seek(offsetValueToWrite);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }
                    rtn = fileIOComIfdWrite.writeIfdDataSRATIONALGToFile(fileUpdate, newIfdEntry);
                    break;
                default:
                    return EmReturn.NOT_SUPPORT;
            }
            return rtn;
        }
    }
}
