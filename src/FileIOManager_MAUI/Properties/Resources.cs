// Stand-in for the FileIOManager_MAUI resources (Thumb_Tiff_V, Thumb_Tiff_H, cinemaDNG): the shipped
// default thumbnails are not in the first commit, so each is a plain gray PNG of the thumbnail's shape.
using SkiaSharp;

namespace FileIOManager_MAUI.Properties
{
    internal static class Resources
    {
        internal static byte[] Thumb_Tiff_V => Blank(120, 160);
        internal static byte[] Thumb_Tiff_H => Blank(160, 120);
        internal static byte[] cinemaDNG => Blank(160, 120);

        private static byte[] Blank(int width, int height)
        {
            using (SKBitmap bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Gray);
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
