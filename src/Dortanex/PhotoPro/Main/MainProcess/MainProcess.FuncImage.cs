/*
 * Runs one image-edit request from start to finish while holding the m_syncObject lock. It first
 * reads camera and software versions, and when the window ID changes it releases the engine state
 * of the previous window. It then loads the input image from the file, composing multi-frame Float
 * files one frame at a time, or reuses the pointer the caller passed in. Next it builds
 * auto-adjust or picker parameters, sizes and obtains an output buffer, and calls editImage or
 * editImage_quick, repeating with a resume designation while the engine answers retry. The result
 * becomes an SKBitmap through DeployOutputImage. Fields such as m_usLastProcessedWindowID,
 * m_preMode and m_pretAdjustParam carry state into the next call.
 */
using SkiaSharp;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using FileIOManager = Dortanex.PhotoPro.Manager.FileIOManager;
using ImageProcessingManager = Dortanex.PhotoPro.Manager.ImageProcessingManager;


namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// MainProcess
    /// </summary>
    public partial class MainProcess
    {
        #region Public Method
        /// <summary>
        /// requestProcess
        /// </summary>
        /// <param name="param">requestProcess parameter</param>
        /// <returns></returns>
        public int funcImage(FuncImagePram param)
        {
            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★★★★★★★★★★★★★★ start funcImage:{param.fileInfo.FileName}");
            DortanexPhotoProUtility.Log("Thread Start");

            // This call comes before the lock is requested, so it runs even while another
            // funcImage call still holds m_syncObject and this thread is about to block on it.
            preliminaryStop(true, true, false);

            //ロックの取得による多重起動抑止
            bool bLockTaken = false;
            // The ref overload sets bLockTaken to true only once the lock is really held. The
            // FINALIZE block and the finally block both test that flag, so Exit runs exactly when
            // it is owed. The lock covers the whole request, so concurrent funcImage calls run one
            // after another.
            System.Threading.Monitor.Enter(m_syncObject, ref bLockTaken);
            // Copies the flag into a field so other members of the class can see whether a request
            // currently holds the lock.
            m_lockTaken = bLockTaken;

            // Stores a clone of the incoming parameters before any step below changes adjParam,
            // which is taken from the same param object.
            m_CurrentAdjustParam = param.clsAdjustmentParameters.clone();

            // Stays 0 until a step sets it. Both catch blocks replace it only while it is still 0,
            // so a status set before an exception survives.
            int returnStatus = 0;
            // Set at the restore of previous parameters for DataFormat 35 to 42. The cropping
            // branch reads it to drop the colour-temperature and colour-mode flags, then clears it
            // again.
            bool isRemainingRotate = false;

            string sCamType = "";
            ulong ulVersionSW = 0;
            uint uiAFAlgorithm = 0;
            IntPtr pLensData = System.IntPtr.Zero;
            IntPtr pCamData = System.IntPtr.Zero;
            // Output buffer handed to the engine. It ends up as either the address of a pinned
            // managed array or a surface pointer returned by getSurface, and FINALIZE returns it
            // to the engine when a surface flag is set.
            IntPtr pResultImageData = System.IntPtr.Zero;
            IntPtr pInputImage = System.IntPtr.Zero;
            IntPtr pPreliminaryFilename = System.IntPtr.Zero;
            IntPtr pCurrentImageUniqueID = System.IntPtr.Zero;
            IntPtr pCurrentImageLoadID = System.IntPtr.Zero;
            uint firmwareBuildNumber = 0;
            uint uiSurfaceHeightSize = 0;
            SkiaSharp.SKBitmap skImageData = null;
            FileIOManager.ImageFileInfo imageFileInfo = null;
            //編集に使用した矩形（ピクセル）
            ImageProcessingManager.stRECT rcUsedEdited;
            rcUsedEdited = new stRECT();
            //枠外情報
            ImageProcessingManager.ClassAdjustmentParameters adjParam = null;
            // All -1 means no picker region. Only the loupe designations replace it with
            // rcLoupeLockImagePixel; the X3I print path resets it to -1.
            ImageProcessingManager.stRECT stPickerInfo = new stRECT(-1, -1, -1, -1);
            // bGetSurface, bPin and bRequestProcess together decide whether FINALIZE calls
            // returnSurface and deleteSurface. The pinned handle is freed only while bGetSurface
            // is false.
            bool bGetSurface = false;
            uint uiSurfaceNum = 0;
            IntPtr pSurface = System.IntPtr.Zero;
            IntPtr pSurfaceNum = System.IntPtr.Zero;
            GCHandle handle = new GCHandle();
            bool bPin = false;
            bool bRequestProcess = false;

            try
            {
                if (null == param)
                {
                    returnStatus = (int)(E_RP_STATUS.E_RP_OTHER_ERROR);
                    goto FINALIZE;
                }
                DortanexPhotoProUtility.Log("***GetLock***");
                this.m_funcImageFileName = param.fileInfo.FileName;
                imageFileInfo = param.fileInfo;
                rcUsedEdited = param.rcInputImagePixel;
                adjParam = param.clsAdjustmentParameters;
                // Float files keep their frames in x3fDataList, and the first element stands in
                // for the whole file when the camera type, software version and AF algorithm are
                // read. The list therefore must not be empty for Float input.
                switch (imageFileInfo.FileType)
                {
                    case FileIOManager.EmFileType.Float:
                        checkX3FFileVersion(imageFileInfo.x3fDataList[0],
                                                  ref sCamType,
                                                  ref ulVersionSW,
                                                  ref uiAFAlgorithm);
                        break;

                    default:
                        checkX3FFileVersion(imageFileInfo,
                                                  ref sCamType,
                                                  ref ulVersionSW,
                                                  ref uiAFAlgorithm);
                        break;
                }
                // An X3F file whose DataFormat is still 0 gets getInputImageDataformat called on
                // it, so the later switches on DataFormat 35 to 42 work on a filled-in value.
                if (FileIOManager.EmFileType.X3F == imageFileInfo.FileType && 0 == imageFileInfo.DataFormat)
                {
                    m_mainProcess.getInputImageDataformat(imageFileInfo);
                }
                // A quick designation that arrives for a different window than the last one
                // processed is replaced by the designation stored in m_pretAdjustParam from the
                // previous request.
                if (m_usLastProcessedWindowID != adjParam.usWindowID
                    && (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_QUICK == adjParam.uiDevelopingDesignation)
                {
                    adjParam.uiDevelopingDesignation = m_pretAdjustParam.uiDevelopingDesignation;
                }
                // A change to a non-zero window ID finalizes the engine state of the previous
                // window before anything is loaded. A window ID of 0 never triggers this and falls
                // to the else branch instead.
                if (m_usLastProcessedWindowID != adjParam.usWindowID
                    && 0 != adjParam.usWindowID )
                {
                    DortanexPhotoProUtility.Log("usWindowID change from:" + m_usLastProcessedWindowID.ToString() + " to:" + adjParam.usWindowID.ToString() + " So call freeDLLMemory()");
                    ImageProcessingManager.ClassDllCapabilityData dllCapabilityData;

                    // Picks the capability entry for the current file from the AF algorithm,
                    // camera type, software version, firmware version and image limit status, as
                    // found by checkX3FFileVersion above.
                    dllCapabilityData = ImageProcessingManager.SelectDllCapabilityData.selectDllCapabilityData(
                                                    this.clsDllCapabilityDataList,
                                                    uiAFAlgorithm,
                                                    sCamType,
                                                    ulVersionSW,
                                                    getCamFWVersion(imageFileInfo),
                                                    imageFileInfo.getImageLimitStatus());

                    ImageProcessingManager.ClassDllCapabilityData lastDllCapabilityData = getCapabilityClassFromWindowID(this.m_usLastProcessedWindowID);
                    // The extra OTHERSTOP finalize runs only when the previous window's capability
                    // exists and its ulProcessVersion lies in the half-open range from
                    // 0x0003000000000000 up to, but not including, 0xFFFE000000000000.
                    if ((null != lastDllCapabilityData) && 
                        (0x0003000000000000UL <= lastDllCapabilityData.ulProcessVersion) &&
                        (lastDllCapabilityData.ulProcessVersion < 0xFFFE000000000000UL))
                    {
                        finalizeEditImageMain(lastDllCapabilityData, false, this.m_usLastProcessedWindowID, E_FREE_DLL.FREE_DLL_OTHERSTOP);
                    }
                    // Runs for every window change. It uses the new file's capability data but
                    // still passes the old window ID, because it is the old window's memory being
                    // released.
                    finalizeEditImageMain(dllCapabilityData, false, this.m_usLastProcessedWindowID, E_FREE_DLL.FREE_DLL_MAIN_GC_WINDOWRELEASE);

                    ImageProcessingManager.SetAdjustmentParameters.SetFieldPresents(adjParam, (int)EAdjustmentParameters.E_ADJUSTMENT_PARAMETERS_USE_EFFECT_GAIN_VALUE);
                    this.m_usLastProcessedWindowID = adjParam.usWindowID;
                    // The two ranges together cover DataFormat 35 through 42. The switch maps each
                    // pair or group to a sensor model; for example, DataFormat 37 or 38 gives
                    // SENSOR_MODEL_FP_L.
                    if((imageFileInfo.FileType==FileIOManager.EmFileType.X3F || imageFileInfo.FileType==FileIOManager.EmFileType.Float)
                       && (( 35 <= imageFileInfo.DataFormat && imageFileInfo.DataFormat <= 38) || (39 <= imageFileInfo.DataFormat && imageFileInfo.DataFormat <= 42))){
                    switch (imageFileInfo.DataFormat)
                    {
                        case 35:
                        case 36:
                            adjParam.eSensorModel = ESensorModel.SENSOR_MODEL_CAP_23;
                            break;
                        case 37:
                        case 38:
                            adjParam.eSensorModel = ESensorModel.SENSOR_MODEL_FP_L;
                            break;
                        case 39:
                        case 40:
                        case 41:
                        case 42:
                            adjParam.eSensorModel = ESensorModel.SENSOR_MODEL_DP;
                            break;
                    }
                    }
                }
                else
                {
                    // With the window unchanged, the four auto designations drop the effect-gain
                    // flag, so only the first auto request of a window uses the effect gain.
                    if (m_usLastProcessedWindowID == adjParam.usWindowID)
                    {
                        if (((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM == adjParam.uiDevelopingDesignation) ||
                            ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM_FOR_PRINT == adjParam.uiDevelopingDesignation) ||
                            ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO == adjParam.uiDevelopingDesignation) ||
                            ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT == adjParam.uiDevelopingDesignation))
                        {
                            ImageProcessingManager.SetAdjustmentParameters.ReSetFieldPresents(adjParam, EAdjustmentParameters.E_ADJUSTMENT_PARAMETERS_USE_EFFECT_GAIN_VALUE);
                        }
                    }
                }
                //インスタンス引数として、カラースペースを取る。
                switch(imageFileInfo.FileType){
                    // Float files take the colour space from their first frame, mirroring the
                    // version check above.
                    case FileIOManager.EmFileType.Float :
                    adjParam.eColorSpace = getColorSpacePhoto(imageFileInfo.x3fDataList[0], adjParam);
                    break;
                    default :
                    adjParam.eColorSpace = getColorSpacePhoto(imageFileInfo, adjParam);
                    break;
                }

                DortanexPhotoProUtility.Log("*************** WindowsID:" + param.clsAdjustmentParameters.usWindowID + " fileName:"+this.m_funcImageFileName);



                //*************ImageData格納

                List<StructComposeFrame> structComposeFrameList = new List<StructComposeFrame>();

                // This branch loads the input from the file. It runs when the caller passed no
                // input image, or for every request while isEditPrint is set. The else branch
                // reuses the image pointer, lens data and cam data already held in param.
                if (IntPtr.Zero == param.cpInputImage || this.isEditPrint)
                {
                    // Cleared before loading, so a compose-retry request left over from earlier
                    // does not carry into this load.
                    m_mainProcess.RequestComposeRetry = false;
                    uint uiImageDataType = 0;
                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");
                    float fShutterSpeed = 0.0f;
                    // Frame IDs start at 1 and increase in the order frames are composed. Frame 1
                    // becomes the main image for everything after the compose.
                    int uiFrameID = 1;
                    if (FileIOManager.EmFileType.Float == imageFileInfo.FileType && !this.isEditPrint)
                    {
                        int n = 0;
                        // The first pass counts the frames marked Compose into n. The first such
                        // frame also supplies the shutter speed, image size and focus.
                        for (int i = 0; i < imageFileInfo.x3fDataList.Count(); i++)
                        {
                            if (imageFileInfo.x3fDataList[i].Compose)
                            {
                                if (0 == n)
                                {
                                    ////シャッタースピード、FocalPaneFocusPosition、イメージサイズを取得するのみ
                                    ImageProcessingManager.ClassAdjustmentParameters adjParamBase = new ImageProcessingManager.ClassAdjustmentParameters();
                                    // adjParamBase is a throwaway object used only to read
                                    // eImageSize and eFocus for the first composed frame.
                                    fillAdjustParamFromFileInfo(imageFileInfo.x3fDataList[i], 0, ref adjParamBase);
                                    //uiImageDataType取得も行う
                                    getInputImage(imageFileInfo.x3fDataList[i], adjParam.usWindowID, ref pInputImage, ref pLensData, ref rcUsedEdited, ref pCamData, ref uiImageDataType, ref pPreliminaryFilename, ref pCurrentImageUniqueID, ref pCurrentImageLoadID, ref firmwareBuildNumber, ref uiSurfaceHeightSize, false, -1);
                                    fShutterSpeed = m_mainProcess.getShutterSpeed(pCamData);
                                    // These lens and cam buffers serve only the shutter speed; the
                                    // second pass loads its own, so they are freed here.
                                    if (System.IntPtr.Zero != pLensData)
                                    {
                                        Marshal.FreeHGlobal(pLensData);
                                        pLensData = System.IntPtr.Zero;
                                    }

                                    if (System.IntPtr.Zero != pCamData)
                                    {
                                        Marshal.FreeHGlobal(pCamData);
                                        pCamData = System.IntPtr.Zero;
                                    }
                                    // Copies only size and focus from the first frame, so every
                                    // composed frame later clones an adjParam that carries them.
                                    adjParam.eImageSize = adjParamBase.eImageSize;
                                    adjParam.eFocus = adjParamBase.eFocus;
                                }
                                n++;
                            }
                        }
                        // The second pass walks x3fDataList from the last index down to 0. The
                        // highest-indexed frame marked Compose therefore gets frame ID 1 and
                        // supplies the main image.
                        for (int i = imageFileInfo.x3fDataList.Count() - 1; 0 <= i; i--)
                        {
                            if (imageFileInfo.x3fDataList[i].Compose)
                            {
                                StructComposeFrame structComposeFrame = new StructComposeFrame();
                                structComposeFrame.cpLensInfo = System.IntPtr.Zero;
                                structComposeFrame.cpCamFile = System.IntPtr.Zero;
                                structComposeFrame.cpOutputImage = System.IntPtr.Zero;
                                structComposeFrame.cpInputImage = System.IntPtr.Zero;
                                structComposeFrame.rcInputImagePixel = new stRECT();  /* 一時変数格納用矩形 */
                                structComposeFrame.uiImageDataType = 0;
                                structComposeFrame.imageFileInfo = imageFileInfo.x3fDataList[i];
                                // Each frame works on its own clone of adjParam, so per-frame
                                // shutter speed and buffer pointers do not leak into adjParam. The
                                // exception is frame 1, which copies its pointers back below.
                                structComposeFrame.clsAdjustmentParameters = adjParam.clone();
                                //後段の処理で変化たものはそのまま次のループで使用する
                                getInputImage(imageFileInfo.x3fDataList[i], adjParam.usWindowID, ref structComposeFrame.cpInputImage, ref structComposeFrame.cpLensInfo, ref structComposeFrame.rcInputImagePixel, ref structComposeFrame.cpCamFile, ref structComposeFrame.uiImageDataType, ref pPreliminaryFilename, ref pCurrentImageUniqueID, ref pCurrentImageLoadID, ref firmwareBuildNumber, ref uiSurfaceHeightSize, false, uiFrameID);
                                // Frame 1's input image, lens data, cam data, rectangle and data
                                // type become the main ones. Its lens and cam buffers are kept and
                                // attached to adjParam, while later frames free theirs after
                                // composing.
                                if (1 == uiFrameID)
                                {
                                    structComposeFrameList.Add(structComposeFrame);
                                    pInputImage = structComposeFrame.cpInputImage;
                                    pLensData = structComposeFrame.cpLensInfo;
                                    rcUsedEdited = structComposeFrame.rcInputImagePixel;
                                    pCamData = structComposeFrame.cpCamFile;
                                    uiImageDataType = structComposeFrame.uiImageDataType;

                                    adjParam.pLensProfileData = pLensData;
                                    adjParam.pCamfileData = pCamData;
                                    // The frame's DataFormat is resolved first if still 0 and then
                                    // copied onto the parent file info, so the DataFormat switches
                                    // later in the method see the frame's format.
                                    if(imageFileInfo.x3fDataList[i].DataFormat == 0)
                                    {
                                        m_mainProcess.getInputImageDataformat(imageFileInfo.x3fDataList[i]);
                                    }
                                    imageFileInfo.DataFormat = imageFileInfo.x3fDataList[i].DataFormat;
                                }

                                Console.WriteLine("cpInputImage:" + pInputImage.ToString());
                                // Per-frame settings: the shutter value read from this frame's own
                                // file info, plus this frame's own lens and camera buffers.
                                structComposeFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(structComposeFrame.imageFileInfo);
                                structComposeFrame.clsAdjustmentParameters.pLensProfileData = structComposeFrame.cpLensInfo;
                                structComposeFrame.clsAdjustmentParameters.pCamfileData = structComposeFrame.cpCamFile;
                                structComposeFrame.clsAdjustmentParameters.initToneCurvePoints();  //Adjust値の有効・無効を判定して ToneCurve配列をセットする
                                ImageProcessingManager.StructAdjustmentParameters stAdjustmentParametersPre;
                                stAdjustmentParametersPre = new ImageProcessingManager.StructAdjustmentParameters();
                                // A preliminary filename reported by getInputImage is attached to
                                // the frame's parameters before they are turned into the struct.
                                if (System.IntPtr.Zero != pPreliminaryFilename)
                                {
                                    structComposeFrame.clsAdjustmentParameters.pPreliminaryFilename = pPreliminaryFilename;

                                }
                                // Converts the frame's class parameters into the struct that
                                // composeImage takes.
                                getPreparationRequestProcess(imageFileInfo.x3fDataList[i], ref structComposeFrame.clsAdjustmentParameters, ref param, ref stAdjustmentParametersPre);
                                ImageProcessingManager.ClassDllCapabilityData classDllCapabilityData = getCapabilityDataClass(imageFileInfo.x3fDataList[i]);
                                // Passes the total frame count n and this frame's ID. With three
                                // composed frames the calls carry (3,1), (3,2) and (3,3), which
                                // tells the engine which call is the last. bRequestProcess comes
                                // back by ref and later decides whether FINALIZE deletes the
                                // surface.
                                returnStatus = this.m_clsImageProcessingManager.composeImage(
                                     stAdjustmentParametersPre
                                     , classDllCapabilityData
                                     , structComposeFrame.rcInputImagePixel
                                     , getPixcelByteSize(imageFileInfo.x3fDataList[i], structComposeFrame.cpInputImage)
                                     , stPickerInfo
                                     , adjParam.uiDevelopingDesignation
                                     , structComposeFrame.cpInputImage
                                     , param.progressBarCallBack
                                     , param.objData
                                     , ref bRequestProcess
                                     , getCamFWVersion(imageFileInfo.x3fDataList[i])
                                     , Convert.ToUInt16(n)
                                     , Convert.ToUInt16(uiFrameID)
                                     , fShutterSpeed
                                     );
                                // Frames after the first no longer need their lens and camera
                                // buffers once composeImage returns, so those are freed here.
                                // Frame 1's buffers stay attached to adjParam.
                                if (1 < uiFrameID)
                                {
                                    if (System.IntPtr.Zero != structComposeFrame.cpLensInfo)
                                    {
                                        Marshal.FreeHGlobal(structComposeFrame.cpLensInfo);
                                        structComposeFrame.cpLensInfo = System.IntPtr.Zero;
                                    }
                                    if (System.IntPtr.Zero != structComposeFrame.cpCamFile)
                                    {
                                        Marshal.FreeHGlobal(structComposeFrame.cpCamFile);
                                        structComposeFrame.cpCamFile = System.IntPtr.Zero;
                                    }
                                }
                                // Before the last frame, any non-zero status stops the loop. On
                                // the last frame, anything other than
                                // REQUIRED_PRELIMINARY_PROCESSING stops it. With n=3, frames 1 and
                                // 2 must return 0 and frame 3 must return
                                // REQUIRED_PRELIMINARY_PROCESSING for the compose to count as
                                // complete.
                                if ((n != uiFrameID && 0 != returnStatus) || (n == uiFrameID && (int)(E_RP_STATUS.E_RP_REQUIRED_PRELIMINARY_PROCESSING) != returnStatus))
                                {
                                    break;
                                }
                                // A preliminary filename reported after a frame ends the compose
                                // early with REQUIRED_PRELIMINARY_PROCESSING, which the next check
                                // treats as success.
                                if (System.IntPtr.Zero != pPreliminaryFilename)
                                {
                                    returnStatus = (int)(E_RP_STATUS.E_RP_REQUIRED_PRELIMINARY_PROCESSING);
                                    break;
                                }
                                uiFrameID++;
                                DortanexPhotoProUtility.garbageCollect();
                            }
                        }
                        // REQUIRED_PRELIMINARY_PROCESSING is the success status of the compose. It
                        // jumps to EXIT and carries on to parameter setup with frame 1 as the
                        // input. Any other status is mapped and ends the request.
                        if ((int)(E_RP_STATUS.E_RP_REQUIRED_PRELIMINARY_PROCESSING) == returnStatus)
                        {
                            goto EXIT;
                        }
                        returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        goto FINALIZE;
                    }
                    // Non-Float files are loaded in one call with frame ID -1.
                    if (FileIOManager.EmFileType.Float != imageFileInfo.FileType)
                    {
                        Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ getInputImage start");
                        getInputImage(imageFileInfo, adjParam.usWindowID, ref pInputImage, ref pLensData, ref rcUsedEdited, ref pCamData, ref uiImageDataType, ref pPreliminaryFilename, ref pCurrentImageUniqueID, ref pCurrentImageLoadID, ref firmwareBuildNumber, ref uiSurfaceHeightSize, false, -1);
                        Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ getInputImage   end");
                        Console.WriteLine("cpInputImage:" + pInputImage.ToString());
                    }
                    // Target of the compose success jump. Composed Float files and directly loaded
                    // files share the parameter setup from here on.
                    EXIT:
                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                    // For the four auto designations, a missing output size is filled in from the
                    // edited rectangle. For example, right 6000 and bottom 4000 give usWidth 6000
                    // and usHeight 4000.
                    if (adjParam.usWidth == 0 || adjParam.usHeight == 0)
                    {
                        //editImage（調整なしの初回起動に必要なパラメータ）
                        if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM == adjParam.uiDevelopingDesignation ||
                           (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM_FOR_PRINT == adjParam.uiDevelopingDesignation ||
                           (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO == adjParam.uiDevelopingDesignation ||
                           (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT == adjParam.uiDevelopingDesignation)
                        {
                            adjParam.usWidth = (UInt16)(rcUsedEdited.right);
                            adjParam.usHeight = (UInt16)(rcUsedEdited.bottom);

                        }
                    }

                    // The lens pointer is copied only for X3F files that produced lens data, or
                    // for file types other than X3F and Float. Float files never pass here; their
                    // pointer was already set from frame 1. The cam-data check below follows the
                    // same rule.
                    if ((FileIOManager.EmFileType.X3F == imageFileInfo.FileType && pLensData != System.IntPtr.Zero) || ((FileIOManager.EmFileType.X3F != imageFileInfo.FileType) && (FileIOManager.EmFileType.Float != imageFileInfo.FileType)))
                    {
                        adjParam.pLensProfileData = pLensData;
                    }
                    if ((FileIOManager.EmFileType.X3F == imageFileInfo.FileType && pCamData != System.IntPtr.Zero) || ((FileIOManager.EmFileType.X3F != imageFileInfo.FileType) && (FileIOManager.EmFileType.Float != imageFileInfo.FileType)))
                    {
                        adjParam.pCamfileData = pCamData;
                    }
                    /****************/
                    //オートアジャスト
                    bool needAutoAdjust = ImageProcessingManager.SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.E_ADJUSTMENT_PARAMETERS_SAVE_IMAGE);
                    if (imageFileInfo.FileType == FileIOManager.EmFileType.X3F || imageFileInfo.FileType == FileIOManager.EmFileType.Float)
                    {
                        if (pCamData == System.IntPtr.Zero)
                        {
                            needAutoAdjust = true;
                        }
                    }

                    if (ImageProcessingManager.SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.E_ADJUSTMENT_PARAMETERS_USE_EFFECT_GAIN_VALUE))
                    {
                        needAutoAdjust = true;
                    }
                    if (((uint)Dortanex.PhotoPro.Common.EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO == adjParam.uiDevelopingDesignation
                        || (uint)Dortanex.PhotoPro.Common.EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT == adjParam.uiDevelopingDesignation))
                    {

                        if (imageFileInfo.FileType == FileIOManager.EmFileType.Float)
                        {
                            needAutoAdjust = false;
                        }
                        else
                        {
                            needAutoAdjust = false;
                        }
                    }
                    if (needAutoAdjust)
                    {
                        // When the caller supplied no auto parameters, they start as a clone of
                        // the current adjustment parameters. initAutoParam and copyAutoParam below
                        // need that object.
                        if (null == param.clsAutoAdjustmentParameters)
                        {
                            param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                        }
                        // Repeats the pointer rule from above just before getAutoAdjustParam_1St
                        // reads adjParam.
                        if ((FileIOManager.EmFileType.X3F == imageFileInfo.FileType && pLensData != System.IntPtr.Zero) || ((FileIOManager.EmFileType.X3F != imageFileInfo.FileType) && (FileIOManager.EmFileType.Float != imageFileInfo.FileType)))
                        {
                            adjParam.pLensProfileData = pLensData;
                        }
                        if ((FileIOManager.EmFileType.X3F == imageFileInfo.FileType && pCamData != System.IntPtr.Zero) || ((FileIOManager.EmFileType.X3F != imageFileInfo.FileType) && (FileIOManager.EmFileType.Float != imageFileInfo.FileType)))
                        {
                            adjParam.pCamfileData = pCamData;
                        }

                        // The white-balance preset, colour mode and duotone preset are saved
                        // before auto adjustment may overwrite them. EditWithoutAuto mode puts
                        // them back afterwards.
                        EWhiteBalancePreset eWhiteBalancePreset = adjParam.eWhiteBalancePreset;
                        EColorMode eColorMode = adjParam.eColorMode;
                        EColorModeDuoTone eColorModeDuoTone = adjParam.eDuoTonePreset;

                        // Computes the auto parameters from the loaded input image. A failure is
                        // mapped and ends the request before any auto values are applied.
                        returnStatus = getAutoAdjustParam_1St(imageFileInfo, uiImageDataType, ref adjParam, pInputImage, ref param, param.progressBarCallBack, param.objData);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        if (returnStatus != (int)E_RP_STATUS.E_RP_SUCCEEDED)
                        {
                            returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                            goto FINALIZE;
                        }
                        param.m_clsAutoAdjustmentParameters.initAutoParam();
                        // In Auto mode the computed auto values are copied into adjParam.
                        // EditWithoutAuto keeps the computed values except the three saved
                        // presets, and other modes change nothing here.
                        if (EmFilterMode.Auto == param.filterMode)
                        {
                            param.m_clsAutoAdjustmentParameters.copyAutoParam(ref adjParam);
                            if (param.filterMode == EmFilterMode.Auto && (adjParam.uiDevelopingDesignation == ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING) || adjParam.uiDevelopingDesignation == ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING)))
                            {
                                switch (imageFileInfo.DataFormat)
                                {
                                    case 35:/****DP1***/
                                    case 36:/****DP2***/
                                    case 37:/****FP ***/
                                    case 38:/****FP L***/
                                    case 39:/****DP0Quattro***/
                                    case 40:/****DP1Quattro***/
                                    case 41:/****DP2Quattro***/
                                    case 42:/****DP3Quattro***/
                                        if (adjParam.uiDevelopingDesignation == ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING))
                                        {
                                            adjParam.uiDevelopingDesignation = ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_AUTO);

                                        }
                                        if (adjParam.uiDevelopingDesignation == ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING))
                                        {
                                            adjParam.uiDevelopingDesignation = ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING_AUTO);

                                        }
                                        break;
                                }
                            }
                        }
                        else if (EmFilterMode.EditWithoutAuto == param.filterMode)
                        {
                            // Restores the user's white balance, colour mode and duotone choice
                            // over whatever auto adjustment set.
                            adjParam.eWhiteBalancePreset = eWhiteBalancePreset;
                            adjParam.eColorMode = eColorMode;
                            adjParam.eDuoTonePreset = eColorModeDuoTone;
                        }

                        // Resets all six field-presence masks to their saved Org copies, undoing
                        // flags set earlier in this request, such as the effect-gain flag.
                        adjParam.ulFieldPresents0 = adjParam.ulFieldPresents0Org;
                        adjParam.ulFieldPresents1 = adjParam.ulFieldPresents1Org;
                        adjParam.ulFieldPresents2 = adjParam.ulFieldPresents2Org;
                        adjParam.ulFieldPresents3 = adjParam.ulFieldPresents3Org;
                        adjParam.ulFieldPresents4 = adjParam.ulFieldPresents4Org;
                        adjParam.ulFieldPresents5 = adjParam.ulFieldPresents5Org;
                        // Only plain REFLECTING or NOT_REFLECTING recompute the output size from
                        // the edited rectangle. Auto and ORIGINAL designations keep the size set
                        // earlier.
                        if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING == adjParam.uiDevelopingDesignation ||
                            (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING == adjParam.uiDevelopingDesignation)
                        {
                            calcOutputWidthAndHeight(rcUsedEdited.right, rcUsedEdited.bottom, ref adjParam);
                        }
                    }
                    else if (param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO ||
                        param.clsAdjustmentParameters.uiDevelopingDesignation == (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT)
                    {
                        // Without auto adjustment, the ORIGINAL_AUTO designations take their
                        // save-image parameters from setSaveImageParam instead.
                        setSaveImageParam(uiImageDataType, imageFileInfo, ref adjParam, ref pInputImage);
                    }

                    // The mode and a parameter clone are remembered for the next request unless
                    // filtering is disabled or an X3I print is running. m_preMode is what lets the
                    // reuse path detect a switch into Auto.
                    if (EmFilterMode.Disabled != param.filterMode && !m_mainProcess.isX3IPrint)
                    {
                        this.m_preMode = param.filterMode;
                        this.m_pretAdjustParam = param.clsAdjustmentParameters.clone();
                    }
                    switch (imageFileInfo.DataFormat)
                    {
                        case 35:/****DP1***/
                        case 36:/****DP2***/
                        case 37:/****FP ***/
                        case 38:/****FP L***/
                        case 39:/****DP0Quattro***/
                        case 40:/****DP1Quattro***/
                        case 41:/****DP2Quattro***/
                        case 42:/****DP3Quattro***/
                            // For DataFormat 35 to 42 the noise-reduction flag is set in both
                            // branches. Only bAutoProcess differs: it is true for Auto mode with a
                            // non-quick designation and false otherwise.
                            if (param.filterMode == EmFilterMode.Auto && param.clsAdjustmentParameters.uiDevelopingDesignation != (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_QUICK)
                            {   /***　平滑化 **/
                                adjParam.ulFieldPresents3 |= ((uint)EAdjustmentParametersFieldPresents3.E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION);
                                adjParam.bAutoProcess = true;
                            }
                            else
                            {	/***　平滑化 ***/
                                adjParam.ulFieldPresents3 |= ((uint)EAdjustmentParametersFieldPresents3.E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION);
                                adjParam.bAutoProcess = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {

                    // An X3I print always develops with REFLECTING and no picker region.
                    if (m_mainProcess.isX3IPrint)
                    {
                        adjParam.uiDevelopingDesignation = (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING;
                        stPickerInfo.left = -1;
                        stPickerInfo.top = -1;
                        stPickerInfo.right = -1;
                        stPickerInfo.bottom = -1;
                    }

                    // The WB, dust, spot and RGB picker modes recompute parameters from the picked
                    // point. A failure ends the request with the mapped status.
                    if (E_SELF_ADJ.DEF_SELF_ADJ_WB == param.pickerMode || E_SELF_ADJ.DEF_SELF_ADJ_DUST == param.pickerMode || E_SELF_ADJ.DEF_PICKER_MODE_SPOT == param.pickerMode || E_SELF_ADJ.DEF_PICKER_MODE_RGB == param.pickerMode)
                    {
                        checkPointerOfAdjustParam(imageFileInfo, ref adjParam, ref param);

                        // Without binning, the output width and height are saved before
                        // getPickerAdjustParam and put back afterwards, so the picker cannot
                        // change the output size.
                        if (EBinningSettingParameters.EBINNING_NULL == adjParam.eBinningSetting)
                        {
                            ushort original_usWidth = adjParam.usWidth;
                            ushort original_usHeight = adjParam.usHeight;
                            returnStatus = getPickerAdjustParam(imageFileInfo, ref param, ref adjParam);
                            adjParam.usHeight = original_usHeight;
                            adjParam.usWidth = original_usWidth;

                        }
                        else
                        {
                            returnStatus = getPickerAdjustParam(imageFileInfo, ref param, ref adjParam);
                        }
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        if (returnStatus != (int)E_RP_STATUS.E_RP_SUCCEEDED)
                        {
                            returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                            goto FINALIZE;
                        }
                    }
                    // Loupe designations pass the locked loupe rectangle to the engine as the
                    // picker region. Other designations keep -1 for every edge.
                    if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE == adjParam.uiDevelopingDesignation ||
                      (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE_LOCK == adjParam.uiDevelopingDesignation)
                    {
                        stPickerInfo.left = adjParam.rcLoupeLockImagePixel.left;
                        stPickerInfo.top = adjParam.rcLoupeLockImagePixel.top;
                        stPickerInfo.right = adjParam.rcLoupeLockImagePixel.right;
                        stPickerInfo.bottom = adjParam.rcLoupeLockImagePixel.bottom;
                    }
                    else
                    {
                        // Auto adjustment is recomputed only for X3F or Float files in Auto mode
                        // when the previous request was not in Auto mode, or during an X3I print.
                        // Setting m_preMode to Auto below makes the next Auto request skip this
                        // step.
                        if ((imageFileInfo.FileType == FileIOManager.EmFileType.Float || imageFileInfo.FileType == FileIOManager.EmFileType.X3F)
                            && param.filterMode == EmFilterMode.Auto && (this.m_preMode != EmFilterMode.Auto || m_mainProcess.isX3IPrint))
                        {
                            if (this.m_preMode != EmFilterMode.Auto || m_mainProcess.isX3IPrint)
                            {
                                this.m_preMode = EmFilterMode.Auto;
                                // When earlier parameters exist and no X3I print is running, the
                                // previous request's parameters are restored. The current width,
                                // height and process mode are kept, so only adjustment values come
                                // from the earlier request.
                                if (null != this.m_pretAdjustParam && !m_mainProcess.isX3IPrint)
                                {
                                    ushort original_usWidth = adjParam.usWidth;
                                    ushort original_usHeight = adjParam.usHeight;

                                    EProcessMode original_eProcessMode = adjParam.eProcessMode;
                                    switch (imageFileInfo.DataFormat)
                                    {
                                        case 35:/****DP1***/
                                        case 36:/****DP2***/
                                        case 37:/****FP ***/
                                        case 38:/****FP L***/
                                        case 39:/****DP0Quattro***/
                                        case 40:/****DP1Quattro***/
                                        case 41:/****DP2Quattro***/
                                        case 42:/****DP3Quattro***/
                                            //保存時も考慮したコードなので現状のまま前回の状態と同じにする
                                            isRemainingRotate = true;
                                            // For DataFormat 35 to 42 this restore also sets
                                            // isRemainingRotate, which the cropping branch later
                                            // uses to drop the colour-temperature and colour-mode
                                            // flags.
                                            adjParam = m_pretAdjustParam.clone();
                                            adjParam.usWidth = original_usWidth;
                                            adjParam.usHeight = original_usHeight;
                                            adjParam.eProcessMode = original_eProcessMode;

                                            break;
                                        default:
                                            adjParam = m_pretAdjustParam.clone();
                                            adjParam.usWidth = original_usWidth;
                                            adjParam.usHeight = original_usHeight;
                                            adjParam.eProcessMode = original_eProcessMode;
                                            break;
                                    }

                                    // The restored parameters also become the base of the auto
                                    // parameters that copyAutoParam writes back below.
                                    param.m_clsAutoAdjustmentParameters = adjParam.clone();

                                }
                                else
                                {
                                    param.m_clsAutoAdjustmentParameters = adjParam.clone();

                                }

                                // Here the input image comes from param.cpInputImage and the data
                                // type from eImageData, because this path loaded nothing from the
                                // file.
                                returnStatus = getAutoAdjustParam_1St(imageFileInfo, (uint)param.clsAdjustmentParameters.eImageData, ref adjParam, param.cpInputImage, ref param, param.progressBarCallBack, param.objData);
                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                                // The auto values are copied into adjParam before the status
                                // check. A failed call therefore still changes adjParam, but the
                                // request then ends at FINALIZE.
                                param.m_clsAutoAdjustmentParameters.copyAutoParam(ref adjParam);
                                // Outside X3I print the auto result is remembered for the next
                                // request. During a print the output size is taken back from
                                // param.m_clsAdjustmentParameters, overriding any size from the
                                // auto step.
                                if (!m_mainProcess.isX3IPrint)
                                {
                                    this.m_pretAdjustParam = adjParam.clone();
                                }
                                else
                                {
                                    adjParam.usWidth = param.m_clsAdjustmentParameters.usWidth;
                                    adjParam.usHeight = param.m_clsAdjustmentParameters.usHeight;
                                }
                                switch (imageFileInfo.DataFormat)
                                {
                                    default:
                                        break;
                                    case 35:/****DP1***/
                                    case 36:/****DP2***/
                                    case 37:/****FP ***/
                                    case 38:/****FP L***/
                                    case 39:/****DP0Quattro***/
                                    case 40:/****DP1Quattro***/
                                    case 41:/****DP2Quattro***/
                                    case 42:/****DP3Quattro***/
                                        /***　平滑化 **/
                                        adjParam.ulFieldPresents3 |= ((uint)EAdjustmentParametersFieldPresents3.E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION);
                                        adjParam.bAutoProcess = true;
                                        break;
                                }
                                // The status check comes after the noise-reduction flags are set,
                                // so those changes happen whether or not auto adjustment
                                // succeeded.
                                if (E_RP_STATUS.E_RP_SUCCEEDED != (E_RP_STATUS)returnStatus)
                                {
                                    returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                                    goto FINALIZE;
                                }
                            }
                        }
                        else
                        {
                            switch (imageFileInfo.DataFormat)
                            {
                                case 35:/****DP1***/
                                case 36:/****DP2***/
                                case 37:/****FP ***/
                                case 38:/****FP L***/
                                case 39:/****DP0Quattro***/
                                case 40:/****DP1Quattro***/
                                case 41:/****DP2Quattro***/
                                case 42:/****DP3Quattro***/
                                    // For DataFormat 35 to 42, leaving Auto for a mode other than
                                    // Disabled keeps noise reduction on for this request, while
                                    // every other case clears it. For example, Auto then Edit sets
                                    // the flag, and Edit then Edit clears it. bAutoProcess is
                                    // false in both branches.
                                    if (EmFilterMode.Auto == this.m_preMode && EmFilterMode.Auto != param.filterMode && EmFilterMode.Disabled != param.filterMode)
                                    {	/***　平滑化 **/
                                        adjParam.ulFieldPresents3 |= ((uint)EAdjustmentParametersFieldPresents3.E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION);
                                        adjParam.bAutoProcess = false;
                                    }
                                    else
                                    {	/***　平滑化 ***/
                                        adjParam.ulFieldPresents3 &= ~((uint)EAdjustmentParametersFieldPresents3.E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION);
                                        adjParam.bAutoProcess = false;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            // Quick designations do not update the remembered mode or parameters,
                            // so the next full edit compares against the last non-quick state.
                            if (EmFilterMode.Disabled != param.filterMode &&
                                !m_mainProcess.isX3IPrint && EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_QUICK != (EAdjustmentParametersDevelopingDesignation)adjParam.uiDevelopingDesignation)
                            {
                                this.m_preMode = param.filterMode;
                                this.m_pretAdjustParam = adjParam.clone();
                            }
                        }
                    }
                    // The reuse path takes the input, lens and cam pointers from param. These are
                    // the pointers later passed to imageEditEndCallBack.
                    pInputImage = param.cpInputImage;
                    pLensData = param.cpLensInfo;
                    pCamData = param.clsAdjustmentParameters.pCamfileData;
                }    //if (IntPtr.Zero == param.cpInputImage || isEditPrint)

                // Cleared on every request before editing. It is filled again only after an
                // editImage_quick call, so it holds parameters only when this request ran the
                // quick path.
                if (null != this.m_pretAdjustParam_quick)
                {
                    this.m_pretAdjustParam_quick = null;
                }
                // A Float file whose DataFormat is still unresolved at this point is resolved now,
                // before the struct parameters are built.
                if(FileIOManager.EmFileType.Float == imageFileInfo.FileType && imageFileInfo.DataFormat == 0)
                {
                    m_mainProcess.getInputImageDataformat(imageFileInfo);
                }
                // A preliminary filename applies only when the image was loaded from the file in
                // this request.
                if ((System.IntPtr.Zero == param.cpInputImage || isEditPrint)
                && System.IntPtr.Zero != pPreliminaryFilename)
                {
                    adjParam.pPreliminaryFilename = pPreliminaryFilename;
                }

                // Converts adjParam into the struct used by getOutputImageSize and by every
                // editImage call below. Later changes made to the struct do not go back into
                // adjParam.
                adjParam.initToneCurvePoints();  //Adjust値の有効・無効を判定して ToneCurve配列をセットする
                ImageProcessingManager.StructAdjustmentParameters stAdjustmentParameters;
                stAdjustmentParameters = new ImageProcessingManager.StructAdjustmentParameters();
                getPreparationRequestProcess(imageFileInfo, ref adjParam, ref param, ref stAdjustmentParameters);

                Int32 uiOutputImagePixelByteSize = 0;
                UInt16 usNumberOfMemorySurface = 0;

                // Cropping develops only the zoom rectangle. For example, zoom left 100 and right
                // 600 give a width of 500.
                if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_CROPPING == adjParam.uiDevelopingDesignation)
                {
                    UInt16 usWidth = stAdjustmentParameters.usWidth;
                    UInt16 usHeight = stAdjustmentParameters.usHeight;

                    stAdjustmentParameters.usWidth = (UInt16)(stAdjustmentParameters.usZoomRight - stAdjustmentParameters.usZoomLeft);
                    stAdjustmentParameters.usHeight = (UInt16)(stAdjustmentParameters.usZoomBottom - stAdjustmentParameters.usZoomTop);
                    // The colour-temperature and colour-mode flags are cleared when the crop keeps
                    // the previous size, or after a restore for DataFormat 35 to 42.
                    // isRemainingRotate is then reset so it affects only this request.
                    if (isRemainingRotate || (usWidth == stAdjustmentParameters.usWidth && usHeight == stAdjustmentParameters.usHeight))
                    {
                        stAdjustmentParameters.ulFieldPresents0 &= ~((uint)EAdjustmentParametersFieldPresents0.E_ADJUSTMENT_PARAMETERS_COLOR_TEMPERATURE);
                        stAdjustmentParameters.ulFieldPresents0 &= ~((uint)EAdjustmentParametersFieldPresents0.E_ADJUSTMENT_PARAMETERS_COLOR_MODE);
                    }
                    isRemainingRotate = false;
                }
                else if (EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE != (EAdjustmentParametersDevelopingDesignation)adjParam.uiDevelopingDesignation &&
                  EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE_LOCK != (EAdjustmentParametersDevelopingDesignation)adjParam.uiDevelopingDesignation)
                {
                    // Outside cropping and loupe, both zoom rectangles get left and top 65535 and
                    // right and bottom 0, so no zoom or display area is passed to the engine.
                    stAdjustmentParameters.usZoomDisplayLeft = 65535;
                    stAdjustmentParameters.usZoomDisplayRight = 0;
                    stAdjustmentParameters.usZoomDisplayTop = 65535;
                    stAdjustmentParameters.usZoomDisplayBottom = 0;
                    stAdjustmentParameters.usZoomLeft = 65535;
                    stAdjustmentParameters.usZoomRight = 0;
                    stAdjustmentParameters.usZoomTop = 65535;
                    stAdjustmentParameters.usZoomBottom = 0;
                    // When no display ratio was set, numerator and denominator both become
                    // Int32.MaxValue.
                    if (!ImageProcessingManager.SetAdjustmentParameters.IsFieldPresents(adjParam, EAdjustmentParameters.E_ADJUSTMENT_PARAMETERS_DISPLAY_RATIO))
                    {
                        stAdjustmentParameters.srDisplayRatio.slDen = Int32.MaxValue;
                        stAdjustmentParameters.srDisplayRatio.slNum = Int32.MaxValue;
                    }
                }

                ImageProcessingManager.ClassDllCapabilityData dllCapabilityData2;
                // Taken from param.fileInfo, so for Float files this is the parent file info
                // rather than a single frame. It is reused for every editImage call below.
                dllCapabilityData2 = getCapabilityDataClass(param.fileInfo);

                // Reports how many bytes the output will take for these parameters. That number
                // decides the buffer strategy below and the total the retry loop counts down.
                returnStatus = this.m_clsImageProcessingManager.getOutputImageSize(stAdjustmentParameters,
                       dllCapabilityData2,
                       uiAFAlgorithm,
                       sCamType,
                       ulVersionSW,
                       rcUsedEdited,
                       getPixcelByteSize(imageFileInfo, pInputImage),
                       adjParam.uiDevelopingDesignation,
                       getCamFWVersion(imageFileInfo),
                       ref uiOutputImagePixelByteSize);
                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                if (returnStatus != (int)E_RP_STATUS.E_RP_SUCCEEDED)
                {
                    returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                    goto FINALIZE;
                }
                // In a 64-bit process, an output smaller than NEED_TO_USE_SURFACE_SIZE goes into a
                // pinned managed array. Larger outputs, or any 32-bit process, use an engine
                // surface.
                if (uiOutputImagePixelByteSize < ImageProcessingManager.ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE && 4 != System.IntPtr.Size)
                {
                    // Rounds the buffer up to whole millions of bytes, always adding one. For
                    // example, 2,500,000 bytes gives 2 + 1 = 3 units, which is a 3,000,000-byte
                    // array.
                    usNumberOfMemorySurface = (ushort)((uiOutputImagePixelByteSize / 1000 / 1000) + 1);
                    byte[] bTemporaryMemorySurface;
                    bTemporaryMemorySurface = new byte[(usNumberOfMemorySurface) * 1000 * 1000];
                    // Pinning keeps the array at a fixed address while the engine writes to it.
                    // The handle is freed at FINALIZE or in finally while bGetSurface is false.
                    handle = GCHandle.Alloc(bTemporaryMemorySurface, GCHandleType.Pinned);
                    pResultImageData = handle.AddrOfPinnedObject();
                }
                else
                {
                    // Two unmanaged cells for getSurface to fill: an int for the surface number
                    // and an IntPtr for the surface address.
                    pSurfaceNum = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int))); //（返り値）Surface 番号が代入された領域へのポインタ
                    pSurface = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(System.IntPtr)));//（返り値）Surface へのポインタが代入された領域へのポインタ
                    // This seed value is written into the number cell before getSurface is called.
                    uiSurfaceNum = 0x00010000;
                    Marshal.StructureToPtr(uiSurfaceNum, pSurfaceNum,false);

                    if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM_FOR_PRINT == adjParam.uiDevelopingDesignation ||
                        (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT == adjParam.uiDevelopingDesignation ||
                        (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM == adjParam.uiDevelopingDesignation ||
                        (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO == adjParam.uiDevelopingDesignation)
                    {
                        // The surface number that comes back selects an entry of
                        // SURFACE_NUMSIZETABLE. The mask keeps bits 8 to 23 and the shift drops
                        // all but bits 16 to 23, minus one. For example, 0x00030000 gives 3 and
                        // index 2.
                        returnStatus = this.m_clsImageProcessingManager.getSurface(this.m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, pSurface, pSurfaceNum);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        uint uiSurfaceNumber = (uint)Marshal.PtrToStructure(pSurfaceNum, typeof(uint));
                        usNumberOfMemorySurface = (ushort)Const.SURFACE_NUMSIZETABLE[(((int)uiSurfaceNumber & 0x00FFFF00) >>> 16) - 1];
                        // For the auto designations bPin is set, which makes FINALIZE return the
                        // surface and lets finally return it after an exception.
                        bPin = true;
                    }
                    else
                    {
                        returnStatus = this.m_clsImageProcessingManager.getSurface(this.m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, pSurface, pSurfaceNum);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        uint uiSurfaceNumber = (uint)Marshal.PtrToStructure(pSurfaceNum, typeof(uint));
                        usNumberOfMemorySurface = (ushort)Const.SURFACE_NUMSIZETABLE[(((int)uiSurfaceNumber & 0x00FFFF00) >>> 16) - 1];

                    }
                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                    // On OK the surface address is read out of its cell and bGetSurface is set.
                    // Any other result is mapped to a surface error and ends the request.
                    if (returnStatus == (int)(EIFReturnCode.OK))
                    {
                        pResultImageData = (IntPtr)Marshal.PtrToStructure(pSurface, typeof(System.IntPtr));

                        bGetSurface = true;
                    }

                    else
                    {
                        returnStatus = getSurfaceErrReturnStatus((Dortanex.PhotoPro.Common.EIFSurfaceReturnCode)returnStatus);
                        goto FINALIZE;
                    }
                }
                // Logs the six field-presence masks of the struct exactly as they go to the
                // engine.
                DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------");
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + stAdjustmentParameters.ulFieldPresents0.ToString("X8"));
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + stAdjustmentParameters.ulFieldPresents1.ToString("X8"));
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + stAdjustmentParameters.ulFieldPresents2.ToString("X8"));
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + stAdjustmentParameters.ulFieldPresents3.ToString("X8"));
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + stAdjustmentParameters.ulFieldPresents4.ToString("X8"));
                DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + stAdjustmentParameters.ulFieldPresents5.ToString("X8"));


                DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + stAdjustmentParameters.usWidth);
                DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + stAdjustmentParameters.usHeight);
                DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + adjParam.uiDevelopingDesignation);


                if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE == adjParam.uiDevelopingDesignation ||
                   (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_LOUPE_LOCK == adjParam.uiDevelopingDesignation)
                {
                    DortanexPhotoProUtility.Log("++++++++ [editImage Pre: rcLoupeLockImagePixel:(" + stPickerInfo.left + "," + stPickerInfo.top + "," + stPickerInfo.right + "," + stPickerInfo.bottom + ")");
                }

                if (this.m_pLastCamFile != stAdjustmentParameters.pCamfileData)
                {
                    DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile + " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData);
                }

                // Reset before editing. Only the success callback at FINALIZE sets it to true
                // again.
                isQuick = false;
                // Both branches run the same choice. The only difference is that Float files read
                // the firmware version from their first frame.
                switch (imageFileInfo.FileType)
                {
                    case FileIOManager.EmFileType.Float:

                        // The quick path is chosen from the designation on
                        // param.clsAdjustmentParameters. isRunQuick is true only while
                        // editImage_quick is running.
                        if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_QUICK == param.clsAdjustmentParameters.uiDevelopingDesignation)
                        {
                            isRunQuick = true;
                            // editImage_quick takes the struct by value, while editImage takes it
                            // by ref and can update it. The width and height stored after success
                            // come from that updated struct.
                            returnStatus = this.m_clsImageProcessingManager.editImage_quick(
                               stAdjustmentParameters,
                               dllCapabilityData2,
                               rcUsedEdited,
                               getPixcelByteSize(imageFileInfo, pInputImage),
                               stPickerInfo,
                               adjParam.uiDevelopingDesignation,
                               pInputImage,
                               param.progressBarCallBack,
                               param.objData,
                               ref pResultImageData,
                               ref bGetSurface,
                               getCamFWVersion(imageFileInfo.x3fDataList[0]),
                               usNumberOfMemorySurface);
                            this.m_pretAdjustParam_quick = adjParam.clone();
                            isRunQuick = false;
                        }
                        else
                        {
                            returnStatus = this.m_clsImageProcessingManager.editImage(
                               ref stAdjustmentParameters,
                               dllCapabilityData2,
                               rcUsedEdited,
                               getPixcelByteSize(imageFileInfo, pInputImage),
                               stPickerInfo,
                               adjParam.uiDevelopingDesignation,
                               pInputImage,
                               param.progressBarCallBack,
                               param.objData,
                               ref pResultImageData,
                               ref bGetSurface,
                               getCamFWVersion(imageFileInfo.x3fDataList[0]),
                               usNumberOfMemorySurface);
                        }
                        break;
                    default:
                        if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_NOT_REFLECTING_QUICK == param.clsAdjustmentParameters.uiDevelopingDesignation)
                        {
                            isRunQuick = true;
                            returnStatus = this.m_clsImageProcessingManager.editImage_quick(
                               stAdjustmentParameters,
                               dllCapabilityData2,
                               rcUsedEdited,
                               getPixcelByteSize(imageFileInfo, pInputImage),
                               stPickerInfo,
                               adjParam.uiDevelopingDesignation,
                               pInputImage,
                               param.progressBarCallBack,
                               param.objData,
                               ref pResultImageData,
                               ref bGetSurface,
                               getCamFWVersion(imageFileInfo),
                               usNumberOfMemorySurface);
                            this.m_pretAdjustParam_quick = adjParam.clone();
                            isRunQuick = false;
                        }
                        else
                        {
                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ requestProcess start");
                            returnStatus = this.m_clsImageProcessingManager.editImage(
                                ref stAdjustmentParameters,
                                dllCapabilityData2,
                                rcUsedEdited,
                                getPixcelByteSize(imageFileInfo, pInputImage),
                                stPickerInfo,
                                adjParam.uiDevelopingDesignation,
                                pInputImage,
                                param.progressBarCallBack,
                                param.objData,
                                ref pResultImageData,
                                ref bGetSurface,
                                getCamFWVersion(imageFileInfo),
                                usNumberOfMemorySurface);
                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ requestProcess   end");
                        }
                        Console.WriteLine("RequestProcess End   : " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                        break;
                }

                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");

                // ERR_REQUIRED_COMPOSE means the engine wants a compose before it can edit. For
                // Float files the compose is redone and editImage is called again. Other file
                // types skip this block, so the status is treated as an error below.
                if ((int)EIFReturnCode.ERR_REQUIRED_COMPOSE == returnStatus)
                {   /*****QuattroでのFoveon画像の検査用に、1枚でもComposeしている***/

                    uint uiImageDataType = 0;
                    DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");
                    float fShutterSpeed = 0.0f;
                    int uiFrameID = 1;
                    // This repeat of the compose always passes frame ID -1 to getInputImage and
                    // does not check for a preliminary filename. Otherwise it follows the first
                    // compose, including keeping frame 1's buffers and freeing the later frames'.
                    if (FileIOManager.EmFileType.Float == imageFileInfo.FileType)
                    {
                        int n = 0;
                        for (int i = 0; i < imageFileInfo.x3fDataList.Count(); i++)
                        {
                            if (imageFileInfo.x3fDataList[i].Compose)
                            {
                                if (0 == n)
                                {
                                    ////シャッタースピード、FocalPaneFocusPosition、イメージサイズを取得するのみ
                                    ImageProcessingManager.ClassAdjustmentParameters adjParamBase = new ImageProcessingManager.ClassAdjustmentParameters();
                                    fillAdjustParamFromFileInfo(imageFileInfo.x3fDataList[i], 0, ref adjParamBase);
                                    //uiImageDataType取得も行う
                                    getInputImage(imageFileInfo.x3fDataList[i], adjParam.usWindowID, ref pInputImage, ref pLensData, ref rcUsedEdited, ref pCamData, ref uiImageDataType, ref pPreliminaryFilename, ref pCurrentImageUniqueID, ref pCurrentImageLoadID, ref firmwareBuildNumber, ref uiSurfaceHeightSize, false, -1);
                                    fShutterSpeed = m_mainProcess.getShutterSpeed(adjParamBase.pCamfileData);
                                    // These lens and cam buffers are not used here; the second
                                    // pass loads its own, so they are freed here.
                                    if (System.IntPtr.Zero != pLensData)
                                    {
                                        Marshal.FreeHGlobal(pLensData);
                                        pLensData = System.IntPtr.Zero;
                                    }

                                    if (System.IntPtr.Zero != pCamData)
                                    {
                                        Marshal.FreeHGlobal(pCamData);
                                        pCamData = System.IntPtr.Zero;
                                    }
                                    adjParam.eImageSize = adjParamBase.eImageSize;
                                    adjParam.eFocus = adjParamBase.eFocus;
                                }
                                n++;
                            }
                        }
                        for (int i = imageFileInfo.x3fDataList.Count() - 1; 0 <= i; i--)
                        {
                            if (imageFileInfo.x3fDataList[i].Compose)
                            {
                                StructComposeFrame structComposeFrame = new StructComposeFrame();
                                structComposeFrame.cpLensInfo = System.IntPtr.Zero;
                                structComposeFrame.cpCamFile = System.IntPtr.Zero;
                                structComposeFrame.cpOutputImage = System.IntPtr.Zero;
                                structComposeFrame.cpInputImage = System.IntPtr.Zero;
                                structComposeFrame.rcInputImagePixel = new stRECT();  /* 一時変数格納用矩形 */
                                structComposeFrame.uiImageDataType = 0;
                                structComposeFrame.imageFileInfo = imageFileInfo.x3fDataList[i];
                                structComposeFrame.clsAdjustmentParameters = adjParam.clone();
                                //後段の処理で変化たものはそのまま次のループで使用する
                                getInputImage(imageFileInfo.x3fDataList[i], adjParam.usWindowID, ref structComposeFrame.cpInputImage, ref structComposeFrame.cpLensInfo, ref structComposeFrame.rcInputImagePixel, ref structComposeFrame.cpCamFile, ref structComposeFrame.uiImageDataType, ref pPreliminaryFilename, ref pCurrentImageUniqueID, ref pCurrentImageLoadID, ref firmwareBuildNumber, ref uiSurfaceHeightSize, false, -1);
                                if (1 == uiFrameID)
                                {
                                    structComposeFrameList.Add(structComposeFrame);
                                    pInputImage = structComposeFrame.cpInputImage;
                                    pLensData = structComposeFrame.cpLensInfo;
                                    rcUsedEdited = structComposeFrame.rcInputImagePixel;
                                    pCamData = structComposeFrame.cpCamFile;
                                    uiImageDataType = structComposeFrame.uiImageDataType;

                                    adjParam.pLensProfileData = pLensData;
                                    adjParam.pCamfileData = pCamData;
                                    imageFileInfo.DataFormat = imageFileInfo.x3fDataList[i].DataFormat;
                                }

                                structComposeFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(structComposeFrame.imageFileInfo);
                                structComposeFrame.clsAdjustmentParameters.pLensProfileData = structComposeFrame.cpLensInfo;
                                structComposeFrame.clsAdjustmentParameters.pCamfileData = structComposeFrame.cpCamFile;
                                structComposeFrame.clsAdjustmentParameters.initToneCurvePoints();  //Adjust値の有効・無効を判定して ToneCurve配列をセットする
                                ImageProcessingManager.StructAdjustmentParameters stAdjustmentParametersPre;
                                stAdjustmentParametersPre = new ImageProcessingManager.StructAdjustmentParameters();
                                getPreparationRequestProcess(imageFileInfo.x3fDataList[i], ref structComposeFrame.clsAdjustmentParameters, ref param, ref stAdjustmentParametersPre);
                                ImageProcessingManager.ClassDllCapabilityData classDllCapabilityData = getCapabilityDataClass(imageFileInfo.x3fDataList[i]);
                                returnStatus = this.m_clsImageProcessingManager.composeImage(
                                     stAdjustmentParametersPre
                                     , classDllCapabilityData
                                     , structComposeFrame.rcInputImagePixel
                                     , getPixcelByteSize(imageFileInfo.x3fDataList[i], structComposeFrame.cpInputImage)
                                     , stPickerInfo
                                     , adjParam.uiDevelopingDesignation
                                     , structComposeFrame.cpInputImage
                                     , param.progressBarCallBack
                                     , param.objData
                                     , ref bRequestProcess
                                     , getCamFWVersion(imageFileInfo.x3fDataList[i])
                                     , Convert.ToUInt16(n)
                                     , Convert.ToUInt16(uiFrameID)
                                     , fShutterSpeed
                                     );
                                if (1 < uiFrameID)
                                {
                                    if (System.IntPtr.Zero != structComposeFrame.cpLensInfo)
                                    {
                                        Marshal.FreeHGlobal(structComposeFrame.cpLensInfo);
                                        structComposeFrame.cpLensInfo = System.IntPtr.Zero;
                                    }
                                    if (System.IntPtr.Zero != structComposeFrame.cpCamFile)
                                    {
                                        Marshal.FreeHGlobal(structComposeFrame.cpCamFile);
                                        structComposeFrame.cpCamFile = System.IntPtr.Zero;
                                    }
                                }
                                if ((n != uiFrameID && 0 != returnStatus) || (n == uiFrameID && (int)(E_RP_STATUS.E_RP_REQUIRED_PRELIMINARY_PROCESSING) != returnStatus))
                                {
                                    break;
                                }
                                uiFrameID++;
                                DortanexPhotoProUtility.garbageCollect();
                            }
                        }
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        // As before, only REQUIRED_PRELIMINARY_PROCESSING counts as a completed
                        // compose. Anything else is mapped and ends the request without calling
                        // editImage again.
                        if ((int)(E_RP_STATUS.E_RP_REQUIRED_PRELIMINARY_PROCESSING) != returnStatus)
                        {
                            returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                            goto FINALIZE;
                        }
                        // Edits again with the same struct and output buffer. The composed frame 1
                        // is the input.
                        returnStatus = this.m_clsImageProcessingManager.editImage(
                            ref stAdjustmentParameters,
                            dllCapabilityData2,
                            rcUsedEdited,
                            getPixcelByteSize(imageFileInfo, pInputImage),
                            stPickerInfo,
                            adjParam.uiDevelopingDesignation,
                            pInputImage,
                            param.progressBarCallBack,
                            param.objData,
                            ref pResultImageData,
                            ref bGetSurface,
                            getCamFWVersion(imageFileInfo.x3fDataList[0]),
                            usNumberOfMemorySurface);
                    }
                }

                // Remembers the pointers used by this request. The next request compares against
                // m_pLastCamFile for its log line.
                m_pLastCamFile = adjParam.pCamfileData;
                m_pLastLensData = adjParam.pLensProfileData;
                m_pLastImageUniqueID = adjParam.pImageUniqueID;

                // On success the output size comes from the struct as updated by editImage. For
                // DataFormat 35 to 42 the struct is also written back into the caller's auto
                // parameters.
                if (0 == returnStatus)
                {
                    m_usLastWidth = stAdjustmentParameters.usWidth;
                    m_usLastHeight = stAdjustmentParameters.usHeight;

                   switch (imageFileInfo.DataFormat)
                    {
                        case 35:/****DP1***/
                        case 36:/****DP2***/
                        case 37:/****FP  ***/
                        case 38:/****FP L***/
                        case 39:/****DP0Quattro***/
                        case 40:/****DP1Quattro***/
                        case 41:/****DP2Quattro***/
                        case 42:/****DP3Quattro***/
                            if (null != param.clsAutoAdjustmentParameters)
                            {
                                ImageProcessingManager.SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(param.clsAutoAdjustmentParameters, stAdjustmentParameters);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Any status other than success or retry is shown through ExceptionMsgBoxShowIF
                // and then mapped. Retry is kept as it is so the resume loop below can run.
                if (0 != returnStatus && (int)(E_RP_STATUS.E_RP_REQUIRED_RETRY) != returnStatus)
                {
                    ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                    returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                }
                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");

                if (System.IntPtr.Zero != pResultImageData && 0 == returnStatus)
                {
                    int Offset = 0;
                    bool bCrop = false;
                    // bCrop marks the four auto designations, the same ones that set bPin when a
                    // surface is used.
                    if ((uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM_FOR_PRINT == adjParam.uiDevelopingDesignation ||
                    (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT == adjParam.uiDevelopingDesignation ||
                    (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_AUTO_ADJUST_PARAM == adjParam.uiDevelopingDesignation ||
                    (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_ORIGINAL_AUTO == adjParam.uiDevelopingDesignation)
                    {
                        bCrop = true;
                    }
                    bool bExternalSolt = false;
                    // Copies the first 54 bytes of the result and reads the 16-bit value at byte
                    // 28. A value of 48 sets bExternalSolt.
                    byte[] pHeader = new byte[54];
                    Marshal.Copy(pResultImageData, pHeader, 0, 54);
                    if (BitConverter.ToInt16(pHeader, 28) == 48)
                    {
                        bExternalSolt = true;
                    }
                    pHeader = null;
                    bool bFirstExternalMode = false;
                    //今回の外部メモリーフラグがfalse、かつ、前回の外部メモリーフラグがtrueの時
                    if ((bCrop && bExternalSolt) && !bGetSurface)
                    {
                        // With an auto designation, a result where bExternalSolt is set and no
                        // surface was obtained is deployed as if it came from a surface.
                        // bFirstExternalMode then turns the flag off again after deployment, so
                        // FINALIZE does not return a surface that was never obtained.
                        bGetSurface = true;
                        bFirstExternalMode = true;
                    }
                    // For window 0 with an auto designation, bGetSurface is cleared when
                    // bExternalSolt is false. FINALIZE then returns the surface only if bPin or
                    // bRequestProcess is set.
                    if (adjParam.usWindowID == 0 && bCrop && !bExternalSolt && bGetSurface)
                    {
                        bGetSurface = false;
                    }
                    // Turns the result buffer into skImageData. Offset comes back by ref and is
                    // not read on this path.
                    DeployOutputImage(pResultImageData, bRequestProcess, adjParam, ref skImageData, ref Offset, bGetSurface, true, imageFileInfo);
                    if (bFirstExternalMode)
                    {
                        bGetSurface = false;
                    }
                }
                else if (System.IntPtr.Zero != pResultImageData && (int)(E_RP_STATUS.E_RP_REQUIRED_RETRY) == returnStatus)
                {
                    int Offset = 0;
                    // A retry result holds only part of the image. DeployOutputImage reports the
                    // bytes it consumed in Offset, and the loop below asks for the rest.
                    DeployOutputImage(pResultImageData, bRequestProcess, adjParam, ref skImageData, ref Offset, bGetSurface, true, imageFileInfo);
                    // Rounds the expected size up to a multiple of 4. For example, 10 bytes gives
                    // ((10 + 3) / 4) * 4 = 12.
                    if (uiOutputImagePixelByteSize % 4 != 0)
                    {
                        uiOutputImagePixelByteSize = ((uiOutputImagePixelByteSize + 3) / 4) * 4;
                    }
                    // Bytes still owed. With 12 expected and a first Offset of 5, the loop starts
                    // with 7.
                    int uiRemainByteSize = uiOutputImagePixelByteSize;
                    uiRemainByteSize -= Offset;
                    int loopCnt = 0;

                    // Each pass resumes the edit with RESUME_EMBED_PROCESSING__NO_PARAM_CHANGE, so
                    // the engine continues the same output rather than starting over.
                    while (uiRemainByteSize > 0)
                    {
                        if (imageFileInfo.FileType == FileIOManager.EmFileType.Float)
                        {
                            returnStatus = this.m_clsImageProcessingManager.editImage(
                                ref stAdjustmentParameters,
                                dllCapabilityData2,
                                rcUsedEdited,
                                getPixcelByteSize(imageFileInfo, pInputImage),
                                stPickerInfo,
                                (uint)EAdjustmentParametersDevelopingDesignation.RESUME_EMBED_PROCESSING__NO_PARAM_CHANGE,
                                pInputImage,
                                param.progressBarCallBack,
                                param.objData,
                                ref pResultImageData,
                                ref bGetSurface,
                                getCamFWVersion(imageFileInfo.x3fDataList[0]),
                                usNumberOfMemorySurface);

                        }
                        else
                        {
                            DortanexPhotoProUtility.Log("Try Next image requestProcess:");
                            returnStatus = this.m_clsImageProcessingManager.editImage(
                                ref stAdjustmentParameters,
                                dllCapabilityData2,
                                rcUsedEdited,
                                getPixcelByteSize(imageFileInfo, pInputImage),
                                stPickerInfo,
                                (uint)EAdjustmentParametersDevelopingDesignation.RESUME_EMBED_PROCESSING__NO_PARAM_CHANGE,
                                pInputImage,
                                param.progressBarCallBack,
                                param.objData,
                                ref pResultImageData,
                                ref bGetSurface,
                                getCamFWVersion(imageFileInfo),
                                usNumberOfMemorySurface);

                        }
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        // A hard error during resume deletes temp.bin under m_tmpPath, reports the
                        // error, maps the status and leaves the loop.
                        if (0 != returnStatus && (int)(E_RP_STATUS.E_RP_REQUIRED_RETRY) != returnStatus)
                        {
                            string strMemFilePath;
                            strMemFilePath = m_tmpPath + "/temp.bin";
                            if (File.Exists(strMemFilePath))
                            {
                                File.Delete(strMemFilePath);
                            }
                            ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                            returnStatus = getReqProErrReturnStatus((Dortanex.PhotoPro.Common.EIFReturnCode)returnStatus);
                            break;
                        }
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        // A success status here delivers the final chunk, with false in place of
                        // the true used for the first chunk, and ends the loop.
                        if (System.IntPtr.Zero != pResultImageData && 0 == returnStatus)
                        {
                            Offset = 0;
                            DeployOutputImage(pResultImageData, bRequestProcess, adjParam, ref skImageData, ref Offset, bGetSurface, false, imageFileInfo);
                            break;
                        }
                        else if (System.IntPtr.Zero != pResultImageData && (int)(E_RP_STATUS.E_RP_REQUIRED_RETRY) == returnStatus)
                        {
                            // Another retry delivers one more chunk and subtracts its Offset.
                            // Reaching zero or below turns the status into success. For example, 7
                            // owed minus an Offset of 7 leaves 0.
                            Offset = 0;
                            DeployOutputImage(pResultImageData, bRequestProcess, adjParam, ref skImageData, ref Offset, bGetSurface, false, imageFileInfo);
                            uiRemainByteSize -= Offset;
                            if (uiRemainByteSize <= 0 && (int)(E_RP_STATUS.E_RP_REQUIRED_RETRY) == returnStatus)
                            {
                                returnStatus = (int)(E_RP_STATUS.E_RP_SUCCEEDED);
                            }
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                        }
                        loopCnt++;
                    }   //while
                }

            // Every goto FINALIZE lands here, as does the normal end of the method. When any
            // surface flag is set, the buffer is stored on param and returned to the engine. The
            // surface is deleted too when composeImage asked for it.
            FINALIZE:
                if (bGetSurface || bPin || bRequestProcess)
                {
                    param.cpOutputImage = pResultImageData;
                    this.m_clsImageProcessingManager.returnSurface(pResultImageData, 0);
                    if (bRequestProcess)
                    {
                        this.m_clsImageProcessingManager.deleteSurface();
                    }
                }
                // Cleared before the lock is released so other members never see a file name
                // without a running request.
                m_funcImageFileName = string.Empty;
                DortanexPhotoProUtility.Log("***ReleaseLock***");
                // The pinned array is freed only when no surface was in use. After the flag change
                // for window 0 with an auto designation, bGetSurface is false, so an allocated
                // handle is freed here.
                if (!bGetSurface && handle.IsAllocated)
                {
                    handle.Free();
                }

                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
                //ロックの解除
                if (bLockTaken)
                    System.Threading.Monitor.Exit(m_syncObject);
                // Setting both flags false makes the finally block skip its second Exit and
                // cleanup after this normal path.
                m_lockTaken = bLockTaken = false;
                if (null != param)
                {
                    // Success passes the developed bitmap to the callback and sets isQuick.
                    // Failure passes null instead of the bitmap. The callback runs after the lock
                    // is released.
                    if (returnStatus == (int)(E_RP_STATUS.E_RP_SUCCEEDED))
                    {
                        isQuick = true;
                        param.imageEditEndCallBack(pInputImage, pLensData, skImageData, rcUsedEdited, pCamData, returnStatus, param);
                    }
                    else
                    {
                        param.imageEditEndCallBack(pInputImage, pLensData, null, rcUsedEdited, pCamData, returnStatus, param);
                        // m_bReRequestProcess is set when the second queued order is a resume or
                        // start of preparation and returnStatus equals X3F_PIXCEL_BYTE_SIZE.
                        if (m_stRpOrder[1].m_eRpOrder == E_RPEventID.RESUME_PREPARATION_PROC && returnStatus == X3F_PIXCEL_BYTE_SIZE)
                        {
                            m_bReRequestProcess = true;
                        }
                        if (m_stRpOrder[1].m_eRpOrder == E_RPEventID.START_PREPARATION_PROC && returnStatus == X3F_PIXCEL_BYTE_SIZE)
                        {
                            m_bReRequestProcess = true;
                        }
                    }
                }
                // Runs after the callback on the normal path. After an exception it runs from
                // finally instead, and only while the lock is still held.
                endRequestProcess();
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProUtility.Log("Thread end");
            }   //try
            #region ERROR
            catch (DortanexPhotoProException exp)
            {
                if (null != param)
                {
                    // A product exception maps directly to a status, which is used only if no step
                    // had already set a non-zero status.
                    EReturnStatus status = DortanexPhotoProException.getReturnStatusFromExp(exp);
                    if (0 == returnStatus)
                    {
                        returnStatus = (int)status;
                    }
                    param.imageEditEndCallBack(pInputImage, pLensData, null, rcUsedEdited, pCamData, returnStatus, param);
                }
            }
            catch (System.Exception exp)
            {
                if (null != param)
                {
                    // Any other exception maps through its message ID. The callback still runs,
                    // with a null bitmap, so the caller always hears back once param is not null.
                    EReturnStatus status = DortanexPhotoProException.getReturnStatusFromMsgId(DortanexPhotoProException.getErrMsgId(exp));
                    if (0 == returnStatus)
                    {
                        returnStatus = (int)status;
                    }
                    param.imageEditEndCallBack(pInputImage, pLensData, null, rcUsedEdited, pCamData, returnStatus, param);
                }
            }
            #endregion
            finally
            {
                if (bLockTaken)
                {
                    //	返り値ﾌﾟﾛｸﾞﾚｽﾊﾞｰ有効のためallocしたﾒﾓﾘは解放しない
                    if (bGetSurface && bPin)
                    {
                        this.m_clsImageProcessingManager.returnSurface(pResultImageData, 0);
                    }

                    m_funcImageFileName = string.Empty;
                    System.Threading.Monitor.Exit(m_syncObject);
                    m_lockTaken = bLockTaken = false;
                    if (!bGetSurface && handle.IsAllocated)
                    {
                        handle.Free();
                    }
                    endRequestProcess();
                    DortanexPhotoProUtility.garbageCollect();
                }
            }
            // Returns the mapped engine status, the status set by a catch block, or 0 when every
            // step succeeded.
            return returnStatus;
        }
        #endregion
    }
}
