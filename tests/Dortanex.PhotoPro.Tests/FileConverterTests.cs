// FileConverter.exe (012) started as its own process under Xvfb, and the engine's MainProcess.startFileConverter
// handing it requests from a program named as the application. Both run as the application's bundle lays
// them out (the test output copied: native libraries two folders up, Resources/SPP_GPUInfo three folders up)
// with a HOME of their own. AppBundle also serves DownloadTests.
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using RemoteTranceObject;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The test output laid out as the application's bundle, with a program named as the application that
    /// runs the engine's jobs: "convert mode source output colourspace" (MainProcess.startFileConverter),
    /// "download url step..." (DownloadManager, see DownloadTests; the step "cancel" stops a download).
    /// </summary>
    internal static class AppBundle
    {
        /// <summary>
        /// Compiled into the application program. The argument a[0] picks the mode. For convert,
        /// a[1] is the mode number, a[2] the source, a[3] the output and a[4] the colour space
        /// name, which is added as an ASCII tag together with white balance 1 and bit depth 16. Any
        /// other a[0] runs download, where a[1] is the server URL and each later argument is a
        /// step, printed as "step=result". In wait, a start result other than zero prints "start
        /// N"; otherwise the callback's code is printed, or "no end notice" after 30 s.
        /// </summary>
        private const string Driver = @"
using System; using System.IO; using System.Threading; using System.Globalization; using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess; using Dortanex.PhotoPro.Manager.FileIOManager; using RemoteTranceObject;
using Dortanex.PhotoPro.Manager.DownloadManager; using Dortanex.PhotoPro.Manager.PreferenceManager;
static class P {
  static void Main(string[] a) {
    if (a[0] == ""convert"") convert(a); else download(a);
  }
  // prints the server's result and the output's Exif colour space as the project's own reader sees it
  static void convert(string[] a) {
    MainProcess mp = MainProcess.getInstance();
    mp.initializePreferenceMgr();
    FileIOManager io = new FileIOManager();
    ImageFileInfo info = new ImageFileInfo();
    io.readFileInfo(a[2], info);
    info.FileName = a[2];
    Ifd param = new Ifd(); // the requested tags, as the engine adds them
    param.addEntry(new IfdEntry { Value = { a[4] }, count = a[4].Length, valueSize = a[4].Length > 4 ? a[4].Length : 0, fieldType = EmFieldType.ASCII, tagId = (uint)EmTagID.TAG_MAKERCOLORSPACE });
    param.addEntry(new IfdEntry { Value = { (ushort)1 }, count = 1, fieldType = EmFieldType.SHORT, tagId = (uint)EmTagID.TAG_WHITEBALANCE });
    param.addEntry(new IfdEntry { Value = { (ushort)16 }, count = 1, fieldType = EmFieldType.SHORT, tagId = (uint)EmTagID.TAG_PRM_TIFF_BIT });
    mp.startFileConverter(info, Const.TMP_INPUT_NAME, a[3], param, int.Parse(a[1]));
    ClassFileInfo.clsServerResult r = ((ClassFileInfo)Activator.GetObject(typeof(ClassFileInfo), ""ipc://FileConverter_Process/message"")).serverResult;
    Console.WriteLine(""result="" + r.iServerResult + ""|"" + r.sErrorMessage);
    if (a[1] == ""0"" && File.Exists(a[3])) {
      ImageFileInfo written = new ImageFileInfo(); ushort colorSpace = 0, whiteBalance = 0;
      io.readFileInfo(a[3], written); written.getTagValue(EmTagID.TAG_COLORSPACE, ref colorSpace); written.getTagValue(EmTagID.TAG_WHITEBALANCE, ref whiteBalance);
      Console.WriteLine(""colorspace="" + colorSpace + "" whitebalance="" + whiteBalance);
    }
  }
  static void download(string[] a) {
    Thread.CurrentThread.CurrentCulture = new CultureInfo(""en-US"");
    PreferenceManager.initialize(true);
    PreferenceManager.setSPhotoproXMLFileValue(""Preference/DownloadServerURL"", a[1], true);
    DownloadManager dm = new DownloadManager();
    string l = null, d = null;
    for (int i = 2; i < a.Length; i++) {
      string r;
      switch (a[i]) {
        case ""localRev"": r = dm.localUpdInfoLTxtRev(); break;
        case ""check"": r = dm.startFileDownloadUpdInfoLTxtForCheck(ref l, ref d) + "","" + l + "","" + d; break;
        case ""ltxt"": r = wait(dm.startFileDownloadUpdInfoLTxt); break;
        case ""zip"": r = wait(dm.startFileDownloadLpdUpdZip); break;
        case ""auto"": r = dm.startFileDownloadLpdUpdZipAuto().ToString(); break;
        case ""cancel"": dm.startFileDownloadUpdInfoLTxt(); r = """"; break;
        default: r = dm.startFileDownloadUpdInfoATxt(ref l, ref d) + "","" + l + "","" + d + "","" + PreferenceManager.getSPhotoproXMLFileStringValue(""Preference/UpdateURL"")
          + "","" + PreferenceManager.getSPhotoproXMLFileStringValue(""Preference/UpdateDetail""); break;
      }
      Console.WriteLine(a[i] + ""="" + r);
    }
  }
  // an asynchronous download: its start result, else the code handed to its end notice
  static string wait(Func<Func<int, bool>, int> start) {
    int end = int.MinValue; ManualResetEvent done = new ManualResetEvent(false);
    int started = start(code => { end = code; done.Set(); return true; });
    return started != 0 ? ""start "" + started : done.WaitOne(30000) ? end.ToString() : ""no end notice"";
  }
}";

        /// <summary>
        /// One bundle folder for the whole test run, named with a GUID so that runs do not collide.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Lazy runs layOut once, on the first read of App, even when several threads read it.
        /// </summary>
        private static readonly Lazy<string> s_app = new Lazy<string>(layOut);

        /// <summary>The folder of the programs (copied test output): natives two folders up, Resources three.</summary>
        public static string App { get { return s_app.Value; } }

        /// <summary>
        /// For example, with bin /w/out/bin/Debug, outRoot is /w/out, copied to Root/a, and app is
        /// Root/a/bin/Debug. Two folders up from app is Root/a, holding the copied natives, and
        /// three up is Root, where bin/Resources is copied to Root/Resources. The driver is
        /// compiled into app so that its entry assembly sits where the engine looks.
        /// </summary>
        private static string layOut()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string outRoot = Path.GetFullPath(Path.Combine(bin, "../.."));
            copyDirectory(outRoot, Path.Combine(Root, "a"));
            copyDirectory(Path.Combine(bin, "Resources"), Path.Combine(Root, "Resources"));
            string app = Path.Combine(Root, "a", bin.Substring(outRoot.Length).TrimStart('/'));
            CompilerParameters options = new CompilerParameters(new[] { app + "/Dortanex.PhotoPro.dll", app + "/SkiaSharp.dll", "System.Drawing.dll", "System.Runtime.Remoting.dll" }, app + "/DORTANEX_PhotoPro6.exe") { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, Driver);
            // Fails with the compiler's output when the driver does not compile.
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Output));
            // The bundle is removed when the test domain unloads; an IOException while deleting is
            // ignored.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
            return app;
        }

        private static void copyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // TrimStart drops the leading slash of the relative part; an absolute second path
                // would make Path.Combine ignore to.
                string target = Path.Combine(to, file.Substring(from.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        public static ProcessStartInfo Start(string exe, string home, params string[] args)
        {
            // Runs the program under mono, each argument wrapped in double quotes; UseShellExecute
            // must be false for the redirections and environment changes to apply.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(App, exe) + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["HOME"] = home;
            // Without XDG_DATA_HOME, Mono derives local application data from the HOME set above.
            info.EnvironmentVariables.Remove("XDG_DATA_HOME");
            return info;
        }

        /// <summary>Runs the application program to its end; returns what it prints.</summary>
        public static string Run(string home, params string[] args)
        {
            using (Process program = Process.Start(Start("DORTANEX_PhotoPro6.exe", home, args)))
            {
                // Standard output is read to its end before standard error, and both are returned
                // together.
                string printed = program.StandardOutput.ReadToEnd() + program.StandardError.ReadToEnd();
                // The program must end within 120 s.
                Assert.True(program.WaitForExit(120000));
                // Carriage returns are dropped so that assertions can match "\n" alone.
                return printed.Replace("\r", "");
            }
        }
    }

    /// <summary>FileConverter.exe started as its own process from the bundle, with a HOME of its own.</summary>
    public sealed class FileConverterProcess : IDisposable
    {
        /// <summary>
        /// One folder per fixture, holding HOME, the source image and every output.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "fconv-" + Guid.NewGuid().ToString("N"));
        public string Home { get { return Path.Combine(Root, "home"); } }
        /// <summary>
        /// The converter's temporary input under this HOME; tests write the engine's dump here
        /// before a mode 0 request.
        /// </summary>
        public string TempInput { get { return Home + "/Library/Application Support/DORTANEX_PhotoPro6/Temp/input.tmp"; } }
        private readonly Process m_server;

        public FileConverterProcess()
        {
            Directory.CreateDirectory(Home);
            // Polls the IPC object every 200 ms; reading iDummyResult forces a remote call,
            // because Activator.GetObject only builds a proxy.
            m_server = Process.Start(AppBundle.Start("FileConverter.exe", Home));
            for (int i = 0; ; i++)
            {
                try
                {
                    int unused = ((ClassFileInfo)Activator.GetObject(typeof(ClassFileInfo), "ipc://FileConverter_Process/message")).iDummyResult;
                    return;
                }
                catch (Exception) when (i < 300 && !m_server.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>One request through MainProcess.startFileConverter; returns what the program prints.</summary>
        public string Request(int mode, string source, string output, string colorSpace)
        {
            return AppBundle.Run(Home, "convert", mode.ToString(), source, output, colorSpace);
        }

        public void Dispose()
        {
            // Kill only while the process is still running; WaitForExit makes sure it has ended
            // before its folder is deleted.
            if (!m_server.HasExited) m_server.Kill();
            m_server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// The class fixture shares one converter process among all tests of this class.
    /// </summary>
    public class FileConverterTests : IClassFixture<FileConverterProcess>
    {
        private readonly FileConverterProcess m_converter;
        private readonly string m_source;

        /// <summary>
        /// Runs before each test: writes the 64 × 48 source JPEG and makes sure the Temp folder
        /// exists.
        /// </summary>
        public FileConverterTests(FileConverterProcess converter)
        {
            m_converter = converter;
            m_source = Path.Combine(converter.Root, "source.jpg");
            using (Bitmap source = image(64, 48))
            {
                source.Save(m_source, ImageFormat.Jpeg);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(converter.TempInput));
        }

        private static Bitmap image(int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(x * 4, y * 5, 128));
            return bitmap;
        }

        // 16 bits a channel as the engine dumps it for a 16-bit TIFF: the BMP headers, then rows top down, R,G,B
        private static byte[] bmp48(int width, int height)
        {
            byte[] bmp = EngineHost.Bmp(width, height, 48);
            // 320 × 6 = 1920 bytes a row, already a multiple of 4, so this padding adds nothing at
            // width 320.
            int row = (width * 6 + 3) & ~3;
            // Only the high byte of each little-endian 16-bit channel is set, so at x 100, y 20
            // red is 50, green 20 and blue 128.
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) { int o = 54 + y * row + x * 6; bmp[o + 1] = (byte)(x / 2); bmp[o + 3] = (byte)y; bmp[o + 5] = 128; }
            return bmp;
        }

        [Theory]
        [InlineData(24, "out.jpg")]
        [InlineData(48, "out.tif")]
        public void Mode0_TempImageBecomesTheOutputFileWithTheRequestedTags(int bits, string name)
        {
            if (bits == 24)
                using (Bitmap temp = image(64, 48)) temp.Save(m_converter.TempInput, ImageFormat.Bmp);
            else
                File.WriteAllBytes(m_converter.TempInput, bmp48(320, 240)); // the 16-bit writer's thumbnail needs 160x120 at least
            string output = Path.Combine(m_converter.Root, name);

            string printed = m_converter.Request(0, m_source, output, "AdobeRGB");

            // Result 0 with an empty message.
            Assert.Contains("result=0|\n", printed);
            // White balance 1 is the value the driver requested.
            Assert.Contains("colorspace=65535 whitebalance=1\n", printed); // Exif ColorSpace "uncalibrated" for the AdobeRGB asked for
            // The converter must remove its temporary input once the conversion succeeds.
            Assert.False(File.Exists(m_converter.TempInput));
            // 50 and 20 are bmp48's red and green high bytes at x 100, y 20.
            if (bits == 48) FileIOTests.AssertPixel(output, 100, 20, 50, 20);
        }

        [Fact]
        public void Mode1_SourceBecomesA24BitBmp()
        {
            string output = Path.Combine(m_converter.Root, "out.bmp");

            Assert.Contains("result=0|\n", m_converter.Request(1, m_source, output, "sRGB"));
            using (Bitmap written = new Bitmap(output))
            {
                Assert.Equal(new Size(64, 48), written.Size);
                Assert.Equal(PixelFormat.Format24bppRgb, written.PixelFormat);
            }
            // 160 and 50 are image()'s red and green at x 40, y 10: 40 × 4 and 10 × 5.
            FileIOTests.AssertPixel(output, 40, 10, 160, 50);
        }

        [Fact]
        public void MissingSourceFile_ComesBackAsTheErrorResultWithItsMessage()
        {
            // A temporary input is present, so only the source file is missing.
            using (Bitmap temp = image(8, 8)) temp.Save(m_converter.TempInput, ImageFormat.Bmp);
            string missing = Path.Combine(m_converter.Root, "missing.jpg");
            string output = Path.Combine(m_converter.Root, "missing-out.jpg");

            string printed = m_converter.Request(0, missing, output, "sRGB");

            // The error code and a message that names the missing file come back through the IPC
            // result, and no output file is left.
            Assert.Contains("result=" + (int)ClassFileInfo.clsServerResult.enumServerResult.ERROR_EXCEPTION + "|", printed);
            Assert.Contains("missing.jpg", printed);
            Assert.False(File.Exists(output));
        }
    }
}
