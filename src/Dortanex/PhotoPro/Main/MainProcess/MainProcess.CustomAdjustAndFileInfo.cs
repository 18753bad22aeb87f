/*
 * Converts adjustment parameters between their forms: the in-memory class, the float structure,
 * the custom-setting XML entries and the metadata read from image files. It also keeps the
 * per-review-window undo history, reads file information, marshals GPU details for unmanaged code
 * and saves images. The conversion methods always go through a StructAdjustmentParametersFloat as
 * the middle form. getAdjustParamFromXML fills that structure from a named custom entry, and when
 * no entry has that name it falls back to camera or file values, sometimes by calling
 * getAdjustmentParametersFromSppa. setAjustmentValue and getFileInfo share one error pattern:
 * failures come back as return codes, and an exception of any other kind is passed to
 * throwDortanexException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using System.Drawing;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.ParameterManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Contains main process.
    /// </summary>
    public partial class MainProcess
    {
        /// <summary>
        /// Convert Color profile.
        /// </summary>
        /// <param name="customName">Custom setting name.</param>
        /// <param name="clsAdjustmentParameters">Adjustment parameters to convert.</param>
        /// <param name="colorEntry">Write structure.</param>
        public void setCustomAdjustColorEntry(string customName, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clsAdjustmentParameters, ref CustomAdjustColorEntry colorEntry)
        {
            // The class form cannot be written to a colour entry directly, so it is first
            // flattened into a fresh float structure, and that structure is then written into the
            // caller's entry; the two calls must run in this order.
            Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment = new Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat();
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustment);
            SetAdjustmentParametersXml.AdjustmentParametersStructDataToSettingXmlColorData(stAdjustment, ref colorEntry);
        }

        /// <summary>
        /// Convert Monochrome profile.
        /// </summary>
        /// <param name="customName">Custom setting name.</param>
        /// <param name="clsAdjustmentParameters">Adjustment parameters to convert.</param>
        /// <param name="BWEntry">Write structure.</param>
        public void setCustomAdjustBwEntry(string customName, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clsAdjustmentParameters, ref CustomAdjustBWEntry BWEntry)
        {
            // Same two-step path as the colour version, except that the filled float structure is
            // written into a monochrome entry by the BW writer.
            Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment = new Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat();
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustment);
            SetAdjustmentParametersXml.AdjustmentParametersStructDataToSettingXmlBWData(stAdjustment, ref BWEntry);
        }

        /// <summary>
        /// Records an edit made in one review window. When the current parameters differ from the
        /// window's old snapshot, the old snapshot may be pushed onto the undo history, and then
        /// the snapshot is replaced by a clone of the current parameters. When they do not differ,
        /// only the trimming position held by the undo object is updated. The result is
        /// EmMainReturn.OK or a ReviewWindowManagementReturn code cast to int.
        /// </summary>
        public int setAjustmentValue(int reviewWindowNo)
        {
            int ret = (int)EmMainReturn.OK;
            // This code is what gets logged for both error returns and caught exceptions, unless
            // throwDortanexException changes it through the ref argument.
            string logErrorCode = ERROR_CODE_C_14;

            try
            {
                // Valid window numbers run from 0 to reviewwindowlimit minus 1; with a limit of 4,
                // the value 4 is rejected here, and so is -1.
                if (reviewWindowNo < 0 || m_reviewWindowInfoManagement.reviewwindowlimit <= reviewWindowNo)
                {
                    ret = (int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_REVIEW_WINDOW_ID;

                }
                else
                {
                    // A window that has no current parameters has nothing to compare against or
                    // record, so the call ends with ERROR_ADJUST_PARAM.
                    if (null == m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters)
                    {
                        ret = (int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_ADJUST_PARAM;

                    }
                    else
                    {
                        //Compare the OldAdjustmentParameters and NewAdjustmentParameter
                        if(!m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.checkOldAdjustmentParameters(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters, m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters))
                        { 
                            // The duotone check has to run before the copying below, because that
                            // copying overwrites fields of the old snapshot with the current
                            // values.
                            bool b = ClassAdjustmentParametersUtil.IsColormodeChangeDuotone(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters, m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters);

                            // The old snapshot is pushed to history in four cases: the undo stack
                            // is still empty, any of the six presence masks ulFieldPresents0 to
                            // ulFieldPresents5 differs, or the colour mode changed to duotone. Any
                            // other difference skips the push but still refreshes the snapshot.
                            if ((m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.getUndoStackListCount() == 0) ||
                             (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents0 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents0) ||
                            (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents1 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents1) ||
                            (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents2 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents2) ||
                            (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents3 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents3) ||
                            (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents4 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents4) ||
                            (m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents5 != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents5) || b)
                            {

                                //A new adjustment value is added to the history.
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.ulFieldPresents0 = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.ulFieldPresents0;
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
                                // Before the push, the old snapshot also takes the current
                                // loupe-lock rectangle, trimming edges, aspect ratio, size,
                                // rotation, tone-curve points and histograms, and the raw IFD and
                                // maker-note data with their offsets; all other fields keep their
                                // earlier values.
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.rcLoupeLockImagePixel = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.rcLoupeLockImagePixel;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingLeft = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingLeft;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingTop = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingTop;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingRight = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingRight;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usTrimmingBottom = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usTrimmingBottom;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.eAspectRatio = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.eAspectRatio;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usWidth = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usWidth;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.usHeight = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.usHeight;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.eRotate = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.eRotate;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorPointsColor = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorPointsColor;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorPointsMonochrome = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorPointsMonochrome;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorHistogram = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorHistogram;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pToneCurveEditorHistogramMonochrome = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pToneCurveEditorHistogramMonochrome;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pRawIFDData = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pRawIFDData;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.pMakerNoteData = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.pMakerNoteData;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.uiMakerNoteOffset = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.uiMakerNoteOffset;
                                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters.uiRawIFDOffset = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.uiRawIFDOffset;
                            

                            // The object that is pushed is the one referenced as
                            // clsOldAdjustmentParameters at this moment; the next statement points
                            // that field at a new clone, so later snapshot updates do not go
                            // through the pushed reference.
                            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.AddHistoy(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters);
                            }

                            //Add a New Adjustment Value to the Old Adjustment Parameter
                            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters = m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters.clone();
                        }
                        else
                        {
                            // Reached when checkOldAdjustmentParameters returns true for the pair.
                            // No history entry is added and the old snapshot is left as it is;
                            // only the trimming position is passed to the undo object.
                            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.UpdateTrimmingPos(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAdjustmentParameters);
                        }
                    }
                }

            }
            catch (DortanexPhotoProException ex)
            {
                // Exceptions that are already of the application's own type go back to the caller
                // without the return code being changed.
                throw ex;
            }
            catch (Exception ex)
            {
                // Setting the error code before the wrapping call means the finally block still
                // sees a failure and logs it, even though throwDortanexException may throw.
                ret = (int)ReviewWindowInfoManagement.ReviewWindowManagementReturn.ERROR_OTHER_ERROR;

                DortanexPhotoProException.throwDortanexException(ex, ref logErrorCode);
            }
            finally
            {
                // Error codes that were returned normally, such as a bad window number or missing
                // parameters, are logged here as well, using ERROR_CODE_C_14.
                if ((int)EmMainReturn.OK != ret)
                {
                    logOut(logErrorCode);
                }
            }
            // A return that is not OK still leaves the window's snapshot and history as they were,
            // because both error branches come before any changes.
            return ret;
        }

        /// <summary>
        /// Convert AdjustmentParameter structure from XML.
        /// </summary>
        /// <param name="customName">Custom setting name</param>
        /// <param name="isMono">Monochrome setting or not</param>
        /// <param name="imageFileInfo">Image File Information</param>
        /// <param name="stAdjustment">AdjustmentParameter structures</param>
        private void getAdjustParamFromXML(string customName, bool isMono, ImageFileInfo imageFileInfo, ref Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustment)
        {
           // Records whether any custom entry matched, so that the fallback below runs only when
           // neither list contained customName.
           bool bExist = false;
                if (isMono)
                {
                    // Each monochrome entry whose key equals customName is applied to the
                    // structure, in enumeration order, so a later match would write over an
                    // earlier one.
                    foreach(var bwPath in m_adjustmentParametersSettingFile.customAdjust.bwList)
                    {
                        if (customName == bwPath.Key)
                        {
                            SetAdjustmentParametersXml.AdjustmentParametersSettingXmlBWToStructFloatData(bwPath.Value, imageFileInfo, ref stAdjustment);
                            bExist = true;
                        }
                    }
                }
                else
                {
                    // Same as the monochrome search, but over the colour list and with the colour
                    // reader; the isMono flag alone decides which list is searched.
                    foreach(var clPath in m_adjustmentParametersSettingFile.customAdjust.colorList)
                    {
                        if(customName == clPath.Key)
                        {
                            SetAdjustmentParametersXml.AdjustmentParametersSettingXmlColorToStructFloatData(clPath.Value, imageFileInfo, ref stAdjustment);
                            bExist = true;
                        }
                    }
                }

                // When no custom entry matched, the structure is filled either from the camera or
                // file values, for the localized "original" name, or else from the SPP XML reader.
                if (!bExist)
                {
                    // If either the string-key lookup or the preference lookup gives null, orgName
                    // keeps its initial value and the comparison below uses that value.
                    string orgName = "";
                    string getOrgName = StringTextUtility.GetStringText("E_STR_COMMON_SETTING_ORIGINAL");
                    if (null != getOrgName)
                    {
                        StringTxtData strStr = PreferenceManager.getStringTxtData(getOrgName);
                        if (null != strStr)
                        {
                            orgName = strStr.Text;
                        }
                    }

                    // The original setting reads its values from the image itself, not from a
                    // stored custom entry.
                    if (customName == orgName)
                    {
                        //RAW or DNG
                        if (EmFileType.TYPE_RAW == imageFileInfo.FileType || EmFileType.TYPE_DNG == imageFileInfo.FileType)
                        {
                            // The process mode is set before the SPPA read: 1 for monochrome and 0
                            // for colour.
                            stAdjustment.eProcessMode = isMono == true ? 1f : 0f;

                            AdjustmentParametersIF IfParam = new AdjustmentParametersIF(imageFileInfo);
                            // This goes through the m_mainProcess field and passes false, so the
                            // extended DNG parameters are not requested for this fallback.
                            m_mainProcess.getAdjustmentParametersFromSppa(IfParam, ref stAdjustment, false);
                        }
                        else
                        {
                            // For files that are neither RAW nor DNG, the camera adjustment
                            // information is first loaded into a new class instance and then
                            // flattened into the float structure, the same path the custom-entry
                            // writers use.
                            Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clAdjustmentParams = new Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters();

                            SetAdjustmentParametersUI.getCameraAdjustInfo(imageFileInfo, ref clAdjustmentParams);
                            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clAdjustmentParams, ref stAdjustment);
                        }
                    }
                    else
                    {
                        // Used for any customName that is neither a stored custom entry nor the
                        // original setting.
                        SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
                    }
                }
         }
        
        /// <summary>
        /// Acquires  the operating condition parameter from header.
        /// </summary>
        /// <param name="IfParam">Adjustment parameter interface holding the image file information.</param>
        /// <param name="stAdjustParam">Operating condition parameter structure.</param>
        /// <returns>EmMainReturn</returns>
        public EmMainReturn getAdjustmentParametersFromHeader(AdjustmentParametersIF IfParam, ref Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustParam)
        {
            // Nothing in this method changes ret, so every path returns EmMainReturn.OK; which
            // reader runs depends only on the file type and its version.
            int ret = (int)EmMainReturn.OK;

            if (EmFileType.TYPE_JFIF == IfParam.cFileInfo.FileType || EmFileType.TYPE_TIFF == IfParam.cFileInfo.FileType)
            {
                // TIFF always uses the V4 readers. JFIF uses them only when version is at or above
                // 0x00040000, and otherwise uses the V3 reader. For example, a JFIF with version
                // 0x00030000 goes to V3.
                if (0x00040000u <= IfParam.cFileInfo.version
                            || EmFileType.TYPE_TIFF == IfParam.cFileInfo.FileType)
                {
                    // The common V4 fields are read first, and the header-specific reader runs
                    // after them.
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4Common(IfParam.cFileInfo, ref stAdjustParam);
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4FromHeader(IfParam.cFileInfo, ref stAdjustParam);
                }
                else
                {
                    SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV3(IfParam.cFileInfo, ref stAdjustParam);
                }
            }
            else if (EmFileType.TYPE_DNG == IfParam.cFileInfo.FileType || EmFileType.TYPE_RAW == IfParam.cFileInfo.FileType || EmFileType.TYPE_THUMBNAIL_RAW_EMBEDED == IfParam.cFileInfo.FileType)
            {
                // DNG, RAW and embedded-RAW thumbnails all go to the DNG reader, with the extended
                // DNG parameters turned off.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustParam, false);
            }
            else
            {
                // Every other file type, including unknown types, goes to the JPEG/TIFF reader.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataJpegTiff(IfParam.cFileInfo, ref stAdjustParam);
            }

            return (EmMainReturn)ret;
        }

        /// <summary>
        /// Acquires  the operating condition parameter from SPPA.
        /// </summary>
        /// <param name="IfParam">Adjustment parameter interface holding the image file information.</param>
        /// <param name="stAdjustParam">Operating condition parameter structure.</param>
        /// <param name="bGetExtParamDng">Whether the extended DNG parameters are acquired.</param>
        /// <returns>EmMainReturn</returns>
        public EmMainReturn getAdjustmentParametersFromSppa(AdjustmentParametersIF IfParam, ref Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustParam, bool bGetExtParamDng = true)
        {
            // The default is failure. OK is set only when an SPPA directory entry is found, so the
            // caller can tell whether anything was applied on that path.
            EmMainReturn ret = EmMainReturn.OTHER_ERROR;

            // Only JFIF, TIFF, DNG, RAW and embedded-RAW thumbnails can hold SPPA data; any other
            // type returns OTHER_ERROR without touching the structure.
            if (EmFileType.TYPE_JFIF != IfParam.cFileInfo.FileType &&
                EmFileType.TYPE_TIFF != IfParam.cFileInfo.FileType &&
                EmFileType.TYPE_DNG != IfParam.cFileInfo.FileType &&
                EmFileType.TYPE_RAW != IfParam.cFileInfo.FileType &&
                EmFileType.TYPE_THUMBNAIL_RAW_EMBEDED != IfParam.cFileInfo.FileType)
            {
                return ret;
            }

            // This version test is checked before the DNG/RAW branch, so a DNG or RAW file with
            // version 0x00040000 or higher takes the SPPA-directory path and never reaches the DNG
            // reader below.
            if (0x00040000u <= IfParam.cFileInfo.version
                        || EmFileType.TYPE_TIFF == IfParam.cFileInfo.FileType)
            {
                foreach (DirectorySectionEntry directoryEntry in IfParam.cFileInfo.Directory.entry)
                {
                    // Each directory entry of type "SPPA" causes both V4 reads and sets OK. When
                    // there are no such entries, the structure stays unchanged and OTHER_ERROR is
                    // returned.
                    if (directoryEntry.Type.CompareTo("SPPA") == 0)
                    {
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4Common(IfParam.cFileInfo, ref stAdjustParam);
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4FromSppa(IfParam, ref stAdjustParam);
                        ret = EmMainReturn.OK;
                    }
                }
            }
            else if (EmFileType.TYPE_DNG == IfParam.cFileInfo.FileType || EmFileType.TYPE_RAW == IfParam.cFileInfo.FileType || EmFileType.TYPE_THUMBNAIL_RAW_EMBEDED == IfParam.cFileInfo.FileType)
            {
                // On this branch the structure is filled, but ret is left at OTHER_ERROR. A JFIF
                // with a version below 0x00040000 fits neither branch and also returns OTHER_ERROR
                // with nothing read.
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustParam, bGetExtParamDng);
            }

            return ret;
        }

        /// <summary>
        /// Get gpuCard structure
        /// </summary>
        /// <returns>gpuCard structure</returns>
        public IntPtr getGPUCardStructre()
        {

            // Get the GPU information from Preference Manager
            string deviceName = null;
            // These locals start empty and are filled only through the ref arguments of
            // getSelectGPUInfo.
            string driverVersion = null;
            string platformVersion = null;
            string platformVendor = null;
            UInt16 usVRAMSize = 0;
            int iCardID = 0;
            int iPlatformID = 0;

            // Any result at or above EM_OK counts as success; a lower result returns IntPtr.Zero
            // and allocates nothing.
            if (PreferenceManager.getSelectGPUInfo(ref iCardID,
                                                  ref deviceName,
                                                  ref driverVersion,
                                                  ref usVRAMSize,
                                                  ref iPlatformID,
                                                  ref platformVendor,
                                                  ref platformVersion) >= (int)EmPreferenceManagerReturn.EM_OK)
            {
                //Fill out the gpuCard structure
                SAVED_GPU_CARD gpuCard = new SAVED_GPU_CARD();

                // The card and platform IDs are narrowed to char to match the fields of
                // SAVED_GPU_CARD.
                gpuCard.cDeviceId = (char)iCardID;

                // Driver version
                char[] char64 = new char[ClassImageProcessingConst.iDRIVER_VERSION_MAX_SIZE];

                // Buffer size is Marshal.SizeOf(char) times iDRIVER_VERSION_MAX_SIZE; the char64
                // array is used only for its length.
                gpuCard.pDriverVersion = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * char64.Length);


                // The string is encoded with iGetEncodingCode. The next line copies zeros over the
                // first encoded length plus one bytes, and then the encoded bytes are copied on
                // top, which leaves a zero terminator right after the text. For example, a 3-byte
                // version fills bytes 0 to 2 and leaves byte 3 at zero.
                byte[] arrayDriverVersion = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(driverVersion);

                //Insert the terminator before get the UTF-8 array
                Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * char64.Length], 0, gpuCard.pDriverVersion, arrayDriverVersion.Length + 1);
                Marshal.Copy(arrayDriverVersion, 0, gpuCard.pDriverVersion, arrayDriverVersion.Length);

                gpuCard.usVRAMSize = usVRAMSize;
                gpuCard.cPlatformId = (char)iPlatformID;


                char[] char256 = new char[ClassImageProcessingConst.iOPENCL_PLATFORM_CONF_ITEM_MAX_SIZE];

                // Both platform strings get a buffer sized from
                // iOPENCL_PLATFORM_CONF_ITEM_MAX_SIZE and go through the same zero-then-copy steps
                // as the driver version.
                gpuCard.pPlatformVersion = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * char256.Length);
                gpuCard.pPlatformVendor = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * char256.Length);

                // Zeroing the encoded length plus one bytes before the copy ensures the unmanaged
                // side finds a terminator after the version text.
                byte[] arrayPlatformVersion = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(platformVersion);

                // Insert the terminator before get the UTF-8 array
                Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * char256.Length], 0, gpuCard.pPlatformVersion, arrayPlatformVersion.Length + 1);
                Marshal.Copy(arrayPlatformVersion, 0, gpuCard.pPlatformVersion, arrayPlatformVersion.Length);


                // In spite of its name, this array holds the encoded platform vendor string, and
                // it goes into pPlatformVendor.
                byte[] arrayDeviceName = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(platformVendor);

                // Insert the terminator before get the UTF-8 array
                Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * char256.Length], 0, gpuCard.pPlatformVendor, arrayDeviceName.Length + 1);
                Marshal.Copy(arrayDeviceName, 0, gpuCard.pPlatformVendor, arrayDeviceName.Length);

                // Allocate and convert it from structure to IntPtr
                var gpuCardPtr = Marshal.AllocHGlobal(Marshal.SizeOf(gpuCard));
                // The structure, with its three buffer pointers, is copied into unmanaged memory
                // from AllocHGlobal.
                Marshal.StructureToPtr(gpuCard, gpuCardPtr, true);

                // This method frees none of the memory it allocates: the returned pointer and the
                // three buffers it refers to stay allocated.
                return gpuCardPtr;
            }
            else
            {
                // Unable to acquire a GPU information, send NULL ptr
                return IntPtr.Zero;
            }




        }
        /// <summary>
        /// Re-Read File Information.
        /// </summary>
        /// <param name="imageFileInfo">File Information.</param>
        /// <param name="newImageFileInfo">File Information.</param>
        public EmReturn reReadFileInfoIfSkip(ImageFileInfo imageFileInfo, out ImageFileInfo newImageFileInfo, bool bNotOverWriteRAW = false)
        {
            // Passes straight through to the file I/O manager; the new ImageFileInfo and the
            // return code come from there without change.
            return m_fileIoManager.reReadFileInfoIfSkip(imageFileInfo, out newImageFileInfo, bNotOverWriteRAW);
        }

        /// <summary>
        ///
        /// Get File Infomation.
        /// </summary>
        /// <param name="fileName">File Name.</param>
        /// <param name="imageFileInfoItem">Item that receives the file information.</param>
        /// <param name="bSkip">Skip flag passed to the file reading.</param>
        /// <returns>EmMainReturn</returns>
        public int getFileInfo(string fileName, ImageFileInfoItem imageFileInfoItem, bool bSkip)
        {
            int ret = (int)EmMainReturn.OK;
            EmReturn retReadFileInfo = EmReturn.EM_OK;
            // Each failure in this method is logged with the same error code.
            string logErrorCode = ERROR_CODE_C_14;

            try
            {
                // Winmac filename starting with "._" is just binary file created by the system and is a hidden file so should be skipped.
                // It is also detected in FileIO as EmReturn.ERROR_RECORD, but needs to be skipped way before the FileIO is called
                // because the overhead to detect kicks in, and takes a substantial time
                if(Path.GetFileName(fileName).StartsWith("._") && (File.GetAttributes(fileName) & FileAttributes.Hidden) != 0)
                {
                    //Skip it!!!
                    return (int)EmMainReturn.ERROR_SKIP_FILE_INVALID_FILE_FORMAT;
                }

                // A null item is an error return and gets logged, while the hidden "._" skip above
                // returns before ret changes, so nothing is logged for it.
                if (null == imageFileInfoItem)
                {
                    ret = (int)EmMainReturn.ERROR_OTHER_ERROR;
                }
                else
                {


                    // A fresh ImageFileInfo replaces whatever the item held before, so no values
                    // from an earlier read remain after this call.
                    imageFileInfoItem.imageFileInfo = new ImageFileInfo();

                    // getRequestImage is passed as a delegate, and isEnableSenserRequestImage is
                    // evaluated once per call, which lets the reader ask for an image while it
                    // runs.
                    retReadFileInfo = m_fileIoManager.readFileInfo(fileName,imageFileInfoItem.imageFileInfo, bSkip, new Dortanex.PhotoPro.Manager.FileIOManager.FileIOComDefine.GetRequestImageHandler(this.getRequestImage), this.isEnableSenserRequestImage(), false);

                    if (EmReturn.EM_OK != retReadFileInfo)
                    {
                        // Directories and drives without permission return the skip code. A file
                        // with no thumbnail is kept, but its type becomes TYPE_UNKNOWN. Any other
                        // non-OK read result leaves ret at OK.
                        if (EmReturn.ERROR_RECORD == retReadFileInfo && imageFileInfoItem.imageFileInfo.FileType == EmFileType.TYPE_DIRECTORY)
                        {
                            //If file type is Directory, skip the file.
                            return (int)EmMainReturn.ERROR_SKIP_FILE_INVALID_FILE_FORMAT;
                        }
                        else if(EmReturn.ERROR_FILE_NOT_DRIVE_PERMISSION == retReadFileInfo)
                        {
                            //If External drive no permissions, ignore error
                            return (int)EmMainReturn.ERROR_SKIP_FILE_INVALID_FILE_FORMAT;
                        }
                        else if (EmReturn.ERROR_FILE_EXIST_NO_THUMB == retReadFileInfo)
                        {
                            //If no thumbnail, skip the file.
                            imageFileInfoItem.imageFileInfo.FileType = EmFileType.TYPE_UNKNOWN;
                        }

                    }
                }
            }
            catch (DortanexPhotoProException ex)
            {
                // Application exceptions go back to the caller unchanged; the finally block still
                // runs, but ret is OK at that point unless the null-item case already set it.
                throw ex;
            }
            catch (Exception ex)
            {
                // This includes exceptions from File.GetAttributes or Path.GetFileName in the "._"
                // check, for example when the named file does not exist.
                ret = (int)EmMainReturn.ERROR_OTHER_ERROR;

                DortanexPhotoProException.throwDortanexException(ex, ref logErrorCode);
            }
            finally
            {
                // The early return statements in the try block also pass through here, but they do
                // not assign ret, so the skip cases are not logged.
                if ((int)EmMainReturn.OK != ret)
                {
                    logOut(logErrorCode);
                }
            }

            return ret;
        }

        /// <summary>
        /// Image file save..
        /// </summary>
        /// <param name="fileInfo">Image file information</param>
        /// <param name="outFileName">File name to save</param>
        /// <param name="image">Image to save</param>
        /// <param name="param">Makernote information</param>
        /// <param name="clAdjustParam">Adjustment parameters</param>
        /// <param name="block">Block ProcessManager</param>
        /// <returns></returns>
        public int saveImageFile(ImageFileInfo fileInfo, string outFileName, SKImage image, Ifd param, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clAdjustParam, bool block)
        {
            // The block flag is kept in the shared m_block field before the five-argument overload
            // runs, and it stays set after this call returns.
            m_block = block;
            return saveImageFile(fileInfo, outFileName, image, param, clAdjustParam);
        }
    }
}
