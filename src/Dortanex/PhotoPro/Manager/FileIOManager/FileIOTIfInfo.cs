/*
 * Reads TIFF tag information into an ImageFileInfo, and writes selected tag values back in place
 * in the existing file. Reading is handed to FileIOIFD, starting at directory offset 0. Writing
 * first updates the in-memory tag through setTagValue. It then looks the entry up again with
 * fineIfdEntry to learn where its value sits in the file, and overwrites only those bytes in the
 * byte order taken from fileInfo.exifByteOrder.
 */
using System;
using System.Text;
using SkiaSharp;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOTIfInfo
    {
        /// <summary>
        /// ファイルINFOの読み込み
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public EmReturn readTifInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            UInt32 directoryOffset = 0;
            FileIOIFD fileIfd = new FileIOIFD();
            return fileIfd.readIfd(fileRead, fileInfo, directoryOffset, false, false);
        }

        /// <summary>
        /// ファイルINFOの書き込み
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="tagInfo"></param>
        /// <returns></returns>
        public EmReturn writeTifInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;
            uint exifStart = fileInfo.byteOrderOffset;

            FileIOReadWrite file = new FileIOReadWrite();
            DortanexPhotoProUtility.Log("before openUpdate", false);
            // The file is opened for update so only value bytes are overwritten; every later exit
            // path closes this handle.
            ret = file.openUpdate(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            file.byteOrder = fileInfo.exifByteOrder;

            // チェック：Orientation
            if (tagInfo.list.ContainsKey((UInt32)EmTagID.TAG_ORIENTATION))
            {
                IfdEntry entry = tagInfo.list[(UInt32)EmTagID.TAG_ORIENTATION];
                // Only the first value of the incoming entry is used, narrowed to 16 bits.
                ushort temp = (ushort)entry.Value[0];
                ret = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, temp);
                if (ret != EmReturn.OK)
                {
                    file.close();
                    return ret;
                }

                entry = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                byte[] byte_value = new byte[4];
                // GetBytes on a ushort yields 2 bytes, so the 4-byte array above is replaced, not
                // filled, and only 2 bytes are written.
                byte_value = BitConverter.GetBytes(temp);
                file.swap(byte_value);
                ret = file.writeBytes(entry.valueOffset, byte_value);
                if (ret != EmReturn.OK)
                {
                    file.close();
                    return ret;
                }
            }

            if (tagInfo.list.ContainsKey((UInt32)EmTagID.TAG_MARKBITS))
            {
                IfdEntry entry = tagInfo.list[(UInt32)EmTagID.TAG_MARKBITS];
                // MarkBits is kept as a full 32-bit value, so four bytes are written at the
                // entry's value offset.
                uint temp = (uint)entry.Value[0];
                ret = fileInfo.setTagValue(EmTagID.TAG_MARKBITS, temp);
                if (ret != EmReturn.OK)
                {
                    file.close();
                    return ret;
                }

                entry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);
                byte[] byte_value = new byte[4];
                byte_value = BitConverter.GetBytes(temp);
                file.swap(byte_value);
                ret = file.writeBytes(entry.valueOffset, byte_value);
                if (ret != EmReturn.OK)
                {
                    file.close();
                    return ret;
                }
            }

            file.close();
            DortanexPhotoProUtility.Log("after close", false);

            // OK when neither tag is present; otherwise the result of the last write.
            return ret;
        }
    }
}
