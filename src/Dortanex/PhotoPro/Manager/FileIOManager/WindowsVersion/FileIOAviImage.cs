/*
 * Pulls the first video frame out of an AVI file and decodes it with System.Drawing. Each public
 * method first skips the 12-byte RIFF header. findMoviListOffset then walks the top-level chunks
 * to the "movi" list and returns the offset and length of its first "00dc" chunk, and those bytes
 * are decoded from a MemoryStream. readAviImage opens and closes its own reader. readAviThumbnail
 * and getPhotoInfoDialogAviSize use a reader the caller already opened and leave it open; they
 * return either a copy scaled through FileIOUtility with a 160 bound or only the frame's width and
 * height.
 */
using System.Drawing;
using System.IO;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOAviImage
    {
        public FileIOAviImage()
        {
        }

        ~FileIOAviImage()
        {
        }

        /// <summary>
        /// Returns the frame as a full-size Bitmap. On any reader failure it closes the reader and
        /// returns that failure code, leaving image unchanged.
        /// </summary>
        public EmReturn readAviImage(ImageFileInfo fileInfo, ref Image image)
        {
            EmReturn ret = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();

            ret = fileOpen(fileInfo, fileRead);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // "LIST"-"movi"を捜してスキップする
            uint movi_offset = 0;
            uint movi_length = 0;

            ret = findMoviListOffset(fileRead, ref movi_offset,
                ref movi_length);
            if (ret != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            byte[] buffer = new byte[movi_length];

            ret = fileRead.readBytes(movi_offset, ref buffer);
            if (ret != EmReturn.OK)
            {
                fileRead.close();
                return ret;
            }

            MemoryStream byteImage = new MemoryStream(buffer);

            Image tmp_image = Image.FromStream(byteImage);
            // Copying into a new Bitmap lets the MemoryStream be closed, since an image made by
            // Image.FromStream needs its stream open for as long as it is used.
            image = new Bitmap(tmp_image);
            tmp_image.Dispose();

            byteImage.Close();

            fileRead.close();

            return ret;
        }

        /// <summary>
        /// Opens the file and leaves the reader at byte 12, just past the "RIFF" id, the 4-byte
        /// size and the "AVI " form type, which is where findMoviListOffset expects to start.
        /// </summary>
        private EmReturn fileOpen(ImageFileInfo fileInfo, FileIOReadWrite fileRead)
        {
            EmReturn ret = EmReturn.OK;

            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // skip "RIFF" + size + "AVI "
            ret = fileRead.seek(12);

            return ret;
        }


        /// <summary>
        /// Expects fileRead to be open already; it seeks to byte 12 itself and does not close the
        /// reader on any path.
        /// </summary>
        public EmReturn readAviThumbnail(FileIOReadWrite fileRead,
            ref Image image)
        {
            EmReturn ret = EmReturn.OK;

            // skip "RIFF" + size + "AVI "
            ret = fileRead.seek(12);

            // "LIST"-"movi"を捜してスキップする
            uint movi_offset = 0;
            uint movi_length = 0;

            ret = findMoviListOffset(fileRead, ref movi_offset,
                ref movi_length);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            byte[] buffer = new byte[movi_length];

            ret = fileRead.readBytes(movi_offset, ref buffer);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The frame is rejected only when byte 0 is not 0xFF and byte 1 is also not 0xD8, the
            // JPEG start-of-image pair. Both bytes are indexed directly, so movi_length must be at
            // least 2.
            if ((buffer[0] != 0xff) && (buffer[1] != 0xd8))
            {
                return EmReturn.NOT_IMAGE;
            }

            MemoryStream byteImage = new MemoryStream(buffer);

            Image tmp_image = Image.FromStream(byteImage);

            // resize
            int param_width = 0;
            int param_height = 0;

            // FileIOUtility computes the output width and height from the 160 limit and the
            // decoded size, and the Bitmap constructor then scales the frame to exactly that size.
            FileIOUtility.calculationThumbnailImageRatio(
                160,
                tmp_image.Width, tmp_image.Height,
                out param_width, out param_height,
                false
            );

            image = new Bitmap(tmp_image, param_width, param_height);

            tmp_image.Dispose();
            byteImage.Close();

            return ret;
        }

        /// <summary>
        /// Walks chunks from the reader's current position. It returns in offset the file position
        /// of the data of the first "00dc" chunk inside the "movi" list, and in length that chunk's
        /// declared size. LIST chunks of other types are skipped. Up to two non-LIST chunks are
        /// skipped, and a third gives NOT_IMAGE.
        /// </summary>
        private EmReturn findMoviListOffset(FileIOReadWrite fileRead,
            ref uint offset, ref uint length)
        {
            EmReturn ret = EmReturn.OK;
            byte[] bytes = new byte[4];
            byte[] listType = new byte[4];
            uint listLength = 0;
            uint nextPosition = 0;
            int count = 0;

            // RIFF sizes are little-endian; this setting stays on the caller's reader after the
            // method returns.
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            while (true)
            {
                ret = fileRead.readBytes(ref bytes);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                if ((bytes[0] != 'L') || (bytes[1] != 'I') || (bytes[2] != 'S') ||
                    (bytes[3] != 'T'))
                {
                    ret = fileRead.readValue(ref listLength);

                    nextPosition = (uint)fileRead.getPresentPosition();

                    ret = fileRead.seek(listLength + nextPosition);

                    // count is never reset: the first non-LIST chunk makes it 1 and the second
                    // makes it 2. The third returns NOT_IMAGE after its skip, even if LIST chunks
                    // came between them.
                    if (count < 2)
                    {
                        count++;
                        continue;
                    }
                    else
                    {
                        return EmReturn.NOT_IMAGE;
                    }
                }

                ret = fileRead.readValue(ref listLength);

                ret = fileRead.readBytes(ref listType);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                if ((listType[0] == 'm') && (listType[1] == 'o') && (listType[2] ==
                                                                     'v') &&
                    (listType[3] == 'i'))
                {
                    break;
                }

                nextPosition = (uint)fileRead.getPresentPosition();

                // skip "LIST"+size+"movi"
                ret = fileRead.seek(listLength - 4 + nextPosition);
            }

            byte[] head = new byte[4];
            uint jpgLength = 0;

            ret = fileRead.readBytes(ref head);

            // The first chunk inside "movi" must be "00dc", the AVI id for compressed video of
            // stream 0; anything else gives NOT_IMAGE.
            if ((head[0] != '0') || (head[1] != '0') || (head[2] != 'd') ||
                (head[3] != 'c'))
            {
                return EmReturn.NOT_IMAGE;
            }

            ret = fileRead.readValue(ref jpgLength);

            // After the id and size are read the reader sits on the frame data, so this position
            // is where the callers read from.
            offset = (uint)fileRead.getPresentPosition();
            length = jpgLength;

            return ret;
        }

        /// <summary>
        /// Decodes the first frame only to report its pixel size; like readAviThumbnail it works on
        /// a reader the caller opened and keeps.
        /// </summary>
        public EmReturn getPhotoInfoDialogAviSize(FileIOReadWrite fileRead, ref uint uiWidth, ref uint uiHeight)
        {
            EmReturn ret = EmReturn.OK;

            // skip "RIFF" + size + "AVI "
            fileRead.seek(12);

            // "LIST"-"movi"を捜してスキップする
            uint movi_offset = 0;
            uint movi_length = 0;

            ret = findMoviListOffset(fileRead, ref movi_offset,
                ref movi_length);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            byte[] buffer = new byte[movi_length];

            ret = fileRead.readBytes(movi_offset, ref buffer);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            MemoryStream byteImage = new MemoryStream(buffer);

            Image tmp_image = Image.FromStream(byteImage);
        
            uiWidth = (uint)tmp_image.Width;
            uiHeight = (uint)tmp_image.Height;

            tmp_image.Dispose();
            byteImage.Close();

            return ret;
        }
    }
}
