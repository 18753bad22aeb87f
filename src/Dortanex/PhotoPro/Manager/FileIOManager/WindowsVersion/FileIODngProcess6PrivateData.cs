/*
 * Reads the DNG private data of a DNG-process-6 file and post-processes it in a fixed order. First
 * a FileIOIFD reads the data into the ImageFileInfo. Next, any of four Duotone tags missing from
 * its IFD is added with a one-byte zero placeholder, and the flag recording whether anything was
 * added is stored on the ImageFileInfo. Last, three other-data tags are checked for presence. The
 * first non-OK code stops the sequence and is returned, and exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNG-process-6 private dataクラス.
    /// DNGプロセス6のプライベートセクションを扱う。
    /// </summary>
    public class FileIODngProcess6PrivateData
    {
        /// <summary>
        /// 読み取る
        /// </summary>
        public EmReturn readDNGPrivateData(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
        {
            EmReturn emRet = EmReturn.OK;

            try
            {
                FileIOIFD ifdRead = new FileIOIFD();
                // On a non-OK code from this read, the method returns at once, so neither the
                // Duotone insertion nor the completeness check runs.
                emRet = ifdRead.readDNGPrivateData(fileRead, imageFileInfo, bSkip);
                if (emRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readDNGPrivateData() failed : retCode = " + emRet.ToString());
                    return emRet;
                }
                
                // C43 Duotone情報が補正値情報に無かったらIFDに追加する。
                imageFileInfo.bC43SPPAddTag = addIfdEntryDuotone(imageFileInfo);

                // DNGPrivateDataが完全であるか確認する。
                emRet = checkCompleteDNFPrivateData(imageFileInfo);
                // A missing tag makes the whole read fail with getTagValue's code. It is not
                // logged again here because checkCompleteDNFPrivateData already logs which tag
                // failed.
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occer - readDNGPrivateData() : message = " + e.Message);
                throw e;
            }

            return emRet;
        }

        /// <summary>
        /// DNGPrivateDataが完全であるかを確認する
        /// </summary>
        private EmReturn checkCompleteDNFPrivateData(ImageFileInfo imageFileInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // The same receiver serves all three lookups. The values read are never used; only
            // whether each getTagValue returns OK matters.
            UInt16 dataSectionIdentifier = 0;
            // 0xFFFD(OtherColorData) チェック
            emRet = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER, ref dataSectionIdentifier);
            // Tags are checked in the order 0xFFFD, 0xFFFE, 0xFFFF, and the first failure is
            // returned, so later tags are not looked up.
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFD) failed : retCode = " + emRet.ToString());
                return emRet;
            }

            // 0xFFFE(OtherMonochromeData) チェック
            emRet = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER, ref dataSectionIdentifier);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFE) failed : retCode = " + emRet.ToString());
                return emRet;
            }

            // 0xFFFF(OtherVersionNumber) チェック
            emRet = imageFileInfo.getTagValue(EmTagID.TAG_DNG_OTHER_VERSION_NUMVER, ref dataSectionIdentifier);
            if (emRet != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("getTagValue() (DNGPrivateData-0xFFFF) failed : retCode = " + emRet.ToString());
                return emRet;
            }

            return emRet;
        }

        /// <summary>
        /// Duotone情報群がIFDに無い場合、手動でDuotone情報群をIFDに追加する。
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns>追加した場合はtrue</returns>
        public bool addIfdEntryDuotone(ImageFileInfo fileInfo)
        {
            bool bAdd = false;

            // This is the template entry: one BYTE value 0, count 1, size 1. Each missing tag gets
            // an entry built from it with the IfdEntry copy constructor, so only tagId differs
            // between the added entries.
            IfdEntry DuotoneIfdEntry = new IfdEntry();
            DuotoneIfdEntry.Value.Add((Byte)0);
            DuotoneIfdEntry.count = 1;
            DuotoneIfdEntry.valueSize = 1;
            DuotoneIfdEntry.fieldType = EmFieldType.BYTE;
            DuotoneIfdEntry.tagId = 0x00; // 使用しない。以下のタグをだめ押しで必ずIFDに入れるため。

            // These are the four tag IDs that must end up in the IFD. An ID already present is
            // left untouched.
            List<UInt32> lstDuotoneTagId = new List<UInt32>() {
                0x300071u,
                0x30106Du,
                0x30206Du,
                0x30306Du
            };

            foreach (uint tagItem in lstDuotoneTagId)
            {
                // For example, if only the first ID exists, three entries are added and the method
                // returns true. If all four exist, nothing is added and it returns false.
                IfdEntry findIfdEntry = fileInfo.IfdInfo.findIfdEntry(tagItem);
                if (findIfdEntry == null)
                {
                    // Duotone情報が無い
                    bAdd = true;
                    IfdEntry ifdEntry = new IfdEntry(DuotoneIfdEntry);
                    ifdEntry.tagId = tagItem;
                    fileInfo.IfdInfo.addEntry(ifdEntry);
                }
            }
            return bAdd;
        }
    }
}
