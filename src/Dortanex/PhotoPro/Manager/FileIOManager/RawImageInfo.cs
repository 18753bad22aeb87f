/*
 * Holds the header fields of a raw image section together with the raw pixel data in unmanaged
 * memory and two byte arrays, all exposed through plain accessors. The pixel buffer comes from
 * Marshal.AllocHGlobal, so the garbage collector does not release it, and reSizeRawImage frees the
 * previous block before allocating a new one.
 */
using System;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class RawImageInfo
    {
        /// <summary>
        /// Rawヘッダー情報
        /// </summary>
        string m_sectionIdentifier = null;
        uint m_imageFormatVersion = 0;
        uint m_typeImageData = 0;
        uint m_dataFormat = 0;
        uint m_imageColumns = 0;
        uint m_imageRows = 0;
        uint m_rowSize = 0;
        /// <summary>
        /// IntPtr.Zero marks that no unmanaged buffer has been allocated yet; reSizeRawImage relies
        /// on it to decide whether there is anything to free.
        /// </summary>
        IntPtr m_rawImage = IntPtr.Zero;
        /// <summary>
        /// lensInfo
        /// </summary>
        public byte[] m_lensInfo = new byte[0];
        /// <summary>
        /// camFile
        /// </summary>
        public byte[] m_camFile = new byte[0];

        public string setionId
        {
            get { return m_sectionIdentifier; }
            set { m_sectionIdentifier = value; }
        }
        public uint imageFormatVersion
        {
            get { return m_imageFormatVersion; }
            set { m_imageFormatVersion = value; }
        }
        public uint typeImageData
        {
            get { return m_typeImageData; }
            set { m_typeImageData = value; }
        }
        public uint dataFormat
        {
            get { return m_dataFormat; }
            set { m_dataFormat = value; }
        }
        public uint imageColumns
        {
            get { return m_imageColumns; }
            set { m_imageColumns = value; }
        }
        public uint imageRows
        {
            get { return m_imageRows; }
            set { m_imageRows = value; }
        }
        public uint rowSize
        {
            get { return m_rowSize; }
            set { m_rowSize = value; }
        }
        public IntPtr rawImage
        {
            get { return m_rawImage; }
            set { m_rawImage = value; }
        }
        public byte[] lensInfo
        {
            get { return m_lensInfo; }
            set { m_lensInfo = value; }
        }
        public byte[] camFile
        {
            get { return m_camFile; }
            set { m_camFile = value; }
        }
        
        /// <summary>
        /// Resize rawImage
        /// </summary>
        /// <param name="size"></param>
        public void reSizeRawImage(int size)
        {
            // The old block is freed before allocating, so nothing is carried over: the new block
            // of size bytes starts with undefined contents, not a copy of the old data.
            if (m_rawImage != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_rawImage);
            }

            m_rawImage = Marshal.AllocHGlobal(size);
        }

        public void reSizeLensInfo(int size)
        {
            // Replaces the array with a new zero-filled one of size bytes; the previous lens data
            // is discarded.
            m_lensInfo = new byte[size];
        }
    }
}
