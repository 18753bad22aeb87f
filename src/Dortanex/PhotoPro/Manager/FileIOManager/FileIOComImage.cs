/*
 * Converts GDI+ images into forms the file I/O code uses. One method copies a bitmap's pixels into
 * a flat 32-bit ARGB byte array. The other scales an image to fit a 640×480 landscape or 480×640
 * portrait canvas and centres it, leaving bands on two sides.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;





namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    class FileIOComImage
    {

        /// <summary>
        /// Locks the whole bitmap as Format32bppArgb, so each pixel is 4 bytes and a row is Width*4
        /// bytes. The copy of Width*Height*4 bytes therefore covers every row; for example, 100×50
        /// gives 20000 bytes. The lock is released before the array is returned.
        /// </summary>
        public Byte[] bitmapToByteArray(Bitmap srcBitmap)
        {
            //バイト配列に変換する領域を作る
            Rectangle rect =
                new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height);
            BitmapData bmpdata =
                srcBitmap.LockBits(rect, ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            //RGB値をバイト配列に格納する
            IntPtr ptr = bmpdata.Scan0;
            int length = srcBitmap.Width * srcBitmap.Height * 4;
            Byte[] bitmapDataBytes = new Byte[length];
            Marshal.Copy(ptr, bitmapDataBytes, 0, length);

            //bmpからbmpdata領域を解除する
            srcBitmap.UnlockBits(bmpdata);

            return bitmapDataBytes;
        }

        //--------------------------------------------------------------------
        // Description :サムネイル作成
        //--------------------------------------------------------------------
        public Bitmap createPreviewImage(Image inputImage, int longLength, int shortLength)
        {
            int width = longLength;
            int height = shortLength;
            int outputWidth = width;
            int outputHeight = height;
            int offsetX = 0;
            int offsetY = 0;
            // A square input (Width == Height) takes the portrait 480×640 canvas.
            if (inputImage.Width > inputImage.Height)
            {
                width = 640;
                height = 480;
            }
            else
            {
                width = 480;
                height = 640;
            }

            float outputratio;
            outputratio = (float)width / (float)height;
            float inputratio;
            inputratio = (float)inputImage.Width / (float)inputImage.Height;
            outputWidth = width;
            outputHeight = height;
            // When the canvas is wider than the image, height is kept and width shrinks with a
            // horizontal centring offset. Otherwise width is kept and height shrinks. Example: a
            // 1000×500 input on 640×480 has 1.333 < 2.0, so height becomes 320 and offsetY = 80.
            if (outputratio > inputratio)
            {
                outputWidth = (int)(outputHeight * inputratio);
                offsetX = (width - outputWidth) / 2;
            }
            else
            {
                outputHeight = (int)(outputWidth / inputratio);
                offsetY = (height - outputHeight) / 2;
            }
            Bitmap originalJpeg = new Bitmap(inputImage, outputWidth, outputHeight);
            Bitmap outputJpeg = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(outputJpeg))
            {
                g.DrawImage(originalJpeg, new Point(offsetX, offsetY));
            }
            return outputJpeg;
        }

    }
}
