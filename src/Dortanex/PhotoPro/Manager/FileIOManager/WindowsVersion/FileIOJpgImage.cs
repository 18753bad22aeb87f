/*
 * Loads JPEG files into System.Drawing images and builds small thumbnails from them. The two
 * full-image readers copy the whole file into memory before decoding, so the file handle can be
 * released while the image stays usable. The thumbnail reader first tries the thumbnail embedded
 * in the file, at the offset and size FileIOUtility reports. Otherwise it decodes the full file
 * and scales it with GetThumbnailImage to dimensions derived from a target of 160, making up to
 * three attempts. Failures in the full readers are logged and handed to DortanexPhotoProException,
 * while thumbnail failures mostly end in a logged NG.
 */
using System;
using System.IO;
using System.Drawing;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// FileIOManager(JPEG系)クラス
    /// </summary>
    public class FileIOJpgImage
    {
        /// <summary>
        /// JPEG画像ファイルの読込
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readJpgImage(ImageFileInfo fileInfo, ref Image image)
        {
            try
            {
                // Garbage collection runs before the read, again on failure and again after
                // success, around the point where the whole file sits in memory.
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream inFile = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    // Image.FromStream needs its stream to stay open for the life of the image, so
                    // the bytes are copied into a MemoryStream that is left undisposed and goes
                    // with the returned image. The FileStream itself closes at the end of the
                    // using block.
                    image = Image.FromStream(new MemoryStream(new BinaryReader(inFile).ReadBytes((int)inFile.Length)));
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);

                DortanexPhotoProUtility.garbageCollect();

                // The exception and the file name go to throwDortanexException; the OK below is
                // reached only when no exception escapes from it.
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }

        /// <summary>
        /// JPEG画像ファイルの読込(Mac専用)
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readJpgImageForMac(ImageFileInfo fileInfo, ref Image image)
        {
            // The body is identical to readJpgImage: the same whole-file copy into a MemoryStream,
            // the same garbage collection and the same exception handling.
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream inFile = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    image = Image.FromStream(new MemoryStream(new BinaryReader(inFile).ReadBytes((int)inFile.Length)));
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);

                DortanexPhotoProUtility.garbageCollect();

                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }

        /// <summary>
        /// JPEG画像ファイルからサムネイルを取得（JPEG自身の埋め込まれたサムネイル画像を取得する場合）
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readJpgThumbnail(String fileName, ref Image image)
        {
            EmReturn ret = EmReturn.OK;
            uint thumbnailImageOffset = 0;
            uint thumbnailBytes = 0;
            byte[] TmpBuf1 = null;

            Image myImage = null;
            int width = 0, height = 0, widthOrg = 0, heightOrg = 0;

            try
            {
                // Fills in the embedded thumbnail's file offset and byte count; a count of zero
                // skips straight to building the thumbnail from the full image.
                FileIOUtility.getThumbnailImageAdr(fileName, ref thumbnailImageOffset, ref thumbnailBytes, EmFileType.JPEG);

                if (0 < thumbnailBytes)
                {
                    TmpBuf1 = new byte[thumbnailBytes];

                    FileIOReadWrite fileRead = new FileIOReadWrite();

                    ret = fileRead.openRead(fileName);

                    // Reads exactly thumbnailBytes bytes, starting at the reported offset, into
                    // the preallocated buffer.
                    ret = fileRead.readBytes(thumbnailImageOffset, ref TmpBuf1);

                    fileRead.close();

                    //JPEG image
                    if (0xFF == TmpBuf1[0] && 0xD8 == TmpBuf1[1])
                    {
                        // The leading bytes FF D8 are the JPEG start-of-image marker.
                        // ImageConverter turns the byte array into an Image, which is returned at
                        // its embedded size without scaling.
                        ImageConverter converter = new ImageConverter();
                        image = (Image)converter.ConvertFrom(TmpBuf1);

                        return EmReturn.OK;
                    }

                    // When the data at the reported offset does not start with FF D8, the same
                    // number of bytes is read again four bytes further on and tested for the
                    // marker once more.
                    ret = fileRead.openRead(fileName);

                    ret = fileRead.readBytes(thumbnailImageOffset + 4, ref TmpBuf1);

                    fileRead.close();

                    //JPEG image
                    if (0xFF == TmpBuf1[0] && 0xD8 == TmpBuf1[1])
                    {
                        ImageConverter converter = new ImageConverter();
                        image = (Image)converter.ConvertFrom(TmpBuf1);

                        return EmReturn.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while reading the embedded thumbnail are only logged, so control falls
                // through to the full-image path. The finally clause drops the buffer reference on
                // every exit, including the early returns.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
            }
            finally
            {
                TmpBuf1 = null;
            }

            // いずれかのイメージが存在しない場合、基礎画像でサムネイルイメージを生成する
            // (幅と高さは、ヒストグラム情報から取得する)
            FileIOUtility.getThumbnailImageRatioInformation(fileName, EmFileType.JPEG, ref width, ref height);

            // When the ratio information yields a zero width or height, the full image is decoded
            // with Image.FromFile only to read its pixel dimensions, and it is disposed right
            // away.
            if (width == 0 || height == 0)
            {
                try
                {
                    myImage = Image.FromFile(fileName);

                    width = myImage.Width;
                    height = myImage.Height;

                    myImage.Dispose();

                    myImage = null;
                }
                catch(OutOfMemoryException e)
                {
                    // GDI+ reports unreadable image data as OutOfMemoryException. That exception
                    // is only logged and leaves width and height as they were, while any other
                    // exception goes to throwDortanexException.
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }
                catch(Exception e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                    DortanexPhotoProException.throwDortanexException(e, fileName);
                }
                finally
                {
                    if (myImage != null)
                    {
                        myImage.Dispose();
                        myImage = null;
                    }
                }

                
            }

            // Derives the thumbnail size, widthOrg by heightOrg, from the source dimensions, with
            // 160 passed as the target size.
            FileIOUtility.calculationThumbnailImageRatio(160, width, height, ref widthOrg, ref heightOrg, false);

            DortanexPhotoProUtility.garbageCollect();

            // ストリームFromによる対応(100Mは1.1秒、300Mは3.1秒、プレビューのキャッシュを利用して、GetThumbnailImageなら0.1秒)
            bool created = false;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    using (FileStream fromStream = File.OpenRead(fileName))
                    {
                        // Passing false for embedded color management and for image-data
                        // validation decodes the file without the full validation pass.
                        myImage = Image.FromStream(fromStream, false, false);

                        if (myImage == null)
                        {
                            DortanexPhotoProUtility.Log("Could not create Image.FromStream(fileName:" + fileName + ")", false);

                            fromStream.Close();

                            return EmReturn.NG;
                        }

                        // GetThumbnailImage returns a new image, so the source decoded from the
                        // stream can be disposed in the finally block while the thumbnail stays in
                        // image.
                        image = myImage.GetThumbnailImage(widthOrg, heightOrg, (Image.GetThumbnailImageAbort)null, IntPtr.Zero);
                        created = true;

                        fromStream.Close();

                        break;
                    }
                }
                catch (ArgumentException e)
                {
                    // An ArgumentException is logged and retried at once without the pause, and it
                    // still uses up one of the three attempts.
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);

                    continue;
                }
                catch (Exception e)
                {
                    // The log text says two seconds, but the wait below is 500 ms; after three
                    // failed attempts the method returns NG, and image is left as it was.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1) + "times attempt. sleep 2sec and retry. msg:" + e.Message, false);

                    DortanexPhotoProUtility.garbageCollect();

                    System.Threading.Thread.Sleep(500);

                    continue;
                }
                finally
                {
                    // This cleanup runs on every attempt, success included, so the decoded source
                    // never outlives its pass through the loop.
                    if (myImage != null)
                    {
                        myImage.Dispose();
                        myImage = null;
                    }
                }
            }

            DortanexPhotoProUtility.garbageCollect();

            // created is set only after a thumbnail was produced, so three failed attempts end in
            // NG.
            if (!created)
            {
                return EmReturn.NG;
            }

            return EmReturn.OK;
        }

		/// <summary>
		/// FileIOJpgImage
		/// </summary>
		/// <returns></returns>
		public bool thumbnailCallback()
		{
			// The method matches the Image.GetThumbnailImageAbort signature; returning false means
			// the thumbnail build is not cancelled.
			return false;
		}

    }
}
