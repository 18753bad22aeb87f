// Stand-in for the host platform: the Mac OS Foundation API (NSObject, NSBundle, NSLocale, NSFileManager,
// NSFileAttributes, NSData), called members only, answered through .NET (README: "Stand-ins").
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Foundation
{
    public class NSObject
    {
        public virtual IntPtr Handle { get { return IntPtr.Zero; } }
    }

    public class NSString : NSObject
    {
        // one native UTF-16 copy per distinct text, kept for the life of the process (CFString.FromHandle reads it)
        private static readonly ConcurrentDictionary<string, IntPtr> s_handles = new ConcurrentDictionary<string, IntPtr>();
        private readonly string m_value;
        public NSString(string value) { m_value = value; }
        public override IntPtr Handle { get { return s_handles.GetOrAdd(m_value, Marshal.StringToHGlobalUni); } }
        public override string ToString() { return m_value; }
    }

    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();

        // the host gives every user ~/Library/Preferences, where the application keeps its settings file
        static NSBundle()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Preferences");
        }

        // the program's folder stands for the application bundle
        public string BundlePath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

        // Info.plist keys: CFBundleShortVersionString is the program's version; other keys are absent
        public NSObject ObjectForInfoDictionary(string key)
        {
            if (key != "CFBundleShortVersionString") return null;
            Assembly asm = Assembly.GetEntryAssembly() ?? typeof(NSBundle).Assembly;
            return new NSString(asm.GetName().Version.ToString(3));
        }
    }

    public static class NSLocale
    {
        public static string[] PreferredLanguages { get { return new[] { CultureInfo.CurrentUICulture.Name }; } }
    }

    public class NSFileAttributes : NSObject
    {
        public ulong? Size { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? ModificationDate { get; set; }
    }

    public class NSFileManager : NSObject
    {
        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        // null where the path does not exist, as on the host
        public NSFileAttributes GetAttributes(string path)
        {
            FileSystemInfo info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            if (!info.Exists) return null;
            return new NSFileAttributes
            {
                Size = info is FileInfo f ? (ulong)f.Length : 0UL,
                CreationDate = info.CreationTime,
                ModificationDate = info.LastWriteTime,
            };
        }
    }

    public class NSData : NSObject
    {
        public byte[] Bytes { get; private set; }
        public static NSData FromArray(byte[] buffer) { return new NSData { Bytes = (byte[])buffer.Clone() }; }
    }
}
