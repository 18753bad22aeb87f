/*
 * Static helpers that link raw image files to the SkiaSharp image pipeline. They read headers and
 * tags through ImageFileInfo and FileIOReadWrite and turn tag values into display sizes, thumbnail
 * locations and print or save dimensions; they also convert, rotate, resize and save SKImage and
 * SKBitmap pixel data. readFileInfoStatic fills an ImageFileInfo according to the given file type;
 * the thumbnail helpers call it, and GetImageSize expects an ImageFileInfo that is already filled.
 * Save-size work starts at calculateImageSaveSize, which dispatches by file type and version to
 * the DNG, V3 or V4 routine; these pick rectangles from the crop tables in Const and write the
 * result into ClassAdjustmentParameters. No field is written after initialization, and the pixel
 * helpers that return an IntPtr allocate unmanaged memory with Marshal.AllocHGlobal and leave its
 * release to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using SkiaSharp;
using static Dortanex.PhotoPro.Common.Const;
using static Dortanex.PhotoPro.Common.DortanexPhotoProUtility;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Every member is static, so callers use the class name directly and never create an instance.
    /// </summary>
    public class FileIOUtility
    {
        // checkDngVerでクロップを上書きするDNG Process6のバージョン範囲（両端を含まない）
        private const ulong DNG_VERSION_PROCESS_6_25 = 0x0006000000000000, DNG_VERSION_PROCESS_7 = 0x0006010100000000;
        #region CONST
        // このＣＬＡＳ内で使用する定数
        private const string m_stExeProcessName = "DORTANEX_PhotoPro6";
        /// <summary>
        /// Exposes the fixed process-name constant above as a read-only static property.
        /// </summary>
        public static string ExeProcessName => m_stExeProcessName;
        #endregion

        /// <summary>
        /// ベンダー毎にファイルタイプごとに対応するクロップデータ
        /// </summary>
        private static readonly Dictionary<EmFileType, Dictionary<Const.CropType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>> FILE_TYPE_CROP_DATAS = new Dictionary<EmFileType, Dictionary<CropType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>>
        {
            { EmFileType.DNG_Process6_Frame, BAYER_FRAME_NOMAL_DATAS},
            { EmFileType.DNG_Process6_Still, BAYER_IMAGE_NOMAL_DATAS},
            { EmFileType.DNG_Process6_Cinema, BAYER_FRAME_NOMAL_DATAS},
        };
        /// <summary>
        /// Like the crop dictionary above, maps each of the three DNG Process6 file types to its
        /// crop-zoom table: Still gets the image table, while Frame and Cinema share the frame
        /// table. getCropZoomNomalSizeDataTables returns null for any type not listed here.
        /// </summary>
        private static readonly Dictionary<EmFileType, Dictionary<CropZoomType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>> FILE_TYPE_CROP_ZOOM_DATAS = new Dictionary<EmFileType, Dictionary<CropZoomType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>>
        {
            { EmFileType.DNG_Process6_Frame, BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS},
            { EmFileType.DNG_Process6_Still, BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS},
            { EmFileType.DNG_Process6_Cinema, BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS},
        };

        /// <summary>
        /// 回転角度種類
        /// </summary>
        public enum RotateFlipType
        {
            /// <summary>回転なし、反転なし</summary>
            RotateNoneFlipNone,
            /// <summary>９０度時計回り回転</summary>
            Rotate90FlipNone,
            /// <summary>１８０度時計回り回転</summary>
            Rotate180FlipNone,
            /// <summary>２７０度時計回り回転</summary>
            Rotate270FlipNone,
            /// <summary>
            /// The FlipX and FlipY variants combine a clockwise rotation with a mirror; RotateFlip
            /// passes them to RotateImg, which mirrors the source before rotating it.
            /// </summary>
            RotateNoneFlipX,
            Rotate90FlipX,
            Rotate180FlipX,
            Rotate270FlipX,
            RotateNoneFlipY,
            Rotate90FlipY,
            Rotate180FlipY,
            Rotate270FlipY
        }

        /// <summary>
        /// イメージクローン
        /// </summary>
        /// <param name="srcImage">ソースイメージ</param>
        /// <returns>クローンイメージ</returns>
        public static SKImage Clone(in SKImage srcImage)
        {
            // Builds the clone by reading the source into a new SKBitmap with SKBitmap.FromImage
            // and wrapping that bitmap as a new SKImage.
            return SKImage.FromBitmap(SKBitmap.FromImage(srcImage));
        }

        /// <summary>
        /// 画像の回転
        /// </summary>
        public static void RotateImg(ref SKImage imageRef, float angle, bool bFlipX, bool bFlipY)
        {
            // A null image is left as it is, so callers can pass an image that was never loaded
            // without checking first.
            if (imageRef == null) return;

            SKBitmap sKBitmap;

            // bSpecial marks any angle other than 0, 90, 180 or 270; such angles end the method
            // before anything is drawn and leave imageRef unchanged, so free-angle rotation is not
            // done here.
            bool bSpecial = false;
            float fTranslateX = 0;
            float fTranslateY = 0;
            // Angles are compared exactly against 0, 90, 180 and 270. At 0 the output keeps the
            // source size and only the mirror flags take effect.
            if (angle==0)   //  水平or垂直のみ
            {
                sKBitmap = new SKBitmap(imageRef.Width, imageRef.Height, false);
            }
            else if (angle == 90)   //  90度回転
            {
                // A quarter turn swaps the output size, and moving the origin right by the source
                // height brings the clockwise-rotated image back into view, so source (x, y) lands
                // at (Height - y, x). Example: a 400x300 image becomes a 300x400 bitmap, and its
                // top-left corner moves to the top-right.
                sKBitmap = new SKBitmap(imageRef.Height, imageRef.Width, false); 
                fTranslateX = imageRef.Height;
            }
            else if (angle == 180)  //  180度回転
            {
                // A half turn keeps the size, and translating by (Width, Height) maps source (x,
                // y) to (Width - x, Height - y).
                sKBitmap = new SKBitmap(imageRef.Width, imageRef.Height, false);
                fTranslateX = imageRef.Width;
                fTranslateY = imageRef.Height;
            }
            else if (angle == 270)  //  270度回転
            {
                // Three quarter turns swap the size and shift down by the source width, which maps
                // source (x, y) to (y, Width - x).
                sKBitmap = new SKBitmap(imageRef.Height, imageRef.Width, false);
                fTranslateY = imageRef.Width;
            }
            else
            {
                sKBitmap = new SKBitmap(imageRef.Width, imageRef.Height, false);
                bSpecial = true;
            }

            if (bSpecial) return;

            // Canvas transforms compose so that the one set last acts first on drawn content. The
            // mirror below therefore works in the source image's own coordinates around its
            // centre, and the rotation and translation then place the mirrored result.
            SKCanvas sKCanvas = new SKCanvas(sKBitmap);
            sKCanvas.Translate(fTranslateX, fTranslateY);
            sKCanvas.RotateDegrees(angle);
            if ((bFlipX) && (bFlipY))     //  水平回転かつ垂直回転
            {
                // Mirroring both axes about the source centre amounts to an extra half turn of the
                // source.
                sKCanvas.Scale(-1, -1, imageRef.Width / 2, imageRef.Height / 2);
            }
            else if (bFlipX)    //  水平回転
            {
                sKCanvas.Scale(-1, 1, imageRef.Width / 2, imageRef.Height / 2);
            }
            else if (bFlipY)   //  垂直回転
            {
                sKCanvas.Scale(1, -1, imageRef.Width / 2, imageRef.Height / 2);
            }
            // Draws the whole source at the origin through the combined matrix into the new
            // bitmap.
            sKCanvas.DrawImage(imageRef, 0, 0, null);

            // The ref parameter is replaced by an image over the new bitmap; the caller's previous
            // SKImage is not disposed here and remains the caller's to release.
            imageRef = SKImage.FromBitmap(sKBitmap);

            sKCanvas.Dispose();

        }

        /// <summary>
        /// 画像の回転フリップ
        /// </summary>
        public static void RotateFlip(ref SKImage imageRef, RotateFlipType rotateFlipType)
        {
            if (imageRef == null) return;

            // Every value except RotateNoneFlipNone calls RotateImg with its angle and at most one
            // mirror flag; RotateNoneFlipNone and any unknown value fall to default and leave the
            // image untouched.
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone:
                    RotateImg(ref imageRef, 90, false, false);
                    break;
                case RotateFlipType.Rotate180FlipNone:
                    RotateImg(ref imageRef, 180, false, false);
                    break;
                case RotateFlipType.Rotate270FlipNone:
                    RotateImg(ref imageRef, 270, false, false);
                    break;
                case RotateFlipType.Rotate180FlipY:
                    RotateImg(ref imageRef, 180, false, true);
                    break;
                case RotateFlipType.Rotate90FlipX:
                    RotateImg(ref imageRef, 90, true, false);
                    break;
                case RotateFlipType.Rotate180FlipX:
                    RotateImg(ref imageRef, 180, true, false);
                    break;
                case RotateFlipType.Rotate90FlipY:
                    RotateImg(ref imageRef, 90, false, true);
                    break;
                case RotateFlipType.RotateNoneFlipX:
                    RotateImg(ref imageRef, 0, true, false);
                    break;
                case RotateFlipType.RotateNoneFlipY:
                    RotateImg(ref imageRef, 0, false, true);
                    break;
                case RotateFlipType.Rotate270FlipX:
                    RotateImg(ref imageRef, 270, true, false);
                    break;
                case RotateFlipType.Rotate270FlipY:
                    RotateImg(ref imageRef, 270, false, true);
                    break;
                default:
                    break;

            }

        }

        /// <summary>
        /// Exifが持つタグ情報を文字列配列として取得
        /// </summary>
        /// <param name="imagefileinfo">画像情報格納クラス</param>
        /// <param name="tagId">TAG ID</param>
        /// <returns>タグの中身を取得する</returns>
        public static string[] getStringExifData(ImageFileInfo imagefileinfo, EmTagID tagId)
        {
            // Returns null when the tag is absent, when the typed read does not return OK, or when
            // the field type is not one of those handled below; otherwise the array holds one
            // string per value read.
            string[] retData = null;

            // The entry is looked up first only to learn its stored field type, which decides
            // which typed getTagValue overload is used so the read matches the stored data.
            IfdEntry ientry = imagefileinfo.fineIfdEntry(tagId);
            if (ientry == null)
            {
                return retData;
            }
            switch (ientry.fieldType)
            {
                // Single-value types (BYTE, ASCII/UNICODE, LONG, SBYTE, SLONG, FLOAT, DFLOAT)
                // produce a one-element array, while SHORT, RATIONAL, UNDEFINED, SSHORT and
                // SRATIONAL are read as arrays and converted element by element.
                case EmFieldType.BYTE:
                    byte byteData = 0;
                    if (imagefileinfo.getTagValue(tagId, ref byteData) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = byteData.ToString();
                    }
                    break;
                // ASCII and UNICODE share the string read, and the text is returned as a single
                // element without splitting.
                case EmFieldType.ASCII:
                case EmFieldType.UNICODE:
                    string stringdata = null;
                    if (imagefileinfo.getTagValue(tagId, ref stringdata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = stringdata;
                    }
                    break;
                case EmFieldType.SHORT:
                    ushort[] ushortdatas = null;
                    if (imagefileinfo.getTagValue(tagId, ref ushortdatas) == EmReturn.OK)
                    {
                        // Each element becomes one decimal string; for example, stored values 1
                        // and 2 give the strings "1" and "2".
                        retData = new string[ushortdatas.Length];
                        for (int i = 0; i < ushortdatas.Length; i++)
                        {
                            retData[i] = ushortdatas[i].ToString();
                        }
                    }
                    break;
                case EmFieldType.LONG:
                    uint uintdata = 0;
                    if (imagefileinfo.getTagValue(tagId, ref uintdata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = uintdata.ToString();
                    }
                    break;
                case EmFieldType.RATIONAL:
                    // RATIONAL data is read as a flat uint array and each array element becomes
                    // its own string, so pairing the elements is left to the caller.
                    uint[] uintdatas = null;
                    if (imagefileinfo.getTagValue(tagId, ref uintdatas) == EmReturn.OK)
                    {
                        retData = new string[uintdatas.Length];
                        for (int i = 0; i < uintdatas.Length; i++)
                        {
                            retData[i] = uintdatas[i].ToString();
                        }
                    }
                    break;
                case EmFieldType.SBYTE:
                    sbyte sbytedata = 0;
                    if (imagefileinfo.getTagValue(tagId, ref sbytedata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = sbytedata.ToString();
                    }
                    break;
                case EmFieldType.UNDEFINED:
                    // UNDEFINED data is read as raw bytes and every byte becomes its decimal
                    // string, so a 4-byte value yields four strings.
                    byte[] sbytedatas = null;
                    if (imagefileinfo.getTagValue(tagId, ref sbytedatas) == EmReturn.OK)
                    {
                        retData = new string[sbytedatas.Length];
                        for (int i = 0; i < sbytedatas.Length; i++)
                        {
                            retData[i] = sbytedatas[i].ToString();
                        }
                    }
                    break;
                case EmFieldType.SSHORT:
                    short[] sshortdatas = null;
                    if (imagefileinfo.getTagValue(tagId, ref sshortdatas) == EmReturn.OK)
                    {
                        retData = new string[sshortdatas.Length];
                        for (int i = 0; i < sshortdatas.Length; i++)
                        {
                            retData[i] = sshortdatas[i].ToString();
                        }
                    }
                    break;
                case EmFieldType.SLONG:
                    int slongdata = 0;
                    if (imagefileinfo.getTagValue(tagId, ref slongdata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = slongdata.ToString();
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    int[] slongdatas = null;
                    if (imagefileinfo.getTagValue(tagId, ref slongdatas) == EmReturn.OK)
                    {
                        retData = new string[slongdatas.Length];
                        for (int i = 0; i < slongdatas.Length; i++)
                        {
                            retData[i] = slongdatas[i].ToString();
                        }
                    }
                    break;
                case EmFieldType.FLOAT:
                    float floatdata = 0;
                    if (imagefileinfo.getTagValue(tagId, ref floatdata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        // float and double use ToString with the current culture, so the decimal
                        // separator can differ between systems.
                        retData[0] = floatdata.ToString();
                    }
                    break;
                case EmFieldType.DFLOAT:
                    double dfloatdata = 0;
                    if (imagefileinfo.getTagValue(tagId, ref dfloatdata) == EmReturn.OK)
                    {
                        retData = new string[1];
                        retData[0] = dfloatdata.ToString();
                    }
                    break;
                default:
                    break;
            }
            return retData;
        }

        /// <summary>
        /// 付属情報で選択された場合、ファイルのタグ情報からBW撮影した画像かどうかを判別する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="value"></param>
        /// <returns>BW撮影した画像かどうか</returns>
        public static bool getFileTag_BwValue(ImageFileInfo imageFileInfo, ref uint value)
        {
            // Only files flagged by IsDortanexImage or of type FOVi are examined; for any other
            // file the method returns false.
            bool nextAction = false;
            if (imageFileInfo.IsDortanexImage || (imageFileInfo.FileType == EmFileType.FOVi)) //  addiotnal information value read
            {
                // The header mark-bits tag is preferred, and the general mark-bits tag is tried
                // only when the first read does not return OK.
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref value))
                {
                    nextAction = true;
                }
                else if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref value))
                {
                    nextAction = true;
                }
                // Only bit 0x2 is tested: a value of 0x6 returns true, while 0x4 or 0x1 returns
                // false. When neither tag could be read, nextAction stays false and the bit is not
                // checked.
                if ((nextAction) && ((value & 0x2) != 0))    // black & white
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 付属情報で選択された場合、ファイルのタグ情報から値を取得する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="value"></param>
        /// <returns>取得できたかどうか</returns>
        public static bool getFileTagMarkValue(ImageFileInfo imageFileInfo, ref uint value)
        {
            // Reads the mark bits the same way as getFileTag_BwValue, header tag first and then
            // the fallback, but returns whether a read succeeded instead of testing a bit, leaving
            // the raw value in value for the caller.
            bool nextAction = false;
            if (imageFileInfo.IsDortanexImage || (imageFileInfo.FileType == EmFileType.FOVi)) //  addiotnal information value read
            {
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref value))
                {
                    nextAction = true;
                }
                else if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref value))
                {
                    nextAction = true;
                }
            }
            return nextAction;
        }

        /// <summary>
        /// 店頭プリントで選択された場合、ファイルにタグ情報からBW撮影した画像かどうかを判別する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="value"></param>
        /// <returns>値がセットされたEXIFタグID マーキングビットのタグ値が取れなかった場合NONを返す</returns>
        public static EmTagID setFileTagMarkValue(ImageFileInfo imageFileInfo, uint value)
        {
            // The return value tells the caller which tag received the value; NON means the file
            // was not eligible or both writes failed.
            EmTagID tag = EmTagID.NON;
            if (imageFileInfo.IsDortanexImage || (imageFileInfo.FileType == EmFileType.FOVi)) //  addiotnal information value read
            {
                // The header tag is written first, and the fallback tag is written only when that
                // write fails, so at most one tag is changed.
                if (EmReturn.OK == imageFileInfo.setTagValue(EmTagID.TAG_HEAD_MARK_BITS, value))
                {
                    tag = EmTagID.TAG_HEAD_MARK_BITS;
                }
                else if (EmReturn.OK == imageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, value))
                {
                    tag = EmTagID.TAG_MARKBITS;
                }
            }
            return tag;
        }


        /// <summary>
        /// サムネイルの解像度からサムネイルイメージのサイズを算出する
        /// </summary>
        public static void calculationThumbnailImageRatio(double dResizeCalcuBase, int iWidth, int iHeight, ref int iResizeWidthOut, ref int iResizeHeightOut, bool bX3FThumb)
        {
            // The longer side is capped at dResizeCalcuBase, and the shorter side is then derived
            // from the detected aspect ratio rather than from the original proportions.
            double dWidth = iWidth;
            double dHeight = iHeight;
            bool bHeightPri = false;

            // Portrait input (width < height) makes height the driving side; equal sides count as
            // landscape and are driven from width.
            if (iWidth < iHeight)       //  Widthのほうが短い
            {
                bHeightPri = true;

                // A side already at or below the base keeps its size, so small thumbnails are not
                // enlarged.
                if (dHeight > dResizeCalcuBase)
                {
                    dHeight = dResizeCalcuBase;
                }
            }
            else
            {
                if (dWidth > dResizeCalcuBase)
                {
                    dWidth = dResizeCalcuBase;
                }
            }

            E_ASPECT_RATIO_SETTING aspectRatio = E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_3_2;

            //  short -> ushortの変換はマイナス値なので不可能
            if (bHeightPri)
            {
                // The longer side is always passed first, so the ratio lookup sees a
                // landscape-shaped rectangle for both orientations.
                aspectRatio = getAspectRateFromCropPos((ushort)iHeight, (ushort)iWidth, 0, 0);
            }
            else
            {
                aspectRatio = getAspectRateFromCropPos((ushort)iWidth, (ushort)iHeight, 0, 0);
            }

            if (bHeightPri)
            {
                // Worked example: a 3000x4000 portrait thumbnail with base 320 caps the height at
                // 320; if the ratio comes back as 3:2, the width becomes 320 / 3 * 2 = 213.3 and
                // is returned as 213.
                switch (aspectRatio)
                {
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_16_9:
                        dWidth = dHeight / 21 * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_16_10:
                        dWidth = dHeight / 16 * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_3_2:
                        dWidth = dHeight / 3 * 2;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_4_3:
                        dWidth = dHeight / 4 * 3;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_7_5:
                        dWidth = dHeight / 7 * 5.65;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_2_1:
                        dWidth = dHeight / 1.41;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_5_5:
                        dWidth = dHeight;
                        break;
                    default:
                        dWidth = dHeight / 3 * 2;
                        break;
                }
            }
            else
            {
                // Worked example: 6000x4000 with base 640 caps the width at 640; a 4:3 result
                // gives 640 / 4 * 3 = 480, and a ratio outside the listed cases falls back to the
                // 3:2 formula, 426.7.
                switch (aspectRatio)
                {
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_16_9:
                        dHeight = dWidth / 21 * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_16_10:
                        dHeight = dWidth / 16 * 9;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_3_2:
                        dHeight = dWidth / 3 * 2;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_4_3:
                        dHeight = dWidth / 4 * 3;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_7_5:
                        dHeight = dWidth / 7 * 5.65;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_2_1:
                        dHeight = dWidth / 1.41;
                        break;
                    case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_5_5:
                        dHeight = dWidth;
                        break;
                    default:
                        dHeight = dWidth / 3 * 2;
                        break;
                }
            }

            // The casts truncate toward zero, so 213.3 becomes 213 rather than being rounded.
            iResizeWidthOut = (int)dWidth;
            iResizeHeightOut = (int)dHeight;
        }

        /// <summary>
        /// サムネイル画像のアドレスを取得する
        /// </summary>
        public static void getThumbnailImageAdr(string fileName, ref UInt32 startOffset, ref UInt32 length, EmFileType type)
        {
            // A temporary ImageFileInfo is filled from the file header. If reading fails, the tag
            // lookups below find nothing, len stays 0, and the ref outputs keep the values the
            // caller passed in.
            ImageFileInfo tempFileInfo = new ImageFileInfo();
            readFileInfoStatic(fileName, tempFileInfo, type);

            UInt32 off = 0;
            UInt32 len = 0;
            // JPEG files hold the thumbnail in the first-IFD JPEG interchange tags; other types
            // use the first-IFD strip offset and byte-count tags.
            if (type == EmFileType.JPEG)
            {
                tempFileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref off);
                tempFileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref len);
            }
            else
            {
                tempFileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_STRIPOFFSETS, ref off);
                tempFileInfo.IfdInfo.getTagValue(EmTagID.TAG_1TH_STRIPBYTECOUNTS, ref len);
            }
            // The outputs are written only when a non-zero length was found, so callers should
            // preset startOffset and length to detect a missing thumbnail.
            if (0 != len)
            {
                if (type == EmFileType.JPEG)
                {
                    // byteOrderOffset is added to the stored offset, and JPEG also subtracts 4.
                    // Example: off 0x1000 with byteOrderOffset 12 gives 0x1008 for JPEG and 0x100C
                    // for other types.
                    startOffset = off + tempFileInfo.byteOrderOffset - 4;   //FFD8の直後を指しているのでFFD8の４バイトをプラスする
                }
                else
                {
                    startOffset = off + tempFileInfo.byteOrderOffset;
                }
                length = len;
            }
        }

        /// <summary>
        /// サムネイル画像の解像度情報を取得
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileType"></param>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        /// <returns></returns>
        public static void getThumbnailImageRatioInformation(string fileName, EmFileType fileType, ref int iWidth, ref int iHeight)
        {
            ImageFileInfo imageFileInfo = new ImageFileInfo();
            UInt32 height1 = 0, width1 = 0;

            try
            {
                // AVI files skip header parsing entirely, as do failed reads and file types other
                // than JPEG and TIFF, so iWidth and iHeight come back as 0 in those cases.
                if (fileType != EmFileType.AVI)
                {
                    EmReturn err = readFileInfoStatic(fileName, imageFileInfo, fileType);
                    if (EmReturn.OK == err)
                    {
                        if (imageFileInfo.FileType == EmFileType.JPEG)
                        {
                            // For JPEG, the Exif pixel-dimension tags are used instead of the TIFF
                            // image-size tags.
                            imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELYDIMENSION, ref height1);
                            imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELXDIMENSION, ref width1);
                        }
                        else if (imageFileInfo.FileType == EmFileType.TIFF)
                        {
                            imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref height1);
                            imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref width1);

                            // 値が取れていない場合は別タグから試す
                            if (height1 == 0 || width1 == 0)
                            {
                                // If either TIFF image-size value is missing or 0, both values are
                                // read again from the pixel-dimension tags.
                                imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELYDIMENSION, ref height1);
                                imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PIXELXDIMENSION, ref width1);
                            }
                        }
                    }
                }
                iWidth = (int)width1;
                iHeight = (int)height1;
                return;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The finally block clears the temporary info on every path, including when an
                // exception is rethrown.
                imageFileInfo.Clear();
            }
        }
        #region dll呼出し

        /// <summary>
        /// ヘッダ情報を取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="fileInfo">ヘッダから取得した情報を格納するバッファ</param>
        /// <param name="fileType">ファイルタイプ</param>
        public static EmReturn readFileInfoStatic(string fileName, ImageFileInfo fileInfo, EmFileType fileType)
        {
            // If openRead fails, the error is returned at once and fileInfo is left untouched;
            // after a successful open, the reader is closed before the method returns normally.
            EmReturn err = EmReturn.OK;
            FileIOReadWrite read = new FileIOReadWrite();
            err = read.openRead(fileName);
            if (err != EmReturn.OK)
            {
                return err;
            }

            fileInfo.FileName = fileName;
            fileInfo.fileSize = read.getFileSize();
            // The caller-supplied type, not the file contents, selects the parser below, so the
            // type passed in must match the file.
            fileInfo.FileHeader.fileType = fileType;
            switch (fileInfo.FileHeader.fileType)
            {
                // FOVb, JPEG and TIFF each have a parser that fills fileInfo from the open reader.
                // Every other type, including the DNG types, returns UNDEINED_TAG after only the
                // name, size and type have been set.
                case EmFileType.FOVb:
                    FileIOX3ffileInfo x3ffileInfo = new FileIOX3ffileInfo();
                    err = x3ffileInfo.readX3fInfo(read, fileInfo,false);
                    break;
                case EmFileType.JPEG:
                    FileIOJpgInfo jpgfileinfo = new FileIOJpgInfo();
                    err = jpgfileinfo.readJpgInfo(read, fileInfo, false);
                    break;
                case EmFileType.TIFF:
                    FileIOTIfInfo ioTIfInfo = new FileIOTIfInfo();
                    err = ioTIfInfo.readTifInfo(read, fileInfo);
                    break;
                default:
                    err = EmReturn.UNDEINED_TAG;
                    break;
            }

            read.close();
            return err;
        }

        /// <summary>
        /// 画像のサイズを取得する
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        public static SKSizeI GetImageSize(ImageFileInfo imageFileInfo)
        {
            // Each handled branch sets width and height in display orientation; a file type not
            // handled below leaves both at 0, so the result is 0x0.
            SKSizeI size = SKSizeI.Empty;
            UInt32 width = 0;
            UInt32 height = 0;

            // For FOVb and FOVi files the header's imageRows is used as the horizontal extent, and
            // a rotation tag of 90 or 270 swaps the pair. Example: rows 6000 and columns 4000 give
            // 6000x4000, or 4000x6000 when the rotation is 90.
            if ((imageFileInfo.FileType == EmFileType.FOVb) || (imageFileInfo.FileType == EmFileType.FOVi))
            {
                uint utmp = 0;
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref utmp))
                {
                    if ((90 == utmp ) || (270 == utmp))
                    {
                        width = imageFileInfo.FileHeader.imageColumns;
                        height = imageFileInfo.FileHeader.imageRows;
                    }
                    else
                    {
                        width = imageFileInfo.FileHeader.imageRows;
                        height = imageFileInfo.FileHeader.imageColumns;
                    }

                }
                else
                {
                    width = imageFileInfo.FileHeader.imageRows;
                    height = imageFileInfo.FileHeader.imageColumns;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.AVI)
            {
                // AVI size comes from reading the file itself, so this branch opens FileName
                // again; the reader is closed whether or not the open succeeded.
                FileIOAviImage aviimageinfo = new FileIOAviImage();
                FileIOReadWrite read = new FileIOReadWrite();
                if (read.openRead(imageFileInfo.FileName) == EmReturn.OK)
                {
                    aviimageinfo.getPhotoInfoDialogAviSize(read, ref width, ref height);
                }
                read.close();
            }
            else if (imageFileInfo.FileType == EmFileType.JPEG)
            {
                FileIOJpgInfo fileIOJpgInfo = new FileIOJpgInfo();
                // JPEG dimensions come from the encoded image via getJpegImageSize, not from Exif
                // tags; size is overwritten at the end from width and height.
                size = fileIOJpgInfo.getJpegImageSize(imageFileInfo.FileName);

                ushort usOrientation = 0;
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref usOrientation))
                {
                    // Orientation values 5, 6, 7 and 8 swap width and height; any other value, or
                    // a tag that cannot be read, keeps the stored order.
                    if ((6 == usOrientation) || (8 == usOrientation) || (7 == usOrientation) || (5 == usOrientation))
                    {
                        height = (uint)size.Width;
                        width = (uint)size.Height;
                    }
                    else
                    {
                        height = (uint)size.Height;
                        width = (uint)size.Width;
                    }
                }
                else
                {
                    height = (uint)size.Height;
                    width = (uint)size.Width;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.TIFF)
            {
                // TIFF sizes are read as ushort here, so this path carries dimensions only up to
                // 65535.
                ushort usWidth = 0;
                ushort usHeight = 0;
                imageFileInfo.getTagValue(EmTagID.TAG_IMAGEWIDTH, ref usWidth);
                imageFileInfo.getTagValue(EmTagID.TAG_IMAGEHEIGHT, ref usHeight);

                ushort usOrientation = 0;
                if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref usOrientation))
                {
                    if ((6 == usOrientation) || (8 == usOrientation) || (7 == usOrientation) || (5 == usOrientation))
                    {
                        height = usWidth;
                        width = usHeight;
                    }
                    else
                    {
                        height = usHeight;
                        width = usWidth;
                    }
                }
                else
                {
                    height = usHeight;
                    width = usWidth;
                }
            }
            else if (imageFileInfo.FileType == EmFileType.DNG)
            {
                // DNG reads the first sub-IFD image size and uses
                // changeWidthHeightFromTagOrientation for the same swap as the Process6 branch.
                UInt32 usWidth = 0;
                UInt32 usHeight = 0;
                imageFileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEWIDTH, ref usWidth);
                imageFileInfo.getTagValue(EmTagID.TAG_SUB1_IMAGEHEIGHT, ref usHeight);

                // 縦横入れ替え処理
                changeWidthHeightFromTagOrientation(imageFileInfo, ref usWidth, ref usHeight);

                width = usWidth;
                height = usHeight;
            }
            else if (imageFileInfo.FileType == (EmFileType.DNG_Process6_Still)
                     || (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame)
                     || (imageFileInfo.FileType == EmFileType.DNG_Process6_Cinema))
            {
                UInt32 usWidth = 0;
                UInt32 usHeight = 0;

                // ロータスはDefalutSize=ValidPixelsとなるように撮像画像サイズから算出した値をセットしているので
                // DefalutSizeのみに対応
                long[] lDfaultSize = { 0, 0 };
                // The tag holding the size is chosen per file by FileIODngProcess6RawImage;
                // lDfaultSize keeps {0, 0} when nothing is read, giving 0x0.
                var rawImage = new FileIODngProcess6RawImage();
                imageFileInfo.getTagValue(rawImage.getTagIDRawImageValidPixels(imageFileInfo), ref lDfaultSize);

                // Casting through ushort keeps only the low 16 bits of each long before the
                // orientation swap.
                usWidth = (ushort)lDfaultSize[0];
                usHeight = (ushort)lDfaultSize[1];

                // 縦横入れ替え処理
                changeWidthHeightFromTagOrientation(imageFileInfo, ref usWidth, ref usHeight);

                width = usWidth;
                height = usHeight;
            }

            size.Width = (int)width;
            size.Height = (int)height;
            return size;
        }

        /// <summary>
        /// EXIF_TAGの方向に基づいて画像の縦横を入れ替える
        /// </summary>
        public static void changeWidthHeightFromTagOrientation(ImageFileInfo imageFileInfo, ref UInt32 width, ref UInt32 height)
        {
            // Copies are taken first because width and height are both ref parameters and are
            // overwritten one after the other.
            UInt32 tmpWidth = width;
            UInt32 tmpHeight = height;

            ushort orientation = 0;
            if (EmReturn.OK == imageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation))
            {
                // Values 5 to 8 swap the pair; for example, 6000x4000 with orientation 6 becomes
                // 4000x6000. Any other value, or a failed read, leaves both unchanged.
                if ((6 == orientation) || (8 == orientation) || (7 == orientation) || (5 == orientation))
                {
                    //入力イメージを90°or270°回転する
                    height = tmpWidth;
                    width = tmpHeight;
                }
            }
        }

        /// <summary>
        /// 画像ファイルを縮小
        /// </summary>
        /// <param name="image">縮小前画像</param>
        /// <param name="width">縮小後の幅</param>
        /// <param name="height">縮小後の高</param>
        /// <param name="newImage">縮小後画像</param>
        public static void resizeImage(SKImage image, int width, int height, ref SKImage newImage)
        {
            int newWidth = 0;
            int newHeight = 0;

            // Shrinking is done only when the source exceeds either bound; it then keeps the
            // aspect ratio by setting one side to its bound and deriving the other.
            if ((image.Width > width) || (image.Height > height))
            {
                if (image.Width > image.Height)
                {
                    // Landscape input fits the width. Example: 6000x4000 into 1200x1200 gives
                    // newHeight = 4000 * (1200 / 6000) = 800, so the result is 1200x800.
                    newWidth = width;
                    newHeight = (int)((double)image.Height * ((double)newWidth / image.Width));

                    newImage = FileIOUtility.ImageResize(image, newWidth, newHeight, SKFilterQuality.High);
                }
                else if (image.Width == image.Height)
                {
                    // A square source also fits the width, so newHeight equals width.
                    newWidth = width;
                    newHeight = (int)((double)image.Height * ((double)newWidth / image.Width));

                    newImage = FileIOUtility.ImageResize(image, newWidth, newHeight, SKFilterQuality.High);
                }
                else
                {
                    // Portrait input fits the height: 3000x4500 into 1000x1000 gives newWidth =
                    // 3000 * (1000 / 4500) = 666.7, truncated to 666.
                    newHeight = height;
                    newWidth = (int)((double)image.Width * ((double)newHeight / image.Height));

                    newImage = FileIOUtility.ImageResize(image, newWidth, newHeight, SKFilterQuality.High);
                }

            }
            else
            {
                // When the source already fits inside both bounds, it is resized to exactly width
                // x height, so it is scaled up and takes the requested proportions instead of its
                // own.
                newHeight = height;
                newWidth = width;

                newImage = FileIOUtility.ImageResize(image, newWidth, newHeight, SKFilterQuality.High);
            }

            return;
        }

        /// <summary>
        ///ファイルからIntPtrへデータをコピーする
        /// </summary>
        /// <param name="fileRead">ファイルアクセスクラス</param>
        /// <param name="ptr">IntPtr</param>
        /// <param name="totalSize">コピー対象のファイルのサイズ</param>
        public static EmReturn smallByteCopyFromFileToIntPtr(FileIOReadWrite fileRead, IntPtr ptr, int totalSize)
        {
            // Copies totalSize bytes from the reader into ptr in chunks of 84000 bytes. ptr must
            // point at a block of at least totalSize bytes, and a totalSize of 0 or less copies
            // nothing and returns OK.
            EmReturn err = EmReturn.NG;

            byte[] readData = new byte[84000];      //step1  intptrから「byte[]」にデータをコピーする際、バッファとなる配列
            byte[] remainData = null;   //step2  readデータでは足りない余りのbyte配列

            int copySize = totalSize;

            try
            {
                //強制コピースピードを図りたい場合、以下を使用する
                //一個ずつコピーするとConsoleには使えない
                Stopwatch oStopwatch = new Stopwatch();
                oStopwatch.Start();
                int i = 0;
                // Each pass copies one full chunk if more than 84000 bytes remain and, once 84000
                // or fewer are left, copies that remainder in the same pass. Example with
                // totalSize 200000: pass 0 copies to offset 0 (116000 left), then pass 1 copies to
                // offset 84000 (32000 left) and the last 32000 to offset 168000, so the
                // destination is filled without gaps.
                while (copySize > 0)
                {

                    if (copySize > 84000)
                    {
                        // Any non-OK read result is returned immediately, and the bytes already
                        // copied stay in ptr.
                        err = fileRead.readBytes(ref readData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        Marshal.Copy(readData, 0, ptr + i * 84000, 84000);
                        copySize -= 84000;
                    }
                    if (copySize <= 84000)
                    {
                        // The tail gets a buffer sized to the bytes left, and its destination,
                        // totalSize - copySize, continues right after the last full chunk.
                        remainData = new byte[copySize];
                        err = fileRead.readBytes(ref remainData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        Marshal.Copy(remainData, 0, ptr + (totalSize - copySize), copySize);
                        copySize -= copySize;
                    }
                    i++;
                }
                oStopwatch.Stop();
                // Timing is logged only after a complete successful copy, since the early error
                // returns skip this line; the length shown is always the 84000-byte buffer size.
                DortanexPhotoProUtility.Log("+*+*+*+* CamF sw_READ_RAW_SIZE(" + readData.Length.ToString() + ").ElapsedMilliseconds" + oStopwatch.ElapsedMilliseconds.ToString(), false);
            }
            finally
            {
                // Clearing the locals in finally drops the buffer references and does not affect
                // the return value.
                readData = null;
                remainData = null;
            }


            return EmReturn.OK;
        }

        /// <summary>
        ///キャッシュからディレクトリへデータをコピーする
        /// </summary>
        /// <param name="inputPath">キャッシュ回避フォルダのパス</param>
        /// <param name="outputImage">SkiaSharp Bitmap格納変数</param> 
        /// <param name="bWait">キャッシュフォルダにデータがなかった場合、動的に待つか否か、Trueは動的に待つ、Falseはすぐに終了する</param> 
        public static void readCacheBmp(string inputPath, ref SKBitmap outputImage, bool bWait)
        {
            //BMPファイルの配置は上下逆、そのため
            //BMPファイル --> IntPtrへ格納させる際、逆さまにする
            //IntPtr --> SKBitmapへ格納させる際はストライド使って逆さまになり、
            //SKBitmap like bitmap が完成される
            (IntPtr pixels, int stride, int width, int height) coreImgInfo = RGBX32(outputImage);
            
            // coreImgInfo is an unmanaged copy of outputImage's pixels made by RGBX32, so the
            // output bitmap's own size and row stride decide how many bytes are read; the file
            // must hold at least that much data after its 54-byte header.
            byte[] readAllocateData = new byte[84000];      //step1  BMPから「byte[]」にデータをコピーする際、バッファとなる配列
            // Example: a 1000x800 RGBA bitmap with a stride of 4000 needs imgSize = 3,200,000
            // bytes.
            int imgSize = coreImgInfo.stride * coreImgInfo.height;
            int copySize = imgSize;

            try
            {
                // A missing file is not an error: nothing is read, and finally still calls
                // SetPixels with the unchanged copy, so outputImage shows the same pixels.
                if (File.Exists(inputPath))
                {
                    FileStream file = new FileStream(inputPath, FileMode.Open, FileAccess.Read);
                    byte[] header = new byte[0x36];   //先頭から54バイトを取る
                    file.Seek(0, SeekOrigin.Begin); //起点からbmp画像情報まで移動
                    file.Read(header, 0, header.Length);
                    // Bytes 22 to 25 of the standard BMP header hold the signed image height, and
                    // a positive height means the rows are stored bottom-up.
                    int Height = BitConverter.ToInt32(header, 22);
                    header = null;

                    if (Height > 0)
                    {
                        file.Seek(0, SeekOrigin.End);   //cache位置
                        for (int i = coreImgInfo.height - 1; i >= 0; i--)
                        {
                            // Pixel data is taken to start right after the 54-byte header, with
                            // file rows as long as the bitmap stride. File row i goes to memory
                            // row height - 1 - i; for example, with height 3 and stride 16, file
                            // row 0 at offset 54 goes to memory offset 32, which turns the image
                            // upright.
                            file.Seek(i * coreImgInfo.stride + 54, SeekOrigin.Begin);
                            file.Read(readAllocateData, 0, coreImgInfo.stride);//memoryにデータをコピーする際、バッファとなる配列を呼び出して使用する
                            Marshal.Copy(readAllocateData, 0, coreImgInfo.pixels + imgSize - (i + 1) * coreImgInfo.stride, coreImgInfo.stride);
                        }
                    }
                    else
                    {
                        // A height of 0 or less means the rows are already top-down, so the data
                        // is copied straight through with the same chunk-and-remainder pattern as
                        // smallByteCopyFromFileToIntPtr.
                        int i = 0;
                        while (copySize > 0)
                        {
                            if (copySize > 84000)
                            {
                                file.Read(readAllocateData, 0, readAllocateData.Length);
                                Marshal.Copy(readAllocateData, 0, coreImgInfo.pixels + i * 84000, 84000);
                                copySize -= 84000;
                            }
                            if (copySize <= 84000)
                            {
                                byte[] remainData = new byte[copySize];
                                file.Read(remainData, 0, remainData.Length);
                                Marshal.Copy(remainData, 0, coreImgInfo.pixels + (imgSize - copySize), copySize);
                                copySize -= copySize;
                                remainData = null;
                            }
                            i++;
                        }
                    }
                    readAllocateData = null;
                    file.Close();

                    if (file != null)
                    {
                        file.Dispose();
                        file = null;
                    }
                }

            }
            catch (IOException e)
            {
                // I/O errors are logged and swallowed, so a partly read file leaves a partly
                // updated buffer that finally still applies; any other exception is logged and
                // rethrown after finally runs.
                DortanexPhotoProUtility.Log("IOException occurred but ignore. IOEX.Message:" + e.Message,false);
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred ex.Message:" + e.Message,false);
                throw e;
            }
            finally
            {
                // SetPixels points outputImage at the unmanaged buffer from RGBX32 on every path,
                // including a missing file and exceptions; that buffer is not freed here.
                outputImage.SetPixels(coreImgInfo.pixels);  // IntPtr -> bitmap
                DortanexPhotoProUtility.garbageCollect();
            }

        }

        /// <summary>
        ///ファイルからファイルへデータをコピーする
        /// </summary>
        /// <param name="fileRead">ファイル読み込み元アクセスクラス</param>
        /// <param name="fileWrite">ファイル書き込み先アクセスクラス</param>
        /// <param name="totalSize">コピー対象のファイルのサイズ</param>
        public static EmReturn smallByteCopyFromFileToFile(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, int totalSize)
        {
            // Streams totalSize bytes from fileRead to fileWrite using the same 84000-byte
            // chunk-and-remainder loop as smallByteCopyFromFileToIntPtr. The first failing read or
            // write ends the copy and its error is returned, and bytes already written stay in
            // place.
            EmReturn err = EmReturn.NG;
            byte[] readAllocateData = new byte[84000];      //step1  intptrから「byte[]」にデータをコピーする際、バッファとなる配列
            byte[] remainData = null;   //step2  readデータでは足りない余りのbyte配列

            int copySize = totalSize;

            try
            {
                //強制コピースピードを図りたい場合、以下を使用する
                //一個ずつコピーするとConsoleには使えない
                Stopwatch oStopwatch = new Stopwatch();
                oStopwatch.Start();

                int i = 0;
                //プレビュー画像読み込み
                while (copySize > 0)      //読み残りのデータがなくなるまでのループ
                {
                    //84000 byte/1回の読み込み
                    if (copySize > 84000)    //84000byte(最大の読み込み)で読み込み元から書き込み先へコピーする
                    {
                        err = fileRead.readBytes(ref readAllocateData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        // The whole 84000-byte buffer is written, matching the full-chunk branch,
                        // which runs only when more than 84000 bytes remain.
                        err = fileWrite.writeBytes(readAllocateData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        copySize -= 84000;//コピー済み面積
                    }
                    if (copySize <= 84000)    //no more
                    {
                        // The tail buffer is sized to the remaining count, so exactly totalSize
                        // bytes are written overall; for example, 100000 bytes go out as 84000 and
                        // then 16000 in the same pass.
                        remainData = new byte[copySize];    //残りの面積に従って、memoryを割り当てる
                        err = fileRead.readBytes(ref remainData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        err = fileWrite.writeBytes(remainData);
                        if (EmReturn.OK != err)
                        {
                            return err;
                        }
                        copySize -= copySize;
                    }
                    i++;
                }
                oStopwatch.Stop();
                DortanexPhotoProUtility.Log("+*+*+*+* CamF sw_READ_RAW_SIZE(" + readAllocateData.Length.ToString() + ").ElapsedMilliseconds" + oStopwatch.ElapsedMilliseconds.ToString(), false);
            }
            finally
            {
                readAllocateData = null;
                remainData = null;
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// 著作権情報を変更しているかどうかを調べる
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="usCopyrightSave">著作権情報変更値</param>
        /// <param name="entry">ＴＡＧ情報</param>
        /// <returns>著作権情報がある場合 trueを返す</returns>
        public static bool IsCopyrightSave(ImageFileInfo fileInfo, ushort usCopyrightSave, ref IfdEntry entry)
        {
            // コピーライトタグ存在チェックして変更値１の場合は元のタグを取得してコピーする
            // ０を指定している場合は処理を行わない(万が一なので処理を行わないだけで戻り値はtrueを返す)
            if (fileInfo.IfdInfo.list.ContainsKey(33432))
            {
                // Reached only when the file's IFD holds tag 33432; without that tag the method
                // returns false and entry is left as passed in. A value of 1 replaces entry with a
                // new IfdEntry built from the file's own entry.
                if (1 == usCopyrightSave)
                {
                    IfdEntry clone = fileInfo.IfdInfo.list[33432];
                    entry = new IfdEntry(clone);
                }
                else
                {
                    // リストを作成
                    string value = "\0";  // ★null が置けないので空を置く;
                    // Any other value appends a single NUL string to the entry the caller passed
                    // in, so that entry must already exist; count and valueSize are both set to
                    // 56, and the type is set to ASCII.
                    entry.Value.Add(value);
                    entry.valueSize = entry.count = 56;
                    entry.fieldType = EmFieldType.ASCII;
                }
                // The tag ID is set on both paths, so the result always carries 33432, whatever
                // entry held before.
                entry.tagId = 33432;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 制作者情報変更を変更しているかどうかを調べる
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="usCopyrightSave">制作者情報変更値</param>
        /// <param name="entry">ＴＡＧ情報</param>
        /// <returns>制作者情報がある場合 trueを返す</returns>
        public static bool IsArtistSave(ImageFileInfo fileInfo, ushort usCopyrightSave, ref IfdEntry entry)
        {
            // 制作者タグ存在チェックして変更値１の場合は元のタグを取得してコピーする
            // ０を指定している場合は処理を行わない(万が一なので処理を行わないだけで戻り値はtrueを返す)
            if (fileInfo.IfdInfo.list.ContainsKey(0x13b))
            {
                // Same logic as IsCopyrightSave, keyed on tag 0x13b: a value of 1 copies the
                // file's entry, any other value fills the passed-in entry with a NUL string of
                // count 56, and the tag ID is set either way.
                if (1 == usCopyrightSave)
                {
                    IfdEntry clone = fileInfo.IfdInfo.list[0x13b];
                    entry = new IfdEntry(clone);
                }
                else
                {
                    // リストを作成
                    string value = "\0";  // ★null が置けないので空を置く;
                    entry.Value.Add(value);
                    entry.valueSize = entry.count = 56;
                    entry.fieldType = EmFieldType.ASCII;
                }
                entry.tagId = 0x13b;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 店頭プリント対象のファイルメーカー情報(Exifのタグにはない)をチェックする
        /// </summary>
        /// <param name="fileinfo">ファイル情報</param>
        /// <returns>SIGMAのものはtrue</returns>
        public static bool checkMaker(ImageFileInfo fileinfo)
        {
            string sMaker = "";

            // The Make tag is tried first, and the property section is searched only when that
            // read fails, so a readable Make tag with a different maker returns false even if the
            // property section would match.
            if (fileinfo.getTagValue(EmTagID.TAG_MAKE, ref sMaker) != EmReturn.OK)
            {
                // Process8線はプロパティセクションから取得する

                foreach (PropertySectionEntry psEntry in fileinfo.Property.entry)
                {
                    // The first CAMMANUF entry decides the result; later entries with the same
                    // name are never examined, and having no such entry gives false.
                    if (psEntry.propName.Equals("CAMMANUF"))
                    {
                        // The comparison ignores case, so "Dortanex" and "dortanex" match too. An
                        // empty or missing maker returns false.
                        if (psEntry.propValue.Equals("DORTANEX", StringComparison.OrdinalIgnoreCase))
                        {
                            // 成功
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
            // Exifから取得した場合

            if (!sMaker.Equals("DORTANEX", StringComparison.OrdinalIgnoreCase))
            {
                // Reached only when the Make tag was read; Equals compares the whole string, so a
                // longer maker name or trailing spaces do not match.
                return false;
            }
            return true;
        }


        /// <summary>
        /// タグ情報からプリント時のファイルサイズを計算する
        /// </summary>
        /// <param name="ifd">iFd情報</param>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="clsAdjustParam">出力情報</param>
        public static void calculateImageSaveSize(Ifd         ifd,
                                                  ImageFileInfo imageFileInfo,
                                                  ref ClassAdjustmentParameters clsAdjustParam)
        {
            // The dispatch order matters. The three DNG Process6 types are tested first; after
            // them, a version of 0x040000 or more, or an FOVi file, goes to
            // calculateImageSaveSizeV4, and everything else goes to calculateImageSaveSizeV3. For
            // DNG, the Still type is paired with the image tables, and Frame and Cinema with the
            // frame tables.
            if (   (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame)
                || (imageFileInfo.FileType == EmFileType.DNG_Process6_Still)
                || (imageFileInfo.FileType == EmFileType.DNG_Process6_Cinema))
            {
                // ★仮 プロセス６用に仮に作成
                List<Dictionary<CropType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>> dngtable =
                    (imageFileInfo.FileType == EmFileType.DNG_Process6_Still) ? BAYER_IMAGE_DATAS: BAYER_FRAME_DATAS;


                // 撮像画素数と外部出力のタグ情報からプリント時のファイルサイズを計算する
                calculateImageSaveSizeDng(ifd, dngtable, imageFileInfo, ref clsAdjustParam);
            }
            else if (0x040000 <= imageFileInfo.version || (imageFileInfo.FileType == EmFileType.FOVi))     //  proccess verion 以降はV17＝0x11，V19(0x13)は、クワッドロです
            {
                // 撮像画素数と外部出力のタグ情報からプリント時のファイルサイズを計算する
                calculateImageSaveSizeV4(ifd, imageFileInfo, ref clsAdjustParam);
            }
            else    //  ~ ベイヤー
            {
                // 撮像画素数と外部出力のタグ情報からプリント時のファイルサイズを計算する
                calculateImageSaveSizeV3(ifd, imageFileInfo, ref clsAdjustParam);
            }
        }


        /// <summary>
        /// タグ情報からプリント時のファイルサイズを計算する
        /// プロセス６の場合
        /// </summary>
        /// <param name="ifd">iFd情報</param>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="adjustParam">出力情報</param>
        public static void calculateImageSaveSizeDng(Ifd                                ifd,
                                                     List<Dictionary<CropType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>>>  table,
                                                     ImageFileInfo                      imageFileInfo,
                                                     ref ClassAdjustmentParameters      adjustParam)
        {
            // NORMAL is the starting value when the scaling-rate tag does not supply one.
            int iScalingRate = (int)EmImageScalingRate.NORMAL;

            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);

            // A FileIOManager instance is created only to pick the default-crop-size tag ID for
            // this file.
            FileIOManager fileIOManage = new FileIOManager();

            ushort baseW = 0;
            ushort baseH = 0;
            long [] BaseSize = { 0, 0 };
            // The base width and height come from the default-crop-size tag and are narrowed to
            // ushort; they select the crop rectangle from the tables below.
            imageFileInfo.getTagValue(fileIOManage.getTagIDRawDefaultCropSize(imageFileInfo), ref BaseSize);
            baseW = (ushort)BaseSize[0];
            baseH = (ushort)BaseSize[1];

            ushort usLeft = 0;
            ushort usTop = 0;
            ushort usRight = 0;
            ushort usBottom = 0;

            ushort[] usVersion = new ushort[4];
            // The first element of the four-part process version selects the table family: 8 and 7
            // each have their own table, and any other value, including 0 when the tag is missing,
            // takes the older table path.
            imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref usVersion);

            if (usVersion[0] == 8)
            {
                // Version 8 uses the BF image table for every file type, and the rectangle for the
                // chosen aspect ratio is written into the four edge values.
                getCropPosFromAspectRateTable(BAYER_BF_IMAGE_NOMAL_DATAS, baseW, baseH, adjustParam.eAspectRatio, ref usLeft, ref usTop, ref usRight, ref usBottom);

                float fScalingRate = 1.0f;
                // DOUBLE and MP39 both map to DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR, and an unlisted
                // rate keeps 1.0. Example: at a rate of 1.0, a rectangle from left 100 to right
                // 6100 gives a saved width of 6000.
                switch (iScalingRate)
                {
                    case (int)EmImageScalingRate.NORMAL:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_NORMAL;
                        break;
                    case (int)EmImageScalingRate.DOUBLE:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                        break;
                    case (int)EmImageScalingRate.HALF:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_HALF;
                        break;
                    case (int)EmImageScalingRate.MP39:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                        break;
                }

                // The float product is cast to ushort, which truncates any fraction; at a rate of
                // 0.5, a 6001-pixel span gives 3000.
                adjustParam.usWidth = (ushort)(fScalingRate * (usRight - usLeft));
                adjustParam.usHeight = (ushort)(fScalingRate * (usBottom - usTop));
            }
            else if (usVersion[0] == 7)
            {
                // Version 7 picks the crop-zoom table by file type, Still versus the shared frame
                // table, and then scales the same way as version 8.
                Dictionary<CropZoomType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>> cropZooma
                    = (imageFileInfo.FileType == EmFileType.DNG_Process6_Still) ? BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS : BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS;

                getCropPosFromAspectRateTable(cropZooma, baseW, baseH, adjustParam.eAspectRatio, ref usLeft, ref usTop, ref usRight, ref usBottom);

                float fScalingRate = 1.0f;
                switch (iScalingRate)
                {
                    case (int)EmImageScalingRate.NORMAL:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_NORMAL;
                        break;
                    case (int)EmImageScalingRate.DOUBLE:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                        break;
                    case (int)EmImageScalingRate.HALF:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_HALF;
                        break;
                    case (int)EmImageScalingRate.MP39:
                        fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                        break;
                }

                adjustParam.usWidth = (ushort)(fScalingRate * (usRight - usLeft));
                adjustParam.usHeight = (ushort)(fScalingRate * (usBottom - usTop));
            }
            else
            {
                // Processversionが7以下の旧Dp2q、SDq、SDq-H用
                CropType cropType = getCropType(imageFileInfo.FileType == EmFileType.DNG_Process6_Still ? BAYER_IMAGE_NOMAL_DATAS : BAYER_FRAME_NOMAL_DATAS, baseW, baseH);

                // プリント時のファイルサイズをセットする
                AspectCropValueToUShort(table[(int)E_ASPECT_RATIO_PRINT_WARNING.E_ASPECT_RATIO_PRINT_NONE_WARNING][cropType][(int)adjustParam.eAspectRatio], ref usLeft, ref usTop, ref usRight, ref usBottom);
                // プリント時のファイルサイズをセットする
                adjustParam.usWidth = (ushort)(usRight - usLeft);
                // This first size comes from the no-warning table and is unscaled; it stays the
                // result unless checkDngVer below succeeds.
                adjustParam.usHeight = (ushort)(usBottom - usTop);



                // The rectangle is then replaced from the version-7 print table. These edges
                // become the trimming values at the end even when checkDngVer returns false, and
                // in that case width and height still describe the first table's rectangle.
                AspectCropValueToUShort(table[(int)E_ASPECT_RATIO_PRINT_WARNING.E_USUALLY_PRINT_DNG_VER_7][cropType][(int)adjustParam.eAspectRatio], ref usLeft, ref usTop, ref usRight, ref usBottom);

                // ゲインチェック
                if (checkDngVer(imageFileInfo, adjustParam.eAspectRatio, baseW, baseH, ref usLeft, ref usTop, ref usRight, ref usBottom))
                {

                    // Only when checkDngVer overrides the rectangle is the size recomputed from
                    // the new edges with the scaling rate.
                    float fScalingRate = 1.0f;
                    switch (iScalingRate)
                    {
                        case (int)EmImageScalingRate.NORMAL:
                            fScalingRate = DNG_IMAGE_SCALING_RATE_NORMAL;
                            break;
                        case (int)EmImageScalingRate.DOUBLE:
                            fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                            break;
                        case (int)EmImageScalingRate.HALF:
                            fScalingRate = DNG_IMAGE_SCALING_RATE_HALF;
                            break;
                        case (int)EmImageScalingRate.MP39:
                            fScalingRate = DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR;
                            break;
                    }

                    adjustParam.usWidth = (ushort)(fScalingRate * (usRight - usLeft));
                    adjustParam.usHeight = (ushort)(fScalingRate * (usBottom - usTop));

                }
            }


            // All three paths end by storing the current edges as the trimming box; on the version
            // 7 and 8 paths these are the same edges the size was computed from.
            adjustParam.usTrimmingTop = usTop;
            adjustParam.usTrimmingRight = usRight;
            adjustParam.usTrimmingBottom = usBottom;
            adjustParam.usTrimmingLeft = usLeft;
        }


        /// <summary>
        /// タグ情報からプリント時のファイルサイズを計算する
        /// Ver30用（ベイヤー）
        /// </summary>
        /// <param name="ifd">iFd情報</param>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="clsAdjustParam">出力情報</param>
        public static void calculateImageSaveSizeV3(Ifd         ifd,
                                                    ImageFileInfo imageFileInfo,
                                                    ref ClassAdjustmentParameters clsAdjustParam)
        {
            // DOUBLE is the starting value, so when the tag supplies no rate the factor here is
            // 2.0, unlike the DNG path, which starts at NORMAL.
            int iScalingRate = (int)EmImageScalingRate.DOUBLE;

            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);

            float fScalingRate = 1.0f;
            switch (iScalingRate)
            {
                case (int)EmImageScalingRate.NORMAL:
                    fScalingRate = 1.0f;
                    break;

                case (int)EmImageScalingRate.HALF:
                    fScalingRate = 0.5f;
                    break;

                case (int)EmImageScalingRate.DOUBLE:
                    fScalingRate = 2.0f;
                    break;

                case (int)EmImageScalingRate.MP39:  // Lo画像のみ
                    {
                        //========================================================
                        // テーブルの創りのせいで、hi,loの調査を行わなくては、
                        // リサイズの判定ができない項
                        //========================================================
                        string sQuality = null;
                        // MP39 reads the picture-quality tag; the 1.4159 factor needs both a
                        // version of 0x040000 or more (or an FOVi file) and the exact string HI.
                        // When this method is called from calculateImageSaveSize it only sees
                        // older, non-FOVi files, so MP39 then gives 2.0.
                        EmReturn err = imageFileInfo.IfdInfo.getTagValue(EmTagID.TAG_PICTUREQUALITYMODE, ref sQuality);

                        if (((0x040000 <= imageFileInfo.version) || (imageFileInfo.FileType == EmFileType.FOVi))
                            && ((EmReturn.OK == err) && ("HI" == sQuality)))
                        {
                            fScalingRate = 1.4159f;    // F23,F5.8のHiでのみ有効
                        }
                        else
                        {
                            fScalingRate = 2.0f;   // F23,F5.8のloでのみ有効
                        }
                    }
                    break;

                default:
                    fScalingRate = 1.0f;
                    break;
            }


            // imageColumns feeds the height and imageRows the width, as in the unrotated case of
            // GetImageSize. Example: rows 2640 and columns 1760 at factor 2.0 give 5280x3520;
            // Math.Round rounds halves to the nearest even number.
            clsAdjustParam.usHeight = (UInt16)Math.Round((float)imageFileInfo.FileHeader.imageColumns * fScalingRate);
            clsAdjustParam.usWidth = (UInt16)Math.Round((float)imageFileInfo.FileHeader.imageRows * fScalingRate);
        }


        /// <summary>
        /// タグ情報からプリント時のファイルサイズを計算する
        /// Ver40用（クワッドロ）
        /// </summary>
        /// <param name="ifd">iFd情報</param>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="clsAdjustParam">出力情報</param>
        public static void calculateImageSaveSizeV4(Ifd ifd,
                                                    ImageFileInfo imageFileInfo,
                                                    ref ClassAdjustmentParameters clsAdjustParam)
        {
            SKSizeI fileSize = SKSizeI.Empty;
            // Index 3 is the default reference row used to recognise the header size and the
            // fallback when no aspect ratio matches; the crop-on formats use index 10 instead.
            int crop_idx = 3;
            uint rows = imageFileInfo.FileHeader.imageRows;
            uint cols = imageFileInfo.FileHeader.imageColumns;
            uint dataFormat = imageFileInfo.DataFormat;

            // DataFormat 41 and 42 select the crop-on tables, 39 and 40 the crop-off tables, and
            // any other format the F23 tables. Within each group, the header's rows and columns
            // are compared with the reference entry's right and bottom edges to tell the Hi size
            // from the Lo size.
            switch (dataFormat)
            {
                case 41:    // 画像[Cropあり]
                case 42:    // 画像[Cropあり]
                    crop_idx = 10;
                    if ((rows == TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[crop_idx].usRight) && (cols == TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        // The stored trimming rectangle is matched back to an aspect-ratio index,
                        // and a negative result means no match, so reference index 10 is used
                        // instead.
                        crop_idx = (int)getAspectRateFromCropONPosFixedHi4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 10; }
                        fileSize = getSaveImageSizeKindV4HiTiger(ifd, crop_idx, true);
                    }
                    else if ((rows == TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[crop_idx].usRight) && (cols == TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        crop_idx = (int)getAspectRateFromCropONPosFixedLo4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 10; }
                        fileSize = getSaveImageSizeKindV4LoTiger(ifd, crop_idx, true);
                    }
                    break;
                case 39:    // 画像[Cropなし]
                case 40:    // 画像[Cropなし]
                    // Crop-off files are recognised by index 3 of the crop-off tables, and a
                    // trimming rectangle that matches nothing also falls back to 3.
                    if ((rows == TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[crop_idx].usRight) && (cols == TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        crop_idx = (int)getAspectRateFromCropOFFPosFixedHi4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 3; }
                        fileSize = getSaveImageSizeKindV4HiTiger(ifd, crop_idx, false);
                    }
                    else if ((rows == TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[crop_idx].usRight) && (cols == TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        crop_idx = (int)getAspectRateFromCropOFFPosFixedLo4Tiger(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 3; }
                        fileSize = getSaveImageSizeKindV4LoTiger(ifd, crop_idx, false);
                    }
                    break;
                default:
                    if ((imageFileInfo.FileHeader.imageRows == F23_HI_IMAGE_SIZE_NORMAL[crop_idx].usRight)
                        && (imageFileInfo.FileHeader.imageColumns == F23_HI_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        // Lo画像とHi画像は
                        // Aspect比率が同じで、だけ違っているので
                        // Hi画像の場合のみ処理し、
                        // 外部から取得できれば、その数値を利用して
                        // 比較することが要求される。
                        crop_idx = (int)getAspectRateFromCropPosFixedHi(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 3; } // 全天候を見に行く。　★全天候クワッドロをそのまま通す
                        fileSize = getSaveImageSizeKindV4Hi(ifd, crop_idx);  //Hi画像の場合
                    }
                    else if ((imageFileInfo.FileHeader.imageRows == F23_LO_IMAGE_SIZE_NORMAL[crop_idx].usRight)
                             && (imageFileInfo.FileHeader.imageColumns == F23_LO_IMAGE_SIZE_NORMAL[crop_idx].usBottom))
                    {
                        crop_idx = (int)getAspectRateFromCropPosFixedLo(clsAdjustParam.usTrimmingLeft, clsAdjustParam.usTrimmingTop, clsAdjustParam.usTrimmingRight, clsAdjustParam.usTrimmingBottom);
                        if (0 > crop_idx) { crop_idx = 3; } // 全天候を見に行く。　★全天候クワッドロをそのまま通す
                        fileSize = getSaveImageSizeKindV4Lo(ifd, crop_idx);  //Lo画像の場合
                    }
                    break;
            }

            // 結果を格納 
            clsAdjustParam.usWidth = (ushort)fileSize.Width;
            // If the header size matched none of the reference entries, fileSize is still Empty,
            // and both width and height become 0.
            clsAdjustParam.usHeight = (ushort)fileSize.Height;
        }


        /// <summary>
        /// プリント時のファイルサイズを取得する 解像度Hi 15MP用
        /// </summary>
        /// <param name="ifd">iFdクラス</param>
        /// <param name="iNum">アスペクト比インデックス</param>
        /// <returns>保存時のサイズ</returns>
        private static SKSizeI getSaveImageSizeKindV4Hi(Ifd ifd, int iNum)
        {
            // Width and height are the differences between the edges of the table row chosen by
            // the IFD's scaling rate; the rate starts at DOUBLE when the tag supplies none, and
            // any unlisted rate uses the NORMAL table.
            SKSizeI fileSize = SKSizeI.Empty;

            int iScalingRate = (int)EmImageScalingRate.DOUBLE;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            switch (iScalingRate)
            {
                case (int)EmImageScalingRate.HALF:  // ハーフサイズ
                    // Example: a row with left 10 and right 110 gives a width of 100.
                    fileSize.Width = F23_HI_IMAGE_SIZE_HALF[iNum].usRight - F23_HI_IMAGE_SIZE_HALF[iNum].usLeft;
                    fileSize.Height = F23_HI_IMAGE_SIZE_HALF[iNum].usBottom - F23_HI_IMAGE_SIZE_HALF[iNum].usTop;
                    break;

                case (int)EmImageScalingRate.DOUBLE:    // ２倍サイズ
                    fileSize.Width = F23_HI_IMAGE_SIZE_DOUBLE[iNum].usRight - F23_HI_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                    fileSize.Height = F23_HI_IMAGE_SIZE_DOUBLE[iNum].usBottom - F23_HI_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    break;

                case (int)EmImageScalingRate.MP39:
                    fileSize.Width = F23_HI_IMAGE_SIZE_S_HI[iNum].usRight - F23_HI_IMAGE_SIZE_S_HI[iNum].usLeft;
                    fileSize.Height = F23_HI_IMAGE_SIZE_S_HI[iNum].usBottom - F23_HI_IMAGE_SIZE_S_HI[iNum].usTop;
                    break;

                case (int)EmImageScalingRate.NORMAL:    // デフォルト画像
                default:
                    fileSize.Width = F23_HI_IMAGE_SIZE_NORMAL[iNum].usRight - F23_HI_IMAGE_SIZE_NORMAL[iNum].usLeft;
                    fileSize.Height = F23_HI_IMAGE_SIZE_NORMAL[iNum].usBottom - F23_HI_IMAGE_SIZE_NORMAL[iNum].usTop;
                    break;
            }

            return fileSize;
        }


        /// <summary>
        /// プリント時のファイルサイズを取得する 解像度Hi 15MP,39MP
        /// ティラノのF23拡張編を取得する為の関数
        /// </summary>
        /// <param name="ifd">iFdクラス</param>
        /// <param name="iNum">アスペクト比インデックス</param>
        /// <param name="isCrop">クロップの有無
        /// true:クロップあり
        /// false:クロップなし</param>
        /// <returns>保存時のサイズ</returns>
        private static SKSizeI getSaveImageSizeKindV4HiTiger(Ifd ifd, int iNum, bool isCrop)
        {
            // Same selection as getSaveImageSizeKindV4Hi, except that each scaling rate has a
            // crop-on and a crop-off table and isCrop chooses between them.
            SKSizeI fileSize = SKSizeI.Empty;

            int iScalingRate = (int)EmImageScalingRate.DOUBLE;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            switch (iScalingRate)
            {
                case (int)EmImageScalingRate.HALF:  // ハーフサイズ
                    if (isCrop)
                    {
                        fileSize.Width = TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usRight - TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usBottom - TIGER_HI_CROP_ON_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width = TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usRight - TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usBottom - TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    break;

                case (int)EmImageScalingRate.DOUBLE:    // ２倍サイズ
                    if (isCrop)
                    {
                        fileSize.Width = TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usRight - TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usBottom - TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width = TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usRight - TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usBottom - TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    break;

                case (int)EmImageScalingRate.MP39:
                    if (isCrop)
                    {
                        fileSize.Width = TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usRight - TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usBottom - TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width = TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usRight - TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usBottom - TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI[iNum].usTop;
                    }
                    break;

                case (int)EmImageScalingRate.NORMAL:    // デフォルト画像
                default:
                    if (isCrop)
                    {
                        fileSize.Width = TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight - TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width = TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight - TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        fileSize.Height = TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    break;
            }

            return fileSize;
        }


        /// <summary>
        /// プリント時のファイルサイズを取得する 解像度Lo 5.8MP 用
        /// </summary>
        /// <param name="ifd">iFdクラス</param>
        /// <param name="iNum">アスペクト比インデックス</param>
        /// <returns>保存時のサイズ</returns>
        private static SKSizeI getSaveImageSizeKindV4Lo(Ifd ifd, int iNum)
        {
            // Lo images have no separate MP39 table: MP39 shares the DOUBLE table, HALF has its
            // own, and everything else uses NORMAL.
            SKSizeI fileSize = SKSizeI.Empty;

            int iScalingRate = (int)EmImageScalingRate.DOUBLE;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            switch (iScalingRate)
            {
                case (int)EmImageScalingRate.HALF:  // ハーフサイズ
                    fileSize.Width = F23_LO_IMAGE_SIZE_HALF[iNum].usRight - F23_LO_IMAGE_SIZE_HALF[iNum].usLeft;
                    fileSize.Height = F23_LO_IMAGE_SIZE_HALF[iNum].usBottom - F23_LO_IMAGE_SIZE_HALF[iNum].usTop;
                    break;

                case (int)EmImageScalingRate.DOUBLE:    // ２倍サイズ
                case (int)EmImageScalingRate.MP39:
                    fileSize.Width = F23_LO_IMAGE_SIZE_DOUBLE[iNum].usRight - F23_LO_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                    fileSize.Height = F23_LO_IMAGE_SIZE_DOUBLE[iNum].usBottom - F23_LO_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    break;

                case (int)EmImageScalingRate.NORMAL:    // デフォルト画像
                default:
                    fileSize.Width = F23_LO_IMAGE_SIZE_NORMAL[iNum].usRight - F23_LO_IMAGE_SIZE_NORMAL[iNum].usLeft;
                    fileSize.Height = F23_LO_IMAGE_SIZE_NORMAL[iNum].usBottom - F23_LO_IMAGE_SIZE_NORMAL[iNum].usTop;
                    break;
            }

            return fileSize;


        }


        /// <summary>
        /// プリント時のファイルサイズを取得する 解像度Lo 5.8MP 用
        /// ティラノのF23拡張編を取得する為の関数
        /// </summary>
        /// <param name="ifd">iFdクラス</param>
        /// <param name="iNum">アスペクト比インデックス</param>
        /// <param name="isCrop">クロップの有無
        /// true:クロップあり
        /// false:クロップなし</param>
        /// <returns>保存時のサイズ</returns>
        private static SKSizeI getSaveImageSizeKindV4LoTiger(Ifd ifd, int iNum, bool isCrop)
        {
            // Combines the Lo rule, with MP39 sharing the DOUBLE tables, and the crop-on or
            // crop-off choice made by isCrop.
            SKSizeI fileSize = SKSizeI.Empty;

            int iScalingRate = (int)EmImageScalingRate.DOUBLE;
            ifd.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            switch (iScalingRate)
            {
                case (int)EmImageScalingRate.HALF:  // ハーフサイズ
                    if (isCrop)
                    {
                        fileSize.Width  = TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usRight  - TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usBottom - TIGER_LO_CROP_ON_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width  = TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usRight  - TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usBottom - TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF[iNum].usTop;
                    }
                    break;

                case (int)EmImageScalingRate.DOUBLE:    // ２倍サイズ
                case (int)EmImageScalingRate.MP39:
                    if (isCrop)
                    {
                        fileSize.Width  = TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usRight  - TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usBottom - TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width  = TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usRight  - TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usBottom - TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE[iNum].usTop;
                    }
                    break;

                case (int)EmImageScalingRate.NORMAL:    // デフォルト画像
                default:
                    if (isCrop)
                    {
                        fileSize.Width  = TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usRight  - TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usBottom - TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    else
                    {
                        fileSize.Width  = TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usRight  - TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usLeft;
                        fileSize.Height = TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usBottom - TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL[iNum].usTop;
                    }
                    break;
            }

            return fileSize;
        }


        /// <summary>
        /// ベンダー毎のファイルタイプに対応するクロップテーブルを取得する
        /// プロセス６用
        /// </summary>
        /// <param name="filetype">ファイルタイプ</param>
        /// <returns>取得したテーブル</returns>
        public static Dictionary<CropType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>> getCropNomalSizeDataTables(EmFileType filetype)
        {
            // Returns null for any file type other than the three DNG Process6 types, so callers
            // must check before indexing by CropType.
            return !FILE_TYPE_CROP_DATAS.ContainsKey(filetype) ? null : FILE_TYPE_CROP_DATAS[filetype];

        }
        /// <summary>
        /// ベンダー毎のファイルタイプに対応するクロップテーブルを取得する
        /// プロセス６用
        /// </summary>
        /// <param name="filetype">ファイルタイプ</param>
        /// <returns>取得したテーブル</returns>
        public static Dictionary<CropZoomType, System.Collections.ObjectModel.ReadOnlyCollection<ASPECT_CROP_VALUE>> getCropZoomNomalSizeDataTables(EmFileType filetype)
        {
            // Same contract as getCropNomalSizeDataTables, applied to the crop-zoom tables.
            return !FILE_TYPE_CROP_ZOOM_DATAS.ContainsKey(filetype) ? null : FILE_TYPE_CROP_ZOOM_DATAS[filetype];
        }

        /// <summary>
        /// ファイルがX3fでF23＆Quatroなのかを判定する
        /// </summary>
        /// <returns>true:F23＆Quatro</returns>
        public static bool IsX3fF23Quatoro(ImageFileInfo imageFileInfo)
        {
            // P17線判定用
            ulong uiProcessVer = 0;
            // The major version fills bits 48 to 63 and the minor version bits 32 to 47, with the
            // low 32 bits left at 0, so the value compares against the 64-bit constants in
            // ClassImageProcessingConst. Example: major 3 and minor 2 give 0x0003000200000000.
            uiProcessVer = ((ulong)imageFileInfo.FileHeader.processMajorVersion << 48);
            uiProcessVer += ((ulong)imageFileInfo.FileHeader.processMinorVersion << 32);

            // F23
            // Quatro
            if ((uiProcessVer < ClassImageProcessingConst.ulProcessVersionTiger) && (uiProcessVer >= ClassImageProcessingConst.ulProcessVersionF23M7))
            {
                // The range includes ulProcessVersionF23M7 and excludes ulProcessVersionTiger, so
                // it ends exactly where IsX3fF23Tiger begins.
                return true;
            }

            return false;
        }


        /// <summary>
        /// ファイルがX3fでティラノなのかを判定する
        /// </summary>
        /// <returns>true:ティラノ</returns>
        public static bool IsX3fF23Tiger(ImageFileInfo imageFileInfo)
        {
            // P17線判定用
            ulong uiProcessVer = 0;
            uiProcessVer = ((ulong)imageFileInfo.FileHeader.processMajorVersion << 48);
            uiProcessVer += ((ulong)imageFileInfo.FileHeader.processMinorVersion << 32);

            // ティラノ
            if ((uiProcessVer >= ClassImageProcessingConst.ulProcessVersionTiger) && (uiProcessVer < ClassImageProcessingConst.ulProcessVersionTIFF16))
            {
                // True from ulProcessVersionTiger inclusive up to ulProcessVersionTIFF16
                // exclusive; since IsX3fF23Quatoro stops at ulProcessVersionTiger, a version can
                // satisfy at most one of the two.
                return true;
            }

            return false;
        }


        /// <summary>
        /// DNGファイルの画像サイズを取得する際のハックに関するゲインをチェックする
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public static bool checkDngVer(ImageFileInfo fileInfo, E_ASPECT_RATIO_SETTING eAspectRatio, int baseW, int baseH, ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // The four 16-bit parts of the process-version tag are packed into one ulong, first
            // part highest. Example: {6, 0, 0, 1} becomes 0x0006000000000001, which lies inside
            // the exclusive range the overload below checks. If the tag is missing, the array
            // stays all zero, packs to 0 and fails the range test.
            ushort[] processVersion = new ushort[4];
            fileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref processVersion);
            ulong pVer = (((ulong)processVersion[0]) << 48)
                       + (((ulong)processVersion[1]) << 32)
                       + (((ulong)processVersion[2]) << 16)
                       + ((ulong)processVersion[3]);

            return checkDngVer(fileInfo.FileType, pVer, eAspectRatio, baseW, baseH, ref left, ref top, ref right, ref bottom);
        }


        /// <summary>
        /// DNGファイルの画像サイズを取得する際のハックに関するゲインをチェックする
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static bool checkDngVer(EmFileType fileType, ulong processVer, E_ASPECT_RATIO_SETTING eAspectRatio, int baseW, int baseH, ref ushort left, ref ushort top, ref ushort right, ref ushort bottom)
        {
            // Only DNG_Process6_Still files inside the version range are changed; every other
            // type, version or aspect ratio returns false and leaves the four edges as passed in.
            bool bRet = false;
            if (EmFileType.DNG_Process6_Still == fileType)
            {
                if ((DNG_VERSION_PROCESS_6_25
                    < processVer)
                && (DNG_VERSION_PROCESS_7
                    > processVer))
                {
                    // The crop type is found from the base size in the normal Still table and
                    // indexes the replacement tables: 7:5 and the default ratio use the
                    // 6001-or-later table, and 13:5 uses its DC variant.
                    CropType crop = getCropType(BAYER_IMAGE_NOMAL_DATAS, baseW, baseH);

                    switch (eAspectRatio)
                    {
                        case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_7_5:
                        case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_DEFAULT:
                            AspectCropValueToUShort(BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER[crop], ref left, ref top, ref right, ref bottom);
                            bRet = true;
                            break;
                        case E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_13_5:
                            AspectCropValueToUShort(BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER_DC[crop], ref left, ref top, ref right, ref bottom);
                            bRet = true;
                            break;
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// SKBitmapのリサイズ
        /// </summary>
        /// <param name="src">リサイズ元SKImage</param>
        /// <param name="width">リサイズ後の幅</param>
        /// <param name="height">リサイズ後の高さ</param>
        /// <param name="quality">リサイズ時の画質設定</param>
        /// <returns>リサイズ後のSKImage</returns>
        public static SKImage ImageResize(SKImage src, int width, int height, SKFilterQuality quality = SKFilterQuality.High)
        {
            // The source is read into a temporary SKBitmap, resized to the requested size with the
            // given filter quality, and wrapped as a new SKImage; the temporary bitmap is disposed
            // before returning.
            SKBitmap bmp = SKBitmap.FromImage(src);
            SKImage img = SKImage.FromBitmap(bmp.Resize(new SKImageInfo(width, height), quality));

            bmp.Dispose();

            return img;
        }
        
        /// <summary>
        /// SKBitmapから RGB形式のイメージと、RGB形式(パディングなし)に高速変換
        /// </summary>
        /// <param name="src">変換元イメージ</param>
        /// <returns>RGBイメージ,Stride,Width、Height</returns>
        public static (IntPtr pixels, int stride, int width, int height) RGBX2RGB(SKBitmap src)
        {
            // Copying to Rgba8888 fixes the source at four bytes per pixel, whatever the input
            // colour type, and the loop reads from that copy.
            SKBitmap bmp = src.Copy(SKColorType.Rgba8888);
            // Output rows are padded up to a multiple of 4 bytes. Example: width 5 gives 3 * 5 =
            // 15 bytes of pixels and a stride of 16, leaving the last byte of each row at 0.
            int Stride = ((3 * bmp.Width + 3) / 4) * 4;
            // The unmanaged block from AllocHGlobal is returned to the caller, who must release it
            // with Marshal.FreeHGlobal.
            IntPtr intptrImage = Marshal.AllocHGlobal(Stride * bmp.Height);

            byte[] tmpRGB = new byte[Stride * bmp.Height];
            byte[] tmpRGBX = bmp.Bytes;

            // Rows are converted in parallel, and each task writes only its own row range in
            // tmpRGB, so no locking is needed; the fourth byte of each pixel is dropped and the
            // first three keep their order.
            Parallel.For(0, bmp.Height, y =>
            {
                int pntRGBX = y * 4 * bmp.Width;
                int pntRGB = y * Stride;
                for (int x = 0; x < bmp.Width; x++)
                {
                    tmpRGB[pntRGB] = tmpRGBX[pntRGBX];
                    tmpRGB[pntRGB + 1] = tmpRGBX[pntRGBX + 1];
                    tmpRGB[pntRGB + 2] = tmpRGBX[pntRGBX + 2];

                    pntRGBX += 4;
                    pntRGB += 3;
                }
            });

            // The converted rows are copied into the unmanaged block in one call, so tmpRGB serves
            // only as a staging buffer.
            Marshal.Copy(tmpRGB, 0, intptrImage, Stride * bmp.Height);

            return (intptrImage, Stride, bmp.Width, bmp.Height);
        }

        /// <summary>
        /// SKBitmapから RGBX形式のイメージをIntPtrへコピーする
        /// </summary>
        /// <param name="src">変換元イメージ</param>
        /// <returns>RGBXイメージ,Stride,Width、Height</returns>
        public static (IntPtr pixels, int stride, int width, int height) RGBX32(SKBitmap src)
        {
            // Unlike RGBX2RGB, this keeps all four bytes per pixel and uses the bitmap's own
            // RowBytes as the stride, copying RowBytes * Height bytes; readCacheBmp relies on this
            // block having the layout of the bitmap it later calls SetPixels on.
            SKBitmap bmp = src.Copy(SKColorType.Rgba8888);
            int Stride = (bmp.RowBytes);
            IntPtr intptrImage = Marshal.AllocHGlobal(Stride * bmp.Height);
            Marshal.Copy(bmp.Bytes, 0, intptrImage, Stride * bmp.Height);

            return (intptrImage, Stride, bmp.Width, bmp.Height);
        }

        /// <summary>
        /// SKBitmapから BGRX形式のイメージを、RGB形式(パディングなし)に高速変換
        /// </summary>
        /// <param name="src">変換元イメージ</param>
        /// <returns>RGBイメージ,Stride,Width、Height</returns>
        public static (IntPtr pixels, int stride, int width, int height) RGBX2RGB(SKImage src)
        {
            // Same padded layout as the SKBitmap overload, but the loop writes the source bytes in
            // the order 2, 1, 0, so the first and third channels trade places in the output.
            SKBitmap bmp = SKBitmap.FromImage(src).Copy(SKColorType.Rgba8888);
            int Stride = ((3 * bmp.Width + 3) / 4) * 4;
            IntPtr intptrImage = Marshal.AllocHGlobal(Stride * bmp.Height);

            byte[] tmpRGB = new byte[Stride * bmp.Height];
            byte[] tmpRGBX = bmp.Bytes;

            Parallel.For(0, bmp.Height, y =>
            {
                int pntRGBX = y * 4 * bmp.Width;
                int pntRGB = y * Stride;
                for (int x = 0; x < bmp.Width; x++)
                {
                    tmpRGB[pntRGB] = tmpRGBX[pntRGBX + 2];
                    tmpRGB[pntRGB + 1] = tmpRGBX[pntRGBX + 1];
                    tmpRGB[pntRGB + 2] = tmpRGBX[pntRGBX];

                    pntRGBX += 4;
                    pntRGB += 3;
                }
            });

            Marshal.Copy(tmpRGB, 0, intptrImage, Stride * bmp.Height);

            return (intptrImage, Stride, bmp.Width, bmp.Height);
        }

        /// <summary>
        /// SKBitmapから RGB形式のイメージと、RGB形式(パディングなし)に高速変換
        /// </summary>
        /// <param name="src">変換元イメージ</param>
        /// <returns>RGBイメージ</returns>
        public static byte[] RGBX2BGRNotPadding(SKImage src)
        {
            // Rows are packed tightly at 3 * width bytes with no padding, and the result is a
            // managed array, not unmanaged memory; for example, a 5x2 image gives 30 bytes. The
            // first and third channels are swapped, as in the SKImage overload of RGBX2RGB.
            SKBitmap bmp = SKBitmap.FromImage(src).Copy(SKColorType.Rgba8888);
            int Stride = 3 * bmp.Width;

            byte[] tmpRGB = new byte[Stride * bmp.Height];
            byte[] tmpRGBX = bmp.Bytes;

            Parallel.For(0, bmp.Height, y =>
            {
                int pntRGBX = y * 4 * bmp.Width;
                int pntRGB = y * Stride;
                for (int x = 0; x < bmp.Width; x++)
                {
                    tmpRGB[pntRGB] = tmpRGBX[pntRGBX + 2];
                    tmpRGB[pntRGB + 1] = tmpRGBX[pntRGBX + 1];
                    tmpRGB[pntRGB + 2] = tmpRGBX[pntRGBX];

                    pntRGBX += 4;
                    pntRGB += 3;
                }
            });

            return tmpRGB;
        }

        /// <summary>
        /// バイナリ出力をしてイメージの確認を行う
        /// </summary>
        public static void DebugSave(SKBitmap bmp, string filename)
        {
            // The target is filename inside TMP_DIRECTORY under the per-user application-support
            // path built from the user profile and the process name. File.Create overwrites an
            // existing file, and if Encode returns null, the ?. skips the write and leaves an
            // empty file.
            using (System.IO.FileStream fs = System.IO.File.Create(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + Const.LIBRALY_DIRECTORY + Const.APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + Const.TMP_DIRECTORY + "/" + filename))
            {
                bmp.Encode(SKEncodedImageFormat.Jpeg, 100)?.SaveTo(fs);
                fs.Close();
            }
        }


        /// <summary>
        /// バイナリ出力をしてイメージの確認を行う
        /// </summary>
        public static void DebugSave(SKImage image, string filename)
        {
            // Converts the image to a bitmap and reuses the SKBitmap overload, so the output path
            // and the JPEG quality of 100 are the same.
            DebugSave(SKBitmap.FromImage(image), filename);
        }


        /// <summary>SKImage を System.Drawing の Bitmap にする（エンコードして渡す）</summary>
        public static System.Drawing.Bitmap ToBitmap(SKImage src)
        {
            // The image is encoded as lossless PNG and decoded by System.Drawing; the MemoryStream
            // is left open because a System.Drawing.Bitmap built from a stream needs that stream
            // for its whole lifetime.
            using (SKData data = src.Encode(SKEncodedImageFormat.Png, 100))
            {
                return new System.Drawing.Bitmap(new MemoryStream(data.ToArray()));
            }
        }

        /// <summary>
        /// SKBitmapからRGB<->BGR変換
        /// </summary>
        /// <param name="src">変換元SKImage</param>
        /// <returns>変換後SKBitmap</returns>
        public static SKBitmap RGBX2BGRX(SKImage src)
        {
            // The swap is done in place on an Rgba8888 copy, so the source image is not modified
            // and the caller owns the returned bitmap.
            SKBitmap bmp = SKBitmap.FromImage(src).Copy(SKColorType.Rgba8888);
            IntPtr pixels = bmp.GetPixels();

            unsafe
            {
                // Unsafe code must be enabled for the project. The pointer stays valid while bmp
                // is alive, and each parallel task swaps bytes 0 and 2 only for the pixels in its
                // own row.
                byte* pp = (byte*)pixels.ToPointer();

                Parallel.For(0, bmp.Height, y =>
                {
                    int pntRGBX = y * 4 * bmp.Width;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        var tmp = pp[pntRGBX];
                        pp[pntRGBX] = pp[pntRGBX + 2];
                        pp[pntRGBX + 2] = tmp;
                        pntRGBX += 4;
                    }
                });

            }

            return bmp;
        }


        /// <summary>
        /// SKImageからRGB<->BGR変換
        /// </summary>
        /// <param name="src">変換元・変換後SKImage</param>
        public static void RGBX2BGR(ref SKImage src)
        {
            // src is replaced by an image over the channel-swapped bitmap, and the caller's
            // previous image is not disposed here.
            SKBitmap bmp = RGBX2BGRX(src);
            src = SKImage.FromBitmap(bmp);
            bmp.Dispose();
        }


        /// <summary>
        /// SKBitmapをファイルに保存する
        /// </summary>
        /// <param name="bmp">SKBitmap</param>
        /// <param name="path">保存パス</param>
        /// <param name="format">保存形式(default JPEG)</param>
        /// <param name="quality">保存クオリティ(default 100%)</param>
        public static void BitmapSave(SKBitmap bmp, string path, SKEncodedImageFormat format = SKEncodedImageFormat.Jpeg, int quality = 100)
        {
            // File.Create overwrites any existing file at path, and the encoded data in the chosen
            // format and quality is written straight into that stream.
            using (FileStream fs = File.Create(path))
            {
                bmp.Encode(fs, format, quality);
                fs.Close();
            }
        }


        /// <summary>
        /// イメージ回転補正
        /// </summary>
        /// <param name="image">イメージ</param>
        /// <param name="memStream">バイナリ</param>
        /// <param name="uiDataFormat">データフォーマット</param>
        public static void ImageRotationCorrect(ref SKImage image, MemoryStream memStream, UInt32 uiDataFormat)
        {
            if (uiDataFormat == 3)
            {
                // ProcessVer3で撮像したX3fはクワッドロであってもクロップ非対応なので、
                // 回転補正も実施しない
                return;
            }

            // The default is no rotation, so a stream without tag 0x0112, or with a value other
            // than 3, 6 or 8, leaves the image unchanged.
            FileIOUtility.RotateFlipType rotateType = FileIOUtility.RotateFlipType.RotateNoneFlipNone;
            // The Exif block is parsed by hand from fixed offsets, so it is found only when the
            // marker bytes tested below sit at offsets 2 to 3 and 6 to 9, that is, when the
            // segment directly follows the first two bytes.
            byte[] imageData = memStream.ToArray();

            //Jpegのマーカー確認
            if (imageData.Length >= 22 && imageData[2] == 0xff && imageData[3] == 0xe1 && imageData[6] == 0x45 && imageData[7] == 0x78 && imageData[8] == 0x69 && imageData[9] == 0x66)
            {
                //EXIFバイトオーダーを確認 true:Motolora
                bool mortolora = true;

                // Bytes 12 and 13 both equal to 0x49 select low-byte-first reading, and any other
                // value means high byte first. The entry count is then read at offset 20, eight
                // bytes past offset 12, and the entries follow from offset 22 in 12-byte steps.
                if (imageData[12] == 0x49 && imageData[13] == 0x49)
                {
                    mortolora = false;
                }

                int tagCount = mortolora ? (imageData[20] << 8) + imageData[21] : (imageData[21] << 8) + imageData[20];
                int tagPos = 22;
                // The loop stops after tagCount entries, or earlier when a full 12-byte entry
                // would run past the data, so a truncated stream never indexes beyond the array.
                for (int i = 0; i < tagCount && tagPos + 12 <= imageData.Length; i++)
                {
                    int tag = mortolora ? (imageData[tagPos] << 8) + imageData[tagPos + 1] : (imageData[tagPos + 1] << 8) + imageData[tagPos];
                    if (tag == 0x0112)
                    {
                        // The 16-bit value at entry offset 8 selects the turn: 3 gives a half
                        // turn, 6 gives Rotate270FlipNone and 8 gives Rotate90FlipNone. The first
                        // 0x0112 entry found ends the search.
                        switch (mortolora ? (imageData[tagPos + 8] << 8) + imageData[tagPos + 9] : (imageData[tagPos + 9] << 8) + imageData[tagPos + 8])
                        {
                            case 1:
                                rotateType = FileIOUtility.RotateFlipType.RotateNoneFlipNone;
                                break;
                            case 3:
                                rotateType = FileIOUtility.RotateFlipType.Rotate180FlipNone;
                                break;
                            case 6:
                                rotateType = FileIOUtility.RotateFlipType.Rotate270FlipNone;
                                break;
                            case 8:
                                rotateType = FileIOUtility.RotateFlipType.Rotate90FlipNone;
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                    tagPos += 12;
                }

                // RotateFlip runs whenever the header check passed, even if no orientation entry
                // was found; in that case RotateNoneFlipNone leaves the image as it is.
                FileIOUtility.RotateFlip(ref image, rotateType);
            }

        }


        #endregion
    }
}
