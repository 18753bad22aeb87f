/*
 * Reads file info and then the thumbnail through the MainProcess singleton, converts the SkiaSharp
 * image to a GDI+ bitmap, and returns a copy scaled to fit size. getFileInfo must run first
 * because its imageFileInfo is passed to getThumbnailImage. The useEmbeddedThumbnails,
 * useExifOrientation and useWIC arguments are not used.
 */
using System;
using System.Drawing;
using SkiaSharp;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// サムネイルの取り出し。ファイル情報とサムネイルはエンジン（MainProcess）から読み、
    /// size に収まる大きさの Bitmap にする。
    /// </summary>
    public static class ThumbnailExtractor
    {
        public static Image FromFile(string filename, Size size, UseEmbeddedThumbnails useEmbeddedThumbnails, bool useExifOrientation, bool useWIC)
        {
            MainProcess mainProcess = MainProcess.getInstance();
            ImageFileInfoItem imageFileInfoItem = new ImageFileInfoItem();
            mainProcess.getFileInfo(filename, imageFileInfoItem, false);

            SKImage thumbnail = null;
            mainProcess.getThumbnailImage(filename, ref thumbnail, imageFileInfoItem.imageFileInfo);
            // When the engine gives no thumbnail, the method returns null rather than throwing.
            if (thumbnail == null)
            {
                return null;
            }
            // Both the SKImage and the intermediate bitmap are disposed here; only the resized
            // copy outlives the call.
            using (thumbnail)
            using (Image image = FileIOUtility.ToBitmap(thumbnail))
            {
                // Zero alignment is harmless because only bounds.Size is used. Example: a
                // 4000x3000 image fitted to 160x120 becomes 160x120, while a 100x80 image stays
                // 100x80.
                Rectangle bounds = Utility.GetSizedImageBounds(image, new Rectangle(Point.Empty, size), 0, 0);
                return new Bitmap(image, bounds.Size);
            }
        }
    }
}
