/*
 * Runs the download manager in a separate application process against a local HTTP server, one
 * fresh user folder and one fresh served folder for each test. The constructor lays out the
 * installed side at lens revision 1 and the server side at revision 2, with its zip and
 * application update text. Each test passes a list of steps; the program runs them in order and
 * prints one "step=result" line each, and the tests look for those lines and check the files left
 * behind.
 */
using System;
using System.IO;
using System.IO.Compression;
using Dortanex.PhotoPro.Manager.DownloadManager;
using Dortanex.PhotoPro.Stubs.UpdateServer;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// DownloadManager, run by the application program of AppBundle (HOME of its own, PreferenceManager
    /// initialized), against the local stand-in update server (stubs/UpdateServer) that the preference
    /// Preference/DownloadServerURL points at.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// HOME of the child process; with XDG_DATA_HOME removed, Mono puts local application data
        /// under HOME/.local/share, which is what User builds on.
        /// </summary>
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "dl-home-" + Guid.NewGuid().ToString("N"));
        private readonly string m_www = Path.Combine(Path.GetTempPath(), "dl-www-" + Guid.NewGuid().ToString("N"));
        private readonly LocalUpdateServer m_server;

        // the user folder DownloadManager uses (LocalApplicationData/DORTANEX/<process name>)
        private string User { get { return m_home + "/.local/share/DORTANEX/DORTANEX_PhotoPro6"; } }

        public DownloadTests()
        {
            // the installed program's user folders and its lens data revision 1
            Directory.CreateDirectory(User + "/Temp");
            Directory.CreateDirectory(User + "/LensDatabase/Chromatic");
            // The local revision file uses CRLF line ends and names the zip of revision 1.
            File.WriteAllText(User + "/UpdInfo_L.txt", "REV=1\r\nPATH=\"/lpd_updata/LensUpd_1.zip\"\r\n");

            // the server: lens data revision 2, its zip and the application update text
            Directory.CreateDirectory(m_www + "/lpd_updata");
            Directory.CreateDirectory(m_www + "/spp_updata");
            File.WriteAllText(m_www + "/UpdInfo_L.txt", "REV=2\r\nPATH=\"/lpd_updata/LensUpd_2.zip\"\r\n");
            // The zip's single entry sits in a LensUpd_2 folder; the unpack tests expect it in
            // LensDatabase/Chromatic without that folder.
            using (ZipArchive zip = ZipFile.Open(m_www + "/lpd_updata/LensUpd_2.zip", ZipArchiveMode.Create))
            using (StreamWriter lens = new StreamWriter(zip.CreateEntry("LensUpd_2/Lens2.lpd").Open()))
            {
                lens.Write("lens data 2");
            }
            // The atxt test expects 5 and 99000000 back from this text, in that order, along with
            // the URL and the detail line.
            File.WriteAllText(m_www + "/spp_updata/Update_APP.txt",
                "(Win)\n99000000\n(Detail-Info-Ver)\n5\n(Update-EN)\nhttp://127.0.0.1/update\n(Detail-Info-EN)\nLens data 2 is out\n");
            // Started only after every served file exists, on a free port.
            m_server = new LocalUpdateServer(m_www);
        }

        /// <summary>
        /// The listener is closed before the folder it serves is deleted.
        /// </summary>
        public void Dispose()
        {
            m_server.Dispose();
            Directory.Delete(m_www, true);
            Directory.Delete(m_home, true);
        }

        /// <summary>
        /// For example run("localRev", "ltxt") gives the arguments download, the server URL,
        /// localRev, ltxt.
        /// </summary>
        private string run(params string[] steps)
        {
            string[] args = new string[steps.Length + 2];
            args[0] = "download";
            args[1] = m_server.Url;
            steps.CopyTo(args, 2);
            return AppBundle.Run(m_home, args);
        }

        [Fact]
        public void UpdInfoLTxt_IsFetchedAndItsRevisionComparedWithTheLocalOne()
        {
            string printed = run("localRev", "check", "ltxt");

            Assert.Contains("localRev=1\n", printed);
            // LENSUPDATE with local revision 1 and server revision 2.
            Assert.Contains("check=" + DownloadManager.UPDATE_APP.LENSUPDATE + ",1,2\n", printed);
            Assert.Contains("ltxt=" + DownloadManager.DOWNLOAD_SUCCESS + "\n", printed);

            // the same revision: nothing to download
            File.WriteAllText(User + "/UpdInfo_L.txt", "REV=2\r\n");
            printed = run("check", "ltxt");
            Assert.Contains("check=" + DownloadManager.UPDATE_APP.NOWAPP + ",2,2\n", printed);
            Assert.Contains("ltxt=" + DownloadManager.DOWNLOAD_REV_SAME + "\n", printed);
        }

        /// <summary>
        /// Two routes to the same unpacked state: fetch the text and then the zip, or check and
        /// then the automatic zip download.
        /// </summary>
        [Theory]
        [InlineData("ltxt", "zip")]
        [InlineData("check", "auto")]
        public void LpdUpdZip_IsUnpackedIntoTheUserLensDatabase(string fetch, string unpack)
        {
            string printed = run(fetch, unpack, "localRev");

            Assert.Contains(unpack + "=" + DownloadManager.DOWNLOAD_SUCCESS + "\n", printed);
            Assert.Contains("localRev=2\n", printed);
            Assert.Equal("lens data 2", File.ReadAllText(User + "/LensDatabase/Chromatic/Lens2.lpd"));
            // The Temp folder must be empty once the zip has been unpacked.
            Assert.Empty(Directory.GetFileSystemEntries(User + "/Temp"));
        }

        [Fact]
        public void UpdInfoATxt_StoresTheUpdateNoticeInThePreferences()
        {
            // atxt falls through to the driver's default case, which also prints the stored
            // UpdateURL and UpdateDetail preferences.
            Assert.Contains("atxt=" + DownloadManager.UPDATE_APP.NEWAPP + ",5,99000000,http://127.0.0.1/update,Lens data 2 is out\n", run("atxt"));
        }

        [Fact]
        public void ADownloadStartedAfterACancelIsCarriedOut()
        {
            // The cancel step starts a text download without a callback; the next ltxt must still
            // end in success.
            string printed = run("cancel", "ltxt");

            Assert.Contains("ltxt=" + DownloadManager.DOWNLOAD_SUCCESS + "\n", printed);
        }

        [Fact]
        public void UpdInfoLTxtFetchedAgainAfterAFailedZipIsReportedAsItself()
        {
            File.Delete(m_www + "/lpd_updata/LensUpd_2.zip");

            // The second ltxt must print its own success even though the zip before it failed; the
            // revision stays 1 because nothing was unpacked.
            string printed = run("ltxt", "zip", "ltxt", "localRev");

            Assert.Contains("zip=" + DownloadManager.ERR_DOWNLOAD_FAILED + "\nltxt=" + DownloadManager.DOWNLOAD_SUCCESS + "\n", printed);
            Assert.Contains("localRev=1\n", printed);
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
                // unreachable closes the listener, so the connection fails; missing and deadlink
                // make the server answer 404; corrupt leaves a revision that is not a number.
                case "unreachable": m_server.Dispose(); break;
                case "missing": File.Delete(m_www + "/UpdInfo_L.txt"); break;
                case "corrupt": File.WriteAllText(m_www + "/UpdInfo_L.txt", "REV=two\r\n"); break;
                case "deadlink": File.Delete(m_www + "/lpd_updata/LensUpd_2.zip"); break;
            }

            // Only deadlink needs the zip step, because its text still downloads and the missing
            // zip shows up only at the zip step.
            string printed = fault == "deadlink" ? run("ltxt", "zip", "localRev") : run("ltxt", "localRev");

            Assert.Contains((fault == "deadlink" ? "zip=" : "ltxt=") + expected + "\n", printed);
            // Whatever the fault, the local revision must still be 1.
            Assert.Contains("localRev=1\n", printed);
        }
    }
}
