/*
 * Rewrites a DNG file by building a complete new copy in FileName + ".tmp" and swapping it over
 * the original. IFDs are rebuilt from the tags parsed into an ImageFileInfo, image and raw blocks
 * are copied byte for byte from the original, and each pointer to a moved block is patched once
 * the block's new position is known. One public path embeds a freshly encoded JPEG preview and
 * thumbnail of a given Image in the DNG private data; the other replaces private-data tag values
 * with a caller's Ifd and carries the existing images over. Each path retries its pipeline up to
 * three times under a static lock shared by every instance. Within a pipeline, one read handle,
 * one write handle and a growing newImageFileInfo pass through the write steps in a fixed order:
 * each step appends at the present write position, most IFDs it writes are merged into
 * newImageFileInfo, and later steps find the entries they patch there, seek back to overwrite
 * them, then seek to the end again.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using Dortanex.PhotoPro.Common;

    /// <summary>
    /// FileIOSaveDngProcess6File
    /// </summary>
    public class FileIOSaveDngProcess6File
    {
        /// <summary>fileIOComIfdWrite
        /// </summary>
        private FileIOComIfdWrite fileIOComIfdWrite = new FileIOComIfdWrite();

        /// <summary>fileIODngProcess6PrivateDataImage
        /// </summary>
        private FileIODngProcess6PrivateDataImage fileIODngProcess6PrivateDataImage = new FileIODngProcess6PrivateDataImage();

        /// <summary>fileIODngProcess6RawImage
        /// </summary>
        private FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();

        #region member

        /// <summary>
        /// Thumbnail image ratio(4:3) long side
        /// </summary>
        private const int THUMBNAIL_IMAGE_RATIO_LONG = 4;

        /// <summary>
        /// Thumbnail image ratio(4:3) short side
        /// </summary>
        private const int THUMBNAIL_IMAGE_RATIO_SHORT = 3;

        /// <summary>
        ///  定数:ロックオブジェクト
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// EmIFDTag
        /// </summary>
        private enum EmIFDTagUpdateMode
        {
            /// <summary>
            /// TAG_COUNT
            /// </summary>
            TAG_COUNT = 0,

            /// <summary>
            /// TAG_VALUE_ONLY
            /// </summary>
            TAG_VALUE_ONLY = 1
        }

        /// <summary>
        /// EmIFDTag
        /// </summary>
        private enum EmIFDTagUpdateOverOffsetMode
        {
            /// <summary>
            /// TAG_VALUE_OFFSET
            /// </summary>
            TAG_VALUE_OFFSET = 0
        }

        #region for save dng
        /// <summary>
        /// 指定カメラプロファイルから、DNGイメージのプロファイルがすでに存在する場合、trueにする
        /// </summary>
        /// <param name="imageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="color">カラー/モノクロ</param>
        /// <returns>bool型戻り値(true:カメラプロファイルが既に存在</returns>
        public bool isExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EmColor color)
        {
            // Reads the private-data tags from the parsed info and asks checkDNGPrivateDataIFState
            // which of the color and monochrome image sets are present. The result is true only
            // when the set for the requested mode exists: TAG_BOTH_EXIST matches either mode,
            // TAG_COLOR_ONLY matches only color, TAG_MONO_ONLY matches only monochrome, and any
            // other state gives false.
            bool isExist = false;
            Ifd privateDataIFD = copyIFDFromTagKindCommon(imageFileInfo, EmTagKind.TAG_KIND_DNG_PRIVATEDATA);
            bool isMonochrome = (color == EmColor.MONOCHROME);
            FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState dngPrivateDataState_chk = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, privateDataIFD);
            if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
            {
                isExist = true;
            }
            else if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_COLOR_ONLY)
            {
                if (!isMonochrome)
                {
                    isExist = true;
                }
            }
            else if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_MONO_ONLY)
            {
                if (isMonochrome)
                {
                    isExist = true;
                }
            }

            return (isExist);
        }

        /// <summary>
        /// DNGプレビューデータ/サムネイルデータ生成
        /// </summary>
        /// <param name="imageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="color">カラー/モノクロ</param>
        /// <param name="image">画像情報</param>
        /// <returns>EmReturn型 戻り値</returns>
        public EmReturn writeDngPreviewAndThumbnail(ImageFileInfo imageFileInfo, EmColor color, Image image)
        {
            // syncObject is static, so this lock serializes this method and writeDngPrivateDataIfd
            // across every instance; both write through FileName + ".tmp". The main routine is
            // tried up to three times, with a two-second pause after each failed attempt.
            // Exceptions inside it are already turned into NG, so they are retried like any other
            // failure.
            lock (syncObject)
            {
                EmReturn ret = EmReturn.OK;
                try
                {
                    int tryCount = 0;
                    for (tryCount = 0; tryCount < 3; tryCount++)
                    {
                        ret = writeDngPreviewAndThumbnailMain(imageFileInfo, color, image);
                        if (ret == EmReturn.OK)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(2000);
                    }

                    // tryCount reaches 3 only when no attempt returned OK. In that case an
                    // IOException is thrown instead of returning the last code, so a caller never
                    // gets anything but OK back from this method.
                    if (tryCount == 3)
                    {
                        throw new IOException();
                    }
                }
                finally
                {
                }

                return (ret);
            }
        }

        /// <summary>
        /// DNGプレビューデータ/サムネイルデータ生成
        /// </summary>
        /// <param name="orgImageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="color">カラー/モノクロ</param>
        /// <param name="image">画像情報</param>
        /// <returns>EmReturn型 戻り値</returns>
        public EmReturn writeDngPreviewAndThumbnailMain(ImageFileInfo orgImageFileInfo, EmColor color, Image image)
        {
            // ret stays OK unless a step fails; each step's result is checked before the next one
            // runs, and the first failure is logged and returned.
            EmReturn ret = EmReturn.OK;
            // The new file is built beside the original and only replaces it at the very end, so
            // the original is untouched while any step can still fail.
            string filePath = orgImageFileInfo.FileName + ".tmp";
            FileIOReadWrite orgFileRW = new FileIOReadWrite();
            FileIOReadWrite dstFileRW = new FileIOReadWrite();

            try
            {
                // Both handles use the original's Exif byte order, so copied blocks and newly
                // written values in the new file share one order.
                orgFileRW.byteOrder = orgImageFileInfo.exifByteOrder;
                orgFileRW.openRead(orgImageFileInfo.FileName);

                dstFileRW.byteOrder = orgImageFileInfo.exifByteOrder;
                dstFileRW.openWrite(filePath);
                // newImageFileInfo starts empty and collects each IFD as it is written; later
                // steps read their patch targets from it rather than from the original.
                ImageFileInfo newImageFileInfo = new ImageFileInfo();

                // The order fixes the new layout: 0th IFD, its SubIFDs, Exif, MakerNote, private
                // data, extra camera profiles, thumbnail strip, raw data, primary and alternate
                // previews, GPS, then the gain map. write0thIfd must come first because it writes
                // the header and the 0th IFD that later steps patch. writeExif must come before
                // writeMakerNote, whose entry is patched in the Exif IFD of newImageFileInfo.
                // writeMakerNote must come before writeGainMapImage, which patches the MakerNote
                // IFD.
                ret = write0thIfd(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from write0thIfd() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = write0thSubIfd(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from write0thSubIfd() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeExif(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeExif() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeMakerNote(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeMakerNote() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                // Only this step uses image and color: they become the embedded JPEG preview and
                // thumbnail for the chosen mode.
                ret = writeDNGPrivateData(orgImageFileInfo, orgFileRW, dstFileRW, image, color, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeDNGPrivateData() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ////エクストラカメラプロファイル書き込み処理
                ret = writeExtraCameraProfile(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeExtraCameraProfile() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeThumbnailImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeThumbnailImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeRawImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeRawImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writePrimaryPreviewImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writePrimaryPreviewImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeAlternatePreviewImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeAlternatePreviewImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeGPS(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeGPS() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                // A gain map failure, including a missing gain map tag, is only logged. ret stays
                // OK and the file is still swapped in.
                EmReturn gainMapRet = writeGainMapImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (gainMapRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeGainMapImage() : rtn =" + gainMapRet.ToString(), false);
                }

                // Both handles are closed before changeTempToBase, so the temporary file is
                // complete when it replaces the original.
                orgFileRW.close();
                dstFileRW.close();

                // If the swap fails, NG is returned and the finally block below removes the
                // temporary file.
                if (!DortanexPhotoProUtility.changeTempToBase(filePath, orgImageFileInfo.FileName))
                {  // ファイル切り替え
                    DortanexPhotoProUtility.Log("error return from changeTempToBase() : rtn =" + ret.ToString(), false);
                    return (EmReturn.NG);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the steps becomes NG, which the public wrapper counts as a
                // failed attempt and retries.
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message, false);
                ret = EmReturn.NG;
            }
            finally
            {
                // The finally block runs on every path, including each early return above, so a
                // failed attempt leaves no temporary file. The File.Exists check skips the delete
                // when the temporary file is already gone.
                orgFileRW.close();
                dstFileRW.close();
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }

            return (ret);
        }

        /// <summary>
        /// DNGプライベートデータ書き込み
        /// </summary>
        /// <param name="imageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="ifd">書き込むIFD</param>
        /// <returns>EmReturn型 戻り値</returns>
        public EmReturn writeDngPrivateDataIfd(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            // Same static lock and three-attempt retry as writeDngPreviewAndThumbnail. Every
            // attempt receives the same ifd object. The first pass removes its orientation and
            // 0x0008002F entries once they are transferred, so a retry skips that transfer.
            lock (syncObject)
            {
                EmReturn ret = EmReturn.OK;
                try
                {
                    int tryCount = 0;
                    for (tryCount = 0; tryCount < 3; tryCount++)
                    {
                        ret = writeDngPrivateDataMain(imageFileInfo, ifd);
                        if (ret == EmReturn.OK)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(2000);
                    }

                    // As in the other wrapper, exhausting the three attempts throws IOException,
                    // so any value returned is OK.
                    if (tryCount == 3)
                    {
                        throw new IOException();
                    }
                }
                finally
                {
                }

                return (ret);
            }
        }

        /// <summary>
        /// DNGプライベートデータ書き込み
        /// </summary>
        /// <param name="orgImageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="ifd">書き込むIFD</param>
        /// <returns>EmReturn型 戻り値</returns>
        public EmReturn writeDngPrivateDataMain(ImageFileInfo orgImageFileInfo, Ifd ifd)
        {
            // Follows the same temporary-file pipeline as writeDngPreviewAndThumbnailMain but
            // encodes no new images. ifd supplies replacement private-data tag values, and the GPS
            // IFD is written right after Exif instead of after the alternate preview.
            EmReturn ret = EmReturn.OK;
            string filePath = orgImageFileInfo.FileName + ".tmp";
            FileIOReadWrite orgFileRW = new FileIOReadWrite();
            FileIOReadWrite dstFileRW = new FileIOReadWrite();

            try
            {
                orgFileRW.byteOrder = orgImageFileInfo.exifByteOrder;
                orgFileRW.openRead(orgImageFileInfo.FileName);

                dstFileRW.byteOrder = orgImageFileInfo.exifByteOrder;
                dstFileRW.openWrite(filePath);
                ImageFileInfo newImageFileInfo = new ImageFileInfo();

                // Orientation is not kept in the private data. Its first value is cast to UInt16
                // and set on orgImageFileInfo before any IFD is copied from it, then the entry is
                // removed from the caller's ifd. That leaves only the entries that
                // writeDNGPrivateData checks against the selected section.
                if (ifd.list.ContainsKey((uint)EmTagID.TAG_ORIENTATION))
                {
                    IfdEntry entry = ifd.list[(uint)EmTagID.TAG_ORIENTATION];
                    UInt16 orientation = (UInt16)entry.Value[0];
                    ret = orgImageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION, orientation);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    ifd.list.Remove((uint)EmTagID.TAG_ORIENTATION);
                }

                // The entry under key 0x0008002F is moved the same way, as a UInt32 set into
                // TAG_MARKBITS. writeDNGPrivateData later reads TAG_MARKBITS from orgImageFileInfo
                // to choose color or monochrome, so this transfer has to come before that step.
                if (ifd.list.ContainsKey(0x0008002Fu))
                {
                    IfdEntry entry = ifd.list[0x0008002Fu];
                    UInt32 markbit = (UInt32)entry.Value[0];
                    ret = orgImageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, markbit);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    ifd.list.Remove(0x0008002Fu);
                }


                // The 0th IFD goes first for the same reason as in the other pipeline: every later
                // patch finds its target entry through newImageFileInfo.
                ret = write0thIfd(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from write0thIfd() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = write0thSubIfd(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from write0thSubIfd() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeExif(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeExif() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                // Here GPS comes directly after Exif, so in this layout its IFD sits before the
                // MakerNote block.
                ret = writeGPS(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeGPS() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeMakerNote(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeMakerNote() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                // This overload of writeDNGPrivateData merges ifd's values into the existing
                // private-data entries and copies the existing preview and thumbnail images
                // unchanged.
                ret = writeDNGPrivateData(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo, ifd);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeDNGPrivateData() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ////エクストラカメラプロファイル書き込み処理
                ret = writeExtraCameraProfile(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeExtraCameraProfile() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeThumbnailImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeThumbnailImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeRawImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeRawImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writePrimaryPreviewImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writePrimaryPreviewImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                ret = writeAlternatePreviewImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeAlternatePreviewImage() : rtn =" + ret.ToString(), false);
                    return (ret);
                }

                // As in the other pipeline, a gain map failure is logged but does not stop the
                // swap.
                EmReturn gainMapRet = writeGainMapImage(orgImageFileInfo, orgFileRW, dstFileRW, newImageFileInfo);
                if (gainMapRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("error return from writeGainMapImage() : rtn =" + gainMapRet.ToString(), false);
                }

                orgFileRW.close();
                dstFileRW.close();

                if (!DortanexPhotoProUtility.changeTempToBase(filePath, orgImageFileInfo.FileName))
                {  // ファイル切り替え
                    DortanexPhotoProUtility.Log("error return from changeTempToBase() : rtn =" + ret.ToString(), false);
                    return (EmReturn.NG);
                }
            }
            catch (System.Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message, false);
                ret = EmReturn.NG;
            }
            finally
            {
                orgFileRW.close();
                dstFileRW.close();

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }

            return (ret);
        }

        /// <summary>
        /// 0thIFD部を出力する
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn write0thIfd(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // The new file's write position starts at 0. The 0th IFD is written first, and the
            // file header is written over offsets 0 to 7 afterwards.
            EmReturn ret = EmReturn.OK;
            Ifd ifdData_0th = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_0TH);

            bool writeNextOffset = true;
            // With header size 8 and both read and write tops at 0, writeIFDCommon first copies
            // the original's first eight bytes to the start of the new file. It then writes the
            // 0th IFD entries, a next-IFD value of 0 and the entries' out-of-line data, so the IFD
            // follows those eight bytes.
            ret = writeIFDCommon(fileRead, fileWrite, ifdData_0th, 8, 0, 0, 0xFFFF, writeNextOffset, 0, 0);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // The end of everything just written is saved, so the write position can return there
            // after the header is overwritten; the next step appends from it.
            UInt32 secondIFDOffset = (UInt32)fileWrite.getPresentPosition();

            // DNGﾌｧｲﾙ+0～7
            Byte[] newFile_Header = (fileWrite.byteOrder == EmByteOrder.BIG_ENDIAN)
                ? new Byte[8] { 0x4D, 0x4D, 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08 }
                : new Byte[8] { 0x49, 0x49, 0x2A, 0x00, 0x08, 0x00, 0x00, 0x00 };
            // One of two fixed 8-byte headers, picked by the writer's byte order, replaces the
            // eight bytes copied from the original, so the header matches the order the new file
            // is written in.
            ret = fileWrite.seek(0);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ret = fileWrite.writeBytes(newFile_Header);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ret = fileWrite.seek(secondIFDOffset);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // 書き込みイメージクラス情報に書き込んだ情報をマージする
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdData_0th);

            // After the merge, newImageFileInfo holds the 0th entries as written. write0thSubIfd,
            // writeExif, writeGPS, writeExtraCameraProfile, writeThumbnailImage, writeRawImage and
            // update0thPrivateDataTag all look up the entries they patch there.
            return (ret);
        }

        /// <summary>
        /// 0th SubIfd
        /// </summary>
        /// <param name="orgImageFileInfo">プロパティ情報</param>
        /// <param name="fileRead">読み込みオブジェクト</param>
        /// <param name="fileWrite">書き込みオブジェクト</param>
        /// <param name="newImageFileInfo">追加プロパティ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn write0thSubIfd(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {

            // SubIFDs are rewritten only for files that isDNGStill accepts; any other file returns
            // OK at once.
            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return (EmReturn.OK);
            }

            EmReturn ret = EmReturn.OK;
            UInt32 secondIFDOffset = (UInt32)fileWrite.getPresentPosition();
            // TAG_SUBIFD1 is looked up in newImageFileInfo, so write0thIfd must already have
            // merged the 0th IFD. If the tag is missing, the save fails with FILE_ERROR.
            IfdEntry entry = newImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUBIFD1);
            if (entry == null)
            {
                return (EmReturn.FILE_ERROR);
            }

            // The values of TAG_SUBIFD1 are paired in order with SUB0, SUB1 and SUB2.
            // newSubIfdOffsetValues always has three slots whatever the value count, so the patch
            // below writes 0 into any slot that got no value.
            List<EmTagKind> subIfdList = new List<EmTagKind>()
            {
                 EmTagKind.TAG_KIND_0TH_SUB0,
                 EmTagKind.TAG_KIND_0TH_SUB1,
                 EmTagKind.TAG_KIND_0TH_SUB2,
            };

            uint[] newSubIfdOffsetValues = new uint[subIfdList.Count];
            int subIfdLoopIndex = 0;
            foreach (uint value in entry.Value)
            {
                // Each SubIFD is rebuilt from the parsed entries of its kind and written at the
                // present position, which is recorded first as its new offset. With a header size
                // of 0, nothing is read from the original at value and no seek happens before the
                // write, so the IFD lands exactly at the recorded position.
                Ifd ifdData_0thSub = copyIFDFromTagKindCommon(orgImageFileInfo, subIfdList[subIfdLoopIndex]);
                newSubIfdOffsetValues[subIfdLoopIndex] = (UInt32)fileWrite.getPresentPosition();

                bool writeNextOffset = true;
                UInt16 nextOffsetValue = 0;
                // Each SubIFD gets a next-IFD value of 0.
                ret = writeIFDCommon(fileRead, fileWrite, ifdData_0thSub, 0, value, newSubIfdOffsetValues[subIfdLoopIndex], 0xFFFF, writeNextOffset, nextOffsetValue, 0);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // 書き込みイメージクラス情報に書き込んだ情報をマージする
                MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdData_0thSub);

                subIfdLoopIndex++;
            }

            // The end of the SubIFDs is saved. After the TAG_SUBIFD1 array in the 0th IFD is
            // overwritten in place, the write position returns here for the next step.
            UInt32 currentIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_0thCurr = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // The new offsets are written as an array at the entry's valueOffset, in the 0th IFD
            // copy taken from newImageFileInfo.
            ret = updateIFDOffsetCommonArray(fileWrite, ifdData_0thCurr, EmTagID.TAG_SUBIFD1, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, newSubIfdOffsetValues);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ret = fileWrite.seek(currentIFDPos);

            return (ret);
        }

        /// <summary>
        /// Exif IFDを除く
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeExif(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Rewrites the Exif IFD at the present position and points the 0th IFD's
            // TAG_EXIF_IFD_POINTER at it. The entries come from the parsed info; with header size
            // 0, the original pointer value passed as readOffset is never read from. A missing
            // pointer tag fails the whole save with UNDEINED_TAG, so every source file needs Exif.
            EmReturn ret = EmReturn.OK;

            UInt32 currentIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_Exif = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_EXIF);
            IfdEntry exifIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXIF_IFD_POINTER);

            if (exifIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            bool writeNextOffset = true;
            UInt16 nextOffsetValue = 0;
            UInt32 readOffset = (UInt32)exifIfdEntry.Value[0];
            ret = writeIFDCommon(fileRead, fileWrite, ifdData_Exif, 0, readOffset, currentIFDPos, 0xFFFF, writeNextOffset, nextOffsetValue, 0);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // 書き込みイメージクラス情報に書き込んだ情報をマージする
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdData_Exif);

            UInt32 afterIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_0th_new = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);
            // TAG_VALUE_ONLY writes the Exif start into the pointer entry's value field in the 0th
            // IFD as written. The seek that follows moves the write position past the Exif IFD
            // again.
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_0th_new, EmTagID.TAG_EXIF_IFD_POINTER, EmIFDTagUpdateMode.TAG_VALUE_ONLY, currentIFDPos);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            fileWrite.seek(afterIFDPos);

            return (ret);
        }

        /// <summary>
        /// GPS IFDを除く
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeGPS(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Same pattern as writeExif for the GPS IFD, except that no GPS entries is not an
            // error. In that case nothing is written, and any GPS pointer in the 0th IFD keeps the
            // value it was written with.
            EmReturn ret = EmReturn.OK;

            UInt32 currentIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_GPS = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_GPS);

            if (ifdData_GPS.Count == 0)
            {  // cxx画像には、GPSデータがない
                return (ret);
            }

            IfdEntry gpsIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GPS_IFD_POINTER);
            // GPS entries without a TAG_GPS_IFD_POINTER entry fail the save with UNDEINED_TAG. The
            // patch below also needs that entry inside the 0th IFD of newImageFileInfo.
            if (gpsIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            bool writeNextOffset = true;
            UInt16 nextOffsetValue = 0;
            UInt32 readOffset = (UInt32)gpsIfdEntry.Value[0];
            ret = writeIFDCommon(fileRead, fileWrite, ifdData_GPS, 0, readOffset, currentIFDPos, 0xFFFF, writeNextOffset, nextOffsetValue, 0);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // 書き込みイメージクラス情報に書き込んだ情報をマージする
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdData_GPS);

            UInt32 afterIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_0th_new = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_0th_new, EmTagID.TAG_GPS_IFD_POINTER, EmIFDTagUpdateMode.TAG_VALUE_ONLY, currentIFDPos);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            fileWrite.seek(afterIFDPos);

            return (ret);
        }

        /// <summary>
        /// Makernote IFDを除く
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeMakerNote(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // The MakerNote is rewritten as a block that starts at currentIFDPos: 10 bytes copied
            // from the original MakerNote start, then its IFD entries, a next-IFD value of 0 and
            // their data. Unlike Exif and GPS, both the value and the count of its pointer are
            // patched, since the count here is the block length.
            EmReturn ret = EmReturn.OK;

            UInt32 currentIFDPos = (UInt32)fileWrite.getPresentPosition();

            Ifd ifdData_MakerNote = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_NOTE);

            IfdEntry makernoteIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            if (makernoteIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            bool writeNextOffset = true;
            UInt16 nextOffsetValue = 0;
            // The original block start is the TAG_MAKERNOTE entry's valueOffset, not its value
            // list.
            UInt32 readOffset = makernoteIfdEntry.valueOffset;
            ret = writeIFDCommon(fileRead, fileWrite, ifdData_MakerNote, 10, readOffset, currentIFDPos, 0xFFFF, writeNextOffset, nextOffsetValue, 0);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // 書き込みイメージクラス情報に書き込んだ情報をマージする
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdData_MakerNote);

            UInt32 afterIFDPos = (UInt32)fileWrite.getPresentPosition();

            // ifdData_0th_new holds the Exif kind here, because the TAG_MAKERNOTE entry lives in
            // the Exif IFD; writeExif must have merged it into newImageFileInfo.
            Ifd ifdData_0th_new = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_EXIF);
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_0th_new, EmTagID.TAG_MAKERNOTE, EmIFDTagUpdateMode.TAG_VALUE_ONLY, currentIFDPos);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // The count field gets the block's byte length. A MakerNote written from 5000 to 5612
            // stores value 5000 and count 612.
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_0th_new, EmTagID.TAG_MAKERNOTE, EmIFDTagUpdateMode.TAG_COUNT, (afterIFDPos - currentIFDPos));
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            fileWrite.seek(afterIFDPos);

            return (ret);
        }

        /// <summary>
        /// エクストラカメラプロファイル画像を0th IFDに写す
        /// </summary>
        /// <param name="imageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeExtraCameraProfile(ImageFileInfo imageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Copies each extra camera profile IFD listed in TAG_EXTRACAMERAPROFILE and rewrites
            // the 0th IFD's array of their offsets. Without the tag, the step is skipped with OK.
            EmReturn ret = EmReturn.OK;
            UInt32 thumbnailIFDTopOffset = (UInt32)fileWrite.getPresentPosition();

            IfdEntry entry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXTRACAMERAPROFILE);
            if (entry == null)
            {
                return (EmReturn.OK);       // エクストラカメラプロファイルがなければリターン
            }

            List<EmTagKind> exCameraList = new List<EmTagKind>()
            {
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA0,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA1,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA2,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA3,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA4,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA5,
                 EmTagKind.TAG_KIND_Oth_EXTCAMERA6,
            };

            uint[] newCameraOffsetValues = new uint[entry.Value.Count];
            int exCameraLoopIndex = 0;
            // The i-th listed offset is paired with the i-th of the seven kinds. Each profile is
            // written as 8 bytes copied from its original offset, then its IFD entries and data,
            // with no next-IFD field. Its recorded new offset is the start of those 8 bytes. These
            // IFDs are not merged into newImageFileInfo.
            foreach (uint cameraValue in entry.Value)
            {
                // エクストラカメラIFD write
                Ifd exCameraIFD = copyIFDFromTagKindCommon(imageFileInfo, exCameraList[exCameraLoopIndex]);
                newCameraOffsetValues[exCameraLoopIndex] = (UInt32)fileWrite.getPresentPosition();
                ret = writeIFDCommon(fileRead, fileWrite, exCameraIFD, 8, cameraValue, newCameraOffsetValues[exCameraLoopIndex], 0xFFFF, false, 0, 0);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                exCameraLoopIndex++;
            }

            UInt32 currentIFDPos = (UInt32)fileWrite.getPresentPosition();
            // The 0th IFD is taken from the new info, so the patch lands on the entry as written
            // in the new file.
            Ifd ifdData_Imo0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);
            // One 4-byte value per profile is written in sequence at the entry's valueOffset. The
            // write position then returns to the end of the profiles.
            ret = updateIFDOffsetCommonArray(fileWrite, ifdData_Imo0th, EmTagID.TAG_EXTRACAMERAPROFILE, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, newCameraOffsetValues);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ret = fileWrite.seek(currentIFDPos);

            return (ret);
        }

        /// <summary>
        /// サムネイル画像切り出し
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeThumbnailImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Copies the first strip for DNG stills only: StripByteCounts[0] bytes from
            // StripOffsets[0] of the original go to the present position, and the new 0th IFD's
            // TAG_STRIPOFFSETS is pointed at them. Only the first value of each tag is used, and
            // the byte count is left as written because the block size does not change.
            EmReturn ret = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return (EmReturn.OK);
            }

            //書き込み前Offset取得
            IfdEntry stripOffsetIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_STRIPOFFSETS);
            if (stripOffsetIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            //サムネイルサイズのバイト数を取得
            IfdEntry stripByteCountsIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_STRIPBYTECOUNTS);
            if (stripByteCountsIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            //現在のoffsetを0thIFDの次として保持
            UInt32 writeStartOFfsetNextIFD = (UInt32)fileWrite.getPresentPosition();

            //サムネイルデータ書き込み
            ret = copyFileBlockCommon(fileRead, fileWrite, (UInt32)stripOffsetIfdEntry.Value[0], writeStartOFfsetNextIFD, (UInt32)stripByteCountsIfdEntry.Value[0]);
            // The write position is recorded before the copy and used as the new strip offset.
            // copyFileBlockCommon seeks there, so it matches where the bytes land.
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            //サムネイル情報の書き込みOffset取得
            UInt32 writeAfterOffset = (UInt32)fileWrite.getPresentPosition();

            // 更新する最終値の取得
            Ifd ifdData_0thCurr = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            ////ファイルのサムネイルオフセット書き込み先を0thIFDのサムネイルOffset部に指定
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_0thCurr, EmTagID.TAG_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, writeStartOFfsetNextIFD);
            // TAG_VALUE_ONLY puts the single offset in the entry's own value field.
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ////ファイルのサムネイルオフセット書き込み前Offsetへ移動
            ret = fileWrite.seek(writeAfterOffset);
            return (ret);
        }

        /// <summary>
        /// FirstTile調整
        /// </summary>
        /// <param name="fileWrite">Raw情報クラスにインスタンスが格納されているFileIOReadWriteクラスインスタンス</param>
        /// <param name="currentImageStartOffset">現在のイメージの開始Offset</param>
        /// <param name="FirstAlign">FirstTile境界</param>
        /// <param name="FirstResidual">FirstTile余剰ﾊﾞｲﾄ数</param>
        /// <returns>FirstTile処理の戻り値</returns>      
        private EmReturn FirstTileShift(FileIOReadWrite fileWrite, ref UInt32 currentImageStartOffset, UInt32 FirstAlign, UInt32 FirstResidual)
        {
            // Pads with zero bytes until currentImageStartOffset % FirstAlign equals
            // FirstResidual, and advances currentImageStartOffset by the pad length so it stays
            // equal to the write position. With FirstAlign 4 and FirstResidual 2, offset 1001 has
            // mod 1, so 1 byte is added to reach 1002. Offset 1003 has mod 3, so 4 + 2 - 3 = 3
            // bytes are added to reach 1006. When the mod already matches, nothing is written.
            EmReturn ret = EmReturn.OK;
            UInt32 mod = currentImageStartOffset % FirstAlign;
            UInt32 shiftSize = 0;
            if (mod != FirstResidual)
            {
                if (mod < FirstResidual)
                {
                    shiftSize = FirstResidual - mod;
                }
                else
                {
                    shiftSize = FirstAlign + FirstResidual - mod;
                }

                currentImageStartOffset = currentImageStartOffset + shiftSize;
                Byte[] addBuf = new byte[shiftSize];

                for (UInt32 idx = 0; idx < shiftSize; idx++)
                {
                    addBuf[idx] = 0x00;
                }

                ret = fileWrite.writeBytes(addBuf);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }
            }

            return (EmReturn.OK);
        }

        /// <summary>
        /// Raw部(TiffFX/CompressDNG)切り出し
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeRawImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Copies every raw block listed under the offset and byte-count tags that
            // fileIODngProcess6RawImage picks for this file, one after another from the present
            // position, then rewrites the offsets. Only the first block is aligned by
            // FirstTileShift; each later block starts where the previous copy ended. A missing
            // offset or byte-count tag fails with UNDEINED_TAG.
            EmReturn ret = EmReturn.OK;

            EmTagID stripOffsetsTagID = fileIODngProcess6RawImage.getTagIDRawOffsetsByComp(orgImageFileInfo);

            //書き込み前Offset取得
            IfdEntry stripOffsetIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(stripOffsetsTagID);
            if (stripOffsetIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            EmTagID byCountsTagID = fileIODngProcess6RawImage.getTagIDRawByteCountsByComp(orgImageFileInfo);

            //書き込みべき複数あるTiffバイト数を取得
            IfdEntry stripByteCountsIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(byCountsTagID);
            if (stripByteCountsIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            // One new offset is kept per listed block, so the block count comes from the offset
            // tag's value count.
            UInt32[] rawIFDOffset = new UInt32[stripOffsetIfdEntry.Value.Count];

            UInt16[] dngProcessVersion = new UInt16[4];
            // Only dngProcessVersion[0] is used. When it is 8, the first block starts 2 bytes past
            // a 4-byte boundary instead of on one.
            orgImageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref dngProcessVersion);

            //メモリ分割境界値デフォルト
            UInt32 aline = 4;
            //残差デフォルト
            UInt32 firstTile4ByteAdjust_residual = 0;
            //一般用ブロック書き込みサイズ
            UInt32 aligedImageBlockSize = 4;
            //D89DNG専用FirstTile4byte調整
            UInt32 D89DNGfirstTile4ByteAdjust_residual = 2;
            //for文の中で使われる値
            //現在のoffset
            UInt32 currentImageStartOffset = 0;
            UInt32 remainder = 0;
            UInt32 copySize = 0;
            for (int idx = 0; idx < rawIFDOffset.Length; idx++)
            {
                //現在のoffset取得
                currentImageStartOffset = (UInt32)fileWrite.getPresentPosition();

                if (idx == 0)
                {
                    if (dngProcessVersion[0] == 8)
                    {
                        //余剰分設定
                        firstTile4ByteAdjust_residual = D89DNGfirstTile4ByteAdjust_residual;
                    }

                    //FirstTile調整
                    ret = FirstTileShift(fileWrite, ref currentImageStartOffset, aline, firstTile4ByteAdjust_residual);

                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }
                }

                // Every block but the last is copied using the distance to the next original
                // offset, not its byte count, so gaps between blocks in the original come along
                // and the relative spacing is kept. Offsets 4000 and 9000 copy 5000 bytes for the
                // first block. The offsets must increase, since the difference is unsigned.
                if (idx < rawIFDOffset.Length - 1)
                {
                    copySize = (UInt32)stripOffsetIfdEntry.Value[idx + 1] - (UInt32)stripOffsetIfdEntry.Value[idx];
                }
                else
                {
                    // The last block copies its byte count rounded up to a multiple of 4. A count
                    // of 1001 has remainder 1 and copies 1004 bytes; a count of 1000 copies 1000.
                    remainder = (UInt32)stripByteCountsIfdEntry.Value[idx] % aligedImageBlockSize;
                    copySize = (remainder) == 0 ? (UInt32)stripByteCountsIfdEntry.Value[idx] : (UInt32)stripByteCountsIfdEntry.Value[idx] + (aligedImageBlockSize - remainder);
                }

                ret = copyFileBlockCommon(fileRead, fileWrite, (UInt32)stripOffsetIfdEntry.Value[idx], currentImageStartOffset, copySize);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // The offset recorded is where the block was written, after any first-block
                // padding.
                rawIFDOffset[idx] = currentImageStartOffset;
            }

            //次の書き込み情報オフセットを記録
            UInt32 writeOffsetNextIFD = (UInt32)fileWrite.getPresentPosition();

            // 更新する最終値の取得
            Ifd ifdData_DngCurr = null;

            //rawIFDOffsetの長さが1(1枚)の時と複数(2枚以上)の時で処理を分ける
            if (fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                // For stills the offsets are patched in the SUB0 IFD, otherwise in the 0th IFD,
                // both taken from newImageFileInfo. A single offset goes into the entry's own
                // value field; several are written as an array at the entry's valueOffset. The
                // byte counts are not rewritten.
                if (rawIFDOffset.Length <= 1)
                {
                    ifdData_DngCurr = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB0);
                    ret = updateIFDOffsetCommonValue(fileWrite, ifdData_DngCurr, stripOffsetsTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, rawIFDOffset[0]);
                }
                else
                {
                    ifdData_DngCurr = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB0);
                    // 2枚以上
                    ret = updateIFDOffsetCommonArray(fileWrite, ifdData_DngCurr, stripOffsetsTagID, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, rawIFDOffset);
                }
            }
            else
            {
                // 更新する最終値の取得
                ifdData_DngCurr = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

                if (rawIFDOffset.Length <= 1)
                {
                    ret = updateIFDOffsetCommonValue(fileWrite, ifdData_DngCurr, stripOffsetsTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, rawIFDOffset[0]);
                }
                else
                {
                    // 2枚以上
                    ret = updateIFDOffsetCommonArray(fileWrite, ifdData_DngCurr, stripOffsetsTagID, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, rawIFDOffset);
                }
            }

            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // ファイルのオフセット位置を保存前に戻す
            ret = fileWrite.seek(writeOffsetNextIFD);
            return (ret);
        }

        /// <summary>
        /// 主画像オフセット
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writePrimaryPreviewImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // For DNG stills, copies the primary preview block, given by the first values of
            // TAG_SUB1_STRIPOFFSETS and TAG_SUB1_STRIPBYTECOUNTS, to the present position. The
            // SUB1 IFD's offset entry is then pointed at it. Missing tags fail the save with
            // UNDEINED_TAG; other files return OK without writing.
            EmReturn ret = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return (EmReturn.OK);
            }

            // 書き込み前Offset取得
            IfdEntry priOffsetIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB1_STRIPOFFSETS);
            if (priOffsetIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            // 書き込みべきバイト数を取得
            IfdEntry priByteCountsIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB1_STRIPBYTECOUNTS);
            if (priByteCountsIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            UInt32 copyFromorg_OffsetPri = (UInt32)fileWrite.getPresentPosition();

            ret = copyFileBlockCommon(fileRead, fileWrite, (UInt32)priOffsetIfdEntry.Value[0], copyFromorg_OffsetPri, (UInt32)priByteCountsIfdEntry.Value[0]);

            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // The end of the copied block is saved, because the patch below moves the write
            // position back into the SUB1 IFD.
            UInt32 currentOffsetPri = (UInt32)fileWrite.getPresentPosition();

            // 更新する最終値の取得
            Ifd ifdData_Imo0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB1);

            // ファイルの出力オフセット書き込み先をDNGIFDのOffsetTagに指定
            ret = updateIFDOffsetCommonValue(fileWrite, ifdData_Imo0th, EmTagID.TAG_SUB1_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, copyFromorg_OffsetPri);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // ファイルのオフセット位置を保存前に戻す
            ret = fileWrite.seek(currentOffsetPri);
            return (ret);
        }

        /// <summary>
        /// 副画像オフセット
        /// </summary>
        /// <param name="orgImageFileInfo">rawファイル情報</param>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="newImageFileInfo">書き込んだIFDを含めた新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeAlternatePreviewImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Same procedure as writePrimaryPreviewImage for the alternate preview, using the SUB2
            // offset and byte-count tags and the SUB2 IFD from newImageFileInfo.
            EmReturn ret = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return (EmReturn.OK);
            }

            // 書き込み前Offset取得
            IfdEntry alternateOffsetIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB2_STRIPOFFSETS);
            if (alternateOffsetIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            // 書き込みべきバイト数を取得
            IfdEntry alternateByteCountsIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB2_STRIPBYTECOUNTS);
            if (alternateByteCountsIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            UInt32 copyFromorg_OffsetAlternate = (UInt32)fileWrite.getPresentPosition();

            ret = copyFileBlockCommon(fileRead, fileWrite, (UInt32)alternateOffsetIfdEntry.Value[0], copyFromorg_OffsetAlternate, (UInt32)alternateByteCountsIfdEntry.Value[0]);

            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            UInt32 currentOffsetAlternate = (UInt32)fileWrite.getPresentPosition();

            // 更新する最終値の取得
            Ifd newIfd_0thAlterNate = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB2);

            // ファイルの出力オフセット書き込み先をDNGIFDのOffsetTagに指定
            ret = updateIFDOffsetCommonValue(fileWrite, newIfd_0thAlterNate, EmTagID.TAG_SUB2_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, copyFromorg_OffsetAlternate);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // ファイルのオフセット位置を保存前に戻す
            ret = fileWrite.seek(currentOffsetAlternate);
            return (ret);
        }

        /// <summary>
        /// For DNG stills, copies the gain map block described by TAG_GAINMAP_OFFSET_BYTES, whose
        /// first value is the block offset and whose second is its length, to the present position.
        /// Both values are then rewritten as a two-element array at the entry's valueOffset inside
        /// the MakerNote IFD of newImageFileInfo, so writeMakerNote must already have run. Callers
        /// only log a failure from this method.
        /// </summary>
        private EmReturn writeGainMapImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn ret = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }

            // 書き込み前Offset取得
            IfdEntry gainMapOffsetByteIfdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GAINMAP_OFFSET_BYTES);
            if (gainMapOffsetByteIfdEntry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            UInt32 getCopyStartOffset = (UInt32)fileWrite.getPresentPosition();

            ret = copyFileBlockCommon(fileRead, fileWrite, (UInt32)gainMapOffsetByteIfdEntry.Value[0], getCopyStartOffset, (UInt32)gainMapOffsetByteIfdEntry.Value[1]);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // The new length is measured from write positions and equals the copied length. A
            // block copied from 80000 to 81500 stores {80000, 1500}.
            uint getCopyEndOffset = (uint)fileWrite.getPresentPosition();
            // 更新する最終値の取得
            uint[] newOffsetAndCount = new uint[]
            {
                 getCopyStartOffset,
                 (getCopyEndOffset - getCopyStartOffset),
            };

            Ifd newIfd_GainMap = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_NOTE);

            // ファイルの出力オフセット書き込み先をDNGIFDのOffsetTagに指定
            ret = updateIFDOffsetCommonArray(fileWrite, newIfd_GainMap, EmTagID.TAG_GAINMAP_OFFSET_BYTES, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, newOffsetAndCount);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // ファイルのオフセット位置を保存前に戻す
            ret = fileWrite.seek(getCopyEndOffset);
            return (ret);
        }

        /// <summary>
        /// TagKind毎にツリーからIFDを切り出しする(共通)
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="tagKind">切り出す対象のIFD</param>
        /// <returns>IFDインスタンス</returns>
        private Ifd copyIFDFromTagKindCommon(ImageFileInfo imageFileInfo, EmTagKind tagKind)
        {
            // Builds a new Ifd holding only the entries whose key has its upper 16 bits equal to
            // tagKind. All entries are copied into entryToList first and then filtered. When no
            // key matches, an empty Ifd is returned; writeGPS uses that to skip files without GPS
            // data.
            Ifd entryToList = new Ifd();
            entryToList.copyEntry(imageFileInfo.IfdInfo);

            Ifd ifdData_0th = new Ifd();
            foreach (KeyValuePair<UInt32, IfdEntry> value in entryToList.list)
            {

                if ((value.Key & 0xFFFF0000) == (UInt32)tagKind)
                {
                    ifdData_0th.addEntry(value.Value);
                }
            }

            return (ifdData_0th);
        }

        /// <summary>
        /// RawファイルからDNGファイルにファイルをコピーする
        /// </summary>
        /// <param name="fileRead">読み込みタイプのファイルオブジェクト</param>
        /// <param name="fileWrite">書き込みタイプのファイルオブジェクト</param>
        /// <param name="readStartOffset">読み込み開始オフセット</param>
        /// <param name="writeStartOffset">書き込み開始オフセット</param>
        /// <param name="copySize">コピーサイズ</param>
        /// <returns>戻り値</returns>
        private EmReturn copyFileBlockCommon(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, UInt32 readStartOffset, UInt32 writeStartOffset, UInt32 copySize)
        {
            // Reads copySize bytes at readStartOffset into one buffer and writes them at
            // writeStartOffset, stopping at the first non-OK result. copySize is unsigned, so the
            // guard only catches 0. That case returns OK before any seek, so with a header size of
            // 0 writeIFDCommon writes wherever the write position already is. The whole block is
            // held in memory at once, and exceptions are passed on to the caller.
            EmReturn ret = EmReturn.OK;
            if (copySize <= 0)
            {
                return (EmReturn.OK);
            }

            Byte[] buff = null;

            try
            {
                buff = new Byte[copySize];

                ret = fileRead.seek(readStartOffset);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                ret = fileRead.readBytes(ref buff);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                ret = fileWrite.seek(writeStartOffset);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                ret = fileWrite.writeBytes(buff);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }
            }
            catch (Exception)
            {
                buff = null;
                throw;
            }

            return (ret);
        }

        /// <summary>
        ///  IFDの情報とIFDの中の情報オフセットを書き込む
        /// </summary>
        /// <param name="fileRead">読み込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="writeifdData">書き込みのIfdクラスインスタンス</param>
        /// <param name="hederSize">ヘッダ部サイズ</param>
        /// <param name="offsetReadTop">読み込みのオフセットトップ</param>
        /// <param name="offsetWriteTop">書き込みのオフセットトップ</param>
        /// <param name="tagIDMaskValue">タグID部抽出に使用するマスクオフセット値を指定する</param>
        /// <param name="writeNextOffset">次のIFDへのオフセットを書き込むか</param>
        /// <param name="writeNextOffsetValue">次のIFDへのオフセット値を書き込むか (writeNextOffset trueであるときに使用)</param>
        /// <param name="diffOffset">正否書き込む時にオフセットに差が出るので、そのための補正用として加算減算の差</param>
        /// <returns>戻り値</returns>
        private EmReturn writeIFDCommon(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, Ifd writeifdData, UInt32 hederSize, UInt32 offsetReadTop, UInt32 offsetWriteTop, UInt32 tagIDMaskValue, bool writeNextOffset = false, UInt32 writeNextOffsetValue = 0, UInt32 diffOffset = 0)
        {
            // Writes one IFD in up to four parts: hederSize bytes copied from offsetReadTop to
            // offsetWriteTop, the entry table through writeIfdToFile, an optional next-IFD value,
            // and the entries' out-of-line data through writeIfdDataToFile. Callers pass a header
            // size of 8 for the 0th IFD and extra camera profiles, 10 for the MakerNote, 16 for
            // private data and 0 for SubIFDs, Exif and GPS.
            EmReturn ret = EmReturn.OK;
            UInt32 tagIDMaskOffset = 0;

            foreach (KeyValuePair<UInt32, IfdEntry> writeentry in writeifdData.list)
            {
                UInt32 valueAddr = writeentry.Value.tagId;
                tagIDMaskOffset = valueAddr - writeentry.Value.tagId;
            }

            ret = copyFileBlockCommon(fileRead, fileWrite, offsetReadTop, offsetWriteTop, hederSize);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            bool uwindian = true;
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, writeifdData, uwindian);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            if (writeNextOffset)
            {
                // The next-IFD field goes between the entry table and its data only when
                // writeNextOffset is set. Every caller that sets it passes 0; extra camera
                // profiles and private data leave it out.
                ret = fileWrite.writeValue(writeNextOffsetValue);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }
            }

            // diffOffset is the private-data block start for both writeDNGPrivateData overloads
            // and 0 for every other caller.
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, writeifdData, diffOffset, uwindian);
            return (ret);
        }

        /// <summary>
        ///  IFDの情報値を書き込む
        /// </summary>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="tagKindIFD">IFDクラスインスタンス</param>
        /// <param name="tagID">タグID</param>
        /// <param name="eIFDTagUpdateMode">書き込み種別</param>
        /// <param name="writeValues">書き込む値</param>
        /// <returns>戻り値</returns>
        private EmReturn updateIFDOffsetCommonValue(FileIOReadWrite fileWrite, Ifd tagKindIFD, EmTagID tagID, EmIFDTagUpdateMode eIFDTagUpdateMode, UInt32 writeValues)
        {
            // Overwrites one 4-byte field of an IFD entry already in the file being written. The
            // entry is located through its entryStartOffsetInFile and the TIFF entry layout of
            // 2-byte tag, 2-byte type, 4-byte count and 4-byte value. TAG_COUNT writes at entry
            // start + 4 and TAG_VALUE_ONLY at + 8, so for an entry at 2000 the count goes to 2004
            // and the value to 2008. The write position ends just after the patched field, which
            // is why callers seek back afterwards. A tag missing from tagKindIFD gives
            // UNDEINED_TAG.
            EmReturn ret = EmReturn.OK;
            IfdEntry entry = tagKindIFD.findIfdEntry(tagID);
            if (entry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            UInt32 IFDEntryPos = entry.entryStartOffsetInFile;

            switch (eIFDTagUpdateMode)
            {
                case EmIFDTagUpdateMode.TAG_COUNT:
                case EmIFDTagUpdateMode.TAG_VALUE_ONLY:
                    UInt32 updateOffset = IFDEntryPos + 2 + 2;
                    if (eIFDTagUpdateMode == EmIFDTagUpdateMode.TAG_VALUE_ONLY)
                    {
                        updateOffset += 4;      // 値単独書き込みのみ、カウント値4バイト抜かす
                    }

                    ret = fileWrite.seek(updateOffset);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    Byte[] whiteCount = new Byte[4];
                    fileWrite.uintToBytes(writeValues, ref whiteCount);
                    // A failing write returns its result to the caller.
                    ret = fileWrite.writeBytes(whiteCount);
                    if (ret != EmReturn.OK)
                    {
                        whiteCount = null;
                        return (ret);
                    }

                    whiteCount = null;
                    break;
                // Any other mode gives NOT_SUPPORT and writes nothing.
                default:
                    ret = EmReturn.NOT_SUPPORT;
                    break;
            }

            return (ret);
        }

        /// <summary>
        ///  IFDの情報値を書き込む
        /// </summary>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="tagKindIFD">IFDクラスインスタンス</param>
        /// <param name="tagID">タグID</param>
        /// <param name="eIFDTagUpdateOffsetMode">書き込み種別</param>
        /// <param name="writeValues">書き込み値配列</param>
        /// <returns>戻り値</returns>
        private EmReturn updateIFDOffsetCommonArray(FileIOReadWrite fileWrite, Ifd tagKindIFD, EmTagID tagID, EmIFDTagUpdateOverOffsetMode eIFDTagUpdateOffsetMode, UInt32[] writeValues)
        {
            // Writes each of writeValues as 4 bytes in sequence, starting at the entry's
            // valueOffset, which is the out-of-line value area rather than the entry itself. The
            // entry's count is not consulted, so the caller decides how many slots are
            // overwritten. The write position ends after the last value; a tag missing from
            // tagKindIFD gives UNDEINED_TAG.
            EmReturn ret = EmReturn.OK;
            IfdEntry entry = tagKindIFD.findIfdEntry(tagID);
            if (entry == null)
            {
                return (EmReturn.UNDEINED_TAG);
            }

            UInt32 IFDEntryPos = entry.entryStartOffsetInFile;
            switch (eIFDTagUpdateOffsetMode)
            {
                case EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET:
                    UInt32[] valueArray = writeValues;

                    ret = fileWrite.seek(entry.valueOffset);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    foreach (UInt32 value in valueArray)
                    {
                        Byte[] values = new Byte[4];
                        fileWrite.uintToBytes(value, ref values);
                        ret = fileWrite.writeBytes(values);
                        if (ret != EmReturn.OK)
                        {
                            values = null;
                            return (ret);
                        }

                        values = null;
                    }

                    break;
                default:
                    ret = EmReturn.NOT_SUPPORT;
                    break;
            }

            return (ret);
        }

        /// <summary>
        /// IFDをマージして、ImageFileInfoクラスに上書きする
        /// </summary>
        /// <param name="newImageFileInfo">イメージファイル情報</param>
        /// <param name="newIfd">新しいIFD</param>
        private void MargeNewIfdToImageFileInfo(ref ImageFileInfo newImageFileInfo, Ifd newIfd)
        {
            // Adds every entry of newIfd to newImageFileInfo through addIfdEntry. This is how
            // later steps find, by kind, the entries they patch in the new file.
            foreach (KeyValuePair<uint, IfdEntry> entry in newIfd.list)
            {
                newImageFileInfo.addIfdEntry(entry.Value);
            }
        }

        /// <summary>
        /// DNGプライベートデータ書き込み
        /// </summary>
        /// <param name="orgImageFileInfo">イメージファイル情報</param>
        /// <param name="fileRead">読み込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="image">書き込むイメージ</param>
        /// <param name="color">カラー/モノクロ</param>
        /// <param name="newImageFileInfo">新しいイメージ情報</param>
        /// <returns>戻り値</returns>
        private EmReturn writeDNGPrivateData(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, Image image, EmColor color, ImageFileInfo newImageFileInfo)
        {
            // Builds the private-data block at the present position. It holds 16 bytes copied from
            // the original block's start, the private-data IFD, the newly encoded preview and
            // thumbnail, and a byte copy of any existing images of the other mode. Offsets inside
            // the block are stored relative to its start, and the 0th IFD's TAG_DNGPRIVATEDATA
            // entry is finally set to the block's start and length.
            EmReturn ret = EmReturn.OK;

            byte[] previewBuf = null;
            byte[] thumbnailBuf = null;

            uint currentIFDPos = (uint)fileWrite.getPresentPosition();

            try
            {
                // DNGPrivateData
                Ifd privateDataIFD = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_DNG_PRIVATEDATA);

                bool isMonochrome = (color == EmColor.MONOCHROME);
                // The state before this save is kept in dngPrivateDataState_chk and decides which
                // existing images are copied below. createDNGPrivateDataIFD is given
                // privateDataIFD and returns, in newDngPrivateDataState, the state that is later
                // stored in TAG_DNG_IMAGE_THUMBEXIST.
                FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState dngPrivateDataState_chk = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, privateDataIFD);
                FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState newDngPrivateDataState;
                ret = fileIODngProcess6PrivateDataImage.createDNGPrivateDataIFD(isMonochrome, privateDataIFD, dngPrivateDataState_chk, out newDngPrivateDataState);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // The preview and thumbnail kinds follow the requested mode, so a monochrome save
                // fills the BW kinds and a color save fills the COLOR kinds.
                EmTagKindDNGImage tagKindP = isMonochrome ? EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW : EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;

                // DNGPrivateData
                ushort newPreviewWidth = 0;
                ushort newPreviewHeight = 0;
                // Both images are encoded from the same Image. The preview is the whole image as a
                // JPEG, and the thumbnail is a 160 by 120 JPEG of it after padding to 4:3.
                ret = creareDNGPrivateDataPreviewImage(orgImageFileInfo, image, out previewBuf, out newPreviewWidth, out newPreviewHeight);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                EmTagKindDNGImage tagKindT = isMonochrome ? EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW : EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;

                // DNGPrivateData
                ushort newThumbnailWidth = 0;
                ushort newThumbnailHeight = 0;
                ret = creareDNGPrivateDataThumbnailImage(orgImageFileInfo, image, out thumbnailBuf, out newThumbnailWidth, out newThumbnailHeight);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                privateDataIFD.setTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, (UInt16)newDngPrivateDataState);

                // The encoded byte lengths and the reported sizes are handed to
                // setDNGPrivateDataImageIFD for both kinds before the IFD is written. Only the
                // image offsets are patched after the images are placed.
                UInt32 previewImgSize = (UInt32)previewBuf.Length;

                EmTagID offsetTagID = EmTagID.TAG_BITSPERSAMPLE;
                EmTagID byteCountTagID = EmTagID.TAG_COMPRESSION;
                EmTagID imageWidthTagID = EmTagID.TAG_PHOTOMETRICINTERPRETATION;

                ret = fileIODngProcess6PrivateDataImage.setDNGPrivateDataImageIFD(orgImageFileInfo, tagKindP, privateDataIFD, newPreviewWidth, newPreviewHeight, previewImgSize, offsetTagID, byteCountTagID, imageWidthTagID);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                UInt32 thumbImgSize = (UInt32)thumbnailBuf.Length;
                ret = fileIODngProcess6PrivateDataImage.setDNGPrivateDataImageIFD(orgImageFileInfo, tagKindT, privateDataIFD, newThumbnailWidth, newThumbnailHeight, thumbImgSize, offsetTagID, byteCountTagID, imageWidthTagID);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // NOT_EXIST is returned when the original has no TAG_DNGPRIVATEDATA entry, before
                // any of the block is written. The entry's valueOffset marks the original block
                // start. Its first 16 bytes are copied to currentIFDPos, and the IFD follows with
                // no next-IFD field. diffOffset receives currentIFDPos, the same base the image
                // offsets are made relative to below.
                IfdEntry entry = orgImageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
                if (entry == null)
                {
                    return (EmReturn.NOT_EXIST);
                }

                // DNG Privae Data 制御用Tag、オフセット数、サイズ数格納領域取得
                UInt32 readOffset = entry.valueOffset;

                // DNGPrivateDataIFD ID_0_16byte用
                ret = writeIFDCommon(fileRead, fileWrite, privateDataIFD, 16, readOffset, currentIFDPos, 0xFFFF, false, 0, currentIFDPos);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                UInt32 previewImageOffsetColor = 0;
                UInt32 thumbnailImageOffsetColor = 0;

                // Color images always come before monochrome ones in the block. A monochrome save
                // copies an existing color pair ahead of the new images, and a color save copies
                // an existing monochrome pair after them.
                if (isMonochrome)
                {
                    // 入力はモノクロ
                    if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_COLOR_ONLY
                        || dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                    {
                        // カラー存在の場合、カラーをコピー
                        bool isWriteMonochrome = false;
                        ret = writeDNGPrivateExistImage(orgImageFileInfo,
                                                        fileRead,
                                                        fileWrite,
                                                        isWriteMonochrome,
                                                        out previewImageOffsetColor,
                                                        out thumbnailImageOffsetColor);
                        if (ret != EmReturn.OK)
                        {
                            return (ret);
                        }
                    }
                }

                // プレビュー データ書き込み
                uint previewImageOffsetNow = (uint)fileWrite.getPresentPosition();
                ret = writeImage(fileWrite, previewBuf, newPreviewWidth, newPreviewHeight);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // サムネイルデータ書き込み
                uint thumbnailImageOffsetNow = (uint)fileWrite.getPresentPosition();
                ret = writeImage(fileWrite, thumbnailBuf, newThumbnailWidth, newThumbnailHeight);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // 入力はカラー、既存データがモノクロモードの場合
                if (!isMonochrome)
                {
                    // An existing monochrome pair is returned in the same out variables as a color
                    // pair would be; they always hold the other mode's images, whichever mode that
                    // is.
                    if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_MONO_ONLY
                        || dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                    {
                        // モノクロ存在の場合、モノクロをコピー
                        bool isWriteMonochrome = true;
                        ret = writeDNGPrivateExistImage(orgImageFileInfo,
                                                        fileRead,
                                                        fileWrite,
                                                        isWriteMonochrome,
                                                        out previewImageOffsetColor,
                                                        out thumbnailImageOffsetColor);
                        if (ret != EmReturn.OK)
                        {
                            return (ret);
                        }
                    }
                }

                // 処理を戻す
                uint afterIFDPos = (uint)fileWrite.getPresentPosition();
                // The block size runs from the 16 copied bytes to the end of the last image
                // written and becomes the count of TAG_DNGPRIVATEDATA. The other mode's copied
                // offsets are passed as the Sub pair; when nothing was copied they stay 0, and
                // those tags are not touched.
                uint ifdDataSizeOfPrivateData = afterIFDPos - currentIFDPos;

                // 主画像オフセットを更新
                ret = updateOffsetInDNGPrivateData(fileWrite,
                                                   privateDataIFD,
                                                   isMonochrome,
                                                   currentIFDPos,
                                                   previewImageOffsetNow,
                                                   thumbnailImageOffsetNow,
                                                   previewImageOffsetColor,
                                                   thumbnailImageOffsetColor);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // 当IFDのオフセット位置、サイズを更新
                ret = update0thPrivateDataTag(newImageFileInfo, fileWrite, ifdDataSizeOfPrivateData, currentIFDPos);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                // The patches moved the write position back into the block and the 0th IFD, so it
                // is returned to the block's end for the next step.
                fileWrite.seek(afterIFDPos);
            }
            finally
            {
                previewBuf = null;
                thumbnailBuf = null;

            }

            return (ret);
        }

        /// <summary>
        /// DNG Primary Image、Alternate Image、Private dataをまとめて書く処理
        /// </summary>
        /// <param name="orgImageFileInfo">イメージファイル情報</param>
        /// <param name="fileRead">読み込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>	
        /// <param name="newImageFileInfo">新しいイメージファイル情報</param>
        /// <param name="newIfd">書き込むIFD</param>
        /// <returns>戻り値</returns>
        private EmReturn writeDNGPrivateData(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo, Ifd newIfd)
        {
            // Rewrites the private-data block from a caller-supplied Ifd. The existing
            // private-data entries are copied, newIfd's values replace those with the same tag ID
            // and field type, and the existing preview and thumbnail images are copied unchanged.
            // No new image is encoded here.
            EmReturn ret = EmReturn.OK;

            uint currentIFDPos = (uint)fileWrite.getPresentPosition();

            try
            {
                EmColor color = EmColor.COLOR;
                UInt32 markbitValue = 0;
                orgImageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref markbitValue);
                // Bit 0x0002 of TAG_MARKBITS selects the mode: 0x0001 gives color and 0x0003 gives
                // monochrome. writeDngPrivateDataMain may have just set this value from the
                // caller's ifd.
                color = (markbitValue & 0x0002) == 0x0000 ? EmColor.COLOR : EmColor.MONOCHROME;

                // 切り出し元SigmaPPA取得
                EmTagKindDNGSPPA ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;

                UInt16 sectionIdentifer = 1;

                // カラー
                EmTagID inputSectionIdentiferTagID = EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER;
                if (color == EmColor.MONOCHROME)
                {
                    inputSectionIdentiferTagID = EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER;
                }

                // The section identifier tag for that mode selects the one SPPA kind newIfd may
                // change: 1, 2 and 3 map to SPPA1, SPPA2 and SPPA3. Any other value fails with NG
                // before anything is written.
                orgImageFileInfo.getTagValue(inputSectionIdentiferTagID, ref sectionIdentifer);

                switch (sectionIdentifer)
                {
                    case 1:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;
                        break;
                    case 2:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA2;
                        break;
                    case 3:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA3;
                        break;
                    default:
                        DortanexPhotoProUtility.Log("error of sectionIdentifer : sectionIdentifer =" + sectionIdentifer.ToString(), false);
                        return (EmReturn.NG);
                }

                // 選択されたSigmaPPA以外のtag kindのエントリを抽出する
                List<IfdEntry> otherIfdEntryList = newIfd.list.Where(ex => !((ex.Key & 0xFFFFF000) == (0x00300000 | (uint)ePvSPPAKind)))
                                                                .Select(ex => ex.Value).ToList();

                // Every key in newIfd must equal 0x00300000 combined with the selected kind once
                // the low 12 bits are masked off. A single entry outside that range rejects the
                // whole update with NG, before anything is written.
                if (0 < otherIfdEntryList.Count)
                {
                    DortanexPhotoProUtility.Log("ifdentry tagKind error : count =" + otherIfdEntryList.Count.ToString(), false);
                    DortanexPhotoProUtility.Log("error return from sectionIdentifer() : rtn =" + ret.ToString(), false);
                    return (EmReturn.NG);
                }

                Ifd ifdPrivateDataIFD = new Ifd();
                ifdPrivateDataIFD.copyEntry(orgImageFileInfo.IfdInfo);

                Ifd newIfdNow = new Ifd();

                foreach (KeyValuePair<uint, IfdEntry> value in ifdPrivateDataIFD.list)
                {

                    // Only entries whose key has upper 16 bits of 0x00300000 go into the rewritten
                    // IFD. Entries in that range but outside the selected kind keep their existing
                    // values, since newIfd holds none of them.
                    if ((value.Key & 0xFFFF0000) == 0x00300000)
                    {
                        // 同じTagIDならvalueを移管
                        IfdEntry newEntry = newIfd.findIfdEntry(value.Value.tagId);
                        if (newEntry != null)
                        {
                            // A matching tag with a different field type keeps its old value and
                            // is only logged, so the update goes on. On a type match, the value
                            // list is replaced with a new list built from newEntry's values.
                            if (newEntry.fieldType == value.Value.fieldType)
                            {
                                value.Value.Value = new List<object>(newEntry.Value);
                            }
                            else
                            {
                                DortanexPhotoProUtility.Log("error unmatch field Type : TagID =" + value.Value.tagId.ToString(), false);
                            }
                        }

                        // 選択された(切り出された)DortanexPPA選択パラメータIDを上書き
                        if (value.Value.tagId == (uint)inputSectionIdentiferTagID)
                        {
                            // When the section identifier entry falls in this range, it is set
                            // back to the value read at the start, so newIfd cannot change which
                            // section is selected.
                            value.Value.Value[0] = sectionIdentifer;
                        }

                        newIfdNow.addEntry(value.Value);
                    }
                }

                bool isMonochrome = (color == EmColor.MONOCHROME);
                // The state is read from the rebuilt IFD, so it reflects the images that the
                // existing private data declares.
                var dngPrivateDataState_chk = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, newIfdNow);
            
                // Private Data情報
                IfdEntry entry = orgImageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
                // The layout matches the image overload: 16 bytes from the original block start,
                // then the IFD without a next-IFD field, then the carried-over images.
                if (entry == null)
                {
                    return (EmReturn.NOT_EXIST);
                }

                // DNG Privae Data 制御用Tag、オフセット数、サイズ数格納領域取得
                UInt32 readOffset = entry.valueOffset;

                // DNGPrivateDataIFD ID_0_16byte用
                ret = writeIFDCommon(fileRead, fileWrite, newIfdNow, 16, readOffset, currentIFDPos, 0xFFFF, false, 0, currentIFDPos);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                UInt32 previewImageOffsetMain = 0;
                UInt32 thumbnailImageOffsetMain = 0;
                UInt32 previewImageOffsetSub = 0;
                UInt32 thumbnailImageOffsetSub = 0;
                UInt32 previewImageOffsetCopy = 0;
                UInt32 thumbnailImageOffsetCopy = 0;

                // Color is copied first. With TAG_BOTH_EXIST on a monochrome save the color pair
                // becomes the Sub pair. Otherwise it becomes the main pair and isMonochrome is
                // cleared, so a color-only file saved as monochrome still has its offsets written
                // to the color tags.
                if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_COLOR_ONLY 
                 || dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                {
                    // カラー存在の場合、カラーをコピー
                    bool isWriteMonochrome = false;
                    ret = writeDNGPrivateExistImage(orgImageFileInfo,
                                                    fileRead,
                                                    fileWrite,
                                                    isWriteMonochrome,
                                                    out previewImageOffsetCopy,
                                                    out thumbnailImageOffsetCopy);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    if (isMonochrome && dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                    {
                        previewImageOffsetSub = previewImageOffsetCopy;
                        thumbnailImageOffsetSub = thumbnailImageOffsetCopy;
                    }
                    else
                    {
                        previewImageOffsetMain = previewImageOffsetCopy;
                        thumbnailImageOffsetMain = thumbnailImageOffsetCopy;
                        isMonochrome = false;
                    }
                }

                // Monochrome is copied second. With TAG_BOTH_EXIST on a color save it becomes the
                // Sub pair. Otherwise it becomes the main pair and isMonochrome is set, so the
                // monochrome tags receive its offsets.
                if (dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_MONO_ONLY 
                 || dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                {
                    // モノクロ存在の場合、モノクロをコピー
                    bool isWriteMonochrome = true;
                    ret = writeDNGPrivateExistImage(orgImageFileInfo,
                                                    fileRead,
                                                    fileWrite,
                                                    isWriteMonochrome,
                                                    out previewImageOffsetCopy,
                                                    out thumbnailImageOffsetCopy);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }

                    if (!isMonochrome && dngPrivateDataState_chk == FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                    { 
                        previewImageOffsetSub = previewImageOffsetCopy;
                        thumbnailImageOffsetSub = thumbnailImageOffsetCopy;
                    }
                    else
                    {
                        previewImageOffsetMain = previewImageOffsetCopy;
                        thumbnailImageOffsetMain = thumbnailImageOffsetCopy;
                        isMonochrome = true;
                    }
                }

                // 処理を戻す
                uint afterIFDPos = (uint)fileWrite.getPresentPosition();
                uint ifdDataSizeOfPrivateData = afterIFDPos - currentIFDPos;
                
                // With no existing images there is nothing to point at, so the offsets stay as
                // written with the IFD. The block start and size in the 0th IFD are still updated.
                if (dngPrivateDataState_chk != FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState.TAG_NONE_EXIST)
                {
                    // 主画像オフセットを更新
                    ret = updateOffsetInDNGPrivateData(fileWrite,
                                                       newIfdNow,
                                                       isMonochrome,
                                                       currentIFDPos,
                                                       previewImageOffsetMain,
                                                       thumbnailImageOffsetMain,
                                                       previewImageOffsetSub,
                                                       thumbnailImageOffsetSub);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }
                }

                // 当IFDのオフセット位置、サイズを更新
                ret = update0thPrivateDataTag(newImageFileInfo,
                                              fileWrite,
                                              ifdDataSizeOfPrivateData,
                                              currentIFDPos);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                fileWrite.seek(afterIFDPos);
            }
            catch (System.Exception ex)
            {
                // Unlike the image overload, this overload catches exceptions itself and returns
                // NG.
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message, false);
                ret = EmReturn.NG;
            }

            return (ret);
        }

        /// <summary>
        /// 0th 当IFDのオフセット位置、サイズを更新
        /// </summary>
        /// <param name="newImageFileInfo">イメージファイル情報</param>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="ifdDataSizeOfPrivateData">書き込みデータサイズ</param>
        /// <param name="ifdStartOffsetPrivateData">書き込み開始オフセット</param>
        /// <returns>戻り値</returns>
        private EmReturn update0thPrivateDataTag(ImageFileInfo newImageFileInfo, FileIOReadWrite fileWrite, UInt32 ifdDataSizeOfPrivateData, UInt32 ifdStartOffsetPrivateData)
        {
            // Points the 0th IFD's TAG_DNGPRIVATEDATA entry, taken from newImageFileInfo, at the
            // new block: the count field gets the size and the value field gets the start. A block
            // written from 20000 to 23500 stores count 3500 and offset 20000.
            EmReturn ret = EmReturn.OK;

            // 0th update-------------------------------------------------------
            Ifd newIfd_0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            ret = updateIFDOffsetCommonValue(fileWrite, newIfd_0th, EmTagID.TAG_DNGPRIVATEDATA, EmIFDTagUpdateMode.TAG_COUNT, ifdDataSizeOfPrivateData);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            ret = updateIFDOffsetCommonValue(fileWrite, newIfd_0th, EmTagID.TAG_DNGPRIVATEDATA, EmIFDTagUpdateMode.TAG_VALUE_ONLY, ifdStartOffsetPrivateData);

            return (ret);
        }

        /// <summary>
        /// 主画像オフセットを更新
        /// </summary>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="newPrivateDataIFD">更新するプライベートデータのIFD</param>
        /// <param name="isMonochrome">モノクロのカラー</param>
        /// <param name="privateDataStartOffset">プライベートデータの開始オフセット</param>
        /// <param name="previewImageOffsetMain">書かれたプレビュー画像のオフセット</param>
        /// <param name="thumbnailImageOffsetMain">書かれたサムネイル画像のオフセット</param>
        /// <param name="previewImageOffsetSub">もう一方のプレビュー画像のオフセット</param>
        /// <param name="thumbnailImageOffsetSub">もう一方のサムネイル画像のオフセット</param>
        /// <returns>戻り値</returns>
        private EmReturn updateOffsetInDNGPrivateData(FileIOReadWrite fileWrite, Ifd newPrivateDataIFD, bool isMonochrome, UInt32 privateDataStartOffset, UInt32 previewImageOffsetMain, UInt32 thumbnailImageOffsetMain, UInt32 previewImageOffsetSub, UInt32 thumbnailImageOffsetSub)
        {
            // Writes the image offsets in the private-data IFD as distances from
            // privateDataStartOffset. isMonochrome decides which kinds are main, always written,
            // and which belong to the other mode, written only when their offset is above 0, since
            // 0 means nothing was copied. Tag IDs come from makeDNGPrivateDataTagID for each kind
            // and TAG_DNG_IMAGE_OFFSETS.
            EmReturn ret = EmReturn.OK;

            EmTagKindDNGImage tagKindP;
            EmTagKindDNGImage tagKindT;
            EmTagKindDNGImage tagKindPSub;
            EmTagKindDNGImage tagKindTSub;

            if (isMonochrome)
            {
                tagKindT = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                tagKindP = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;
                tagKindTSub = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                tagKindPSub = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
            }
            else
            {
                tagKindT = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                tagKindP = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
                tagKindTSub = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                tagKindPSub = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;
            }

            // プレビュー
            EmTagID offsetTagID = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tagKindP, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            // A block starting at 20000 with the preview written at 20480 stores 480.
            UInt32 offsetVal = previewImageOffsetMain - privateDataStartOffset;
            ret = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, offsetTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetVal);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // サムネイルオフセットを更新
            offsetTagID = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tagKindT, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            offsetVal = thumbnailImageOffsetMain - privateDataStartOffset;
            ret = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, offsetTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetVal);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            if (previewImageOffsetSub > 0)
            {
                // もう一方のプレビューオフセットを更新
                offsetTagID = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tagKindPSub, EmTagID.TAG_DNG_IMAGE_OFFSETS);
                offsetVal = previewImageOffsetSub - privateDataStartOffset;
                ret = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, offsetTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetVal);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }
            }

            if (thumbnailImageOffsetSub > 0)
            {
                // もう一方のサムネイルオフセットを更新
                offsetTagID = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tagKindTSub, EmTagID.TAG_DNG_IMAGE_OFFSETS);
                offsetVal = thumbnailImageOffsetSub - privateDataStartOffset;
                ret = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, offsetTagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetVal);
                return (ret);
            }

            return (ret);
        }

        /// <summary>
        /// DNGプライベートデータ書き込み(既存画像データ)
        /// </summary>
        /// <param name="orgImageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="fileRead">読み込み用のFileIOReadWriteクラスインスタンス</param>
        /// <param name="fileWrite">書き込み用のFileIOReadWriteクラスインスタンス</param>
        /// <param name="isWriteMonochrome">書き込みモノクロモード</param>
        /// <param name="previewDataOffset">書き込み後のプレビューデータオフセット</param>
        /// <param name="thumbnailDataOffset">書き込み後のサムネイルデータオフセット</param>
        /// <returns>戻り値</returns>
        private EmReturn writeDNGPrivateExistImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, bool isWriteMonochrome, out UInt32 previewDataOffset, out UInt32 thumbnailDataOffset)
        {
            // Copies one mode's existing preview and then its thumbnail from the original, each as
            // ByteCounts bytes from Offsets given by getImageParam, to consecutive positions
            // starting at the present write position. It returns where each one landed. No padding
            // is added, unlike writeImage. If a step fails, the out value of an image not yet
            // written stays 0.
            EmReturn ret = EmReturn.OK;

            previewDataOffset = 0;
            thumbnailDataOffset = 0;
            FileIODngProcess6PrivateDataImage fileIODngProcess6PrivateDataImage = new FileIODngProcess6PrivateDataImage();
            bool isThumbnail = false;
            FileIODngProcess6PrivateDataImage.PrivateImageParam privateImageColorParam = new FileIODngProcess6PrivateDataImage.PrivateImageParam();
            isThumbnail = false;

            // プレビューデータ取得
            ret = fileIODngProcess6PrivateDataImage.getImageParam(orgImageFileInfo, isThumbnail, isWriteMonochrome, ref privateImageColorParam);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // プレビューデータ書き込み
            previewDataOffset = (UInt32)fileWrite.getPresentPosition();
            ret = copyFileBlockCommon(fileRead, fileWrite,
                                      (uint)privateImageColorParam.Offsets,
                                      previewDataOffset,
                                      (uint)privateImageColorParam.ByteCounts);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // The same parameter object is refilled for the thumbnail, which is fine because the
            // preview copy above is already done.
            isThumbnail = true;

            // サムネイルデータ取得
            ret = fileIODngProcess6PrivateDataImage.getImageParam(orgImageFileInfo, isThumbnail, isWriteMonochrome, ref privateImageColorParam);
            if (ret != EmReturn.OK)
            {
                return (ret);
            }

            // サムネイルデータ書き込み
            thumbnailDataOffset = (UInt32)fileWrite.getPresentPosition();
            ret = copyFileBlockCommon(fileRead, fileWrite,
                                      (uint)privateImageColorParam.Offsets,
                                      thumbnailDataOffset,
                                      (uint)privateImageColorParam.ByteCounts);

            return (ret);
        }

        /// <summary>
        /// 画像ファイルコピー
        /// </summary>
        /// <param name="fileWrite">書き込みタイプのFileIOReadWriteクラスインスタンス</param>
        /// <param name="thumbnailBuf">書き込むバッファ</param>
        /// <param name="width">書き込む画像の幅</param>
        /// <param name="height">書き込む画像の高さ</param>
        /// <returns>戻り値</returns>
        private EmReturn writeImage(FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height)
        {
            // Writes an encoded image, then pads with zero bytes, one at a time, until the write
            // position is a multiple of 4, so the next image starts on a 4-byte boundary. Position
            // 1237 gives 1237 % 4 = 1 and 3 pad bytes, ending at 1240. Position 1240 gives 4,
            // which is reset to 0, so nothing is added.
            EmReturn ret = EmReturn.OK;
            Byte[] buff = null;
            try
            {
                ret = fileWrite.writeBytes(thumbnailBuf);
                if (ret != EmReturn.OK)
                {
                    return (ret);
                }

                int currentWritePos = (int)fileWrite.getPresentPosition();

                int additionalPixels = 4 - (currentWritePos % 4);

                if (additionalPixels == 4)
                {
                    additionalPixels = 0;
                }

                buff = new byte[1];
                buff[0] = 0;

                for (int idx = 0; idx < additionalPixels; idx++)
                {
                    ret = fileWrite.writeBytes(buff);
                    if (ret != EmReturn.OK)
                    {
                        return (ret);
                    }
                }
            }
            finally
            {
                buff = null;
            }

            return (ret);
        }

        /// <summary>
        /// DNGプレビューデータ作成
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="orgImage">元画像</param>
        /// <param name="previewBuf">プレビュー画像のバイナリ</param>
        /// <param name="previewImageWidth">プレビュー画像の幅</param>
        /// <param name="previewImageHeight">プレビュー画像の高さ</param>
        /// <returns>戻り値</returns>
        private EmReturn creareDNGPrivateDataPreviewImage(ImageFileInfo imageFileInfo, Image orgImage, out byte[] previewBuf, out ushort previewImageWidth, out ushort previewImageHeight)
        {
            // Encodes a JPEG of a clone of orgImage at the clone's own size, so the channel swap
            // below never touches the caller's image. The width and height handed back are always
            // 1440 and 960; they are not read from the image.
            EmReturn ret = EmReturn.OK;

            Image tmpImage = (Image)orgImage.Clone();
            unsafe
            {
                //変数を宣言
                int bufPos;
                int widPos;
                byte tmp;
                //イメージの情報を取得
                if (imageFileInfo.SaveJpgTiff)
                {
                    System.Drawing.Imaging.BitmapData bmpData = null;
                    // Format24bppRgb gives a 3-bytes-per-pixel view. Rows are Stride bytes apart,
                    // and Stride can exceed Width * 3, so each row starts at y * Stride and only
                    // its first Width * 3 bytes are visited. A 5-pixel row uses 15 bytes and may
                    // have a Stride of 16.
                    bmpData = ((Bitmap)tmpImage).LockBits(new Rectangle(0, 0, tmpImage.Width, tmpImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    bufPos = 0;
                    widPos = 0;

                    //行ごとにループ処理を行う
                    for (int y = 0; y < bmpData.Height; y++)
                    {
                        //1つ前の行からのbyte数を
                        widPos = y * bmpData.Stride;

                        //1ピクセルごとにループ処理を行う
                        for (int x = 0; x < bmpData.Width * 3; x = x + 3)
                        {
                            //実際のbuffの位置を計算
                            bufPos = widPos + x;

                            //もらってきているこのはBGR書式なので、それをRGBに変更する
                            tmp = ((byte*)(void*)bmpData.Scan0)[bufPos];
                            ((byte*)(void*)bmpData.Scan0)[bufPos] = ((byte*)(void*)bmpData.Scan0)[bufPos + 2];
                            ((byte*)(void*)bmpData.Scan0)[bufPos + 2] = tmp;
                        }
                    }

                    ((Bitmap)tmpImage).UnlockBits(bmpData);
                    bmpData = null;
                }
            }

            // infoを作成
            int width = 1440;
            int height = 960;

            using (MemoryStream mem = new MemoryStream())
            {
                // The encoded bytes follow the clone's real dimensions, not the 1440 by 960
                // reported to the caller.
                tmpImage.Save(mem, ImageFormat.Jpeg);
                previewBuf = mem.ToArray();
            }

            previewImageWidth = (ushort)width;
            previewImageHeight = (ushort)height;
            return (ret);
        }

        /// <summary>
        /// DNGサムネイルデータ作成
        /// </summary>
        /// <param name="imageFileInfo">イメージ情報クラスインスタンス</param>
        /// <param name="orgImage">元画像</param>
        /// <param name="thumbnailBuf">サムネイル画像</param>
        /// <param name="thumbnailImageWidth">サムネイル画像の幅</param>
        /// <param name="thunbnailImageHeight">サムネイル画像の高さ</param>
        /// <returns>戻り値</returns>
        private EmReturn creareDNGPrivateDataThumbnailImage(ImageFileInfo imageFileInfo, Image orgImage, out byte[] thumbnailBuf, out ushort thumbnailImageWidth, out ushort thunbnailImageHeight)
        {
            // Makes a 160 by 120 thumbnail. The source is first padded to 4:3, which 160 by 120
            // also is, so scaling does not stretch it. GetThumbnailImage then scales it, the
            // channel swap is applied under SaveJpgTiff as for the preview, and the result is
            // encoded as JPEG.
            EmReturn ret = EmReturn.OK;

            // infoを作成
            int width = 160;
            int height = 120;

            Image baseImage;
            //サムネイル解像度作成
            //オリジナルの縦横比と指定縦横比が違う場合、
            // サムネイル画像の縦横比を指定と反対にする。横を定数としている。
            baseImage = reMakeThumbnailImageFromSize(orgImage);

            // thumbnailCallback is passed as the abort delegate, with IntPtr.Zero as its data.
            Image tmpImg = baseImage.GetThumbnailImage(width, height, thumbnailCallback, IntPtr.Zero);

            if (imageFileInfo.SaveJpgTiff)
            {
                unsafe
                {
                    //変数を宣言 
                    int bufPos;
                    int widPos;
                    byte tmp;
                    //イメージの情報を取得
                    System.Drawing.Imaging.BitmapData bmpData = null;
                    // Same row-by-row swap as for the preview, applied here to the scaled
                    // thumbnail.
                    bmpData = ((Bitmap)tmpImg).LockBits(new Rectangle(0, 0, tmpImg.Width, tmpImg.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    bufPos = 0;
                    widPos = 0;

                    //行ごとにループ処理を行う
                    for (int y = 0; y < bmpData.Height; y++)
                    {
                        //1つ前の行からのbyte数を
                        widPos = y * bmpData.Stride;

                        //1ピクセルごとにループ処理を行う
                        for (int x = 0; x < bmpData.Width * 3; x = x + 3)
                        {
                            //実際のbuffの位置を計算
                            bufPos = widPos + x;
                            //もらってきているこのはBGR書式なので、それをRGBに変更する
                            tmp = ((byte*)(void*)bmpData.Scan0)[bufPos];
                            ((byte*)(void*)bmpData.Scan0)[bufPos] = ((byte*)(void*)bmpData.Scan0)[bufPos + 2];
                            ((byte*)(void*)bmpData.Scan0)[bufPos + 2] = tmp;
                        }
                    }

                    ((Bitmap)tmpImg).UnlockBits(bmpData);
                    bmpData = null;
                }
            }

            using (MemoryStream mem = new MemoryStream())
            {
                tmpImg.Save(mem, ImageFormat.Jpeg);
                thumbnailBuf = mem.ToArray();
            }

            thumbnailImageWidth = (ushort)width;
            thunbnailImageHeight = (ushort)height;
            return (ret);
        }

        /// <summary>
        /// 元画像の縦横比が4:3でない場合、余白を追加して4:3の画像を作成する
        /// </summary>
        /// <param name="orgImage">元画像</param>
        /// <returns>映像クラス</returns>
        private Image reMakeThumbnailImageFromSize(Image orgImage)
        {
            //サムネイル解像度作成
            Image baseImage = orgImage;

            // Returns orgImage itself when it is landscape and exactly 4:3. Otherwise it returns a
            // new Bitmap that is 4:3 landscape, with the original drawn centered at its own size.
            int orgImageWidh = orgImage.Width;
            int orgImageHeight = orgImage.Height;

            int returnWidth = orgImageWidh;
            int returnHeight = orgImageHeight;

            bool isEven = false;
            int longSide = 0;
            int shortSide = 0;

            if (orgImageWidh > orgImageHeight)
            {
                longSide = orgImageWidh;
                shortSide = orgImageHeight;
            }
            else
            {
                longSide = orgImageHeight;
                shortSide = orgImageWidh;
            }

            // Padding is needed when the image is portrait or its sides are not exactly 4:3,
            // tested without division as long * 3 != short * 4. A 1600 by 1200 image gives 4800 =
            // 4800 and is returned unpadded; a square counts as not 4:3.
            if ((orgImageWidh < orgImageHeight) || (longSide * THUMBNAIL_IMAGE_RATIO_SHORT) != (shortSide * THUMBNAIL_IMAGE_RATIO_LONG))
            {
                isEven = true;
            }

            if (isEven)
            {
                if (orgImageWidh >= orgImageHeight)
                {
                    // For landscape or square images: if the image is wider than 4:3, the height
                    // grows to long * 3 / 4, so 1600 by 900 becomes 1600 by 1200. Otherwise the
                    // width grows to short * 4 / 3, so 1000 by 1000 becomes 1333 by 1000. Integer
                    // division truncates.
                    if ((longSide * THUMBNAIL_IMAGE_RATIO_SHORT) > (shortSide * THUMBNAIL_IMAGE_RATIO_LONG))
                    {
                        returnHeight = ((longSide * THUMBNAIL_IMAGE_RATIO_SHORT) / THUMBNAIL_IMAGE_RATIO_LONG);
                    }
                    else
                    {
                        returnWidth = ((shortSide * THUMBNAIL_IMAGE_RATIO_LONG) / THUMBNAIL_IMAGE_RATIO_SHORT);
                    }
                }
                else
                {
                    // For portrait images the width grows to height * 4 / 3 and the height is
                    // kept, so the result is landscape with the image centered horizontally; 900
                    // by 1600 becomes 2133 by 1600.
                    returnWidth = ((longSide * THUMBNAIL_IMAGE_RATIO_LONG) / THUMBNAIL_IMAGE_RATIO_SHORT);
                }
            }

            if (isEven)
            {
                Bitmap tmpOrg = new Bitmap(returnWidth, returnHeight);

                using (Graphics grap = Graphics.FromImage(tmpOrg))
                {
                    // The start offsets center the original. In the 1600 by 900 case it starts at
                    // (0, 150), and in the 900 by 1600 case at (616, 0). The margins keep the new
                    // Bitmap's initial pixels.
                    int widthStart = (returnWidth - orgImageWidh) / 2;
                    int heightStart = (returnHeight - orgImageHeight) / 2;
                    grap.DrawImage(orgImage, widthStart, heightStart, orgImageWidh, orgImageHeight);// 画像配置
                }

                baseImage = tmpOrg;
            }

            return (baseImage);
        }

        /// <summary>
        /// 既存のNetのメソッドが使われているので、callbackのダミーを作る
        /// </summary>
        /// <returns>戻り値＝False</returns>
        private bool thumbnailCallback()
        {
            // Returning false means the thumbnail creation is never asked to abort.
            return (false);
        }
        #endregion
    }
  #endregion
}
