using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.DownloadManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Stubs.UpdateServer;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// DownloadManager against the local stand-in update server (stubs/UpdateServer), reached through the
    /// preference Preference/DownloadServerURL. The user folder is the one DownloadManager itself uses.
    /// </summary>
    [Collection("PreferenceManager")]
    public class DownloadTests : IDisposable
    {
        private static readonly string User = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + "/DORTANEX/" + DortanexPhotoProUtility.ExeProcessname.sExeProcessName;
        private readonly string m_www = Path.Combine(Path.GetTempPath(), "updsrv-" + Guid.NewGuid().ToString("N"));
        private readonly LocalUpdateServer m_server;

        public DownloadTests()
        {
            // the installed program's user folders and its lens data revision 1
            foreach (string dir in new[] { "/Temp", "/LensDatabase/Chromatic" })
            {
                if (Directory.Exists(User + dir)) Directory.Delete(User + dir, true);
                Directory.CreateDirectory(User + dir);
            }
            File.WriteAllText(User + "/UpdInfo_L.txt", "REV=1\r\nPATH=\"/lpd_updata/LensUpd_1.zip\"\r\n");

            // the server: lens data revision 2, its zip and the application update text
            Directory.CreateDirectory(m_www + "/lpd_updata");
            Directory.CreateDirectory(m_www + "/spp_updata");
            File.WriteAllText(m_www + "/UpdInfo_L.txt", "REV=2\r\nPATH=\"/lpd_updata/LensUpd_2.zip\"\r\n");
            using (ZipArchive zip = ZipFile.Open(m_www + "/lpd_updata/LensUpd_2.zip", ZipArchiveMode.Create))
            using (StreamWriter lens = new StreamWriter(zip.CreateEntry("LensUpd_2/Lens2.lpd").Open()))
            {
                lens.Write("lens data 2");
            }
            File.WriteAllText(m_www + "/spp_updata/Update_APP.txt",
                "(Win)\n99000000\n(Detail-Info-Ver)\n5\n(Update-EN)\nhttp://127.0.0.1/update\n(Detail-Info-EN)\nLens data 2 is out\n");
            m_server = new LocalUpdateServer(m_www);

            PreferenceManager.initialize(true);
            PreferenceManager.setSPhotoproXMLFileValue("Preference/DownloadServerURL", m_server.Url, true);
        }

        public void Dispose()
        {
            m_server.Dispose();
            Directory.Delete(m_www, true);
        }

        /// <summary>Starts an asynchronous download and returns the code handed to its end notice.</summary>
        private static int run(Func<Func<int, bool>, int> start)
        {
            int result = int.MinValue;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, start(code => { result = code; done.Set(); return true; }));
            Assert.True(done.Wait(20000), "no end notice");
            return result;
        }

        [Fact]
        public void UpdInfoLTxt_IsFetchedAndItsRevisionComparedWithTheLocalOne()
        {
            DownloadManager manager = new DownloadManager();
            Assert.Equal("1", manager.localUpdInfoLTxtRev());
            string localVer = null, dlVer = null;
            Assert.Equal(DownloadManager.UPDATE_APP.LENSUPDATE, manager.startFileDownloadUpdInfoLTxtForCheck(ref localVer, ref dlVer));
            Assert.Equal(("1", "2"), (localVer, dlVer));
            Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, run(manager.startFileDownloadUpdInfoLTxt));

            // the same revision: nothing to download
            File.WriteAllText(User + "/UpdInfo_L.txt", "REV=2\r\n");
            Assert.Equal(DownloadManager.DOWNLOAD_REV_SAME, run(new DownloadManager().startFileDownloadUpdInfoLTxt));
            Assert.Equal(DownloadManager.UPDATE_APP.NOWAPP, new DownloadManager().startFileDownloadUpdInfoLTxtForCheck(ref localVer, ref dlVer));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LpdUpdZip_IsUnpackedIntoTheUserLensDatabase(bool auto)
        {
            DownloadManager manager = new DownloadManager();
            if (auto)
            {
                string localVer = null, dlVer = null;
                manager.startFileDownloadUpdInfoLTxtForCheck(ref localVer, ref dlVer);
                Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, manager.startFileDownloadLpdUpdZipAuto());
            }
            else
            {
                Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, run(manager.startFileDownloadUpdInfoLTxt));
                Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, run(manager.startFileDownloadLpdUpdZip));
            }
            Assert.Equal("lens data 2", File.ReadAllText(User + "/LensDatabase/Chromatic/Lens2.lpd"));
            Assert.Equal("2", manager.localUpdInfoLTxtRev());
            Assert.Empty(Directory.GetFileSystemEntries(User + "/Temp"));
        }

        [Fact]
        public void UpdInfoATxt_StoresTheUpdateNoticeInThePreferences()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                string hpVersion = null, dlVer = null;
                Assert.Equal(DownloadManager.UPDATE_APP.NEWAPP, new DownloadManager().startFileDownloadUpdInfoATxt(ref hpVersion, ref dlVer));
                Assert.Equal(("5", "99000000"), (hpVersion, dlVer));
                Assert.Equal("http://127.0.0.1/update", PreferenceManager.getSPhotoproXMLFileStringValue("Preference/UpdateURL"));
                Assert.Equal("Lens data 2 is out", PreferenceManager.getSPhotoproXMLFileStringValue("Preference/UpdateDetail"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("unreachable", DownloadManager.ERR_DOWNLOAD_FAILED)]
        [InlineData("missing", DownloadManager.ERR_DOWNLOAD_FAILED)]
        [InlineData("corrupt", DownloadManager.ERR_UPDINFO_L_TXT_CORRUPT)]
        [InlineData("deadlink", DownloadManager.ERR_DOWNLOAD_FAILED)]
        public void Faults_AreReported(string fault, int expected)
        {
            switch (fault)
            {
                case "unreachable": PreferenceManager.setSPhotoproXMLFileValue("Preference/DownloadServerURL", "http://127.0.0.1:1", true); break;
                case "missing": File.Delete(m_www + "/UpdInfo_L.txt"); break;
                case "corrupt": File.WriteAllText(m_www + "/UpdInfo_L.txt", "REV=two\r\n"); break;
                case "deadlink": File.Delete(m_www + "/lpd_updata/LensUpd_2.zip"); break;
            }
            DownloadManager manager = new DownloadManager();
            int result = run(manager.startFileDownloadUpdInfoLTxt);
            if (fault == "deadlink")
            {
                Assert.Equal(DownloadManager.DOWNLOAD_SUCCESS, result);
                result = run(manager.startFileDownloadLpdUpdZip);
            }
            Assert.Equal(expected, result);
            Assert.Equal("1", manager.localUpdInfoLTxtRev());
        }
    }
}
