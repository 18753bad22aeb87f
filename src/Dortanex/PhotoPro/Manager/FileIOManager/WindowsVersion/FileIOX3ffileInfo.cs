/*
 * Reads the metadata of X3F files into an ImageFileInfo and writes edited values back in place.
 * Reading runs in order: header, directory search for an embedded Exif block, an IFD parse if that
 * block exists, the SPP or PROP section, and finally a check of the rotation tag. The directory
 * search also sets byteOrderOffset to where the Exif TIFF header sits. Writing uses
 * fileInfo.byteOrderOffset to place mark bits relative to that header. The reader's byte order is
 * set back to the X3F order after any Exif parsing.
 */
using System;
using System.Linq;
using System.Text;
using Dortanex.PhotoPro.Common;
using System.IO;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOX3ffileInfo
    {
        public EmReturn readX3fInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn ret = EmReturn.OK;
            uint byteOrderOffset = 0;

            //ヘッダー作成
            FileIOHeader fileIOHeader = new FileIOHeader();
            ret = fileIOHeader.readHeader(fileRead, fileInfo, bSkip);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //バイトオーダー推測
            ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset);
            // NOT_EXIST only means there is no embedded Exif block; reading continues without an
            // IFD.
            if (ret != EmReturn.OK && ret != EmReturn.NOT_EXIST)
            {
                return ret;
            }


            //2.要素情報作成
            //2.1 Ifd作成
            if (ret != EmReturn.NOT_EXIST)
            {
                //X3F情報をExif情報として取得していた場合の処理です。
                FileIOIFD fileIOIFD = new FileIOIFD();
                ret = fileIOIFD.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }

            // Sets the X3F byte order again before the X3F sections are read, since the Exif block
            // can use a different order.
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //2.2 コードマトリクスの作成
            //X3Fは置き換え対象の要素が少ないないので、複数のクラスの生成は実施しない。
            if (262144 <= fileInfo.version || EmFileType.FOVi == fileInfo.FileType)
            {
                FileIOSPP fileIOSPP = new FileIOSPP();
                ret = fileIOSPP.readSpp(fileRead, fileInfo, bSkip);
            }
            else
            {
                FileIOPROP fileIOPROP = new FileIOPROP();
                ret = fileIOPROP.readProp(fileRead, fileInfo);
            }

            uint value = 0;
            // Any rotation other than 0, 90, 180 or 270 is stored back as 0; for example, 45
            // becomes 0.
            if (EmReturn.OK == fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, out value))
            {
                if (90 != value && 180 != value && 0 != value && 270 != value)
                {
                    value = 0;
                    fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, value);
                }
            }

            return ret;
        }

        //下記は保持されているオフセットより読み込みを開始するので、処理の共通化は実施しない。
        public EmReturn readX3fInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint offset, uint length, bool bSkip)
        {
            EmReturn ret = EmReturn.OK;
            uint byteOrderOffset = 0;

            //ヘッダー作成
            FileIOHeader fileIOHeader = new FileIOHeader();
            ret = fileIOHeader.readHeader(fileRead, fileInfo, offset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //バイトオーダー推測　X3F+Exifの場合はR側、QS6以前はSPP内のjpgヘッダー
            if (fileInfo.FileType == EmFileType.FOVi)
            {
                ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset, length);
            }
            else
            {
                ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset, offset - 4, length);
            }
            if (ret != EmReturn.OK && ret != EmReturn.NOT_EXIST)
            {
                return ret;
            }


            //2.要素情報作成
            //2.1 Ifd作成
            if (ret != EmReturn.NOT_EXIST)
            {
                //X3F情報をExif情報として取得していた場合の処理です。
                FileIOIFD fileIOIFD = new FileIOIFD();
                ret = fileIOIFD.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //目的のイメージだけのディレクトリを読み込む
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            // Reads the directory again from offset - 4 so the entries describe only this image.
            ret = fileIODirectory.readDirectorySection(fileRead, fileInfo.Directory, offset - 4, length);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //2.2 コードマトリクスの作成
            //X3Fは置き換え対象の要素が少ないないので、複数のクラスの生成は実施しない。
            FileIOSPP fileIOSPP = new FileIOSPP();
            fileIOSPP.readSpp(fileRead, fileInfo);



            uint value = 0;
            if (EmReturn.OK == fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, out value))
            {
                if (90 != value && 180 != value && 0 != value && 270 != value)
                {
                    value = 0;
                    fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, value);
                }
            }



            return ret;
        }

        /// <summary>
        /// Finds the first IMA2 or IMAG directory entry and checks whether its data, 28 bytes into
        /// the entry, starts with a JPEG SOI marker followed by an APP1 marker; OK means an Exif
        /// block is embedded. byteOrderOffset is set 12 bytes past that point, skipping SOI, APP1
        /// marker, APP1 length and the six-byte Exif identifier to reach the TIFF header. An entry
        /// at 1000 is checked at 1028 and gives 1040.
        /// </summary>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn ret = EmReturn.OK;

            //Directory情報を取得
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            ret = fileIODirectory.readDirectorySection(fileRead, fileInfo.Directory);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //メタIMAGEa2を検索する
            DirectorySectionEntry wDirectoryEntry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; ++i)
            {
                wDirectoryEntry = fileInfo.Directory.entry[i];
                if (wDirectoryEntry.Type == "IMA2" || wDirectoryEntry.Type == "IMAG")
                {
                    byteOrderOffset = wDirectoryEntry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }


            //プロファイルバイトオーダー判定
            byte[] tempRead = new byte[4];
            ret = fileRead.readBytes(wDirectoryEntry.Offset + 28, ref tempRead);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            if (tempRead[0] == 0xFF && tempRead[1] == 0xD8 && tempRead[2] == 0xFF && tempRead[3] == 0xE1)//SOIMarker
            {
                ret = EmReturn.OK;
            }
            else
            {
                ret = EmReturn.NOT_EXIST;
            }

            return ret;
        }

        /// <summary>
        /// Same search as above, with the directory read limited by length.
        /// </summary>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset, uint length)
        {
            EmReturn ret = EmReturn.OK;

            //Directory情報を取得
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            ret = fileIODirectory.readDirectorySection(fileRead, fileInfo.Directory, length);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //メタIMAGEa2を検索する
            DirectorySectionEntry wDirectoryEntry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; ++i)
            {
                wDirectoryEntry = fileInfo.Directory.entry[i];
                if (wDirectoryEntry.Type == "IMA2" || wDirectoryEntry.Type == "IMAG")
                {
                    byteOrderOffset = wDirectoryEntry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }


            //プロファイルバイトオーダー判定
            byte[] tempRead = new byte[4];
            ret = fileRead.readBytes(wDirectoryEntry.Offset + 28, ref tempRead);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            if (tempRead[0] == 0xFF && tempRead[1] == 0xD8 && tempRead[2] == 0xFF && tempRead[3] == 0xE1)//SOIMarker
            {
                ret = EmReturn.OK;
            }
            else
            {
                ret = EmReturn.NOT_EXIST;
            }

            return ret;
        }

        /// <summary>
        /// Same search, but entry offsets count from offset, which is added to both the checked
        /// position and byteOrderOffset; offset 5000 with an entry at 200 checks 5228 and sets
        /// 5240.
        /// </summary>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset, uint offset, uint length)
        {
            EmReturn ret = EmReturn.OK;

            //Directory情報を取得
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            ret = fileIODirectory.readDirectorySection(fileRead, fileInfo.Directory, offset, length);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            DirectorySectionEntry wDirectoryEntry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; ++i)
            {
                wDirectoryEntry = fileInfo.Directory.entry[i];
                if (wDirectoryEntry.Type == "IMA2" || wDirectoryEntry.Type == "IMAG")
                {
                    byteOrderOffset = offset + wDirectoryEntry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }

            //プロファイルバイトオーダー判定
            byte[] tempRead = new byte[4];
            ret = fileRead.readBytes(offset + wDirectoryEntry.Offset + 28, ref tempRead);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            if (tempRead[0] == 0xFF && tempRead[1] == 0xD8 && tempRead[2] == 0xFF && tempRead[3] == 0xE1)//SOIMarker
            {
                ret = EmReturn.OK;
            }
            else
            {
                ret = EmReturn.NOT_EXIST;
            }

            return ret;
        }

        //Fileを開いて保持したデータを再度書き込む
        public EmReturn writeX3fInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRWObj = new FileIOReadWrite();

            try
            {
                DortanexPhotoProUtility.Log("before openUpdate");
                ret = fileRWObj.openUpdate(fileInfo.FileName);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                fileRWObj.byteOrder = fileInfo.x3fByteOrder;

                //Header
                FileIOHeader fileIOHeader = new FileIOHeader();
                ret = fileIOHeader.update(fileRWObj, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                //## #412：CMD1(IsCovertActive)を変更した時、cHeaderExtendedが壊れる現象を調査する。
                if (tagInfo.Count == 1)
                {
                    if (tagInfo.list.Keys.Contains(0x01000001) || //IsCovertActive
                        tagInfo.list.Keys.Contains(0x01000002))  //CoveredJpgMode
                    {
                        return ret;
                    }
                }

                //cHeaderExtended
                FileIOcHeaderExtended fileIOcHeaderExtended = new FileIOcHeaderExtended();
                ret = fileIOcHeaderExtended.update(fileRWObj, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                //TAG_MARKBITS
                if (tagInfo.list.ContainsKey(0x0008002F))
                {
                    IfdEntry entry = tagInfo.list[0x0008002F];

                    uint markBits = (uint)entry.Value[0];
                    // fileInfo is updated first so the lookup returns the stored entry with its
                    // valueOffset.
                    fileInfo.setTagValue(EmTagID.TAG_MARKBITS, markBits);
                    entry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                    byte[] bytes = new byte[4];
                    bytes = BitConverter.GetBytes(markBits);
                    // The value takes the Exif block's byte order, which may differ from the X3F order.
                    byte[] exifOrder = new byte[2];
                    // The first two bytes of the TIFF header give its byte order; 0x49 0x49 ("II")
                    // means little-endian.
                    ret = fileRWObj.readBytes(fileInfo.byteOrderOffset, ref exifOrder);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    // BitConverter yields host-order bytes, so they are reversed when the Exif
                    // order differs; a little-endian host writing into an "MM" block reverses all
                    // four bytes.
                    if (((exifOrder[0] == 0x49) && (exifOrder[1] == 0x49)) != BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytes);
                    }
                    // valueOffset counts from the TIFF header, so the header position is added to
                    // get the file position.
                    ret = fileRWObj.writeBytes(fileInfo.byteOrderOffset + (uint)entry.valueOffset, bytes);
                }

                return ret;
            }
            catch (Exception)
            {
                // The exception is not logged; the caller sees only NG.
                return EmReturn.NG;
            }
            finally
            {
                fileRWObj.close();
                DortanexPhotoProUtility.Log("after close");
            }
        }
    }
}
