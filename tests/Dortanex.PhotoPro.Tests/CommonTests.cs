/*
 * Runs the common helpers directly in the test process. The log tests start the log server, log
 * through the utility, stop the server, then pick the newest file whose name holds SPP_Log_
 * anywhere under the parent of the local application data folder. The parsing test runs in an
 * AppDomain of its own through EngineHost.Run. The other tests call the colour-mode conversions,
 * ClassMemoryManager, UnManagedDll and the Const crop tables with fixed inputs.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Common.Log;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.MemoryManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// Common part: the log server and its file, the native library loader, the crop tables of Const, the
    /// utility's conversions, the memory check.
    /// </summary>
    public class CommonTests
    {
        /// <summary>
        /// Matches the C signature double cos(double), so GetProcDelegate can bind the library's
        /// cos export and call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate double ProcCos(double x);

        [Fact]
        public void LogServerWritesLoggedMessagesToTheLogFile()
        {
            // One second back, so a log file whose write time is rounded down to the second the
            // test began still passes the filter below.
            DateTime start = DateTime.Now.AddSeconds(-1);
            DortanexPhotoProUtility.StartLogServerDefalutSetting();
            DortanexPhotoProUtility.InitLog("common-test init message");
            DortanexPhotoProUtility.Log("common-test debug message");
            OutputLogServer.Stop();

            // the server builds the path with "\\": under MONO_IOMAP it is a folder tree, without it one name
            string root = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            // Searches the whole tree under root, keeps the files written since start and takes
            // the newest; Last throws when nothing matches, which fails the test.
            string log = Directory.EnumerateFiles(root, "*SPP_Log_*", SearchOption.AllDirectories)
                .Where(f => File.GetLastWriteTime(f) >= start).OrderBy(File.GetLastWriteTime).Last();
            string text = File.ReadAllText(log);
            // InitLog's file must hold the word Initialize as well as the text it was given.
            Assert.Contains("Initialize", text);
            Assert.Contains("common-test init message", text);
            Assert.Contains("common-test debug message", text);
        }

        [Fact]
        public void LogServerGoesOnWritingAfterAWriteFailed()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            DortanexPhotoProUtility.StartLogServerDefalutSetting();
            DortanexPhotoProUtility.InitLog("common-test before the lock");
            // Waits for the line to appear in a file, because the file must exist before it can be
            // locked below.
            string log = WaitForLogWith(start, "common-test before the lock");

            // the log file held by another user: this line can't be written
            using (new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // Written while FileShare.None keeps every other opener out, so the server's write
                // of this line fails.
                DortanexPhotoProUtility.InitLog("common-test while locked");
                // Waits at most 100 × 50 ms = 5 s for the queue count to reach zero, then half a
                // second more, before the using block releases the lock.
                for (int i = 0; i < 100 && LogQueManage.GetCommandNum() != 0; i++) Thread.Sleep(50);
                Thread.Sleep(500);
            }
            // Only this line is asserted; the line logged under the lock is not checked.
            DortanexPhotoProUtility.InitLog("common-test after the lock");
            OutputLogServer.Stop();

            Assert.Contains("common-test after the lock", File.ReadAllText(log));
        }

        // the newest log file that holds the text, read without keeping the server from writing
        private static string WaitForLogWith(DateTime start, string text)
        {
            string root = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            // 200 tries 50 ms apart, about 10 s, before a TimeoutException carrying the text.
            for (int i = 0; i < 200; i++)
            {
                foreach (string file in Directory.EnumerateFiles(root, "*SPP_Log_*", SearchOption.AllDirectories).Where(f => File.GetLastWriteTime(f) >= start))
                {
                    // FileShare.ReadWrite lets the server keep the file open for writing while it
                    // is read here.
                    using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        if (reader.ReadToEnd().Contains(text)) return file;
                    }
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(text);
        }

        [Fact]
        public void ColourModesReadBackAsWritten()
        {
            foreach (EColorMode mode in new[] { EColorMode.E_COLOR_MODE_TANDORANGE, EColorMode.E_COLOR_MODE_POWDERBLUE, EColorMode.E_COLOR_MODE_DUOTONE })
            {
                Assert.Equal(mode, DortanexPhotoProUtility.getEnumFromString_ColorMode(DortanexPhotoProUtility.getStringFromEnum_ColorMode(mode)));
            }
        }

        [Fact]
        public void DecimalNumbersAreParsedInTheNumberFormatCulture()
        {
            // a German number format under an English user interface; a domain of its own for the separator cache
            EngineHost.Run("culture", () =>
            {
                // Both cultures are restored in finally, so later jobs in the same culture domain
                // start from the settings they had before.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                    float f = 0;
                    // Under de-DE the point in 1.5 and the comma in 2,25 must both be read as the
                    // decimal mark.
                    Assert.True(DortanexPhotoProUtility.floatParse("1.5", ref f));
                    Assert.Equal(1.5f, f);
                    Assert.True(DortanexPhotoProUtility.doubleParse("2,25", out double d));
                    Assert.Equal(2.25, d);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                }
            });
        }

        /// <summary>
        /// 3u &lt;&lt; 30 is 3,221,225,472 and 1u &lt;&lt; 30 is 1,073,741,824; each fits in a
        /// uint.
        /// </summary>
        [Fact]
        public void MemoryCheckPassesForARequestThatFitsThePhysicalMemory()
        {
            // 4 GB of output and work memory on a machine of 24 GB
            Assert.True(ClassMemoryManager.IsUseMemory(3u << 30, 1u << 30));
        }

        [Fact]
        public void UnManagedDllFindsExportsOfALoadedLibraryAndNullForMissingOnes()
        {
            using (var dll = new UnManagedDll("libm.so.6"))
            {
                Assert.NotEqual(IntPtr.Zero, dll.ipModuleHandle);
                // cos(0.0) is exactly 1.0, so an equal result shows the delegate reached the real
                // export.
                Assert.Equal(1.0, dll.GetProcDelegate<ProcCos>("cos")(0.0));
                Assert.Null(dll.GetProcDelegate<ProcCos>("NoSuchExportOfLibm"));
            }
            // A path that does not exist leaves ipModuleHandle at zero, and the constructor must
            // not throw.
            using (var missing = new UnManagedDll("/nonexistent/sensor/lib.dll"))
            {
                Assert.Equal(IntPtr.Zero, missing.ipModuleHandle);
            }
        }

        [Fact]
        public void CropTablesAreFoundByImageWidth()
        {
            // The first LOW entry's right and bottom edges serve as an image width and height that
            // the table contains.
            var table = Const.BAYER_IMAGE_NOMAL_DATAS;
            var low = table[Const.CropType.LOW][0];
            Assert.Equal(Const.CropType.LOW, DortanexPhotoProUtility.getCropType(table, low.usRight, low.usBottom));

            ushort l = 0, t = 0, r = 0, b = 0;
            Assert.True(DortanexPhotoProUtility.getCropPosFromAspectRateTable(table, low.usRight, low.usBottom, E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1, ref l, ref t, ref r, ref b));
            // The 1:1 crop must be square and, as the next assertion requires, as tall as the
            // whole image.
            Assert.Equal(r - l, b - t);
            Assert.Equal(low.usBottom, b - t);
            // 123 × 45 matches no table entry, so no crop position is returned.
            Assert.False(DortanexPhotoProUtility.getCropPosFromAspectRateTable(table, 123, 45, E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1, ref l, ref t, ref r, ref b));
        }
    }
}
