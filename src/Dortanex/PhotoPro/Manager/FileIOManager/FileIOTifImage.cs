/*
 * Turns uncompressed TIFF pixel data into SkiaSharp images by wrapping it in an in-memory BMP.
 * readTifImage takes the strip offset, strip size and dimensions already parsed into ImageFileInfo
 * and swaps RGB into BMP's BGR order, keeping one byte per sample for 16-bit data. It hands the
 * buffer to MakeBMPFromArrayMAUI, which pads rows to 4-byte multiples before decoding.
 * readTifThumbnail first tries the embedded thumbnail strip described by the 1TH tags and builds
 * its own BMP header for it. If that yields nothing, it decodes the full image through
 * readTifImage and resizes it, or returns a stock picture for very large images.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOTifImage
    {
        private const int	H_LIMIT_WIDTH = 5424;
        private const int	H_LIMIT_HEIGHT = 3616;
        private const int	V_LIMIT_WIDTH = 3616;
        private const int	V_LIMIT_HEIGHT = 5424;

        /// <summary>
        /// TIFF画像の読み込み
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readTifImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            try
            {
                // Every tag value below starts at 0 and is passed by ref to getTagValue, so
                // fileInfo must already hold the parsed tags.
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream file = new FileStream(fileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    // In the BMP layout, offset 2 holds the file size, 10 the pixel-data offset,
                    // 14 the info header size, 18 the width, 22 the height, 26 the planes and 28
                    // the bits per pixel.
                    byte[] bitmapInfo = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    bitmapInfo[0] = (byte)'B';
                    bitmapInfo[1] = (byte)'M';

                    ushort bitsPerSample = 0;
                    fileInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bitsPerSample);

                    ushort width = 0;
                    ushort height = 0;
                    fileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref width);
                    fileInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref height);

                    ushort depth = 0;
                    fileInfo.getTagValue(EmTagID.TAG_SAMPLESPERPIXEL, ref depth);
                    // This value goes into the size field at offset 2 and counts only width ×
                    // height × samples per pixel, e.g. 100 × 50 × 3 = 15000.
                    int fileSize = width * height * depth;

                    uint dpStriptByteCounts = 0;
                    fileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref dpStriptByteCounts);

                    BitConverter.GetBytes(fileSize).CopyTo(bitmapInfo, 2);
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(bitmapInfo, 10);                  /* offset */
                    BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(bitmapInfo, 14);              /* headerSize */
                    BitConverter.GetBytes((int)width).CopyTo(bitmapInfo, 18);                                    /* width */
                    // A negative height marks rows as stored top-down, matching the TIFF strip
                    // order, so the rows need no flipping.
                    BitConverter.GetBytes(height * -1).CopyTo(bitmapInfo, 22);                                   /* heigh */
                    BitConverter.GetBytes((ushort)1).CopyTo(bitmapInfo, 26);                                     /* planes */
                    // Bits per pixel assumes 8 bits per sample after conversion, so 3 samples give
                    // 24.
                    BitConverter.GetBytes((ushort)(depth * 8)).CopyTo(bitmapInfo, 28);                           /* bits */

                    uint dpStripOffset = 0;
                    fileInfo.getTagValue(EmTagID.TAG_STRIPOFFSETS, ref dpStripOffset);

                    // Only one strip offset and one byte count are read, so the pixel data is
                    // expected as a single contiguous strip.
                    file.Seek(dpStripOffset, SeekOrigin.Begin);

                    byte[] fileData = null;

                    // Pixel data is read and converted only when pointers are not 4 bytes wide;
                    // otherwise image is left as it was and OK is still returned.
                    if (IntPtr.Size != 4)
                    {
                        if (bitsPerSample != 16)
                        {
                            // For 8-bit samples the strip is read straight after the header, so
                            // the same buffer can be converted and decoded in place.
                            fileData = new byte[dpStriptByteCounts + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                            bitmapInfo.CopyTo(fileData, 0);
                            file.Read(fileData, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)dpStriptByteCounts);
                        }
                        else
                        {
                            // 16-bit data is read without a header because it is copied into a
                            // separate 24-bit buffer below.
                            fileData = new byte[dpStriptByteCounts];
                            file.Read(fileData, 0, (int)dpStriptByteCounts);
                        }

                        byte tmp = 0;
                        int i = 0;
                        int iLow = 0;

                        if (bitsPerSample != 16)
                        {
                            // TIFF stores R,G,B while BMP expects B,G,R, so bytes 0 and 2 of each
                            // 3-byte pixel are exchanged; e.g. pixel i = 5 swaps header+15 with
                            // header+17.
                            for (int h = 0; h < height; h++)
                            {
                                iLow = h * width;
                                for (int w = 0; w < width; w++)
                                {
                                    i = iLow + w;
                                    tmp = fileData[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3];
                                    fileData[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3] = fileData[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3 + 2];
                                    fileData[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3 + 2] = tmp;
                                }
                            }

                            MakeBMPFromArrayMAUI(fileInfo, fileData, ref image, width, height);
                        }
                        else
                        {
                            // 16bitTIFF用画像データを24bitBMP用に変換する
                            byte[] fileData24BitBMP = new byte[(dpStriptByteCounts / 2) + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                            // The output is half the strip size plus the header, because each
                            // 2-byte sample becomes one byte.
                            bitmapInfo.CopyTo(fileData24BitBMP, 0);

                            bool bDataEnd = false;
                            // Each source pixel takes 6 bytes; the loops stop at the first pixel
                            // whose 6 bytes would run past the strip, and any remaining output
                            // bytes stay zero.
                            for (int h = 0; h < height; h++)
                            {
                                iLow = h * width;
                                for (int w = 0; w < width; w++)
                                {
                                    i = iLow + w;

                                    // データの終わりに達したら終了
                                    if (i * 6 + 6 > fileData.Length)
                                    {
                                        bDataEnd = true;
                                        break;
                                    }

                                    // 16bitRGB形式→24bitRGB形式に変換
                                    tmp = fileData[i * 6 + 1];                                                  // 1byte目をバッファに格納しておく
                                    // Only the second byte of each 2-byte sample is kept and R and
                                    // B change places; e.g. pixel i = 2 reads source bytes 13, 15
                                    // and 17 and writes 17, 15, 13 as B, G, R at header+6..8.
                                    fileData24BitBMP[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3] = fileData[i * 6 + 5];      // BMP形式での0byte目=B
                                    fileData24BitBMP[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3 + 1] = fileData[i * 6 + 3];      // BMP形式での1byte目=G
                                    fileData24BitBMP[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + i * 3 + 2] = tmp;                      // BMP形式での2byte目=R
                                }

                                if (bDataEnd) break;
                            }

                            // The 16-bit buffer is dropped and collected before decoding, so it
                            // can be reclaimed before Skia allocates the image.
                            fileData = null;

                            DortanexPhotoProUtility.garbageCollect();

                            MakeBMPFromArrayMAUI(fileInfo, fileData24BitBMP, ref image, width, height);

                            fileData24BitBMP = null;
                        }
                    }

                    // 参照渡しされたデータの参照解除のためにデータは即座にnullにする
                    fileData = null;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                // Failures are logged, garbage is collected to free partly built buffers, and the
                // exception is passed to throwDortanexException together with the file name.
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            DortanexPhotoProUtility.garbageCollect();

            return EmReturn.OK;
        }

        /// <summary>
        /// MAUI版でByte配列からSKImageを作成
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="imageArray">画像データ</param>
        /// <param name="image">作成するSKImage</param>
        /// <param name="usWidth">画像幅</param>
        /// <param name="usHeight">画像高</param>
        private void MakeBMPFromArrayMAUI(ImageFileInfo fileInfo, byte[] imageArray, ref SKImage image, ushort usWidth, ushort usHeight)
        {
            // pilに合わせて4の倍数に幅をあわせる
            int i = 4;
            // BMP rows are padded to 4-byte multiples, and iPixel becomes the padded row length: a
            // 15-byte row has remainder 3 and grows to 16, while a 12-byte row is kept.
            int iPixel = usWidth * ImageFileInfo.TOKEN_LEN_OF_RGB;
            int AdjustWidth = iPixel % i;

            iPixel += ((AdjustWidth == 0) ? 0 : i - AdjustWidth);
            try
            {
                // 4の倍数バイト単位の場合は、データ作り直し不要なのでそのままデータ参照する
                if (AdjustWidth == 0)
                {
                    // Rows are already aligned, so the buffer, header included, is decoded as it
                    // is.
                    image = SKImage.FromEncodedData(imageArray);
                }
                else
                { // 2byte単位等なら再構築する
                    // Each row is copied from its unpadded offset (width × TOKEN_LEN_OF_RGB × row)
                    // to its padded offset (iPixel × row), both after the header, and the pad
                    // bytes stay zero.
                    byte[] byte_newdata = new byte[iPixel * usHeight + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    System.Array.Copy(imageArray, 0, byte_newdata, 0, ImageFileInfo.TOKEN_BMP_HEADER_SIZE);
                    for (i = 0; i < usHeight; i++)
                    {
                        System.Array.Copy(imageArray, usWidth * i * ImageFileInfo.TOKEN_LEN_OF_RGB + ImageFileInfo.TOKEN_BMP_HEADER_SIZE,
                                            byte_newdata, iPixel * i + ImageFileInfo.TOKEN_BMP_HEADER_SIZE, usWidth * ImageFileInfo.TOKEN_LEN_OF_RGB);
                    }
                    image = SKImage.FromEncodedData(byte_newdata);

                    byte_newdata = null;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }
        }

        /// <summary>
        /// TIFFサムネイルの読み込み
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public unsafe EmReturn readTifThumbnail(String fileName, ref SKImage image)
        {
            uint ThumbnailStart = 0;
            uint ThumbnailLength = 0;
            byte[] fileData = null;

            // ファイルを開く
            ImageFileInfo fileInfo = new ImageFileInfo();
            // The tags are parsed into a fresh ImageFileInfo, and this same object later drives
            // readTifImage when no usable embedded thumbnail exists.
            EmReturn ret = FileIOUtility.readFileInfoStatic(fileName, fileInfo, EmFileType.TIFF);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            try
            {
                // サムネイルの情報を取得
                FileIOUtility.getThumbnailImageAdr(fileName, ref ThumbnailStart, ref ThumbnailLength, EmFileType.TIFF);
                DortanexPhotoProUtility.Log("TIFF thumb startOffset:" + ThumbnailStart + " length:" + ThumbnailLength, false);

                IfdEntry entry = new IfdEntry();
                entry = fileInfo.fineIfdEntry(EmTagID.TAG_1TH_STRIPOFFSETS);
                // The embedded thumbnail is used only when the thumbnail strip-offset tag exists
                // with a single value; otherwise the length is zeroed, which sends control to the
                // fallback below.
                if (entry == null || entry.count > 1)
                {
                    ThumbnailLength = 0;
                }

                // サムネイルの情報をTIFThumbnailから取得
                if (ThumbnailLength > 0)
                {
                    fileData = new byte[ThumbnailLength];
                    FileIOReadWrite file = new FileIOReadWrite();
                    ret = file.openRead(fileName);
                    // Only the readBytes result decides whether the BMP is built; if it is not OK,
                    // control falls through to the fallback.
                    ret = file.readBytes(ThumbnailStart, ref fileData);
                    file.close();

                    // BMPヘッダー作成
                    if (ret == EmReturn.OK)
                    {
                        // The buffer holds the header followed by the strip data; the fixed fields
                        // give one plane and 24 bits per pixel, and the height is stored negated
                        // so rows read top-down.
                        byte[] bitmapInfo = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + fileData.Length];
                        bitmapInfo[0] = (byte)'B';
                        bitmapInfo[1] = (byte)'M';

                        UInt16 usTemp = 0;
                        fileInfo.getTagValue(EmTagID.TAG_1TH_IMAGEWIDTH, ref usTemp);
                        int nWidth = usTemp;
                        BitConverter.GetBytes((int)usTemp).CopyTo(bitmapInfo, 18);

                        fileInfo.getTagValue(EmTagID.TAG_1TH_IMAGELENGTH, ref usTemp);
                        int nHeight = 0 - usTemp;
                        BitConverter.GetBytes(nHeight).CopyTo(bitmapInfo, 22);
                        usTemp = 57654;
                        BitConverter.GetBytes((int)usTemp).CopyTo(bitmapInfo, 2);
                        BitConverter.GetBytes((UInt32)ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE).CopyTo(bitmapInfo, 14);
                        BitConverter.GetBytes((ushort)1).CopyTo(bitmapInfo, 26);
                        BitConverter.GetBytes((ushort)24).CopyTo(bitmapInfo, 28);
                        BitConverter.GetBytes((UInt32)ImageFileInfo.TOKEN_BMP_HEADER_SIZE).CopyTo(bitmapInfo, 10);

                        // RGB変動
                        int iHeight = Math.Abs(nHeight);

                        // iPixel is the stored bytes per row, taken from strip length over height;
                        // e.g. 14400 bytes over 60 rows gives 240. A row shorter than width ×
                        // TOKEN_LEN_OF_RGB cannot hold the image, so InvalidDataException is
                        // raised and handled by the catch below.
                        int iPixel = fileData.Length / iHeight;
                        if ((long)nWidth * ImageFileInfo.TOKEN_LEN_OF_RGB > iPixel)
                        {
                            throw new InvalidDataException("TIFF thumbnail strip is smaller than its image size");
                        }
                        GCHandle hpRGB = new GCHandle();
                        // The array is pinned so its address stays fixed while the loop swaps
                        // bytes through a raw pointer, and the handle is freed right after.
                        hpRGB = GCHandle.Alloc(fileData, GCHandleType.Pinned);
                        IntPtr ipRGB = hpRGB.AddrOfPinnedObject();
                        byte* ptrRGB = (byte*)ipRGB.ToPointer();

                        // Within each row only width pixels are touched, so trailing row padding
                        // is skipped; bytes 0 and 2 of each pixel are exchanged to turn RGB into
                        // BGR.
                        for (int j = 0; j < iHeight; j++)
                        {
                            int start = iPixel * j;
                            int end = start + nWidth * ImageFileInfo.TOKEN_LEN_OF_RGB;

                            for (int i = start; i < end; i += ImageFileInfo.TOKEN_LEN_OF_RGB)
                            {
                                byte temp = ptrRGB[i + 2];
                                ptrRGB[i + 2] = ptrRGB[i];
                                ptrRGB[i] = temp;
                            }
                        }

                        if (hpRGB.IsAllocated)
                        {
                            hpRGB.Free();
                        }

                        // pilに合わせて4の倍数に幅をあわせる
                        fileData.CopyTo(bitmapInfo, ImageFileInfo.TOKEN_BMP_HEADER_SIZE);
                        // iRwSize is the BMP row length rounded up to whole 32-bit units: with a
                        // 24-bit count, width 5 gives (120 + 31) / 32 × 4 = 16, and width 80 gives
                        // 240.
                        int iRwSize = (nWidth * ImageFileInfo.TOKEN_BIT_COUNT_24_BPP + 31) / 32 * 4;

                        // When the stored row length differs from the BMP stride, rows are re-laid
                        // at the stride; otherwise the header-plus-data buffer is decoded
                        // directly.
                        if (iRwSize != iPixel)
                        {
                            byte[] byte_newdata = new byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE + iRwSize * iHeight];
                            System.Array.Copy(bitmapInfo, 0, byte_newdata, 0, ImageFileInfo.TOKEN_BMP_HEADER_SIZE);
                            for (int i = 0; i < iHeight; i++)
                            {
                                System.Array.Copy(fileData, iPixel * i, byte_newdata, ImageFileInfo.TOKEN_BMP_HEADER_SIZE + iRwSize * i, nWidth * ImageFileInfo.TOKEN_LEN_OF_RGB);
                            }

                            image = SKImage.FromEncodedData(byte_newdata);

                            byte_newdata = null;
                        }
                        else
                        {
                            image = SKImage.FromEncodedData(bitmapInfo);
                        }

                        // 参照渡しされたデータの参照解除のためにデータは即座にnullにする
                        fileData = null;
                        bitmapInfo = null;
                        fileInfo = null;

                        DortanexPhotoProUtility.garbageCollect();
                        return EmReturn.OK;
                    }
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                // Exceptions from the embedded-thumbnail path are logged after a collection and
                // handed to throwDortanexException with the file name.
                DortanexPhotoProException.throwDortanexException(e, fileName);
            }

            // 参照渡しされたデータの参照解除のためにデータは即座にnullする
            fileData = null;

            // In the fallback, thumbnailType 0 means decode the full image and resize it, 1 a
            // stock landscape picture and 2 a stock portrait picture.
            int thumbnailType = 0;
            int nThumbWidth = 0;
            int nThumbHeight = 0;

            int nImageWidth = 0;
            int nImageHeight = 0;
            FileIOUtility.getThumbnailImageRatioInformation(fileName, EmFileType.TIFF, ref nImageWidth, ref nImageHeight);
            // When the ratio lookup gives no size, the file is decoded once with Skia only to read
            // its dimensions. Failures are logged, the sizes stay 0 and thumbnailType stays 0.
            if (nImageWidth == 0 || nImageHeight == 0)
            {
                SKImage thumbImage = null;
                try
                {
                    thumbImage = SKImage.FromEncodedData(fileName);
                    nImageWidth = thumbImage.Width;
                    nImageHeight = thumbImage.Height;
                    thumbImage.Dispose();
                    thumbImage = null;
                }
                catch (OutOfMemoryException e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }
                catch (Exception e)
                {
                    // ファイル名を指定してBitmapを作成してもExceptionが発生する可能性がある
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }
                finally
                {
                    if (thumbImage != null)
                    {
                        thumbImage.Dispose();
                        thumbImage = null;
                    }
                }
            }
            else
            {
                ushort bitsPerSample = 8;
                fileInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, ref bitsPerSample);
                // Bytes per pixel assumes three samples, e.g. 16 bits gives 6. Images whose raw
                // size reaches 180,000,000 bytes get a stock picture and are not decoded: 8-bit
                // 8000 × 8000 × 3 = 192,000,000, and because width ≥ height this counts as
                // landscape (type 1).
                ushort bytesPerPixel = (ushort)(bitsPerSample / 8 * 3);

                if (nImageWidth * nImageHeight * bytesPerPixel >= 180000000)
                {
                    if (nImageWidth >= nImageHeight)
                    {
                        // 横長
                        thumbnailType = 1;
                    }
                    else
                    {
                        // 縦長
                        thumbnailType = 2;
                    }
                }
            }

            // The target thumbnail size is derived from the image size and the 160 bound by
            // calculationThumbnailImageRatio.
            FileIOUtility.calculationThumbnailImageRatio(160d, nImageWidth, nImageHeight, ref nThumbWidth, ref nThumbHeight, false);

            DortanexPhotoProUtility.garbageCollect();
            SKImage tempImageForThumb = null;
            int loopTimes = 0;
            // There are at most three attempts: an ArgumentException retries at once, while any
            // other exception forces a collection and waits 500 ms first. The finally block
            // disposes the full-size image after every attempt, so only the resized image leaves
            // the loop.
            for (loopTimes = 0; loopTimes < 3; loopTimes++)
            {
                try
                {
                    if (thumbnailType == 0)
                    {
                        // 画像データを作っておく（サムネイルで使用する)
                        FileIOTifImage tempTifImage = new FileIOTifImage();
                        tempTifImage.readTifImage(fileInfo, ref tempImageForThumb);
                        if (tempImageForThumb == null)
                        {
                            DortanexPhotoProUtility.Log("Could not create tempImageForThumb", false);
                            // A missing decoded image ends the method with NG at once, without
                            // further attempts.
                            return EmReturn.NG;
                        }

                        // 画像データからサムネイルを作る
                        FileIOUtility.resizeImage(tempImageForThumb, nThumbWidth, nThumbHeight, ref image);
                        break;
                    }
                    else if (2 == thumbnailType)
                    {
                        // デフォルトイメージ(Bmp)をサムネイルに設定
                        image = SKImage.FromEncodedData(FileIOManager_MAUI.Properties.Resources.Thumb_Tiff_V);
                        break;
                    }
                    else
                    {
                        // デフォルトイメージ(Bmp)をサムネイルに設定
                        image = SKImage.FromEncodedData(FileIOManager_MAUI.Properties.Resources.Thumb_Tiff_H);
                        break;
                    }
                }
                catch (ArgumentException e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                    continue;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred " + (loopTimes + 1) + "times attempt. sleep 2sec and retry. msg:" + e.Message, false);
                    DortanexPhotoProUtility.garbageCollect();
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    if (tempImageForThumb != null)
                    {
                        tempImageForThumb.Dispose();
                        tempImageForThumb = null;
                    }
                }
            }
            DortanexPhotoProUtility.garbageCollect();

            // 参照渡しされたデータの参照解除のためにデータは即座にnullにする
            fileInfo = null;

            // loopTimes stays below 3 only when an attempt reached break, so three failed attempts
            // give NG.
            return (loopTimes < 3) ? EmReturn.OK : EmReturn.NG;
        }

        /// <summary>
        /// コールバック関数
        /// </summary>
        /// <returns></returns>
        public bool thumbnailCallback()
        {
         	// Always reports false.
         	return false;
        }
    }
}
