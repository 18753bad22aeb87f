/*
 * Writes edited tag values back into a DNG file before the RAW file is saved. writeDngInfo chooses
 * one of two paths from imageFileInfo.bC43SPPAddTag. One path re-reads the file info, writes the
 * private data IFD through FileIOSaveDngProcess6File and reloads the file info into imageFileInfo.
 * The other opens the file for in-place update, patches Orientation and Mark at their recorded
 * offsets through updateOrientationOrMark, and then updates the private data through
 * FileIODngProcess6PrivateDataSPPA. Both steps of that path share one FileIOReadWrite, which needs
 * its byte order set before any write and is closed in a finally block.
 */
using Dortanex.PhotoPro.Common;
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIODngProcess6Info
    {
        /// <summary>
        /// DNG撮影画像上書き（RAWファイル保存前に実行する）
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="tagInfo">制御情報</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn writeDngInfo(ImageFileInfo imageFileInfo,
                                        Ifd tagInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // Declared outside try so the finally block can close it on every return path; it
            // stays null in the first branch, where nothing is closed.
            FileIOReadWrite fileUpdate = null;

            try
            {
                if (imageFileInfo.bC43SPPAddTag)
                {
                    FileIOManager fileIOMgr = new FileIOManager();
                    ImageFileInfo SavedImageInfo = null;
                    // If the re-read fails, its result is returned and nothing is written.
                    emRet = fileIOMgr.reReadFileInfoIfSkip( imageFileInfo, out SavedImageInfo, false);
                    if (EmReturn.OK != emRet) {
                        return emRet;
                    }
                    // A null result means no saved info came back, so imageFileInfo keeps its
                    // current contents.
                    if (null != SavedImageInfo) { 
                        //ファイルから取得した情報を格納
                        imageFileInfo.copyFileInfo(SavedImageInfo);
                    }


                    // This branch writes through FileIOSaveDngProcess6File and never opens
                    // fileUpdate.
                    FileIOSaveDngProcess6File dngFile = new FileIOSaveDngProcess6File();

                    // DNG PrivateData の更新を行う
                    emRet = dngFile.writeDngPrivateDataIfd(imageFileInfo,
                                                            tagInfo);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }

                    // A fresh ImageFileInfo is filled from the rewritten file and copied in only
                    // if the read succeeds; on failure imageFileInfo keeps the old info and the
                    // failing status is returned.
                    ImageFileInfo UpdatedImageFileInfo = new ImageFileInfo();
                    emRet = fileIOMgr.readFileInfo(imageFileInfo.FileName, UpdatedImageFileInfo, false);
                    if (EmReturn.OK == emRet) {
                        imageFileInfo.copyFileInfo(UpdatedImageFileInfo);
                    }
                    return emRet;
                }
                else {

                    //------------------------------------------------
                    // ファイルオープン
                    //------------------------------------------------
                    fileUpdate = new FileIOReadWrite();

                    // A failed open returns at once, but fileUpdate is already non-null, so the
                    // finally block still calls close.
                    emRet = fileUpdate.openUpdate(imageFileInfo.FileName);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }

                    // Must be set before updateOrientationOrMark, because every value written
                    // there first passes through fileUpdate.swap.
                    fileUpdate.byteOrder = imageFileInfo.exifByteOrder;

                    //------------------------------------------------
                    // Orientation,Markの書き込み処理
                    //------------------------------------------------
                    emRet = updateOrientationOrMark(fileUpdate,
                                                    imageFileInfo,
                                                    tagInfo);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }

                    // When tagInfo holds exactly one entry, the private-data update is skipped
                    // after the Orientation/Mark step; this depends on the count alone, not on
                    // which key is present.
                    if (1 == tagInfo.Count)
                    {
                        return emRet;
                    }

                    //---------------------------
                    // DNG Private Data 処理
                    //---------------------------
                    FileIODngProcess6PrivateDataSPPA privateData = new FileIODngProcess6PrivateDataSPPA();

                    // DNG PrivateDataの更新を行う
                    emRet = privateData.updateDNGPrivateDataSPPA(fileUpdate,
                                                                imageFileInfo,
                                                                tagInfo
                                                                );
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                }
            }
            finally
            {
                //--------------------
                // ファイルクローズ
                //--------------------
                if (null != fileUpdate)
                {
                    // Runs for every return inside the else branch, including the early ones.
                    fileUpdate.close();
                    fileUpdate = null;
                }
            }
            return emRet;
        }


        /// <summary>
        /// Orientation,Mark書き込み
        /// </summary>
        /// <param name="fileUpdate">FileIOReadWriteオブジェクト</param>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="tagInfo">制御情報</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn updateOrientationOrMark(FileIOReadWrite fileUpdate,
                                                         ImageFileInfo imageFileInfo,
                                                         Ifd tagInfo)
        {
            // If neither key is in tagInfo.list, nothing is written and OK is returned.
            EmReturn emRet = EmReturn.OK;
            byte[] bsWrite = null;
            try
            {
                // Entry 274u feeds TAG_ORIENTATION. The new value is stored in imageFileInfo
                // first, and the file is patched only if that succeeds.
                if (tagInfo.list.ContainsKey(274u))
                {
                    //-----------------------------------
                    // 変更Orientationデータ取得処理
                    //-----------------------------------
                    IfdEntry ifdInfo = tagInfo.list[274u];
                    // Only the first element is used, truncated to 16 bits for the two-byte value
                    // written below.
                    ushort usOrientation = (ushort)ifdInfo.Value[0];

                    //-----------------------------------
                    // 変更Orientationデータを格納
                    //-----------------------------------
                    emRet = imageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION,
                                                    usOrientation);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }

                    //-----------------------------------
                    // Orientationオフセット取得処理
                    //-----------------------------------
                    ifdInfo = imageFileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);

                    //---------------------------
                    // Orientation書き込み処理
                    //---------------------------
                    bsWrite = new byte[2];
                    // GetBytes gives host-order bytes, for example 6 becomes {06, 00} on a
                    // little-endian host; they pass through swap and are written at the entry's
                    // valueOffset.
                    bsWrite = System.BitConverter.GetBytes(usOrientation);
                    fileUpdate.swap(bsWrite);
                    emRet = fileUpdate.writeBytes(ifdInfo.valueOffset,
                                                bsWrite);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }
                    bsWrite = null;
                }

                // Entry 524335u feeds TAG_MARKBITS and is written as four bytes. Orientation is
                // handled first, so if this step fails an Orientation change already written stays
                // in the file.
                if (tagInfo.list.ContainsKey(524335u))
                {
                    //-----------------------------------
                    // 変更Markデータ取得処理
                    //-----------------------------------
                    IfdEntry ifdInfo = tagInfo.list[524335u];
                    uint uiMark = (uint)ifdInfo.Value[0];

                    //-----------------------------------
                    // 変更Markデータを格納
                    //-----------------------------------
                    emRet = imageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, uiMark);
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }

                    // fineIfdEntry supplies the valueOffset where the four Mark bytes go.
                    ifdInfo = imageFileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                    //---------------------------
                    // Mark書き込み処理
                    //---------------------------
                    bsWrite = new byte[4];
                    bsWrite = System.BitConverter.GetBytes(uiMark);
                    fileUpdate.swap(bsWrite);
                    emRet = fileUpdate.writeBytes(ifdInfo.valueOffset,
                                                    bsWrite);
                    bsWrite = null;
                    if (EmReturn.OK != emRet)
                    {
                        return emRet;
                    }
                    bsWrite = null;
                }
            }
            finally
            {
                bsWrite = null;
            }
            // Returns the status of the last step run, or OK when neither key was present.
            return emRet;
        }
    }
}
