/*
 * Holds the header fields for the listed file formats as plain serializable properties, plus a
 * companion class that carries the header's IfdEntry list. Header's constructor calls clear, which
 * resets only the file type to NON and the version to 0. Every other field keeps its initializer
 * value, so the byte arrays start zero-filled at fixed lengths and the endianness starts at 1.
 * HeaderExtended exposes its list by reference with no setter, so callers fill it in place.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Exif/JPEG/EIP/BIN/RT/LUT/LS/LPS/MLS/LMLS/FFR/FF2ファイルヘッダ情報
    /// </summary>
    [Serializable()]
    public class Header
    {
        #region private member variable
        private EmFileType m_fileType;
        private uint m_version;
        /// <summary>
        /// Starts at 1. endiannessTypeEm reads and writes this same field through a cast to and
        /// from EmByteOrder, so the two properties always agree.
        /// </summary>
        private uint m_endiannessType = 0x0001;
        private uint m_processMajorVersion;
        private uint m_processMinorVersion;
        private uint m_processRevision;
        private uint m_processBuildVersion;
        /// <summary>
        /// The identifier, frame number and sort table start as zero-filled arrays of 16, 1 and 15
        /// bytes. Their setters accept any array without a length check, so these lengths hold only
        /// until a setter is used.
        /// </summary>
        private byte[] m_uniqueIdentifier = new byte[16];
        private uint m_markBits;
        private uint m_imageRows;
        private uint m_imageColumns;
        private uint m_imageRotation;
        private byte[] m_frameNum = new byte[1];
        private byte[] m_sortTable = new byte[15];
        #endregion

        #region 公開関数
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Header()
        {
            // Sets the file type and version; every other field keeps its initializer value.
            clear();
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Headerのファイルタイプ
        /// </summary>
        public EmFileType fileType
        {
            get { return m_fileType; }
            set { m_fileType = value; }
        }

        /// <summary>
        /// Headerのバージョン
        /// </summary>
        public uint version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Headerのエンディアン
        /// </summary>
        public uint endiannessType
        {
            get { return m_endiannessType; }
            set { m_endiannessType = value; }
        }

        /// <summary>
        /// Headerのエンディアン(enum)
        /// </summary>
        public EmByteOrder endiannessTypeEm
        {
            // This is only a cast: a stored number with no matching EmByteOrder member still comes
            // back, as that number in enum form.
            get { return (EmByteOrder)m_endiannessType; }
            set { m_endiannessType = (uint)value; }
        }

        /// <summary>
        /// HeaderのプロセスIDのメジャー番号
        /// </summary>
        public uint processMajorVersion
        {
            get { return m_processMajorVersion; }
            set { m_processMajorVersion = value; }
        }

        /// <summary>
        /// HeaderのプロセスIDのマイナー番号
        /// </summary>
        public uint processMinorVersion
        {
            get { return m_processMinorVersion; }
            set { m_processMinorVersion = value; }
        }

        /// <summary>
        /// HeaderのプロセスIDのリビジョン番号
        /// </summary>
        public uint processRevision
        {
            get { return m_processRevision; }
            set { m_processRevision = value; }
        }

        /// <summary>
        /// Headerのビルドバージョン番号
        /// </summary>
        public uint processBuildVersion
        {
            get { return m_processBuildVersion; }
            set { m_processBuildVersion = value; }
        }

        /// <summary>
        /// Headerのユニークな識別子
        /// </summary>
        public byte[] uniqueIdentifier
        {
            // Returns the array itself, not a copy, so writing into it changes this header; the
            // same holds for frameNum and sortTable.
            get { return m_uniqueIdentifier; }
            set { m_uniqueIdentifier = value; }
        }

        /// <summary>
        /// HeaderのMarkID
        /// </summary>
        public uint markBits
        {
            get { return m_markBits; }
            set { m_markBits = value; }
        }

        /// <summary>
        /// Headerの画像行数（高さ）
        /// </summary>
        public uint imageRows
        {
            get { return m_imageRows; }
            set { m_imageRows = value; }
        }

        /// <summary>
        /// Headerの画像列数（幅）
        /// </summary>
        public uint imageColumns
        {
            get { return m_imageColumns; }
            set { m_imageColumns = value; }
        }

        /// <summary>
        /// Header の画像回転
        /// </summary>
        public uint imageRotation
        {
            get { return m_imageRotation; }
            set { m_imageRotation = value; }
        }

        /// <summary>
        /// Header のフレーム番号
        /// </summary>
        public byte[] frameNum
        {
            get { return m_frameNum; }
            set { m_frameNum = value; }
        }

        /// <summary>
        /// Header のソートテーブル
        /// FF2で使っている用途には対応していません
        /// </summary>
        public byte[] sortTable
        {
            get { return m_sortTable; }
            set { m_sortTable = value; }
        }
        #endregion

        #region 公開関数
        /// <summary>
        /// 強制的にクリアする
        /// </summary>
        public void clear()
        {
            // Rows, columns, rotation, process versions, mark bits, endianness and the arrays are
            // not touched, so a reused Header keeps their earlier values.
            m_fileType = EmFileType.NON;
            m_version = 0;
        }
    }
    #endregion

    /// <summary>
    /// Exif/JPEG/EIP/BIN/RT/LUT/LS/LPS/MLS/LMLS/FFR/FF2ヘッダー拡張情報
    /// </summary>
    [Serializable()]
    public class HeaderExtended
    {
        #region private member variable
        /// <summary>
        /// Created with the object and never replaced, because listIfd has no setter.
        /// </summary>
        private List<IfdEntry> m_IFD = new List<IfdEntry>();
        #endregion
        #region プロパティ
        /// <summary>
        /// HeaderExtended のIfdエントリ
        /// </summary>
        public List<IfdEntry> listIfd
        {
            // Returns the live list, so adding or removing through it changes this object. Unlike
            // Ifd, nothing here stops two entries with the same tag.
            get { return m_IFD; }
        }
        #endregion
    } // class HeaderExtended
}
