/*
 * Reads the extra camera profile of a DNG-process-6 file by handing the open file, the target
 * ImageFileInfo and the skip flag to a new FileIOIFD. Any non-OK code is logged and returned, and
 * any exception is logged and then rethrown.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIODngProcess6ExtraCameraProfile
    {

        /// <summary>
        /// 読み取る
        /// </summary>
        public EmReturn readExtraCameraProfile(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
        {
            EmReturn emRet = EmReturn.OK;

            try
            {
                FileIOIFD ifdRead = new FileIOIFD();
                // The reader's return code becomes this method's result unchanged, so OK comes
                // back only when the FileIOIFD read succeeds.
                emRet = ifdRead.readExtraCameraProfile(fileRead, imageFileInfo, bSkip);
                if (emRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readExtraCameraProfile() failed : retCode = " + emRet.ToString());
                    return emRet;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occer - readExtraCameraProfile() : message = " + e.Message);
                throw e;
            }

            return emRet;
        }
    }
}
