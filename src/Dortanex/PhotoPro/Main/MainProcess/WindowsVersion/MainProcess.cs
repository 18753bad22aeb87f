/*
 * Resolves image-adjustment parameters for an opened image and runs the automatic and picker
 * adjustments, as part of the MainProcess class. Each public entry first reads version data and
 * the camera firmware version, taking them from the first element of x3fDataList for X3FF files
 * and from the file info for every other type. It combines these with the image limit status to
 * select a ClassDllCapabilityData entry, then fills a ClassAdjustmentParameters passed by ref.
 * getAdjustmentParametersFirstGeneration prepares the raw-cropping flag and input format, then
 * delegates to getAdjustmentParameters, which branches on picker, initialize or custom mode and
 * may call getCustomAdjustmentParameters. Results are 0 for success and -1 for failure, and
 * failure codes are logged through logOut; export and import forward to the shared setting-file
 * object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml.Serialization;
using Common.Setting;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        #region もとずくめ
        /// <summary>
        /// Picker情報取得処理
        /// </summary>
        /// <param name="filterMode"></param>
        /// <param name="reviewWindowNo"></param>
        /// <param name="customName"></param>
        /// <param name="IfParam"></param>
        /// <param name="clsAdjustmentParameters"></param>
        /// <returns></returns>
        public int getAdjustmentParameters(EmFilterMode filterMode, int reviewWindowNo, string customName, AdjustmentParametersIF IfParam, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // filterMode selects the path: PICKER applies a review window's stored auto values
            // plus ini and tag values. Any other mode builds values from ini or file defaults, and
            // CUSTOM also merges header and custom XML data. reviewWindowNo is 1-based, and 0
            // combined with PICKER means there is no image. Returns 0 on success, or -1 when file
            // info or the capability list is missing or no capability entry is selected.
            int iRet = 0;
            string tagData = "";
            UInt64 uiTagData = 0;
            UInt32 uiX3FVersion = 0;
            // errorCode is passed by ref to throwDortanexException and is also the code that the
            // finally block logs whenever iRet ends up nonzero.
            string errorCode = ERROR_CODE_C_14;

            ClassDllCapabilityData pDllCapabilityData = null;
            StructAdjustmentParametersFloat stAdjustment = new StructAdjustmentParametersFloat();
            ClassAdjustmentParameters clsAdjustmentParametersPrev = new ClassAdjustmentParameters();
            // stAdjustment starts as the float form of a freshly constructed
            // ClassAdjustmentParameters, so on the non-picker path any field that no ini, header
            // or custom source overwrites keeps those class defaults.
            SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParametersPrev, ref stAdjustment);
            try
            {
                // Everything requires file info and at least one capability entry; otherwise
                // clsAdjustmentParameters is left untouched and -1 is returned.
                if (IfParam.cFileInfo != null && this.m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
                {
                    // モード、回転（条件設定に関わらないものは設定値を退避しておく
                    short eProcessMode = (short)clsAdjustmentParameters.eProcessMode;
                    // The rotation is kept only to compare it after fillAdjustParamFromFileInfo
                    // has run. The saved process mode is written back near the end and also given
                    // to the custom lookup.
                    ERotate eRotate = clsAdjustmentParameters.eRotate;

                    string camFwVer = "";
                    if (IfParam.cFileInfo.FileType == EmFileType.X3FF)
                    {
                        // X3FF files keep their version and firmware data in the first x3fDataList
                        // element, which must therefore exist.
                        checkX3FFileVersion(IfParam.cFileInfo.x3fDataList[0], out tagData, out uiTagData, out uiX3FVersion);
                        camFwVer = getCamFWVersion(IfParam.cFileInfo.x3fDataList[0]);
                    }
                    else
                    {
                        checkX3FFileVersion(IfParam.cFileInfo, out tagData, out uiTagData, out uiX3FVersion);
                        camFwVer = getCamFWVersion(IfParam.cFileInfo);
                    }
                    // The numeric tag value produced by the version check is used directly as the
                    // process version enum. The same value is later tested by
                    // checkColorModeProcessVersion.
                    clsAdjustmentParameters.eProcessVersion = (EProcessVersion)uiTagData;

                    // The selected entry's step values drive every float-to-SRATIONAL conversion
                    // below. A null result turns the final result into -1.
                    pDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(
                        clsDllCapabilityDataList,
                        uiX3FVersion,
                        tagData,
                        uiTagData,
                        camFwVer,
                        IfParam.cFileInfo.getImageLimitStatus()
                    );
                    // The image data kind is passed as a uint to fillAdjustParamFromFileInfo, both
                    // inside the picker branch and after the branches.
                    uint uiDevelopingDesignation = (uint)clsAdjustmentParameters.eImageData;


                    // PICKER with window 0 is the only combination rewritten to INITIALIZE. Only
                    // the ini section field for the active mode, eColorSec or eMonoSec, is
                    // refreshed, and the other keeps its previous value.
                    if (EmFilterMode.PICKER == filterMode && 0 == reviewWindowNo)
                    {
                        // 画像なし
                        filterMode = EmFilterMode.INITIALIZE;

                        // カスタム選択無しを選択した時と同じ挙動

                        // ConvertModuleに設定するIni情報の取得
                        if (clsAdjustmentParameters.eProcessMode == EProcessMode.Color)
                        {
                            IfParam.eColorSec = this.getSppaLastSection(IfParam.cFileInfo, EProcessMode.Color);
                        }
                        else
                        {
                            IfParam.eMonoSec = this.getSppaLastSection(IfParam.cFileInfo, EProcessMode.Mono);
                        }
                    }
                    else
                    {
                        // Converts the 1-based window number to an index into
                        // reviewWindowInfoItemArray; for example, window 2 becomes index 1. The
                        // decrement also happens for INITIALIZE and CUSTOM requests, where the
                        // index is not used.
                        reviewWindowNo--;
                    }

                    if (EmFilterMode.PICKER == filterMode)
                    {
                        // File info is applied before the stored auto values and ini values, so
                        // any field also written by those later steps ends up with the later
                        // value.
                        fillAdjustParamFromFileInfo(IfParam.cFileInfo, uiDevelopingDesignation, ref clsAdjustmentParameters);
                        // copyAutoParam is called on the auto-adjustment parameters saved for the
                        // chosen review window, with the target passed by ref. The decremented
                        // index must lie within reviewWindowInfoItemArray.
                        m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);
                        // In picker mode only these four file types take ini values. The
                        // non-picker branch below also accepts COM.
                        if ((EmFileType.SPPA == IfParam.cFileInfo.FileType)
                         || (EmFileType.X3FF == IfParam.cFileInfo.FileType)
                         || (EmFileType.DNG == IfParam.cFileInfo.FileType)
                         || (EmFileType.BURST == IfParam.cFileInfo.FileType))
                        {
                            // ini情報のパラメータ設定
                            StructAdjustmentParametersFloat _stAdjustment = new StructAdjustmentParametersFloat();
                            // A separate struct is filled from the ini so that only the fields
                            // copied below come from it, and the rest of clsAdjustmentParameters
                            // keeps the values set above.
                            SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref _stAdjustment);

                            clsAdjustmentParameters.eAspectRatio = (E_ASPECT_RATIO_SETTING)_stAdjustment.eAspectRatioEnum;
                            clsAdjustmentParameters.usTrimmingBottom = (UInt16)_stAdjustment.usTrimmingBottom;
                            clsAdjustmentParameters.usTrimmingTop = (UInt16)_stAdjustment.usTrimmingTop;
                            clsAdjustmentParameters.usTrimmingLeft = (UInt16)_stAdjustment.usTrimmingLeft;
                            clsAdjustmentParameters.usTrimmingRight = (UInt16)_stAdjustment.usTrimmingRight;
                            clsAdjustmentParameters.eColorMode = (EColorMode)_stAdjustment.eColorMode;
                            // FLOATtoSRATIONAL quantises each float slider value with the step
                            // taken from the selected capability entry, so this path needs
                            // pDllCapabilityData to be non-null.
                            clsAdjustmentParameters.srColorModeEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srColorModeEffectSlider, pDllCapabilityData.srColorModeEffectSliderStep);

                            clsAdjustmentParameters.eWhiteBalancePreset = (EWhiteBalancePreset)_stAdjustment.eWhiteBalancePreset;
                            clsAdjustmentParameters.srWhiteBalanceTemperature = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srWhiteBalanceTemperature, pDllCapabilityData.srWhiteBalanceTemperatureStep);
                            clsAdjustmentParameters.srResidualColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srResidualColor, pDllCapabilityData.srResidualColorStep);
                            clsAdjustmentParameters.srResidualMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srResidualMonochrome, pDllCapabilityData.srResidualMonochromeStep);
                            clsAdjustmentParameters.srChromaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srChromaNoiseColor, pDllCapabilityData.srChromaNoiseColorStep);
                            clsAdjustmentParameters.srLumaNoiseColor = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srLumaNoiseColor, pDllCapabilityData.srLumaNoiseColorStep);
                            clsAdjustmentParameters.srLumaNoiseMonochrome = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srLumaNoiseMonochrome, pDllCapabilityData.srLumaNoiseMonochromeStep);

                            clsAdjustmentParameters.eDefringeSwitch = (EFringeCorrectionSwitch)_stAdjustment.eDefringeSwitch;
                            clsAdjustmentParameters.srDefringeGreenRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srDefringeGreenRange, pDllCapabilityData.srDefringeGreenRangeStep);
                            clsAdjustmentParameters.srDefringeMagentaRange = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srDefringeMagentaRange, pDllCapabilityData.srDefringeMagentaRangeStep);
                            // Hue values are truncated to Int16 rather than quantised by a
                            // capability step.
                            clsAdjustmentParameters.ssDefringeGreenHue = (Int16)_stAdjustment.ssDefringeGreenHue;
                            clsAdjustmentParameters.ssDefringeMagentaHue = (Int16)_stAdjustment.ssDefringeMagentaHue;

                            //DP2 Merrill v3.1 Tone curve start
                            if ((EmFileType.DNG == IfParam.cFileInfo.FileType)
                             || (EmFileType.BURST == IfParam.cFileInfo.FileType)
                             || (EmFileType.COM == IfParam.cFileInfo.FileType))
                            {
                                // For these types, both the colour and the monochrome tone curve
                                // editor presets are reset to linear.
                                clsAdjustmentParameters.eToneCurveEditorStringColor = enTornCurveEditorPreset.liner;
                                clsAdjustmentParameters.eToneurveEditorStringMonochrome = enTornCurveEditorPreset.liner;
                            }
                            //DP2 Merrill v3.1 Tone curve end

                            clsAdjustmentParameters.eDuoTonePreset = (EColorModeDuoTone)_stAdjustment.eDuoTonePreset;
                            clsAdjustmentParameters.eMonochromeTonePreset = (enMonochromeTorningPreset)_stAdjustment.eMonochromeTonePreset;
                            // Tone colour components are floats scaled to a 0x8000 fixed-point
                            // base and then truncated to UInt16; for example, 0.5 becomes 16384
                            // and 1.0 becomes 32768.
                            clsAdjustmentParameters.usMonochromeToneRed = (UInt16)(_stAdjustment.usMonochromeToneRed * 0x8000);
                            clsAdjustmentParameters.usMonochromeToneGreen = (UInt16)(_stAdjustment.usMonochromeToneGreen * 0x8000);
                            clsAdjustmentParameters.usMonochromeToneBlue = (UInt16)(_stAdjustment.usMonochromeToneBlue * 0x8000);
                            clsAdjustmentParameters.srMonochromeToneEffectSlider = AdjustmentParametersItemChange.FLOATtoSRATIONAL(_stAdjustment.srMonochromeToneEffectSlider, pDllCapabilityData.srMonochromeToneEffectSliderStep);
                        }
                        // For DNG and BURST the lens and shading switches come from file tags.
                        // Each tag is read as one byte where nonzero means on, and a tag that
                        // cannot be read leaves that switch at its current value.
                        if ((EmFileType.DNG == IfParam.cFileInfo.FileType)
                         || (EmFileType.BURST == IfParam.cFileInfo.FileType))
                        {
                            byte UItagDataByte = 0;
                            //lens profile strat
                            if (clsAdjustmentParameters.bDistortionAllowedOFF == false)
                            {
                                clsAdjustmentParameters.bDistortionProfileSwitchColor = true;
                                clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = true;
                            }
                            else
                            {
                                if (IfParam.cFileInfo.getTagValue((EmTagID)0x300066, out UItagDataByte) == EmReturn.SUCCESS)
                                {
                                    clsAdjustmentParameters.bDistortionProfileSwitchColor = (UItagDataByte > 0);
                                }
                                if (IfParam.cFileInfo.getTagValue((EmTagID)0x300068, out UItagDataByte) == EmReturn.SUCCESS)
                                {
                                    clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = (UItagDataByte > 0);
                                }
                            }
                            // Chromatic aberration follows the same rule: it is forced to AUTO
                            // unless switching it off is allowed, and in that case a zero tag byte
                            // selects NONE.
                            if (clsAdjustmentParameters.bColorAberrationAllowedOFF == false)
                            {
                                clsAdjustmentParameters.eColorAberrationSwitch = EColorAberrationSwitch.AUTO;
                            }
                            else
                            {
                                if (IfParam.cFileInfo.getTagValue((EmTagID)0x30002C, out UItagDataByte) == EmReturn.SUCCESS)
                                {
                                    clsAdjustmentParameters.eColorAberrationSwitch = (UItagDataByte > 0) ? (EColorAberrationSwitch.AUTO) : (EColorAberrationSwitch.NONE);
                                }
                            }
                            // The vignetting, diffraction and shading switches have no allowed-off
                            // flag, so they always follow their tags when a tag can be read.
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x300060, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bVignettingProfileSwitchColor = UItagDataByte > 0;
                            }
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x300063, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bVignettingProfileSwitchMonochrome = UItagDataByte > 0;
                            }
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x30006A, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bDiffractionSwitchColor = UItagDataByte > 0;
                            }
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x30006B, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bDiffractionSwitchMonochrome = UItagDataByte > 0;
                            }
                            //lens profile end
                            //shading correction start
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x30005A, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bShadingCorrectionSwitchColor = UItagDataByte > 0;
                            }
                            if (IfParam.cFileInfo.getTagValue((EmTagID)0x30005D, out UItagDataByte) == EmReturn.SUCCESS)
                            {
                                clsAdjustmentParameters.bShadingCorrectionSwitchMonochrome = UItagDataByte > 0;
                            }
                            //shading correction end
                        }
                    }
                    else
                    {
                        // For these types, ini values are loaded only in INITIALIZE mode, so a
                        // CUSTOM request starts from the class defaults already in stAdjustment.
                        // Any other file type gets defaults derived from its file info in both
                        // modes.
                        if ((EmFileType.SPPA == IfParam.cFileInfo.FileType)
                         || (EmFileType.X3FF == IfParam.cFileInfo.FileType)
                         || (EmFileType.DNG == IfParam.cFileInfo.FileType)
                         || (EmFileType.BURST == IfParam.cFileInfo.FileType)
                         || (EmFileType.COM == IfParam.cFileInfo.FileType)
                        )
                        {
                            // ini情報のパラメータ設定
                            if (EmFilterMode.INITIALIZE == filterMode)
                            {
                                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref stAdjustment);
                            }
                        }
                        else
                        {
                            // ini以外のファイルオープン時のパラメータ初期化
                            SetAdjustmentParametersFileIO.AdjustmentParametersInitStructFloatData(IfParam.cFileInfo, ref stAdjustment);
                        }

                        // The version outputs are written straight into stAdjustment's fields, so
                        // the class conversion that follows carries the file's process version and
                        // camfile data on every non-picker path.
                        checkX3FFileVersion(IfParam.cFileInfo, out stAdjustment.pCamfileData, out stAdjustment.eProcessVersion, out stAdjustment.uiX3FileVersion);
                        // This conversion gives INITIALIZE its final values. For CUSTOM it is
                        // repeated once the header and custom data have been merged into the same
                        // struct.
                        SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(clsAdjustmentParameters, stAdjustment, pDllCapabilityData);
                        if (filterMode == EmFilterMode.CUSTOM)
                        {
                            // CUSTOM layers its sources onto one struct: header values first, then
                            // the saved process mode, then the custom or default XML. A later
                            // source wins for every field it sets.
                            this.getAdjustmentParametersFromHeader(IfParam, ref stAdjustment);
                            // The process mode must be restored before
                            // getCustomAdjustmentParameters, because that method compares it with
                            // 1 to choose between the mono and colour settings.
                            stAdjustment.eProcessMode = eProcessMode;

                            this.getCustomAdjustmentParameters(customName, IfParam.cFileInfo, ref stAdjustment);

                            SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(clsAdjustmentParameters, stAdjustment, pDllCapabilityData);

                            //受け渡し時点でのアスペクト状態を反映させる。
                            clsAdjustmentParameters.eAspectRatio = IfParam.cFileInfo.getAspectRatioForReequestProcess(IfParam.cFileInfo, clsAdjustmentParameters.eAspectRatio);
                            //BurstMode Ver5.0 Dual時の公開データ（カスタム選択無し公開LAならカメラから受け取ったプロパティＷＢ設定を優先する 
                            {
                                string burstWB = "";
                                EmReturn emRet;
                                // The white balance text comes from the first of three tags that
                                // reads successfully. Each later tag is tried only if the previous
                                // call did not return SUCCESS.
                                emRet = IfParam.cFileInfo.getTagValue((EmTagID)524376u, out burstWB);
                                if (emRet != EmReturn.SUCCESS)
                                {
                                    emRet = IfParam.cFileInfo.getTagValue((EmTagID)1048664u, out burstWB);
                                }
                                if (emRet != EmReturn.SUCCESS)
                                {
                                    emRet = IfParam.cFileInfo.getTagValue((EmTagID)524295u, out burstWB);
                                }

                                // The tag text is mapped to a preset enum so it can be compared
                                // with the preset produced by the custom data.
                                EWhiteBalancePreset emBurstWB = DortanexPhotoProUtility.getEnumFromString_WhiteBalancePreset(burstWB);

                                //LightAdjustmentControlInfo が存在しないため　プロパティの設定値から算出した設定を非表示にする
                                if ((clsAdjustmentParameters.eWhiteBalancePreset == EWhiteBalancePreset.USER)
                                 && (emBurstWB != EWhiteBalancePreset.USER)
                                )
                                {
                                    // A USER preset from the custom data is replaced with EMAPTY
                                    // unless the camera's own value is also USER; any other preset
                                    // is left as it is.
                                    clsAdjustmentParameters.eWhiteBalancePreset = EWhiteBalancePreset.EMAPTY;

                                }
                            }
                        }
                    }
                    // This call runs on every path, so in picker mode the file info is applied
                    // twice. Anything it sets here overrides the branch results.
                    fillAdjustParamFromFileInfo(IfParam.cFileInfo, uiDevelopingDesignation, ref clsAdjustmentParameters);

                    // モード、回転、フィールド数（条件設定に関わらないものの設定
                    if (eRotate == clsAdjustmentParameters.eRotate)
                    {
                        SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.UP);
                    }
                    // The process mode saved on entry is written back regardless of what the
                    // branches or the file info set.
                    clsAdjustmentParameters.eProcessMode = (EProcessMode)eProcessMode;

                    //条件設定 FWバージョンチェック
                    if (MainProcess.getInstance().checkColorModeProcessVersion((EProcessVersion)uiTagData) == false)
                    {
                        clsAdjustmentParameters.eColorMode = 0;
                    }
                    else if (clsAdjustmentParameters.eColorMode == 0)
                    {
                        StructAdjustmentParametersFloat _stAdjustment = new StructAdjustmentParametersFloat();
                        SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatData(IfParam, ref _stAdjustment);
                        clsAdjustmentParameters.eColorMode = (EColorMode)_stAdjustment.eColorMode;
                    }

                    // Duoの設定していない時に解除
                    if ((16 != (int)clsAdjustmentParameters.eColorMode) && (0 != (int)clsAdjustmentParameters.eDuoTonePreset))
                    {
                        clsAdjustmentParameters.eDuoTonePreset = 0;
                    }

                    // iRet is still 0 on every path that reaches this point. A missing capability
                    // entry turns it into -1 and skips SetNumberOfFields.
                    if (0 == iRet)
                    {
                        if (null == pDllCapabilityData)
                        {
                            iRet = -1;
                        }
                        else
                        {
                            SetAdjustmentParameters.SetNumberOfFields(clsAdjustmentParameters);
                        }
                    }

                    // The shutter speed is read from the file even when iRet has just become -1.
                    clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(IfParam.cFileInfo);
                }
                else
                {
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
                // Other exceptions are rethrown as DortanexPhotoProException, and the finally block
                // logs errorCode once for any nonzero result.
                DortanexPhotoProException.throwDortanexException(e, ref errorCode);
            }
            finally
            {
                if (iRet != 0)
                {
                    this.logOut(errorCode);
                }
            }
            // A return of 0 means clsAdjustmentParameters was filled and its field counts were
            // set.
            return iRet;
        }

        /// <summary>
        /// Picker情報取得処理(初回起動時)
        /// </summary>
        /// <param name="filterMode"></param>
        /// <param name="reviewWindowNo"></param>
        /// <param name="customName"></param>
        /// <param name="IfParam"></param>
        /// <param name="clsAdjustmentParameters"></param>
        /// <returns></returns>
        public int getAdjustmentParametersFirstGeneration(EmFilterMode filterMode, int reviewWindowNo, string customName, AdjustmentParametersIF IfParam, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // First-load variant: it registers the input data format when still unknown and raises
            // the raw-cropping flag from AF data or from the data format. It then delegates to
            // getAdjustmentParameters and applies the capability-based management bits. If file
            // info or the capability list is missing, it does nothing and returns 0.
            int iRet = 0;
            string tagData = "";
            UInt64 uiTagData = 0;
            UInt32 uiX3FVersion = 0;
            string errorCode = ERROR_CODE_C_14;
            ClassDllCapabilityData pDllCapabilityData = null;

            if (IfParam.cFileInfo != null && this.m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
            {
                // モード（条件設定に関わらないものは設定値を退避しておく
                short eProcessMode = (short)clsAdjustmentParameters.eProcessMode;
                string camFwVer = "";
                if (IfParam.cFileInfo.FileType == EmFileType.X3FF)
                {
                    checkX3FFileVersion(IfParam.cFileInfo.x3fDataList[0], out tagData, out uiTagData, out uiX3FVersion);
                    camFwVer = getCamFWVersion(IfParam.cFileInfo.x3fDataList[0]);
                }
                else
                {
                    checkX3FFileVersion(IfParam.cFileInfo, out tagData, out uiTagData, out uiX3FVersion);
                    camFwVer = getCamFWVersion(IfParam.cFileInfo);
                }
                // テーブルに入力形式を登録
                if (IfParam.cFileInfo.DataFormat == 0)
                {
                    // 入力画像の形式取得
                    m_mainProcess.getInputImageDataformat(IfParam.cFileInfo);
                }
                // 新AF情報の確認（AFポイントが1件以上存在
                if (
                     (EmFileType.DNG == IfParam.cFileInfo.FileType)
                  || (EmFileType.BURST == IfParam.cFileInfo.FileType)
                  || (EmFileType.COM == IfParam.cFileInfo.FileType)
                )
                {
                    IfdEntry info;
                    // IFD entry 524431 is looked up without failing when it is absent. Its Value
                    // must be a List<object> with at least three items, and the third item is read
                    // as a byte. Any value above zero sets usDCCroppingRaw to 1.
                    info = (IfParam.cFileInfo.IfdInfo.list.ContainsKey(524431u)) ? (IfParam.cFileInfo.IfdInfo.list[524431u]) : (null);
                    if (null != info)
                    {
                        if ((byte)((List<object>)info.Value)[2] > 0)
                        {
                            clsAdjustmentParameters.usDCCroppingRaw = 1;
                        }
                    }
                }

                // Data formats 41 and 42 also set usDCCroppingRaw to 1, and other formats leave it
                // unchanged, so this method can raise the flag but never clears it.
                switch (IfParam.cFileInfo.DataFormat)
                {
                    case 41://ISS_BAYER_DETECTOR_PACKED
                    case 42://ISS_BAYER_DETECTOR_4BIT
                        clsAdjustmentParameters.usDCCroppingRaw = 1;
                        break;
                    default:
                        // None
                        break;
                }

                // This capability selection is separate from the one made inside
                // getAdjustmentParameters and feeds only
                // AdjustmentParametersManagementBitFirstGeneration.
                pDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(
                    clsDllCapabilityDataList,
                    uiX3FVersion,
                    tagData,
                    uiTagData,
                    camFwVer,
                    IfParam.cFileInfo.getImageLimitStatus()
                );

                // The call is outside the try, so its exceptions propagate directly. A -1 result
                // does not skip the management-bit step, and the finally block below logs it
                // again.
                iRet = this.getAdjustmentParameters(filterMode, reviewWindowNo, customName, IfParam, ref clsAdjustmentParameters);

                try
                {
                    // 機能チェックへ
                    SetAdjustmentParametersUI.AdjustmentParametersManagementBitFirstGeneration(clsAdjustmentParameters, pDllCapabilityData);
                }
                catch (DortanexPhotoProException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    iRet = -1;
                    DortanexPhotoProException.throwDortanexException(e, ref errorCode);
                }
                finally
                {
                    if (iRet != 0)
                    {
                        this.logOut(errorCode);
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// オートアジャストメント情報の取得
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="cpInputImage"></param>
        /// <param name="clsAdjustmentParameters"></param>
        /// <param name="funcProgressBarCallBack"></param>
        /// <param name="objData"></param>
        /// <param name="uiDevelopingDesignation"></param>
        /// <returns></returns>
        public int getAutoAdjustmentParametersMainProcess(ImageFileInfo fileInfo, IntPtr cpInputImage, ref ClassAdjustmentParameters clsAdjustmentParameters, funcPtrPercentage funcProgressBarCallBack, IntPtr objData, uint uiDevelopingDesignation)
        {
            // Runs the parameter manager's automatic adjustment at position 0,0, in colour or mono
            // according to the current process mode. Returns the manager's result unchanged,
            // except that -1 is returned when the capability entry is missing. A result of 0 also
            // updates the field counts.
            int iRet = 0;
            string tagData = "";
            UInt64 uiTagData = 0;
            UInt32 uiX3FVersion = 0;
            string errorCode = ERROR_CODE_C_14;
            E_SELF_ADJ eType = E_SELF_ADJ.COLOR;
            UInt16 usPositionX = 0;
            UInt16 usPositionY = 0;
            ClassDllCapabilityData pDllCapabilityData = null;
            try
            {
                if (fileInfo != null && this.m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
                {
                    string camFwVer = null;
                    if (fileInfo.FileType == EmFileType.X3FF)
                    {
                        checkX3FFileVersion(fileInfo.x3fDataList[0], out tagData, out uiTagData, out uiX3FVersion);
                        camFwVer = getCamFWVersion(fileInfo.x3fDataList[0]);
                    }
                    else
                    {
                        checkX3FFileVersion(fileInfo, out tagData, out uiTagData, out uiX3FVersion);
                        camFwVer = getCamFWVersion(fileInfo);
                    }
                    pDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(
                        clsDllCapabilityDataList,
                        uiX3FVersion,
                        tagData,
                        uiTagData,
                        camFwVer,
                        fileInfo.getImageLimitStatus()
                    );

                    // eType starts as COLOR, and any process mode other than Color is treated as
                    // MONO.
                    if (clsAdjustmentParameters.eProcessMode == EProcessMode.Color)
                    {
                        eType = E_SELF_ADJ.COLOR;
                    }
                    else
                    {
                        eType = E_SELF_ADJ.MONO;
                    }

                    // Both positions stay 0 here, whereas getPickerAdjustmentParameters passes
                    // caller coordinates to the same manager call.
                    iRet = m_clsParameterManager.getAutoAdjustmentParameters(clsAdjustmentParameters, pDllCapabilityData, cpInputImage, eType, usPositionX, usPositionY, funcProgressBarCallBack, objData, uiDevelopingDesignation);

                    if (0 == iRet)
                    {
                        if (null == pDllCapabilityData)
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
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref errorCode);
            }
            finally
            {
                // Results 0 and 1 are the only values that are not logged as errors.
                if (iRet != 0 && iRet != 1)
                {
                    this.logOut(errorCode);
                }
            }
            return iRet;
        }

        /// <summary>
        /// 公開パラメータファイル出力関数
        /// </summary>
        /// <param name="xmlPath">パス名</param>
        /// <returns></returns>
        public int export(string xmlPath)
        {
            // Returns 0 whenever writeSettingXml returns without throwing.
            int iRet = 0;

            m_adjustmentParametersSettingFile.writeSettingXml(xmlPath);
            return iRet;
        }

        /// <summary>
        /// 公開パラメータファイル読み込み関数
        /// </summary>
        /// <param name="xmlPath">パス名</param>
        /// <param name="customAdjust">パラメータ情報</param>
        /// <returns></returns>
        public int import(string xmlPath, ref CustomAdjust customAdjust)
        {
            // Returns -1 when the setting file cannot be read as adjustment parameters.
            // customAdjust is an out argument, so it is assigned in either case.
            int iRet = 0;

            if (!m_adjustmentParametersSettingFile.getAdjustmentParameters(xmlPath, out customAdjust))
            {
                iRet = -1;
            }
            return iRet;
        }

        #endregion

        #region 内部動作

        /// <summary>
        /// 選択したカスタム情報ファイル取得処理
        /// </summary>
        /// <param name="customName">カスタム名(全体パスではない</param>
        /// <param name="imageFileInfo"></param>
        /// <param name="stAdjustment"></param>
        private void getCustomAdjustmentParameters(string customName, ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Merges custom setting values into stAdjustment by file type. SPPF and SPPM always
            // use the XML held in the spp data, while SPPA, X3FF, DNG and BURST choose between
            // that XML and a named custom XML. Any other type leaves the struct unchanged.
            if (imageFileInfo.FileType == EmFileType.SPPF
             || imageFileInfo.FileType == EmFileType.SPPM)
            {
                // Xmlから取り込む
                SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
            }
            else if (imageFileInfo.FileType == EmFileType.SPPA
                  || imageFileInfo.FileType == EmFileType.X3FF
                  || imageFileInfo.FileType == EmFileType.DNG
                  || imageFileInfo.FileType == EmFileType.BURST
            )
            {
                // The localised no-title label is looked up in the string table. If no entry
                // exists, the label becomes an empty string, and then only an empty custom name
                // counts as no selection.
                string defaultName = StringTextUtility.GetStringText("E_STR_COMMON_SETTING_NOTITLE");
                StringTxtData clsStringTxtData = PreferenceManager.getStringTxtData(defaultName);
                if (clsStringTxtData != null)
                {
                    defaultName = clsStringTxtData.Text;
                }
                else
                {
                    defaultName = "";
                }

                // カスタム名
                if (stAdjustment.eProcessMode == 1f)
                {
                    // Mono
                    if (customName == "" || customName == defaultName)
                    {
                        // With no custom name chosen, the stored default mono setting decides the
                        // source; an empty, null or no-title value means there is no usable
                        // default.
                        string defaultSettingFile = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_NameBW);
                        if (defaultSettingFile == "" || defaultSettingFile == null || defaultSettingFile == defaultName)
                        {
                            // sppからの取得
                            SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
                        }
                        else
                        {
                            // Defaultからの取得
                            getAdjustParamFromXML(customName, true, imageFileInfo, ref stAdjustment);
                        }
                    }
                    else
                    {
                        // 選択した情報の取得
                        getAdjustParamFromXML(customName, true, imageFileInfo, ref stAdjustment);
                    }
                }
                else
                {
                    // Color
                    if (customName == "" || customName == defaultName)
                    {
                        // The colour side makes the same decision using the colour default-setting
                        // preference, and it passes the flag false to getAdjustParamFromXML.
                        string defaultSettingFile = PreferenceManager.getSPhotoproXMLFileStringValue(conststag_X3F_Name);
                        if (defaultSettingFile == "" || defaultSettingFile == null || defaultSettingFile == defaultName)
                        {
                            // sppからの取得
                            SetAdjustmentParametersXml.AdjustmentParametersSppXmlToStructFloatData(imageFileInfo, ref stAdjustment);
                        }
                        else
                        {
                            // Defaultからの取得
                            getAdjustParamFromXML(customName, false, imageFileInfo, ref stAdjustment);
                        }
                    }
                    else
                    {
                        // 選択した情報の取得
                        getAdjustParamFromXML(customName, false, imageFileInfo, ref stAdjustment);
                    }
                }
            }
        }

        /// <summary>
        /// Picker情報取得処理
        /// </summary>
        /// <param name="cpInputImage">入力画像メモリ領域</param>
        /// <param name="clsAdjustmentParameters">調整値情報</param>
        /// <param name="usPositionX">中心座標X</param>
        /// <param name="usPositionY">中心座標Y</param>
        /// <returns>
        /// 0:成功
        /// 1:対象が無彩色だった場合
        /// 2:スポイトの色が薄かったため合わなかった場合
        /// -1:失敗
        /// </returns>
        public int getPickerAdjustmentParameters(ImageFileInfo fileInfo, IntPtr cpInputImage, ref ClassAdjustmentParameters clsAdjustmentParameters, E_SELF_ADJ eType, UInt16 usPositionX, UInt16 usPositionY, funcPtrPercentage progressBarCallBack, IntPtr objData)
        {
            // Runs the parameter manager at the caller's picker position in the mode given by
            // eType. A result of 0 also updates the field counts. Result 1 is not logged, while 2
            // and -1 are.
            int iRet = 0;
            string tagData = "";
            UInt64 uiTagData = 0;
            UInt32 uiX3FVersion = 0;
            string errorCode = ERROR_CODE_C_14;
            ClassDllCapabilityData pDllCapabilityData = null;
            try
            {
                if (fileInfo != null && this.m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
                {
                    if (fileInfo.FileType == EmFileType.X3FF)
                    {
                        checkX3FFileVersion(fileInfo.x3fDataList[0], out tagData, out uiTagData, out uiX3FVersion);
                    }
                    else
                    {
                        checkX3FFileVersion(fileInfo, out tagData, out uiTagData, out uiX3FVersion);
                    }

                    string camFwVer = null;
                    if (fileInfo.FileType == EmFileType.X3FF)
                    {
                        camFwVer = getCamFWVersion(fileInfo.x3fDataList[0]);
                    }
                    else
                    {
                        camFwVer = getCamFWVersion(fileInfo);
                    }
                    pDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(
                        clsDllCapabilityDataList,
                        uiX3FVersion,
                        tagData,
                        uiTagData,
                        camFwVer,
                        fileInfo.getImageLimitStatus()
                    );

                    // The initial value 1 is always replaced by the designation stored on the
                    // parameters.
                    uint uiDevelopingDesignation = 1;
                    uiDevelopingDesignation = clsAdjustmentParameters.uiDevelopingDesignation;
                    // For designation 10 the working size comes from the zoom rectangle; for
                    // example, left 100 and right 612 give a width of 512, and top and bottom give
                    // the height the same way.
                    if (uiDevelopingDesignation == 10)
                    {//現像実行画面で座標選択したとき
                        clsAdjustmentParameters.usWidth = (UInt16)(clsAdjustmentParameters.usZoomRight - clsAdjustmentParameters.usZoomLeft);
                        clsAdjustmentParameters.usHeight = (UInt16)(clsAdjustmentParameters.usZoomBottom - clsAdjustmentParameters.usZoomTop);
                    }

                    // Unlike the automatic entry, both the coordinates and eType come from the
                    // caller, and the designation may have been adjusted above.
                    iRet = m_clsParameterManager.getAutoAdjustmentParameters(clsAdjustmentParameters, pDllCapabilityData, cpInputImage, eType, usPositionX, usPositionY, progressBarCallBack, objData, uiDevelopingDesignation);
                    if (0 == iRet)
                    {
                        if (null == pDllCapabilityData)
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
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref errorCode);
            }
            finally
            {
                // Result 1 is excluded from logging because, per the return codes above, it
                // reports an achromatic target rather than a failure.
                if (iRet != 0 && iRet != 1)
                {
                    this.logOut(errorCode);
                }
            }
            return iRet;
        }
        #endregion

    }
}
