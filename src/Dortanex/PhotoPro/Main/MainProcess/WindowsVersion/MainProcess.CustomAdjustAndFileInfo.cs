/*
 * Converts adjustment parameters between the UI class form, a float struct and custom-adjust
 * settings entries. It also keeps a review window's undo history in step with edits, and picks the
 * loader that fills the float struct from a file header, an SPPA directory entry, a named custom
 * entry or the original camera settings. It packs the selected GPU preferences into an unmanaged
 * struct, and it reads file info and saves images through m_fileIoManager. State is shared through
 * m_reviewWindowInfoManagement, m_adjustmentParametersSettingFile, m_fileIoManager and m_block.
 * The int-returning methods use 0 for success and -1 for failure. They rethrow
 * DortanexPhotoProException, hand any other exception to throwDortanexException with errCode, and
 * log errCode in finally whenever iRet is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;

using CustomAdjustArray = System.Collections.Generic.Dictionary<string, Dortanex.PhotoPro.Main.MainProcess.CustomAdjust>;
using System.Runtime.InteropServices;
using System.IO;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	/// <summary>
	/// Process Mainクラスです。
	/// </summary>
	public partial class MainProcess
    {
        /// <summary>
        /// Adjust保存ファイルの内容へAdjust値のセット(Color用)
        /// </summary>
        /// <param name="customName">Custom name</param>
        /// <param name="clsAdjustmentParameters">Adjust値</param>
        /// <param name="colorEntry">調整保存ファイル内容</param>
        public void setCustomAdjustColorEntry(string customName, ClassAdjustmentParameters clsAdjustmentParameters, ref CustomAdjustColorEntry colorEntry)
        {
            // Converts in two stages: the class parameters go into this float struct, then the
            // struct is written into colorEntry, which is passed by ref so the caller's entry
            // receives the values.
            StructAdjustmentParametersFloat stAdjustment = new StructAdjustmentParametersFloat();

            // save current camera data to custome
            // clsAdjustmetParameters (Local type) + AdjustmentParametersIF struct
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustment);
            // AdjustmentParametersIF struct + CustomAdjustColorEntry
            SetAdjustmentParametersXml.AdjustmentParametersStructDataToSettingXmlColorData(stAdjustment, ref colorEntry);
        }

        /// <summary>
        /// Adjust保存ファイルの内容へAdjust値のセット(Mono用)
        /// </summary>
        /// <param name="customName">Custom name</param>
        /// <param name="clsAdjustmentParameters">Adjust値</param>
        /// <param name="BWEntry">調整保存ファイル内容</param>
        public void setCustomAdjustBwEntry(string customName, ClassAdjustmentParameters clsAdjustmentParameters, ref CustomAdjustBWEntry BWEntry)
        {
            // Same two-stage conversion as the color version, but the second stage fills a
            // monochrome entry through the BW-specific XML converter.
            StructAdjustmentParametersFloat stAdjustment = new StructAdjustmentParametersFloat();

            // save current bw data to custom
            // clsAdjustmetParameters + AdjustmentParametersIF struct
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustment);
            // AdjustmentParametersIF struct + CustomAdjustBWEntry
            SetAdjustmentParametersXml.AdjustmentParametersStructDataToSettingXmlBWData(stAdjustment, ref BWEntry);
        }

        /// <summary>
        /// Adjust値のセット
        /// </summary>
        /// <param name="reviewWindowNo">レビューウィンドウ番号</param>
        /// <returns>処理結果　0:正常　0以外:異常</returns>
        public int setAjustmentValue(int reviewWindowNo)
        {
            // Stays 0 unless the window number is out of range, the slot has no current
            // parameters, or a non-project exception is caught.
            int iRet = 0;
            bool bRet = false;
            string errCode = ERROR_CODE_C_14;

            // All of the undo bookkeeping below works on one slot of reviewWindowInfoItemArray,
            // chosen by reviewWindowNo.
            try
            {
                // レビューウィンドウ番号チェック
                if ((0 <= reviewWindowNo) && (reviewWindowNo < m_reviewWindowInfoManagement.reviewwindowlimit))
                {
                    // Adjust配列にデータがある時
                    if (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters != null)
                    {

                        // old parameter update before check
                        bRet = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.checkOldAdjustmentParameters(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters,
                                                                                                                                                    m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters);
                        // 変更なしを判断
                        if (bRet == false)
                        {
                            // Computed before the push test because a duotone-to-monochrome
                            // colormode change forces a history entry even when all six
                            // field-present masks match. A push also happens when the undo stack
                            // is empty or when any of ulFieldPresents0 through ulFieldPresents5
                            // differs. For example, if only ulFieldPresents3 changed, the OR chain
                            // is true and a snapshot is pushed. Whether or not a push happens, the
                            // unnumbered assignment after the block replaces
                            // clsOldAdjustmentParameters with a clone of the current parameters,
                            // so the next call compares against this state.
                            bool bChangeToMonochromeFromDuotone = ClassAdjustmentParametersUtil.IsColormodeChangeDuotone(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters, m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters);
                            // 数値変更単位で保存する
                            if ((m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.getUndoStackListCount() == 0) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents0 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents0) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents1 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents1) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents2 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents2) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents3 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents3) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents4 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents4) ||
                                (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents5 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents5) ||
                                bChangeToMonochromeFromDuotone
                                )
                            {
                                // old parameter update
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents0 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents0;
                                // Before the push, the old snapshot takes the current presence
                                // masks and their Org counterparts, so the history entry keeps the
                                // old adjustment values but carries the current mask set.
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents0Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents0Org;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents1 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents1;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents1Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents1Org;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents2 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents2;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents2Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents2Org;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents3 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents3;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents3Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents3Org;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents4 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents4;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents4Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents4Org;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents5 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents5;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents5Org = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents5Org;   

                                // Loupe lock rectangle, trimming edges, aspect ratio, size and
                                // rotation are also taken from the current parameters, so the
                                // pushed snapshot carries the current geometry, not the earlier
                                // one.
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.rcLoupeLockImagePixel = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.rcLoupeLockImagePixel;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingLeft = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingLeft;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingTop = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingTop;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingRight = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingRight;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingBottom = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingBottom;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.eAspectRatio = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.eAspectRatio;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usWidth = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usWidth;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usHeight = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usHeight;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.eRotate = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.eRotate;

                                // The tone curve point sets and histograms for color and
                                // monochrome are assigned from the current parameters in the same
                                // way before the snapshot is recorded.
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorPointsColor = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorPointsColor;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorPointsMonochrome = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorPointsMonochrome;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorHistogram = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorHistogram;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorHistogramMonochrome = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorHistogramMonochrome;

								// The raw IFD data, maker note data and both offsets are assigned
								// last, so the snapshot handed to AddHistoy holds the current file
								// metadata alongside the old adjustment values.
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pRawIFDData = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pRawIFDData;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pMakerNoteData = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pMakerNoteData;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.uiMakerNoteOffset = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.uiMakerNoteOffset;
								m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.uiRawIFDOffset = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.uiRawIFDOffset;
                                // old parameter add undostack
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.AddHistoy(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters);
                            }
                            //old<-cur
                            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.clone();
                        }
                        else
                        {
                            //Update trim info for dng6
                            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.UpdateTrimmingPos(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters);
                        }
                    }
                    else
                    {
                        // An empty slot counts as a failure and is logged in finally.
                        iRet = -1;
                    }
                }
                else
                {
                    // Valid numbers run from 0 to reviewwindowlimit minus 1; with a limit of 4, a
                    // value of 4 or -1 lands here.
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                // iRet is still 0 at this point, so the finally block writes no log for project
                // exceptions.
                throw e;
            }
            catch (Exception e)
            {
                // Set before the handoff so the finally block logs errCode even if the handler
                // throws.
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref errCode);
            }
            finally
            {
                // Only failures are logged; a successful run leaves no log entry.
                if (iRet != 0)
                {
                    logOut(errCode);
                }
            }

            // Reached only when no exception escaped: 0 on success, -1 on a rejected window number
            // or empty slot.
            return iRet;
        }

        /// <summary>
        /// Adjust保存ファイルのAdjust値をそのままセットしたCustom用の名称より、Catomロード〜セット
        /// </summary>
        /// <param name="customName">Custom用名称</param>
        /// <param name="isMono">Mode(false：カラー　true：モノクロ)</param>
        /// <param name="imageFileInfo">3ファイル情報</param>
        /// <param name="stAdjustment">Adjust値</param>
        private void getAdjustParamFromXML(string customName, bool isMono, ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Records whether a saved custom entry matched customName; if none did, the fallbacks
            // below choose the source.
            bool isFound = false;

            //モノクロのモード
            if (isMono)
            {
                // CustomAdjustBWEntry loading Mono mode
                Dictionary<string, CustomAdjustBWEntry> monoList = m_adjustmentParametersSettingFile.customAdjust.bwList;
                // Scans the whole dictionary for an exact key match. Dictionary keys are unique,
                // so the conversion runs at most once.
                foreach (KeyValuePair<string, CustomAdjustBWEntry> entry in monoList)
                {
                    if (customName == entry.Key)
                    {
                        // The entry is converted with imageFileInfo as well, so the result depends
                        // on both the saved entry and the target file.
                        SetAdjustmentParametersXml.AdjustmentParametersSettingXmlBWToStructFloatData(entry.Value, imageFileInfo, ref stAdjustment);
                        isFound = true;
                    }
                }
            }
            //カラーのモード
            else
            {
                // CustomAdjustColorEntry loading Color mode
                Dictionary<string, CustomAdjustColorEntry> colorList = m_adjustmentParametersSettingFile.customAdjust.colorList;
                // Color-mode scan: it mirrors the monochrome branch but reads colorList and the
                // color converter.
                foreach (KeyValuePair<string, CustomAdjustColorEntry> entry in colorList)
                {
                    if (customName == entry.Key)
                    {
                        // As in the monochrome branch, the conversion takes imageFileInfo along
                        // with the saved entry.
                        SetAdjustmentParametersXml.AdjustmentParametersSettingXmlColorToStructFloatData(entry.Value, imageFileInfo, ref stAdjustment);
                        isFound = true;
                    }
                }
            }

			// With no saved entry, one of three sources is used: DNG7/DNG8 file data, camera
			// settings for other types, or the SPP XML converter.
			if (!isFound )
            {
                // Holds the localized name of the original setting; if either lookup below returns
                // null, it keeps its initial value.
                string originalName = "";

                // A two-step lookup: a text key from StringTextUtility, then the display text for
                // that key from PreferenceManager.
                string originStrName = StringTextUtility.GetStringText("E_STR_COMMON_SETTING_ORIGINAL");
                if (originStrName != null)
                {
                    // The preference lookup may return null, so Text is read only after the check
                    // below.
                    StringTxtData stv1 = PreferenceManager.getStringTxtData(originStrName);
                    if (stv1 != null)
                    {
                        originalName = stv1.Text;
                    }
                }

                // The original name selects the camera or file defaults; any other unmatched name
                // goes to AdjustmentParametersSppXmlToStructFloatData in the unnumbered else.
                if (customName == originalName)
                {
                    // Only DNG8 and DNG7 read their parameters from the file; DNG9 and every other
                    // type take the camera-info path.
                    if (EmFileType.DNG8 == imageFileInfo.FileType || EmFileType.DNG7 == imageFileInfo.FileType)
                    {
                        // The process mode is set from isMono before reading (1 for monochrome, 0
                        // for color), so the mode is in the struct before the file values are
                        // added.
                        stAdjustment.eProcessMode = isMono ? 1.0f : (float)0.0f;
                        AdjustmentParametersIF ifParam = new AdjustmentParametersIF(imageFileInfo);
                        // Called with bGetExtParamDng false, so the DNG path is asked not to read
                        // the extended parameters.
                        m_mainProcess.getAdjustmentParametersFromSppa(ifParam, ref stAdjustment, false);
                    }
                    else
                    {
                        // A fresh class instance receives the camera adjustment info for this
                        // file, then is converted into the caller's float struct.
                        ClassAdjustmentParameters clsAdjustmentParameters = new ClassAdjustmentParameters();
                        //カメラ情報取得
                        SetAdjustmentParametersUI.getCameraAdjustInfo(imageFileInfo, ref clsAdjustmentParameters);

                        /**
                         *  Camera info
                         *  clsAdjustmentParameters
                         *  StructAdjustmentParametersFloat
                         */
                        SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustment);
                    }
                }
                else
                    SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
            }
        }

        /// <summary>
        /// Fills stAdjustParam from the file header, choosing the converter by file type and, for
        /// JPEG, by version. ret is never changed, so the method always returns OK.
        /// </summary>
        public EmMainReturn getAdjustmentParametersFromHeader(AdjustmentParametersIF IfParam, ref StructAdjustmentParametersFloat stAdjustParam)
        {
            EmMainReturn ret = EmMainReturn.OK;
            // Jpeg/Tiff
            if ((EmFileType.JPEG == IfParam.cFileInfo.FileType) || (EmFileType.TIFF == IfParam.cFileInfo.FileType))
            {
                // JPEG at version 262144 or higher, and every TIFF, use the V4 path: common fields
                // first, then header-specific fields. A JPEG at version 262143 takes the V3
                // converter.
                if (262144u <= IfParam.cFileInfo.version || IfParam.cFileInfo.FileType == EmFileType.TIFF)
                {
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4Common(IfParam.cFileInfo, ref stAdjustParam);
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4FromHeader(IfParam.cFileInfo, ref stAdjustParam);
                }
                else
                {
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV3(IfParam.cFileInfo, ref stAdjustParam);
                }
            }
            else if ((EmFileType.DNG7 == IfParam.cFileInfo.FileType) || (EmFileType.DNG8 == IfParam.cFileInfo.FileType) || (EmFileType.DNG9 == IfParam.cFileInfo.FileType))
            {
                // DNG7, DNG8 and DNG9 share the DNG process-6 converter, always without extended
                // parameters.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustParam, false);
            }
            else
            {
                // Every type not matched above, including raw types, falls through to this
                // converter.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataJpegTiff(IfParam.cFileInfo, ref stAdjustParam);
            }
            // Always OK; a failing converter can only report through an exception.
            return ret;
        }

        /// <summary>
        /// Unlike the header version, this reads from the SPPA directory entry, and it reports OK
        /// only when it finds one. bGetExtParamDng is passed on to the DNG converter only.
        /// </summary>
        public EmMainReturn getAdjustmentParametersFromSppa(AdjustmentParametersIF IfParam, ref StructAdjustmentParametersFloat stAdjustParam, bool bGetExtParamDng = true)
        {
            // Starts as OTHER_ERROR and becomes OK only when an SPPA entry is loaded.
            EmMainReturn ret = EmMainReturn.OTHER_ERROR;
            // ファイル種別の識別
            
            if ((EmFileType.JPEG != IfParam.cFileInfo.FileType)             && 
                (EmFileType.TIFF != IfParam.cFileInfo.FileType)             &&
                (EmFileType.DNG7 != IfParam.cFileInfo.FileType)             &&
                (EmFileType.DNG8 != IfParam.cFileInfo.FileType)             &&
                (EmFileType.DNG9 != IfParam.cFileInfo.FileType))
            {
                // Types other than JPEG, TIFF and DNG7-9 return OTHER_ERROR without touching
                // stAdjustParam.
                return ret;
            }
            // The version test runs before the DNG test, so a DNG file at version 262144 or higher
            // takes the SPPA scan, not the DNG branch.
            if (262144u <= IfParam.cFileInfo.version || IfParam.cFileInfo.FileType == EmFileType.TIFF)
            {
                // If the sppa exists, get sppa
                foreach (DirectorySectionEntry entry in IfParam.cFileInfo.Directory.entry)
                {
                    // Each entry typed "SPPA" triggers a full load; with two such entries the
                    // struct is filled twice and the second load's values remain.
                    if (entry.Type.CompareTo("SPPA") == 0)
                    {
                        // The common V4 fields are loaded before the SPPA-specific ones, the same
                        // order the header path uses.
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4Common(
                            IfParam.cFileInfo, ref stAdjustParam);
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4FromSppa(IfParam,
                            ref stAdjustParam);
                        ret = EmMainReturn.OK;
                    }
                }
            }
            else if ((EmFileType.DNG7 == IfParam.cFileInfo.FileType) || (EmFileType.DNG8 == IfParam.cFileInfo.FileType) || (EmFileType.DNG9 == IfParam.cFileInfo.FileType))
            {
                // ret is left at OTHER_ERROR on this branch.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustParam, bGetExtParamDng);
            }

            return ret;
        }

        /// <summary>
        /// GPUカード構造体の取得
        /// </summary>
        /// <returns>GPUカード構造体(IntPTR型)。失敗時、0が戻ること</returns>
        public IntPtr getGPUCardStructre()
        {
            // Receive the selected GPU's properties through the ref arguments of getSelectGPUInfo.
            int iDeviceID = 0;
            string strDeviceName = null;
            string strDriverVersion = null;
            string strPlatFormVersion = null;
            string strPlatFormVendor = null;
            UInt16 usVRAMSize = 0;

            int iPlatformId = 0;
            // A negative result means no usable selection, and the method returns a zero pointer.
            // On success the three strings are passed to GetBytes, so they must have been set.
            int iRet = PreferenceManager.getSelectGPUInfo(ref iDeviceID, ref strDeviceName, ref strDriverVersion, ref usVRAMSize, ref iPlatformId, ref strPlatFormVendor, ref strPlatFormVersion);

            if (iRet >= 0)
            {
                // Everything placed in this struct and the struct itself live in unmanaged memory
                // owned by the caller. That is three CoTaskMem blocks, freed with FreeCoTaskMem,
                // and one HGlobal block, freed with FreeHGlobal.
                SAVED_GPU_CARD struct_gpuInfo = new SAVED_GPU_CARD();
                // Casting to char keeps only the low 16 bits of the id.
                struct_gpuInfo.cDeviceId = (char)iDeviceID;
                char[] ch_driver = new Char[64];
                // Marshal.SizeOf(typeof(char)) is 1 under default marshaling, so this allocates a
                // 64-byte buffer.
                struct_gpuInfo.pDriverVersion = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * ch_driver.Length);
                // Encodes with the code page in ClassImageProcessingConst.iGetEncodingCode, so the
                // byte count depends on that encoding.
                byte[] byte_driver = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strDriverVersion);
                byte[] emptyData_driver = new byte[Marshal.SizeOf(typeof(byte)) * ch_driver.Length];
                // Zeroes the first Length+1 bytes, then the next line writes the text over them,
                // leaving a terminating zero. For a 5-byte version string, bytes 0–5 are zeroed,
                // bytes 0–4 receive the text, and byte 5 stays 0.
                Marshal.Copy(emptyData_driver, 0, struct_gpuInfo.pDriverVersion, byte_driver.Length + 1);
                Marshal.Copy(byte_driver, 0, struct_gpuInfo.pDriverVersion, byte_driver.Length);

                // VRAM size is copied as-is; platform id gets the same 16-bit char cast as the
                // device id.
                struct_gpuInfo.usVRAMSize = usVRAMSize;
                struct_gpuInfo.cPlatformId = (char)iPlatformId;
                // Platform version gets a 256-byte buffer, filled with the same zero-then-copy
                // steps used for the driver version.
                char[] ch_platFormVersion = new Char[256];
                struct_gpuInfo.pPlatformVersion = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * ch_platFormVersion.Length);
                byte[] byte_platFormVersion = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strPlatFormVersion);
                byte[] emptyData_platFormVersion = new byte[Marshal.SizeOf(typeof(byte)) * ch_platFormVersion.Length];
                Marshal.Copy(emptyData_platFormVersion, 0, struct_gpuInfo.pPlatformVersion, byte_platFormVersion.Length + 1);
                Marshal.Copy(byte_platFormVersion, 0, struct_gpuInfo.pPlatformVersion, byte_platFormVersion.Length);


                // Platform vendor is handled the same way, also in a 256-byte buffer.
                char[] ch_platFormVendor = new Char[256];
                struct_gpuInfo.pPlatformVendor = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * ch_platFormVendor.Length);
                byte[] byte_platFormVendor = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strPlatFormVendor);
                byte[] emptyData_platFormVendor = new byte[Marshal.SizeOf(typeof(byte)) * ch_platFormVendor.Length];
                Marshal.Copy(emptyData_platFormVendor, 0, struct_gpuInfo.pPlatformVendor, byte_platFormVendor.Length + 1);
                Marshal.Copy(byte_platFormVendor, 0, struct_gpuInfo.pPlatformVendor, byte_platFormVendor.Length);

                // Allocates exactly the marshaled size of the struct, which carries the three
                // buffer pointers set above.
                IntPtr gpuStructPtr = Marshal.AllocHGlobal(Marshal.SizeOf<SAVED_GPU_CARD>(struct_gpuInfo));
                // With fDeleteOld true, the marshaler runs DestroyStructure on the destination
                // before copying.
                Marshal.StructureToPtr<SAVED_GPU_CARD>(struct_gpuInfo, gpuStructPtr, true);
                return gpuStructPtr;
            }

            // Returned when getSelectGPUInfo fails; no unmanaged memory has been allocated on this
            // path.
            return (IntPtr)0;
        }

        /// <summary>
        /// ファイル情報の取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageFileInfoItem">ファイル情報要素</param>
        /// <param name="bSkip">スキップフラグ</param>
        /// <returns>処理結果　0:正常　0以外:異常</returns>
        public int getFileInfo(string fileName, ImageFileInfoItem imageFileInfoItem, bool bSkip)
        {
            // -1 is used for a null item or a caught non-project exception. The -2 returns below
            // exit with iRet still 0, so they are not logged.
            int iRet = 0;
            EmReturn result = EmReturn.OK;
            string errCode = ERROR_CODE_C_14;
            try
            {
                // Files whose name starts with "._" are checked for the Hidden attribute; hidden
                // ones return -2 before any read, and visible ones go on as normal.
                var sFileNameOnly = System.IO.Path.GetFileName(fileName);
                if( sFileNameOnly.StartsWith("._"))
                {
                    // check for file attribute hidden
                    if ((File.GetAttributes(fileName) & FileAttributes.Hidden) > 0)
                        return -2;
                }

                // A null item is treated as a failure and logged.
                if (imageFileInfoItem != null)
                {
                    // Each call replaces the item's ImageFileInfo with a new instance, so nothing
                    // from an earlier read survives.
                    imageFileInfoItem.imageFileInfo = new ImageFileInfo();
                    // The skip flag, getRequestImage and the sensor request-image setting all go
                    // to the file manager; the result code decides which of the branches below
                    // runs.
                    result = m_fileIoManager.readFileInfo(fileName, imageFileInfoItem.imageFileInfo, bSkip, getRequestImage, isEnableSenserRequestImage(), false);
                    if (result != EmReturn.OK)
                    {
                        // NOT_CHANGED rejects the file with -2 only when the type read is DNG; for
                        // other types it falls through and returns 0.
                        if (EmReturn.NOT_CHANGED == result && imageFileInfoItem.imageFileInfo.FileType == EmFileType.DNG)
                        {
                            return -2;
                        }
                        // Unsupported files are rejected with -2.
                        if (EmReturn.NOT_SUPPORTED == result)
                        {
                            return -2;
                        }
                        // NOT_UPDATE keeps the file but marks its type as AN, and the method
                        // returns 0. Any other non-OK code returns 0 with the info as read.
                        if (EmReturn.NOT_UPDATE == result)
                        {
                            imageFileInfoItem.imageFileInfo.FileType = EmFileType.AN;
                        }
                    }
                }
                else
                {
                    // Logged in finally as errCode.
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref errCode);
            }
            finally
            {
                if (iRet != 0)
                {
                    logOut(errCode);
                }
            }

            return iRet;
        }

        /// <summary>
        /// ファイル情報の再取得があったらの対応　現像中のファイル情報かどうかのチェック付き
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <param name="newImageFileInfo"></param>
        /// <returns></returns>
        public EmReturn reReadFileInfoIfSkip(ImageFileInfo imageFileInfo, out ImageFileInfo newImageFileInfo, bool bNotOverWriteRAW = false )
        {
            // Passes straight through to the file manager; newImageFileInfo is whatever that call
            // sets.
            EmReturn result = EmReturn.OK;
            
            // bNotOverWriteRAW is forwarded unchanged.
            result = m_fileIoManager.reReadFileInfoIfSkip(imageFileInfo, out newImageFileInfo, bNotOverWriteRAW);
            return result;
        }
        
        /// <summary>
        /// Sets m_block and then delegates. The five-argument overload does not touch m_block, so
        /// it runs with whatever value was last stored.
        /// </summary>
        public int saveImageFile(ImageFileInfo fileInfo, string outFileName, Image image, Ifd param, ClassAdjustmentParameters clAdjustParam, bool block)
        {
            // Stored before the save so the delegated call runs with this value.
            m_block = block;
            return saveImageFile(fileInfo, outFileName, image, param, clAdjustParam);
        }
        /// <summary>
        /// 画像ファイルの保存
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="outFileName">保存名</param>
        /// <param name="image">保存画像</param>
        /// <param name="param">保存画像の情報</param>
        /// <param name="clAdjustParam">保存用調整値</param>
        /// <returns>保存結果 0:正常　0以外:異常</returns>
        public int saveImageFile(ImageFileInfo fileInfo, string outFileName, Image image, Ifd param, ClassAdjustmentParameters clAdjustParam)
        {
            // Becomes -1 for a null fileInfo, a failed writeFile or a caught non-project
            // exception.
            int iRet = 0;
            string errCode = ERROR_CODE_C_14;
            try
            {
                // A null fileInfo skips all IFD setup and writing.
                if (fileInfo != null)
                {
                    // Without adjustment parameters, the IFD stays as passed in, but white balance
                    // is still applied below.
                    if (clAdjustParam != null)
                    {
                        // JPEG, TIFF and DNG7-9 get the maker note built into param; the raw types
                        // below use a different setter, and other types get no IFD update here.
                        if (fileInfo.FileType == EmFileType.JPEG || fileInfo.FileType == EmFileType.TIFF || fileInfo.FileType == EmFileType.DNG7 || fileInfo.FileType == EmFileType.DNG8 || fileInfo.FileType == EmFileType.DNG9)
                        {
                            SetIfdFromAdjustParameter setIfdFromAdjustParam = new SetIfdFromAdjustParameter();
                            setIfdFromAdjustParam.setIfdMakerNoteJpegTiffFromAdjustParam(param, clAdjustParam, fileInfo);
                        }
                        else if (fileInfo.FileType == EmFileType.RAW16BIT || fileInfo.FileType == EmFileType.RAWFOVEON)
                        {
                            // RAW16BIT and RAWFOVEON get their IFD values set without the
                            // maker-note step.
                            SetIfdFromAdjustParameter setIfdFromAdjustParam = new SetIfdFromAdjustParameter();
                            setIfdFromAdjustParam.setIfdJpegTiffFromAdjustParam(param, clAdjustParam);
                        }
                    }

                    // Bug 2622, Don't save makernote as FOVEON X3F
                    setWhiteBalanceExif(fileInfo, clAdjustParam, param);

                    // No image in memory means conversion goes through startFileConverter with the
                    // temporary input name. Its outcome is not checked, so this path returns 0.
                    if (image == null)
                    {
                        DortanexPhotoProUtility.Log("call StartFileConverter");
                        startFileConverter(fileInfo, Const.TMP_INPUT_NAME, outFileName, param);
                    }
                    else
                    {
                        // The Orientation tag is forced to Horizontal before writing, whatever
                        // value param carried.
                        param.setTagValue(EmTagID.Orientation, (UInt16)OrientationTag.Horizontal);
                        // Only the write result decides success on this path; any code other than
                        // OK becomes -1.
                        if (m_fileIoManager.writeFile(fileInfo, outFileName, image, param) != EmReturn.OK)
                        {
                            iRet = -1;
                        }
                    }
                }
                else
                {
                    // A null fileInfo is a failure and is logged.
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref errCode);
            }
            finally
            {
                if (iRet != 0)
                {
                    logOut(errCode);
                }
            }
            // Logged after every return that does not throw, failures included.
            DortanexPhotoProUtility.Log("complete saveImageFile");
            return iRet;
        }
	
	
	}
}
