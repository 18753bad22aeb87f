using System;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;
using System.IO;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.DownloadManager
{   
    /// <summary>
    /// ファイルダウンロードクラス
    /// </summary>
    public class DownloadManager
    {
        /// <summary>
        /// ダウンロードサーバURL
        /// </summary>
        private const string DOWNLOAD_SERVER_URL_DEFAULT = "https://update.vendor.example";

        /// <summary>
        /// ダウンロードサーバURL: the preference Preference/DownloadServerURL, else the default
        /// </summary>
        private static string DOWNLOAD_SERVER_URL => Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/DownloadServerURL") ?? DOWNLOAD_SERVER_URL_DEFAULT;

        /// <summary>
        /// UpdInfoLTxtファイルダウンロードパス
        /// </summary>
        private const string UPDINFO_L_TXT_FILE_URL = @"/UpdInfo_L.txt";

        /// <summary>
        /// Server-relative path of the application update info text; it is appended directly to the
        /// server URL.
        /// </summary>
        private const string UPDINFO_A_TXT_FILE_URL = @"/spp_updata/Update_APP.txt";

        /// <summary>
        /// ローカルのUpdInfoLTxtファイル
        /// </summary>
        private const string UPDINFO_L_TXT_FILE = @"\UpdInfo_L.txt";

        /// <summary>
        /// Name under the Temp folder for the downloaded application info text; the leading
        /// backslash lets it be concatenated straight onto the Temp path.
        /// </summary>
        private const string UPDINFO_A_TXT_FILE = @"\Update_APP.txt";

        private const string LENSDB_DIRECTORY = @"\LensDatabase";

        private const string CHROMATIC_DIRECTORY = @"\Chromatic";

        /// <summary>
        /// Temp subfolder with separators on both sides, so a file name can be appended directly,
        /// e.g. user directory + "\Temp\" + "x.zip".
        /// </summary>
        private const string TMP_DIRECTORY = @"\Temp\";

        /// <summary>
        /// Inserted between LocalApplicationData and the process name to form the user directory,
        /// i.e. &lt;LocalApplicationData&gt;\DORTANEX\&lt;process name&gt;.
        /// </summary>
        private const string APP_DIRECTORY = @"\DORTANEX\";

        /// <summary>
        /// Downloadした結果、同じReviだった
        /// </summary>
        public const int DOWNLOAD_REV_SAME = -2;

        /// <summary>
        /// CANCELの受け取り値
        /// </summary>
        public const int DOWNLOAD_CANCEL = -1;

        /// <summary>
        /// 正常終了
        /// </summary>
        public const int DOWNLOAD_SUCCESS = 0;

        /// <summary>
        /// エラー種別
        /// </summary>
        public const int ERR_INTERNET_CONNECT_FAILED = 101;         // インターネット未接続／サーバ接続状態が不安定     
        public const int ERR_SERVER_TIMEOUT = 102;                  // サーバタイムアウト

        public const int ERR_UPDINFO_L_TXT_NOT_FOUND = 111;         // サーバにUpdInfoLTxtファイルが見つからない
        public const int ERR_UPDINFO_L_TXT_PATH_DEAD_LINK = 121;    // UpdInfo_L.Txt内に記載されたlpd更新情報ファイル（zip）のダウンロードパスが間違っている（デッドリンク）
        /// <summary>
        /// Also returned by both zip methods when the file name read from the info text fails
        /// isPlainFileName.
        /// </summary>
        public const int ERR_UPDINFO_L_TXT_CORRUPT = 201;           // UpdInfoLTxtファイルが壊れている、要素が足りない

        /// <summary>
        /// Reported when a WebClient download fails, whether it is started synchronously or
        /// reported in a completion handler.
        /// </summary>
        public const int ERR_DOWNLOAD_FAILED = 211;                 // サーバにUpdInfoLTxtファイルを保存できない（ディスク空き容量不足）
        public const int ERR_ZIP_FILE_DECOMPRESS = 221;             // lpd更新情報ファイル（zip）解凍に失敗

        public const int ERR_UPDATE_FILE_OVERWRITE_FAILED = 301;    // 解凍したlpdファイルを上書きできない（ディスク空き容量不足）

        public const int ERR_ETC = 901;                             // その他      


        /// <summary>
        /// ダウンロードキャンセルステータス
        /// ファイルダウンロード
        /// true：ダウンロードを中断
        /// false：ダウンロードを続行
        /// </summary>
        private bool m_cancel;

        /// <summary>
        /// ユーザディレクトリパス
        /// </summary>
        private string m_userDirectoryPath;

        /// <summary>
        /// UpdInfoLTxtファイル仮置パス
        /// </summary>
        private string m_updInfoLTxtTempPath;

        /// <summary>
        /// Temp path of the downloaded application info text; set only by
        /// startFileDownloadUpdInfoATxt.
        /// </summary>
        private string m_updInfoATxtTempPath;

        /// <summary>
        /// lpd更新情報ファイル（zip）ダウンロードURL
        /// </summary>
        private string m_lpdUpdZipDownloadUrl;

        /// <summary>
        /// lpd更新情報ファイル（zip）ファイル名
        /// </summary>
        private string m_lpdUpdZipFileName;

        /// <summary>
        /// lpd更新情報ファイル（zip）仮置パス
        /// </summary>
        private string m_lpdUpdZipFileTempPath;

        /// <summary>
        /// ファイルダウンロードクライアント
        /// </summary>
        private WebClient m_downloadClient;

        /// <summary>
        /// CallBack時に使用するデリゲート関数
        /// </summary>
        private Func<int, bool> m_notifyDownloadEnd;

        /// <summary>
        /// ダウンロードしたレンズデータのRev
        /// </summary>
        private int LensDataViersion;

        /// <summary>
        /// アップデート確認結果
        /// </summary>
        public enum UPDATE_APP : int
        {
            /// <summary>
            /// NEWAPP means the server's app version is above this build; WHATSNEW means the
            /// versions are equal and the WhatsNew preference is 0; NOWAPP is the default when
            /// nothing changed.
            /// </summary>
            NEWAPP = 0,
            WHATSNEW = 1,
            NOWAPP = 2,
            /// <summary>
            /// TIMEOUT comes only from a WebException with Timeout status; HPUPDATE means the
            /// server's detail-info version is above the saved one; LENSUPDATE means the server
            /// lens revision is newer; ERROR covers every other failure or downgrade.
            /// </summary>
            TIMEOUT = 3,
            HPUPDATE = 4,
            LENSUPDATE = 5,
            ERROR = 6,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DownloadManager()
        {
            // Nothing is derived here; the user directory and temp paths stay null until a start
            // or check method computes them.
            m_cancel = false;
            m_userDirectoryPath = null;

            m_updInfoLTxtTempPath = null;

            m_lpdUpdZipDownloadUrl = null;
            m_lpdUpdZipFileName = null;
            m_lpdUpdZipFileTempPath = null;

            m_downloadClient = null;
            m_notifyDownloadEnd = null;
        }

        /// <summary>
        /// UpdInfoLTxtファイル
        /// ファイルダウンロード開始
        /// </summary>
        /// <param name="notifyDownloadEnd">ダウンロード終了通知</param>
        /// <returns>戻り値：起動時のファイルダウンロード時の処理結果</returns>
        public int startFileDownloadUpdInfoLTxt(Func<int, bool> notifyDownloadEnd)
        {
            // AppData内に保存されているLPDファイルのユーザーディレクトリ取得
            string sProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The same user-directory formula is repeated in every info-text entry point, and each
            // one stores it so the later zip step can build its paths from it.
            string sUserDirectoryPath = sProgramDataPath + APP_DIRECTORY + Common.DortanexPhotoProUtility.ExeProcessname.sExeProcessName;

            // ユーザーディレクトリ保存
            m_userDirectoryPath = sUserDirectoryPath;

            // ファイルダウンロード：ディレクトリ作成
            m_updInfoLTxtTempPath = sUserDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;

            // デリゲート保存
            m_notifyDownloadEnd = notifyDownloadEnd;

            try
            {
                // ファイルダウンロード対象のURIを設定
                Uri downloadUri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_L_TXT_FILE_URL);

                // ファイルダウンロード非同期処理開始
                if (m_downloadClient == null)
                {
                    // Created lazily and kept for the life of this object, so the asynchronous and
                    // blocking steps share one client.
                    m_downloadClient = new WebClient();
                }
                // Both handlers are removed before the info-text handler is added back, so
                // repeated calls never stack handlers and a leftover zip handler cannot fire for
                // this download; removing a handler that is not attached does nothing.
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
                m_downloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);

                // Cleared before starting so that a cancel request left over from an earlier
                // download does not make this one discard its file.
                m_cancel = false;
                // Returns at once; the outcome arrives later through
                // fileDownloadCallbackUpdInfoLTxt, so DOWNLOAD_SUCCESS from this method only means
                // the download was started. Exceptions raised while starting map to
                // ERR_DOWNLOAD_FAILED or ERR_ETC.
                m_downloadClient.DownloadFileAsync(downloadUri, m_updInfoLTxtTempPath);
            }
            catch (WebException)
            {
                // ダウンロードに失敗
                return ERR_DOWNLOAD_FAILED;
            }
            catch (Exception)
            {
                // その他エラー
                return ERR_ETC;
            }

            // 正常終了
            return DOWNLOAD_SUCCESS;
        }


        /// <summary>
        /// Returns the revision of the local info text as a string, or null when it cannot be read.
        /// It also sets the user directory and temp info path, as the other entry points do.
        /// </summary>
        public string localUpdInfoLTxtRev()
        {
            // AppData内に保存されているLPDファイルのユーザーディレクトリ取得
            string sProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string sUserDirectoryPath = sProgramDataPath + APP_DIRECTORY + Common.DortanexPhotoProUtility.ExeProcessname.sExeProcessName;

            // ユーザーディレクトリ保存
            m_userDirectoryPath = sUserDirectoryPath;

            // ファイルダウンロード：ディレクトリ作成
            m_updInfoLTxtTempPath = sUserDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;

            // 内部で利用中のUpdInfoLTxtを取得
            UpdInoLTxtFileInput InfoTxt = new UpdInoLTxtFileInput();
            // The in-use copy lives directly in the user directory, not in Temp; only downloaded
            // copies go to Temp.
            InfoTxt.initialize(m_userDirectoryPath + UPDINFO_L_TXT_FILE);
            if (InfoTxt.readValue() == false)
                return null;
            return InfoTxt.Rev.ToString();
        }

        /// <summary>
        /// Blocking lens check that fills localVer and dlVer with the two revisions. On LENSUPDATE
        /// it stores the zip path and name for a following zip step.
        /// </summary>
        public UPDATE_APP startFileDownloadUpdInfoLTxtForCheck(ref string localVer, ref string dlVer)
        {
            // NOWAPP is kept when the two revisions are equal.
            UPDATE_APP RetVal = UPDATE_APP.NOWAPP;

            // AppData内に保存されているLPDファイルのユーザーディレクトリ取得
            string sProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string sUserDirectoryPath = sProgramDataPath + APP_DIRECTORY + Common.DortanexPhotoProUtility.ExeProcessname.sExeProcessName;

            // ユーザーディレクトリ保存
            m_userDirectoryPath = sUserDirectoryPath;

            // ファイルダウンロード：ディレクトリ作成
            m_updInfoLTxtTempPath = sUserDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;

           
            try
            {
                // 内部で利用中のUpdInfoLTxtを取得
                UpdInoLTxtFileInput InfoTxt = new UpdInoLTxtFileInput();
                InfoTxt.initialize(m_userDirectoryPath + UPDINFO_L_TXT_FILE);
                // Unlike the asynchronous handler, a missing or unreadable local file is reported
                // as ERROR here, before anything is downloaded.
                if (InfoTxt.readValue() == false)
                {
                    RetVal = UPDATE_APP.ERROR;
                    return RetVal;
                }
                localVer = InfoTxt.Rev.ToString();
                // 最新UpdInfoLTxtを取得
                // ファイルダウンロード対象のURIを設定
                Uri downloadUri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_L_TXT_FILE_URL);
                SppWebClient client = new SppWebClient();
                // A null Proxy makes the request go out directly, without the system proxy
                // settings.
                client.Proxy = null;

                // Blocks until the file is written, replacing any earlier temp copy.
                client.DownloadFile(downloadUri, m_updInfoLTxtTempPath);
                UpdInoLTxtFileInput NewInfoTxt = new UpdInoLTxtFileInput();
                NewInfoTxt.initialize(m_updInfoLTxtTempPath);

                if (NewInfoTxt.readValue() == false)
                {
                    RetVal = UPDATE_APP.ERROR;
                    return RetVal;
                }
                dlVer = NewInfoTxt.Rev.ToString();
                // Example: local Rev 5 and server Rev 7 give LENSUPDATE and store the zip fields;
                // 7 and 7 give NOWAPP; local 7 and server 5 give ERROR.
                if (NewInfoTxt.Rev > InfoTxt.Rev)
                {
                    RetVal = UPDATE_APP.LENSUPDATE;
                    m_lpdUpdZipDownloadUrl = NewInfoTxt.Path;
                    m_lpdUpdZipFileName = NewInfoTxt.FileName;
                }
                else if (InfoTxt.Rev > NewInfoTxt.Rev)
                {
                    RetVal = UPDATE_APP.ERROR;
                    return RetVal;

                }
            }
            catch (WebException e)
            {
                // Only a timeout is told apart; every other web failure is ERROR.
                if (e.Status == WebExceptionStatus.Timeout)
                {
                    return (DownloadManager.UPDATE_APP.TIMEOUT);
                }
                // ダウンロードに失敗
                return (DownloadManager.UPDATE_APP.ERROR);
            }
            catch (Exception)
            {
                // その他エラー
                return (DownloadManager.UPDATE_APP.ERROR);
            }

            // 正常終了
            return RetVal;
        }



        /// <summary>
        /// Blocking application update check. HpVersion receives the server's detail-info version,
        /// and dlVer receives the server's "Win" version string.
        /// </summary>
        public UPDATE_APP startFileDownloadUpdInfoATxt(ref string HpVersion,ref string dlVer )
        {
            UPDATE_APP RetVal = UPDATE_APP.NOWAPP;
           
            // 言語設定から情報テキストを切り替え
            string[] Files = getUpdateInfoLang();

            // 言語取得のために、アップデートファイルを一時的利用のためにPreferenceManager呼び出し
            Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", Files[2],true);

            // AppData内に保存されているLPDファイルのユーザーディレクトリ取得
            string sProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string sUserDirectoryPath = sProgramDataPath + APP_DIRECTORY + Common.DortanexPhotoProUtility.ExeProcessname.sExeProcessName;

            // ユーザーディレクトリ保存
            m_userDirectoryPath = sUserDirectoryPath;

            // ファイルダウンロード：ディレクトリ作成
            m_updInfoATxtTempPath = sUserDirectoryPath + TMP_DIRECTORY + UPDINFO_A_TXT_FILE;

            
            try
            {                
                // 最新UpdInfoATxtを取得
                // ファイルダウンロード対象のURIを設定
                Uri downloadUri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_A_TXT_FILE_URL);
                SppWebClient client = new SppWebClient();
                client.Proxy = null;

                // Goes to the Temp path computed above, replacing any earlier copy.
                client.DownloadFile(downloadUri, m_updInfoATxtTempPath);
                // Key of the application version in the downloaded text; the value must parse as
                // an int in the same form as buildVersion.
                string Software = "Win";
                // Key of the detail-info version, compared with the saved hpVersion preference.
                string HpInfo = "Detail-Info-Ver";

                // 情報テキストから情報を取得
                UpdInoATxtFileInput NewInfoText = new UpdInoATxtFileInput();
                NewInfoText.initialize(m_updInfoATxtTempPath);
                if (NewInfoText.readValue() == false)
                {
                    RetVal = UPDATE_APP.ERROR;
                    // 言語取得に使われた情報を消す
                    Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", Files[2],true);
                    return RetVal;
                }

                // 自身のVerを取得
                string buildVersion = null;
                Assembly ThisExeAssem = Assembly.GetExecutingAssembly();
                if (ThisExeAssem != null)
                {
                    FileVersionInfo ThisVer = FileVersionInfo.GetVersionInfo(ThisExeAssem.Location);

                    int major = ThisVer.FileMajorPart;
                    int minor = ThisVer.FileMinorPart;
                    int build = ThisVer.FileBuildPart;
                    int revision = 0; // NOTE: we do not consider the 4th part of the version as meaningful for the substraction.
                    // Each part is zero-padded to two digits and revision is fixed at 0. Example:
                    // 1.2.3 gives "01020300", parsed below as 1020300. A part above 99 adds digits
                    // and shifts the comparison.
                    buildVersion = string.Format("{0:D2}{1:D2}{2:D2}{3:D2}", major, minor, build, revision);
                }
                // If the assembly was null, buildVersion is still null and int.Parse throws, which
                // the general catch turns into ERROR.
                int VerMine = int.Parse(buildVersion);
                // バージョンの採取
                int VerAppNew = int.Parse(NewInfoText.infoDic[Software]);
                dlVer = NewInfoText.infoDic[Software];

                // バージョンを取得して、アップデート情報のテキストファイルから(branding allでアップデート確認可能)
                if (VerAppNew > VerMine)
                {
                    RetVal = UPDATE_APP.NEWAPP;
                }
                else if (VerAppNew == VerMine)
                {
                    //brandingアップデートによる、あたらしいバージョンなのにアップデートされない問題修正段階
                    string VerAppCurrent = Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/AppVersion");
                    int VerAppCurrentInt;
                    if (VerAppCurrent != null)
                    {
                       VerAppCurrentInt = int.Parse(VerAppCurrent);
                       // The stored version is older, so this build is recorded and WhatsNew is
                       // reset to 0, which makes the check below report WHATSNEW.
                       if (VerMine > VerAppCurrentInt)
                       {
                           Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/AppVersion", buildVersion, true);
                           Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/WhatsNew", "0", true);

                       }
                       else if (VerAppCurrentInt > VerMine)
                       {
                            //問題あったら
                           RetVal = UPDATE_APP.ERROR;
                           // 言語取得に使われた情報を消す
                           Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", Files[2], true);
                           Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", NewInfoText.infoDic[Files[1]], true);
                           return RetVal;
                       }

                    }
                    else
                    {
                        // No stored version yet, so this build is recorded and WhatsNew is set to
                        // 0, as for an upgrade.
                        Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/AppVersion", buildVersion, true);
                        Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/WhatsNew", "0", true);
                    
                    }
                    int WhatsNew = Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileIntValue("Preference/WhatsNew");
                    // Any nonzero WhatsNew value leaves the result at NOWAPP.
                    if (WhatsNew == 0)
                    {
                        RetVal = UPDATE_APP.WHATSNEW;

                    }
                }
                else
                {
                    // The server version is below this build, which is reported as ERROR with the
                    // detail text saved.
                    RetVal = UPDATE_APP.ERROR;
                    Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", Files[2], true);
                    Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", NewInfoText.infoDic[Files[1]], true);


                    return RetVal;

                }



                // 詳細情報のVer確認
                if (RetVal == UPDATE_APP.NOWAPP)
                {
                    // 保存済みの詳細情報Verとアップデート情報のテキストファイルのVerを比較
                    string Verhp = Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/hpVersion");
                    if (Verhp != null)
                    {
                        int VerhpInfo = int.Parse(Verhp);
                        int VerCurrentInfo = int.Parse(NewInfoText.infoDic[HpInfo]);
                        // Example: saved hpVersion 3 and server 4 give HPUPDATE; saved 4 and
                        // server 3 give ERROR; equal values keep NOWAPP.
                        if (VerCurrentInfo > VerhpInfo)
                        {
                            RetVal = UPDATE_APP.HPUPDATE;
                        }else if(VerhpInfo > VerCurrentInfo)
                        {
                            RetVal = UPDATE_APP.ERROR;
                        }
                    }

                }
                // These writes happen for NEWAPP, WHATSNEW, NOWAPP, HPUPDATE and the ERROR from
                // the detail check alike. A missing language key throws here, after some
                // preferences may already have been written.
                HpVersion = NewInfoText.infoDic[HpInfo];
                Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateURL", NewInfoText.infoDic[Files[0]], true);

                    Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", NewInfoText.infoDic[Files[1]], true);

                // 言語取得に使われた情報を消す
                Manager.PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", Files[2], true);
             



            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.Timeout)
                {
                   return UPDATE_APP.TIMEOUT;
                }
                // ダウンロードに失敗
                return UPDATE_APP.ERROR;
            }
            catch (Exception)
            {
                // その他エラー
                return UPDATE_APP.ERROR;
            }

            // 正常終了
            return RetVal;
        }

        /// <summary>
        /// Accepts only a bare file name. It rejects null or empty strings, names with characters
        /// invalid in file names (on Windows these include both path separators), and names made
        /// only of dots. Example: "lens.zip" passes, while "..\lens.zip", "sub/lens.zip" and ".."
        /// fail.
        /// </summary>
        private static bool isPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileName.Trim('.').Length > 0;
        }

        /// <summary>
        /// Builds the preference keys from the current thread culture. Example: "fr-FR" gives
        /// "Update-FR" and "Detail-Info-FR"; the third entry never changes.
        /// </summary>
        private static string[] getUpdateInfoLang() {
            string[] ReturningInfoLangs = { "Update-", "Detail-Info-", "Update_String.txt" };
            string SysLang = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            // Only the first two letters of the culture name are compared, so every region of a
            // language maps to the same suffix.
            switch (SysLang.Substring(0, 2))
            {
                case "ja":
                    ReturningInfoLangs[0] += "JP";
                    ReturningInfoLangs[1] += "JP";
                    break;

                case "en":
                    ReturningInfoLangs[0] += "EN";
                    ReturningInfoLangs[1] += "EN";
                    break;

                case "fr":
                    ReturningInfoLangs[0] += "FR";
                    ReturningInfoLangs[1] += "FR";
                    break;

                case "de":
                    ReturningInfoLangs[0] += "DE";
                    ReturningInfoLangs[1] += "DE";
                    break;

                case "it":
                    ReturningInfoLangs[0] += "IT";
                    ReturningInfoLangs[1] += "IT";
                    break;

                case "ko":
                    ReturningInfoLangs[0] += "KO";
                    ReturningInfoLangs[1] += "KO";
                    break;

                case "ru":
                    ReturningInfoLangs[0] += "RU";
                    ReturningInfoLangs[1] += "RU";
                    break;

                case "es":
                    ReturningInfoLangs[0] += "ES";
                    ReturningInfoLangs[1] += "ES";
                    break;

                case "zh":
                    // Only names ending in "CN", such as "zh-CN", pick simplified; any other
                    // Chinese culture name, such as "zh-TW", picks traditional.
                    if (SysLang.EndsWith("CN"))
                    {
                        ReturningInfoLangs[0] += "CH-S";
                        ReturningInfoLangs[1] += "CH-S";
                    }
                    else
                    {
                        ReturningInfoLangs[0] += "CH-T";
                        ReturningInfoLangs[1] += "CH-T";
                    }
                    break;

                // Languages not listed fall back to the JP keys.
                default:
                    ReturningInfoLangs[0] += "JP";
                    ReturningInfoLangs[1] += "JP";
                    break;
            }

            return ReturningInfoLangs;
        }

        /// <summary>
        /// UpdInfoLTxtファイル
        /// ファイルダウンロード完了処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">ダウンロード処理完了イベント</param>
        public void fileDownloadCallbackUpdInfoLTxt(object sender, AsyncCompletedEventArgs e)
        {
            // ファイルのダウンロード中にエラーが発生した場合
            if (e.Error != null)
            {
                // After a failed download the handler detaches itself, so the client can be reused
                // without a stale handler.
                m_notifyDownloadEnd.Invoke(ERR_DOWNLOAD_FAILED);
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
                return;
            }

            // ダウンロードキャンセル
            if (e.Cancelled == true)
            {
                // Set when CancelAsync stopped the transfer. The handler stays attached here, but
                // the start methods remove it before adding theirs.
                m_notifyDownloadEnd.Invoke(DOWNLOAD_CANCEL);
                return;
            }

            // キャンセルステータス
            if (true == m_cancel)
            {
                // 仮置UpdInfoLTxtファイル削除
                File.Delete(m_updInfoLTxtTempPath);

                // Cancel was requested but the transfer had already finished, so the downloaded
                // file is discarded and the caller is told it was cancelled.
                m_notifyDownloadEnd.Invoke(DOWNLOAD_CANCEL);
                return;
            }

            // 仮置ファイルと内部で使用中のReviを比較してファイルダウンロードが必要かどうかを判定

            // 仮置ファイルからReviを取得
            UpdInoLTxtFileInput UpdInoLTxt = new UpdInoLTxtFileInput();
            // The zip URL and name are taken from the downloaded copy before the revisions are
            // compared. This lets the first-run path below go on to a zip download.
            UpdInoLTxt.initialize(m_updInfoLTxtTempPath);
            if (false == UpdInoLTxt.readValue())
            {
                // UpdInfoLTxtファイル破損
                m_notifyDownloadEnd.Invoke(ERR_UPDINFO_L_TXT_CORRUPT);
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
                return;
            }

            // ファイルダウンロードURLを保存
            m_lpdUpdZipDownloadUrl = UpdInoLTxt.Path;

            // ファイルダウンロードファイル名を保存
            m_lpdUpdZipFileName = UpdInoLTxt.FileName;

            // 現在使用中のReviを取得
            UpdInoLTxtFileInput UpdInoLTxtCurrent = new UpdInoLTxtFileInput();
            // On first run there is no local copy, so DOWNLOAD_SUCCESS is reported to force the
            // zip download.
            UpdInoLTxtCurrent.initialize(m_userDirectoryPath + UPDINFO_L_TXT_FILE);
            if (false == UpdInoLTxtCurrent.readValue())
            {
                // 現在使用中のUpdInfoLTxtファイルが存在しないか、読み込みに失敗したら強制的にファイルDL実施（初回起動時）
                m_notifyDownloadEnd.Invoke(DOWNLOAD_SUCCESS);
                return;
            }

            // 仮置Revが現在使用中のReviを超えているか
            if (UpdInoLTxt.Rev > UpdInoLTxtCurrent.Rev)
            {
                // Kept only on this path; for example, downloaded Rev 8 against local Rev 6 stores
                // 8 and reports DOWNLOAD_SUCCESS.
                LensDataViersion = UpdInoLTxt.Rev;
                // 超えていれば上書き
                m_notifyDownloadEnd.Invoke(DOWNLOAD_SUCCESS);
                return;
            }
            else
            {
                // 超えていなければダウンロードしない旨を通知
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
                // Equal or lower revisions are both reported as DOWNLOAD_REV_SAME, and the handler
                // detaches.
                m_notifyDownloadEnd.Invoke(DOWNLOAD_REV_SAME);
                return;
            }
        }

        /// <summary>
        /// LpdUpd zipファイル
        /// ファイルダウンロード開始
        /// </summary>
        /// <param name="notifyDownloadEnd">ダウンロード終了通知</param>
        /// <returns>戻り値：起動時のファイルダウンロード時の処理結果</returns>
        public int startFileDownloadLpdUpdZip(Func<int, bool> notifyDownloadEnd)
        {
            // ファイル名にディレクトリ要素が含まれていないか確認
            if (!isPlainFileName(m_lpdUpdZipFileName))
            {
                // Checking before the name is joined to the Temp path keeps the zip and its
                // extraction inside Temp.
                return ERR_UPDINFO_L_TXT_CORRUPT;
            }

            // ファイルダウンロード：仮置き先ディレクトリ作成
            m_lpdUpdZipFileTempPath = m_userDirectoryPath + TMP_DIRECTORY + m_lpdUpdZipFileName;

            // デリゲート保存
            m_notifyDownloadEnd = notifyDownloadEnd;

            try
            {
                // ファイルダウンロード対象のURIを設定
                Uri downloadUri = new Uri(DOWNLOAD_SERVER_URL + m_lpdUpdZipDownloadUrl);

                // ファイルダウンロード非同期処理開始
                if (null == m_downloadClient)
                {
                    // A new client only gets the zip handler. A reused one first drops the
                    // info-text handler, then removes and re-adds the zip handler so it is
                    // attached exactly once.
                    m_downloadClient = new WebClient();
                    m_downloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
                }
                else
                {
                    // UpdInfoLTxtのコールバック登録解除
                    m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
                    
                    // LpdUPdZipのコールバック登録
                    m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
                    m_downloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
                }
                
                m_cancel = false;
                // Returns at once; the result arrives through fileDownloadCallbackLpdUpdZip and
                // the delegate saved above.
                m_downloadClient.DownloadFileAsync(downloadUri, m_lpdUpdZipFileTempPath);
            }
            catch (WebException)
            {
                // ダウンロードに失敗
                return ERR_DOWNLOAD_FAILED;
            }
            catch
            {
                // その他エラー
                return ERR_ETC;
            }

            // 正常終了
            return DOWNLOAD_SUCCESS;
        }


        /// <summary>
        /// Blocking form of the zip step that returns its result code instead of invoking a
        /// delegate. It depends on the fields set by an earlier info-text step.
        /// </summary>
        public int startFileDownloadLpdUpdZipAuto()
        {
            // ERR_ETC stays the result only if the copy block never assigns one; the paths below
            // either assign it or return early.
            int RetVal = ERR_ETC;

            // ファイル名にディレクトリ要素が含まれていないか確認
            if (!isPlainFileName(m_lpdUpdZipFileName))
            {
                return ERR_UPDINFO_L_TXT_CORRUPT;
            }

            // ファイルダウンロード：仮置き先ディレクトリ作成
            m_lpdUpdZipFileTempPath = m_userDirectoryPath + TMP_DIRECTORY + m_lpdUpdZipFileName;
            
            try
            {
                // ファイルダウンロード対象のURIを設定
                Uri downloadUri = new Uri(DOWNLOAD_SERVER_URL + m_lpdUpdZipDownloadUrl);

                if (null == m_downloadClient)
                {
                    m_downloadClient = new WebClient();
                }
                // 直接ダウンロード開始
                m_downloadClient.Proxy = null;
                // Blocks until the zip is saved in Temp; a failure here returns
                // ERR_DOWNLOAD_FAILED without touching the temp info text.
                m_downloadClient.DownloadFile(downloadUri, m_lpdUpdZipFileTempPath);

                // 解凍パス作成
                string sDecompressUpdateLpdName = Path.GetFileNameWithoutExtension(m_lpdUpdZipFileName);
                // Example: "lens_0007.zip" gives Temp\lens_0007, the folder the extracted files
                // are expected in.
                string sDecompressDirPath = m_userDirectoryPath + TMP_DIRECTORY + sDecompressUpdateLpdName;
                try
                {
                    // -- 압축 해제
                    string strcurExePath1 = Path.GetDirectoryName(sDecompressDirPath); 
                    // Extracts into Temp itself, not into sDecompressDirPath, so the zip must hold
                    // a top-level folder named like the zip without its extension. This
                    // two-argument overload throws if a file it would write already exists.
                    System.IO.Compression.ZipFile.ExtractToDirectory(m_lpdUpdZipFileTempPath, strcurExePath1);
                }
                catch 
                {
                    // 線ダウンロードしたファイルを削除
                    File.Delete(m_lpdUpdZipFileTempPath);
                    // The temp info text is removed as well, so a failed install is not treated as
                    // done.
                    File.Delete(m_updInfoLTxtTempPath);

                    return ERR_ZIP_FILE_DECOMPRESS;
                }

                try
                {
                    // 仮置先から各ディレクトリに上書き保存
                    string[] files = System.IO.Directory.GetFiles(sDecompressDirPath);

                    foreach (string file in files)
                    {
                        // ファイル名のみ取り出し
                        string fileNameWithoutPath = System.IO.Path.GetFileName(file);

                        //上書き先フルパス
                        string filePath = System.IO.Path.Combine(m_userDirectoryPath + @"\LensDatabase\Chromatic", fileNameWithoutPath);

                        // 上書き保存する
                        System.IO.File.Copy(file, filePath, true);
                    }

                    // UpdInfoLTxtの更新
                    File.Copy(m_updInfoLTxtTempPath, m_userDirectoryPath + UPDINFO_L_TXT_FILE, true);

                    RetVal = DOWNLOAD_SUCCESS;
                }
                catch
                {
                    // 仮置きへの格納失敗
                    RetVal = ERR_UPDATE_FILE_OVERWRITE_FAILED;
                }

                // 解凍の行われたディレクトリを削除
                if (Directory.Exists(sDecompressDirPath))
                {
                    // The extracted folder and the temp files are removed whether or not the copy
                    // succeeded.
                    Directory.Delete(sDecompressDirPath, true);
                }

                // 線ダウンロードしたファイルを削除
                File.Delete(m_lpdUpdZipFileTempPath);
                File.Delete(m_updInfoLTxtTempPath);
            }
            catch (WebException)
            {
                // ダウンロードに失敗
                return ERR_DOWNLOAD_FAILED;
            }
            catch
            {
                // その他エラー
                return ERR_ETC;
            }

            // Either DOWNLOAD_SUCCESS or ERR_UPDATE_FILE_OVERWRITE_FAILED, since failures earlier
            // in the method return directly.
            return RetVal;
        }


        /// <summary>
        /// LpdUpd zipファイル
        /// ファイルダウンロード完了処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">ダウンロード処理完了イベント</param>
        public void fileDownloadCallbackLpdUpdZip(object sender, AsyncCompletedEventArgs e)
        {
            // Starts as ERR_ETC and is replaced by the result of the copy block before it is
            // reported.
            int RetVal = ERR_ETC;

            // ファイルのダウンロード中にエラーが発生した場合
            if (e.Error != null)
            {
                // Unlike the info-text handler, this path leaves the zip handler attached; the
                // next start removes and re-adds it.
                m_notifyDownloadEnd.Invoke(ERR_DOWNLOAD_FAILED);
                return;
            }

            // ダウンロードキャンセル
            if (e.Cancelled == true)
            {
                m_notifyDownloadEnd.Invoke(DOWNLOAD_CANCEL);
                return;
            }

            // キャンセルステータス
            if (true == m_cancel)
            {
                // 仮置きLpd更新情報ファイル（Zip）ファイル削除
                File.Delete(m_lpdUpdZipFileTempPath);
                // A completed but cancelled download deletes both the zip and the temp info text,
                // so the next run starts from a fresh info-text download.
                File.Delete(m_updInfoLTxtTempPath);

                // キャンセル通知
                m_notifyDownloadEnd.Invoke(DOWNLOAD_CANCEL);
                return;
            }

            // 解凍パス作成
            string sDecompressUpdateLpdName = Path.GetFileNameWithoutExtension(m_lpdUpdZipFileName);
            string sDecompressDirPath = m_userDirectoryPath + TMP_DIRECTORY + sDecompressUpdateLpdName;
            try
            {
                // -- 압축 해제
                string strcurExePath1 = Path.GetDirectoryName(sDecompressDirPath);
                // Same extraction rule as the blocking path: the files must sit in a top-level
                // folder named like the zip without its extension.
                System.IO.Compression.ZipFile.ExtractToDirectory(m_lpdUpdZipFileTempPath, strcurExePath1);
            }
            catch 
            {
                // 線ダウンロードしたファイルを削除
                File.Delete(m_lpdUpdZipFileTempPath);
                File.Delete(m_updInfoLTxtTempPath);

                // The caller is notified only after the temp files are deleted.
                m_notifyDownloadEnd.Invoke(ERR_ZIP_FILE_DECOMPRESS);
                return;
            }

            try
            {
                // 仮置先から各ディレクトリに上書き保存
                string[] files= System.IO.Directory.GetFiles(sDecompressDirPath);

                // Top-level extracted files overwrite same-named files in LensDatabase\Chromatic.
                foreach (string file in files)
                {
                    // ファイル名のみ取り出し
                    string fileNameWithoutPath = System.IO.Path.GetFileName(file);



                    //上書き先フルパス
                    string filePath = System.IO.Path.Combine(m_userDirectoryPath+ @"\LensDatabase\Chromatic", fileNameWithoutPath);

                    // 上書き保存する
                    System.IO.File.Copy(file, filePath, true);
                }

                // UpdInfoLTxtの更新
                File.Copy(m_updInfoLTxtTempPath, m_userDirectoryPath + UPDINFO_L_TXT_FILE, true);

                // ファイルダウンロードコールバック解除
                m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);

                RetVal = DOWNLOAD_SUCCESS;
            }
            catch
            {
                // 仮置きへの格納失敗
                RetVal = ERR_UPDATE_FILE_OVERWRITE_FAILED;
            }

            // 解凍の行われたディレクトリを削除
            if (Directory.Exists(sDecompressDirPath))
            {
                Directory.Delete(sDecompressDirPath, true);
            }

            // 線ダウンロードしたファイルを削除
            File.Delete(m_lpdUpdZipFileTempPath);
            File.Delete(m_updInfoLTxtTempPath);

            // ファイルダウンロードの終了と結果を通知
            m_notifyDownloadEnd.Invoke(RetVal);
        }

        /// <summary>
        /// ファイルダウンロードを中断
        /// </summary>
        public void startFileDownloadUpdInfoLTxt()
        {
            // ファイルダウンロード停止
            m_cancel = true;
            // The flag is set first so that a transfer that finishes before CancelAsync takes
            // effect is still discarded by the completion handler. Calling this before any
            // download exists only sets the flag, and the next start clears it again.
            if (m_downloadClient != null)
            {
                m_downloadClient.CancelAsync();
            }
        }
    }
}
