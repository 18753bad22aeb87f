/*
 * Reads, inserts, replaces and selects the SPPA section of an image file whose last four bytes
 * hold the position of a directory section, which lists typed sections by offset and length.
 * Reading finds the SPPA entry in the parsed directory and passes its offset to an IFD reader,
 * then adds three default slider entries for some models. Writing builds a new SPPA section in a
 * temporary file: a header plus three APD blocks of tag entries with default values. It appends
 * the original file's tail after that section, copies the result back over the original from the
 * section's position, then shifts the stored directory position and entries by the size change. A
 * separate pair of methods reads or overwrites the four-byte APD names at fixed offsets inside an
 * existing SPPA section to select one of three groups. Most steps return an EmReturn code, log
 * failures and stop at the first one, while exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dortanex.PhotoPro.Common;
using Common = Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Its only state is the tag table below, and every method that writes opens, closes and
    /// deletes its own temporary stream, so calls do not depend on earlier calls on the same
    /// instance.
    /// </summary>
    public class FileIOSPP
    {
        #region ===== TAG TYPE 定義 =====
        /// <summary>
        /// Pairs a tag ID with the field type that createSppaSectionData writes for it; each row of
        /// the table becomes one entry in every APD block of a newly built section.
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
        /// The order of rows fixes the order of entries in each APD block, and the row count is
        /// written as each block's entry count, so adding, removing or reordering a row changes the
        /// layout of every SPPA section written afterwards. Only the low 16 bits of each TagID
        /// reach the file, while getX3FTagDefineIndex compares the full value.
        /// </summary>
        private List<X3FTagDefine> m_X3FFieldTypeList = new List<X3FTagDefine>()
        {
            #region TAG TYPE定義
            new X3FTagDefine(EmTagID.TAG_SPP_WHITEBALANCE                   ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_MODE                     ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_EXPOSURE_ADJUST                ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_CONTRAST_ADJUST                ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SHADOW_ADJUST                  ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_HIGHLIGHT_ADJUST               ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SATURATION_ADJUST              ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SHARPNESS_ADJUST               ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_X3_FILL_LIGHT_ADJUST           ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_HIGHLIGHT_BLEND_LVL            ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_RED               ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_GREEN             ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ADJUST_BLUE              ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_CHROMA_NOISE_REDUC_LVL         ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_LUMA_NOISE_REDUCTION_LVL       ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BANDING_NOISE_REDUC_LVL        ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_EXPOSURE_ADJUST             ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_CONTRAST_ADJUST             ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_SHADOW_ADJUST               ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HIGHLIGHT_ADJUST            ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_SHARPNESS_ADJUST            ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_X3_FILL_LIGHT_ADJUST        ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_LUMA_NOISE_REDUC_LVL        ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_BANDING_NOISE_REDUC_LVL     ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_RED            ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_GREEN          ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_COLOR_MIXING_BLUE           ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_RED           ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_GREEN         ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONING_COLORS_BLUE          ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_CROP_AREA                      ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_ONOFF_SW     ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_LENS_SW      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_RED          ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_ABER_CORREC_BLUE         ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_CORREC_SW             ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_HUE             ,   EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_HUE_RANGE       ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_GREEN_FUZZINESS       ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_HUE            ,   EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_HUE_RANGE      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_DEFRINGE_MAGENT_FUZZINESS      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_ONOFF_SW         ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_SIZE             ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_FILM_GRAIN_ROUGHNESS        ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_SW               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_ADJUST           ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_VIGNETTING_POSITION         ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_SHADING_BLEND_RATIO      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_TEMPARTURE               ,   EmFieldType.SHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_SW          ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_SHADOW      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COLLECT_HILIGHT     ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COMP_MODE           ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONE_CURVE_COMP_INOUT_VALUE    ,   EmFieldType.UNDEFINED),
            new X3FTagDefine(EmTagID.TAG_SPP_HPC_SW                         ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_HPC_VALUE                      ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HPC_SW                      ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_HPC_VALUE                   ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_COLOR ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_RESIDUAL_NOISE_REDUC_LVL_MONO  ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_SFD_4POINTS_XY_SHIFT           ,   EmFieldType.SSHORT),
            new X3FTagDefine(EmTagID.TAG_SPP_GHOST_CRRECTION_COLOR          ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_1ST                  ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_2ND                  ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_3RD                  ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_4TH                  ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_5TH                  ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_SHADOW               ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_DARK                 ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_LIGHT                ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_TONECURVE_HIGHLIGHT            ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_1ST               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_2ND               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_3RD               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_4TH               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_5TH               ,   EmFieldType.BYTE),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_SHADOW            ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_DARK              ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_LIGHT             ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_BW_TONECURVE_HIGHLIGHT         ,   EmFieldType.SRATIONAL),
            new X3FTagDefine(EmTagID.TAG_SPP_COLOR_MODE_EFFECT_SLIDER       ,   EmFieldType.SRATIONAL),
            #endregion
        };
        #endregion TAG TYPE 定義

        #region ===== TAG定義 の IndexからTAGを取得する関数 =====
        /// <summary>
        /// 指定されたTAGがSPP_X3FTAG_TYPE配列の何番目かを返す
        /// </summary>
        /// <param name="searchTagID"></param>
        /// <returns></returns>
        public int getX3FTagDefineIndex(uint searchTagID)
        {
            // Pairs each row with its position and keeps the positions whose TagID equals the
            // request; if an ID appears more than once, only the first matching index is returned
            // below.
            var indexList = m_X3FFieldTypeList
                .Select((item, index) => new { Index = index, Value = item })
                .Where(item => (uint)item.Value.TagID == searchTagID)
                .Select(item => item.Index)
                .ToList();
            // An ID absent from the table is logged and raised as an exception rather than
            // returned as a sentinel, so callers must only pass IDs that are listed in
            // m_X3FFieldTypeList.
            if (indexList.Count() <= 0)
            {
                string errStr = "getX3FTagDefineIndex faild. searchTagID:" + searchTagID;
                DortanexPhotoProUtility.Log(errStr);
                throw new Exception(errStr);
            }

            return indexList[0];
        }
        #endregion TAG定義 の IndexからTAGを取得する関数

        #region ===== READ関数 =====
        /// <summary>
        /// SPP_SECTIONを読み込む
        /// </summary>
        /// <param name="fileRead">Read対象ファイル</param>
        /// <param name="fileInfo">ファイル情報(Read時は空の状態)</param>
        /// <returns>処理結果</returns>
        public EmReturn readSpp(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            // The reader's byte order is set to little-endian below before any section is read.
            // When both steps succeed, retCode ends as the result of readSPPIFD.
            EmReturn retCode = EmReturn.NG;
            uint uiValue = 0;

            // default ByteOrder = LITTLE_ENDIAN
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            try
            {
                // SPPセクションまでshiftする
                retCode = getSppOffset(fileRead, fileInfo, out uiValue);
                // A file whose parsed directory has no SPPA entry stops here with UNDEINED_TAG,
                // and nothing is read from the stream.
                if (retCode != EmReturn.OK)
                {
                    return retCode;
                }

                // SPPSectionの読み込み→Tag情報の読み込み
                // SPPファイルのFileTypeはFOV
                FileIOIFD ifdIO = new FileIOIFD();
                // uiValue now holds the SPPA section's absolute offset taken from the directory
                // entry; readSPPIFD fills fileInfo from that position, and bSkip is passed through
                // unchanged.
                retCode = ifdIO.readSPPIFD(fileRead, fileInfo, uiValue, bSkip);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readSPPIFD failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Runs only after a successful IFD read, so the slider entries are added only
                // where the file's own entries lack them; the stored flag records whether anything
                // was added.
                fileInfo.X3FF23SPPAddTagFlag = addX3FIfdEntryColorModeSlider(fileInfo);
            }
            catch (Exception ex)
            {
                // Exceptions from either step are logged with their message and rethrown, so
                // callers see both the log line and the exception.
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// X3F_F23系専用の現像パラメータ(ColorModeSlider)を追加する
        /// </summary>
        /// <param name="fileInfo">追加対象</param>
        public bool addX3FIfdEntryColorModeSlider(ImageFileInfo fileInfo)
        {
            bool retChanged = false;
            // Any file that neither FileIOUtility check accepts is left untouched and the method
            // reports false.
            if ((FileIOUtility.IsX3fF23Quatoro(fileInfo) || FileIOUtility.IsX3fF23Tiger(fileInfo)) == false)
            {
                return false;
            }

            // This template entry is never added itself; each missing tag gets its own copy made
            // through the IfdEntry copy constructor, with only tagId changed afterwards.
            IfdEntry ifdEntry = new IfdEntry();
            // The value list holds 0 then 10, and valueSize counts 4 bytes per listed value,
            // giving 8 bytes for the single SRATIONAL value declared by count 1.
            ifdEntry.Value.Add(0);
            ifdEntry.Value.Add(10);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 4 * ifdEntry.Value.Count;
            ifdEntry.fieldType = EmFieldType.SRATIONAL;
            ifdEntry.tagId = 0;

            // 追加対象TagID
            // TAG_SPP_COLOR_MODE_EFFECT_SLIDER = 0x210053,
            // TAG_X3F_FOVB_COLOR_MODE_EFFECT_SLIDER = 0x220053,
            // TAG_X3F_FOVI_COLOR_MODE_EFFECT_SLIDER = 0x230053
            List<uint> searchTagIDList = new List<uint>() { 0x210053, 0x220053, 0x230053 };

            // Each of the three IDs is checked separately, so a file that already has some of them
            // gains only the missing ones, and retChanged becomes true as soon as one is added.
            // Example: if only 0x220053 exists, entries for 0x210053 and 0x230053 are added and
            // true is returned.
            foreach (uint tagId in searchTagIDList)
            {
                if (fileInfo.fineIfdEntry(tagId) == null)
                {
                    retChanged = true;

                    IfdEntry newEntry = new IfdEntry(ifdEntry);
                    newEntry.tagId = tagId;
                    fileInfo.addIfdEntry(newEntry);
                }
            }

            return retChanged;
        }

        /// <summary>
        /// 処理対象ファイルがSPPファイルタイプだった場合そのOffsetを返す
        /// </summary>
        /// <param name="fileInfo">左記情報に基づき判断</param>
        /// <param name="offset">OffsetにSPPのXX1へのOffset値を格納</param>
        /// <returns>処理結果</returns>
        private EmReturn getSppOffset(
            FileIOReadWrite fileRead, ImageFileInfo fileInfo, out uint offset)
        {
            // Scans the directory entries in order and returns the first whose Type is exactly
            // "SPPA"; when none matches, offset stays 0 and UNDEINED_TAG is returned.
            offset = 0;
            DirectorySectionEntry entry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if (entry.Type == "SPPA")
                {
                    offset = entry.Offset;
                    return EmReturn.OK;
                }
            }

            // "SPPA"が無い場合はエラー
            return EmReturn.UNDEINED_TAG;
        }

        /// <summary>
        /// 処理対象ファイルがSPPファイルタイプだった場合そのOffset/Lengthを返す
        /// </summary>
        /// <param name="fileInfo">左記情報に基づき判断</param>
        /// <param name="offset">OffsetにSPPのXX1へのOffset値を格納</param>
        /// <param name="length">LengthにSPPのLength値を格納</param>
        /// <returns>処理結果</returns>
        private EmReturn getSppOffsetLength(
            FileIOReadWrite fileRead, ImageFileInfo fileInfo, out uint offset, out uint length)
        {
            // Same search as getSppOffset, but it also returns the section length, which
            // updateSppSection needs to know where the old section ends and how much the file
            // changes.
            offset = 0;
            length = 0;
            DirectorySectionEntry entry = null;
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                entry = fileInfo.Directory.entry[i];
                if (entry.Type == "SPPA")
                {
                    offset = entry.Offset;
                    length = entry.Length;
                    return EmReturn.OK;
                }
            }

            // "SPPA"が無い場合はエラー
            return EmReturn.UNDEINED_TAG;
        }
        #endregion READ関数

        #region ===== WRITE1stSPP関数 =====
        /// <summary>
        /// SPPセクションより前の内容とDirectoryを一時ファイルへ移し、DirectoryのOffsetとEntry数を更新する
        /// </summary>
        /// <param name="fileRead">読込ファイル</param>
        /// <param name="fileWriteTemp">書込先の一時ファイル</param>
        /// <param name="fileReadInfo">左記情報に基づき判断</param>
        /// <returns>処理結果</returns>
        public EmReturn removeSppSection(
            FileIOReadWrite fileRead, FileIOReadWrite fileWriteTemp, ImageFileInfo fileReadInfo)
        {
            EmReturn retCode = EmReturn.NG;
            try
            {
                // Entries are collected in directory order up to the first SPPA entry. Entries
                // after it are dropped from the count, and if no SPPA entry exists every entry is
                // kept and the cut position stays 0.
                uint uiSectionOffsetBeforeSPP = 0;
                List<DirectorySectionEntry> fileEntryListWithoutSPP = new List<DirectorySectionEntry>();
                foreach (DirectorySectionEntry entry in fileReadInfo.Directory.entry)
                {
                    if (entry.Type == "SPPA")
                    {
                        uiSectionOffsetBeforeSPP = entry.Offset;
                        break;
                    }

                    // SPP以外のセクションをリストに格納する
                    fileEntryListWithoutSPP.Add(entry);
                }
                // The directory position comes from the file's last four bytes and is read before
                // the reader is rewound for the copy.
                uint directorySectionPos = 0;
                retCode = GetDirestorySectionPosition(fileRead, out directorySectionPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Rewinds so the copy below starts at byte 0 of the original and stops exactly
                // where the SPPA section began.
                retCode = fileRead.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos("
                        + "0" + ") failed" + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 読込ファイルから0～SPPセクション前までを変換先ファイルにそのまま移す
                retCode = copyFileReadWrite(fileRead, fileWriteTemp, uiSectionOffsetBeforeSPP);
                // copyFileReadWrite returns NG for a zero size, so a file without an SPPA entry,
                // or with SPPA at offset 0, stops here with an error.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (org to temp) copy size("
                        + uiSectionOffsetBeforeSPP + ") failed" + "retCode" + ":" + retCode);
                    return retCode;
                }

                // The temporary file now ends where the SPPA section began, and the directory is
                // copied to that point, directly after the kept sections.
                retCode = fileRead.seek(directorySectionPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos("
                        + directorySectionPos + ") failed" + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Directory Sectionも新ファイルに記述する
                // (Directory Offsetまでの12bytes+すでに保持してるDirectoryEntryの個数*12bytes
                uint sectionCopySize = 12 + 12 * (uint)(fileEntryListWithoutSPP.Count);
                // The copy size covers the 12-byte directory header plus one 12-byte entry per
                // kept section. Example: 4 kept entries give 12 + 48 = 60 bytes. Entries after the
                // first SPPA entry are not copied.
                retCode = copyFileReadWrite(fileRead, fileWriteTemp, sectionCopySize);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (org to temp) copy size("
                        + sectionCopySize + ") failed" + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Directory Sectionのオフセットを更新
                retCode = fileWriteTemp.writeValue(uiSectionOffsetBeforeSPP);
                // The four bytes just written follow the copied directory and hold its new start,
                // the old SPPA offset, so the temporary file ends with a trailing directory
                // pointer of the same kind as the original's.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.writeValue failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Directory Count を変更
                retCode = fileWriteTemp.seek(uiSectionOffsetBeforeSPP + 8);
                // The seek above lands on byte 8 of the copied directory header, where the entry
                // count is replaced with the number of kept entries. Example: a directory copied
                // to 5000 gets its count written at 5008.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos("
                        + directorySectionPos + ") failed" + "retCode" + ":" + retCode);
                    return retCode;
                }
                retCode = fileWriteTemp.writeValue((uint)(fileEntryListWithoutSPP.Count));
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.writeValue failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            finally
            {
                // The reader is rewound to 0 on every path. On the success path the method returns
                // this seek's result, while early returns keep their own error code, because the
                // return value is taken before finally runs.
                retCode = fileRead.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed " + "retCode" + ":" + retCode);
                }
            }
            return retCode;
        }

        /// <summary>
        /// Inserts a newly built SPPA section at the position chosen by getSPPAPos and shifts
        /// everything from that position onward. The result is written back into fileRead, so that
        /// stream must allow seeking and writing as well as reading.
        /// </summary>
        public EmReturn writeSppSection1st(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            EmReturn retCode = EmReturn.NG;
            uint uiSPPAPos = 0;

            // FIOW格納内容書込先ファイル取得
            string tmpFileName = CreateTemporaryFileName(fileInfo);
            // The temporary stream is closed and its file deleted in finally, on every path,
            // including failures and exceptions.
            FileIOReadWrite fileWriteTemp = new FileIOReadWrite();

            try
            {
                //SPPAセクションの位置取得
                retCode = getSPPAPos(fileInfo, ref uiSPPAPos);
                // NOT_EXIST from getSPPAPos ends the method before the temporary file is opened,
                // although finally still runs its close and delete.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("getSPPAPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                DortanexPhotoProUtility.Log("before openWrite");
                // RAWストリームの確保
                retCode = fileWriteTemp.openWrite(tmpFileName);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.openWrite file:" + tmpFileName + " failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // SPPAセクションを作る
                retCode = createSppaSection(fileWriteTemp, fileInfo);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSection fileWriteTemp(" + tmpFileName + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 追加したバイト数を計算するために、ファイル位置を取得する
                long lAddedByteSize = fileWriteTemp.getFileSize();

                // 前回までに作ったファイルの後ろにORGから読み込んだSPPAセクションより先のアドレスを書き込む
                retCode = copySppaSectionBackWard(fileWriteTemp, fileRead, uiSPPAPos);
                // lAddedByteSize, captured just before, holds only the new section's size because
                // the temporary file held nothing else yet. The copy then appends the original
                // from uiSPPAPos to its end. Example: a 3000-byte section inserted at 10000 in a
                // 50000-byte file gives a 43000-byte temporary file.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copySppaSectionBackWard  dst:fileWriteTemp(" + tmpFileName + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Both streams are repositioned so that the whole temporary file is written over
                // the original starting at uiSPPAPos, leaving the bytes before that position
                // untouched.
                retCode = fileWriteTemp.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileWriteTemp(" + tmpFileName + ")  to 0 failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                retCode = fileRead.seek(uiSPPAPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + uiSPPAPos + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 保存用のファイルから 書き込んだ先頭からファイルをコードほど全てのファイルに移す
                retCode = copyFileReadWrite(fileWriteTemp, fileRead, fileWriteTemp.getFileSize());
                // After this copy the original is longer by lAddedByteSize, growing from 50000 to
                // 53000 bytes in the example, and its last four bytes are still the original
                // directory pointer copied from the old tail.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (temp to org) copy size("
                        + fileWriteTemp.getFileSize() + ") failed retCode:" + retCode);
                    return retCode;
                }

                // updateDirectorySection relies on that unchanged trailing pointer to compute
                // where the directory now starts, and it receives the insert position to shift the
                // entries behind it.
                retCode = updateDirectorySection(fileRead, lAddedByteSize, fileInfo, uiSPPAPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("updateDirectorySection AddedByteSize("
                        + lAddedByteSize + ") failed retCode:" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            finally
            {
                fileWriteTemp.close();
                DortanexPhotoProUtility.Log("after close");

                // Deletion follows close, so the stream no longer holds the file when it is
                // removed, and no temporary file is left after the method returns.
                File.Delete(tmpFileName);

                retCode = fileRead.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed " + "retCode" + ":" + retCode);
                }
            }
            return retCode;
        }
        #endregion WRITE1stSPP関数

        #region ===== UPDATE DRIVE-LUT RECIPE関数 =====
        /// <summary>
        /// SPPセクションを更新する
        /// </summary>
        /// <param name="fileRead">変更対象ファイル</param>
        /// <param name="fileInfo">ファイル情報として保持するデータ</param>
        /// <returns>処理結果</returns>
        public EmReturn updateSppSection(
            FileIOReadWrite fileRead,
            ImageFileInfo fileInfo)
        {
            // Replaces an existing SPPA section in place. The steps match writeSppSection1st,
            // except that the original tail is taken from the end of the old section, so the old
            // bytes are dropped and the size change is the new size minus the old length.
            EmReturn retCode = EmReturn.NG;
            uint uiSPPAPos = 0;
            uint uiSPPALength = 0;

            // FIOW格納内容書込先ファイル取得
            string tmpFileName = CreateTemporaryFileName(fileInfo);
            FileIOReadWrite fileWriteTemp = new FileIOReadWrite();

            try
            {
                //SPPAセクションの位置取得
                retCode = getSppOffsetLength(fileRead, fileInfo, out uiSPPAPos, out uiSPPALength);
                // Unlike writeSppSection1st, the position and length come from the existing SPPA
                // directory entry, so a file without one returns UNDEINED_TAG here.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("getSppOffsetLength failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                DortanexPhotoProUtility.Log("before openWrite");
                // RAWストリームの確保
                retCode = fileWriteTemp.openWrite(tmpFileName);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.openWrite file:" + tmpFileName + " failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // SPPAセクションを作る
                retCode = createSppaSection(fileWriteTemp, fileInfo);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSection fileWriteTemp(" + tmpFileName + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 追加したバイト数を計算するために、ファイル位置を取得する
                long lAddedByteSize = fileWriteTemp.getFileSize();

                // 前回までに作ったファイルの後ろにORGから読み込んだSPPAセクションより先のアドレスを書き込む
                retCode = copySppaSectionBackWard(fileWriteTemp, fileRead, uiSPPAPos + uiSPPALength);
                // Starting the copy at uiSPPAPos + uiSPPALength skips the old section. Example: an
                // old 2800-byte section at 10000 in a 50000-byte file and a new 3000-byte section
                // give a temporary file of 3000 + 37200 = 40200 bytes and a 50200-byte result.
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copySppaSectionBackWard  dst:fileWriteTemp(" + tmpFileName + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                retCode = fileWriteTemp.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileWriteTemp(" + tmpFileName + ")  to 0 failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                retCode = fileRead.seek(uiSPPAPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek fileRead to pos(" + uiSPPAPos + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 保存用のファイルから 書き込んだ先頭からファイルをコードほど全てのファイルに移す
                retCode = copyFileReadWrite(fileWriteTemp, fileRead, fileWriteTemp.getFileSize());
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("copyFileReadWrite (temp to org) copy size("
                        + fileWriteTemp.getFileSize() + ") failed retCode:" + retCode);
                    return retCode;
                }

                // Receives both the new size and the old length so that the directory can be
                // shifted by their difference, which is 200 bytes in the example.
                retCode = updateDirectorySectionSPPAAdditonal(fileRead, lAddedByteSize, fileInfo, uiSPPAPos, uiSPPALength);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("updateDirectorySection AddedByteSize("
                        + lAddedByteSize + ") failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            finally
            {
                fileWriteTemp.close();
                DortanexPhotoProUtility.Log("after close");

                File.Delete(tmpFileName);

                retCode = fileRead.seek(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fileRead.seek(0) in finally failed " + "retCode" + ":" + retCode);
                }
            }
            return retCode;
        }

        /// <summary>
        /// 一時ファイルを作る
        /// </summary>
        /// <param name="fileInfo">FileInfo</param>
        /// <returns>一時ファイルの名前を戻す</returns>
        private string CreateTemporaryFileName(
            ImageFileInfo fileInfo)
        {
            // Appends "temp" to the full file name, so the temporary file sits beside the
            // original; for example "IMG.X3F" becomes "IMG.X3Ftemp".
            return fileInfo.FileName + "temp";
        }

        /// <summary>
        /// リトルエンディアンにて
        /// ORGファイルの0～uint8 の存在しているファイルの箇所にSPPAHeaderが見つからなかった場合（新規でつくる）
        /// DirectoryInfoのValueに記載されている値を参照して、 SPPAへのポジションを取得する。
        /// RAWの場合、直前のIMA2のオフセットとLengthを足す。
        /// SPPA及びJPGの場合、直前のSOIのオフセットとLengthを足す。
        /// </summary>
        /// <param name="fileInfo">FileInfo</param>
        /// <param name="uiSPPAPos">格納材料return用</param>
        /// <returns>処理結果</returns>
        public EmReturn getSPPAPos(
            ImageFileInfo fileInfo,
            ref uint uiSPPAPos)
        {
            // Counts the IMA2 entries seen so far in directory order; the count decides which IMA2
            // entry ends the search.
            int iIma2cnt = 0;
            bool bCamf_befor_Ima2flg;

            switch (fileInfo.FileType)
            {
                case EmFileType.FOVi:    // Foveonの場合（FOViファイルタイプ）
                    // For FOVi files an existing SPPA entry's offset is returned as is.
                    foreach (DirectorySectionEntry entry in fileInfo.Directory.entry)
                    {
                        if (entry.Type == "SPPA")
                        {
                            uiSPPAPos = entry.Offset;
                            return EmReturn.OK;
                        }
                    }
                    // Without an SPPA entry, the position is the end of the last directory entry:
                    // offset 40000 with length 8000 gives 48000. An empty entry list makes this
                    // indexing throw.
                    uiSPPAPos
                        = fileInfo.Directory.entry[fileInfo.Directory.entry.Count - 1].Offset
                        + fileInfo.Directory.entry[fileInfo.Directory.entry.Count - 1].Length;
                    return EmReturn.OK;

                default:
                    // Other file types need at least two directory entries, since entries 0 and 1
                    // are indexed directly. The flag is set when entry 1 is CAMF and lies earlier
                    // in the file than entry 0.
                    bCamf_befor_Ima2flg = (fileInfo.Directory.entry[1].Type == "CAMF" &&
                                                fileInfo.Directory.entry[1].Offset < fileInfo.Directory.entry[0].Offset);

                    foreach (DirectorySectionEntry entry in fileInfo.Directory.entry)
                    {
                        if (entry.Type == "IMA2")
                        {
                            iIma2cnt++;
                            // With the flag set, the first IMA2 entry ends the search; without it,
                            // the first is skipped and the second is used. Example: IMA2 entries
                            // at 1000 with length 500 and at 2000 with length 3000 give 1500 with
                            // the flag and 5000 without.
                            if (bCamf_befor_Ima2flg)
                            {
                                if (iIma2cnt != 1)
                                {
                                    continue;
                                }
                                uiSPPAPos = entry.Offset + entry.Length;
                                return EmReturn.OK;
                            }

                            if (iIma2cnt == 2)
                            {
                                uiSPPAPos = entry.Offset + entry.Length;
                                return EmReturn.OK;
                            }
                        }
                    }
                    // Reached when the required IMA2 entry is missing, for example a directory
                    // with a single IMA2 and entry 1 not an earlier CAMF; uiSPPAPos keeps the
                    // value the caller passed.
                    DortanexPhotoProUtility.Log("not found second IMA2 entry. return NOT_EXIST");
                    return EmReturn.NOT_EXIST;
            }
        }

        /// <summary>
        /// SPPAセクションの内容を新規作成する
        /// </summary>
        /// <param name="fRW">変換先ファイルストリーム</param>
        /// <param name="fileInfo">ファイル情報として保持するデータ</param>
        /// <returns>処理結果</returns>
        private EmReturn createSppaSection(
            FileIOReadWrite fRW,
            ImageFileInfo fileInfo)
        {
            // Writes at the stream's current position. Both callers pass a newly opened temporary
            // file, so every offset written inside the APD blocks counts from the section start.
            EmReturn retCode = EmReturn.NG;
            try
            {
                retCode = createSppaSectionHeader(fRW);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("createSppaSectionHeader failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
                // "APD1"、"APD2"、"APD3"ヘッダ項目を出力
                for (int i = 1; i <= 3; i++)
                {
                    // Blocks APD1, APD2 and APD3 are written in that order with the same default
                    // contents; only APD3 ends with a zero link to a following block.
                    retCode = createSppaSectionData(fRW, i, fileInfo);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("createSppaSectionData(" + i + ") to dstFile failed " + "retCode" + ":" + retCode);
                        return retCode;
                    }
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// SPPAセクションのHeaderを作成する
        /// </summary>
        /// <param name="fRW">変換先ファイルストリーム</param>
        /// <returns>処理結果</returns>
        private EmReturn createSppaSectionHeader(
            FileIOReadWrite fRW)
        {
            EmReturn retCode = EmReturn.NG;

            try
            {
                // "SECs"セクションを出力
                SPPASection sppSection = new SPPASection();
                // The header is the four ASCII bytes "SECs", then the version and type values,
                // then two four-byte APD names; setLastSection and getLastSection address these
                // names at 12 and 16 bytes past the section start.
                sppSection.SectionId = "SECs";
                byte[] bySecId;
                bySecId = System.Text.Encoding.ASCII.GetBytes(sppSection.SectionId);
                retCode = fRW.writeBytes(bySecId);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes secID(" + sppSection.SectionId + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                sppSection.SectionVersion = 0x00100000;
                retCode = fRW.writeValue(sppSection.SectionVersion);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SectionVersion(" + sppSection.SectionVersion + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                sppSection.Type = 1;
                retCode = fRW.writeValue(sppSection.Type);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.Type(" + "" + sppSection.Type + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // The color and mono primary names both start as "APD1", so a new section selects
                // group 1 for both until setLastSection changes one of them.
                sppSection.PrimaryAPD_COLOR = "APD1";
                byte[] byPrimaryAPD_COLOR;
                byPrimaryAPD_COLOR = System.Text.Encoding.ASCII.GetBytes(sppSection.PrimaryAPD_COLOR);
                retCode = fRW.writeBytes(byPrimaryAPD_COLOR);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.PrimaryAPD_COLOR(" + sppSection.PrimaryAPD_COLOR + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                sppSection.PrimaryAPD_MONO = "APD1";
                byte[] byPrimaryAPD_MONO;
                byPrimaryAPD_MONO = System.Text.Encoding.ASCII.GetBytes(sppSection.PrimaryAPD_MONO);
                retCode = fRW.writeBytes(byPrimaryAPD_MONO);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes SPPA.PrimaryAPD_MONO(" + sppSection.PrimaryAPD_MONO + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// SPPAのX1、X2、X3のうちの、使う1つのセクションを作成する
        /// </summary>
        /// <param name="fRW">変換先ファイルストリーム</param>
        /// <param name="iNum">それぞれのセクションを呼び出すための番号</param>
        /// <param name="fileInfo">ファイル情報として保持するデータ</param>
        /// <returns>処理結果</returns>
        private EmReturn createSppaSectionData(
            FileIOReadWrite fRW,
            int iNum,
            ImageFileInfo fileInfo)
        {
            EmReturn retCode = EmReturn.NG;
            try
            {
                // APD_X(X=1～3)セクションを出力
                retCode = fRW.writeBytes(System.Text.Encoding.ASCII.GetBytes("APD" + iNum));
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes APD(" + iNum + ") to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Each block is its four-byte name, an entry count, count entries of 12 bytes, a
                // four-byte link to the next block, then the area where setField places entry
                // data.
                SPPASectionEntry sppEntry = new SPPASectionEntry();
                sppEntry.Count = (uint)m_X3FFieldTypeList.Count;
                retCode = fRW.writeValue(sppEntry.Count);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue SPPAEntry.Count(" + sppEntry.Count + ") to dstFile failed "
                        + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Remembers where the entries start, so the loop below can seek back and fill them
                // once the zeroed placeholder and the link have reserved their space.
                long lPagePosBeforeEntry = fRW.getPresentPosition();

                // Zeroed bytes reserve the entry area, count times 12 bytes. Example: a table of
                // 85 rows would reserve 1020 bytes.
                var entryBlock = new byte[(int)sppEntry.Count * 12];

                retCode = fRW.writeBytes(entryBlock);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeBytes entryBlock(" + entryBlock.Length + ") to dstFile failed " +
                        "retCode" + ":" + retCode);
                    return retCode;
                }

                //Entry書きこむまん前の(＝シークを戻さない)状態で NextIFD OffsetはNULLなので0x00を書き込んでおく
                long lAfterPageNextIFDPos = fRW.getPresentPosition();
                // A 0 placeholder for the next-block link is written now and patched after the
                // entries are filled, because the block's end is not yet known.
                retCode = fRW.writeValue(0);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue NextIFD_OFFSET to dstFile failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                //この時点でlAfterPageNextIFDPos以降は後続からの書き足しで移動済みなので退避しておく
                //（次のPageなしのために書き込んだ0x00の次のアドレスら）
                long lAfterSPPA_DATA_APDx = fRW.getPresentPosition();

                //ここから本題
                retCode = fRW.seek(lPagePosBeforeEntry);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek PosBeforeEntry(" + lPagePosBeforeEntry + ") to dstFile failed " +
                        "retCode" + ":" + retCode);
                    return retCode;
                }

                // lAfterSPPA_DATA_APDx starts just after the link and is passed by ref to setField
                // for each entry, so setField can advance it as it places entry data there. Its
                // final value marks the end of this block.
                FileIOIFD myIOIFD = new FileIOIFD();
                int j = 0;
                byte[] byNextIFDOffset = new byte[12];
                uint uiCount = 1;
                // i walks the reserved area in 12-byte steps while j walks the table, so one table
                // row is written per step and the loop ends after the last row.
                for (int i = 0; i < entryBlock.Length; i = i + byNextIFDOffset.Length)
                {
                    // Types other than SRATIONAL get 0xff by default, while SRATIONAL types get
                    // the 8-byte value 0x0A00000000, boxed as a long rather than an int.
                    object uiValue = 0xff; //タグが見つからない時に書き込まれるデフォルト値

                    X3FTagDefine defineData = m_X3FFieldTypeList[j];
                    // Only the low 16 bits of the table's TagID are written. Example: a TagID of
                    // 0x210053 becomes tag 0x0053, which is 83.
                    ushort uiTag = (ushort)defineData.TagID;
                    switch (defineData.FieldType)
                    {
                        case EmFieldType.SRATIONAL:
                            uiValue = 0x0A00000000;// 0x0000000A00000000;
                            break;
                    }

                    // Tags 31 and 62 override the count and value: 31 gets count 4 with a fixed
                    // 8-byte value, and 62 gets count 120 with a zeroed 240-byte array. Every
                    // other tag uses count 1. The match uses the truncated 16-bit tag.
                    if (uiTag == 31)
                    {
                        uiCount = 4;
                        uiValue = 0x0E20153000000000;
                    }
                    else if (uiTag == 62)
                    {
                        uiCount = 120;
                        uiValue = new byte[(int)(uiCount * 2)];
                    }
                    else
                    {
                        uiCount = 1;
                    }

                    //IfdEntryを１個セットする
                    //データ部の格納場所としてlAfterSPPA_DATA_APDxを渡す
                    retCode = myIOIFD.setField(fRW, 0, 2, uiTag,
                                                    defineData.FieldType,
                                                    uiCount, uiValue, 0, ref lAfterSPPA_DATA_APDx);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("setField Tag(" + uiTag + ") to dstFile failed " + "retCode" + ":" + retCode);
                        return retCode;
                    }
                    j++;
                }

                // 先に求めていた 0x00を入れるアドレスに戻しておく
                retCode = fRW.seek(lAfterPageNextIFDPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek NextIFD_OFFSET(" + lAfterPageNextIFDPos + ") in dstFile failed " +
                        "retCode" + ":" + retCode);
                    return retCode;
                }

                // APD_3 は次のIFDが無いので0を書き込む
                if (3 <= iNum)
                {
                    // APD3 keeps a zero link, which marks it as the last block.
                    retCode = fRW.writeValue(0);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("writeValue SPPA_SECTION_APD" + retCode);
                        return retCode;
                    }
                }
                else
                {
                    // For APD1 and APD2 the link is the block's end position, and the seek below
                    // leaves the stream there, so the next call writes the following block at that
                    // offset. Example: if APD1 ends at 1500, its link is 1500 and APD2's name
                    // starts at 1500.
                    retCode = fRW.writeValue((uint)lAfterSPPA_DATA_APDx);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("writeValue AfterSPPA_OFFSET(" + lAfterSPPA_DATA_APDx +
                            ") to dstFile failed " + "retCode" + ":" + retCode);
                        return retCode;
                    }
                }

                // 先に求めていた落としどころの次のアドレスに戻しておく
                retCode = fRW.seek(lAfterSPPA_DATA_APDx);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek AfterSPPA_OFFSET(" + lAfterSPPA_DATA_APDx + ") to dstFile failed " +
                        "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// uiBackPosを頭として、それよりもあとの全てを dstFileにcopyする (元ファイルへの影響なし）
        /// </summary>
        /// <param name="fRW">RAWの上書き先</param>
        /// <param name="fOrg">RAWのデータ取りもと</param>
        /// <param name="uiBackwardPos">copy対象範囲指定場所</param>
        /// <returns>処理結果</returns>
        private EmReturn copySppaSectionBackWard(
            FileIOReadWrite fRW,
            FileIOReadWrite fOrg,
            uint uiBackwardPos)
        {
            // Stays NG when uiBackwardPos is 0, because nothing is copied. The callers treat that
            // as failure, so an insert position of 0 fails the whole write.
            EmReturn retCode = EmReturn.NG;
            try
            {
                if (0 != uiBackwardPos)
                {
                    retCode = fOrg.seek(uiBackwardPos);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("seek  uiBackwardPos(" + uiBackwardPos + ") in srcFile failed " +
                            "retCode" + ":" + retCode);
                        return retCode;
                    }

                    // Copies from uiBackwardPos to the end of fOrg into fRW at its current
                    // position. Example: position 10000 in a 50000-byte file copies 40000 bytes. A
                    // position at the very end gives size 0, which copyFileReadWrite also reports
                    // as NG.
                    retCode = copyFileReadWrite(fOrg, fRW, fOrg.getFileSize() - uiBackwardPos);
                    if (retCode != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("copyFileReadWrite failed " + "retCode" + ":" + retCode);
                        return retCode;
                    }
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// 引数で指定されたFileStream間でdataのcopy処理
        /// </summary>
        /// <param name="fSrc">コピー元FileStream</param>
        /// <param name="fDst">コピー先FileStream</param>
        /// <param name="uiCopySize">コピーサイズ</param>
        /// <returns>処理結果</returns>
        private EmReturn copyFileReadWrite(
            FileIOReadWrite fSrc,
            FileIOReadWrite fDst,
            uint uiCopySize)
        {
            EmReturn retCode = EmReturn.NG;
            // A 1 MiB buffer is reused for every full chunk, and the last partial chunk gets an
            // array of exactly the remaining size.
            byte[] arrayData = new byte[1048576];

            try
            {
                uint uiCopiedSize = 0;
                // Both streams advance from their current positions, so callers must seek first.
                // Example: 2621440 bytes are copied as two 1048576-byte chunks and one of 524288
                // bytes. A size of 0 skips the loop and returns NG.
                while (uiCopiedSize < uiCopySize)
                {
                    // A remainder equal to the buffer size goes to the exact-size branch, so a
                    // copy of exactly 1048576 bytes is done in one final read and write.
                    if ((uiCopySize - uiCopiedSize) > arrayData.Length)
                    {
                        //1MB単位でコピー
                        retCode = fSrc.readBytes(ref arrayData);
                        if (retCode != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("readBytes " + arrayData.Length + "bytes from srcFile failed " +
                                "retCode" + ":" + retCode);
                            // A failed read or write breaks out of the loop and its code is
                            // returned, and any bytes already written stay in the destination.
                            break;
                        }

                        retCode = fDst.writeBytes(arrayData);
                        if (retCode != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("writeBytes " + arrayData.Length + "bytes to dstFile failed " +
                                "retCode" + ":" + retCode);
                            break;
                        }
                        uiCopiedSize = uiCopiedSize + (uint)arrayData.Length;
                    }
                    else
                    {
                        //最後のまとめてコピー
                        byte[] var_arrayData = new byte[uiCopySize - uiCopiedSize];
                        retCode = fSrc.readBytes(ref var_arrayData);
                        if (retCode != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("readBytes remainArray " + var_arrayData.Length + "bytes from srcFile failed " +
                                "retCode" + ":" + retCode);
                            var_arrayData = null;
                            break;
                        }

                        retCode = fDst.writeBytes(var_arrayData);
                        if (retCode != EmReturn.OK)
                        {
                            DortanexPhotoProUtility.Log("writeBytes remainArray " + var_arrayData.Length + "bytes to dstFile failed " +
                                "retCode" + ":" + retCode);
                            var_arrayData = null;
                            break;
                        }
                        uiCopiedSize = uiCopiedSize + (uint)var_arrayData.Length;
                        var_arrayData = null;
                    }
                }

                // 割り当てた領域は初期化しておく
                arrayData = null;
            }
            catch (Exception ex)
            {
                arrayData = null;
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// 関数GetDirestorySectionPositionはorgFileの最後の4byteに入っているセクションの開始位置位置を取得する関数
        /// </summary>
        /// <param name="fOrg">src書込ファイル</param>
        /// <param name="resultDirectoryPos">dirセクション開始位置位置</param>
        /// <returns>処理結果</returns>
        private EmReturn GetDirestorySectionPosition(FileIOReadWrite fOrg, out uint resultDirectoryPos)
        {
            resultDirectoryPos = 0;
            byte[] dirPos = new byte[4];
            // The four bytes are read at the offset file size minus 4, so the result does not
            // depend on where the stream was positioned before the call.
            EmReturn retCode = fOrg.readBytes((long)(fOrg.getFileSize() - (uint)4), ref dirPos);
            if (retCode != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("readBytes directoryPos failed " + "retCode" + ":" + retCode);
                return retCode;
            }

            // BitConverter decodes in the host byte order, unlike the explicit little-endian
            // setting used by readSpp.
            resultDirectoryPos = BitConverter.ToUInt32(dirPos, 0);
            return retCode;
        }

        /// <summary>
        /// Directory部の更新（書き込み）を行う
        /// </summary>
        /// <param name="fOrg">src書込先</param>
        /// <param name="lAddedByteSize">増加したbyte数</param>
        /// <param name="fileInfo">FileInfoへの追加を行うための情報</param>
        /// <param name="uiUpperPos">上書き箇所のOffset</param>
        /// <returns>処理結果</returns>
        private EmReturn updateDirectorySection(
            FileIOReadWrite fOrg,
            long lAddedByteSize,
            ImageFileInfo fileInfo,
            uint uiUpperPos)
        {
            EmReturn retCode = EmReturn.NG;
            try
            {
                uint orgDirectorySectionPos = 0;
                // Called after the insert, so the last four bytes are the original tail copied
                // unchanged and still give the old directory position.
                retCode = GetDirestorySectionPosition(fOrg, out orgDirectorySectionPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // Example: an old directory at 48000 with 3000 bytes inserted before it moves to
                // 51000, which is written back into the last four bytes.
                uint uiDirectoryStartingOffset = orgDirectorySectionPos + (uint)lAddedByteSize;
                retCode = fOrg.writeValue((long)(fOrg.getFileSize() - 4), uiDirectoryStartingOffset);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue newDirectoryPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                FileIODirectorySection dirSecIO = new FileIODirectorySection();

                // writeDirectorySection receives the insert position, the inserted size and the
                // type "SPPA" so that it can rewrite the directory entries for the new section.
                retCode = dirSecIO.writeDirectorySection(fOrg, fileInfo, uiUpperPos, (uint)lAddedByteSize, "SPPA");
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeDirectorySection SPPA failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }

        /// <summary>
        /// Directory部の更新（書き込み）を行う
        /// </summary>
        /// <param name="fOrg">src書込先</param>
        /// <param name="lAddedByteSize">増加したbyte数</param>
        /// <param name="fileInfo">FileInfoへの追加を行うための情報</param>
        /// <param name="uiUpperPos">上書き箇所のOffset</param>
        /// <param name="uiUpperLength">上書き箇所のLength</param>
        /// <returns>処理結果</returns>
        private EmReturn updateDirectorySectionSPPAAdditonal(
            FileIOReadWrite fOrg,
            long lAddedByteSize,
            ImageFileInfo fileInfo,
            uint uiUpperPos,
            uint uiUpperLength)
        {
            EmReturn retCode = EmReturn.NG;
            try
            {
                uint orgDirectorySectionPos = 0;
                retCode = GetDirestorySectionPosition(fOrg, out orgDirectorySectionPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("readBytes directoryPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // The shift is the new size minus the old length, cast to uint. In the default
                // unchecked context a shrink still works: 2800 new bytes after 3000 old give
                // (uint)(-200), and adding that to 48000 wraps to 47800. A growth of 200 gives
                // 48200.
                uint uiDirectoryStartingOffset = orgDirectorySectionPos + (uint)(lAddedByteSize - uiUpperLength);
                retCode = fOrg.writeValue((long)(fOrg.getFileSize() - 4), uiDirectoryStartingOffset);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeValue newDirectoryPos failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                FileIODirectorySection dirSecIO = new FileIODirectorySection();

                // The old length is passed as well, so that the directory section code can account
                // for the replaced section's bytes and not only for the new size.
                retCode = dirSecIO.updateDirectorySection(fOrg, fileInfo, uiUpperPos, (uint)lAddedByteSize, "SPPA", uiUpperLength);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("writeDirectorySection SPPA failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            return retCode;
        }
        #endregion UPDATE DRIVE-LUT RECIPE関数

        #region ===== MULTIプロファイル用 =====
        /// <summary>
        /// 最終セクションを書き込む
        /// </summary>
        /// <param name="imageFileInfo">FileInfo</param>
        /// <param name="eNum">登録するレシピグループ</param>
        /// <param name="eMode">処理モード</param>
        /// <returns>処理結果</returns>
        public EmReturn setLastSection(
            ImageFileInfo imageFileInfo,
            Common.E_SPPA_SELECT_GROUP eNum, Common.EProcessMode eMode)
        {
            uint uiSPPAPos = 0;
            EmReturn retCode = EmReturn.OK;

            FileIOReadWrite fioUpdate = new FileIOReadWrite();

            try
            {
                //SPPAセクションの位置取得
                foreach (DirectorySectionEntry entry in imageFileInfo.Directory.entry)
                {
                    // Takes the first entry whose Type compares equal to "SPPA"; when none exists,
                    // the position stays 0 and NG is returned before the file is opened.
                    if (0 == entry.Type.CompareTo("SPPA"))
                    {
                        uiSPPAPos = entry.Offset;
                        break;
                    }
                }
                if (uiSPPAPos <= 0)
                {
                    DortanexPhotoProUtility.Log("imageFileInfo.Directory.entry do not have SPPA section");
                    return EmReturn.NG;
                }

                DortanexPhotoProUtility.Log("before openUpdate");

                // RAWストリームの確保
                retCode = fioUpdate.openUpdate(imageFileInfo.FileName);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.openUpdate failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // The color mode targets the name 12 bytes past the section start, and any other
                // mode targets the one 16 bytes past it, matching the two primary names written by
                // createSppaSectionHeader.
                if (eMode == Common.EProcessMode.E_SPPA_MODE_COLOR)
                {
                    // SPPAセクションの次の位置までOffsetを進める
                    uiSPPAPos += 12;
                }
                else    // Common.EProcessMode.E_SPPA_MODE_BW
                {
                    // SPPAセクションの次の位置までOffsetを進める
                    uiSPPAPos += 16;
                }

                // 書き込みStreamをSPPAの先頭位置まで進める
                retCode = fioUpdate.seek(uiSPPAPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.seek failed " + "retCode" + ":" + retCode);
                    return retCode;
                }

                // 次の登録対象のアドレスを取得する
                byte[] writedata = System.Text.Encoding.ASCII.GetBytes("APD1");
                // Any group other than 2 or 3 writes "APD1", so an unlisted enum value silently
                // selects group 1.
                switch (eNum)
                {
                    case Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2:
                        writedata = System.Text.Encoding.ASCII.GetBytes("APD2");
                        break;
                    case Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3:
                        writedata = System.Text.Encoding.ASCII.GetBytes("APD3");
                        break;
                    default:
                        break;
                }

                // 4 byte分書き込む
                retCode = fioUpdate.writeBytes(writedata);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.writeBytes failed " + "retCode" + ":" + retCode);
                    return retCode;
                }
                fioUpdate.close();

                DortanexPhotoProUtility.Log("after close");
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            finally
            {
                fioUpdate.close();
            }
            return retCode;
        }

        /// <summary>
        /// 最終セクションを読み込む
        /// </summary>
        /// <param name="imageFileInfo">FileInfo</param>
        /// <param name="eMode">処理モード</param>
        /// <returns>処理結果</returns>
        public Common.E_SPPA_SELECT_GROUP getLastSection(
            ImageFileInfo imageFileInfo, Common.EProcessMode eMode)
        {
            uint uiSPPAPos = 0;
            EmReturn retCode = EmReturn.OK;
            // Group 1 is the fallback for every failure: no SPPA entry, a failed open, seek or
            // read, or an unrecognised four-byte name.
            Common.E_SPPA_SELECT_GROUP sppAGroup = Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_1;

            FileIOReadWrite fioRead = new FileIOReadWrite();

            try
            {
                //SPPAセクションの位置取得
                foreach (DirectorySectionEntry entry in imageFileInfo.Directory.entry)
                {
                    if (0 == entry.Type.CompareTo("SPPA"))
                    {
                        uiSPPAPos = entry.Offset;
                        break;
                    }
                }
                if (uiSPPAPos <= 0)
                {
                    return sppAGroup;
                }

                // RAWストリームの確保
                retCode = fioRead.openRead(imageFileInfo.FileName);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("openRead failed " + "retCode" + ":" + retCode
                        + " So return E_SPPA_GROUP_1 ");
                    return sppAGroup;
                }

                // Uses the same 12-byte and 16-byte offsets as setLastSection, so a name written
                // there for a mode is read back for the same mode.
                if (eMode == Common.EProcessMode.E_SPPA_MODE_COLOR)
                {
                    // SPPAセクションの次の位置までOffsetを進める
                    uiSPPAPos += 12;
                }
                else    // Common.EProcessMode.E_SPPA_MODE_BW
                {
                    // SPPAセクションの次の位置までOffsetを進める
                    uiSPPAPos += 16;
                }

                // 読み込みStreamをSPPAの先頭位置まで進める
                retCode = fioRead.seek(uiSPPAPos);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("seek failed " + "retCode" + ":" + retCode
                        + " So return E_SPPA_GROUP_1 ");
                    return sppAGroup;
                }

                // 次の登録対象のアドレスを取得する
                byte[] readData = new byte[4];
                retCode = fioRead.readBytes(ref readData);
                if (retCode != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("fioUpdate.readBytes failed " + "retCode" + ":" + retCode);
                    return sppAGroup;
                }

                // The four bytes are decoded as ASCII and matched exactly, so only "APD2" and
                // "APD3" change the result from group 1.
                string checkValue = System.Text.Encoding.ASCII.GetString(readData);
                switch (checkValue)
                {
                    case "APD3":
                        sppAGroup = Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_3;
                        break;
                    case "APD2":
                        sppAGroup = Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2;
                        break;
                    default:
                        sppAGroup = Common.E_SPPA_SELECT_GROUP.E_SPPA_GROUP_1;
                        break;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw (ex);
            }
            finally
            {
                fioRead.close();
            }
            return sppAGroup;
        }
        #endregion MULTIプロファイル用
    }
}
