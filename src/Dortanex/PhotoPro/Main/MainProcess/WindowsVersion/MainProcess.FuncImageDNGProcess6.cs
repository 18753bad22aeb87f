/*
 * Handles one image-processing request from start to callback while holding m_syncObject. When
 * param carries no input image, or isEditPrint is set, it loads the input image from the file,
 * attaches its data pointers, optionally computes automatic and lens-correction settings, and
 * records the mode for later calls. Otherwise it turns the adjustment parameters into a native
 * request, chooses a pinned array or a surface as the output buffer, runs editImage or
 * editImage_quick, and deploys the result, fetching it in parts when the output is too big. Both
 * paths end at StopProcessing, which returns surfaces, releases the lock and reports through
 * param.imageEditEndCallBack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Lib.ErrorManage;
using System.Threading;
using System.Drawing.Imaging;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Main.MainProcess.Parameter;

namespace Dortanex.PhotoPro.Main.MainProcess {
    public partial class MainProcess {
        /// <summary>
        /// Returns the final status code. The rendered bitmap is not returned here; it is handed to
        /// param.imageEditEndCallBack, and only on the normal-end path. Shared state read and
        /// written here (m_preMode, m_pretAdjustParam, m_usLastProcessedWindowID and the m_pLast*
        /// pointers) carries settings from one request to the next, so the order in which requests
        /// arrive changes the result.
        /// </summary>
        public int funcImageDNGProcess6(FuncImagePram param) {
           System.Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★★★★★★★★★★★★★★ start funcImageDNGProcess6:"+ param.fileInfo.FileName);
            DortanexPhotoProUtility.Log("Thread Start");

            // Preliminary work is stopped before the lock is requested. The lock is then held for
            // the whole request, and m_lockTaken is kept equal to the local flag and cleared
            // wherever the lock is released.
            preliminaryStop(true, true, false);
            bool IsLockTaken = false;
            Monitor.Enter(m_syncObject, ref IsLockTaken);
            m_lockTaken = IsLockTaken;


            // The clone is taken before any step below edits the parameters, so
            // m_CurrentAdjustParam holds the settings as they arrived with the request.
            m_CurrentAdjustParam = param.clsAdjustmentParameters.clone();


            // Error paths overwrite ret with a mapped status. The catch blocks only replace ret
            // while it still equals 0, so a status set before an exception is kept.
            int ret = (int)EReturnStatus.IF_STATUS_NORMAL_END;

            // Set only when switching into Auto restores the previous parameters. It is read once,
            // for designation 10, to drop the resize flags, and then reset.
            bool RepeatCount = false;
            string sDecompTag = "";
            ulong uiSubType = 0;
            uint ui_X3F_Vers = 0;
            IntPtr cpInputWorkImage = IntPtr.Zero;
            IntPtr cpInputImage = IntPtr.Zero;
            IntPtr cpLensInfo = IntPtr.Zero;
            IntPtr cpOutputImage = IntPtr.Zero;
            IntPtr cpPreliminaryFile = IntPtr.Zero;
            Bitmap bmpScrnNail = null;
            ImageFileInfo fileInfo = null;
            stRECT rcInputImagePixel = new stRECT();
            ClassAdjustmentParameters AdjustParam = null;
            // Stays at (-1,-1,-1,-1) unless the designation is 2 or 3, in which case the loupe
            // lock rectangle is copied into it before rendering.
            stRECT CurrRcLock = new stRECT(-1, -1, -1, -1);
            // True once a surface from getSurface holds the output. It decides whether cleanup
            // returns a surface or frees the pinned array handle.
            bool SurfaceExists = false;
            // Pins quarterTextureData only when the output goes to a managed array. It is freed in
            // cleanup only when SurfaceExists is false.
            GCHandle gch = new GCHandle();
            bool m_SurfaceProcessError = false;
            // Set for designations 4 to 7 when a surface is taken, and adjusted around
            // DeployOutputImage for 48-bit output. Cleanup returns the surface whenever this flag
            // is set.
            bool changeSurface = false;
            byte[] quarterTextureData = null;
            byte[] bmpHeader = null;

            try {
                if (param == null) {
                    ret = 1;
                    goto StopProcessing;
                }

                DortanexPhotoProUtility.Log("***GetLock***");
                // The file name stays set while the request runs. Both cleanup paths set it back
                // to an empty string.
                m_funcImageFileName = param.fileInfo.FileName;
                fileInfo = param.fileInfo;
                rcInputImagePixel = param.rcInputImagePixel;
                AdjustParam = param.clsAdjustmentParameters;


                // Main処理－デコンプレス
                checkX3FFileVersion(fileInfo, out sDecompTag, out uiSubType, out ui_X3F_Vers);
                // When designation 9 arrives for a different window than the last processed one,
                // the designation stored with the previous parameters is used instead. This relies
                // on m_pretAdjustParam having been set by an earlier request.
                if (m_usLastProcessedWindowID != AdjustParam.usWindowID
                    && AdjustParam.uiDevelopingDesignation == 9u) {
                    // プレビューから処理要求が到着した状態で、変更先のユーザIDが前回と異なる場合、
                    // 変更元のユーザ指定値を変更先へ設定する
                    AdjustParam.uiDevelopingDesignation = m_pretAdjustParam.uiDevelopingDesignation;
                }

                // Called after the designation may have been replaced above, so the recorded
                // window state sees the final value.
                UpdateLastProcessedWindowID(AdjustParam, fileInfo, ui_X3F_Vers, sDecompTag, uiSubType);

                // The colour space is resolved from the file and the parameters before either
                // branch, so both the input-building path and the development path use it.
                AdjustParam.eColorSpace = getColorSpacePhoto(fileInfo, AdjustParam);


                DortanexPhotoProUtility.Log("*************** WindowsID:" + param.clsAdjustmentParameters.usWindowID + " fileName:" + m_funcImageFileName);

                List<StructComposeFrame> ComposeFrames = new List<StructComposeFrame>();

                /////////////////////////////////
                // DNG レンダリング
                /////////////////////////////////

                //入力画像があるか確認
                if (IntPtr.Zero == param.cpInputImage || isEditPrint) {
                    // The branch above runs when no input image is supplied or isEditPrint is set.
                    // It builds the input image and the starting parameters only: no render call
                    // happens here, and the callback later hands the new pointers back to the
                    // caller.
                    m_mainProcess.RequestComposeRetry = false;

                    // 入力画像作成
                    uint uiImageDataType = 0;
                    IntPtr cpLevel = IntPtr.Zero;
                    IntPtr cpAvgLevel = IntPtr.Zero;
                    uint uiHeight = 0;
                    uint uiLevelLen = 0;

                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ getInputImage start");

                    // If this fails the method returns at once. The finally block still releases
                    // the lock and ends the request, but imageEditEndCallBack is not called on
                    // this path.
                    ret = getInputImage(fileInfo, AdjustParam.usWindowID,
                                                    out cpInputImage,
                                                    out cpLensInfo,
                                                    out rcInputImagePixel,
                                                    out cpInputWorkImage,
                                                    out uiImageDataType,
                                                    out cpPreliminaryFile,
                                                    out cpLevel,
                                                    out cpAvgLevel,
                                                    out uiHeight,
                                                    out uiLevelLen,
                                                    false,
                                                    -1);

                    if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                        return ret;
                    }

                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ getInputImage   end");
                    Console.WriteLine("cpInputImage:" + cpInputImage.ToString());

                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                    // An output size of zero is replaced by the input pixel size for designations
                    // 4 to 7, narrowed to ushort. For example, an input rectangle with right 6000
                    // and bottom 4000 gives usWidth 6000 and usHeight 4000.
                    if (AdjustParam.usWidth == 0 || AdjustParam.usHeight == 0) {
                        if (AdjustParam.uiDevelopingDesignation == 6u ||
                            AdjustParam.uiDevelopingDesignation == 7u ||
                            AdjustParam.uiDevelopingDesignation == 4u ||
                            AdjustParam.uiDevelopingDesignation == 5u) {
                            AdjustParam.usWidth = (ushort)rcInputImagePixel.right;
                            AdjustParam.usHeight = (ushort)rcInputImagePixel.bottom;
                        }
                    }

                    // Attaches the height, level data, level length and average-level pointers
                    // returned by getInputImage to AdjustParam.
                    SetAdjustmentParametersPtr(AdjustParam, fileInfo, uiHeight, cpLevel, uiLevelLen, cpAvgLevel);


                    // DNG時のRenderingParameter初期化
                    bool bIsColorModeNeedUpdate = getIsColorModeNeedUpdate(param, AdjustParam,fileInfo);
                    // When the colour mode needs updating, automatic parameters are computed from
                    // the new input image and merged into AdjustParam according to
                    // param.filterMode.
                    if (bIsColorModeNeedUpdate) {

                        // A request without auto parameters gets a clone of its current adjustment
                        // parameters. initAutoParam and copyAutoParam below both need this object
                        // to exist.
                        if (null == param.clsAutoAdjustmentParameters) {
                            param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                        }


                        SetAdjustmentParametersPtr(AdjustParam, fileInfo, uiHeight, cpLevel, uiLevelLen, cpAvgLevel);


                        // These three values are saved because the automatic call below takes
                        // AdjustParam by ref and may change them. They are restored only for
                        // GeometricParameterCopy.
                        EWhiteBalancePreset eTempWhiteBalancePreset = AdjustParam.eWhiteBalancePreset;
                        EColorMode eTempColorMode = AdjustParam.eColorMode;
                        EColorModeDuoTone eTempDuoTonePreset = AdjustParam.eDuoTonePreset;
                            // A failure is mapped through getReqProErrReturnStatus and jumps to
                            // StopProcessing, so the caller still gets the callback with no
                            // bitmap.
                            ret = getAutoAdjustParam_1St_ForDNG(fileInfo, uiImageDataType, ref AdjustParam, cpInputImage, ref param, param.progressBarCallBack, param.objData);
                        DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                        if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                            ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                            goto StopProcessing;
                        }

                        param.m_clsAutoAdjustmentParameters.initAutoParam();
                                            

                        // 【Auto】のみ、取得したパラメータSetを対象に再処理
                        if (EmFilterMode.Auto == param.filterMode) {

                            // In Auto mode the computed automatic values are copied into
                            // AdjustParam, and that object is what the lens-correction switches
                            // below then change.
                            param.m_clsAutoAdjustmentParameters.copyAutoParam(ref AdjustParam);

                            if (param.filterMode == EmFilterMode.Auto) {
                                if (AdjustParam.uiDevelopingDesignation == 0u ||
                                        AdjustParam.uiDevelopingDesignation == 1u) {
                                    // AutoFilterからの編集系呼び出し場合は、処理方式を編集系に書き換え
                                    if (AdjustParam.uiDevelopingDesignation == 0u) {
                                        // 0 becomes 11 and 1 becomes 12. Because 0 is rewritten to
                                        // 11 first, the second test cannot catch a value that was
                                        // just rewritten.
                                        AdjustParam.uiDevelopingDesignation = 11u;
                                    }
                                    if (AdjustParam.uiDevelopingDesignation == 1u) {
                                        AdjustParam.uiDevelopingDesignation = 12u;
                                    }
                                }
                            }

                            // Each correction switch follows the same rule. Distortion and
                            // chromatic aberration are forced on when switching them off is not
                            // allowed; otherwise, and for vignetting, diffraction and shading, the
                            // value comes from the file tag, where 0 means off and any other byte
                            // means on. If a tag cannot be read, that switch keeps its current
                            // value.
                            byte bTempRet = 0;
                                // Distortion
                                if (!AdjustParam.bDistortionAllowedOFF) {
                                    AdjustParam.bDistortionProfileSwitchColor = true;
                                    AdjustParam.bDistortionProfileSwitchMonochrome = true;
                                } else {
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DISTORTION_COLOR, out bTempRet)) {
                                        AdjustParam.bDistortionProfileSwitchColor = (bTempRet == 0 ? false : true);
                                    }
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DISTORTION_MONO, out bTempRet)) {
                                        AdjustParam.bDistortionProfileSwitchMonochrome = (bTempRet == 0 ? false : true);
                                    }
                                }

                                // ChromaticAberration
                                if (!AdjustParam.bColorAberrationAllowedOFF) {
                                    AdjustParam.eColorAberrationSwitch = EColorAberrationSwitch.ON;
                                } else if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_COLOR_ABER, out bTempRet)) {
                                    AdjustParam.eColorAberrationSwitch = (bTempRet == 0 ? EColorAberrationSwitch.OFF : EColorAberrationSwitch.ON);
                                }


                                // Vignette
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_VIGNET_SET_COLOR, out bTempRet)) {
                                    AdjustParam.bVignettingProfileSwitchColor = (bTempRet == 0 ? false : true);
                                }
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_VIGNET_SET_MONO, out bTempRet)) {
                                    AdjustParam.bVignettingProfileSwitchMonochrome = (bTempRet == 0 ? false : true);
                                }

                                // DiffractionCorrection
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DIFFRACTION_COLOR, out bTempRet)) {
                                    AdjustParam.bDiffractionSwitchColor = (bTempRet == 0 ? false : true);
                                }
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DIFFRACTION_MONO, out bTempRet)) {
                                    AdjustParam.bDiffractionSwitchMonochrome = (bTempRet == 0 ? false : true);
                                }

                                // Shading Correction
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_SHADING_SET_COLOR, out bTempRet)) {
                                    AdjustParam.bShadingCorrectionSwitchColor = (bTempRet == 0 ? false : true);
                                }
                                if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_SHADING_SET_MONO, out bTempRet)) {
                                    AdjustParam.bShadingCorrectionSwitchMonochrome = (bTempRet == 0 ? false : true);
                                }
                            
                        } else if (EmFilterMode.GeometricParameterCopy == param.filterMode) {
                            // GeometricParameterコピーの時はパラメータ保持
                            AdjustParam.eWhiteBalancePreset = eTempWhiteBalancePreset;
                            // Restores the three values saved before the automatic call, so a
                            // geometric-parameter copy keeps its own white balance, colour mode
                            // and duo-tone settings.
                            AdjustParam.eColorMode = eTempColorMode;
                            AdjustParam.eDuoTonePreset = eTempDuoTonePreset;
                        }

                        // Applied after the merge in every colour-mode-update case.
                        SetONAllFieldPresents(AdjustParam);

                        //出力解像度を計算する
                        if (AdjustParam.uiDevelopingDesignation == 1u ||
                            AdjustParam.uiDevelopingDesignation == 0u) {
                                // Only designations 0 and 1 reach here. In Auto mode they were
                                // already rewritten to 11 or 12, so this runs for other filter
                                // modes only. For example, a non-Auto request with designation 1
                                // gets its output size computed from rcInputImagePixel.right and
                                // bottom.
                                calcOutputWidthAndHeight(rcInputImagePixel.right, rcInputImagePixel.bottom, ref AdjustParam);
                        }
                    } else {

                        // GeometricParameilterコピー時、画像ごとに保存された拡大情報で上書きされないようにする
                        if (param.clsAdjustmentParameters.uiDevelopingDesignation == 4u ||
                            param.clsAdjustmentParameters.uiDevelopingDesignation == 5u) {

                            // Runs only when the colour mode needs no update and the designation
                            // is 4 or 5. It takes cpInputImage by ref, so the pointer passed to
                            // the callback may be replaced here.
                            setSaveImageParam(uiImageDataType, fileInfo, ref AdjustParam, ref cpInputImage);
                        }
                    }


                    // Remembers the mode and a clone of the request parameters for the next
                    // request, unless the filter mode is None or an X3I print is running.
                    if (param.filterMode != EmFilterMode.None && !m_mainProcess.isX3IPrint) {
                        m_preMode = param.filterMode;
                        m_pretAdjustParam = param.clsAdjustmentParameters.clone();
                    }

                    // Both branches set the FP_AUTO_PROCESS presence bit. Only bAutoProcess
                    // differs: it is true just for Auto requests whose designation is not 9.
                    if (param.filterMode == EmFilterMode.Auto &&
                        param.clsAdjustmentParameters.uiDevelopingDesignation != 9u) {
                        AdjustParam.ulFieldPresents3 = AdjustParam.ulFieldPresents3 | ((uint)EAdjustmentParameters2.FP_AUTO_PROCESS);
                        AdjustParam.bAutoProcess = true;
                    } else {
                        AdjustParam.ulFieldPresents3 = AdjustParam.ulFieldPresents3 | ((uint)EAdjustmentParameters2.FP_AUTO_PROCESS);
                        AdjustParam.bAutoProcess = false;
                    }
                }
                // 現像要求
                else {

                    // Picker requests for black, white, gray or a colour point derive their
                    // adjustment values from the picked point before rendering.
                    if (param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_BLACK || param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_WHITE
                        || param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_GRAY || param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_CLR_POINT) {
                        checkPointerOfAdjustParam(fileInfo, ref AdjustParam, ref param);

                        // With binning set to No, the output width and height are saved and
                        // written back after getPickerAdjustParam, so the picker cannot change the
                        // output size. With binning on, whatever the picker sets is kept.
                        if(AdjustParam.eBinningSetting == EBinningSettingParameters.No) {
                            ushort width = AdjustParam.usWidth;
                            ushort height = AdjustParam.usHeight;

                            ret = getPickerAdjustParam(fileInfo, ref param, ref AdjustParam);
                            AdjustParam.usHeight = height;
                            AdjustParam.usWidth = width;
                        } else {
                            ret = getPickerAdjustParam(fileInfo, ref param, ref AdjustParam);
                        }

                        DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                        if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                            ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                            goto StopProcessing;
                        }
                    }

                    // Designations 2 and 3 render with the loupe lock rectangle and skip the Auto
                    // and mode bookkeeping below.
                    if (AdjustParam.uiDevelopingDesignation == 2u ||
                       AdjustParam.uiDevelopingDesignation == 3u) {

                            // ルーペ拡大表示中処理
                            CurrRcLock.left = AdjustParam.rcLoupeLockImagePixel.left;
                            CurrRcLock.top = AdjustParam.rcLoupeLockImagePixel.top;
                            CurrRcLock.right = AdjustParam.rcLoupeLockImagePixel.right;
                            CurrRcLock.bottom = AdjustParam.rcLoupeLockImagePixel.bottom;
                        } else {
                            // Entering Auto from another mode recomputes automatic values. When an
                            // earlier request left parameters, they are restored first and
                            // RepeatCount is set; otherwise the current ones are used.
                            if (EmFilterMode.Auto == param.filterMode && m_preMode != EmFilterMode.Auto) {
                                    m_preMode = EmFilterMode.Auto;
                                    if (null != m_pretAdjustParam) {

                                        RepeatCount = true;

                                        AdjustParam = m_pretAdjustParam.clone();

                                        param.m_clsAutoAdjustmentParameters = AdjustParam.clone();

                                    } else {
                                        param.m_clsAutoAdjustmentParameters = AdjustParam.clone();
                                    }


                                    // Uses the input image already in the request. Its status is
                                    // checked only after the switch updates, the copy into
                                    // AdjustParam and the store to m_pretAdjustParam, so those
                                    // steps run even when the call fails.
                                    ret = getAutoAdjustParam_1St_ForDNG(fileInfo, (uint)param.clsAdjustmentParameters.eImageData, ref AdjustParam, param.cpInputImage, ref param, param.progressBarCallBack, param.objData);
                                    DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                                    // Auto時、初回FWから読込み補正データが最新状態でない場合は読込み対象を変更する
                                    byte bTempRet = 0;
                                    // Distortion
                                    if (!param.m_clsAutoAdjustmentParameters.bDistortionAllowedOFF) {
                                        // The same switch rules as in the input-building branch,
                                        // applied to the auto parameters. Each value written is
                                        // paired with a SetFieldPresents call for that switch's
                                        // field index, so it is marked present when the auto
                                        // parameters are copied into AdjustParam.
                                        param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchColor = true;
                                        param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchMonochrome = true;

                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 143);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 145);
                                    } else {
                                        if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DISTORTION_COLOR, out bTempRet)) {
                                            param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchColor = (bTempRet == 0 ? false : true);

                                            // フィールド参照フラグを再設定
                                            SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 143);
                                        }
                                        if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DISTORTION_MONO, out bTempRet)) {
                                            param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchMonochrome = (bTempRet == 0 ? false : true);

                                            // フィールド参照フラグを再設定
                                            SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 145);
                                        }
                                    }

                                    // ChromaticAberration
                                    if (!param.m_clsAutoAdjustmentParameters.bColorAberrationAllowedOFF) {
                                        param.m_clsAutoAdjustmentParameters.eColorAberrationSwitch = EColorAberrationSwitch.ON;

                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 39);
                                    } else if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_COLOR_ABER, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.eColorAberrationSwitch = (bTempRet == 0 ? EColorAberrationSwitch.OFF : EColorAberrationSwitch.ON);

                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 39);
                                    }


                                    // Vignette
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_VIGNET_SET_COLOR, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bVignettingProfileSwitchColor = (bTempRet == 0 ? false : true);

                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 137);
                                    }
                                    //Monochrome
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_VIGNET_SET_MONO, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bVignettingProfileSwitchMonochrome = (bTempRet == 0 ? false : true);
                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 140);
                                    }


                                    // DiffractionCorrection
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DIFFRACTION_COLOR, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bDiffractionSwitchColor = (bTempRet == 0 ? false : true);
                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 147);
                                    }

                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_DIFFRACTION_MONO, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bDiffractionSwitchMonochrome = (bTempRet == 0 ? false : true);
                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 148);
                                    }

                                    // Shading Correction
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_SHADING_SET_COLOR, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bShadingCorrectionSwitchColor = (bTempRet == 0 ? false : true);
                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 111);
                                    }
                                    if (EmReturn.EM_RET_OK == fileInfo.getTagValue(EmTagID.EM_TAG_SHADING_SET_MONO, out bTempRet)) {
                                        param.m_clsAutoAdjustmentParameters.bShadingCorrectionSwitchMonochrome = (bTempRet == 0 ? false : true);
                                        // フィールド参照フラグを再設定
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, 112);
                                    }

                                    // Copies the updated automatic values, including the lens
                                    // switches, into the parameters that are rendered. The clone
                                    // on the next line makes them the baseline for later requests.
                                    param.m_clsAutoAdjustmentParameters.copyAutoParam(ref AdjustParam);

                                    m_pretAdjustParam = AdjustParam.clone();


                                    AdjustParam.ulFieldPresents3 = AdjustParam.ulFieldPresents3 | ((uint)EAdjustmentParameters2.FP_AUTO_PROCESS);
                                    AdjustParam.bAutoProcess = true;

                                    if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                                        ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                                        DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                                        goto StopProcessing;
                                    }
                            } else {
                                // Moving from Auto to another mode that is not None keeps the
                                // FP_AUTO_PROCESS bit set with bAutoProcess false. Every other
                                // case clears the bit.
                                if (m_preMode == EmFilterMode.Auto && param.filterMode != EmFilterMode.Auto &&
                                    param.filterMode != EmFilterMode.None) {
                                    // MC-01055のため固定値を利用する
                                    AdjustParam.ulFieldPresents3 = AdjustParam.ulFieldPresents3 | ((uint)EAdjustmentParameters2.FP_AUTO_PROCESS);
                                    AdjustParam.bAutoProcess = false;
                                } else {
                                    AdjustParam.ulFieldPresents3 = (AdjustParam.ulFieldPresents3 & ~(uint)EAdjustmentParameters2.FP_AUTO_PROCESS);
                                    AdjustParam.bAutoProcess = false;
                                }


                                // Mode and parameters are remembered for later requests, except
                                // for filter mode None, X3I printing or designation 9.
                                if (EmFilterMode.None != param.filterMode && !m_mainProcess.isX3IPrint) {
                                    if (AdjustParam.uiDevelopingDesignation != 9u) {
                                        m_preMode = param.filterMode;
                                        m_pretAdjustParam = AdjustParam.clone();
                                    }
                                }
                            }
                        }

                        // The development path renders from the pointers already carried by the
                        // request; cpInputWorkImage is taken from pCamfileData.
                        cpInputImage = param.cpInputImage;
                        cpLensInfo = param.cpLensInfo;
                        cpInputWorkImage = param.clsAdjustmentParameters.pCamfileData;
                    }

                    // Clears the parameters saved by the previous quick render. They are saved
                    // again only if this request takes the quick path.
                    if (null != m_pretAdjustParam_quick) {
                        m_pretAdjustParam_quick = null;
                    }


                    // cpPreliminaryFile is only filled by getInputImage in the other branch, so
                    // within this branch it stays zero and the field is left as it was.
                    if (IntPtr.Zero != cpPreliminaryFile) {
                        AdjustParam.pPreliminaryFilename = cpPreliminaryFile;
                    }

                    AdjustParam.initToneCurvePoints();

                    // 現像実施関数を呼び出し準備
                    StructAdjustmentParameters stAdjustmentParameters2 = new StructAdjustmentParameters();
                    // Builds the parameter set that the size query and the render calls below
                    // receive. The changes on the next lines are made to this copy, not to
                    // AdjustParam.
                    getPreparationRequestProcess(fileInfo, ref AdjustParam, ref param, out stAdjustmentParameters2);

                    // 出力画像サイズを取得
                    int uiBuffSize = 0;

                    ushort surfaceSize = 0;
                    //切り出し範囲と出力サイズの調整
                    if (AdjustParam.uiDevelopingDesignation == 10u) {

                        //ユーザが指定した出力サイズを保存
                        ushort prevUserWidth = stAdjustmentParameters2.usWidth;
                        ushort prevUserHeight = stAdjustmentParameters2.usHeight;

                        // For designation 10 the output size becomes the zoom rectangle size. For
                        // example, zoom left 1000 and right 3000 give width 2000.
                        stAdjustmentParameters2.usWidth = (ushort)(stAdjustmentParameters2.usZoomRight - stAdjustmentParameters2.usZoomLeft);
                        stAdjustmentParameters2.usHeight = (ushort)(stAdjustmentParameters2.usZoomBottom - stAdjustmentParameters2.usZoomTop);

                        //ユーザが指定した出力サイズと拡張出力サイズに差がなければ拡大縮小などのフラグは倒す
                        if (RepeatCount
                            || (prevUserWidth == stAdjustmentParameters2.usWidth
                            && prevUserHeight == stAdjustmentParameters2.usHeight)) {

                            // When that size equals the size the user asked for, or the previous
                            // parameters were just restored, the resize flags are cleared, so no
                            // resize is requested.
                            stAdjustmentParameters2.ulFieldPresents0 &= ~(uint)EAdjustmentParameters.FP_VALID_RESIZE;
                            stAdjustmentParameters2.ulFieldPresents0 &= ~(uint)EAdjustmentParameters.FP_VALID_RESIZE_POINT;
                        }

                        RepeatCount = false;

                    } else if ((AdjustParam.uiDevelopingDesignation != 2u)
                        && (AdjustParam.uiDevelopingDesignation != 3u)) {

                        // 拡大領域を初期化する
                        stAdjustmentParameters2.usZoomDisplayLeft = ushort.MaxValue;
                        // For designations other than 2, 3 and 10 both zoom rectangles are set
                        // inverted: left and top at 65535, right and bottom at 0.
                        stAdjustmentParameters2.usZoomDisplayRight = ushort.MinValue;
                        stAdjustmentParameters2.usZoomDisplayTop = ushort.MaxValue;
                        stAdjustmentParameters2.usZoomDisplayBottom = ushort.MinValue;
                        stAdjustmentParameters2.usZoomLeft = ushort.MaxValue;
                        stAdjustmentParameters2.usZoomRight = ushort.MinValue;
                        stAdjustmentParameters2.usZoomTop = ushort.MaxValue;
                        stAdjustmentParameters2.usZoomBottom = ushort.MinValue;

                        //ズームが開始する前などの表示倍率を初期化しておく
                        if (false == SetAdjustmentParameters.IsFieldPresents(AdjustParam, EAdjustmentParameters.FP_FINAL_DISPLAY_SIZE)) {
                            // When FP_FINAL_DISPLAY_SIZE is not present, the display ratio is set
                            // to int.MaxValue over int.MaxValue.
                            stAdjustmentParameters2.srDisplayRatio.slDen = int.MaxValue;
                            stAdjustmentParameters2.srDisplayRatio.slNum = int.MaxValue;
                        }
                    }

                    ClassDllCapabilityData stDllCapabilityData = getCapabilityDataClass(param.fileInfo);
                    // uiBuffSize receives the output size in bytes. It decides between a managed
                    // array and a surface, and in the chunked path it is the total that the parts
                    // must add up to.
                    ret = m_clsImageProcessingManager.getOutputImageSize(stAdjustmentParameters2,
                                                                      stDllCapabilityData,
                                                                      ui_X3F_Vers,
                                                                      sDecompTag,
                                                                      uiSubType,
                                                                      rcInputImagePixel,
                                                                      getPixcelByteSize(fileInfo, cpInputImage),
                                                                      AdjustParam.uiDevelopingDesignation,
                                                                      getCamFWVersion(fileInfo),
                                                                      out uiBuffSize);
                    DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                    if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                        ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                        DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                        goto StopProcessing;
                    }

                    // Only a 64-bit process whose output stays under NEED_TO_USE_SURFACE_SIZE uses
                    // a managed array; 32-bit processes always take a surface.
                    if (uiBuffSize < ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE && System.IntPtr.Size != 4) {
                        // サーフェイスを使わない出力サイズの場合は配列を確保
                        surfaceSize = ((ushort)(uiBuffSize / 1000 / 1000));
                        ++surfaceSize;

                        quarterTextureData = new byte[surfaceSize * 1000 * 1000];
                        // The array is pinned so the native render can write through
                        // cpOutputImage. The handle stays allocated until a cleanup frees it.
                        gch = GCHandle.Alloc(quarterTextureData, GCHandleType.Pinned);
                        cpOutputImage = gch.AddrOfPinnedObject();

                    } else {
                        // 画像データ用のメモリ確保
                        IntPtr iconData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));

                        // iconData and surfaceSizeWH are unmanaged out-buffers: getSurface writes
                        // the surface pointer into the first and a packed size word into the
                        // second.
                        IntPtr surfaceSizeWH = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));

                        // Both branches ask for the same surface. The only difference is that
                        // designations 4 to 7 also set changeSurface.
                        if (AdjustParam.uiDevelopingDesignation == 7u
                            || AdjustParam.uiDevelopingDesignation == 5u
                            || AdjustParam.uiDevelopingDesignation == 6u
                            || AdjustParam.uiDevelopingDesignation == 4u) {
                            //innerメモリ見積もり削減のためにTexture2Dサーフェイスを利用する時の見積もりを行い、Texture2Dサーフェイスの使用を確定する
                            ret = m_clsImageProcessingManager.getSurface(
                                                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5,
                                                        iconData,
                                                        surfaceSizeWH);
                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                            uint surfaceInfo = (uint)(Marshal.PtrToStructure(surfaceSizeWH, typeof(uint)));
                            // Bits 16 to 23 of the size word hold a 1-based index into
                            // SURFACE_NUMSIZETABLE. For example, 0x00030000 gives (0x030000 >> 16)
                            // - 1 = 2. The word is read before ret is checked.
                            surfaceSize = (ushort)Common.Const.SURFACE_NUMSIZETABLE[((surfaceInfo & 0xFFFF00) >> 16) - 1];


                            changeSurface = true;

                        } else {
                            // 画像作成用のサーフェイスを取得する場合
                            ret = m_clsImageProcessingManager.getSurface(
                                                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5,
                                                        iconData,
                                                        surfaceSizeWH);
                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                            uint surfaceInfo = (uint)(Marshal.PtrToStructure(surfaceSizeWH, typeof(uint)));
                            surfaceSize = (ushort)Common.Const.SURFACE_NUMSIZETABLE[((surfaceInfo & 0xFFFF00) >> 16) - 1];

                        }

                        DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                        if (ret == (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                            //出力イメージのポインタ設定
                            cpOutputImage = (IntPtr)(Marshal.PtrToStructure(iconData, typeof(IntPtr)));
                            SurfaceExists = true;
                        } else {
                            ret = getSurfaceErrReturnStatus((EIFSurfaceReturnCode)ret);
                            goto StopProcessing;
                        }
                    }

                    DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------");
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + stAdjustmentParameters2.ulFieldPresents0.ToString("X8"));
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + stAdjustmentParameters2.ulFieldPresents1.ToString("X8"));
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + stAdjustmentParameters2.ulFieldPresents2.ToString("X8"));
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + stAdjustmentParameters2.ulFieldPresents3.ToString("X8"));
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + stAdjustmentParameters2.ulFieldPresents4.ToString("X8"));
                    DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + stAdjustmentParameters2.ulFieldPresents5.ToString("X8"));
                    DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + stAdjustmentParameters2.usWidth);
                    DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + stAdjustmentParameters2.usHeight);
                    DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + AdjustParam.uiDevelopingDesignation);
                    if (AdjustParam.uiDevelopingDesignation == 2u
                        || AdjustParam.uiDevelopingDesignation == 3u) {
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: rcLoupeLockImagePixel:("
                                                + CurrRcLock.left + "," + CurrRcLock.top + "," + CurrRcLock.right + "," + CurrRcLock.bottom + ")");
                    }

                    // Logged only when the camera file pointer differs from the one used by the
                    // previous render.
                    if (m_pLastCamFile != stAdjustmentParameters2.pCamfileData) {
                        DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile + "" +
                                                          " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters2.pCamfileData);
                    }


                    // Cleared before rendering and set to true again only on the normal-end path
                    // at StopProcessing.
                    isQuick = false;

                    // 現像実施関数を呼び出し
                            if (param.clsAdjustmentParameters.uiDevelopingDesignation == 9u) {
                                // Designation 9 takes the quick render. isRunQuick is true only
                                // during that call, and the parameters used are kept in
                                // m_pretAdjustParam_quick.
                                isRunQuick = true;
                                ret = m_clsImageProcessingManager.editImage_quick(stAdjustmentParameters2,
                                                                            stDllCapabilityData,
                                                                            rcInputImagePixel,
                                                                            getPixcelByteSize(fileInfo, cpInputImage),
                                                                            CurrRcLock,
                                                                            AdjustParam.uiDevelopingDesignation,
                                                                            cpInputImage,
                                                                            param.progressBarCallBack,
                                                                            param.objData,
                                                                            ref cpOutputImage,
                                                                            ref SurfaceExists,
                                                                            getCamFWVersion(fileInfo),
                                                                            surfaceSize);
                                m_pretAdjustParam_quick = AdjustParam.clone();
                                isRunQuick = false;
                            } else {
                        Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ requestProcess start");

                        // Only this call receives the parameter set by ref, so only the full
                        // render can update the width, height and values that are read back after
                        // it.
                        ret = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters2,
                                                                            stDllCapabilityData,
                                                                            rcInputImagePixel,
                                                                            getPixcelByteSize(fileInfo, cpInputImage),
                                                                            CurrRcLock,
                                                                            AdjustParam.uiDevelopingDesignation,
                                                                            cpInputImage,
                                                                            param.progressBarCallBack,
                                                                            param.objData,
                                                                            ref cpOutputImage,
                                                                            ref SurfaceExists,
                                                                            getCamFWVersion(fileInfo),
                                                                            surfaceSize);

                        Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ requestProcess   end");
                    }

                    Console.WriteLine("RequestProcess End   : " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));


                    DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                    // These pointers are recorded whatever the render returned, so the next
                    // request compares against this attempt.
                    m_pLastCamFile = AdjustParam.pCamfileData;
                    m_pLastLensData = AdjustParam.pLensProfileData;
                    m_pLastImageUniqueID = AdjustParam.pImageUniqueID;



                    if (ret == (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                        // On success the last output size comes from the parameter set after the
                        // render, and the request's auto parameters are refreshed from it.
                        m_usLastWidth = stAdjustmentParameters2.usWidth;
                        m_usLastHeight = stAdjustmentParameters2.usHeight;

                        // MC04392対応
                        if (null != param.clsAutoAdjustmentParameters) {
                            SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(
                                param.clsAutoAdjustmentParameters, stAdjustmentParameters2);
                        }
                    }

                    // IF_STATUS_TOO_BIG_OUTPUT_IMAGE is not treated as an error: it selects the
                    // chunked path below. Any other failure shows a message and is mapped.
                    if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END
                        && ret != (int)EIFReturnCode.IF_STATUS_TOO_BIG_OUTPUT_IMAGE) {
                        ExceptionMsgBoxShowIF(ret, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                        ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                    }
                    DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                    if (IntPtr.Zero != cpOutputImage && ret == (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                        int uiWidthAC = 0;
                        bool isGeoSaveOrRotate = false;

                        if (AdjustParam.uiDevelopingDesignation == 7u
                        || AdjustParam.uiDevelopingDesignation == 5u
                        || AdjustParam.uiDevelopingDesignation == 6u
                        || AdjustParam.uiDevelopingDesignation == 4u) {
                            isGeoSaveOrRotate = true;
                        }

                        bool is48BitImage = false;
                        int bitCount = 0;
                        bmpHeader = new byte[54];
                        // The output starts with a 54-byte BMP header; offset 28 is the
                        // bits-per-pixel field of the info header. A value of 48 marks 16 bits per
                        // RGB channel.
                        Marshal.Copy(cpOutputImage, bmpHeader, 0, 54);
                        bitCount = BitConverter.ToInt16(bmpHeader, 28);
                        if (bitCount == 48) {
                            is48BitImage = true;
                        }
                        bmpHeader = null;

                        bool isGeoSaveOrRotate48Bit = false;
                        // For designations 4 to 7 with 48-bit output, changeSurface is forced on
                        // just for DeployOutputImage and restored afterwards through
                        // isGeoSaveOrRotate48Bit.
                        if (isGeoSaveOrRotate && is48BitImage && changeSurface == false) {
                            changeSurface = true;
                            isGeoSaveOrRotate48Bit = true;
                        }

                        // For window 0 with designations 4 to 7 and output that is not 48-bit,
                        // changeSurface is turned off before deploying. For example, designation 5
                        // with 24-bit output on window 0 deploys with changeSurface false.
                        if (AdjustParam.usWindowID == 0) {
                            if (isGeoSaveOrRotate && !is48BitImage && changeSurface) {
                                changeSurface = false;
                            }
                        }

                        // Turns the output buffer into bmpScrnNail, which becomes the bitmap
                        // handed to the success callback.
                        DeployOutputImage(cpOutputImage, SurfaceExists,
                            AdjustParam, out bmpScrnNail, out uiWidthAC, changeSurface, true,
                            fileInfo);

                        // 48bit画像のために一時的に変更したフラグを処理後に戻しておく
                        if (isGeoSaveOrRotate48Bit) {
                            // Only the change made for 48-bit output is undone; a flag set by the
                            // surface branch stays as it is.
                            changeSurface = false;
                        }


                    } else if (IntPtr.Zero != cpOutputImage && ret == (int)EIFReturnCode.IF_STATUS_TOO_BIG_OUTPUT_IMAGE) {
                        // 部分ごとに取得する
                        int uiAC = 0;
                        // The first part is deployed with the current changeSurface and the flag
                        // after it set to true; later parts use true and false.
                        DeployOutputImage(cpOutputImage, SurfaceExists,
                            AdjustParam, out bmpScrnNail, out uiAC, changeSurface, true,
                            fileInfo);
                        //出力画像のサイズが取得したサイズと違う場合があるので4の倍数で切り上げする(4の倍数でない出力サイズは未定義動作させたくないため)
                         if(0 != (uiBuffSize % 4)) {
                            // The total is rounded up to a multiple of 4, so 1,000,001 becomes
                            // 1,000,004.
                            uiBuffSize = ((uiBuffSize + 3) / 4) * 4;
                        }
                        // iRemain counts the bytes still to fetch. For example, 10,000,004 minus a
                        // first part of 4,000,000 leaves 6,000,004.
                        int iRemain = uiBuffSize;
                            iRemain -= uiAC;
                        int i = 0;
                        while (iRemain > 0) {
                            // Each pass renders the next part with designation 8 into the same
                            // buffer. A normal end deploys the last part and leaves the loop, a
                            // further too-big status deploys that part and subtracts its size, and
                            // any other status ends the loop.
                            DortanexPhotoProUtility.Log("Try Next image requestProcess:");

                            // 現像実施関数を呼び出し
                            ret = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters2,
                                                                        stDllCapabilityData,
                                                                        rcInputImagePixel,
                                                                        getPixcelByteSize(fileInfo, cpInputImage),
                                                                        CurrRcLock,
                                                                        8u,
                                                                        cpInputImage,
                                                                        param.progressBarCallBack,
                                                                        param.objData,
                                                                        ref cpOutputImage,
                                                                        ref SurfaceExists,
                                                                        getCamFWVersion(fileInfo),
                                                                        surfaceSize);

                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                            if (ret != (int)EReturnStatus.IF_STATUS_NORMAL_END
                            && ret != (int)EIFReturnCode.IF_STATUS_TOO_BIG_OUTPUT_IMAGE) {
                                // On a failed part, temp.bin under m_tmpPath is deleted before the
                                // error is shown and mapped.
                                string TmpPath = m_tmpPath;
                                string TmpFile = TmpPath + "\\" + "temp.bin";

                                if (File.Exists(TmpFile)) {
                                    File.Delete(TmpFile);
                                }
                                ExceptionMsgBoxShowIF(ret, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                                ret = getReqProErrReturnStatus((EIFReturnCode)ret);
                                break;
                            }
                            DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                            // A normal end delivers the final part, so the loop stops without
                            // checking iRemain.
                            if (IntPtr.Zero != cpOutputImage && ret == (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                                // 部分ごとに取得する
                                uiAC = 0;
                                DeployOutputImage(cpOutputImage, SurfaceExists,
                                    AdjustParam, out bmpScrnNail, out uiAC, true, false, fileInfo);
                                break;
                            }

                            if (IntPtr.Zero != cpOutputImage && ret == (int)EIFReturnCode.IF_STATUS_TOO_BIG_OUTPUT_IMAGE) {
                                // 部分ごとに取得する
                                uiAC = 0;
                                DeployOutputImage(cpOutputImage, SurfaceExists,
                                    AdjustParam, out bmpScrnNail, out uiAC, true, false, fileInfo);

                                // When the parts reach the total, a remaining too-big status
                                // becomes a normal end. For example, 6,000,004 minus a
                                // 6,000,004-byte part leaves 0.
                                iRemain -= uiAC;
                                if (iRemain <= 0) {
                                    if ((int)EIFReturnCode.IF_STATUS_TOO_BIG_OUTPUT_IMAGE == ret) {
                                        ret = (int)EReturnStatus.IF_STATUS_NORMAL_END;
                                    }
                                }

                                DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");
                            }

                            i++;
                        }
                    }

            // Reached by falling through or by goto from any error above. This is the normal
            // release point for the surface, the lock and the callback.
            StopProcessing:

                if (SurfaceExists || changeSurface || m_SurfaceProcessError) {
                    // The output pointer is stored in the request before the surface is returned
                    // with returnSurface.
                    param.cpOutputImage = cpOutputImage;
                    m_clsImageProcessingManager.returnSurface(cpOutputImage, 0);
                    if (m_SurfaceProcessError) {
                        m_clsImageProcessingManager.deleteSurface();
                    }
                }


                m_funcImageFileName = string.Empty;

                DortanexPhotoProUtility.Log("***ReleaseLock***");

                // The array handle is freed only when no surface was used, since cpOutputImage
                // then points into the pinned array.
                if (!SurfaceExists) {
                    if (gch.IsAllocated) {
                        gch.Free();
                    }
                }


                DortanexPhotoProUtility.Log("returnStatus [" + ret + "]");

                // Clearing IsLockTaken here tells the finally block that this cleanup already ran,
                // so it skips its own.
                if (IsLockTaken) {
                    Monitor.Exit(m_syncObject);
                }
                m_lockTaken = IsLockTaken = false;

                if (param != null) {
                    if (ret == (int)EReturnStatus.IF_STATUS_NORMAL_END) {
                        isQuick = true;

                        // The rendered bitmap is passed only on a normal end; otherwise the
                        // callback gets null with the error status.
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, bmpScrnNail,
                            rcInputImagePixel, cpInputWorkImage, ret, param);
                    } else {
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, null,
                            rcInputImagePixel, cpInputWorkImage, ret, param);
                    }
                }

                // endRequestProcess and a collection run after every request that reaches this
                // label, successful or not.
                endRequestProcess();
                DortanexPhotoProUtility.garbageCollect();

                DortanexPhotoProUtility.Log("Thread end");
            }catch (DortanexPhotoProException expExt) {
                if (param != null) {
                    EReturnStatus eRet = DortanexPhotoProException.getReturnStatusFromExp(expExt);
                    if (ret == 0) {
                        ret = (int)eRet;
                    }
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null,
                               rcInputImagePixel, cpInputWorkImage, ret, param);
                }
            } catch (Exception clsExc) {
                // Any other exception is turned into a status through its error message ID, using
                // the same keep-ret-if-nonzero rule.
                if (param != null) {
                    E_ErrMsgID eID = DortanexPhotoProException.getErrMsgId(clsExc);
                    EReturnStatus eRet = DortanexPhotoProException.getReturnStatusFromMsgId(eID);
                    if (ret == 0) {
                        ret = (int)eRet;
                    }
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null,
                               rcInputImagePixel, cpInputWorkImage, ret, param);
                }
            }
            finally {
                // Runs only when the lock is still held, that is after the early return from
                // getInputImage or an exception thrown before StopProcessing released it. Here a
                // surface is returned only when both SurfaceExists and changeSurface are set.
                if (IsLockTaken) {

                    if (SurfaceExists) {
                        if (changeSurface) {
                            m_clsImageProcessingManager.returnSurface(cpOutputImage, 0);
                        }
                    }

                    m_funcImageFileName = string.Empty;

                    if (IsLockTaken) {
                        Monitor.Exit(m_syncObject);
                    }
                    m_lockTaken = IsLockTaken = false;

                    // As at StopProcessing, the pinned array handle is freed only when no surface
                    // holds the output.
                    if (!SurfaceExists) {
                        if (gch.IsAllocated) {
                            gch.Free();
                        }
                    }

                    endRequestProcess();

                    DortanexPhotoProUtility.garbageCollect();
                }

                // These references are cleared on every exit path.
                quarterTextureData = null;
                bmpHeader = null;
            }

            // Reached after StopProcessing or after a catch block.
            return ret; 
        }
    }
}
