/*
 * Rewrites an image file so it carries a newly made JPEG-in-TIFF thumbnail. The work goes into a
 * side file named after the original plus ".tmp", which replaces the original only when every step
 * succeeds. writeX3fThumbnail retries writeX3fThumbnailMain. That method reads the section
 * directory and picks one of three layouts from the first IMA2 or IMAG entry and the requested
 * EmColor. It copies header bytes and untouched sections to the output and then writes the
 * thumbnail sections. The DirectorySection object is shared state: each helper that writes a
 * section updates that entry's Offset or Length, and outDirectory runs last so the directory at
 * the end of the file matches what precedes it.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Adds thumbnail writing on top of FileIOSaveX3fFile and keeps no fields. Each call works only
    /// on the ImageFileInfo, directory and streams it is given; the one lasting side effect is the
    /// version change upExtendedHeader makes on fileInfo.FileHeader.
    /// </summary>
    public class FileIOSaveX3iFile : FileIOSaveX3fFile
    {
        /// <summary>
        /// Calls writeX3fThumbnailMain up to three times and sleeps 2000 ms after each failed
        /// attempt, including the third. A run that never succeeds therefore waits about 6 seconds
        /// in total before throwing IOException. Because the main method turns exceptions into
        /// EmReturn.NG, a thrown error also leads to a retry. The method returns OK or throws; it
        /// never returns a failure code.
        /// </summary>
        public EmReturn writeX3fThumbnail(ImageFileInfo fileInfo, EmColor color, System.Drawing.Image image)
        {
            EmReturn ret = EmReturn.OK;
            int i = 0;

            for (i = 0; i < 3; i++)
            {
                ret = writeX3fThumbnailMain(fileInfo, color, image);
                if (ret == EmReturn.OK) { break; }
                else
                {
                    Thread.Sleep(2000);
                }
            }
            // i reaches 3 only when no attempt broke out of the loop with OK.
            if (i == 3)
            {
                throw new System.IO.IOException();
            }
            return ret;
        }

        /// <summary>
        /// Performs one full rewrite pass. The input is opened for reading and the .tmp file for
        /// writing, both with the byte order recorded in fileInfo. Every early return and every
        /// exception still runs the finally block, which closes both streams and deletes a leftover
        /// temp file. The original file is therefore replaced only through changeTempToBase, after
        /// outDirectory has succeeded.
        /// </summary>
        public EmReturn writeX3fThumbnailMain(ImageFileInfo fileInfo, EmColor color, System.Drawing.Image image)
        {
            EmReturn ret = EmReturn.OK;
            // The work file sits next to the original with .tmp appended; the finally block
            // removes it whenever it is still present.
            var tmpf = fileInfo.FileName + ".tmp";
            var dortanexFile = new FileIOReadWrite();
            var outputStream = new FileIOReadWrite();
            try
            {
                // ファイル入力ストリームのオープン
                dortanexFile.byteOrder = fileInfo.x3fByteOrder;
                dortanexFile.openRead(fileInfo.FileName);

                // ファイル出力ストリームのオープン
                outputStream.byteOrder = fileInfo.x3fByteOrder;
                DortanexPhotoProUtility.Log("before openWrite");
                outputStream.openWrite(tmpf);

                // SECN情報を読み込む
                DirectorySection directory = new DirectorySection();
                FileIODirectorySection fileDirectory = new FileIODirectorySection();
                // Fills directory with the entries of the input's section directory. Later steps
                // edit these entries in place, and outDirectory writes them back.
                ret = fileDirectory.readX3IDirectorySection(dortanexFile, directory);

                // Only the first IMA2 or IMAG entry decides which of the three layouts below is
                // used.
                var colorEntry = getColorEntry(directory);

                // With no image entry at all, the thumbnail becomes a new last section.
                if (colorEntry == null)
                {
                    uint fileSize = dortanexFile.getFileSize();
                    uint index = 0;
                    // Reads the last 4 bytes of the file as a uint. In the layout outDirectory
                    // writes, that value is where the directory section starts. The new section
                    // therefore takes the old directory's place, and everything before it is kept.
                    ret = dortanexFile.readValue((long)(fileSize - 4), ref index);
                    if (ret != EmReturn.OK) { return ret; }
                    DirectorySectionEntry entryA = new DirectorySectionEntry();
                    entryA.Offset = index;
                    // 28 is only a starting length; outThumbnail_firstV4 replaces it with the real
                    // section length.
                    entryA.Length = 28;
                    entryA.Type = "IMA2";
                    directory.entry.Add(entryA);
                    // outDirectory writes EntriesNumber as the count but writes every item of
                    // directory.entry, so each Add or Insert must be matched by an increment.
                    directory.EntriesNumber++;

                    int entryIdx = (int)directory.EntriesNumber - 1;

                    // The target box is fixed at 1440 by 960, so maxSize is always 1440 here.
                    // makeThumbnail passes it to FileIOUtility.calculationThumbnailImageRatio to
                    // get resizeWidth and resizeHeight.
                    int thumbnailWidth = 1440;
                    int thumbnailHeight = 960;

                    int maxSize = 0;
                    if (thumbnailWidth > thumbnailHeight)
                    {
                        maxSize = thumbnailWidth;
                    }
                    else
                    {
                        maxSize = thumbnailHeight;
                    }

                    int resizeWidth = 0;
                    int resizeHeight = 0;

                    // サムネール画像を作成
                    byte[] thumbnailBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxSize, ref resizeWidth, ref resizeHeight);

                    // In copyHeaderBlock's plain copy path, this copies bytes 0 to entryA.Offset -
                    // 1 unchanged and leaves the output exactly where the entry says the new
                    // section starts. outThumbnail_firstV4 writes at the current position and does
                    // not set Offset itself, so this call has to come first.
                    ret = copyHeaderBlock(fileInfo, dortanexFile, outputStream, entryA.Offset, color);
                    if (ret != EmReturn.OK) { return ret; }

                    ret = outThumbnail_firstV4(directory, entryIdx, dortanexFile, outputStream, thumbnailBuf, resizeWidth, resizeHeight, color);
                    if (ret != EmReturn.OK) { return ret; }
                }
                else
                {
                    // The image type is the int stored 12 bytes into the section.
                    ret = dortanexFile.seek((long)(colorEntry.Offset + 12));
                    if (ret != EmReturn.OK) { return ret; }
                    int imageType = 0;
                    dortanexFile.readValue(ref imageType);

                    // Type 26 with a colour save: a new thumbnail section is inserted before the
                    // existing image section, and that section is then moved after the new one.
                    if (imageType == 26 && color == EmColor.COLOR)
                    {
                        // In the plain copy path everything before the existing image section is
                        // copied, so the new section starts at colorEntry.Offset, which entryA
                        // records.
                        ret = copyHeaderBlock(fileInfo, dortanexFile, outputStream, colorEntry.Offset, color);
                        if (ret != EmReturn.OK) { return ret; }

                        DirectorySectionEntry entryA = new DirectorySectionEntry();
                        entryA.Offset = colorEntry.Offset;
                        entryA.Length = 28;
                        entryA.Type = "IMA2";
                        // Inserting at EntriesNumber - 1 puts the new entry just before the
                        // current last entry, so the former last entry moves to entryIdx + 1.
                        int entryIdx = (int)directory.EntriesNumber - 1;
                        directory.entry.Insert(entryIdx, entryA);
                        directory.EntriesNumber++;

                        int thumbnailWidth = 1440;
                        int thumbnailHeight = 960;

                        int maxSize = 0;
                        if (thumbnailWidth > thumbnailHeight)
                        {
                            maxSize = thumbnailWidth;
                        }
                        else
                        {
                            maxSize = thumbnailHeight;
                        }

                        int resizeWidth = 0;
                        int resizeHeight = 0;

                        // サムネール画像を作成
                        byte[] thumbnailBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxSize, ref resizeWidth, ref resizeHeight);

                        ret = outThumbnail_firstV4(directory, entryIdx, dortanexFile, outputStream, thumbnailBuf, resizeWidth, resizeHeight, color);
                        if (ret != EmReturn.OK) { return ret; }

                        DirectorySectionEntry copiedEntry = new DirectorySectionEntry();
                        // The old section is copied after the new thumbnail; copySection records
                        // where it landed in copiedEntry.
                        ret = copySection(dortanexFile, outputStream, colorEntry, copiedEntry, false);
                        if (ret != EmReturn.OK) { return ret; }
                        // Only the entry right after the inserted one takes the copied section's
                        // new position.
                        directory.entry[entryIdx + 1].Offset = copiedEntry.Offset;
                    }
                    else
                    {
                        // All other cases: the width and height at +16 and +20 are read, but the
                        // fixed 1440 by 960 box below replaces them.
                        ret = dortanexFile.seek((long)(colorEntry.Offset + 16));
                        if (ret != EmReturn.OK) { return ret; }
                        int thumbnailWidth = 0;
                        ret = dortanexFile.readValue(ref thumbnailWidth);
                        if (ret != EmReturn.OK) { return ret; }
                        int thumbnailHeight = 0;
                        ret = dortanexFile.readValue(ref thumbnailHeight);
                        if (ret != EmReturn.OK) { return ret; }

                        thumbnailWidth = 1440;
                        thumbnailHeight = 960;

                        int maxSize = 0;
                        if (thumbnailWidth > thumbnailHeight)
                        {
                            maxSize = thumbnailWidth;
                        }
                        else
                        {
                            maxSize = thumbnailHeight;
                        }

                        int resizeWidth = 0;
                        int resizeHeight = 0;

                        // サムネール画像を作成
                        byte[] thumbnailBuf = makeThumbnail(fileInfo, image, image.Width, image.Height, maxSize, ref resizeWidth, ref resizeHeight);

                        // copyHeaderBlock can raise fileInfo.FileHeader.version in its rewrite
                        // path, so the value before and after is logged. Here it copies only up to
                        // the first entry's offset; copyDataBlock copies the sections themselves.
                        uint versionBefore = fileInfo.FileHeader.version;
                        ret = copyHeaderBlock(fileInfo, dortanexFile, outputStream, directory.entry[0].Offset, color);
                        if (ret != EmReturn.OK) { return ret; }
                        uint versionAfter = fileInfo.FileHeader.version;
                        DortanexPhotoProUtility.Log("version changed from:" + versionBefore + " to:" + versionAfter);

                        bool isUpdated = false;
                        uint offsetIMA2 = colorEntry.Offset;
                        // The first image section's type at +12 is read again, and the read
                        // position is restored so later reads continue where copyHeaderBlock
                        // stopped.
                        long inputStreamCurpos = dortanexFile.getPresentPosition();
                        dortanexFile.seek((long)(offsetIMA2 + 12));
                        byte[] imageTypeBuf = new byte[4];
                        dortanexFile.readBytes(ref imageTypeBuf);
                        dortanexFile.seek(inputStreamCurpos);
                        int thumbnailType = BitConverter.ToInt32(imageTypeBuf, 0);
                        int ima2Count = directory.countIma2();

                        // A monochrome save of a file with one image section of type 25 or 18 gets
                        // a second image entry. It is placed right after the first section in the
                        // input layout, and its offset is recomputed after copyDataBlock.
                        if (color == EmColor.MONOCHROME && ima2Count == 1)
                        {
                            if (thumbnailType == 25 || thumbnailType == 18)
                            {
                                DirectorySectionEntry monoEntry = new DirectorySectionEntry();
                                monoEntry.Offset = colorEntry.Offset + colorEntry.Length;
                                monoEntry.Length = 28;
                                monoEntry.Type = colorEntry.Type;
                                directory.entry.Add(monoEntry);
                                directory.EntriesNumber++;
                            }
                        }

                        // copyDataBlock may move entryIdx to the image entry that should receive
                        // the thumbnail. When its scan finds no match, entryIdx stays at the last
                        // entry.
                        int entryIdx = (int)directory.EntriesNumber - 1;
                        ret = copyDataBlock(directory, dortanexFile, outputStream, color, fileInfo, ref entryIdx, isUpdated);
                        if (ret != EmReturn.OK) { return ret; }

                        // The last entry is placed right after the entry before it, using that
                        // entry's Offset and Length as updated by copyDataBlock. For example, a
                        // previous entry at 5000 with length 2048 gives 7048.
                        directory.entry[(int)directory.EntriesNumber - 1].Offset = directory.entry[(int)directory.EntriesNumber - 2].Offset
                                                                                 + directory.entry[(int)directory.EntriesNumber - 2].Length;

                        // offsetIMA2 is still the input offset of the first image section;
                        // outThumbnai uses it as the source of the 16-byte section header.
                        ret = outThumbnai(directory, entryIdx, dortanexFile, outputStream, thumbnailBuf, resizeWidth, resizeHeight, color, ima2Count, isUpdated, offsetIMA2);
                        if (ret != EmReturn.OK) { return ret; }

                        // For colour saves, the second image section, if any, is written after the
                        // new thumbnail.
                        if (color == EmColor.COLOR)
                        {
                            ret = outMonoThumbnai(directory, dortanexFile, outputStream);
                            if (ret != EmReturn.OK) { return ret; }
                        }
                    }
                }

                // ret is OK whenever control reaches here, because each branch above returns early
                // on any failure it checks.
                if (ret == EmReturn.OK)
                {
                    ret = outDirectory(directory, outputStream);
                    if (ret == EmReturn.OK)
                    {
                        // Both streams are closed before the rename so the temp file can replace
                        // the original; the finally block closes them a second time.
                        dortanexFile.close();
                        outputStream.close();
                        DortanexPhotoProUtility.Log("after close");
                        // A failed rename reports NG, and the finally block then deletes the temp
                        // file if it is still there.
                        if (DortanexPhotoProUtility.changeTempToBase(tmpf, fileInfo.FileName) == false)
                        {
                            ret = EmReturn.NG;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including ones from image handling, ends in NG, which
                // writeX3fThumbnail treats as a reason to retry.
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                ret = EmReturn.NG;
            }
            finally
            {
                dortanexFile.close();
                outputStream.close();
                // working fileの削除
                if (File.Exists(tmpf) == true)
                {
                    // Removes the working file on every failure path; File.Exists covers the case
                    // where the rename already moved it.
                    File.Delete(tmpf);
                }
            }

            return ret;
        }

        #region Private Mthod
        /// <summary>
        /// Returns the first entry whose type is IMA2 or IMAG, or null when there is none. cnt
        /// never passes 1 because the method returns on the first match.
        /// </summary>
        private DirectorySectionEntry getColorEntry(DirectorySection directory)
        {
            int cnt = 0;
            for (int i = 0; i < directory.entry.Count; i++)
            {
                if (directory.entry[i].Type == "IMA2" || directory.entry[i].Type == "IMAG")
                {
                    cnt++;
                    if (cnt == 1)
                    {
                        return directory.entry[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the thumbnail payload, a TIFF stream laid out as main JPEG, IFD0, IFD1 and a
        /// smaller JPEG. All offsets are measured as if the buffer started at stream offset 8.
        /// resizeWidth and resizeHeight are returned to the caller, which writes them into the
        /// section header next to the returned bytes.
        /// </summary>
        private unsafe byte[] makeThumbnail(ImageFileInfo fileInfo, System.Drawing.Image image,
            int imageWidth, int imageHeight, int maxSize,
            ref int resizeWidth, ref int resizeHeight)
        {
            //Jpegデータの作成
            DortanexPhotoProUtility.Log("base thumbnailSize with AspectRatio width:" + imageWidth + " height:" + imageHeight);

            // Everything below uses resizeWidth and resizeHeight from this call. IFD0 stores them
            // as SHORT, so they are cast to ushort.
            FileIOUtility.calculationThumbnailImageRatio(maxSize, imageWidth, imageHeight, ref resizeWidth, ref resizeHeight, true);

            uint offset0thJPEG = 8;//0thのJPEGオフセット
            uint offset0thEnd = 0;//0th終了オフセット
            uint offset1thDirStart = 0;//1th開始オフセット
            uint offset1thDirEnd = 0;//1th終了オフセット
            uint offset1thtDataEnd = 0;//1thデータ領域終了オフセット
            uint offsetThumbnailwStart = 0;//サムネイルデータ開始オフセット
            uint offsetThumbnailwEnd = 0;//サムネイルデータ終了オフセット

            //IFD0の構成を作成する
            Ifd ifd0th = new Ifd();
            Ifd ifd1th = new Ifd();
            makeIfd0th(fileInfo, ifd0th, (ushort)resizeWidth, (ushort)resizeHeight);

            //IFD1の構成を作成する
            ushort w1th = 160;
            ushort h1th = 120;
            // The small image has 160 on its long side and the other side scaled to match. For
            // example, 1440 by 960 gives 160 by 106 (160*960/1440 = 106.7, truncated), and 960 by
            // 1440 gives 106 by 160. A square image gives 160 by 160.
            if (resizeWidth < resizeHeight)
            {
                h1th = w1th;
                w1th = (ushort)((float)h1th * resizeWidth / resizeHeight);
            }
            else
            {
                h1th = (ushort)((float)w1th * resizeHeight / resizeWidth);
            }

            makeIfd1th(fileInfo, ifd1th, w1th, h1th);

            //イメージを指定したサイズで縮小する
            System.Drawing.Image thumbnailImage = image.GetThumbnailImage(resizeWidth,
                                                        resizeHeight,
                                                        new System.Drawing.Image.GetThumbnailImageAbort(thumbnailCallback),
                                                        IntPtr.Zero);

            byte[] jpegImage;
            // With SaveJpgTiff set, the first and third bytes of every 24-bit pixel are swapped in
            // place, which exchanges the red and blue channels before JPEG encoding. Each row
            // starts at y * Stride and only Width * 3 bytes are touched, so row padding is left
            // alone.
            if (fileInfo.SaveJpgTiff == true)
            {
                BitmapData bmpData = null;
                bmpData = ((Bitmap)thumbnailImage).LockBits(new Rectangle(0, 0, thumbnailImage.Width, thumbnailImage.Height),
                            ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

                int index = 0;
                int offset = 0;
                byte tmp = 0;
                for (int y = 0; y < bmpData.Height; y++)
                {
                    offset = y * (bmpData.Stride);
                    for (int x = 0; x < bmpData.Width * 3; x = x + 3)
                    {
                        index = offset + x;
                        tmp = ((byte*)bmpData.Scan0)[index];
                        ((byte*)bmpData.Scan0)[index] = ((byte*)bmpData.Scan0)[index + 2];
                        ((byte*)bmpData.Scan0)[index + 2] = tmp;
                    }
                }
                ((Bitmap)thumbnailImage).UnlockBits(bmpData);
                bmpData = null;
            }

            MemoryStream ms = new MemoryStream();
            // The thumbnail is encoded with GDI+'s JPEG encoder using default settings. Its byte
            // length fixes every later offset.
            thumbnailImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            jpegImage = ms.ToArray();
            ms.Dispose();
            ms.Close();
            ms = null;

            // For example, a 200000-byte JPEG occupies offsets 8 to 200007, so offset0thEnd is
            // 200008.
            offset0thEnd = offset0thJPEG + (uint)jpegImage.Length;


            //データ領域のオフセットの調整
            offset1thDirStart = (uint)(offset0thEnd + ifd0th.Count * 12 + 2 + 4);
            // IFD0 follows the main JPEG directly and takes 12 bytes per entry plus a 2-byte count
            // and a 4-byte next-IFD offset. With the 11 entries makeIfd0th adds, that is 138
            // bytes, so offset0thEnd 200008 gives 200146 before this call. chgValueOffset takes
            // that position by reference, and the result is used as the start of IFD1.
            chgValueOffset(ifd0th, ref offset1thDirStart);
            DortanexPhotoProUtility.Log("chgValueOffset complete off0thDataEnd:" + offset1thDirStart);

            offset1thDirEnd = offset1thDirStart;
            // IFD1 starts at offset1thDirStart and, with the 10 entries from makeIfd1th, spans 126
            // bytes. chgValueOffset is then given the position just past IFD1, and its result
            // becomes the small JPEG's start.
            offset1thtDataEnd = offset1thDirStart + (uint)(ifd1th.Count * 12 + 2 + 4);
            DortanexPhotoProUtility.Log("*** Save JPEG **** before chgValueOffset off1thtDataEnd:" + offset1thtDataEnd);
            chgValueOffset(ifd1th, ref offset1thtDataEnd);
            DortanexPhotoProUtility.Log("*** Save JPEG **** after chgValueOffset off1thtDataEnd:" + offset1thtDataEnd);

            // jpeg読み込み
            MemoryStream ms2 = new MemoryStream();
            // The small image is scaled from the already reduced and possibly channel-swapped
            // thumbnail, not from the source image.
            System.Drawing.Image smallImage = thumbnailImage.GetThumbnailImage(w1th,
                                                        h1th,
                                                        new System.Drawing.Image.GetThumbnailImageAbort(thumbnailCallback),
                                                        IntPtr.Zero);
            smallImage.Save(ms2, System.Drawing.Imaging.ImageFormat.Jpeg);
            smallImage.Dispose();
            var thumbJpgBuf = ms2.ToArray();
            ms2.Close();
            ms2.Dispose();
            ms2 = null;

            // サムネールのデータ領域のオフセットの調整
            uint thumbnailLen = 0;
            // The small JPEG's slot is rounded up to a multiple of 4: 5123 bytes gives 5124, and
            // 5124 stays 5124. The length tag records the rounded value.
            if (thumbJpgBuf.Length % 4 > 0)
            {
                thumbnailLen = (uint)(thumbJpgBuf.Length / 4 * 4 + 4);
            }
            else
            {
                thumbnailLen = (uint)thumbJpgBuf.Length;
            }

            byte[] thumbnailPadding = new byte[thumbnailLen - thumbJpgBuf.Length];

            // サムネールのデータ領域のオフセットの調整
            offsetThumbnailwStart = offset1thtDataEnd;
            offsetThumbnailwEnd = offset1thtDataEnd + thumbnailLen;

            // These tag values can be filled in only now, once every offset is known;
            // chgIFDtoArray later serialises ifd0th with them. StripOffsets gets 8, the start of
            // the main JPEG.
            ifd0th.setTagValue(Dortanex.PhotoPro.Common.EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, offsetThumbnailwStart);
            DortanexPhotoProUtility.Log("*** Save JPEG *** offThumbnailwStart:" + offsetThumbnailwStart);

            ifd0th.setTagValue(Dortanex.PhotoPro.Common.EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, thumbnailLen);
            DortanexPhotoProUtility.Log("*** Save JPEG *** thumbnailLen:" + thumbnailLen);

            ifd0th.setTagValue(Dortanex.PhotoPro.Common.EmTagID.TAG_STRIPOFFSETS, offset0thJPEG);

            ifd0th.setTagValue(Dortanex.PhotoPro.Common.EmTagID.TAG_STRIPBYTECOUNTS, (uint)jpegImage.Length);

            // The size terms reduce to offset1thtDataEnd + thumbnailLen. This covers everything
            // written below, since the last write ends at offset1thtDataEnd - 8 plus the small
            // JPEG's length.
            byte[] tiffStreamData = new byte[(int)offset0thJPEG + jpegImage.Length + (int)(thumbnailLen) + (int)(offset1thtDataEnd - offset1thDirEnd) + (int)(offset1thDirStart - offset0thEnd)];
            // Offsets count from 8 bytes before the buffer: the main JPEG starts the section data,
            // where the readers decode it, at strip offset offset0thJPEG.
            int idx = 0;


            //
            // TIFF出力バッファに0th JPEG Interchange Formatのデータを出力する
            // 
            jpegImage.CopyTo(tiffStreamData, idx);
            // idx is a buffer index, so it always equals a stream offset minus 8.
            idx += jpegImage.Length;
            jpegImage = null;

            // 0thIFD 12bytにエントリ数と次IFDへのオフセットを加算して出力する
            var bufB = new byte[((int)(ifd0th.Count) * 12) + 2 + 4];
            // chgIFDtoArray fills bufB from ifd0th, which must already hold the final tag values
            // set above.
            chgIFDtoArray(ifd0th, ref bufB);

            // The last 4 bytes of each IFD block are overwritten with the value shown here before
            // the block is copied out: IFD0 points at IFD1, and IFD1 ends the chain with 0.
            var nextOffset = BitConverter.GetBytes(offset1thDirStart);
            nextOffset.CopyTo(bufB, bufB.Length - 4);
            bufB.CopyTo(tiffStreamData, idx);
            // idx jumps to IFD1's position. The bytes between the end of IFD0 and
            // offset1thDirStart are not written in this method and keep the array's zero fill.
            idx = (int)(offset1thDirStart - offset0thJPEG);
            bufB = null;

            var bufC = new byte[((int)ifd1th.Count * 12) + 2 + 4];
            chgIFDtoArray(ifd1th, ref bufC);

            var cur = BitConverter.GetBytes((uint)0);
            cur.CopyTo(bufC, bufC.Length - 4);
            bufC.CopyTo(tiffStreamData, idx);
            // Likewise, the small JPEG goes to offsetThumbnailwStart - 8. The slack up to the
            // rounded thumbnailLen stays zero.
            idx = (int)(offsetThumbnailwStart - offset0thJPEG);
            bufC = null;

            //1th JPEG Interchange Formatのデータを出力する
            thumbJpgBuf.CopyTo(tiffStreamData, idx);
            idx += thumbJpgBuf.Length;
            thumbnailImage.Dispose();
            thumbnailImage = null;

            return tiffStreamData;
        }

        /// <summary>
        /// Abort callback passed to GetThumbnailImage; returning false never asks the scaling to
        /// stop.
        /// </summary>
        public bool thumbnailCallback()
        {
            return false;
        }

        //x3fから特定のバイナリをコピーする処理
        private EmReturn copyHeaderBlock(ImageFileInfo fileInfo,
                            FileIOReadWrite fileRead,
                            FileIOReadWrite fileWrite,
                            uint offsetIMA2,
                            EmColor color)
        {
            // Writes the start of the output file and leaves the output positioned for the next
            // section. When fileInfo.version is at most 196608, the sensor ID is "F20" and the
            // save is monochrome, the header and extended header are rewritten block by block.
            // Otherwise the first offsetIMA2 bytes are copied unchanged from the input, which
            // leaves the output at offset offsetIMA2.
            EmReturn ret = EmReturn.OK;
            string SensorId = null;
            fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref SensorId);
            if (fileInfo.version <= 196608u
                && SensorId == "F20"
                && color == EmColor.MONOCHROME)
            {
                // upHeader has to run first because it leaves the input just past the first 40
                // bytes, where upExtendedHeader continues reading.
                ret = upHeader(fileRead, fileWrite);
                ret = upExtendedHeader(fileRead, fileWrite, fileInfo);
            }
            else
            {
                ret = fileRead.seek(0);
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)offsetIMA2);
            }

            return ret;
        }

        //ヘッダブロックを書き換える処理
        private EmReturn upHeader(FileIOReadWrite fileRead,
                                    FileIOReadWrite fileWrite)
        {
            // Copies the first 40 bytes with bytes 4 to 7 set to 1, 0, 3, 0. Read as a
            // little-endian uint, these equal 196609, the version upExtendedHeader stores in
            // fileInfo. The input is left at offset 40.
            EmReturn ret = EmReturn.OK;
            byte[] header = new byte[40];

            ret = fileRead.seek(0);
            ret = fileRead.readBytes(ref header);
            //バイナリの編集
            header[4] = 1;
            header[5] = 0;
            header[6] = 3;
            header[7] = 0;
            ret = fileWrite.writeBytes(header);

            return ret;
        }

        //拡張ヘッダブロックを書き換える処理
        private EmReturn upExtendedHeader(FileIOReadWrite fileRead,
                                            FileIOReadWrite fileWrite,
                                            ImageFileInfo fileInfo)
        {
            // Copies the blocks after the 40-byte header, with a layout chosen by
            // fileInfo.FileHeader.version. For 131073 and 131074 it reads 192 bytes and writes
            // 384: each block read is followed by a zero block of the same size, and an extra
            // 32-byte zero block follows the first one. For 131075 it reads 224 bytes and writes
            // 352. For 196608 it copies 384 bytes unchanged. Any other version writes nothing.
            EmReturn ret = EmReturn.OK;
            byte[] bytesExtHeader = new byte[32];
            byte[] header = new byte[32];

            for (int i = 0; i < 32; i++)
            {
                bytesExtHeader[i] = 0;
                header[i] = 0;
            }


            var buffer32 = new byte[32];
            var buffer128 = new byte[128];
            var buffer64 = new byte[64];
            var buffer256 = new byte[256];

            uint version = fileInfo.FileHeader.version;

            switch (version)
            {
                case 131073:
                case 131074:
                    fileRead.readBytes(ref bytesExtHeader);
                    fileWrite.writeBytes(bytesExtHeader);
                    fileWrite.writeBytes(header);

                    fileRead.readBytes(ref buffer32);
                    fileWrite.writeBytes(buffer32);
                    //２バイト情報をOFFに変更する
                    for (int index = 0; index < 32; index++)
                    {
                        buffer32[index] = 0;
                    }
                    fileWrite.writeBytes(buffer32);

                    fileRead.readBytes(ref buffer128);
                    fileWrite.writeBytes(buffer128);
                    //４バイト情報をOFFに変更する
                    for (int index = 0; index < 128; index++)
                    {
                        buffer128[index] = 0;
                    }
                    fileWrite.writeBytes(buffer128);

                    break;
                case 131075:
                    fileRead.readBytes(ref bytesExtHeader);
                    fileWrite.writeBytes(bytesExtHeader);

                    fileRead.readBytes(ref header);
                    fileWrite.writeBytes(header);

                    fileRead.readBytes(ref buffer32);
                    fileWrite.writeBytes(buffer32);

                    //２バイト情報をOFFに変更する
                    for (int index = 0; index < 32; index++)
                    {
                        buffer32[index] = 0;
                    }
                    fileWrite.writeBytes(buffer32);

                    fileRead.readBytes(ref buffer128);
                    fileWrite.writeBytes(buffer128);

                    //４バイト情報をOFFに変更する
                    for (int index = 0; index < 128; index++)
                    {
                        buffer128[index] = 0;
                    }
                    fileWrite.writeBytes(buffer128);

                    break;
                case 196608:
                    fileRead.readBytes(ref bytesExtHeader);
                    fileWrite.writeBytes(bytesExtHeader);
                    fileRead.readBytes(ref header);
                    fileWrite.writeBytes(header);
                    fileRead.readBytes(ref buffer64);
                    fileWrite.writeBytes(buffer64);
                    fileRead.readBytes(ref buffer256);
                    fileWrite.writeBytes(buffer256);
                    break;
                default:
                    break;
            }

            // Versions below 196609 are raised to 196609 on fileInfo itself. This is the change
            // writeX3fThumbnailMain logs, and fileInfo keeps the new value after this method
            // returns.
            if (fileInfo.FileHeader.version < 196609u)
            {
                DortanexPhotoProUtility.Log("-*/*-*/*- convert from:" + fileInfo.FileHeader.version + " to:0x00030000");
                fileInfo.FileHeader.version = 196609u;
            }

            return ret;
        }

        //数字データ本体をコピーする処理
        private EmReturn copyDataBlock(DirectorySection directory,
                                       FileIOReadWrite fileRead,
                                       FileIOReadWrite fileWrite,
                                       EmColor color,
                                       ImageFileInfo fileInfo,
                                       ref int entryIdx,
                                       bool isUpdated)
        {
            // Decides how many leading entries to copy and which entry receives the thumbnail. It
            // then copies entries 0 to cntEntry - 1 to the output and rewrites each entry's
            // Offset. A colour save stops at the first image entry. A monochrome save stops at the
            // first image entry for type 26, one entry later for type 25, and otherwise at the
            // second image entry. For example, with two other entries, an IMA2 of type 25 and an
            // appended IMA2, cntEntry is 3 and entryIdx becomes 3.
            EmReturn ret = EmReturn.OK;
            int cntEntry = 0;
            int idxIMA2 = 0;
            int idx = 0;


            for (idx = 0; idx < directory.entry.Count; idx++)
            {
                if (directory.entry[idx].Type == "IMA2" || directory.entry[idx].Type == "IMAG")
                {
                    idxIMA2++;
                    if (color == EmColor.COLOR)
                    {
                        cntEntry = idx;
                        entryIdx = idx;
                        break;
                    }

                    if (idxIMA2 == 1)
                    {
                        uint jpegStart = directory.entry[idx].Offset;
                        var inputStreamCurpos = fileRead.getPresentPosition();
                        // The type lookup restores the read position afterwards, so sequential
                        // reads are not disturbed.
                        fileRead.seek(jpegStart + 12);
                        byte[] imageType = new byte[4];

                        fileRead.readBytes(ref imageType);
                        fileRead.seek(inputStreamCurpos);

                        int resultType = BitConverter.ToInt32(imageType, 0);
                        if (resultType == 26)
                        {
                            cntEntry = idx;
                            entryIdx = idx;
                            break;
                        }
                        else if (resultType == 25)
                        {
                            cntEntry = idx + 1;
                            entryIdx = idx + 1;
                            break;
                        }
                    }
                    else if (idxIMA2 == 2)
                    {
                        cntEntry = idx;
                        entryIdx = idx;
                        break;
                    }
                }
            }

            // If the scan never broke out, cntEntry is 0, nothing is copied and entryIdx keeps the
            // caller's value. Otherwise sections are written back to back in directory order.
            for (idx = 0; idx < cntEntry; idx++)
            {
                var directoryHED = directory.entry[idx];
                var newHed = new DirectorySectionEntry();
                ret = copySection(fileRead, fileWrite, directoryHED, newHed, isUpdated);
                directoryHED.Offset = newHed.Offset;
            }
            return ret;
        }

        //数字データ本体をコピーする処理
        private EmReturn copySection(FileIOReadWrite fileRead,
                                      FileIOReadWrite fileWrite,
                                      DirectorySectionEntry entryOld,
                                      DirectorySectionEntry entryNew,
                                      bool isUpdated)
        {
            // Copies entryOld.Length bytes of one section from the input to the current output
            // position. entryNew receives that position, the same length and the same type, and
            // the caller decides where to store them.
            EmReturn ret = EmReturn.OK;

            entryNew.Offset = (uint)fileWrite.getPresentPosition();
            entryNew.Length = entryOld.Length;
            entryNew.Type = entryOld.Type;
            if (isUpdated == true)
            {
                //補正済み
                fileRead.seek(entryOld.Offset - 160);//IMA2 A+0
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }
            else
            {
                //未補正
                fileRead.seek(entryOld.Offset);//IMA2 A+160
                FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
            }

            return ret;
        }

        //サムネール情報を出力する処理
        private EmReturn outThumbnai(DirectorySection directory,
                                        int entryIdx,
                                        FileIOReadWrite fileRead,
                                        FileIOReadWrite fileWrite,
                                        byte[] thumbnailBuf,
                                        int width,
                                        int height,
                                        EmColor color,
                                        int iIMA2Count,
                                        bool isUpdated,
                                        uint offset)
        {
            // Writes the thumbnail section and sets directory.entry[entryIdx].Length to data plus
            // padding plus 28, which is the 16-byte header and three 4-byte fields for width,
            // height and data length. A colour save writes at the current output position; a
            // monochrome save first seeks the output to entryIdx's Offset.
            EmReturn ret = EmReturn.OK;
            if (color == EmColor.COLOR)
            {
                // The 16-byte header comes from the input's first image section. If its type
                // field, the last 4 bytes written, is 18, the output copy is changed to 25.
                fileRead.seek(offset);//IMA2 A+0
                byte[] header = new byte[16];
                fileRead.readBytes(ref header);
                fileWrite.writeBytes(header);

                byte[] bytesIMAGE = new byte[4];
                long offsetA = fileWrite.getPresentPosition();
                fileWrite.seek(offsetA - 4);
                fileWrite.readBytes(ref bytesIMAGE);
                fileWrite.seek(offsetA);
                int resultType = BitConverter.ToInt32(bytesIMAGE, 0);
                if (resultType == 18)
                {
                    fileWrite.seek(offsetA - 4);
                    resultType = 25;
                    bytesIMAGE = BitConverter.GetBytes(resultType);
                    fileWrite.writeBytes(bytesIMAGE);
                }

                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);
                fileWrite.writeBytes(thumbnailBuf);

                int curpos = (int)fileWrite.getPresentPosition();
                // Pads with zero bytes up to the next multiple of 4 of the absolute file position.
                // At position 1030 this is 4 - 2 = 2 bytes; at 1032 the result 4 becomes 0.
                int padding = 4 - curpos % 4;
                if (padding == 4)
                {
                    padding = 0;
                }
                byte[] padBuf = new byte[1];
                padBuf[0] = 0;

                for (int i = 0; i < padding; i++)
                {
                    fileWrite.writeBytes(padBuf);
                }

                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + padding + 28);
            }
            else
            {
                byte[] header = new byte[16];
                // With one image section, the header comes from the input. Types 25 and 18 are
                // relabelled 26, type 26 is kept, and any other type leaves the header as 16 zero
                // bytes.
                if (iIMA2Count == 1)
                {
                    uint offsetIMA2 = offset;
                    uint jpegStart = offset;
                    fileRead.seek(jpegStart + 12);
                    byte[] imageType = new byte[4];
                    fileRead.readBytes(ref imageType);
                    int resultType = BitConverter.ToInt32(imageType, 0);
                    if (resultType == 25
                        || resultType == 18)
                    {
                        fileRead.seek(offsetIMA2);//IMA2 A
                        fileRead.readBytes(ref header);

                        int resultTypeJpd = 26;
                        byte[] bytesIMAGE = BitConverter.GetBytes(resultTypeJpd);
                        bytesIMAGE.CopyTo(header, 12);
                    }
                    else if (resultType == 26)
                    {
                        //JPEGサムネール　アプリで付加されたパターン
                        jpegStart = offsetIMA2;
                        fileRead.seek(jpegStart);//IMA2 A+0
                        fileRead.readBytes(ref header);
                    }
                    else
                    {
                        jpegStart = offsetIMA2;
                        fileRead.seek(jpegStart + 12);
                        fileRead.readBytes(ref imageType);
                        resultType = BitConverter.ToInt32(imageType, 0);
                        if (resultType == 25
                            || resultType == 26
                            || resultType == 18)
                        {
                            jpegStart = offsetIMA2;
                            fileRead.seek(jpegStart);//IMA2 A+0
                            fileRead.readBytes(ref header);
                        }
                    }
                }
                else
                {
                    // With more image sections, the header is read back from the output, from the
                    // entry before entryIdx, which copyDataBlock has already written there; type
                    // 18 becomes 26.
                    fileWrite.seek(directory.entry[entryIdx - 1].Offset);
                    fileWrite.readBytes(ref header);
                    int jpegType = BitConverter.ToInt32(header, 12);
                    if (jpegType == 18)
                    {
                        jpegType = 26;
                        byte[] bytesIMAGE = BitConverter.GetBytes(jpegType);
                        bytesIMAGE.CopyTo(header, 12);
                    }
                }

                // writeX3fThumbnailMain set entryIdx's Offset to the end of the previous entry, so
                // this seek places the section right after the copied data.
                fileWrite.seek(directory.entry[entryIdx].Offset);
                fileWrite.writeBytes(header);

                fileWrite.writeValue(width);
                fileWrite.writeValue(height);
                fileWrite.writeValue(thumbnailBuf.Length);
                fileWrite.writeBytes(thumbnailBuf);

                int curpos = (int)fileWrite.getPresentPosition();
                int padding = 4 - curpos % 4;
                if (padding == 4)
                {
                    padding = 0;
                }
                byte[] padBuf = new byte[1];
                padBuf[0] = 0;
                for (int i = 0; i < padding; i++)
                {
                    fileWrite.writeBytes(padBuf);
                }

                directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + padding + 28);
            }

            return ret;
        }

        //1版のサムネール情報を出力する処理
        private EmReturn outThumbnail_firstV4(DirectorySection directory,
                                        int entryIdx,
                                        FileIOReadWrite fileRead,
                                        FileIOReadWrite fileWrite,
                                        byte[] thumbnailBuf,
                                        int width,
                                        int height,
                                        EmColor color)
        {
            // Writes a complete new thumbnail section at the output's current position. It
            // contains the ASCII id SECi, version 2097152, entry count 2, image type 25 for colour
            // or 26 for monochrome, then width, height, data length, the data and zero padding.
            // The seek on fileRead has no effect on where the output is written. For example, a
            // 30002-byte payload written from offset 1000 ends at 31030, so 2 padding bytes follow
            // and Length becomes 30032.
            EmReturn ret = EmReturn.OK;
            fileRead.seek(directory.entry[entryIdx].Offset); //IMA2 A+0
            byte[] bytesSECI = new byte[4];

            string secIID = "SECi";
            bytesSECI = Encoding.ASCII.GetBytes(secIID);
            fileWrite.writeBytes(bytesSECI);

            uint secIVersion = 2097152u;
            fileWrite.writeValue(secIVersion);

            uint imageEntriesNumber = 2u;
            fileWrite.writeValue(imageEntriesNumber);

            uint imageType = 25u;
            if (color == EmColor.MONOCHROME)
            {
                imageType = 26u;
            }
            fileWrite.writeValue(imageType);
            fileWrite.writeValue(width);
            fileWrite.writeValue(height);

            fileWrite.writeValue(thumbnailBuf.Length);
            fileWrite.writeBytes(thumbnailBuf);

            int curpos = (int)fileWrite.getPresentPosition();
            int padding = 4 - curpos % 4;
            if (padding == 4)
            {
                padding = 0;
            }
            byte[] padBuf = new byte[1];
            padBuf[0] = 0;
            for (int i = 0; i < padding; i++)
            {
                fileWrite.writeBytes(padBuf);
            }

            directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + padding + 28);

            return ret;
        }

        //モノクロサムネール情報を出力する処理
        private EmReturn outMonoThumbnai(DirectorySection directory,
                                            FileIOReadWrite fileRead,
                                            FileIOReadWrite fileWrite)
        {
            // Finds the second IMA2 or IMAG entry; when there is none, entryIdx stays 0 and
            // nothing is written. Anything it writes goes to the current output position, so it
            // must run after outThumbnai.
            EmReturn ret = EmReturn.OK;
            int cnt = 0;
            int entryIdx = 0;
            for (int idx = 0; idx < directory.entry.Count; idx++)
            {
                if (directory.entry[idx].Type == "IMA2" || directory.entry[idx].Type == "IMAG")
                {
                    cnt++;
                    if (cnt == 2)
                    {
                        entryIdx = idx;
                        break;
                    }
                }
            }

            if (entryIdx == 0)
            {
                return EmReturn.OK;
            }

            // A length of 0 means a 28-byte stub is written: the 16-byte header copied from the
            // previous entry's section in the output, then three zero uints for width, height and
            // data length.
            if (directory.entry[entryIdx].Length == 0)
            {
                //モノクロサムネール情報なし
                directory.entry[entryIdx].Offset = (uint)fileWrite.getPresentPosition();
                directory.entry[entryIdx].Length = 28;
                directory.entry[entryIdx].Type = directory.entry[entryIdx - 1].Type;

                // The write position is saved before the header is read back from the output and
                // restored afterwards, so the stub lands at the Offset just recorded.
                long presentWPosition = fileWrite.getPresentPosition();
                fileWrite.seek(directory.entry[entryIdx - 1].Offset);

                byte[] headerBuf = new byte[16];
                fileWrite.readBytes(ref headerBuf);

                uint padding = 0;

                fileWrite.seek(presentWPosition);
                fileWrite.writeBytes(headerBuf);
                fileWrite.writeValue(padding);
                fileWrite.writeValue(padding);
                fileWrite.writeValue(padding);
            }
            else
            {
                // Otherwise the existing section is read whole into memory from the input and
                // appended unchanged at its new Offset.
                fileRead.seek(directory.entry[entryIdx].Offset);
                byte[] outputbuf = new byte[directory.entry[entryIdx].Length];
                fileRead.readBytes(ref outputbuf);

                directory.entry[entryIdx].Offset = (uint)fileWrite.getPresentPosition();
                fileWrite.writeBytes(outputbuf);
            }

            return ret;
        }

        //ディレクトリを出力する処理
        private EmReturn outDirectory(DirectorySection directory,
                                     FileIOReadWrite fileWrite)
        {
            // Appends the directory: SectionId, version and entry count, then offset, length and
            // type for each entry, then a uint giving the directory's own start. That start is
            // found by stepping back 12 bytes per entry plus 12 for the header, which assumes
            // SectionId and each Type are 4 ASCII bytes. For example, 5 entries ending at 80072
            // give 80072 - 72 = 80000. writeX3fThumbnailMain reads this trailing value at fileSize
            // - 4.
            EmReturn ret = EmReturn.OK;

            //SECn
            byte[] secId = Encoding.ASCII.GetBytes(directory.SectionId);
            ret = fileWrite.writeBytes(secId);

            //versionの取得
            uint sectionVersion = directory.SectionVersion;
            ret = fileWrite.writeValue(sectionVersion);

            //entriesの取得
            uint entriesNum = directory.EntriesNumber;
            // This count must equal directory.entry.Count, because the loop writes every item and
            // offsetSEC is computed from Count.
            ret = fileWrite.writeValue(entriesNum);

            foreach (var hed in directory.entry)
            {
                //offsetの取得
                uint offset = hed.Offset;
                ret = fileWrite.writeValue(offset);

                //lenghtの取得
                uint lenght = hed.Length;
                ret = fileWrite.writeValue(lenght);

                //typeの取得
                byte[] type = Encoding.ASCII.GetBytes(hed.Type);
                ret = fileWrite.writeBytes(type);


            }

            //writeDirectoryLength
            uint offsetEND = (uint)fileWrite.getPresentPosition();
            uint offsetSEC = (uint)(offsetEND - ((directory.entry.Count + 1) * 4 * 3));
            ret = fileWrite.writeValue(offsetSEC);

            return ret;
        }

        //IFD0の構成を作成する処理
        private void makeIfd0th(ImageFileInfo fileInfo, Ifd ifd,
                                ushort usImageWidth,
                                ushort usImageHeight)
        {
            // Adds 11 standard TIFF entries in this order: ImageWidth and ImageLength from the
            // resized size, Orientation 1, X and Y resolution 180/1, and ResolutionUnit 2. These
            // are followed by StripOffsets 8, RowsPerStrip equal to the height so one strip holds
            // the whole image, StripByteCounts 0 and Compression 6. The last two are LONG entries
            // with tag IDs 66049 and 66050 holding 0. makeThumbnail later sets the strip and
            // thumbnail values through setTagValue.
            IfdEntry ifdEntry = null;
            ushort usWork = 0;
            uint ulWork = 0;

            ifdEntry = new IfdEntry();
            usWork = usImageWidth;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 256u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = usImageHeight;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 257u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 1;//値の初期化
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 274u;
            ifd.addEntry(ifdEntry);
            DortanexPhotoProUtility.Log("TAG_ORIENTATION complete");

            ifdEntry = new IfdEntry();
            ulWork = 180u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ulWork = 1u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            // A RATIONAL holds a numerator and a denominator, so two uints go into Value,
            // valueSize is 8 and count stays 1.
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.RATIONAL;
            ifdEntry.tagId = 282u;
            ifd.addEntry(ifdEntry);
            DortanexPhotoProUtility.Log("TAG_XRESOLUTION complete");

            ifdEntry = new IfdEntry();
            ulWork = 180u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ulWork = 1u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.RATIONAL;
            ifdEntry.tagId = 283u;
            ifd.addEntry(ifdEntry);
            DortanexPhotoProUtility.Log("TAG_YRESOLUTION complete");

            ifdEntry = new IfdEntry();
            usWork = 2;//値の初期化
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 296u;
            ifd.addEntry(ifdEntry);
            DortanexPhotoProUtility.Log("TAG_RESOLUTION complete");

            ifdEntry = new IfdEntry();
            ulWork = 8u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 273u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = usImageHeight;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 278u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 0u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 279u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 6;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 259u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 0u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 66049u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 0u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 66050u;
            ifd.addEntry(ifdEntry);
        }

        //IFD1の構成を作成する処理
        private void makeIfd1th(ImageFileInfo fileInfo, Ifd ifd,
                                ushort usWidth,
                                ushort usHeight)
        {
            // Adds the 10 entries of the small image's IFD: width and height from w1th and h1th,
            // then SHORT 6, LONG 8, SHORT 3, LONG 0, two RATIONAL 180/1 values, SHORT 1 and SHORT
            // 2, in the tag order shown. makeThumbnail sizes IFD1 from this count, 126 bytes, and
            // changes none of these values afterwards.
            IfdEntry ifdEntry = null;
            ushort usWork = 0;
            uint ulWork = 0;

            ifdEntry = new IfdEntry();
            usWork = usWidth;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65792u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = usHeight;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65793u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 6;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65795u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 8u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 65809u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 3;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65813u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 0u;//値の初期化
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.LONG;
            ifdEntry.tagId = 65815u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 180u;
            ifdEntry.Value.Add(ulWork);
            ulWork = 1u;
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.RATIONAL;
            ifdEntry.tagId = 65818u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            ulWork = 180u;
            ifdEntry.Value.Add(ulWork);
            ulWork = 1u;
            ifdEntry.Value.Add(ulWork);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 8;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.RATIONAL;
            ifdEntry.tagId = 65819u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 1;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65820u;
            ifd.addEntry(ifdEntry);

            ifdEntry = new IfdEntry();
            usWork = 2;
            ifdEntry.Value.Add(usWork);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = Dortanex.PhotoPro.Common.EmFieldType.SHORT;
            ifdEntry.tagId = 65832u;
            ifd.addEntry(ifdEntry);
        }
        #endregion
    }
}
