// Preferences part: PreferenceManager runs as the application starts it, in a program named as the
// application (DORTANEX_PhotoPro6.exe, built here from a few lines) that sits in a bundle folder with the
// shipped data files, with the GPU-info helper three folders up and a HOME of its own.
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.CSharp;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// Each test gets its own HOME, which Dispose deletes. The compiled program and its bundle are
    /// built once per domain and shared by all tests.
    /// </summary>
    public class PreferenceTests : IDisposable
    {
        // each argument: "key=value" sets, "#key" reads as int, "@id" reads a text entry, "key" reads as string
        private const string Program = @"
using System; using Dortanex.PhotoPro.Manager.PreferenceManager;
static class P { static void Main(string[] args) {
    Console.WriteLine(""init="" + PreferenceManager.initialize());
    foreach (string a in args) {
        int eq = a.IndexOf('=');
        if (eq > 0) PreferenceManager.setSPhotoproXMLFileValue(a.Substring(0, eq), a.Substring(eq + 1), true);
        else if (a[0] == '#') Console.WriteLine(a + ""="" + PreferenceManager.getSPhotoproXMLFileIntValue(a.Substring(1)));
        else if (a[0] == '@') { StringTxtData t = PreferenceManager.getStringTxtData(a.Substring(1));
            Console.WriteLine(a + ""="" + t.Text + ""|"" + t.StringFont.Size + ""|"" + t.StringColor.R + "","" + t.StringColor.G + "","" + t.StringColor.B); }
        else Console.WriteLine(a + ""="" + PreferenceManager.getSPhotoproXMLFileStringValue(a));
    }
    Console.WriteLine(""end="" + PreferenceManager.end());
} }";

        /// <summary>
        /// Built on the first Run. Lazy's default thread-safe mode compiles only once even if tests
        /// run in parallel.
        /// </summary>
        private static readonly Lazy<string> s_exe = new Lazy<string>(BuildBundle);
        /// <summary>
        /// The preferences file and user folders go under this folder, so no test sees another's
        /// settings.
        /// </summary>
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "prefs-home-" + Guid.NewGuid().ToString("N"));

        private string XmlPath { get { return m_home + "/Library/Preferences/SPhotoPro.xml"; } }
        private string AppSupport { get { return m_home + "/Library/Application Support/DORTANEX_PhotoPro6"; } }

        public void Dispose()
        {
            if (Directory.Exists(m_home)) Directory.Delete(m_home, true);
        }

        // <root>/a/b/App holds the program and Contents/Resources; <root>/Resources the GPU-info helper
        private static string BuildBundle()
        {
            string outDir = AppDomain.CurrentDomain.BaseDirectory;
            string root = Path.Combine(Path.GetTempPath(), "prefs-bundle-" + Guid.NewGuid().ToString("N"));
            string app = Path.Combine(root, "a", "b", "App");
            // Deleted when the domain unloads rather than per test, since every test uses the same
            // bundle.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Directory.Delete(root, true);
            // Contents goes beside the program, while Resources goes to the bundle root, outside
            // the App folder.
            CopyDirectory(Path.Combine(outDir, "Contents"), Path.Combine(app, "Contents"));
            CopyDirectory(Path.Combine(outDir, "Resources"), Path.Combine(root, "Resources"));
            string exe = Path.Combine(app, "DORTANEX_PhotoPro6.exe");
            // References the product assembly from the test output folder, plus System.Drawing for
            // the font and colour that StringTxtData carries.
            var options = new CompilerParameters(new[] { Path.Combine(outDir, "Dortanex.PhotoPro.dll"), "System.Drawing.dll" }, exe) { GenerateExecutable = true };
            CompilerResults result = new CSharpCodeProvider().CompileAssemblyFromSource(options, Program);
            // On a compile error, the compiler output becomes the failure message.
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Output.Cast<string>()));
            return exe;
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The part after from loses its leading '/' so that Path.Combine does not treat it
                // as rooted.
                string target = Path.Combine(to, file.Substring(from.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        // one start of the program; returns its output lines
        private string Run(params string[] args)
        {
            // Runs the program under mono with each argument quoted, so a value with spaces stays
            // one argument.
            var start = new ProcessStartInfo("mono", "\"" + s_exe.Value + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // HOME sends the program's preferences to this test's folder. MONO_PATH lets it load
            // Dortanex.PhotoPro.dll from the test output folder.
            start.EnvironmentVariables["HOME"] = m_home;
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // A non-zero exit puts both the output and the error stream into the failure
                // message.
                Assert.True(process.ExitCode == 0, output + error);
                // Removes CR so that the asserts can match lines ending in "\n".
                return output.Replace("\r", "");
            }
        }

        private string XmlValue(string path)
        {
            var doc = new XmlDocument();
            doc.Load(XmlPath);
            // path is relative to the Photopro root element of the written preferences file.
            return doc.SelectSingleNode("/Photopro/" + path).InnerText;
        }

        [Fact]
        public void InitializeCreatesUserFoldersAndPreferencesFileAndEndWritesIt()
        {
            string output = Run();

            Assert.Contains("init=True\n", output);
            Assert.Contains("end=True\n", output);
            Assert.True(File.Exists(AppSupport + "/.LensData/LensDatabase/Chromatic/LensList.txt"));
            // After end, no Temp folder is left under Application Support.
            Assert.False(Directory.Exists(AppSupport + "/Temp"));
            // end marks a normal exit; no GPU device here, so the hardware run is chosen
            Assert.Equal("1", XmlValue("Preference/BeforeAppFinished"));
            Assert.Equal("-1", XmlValue("Preference/GPUIndex"));
        }

        [Fact]
        public void SetValueSurvivesEndAndNextInitialize()
        {
            // The first start sets the value and ends. The second is a new process, so the value
            // it prints can only come from the file.
            Run("Thumb/ThumbSize=7");

            string output = Run("Thumb/ThumbSize", "#Thumb/ThumbSize");

            Assert.Contains("Thumb/ThumbSize=7\n", output);
            Assert.Contains("#Thumb/ThumbSize=7\n", output);
            Assert.Equal("7", XmlValue("Thumb/ThumbSize"));
        }

        [Fact]
        public void StringTxtDataHasTextFontAndColourOfTheTablesOrTheIdItself()
        {
            string output = Run("@08006", "@99999");

            // the colour field is blue, green, red: 0000FF is red
            Assert.Contains("@08006=A file could not be read or written: |10|255,0,0\n", output);
            // 99999 has no table entry, so its text is the id itself, with size 10 and white.
            Assert.Contains("@99999=99999|10|255,255,255\n", output);
        }

        [Fact]
        public void PrintSettingGroupAlertDefaultsToOff()
        {
            Assert.Contains("PrintSetting/SppaSelectGroup=0\n", Run("PrintSetting/SppaSelectGroup"));
        }

        [Fact]
        public void BrokenPreferencesFileGivesDefaultsAndIsWrittenAnew()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
            // Truncated XML that still holds a ThumbSize of 7. Seeing the default 5 in both the
            // output and the file shows the file was read as broken and then rewritten.
            File.WriteAllText(XmlPath, "<Photopro><Thumb><ThumbSize>7</ThumbSize>");

            string output = Run("Thumb/ThumbSize");

            Assert.Contains("Thumb/ThumbSize=5\n", output);
            Assert.Equal("5", XmlValue("Thumb/ThumbSize"));
        }
    }
}
