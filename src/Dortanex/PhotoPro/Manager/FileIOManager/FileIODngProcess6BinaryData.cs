using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// DNGプロセス6ファイルバイナリデータ取得管理クラス
    /// </summary>
    internal class FileIODngProcess6BinaryData
    {
        /// <summary>
        /// MakerNote IFDのデータ取得
        /// </summary>
        public EmReturn getMakerNoteIFDData(ImageFileInfo imageFileInfo, out uint makerNoteIFDOffset, out byte[] makerNoteIFDData)
        {
            //初期化
            EmReturn ret = EmReturn.OK;
            // The out values are set before any early return, so a caller sees 0 and null whenever
            // the result is not OK.
            makerNoteIFDOffset = 0;
            makerNoteIFDData = null;

            //0th IFD内からMakerNoteのタグ情報を取得
            IfdEntry makerNoteIFD = imageFileInfo.fineIfdEntry(EmTagID.TAG_MAKERNOTE);

            // If the file has no maker note tag, nothing is read and UNDEINED_TAG is returned.
            if (makerNoteIFD == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            //データ取得位置、サイズ取得
            uint ifdDataStartOffset = makerNoteIFD.valueOffset;
            // The entry's valueOffset is used as the absolute file position of the maker note
            // bytes, and valueSize is the number of bytes to read.
            uint ifdDataSize = (uint)makerNoteIFD.valueSize;

            //データ読込み
            ret = readIFDData(imageFileInfo, ifdDataStartOffset, ifdDataSize, out makerNoteIFDData);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //取得情報登録
            makerNoteIFDOffset = ifdDataStartOffset;

            return ret;
        }

        /// <summary>
        /// ロウファイルIFDデータ取得
        /// </summary>
        public EmReturn getRawIFDData(ImageFileInfo imageFileInfo, out uint rawIFDOffset, out byte[] rawIFDData)
        {
            //初期化
            EmReturn ret = EmReturn.OK;
            rawIFDOffset = 0;
            rawIFDData = null;

            uint ifdDataStartOffset = 0;
            uint ifdDataSize = 0;

            //▼プロセス6の場合
            if (imageFileInfo.FileHeader.fileType == EmFileType.DNG_Process6_Cinema ||
                (imageFileInfo.FileHeader.fileType == EmFileType.DNG_Process6_Frame && imageFileInfo.FileMode != "DNG-S"))
            {
                // This branch covers Cinema files and Frame files whose mode is not "DNG-S". The
                // raw IFD is the 0th IFD here, and the strip offsets tag must exist even though
                // its value is not used.
                IfdEntry stripIFD = imageFileInfo.fineIfdEntry(EmTagID.TAG_STRIPOFFSETS);
                if (stripIFD == null)
                {
                    return EmReturn.UNDEINED_TAG;
                }

                //0th IFDの開始位置を設定
                ifdDataStartOffset = 8;

                // This assumes the 0th IFD starts right after the 8-byte TIFF header.
                uint headerSizeInIFD = 0;
                ifdDataSize = this.getIFDDataSize(imageFileInfo, ifdDataStartOffset, EmTagKind.TAG_KIND_0TH, headerSizeInIFD);
            }
            //非プロセス6
            else
            {
                // In other files, the first value of SubIFD1 gives the file offset of the
                // 0th_Sub.0 IFD.
                IfdEntry subOffSetIFD = imageFileInfo.fineIfdEntry(EmTagID.TAG_SUBIFD1);
                if (subOffSetIFD == null)
                {
                    return EmReturn.UNDEINED_TAG;
                }

                //0th_Sub.0 IFDの開始位置を取得
                ifdDataStartOffset = (uint)subOffSetIFD.Value[0];

                uint headerSizeInIFD = 0;
                ifdDataSize = this.getIFDDataSize(imageFileInfo, ifdDataStartOffset, EmTagKind.TAG_KIND_0TH_SUB0, headerSizeInIFD);
            }

            //データ読込み
            ret = readIFDData(imageFileInfo, ifdDataStartOffset, ifdDataSize, out rawIFDData);

            if (ret != EmReturn.OK)
            {
                return ret;
            }

            //取得情報登録
            rawIFDOffset = ifdDataStartOffset;

            return ret;
        }

        /// <summary>
        /// IFDデータ長取得
        /// </summary>
        private uint getIFDDataSize(ImageFileInfo imageFileInfo, uint ifdDataStartOffset, EmTagKind searchTagKind, uint headerSizeInIFD)
        {
            FileIOComIfdWrite ifdWrite = new FileIOComIfdWrite();

            //現在のTIFFファイルのサイズ計算　開始オフセットからタグ格納数と各タグ格納データサイズを足す
            List<IfdEntry> readIfdEntryList = imageFileInfo.IfdInfo.list
         .Where(ex => (ex.Key & 0xFFFF0000) == (uint)searchTagKind)
         .Select(ex => ex.Value).ToList();

            //IFD（ヘッダー＋タグ格納数＋マスクタグ格納データ）サイズ
            uint ifdDataSize = ifdDataStartOffset + headerSizeInIFD;
            // Each IFD entry takes 12 bytes. The 2-byte entry count, the entry bytes and the 4-byte
            // next-IFD pointer are counted from the start offset, plus headerSizeInIFD, which both
            // callers pass as 0.
            ifdDataSize += (uint)(2 + 12 * readIfdEntryList.Count() + 4);

            //読込んだIFD情報に加算
            List<IfdEntry> overValueTagList = readIfdEntryList
                .Where(ex => ifdWrite.isValueSizeOver(ex, true)).ToList();

            IfdEntry searchIfdEntry = null;

            // The loop keeps the entry whose data ends furthest in the file.
            foreach (IfdEntry targetTagEntry in overValueTagList)
            {
                if (targetTagEntry.valueOffset + (uint)targetTagEntry.valueSize > ifdDataSize)
                {
                    searchIfdEntry = targetTagEntry;
                    ifdDataSize = targetTagEntry.valueOffset + (uint)targetTagEntry.valueSize;
                }
            }

            //格納データがある場合、オフセットにサイズを足します。
            if (searchIfdEntry != null)
            {
                // The end is taken as that entry's data end, for example offset 5000 + size 200 =
                // 5200.
                ifdDataSize = searchIfdEntry.valueOffset + (uint)searchIfdEntry.valueSize;
            }

            // The result is converted to a length from the start. With the numbers above and a
            // start of 8, it is 5200 - 8 = 5192. With 20 entries and no out-of-line data, it is
            // 254 - 8 = 246. The computed end is never before the start, and the range check in
            // readIFDData rejects a range past the file end.
            return ifdDataSize - ifdDataStartOffset;
        }

        /// <summary>
        /// IFDデータ読込み
        /// </summary>
        private EmReturn readIFDData(ImageFileInfo imageFileInfo, uint ifdDataStartOffset, uint ifdDataSize, out byte[] ifdDataBuf)
        {
            ifdDataBuf = null;

            try
            {
                //ファイル読込み用Streamオープン
                using (FileStream fs = new FileStream(imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    //取得オフセット位置に移動
                    fs.Seek(ifdDataStartOffset, SeekOrigin.Begin);

                    {
                        uint ofs = 0;
                        imageFileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref ofs);
                    }

                    //取得範囲がファイル内に収まっているか確認
                    if (ifdDataStartOffset > fs.Length ||
                        ifdDataSize > fs.Length - ifdDataStartOffset ||
                        ifdDataSize > int.MaxValue)
                    {
                        // This is thrown inside the try, so it reaches the catch, where it is
                        // logged and rethrown as the app's exception.
                        throw new InvalidDataException("IFD data range exceeds file size.");
                    }

                    //データ容量メモリ確保
                    ifdDataBuf = new byte[ifdDataSize];

                    //データ読込み
                    fs.Read(ifdDataBuf, 0, (int)ifdDataSize);
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                // Every failure surfaces as an exception, so this method only ever returns OK.
                DortanexPhotoProException.throwDortanexException(ex, imageFileInfo.FileName, null);
            }

            return EmReturn.OK;
        }
    }
}
