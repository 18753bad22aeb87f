/*
 * Writes an uncompressed RGB TIFF with Exif, GPS, maker-note and thumbnail IFDs, either from an
 * SKImage (8 bits per sample) or from a bitmap buffer of 16-bit samples. Both save methods run the
 * same sequence. They fill the IFDs from the source file's tags and from param, compute every IFD
 * and value-area offset from the entry counts, patch the pointer tags with those offsets, and then
 * write the header, IFDs, thumbnail and main pixels in the order the offsets assumed.
 * FileIOSaveJpgFile assigns value offsets and serializes the IFDs, and FileIOReadWrite writes the
 * file in little-endian mode. For a FOVi source, the middle frame of its list supplies the tags,
 * and its file type is switched for the duration of the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;
using Dortanex.PhotoPro.Manager;
using Dortanex.PhotoPro.Common;
using System.Diagnostics;
using System.Threading.Tasks;

using CoreFoundation;
using Foundation;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Has no fields. Each save call builds its own IFDs, writer and buffers, so separate calls
    /// share only the constants below.
    /// </summary>
    public class FileIOSaveTifFile
    {
        const int SIZE_BITMAPHEADER = 14 + 40;    // bitmap File Header + bitmap Info Header
        /// <summary>
        /// The 8 bytes are the two-byte byte-order mark, the two-byte value 42 and the four-byte
        /// offset of the 0th IFD, as written by writeHeader. Every IFD offset is counted from the
        /// start of the file, past this header.
        /// </summary>
        const int SIZE_TIFFHEADER = 8;
        const int OFFSET_WIDTH = 14 + 4;            // biWidth offset
        const int OFFSET_HEIGHT = 14 + 8;           // biHeight offset
        const int OFFSET_BITCOUNT = 14 + 14;        // biBitCount offset
        /// <summary>Save Tif file</summary>
        /// <param name="InfileInfo"></param>
        /// <param name="outFileName"></param>
        /// <param name="image"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public EmReturn saveTifFile(ImageFileInfo InfileInfo, string outFileName, SKImage image, Ifd param)
        {
            // Writes the file as header, 0th IFD and its values, a raw copy of the ICC profile,
            // Exif IFD, GPS IFD if present, maker note, thumbnail IFD, thumbnail pixels, then main
            // pixels. image is disposed before returning, so the caller must not use it
            // afterwards. ret ends up holding the result of the last write call, because each step
            // overwrites it.
            DortanexPhotoProUtility.InitLog("saveTifFile start", true);
            EmReturn ret = EmReturn.OK;

            // 画像加工情報の取得
            ImageFileInfo baseInfile = null;

            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                // Takes the middle frame, index Count / 2, so 5 frames give index 2 and 4 frames
                // also give index 2. The frame is marked FOVi so that the type check before
                // makeIfdNote treats it as processed. It is set back to FOVb at the end.
                baseInfile = InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2];
                baseInfile.FileType = EmFileType.FOVi;          // ImageResut| 前記処理
            }
            else
            {
                baseInfile = InfileInfo;
            }

            int iScalingRate = 0;
            ushort bitSperSample = 8;
            string strPhotoProVersion = "DORTANEX Photo Pro 6.0.0.0001";

            param.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            DortanexPhotoProUtility.InitLog("TAG_PRM_SCALING_RATE:" + iScalingRate.ToString(), true);
            param.getTagValue(EmTagID.TAG_PRM_TIFF_BIT, ref bitSperSample);
            DortanexPhotoProUtility.InitLog("TAG_PRM_TIFF_BIT:" + bitSperSample.ToString(), true);
            // 画像加工バージョン
            param.getTagValue(EmTagID.TAG_PRM_PHOTOPROVERSIONE, ref strPhotoProVersion);
            DortanexPhotoProUtility.InitLog("TAG_PRM_PHOTOPROVERSIONE:" + strPhotoProVersion.ToString(), true);
            
            // カラースペース
            string colorSpace = "sRGB";
            param.getTagValue(EmTagID.TAG_MAKERCOLORSPACE, ref colorSpace);
            DortanexPhotoProUtility.InitLog("TAG_MAKERCOLORSPACE:" + colorSpace, true);

            // Orientation
            ushort usRotate = 1;
            // usRotate defaults to 1 and goes into the Orientation tags of both the 0th and
            // thumbnail IFDs. The pixels themselves are written as given, not rotated.
            param.getTagValue(EmTagID.TAG_ORIENTATION, ref usRotate);

            Ifd ifd0th = new Ifd();
            Ifd ifdExif = new Ifd();
            Ifd ifdNote = new Ifd();
            Ifd ifdGPS = new Ifd();
            Ifd ifd1th = new Ifd();

            uint ifd0thOffset = 0;
            uint ifdExifOffset = 0;
            uint offGps = 0;
            uint offNote = 0;
            uint offNoteEnd = 0;
            uint ifd1thOffset = 0;
            uint offset = 0;

            // image Date
            DateTime dt = System.DateTime.Now;
            // Exif date format, 19 characters. The current local time is used as DateTime in the
            // 0th and thumbnail IFDs and is passed to the Exif builder.
            string strTime = dt.ToString("yyyy:MM:dd HH:mm:ss");

            // Used here only for its IFD helpers: chgValueOffset, writeIfd and writeIfdData. No
            // JPEG is produced.
            FileIOSaveJpgFile ifdOpe = new FileIOSaveJpgFile();

            // image size
            uint iImageTotalSize = 0;

            // 3 bytes per pixel, rows unpadded as they are written below. Example: width 1001 gives
            // 3003 per row, multiplied by the height.
            iImageTotalSize = (uint)(image.Width * 24 / 8);

            iImageTotalSize *= (uint)image.Height;

            // 0thIFD
            ushort usCopyrightSave = 0;
            param.getTagValue(EmTagID.TAG_PRM_SAVE_COPYRIGHT, ref usCopyrightSave);
            // The strip byte count passed here is the unpadded pixel total. The strip offset entry
            // gets only a placeholder, which is replaced by mainImageOffset once the thumbnail
            // length is known.
            makeIfd0th(baseInfile, strTime, (ushort)image.Width, (ushort)image.Height, bitSperSample, iImageTotalSize, colorSpace, usRotate, usCopyrightSave, ifd0th);      // 0thIFD
            DortanexPhotoProUtility.InitLog("complete makeIfd0th:", true);

            // ExifIFD
            FileIOComMakeMaker comMaker = new FileIOComMakeMaker();
            comMaker.makeIfdExif2(baseInfile, strTime, colorSpace, (ushort)image.Width, (ushort)image.Height, ifdExif, param, false);
            DortanexPhotoProUtility.InitLog("complete makeIfdExif:", true);

            // GPS IFD
            comMaker.makeIfdGPS(baseInfile, ifdGPS, param, InfileInfo, true);

            //画像加工していなければ、MakerP和ifdNoteFOVは保存しない
            // Exif MakerNoteIFD
            if (baseInfile.FileType == EmFileType.FOVb
                || baseInfile.FileType == EmFileType.FOVi
                || baseInfile.FileType == EmFileType.DNG_Process6_Frame
                || baseInfile.FileType == EmFileType.DNG_Process6_Still)
            {
                // For other file types ifdNote stays empty. The layout below still reserves the
                // 10-byte prefix and a 2-byte entry count for it, and an empty note IFD is still
                // written.
                comMaker.makeIfdNote(baseInfile, strPhotoProVersion, colorSpace, ifdNote, param, InfileInfo, false);
                DortanexPhotoProUtility.InitLog("complete makeIfdNote:", true);
            }

            // Exif Thumbnail Ifd
            makeIfd1th(baseInfile, strTime, usRotate, ifd1th);
            DortanexPhotoProUtility.InitLog("complete makeIfdNote:", true);

            ifd0thOffset = 8;   //tiffファイルヘッダ分
            uint valueOffset = (uint)(SIZE_TIFFHEADER + (ifd0th.Count * 12 + 2 + 4));     // IfdEntryごとに12Byte+2byte(Entry個数)+0th終了の4byte
            // chgValueOffset receives the first byte after the 0th IFD table. Afterwards
            // valueOffset is treated as the end of the 0th IFD's out-of-line values. Example: 22
            // entries give 8 + 22*12 + 2 + 4 = 278 as the starting point.
            ifdOpe.chgValueOffset(ifd0th, ref valueOffset);
            ushort iccProfileSize = 0;
            byte[] iccProfile = null;
            // Makes the same colorSpace-to-profile choice as makeIfd0th, with unknown names
            // falling back to sRGB. iccProfileSize reserves room for the raw profile copy written
            // after the 0th IFD's values.
            switch (colorSpace)
            {
                case "sRGB":
                    iccProfileSize = (ushort)Const.ICCProfile_sRGB.Length;
                    iccProfile = Const.ICCProfile_sRGB;
                    break;
                case "AdobeRGB(1998)":
                    iccProfileSize = (ushort)Const.ICCProfile_AdobeRGB.Length;
                    iccProfile = Const.ICCProfile_AdobeRGB;
                    break;
                case "AppleRGB":
                    iccProfileSize = (ushort)Const.ICCProfile_AppleRGB.Length;
                    iccProfile = Const.ICCProfile_AppleRGB;
                    break;
                case "Colormatch RGB":
                    iccProfileSize = (ushort)Const.ICCProfile_ColorMatchRGB.Length;
                    iccProfile = Const.ICCProfile_ColorMatchRGB;
                    break;
                case "ROMM RGB":
                    iccProfileSize = (ushort)Const.ICCProfile_ROMMRGB.Length;
                    iccProfile = Const.ICCProfile_ROMMRGB;
                    break;
                default:
                    iccProfileSize = (ushort)Const.ICCProfile_sRGB.Length;
                    iccProfile = Const.ICCProfile_sRGB;
                    break;
            }
            // The Exif IFD starts after that raw copy. Its own values start after its table: 12
            // bytes per entry, 2 for the count and 4 for the next pointer.
            ifdExifOffset = valueOffset + iccProfileSize;
            uint offset2 = valueOffset + iccProfileSize + (uint)(ifdExif.Count * 12 + 2 + 4);
            ifdOpe.chgValueOffset(ifdExif, ref offset2);
            // offset keeps the GPS IFD start for the GPS pointer set below.
            offset = offset2;

            // With no GPS entries, the GPS table takes no space and the maker note begins directly
            // at offset2. Otherwise the GPS values start after the GPS table.
            if (ifdGPS.Count == 0)
            {
                offGps = offset2;
            }
            else
            {
                offGps = offset2 + (uint)(ifdGPS.Count * 12 + 2 + 4);
            }
            ifdOpe.chgValueOffset(ifdGPS, ref offGps);
            // The maker note starts where the GPS values end.
            offNote = offGps;
            // Counts the 10-byte prefix written before the note IFD, plus 2 bytes of entry count
            // and 12 per entry. No 4 is added because the note IFD is written without a next-IFD
            // pointer. Example: 5 entries put the note values at offNote + 72.
            offNoteEnd = offNote + (uint)(ifdNote.Count * 12 + 2) + 10;
            ifdOpe.chgValueOffset(ifdNote, ref offNoteEnd);

            // The pointer entries were created holding 0 and are patched now that the offsets are
            // known. If the source had a GPS pointer but ifdGPS is empty, that entry keeps its 0.
            ifd0th.setTagValue(EmTagID.TAG_EXIF_IFD_POINTER, ifdExifOffset);
            DortanexPhotoProUtility.InitLog("complete ifd0th.setTagValue:", true);
            if (ifdGPS.Count != 0)
            {
                ifd0th.setTagValue(EmTagID.TAG_GPS_IFD_POINTER, offset);
            }
            DortanexPhotoProUtility.InitLog("complete ifd0th.setTagValue:", true);
            // The maker-note entry points at the start of the prefix. Its count and size cover the
            // prefix, the note IFD and the note values, so the whole block is read as one value.
            ifdExif.setTagOffet(EmTagID.TAG_MAKERNOTE, offNote);
            DortanexPhotoProUtility.InitLog("ifdExif.setTagOffet", true);
            IfdEntry entryMaker = ifdExif.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            entryMaker.valueSize = (int)(offNoteEnd - offNote);
            entryMaker.count = (int)(offNoteEnd - offNote);
            DortanexPhotoProUtility.InitLog("offNoteEnd:" + offNoteEnd.ToString(), true);

            // 0thIFDと圧縮画像との距離
            offset = offNoteEnd;
            // From here offset holds the thumbnail IFD start. It is written below as the 0th IFD's
            // next-IFD pointer, which chains the thumbnail IFD after the main image.
            ifd1thOffset = offNoteEnd + (uint)(ifd1th.Count * 12 + 2 + 4);    // IfdEntryごとに12Byte+2byte(Entry個数)+Next IFDの4BYTE
            // After this call ifd1thOffset is used as the end of the thumbnail IFD's values. That
            // is where the thumbnail pixels go, and it is the value the thumbnail strip-offset
            // tags receive.
            ifdOpe.chgValueOffset(ifd1th, ref ifd1thOffset);

            // FileWriteクラスのインスタンス化
            FileIOReadWrite fileWrite = new FileIOReadWrite();
            DortanexPhotoProUtility.InitLog("before openWrite", true);
            ret = fileWrite.openWrite(outFileName);
            // Set before the first multi-byte write, so the header offset and all IFD values are
            // little-endian, matching the mark writeHeader writes.
            fileWrite.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            // ファイルヘッダ
            ret = writeHeader(fileWrite, ifd0thOffset);
            DortanexPhotoProUtility.InitLog("compete writeHeader", true);

            //nonRootated画像を縮小
            SKImage image2 = null;
            // A landscape image is scaled toward 160×120, and a portrait or square one toward
            // 120×160. The IFD then gets the size resizeImage actually returned, not these
            // targets.
            if (image.Width > image.Height)
            {
                FileIOUtility.resizeImage(image, 160, 120, ref image2);
            }
            else
            {
                FileIOUtility.resizeImage(image, 120, 160, ref image2);
            }

            // These replace the fixed 160 and 120 that makeIfd1th put into the thumbnail IFD.
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_IMAGEWIDTH, (ushort)image2.Width);
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_IMAGELENGTH, (ushort)image2.Height);
            ret = ifd1th.setTagValue(EmTagID.TAG_ROWSPERSTRIP, (ushort)image2.Height);
            // The thumbnail is converted to unpadded 3-byte pixels, so its length is exactly width
            // * height * 3 and can be used as the strip byte count. RGBX2BGRNotPadding writes B,G,R,
            // so the image is swapped first to give R,G,B.
            FileIOUtility.RGBX2BGR(ref image2);
            byte[] thumbBuf = FileIOUtility.RGBX2BGRNotPadding(image2);
            image2.Dispose();
            image2 = null;

            // The main pixels follow the thumbnail pixels directly. Example: a 160×107 thumbnail
            // is 51360 bytes, so the main strip starts at ifd1thOffset + 51360.
            uint mainImageOffset = ifd1thOffset + (uint)thumbBuf.Length;
            ret = ifd0th.setTagValue(EmTagID.TAG_STRIPOFFSETS, mainImageOffset);

            // 0thIFD書き込み
            DortanexPhotoProUtility.InitLog("0thIFD write pos:" + fileWrite.getPresentPosition().ToString(), true);
            ret = ifdOpe.writeIfd(fileWrite, ifd0th);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfd 0th", true);
            // offset equals offNoteEnd here, the thumbnail IFD start, making it the next IFD after
            // the 0th.
            ret = fileWrite.writeValue(offset);
            DortanexPhotoProUtility.InitLog("compete fileWrite.writeValue", true);
            ret = ifdOpe.writeIfdData(fileWrite, ifd0th);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfdData 0th", true);
            DortanexPhotoProUtility.InitLog("ICC_Profile write pos:" + fileWrite.getPresentPosition().ToString(), true);

            // Fills the gap reserved when ifdExifOffset was computed, so the Exif IFD lands at its
            // computed offset. The profile is also carried as the value of the ICC entry in the
            // 0th IFD.
            ret = fileWrite.writeBytes(iccProfile);
            iccProfile = null;

            // Exif IFD書き込み
            DortanexPhotoProUtility.InitLog("ExifIFD write pos:" + fileWrite.getPresentPosition().ToString(), true);
            ret = ifdOpe.writeIfd(fileWrite, ifdExif);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfd EXIF", true);
            uint nextOffset = 0;
            // 0 ends the chain for the Exif IFD. The Exif and GPS IFDs are reached only through
            // the pointer tags.
            ret = fileWrite.writeValue(nextOffset);
            DortanexPhotoProUtility.InitLog("compete fileWrite.writeValue", true);
            ret = ifdOpe.writeIfdData(fileWrite, ifdExif);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfdData EXIF", true);

            // exif GPSIFD書き込み
            if (ifdGPS.Count != 0)
            {
                ret = ifdOpe.writeIfd(fileWrite, ifdGPS);
                DortanexPhotoProUtility.InitLog("compete jpg.writeIfd GPS", true);
                ret = fileWrite.writeValue(nextOffset);
                DortanexPhotoProUtility.InitLog("compete fileWrite.writeValue", true);
                ret = ifdOpe.writeIfdData(fileWrite, ifdGPS);
                DortanexPhotoProUtility.InitLog("compete jpg.writeIfdData GPS", true);
            }

            // exif MakerNote書き込み
            DortanexPhotoProUtility.InitLog("Note write pos:" + fileWrite.getPresentPosition().ToString(), true);
            // The 10-byte prefix counted in offNoteEnd. It is written first, so the note table
            // begins at offNote + 10.
            byte[] makerNote = {
                0x53, 0x49, 0x47, 0x4D, 0x41,
                0x00,
                0x00, 0x00, 0x00, 0x03
            };
            ret = fileWrite.writeBytes(makerNote);
            DortanexPhotoProUtility.InitLog("compete fileWrite.writeBytes", true);
            ret = ifdOpe.writeIfd(fileWrite, ifdNote);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfd Note", true);
            // No next pointer follows the note table, matching the offNoteEnd calculation.
            ret = ifdOpe.writeIfdData(fileWrite, ifdNote);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfdData Note", true);

            // ThumbnailIFD作成
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_STRIPOFFSETS, ifd1thOffset);
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_STRIPBYTECOUNTS, (uint)thumbBuf.Length);
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ifd1thOffset);
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, (uint)thumbBuf.Length);

            // thumbnailIFDの書き込み
            DortanexPhotoProUtility.InitLog("try to write 1stIFD pos:" + fileWrite.getPresentPosition().ToString(), true);
            ret = ifdOpe.writeIfd(fileWrite, ifd1th);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfd 1th", true);
            uint nextOffset4 = 0;
            // 0 marks the thumbnail IFD as the last in the chain.
            ret = fileWrite.writeValue(nextOffset4);
            ret = ifdOpe.writeIfdData(fileWrite, ifd1th);
            DortanexPhotoProUtility.InitLog("compete jpg.writeIfdData 1th", true);

            // サムネイルを書き込む
            DortanexPhotoProUtility.InitLog("complete to write 1stIFD pos:" + fileWrite.getPresentPosition().ToString(), true);
            // These bytes land at ifd1thOffset only because everything above was written in the
            // order the offsets were computed.
            ret = fileWrite.writeBytes(thumbBuf);
            thumbBuf = null;
            DortanexPhotoProUtility.InitLog("compete fileWrite.writeBytes thumbBuf", true);

            DortanexPhotoProUtility.InitLog("mainImage write pos:" + fileWrite.getPresentPosition().ToString(), true);
            // image---------------著しく重い--------------------->byte[]配列に変換
            // The SKBitmap overload writes R,G,B (the SKImage one writes B,G,R).
            (IntPtr imagePtr, int Stride, int Width, int Height) = FileIOUtility.RGBX2RGB(SKBitmap.FromImage(image));
            // 同じビット数のBitmap取得は困難であるため、Stride毎に処理
            int LineWidth = Width * 3;
            byte[] LineBytes = new byte[LineWidth];
            for (int iHeight = 0; iHeight < Height; iHeight++)
            {
                int ptr = iHeight * Stride;
                Marshal.Copy(imagePtr + ptr , LineBytes, 0, LineWidth);
                ret = fileWrite.writeBytes(LineBytes);
            }
            // 後始末 byte[]重いので参照外 大きすぎるので他のGCが作動するまで要メモリ
            LineBytes = null;
            // Released only after the last row is copied. imagePtr must not be used after this.
            Marshal.FreeHGlobal(imagePtr);
            DortanexPhotoProUtility.InitLog("compete fileWrite.writeBytes mainBuf", true);

            // 後始末
            image.Dispose();
            image = null;
            fileWrite.close();
            fileWrite = null;
            DortanexPhotoProUtility.garbageCollect();
            DortanexPhotoProUtility.InitLog("after close", true);


            // 画像加工保存時ファイルタイプの戻し処理
            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                // Sets the middle frame back to FOVb whatever its type was before the save. This
                // step is reached only if nothing above threw.
                InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2].FileType = EmFileType.FOVb;
            }
            return ret;
        }

        /// <summary>メモリからTIFF画像を保存する</summary>
        /// <param name="InfileInfo">保存元情報</param>
        /// <param name="outFileName">保存先ファイル名</param>
        /// <param name="imageByte">画像格納バッファ</param>
        /// <param name="param">Tag情報</param>
        /// <param name="img">イメージ格納クラス※SKImageあるいはSKBitmap</param>
        public EmReturn saveTifFile_16Bit(ImageFileInfo InfileInfo, string outFileName, byte[] imageByte, Ifd param, ref SKImage img)
        {
            // The main image is the 16-bit RGB rows of imageByte, copied without conversion, and
            // an 8-bit thumbnail is built from them. imageByte must start with the 14+40-byte
            // bitmap header followed by 4-byte-aligned rows of 6-byte pixels. img is set to an
            // image made from the thumbnail only when it is passed in as null. Unlike saveTifFile,
            // no raw ICC copy is written and Orientation stays 1.
            DortanexPhotoProUtility.InitLog("start saveTifFile_16Bit", true);
            EmReturn ret = EmReturn.OK;

            // 画像加工情報の取得
            ImageFileInfo baseInfile = null;

            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                // Uses the same middle-frame selection as saveTifFile, restored to FOVb at the
                // end.
                baseInfile = InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2];
                baseInfile.FileType = EmFileType.FOVi;          // ImageResutl | 前記処理
            }
            else
            {
                baseInfile = InfileInfo;
            }
            int iScalingRate = 0;
            ushort bitSperSample = 8;
            string photoPro = "DORTANEX Photo Pro 6.0.0.0001";

            param.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref iScalingRate);
            param.getTagValue(EmTagID.TAG_PRM_TIFF_BIT, ref bitSperSample);


            // 画像加工バージョン
            param.getTagValue(EmTagID.TAG_PRM_PHOTOPROVERSIONE, ref photoPro);

            // カラースペース
            string colorSpace = "sRGB";
            param.getTagValue(EmTagID.TAG_MAKERCOLORSPACE, ref colorSpace);

            // Orientation
            ushort usRotate = 1;


            Ifd ifd0th = new Ifd();
            Ifd ifdExif = new Ifd();
            Ifd ifdNote = new Ifd();
            Ifd ifdGPS = new Ifd();
            Ifd ifd1th = new Ifd();

            uint offset = 0;
            uint ifd0thOffset = 0;
            uint ifdExifOffset = 0;
            uint offGps = 0;
            uint offNote = 0;
            uint offNoteEnd = 0;
            uint ifd1thOffset = 0;

            // Imageの生成日時
            DateTime dt = System.DateTime.Now;
            string strTime = dt.ToString("yyyy:MM:dd HH:mm:ss");

            FileIOSaveJpgFile ifdOpe = new FileIOSaveJpgFile();

            // The source is the BMP headers (54 bytes), then rows top down, each pixel R,G,B 16-bit
            // little-endian. Only the low 16 bits of biWidth are read, so widths above 65535 are not supported.
            ushort imageWidth = System.BitConverter.ToUInt16(imageByte, OFFSET_WIDTH);
            // Read as signed because a negative height marks a top-down bitmap. The absolute value
            // is used as the row count, narrowed to ushort.
            int imageHeight = System.BitConverter.ToInt32(imageByte, OFFSET_HEIGHT);
            ushort imageHeightUint = 0;
            if (imageHeight < 0)
            {
                imageHeightUint = (ushort)(imageHeight * -1);
            }
            else
            {
                imageHeightUint = (ushort)imageHeight;
            }

            // 1行のバイト数(ピクセル×bitSperSample(16) ×3(RGB)を8(bit)で割って、byte換算)
            int readBitSize = imageWidth * 48 / 8;
            // readBitSize is the unpadded row length written to the TIFF (6 bytes per pixel).
            // readImageSize is the source row stride, rounded up to a multiple of 4 as bitmap rows
            // are. Example: width 1001 gives 6006 and 6008.
            int readImageSize = imageWidth * 48 / 8;

            if (readImageSize % 4 != 0)
            {
                readImageSize = ((readImageSize / 4 + 1) * 4);
            }
            // Pixel data starts at the info-header size stored at offset 14 plus the 14-byte file
            // header, which is 54 for a 40-byte info header.
            int iImageStripeOffset = BitConverter.ToInt32(imageByte, 14) + 14;

            // 画像サイズの確認
            chgPixelSize_Tiff16Bit(imageByte, bitSperSample);

            // サムネイルに使うbitmapの取得
            int thumbBmpW = 0;
            int thumbBmpH = 0;
            // 最大値調整
            if (imageWidth > imageHeightUint)
            {
                thumbBmpW = 160;
                thumbBmpH = (int)(imageHeightUint * ((double)thumbBmpW / (double)imageWidth));
            }
            else if (imageWidth == imageHeightUint)
            {
                thumbBmpH = 120;
                thumbBmpW = (int)(imageWidth * ((double)thumbBmpH / (double)imageHeightUint));
            }
            else
            {
                thumbBmpH = 160;
                thumbBmpW = (int)(imageWidth * ((double)thumbBmpH / (double)imageHeightUint));
            }

            // 0thIFD
            ushort usCopyrightSave = 0;
            param.getTagValue(EmTagID.TAG_PRM_SAVE_COPYRIGHT, ref usCopyrightSave);

            // The strip byte count is the unpadded rows as they are written below.
            makeIfd0th(baseInfile, strTime, imageWidth, imageHeightUint, bitSperSample, (uint)(readBitSize * imageHeightUint), colorSpace, usRotate, usCopyrightSave, ifd0th);      // 0thIFD

            // ExifIFD
            FileIOComMakeMaker comMaker = new FileIOComMakeMaker();
            comMaker.makeIfdExif2(baseInfile, strTime, colorSpace, imageWidth, imageHeightUint, ifdExif, param, false);

            // GPS IFD
            comMaker.makeIfdGPS(baseInfile, ifdGPS, param, InfileInfo, true);

            //画像加工していなければ、MakerNoteはUperCaseInformationのみを保存する
            // Exif MakerNoteIFD
            if (baseInfile.FileType == EmFileType.FOVb
                || baseInfile.FileType == EmFileType.FOVi
                || baseInfile.FileType == EmFileType.DNG_Process6_Frame
                || baseInfile.FileType == EmFileType.DNG_Process6_Still)
            {
                comMaker.makeIfdNote(baseInfile, photoPro, colorSpace, ifdNote, param, InfileInfo, false);
            }

            // Exif Thumbnail Ifd
            makeIfd1th(baseInfile, strTime, usRotate, ifd1th);

            ifd0thOffset = 8;   //tiffファイルヘッダ分
            uint valueOffset = (uint)(SIZE_TIFFHEADER + (ifd0th.Count * 12 + 2 + 4));     // IfdEntryごとに12Byte+2byte(Entry個数)+0th終了の4byte
            // Same layout arithmetic as saveTifFile: header, then the 0th IFD table, then its
            // values.
            ifdOpe.chgValueOffset(ifd0th, ref valueOffset);

            // No raw ICC copy is written in this method, so the Exif IFD directly follows the 0th
            // IFD's values.
            ifdExifOffset = valueOffset;
            valueOffset = valueOffset + (uint)(ifdExif.Count * 12 + 2 + 4);
            ifdOpe.chgValueOffset(ifdExif, ref valueOffset);
            offset = valueOffset; // GPS IFDの先頭位置

            // With no GPS entries the maker note starts right after the Exif values. Otherwise it
            // starts after the GPS table and its values.
            if (ifdGPS.Count == 0)
            {
                offGps = valueOffset;
            }
            else
            {
                offGps = valueOffset + (uint)(ifdGPS.Count * 12 + 2 + 4);
            }
            ifdOpe.chgValueOffset(ifdGPS, ref offGps);
            offNote = offGps;
            // Adds the 10-byte prefix, the 2-byte count and 12 bytes per entry, with no next
            // pointer, as the note is written below.
            offNoteEnd = offNote + (uint)(ifdNote.Count * 12 + 2) + 10;
            ifdOpe.chgValueOffset(ifdNote, ref offNoteEnd);

            ifd0th.setTagValue(EmTagID.TAG_EXIF_IFD_POINTER, ifdExifOffset);
            if (ifdGPS.Count != 0)
            {
                ifd0th.setTagValue(EmTagID.TAG_GPS_IFD_POINTER, offset);
            }
            ifdExif.setTagOffet(EmTagID.TAG_MAKERNOTE, offNote);
            IfdEntry entryMaker = ifdExif.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            entryMaker.valueSize = (int)(offNoteEnd - offNote);
            entryMaker.count = (int)(offNoteEnd - offNote);



            //0thIFDと圧縮画像との距離
            offset = offNoteEnd;

            ifd1thOffset = offNoteEnd + (uint)(ifd1th.Count * 12 + 2 + 4);    // IfdEntryごとに12Byte+2byte(Entry個数)+Next IFDの4BYTE
            // Afterwards ifd1thOffset is where the thumbnail pixels start.
            ifdOpe.chgValueOffset(ifd1th, ref ifd1thOffset);

            //サムネイル画像作成 15ms
            int imageByteLength = thumbBmpW * thumbBmpH * 4;
            SKBitmap bmp = new SKBitmap(thumbBmpW, thumbBmpH, SKColorType.Rgb888x, SKAlphaType.Unknown);
            byte[] bmpBuf = new byte[imageByteLength];

            //サムネイル画像を生成 128ms
            createThumbBuf(imageWidth, imageHeightUint, thumbBmpW, thumbBmpH, imageByte, ref bmpBuf, iImageStripeOffset);

            if (img == null)
            {
                IntPtr pixels = bmp.GetPixels();
                unsafe
                {
                    byte* ptr = (byte*)(pixels.ToPointer());
                    // Rows are filled in parallel, since each writes only its own Width*4 bytes.
                    // Bytes 0 and 2 of each pixel are swapped and byte 3 is left as is. The row
                    // index assumes bmp rows are exactly Width*4 bytes.
                    Parallel.For(0, bmp.Height, (iHeight) =>
                    {
                        int bitIndex = iHeight * 4 * bmp.Width;
                        for (int iWidth = 0; iWidth < bmp.Width; iWidth++)
                        {
                            ptr[bitIndex] = bmpBuf[bitIndex + 2];
                            ptr[bitIndex + 1] = bmpBuf[bitIndex + 1];
                            ptr[bitIndex + 2] = bmpBuf[bitIndex];
                            bitIndex += 4;
                        }
                    });
                }
                img = SKImage.FromBitmap(bmp);
            }

            // 3 bytes per pixel, unpadded, so its length is the thumbnail strip size. Example:
            // 160×106 gives 50880 bytes.
            byte[] tempBuf = new byte[bmp.Height * bmp.Width * 3];

            //4byteを3byteに削って4byte目をなき者にしている
            int lineCount = 0;
            int lineIndex = 0;
            int RGBPosition = 0;
            int BGRAPosition = 0;

            // For each pixel, bytes 2, 1 and 0 of the 4-byte source are stored in that order and
            // the fourth byte is dropped.
            for (int lineNo = 0; lineNo < bmp.Height; lineNo++)
            {
                lineCount = lineNo * bmp.Width * 3;
                lineIndex = lineNo * bmp.Width * 4;
                for (int widthNo = 0; widthNo < bmp.Width; widthNo++)
                {
                    RGBPosition = widthNo * 3 + lineCount;
                    BGRAPosition = widthNo * 4 + lineIndex;
                    tempBuf[RGBPosition] = bmpBuf[BGRAPosition + 2];
                    tempBuf[RGBPosition + 1] = bmpBuf[BGRAPosition + 1];
                    tempBuf[RGBPosition + 2] = bmpBuf[BGRAPosition + 0];
                }
            }
            bmpBuf = null;
            //サムネイル作成終了

            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_IMAGEWIDTH, (ushort)thumbBmpW);
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_IMAGELENGTH, (ushort)thumbBmpH);
            ret = ifd1th.setTagValue(EmTagID.TAG_ROWSPERSTRIP, (ushort)thumbBmpH);
            // The main rows follow the thumbnail. Example: with a 160×106 thumbnail the main strip
            // starts at ifd1thOffset + 50880.
            uint mainImageOffset = ifd1thOffset + (uint)tempBuf.Length;
            ret = ifd0th.setTagValue(EmTagID.TAG_STRIPOFFSETS, mainImageOffset);

            // i/oの処理
            // FileWriteクラスのインスタンス化
            FileIOReadWrite fileWrite = new FileIOReadWrite();
            DortanexPhotoProUtility.InitLog("before openWrite", true);
            ret = fileWrite.openWrite(outFileName);
            fileWrite.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            // ファイルヘッダ
            ret = writeHeader(fileWrite, ifd0thOffset);

            // 0thIFD書き込み
            ret = ifdOpe.writeIfd(fileWrite, ifd0th);
            // offset equals offNoteEnd, so this links the thumbnail IFD as the next IFD.
            ret = fileWrite.writeValue(offset);
            ret = ifdOpe.writeIfdData(fileWrite, ifd0th);

            // Exif IFD書き込み
            ret = ifdOpe.writeIfd(fileWrite, ifdExif);
            uint nextOffset = 0;
            ret = fileWrite.writeValue(nextOffset);
            ret = ifdOpe.writeIfdData(fileWrite, ifdExif);

            // exif GPSIFD書き込み
            if (ifdGPS.Count != 0)
            {
                ret = ifdOpe.writeIfd(fileWrite, ifdGPS);
                ret = fileWrite.writeValue(nextOffset);
                ret = ifdOpe.writeIfdData(fileWrite, ifdGPS);
            }

            // exif MakerNote書き込み
            byte[] makerNote = new byte[]{
                0x53, 0x49, 0x47, 0x4D, 0x41,
                0x00,
                0x00, 0x00, 0x00, 0x03
            };
            ret = fileWrite.writeBytes(makerNote);
            ret = ifdOpe.writeIfd(fileWrite, ifdNote);
            ret = ifdOpe.writeIfdData(fileWrite, ifdNote);

            // ThimnailIFD
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_STRIPOFFSETS, ifd1thOffset);
            // Only the strip tags are set here. The interchange-format tags that saveTifFile sets
            // are not.
            ret = ifd1th.setTagValue(EmTagID.TAG_1TH_STRIPBYTECOUNTS, (uint)tempBuf.Length);

            ret = ifdOpe.writeIfd(fileWrite, ifd1th);
            uint nextOffset4 = 0;
            ret = fileWrite.writeValue(nextOffset4);
            ret = ifdOpe.writeIfdData(fileWrite, ifd1th);

            // サムネイルを描I込み
            ret = fileWrite.writeBytes(tempBuf);
            tempBuf = null;

            // 作成した byte配列をwriteBytesして、念のため一行づつ書き込む
            byte[] lineData = new byte[readBitSize];
            // Source row n starts at iImageStripeOffset + n * readImageSize, and only readBitSize
            // bytes are written, so the TIFF rows are packed. Example: width 1001, row 2 starts at
            // 54 + 2*6008 = 12070 and 6006 bytes are copied.
            for (int heightFor16bit = 0; heightFor16bit < imageHeightUint; heightFor16bit++)
            {
                Buffer.BlockCopy(imageByte, iImageStripeOffset + heightFor16bit * readImageSize, lineData, 0, readBitSize);
                ret = fileWrite.writeBytes(lineData);
            }
            lineData = null;
            // 後始末
            fileWrite.close();
            fileWrite = null;
            imageByte = null;
            DortanexPhotoProUtility.garbageCollect();
            DortanexPhotoProUtility.InitLog("after close", true);

            // 画像加工保存時ファイルタイプの戻し処理
            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                // Restores the middle frame's type as in saveTifFile.
                InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2].FileType = EmFileType.FOVb;
            }
            return ret;
        }

        /// <summary>Create thumbnail image Buffer</summary>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="thumbWidth"></param>
        /// <param name="thumbHeight"></param>
        /// <param name="aftBuf"></param>
        /// <param name="thumbBuf"></param>
        /// <param name="iHeader"></param>
        private void createThumbBuf(int imageWidth, int imageHeight, int thumbWidth, int thumbHeight, byte[] aftBuf, ref byte[] thumbBuf, int iHeader)
        {
            // Works in two steps: it box-averages the source into an intermediate bitmap, then
            // resizes that with Medium quality to exactly thumbWidth×thumbHeight and copies
            // thumbBuf.Length bytes into thumbBuf. iHeader is the byte offset of the pixel data in
            // aftBuf.
            int thumbStride = thumbWidth * 24 / 8;

            if (thumbStride % 4 != 0)
            {
                thumbStride = (thumbStride / 4 + 1) * 4;
            }

            // Source stride: 6 bytes per pixel rounded up to 4, the same as readImageSize in the
            // caller.
            int iInputImageStride = imageWidth * 48 / 8;
            if (iInputImageStride % 4 != 0)
            {
                iInputImageStride = (iInputImageStride / 4 + 1) * 4;
            }

            // Box size per intermediate pixel, by integer division. Example: 6000×4000 to 160×106
            // gives boxes of 37 by 37 (6000/160 and 4000/106 both truncate to 37). A source
            // smaller than the thumbnail gives a zero box.
            int iSmallRectHeight = imageHeight / thumbHeight;
            int iSmallRectWidth = imageWidth / thumbWidth;

            DortanexPhotoProUtility.garbageCollect();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The intermediate bitmap covers only whole boxes. In the example it is 6000/37 = 162
            // by 4000/37 = 108, slightly larger than the target, and the final resize corrects
            // that.
            SKBitmap thumbBmp = new SKBitmap(imageWidth / iSmallRectWidth, imageHeight / iSmallRectHeight, SKColorType.Rgb888x, SKAlphaType.Unknown);
            // Filled below and then given to the bitmap through unmanaged memory and SetPixels.
            // Stride is 4 bytes per Rgb888x pixel.
            byte[] thumbBmpData = thumbBmp.Bytes;
            int Stride = thumbBmp.Width * 4;

            // One task per intermediate row. Each task keeps its own sums and writes only to its
            // own row.
            Parallel.For(0, thumbBmp.Height, thumbY => {
                int iRed = 0;
                int iGreen = 0;
                int iBlue = 0;

                int iRedSum = 0;
                int iGreenSum = 0;
                int iBlueSum = 0;

                int posInBuf = 0;
                int iRectStartX = 0;

                for (int thumbX = 0; thumbX < thumbBmp.Width; thumbX++)
                {
                    for (int iSmallRectY = 0; iSmallRectY < iSmallRectHeight; iSmallRectY++)
                    {
                        // Start of source row thumbY*box + iSmallRectY, without iHeader, which is
                        // added at each read.
                        posInBuf = (thumbY * iSmallRectHeight + iSmallRectY) * iInputImageStride;
                        for (int iSmallRectX = 0; iSmallRectX < iSmallRectWidth; iSmallRectX++)
                        {
                            // 6 bytes per source pixel. Offsets +1, +3 and +5 are the high bytes
                            // of the little-endian 16-bit R, G and B samples, so each sample is
                            // reduced to 8 bits. Example: sample 0x3A7F contributes 0x3A.
                            iRectStartX = (thumbX * iSmallRectWidth + iSmallRectX) * 6;
                            iRedSum += aftBuf[iHeader + iRectStartX + posInBuf + 1];
                            iGreenSum += aftBuf[iHeader + iRectStartX + posInBuf + 3];
                            iBlueSum += aftBuf[iHeader + iRectStartX + posInBuf + 5];
                        }
                    }
                    // Integer mean over the box, always within 0..255. The sums are reset for the
                    // next pixel.
                    iRed = iRedSum / (iSmallRectHeight * iSmallRectWidth);
                    iGreen = iGreenSum / (iSmallRectHeight * iSmallRectWidth);
                    iBlue = iBlueSum / (iSmallRectHeight * iSmallRectWidth);

                    iRedSum = 0;
                    iGreenSum = 0;
                    iBlueSum = 0;

                    // R, G and B go into bytes 0..2 of the 4-byte pixel, and byte 3 is not
                    // written.
                    thumbBmpData[thumbX * 4 + thumbY * Stride] = (byte)iRed;       // R
                    thumbBmpData[thumbX * 4 + 1 + thumbY * Stride] = (byte)iGreen;   // G
                    thumbBmpData[thumbX * 4 + 2 + thumbY * Stride] = (byte)iBlue; // B
                }
            });

            // SetPixels makes thumbBmp read from st, so st stays allocated until Resize below has
            // read it and is freed only afterwards.
            var st = Marshal.AllocHGlobal(thumbBmpData.Length);
            Marshal.Copy(thumbBmpData, 0, st, thumbBmpData.Length);
            thumbBmp.SetPixels(st);

            // Uses the default SKImageInfo color type, 4 bytes per pixel, at the exact thumbnail
            // size.
            var imgbit = thumbBmp.Resize(new SKImageInfo(thumbWidth, thumbHeight), SKFilterQuality.Medium);
            var newImgbyte = imgbit.Bytes;
            // thumbBuf.Length is thumbWidth*thumbHeight*4 as allocated by the caller, matching the
            // resized bitmap's pixel bytes.
            Array.Copy(newImgbyte, thumbBuf, thumbBuf.Length);
            Marshal.FreeHGlobal(st);
            sw.Stop();
            DortanexPhotoProUtility.InitLog("16bit Tiff create thumbnail:" + sw.Elapsed.ToString() + " ms", true);
        }
        /// <summary>SKImageのままリサイズ</summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="newImage"></param>
        private void chgSizeImage(SKImage image, int width, int height, ref SKImage newImage)
        {
            newImage = FileIOUtility.ImageResize(image, width, height, SKFilterQuality.High);
        }

        /// <summary>Tiffの画像サイズの確認</summary>
        /// <param name="imageByte">image byte</param>
        /// <param name="bitSize">pixcel size(8 or 16)</param>
        private void chgPixelSize_Tiff16Bit(byte[] imageByte, ushort bitSize)
        {
            // Reads width and height from the bitmap header and compares the whole buffer length
            // with the padded 6-byte-per-pixel stride times the absolute height. When the buffer
            // is shorter it only writes a log line.
            DortanexPhotoProUtility.InitLog("start chgPixelSize_Tiff16Bit", true);

            int imageWidth = System.BitConverter.ToInt32(imageByte, OFFSET_WIDTH);
            int imageHeight = System.BitConverter.ToInt32(imageByte, OFFSET_HEIGHT);
            short bitCount = BitConverter.ToInt16(imageByte, OFFSET_BITCOUNT);
            int offsetBits = BitConverter.ToInt32(imageByte, 14);

            int imageHeightTemp = imageHeight;
            if (imageHeight < 0)
            {
                imageHeight = imageHeightTemp * (-1);
            }

            // 1行のバイト数 1ピクセル6byte 4byte境界
            int bitWidth = imageWidth * 48 / 8;
            if (bitWidth % 4 != 0)
            {
                bitWidth = ((bitWidth / 4 + 1) * 4);
            }

            DortanexPhotoProUtility.InitLog("try to new byte[" + (bitWidth * imageHeight).ToString() + "]", true);
            DortanexPhotoProUtility.InitLog("bitWidth:" + imageWidth.ToString() + " width16:" + bitWidth.ToString() + " imageByte.Length:" + imageByte.Length.ToString(), true);

            // ファイルサイズはbitSperSample = 16か、明示的に指定されている場合は、
            // 16bitのサイズになってtifに保存される(Lightroomにおいては8,16どちらの場合も16bit tifとして読み込まれる)
            if (imageByte.Length < bitWidth * imageHeight)
            {
                DortanexPhotoProUtility.InitLog("Caution! TIFF image size from SensorDLL(" + imageByte.Length.ToString() + ") is smaller than width x height x BytePerSample(" + (bitWidth * imageHeight).ToString() + ")", true);

            }
            DortanexPhotoProUtility.InitLog("complete chgPixelSize_Tiff16Bit", true);
        }

        /// <summary>回転情報に従い、回転ラスターをソートする</summary>
        /// <param name="usRotate"></param>
        /// <param name="imageByte"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="imageBuf"></param>
        private void nonRotateBuf(ushort usRotate, byte[] imageByte, ushort bitSize, ref ushort imageWidth, ref ushort imageHeight, ref byte[] imageBuf)
        {
            imageBuf = new byte[imageByte.Length];

            ERotate recordedPixcel = (ERotate)usRotate;
            switch (recordedPixcel)
            {
                case ERotate.RIGHT_90:
                    for (int posWidth = imageWidth - 1; posWidth >= 0; posWidth--)
                    {
                        for (int posHeight = 0; posHeight < imageHeight; posHeight++)
                        {
                            int changedWidth = imageWidth - 1 - posWidth;
                            int changedHeight = imageHeight - 1 - posHeight;

                            Buffer.BlockCopy(imageByte, posHeight * imageWidth * (bitSize / 8 * 3) + posWidth * (bitSize / 8 * 3), imageBuf, changedHeight * imageWidth * (bitSize / 8 * 3) + changedWidth * (bitSize / 8 * 3), (bitSize / 8 * 3));
                        }
                    }
                    break;
                case ERotate.LEFT_90:
                    ushort imgWTemp = imageHeight;
                    ushort imgHTemp = imageWidth;

                    for (int posWidth = 0; posWidth < imageWidth; posWidth++)
                    {
                        for (int posHeight = 0; posHeight < imageHeight; posHeight++)
                        {
                            int changedWidth = posHeight;
                            int changedHeight = imgHTemp - 1 - posWidth;

                            Buffer.BlockCopy(imageByte, posHeight * imageWidth * (bitSize / 8 * 3) + posWidth * (bitSize / 8 * 3), imageBuf, changedHeight * imgWTemp * (bitSize / 8 * 3) + changedWidth * (bitSize / 8 * 3), (bitSize / 8 * 3));
                        }
                    }

                    imageWidth = imgWTemp;
                    imageHeight = imgHTemp;
                    break;
                case ERotate.BOTH:
                    break;
                case ERotate.NONE:
                    imageByte.CopyTo(imageBuf, 0);
                    break;
                case ERotate.FOVb:
                    break;
                default:
                    imageByte.CopyTo(imageBuf, 0);
                    break;
            }

        }
        /// <summary>
        /// Make 0thIFD
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="strTime"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="ifd"></param>
        private void makeIfd0th(ImageFileInfo fileInfo, string strTime, ushort imageWidth, ushort imageHeight,
                ushort bitSperSample, uint byteCounts, string colorSpace, ushort exifRotate, ushort usCopyrightSave, Ifd ifd)
        {
            // Adds the 0th IFD entries for one uncompressed strip of interleaved RGB in a fixed
            // sequence, copying description, make and model from the source tags when present. The
            // strip offset, Exif pointer and GPS pointer get placeholders that the caller
            // overwrites once offsets are known. The caller computes its layout from the entry
            // count, so adding or removing an entry here shifts every offset it computes.
            IfdEntry entry = null;
            ushort tempUS = 0;
            uint tempI = 0;

            // ImageWidth
            entry = new IfdEntry();
            tempUS = imageWidth;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_IMAGEWIDTH;
            ifd.addEntry(entry);

            // ImageHeight
            entry = new IfdEntry();
            tempUS = imageHeight;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_IMAGELENGTH;
            ifd.addEntry(entry);

            // BitsPerSample
            entry = new IfdEntry();
            // The same bit count for all three samples. valueSize 6 is set because three SHORTs
            // exceed the 4-byte entry field and go to the value area.
            tempUS = bitSperSample;
            entry.Value.Add(tempUS);
            entry.Value.Add(tempUS);                    // Green bits/sample
            entry.Value.Add(tempUS);                    // Blue bits/sample
            entry.count = 3;
            entry.valueSize = 3 * 2;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_BITSPERSAMPLE;
            ifd.addEntry(entry);

            // Compression
            entry = new IfdEntry();
            tempUS = 1; // 1:none, 6: JPEG
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_COMPRESSION;
            ifd.addEntry(entry);


            // PhotometricInterpretation
            entry = new IfdEntry();
            // 2 means RGB in TIFF.
            tempUS = 2;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_PHOTOMETRICINTERPRETATION;
            ifd.addEntry(entry);

            // ImageDescription
            if (fileInfo.IfdInfo.list.ContainsKey(0x0000010E))
            {
                // The source entry is copied with its tag id.
                entry = new IfdEntry(fileInfo.IfdInfo.list[0x0000010E]);
                entry.tagId = 0x0000010E;
                ifd.addEntry(entry);
            }

            //カメラメーカー機種名
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAKE))
            {
                // Make comes from TAG_MAKE first, otherwise from the TAG_MAKER entry under its own
                // id. Model below is chosen the same way.
                entry = new IfdEntry(fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKE]);
                ifd.addEntry(entry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAKER))
            {
                entry = new IfdEntry(fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKER]);
                entry.tagId = (uint)EmTagID.TAG_MAKER;
                ifd.addEntry(entry);
            }

            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MODEL))
            {
                entry = new IfdEntry(fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MODEL]);
                ifd.addEntry(entry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MODEL_2))
            {
                entry = new IfdEntry(fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MODEL_2]);
                entry.tagId = (uint)EmTagID.TAG_MODEL_2;
                ifd.addEntry(entry);
            }

            //stripOffsets
            entry = new IfdEntry();
            // Placeholder only. The caller sets it to the main strip position after the thumbnail
            // size is known.
            tempI = SIZE_TIFFHEADER;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTagID.TAG_STRIPOFFSETS;
            ifd.addEntry(entry);


            // Orientation
            entry = new IfdEntry();
            tempUS = exifRotate;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_ORIENTATION;
            ifd.addEntry(entry);


            // samplePerPixcel
            entry = new IfdEntry();
            tempUS = 3;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_SAMPLESPERPIXEL;
            ifd.addEntry(entry);

            // rowsPerStrip
            entry = new IfdEntry();
            // The whole image is one strip.
            tempUS = imageHeight;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_ROWSPERSTRIP;
            ifd.addEntry(entry);

            // stripByteConnts
            entry = new IfdEntry();
            tempI = byteCounts;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTagID.TAG_STRIPBYTECOUNTS;
            ifd.addEntry(entry);

            // XReselsion
            entry = new IfdEntry();
            // 180/1 stored as two LONGs, 8 bytes, so it goes to the value area. With
            // ResolutionUnit 2 (inch) this means 180 dpi.
            tempI = 180;
            entry.Value.Add(tempI);
            tempI = 1;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.valueSize = 2 * 4;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = (uint)EmTagID.TAG_XRESOLUTION;
            ifd.addEntry(entry);

            // YReselsion
            entry = new IfdEntry();
            tempI = 180;
            entry.Value.Add(tempI);
            tempI = 1;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.valueSize = 2 * 4;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = (uint)EmTagID.TAG_YRESOLUTION;
            ifd.addEntry(entry);

            // planarConfigoration
            entry = new IfdEntry();
            // 1 means chunky: the three samples of a pixel are stored together, as the rows are
            // written.
            tempUS = 1;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_PLANARCONFIGURATION;
            ifd.addEntry(entry);

            // ResolutionUnit
            entry = new IfdEntry();
            tempUS = 2;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTagID.TAG_RESOLUTIONUNIT;
            ifd.addEntry(entry);

            // Software
            entry = new IfdEntry();
            string[] strSplited = CFString.FromHandle(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").Handle).Split('.');
            string versionStr;
            if (3 > strSplited.Length || String.IsNullOrEmpty(strSplited[0]) || String.IsNullOrEmpty(strSplited[1]) || String.IsNullOrEmpty(strSplited[2]))
            {
                versionStr = "DORTANEX Photo Pro 6.9.0";
            }
            else
            {
                versionStr = "DORTANEX Photo Pro " + strSplited[0] + "." + strSplited[1] + "." + strSplited[2];
            }
            entry.Value.Add(versionStr);
            // count is the character length. Values over 4 bytes get a valueSize for the value
            // area, and up to 4 fit in the entry itself. Example: strTime is 19 characters, so
            // valueSize is 19.
            entry.count = versionStr.Length;
            if (entry.count > 4)
            {
                entry.valueSize = versionStr.Length;
            }
            else
            {
                entry.valueSize = 0;
            }
            entry.fieldType = EmFieldType.ASCII;
            entry.tagId = (uint)EmTagID.TAG_SOFTWARE;
            ifd.addEntry(entry);

            // DateTimeオリジナル
            entry = new IfdEntry();
            entry.Value.Add(strTime);
            entry.count = strTime.Length;
            if (entry.count > 4)
            {
                entry.valueSize = strTime.Length;
            }
            else
            {
                entry.valueSize = 0;
            }
            entry.fieldType = EmFieldType.ASCII;
            entry.tagId = (uint)EmTagID.TAG_DATETIME;
            ifd.addEntry(entry);

            //Copyright
            entry = new IfdEntry();
            if (FileIOUtility.IsCopyrightSave(fileInfo, usCopyrightSave, ref entry))
            {
                ifd.addEntry(entry);
            }

            //Artist
            entry = new IfdEntry();
            if (FileIOUtility.IsArtistSave(fileInfo, usCopyrightSave, ref entry))
            {
                ifd.addEntry(entry);
            }

            // ExifIFD ポインタ
            entry = new IfdEntry();
            // Placeholder, replaced with the Exif IFD offset by the caller.
            tempI = 0; // やり直す
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTagID.TAG_EXIF_IFD_POINTER;
            ifd.addEntry(entry);


            // GPS IFDポインタ
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_GPS_IFD_POINTER))
            {
                entry = new IfdEntry();
                tempI = 0; // やり直す
                entry.Value.Add(tempI);
                entry.count = 1;
                entry.fieldType = EmFieldType.LONG;
                entry.tagId = (uint)EmTagID.TAG_GPS_IFD_POINTER;
                ifd.addEntry(entry);
                DortanexPhotoProUtility.InitLog("TAG_GPS_IFD_POINTER complete", true);
            }

            // ICCProfile
            entry = new IfdEntry();
            // sRGB
            byte[] ICCProfile = null;
            // Unknown names are logged and fall back to sRGB.
            switch (colorSpace)
            {
                case "sRGB":
                    DortanexPhotoProUtility.InitLog("set ICCProfile_sRGB", true);
                    ICCProfile = Const.ICCProfile_sRGB;
                    break;
                case "AppleRGB":
                    DortanexPhotoProUtility.InitLog("set ICCProfile_AppleRGB", true);
                    ICCProfile = Const.ICCProfile_AppleRGB;
                    break;
                case "AdobeRGB(1998)":
                    DortanexPhotoProUtility.InitLog("set ICCProfile_AdobeRGB", true);
                    ICCProfile = Const.ICCProfile_AdobeRGB;
                    break;
                case "Colormatch RGB":
                    DortanexPhotoProUtility.InitLog("set ICCProfile_ColorMatchRGB", true);
                    ICCProfile = Const.ICCProfile_ColorMatchRGB;
                    break;
                case "ROMM RGB":
                    DortanexPhotoProUtility.InitLog("set ICCProfile_ROMMRGB", true);
                    ICCProfile = Const.ICCProfile_ROMMRGB;
                    break;
                default:
                    DortanexPhotoProUtility.InitLog("colorSpace is undefined. set ICCProfile_sRGB. Received colorSpace:" + colorSpace, true);
                    ICCProfile = Const.ICCProfile_sRGB;
                    break;
            }
            // The profile becomes the entry value byte by byte, with count and valueSize both
            // equal to the profile length in bytes.
            for (int i = 0; i < ICCProfile.Length; i++)
            {
                entry.Value.Add(ICCProfile[i]);
            }
            entry.count = ICCProfile.Length;
            entry.valueSize = ICCProfile.Length;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.tagId = (uint)EmTagID.TAG_ICCPROFILE;
            ifd.addEntry(entry);
            ICCProfile = null;
        }

        /// <summary>tiffファイルヘッダ書き込み</summary>
        /// <param name="fileWrite">read/writeインスタンス</param>
        /// <param name="ifdOffset">0thIFDが格納されているオフセット位置</param>
        private EmReturn writeHeader(FileIOReadWrite fileWrite, uint ifdOffset)
        {
            // TIFF identifier
            byte[] endianDef = new byte[] {
                0x49,
                0x49
            };

            // The TIFF little-endian byte-order mark and the value 42 in little-endian order,
            // followed by the 4-byte 0th IFD offset (8 in both callers). fileWrite must already be
            // little-endian so the offset matches the mark.
            byte[] tiffV = new byte[] {
                0x2A,
                0x00
            };

            fileWrite.writeBytes(endianDef);
            fileWrite.writeBytes(tiffV);

            // Returns the result of the offset write.
            return fileWrite.writeValue(ifdOffset);
        }


        /// <summary>
        /// 1th Ifd
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="strTime"></param>
        /// <param name="exifRotate"></param>
        /// <param name="ifd"></param>
        private void makeIfd1th(ImageFileInfo fileInfo, string strTime, ushort exifRotate, Ifd ifd)
        {
            // Builds the thumbnail IFD with placeholder width, height, strip offset and byte
            // count, which the save methods replace once the thumbnail exists.
            IfdEntry entry = null;  // EXIF entry
            ushort tempUS = 0;
            uint tempI = 0;

            // Width
            entry = new IfdEntry();
            tempUS = 160;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010100;
            ifd.addEntry(entry);

            // Height
            entry = new IfdEntry();
            tempUS = 120; // ほんとは可変
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010101;
            ifd.addEntry(entry);

            // BitsPerSample
            entry = new IfdEntry();
            // 8 bits per sample in both save paths, because both write the thumbnail as 3 bytes
            // per pixel.
            tempUS = 8;
            entry.Value.Add(tempUS);
            entry.Value.Add(tempUS);                    // Green bits/sample
            entry.Value.Add(tempUS);                    // Blue bits/sample
            entry.valueSize = 3 * 2;
            entry.count = 3;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010102;
            ifd.addEntry(entry);

            // Compression
            entry = new IfdEntry();
            tempUS = 1;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010103;
            ifd.addEntry(entry);

            // PhotometricInterpretation
            entry = new IfdEntry();
            tempUS = 2;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010106;
            ifd.addEntry(entry);

            // Make
            if (fileInfo.IfdInfo.list.ContainsKey(0x0001010F))
            {
                entry = new IfdEntry(fileInfo.IfdInfo.list[0x0001010F]);
                entry.tagId = 0x0000010F;
                ifd.addEntry(entry);
            }

            // Model
            if (fileInfo.IfdInfo.list.ContainsKey(0x00010110))
            {
                entry = new IfdEntry(fileInfo.IfdInfo.list[0x00010110]);
                entry.tagId = 0x00010110;
                ifd.addEntry(entry);
            }

            // StripOffsets
            entry = new IfdEntry();
            // Placeholder strip offset. The callers set the real thumbnail position.
            tempI = 8;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x00010111;
            ifd.addEntry(entry);

            // Orientation
            if (fileInfo.IfdInfo.list.ContainsKey(0x00010112))
            {
                entry = new IfdEntry();
                tempUS = exifRotate;
                entry.Value.Add(tempUS);
                entry.count = 1;
                entry.fieldType = EmFieldType.SHORT;
                entry.tagId = 0x00010112;
                ifd.addEntry(entry);
            }

            // SamplePerPixcel
            entry = new IfdEntry();
            tempUS = 3;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010115;
            ifd.addEntry(entry);

            // RowPerStrip
            entry = new IfdEntry();
            // Placeholder. The callers set TAG_ROWSPERSTRIP on this IFD to the actual thumbnail
            // height.
            tempUS = 120; //Height
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00000116;
            ifd.addEntry(entry);

            // StripByteCounts
            entry = new IfdEntry();
            // 0 until the callers set the thumbnail byte length.
            tempI = 0;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x00010117;
            ifd.addEntry(entry);

            // XResolusion
            entry = new IfdEntry();
            tempI = 180;
            entry.Value.Add(tempI);
            tempI = 1;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.valueSize = 2 * 4;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x0001011A;
            ifd.addEntry(entry);

            // YResolution
            entry = new IfdEntry();
            tempI = 180;
            entry.Value.Add(tempI);
            tempI = 1;
            entry.Value.Add(tempI);
            entry.count = 1;
            entry.valueSize = 2 * 4;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x0001011B;
            ifd.addEntry(entry);

            // planarConfigoration
            entry = new IfdEntry();
            tempUS = 1;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x0001011C;
            ifd.addEntry(entry);

            // ResolutionUnit
            entry = new IfdEntry();
            tempUS = 2;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00010128;
            ifd.addEntry(entry);

            // Orientation
            entry = new IfdEntry();
            tempUS = exifRotate;
            entry.Value.Add(tempUS);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x00000112;
            ifd.addEntry(entry);

            // Added only when the source info has this tag, and filled with the save time, not the
            // source's time.
            if (fileInfo.IfdInfo.list.ContainsKey(0x00010132))
            {
                entry = new IfdEntry();
                string dateTimeStr = strTime;
                entry.Value.Add(dateTimeStr);
                entry.count = dateTimeStr.Length;
                if (entry.count > 4)
                {
                    entry.valueSize = dateTimeStr.Length;
                }
                else
                {
                    entry.valueSize = 0;
                }
                entry.fieldType = EmFieldType.ASCII;
                entry.tagId = 0x00010132;
                ifd.addEntry(entry);
            }
        }
    }
}
