/*
 * Turns JPEG files into SkiaSharp images, either a full decode or a small thumbnail, and returns
 * them through ref parameters with an EmReturn status. The thumbnail path first tries the embedded
 * thumbnail that FileIOUtility.getThumbnailImageAdr locates. If that fails, it decodes the whole
 * file and scales it with FileIOUtility.resizeImage. The target size comes from FileIOUtility
 * metadata, or from one extra full decode when the metadata gives zero. Forced collections via
 * DortanexPhotoProUtility.garbageCollect surround each heavy decode.
 */
using System;
using System.IO;
using System.Threading;
using Dortanex.PhotoPro.Common;
using SkiaSharp;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Jpegファイルの処理クラス
    /// </summary>
    public class FileIOJpgImage
    {
        /// <summary>
        /// 画像を読み込む
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="image">読み出した画像情報</param>
        /// <returns>処理結果</returns>
        public EmReturn readJpgImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Decodes the whole file into one SKImage. Any failure is logged and rethrown through
            // throwDortanexException, so on return the result is always OK.
            try
            {
                // Collecting first lets memory from earlier decodes be reclaimed before a whole
                // image is decoded.
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    image = SKImage.FromEncodedData(fileStream);
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }

            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }
        /// <summary>
        /// Same steps as readJpgImage: read-only open, one decode into image, logging and rethrow
        /// on failure, OK otherwise.
        /// </summary>
        public EmReturn readJpgImageForMac(ImageFileInfo fileInfo, ref SKImage image)
        {
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream fileStream = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    image = SKImage.FromEncodedData(fileStream);
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }

            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }
        /// <summary>
        /// サムネイル画像を読み込む
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="image">サムネイル画像</param>
        /// <returns>処理結果</returns>
        public EmReturn readJpgThumbnail(string fileName, ref SKImage image)
        {
            uint thumbnailImageAdr = 0;
            uint thumbnailImageAdrSize = 0;
            Byte[] tmp_bytes = null;
            SKImage drawImg = null;
            try
            {
                // Fills in the embedded thumbnail's file offset and byte length. A length of zero
                // skips straight to the full-decode fallback below.
                FileIOUtility.getThumbnailImageAdr(fileName, ref thumbnailImageAdr, ref thumbnailImageAdrSize, EmFileType.JPEG);

                if (0 < thumbnailImageAdrSize)
                {
                    tmp_bytes = new Byte[thumbnailImageAdrSize];
                    FileIOReadWrite readWrite = new FileIOReadWrite();
                    readWrite.openRead(fileName);
                    readWrite.readBytes(thumbnailImageAdr, ref tmp_bytes);
                    readWrite.close();

                    // FF D8 is the JPEG start-of-image marker, and only a buffer starting with it
                    // is decoded. If the reported length is below 2, this index throws, and the
                    // catch logs it and falls through.
                    if (tmp_bytes[0] == 0xff && tmp_bytes[1] == 0xd8)
                    {
                        image = SKImage.FromEncodedData(tmp_bytes);
                        return EmReturn.OK;
                    }
                    // Second try 4 bytes further on with the same buffer length. It covers a
                    // recorded offset that sits 4 bytes before the thumbnail's start marker.
                    readWrite.openRead(fileName);
                    readWrite.readBytes(thumbnailImageAdr + 4, ref tmp_bytes);
                    readWrite.close();

                    if (tmp_bytes[0] == 0xff && tmp_bytes[1] == 0xd8)
                    {
                        image = SKImage.FromEncodedData(tmp_bytes);
                        return EmReturn.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while locating or reading the embedded thumbnail are only logged, and
                // control continues to the full-decode path.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
            }
            finally
            {
                tmp_bytes = null;
            }

            int resizeWidth = 0;
            int resizeHeight = 0;

            int imageWidth = 0;
            int imageHeight = 0;
            //ここに到達した場合は、サムネイルが無いファイルだった場合に到達します
            FileIOUtility.getThumbnailImageRatioInformation(fileName,
                EmFileType.JPEG, ref imageWidth, ref imageHeight);

            // Zero in either dimension means the metadata gave no size, so the file is decoded
            // once just to read Width and Height. An OutOfMemoryException is logged and swallowed,
            // which leaves the dimensions at zero. Any other exception is rethrown through
            // throwDortanexException.
            if (0 == imageWidth || 0 == imageHeight)
            {
                SKImage orgImg = null;
                try
                {
                    orgImg = SKImage.FromEncodedData(fileName);
                    imageWidth = orgImg.Width;
                    imageHeight = orgImg.Height;
                    orgImg.Dispose();
                    orgImg = null;
                }
                catch (OutOfMemoryException ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, fileName);
                }
                finally
                {
                    if (null != orgImg)
                    {
                        orgImg.Dispose();
                        orgImg = null;
                    }
                }
            }
            //引数に入力されたサイズからはみ出した場合は、（最大の辺を基に計算している）
            FileIOUtility.calculationThumbnailImageRatio(160.0, imageWidth, imageHeight,
                    ref resizeWidth, ref resizeHeight, false);

            // Collects again before the next full decode, since the size probe above may have just
            // allocated a whole image.
            DortanexPhotoProUtility.garbageCollect();

            //###################################################################
            //3回リトライさせる処理入れました。
            bool resized = false;
            // Up to three decode-and-resize attempts. An ArgumentException retries at once, while
            // any other exception triggers a collection and a 500 ms pause first. The finally
            // disposes the full-size decode on every pass, so only the resized copy placed in
            // image remains.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    using (FileStream fileStream = File.OpenRead(fileName))
                    {
                        drawImg = SKImage.FromEncodedData(fileStream);
                        // A null decode returns NG at once with no retry. The finally still runs
                        // but has nothing to dispose.
                        if (null == drawImg)
                        {
                            DortanexPhotoProUtility.Log("Could not create Image.FromEncodedData(fileName:" + fileName + ")", false);
                            fileStream.Close();

                            return EmReturn.NG;
                        }
                        FileIOUtility.resizeImage(drawImg, resizeWidth, resizeHeight, ref image);
                        resized = true;
                        fileStream.Close();
                        break;
                    }
                }
                catch (ArgumentException ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                    continue;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + ex.Message, false);
                    DortanexPhotoProUtility.garbageCollect();
                    Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    if (null != drawImg)
                    {
                        drawImg.Dispose();
                        drawImg = null;
                    }
                }
            }
            //###################################################################
            DortanexPhotoProUtility.garbageCollect();
            // resized stays false only when all three attempts threw, and then image is left as it
            // was.
            if (!resized)
            {
                return EmReturn.NG;
            }
            return EmReturn.OK;
        }
        /// <summary>
        /// サムネイル作成コールバック関数
        /// </summary>
        /// <returns></returns>
        public bool thumbnailCallback()
        {
            // Returns false unconditionally.
            return false;
        }
    }
}
