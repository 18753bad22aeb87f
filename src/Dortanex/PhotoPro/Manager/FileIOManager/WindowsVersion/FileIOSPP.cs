/*
 * Builds, replaces, strips and reads the SPPA section of an X3F-style image file, and records
 * which of its three parameter groups (APD1 to APD3) is selected. readSpp finds the SPPA entry in
 * the parsed directory and hands its offset to FileIOIFD for parsing. writeSppSection1st and
 * updateSppSection first write a new section to a temporary file named after the image. They then
 * append the original bytes that follow the chosen position, copy the temporary file back over the
 * original at that position, and patch the directory pointer in the file's last four bytes along
 * with the directory entries. removeSppSection copies the part before SPPA, plus a shortened
 * directory, into a second writer; setLastSection and getLastSection open the file by name to
 * write or read a four-byte group label inside the section. The field-type table is the only state
 * the instance holds, and removeSppSection, writeSppSection1st and updateSppSection seek the
 * caller's reader back to position 0 when they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOSPP
    {

        /// <summary>
        /// Pairs an SPP tag ID with the field type that createSppaSectionData uses when it writes
        /// that tag's default entry.
        /// </summary>
        private class X3FTagDefine
        {
            public EmTagID TagID { get; set; }
            public EmFieldType FieldType { get; set; }

            public X3FTagDefine(EmTagID paramTagID, EmFieldType paramFieldType)
            {
                TagID = paramTagID;
                FieldType = paramFieldType;
            }
        }

        /// <summary>
        /// Sets the layout of each APD group written by createSppaSectionData. Its Count becomes
        /// each group's entry count, and its row order is the order of the 12-byte entry slots, so
        /// the 82 rows here make each group reserve 82 × 12 = 984 bytes. Inserting, removing or
        /// reordering a row changes the written section and the indexes returned by
        /// getX3FTagDefineIndex.
        /// </summary>
        private List<X3FTagDefine> m_X3FFieldTypeList = new List<X3FTagDefine>(){
            new X3FTagDefine(EmTagID.TAG_SPP_WHITEBALANCE,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_MODE,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_EXPOSURE_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_CONTRAST_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SHADOW_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_HIGHLIGHT_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SATURATION_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SHARPNESS_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_X3_FILL_LIGHT_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_HIGHLIGHT_BLEND_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_RED,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_GREEN,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_BLUE,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_CHROMA_NOISE_REDUC_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_LUMA_NOISE_REDUCTION_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BANDING_NOISE_REDUC_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_EXPOSURE_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_CONTRAST_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_SHADOW_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HIGHLIGHT_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_SHARPNESS_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_X3_FILL_LIGHT_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_LUMA_NOISE_REDUC_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_BANDING_NOISE_REDUC_LVL,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_RED,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_GREEN,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_BLUE,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_RED,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_GREEN,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_BLUE,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_CROP_AREA,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_ONOFF_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_LENS_SW,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_RED,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_BLUE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_CORREC_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_HUE,EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_HUE_RANGE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_FUZZINESS,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_HUE,EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_HUE_RANGE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_FUZZINESS,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_ONOFF_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_SIZE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_ROUGHNESS,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_ADJUST,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_POSITION,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_SHADING_BLEND_RATIO,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_TEMPARTURE,EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_SHADOW,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_HILIGHT,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COMP_MODE,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COMP_INOUT_VALUE,EmFieldType.UNDEFINED),
            new X3FTagDefine(EmTagID.TAG_SPP_HPC_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_HPC_VALUE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HPC_SW,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HPC_VALUE,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_COLOR,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_MONO,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SFD_4POINTS_XY_SHIFT,EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_GHOST_CRRECTION_COLOR,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_1ST,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_2ND,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_3RD,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_4TH,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_5TH,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_SHADOW,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_DARK,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_LIGHT,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_HIGHLIGHT,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_1ST,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_2ND,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_3RD,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_4TH,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_5TH,EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_SHADOW,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_DARK,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_LIGHT,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_HIGHLIGHT,EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_MODE_EFFECT_SLIDER,EmFieldType.SRATIONAL)
        };

        /// <summary>
        /// Returns the position of a tag in m_X3FFieldTypeList by comparing each row's enum value,
        /// cast to uint, with searchTagID; if several rows matched, the lowest index would win. For
        /// example, passing the numeric value of TAG_SPP_COLOR_MODE gives 1, because it is the
        /// second row.
        /// </summary>
        public int getX3FTagDefineIndex(uint searchTagID)
        {
            List<int> searchResult = m_X3FFieldTypeList.Select((item, index) => new { Index = index, Value = item })
                                                        .Where(item => (uint)item.Value.TagID == searchTagID)
                                                        .Select(item => item.Index)
                                                        .ToList();

            // A missing tag is an error, not a sentinel: the method logs the tag and throws a
            // plain Exception, so callers that probe for optional tags must catch it.
            if (searchResult.Count() <= 0)
            {
                string wMes = "getX3FTagDefineIndex faild. searchTagID:" + searchTagID.ToString();
                DortanexPhotoProUtility.Log(wMes);
                throw new Exception(wMes);
            }
            return searchResult[0];
        }

        /// <summary>
        /// Parses the SPPA section of an already indexed file into fileInfo. fileInfo.Directory
        /// must be filled beforehand, because the section is found only through its entries; a
        /// missing SPPA entry returns UNDEINED_TAG without logging. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public EmReturn readSpp(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn ret = EmReturn.NG;
            uint uiOffset = 0;

            // Set before any section read and not restored afterwards, so the reader stays in
            // little-endian order after this method returns.
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            try
            {
                // The offset comes from the parsed directory only, and the IFD read below starts
                // at it.
                ret = getSppOffset(fileRead, fileInfo, ref uiOffset);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                FileIOIFD fileIoIFD = new FileIOIFD();
                // bSkip is passed through unchanged to readSPPIFD.
                ret = fileIoIFD.readSPPIFD(fileRead, fileInfo, uiOffset, bSkip) ;
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readSPPIFD failed retCode:" + ret.ToString());
                    return ret;
                }

                // Runs only after the IFD read succeeded, so the default slider entries are added
                // on top of the parsed ones, and fileInfo keeps whether any were added.
                fileInfo.X3FF23SPPAddTagFlag = addX3FIfdEntryColorModeSlider(fileInfo);
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Adds default SRATIONAL entries for three fixed tag IDs to fileInfo when the file passes
        /// either of the two F23 checks in FileIOUtility; other files get no change and false. Tags
        /// already found by fineIfdEntry are left alone, so a second call adds nothing and returns
        /// false. The result is true when at least one entry was added.
        /// </summary>
        public bool addX3FIfdEntryColorModeSlider(ImageFileInfo fileInfo)
        {
            bool x3fF23SPPAddTagFlag = false;
            if (FileIOUtility.IsX3fF23Quatoro(fileInfo) == false && FileIOUtility.IsX3fF23Tiger(fileInfo) == false)
            {
                return false;
            }

            // Template for the added entries: one SRATIONAL value held as the two numbers 0 and
            // 10, with tagId set per entry below.
            IfdEntry sppIFDEntry = new IfdEntry();
            sppIFDEntry.Value.Add(0);
            sppIFDEntry.Value.Add(10 * 1);
            sppIFDEntry.count = 1;
            // Two 4-byte numbers, so valueSize is 4 × 2 = 8 bytes, the size of one SRATIONAL.
            sppIFDEntry.valueSize = sizeof(int) * sppIFDEntry.Value.Count;
            sppIFDEntry.fieldType = EmFieldType.SRATIONAL;
            sppIFDEntry.tagId = 0x00;
            List<UInt32> tagList = new List<UInt32>(){
                0x00210053u,
                0x00220053u,
                0x00230053u,
            };
            // Each tag is checked on its own, so a file that lacks only one of the three gets only
            // that one added.
            foreach (var item in tagList)
            {
                if (fileInfo.fineIfdEntry(item) == null)
                {
                    x3fF23SPPAddTagFlag = true;
                    // Each missing tag gets its own IfdEntry object, so setting tagId here changes
                    // neither the template nor the entries added earlier.
                    IfdEntry newIfdEntry = new IfdEntry(sppIFDEntry);
                    newIfdEntry.tagId = item;
                    fileInfo.addIfdEntry(newIfdEntry);
                }
            }

            return x3fF23SPPAddTagFlag;
        }

        /**
        * X3FイメージファイルからOffsetとLengthを取得後SPPのOffsetを返却
        * @param[in]    fileRead      イメージファイル
        * @param[in]    fileInfo      ImageFileInfo
        * @param[out]   offset        SPPAセクションの先頭オフセット
        * @return
        */
        private EmReturn getSppOffset(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint offset)
        {
            DirectorySectionEntry entry = null;

            // Walks entries by index up to Directory.EntriesNumber, so that number must not exceed
            // the size of the entry list. The first entry typed exactly SPPA (case-sensitive)
            // wins; when none matches, offset keeps the caller's value and UNDEINED_TAG is
            // returned.
            for (int cntDectionEntry = 0; cntDectionEntry < fileInfo.Directory.EntriesNumber; cntDectionEntry++)
            {
                entry = fileInfo.Directory.entry[cntDectionEntry];
                if (entry.Type == "SPPA")
                {
                    offset = entry.Offset;
                    return EmReturn.OK;
                }
            }
            return EmReturn.UNDEINED_TAG;
        }

        /**
        * X3FイメージファイルからOffsetとLengthを取得後
        * SPPのOffsetとLengthを返却
        * @param[in]    fileRead      イメージファイル
        * @param[in]    fileInfo      ImageFileInfo
        * @param[out]   offset        SPPAセクションの先頭オフセット
        * @return
        */
        private EmReturn getSppOffsetLength(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint offset, ref uint length)
        {
            DirectorySectionEntry entry = null;

            // Same scan as getSppOffset, and it also returns the section's Length, which
            // updateSppSection uses to skip the old section's bytes.
            for (int cntDectionEntry = 0; cntDectionEntry < fileInfo.Directory.EntriesNumber; cntDectionEntry++)
            {
                entry = fileInfo.Directory.entry[cntDectionEntry];
                if (entry.Type == "SPPA")
                {
                    offset = entry.Offset;
                    length = entry.Length;
                    return EmReturn.OK;
                }
            }
            return EmReturn.UNDEINED_TAG;
        }

        /// <summary>
        /// Writes into fileWriteTemp a copy of the file that ends where the SPPA section began: the
        /// bytes before SPPA's offset, then a directory holding only the entries listed before
        /// SPPA, then a trailing pointer to that directory. Example: SPPA at 5000 with three
        /// entries before it copies 5000 bytes, then 12 + 3 × 12 = 48 directory bytes, writes 5000
        /// as the pointer, and overwrites the count at 5008 with 3. Only bytes before the SPPA
        /// offset are copied, so the data of any section lying past it is not carried over.
        /// </summary>
        public EmReturn removeSppSection(FileIOReadWrite fileRead, FileIOReadWrite fileWriteTemp, ImageFileInfo fileReadInfo)
        {
            EmReturn ret = EmReturn.NG;

            try
            {
                ///// SPP情報を持たないセクション取り出しループ
                uint sppOffset = 0;
                List<DirectorySectionEntry> gtSppSectionList = new List<DirectorySectionEntry>();
                // Collects entries in directory order up to the first SPPA. Without an SPPA entry,
                // sppOffset stays 0 and every entry is collected; the 0-byte copy below then gets
                // NG from copyFileReadWrite, so the method fails at that step.
                foreach (var entry in fileReadInfo.Directory.entry)
                {
                    if (entry.Type == "SPPA")
                    {
                        sppOffset = entry.Offset;
                        break;
                    }
                    else
                    {
                        gtSppSectionList.Add(entry);
                    }
                }

                ///// ディレクトリセクションの位置を取得
                uint directoryPos;
                // The original directory's offset comes from the file's last four bytes; its
                // header and leading slots are copied from there below.
                ret = GetDirestorySectionPosition(fileRead, out directoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// シーク位置を先頭に
                ret = fileRead.seek(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + 0.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// SPPがある位置までの情報を先頭にコピー
                ret = copyFileReadWrite(fileRead, fileWriteTemp, sppOffset);
                // After the seek to 0, exactly the bytes from 0 up to sppOffset reach
                // fileWriteTemp. The later seek to sppOffset + 8 assumes fileWriteTemp started
                // empty at position 0, so that its copied directory begins at sppOffset.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (org to temp) copy size(" + sppOffset.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリ情報の位置にシーク
                ret = fileRead.seek(directoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + directoryPos.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリ情報に記載されているサイズ分上記ループで取得したデータを書き込み
                UInt32 uiCopySize = 12 + 12 * (UInt32)gtSppSectionList.Count;
                ret = copyFileReadWrite(fileRead, fileWriteTemp, uiCopySize);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (org to temp) copy size(" + uiCopySize.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// 更新されたデータ分Directory情報書き換え
                ///// ディレクトリの位置にデータを記載
                ret = fileWriteTemp.writeValue(sppOffset);
                // The value just written follows the copied directory and becomes the new trailing
                // pointer. It holds sppOffset because the shortened directory begins exactly where
                // SPPA used to.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.writeValue failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリ個数位置にシーク
                ret = fileWriteTemp.seek(sppOffset + 8);
                // In this layout the count field sits 8 bytes into the directory header; the count
                // copied from the original header is overwritten with n so that only the kept
                // slots are counted.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + directoryPos.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリ個数書き換え
                ret = fileWriteTemp.writeValue((uint)gtSppSectionList.Count);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.writeValue failed retCode:" + ret.ToString());
                    return ret;
                }

            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            finally
            {
                // Runs on every exit and stores its result in ret. A successful run therefore
                // returns the status of this seek, while an earlier failure keeps its own code,
                // because its return statement had already taken the value.
                ret = fileRead.seek(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed retCode:" + ret.ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Inserts a newly built SPPA section at the position chosen by getSPPAPos and registers it
        /// in the directory. fileRead must be writable, since the final copy writes into it. The
        /// file becomes original[0, pos) + new section + original[pos, end). With a 10000-byte
        /// file, pos 6000 and a 3000-byte section, the temporary file holds 3000 + 4000 = 7000
        /// bytes and the result is 13000 bytes.
        /// </summary>
        public EmReturn writeSppSection1st(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn ret = EmReturn.NG;
            uint sppaPos = 0;
            // The temporary path is derived from the image name, and the finally block deletes
            // whatever file is at that path, including one that existed before the call.
            string filePath = CreateTemporaryFileName(fileInfo);
            FileIOReadWrite fileWriteTemp = new FileIOReadWrite();

            try
            {
                // getSPPAPos reads only fileInfo, so the insertion point comes from the parsed
                // directory, not from the bytes now in fileRead.
                ret = getSPPAPos(fileInfo, ref sppaPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("getSPPAPos failed retCode:" + ret.ToString());
                    return ret;
                }

                DortanexPhotoProUtility.Log("before openWrite");
                ret = fileWriteTemp.openWrite(filePath);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.openWrite file:" + filePath + " failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// SPPAセクション作成
                ret = createSppaSection(fileWriteTemp, fileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSection fileWriteTemp(" + filePath + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// SPPAセクションの大きさ取得
                // 一時ファイルサイズと同じ
                UInt64 iSppASize = (UInt64)fileWriteTemp.getFileSize();

                ///// 元データのSPPAがある部分までの続きを作成したテンポラリファイルに書き込む
                ret = copySppaSectionBackWard(fileWriteTemp, fileRead, sppaPos);
                // iSppASize was read before this append, while the temporary file held only the
                // new section. Reading it afterwards would include the copied tail and shift the
                // directory pointer by the tail's size as well.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copySppaSectionBackWard  dst:fileWriteTemp(" + filePath + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// テンポラリファイルの先頭にシーク
                ret = fileWriteTemp.seek(0);
                // Both positions are set before the copy back: the temporary file is read from its
                // start and written over fileRead from pos onward. This rewrites everything from
                // pos to the old end and lengthens the file by the section's size.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileWriteTemp(" + filePath + ")  to 0 failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// 元ファイルのSPPA位置にシーク
                ret = fileRead.seek(sppaPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + sppaPos.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// 作成したデータで元ファイルの上書き
                ret = copyFileReadWrite(fileWriteTemp, fileRead, (UInt32)fileWriteTemp.getFileSize());
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (temp to org) copy size(" + fileWriteTemp.getFileSize().ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリセクションの更新
                ret = updateDirectorySection(fileRead, (long)iSppASize, fileInfo, sppaPos);
                // The directory update runs last, after the tail has moved, so it reads the old
                // pointer from the file's new last four bytes and adds iSppASize to it.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("updateDirectorySection AddedByteSize(" + iSppASize.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            finally
            {
                ///// テンポラリファイルクローズ
                fileWriteTemp.close();
                DortanexPhotoProUtility.Log("after close");

                ///// テンポラリファイルの削除
                System.IO.File.Delete(filePath);

                // As in removeSppSection, a successful run returns the status of this seek.
                ret = fileRead.seek(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed retCode:" + ret.ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces an existing SPPA section with a newly built one, using the same temporary-file
        /// route as writeSppSection1st but taking the tail from the end of the old section, so the
        /// old bytes are dropped. Example: a 10000-byte file with SPPA at 6000 of length 2500 and a
        /// new 3000-byte section gives a 1500-byte tail from 8500. The temporary file then holds
        /// 4500 bytes, written back at 6000 to end at 10500, and the directory moves by 3000 − 2500
        /// = 500.
        /// </summary>
        public EmReturn updateSppSection(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            EmReturn ret = EmReturn.NG;
            uint sppaPos = 0;
            uint sppaLength = 0;
            string filePath = CreateTemporaryFileName(fileInfo);
            FileIOReadWrite fileWriteTemp = new FileIOReadWrite();

            try
            {
                ret = getSppOffsetLength(fileRead, fileInfo, ref sppaPos, ref sppaLength);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("getSppOffsetLength failed retCode:" + ret.ToString());
                    return ret;
                }

                DortanexPhotoProUtility.Log("before openWrite");
                ret = fileWriteTemp.openWrite(filePath);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.openWrite file:" + filePath + " failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// SPPAセクション作成
                ret = createSppaSection(fileWriteTemp, fileInfo);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSection fileWriteTemp(" + filePath + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// SPPAセクションの大きさ取得
                // 一時ファイルサイズと同じ
                UInt64 iSppASize = (UInt64)fileWriteTemp.getFileSize();

                ///// 元データのSPPAがある部分までの続きを作成したテンポラリファイルに書き込む
                ret = copySppaSectionBackWard(fileWriteTemp, fileRead, sppaPos + sppaLength);
                // The tail starts at sppaPos + sppaLength, past the old section; the length is
                // taken from the directory entry, not measured from the bytes.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copySppaSectionBackWard  dst:fileWriteTemp(" + filePath + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// テンポラリファイルの先頭にシーク
                ret = fileWriteTemp.seek(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileWriteTemp(" + filePath + ")  to 0 failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// 元ファイルのSPPA位置にシーク
                ret = fileRead.seek(sppaPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + sppaPos.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// 作成したデータで元ファイルの上書き
                ret = copyFileReadWrite(fileWriteTemp, fileRead, (UInt32)fileWriteTemp.getFileSize());
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (temp to org) copy size(" + fileWriteTemp.getFileSize().ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }

                ///// ディレクトリセクションの更新
                ret = updateDirectorySectionSPPAAdditonal(fileRead, (long)iSppASize, fileInfo, sppaPos, sppaLength);
                // Passes both the new size and the old length, so the directory pointer moves by
                // their difference rather than by the full new size.
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("updateDirectorySection AddedByteSize(" + iSppASize.ToString() + ") failed retCode:" + ret.ToString());
                    return ret;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            finally
            {
                ///// テンポラリファイルクローズ
                fileWriteTemp.close();
                DortanexPhotoProUtility.Log("after close");

                ///// テンポラリファイルの削除
                System.IO.File.Delete(filePath);

                ret = fileRead.seek(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed retCode:" + ret.ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends temp directly to the full file name, so b.X3F becomes b.X3Ftemp in the same
        /// folder.
        /// </summary>
        private string CreateTemporaryFileName(ImageFileInfo fileInfo)
        {
            return fileInfo.FileName + "temp";
        }

        /// <summary>
        /// Chooses where a new SPPA section goes. For FOVi files it is the existing SPPA offset or,
        /// without one, the end (Offset + Length) of the last directory entry in list order. Other
        /// files need at least two directory entries because entry[1] is read. There the section
        /// goes right after the first IMA2 when entry[1] is a CAMF stored before entry[0], and
        /// otherwise right after the second IMA2, counting IMA2 entries in list order.
        /// </summary>
        public EmReturn getSPPAPos(ImageFileInfo fileInfo, ref uint uiSPPAPos)
        {
            int iCnt = 0;

            if (fileInfo.FileType == EmFileType.FOVi)
            {
                foreach (var dictSection in fileInfo.Directory.entry)
                {
                    if (dictSection.Type == "SPPA")
                    {
                        uiSPPAPos = dictSection.Offset;
                        return EmReturn.OK;
                    }
                }
                // Takes the last entry in list order, not the one with the highest offset.
                // Example: a last entry at 8000 with length 1200 gives 9200.
                uiSPPAPos = fileInfo.Directory.entry[fileInfo.Directory.entry.Count - 1].Offset + fileInfo.Directory.entry[fileInfo.Directory.entry.Count - 1].Length;
                return EmReturn.OK;
            }

            bool bCase2 = (fileInfo.Directory.entry[1].Type == "CAMF");
            // Example: entry[0] at 4000 and a CAMF entry[1] at 300 make bCase2 true; with entry[1]
            // at 5000, or not typed CAMF, it is false.
            bCase2 &= (fileInfo.Directory.entry[1].Offset < fileInfo.Directory.entry[0].Offset);

            foreach (var dictSection in fileInfo.Directory.entry)
            {
                if (dictSection.Type == "IMA2")
                {
                    ++iCnt;

                    // Example for case 2: a first IMA2 at 1000 with length 500 puts SPPA at 1500;
                    // in the other case the second IMA2's end is used instead.
                    if (bCase2)
                    {
                        // fileInfoで1番目のIMA2の直後
                        if (iCnt != 1) continue;
                        uiSPPAPos = dictSection.Offset + dictSection.Length;
                        return EmReturn.OK;
                    }
                    else
                    {
                        // fileInfoで2番めのIMA2の直後
                        if (iCnt != 2) continue;
                        uiSPPAPos = dictSection.Offset + dictSection.Length;
                        return EmReturn.OK;
                    }
                }
            }

            // Reached when there are fewer IMA2 entries than the case needs; uiSPPAPos is left
            // unchanged.
            DortanexPhotoProUtility.Log("not found second IMA2 entry. return NOT_EXIST");
            return EmReturn.NOT_EXIST;
        }

        /// <summary>
        /// Writes a complete section at fRW's current position: the header, then groups APD1, APD2
        /// and APD3 in that order, each filled with the default values from createSppaSectionData.
        /// </summary>
        private EmReturn createSppaSection(FileIOReadWrite fRW, ImageFileInfo fileInfo)
        {
            EmReturn ret = EmReturn.NG;
            try
            {
                // SPPAセクションのヘッダ作成(SECsセクションはAPD以降の部分だから)
                ret = createSppaSectionHeader(fRW);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSectionHeader failed retCode:" + ret.ToString());
                    return ret;
                }

                // The loop number is both the n in each group's APDn label and the switch that
                // lets the first two groups link to the next one while the third ends the chain.
                for (int cnt = 1; cnt <= 3; cnt++)
                {
                    ret = createSppaSectionData(fRW, cnt, fileInfo);
                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("createSppaSectionData(" + cnt.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                        return ret;
                    }
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Writes the section header: the ASCII id SECs, SectionVersion, Type 1, then APD1 as both
        /// the primary color group and the primary mono group. If the version and type are written
        /// as four bytes each, the color label sits 12 bytes and the mono label 16 bytes into the
        /// section. Those are the offsets setLastSection and getLastSection use.
        /// </summary>
        private EmReturn createSppaSectionHeader(FileIOReadWrite fRW)
        {
            EmReturn ret = EmReturn.NG;
            try
            {
                SPPASection sppaSection = new SPPASection();
                sppaSection.SectionId = "SECs";
                byte[] secIdBytes = System.Text.Encoding.ASCII.GetBytes(sppaSection.SectionId);
                ret = fRW.writeBytes(secIdBytes);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes secID(" + sppaSection.SectionId + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // 1 << 20 is 1,048,576, that is 0x00100000.
                sppaSection.SectionVersion = 1 << 20;
                ret = fRW.writeValue(sppaSection.SectionVersion);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SectionVersion(" + sppaSection.SectionVersion.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                sppaSection.Type = 1;
                ret = fRW.writeValue(sppaSection.Type);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.Type(" + sppaSection.Type.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                sppaSection.PrimaryAPD_COLOR = "APD1";
                byte[] prAPD_Color = System.Text.Encoding.ASCII.GetBytes(sppaSection.PrimaryAPD_COLOR);
                ret = fRW.writeBytes(prAPD_Color);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.PrimaryAPD_COLOR(" + sppaSection.PrimaryAPD_COLOR + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                sppaSection.PrimaryAPD_MONO = "APD1";
                prAPD_Color = System.Text.Encoding.ASCII.GetBytes(sppaSection.PrimaryAPD_MONO);
                ret = fRW.writeBytes(prAPD_Color);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.PrimaryAPD_MONO(" + sppaSection.PrimaryAPD_MONO + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Writes one parameter group in IFD form: the label APDn, the entry count, one 12-byte
        /// entry per row of m_X3FFieldTypeList, a next-group link, then whatever data setField
        /// places at iPosAfterSPPA, which it receives by reference. The entries are reserved as
        /// zeros first and filled in afterwards, because the data area's start is known only once
        /// the block and the link have been written. fRW is left at the end of the group's data, so
        /// the next group follows it.
        /// </summary>
        private EmReturn createSppaSectionData(FileIOReadWrite fRW, int iNum, ImageFileInfo fileInfo)
        {
            EmReturn ret = EmReturn.NG;

            try
            {
                ret = fRW.writeBytes(System.Text.Encoding.ASCII.GetBytes("APD" + iNum.ToString()));
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes APD(" + iNum.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // The count written here and the number of slots filled below both come from the
                // table size, so the two stay equal.
                SPPASectionEntry secEntry = new SPPASectionEntry();
                // m_X3FFieldTypeは全件ディレクトリ情報への登録が必要
                secEntry.Count = (uint)m_X3FFieldTypeList.Count;

                ret = fRW.writeValue(secEntry.Count);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue SPPAEntry.Count(" + secEntry.Count.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // Start of the entry block; the loop below seeks back here to fill the slots in
                // table order.
                Int64 iPosBeforeEntry = fRW.getPresentPosition();

                // Zero-filled placeholder of Count × 12 bytes, 82 × 12 = 984 with the current
                // table.
                Byte[] entryBlock = new Byte[secEntry.Count * 12];
                ret = fRW.writeBytes(entryBlock);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes entryBlock(" + entryBlock.Length.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // Link slot, written as 0 for now and patched after the entries once the group's
                // end is known.
                Int64 iPosNextIFDOffset = fRW.getPresentPosition();
                ret = fRW.writeValue(0);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue NextIFD_OFFSET to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // First free byte after the block and the link. setField may place values here and
                // moves it forward through the ref argument, and its final value is also where the
                // next group starts.
                Int64 iPosAfterSPPA = fRW.getPresentPosition();

                ret = fRW.seek(iPosBeforeEntry);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek PosBeforeEntry(" + iPosBeforeEntry.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                FileIOIFD fileIOIFD = new FileIOIFD();
                int iIndex = 0;
                byte[] sppTagValues = new byte[12]; // TagId 2byte Type 2byte Count 4byte Value 4byte で固定
                uint Count;
                // Steps 12 bytes per entry while iIndex walks the table, so the loop runs once for
                // each table row, in row order.
                for (int n = 0; n < entryBlock.Length; n += sppTagValues.Length)
                {
                    // Default for types other than SRATIONAL; the tag cases below can still
                    // override it.
                    object Value = 0xFF;
                    // Keeps only the low 16 bits of the tag ID, because an entry stores a 2-byte
                    // tag; for example, 0x00010020 becomes 0x0020.
                    UInt16 TagId = (UInt16)(UInt32)m_X3FFieldTypeList[iIndex].TagID;
                    EmFieldType Type = m_X3FFieldTypeList[iIndex].FieldType;

                    if (Type == EmFieldType.SRATIONAL)
                    {
                        // 10 << 32 is 42,949,672,960: 10 in the upper 32 bits and 0 in the lower
                        // 32 bits.
                        Value = (Int64)10 << 32;
                    }

                    // タグ0x1Fは4個の固定値
                    if (TagId == 0x1F)
                    {
                        // Tag 0x1F is written with count 4 and a fixed 64-bit value, whatever its
                        // type's default would be.
                        Count = 4;
                        Value = (Int64)1017836811688345600;
                    }
                    // タグ0x3Eは120個のshortの配列
                    else if (TagId == 0x3E)
                    {
                        // Tag 0x3E gets 60 × 2 = 120 values and a zeroed array of 2 × 120 = 240
                        // bytes, two bytes per value.
                        Count = 60 * 2;
                        Value = new byte[2 * Count];
                    }
                    else
                    {
                        // Every other tag carries a single value.
                        Count = 1;
                    }

                    ret = fileIOIFD.setField(fRW,
                        0,
                        2,
                        TagId,
                        Type,
                        Count,
                        Value,
                        0,
                        ref iPosAfterSPPA);

                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("setField Tag(" + TagId.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                        return ret;
                    }

                    ++iIndex;
                }

                // Back to the link slot reserved after the entries, now that iPosAfterSPPA holds
                // the end of this group's data.
                ret = fRW.seek(iPosNextIFDOffset);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek NextIFD_OFFSET(" + iPosNextIFDOffset.ToString() + ") in dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

                // APD1 and APD2 point to where the next group's label will start; APD3 writes 0 to
                // end the chain. In writeSppSection1st and updateSppSection, fRW is a new
                // temporary file that starts with this section, so the stored offset counts from
                // the section's first byte, cast to 32 bits.
                if (iNum < 3)
                {
                    ret = fRW.writeValue((UInt32)iPosAfterSPPA);
                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("writeValue AfterSPPA_OFFSET(" + iPosAfterSPPA.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                        return ret;
                    }
                }
                else
                {
                    ret = fRW.writeValue(0);
                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("writeValue SPPA_SECTION_APD" + ret.ToString());
                        return ret;
                    }
                }

                // Leaves fRW at the end of this group's data, so the next call writes its label
                // exactly where the link just written points.
                ret = fRW.seek(iPosAfterSPPA);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek AfterSPPA_OFFSET(" + iPosAfterSPPA.ToString() + ") to dstFile failed retCode:" + ret.ToString());
                    return ret;
                }

            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Appends fOrg's bytes from uiBackwardPos to its end at fRW's current position, with sizes
        /// computed as 32-bit values. A position of 0 copies nothing and returns NG, which both
        /// callers treat as failure. A position equal to the file size asks copyFileReadWrite for 0
        /// bytes and also yields NG.
        /// </summary>
        private EmReturn copySppaSectionBackWard(FileIOReadWrite fRW, FileIOReadWrite fOrg, uint uiBackwardPos)
        {
            EmReturn ret = EmReturn.NG;
            try
            {
                if (uiBackwardPos > 0)
                {
                    ret = fOrg.seek(uiBackwardPos);
                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("seek  uiBackwardPos(" + uiBackwardPos.ToString() + ") in srcFile failed retCode:" + ret.ToString());
                        return ret;
                    }

                    ret = copyFileReadWrite(fOrg, fRW, (UInt32)fOrg.getFileSize() - uiBackwardPos);
                    if (ret != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("copyFileReadWrite failed retCode:" + ret.ToString());
                        return ret;
                    }
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Copies uiCopySize bytes from fSrc's current position to fDst's current position in 1 MiB
        /// chunks, then one chunk of the exact remaining size. Example: 2,621,440 bytes go as
        /// 1,048,576 + 1,048,576 + 524,288; exactly 1,048,576 bytes take the remainder branch,
        /// because the test is strictly greater. A size of 0 skips the loop and returns NG. The
        /// first failed read or write stops the copy and returns its code.
        /// </summary>
        private EmReturn copyFileReadWrite(FileIOReadWrite fSrc, FileIOReadWrite fDst, UInt32 uiCopySize)
        {
            EmReturn ret = EmReturn.NG;
            // コピー用の配列は適当に1MB
            byte[] arr = new byte[1024 * 1024];
            try
            {
                UInt32 uiCopiedSize = 0;
                while (uiCopiedSize < uiCopySize)
                {
                    if (uiCopySize - uiCopiedSize > arr.Length)
                    {
                        // The counter moves on by the full buffer length, so each readBytes call
                        // here has to fill the whole buffer.
                        ret = fSrc.readBytes(ref arr);
                        if (ret != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("readBytes " + arr.Length.ToString() + "bytes from srcFile failed retCode:" + ret.ToString());
                            break;
                        }

                        ret = fDst.writeBytes(arr);
                        if (ret != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("writeBytes " + arr.Length.ToString() + "bytes to dstFile failed retCode:" + ret.ToString());
                            break;
                        }

                        uiCopiedSize += (UInt32)arr.Length;
                    }
                    else
                    {
                        // The last piece gets a buffer of exactly the remaining size, so no bytes
                        // past uiCopySize are read or written.
                        UInt32 uiRemainSize = uiCopySize - uiCopiedSize;
                        byte[] remainArray = new byte[uiRemainSize];
                        ret = fSrc.readBytes(ref remainArray);
                        if (ret != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("readBytes remainArray " + remainArray.Length.ToString() + "bytes from srcFile failed retCode:" + ret.ToString());
                            remainArray = null;
                            break;
                        }

                        ret = fDst.writeBytes(remainArray);
                        if (ret != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("writeBytes remainArray " + remainArray.Length.ToString() + "bytes to dstFile failed retCode:" + ret.ToString());
                            remainArray = null;
                            break;
                        }

                        uiCopiedSize += (UInt32)remainArray.Length;
                        remainArray = null;
                    }
                }
                arr = null;
            }
            catch (System.Exception e)
            {
                arr = null;
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Reads the directory section's offset from the file's last four bytes. BitConverter
        /// decodes in the machine's byte order, not in fileRead.byteOrder.
        /// </summary>
        private EmReturn GetDirestorySectionPosition(FileIOReadWrite fOrg, out uint resultDirectoryPos)
        {
            resultDirectoryPos = 0;

            Byte[] bytesDirectory = new byte[4];
            // Reads at file size − 4; on failure resultDirectoryPos stays 0.
            EmReturn ret = fOrg.readBytes((Int64)fOrg.getFileSize() - 4, ref bytesDirectory);
            if (ret != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("readBytes directoryPos failed retCode:" + ret.ToString());
                return ret;
            }

            resultDirectoryPos = BitConverter.ToUInt32(bytesDirectory, 0);
            return ret;
        }

        /// <summary>
        /// Called after a section of lAddedByteSize bytes was inserted at uiUpperPos. The old
        /// directory pointer moved with the file's tail, so it is read again from the new last four
        /// bytes, raised by the added size and written back in place.
        /// FileIODirectorySection.writeDirectorySection then receives the position, the size and
        /// the type SPPA. Example: a stored pointer of 9000 and 3000 added bytes give 12000.
        /// </summary>
        private EmReturn updateDirectorySection(FileIOReadWrite fOrg, Int64 lAddedByteSize, ImageFileInfo fileInfo, uint uiUpperPos)
        {
            EmReturn ret = EmReturn.NG;
            try
            {
                //先頭から4バイトもってきて、ディレクトリがある位置を取得する
                uint uiOriginalDirectoryPos = 0;
                ret = GetDirestorySectionPosition(fOrg, out uiOriginalDirectoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed retCode:" + ret.ToString());
                    return ret;
                }

                // もともとのディレクトリが格納された場所 + SPPAのサイズ で新しいディレクトリがある場所が確定
                uint uiNewDirectoryPos = uiOriginalDirectoryPos + (uint)lAddedByteSize;

                // 元データのディレクトリがある部分を新しいディレクトリがある位置に更新
                ret = fOrg.writeValue((Int64)fOrg.getFileSize() - 4, uiNewDirectoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue newDirectoryPos failed retCode:" + ret.ToString());
                    return ret;
                }
                FileIODirectorySection fileIODirectorySec = new FileIODirectorySection();

                ret = fileIODirectorySec.writeDirectorySection(fOrg, fileInfo, uiUpperPos, (uint)lAddedByteSize, "SPPA");
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeDirectorySection SPPA failed retCode:" + ret.ToString());
                    return ret;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Variant for a replaced section: the pointer moves by the new size minus the old length
        /// uiUpperLength. Example: pointer 9000, new section 3000 and old length 2500 give 9500.
        /// FileIODirectorySection.updateDirectorySection receives the position, the new size, the
        /// type and the old length.
        /// </summary>
        private EmReturn updateDirectorySectionSPPAAdditonal(FileIOReadWrite fOrg, Int64 lAddedByteSize, ImageFileInfo fileInfo, uint uiUpperPos, uint uiUpperLength)
        {
            EmReturn ret = EmReturn.NG;
            try
            {
                //先頭から4バイトもってきて、ディレクトリがある位置を取得する
                uint uiOriginalDirectoryPos = 0;
                ret = GetDirestorySectionPosition(fOrg, out uiOriginalDirectoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed retCode:" + ret.ToString());
                    return ret;
                }

                // もともとのディレクトリが格納された場所 + SPPAのサイズ で新しいディレクトリがある場所が確定
                uint uiNewDirectoryPos = uiOriginalDirectoryPos + ((uint)lAddedByteSize - uiUpperLength);

                // 元データのディレクトリがある部分を新しいディレクトリがある位置に更新
                ret = fOrg.writeValue((Int64)fOrg.getFileSize() - 4, uiNewDirectoryPos);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue newDirectoryPos failed retCode:" + ret.ToString());
                    return ret;
                }
                FileIODirectorySection fileIODirectorySec = new FileIODirectorySection();

                ret = fileIODirectorySec.updateDirectorySection(fOrg, fileInfo, uiUpperPos, (uint)lAddedByteSize, "SPPA", uiUpperLength);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeDirectorySection SPPA failed retCode:" + ret.ToString());
                    return ret;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }

            return ret;
        }

        /// <summary>
        /// Records the selected parameter group by overwriting a four-byte label inside the file's
        /// SPPA section, through its own handle opened by file name. Returns NG when no SPPA entry
        /// exists. X3F_OPERATION_MODE writes at offset + 12 and any other mode at offset + 16.
        /// E_SPPA_GROUP_2 and E_SPPA_GROUP_3 write APD2 and APD3, and every other value writes
        /// APD1.
        /// </summary>
        public EmReturn setLastSection(ImageFileInfo imageFileInfo, E_SPPA_SELECT_GROUP eNum, EProcessMode eMode)
        {
            uint uiSppaOffset = 0;
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fioUpdate = new FileIOReadWrite();

            try
            {
                foreach (var entry in imageFileInfo.Directory.entry)
                {
                    if (entry.Type.CompareTo("SPPA") == 0)
                    {
                        uiSppaOffset = entry.Offset;
                        break;
                    }
                }
                // A uint cannot be below 0, so this test means offset 0, which also stands for not
                // found; an SPPA section really stored at 0 would be refused as well.
                if (uiSppaOffset <= 0)
                {
                    DortanexPhotoProUtility.Log("imageFileInfo.Directory.entry do not have SPPA section");
                    return EmReturn.NG;
                }

                DortanexPhotoProUtility.Log("before openUpdate");
                // Opened for update by name, separately from any handle the caller may hold on the
                // same file.
                ret = fioUpdate.openUpdate(imageFileInfo.FileName);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.openUpdate failed retCode:" + ret.ToString());
                    return ret;
                }

                if (eMode == EProcessMode.X3F_OPERATION_MODE)
                {
                    uiSppaOffset = uiSppaOffset + 12;
                }
                else
                {
                    uiSppaOffset = uiSppaOffset + 16;
                }
                ret = fioUpdate.seek(uiSppaOffset);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.seek failed retCode:" + ret.ToString());
                    return ret;
                }

                byte[] saveValue = System.Text.Encoding.ASCII.GetBytes("APD1");
                switch (eNum)
                {
                    case E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2:
                        saveValue = System.Text.Encoding.ASCII.GetBytes("APD2");
                        break;
                    case E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3:
                        saveValue = System.Text.Encoding.ASCII.GetBytes("APD3");
                        break;
                    default:
                        break;
                }

                ret = fioUpdate.writeBytes(saveValue);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.writeBytes failed retCode:" + ret.ToString());
                    return ret;
                }
                // Closed here and again in finally; the finally call also covers the early
                // returns.
                fioUpdate.close();
                DortanexPhotoProUtility.Log("after close");
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            finally
            {
                fioUpdate.close();
            }

            return ret;
        }

        /// <summary>
        /// Reads the four-byte group label that setLastSection writes, at the same mode-dependent
        /// offset, and maps APD1, APD2 or APD3 to a group. A missing SPPA entry, a failed open,
        /// seek or read, and an unknown label all give E_SPPA_GROUP_1 instead of an error code;
        /// only exceptions escape, after logging.
        /// </summary>
        public E_SPPA_SELECT_GROUP getLastSection(ImageFileInfo imageFileInfo, EProcessMode eMode)
        {
            uint uiSppaOffset = 0;
            EmReturn ret = EmReturn.OK;
            E_SPPA_SELECT_GROUP uiResultSelectGroup = E_SPPA_SELECT_GROUP.E_SPPA_GROUP_1;
            FileIOReadWrite fioUpdate = new FileIOReadWrite();

            try
            {
                foreach (var entry in imageFileInfo.Directory.entry)
                {
                    if (entry.Type.CompareTo("SPPA") == 0)
                    {
                        uiSppaOffset = entry.Offset;
                        break;
                    }
                }

                // SPPAセクションが見つからなかったら、GROUP_1を返す
                if (uiSppaOffset <= 0)
                {
                    return uiResultSelectGroup;
                }

                ret = fioUpdate.openRead(imageFileInfo.FileName);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("openRead failed retCode:" + ret.ToString() + " So return E_SPPA_GROUP_1 ");
                    return uiResultSelectGroup;
                }

                if (eMode == EProcessMode.X3F_OPERATION_MODE)
                {
                    uiSppaOffset = uiSppaOffset + 12;
                }
                else
                {
                    uiSppaOffset = uiSppaOffset + 16;
                }
                ret = fioUpdate.seek(uiSppaOffset);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek failed retCode:" + ret.ToString() + " So return E_SPPA_GROUP_1 ");
                    return uiResultSelectGroup;
                }

                byte[] bufValue = new byte[4];

                ret = fioUpdate.readBytes(ref bufValue);
                if (ret != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.readBytes failed retCode:" + ret.ToString());
                    return uiResultSelectGroup;
                }

                // ASCII decoding replaces bytes above 0x7F with '?', so such labels cannot match
                // any case and fall to the default.
                string strValue = System.Text.Encoding.ASCII.GetString(bufValue);
                switch (strValue)
                {
                    case "APD3":
                        uiResultSelectGroup = E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3;
                        break;
                    case "APD2":
                        uiResultSelectGroup = E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2;
                        break;
                    case "APD1":
                        uiResultSelectGroup = E_SPPA_SELECT_GROUP.E_SPPA_GROUP_1;
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                throw e;
            }
            finally
            {
                // Runs on every path, including the early returns above, so the read handle opened
                // here is closed each time.
                fioUpdate.close();
            }

            return uiResultSelectGroup;
        }
    }
}
