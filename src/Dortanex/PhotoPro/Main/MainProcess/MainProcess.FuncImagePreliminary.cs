/*
 * Runs one preliminary-development request while holding the m_syncObject monitor. It first reads
 * version data and the colour space from the request's file info. If the request carries no input
 * image, it loads one: X3F files go through a compose pass over every frame marked Compose, and
 * other files are loaded once and may get auto-adjust values computed. When execution reaches the
 * end, the adjusted parameters are converted to a struct and passed to the image-processing
 * manager's editImage. The lock is released and m_lockTaken cleared on every exit, and exceptions
 * become a status that is reported through the request's imageEditEndCallBack.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;

namespace Dortanex.PhotoPro.Main.MainProcess;
/// <summary>
/// This is the main process 
/// </summary>
public partial class MainProcess
{
    /// <summary>
    /// Prepares the input image and runs the preliminary development
    /// </summary>
    /// <param name="param">Parameters of the image processing request</param>
    public int funcImagePreliminary(FuncImagePram param)
    {
        DortanexPhotoProUtility.Log("Thread Start");

        // lockTaken records whether Monitor.Enter got the lock; every exit path checks it before
        // Monitor.Exit and then sets it to false, so the finally block exits the monitor only when
        // no earlier path did.
        bool lockTaken = false;
        Monitor.Enter(m_syncObject, ref lockTaken);

        // Status returned to the caller, with 0 meaning success. Set to 1 for a null request, to
        // composeImage or editImage codes, or to values mapped by getReqProErrReturnStatus.
        int result = 0;
        string serialNumber = "";
        ulong fwVersion = 0;
        uint columnCount = 0;
        // Unmanaged buffers filled by getInputImage. The lens and cam buffers are freed in this
        // method only for the shutter-speed load and for compose frames after the first.
        IntPtr pCamfileData = IntPtr.Zero;
        IntPtr pLensProfileData = IntPtr.Zero;
        IntPtr pInputImage = IntPtr.Zero;
        IntPtr pPreliminaryFilename = IntPtr.Zero;
        IntPtr pCrDirInfo = IntPtr.Zero;
        IntPtr pSmsFileImage = IntPtr.Zero;
        uint uiSmsFileImageWidth = 0;
        uint uiSmsFileImageHeigth = 0;

        ImageFileInfo fileInfo = null;
        stRECT rcInputImagePixel = new stRECT();
        ClassAdjustmentParameters clsAdjustmentParameters = null;
        // The -1 edges are set here and again just before editImage, so the output rectangle
        // passed to editImage always starts from these values.
        stRECT rcOutputImagePixel = new stRECT() { left = -1, top = -1, right = -1, bottom = -1 };
        // Passed by ref to composeImage and editImage. The finally block only frees the local
        // GCHandle while this is still false.
        bool outputImageCancelFlag = false;

        uint uiImageDataType = 0;
        // Never allocated in this method; the IsAllocated check in the finally block keeps Free
        // from running on this default handle.
        GCHandle gcHandleLocalAdjustmentParam = new GCHandle();
        IntPtr pOutputImage = IntPtr.Zero;

        try
        {
            // A null request skips all work, falls through to labelErrorExit and returns 1; the
            // catch blocks also skip the callback when param is null.
            if (param == null)
            {
                result = 1;
            }
            else
            {
                // All files will be the same data type.
                fileInfo = param.fileInfo;

                // When there is only one image, the image data in ImageData is stored with undeveloped data.
                // In case of X3F_Compose, raw data for all images is stored.
                rcInputImagePixel = param.rcInputImagePixel;
                clsAdjustmentParameters = param.clsAdjustmentParameters;

                // For X3F files the per-frame data is in x3fDataList, and entry 0 supplies the
                // version data, so the list must have at least one entry.
                if (EmFileType.emX3F == fileInfo.FileType)
                {
                    checkX3FFileVersion(fileInfo.x3fDataList[0], ref serialNumber, ref fwVersion, ref columnCount);
                }
                else
                {
                    checkX3FFileVersion(fileInfo, ref serialNumber, ref fwVersion, ref columnCount);
                }

                // 階調曲線補正、不要領域カット矩形の計算には色空間の情報が必要
                // 可能であればファイルデータから情報を取得し、
                // 取得できない場合はユーザー設定のカラースペースを返す。
                if (EmFileType.emX3F == fileInfo.FileType)
                {
                    // The colour space is written onto the shared parameters before any image is
                    // loaded, so the per-frame clones made in the compose loop inherit it.
                    clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo.x3fDataList[0], clsAdjustmentParameters);
                }
                else
                {
                    clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo, clsAdjustmentParameters);
                }

                // Only the first frame handled by the compose loop is added here.
                List<StructComposeFrame> listComposeFrames = new List<StructComposeFrame>();

                #region making image

                // Input is loaded only when the request's cpInputImage is zero; otherwise this
                // region is skipped and control goes straight to the editImage call below.
                if (IntPtr.Zero == param.cpInputImage)
                {
                    m_mainProcess.RequestComposeRetry = false;
                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

                    float fShutterSpeed = 0;
                    int nComposedCnt = 1;

                    // The first loop counts the frames marked Compose and loads only the first of
                    // them to read a shutter speed. Example: with four entries where entries 1 and
                    // 3 are marked, composeCount ends at 2 and the shutter speed comes from entry
                    // 1.
                    if (EmFileType.emX3F == fileInfo.FileType)
                    {
                        int composeCount = 0;
                        for (int i = 0; i < fileInfo.x3fDataList.Count(); i++)
                        {
                            if (fileInfo.x3fDataList[i].Compose)
                            {
                                if (composeCount == 0)
                                {
                                    // A fresh parameter object is filled from the first compose
                                    // frame so that its image size and focus can be copied onto
                                    // the shared parameters after loading.
                                    ClassAdjustmentParameters inParam = new ClassAdjustmentParameters();
                                    fillAdjustParamFromFileInfo(fileInfo.x3fDataList[i], 0, ref inParam);//一回getInputImageで初期化

                                    getInputImage(fileInfo.x3fDataList[i],
                                        clsAdjustmentParameters.usWindowID, ref pInputImage, ref pLensProfileData, ref rcInputImagePixel, ref pCamfileData,
                                        ref uiImageDataType, ref pPreliminaryFilename, ref pCrDirInfo, ref pSmsFileImage, ref uiSmsFileImageWidth, ref uiSmsFileImageHeigth,
                                        false, -1);


                                    // fShutterSpeed is read from the cam data of the lowest-index
                                    // compose frame, and every composeImage call in the second
                                    // loop receives this same value.
                                    fShutterSpeed = m_mainProcess.getShutterSpeed(pCamfileData);//list[0]のシャッター速度で計算

                                    // These lens and cam buffers serve only the shutter speed; the
                                    // second loop loads its own, so they are freed here.
                                    if (IntPtr.Zero != pLensProfileData)
                                    {
                                        Marshal.FreeHGlobal(pLensProfileData);
                                        pLensProfileData = IntPtr.Zero;
                                    }

                                    if (IntPtr.Zero != pCamfileData)
                                    {
                                        Marshal.FreeHGlobal(pCamfileData);
                                        pCamfileData = IntPtr.Zero;
                                    }

                                    // Only eImageSize and eFocus are taken from inParam; nothing
                                    // else it holds is copied.
                                    clsAdjustmentParameters.eImageSize = inParam.eImageSize;
                                    clsAdjustmentParameters.eFocus = inParam.eFocus;
                                }
                                composeCount++;
                            }
                        }


                        // The second loop walks the list from last to first, so nComposedCnt 1
                        // goes to the highest-index compose frame. Example: with entries 1 and 3
                        // marked, entry 3 is frame 1 and entry 1 is frame 2.
                        for (int i = fileInfo.x3fDataList.Count() - 1; i >= 0; i--)
                        {
                            if (fileInfo.x3fDataList[i].Compose)
                            {
                                StructComposeFrame composeFrame = new StructComposeFrame();
                                //0.初期化　
                                composeFrame.cpLensInfo = IntPtr.Zero;
                                composeFrame.cpCamFile = IntPtr.Zero;
                                composeFrame.cpOutputImage = IntPtr.Zero;
                                composeFrame.cpInputImage = IntPtr.Zero;
                                composeFrame.rcInputImagePixel = new stRECT();
                                composeFrame.uiImageDataType = 0;

                                //1.構造体にデータを詰める　
                                composeFrame.imageFileInfo = fileInfo.x3fDataList[i];

                                // Each frame gets its own clone, so its shutter value and its lens
                                // and cam pointers do not overwrite the shared parameters.
                                composeFrame.clsAdjustmentParameters = clsAdjustmentParameters.clone();

                                getInputImage(fileInfo.x3fDataList[i],
                                    clsAdjustmentParameters.usWindowID, ref composeFrame.cpInputImage, ref composeFrame.cpLensInfo, ref composeFrame.rcInputImagePixel, ref composeFrame.cpCamFile,
                                    ref composeFrame.uiImageDataType, ref pPreliminaryFilename, ref pCrDirInfo, ref pSmsFileImage, ref uiSmsFileImageWidth, ref uiSmsFileImageHeigth,
                                    true, nComposedCnt);

                                //list[0]のx3fデータがAddFramesに詰めれる様にする
                                if (nComposedCnt == 1)
                                {
                                    // The first frame handled becomes the primary image: its
                                    // input, lens and cam buffers become the method-level
                                    // pointers, are attached to the shared parameters and are not
                                    // freed in this loop.
                                    listComposeFrames.Add(composeFrame);
                                    pInputImage = composeFrame.cpInputImage;
                                    pLensProfileData = composeFrame.cpLensInfo;
                                    rcInputImagePixel = composeFrame.rcInputImagePixel;
                                    pCamfileData = composeFrame.cpCamFile;
                                    uiImageDataType = composeFrame.uiImageDataType;
                                    clsAdjustmentParameters.pLensProfileData = pLensProfileData;
                                    clsAdjustmentParameters.pCamfileData = pCamfileData;
                                    fileInfo.DataFormat = fileInfo.x3fDataList[i].DataFormat;
                                    
                                }
                                System.Console.WriteLine("cpInputImage:" + pInputImage.ToString());

                                //画像違いによって合成時に異なるExp.が有る場合を想定してシャッター値を更新
                                composeFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(composeFrame.imageFileInfo);

                                composeFrame.clsAdjustmentParameters.pLensProfileData = composeFrame.cpLensInfo;
                                composeFrame.clsAdjustmentParameters.pCamfileData = composeFrame.cpCamFile;

                                composeFrame.clsAdjustmentParameters.initToneCurvePoints();
                                composeFrame.clsAdjustmentParameters.pPreliminaryFilename = pPreliminaryFilename;

                                StructAdjustmentParameters stComposeAdjustmentParameters = new StructAdjustmentParameters();

                                // The frame's cloned parameters are turned into the struct form
                                // that composeImage takes.
                                getPreparationRequestProcess(fileInfo.x3fDataList[i], ref composeFrame.clsAdjustmentParameters, ref param,
                                    ref stComposeAdjustmentParameters);


                                ClassDllCapabilityData composeCapabilityDataClass = getCapabilityDataClass(fileInfo.x3fDataList[i]);
                                // composeImage receives the total count of Compose frames and this
                                // frame's 1-based position, so it can tell intermediate frames
                                // from the last one.
                                result = m_clsImageProcessingManager.composeImage(
                                        stComposeAdjustmentParameters,
                                        composeCapabilityDataClass,
                                        composeFrame.rcInputImagePixel,
                                        getPixcelByteSize(fileInfo.x3fDataList[i], composeFrame.cpInputImage),
                                        rcOutputImagePixel,
                                        13,
                                        composeFrame.cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref outputImageCancelFlag,
                                        getCamFWVersion(fileInfo.x3fDataList[i]),
                                        (ushort)composeCount,
                                        (ushort)nComposedCnt,
                                        fShutterSpeed
                                    );

                                // For every frame after the primary, the lens and cam buffers are
                                // freed right after composeImage, since only the primary frame's
                                // pointers are used later.
                                if (1 < nComposedCnt)
                                {
                                    if (IntPtr.Zero != composeFrame.cpLensInfo)
                                    {
                                        Marshal.FreeHGlobal(composeFrame.cpLensInfo);
                                        composeFrame.cpLensInfo = IntPtr.Zero;
                                    }

                                    if (IntPtr.Zero != composeFrame.cpCamFile)
                                    {
                                        Marshal.FreeHGlobal(composeFrame.cpCamFile);
                                        composeFrame.cpCamFile = IntPtr.Zero;
                                    }
                                }

                                // Intermediate frames must return 0 and the last frame must return
                                // 2; any other value stops the loop. Example: with composeCount 3,
                                // frames 1 and 2 need 0 and frame 3 needs 2.
                                if ((composeCount != nComposedCnt && 0 != result) || (composeCount == nComposedCnt && 2 != result))
                                {
                                    break;
                                }

                                nComposedCnt++;
                                // Runs a garbage collection between frames, after each frame's
                                // managed objects are no longer needed.
                                DortanexPhotoProUtility.garbageCollect();
                            }
                        }

                        // After the compose loop only 2 counts as success. This includes the case
                        // where no entry is marked Compose: result stays 0, is mapped as an error
                        // and control jumps to labelErrorExit.
                        if (2 != result)
                        {
                            result = getReqProErrReturnStatus((EIFReturnCode)result);
                            DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");
                            goto labelErrorExit;
                        }

                    }
                    else if (EmFileType.emX3F != fileInfo.FileType)
                    {
                        // Non-X3F files are loaded once, with -1 as the last argument where the
                        // compose loop passes the frame position.
                        getInputImage(fileInfo,
                            clsAdjustmentParameters.usWindowID, ref pInputImage, ref pLensProfileData, ref rcInputImagePixel, ref pCamfileData,
                            ref uiImageDataType, ref pPreliminaryFilename, ref pCrDirInfo, ref pSmsFileImage, ref uiSmsFileImageWidth, ref uiSmsFileImageHeigth,
                            true, -1);
                        System.Console.WriteLine("cpInputImage:" + pInputImage.ToString());
                    }

                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                    // Without a preliminary filename the request returns -1 at once. The lock is
                    // released here because this return never reaches labelErrorExit, and the
                    // finally block then skips endRequestProcess because lockTaken is false.
                    if (IntPtr.Zero == pPreliminaryFilename)
                    {
                        // ParameterManager_MAUIの「setImageでは各CalcParam用の住処を」を参照。
                        // UFOXX内部エラーでrawデータが取得できなかった場合、
                        // 画像補正処理要求準備で使用している allocateCalcParam()が失敗しcalcParam=NULLを返し、
                        // calcParamを参照している setPcip()でExceptionが発生する場合がある。

                        //Release acquisition period～Release of of Exclusive delimit
                        if (lockTaken)
                        {
                            Monitor.Exit(m_syncObject);
                        }
                        m_lockTaken = lockTaken = false;

                        return -1;
                    }
                    else if (EmFileType.emX3F == fileInfo.FileType)
                    {
                        // X3F input that reaches this point has finished the compose pass, so 0 is
                        // returned here. Like the branch above, this skips editImage and
                        // endRequestProcess.
                        result = 0;

                        //Release acquisition period～Release of of Exclusive delimit
                        if (lockTaken)
                        {
                            Monitor.Exit(m_syncObject);
                        }
                        m_lockTaken = lockTaken = false;

                        return result;
                    }
                    else
                    {
                        // For RAW files the lens and cam pointers are attached only when non-zero;
                        // for other non-X3F types they are attached even when zero.
                        if ((EmFileType.emRAW == fileInfo.FileType
                            && IntPtr.Zero != pLensProfileData)
                            || (EmFileType.emRAW != fileInfo.FileType
                            && EmFileType.emX3F != fileInfo.FileType))
                        {
                            clsAdjustmentParameters.pLensProfileData = pLensProfileData;
                        }

                        if ((EmFileType.emRAW == fileInfo.FileType
                            && IntPtr.Zero != pCamfileData)
                            || (EmFileType.emRAW != fileInfo.FileType
                            && EmFileType.emX3F != fileInfo.FileType))
                        {
                            clsAdjustmentParameters.pCamfileData = pCamfileData;
                        }
                        // The auto-adjust decision starts from whether Brightness is present in
                        // the request. A RAW or X3F load without cam data, or a present CleanUp
                        // field, forces it on, and the two save modes are checked last so they
                        // always force it off.
                        bool requestAutoParam = SetAdjustmentParameters.IsFieldPresents(
                            param.clsAdjustmentParameters, EAdjustmentParameters.Brightness);
                        if ((EmFileType.emRAW == fileInfo.FileType || EmFileType.emX3F == fileInfo.FileType)
                            && IntPtr.Zero == pCamfileData)
                        {
                            requestAutoParam = true;
                        }
                        if (SetAdjustmentParameters.IsFieldPresents(
                            param.clsAdjustmentParameters, EAdjustmentParameters.CleanUp))
                        {
                            requestAutoParam = true;
                        }
                        if (clsAdjustmentParameters.uiDevelopingDesignation
                            == (uint)EmFunctionMode.ImageSave
                            || clsAdjustmentParameters.uiDevelopingDesignation
                            == (uint)EmFunctionMode.ResizeAndSave)
                        {
                            requestAutoParam = false;
                        }
                        if (requestAutoParam)
                        {
                            // When the request has no auto-adjust parameters yet, they are created
                            // as a clone of the request's adjustment parameters.
                            if (null == param.clsAutoAdjustmentParameters)
                            {
                                param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                            }

                            if ((EmFileType.emRAW == fileInfo.FileType
                                && IntPtr.Zero != pLensProfileData)
                                || (EmFileType.emRAW != fileInfo.FileType
                                && EmFileType.emX3F != fileInfo.FileType))
                            {
                                clsAdjustmentParameters.pLensProfileData = pLensProfileData;
                            }

                            if ((EmFileType.emRAW == fileInfo.FileType
                                && IntPtr.Zero != pCamfileData)
                                || (EmFileType.emRAW != fileInfo.FileType
                                && EmFileType.emX3F != fileInfo.FileType))
                            {
                                clsAdjustmentParameters.pCamfileData = pCamfileData;
                            }

                            // White balance, colour mode and duotone are saved before the
                            // auto-adjust call, which may change them, so that SingleHueCorrection
                            // can put them back.
                            EWhiteBalancePreset wbp = clsAdjustmentParameters.eWhiteBalancePreset;
                            EColorMode cm = clsAdjustmentParameters.eColorMode;
                            EColorModeDuoTone dtp = clsAdjustmentParameters.eDuoTonePreset;

                            // Computes auto-adjust values from the loaded input image, writing
                            // into both the shared parameters and the request. Any non-zero status
                            // is mapped and ends the request through labelErrorExit.
                            result = getAutoAdjustParam_1St(fileInfo, uiImageDataType, ref clsAdjustmentParameters,
                                pInputImage, ref param, param.progressBarCallBack, param.objData);
                            DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");

                            if (0 != result)
                            {
                                result = getReqProErrReturnStatus((EIFReturnCode)result);
                                DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");
                                goto labelErrorExit;
                            }

                            param.m_clsAutoAdjustmentParameters.initAutoParam();

                            // In CleanUp mode the computed auto values are copied into the shared
                            // parameters. SingleHueCorrection restores the three saved settings,
                            // and other modes keep whatever the auto-adjust call left.
                            if (EmFilterMode.CleanUp == param.filterMode)
                            {
                                // 自動調整値を選択する（300-3210）
                                param.m_clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);
                            }
                            else if (EmFilterMode.SingleHueCorrection == param.filterMode)
                            {
                                clsAdjustmentParameters.eWhiteBalancePreset = wbp;
                                clsAdjustmentParameters.eColorMode = cm;
                                clsAdjustmentParameters.eDuoTonePreset = dtp;
                            }

                            // The field-present masks are restored from their Org copies, so
                            // fields marked during auto-adjust are not carried into the editImage
                            // request.
                            clsAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
                            clsAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
                            clsAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
                            clsAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
                            clsAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
                            clsAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

                            // The output size is computed from the input rectangle's right and
                            // bottom only for Development and FilterEffect; other modes keep their
                            // current size.
                            if (clsAdjustmentParameters.uiDevelopingDesignation == (uint)EmFunctionMode.Development
                                || clsAdjustmentParameters.uiDevelopingDesignation == (uint)EmFunctionMode.FilterEffect)
                            {
                                calcOutputWidthAndHeight(rcInputImagePixel.right, rcInputImagePixel.bottom, ref clsAdjustmentParameters);
                            }
                        }
                        else if (param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EmFunctionMode.ImageSave
                            || param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EmFunctionMode.ResizeAndSave)
                        {
                            // 画像調整保存の場合のみ、getInputImageの時点で取得したファイル情報を使用する。
                            setSaveImageParam(uiImageDataType, fileInfo, ref clsAdjustmentParameters, ref pInputImage);
                        }
                    }
                }
                #endregion making image

               
                rcOutputImagePixel.left = -1;
                rcOutputImagePixel.top = -1;
                rcOutputImagePixel.right = -1;
                rcOutputImagePixel.bottom = -1;


                // The preliminary filename and tone-curve points must be set before the conversion
                // below, which builds the struct from these parameters.
                clsAdjustmentParameters.pPreliminaryFilename = pPreliminaryFilename;
                clsAdjustmentParameters.initToneCurvePoints();

                StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();

                getPreparationRequestProcess(fileInfo, ref clsAdjustmentParameters, ref param,
                    ref stAdjustmentParameters);

                ushort callBackFunction = 0;

                ClassDllCapabilityData capabilityDataClass = getCapabilityDataClass(param.fileInfo);
                // Only logs a cam-data pointer that differs from m_pLastCamFile; this has no
                // effect on processing.
                if (m_pLastCamFile != stAdjustmentParameters.pCamfileData)
                {
                    DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile.ToString()
                         + " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData.ToString());
                }

                // editImage runs on pInputImage with the struct parameters and returns its output
                // buffer through pOutputImage.
                result = m_clsImageProcessingManager.editImage(
                        ref stAdjustmentParameters,
                        capabilityDataClass,
                        rcInputImagePixel,
                        getPixcelByteSize(fileInfo, pInputImage),
                        rcOutputImagePixel,
                        13,
                        pInputImage,
                        param.progressBarCallBack,
                        param.objData,
                        ref pOutputImage,
                        ref outputImageCancelFlag,
                        getCamFWVersion(fileInfo),
                        callBackFunction
                    );

                DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");
                System.Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ 事前現像RequestProcess終了 return status:{result}");

                // Both 0 and 3 are accepted as results; any other code shows the DLL-error message
                // and is mapped by getReqProErrReturnStatus.
                if (0 != result && 3 != result)
                {
                    ExceptionMsgBoxShowIF(result, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                    result = getReqProErrReturnStatus((EIFReturnCode)result);
                }

                DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");
            }

            // Reached both by falling through and through the error gotos. The lock is released
            // first, a garbage collection runs only on success with a non-null request, and
            // endRequestProcess is called on every path that gets here.
            labelErrorExit:;
            // ※このロック解除はこれ以降処理を記載しない事
            //Release acquisition period～Release of of Exclusive delimit
            DortanexPhotoProUtility.Log("***ReleaseLock***");
            DortanexPhotoProUtility.Log("returnStatus [" + result.ToString() + "]");
            if (lockTaken)
            {
                Monitor.Exit(m_syncObject);
            }
            m_lockTaken = lockTaken = false;

            if (null != param && 0 == result)
            {
                DortanexPhotoProUtility.garbageCollect();
            }
            // 応答値の取得
            endRequestProcess();

            DortanexPhotoProUtility.garbageCollect();

            DortanexPhotoProUtility.Log("Thread end");
        }
        catch (DortanexPhotoProException spException)
        {
            // A non-zero status set before the exception is kept; only a 0 status is replaced by
            // the status mapped from the exception. The callback then gets the current buffers
            // with null as its third argument.
            if (null != param)
            {
                EReturnStatus ret = DortanexPhotoProException.getReturnStatusFromExp(spException);
                if (0 == result)
                {
                    result = (int)ret;
                }
                param.imageEditEndCallBack(pInputImage, pLensProfileData, null, rcInputImagePixel,
                    pCamfileData, result, param);
            }

        }
        catch (Exception ex)
        {
            if (null != param)
            {
                // Other exceptions are mapped through their message id, with the same rule for
                // keeping an earlier non-zero status.
                EReturnStatus ret = DortanexPhotoProException.getReturnStatusFromMsgId(DortanexPhotoProException.getErrMsgId(ex));
                if (0 == result)
                {
                    result = (int)ret;
                }
                param.imageEditEndCallBack(pInputImage, pLensProfileData, null, rcInputImagePixel,
                    pCamfileData, result, param);
            }
        }
        finally
        {
            // lockTaken is still true only when an exception was thrown before the lock was
            // released. In that case this block exits the monitor and calls endRequestProcess;
            // after a normal exit it does nothing.
            if (lockTaken == true)
            {
                if (lockTaken)
                {
                    Monitor.Exit(m_syncObject);
                }
                m_lockTaken = lockTaken = false;

                if (outputImageCancelFlag == false && gcHandleLocalAdjustmentParam.IsAllocated)
                {
                    gcHandleLocalAdjustmentParam.Free();
                }
                endRequestProcess();
                DortanexPhotoProUtility.garbageCollect();
            }

        }
        // Returns the last status, including any status set from an exception in the catch blocks.
        return result;
    }
}
