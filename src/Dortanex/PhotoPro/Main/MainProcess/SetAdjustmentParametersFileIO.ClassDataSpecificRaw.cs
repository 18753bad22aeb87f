/*
 * Converts stored adjustment parameters for a RAW file into the image file's tag data by running a
 * colour pass and then a mono pass through shared helpers. Before each colour pass the code clears
 * bit 0x2 of the file tag mark, and before each mono pass it sets that bit. If a non-DNG file
 * reports NoEffective32bitImageId from either pass, the code restores the tag values from a
 * backup. It then writes an IFD for each of the NOR1, NOR2 and NOR3 sections in both modes through
 * the FileIOManager, and reruns both passes with the original last sections. The MainProcess
 * singleton holds the last selected section per mode, and the IFD builders read it. The caller's
 * process mode and the matching mark bit are restored at the end.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {

        /// <summary>
        /// Adjustment parameters Data (struct-> class)
        /// Structure for RAW file
        /// </summary>
        public static void AdjustmentParametersStructDataToClassDataSpecificRaw(ref ImageFileInfo imageFileInfo, ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, FileIOManager fileIoManager)
        {
            // The singleton's per-mode last section is read by the IFD builders below, so it must
            // be set before each builder call.
            MainProcess inst = MainProcess.getInstance();
            // Both last sections are captured before any work, so the retry path can put them back
            // after cycling through NOR1 to NOR3.
            E_SPPA_SELECT_GROUP color_sppa_last_section = inst.getSppaLastSection(imageFileInfo, EProcessMode.Color);
            E_SPPA_SELECT_GROUP mono_sppa_last_section = inst.getSppaLastSection(imageFileInfo, EProcessMode.Mono);

            // The caller's mode is kept here because eProcessMode is overwritten with Color and
            // Mono for the passes. It is restored at the end and passed to every helper as its
            // mode argument.
            EProcessMode youtube_mode = clsAdjustment.eProcessMode;
            // Snapshot of the tag entries taken before either pass runs, so the retry path can
            // undo whatever the first colour and mono passes wrote.
            Ifd backupIfd = new Ifd();
            backupIfd.copyEntry(imageFileInfo.IfdInfo);

            EmReturn retColor = EmReturn.Success;
            EmReturn retMono = EmReturn.Success;
            // Each time, the mark is read fresh from imageFileInfo and written back with only bit
            // 0x2 changed, so other bits survive. If the read returns false, the mark is left as
            // it is and the pass still runs.
            UInt32 file_tag_mark = 0;
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                // Clears bit 0x2 before the colour pass, so a mark of 0x7 becomes 0x5.
                file_tag_mark &= ~0x2u;
                FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
            }
            clsAdjustment.eProcessMode = EProcessMode.Color;
            // For a file type that is neither JPEG/SPJ nor DNG/SDNG, this helper does nothing and
            // returns Success.
            retColor = AdjustmentParametersStructDataToClassDataSpecificColor(ref imageFileInfo, clsAdjustment, ref ifd, youtube_mode);
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                // Sets bit 0x2 before the mono pass, so 0x5 becomes 0x7.
                file_tag_mark |= 0x2;
                FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
            }
            clsAdjustment.eProcessMode = EProcessMode.Mono;
            retMono = AdjustmentParametersStructDataToClassDataSpecificMono(ref imageFileInfo, clsAdjustment, ref ifd, youtube_mode);
            // The recovery path is skipped entirely for DNG and SDNG files, whatever the two
            // passes returned.
            if (imageFileInfo.FileType != EmFileType.DNG && imageFileInfo.FileType != EmFileType.SDNG) {
                // A NoEffective32bitImageId result from either pass starts the rebuild. Any other
                // result, including a failure code, goes straight to the final mode restore.
                if (retColor == EmReturn.NoEffective32bitImageId || retMono == EmReturn.NoEffective32bitImageId) {
                    // Copies only the values back into entries that still exist. Backed-up tags
                    // that are no longer found are skipped, and entries added since the snapshot
                    // keep their current values.
                    foreach (var kvp in backupIfd.list) {
                        IfdEntry f_entry = imageFileInfo.IfdInfo.findIfdEntry((EmTagID)kvp.Key);
                        if (f_entry != null) {
                            f_entry.Value = kvp.Value.Value;
                        }
                    }


                    // One Ifd is reused for all six writes. Each builder clears it before filling
                    // it, so no entries carry over between sections.
                    Ifd fn_ifd = new Ifd();
                    // The three colour-section writes run with bit 0x2 cleared, matching the state
                    // used for the colour pass.
                    if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                        file_tag_mark &= ~0x2u;
                        FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
                    }
                    // The builder reads the last section back from the singleton, so setting it
                    // here is what makes this call target NOR1.
                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR1, EProcessMode.Color);
                    AdjustmentParametersStructDataToClassDataSpecificRawColorIfd(ref imageFileInfo, ref fn_ifd);
                    // Each section is written immediately after it is built, because the next
                    // builder call clears and refills the same fn_ifd.
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);

                    // Same build-and-write step for the NOR2 section.
                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR2, EProcessMode.Color);
                    AdjustmentParametersStructDataToClassDataSpecificRawColorIfd(ref imageFileInfo, ref fn_ifd);
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);

                    // Same build-and-write step for the NOR3 section.
                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR3, EProcessMode.Color);
                    AdjustmentParametersStructDataToClassDataSpecificRawColorIfd(ref imageFileInfo, ref fn_ifd);
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);
                    // Bit 0x2 is set before the mono sections are written, mirroring the state
                    // used for the mono pass.
                    if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                        file_tag_mark |= 0x2;
                        FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
                    }
                    // The mono builder reads the mono last section, which is cycled through NOR1,
                    // NOR2 and NOR3 the same way as colour.
                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR1, EProcessMode.Mono);
                    AdjustmentParametersStructDataToClassDataSpecificRawMonoIfd(ref imageFileInfo, ref fn_ifd);
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);

                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR2, EProcessMode.Mono);
                    AdjustmentParametersStructDataToClassDataSpecificRawMonoIfd(ref imageFileInfo, ref fn_ifd);
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);

                    inst.setSppaLastSectionMain(imageFileInfo, E_SPPA_SELECT_GROUP.NOR3, EProcessMode.Mono);
                    AdjustmentParametersStructDataToClassDataSpecificRawMonoIfd(ref imageFileInfo, ref fn_ifd);
                    fileIoManager.writeFileInfo(imageFileInfo, fn_ifd);

                    // Clears bit 0x2 again for the colour rerun.
                    if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                        file_tag_mark &= ~0x2u;
                        FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
                    }
                    // After the cycling, the singleton's sections point at NOR3. The original
                    // sections are put back before rerunning each pass, so the reruns work on the
                    // section that was active on entry.
                    clsAdjustment.eProcessMode = EProcessMode.Color;
                    inst.setSppaLastSectionMain(imageFileInfo, color_sppa_last_section, EProcessMode.Color);
                    // The return values of the reruns are not checked, so a second
                    // NoEffective32bitImageId does not start another rebuild.
                    AdjustmentParametersStructDataToClassDataSpecificColor(ref imageFileInfo, clsAdjustment, ref ifd, youtube_mode);
                    if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                        file_tag_mark |= 0x2;
                        FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
                    }
                    // The mono rerun follows the same pattern with bit 0x2 set and the original
                    // mono section.
                    clsAdjustment.eProcessMode = EProcessMode.Mono;
                    inst.setSppaLastSectionMain(imageFileInfo, mono_sppa_last_section, EProcessMode.Mono);
                    AdjustmentParametersStructDataToClassDataSpecificMono(ref imageFileInfo, clsAdjustment, ref ifd, youtube_mode);
                }
            }

            // Runs on every path, so the caller's ClassAdjustmentParameters leaves with the mode
            // it came in with.
            clsAdjustment.eProcessMode = youtube_mode;
            if (FileIOUtility.getFileTagMarkValue(imageFileInfo, ref file_tag_mark) == true) {
                // The final mark reflects the caller's mode: Color leaves bit 0x2 cleared, and any
                // other mode leaves it set.
                if (clsAdjustment.eProcessMode == EProcessMode.Color) {
                    file_tag_mark &= ~0x2u;
                } else {
                    file_tag_mark |= 0x2;
                }
                FileIOUtility.setFileTagMarkValue(imageFileInfo, file_tag_mark);
            }
        }

        /// <summary>
        /// RAW color files only parameters of type IFD are set by this function
        /// </summary>
        static void AdjustmentParametersStructDataToClassDataSpecificRawColorIfd(ref ImageFileInfo imageFileInfo, ref Ifd ifd)
        {
            // The target section comes from the singleton, not from a parameter, so callers must
            // set the colour last section first.
            E_SPPA_SELECT_GROUP color_sppa_last_section = MainProcess.getInstance().getSppaLastSection(imageFileInfo, EProcessMode.Color);
            EmTagKind total_base_tagid;
            // Maps the section to a base tag kind. NOR1 and any unlisted value both fall back to
            // PhotoProColor.
            switch (color_sppa_last_section) {
                case E_SPPA_SELECT_GROUP.NOR1:
                    total_base_tagid = EmTagKind.PhotoProColor;
                    break;
                case E_SPPA_SELECT_GROUP.NOR2:
                    total_base_tagid = EmTagKind.PhotoProColorNor2;
                    break;
                case E_SPPA_SELECT_GROUP.NOR3:
                    total_base_tagid = EmTagKind.PhotoProColorNor3;
                    break;
                default:
                    total_base_tagid = EmTagKind.PhotoProColor;
                    break;
            }

            // Clearing first lets callers reuse one Ifd across several sections.
            ifd.clear();
            // Each tag ID is the base value combined with an offset by bitwise OR, not by
            // addition, and the entry is taken from imageFileInfo through fineIfdEntry. Entries
            // are added in the order listed.
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 3));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 3));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 4));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 5));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 6));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 7));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 8));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 9));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 10));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 11));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 12));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 13));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 1));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 50));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 2));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 14));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 15));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 16));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 60));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 32));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 33));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 32));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 33));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 32));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 33));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 33));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 34));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 35));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 36));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 37));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 38));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 39));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 40));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 41));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 42));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 63));

            // Offsets 64 to 72 are added as a block. Offsets 64 to 68 are then passed again to
            // setAdjustmentParameterToImageFileInfoV4.
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 64));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 65));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 66));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 67));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 68));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 69));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 70));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 71));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 72));


            // Five consecutive tags, base|64 through base|68, each receive a different third
            // argument: 0, 64, 128, 192 and 255 in turn.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 64, 0, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 65, 64, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 66, 128, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 67, 192, ref ifd);
            // The last of the five uses 255 rather than 256, so the sequence steps by 64 until the
            // final value.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 68, 255, ref ifd);
        }

        /// <summary>
        /// RAW Mono file only parameters of IFD type are set by this function.
        /// </summary>
        static void AdjustmentParametersStructDataToClassDataSpecificRawMonoIfd(ref ImageFileInfo imageFileInfo, ref Ifd ifd)
        {

            // Same pattern as the colour builder, but it uses the mono last section, so callers
            // must set that section beforehand.
            E_SPPA_SELECT_GROUP mono_sppa_last_section = MainProcess.getInstance().getSppaLastSection(imageFileInfo, EProcessMode.Mono);
            EmTagKind total_base_tagid;
            // The mono section selects from the same PhotoProColor base kinds as the colour
            // builder. Only the offsets added below differ between the two.
            switch (mono_sppa_last_section) {
                case E_SPPA_SELECT_GROUP.NOR1:
                    total_base_tagid = EmTagKind.PhotoProColor;
                    break;
                case E_SPPA_SELECT_GROUP.NOR2:
                    total_base_tagid = EmTagKind.PhotoProColorNor2;
                    break;
                case E_SPPA_SELECT_GROUP.NOR3:
                    total_base_tagid = EmTagKind.PhotoProColorNor3;
                    break;
                default:
                    total_base_tagid = EmTagKind.PhotoProColor;
                    break;
            }

            // Clearing first lets the caller reuse the Ifd between the three mono section writes.
            ifd.clear();
            // The mono offsets are 17 to 31, 43 to 48, 58 and 61, each ORed onto the base and
            // looked up through fineIfdEntry.
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 17));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 18));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 19));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 20));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 21));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 22));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 25));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 26));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 27));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 43));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 44));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 45));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 23));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 24));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 61));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 46));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 48));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 47));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 28));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 29));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 30));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 31));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 58));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 58));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 61));

            // Offsets 73 to 81 form the mono counterpart of the colour block at 64 to 72.
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 73));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 74));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 75));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 76));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 77));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 78));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 79));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 80));
            ifd.addEntry(imageFileInfo.fineIfdEntry((UInt32)total_base_tagid | 81));


            // Like the colour builder, tags base|73 through base|77 receive 0, 64, 128, 192 and
            // 255 as their third argument.
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 73, 0, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 74, 64, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 75, 128, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 76, 192, ref ifd);
            setAdjustmentParameterToImageFileInfoV4(ref imageFileInfo, (UInt32)total_base_tagid | 77, 255, ref ifd);
        }

        /// <summary>
        /// Data setting process after image parameter analysis
        /// Color only
        /// </summary>
        private static EmReturn AdjustmentParametersStructDataToClassDataSpecificColor(ref ImageFileInfo imageFileInfo, ClassAdjustmentParameters clsAdjustment, ref Ifd ifd, EProcessMode mode)
        {
            // Starts as Success, so a file type matched by neither branch returns Success with
            // nothing changed.
            EmReturn ret = EmReturn.Success;
            // JPEG and SPJ go through the V4 colour path, and DNG and SDNG go through the DNG
            // colour path. Both receive the caller's original mode, not the overwritten
            // eProcessMode.
            if (imageFileInfo.FileType == EmFileType.JPEG || imageFileInfo.FileType == EmFileType.SPJ) {
                //SPJ
                ret = AdjustmentParametersStructDataToClassDataSpecificV4Color(ref imageFileInfo, clsAdjustment, ref ifd, mode);
            } else if (imageFileInfo.FileType == EmFileType.DNG || imageFileInfo.FileType == EmFileType.SDNG) {
                //Support for DNG

                ret = AdjustmentParametersStructDataToClassDataSpecificDngColor(ref imageFileInfo, clsAdjustment, ref ifd, mode);

            }

            // Returns whichever helper's result was chosen unchanged, including
            // NoEffective32bitImageId, which the RAW method checks.
            return ret;
        }
    }
}
