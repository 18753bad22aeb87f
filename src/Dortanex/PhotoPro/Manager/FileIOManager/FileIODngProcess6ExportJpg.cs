/*
 * Writes an exported JPEG in one forward pass, then seeks back to fill in offsets and sizes that
 * were written as zeros. saveExportJpgFile reads the source file again into a fresh ImageFileInfo
 * and hands it to saveJpgContents. saveJpgContents calls the write* methods in file order; each
 * write* method fills an Ifd through its make* partner and reports file positions through out
 * parameters. When the processing version is 8 or more, an XMP APP1 segment, a multi-picture APP2
 * segment, an extra preview and a gain map are added, and updateMPFOffset fills their entries.
 * Positions are absolute file offsets, and values stored inside the Exif IFDs subtract 12, the
 * file offset where the TIFF header begins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using CoreFoundation;
using Foundation;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Most methods return EmReturn, and saveJpgContents stops at the first non-OK result it
    /// checks. The Ifd objects built during the forward pass are kept so the patch methods can find
    /// the entries to overwrite.
    /// </summary>
    public class FileIODngProcess6ExportJpg
    {
        //yyyy:mm:dd hh:mm:ss形式
        private const string FORMAT_TAG_DATETIME = "yyyy:MM:dd HH:mm:ss";
        //タグ情報のPosition取得用調整値
        private const int READ_TAG_ADJUST = 12;

        /// <summary>
        /// The single IFD writer that every write* and update* method here uses. writeIfdToFile
        /// emits an IFD's count and entries, writeIfdDataToFile emits its out-of-line values, and
        /// updateIfdOffsets and updateIfdCounts rewrite entries after the layout is known.
        /// </summary>
        private FileIOComIfdWrite fileIOComIfdWrite = new FileIOComIfdWrite();

        /// <summary>
        /// Jpgファイル保存
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="outFileName"></param>
        /// <returns></returns>
        public EmReturn saveExportJpgFile(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo imageFileInfo, string outFileName)
        {
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileWrite = null;

            ///////////
            //BUG_1499 クロップ情報を書き込むと縮小表示になる現象 対応
            FileIOManager fom = new FileIOManager();
            // The export is built from this fresh object, read from imageFileInfo.FileName, and
            // not from the caller's object. Only the file name of the argument is used, so tag
            // values held only in the caller's object do not reach the output.
            ImageFileInfo dngInfo = new ImageFileInfo();
            fom.readFileInfo(imageFileInfo.FileName, dngInfo, false, null);

            // The finally block closes the output even if saveJpgContents throws. On a non-OK
            // return, whatever was written so far stays in the file.
            try
            {
                //FileIOReadWriteの作成
                fileWrite = new FileIOReadWrite();
                // 1167 Export処理時間最適化
                DortanexPhotoProUtility.Log("before openWrite", true);
                // 書き込みモードでオープンする(デフォルトパーミッション660)
                ret = fileWrite.openWrite(outFileName);

                // 単位の指定
                fileWrite.byteOrder = EmByteOrder.LITTLE_ENDIAN;

                ///////////
                //BUG_1499 クロップ情報を書き込むと縮小表示になる現象 対応
                ret = saveJpgContents(hdlDortanexHuffmanDll, fileWrite, dngInfo);

                // 1167 Export処理時間最適化
                DortanexPhotoProUtility.Log("after close", true);
            }
            finally
            {
                //FileIOReadWriteのクローズ
                if (fileWrite != null)
                {
                    fileWrite.close();
                    fileWrite = null;
                }
            }
            return ret;
        }


        /// <summary>
        /// JPガコンテンツ情報保存処理
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileWrite"></param>
        /// <param name="dngImageFileInfo"></param>
        /// <returns></returns>
        private EmReturn saveJpgContents(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileWrite, ImageFileInfo dngImageFileInfo)
        {
            //** ログ開始処理 ***********************
            DortanexPhotoProUtility.Log("start saveJpgContent", true);
            //***************************************

            EmReturn ret = EmReturn.OK;

            // ヘッダおよびIFDオフセット処理用変数
            ushort app1Length = 0;
            // Every position collected here is an absolute file offset, kept until the patch phase
            // at the end seeks back and overwrites the zeros written in the forward pass.
            // app1LengthOffset is always 4, because the two-byte SOI and the two-byte APP1 marker
            // come before the length field.
            uint app1LengthOffset = 0;
            uint ifdStartOffsetExif = 0;
            uint ifdStartOffset1th = 0;
            uint ifdStartOffsetGPS = 0;
            uint ifdStartOffsetInteroperability = 0;
            uint ifdStartOffsetICCProfile = 0;

            // IFD定義生成用
            Ifd jpegIfd0th = new Ifd();
            // Each directory gets its own Ifd. Each Ifd is filled by its make* method and reused
            // by updateJpegIFDOffset to find entries by tag, so all of them must stay alive until
            // patching is done.
            Ifd jpegIfd1th = new Ifd();
            Ifd jpegIfdExif = new Ifd();
            Ifd jpegIfdGPS = new Ifd();
            Ifd jpegIfdInteroperability = new Ifd();
            Ifd jpegIfdMakerNote = new Ifd();
            //クロップ情報追加
            uint ifdStartOffsetMakerNote = 0;
            uint ifdOffSetMakerNoteCount = 0;
            uint ifdOffSetGPSCount = 0;
            uint ifdOthNext1thOffset = 0;
            uint ifd1thNextICCProfileOffset = 0;
            ushort makerNoteCount = 0;
            uint makerNotedatasize = 0;

            //yyyy:mm:dd hh:mm:ss形式で現在日時文字列作成
            DateTime now = DateTime.Now;
            // One timestamp taken here feeds both the 0th DateTime and the Exif DateTimeDigitized,
            // so the two always match. The format gives 19 characters.
            string strCurrentDateTime = now.ToString(FORMAT_TAG_DATETIME);
            // Headerの書き込み
            ret = writeHeader(fileWrite, out app1LengthOffset);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeHeader() error", true);
                return ret;
            }
            // 0th IFDの書き込み
            ret = writeIfd0th(fileWrite, dngImageFileInfo, strCurrentDateTime, jpegIfd0th, out ifdOthNext1thOffset);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfd0th() error", true);
                return ret;
            }

            // Exif IFDの書き込み
            ret = writeIfdExif(fileWrite, dngImageFileInfo, strCurrentDateTime, jpegIfdExif, out ifdStartOffsetExif, out ifdOffSetGPSCount);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfdExif() error", true);
                return ret;
            }

            // GPS IFDの書き込み
            ret = writeIfdGPS(fileWrite, dngImageFileInfo, strCurrentDateTime, jpegIfdGPS, out ifdStartOffsetGPS, out ifdOffSetMakerNoteCount);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfdGPS() error", true);
                return ret;
            }
            // MakerNote IFDの書き込み
            ret = writeIfdMakerNote(fileWrite, dngImageFileInfo, jpegIfdMakerNote, out ifdStartOffsetMakerNote, out makerNoteCount, out makerNotedatasize);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfdExif() error", true);
                return ret;
            }
            // Interoperability IFDの書き込み
            ret = writeIfdInteroperablity(fileWrite, dngImageFileInfo, jpegIfdInteroperability, out ifdStartOffsetInteroperability);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfdExif() error", true);
                return ret;
            }
            // 1th IFDの書き込み
            ret = writeIfd1th(fileWrite, dngImageFileInfo, jpegIfd1th, out ifdStartOffset1th, out ifd1thNextICCProfileOffset);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeIfd0th() error", true);
                return ret;
            }

            // Thumbnail画像の書き込み
            uint thumbnailImageOffset = 0;
            uint thumbnailImageSize = 0;
            uint previewImageOffset = 0;
            uint previewImageSize = 0;
            uint xmpOffset = 0;
            uint xmpsize = 0;
            uint mpfOffset = 0;
            uint mpfSize = 0;
            uint mpfHeaderOffset = 0;
            uint mainImageMPOffset = 0;
            uint previewImageMPOffset = 0;
            uint gainmapImageMPOffset = 0;
            uint mpf_mainImageSize = 0;
            uint _subimageOffset = 0;
            uint _subimageSize = 0;
            uint gainmapImageOffset = 0;
            uint gainmapImageSize = 0;
            byte[] xmpMetadata = null;
            byte[] gainmapbuf = null;

            // Thumbnail画像の書き込み
            ret = writeJpgThumbnailImage(hdlDortanexHuffmanDll, fileWrite, dngImageFileInfo, out thumbnailImageOffset, out thumbnailImageSize);
            if (ret != EmReturn.OK)
            {
                // log出力
                DortanexPhotoProUtility.Log("writeThumbnailImage() error", true);
                return ret;
            }

            // The preview follows the thumbnail, also inside APP1. Its offset and size go into the
            // maker note's preview entries during patching.
            ret = writeJpgPreviewImage(fileWrite, dngImageFileInfo, hdlDortanexHuffmanDll, out previewImageOffset, out previewImageSize);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("writeThumbnailImage() error", true);
                return ret;
            }

            // JPEGファイルのヘッダから、SOI(0xFFD8)をカウントしないように、オフセットを引いて、ファイルの左端からAPP1 Markerのサイズを求める
            long appLengthTemp = fileWrite.getPresentPosition() - 4;
            if (appLengthTemp > UInt16.MaxValue)
            {
                DortanexPhotoProUtility.Log("app1Length value over than ushort : " + appLengthTemp.ToString(), true);
                return EmReturn.NG;
            }
            app1Length = (ushort)appLengthTemp;

            ///////
            //* Version 8拡張MP対応
            ushort[] version = new ushort[4];
            // version starts zero-filled, so unless getTagValue fills it, version[0] is 0 and
            // every version-8 branch in this method is skipped.
            dngImageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref version);
            if (version[0] >= 8)
            {
                // XMP Metadata 作成
                ret = writeXMPMetadata(fileWrite, dngImageFileInfo, out xmpOffset, out xmpsize, out xmpMetadata);

                // GAINMAP取得
                FileIODngProcess6Image filedng = new FileIODngProcess6Image();
                // A non-OK gain map read aborts the export. If the buffer comes back null,
                // writeMPF sizes the segment for two images, and no gain map block is written
                // later.
                ret = filedng.readDngGainMapImage(dngImageFileInfo, out gainmapbuf);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // MPF Extension 作成
                ret = writeMPF(fileWrite, dngImageFileInfo, out mpfOffset, out mpfSize, out mpfHeaderOffset, out mainImageMPOffset, out previewImageMPOffset, out gainmapImageMPOffset, ref gainmapbuf);
            }
            //***

            // ICC profile 作成
            ret = writeICCProfile(fileWrite, dngImageFileInfo, out ifdStartOffsetICCProfile);
            if (ret != EmReturn.OK)
            {
                // log出力
                DortanexPhotoProUtility.Log("writeICCProfile() error", true);
                return ret;
            }


            /////////////////////////////
            // Primary ファイルの書き込み
            ret = EmReturn.OK;
            byte[] data = null;
            //* Version 8拡張MP対応
            try
            {
                FileIODngProcess6Image filedng = new FileIODngProcess6Image();
                // The primary image data follows the last APP segment. If it starts with an SOI,
                // those two bytes are skipped, because the file already begins with the SOI from
                // writeHeader and the remaining markers continue that stream. Data without a
                // leading SOI is written whole.
                ret = filedng.readDngPrimaryPreviewImage(dngImageFileInfo, out data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                if (data[0] == 0xFF && data[1] == 0xD8)
                {
                    ret = fileWrite.writeBytes(data, 2, -1);
                }
                else
                {
                    ret = fileWrite.writeBytes(data);
                }
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            finally
            {
                data = null;
            }

            //**

            if (ret != EmReturn.OK)
            {
                // log出力
                DortanexPhotoProUtility.Log("writeThumbnailImage() error", true);
                return ret;
            }
            // _SUBファイルオフセット取得用
            mpf_mainImageSize = (uint)fileWrite.getPresentPosition();

            if (version[0] >= 8)
            {
                // 拡張MPファイルの書き込み
                ret = writeJpgMPFPreviewImage(fileWrite, dngImageFileInfo, hdlDortanexHuffmanDll, out _subimageOffset, out _subimageSize);
                if (ret != EmReturn.OK)
                {
                    // log出力
                    DortanexPhotoProUtility.Log("MPF:writeJpgPreviewImage() error", true);
                    return ret;
                }

                // gainmap画像の書き込み
                if (gainmapbuf != null)
                {
                    ret = writeGainMapImage(hdlDortanexHuffmanDll, fileWrite, dngImageFileInfo, out gainmapImageOffset, out gainmapImageSize, ref gainmapbuf);
                    if (ret != EmReturn.OK)
                    {
                        // log出力
                        DortanexPhotoProUtility.Log("MPF:writeGainMap() error", true);
                        return ret;
                    }
                }
            }

            // JPEGファイルのIFD部分とThumbnail画像のOffset値の更新
            ret = updateJpegDataOffset(fileWrite, app1LengthOffset, app1Length, ifdOthNext1thOffset, ifdStartOffset1th, ifd1thNextICCProfileOffset, ifdStartOffsetICCProfile, ifdStartOffsetMakerNote, makerNoteCount);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("updateJpegDataOffset() error", true);
                return ret;
            }

            // This call fills the Exif, GPS, MakerNote and Interoperability pointers and the
            // thumbnail and preview offsets and sizes. Offsets are stored as recorded positions
            // minus 12.
            ret = updateJpegIFDOffset(fileWrite, jpegIfd0th, jpegIfd1th, jpegIfdExif, jpegIfdGPS,
                                      jpegIfdMakerNote, ifdStartOffsetExif, ifdStartOffsetGPS, ifdStartOffsetMakerNote,
                                      makerNotedatasize, ifdStartOffsetInteroperability, thumbnailImageOffset, thumbnailImageSize,
                                       previewImageOffset, previewImageSize);
            if (ret != EmReturn.OK)
            {
                // ログ出力
                DortanexPhotoProUtility.Log("updateJpegIFDOffset() error", true);
                return ret;
            }


            // MPF Extenstion offset 更新
            if (version[0] >= 8)
            {
                // MPF Extenstion offset 更新
                ret = updateMPFOffset(fileWrite, xmpOffset, xmpsize, mpfOffset, mpfSize, mpfHeaderOffset, mainImageMPOffset,
                     previewImageMPOffset, gainmapImageMPOffset, mpf_mainImageSize, _subimageOffset, _subimageSize, gainmapImageOffset, gainmapImageSize);
                if (ret != EmReturn.OK)
                {
                    // ログ出力
                    DortanexPhotoProUtility.Log("MPF:updateMPFOffset() error", true);
                    return ret;
                }
            }

            // Gainmap 画像を解放
            gainmapbuf = null;

            return ret;
        }


        /// <summary>
        /// ヘッダを書き込む
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <returns></returns>
        private EmReturn writeHeader(FileIOReadWrite fileWrite, out uint app1LengthOffset)
        {
            // The zero length is overwritten later by updateJpegDataOffset, which writes it
            // big-endian at app1LengthOffset once the end of APP1 is known.
            ushort appLength = 0x0000;
            byte[] markerSoi = new byte[2] { 0xFF, 0xD8 };
            byte[] markerAPP1 = new byte[2] { 0xFF, 0xE1 };

            // SOI
            fileWrite.writeBytes(markerSoi);

            // APP1 (Length && Exif && TIFF Header)
            fileWrite.writeBytes(markerAPP1);

            // This is file offset 4, after two SOI bytes and two APP1 marker bytes.
            app1LengthOffset = (uint)fileWrite.getPresentPosition();
            byte[] lengthByte = new byte[markerAPP1.Length];
            // The value is zero, so its byte order does not matter yet.
            fileWrite.ushortToBytes(appLength, ref lengthByte);
            fileWrite.writeBytes(lengthByte);

            // The six header bytes end at file offset 12, and the TIFF header starts there. That
            // is why every offset later stored in an IFD is a file position minus 0x0C.
            byte[] exifHeader = new byte[6] { 0x45, 0x78, 0x69, 0x66, 0x00, 0x00 };
            // The TIFF header written here must agree with the LITTLE_ENDIAN mode set in
            // saveExportJpgFile, because all IFD values after it are written in that mode.
            byte[] tiffByteOrder = new byte[2] { 0x49, 0x49 };
            byte[] tiffHeader = new byte[2] { 0x2A, 0x00 };
            fileWrite.writeBytes(exifHeader);
            fileWrite.writeBytes(tiffByteOrder);
            fileWrite.writeBytes(tiffHeader);

            // IFD0の書き出し位置
            return fileWrite.writeValue(0x00000008);       // 0th IFDまでのオフセット
        }

        /// <summary>
        /// 0th IFDを書き込む
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="strCurrentDateTime"></param>
        /// <param name="jpegifd0th"></param>
        /// <param name="ifdOthNext1thOffset"></param>
        /// <returns></returns>
        private EmReturn writeIfd0th(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, string strCurrentDateTime, Ifd jpegifd0th, out uint ifdOthNext1thOffset)
        {
            EmReturn ret = EmReturn.OK;

            // The pointer position stays 0 if building or writing the IFD fails. saveJpgContents
            // stops in that case, so the zero is never used for patching.
            ifdOthNext1thOffset = 0;

            // Ifd 0th 作成処理
            ret = makeIfd0th(imageFileInfo, strCurrentDateTime, jpegifd0th);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegifd0th);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // オフセット値インクリメント
            ifdOthNext1thOffset = (uint)fileWrite.getPresentPosition();

            uint next1thOffset = 0;
            // 1th IFD オフセット値記述
            ret = fileWrite.writeValue(next1thOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte)
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegifd0th, 0x0000000C);
            return ret;
        }


        /// <summary>
        /// 1th IFDの書き込み
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="jpegIfd1th"></param>
        /// <param name="ifdStartOffset1th"></param>
        /// <param name="ifd1thNextICCProfileOffset"></param>
        /// <returns></returns>
        private EmReturn writeIfd1th(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, Ifd jpegIfd1th, out uint ifdStartOffset1th, out uint ifd1thNextICCProfileOffset)
        {
            EmReturn ret = EmReturn.OK;

            // The start of the 1th IFD is captured before anything is written. The 0th IFD's next
            // pointer later receives this value minus 12: for example, 1,520 is stored as 1,508.
            ifdStartOffset1th = (uint)fileWrite.getPresentPosition();
            ifd1thNextICCProfileOffset = 0;

            // Ifd 1th 作成処理
            ret = makeIfd1th(imageFileInfo, jpegIfd1th);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegIfd1th);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // オフセット値インクリメント
            ifd1thNextICCProfileOffset = (uint)fileWrite.getPresentPosition();

            uint ICCProfileOffset = 0;
            // ICC ProfileIFD オフセット値記述
            ret = fileWrite.writeValue(ICCProfileOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte)
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegIfd1th, 0x0000000C);
            return ret;
        }

        /// <summary>
        /// Exif IFDの書き込み
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="strCurrentDateTime"></param>
        /// <param name="jpegIfdExif"></param>
        /// <param name="ifdExifStartOffset"></param>
        /// <param name="ifdOffSetGPSCount"></param>
        /// <returns></returns>
        private EmReturn writeIfdExif(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, string strCurrentDateTime, Ifd jpegIfdExif, out uint ifdExifStartOffset, out uint ifdOffSetGPSCount)
        {
            EmReturn ret = EmReturn.OK;

            // The start is recorded before the IFD is built or written. The 0th IFD's Exif pointer
            // is later set to this value minus 12.
            ifdExifStartOffset = (uint)fileWrite.getPresentPosition();
            ifdOffSetGPSCount = 0;
            // IFD を作成
            ret = makeIfdExif(imageFileInfo, strCurrentDateTime, jpegIfdExif);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // This byte position is derived from the index of key 0x02927C in the entry list:
            // start + index × READ_TAG_ADJUST (12) + 4. For a start of 300 and index 5, it is 300
            // + 60 + 4 = 364. It is computed before writing, so it depends only on the start and
            // the entries built.
            ifdOffSetGPSCount = (uint)(ifdExifStartOffset + jpegIfdExif.list.IndexOfKey(0x02927C) * READ_TAG_ADJUST + 4);
            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegIfdExif);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The Exif IFD is not chained to another IFD, so its next pointer stays zero
            // permanently.
            uint next1thOffset = 0;
            // 1th IFD オフセット値記述
            ret = fileWrite.writeValue(next1thOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte)
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegIfdExif, 0x0000000C);

            return ret;
        }

        /// <summary>
        /// GPS IFDの書き込み
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="strCurrentDateTime"></param>
        /// <param name="jpegIfdGPS"></param>
        /// <param name="ifdGPSStartOffset"></param>
        /// <param name="ifdOffSetMakerNoteCount"></param>
        /// <returns></returns>
        private EmReturn writeIfdGPS(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, string strCurrentDateTime, Ifd jpegIfdGPS, out uint ifdGPSStartOffset, out uint ifdOffSetMakerNoteCount)
        {
            EmReturn ret = EmReturn.OK;

            // Both outputs stay 0 when the source has no GPS tags. updateJpegIFDOffset tests
            // jpegIfdGPS.Count to skip the GPS pointer in that case.
            ifdGPSStartOffset = 0;
            ifdOffSetMakerNoteCount = 0;

            // IFD を作成
            ret = makeIfdGPS(imageFileInfo, jpegIfdGPS);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Nothing is written for an empty GPS IFD, so no bytes are reserved and the positions
            // of later sections are unaffected.
            if (jpegIfdGPS.Count == 0)
            {
                return ret;
            }

            ifdGPSStartOffset = (uint)fileWrite.getPresentPosition();

            // This uses the same arithmetic as in writeIfdExif, keyed on 0x8825: start + index ×
            // 12 + 4.
            ifdOffSetMakerNoteCount = (uint)(ifdGPSStartOffset + jpegIfdGPS.list.IndexOfKey(0x8825) * READ_TAG_ADJUST + 4);
            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegIfdGPS);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            uint next1thOffset = 0;
            // 1th IFD オフセット値記述
            ret = fileWrite.writeValue(next1thOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte)
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegIfdGPS, 0x0000000C);

            return ret;
        }


        /// <summary>
        /// MKN IFDの書き込み
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="jpegIfdMakerNote"></param>
        /// <param name="ifdMakerNoteStartOffset"></param>
        /// <param name="makerNoteCount"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        private EmReturn writeIfdMakerNote(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, Ifd jpegIfdMakerNote, out uint ifdMakerNoteStartOffset, out ushort makerNoteCount, out uint dataSize)
        {
            EmReturn ret = EmReturn.OK;
            // The start is taken before the 10-byte header. Both the Exif MakerNote offset (start
            // minus 12) and the reported data size therefore include that header.
            ifdMakerNoteStartOffset = (uint)fileWrite.getPresentPosition();
            makerNoteCount = 0; // makerNoteのCount数??初期化
            dataSize = 0;
            // IFD を作成
            ret = makeIfdMakerNote(imageFileInfo, jpegIfdMakerNote);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // A fixed 10-byte header goes ahead of the IFD. updateJpegDataOffset depends on this
            // length, because it seeks to start + 10 to rewrite the entry count.
            byte[] writevalue = new byte[]
                {
                    (byte)'S',
                    (byte)'I',
                    (byte)'G',
                    (byte)'M',
                    (byte)'A',

                    (byte)0x00,
                    (byte)0x00,
                    (byte)0x00,
                    (byte)0x00,
                    (byte)0x03,

                };
            // MnKヘッダ書き込み
            ret = fileWrite.writeBytes(writevalue);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // This is the entry count as built. It is written once more at start + 10 during
            // patching.
            makerNoteCount = (ushort)jpegIfdMakerNote.Count;

            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegIfdMakerNote);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte))
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegIfdMakerNote, 0x0000000C);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // The size covers bytes from the start, header included, through the end of the value
            // area, and becomes the MakerNote entry's count: a start of 900 and an end of 1,550
            // give 650. Unlike the other IFDs, no next-IFD pointer is written between the entries
            // and the values.
            dataSize = (uint)(fileWrite.getPresentPosition() - ifdMakerNoteStartOffset);

            return ret;
        }

        /// <summary>
        /// Interoperablity IFDの書き込み
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="jpegIfdInteroperablity"></param>
        /// <param name="ifdInteroperablityStartOffset"></param>
        /// <returns></returns>
        private EmReturn writeIfdInteroperablity(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, Ifd jpegIfdInteroperablity, out uint ifdInteroperablityStartOffset)
        {
            EmReturn ret = EmReturn.OK;

            // The start is captured before writing. The Exif IFD's Interoperability pointer is
            // later set to this value minus 12.
            ifdInteroperablityStartOffset = (uint)fileWrite.getPresentPosition();

            // Interoperablity IFD を作成
            ret = makeIfdInteroperablity(imageFileInfo, jpegIfdInteroperablity);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Ifd個数、Entry書き込み
            ret = fileIOComIfdWrite.writeIfdToFile(fileWrite, jpegIfdInteroperablity);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The Interoperability IFD ends its chain with a zero next pointer.
            uint next1thOffset = 0;
            // 1th IFD オフセット値記述
            ret = fileWrite.writeValue(next1thOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // 値記述(IFDサイズ(2byte) +1つのIFDサイズ(12byte) * IFD個数 + 次のIFD位置(4byte)
            ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, jpegIfdInteroperablity, 0x0000000C);

            return ret;
        }

        /// <summary>
        /// Jpeg Thumbnailデータの書き込み
        /// if output jpeg
        ///     else input jpeg
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="thumbnailImageOffset"></param>
        /// <param name="thumbnailImageSize"></param>
        /// <returns></returns>
        private EmReturn writeJpgThumbnailImage(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint thumbnailImageOffset, out uint thumbnailImageSize)
        {
            EmReturn ret = EmReturn.OK;
            byte[] data = null;

            thumbnailImageSize = 0;
            // The offset is taken before writing. On failure, it still marks where the thumbnail
            // would start, and the size stays 0.
            thumbnailImageOffset = (uint)fileWrite.getPresentPosition();
            try
            {
                FileIODngProcess6Image filedng = new FileIODngProcess6Image();
                // The thumbnail bytes are copied as read, with no re-encoding.
                ret = filedng.readDngThumbnailImage(imageFileInfo, out data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                ret = fileWrite.writeBytes(data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // The size is the full byte length. It is patched into the 1th IFD's
                // JPEGInterchangeFormatLength entry.
                thumbnailImageSize = (uint)data.Length;
            }
            finally
            {
                data = null;
            }

            return ret;
        }


        /// <summary>
        /// GainMap Image Data を書き込む
        /// imageBuffer: binary data
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="gainmapImageOffset"></param>
        /// <param name="gainmapImageSize"></param>
        /// <param name="gainmapImageBuf"></param>
        /// <returns></returns>
        private EmReturn writeGainMapImage(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint gainmapImageOffset, out uint gainmapImageSize, ref byte[] gainmapImageBuf)
        {
            EmReturn ret = EmReturn.OK;

            gainmapImageSize = 0;
            // The offset is recorded even when nothing is written. A null buffer returns OK with
            // size 0, and updateMPFOffset treats a size of 0 as no gain map entry to fill.
            gainmapImageOffset = (uint)fileWrite.getPresentPosition();
            try
            {

                if (gainmapImageBuf == null)
                {
                    return ret;
                }

                ret = fileWrite.writeBytes(gainmapImageBuf);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                gainmapImageSize = (uint)gainmapImageBuf.Length;
            }
            finally
            {
                // The finally block clears the caller's reference through ref whether or not the
                // write succeeded, so callers see null afterwards.
                gainmapImageBuf = null;
            }

            return ret;
        }

        /// <summary>
        /// Jpeg Main Image の書き込み
        /// if output jpeg
        ///     else input jpeg
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="mainImageOffset"></param>
        /// <param name="mainImageSize"></param>
        /// <returns></returns>
        private EmReturn writeJpgMainImage(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint mainImageOffset, out uint mainImageSize)
        {
            EmReturn ret = EmReturn.OK;
            byte[] data = null;

            mainImageSize = 0;
            // This copies the primary preview whole, including any leading SOI, and reports its
            // start and byte length. The inline write in saveJpgContents differs, because it
            // strips the SOI.
            mainImageOffset = (uint)fileWrite.getPresentPosition();

            try
            {
                FileIODngProcess6Image filedng = new FileIODngProcess6Image();
                ret = filedng.readDngPrimaryPreviewImage(imageFileInfo, out data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                ret = fileWrite.writeBytes(data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                mainImageSize = (uint)data.Length;
            }
            finally
            {
                data = null;
            }

            return ret;
        }


        /// <summary>
        /// Jpeg PreviewImageデータの書き込み
        /// if output resizemode
        ///     get resizePreviewImage
        /// else
        ///         get alternatePreviewImage
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="previewImageOffset"></param>
        /// <param name="previewImageSize"></param>
        /// <returns></returns>
        private EmReturn writeJpgPreviewImage(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, UnManagedDll hdlDortanexHuffmanDll,out uint previewImageOffset, out uint previewImageSize)
        {
            EmReturn ret = EmReturn.OK;
            byte[] alternateData = null;
            previewImageSize = 0;
            // The offset is taken before reading, so it marks the byte after the thumbnail.
            // updateJpegIFDOffset stores it minus 12 in the maker note.
            previewImageOffset = (uint)fileWrite.getPresentPosition();

            try
            {
                ushort[] version = new ushort[4];
                // For processing version 8 or more, the thumbnail image is the preview source;
                // otherwise the alternate preview is used. If the tag is not filled, the
                // zero-filled array selects the second path.
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref version);

                FileIODngProcess6Image filedng = new FileIODngProcess6Image();

                if(version[0] >= 8) // Version 8
                {
                    ret = filedng.readDngThumbnailImage(imageFileInfo, out alternateData);
                    if (ret != EmReturn.OK)
                        return ret;
                }
                else
                {
                    ret = filedng.readDngAlternatePreviewImage(imageFileInfo, out alternateData);
                    if (ret != EmReturn.OK)
                        return ret;
                }

                // The preview lands inside APP1, whose total length saveJpgContents requires to
                // fit in 16 bits. At 61,440 bytes (60 × 1024) or more, the data is decoded and
                // re-encoded instead of copied. Smaller data is written unchanged.
                if (alternateData.Length >= 60 * 1024)
                {
                    /////////////
                    ///
                    //BUG#1555 RAW+JPG保存でJPG保存部分をクリアする
                    SKImage bitmapPreview = SKImage.FromEncodedData(alternateData);
                    // The path combines the user profile folder, the library and
                    // application-support constants, the process name, and the temp folder and
                    // file name constants. The encoder output is therefore always the same file
                    // for a given process name.
                    string tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + Const.LIBRALY_DIRECTORY + Const.APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + Const.TMP_DIRECTORY + Const.TMP_JPEG_NAME;
                    // The native encoder receives the path as a UTF-16 string in unmanaged memory.
                    // That copy is freed right after the call, before the result is checked.
                    IntPtr tempFile = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(tempDir);
                    var ret_readdata = FileIOUtility.RGBX2RGB(bitmapPreview); // 読込データ
                    ret = (EmReturn)DynamicProgramLoadEncodeJpeg.dllExecuteWriteJPEGImage(hdlDortanexHuffmanDll, tempFile, 4, ret_readdata.Item1, ret_readdata.Item3, ret_readdata.Item4, ret_readdata.Item2);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(tempFile);
                    if (ret != EmReturn.OK)
                    {
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ret_readdata.Item1);
                        return ret;
                    }

                    //ここから書き込んだTIFFファイルの読み込み
                    System.IO.FileStream fs = new System.IO.FileStream(tempDir, System.IO.FileMode.Open);
                    Byte[] data = new Byte[fs.Length];
                    fs.Read(data, 0, data.Length);  //バッファに読み込む
                    fs.Close(); //ファイルを閉じる
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ret_readdata.Item1);
                    ////////////
                    ret = fileWrite.writeBytes(data);
                    if (ret != EmReturn.OK)
                        return ret;

                    previewImageSize = (uint)data.Length;
                    alternateData = null;
                }
                else
                {
                    ret = fileWrite.writeBytes(alternateData);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    previewImageSize = (uint)alternateData.Length;
                }
            }
            finally
            {
                alternateData = null;
            }

            return ret;
        }

        /// <summary>
        /// マーカーの間に流れるバイナリデータを無視し Imagebufファイルの
        /// 画像の大きさを取得する
        /// imageBuffer: binary data
        /// </summary>
        /// <param name="imageBuffer"></param>
        /// <param name="nImageWidth"></param>
        /// <param name="nImageHeight"></param>
        private EmReturn getImageSizeFromJpegImageBuffer(byte[] imageBuffer, out int nImageWidth, out int nImageHeight)
        {
            // The method returns NG with 0 × 0 for a null buffer, a buffer that does not start
            // with SOI, or when no SOF0 marker is found before the end of the buffer.
            EmReturn ret = EmReturn.NG;

            nImageWidth = 0;
            nImageHeight = 0;

            if (imageBuffer != null)
            {
                uint pos = 0;
                if (imageBuffer[pos++] == 0xff)
                {
                    if (imageBuffer[pos++] == 0xd8)
                    {
                        // The loop walks marker segments from offset 2. Each step expects a marker
                        // at pos and, if it is not SOF0 (0xFFC0), jumps by the big-endian segment
                        // length plus the two marker bytes. A segment at 2 with length 16 moves
                        // pos to 20. Other frame markers are skipped like any other segment.
                        while (pos + 3 < imageBuffer.Length)
                        {
                            if (imageBuffer[pos] == 0xff && imageBuffer[pos + 1] == 0xc0)
                            {
                                // The height and width bytes reach index pos + 8, so a SOF0 too
                                // close to the end of the buffer ends the scan with NG.
                                if (pos + 8 >= imageBuffer.Length)
                                {
                                    break;
                                }
                                pos += 2;
                                // get 2bytes
                                pos += 2;

                                // get 1 byte
                                pos += 1;
                                // After the marker come the 2-byte length and the 1-byte
                                // precision, then height and width, each big-endian. Bytes 0x01,
                                // 0xE0 give height 480, and bytes 0x02, 0x80 give width 640.
                                nImageHeight = ((((int)imageBuffer[pos])) << 8) | imageBuffer[pos + 1];
                                nImageWidth = ((((int)imageBuffer[pos + 2])) << 8) | imageBuffer[pos + 3];
                                ret = EmReturn.OK;
                                return ret;
                            }
                            else
                            {
                                if (pos >= imageBuffer.Length)
                                {
                                    break;
                                }

                                // The segment length is read from bytes pos+2 and pos+3. It
                                // includes the length field itself but not the 0xFF marker pair,
                                // hence the extra + 2.
                                UInt32 length = (((UInt32)imageBuffer[pos + 2]) << 8) | imageBuffer[pos + 3];
                                pos += length + 2;   //  marker 分のサイズを含む
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// MPF複合オフセット画像として、サムネイル画像の書き込み
        /// if output jpeg
        ///     else input jpeg
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="hdlDortanexHuffmanDll"></param>
        /// <param name="previewImageOffset"></param>
        /// <param name="previewImageSize"></param>
        /// <returns></returns>
        private EmReturn writeJpgMPFPreviewImage(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, UnManagedDll hdlDortanexHuffmanDll, out uint previewImageOffset, out uint previewImageSize)
        {
            EmReturn ret = EmReturn.OK;
            byte[] data = null;

            previewImageSize = 0;
            previewImageOffset = (uint)fileWrite.getPresentPosition();

            try
            {
                FileIODngProcess6Image filedng = new FileIODngProcess6Image();
                // The alternate preview is used here for every version, unlike
                // writeJpgPreviewImage, which switches to the thumbnail at version 8.
                ret = filedng.readDngAlternatePreviewImage(imageFileInfo, out data);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                Ifd JpegIfdMake = new Ifd();
                Ifd JpegIfdMPF1 = new Ifd();

                IfdEntry jpeginfo = new IfdEntry();

                // MPFIndexIfd
                jpeginfo.tagId = 0x8769;
                jpeginfo.fieldType = EmFieldType.LONG;
                jpeginfo.Value.Clear();
                jpeginfo.Value.Add((UInt32)12);
                JpegIfdMake.addEntry(jpeginfo);

                int nImageWidth = 0;
                int nImageHeight = 0;
                // The result of the size scan is checked only after the SOI below has been
                // written.
                ret = getImageSizeFromJpegImageBuffer(data, out nImageWidth, out nImageHeight);

                ///////////
                if (imageFileInfo.IfdInfo.list.ContainsKey(0x060100))
                {
                    jpeginfo = new IfdEntry();
                    // CreateIfd keeps the source entry's type and count. The value is then
                    // replaced by the measured dimension, and the tag becomes 0xA002; the height
                    // entry below follows the same pattern with 0xA003.
                    jpeginfo = CreateIfd(imageFileInfo, EmTagID.TAG_SUB2_IMAGEWIDTH);
                    jpeginfo.tagId = 0xa002;
                    jpeginfo.Value.Clear();

                    jpeginfo.Value.Add(nImageWidth);
                    JpegIfdMPF1.addEntry(jpeginfo);
                }

                if (imageFileInfo.IfdInfo.list.ContainsKey(0x060101))
                {
                    jpeginfo = new IfdEntry();
                    jpeginfo = CreateIfd(imageFileInfo, EmTagID.TAG_SUB2_IMAGEHEIGHT);
                    jpeginfo.tagId = 0xa003;
                    jpeginfo.Value.Clear();
                    jpeginfo.Value.Add(nImageHeight);
                    JpegIfdMPF1.addEntry(jpeginfo);
                }

                byte[] writevalue = new byte[]
                {
                    (byte)0xFF,
                    (byte)0xD8,

                };

                // A new SOI starts this embedded image. The preview's own SOI is skipped at the
                // final write, so the stream has exactly one.
                fileWrite.writeBytes(writevalue);


                // A failed size scan aborts here, with the two SOI bytes already in the file.
                if (ret != EmReturn.OK)
                {
                    return ret;
                }


                // JPEG Make IFD書き込み
                ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, JpegIfdMake, 0x0000000C);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // JPEG MPF1 IFD書き込み
                ret = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, JpegIfdMPF1, 0x0000000C);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // The preview is written from index 2, which drops its own SOI.
                ret = fileWrite.writeBytes(data,2,-1);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                previewImageSize = (uint)data.Length;
            }
            finally
            {
                data = null;
            }

            return ret;
        }


        /// <summary>
        /// XMP Metadata を書き込む
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifdStartOffsetXMPMetadata"></param>
        /// <param name="XMPMetadataLength"></param>
        /// <param name="XMPMetadataBuf"></param>
        /// <returns></returns>
        private EmReturn writeXMPMetadata(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint ifdStartOffsetXMPMetadata, out uint XMPMetadataLength, out byte[] XMPMetadataBuf)
        {
            EmReturn ret = EmReturn.OK;
            byte[] markerAPP1 = new byte[2] { 0xFF, 0xE1 };
            XMPMetadataLength = 0;
            XMPMetadataBuf = null;

            // The start is taken before the APP1 marker. saveJpgContents passes this offset and
            // the returned length to updateMPFOffset.
            ifdStartOffsetXMPMetadata = (uint)fileWrite.getPresentPosition();

            // The null terminator in the literal makes the identifier end with a zero byte, which
            // is written between the length field and the packet.
            byte[] markerXMP = Encoding.UTF8.GetBytes("http://ns.adobe.com/xap/1.0/\0");

            // The packet is a fixed template, and no tag values from imageFileInfo are inserted
            // into it.
            XDocument xdoc = XDocument.Parse(
            @"<?xpacket begin=""?"" id=""W5M0MpCehiHzreSzNTczkc9d""?>
            <x:xmpmeta xmlns:x=""adobe:ns:meta/"" x:xmptk=""Adobe XMP Core 7.0-c000 1.000000, 0000/00/00-00:00:00        "">
            <rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"">
            <rdf:Description rdf:about=""""
             xmlns:hdrgm=""http://ns.adobe.com/hdr-gain-map/1.0/""
             hdrgm:Version=""1.0"">
            </rdf:Description>
            </rdf:RDF>
            </x:xmpmeta>
            <?xpacket end=""w""?>
            ");

            // The text has no XML declaration, so XDocument.Declaration is null and the prefix is
            // just a newline. XDocument.ToString reformats the rest of the template.
            string mySerializedXML = xdoc.Declaration?.ToString() + "\n" + xdoc.ToString();
            var byteExif = Encoding.UTF8.GetBytes(mySerializedXML);
            // The segment length counts the identifier, the packet and the 2-byte length field,
            // but not the marker. A 29-byte identifier and a 500-byte packet give 531.
            int lenMetadata = markerXMP.Length + byteExif.Length + 2;

            // Above 61,440 bytes, the segment is skipped entirely: nothing is written, the method
            // returns OK, and the length stays 0. This also guarantees that the ushort cast below
            // cannot overflow.
            if (lenMetadata > 60 * 1024)
            {
                XMPMetadataLength = 0;
                XMPMetadataBuf = null;
                ret = EmReturn.OK;
                return ret;
            }

            ushort markerLen = (ushort)lenMetadata;

            ret = fileWrite.writeBytes(markerAPP1);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // The APP length is big-endian, as JPEG requires. The writer's byte order is switched
            // for this one value and then restored, so later TIFF values stay little-endian.
            var sd = fileWrite.byteOrder;
            fileWrite.byteOrder = EmByteOrder.BIG_ENDIAN;
            ret = fileWrite.writeValue(markerLen);
            fileWrite.byteOrder = sd;

            ret = fileWrite.writeBytes(markerXMP);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            ret = fileWrite.writeBytes(byteExif);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // XMPMetadataLength runs from the marker through the packet, which equals lenMetadata
            // + 2. The returned buffer holds the identifier and the packet, without the marker or
            // the length.
            XMPMetadataLength = (uint)fileWrite.getPresentPosition() - ifdStartOffsetXMPMetadata;
            XMPMetadataBuf = new byte[markerXMP.Length + byteExif.Length];
            Buffer.BlockCopy(markerXMP, 0, XMPMetadataBuf, 0, markerXMP.Length);
            Buffer.BlockCopy(byteExif, 0, XMPMetadataBuf, markerXMP.Length, byteExif.Length);
            return ret;
        }


        /// <summary>
        /// MPF Extension Write
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifdStartOffsetMPF"></param>
        /// <returns></returns>
        private EmReturn writeMPF(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint ifdStartOffsetMPF, out uint MPFSize, out uint mpfHeaderOffset , out uint mainImageMPOffset, out uint previewImageMPOffset, out uint gainmapImageMPOffset, ref byte[] gainmapImageBuf)
        {
            EmReturn ret = EmReturn.OK;
            ifdStartOffsetMPF = (uint)fileWrite.getPresentPosition();
            MPFSize = 0;
            mainImageMPOffset = 0;
            previewImageMPOffset = 0;
            mpfHeaderOffset = 0;

            gainmapImageMPOffset = 0;

            // The length value counts 2 length bytes + 4 signature + 8 TIFF header + 2 entry count
            // + 3 × 12 entries + 4 next pointer = 56, plus 16 per image: 88 for two images, 104
            // for three. It is written now in the current byte order, and updateMPFOffset later
            // writes the same number big-endian.
            ushort markerLen = gainmapImageBuf!=null ?(ushort)104:(ushort)88;

            byte[] markerAPP2 = new byte[2] { 0xFF, 0xE2 };
            byte[] markersign = new byte[4] { 0x4D, 0x50, 0x46, 0x00 };
            byte[] tiffByteOrder = new byte[2] { 0x49, 0x49 };
            byte[] tiffHeader = new byte[2] { 0x2A, 0x00 };
            byte[] tiffOffset = new byte[] { 0x08, 0x00, 0x00, 0x00 };
            // numimage sets both the image count entry and the size of the MP entry block, 16
            // bytes per image: 32 or 48.
            uint numimage = (uint)(gainmapImageBuf!=null?3:2);

            fileWrite.writeBytes(markerAPP2);
            fileWrite.writeValue(markerLen);
            fileWrite.writeBytes(markersign);

            // This marks the TIFF header inside the segment. The MP entry offsets for the preview
            // and the gain map are stored relative to this position.
            mpfHeaderOffset = (uint)fileWrite.getPresentPosition();

            fileWrite.writeBytes(tiffByteOrder);
            fileWrite.writeBytes(tiffHeader);
            fileWrite.writeBytes(tiffOffset);
            // The index IFD has three entries of 12 bytes each: tag, type, count, value.
            fileWrite.writeValue((ushort)3);

            fileWrite.writeValue((ushort)0xB000);
            fileWrite.writeValue((ushort)0x07);
            fileWrite.writeValue((uint)4);

            // Four version bytes fit in the entry's value field, so they are stored inline.
            byte[] version = new byte[] { 0x30, 0x31, 0x30, 0x30 };
            fileWrite.writeBytes(version);

            fileWrite.writeValue((ushort)0xB001);
            fileWrite.writeValue((ushort)4);
            fileWrite.writeValue((uint)1);
            fileWrite.writeValue( numimage);

            fileWrite.writeValue((ushort)0xB002);
            fileWrite.writeValue((ushort)0x07);
            fileWrite.writeValue(16*numimage);

            // The MP entry block starts at 50 bytes past mpfHeaderOffset: 8 TIFF header + 2 count
            // + 36 for three entries + 4 next pointer.
            fileWrite.writeValue((uint)50);
            // A zero next-IFD pointer ends the index IFD, and the MP entries follow immediately.
            fileWrite.writeValue((uint)0);

            // Each 16-byte MP entry is 4 attribute bytes followed by three 4-byte fields. Only the
            // position after the attribute is remembered, and those three fields are written as
            // zeros until updateMPFOffset fills them.
            byte[] entry1 = new byte[] { 0x00, 0x00, 0x03, 0x20 };
            fileWrite.writeBytes(entry1);

            // This is the slot for the main image. updateMPFOffset writes the main image size
            // here, with offset 0.
            mainImageMPOffset = (uint)fileWrite.getPresentPosition();

            fileWrite.writeValue((uint)0x00);
            fileWrite.writeValue((uint)0x00);
            fileWrite.writeValue((uint)0x00);

            byte[] entry2 = new byte[] { 0x02, 0x00, 0x01, 0x00 };
            fileWrite.writeBytes(entry2);

            previewImageMPOffset = (uint)fileWrite.getPresentPosition();

            fileWrite.writeValue((uint)0x00);
            fileWrite.writeValue((uint)0x00);
            fileWrite.writeValue((uint)0x00);

            if (gainmapImageBuf != null)
            {
                byte[] entry3 = new byte[] { 0x00, 0x00, 0x00,0x00 };
                fileWrite.writeBytes(entry3);

                gainmapImageMPOffset = (uint)fileWrite.getPresentPosition();

                fileWrite.writeValue((uint)0x00);
                fileWrite.writeValue((uint)0x00);
                fileWrite.writeValue((uint)0x00);
            }

            // MPFSize excludes the 2 marker bytes, so it equals the APP2 length value: 90 − 2 = 88
            // or 106 − 2 = 104.
            MPFSize = (uint)fileWrite.getPresentPosition() - ifdStartOffsetMPF-2;

            return ret;
        }



        /// <summary>
        /// ICCProfile を書き込む
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifdStartOffsetICCProfile"></param>
        /// <returns></returns>
        private EmReturn writeICCProfile(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo, out uint ifdStartOffsetICCProfile)
        {
            var ret = EmReturn.OK;

            // The start is recorded before the marker, and saveJpgContents passes it on to
            // updateJpegDataOffset.
            ifdStartOffsetICCProfile = (uint)fileWrite.getPresentPosition();

            // 現在のカラースペースから、IccProfile ファイル名を取得する
            string strColorSpace = "sRGB";
            // The color space name read from the source picks the profile. It is sRGB if
            // getTagValue leaves the default, and any unrecognized name also falls back to sRGB.
            imageFileInfo.getTagValue(EmTagID.TAG_MAKERCOLORSPACE, ref strColorSpace);
            ushort markerApp2Length = 0x00;
            byte[] profile = null;
            switch (strColorSpace)
            {
                case "sRGB":
                    {
                        // The length counts the 14 identifier and sequence bytes, the 2 length
                        // bytes and the profile, but not the marker. A 3,144-byte profile gives
                        // 3,160.
                        markerApp2Length = (ushort)(Const.ICCProfile_sRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_sRGB;
                        break;
                    }
                case "AdobeRGB(1998)":
                    {
                        markerApp2Length = (ushort)(Const.ICCProfile_AdobeRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_AdobeRGB;
                        break;
                    }
                case "AppleRGB":
                    {
                        markerApp2Length = (ushort)(Const.ICCProfile_AppleRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_AppleRGB;
                        break;
                    }
                case "Colormatch RGB":
                    {
                        markerApp2Length = (ushort)(Const.ICCProfile_ColorMatchRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_ColorMatchRGB;
                        break;
                    }
                case "ROMM RGB":
                    {
                        markerApp2Length = (ushort)(Const.ICCProfile_ROMMRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_ROMMRGB;
                        break;
                    }
                default:
                    {
                        markerApp2Length = (ushort)(Const.ICCProfile_sRGB.Length + 14 + 2);
                        profile = Const.ICCProfile_sRGB;
                        break;
                    }
            }

            // ICC Profile Marker (MnName + Length + Color Space) ---
            byte[] MarkerIccProfile = new byte[]{0xff
                                                ,0xe2
                                                ,0x00
                                                ,0x00
                                                ,0x49
                                                ,0x43
                                                ,0x43
                                                ,0x5F
                                                ,0x50
                                                ,0x52
                                                ,0x4F
                                                ,0x46
                                                ,0x49
                                                ,0x4C
                                                ,0x45
                                                ,0x00
                                                ,0x01
                                                ,0x01
            };

            // BitConverter returns host byte order, which is little-endian on common platforms.
            // Swapping the two bytes stores the length big-endian: 3,160 = 0x0C58 becomes 0x0C,
            // 0x58 at indexes 2 and 3.
            var cc = System.BitConverter.GetBytes(markerApp2Length);
            byte[] markerValue = new byte[] { cc[1], cc[0] };
            markerValue.CopyTo(MarkerIccProfile, 2);

            // The marker, the length and the 14 identifier and sequence bytes go out in a single
            // 18-byte write, followed by the profile data.
            ret = fileWrite.writeBytes(MarkerIccProfile);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // ICC Profile Sum check Byte (構造体のプロファイルはSum=0にしておいた)
            // --- ここまでに 14 + 2 byte を書き込み完了している。

            ret = fileWrite.writeBytes(profile);
            if (ret != EmReturn.OK)
            {
                return ret;
            }


            // Mem解放
            MarkerIccProfile = null;
            profile = null;
            return ret;
        }

        /// <summary>
        /// ジャーを書き込む
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <returns></returns>
        private EmReturn writeTailer(FileIOReadWrite fileWrite)
        {
            var ret = EmReturn.OK;
            // This writes only the two EOI bytes, with nothing before or after them.
            byte[] markerApp2Length = new byte[2] { 0xFF, 0xD9 };

            ret = fileWrite.writeBytes(markerApp2Length);
            return ret;
        }

        /// <summary>
        /// JPEGファイルのAPP1長、1th IFDオフセット、MakerNote個数の更新
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="app1LengthOffset"></param>
        /// <param name="app1Length"></param>
        /// <param name="ifdOthNext1thOffset"></param>
        /// <param name="ifdStartOffset1th"></param>
        /// <param name="ifd1thNextICCProfileOffset"></param>
        /// <param name="ifdStartOffsetICCProfile"></param>
        /// <param name="ifdStartOffsetMakerNote"></param>
        /// <param name="makerNoteCount"></param>
        /// <returns></returns>
        private EmReturn updateJpegDataOffset(FileIOReadWrite fileWrite, uint app1LengthOffset, ushort app1Length, uint ifdOthNext1thOffset,
                                              uint ifdStartOffset1th, uint ifd1thNextICCProfileOffset, uint ifdStartOffsetICCProfile, uint ifdStartOffsetMakerNote
                                              , ushort makerNoteCount)
        {
            var ret = EmReturn.OK;
            byte[] data = new byte[2];

            // App1 Offsetの更新
            fileWrite.seek(app1LengthOffset);
            // The APP1 length must be big-endian. The mode is then set back to LITTLE_ENDIAN
            // directly, which matches the setting from saveExportJpgFile that the TIFF values
            // below need.
            fileWrite.byteOrder = EmByteOrder.BIG_ENDIAN;
            fileWrite.ushortToBytes(app1Length, ref data);
            fileWrite.writeBytes(data);
            fileWrite.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            // Thumbnail Image Offsetの更新
            ret = fileWrite.seek((int)ifdOthNext1thOffset);
            if (ret != EmReturn.OK)
            {
                return ret;
            }



            // The 1th IFD's position minus 12 goes into the 0th IFD's next pointer. A 1th IFD at
            // file offset 1,520 is stored as 1,508.
            byte[] Jpeg1thOffset = new byte[4];
            //書き込みは、0th IFDからのバイトオフセットなので、
            //ここできちんとオフセットをマイナスしてやる
            fileWrite.uintToBytes((ifdStartOffset1th - 0x0C), ref Jpeg1thOffset);
            ret = fileWrite.writeBytes(Jpeg1thOffset);

            // MakerNote個数更新
            ret = fileWrite.seek((int)(ifdStartOffsetMakerNote + 10));
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Seeking to start + 10 skips the 10-byte maker note header and lands on the IFD entry
            // count, which is rewritten with makerNoteCount.
            byte[] countJpeg = new byte[2];
            fileWrite.ushortToBytes(makerNoteCount, ref countJpeg);
            ret = fileWrite.writeBytes(countJpeg);

            return ret;
        }

        /// <summary>
        /// JPEGファイルのIFD部分の各オフセット値の更新
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="jpegIfd0th"></param>
        /// <param name="jpegIfd1th"></param>
        /// <param name="jpegIfdExif"></param>
        /// <param name="jpegIfdGPS"></param>
        /// <param name="jpegIfdMakerNote"></param>
        /// <param name="ifdStartOffsetExif"></param>
        /// <param name="ifdStartOffsetGPS"></param>
        /// <param name="ifdStartOffsetMakerNote"></param>
        /// <param name="makerNoteDataSize"></param>
        /// <param name="ifdStartOffsetInteroperability"></param>
        /// <param name="thumbnailImageOffset"></param>
        /// <param name="thumbnailImageSize"></param>
        /// <param name="previewImageOffset"></param>
        /// <param name="previewImageSize"></param>
        /// <returns></returns>
        private EmReturn updateJpegIFDOffset(FileIOReadWrite fileWrite, Ifd jpegIfd0th, Ifd jpegIfd1th, Ifd jpegIfdExif, Ifd jpegIfdGPS, Ifd jpegIfdMakerNote,
                                             uint ifdStartOffsetExif, uint ifdStartOffsetGPS, uint ifdStartOffsetMakerNote, uint makerNoteDataSize,
                                             uint ifdStartOffsetInteroperability, uint thumbnailImageOffset, uint thumbnailImageSize,
                                             uint previewImageOffset,uint previewImageSize)
        {
            var ret = EmReturn.OK;

            // 0th IFD中のExifIFDポインタ位置取得
            IfdEntry entry;
            // Each dictionary maps an IFD entry, found by tag ID in the in-memory Ifd used for
            // writing, to the value that update method should store in the file.
            Dictionary<IfdEntry, object> entryGroupExif = new Dictionary<IfdEntry, object>();
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfd0th, EmTagID.TAG_EXIF_IFD_POINTER);
            // Stored offsets are file positions minus 12, which makes them relative to the TIFF
            // header.
            entryGroupExif.Add(entry, ifdStartOffsetExif - 0x0C);

            // The GPS pointer is patched only when a GPS IFD was written. Otherwise
            // ifdStartOffsetGPS is 0, and 0 − 12 would wrap as a uint.
            if (jpegIfdGPS.Count != 0)
            {
                entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfd0th, EmTagID.TAG_GPS_IFD_POINTER);
                entryGroupExif.Add(entry, ifdStartOffsetGPS - 0x0C);
            }

            // Exif IFD中のMakerNote IFD及びInterOperablity位置取得
            Dictionary<IfdEntry, object> entryGroupMkN = new Dictionary<IfdEntry, object>();
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfdExif, EmTagID.TAG_MAKERNOTE);
            entryGroupMkN.Add(entry, ifdStartOffsetMakerNote - 0x0C);
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfdExif, EmTagID.TAG_INTEROPERABILITY_IFD_POINTER);
            entryGroupMkN.Add(entry, ifdStartOffsetInteroperability - 0x0C);

            // Exif IFD中のMakerNote IFD及びMakerNoteデータサイズ位置取得
            Dictionary<IfdEntry, object> entryGroupMkNSize = new Dictionary<IfdEntry, object>();
            // The MakerNote entry is looked up again for a separate dictionary, so its offset goes
            // through updateIfdOffsets and its byte size, including the 10-byte header, through
            // updateIfdCounts. Keeping them apart avoids adding the same entry twice to one
            // dictionary.
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfdExif, EmTagID.TAG_MAKERNOTE);
            entryGroupMkNSize.Add(entry, makerNoteDataSize);

            // 1th IFD中のJpegInterchangeFormat位置取得
            Dictionary<IfdEntry, object> entryGroupJpeg = new Dictionary<IfdEntry, object>();
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfd1th, EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT);
            entryGroupJpeg.Add(entry, thumbnailImageOffset - 0x0C);
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfd1th, EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH);
            // The thumbnail and preview sizes are the values of their own entries, so they go
            // through updateIfdOffsets along with the offsets, not through updateIfdCounts.
            entryGroupJpeg.Add(entry, thumbnailImageSize);


            Dictionary<IfdEntry, object> entryGroupJpegPreview = new Dictionary<IfdEntry, object>();
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfdMakerNote, EmTagID.TAG_PREVIEWOFFSET);
            entryGroupJpegPreview.Add(entry, previewImageOffset - 0x0C);
            entry = fileIOComIfdWrite.searchTagEntryFromTagIDOnly(jpegIfdMakerNote, EmTagID.TAG_PREVIEWSIZE);
            entryGroupJpegPreview.Add(entry, previewImageSize);
            //////////

            // ExifIFDポインタ位置更新
            ret = fileIOComIfdWrite.updateIfdOffsets(fileWrite, entryGroupExif);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // MakerNodeデータ位置更新
            ret = fileIOComIfdWrite.updateIfdOffsets(fileWrite, entryGroupMkN);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // MakerNodeデータサイズ位置更新
            ret = fileIOComIfdWrite.updateIfdCounts(fileWrite, entryGroupMkNSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // JpegInterchangeFormat更新
            ret = fileIOComIfdWrite.updateIfdOffsets(fileWrite, entryGroupJpegPreview);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            ret = fileIOComIfdWrite.updateIfdOffsets(fileWrite, entryGroupJpeg);
            return ret;
        }


        /// <summary>
        /// Update Multi-picture format Extension Offset Value
        /// </summary>
        /// <param name="fileIOReadWrite"></param>
        /// <param name="mpfHeaderOffset"></param>
        /// <param name="mainImageMPOffset"></param>
        /// <param name="previewImageMPOffset"></param>
        /// <param name="previewImageOffset"></param>
        /// <param name="previewImageSize"></param>
        /// <returns></returns>
        private EmReturn updateMPFOffset(FileIOReadWrite fileIOReadWrite, uint xmpOffset, uint xmpSize, uint ifdStartOffsetMPF, uint MPFSize, uint mpfHeaderOffset, uint mainImageMPOffset,
                    uint previewImageMPOffset, uint gainmapImageMPOffset, uint mpf_mainImageSize, uint previewImageOffset, uint previewImageSize,uint gainmapImageOffset,uint gainmapImageSize)
        {


            //sMarkerApp2 Length Update
            fileIOReadWrite.seek(ifdStartOffsetMPF+2);
            // The first two bytes after the APP2 marker hold its length, big-endian. The saved
            // byte order is restored straight afterwards.
            EmByteOrder sd = fileIOReadWrite.byteOrder;
            fileIOReadWrite.byteOrder = EmByteOrder.BIG_ENDIAN;
            var ret = fileIOReadWrite.writeValue((ushort)MPFSize);
            fileIOReadWrite.byteOrder = sd;


            // main image size(byte)  main image offset Update
            fileIOReadWrite.seek(mainImageMPOffset);

            // The main image entry gets the size from file start through the primary image, offset
            // 0, and a zero last field.
            fileIOReadWrite.writeValue(mpf_mainImageSize);
            fileIOReadWrite.writeValue((uint)0x00);
            fileIOReadWrite.writeValue((uint)0x00);

            fileIOReadWrite.seek(previewImageMPOffset);

            fileIOReadWrite.writeValue(previewImageSize);
            // Offsets are relative to mpfHeaderOffset. A preview at 500,000 with the header at
            // 40,020 is stored as 459,980.
            fileIOReadWrite.writeValue(previewImageOffset - mpfHeaderOffset);
            fileIOReadWrite.writeValue((uint)0x00);

            // The gain map slot is filled only when writeMPF reserved it (its position is nonzero)
            // and a non-empty gain map was written. Otherwise its zeros remain.
            if (gainmapImageMPOffset > 0 && gainmapImageSize > 0)
            {
                fileIOReadWrite.seek(gainmapImageMPOffset);
                fileIOReadWrite.writeValue(gainmapImageSize);
                fileIOReadWrite.writeValue(gainmapImageOffset - mpfHeaderOffset);
                fileIOReadWrite.writeValue((uint)0x00);
            }

            // ret reflects only the length write at the top of this method.
            return ret;

        }



        /// <summary>
        /// 0th IFDに新しくIFDを設定する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="strCurrentDateTime"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private EmReturn makeIfd0th(ImageFileInfo imageFileInfo, string strCurrentDateTime, Ifd ifd)
        {
            EmReturn ret = EmReturn.OK;
            IfdEntry entryData0th = null;
            IfdEntry entry = null;

            // Tags listed in enifd0thWithoutCreate are copied unchanged when present. The tags
            // below are rebuilt or overridden, each only if the source has it. The exceptions are
            // Software and DateTime, which are always added, and the three color tags, which
            // depend on ColorSpace.
            foreach (EmTagID enIfd0thTag in TagIDConst.enifd0thWithoutCreate)
            {
                if (imageFileInfo.IfdInfo.list.ContainsKey((uint)enIfd0thTag))
                {
                    ifd.addEntry(CreateIfd(imageFileInfo, enIfd0thTag));
                }
            }

            // Make
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x010F))
            {
                entryData0th = new IfdEntry();

                // CreateIfd keeps the source entry's type and count. The value is replaced by a
                // fixed maker string, with processing version 8 or more selecting the mixed-case
                // spelling.
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_MAKE);
                entryData0th.Value.Clear();

                ushort[] version = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref version);
                if (version[0] >= 8)
                {
                    entryData0th.Value.Add("Dortanex");
                }
                else
                {
                    entryData0th.Value.Add("DORTANEX");
                }
                ifd.addEntry(entryData0th);
            }
            // Model
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x0110))
            {
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_MODEL);
                ifd.addEntry(entryData0th);
            }

            // XResolution
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x011A))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_XRESOLUTION);
                entryData0th.Value.Clear();
                // Resolution is fixed at 72/1 whatever the source holds, with unit 2 set below.
                entryData0th.Value.Add((UInt32)72);
                entryData0th.Value.Add((UInt32)1);
                ifd.addEntry(entryData0th);
            }

            // YResolution
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x011B))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_YRESOLUTION);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt32)72);
                entryData0th.Value.Add((UInt32)1);
                ifd.addEntry(entryData0th);
            }

            // ResolutionUnit
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x0128))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_RESOLUTIONUNIT);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt16)2);
                ifd.addEntry(entryData0th);
            }



            // Software
            entryData0th = new IfdEntry();

            string software = null;
            // The bundle's short version string is split on dots. With fewer than three parts, or
            // an empty one among the first three, a fixed string is used. The length test comes
            // first, so tmpver[2] is never indexed on a shorter array, and any fourth part is
            // ignored.
            string[] tmpver = CFString.FromHandle(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").Handle).Split('.');
            if (3 > tmpver.Length || string.IsNullOrEmpty(tmpver[0]) || string.IsNullOrEmpty(tmpver[1]) || string.IsNullOrEmpty(tmpver[2]))
            {
                software = "DORTANEX Photo Pro 6.9.0";
            }
            else
            {
                software = "DORTANEX Photo Pro " + tmpver[0] + "." + tmpver[1] + "." + tmpver[2];
            }

            entryData0th.Value.Add(software);
            // The count is fixed at 25 bytes, whatever the length of the composed string.
            entryData0th.count = 25; // 24byte(半角) + '\0'(1byte)
            entryData0th.valueSize = entryData0th.count;
            entryData0th.fieldType = EmFieldType.ASCII;
            entryData0th.tagId = 0x0131;
            ifd.addEntry(entryData0th);


            // DateTime
            entryData0th = new IfdEntry();
            entryData0th.Value.Add(strCurrentDateTime);
            // The export timestamp has 19 characters, so the count is 19. That exceeds 4, so
            // valueSize 19 sends the value to the data area instead of the entry itself.
            entryData0th.count = strCurrentDateTime.Length;
            // (タグ情報内にカウント数が4byteより大きい場合はスキップ)
            if (entryData0th.count > 4)
            {
                entryData0th.valueSize = strCurrentDateTime.Length;
            }
            else
            {
                entryData0th.valueSize = 0;
            }
            entryData0th.fieldType = EmFieldType.ASCII;
            entryData0th.tagId = 0x0132;
            ifd.addEntry(entryData0th);

            // ColorSpace
            entry = imageFileInfo.fineIfdEntry(EmTagID.TAG_COLORSPACE);
            // 0xFFFF is the Exif ColorSpace value for uncalibrated. Only then are white point,
            // primaries and YCbCr coefficients added, as RATIONAL numerator/denominator pairs with
            // 8 bytes each: six rationals give valueSize 48.
            if (entry != null && (UInt16)entry.Value[0] == 0xFFFF)
            {
                // WhitePoint
                entryData0th = new IfdEntry();
                entryData0th.Value.Add((UInt32)0x0139); // 0.313
                entryData0th.Value.Add((UInt32)0x03E8);
                entryData0th.Value.Add((UInt32)0x0149); // 0.329
                entryData0th.Value.Add((UInt32)0x03E8);
                entryData0th.count = 2;
                entryData0th.valueSize = 8 * entryData0th.count;
                entryData0th.fieldType = EmFieldType.RATIONAL;
                entryData0th.tagId = 0x013E;
                ifd.addEntry(entryData0th);

                // PrimaryChromaticities
                // D65エミュレート
                entryData0th = new IfdEntry();
                entryData0th.Value.Add((UInt32)0x0040); // 0.640
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.Value.Add((UInt32)0x0021); // 0.330
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.Value.Add((UInt32)0x0015); // 0.210
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.Value.Add((UInt32)0x0047); // 0.710
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.Value.Add((UInt32)0x000F); // 0.150
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.Value.Add((UInt32)0x0006); // 0.060
                entryData0th.Value.Add((UInt32)0x0064);
                entryData0th.count = 6;
                entryData0th.valueSize = 8 * entryData0th.count;
                entryData0th.fieldType = EmFieldType.RATIONAL;
                entryData0th.tagId = 0x013F;
                ifd.addEntry(entryData0th);

                // Y = R:0.299,G:0.587,B:0.114
                entryData0th = new IfdEntry();
                entryData0th.Value.Add((UInt32)0x012B);
                entryData0th.Value.Add((UInt32)0x3E8);
                entryData0th.Value.Add((UInt32)0x24B);
                entryData0th.Value.Add((UInt32)0x3E8);
                entryData0th.Value.Add((UInt32)0x72);
                entryData0th.Value.Add((UInt32)0x3E8);
                entryData0th.count = 3;
                entryData0th.valueSize = 8 * entryData0th.count;
                entryData0th.fieldType = EmFieldType.RATIONAL;
                entryData0th.tagId = 0x0211;
                ifd.addEntry(entryData0th);
            }

            //---

            // EXIF-IFD Pointer
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x8769))
            {
                entryData0th = new IfdEntry();

                // The Exif and GPS pointers are written as 0. updateJpegIFDOffset stores the real
                // positions minus 12 once those IFDs are placed.
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_EXIF_IFD_POINTER);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt32)0);

                ifd.addEntry(entryData0th);
            }

            // OffSetGPS IFD
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x8825))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_GPS_IFD_POINTER);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt32)0);

                ifd.addEntry(entryData0th);
            }


            //---

            return ret;
        }

        /// <summary>
        /// 1th IFDに新しくIFDを設定する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private EmReturn makeIfd1th(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            EmReturn ret = EmReturn.OK;
            IfdEntry entryData1th = null;
            IfdEntry entry = null;

            // 生成IFD除いて、コピー作成
            foreach (EmTagID enIfd1thTag in TagIDConst.enifd1thWithoutCreate)
            {
                // This follows the same copy-then-override pattern as makeIfd0th, using the 1th
                // tag list.
                if (imageFileInfo.IfdInfo.list.ContainsKey((uint)enIfd1thTag))
                {
                    ifd.addEntry(CreateIfd(imageFileInfo, enIfd1thTag));
                }
            }

            // Compression
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x0103))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_COMPRESSION);
                entry.Value.Clear();
                // Compression 6 marks the thumbnail data as JPEG-compressed.
                entry.Value.Add((UInt16)6);
                ifd.addEntry(entry);
            }

            // Make
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x010F))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_MAKE);
                entry.Value.Clear();

                ushort[] version = new ushort[4];
                imageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref version);
                if (version[0] >= 8)
                {
                    entry.Value.Add("Dortanex");
                }
                else
                {
                    entry.Value.Add("DORTANEX");
                }
                ifd.addEntry(entry);
            }
            // Model
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x0110))
            {
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_MODEL);
                ifd.addEntry(entry);
            }
            // XResolution
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x011A))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_XRESOLUTION);
                entry.Value.Clear();
                entry.Value.Add((UInt32)72);
                entry.Value.Add((UInt32)1);
                ifd.addEntry(entry);
            }

            // YResolution
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x011B))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_YRESOLUTION);
                entry.Value.Clear();
                entry.Value.Add((UInt32)72);
                entry.Value.Add((UInt32)1);
                ifd.addEntry(entry);
            }

            // ResolutionUnit
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x0128))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_RESOLUTIONUNIT);
                entry.Value.Clear();
                entry.Value.Add((UInt16)2);
                ifd.addEntry(entry);
            }

            // DateTime
            entryData1th = imageFileInfo.fineIfdEntry(EmTagID.TAG_DATETIME);
            // The 1th DateTime keeps the source's value, unlike the 0th IFD, which gets the export
            // time.
            if (entryData1th != null)
            {
                string strDateTime = (string)entryData1th.Value[0];

                entry = new IfdEntry();
                entry.Value.Add(strDateTime);
                entry.count = strDateTime.Length;
                // (タグ情報内にカウント数が4byteより大きい場合はスキップ)
                if (entry.count > 4)
                {
                    entry.valueSize = strDateTime.Length;
                }
                else
                {
                    entry.valueSize = 0;
                }
                entry.fieldType = EmFieldType.ASCII;
                entry.tagId = 0x0132;
                ifd.addEntry(entry);
            }

            //  JPEGInterchangeFormat
            entry = new IfdEntry();
            // JPEGInterchangeFormat is written as 0, and updateJpegIFDOffset fills it with the
            // thumbnail position minus 12.
            entry.Value.Add((UInt32)0);
            entry.count = entry.Value.Count;
            entry.valueSize = 4;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x0201;
            ifd.addEntry(entry);

            //JPEGInterchangeFormatLength  1th  jpeg データがある場合のみ書き出し
            if (imageFileInfo.IfdInfo.list.ContainsKey(393495))
            {
                // 393495 is 0x060117, the prefixed key of the TAG_SUB2_STRIPBYTECOUNTS entry
                // copied here and retagged 0x0202. Its value is later overwritten with the written
                // thumbnail size.
                entry = new IfdEntry();
                // thumbnailImage_byte Value
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_SUB2_STRIPBYTECOUNTS);
                entry.tagId = 0x0202;
                ifd.addEntry(entry);
            }


            return ret;
        }

        /// <summary>
        /// Exif IFDに新しくIFDを設定する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="strCurrentDateTime"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private EmReturn makeIfdExif(ImageFileInfo imageFileInfo, string strCurrentDateTime, Ifd ifd)
        {
            EmReturn ret = EmReturn.OK;
            IfdEntry entryData0th = null;


            // 生成IFD除いて、コピー作成
            foreach (EmTagID enIfdExifTag in TagIDConst.enifdExifWithoutCreate)
            {
                // Tags from enifdExifWithoutCreate are copied as they are when present. The rest
                // below are overridden with fixed or export-time values.
                if (imageFileInfo.IfdInfo.list.ContainsKey((uint)enIfdExifTag))
                {
                    ifd.addEntry(CreateIfd(imageFileInfo, enIfdExifTag));
                }
            }


            //0x8830
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x028830))
            {
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SENSITIVITYTYPE);
                ifd.addEntry(entryData0th);
            }

            //0x9000
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x029000))
            {
                entryData0th = new IfdEntry();
                // ExifVersion is replaced by four fixed bytes, whatever the source holds.
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_EXIFVERSION);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((Byte)0x30);
                entryData0th.Value.Add((Byte)0x32);
                entryData0th.Value.Add((Byte)0x33);
                entryData0th.Value.Add((Byte)0x31);
                ifd.addEntry(entryData0th);
            }

            // DateTimeDigitized
            entryData0th = new IfdEntry();
            // This is the export timestamp, the same string the 0th DateTime receives.
            entryData0th.Value.Add(strCurrentDateTime);
            entryData0th.count = strCurrentDateTime.Length;
            // (タグ情報内にカウント数が4byteより大きい場合はスキップ)
            if (entryData0th.count > 4)
            {
                entryData0th.valueSize = strCurrentDateTime.Length;
            }
            else
            {
                entryData0th.valueSize = 0;
            }
            entryData0th.fieldType = EmFieldType.ASCII;
            entryData0th.tagId = 0x9004;
            ifd.addEntry(entryData0th);

            //0x9101
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x029101))
            {
                entryData0th = new IfdEntry();
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_COMPONENTSCONFIGURATION);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((Byte)1);
                entryData0th.Value.Add((Byte)2);
                entryData0th.Value.Add((Byte)3);
                entryData0th.Value.Add((Byte)0);
                ifd.addEntry(entryData0th);
            }

            // MakerNoteはDecimalで出力
            entryData0th = new IfdEntry();
            // The MakerNote entry starts as one UNDEFINED byte. During patching, its count becomes
            // the maker note's byte size and its offset becomes the maker note position minus 12.
            entryData0th.Value.Add((Byte)0x00);
            entryData0th.count = entryData0th.Value.Count;
            entryData0th.valueSize = 4;
            entryData0th.fieldType = EmFieldType.UNDEFINED;
            entryData0th.tagId = 0x927C;
            ifd.addEntry(entryData0th);

            if (imageFileInfo.IfdInfo.list.ContainsKey(0x029286))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_USERCOMMENT);
                // The UserComment count is forced to 44, while the copied value is kept as it is.
                entryData0th.count = 44;

                //UserCommentはオリジナルから何もしない

                ifd.addEntry(entryData0th);
            }

            if (imageFileInfo.IfdInfo.list.ContainsKey (0x02A000))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_FLASHPIXVERSION);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((Byte)0x30);
                entryData0th.Value.Add((Byte)0x31);
                entryData0th.Value.Add((Byte)0x30);
                entryData0th.Value.Add((Byte)0x30);
                ifd.addEntry(entryData0th);
            }

            // PixXDimension
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x030100))
            {
                entryData0th = new IfdEntry();

                // The pixel dimensions are the source's SUB1 width and height, retagged 0xA002 and
                // 0xA003.
                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SUB1_IMAGEWIDTH);
                entryData0th.tagId = 0xA002;
                ifd.addEntry(entryData0th);
            }

            // PixYDimension
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x030101))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SUB1_IMAGEHEIGHT);
                entryData0th.tagId = 0xA003;
                ifd.addEntry(entryData0th);
            }


            // InteroperabilityIFD
            entryData0th = new IfdEntry();
            // The Interoperability pointer is written as 0 and patched to that IFD's position
            // minus 12.
            entryData0th.Value.Add((UInt32)0);
            entryData0th.count = entryData0th.Value.Count;
            entryData0th.valueSize = 4;
            entryData0th.fieldType = EmFieldType.LONG;
            entryData0th.tagId = 0xA005;
            ifd.addEntry(entryData0th);

            // SenserMethod
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A217))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SENSORMETHOD);
                entryData0th.Value.Clear();
                // Sensing method, file source, scene type, custom rendered and scene capture type
                // are each overwritten with a fixed value when the source has the tag.
                entryData0th.Value.Add((UInt16)2);
                ifd.addEntry(entryData0th);
            }

            // FileSource
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A300))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_FILESOURCE);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((Byte)0x03);
                ifd.addEntry(entryData0th);
            }

            // SceneType
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A301))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SCENETYPE);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((Byte)0x1);
                ifd.addEntry(entryData0th);
            }

            // CustomRendered
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A401))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_CUSTOMRENDERED);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt16)0);
                ifd.addEntry(entryData0th);
            }

            // DigitalZoomRatio
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A404))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_DIGITALZOOMRATIO);
                entryData0th.Value.Clear();
                // DigitalZoomRatio is set to 10/10 = 1.0.
                entryData0th.Value.Add((UInt32)0xa);
                entryData0th.Value.Add((UInt32)0xa);
                ifd.addEntry(entryData0th);
            }

            // SceneCaptureType
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A406))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_SCENECAPTURETYPE);
                entryData0th.Value.Clear();
                entryData0th.Value.Add((UInt16)0);
                ifd.addEntry(entryData0th);
            }

            // Gamma
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x02A500))
            {
                entryData0th = new IfdEntry();

                entryData0th = CreateIfd(imageFileInfo, EmTagID.TAG_GAMMA);
                entryData0th.Value.Clear();
                // Gamma is set to 22/10 = 2.2.
                entryData0th.Value.Add((UInt32)0x16);
                entryData0th.Value.Add((UInt32)0x0a);
                ifd.addEntry(entryData0th);
            }

            return ret;
        }


        /// <summary>
        /// GPSは値があったら作成
        /// なかえったらスキップ
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        public EmReturn makeIfdGPS(ImageFileInfo fileInfo, Ifd ifd)
        {
            // Only tags in enifdGPSForWrite that the source holds are copied. With none, the Ifd
            // stays empty and writeIfdGPS writes nothing.
            EmReturn ret = EmReturn.OK;

            // 修正対象のみコピー
            foreach (EmTagID enIfdGPSTag in TagIDConst.enifdGPSForWrite)
            {
                if (fileInfo.IfdInfo.list.ContainsKey((uint)enIfdGPSTag))
                {
                    ifd.addEntry(CreateIfd(fileInfo, enIfdGPSTag));
                }
            }
            return ret;
        }


        /// <summary>
        /// MakerNote IFDに新しくIFDを設定する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private EmReturn makeIfdMakerNote(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            EmReturn ret = EmReturn.OK;
            IfdEntry entry = null;

            // 生成IFD除いて、コピー作成
            foreach (EmTagID enIfdGPSTag in TagIDConst.enifdMakerNoteWithoutCreate)
            {
                if (imageFileInfo.IfdInfo.list.ContainsKey((uint)enIfdGPSTag))
                {
                    // Listed maker note tags are copied unchanged when present. The ones below are
                    // replaced or added.
                    ifd.addEntry(CreateIfd(imageFileInfo, enIfdGPSTag));
                }
            }

            //Shadow
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x08000E))
            {
                entry = new IfdEntry();

                // Shadow and Highlight values are replaced by the pair 0, 1.
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_SHADOW);
                entry.Value.Clear();
                entry.Value.Add(0x00);
                entry.Value.Add(0x01);
                ifd.addEntry(entry);
            }

            //Highlight
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x08000F))
            {
                entry = new IfdEntry();

                entry = CreateIfd(imageFileInfo, EmTagID.TAG_HIGHLIGHT);
                entry.Value.Clear();
                entry.Value.Add(0x00);
                entry.Value.Add(0x01);
                ifd.addEntry(entry);
            }

            // 0x001C OffsetSchema
            entry = new IfdEntry();
            // 0x001C and 0x001D get LONG zeros. 0x001E gets two SHORTs (640, 480) totaling 4
            // bytes, which fit inline. 0x001F gets four UNDEFINED bytes.
            entry.Value.Add((UInt32)0);
            entry.count = entry.Value.Count;
            entry.valueSize = 4;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x001C;
            ifd.addEntry(entry);

            //0x001D RevisionSchema
            entry = new IfdEntry();
            entry.Value.Add((UInt32)0);
            entry.count = entry.Value.Count;
            entry.valueSize = 4;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x001D;
            ifd.addEntry(entry);

            //0x001E Pangenmetry Preview
            entry = new IfdEntry();
            entry.Value.Add((UInt16)640);
            entry.Value.Add((UInt16)480);
            entry.count = entry.Value.Count;
            entry.valueSize = 2 * entry.count;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x001E;
            ifd.addEntry(entry);

            //0x001F ReservedSchema
            entry = new IfdEntry();
            entry.Value.Add((Byte)0x00);
            entry.Value.Add((Byte)0x00);
            entry.Value.Add((Byte)0x01);
            entry.Value.Add((Byte)0x00);
            entry.count = entry.Value.Count;
            entry.valueSize = entry.count;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.tagId = 0x001F;
            ifd.addEntry(entry);

            // 0x0026 FileMode
            if (imageFileInfo.IfdInfo.list.ContainsKey(0x080026))
            {
                entry = new IfdEntry();
                // FileMode is replaced by a fixed string.
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_FILEMODE);
                entry.Value.Clear();
                entry.Value.Add("JPG-S");
                ifd.addEntry(entry);
            }

            // MarkBits
            long[] bufferInfo = null;
            // MarkBits is set to 0x2000 only when the source yields gain map offset bytes and also
            // has the 0x08002F entry.
            if (imageFileInfo.getTagValue(EmTagID.TAG_GAINMAP_OFFSET_BYTES, ref bufferInfo)==EmReturn.OK)
            {
                if (imageFileInfo.IfdInfo.list.ContainsKey(0x08002F))  // Markbits
                {
                    entry = new IfdEntry();
                    entry = CreateIfd(imageFileInfo, EmTagID.TAG_MARKBITS);
                    entry.Value.Clear();
                    entry.Value.Add((UInt32)0x2000);
                    ifd.addEntry(entry);
                }
            }

            if(imageFileInfo.IfdInfo.list.ContainsKey(0x080118))  // Add Camera ID
            {
                entry = new IfdEntry();
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_CAMERAID);
                entry.Value.Clear();
                // Camera ID is overwritten with 0x2B, and the processing version below is copied
                // unchanged.
                entry.Value.Add((UInt16)0x2B);
                ifd.addEntry(entry);
            }

            if (imageFileInfo.IfdInfo.list.ContainsKey(0x080119)) // Add Processing Version
            {
                entry = new IfdEntry();
                entry = CreateIfd(imageFileInfo, EmTagID.TAG_PROCESS_VERSION);
                ifd.addEntry(entry);
            }

            return ret;
        }

        /// <summary>
        /// Interoperablity IFDに新しくIFDを設定する
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private EmReturn makeIfdInteroperablity(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            EmReturn ret = EmReturn.OK;

            IfdEntry entry = null;
            IfdEntry entryData0th = null;

            // 0x0001 InteroperabilityIndex length=4byte
            entry = new IfdEntry();

            // The index string depends on ColorSpace. Uncalibrated (0xFFFF) gets R03; any other
            // value, or a missing entry, gets R98. Three characters plus NUL make count 4, stored
            // inline.
            entryData0th = imageFileInfo.fineIfdEntry(EmTagID.TAG_COLORSPACE);

            if (entryData0th != null && (UInt16)entryData0th.Value[0] == 0xFFFF)
            {
                entry.Value.Add("R03");
            }
            else
            {
                entry.Value.Add("R98");
            }
            entry.count = 4;
            entry.valueSize = entry.count;
            entry.fieldType = EmFieldType.ASCII;
            entry.tagId = 0x0001;
            ifd.addEntry(entry);

            // 0x0002 InteroperabilityVersion length=4byte
            entry = new IfdEntry();

            // The version is four fixed UNDEFINED bytes, stored inline.
            entry.Value.Add((Byte)0x30);
            entry.Value.Add((Byte)0x31);
            entry.Value.Add((Byte)0x30);
            entry.Value.Add((Byte)0x30);
            entry.count = entry.Value.Count;
            entry.valueSize = entry.count;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.tagId = 0x0002;
            ifd.addEntry(entry);

            return ret;
        }


        /// <summary>
        /// imageFileInfoから指定タグのエントリ情報を複製して返す
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="emTagID"></param>
        /// <returns></returns>
        private IfdEntry CreateIfd(ImageFileInfo imageFileInfo, EmTagID emTagID)
        {
            // A new IfdEntry is built from the source entry, and its tag ID is masked to 16 bits.
            // This drops the group prefix used in IfdInfo keys, so 0x02927C becomes 0x927C.
            // Callers that need a different tag overwrite tagId afterwards.
            var ifd = new IfdEntry(imageFileInfo.fineIfdEntry(emTagID));
            ifd.tagId &= 0xFFFF;
            return ifd;
        }
    }
}
