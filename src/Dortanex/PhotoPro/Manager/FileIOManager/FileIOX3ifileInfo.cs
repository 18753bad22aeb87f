/*
 * Reads and updates X3I containers that hold several X3F frames. readX3iInfo reads the header
 * first. It then reads an IFD, but only if the first IMA2 or IMAG directory entry starts with a
 * JPEG/APP1 marker. After that it reads SPP data, cleans up the rotation value and hands off to
 * readX3FData, which builds one child ImageFileInfo for each FRAM entry. writeX3iInfo opens the
 * file for update and rewrites, in that order, the header, the extended header and the mark bits.
 * The extract methods copy one frame's bytes into memory or into a new file.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Derives from FileIOX3ffileInfo, yet readX3FData still creates a separate FileIOX3ffileInfo
    /// for each FRAM frame it parses.
    /// </summary>
    public class FileIOX3ifileInfo : FileIOX3ffileInfo
    {
        /// <summary> X3Iファイル情報リード処理
        /// </summary>
        /// <param name="fileRead">対象ファイル情報</param>
        /// <param name="fileInfo">格納エリア</param>
        /// <param name="bSkip">スキップフラグ </param>
        /// <returns> EmReturn　処理判定結果</returns>
        public EmReturn readX3iInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn emRet = EmReturn.OK;

            // ---------------------------------------------------------------
            //ヘッダ情報リード処理
            // ---------------------------------------------------------------
            FileIOHeader FileIoHeader = new FileIOHeader();
            // A non-OK header result ends the read before the directory section is touched.
            emRet = FileIoHeader.readX3iHeader(fileRead, fileInfo, bSkip);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // ---------------------------------------------------------------
            // マーカー (FF E1) を探してIFDを取得する
            // ---------------------------------------------------------------
            uint byteOrderOffset = 0;

            // マーカーの探索
            emRet = this.serachByteOrderPositonX3I(fileRead, fileInfo, ref byteOrderOffset);
            // NOT_EXIST means there is no IMA2/IMAG entry, or that entry lacks the marker. This is
            // not treated as an error: the IFD read is skipped and the SPP and frame reads still
            // run.
            if (emRet != EmReturn.OK && emRet != EmReturn.NOT_EXIST)
            {
                return emRet;
            }

            if (emRet != EmReturn.NOT_EXIST)
            {
                FileIOIFD fileIo_Ifd = new FileIOIFD();

                //マーカーの後のIFDを読む
                emRet = fileIo_Ifd.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip, false);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }

            // ---------------------------------------------------------------
            // INAH
            // ---------------------------------------------------------------
            fileRead.byteOrder = fileInfo.x3fByteOrder;
            // The line above switches the reader back to the container's byte order before SPP and
            // frame reading, because the IFD read came in between.
            FileIOSPP fileIo_Spp = new FileIOSPP();
            emRet = fileIo_Spp.readSpp(fileRead, fileInfo, bSkip);

            // ---------------------------------------------------------------
            // ヘッダーから回転角度を取得
            // ---------------------------------------------------------------
            uint headRotationVal = 0;
            // 取得に成功し、0、90、180、270でない場合、0を入れる。
            if ((fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref headRotationVal) == EmReturn.OK) && (90 != headRotationVal && 180 != headRotationVal && 0 != headRotationVal && 270 != headRotationVal))
            {
                // A stored value such as 45 is reset to 0 and written back, so a successful tag
                // read later yields only 0, 90, 180 or 270. If getTagValue fails, nothing is
                // changed.
                headRotationVal = 0;
                fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, headRotationVal);
            }

            // ---------------------------------------------------------------
            //Ｘ３Ｆ情報リード処理
            // ---------------------------------------------------------------
            emRet = readX3FData(fileRead, fileInfo, bSkip);

            // The caller receives readX3FData's result.
            return emRet;
        }

        /// <summary> マーカーの探索
        /// </summary>
        /// <param name="fileRead">対象ファイル情報</param>
        /// <param name="fileInfo">格納エリア</param>
        /// <param name="byteOrderOffset">マーカー部オフセット </param>
        /// <returns> EmReturn　処理判定結果</returns>
        private EmReturn serachByteOrderPositonX3I(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn emRet = EmReturn.OK;

            FileIODirectorySection fileIoDirectorySection = new FileIODirectorySection();
            // Fills fileInfo.Directory, whose entries readX3FData and the extract methods later
            // index by position.
            emRet = fileIoDirectorySection.readX3IDirectorySection(fileRead, fileInfo.Directory);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            DirectorySectionEntry DirectorySectionEntry = null;
            bool found = false;
            // Only the first IMA2 or IMAG entry counts; the break stops the scan there.
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                DirectorySectionEntry = fileInfo.Directory.entry[i];
                String type = DirectorySectionEntry.Type;
                if (type == "IMA2" || type == "IMAG")
                {
                    // Example: an entry at offset 1000 gives 1028 as the JPEG start, then 1040
                    // after adding 2+2+2+6. Those 12 bytes match SOI, the APP1 marker, the APP1
                    // length field and the six-byte Exif identifier, so the result lands on the
                    // TIFF byte-order mark.
                    byteOrderOffset = DirectorySectionEntry.Offset + 28;  //IMA2,IMAGの先頭からの28バイト後
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                // byteOrderOffset keeps its initial value here, and the caller does not use it.
                return EmReturn.NOT_EXIST;
            }

            byte[] buf = new byte[4];
            // The four bytes checked are read at the JPEG start (entry offset + 28), not at
            // byteOrderOffset.
            emRet = fileRead.readBytes(DirectorySectionEntry.Offset + 28, ref buf);
            if (emRet != EmReturn.OK)
            {
                return emRet;
            }

            // SOI must be followed directly by APP1. If another segment such as APP0 comes first,
            // the result is NOT_EXIST even though byteOrderOffset was already set.
            if (((buf[0] == 0xFF) && (buf[1] == 0xD8)) && ((buf[2] == 0xFF) && (buf[3] == 0xE1)))
            {
                emRet = EmReturn.OK;
            }
            else
            {
                emRet = EmReturn.NOT_EXIST;
            }
            return emRet;
        }

        /// <summary> X3IファイルタグIDライトリ
        /// </summary>
        /// <param name="fileInfo">X3iファイル情報格納エリア</param>
        /// <param name="tagInfo">タグライトリスト格納エリア </param>
        /// <returns> EmReturn　処理判定結果</returns>
        public EmReturn writeX3iInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn emRet = EmReturn.OK;

            // The finally block closes this handle on every path, including the early returns and
            // the exception path.
            FileIOReadWrite fileIoFileOpen = new FileIOReadWrite();
            try
            {
                DortanexPhotoProUtility.Log("before openUpdate", false);
                emRet = fileIoFileOpen.openUpdate(fileInfo.FileName);
                if (emRet != EmReturn.OK)
                {

                    return emRet;
                }

                // The byte order is set before any write, so the header updates and the swap below
                // all use the container's order.
                fileIoFileOpen.byteOrder = fileInfo.x3fByteOrder;

                FileIOHeader fileIo_Header = new FileIOHeader();
                // The header is updated first; if it fails, the extended header and mark bits are
                // left untouched.
                emRet = fileIo_Header.update(fileIoFileOpen, fileInfo, tagInfo);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }

                //TAG_MLTIMG_TRIMMING_WIDTH_INDEXの場合は切り取り情報更新のためCAPSを行わない
                if (tagInfo.Count == 1)
                {
                    // The method stops early only when the tag list holds exactly one entry and
                    // that entry is the trimming width or height index. If a trimming tag comes
                    // with other tags, the extended header is still updated.
                    if (tagInfo.list.Keys.Contains((uint)EmTagID.TAG_MLTIMG_TRIMMING_WIDTH_INDEX) || tagInfo.list.Keys.Contains((uint)EmTagID.TAG_MLTIMG_TRIMMING_HEIGHT_INDEX))
                    {
                        return emRet;
                    }
                }

                FileIOcHeaderExtended fileIo_ExtHeader = new FileIOcHeaderExtended();
                // Runs for every other tag list, and its failure skips the mark-bits write.
                emRet = fileIo_ExtHeader.update(fileIoFileOpen, fileInfo, tagInfo);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }

                // --------------------------
                // MarkBitsを変更する場合、
                // 拡張ヘッダ(CAPS) などを変更しつつ、
                // 1000000(画像全体を表す ID)用にビットを立てる。
                // -------------------------
                if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_HEAD_MARK_BITS))
                {
                    // Only the first value of the mark-bits entry is used. It is copied into
                    // TAG_MARKBITS in fileInfo so the in-memory info matches the bytes written
                    // below.
                    IfdEntry ifdEntry = tagInfo.list[(uint)EmTagID.TAG_HEAD_MARK_BITS];
                    uint markbit = (uint)ifdEntry.Value[0];
                    fileInfo.setTagValue(EmTagID.TAG_MARKBITS, markbit);

                    // valueOffset is relative to fileInfo.byteOrderOffset, so the write position
                    // is the sum of the two.
                    ifdEntry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS); //TAG_MARKBITSはIFDにはないData Bufferで保存されている
                    byte[] buf = new byte[4];
                    // BitConverter gives the 4 bytes in machine order. swap then converts them
                    // using the byte order set from x3fByteOrder, matching the conversion done on
                    // read.
                    buf = BitConverter.GetBytes(markbit);
                    fileIoFileOpen.swap(buf);//リードと合わせてあるのでスワップしておく
                    emRet = fileIoFileOpen.writeBytes(fileInfo.byteOrderOffset + ifdEntry.valueOffset, buf);
                }

                return emRet;

            }
            catch (Exception)
            {
                // Any exception, including one from openUpdate, ends as NG without being logged.
                return EmReturn.NG;
            }
            finally
            {
                fileIoFileOpen.close();
                DortanexPhotoProUtility.Log("after close", false);
            }
        }

        /// <summary> X3fファイル情報リード処理
        /// </summary>
        /// <param name="fileRead">対象ファイル情報</param>
        /// <param name="fileInfo">格納エリア</param>
        /// <param name="bSkip">スキップフラグ </param>
        /// <returns> EmReturn　処理判定結果</returns>
        public EmReturn readX3FData(FileIOReadWrite fileRead, ImageFileInfo fileInfo,bool bSkip)
        {
            EmReturn emRet = EmReturn.OK;
            uint composeMask = 0;
            // Only NG aborts. For any other result, such as a missing tag, composeMask keeps
            // whatever value is left in it, and with 0 every frame gets Compose false.
            emRet = fileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref composeMask);
            if (emRet == EmReturn.NG)
            {
                return emRet;
            }

            // -------------------------
            // DirEntriesNumber
            // ヘッダへのループ処理
            // -------------------------
            try
            {
 
                for (int directoryIndex = 0; directoryIndex < fileInfo.Directory.entry.Count(); directoryIndex++)
                {
                    DirectorySectionEntry DirectorySectionEntry = fileInfo.Directory.entry[directoryIndex];
                    string type = DirectorySectionEntry.Type;
                    // Non-FRAM entries are skipped but still advance directoryIndex. The index
                    // used for sortTable, OrgIndex and the compose bit is therefore the directory
                    // position, not a frame count.
                    if (type.Equals("FRAM"))
                    {
                        // X3fファイル情報リード処理Instance
                        FileIOX3ffileInfo fileIo_x3f = new FileIOX3ffileInfo();
                        ImageFileInfo fileInfo_x3f = new ImageFileInfo();
                        fileInfo_x3f.FileName = fileInfo.FileName;
                        fileInfo_x3f.fileSize = DirectorySectionEntry.Length;
                        fileInfo_x3f.FileHeader.fileType = EmFileType.FOVb;
                        // HeadOffset and fileSize record where the frame lies, so
                        // extractX3FDataDAD can copy it using only this child info.
                        fileInfo_x3f.HeadOffset = DirectorySectionEntry.Offset;
                        fileInfo_x3f.OrgIndex = directoryIndex;

                        // X3fファイル情報リード
                        emRet = fileIo_x3f.readX3fInfo(fileRead, fileInfo_x3f, DirectorySectionEntry.Offset+4, DirectorySectionEntry.Length, bSkip);
                        // A failing frame ends the whole read; frames already added to fileInfo
                        // stay there.
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }

                        //File情報を総合
                        fileInfo_x3f.SortNum = fileInfo.FileHeader.sortTable[directoryIndex];
                        // Frames are tested from bit 2 upward. Example: directory index 3 tests 1u
                        // << 5 = 0x20, so a mask of 0x24 marks both index 3 and index 0 as
                        // composed.
                        uint ComposeBit = 1u << (2 + directoryIndex);
                        fileInfo_x3f.Compose = (composeMask & ComposeBit) == ComposeBit;
                        fileInfo.addX3fFileInfo(fileInfo_x3f);
                    }
                }

                // The list is sorted once, after every FRAM entry has been added.
                fileInfo.x3fDataList.Sort();

                return emRet;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                return EmReturn.NG;
            }
        }

        /// <summary> X3fデータ抜き出し
        /// </summary>
        /// <param name="fileRead">対象ファイル読み込み情報</param>
        /// <param name="fileInfo">対象ファイル格納エリア</param>
        /// <param name="targetIndex">抜き出し先のData Offset</param>
        /// <param name="buf">Buffer格納エリア </param>
        /// <returns> EmReturn　処理判定結果</returns>
        public EmReturn extractX3FData(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, ref byte[] buf)
        {
            EmReturn emRet = EmReturn.OK;
            
            try
            {
                // targetIndex is a directory position (what OrgIndex stores), not a position in
                // x3fDataList.
                uint offset = fileInfo.Directory.entry[targetIndex].Offset;
                uint length = fileInfo.Directory.entry[targetIndex].Length;
                long containerLength = new FileInfo(fileInfo.FileName).Length;
                // Widening to long avoids uint wraparound. Example: offset 5000 and length 3000 in
                // a 7000-byte file gives 8000 > 7000, so NG is returned before any buffer is
                // allocated.
                if ((long)offset + length > containerLength)
                {
                    return EmReturn.NG;
                }
                byte[] readBuffer = new byte[length];
                emRet = fileRead.readBytes(offset, ref readBuffer);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
                // buf is replaced only after a successful read, so on failure the caller's array
                // is unchanged.
                buf = readBuffer;

                return emRet;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                return EmReturn.NG;
            }
        }

          /// <summary> X3fデータ抜き出し
          /// </summary>
          /// <param name="fileRead">対象ファイル読み込み情報</param>
          /// <param name="fileInfo">対象ファイル格納エリア</param>
          /// <param name="targetIndex">抜き出し先のData Offset</param>
          /// <param name="outPath">出力先パス </param>
          /// <returns> EmReturn　処理判定結果</returns>
        public EmReturn extractX3FData32(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, string outPath)
        {
            EmReturn emRet = EmReturn.OK;
            
            try
            {
                // The region copied is the directory entry's full span, starting at its Offset.
                uint offset = fileInfo.Directory.entry[targetIndex].Offset;                
                uint length = fileInfo.Directory.entry[targetIndex].Length;
                uint totalRemain = 0;

                //for writing
                uint defaultWriteBufferSize = 84000;
                byte[] writeBuffer = new byte[defaultWriteBufferSize];
                FileStream fileStream = null;
                // FileMode.Create creates outPath or truncates an existing file. using disposes
                // the stream on early returns and exceptions, and any chunks already written stay
                // in the file.
                using (fileStream = new FileStream(outPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The loop writes only full 84000-byte chunks and always leaves the last piece
                    // to the code below. Example: length 200000 gives chunks at 0 and 84000, then
                    // remain 32000; length 168000 gives one chunk, then remain 84000.
                    for (totalRemain=0; totalRemain + defaultWriteBufferSize < length; totalRemain += defaultWriteBufferSize)
                    {
                        emRet = fileRead.readBytes(offset, ref writeBuffer);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }
                        fileStream.Write(writeBuffer, 0, (int)defaultWriteBufferSize);
                        //clear buffer
                        writeBuffer = Enumerable.Repeat((byte)0, writeBuffer.Length).ToArray();
                        offset += defaultWriteBufferSize;
                    }

                    uint remain = length - totalRemain;

                    writeBuffer = null;
                    // The final buffer is sized exactly to remain, so only the bytes still missing
                    // are read and written.
                    writeBuffer = new byte[remain];
                    emRet = fileRead.readBytes(offset, ref writeBuffer);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                    fileStream.Write(writeBuffer, 0, (int)remain);

                    //clear buffer
                    writeBuffer = Enumerable.Repeat((byte)0, writeBuffer.Length).ToArray();
                    writeBuffer = null;

                    fileStream.Close();
                }
                fileStream = null;
                return emRet;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                return EmReturn.NG;
            }
        }

        /// <summary>
        /// Copies a region to outPath the same way as extractX3FData32, but takes the region from
        /// fileInfo instead of from a directory entry.
        /// </summary>
        public EmReturn extractX3FDataDAD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, string outPath)
        {
            EmReturn emRet = EmReturn.OK;
            
            try
            {
                // For a child info built in readX3FData, these hold the FRAM entry's Offset and
                // Length. The container's own info would describe a different region.
                uint offset = fileInfo.HeadOffset;                
                uint length = fileInfo.fileSize;
                uint totalRemain = 0;

                //for writing
                uint defaultWriteBufferSize = 84000;
                byte[] writeBuffer = new byte[defaultWriteBufferSize];
                FileStream fileStream = null;
                using (fileStream = new FileStream(outPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    // Same chunking as extractX3FData32: full 84000-byte pieces while more than
                    // one piece remains, then the remainder.
                    for (totalRemain=0; totalRemain + defaultWriteBufferSize < length; totalRemain += defaultWriteBufferSize)
                    {
                        emRet = fileRead.readBytes(offset, ref writeBuffer);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }
                        fileStream.Write(writeBuffer, 0, (int)defaultWriteBufferSize);
                        //clear buffer
                        writeBuffer = Enumerable.Repeat((byte)0, writeBuffer.Length).ToArray();
                        offset += defaultWriteBufferSize;
                    }

                    // The remainder ranges from 1 to 84000 bytes; it is 0 only when fileSize is 0.
                    uint remain = length - totalRemain;

                    writeBuffer = null;
                    writeBuffer = new byte[remain];
                    emRet = fileRead.readBytes(offset, ref writeBuffer);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                    fileStream.Write(writeBuffer, 0, (int)remain);

                    //clear buffer
                    writeBuffer = Enumerable.Repeat((byte)0, writeBuffer.Length).ToArray();
                    writeBuffer = null;

                    fileStream.Close();
                }
                fileStream = null;
                return emRet;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                return EmReturn.NG;
            }
        }
    }
}
