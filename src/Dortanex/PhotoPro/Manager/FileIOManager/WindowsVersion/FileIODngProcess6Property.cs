/*
 * Holds the in-memory form of a directory section: an identifier, a version, an entry count and a
 * list of entries, each with an offset, length and type string. The queries on DirectorySection
 * walk the entry list in stored order. They treat entries typed "IMA2" or "IMAG" alike as image
 * entries and answer by position among those entries. FileIOSPPASection declares readers that take
 * the file, an offset and an Ifd or list of Ifds.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Marked serializable, like DirectorySectionEntry whose instances fill its list, so a whole
    /// section with its entries can be serialized.
    /// </summary>
    [Serializable]
    public class DirectorySection
    {
        private string m_sectionId;
        public string SectionId
        {
            get
            {
                return this.m_sectionId;
            }
            set
            {
                this.m_sectionId = value;
            }
        }

        private UInt32 m_sectionVersion;
        public UInt32 SectionVersion
        {
            get
            {
                return this.m_sectionVersion;
            }
            set
            {
                this.m_sectionVersion = value;
            }
        }

        /// <summary>
        /// EntriesNumber is stored on its own. Nothing in this class keeps it in step with
        /// entry.Count.
        /// </summary>
        private UInt32 m_entriesNumber;
        public UInt32 EntriesNumber
        {
            get
            {
                return this.m_entriesNumber;
            }
            set
            {
                this.m_entriesNumber = value;
            }
        }

        /// <summary>
        /// The list is created here and exposed without a setter, so callers fill this same list
        /// through entry.Add rather than replacing it.
        /// </summary>
        private List<DirectorySectionEntry> m_entry = new List<DirectorySectionEntry>();
        public List<DirectorySectionEntry> entry
        {
            get
            {
                return this.m_entry;
            }
        }
        
        /// <summary>
        /// Returns true once a third image entry is reached (position 2 among IMA2/IMAG entries),
        /// meaning at least three exist. The length of that entry is not checked.
        /// </summary>
        public bool findImage3()
        {
            int iImage = 0;
            foreach (var item in m_entry)
            {
                if (item.Type == "IMA2" || item.Type == "IMAG")
                {
                    if (iImage == 2)
                    {
                        return true;
                    }
                    iImage++;
                }
            }
            return false;
        }

        /// <summary>
        /// This is stricter than findImage3: the fourth image entry must exist and have a nonzero
        /// Length. For example, image lengths 10, 20, 30, 0 give false, while 10, 20, 30, 40 give
        /// true.
        /// </summary>
        public bool findImage4()
        {
            int iImage = 0;
            foreach (var item in m_entry)
            {
                if (item.Type == "IMA2" || item.Type == "IMAG")
                {
                    if (iImage == 3)
                    {
                        if (item.Length != 0)
                        {
                            return true;
                        }
                        return false;
                    }
                    iImage++;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns on the first image entry met, so the result is true whenever at least one
        /// IMA2/IMAG entry exists.
        /// </summary>
        public bool findImage3X3i()
        {
            int iImage = 0;
            foreach (var item in m_entry)
            {
                if (item.Type == "IMA2" || item.Type == "IMAG")
                {
                    if (iImage == 0)
                    {
                        return true;
                    }
                    iImage++;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when at least two image entries exist, that is, when position 1 among them
        /// is reached.
        /// </summary>
        public bool findImage4X3i()
        {
            int iImage = 0;
            foreach (var item in m_entry)
            {
                if (item.Type == "IMA2" || item.Type == "IMAG")
                {
                    if (iImage == 1)
                    {
                        return true;
                    }
                    iImage++;
                }
            }
            return false;
        }
        
        /// <summary>
        /// IMA2/IMAGエントリの数を返す。
        /// </summary>
        /// <returns></returns>
        public int countIma2()
        {
            // Both type strings count, so a list mixing IMA2 and IMAG entries gives their combined
            // total.
            int iIma2 = 0;
            foreach (var item in m_entry)
            {
                if (item.Type == "IMA2" || item.Type == "IMAG")
                {
                    iIma2++;
                }
            }
            return iIma2;
        }

        /// <summary>
        /// 最初のIMA2の位置を探す
        /// </summary>
        /// <returns>最初に見つかったIMA2の配列位置。IMAGの場合はマイナス値。</returns>
        public int findFirstIMA2()
        {
            // Returns a 1-based position, not a zero-based index: entries THMB, IMA2 give 2. An
            // IMAG before any IMA2 gives -1. With neither type present, the result is the entry
            // count (0 for an empty list).
            int iRet = 0;

            foreach (var item in m_entry)
            {
                iRet++;

                if (item.Type == "IMAG")
                {
                    return -1;
                }
                if (item.Type == "IMA2")
                {
                    break;
                }
            }

            return iRet;
        }

    }

    /// <summary>
    /// Type is compared by DirectorySection's queries as an exact, case-sensitive string, so only
    /// "IMA2" and "IMAG" count as image entries.
    /// </summary>
    [Serializable]
    public class DirectorySectionEntry
    {
        private UInt32 m_offset;
        public UInt32 Offset
        {
            get
            {
                return this.m_offset;
            }
            set
            {
                this.m_offset = value;
            }
        }
        private UInt32 m_length;
        public UInt32 Length
        {
            get
            {
                return this.m_length;
            }
            set
            {
                this.m_length = value;
            }
        }
        private String m_type;
        public String Type
        {
            get
            {
                return this.m_type;
            }
            set
            {
                this.m_type = value;
            }
        }
    }


    /// <summary>
    /// SPPA Sectionクラス.プログラム同士でのみ利用する
    /// </summary>
    public class FileIOSPPASection
    {
        public EmReturn readSPPASection(FileIOReadWrite fileRead, UInt32 propOffset, Ifd ifd)
        {
            EmReturn emRet = EmReturn.OK;
            return emRet;
        }

        private EmReturn readSPPAHeader(FileIOReadWrite fileRead, UInt32 propOffset, Ifd ifd)
        {
            EmReturn emRet = EmReturn.OK;
            return emRet;
        }

        private EmReturn readSPPAList(FileIOReadWrite fileRead, UInt32 entriesNumber, List<Ifd> listIfd)
        {
            EmReturn emRet = EmReturn.OK;
            return emRet;
        }

        private EmReturn readSPPAValue(FileIOReadWrite fileRead, UInt32 propOffset, Ifd ifd)
        {
            EmReturn emRet = EmReturn.OK;
            return emRet;
        }

        private EmReturn readString(FileIOReadWrite fileRead, UInt32 offset, ref String strBuf)
        {
            EmReturn emRet = EmReturn.OK;
            return emRet;
        }
    }
}
