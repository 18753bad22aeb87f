/*
 * Gathers static helpers for the photo application: file-extension tables, Win32 shell
 * file-operation interop, a shared FileSystemWatcher and progress-bar flag, and conversions
 * between setting names and enum values. It also holds logging entry points, aspect-ratio and
 * crop-rectangle lookups, a guarded temp-file swap and locale-tolerant number parsing. Crop
 * handling runs in both directions. getCropPosFromAspectRate picks a fixed Const table (F23 or
 * Tiger, Hi or Lo, crop on or off) by matching the image width against each table's first row, or
 * falls back to a dictionary the caller supplies. The getAspectRateFrom... methods reverse that by
 * searching the same tables for an exact rectangle. The watcher must be assigned through Watcher
 * before EnableWatcher or DisableWatcher runs, and floatParse and doubleParse share decimal
 * separators that are detected once on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Common.Log;

namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Holds only static members and nested types, and nothing in it reads instance state, so
    /// callers use it without creating an instance.
    /// </summary>
    public class DortanexPhotoProUtility
    {
        #region System

        /// <summary>
        /// Supplies the process-name prefix that designerCheck compares against the running
        /// process.
        /// </summary>
        public static class ExeProcessname
        {
            /// <summary>
            /// designerCheck compares with StartsWith, so any process whose name begins with this
            /// text counts as a match.
            /// </summary>
            public static string sExeProcessName { get { return @"DORTANEX_PhotoPro6"; } }
        }

        /// <summary>
        /// Extensions with the leading dot, plus arrays of wildcard patterns. Each array property
        /// builds a new array on every access, so a caller may change the returned array without
        /// affecting later reads.
        /// </summary>
        public static class ExtentionName
        {
            /// <summary>
            /// Each constant includes the leading dot, the same form Path.GetExtension returns. An
            /// ordinal comparison against these strings is case-sensitive.
            /// </summary>
            public static string sJPG { get { return @".jpg"; } }
            public static string sJPEG { get { return @".jpeg"; } }
            public static string sJPE { get { return @".jpe"; } }
            public static string sTIF { get { return @".tif"; } }
            public static string sTIFF { get { return @".tiff"; } }
            public static string sX3F { get { return @".x3f"; } }
            public static string sX3I { get { return @".X3I"; } }
            public static string sAVI { get { return @".avi"; } }
            public static string sDNG { get { return @".dng"; } }

            /// <summary>
            /// Each entry is a '*.' wildcard pattern. sFilterJpg covers the three JPEG spellings
            /// and sFilterTif both TIFF spellings.
            /// </summary>
            public static string[] sFilterJpg { get { return new string[] { "*.jpg", "*.jpeg", "*.jpe" }; } }
            public static string[] sFilterTif { get { return new string[] { "*.tif", "*.tiff" }; } }
            public static string[] sFilterX3f { get { return new string[] { "*.x3f" }; } }
            public static string[] sFilterX3i { get { return new string[] { "*.x3i" }; } }
            public static string[] sFilterPicture { get { return new string[] { "*.jpg", "*.jpeg", "*.tiff", "*.tif", "*.x3f", "*.x3i" }; } }
            /// <summary>
            /// sFilterAll is the only pattern array here that includes *.avi and *.dng.
            /// </summary>
            public static string[] sFilterAll { get { return new string[] { "*.jpg", "*.jpeg", "*.tiff", "*.tif", "*.x3f", "*.avi", "*.x3i", "*.dng" }; } }
        }

        /// <summary>
        /// Regular-expression alternations that match a whole file name by its ending. Each
        /// extension is spelled only in all-lowercase and all-uppercase, so without
        /// RegexOptions.IgnoreCase, 'a.JPG' and 'a.jpg' match sFilterJpg while 'a.Jpg' does not.
        /// </summary>
        public static class FilterExtensionString
        {
            /// <summary>
            /// The $ ties the extension to the end of the name, so 'a.jpg.bak' does not match. The
            /// leading .* lets any path or name come before the dot.
            /// </summary>
            public static string sFilterJpg { get { return @".*\.jpg$|.*\.JPG$|.*\.jpeg$|.*\.JPEG$|.*\.jpe$|.*\.JPE$"; } }
            public static string sFilterTif { get { return @".*\.tif$|.*\.TIF$|.*\.tiff$|.*\.TIFF$"; } }
            public static string sFilterX3f { get { return @".*\.x3f$|.*\.X3F$"; } }
            public static string sFilterX3i { get { return @".*\.x3i$|.*\.X3I$"; } }
            public static string sFilterAVI { get { return @".*\.avi$|.*\.AVI$"; } }
            public static string sFilterDNG { get { return @".*\.dng$|.*\.DNG$"; } }
            /// <summary>
            /// sFilterPicture accepts every still-image format listed above, DNG included.
            /// sFilterAll matches the same names plus the two AVI spellings.
            /// </summary>
            public static string sFilterPicture { get { return @".*\.jpg$|.*\.JPG$|.*\.jpeg$|.*\.JPEG$|.*\.jpe$|.*\.JPE$|.*\.tif$|.*\.TIF$|.*\.tiff$|.*\.TIFF$|.*\.dng$|.*\.DNG$|.*\.x3f$|.*\.X3F$|.*\.x3i$|.*\.X3I$"; } }
            public static string sFilterAll { get { return @".*\.jpg$|.*\.JPG$|.*\.jpeg$|.*\.JPEG$|.*\.jpe$|.*\.JPE$|.*\.tif$|.*\.TIF$|.*\.tiff$|.*\.TIFF$|.*\.x3f$|.*\.X3F$|.*\.x3i$|.*\.X3I$|.*\.dng$|.*\.DNG$|.*\.avi$|.*\.AVI$"; } }
        }

        /// <summary>
        /// Flag bits for the fFlags member of SHFILEOPSTRUCT, combined with bitwise OR. The enum is
        /// ushort because the Win32 structure declares this member as a 16-bit WORD, and
        /// marshalling depends on that width to keep the later members at their native offsets.
        /// </summary>
        public enum FOFlags : ushort
        {
            /// <summary>
            /// FOF_MULTIDESTFILES makes pTo a list with one destination per source entry, instead
            /// of a single target folder.
            /// </summary>
            FOF_MULTIDESTFILES = 0x0001,
            FOF_CONFIRMMOUSE = 0x0002,
            FOF_SILENT = 0x0004,
            /// <summary>
            /// FOF_RENAMEONCOLLISION gives a copied or moved item a new name when the target
            /// already exists, instead of replacing the target.
            /// </summary>
            FOF_RENAMEONCOLLISION = 0x0008,
            /// <summary>
            /// FOF_NOCONFIRMATION answers yes to every prompt the shell would show. Together with
            /// FOF_SILENT, which hides the progress dialog, and FOF_NOERRORUI, the call runs with
            /// no UI.
            /// </summary>
            FOF_NOCONFIRMATION = 0x0010,
            FOF_WANTMAPPINGHANDLE = 0x0020,
            /// <summary>
            /// With FO_DELETE, FOF_ALLOWUNDO sends files to the Recycle Bin instead of removing
            /// them permanently.
            /// </summary>
            FOF_ALLOWUNDO = 0x0040,
            FOF_FILESONLY = 0x0080,
            FOF_SIMPLEPROGRESS = 0x0100,
            FOF_NOCONFIRMMKDIR = 0x0200,
            FOF_NOERRORUI = 0x0400,
            FOF_NOCOPYSECURITYATTRIBS = 0x0800,
            /// <summary>
            /// FOF_NORECURSION keeps a wildcard operation in the named folder without descending
            /// into its subfolders.
            /// </summary>
            FOF_NORECURSION = 0x1000,
            FOF_NO_CONNECTED_ELEMENTS = 0x2000,
            FOF_WANTNUKEWARNING = 0x4000,
            FOF_NORECURSEREPARSE = 0x8000,
        }

        /// <summary>
        /// Operation codes for SHFILEOPSTRUCT.wFunc. The numeric values are the Win32 FO_ constants
        /// and must not be renumbered.
        /// </summary>
        public enum FOFunc : uint
        {
            FO_MOVE = 0x0001,
            FO_COPY = 0x0002,
            /// <summary>
            /// FO_DELETE ignores pTo, while FO_RENAME takes the new name in pTo.
            /// </summary>
            FO_DELETE = 0x0003,
            FO_RENAME = 0x0004,
        }

        /// <summary>Masks of the parts of a process version (EProcessVersion).</summary>
        public enum ProFileSeterObtainEnum : ulong
        {
            /// <summary>
            /// Keeps only the top 16 bits of a 64-bit process version. It has the same value as the
            /// default mask of GetMaskedProcessVarsion.
            /// </summary>
            MAIN = 0xFFFF000000000000,
        }

        /// <summary>
        /// Several names share one value. On and LOGMODE_OPERATION equal Operation (0); Debug,
        /// LOGMODE_DEVELOPMENT and Testmode equal Develop (1); Off is 2. Because the aliases are
        /// the same value, a switch case on Operation also catches On, and Enum.ToString on an
        /// aliased value may print any of its names.
        /// </summary>
        public enum LogMode 
        {
            Operation = 0,
            Develop,
            Off,
            On = Operation,
            Debug = Develop,

            LOGMODE_OPERATION = Operation,
            LOGMODE_DEVELOPMENT = Develop,
            Testmode = Develop,
        }

        /// <summary>
        /// Managed mirror of the Win32 SHFILEOPSTRUCT, passed by reference to SHFileOperation.
        /// pFrom and pTo are marshalled as null-terminated UTF-16 strings, but the shell reads each
        /// as a list that ends with a double null, so the caller must append an extra '\0' to every
        /// path list. fAnyOperationsAborted is marshalled as a 4-byte BOOL and is set when the user
        /// cancels part of the operation.
        /// </summary>
        public struct SHFILEOPSTRUCT
        {
            /// <summary>
            /// hwnd is the owner window for any dialogs the shell shows. IntPtr.Zero gives them no
            /// owner.
            /// </summary>
            public IntPtr hwnd;

            public FOFunc wFunc;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string pFrom;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string pTo;

            public FOFlags fFlags;

            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;

            /// <summary>
            /// The shell fills hNameMappings only when FOF_WANTMAPPINGHANDLE is set, and reads
            /// lpszProgressTitle only with FOF_SIMPLEPROGRESS.
            /// </summary>
            public IntPtr hNameMappings;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszProgressTitle;
        } 

        /// <summary>
        /// Returns 0 on success and a nonzero error code otherwise. CharSet.Unicode binds the
        /// wide-character export, which matches the LPWStr marshalling of the struct's strings.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        /// <summary>
        /// Write-only hook that stores the watcher shared by EnableWatcher and DisableWatcher. Both
        /// dereference it directly, so it must be assigned first or they throw
        /// NullReferenceException.
        /// </summary>
        public static System.IO.FileSystemWatcher Watcher
        {
            set { m_Watcher = value; }
        }

        /// <summary>
        /// Turns on event raising only when the watcher has a non-empty Path. A null or empty Path
        /// leaves EnableRaisingEvents as it was.
        /// </summary>
        public static void EnableWatcher()
        {
            if( ( m_Watcher.Path != null ) && ( 0 < m_Watcher.Path.Length ) )
            {
                m_Watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Stops event raising unconditionally. Unlike EnableWatcher, it does not look at Path.
        /// </summary>
        public static void DisableWatcher()
        {
            m_Watcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// Reads and writes go through m_MainProgressLock, so threads other than the UI thread can
        /// set or query the flag. The lock covers only the single read or assignment, not any
        /// action a caller takes based on the value.
        /// </summary>
        public static bool isMainProgressBarShowing
        {
            get
            {
                bool value = false;
                lock( m_MainProgressLock )
                {
                    value = m_isMainProgressBarShowing;
                }
                return value;
            }
            set
            {
                lock( m_MainProgressLock )
                {
                    m_isMainProgressBarShowing = value;
                }
            }
        }

        /// <summary>
        /// Shared watcher set through the Watcher property; null until assigned.
        /// </summary>
        static private FileSystemWatcher m_Watcher = null;
        /// <summary>
        /// Cache for designerCheck, so the current Process object is fetched once and reused on
        /// later calls.
        /// </summary>
        static private System.Diagnostics.Process m_hProcess = null;

        public static uint iOsArchitect { set; get; }

        public static ulong ulMemMaxSize { set; get; }


        public static string m_LogName = null;
        public static string m_LogNameSave = null;
        static System.Threading.ReaderWriterLock rwl = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// Lock object guarding m_isMainProgressBarShowing. It is private, so no outside code can
        /// take the same lock.
        /// </summary>
        private static Object m_MainProgressLock = new Object();

        #endregion // end : System

        #region Log

        /// <summary>
        /// Both separator fields start empty, which tells floatParse and doubleParse to detect the
        /// separators. Once set, they stay fixed for the life of the process, so a later change of
        /// CurrentCulture is not reflected.
        /// </summary>
        private static string m_strPointCurrent = string.Empty; //!< ロケール依存の小数点
        private static string m_strPointNotCurrent = string.Empty; //!< ロケール非依存の小数点
        /// <summary>
        /// Backing value for isMainProgressBarShowing. Access it only through the property so the
        /// lock is taken.
        /// </summary>
        private static bool m_isMainProgressBarShowing = false;

        #endregion // Log


        #region General
        /// <summary>
        /// Plain stored path with no validation, null until a caller assigns it; OrgTmpPath below
        /// works the same way.
        /// </summary>
        static private string m_WarnTmpPath = null;
        static public string WarnTmpPath
        {
            get { return m_WarnTmpPath; }
            set { m_WarnTmpPath = value; }
        }
        static private string m_OrgTmpPath = null;
        static public string OrgTmpPath
        {
            get { return m_OrgTmpPath; }
            set { m_OrgTmpPath = value; }
        }


        /// <summary>
        /// ホワイトバランスPreset表記の文字列をEnum値で返す
        /// </summary>
        /// <param name="Preset"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static EWhiteBalancePreset getEnumFromString_WhiteBalancePreset(string Preset)
        {
            // Matching is exact and case-sensitive. Any string without a case, null included,
            // leaves E_WB_UNKNOWN, because a switch on a null string matches no case and does not
            // throw.
            EWhiteBalancePreset retEnum = EWhiteBalancePreset.E_WB_UNKNOWN;

            switch (Preset)
            {
                case "Daylight":
                    retEnum = EWhiteBalancePreset.E_WB_DAYLIGHT;
                    break;
                case "Shade":
                    retEnum = EWhiteBalancePreset.E_WB_SHADE;
                    break;
                case "Overcast":
                    retEnum = EWhiteBalancePreset.E_WB_OVERCAST;
                    break;
                case "Incandescent":
                    retEnum = EWhiteBalancePreset.E_WB_INCANDESCENT;
                    break;
                case "Fluorescent":
                    retEnum = EWhiteBalancePreset.E_WB_FLUORESCENT;
                    break;
                case "Flash":
                    retEnum = EWhiteBalancePreset.E_WB_FLASH;
                    break;
                case "Auto":
                    retEnum = EWhiteBalancePreset.E_WB_AUTO;
                    break;
                case "Monochrome":
                    retEnum = EWhiteBalancePreset.E_WB_MONOCHROME;
                    break;
                // 'Custom' and 'Custom1' through 'Custom10' all collapse to E_WB_CUSTOM, so the
                // slot number is lost. 'Custom3' read here and written back by
                // getStringFromEnum_WhiteBalancePreset becomes 'Custom'.
                case "Custom":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom1":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom2":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom3":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom4":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom5":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom6":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom7":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom8":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom9":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "Custom10":
                    retEnum = EWhiteBalancePreset.E_WB_CUSTOM;
                    break;
                case "ColorTemp":
                    retEnum = EWhiteBalancePreset.E_WB_COLOR_TEMP;
                    break;
                // The name must match exactly, including the parentheses and with no spaces.
                case "Auto(Natural)":
                    retEnum = EWhiteBalancePreset.E_WB_AUTO_LIGHT;
                    break;
            }
            return retEnum;
        }


        /// <summary>
        /// Values without a case give "". TealAndOrange, PowderBlue and DuoTone are written here
        /// and read back by getEnumFromString_ColorMode.
        /// </summary>
        public static string getStringFromEnum_ColorMode(EColorMode mode)
        {
            string retX3FV = "";

            switch (mode)
            {
                case EColorMode.E_COLOR_MODE_STANDARD:
                    retX3FV = "Standard";
                    break;
                case EColorMode.E_COLOR_MODE_VIVID:
                    retX3FV = "Vivid";
                    break;
                case EColorMode.E_COLOR_MODE_NEUTRAL:
                    retX3FV = "Neutral";
                    break;
                case EColorMode.E_COLOR_MODE_PORTRAIT:
                    retX3FV = "Portrait";
                    break;
                case EColorMode.E_COLOR_MODE_LANDSCAPE:
                    retX3FV = "Landscape";
                    break;
                case EColorMode.E_COLOR_MODE_FCBLUE:
                    retX3FV = "FCBlue";
                    break;
                // Here the enum name and the text differ: E_COLOR_MODE_CINEMA is written as
                // 'Cinematic'. Further down, E_COLOR_MODE_TANDORANGE becomes 'TealAndOrange' and
                // E_COLOR_MODE_LOOK becomes '709Look'. getEnumFromString_ColorMode uses the same
                // spellings, so each pair converts back to the same value.
                case EColorMode.E_COLOR_MODE_CINEMA:
                    retX3FV = "Cinematic";
                    break;
                case EColorMode.E_COLOR_MODE_SUNSETRED:
                    retX3FV = "SunsetRed";
                    break;
                case EColorMode.E_COLOR_MODE_FCGREEN:
                    retX3FV = "FCGreen";
                    break;
                case EColorMode.E_COLOR_MODE_FCYELLOW:
                    retX3FV = "FCYellow";
                    break;
                case EColorMode.E_COLOR_MODE_TANDORANGE:
                    retX3FV = "TealAndOrange";
                    break;
                case EColorMode.E_COLOR_MODE_OFF:
                    retX3FV = "OFF";
                    break;
                case EColorMode.E_COLOR_MODE_POWDERBLUE:
                    retX3FV = "PowderBlue";
                    break;
                case EColorMode.E_COLOR_MODE_DUOTONE:
                    retX3FV = "DuoTone";
                    break;
                case EColorMode.E_COLOR_MODE_WARMGOLD:
                    retX3FV = "WarmGold";
                    break;
                case EColorMode.E_COLOR_MODE_RICH:
                    retX3FV = "Rich";
                    break;
                case EColorMode.E_COLOR_MODE_CALM:
                    retX3FV = "Calm";
                    break;
                case EColorMode.E_COLOR_MODE_LOOK:
                    retX3FV = "709Look";
                    break;
            }

            return retX3FV;
        }

        public static EColorMode getEnumFromString_ColorMode(string mode)
        {
            // Matching is exact and case-sensitive. An unmatched or null string gives
            // E_COLOR_MODE_UNKNOWN, which getStringFromEnum_ColorMode turns into an empty string.
            EColorMode retG = EColorMode.E_COLOR_MODE_UNKNOWN;

            switch (mode)
            {
                case "Standard":
                    retG = EColorMode.E_COLOR_MODE_STANDARD;
                    break;
                case "Vivid":
                    retG = EColorMode.E_COLOR_MODE_VIVID;
                    break;
                case "Neutral":
                    retG = EColorMode.E_COLOR_MODE_NEUTRAL;
                    break;
                case "Portrait":
                    retG = EColorMode.E_COLOR_MODE_PORTRAIT;
                    break;
                case "Landscape":
                    retG = EColorMode.E_COLOR_MODE_LANDSCAPE;
                    break;
                case "FCBlue":
                    retG = EColorMode.E_COLOR_MODE_FCBLUE;
                    break;
                case "Cinematic":
                    retG = EColorMode.E_COLOR_MODE_CINEMA;
                    break;
                case "SunsetRed":
                    retG = EColorMode.E_COLOR_MODE_SUNSETRED;
                    break;
                // 'ForestGreen' is accepted as a second spelling of E_COLOR_MODE_FCGREEN. The
                // writer always produces 'FCGreen', so reading 'ForestGreen' and writing it back
                // changes the text.
                case "FCGreen":
                case "ForestGreen":
                    retG = EColorMode.E_COLOR_MODE_FCGREEN;
                    break;
                case "FCYellow":
                    retG = EColorMode.E_COLOR_MODE_FCYELLOW;
                    break;
                case "TealAndOrange":
                    retG = EColorMode.E_COLOR_MODE_TANDORANGE;
                    break;
                case "OFF":
                    retG = EColorMode.E_COLOR_MODE_OFF;
                    break;
                case "PowderBlue":
                    retG = EColorMode.E_COLOR_MODE_POWDERBLUE;
                    break;
                case "DuoTone":
                    retG = EColorMode.E_COLOR_MODE_DUOTONE;
                    break;
                case "WarmGold":
                    retG = EColorMode.E_COLOR_MODE_WARMGOLD;
                    break;
                case "Rich":
                    retG = EColorMode.E_COLOR_MODE_RICH;
                    break;
                case "Calm":
                    retG = EColorMode.E_COLOR_MODE_CALM;
                    break;

                case "709Look":
                    retG = EColorMode.E_COLOR_MODE_LOOK;
                    break;

            }

            return retG;
        }

        public static string getStringFromEnum_WhiteBalancePreset(EWhiteBalancePreset Preset)
        {
            // Inverse of getEnumFromString_WhiteBalancePreset. E_WB_UNKNOWN, and any other value
            // without a case, returns an empty string, which the reader maps back to E_WB_UNKNOWN.
            string retConf = "";

            switch (Preset)
            {
                case EWhiteBalancePreset.E_WB_DAYLIGHT:
                    retConf = "Daylight";
                    break;
                case EWhiteBalancePreset.E_WB_SHADE:
                    retConf = "Shade";
                    break;
                case EWhiteBalancePreset.E_WB_OVERCAST:
                    retConf = "Overcast";
                    break;
                case EWhiteBalancePreset.E_WB_INCANDESCENT:
                    retConf = "Incandescent";
                    break;
                case EWhiteBalancePreset.E_WB_FLUORESCENT:
                    retConf = "Fluorescent";
                    break;
                case EWhiteBalancePreset.E_WB_FLASH:
                    retConf = "Flash";
                    break;
                case EWhiteBalancePreset.E_WB_AUTO: /* Sid 5 Auto -> Sid 10 Auto */
                    retConf = "Auto";
                    break;
                case EWhiteBalancePreset.E_WB_MONOCHROME:
                    retConf = "Monochrome";
                    break;

                // Every custom slot is written as plain 'Custom'. The reader accepts this as well
                // as 'Custom1' through 'Custom10'.
                case EWhiteBalancePreset.E_WB_CUSTOM:
                    retConf = "Custom";
                    break;

                case EWhiteBalancePreset.E_WB_COLOR_TEMP:
                    retConf = "ColorTemp";
                    break;
                case EWhiteBalancePreset.E_WB_AUTO_LIGHT: /* Sid 11~ */
                    retConf = "Auto(Natural)";
                    break;
            }
            return retConf;
        }

        /// <summary>
        /// スタートアップクラス用ロガー
        /// </summary>
        /// <remarks></remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log()
        {
            // NoInlining keeps this method as its own stack frame, so the call depth between the
            // caller and OutputLogMessage stays the same whether or not the JIT would inline it.
            // The message is empty and the level is Debug.
            OutputLogClient.OutputLogMessage(LogLevel.Debug, "", 2);
        }

        /// <summary>
        /// スタートアップクラス用ロガー
        /// (調査用引数追加)
        /// </summary>
        /// <remarks></remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string str, bool isSave = false)
        {
            // Logs str at Debug level through the same call as the parameterless Log, so the two
            // produce entries that differ only in text.
            OutputLogClient.OutputLogMessage(LogLevel.Debug, str, 2);
        }

        /// <summary>
        /// スタートアップクラス用ログ初期化通知用ロガー
        /// (調査用引数追加)
        /// </summary>
        /// <remarks></remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitLog(string str, bool isSave = false)
        {
            // Differs from Log only in the level, Initialize, which StartLogServerDefalutSetting
            // enables.
            OutputLogClient.OutputLogMessage(LogLevel.Initialize, str, 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogDebug(string str)
        {
            // Same level and call as Log(str), without the optional flag.
            OutputLogClient.OutputLogMessage(LogLevel.Debug, str, 2);
        }

        /// <summary>
        /// ログ設定変更
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="logMode"></param>
        /// <remarks></remarks>
        public static void ChangeSettingsLogserver(LogSettings settings, LogMode logMode)
        {
            // Aliases fold into these cases: On is Operation, and Debug or Testmode is Develop, so
            // all of them push the new settings to the server. Off first switches the client mode,
            // then stops the server through the stop-event handler, passing nulls because that
            // handler does not read its arguments. Any other value does nothing.
            switch (logMode)
            {
                case LogMode.Operation:
                case LogMode.Develop:
                    OutputLogServer.ChangeSettings(settings);
                    break;
                case LogMode.Off:
                    OutputLogClient.ModeChange(logMode);
                    LogServerStopEventHandler(null, null);
                    break;
            }
        }

        /// <summary>
        /// 動作検証用のログサーバの設定変更を行う
        /// </summary>
        /// <remarks></remarks>
        public static void StartLogServerDefalutSetting()
        {
            // Gives every level an explicit entry. The server starts with Critical, Debug, Error,
            // Trace and Initialize enabled, and Infomation, Resume, Start, Stop, Suspend and
            // Warning disabled.
            LogSettings childLogSetting = new LogSettings();
            childLogSetting.OutputLogLevelSettings = new Dictionary<LogLevel, bool>
                                                {
                                                    {LogLevel.Critical, true},
                                                    {LogLevel.Debug, true},
                                                    {LogLevel.Error, true},
                                                    {LogLevel.Infomation, false},
                                                    {LogLevel.Resume, false},
                                                    {LogLevel.Start, false},
                                                    {LogLevel.Stop, false},
                                                    {LogLevel.Suspend, false},
                                                    {LogLevel.Trace, true},
                                                    {LogLevel.Warning, false},
                                                    {LogLevel.Initialize, true}
                                                };

            // Starts the server with these levels. ChangeSettingsLogserver can replace them later.
            OutputLogServer.Start(childLogSetting);

        }

        /// <summary>
        /// Has the EventHandler signature so it can be attached to an event directly. sender and e
        /// are not read, which is why ChangeSettingsLogserver can pass null for both.
        /// </summary>
        public static void LogServerStopEventHandler(object sender, EventArgs e)
        {
            OutputLogServer.Stop();
        }

        /// <summary>
        /// Copies the four edges of one table row into the caller's variables.
        /// </summary>
        public static void AspectCropValueToUShort(Const.ASPECT_CROP_VALUE baseCropValue, ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            left = baseCropValue.usLeft;
            top = baseCropValue.usTop;
            right = baseCropValue.usRight;
            bottom = baseCropValue.usBottom;
        }

        /// <summary>
        /// アスペクト値テーブルから切抜き位置を取得する
        /// </summary>
        /// <param name="ratio">変換テーブル</param>
        /// <param name="baseW,baseH">基準画像</param>
        /// <param name="setting">比率</param>
        /// <param name="left">切抜き左</param>
        /// <param name="top">切抜き上</param>
        /// <param name="right">切抜き右</param>
        /// <param name="bottom">切抜き下</param>
        public static bool getCropPosFromAspectRateTable(Dictionary<Const.CropType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> table,
                                                         int baseW, int baseH,
                                                         E_ASPECT_RATIO_SETTING aspectRate,
                                                         ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // Selects the first collection whose first row has usRight equal to baseW; that row
            // identifies the image size. baseH is not part of the match, so two tables of the same
            // width cannot be told apart and the dictionary's enumeration order decides. A
            // collection with no rows throws when data[0] is read.
            var dataTable = table.Values.ToList().Find(data => data[0].usRight == baseW);

            // The aspect setting's numeric value is the row index, so each collection must list
            // its rows in enum order. If no table matches or the index is past the end, the method
            // returns false and left, top, right and bottom keep the values they came in with.
            int idx = (int)aspectRate;
            if (dataTable == null || dataTable.Count <= idx)
            {
                return false;
            }
            AspectCropValueToUShort(dataTable[idx], ref left, ref top, ref right, ref bottom);
            return true;
        }
        /// <summary>
        /// アスペクト値テーブルから切抜き位置を取得する
        /// </summary>
        /// <param name="ratio">変換テーブル</param>
        /// <param name="baseW,baseH">基準画像</param>
        /// <param name="setting">比率</param>
        /// <param name="left">切抜き左</param>
        /// <param name="top">切抜き上</param>
        /// <param name="right">切抜き右</param>
        /// <param name="bottom">切抜き下</param>
        public static bool getCropPosFromAspectRateTable(Dictionary<Const.CropTypeBF, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> table,
                                                         int baseW, int baseH,
                                                         E_ASPECT_RATIO_SETTING aspectRate,
                                                         ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // Same lookup as the CropType overload, over a dictionary keyed by CropTypeBF.
            var dataTable = table.Values.ToList().Find(data => data[0].usRight == baseW);

            int idx = (int)aspectRate;
            if (dataTable == null || dataTable.Count <= idx)
            {
                return false;
            }
            AspectCropValueToUShort(dataTable[idx], ref left, ref top, ref right, ref bottom);
            return true;
        }

        public static Const.CropType getCropType(Dictionary<Const.CropType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> table,
            int baseW, int baseH)
        {
            // Returns the key of the first entry whose first-row width equals baseW. First throws
            // InvalidOperationException when nothing matches, unlike the table lookups, which
            // return false.
            var dataTable = table.First(data => data.Value[0].usRight == baseW);
            return dataTable.Key;
        }

        public static bool getCropPosFromAspectRateTable(Dictionary<Const.CropZoomType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> table,
                                                         int baseW, int baseH,
                                                         E_ASPECT_RATIO_SETTING aspectRate,
                                                         ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // Same lookup again, for CropZoomType keys.
            var dataTable = table.Values.ToList().Find(data => data[0].usRight == baseW);

            int idx = (int)aspectRate;
            if (dataTable == null || dataTable.Count <= idx)
            {
                return false;
            }
            AspectCropValueToUShort(dataTable[idx], ref left, ref top, ref right, ref bottom);
            return true;
        }
        
        /// <summary>
        /// 切抜き位置を設定する。
        /// </summary>
        /// <param name="baseW,baseH">基準画像</param>
        /// <param name="setting">比率</param>
        /// <param name="left">切抜き左</param>
        /// <param name="top">切抜き上</param>
        /// <param name="right">切抜き右</param>
        /// <param name="bottom">切抜き下</param>
        public static void getCropPosFromAspectRate(int baseW,
                                                        int baseH,
                                                        E_ASPECT_RATIO_SETTING setting,
                                                        ref ushort left,
                                                        ref ushort top,
                                                        ref ushort right,
                                                        ref ushort bottom,
                                                        Dictionary<Const.CropType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> dataTable = null)
        {

            // The range test relies on the declaration order of E_ASPECT_RATIO_SETTING: every
            // value from E_ASPECT_RATIO_DC_21_9 through E_ASPECT_RATIO_DC_7_6 counts as a DC-crop
            // setting.
            if (((E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_21_9 <= setting) && (setting <= E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_7_6)))
            {
                // Each fixed table is recognised by comparing the image width, cast to ushort,
                // with its first row's usRight; the cast keeps only the low 16 bits of baseW. The
                // four Tiger tables are tried in the order Hi crop on, Hi crop off, Lo crop on, Lo
                // crop off.
                if ((ushort)baseW == Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[0].usRight)
                {
                    // Passing true selects the crop-on table, the same one whose width was just
                    // recognised.
                    getCropPosFromAspectRateFixedHi4Tiger(true, setting, ref left, ref top, ref right, ref bottom);
                }
                else if ((ushort)baseW == Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[0].usRight)
                {
                    getCropPosFromAspectRateFixedHi4Tiger(false, setting, ref left, ref top, ref right, ref bottom);
                }
                else if ((ushort)baseW == Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[0].usRight)
                {
                    getCropPosFromAspectRateFixedLo4Tiger(true, setting, ref left, ref top, ref right, ref bottom);
                }
                else if ((ushort)baseW == Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[0].usRight)
                {
                    getCropPosFromAspectRateFixedLo4Tiger(false, setting, ref left, ref top, ref right, ref bottom);
                }
                else // Quattro/COMMON LOW/HIGH以外では個別補正テーブルから設定する。
                {
                    // Other widths go to the optional dataTable. Without one, or when it has no
                    // match, the outputs stay as passed in.
                    if (dataTable != null)
                    {
                        getCropPosFromAspectRateTable(dataTable, baseW, baseH, setting, ref left, ref top, ref right, ref bottom);
                    }
                }
            }
            else
            {
                // Non-DC settings recognise only the F23 Hi width and the two Tiger crop-off
                // widths. Crop-on Tiger widths fall through to the table-or-Lo path.
                if ((ushort)baseW == Const.F23_HI_IMAGE_SIZE_NORMAL[0].usRight)
                {
                    getCropPosFromAspectRateFixedHi(setting, ref left, ref top, ref right, ref bottom);
                }
                else if ((ushort)baseW == Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[0].usRight) // WILL OFF(Quattro)
                {
                    // Here a non-DC setting reads the Tiger crop-off table, using the plain
                    // setting's value as the row index.
                    getCropPosFromAspectRateFixedHi4Tiger(false, setting, ref left, ref top, ref right, ref bottom);
                }
                else if ((ushort)baseW == Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[0].usRight) // WILL OFF(Quattro)
                {
                    getCropPosFromAspectRateFixedLo4Tiger(false, setting, ref left, ref top, ref right, ref bottom);
                }
                else // Quattro/COMMON LOW/HIGH以外では個別補正テーブルから設定する。
                {
                    // If the supplied table has no matching width or row, the fixed F23 Lo table
                    // is used, so this branch writes a rectangle even for an unknown width.
                    bool flagResult = false;
                    if (dataTable != null)
                    {
                        flagResult = getCropPosFromAspectRateTable(dataTable, baseW, baseH, setting, ref left, ref top, ref right, ref bottom);
                    }
                    if (flagResult == false)
                    {
                        getCropPosFromAspectRateFixedLo(setting, ref left, ref top, ref right, ref bottom);
                    }
                }
            }
        }

        /// <summary>
        /// 切抜き開始位置を求める
        /// </summary>
        /// <param name="BaseSize">基準となるサイズ</param>
        /// <param name="OutSize">切抜いたサイズ</param>
        /// <returns>切抜き開始位置</returns>
        /// <remarks></remarks>
        private static ushort getTrimmingPos(float BaseSize, float OutSize)
        {
            // Centres OutSize inside BaseSize, then snaps the start to a multiple of 8. A
            // remainder above 4 rounds up; 4 or less rounds down. Base 6000 and out 4980 give 510,
            // remainder 6, so 512. Base 6000 and out 5000 give 500, remainder 4, so 496.
            // Math.Round uses banker's rounding for an exact .5 before the snap.
            ushort Pos = (ushort)Math.Round((BaseSize / 2f) - (OutSize / 2f));
            int amari = Pos % 8;

            if (amari != 0)
            {
                if (amari > 4) // 4切り上げ
                {
                    Pos += (ushort)(8 - amari);
                }
                else
                {
                    Pos -= (ushort)(amari);
                }
            }
            return Pos;
        }
        /// <summary>
        /// Guesses the aspect setting from width and height alone. The ratio is always the long
        /// side over the short side, so portrait and landscape give the same answer; 4000 by 6000
        /// gives 1.5.
        /// </summary>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropPos(ushort arguW, ushort arguH, uint dcCroppingRaw = 0, uint dataFormat = 0)
        {
            bool isCropOn = false;
            float AspectRatio = 0;


            // Any nonzero dcCroppingRaw marks the image as DC-cropped. DNG and AVI data are
            // treated as cropped whatever that value is.
            if (dcCroppingRaw != 0)
            {
                isCropOn = true;
            }

            if ((dataFormat == (int)Const.E_X3_FORMAT.FORMAT_TYPE_DNG) || (dataFormat == (int)Const.E_X3_FORMAT.FORMAT_TYPE_AVI))
            {
                isCropOn = true;
            }


            // If a side is zero, the float division yields Infinity or NaN instead of throwing. No
            // tolerance test passes and the 3:2 default is returned.
            if (arguW > arguH)
            {
                AspectRatio = (float)arguW / (float)arguH;
            }
            else
            {
                AspectRatio = (float)arguH / (float)arguW;
            }

            // 誤差が大きすぎる場合は3:2を返す
            E_ASPECT_RATIO_SETTING Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2;
            // Targets are tested in this order with a tolerance of 0.05, and the first match wins.
            // The windows overlap, so order matters. 1.37 lies within both the 4:3 (1.33) and the
            // square-root-two (1.41) windows and is reported as 4:3. 1.455 lies within both the
            // 1.41 and 1.5 windows, and 3:2 is checked first. 5376 by 3024 gives about 1.778,
            // which is 16:9. A ratio such as 2.0 matches nothing and keeps the 3:2 default.
            if (0.05f >= Math.Abs(2.33f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_21_9 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_21_9;
            }
            else if (0.05f >= Math.Abs(1.77f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_16_9 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_16_9;
            }
            else if (0.05f >= Math.Abs(1.33f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_4_3 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_4_3;
            }
            else if (0.05f >= Math.Abs(1.5f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2;
            }
            else if (0.05f >= Math.Abs(1.23f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_7_6 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_7_6;
            }
            else if (0.05f >= Math.Abs(1.41f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_DC_SQRT2_1 : E_ASPECT_RATIO_SETTING.E_ASPECT_SQRT2_1;
            }
            else if (0.05f >= Math.Abs(1f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_1_1 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1;
            }
            else if (0.05f >= Math.Abs(1.16f - AspectRatio))
            {
                Re_ret = isCropOn ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_7_6 : E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_7_6;
            }
            return Re_ret;
        }

        /// <summary>
        /// Maps a normalised trim rectangle back to an aspect setting by searching the fixed
        /// tables. The data format chooses the family: X3F and X3I use the Tiger crop-off tables,
        /// DNG and AVI the Tiger crop-on tables, and all other formats the F23 tables. Each family
        /// tries Hi before Lo.
        /// </summary>
        public static E_ASPECT_RATIO_SETTING GetAspectRatioSetting(ushort trimL, ushort trimT, ushort trimR, ushort trimB, uint dataFormat)
        {
            int vv = -1;
            // Starts as -1, which is not a valid setting, but every branch below replaces it.
            E_ASPECT_RATIO_SETTING AdjustAspect_ret = (E_ASPECT_RATIO_SETTING)(-1);

            if (dataFormat == (uint)Const.E_X3_FORMAT.FORMAT_TYPE_X3F || dataFormat == (uint)Const.E_X3_FORMAT.FORMAT_TYPE_X3I)
            {
                vv = (int)getAspectRateFromCropOFFPosFixedHi4Tiger(trimL, trimT, trimR, trimB);

                if (vv < 0)
                {
                    vv = (int)getAspectRateFromCropOFFPosFixedLo4Tiger(trimL, trimT, trimR, trimB);
                }

                // Only a positive index counts as a result. A -1 from both searches, or a match on
                // row 0, gives the 3:2 default.
                if (vv > 0)
                {
                    AdjustAspect_ret = (E_ASPECT_RATIO_SETTING)vv;
                }
                else
                {
                    AdjustAspect_ret = E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2;
                }
            }
            else if (dataFormat == (uint)Const.E_X3_FORMAT.FORMAT_TYPE_DNG || dataFormat == (uint)Const.E_X3_FORMAT.FORMAT_TYPE_AVI)
            {
                vv = (int)getAspectRateFromCropONPosFixedHi4Tiger(trimL, trimT, trimR, trimB);

                if (vv < 0)
                {
                    vv = (int)getAspectRateFromCropONPosFixedLo4Tiger(trimL, trimT, trimR, trimB);
                }

                // The crop-on family falls back to E_ASPECT_RATIO_DC_3_2 instead of the plain 3:2
                // used by the other two families, so the result stays inside the DC range.
                if (vv > 0)
                {
                    AdjustAspect_ret = (E_ASPECT_RATIO_SETTING)vv;
                }
                else
                {
                    AdjustAspect_ret = E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2;  /* Tigerの16:9にも対応する為、 E_ASPECT_RATIO_DC_16_9_NORMAL -> E_ASPECT_RATIO_DC_3_2 */
                }
            }
            else
            {
                vv = (int)getAspectRateFromCropPosFixedHi(trimL, trimT, trimR, trimB);

                if (vv < 0)
                {
                    vv = (int)getAspectRateFromCropPosFixedLo(trimL, trimT, trimR, trimB);
                }

                if (vv > 0)
                {
                    AdjustAspect_ret = (E_ASPECT_RATIO_SETTING)vv;
                }
                else
                {
                    AdjustAspect_ret = E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2;
                }
            }
            return AdjustAspect_ret;

        }

        /// <summary>
        /// 切抜き位置を設定する。(黒無し_Hi固定)
        /// </summary>
        /// <param name="setting">アスペクト比設定値</param>
        /// <param name="left, top, right, bottom">HIGH</param>
        public static void getCropPosFromAspectRateFixedHi(E_ASPECT_RATIO_SETTING setting,
                                                            ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // 3:2 SQRT2:1切替
            setting = getAspectRatioEnable(setting);

            // Square-root-two settings have already become their 3:2 counterparts, so they read
            // the 3:2 row. An index past the last F23 Hi row goes to the Tiger Hi crop-on table,
            // where an index past that table's end throws ArgumentOutOfRangeException.
            int idx = (int)setting;
            if (idx > Const.F23_HI_IMAGE_SIZE_NORMAL.Count - 1)
            {
                getCropPosFromAspectRateFixedHi4Tiger(true, setting, ref left, ref top, ref right, ref bottom);
            }
            else
            {
                left = Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
        }

        /// <summary>
        /// 切抜き位置を設定する。(黒無し_Hi固定_Tiger)
        /// </summary>
        /// <param name="isCrop">DC CROPがONかOFFか？(ON:false/OFF:true)</param>
        /// <param name="setting">アスペクト比設定値</param>
        /// <param name="left, top, right, bottom">HIGH</param>
        public static void getCropPosFromAspectRateFixedHi4Tiger(bool isCrop, E_ASPECT_RATIO_SETTING setting,
                                                                    ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // 3:2 SQRT2:1切替
            setting = getAspectRatioEnable(setting);

            // There is no bounds check, so the index must be a valid row of the chosen table.
            // isCrop true reads the CROP_ON table; false reads the CROP_OFF table.
            int idx = (int)setting;

            if (isCrop == true)
            {
                left = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
            else
            {
                left = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
        }

        /// <summary>
        /// 切抜き位置を設定する。(黒無し_Lo固定)
        /// </summary>
        /// <param name="setting">アスペクト比設定値</param>
        /// <param name="left, top, right, bottom">HIGH</param>
        public static void getCropPosFromAspectRateFixedLo(E_ASPECT_RATIO_SETTING setting,
                                                                 ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // 3:2 SQRT2:1切替
            setting = getAspectRatioEnable(setting);

            // Same pattern as the Hi version: rows past the end of the F23 Lo table are read from
            // the Tiger Lo crop-on table instead.
            int idx = (int)setting;
            if (idx > Const.F23_LO_IMAGE_SIZE_NORMAL.Count - 1)
            {
                getCropPosFromAspectRateFixedLo4Tiger(true, setting, ref left, ref top, ref right, ref bottom);
            }
            else
            {
                left = Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
        }

        /// <summary>
        /// 切抜き位置を設定する。(黒無し_Lo固定_Tiger)
        /// </summary>
        /// <param name="isCrop">DC CROPがONかOFFか？(ON:false/OFF:true)</param>
        /// <param name="setting">アスペクト比設定値</param>
        /// <param name="left, top, right, bottom">HIGH</param>
        public static void getCropPosFromAspectRateFixedLo4Tiger(bool isCrop, E_ASPECT_RATIO_SETTING setting,
                                                                    ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // 3:2 SQRT2:1切替
            setting = getAspectRatioEnable(setting);

            // There is no bounds check. true selects TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL; false
            // selects the CROP_OFF table.
            int idx = (int)setting;

            if (isCrop == true)
            {
                left = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
            else
            {
                left = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usLeft;
                top = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usTop;
                right = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usRight;
                bottom = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usBottom;
            }
        }

        /// <summary>
        /// 切抜き位置を設定する。
        /// </summary>
        /// <param name="dataTable">切抜き座標用テーブル</param>
        /// <param name="setting">アスペクト比設定値</param>
        /// <param name="left, top, right, bottom">除算済みのポジション設定</param>
        public static void setCropPosFromAspectRate(ReadOnlyCollection<Const.ASPECT_CROP_VALUE> dataTable,
                                                     E_ASPECT_RATIO_SETTING setting,
                                                     ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // Uses the setting's numeric value as the row index directly, without folding
            // square-root-two into 3:2 and without a bounds check. The collection must have a row
            // for every value passed in.
            int idx = (int)setting;
            left = dataTable[idx].usLeft;
            top = dataTable[idx].usTop;
            right = dataTable[idx].usRight;
            bottom = dataTable[idx].usBottom;
        }

        /// <summary>
        /// テーブルから矩形情報に変換する
        /// </summary>
        /// <param name="baseImageWidth">基準イメージの横サイズ</param>
        /// <param name="baseImageHeight">基準　〃　　　縦</param>
        /// <param name="correction">補正値テーブル</param>
        /// <param name="setting">取得したい比率</param>
        /// <param name="left">矩形左</param>
        /// <param name="top">矩形上</param>
        /// <param name="right">矩形右</param>
        /// <param name="bottom">矩形下</param>
        public static bool ConvertTableToRect(float baseImageWidth, float baseImageHeight,
                                              Dictionary<Const.CropType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> Correction,
                                              E_ASPECT_RATIO_SETTING setting, ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {

            // Checks each correction table's first row against the image size in either
            // orientation, so a 4000 by 6000 image matches a row with usRight 6000 and usBottom
            // 4000. The comparison is exact after widening the ushort to float, so a fractional
            // size never matches. On a match, the row for setting is copied unchanged in the
            // table's own orientation, and the loop stops at the first hit in dictionary order.
            bool ret = false;

            foreach (var entry in Correction)
            {
                var crop = entry.Value[0];
                /* 基準サイズが取得できない場合(JPEGは横縦が反転しているものが稀にある)は 縦横の値が逆方向でも取得できているなら補正範囲を取得する */
                if ((baseImageWidth.CompareTo(crop.usRight) == 0 && baseImageHeight.CompareTo(crop.usBottom) == 0) ||
                    (baseImageWidth.CompareTo(crop.usBottom) == 0 && baseImageHeight.CompareTo(crop.usRight) == 0))
                {
                    setCropPosFromAspectRate(entry.Value, setting, ref left, ref top, ref right, ref bottom);
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        #region Aspect to Crop

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Hi固定)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropPosFixedHi(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            // Linear search for the row equal on all four edges. Its index is returned as the
            // setting, so table rows must follow enum order. No match returns -1 cast to the enum,
            // which callers detect with a negative check.
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            for (int idx = 0; idx < Const.F23_HI_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.F23_HI_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }

            return retAspect;
        }

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Hi固定_Tiger)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropONPosFixedHi4Tiger(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            // Same exact four-edge search, over the Tiger Hi crop-on table; GetAspectRatioSetting
            // tries it first for DNG and AVI.
            for (int idx = 0; idx < Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }

            return retAspect;
        }

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Hi固定_Tiger)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropOFFPosFixedHi4Tiger(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            // Same search over the Tiger Hi crop-off table; GetAspectRatioSetting tries it first
            // for X3F and X3I.
            for (int idx = 0; idx < Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }

            return retAspect;
        }

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Lo固定)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropPosFixedLo(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            // Same search over the F23 Lo table, which GetAspectRatioSetting tries after the F23
            // Hi table finds nothing.
            for (int idx = 0; idx < Const.F23_LO_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.F23_LO_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }
            return retAspect;
        }

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Lo固定_Tiger)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropONPosFixedLo4Tiger(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            // Crop-on Lo Tiger variant, the second search for DNG and AVI.
            for (int idx = 0; idx < Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }
            return retAspect;
        }

        /// <summary>
        /// 切抜き位置からアスペクト比設定値を取得する(黒無し_Lo固定_Tiger)
        /// </summary>
        /// <remarks>元処理(getAdjustAspectRatioSetting)より正規化済みの座標で処理する</remarks>
        public static E_ASPECT_RATIO_SETTING getAspectRateFromCropOFFPosFixedLo4Tiger(ushort left, ushort top,
                                                                       ushort right, ushort bottom)
        {
            E_ASPECT_RATIO_SETTING retAspect = (E_ASPECT_RATIO_SETTING)(-1);

            // Crop-off Lo Tiger variant, the second search for X3F and X3I.
            for (int idx = 0; idx < Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL.Count; idx++)
            {
                if (left.CompareTo(Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usLeft) == 0
                    && top.CompareTo(Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usTop) == 0
                    && right.CompareTo(Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usRight) == 0
                    && bottom.CompareTo(Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[idx].usBottom) == 0)
                {
                    retAspect = (E_ASPECT_RATIO_SETTING)idx;
                    break;
                }
            }
            return retAspect;
        }

        /// <summary>
        /// アスペクト比の比率を3:2 SQRT2:1 切替える
        /// </summary>
        /// <param name="setting">アスペクト比設定値</param>
        private static E_ASPECT_RATIO_SETTING getAspectRatioEnable(E_ASPECT_RATIO_SETTING setting)
        {
            // Folds both square-root-two settings into 3:2, plain and DC, so the fixed crop tables
            // are read at the 3:2 row. Every other value passes through unchanged.
            setting = ((setting == E_ASPECT_RATIO_SETTING.E_ASPECT_SQRT2_1) ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2 : setting);
            setting = ((setting == E_ASPECT_RATIO_SETTING.E_ASPECT_DC_SQRT2_1) ? E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2 : setting);

            return setting;
        }
        #endregion
        #endregion


        #region Garbage Collection

        /// <summary>
        /// GCを実行し、未管理メモリをかき集める
        /// </summary>
        /// <remarks></remarks>
        public static void garbageCollect()
        {
            // Forces a blocking collection of all generations. It does not wait for pending
            // finalizers, so memory they release may still be held when this returns.
            GC.Collect();
        }

        /// <summary>
        /// Designer上での実行ではないかチェックを行う
        /// </summary>
        /// <remarks>ファイル転送起因で動かない不具合への対処</remarks>
        [SuppressMessage("Microsoft.Reliability", "CA2002", Justification = "Used desinger only.")]
        public static bool designerCheck()
        {
            // Returns false when the current process name starts with the application's executable
            // name or with 'FileConverter', and true for any other process. The prefix test is
            // case-sensitive.
            bool isApp = true;

            // The Process object is fetched once and kept in m_hProcess, but ProcessName is still
            // read from it on each call.
            if (m_hProcess == null)
            {
                m_hProcess = Process.GetCurrentProcess();
            }

            if (m_hProcess != null)
            {
                if (m_hProcess.ProcessName.StartsWith(DortanexPhotoProUtility.ExeProcessname.sExeProcessName))
                {
                    isApp = false;
                }
                else if (m_hProcess.ProcessName.StartsWith("FileConverter"))
                {
                    isApp = false;
                }
            }

            return isApp;

        }

        #endregion


        #region Error Messages

        /// <summary>
        /// 現在のロケールに対応したエラーメッセージを返す
        /// </summary>
        /// <remarks></remarks>
        public static string getErrorMsgWithEnvironmentLang()
        {
            string retMsg = null;
            // The two-letter prefix of the culture name selects the text, so 'ja-JP' gets the
            // Japanese message and 'fr-CA' the French one. An empty culture name, as with the
            // invariant culture, makes Substring throw ArgumentOutOfRangeException.
            string currentName = Thread.CurrentThread.CurrentCulture.Name;
            switch (currentName.Substring(0, 2))
            {
                case "ja":
                    retMsg = "DORTANEX Photo Proを起動するためのファイルがロードできません。" + "\n" +
                              "DORTANEX Photo Proを再インストールしてください。";
                    break;
                case "en":
                    retMsg =
                        "Necessary DLLs cannot be found." + "\n" +
                        "Please update to the latest version of DORTANEX Photo Pro.";
                    break;
                case "fr":
                    retMsg =
                        "Des fichiers de démarrage de DORTANEX Photo Pro sont manquants." + "\n" +
                        "Veuillez réinstaller DORTANEX Photo Pro.";
                    break;
                case "de":
                    retMsg =
                        "DORTANEX Photo Pro Start-Dateien fehlen." + "\n" +
                        "Bitte DORTANEX Photo Pro neu installieren.";
                    break;
                case "it":
                    retMsg =
                        "I file di avvio di DORTANEX Photo Pro sono mancanti." + "\n" +
                        "Reinstallare DORTANEX Photo Pro.";
                    break;
                case "ko":
                    retMsg =
                        "DORTANEX Photo Pro 시작 파일을 찾을 수 없습니다." + "\n" +
                        "DORTANEX Photo Pro를 재설치 하시기 바랍니다.";
                    break;
                case "ru":
                    retMsg =
                        "Отстутствует стартовы й файл." + "\n" +
                        "Пожалуйста, переустановите DORTANEX Photo Pro.";
                    break;
                case "es":
                    retMsg =
                        "No se encuentran los archivos de inicio de DORTANEX Photo Pro." + "\n" +
                        "Por favor, reinstale DORTANEX Photo Pro.";
                    break;
                case "zh":
                    // For 'zh' cultures, the message depends only on whether the full name ends
                    // with 'CN'. Every other Chinese culture name gets the second text.
                    if (currentName.EndsWith("CN"))
                        retMsg =
                            "DORTANEX Photo Pro 之啟動檔案失效. " +
                            "請重新安裝 DORTANEX Photo Pro.";
                    else
                        retMsg =
                            "DORTANEX Photo Pro 之始动文件失效. " +
                            "请重新安装 DORTANEX Photo Pro.";
                    break;
                // Languages without a case get the English text.
                default:
                    retMsg =
                        "Necessary DLLs cannot be found." + "\n" +
                        "Please update to the latest version of DORTANEX Photo Pro.";
                    break;
            }

            return retMsg;
        }
        #endregion


        #region Multimedia


        /// <summary>
        /// エンコーダを検索する
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static ImageCodecInfo getEncoder(System.Drawing.Imaging.ImageFormat format)
        {

            // Walks the list returned by ImageCodecInfo.GetImageDecoders and returns the first
            // entry whose FormatID equals format.Guid, or null when none does. Callers must handle
            // null.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// JPG出力時の品質変更　引数が11～99
        /// </summary>
        /// <param name="qualityNo">品質に対応するインデックス</param>
        /// <returns>推定品質</returns>
        /// <remarks></remarks>
        public static long chgJpgQuality(int qualityNo)
        {
            // Index 0 to 12 selects a quality value from this table; index 9, for example, yields
            // 91. Any other index, including a negative one, gives 99.
            long retNo = 0;

            switch (qualityNo)
            {
                case 0: retNo = 11; break;
                case 1: retNo = 21; break;
                case 2: retNo = 30; break;
                case 3: retNo = 47; break;
                case 4: retNo = 61; break;
                case 5: retNo = 71; break;
                case 6: retNo = 80; break;
                case 7: retNo = 79; break;
                case 8: retNo = 86; break;
                case 9: retNo = 91; break;
                case 10: retNo = 94; break;
                case 11: retNo = 97; break;
                case 12: retNo = 99; break;
                default: retNo = 99; break;
            }
            return retNo;
        }
        #endregion

        #region WM_MESSAGE


        /// <summary>
        /// 操作不能なWinドウズメッセージかの判断を行う
        /// </summary>
        /// <param name="wmMsg"></param>
        /// <returns></returns>
        public static bool isUiPartsUnavailableWMMsg(int wmMsg)
        {
            // WM_RBUTTONDOWN～WM_MBUTTONDBLCLK / WM_XBUTTONDOWN～WM_XBUTTONDBLCLK
            if ((wmMsg >= 0x0204 && wmMsg <= 0x0209) ||
                (wmMsg >= 0x020B && wmMsg <= 0x020D))
            {
                // Returns true for the right- and middle-button messages 0x0204 to 0x0209 and the
                // X-button messages 0x020B to 0x020D. 0x020A, the mouse-wheel message between the
                // two ranges, returns false, as do the left-button messages.
                return true;
            }
            return false;
        }
        #endregion

        #region File-Handing

        /// <summary>
        /// テンポラリイメージファイルの置換を行う
        /// </summary>
        /// <param name="tempfile"></param>
        /// <param name="basefile"></param>
        /// <returns></returns>
        /// <remarks>バックアップなしだと失敗するので必ず行う</remarks>
        public static bool changeTempToBase(string tempfile, string basefile)
        {
            // The backup sits next to basefile under a fixed suffix. The swap runs in three
            // guarded steps (backup, delete, move in). Each failure path tries to put the old
            // content back and returns false.
            string backuppath = basefile + "backupvgybbhu";


            /* 念のためバックアップファイルを上書きしてコピー */
            try
            {
                // A leftover backup is removed first, because File.Copy without overwrite throws
                // when the target exists. If basefile does not exist, the copy throws and the
                // method returns false before changing anything else.
                if (File.Exists(backuppath))
                {
                    File.Delete(backuppath);
                }
                File.Copy(basefile, backuppath);
            }
            catch
            {
                return false;
            }


            /* 現行ファイルを削除 */
            try
            {
                // If the delete fails and basefile still exists, basefile is left as it was and
                // the backup is discarded. If basefile is gone, the backup is moved back into its
                // place. An exception thrown inside this catch is not caught and reaches the
                // caller.
                File.Delete(basefile);
            }
            catch
            {
                if (File.Exists(basefile))
                {
                    if (File.Exists(backuppath))
                    {
                        File.Delete(backuppath);
                    }
                }
                else
                {
                    /* ファイルがない/ファイル参照エラーによる機能停止を回避する為 */
                    File.Move(backuppath, basefile);
                }
                return false;
            }


            /* 新しくファイルを作成 */
            try
            {
                // If tempfile cannot be moved in, the backup is restored to basefile and tempfile
                // stays where it was. The backup delete after a successful move runs outside any
                // try, so an exception there reaches the caller after basefile already holds the
                // new content.
                File.Move(tempfile, basefile);
            }
            catch
            {
                File.Move(backuppath, basefile);
                return false;
            }

            /* 失敗しなかったらバックアップを削除 */
            File.Delete(backuppath);
            return true;
        }
        #endregion


        #region General

        /// <summary>
        /// 小数点第IDigitで切り捨てた値を算出する
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="iDigits"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static double ToRoundDown(double dValue, int iDigits)
        {
            // Truncates toward zero at iDigits decimals by scaling, cutting and scaling back.
            // 1.237 with 2 digits gives 123.7, floored to 123, so 1.23. -1.237 gives -123.7,
            // ceilinged to -123, so -1.23. A negative iDigits cuts to the left of the point:
            // 1234.5 with -1 gives 1230.
            double dCoef = Math.Pow(10, iDigits);

            return dValue > 0 ? Math.Floor(dValue * dCoef) / dCoef : Math.Ceiling(dValue * dCoef) / dCoef;
        }

        /// <summary>
        /// 現像処理前に行うチェック処理
        /// </summary>
        /// <param name="eProcessVersion"></param>
        /// <param name="ulIsoSpeed"></param>
        public static bool checkIsoSpeed(EProcessVersion eProcessVersion, uint ulIsoSpeed)
        {
            // Only versions at or below 0x0001000300020000 are checked, comparing the full 64-bit
            // value. For those, an ISO speed under 400 returns false: ISO 200 fails and ISO 400
            // passes. Any later version returns true for every ISO speed.
            bool bRet = true;

            // processing version 1.3.2以下はISO speedが400未満の場合はエラー
            if ((ulong)eProcessVersion <= 0x0001000300020000UL)
            {
                if (400 > ulIsoSpeed)
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        #endregion

        /// <summary>
        /// StringをFloatへ安全に変換を行う (ロケールに依存せず小数点'.'又は','は置換する）
        /// </summary>
        /// <param name="str">[IN]文字列</param>
        /// <param name="fOut">[OUT]Float値</param>
        /// <returns>true: 変換成功 / false: 変換失敗</returns>
        public static bool floatParse(string str, ref float fOut)
        {
            // Rewrites the separator the current culture does not use into the one it does, then
            // parses with CurrentCulture. In a comma culture, '1.5' becomes '1,5' and parses to
            // 1.5; in a dot culture, '1,5' becomes '1.5'.
            bool bRet = false;

            try
            {
                // ロケールの判定
                if ((m_strPointCurrent == null) || (m_strPointCurrent == string.Empty) ||
                    (m_strPointNotCurrent == null) || (m_strPointNotCurrent == string.Empty))
                {
                    // Formatting 1.5 with the current culture reveals its decimal separator. The
                    // result is kept in the shared fields, so this test runs only on the first
                    // call to either parser.
                    float fTest = 1.5F;
                    if (fTest.ToString().IndexOf(",") >= 0) // ロケールが"," / 非ロケールが"."
                    {
                        m_strPointCurrent = ",";
                        m_strPointNotCurrent = ".";
                    }
                    else // ロケールが"." / 非ロケールが","
                    {
                        m_strPointCurrent = ".";
                        m_strPointNotCurrent = ",";
                    }
                }

                // 置換
                if (str.IndexOf(m_strPointNotCurrent) >= 0)
                {
                    // Every occurrence is replaced, so a value with group separators, such as
                    // '1,234.5' in a dot culture, becomes '1.234.5' and does not parse.
                    str = str.Replace(m_strPointNotCurrent, m_strPointCurrent);
                }

                // 変換
                bRet = float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out fOut);
            }
            catch
            {
                // A null str throws at IndexOf and ends here with 0 and false. A plain parse
                // failure also leaves fOut at 0, because TryParse sets it that way.
                fOut = 0;
            }

            return bRet;
        }

        /// <summary>
        /// StringをDoubleへ安全に変換を行う (ロケールに依存せず小数点'.'又は','は置換する）
        /// </summary>
        /// <param name="str">[IN]文字列</param>
        /// <param name="dOut">[OUT]double値</param>
        /// <returns>true: 変換成功 / false: 変換失敗</returns>
        public static bool doubleParse(string str, out double dOut)
        {
            // Same separator rewrite as floatParse, sharing its cached separators. The out
            // parameter is assigned on every path, and is 0 when parsing fails or str is null.
            bool bRet = false;

            try
            {
                // ロケールの判定
                if ((m_strPointCurrent == null) || (m_strPointCurrent == string.Empty) ||
                    (m_strPointNotCurrent == null) || (m_strPointNotCurrent == string.Empty))
                {
                    float fTest = 1.5F;
                    if (fTest.ToString().IndexOf(",") >= 0) // ロケールが"," / 非ロケールが"."
                    {
                        m_strPointCurrent = ",";
                        m_strPointNotCurrent = ".";
                    }
                    else // ロケールが"." / 非ロケールが","
                    {
                        m_strPointCurrent = ".";
                        m_strPointNotCurrent = ",";
                    }
                }

                // 置換
                if (str.IndexOf(m_strPointNotCurrent) >= 0)
                {
                    str = str.Replace(m_strPointNotCurrent, m_strPointCurrent);
                }

                // 変換
                bRet = double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out dOut);
            }
            catch
            {
                dOut = 0;
            }

            return bRet;
        }

        public static bool IsSuportAberrationSwitch(ushort colorAberrationSwitch, EColorAberrationSwitch eColorAberrationSwitch)
        {
            // Subtraction binds tighter than the shift, so an enum value n tests bit n-1 of the
            // mask. With n = 3, the test is colorAberrationSwitch & 0x4.
            return (colorAberrationSwitch & (1 << (ushort)eColorAberrationSwitch - 1)) > 0;
        }

        public static EColorAberrationSwitch getCanSaveAberrationSwitch(ushort colorAberrationSwitch)
        {
            // Checks in a fixed priority (BOTH, then PROFILE, then MANUAL) and returns the first
            // whose bit is set. With none of those bits set, the result is OFF.
            if(IsSuportAberrationSwitch(colorAberrationSwitch, EColorAberrationSwitch.E_ABERRATION_BOTH))
            {
                return EColorAberrationSwitch.E_ABERRATION_BOTH;
            }

            if (IsSuportAberrationSwitch(colorAberrationSwitch, EColorAberrationSwitch.E_ABERRATION_PROFILE))
            {
                return EColorAberrationSwitch.E_ABERRATION_PROFILE;
            }

            if (IsSuportAberrationSwitch(colorAberrationSwitch, EColorAberrationSwitch.E_ABERRATION_MANUAL))
            {
                return EColorAberrationSwitch.E_ABERRATION_MANUAL;
            }

            return EColorAberrationSwitch.E_ABERRATION_OFF;
        }

        /// <summary>
        /// アスペクト比設定値変換処理
        /// </summary>
        /// <param name="adjustParamAspectRatio">アスペクト比設定値</param>
        /// <param name="dcCropFlag">Dc_Crop設定値</param>
        /// <returns></returns>
        public static E_ASPECT_RATIO_SETTING changeAspectRatioJpegToAdjustParam(E_JPEG_ASPECT_RATIO_SETTING adjustParamAspectRatio, bool dcCropFlag)
        {
            // Both maps are built on each call. The first gives plain settings and the second
            // their DC counterparts, so 16:9 becomes E_ASPECT_RATIO_16_9 or E_ASPECT_RATIO_DC_16_9
            // depending on dcCropFlag.
            Dictionary<E_JPEG_ASPECT_RATIO_SETTING, E_ASPECT_RATIO_SETTING> changeAspectRatioJpegToAdjustParamDictionary = new Dictionary<E_JPEG_ASPECT_RATIO_SETTING, E_ASPECT_RATIO_SETTING>()
            {
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_UNKNOWN,    E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_UNKNOWN},

                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_21_9,       E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_21_9},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_16_9,       E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_16_9},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_3_2,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_3_2},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_4_3,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_4_3},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_1_1,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_1_1},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_7_6,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_7_6},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_SQRT2_1,    E_ASPECT_RATIO_SETTING.E_ASPECT_SQRT2_1},
            };

            Dictionary<E_JPEG_ASPECT_RATIO_SETTING, E_ASPECT_RATIO_SETTING> changeAspectRatioJpegToAdjustParamDictionaryWithDCCrop = new Dictionary<E_JPEG_ASPECT_RATIO_SETTING, E_ASPECT_RATIO_SETTING>()
            {
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_UNKNOWN,    E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_UNKNOWN},

                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_21_9,       E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_21_9},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_16_9,       E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_16_9},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_3_2,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_4_3,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_4_3},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_1_1,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_1_1},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_7_6,        E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_7_6},
                {E_JPEG_ASPECT_RATIO_SETTING.E_JPEG_ASPECT_RATIO_SQRT2_1,    E_ASPECT_RATIO_SETTING.E_ASPECT_DC_SQRT2_1},
            };

            E_ASPECT_RATIO_SETTING adjustParamAspcetRatio = E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_UNKNOWN;
            
            E_ASPECT_RATIO_SETTING convertAspect;
            
            // TryGetValue sets convertAspect to its default on a miss, so the result is assigned
            // only on success. A JPEG value absent from the chosen map returns
            // E_ASPECT_RATIO_UNKNOWN.
            if ((dcCropFlag == true ? changeAspectRatioJpegToAdjustParamDictionaryWithDCCrop : changeAspectRatioJpegToAdjustParamDictionary).TryGetValue(adjustParamAspectRatio, out convertAspect) == true)
            {
                adjustParamAspcetRatio = convertAspect;
            }
            
            return adjustParamAspcetRatio;
        }

        /// <summary>
        /// DCCropFlagがONの時にtrueを返す
        /// </summary>
        /// <param name="adjustParamAspectRatio">アスペクト比設定値</param>
        /// <returns></returns>
        public static bool isAspectRatioDCCropON(E_ASPECT_RATIO_SETTING adjustParamAspectRatio)
        {
            // Membership test against the seven DC settings. Unknown and plain settings return
            // false.
            List<E_ASPECT_RATIO_SETTING> aspectDCCropList = new List<E_ASPECT_RATIO_SETTING> {
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_21_9,
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_16_9,
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_3_2,
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_4_3,
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_1_1,
                E_ASPECT_RATIO_SETTING.E_ASPECT_RATIO_DC_7_6,
                E_ASPECT_RATIO_SETTING.E_ASPECT_DC_SQRT2_1,
            };

            foreach (E_ASPECT_RATIO_SETTING asaectDCCrop in aspectDCCropList)
            {
                if (asaectDCCrop == adjustParamAspectRatio)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// 保存設定に適した色収差ON/OFFスイッチへ変更する
        /// </summary>
        /// <param name="eAberrationSwitch">変更前の色収差設定</param>
        /// <returns></returns>
        public static EColorAberrationSwitch getColorAberrationSwitchStatus(EColorAberrationSwitch eAberrationSwitch)
        {
            // OFF becomes PROFILE and MANUAL becomes BOTH, so either input comes back with profile
            // correction included. BOTH, PROFILE and any other value return unchanged.
            switch (eAberrationSwitch)
            {
                case EColorAberrationSwitch.E_ABERRATION_OFF:
                    eAberrationSwitch = EColorAberrationSwitch.E_ABERRATION_PROFILE;
                    break;
                //手動指定は無いが保険で対応しておく
                case EColorAberrationSwitch.E_ABERRATION_MANUAL:
                    eAberrationSwitch = EColorAberrationSwitch.E_ABERRATION_BOTH;
                    break;
                default:
                    break;
            };
            return eAberrationSwitch;
        }


        //debug functions
        public static int debugDumpIntPtrToFile(string outputPath, string outputFileName, int uiImageSize, IntPtr cpInputImage)
        {
            // Writes uiImageSize bytes, starting at cpInputImage, to the combined path in chunks
            // of three times DORTANEX_BUFFER_SIZE. Returns 0 on success, -1 when a
            // DortanexPhotoProException is caught and -17 for any other exception, logging the
            // message in both failure cases.
            string fullPathName = Path.Combine(outputPath, outputFileName);
            int uiCopySizePerLoop = Const.DORTANEX_BUFFER_SIZE * 3; /* 3: XYZ */
            int intRetCode = 0;

            byte[] objectBuffer = null;


            try
            {
                // A collection runs before the large copy as well as after it, in finally.
                DortanexPhotoProUtility.garbageCollect();

                // OpenOrCreate with write access opens an existing file as it is and writes from
                // its start.
                using (System.IO.FileStream fs = new FileStream(fullPathName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // The one-chunk buffer is reused for every copy. On the tail pass, only the
                    // first copyReturnSize bytes are written.
                    objectBuffer = new byte[Const.DORTANEX_BUFFER_SIZE * 3]; /* 3: XYZ */
                    int copyReturnSize = uiImageSize;
                    int loopCounter = 0;

                    // While more than a chunk remains, each pass copies one full chunk. As soon as
                    // a chunk or less remains, the same pass copies the tail. With 2.5 chunks of
                    // data, the first pass writes chunk 0, and the second writes chunk 1 plus the
                    // half-chunk tail, ending the loop. A size of 0 or less writes nothing.
                    while (copyReturnSize > 0)
                    {
                        if (copyReturnSize > uiCopySizePerLoop)
                        {
                            // Full chunks are read at loopCounter times the chunk size, which
                            // equals the bytes already written, because only full chunks precede
                            // the tail.
                            Marshal.Copy(cpInputImage + (loopCounter * uiCopySizePerLoop), objectBuffer, 0, uiCopySizePerLoop);
                            fs.Write(objectBuffer, 0, uiCopySizePerLoop);
                            copyReturnSize -= uiCopySizePerLoop;
                        }

                        if (copyReturnSize <= uiCopySizePerLoop)
                        {
                            // The tail offset is derived from the bytes still left, so it starts
                            // exactly where the full chunks ended.
                            Marshal.Copy(cpInputImage + (uiImageSize - copyReturnSize), objectBuffer, 0, copyReturnSize);
                            fs.Write(objectBuffer, 0, copyReturnSize);
                            copyReturnSize -= copyReturnSize;
                        }
                        loopCounter++;
                    }
                }
            }
            catch (DortanexPhotoProException ex)
            {
                Log("Exception occurred msg:" + ex.Message);
                intRetCode = -1;
            }
            catch (Exception ex)
            {
                Log("Exception occurred msg:" + ex.Message);
                intRetCode = -17;
            }
            finally
            {
                // Drops the managed buffer and forces a collection. cpInputImage is only a local
                // copy of the pointer, and nothing here frees the memory it points to.
                objectBuffer = null;
                cpInputImage = IntPtr.Zero;
                DortanexPhotoProUtility.garbageCollect();
            }

            return intRetCode;
        }

        public static long GetDriveFreeSizeGB()
        {
            // Uses the drive of the current working directory, so the answer follows any change of
            // directory. AvailableFreeSpace counts only the space the current user can use.
            DriveInfo info = new DriveInfo(Environment.CurrentDirectory);

            // Integer division truncates: 1.9 GiB free reports 1, and anything under 1 GiB reports
            // 0.
            return info.AvailableFreeSpace / 1024 / 1024 / 1024;
        }

        public static bool IsDriveReady()
        {
            DriveInfo info = new DriveInfo(Environment.CurrentDirectory);

            // False when the drive has no media or cannot be read.
            return info.IsReady;
        }

        public static EProcessVersion GetMaskedProcessVarsion(ulong ulVersion, ulong ulMask = 0xFFFF000000000000UL)
        {
            // The default mask keeps the top 16 bits and clears the rest, so 0x0001000300020000
            // becomes 0x0001000000000000.
            return (EProcessVersion)(ulVersion & ulMask);
        }

        public static EProcessVersion GetMaskedProcessVarsion(EProcessVersion eVersion, ulong ulMask = 0xFFFF000000000000UL)
        {
            // Same masking for a value already typed as EProcessVersion.
            return (EProcessVersion)((ulong)eVersion & ulMask);
        }

    }
}
