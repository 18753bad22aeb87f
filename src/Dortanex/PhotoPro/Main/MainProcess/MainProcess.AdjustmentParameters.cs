/*
 * Builds the adjustment parameter set used to develop an image from the file's own data, stored
 * file settings, custom presets, capability data and automatic analysis. Each public getter first
 * reads the camera file type, process version, X3F version and firmware version from the file, or
 * from the first folder-import entry. It then picks a ClassDllCapabilityData record (dllData) that
 * supplies the step sizes and limits for the float-to-rational conversions.
 * getAdjustmentParametersFirstGeneration sets cropping flags, delegates to getAdjustmentParameters
 * and then applies management bits. The automatic and picker getters hand dllData to the parameter
 * manager's analysis. Failures return -1, and err_code is logged in the finally blocks.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using SkiaSharp;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// MainProcess
    /// </summary>
    public partial class MainProcess
    {
        #region [public method]

        /// <summary>
        /// 調整パラメーター取得
        /// </summary>
        /// <param name="filterMode">filterMode</param>
        /// <param name="reviewWindowNo">reviewWindowNo</param>
        /// <param name="customName">customName</param>
        /// <param name="IfParam">IfParam</param>
        /// <param name="clsAdjustmentParameters">clsAdjustmentParameters</param>
        /// <returns></returns>
        public int getAdjustmentParameters(
            EmFilterMode filterMode,
            int reviewWindowNo,
            string customName,
            AdjustmentParametersIF IfParam,
            ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // Result code: 0 means success and -1 means failure; any nonzero value makes the
            // finally block log err_code.
            int iRet = 0;
            string sCamFileType = "";
            ulong eemProcessVer = 0;
            uint uiX3fVersion = 0;
            string err_code = MainProcess.ERROR_CODE_C_14;
            // Scratch float form of the parameters, used only by the non-UpdateTree path; it is
            // seeded from a default ClassAdjustmentParameters so that fields no later step fills
            // keep default values.
            StructAdjustmentParametersFloat clsStVer3Param0 = new StructAdjustmentParametersFloat();

            Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassDllCapabilityData dllData = null;
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(new ClassAdjustmentParameters(), ref clsStVer3Param0);

            try
            {

                // Without file info or without any capability data, the method returns -1 and
                // leaves clsAdjustmentParameters untouched.
                if ((IfParam.cFileInfo != null) && (m_clsDllCapabilityDataList != null) && (m_clsDllCapabilityDataList.Count != 0))
                {
                    // Keeps the caller's process mode as a number; it is written into the float
                    // struct before the custom lookup at 227 and restored into the class at 258,
                    // after all the conversions in between.
                    short s = Convert.ToInt16(clsAdjustmentParameters.eProcessMode);
                    // Snapshot of the caller's rotation, compared at 253 to see whether the steps
                    // below changed it.
                    ERotate eRotate = clsAdjustmentParameters.eRotate;
                    string sCamFwVersion = "";
                    // A folder import takes its version data from the first x3fDataList entry; an
                    // empty list throws there and ends in the generic catch with -1.
                    if (IfParam.cFileInfo.FileType == EmFileType.X3F_FolderImport)
                    {
                        checkX3FFileVersion(IfParam.cFileInfo.x3fDataList[0], ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                        sCamFwVersion = getCamFWVersion(IfParam.cFileInfo.x3fDataList[0]);

                    }
                    else
                    {
                        checkX3FFileVersion(IfParam.cFileInfo, ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                        sCamFwVersion = getCamFWVersion(IfParam.cFileInfo);
                    }
                    clsAdjustmentParameters.eProcessVersion = (EProcessVersion)eemProcessVer;

                    // dllData holds the step sizes used by the FLOATtoSRATIONAL conversions and by
                    // the UI conversion at 221. If it is null, the branch of that UI conversion is
                    // skipped and the call returns -1 below.
                    dllData = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, uiX3fVersion, sCamFileType, eemProcessVer, sCamFwVersion, IfParam.cFileInfo.getImageLimitStatus());
                    // Numeric form of eImageData, handed to fillAdjustParamFromFileInfo at 94 and
                    // 251.
                    uint uiImageData = Convert.ToUInt32(clsAdjustmentParameters.eImageData);
                    // UpdateTree with window number 0 is treated as a new request: the mode
                    // becomes GetAdjustPram, so the file-IO path at 211 runs instead of the
                    // UpdateTree path. The last SPPA section for the current colour or monochrome
                    // mode is also recorded in IfParam. Every other call shifts the window number
                    // down by one, for example 3 becomes index 2.
                    if ((EmFilterMode.UpdateTree == filterMode) && (0 == reviewWindowNo))
                    {
                        filterMode = EmFilterMode.GetAdjustPram;
                        if (clsAdjustmentParameters.eProcessMode == EProcessMode.PROCESS_MODE_0)
                        {
                            IfParam.eColorSec = getSppaLastSection(IfParam.cFileInfo, EProcessMode.PROCESS_MODE_0);
                        }
                        else
                        {
                            IfParam.eMonoSec = getSppaLastSection(IfParam.cFileInfo, EProcessMode.PROCESS_MODE_1);
                        }
                    }
                    else
                    {
                        //１件戻す(先頭で新規判定した＋１が入っているため、１件戻して実データへアクセスする。
                        //新規の場合は０となり、全体描画用の調整パラメーターを取得する事になる。
                        reviewWindowNo--;
                    }

                    // UpdateTree path: fill from file info, then copy the auto-adjust preset
                    // stored for this review window (index reviewWindowNo), then overlay the
                    // aspect, trimming and colour values that file IO holds.
                    if (EmFilterMode.UpdateTree == filterMode)
                    {

                        // After the decrement above, reviewWindowNo must be a valid index into
                        // reviewWindowInfoItemArray for the copyAutoParam call that follows; an
                        // out-of-range index ends in the generic catch with -1.
                        fillAdjustParamFromFileInfo(IfParam.cFileInfo, uiImageData, ref clsAdjustmentParameters);

                        //自動調整で選択したプリセットがm_reviewWindowInfoManagementに格納されているので、takeover相当で格納する
                        m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);
                        //Aspect以下がfileIOにあるので取得する
                        if ((EmFileType.RAW_LoadFile == IfParam.cFileInfo.FileType) ||
                            (EmFileType.X3F_FolderImport == IfParam.cFileInfo.FileType) ||
                            (EmFileType.First_Mail_6_0_Over == IfParam.cFileInfo.FileType) ||
                            (EmFileType.Second_Mail_6_0_over == IfParam.cFileInfo.FileType))
                        {
                            // Only RAW, folder-import and the two Mail 6.0-or-later types take
                            // values from file IO here; other types keep what file info and the
                            // auto preset gave.
                            StructAdjustmentParametersFloat stParameter = new StructAdjustmentParametersFloat();
                            //MemberInitException問題からstステートメント追加
                            SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref stParameter);
                            //StructAdjustmentParametersFloat->構造体から構造体へ
                            clsAdjustmentParameters.eAspectRatio = (E_ASPECT_RATIO_SETTING)stParameter.eAspectRatioEnum;

                            // Trimming edges arrive in float form and are cast to ushort, so any
                            // fractional part is dropped.
                            clsAdjustmentParameters.usTrimmingBottom = (ushort)stParameter.usTrimmingBottom;
                            clsAdjustmentParameters.usTrimmingTop = (ushort)stParameter.usTrimmingTop;
                            clsAdjustmentParameters.usTrimmingLeft = (ushort)stParameter.usTrimmingLeft;
                            clsAdjustmentParameters.usTrimmingRight = (ushort)stParameter.usTrimmingRight;

                            clsAdjustmentParameters.eColorMode = (EColorMode)(ushort)stParameter.eColorMode;
                            // Each rational slider value is rounded to the step its dllData field
                            // gives; if dllData is null, these lookups throw and the generic catch
                            // sets -1.
                            clsAdjustmentParameters.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srColorModeEffectSlider, dllData.srColorModeEffectSliderStep);
                            clsAdjustmentParameters.eWhiteBalancePreset = (EWhiteBalancePreset)(ushort)stParameter.eWhiteBalancePreset;
                            clsAdjustmentParameters.srWhiteBalanceTemperature = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srWhiteBalanceTemperature, dllData.srWhiteBalanceTemperatureStep);
                            clsAdjustmentParameters.srResidualColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srResidualColor, dllData.srResidualColorStep);
                            clsAdjustmentParameters.srResidualMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srResidualMonochrome, dllData.srResidualMonochromeStep);
                            clsAdjustmentParameters.srChromaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srChromaNoiseColor, dllData.srChromaNoiseColorStep);
                            clsAdjustmentParameters.srLumaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srLumaNoiseColor, dllData.srLumaNoiseColorStep);
                            clsAdjustmentParameters.srLumaNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srLumaNoiseMonochrome, dllData.srLumaNoiseMonochromeStep);
                            clsAdjustmentParameters.eDefringeSwitch = (EFringeCorrectionSwitch)(ushort)stParameter.eDefringeSwitch;
                            clsAdjustmentParameters.srDefringeGreenRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srDefringeGreenRange, dllData.srDefringeGreenRangeStep);
                            clsAdjustmentParameters.srDefringeMagentaRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srDefringeMagentaRange, dllData.srDefringeMagentaRangeStep);
                            clsAdjustmentParameters.ssDefringeGreenHue = (short)stParameter.ssDefringeGreenHue;
                            clsAdjustmentParameters.ssDefringeMagentaHue = (short)stParameter.ssDefringeMagentaHue;

                            if ((EmFileType.First_Mail_6_0_Over == IfParam.cFileInfo.FileType) ||
                               (EmFileType.Second_Mail_6_0_over == IfParam.cFileInfo.FileType) ||
                               (EmFileType.Third_Mail == IfParam.cFileInfo.FileType))
                            {
                                //liner
                                clsAdjustmentParameters.eToneCurveEditorStringColor = enTornCurveEditorPreset.PRESET_STANDARD;
                                clsAdjustmentParameters.eToneurveEditorStringMonochrome = enTornCurveEditorPreset.PRESET_STANDARD;
                            }

                            // Enum fields are narrowed to ushort before the enum cast, in the same
                            // way as the other enum fields above.
                            clsAdjustmentParameters.eDuoTonePreset = (EColorModeDuoTone)(int)(ushort)stParameter.eDuoTonePreset;
                            clsAdjustmentParameters.eMonochromeTonePreset = (enMonochromeTorningPreset)(int)(ushort)stParameter.eMonochromeTonePreset;
                            // Monochrome tone channels are stored scaled by 32768, so 0.5 becomes
                            // 16384 and 1.0 becomes 32768.
                            clsAdjustmentParameters.usMonochromeToneRed = (ushort)(stParameter.usMonochromeToneRed * 32768.0f);
                            clsAdjustmentParameters.usMonochromeToneGreen = (ushort)(stParameter.usMonochromeToneGreen * 32768.0f);
                            clsAdjustmentParameters.usMonochromeToneBlue = (ushort)(stParameter.usMonochromeToneBlue * 32768.0f);
                            clsAdjustmentParameters.srMonochromeToneEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(stParameter.srMonochromeToneEffectSlider, dllData.srMonochromeToneEffectSliderStep);
                        }

                        // For the Mail 6.0-or-later types, lens-correction switches are refreshed
                        // from image tags. A tag only overrides the current value when its read
                        // returns NORMAL, and a nonzero byte means on.
                        if ((EmFileType.First_Mail_6_0_Over == IfParam.cFileInfo.FileType) ||
                           (EmFileType.Second_Mail_6_0_over == IfParam.cFileInfo.FileType))
                        {
                            // The same byte is reused for every tag read; its value is only used
                            // right after a read that returned NORMAL.
                            byte ucSwitchValue = 0;

                            // When switching distortion off is not allowed, both distortion
                            // profiles are forced on and the tags are not read.
                            if (!clsAdjustmentParameters.bDistortionAllowedOFF)
                            {
                                clsAdjustmentParameters.bDistortionProfileSwitchColor = true;
                                clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = true;
                            }
                            else
                            {
                                if (IfParam.cFileInfo.getTagValue(EmTagID.DIGITALDISTORTIONPROCESSINGSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                                {
                                    clsAdjustmentParameters.bDistortionProfileSwitchColor = (ucSwitchValue == 0) ? false : true;
                                }
                                if (IfParam.cFileInfo.getTagValue(EmTagID.MONODISTORTIONPROCESSINGSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                                {
                                    clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = (ucSwitchValue == 0) ? false : true;
                                }
                            }
                            // Lateral chromatic aberration works the same way, but maps only to
                            // SWITCH_OFF or SWITCH_ON_AUTO.
                            if (!clsAdjustmentParameters.bColorAberrationAllowedOFF)
                            {
                                clsAdjustmentParameters.eColorAberrationSwitch = EColorAberrationSwitch.SWITCH_ON_AUTO;
                            }
                            else if (IfParam.cFileInfo.getTagValue(EmTagID.LATERALCHROMATICABERRATIONEFFECTSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.eColorAberrationSwitch = ((ucSwitchValue == 0) ? EColorAberrationSwitch.SWITCH_OFF : EColorAberrationSwitch.SWITCH_ON_AUTO);
                            }
                            // Vignetting, diffraction and shading switches are not gated by an
                            // AllowedOFF flag; they follow their tags whenever a read succeeds.
                            if (IfParam.cFileInfo.getTagValue(EmTagID.DIGITALVIGNETTINGCORRECTIONPROCESSINGSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bVignettingProfileSwitchColor = (ucSwitchValue == 0) ? false : true;
                            }
                            if (IfParam.cFileInfo.getTagValue(EmTagID.MONOVIGNETTINGCORRECTIONPROCESSINGSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bVignettingProfileSwitchMonochrome = (ucSwitchValue == 0) ? false : true;
                            }
                            if (IfParam.cFileInfo.getTagValue(EmTagID.DIFFRACTIONCORRECTIONSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bDiffractionSwitchColor = (ucSwitchValue == 0) ? false : true;
                            }
                            if (IfParam.cFileInfo.getTagValue(EmTagID.DIFFRACTIONCORRECTIONMONOSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bDiffractionSwitchMonochrome = (ucSwitchValue == 0) ? false : true;
                            }
                            if (IfParam.cFileInfo.getTagValue(EmTagID.SHADINGCORRECTIONSWITCH_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bShadingCorrectionSwitchColor = (ucSwitchValue == 0) ? false : true;
                            }
                            if (IfParam.cFileInfo.getTagValue(EmTagID.SHADINGCORRECTIONSWITCH_MONOCHROME_TAG, ref ucSwitchValue) == EmReturn.NORMAL)
                            {
                                clsAdjustmentParameters.bShadingCorrectionSwitchMonochrome = (ucSwitchValue == 0) ? false : true;
                            }
                        }

                    }
                    else if (dllData != null)
                    {
                        // In this path, the five listed file types load stored file-IO values only
                        // in GetAdjustPram mode; in any other mode, such as LPF, the struct keeps
                        // the defaults from 44. All other types get initial values built from file
                        // info.
                        if ((EmFileType.RAW_LoadFile == IfParam.cFileInfo.FileType) ||
                            (EmFileType.X3F_FolderImport == IfParam.cFileInfo.FileType) ||
                            (EmFileType.First_Mail_6_0_Over == IfParam.cFileInfo.FileType) ||
                            (EmFileType.Second_Mail_6_0_over == IfParam.cFileInfo.FileType) ||
                            (EmFileType.Third_Mail == IfParam.cFileInfo.FileType))
                        {
                            if (EmFilterMode.GetAdjustPram == filterMode)
                            {
                                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref clsStVer3Param0);
                            }
                        }
                        else
                        {
                            SetAdjustmentParametersFileIO.AdjustmentParametersInitStructFloatData(IfParam.cFileInfo, ref clsStVer3Param0);
                        }
                        // The struct's camera file type, process version and X3F version are taken
                        // from this file, so the conversion at 221 sees them whichever source
                        // filled the rest.
                        checkX3FFileVersion(IfParam.cFileInfo, ref clsStVer3Param0.pCamfileData, ref clsStVer3Param0.eProcessVersion, ref clsStVer3Param0.uiX3FileVersion);
                        SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(clsAdjustmentParameters, clsStVer3Param0, dllData);

                        //ローパス
                        if (filterMode == EmFilterMode.LPF)
                        {
                            // Low-pass path: header values are laid over the struct, and then the
                            // caller's process mode is written into it.
                            // getCustomAdjustmentParameters uses that mode to choose the
                            // monochrome or colour preset.
                            getAdjustmentParametersFromHeader(IfParam, ref clsStVer3Param0);
                            clsStVer3Param0.eProcessMode = s;
                            getCustomAdjustmentParameters(customName, IfParam.cFileInfo, ref clsStVer3Param0);
                            // The struct is converted a second time so that header and custom
                            // values reach the class; the aspect ratio is then adjusted from file
                            // info.
                            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(clsAdjustmentParameters, clsStVer3Param0, dllData);
                            clsAdjustmentParameters.eAspectRatio = IfParam.cFileInfo.getAspectRatioForReequestProcess(IfParam.cFileInfo, clsAdjustmentParameters.eAspectRatio);

                            // The white balance tag is tried in three places: the main tag, then
                            // the IFD2 tag, then the setting tag. The first read that returns
                            // NORMAL supplies the string.
                            string tagHex = "";
                            EmReturn status = IfParam.cFileInfo.getTagValue(EmTagID.WHITEBALANCE_TAG, ref tagHex);
                            if (status != EmReturn.NORMAL)
                            {
                                status = IfParam.cFileInfo.getTagValue(EmTagID.WHITEBALANCE_IFD2_TAG, ref tagHex);
                            }
                            if (status != EmReturn.NORMAL)
                            {
                                status = IfParam.cFileInfo.getTagValue(EmTagID.WHITEBALANCE_SETTING_TAG, ref tagHex);
                            }
                            EWhiteBalancePreset getImageDataWhitePreset = DortanexPhotoProUtility.getEnumFromString_WhiteBalancePreset(tagHex);
                            // A custom white balance from the presets is kept only when the image
                            // itself was shot with custom white balance; otherwise it falls back
                            // to auto.
                            if ((clsAdjustmentParameters.eWhiteBalancePreset == EWhiteBalancePreset.PRESET_CUSTOM) &&
                                (getImageDataWhitePreset != EWhiteBalancePreset.PRESET_CUSTOM))
                            {
                                clsAdjustmentParameters.eWhiteBalancePreset = EWhiteBalancePreset.PRESET_AUTO;
                            }
                        }
                    }

                    // Runs on every path, so file-info values are applied last; the UpdateTree
                    // path therefore fills from file info twice.
                    fillAdjustParamFromFileInfo(IfParam.cFileInfo, uiImageData, ref clsAdjustmentParameters);

                    // When no step changed the rotation, the REDUCED_ROTATION field is passed to
                    // ReSetFieldPresents.
                    if (eRotate == clsAdjustmentParameters.eRotate)
                    { //回転指示が無い場合
                        SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.REDUCED_ROTATION);
                    }

                    // Restores the mode the caller passed, overriding any mode the conversions
                    // wrote.
                    clsAdjustmentParameters.eProcessMode = (EProcessMode)Convert.ToUInt16(s);

                    // If the process version does not support colour modes, eColorMode is zeroed;
                    // if it is supported but still None, the value stored in file IO is used.
                    if (!getInstance().checkColorModeProcessVersion((EProcessVersion)eemProcessVer))
                    {
                        clsAdjustmentParameters.eColorMode = 0;
                    }
                    else if (clsAdjustmentParameters.eColorMode == EColorMode.None)
                    {
                        StructAdjustmentParametersFloat stParameter = new StructAdjustmentParametersFloat();
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref stParameter);
                        clsAdjustmentParameters.eColorMode = (EColorMode)(ushort)stParameter.eColorMode;
                    }

                    // A duotone preset is only kept while the colour mode is DuoTone; e.g.
                    // Standard colour mode with a duotone preset set ends with the preset cleared
                    // to None.
                    if ((clsAdjustmentParameters.eColorMode != EColorMode.DuoTone) &&
                        (clsAdjustmentParameters.eDuoTonePreset != EColorModeDuoTone.None))
                    {
                        clsAdjustmentParameters.eDuoTonePreset = EColorModeDuoTone.None;
                    }

                    // A missing dllData is reported as -1 here even though the fields above were
                    // filled; SetNumberOfFields runs only on success.
                    if (iRet == 0)
                    {
                        if (dllData == null)
                        {
                            iRet = -1;
                        }
                        else
                        {
                            SetAdjustmentParameters.SetNumberOfFields(clsAdjustmentParameters);
                        }
                    }
                    // Shutter speed is filled after the result check, so it is set even when the
                    // call returns -1.
                    clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(IfParam.cFileInfo);
                }
                else
                {
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException dortanexPhotoProException)
            {
                // Application exceptions pass through as they are. Any other exception is logged
                // and turned into one through throwDortanexException.
                throw dortanexPhotoProException;
            }
            catch (Exception exception)
            {
                // Set before the conversion call so that the finally block logs err_code.
                iRet = -1;

                DortanexPhotoProException.throwDortanexException(exception, ref err_code);
            }
            finally
            {
                if (iRet != 0)
                {
                    logOut(err_code);
                }
            }

            return iRet;
        }

        /// <summary>
        /// 初期調整パラメーター取得
        /// </summary>
        /// <param name="filterMode">filterMode</param>
        /// <param name="reviewWindowNo">reviewWindowNo</param>
        /// <param name="customName">customName</param>
        /// <param name="IfParam">IfParam</param>
        /// <param name="clsAdjustmentParameters">clsAdjustmentParameters</param>
        /// <returns></returns>
        public int getAdjustmentParametersFirstGeneration(
            EmFilterMode filterMode,
            int reviewWindowNo,
            string customName,
            AdjustmentParametersIF IfParam,
            ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            int iRet = 0;
            string sCamFileType = "";
            ulong eemProcessVer = 0;
            uint uiX3fVersion = 0;
            string sCamFwVersion = "";
            Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassDllCapabilityData dllData = null;

            string err_code = MainProcess.ERROR_CODE_C_14;

            // When this guard fails, the method returns 0 and sets nothing.
            if ((IfParam.cFileInfo != null) && (m_clsDllCapabilityDataList != null) && (m_clsDllCapabilityDataList.Count != 0))
            {
                short s = Convert.ToInt16(clsAdjustmentParameters.eProcessMode);
                if (IfParam.cFileInfo.FileType == EmFileType.X3F_FolderImport)
                { //バルク調整用
                    checkX3FFileVersion(IfParam.cFileInfo.x3fDataList[0], ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                    sCamFwVersion = getCamFWVersion(IfParam.cFileInfo.x3fDataList[0]);
                }
                else
                {
                    checkX3FFileVersion(IfParam.cFileInfo, ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                    sCamFwVersion = getCamFWVersion(IfParam.cFileInfo);
                }
                // A DataFormat of 0 is treated as not yet read for this file, so the format is
                // requested before the checks below depend on it.
                if (IfParam.cFileInfo.DataFormat == 0) //Raw以外の画像処理で未取得の場合
                {
                    m_mainProcess.getInputImageDataformat(IfParam.cFileInfo);
                }

                //FoveonCC9対応　トリミング枠表示用のデータが残っている場合は、トリミング枠有効
                if ((IfParam.cFileInfo.FileType == EmFileType.First_Mail_6_0_Over) ||
                    (IfParam.cFileInfo.FileType == EmFileType.Second_Mail_6_0_over) ||
                    (IfParam.cFileInfo.FileType == EmFileType.Third_Mail))
                {
                    // For the three Mail types, the IFD entry keyed 0x8008FU is looked up; if it
                    // exists and its third value byte is above zero, raw cropping is enabled. The
                    // flag is only ever set to 1 here, never cleared.
                    IfdEntry ie = IfParam.cFileInfo.IfdInfo.list.ContainsKey(0x8008FU) ? IfParam.cFileInfo.IfdInfo.list[0x8008FU] : null;
                    if (ie != null && (byte)ie.Value[2] > 0)
                    {
                        clsAdjustmentParameters.usDCCroppingRaw = 1;
                    }
                }
                //FoveonX3MergeRaw対応
                switch (IfParam.cFileInfo.DataFormat)
                {
                    // Data formats 41 and 42 also enable raw cropping.
                    case 41u:
                    case 42u:
                    {
                        clsAdjustmentParameters.usDCCroppingRaw = 1;
                    }
                    break;
                    default:
                        break;
                }

                // This dllData is selected separately from the one inside getAdjustmentParameters
                // and is used only for the management-bit step.
                dllData = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, uiX3fVersion, sCamFileType, eemProcessVer, sCamFwVersion, IfParam.cFileInfo.getImageLimitStatus());

                // Exceptions from this call are not caught here and reach the caller; a failure it
                // returns is logged inside it and logged again by the finally block below.
                iRet = getAdjustmentParameters(filterMode, reviewWindowNo, customName, IfParam, ref clsAdjustmentParameters);

                try
                {
                    // Runs whatever the delegated call returned, so management bits are applied
                    // even after a -1.
                    SetAdjustmentParametersUI.AdjustmentParametersManagementBitFirstGeneration(clsAdjustmentParameters, dllData);
                }
                catch (DortanexPhotoProException dortanexPhotoProException)
                {
                    throw dortanexPhotoProException;
                }
                catch (Exception exception)
                {
                    iRet = -1;

                    DortanexPhotoProException.throwDortanexException(exception, ref err_code);
                }
                finally
                {
                    if (iRet != 0)
                    {
                        logOut(err_code);
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// 自動調整パラメーター取得
        /// </summary>
        /// <param name="fileInfo">fileInfo</param>
        /// <param name="cpInputImage">cpInputImage</param>
        /// <param name="clsAdjustmentParameters">clsAdjustmentParameters</param>
        /// <param name="funcProgressBarCallBack">funcProgressBarCallBack</param>
        /// <param name="objData">objData</param>
        /// <param name="uiDevelopingDesignation">
        /// =0x01（ﾃﾞﾌｫﾙﾄ）、0x02（ｺﾝﾄﾛｰﾙﾊﾟﾈﾙ）、0x04（預かりJPEG）、0x08（PreviewImageStorage）、0x18 （拡大Finder）
        /// </param>
        /// <returns></returns>
        public int getAutoAdjustmentParametersMainProcess(
            ImageFileInfo fileInfo,
            nint cpInputImage,
            ref ClassAdjustmentParameters clsAdjustmentParameters,
            funcPtrPercentage funcProgressBarCallBack,
            nint objData,
            uint uiDevelopingDesignation)
        {
            int iRet = 0;
            string sCamFileType = "";
            ulong eemProcessVer = 0;
            uint uiX3fVersion = 0;

            string err_code = MainProcess.ERROR_CODE_C_14;

            // PROCESS_MODE_0 selects colour analysis; any other mode selects monochrome.
            E_SELF_ADJ eType = 0;
            // No picked point exists for full automatic adjustment, so the position stays 0,0.
            ushort usPositionX = 0;
            ushort usPositionY = 0;

            ClassDllCapabilityData dllData = null;

            try
            {
                if ((fileInfo != null) && (m_clsDllCapabilityDataList != null) && (m_clsDllCapabilityDataList.Count != 0))
                {
                    string sCamFwVersion = null;

                    if (fileInfo.FileType == EmFileType.X3F_FolderImport)
                    { //add バルク調整用
                        checkX3FFileVersion(fileInfo.x3fDataList[0], ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                        sCamFwVersion = getCamFWVersion(fileInfo.x3fDataList[0]);
                    }
                    else
                    {
                        checkX3FFileVersion(fileInfo, ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                        sCamFwVersion = getCamFWVersion(fileInfo);
                    }

                    dllData = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, uiX3fVersion, sCamFileType, eemProcessVer, sCamFwVersion, fileInfo.getImageLimitStatus());
                    if (clsAdjustmentParameters.eProcessMode == EProcessMode.PROCESS_MODE_0)
                    {
                        eType = E_SELF_ADJ.SELF_ADJ_COLOR;
                    }
                    else
                    {
                        eType = E_SELF_ADJ.SELF_ADJ_MONO;
                    }

                    // dllData is passed even when null; the check after the call turns a
                    // successful result with null dllData into -1.
                    iRet = m_clsParameterManager.getAutoAdjustmentParameters(clsAdjustmentParameters, dllData, cpInputImage, eType, usPositionX, usPositionY, funcProgressBarCallBack, objData, uiDevelopingDesignation);

                    // Only a 0 result gets the dllData check and field count; a result of 1 is
                    // returned as it is.
                    if (iRet == 0)
                    {
                        if (dllData == null)
                        {
                            iRet = -1;
                        }
                        else
                        {
                            SetAdjustmentParameters.SetNumberOfFields(clsAdjustmentParameters);
                        }
                    }
                }
                else
                {
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException dortanexPhotoProException)
            {
                throw dortanexPhotoProException;
            }
            catch (Exception exception)
            {
                iRet = -1;

                DortanexPhotoProException.throwDortanexException(exception, ref err_code);
            }
            finally
            {
                // A result of 1 from the parameter manager is not treated as an error and is not
                // logged.
                if ((iRet != 0) && (iRet != 1))
                {
                    logOut(err_code);
                }
            }
            return iRet;
        }

        /// <summary>
        /// パラメーター設定ファイル出力
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public int export(string xmlPath)
        {
            // Returns 0 whenever writeSettingXml returns normally; any exception it throws reaches
            // the caller.
            int iRet = 0;

            m_adjustmentParametersSettingFile.writeSettingXml(xmlPath);

            return iRet;
        }

        /// <summary>
        /// パラメーター設定ファイル読取
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public int import(string xmlPath, ref CustomAdjust customAdjust)
        {
            int iRet = 0;

            // Import returns -1 when the settings file cannot be read. The settings are read into
            // the customAdjust the caller passes.
            if (!m_adjustmentParametersSettingFile.getAdjustmentParameters(xmlPath, ref customAdjust))
            {
                iRet = -1;
            }

            return iRet;
        }

        /// <summary>
        /// カスタム調整値の取得
        /// </summary>
        /// <param name="customName">カスタム名称</param>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="stAdjustment">調整パラメータ</param>
        private void getCustomAdjustmentParameters(string customName, ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // The SPP types always read the image's SPP XML, whatever the custom name. The RAW,
            // folder-import and Mail 6.0-or-later types pick a source from the mode and name. All
            // other types leave stAdjustment unchanged.
            if ((imageFileInfo.FileType == EmFileType.M_New_First_Spa) ||
                (imageFileInfo.FileType == EmFileType.M_New_First_BW))
            {
                SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
            }
            else if ((imageFileInfo.FileType == EmFileType.RAW_LoadFile) ||
                (imageFileInfo.FileType == EmFileType.X3F_FolderImport) ||
                (imageFileInfo.FileType == EmFileType.First_Mail_6_0_Over) ||
                (imageFileInfo.FileType == EmFileType.Second_Mail_6_0_over))
            {

                // The no-title text is looked up through a resource key and then the preference
                // string data; if no entry exists, only an empty custom name counts as no title.
                string strTitleNothingText = StringTextUtility.GetStringText("E_STR_COMMON_SETTING_NOTITLE");
                StringTxtData data = PreferenceManager.getStringTxtData(strTitleNothingText);
                if (data != null)
                {
                    strTitleNothingText = data.Text;
                }
                else
                {
                    strTitleNothingText = "";
                }
                // Mode 1 takes the monochrome route, which reads the BW preference key and passes
                // true to getAdjustParamFromXML; any other mode takes the colour route.
                if (stAdjustment.eProcessMode == 1)
                { //モノクロトーン
                    // With no title, the preference decides the source: an empty, null or no-title
                    // preference means the image's SPP XML is used. For example, a customName of
                    // "" with an empty preference takes the SPP XML path.
                    if ((customName == "") || (customName == strTitleNothingText))
                    { //ノータイトルの場合
                        string rePrefcustomName = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_NameBW);
                        if ((rePrefcustomName == "") || (rePrefcustomName == null) || (rePrefcustomName == strTitleNothingText))
                        {//preferenceが空の場合
                            SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
                        }
                        else
                        {//preferenceが空でない場合（ノータイトルの場合は、preferenceから、持ってくる。）
                            getAdjustParamFromXML(customName, true, imageFileInfo, ref stAdjustment);
                        }
                    }
                    else
                    {
                        getAdjustParamFromXML(customName, true, imageFileInfo, ref stAdjustment);
                    }
                }
                else
                { //カラーまたはデュオトーン
                    // Mirrors the monochrome branch, using the colour preference key and passing
                    // false to getAdjustParamFromXML.
                    if ((customName == "") || (customName == strTitleNothingText))
                    { //ノータイトルの場合
                        string rePrefcustomName = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Name);
                        if ((rePrefcustomName == "") || (rePrefcustomName == null) || (rePrefcustomName == strTitleNothingText))
                        {//preferenceが空の場合
                            SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
                        }
                        else
                        {//preferenceが空でない場合（ノータイトルの場合は、preferenceから、持ってくる。）
                            getAdjustParamFromXML(customName, false, imageFileInfo, ref stAdjustment);
                        }
                    }
                    else
                    {
                        getAdjustParamFromXML(customName, false, imageFileInfo, ref stAdjustment);
                    }
                }
            }
        }

        /// <summary>
        /// スポイト用自動調整パラメーター取得
        /// </summary>
        /// <param name="fileInfo">fileInfo</param>
        /// <param name="cpInputImage">cpInputImage</param>
        /// <param name="clsAdjustmentParameters">clsAdjustmentParameters</param>
        /// <param name="eType">eType</param>
        /// <param name="usPositionX">usPositionX</param>
        /// <param name="usPositionY">usPositionY</param>
        /// <param name="progressBarCallBack">progressBarCallBack</param>
        /// <param name="objData">objData</param>
        /// <returns></returns>
        public int getPickerAdjustmentParameters(
            ImageFileInfo fileInfo,
            nint cpInputImage,
            ref ClassAdjustmentParameters clsAdjustmentParameters,
            E_SELF_ADJ eType,
            ushort usPositionX,
            ushort usPositionY,
            funcPtrPercentage progressBarCallBack,
            nint objData)
        {
            int iRet = 0;
            string sCamFileType = "";
            ulong eemProcessVer = 0;
            uint uiX3fVersion = 0;

            string err_code = MainProcess.ERROR_CODE_C_14;


            ClassDllCapabilityData dllData = null;
            try
            {
                if (fileInfo != null && m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
                {
                    // A folder import reads its versions and firmware from the first x3fDataList
                    // entry; an empty list ends in the generic catch with -1.
                    if (fileInfo.FileType == EmFileType.X3F_FolderImport)
                    { //add バルク調整用
                        checkX3FFileVersion(fileInfo.x3fDataList[0], ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                    }
                    else
                    {
                        checkX3FFileVersion(fileInfo, ref sCamFileType, ref eemProcessVer, ref uiX3fVersion);
                    }

                    string sCamFwVersion = null;

                    if (fileInfo.FileType == EmFileType.X3F_FolderImport)
                    {//add バルク調整用
                        sCamFwVersion = getCamFWVersion(fileInfo.x3fDataList[0]);
                    }
                    else
                    {
                        sCamFwVersion = getCamFWVersion(fileInfo);
                    }

                    dllData = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, uiX3fVersion, sCamFileType, eemProcessVer, sCamFwVersion, fileInfo.getImageLimitStatus());

                    //0x01（ﾃﾞﾌｫﾙﾄ）、0x02（ｺﾝﾄﾛｰﾙﾊﾟﾈﾙ）、0x04（預かりJPEG）、0x08（PreviewImageStorage）、0x18 （拡大Finder）
                    uint uiDevelopingDesignation = 1;
                    // The designation always comes from the parameters, so the initial value of 1
                    // is never passed on.
                    uiDevelopingDesignation = clsAdjustmentParameters.uiDevelopingDesignation;
                    // For the low-pass review designation, the size is taken from the zoom
                    // rectangle: left 100 and right 900 give a width of 800. If right is below
                    // left, the ushort cast wraps the value.
                    if (uiDevelopingDesignation == 10)
                    {//ローパスレビュー
                        clsAdjustmentParameters.usWidth = (ushort)(clsAdjustmentParameters.usZoomRight - clsAdjustmentParameters.usZoomLeft);
                        clsAdjustmentParameters.usHeight = (ushort)(clsAdjustmentParameters.usZoomBottom - clsAdjustmentParameters.usZoomTop);
                    }

                    // Unlike the full automatic call, the caller's analysis type and picked
                    // position are passed through.
                    iRet = m_clsParameterManager.getAutoAdjustmentParameters(clsAdjustmentParameters, dllData, cpInputImage, eType, usPositionX, usPositionY, progressBarCallBack, objData, uiDevelopingDesignation);

                    if (iRet == 0)
                    {
                        if (dllData == null)
                        {
                            iRet = -1;
                        }
                        else
                        {
                            SetAdjustmentParameters.SetNumberOfFields(clsAdjustmentParameters);
                        }
                    }
                }
                else
                {
                    iRet = -1;
                }
            }
            catch (DortanexPhotoProException dortanexPhotoProException)
            {
                throw dortanexPhotoProException;
            }
            catch (Exception exception)
            {
                iRet = -1;

                DortanexPhotoProException.throwDortanexException(exception, ref err_code);
            }
            finally
            {
                // As in the automatic getter, a result of 1 is returned without logging.
                if ((iRet != 0) && (iRet != 1))
                {
                    logOut(err_code);
                }
            }
            return iRet;
        }
        #endregion
    }
}
