/*
 * Reads the extra camera profile of a DNG into ImageFileInfo by delegating to
 * FileIOIFD.readExtraCameraProfile. A non-OK code is logged and returned. An exception is logged
 * and rethrown, so FileIODngInfo.readDngInfo turns it into NOT_SUPPORT.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// 付随情報
    /// </summary>
    public class FileIODngProcess6ExtraCameraProfile
    {
        /// <summary>
        /// extra camera profileを読む付随情報
        /// </summary>
        /// <param name="fileRead">【IN】</param>
        /// <param name="imageFileInfo">【in】</param>
        /// <param name="bSkip">【IN】</param>
        /// <returns>EmReturn</returns>
        public EmReturn readExtraCameraProfile(FileIOReadWrite fileRead,
                                                       ImageFileInfo imageFileInfo,
                                                       bool bSkip)
        {
            EmReturn rtn = EmReturn.OK;
            try
            {
                FileIOIFD fileIfdRead = new FileIOIFD();

                // extra camera profileを読む
                rtn = fileIfdRead.readExtraCameraProfile(fileRead, imageFileInfo, bSkip);
                if (rtn != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readExtraCameraProfile() failed : retCode = " + rtn.ToString());
                    return rtn;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occer - readExtraCameraProfile() : message = " + ex.Message);

                // throw ex rethrows the same exception object, but its stack trace restarts at
                // this line.
                throw ex;
            }

            return rtn;
        }
    }
}
