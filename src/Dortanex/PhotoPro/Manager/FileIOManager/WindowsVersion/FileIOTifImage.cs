/*
 * Decodes TIFF images and builds TIFF thumbnails for display, using tag values already parsed into
 * an ImageFileInfo. For single-strip 3-sample data whose byte count matches the image size, and
 * for 16-bit samples, readTifImage puts a hand-built 54-byte BMP header before the strip bytes. In
 * a 32-bit process it stages those bytes in a temporary file; in a 64-bit process it converts them
 * into a 24-bit Bitmap in memory. Other files go straight to Image.FromStream. readTifThumbnail
 * first tries the strip of the first sub-image, then decoding the whole file, or a stock
 * placeholder when the image is too large.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager.Properties;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOTifImage
    {
        /// <summary>
        /// Used only in a 32-bit process: a landscape image larger than 5424 by 3616 in both
        /// dimensions, or a portrait one larger than 3616 by 5424, gets a placeholder thumbnail
        /// instead of being decoded.
        /// </summary>
        private const int H_LIMIT_WIDTH = 5424;
        private const int H_LIMIT_HEIGHT = 3616;
        private const int V_LIMIT_WIDTH = 3616;
        private const int V_LIMIT_HEIGHT = 5424;
        public EmReturn readTifImage(ImageFileInfo fileInfo, ref Image image)
        {
            //##39、TIFFファイル偽装判定ここから

            string fileName = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream stream = new FileStream(fileInfo.FileName, System.IO.FileMode.Open, FileAccess.Read))
                {

                    // Room for the 14-byte BMP file header plus the 40-byte info header; fields
                    // not set below stay zero.
                    byte[] h_bmp_header = new byte[54];
                    h_bmp_header[0] = (byte)'B';
                    h_bmp_header[1] = (byte)'M';

                    ushort BitsPerSample = 0;
                    fileInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, out BitsPerSample);

                    //TAGをとる
                    ushort width = 0;
                    ushort height = 0;
                    EmReturn eRet = fileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, out width);
                    eRet = fileInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, out height);

                    ushort SamplesPerPixel = 0;
                    eRet = fileInfo.getTagValue(EmTagID.TAG_SAMPLESPERPIXEL, out SamplesPerPixel);

                    // Byte count expected for 8-bit samples, computed in int from ushort tag
                    // values; for example 6000 x 4000 x 3 gives 72,000,000.
                    int recalcVal = width * height * SamplesPerPixel;

                    uint StripByteCounts = 0;
                    eRet = fileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, out StripByteCounts);

                    // Falls back to the stock decoder unless the samples are 16-bit, or there are
                    // exactly 3 samples per pixel and the strip byte count equals the value just
                    // computed. The custom path therefore reads the pixels as one uncompressed
                    // strip.
                    if ((recalcVal != (int)StripByteCounts || SamplesPerPixel != 3) && BitsPerSample != 16)
                    {
                        //通常のTIFF表示処理を行う。
                        MemoryStream memStream = new MemoryStream();
                        stream.CopyTo(memStream);
                        memStream.Position = 0;
                        image = Image.FromStream(memStream);

                        return EmReturn.OK;
                    }

                    //bmp_header作成
                    byte[] w_bytearry;
                    // The BMP size field at offset 2 receives the pixel byte count.
                    w_bytearry = BitConverter.GetBytes(recalcVal);
                    w_bytearry.CopyTo(h_bmp_header, 2);
                    w_bytearry = null;

                    // Offset 10 says pixel data starts right after the 54-byte header; offset 14
                    // holds the info header size, 40.
                    w_bytearry = BitConverter.GetBytes((int)54);
                    w_bytearry.CopyTo(h_bmp_header, 10);
                    w_bytearry = null;

                    w_bytearry = BitConverter.GetBytes((int)40);
                    w_bytearry.CopyTo(h_bmp_header, 14);
                    w_bytearry = null;

                    w_bytearry = BitConverter.GetBytes((int)width);
                    w_bytearry.CopyTo(h_bmp_header, 18);
                    w_bytearry = null;

                    // A negative BMP height marks the rows as top-down, which matches the row
                    // order of the TIFF strip.
                    w_bytearry = BitConverter.GetBytes((int)(height * -1));
                    w_bytearry.CopyTo(h_bmp_header, 22);
                    w_bytearry = null;

                    w_bytearry = BitConverter.GetBytes((short)1);
                    w_bytearry.CopyTo(h_bmp_header, 26);
                    w_bytearry = null;

                    // One plane at offset 26; bits per pixel at offset 28 is 8 per sample, so 24
                    // for RGB.
                    w_bytearry = BitConverter.GetBytes((short)(SamplesPerPixel * 8));
                    w_bytearry.CopyTo(h_bmp_header, 28);
                    w_bytearry = null;

                    //TAGをとる
                    uint StripOffsets = 0;
                    eRet = fileInfo.getTagValue(EmTagID.TAG_STRIPOFFSETS, out StripOffsets);

                    // Positions the source at the first strip; all pixel reads below continue from
                    // here.
                    stream.Seek(StripOffsets, SeekOrigin.Begin);

                    byte[] bytes = null;
                    //現状Buildですべて32bitなので、分岐条件も定数
                    //システムが32bit判定
                    if (IntPtr.Size == 4)
                    {
                        string appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        string LogFilePath = appPath + System.IO.Path.Combine(Const.DORTANEX_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + Const.TMP_DIRECTORY + @"\";
                        fileName = LogFilePath + "tifImage.bin";
                        // Removes any file left by an earlier call so the new data is not mixed
                        // with old bytes.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                        UInt32 DataSize = StripByteCounts;

                        uint Current = 0;
                        byte[] w_bytes = new byte[84000];
                        FileStream fs = null;
                        using (fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                        {
                            //bmpヘッダ+TIFFの中身を出力する
                            if (BitsPerSample != 16)
                            {
                                // The header only suits 8-bit samples, so for 16-bit samples only
                                // the raw strip bytes are copied.
                                DataSize = DataSize + 54;
                                fs.Write(h_bmp_header, 0, 54);
                            }

                            Current = 0;
                            // Copies in 84,000-byte chunks; for example, a DataSize of 72,000,054
                            // gives 857 full chunks (71,988,000 bytes) and then a remainder of
                            // 12,054 bytes.
                            while (Current + 84000 < DataSize)
                            {
                                stream.Read(w_bytes, 0, 84000);
                                fs.Write(w_bytes, 0, 84000);
                                w_bytes = Enumerable.Repeat((byte)0x00, w_bytes.Length).ToArray();
                                Current = Current + 84000;
                            }

                            //Bytesが増えないように別でauto変数定義
                            UInt32 Rem = DataSize - Current;
                            w_bytes = null;
                            w_bytes = new byte[Rem];
                            stream.Read(w_bytes, 0, (int)Rem);
                            fs.Write(w_bytes, 0, (int)Rem);
                            w_bytes = Enumerable.Repeat((byte)0x00, w_bytes.Length).ToArray();
                            w_bytes = null;

                            fs.Close();
                        }
                        fs = null;

                    }
                    else
                    {
                        //bit数がbmpとTIFFで違う。
                        if (BitsPerSample != 16)
                        {
                            // 64-bit path: header and strip share one array, with pixel data
                            // starting at index 54.
                            bytes = new byte[StripByteCounts + 54];
                            h_bmp_header.CopyTo(bytes, 0);
                            stream.Read(bytes, 54, (int)StripByteCounts);
                        }
                        else
                        {
                            bytes = new byte[StripByteCounts];
                            stream.Read(bytes, 0, (int)StripByteCounts);
                        }

                        byte tmp = 0x00;
                        int num = 0;
                        int offset = 0;

                        ImageConverter ic = new ImageConverter();
                        if (BitsPerSample != 16)
                        {
                            // TIFF stores each pixel as R, G, B, while Format24bppRgb keeps B, G,
                            // R in memory, so the first and third bytes of each pixel are swapped;
                            // pixel num begins at 54 + num * 3.
                            for (int h = 0; h < height; h++)
                            {
                                offset = h * width;
                                for (int w = 0; w < width; w++)
                                {
                                    num = offset + w;
                                    tmp = bytes[54 + num * 3];
                                    bytes[54 + num * 3] = bytes[54 + num * 3 + 2];
                                    bytes[54 + num * 3 + 2] = tmp;
                                }
                            }


                            // Rows are copied one at a time because Stride is rounded up to a
                            // multiple of four bytes; at width 5 a row has 15 bytes but a Stride
                            // of 16.
                            image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                            System.Drawing.Imaging.BitmapData bmpdata =
                                ((Bitmap)image).LockBits(
                                new Rectangle(0, 0, width, height),
                                System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                            int buflen = bytes.Length;

                            for (int h = 0; h < height; h++)
                            {
                                System.Runtime.InteropServices.Marshal.Copy(
                                    bytes,
                                    width * h * 3 + 54,
                                    bmpdata.Scan0 + bmpdata.Stride * h,
                                    width * 3);
                            }

                            ((Bitmap)image).UnlockBits(bmpdata);

                        }
                        else
                        {
                            // 16-bit path: each 6-byte source pixel becomes 3 output bytes, so the
                            // output is half the strip size plus the header.
                            byte[] bytes2 = new byte[StripByteCounts / 2 + 54];
                            h_bmp_header.CopyTo(bytes2, 0);

                            bool bBreak = false;
                            for (int h = 0; h < height; h++)
                            {
                                offset = h * width;
                                for (int w = 0; w < width; w++)
                                {
                                    num = offset + w;
                                    // Ends both loops once this position expression equals the
                                    // source length.
                                    if (54 + (h * width) + (w * 6) == bytes.Length)
                                    {
                                        bBreak = true;
                                        break;
                                    }
                                    // Keeps the byte at the odd position of each two-byte sample
                                    // and reverses the channel order; for pixel 2, source bytes
                                    // 17, 15 and 13 become output bytes 60, 61 and 62.
                                    tmp = bytes[num * 6 + 1];
                                    bytes2[54 + num * 3] = bytes[num * 6 + 5];
                                    bytes2[54 + num * 3 + 1] = bytes[num * 6 + 3];
                                    bytes2[54 + num * 3 + 2] = tmp;
                                }
                                if (bBreak)
                                {
                                    break;
                                }
                            }
                            // The source buffer is released and collected before the Bitmap is
                            // allocated, so both large buffers are not reachable at the same time.
                            bytes = null;
                            DortanexPhotoProUtility.garbageCollect();

                            image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);


                            System.Drawing.Imaging.BitmapData bmpdata =
                                ((Bitmap)image).LockBits(
                                new Rectangle(0, 0, width, height),
                                System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                            int buflen = bytes2.Length;

                            for (int h = 0; h < height; h++)
                            {
                                // The source index skips the 54 header bytes in bytes2; only pixel
                                // rows are copied into the Bitmap.
                                System.Runtime.InteropServices.Marshal.Copy(
                                    bytes2,
                                    width * h * 3 + 54,
                                    bmpdata.Scan0 + bmpdata.Stride * h,
                                    width * 3);
                            }
                            ((Bitmap)image).UnlockBits(bmpdata);
                            bytes2 = null;

                        }
                    }

                    bytes = null;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and passed to throwDortanexException with the file name;
                // the code below runs only if that call returns.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }
            //##39、TIFFファイル偽装判定ここまで

            DortanexPhotoProUtility.garbageCollect();

            //Image.FromStream で使用するファイルをロック（ファイルアクセス不可）にする為、
            //使用が終わり次第UnLockにする。
            //ロックに失敗しても、影響がなく復帰可能かつ復帰不能になる可能性の排除の為、[例外処理機能]向け対策を見送る。
            //####EXIF情報が格納されたtifファイルのdecode結果を戻す####
            try
            {
                // fileName is set only on the 32-bit staging path, so on every other path this
                // block does nothing.
                if (IntPtr.Size == 4 && fileName != null)
                {
                    // Reads the staged file into memory so the file is released once decoding is
                    // done.
                    using (FileStream stream = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read))
                    {
                        MemoryStream memStream = new MemoryStream();
                        stream.CopyTo(memStream);
                        memStream.Position = 0;
                        image = Image.FromStream(memStream);
                    }
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName, null);
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Fills image with a thumbnail: from the first sub-image's strip if it can be used, else
        /// from the whole file scaled using the value 160, else from a placeholder resource. A
        /// failed file-info read is returned unchanged; otherwise the result is NG only when full
        /// decoding yields null.
        /// </summary>
        public EmReturn readTifThumbnail(string fileName, ref Image image)
        {
            EmReturn eRet = EmReturn.OK;
            uint offset = 0;
            uint length = 0;
            Byte[] pBuf = null;

            //###TIFFサムネイル表示処理はrawと同様の対応に変更###
            ImageFileInfo fileInfo = new ImageFileInfo();
            EmReturn ret = FileIOUtility.readFileInfoStatic(fileName, fileInfo, EmFileType.TIFF);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            try
            {
                // offset and length locate the embedded thumbnail bytes in the file.
                FileIOUtility.getThumbnailImageAdr(fileName, out offset, out length, EmFileType.TIFF);

                DortanexPhotoProUtility.Log("TIFF thumb startOffset:" + offset.ToString() + " length:" + length.ToString(), false);

                IfdEntry entry = new IfdEntry();
                entry = fileInfo.fineIfdEntry(EmTagID.TAG_1TH_STRIPOFFSETS);
                // A missing first sub-image strip, or one split over several strips, disables the
                // embedded path by zeroing length.
                if (entry == null || entry.count > 1)
                {
                    length = 0;
                }

                if (0 < length)
                {
                    //tiff内のthumbnailからimageを取得
                    pBuf = new byte[length];
                    FileIOReadWrite fileReadWrite = new FileIOReadWrite();

                    eRet = fileReadWrite.openRead(fileName);

                    eRet = fileReadWrite.readBytes(offset, ref pBuf);

                    fileReadWrite.close();
                    fileReadWrite = null;

                    if (eRet == EmReturn.OK)
                    {
                        // One array holds header plus pixels; the pixels are copied in at index 54
                        // after the channel swap.
                        byte[] h_bmp_header = new byte[54 + pBuf.Length];
                        h_bmp_header[0] = (byte)'B';
                        h_bmp_header[1] = (byte)'M';

                        //#425 : ImageWidthの型をushortに変更 START
                        ushort ushortImageWidth = 0;
                        // Width and height come from the first sub-image tags; the same ushort
                        // variable is reused to read the height.
                        fileInfo.getTagValue(EmTagID.TAG_1TH_IMAGEWIDTH, out ushortImageWidth);
                        int ThumbnailImageWidth = ushortImageWidth;
                        byte[] w_bytearry = BitConverter.GetBytes((int)ushortImageWidth);
                        w_bytearry.CopyTo(h_bmp_header, 18);

                        fileInfo.getTagValue(EmTagID.TAG_1TH_IMAGELENGTH, out ushortImageWidth);
                        int ThumbnailImageHeight = ushortImageWidth;
                        w_bytearry = BitConverter.GetBytes((int)ThumbnailImageHeight);
                        w_bytearry.CopyTo(h_bmp_header, 22);

                        ushortImageWidth = 0xE136;
                        w_bytearry = BitConverter.GetBytes((int)ushortImageWidth);
                        w_bytearry.CopyTo(h_bmp_header, 2);

                        w_bytearry = BitConverter.GetBytes((Int32)40);
                        w_bytearry.CopyTo(h_bmp_header, 14);

                        w_bytearry = BitConverter.GetBytes((short)1);
                        w_bytearry.CopyTo(h_bmp_header, 26);

                        w_bytearry = BitConverter.GetBytes((short)24);
                        w_bytearry.CopyTo(h_bmp_header, 28);
                        //#425 : ImageWidthの型をushortに変更 END

                        w_bytearry = BitConverter.GetBytes((short)54);
                        w_bytearry.CopyTo(h_bmp_header, 10);

                        //bmp_header作成
                        int height = Math.Abs(ThumbnailImageHeight);
                        // Here width is bytes per row, not pixels: for a 160 x 120 thumbnail of
                        // 57,600 bytes it is 480.
                        int width = pBuf.Length / height;
                        System.Runtime.InteropServices.GCHandle pinBuf;

                        // Pinned so the raw pointer stays valid while bytes are swapped in place;
                        // the handle is freed right after.
                        pinBuf = System.Runtime.InteropServices.GCHandle.Alloc(pBuf, System.Runtime.InteropServices.GCHandleType.Pinned);
                        unsafe
                        {
                            byte* pSrc = (byte*)pinBuf.AddrOfPinnedObject().ToPointer();
                            for (int i = 0; i < height; i++)
                            {
                                int Temp = width * i;
                                // Swaps the first and third bytes of the first ThumbnailImageWidth
                                // pixels in row i and stops before the buffer end; in the 480-byte
                                // example, k runs 480 * i, 480 * i + 3, up to 480 * i + 477.
                                for (int j = Temp + (ThumbnailImageWidth * 3), k = Temp; k < j && k + 2 < pBuf.Length; k += 3)
                                {
                                    byte tmp = pSrc[k + 2];
                                    pSrc[k + 2] = pSrc[k];
                                    pSrc[k] = tmp;
                                }
                            }
                        }
                        if (pinBuf.IsAllocated)
                        {
                            pinBuf.Free();
                        }

                        pBuf.CopyTo(h_bmp_header, 54);

                        image = new Bitmap(ThumbnailImageWidth, ThumbnailImageHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                        System.Drawing.Imaging.BitmapData bmpdata =
                            ((Bitmap)image).LockBits(
                            new Rectangle(0, 0, ThumbnailImageWidth, ThumbnailImageHeight),
                            System.Drawing.Imaging.ImageLockMode.ReadWrite,
                            System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                        int buflen = h_bmp_header.Length;

                        // Copied row by row because Stride can exceed ThumbnailImageWidth * 3; the
                        // source index assumes unpadded rows after the 54-byte header.
                        for (int h = 0; h < ThumbnailImageHeight; h++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy(
                                h_bmp_header,
                                ThumbnailImageWidth * h * 3 + 54,
                                bmpdata.Scan0 + bmpdata.Stride * h,
                                ThumbnailImageWidth * 3);
                        }

                        ((Bitmap)image).UnlockBits(bmpdata);

                        pBuf = null;
                        h_bmp_header = null;
                        w_bytearry = null;
                        fileInfo = null;

                        DortanexPhotoProUtility.garbageCollect();
                        return EmReturn.OK;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors on the embedded path are logged and passed on with the file name.
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProException.throwDortanexException(e, fileName);
            }


            int outputFlag = 0, imageWidth = 0, imageHeight = 0
                , originalWidth = 0, originalHeight = 0;
            // Reached when the embedded thumbnail is absent, cannot be used, or could not be read.
            FileIOUtility.getThumbnailImageRatioInformation(fileName, EmFileType.TIFF, out originalWidth, out originalHeight);

            //レシオ出来なかった場合異常値をチェックする。
            if (originalWidth == 0 || originalHeight == 0)
            {
                Image bitmap = null;
                try
                {
                    bitmap = Image.FromFile(fileName);
                    originalWidth = bitmap.Width;
                    originalHeight = bitmap.Height;
                    bitmap.Dispose();
                    bitmap = null;
                }
                catch (OutOfMemoryException e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }
                finally
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                        bitmap = null;
                    }
                }
            }
            else
            {
                //メモリレイアウト対応
                if (4 == System.IntPtr.Size)
                {
                    if (originalWidth >= originalHeight)
                    {
                        if (H_LIMIT_WIDTH < originalWidth && H_LIMIT_HEIGHT < originalHeight)
                        {
                            outputFlag = 1;
                        }
                    }
                    else
                    {
                        if (V_LIMIT_WIDTH < originalWidth && V_LIMIT_HEIGHT < originalHeight)
                        {
                            outputFlag = 2;
                        }
                    }
                }
                else
                {
                    // In a 64-bit process bytes per pixel is (bits per sample / 8) * 3, and a
                    // decoded size of at least 180,000,000 bytes selects a placeholder; an 8-bit
                    // 8000 x 7500 image gives exactly 180,000,000 and, being landscape, flag 1.
                    ushort samplePerPixel = 8;
                    EmReturn ret3 = fileInfo.getTagValue(EmTagID.TAG_BITSPERSAMPLE, out samplePerPixel);
                    ushort bitsPerSample2 = (ushort)((samplePerPixel / 8) * 3);
                    if (originalWidth * originalHeight * bitsPerSample2 >= 180000000)
                    {
                        if (originalWidth >= originalHeight)
                        {
                            outputFlag = 1;
                        }
                        else
                        {
                            outputFlag = 2;
                        }
                    }
                }
            }

            //変動値計算
            FileIOUtility.calculationThumbnailImageRatio(160, originalWidth, originalHeight
                , out imageWidth, out imageHeight, false);


            DortanexPhotoProUtility.garbageCollect();
            Image tempImageForThumb = null;

            //サムネール情報が無ければImageで直接生成。
            for (int RetryCount = 0; RetryCount < 3; RetryCount++)
            {
                try
                {
                    if (outputFlag == 0)
                    {
                        using (FileStream fileStream = File.OpenRead(fileName))
                        {
                            // validateImageData false tells GDI+ not to validate the image data
                            // while loading.
                            tempImageForThumb = Image.FromStream(
                                stream: fileStream
                                , useEmbeddedColorManagement: false
                                , validateImageData: false);

                            if (tempImageForThumb == null)
                            {
                                DortanexPhotoProUtility.Log("Could not create tempImageForThumb", false);
                                return EmReturn.NG;
                            }

                            // GetThumbnailImage returns a separate image, so the full-size image
                            // can be disposed in the finally block.
                            image = tempImageForThumb.GetThumbnailImage(imageWidth, imageHeight, null, IntPtr.Zero);
                            fileStream.Close();
                        }
                    }
                    else if (2 == outputFlag)
                    {
                        // Flag 2 means portrait and takes the vertical placeholder; flag 1 takes
                        // the horizontal one.
                        image = Resources.Thumb_Tiff_V;
                    }
                    else
                    {
                        image = Resources.Thumb_Tiff_H;
                    }
                    break;
                }
                catch (ArgumentException ex)
                {

                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                    continue;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred " + (RetryCount + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + e.Message, false);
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
            return EmReturn.OK;
        }

        /// <summary>
        /// Returns false and has no other effect.
        /// </summary>
        public bool thumbnailCallback()
        {
            return false;
        }
    }
}
