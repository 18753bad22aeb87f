/*! @file:   FileIOUtility.cs
*   @brief:  ファイルＩＯマネージャーユーティリティ関連定義.
*/

using Dortanex.PhotoPro.Common;
using static Dortanex.PhotoPro.Common.Const;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DORTANEX File ユーティリティ
    /// </summary>
    public class FileIOUtility
    {
        #region ■変数、定数宣言

        /// <summary>
        /// Process name returned by ExeProcessName; it is a const with no setter, so every caller
        /// sees the same fixed string.
        /// </summary>
        private const string m_stExeProcessName = "DORTANEX_PhotoPro6";

        /// <summary>
        /// Read-only static accessor. Every method in this class is static as well, so no instance
        /// is needed and the empty public constructor is never required.
        /// </summary>
        public static string ExeProcessName
        {
            get { return m_stExeProcessName; }
        }

        #endregion

        #region ■コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public FileIOUtility()
        {
        }

        #endregion

        #region ■メソッド

        /// <summary>
        /// Exifデータを文字列配列の形で取得する.
        /// </summary>
        /// <param name="imagefileinfo">ファイル情報</param>
        /// <param name="tagId"></param>
        /// <returns>Exifデータ列（タグ値部に複数の値が入っている場合は，複数の文字列が入って戻る</returns>
        public static string[] getStringExifData(ImageFileInfo imagefileinfo, EmTagID tagId)
        {
            // Stays null unless three things hold: the tag exists, its field type is one of the
            // handled cases, and the typed read returns OK. Callers must therefore test for null
            // rather than for an empty array.
            string[] retString = null;

            // The entry is looked up first only to learn its field type. The value itself is then
            // read again through getTagValue into a variable of the matching type.
            IfdEntry entry = imagefileinfo.fineIfdEntry(tagId);
            if (entry == null)
            {
                return retString;
            }
            // Scalar types (BYTE, SBYTE, LONG, SLONG, FLOAT, DFLOAT and the two string types)
            // produce a one-element array. SHORT, RATIONAL, UNDEFINED, SSHORT and SRATIONAL are
            // read as arrays and produce one string per element. Any other field type falls
            // through, and the method returns null.
            switch (entry.fieldType)
            {
                case EmFieldType.BYTE:
                    byte val09 = 0;
                    if (imagefileinfo.getTagValue(tagId, ref val09) == EmReturn.OK)
                    {
                        retString = new string[1] { val09.ToString() };
                    }
                    break;

                case EmFieldType.ASCII:
                case EmFieldType.UNICODE:
                    string val02 = null;

                    // ASCII and UNICODE share one branch, and the string is placed in the result
                    // as read, with no trimming or conversion.
                    if (imagefileinfo.getTagValue(tagId, ref val02) == EmReturn.OK)
                    {
                        retString = new string[1] { val02 };
                    }
                    break;

                case EmFieldType.SHORT:
                    ushort[] val03 = null;

                    // Each ushort becomes its decimal text, so a stored {1, 3} yields {"1", "3"}.
                    // A zero-length array from the read yields an empty string array rather than
                    // null.
                    if (imagefileinfo.getTagValue(tagId, ref val03) == EmReturn.OK)
                    {
                        retString = new string[val03.Length];
                        for (int iLop = 0; iLop < val03.Length; iLop++)
                        {
                            retString[iLop] = val03[iLop].ToString();
                        }
                    }
                    break;

                case EmFieldType.LONG:
                    uint val04 = 0;

                    if (imagefileinfo.getTagValue(tagId, ref val04) == EmReturn.OK)
                    {
                        retString = new string[1] { val04.ToString() };
                    }
                    break;

                case EmFieldType.RATIONAL:
                    // Every element of the returned uint array is converted on its own, with no
                    // division into a fraction. An array {72, 1} therefore comes back as {"72",
                    // "1"}.
                    uint[] val05 = null;
                    if (imagefileinfo.getTagValue(tagId, ref val05) == EmReturn.OK)
                    {
                        retString = new string[val05.Length];

                        for (int iLop = 0; iLop < val05.Length; iLop++)
                        {
                            retString[iLop] = val05[iLop].ToString();
                        }
                    }
                    break;
                case EmFieldType.SBYTE:
                    sbyte val01 = 0;

                    if (imagefileinfo.getTagValue(tagId, ref val01) == EmReturn.OK)
                    {
                        retString = new string[1] { val01.ToString() };
                    }
                    break;

                case EmFieldType.UNDEFINED:
                    byte[] val06 = null;
                    // UNDEFINED bytes are rendered as one decimal number per byte, not as
                    // characters, so bytes 0x30 0x32 give {"48", "50"}.
                    if (imagefileinfo.getTagValue(tagId, ref val06) == EmReturn.OK)
                    {
                        retString = new string[val06.Length];

                        for (int iLop = 0; iLop < val06.Length; iLop++)
                        {
                            retString[iLop] = val06[iLop].ToString();
                        }
                    }
                    break;

                case EmFieldType.SSHORT:
                    short[] val07 = null;
                    if (imagefileinfo.getTagValue(tagId, ref val07) == EmReturn.OK)
                    {
                        retString = new string[val07.Length];

                        for (int iLop = 0; iLop < val07.Length; iLop++)
                        {
                            retString[iLop] = val07[iLop].ToString();
                        }
                    }
                    break;

                case EmFieldType.SLONG:
                    int val08 = 0;
                    if (imagefileinfo.getTagValue(tagId, ref val08) == EmReturn.OK)
                    {
                        retString = new string[1] { val08.ToString() };
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    // Signed rationals follow the same per-element rule as RATIONAL and keep the
                    // minus sign, so {-1, 3} gives {"-1", "3"}.
                    int[] val010 = null;
                    if (imagefileinfo.getTagValue(tagId, ref val010) == EmReturn.OK)
                    {
                        retString = new string[val010.Length];

                        for (int iLop = 0; iLop < val010.Length; iLop++)
                        {
                            retString[iLop] = val010[iLop].ToString();
                        }
                    }
                    break;
                case EmFieldType.FLOAT:
                    float val011 = 0;
                    if (imagefileinfo.getTagValue(tagId, ref val011) == EmReturn.OK)
                    {
                        // float.ToString() with no format uses the current culture, so the decimal
                        // separator in the text can differ between machines. The DFLOAT branch
                        // behaves the same way.
                        retString = new string[1] { val011.ToString() };
                    }
                    break;

                case EmFieldType.DFLOAT:
                    double val012 = 0;
                    if (imagefileinfo.getTagValue(tagId, ref val012) == EmReturn.OK)
                    {
                        retString = new string[1] { val012.ToString() };
                    }
                    break;
            }

            return retString;
        }

        /// <summary>
        /// 圧縮率の値を取得します.
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="value">値</param>
        /// <returns>圧縮率の値</returns>
        /// <remarks>true:圧縮 false:非圧縮</remarks>
        public static bool getFileTag_BwValue(ImageFileInfo imageFileInfo, ref uint value)
        {
            bool bRet = false;
            // Flag bit 0x02 is tested only for Dortanex and FOVi images, with the header mark bits
            // read before the plain mark bits. value may be written even when the method returns
            // false.
            if (imageFileInfo.IsDortanexImage || imageFileInfo.FileType == EmFileType.FOVi)
            {
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref value))
                {
                    bRet = true;
                }
                else
                {
                    if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref value))
                    {
                        bRet = true;
                    }
                }

                // Only bit 0x02 of the mark value decides the result: 0x03 or 0x02 returns true,
                // while 0x01 or 0x00 returns false.
                if (bRet)                   //値が存在した
                    if ((value & 0x02) != 0)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// マークビットの値を取得します.
        /// </summary>
        /// <returns>マークビットの値</returns>
        public static bool getFileTagMarkValue(ImageFileInfo imageFileInfo, ref uint value)
        {
            // Uses the same two-step read as getFileTag_BwValue but without the bit test. The
            // header mark-bit tag wins and the plain mark-bit tag is the fallback. For other image
            // kinds nothing is read and false is returned.
            bool bRet = false;
            if (imageFileInfo.IsDortanexImage || imageFileInfo.FileType == EmFileType.FOVi)
            {
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref value))
                {
                    bRet = true;
                }
                else
                {
                    if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref value))
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// マークビットの値を設定します.
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="value">値</param>
        /// <returns>設定したファイルタグの種類</returns>
        public static EmTagID setFileTagMarkValue(ImageFileInfo imageFileInfo, uint value)
        {
            // NON tells the caller that nothing was written, either because the file kind does not
            // qualify or because both writes failed.
            EmTagID ret = EmTagID.NON;

            if (imageFileInfo.IsDortanexImage || imageFileInfo.FileType == EmFileType.FOVi)
            {
                // At most one tag is written. A successful header write stops there, and the plain
                // mark-bit tag is tried only when that write fails, so the returned ID names the
                // tag that now holds value.
                if (EmReturn.OK == imageFileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, value))
                {
                    ret = EmTagID.TAG_HEAD_MARK_BITS;
                }
                else
                {
                    if (EmReturn.OK == imageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, value))
                    {
                        ret = EmTagID.TAG_MARKBITS;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// サムネイル画像サイズの計算
        /// </summary>
        /// <param name="iHeight">画像の高さ</param>
        /// <param name="iWidth">画像の幅</param>
        /// <param name="iResizeHeightOut">画像の高さ格納用</param>
        /// <param name="iResizeWidthOut">画像の幅格納</param>
        public static void calculationThumbnailImageRatio(double dResizeCalcuBase, int iWidth, int iHeight, ref int iResizeWidthOut, ref int iResizeHeightOut, bool bX3FThumb)
        {
            // Working copies are kept in double so the aspect formulas below keep their fractions
            // until the final truncation to int.
            double resizeWidth = iWidth;
            double resizeHeight = iHeight;
            bool isVertical = false;

            // Strictly taller images use height as the long side; square and landscape images take
            // the width path. Only the long side is capped at dResizeCalcuBase, and it is left as
            // is when it is already smaller.
            if (iWidth < iHeight)
            {
                isVertical = true;
                if (resizeHeight > dResizeCalcuBase)
                {
                    resizeHeight = dResizeCalcuBase;
                }
            }
            else
            {
                if (resizeWidth > dResizeCalcuBase)
                {
                    resizeWidth = dResizeCalcuBase;
                }
            }

            // The aspect is classified from the original size, not the capped one, and always with
            // the long side passed first. A 4000x6000 portrait is therefore classified like a
            // 6000x4000 landscape.
            E_ASPECT_RATIO_SETTING eAspect = E_ASPECT_RATIO_SETTING.ASPECT_3_2;
            if (isVertical)
            {
                eAspect = DortanexPhotoProUtility.getAspectRateFromCropPos((UInt16)iHeight, (UInt16)iWidth, 0, 0);
            }
            else
            {
                eAspect = DortanexPhotoProUtility.getAspectRateFromCropPos((UInt16)iWidth, (UInt16)iHeight, 0, 0);
            }

            // アスペクト比に応じて、サイズを計算
            if (isVertical)
            {
                // The portrait branch derives width from the capped height. Example: a height
                // capped to 640 with ASPECT_3_2 gives 640 / 3 * 2 = 426.67, stored as 426.
                switch (eAspect)
                {
                    case E_ASPECT_RATIO_SETTING.ASPECT_21_9:
                        resizeWidth = (resizeHeight / 21) * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_16_9:
                        resizeWidth = (resizeHeight / 16) * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_3_2:
                        resizeWidth = (resizeHeight / 3) * 2;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_4_3:
                        resizeWidth = (resizeHeight / 4) * 3;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_7_5:
                        // This ratio uses the factor 5.65 rather than 5, so a long side of 700
                        // gives 700 / 7 * 5.65 = 565.
                        resizeWidth = (resizeHeight / 7) * 5.65;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_A_SIZE:
                        // Divides by 1.41, so a long side of 640 gives 453.9, truncated to 453.
                        resizeWidth = resizeHeight / 1.41;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_1_1:
                        resizeWidth = resizeHeight;
                        break;
                    // Any aspect not listed above is treated as 3:2.
                    default:
                        resizeWidth = (resizeHeight / 3) * 2;
                        break;

                }
            }
            else
            {
                // The landscape and square branch derives height from the capped width. Example:
                // 6000x4000 with base 640 gives width 640, and for ASPECT_16_9 a height of 640 /
                // 16 * 9 = 360.
                switch (eAspect)
                {
                    case E_ASPECT_RATIO_SETTING.ASPECT_21_9:
                        resizeHeight = (resizeWidth / 21) * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_16_9:
                        resizeHeight = (resizeWidth / 16) * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_3_2:
                        resizeHeight = (resizeWidth / 3) * 2;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_4_3:
                        resizeHeight = (resizeWidth / 4) * 3;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_7_5:
                        resizeHeight = (resizeWidth / 7) * 5.65;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_A_SIZE:
                        resizeHeight = resizeWidth / 1.41;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_1_1:
                        resizeHeight = resizeWidth;
                        break;
                    default:
                        resizeHeight = (resizeWidth / 3) * 2;
                        break;

                }
            }

            // The casts truncate toward zero, so both outputs are rounded down rather than to the
            // nearest integer.
            iResizeWidthOut = (int)resizeWidth;
            iResizeHeightOut = (int)resizeHeight;
        }

        /// <summary>
        /// サムネイル画像PRIEVIEW開始位置の取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="startOffset">開始位置</param>
        /// <param name="length">サムネイル長</param>
        /// <param name="type">拡張子</param>
        public static void getThumbnailImageAdr(string fileName, ref UInt32 startOffset, ref UInt32 length, EmFileType type)
        {
            // A fresh ImageFileInfo is filled just for this lookup. The read's return code is kept
            // in ret but not tested; the length test below is what decides whether anything is
            // output.
            ImageFileInfo fileInfo = new ImageFileInfo();
            EmReturn ret = readFileInfoStatic(fileName, fileInfo, type);
            UInt32 tempStartOffset = 0;
            UInt32 tempLength = 0;

            // JPEG thumbnails are located by the first-IFD JPEG interchange offset and length
            // tags. Every other type uses the first-IFD strip offset and byte count tags.
            if (type == EmFileType.JPEG)
            {
                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref tempStartOffset);
                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref tempLength);
            }
            else
            {
                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_STRIPOFFSETS, ref tempStartOffset);
                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_STRIPBYTECOUNTS, ref tempLength);
            }

            // With a zero length both outputs keep exactly the values the caller passed in, so
            // callers should preset them if they need to detect that nothing was found.
            if (0 != tempLength)
            {
                // Tag offsets are relative to the byte-order mark, so byteOrderOffset is added to
                // turn them into file offsets, and JPEG subtracts a further 4 bytes. Example: a
                // tag offset of 1000 with byteOrderOffset 12 gives 1008 for JPEG and 1012
                // otherwise.
                if (type == EmFileType.JPEG)
                {
                    startOffset = tempStartOffset + fileInfo.byteOrderOffset - 4;
                }
                else
                {
                    startOffset = tempStartOffset + fileInfo.byteOrderOffset;
                }
                length = tempLength;
            }
        }

        /// <summary>
        /// サムネイル画像PRIEVIEW開始位置の取得
        /// （X3F形式以外をたまに使用）
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="iWidth">横ドット</param>
        /// <param name="iHeight">縦ドット</param>
        public static void getThumbnailImageRatioInformation(string fileName, EmFileType fileType, ref int iWidth, ref int iHeight)
        {
            // The UInt32 locals start at 0 and are copied to the outputs at the end of the try.
            // AVI files, failed reads and unhandled types therefore all report 0 x 0.
            ImageFileInfo fileInfo = new ImageFileInfo();
            UInt32 height = 0;
            UInt32 width = 0;

            try
            {
                // AVI files are not parsed here at all.
                if (fileType != EmFileType.AVI)
                {
                    EmReturn ret = readFileInfoStatic(fileName, fileInfo, fileType);
                    // Any non-OK read leaves width and height at 0.
                    if (EmReturn.OK != ret)
                    {
                        if (EmReturn.NG == ret)
                        {

                        }
                    }
                    else
                    {
                        // JPEG dimensions come from the Exif pixel X and Y dimension tags.
                        if (fileInfo.FileType == EmFileType.JPEG)
                        {
                            fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELYDIMENSION, ref height);
                            fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELXDIMENSION, ref width);
                        }
                        else if (fileInfo.FileType == EmFileType.TIFF)
                        {
                            fileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref height);
                            fileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref width);

                            // TIFF prefers the baseline image width and height tags. If either of
                            // them is 0, both Exif pixel dimension tags are read instead.
                            if (height == 0 || width == 0)
                            {
                                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELYDIMENSION, ref height);
                                fileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELXDIMENSION, ref width);
                            }
                        }
                    }
                }
                // On a normal exit both outputs are always written, overwriting whatever the
                // caller passed in.
                iWidth = (int)width;
                iHeight = (int)height;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on exception alike, clearing the temporary file info.
                fileInfo.Clear();
            }
        }

        /// <summary>
        /// ファイルの内容の情報を読み込みます.
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="fileInfo">ファイルオブジェクトです。各クラスの親クラスです</param>
        /// <returns>リターン</returns>
        public static EmReturn readFileInfoStatic(string fileName, ImageFileInfo fileInfo, EmFileType fileType)
        {
            EmReturn ret = EmReturn.OK;

            #region file ファイルオープン
            // A new reader is opened for each call and closed before the method returns, so
            // callers keep no handle from this method.
            FileIOReadWrite fileRead = new FileIOReadWrite();

            ret = fileRead.openRead(fileName);
            if (ret != EmReturn.OK)
            {
                // On open failure fileInfo is left untouched; not even its FileName is set.
                return ret;
            }
            #endregion

            // Name and size are stored before parsing, so they are set even when the parser or the
            // type switch reports an error.
            fileInfo.FileName = fileName;

            fileInfo.fileSize = fileRead.getFileSize();
            // The type comes from the caller and is written into the header before the switch. The
            // file's content is not used to pick the parser.
            fileInfo.FileHeader.fileType = fileType;

            switch (fileInfo.FileHeader.fileType)
            {
                // FOVb files go to the X3F reader. Its third argument is false here, as is the
                // JPEG reader's.
                case EmFileType.FOVb:
                    FileIOX3ffileInfo fileIOXFT = new FileIOX3ffileInfo();
                    ret = fileIOXFT.readX3fInfo(fileRead, fileInfo, false);
                    break;

                case EmFileType.JPEG:
                    FileIOJpgInfo jpg = new FileIOJpgInfo();
                    //exifヘッダの読み込み開始位置が１６バイトの場合とその他で4バイト違う.
                    ret = jpg.readJpgInfo(fileRead, fileInfo, false);
                    break;

                case EmFileType.TIFF:
                    FileIOTIfInfo fileTiffInfo = new FileIOTIfInfo();
                    ret = fileTiffInfo.readTifInfo(fileRead, fileInfo);
                    break;

                // FOVi, AVI, DNG and any other type are not parsed here and report UNDEINED_TAG,
                // although FileName and fileSize are still filled in.
                default:
                    ret = EmReturn.UNDEINED_TAG;
                    break;
            }

            // The reader is closed after every parser result, whether or not the parse succeeded.
            fileRead.close();

            return ret;
        }

        /// <summary>
        /// プレビュー画像の取得を行います.
        /// </summary>
        /// <param name="imageFileInfo">プレビューファイル取得クラス</param>
        /// <returns>プレビュー画像</returns>
        public static Size GetImageSize(ImageFileInfo imageFileInfo)
        {
            // Width and Height of the result end up holding rows and columns respectively, so the
            // local names read crosswise to the output. The notes below describe the output.
            Size size = Size.Empty;
            UInt32 columns = 0;
            UInt32 rows = 0;

            // For FOVb and FOVi without a rotation tag, or with any rotation other than 90 or 270,
            // Width takes imageRows and Height takes imageColumns. A rotation of 90 or 270 swaps
            // them.
            if (imageFileInfo.FileType == EmFileType.FOVb || imageFileInfo.FileType == EmFileType.FOVi)
            {

                UInt32 value = 0;
                if (imageFileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref value) == EmReturn.OK)
                {
                    if ((90 == value) || (270 == value))
                    {
                        rows = imageFileInfo.FileHeader.imageColumns;
                        columns = imageFileInfo.FileHeader.imageRows;
                    }
                    else
                    {
                        rows = imageFileInfo.FileHeader.imageRows;
                        columns = imageFileInfo.FileHeader.imageColumns;
                    }
                }
                else
                {
                    rows = imageFileInfo.FileHeader.imageRows;
                    columns = imageFileInfo.FileHeader.imageColumns;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.AVI)
            {
                // The AVI size is read by opening the file again. If the open fails, rows and
                // columns stay 0 and the result is 0 x 0.
                EmReturn ret = EmReturn.OK;

                FileIOAviImage aviObj = new FileIOAviImage();
                FileIOReadWrite fileOpe = new FileIOReadWrite();

                ret = fileOpe.openRead(imageFileInfo.FileName);

                if (ret == EmReturn.OK)
                {
                    ret = aviObj.getPhotoInfoDialogAviSize(fileOpe, ref rows, ref columns);
                }
                // close is called whether or not openRead succeeded.
                fileOpe.close();
            }
            else if (imageFileInfo.FileType == EmFileType.JPEG)
            {
                FileIOJpgInfo fileJpegInfo = new FileIOJpgInfo();
                // The size is read from the JPEG stream itself. Exif orientations 5, 6, 7 and 8,
                // which per Exif involve a quarter turn, swap it, so a 6000x4000 image tagged 6 is
                // reported as 4000x6000. Any other or missing orientation keeps the size as read.
                size = fileJpegInfo.getJpegImageSize(imageFileInfo.FileName);

                UInt16 value = 0;
                if (imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref value) == EmReturn.OK)
                {

                    if ((6 == value) || (8 == value)
                        || (7 == value) || (5 == value))
                    {
                        columns = (UInt32)size.Width;
                        rows = (UInt32)size.Height;
                    }
                    else
                    {
                        columns = (UInt32)size.Height;
                        rows = (UInt32)size.Width;
                    }
                }
                else
                {
                    columns = (UInt32)size.Height;
                    rows = (UInt32)size.Width;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.TIFF)
            {
                // TIFF reads the baseline width into value1 and the height into value2 as UInt16,
                // then applies the same orientation 5 to 8 swap as JPEG.
                UInt16 value1 = 0;
                UInt16 value2 = 0;

                imageFileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref value1);
                imageFileInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref value2);

                UInt16 value = 0;
                if (imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref value) == EmReturn.OK)
                {

                    if ((6 == value) || (8 == value)
                        || (7 == value) || (5 == value))
                    {
                        columns = value1;
                        rows = value2;
                    }
                    else
                    {
                        columns = value2;
                        rows = value1;
                    }
                }
                else
                {
                    columns = value2;
                    rows = value1;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.DNG)
            {
                // DNG takes its size from the SUB1 image width and height tags and swaps it
                // through changeWidthHeightFromTagOrientation. Despite the names, iwidth1 holds
                // the width and iwidth2 the height.
                UInt32 iwidth1 = 0;
                UInt32 iwidth2 = 0;

                imageFileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEWIDTH, ref iwidth1);
                imageFileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEHEIGHT, ref iwidth2);

                changeWidthHeightFromTagOrientation(imageFileInfo, ref iwidth1, ref iwidth2);
                rows = iwidth1;
                columns = iwidth2;
            }
            else if ((EmFileType.DNG_Process6_Still == imageFileInfo.FileType)
                || (EmFileType.DNG_Process6_Frame == imageFileInfo.FileType)
                || (EmFileType.DNG_Process6_Cinema == imageFileInfo.FileType))
            {
                uint iwidth1 = 0;
                uint iwidth2 = 0;

                // Process6 DNG reads a two-element valid-pixel size whose tag ID depends on the
                // file. Element 0 is used as the width and element 1 as the height.
                long[] lResult = new long[] { 0, 0 };
                FileIODngProcess6RawImage dngProcess6 = new FileIODngProcess6RawImage();

                imageFileInfo.getTagValue(dngProcess6.getTagIDRawImageValidPixels(imageFileInfo), ref lResult);
                // The (UInt16) cast keeps only the low 16 bits, so values up to 65535 pass through
                // unchanged.
                iwidth1 = (UInt16)lResult[0];
                iwidth2 = (UInt16)lResult[1];

                changeWidthHeightFromTagOrientation(imageFileInfo, ref iwidth1, ref iwidth2);
                rows = iwidth1;
                columns = iwidth2;
            }

            // File types not handled above reach here with rows and columns at 0, giving 0 x 0.
            // The Size filled in the JPEG branch is also overwritten here.
            size.Width = (int)rows;
            size.Height = (int)columns;
            return size;
        }

        /// <summary>
        /// 向きにより、タグの幅と高さを入れ替えて設定を行います。
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void changeWidthHeightFromTagOrientation(ImageFileInfo imageFileInfo, ref UInt32 width, ref UInt32 height)
        {
            // The inputs are copied before any assignment because width and height are ref
            // parameters. Swapping in place without the copies would write the same value to both.
            UInt32 iwidth1 = width;
            UInt32 iwidth2 = height;

            UInt16 value = 0;
            if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref value))
            {

                // Only Exif orientations 5 to 8 swap the pair, so 6000 and 4000 become 4000 and
                // 6000. A missing tag or orientations 1 to 4 leave them unchanged.
                if ((6 == value) || (8 == value) || (7 == value) || (5 == value))
                {
                    height = iwidth1;
                    width = iwidth2;
                }
            }
        }

        /// <summary>
        /// 画像サイズ変更
        /// </summary>
        /// <param name="image">変更対象画像</param>
        /// <param name="width">変更後幅</param>
        /// <param name="height">変更後高さ</param>
        public static void resizeImage(Image image, Int32 width, Int32 height, ref Image newImage)
        {
            int nHeight;
            int nWidth;

            // Only the shrinking path keeps the aspect ratio. An image within the box on both
            // sides is stretched to exactly width x height in the else branch.
            if (image.Width > width || image.Height > height)
            {
                // Landscape images fit to width. Example: 4000x3000 into 640x480 gives 640 and
                // 3000 * 640 / 4000 = 480; the derived side is truncated and is not compared with
                // height again.
                if (image.Width > image.Height)
                {
                    //横基準
                    nWidth = width;
                    nHeight = (int)((double)image.Height * ((double)nWidth / (double)image.Width));
                    newImage = new Bitmap(image, nWidth, nHeight);
                }
                else if (image.Width == image.Height)
                {
                    nWidth = width;
                    nHeight = (int)((double)image.Height * ((double)nWidth / (double)image.Width));
                    newImage = new Bitmap(image, nWidth, nHeight);
                }
                else
                {
                    //縦基準
                    nHeight = height;
                    nWidth = (int)((double)image.Width * ((double)nHeight / (double)image.Height));
                    newImage = new Bitmap(image, nWidth, nHeight);
                }
            }
            else
            {
                // Example: 320x240 with a 640x480 box becomes 640x480, and 300x300 also becomes
                // 640x480, changing its shape.
                nHeight = height;
                nWidth = width;
                // Every branch allocates a new Bitmap into newImage and leaves the source image as
                // it is; disposing either one is up to the caller.
                newImage = new Bitmap(image, nWidth, nHeight);
            }
        }

        /// <summary>
        /// Copy bytes from file to IntPtr and return success or not.
        /// </summary>
        /// <param name="fileRead">File that save target data</param>
        /// <param name="ptr">IntPtr that save readed data</param>
        /// <param name="totalSize">Data size at CamF</param>
        /// <returns>OK or NG</returns>
        public static EmReturn smallByteCopyFromFileToIntPtr(FileIOReadWrite fileRead, IntPtr ptr, Int32 totalSize)
        {
            // Data is moved in 84000-byte chunks. The final part is read into a separate array
            // sized to the remaining count.
            Byte[] rawBytes = new Byte[84000];
            Byte[] tmpBytes = null;
            Int32 variableTotalSize = totalSize;
            EmReturn ret = EmReturn.NG;

            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                Int32 i = 0;
                // Each pass may handle a full chunk and then the tail. Example for 200000 bytes:
                // pass one copies 84000 to offset 0, leaving 116000. Pass two copies 84000 to
                // offset 84000, leaving 32000, then copies those 32000 to offset 200000 - 32000 =
                // 168000.
                while (0 < variableTotalSize)
                {
                    // The test is strictly greater, so a remainder of exactly 84000 skips this
                    // block and is read as the tail instead.
                    if (84000 < variableTotalSize)
                    {
                        ret = fileRead.readBytes(ref rawBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        // Full chunks land at i * 84000. That equals the bytes already copied,
                        // because every earlier pass copied exactly one full chunk and no tail.
                        Marshal.Copy(rawBytes, 0, ptr + i * 84000, 84000);
                        variableTotalSize = variableTotalSize - 84000;
                    }

                    if (84000 >= variableTotalSize)
                    {
                        tmpBytes = new Byte[variableTotalSize];
                        ret = fileRead.readBytes(ref tmpBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        // The tail's destination is computed from what has been consumed,
                        // totalSize minus the remainder, rather than from i.
                        Marshal.Copy(tmpBytes, 0, ptr + (totalSize - variableTotalSize), variableTotalSize);
                        variableTotalSize = variableTotalSize - variableTotalSize;
                    }
                    i++;
                }
                sw.Stop();
                // Logs the chunk buffer size and the elapsed milliseconds. The log is not reached
                // when a read fails and returns early.
                DortanexPhotoProUtility.Log("+*+*+*+* CamF sw_READ_RAW_SIZE(" + rawBytes.Length.ToString() + ").ElapsedMilliseconds" + sw.ElapsedMilliseconds.ToString(), false);
            }
            finally
            {
                rawBytes = null;
                tmpBytes = null;
            }

            // A totalSize of 0 or less skips the loop and still returns OK with nothing read.
            return EmReturn.OK;
        }

        /// <summary>
        /// Loat bitmap from file and related to BitMap class via LockBits.
        /// </summary>
        /// <param name="inputPath">File that save target Bitmap</param>
        /// <param name="outputImage">Output BitMap</param>
        /// <returns>OK or NG</returns>
        /// <exception cref="Exception">For handle throle</exception>
        public static void readCacheBmp(string inputPath, ref Bitmap outputImage, bool bWait)
        {
            BitmapData outputData = null;

            //ロックがたまに掛かるのである程度hilo環境での忖度を行う
            if (bWait)
            {
                // Makes up to 100 lock attempts with a 4 ms sleep after each failure. A bitmap
                // that stays locked is given up after roughly 0.4 s plus the time of the attempts.
                for (int iLop = 0; iLop < 100; iLop++)
                {
                    try
                    {
                        outputData = outputImage.LockBits(
                            new Rectangle(0, 0
                            , outputImage.Width
                            , outputImage.Height)
                            , ImageLockMode.ReadWrite
                            , PixelFormat.Format24bppRgb);
                    }
                    catch
                    {
                        // Clearing outputData after each failure keeps the null test below
                        // meaningful when every attempt fails.
                        Thread.Sleep(4);
                        outputData = null;
                        DortanexPhotoProUtility.Log("get lock failed...", false);
                        continue;
                    }
                    break;
                }
            }
            else
            {
                // Without bWait, a LockBits failure propagates straight to the caller.
                outputData = outputImage.LockBits(
                    new Rectangle(0, 0
                    , outputImage.Width
                    , outputImage.Height)
                    , ImageLockMode.ReadWrite
                    , PixelFormat.Format24bppRgb);
            }
            // outputData is null here only when all retries failed. In that case the
            // cannot-read-file exception is thrown before any file access.
            if (null == outputData)
            {
                DortanexPhotoProException eWarn = new DortanexPhotoProException(E_ErrMsgID.MSG_ERROR_CANNT_READ_FILE);
                throw eWarn;
            }
            Byte[] cacheBytes = new Byte[84000];
            // The bitmap is locked as 24bpp, so each locked row holds Stride bytes, Width * 3
            // rounded up to a multiple of 4. totalSize is the size of the whole locked buffer.
            Int32 totalSize = outputData.Stride * outputData.Height;
            Int32 variableTotalSize = totalSize;

            try
            {
                // A missing file is not an error: the bitmap is unlocked with its pixels
                // unchanged.
                if (System.IO.File.Exists(inputPath))
                {
                    System.IO.FileStream fss = new System.IO.FileStream(inputPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    // The first 54 bytes are read as a BMP file header plus info header. Offset 22
                    // holds the signed height, whose sign gives the row order.
                    Byte[] headerBytes = new Byte[54];
                    fss.Seek(0, System.IO.SeekOrigin.Begin);
                    fss.Read(headerBytes, 0, headerBytes.Length);
                    Int32 imageHeight = BitConverter.ToInt32(headerBytes, 22);
                    headerBytes = null;
                    // A positive height means rows are stored bottom-up. File row i sits at 54 + i
                    // * Stride and is copied to bitmap row Height - 1 - i. Example with Height 3
                    // and Stride 12: file row 2 at offset 78 goes to buffer offset 36 - 36 = 0.
                    if (0 < imageHeight)
                    {
                        fss.Seek(0, System.IO.SeekOrigin.End);
                        Int32 padding = 4 - outputImage.Width * 3 % 4;

                        for (Int32 i = outputImage.Height - 1; i >= 0; i--)
                        {
                            fss.Seek(i * outputData.Stride + 54, System.IO.SeekOrigin.Begin);
                            // The file's rows must have the same padded length as the locked
                            // stride, or these offsets will not line up.
                            fss.Read(cacheBytes, 0, outputData.Stride);
                            Marshal.Copy(cacheBytes, 0, outputData.Scan0 + totalSize - (i + 1) * outputData.Stride, outputData.Stride);
                        }
                    }
                    else
                    {
                        // A zero or negative height means top-down rows. They are read
                        // sequentially from the position left after the 54-byte header, using the
                        // same 84000-byte chunking as smallByteCopyFromFileToIntPtr.
                        Int32 i = 0;

                        while (variableTotalSize > 0)
                        {
                            if (variableTotalSize > 84000)
                            {
                                fss.Read(cacheBytes, 0, cacheBytes.Length);
                                Marshal.Copy(cacheBytes, 0, outputData.Scan0 + i * 84000, 84000);
                                variableTotalSize -= 84000;
                            }

                            if (variableTotalSize <= 84000)
                            {
                                Byte[] tmpBytes = new Byte[variableTotalSize];
                                fss.Read(tmpBytes, 0, tmpBytes.Length);
                                Marshal.Copy(tmpBytes, 0, outputData.Scan0 + (totalSize - variableTotalSize), variableTotalSize);
                                variableTotalSize = variableTotalSize - variableTotalSize;
                                tmpBytes = null;
                            }
                            i++;
                        }
                    }
                    cacheBytes = null;
                    fss.Close();
                    if (null != fss) { fss.Dispose(); fss = null; }
                }
            }
            catch (System.IO.IOException ioex)
            {
                //存在チェックしていてもエラーになることがある(おもにPCスペック的にこっちが早すぎるケース)
                DortanexPhotoProUtility.Log("IOException occurred but ignore. IOEX.Message:" + ioex.Message, false);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and rethrown; the finally block below still
                // unlocks the bitmap.
                DortanexPhotoProUtility.Log("Exception occurred ex.Message:" + ex.Message, false);
                throw ex;
            }
            finally
            {
                // Unlocking in finally keeps the bitmap usable after an IOException. That
                // exception is logged and swallowed above and can leave partially copied pixels.
                if (null != outputData)
                {
                    outputImage.UnlockBits(outputData);
                    outputData = null;
                }
                // Asks the utility to run garbage collection after every call, whether it
                // succeeded or failed.
                DortanexPhotoProUtility.garbageCollect();
            }
        }

        /// <summary>
        /// Copy bytes from file to file and return success or not.
        /// </summary>
        /// <param name="fileRead">File Read</param>
        /// <param name="fileWrite">File that save target data</param>
        /// <param name="totalSize">Data size at CamF</param>
        /// <returns>OK or NG</returns>
        public static EmReturn smallByteCopyFromFileToFile(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, Int32 totalSize)
        {
            Byte[] rawBytes = new Byte[84000];
            Byte[] tmpBytes = null;
            Int32 variableTotalSize = totalSize;
            EmReturn ret = EmReturn.NG;

            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                Int32 i = 0;
                // Uses the same chunk walk as smallByteCopyFromFileToIntPtr, but appends each
                // chunk to fileWrite in order, so the output receives exactly totalSize bytes on
                // success. Example: 100000 bytes are written as 84000 and then 16000 in the same
                // pass.
                while (0 < variableTotalSize)
                {
                    if (84000 < variableTotalSize)
                    {
                        ret = fileRead.readBytes(ref rawBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        // A read or write failure returns at once.
                        ret = fileWrite.writeBytes(rawBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        variableTotalSize = variableTotalSize - 84000;
                    }

                    if (84000 >= variableTotalSize)
                    {
                        tmpBytes = new Byte[variableTotalSize];
                        ret = fileRead.readBytes(ref tmpBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        ret = fileWrite.writeBytes(tmpBytes);
                        if (EmReturn.OK != ret)
                        {
                            return ret;
                        }
                        variableTotalSize = variableTotalSize - variableTotalSize;
                    }
                    i++;
                }
                sw.Stop();
                DortanexPhotoProUtility.Log("+*+*+*+* CamF sw_READ_RAW_SIZE(" + rawBytes.Length.ToString() + ").ElapsedMilliseconds" + sw.ElapsedMilliseconds.ToString(), false);
            }
            finally
            {
                rawBytes = null;
                tmpBytes = null;
            }

            // As with the pointer copy, a totalSize of 0 or less writes nothing and returns OK.
            return EmReturn.OK;
        }

        #region SD1方式情報埋め込み（Dortanex99ハードはXMPに存在しないのでそのハンドル）

        public static bool IsCopyrightSave(ImageFileInfo fileInfo, UInt16 usCopyrightSave, ref IfdEntry entry)
        {
            //04:DortanexXMP側著作権情報タグ
            if (fileInfo.IfdInfo.list.ContainsKey(0x8298))
            {
                //DortanexXMPのタグの値を入れるのが正解
                //CustomSettingから引数が飛んでくる
                if (1 == usCopyrightSave)
                {
                    // With usCopyrightSave equal to 1, the caller's entry reference is replaced by
                    // a new IfdEntry built from the file's own entry.
                    IfdEntry ifd = fileInfo.IfdInfo.list[0x8298];
                    entry = new IfdEntry(ifd);
                }
                else
                {
                    // For any other flag value the caller's entry is changed in place, so it must
                    // be non-null here. A "\0" string is appended to its Value, count and
                    // valueSize are set to 56, and the type is set to ASCII.
                    String strtmp = "\0";
                    entry.Value.Add(strtmp);
                    entry.valueSize = entry.count = 56; //54 + NULL 2
                    entry.fieldType = EmFieldType.ASCII;
                    //エンコーダを動かすためにdummyは入れないと処理が止まってしまうので注意（欠損するが，ここは通る予定がない）
                }
                entry.tagId = 0x8298;     //Copyright
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same contract as IsCopyrightSave but for tag 0x013B, the Exif Artist tag, including the
        /// non-null entry requirement when the flag is not 1.
        /// </summary>
        public static bool IsArtistSave(ImageFileInfo fileInfo, UInt16 usCopyrightSave, ref IfdEntry entry)
        {
            //05:DortanexXMP側アーティスト情報タグ
            if (fileInfo.IfdInfo.list.ContainsKey(0x013b))
            {
                if (1 == usCopyrightSave)
                {
                    IfdEntry ifd = fileInfo.IfdInfo.list[0x013b];
                    entry = new IfdEntry(ifd);
                }
                else
                {
                    String strtmp = "\0";
                    entry.Value.Add(strtmp);
                    entry.valueSize = entry.count = 56; //54 + NULL 2
                    entry.fieldType = EmFieldType.ASCII;
                    //エンコーダを動かすためにdummyは入れないと処理が止まってしまうので注意（欠損するが，ここは通る予定がない）
                }
                entry.tagId = 0x013b;     //Artist
                return true;
            }
            return false;
        }
        #endregion //SD1方式情報埋め込み（Dortanex99ハードはXMPに存在しないのでそのハンドル）


        /// <summary>
        /// Decides whether the maker is the expected one, first from the Exif Make tag and, only if
        /// that read fails, from the property section.
        /// </summary>
        public static bool checkMaker(ImageFileInfo fileinfo)
        {
            string value="";
            if (EmReturn.OK != fileinfo.getTagValue(EmTagID.TAG_MAKE, ref value))
            {
                //XMPのMake情報から
                foreach (PropertySectionEntry entry in fileinfo.Property.entry)
                {
                    if (entry.propName.Equals("CAMMANUF"))
                    {
                        // Case is ignored, but the value must otherwise match exactly, so leading
                        // or trailing spaces make the check fail.
                        if (entry.propValue.Equals("DORTANEX", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
            }
            //Exifのメイカー情報から
            if (!value.Equals("DORTANEX", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        #region 画像の幅高さの計算
        /// <summary>
        /// 画像サイズの計算
        /// </summary>
        /// <param name="ifd">対象ifd</param>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <param name="clsAdjustParam">画像調整情報</param>
        public static void calculateImageSaveSize(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            // Process6 DNG types use table-driven crop sizes. Still uses the image table family,
            // while Frame and Cinema share the frame family.
            if ((EmFileType.DNG_Process6_Frame == imageFileInfo.FileType)
                || (EmFileType.DNG_Process6_Still == imageFileInfo.FileType)
                || (EmFileType.DNG_Process6_Cinema == imageFileInfo.FileType))
            {
                List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> tmpRatioTable;
                if (EmFileType.DNG_Process6_Still == imageFileInfo.FileType)
                {
                    tmpRatioTable = Const.BAYER_IMAGE_DATAS;
                }
                else
                {
                    tmpRatioTable = Const.BAYER_FRAME_DATAS;
                }
                calculateImageSaveSizeDng(ifd, tmpRatioTable, imageFileInfo, ref clsAdjustParam);
            }
            else
            {
                // Other files use V4 when version is at least 0x00040000 or the type is FOVi, and
                // V3 otherwise.
                if (0x00040000 <= imageFileInfo.version || EmFileType.FOVi == imageFileInfo.FileType)
                {
                    calculateImageSaveSizeV4(ifd, imageFileInfo, ref clsAdjustParam);
                }
                else
                {
                    calculateImageSaveSizeV3(ifd, imageFileInfo, ref clsAdjustParam);
                }
            }
        }

        /// <summary>
        /// 保存用の画像サイズを取得します。（DNG版）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public static void calculateImageSaveSizeDng(Ifd ifd, List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> table
            , ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters adjustParam)
        {
            // The scaling rate comes from ifd, while sizes and versions come from imageFileInfo.
            // integer starts at 1 before the read.
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);
            FileIOManager fileIOManager = new FileIOManager();
            UInt16 uiW = 0;
            UInt16 uiH = 0;

            long[] lImageSize = new long[2];
            // The default crop size is read through FileIOManager, which picks the tag ID for this
            // file. Element 0 is the width and element 1 the height, each cut to UInt16.
            imageFileInfo.getTagValue(fileIOManager.getTagIDRawDefaultCropSize(imageFileInfo), ref lImageSize);
            uiW = (UInt16)lImageSize[0];
            uiH = (UInt16)lImageSize[1];

            UInt16 left = 0;
            UInt16 topd = 0;
            UInt16 right = 0;
            UInt16 bottom = 0;

            UInt16[] processVer = new UInt16[4];

            // Only the first element of the process version chooses the table family: 8, 7, or
            // anything else, which includes 0.
            imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref processVer);

            if (8 == processVer[0])
            {
                Dictionary<CropTypeBF, ReadOnlyCollection<ASPECT_CROP_VALUE>> tmpTable = Const.BAYER_BF_IMAGE_NOMAL_DATAS;
                // Crop edges come from the aspect ratio and the base size. Width and height are
                // then the edge differences times the scaling factor, while the stored trimming
                // edges stay unscaled.
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(tmpTable, uiW, uiH, adjustParam.eAspectRatio, ref left, ref topd, ref right, ref bottom);
                float fRate = 1.0f;
                // The factors are NORMAL 1.0, DOUBLE 2.0, HALF 0.5 and MP39 1.4; any other rate
                // keeps 1.0. Example: edges 0 and 6000 with DOUBLE give a width of 12000.
                switch (integer)
                {
                    case (int)EmImageScalingRate.NORMAL:
                        fRate = 1.0f;
                        break;
                    case (int)EmImageScalingRate.DOUBLE:
                        fRate = 2f;
                        break;
                    case (int)EmImageScalingRate.HALF:
                        fRate = 0.5f;
                        break;
                    case (int)EmImageScalingRate.MP39:
                        fRate = 1.4f;
                        break;
                    default:
                        break;
                }
                adjustParam.usWidth = (UInt16)(fRate * (right - left));
                adjustParam.usHeight = (UInt16)(fRate * (bottom - topd));
            }
            else if (7 == processVer[0])
            {
                // Process version 7 uses the crop-zoom tables: the image table for Still and the
                // frame table otherwise.
                Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>> tmpTable;
                if (EmFileType.DNG_Process6_Still == imageFileInfo.FileType)
                {
                    tmpTable = Const.BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS;
                }
                else
                {
                    tmpTable = Const.BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS;
                }
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(tmpTable, uiW, uiH, adjustParam.eAspectRatio, ref left, ref topd, ref right, ref bottom);
                float fRate = 1.0f;
                // Uses the same factor mapping as the version 8 branch, so a 4000-wide crop at
                // HALF gives 2000.
                switch (integer)
                {
                    case (int)EmImageScalingRate.NORMAL:
                        fRate = 1.0f;
                        break;
                    case (int)EmImageScalingRate.DOUBLE:
                        fRate = 2f;
                        break;
                    case (int)EmImageScalingRate.HALF:
                        fRate = 0.5f;
                        break;
                    case (int)EmImageScalingRate.MP39:
                        fRate = 1.4f;
                        break;
                    default:
                        break;
                }
                adjustParam.usWidth = (UInt16)(fRate * (right - left));
                adjustParam.usHeight = (UInt16)(fRate * (bottom - topd));
            }
            else
            {
                Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>> tmpTable;
                if (EmFileType.DNG_Process6_Still == imageFileInfo.FileType)
                {
                    tmpTable = Const.BAYER_IMAGE_NOMAL_DATAS;
                }
                else
                {
                    tmpTable = Const.BAYER_FRAME_NOMAL_DATAS;
                }

                // The crop type is derived from the base size. The rate index falls back to NORMAL
                // when it lies outside the table list, for example a rate of 9 with a four-entry
                // list.
                CropType eCropType = DortanexPhotoProUtility.getCropType(tmpTable, uiW, uiH);
                int tableIdx = (0 <= integer && integer < table.Count) ? integer : (int)EmImageScalingRate.NORMAL;
                // This first lookup yields width and height already at the chosen rate, so no
                // factor is applied here.
                DortanexPhotoProUtility.AspectCropValueToUShort(table[tableIdx][eCropType][(int)adjustParam.eAspectRatio], ref left, ref topd, ref right, ref bottom);
                adjustParam.usWidth = (UInt16)(right - left);
                adjustParam.usHeight = (UInt16)(bottom - topd);

                // The edges are then overwritten from the NORMAL-rate table, so the trimming
                // stored at the end is in unscaled coordinates even when the size above is scaled.
                DortanexPhotoProUtility.AspectCropValueToUShort(table[(int)EmImageScalingRate.NORMAL][eCropType][(int)adjustParam.eAspectRatio], ref left, ref topd, ref right, ref bottom);
                // When checkDngVer replaces the edges for an affected version and aspect, width
                // and height are recomputed from those edges times the rate factor instead of
                // keeping the table's scaled size.
                if (checkDngVer(imageFileInfo, adjustParam.eAspectRatio, uiW, uiH, ref left, ref topd, ref right, ref bottom))
                {
                    float fRate = 1.0f;
                    switch (integer)
                    {
                        case (int)EmImageScalingRate.NORMAL:
                            fRate = 1.0f;
                            break;
                        case (int)EmImageScalingRate.DOUBLE:
                            fRate = 2f;
                            break;
                        case (int)EmImageScalingRate.HALF:
                            fRate = 0.5f;
                            break;
                        case (int)EmImageScalingRate.MP39:
                            fRate = 1.4f;
                            break;
                        default:
                            break;
                    }
                    adjustParam.usWidth = (UInt16)(fRate * (right - left));
                    adjustParam.usHeight = (UInt16)(fRate * (bottom - topd));
                }
            }

            // All three branches end here, so the trimming rectangle is always written together
            // with the size.
            adjustParam.usTrimmingTop = topd;
            adjustParam.usTrimmingRight = right;
            adjustParam.usTrimmingBottom = bottom;
            adjustParam.usTrimmingLeft = left;
        }

        /// <summary>
        /// 保存用の画像サイズを取得します。（V3版）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public static void calculateImageSaveSizeV3(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);
            // Turns the rate into a plain multiplier on the header size; unknown rates give 1.0.
            float saveRate = 1.0f;
            switch (integer)
            {
                case (int)EmImageScalingRate.NORMAL:
                    saveRate = 1.0f;
                    break;
                case (int)EmImageScalingRate.HALF:
                    saveRate = 0.5f;
                    break;
                case (int)EmImageScalingRate.DOUBLE:
                    saveRate = 2f;
                    break;
                case (int)EmImageScalingRate.MP39:
                    {
                        string strJpgQuarity = null;
                        EmReturn eRet = imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref strJpgQuarity);
                        // When reached through calculateImageSaveSize this test is false, because
                        // V3 is chosen only below that version and only for non-FOVi files. MP39
                        // therefore yields 2.0 on that path; 1.4159 requires quality mode "HI" and
                        // a direct call.
                        if (0x00040000 <= imageFileInfo.version || EmFileType.FOVi == imageFileInfo.FileType)
                        {
                            if (EmReturn.OK == eRet && strJpgQuarity == "HI")
                            {
                                saveRate = 1.4159f;
                                break;
                            }
                        }
                        saveRate = 2.0f;	// TIGER_PV_CRISPNESSはハイかロー明確な対応を行ったので、これを前提とする。
                    }
                    break;
                default:
                    saveRate = 1.0f;
                    break;
            }
            // Height is taken from imageColumns and width from imageRows. Math.Round rounds halves
            // to even, so 4613 rows at HALF give 2306.5, stored as a width of 2306.
            clsAdjustParam.usHeight = (UInt16)Math.Round(imageFileInfo.FileHeader.imageColumns * saveRate);
            clsAdjustParam.usWidth = (UInt16)Math.Round(imageFileInfo.FileHeader.imageRows * saveRate);
        }

        /// <summary>
        /// 保存用の画像サイズを取得します。（V４版）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public static void calculateImageSaveSizeV4(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            // Size.Empty is the result when no table matches the header size, in which case
            // usWidth and usHeight become 0.
            Size retSize = Size.Empty;
            // Index 3 serves two purposes for formats other than 41 and 42. It is the reference
            // entry used to recognise the sensor size, and the default aspect index when the
            // trimming matches no entry.
            int tmpIdx = 3;
            UInt32 height = imageFileInfo.FileHeader.imageRows;
            UInt32 width = imageFileInfo.FileHeader.imageColumns;
            // Data formats 41 and 42 use the Tiger crop-on tables, 39 and 40 the Tiger crop-off
            // tables, and all other formats the F23 tables.
            UInt32 dataFormat = imageFileInfo.DataFormat;

            switch (dataFormat)
            {
                case 41:
                case 42:
                    {
                        tmpIdx = 10;// aspect 16:9
                        // The header size is recognised by matching imageRows to the entry's
                        // usRight and imageColumns to its usBottom. The Hi table is tried before
                        // the Lo table.
                        if ((height.CompareTo((uint)Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0) &&
                            (width.CompareTo((uint)Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0))
                        {
                            // The aspect index is derived from the trimming edges already in
                            // clsAdjustParam, so those must be set before this call. A negative
                            // result falls back to 10.
                            tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropONPosFixedHi4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                            if (tmpIdx < 0)
                            {// 対象なし
                                tmpIdx = 10;
                            }
                            retSize = getSaveImageSizeKindV4HiTiger(ifd, tmpIdx, true);
                        }
                        else if ((height.CompareTo((uint)Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0) &&
                            (width.CompareTo((uint)Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0))
                        {
                            tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropONPosFixedLo4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                            if (tmpIdx < 0)
                            {// 対象なし
                                tmpIdx = 10;
                            }
                            retSize = getSaveImageSizeKindV4LoTiger(ifd, tmpIdx, true);
                        }
                    }
                    break;
                case 39:
                case 40:
                    {
                        // Hi
                        if ((height.CompareTo((uint)Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0) &&
                            (width.CompareTo((uint)Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0))
                        {// crop off
                            tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropOFFPosFixedHi4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                            if (tmpIdx < 0)
                            {// 対象なし
                                tmpIdx = 3;
                            }
                            retSize = getSaveImageSizeKindV4HiTiger(ifd, tmpIdx, false);
                        }
                        else if ((height.CompareTo((uint)Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0) &&
                            (width.CompareTo((uint)Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0))
                        {// crop off
                            tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropOFFPosFixedLo4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                            if (tmpIdx < 0)
                            {// 対象なし
                                tmpIdx = 3;
                            }
                            retSize = getSaveImageSizeKindV4LoTiger(ifd, tmpIdx, false);
                        }
                    }
                    break;
                default:
                    {
                        // Unlike the Tiger branches, these compare imageRows and imageColumns
                        // straight from the header rather than through the height and width
                        // locals, which hold the same values.
                        if ((imageFileInfo.FileHeader.imageRows.CompareTo((uint)Const.F23_HI_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0) &&
                            (imageFileInfo.FileHeader.imageColumns.CompareTo((uint)Const.F23_HI_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0))
                        {
                            tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropPosFixedHi(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                            if (tmpIdx < 0)
                            {// 対象なし
                                tmpIdx = 3;
                            }
                            retSize = getSaveImageSizeKindV4Hi(ifd, tmpIdx);
                        }
                        else if (imageFileInfo.FileHeader.imageRows.CompareTo((uint)Const.F23_LO_IMAGE_SIZE_NORMAL[tmpIdx].usRight) == 0)
                        {
                            if (imageFileInfo.FileHeader.imageColumns.CompareTo((uint)Const.F23_LO_IMAGE_SIZE_NORMAL[tmpIdx].usBottom) == 0)
                            {
                                tmpIdx = (int)DortanexPhotoProUtility.getAspectRateFromCropPosFixedLo(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                                if (tmpIdx < 0)
                                {// 対象なし
                                    tmpIdx = 3;
                                }
                                retSize = getSaveImageSizeKindV4Lo(ifd, tmpIdx);
                            }
                        }
                    }
                    break;
            }
            // Only width and height are written; the trimming edges read above are left unchanged.
            clsAdjustParam.usWidth = (UInt16)retSize.Width;
            clsAdjustParam.usHeight = (UInt16)retSize.Height;
        }

        /// <summary>
        /// 情報取得を行います.（Hi用）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="iNum"></param>
        /// <returns></returns>
        private static Size getSaveImageSizeKindV4Hi(Ifd ifd, int iNum)
        {
            // The rate starts at 1 before the read. Casting to EmImageScalingRate lets unknown
            // numbers reach the default branch, which uses the NORMAL table.
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);

            Size retSize = Size.Empty;
            switch ((EmImageScalingRate)integer)
            {
                case EmImageScalingRate.NORMAL:
                    // Each size is right minus left and bottom minus top of the chosen entry, and
                    // iNum must be a valid index into the table.
                    retSize.Width = Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usRight - Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usLeft;
                    retSize.Height = Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usTop;
                    break;
                case EmImageScalingRate.HALF:
                    retSize.Width = Const.F23_HI_IMAGE_SIZE_HALF[iNum].usRight - Const.F23_HI_IMAGE_SIZE_HALF[iNum].usLeft;
                    retSize.Height = Const.F23_HI_IMAGE_SIZE_HALF[iNum].usBottom - Const.F23_HI_IMAGE_SIZE_HALF[iNum].usTop;
                    break;
                case EmImageScalingRate.DOUBLE:
                    retSize.Width = Const.F23_HI_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.F23_HI_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                    retSize.Height = Const.F23_HI_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.F23_HI_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    break;
                case EmImageScalingRate.MP39:
                    retSize.Width = Const.F23_HI_IMAGE_SIZE_S_HI[iNum].usRight - Const.F23_HI_IMAGE_SIZE_S_HI[iNum].usLeft;
                    retSize.Height = Const.F23_HI_IMAGE_SIZE_S_HI[iNum].usBottom - Const.F23_HI_IMAGE_SIZE_S_HI[iNum].usTop;
                    break;
                default:
                    retSize.Width = Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usRight - Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usLeft;
                    retSize.Height = Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.F23_HI_IMAGE_SIZE_NORMAL[iNum].usTop;
                    break;
            }
            return retSize;
        }

        /// <summary>
        /// 情報取得を行います.（Hi Tiger用）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="iNum"></param>
        /// <returns></returns>
        private static Size getSaveImageSizeKindV4HiTiger(Ifd ifd, int iNum, bool isCrop)
        {
            // isCrop picks the crop-on or crop-off table family, and the scaling rate picks the
            // table within it; unknown rates use NORMAL.
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);

            Size retSize = Size.Empty;
            switch ((EmImageScalingRate)integer)
            {
                case EmImageScalingRate.NORMAL:
                    if (isCrop)
                    {
                        retSize.Width = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    else
                    {
                        retSize.Width = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    break;
                case EmImageScalingRate.HALF:
                    if (isCrop)
                    {
                        retSize.Width = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usRight - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usBottom - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    else
                    {
                        retSize.Width = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usRight - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usBottom - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    break;
                case EmImageScalingRate.DOUBLE:
                    if (isCrop)
                    {
                        retSize.Width = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    else
                    {
                        retSize.Width = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    break;
                case EmImageScalingRate.MP39:
                    if (isCrop)
                    {
                        retSize.Width = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usRight - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usBottom - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usTop;
                    }
                    else
                    {
                        retSize.Width = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usRight - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usBottom - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usTop;
                    }
                    break;
                default:
                    if (isCrop)
                    {
                        retSize.Width = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    else
                    {
                        retSize.Width = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        retSize.Height = Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    break;
            }
            return retSize;
        }

        /// <summary>
        /// 情報取得を行います.（Lo用）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="iNum"></param>
        /// <returns></returns>
        private static Size getSaveImageSizeKindV4Lo(Ifd ifd, int iNum)
        {
            // The Lo tables have no separate MP39 table: MP39 shares the DOUBLE table, and NORMAL
            // and unknown rates both use the default branch.
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);

            Size retSize = Size.Empty;
            switch ((EmImageScalingRate)integer)
            {
                case EmImageScalingRate.HALF:
                    retSize.Width = Const.F23_LO_IMAGE_SIZE_HALF[iNum].usRight - Const.F23_LO_IMAGE_SIZE_HALF[iNum].usLeft;
                    retSize.Height = Const.F23_LO_IMAGE_SIZE_HALF[iNum].usBottom - Const.F23_LO_IMAGE_SIZE_HALF[iNum].usTop;
                    break;
                case EmImageScalingRate.DOUBLE:
                case EmImageScalingRate.MP39:
                    retSize.Width = Const.F23_LO_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.F23_LO_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                    retSize.Height = Const.F23_LO_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.F23_LO_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    break;
                default:
                    retSize.Width = Const.F23_LO_IMAGE_SIZE_NORMAL[iNum].usRight - Const.F23_LO_IMAGE_SIZE_NORMAL[iNum].usLeft;
                    retSize.Height = Const.F23_LO_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.F23_LO_IMAGE_SIZE_NORMAL[iNum].usTop;
                    break;
            }
            return retSize;
        }

        /// <summary>
        /// 情報取得を行います.（Lo Tiger用）
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="iNum"></param>
        /// <returns></returns>
        private static Size getSaveImageSizeKindV4LoTiger(Ifd ifd, int iNum, bool isCrop)
        {
            // Uses the same selection as getSaveImageSizeKindV4HiTiger, except that MP39 shares
            // the DOUBLE tables.
            int integer = 1;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref integer);

            Size retSize = Size.Empty;
            switch ((EmImageScalingRate)integer)
            {
                case EmImageScalingRate.NORMAL:
                    {
                        if (isCrop)
                        {
                            retSize.Width = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                        }
                        else
                        {
                            retSize.Width = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                        }
                    }
                    break;
                case EmImageScalingRate.HALF:
                    {
                        if (isCrop)
                        {
                            retSize.Width = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usRight - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usBottom - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usTop;
                        }
                        else
                        {
                            retSize.Width = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usRight - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usBottom - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usTop;
                        }
                    }
                    break;
                case EmImageScalingRate.DOUBLE:
                case EmImageScalingRate.MP39:
                    {
                        if (isCrop)
                        {
                            retSize.Width = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usTop;
                        }
                        else
                        {
                            retSize.Width = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usRight - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usBottom - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usTop;
                        }
                    }
                    break;
                default:
                    {
                        if (isCrop)
                        {
                            retSize.Width = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                        }
                        else
                        {
                            retSize.Width = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                            retSize.Height = Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - Const.TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                        }
                    }
                    break;
            }
            return retSize;
        }

        /// <summary>
        /// ファイルタイプに対応した切り出しデータのテーブルを取得します。
        /// </summary>
        /// <param name="filetype">Fileのタイプ</param>
        /// <returns>該当なし：null</returns>
        public static Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>> getCropNomalSizeDataTables(EmFileType filetype)
        {
            // Returns null for types not in FILE_TYPE_CROP_DATAS, which holds the three Process6
            // DNG types with Frame and Cinema sharing one table. The stored dictionary itself is
            // returned, not a copy.
            if (!FILE_TYPE_CROP_DATAS.ContainsKey(filetype)) { return null; }
            return FILE_TYPE_CROP_DATAS[filetype];
        }

        /// <summary>
        /// ファイルタイプに対応した切り出しズームデータのテーブルを取得します。
        /// </summary>
        /// <param name="filetype">Fileのタイプ</param>
        /// <returns>該当なし：null</returns>
        public static Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>> getCropZoomNomalSizeDataTables(EmFileType filetype)
        {
            // Same lookup over the crop-zoom tables, returning null for any other type.
            if (!FILE_TYPE_CROP_ZOOM_DATAS.ContainsKey(filetype)) { return null; }
            return FILE_TYPE_CROP_ZOOM_DATAS[filetype];
        }


        /// <summary>
        /// <para>F23M7以降のFOVbか判定します。</para>
        /// <para>ImageFileInfoを与えていれば、ファイルからバージョン情報を読み込み、判定します。</para>
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public static bool IsX3fF23Quatoro(ImageFileInfo imageFileInfo)
        {
            // version packs the major value into the top 16 bits and the minor value into the next
            // 16. Example: major 3 and minor 2 give 0x0003000200000000.
            UInt64 version = 0;
            {
                version = imageFileInfo.FileHeader.processMajorVersion * (ulong)0x0001000000000000;
                version += imageFileInfo.FileHeader.processMinorVersion * (ulong)0x0000000100000000;
            }

            // True for the half-open range from the F23M7 version up to, but not including, the
            // Tiger version.
            if (version < ClassImageProcessingConst.ulProcessVersionTiger
                && version >= ClassImageProcessingConst.ulProcessVersionF23M7)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// <para>Tigerのファイルか判定します。</para>
        /// <para>ImageFileInfoを与えていれば、ファイルからバージョン情報を読み込み、判定します。</para>
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public static bool IsX3fF23Tiger(ImageFileInfo imageFileInfo)
        {
            UInt64 version = 0;
            {
                version = imageFileInfo.FileHeader.processMajorVersion * (ulong)0x0001000000000000;
                version += imageFileInfo.FileHeader.processMinorVersion * (ulong)0x0000000100000000;
            }

            // True from the Tiger version up to, but not including, the TIFF16 version.
            if (version >= ClassImageProcessingConst.ulProcessVersionTiger && version < ClassImageProcessingConst.ulProcessVersionTIFF16)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// <para>DNG_Processの6.00.1000.xの切り出し処理がおかしいので、XMPのバージョン情報を使って判定して再計算します。</para>
        /// <para>ファイルからバージョン情報を読み込み、判定します。</para>
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="eAspectRatio"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        public static bool checkDngVer(ImageFileInfo fileInfo, E_ASPECT_RATIO_SETTING eAspectRatio, int baseW, int baseH, ref UInt16 left, ref UInt16 top, ref UInt16 right, ref UInt16 bottom)
        {
            UInt16[] processVer = new UInt16[4];
            fileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref processVer);
            // The four parts are packed 16 bits each, with the first part highest. Example: {6, 0,
            // 1000, 2} gives 0x0006000003E80002.
            UInt64 processVersion = ((UInt64)processVer[0] << 48) | ((UInt64)processVer[1] << 32) | ((UInt64)processVer[2] << 16) | processVer[3];
            return checkDngVer(fileInfo.FileType, processVersion, eAspectRatio, baseW, baseH, ref left, ref top, ref right, ref bottom);
        }
        /// <summary>
        /// <para>DNG_Processの6.00.1000.xの切り出し処理がおかしいので、XMPのバージョン情報を使って判定して再計算します。</para>
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="processVer"></param>
        /// <param name="eAspectRatio"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        public static bool checkDngVer(EmFileType fileType, UInt64 processVer, E_ASPECT_RATIO_SETTING eAspectRatio, int baseW, int baseH, ref UInt16 left, ref UInt16 top, ref UInt16 right, ref UInt16 bottom)
        {
            bool checkflg = false;
            
            // Only Still files qualify, and both bounds are exclusive. {6,0,0,0} equals the lower
            // bound and is rejected, while {6,0,1000,2} is accepted.
            if ((EmFileType.DNG_Process6_Still == fileType)
                && (0x0006000000000000 < processVer && 0x0006010100000000 > processVer))
            {
                // The crop type is taken from the base size against the Still normal table.
                CropType cropType = DortanexPhotoProUtility.getCropType(Const.BAYER_IMAGE_NOMAL_DATAS, baseW, baseH);
                // Only the 7:5 and 15:9 aspects replace the edges and return true. Any other
                // aspect leaves the edges as passed and returns false.
                switch (eAspectRatio)
                {
                    case E_ASPECT_RATIO_SETTING.ASPECT_7_5:
                        DortanexPhotoProUtility.AspectCropValueToUShort( Const.BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER[cropType] , ref left, ref top, ref right, ref bottom);
                        checkflg = true;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_15_9:
                        DortanexPhotoProUtility.AspectCropValueToUShort(Const.BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER_DC[cropType], ref left, ref top, ref right, ref bottom);
                        checkflg = true;
                        break;
                    default:
                        break;
                }
            }
            return checkflg;
        }

        #endregion //画像の幅高さの計算

        #endregion

        #region ■プロパティ

        /// <summary>
        /// ファイルタイプに対応した切り出しデータのテーブルリスト
        /// </summary>
        private static readonly Dictionary<EmFileType, Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> FILE_TYPE_CROP_DATAS = new Dictionary<EmFileType, Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>>()
        {
            { EmFileType.DNG_Process6_Frame, Const.BAYER_FRAME_NOMAL_DATAS },
            { EmFileType.DNG_Process6_Still, Const.BAYER_IMAGE_NOMAL_DATAS },
            { EmFileType.DNG_Process6_Cinema, Const.BAYER_FRAME_NOMAL_DATAS },
        };

        /// <summary>
        /// ファイルタイプに対応した切り出しズームデータのテーブルリスト
        /// </summary>
        private static readonly Dictionary<EmFileType, Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> FILE_TYPE_CROP_ZOOM_DATAS = new Dictionary<EmFileType, Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>>>()
        {
            { EmFileType.DNG_Process6_Frame, Const.BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS },
            { EmFileType.DNG_Process6_Still, Const.BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS },
            { EmFileType.DNG_Process6_Cinema, Const.BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS },
        };

        #endregion //プロパティ

    }
}
