/*
 * Loads and saves the application's preferences and environment state, holding all of it in static
 * fields. initialize must run first. It takes the bundle path, loads the localized string table
 * that error messages draw on, and prepares the per-user Application Support folders and lens
 * data. It then reads the preferences XML into an ordered dictionary and collects qualifying GPU
 * rows from a helper process. Getters and setSPhotoproXMLFileValue work on that dictionary, while
 * deferred values wait in a second table until outputPreferenceInfo merges and writes both. end
 * records a finished run, writes the file and removes the temp folder.
 */
using Common.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Reflection;
using Common;
using Dortanex.PhotoPro.Common;
using Foundation;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
    /// <summary>
    /// DortanexPhotoProのPreference情報（ログ出力、RAW現像設定等）管理
    /// </summary>
    public static class PreferenceManager
    {
        /// <summary>
        /// Key on the left of "=" in an UpdInfo_L.txt line; getUpdInfoRevision parses the text on
        /// its right as the revision number.
        /// </summary>
        private const string UPDINFO_L_REV = "REV";
        private const string UPDINFO_L_PATH = "PATH";
        /// <summary>
        /// Each path fragment starts with "/", so fragments are joined by plain concatenation onto
        /// a base path, e.g. bundle path + "/Contents" + "/Resources".
        /// </summary>
        private const string CONTENTS_DIRECTORY = "/Contents";
        private const string LENSDATA_DIRECTORY = "/LensData";
        private const string UPDINFO_L_TXT_FILE = "/UpdInfo_L.txt";
        private const string LPD_UPDATA_DIRECTORY = "/lpd_updata";
        private const string RESOURCES_DIRECTORY = "/Resources";
        /// <summary>
        /// Localized resource folder names inside the bundle's Resources folder;
        /// getCultureDirectoryPath pairs each with the language prefix of the same suffix.
        /// </summary>
        private const string LOCALE_DIRECTORY_JA = "/Japanese.lproj";
        private const string LOCALE_DIRECTORY_EN = "/English.lproj";
        private const string LOCALE_DIRECTORY_FR = "/French.lproj";
        private const string LOCALE_DIRECTORY_GE = "/German.lproj";
        private const string LOCALE_DIRECTORY_IT = "/Italian.lproj";
        private const string LOCALE_DIRECTORY_SP = "/Spanish.lproj";
        private const string LOCALE_DIRECTORY_KO = "/Korean.lproj";
        private const string LOCALE_DIRECTORY_CS = "/zh_CN.lproj";
        private const string LOCALE_DIRECTORY_CT = "/zh_TW.lproj";
        private const string LOCALE_DIRECTORY_RU = "/Russian.lproj";
        private const string FONT_TXT_FILE = "/Font.txt";
        private const string STRING_TXT_FILE = "/String.txt";
        private const string LENSLIST_TXT_FILE = "/LensList.txt";
        private const string LIBRALY_DIRECTORY = "/Library";
        private const string APP_SUPPORT_DIRECTORY = "/Application Support";
        private const string LENSUPDINFO_DIRECTORY = "/.LensData";
        private const string LENSDB_DIRECTORY = "/LensDatabase";
        private const string CHROMATIC_DIRECTORY = "/Chromatic";
        private const string TMP_DIRECTORY = "/Temp";
        private const string PREFERENCES_DIRECTORY = "/Preferences";
        private const string SPHOTOPRO_XML_FILE = "/SPhotoPro.xml";
        /// <summary>
        /// SystemVersion.plist is read from this folder, and getSystemVersion splits its
        /// ProductVersion value into Major, Minor and Build.
        /// </summary>
        private const string SYS_VER_DIRECTORY = "/System/Library/CoreServices/";
        private const string SYS_VER_FILE = "SystemVersion.plist";
        private const string SYS_VER_TAG = "ProductVersion";
        /// <summary>
        /// Language prefixes tested with StartsWith against the first preferred language; the table
        /// is scanned in order and the first match wins.
        /// </summary>
        private const string CALTURE_NAME_JA = "ja";
        private const string CALTURE_NAME_EN = "en";
        private const string CALTURE_NAME_FR = "fr";
        private const string CALTURE_NAME_GE = "de";
        private const string CALTURE_NAME_IT = "it";
        private const string CALTURE_NAME_SP = "es";
        private const string CALTURE_NAME_KO = "ko";
        private const string CALTURE_NAME_CS = "zh-Hans";
        private const string CALTURE_NAME_CT = "zh-Hant";
        private const string CALTURE_NAME_RU = "ru";

        /// <summary>
        /// Lowest platform version getGPUInfo accepts for a GPU row; rows reporting below 1.2 are
        /// dropped.
        /// </summary>
        private const int OPENCL_VER_MAJOR = 1;
        private const int OPENCL_VER_MINOR = 2;

        /// <summary>
        /// String ID passed through StringTextUtility.GetStringText and getStringTxtData to get the
        /// error text that is put in front of the failing path in logged file errors.
        /// </summary>
        private const string ERR_MSG_C_5 = "E_STR_MSGDLG_ERR_FILEIO_ERR";

        // システム情報
        private static string m_installPath;
        /// <summary>
        /// Full path of SPhotoPro.xml under ~/Library/Preferences; set in checkUserDirectory and
        /// used by every read and write of the preferences.
        /// </summary>
        private static string m_xmlPath;
        /// <summary>
        /// Per-user Temp folder under Application Support; created at startup and deleted with its
        /// contents by end.
        /// </summary>
        private static string m_tmpPath;
        /// <summary>
        /// Per-user copy of the Chromatic lens data, kept in step with the bundled copy by
        /// checkUserDirectory.
        /// </summary>
        private static string m_UserLocalChromaticPath;
        /// <summary>
        /// Preference values keyed by path-like names such as "Preference/GPUIndex". Values set
        /// with immediately true go here, and every getter reads from here. Null until
        /// getPreferenceInfo runs.
        /// </summary>
        private static OrderedDictionary m_xmlFileData;
        /// <summary>
        /// Values set with immediately false; getters cannot see them until outputPreferenceInfo
        /// copies them into m_xmlFileData before writing.
        /// </summary>
        private static OrderedDictionary m_xmlFileRebootApplyData;
        /// <summary>
        /// Localized string table filled from String.txt; getStringTxtData reads it and falls back
        /// to a default entry for unknown IDs.
        /// </summary>
        private static System.Collections.Hashtable m_stirngTxtData;
        public static string UserLocalChromaticPath
        {
            get { return m_UserLocalChromaticPath; }
        }
        /// <summary>
        /// Marker line in LensList.txt; getLensVersion takes the next non-empty line after it as
        /// the version number.
        /// </summary>
        private const string LENSLIST_VERSIONTAG = "#[Version]";

        // 各種閾値
        // 4GByte
        private const ulong NEED_TOTALPHYSICALMEMORY = 4294967295;

        /// <summary>
        /// Integer keys under which getGPUInfo stores a row's platform fields in each GPU
        /// dictionary; only the ID, vendor and version are filled.
        /// </summary>
        public enum PlatformInfoString
        {
            CL_PLATFORM_PROFILE = 2304,
            CL_PLATFORM_VERSION = 2305,
            CL_PLATFORM_NAME = 2306,
            CL_PLATFORM_VENDOR = 2307,
            CL_PLATFORM_EXTENSIONS = 2308,
            CL_PLATFORM_ID = 2457,
        }

        /// <summary>
        /// Integer keys for a row's device fields in each GPU dictionary; getGPUInfo fills the ID,
        /// name, vendor, driver version and memory size.
        /// </summary>
        public enum DeviceInfoString
        {
            CL_DEVICE_NAME = 4139,
            CL_DEVICE_VENDOR = 4140,
            CL_DRIVER_VERSION = 4141,
            CL_DEVICE_GLOBAL_MEM_SIZE = 4127,
            CL_DEVICE_PROFILE = 4142,
            Version = 4143,
            CL_DEVICE_ID = 4095,
            Extensions = 4144,
        }

        /// <summary>
        /// Bit flags: Default is bit 0, Cpu bit 1, Gpu bit 2 and Accelerator bit 3. All sets the 32
        /// low bits, so it includes every other flag.
        /// </summary>
        public enum DeviceType : long
        {
            All = 0xFFFFFFFF,
            Cpu = (1 << 1),
            Gpu = (1 << 2),
            Accelerator = (1 << 3),
            Default = (1 << 0)
        }

        /// <summary>
        /// Resets the shared paths and tables to null, so every member that reads them depends on
        /// initialize having run first.
        /// </summary>
        static PreferenceManager()
        {
            m_installPath = null;
            m_xmlPath = null;
            m_tmpPath = null;
            m_xmlFileData = null;
            m_xmlFileRebootApplyData = null;
            m_UserLocalChromaticPath = null;
            m_stirngTxtData = null;
        }

        // GPUの実行情報のリスト
        private static List<Dictionary<int, string>> m_GPUInfo;

        // 選択しているGPUの実行情報
        private static int m_SelectedGPUInfo = -1;


        // リッチメモリ使用フラグ
        private static bool m_EnableRichMemory = false;

        // 動作環境
        // OSのDeploymentTargetに保障できる最小値を設定
        private static int m_Major = 10;
        /// <summary>
        /// Start at 10.9 so version checks have a usable floor when getSystemVersion has not run or
        /// cannot read the plist; Build stays -1 until a third version part is parsed.
        /// </summary>
        private static int m_Minor = 9;
        private static int m_Build = -1;
        /// <summary>
        /// Set after one successful parse so getSystemVersion reads the plist only once; a failed
        /// read leaves it false, and a later call tries again.
        /// </summary>
        private static bool m_bOsVerInitialized = false;

        #region GPUInfo

        /// <summary>
        /// Revalidates the saved GPU choice on every call through setGPUIndex, which may reset that
        /// choice and rewrite the preferences file, then copies the chosen row's fields into the
        /// ref arguments. It returns the row index, or -1 when no valid choice exists, in which
        /// case every ref argument is left unchanged.
        /// </summary>
        public static int getSelectGPUInfo(
            ref int devID,
            ref String vender,
            ref String version,
            ref ushort vram,
            ref int plaID,
            ref String plaVender,
            ref String plaVersion)
        {
            setGPUIndex();
            if (m_SelectedGPUInfo != -1)
            {
                vender = m_GPUInfo[m_SelectedGPUInfo][(int)DeviceInfoString.CL_DEVICE_VENDOR];
                version = m_GPUInfo[m_SelectedGPUInfo][(int)DeviceInfoString.CL_DRIVER_VERSION];
                // The memory size is stored as a decimal string and is parsed as UInt64 before the
                // cast to ushort.
                UInt64 uVal = UInt64.Parse(m_GPUInfo[m_SelectedGPUInfo][(int)DeviceInfoString.CL_DEVICE_GLOBAL_MEM_SIZE]);
                vram = (ushort)uVal;
                // The platform and device IDs go through int.Parse, so a non-numeric field in the
                // row throws here.
                plaID = int.Parse(m_GPUInfo[m_SelectedGPUInfo][(int)PlatformInfoString.CL_PLATFORM_ID]);
                plaVender = m_GPUInfo[m_SelectedGPUInfo][(int)PlatformInfoString.CL_PLATFORM_VENDOR];
                plaVersion = m_GPUInfo[m_SelectedGPUInfo][(int)PlatformInfoString.CL_PLATFORM_VERSION];
                devID = int.Parse(m_GPUInfo[m_SelectedGPUInfo][(int)DeviceInfoString.CL_DEVICE_ID]);
            }
            return m_SelectedGPUInfo;
        }

        #endregion GPUInfo

        #region SPhotoPro XML

        /// <summary>
        /// XMLファイルからデータを取得しているか？をget;set;で取得する
        /// </summary>
        public static bool bGetPreferenceInfo
        {
            // Holds the result of getPreferenceInfo from initialize; it is false when
            // XMLFileIO.readValue reported failure.
            get;
            set;
        }

        /// <summary>
        /// True only after checkUseRichMemory found enough memory on a 64-bit OS; it stays false
        /// when initialize ran with isSave true.
        /// </summary>
        public static bool EnableRichMemory
        {
            get { return m_EnableRichMemory; }
        }

        /// <summary>
        /// OS version parts as set by getSystemVersion, or the 10.9 defaults with Build -1 if no
        /// version has been parsed.
        /// </summary>
        public static int Major
        {
            get { return m_Major; }
        }
        public static int Minor
        {
            get { return m_Minor; }
        }
        public static int Build
        {
            get { return m_Build; }
        }

        /// <summary>
        /// Exposes the live list of qualifying GPU rows. It is null until initialize has called
        /// getGPUInfo, and Preference/GPUIndex stores a position in this list.
        /// </summary>
        public static List<Dictionary<int, string>> GPUInfo
        {
            get { return m_GPUInfo; }
        }

        /// <summary>
        /// Returns the localized entry for textID. An ID missing from the table yields a new entry
        /// whose text is the ID itself, in 10-point white Lucida Grande, so callers still get
        /// displayable text. Any exception, such as the table being null before initialize, yields
        /// null, which the error paths below check for.
        /// </summary>
        public static StringTxtData getStringTxtData(string textID)
        {
            try
            {
                if (DortanexPhotoProUtility.designerCheck())
                {
                    return new StringTxtData();
                }
                // Hashtable returns null for a missing key rather than throwing, which is what
                // sends unknown IDs into the fallback.
                StringTxtData textData = (StringTxtData)m_stirngTxtData[textID];
                if (textData == null)
                {
                    textData = new StringTxtData();
                    textData.Text = textID;
                    textData.StringFont = new System.Drawing.Font("Lucida Grande", 10);
                    textData.StringColor = System.Drawing.Color.White;
                }
                return textData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Preferenceクラスで扱う情報と準備した環境情報をセットアップします。
        /// アプリケーション起動時に最初に一回呼ぶことが前提です。
        /// </summary>
        /// <exception cref="Exception" />
        /// <returns>(bool)TRUE：正常更新完了 / FALSE：インストールパスが取得できない</returns>
        /// \ingroup group_Manager_PreferenceManager
        public static bool initialize(bool isSave = false)
        {
            // Steps run in a fixed order because later ones rely on earlier state. Loading strings
            // needs m_installPath, and its font table comes from Font.txt while its boolean result
            // is ignored. checkUserDirectory sets m_xmlPath before getPreferenceInfo reads it.
            // With isSave true, the two checks that rewrite the preferences file are skipped.
            // Exceptions are logged and rethrown; false is returned only when there is no bundle
            // path.
            DortanexPhotoProUtility.InitLog("start PreferenceManager.initialize", isSave);
            try
            {
                m_installPath = NSBundle.MainBundle.BundlePath;
                if (string.IsNullOrEmpty(m_installPath))
                {
                    DortanexPhotoProUtility.InitLog("m_installPath is null or empty", isSave);
                    return false;
                }
                // StringTxtData初期化
                m_stirngTxtData = new System.Collections.Hashtable();
                // 文字列テキスト
                getStringTxtFileInfo(getFontTxtFileInfo());
                // checkUserDirectory may throw a DortanexPhotoProException, which builds its
                // message through getStringTxtData, so the string table has to be loaded first.
                checkUserDirectory();

                bGetPreferenceInfo = getPreferenceInfo();

                if (!isSave)
                {
                    checkUseRichMemory();
                }

                // Runs regardless of isSave because getSelectGPUInfo and checkUseGPU index into
                // m_GPUInfo.
                getGPUInfo();
                if (!isSave)
                {
                    checkUseGPU();
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.InitLog("Exception occurred in PreferenceManager.initalize(). Message:" + ex.Message, isSave);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Preferenceクラスで扱う情報と準備した環境情報を終了
        /// アプリケーション終了時に呼ぶことが前提です。
        /// </summary>
        /// <exception cref="Exception" />
        /// <returns>TRUE：正常更新完了 / FALSE：ファイルへの書き込みで失敗したところがある</returns>
        /// \ingroup group_Manager_PreferenceManager
        public static bool end()
        {
            // Stores "1" in Preference/BeforeAppFinished before writing. checkUseRichMemory resets
            // it to "0" at the next start, so finding "0" there means the previous run never
            // reached end. Write failures are rethrown, a failed temp-folder delete is ignored,
            // and the write result is returned.
            bool back = false;
            try
            {
                setSPhotoproXMLFileValue("Preference/BeforeAppFinished", "1", true);
                back = outputPreferenceInfo();
            }
            catch (Exception e)
            {
                throw e;
            }
            try
            {
                // Temporaryフォルダに作った一時保存ファイル・フォルダ群を削除
                if (Directory.Exists(m_tmpPath))
                {
                    // Deletes recursively; any error here is swallowed so shutdown still returns
                    // the write result.
                    Directory.Delete(m_tmpPath, true);
                }
            }
            catch (Exception)
            {
            }



            return back;
        }

        /// <summary>
        /// ユーザーディレクトリ内の対象ファイル存在確認とファイルチェック
        /// </summary>
        /// <exception cref="Exception"/>
        private static void checkUserDirectory()
        {
            // Builds the per-user paths under ~/Library/Application Support/<process name> (Temp,
            // .LensData/LensDatabase/Chromatic and UpdInfo_L.txt) plus the preferences XML path,
            // then makes sure the folders exist. The local Chromatic folder is seeded from the
            // bundle when it has just been created, or replaced in full when the bundled
            // LensList.txt version is newer. UpdInfo_L.txt is then replaced when the bundled
            // revision is higher. Folder or file failures surface as DortanexPhotoProException.
            string userHomeDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // Path.Combine inserts the separator before the process name, while the other
            // fragments carry their own leading slash.
            string appSupportPath = Path.Combine(userHomeDirectory + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
            m_tmpPath = appSupportPath + TMP_DIRECTORY;
            string lensDatabasePath = appSupportPath + LENSUPDINFO_DIRECTORY + LENSDB_DIRECTORY;
            string userUpdInfoPath = appSupportPath + UPDINFO_L_TXT_FILE;
            string installChromaticPath = m_installPath + CONTENTS_DIRECTORY + RESOURCES_DIRECTORY + LENSDB_DIRECTORY + CHROMATIC_DIRECTORY;
            string installUpdInfoPath = installChromaticPath + UPDINFO_L_TXT_FILE;
            // UserLocalChromaticPath
            m_UserLocalChromaticPath = lensDatabasePath + CHROMATIC_DIRECTORY;
            m_xmlPath = userHomeDirectory + LIBRALY_DIRECTORY + PREFERENCES_DIRECTORY + SPHOTOPRO_XML_FILE;
            try
            {
                checkDirectory(appSupportPath);
                checkDirectory(m_tmpPath);
                checkDirectory(lensDatabasePath);
                // UserLocalChromatic directoryとファイルチェック
                if (!checkDirectory(m_UserLocalChromaticPath))
                {
                    // checkDirectory returns false only when it had to create the folder, so this
                    // branch is first-time setup. Only top-level files are copied, and
                    // UpdInfo_L.txt is copied only if the user has none yet.
                    if (Directory.Exists(installChromaticPath))
                    {
                        directoryFileCopy(installChromaticPath, m_UserLocalChromaticPath);
                        checkFile(installUpdInfoPath, userUpdInfoPath);
                    }
                }
                else
                {
                    // Both versions start at 0, so a missing user LensList.txt counts as older
                    // than any positive bundled version and triggers a full refresh.
                    float installVersion = 0f;
                    float userVersion = 0f;
                    if (getLensVersion(installChromaticPath + LENSLIST_TXT_FILE, ref installVersion))
                    {
                        getLensVersion(m_UserLocalChromaticPath + LENSLIST_TXT_FILE, ref userVersion);
                        if (userVersion < installVersion && Directory.Exists(installChromaticPath))
                        {
                            // The old folder is removed first so files no longer in the bundle do
                            // not remain; unlike the first-time copy, CopyDirectory also copies
                            // subfolders.
                            Directory.Delete(m_UserLocalChromaticPath, true);
                            CopyDirectory(installChromaticPath, m_UserLocalChromaticPath);
                        }
                    }
                }

                // userRev stays 0 when the user file is absent, so any bundled revision above 0
                // causes a copy; when the bundled file gives no revision, nothing changes.
                int installRev = 0;
                int userRev = 0;
                if (getUpdInfoRevision(installUpdInfoPath, ref installRev))
                {
                    getUpdInfoRevision(userUpdInfoPath, ref userRev);
                    if (userRev < installRev)
                    {
                        updateUpdInfo(installUpdInfoPath, userUpdInfoPath);
                    }
                }
            }
            catch
            {
                throw;
            }

        }

        //
        //	指定されたフォルダをコピーする
        //
        private static void CopyDirectory(string sourceDirName, string destDirName)
        {
            // Recursively copies every file and subfolder, overwriting existing files; a newly
            // created destination takes the source folder's attributes.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
                File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
            }

            // A trailing separator is added once so names can be appended by concatenation, e.g.
            // "/a/Chromatic" becomes "/a/Chromatic/" + "x.txt".
            if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                destDirName = destDirName + Path.DirectorySeparatorChar;

            string[] files = Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                File.Copy(file, destDirName + Path.GetFileName(file), true);
            }

            // サブディレクトリのコピー
            string[] dirs = Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                CopyDirectory(dir, destDirName + Path.GetFileName(dir));
            }
        }

        /// <summary>
        /// updinfoファイルのrevision取得
        /// </summary>
        /// <returns>true：取得成功　false：取得失敗</returns>
        private static bool getUpdInfoRevision(string strPath, ref int iRev)
        {
            // Scans every line for "REV=<number>" and stores the number in iRev, e.g. "REV=12"
            // gives 12; if REV appears twice, the last one wins. Returns false for a missing file,
            // a read error or a non-integer value, in which case int.TryParse has set iRev to 0. A
            // file with no REV line returns true and leaves iRev unchanged.
            const string SP_DELIMIT = "=";
            if (!File.Exists(strPath))
            {
                return false;
            }
            StreamReader streamReader = null;
            try
            {
                streamReader = new StreamReader(strPath);
                while (streamReader.Peek() >= 0)
                {
                    var stBuffer = streamReader.ReadLine();
                    // 文字列があるなら
                    if (0 < stBuffer.Length)
                    {
                        // 最初に出てきた = で切る
                        var iFind = stBuffer.IndexOf(SP_DELIMIT[0]);
                        // Requiring "=" past position 0 skips lines such as "=5" that have no key.
                        if (0 < iFind)
                        {
                            // 文字列切り出し
                            var stTag = stBuffer.Substring(0, iFind);
                            // =より左側
                            if (stTag.CompareTo(UPDINFO_L_REV) == 0)
                            {
                                if (!int.TryParse(stBuffer.Substring(iFind + 1), out iRev))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return true;
        }

        /// <summary>
        /// Finds the line equal to "#[Version]" and parses the next non-empty line as the version,
        /// e.g. the lines "#[Version]", "", "2.05" give 2.05. Returns false for a missing file or a
        /// read error; a file without the marker returns true and leaves fVersion unchanged.
        /// </summary>
        private static bool getLensVersion(string pathInfo, ref float fVersion)
        {
            if (!File.Exists(pathInfo))
            {
                return false;
            }
            StreamReader streamReader = null;
            try
            {
                streamReader = new StreamReader(pathInfo);
                bool bVersion = false;
                while (streamReader.Peek() >= 0)
                {
                    var stBuffer = streamReader.ReadLine();
                    // 文字列があるなら
                    if (0 < stBuffer.Length)
                    {
                        //	LensList.txtの先頭から2行目の文字列を取り出す
                        //LENSLIST_VERSIONTAGが必ず一番目なので  確認できたら、そのままバージョン部分を取得する
                        if (stBuffer == LENSLIST_VERSIONTAG)
                        {
                            bVersion = true;
                        }
                        else if (bVersion)
                        {
                            DortanexPhotoProUtility.floatParse(stBuffer, ref fVersion);
                            break;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return true;
        }

        /// <summary>
        /// updinfoファイルの更新処理
        /// </summary>
        /// <returns>true：更新成功　false：更新失敗</returns>
        /// <exception cref="DortanexPhotoProException"/>
        private static bool updateUpdInfo(string sourceFilePath, string destFilePath)
        {
            // Replaces the destination with the source, deleting the old file first so the copy
            // can use overwrite false. The delete sits outside the try, so its errors propagate as
            // they are, while a copy failure is logged and becomes DortanexPhotoProException.
            // Returns false only when the source is missing.
            if (!File.Exists(sourceFilePath))
            {
                return false;
            }
            File.Delete(destFilePath);
            try
            {
                File.Copy(sourceFilePath, destFilePath, false);
            }
            catch (Exception e)
            {
                // エラーメッセージ表示
                string msgStr = "";
                // エラーメッセージ取得
                StringTxtData strTxtData = getStringTxtData(StringTextUtility.GetStringText(ERR_MSG_C_5));
                if ((strTxtData != null) && (!string.IsNullOrEmpty(strTxtData.Text)))
                {
                    msgStr = strTxtData.Text + destFilePath;
                }
                logOut(msgStr);
                int val = (int)E_Common_ButtonStyleInfo.MSGB_OK;
                throw new DortanexPhotoProException(E_ErrMsgID.ERRMSG_FileOpen, E_ErrMsgID.ERRMSG_FileOpen.ToString(), e) { Data = { { "MsgBoxStyle", val } } };
            }
            return true;
        }

        /// <summary>
        /// ファイルの存在チェック
        /// </summary>
        /// <returns>true:ファイルが存在する　false:ファイルが存在しない</returns>
        /// <exception cref="DortanexPhotoProException"/>
        private static bool checkFile(string sourceFilePath, string destFilePath)
        {
            // Copies the source only when the destination does not exist yet, and never
            // overwrites. Returns false only when both files are missing; a copy failure is logged
            // with the error text and path, then thrown as DortanexPhotoProException with the OK
            // button style under "MsgBoxStyle".
            if (!File.Exists(destFilePath))
            {
                if (!File.Exists(sourceFilePath))
                {
                    return false;
                }
                try
                {
                    File.Copy(sourceFilePath, destFilePath);
                }
                catch (Exception e)
                {
                    // エラーメッセージ表示
                    string msgStr = "";
                    // エラーメッセージ取得
                    StringTxtData strTxtData = getStringTxtData(StringTextUtility.GetStringText(ERR_MSG_C_5));
                    if ((strTxtData != null) && (!string.IsNullOrEmpty(strTxtData.Text)))
                    {
                        msgStr = strTxtData.Text + destFilePath;
                    }
                    logOut(msgStr);
                    int val = (int)E_Common_ButtonStyleInfo.MSGB_OK;
                    throw new DortanexPhotoProException(E_ErrMsgID.ERRMSG_FileOpen, E_ErrMsgID.ERRMSG_FileOpen.ToString(), e) { Data = { { "MsgBoxStyle", val } } };
                }
            }
            return true;
        }

        /// <summary>
        /// ディレクトリの存在チェック・無い場合は作成する
        /// </summary>
        /// <returns>true:ディレクトリが存在する　false:ディレクトリが存在しない（作成する）</returns>
        /// <exception cref="DortanexPhotoProException"/>
        private static bool checkDirectory(string path)
        {
            // Returns true when the folder already existed and false when it was just created,
            // which callers use to detect first-time setup; a creation failure is logged and
            // thrown as DortanexPhotoProException.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                    return false;
                }
                catch (Exception e)
                {
                    // エラーメッセージ表示
                    string msgStr = "";
                    // エラーメッセージ取得
                    StringTxtData strTxtData = getStringTxtData(StringTextUtility.GetStringText(ERR_MSG_C_5));
                    if ((strTxtData != null) && (!string.IsNullOrEmpty(strTxtData.Text)))
                    {
                        msgStr = strTxtData.Text + path;
                    }
                    logOut(msgStr);
                    int val = (int)E_Common_ButtonStyleInfo.MSGB_OK;
                    throw new DortanexPhotoProException(E_ErrMsgID.ERRMSG_FileOpen, E_ErrMsgID.ERRMSG_FileOpen.ToString(), e) { Data = { { "MsgBoxStyle", val } } };
                }
            }
            return true;
        }

        /// <summary>
        /// ファイル群をコピーする
        /// </summary>
        /// <param name="sourceDirName">コピー元のディレクトリのパス</param>
        /// <param name="destDirName">コピー先のディレクトリのパス</param>
        private static void directoryFileCopy(string sourceDirName, string destDirName)
        {
            // Copies only top-level files, without overwriting. The first failure stops the loop,
            // is printed to the console and is not reported to the caller, so the remaining files
            // are not copied.
            try
            {
                foreach (string sourceFileName in Directory.GetFiles(sourceDirName))
                {
                    string fileName = Path.GetFileName(sourceFileName);
                    string destFileName = Path.Combine(destDirName, fileName);
                    File.Copy(sourceFileName, destFileName);
                }
            }
            catch (Exception E)
            {
                Console.WriteLine("Directory.GetFiles() path:" + sourceDirName +
                                    " " + "Exception occurred:" + E.Message);
                return;
            }
            return;
        }

        /// <summary>
        /// Preferenceに関連するファイルを読む込みます。
        /// </summary>
        /// <exception cref="DortanexPhotoProException"/>
        /// <returns>TRUE：正常更新完了 / FALSE：ファイルからの読み込みで失敗したところがある</returns>
        private static bool getPreferenceInfo()
        {
            // Both tables are recreated empty, so a second call discards unsaved changes and
            // pending restart values; only m_xmlFileData is filled from the file.
            m_xmlFileData = new OrderedDictionary();
            m_xmlFileRebootApplyData = new OrderedDictionary();

            XMLFileIO xmlfileio = new XMLFileIO();
            xmlfileio.initialize(m_xmlPath);

            // ファイルからFALSE;
            if (!xmlfileio.readValue(m_xmlFileData))
            {
                // Whatever readValue placed in the dictionary is kept, and getters return null for
                // keys that are absent.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prefarenceをファイルに書き込みを行います。
        /// </summary>
        /// <exception cref="DortanexPhotoProException"/>
        /// <returns>TRUE：正常更新完了 / FALSE：ファイルへの書き込みで失敗したところがある</returns>
        private static bool outputPreferenceInfo()
        {
            // Merges each restart-pending value into m_xmlFileData, then writes the whole
            // dictionary to m_xmlPath. For example, pending A=2 with current A=1, B=x writes A=2,
            // B=x: existing keys keep their position and new keys are appended. The pending table
            // is not cleared, and its values become visible to getters from here on. A false
            // writeValue result returns false; an exception is logged and rethrown.
            foreach (DictionaryEntry val in m_xmlFileRebootApplyData)
            {
                if (m_xmlFileData.Contains(val.Key))
                {
                    m_xmlFileData[val.Key] = val.Value;
                }
                else
                {
                    m_xmlFileData.Add(val.Key, val.Value);
                }
            }

            try
            {
                XMLFileIO xmlfileio = new XMLFileIO();
                xmlfileio.initialize(m_xmlPath);

                // ファイルからFALSE;
                if (!xmlfileio.writeValue(m_xmlFileData))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // エラーメッセージ表示
                string msgStr = "";
                // エラーメッセージ取得
                StringTxtData strTxtData = getStringTxtData(StringTextUtility.GetStringText(ERR_MSG_C_5));
                if ((strTxtData != null) && (!string.IsNullOrEmpty(strTxtData.Text)))
                {
                    msgStr = strTxtData.Text + m_xmlPath;
                }


                logOut(msgStr);
                int val = (int)E_Common_ButtonStyleInfo.MSGB_OK;
                new DortanexPhotoProException(E_ErrMsgID.ERRMSG_FileOpen, E_ErrMsgID.ERRMSG_FileOpen.ToString(), e) { Data = { { "MsgBoxStyle", val } } };
                throw e;
            }

            return true;
        }

        /// <summary>
        /// RichMemoryチェック
        /// </summary>
        /// <exception cref="DortanexPhotoProException"/>
        private static void checkUseRichMemory()
        {
            // Enables rich memory when total memory reaches NEED_TOTALPHYSICALMEMORY and the OS
            // architecture reports 64. It then reads the previous run's
            // Preference/BeforeAppFinished, overwrites it with "0" and saves immediately, so the
            // flag stays "0" unless end later stores "1".
            DortanexPhotoProUtility.LogDebug("Memory : " + DortanexPhotoProUtility.ulMemMaxSize.ToString() + " bytes.");

            // 閾値と比較
            if ((NEED_TOTALPHYSICALMEMORY <= DortanexPhotoProUtility.ulMemMaxSize) && (64 == DortanexPhotoProUtility.iOsArchitect))
            {
                m_EnableRichMemory = true;
            }
            // Preferenceファイル上のBeforeAppFinishedチェック
            string ItemKey = "Preference/BeforeAppFinished";
            // 指定項目名をSPhotoProXMLFileから取得
            string stBeforeAppFinished = getSPhotoproXMLFileStringValue(ItemKey);

            setSPhotoproXMLFileValue(ItemKey, "0", true);
            outputPreferenceInfo();

            // A "0" here means the previous run never reached end; Preference/RichMemory is then
            // set to "0" in memory only. A null flag, as on a first run, leaves it untouched.
            if ((stBeforeAppFinished == "0"))
            {
                setSPhotoproXMLFileValue("Preference/RichMemory", stBeforeAppFinished, true);
            }
        }

        /// <summary>
        /// 指定した項目名の文字列を取得します。
        /// </summary>
        /// <param name="key">(in) 取得したい文字列の項目名(@see DortanexPhotoProDefine::PROFILE_ITEM_NAME)</param>
        /// <returns>指定項目の文字列</returns>
        public static string getSPhotoproXMLFileStringValue(string key)
        {
            // Returns null for a key that is not present; before initialize has loaded the
            // preferences, the dictionary itself is null and the lookup throws.
            return (string)m_xmlFileData[key];
        }

        /// <summary>
        /// 指定項目の数値情報を取得する。情報の取得が失敗した場合は０を返却する。
        /// </summary>
        /// <param name="key">(in) 取得したい数値の項目名(@see DortanexPhotoProDefine::PROFILE_ITEM_NAME)</param>
        /// <returns>指定項目の数値</returns>
        public static int getSPhotoproXMLFileIntValue(string key)
        {
            // Returns 0 for the designer, an unloaded dictionary, a missing key, or text that is
            // not an in-range integer; e.g. "12" gives 12, while "1.5" or "abc" give 0. A stored
            // "0" cannot be told apart from a failure.
            if (DortanexPhotoProUtility.designerCheck())
            {
                return 0;
            }
            int result = 0;
            if (m_xmlFileData == null)
            {
                DortanexPhotoProUtility.Log("m_xmlFileData is null", false);
                return 0;
            }

            string wk = (string)m_xmlFileData[key];
            try
            {
                if (int.TryParse(wk, out result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
            catch (ArgumentNullException)
            {
                return 0;
            }

            catch (FormatException)
            {
                return 0;
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Chooses the key prefix from Log/Mode and reads one flag per log level by appending the
        /// level name, e.g. "Log/DevelopmentOutput" + "Debug". A level is enabled only when its
        /// stored text equals "True" exactly; "true", "1" or a missing key all count as disabled.
        /// </summary>
        public static Dictionary<global::Common.Log.LogLevel, bool> GetLogLevelSettings()
        {
            // デバッグ出力かを判定し、プレフィックスを変更
            string prefix = "Log/OperationOutput";
            // The mode is compared with the enum member's name, so Log/Mode must hold
            // "LOGMODE_DEVELOPMENT" exactly; any other value uses the operation prefix.
            if (DortanexPhotoProUtility.LogMode.LOGMODE_DEVELOPMENT.ToString() == getSPhotoproXMLFileStringValue("Log/Mode"))
            {
                prefix = "Log/DevelopmentOutput";
            }

            return new Dictionary<global::Common.Log.LogLevel, bool>()
            {
                {global::Common.Log.LogLevel.Critical , getSPhotoproXMLFileStringValue(prefix + "Critical") == bool.TrueString},
                {global::Common.Log.LogLevel.Debug , getSPhotoproXMLFileStringValue(prefix + "Debug") == bool.TrueString},
                {global::Common.Log.LogLevel.Error , getSPhotoproXMLFileStringValue(prefix + "Error") == bool.TrueString},
                {global::Common.Log.LogLevel.Information , getSPhotoproXMLFileStringValue(prefix + "Information") == bool.TrueString},
                {global::Common.Log.LogLevel.Resume , getSPhotoproXMLFileStringValue(prefix + "Resume") == bool.TrueString},
                {global::Common.Log.LogLevel.Start , getSPhotoproXMLFileStringValue(prefix + "Start") == bool.TrueString},
                {global::Common.Log.LogLevel.Stop , getSPhotoproXMLFileStringValue(prefix + "Stop") == bool.TrueString},
                {global::Common.Log.LogLevel.Suspend , getSPhotoproXMLFileStringValue(prefix + "Suspend") == bool.TrueString},
                {global::Common.Log.LogLevel.Trace , getSPhotoproXMLFileStringValue(prefix + "Trace") == bool.TrueString},
                {global::Common.Log.LogLevel.Warning , getSPhotoproXMLFileStringValue(prefix + "Warning") == bool.TrueString},
                {global::Common.Log.LogLevel.Initialize , getSPhotoproXMLFileStringValue(prefix + "Initialize") == bool.TrueString},
            };
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here and fails on null, so a missing or misspelled
        /// Log/Mode gives LOGMODE_OPERATION; numeric text is accepted as the enum value with that
        /// number.
        /// </summary>
        public static DortanexPhotoProUtility.LogMode GetLogMode()
        {
            DortanexPhotoProUtility.LogMode result = DortanexPhotoProUtility.LogMode.LOGMODE_OPERATION;

            // 初期化に必要なPreferenceを取得できない場合はデフォルト値のLOGMODE_OPERATIONを返します。
            if (!Enum.TryParse(getSPhotoproXMLFileStringValue("Log/Mode"), out result))
            {
                result = DortanexPhotoProUtility.LogMode.LOGMODE_OPERATION;
            }

            return result;
        }

        /// <summary>
        /// 指定した項目名に文字列を設定します。
        /// </summary>
        /// <param name="key">(in) 設定したい文字列の項目名(@see DortanexPhotoProDefine::PROFILE_ITEM_NAME)</param>
        /// <param name="value">(in) 設定する文字列</param>
        /// <param name="immediately">(in) TRUE：即時反映 / FALSE：アプリ再起動後反映</param>
        public static void setSPhotoproXMLFileValue(string key, string value, bool immediately)
        {
            // 即時反映
            if (immediately == true)
            {
                // Updates or adds the key without touching the disk. Immediate values change what
                // getters return at once; deferred ones wait in the restart table until
                // outputPreferenceInfo merges them. Both tables must exist, so initialize must
                // have run.
                if (m_xmlFileData.Contains(key))
                {
                    m_xmlFileData[key] = value;
                }
                else
                {
                    m_xmlFileData.Add(key, value);
                }
            }
            else
            {
                if (m_xmlFileRebootApplyData.Contains(key))
                {
                    m_xmlFileRebootApplyData[key] = value;
                }
                else
                {
                    m_xmlFileRebootApplyData.Add(key, value);
                }
            }
        }

        #endregion SPhotoPro XML

        #region 文字列テキスト関連

        /// <summary>
        /// Picks the bundle's localized resource folder from the user's first preferred language by
        /// prefix. For example, "en-GB" matches "en" and gives
        /// &lt;bundle&gt;/Contents/Resources/English.lproj, and "zh-Hant-TW" gives zh_TW.lproj.
        /// With no match, such as "pt-BR", the English row is used. Needs m_installPath from
        /// initialize.
        /// </summary>
        public static string getCultureDirectoryPath()
        {
            string[,] localeDirectory =
            {
                { CALTURE_NAME_JA, LOCALE_DIRECTORY_JA },
                { CALTURE_NAME_EN, LOCALE_DIRECTORY_EN },
                { CALTURE_NAME_FR, LOCALE_DIRECTORY_FR },
                { CALTURE_NAME_GE, LOCALE_DIRECTORY_GE },
                { CALTURE_NAME_IT, LOCALE_DIRECTORY_IT },
                { CALTURE_NAME_SP, LOCALE_DIRECTORY_SP },
                { CALTURE_NAME_KO, LOCALE_DIRECTORY_KO },
                { CALTURE_NAME_CS, LOCALE_DIRECTORY_CS },
                { CALTURE_NAME_CT, LOCALE_DIRECTORY_CT },
                { CALTURE_NAME_RU, LOCALE_DIRECTORY_RU }
            };

            {
                // Only the first preferred language is tried; later entries in the user's list are
                // never consulted.
                string preferredLanguage = NSLocale.PreferredLanguages[0];
                string targetDirectory = null;
                for (int i = 0; i < localeDirectory.GetLength(0); ++i)
                {
                    if (preferredLanguage.StartsWith(localeDirectory[i, 0]))
                    {
                        targetDirectory = m_installPath + CONTENTS_DIRECTORY + RESOURCES_DIRECTORY + localeDirectory[i, 1];
                        break;
                    }
                }
                if (targetDirectory == null)
                {
                    // Row 1 is the English pair, the fallback for any language not in the table.
                    targetDirectory = m_installPath + CONTENTS_DIRECTORY + RESOURCES_DIRECTORY + localeDirectory[1, 1];
                }
                return targetDirectory;
            }
        }

        /// <summary>
        /// Font.txtファイルから情報を取得します。
        /// </summary>
        /// <exception cref="Exception" />
        /// <returns>取得したデータ</returns>
        /// <example>
        /// PreferenceManager::getStringTxtFileInfo(PreferenceManager::getFontTxtFileInfo())をコールしてください。
        /// </example>
        private static System.Collections.Hashtable getFontTxtFileInfo()
        {
            // 読み込むファイルへのパスを取得する
            string strPath = getCultureDirectoryPath() + FONT_TXT_FILE;

            // Reads Font.txt from the same localized folder; the reader's result is not checked,
            // so the caller gets whatever entries it stored, possibly none.
            FontTxtFileInput fileio = new FontTxtFileInput();
            fileio.initialize(strPath);
            System.Collections.Hashtable m_fontTxtData = new System.Collections.Hashtable();
            fileio.readValue(ref m_fontTxtData);

            return m_fontTxtData;
        }

        /// <summary>
        /// StringTxt.txtファイルから情報を取得を行う
        /// </summary>
        private static bool getStringTxtFileInfo(System.Collections.Hashtable fontTextFileData)
        {
            // 読み込むファイルへのパスを取得する
            string strPath = getCultureDirectoryPath() + STRING_TXT_FILE;

            // The font table is handed to the reader so string entries can take font settings;
            // readValue fills m_stirngTxtData through ref and may replace the table created in
            // initialize.
            StringTxtFileInput fileio = new StringTxtFileInput();
            fileio.initialize(strPath, fontTextFileData);

            // Stringテキストファイルのデータ格納と読み込みファイルのチェックを行う。
            if (!fileio.readValue(ref m_stirngTxtData))
            {
                return false;
            }
            return true;
        }

        #endregion 文字列テキスト関連

        #region システム情報取得

        /// <summary>
        /// OSのバージョンを取得します。
        /// </summary>
        /// <exception cref="Exception" />
        /// <returns>TRUE：取得成功 / FALSE：ファイルからの読み込みで失敗したところがある</returns>
        public static bool getSystemVersion()
        {
            // Reads ProductVersion from SystemVersion.plist and splits it on ".", or on "," when
            // there is no dot. "10.9.5" gives Major 10, Minor 9, Build 5; "11.2" leaves Build at
            // -1. A missing or empty value returns false and keeps the defaults.
            if (m_bOsVerInitialized)
            {
                return m_bOsVerInitialized;
            }

            XMLFileIO xmlfileio = new XMLFileIO();
            string osVersionString = xmlfileio.readTagValue(SYS_VER_DIRECTORY + SYS_VER_FILE, SYS_VER_TAG);

            if (string.IsNullOrEmpty(osVersionString))
            {
                return false;
            }

            // "."か","で分割
            string[] osVerBuff;
            if (osVersionString.IndexOf('.') >= 0)
            {
                osVerBuff = osVersionString.Split(new char[] { '.' });
            }
            else
            {
                osVerBuff = osVersionString.Split(new char[] { ',' });
            }

            // メジャーバージョンの取得
            if (0 < osVerBuff.Length)
            {
                // int.TryParse writes 0 when a part is not numeric, so "10.x" sets Minor to 0
                // rather than keeping the 10.9 default.
                int.TryParse((string)osVerBuff[0], out m_Major);
            }
            // マイナーバージョンの取得
            if (1 < osVerBuff.Length)
            {
                int.TryParse((string)osVerBuff[1], out m_Minor);
            }
            // ビルドバージョンの取得
            if (2 < osVerBuff.Length)
            {
                int.TryParse((string)osVerBuff[2], out m_Build);
            }
            m_bOsVerInitialized = true;
            return true;
        }

        /// <summary>
        /// Writes one summary file per call to ~/Library/Application Support/&lt;process
        /// name&gt;/Log, named SPP_Log_ plus the local time to the second, so a second call in the
        /// same second overwrites the first. Null writes nothing, and an empty string is logged as
        /// code "C-15". The folder path is built from Const members rather than this class's
        /// constants.
        /// </summary>
        public static void logOut(string errStr)
        {
            if (errStr == null)
            {
                // エラーコードがnullならば、ログを取らずに返す。
                return;
            }
            // 空ならC-15でログを残す
            if (errStr == "")
            {
                errStr = "C-15";
            }
            //アプリケーションのバージョンを取得
            string APPVer = Assembly.GetEntryAssembly().GetName().Version.ToString();

            // 物理メモリを取得
            Process p = System.Diagnostics.Process.GetCurrentProcess();
            p.Refresh();
            // Integer division by 1,000,000 gives whole megabytes, e.g. 734,003,200 bytes of
            // private memory is reported as 734MB.
            long memory = (p.PrivateMemorySize64 / 1000000);
            string Memory = memory.ToString();
            p.Dispose();

            //現在時刻を取得
            var date = DateTime.Now;
            string dr = date.ToString("yyyyMMdd_HHmmss");

            // サマリ作成
            // APPバージョン、日付、プロセスメモリ、エラーコード
            var sText = "APP Version:" + APPVer + "\r\n" + "Date:" + dr + "\r\n" +
                        "Process Memory:" + Memory + "MB\r\n" + "Error code:" + errStr;


            string outputFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                + Const.LIBRALY_DIRECTORY + Const.APP_SUPPORT_DIRECTORY,
                DortanexPhotoProUtility.ExeProcessname.sExeProcessName)
                + "/Log";
            // ログフォルダの作成
            if (!Directory.Exists(outputFolder))
            {
                // Folder creation sits outside the try, so its failure throws directly; write
                // failures below are rethrown as well.
                Directory.CreateDirectory(outputFolder);
            }

            var filePath = string.Format(outputFolder + "/SPP_Log_{0}.txt", dr);

            try
            {
                // ログ出力処理開始
                File.WriteAllText(filePath, sText);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion システム情報取得

        /// <summary>
        ///  GPU情報を取得する
        /// </summary>

        private static void getGPUInfo()
        {
            // Collects GPU rows once per process; later calls return at once because the list is
            // non-null, even when it is empty. A helper in the bundle's Resources folder is run to
            // completion and leaves one semicolon-separated line per device in a fixed file under
            // /tmp, which is read and then deleted. Fields are id;name;vendor;driver
            // version;memory size;platform id;platform vendor;platform version.
            if (m_GPUInfo != null)
            {
                return;
            }
            m_GPUInfo = new List<Dictionary<int, string>>();
            ProcessStartInfo ps = new ProcessStartInfo();
            String curpath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // Three levels up from the entry assembly's folder, then into Resources.
            ps.FileName = curpath + "/../../../Resources/SPP_GPUInfo";

            DortanexPhotoProUtility.Log("currentDir: " + curpath, false);
            ps.WindowStyle = ProcessWindowStyle.Hidden;

            DortanexPhotoProUtility.Log("System.Environment.UserDomainName: " + System.Environment.UserDomainName, false);
            DortanexPhotoProUtility.Log("System.Environment.UserName: " + System.Environment.UserName, false);
            // WaitForExit blocks startup until the helper finishes; its exit code is not examined,
            // only whether the output file exists.
            Process.Start(ps).WaitForExit();
            bool b = false;
            // With no output file the list stays empty, so any saved GPU choice is later reset.
            if (System.IO.File.Exists("/tmp/BANDAIGPUINFO.txt"))
            {
                System.IO.StreamReader streamReader = new System.IO.StreamReader("/tmp/BANDAIGPUINFO.txt");
                while (streamReader.Peek() >= 0)
                {
                    var stBuffer = streamReader.ReadLine();
                    int ind = 0;
                    // b decides whether this line is kept. It starts false and only field 7 can
                    // make it true, so lines with fewer than eight fields are dropped.
                    b = false;
                    Dictionary<int, string> GPUInfoValue = new Dictionary<int, string>();
                    foreach (string s in stBuffer.Split(new char[] { ';' }))
                    {
                        try
                        {
                            if (ind == 0)
                            {
                                GPUInfoValue.Add((int)DeviceInfoString.CL_DEVICE_ID, s);
                            }
                            if (ind == 1)
                            {
                                GPUInfoValue.Add((int)DeviceInfoString.CL_DEVICE_NAME, s);
                            }
                            if (ind == 2)
                            {
                                GPUInfoValue.Add((int)DeviceInfoString.CL_DEVICE_VENDOR, s);
                            }
                            if (ind == 3)
                            {
                                GPUInfoValue.Add((int)DeviceInfoString.CL_DRIVER_VERSION, s);
                            }
                            if (ind == 4)
                            {
                                GPUInfoValue.Add((int)DeviceInfoString.CL_DEVICE_GLOBAL_MEM_SIZE, s);
                            }
                            if (ind == 5)
                            {
                                GPUInfoValue.Add((int)PlatformInfoString.CL_PLATFORM_ID, s);
                            }
                            if (ind == 6)
                            {
                                GPUInfoValue.Add((int)PlatformInfoString.CL_PLATFORM_VENDOR, s);
                            }
                            if (ind == 7)
                            {
                                GPUInfoValue.Add((int)PlatformInfoString.CL_PLATFORM_VERSION, s);

                                // The version text is split on spaces and the second word is read
                                // as major.minor. "OpenCL 1.2 x" gives 1 and 2 and is accepted,
                                // "OpenCL 1.1" fails on the minor, and "OpenCL 2.0" passes on the
                                // major alone. With fewer than two words, b stays false.
                                var arr = s.Split(new char[] { ' ' });
                                if (arr.Count() >= 2)
                                {
                                    var ver = arr[1].Split(new char[] { '.' });
                                    var verMajor = int.Parse(ver[0]);
                                    var verMinor = int.Parse(ver[1]);
                                    if (OPENCL_VER_MAJOR > verMajor || (OPENCL_VER_MAJOR == verMajor && OPENCL_VER_MINOR > verMinor))
                                        b = false;
                                    else
                                        b = true;
                                }
                            }
                            ind++;
                        }
                        catch (Exception)
                        {
                            // Any parse error, such as a version word without a dot, drops the
                            // whole line; fields after the eighth are ignored.
                            b = false;
                            break;
                        }
                    }
                    if (b == true)
                        m_GPUInfo.Add(GPUInfoValue);
                }
                streamReader.Close();
                // Deleting the file means each run sees only what its own helper call wrote.
                System.IO.File.Delete("/tmp/BANDAIGPUINFO.txt");
            }
        }

        //
        //	Settings.xmlに格納されているGPUIndexを参照し、Gpuinfoに存在するか検証、存在しないなら-1を入れる
        //
        private static void setGPUIndex()
        {
            // Keeps the saved GPU choice only when Preference/GPUIndex points inside m_GPUInfo and
            // Preference/GPUName equals that row's device name. With two rows, index "1" and a
            // matching name select row 1, while index "2", a different device name or a missing
            // name fall through. The fallback stores GPU "0" and GPUIndex "-1", clears the
            // selection and writes the file at once.
            string ItemKey = "Preference/GPUIndex";
            //  Settings.xmlからGPUIndex取得
            string stInfo = getSPhotoproXMLFileStringValue(ItemKey);
            if (null != stInfo && !stInfo.Equals("-1"))
            {
                //  GPUIndexがGPU情報内にあるかチェック
                int iGPUIndex = int.Parse(stInfo);
                // Compared against Count - 1, so an empty list rejects every index from 0 upward;
                // a non-numeric GPUIndex makes int.Parse above throw.
                if (iGPUIndex <= GPUInfo.Count - 1)
                {
                    // Settings.xmlからGPU名取得
                    stInfo = getSPhotoproXMLFileStringValue("Preference/GPUName");
                    // GPU情報のGPUIndexからcl_deviceNameを参照し、一致したら値をセット
                    if (null != stInfo && stInfo.Equals(GPUInfo[iGPUIndex][(int)DeviceInfoString.CL_DEVICE_NAME]))
                    {
                        m_SelectedGPUInfo = iGPUIndex;
                        return;
                    }
                }
            }

            //  該当GPUがないため、ハードウェアで実行(デフォルト値)
            setSPhotoproXMLFileValue("Preference/GPU", "0", true);

            //  該当GPUがないため、GPU選択もデフォルト値に戻す
            setSPhotoproXMLFileValue(ItemKey, "-1", true);
            m_SelectedGPUInfo = -1;
            // This write also merges any pending restart values into m_xmlFileData, as
            // outputPreferenceInfo does on every call.
            outputPreferenceInfo();
            return;
        }

        //
        //  Settings.xmlに格納されているGPUIndexを参照し、Gpuinfoに存在するか検証し、-1をチェック
        //
        private static void checkUseGPU()
        {
            // Runs the same validation and reset as setGPUIndex; initialize calls it once after
            // getGPUInfo, so a stale GPU choice is corrected and saved before anything asks for
            // the selection.
            string ItemKey = "Preference/GPUIndex";
            //  Settings.xmlからGPUIndex取得
            string stInfo = getSPhotoproXMLFileStringValue(ItemKey);
            if (null != stInfo && !stInfo.Equals("-1"))
            {
                //  GPUIndexがGPU情報内にあるかチェック
                int iGPUIndex = int.Parse(stInfo);
                if (iGPUIndex <= GPUInfo.Count - 1)
                {
                    // Settings.xmlからGPU名取得
                    stInfo = getSPhotoproXMLFileStringValue("Preference/GPUName");
                    // GPU情報のGPUIndexからcl_deviceNameを参照し、一致したら値をセット
                    if (null != stInfo && stInfo.Equals(GPUInfo[iGPUIndex][(int)DeviceInfoString.CL_DEVICE_NAME]))
                    {
                        m_SelectedGPUInfo = iGPUIndex;
                        return;
                    }
                }
            }

            //  該当GPUがないため、ハードウェアで実行(デフォルト値)
            setSPhotoproXMLFileValue("Preference/GPU", "0", true);

            //  該当GPUがないため、GPU選択もデフォルト値に戻す
            setSPhotoproXMLFileValue(ItemKey, "-1", true);
            m_SelectedGPUInfo = -1;
            // Saves the whole dictionary, including any values merged from the restart-pending
            // table.
            outputPreferenceInfo();

            return;
        }
    }
}
