/*
 * Rewrites an image file so that it carries a new JPEG thumbnail section, building the result in a
 * temporary copy named after the file with ".tmp" appended. writeX3fThumbnailMain reads the
 * directory section and picks a layout: either there is no third IMA2/IMAG entry, or the
 * data-format word of that third entry decides. It then copies the header and earlier sections,
 * writes the thumbnail section and a rebuilt directory, and swaps the temporary file in.
 * makeThumbnail builds the thumbnail payload: a full JPEG followed by two TIFF-style IFDs and a
 * small second JPEG, with IFD offsets counted from 8 bytes before the payload. Directory entry
 * offsets are overwritten in place as sections are copied, and later steps read those updated
 * offsets; outDirectory must run last because it serializes them. writeX3fThumbnail wraps the
 * whole rewrite in up to three attempts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System.Linq;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no fields; each call opens its own reader and writer, so an instance carries no state
    /// between calls.
    /// </summary>
    public class FileIOSaveX3fFile
    {
        /// <summary>
        /// Calls writeX3fThumbnailMain up to three times and sleeps two seconds after each failed
        /// attempt. If all three attempts fail it throws IOException instead of returning the error
        /// code, so any value it does return is OK.
        /// </summary>
        public EmReturn writeX3fThumbnail(ImageFileInfo fileInfo, EmColor color, SKImage image)
        {
            EmReturn result = EmReturn.OK;
            int i = 0;
            for (; i < 3; i++)
            {
                result = writeX3fThumbnailMain(fileInfo, color, image);
                if (result == EmReturn.OK)
                {
                    break;
                }
                else
                {
                    // The sleep also follows the third failure, so a complete failure takes about
                    // six seconds before the exception.
                    System.Threading.Thread.Sleep(2000);
                }
            }
			// i reaches 3 only when no attempt broke out of the loop, that is, when every attempt
			// returned something other than OK.
			if (3 == i)
			{
                throw new System.IO.IOException();
            }
            return result;
        }

        /// <summary> サムネイルを追加し、ファイルを書き込む
        /// </summary> 
        /// <param name="fileInfo"> X3Fファイル情報 </param>
        /// <param name="image"> サムネイル画像 </param>
        /// <returns>処理結果</returns>
        public EmReturn writeX3fThumbnailMain(ImageFileInfo fileInfo, EmColor color, SKImage image)
        {
            // Early returns pass on the failing step's code; any exception becomes NG. Every path,
            // including those early returns, runs the finally block, which closes both files and
            // deletes the temporary file if it still exists. The original file is only opened for
            // reading here and is replaced only through changeTempToBase.
            EmReturn result = EmReturn.OK;

            string tempFileName = fileInfo.FileName + ".tmp";

            // There are two separate handles: one reads the original and the other writes the
            // temporary file. Every section copy below moves bytes from the first to the second.
            FileIOReadWrite fileRead = new FileIOReadWrite();
            FileIOReadWrite fileWrite = new FileIOReadWrite();

            try
            {
                // Reader and writer get the same byte order, so values read with readValue and
                // written back with writeValue keep their encoding.
                fileRead.byteOrder = fileInfo.x3fByteOrder;
                result = fileRead.openRead(fileInfo.FileName);
                fileWrite.byteOrder = fileInfo.x3fByteOrder;
                DortanexPhotoProUtility.Log("before openWrite");
                result = fileWrite.openWrite(tempFileName);

                DirectorySection directory = new DirectorySection();
                FileIODirectorySection fileIODirectory = new FileIODirectorySection();
                // The directory entries give each section's offset, length and type. The rest of
                // this method edits these entries in memory, and outDirectory writes them back at
                // the end.
                result = fileIODirectory.readDirectorySection(fileRead, directory);

                // isUpdate marks a layout where the second entry is CAMF and its section lies
                // before the first entry's section. That layout skips the gap adjustment below and
                // changes which offset ends the header copy in the last branch.
                bool isUpdate = (directory.entry[1].Type == "CAMF") && (directory.entry[1].Offset < directory.entry[0].Offset);
                if (!isUpdate)
                {
                    // A gap of one to three bytes between the end of the first section and the
                    // start of the second is absorbed into the first entry's length, so the gap is
                    // copied along with it. Example: first entry at 100 with length 50 and second
                    // at 152 give tmp 2, and the length becomes 52.
                    int tmp = (int)(directory.entry[1].Offset - directory.entry[0].Offset - directory.entry[0].Length);
                    if (0 < tmp && tmp < 4)
                    {
                        directory.entry[0].Length = directory.entry[1].Offset - directory.entry[0].Offset;
                    }
                }

                // The third IMA2/IMAG entry selects the branch: it may be absent; otherwise its
                // data-format word, 12 bytes into its section, decides.
                DirectorySectionEntry entryCol = getColorEntry(directory);

                if (entryCol == null)
                {
                    //IMA2が無い場合（Merillかな...）、末尾にサムネイルを追加
                    uint directoryOffset = fileRead.getFileSize();
                    uint offSetOfDataSetTmp = 0;
                    // The last four bytes of the file hold the directory's offset, in the form
                    // outDirectory writes it. The new thumbnail section is placed at that offset,
                    // so the old directory is not copied and a new one is written after the
                    // thumbnail.
                    result = fileRead.readValue(directoryOffset - 4, ref offSetOfDataSetTmp);
                    if (EmReturn.OK != result)
                    {
                        return result;
                    }
                    uint offSetOfDataSet = offSetOfDataSetTmp;

                    DirectorySectionEntry entry = new DirectorySectionEntry();
                    entry.Offset = offSetOfDataSet;
                    // 28 is the size of the section header that outThumbnail_firstV4 writes, seven
                    // 4-byte fields. outThumbnail_firstV4 replaces it with the real length once
                    // the thumbnail is written.
                    entry.Length = 28;
                    entry.Type = "IMA2";
                    directory.entry.Add(entry);
                    // EntriesNumber must be kept in step with the list, because outDirectory
                    // writes the count from EntriesNumber but writes the entries from the list.
                    directory.EntriesNumber++;
                    // The appended entry is the last one, so its index is the new count minus one.
                    int ImgNum = (int)directory.EntriesNumber - 1;

                    // 縮小画像のサイズ(ファイルヘッダの画像と同比率である必要があるかもしれない）
                    int shrinkX = 1440;
                    int shrinkY = 960;
                    // maxValue is the larger of the two limits, 1440, and is the bound passed to
                    // makeThumbnail for sizing the main thumbnail JPEG.
                    int maxValue = 0;
                    if (shrinkX > shrinkY)
                    {
                        maxValue = shrinkX;
                    }
                    else
                    {
                        maxValue = shrinkY;
                    }

                    int resizeX = 0;
                    int resizeY = 0;
                    // 縮小ファイル作成
                    byte[] smallImageBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxValue, ref resizeX, ref resizeY);

                    //copy Header
                    result = copyHeaderBlock(fileInfo, fileRead, fileWrite, entry.Offset, color);
                    if (EmReturn.OK != result)
                    {
                        return result;
                    }

                    // In the plain-copy path, copyHeaderBlock copies exactly entry.Offset bytes,
                    // leaving the write position at the new entry's offset. outThumbnail_firstV4
                    // writes at the current position and never sets Offset, so the two must agree.
                    result = outThumbnail_firstV4(directory, ImgNum, fileRead, fileWrite, smallImageBuf, resizeX, resizeY, color);

                    if (EmReturn.OK != result)
                    {
                        return result;
                    }
                }
                else
                {
                    // The data-format word sits 12 bytes into the section header, after the
                    // section id, the version and the entry count.
                    result = fileRead.seek(entryCol.Offset + 12);
                    if (EmReturn.OK != result)
                    {
                        return result;
                    }

                    int dataFormatRead = 0;
                    fileRead.readValue(ref dataFormatRead);
                    // Format 3: the header up to the first section is copied, then copyDataBlock
                    // copies the entries before its stop index. The three entries starting at that
                    // index are then copied byte for byte, each getting its new position as its
                    // offset.
                    if (dataFormatRead == 3)//4画像でサムネイルを作成しなおす
                    {
                        //copy Header
                        result = copyHeaderBlock(fileInfo, fileRead, fileWrite, directory.entry[0].Offset, color);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        //copy entry ディレクトリエントリの移動 unknown, unknownの順番で処理をする
                        int entryIdx = 0;
                        // entryIdx comes back as the index where copyDataBlock stopped. The next
                        // three entries must exist and lie inside the source file; isEntryInFile
                        // checks this before each read.
                        result = copyDataBlock(directory, fileRead, fileWrite, color, fileInfo, ref entryIdx, false);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        if (!isEntryInFile(fileRead, directory.entry[entryIdx]))
                        {
                            return EmReturn.NG;
                        }
                        // A buffer the size of the whole section is allocated, so the bounds check
                        // above keeps a length that runs past the end of the file from being read.
                        byte[] buffer = new byte[directory.entry[entryIdx].Length];
                        result = fileRead.readBytes(directory.entry[entryIdx].Offset, ref buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        // The write position taken just before writing becomes the entry's new
                        // offset in the output.
                        long PresentPosition = fileWrite.getPresentPosition();
                        result = fileWrite.writeBytes(buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        buffer = null;
                        directory.entry[entryIdx].Offset = (uint)PresentPosition;
                        entryIdx++;
                        if (!isEntryInFile(fileRead, directory.entry[entryIdx]))
                        {
                            return EmReturn.NG;
                        }
                        buffer = new byte[directory.entry[entryIdx].Length];
                        result = fileRead.readBytes(directory.entry[entryIdx].Offset, ref buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        PresentPosition = fileWrite.getPresentPosition();
                        result = fileWrite.writeBytes(buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        buffer = null;
                        directory.entry[entryIdx].Offset = (uint)PresentPosition;
                        entryIdx++;
                        if (!isEntryInFile(fileRead, directory.entry[entryIdx]))
                        {
                            return EmReturn.NG;
                        }
                        buffer = new byte[directory.entry[entryIdx].Length];
                        result = fileRead.readBytes(directory.entry[entryIdx].Offset, ref buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        PresentPosition = fileWrite.getPresentPosition();
                        result = fileWrite.writeBytes(buffer);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        buffer = null;
                        directory.entry[entryIdx].Offset = (uint)PresentPosition;
                    }
                    else if ((dataFormatRead == 26) && (color == EmColor.COLOR))//4画像でサムネイルを作成しなおす
                    {
                        //copy Header
                        result = copyHeaderBlock(fileInfo, fileRead, fileWrite, entryCol.Offset, color);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        // Format 26 with a colour save: everything before the third image section
                        // is copied, and a new IMA2 entry is inserted just before the last
                        // directory entry. The thumbnail is then written, and the original third
                        // image section is copied after it.
                        DirectorySectionEntry entry = new DirectorySectionEntry();
                        entry.Offset = entryCol.Offset;
                        entry.Length = 28;
                        entry.Type = "IMA2";
                        // TRUEが取得できるのは3枚撮影の場合のみだが、最後に挿入してしまう
                        int entryIdx = (int)(directory.EntriesNumber - 1);
                        directory.entry.Insert(entryIdx, entry);
                        directory.EntriesNumber++;

                        // 縮小画像のサイズ(ファイルヘッダの画像と同比率である必要があるかもしれない）
                        int shrinkX = 1440;
                        int shrinkY = 960;
                        int maxValue = 0;
                        if (shrinkX > shrinkY)
                        {
                            maxValue = shrinkX;
                        }
                        else
                        {
                            maxValue = shrinkY;
                        }

                        int resizeX = 0;
                        int resizeY = 0;
                        // 縮小ファイル作成
                        byte[] smallImageBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxValue, ref resizeX, ref resizeY);

                        // entry.Offset equals entryCol.Offset, which is also the write position
                        // after entryCol.Offset bytes of header have been copied. Writing at the
                        // current position therefore matches the recorded offset.
                        result = outThumbnail_firstV4(directory, entryIdx, fileRead, fileWrite, smallImageBuf, resizeX, resizeY, color);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        DirectorySectionEntry entryColumFix = new DirectorySectionEntry();
                        // copySection appends the original third image section after the thumbnail
                        // and fills entryColumFix with its new position.
                        result = copySection(fileRead, fileWrite, entryCol, entryColumFix, false);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        // That new position is given to the entry right after the thumbnail, which
                        // is where the old last entry moved; this relies on entryCol having been
                        // that last entry.
                        directory.entry[entryIdx + 1].Offset = entryColumFix.Offset;
                    }
                    else
                    {
                        //元のデコード済みCaptureされているThumnail情報をまねしてサムネイルを作る
                        result = fileRead.seek(entryCol.Offset + 16);//HeaderSize分を足して4->image width / 20->image height
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }
                        int imageWidest = 0;
                        result = fileRead.readValue(ref imageWidest);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        int imageHeight = 0;
                        result = fileRead.readValue(ref imageHeight);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        // 縮小画像のサイズ(ファイルヘッダの画像と同比率である必要があるかもしれない）
                        int shrinkX = 1440;
                        int shrinkY = 960;
                        int maxValue = 0;
                        if (shrinkX > shrinkY)
                        {
                            maxValue = shrinkX;
                        }
                        else
                        {
                            maxValue = shrinkY;
                        }

                        int resizeX = 0;
                        int resizeY = 0;
                        // 縮小ファイル作成
                        byte[] smallImageBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxValue, ref resizeX, ref resizeY);
                        
                        // versionOld and versionNew bracket copyHeaderBlock because
                        // upExtendedHeader may raise FileHeader.version. A rise from below 0x30000
                        // to 0x30001 means the header was rewritten in the longer form.
                        uint versionOld = fileInfo.FileHeader.version;
                        // With isUpdate the header copy ends at the CAMF entry's offset, which is
                        // the earlier section in that layout; otherwise it ends at the first
                        // entry's offset.
                        if (isUpdate)
                        {
                            result = copyHeaderBlock(fileInfo, fileRead, fileWrite, directory.entry[1].Offset, color);
                            if (EmReturn.OK != result)
                            {
                                return result;
                            }
                        }
                        else
                        {
                            result = copyHeaderBlock(fileInfo, fileRead, fileWrite, directory.entry[0].Offset, color);
                            if (EmReturn.OK != result)
                            {
                                return result;
                            }
                        }
                        uint versionNew = fileInfo.FileHeader.version;
                        DortanexPhotoProUtility.Log("version changed from:" + versionOld.ToString() + " to:" + versionNew.ToString());

                        // isUpdated, unlike isUpdate, records whether the header was rewritten and
                        // every offset shifted.
                        bool isUpdated = false;
                        // When the header grew, every entry offset is moved 160 bytes later so
                        // that it names where the section will sit in the output. Reads from the
                        // source must then subtract 160 again; isUpdated tells copySection and
                        // outThumbnai to do so.
                        if ((versionOld < 0x30000) && (versionNew == 0x30001))
                        {
                            isUpdated = true;
                            DortanexPhotoProUtility.Log("Format changed. So shift offset 160bytes");
                            for (int i = 0; i < directory.entry.Count; i++)
                            {
                                DortanexPhotoProUtility.Log("++++----**** before directory.entry[i].Offset:" + directory.entry[i].Offset.ToString());
                                directory.entry[i].Offset = directory.entry[i].Offset + 160;
                                DortanexPhotoProUtility.Log("++++----**** after directory.entry[i].Offset:" + directory.entry[i].Offset.ToString());
                            }
                        }

                        string sensorIdFromFileOpen = null;
                        fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref sensorIdFromFileOpen);

                        uint entryColOffsetFrom = entryCol.Offset;

                        if (isUpdated)
                        {
                            DortanexPhotoProUtility.Log("Format is updateed. So offset for DataFormat of fileRead - 160bytes");
                            // entryCol is the same object as its directory entry, so the loop
                            // above already added 160 to it; subtracting recovers its position in
                            // the source file. Example: a section at 4000 becomes 4160 and is read
                            // back at 4000.
                            entryColOffsetFrom = entryColOffsetFrom - 160;
                        }
                        // シークポジションの調整
                        long seekBackup = fileRead.getPresentPosition();
                        fileRead.seek(entryColOffsetFrom + 12);
                        byte[] buffer = new byte[4];
                        fileRead.readBytes(ref buffer);
                        fileRead.seek(seekBackup);
                        dataFormatRead = BitConverter.ToInt32(buffer, 0);
                        int iIMA2Count = directory.countIma2();
                        // This case is a monochrome save of a file with three image entries whose
                        // third section has format 25 or 18. A fourth entry of the same type, with
                        // the 28-byte header length, is appended at the third section's recorded
                        // end. copyDataBlock can then stop at it and outThumbnai can write there.
                        if (color == EmColor.MONOCHROME && iIMA2Count == 3 && (dataFormatRead == 25 || dataFormatRead == 18))
                        {
                            DirectorySectionEntry entry = new DirectorySectionEntry();
                            entry.Offset = entryCol.Offset + entryCol.Length;
                            entry.Length = 28;
                            entry.Type = entryCol.Type;
                            directory.entry.Add(entry);
                            directory.EntriesNumber++;
                        }

                        int entryIdx = 0;
                        // copyDataBlock copies every section before the one it picks for the
                        // thumbnail and returns that section's index in entryIdx.
                        result = copyDataBlock(directory, fileRead, fileWrite, color, fileInfo, ref entryIdx, isUpdated);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        // outThumbnai writes the thumbnail section for entryIdx and sets that
                        // entry's length.
                        result = outThumbnai(directory, entryIdx, fileRead, fileWrite, smallImageBuf, resizeX, resizeY, color, iIMA2Count, isUpdated);
                        if (EmReturn.OK != result)
                        {
                            return result;
                        }

                        // Colour saves also carry over, or create, the fourth image section
                        // through outMonoThumbnai.
                        if (color == EmColor.COLOR)
                        {
                            result = outMonoThumbnai(directory, fileRead, fileWrite);
                            if (EmReturn.OK != result)
                            {
                                return result;
                            }
                        }
                    }
                }
                if (EmReturn.OK != result)
                {
                    return result;
                }

                // The directory is written after all sections, so the final four bytes of the
                // output are its offset.
                result = outDirectory(directory, fileWrite);
                if (EmReturn.OK != result)
                {
                    return result;
                }
                // Both files are closed before the temporary file replaces the original; the
                // finally block closes them again on every path.
                fileRead.close();
                fileWrite.close();
                DortanexPhotoProUtility.Log("after close");
                if (!DortanexPhotoProUtility.changeTempToBase(tempFileName, fileInfo.FileName))
                {
                    result = EmReturn.NG;
                    return result;
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as an out-of-range entry index, is logged and turned into
                // NG, and writeX3fThumbnail then tries again.
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                result = EmReturn.NG;
            }
            finally
            {
                fileRead.close();
                fileWrite.close();

                // Deleting the temporary file on every exit means a failed attempt leaves no
                // partial output behind before the next try.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
            return result;
        }

        // エントリの範囲が読み込み元ファイル内に収まっているかを返す。
        private bool isEntryInFile(FileIOReadWrite fileRead, DirectorySectionEntry entry)
        {
            // The sum is taken in ulong so that an offset near the uint limit plus a length cannot
            // wrap around and pass. For example, 0xFFFFFFF0 + 0x20 would wrap to 0x10 as a uint.
            return (ulong)entry.Offset + (ulong)entry.Length <= (ulong)fileRead.getFileSize();
        }

        // directoryから3番目のIMA2またはIMAGのエントリを返す。
        // エントリがない場合はnullを返す。
        private DirectorySectionEntry getColorEntry(DirectorySection directory)
        {
            int nIMA2 = 0;

            for (int i = 0; i < directory.entry.Count; i++)
            {
                if ((directory.entry[i].Type == "IMA2") || (directory.entry[i].Type == "IMAG"))
                {
                    nIMA2++;
                    if (nIMA2 == 3)
                    {
                        return directory.entry[i];

                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the thumbnail payload. It holds a JPEG sized by calculationThumbnailImageRatio
        /// from maxSize, the IFD describing it, a second IFD, and a second JPEG of at most 160
        /// pixels on its longer side, padded to a multiple of four. IFD offsets count from 8 bytes
        /// before the returned array, so the first JPEG's offset is 8. resizeWidth and resizeHeight
        /// return the first JPEG's size.
        /// </summary>
        private byte[] makeThumbnail(ImageFileInfo fileInfo, SKImage image, int imageWidth, int imageHeight, int maxSize, ref int resizeWidth, ref int resizeHeight)
        {
            // basemenntサムネイルは180x120 横倍率に書き換えていたため、サムネイルは160x120に変更

            DortanexPhotoProUtility.Log("base thumbnailSize with AspectRatio width:" + imageWidth.ToString() + " height:" + imageHeight.ToString());

            // サムネイルサイズを求める。
            FileIOUtility.calculationThumbnailImageRatio(maxSize, imageWidth, imageHeight, ref resizeWidth, ref resizeHeight, true);

            // IFD の大きさを書き出す
            uint off0thIFD = 8;

            // These offsets are computed in order: end of the first JPEG, end of the first IFD and
            // its value data, then end of the second IFD and its value data. The second JPEG
            // starts at that last point.
            uint off0thIFDEnd = 0;

            uint off0thDataEnd = 0;

            uint off1thtDataEnd = 0;

            uint nextIFD = 0;

            uint etcDataEnd = 0;

            // Ifd を作る
            Ifd ifd1th = new Ifd();
            Ifd ifd2th = new Ifd();

            // 0th IFD作成
            makeIfd0th(fileInfo, ifd1th, (ushort)resizeWidth, (ushort)resizeHeight);

            /* Olympus-XAS ver2.4 Annex2.4.2.1) 規定のサムネイルサイズ:160x120固定 */
            ushort usWidth = 160;
            ushort usHeight = 120;
            // The second image keeps the first one's aspect ratio with 160 on its longer side.
            // Example: 1440x960 gives 160x106, since 160*960/1440 = 106.67 truncates to 106;
            // 960x1440 gives 106x160.
            if (resizeWidth < resizeHeight)
            {
                usHeight = usWidth;
                usWidth = (ushort)((float)usHeight * resizeWidth / resizeHeight);
            }
            else
            {
                usHeight = (ushort)((float)usWidth * resizeHeight / resizeWidth);
            }

            makeIfd1th(fileInfo, ifd2th, usWidth, usHeight);

            // サムネイル作成処理

            SKImage smallImage = null;

            // 指定されたサイズでリサイズする。リサイズできない場合はそのままの解像度。
            FileIOUtility.resizeImage(image, resizeWidth, resizeHeight, ref smallImage);
            if (fileInfo.SaveJpgTiff)
            {
                FileIOUtility.RGBX2BGR(ref smallImage);
            }


            // This first JPEG is encoded at quality 100 and goes at the start of the array.
            byte[] thumb1thbuf = SKBitmap.FromImage(smallImage).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();

            // 0th IFD以降の領域がサムネイルのサイズ
            off0thIFDEnd = off0thIFD + (uint)thumb1thbuf.Length;

            // 0thデータエリアの終了 データエリア書き込みがない場合はここではoff0thIFDEndと同じ
            off0thDataEnd = (uint)(off0thIFDEnd + ifd1th.Count * 12 + 2 + 4);
            // The first IFD takes Count*12 bytes of entries plus a 2-byte count and a 4-byte next
            // pointer. chgValueOffset then gives each entry with a nonzero valueSize, such as the
            // 8-byte resolutions, a slot after that and moves off0thDataEnd past them.
            chgValueOffset(ifd1th, ref off0thDataEnd);

            DortanexPhotoProUtility.Log("chgValueOffset complete off0thDataEnd:" + off0thDataEnd.ToString());

            // 出力処理

            nextIFD = off0thDataEnd;

            // The second IFD starts at nextIFD and is sized the same way.
            off1thtDataEnd = off0thDataEnd + (uint)(ifd2th.Count * 12 + 2 + 4);

            DortanexPhotoProUtility.Log("*** Save JPEG **** before chgValueOffset off1thtDataEnd:" + off1thtDataEnd.ToString());
            chgValueOffset(ifd2th, ref off1thtDataEnd);
            DortanexPhotoProUtility.Log("*** Save JPEG **** after chgValueOffset off1thtDataEnd:" + off1thtDataEnd.ToString());

            etcDataEnd = off1thtDataEnd;

            // The second JPEG is the usWidth x usHeight image that the second IFD declares.
            SKImage thumb2thImage = FileIOUtility.ImageResize(smallImage, usWidth, usHeight);
            byte[] thumb2thbuf = SKBitmap.FromImage(thumb2thImage).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
            thumb2thImage.Dispose();

            uint thumb2thlen = 0;
            // thumb2thlen rounds the second JPEG's length up to a multiple of four: 5001 becomes
            // 5001/4*4+4 = 5004, and 5000 stays 5000. The padded length is the one the first IFD
            // records.
            if (thumb2thbuf.Length % 4 > 0)
            {
                thumb2thlen = (uint)(thumb2thbuf.Length / 4 * 4 + 4);
            }
            else
            {
                thumb2thlen = (uint)thumb2thbuf.Length;
            }

            byte[] dummydata = new byte[thumb2thlen - thumb2thbuf.Length];

            uint offThumbnailwStart = etcDataEnd;

            // These calls fill the placeholders that makeIfd0th left at zero: the second JPEG's
            // offset and padded length, then the first JPEG's offset 8 and exact length.
            ifd1th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, offThumbnailwStart);
            DortanexPhotoProUtility.Log("*** Save JPEG *** offThumbnailwStart:" + offThumbnailwStart.ToString());

            ifd1th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, thumb2thlen);
            DortanexPhotoProUtility.Log("*** Save JPEG *** thumbnailLen:" + thumb2thlen.ToString());

            ifd1th.setTagValue(EmTagID.TAG_STRIPOFFSETS, off0thIFD);
            // The strip offset is where the first JPEG starts and the strip byte count is its
            // length.
            ifd1th.setTagValue(EmTagID.TAG_STRIPBYTECOUNTS, (uint)thumb1thbuf.Length);

            // The length adds up off0thIFD, the first JPEG, the padded second JPEG and both IFD
            // regions including their reserved value areas. A new array is zero-filled, so padding
            // and any value slots not written below stay zero.
            byte[] byteArray = new byte[off0thIFD + thumb1thbuf.Length + thumb2thlen + (off1thtDataEnd - nextIFD) + (off0thDataEnd - off0thIFDEnd)];

            // Offsets count from 8 bytes before the buffer: the first JPEG starts the section data,
            // where the readers decode it, at strip offset off0thIFD.
            int byteArrayPosition = 0;

            // Array index 0 is offset 8, where the first JPEG starts.
            thumb1thbuf.CopyTo(byteArray, byteArrayPosition);
            byteArrayPosition += thumb1thbuf.Length;
            thumb1thbuf = null;

            byte[] byteArrayIfd1th = new byte[ifd1th.Count * 12 + 2 + 4];
            chgIFDtoArray(ifd1th, ref byteArrayIfd1th);
            // The last 4 bytes of an IFD are the next-IFD pointer. The first IFD points at
            // nextIFD and the second ends the chain with 0.
            BitConverter.GetBytes(nextIFD).CopyTo(byteArrayIfd1th, byteArrayIfd1th.Length - 4);
            byteArrayIfd1th.CopyTo(byteArray, byteArrayPosition);
            // A position in the array is its offset minus off0thIFD, so the second IFD goes at
            // nextIFD - 8, past the first IFD's value area.
            byteArrayPosition = (int)(nextIFD - off0thIFD);
            byteArrayIfd1th = null;

            byte[] byteArrayIfd2th = new byte[ifd2th.Count * 12 + 2 + 4];
            chgIFDtoArray(ifd2th, ref byteArrayIfd2th);
            BitConverter.GetBytes((uint)0).CopyTo(byteArrayIfd2th, byteArrayIfd2th.Length - 4);
            byteArrayIfd2th.CopyTo(byteArray, byteArrayPosition);
            // The second JPEG likewise starts at its recorded offset minus 8; the bytes after it,
            // up to thumb2thlen, stay zero as padding.
            byteArrayPosition = (int)(offThumbnailwStart - off0thIFD);
            byteArrayIfd2th = null;

            thumb2thbuf.CopyTo(byteArray, byteArrayPosition);
            byteArrayPosition += thumb2thbuf.Length;

            smallImage.Dispose();
            smallImage = null;

            return byteArray;
        }

        public bool thumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Writes the output's header. For a monochrome save of a file whose fileInfo.version is at
        /// most 196608 and whose sensor ID is "F20", it rewrites the header through upHeader and
        /// upExtendedHeader. Otherwise it copies the first offsetIMA2 bytes of the source
        /// unchanged, leaving the write position at offsetIMA2. The returned code comes from
        /// upExtendedHeader or from the seek.
        /// </summary>
        private EmReturn copyHeaderBlock(ImageFileInfo fileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, uint offsetIMA2, EmColor color)
        {
            EmReturn result = EmReturn.OK;

            string sensorId = null;
            fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref sensorId);

            // 1.3.0ビルドのペーストFW、версия　ラベルの誤りの修正、Merrill のレガシーファイルはヘッダを更新して、複写する
            if ((fileInfo.version <= 196608) && ("F20".Equals(sensorId)) && (color == EmColor.MONOCHROME))
            {
                result = upHeader(fileRead, fileWrite);

                result = upExtendedHeader(fileRead, fileWrite, fileInfo);
            }
            else
            {
                result = fileRead.seek(0);

                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)offsetIMA2);
            }
            return result;
        }

        /// <summary>
        /// Copies the first 40 bytes of the source with bytes 4 to 7 replaced by fixed values. The
        /// read position is left at 40, where upExtendedHeader continues.
        /// </summary>
        private EmReturn upHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
        {
            byte[] buffer = new byte[40];

            fileRead.seek(0);
            fileRead.readBytes(ref buffer);
            buffer[0x04] = 1;
            buffer[0x05] = 0;
            buffer[0x06] = 3;
            buffer[0x07] = 0;

            return fileWrite.writeBytes(buffer);
        }

        /// <summary>
        /// Continues from where upHeader left the read position and writes an extended header
        /// shaped by FileHeader.version. Versions 0x20001 to 0x20003 add zero-filled copies of the
        /// 32-byte extendedData and the 128-byte dataMinimum; 0x20001/0x20002 also write a zero
        /// reserved block without reading one. Counts: 0x20001/0x20002 read 192 bytes and write
        /// 384, 0x20003 reads 224 and writes 384, 0x30000 copies 384; other versions write nothing
        /// here.
        /// </summary>
        private EmReturn upExtendedHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo fileInfo)
        {
            EmReturn result = EmReturn.OK;

            byte[] setLocationID = new byte[4 * 8];
            byte[] reserved = new byte[4 * 8];
            for (int i = 0; i < 4 * 8; i++)
            {
                setLocationID[i] = 0;
                reserved[i] = 0;
            }

            byte[] extendedData = new byte[4 * 8];
            byte[] dataMinimum = new byte[4 * 32];
            byte[] dataMaximum = new byte[4 * 16];
            byte[] dataTarget = new byte[4 * 64];

            uint version = fileInfo.FileHeader.version;
            switch (version)
            {
                case 0x20001:
                case 0x20002:
                    fileRead.readBytes(ref setLocationID);
                    fileWrite.writeBytes(setLocationID);
                    fileWrite.writeBytes(reserved);

                    fileRead.readBytes(ref extendedData);
                    fileWrite.writeBytes(extendedData);
                    for (int i = 0; i < 4 * 8; i++)
                    {
                        extendedData[i] = 0;
                    }
                    fileWrite.writeBytes(extendedData);

                    fileRead.readBytes(ref dataMinimum);
                    fileWrite.writeBytes(dataMinimum);
                    for (int i = 0; i < 4 * 32; i++)
                    {
                        dataMinimum[i] = 0;
                    }
                    fileWrite.writeBytes(dataMinimum);
                    break;

                case 0x20003:
                    fileRead.readBytes(ref setLocationID);
                    fileWrite.writeBytes(setLocationID);

                    fileRead.readBytes(ref reserved);
                    fileWrite.writeBytes(reserved);

                    fileRead.readBytes(ref extendedData);
                    fileWrite.writeBytes(extendedData);
                    for (int i = 0; i < 4 * 8; i++)
                    {
                        extendedData[i] = 0;
                    }
                    fileWrite.writeBytes(extendedData);

                    fileRead.readBytes(ref dataMinimum);
                    fileWrite.writeBytes(dataMinimum);
                    for (int i = 0; i < 4 * 32; i++)
                    {
                        dataMinimum[i] = 0;
                    }
                    fileWrite.writeBytes(dataMinimum);
                    break;

                case 0x30000:
                    fileRead.readBytes(ref setLocationID);
                    fileWrite.writeBytes(setLocationID);
                    fileRead.readBytes(ref reserved);
                    fileWrite.writeBytes(reserved);
                    fileRead.readBytes(ref dataMaximum);
                    fileWrite.writeBytes(dataMaximum);
                    fileRead.readBytes(ref dataTarget);
                    fileWrite.writeBytes(dataTarget);
                    break;

                default:
                    break;
            }
            // Any version below 0x30001 is then stored as 0x30001 in fileInfo.FileHeader;
            // writeX3fThumbnailMain compares the version before and after this call to decide
            // whether to shift offsets by 160.
            if (fileInfo.FileHeader.version < 0x30001)
            {
                DortanexPhotoProUtility.Log("-*/*-*/*- convert from:" + fileInfo.FileHeader.version.ToString() + " to:0x00030000");
                fileInfo.FileHeader.version = 0x30001;
            }
            return result;
        }

        /// <summary>
        /// Picks the image entry that will receive the thumbnail and returns its index in entryIdx.
        /// Every entry before it is copied to the output, and each copied entry's Offset is
        /// overwritten with its new position. Colour saves stop at the third IMA2/IMAG entry.
        /// Monochrome saves with version below 0x40000 and FileType not FOVi stop at the fourth;
        /// otherwise at the third if its format is 26, at the entry after it if 25, else at the
        /// fourth. With no match nothing is copied and entryIdx keeps the caller's value.
        /// </summary>
        private EmReturn copyDataBlock(DirectorySection directory, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, EmColor color, ImageFileInfo fileInfo, ref int entryIdx, bool isUpdated)
        {
            EmReturn result = EmReturn.OK;

            int copyEntryNum = 0;

            int nIMA2 = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if ((directory.entry[i].Type == "IMA2") || (directory.entry[i].Type == "IMAG"))
                {
                    nIMA2++;

                    if (color != EmColor.COLOR)
                    {
                        if (fileInfo.version < 0x40000 && fileInfo.FileType != EmFileType.FOVi)//プルーフ以外で古いフォーマットの場合
                        {
                            if (nIMA2 != 4)
                            {
                                continue;
                            }

                            copyEntryNum = i;
                            entryIdx = i;
                            break;
                        }
                        else
                        {
                            if (nIMA2 == 4)
                            {
                                copyEntryNum = i;
                                entryIdx = i;
                                break;
                            }

                            if (nIMA2 != 3)
                            {
                                continue;
                            }

                            //デコード済みのエントリを特定する

                            uint offsetTmp = directory.entry[i].Offset;
                            // The read position is saved and restored so this look at the format
                            // word does not disturb later reads.
                            long presentPosition = fileRead.getPresentPosition();
                            fileRead.seek(offsetTmp + 12);
                            byte[] buffer = new byte[4];
                            fileRead.readBytes(ref buffer);
                            fileRead.seek(presentPosition);

                            int format = BitConverter.ToInt32(buffer, 0);
                            if (format == 26)//デコード済み
                            {
                                copyEntryNum = i;
                                entryIdx = i;
                                break;
                            }
                            else if (format == 25)
                            {
                                copyEntryNum = i + 1;
                                entryIdx = i + 1;
                                break;
                            }

                            continue;
                        }
                    }
                    else
                    {
                        if (nIMA2 != 3)
                        {
                            continue;
                        }

                        copyEntryNum = i;
                        entryIdx = i;

                        break;
                    }
                }
            }

            // Version 0x40002 copies with copySectionV42 so that the byte gap after entry 1
            // travels with it. When entry 0 is CAMF and lies after entry 1, the first three
            // sections are written in the order 1, 2, 0 and the rest in index order. Each entry's
            // offset is updated wherever it lands.
            if (fileInfo.version == 0x40002)
            {
                bool isUpdate = (directory.entry[0].Type == "CAMF") && (directory.entry[1].Offset < directory.entry[0].Offset);

                for (int i = 0; i < copyEntryNum; i++)
                {
                    int tmp = 0;
                    DirectorySectionEntry entryOld = null;
                    if (isUpdate)
                    {
                        if (i == 0)
                        {
                            entryOld = directory.entry[1];
                            // tmp is the gap between the end of entry 1 and the start of entry 2.
                            // Example: entry 1 at 1000 with length 500 and entry 2 at 1504 give
                            // tmp 4, so 504 bytes are copied while the recorded length stays 500.
                            tmp = (int)(directory.entry[2].Offset - directory.entry[1].Offset - directory.entry[1].Length);
                        }
                        else if (i == 1)
                        {
                            entryOld = directory.entry[2];
                        }
                        else if (i == 2)
                        {
                            entryOld = directory.entry[0];
                        }
                        else
                        {
                            entryOld = directory.entry[i];
                        }
                    }
                    else
                    {
                        entryOld = directory.entry[i];
                        if (i == 1)
                        {
                            tmp = (int)(directory.entry[2].Offset - directory.entry[1].Offset - directory.entry[1].Length);
                        }
                    }

                    DirectorySectionEntry entryNew = new DirectorySectionEntry();
                    result = copySectionV42(fileRead, fileWrite, entryOld, entryNew, tmp);
                    // Overwriting the old entry's offset makes the directory point at the copy.
                    entryOld.Offset = entryNew.Offset;
                }
            }
            else
            {
                for (int i = 0; i < copyEntryNum; i++)
                {
                    // Other versions copy entries in index order; isUpdated makes copySection read
                    // 160 bytes earlier because the offsets were already moved to output
                    // positions.
                    DirectorySectionEntry entryOld = directory.entry[i];
                    DirectorySectionEntry entryNew = new DirectorySectionEntry();
                    result = copySection(fileRead, fileWrite, entryOld, entryNew, isUpdated);
                    entryOld.Offset = entryNew.Offset;
                }
            }

            return result;
        }

        /// <summary>
        /// Appends entryOld's section at the current write position and fills entryNew with that
        /// position and the old length and type. With isUpdated the source is read at Offset - 160,
        /// undoing the shift applied to every entry. It always returns OK.
        /// </summary>
        private EmReturn copySection(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, DirectorySectionEntry entryOld, DirectorySectionEntry entryNew, bool isUpdated)
        {
            EmReturn result = EmReturn.OK;

            entryNew.Offset = (uint)fileWrite.getPresentPosition();
            entryNew.Length = entryOld.Length;
            entryNew.Type = entryOld.Type;

            if (isUpdated)
            {
                fileRead.seek(entryOld.Offset - 160);
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }
            else
            {
                fileRead.seek(entryOld.Offset);
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }

            return result;
        }

        /// <summary>
        /// Works like copySection without the 160-byte adjustment, but copies len extra bytes after
        /// the section. entryNew.Length keeps the section's own length, so the extra bytes sit
        /// between this section and the next one written.
        /// </summary>
        private EmReturn copySectionV42(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, DirectorySectionEntry entryOld, DirectorySectionEntry entryNew, int len)
        {
            EmReturn result = EmReturn.OK;

            entryNew.Offset = (uint)fileWrite.getPresentPosition();
            entryNew.Length = entryOld.Length;
            entryNew.Type = entryOld.Type;

            fileRead.seek(entryOld.Offset);
            FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length + len);

            return result;
        }

        /// <summary>
        /// Writes the thumbnail section for entryIdx and sets that entry's Length to data length +
        /// 28 + padding. Colour: the 16-byte header of the source section at the entry's offset is
        /// written at the current position, with format 18 rewritten as 25. Monochrome: a 16-byte
        /// header is taken from the source or the output, with format 18 or 25 set to 26 in some
        /// cases, and written at the entry's recorded Offset. Width, height, data length, the JPEG
        /// and zero padding follow.
        /// </summary>
        private EmReturn outThumbnai(DirectorySection directory, int entryIdx,
             FileIOReadWrite fileRead, FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height, EmColor color, int iIMA2Count, bool isUpdated)
        {
            EmReturn result = EmReturn.OK;

            if (color == EmColor.COLOR)
            {
                fileRead.seek(directory.entry[entryIdx].Offset);
                byte[] bufEntry = new byte[16];
                fileRead.readBytes(ref bufEntry);
                fileWrite.writeBytes(bufEntry);


                byte[] bufFormat = new byte[4];

                // 書き出したフォーマットを取得
                long presentPosition = fileWrite.getPresentPosition();
                // The format word is the last four bytes just written, so it is read back from the
                // output and patched there, and then the write position is restored.
                fileWrite.seek(presentPosition - 4);
                fileWrite.readBytes(ref bufFormat);

                fileWrite.seek(presentPosition);

                if (BitConverter.ToInt32(bufFormat, 0) == 18)
                {
                    fileWrite.seek(presentPosition - 4);
                    bufFormat = BitConverter.GetBytes(25);
                    fileWrite.writeBytes(bufFormat);
                }

                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);
                fileWrite.writeBytes(thumbnailBuf);

                // 4の倍数に満たない場合（＝4の倍数の4バイト領域に読み込んだ場合）に0埋め
                int tmp = (int)fileWrite.getPresentPosition();
                // Pads the output to a 4-byte boundary. At position 1030, 1030 % 4 = 2, so two
                // zero bytes follow; at 1032 the result 4 is turned into 0.
                int fix = 4 - (tmp % 4);
                if (fix == 4) fix = 0;

                byte[] dmy = new byte[1];
                dmy[0] = 0;
                for (int i = 0; i < fix; i++)
                {
                    fileWrite.writeBytes(dmy);
                }

                // 28 covers the 16 copied header bytes plus width, height and length.
                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + 28 + fix);
            }
            else
            {
                // 本来はエントリは４個でDataFormatは26だが、３個しかないものは25
                byte[] buf = new byte[16];

                // With three image entries the header comes from the previous section or this one
                // in the source, chosen by their format words. 160 is subtracted when the offsets
                // were shifted.
                if (iIMA2Count == 3)
                {
                    uint offsetOld = directory.entry[entryIdx - 1].Offset;
                    uint offsetNew = directory.entry[entryIdx].Offset;

                    // 160バイトずらしている場合は元のオフセットに戻す
                    if (isUpdated)
                    {
                        offsetOld -= 160;
                        offsetNew -= 160;
                    }
                    // dataFormat 確認
                    fileRead.seek(offsetOld + 12);
                    byte[] buffer = new byte[4];
                    fileRead.readBytes(ref buffer);
                    int format = BitConverter.ToInt32(buffer, 0);

                    // デコードされていない場合
                    if (format == 25 || format == 18)
                    {
                        fileRead.seek(offsetOld);
                        fileRead.readBytes(ref buf);

                        // The previous section's header is reused, with its format word at byte 12
                        // overwritten with 26.
                        BitConverter.GetBytes(26).CopyTo(buf, 12);
                    }
                    // デコード済みでunknown, unknownの順に格納されている場合
                    else if (format == 26)
                    {
                        fileRead.seek(offsetNew);
                        fileRead.readBytes(ref buf);
                    }
                    // デコードかつunknown, thumbの順に格納されている場合
                    else
                    {
                        // データ型確認
                        fileRead.seek(offsetNew + 12);
                        fileRead.readBytes(ref buffer);
                        format = BitConverter.ToInt32(buffer, 0);

                        if (format == 25 || format == 26 || format == 18)
                        {
                            fileRead.seek(offsetNew);
                            fileRead.readBytes(ref buf);
                        }
                    }
                }
                else
                {
                    // With any other count the header comes from the previous entry's section in
                    // the output file, which copyDataBlock has already written there; format 18 is
                    // changed to 26.
                    fileWrite.seek(directory.entry[entryIdx - 1].Offset);
                    fileWrite.readBytes(ref buf);

                    if (BitConverter.ToInt32(buf, 12) == 18)
                    {
                        BitConverter.GetBytes(26).CopyTo(buf, 12);
                    }
                }

                // Unlike the colour branch, this writes at the entry's recorded Offset rather than
                // at the current position.
                fileWrite.seek(directory.entry[entryIdx].Offset);
                fileWrite.writeBytes(buf);

                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);
                fileWrite.writeBytes(thumbnailBuf);

                int tmp = (int)fileWrite.getPresentPosition();
                int fix = 4 - (tmp % 4);
                if (fix == 4) fix = 0;

                byte[] dmy = new byte[1];
                dmy[0] = 0;
                for (int i = 0; i < fix; i++)
                {
                    fileWrite.writeBytes(dmy);
                }

                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + fix + 28);
            }
            return result;
        }

        /// <summary>
        /// Writes a complete thumbnail section at the current write position. It holds "SECi", a
        /// fixed version word, the value 2 as entryNum, format 25 (26 for monochrome), width,
        /// height and data length, then the JPEG and zero padding to a 4-byte boundary. The seven
        /// 4-byte header fields are the 28 added to the length. The entry's Offset is not changed,
        /// so callers set it to the write position beforehand.
        /// </summary>
        private EmReturn outThumbnail_firstV4(DirectorySection directory, int entryIdx,
          FileIOReadWrite fileRead, FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height, EmColor color)
        {
            EmReturn result = EmReturn.OK;

            fileRead.seek(directory.entry[entryIdx].Offset);

            byte[] bufEntry = new byte[4];
            string id = "SECi";
            bufEntry = System.Text.Encoding.ASCII.GetBytes(id);
            fileWrite.writeBytes(bufEntry);

            //版メモリに載せていないので固定でライトバック
            uint versionNum = 2097152;
            fileWrite.writeValue(versionNum);

            uint entryNum = 2;
            fileWrite.writeValue(entryNum);
            uint format = 25;
            if (color == EmColor.MONOCHROME)
            {
                format = 26;
            }
            fileWrite.writeValue(format);

            fileWrite.writeValue(width);
            fileWrite.writeValue(height);
            fileWrite.writeValue(thumbnailBuf.Length);
            fileWrite.writeBytes(thumbnailBuf);

            // 4の倍数に満たない場合（＝4の倍数の4バイト領域に読み込んだ場合）に0埋め
            int tmp = (int)fileWrite.getPresentPosition();
            int fix = 4 - (tmp % 4);
            if (fix == 4) fix = 0;

            byte[] dmy = new byte[1];
            dmy[0] = 0;
            for (int i = 0; i < fix; i++)
            {
                fileWrite.writeBytes(dmy);
            }

            directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + 28 + fix);

            return result;
        }

        /// <summary>
        /// Handles the fourth IMA2/IMAG entry after the thumbnail on colour saves. If that entry's
        /// Length is 0, a 28-byte placeholder section goes at the current position. It holds the
        /// previous section's 16-byte header, read from the output, then zero width, height and
        /// length, and the entry takes the previous entry's type. Otherwise the section is copied
        /// from the source to the current position and the entry's Offset is updated.
        /// </summary>
        private EmReturn outMonoThumbnai(DirectorySection directory,
             FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
        {
            EmReturn result = EmReturn.OK;

            int copyEntryNum = 0;

            int nIMA2 = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if ((directory.entry[i].Type == "IMA2") || (directory.entry[i].Type == "IMAG"))
                {
                    nIMA2++;

                    if (nIMA2 == 4)
                    {
                        copyEntryNum = i;

                        break;
                    }
                }
            }

            //カラーサムネイルがないなら終了
            if (copyEntryNum == 0)
            {
                // copyEntryNum stays 0 when there are fewer than four image entries; index 0 can
                // never be the fourth, so 0 serves as the not-found value.
                return result;
            }

            if (directory.entry[copyEntryNum].Length == 0)
            {
                // The placeholder is appended at the end of the output, so its offset is the
                // current position.
                directory.entry[copyEntryNum].Offset = (uint)fileWrite.getPresentPosition();
                directory.entry[copyEntryNum].Length = 28;
                directory.entry[copyEntryNum].Type = directory.entry[copyEntryNum - 1].Type;

                long presentPosition = fileWrite.getPresentPosition();
                // The write position is saved before seeking back to read the header and restored
                // before appending.
                fileWrite.seek(directory.entry[copyEntryNum - 1].Offset);

                byte[] buf = new byte[16];
                fileWrite.readBytes(ref buf);
                uint dmyNum = 0;
                fileWrite.seek(presentPosition);

                fileWrite.writeBytes(buf);
                fileWrite.writeValue(dmyNum);
                fileWrite.writeValue(dmyNum);
                fileWrite.writeValue(dmyNum);
            }
            else//カラーサムネイルがあるなら
            {
                // The length is checked against the file size before a buffer of that size is
                // allocated.
                if ((ulong)directory.entry[copyEntryNum].Length > (ulong)fileRead.getFileSize())
                {
                    return EmReturn.NG;
                }
                fileRead.seek(directory.entry[copyEntryNum].Offset);
                byte[] b = new byte[directory.entry[copyEntryNum].Length];
                fileRead.readBytes(ref b);

                directory.entry[copyEntryNum].Offset = (uint)fileWrite.getPresentPosition();
                fileWrite.writeBytes(b);
            }

            return result;
        }

        /// <summary>
        /// Serializes the directory at the current write position: section id, version and entry
        /// count, then offset, length and type for each entry in list order. Its own offset goes
        /// last as the final 4 bytes, which the no-IMA2 path of writeX3fThumbnailMain reads back at
        /// fileSize - 4.
        /// </summary>
        private EmReturn outDirectory(DirectorySection directory, FileIOReadWrite fileWrite)
        {
            byte[] sec = System.Text.Encoding.ASCII.GetBytes(directory.SectionId);
            fileWrite.writeBytes(sec); //ファイルにディレクトリのID書き込み
            uint sectionVrsn = directory.SectionVersion;
            fileWrite.writeValue(sectionVrsn); //ファイルにバージョン書き込み
            uint entriesNum = directory.EntriesNumber;
            fileWrite.writeValue(entriesNum); //ファイルに項目数書き込み

            // The loop walks the list while the count written above comes from EntriesNumber;
            // callers keep the two equal.
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                uint tmpOffset = entry.Offset;
                fileWrite.writeValue(tmpOffset); //ファイルにオフセットを書き込み
                uint tmpLength = entry.Length;
                fileWrite.writeValue(tmpLength); //ファイルに長さを書き込み
                byte[] tmpType = System.Text.Encoding.ASCII.GetBytes(entry.Type);
                fileWrite.writeBytes(tmpType); //ファイルにタイプを書き込み
            }

            // The header and each entry are counted as 12 bytes, which holds when SectionId and
            // every Type encode to 4 ASCII bytes. Example: a directory started at 5000 with 5
            // entries ends at 5000 + 12 + 60 = 5072, and 5072 - 6*12 = 5000.
            uint directoryOffset = (uint)((uint)fileWrite.getPresentPosition() - (directory.entry.Count + 1) * 4 * 3);
            return fileWrite.writeValue(directoryOffset);

        }

        /// <summary>
        /// Fills ifd with the entries for the first JPEG: size, orientation, resolutions, strip
        /// layout and compression. It also adds zero placeholders for the strip byte count and the
        /// second JPEG's offset and length, which makeThumbnail sets once the layout is known.
        /// RowsPerStrip equals the height, so the image is one strip.
        /// </summary>
        private void makeIfd0th(ImageFileInfo fileInfo, Ifd ifd, ushort usImageWidth, ushort usImageHeight)
        {
            // A08 Width 0th IFD ImageWidth
            IfdEntry entry = null;
            ushort usWork = 0;
            uint ulWork = 0;

            // A08 Width 0th IFD ImageWidth
            entry = new IfdEntry();
            usWork = usImageWidth;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.IMAGEWIDTH;
            ifd.addEntry(entry);

            // A14 Height 0th IFD ImageHeight
            entry = new IfdEntry();
            usWork = usImageHeight;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.IMAGELENGTH;
            ifd.addEntry(entry);

            // A20 0x0112 0th IFD Orientation
            entry = new IfdEntry();
            usWork = 1;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_ORIENTATION;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.Log("TAG_ORIENTATION complete");


            //20160317 サムネイルで解像度もセットするのが良いと指示あり
            //180x180に書き換え
            // A34 0x011A 0th IFD XResolution
            entry = new IfdEntry();
            ulWork = 180;
            entry.Value.Add(ulWork);
            ulWork = 1;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            // valueSize 8 makes chgValueOffset reserve an 8-byte slot for this rational outside
            // the 12-byte entry.
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;//値の型 RATIONAL
            entry.tagId = (uint)EmTiffTagID.TAG_XRESOLUTION;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.Log("TAG_XRESOLUTION complete");

            // A0E 0x011B 0th IFD YResolution
            entry = new IfdEntry();
            ulWork = 180;
            entry.Value.Add(ulWork);
            ulWork = 1;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;//値の型 RATIONAL
            entry.tagId = (uint)EmTiffTagID.TAG_YRESOLUTION;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.Log("TAG_YRESOLUTION complete");

            // A10 0x0128 0th IFD ResolutionUnit
            entry = new IfdEntry();
            usWork = 2;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            // valueSize 0 keeps this value inside the entry, so chgValueOffset skips it.
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_RESOLUTION;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.Log("TAG_RESOLUTION complete");

            // A46 0th IFD StripOffsets 0th_JpegImage_Offset
            entry = new IfdEntry();
            // 8 matches off0thIFD, where the first JPEG starts; makeThumbnail sets the same value
            // again later.
            ulWork = 8;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTiffTagID.STRIPOFFSETS;
            ifd.addEntry(entry);

            // A4D 0th IFD RowsPerStrip
            entry = new IfdEntry();
            usWork = usImageHeight;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTiffTagID.ROWSPERSTRIP;
            ifd.addEntry(entry);

            // A58 0th IFD StripByteCounts 0th_JpegImage_Size
            entry = new IfdEntry();
            ulWork = 0;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTiffTagID.STRIPBYTECOUNTS;
            ifd.addEntry(entry);

            // A64 0x0103 0th IFD Compression
            entry = new IfdEntry();
            usWork = 6;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTiffTagID.COMPRESSION;
            ifd.addEntry(entry);

            // A6A 0x0201 1th IFD JPEGInterchangeFormat
            entry = new IfdEntry();
            ulWork = 0;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_JPEGINTERCHANGEFORMAT;
            ifd.addEntry(entry);

            // A70 0x0202 1th IFD JPEGInterchangeFormatLength
            entry = new IfdEntry();
            ulWork = 0;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;//値の型 LONG
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH;
            ifd.addEntry(entry);
        }

        /// <summary>
        /// Fills ifd with the entries for the second, small JPEG: size, compression, strip offset
        /// and byte count, samples per pixel, resolutions, planar configuration and resolution
        /// unit. The strip offset and byte count start as 8 and 0.
        /// </summary>
        private void makeIfd1th(ImageFileInfo fileInfo, Ifd ifd, ushort usWidth, ushort usHeight)
        {
            // A88 Width 1th IFD ImageWidth
            IfdEntry entry = null;
            ushort usWork = 0;
            uint ulWork = 0;

            // A88 Width 1th IFD ImageWidth
            entry = new IfdEntry();
            usWork = usWidth;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_IMAGEWIDTH;
            ifd.addEntry(entry);

            // A94 Height 1th IFD ImageHeight
            entry = new IfdEntry();
            usWork = usHeight;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_IMAGELENGTH;
            ifd.addEntry(entry);

            // A9A 0x0103 1th IFD Compression
            entry = new IfdEntry();
            usWork = 6;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_COMPRESSION;
            ifd.addEntry(entry);

            // A9E 0x0111 1th IFD StripOffsets 1th_JpegImage_Offset
            entry = new IfdEntry();
            ulWork = 8;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_STRIPOFFSETS;
            ifd.addEntry(entry);

            // AA8 0x0115 1th IFD SamplesPerPixel
            entry = new IfdEntry();
            usWork = 3;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_SAMPLESPERPIXEL;
            ifd.addEntry(entry);

            // AB2 0x0117 1th IFD StripByteCounts 1th_JpegImage_Size
            entry = new IfdEntry();
            ulWork = 0;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はULONGのエントリ数1
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_STRIPBYTECOUNTS;
            ifd.addEntry(entry);

            // ABC 0x011A 1th IFD XResolution
            entry = new IfdEntry();
            ulWork = 180;
            entry.Value.Add(ulWork);
            ulWork = 1;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;//値の型 RATIONAL
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_XRESOLUTION;
            ifd.addEntry(entry);

            // AD6 0x011B 1th IFD YResolution
            entry = new IfdEntry();
            ulWork = 180;
            entry.Value.Add(ulWork);
            ulWork = 1;
            entry.Value.Add(ulWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;//値の型 RATIONAL
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_YRESOLUTION;
            ifd.addEntry(entry);

            // AE0 0x011C 1th IFD PlanarConfiguration
            entry = new IfdEntry();
            usWork = 1;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_PLANARCONFIGURATION;
            ifd.addEntry(entry);

            // AEA 0x0128 1th IFD ResolutionUnit
            entry = new IfdEntry();
            usWork = 2;
            entry.Value.Add(usWork);
            entry.count = 1;	// 後入れの場合はUSHORTのエントリ数1
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;//値の型 SHORT
            entry.tagId = (uint)EmTiffTagID.TAG_1TH_RESOLUTION;
            ifd.addEntry(entry);
        }

        // valueOffsetを格納位置に変更する
        public void chgValueOffset(Ifd ifd, ref uint offsetEnd)
        {
            // Walks the entries in ifd.list order and gives each one with a nonzero valueSize the
            // next free offset, starting at offsetEnd. offsetEnd then moves on by that size, plus
            // one extra byte for ASCII. Entries with valueSize 0 and the MakerNote tag keep their
            // value offsets. Example: starting at 1000, two 8-byte rationals get 1000 and 1008,
            // leaving offsetEnd at 1016.
            foreach (KeyValuePair<uint, IfdEntry> pair in ifd.list)
            {

                IfdEntry entry = pair.Value;

                if (entry.valueSize == 0)
                {
                    continue;
                }

                if (entry.tagId == (uint)EmTiffTagID.TAG_EXIF_MAKERNOTE)
                {
                    continue;
                }
                entry.valueOffset = offsetEnd;
                offsetEnd = (uint)(offsetEnd + entry.valueSize);
                if (entry.fieldType == EmFieldType.ASCII)
                {
                    offsetEnd = offsetEnd + 1;
                }
            }

            return;
        }

        // IFD Arrayに変更する
        // ヘッダ分は入れない
        public void chgIFDtoArray(Ifd ifd, ref byte[] byteArray)
        {
            // Writes the IFD body into byteArray: a 2-byte entry count at 0, then 12 bytes per
            // entry holding tag, field type, count and a 4-byte value. Entries follow ifd.list
            // order and use the machine's byte order through BitConverter. The trailing 4-byte
            // next-IFD pointer is left for the caller. SHORT and LONG take the entry's last value,
            // RATIONAL writes the constant 180, and other types write 0.
            byte[] buffTag = new byte[2];
            byte[] buffFieldType = new byte[2];
            byte[] buffCount = new byte[4];
            byte[] buffValue = new byte[4];
            int tmp = 0;
            ushort us = 0;
            int i = 0;

            us = (ushort)ifd.Count;
            byte[] buffEntryCount = new byte[2];
            BitConverter.GetBytes(us).CopyTo(byteArray, 0);

            foreach (KeyValuePair<uint, IfdEntry> pair in ifd.list)
            {
                IfdEntry entry = pair.Value;
                // Tag ids and field types are truncated to 16 bits.
                buffTag = BitConverter.GetBytes((ushort)entry.tagId);
                buffFieldType = BitConverter.GetBytes((ushort)entry.fieldType);
                buffCount = BitConverter.GetBytes((uint)entry.count);
                foreach (object value in entry.Value)
                {
                    switch (entry.fieldType)
                    {
                        case EmFieldType.SHORT:
                            tmp = (ushort)value;
                            break;
                        case EmFieldType.LONG:
                            tmp = (int)(uint)value;
                            break;
                        case EmFieldType.RATIONAL:
                            tmp = 180;
                            break;
                        default:
                            tmp = 0;
                            break;
                    }
                    buffValue = BitConverter.GetBytes(tmp);

                }

                // Entry i starts at 2 + i*12; for example, the third entry (i = 2) takes bytes 26
                // to 37.
                buffTag.CopyTo(byteArray, i * 12 + 2 + 0);
                buffFieldType.CopyTo(byteArray, i * 12 + 2 + 2);
                buffCount.CopyTo(byteArray, i * 12 + 2 + 4);
                buffValue.CopyTo(byteArray, i * 12 + 2 + 8);

                i++;
            }
            return;

        }
    }
}
