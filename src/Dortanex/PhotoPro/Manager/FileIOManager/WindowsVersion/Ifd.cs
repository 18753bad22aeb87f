/*
 * Holds the tag entries of one image file directory in memory, keyed by tag number, and gives
 * typed access to their values. Each getTagValue overload finds the entry, checks that its field
 * type fits the requested C# type and converts the stored objects. Each setTagValue overload
 * overwrites values in place, in a list that must already be large enough. addEntry replaces any
 * entry with the same tag and corrects the count and size of ASCII strings; copyEntry uses it with
 * IfdEntry's copy constructor to deep-copy another directory. RawImageInfo separately carries raw
 * image dimensions, format fields and an unmanaged pixel buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Serializable, like IfdEntry, so a whole directory with its entries can go through binary
    /// serialization.
    /// </summary>
    [Serializable]
    public class Ifd
    {
        /// <summary>
        /// Keyed by tag number, so enumeration runs in ascending tag order. There is at most one
        /// entry per tag, which addEntry ensures by removing the old entry first.
        /// </summary>
        private SortedList<uint, IfdEntry> sortList = new SortedList<uint, IfdEntry>();
        public Int32 Count { get { return sortList.Count; } }
        /// <summary>
        /// Returns the live collection, not a copy. Entries added through it skip addEntry's ASCII
        /// count and size adjustment.
        /// </summary>
        public SortedList<uint, IfdEntry> list { get { return sortList; } }

        public void clear()
        {
            sortList.Clear();
        }
        /// <summary>
        /// Looks up by the enum's numeric value through the uint overload.
        /// </summary>
        public IfdEntry findIfdEntry(EmTagID tagId)
        {
            uint id = (uint)tagId;
            return findIfdEntry(id);
        }
        /// <summary>
        /// Scans every pair and returns the entry whose key equals tagId, or null when none
        /// matches. The cost grows with the number of entries, unlike a keyed lookup on the sorted
        /// list.
        /// </summary>
        public IfdEntry findIfdEntry(uint tagId)
        {
            foreach (KeyValuePair<uint, IfdEntry> item in sortList)
            {
                IfdEntry entry = item.Value;
                if (tagId == item.Key)
                {
                    return entry;
                }
            }
            return null;

        }

        #region get Operation
        /// <summary>
        /// Every getter keeps the same contract. It returns UNDEINED_TAG when the tag is absent,
        /// and TAG_TYPE_UNMATCH when the field type differs from the one this overload accepts or
        /// the entry holds no values; otherwise it writes the ref argument and returns OK. On
        /// failure the ref argument is left untouched, so callers must check the return before
        /// using it.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref byte value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.BYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            // Only the first value is read. Convert.ToByte throws if the stored object is outside
            // the byte range or cannot be converted.
            value = Convert.ToByte(entry.Value[0]);

            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref string value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // UNICODE entries are read the same way as ASCII ones, and the first stored object is
            // returned as a string either way.
            if ((entry.fieldType != EmFieldType.ASCII) &&
                (entry.fieldType != EmFieldType.UNICODE))
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            value = Convert.ToString(entry.Value[0]);

            // For these two tags all spaces are removed, e.g. "A B C" becomes "ABC". Other strings
            // come back unchanged.
            if ((EmTagID.TAG_HEAD_COLOR_MODE == tagId) || (EmTagID.TAG_PROP_CM_DESC == tagId))
            {
                value = value.Replace(" ", "");
            }


            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref UInt16 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // A LONG entry is also accepted and truncated to 16 bits, e.g. 70000 becomes 4464.
            if (entry.fieldType != EmFieldType.SHORT)
            {
                if (entry.fieldType == EmFieldType.LONG)
                {
                    // The LONG branch needs its own empty check because it returns before the
                    // SHORT path's check is reached.
                    if (entry.Value.Count == 0)
                        return EmReturn.TAG_TYPE_UNMATCH;
                    uint data = Convert.ToUInt32(entry.Value[0]);
                    value = (ushort)data;
                    return EmReturn.OK;
                }

                return EmReturn.TAG_TYPE_UNMATCH;
            }

            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            value = Convert.ToUInt16(entry.Value[0]);

            return EmReturn.OK;
        }
        /// <summary>
        /// Copies every stored value, so the array length equals Value.Count, which need not equal
        /// count. Unlike the single-value overload, this one rejects LONG entries.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref UInt16[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            value = new UInt16[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToUInt16(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref UInt32 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // Only LONG is accepted. A SHORT entry is not widened here, even though the UInt16
            // getter narrows LONG.
            if (entry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            value = Convert.ToUInt32(entry.Value[0]);

            return EmReturn.OK;
        }
        /// <summary>
        /// Reads LONG values as unsigned 32-bit and widens them to Int64, so a stored 4294967295
        /// arrives as 4294967295, not -1. The conversion throws for a stored value that is negative
        /// or above the UInt32 range.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref Int64[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = new Int64[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToUInt32(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        /// <summary>
        /// RATIONAL entries come back as a flat array with one element per stored value, in list
        /// order.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref UInt32[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.RATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = new UInt32[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToUInt32(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref SByte value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SBYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = Convert.ToSByte(entry.Value[0]);
            return EmReturn.OK;
        }
        /// <summary>
        /// UNDEFINED entries come back as raw bytes, one per stored value. Each value must fit in 0
        /// to 255, or the conversion throws.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref Byte[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.UNDEFINED)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = new Byte[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToByte(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref Int16 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = Convert.ToInt16(entry.Value[0]);
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref Int16[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = new Int16[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToInt16(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        /// <summary>
        /// Accepts SLONG only. An SSHORT entry returns TAG_TYPE_UNMATCH instead of being widened.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref Int32 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SLONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;

            value = Convert.ToInt32(entry.Value[0]);

            return EmReturn.OK;
        }
        /// <summary>
        /// SRATIONAL values come back as a flat Int32 array, one element per stored value.
        /// </summary>
        public EmReturn getTagValue(EmTagID tagId, ref Int32[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SRATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            value = new Int32[entry.Value.Count];
            for (int i = 0; i < entry.Value.Count; i++)
            {
                value[i] = Convert.ToInt32(entry.Value[i]);
            }
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref float value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.FLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            // The stored object is turned into text and parsed into value by
            // DortanexPhotoProUtility.floatParse. FLOAT is the only type accepted; DFLOAT entries
            // need the double overload.
            DortanexPhotoProUtility.floatParse(entry.Value[0].ToString(), out value);
            return EmReturn.OK;
        }
        public EmReturn getTagValue(EmTagID tagId, ref double value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.DFLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (entry.Value.Count == 0)
                return EmReturn.TAG_TYPE_UNMATCH;
            // Same text round trip as the float getter, using doubleParse with value passed by
            // ref.
            DortanexPhotoProUtility.doubleParse(entry.Value[0].ToString(), ref value);
            return EmReturn.OK;
        }
        #endregion

        #region set Operation
        /// <summary>
        /// Changes only the recorded offset of the value. There is no field-type check, and Value
        /// and count stay as they are.
        /// </summary>
        public EmReturn setTagOffet(EmTagID tagId, uint offset)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            entry.valueOffset = offset;
            return EmReturn.OK;
        }
        /// <summary>
        /// The setters share the getters' lookup and type checks but write into the existing Value
        /// list. Index 0 must already exist, because List indexing throws
        /// ArgumentOutOfRangeException on an empty list. count and valueSize are not updated.
        /// </summary>
        public EmReturn setTagValue(EmTagID tagId, Byte value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.BYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, string value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // Only ASCII is accepted here, although the string getter also reads UNICODE. A new
            // string of a different length leaves count unchanged, unlike addEntry.
            if (entry.fieldType != EmFieldType.ASCII)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, UInt16 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, UInt32 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, UInt32[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.RATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Overwrites element by element. Value must already hold at least value.Length items,
            // and items past value.Length keep their old values; e.g. writing two numbers over
            // four stored ones leaves the last two as they were.
            for (int i = 0; i < value.Length; i++)
            {
                entry.Value[i] = value[i];
            }
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, SByte value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SBYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, Byte[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.UNDEFINED)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // The same in-place rule as the RATIONAL array setter applies: the list is neither
            // grown nor trimmed to the new length.
            for (int i = 0; i < value.Length; i++)
            {
                entry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }

        public EmReturn setTagValue(EmTagID tagId, Int16 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, Int32 value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SLONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, Int32[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SRATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            for (int i = 0; i < value.Length; i++)
            {
                entry.Value[i] = value[i];
            }
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, float value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.FLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, double value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.DFLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            entry.Value[0] = value;
            return EmReturn.OK;
        }
        public EmReturn setTagValue(EmTagID tagId, UInt16[] value)
        {
            IfdEntry entry = null;
            entry = findIfdEntry(tagId);
            if (entry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            if (entry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }

            // Follows the same in-place rule. A longer array than the stored list throws partway
            // through, after the earlier elements have already been written.
            for (int i = 0; i < value.Length; i++)
            {
                entry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }
        #endregion


        /// <summary>
        /// Keeps a reference to the passed object itself, not a copy, and may change that object's
        /// count and valueSize.
        /// </summary>
        public void addEntry(IfdEntry entry)
        {
            // Any entry with the same tag is removed first, because SortedList.Add throws
            // ArgumentException on a duplicate key. So a later add replaces an earlier one.
            IfdEntry oldEntry = findIfdEntry(entry.tagId);
            if (oldEntry != null)
            {
                sortList.Remove(entry.tagId);
                oldEntry = null;
            }

            // For a string ASCII value, count is set to the string length plus one terminating
            // byte. For example "ABCD" gives count 5 and valueSize 5, while "AB" gives count 3 and
            // valueSize 0 because three bytes fit in four. Non-string values and other field types
            // are stored as given.
            if (entry.fieldType == EmFieldType.ASCII && entry.Value.Count > 0 && entry.Value[0].GetType() == typeof(string))
            {
                var s = entry.Value[0] as string;
                int txtCount = s.Length + 1;
                if (txtCount != entry.count || txtCount != entry.valueSize)
                {
                    entry.count = txtCount;
                    entry.valueSize = (txtCount > 4) ? txtCount : 0;
                }
            }
            sortList.Add(entry.tagId, entry);
        }

        /// <summary>
        /// Deep-copies each entry of src through the copy constructor and adds it here. Entries
        /// that share a tag are replaced and the others are kept; UNICODE entries arrive as ASCII.
        /// </summary>
        public void copyEntry(Ifd src)
        {
            foreach (KeyValuePair<uint, IfdEntry> item in src.sortList)
            {
                IfdEntry dest = new IfdEntry(item.Value);
                addEntry(dest);
            }
        }
        /// <summary>
        /// Compares each entry's own tagId field rather than the list key. It agrees with
        /// findIfdEntry as long as the two match, as addEntry sets them up; tagId can still be
        /// changed later through its setter.
        /// </summary>
        private bool existIfdEntry(EmTagID tagId)
        {
            foreach (KeyValuePair<uint, IfdEntry> item in list)
            {
                IfdEntry entry = item.Value;
                if (entry.tagId == (uint)tagId)
                {
                    return true;
                }
            }

            return false;

        }



    }

    /// <summary>
    /// One directory entry: its tag number, field type, value count, the typed values boxed as
    /// objects, and where the value and the entry sit in the file. The copy constructor requires
    /// every element of Value to have exactly the CLR type that matches fieldType.
    /// </summary>
    [Serializable]
    public class IfdEntry
    {
        #region Member Variable
        private uint m_tagId;
        private EmFieldType m_fieldType;
        /// <summary>
        /// The number of values recorded for the entry. For ASCII strings, addEntry sets it to the
        /// string length plus one.
        /// </summary>
        private int m_count;
        /// <summary>
        /// The values, boxed as objects. Getters and setters index into this list directly, so it
        /// can hold fewer or more items than m_count.
        /// </summary>
        private List<Object> m_value = new List<object>();

        private uint m_valueOffset;
        /// <summary>
        /// The byte size of a value longer than four bytes, otherwise 0 or whatever the source
        /// held. addEntry sets it for ASCII strings, and the copy constructor sets it for ASCII,
        /// UNICODE and SHORT.
        /// </summary>
        private int m_valueSize;
        /// <summary>
        /// Backs the entryStartOffsetInFile property.
        /// </summary>
        private uint m_entryValueOffset;
        #endregion

        #region Getter And Setter
        public uint tagId
        {
            get
            {
                return m_tagId;
            }
            set
            {
                m_tagId = value;
            }
        }
        public EmFieldType fieldType
        {
            get
            {
                return m_fieldType;
            }
            set
            {
                m_fieldType = value;

            }
        }
        public int count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }

        }

        public List<Object> Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        public uint valueOffset
        {
            get
            {
                return m_valueOffset;
            }
            set
            {
                m_valueOffset = value;
            }
        }
        public int valueSize
        {
            get
            {
                return m_valueSize;
            }
            set
            {
                m_valueSize = value;
            }
        }
        public uint entryStartOffsetInFile
        {
            get
            {
                return m_entryValueOffset;
            }
            set
            {
                m_entryValueOffset = value;
            }
        }

        /// <summary>
        /// The copy constructor copies this into a fresh array. Ifd's getters and setters do not
        /// use it.
        /// </summary>
        public byte[] OriginalASCIIByteArray { get; set; }
        #endregion

        #region Constructor
        public IfdEntry()
        {
            m_fieldType = EmFieldType.NON;
            m_value.Clear();
        }
        /// <summary>
        /// Copies the scalar fields first and the values second, so a valueSize derived in the
        /// switch overrides the copied one.
        /// </summary>
        public IfdEntry(IfdEntry src)
        {
            m_tagId = src.m_tagId;
            m_fieldType = src.m_fieldType;
            m_count = src.m_count;
            m_valueOffset = src.m_valueOffset;
            m_valueSize = src.m_valueSize;
            m_entryValueOffset = src.m_entryValueOffset;

            // A new array keeps the copy independent of later changes to the source bytes.
            if (src.OriginalASCIIByteArray != null)
            {
                OriginalASCIIByteArray = new byte[src.OriginalASCIIByteArray.Length];
                Array.Copy(src.OriginalASCIIByteArray, OriginalASCIIByteArray, src.OriginalASCIIByteArray.Length);

            }

            // Each case unboxes through its typed foreach variable, so an element of another type
            // throws InvalidCastException, e.g. an Int32 stored in a SHORT entry. NON and unknown
            // types copy no values.
            switch (m_fieldType)
            {
                case EmFieldType.NON:
                    break;
                case EmFieldType.BYTE:
                    {
                        foreach (Byte item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.ASCII:
                    {
                        foreach (string item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                        // When more than four characters are recorded, valueSize follows count,
                        // e.g. count 6 gives valueSize 6. Otherwise the source's valueSize is
                        // kept.
                        if (src.m_count > 4)
                        {
                            m_valueSize = src.m_count;
                        }

                    }
                    break;
                case EmFieldType.SHORT:
                    {
                        foreach (UInt16 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                        // For example, count 3 gives valueSize 6. Two or fewer keep the source's
                        // valueSize.
                        if (src.m_count > 2)
                        {
                            //count에 해당하는 값이 조건에 만족할 경우
                            m_valueSize = 2 * src.m_count;
                        }

                    }
                    break;

                // LONG and RATIONAL elements must be boxed UInt32, and SLONG and SRATIONAL
                // elements must be Int32, for the unboxing below to succeed.
                case EmFieldType.LONG:
                    {
                        foreach (UInt32 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.RATIONAL:
                    {
                        foreach (UInt32 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;

                case EmFieldType.SBYTE:
                    {
                        foreach (SByte item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.UNDEFINED:
                    {
                        foreach (Byte item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.SSHORT:
                    {
                        foreach (Int16 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.SLONG:
                    {
                        foreach (Int32 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    {
                        foreach (Int32 item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.FLOAT:
                    {
                        foreach (float item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;
                case EmFieldType.DFLOAT:
                    {
                        foreach (double item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                    }
                    break;

                // Values are copied as strings. Because the copy is retyped as ASCII, the string
                // setter accepts it afterwards.
                case EmFieldType.UNICODE:
                    {
                        foreach (string item in src.m_value)
                        {
                            m_value.Add(item);
                        }
                        if (src.m_count > 4)
                        {
                            m_valueSize = src.m_count;
                        }
                        //Unicode is Same As a Ascii
                        m_fieldType = EmFieldType.ASCII;
                    }
                    break;
                default:
                    break;

            }
        }
        #endregion


    }
    /// <summary>
    /// Carries the descriptive fields of a raw image section, an unmanaged buffer for its pixel
    /// data, and byte arrays for lens and camera data.
    /// </summary>
    public class RawImageInfo
    {
        #region Private Member Variable
        private String m_sectionIdentifier;
        private uint m_imageFormatVersion;
        private uint m_typeImageData;
        private uint m_dataFormat;
        private uint m_imageColumns;
        private uint m_imageRows;
        private uint m_rowSize;

        /// <summary>
        /// An unmanaged block obtained from AllocHGlobal. IntPtr.Zero means no block is allocated.
        /// </summary>
        private IntPtr m_rawImage = IntPtr.Zero;

        #endregion
        #region Public Member Variable
        /// <summary>
        /// Starts as an empty array rather than null, so length checks work before any data is
        /// loaded.
        /// </summary>
        public byte[] m_lensInfo = new byte[0];
        public byte[] m_camFile = new byte[0];
        #endregion
        #region Get / Set

        public String setionId { get { return m_sectionIdentifier; } set { m_sectionIdentifier = value; } }
        public uint imageFormatVersion { get { return m_imageFormatVersion; } set { m_imageFormatVersion = value; } }
        public uint typeImageData { get { return m_typeImageData; } set { m_typeImageData = value; } }
        public uint dataFormat { get { return m_dataFormat; } set { m_dataFormat = value; } }
        public uint imageColumns { get { return m_imageColumns; } set { m_imageColumns = value; } }
        public uint imageRows { get { return m_imageRows; } set { m_imageRows = value; } }
        public uint rowSize { get { return m_rowSize; } set { m_rowSize = value; } }
        /// <summary>
        /// reSizeRawImage later passes any pointer assigned here to FreeHGlobal. It must therefore
        /// come from AllocHGlobal or be IntPtr.Zero.
        /// </summary>
        public IntPtr rawImage { get { return m_rawImage; } set { m_rawImage = value; } }

        public byte[] lensInfo
        {
            get
            {
                return m_lensInfo;
            }
            set
            {
                m_lensInfo = value;
            }
        }
        public byte[] camFile
        {
            get
            {
                return m_camFile;
            }
            set
            {
                m_camFile = value;
            }
        }

        #endregion
        /// <summary>
        /// Frees the previous block, then allocates size bytes. The old contents are neither kept
        /// nor zeroed, so callers must fill the buffer again. Any pointer read from rawImage before
        /// the call no longer points to the current block.
        /// </summary>
        public void reSizeRawImage(int size)
        {
            if (m_rawImage != IntPtr.Zero)
            {

                System.Runtime.InteropServices.Marshal.FreeHGlobal(m_rawImage);

            }
            m_rawImage = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        }
        /// <summary>
        /// Replaces the array with size zeroed bytes and drops the previous contents. camFile is
        /// not touched.
        /// </summary>
        public void reSizeLensInfo(int size)
        {
            m_lensInfo = new byte[size];
        }
    }

}
