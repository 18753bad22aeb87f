/*
 * Reads the metadata area of an X3F file into an ImageFileInfo, and writes a few updated values
 * back. A read goes through these steps in order. It reads the header, then reads the directory
 * section into fileInfo.Directory and finds the first IMA2 or IMAG entry. It checks whether that
 * entry's data begins with a JPEG APP1 marker, and if so reads the TIFF IFD there. It then
 * switches the reader to the X3F byte order, reads the SPP or PROP section, and clears any invalid
 * rotation. Writing opens the file for update, then updates the header, the extended header and,
 * when present, the MARKBITS value inside the Exif IFD.
 */
using System;
using System.Linq;
using System.Text;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// FileIOクラス(x3fファイル用)
    /// </summary>
    public class FileIOX3ffileInfo
    {
        #region public_method
        /// <summary>
        /// x3fファイルからファイル情報領域を読み込む
        /// </summary>
        /// <param name="fileRead">入力用のFileIOオブジェクト</param>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="bSkip">IFDエントリの読出指定</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>失敗</b>：それ以外の入出力エラーコード</returns>
        public EmReturn readX3fInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn ret = EmReturn.OK;

            FileIOHeader header = new FileIOHeader();

            // The header is read first; any error stops the read before the directory section is
            // touched.
            ret = header.readHeader(fileRead, fileInfo, bSkip);
            if (ret != EmReturn.OK)
                return ret;

            uint byteOrderOffset = 0;
            // NOT_EXIST means the image entry does not start with a JPEG APP1 marker; it is not an
            // error, and only the IFD read is skipped.
            ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset);
            if ((ret != EmReturn.OK) && (ret != EmReturn.NOT_EXIST))
                return ret;
            if (ret != EmReturn.NOT_EXIST)
            {
                FileIOIFD iFD = new FileIOIFD();
                // byteOrderOffset points at the TIFF byte-order mark inside the embedded JPEG,
                // which the IFD reader uses as its base.
                ret = iFD.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip, false);
                if (ret != EmReturn.OK)
                    return ret;
            }

            //エンディアン設定を TIFF→X3Fに変更
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //SPP
            if ((0x00040000 <= fileInfo.version) || (fileInfo.FileType == EmFileType.FOVi))
            { 
                // Version 0x00040000 or higher, or a FOVi file, reads SPP; for example, version
                // 0x00030000 on a non-FOVi file reads PROP. This result becomes the method's
                // return value.
                FileIOSPP spp = new FileIOSPP();
                ret = spp.readSpp(fileRead, fileInfo, bSkip);
            }
            //PROP
            else
            {
                FileIOPROP prop = new FileIOPROP();
                ret = prop.readProp(fileRead, fileInfo);
            }

            //Rotationが不正な値の場合は0にする
            uint rot = 0;
            // Only 0, 90, 180 and 270 are kept; for example, 45 is stored back as 0. If the tag
            // cannot be read, nothing is written.
            if ((fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref rot) == EmReturn.OK) && (rot != 90)
                && (rot != 180) && (rot != 0)
                && (rot != 270))
            {
                rot = 0;
                fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, rot);
            }

            // The rotation cleanup runs even when SPP or PROP reading failed, so fileInfo may
            // still be changed on a failed return.
            return ret;
        }

        /// <summary>
        /// x3fファイルからファイル情報領域を読み込む
        /// </summary>
        /// <param name="fileRead">入力用のFileIOオブジェクト</param>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="offset">ファイル先頭からのオフセットを指定する。</param>
        /// <param name="length">先頭からのオフセットのサイズを指定する。</param>
        /// <param name="bSkip">IFDエントリの読出指定</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>失敗</b>：それ以外の入出力エラーコード</returns>
        public EmReturn readX3fInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, UInt32 offset, UInt32 length, bool bSkip)
        {
            EmReturn ret = EmReturn.OK;

            FileIOHeader header = new FileIOHeader();

            // This overload reads an X3F stream that starts at offset inside a larger file, so the
            // header is read at that offset.
            ret = header.readHeader(fileRead, fileInfo, offset);
            if (ret != EmReturn.OK)
                return ret;

            uint byteOrderOffset = 0;
            // FOVi searches with length only, so entry offsets are used as stored. Other types
            // pass offset - 4 as the base; for example, offset 1000 gives base 996, which is added
            // to each entry offset.
            if (fileInfo.FileType == EmFileType.FOVi)
                ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset, length);
            else
                ret = serachByteOrderPositonX3F(fileRead, fileInfo, ref byteOrderOffset, offset - 4, length);

            if ((ret != EmReturn.OK) && (ret != EmReturn.NOT_EXIST))
                return ret;
            if (ret != EmReturn.NOT_EXIST)
            {
                FileIOIFD iFD = new FileIOIFD();
                ret = iFD.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip, false);
                if (ret != EmReturn.OK)
                    return ret;
            }

            //エンディアン設定を TIFF→X3Fに変更
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //DirectorySection
            //予めImageFileInfoのDirectorySectionにデータを格納しておくことで、長さ情報を取得する。
            //この情報から、この後の読込操作でDirectorySectionを読み込まないようにしておく。
            FileIODirectorySection directorySection = new FileIODirectorySection();
            // This refills fileInfo.Directory with base offset - 4 for every file type, including
            // FOVi, which was searched without a base.
            ret = directorySection.readDirectorySection(fileRead, fileInfo.Directory, offset - 4, length);
            if (ret != EmReturn.OK)
                return ret;

            //エンディアン設定を TIFF→X3Fに変更
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //SPP(事前に読み込んでおいたDirectorySectionを使用して、Sppの本来とは異なるサイズ分だけ読み込む。)
            FileIOSPP spp = new FileIOSPP();
            // bSkip is ignored here and false is always passed.
            spp.readSpp(fileRead, fileInfo, false);

            //Rotationが不正な値の場合は0にする
            uint rot = 0;
            if ((fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref rot) == EmReturn.OK) && (rot != 90)
                && (rot != 180) && (rot != 0)
                && (rot != 270))
            {
                rot = 0;
                fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, rot);
            }
            // ret is the directory-section result, which is OK by this point, whatever the SPP
            // read returned.
            return ret;
        }

        /// <summary>
        /// x3fファイルにファイル情報領域を書き込む
        /// </summary>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="tagInfo">IFDクラス(更新した情報を含んでいる)</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>失敗</b>：それ以外の入出力エラーコード</returns>
        public EmReturn writeX3fInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileWrite = new FileIOReadWrite();
            try
            {
                DortanexPhotoProUtility.Log("before openUpdate", false);
                // The file named in fileInfo is opened for in-place update; the finally block
                // closes it on every return path, including early ones.
                ret = fileWrite.openUpdate(fileInfo.FileName);
                if (ret != EmReturn.OK)
                    return ret;

                // The header sections are written in X3F byte order. The Exif value below finds
                // its own order from the file.
                fileWrite.byteOrder = fileInfo.x3fByteOrder;

                //Header
                FileIOHeader header = new FileIOHeader();
                ret = header.update(fileWrite, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                    return ret;

                //cHeaderExtendedのみ変更した場合は何もしない。
                if (tagInfo.Count == 1)
                {
                    // For example, a tagInfo holding only 0x01000002 returns right after the
                    // header update, skipping the extended header and MARKBITS. Two or more tags
                    // always continue.
                    if ((tagInfo.list.Keys.Contains(0x01000001u))
                        || (tagInfo.list.Keys.Contains(0x01000002u)))
                    {
                        return ret;
                    }
                }

                //cHeaderExtended
                FileIOcHeaderExtended header2 = new FileIOcHeaderExtended();
                // An error from the extended-header update stops the write before MARKBITS is
                // touched.
                ret = header2.update(fileWrite, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                    return ret;

                //MARKBITS
                if (tagInfo.list.ContainsKey(0x0008002Fu))
                {
                    // Only the first element of the entry's Value is used, cast to uint.
                    IfdEntry entry = tagInfo.list[0x0008002Fu];

                    uint workMarkBits = (uint)entry.Value[0];

                    //fileInfoの情報更新
                    fileInfo.setTagValue(EmTagID.TAG_MARKBITS, workMarkBits);

                    //fileInfoの情報を取得
                    IfdEntry fileInfoEntry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                    // GetBytes gives 4 bytes in the machine's byte order, which may differ from
                    // the Exif block's order.
                    byte[] b = BitConverter.GetBytes(workMarkBits);
                    // The value is reordered to the Exif block's byte order before it is written over
                    // the entry's value in the Exif IFD, at byteOrderOffset plus the entry's
                    // valueOffset.
                    byte[] exifOrder = new byte[2];
                    // Reads the two-byte TIFF byte-order mark; "II" (0x49 0x49) means
                    // little-endian, and any other pair is treated as big-endian.
                    ret = fileWrite.readBytes(fileInfo.byteOrderOffset, ref exifOrder);
                    if (ret != EmReturn.OK)
                        return ret;
                    bool exifLittle = (exifOrder[0] == 0x49) && (exifOrder[1] == 0x49);
                    // For example, on a little-endian machine with an "MM" block, 5 is written as
                    // 00 00 00 05 instead of 05 00 00 00.
                    if (exifLittle != BitConverter.IsLittleEndian)
                        Array.Reverse(b);
                    // Exactly 4 bytes are overwritten in place, so no other offset or the file
                    // size changes.
                    ret = fileWrite.writeBytes(fileInfo.byteOrderOffset + fileInfoEntry.valueOffset, b);
                }

                return ret;
            }
            catch (Exception e)
            {

                // Any exception during the update is reported as NG; the finally block still
                // closes the file.
                return EmReturn.NG;
            }
            finally
            {
                // Closing here covers the early returns inside try as well as the normal path.
                fileWrite.close();
                DortanexPhotoProUtility.Log("after close", false);
            }

        }
        #endregion

        #region private_method
        /// <summary>
        /// DirectorySectionから画像データを探し、バイトオーダーの位置を取得する
        /// </summary>
        /// <param name="fileRead">入力用のFileIOオブジェクト</param>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="byteOrderOffset">バイトオーダーの位置</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>Exifなし</b>：EmReturn.NOT_EXIST <b>失敗</b>：それ以外の入出力エラーコード</returns>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn ret = EmReturn.OK;

            FileIODirectorySection directorySection = new FileIODirectorySection();
            // Fills fileInfo.Directory from the reader's current layout with no base offset; the
            // loop below reads the entries from it.
            ret = directorySection.readDirectorySection(fileRead, fileInfo.Directory);
            if (ret != EmReturn.OK)
                return ret;

            DirectorySectionEntry entry = null;
            // The first IMA2 or IMAG entry found is used, and later matches are ignored.
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if ((entry.Type == "IMA2") || (entry.Type == "IMAG"))
                {
                    // Image data is read 28 bytes after the entry offset. Then 12 bytes are
                    // skipped: 2 for the SOI, 2 for the APP1 marker, 2 for the length and 6 for
                    // the Exif identifier. For example, entry.Offset 0x1000 gives 0x1028.
                    byteOrderOffset = entry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }

            //JPEG(Exif)のマーカーを確認
            byte[] marker = new byte[4];
            // The marker is read at the same position, 28 bytes past the entry offset, where the
            // JPEG stream should start.
            ret = fileRead.readBytes(entry.Offset + 28, ref marker);
            if (ret != EmReturn.OK)
                return ret;

            // FF D8 is the JPEG start-of-image and FF E1 the APP1 marker that carries Exif.
            // Anything else returns NOT_EXIST.
            if ((marker[0] == 0xFF) && (marker[1] == 0xD8) && (marker[2] == 0xFF) && (marker[3] == 0xE1))
                ret = EmReturn.OK;
            else
                ret = EmReturn.NOT_EXIST;

            return ret;
        }

        /// <summary>
        /// DirectorySectionから画像データを探し、バイトオーダーの位置を取得する
        /// </summary>
        /// <param name="fileRead">入力用のFileIOオブジェクト</param>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="byteOrderOffset">バイトオーダーの位置</param>
        /// <param name="length">サイズを指定する。</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>Exifなし</b>：EmReturn.NOT_EXIST <b>失敗</b>：それ以外の入出力エラーコード</returns>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset, UInt32 length)
        {
            EmReturn ret = EmReturn.OK;

            FileIODirectorySection directorySection = new FileIODirectorySection();
            // The same as the first search, except that length is passed to the directory reader;
            // entry offsets are still used without a base.
            ret = directorySection.readDirectorySection(fileRead, fileInfo.Directory, length);
            if (ret != EmReturn.OK)
                return ret;

            DirectorySectionEntry entry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if ((entry.Type == "IMA2") || (entry.Type == "IMAG"))
                {
                    byteOrderOffset = entry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }

            //JPEG(Exif)のマーカーを確認
            byte[] marker = new byte[4];
            ret = fileRead.readBytes(entry.Offset + 28, ref marker);
            if (ret != EmReturn.OK)
                return ret;

            if ((marker[0] == 0xFF) && (marker[1] == 0xD8) && (marker[2] == 0xFF) && (marker[3] == 0xE1))
                ret = EmReturn.OK;
            else
                ret = EmReturn.NOT_EXIST;

            return ret;
        }

        /// <summary>
        /// DirectorySectionから画像データを探し、バイトオーダーの位置を取得する
        /// </summary>
        /// <param name="fileRead">入力用のFileIOオブジェクト</param>
        /// <param name="fileInfo">ImageFileInfoクラス</param>
        /// <param name="byteOrderOffset">バイトオーダーの位置</param>
        /// <param name="offset">ファイル先頭からのオフセットを指定する。</param>
        /// <param name="length">サイズを指定する。</param>
        /// <returns>EmReturn型 <b>成功</b>：EmReturn.OK <b>Exifなし</b>：EmReturn.NOT_EXIST <b>失敗</b>：それ以外の入出力エラーコード</returns>
        private EmReturn serachByteOrderPositonX3F(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset, UInt32 offset, UInt32 length)
        {
            EmReturn ret = EmReturn.OK;

            FileIODirectorySection directorySection = new FileIODirectorySection();
            // The directory is read relative to offset, so every position below adds offset to the
            // entry offset.
            ret = directorySection.readDirectorySection(fileRead, fileInfo.Directory, offset, length);
            if (ret != EmReturn.OK)
                return ret;

            DirectorySectionEntry entry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if ((entry.Type == "IMA2") || (entry.Type == "IMAG"))
                {
                    // For example, offset 996 with entry.Offset 256 places image data at 1280 and
                    // the byte-order mark at 1292.
                    byteOrderOffset = offset + entry.Offset + 28;
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    break;
                }
            }

            //JPEG(Exif)のマーカーを確認
            byte[] marker = new byte[4];
            // The marker is read at the same shifted position, offset + entry.Offset + 28, where
            // the JPEG stream should begin.
            ret = fileRead.readBytes(offset + entry.Offset + 28, ref marker);
            if (ret != EmReturn.OK)
                return ret;

            // The result is OK only for the exact SOI plus APP1 sequence, which tells the caller
            // to read the IFD.
            if ((marker[0] == 0xFF) && (marker[1] == 0xD8) && (marker[2] == 0xFF) && (marker[3] == 0xE1))
                ret = EmReturn.OK;
            else
                ret = EmReturn.NOT_EXIST;

            return ret;
        }
        #endregion
    }
}
