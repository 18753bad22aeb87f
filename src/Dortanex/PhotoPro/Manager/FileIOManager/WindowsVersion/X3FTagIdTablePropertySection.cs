// 016's copies of X3FTagIdTable, PropertySection and PropertySectionEntry, moved here out of
// FileIOManager.Enums.cs. They stay out of the build: 009's copies (X3FTagIdTable.cs, FileIOPropertySection.cs) build.
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Looks up X3F tag IDs by name and tag names by ID in one table of 43 id/name rows. Both
    /// lookups scan the rows in order and return the first match, so a call costs up to 43
    /// comparisons. The table is an instance field, so each X3FTagIdTable holds its own copy.
    /// </summary>
    internal class X3FTagIdTable
    {
        //                                  ←※X3FTagIDテーブルで定義されている順
        private object[,] idNameArray = new Object[,]{
			{0x00100009,"AEMODE"},
            {0x00100005,"AFMODE"},
            {0x0010829D,"APERTURE"},
            {0x00100049,"AP_DESC"},
            {0x00100019,"BRACKET"},
            {0x0010004C,"BURST"},
            {0x0010010F,"CAMMANUF"},
            {0x00100110,"CAMMODEL"},
            {0x00100052,"CAMNAME"},
            {0x00100002,"CAMSERIAL"},
            {0x00100059,"CM_DESC"},
            {0x0010000B,"COLORSPACE"},
            {0x0010005A,"CONT_DESC"},
            {0x00100038,"DARKTEMP"},
            {0x00100003,"DRIVE"},
            {0x00109204,"EXPCOMP"},
            {0x0010004D,"EXPNET"},
            {0x0010004B,"EXPTIME"},
            {0x00100017,"FIRMVERS"},
            {0x00109209,"FLASH"},
            {0x00100046,"FLASHPOWER"},
            {0x0010920A,"FLENGTH"},
            {0x0010A405,"FLEQ35MM"},
            {0x00100006,"FOCUS"},
            {0x00100039,"FPGAVERS"},
            {0x00100053,"IMAGEBOARDID"},
            {0x00100055,"IMAGERTEMP"},
            {0x00108827,"ISO"},
            {0x00100048,"LENSARANGE"},
            {0x0010000A,"LENSFRANGE"},
            {0x00100027,"LENSMODEL"},
            {0x00100008,"PMODE"},
            {0x00100004,"RESOLUTION"},
            {0x00100112,"ROTATION"},
            {0x0010005C,"SATU_DESC"},
            {0x00100054,"SENSORID"},
            {0x0010005B,"SHARP_DESC"},
            {0x0010829A,"SHUTTER"},
            {0x0010004A,"SH_DESC"},
            {0x00100029,"TELECONV"},
            {0x00109003,"TIME"},
            {0x00100058,"WB_DESC"},
            {0x00100056,"FLASHEXPCOMP"},
		};


        /// <summary>
        /// タグ名からタグIDを取得する
        /// </summary>
        public EmReturn getTagId(string tagName, ref uint tagId)
        {
            // Length of a two-dimensional array counts every element, so 86 / 2 = 43 rows.
            int records = idNameArray.Length / 2;
            for (int x = 0; x < records; x++)
            {
                // string == compares ordinally and case-sensitively: "ISO" is found, "iso" is not.
                string name = Convert.ToString(idNameArray[x, 1]);
                if (name == tagName)
                {
                    // The id literals all fit in int, so the table boxes them as int.
                    // Convert.ToUInt32 converts the boxed int, where an unboxing (uint) cast would
                    // throw InvalidCastException.
                    tagId = Convert.ToUInt32(idNameArray[x, 0]);
                    return EmReturn.OK;
                }
            }

            // On a miss tagId keeps whatever the caller passed in, so only an OK result means
            // tagId was set.
            return EmReturn.NOT_EXIST;
        }
        /// <summary>
        /// タグIDからタグ名を取得する
        /// </summary>
        public EmReturn tagTagName(uint tagId, ref string tagName)
        {
            int records = idNameArray.Length / 2;
            for (int x = 0; x < records; x++)
            {
                // Each row's id is converted the same way as in getTagId and then compared
                // numerically, e.g. 0x00108827 yields "ISO".
                uint id = Convert.ToUInt32(idNameArray[x, 0]);
                if (id == tagId)
                {
                    tagName = Convert.ToString(idNameArray[x, 1]);
                    return EmReturn.OK;
                }
            }

            // As in getTagId, tagName is left unchanged when no row matches.
            return EmReturn.NOT_EXIST;
        }
    }

    /// <summary>
    /// Holds one property section as read: its header values, its total byte length and its
    /// entries. entriesNumber and entry.Count are separate values, and nothing in the class keeps
    /// them equal. [Serializable] lets runtime serialization copy every field, including the
    /// private entry list.
    /// </summary>
    [Serializable]
    public class PropertySection
	{
        private uint m_propOffset;		                                                // プロパティーオフセット保持
        private string m_sectionIdentifier;                                             // セクション識別文字保持
        private uint m_sectionVersion;                                                  // セクションバージョン保持
        private uint m_entriesNumber;                                                   // エントリー数保持
        private uint m_characterFormat;                                                 // 文字列フォーマット保持
        private uint m_encryptionKey;                                                   // 暗号キー保持

        /// <summary>
        /// Stored as given; nothing in the class computes it from the entries.
        /// </summary>
        private uint m_totalLength;                                                     // 全ﾊﾞｲﾄ数保持

        public uint propOffset{
            get{
                return m_propOffset;
            }
            set{
                m_propOffset = value;
            }
        }
        public string sectionIdentifier{
            get{
                return m_sectionIdentifier;
            }
            set{
                m_sectionIdentifier = value;
            }
        }

        public uint sectionVersion{
            get{
                return m_sectionVersion;
            }
            set{
                m_sectionVersion = value;
            }
        }

        public uint entriesNumber{
            get{
                return m_entriesNumber;
            }
            set{
                m_entriesNumber = value;
            }
        }

        public uint characterFormat{
            get{
                return m_characterFormat;
            }
            set{
                m_characterFormat = value;
            }
        }

        public uint encryptionKey{
            get{
                return m_encryptionKey;
            }
            set{
                m_encryptionKey = value;
            }
        }

        /// <summary>
        /// Created with the section, so entry is never null on a constructed instance. It has no
        /// setter, so callers fill the list in place.
        /// </summary>
        private List<PropertySectionEntry> m_entry = new List<PropertySectionEntry>();
        
        public uint totalLength{
            get{
                return m_totalLength;
            }
            set{
                m_totalLength = value;
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made through it change the section.
        /// </summary>
        public List<PropertySectionEntry> entry{
            get{
                return m_entry;
            }
        }
    }

    /// <summary>
    /// Pairs the name and value offsets of one entry with its name and value strings. The strings
    /// stay null until set, and nothing checks the offsets against them.
    /// </summary>
    [Serializable]
    public class PropertySectionEntry
    {
        private uint m_offsetName;	                                                                        // 名前オフセット保持
        private uint m_offsetValue;		                                                                    // 値オフセット保持

        private string m_propName;  			                                                            // プロパティ名保持
        private string m_propValue;                                                                         // プロパティ値保持

        public uint offsetName
        {
            get
            {
                return m_offsetName;
            }
            set
            {
                m_offsetName = value;
            }
        }

        public uint offsetValue
        {
            get
            {
                return m_offsetValue;
            }
            set
            {
                m_offsetValue = value;
            }
        }
        public string propName
        {
            get
            {
                return m_propName;
            }
            set
            {
                m_propName = value;
            }
        }

        public string propValue
        {
            get
            {
                return m_propValue;
            }
            set
            {
                m_propValue = value;
            }
        }
    }
}
