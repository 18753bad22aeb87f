/*
 * Holds the header values for one image file as a serializable object, including its type,
 * version, byte order, process version, identifier, mark bits and image geometry. Each property
 * reads or writes its private field directly with no checks, and endiannessTypeEm exposes the same
 * stored uint as an EmByteOrder. The constructor calls clear, which resets only the file type and
 * version.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// With [Serializable], runtime serialization stores the private m_ fields, so renaming or
    /// retyping them changes the serialized form.
    /// </summary>
    [Serializable]
    public class Header
    {
        private EmFileType m_fileType = EmFileType.NON;
        private uint m_version = 0;
        /// <summary>
        /// Starts at 1; its meaning comes from EmByteOrder's numeric values, read through
        /// endiannessTypeEm.
        /// </summary>
        private uint m_endiannessType = 1;
        private uint m_processMajorVersion = 0;
        private uint m_processMinorVersion = 0;
        private uint m_processRevision = 0;
        private uint m_processBuildVersion = 0;
        /// <summary>
        /// The three arrays start at 16, 1 and 15 bytes, but their setters accept any length or
        /// null. The getters return the stored array itself, so callers can change its contents.
        /// </summary>
        private byte[] m_uniqueIdentifier = new byte[16];
        private uint m_markBits = 0;
        private uint m_imageRows = 0;
        private uint m_imageColumns = 0;
        private uint m_imageRotation = 0;
        private byte[] m_frameNum = new byte[1];
        private byte[] m_sortTable = new byte[15];

        public EmFileType fileType
        {
            get
            {
                return m_fileType;
            }

            set
            {
                m_fileType = value;
            }
        }

        public uint version
        {
            get
            {
                return m_version;
            }

            set
            {
                m_version = value;
            }
        }

        public uint endiannessType
        {
            get
            {
                return m_endiannessType;
            }

            set
            {
                m_endiannessType = value;
            }
        }

        /// <summary>
        /// Both directions are plain casts, so any uint is kept even if it matches no EmByteOrder
        /// member.
        /// </summary>
        public EmByteOrder endiannessTypeEm
        {
            get
            {
                return (EmByteOrder)m_endiannessType;
            }

            set
            {
                m_endiannessType = (uint)value;
            }
        }

        public uint processMajorVersion
        {
            get
            {
                return m_processMajorVersion;
            }

            set
            {
                m_processMajorVersion = value;
            }
        }

        public uint processMinorVersion
        {
            get
            {
                return m_processMinorVersion;
            }

            set
            {
                m_processMinorVersion = value;
            }
        }

        public uint processRevision
        {
            get
            {
                return m_processRevision;
            }

            set
            {
                m_processRevision = value;
            }
        }

        public uint processBuildVersion
        {
            get
            {
                return m_processBuildVersion;
            }

            set
            {
                m_processBuildVersion = value;
            }
        }

        public byte[] uniqueIdentifier
        {
            get
            {
                return m_uniqueIdentifier;
            }

            set
            {
                m_uniqueIdentifier = value;
            }
        }

        public uint markBits
        {
            get
            {
                return m_markBits;
            }

            set
            {
                m_markBits = value;
            }
        }

        public uint imageRows
        {
            get
            {
                return m_imageRows;
            }

            set
            {
                m_imageRows = value;
            }
        }

        public uint imageColumns
        {
            get
            {
                return m_imageColumns;
            }

            set
            {
                m_imageColumns = value;
            }
        }

        public uint imageRotation
        {
            get
            {
                return m_imageRotation;
            }

            set
            {
                m_imageRotation = value;
            }
        }

        public byte[] frameNum
        {
            get
            {
                return m_frameNum;
            }

            set
            {
                m_frameNum = value;
            }
        }

        public byte[] sortTable
        {
            get
            {
                return m_sortTable;
            }

            set
            {
                m_sortTable = value;
            }
        }

        public Header()
        {
            this.clear();
        }

        /// <summary>
        /// Only file type and version go back to NON and 0; byte order, dimensions, mark bits and
        /// the arrays keep their values.
        /// </summary>
        public void clear()
        {
            this.m_fileType = EmFileType.NON;
            this.m_version = 0;
        }
    }
}
