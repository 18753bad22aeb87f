/*
 * Runs one image-edit request under a shared lock and reports the outcome through the caller's end
 * callback. It reads the file's version and format, frees engine memory on a window change, and
 * then either builds the input image or reuses the caller's buffers. For a multi-shot set,
 * building the input means composing each marked frame. It then settles the parameters through
 * automatic, picker or saved detailed settings. Next it sizes the output, prepares a pinned buffer
 * or an engine surface, runs the quick or full edit, keeps fetching data after a stopped edit, and
 * deploys the bitmap. Fields kept between calls, such as the last window ID, the saved parameters
 * and the previous mode, shape later requests.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Threading;
using System.Drawing;
using Microsoft.Win32;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Common.Resource;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// メインプロセスクラス
    /// </summary>
    public partial class MainProcess
    {
        /// <summary>
        /// 画像編集初期化パラメータを設定する
        /// - Tread処理用主要処理部分
        /// </summary>
        /// <param name="param">パラメータ</param>
        public int funcImage(FuncImagePram param)
        {

            // Console timestamp at entry. It pairs with the console traces around getInputImage
            // and around the engine call, so console output shows where the time of one request
            // goes.
            Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★★★★★★★★★★★★★★ start funcImage:" + param.fileInfo.FileName);

            // Marks the start of the worker run in the log. "Thread end" at the bottom is written
            // only on the normal path; the catch blocks write no end marker.
            DortanexPhotoProUtility.Log("Thread Start", false);

            // Any running preliminary work is stopped before this thread waits for the lock, so
            // the lock is free to be taken here.
            preliminaryStop(true, true, false);

            // Starts false so that if Monitor.Enter throws before the lock is acquired, neither
            // the normal release nor the finally block calls Monitor.Exit.
            bool lockTaken = false;
            // The lock is taken with the ref-flag form of Monitor.Enter, so lockTaken is true only
            // when the lock is really held. The finally block relies on that flag to decide
            // whether cleanup still has to run.
            Monitor.Enter(m_syncObject, ref lockTaken);
            // The member copy lets other code see whether an edit currently holds the lock. It
            // must be cleared every time the lock is released.
            m_lockTaken = lockTaken;

            // This is a snapshot taken before any later step rewrites the caller's parameters.
            m_CurrentAdjustParam = param.clsAdjustmentParameters.clone();

            // Zero doubles as the "no status set yet" marker for the catch blocks, which replace
            // only a zero status with one derived from the exception. The compose loops also
            // compare it against 0 and 2.
            int returnStatus = 0;

            // Set only on the Standard-mode Auto button path, and only for the listed format
            // ranges. The zoom branch reads it once to clear the original-size flags and then
            // resets it.
            bool isAutoAdjust = false;

            // These three values are filled by checkX3FFileVersion from the file, or from the
            // set's first member. They select the capability data on a window change and are
            // passed unchanged to getOutputImageSize.
            string ImageTypeStr = "";
            ulong ProcessVersion = 0;
            uint DataFormat = 0;

            // Native buffers produced by getInputImage, or taken from the caller when no input is
            // built. This method frees lens and cam-file buffers only for the first-pass start
            // frame and for compose frames after the first; the rest are handed to the end
            // callback.
            IntPtr cpInputImage = IntPtr.Zero;
            IntPtr cpLensInfo = IntPtr.Zero;
            IntPtr cpPreliminaryFileName = IntPtr.Zero;
            IntPtr cpPreviewLensInfo = IntPtr.Zero;
            IntPtr cpRawDataExternalProcessing = IntPtr.Zero;
            // Holds the cam-file buffer. It is the value stored into pCamfileData, read for the
            // start frame's shutter speed, and checked for zero to force automatic adjustment on
            // JPEG and X3F input.
            IntPtr pInputImageSizeInfo = IntPtr.Zero;
            // Allocated only on the surface path. The surface call reads the flag word in it and
            // may rewrite it, and save modes read it back afterwards.
            IntPtr pInternalExternalFlag = IntPtr.Zero;

            uint originalWidth = 0, originalHeight = 0;

            // Filled by DeployOutputImage. The end callback receives it only when the final status
            // is success; every other outcome passes null.
            Bitmap processedImage = null;
            ImageFileInfo fileInfo = null;

            // Its right and bottom are later used directly as the image width and height, for the
            // save-size default and for calcOutputWidthAndHeight.
            stRECT rcInputImage = new stRECT();
            ClassAdjustmentParameters csAdjustmentParameters = null;

            // Remains -1 on all sides unless the request is an ROI update, where it takes the
            // loupe-lock rectangle. The compose and edit calls receive it as their edit region.
            stRECT rcEditRegionSize = new stRECT(-1, -1, -1, -1);

            // When true, the output is deployed in lock-release mode and the buffer goes back
            // through returnSurface after the loop even if no surface flag is set. Save modes on
            // the surface path set it, and a 48-bit save result sets it for one deploy.
            bool releaseLocg = false;
            // Flag word written into the native cell before getSurface. Bits 16 to 23 carry a
            // 1-based index into the surface size table.
            uint editSizeTableNO = 0;

            // The first pointer is a native cell into which getSurface writes the surface address.
            // The second is the output buffer actually handed to the engine: either the pinned
            // managed array or that surface address.
            IntPtr cppbMaskGenarateParam_Org = IntPtr.Zero;
            IntPtr pMaskGenerateParam = IntPtr.Zero;

            // A default GCHandle reports IsAllocated as false. The frees at the end therefore
            // check IsAllocated, because only the managed-buffer path ever pins.
            GCHandle pin = new GCHandle();

            // Passed by ref to composeImage and to every editImage call, so the engine calls can
            // change it. It decides whether returnSurface runs and whether the pinned handle is
            // freed.
            bool isIfSurface = false;

            try
            {
                // With a null param the method reports BadParameter. The end callback is skipped,
                // because every callback call checks param for null first.
                if (param == null)
                {
                    returnStatus = (int)EReturnStatus.BadParameter;
                }
                else
                {
                    // This loop runs only once. Each break inside it jumps straight to the shared
                    // surface, pin and lock release below, so no step may return directly from
                    // inside the loop.
                    do
                    {
                        // The lock is already held before the try block. This marker pairs with
                        // ReleaseLock after the loop in the log.
                        DortanexPhotoProUtility.Log("***GetLock***", false);

                        // Holds the file name while the request runs. It is cleared to empty
                        // before the lock is released, on both the normal path and the finally
                        // path.
                        m_funcImageFileName = param.fileInfo.FileName;
                        // fileInfo and csAdjustmentParameters are declared with null initialisers,
                        // so they are reference types. The assignments below share the caller's
                        // objects, and writes such as the designation fallback, eColorSpace and
                        // DataFormat land in param's objects too. That holds until
                        // csAdjustmentParameters is replaced by a clone on the Standard auto path.
                        fileInfo = param.fileInfo;
                        // The caller's input rectangle is used as is unless an input image is
                        // built below, in which case getInputImage overwrites it.
                        rcInputImage = param.rcInputImagePixel;
                        csAdjustmentParameters = param.clsAdjustmentParameters;

                        // For a multi-shot set, the version data is read from the first member
                        // file, not from the set itself.
                        if (fileInfo.FileType == EmFileType.X3F)
                        {
                            // The first member is read here without a count check, and again later
                            // for the colour space and firmware version. An X3F set is therefore
                            // expected to hold at least one member file.
                            checkX3FFileVersion(fileInfo.x3fDataList[0], ref ImageTypeStr, ref ProcessVersion, ref DataFormat);
                        }
                        else
                        {
                            checkX3FFileVersion(fileInfo, ref ImageTypeStr, ref ProcessVersion, ref DataFormat);
                        }

                        // A DataFormat of zero means the format has not been read yet. Several
                        // branches below compare DataFormat against ranges, so it has to be filled
                        // in first.
                        if (EmFileType.JPEG == fileInfo.FileType && fileInfo.DataFormat == 0)
                        {
                            // The call's return value is not used. Everything that follows reads
                            // the format from fileInfo.DataFormat.
                            m_mainProcess.getInputImageDataformat(fileInfo);
                        }

                        // Quick display is not run on a newly selected window. The designation
                        // falls back to the one saved from the last detailed edit.
                        if (m_usLastProcessedWindowID != csAdjustmentParameters.usWindowID
                          && (uint)EAdjustmentDesignation.Quick_Display_mode == csAdjustmentParameters.uiDevelopingDesignation)
                        {
                            csAdjustmentParameters.uiDevelopingDesignation = m_pretAdjustParam.uiDevelopingDesignation;
                        }

                        // Window ID 0 never triggers the switch. The engine memory of the previous
                        // window is released before this request uses it.
                        if (m_usLastProcessedWindowID != csAdjustmentParameters.usWindowID && csAdjustmentParameters.usWindowID != 0)
                        {
                            DortanexPhotoProUtility.Log("usWindowID change from:" + m_usLastProcessedWindowID + " to:" + csAdjustmentParameters.usWindowID + " So call freeDLLMemory()", false);

                            // Capability data for the incoming file is chosen from the loaded list
                            // using the version data read above, the file's firmware version and
                            // its image limit status. The previous window's data is looked up by
                            // its ID instead.
                            ClassDllCapabilityData changeCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, DataFormat, ImageTypeStr, ProcessVersion, getCamFWVersion(fileInfo), fileInfo.getImageLimitStatus());
                            ClassDllCapabilityData lastCapabilityData = getCapabilityClassFromWindowID(m_usLastProcessedWindowID);

                            //共通クラスが存在する場合は、DLLのメモリを解の前に開放
                            if (lastCapabilityData != null && 0x0003000000000000UL <= lastCapabilityData.ulProcessVersion && lastCapabilityData.ulProcessVersion < 0xFFFE000000000000UL)
                            {
                                finalizeEditImageMain(lastCapabilityData, false, (ushort)m_usLastProcessedWindowID, E_FREE_DLL.KIND_0); //DLLチェンジ時の開放処理
                            }
                            // Runs on every window change, after the optional KIND_0 call. It uses
                            // the incoming file's capability data together with the old window ID.
                            finalizeEditImageMain(changeCapabilityData, false, (ushort)m_usLastProcessedWindowID, E_FREE_DLL.KIND_4);//DLLのメモリ開放処理

                            // Marking UpdateRectImage here forces the automatic adjustment further
                            // down for the new window.
                            SetAdjustmentParameters.SetFieldPresents(csAdjustmentParameters, (long)EAdjustmentParameters.Division_UpdateRectImage);

                            // The new window ID is recorded only after both release calls, because
                            // they are given the old ID.
                            m_usLastProcessedWindowID = csAdjustmentParameters.usWindowID;

                            // For an X3F set the set-level DataFormat may still be 0 at this
                            // point, because it is copied from frame 1 or read only later. In that
                            // case no case below matches and the sensor model stays unchanged.
                            if (fileInfo.FileType == EmFileType.JPEG || fileInfo.FileType == EmFileType.X3F)
                            {

                                // The sensor model follows the data format only for the listed
                                // formats. Any other format keeps its current model.
                                switch (fileInfo.DataFormat)
                                {
                                    case (uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8:
                                    case (uint)E_X3F_DATA_FORMAT.DP2MQ_LINEAR_8:
                                        csAdjustmentParameters.eSensorModel = ESensorModel.DP2Merrill;
                                        break;
                                    case (uint)E_X3F_DATA_FORMAT.DP3M_LINEAR_8:
                                    case (uint)E_X3F_DATA_FORMAT.DP3M_LINEAR_12:
                                        csAdjustmentParameters.eSensorModel = ESensorModel.DP3Merrill;
                                        break;
                                    case (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINEAR_12:
                                    case (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16:
                                    case (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12:
                                    case (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16:
                                        csAdjustmentParameters.eSensorModel = ESensorModel.SDQuattro;
                                        break;
                                }
                            }

                        }
                        else if (m_usLastProcessedWindowID == csAdjustmentParameters.usWindowID)
                        {
                            // A save request on the same window clears UpdateRectImage, so a save
                            // does not trigger a rectangle update or an auto pass.
                            if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB16_Image_MODE
                              || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB32_Image_MODE
                              || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE
                              || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE)
                            {
                                SetAdjustmentParameters.ReSetFieldPresents(csAdjustmentParameters, EAdjustmentParameters.Division_UpdateRectImage);
                            }
                        }

                        // For a set, the colour space is derived from the first member file, as
                        // the version data was. The result overwrites eColorSpace on the shared
                        // parameter object.
                        if (fileInfo.FileType == EmFileType.X3F)
                        {
                            csAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo.x3fDataList[0], csAdjustmentParameters);
                        }
                        else
                        {
                            csAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo, csAdjustmentParameters);
                        }

                        DortanexPhotoProUtility.Log("*************** WindowsID:" + param.clsAdjustmentParameters.usWindowID + " fileName:" + m_funcImageFileName, false);

                        // Receives only frame 1 of a compose pass; later frames are not added.
                        List<StructComposeFrame> stComposeFrames = new List<StructComposeFrame>();

                        //入力画像の作成
                        if (IntPtr.Zero == param.cpInputImage || isEditPrint)
                        {
                            // The compose-retry request is cleared before a fresh input build.
                            m_mainProcess.RequestComposeRetry = false;

                            // Filled by getInputImage. It is passed on to the automatic adjustment
                            // call and to setSaveImageParam.
                            uint imageDataType = 0;
                            DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

                            // The shutter speed of the first Compose frame in list order. It is
                            // passed unchanged to every composeImage call, even though frames are
                            // composed in reverse order.
                            float DediShutterSpeed = 0.0f;

                            // 1-based position within the backward compose pass. Together with
                            // composeCount it tells composeImage which frame is the last one.
                            int id = 1;
                            // 作成元ファイル群分ループ
                            if (fileInfo.FileType == EmFileType.X3F && !isEditPrint)
                            {
                                // The first pass only counts the frames marked Compose. For the
                                // first such frame it also loads the input, the shutter speed and
                                // the size and focus settings. The count is needed because the
                                // engine is told the total frame count on every compose call.
                                int composeCount = 0;
                                for (int i1 = 0; i1 < fileInfo.x3fDataList.Count(); ++i1)
                                {
                                    if (fileInfo.x3fDataList[i1].Compose)
                                    {
                                        if (0 == composeCount)
                                        {
                                            // A fresh parameter set is filled from the frame's
                                            // file info only to read its image size and focus;
                                            // nothing else from it is kept.
                                            ClassAdjustmentParameters adjParamX3I = new ClassAdjustmentParameters();

                                            fillAdjustParamFromFileInfo(fileInfo.x3fDataList[i1], 0, ref adjParamX3I);

                                            // The trailing -1 is the frame id argument; the
                                            // backward pass passes its running id instead. The
                                            // input pointer loaded here is later overwritten by
                                            // frame 1's input.
                                            getInputImage(fileInfo.x3fDataList[i1], csAdjustmentParameters.usWindowID, ref cpInputImage, ref cpLensInfo, ref rcInputImage, ref pInputImageSizeInfo, ref imageDataType, ref cpPreliminaryFileName, ref cpPreviewLensInfo, ref cpRawDataExternalProcessing, ref originalWidth, ref originalHeight, false, -1);

                                            // 開始画像のシャッタースピード取得
                                            DediShutterSpeed = m_mainProcess.getShutterSpeed(pInputImageSizeInfo);
                                            // These lens and camfile buffers serve only the shutter speed; the
                                            // second pass loads its own, so they are freed here.
                                            if (IntPtr.Zero != cpLensInfo)
                                            {
                                                // Each pointer is zeroed after FreeHGlobal, so a
                                                // later zero check does not free it twice and the
                                                // backward pass starts from empty slots.
                                                Marshal.FreeHGlobal(cpLensInfo);
                                                cpLensInfo = IntPtr.Zero;
                                            }
                                            if (IntPtr.Zero != pInputImageSizeInfo)
                                            {
                                                Marshal.FreeHGlobal(pInputImageSizeInfo);
                                                pInputImageSizeInfo = IntPtr.Zero;
                                            }

                                            //詳細画像修正用画像サイズ取得用
                                            csAdjustmentParameters.eImageSize = adjParamX3I.eImageSize;
                                            csAdjustmentParameters.eFocus = adjParamX3I.eFocus;
                                        }
                                        // For example, five member files with Compose set on the
                                        // second, third and fifth give composeCount 3, and the
                                        // second file is the start frame that supplies the shutter
                                        // speed, size and focus.
                                        ++composeCount;
                                    }
                                }

                                // The second pass walks the list backwards, so id 1 is the last
                                // Compose frame in list order. That frame's buffers become the
                                // main input image.
                                for (int i2 = fileInfo.x3fDataList.Count() - 1; i2 >= 0; --i2)
                                {
                                    // With the same five files, this pass visits the fifth, third
                                    // and second files with id 1, 2 and 3. The fifth file's
                                    // buffers then become the main input.
                                    if (fileInfo.x3fDataList[i2].Compose)
                                    {
                                        // Every pointer slot starts at zero, so the frees after
                                        // composing only touch buffers that getInputImage actually
                                        // returned.
                                        StructComposeFrame cFrameComposeFrame = new StructComposeFrame();

                                        cFrameComposeFrame.cpLensInfo = IntPtr.Zero;
                                        cFrameComposeFrame.cpCamFile = IntPtr.Zero;
                                        cFrameComposeFrame.cpOutputImage = IntPtr.Zero;
                                        cFrameComposeFrame.cpInputImage = IntPtr.Zero;
                                        cFrameComposeFrame.rcInputImagePixel = new stRECT();
                                        cFrameComposeFrame.uiImageDataType = 0;
                                        cFrameComposeFrame.imageFileInfo = fileInfo.x3fDataList[i2];
                                        // Each frame gets its own clone, so the per-frame shutter
                                        // speed, lens, cam-file and tone-curve changes below do
                                        // not alter the shared working parameters.
                                        cFrameComposeFrame.clsAdjustmentParameters = csAdjustmentParameters.clone();

                                        // 画像作成元ラインイメージデータの取得
                                        getInputImage(fileInfo.x3fDataList[i2], csAdjustmentParameters.usWindowID, ref cFrameComposeFrame.cpInputImage, ref cFrameComposeFrame.cpLensInfo, ref cFrameComposeFrame.rcInputImagePixel, ref cFrameComposeFrame.cpCamFile, ref cFrameComposeFrame.uiImageDataType, ref cpPreliminaryFileName, ref cpPreviewLensInfo, ref cpRawDataExternalProcessing, ref originalWidth, ref originalHeight, false, id);

                                        // Only frame 1 is kept. Its lens, cam-file and input
                                        // pointers become the working input for the final edit.
                                        if (id == 1)
                                        {
                                            // Frame 1 stays in the list, and its buffers are not
                                            // freed in this loop. They remain in use for the final
                                            // edit and are handed to the end callback.
                                            stComposeFrames.Add(cFrameComposeFrame);

                                            cpInputImage = cFrameComposeFrame.cpInputImage;

                                            cpLensInfo = cFrameComposeFrame.cpLensInfo;

                                            rcInputImage = cFrameComposeFrame.rcInputImagePixel;

                                            pInputImageSizeInfo = cFrameComposeFrame.cpCamFile;

                                            imageDataType = cFrameComposeFrame.uiImageDataType;

                                            // The working parameters now refer to frame 1's lens
                                            // and cam-file buffers. The JPEG and other-type
                                            // assignments after the build skip X3F, so these
                                            // remain in place.
                                            csAdjustmentParameters.pLensProfileData = cpLensInfo;
                                            csAdjustmentParameters.pCamfileData = pInputImageSizeInfo;

                                            // The set's DataFormat is copied from frame 1, after
                                            // reading it if it was still zero.
                                            if (fileInfo.x3fDataList[i2].DataFormat == 0)
                                            {
                                                m_mainProcess.getInputImageDataformat(fileInfo.x3fDataList[i2]);
                                            }

                                            fileInfo.DataFormat = fileInfo.x3fDataList[i2].DataFormat;
                                        }

                                        Console.WriteLine("cpInputImage:" + cpInputImage);

                                        // Each frame carries its own shutter speed, lens data and
                                        // cam-file data, so the engine can weight the frames
                                        // individually.
                                        cFrameComposeFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(cFrameComposeFrame.imageFileInfo);
                                        cFrameComposeFrame.clsAdjustmentParameters.pLensProfileData = cFrameComposeFrame.cpLensInfo;
                                        cFrameComposeFrame.clsAdjustmentParameters.pCamfileData = cFrameComposeFrame.cpCamFile;

                                        // The tone-curve points are initialised before the frame's
                                        // class data is turned into the engine struct, mirroring
                                        // the order used for the main request further down.
                                        cFrameComposeFrame.clsAdjustmentParameters.initToneCurvePoints();

                                        StructAdjustmentParameters cFrameStAdjustmentParameters = new StructAdjustmentParameters();

                                        // Set only when getInputImage returned a preview file
                                        // name. In that case the loop stops after the first frame
                                        // with status 2.
                                        if (cpPreliminaryFileName != IntPtr.Zero)
                                        {
                                            cFrameComposeFrame.clsAdjustmentParameters.pPreliminaryFilename = cpPreliminaryFileName;
                                        }

                                        // The request struct is built from this frame's own file
                                        // info, not from the set.
                                        getPreparationRequestProcess(fileInfo.x3fDataList[i2], ref cFrameComposeFrame.clsAdjustmentParameters, ref param, ref cFrameStAdjustmentParameters);
                                        // Capability data is looked up per member file, so each
                                        // frame is composed with the data that matches its own
                                        // file.
                                        ClassDllCapabilityData cFrameCapabilityData = getCapabilityDataClass(fileInfo.x3fDataList[i2]);

                                        // The engine receives the total number of Compose frames,
                                        // this frame's 1-based id and the start frame's shutter
                                        // speed. isIfSurface is passed by ref and may be changed
                                        // by the call.
                                        returnStatus = m_clsImageProcessingManager.composeImage(
                                            cFrameStAdjustmentParameters,
                                            cFrameCapabilityData,
                                            cFrameComposeFrame.rcInputImagePixel,
                                            getPixcelByteSize(fileInfo.x3fDataList[i2], cFrameComposeFrame.cpInputImage),
                                            rcEditRegionSize,
                                            csAdjustmentParameters.uiDevelopingDesignation,
                                            cFrameComposeFrame.cpInputImage,
                                            param.progressBarCallBack,
                                            param.objData,
                                            ref isIfSurface,
                                            getCamFWVersion(fileInfo.x3fDataList[i2]),
                                            (ushort)composeCount,
                                            (ushort)id,
                                            DediShutterSpeed
                                            );

                                        // Lens and cam-file buffers of frames after the first are
                                        // freed right after composing, so only frame 1's buffers
                                        // survive past the loop. Those are still referenced by
                                        // csAdjustmentParameters.
                                        if (id > 1)
                                        {
                                            if (IntPtr.Zero != cFrameComposeFrame.cpLensInfo)
                                            {
                                                Marshal.FreeHGlobal(cFrameComposeFrame.cpLensInfo);
                                                cFrameComposeFrame.cpLensInfo = IntPtr.Zero;
                                            }
                                            if (IntPtr.Zero != cFrameComposeFrame.cpCamFile)
                                            {
                                                Marshal.FreeHGlobal(cFrameComposeFrame.cpCamFile);
                                                cFrameComposeFrame.cpCamFile = IntPtr.Zero;
                                            }
                                        }

                                        //中止判定
                                        if (((composeCount != id) && (returnStatus != 0)) || ((composeCount == id) && (2 != returnStatus)))
                                        {
                                            // For example, with composeCount 3, frames 1 and 2
                                            // must return 0 for the loop to continue, and frame 3
                                            // must return 2. If frame 2 returns 2 or frame 3
                                            // returns 0, the loop stops, and the check after the
                                            // loop maps that status to an error.
                                            break;
                                        }
                                        //プレビュー結果取得時は、１枚目キャンセルで抜ける
                                        if (cpPreliminaryFileName != IntPtr.Zero)
                                        {
                                            // Setting 2 makes the post-loop check accept the early
                                            // stop as a completed compose, so a preview request
                                            // goes on to the edit with frame 1 alone.
                                            returnStatus = 2;
                                            break;
                                        }

                                        // The id is advanced only when the frame passed the stop
                                        // check, so a break leaves id at the failing frame.
                                        ++id;
                                        // A collection runs after each frame because every frame
                                        // loads a full image into memory.
                                        DortanexPhotoProUtility.garbageCollect();
                                    }
                                }

                                // Status 2 marks a completed compose. Anything else is mapped to
                                // an error status and the request ends.
                                if (2 != returnStatus)
                                {
                                    // If no member file has Compose set, neither loop does any
                                    // work and returnStatus is still 0, so the request also ends
                                    // here through the error mapping.
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // The break leaves the single-pass do loop, and control goes
                                    // to the surface, pin and lock release after it.
                                    break;
                                }
                            }
                            else
                            {
                                if (fileInfo.FileType != EmFileType.X3F)
                                {
                                    // 画像作成元ラインイメージデータの取得
                                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ getInputImage start");
                                    // For types other than X3F the whole file is loaded in one
                                    // call with frame id -1. The call fills the input, lens and
                                    // cam-file pointers, the rectangle and the image data type.
                                    getInputImage(fileInfo, csAdjustmentParameters.usWindowID, ref cpInputImage, ref cpLensInfo, ref rcInputImage, ref pInputImageSizeInfo, ref imageDataType, ref cpPreliminaryFileName, ref cpPreviewLensInfo, ref cpRawDataExternalProcessing, ref originalWidth, ref originalHeight, false, -1);
                                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ getInputImage   end");
                                    Console.WriteLine("cpInputImage:" + cpInputImage);
                                }
                            }
                            DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                            // A save request without an output size takes the full input
                            // rectangle. The value is cast to ushort, so dimensions over 65535
                            // wrap.
                            if ((0 == csAdjustmentParameters.usWidth) || (0 == csAdjustmentParameters.usHeight))
                            {
                                if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB16_Image_MODE
                                  || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB32_Image_MODE
                                  || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE
                                  || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE)
                                {
                                    // For example, a 6000 by 4000 input gives usWidth 6000 and
                                    // usHeight 4000, while a width of 70000 would become 4464.
                                    csAdjustmentParameters.usWidth = (ushort)(rcInputImage.right);
                                    csAdjustmentParameters.usHeight = (ushort)(rcInputImage.bottom);
                                }
                            }

                            // For JPEG, lens data replaces the current pointer only when it
                            // exists. For any type other than JPEG and X3F it always replaces it.
                            // X3F already set it from frame 1.
                            if ((fileInfo.FileType == EmFileType.JPEG && cpLensInfo != IntPtr.Zero) || (EmFileType.JPEG != fileInfo.FileType && fileInfo.FileType != EmFileType.X3F))
                            {
                                csAdjustmentParameters.pLensProfileData = cpLensInfo;
                            }

                            if ((fileInfo.FileType == EmFileType.JPEG && pInputImageSizeInfo != IntPtr.Zero) || (EmFileType.JPEG != fileInfo.FileType && fileInfo.FileType != EmFileType.X3F))
                            {
                                csAdjustmentParameters.pCamfileData = pInputImageSizeInfo;
                            }

                            bool isAuto;
                            // The flag starts from the caller's Auto setting. The checks below can
                            // only turn it on, except for the two save modes, which turn it off;
                            // those run last, so they win.
                            isAuto = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.Division_Auto_Adjustment_Parameter);

                            // A JPEG or X3F without cam-file data always goes through automatic
                            // adjustment.
                            if (fileInfo.FileType == EmFileType.JPEG || fileInfo.FileType == EmFileType.X3F)
                            {
                                if (pInputImageSizeInfo == IntPtr.Zero)
                                {
                                    isAuto = true;
                                }
                            }

                            // UpdateRectImage is set on a window change at the top and cleared for
                            // same-window saves, so a newly selected window always gets an
                            // automatic pass here unless it is one of the two save modes.
                            if (SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.Division_UpdateRectImage))
                            {
                                isAuto = true;
                            }

                            // These two save modes never run automatic adjustment, whatever the
                            // file type.
                            if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE
                              || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE)
                            {
                                if (fileInfo.FileType == EmFileType.X3F)
                                {
                                    isAuto = false;
                                }
                                else
                                {
                                    isAuto = false;
                                }
                            }

                            // Automatic adjustment runs on the freshly built input. Its failure
                            // ends the request, and its results are merged according to the filter
                            // mode.
                            if (isAuto)
                            {
                                // The auto parameter set is created on first use as a copy of the
                                // current adjustment parameters.
                                if (null == param.clsAutoAdjustmentParameters)
                                {
                                    // Once created, the auto parameter set is reused on later
                                    // requests; only a null set is replaced by a fresh clone here.
                                    param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                                }

                                if ((fileInfo.FileType == EmFileType.JPEG && cpLensInfo != IntPtr.Zero) || (EmFileType.JPEG != fileInfo.FileType && fileInfo.FileType != EmFileType.X3F))
                                {
                                    csAdjustmentParameters.pLensProfileData = cpLensInfo;
                                }

                                if ((fileInfo.FileType == EmFileType.JPEG && pInputImageSizeInfo != IntPtr.Zero) || (EmFileType.JPEG != fileInfo.FileType && fileInfo.FileType != EmFileType.X3F))
                                {
                                    csAdjustmentParameters.pCamfileData = pInputImageSizeInfo;
                                }

                                // The white balance, colour mode and duotone preset are saved here
                                // because the auto pass may overwrite them. SUP mode restores them
                                // afterwards.
                                EWhiteBalancePreset eWhiteBalancePreset = csAdjustmentParameters.eWhiteBalancePreset;
                                EColorMode eColorMode = csAdjustmentParameters.eColorMode;
                                EColorModeDuoTone eDuoTonePreset = csAdjustmentParameters.eDuoTonePreset;

                                // The built input buffer and its image data type are used here.
                                // csAdjustmentParameters is passed by ref, so the call may replace
                                // or rewrite the working set.
                                returnStatus = getAutoAdjustParam_1St(fileInfo, imageDataType, ref csAdjustmentParameters, cpInputImage, ref param, param.progressBarCallBack, param.objData);

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                if ((int)EIFReturnCode.Success != returnStatus)
                                {
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // Leaves the loop before any output is sized or rendered. The
                                    // built buffers still reach the end callback as pointers.
                                    break;
                                }

                                // The auto results are reset and then, in Standard mode only,
                                // copied back into the working parameters.
                                param.m_clsAutoAdjustmentParameters.initAutoParam();

                                // Standard copies the auto results into the working set, and SUP
                                // restores the three presets saved above. In any other mode the
                                // working set keeps whatever the auto pass left in it.
                                if (EmFilterMode.Standard == param.filterMode)
                                {
                                    param.m_clsAutoAdjustmentParameters.copyAutoParam(ref csAdjustmentParameters);
                                    // For the listed format ranges, full-rect and RGBD updates
                                    // switch to the SDQ variants of those designations.
                                    if ((param.filterMode == EmFilterMode.Standard) && ((uint)EAdjustmentDesignation.UPDATE_ALL_RECT == csAdjustmentParameters.uiDevelopingDesignation || (uint)EAdjustmentDesignation.UPDATE_RGBD_IMAGE == csAdjustmentParameters.uiDevelopingDesignation))
                                    {
                                        // Both ranges are inclusive at each end and depend on the
                                        // numeric order of these format values. Any value between
                                        // SDM_QUATTRO_LINER_16 and SDQ_QUATTRO_LINEAR_12 falls
                                        // outside both ranges.
                                        if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                            || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                                        {
                                            if ((uint)EAdjustmentDesignation.UPDATE_ALL_RECT == csAdjustmentParameters.uiDevelopingDesignation)
                                            {
                                                // Only one of the two rewrites can apply, because
                                                // each checks the current designation and the first
                                                // rewrite produces a value the second does not
                                                // match.
                                                csAdjustmentParameters.uiDevelopingDesignation = (uint)EAdjustmentDesignation.SDQ_UPDATE_ALL_RECT;
                                            }
                                            if ((uint)EAdjustmentDesignation.UPDATE_RGBD_IMAGE == csAdjustmentParameters.uiDevelopingDesignation)
                                            {
                                                csAdjustmentParameters.uiDevelopingDesignation = (uint)EAdjustmentDesignation.SDQ_UPDATE_RGBD_IMAGE;
                                            }
                                        }
                                    }
                                }
                                else if (EmFilterMode.SUP == param.filterMode)
                                {
                                    // SUP mode keeps the user's white balance, colour mode and
                                    // duotone preset even though the auto pass ran on the same
                                    // parameter object.
                                    csAdjustmentParameters.eWhiteBalancePreset = eWhiteBalancePreset;
                                    csAdjustmentParameters.eColorMode = eColorMode;
                                    csAdjustmentParameters.eDuoTonePreset = eDuoTonePreset;
                                }

                                // The field-present masks go back to their original values, so
                                // flags set during the auto pass do not reach the engine.
                                csAdjustmentParameters.ulFieldPresents0 = csAdjustmentParameters.ulFieldPresents0Org;
                                csAdjustmentParameters.ulFieldPresents1 = csAdjustmentParameters.ulFieldPresents1Org;
                                csAdjustmentParameters.ulFieldPresents2 = csAdjustmentParameters.ulFieldPresents2Org;
                                csAdjustmentParameters.ulFieldPresents3 = csAdjustmentParameters.ulFieldPresents3Org;
                                csAdjustmentParameters.ulFieldPresents4 = csAdjustmentParameters.ulFieldPresents4Org;
                                csAdjustmentParameters.ulFieldPresents5 = csAdjustmentParameters.ulFieldPresents5Org;


                                // The output size is recomputed only for full-image updates, from
                                // the input width and height.
                                if ((uint)EAdjustmentDesignation.UPDATE_RGBD_IMAGE == csAdjustmentParameters.uiDevelopingDesignation || (uint)EAdjustmentDesignation.UPDATE_ALL_RECT == csAdjustmentParameters.uiDevelopingDesignation)
                                {
                                    // The check reads the designation after the SDQ rewrite above,
                                    // so requests rewritten to the SDQ variants skip this
                                    // recomputation. The input rectangle's right and bottom serve
                                    // as the input width and height.
                                    calcOutputWidthAndHeight(rcInputImage.right, rcInputImage.bottom, ref csAdjustmentParameters);
                                }
                            }
                            else if (param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE ||
                                param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE)
                            {
                                // The two save modes force isAuto off above, so on this build path
                                // they always reach this branch. The call receives the input
                                // buffer by ref and may change it.
                                setSaveImageParam(imageDataType, fileInfo, ref csAdjustmentParameters, ref cpInputImage);
                            }

                            // 詳細モード時、m_pretAdjustParamにパラメータを保存する
                            if (param.filterMode != EmFilterMode.None && !m_mainProcess.isX3IPrint)
                            {
                                m_preMode = param.filterMode;
                                // The snapshot is taken from param.clsAdjustmentParameters. A
                                // later quick-display request on a different window reads its
                                // designation as the fallback at the top.
                                m_pretAdjustParam = param.clsAdjustmentParameters.clone();
                            }

                            // XF12MのAWB対応として、AWBで処理している場合は、パラメータにAWB要素をデフォルト値に戻す
                            if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                            {
                                // EV is marked present in both branches; only bAutoProcess
                                // differs. It is true for a Standard request that is not a quick
                                // display.
                                if (param.filterMode == EmFilterMode.Standard && param.clsAdjustmentParameters.uiDevelopingDesignation != (uint)EAdjustmentDesignation.Quick_Display_mode)
                                {
                                    csAdjustmentParameters.ulFieldPresents3 |= (uint)EAdjustmentParameters.EV;
                                    csAdjustmentParameters.bAutoProcess = true;
                                }
                                else
                                {
                                    csAdjustmentParameters.ulFieldPresents3 |= (uint)EAdjustmentParameters.EV;
                                    csAdjustmentParameters.bAutoProcess = false;
                                }
                            }
                        }
                        else
                        {
                            // When printing, the whole RGBD image is always rendered, and the
                            // region of -1 on all sides means no partial region.
                            if (m_mainProcess.isX3IPrint)
                            {
                                // Printing overrides whatever designation the caller sent, so the
                                // print always renders the full RGBD image.
                                csAdjustmentParameters.uiDevelopingDesignation = (uint)EAdjustmentDesignation.UPDATE_RGBD_IMAGE;
                                rcEditRegionSize.left = -1;
                                rcEditRegionSize.top = -1;
                                rcEditRegionSize.right = -1;
                                rcEditRegionSize.bottom = -1;
                            }

                            // ピッカー「Tap AE」／頂点／色判定／部分補正処理
                            if (param.pickerMode == E_SELF_ADJ.PICKER_BALANCE || param.pickerMode == E_SELF_ADJ.PICKER_PARTIAL_SELF_ADJ || param.pickerMode == E_SELF_ADJ.PICKER_ALPHA || param.pickerMode == E_SELF_ADJ.PICKER_ALPHA_HIGHER)
                            {
                                // Prepares the parameter pointers before the picker call. Both
                                // take the parameters by ref.
                                checkPointerOfAdjustParam(fileInfo, ref csAdjustmentParameters, ref param);

                                // With binning off, the picker call may change the output size, so
                                // the width and height are saved and put back afterwards.
                                if (csAdjustmentParameters.eBinningSetting == EBinningSettingParameters.Off)
                                {
                                    // The output size is saved before the picker call so that it
                                    // can be restored afterwards.
                                    UInt16 width = csAdjustmentParameters.usWidth;
                                    UInt16 height = csAdjustmentParameters.usHeight;

                                    // On failure the restored size is still written back before
                                    // the status is checked.
                                    returnStatus = getPickerAdjustParam(fileInfo, ref param, ref csAdjustmentParameters);

                                    csAdjustmentParameters.usHeight = height;
                                    csAdjustmentParameters.usWidth = width;
                                }
                                else
                                {
                                    returnStatus = getPickerAdjustParam(fileInfo, ref param, ref csAdjustmentParameters);
                                }

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                if ((int)EIFReturnCode.Success != returnStatus)
                                {
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // A picker failure ends the request without rendering, after
                                    // mapping the engine code to a return status.
                                    break;
                                }
                            }

                            // 編集部分取得
                            if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.UPDATE_ROI_RECT
                              || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.UPDATE_ROI_IMAGE)
                            {
                                // ROI updates render only the loupe-lock rectangle. This is the
                                // only case in which the edit region is not -1 on all sides.
                                rcEditRegionSize.left = csAdjustmentParameters.rcLoupeLockImagePixel.left;
                                rcEditRegionSize.top = csAdjustmentParameters.rcLoupeLockImagePixel.top;
                                rcEditRegionSize.right = csAdjustmentParameters.rcLoupeLockImagePixel.right;
                                rcEditRegionSize.bottom = csAdjustmentParameters.rcLoupeLockImagePixel.bottom;
                            }
                            else
                            {
                                // Records whether the Auto button path ran, so the detailed-mode
                                // bookkeeping below is skipped for that request.
                                bool isAutoAdjustRequested = false;

                                // 「自動」ボタン押下による自動補正値取得処理
                                if (fileInfo.FileType == EmFileType.X3F || fileInfo.FileType == EmFileType.JPEG)
                                {
                                    // Only JPEG and X3F input in Standard mode can reach the Auto
                                    // button path.
                                    if (param.filterMode == EmFilterMode.Standard)
                                    {
                                        // The Auto button path runs when switching into Standard
                                        // mode from another mode, and on every print.
                                        if (m_preMode != EmFilterMode.Standard || m_mainProcess.isX3IPrint)
                                        {
                                            isAutoAdjustRequested = true;

                                            // Recording Standard before the auto pass means a
                                            // repeated Standard request does not rerun it until
                                            // another mode has been used, except when printing.
                                            m_preMode = EmFilterMode.Standard;

                                            // The previous detailed parameters become the base for
                                            // the auto pass. Both format branches take the same
                                            // copy; only the listed formats also set isAutoAdjust,
                                            // which later affects the zoom size flags.
                                            if (null != m_pretAdjustParam && !m_mainProcess.isX3IPrint)
                                            {
                                                if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                                  || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                                                {
                                                    isAutoAdjust = true;
                                                    // The working set is replaced by a copy of the saved
                                                    // detailed parameters. From here on, changes no
                                                    // longer reach the caller's parameter object.
                                                    csAdjustmentParameters = m_pretAdjustParam.clone();
                                                }
                                                else
                                                {
                                                    csAdjustmentParameters = m_pretAdjustParam.clone();
                                                }

                                                // The auto set starts as a copy of the new working
                                                // set, so copyAutoParam below writes auto results
                                                // into an otherwise identical set.
                                                param.m_clsAutoAdjustmentParameters = csAdjustmentParameters.clone();
                                            }
                                            else
                                            {
                                                param.m_clsAutoAdjustmentParameters = csAdjustmentParameters.clone();
                                            }

                                            // The image data type and input buffer here come from
                                            // the caller, because this branch builds no new input.
                                            returnStatus = getAutoAdjustParam_1St(fileInfo, (uint)param.clsAdjustmentParameters.eImageData, ref csAdjustmentParameters, param.cpInputImage, ref param, param.progressBarCallBack, param.objData);

                                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);
                                            // The auto results are copied back whatever the
                                            // returned status, before that status is checked.
                                            param.m_clsAutoAdjustmentParameters.copyAutoParam(ref csAdjustmentParameters);

                                            if (!m_mainProcess.isX3IPrint)
                                            {
                                                // Outside printing, the merged result becomes the
                                                // saved detailed parameters for the next request.
                                                m_pretAdjustParam = csAdjustmentParameters.clone();
                                            }
                                            else
                                            {
                                                // When printing, the caller's output size replaces
                                                // whatever the auto pass produced.
                                                csAdjustmentParameters.usWidth = param.m_clsAdjustmentParameters.usWidth;
                                                // The auto pass may change the output size. When
                                                // printing, the caller's requested size is put back.
                                                csAdjustmentParameters.usHeight = param.m_clsAdjustmentParameters.usHeight;
                                            }

                                            if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                              || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                                            {
                                                csAdjustmentParameters.ulFieldPresents3 |= (uint)EAdjustmentParameters.EV;
                                                // For the listed formats, an Auto button request
                                                // marks EV present and turns automatic processing on
                                                // for the engine.
                                                csAdjustmentParameters.bAutoProcess = true;
                                            }

                                            // The auto pass is checked only after its results have
                                            // been copied and saved, so a failing pass still
                                            // updates m_pretAdjustParam.
                                            if ((int)EIFReturnCode.Success != returnStatus)
                                            {
                                                returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                                // Leaves the loop after the saved state has already
                                                // been updated.
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Reached for every non-ROI request that did not take the Auto
                                // button path, including all types other than JPEG and X3F.
                                if (!isAutoAdjustRequested)
                                {
                                    // XF12MのAWB対応
                                    if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                      || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                                    {
                                        // For the listed formats, EV stays present only when
                                        // leaving Standard for another detailed mode. Otherwise it
                                        // is cleared. Auto processing is off either way.
                                        if (m_preMode == EmFilterMode.Standard && param.filterMode != EmFilterMode.Standard && param.filterMode != EmFilterMode.None)
                                        {
                                            csAdjustmentParameters.ulFieldPresents3 |= (uint)EAdjustmentParameters.EV;
                                            csAdjustmentParameters.bAutoProcess = false;
                                        }
                                        else
                                        {
                                            csAdjustmentParameters.ulFieldPresents3 &= ~(uint)EAdjustmentParameters.EV;
                                            csAdjustmentParameters.bAutoProcess = false;
                                        }
                                    }


                                    // 詳細モード時、m_pretAdjustParamにパラメータを保存する
                                    if (param.filterMode != EmFilterMode.None && !m_mainProcess.isX3IPrint && csAdjustmentParameters.uiDevelopingDesignation != (uint)EAdjustmentDesignation.Quick_Display_mode)
                                    {
                                        // Quick display is excluded, so a quick render never
                                        // overwrites the saved detailed parameters or the previous
                                        // mode.
                                        m_preMode = param.filterMode;
                                        m_pretAdjustParam = csAdjustmentParameters.clone();
                                    }
                                }
                            }

                            // Without a new input build, the caller's input, lens and cam-file
                            // pointers are the ones passed to the engine.
                            cpInputImage = param.cpInputImage;

                            // The caller's lens pointer is used as is.
                            cpLensInfo = param.cpLensInfo;

                            // The cam-file pointer comes from the caller's adjustment parameters.
                            pInputImageSizeInfo = param.clsAdjustmentParameters.pCamfileData;
                        }

                        // Any quick-display snapshot is discarded. It is set again only when this
                        // request is itself a quick display.
                        if (null != m_pretAdjustParam_quick)
                        {
                            // The snapshot is cleared before rendering, so it is present
                            // afterwards only if this request ran the quick edit.
                            m_pretAdjustParam_quick = null;
                        }

                        if (EmFileType.X3F == fileInfo.FileType && fileInfo.DataFormat == 0)
                        {
                            // An X3F set still without a format here, typically because no input
                            // was built, gets its format read now. The edit branches and
                            // format-range checks below depend on it.
                            m_mainProcess.getInputImageDataformat(fileInfo);
                        }

                        if (cpPreliminaryFileName != IntPtr.Zero)
                        {
                            // A preview file name from the input build is passed to the engine
                            // through the main parameters as well.
                            csAdjustmentParameters.pPreliminaryFilename = cpPreliminaryFileName;
                        }

                        // The tone curve points are initialised before the class data is turned
                        // into the engine struct.
                        csAdjustmentParameters.initToneCurvePoints();

                        StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();

                        // Converts the class parameters into the engine struct. From here on the
                        // zoom fields and sizes are adjusted on the struct, not on the class.
                        getPreparationRequestProcess(fileInfo, ref csAdjustmentParameters, ref param, ref stAdjustmentParameters);

                        // editSize receives the output byte size from the engine. pullSizeTableNo
                        // is the size value passed to every later edit call.
                        int editSize = 0;
                        ushort pullSizeTableNo = 0;

                        if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.UPDATE_ZOOM_RECT)
                        {
                            // The size before the zoom rewrite is kept to detect whether the zoom
                            // rectangle changed the output size.
                            ushort tmpUsWidth = stAdjustmentParameters.usWidth;
                            ushort tmpUsHeight = stAdjustmentParameters.usHeight;

                            // A zoom request renders only the zoom rectangle. For example, left
                            // 100 and right 612 give a width of 512. The subtraction is cast to
                            // ushort, so a right edge smaller than the left wraps.
                            stAdjustmentParameters.usWidth = (ushort)(stAdjustmentParameters.usZoomRight - stAdjustmentParameters.usZoomLeft);
                            // For example, top 50 and bottom 434 give a height of 384.
                            stAdjustmentParameters.usHeight = (ushort)(stAdjustmentParameters.usZoomBottom - stAdjustmentParameters.usZoomTop);

                            // When the zoom size equals the previous size, or after an auto pass,
                            // the original-size flags are cleared. isAutoAdjust is used up here.
                            if (isAutoAdjust || (tmpUsWidth == stAdjustmentParameters.usWidth && tmpUsHeight == stAdjustmentParameters.usHeight))
                            {
                                stAdjustmentParameters.ulFieldPresents0 &= ~(uint)EAdjustmentParameters.WidthOrg;
                                stAdjustmentParameters.ulFieldPresents0 &= ~(uint)EAdjustmentParameters.HeightOrg;
                            }
                            // Cleared after use, so the flag from one zoom request never reaches
                            // another.
                            isAutoAdjust = false;

                        } //ROIは入力画像がサイズになるのでまでsetting
                        else if (csAdjustmentParameters.uiDevelopingDesignation != (uint)EAdjustmentDesignation.UPDATE_ROI_RECT && csAdjustmentParameters.uiDevelopingDesignation != (uint)EAdjustmentDesignation.UPDATE_ROI_IMAGE)
                        {
                            // Left and top at 65535 with right and bottom at 0 form an inverted
                            // rectangle. This marks "no zoom" for every request that is neither
                            // zoom nor ROI.
                            stAdjustmentParameters.usZoomDisplayLeft = 65535;
                            stAdjustmentParameters.usZoomDisplayRight = 0;
                            stAdjustmentParameters.usZoomDisplayTop = 65535;
                            stAdjustmentParameters.usZoomDisplayBottom = 0;

                            stAdjustmentParameters.usZoomLeft = 65535;
                            stAdjustmentParameters.usZoomRight = 0;
                            stAdjustmentParameters.usZoomTop = 65535;
                            stAdjustmentParameters.usZoomBottom = 0;

                            // Unless the handover flag is set, the display ratio is set to
                            // MaxValue over MaxValue.
                            if (!SetAdjustmentParameters.IsFieldPresents(csAdjustmentParameters, EAdjustmentParameters.Division_UpdateRect_Img_Upd_Shift_Img_Handover_Flag_Set))
                            {
                                // The ratio set here equals 1.
                                stAdjustmentParameters.srDisplayRatio.slDen = int.MaxValue;
                                stAdjustmentParameters.srDisplayRatio.slNum = int.MaxValue;
                            }
                        }

                        // Looked up from param.fileInfo, which is the same object as fileInfo.
                        ClassDllCapabilityData capabilityData = getCapabilityDataClass(param.fileInfo);

                        // On success the engine reports the output byte size in editSize, which
                        // chooses the buffer strategy below.
                        returnStatus = m_clsImageProcessingManager.getOutputImageSize(
                            stAdjustmentParameters,
                            capabilityData,
                            DataFormat,
                            ImageTypeStr,
                            ProcessVersion,
                            rcInputImage,
                            getPixcelByteSize(fileInfo, cpInputImage),
                            csAdjustmentParameters.uiDevelopingDesignation,
                            getCamFWVersion(fileInfo),
                            ref editSize);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                        // No break is needed. Everything that renders is in the else branch, so a
                        // sizing failure goes straight to the release code after the loop.
                        if ((int)(EIFReturnCode.Success) != returnStatus)
                        {
                            returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);
                        }
                        else
                        {
                            // On 64-bit processes, outputs below the surface threshold go into a
                            // pinned managed buffer. Its size is rounded up to whole megabytes
                            // plus one. For example, editSize 2,500,000 gives table number 3 and a
                            // 3,000,000-byte buffer. The buffer stays pinned until the pin is
                            // freed at the end.
                            if (editSize < ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE && IntPtr.Size != 4)
                            {
                                pullSizeTableNo = (ushort)(editSize / 1000 / 1000 + 1);

                                // The array stays reachable through the pinned handle, whose
                                // address is what the engine writes into. The handle is freed
                                // after the loop.
                                byte[] outByte = new byte[pullSizeTableNo * 1000 * 1000];
                                pin = GCHandle.Alloc(outByte, GCHandleType.Pinned);
                                pMaskGenerateParam = pin.AddrOfPinnedObject();
                            }
                            else
                            {
                                // Larger outputs, and all 32-bit processes, use an engine surface.
                                // These two small native cells receive the surface pointer and the
                                // in/out flag word.
                                cppbMaskGenarateParam_Org = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));

                                // The flag cell is sized for a uint and receives the initial flag
                                // word next.
                                pInternalExternalFlag = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));

                                // The flag word starts at 0x00010000. Bits 16 to 23 carry a table
                                // number, and that number is 1-based.
                                editSizeTableNO = 0x00010000;

                                // Writes the 4-byte flag word into native memory before getSurface
                                // reads it.
                                Marshal.StructureToPtr(editSizeTableNO, pInternalExternalFlag, false);

                                // Save modes take a different table index and switch on
                                // lock-release mode, which is returned at the end even without a
                                // surface.
                                if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB32_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB16_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE)
                                {
                                    // Both branches request the sizeSurface5 surface. They differ
                                    // only in how the table index is read afterwards and in
                                    // releaseLocg.
                                    returnStatus = m_clsImageProcessingManager.getSurface(
                                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5,
                                        cppbMaskGenarateParam_Org,
                                        pInternalExternalFlag);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // For save modes the table number is read back from the flag
                                    // word the surface call wrote. For example, 0x00020000 masked
                                    // with 0xFFFF00 and shifted right by 16 gives 2, which reads
                                    // table entry 1.
                                    uint tempEditSizonTableNO = (uint)Marshal.PtrToStructure(pInternalExternalFlag, typeof(uint));

                                    // If the returned bits 16 to 23 are zero, the index is -1. The
                                    // resulting out-of-range access throws, and the catch blocks
                                    // report it.
                                    pullSizeTableNo = (ushort)Const.SURFACE_NUMSIZETABLE[(((int)(tempEditSizonTableNO & (uint)0xFFFF00)) >> 16) - 1];

                                    // Save results stay in lock-release mode for the deploy call
                                    // and for the returnSurface call after the loop.
                                    releaseLocg = true;
                                }
                                else
                                {
                                    returnStatus = m_clsImageProcessingManager.getSurface(
                                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5,
                                        cppbMaskGenarateParam_Org,
                                        pInternalExternalFlag);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // Other modes use the initial flag word, 0x00010000, so entry
                                    // 0 of the table is always used here.
                                    pullSizeTableNo = (ushort)Const.SURFACE_NUMSIZETABLE[(((int)(editSizeTableNO & (uint)0xFFFF00)) >> 16) - 1];
                                }
                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                // On success the surface address is read out of the returned cell.
                                // Only from this point does isIfSurface mark the output as an
                                // engine surface that must be returned.
                                if ((int)(EIFSurfaceReturnCode.Success) == returnStatus)
                                {
                                    // Reads the surface address that getSurface wrote into the
                                    // cell.
                                    pMaskGenerateParam = (IntPtr)Marshal.PtrToStructure(cppbMaskGenarateParam_Org, typeof(IntPtr));

                                    isIfSurface = true;
                                }
                                else
                                {
                                    // A surface failure breaks out of the loop without rendering.
                                    // The surface status is mapped to a return status first.
                                    returnStatus = getSurfaceErrReturnStatus((EIFSurfaceReturnCode)returnStatus);
                                    // The break skips rendering, and the release code after the
                                    // loop runs next.
                                    break;
                                }
                            }

                            //デバックログ出力
                            DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------", false);

                            // Each mask is logged as eight hexadecimal digits, for example
                            // 0x0000000A.
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + stAdjustmentParameters.ulFieldPresents0.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + stAdjustmentParameters.ulFieldPresents1.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + stAdjustmentParameters.ulFieldPresents2.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + stAdjustmentParameters.ulFieldPresents3.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + stAdjustmentParameters.ulFieldPresents4.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + stAdjustmentParameters.ulFieldPresents5.ToString("X8"), false);
                            DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + stAdjustmentParameters.usWidth, false);
                            DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + stAdjustmentParameters.usHeight, false);
                            DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + csAdjustmentParameters.uiDevelopingDesignation, false);
                            if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.UPDATE_ROI_RECT || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.UPDATE_ROI_IMAGE)
                            {
                                DortanexPhotoProUtility.Log("++++++++ [editImage Pre: rcLoupeLockImagePixel:(" + rcEditRegionSize.left + "," + rcEditRegionSize.top + "," + rcEditRegionSize.right + "," + rcEditRegionSize.bottom + ")", false);
                            }

                            // Logged only when the cam-file pointer differs from the one recorded
                            // after the previous edit.
                            if (m_pLastCamFile != stAdjustmentParameters.pCamfileData)
                            {
                                DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile + " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData, false);
                            }

                            // isQuick stays false until a successful end callback sets it again.
                            isQuick = false;

                            // For X3F, every edit call takes the firmware version from the first
                            // member file.
                            if (fileInfo.FileType == EmFileType.X3F)
                            {
                                // Quick display uses the lighter engine entry and keeps a snapshot
                                // of its parameters. isRunQuick is true only for the duration of
                                // that call.
                                if ((uint)EAdjustmentDesignation.Quick_Display_mode == param.clsAdjustmentParameters.uiDevelopingDesignation)
                                {
                                    isRunQuick = true;

                                    returnStatus = m_clsImageProcessingManager.editImage_quick(
                                        stAdjustmentParameters,
                                        capabilityData,
                                        rcInputImage,
                                        getPixcelByteSize(fileInfo, cpInputImage),
                                        rcEditRegionSize,
                                        csAdjustmentParameters.uiDevelopingDesignation,
                                        cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref pMaskGenerateParam,
                                        ref isIfSurface,
                                        getCamFWVersion(fileInfo.x3fDataList[0]),
                                        pullSizeTableNo);

                                    // If the quick call throws, isRunQuick is left set, because
                                    // only the catch blocks run after it.
                                    m_pretAdjustParam_quick = csAdjustmentParameters.clone();

                                    // Cleared after the quick call returns, so other code sees the
                                    // flag only while the quick edit runs.
                                    isRunQuick = false;
                                }
                                else
                                {
                                    // X3F takes the firmware version from its first member file.
                                    // Other types take it from the file itself.
                                    returnStatus = m_clsImageProcessingManager.editImage(
                                        ref stAdjustmentParameters,
                                        capabilityData,
                                        rcInputImage,
                                        getPixcelByteSize(fileInfo, cpInputImage),
                                        rcEditRegionSize,
                                        csAdjustmentParameters.uiDevelopingDesignation,
                                        cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref pMaskGenerateParam,
                                        ref isIfSurface,
                                        getCamFWVersion(fileInfo.x3fDataList[0]),
                                        pullSizeTableNo);
                                }
                            }
                            else
                            {
                                // Types other than X3F follow the same quick or full choice. The
                                // choice reads the caller's designation, not the working set's.
                                if ((uint)EAdjustmentDesignation.Quick_Display_mode == param.clsAdjustmentParameters.uiDevelopingDesignation)
                                {
                                    isRunQuick = true;

                                    returnStatus = m_clsImageProcessingManager.editImage_quick(
                                        stAdjustmentParameters,
                                        capabilityData,
                                        rcInputImage,
                                        getPixcelByteSize(fileInfo, cpInputImage),
                                        rcEditRegionSize,
                                        csAdjustmentParameters.uiDevelopingDesignation,
                                        cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref pMaskGenerateParam,
                                        ref isIfSurface,
                                        getCamFWVersion(fileInfo),
                                        pullSizeTableNo);

                                    m_pretAdjustParam_quick = csAdjustmentParameters.clone();

                                    isRunQuick = false;
                                }
                                else
                                {
                                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ requestProcess start");
                                    // The full edit takes the struct by ref, unlike the quick
                                    // edit, so the engine can write values back. The success
                                    // branch below reads the width, height and auto values from
                                    // it.
                                    returnStatus = m_clsImageProcessingManager.editImage(
                                        ref stAdjustmentParameters,
                                        capabilityData,
                                        rcInputImage,
                                        getPixcelByteSize(fileInfo, cpInputImage),
                                        rcEditRegionSize,
                                        csAdjustmentParameters.uiDevelopingDesignation,
                                        cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref pMaskGenerateParam,
                                        ref isIfSurface,
                                        getCamFWVersion(fileInfo),
                                        pullSizeTableNo);
                                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ requestProcess   end");
                                }
                                Console.WriteLine("RequestProcess End   : " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                            }

                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                            //X3I生成時バッファNGの場合の処理
                            if ((int)EIFReturnCode.ErrOutOfMemory == returnStatus)
                            {
                                // Out-of-memory from the edit triggers a second full compose of
                                // the X3F set followed by one more editImage call. For other file
                                // types this block only sets locals, and the out-of-memory status
                                // stands.
                                uint imageDataType = 0;
                                DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

                                float DediShutterSpeed = 0.0f;

                                int id = 1;
                                // 作成元ファイル群分ループ
                                if (fileInfo.FileType == EmFileType.X3F)
                                {
                                    int composeCount = 0;
                                    for (int i1 = 0; i1 < fileInfo.x3fDataList.Count(); ++i1)
                                    {
                                        if (fileInfo.x3fDataList[i1].Compose)
                                        {
                                            if (0 == composeCount)
                                            {
                                                ClassAdjustmentParameters adjParamX3I = new ClassAdjustmentParameters();

                                                fillAdjustParamFromFileInfo(fileInfo.x3fDataList[i1], 0, ref adjParamX3I);

                                                // The start frame's input is loaded into the working
                                                // pointers again. The backward pass then replaces
                                                // them with frame 1's buffers.
                                                getInputImage(fileInfo.x3fDataList[i1], csAdjustmentParameters.usWindowID, ref cpInputImage, ref cpLensInfo, ref rcInputImage, ref pInputImageSizeInfo, ref imageDataType, ref cpPreliminaryFileName, ref cpPreviewLensInfo, ref cpRawDataExternalProcessing, ref originalWidth, ref originalHeight, false, -1);

                                                // 開始画像のシャッタースピード取得
                                                DediShutterSpeed = m_mainProcess.getShutterSpeed(adjParamX3I.pCamfileData);
                                                // These lens and camfile buffers are not used here; the second pass
                                                // loads its own, so they are freed here.
                                                if (IntPtr.Zero != cpLensInfo)
                                                {
                                                    // Zeroed after the free, as in the first build, so
                                                    // the backward pass starts with empty slots.
                                                    Marshal.FreeHGlobal(cpLensInfo);
                                                    cpLensInfo = IntPtr.Zero;
                                                }
                                                if (IntPtr.Zero != pInputImageSizeInfo)
                                                {
                                                    Marshal.FreeHGlobal(pInputImageSizeInfo);
                                                    pInputImageSizeInfo = IntPtr.Zero;
                                                }

                                                csAdjustmentParameters.eImageSize = adjParamX3I.eImageSize;
                                                csAdjustmentParameters.eFocus = adjParamX3I.eFocus;
                                            }
                                            ++composeCount;
                                        }
                                    }

                                    for (int i2 = fileInfo.x3fDataList.Count() - 1; i2 >= 0; --i2)
                                    {
                                        if (fileInfo.x3fDataList[i2].Compose)
                                        {
                                            StructComposeFrame cFrameComposeFrame = new StructComposeFrame();

                                            cFrameComposeFrame.cpLensInfo = IntPtr.Zero;
                                            cFrameComposeFrame.cpCamFile = IntPtr.Zero;
                                            cFrameComposeFrame.cpOutputImage = IntPtr.Zero;
                                            cFrameComposeFrame.cpInputImage = IntPtr.Zero;
                                            cFrameComposeFrame.rcInputImagePixel = new stRECT();
                                            cFrameComposeFrame.uiImageDataType = 0;
                                            cFrameComposeFrame.imageFileInfo = fileInfo.x3fDataList[i2];
                                            cFrameComposeFrame.clsAdjustmentParameters = csAdjustmentParameters.clone();

                                            // Unlike the first build, each frame here is loaded
                                            // with id -1 rather than its running id.
                                            getInputImage(fileInfo.x3fDataList[i2], csAdjustmentParameters.usWindowID, ref cFrameComposeFrame.cpInputImage, ref cFrameComposeFrame.cpLensInfo, ref cFrameComposeFrame.rcInputImagePixel, ref cFrameComposeFrame.cpCamFile, ref cFrameComposeFrame.uiImageDataType, ref cpPreliminaryFileName, ref cpPreviewLensInfo, ref cpRawDataExternalProcessing, ref originalWidth, ref originalHeight, false, -1);

                                            if (id == 1)
                                            {
                                                stComposeFrames.Add(cFrameComposeFrame);

                                                cpInputImage = cFrameComposeFrame.cpInputImage;

                                                cpLensInfo = cFrameComposeFrame.cpLensInfo;

                                                rcInputImage = cFrameComposeFrame.rcInputImagePixel;

                                                pInputImageSizeInfo = cFrameComposeFrame.cpCamFile;

                                                imageDataType = cFrameComposeFrame.uiImageDataType;

                                                csAdjustmentParameters.pLensProfileData = cpLensInfo;
                                                csAdjustmentParameters.pCamfileData = pInputImageSizeInfo;

                                                // The set's format is copied from frame 1 without
                                                // the zero check used in the first build.
                                                fileInfo.DataFormat = fileInfo.x3fDataList[i2].DataFormat;
                                            }

                                            cFrameComposeFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(cFrameComposeFrame.imageFileInfo);
                                            cFrameComposeFrame.clsAdjustmentParameters.pLensProfileData = cFrameComposeFrame.cpLensInfo;
                                            cFrameComposeFrame.clsAdjustmentParameters.pCamfileData = cFrameComposeFrame.cpCamFile;

                                            cFrameComposeFrame.clsAdjustmentParameters.initToneCurvePoints();

                                            StructAdjustmentParameters cFrameStAdjustmentParameters = new StructAdjustmentParameters();

                                            getPreparationRequestProcess(fileInfo.x3fDataList[i2], ref cFrameComposeFrame.clsAdjustmentParameters, ref param, ref cFrameStAdjustmentParameters);

                                            ClassDllCapabilityData cFrameCapabilityData = getCapabilityDataClass(fileInfo.x3fDataList[i2]);

                                            returnStatus = m_clsImageProcessingManager.composeImage(
                                                cFrameStAdjustmentParameters,
                                                cFrameCapabilityData,
                                                cFrameComposeFrame.rcInputImagePixel,
                                                getPixcelByteSize(fileInfo.x3fDataList[i2], cFrameComposeFrame.cpInputImage),
                                                rcEditRegionSize,
                                                csAdjustmentParameters.uiDevelopingDesignation,
                                                cFrameComposeFrame.cpInputImage,
                                                param.progressBarCallBack,
                                                param.objData,
                                                ref isIfSurface,
                                                getCamFWVersion(fileInfo.x3fDataList[i2]),
                                                (ushort)composeCount,
                                                (ushort)id,
                                                DediShutterSpeed
                                                );

                                            // Only frame 1's buffers remain after this pass, as in
                                            // the first build.
                                            if (id > 1)
                                            {
                                                if (IntPtr.Zero != cFrameComposeFrame.cpLensInfo)
                                                {
                                                    Marshal.FreeHGlobal(cFrameComposeFrame.cpLensInfo);
                                                    cFrameComposeFrame.cpLensInfo = IntPtr.Zero;
                                                }
                                                if (IntPtr.Zero != cFrameComposeFrame.cpCamFile)
                                                {
                                                    Marshal.FreeHGlobal(cFrameComposeFrame.cpCamFile);
                                                    cFrameComposeFrame.cpCamFile = IntPtr.Zero;
                                                }
                                            }

                                            //中止判定
                                            if (((composeCount != id) && (returnStatus != 0)) || ((composeCount == id) && (2 != returnStatus)))
                                            {
                                                // The same stop rule as the first build: frames
                                                // before the last must return 0 and the last must
                                                // return 2.
                                                break;
                                            }

                                            ++id;
                                            // Collection runs after each composed frame, as in the
                                            // first build.
                                            DortanexPhotoProUtility.garbageCollect();
                                        }
                                    }

                                    // This loop has no preview shortcut, so a preview file name
                                    // does not end it after frame 1.
                                    if (2 != returnStatus)
                                    {
                                        returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                        break;
                                    }

                                    // The retry edit reuses the struct, capability data and size
                                    // table value prepared before the failed attempt. Its status
                                    // becomes the request's status.
                                    returnStatus = m_clsImageProcessingManager.editImage(
                                        ref stAdjustmentParameters,
                                        capabilityData,
                                        rcInputImage,
                                        getPixcelByteSize(fileInfo, cpInputImage),
                                        rcEditRegionSize,
                                        csAdjustmentParameters.uiDevelopingDesignation,
                                        cpInputImage,
                                        param.progressBarCallBack,
                                        param.objData,
                                        ref pMaskGenerateParam,
                                        ref isIfSurface,
                                        getCamFWVersion(fileInfo.x3fDataList[0]),
                                        pullSizeTableNo);
                                }
                            }

                            // The last cam-file, lens and image-ID pointers are recorded even when
                            // the edit failed.
                            m_pLastCamFile = csAdjustmentParameters.pCamfileData;
                            // These pointers are recorded even when the edit failed, so the next
                            // request compares its cam-file pointer against them.
                            m_pLastLensData = csAdjustmentParameters.pLensProfileData;
                            m_pLastImageUniqueID = csAdjustmentParameters.pImageUniqueID;

                            if ((int)EIFReturnCode.Success == returnStatus)
                            {
                                // The last width and height are recorded only after a successful
                                // edit, taken from the struct the engine may have updated.
                                m_usLastWidth = stAdjustmentParameters.usWidth;
                                m_usLastHeight = stAdjustmentParameters.usHeight;
                                // For the listed format ranges, the values the engine wrote back
                                // are copied into the auto parameter set, but only after a
                                // successful edit.
                                if (((uint)E_X3F_DATA_FORMAT.DP2M_LINEAR_8 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDM_QUATTRO_LINER_16)
                                  || ((uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_12 <= fileInfo.DataFormat && fileInfo.DataFormat <= (uint)E_X3F_DATA_FORMAT.SDQ_QUATTRO_LINEAR_16))
                                { // X3F_STD_RESO_MDF Beg
                                    // The auto set exists only if an earlier automatic pass
                                    // created it. Without it, the engine's written-back values are
                                    // not kept.
                                    if (null != param.clsAutoAdjustmentParameters)
                                    {
                                        SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(param.clsAutoAdjustmentParameters, stAdjustmentParameters);
                                    }
                                } // X3F_STD_RESO_MDF End
                            }

                            // A stop request is not treated as an error, so no message box is
                            // shown for it.
                            if (((int)EIFReturnCode.Success != returnStatus) && ((int)EIFReturnCode.StopOfImageProcessingRequest != returnStatus))
                            {
                                // The message box is shown before the engine code is mapped to
                                // this method's return status.
                                ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");

                                returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                            }

                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                            // Output is deployed only when there is a buffer and the edit fully
                            // succeeded. A stopped edit with a buffer takes the next branch
                            // instead.
                            if ((IntPtr.Zero != pMaskGenerateParam) && ((int)EIFReturnCode.Success == returnStatus))
                            {
                                int outputBufferSize = 0;

                                bool _psFlag = false;
                                int outputBitCount = 0;

                                if (csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB32_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_Linear_RGB16_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB16_Image_MODE
                                    || csAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentDesignation.Save_As_RGB8_Image_MODE)
                                {
                                    // Marks a save designation, checked together with the bitmap
                                    // depth below.
                                    _psFlag = true;
                                }

                                bool isPsIm = false;

                                // 出力画像のビットマップヘッダから色数情報を取得し、48の場合にPSイメージとする
                                byte[] bmpHeader = new byte[54];
                                // The 54 bytes are the 14-byte bitmap file header plus the 40-byte
                                // info header. Offset 28 is the info header's 16-bit bit-count
                                // field, so 48 means three 16-bit channels per pixel.
                                Marshal.Copy(pMaskGenerateParam, bmpHeader, 0, 54);
                                outputBitCount = BitConverter.ToInt16(bmpHeader, 28);
                                if (outputBitCount == 48)
                                {
                                    isPsIm = true;
                                }

                                // Marks that lock-release mode was switched on just for this
                                // deploy, so it can be switched back straight after.
                                bool _sendToExternalAlpkaManager = false;

                                // A 48-bit save result switches to lock-release mode just for this
                                // deploy, and then switches back afterwards.
                                if (_psFlag && isPsIm && !releaseLocg)
                                {
                                    releaseLocg = true;
                                    _sendToExternalAlpkaManager = true;
                                }
                                // ＰＳ修正作業中にf値にfocusを戻した時にDeployOutputImageに失敗するので
                                if (csAdjustmentParameters.usWindowID == 0 && _psFlag && !isPsIm && releaseLocg)
                                {
                                    releaseLocg = false;
                                }

                                // outputBufferSize is filled by the call. The stopped-edit branch
                                // below treats the same value as the number of bytes delivered.
                                DeployOutputImage(pMaskGenerateParam, isIfSurface, csAdjustmentParameters, ref processedImage, ref outputBufferSize, releaseLocg, true, fileInfo);

                                if (_sendToExternalAlpkaManager)
                                {
                                    // Restores the normal mode so that the release after the loop
                                    // does not return the buffer through returnSurface for a
                                    // 48-bit result alone.
                                    releaseLocg = false;
                                }
                            }
                            else if (IntPtr.Zero != pMaskGenerateParam && (int)EIFReturnCode.StopOfImageProcessingRequest == returnStatus)
                            {
                                // Counts the bytes deployed from the partial result of the stopped
                                // edit.
                                int outputBufferSize = 0;

                                // プレビュー結果は得られなかったが、編集中止要求によりコールバックで処理済み結果は得られたとき
                                DeployOutputImage(pMaskGenerateParam, isIfSurface, csAdjustmentParameters, ref processedImage, ref outputBufferSize, releaseLocg, true, fileInfo);

                                // editSize is rounded up to a multiple of 4 before the remaining
                                // bytes are counted. For example, 1001 becomes 1004.
                                if (0 != editSize % 4)
                                {
                                    editSize = (editSize + 3) / 4 * 4;
                                }

                                // lostBufferSize is the number of output bytes not yet delivered
                                // after a stopped edit. Further NEW_ZOOM_IMAGE requests are made
                                // until it reaches zero or a request fails or finishes.
                                int lostBufferSize = editSize;

                                // For example, an editSize of 1004 with 600 bytes deployed leaves
                                // 404 bytes still owed.
                                lostBufferSize -= outputBufferSize;

                                // Each pass asks the engine for the next part of the image with
                                // the NEW_ZOOM_IMAGE designation, reusing the same struct, buffer
                                // and size table value.
                                while (0 < lostBufferSize)
                                {
                                    if (fileInfo.FileType == EmFileType.X3F)
                                    {
                                        // X3F again takes its firmware version from the first
                                        // member file.
                                        returnStatus = m_clsImageProcessingManager.editImage(
                                            ref stAdjustmentParameters,
                                            capabilityData,
                                            rcInputImage,
                                            getPixcelByteSize(fileInfo, cpInputImage),
                                            rcEditRegionSize,
                                            (uint)EAdjustmentDesignation.NEW_ZOOM_IMAGE,
                                            cpInputImage,
                                            param.progressBarCallBack,
                                            param.objData,
                                            ref pMaskGenerateParam,
                                            ref isIfSurface,
                                            getCamFWVersion(fileInfo.x3fDataList[0]),
                                            pullSizeTableNo);
                                    }
                                    else
                                    {
                                        DortanexPhotoProUtility.Log("Try Next image requestProcess:", false);
                                        returnStatus = m_clsImageProcessingManager.editImage(
                                           ref stAdjustmentParameters,
                                           capabilityData,
                                           rcInputImage,
                                           getPixcelByteSize(fileInfo, cpInputImage),
                                           rcEditRegionSize,
                                           (uint)EAdjustmentDesignation.NEW_ZOOM_IMAGE,
                                           cpInputImage,
                                           param.progressBarCallBack,
                                           param.objData,
                                           ref pMaskGenerateParam,
                                           ref isIfSurface,
                                           getCamFWVersion(fileInfo),
                                           pullSizeTableNo);

                                    }

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // Any status other than success or stop ends the follow-up
                                    // loop as an error.
                                    if (((int)EIFReturnCode.Success != returnStatus) && ((int)EIFReturnCode.StopOfImageProcessingRequest != returnStatus))
                                    {
                                        // On an engine error, the temp.bin file in the temp folder
                                        // is deleted before the error is reported.
                                        string uiReformuiLadder = m_tmpPath + @"\temp.bin";

                                        // The file is deleted only if it exists, so a missing file
                                        // does not raise an error here.
                                        if (File.Exists(uiReformuiLadder))
                                        {
                                            File.Delete(uiReformuiLadder);
                                        }

                                        ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");

                                        returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);

                                        // Leaves the follow-up loop. The mapped error status is
                                        // what the end callback receives.
                                        break;
                                    }

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                                    // A successful follow-up request delivers the rest of the
                                    // image, so the loop ends.
                                    if (IntPtr.Zero != pMaskGenerateParam && (int)EIFReturnCode.Success == returnStatus)
                                    {
                                        outputBufferSize = 0;
                                        // Later parts are deployed in lock-release mode with the
                                        // second flag off, unlike the first deploy.
                                        DeployOutputImage(pMaskGenerateParam, isIfSurface, csAdjustmentParameters, ref processedImage, ref outputBufferSize, true, false, fileInfo);

                                        // A successful follow-up ends the loop with its status
                                        // unchanged, whatever byte count remains.
                                        break;
                                    }
                                    else if (IntPtr.Zero != pMaskGenerateParam && (int)EIFReturnCode.StopOfImageProcessingRequest == returnStatus)
                                    {
                                        outputBufferSize = 0;
                                        // Each partial result shrinks the remaining count by the
                                        // bytes it delivered.
                                        DeployOutputImage(pMaskGenerateParam, isIfSurface, csAdjustmentParameters, ref processedImage, ref outputBufferSize, true, false, fileInfo);

                                        lostBufferSize -= outputBufferSize;

                                        // Once every byte has arrived after a stop, the request
                                        // counts as a success.
                                        if (0 >= lostBufferSize && (int)EIFReturnCode.StopOfImageProcessingRequest == returnStatus)
                                        {
                                            // For example, with 404 bytes owed and 404 delivered,
                                            // the remaining count reaches 0 and the stopped
                                            // request is reported as success.
                                            returnStatus = 0;
                                        }

                                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);
                                    }
                                }
                            }
                        }
                    } while (false);
                }

                // The surface is handed back, and its pointer stored in param, before the lock is
                // released.
                if (isIfSurface || releaseLocg)
                {
                    // The caller receives the output buffer address in the same step in which it
                    // is handed back to the engine.
                    param.cpOutputImage = pMaskGenerateParam;

                    // Runs for an engine surface, and in lock-release mode even when no surface
                    // was obtained.
                    m_clsImageProcessingManager.returnSurface(pMaskGenerateParam, 0);
                }

                // Cleared before the lock is released.
                m_funcImageFileName = string.Empty;

                DortanexPhotoProUtility.Log("***ReleaseLock***", false);

                // The pinned buffer is freed only when no surface was used, because only the
                // managed path pins.
                if (!isIfSurface)
                {
                    // A surface request never pins, so the pinned handle is checked only on the
                    // managed path.
                    if (pin.IsAllocated)
                    {
                        pin.Free();
                    }
                }

                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]", false);

                // The lock is released before the end callback, so the callback runs without
                // holding it.
                if (lockTaken) Monitor.Exit(m_syncObject);

                // Clearing lockTaken here keeps the finally block from running the cleanup a
                // second time on the normal path.
                m_lockTaken = lockTaken = false;
                // The callback runs only when param is present, after the lock and its bookkeeping
                // have been cleared.
                if (null != param)
                {
                    if (returnStatus == (int)EIFReturnCode.Success)
                    {
                        // isQuick goes true only after a successful edit.
                        isQuick = true;

                        // A successful edit hands over the deployed bitmap together with the input
                        // pointers that were used.
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, processedImage, rcInputImage, pInputImageSizeInfo, returnStatus, param);
                    }
                    else
                    {
                        // On failure the callback still receives the input, lens and cam-file
                        // pointers, but no bitmap.
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImage, pInputImageSizeInfo, returnStatus, param);

                        // A movie request that ends with the pixel-byte-size status is marked to
                        // be requested again.
                        if (m_stRpOrder[1].m_eRpOrder == E_RPEventID.Movie_RP_PROCESSING_REQUEST && X3F_PIXCEL_BYTE_SIZE == returnStatus)
                        {
                            // The check reads the second entry of m_stRpOrder, and the re-request
                            // flag is set only together with the X3F_PIXCEL_BYTE_SIZE status.
                            m_bReRequestProcess = true;
                        }
                    }
                }

                // On the normal path this runs after the callback. On an exception it runs from
                // the finally block only if the lock was still held.
                endRequestProcess();

                // A final collection after the request, on the normal path only; the finally block
                // does its own collection on the exception path.
                DortanexPhotoProUtility.garbageCollect();

                DortanexPhotoProUtility.Log("Thread end", false);
            }
            catch (DortanexPhotoProException spe)
            {
                if (null != param)
                {
                    // Derives a return status from the custom exception. It is used only if no
                    // status was set before the throw.
                    EReturnStatus status = DortanexPhotoProException.getReturnStatusFromExp(spe);

                    // A status already set by the code keeps precedence over the status derived
                    // from the exception.
                    if (0 == returnStatus)
                    {
                        returnStatus = (int)status;
                    }

                    // When the exception came before the normal release, this callback runs while
                    // the lock is still held, because the finally block releases it afterwards.
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImage, pInputImageSizeInfo, returnStatus, param);
                }
            }
            catch (Exception e3)
            {
                if (null != param)
                {
                    // For any other exception the status goes through an error message ID first,
                    // then through the same zero-status rule.
                    E_ErrMsgID ErrMsgID = DortanexPhotoProException.getErrMsgId(e3);
                    EReturnStatus status = DortanexPhotoProException.getReturnStatusFromMsgId(ErrMsgID);

                    if (0 == returnStatus)
                    {
                        returnStatus = (int)status;
                    }

                    // The failure callback always receives a null bitmap, as on the normal failure
                    // path.
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImage, pInputImageSizeInfo, returnStatus, param);
                }
            }
            finally
            {
                // The finally block cleans up only when the lock is still held, which means an
                // exception skipped the normal release. A surface is returned here only in
                // lock-release mode.
                if (lockTaken)
                {
                    // Unlike the normal release, a surface is not returned here unless
                    // lock-release mode is set.
                    if (isIfSurface)
                    {
                        if (releaseLocg)
                        {
                            m_clsImageProcessingManager.returnSurface(pMaskGenerateParam, 0);
                        }
                    }
                    m_funcImageFileName = string.Empty;
                    if (lockTaken) Monitor.Exit(m_syncObject);

                    // Cleared together with the member copy, matching the normal path.
                    m_lockTaken = lockTaken = false;

                    if (!isIfSurface)
                    {
                        if (pin.IsAllocated)
                        {
                            pin.Free();
                        }
                    }

                    // Ends the request on the exception path, which the catch blocks do not do
                    // themselves.
                    endRequestProcess();
                    DortanexPhotoProUtility.garbageCollect();
                }
            }

            // Returns the last status set: success, a mapped engine or surface error, or a status
            // derived from an exception.
            return returnStatus;
        }
    }
}
