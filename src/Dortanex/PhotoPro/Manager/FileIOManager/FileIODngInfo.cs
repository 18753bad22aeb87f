/*
 * Reads the DNG tag structure into an ImageFileInfo and accepts only files whose Software tag
 * marks them as made by DORTANEX. It then classifies them and loads the extra sections such files
 * carry. readDngInfo runs the IFD reader, setDNGFileType, the private-data reader, the
 * extra-camera-profile reader and setImageFIleInfoHeader in that order, each relying on tags
 * stored by the steps before it. writeDngInfo goes the other way and patches the orientation and
 * mark-bits values both in ImageFileInfo and in place in the file.
 */
using System;
using System.Text;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNG以外はFILE_HEADER,TIFF_EPも読む
    /// ・拡張情報(Exif,IPTC)以外は
    /// </summary>
    public class FileIODngInfo
    {
        #region public メソッド

        /// <summary>
        /// DNG情報を読む。
        /// </summary>
        /// <param name="fileRead">【in】</param>
        /// <param name="fileInfo">【out】</param>
        /// <param name="bSkip">【IN】</param>
        /// <param name="bNotOverWriteRAW">【IN】</param>
        /// <returns>EmReturn</returns>
        public EmReturn readDngInfo(FileIOReadWrite fileRead,
                                            ImageFileInfo fileInfo,
                                            bool bSkip = false,
                                            bool bNotOverWriteRAW = false)
        {
            // Any exception from the steps below becomes NOT_SUPPORT, including those the
            // private-data and camera-profile readers log and rethrow. Non-OK codes from the
            // readers are returned unchanged.
            EmReturn rtn = EmReturn.OK;
            try
            {
                uint ifdStartPos = 0;
                // Reading starts at position 0 of fileRead; bSkip and bNotOverWriteRAW are passed
                // straight to FileIOIFD.readIfd.
                FileIOIFD ifdRead = new FileIOIFD();

                // IFDを読む
                rtn = ifdRead.readIfd(fileRead, fileInfo, ifdStartPos, bSkip, bNotOverWriteRAW);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                // SIGMAのDNGかどうかを判定

                string softwareTag = null;
                rtn = fileInfo.getTagValue(EmTagID.TAG_SOFTWARE, ref softwareTag);
                // The Software tag must start with "DORTANEX", ignoring case. If the tag is
                // missing, softwareTag stays null, the call throws, and the catch turns that into
                // NOT_SUPPORT.
                if (softwareTag.IndexOf("DORTANEX", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return EmReturn.NOT_SUPPORT;
                }

                setDNGFileType(fileInfo);
                // The test reads FileHeader.fileType, which setDNGFileType sets only when it finds
                // the UI flags tag. A file whose header type is still DNG stops here with OK and
                // gets no private data or camera profile.
                if (fileInfo.FileHeader.fileType == EmFileType.DNG)
                {
                    // SIGMAのDNG生成ファイルではないのでここでreturn
                    return EmReturn.OK;
                }

                // DNGPrivateDataを読む
                FileIODngProcess6PrivateData fileDngprivateRead = new FileIODngProcess6PrivateData();
                rtn = fileDngprivateRead.readDNGPrivateData(fileRead, fileInfo, bSkip);
                if (rtn != EmReturn.OK)
                {
                    return rtn;

                }

                // SPPAで必要なのでDNGPrivateDataを読んでからにする
                FileIODngProcess6ExtraCameraProfile fileExtraRead = new FileIODngProcess6ExtraCameraProfile();
                rtn = fileExtraRead.readExtraCameraProfile(fileRead, fileInfo, bSkip);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                // SIGMAのDNGのFileHeaderにIFDから取得した情報をセットする
                setImageFIleInfoHeader(fileInfo);
            }
            catch
            {
                // SIGMA以外のファイルは、補正不可としたい
                rtn = EmReturn.NOT_SUPPORT;
            }

            return rtn;
        }

        public EmReturn writeDngInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Applies only the orientation and mark-bits entries of tagInfo; any other tags in it
            // are ignored. The file is closed on every return after openUpdate succeeds, and a
            // failure on orientation leaves mark bits unwritten.
            EmReturn rtn = EmReturn.OK;

            FileIOReadWrite fileUpdate = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openUpdate");

            rtn = fileUpdate.openUpdate(fileInfo.FileName);
            if (rtn != EmReturn.OK)
            {
                return rtn;
            }

            fileUpdate.byteOrder = fileInfo.exifByteOrder;  // 現像ファイルはBEなので実際は出来ない

            // 更新すべき情報が存在するかを調べて存在したら更新

            if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_ORIENTATION))
            {
                IfdEntry chkEntry = tagInfo.list[(uint)EmTagID.TAG_ORIENTATION];

                // Only the first value of the entry is used, narrowed to ushort.
                ushort setData = (ushort)chkEntry.Value[0];

                // The in-memory tag is updated before the file write, so a failed write still
                // leaves ImageFileInfo holding the new value.
                rtn = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, setData);
                if (rtn != EmReturn.OK)
                {
                    fileUpdate.close();
                    return rtn;
                }

                // The entry is fetched again from fileInfo because its valueOffset gives the file
                // position to patch.
                chkEntry = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);

                // FileIOComIfdWriteは利用出来ないので泣く泣くbyte変換から始める
                byte[] writeBytes = new byte[4];
                writeBytes = BitConverter.GetBytes(setData);

                // setData is a ushort, so GetBytes gives 2 bytes; they go through fileUpdate.swap
                // and are then written at valueOffset.
                fileUpdate.swap(writeBytes);
                rtn = fileUpdate.writeBytes(chkEntry.valueOffset, writeBytes);
                if (rtn != EmReturn.OK)
                {
                    fileUpdate.close();
                    return rtn;
                }

            }

            if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_MARKBITS))
            {
                IfdEntry chkEntry = tagInfo.list[(uint)EmTagID.TAG_MARKBITS];

                uint setData = (uint)chkEntry.Value[0];

                rtn = fileInfo.setTagValue(EmTagID.TAG_MARKBITS, setData);
                if (rtn != EmReturn.OK)
                {
                    fileUpdate.close();
                    return rtn;
                }

                chkEntry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                // FileIOComIfdWriteは利用出来ないので泣く泣くbyte変換から始める
                byte[] writeBytes = new byte[4];
                writeBytes = BitConverter.GetBytes(setData);

                // setData is a uint here, so 4 bytes are swapped and written.
                fileUpdate.swap(writeBytes);
                rtn = fileUpdate.writeBytes(chkEntry.valueOffset, writeBytes);
                if (rtn != EmReturn.OK)
                {
                    fileUpdate.close();
                    return rtn;
                }

            }

            fileUpdate.close();
            DortanexPhotoProUtility.Log("after close");

            return rtn;
        }


        /// <summary>
        /// trueDEPthデータ無しのChutney以外は、Process1.5.X、Process2.5.X、Process6でいける
        /// </summary>
        /// <param name="imageFileInfo"></param>
        public void setDNGFileType(ImageFileInfo imageFileInfo)
        {
            // A file already typed DNG_Process6_Cinema keeps that type, and its
            // FileHeader.fileType and FileMode are left untouched.
            if(imageFileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                // TAG_UI_FLAGSを見ないで、DNG_Process6_CinemaのFileTypeが確定する
                return;
            }

            byte uiFlags = 0;
            // Without the UI flags tag nothing changes. With it, bit 0 picks the type: 0x01 or
            // 0x03 gives DNG_Process6, and 0x00 or 0x02 gives DNG_Process6_Partial. The type goes
            // into both FileType and FileHeader.fileType, and FileMode is read from TAG_FILEMODE.
            if (imageFileInfo.getTagValue(EmTagID.TAG_UI_FLAGS, ref uiFlags) == EmReturn.OK)
            {
                EmFileType eFileType = EmFileType.DNG;

                eFileType = ((uiFlags & 0x01) == 0x01) ? EmFileType.DNG_Process6 : EmFileType.DNG_Process6_Partial;

                imageFileInfo.FileType = eFileType;
                imageFileInfo.FileHeader.fileType = eFileType;

                string tagValue = null;
                imageFileInfo.getTagValue(EmTagID.TAG_FILEMODE, ref tagValue);
                imageFileInfo.FileMode = tagValue;                
            }
        }


        /// <summary>
        /// IFDから取得したImageWidth、ImageHeightをImageFileInfoのFileHeader部にセットする
        /// 本来はsetDngInfoにある処理だが、画像の情報が欲しいからこの値が必要。
        /// 書き込みはしないようにしてきたが、、、、
        /// </summary>
        /// <param name="imageFileInfo"></param>
        private void setImageFIleInfoHeader(ImageFileInfo imageFileInfo)
        {
            // FileIODngProcess6RawImage chooses which valid-pixels tag to read for this file.
            // Element 0 becomes imageRows and element 1 becomes imageColumns, each cast to ushort,
            // which keeps only the low 16 bits.
            long[] tagvalue = new long[2];
            FileIODngProcess6RawImage fileRawImage = new FileIODngProcess6RawImage();
            imageFileInfo.getTagValue(fileRawImage.getTagIDRawImageValidPixels(imageFileInfo), ref tagvalue);
            imageFileInfo.FileHeader.imageRows = (ushort)tagvalue[0];
            imageFileInfo.FileHeader.imageColumns = (ushort)tagvalue[1];
        }
        #endregion public
    }
}
