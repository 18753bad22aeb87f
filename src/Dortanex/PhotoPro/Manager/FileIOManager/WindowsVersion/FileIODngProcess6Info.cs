/*
 * Writes edited tag values back into an existing DNG file. writeDngInfo chooses between two paths.
 * When imageFileInfo.bC43SPPAddTag is set, it refreshes the file info, writes the private data IFD
 * through FileIOSaveDngProcess6File and reloads the info from disk. Otherwise it opens the file
 * for in-place update, patches orientation and mark values through updateOrientationOrMark, and
 * then updates the SPPA private data. updateOrientationOrMark sets each tag in the ImageFileInfo
 * before overwriting its stored bytes in the file.
 */
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNG-Info-Classes.
    /// dngファイルの情報を取得
    /// 
    ///  Ver:  6.*.*.* Developed.
    /// </summary>
    public class FileIODngProcess6Info
    {
        #region 	// Interface.

        /// <summary>
        /// 情報書き込み
        /// </summary>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="tagInfo">write tag data</param>
        /// <returns>EmReturn</returns>
        public EmReturn writeDngInfo(ImageFileInfo imageFileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileUpdate = null;
            try
            {
                //衝突回避
                if (imageFileInfo.bC43SPPAddTag)
                {
                    FileIOManager manager = new FileIOManager();
                    ImageFileInfo newFileInfo = null;
                    ret = manager.reReadFileInfoIfSkip(imageFileInfo, out newFileInfo, false);
                    if (ret != EmReturn.OK)
                    {
                        // If the reread fails, its result is returned to the caller.
                        return ret;
                    }
                    // When the reread yields an object, its contents are copied into the caller's
                    // imageFileInfo, so the private data write below works from it.
                    if (newFileInfo != null)
                    {
                        imageFileInfo.copyFileInfo(newFileInfo);
                    }

                    FileIOSaveDngProcess6File saveExp = new FileIOSaveDngProcess6File();
                    ret = saveExp.writeDngPrivateDataIfd(imageFileInfo, tagInfo);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    //再取得
                    ImageFileInfo copyFileInfo = new ImageFileInfo();
                    // After the write, the file is read again into a fresh ImageFileInfo. Its
                    // contents are copied back only if that read succeeds, and that read's result
                    // is what this path returns.
                    ret = manager.readFileInfo(imageFileInfo.FileName, copyFileInfo, false, null, false, false);
                    if (ret == EmReturn.OK)
                    {
                        imageFileInfo.copyFileInfo(copyFileInfo);
                    }

                    // gainMap保存はしない。
                    return ret;
                }

                // On this path the update handle is closed by the finally block on every return
                // below, including early failures; the bC43SPPAddTag path never opens one.
                fileUpdate = new FileIOReadWrite();
                ret = fileUpdate.openUpdate(imageFileInfo.FileName);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // The file's EXIF byte order is set on the writer before any value is swapped and
                // written.
                fileUpdate.byteOrder = imageFileInfo.exifByteOrder;

                //Orientation MarkBits
                ret = this.updateOrientationOrMark(fileUpdate, imageFileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // When tagInfo holds a single entry, the SPPA update is skipped and the
                // orientation/mark result is returned.
                if (tagInfo.Count == 1)
                {
                    return ret;
                }

                // SPPA
                FileIODngProcess6PrivateDataSPPA savePrivateSPPA = new FileIODngProcess6PrivateDataSPPA();
                // The SPPA private data is updated through the same open handle.
                ret = savePrivateSPPA.updateDNGPrivateDataSPPA(fileUpdate, imageFileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            finally
            {
                if (fileUpdate != null)
                {
                    fileUpdate.close();
                    fileUpdate = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// 情報書き込み
        /// Orientation Mark
        /// </summary>
        /// <param name="fileUpdate">ファイル</param>
        /// <param name="imageFileInfo">Working File Infomation</param>
        /// <param name="tagInfo">write tag data</param>
        /// <returns>EmReturn</returns>
        public EmReturn updateOrientationOrMark(FileIOReadWrite fileUpdate, ImageFileInfo imageFileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;
            byte[] write = null;
            try
            {
                // Orientation
                if (tagInfo.list.ContainsKey(274u))
                {
                    // ifdから取得
                    IfdEntry ifdEntry = tagInfo.list[274u];
                    // Tag 274 is the TIFF Orientation tag. Its first value is narrowed to ushort
                    // and stored in imageFileInfo before the file is touched, so if the file write
                    // below fails, the in-memory value has already changed.
                    ushort writeVal = (ushort)ifdEntry.Value[0];
                    ret = imageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION, writeVal);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    //ファイル出力用のIfdEntryに入れる。
                    ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                    write = new byte[2];
                    ushort tmpOrien = writeVal;
                    // The two bytes from BitConverter are passed through swap and written over the
                    // entry's valueOffset in the file. For example, orientation 6 becomes a 2-byte
                    // value that overwrites the existing one at that position.
                    write = System.BitConverter.GetBytes(tmpOrien);
                    fileUpdate.swap(write);
                    ret = fileUpdate.writeBytes(ifdEntry.valueOffset, write);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    write = null;
                }

                // MarkBits
                if (tagInfo.list.ContainsKey(524335u))
                {
                    // ifdから取得
                    IfdEntry ifdEntry = tagInfo.list[524335u];
                    // The MarkBits entry follows the same order, but its value is a uint written
                    // as four bytes.
                    uint writeVal = (uint)ifdEntry.Value[0];
                    ret = imageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, writeVal);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    //ファイル出力用のIfdEntryに入れる。
                    ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);
                    write = new byte[4];
                    write = System.BitConverter.GetBytes(writeVal);
                    fileUpdate.swap(write);
                    ret = fileUpdate.writeBytes(ifdEntry.valueOffset, write);
                    write = null;
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    write = null;
                }
            }
            finally
            {
                write = null;
            }
            return ret;
        }

        #endregion 	// Interface.
    }
}
