/*
 * Models a directory section as an identifier, a version, a declared entry count and a list of
 * typed entries, each holding an offset and a length. The query methods walk that list in order
 * and count only entries whose Type is "IMA2" or "IMAG". From that walk they answer whether the
 * Nth such entry exists, how many there are, or where the first one sits. EntriesNumber is kept
 * separately from the list, and nothing here derives one from the other.
 */
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ディレクトリセクション
    /// </summary>
    [Serializable]
    public class DirectorySection
    {
        /// <summary>
        /// エントリ情報
        /// </summary>
        List<DirectorySectionEntry> m_entry = new List<DirectorySectionEntry>();
        /// <summary>
        /// ディレクトリセクション識別文字列
        /// </summary>
        private string m_sectionId;
        /// <summary>
        /// ディレクトリセクションバージョン情報
        /// </summary>
        private uint m_sectionVersion = 0;
        /// <summary>
        /// セクションエントリ数
        /// </summary>
        private uint m_entriesNumber = 0;

        /// <summary>
        /// ディレクトリセクション識別文字列
        /// </summary>
        public string SectionId {
            get {
                return m_sectionId;
            }
            set {
                m_sectionId = value;
            }
        }
        /// <summary>
        /// ディレクトリセクションバージョン情報
        /// </summary>
        public uint SectionVersion {
            get {
                return m_sectionVersion;
            }
            set {
                m_sectionVersion = value;
            }
        }
        /// <summary>
        /// セクションエントリ数
        /// </summary>
        public uint EntriesNumber {
            get {
                return m_entriesNumber;
            }
            set {
                m_entriesNumber = value;
            }
        }

        /// <summary>
        /// エントリ情報リスト(Read・Only)
        /// </summary>
        public List<DirectorySectionEntry> entry {
            // Returns the list itself rather than a copy, so callers add entries through it; only
            // the reference cannot be replaced.
            get {
                return m_entry;
            }
        }

        /// <summary>
        /// IMA3を検索
        /// </summary>
        /// <returns></returns>
        public bool findImage3()
        {
            // True when at least three image entries (IMA2 or IMAG) exist. imageCnt counts the
            // image entries already passed, so it reads 2 exactly when the third is reached. Other
            // types in between are ignored, e.g. IMA2, XXXX, IMAG, IMA2 returns true.
            int imageCnt = 0;
            foreach (DirectorySectionEntry entry in m_entry) {
                if (entry.Type == "IMA2" || entry.Type == "IMAG") {
                    if (imageCnt == 2) {
                        return true;
                    }
                    imageCnt ++;
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// IMA4を検索
        /// </summary>
        /// <returns></returns>
        public bool findImage4()
        {
            // Same walk as findImage3 but stops at the fourth image entry and answers by its
            // Length, so a fourth entry recorded with length 0 counts as absent; fewer than four
            // image entries also give false.
            int imageCnt = 0;
            foreach(DirectorySectionEntry entry in m_entry) {
                if (entry.Type == "IMA2" || entry.Type == "IMAG") {
                    if (imageCnt == 3) {
                        if (entry.Length != 0) {
                            return true;
                        } else {
                            return false;
                        }
                    }
                    imageCnt++;
                    continue;
                }
            }
            return false;
        }
                
        /// <summary>
        /// X3I:IMA3を検索
        /// </summary>
        /// <returns></returns>
        public bool findImage3X3i()
        {
            // Returns true as soon as any image entry is seen, i.e. when at least one IMA2 or IMAG
            // entry is present; the counter never gets past 0 before returning.
            int imageCnt = 0;
            foreach (DirectorySectionEntry entry in m_entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (imageCnt == 0)
                    {
                        return true;
                    }
                    imageCnt++;
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// X3I:IMA4を検索
        /// </summary>
        /// <returns></returns>
        public bool findImage4X3i()
        {
            // True when at least two image entries exist; the second is reached with imageCnt
            // equal to 1.
            int imageCnt = 0;
            foreach (DirectorySectionEntry entry in m_entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (imageCnt == 1)
                    {
                        return true;
                    }
                    imageCnt++;
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// 個数の取得
        /// </summary>
        /// <returns></returns>
        public int countIma2()
        {
            // Counts every entry whose Type is IMA2 or IMAG, not only IMA2; an empty list gives 0.
            int imageCnt = 0; 
            foreach( DirectorySectionEntry entry in m_entry) {
                if (entry.Type == "IMA2" || entry.Type == "IMAG") {
                    imageCnt++;
                    continue;
                }
            }
            return imageCnt;
        }

        /// <summary>
        /// IMA2以外はNG
        /// </summary>
        /// <returns></returns>
        public int findFirstIMA2()
        {
            // Returns the 1-based position of the first IMA2 entry, counting entries of every
            // type, or -1 if an IMAG entry comes before any IMA2. Example: XXXX, YYYY, IMA2 gives
            // 3. With neither type present the loop runs out and the list length is returned, the
            // same value as an IMA2 in last place.
            int imageCnt = 0;
            foreach (DirectorySectionEntry entry in m_entry)
            {
                // Counted before the type test so the returned position includes the matching
                // entry itself.
                imageCnt++;
                if (entry.Type == "IMAG")
                {
                    return -1;
                }
                else if (entry.Type == "IMA2")
                {
                    break;
                }
            }
            return imageCnt;
        }
    }
    /// <summary>
    /// ディレクトリセクションエントリ
    /// </summary>
    [Serializable]
    public class DirectorySectionEntry
    {
        /// <summary>
        /// 1エントリのオフセット
        /// </summary>
        uint m_offset = 0;
        /// <summary>
        /// 1エントリのサイズ
        /// </summary>
        uint m_length = 0;
        /// <summary>
        /// エントリ識別データ
        /// </summary>
        string m_type;

        /// <summary>
        /// 1エントリのオフセット
        /// </summary>
        public uint Offset {
            get {
                return m_offset;
            }
            set {
                m_offset = value;
            }
        }
        /// <summary>
        /// 1エントリのサイズ
        /// </summary>
        public uint Length {
            get {
                return m_length;
            }
            set {
                m_length = value;
            }
        }
        /// <summary>
        /// エントリ識別データ
        /// </summary>
        public string Type {
            get {
                return m_type;
            }
            set {
                m_type = value;
            }
        }
    }
}
