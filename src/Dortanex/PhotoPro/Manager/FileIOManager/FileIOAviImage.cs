/*
 * Pulls the first video frame out of an AVI file and decodes it with SkiaSharp, either as a full
 * image, as a resized thumbnail, or only to learn its width and height. Each public method puts
 * the reader at position 12, just past the RIFF header, and then calls findMoviListOffset. That
 * method walks the little-endian chunks to the movi LIST and returns where the payload of its
 * first 00dc chunk starts and how long it is. That many bytes are read from that offset and handed
 * to SkiaSharp. readAviImage opens and closes its own reader; the other two use a reader the
 * caller opened and leave it open.
 */
using System;
using System.IO;
using SkiaSharp;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOAviImage
    {
        /// <summary>
        /// AVI画像を読み込む
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readAviImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Returns the first non-OK status from opening, the chunk walk or the read; otherwise
            // image receives SkiaSharp's decode of the first frame.
            EmReturn emRetValue = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            emRetValue = this.fileOpen(fileInfo, fileRead);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }
            
            UInt32 offset = 0;
            UInt32 length = 0;

            emRetValue = this.findMoviListOffset(fileRead, ref offset, ref length);
            if (emRetValue != EmReturn.OK)
            {
                // From here on the file is open, so each failure closes the reader before
                // returning.
                fileRead.close();
                return emRetValue;
            }

            Byte[] tempBuffer = new Byte[length];
            emRetValue = fileRead.readBytes(offset, ref tempBuffer);
            if (emRetValue != EmReturn.OK)
            {
                fileRead.close();
                return emRetValue;
            }

            Stream stream = new MemoryStream(tempBuffer);

            image = SKImage.FromEncodedData(stream);
            stream.Close();

            fileRead.close();

            return emRetValue;
        }

        /// <summary>
        /// オープンとシークを行う
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private EmReturn fileOpen(ImageFileInfo fileInfo, FileIOReadWrite fileRead)
        {
            // The seek runs only after a successful open, so the chunk walk starts on the first
            // chunk after the RIFF header.
            EmReturn emRetValue = EmReturn.OK;
            emRetValue = fileRead.openRead(fileInfo.FileName);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }

            emRetValue = fileRead.seek(12L);
            return emRetValue;
        }

        /// <summary>
        /// AVIファイルからサムネール用写真データを取得する
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readAviThumbnail(FileIOReadWrite fileRead, ref SKImage image)
        {
            // Works on the caller's open reader and never closes it; the decoded frame is scaled
            // to the size FileIOUtility computes and stored as Bgra8888.
            EmReturn emRetValue = EmReturn.OK;

            // Rewinds to position 12 wherever the caller left the reader, so the walk always
            // starts at the first top-level chunk.
            emRetValue = fileRead.seek(12L);

            UInt32 offset = 0;
            UInt32 length = 0;

            emRetValue = this.findMoviListOffset(fileRead, ref offset, ref length);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }

            Byte[] tempBuffer = new Byte[length];
            emRetValue = fileRead.readBytes(offset, ref tempBuffer);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }
            if (tempBuffer[0] != 0xFF &&
                tempBuffer[1] != 0xd8)
            {
                return EmReturn.NOT_IMAGE;
            }

            SKImage orgImage = SKImage.FromEncodedData(new MemoryStream(tempBuffer));
            int uiThumbnailWidth = 0;
            int uiThumbnailHeight = 0;
            FileIOUtility.calculationThumbnailImageRatio(160d, orgImage.Width, orgImage.Height, ref uiThumbnailWidth, ref uiThumbnailHeight, false);
            SKBitmap bitmap = SKBitmap.FromImage(orgImage);
            
            SKImageInfo skii = new SKImageInfo(uiThumbnailWidth, uiThumbnailHeight, SKColorType.Bgra8888);
            image = SKImage.FromBitmap(bitmap.Resize(skii, SKFilterQuality.Medium));
            return emRetValue;
        }

        /// <summary>
        /// オフセットの移動とデータ長を取得
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private EmReturn findMoviListOffset(FileIOReadWrite fileRead, ref UInt32 offset, ref UInt32 length)
        {
            // Each chunk starts with a 4-byte id and a 4-byte size. On success offset is the file
            // position of the payload of the first 00dc chunk inside movi, and length is that
            // chunk's declared size.
            Byte[] sBuf = new Byte[4];
            Byte[] tBuf = new Byte[4];

            UInt32 unitSize = 0;
            UInt32 presentPos = 0;
            // Counts skipped chunks that are not LIST: two are skipped and a third returns
            // NOT_IMAGE. LIST chunks of other types are skipped without being counted.
            int cnt = 0;

            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            while (true)
            {
                EmReturn emRead = fileRead.readBytes(ref sBuf); // LISTを読む
                if (emRead != EmReturn.OK)
                {
                    return emRead;
                }

                if (sBuf[0] != 'L' || sBuf[1] != 'I' || sBuf[2] != 'S' || sBuf[3] != 'T')
                {
                    // 次のLISTへ移動

                    fileRead.readValue(ref unitSize);
                    // The position is now just past the size field, so seeking size bytes further
                    // lands on the next chunk id.
                    presentPos = (UInt32)fileRead.getPresentPosition();
                    fileRead.seek(unitSize + presentPos);
                    if (cnt < 2)
                    {
                        ++cnt;
                        continue;
                    }
                    return EmReturn.NOT_IMAGE;
                }
                fileRead.readValue(ref unitSize);
                emRead = fileRead.readBytes(ref tBuf); // movi を読む
                if (emRead != EmReturn.OK)
                {
                    return emRead;
                }
                if (tBuf[0] == 'm' && tBuf[1] == 'o' && tBuf[2] == 'v' && tBuf[3] == 'i')
                {
                    // チェック完了
                    break;
                }

                // サイズを移動

                presentPos = (UInt32)fileRead.getPresentPosition();
                // The size includes the 4-byte list type already read. Example: a non-movi LIST of
                // size 100 leaves 96 bytes to skip from presentPos.
                fileRead.seek(unitSize - 4 + presentPos);
            }
            Byte[] cBuf = new Byte[4];
            UInt32 _length = 0;

            fileRead.readBytes(ref cBuf);
            // Only a movi LIST whose first chunk has id 00dc is accepted; any other first id gives
            // NOT_IMAGE.
            if (cBuf[0] != '0' || cBuf[1] != '0' || cBuf[2] != 'd' || cBuf[3] != 'c')
            {
                // 動画データ部分が違っていた
                return EmReturn.NOT_IMAGE;
            }

            EmReturn emRet = fileRead.readValue(ref _length);
            offset = (UInt32)fileRead.getPresentPosition();
            length = _length;
            return emRet;
        }

        /// 写真情報ダイアログ表示用に画像の大きさを返す
        public EmReturn getPhotoInfoDialogAviSize(FileIOReadWrite fileRead, ref UInt32 uiWidth, ref UInt32 uiHeight)
        {
            // Decodes the first frame only to read its pixel size, then disposes it; the caller's
            // reader stays open.
            EmReturn emRetValue = EmReturn.OK;

            emRetValue = fileRead.seek(12L);

            UInt32 offset = 0;
            UInt32 length = 0;

            emRetValue = this.findMoviListOffset(fileRead, ref offset, ref length);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }

            Byte[] tempBuffer = new Byte[length];
            emRetValue = fileRead.readBytes(offset, ref tempBuffer);
            if (emRetValue != EmReturn.OK)
            {
                return emRetValue;
            }
            Stream stream = new MemoryStream(tempBuffer);
            SKImage image = SKImage.FromEncodedData(stream);
            // SkiaSharp returns null for data it cannot decode; this is reported as NOT_IMAGE
            // rather than as a zero size.
            if (image == null)
            {
                stream.Close();
                return EmReturn.NOT_IMAGE;
            }
            uiWidth = (uint)image.Width;
            uiHeight = (uint)image.Height;
            image.Dispose();
            stream.Close();

            return emRetValue;
        }
    }
}
