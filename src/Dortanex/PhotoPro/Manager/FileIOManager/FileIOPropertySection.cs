/*
 * Reads a property section laid out as a 24-byte header of six 32-bit fields (id, version, entry
 * count, character format, encryptionKey and total length), then a list of 8-byte entries, then a
 * string area. readPropertySection drives the steps in order. readPropHeader reads the header and
 * hands on to readPropList for each entry's name and value offsets, and readPropValue then
 * resolves each pair into UTF-16 strings through readString. The results land in PropertySection
 * and its PropertySectionEntry list; those two types only hold values.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Propertysection read processing class
    /// </summary>
    public class FileIOPropertySection
    {

        /// <summary>
        /// Propertysection reading process
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">Offset of Property Section header</param>
        /// <param name="property">Instance of Propertysection read</param>
        /// <returns>Processing end code</returns>
        public EmReturn readPropertySection(FileIOReadWrite fileRead, uint propOffset, PropertySection property)
        {
            EmReturn ret = EmReturn.OK;

            // Stored before anything is read, so it is set on the section even when the read
            // fails.
            property.propOffset = propOffset;

            // Read the header.
            ret = readPropHeader(fileRead, propOffset, property);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Read Value.
            foreach (PropertySectionEntry entry in property.entry)
            {
                // Every entry uses the same base, the start of the string area just past the list;
                // with propOffset 1000 and 3 entries that is 1000 + 24 + 24 = 1048. Reading stops
                // at the first entry whose strings fail to read.
                ret = readPropValue(fileRead, propOffset + 24 + 8 * property.entriesNumber, entry);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Propertysection header processing
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">Offset of Property Section header</param>
        /// <param name="property">Propertysection to be read</param>
        /// <returns>Processing end code</returns>
        private EmReturn readPropHeader(FileIOReadWrite fileRead, uint propOffset, PropertySection property)
        {
            EmReturn ret = EmReturn.OK;

            // Reading the Property Section Header
            byte[] sectionIdenti = new byte[4];
            // Positioned read of the id; the five reads after it take no position and continue in
            // sequence through the header.
            ret = fileRead.readBytes((long)propOffset, ref sectionIdenti);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            property.sectionIdentifier = Encoding.ASCII.GetString(sectionIdenti);

            uint w_sectionVersion = 0;
            ret = fileRead.readValue(ref w_sectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            property.sectionVersion = w_sectionVersion;


            uint w_entriesNumber = 0;
            ret = fileRead.readValue(ref w_entriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // The entry list (8 bytes per entry after the 24 byte header) must lie within the file
            long listEnd = (long)propOffset + 24 + 8L * w_entriesNumber;
            // Computed in long so a huge count cannot wrap around in uint and slip past the check;
            // with propOffset 100 and 10 entries the file must reach byte 204.
            if (listEnd > fileRead.getFileSize())
            {
                DortanexPhotoProUtility.Log("PropertySection entry count exceeds file size. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            property.entriesNumber = w_entriesNumber;


            uint w_characterFormat = 0;
            ret = fileRead.readValue(ref w_characterFormat);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            property.characterFormat = w_characterFormat;


            uint w_encryptionKey = 0;
            ret = fileRead.readValue(ref w_encryptionKey);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            property.encryptionKey = w_encryptionKey;


            uint w_totalLength = 0;
            ret = fileRead.readValue(ref w_totalLength);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // After this sixth field the position is propOffset + 24, where readPropList starts
            // reading the list.
            property.totalLength = w_totalLength;

            //--------------------
            // List reading
            //--------------------
            ret = readPropList(fileRead, property.entriesNumber, property.entry);

            return ret;

        }

        /// <summary>
        /// Property Section List processing
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="entriesNumber">Number of list entries</param>
        /// <param name="propEntry">Reading list instance</param>
        /// <returns>Processing end code</returns>
        private EmReturn readPropList(FileIOReadWrite fileRead, uint entriesNumber, List<PropertySectionEntry> propEntry)
        {
            // Appends to propEntry without clearing it, so reading into a PropertySection that
            // already holds entries adds to them. On a failed read, the entries read so far are
            // kept.
            EmReturn ret = EmReturn.OK;

            for (uint i = 0; i < entriesNumber; i++)
            {
                PropertySectionEntry wT_Entry = new PropertySectionEntry();

                uint wT_offsetName = 0;
                uint wT_offsetValue = 0;

                ret = fileRead.readValue(ref wT_offsetName);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                ret = fileRead.readValue(ref wT_offsetValue);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                // Stored offsets count 2-byte units and are turned into byte offsets here; a
                // stored 5 becomes 10, relative to the string area.
                wT_Entry.offsetName = wT_offsetName * 2;
                wT_Entry.offsetValue = wT_offsetValue * 2;

                propEntry.Add(wT_Entry);
            }

            return ret;
        }

        /// <summary>
        /// Property Section Value processing
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">Property Section header offset of area to which prop refers</param>
        /// <param name="entry">Property Section Entry to process</param>
        /// <returns>Processing end code</returns>
        private EmReturn readPropValue(FileIOReadWrite fileRead, uint propOffset, PropertySectionEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            string wT_propName = null;
            // Name and value are read at the string area base plus each byte offset; base 1048 and
            // offsetName 10 read the name from 1058.
            ret = readString(fileRead, propOffset + entry.offsetName, ref wT_propName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            entry.propName = wT_propName;

            string wT_propValue = null;
            ret = readString(fileRead, propOffset + entry.offsetValue, ref wT_propValue);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            entry.propValue = wT_propValue;

            return ret;
        }

        /// <summary>
        /// Buffer reading
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="offset">Buffer acquisition destination offset</param>
        /// <param name="strBuf">Target string buffer</param>
        /// <returns>Processing end code</returns>
        private EmReturn readString(FileIOReadWrite fileRead, uint offset, ref string strBuf)
        {
            EmReturn ret = EmReturn.OK;

            // Positions the reader explicitly, since the previous string may have ended anywhere.
            ret = fileRead.seek(offset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The end of the character is two-byte alignment and 0, so read it by 2byte.
            byte[] tmpBuf = new byte[2];
            // Reads one UTF-16 little-endian code unit at a time and stops at the first 00 00
            // pair. A string whose first unit is zero leaves strBuf as passed in, which is null
            // for the callers in this class. A failed read ends the loop and returns its code.
            while (true)
            {
                ret = fileRead.readBytes(ref tmpBuf);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                else if (tmpBuf[0] == 0 && tmpBuf[1] == 0)
                {
                    return ret;
                }
                else
                {
                    String strWk = Encoding.Unicode.GetString(tmpBuf);
                    strBuf += strWk;
                }
            }
        }
    }

    /// <summary>
    /// Holds a property section's header fields and its entries as filled by FileIOPropertySection,
    /// and can go through .NET serialization.
    /// </summary>
    [Serializable]
    public class PropertySection
    {
        private uint m_propOffset;
        private String m_sectionIdentifier;
        private uint m_sectionVersion;
        private uint m_entriesNumber;
        private uint m_characterFormat;
        private uint m_encryptionKey;
        private uint m_totalLength;
        
        public uint propOffset
        {
            get
            {
                return this.m_propOffset;
            }
            set
            {
                this.m_propOffset = value;
            }
        }
        
        public string sectionIdentifier
        {
            get
            {
                return this.m_sectionIdentifier;
            }
            set
            {
                this.m_sectionIdentifier = value;
            }
        }

        public uint sectionVersion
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

        public uint entriesNumber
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

        public uint characterFormat
        {
            get
            {
                return this.m_characterFormat;
            }
            set
            {
                this.m_characterFormat = value;
            }
        }

        public uint encryptionKey
        {
            get
            {
                return this.m_encryptionKey;
            }
            set
            {
                this.m_encryptionKey = value;
            }
        }

        public uint totalLength
        {
            get
            {
                return this.m_totalLength;
            }
            set
            {
                this.m_totalLength = value;
            }
        }

        public List<PropertySectionEntry> entry
        {
            get
            {
                return this.m_entry;
            }
        }
        /// <summary>
        /// Created with the object and exposed without a setter, so readers add to this one list.
        /// </summary>
        private List<PropertySectionEntry> m_entry = new List<PropertySectionEntry>();
    }


    /// <summary>
    /// One property: offsetName and offsetValue hold byte offsets into the string area, already
    /// doubled from the stored units, and propName and propValue hold the strings read there.
    /// </summary>
    [Serializable]
    public class PropertySectionEntry
    {
        private uint m_offsetName;
        private uint m_offsetValue;
        private string m_propName;
        private string m_propValue;

        public uint offsetName
        {
            get
            {
                return this.m_offsetName;
            }
            set
            {
                this.m_offsetName = value;
            }
        }

        public uint offsetValue
        {
            get
            {
                return this.m_offsetValue;
            }
            set
            {
                this.m_offsetValue = value;
            }
        }

        public string propName
        {
            get
            {
                return this.m_propName;
            }
            set
            {
                this.m_propName = value;
            }
        }

        public string propValue
        {
            get
            {
                return this.m_propValue;
            }
            set
            {
                this.m_propValue = value;
            }
        }
    }
}
