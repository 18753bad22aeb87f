/*
 * Defines holders for an SPPA section. SPPASection keeps a section id, a version, a type, an entry
 * count, a list of Ifd entries and two string values. SPPASectionEntry keeps a tag count, an
 * offset, a data-area position and a list of IfdEntry fields. Neither type reads or writes a file;
 * their values are set through the properties.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// SPPASection Class
    /// </summary>
    public class SPPASection
    {

        /// <summary>
        /// Type starts at 1 for every new section until a caller sets it.
        /// </summary>
        private uint m_SPPAType = 1;

        private String m_sectionId;
        private uint m_sectionVersion;
        /// <summary>
        /// EntriesNumber is set on its own and is not derived from ListIFD.Count.
        /// </summary>
        private uint m_entriesNumber;
        /// <summary>
        /// Created with the object and exposed through ListIFD without a setter, so callers fill
        /// this one list instead of replacing it.
        /// </summary>
        private List<Ifd> m_listIfd = new List<Ifd>();

        private string m_PrimaryAPD_COLOR;
        private string m_PrimaryAPD_MONO;
        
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

        public uint SectionVersion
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

        public uint Type
        {
            get
            {
                return this.m_SPPAType;
            }
            set
            {
                this.m_SPPAType = value;
            }
        }

        public uint EntriesNumber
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
        public List<Ifd> ListIFD
        {
            get
            {
                return this.m_listIfd;
            }
        }

        public string PrimaryAPD_COLOR
        {
            get
            {
                return this.m_PrimaryAPD_COLOR;
            }
            set
            {
                this.m_PrimaryAPD_COLOR = value;
            }
        }

        public string PrimaryAPD_MONO
        {
            get
            {
                return this.m_PrimaryAPD_MONO;
            }
            set
            {
                this.m_PrimaryAPD_MONO = value;
            }
        }
    };

    public class SPPASectionEntry
    {
        private uint m_Count;
        private uint m_offset;
        private uint m_DataAreaPos;
        /// <summary>
        /// Same pattern: the Field list exists from construction and can only be filled, not
        /// replaced.
        /// </summary>
        private List<IfdEntry> m_listField = new List<IfdEntry>();

        /// <summary>
        /// Get or set the number of tags
        /// </summary>
        public uint Count
        {
            get
            {
                return this.m_Count;
            }

            set
            {
                this.m_Count = value;
            }
        }

        /// <summary>
        /// Get or set offset
        /// </summary>
        public uint Offset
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

        /// <summary>
        /// Get the list of Ifd entries
        /// </summary>
        public List<IfdEntry> Field
        {
            get
            {
                return this.m_listField;
            }           
        }
        public uint DataAreaPos
        {
            get
            {
                return this.m_DataAreaPos;
            }
            set
            {
                this.m_DataAreaPos = value;
            }
        }
    }
}
