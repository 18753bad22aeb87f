/*
 * Carries what the program knows about one image file: its name and size, parsed header objects,
 * an IFD tag table with directory and property sections, X3F sub-images, and flags for sorting,
 * compositing and saving. The fineIfdEntry, getTagValue, setTagValue and addIfdEntry methods
 * forward to whatever Ifd instance IfdInfo currently holds, so they all act on one table. FileType
 * and version are stored inside the Header object rather than in this class, so replacing
 * FileHeader through Clear or copyFileInfo changes them too. Higher-level helpers combine FileType
 * with tag values to decide whether an image is within the viewable size limit, to turn a numeric
 * or text tag into a float, and to pick an aspect-ratio setting. CompareTo orders instances by
 * SortNum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Foundation;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// 画像情報を保持するクラス
    /// </summary>
    [Serializable()]
    public class ImageFileInfo : IComparable
    {
        /// BMP（24bpp）のファイルヘッダ+情報ヘッダの大きさ、情報ヘッダの大きさ、1画素のバイト数、ビット数
        public const int TOKEN_BMP_HEADER_SIZE = 54, TOKEN_BMP_INFO_HEADER_SIZE = 40, TOKEN_LEN_OF_RGB = 3, TOKEN_BIT_COUNT_24_BPP = 24;
        /// 画像ファイル名
        private string m_fileName;
        /// <summary>
        ///  画像ファイル名(パス無し＆拡張子無し)取得・設定
        /// </summary>
        public string FileNameBase { get; set; }
        /// <summary>
        ///  画像ファイル名 取得・設定
        /// </summary>
        public string FileName
        {
            get
            {
                return this.m_fileName;
            }
            set
            {
                this.m_fileName = value;
            }
        }

        /// <summary>
        /// 表示済みファイルか（true:既に表示済み false:未表示）
        /// </summary>
        public bool DuplicateImage { get; set; }

        /// 画像ファイルサイズ
        private uint m_fileSize;

        /// <summary>
        ///  画像ファイルサイズ 取得 ・設定
        /// </summary>
        public uint fileSize
        {
            get
            {
                return this.m_fileSize;
            }
            set
            {
                this.m_fileSize = value;
            }
        }
        /// 主ＩＦＤ情報へのオフセット
        private uint m_byteOrderOffset = 0;
        /// <summary>
        ///  主ＩＦＤ情報へのオフセット＆サイズ 取得 ・設定
        /// </summary>
        public uint byteOrderOffset
        {
            get
            {
                return this.m_byteOrderOffset;
            }
            set
            {
                this.m_byteOrderOffset = value;
            }
        }

        /// 先頭ヘッダに関する情報
        private Header m_fileHeader = new Header();
        /// <summary>
        ///  先頭ヘッダに関する情報  取得  設定
        /// </summary>
        public Header FileHeader
        {
            get
            {
                return this.m_fileHeader;
            }
        }

        /// 先頭ヘッダ拡張に関する情報
        private HeaderExtended m_fileHeaderExtended = new HeaderExtended();
        /// <summary>
        ///  先頭ヘッダ拡張に関する情報 取得 設定
        /// </summary>
        public HeaderExtended FileHeaderExtended
        {
            get
            {
                return this.m_fileHeaderExtended;
            }
        }

        /// <summary>
        /// 画像ファイル種別 取得 設定
        /// </summary>
        public EmFileType FileType
        {
            // FileType reads and writes FileHeader.fileType, so it follows whichever Header object
            // this instance holds: Clear installs a new Header, and copyFileInfo takes the
            // source's Header.
            get { return FileHeader.fileType; }
            set
            {
                FileHeader.fileType = value;
            }
        }
        /// <summary>
        ///  画像ファイルバージョン 取得 設定
        /// </summary>
        public uint version
        {
            // version is kept in FileHeader as well, not in a field of this class.
            get { return FileHeader.version; }
            set
            {
                FileHeader.version = value;
            }
        }

        /// 主ＩＦＤディレクトリに関する情報
        private Ifd m_ifd = new Ifd();
        /// <summary>
        ///  主ＩＦＤディレクトリに関する情報 取得 設定
        /// </summary>
        public Ifd IfdInfo
        {
            get
            {
                return this.m_ifd;
            }
            // Within this class, IfdInfo is the only header or section object with a setter;
            // FileHeader, FileHeaderExtended, Directory and Property change only through Clear or
            // copyFileInfo.
            set
            {
                this.m_ifd = value;
            }
        }

        /// ディレクトリセクションに関する情報
        private DirectorySection m_directorySection = new DirectorySection();
        /// <summary>
        ///  ディレクトリセクションに関する情報 取得 設定
        /// </summary>
        public DirectorySection Directory
        {
            get
            {
                return this.m_directorySection;
            }
        }

        /// プロパティセクションに関する情報
        private PropertySection m_propertySection = new PropertySection();
        /// <summary>
        ///  プロパティセクションに関する情報 取得 設定
        /// </summary>
        public PropertySection Property
        {
            get
            {
                return this.m_propertySection;
            }
        }

        /// <summary>
        ///  Ｘ３Ｆファイルのバイトオーダー 取得 設定
        /// </summary>
        public EmByteOrder x3fByteOrder { get; set; } = EmByteOrder.LITTLE_ENDIAN;

        /// <summary>
        ///  JPEGのバイトオーダー 取得 設定
        /// </summary>
        public EmByteOrder exifByteOrder { get; set; } = EmByteOrder.LITTLE_ENDIAN;


        /// <summary>
        /// SIGMAのカスタム情報があるか　まだ未使用
        /// </summary>
        public bool IsDortanexImage { get; set; }
        /// <summary>
        /// メーカーノートバージョン 取得 設定
        /// </summary>
        public ushort usMakerNoteVer { get; set; }
        /// <summary>
        /// 00ddcc.x3fに格納された、複数画像を保持する格納先
        /// </summary>
        private List<ImageFileInfo> m_x3fDataList = new List<ImageFileInfo>();
        /// <summary>
        /// 00ddcc.x3fに格納された、複数画像を保持する格納先 取得 設定
        /// </summary>
        public List<ImageFileInfo> x3fDataList
        {
            get
            {
                return this.m_x3fDataList;
            }
            // The setter replaces the whole list; addX3fFileInfo appends to whichever list is
            // current at the time of the call.
            set
            {
                this.m_x3fDataList = value;
            }
        }
        /// <summary>
        /// Ｘ３Ｆ何枚目を処理しているか1...
        /// </summary>
        private List<int> m_targetFrameNumList = new List<int>();
        /// <summary>
        /// Ｘ３Ｆ何枚目を処理しているか1...  取得　設定
        /// </summary>
        public List<int> TargetFrameNumList
        {
            get
            {
                return this.m_targetFrameNumList;
            }
            set
            {
                this.m_targetFrameNumList = value;
            }
        }
        /// ファイルオフセット
        private uint m_headOffset;
        /// <summary>
        /// ファイルオフセット 取得 設定
        /// </summary>
        public uint HeadOffset
        {
            get
            {
                return this.m_headOffset;
            }
            set
            {
                this.m_headOffset = value;
            }
        }
        /// ソートナンバー
        private int m_sortNum;
        /// <summary>
        /// ソートナンバー 取得 設定
        /// </summary>
        public int SortNum
        {
            get
            {
                return this.m_sortNum;
            }
            set
            {
                this.m_sortNum = value;
            }
        }

        /// 展開した順番
        private int m_orgIndex;
        /// 展開した順番 取得 設定
        public int OrgIndex
        {
            get
            {
                return m_orgIndex;
            }
            set
            {
                m_orgIndex = value;
            }
        }

        /// 合成物
        private bool m_compose;
        /// <summary>
        /// 合成物 取得 設定
        /// </summary>
        public bool Compose
        {
            get
            {
                return this.m_compose;
            }
            set
            {
                this.m_compose = value;
            }
        }
        /// JPEG/TIFFのセーブオプション
        private bool m_SaveJpgTiff;
        /// <summary>
        /// JPEG/TIFFのセーブオプション 取得 設定
        /// </summary>
        public bool SaveJpgTiff
        {
            get
            {
                return this.m_SaveJpgTiff;
            }
            set
            {
                this.m_SaveJpgTiff = value;
            }
        }
        /// Ｘ３ＦＦ２３のＳＰＰＡのImageDataFormat
        private uint m_dataformat;
        /// <summary>
        /// Ｘ３ＦＦ２３のＳＰＰＡのImageDataFormat 取得 設定
        /// </summary>
        public uint DataFormat
        {
            get
            {
                return this.m_dataformat;
            }
            set
            {
                this.m_dataformat = value;
            }
        }
        /// <summary>
        ///  DNG Cinema時、XMPファイル名(フルパス)が格納されている 取得 設定
        /// </summary>
        public string DNGCinemaXMPFileName { get; set; }

        /// X3FF23付加情報有無フラグ
        private bool m_bC43SPPAddTag;
        /// <summary>
        /// X3FF23追加領域使用済みなしで付加情報使用
        /// </summary>
        public bool X3FF23SPPAddTagFlag { get; set; }
        /// <summary>
        /// ファイルの保存モード
        /// </summary>
        public string FileMode { get; set; }
        /// <summary>
        ///  X3FF23付加情報保有 取得 設定
        /// </summary>
        public bool bC43SPPAddTag { get; set; } = false;
        /// <summary>
        /// 情報クリア
        /// </summary>
        public void Clear()
        {
            // Installs new header, section, IFD and list objects instead of emptying the old ones,
            // so a list obtained earlier from x3fDataList or TargetFrameNumList keeps its
            // contents. Members not touched here, such as fileSize, FileNameBase, DuplicateImage,
            // FileMode, the two byte orders and usMakerNoteVer, keep their values.
            this.m_fileName = null;
            this.m_byteOrderOffset = 0;
            this.m_fileHeader = new Header();
            this.m_fileHeaderExtended = new HeaderExtended();
            this.m_ifd = new Ifd();
            this.m_directorySection = new DirectorySection();
            this.m_propertySection = new PropertySection();
            this.IsDortanexImage = false;
            this.m_x3fDataList = new List<ImageFileInfo>();
            this.m_targetFrameNumList = new List<int>();
            this.m_headOffset = 0;
            this.m_sortNum = 0;
            this.m_orgIndex = 0;
            this.m_compose = false;
            this.m_SaveJpgTiff = false;
            this.m_dataformat = 0;
            // After Clear the XMP name is an empty string while the file name is null, so code
            // that checks the two after a reset must test them differently.
            this.DNGCinemaXMPFileName = string.Empty;
            this.X3FF23SPPAddTagFlag = false;
            return;
        }

        #region IFD_INFOに関するメソッド
        /// <summary>
        /// IfdEntry構造体が見つからなければnullで返す
        /// 存在は保障されない
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IfdEntry fineIfdEntry(EmTagID tagId)
        {
            // Returns null when the tag is absent, so callers must check the result before use, as
            // getTagValueCustomFloat does.
            return IfdInfo.findIfdEntry(tagId);
        }

        /// <summary>
        /// IfdEntry構造体が見つからなければnullで返す
        /// 存在は保障されない
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IfdEntry fineIfdEntry(uint tagId)
        {
            return IfdInfo.findIfdEntry(tagId);
        }

        /// <summary>
        /// Ifdに保持しているタグの型情報を返す
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public EmFieldType getTagType(EmTagID tagId)
        {
            // A missing tag maps to EmFieldType.NON rather than null; getTagValueCustomFloat
            // returns NG for that same type.
            IfdEntry ifdEntry = IfdInfo.findIfdEntry(tagId);
            if (ifdEntry != null)
            {
                return ifdEntry.fieldType;
            }
            return EmFieldType.NON;
        }
        /// <summary>
        /// Ifdに保持しているタグの型情報を返す
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public EmFieldType getTagType(uint tagId)
        {
            IfdEntry ifdEntry = IfdInfo.findIfdEntry(tagId);
            if (ifdEntry != null)
            {
                return ifdEntry.fieldType;
            }
            return EmFieldType.NON;
        }

        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref byte value)
        {
            // Each getTagValue overload passes the call to IfdInfo and returns its status
            // unchanged. The ref parameter type selects the overload, and getTagValueCustomFloat
            // shows how to choose it from the entry's fieldType.
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref String value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref ushort value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref ushort[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref uint value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref long[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        public EmReturn getTagValue(EmTagID tagId, ref uint[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref sbyte value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref byte[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref short value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref short[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref int value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref int[] value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref float value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }
        /// <summary>
        /// Ifdに保持しているタグの値のgetterメソッド
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public EmReturn getTagValue(EmTagID tagId, ref double value)
        {
            return IfdInfo.getTagValue(tagId, ref value);
        }

        /// <summary>
        /// ファイル名を取得する（DNG Cinemaの場合はフォルダ名）
        /// </summary>
        /// <returns></returns>
        public string getFileNameConsideration()
        {
            // For DNG_Process6_Cinema the stored FileName is a file inside a folder, so the folder
            // path is returned instead; for example /clips/a/frame.dng gives /clips/a. Any other
            // type returns FileName as it is.
            string fileName = this.FileName;
            if (this.FileType == EmFileType.DNG_Process6_Cinema)
            {
                fileName = Path.GetDirectoryName(this.FileName);
            }
            return fileName;
        }
        /// <summary>
        /// ファイルの属性情報を取得する（DNG Cinemaの場合はフォルダの属性）
        /// </summary>
        /// <returns></returns>
        public NSFileAttributes getAttributes()
        {
            // Applies the same Cinema rule as getFileNameConsideration and reads the attributes of
            // the containing folder through NSFileManager.
            if (this.FileType == EmFileType.DNG_Process6_Cinema)
            {
                return NSFileManager.DefaultManager.GetAttributes(Path.GetDirectoryName(this.FileName));
            }
            return NSFileManager.DefaultManager.GetAttributes(this.FileName);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, byte value)
        {
            // Each setTagValue overload passes the call to IfdInfo.setTagValue and returns its
            // status unchanged.
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, String value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, ushort value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, uint value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, uint[] value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, sbyte value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, byte[] value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, short value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, int value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, int[] value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, float value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, double value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }
        /// <summary>
        /// tagIdの値にvalueをセットする
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="value"></param>
        public EmReturn setTagValue(EmTagID tagId, ushort[] value)
        {
            return IfdInfo.setTagValue(tagId, value);
        }

        /// <summary>
        /// IfdEntry構造体を追加する
        /// </summary>
        /// <param name="entry"></param>
        public void addIfdEntry(IfdEntry entry)
        {
            // Adds directly to the Ifd held in IfdInfo, the same object that later fineIfdEntry,
            // getTagType and getTagValue calls query.
            IfdInfo.addEntry(entry);
            return;
        }

        /// <summary>
        /// 00ddcc.x3fをデコードした、X3Fの1ファイル情報を追加する.imaggeFileInfoに追加したFrame情報を追加
        /// </summary>
        /// <param name="fileInfo"></param>
        public void addX3fFileInfo(ImageFileInfo fileInfo)
        {
            // Appends without checking for duplicates, so adding the same sub-image twice gives
            // two entries.
            this.m_x3fDataList.Add(fileInfo);
            return;
        }

        /// <summary>
        /// ifdEntryに存在するかを調べる
        /// </summary>
        /// <returns></returns>
        private bool existIfdEntry(EmTagID tagId)
        {
            IfdEntry ifdEntry = IfdInfo.findIfdEntry(tagId);
            return ifdEntry != null;
        }

        #endregion

        /// <summary>
        /// 同じクラスのデータのコピー
        /// </summary>
        /// <param name="srcImageFileInfo"></param>
        public void copyFileInfo(ImageFileInfo srcImageFileInfo)
        {
            // Copies by assignment: header, section and IFD members are taken from the source, and
            // the two List members become the very same List objects, so adding to x3fDataList on
            // either instance shows on both. Members not assigned here, such as FileNameBase,
            // DuplicateImage, the two byte orders, IsDortanexImage and usMakerNoteVer, keep this
            // instance's values.
            this.m_fileName = srcImageFileInfo.FileName;
            this.m_byteOrderOffset = srcImageFileInfo.byteOrderOffset;
            this.m_fileHeader = srcImageFileInfo.FileHeader;
            this.m_fileHeaderExtended = srcImageFileInfo.FileHeaderExtended;
            this.m_ifd = srcImageFileInfo.m_ifd;
            this.m_directorySection = srcImageFileInfo.m_directorySection;
            this.m_propertySection = srcImageFileInfo.m_propertySection;
            this.m_fileSize = srcImageFileInfo.m_fileSize;
            this.m_x3fDataList = srcImageFileInfo.m_x3fDataList;
            this.m_targetFrameNumList = srcImageFileInfo.m_targetFrameNumList;
            this.m_headOffset = srcImageFileInfo.m_headOffset;
            this.m_sortNum = srcImageFileInfo.m_sortNum;
            this.m_orgIndex = srcImageFileInfo.m_orgIndex;
            this.m_compose = srcImageFileInfo.m_compose;
            this.m_SaveJpgTiff = srcImageFileInfo.m_SaveJpgTiff;
            this.m_dataformat = srcImageFileInfo.m_dataformat;
            this.DNGCinemaXMPFileName = srcImageFileInfo.DNGCinemaXMPFileName;
            this.X3FF23SPPAddTagFlag = srcImageFileInfo.X3FF23SPPAddTagFlag;
            this.FileMode = srcImageFileInfo.FileMode;
            this.m_bC43SPPAddTag = srcImageFileInfo.m_bC43SPPAddTag;
        }

        /// <summary>
        /// 閲覧できる限界のイメージサイズを超えていないかのチェック
        /// </summary>
        /// <returns></returns>
        public bool getImageLimitStatus()
        {
            // Estimates the decoded size as width times height times 3 bytes and returns false
            // once that reaches the fixed limit below. File types not handled by any branch keep
            // SKSizeI.Empty, give a product of 0 and return true.
            SKSizeI imageSize = SKSizeI.Empty;

            if (this.FileType == EmFileType.FOVb || this.FileType == EmFileType.FOVi)
            {
                // For FOVb and FOVi both dimensions come from the header rather than from tags.
                imageSize = new SKSizeI((int)this.FileHeader.imageRows, (int)this.FileHeader.imageColumns);
            }
            else if (this.FileType == EmFileType.JPEG)
            {
                FileIOJpgInfo fileIOJpgInfo = new FileIOJpgInfo();
                // The JPEG size is read from the file itself through FileIOJpgInfo, not from
                // stored tags.
                imageSize = fileIOJpgInfo.getJpegImageSize(this.FileName);
            }
            else if (this.FileType == EmFileType.TIFF)
            {
                ushort uiWidth = 0;
                ushort uiHeight = 0;
                this.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref uiWidth);
                this.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref uiHeight);
                imageSize.Width = (int)uiWidth;
                imageSize.Height = (int)uiHeight;
            }
            else if (this.FileType == EmFileType.DNG_Process6_Still ||
                this.FileType == EmFileType.DNG_Process6_Frame ||
                this.FileType == EmFileType.DNG_Process6_Cinema)
            {
                ushort uiWidth = 0;
                ushort uiHeight = 0;
                FileIODngProcess6RawImage dngProcess6RawImage = new FileIODngProcess6RawImage();
                // The tag ids holding the raw width and height are chosen by
                // FileIODngProcess6RawImage from this instance, then read as ushort values.
                EmTagID tagRawWidth = dngProcess6RawImage.getTagIDRawWidth(this);
                getTagValue(tagRawWidth, ref uiWidth);
                EmTagID tagRawHeight = dngProcess6RawImage.getTagIDRawHeight(this);
                getTagValue(tagRawHeight, ref uiHeight);
                imageSize.Width = (int)uiWidth;
                imageSize.Height = (int)uiHeight;
            }

            // Example: 10000 by 7000 gives 210,000,000, which reaches the limit and returns false;
            // 6000 by 4000 gives 72,000,000 and returns true.
            if (imageSize.Width * imageSize.Height * 3 >= 188743680)
            {
                return false;
            }
            return true;
        }

        /// ソート
        public int CompareTo(object obj)
        {
            // A null argument sorts before this instance, items compare by SortNum alone, and an
            // object of another type throws ArgumentException.
            if (obj == null)
            {
                return 1;
            }

            ImageFileInfo item = obj as ImageFileInfo;
            if (item != null)
            {
                return SortNum.CompareTo(item.SortNum);
            }
            else
            {
                throw new ArgumentException("Object is not a ImageFileInfo");
            }
        }
        /// <summary>
        /// 小数点型式の値の取得
        /// </summary>
        /// <param name="clsImageFileInfo"></param>
        /// <param name="uiId"></param>
        /// <param name="fRet"></param>
        /// <returns></returns>
        public EmReturn getTagValueCustomFloat<T>(ImageFileInfo clsImageFileInfo, EmTagID uiId, ref T fRet)
        {
            // Converts the incoming T to float, runs the float overload, then converts the float
            // back to T. Example: with T as double and a RATIONAL tag of 1/4, fRet returns as
            // 0.25.
            float fValue = Convert.ToSingle(fRet);
            EmReturn ret = getTagValueCustomFloat(clsImageFileInfo, uiId, ref fValue);
            // On an NG path fValue still holds the converted input, so fRet comes back as its
            // original value rounded through float.
            fRet = (T)Convert.ChangeType(fValue, typeof(T));
            return ret;
        }
        /// <summary>
        /// Turns one tag into a float, with the entry's fieldType choosing which getTagValue
        /// overload reads it. Values come from clsImageFileInfo, not from this; this is used only
        /// for stringParseFloat. Returns NG, leaving fRet unchanged, when the tag is absent or its
        /// type is NON, LONG, UNDEFINED or SLONG.
        /// </summary>
        public EmReturn getTagValueCustomFloat(
            ImageFileInfo clsImageFileInfo,
            EmTagID uiId,
            ref float fRet)
        {
            string sGetValue = null;
            byte ucGetValue = 0;
            double dGetValue = 0;
            float fGetValue = 0;
            // uiGetValue receives the SRATIONAL pair and iGetValue the RATIONAL pair; both start
            // as two zeros, so a pair the read leaves untouched has a zero denominator and yields
            // 0.
            int[] uiGetValue = new int[2];
            int[] iGetValue = new int[2];
            short sGetValue2 = 0;
            ushort uiGetValue2 = 0;
            EmReturn emRet = EmReturn.OK;
            IfdEntry ifdEntry = clsImageFileInfo.fineIfdEntry(uiId);
            if (ifdEntry == null)
            {
                return EmReturn.NG;
            }
    
            switch (ifdEntry.fieldType)
            {
                case EmFieldType.ASCII:
                case EmFieldType.UNICODE:
                    {
                        // Text is first given to DortanexPhotoProUtility.floatParse; if that
                        // reports failure or throws, stringParseFloat removes a label up to the
                        // first ':' and a sign, then parses the rest.
                        clsImageFileInfo.getTagValue(uiId, ref sGetValue);
                        try
                        {
                            if (!DortanexPhotoProUtility.floatParse(sGetValue, ref fRet ))
                            {
                                fRet = this.stringParseFloat(sGetValue);
                            }
                        }
                        catch (Exception)
                        {
                            fRet = this.stringParseFloat(sGetValue);
                        }
                        break;
                    }
                case EmFieldType.BYTE:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref ucGetValue);
                        fRet = ucGetValue;
                        break;
                    }
                case EmFieldType.DFLOAT:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref dGetValue);
                        // The cast rounds the double to float precision.
                        fRet = (float)dGetValue;
                        break;
                    }
                case EmFieldType.FLOAT:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref fGetValue);
                        fRet = fGetValue;
                        break;
                    }
                case EmFieldType.RATIONAL:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref iGetValue);
                        fRet = 0.0f;
                        // A zero denominator yields 0 instead of infinity or NaN. Example: 3/2
                        // gives 1.5 and 5/0 gives 0.
                        if (iGetValue[1] != 0)
                        {
                            fRet = (float)iGetValue[0] / (float)iGetValue[1];
                        }
                        break;
                    }
                case EmFieldType.SBYTE:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref ucGetValue);
                        fRet = ucGetValue;
                        break;
                    }
                case EmFieldType.SHORT:
                    {
                        // SHORT is read as an unsigned 16-bit value, so the result lies between 0
                        // and 65535.
                        clsImageFileInfo.getTagValue(uiId, ref uiGetValue2);
                        fRet = uiGetValue2;
                        break;
                    }
                case EmFieldType.SRATIONAL:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref uiGetValue);
                        fRet = 0.0f;
                        // Uses the same zero-denominator rule as RATIONAL, on signed parts; for
                        // example -1/3 gives about -0.333.
                        if (uiGetValue[1] != 0)
                        {
                            fRet = (float)uiGetValue[0] / (float)uiGetValue[1];
                        }
                        break;
                    }
                case EmFieldType.SSHORT:
                    {
                        clsImageFileInfo.getTagValue(uiId, ref sGetValue2);
                        fRet = sGetValue2;
                        break;
                    }
                // These types carry nothing this method converts, so it returns NG before fRet is
                // written.
                case EmFieldType.NON:
                case EmFieldType.LONG:
                case EmFieldType.UNDEFINED:
                case EmFieldType.SLONG:
                    {
                        return EmReturn.NG;
                    }
            }
            // emRet is never reassigned, so every case that reaches this point returns OK.
            return emRet;
        }
        /// <summary>
        /// Drops everything up to and including the first ':', handles a leading '+' or '-' itself,
        /// then parses the rest with floatParse. Example: "EV:-1.5" loses "EV:", the '-' is
        /// removed, 1.5 is parsed and negated to -1.5.
        /// </summary>
        private float stringParseFloat(string sValue)
        {
            float fRetValue = 0.0f;
            // With no ':' IndexOf gives -1, so the Remove below removes zero characters and the
            // whole string is kept.
            int startIndex_colon = sValue.IndexOf(':');
            sValue = sValue.Remove(0, startIndex_colon + 1);
            if (sValue.StartsWith("+"))
            {
                sValue = sValue.Remove(0, 1);
                DortanexPhotoProUtility.floatParse(sValue, ref fRetValue );
            }
            else if (sValue.StartsWith("-"))
            {
                sValue = sValue.Remove(0, 1);
                DortanexPhotoProUtility.floatParse(sValue, ref fRetValue );
                fRetValue *= -1;
            }
            else
            {
                DortanexPhotoProUtility.floatParse(sValue, ref fRetValue );
            }
            return fRetValue;
        }

        /// <summary>
        /// 要求タイプ毎にアスペクト比を決める
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="orgAspectRatio">orgの展開情報の推奨Asoect</param>
        /// <returns></returns>
        public E_ASPECT_RATIO_SETTING getAspectRatioForReequestProcess(ImageFileInfo imageFileInfo, E_ASPECT_RATIO_SETTING orgAspectRatio)
        {
            // Starts from the caller's suggested setting and overrides it by file type, reading
            // imageFileInfo rather than this. DNG_Process6_Frame is always forced to
            // ASPECT_RATIO_CROP; DNG_Process6_Still and FOVb adjust the setting from tags or
            // DataFormat; any other type returns the suggestion unchanged.
            E_ASPECT_RATIO_SETTING aspectRatio = orgAspectRatio;
            if (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame)
            {
                aspectRatio = E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP;
            }
            else if (imageFileInfo.FileType == EmFileType.DNG_Process6_Still)
            {
                // Looks up the suggested setting in Const.ASPECT_STRING_DATAS; its isDcCrop flag
                // steers both checks that follow.
                Const.AspectData aspectData = Const.ASPECT_STRING_DATAS.Find(data => data.Aspect == orgAspectRatio);
                if (!aspectData.isDcCrop)
                {
                    // The entry is taken straight from IfdInfo.list and is null when the key is
                    // absent. A positive element 2 of its Value switches the result to
                    // ASPECT_RATIO_CROP45_DCCROP_OFF; an absent entry or a zero leaves the setting
                    // as suggested.
                    IfdEntry ifdEntry = imageFileInfo.IfdInfo.list.ContainsKey(524431u) ? imageFileInfo.IfdInfo.list[524431u] : null;
                    bool isDisable = ifdEntry != null && ((byte)ifdEntry.Value[2] > 0);
                    //DCクロップOFFを検知
                    aspectRatio = isDisable ? E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45_DCCROP_OFF : aspectRatio;
                }

                ushort[] processVersion = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref processVersion);
                // processVersion starts zeroed, so only a first element of 7 read from
                // TAG_PROCESS_VERSION, together with an isDcCrop setting, gives
                // ASPECT_RATIO_CROP45. Otherwise the result of the check above stands.
                aspectRatio = (processVersion[0] == 7 && aspectData.isDcCrop) ? E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45 : aspectRatio;
            }
            else if (imageFileInfo.FileType == EmFileType.FOVb)
            {
                // ASPECT_RATIO_16_9_DCCROP_OFF maps to CROP45 and ASPECT_RATIO_16_9_DN_DCCROP_OFF
                // to CROP45_DCCROP_OFF. The first mapping never produces the second one's input,
                // so the two do not chain.
                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.ASPECT_RATIO_16_9_DCCROP_OFF ? E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45 : aspectRatio;
                aspectRatio = aspectRatio == E_ASPECT_RATIO_SETTING.ASPECT_RATIO_16_9_DN_DCCROP_OFF ? E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45_DCCROP_OFF : aspectRatio;

                uint imageDataFormat = imageFileInfo.DataFormat;
                // Values 35 to 38 are the emDataFormat SONIC codes from FileIOComDefine. For
                // these, orgAspectRatio, not the remapped value, is tested with
                // isAspectRatioDCCropON, and a match forces ASPECT_RATIO_CROP45. Other formats
                // keep the remapped value.
                switch (imageDataFormat)
                {
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                        aspectRatio = DortanexPhotoProUtility.isAspectRatioDCCropON(orgAspectRatio) ? E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45 : aspectRatio;
                        break;
                    default:
                        break;
                }
            }
            return aspectRatio;
        }

        /// <summary>
        /// 要求タイプ毎にアスペクト比を決める
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public E_ASPECT_RATIO_SETTING getAspectRatioFromFileInit(ImageFileInfo imageFileInfo, uint sppaGroup)
        {
            // Reads the aspect byte from the tag id formed by OR-ing sppaGroup into
            // TAG_ASPECT_RATIO_INFO and returns it as the enum when the file type accepts that
            // value. Otherwise it derives a crop setting from the TAG_LENS_ZOOM_TYPE entry. The
            // byte starts at 0, which is what the checks below see if the read leaves it
            // unchanged.
            byte sppaAspectRatio = 0;
            imageFileInfo.getTagValue((EmTagID)(sppaGroup | DORTANEX.TAGID.TAG_ASPECT_RATIO_INFO), ref sppaAspectRatio);

            if (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame ||
                imageFileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                // Frame and Cinema files return the stored byte only when it is 2 or 9; any other
                // value falls through to the zoom-type fallback.
                if (sppaAspectRatio == 2 ||
                    sppaAspectRatio == 9)
                {
                    return (E_ASPECT_RATIO_SETTING)sppaAspectRatio;
                }
            }
            // Still files accept any non-zero byte as the enum value; 0 falls through.
            if (imageFileInfo.FileType == EmFileType.DNG_Process6_Still &&
                sppaAspectRatio > 0)
            {
                return (E_ASPECT_RATIO_SETTING)sppaAspectRatio;
            }

            // The entry is looked up directly in IfdInfo.list and is null when the key is absent;
            // a positive element 2 of its Value selects a DCCROP_OFF variant below.
            IfdEntry ifdEntry = imageFileInfo.IfdInfo.list.ContainsKey(DORTANEX.TAGID.TAG_LENS_ZOOM_TYPE) ? imageFileInfo.IfdInfo.list[DORTANEX.TAGID.TAG_LENS_ZOOM_TYPE] : null;
            if (imageFileInfo.FileType == EmFileType.DNG_Process6_Still)
            {
                // Still files fall back to CROP45 or CROP45_DCCROP_OFF, and every other type, FOVb
                // included, to CROP or CROP_DCCROP_OFF. Example: a Frame file whose aspect byte is
                // 5 and whose zoom entry has element 2 equal to 1 returns
                // ASPECT_RATIO_CROP_DCCROP_OFF.
                sppaAspectRatio = ifdEntry != null && ((int)ifdEntry.Value[2] > 0) ? (byte)E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45_DCCROP_OFF : (byte)E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP45;
            }
            else
            {
                sppaAspectRatio = ifdEntry != null && ((int)ifdEntry.Value[2] > 0) ? (byte)E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP_DCCROP_OFF : (byte)E_ASPECT_RATIO_SETTING.ASPECT_RATIO_CROP;
            }

            return (E_ASPECT_RATIO_SETTING)sppaAspectRatio;
        }
    }
}
