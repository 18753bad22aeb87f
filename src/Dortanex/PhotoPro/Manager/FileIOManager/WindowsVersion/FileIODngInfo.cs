/*
 * Reads DNG metadata into an ImageFileInfo and writes two edited tag values back into the file in
 * place. readDngInfo parses the IFDs from offset 0, accepts only files whose Software tag starts
 * with "DORTANEX" in any letter case, and lets setDNGFileType classify the file. A file left as
 * plain DNG ends there. Other types go on to the private-data and extra-camera-profile readers,
 * then take their header rows and columns from the RAW valid-pixels tag. writeDngInfo opens the
 * file for update; for each known key present, it sets the in-memory tag and overwrites the bytes
 * at that entry's value offset.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIODngInfo
    {
        /// <summary>
        /// A failing step returns its own code and skips the later steps; any exception in the
        /// sequence is caught and turned into NOT_SUPPORT.
        /// </summary>
        public EmReturn readDngInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo,
            bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            EmReturn ret = EmReturn.OK;

            try
            {
                uint initOffset = 0;
                FileIOIFD ifd = new FileIOIFD();
                ret = ifd.readIfd(fileRead, fileInfo, initOffset, bSkip, bNotOverWriteRAW);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                string software = null;
                fileInfo.getTagValue(EmTagID.TAG_SOFTWARE, ref software);

                //DORTANEX 始まりかどうか
                if (software.IndexOf("DORTANEX",
                        System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return EmReturn.NOT_SUPPORT;
                }

                setDNGFileType(fileInfo);

                //既にDNGと判定済みならここで処理修了。
                if (fileInfo.FileHeader.fileType == EmFileType.DNG)
                {
                    return EmReturn.OK;
                }

                FileIODngProcess6PrivateData ngPrivateData =
                    new FileIODngProcess6PrivateData();
                ret = ngPrivateData.readDNGPrivateData(fileRead, fileInfo,
                    bSkip);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                FileIODngProcess6ExtraCameraProfile extraCameraProfile =
                    new FileIODngProcess6ExtraCameraProfile();
                ret = extraCameraProfile.readExtraCameraProfile(fileRead, fileInfo,
                    bSkip);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // Runs last, so the RAW valid-pixel size replaces whatever rows and columns the
                // IFD read left in the header.
                setImageFIleInfoHeader(fileInfo);
            }
            catch
            {
                ret = EmReturn.NOT_SUPPORT;
            }

            return ret;
        }

        /// <summary>
        /// Each early return closes the writer first. Keys absent from tagInfo.list are left
        /// untouched, and with neither key present the file is only opened and closed.
        /// </summary>
        public EmReturn writeDngInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;

            uint initOffset = fileInfo.byteOrderOffset;
            FileIOReadWrite fileWrite = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openUpdate", false);
            ret = fileWrite.openUpdate(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Writes use the Exif byte order recorded on the ImageFileInfo.
            fileWrite.byteOrder = fileInfo.exifByteOrder;

            //写真情報編集Dlg書込み
            if (tagInfo.list.ContainsKey(0x0112))
            {
                IfdEntry updateInfoPhotoInfo = tagInfo.list[0x0112];
                ushort update = (ushort)updateInfoPhotoInfo.Value[0];
                ret = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, update);
                if (ret != EmReturn.OK)
                {
                    fileWrite.close();
                    return ret;
                }

                updateInfoPhotoInfo = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                byte[] data = new byte[4];
                // BitConverter.GetBytes(ushort) returns a new 2-byte array that replaces the
                // 4-byte one, so two bytes go through swap and are written at the entry's
                // valueOffset.
                data = BitConverter.GetBytes(update);
                fileWrite.swap(data);
                ret =
                    fileWrite.writeBytes(updateInfoPhotoInfo.valueOffset, data);
                if (ret != EmReturn.OK)
                {
                    fileWrite.close();
                    return ret;
                }
            }

            // Dng_MarkBits
            if (tagInfo.list.ContainsKey(0x8002F))
            {
                IfdEntry updateInfoIfd = tagInfo.list[0x8002F];
                uint updateInfo = (uint)updateInfoIfd.Value[0];
                ret = fileInfo.setTagValue(EmTagID.TAG_MARKBITS, updateInfo);
                if (ret != EmReturn.OK)
                {
                    fileWrite.close();
                    return ret;
                }

                updateInfoIfd = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);
                byte[] data = new byte[4];
                data = BitConverter.GetBytes(updateInfo);
                fileWrite.swap(data);
                ret =
                    fileWrite.writeBytes(updateInfoIfd.valueOffset, data);
                if (ret != EmReturn.OK)
                {
                    fileWrite.close();
                    return ret;
                }
            }

            fileWrite.close();

            DortanexPhotoProUtility.Log("after close", false);

            return ret;
        }

        /// <summary>
        /// Sets FileType, FileHeader.fileType and FileMode from the UI flags tag. Bit 0 set gives
        /// DNG_Process6_Medium and bit 0 clear gives DNG_Process6, so 0x03 is Medium and 0x02 is
        /// Process6. A Cinema file, or a failed flags read, leaves all three unchanged.
        /// </summary>
        public void setDNGFileType(ImageFileInfo imageFileInfo)
        {
            if(imageFileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                return;
            }

            byte data = 0;
            //——Uiフラグテスト（Uiフラグ取得失敗時はDNG扱いで)
            if (imageFileInfo.getTagValue(
                    EmTagID.TAG_UI_FLAGS, ref data) == EmReturn.OK)
            {
                EmFileType fType = EmFileType.DNG;
                fType = (data & 0x01) == 0x01 ? EmFileType.DNG_Process6_Medium : EmFileType.DNG_Process6;

                imageFileInfo.FileType = fType;
                imageFileInfo.FileHeader.fileType = fType;

                string sModel = null;
                imageFileInfo.getTagValue(EmTagID.TAG_FILEMODE, ref sModel);
                imageFileInfo.FileMode = sModel;
            }
        }

        //——DNG ImageFileInfo HeaderデータにRAWデータ情報上書き
        private void setImageFIleInfoHeader(ImageFileInfo imageFileInfo)
        {
            // value[0] becomes the row count and value[1] the column count. The ushort casts keep
            // only the low 16 bits, so 70000 would become 4464.
            long[] value = new long[2];
            FileIODngProcess6RawImage ngProcess6RawImage = new FileIODngProcess6RawImage();
            imageFileInfo.getTagValue(ngProcess6RawImage.getTagIDRawImageValidPixels(imageFileInfo), ref value);
            imageFileInfo.FileHeader.imageRows = (ushort)value[0];
            imageFileInfo.FileHeader.imageColumns = (ushort)value[1];
        }
    }
}
