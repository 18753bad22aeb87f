/*
 * Tests two DNG pieces. A bitmap turned into a byte array by FileIODngCinemaImage and rebuilt from
 * it keeps its pixel colour. An IFD's ushort getter, asked for a tag stored as a LONG, returns
 * only the low 16 bits.
 */
using Dortanex.PhotoPro.Manager.FileIOManager;
using SkiaSharp;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// FileIO's DNG part: the Cinema DNG thumbnail's pixel round trip and the IFD getters.
    /// </summary>
    public class FileIODngTests
    {
        [Fact]
        public void CinemaThumbnailPixels_KeepTheirColoursThroughTheByteArray()
        {
            var bmp = new SKBitmap(4, 2);
            bmp.Erase(new SKColor(200, 30, 10));
            var cinema = new FileIODngCinemaImage();
            byte[] bgra = cinema.imageToByteArray(SKImage.FromBitmap(bmp));
            // The array carries no size, so width and height are passed again to rebuild the 4 x 2
            // image.
            using (SKBitmap back = SKBitmap.FromImage(cinema.byteArrayToImage(bgra, 4, 2)))
            {
                SKColor px = back.GetPixel(1, 1);
                Assert.True(px.Red == 200 && px.Green == 30 && px.Blue == 10, px.ToString());
            }
        }

        [Fact]
        public void UshortGetter_TruncatesALongValueAboveTheShortRange()
        {
            var ifd = new Ifd();
            var entry = new IfdEntry { tagId = (uint)EmTagID.TAG_IMAGEWIDTH, fieldType = EmFieldType.LONG, count = 1 };
            // 70000 = 0x11170 does not fit 16 bits; cutting it to 16 bits leaves 0x1170 = 4464.
            entry.Value.Add(70000u);
            ifd.addEntry(entry);
            ushort value = 0;
            Assert.Equal(EmReturn.OK, ifd.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref value));
            Assert.Equal(70000 - 65536, value);   // the low 16 bits
        }
    }
}
