/*
 * Rewrites a raw image file by building a copy in a ".tmp" file beside it, and moves that copy
 * over the original only when every step returned OK. In every path except data format 3, a new
 * JPEG thumbnail section is written. writeX3fThumbnail retries writeX3fThumbnailMain up to three
 * times. The main method reads the directory section and chooses a layout from the third image
 * entry's data format. It then copies the header and the sections before the target, writes a
 * 28-byte section header plus the block from makeThumbnail, and appends the updated directory.
 * Copy helpers update directory Offsets as they write, so outDirectory runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Dortanex.PhotoPro.Common;


namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no fields. Each call to writeX3fThumbnailMain creates its own read and write instances
    /// and its own directory object, so the helper methods share state only through their arguments
    /// and the two files' current positions.
    /// </summary>
    public class FileIOSaveX3fFile
    {
        //==========
        // 概  要：DortanexPhotoProから利用される（3回実行）
        // Return: EmReturn
        //---------------------------------------------
        public EmReturn writeX3fThumbnail(ImageFileInfo fileInfo, EmColor color, System.Drawing.Image image)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // リトライ3回まで
            int iRetryCount = 0;
            for (; iRetryCount < 3; iRetryCount++)
            {
                // X3Fサムネイル書込み
                status = writeX3fThumbnailMain(fileInfo, color, image);

                if (status == EmReturn.OK)
                {
                    break;
                }

                System.Threading.Thread.Sleep(2000);
            }

            // リトライ3回で正常終了しない場合
            if (iRetryCount == 3)
            {
                // iRetryCount reaches 3 only when the loop ran out without a break. A success on
                // the third try leaves it at 2 and returns OK.
                throw new System.IO.IOException();
            }

            return status;
        }

        //=========
        // X3Fサムネイル書き込みメイン処理
        //------------------------
        public EmReturn writeX3fThumbnailMain(ImageFileInfo fileInfo, EmColor color, System.Drawing.Image image)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // テンポラリファイル
            string tmpFileName = fileInfo.FileName + ".tmp";

            //読み出しインスタンス
            FileIOReadWrite fileRead = new FileIOReadWrite();

            //書き出しインスタンス
            FileIOReadWrite fileWrite = new FileIOReadWrite(); 

            try
            {
                // 読込用BYTEオーダー
                fileRead.byteOrder = fileInfo.x3fByteOrder;
                // 読込ファイルオープン
                fileRead.openRead(fileInfo.FileName);

                // 書込用BYTEオーダー
                fileWrite.byteOrder = fileInfo.x3fByteOrder;

                DortanexPhotoProUtility.Log("before openWrite");

                // テンポラリオープン
                fileWrite.openWrite(tmpFileName);

                // ディレクトリ情報生成
                DirectorySection diretory = new DirectorySection();
                FileIODirectorySection fileIO = new FileIODirectorySection();
                // Fills diretory with the entries of the source file's directory section. Every
                // later step reads offsets and lengths from this list and updates them in place,
                // and outDirectory writes the list back at the end.
                status = fileIO.readDirectorySection(fileRead, diretory);

                // 26bit以外の場合対応
                bool bCamfExists = (diretory.entry[1].Type == "CAMF");
                // bCamfExists is true only when the second entry has type CAMF and lies earlier in
                // the file than the first entry. The 160-byte correction code and the header copy
                // below both depend on this ordering.
                bCamfExists &= (diretory.entry[1].Offset < diretory.entry[0].Offset);
                if (bCamfExists == false)
                {
                    // 26bit以外を使用する場合
                    int sa = (int)(diretory.entry[1].Offset - diretory.entry[0].Offset - diretory.entry[0].Length);
                    // When the two entries are not in that order, a gap of one to three bytes
                    // between the end of entry 0 and the start of entry 1 is folded into entry 0's
                    // Length, so copying entry 0 carries those bytes too. Example: entry 0 at 100
                    // with length 50 ends at 150; entry 1 at 152 gives sa = 2 and a new length of
                    // 52.
                    if ((sa > 0) && (sa < 4))
                    {
                        diretory.entry[0].Length = diretory.entry[1].Offset - diretory.entry[0].Offset;
                    }
                }

                // カラー画像エントリ
                DirectorySectionEntry colorEntry = getColorEntry(diretory);

                // 画像削除チェック
                if (colorEntry == null)
                {
                    // 画像のセクションがない場合を取得
                    // 書き込みオフセットを求める
                    uint uiFileSize = fileRead.getFileSize();

                    // ファイルバイト数-4の位置にあるオフセットに移動後該当の値を取る
                    uint offset = 0;
                    // This path is taken when getColorEntry found fewer than three image entries,
                    // so a new section is appended instead of replaced. The uint in the source's
                    // last four bytes is read as an offset. outDirectory ends every file it writes
                    // with the start offset of its directory block, so for such a file the new
                    // section begins where the old directory began, and the new directory follows
                    // it.
                    status = fileRead.readValue(uiFileSize - 4, ref offset);
                    if (status != EmReturn.OK)
                    {
                        return status;
                    }

                    // 取得したオフセットを新規のディレクトリテーブルに追加
                    DirectorySectionEntry imaEntry = new DirectorySectionEntry();
                    imaEntry.Offset = offset;
                    // 28 is only the section header size; outThumbnail_firstV4 replaces it with
                    // the full section length once the thumbnail is written.
                    imaEntry.Length = 28;
                    imaEntry.Type = "IMA2";

                    // ディレクトリテーブルの最後に追加
                    diretory.entry.Add(imaEntry);
                    // EntriesNumber is kept equal to entry.Count because outDirectory writes
                    // EntriesNumber as the count but writes one record per list element.
                    diretory.EntriesNumber++;

                    // index is the position of the entry just appended, which outThumbnail_firstV4
                    // updates.
                    int index = (int)diretory.EntriesNumber - 1;

                    // 予め処理を軽くするためにimageの長辺を取得しておく
                    int width = 1440;
                    int height = 960;
                    int maxsize = 0;
                    if (width > height)
                    {
                        maxsize = width;
                    }
                    else
                    {
                        maxsize = height;
                    }
                    int resizeWidth = 0;
                    // makeThumbnail fills resizeWidth and resizeHeight with the scaled size, and
                    // outThumbnail_firstV4 writes them into the section header.
                    int resizeHeight = 0;

                    // サムネール作成処理
                    byte[] thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, maxsize, ref resizeWidth, ref resizeHeight);

                    // ファイルコピー
                    status = this.copyHeaderBlock(fileInfo, fileRead, fileWrite, imaEntry.Offset, color);
                    // In the plain-copy path, copyHeaderBlock copies the first imaEntry.Offset
                    // bytes. That leaves the write position at exactly that offset, which is why
                    // the section written next matches the entry's unchanged Offset.
                    if (status != EmReturn.OK)
                    {
                        return status;
                    }

                    // ファイル書き込み
                    status = this.outThumbnail_firstV4(diretory, index, fileRead, fileWrite, thumbnailBuf, resizeWidth, resizeHeight, color);

                    if (status != EmReturn.OK)
                    {
                        return status;
                    }
                }
                else
                {
                    // 選択しているエントリデータのDataFormatをチェックし判断する
                    status = fileRead.seek(colorEntry.Offset + 12);
                    if (status != EmReturn.OK)
                    {
                        return status;
                    }

                    // Reads the 32-bit value at offset 12 of the third image section. In the
                    // 28-byte header layout used by outThumbnail_firstV4, that slot holds the data
                    // format after the ID, packtype and format. The branches below choose the
                    // rewrite from it: 3, then 26 with monochrome removal, then everything else.
                    int checkDataFormat = 0;
                    fileRead.readValue(ref checkDataFormat);

                    // Format 3: the header up to entry 0 and the sections before the entry
                    // copyDataBlock selects are copied. Then that entry and the two entries
                    // following it in the list are copied unchanged. No thumbnail is generated or
                    // written on this path.
                    if (checkDataFormat == 3)
                    {
                        // フルサイズの生成

                        // ヘッダーブロックコピー
                        status = this.copyHeaderBlock(fileInfo, fileRead, fileWrite, diretory.entry[0].Offset, color);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // データブロックコピー
                        int outEntryIndex = 0;
                        // outEntryIndex receives the selected entry's list index. Entries before
                        // it have already been moved to the temp file and re-pointed to their new
                        // offsets.
                        status = this.copyDataBlock(diretory, fileRead, fileWrite, color, fileInfo, ref outEntryIndex, false);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // 画像サイズから判断する
                        if (!isSectionInFile(fileRead, diretory.entry[outEntryIndex]))
                        {
                            return EmReturn.NG;
                        }
                        // The length was checked against the source file size before allocating. A
                        // damaged entry therefore yields NG instead of an oversized buffer or a
                        // read past the end.
                        byte[] bitmaDataBuf = new byte[diretory.entry[outEntryIndex].Length];
                        status = fileRead.readBytes(diretory.entry[outEntryIndex].Offset, ref bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // The write position before the bytes go out is the section's new offset
                        // in the temp file.
                        long offTmp = fileWrite.getPresentPosition();

                        status = fileWrite.writeBytes(bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // バッファーメモリ解放
                        bitmaDataBuf = null;

                        // Re-points the entry and moves to the next of the three consecutive
                        // entries. The same check, read, write and re-point sequence repeats for
                        // the following two indexes.
                        diretory.entry[outEntryIndex].Offset = (uint)offTmp;
                        outEntryIndex++;

                        // 画像サイズから判断する
                        if (!isSectionInFile(fileRead, diretory.entry[outEntryIndex]))
                        {
                            return EmReturn.NG;
                        }
                        bitmaDataBuf = new byte[diretory.entry[outEntryIndex].Length];
                        status = fileRead.readBytes(diretory.entry[outEntryIndex].Offset, ref bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        long offTmp2 = fileWrite.getPresentPosition();

                        status = fileWrite.writeBytes(bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // バッファーメモリ解放
                        bitmaDataBuf = null;

                        diretory.entry[outEntryIndex].Offset = (uint)offTmp2;
                        outEntryIndex++;

                        // 画像サイズから判断する
                        if (!isSectionInFile(fileRead, diretory.entry[outEntryIndex]))
                        {
                            return EmReturn.NG;
                        }
                        bitmaDataBuf = new byte[diretory.entry[outEntryIndex].Length];
                        status = fileRead.readBytes(diretory.entry[outEntryIndex].Offset, ref bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        long offTmp3 = fileWrite.getPresentPosition();

                        status = fileWrite.writeBytes(bitmaDataBuf);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // バッファーメモリ解放
                        bitmaDataBuf = null;

                        diretory.entry[outEntryIndex].Offset = (uint)offTmp3;
                    }
                    else if (checkDataFormat == 26 && color == EmColor.MONOCHROME)
                    {
                        // カラーサイズを生成する
                        status = this.copyHeaderBlock(fileInfo, fileRead, fileWrite, colorEntry.Offset, color);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // Format 26 with monochrome removal. Everything before the third image
                        // section was copied as the header block. A new IMA2 entry is placed at
                        // that same offset, the thumbnail is written there, and the old section's
                        // bytes are copied after it.
                        DirectorySectionEntry imaEntry = new DirectorySectionEntry();
                        imaEntry.Offset = colorEntry.Offset;
                        imaEntry.Length = 28;
                        imaEntry.Type = "IMA2";

                        // index is taken before the insert, so the new entry lands just before the
                        // current last entry, and that last entry moves to index + 1. Example:
                        // with 6 entries index is 5; after Insert and the increment there are 7
                        // entries, and the former last one is at 6.
                        int index = (int)diretory.EntriesNumber - 1;

                        // 最後のエントリーからひとつ前に挿入
                        diretory.entry.Insert(index, imaEntry);
                        diretory.EntriesNumber++;

                        // 予め処理を軽くするためにimageの長辺を取得しておく
                        int width = 1440;
                        int height = 960;
                        int maxsize = 0;
                        if (width > height)
                        {
                            maxsize = width;
                        }
                        else
                        {
                            maxsize = height;
                        }
                        int resizeWidth = 0;
                        int resizeHeight = 0;

                        // サムネール作成処理
                        byte[] thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, maxsize, ref resizeWidth, ref resizeHeight);

                        // The new section is written at the write position left by
                        // copyHeaderBlock, which in the plain-copy path equals imaEntry.Offset.
                        status = this.outThumbnail_firstV4(diretory, index, fileRead, fileWrite, thumbnailBuf, resizeWidth, resizeHeight, color);
                        if (status != EmReturn.OK)
                        {
                            // エラーなので抜ける
                            return status;
                        }

                        // copySection writes colorEntry's bytes at the current write position and
                        // reports that position in datEntry.Offset. The offset is then stored on
                        // the entry at index + 1, the one moved back by the insert.
                        DirectorySectionEntry datEntry = new DirectorySectionEntry();

                        // CAMFエントリー
                        status = this.copySection(fileRead, fileWrite, colorEntry, datEntry, false);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // 再計算したOFFSETをセットする
                        diretory.entry[index + 1].Offset = datEntry.Offset;
                    }
                    else
                    {
                        // 読み込みに関連するオフセットを探したいので、
                        // Directoryは見ないで決め打ちで取得する
                        // colorEntry:今read対象であるエントリが変更したいエントリ
                        status = fileRead.seek(colorEntry.Offset + 16);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }
                        // These reads confirm that the header fields at offsets 16 and 20 can be
                        // read and stop on failure. The thumbnail bound below uses the fixed 1440
                        // × 960 instead of their values.
                        int tgtWidth = 0;
                        status = fileRead.readValue(ref tgtWidth);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }
                        int tgtHeight = 0;
                        status = fileRead.readValue(ref tgtHeight);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }
                        // サムネイル生成処理
                        tgtWidth = 1440;
                        tgtHeight = 960;
                        //imageの長辺を取得 
                        int max = 0;
                        if (tgtWidth > tgtHeight)
                        {
                            max = tgtWidth;
                        }
                        else
                        {
                            max = tgtHeight;
                        }
                        int resU32 = 0, resU16 = 0;
                        // resU32 and resU16 receive the scaled width and height, which are passed
                        // later to outThumbnai.
                        byte[] thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, max, ref resU32, ref resU16);
                        //変更中のファイルのバージョンを判断
                        uint ver = fileInfo.FileHeader.version;
                        // The header block ends at whichever of entry 0 and entry 1 comes first in
                        // the file. With bCamfExists, entry 1 precedes entry 0.
                        if (bCamfExists == true)
                        {
                            //変更するぶんだけ新規にファイルコピー
                            status = this.copyHeaderBlock(fileInfo, fileRead, fileWrite, diretory.entry[1].Offset, color);
                        }
                        else
                        {
                            //変更するぶんだけ新規にファイルコピー
                            status = this.copyHeaderBlock(fileInfo, fileRead, fileWrite, diretory.entry[0].Offset, color);
                        }
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }
                        //ファイルバージョンの変更がなされそうな場合
                        uint newver = fileInfo.FileHeader.version;
                        DortanexPhotoProUtility.Log("version changed from:" + ver + " to:" + newver);

                        // ver holds FileHeader.version from before copyHeaderBlock, whose upgrade
                        // path raises it to 0x00030001. When that happens the new header is
                        // larger, so every directory offset is raised by 160 to point into the new
                        // layout. Code that still reads the source file subtracts 160 again when
                        // given isChgVer: tgtOffset below, copySection and outThumbnai.
                        bool isChgVer = false;
                        if ((ver < 0x00030000) && (newver == 0x00030001))
                        {
                            isChgVer = true;
                            DortanexPhotoProUtility.Log("Format changed. So shift offset 160bytes");
                            for (int i = 0; i < diretory.entry.Count; i++)
                            {
                                DortanexPhotoProUtility.Log("++++----**** before directory.entry[i].Offset:" + diretory.entry[i].Offset);
                                diretory.entry[i].Offset += 160;
                                DortanexPhotoProUtility.Log("++++----**** after directory.entry[i].Offset:" + diretory.entry[i].Offset);
                            }
                        }

                        // SENSORIDを取得
                        string sensorID = null;
                        fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref sensorID);
                        // colorEntry is one of the list's own objects, so the shift loop above
                        // already added 160 to its Offset. It is taken back off here to address
                        // the source file.
                        uint tgtOffset = colorEntry.Offset;
                        // 補正が必要な場合
                        if (isChgVer == true)
                        {
                            DortanexPhotoProUtility.Log("Format is updateed. So offset for DataFormat of fileRead - 160bytes");
                            tgtOffset -= 160;
                        }
                        // The read position is saved and restored around this peek so later
                        // sequential reads are unaffected. BitConverter turns the four bytes into
                        // an int using the machine's byte order, not fileRead.byteOrder.
                        long posTmp = fileRead.getPresentPosition();
                        fileRead.seek(tgtOffset + 12);
                        byte[] targetByteArray = new byte[4];
                        fileRead.readBytes(ref targetByteArray);
                        fileRead.seek(posTmp);
                        // boolで判定をするためにintに変化
                        int datFormat = BitConverter.ToInt32(targetByteArray, 0);

                        //ima2の最大数を取得
                        int iIMA2Count = diretory.countIma2();
                        //画像削除タイプが「モノクロF20」かつ画像セクションの数=3の場合
                        if ((color == EmColor.MONOCHROME) && (iIMA2Count == 3))
                        {
                            //entryIdxのデータフォーマットがカラーフレームもしくはCFAサイズのフレーム
                            if (datFormat == 25 || datFormat == 18)
                            {
                                // For monochrome removal with exactly three image sections whose
                                // target has format 25 or 18, a fourth image entry is appended as
                                // a placeholder. It has Length 0, the same Type, and starts where
                                // colorEntry ends. outMonoThumbnai recognizes Length 0 and writes
                                // a 28-byte header-only section for it.
                                DirectorySectionEntry imaEntry = new DirectorySectionEntry();
                                imaEntry.Offset = colorEntry.Offset + colorEntry.Length;
                                imaEntry.Length = 0;
                                imaEntry.Type = colorEntry.Type;
                                diretory.entry.Add(imaEntry);
                                diretory.EntriesNumber++;
                            }
                        }

                        int outEntryIdx = 0;
                        // isChgVer lets copySection subtract the 160-byte shift when it reads each
                        // section from the source.
                        status = this.copyDataBlock(diretory, fileRead, fileWrite, color, fileInfo, ref outEntryIdx, isChgVer);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }

                        // outThumbnai writes the new thumbnail section for the entry that
                        // copyDataBlock selected and reported in outEntryIdx.
                        status = this.outThumbnai(diretory, outEntryIdx, fileRead, fileWrite, thumbnailBuf, resU32, resU16, color, iIMA2Count, isChgVer);
                        if (status != EmReturn.OK)
                        {
                            return status;
                        }
                        //モノクロ削除の場合のデータ補正
                        if (EmColor.MONOCHROME == color)
                        {
                            // For monochrome removal, the fourth image section is written after
                            // the thumbnail, either as a header-only section or copied from the
                            // source.
                            status = this.outMonoThumbnai(diretory, fileRead, fileWrite);
                            if (status != EmReturn.OK)
                            {
                                return status;
                            }
                        }
                    }
                }

                // ここで成功一連終了なので切替
                if (status == EmReturn.OK)
                {
                    // 変更ファイルに実書き込み
                    status = this.outDirectory(diretory, fileWrite);
                    // outDirectory appends the directory block at the end of the temp file. Only
                    // after it returns OK are both files closed and the temp file moved over the
                    // original.
                    if (status == EmReturn.OK)
                    {
                        // テンポラリを閉じる
                        fileRead.close();
                        fileWrite.close();

                        DortanexPhotoProUtility.Log("after close");

                        // テンポラリファイルとの切替
                        bool bRet = DortanexPhotoProUtility.changeTempToBase(tmpFileName, fileInfo.FileName);
                        // A false result from the swap turns the whole attempt into NG, which
                        // makes writeX3fThumbnail try again.
                        if (bRet == false)
                        {
                            status = EmReturn.NG;
                            
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                status = EmReturn.NG;
            }
            finally
            {
                // Runs on every path, including early returns and caught exceptions. On the
                // success path both files were already closed, so close runs a second time here.
                // Deleting a leftover temp file means the next retry opens a fresh one for
                // writing.
                fileRead.close();
                fileWrite.close();

                if (File.Exists(tmpFileName))
                {
                    File.Delete(tmpFileName);
                }
            }

            return status;
        }

        // セクションが読込ファイルの範囲内にあるか確認
        private bool isSectionInFile(FileIOReadWrite fileRead, DirectorySectionEntry entry)
        {
            // Sums in ulong so a large Offset plus Length cannot wrap around. Example: Offset
            // 0xFFFFFFF0 with Length 0x20 gives 0x100000010, above any size a uint can report. A
            // uint sum would wrap to 0x10 and pass the check.
            ulong end = (ulong)entry.Offset + (ulong)entry.Length;
            return end <= (ulong)fileRead.getFileSize();
        }

        // カラー画像エントリ取得
        private DirectorySectionEntry getColorEntry(DirectorySection directory)
        {
            // Returns the third entry whose Type is IMA2 or IMAG, counting in list order and
            // skipping other types. With fewer than three such entries it returns null, which
            // sends the caller to the path that appends a section.
            int iIMA2Count = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if (directory.entry[i].Type == "IMA2" || directory.entry[i].Type == "IMAG")
                {
                    iIMA2Count++;

                    if (iIMA2Count == 3)
                    {
                        return directory.entry[i];
                    }
                }
            }

            // 見つからなかったので処理不可
            return null;
        }

        // サムネイル作成
        private unsafe byte[] makeThumbnail(ImageFileInfo fileInfo, System.Drawing.Image image, int imageWidth, int imageHeight, int maxSize, ref int resizeWidth, ref int resizeHeight)
        {
            // Builds the data block stored after a section's 28-byte header. The block holds the
            // main JPEG of the scaled image, a 0th IFD, space for out-of-line values, a 1th IFD
            // and a small second JPEG padded to a multiple of four. Every offset written into the
            // IFDs counts from a point eight bytes before the buffer, so buffer index = offset −
            // 8.
            DortanexPhotoProUtility.Log("base thumbnailSize with AspectRatio width:" + imageWidth.ToString() + " height:" + imageHeight.ToString());

            // サムネール作成処理（サイズをAspectRatioを見る）
            FileIOUtility.calculationThumbnailImageRatio(maxSize, imageWidth, imageHeight, ref resizeWidth, ref resizeHeight, true);

            // 0th IFD
            uint off0thIFDStart = 8;
            // Offsets are all computed before any bytes are placed. off0thJpegStart marks where
            // the 0th IFD block goes, just past the main JPEG. off0thDataEnd ends that block plus
            // its value area. off1thQuanEnd ends the 1th IFD and its value area, and off1thHuffEnd
            // ends the padded second JPEG.
            uint off0thJpegStart = 0;
            uint off0thDataEnd = 0;

            // 1th IFD
            uint off1thIFDStart = 0;
            uint off1thJpegStart = 0;
            uint off1thDataEnd = 0;
            uint off1thQuanEnd = 0;
            uint off1thHuffEnd = 0;

            Ifd ifd0th = new Ifd();
            Ifd ifd1th = new Ifd();

            // 0thIFD
            makeIfd0th(fileInfo, ifd0th, (UInt16)resizeWidth, (UInt16)resizeHeight);

            // 1thIFD
            UInt16 thumb1thW = 160;
            UInt16 thumb1thH = 120;
            // The second image is 160 on its long side and keeps the aspect ratio with truncation.
            // Example: 1440 × 960 gives 160 × 106 (160 × 960 / 1440 = 106.67), and 960 × 1440
            // gives 106 × 160. A square image takes the else branch and becomes 160 × 160, so the
            // initial 120 is always replaced.
            if (resizeWidth < resizeHeight)
            {
                thumb1thH = thumb1thW;
                thumb1thW = (UInt16)((float)thumb1thH * (float)resizeWidth / (float)resizeHeight);
            }
            else
            {
                thumb1thH = (UInt16)((float)thumb1thW * (float)resizeHeight / (float)resizeWidth);
            }

            // 1thIFD設定
            makeIfd1th(fileInfo, ifd1th, thumb1thW, thumb1thH);

            // サムネール作成
            Image thumbnail = image.GetThumbnailImage(resizeWidth, resizeHeight, new Image.GetThumbnailImageAbort(this.thumbnailCallback), IntPtr.Zero);

            // 0thサムネールオフセット
            if (fileInfo.SaveJpgTiff == true)
            {
                // BGR → RGBに変換
                System.Drawing.Imaging.BitmapData bitmapData = null;
                // The first and third bytes of every pixel are swapped, and only when SaveJpgTiff
                // is set. Locking as Format24bppRgb makes each pixel exactly three bytes, which
                // the inner loop steps through.
                bitmapData = ((System.Drawing.Bitmap)thumbnail).LockBits(new System.Drawing.Rectangle(0, 0, thumbnail.Width, thumbnail.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                int ly = 0;
                int offset = 0;
                byte ctemp = 0;
                for (int h = 0; h < bitmapData.Height; h++)
                {
                    // Each row starts at h × Stride rather than h × Width × 3 because Stride can
                    // include padding at the end of a row.
                    offset = h * bitmapData.Stride;

                    for (int w = 0; w < (bitmapData.Width * 3) ; w = w + 3)
                    {
                        ly = offset + w;

                        ctemp = ((byte*)bitmapData.Scan0)[ly];

                        ((byte*)bitmapData.Scan0)[ly] = ((byte*)bitmapData.Scan0)[ly + 2];

                        ((byte*)bitmapData.Scan0)[ly + 2] = ctemp;
                    }

                }

                ((System.Drawing.Bitmap)thumbnail).UnlockBits(bitmapData);
                bitmapData = null;
            }

            // JPEG化
            MemoryStream memoryStream = new MemoryStream();
            // The scaled image is encoded to JPEG in memory. Its byte length drives every offset
            // computed below.
            thumbnail.Save(memoryStream, ImageFormat.Jpeg);
            byte[] jpegThumbnail = memoryStream.ToArray();
            memoryStream.Dispose();
            memoryStream.Close();
            memoryStream = null;

            // サムネールサイズ算出
            off0thJpegStart = off0thIFDStart + (uint)(jpegThumbnail.Length);

            // An IFD block takes 2 bytes for the entry count, 12 per entry and 4 for the link to
            // the next IFD. Example: a 20000-byte JPEG and 12 entries put the 0th IFD at 20008 and
            // end it at 20008 + 150 = 20158, before chgValueOffset adds the value area.
            off0thDataEnd = (uint)((uint)(off0thJpegStart) + ifd0th.Count * 12 + 2 + 4);
            // データオフセットの更新を実施し、更新後の値
            this.chgValueOffset(ifd0th, ref off0thDataEnd);

            DortanexPhotoProUtility.Log("chgValueOffset complete off0thDataEnd:" + off0thDataEnd);

            // 1thIFD
            off1thIFDStart = off0thDataEnd;
            // The 1th IFD starts right after the 0th IFD's value area, and the second JPEG starts
            // after the 1th IFD block and its own value area.
            off1thQuanEnd = (uint)(off1thIFDStart + (uint)(ifd1th.Count * 12 + 2 + 4));

            DortanexPhotoProUtility.Log("*** Save JPEG **** before chgValueOffset off1thtDataEnd:" + off1thQuanEnd);

            // データオフセットの更新を実施し、更新後の値
            this.chgValueOffset(ifd1th, ref off1thQuanEnd);

           
            DortanexPhotoProUtility.Log("*** Save JPEG **** after chgValueOffset off1thtDataEnd:" + off1thQuanEnd);

            // JPEGデータのサイズ取得
            MemoryStream memoryStreamJpegData = new MemoryStream();
            // The 1th JPEG data is the thumb1thW x thumb1thH image that the 1th IFD declares.
            Image thumbnail1th = thumbnail.GetThumbnailImage(thumb1thW, thumb1thH, new Image.GetThumbnailImageAbort(this.thumbnailCallback), IntPtr.Zero);
            thumbnail1th.Save(memoryStreamJpegData, ImageFormat.Jpeg);
            thumbnail1th.Dispose();
            byte[] bJpegData = memoryStreamJpegData.ToArray();
            memoryStreamJpegData.Close();
            memoryStreamJpegData.Dispose();
            memoryStreamJpegData = null;
            off1thJpegStart = off1thQuanEnd;

            // サイズの補正
            uint adj1thJpegSize = 0;
            // 四バイト境界になっていない場合の補正
            if (bJpegData.Length % 4 > 0)
            {
                // The second JPEG is padded to a multiple of four, and the padded size is what the
                // 0th IFD records as its length. Example: 5003 bytes becomes 5004, while 5000
                // stays 5000.
                adj1thJpegSize = (UInt32)((bJpegData.Length / 4) * 4 + 4);
            }
            else
            {
                adj1thJpegSize = (UInt32)bJpegData.Length;
            }
            off1thHuffEnd = (uint)(off1thJpegStart + adj1thJpegSize);

            byte[] tmpByte = new byte[(uint)((uint)(adj1thJpegSize) - (uint)(bJpegData.Length))];

            // 1th　JpegIntercnageFormat
            ifd0th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, off1thJpegStart);
            DortanexPhotoProUtility.Log("*** Save JPEG *** offThumbnailwStart:" + off1thJpegStart);

            // 1th　JpegInterchangeFormatLength
            ifd0th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, adj1thJpegSize);
            DortanexPhotoProUtility.Log("*** Save JPEG *** thumbnailLen:" + adj1thJpegSize); 

            // off0thDataStart
            ifd0th.setTagValue(EmTagID.TAG_STRIPOFFSETS, off0thIFDStart);

            // off0thDataByte
            ifd0th.setTagValue(EmTagID.TAG_STRIPBYTECOUNTS, (UInt32)jpegThumbnail.Length);

            // 配列作成
            byte[] byteArray = new byte[(uint)((uint)(off0thIFDStart + jpegThumbnail.Length)
                                                + off1thHuffEnd - off1thIFDStart
                                                + off0thDataEnd - off0thJpegStart)];

            // Offsets count from 8 bytes before the buffer: the thumbnail JPEG starts the section
            // data, where the readers decode it, at strip offset off0thIFDStart.
            int byteArrayIdx = 0;

            // サムネールデータ書き込み
            jpegThumbnail.CopyTo(byteArray, byteArrayIdx);
            // After the main JPEG, the index equals off0thJpegStart − 8, the buffer position of
            // the 0th IFD block.
            byteArrayIdx += jpegThumbnail.Length;
            // 書き込み後開放
            jpegThumbnail = null;

            // 0thIFD書き込み
            byte[] tmpByteArray = new byte[ifd0th.Count * 12 + 2 + 4];

            // chgIFDtoArray fills in the count and the 12-byte entry records. The value area
            // counted by chgValueOffset stays as zeros in the buffer.
            this.chgIFDtoArray(ifd0th, ref tmpByteArray);

            byte[] tmpByte0 = BitConverter.GetBytes(off1thIFDStart);
            // The last 4 bytes of each IFD block hold its link pointer, overwriting whatever
            // chgIFDtoArray left there: the 0th IFD points at the 1th, and the 1th ends with 0.
            tmpByte0.CopyTo(tmpByteArray, tmpByteArray.Length - 4);
            tmpByteArray.CopyTo(byteArray, byteArrayIdx);
            // Jumps to the 1th IFD by converting its offset to a buffer index (offset − 8). This
            // skips the reserved value area instead of continuing from the end of the 0th block.
            byteArrayIdx = (int)(off1thIFDStart - off0thIFDStart);
            // 書き込み後開放
            tmpByteArray = null;

            // 1thIFD書き込み
            byte[] tmpByteArray2 = new byte[ifd1th.Count * 12 + 2 + 4];

            this.chgIFDtoArray(ifd1th, ref tmpByteArray2);

            byte[] tmpByte1 = BitConverter.GetBytes((UInt32)0);
            tmpByte1.CopyTo(tmpByteArray2, tmpByteArray2.Length - 4);

            tmpByteArray2.CopyTo(byteArray, byteArrayIdx);
            // The same conversion places the second JPEG, and the padding bytes after it stay
            // zero. The buffer length works out to off1thHuffEnd, because the three summed parts
            // cover 8 + the JPEG length, the 1th region and the 0th IFD region.
            byteArrayIdx = (int)(off1thJpegStart - off0thIFDStart);
            // 書き込み後開放
            tmpByteArray2 = null;

            // 1thJpegデータ書き込み
            bJpegData.CopyTo(byteArray, byteArrayIdx);
            byteArrayIdx += bJpegData.Length;

            // サムネール開放
            thumbnail.Dispose();
            thumbnail = null;

            // The caller writes this buffer as the section's data, and its length becomes the
            // data-length field of the section header.
            return byteArray;
        }

        // サムネールコールバック(内部で定義しているので何もしない)
        public bool thumbnailCallback()
        {
            // Passed to both GetThumbnailImage calls as the required abort delegate; it always
            // returns false.
            return false;
        }

        /// <summary>
        /// Writes the start of the new file. When fileInfo.version is at most 0x00030000, the
        /// sensor ID is "F20" and the colour is monochrome, upHeader and upExtendedHeader rebuild
        /// the header in a larger layout, and offsetIMA2 is not used. Otherwise the first
        /// offsetIMA2 bytes are copied unchanged, leaving the write position at offsetIMA2. Only
        /// the status of the last step is returned.
        /// </summary>
        private EmReturn copyHeaderBlock(ImageFileInfo fileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite,
                                         uint offsetIMA2, EmColor color)
        {
            EmReturn status = EmReturn.OK;

            // SENSORIDを取得
            string sensorID = null;
            fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref sensorID);

            //まずx3fファイルの読み出し時のバージョンを確認 Verが256以下 モノクロ削除する場合はヘッダーを先に更新する
            if ((fileInfo.version <= 0x00030000) && (sensorID == "F20") && (color == EmColor.MONOCHROME))
            {
                //先にヘッダー情報を取得し28bit以前の情報を更新
                status = this.upHeader(fileRead, fileWrite);
                //Versionを 0x00030000以降に修正したヘッダーをファイルに書き込む
                status = this.upExtendedHeader(fileRead, fileWrite, fileInfo);
            }
            else
            {
                // 読込位置をSEEK
                status = fileRead.seek(0);

                // ヘッダーブロックをリードしてライトする
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)offsetIMA2);
            }

            return status;
        }

        /// <summary>
        /// Copies the first 40 bytes of the source with bytes 4 to 7 replaced by 01 00 03 00. Read
        /// little-endian, these form 0x00030001, the value upExtendedHeader stores in
        /// FileHeader.version. fileRead is left at byte 40, where upExtendedHeader continues
        /// reading.
        /// </summary>
        private EmReturn upHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
        {
            //戻り値初期化
            EmReturn status = EmReturn.OK;
            //ヘッダー情報
            byte[] headerBuff = new byte[40];
            //readポインターを先頭へ
            status = fileRead.seek(0);
            //ヘッダー情報の取得
            status = fileRead.readBytes(ref headerBuff);
            //バイナリを変更
            headerBuff[4] = 0x01;
            headerBuff[5] = 0x00;
            headerBuff[6] = 0x03;
            headerBuff[7] = 0x00;
            //ヘッダーを書き込む
            status = fileWrite.writeBytes(headerBuff);

            return status ;
        }


        /// <summary>
        /// Versionを 0x00030000以降に修正したヘッダーをファイルに書き込む
        /// </summary>
        private EmReturn upExtendedHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo fileInfo)
        {
            //戻り値
            EmReturn status = EmReturn.OK;
            //最初の32BYTE
            byte[] initialBuffer = new byte[32];
            byte[] initialErrBuf = new byte[32];
            for (int i = 0; i < 32; i++)
            {
                initialBuffer[i] = 0;
                initialErrBuf[i] = 0;
            }
            //追加される32byte
            byte[] tmp32Buffer = new byte[32];
            //追加される128byte
            byte[] tmp128Buffer = new byte[128];
            //追加される64byte
            byte[] tmp64Buffer = new byte[64];
            //追加される256byte
            byte[] tmp256Buffer = new byte[256];

            //カラー
            switch (fileInfo.FileHeader.version)
            {
                // Versions 0x00020001 and 0x00020002 copy 32 bytes, insert 32 zeros, copy 32 more,
                // insert 32 zeros, copy 128 and insert 128 zeros. That reads 192 bytes and writes
                // 384.
                case 0x00020001:
                case 0x00020002:
                    //READ
                    fileRead.readBytes(ref initialBuffer);
                    //残りのHeaderに30bite追加
                    fileWrite.writeBytes(initialBuffer);
                    //ERR:ROW COL ROOT
                    fileWrite.writeBytes(initialErrBuf);
                    //READ:キャッシュ領域
                    fileRead.readBytes(ref tmp32Buffer);
                    fileWrite.writeBytes(tmp32Buffer);
                    //キャッシュ部分を０クリア
                    for (int i = 0; i < 32; i++)
                    {
                        tmp32Buffer[i] = 0;
                    }
                    //Save32byteを書き込む
                    fileWrite.writeBytes(tmp32Buffer);
                    //READ:Thonemale 128byte
                    fileRead.readBytes(ref tmp128Buffer);
                    //その他の領域はそのまま書き込む
                    fileWrite.writeBytes(tmp128Buffer);
                    //128Bytes分をpending領域としてコピー
                    for (int i = 0; i < 128; i++)
                    {
                        tmp128Buffer[i] = 0;
                    }
                    //128Bytes分のpending領域書き込み
                    fileWrite.writeBytes(tmp128Buffer);
                    break;
                // Version 0x00020003 copies its second 32 bytes instead of zero-filling them, so
                // it reads 224 bytes and writes 384. The inserted zeros total 32 + 128 = 160,
                // equal to the amount added to directory offsets when the version changes.
                case 0x00020003:
                    //READ
                    fileRead.readBytes(ref initialBuffer);
                    //残りのHeaderに30bite追加
                    fileWrite.writeBytes(initialBuffer);
                    //ERR:ROW COL ROOT32
                    //READ32
                    fileRead.readBytes(ref initialErrBuf);
                    fileWrite.writeBytes(initialErrBuf);
                    //READ:キャッシュ領域
                    fileRead.readBytes(ref tmp32Buffer);
                    fileWrite.writeBytes(tmp32Buffer);
                    //キャッシュ部分を０クリア
                    for (int i = 0; i < 32; i++)
                    {
                        tmp32Buffer[i] = 0;
                    }
                    //Save32byteを書き込む
                    fileWrite.writeBytes(tmp32Buffer);
                    //READ:Thonemale 128byte
                    fileRead.readBytes(ref tmp128Buffer);
                    //その他の領域はそのまま書き込む
                    fileWrite.writeBytes(tmp128Buffer);
                    //128Bytes分をpending領域としてコピー
                    for (int i = 0; i < 128; i++)
                    {
                        tmp128Buffer[i] = 0;
                    }
                    //128Bytes分のpending領域書き込み
                    fileWrite.writeBytes(tmp128Buffer);
                    break;
                // Version 0x00030000 keeps its layout, copying 32 + 32 + 64 + 256 = 384 bytes one
                // for one. Any other version copies nothing beyond the first 40 bytes.
                case 0x00030000:
                    //READ
                    fileRead.readBytes(ref initialBuffer);
                    //残りのHeaderに30bite追加
                    fileWrite.writeBytes(initialBuffer);
                    //不明な値32byte
                    fileRead.readBytes(ref initialErrBuf);
                    fileWrite.writeBytes(initialErrBuf);
                    //不明な値64byte
                    fileRead.readBytes(ref tmp64Buffer);
                    fileWrite.writeBytes(tmp64Buffer);
                    fileRead.readBytes(ref tmp256Buffer);
                    fileWrite.writeBytes(tmp256Buffer);
                    break;
                default:
                    // どちらにも当てはまらない場合何もしない
                    break;
            }
            //Firmを違うものに変えたところでバージョンを上げる

            if (fileInfo.FileHeader.version < 0x00030001)
            {
                // The version is raised only when it is below 0x00030001. writeX3fThumbnailMain
                // compares FileHeader.version before and after the header copy to decide on the
                // 160-byte shift.
                DortanexPhotoProUtility.Log("-*/*-*/*- convert from:" + fileInfo.FileHeader.version + " to:0x00030000");
                fileInfo.FileHeader.version = 0x00030001;
            }

            return status;

        }
        /// <summary>
        /// Chooses the image entry that will receive the new thumbnail and reports its list index
        /// through entryIdx. Every entry before it is copied, in list order, to the write position,
        /// and each copied entry's Offset is re-pointed. If nothing matches, idx stays 0, nothing
        /// is copied and entryIdx keeps its incoming value.
        /// </summary>
        private EmReturn copyDataBlock(DirectorySection directory, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, EmColor color, ImageFileInfo fileInfo, ref int entryIdx,bool isUpdated)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            int idx = 0;
            int iIMA2Count = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if ((directory.entry[i].Type == "IMA2") || (directory.entry[i].Type == "IMAG")) 
                {

                    iIMA2Count++;
                    
                        // Monochrome removal always targets the third image entry.
                        if (color == EmColor.MONOCHROME)
                        {
                            if (iIMA2Count == 3)
                            {
                                idx = i;
                                entryIdx = i;
                                break;
                            }
                        }
                        else // Color
                        {
                            // From version 0x00040000 on, or for FOVi files, the third image
                            // entry's data format decides the target. 26 targets that entry, 25
                            // targets the entry right after it in the list, and any other value
                            // keeps scanning so the fourth image entry is used. Older versions
                            // always target the fourth image entry.
                            if (fileInfo.version >= 0x00040000 || fileInfo.FileType == EmFileType.FOVi)
                            {
                                // Ver.4.x
                                if (iIMA2Count == 3)
                                {
                                    // The read position is saved and restored around the peek at
                                    // the data-format field, offset 12.
                                    long offSave = fileRead.getPresentPosition();

                                    fileRead.seek((uint)(directory.entry[i].Offset + 12));
                                    byte[] DataFormatByteArray = new byte[4];
                                    fileRead.readBytes(ref DataFormatByteArray);

                                    fileRead.seek(offSave);

                                    int nDataFormat = BitConverter.ToInt32(DataFormatByteArray, 0);
                                    if (nDataFormat == 26)
                                    {
                                        idx = i;
                                    }
                                    else if (nDataFormat == 25)
                                    {
                                        idx = i + 1;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    entryIdx = idx;
                                    break;
                                }
                                else if (iIMA2Count == 4)
                                {
                                    idx = i;
                                    entryIdx = idx;
                                    break;
                                }
                            }
                            else
                            {
                                // Ver.4.0未満
                                if (iIMA2Count == 4)
                                {
                                    idx = i;
                                    entryIdx = idx;
                                    break;
                                }
                            }
                        }
                    
                }
            }

            // Ver.4.2対応
            if (fileInfo.version == 0x00040002)
            {
                // Version 0x00040002 uses its own copy order. When entry 0 is CAMF and entry 1
                // lies before it, the first three copies take entries 1, 2 and 0 in that order;
                // later entries go by index.
                bool bCamfExists = (directory.entry[0].Type == "CAMF");
                bCamfExists &= (directory.entry[1].Offset < directory.entry[0].Offset);
                
                for (int i = 0; i < idx; i++)
                {
                    int sa = 0;
                    DirectorySectionEntry entryRead = null;
                    if (bCamfExists == true)
                    {
                        if (i == 0)
                        {
                            entryRead = directory.entry[1];
                            // sa is the gap between the end of entry 1 and the start of entry 2.
                            // copySectionV42 copies those bytes together with entry 1, so the next
                            // section keeps the same spacing behind it. Example: entry 1 at 200
                            // with length 96 and entry 2 at 300 give sa = 4 and 100 bytes copied.
                            sa = (int)(directory.entry[2].Offset - directory.entry[1].Offset - directory.entry[1].Length);
                        }
                        else if (i == 1)
                        {
                            entryRead = directory.entry[2];
                        }
                        else if (i == 2)
                        {
                            entryRead = directory.entry[0];
                        }
                        else
                        {
                            entryRead = directory.entry[i];
                        }
                    }
                    else
                    {
                        // 26以外を使用する場合
                        entryRead = directory.entry[i];
                        if (i == 1)
                        {
                            sa = (int)(directory.entry[2].Offset - directory.entry[1].Offset - directory.entry[1].Length);
                        }
                    }

                    DirectorySectionEntry entryWrite = new DirectorySectionEntry();

                    status = this.copySectionV42(fileRead, fileWrite, entryRead, entryWrite, sa);
                    // The entry's Offset now refers to the temp file. Its Length is unchanged and
                    // does not include sa.
                    entryRead.Offset = entryWrite.Offset;
                }
            }
            else
            {
                for (int i = 0; i < idx; i++)
                {
                    DirectorySectionEntry entryRead = directory.entry[i];
                    DirectorySectionEntry entryWrite = new DirectorySectionEntry();
                    status = this.copySection(fileRead, fileWrite, entryRead, entryWrite, isUpdated);
                    entryRead.Offset = entryWrite.Offset;
                }
            }

            return status;
        }

        /// <summary>
        /// Copies one section's Length bytes from the source to the current write position, and
        /// records that position, Length and Type in entryNew. When isUpdated is true, the entry's
        /// offsets were raised by 160 for the new header layout, so 160 is subtracted to locate the
        /// bytes in the source.
        /// </summary>
        private EmReturn copySection(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, DirectorySectionEntry entryOld, DirectorySectionEntry entryNew, bool isUpdated)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // 書き込みオフセットを記憶しておく
            entryNew.Offset = (uint)fileWrite.getPresentPosition();
            
            // 書き込みオフセットをセットする
            entryNew.Length = entryOld.Length;
            entryNew.Type = entryOld.Type;

            // バージョン更新でオフセットが160byteずれている場合は補正して読み込む
            if (isUpdated == true)
            {
                // read
                fileRead.seek(entryOld.Offset - 160);
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }
            else
            {
                // read
                fileRead.seek(entryOld.Offset);
                // write
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }

            return status;
        }

        /// <summary>
        /// Works like copySection without the 160 correction, but copies len extra bytes after the
        /// section so a following gap is carried along. entryNew.Length still receives only the
        /// section's own length.
        /// </summary>
        private EmReturn copySectionV42(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, DirectorySectionEntry entryOld, DirectorySectionEntry entryNew, int len)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // 書き込みオフセットを記憶しておく
            entryNew.Offset = (uint)fileWrite.getPresentPosition();

            // 書き込みオフセットをセットする
            entryNew.Length = entryOld.Length;
            entryNew.Type = entryOld.Type;

            // read
            fileRead.seek(entryOld.Offset);
            FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length + len);

            return status;
        }

        /// <summary>
        /// Writes the 28-byte section header and the thumbnail for directory.entry[entryIdx]. The
        /// first 16 header bytes (ID, packtype, format and data format) are taken from an existing
        /// section. The entry's Length is then set to data + padding + 28.
        /// </summary>
        private EmReturn outThumbnai(DirectorySection directory, int entryIdx, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height, EmColor color, int iIMA2Count, bool isUpdated)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            if (color == EmColor.MONOCHROME)
            {
                // モノクロ削除
                uint offMono = directory.entry[entryIdx].Offset;
                // Monochrome: the 16 header bytes are read from the selected section in the
                // source, at its offset minus 160 when the directory was shifted, and written at
                // the current write position.
                if (isUpdated == true)
                {
                    offMono -= 160;
                }
                fileRead.seek(offMono);
                byte[] baseData = new byte[16];
                fileRead.readBytes(ref baseData);

                fileWrite.writeBytes(baseData);

                // DataFormatの値を変更
                byte[] byteArrayDF = new byte[4];

                // 現在のOFFSETがデータフォーマットの次なので
                long off = fileWrite.getPresentPosition();
                // The data format just written is read back from the temp file; 18 is changed to
                // 25 and other values stay. The position is restored to just after that field, so
                // width, height and length follow it directly.
                fileWrite.seek(off - 4);
                fileWrite.readBytes(ref byteArrayDF);
                fileWrite.seek(off);

                int nIdx = BitConverter.ToInt32(byteArrayDF, 0);
                if (nIdx == 18)
                {
                    fileWrite.seek(off - 4);
                    nIdx = 25;
                    byteArrayDF = BitConverter.GetBytes(nIdx);
                    fileWrite.writeBytes(byteArrayDF);
                }

                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);

                fileWrite.writeBytes(thumbnailBuf);

                int alignment = (int)fileWrite.getPresentPosition();
                // Pads with zero bytes to the next multiple of four. Example: position 10003 gives
                // 4 − 3 = 1 byte, while position 10004 gives 4, which is turned into 0.
                int alignPos = 4 - (alignment % 4);

                if (alignPos == 4)
                {
                    alignPos = 0;
                }

                byte[] v0 = new byte[] { 0x00 };

                for (int i = 0; i < alignPos; i++)
                {
                    fileWrite.writeBytes(v0);
                }

                // Length covers the 28-byte header, the thumbnail data and the padding.
                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + alignPos + 28); // header
            }
            else // COLOR
            {
                // buf stays all zeros if none of the checks below finds a header to reuse.
                byte[] buf = new byte[16];
                if (iIMA2Count == 3)
                {
                    
                    // Colour with three image sections: the header comes from the entry before the
                    // target when its format is 25 or 18, with the format changed to 26. It comes
                    // from the target when the previous entry is 26. Otherwise it comes from the
                    // target only if its own format is 25, 26 or 18.
                    uint off18c = directory.entry[entryIdx - 1].Offset;
                    uint off26c = directory.entry[entryIdx].Offset;

                    //最後からひとつ手前からデータフォーマット26のブロック
                    if (isUpdated == true)
                    {
                        off18c -= 160;
                        off26c -= 160;
                    }

                    fileRead.seek(off18c + 12);
                    byte[] targetByteArray = new byte[4];
                    fileRead.readBytes(ref targetByteArray);
                    int tegetByte = BitConverter.ToInt32(targetByteArray, 0);
                    //ローの部分は18もしくは25
                    if ((tegetByte == 0x00000019 || tegetByte == 0x00000012))
                    {
                        fileRead.seek(off18c);
                        fileRead.readBytes(ref buf);
                        //ローの部分を26に変更
                        int a = 26;
                        byte[] af = BitConverter.GetBytes(a);
                        af.CopyTo(buf, 12);
                    }
                    else if (tegetByte == 0x0000001A)
                    {
                        //最後からひとつ前のブロックがデータフォーマット26のブロック
                        fileRead.seek(off26c);
                        fileRead.readBytes(ref buf);
                    }
                    else
                    {
                        //念のためにDataFormat26のブロックを探して取得
                        fileRead.seek(off26c + 12);
                        fileRead.readBytes(ref targetByteArray);
                        tegetByte = BitConverter.ToInt32(targetByteArray, 0);
                        if (tegetByte == 0x00000019 || tegetByte == 0x0000001A || tegetByte == 0x00000012)
                        {

                            fileRead.seek(off26c);
                            fileRead.readBytes(ref buf);
                        }
                    }

                }
                else
                {
                    // With other image counts, the previous entry has already been copied to the
                    // temp file. Its header is therefore read back from there at its new Offset,
                    // and 18 is changed to 26.
                    fileWrite.seek(directory.entry[entryIdx - 1].Offset);
                    fileWrite.readBytes(ref buf);
                    //ローの部分は18もしくは25
                    int tegetByte = BitConverter.ToInt32(buf, 12);
                    if (tegetByte == 0x00000012)
                    {
                        //ローの部分を26に変更
                        int a = 26;
                        byte[] af = BitConverter.GetBytes(a);
                        af.CopyTo(buf, 12);
                    }
                }
                //新規書き込みシーク
                fileWrite.seek(directory.entry[entryIdx].Offset);
                //新規書き込み
                fileWrite.writeBytes(buf);
                // Width, height and data length complete the 28-byte header after the 16 reused
                // bytes.
                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);

                fileWrite.writeBytes(thumbnailBuf);

                int alignment = (int)fileWrite.getPresentPosition();
                int alignPos = 4 - (alignment % 4);

                if (alignPos == 4)
                {
                    alignPos = 0;
                }

                byte[] v0 = new byte[] { 0x00 };

                for (int i = 0; i < alignPos; i++)
                {
                    fileWrite.writeBytes(v0);
                }

                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + alignPos + 28); // header
            }
            return status;
        }

        /// <summary>
        /// Writes a new section at the current write position. The header holds the ASCII ID
        /// "SECi", then packtype, format and data format (25, or 26 for monochrome) as 4-byte
        /// values, then width, height and data length: 28 bytes in all. The thumbnail and zero
        /// padding follow. The entry's Offset is not changed, so the caller must leave the write
        /// position equal to it.
        /// </summary>
        private EmReturn outThumbnail_firstV4(DirectorySection directory, int entryIdx, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height, EmColor color)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // 書込みオフセットをセットする
            fileRead.seek(directory.entry[entryIdx].Offset);

            // セクションID固定でセットできるものは固定で設定する
            byte[] strAry = new byte[4];
            string strID = "SECi";
            strAry = Encoding.ASCII.GetBytes(strID);
            fileWrite.writeBytes(strAry);

            UInt32 packtype = 0x00200000;
            fileWrite.writeValue(packtype);

            UInt32 format = 0x00000002;
            fileWrite.writeValue(format);

            UInt32 dataformat = 0x00000019; // 25
            if (color == EmColor.MONOCHROME)
            {
                dataformat = 0x0000001a;
            }

            fileWrite.writeValue(dataformat);
            fileWrite.writeValue(width);
            fileWrite.writeValue(height);
            fileWrite.writeValue(thumbnailBuf.Length);

            fileWrite.writeBytes(thumbnailBuf);

            int alignment = (int)fileWrite.getPresentPosition();
            int alignPos = 4 - (alignment % 4);

            if (alignPos == 4)
            {
                alignPos = 0;
            }

            byte[] v0 = new byte[] { 0x00 };

            for (int i = 0; i < alignPos; i++)
            {
                fileWrite.writeBytes(v0);
            }

            directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + alignPos + 28); // header

            return status;
        }


        /// <summary>
        /// Writes the fourth image entry's section after the thumbnail section. idx 0 means no
        /// fourth image entry exists, because a fourth match can never sit at index 0, and nothing
        /// is written.
        /// </summary>
        private EmReturn outMonoThumbnai(DirectorySection directory, FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
        {
            EmReturn status = EmReturn.OK;

            int idx = 0;
            int iIMA2Count = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if ((directory.entry[i].Type == "IMA2") || (directory.entry[i].Type == "IMAG"))
                {
                    iIMA2Count++;

                    if (iIMA2Count == 4)
                    {
                        idx = i;
                        break;
                    }
                }
            }

            // 4番目の画像セクションが見つからない場合
            if (idx == 0)
            {
                return status;
            }

            // A Length of 0 marks the placeholder appended in writeX3fThumbnailMain. A header-only
            // section is built at the write position from the 16 bytes read from the temp file at
            // the previous image entry's Offset, then three zero values. That makes 28 bytes,
            // matching Length 28.
            if (directory.entry[idx].Length == 0)
            {
                // 書込みオフセットをセットする
                directory.entry[idx].Offset = (uint)fileWrite.getPresentPosition();
                directory.entry[idx].Length = 28;
                directory.entry[idx].Type = directory.entry[idx - 1].Type;

                // エントリヘッダーだけ作る
                long posTmp = fileWrite.getPresentPosition();
                fileWrite.seek(directory.entry[idx - 1].Offset);
                byte[] v16 = new byte[16];
                fileWrite.readBytes(ref v16);

                UInt32 N32 = 0;
                // writeポインターを戻す
                fileWrite.seek(posTmp);
                fileWrite.writeBytes(v16);

                //width 
                fileWrite.writeValue(N32);
                //height 
                fileWrite.writeValue(N32);
                //thumbnailBufSize 
                fileWrite.writeValue(N32);
            }
            else
            {
                // 既存のセクションをそのまま書込み位置へコピーする
                if (!isSectionInFile(fileRead, directory.entry[idx]))
                {
                    return EmReturn.NG;
                }
                // Otherwise the existing section is copied byte for byte, after the bounds check,
                // and its Offset is re-pointed to where it now sits.
                fileRead.seek(directory.entry[idx].Offset);
                byte[] sectionData = new byte[directory.entry[idx].Length];
                fileRead.readBytes(ref sectionData);

                directory.entry[idx].Offset = (uint)fileWrite.getPresentPosition();
                fileWrite.writeBytes(sectionData);
            }

            return status;
        }

        /// <summary>
        /// Appends the directory block at the current write position: the ASCII SectionId,
        /// SectionVersion and EntriesNumber, then each entry's Offset, Length and ASCII Type. The
        /// final 4-byte value is this block's start offset, the value the append path of
        /// writeX3fThumbnailMain reads from a file's last four bytes.
        /// </summary>
        private EmReturn outDirectory(DirectorySection directory, FileIOReadWrite fileWrite)
        {
            // リターンコード
            EmReturn status = EmReturn.OK;

            // SectionID データ書込み
            byte[] strAry = Encoding.ASCII.GetBytes(directory.SectionId);
            status = fileWrite.writeBytes(strAry);

            // SectionVersion データ書込み
            UInt32 version = directory.SectionVersion;
            status = fileWrite.writeValue(version);
            // EntriesNumber データ書込み
            UInt32 entryNum = directory.EntriesNumber;
            status = fileWrite.writeValue(entryNum);

            foreach (DirectorySectionEntry entry in directory.entry)
            {
                UInt32 entryOffset = entry.Offset;
                status = fileWrite.writeValue(entryOffset);

                UInt32 entryLen = entry.Length;
                status = fileWrite.writeValue(entryLen);

                byte[] entryTypeAry = Encoding.ASCII.GetBytes(entry.Type);
                status = fileWrite.writeBytes(entryTypeAry);
            }

            // closeOff steps back (Count + 1) × 12 bytes, which is the block size when SectionId
            // and every Type are four ASCII characters. Example: five entries written from
            // position 10000 end at 10072, and 10072 − 72 = 10000.
            UInt32 off = (uint)fileWrite.getPresentPosition();
            // Closeif(リストデータの最後）の指す位置に書込みが完了した箇所の先頭に移す。
            UInt32 closeOff = (UInt32)(off - ((directory.entry.Count + 1) * 4 * 3));

            status = fileWrite.writeValue(closeOff);
            return status;
        }

        // サムネイル作成方法
        private void makeIfd0th(ImageFileInfo fileInfo, Ifd ifd, UInt16 usImageWidth, UInt16 usImageHeight)
        {
            // Adds the 0th IFD entries as standard TIFF tags: width, length, orientation 1, X and
            // Y resolution as 180/1, resolution unit, strip offset, rows per strip, strip byte
            // count and compression 6. Two further tags with value 0 follow. The strip offset 8
            // and byte count 0 are replaced by makeThumbnail after encoding.
            IfdEntry ifdEntry = null;
            UInt16 u16Value = 0;
            UInt32 u32Value = 0;

            // サムネイルイメージ幅
            ifdEntry = new IfdEntry();
            u16Value = usImageWidth;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 256;
            ifd.addEntry(ifdEntry);

            // サムネイルイメージ高さ
            ifdEntry = new IfdEntry();
            u16Value = usImageHeight;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 257;
            ifd.addEntry(ifdEntry);

            // 方位
            ifdEntry = new IfdEntry();
            u16Value = 1;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 274;
            ifd.addEntry(ifdEntry);

            DortanexPhotoProUtility.Log("TAG_ORIENTATION complete");

            // 横方向解像度
            ifdEntry = new IfdEntry();
            // A RATIONAL holds two UInt32 values, numerator then denominator. valueSize 8 makes
            // chgValueOffset reserve 8 bytes for it after the IFD block.
            u32Value = 180;
            ifdEntry.Value.Add(u32Value);
            u32Value = 1;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = EmFieldType.RATIONAL;
            ifdEntry.tagId = 282;
            ifd.addEntry(ifdEntry);

            DortanexPhotoProUtility.Log("TAG_XRESOLUTION complete");

            // 縦方向解像度
            ifdEntry = new IfdEntry();
            u32Value = 180;
            ifdEntry.Value.Add(u32Value);
            u32Value = 1;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = EmFieldType.RATIONAL;
            ifdEntry.tagId = 283;
            ifd.addEntry(ifdEntry);

            DortanexPhotoProUtility.Log("TAG_YRESOLUTION complete");

            // 解像度単位
            ifdEntry = new IfdEntry();
            u16Value = 2; // インチ
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 296;
            ifd.addEntry(ifdEntry);

            DortanexPhotoProUtility.Log("TAG_RESOLUTION complete");

            // JPEG圧縮のサムネイルストリップへのオフセット
            ifdEntry = new IfdEntry();
            u32Value = 8;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 273;
            ifd.addEntry(ifdEntry);


            // 1画像データにおける行数
            ifdEntry = new IfdEntry();
            u16Value = usImageHeight;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 278;
            ifd.addEntry(ifdEntry);

            // JPEG圧縮のバイト数
            ifdEntry = new IfdEntry();
            u32Value = 0;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 279;
            ifd.addEntry(ifdEntry);

            // 画像圧縮方法
            ifdEntry = new IfdEntry();
            u16Value = 6; // JPEG圧縮
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 259;
            ifd.addEntry(ifdEntry);

            // SigmaのTag
            // サムネール画像がTIFF/EPではなくexif形式であることを示すexifフラグ
            ifdEntry = new IfdEntry();
            u32Value = 0;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 66049;
            ifd.addEntry(ifdEntry);

            // サムネール画像を生成できるJPEGコーデックのバージョン
            ifdEntry = new IfdEntry();
            u32Value = 0;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 66050;
            ifd.addEntry(ifdEntry);
        }

        private void makeIfd1th(ImageFileInfo fileInfo, Ifd ifd, UInt16 usWidth, UInt16 usHeight)
        {
            // Builds the entries for the second, smaller JPEG in the same way as makeIfd0th. Its
            // tag numbers above 65535 are truncated to 16 bits by chgIFDtoArray, and both
            // resolution entries again reserve 8 bytes each through valueSize.
            IfdEntry ifdEntry = null;
            UInt16 u16Value = 0;
            UInt32 u32Value = 0;

            // 画像幅
            ifdEntry = new IfdEntry();
            u16Value = usWidth;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65792;
            ifd.addEntry(ifdEntry);

            // 画像高さ
            ifdEntry = new IfdEntry();
            u16Value = usHeight;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65793;
            ifd.addEntry(ifdEntry);

            // 画像圧縮方法
            ifdEntry = new IfdEntry();
            u16Value = 6; // JPEG圧縮
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65795;
            ifd.addEntry(ifdEntry);

            // JPEG圧縮サムネイルのイメージデータのストリップオフセット
            ifdEntry = new IfdEntry();
            u32Value = 8;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 65809;
            ifd.addEntry(ifdEntry);


            // サンプル構造 コンポーネント数
            ifdEntry = new IfdEntry();
            u16Value = 3;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65813;
            ifd.addEntry(ifdEntry);

            // JPEG圧縮画像データのバイト数
            ifdEntry = new IfdEntry();
            u32Value = 0;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = 65815;
            ifd.addEntry(ifdEntry);

            // 横方向の解像度
            ifdEntry = new IfdEntry();
            u32Value = 180;
            ifdEntry.Value.Add(u32Value);
            u32Value = 1;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = EmFieldType.RATIONAL;
            ifdEntry.tagId = 65818;
            ifd.addEntry(ifdEntry);

            // 縦方向の解像度
            ifdEntry = new IfdEntry();
            u32Value = 180;
            ifdEntry.Value.Add(u32Value);
            u32Value = 1;
            ifdEntry.Value.Add(u32Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = EmFieldType.RATIONAL;
            ifdEntry.tagId = 65819;
            ifd.addEntry(ifdEntry);

            // 解像度単位
            ifdEntry = new IfdEntry();
            u16Value = 1;
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65820;
            ifd.addEntry(ifdEntry);

            // 解像度単位
            ifdEntry = new IfdEntry();
            u16Value = 2; // dpi単位
            ifdEntry.Value.Add(u16Value);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = 65832;
            ifd.addEntry(ifdEntry);
        }

        // オフセットを計算する
        public void chgValueOffset(Ifd ifd, ref uint offsetEnd)
        {

            // Walks the entries in ifd.list order. Each entry with a nonzero valueSize, except tag
            // 168572, gets the current offsetEnd as its valueOffset, and offsetEnd advances by
            // valueSize, plus one for ASCII. Example: two 8-byte RATIONALs starting at 20158 get
            // 20158 and 20166, leaving offsetEnd at 20174.
            foreach (KeyValuePair<uint, IfdEntry> item in ifd.list)
            {
                IfdEntry entry = item.Value;

                if ((entry.valueSize != 0) && (entry.tagId != 168572))
                {
                    entry.valueOffset = offsetEnd;
                    offsetEnd += (uint)entry.valueSize;
                    if (entry.fieldType == EmFieldType.ASCII)
                    {
                        offsetEnd += 1;
                    }
                }
            }
        }

        // IFD要素を配列に格納する
        public void chgIFDtoArray(Ifd ifd, ref byte[] byteArray)
        {
            // Serializes an IFD into byteArray. The entry count goes at index 0 as a UInt16, then
            // one 12-byte record per entry at 2 + idx × 12 holding tag, field type, count and a
            // 4-byte value, all in BitConverter's machine byte order. The caller sizes the array
            // as Count × 12 + 6 and writes the trailing 4 bytes itself.
            byte[] tagIdByteArray = new byte[2];
            byte[] fieldTypeByteArray = new byte[2];
            byte[] elementNumByteArray = new byte[4];
            byte[] valueOffsetByteArray = new byte[4];

            int idx = 0;
            int val = 0;
            UInt16 u16Val = 0;
            UInt32 u32Val = 0;

            UInt16 tagIdNumber = 0;
            tagIdNumber = (UInt16)ifd.Count;

            // append
            byte[] byteArrayTagIdNum = new byte[2];
            byteArrayTagIdNum = BitConverter.GetBytes(tagIdNumber);
            byteArrayTagIdNum.CopyTo(byteArray, 0);
            tagIdNumber = 0;

            foreach (KeyValuePair<uint, IfdEntry> elem in ifd.list)
            {
                IfdEntry entry = elem.Value;

                // The cast keeps only the low 16 bits of tagId, so 65792 is written as 256 and
                // 66049 as 513.
                tagIdByteArray = BitConverter.GetBytes((UInt16)entry.tagId);
                fieldTypeByteArray = BitConverter.GetBytes((UInt16)entry.fieldType);
                elementNumByteArray = BitConverter.GetBytes(entry.count);

                // Only the last element of Value ends up in the 4-byte field. Unboxing needs the
                // exact stored type, UInt16 for SHORT and UInt32 for LONG, as the makeIfd methods
                // add them; any other boxed type throws InvalidCastException. RATIONAL entries
                // always write 180, and other types write 0.
                foreach (Object objV in entry.Value)
                {
                    switch (entry.fieldType)
                    {
                        case EmFieldType.SHORT:
                            u16Val = (UInt16)objV;
                            val = u16Val;
                            break;
                        case EmFieldType.LONG:
                            u32Val = (UInt32)objV;
                            val = (Int32)u32Val;
                            break;
                        case EmFieldType.RATIONAL:
                            // 暫定で固定値を設定
                            val = 180;
                            break;
                        default:
                            // どちらにも当てはまらない場合はとりあえず「0」を入れておく
                            val = 0;
                            break;
                    }
                    // GetBytes on an Int32 always yields four bytes, so a SHORT value occupies the
                    // low-order half of the field and the rest is zero.
                    valueOffsetByteArray = BitConverter.GetBytes(val);
                }
                tagIdByteArray.CopyTo(byteArray, idx * 12 + 2);
                fieldTypeByteArray.CopyTo(byteArray, idx * 12 + 2 + 2);
                elementNumByteArray.CopyTo(byteArray, idx * 12 + 2 + 4);
                valueOffsetByteArray.CopyTo(byteArray, idx * 12 + 2 + 8);
                idx++;
            }
        }
    }
}
