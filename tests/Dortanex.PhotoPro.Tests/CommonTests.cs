using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Log;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// Common part: the log server and its file, the native library loader, the crop tables of Const.
    /// </summary>
    public class CommonTests
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate double ProcCos(double x);

        [Fact]
        public void LogServerWritesLoggedMessagesToTheLogFile()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            DortanexPhotoProUtility.StartLogServerDefalutSetting();
            DortanexPhotoProUtility.InitLog("common-test init message");
            DortanexPhotoProUtility.Log("common-test debug message");
            OutputLogServer.Stop();

            // the server builds the path with "\\": under MONO_IOMAP it is a folder tree, without it one name
            string root = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            string log = Directory.EnumerateFiles(root, "*SPP_Log_*", SearchOption.AllDirectories)
                .Where(f => File.GetLastWriteTime(f) >= start).OrderBy(File.GetLastWriteTime).Last();
            string text = File.ReadAllText(log);
            Assert.Contains("Initialize", text);
            Assert.Contains("common-test init message", text);
            Assert.Contains("common-test debug message", text);
        }

        [Fact]
        public void UnManagedDllFindsExportsOfALoadedLibraryAndNullForMissingOnes()
        {
            using (var dll = new UnManagedDll("libm.so.6"))
            {
                Assert.NotEqual(IntPtr.Zero, dll.ipModuleHandle);
                Assert.Equal(1.0, dll.GetProcDelegate<ProcCos>("cos")(0.0));
                Assert.Null(dll.GetProcDelegate<ProcCos>("NoSuchExportOfLibm"));
            }
            using (var missing = new UnManagedDll("/nonexistent/sensor/lib.dll"))
            {
                Assert.Equal(IntPtr.Zero, missing.ipModuleHandle);
            }
        }

        [Fact]
        public void CropTablesAreFoundByImageWidth()
        {
            var table = Const.BAYER_IMAGE_NOMAL_DATAS;
            var low = table[Const.CropType.LOW][0];
            Assert.Equal(Const.CropType.LOW, DortanexPhotoProUtility.getCropType(table, low.usRight, low.usBottom));

            ushort l = 0, t = 0, r = 0, b = 0;
            Assert.True(DortanexPhotoProUtility.getCropPosFromAspectRateTable(table, low.usRight, low.usBottom, E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1, ref l, ref t, ref r, ref b));
            Assert.Equal(r - l, b - t);
            Assert.Equal(low.usBottom, b - t);
            Assert.False(DortanexPhotoProUtility.getCropPosFromAspectRateTable(table, 123, 45, E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1, ref l, ref t, ref r, ref b));
        }
    }
}
