/*
 * Loads the DNG private data into ImageFileInfo, fills in default entries and checks that the
 * required section tags are present. readDNGPrivateData first delegates the reading to FileIOIFD
 * and then calls addIfdEntryDuotone, storing in bC43SPPAddTag whether anything was added. It
 * finally runs checkCompleteDNFPrivateData, and the first non-OK code stops the sequence.
 * Exceptions are logged and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNGPrivateData
    /// </summary>
    public class FileIODngProcess6PrivateData
    {
        /// <summary>
        /// DNGPrivateDataを読む
        /// </summary>
        /// <param name="fileRead">【IN】</param>
        /// <param name="imageFileInfo">【in】</param>
        /// <param name="bSkip">【IN】</param>
        /// <returns>EmReturn</returns>
        public EmReturn readDNGPrivateData(FileIOReadWrite fileRead,
                                                       ImageFileInfo imageFileInfo,
                                                       bool bSkip)
        {
            EmReturn rtn = EmReturn.OK;
            try
            {
                FileIOIFD fileIfdRead = new FileIOIFD();

                // DNGPrivateDataを読む
                rtn = fileIfdRead.readDNGPrivateData(fileRead, imageFileInfo, bSkip);
                if (rtn != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readDNGPrivateData() failed : retCode = " + rtn.ToString());
                    return rtn;
                }

                // Defaults are added before the completeness check, so entries missing from the
                // file already exist in memory when later code reads them.
                imageFileInfo.bC43SPPAddTag = addIfdEntryDuotone(imageFileInfo);

                // DNGPrivateDataの必須チェック
                rtn = checkCompleteDNFPrivateData(imageFileInfo);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occer - readDNGPrivateData() : message = " + ex.Message);

                throw ex;
            }

            return rtn;
        }

        private EmReturn checkCompleteDNFPrivateData(ImageFileInfo imageFileInfo)
        {
            // The three section tags are read in order, and the first one getTagValue cannot
            // supply ends the check with its code. Only their presence is tested; the values read
            // into tagvalue are not examined.
            EmReturn rtn = EmReturn.OK;

            ushort tagvalue = 0;
            rtn = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER, ref tagvalue);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFD) failed : retCode = " + rtn.ToString());
                return rtn;
            }

            rtn = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER, ref tagvalue);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFE) failed : retCode = " + rtn.ToString());
                return rtn;
            }

            rtn = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_VERSION_NUMVER, ref tagvalue);
            if (rtn != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFF) failed : retCode = " + rtn.ToString());
                return rtn;
            }

            return rtn;
        }

        /// <summary>
        /// DNGPrivateData編集対象のIDに値が無かったら、
        /// 0[Color image]をセットしておく。
        /// </summary>
        /// <param name="fileInfo"></param>
        public bool addIfdEntryDuotone(ImageFileInfo fileInfo)
        {
            // Builds one BYTE entry with count 1 and value 0 as a template, then adds a copy with
            // its tag ID set for each of the four IDs that findIfdEntry cannot find. Entries
            // already present are left as they are. Returns true if at least one entry was added,
            // and false when all four already exist.
            bool ret = false;

            // add entry value 
            IfdEntry temp = new IfdEntry();
            temp.Value.Add((byte)0);  // Color image
            temp.count = 1;
            temp.valueSize = 1;
            temp.fieldType = EmFieldType.BYTE;
            temp.tagId = 0;

            List<uint> checkList = new List<uint>();
            checkList.Add(0x00300071u);
            checkList.Add(0x0030106Du);
            checkList.Add(0x0030206Du);
            checkList.Add(0x0030306Du);

            foreach (uint tagId in checkList)
            {
                IfdEntry result = fileInfo.IfdInfo.findIfdEntry(tagId);
                if (result == null)
                {
                    ret = true;
                    IfdEntry ifdEntry = new IfdEntry(temp);
                    ifdEntry.tagId = tagId;
                    fileInfo.IfdInfo.addEntry(ifdEntry);
                }
            }
            return ret;
        }
    }
}
