/*
 * Reads the IFD tags of a TIFF file into an ImageFileInfo, and writes edited orientation and
 * mark-bit values back into the file in place. Writing first stores each new value in fileInfo,
 * then looks up that tag's entry there and overwrites the bytes at the entry's valueOffset, so
 * fileInfo must already hold the tags read from this same file.
 */
using System;
using System.Text;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOTIfInfo
    {
        public EmReturn readTifInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn ret = EmReturn.OK;
            // Zero because a TIFF file begins with its own byte-order header, so IFD offsets count
            // from the start of the file.
            uint byteOrderOffset = 0;

            //ヘッダー作成
            FileIOIFD fileIOIFD = new FileIOIFD();
            ret = fileIOIFD.readIfd(fileRead, fileInfo, byteOrderOffset, false, false);

            return ret;
        }

        public EmReturn writeTifInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;
            uint byteOrderOffset = fileInfo.byteOrderOffset;

            FileIOReadWrite fileRWObj = new FileIOReadWrite();
            DortanexPhotoProUtility.Log("before openUpdate");
            ret = fileRWObj.openUpdate(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // The swap calls below use this order to convert host-order bytes into the file's byte
            // order.
            fileRWObj.byteOrder = fileInfo.exifByteOrder;


            //Orientation
            if (tagInfo.list.ContainsKey(0x0112))
            {
                IfdEntry entry = tagInfo.list[0x0112];
                // Tag 0x0112 is the TIFF Orientation tag; only the first value of the incoming
                // entry is used.
                ushort orientation = (ushort)entry.Value[0];

                ret = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, orientation);
                if (ret != EmReturn.OK)
                {
                    fileRWObj.close();
                    return ret;
                }

                entry = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                byte[] bytes = new byte[4];
                ushort value = orientation;

                // GetBytes on a ushort yields two bytes, so only two bytes are written at the
                // entry's value position.
                bytes = BitConverter.GetBytes(value);
                fileRWObj.swap(bytes);
                ret = fileRWObj.writeBytes(entry.valueOffset, bytes);
                if (ret != EmReturn.OK)
                {
                    fileRWObj.close();
                    return ret;
                }
            }

            //TAG_MARKBITS
            if (tagInfo.list.ContainsKey(0x0008002F))
            {
                IfdEntry entry = tagInfo.list[0x0008002F];

                uint markBits = (uint)entry.Value[0];
                ret = fileInfo.setTagValue(EmTagID.TAG_MARKBITS, markBits);
                if (ret != EmReturn.OK)
                {
                    fileRWObj.close();
                    return ret;
                }
                entry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                byte[] bytes = new byte[4];
                // Four bytes for the uint mark bits, written at the value offset of the entry just
                // looked up in fileInfo.
                bytes = BitConverter.GetBytes(markBits);
                fileRWObj.swap(bytes);
                ret = fileRWObj.writeBytes(entry.valueOffset, bytes);
                if (ret != EmReturn.OK)
                {
                    fileRWObj.close();
                    return ret;
                }
            }

            // Every early return above also closes the file before returning.
            fileRWObj.close();
            DortanexPhotoProUtility.Log("after close");
            return ret;
        }
    }
}
