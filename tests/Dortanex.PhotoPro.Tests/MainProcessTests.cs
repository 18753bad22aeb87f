using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The jobs of MainProcess (the engine) through MainProcess.getInstance(), on JPEG and TIFF files the
    /// tests make with System.Drawing.
    /// </summary>
    [Collection("PreferenceManager")]
    public class MainProcessTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "mp-" + Guid.NewGuid().ToString("N"));
        private readonly MainProcess m_mp = MainProcess.getInstance();

        public MainProcessTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        private string MakeImage(string name, ImageFormat format, int width = 64, int height = 48)
        {
            string path = Path.Combine(m_dir, name);
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.CornflowerBlue);
                    g.FillRectangle(Brushes.OrangeRed, 0, 0, width / 2, height / 2);
                }
                bmp.Save(path, format);
            }
            return path;
        }

        private ImageFileInfo ReadInfo(string path)
        {
            ImageFileInfoItem item = new ImageFileInfoItem();
            Assert.Equal((int)EmMainReturn.OK, m_mp.getFileInfo(path, item, false));
            return item.imageFileInfo;
        }

        [Fact]
        public void GetFileInfo_ReadsJpegAndTiff()
        {
            Assert.Equal(EmFileType.JPG, ReadInfo(MakeImage("a.jpg", ImageFormat.Jpeg)).FileType);
            Assert.Equal(EmFileType.TIFF, ReadInfo(MakeImage("a.tif", ImageFormat.Tiff)).FileType);
        }

        [Fact]
        public void GetFileInfo_ErrorsAndSkips()
        {
            Assert.Equal((int)EmMainReturn.ERROR_OTHER_ERROR, m_mp.getFileInfo(MakeImage("b.jpg", ImageFormat.Jpeg), null, false));
            // a "._" file beside a picture is the system's hidden companion file: skipped before FileIO reads it
            string hidden = MakeImage("._c.jpg", ImageFormat.Jpeg);
            Assert.Equal((int)EmMainReturn.ERROR_SKIP_FILE_INVALID_FILE_FORMAT, m_mp.getFileInfo(hidden, new ImageFileInfoItem(), false));
        }

        [Fact]
        public void Thumbnail_GetAndSet()
        {
            string path = MakeImage("t.jpg", ImageFormat.Jpeg, 640, 480);
            ImageFileInfo fi = ReadInfo(path);
            SKImage thumb = null;
            Assert.Equal(0, m_mp.getThumbnailImage(path, ref thumb, fi));
            Assert.NotNull(thumb);
            Assert.Equal(0, m_mp.setThumbnailImage(fi, EmColor.NOT_MONOCHROME, thumb));
        }

        [Fact]
        public void Preview_IsTheImageOfTheFile()
        {
            string path = MakeImage("p.jpg", ImageFormat.Jpeg, 320, 200);
            SKImage preview = null;
            Assert.Equal(0, m_mp.getPreviewImage(ReadInfo(path), ref preview));
            Assert.Equal(320, preview.Width);
            Assert.Equal(200, preview.Height);
        }

        [Fact]
        public void SaveImageFile_WritesJpegAndTiffOfTheImageSize()
        {
            string path = MakeImage("s.jpg", ImageFormat.Jpeg, 120, 80);
            ImageFileInfo fi = ReadInfo(path);
            SKImage image = SKImage.FromEncodedData(path);
            foreach (string outName in new[] { "out.jpg", "out.tif" })
            {
                string outPath = Path.Combine(m_dir, outName);
                Assert.Equal(0, m_mp.saveImageFile(fi, outPath, image, new Ifd(), new ClassAdjustmentParameters()));
                using (Bitmap saved = new Bitmap(outPath))
                {
                    Assert.Equal(new Size(120, 80), saved.Size);
                }
            }
        }

        [Fact]
        public void CustomSetting_ExportImportRoundTrip()
        {
            string xml = Path.Combine(m_dir, "custom.xml");
            m_mp.customAdjust.addColor("MyColor", new CustomAdjustColorEntry());
            Assert.Equal(0, m_mp.export(xml));
            CustomAdjust imported = new CustomAdjust();
            Assert.Equal(0, m_mp.import(xml, ref imported));
            Assert.Contains("MyColor", imported.getColorNameList());
            m_mp.customAdjust.removeColor("MyColor");
        }

        [Fact]
        public void UndoRedo_ReturnsTheRecordedParameters()
        {
            ReviewWindowInfoItem window = m_mp.reviewWindowInfoManagement.reviewWindowInfoItemArray[0];
            window.clsAdjustmentParameters = new ClassAdjustmentParameters { usWidth = 100 };
            Assert.Equal(0, m_mp.setAjustmentValue(0));
            window.clsAdjustmentParameters = new ClassAdjustmentParameters { usWidth = 50 };
            Assert.Equal(0, m_mp.setAjustmentValue(0));
            ClassAdjustmentParameters p = window.clsAdjustmentParameters.clone();
            Assert.Equal(0, m_mp.undoAdjustment(0, ref p));
            Assert.Equal(100, p.usWidth);
            Assert.Equal(0, m_mp.redoAdjustment(0, ref p));
            Assert.Equal(50, p.usWidth);
            m_mp.clearUndoRedoBuffer(0);
        }

        [Fact]
        public void SetAjustmentValue_RejectsAWindowOutOfRange()
        {
            Assert.NotEqual(0, m_mp.setAjustmentValue(m_mp.reviewWindowInfoManagement.reviewwindowlimit));
            Assert.NotEqual(0, m_mp.setAjustmentValue(-1));
        }
    }
}
