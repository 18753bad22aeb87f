/*
 * Two mutable data holders with no logic of their own. SPPASection groups a section's id, version,
 * type, entry count, a list of Ifd blocks and two strings. SPPASectionEntry groups a count, an
 * offset, a data-area position and a list of IfdEntry fields. Every value comes from callers;
 * neither class reads, checks or derives anything.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Metadata.IptcModel;


namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class SPPASection
    {
        private string m_sectionId;
        private UInt32 m_sectionVersion;
        /// <summary>
        /// A new section reports Type 1 until a caller assigns another value.
        /// </summary>
        private uint m_SPPAType=1;
        /// <summary>
        /// Only stored: setting it does not change m_listIfd, and adding to that list does not
        /// update it.
        /// </summary>
        private UInt32 m_entriesNumber;
        /// <summary>
        /// Created with the object and never replaced, so ListIFD is never null; callers fill it by
        /// adding to the returned reference.
        /// </summary>
        private List<Ifd> m_listIfd = new List<Ifd>();
        private string m_PrimaryAPD_COLOR;
        private string m_PrimaryAPD_MONO;

        /// <summary>
        /// 섹션 아이디
        /// </summary>
        public string SectionId
        {
            get { return m_sectionId; }
            set { m_sectionId = value; }
        }

        /// <summary>
        /// 섹션 버전
        /// </summary>
        public UInt32 SectionVersion
        {
            get { return m_sectionVersion; }
            set { m_sectionVersion = value; }
        }


        public UInt32 Type
        {
            get { return m_SPPAType; }
            set { m_SPPAType = value; }

        }

        public UInt32 EntriesNumber
        {
            get { return m_entriesNumber; }
            set { m_entriesNumber = value; }
        }


        /// <summary>
        /// 데이터 정보
        /// </summary>
        public List<Ifd> ListIFD
        {
            get { return m_listIfd;}
        }

        public string PrimaryAPD_COLOR
        {
            get { return m_PrimaryAPD_COLOR; }
            set { m_PrimaryAPD_COLOR = value; }
        }


        public string PrimaryAPD_MONO
        {
            get { return m_PrimaryAPD_MONO; }
            set { m_PrimaryAPD_MONO = value; }
        }


    }


    public class SPPASectionEntry
    {
        private UInt32 m_Count;
        /// <summary>
        /// Stored as given; no member derives it from DataAreaPos or the reverse.
        /// </summary>
        private UInt32 m_offset;
        /// <summary>
        /// Always present and never swapped out, so Field is never null and edits to it persist
        /// here.
        /// </summary>
        private List<IfdEntry> m_listField = new List<IfdEntry>();

        private UInt32 m_DataAreaPos; // 데이터 실제 위치


        /// <summary>
        /// 데이터 개수
        /// </summary>
        public UInt32 Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        /// <summary>
        /// 데이터 옵셋
        /// </summary>
        public UInt32 Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }


        /// <summary>
        /// 데이터 필드 엔트리 정보
        /// </summary>
        public List<IfdEntry> Field
        {
            get { return m_listField; }
        }

        public UInt32 DataAreaPos
        {
            get { return m_DataAreaPos; }
            set { m_DataAreaPos = value; }
        }


    }
}
