/*
 * Runs one image-development request under the shared m_syncObject lock, hands the result back as
 * a Bitmap through the ref image argument, and returns a status code. Control passes from a file
 * version check and a window-change reset, through getting the input image (decoded here or reused
 * from the request) and auto or picker adjustment, to request preparation.
 * m_clsImageProcessingManager then supplies the output size and an output buffer and performs the
 * edit itself. A partial result is pulled in further chunks until the expected byte count is used
 * up. The label L0 holds the normal cleanup; the finally block repeats the lock release and buffer
 * cleanup only when an exception left the lock held, and the catch blocks report through
 * imageEditEndCallBack.
 */
using System;
using System.Threading;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;


namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// 画像を補正する関数
        /// </summary>
        public int funcImageX3IEdit(FuncImagePram param, ref Image image, ImageFileInfo fileInfoX3F)
        {
            DortanexPhotoProUtility.Log("Thread Start");
            // The ref overload of Monitor.Enter sets lockTaken only when the lock is really held;
            // every release below tests it, and m_lockTaken mirrors it for other members of the
            // class.
            bool lockTaken = false;
            Monitor.Enter(m_syncObject, ref lockTaken);
            m_lockTaken = lockTaken;
            if (param != null)
            {
                // The snapshot is taken before any step below changes color space, presence bits
                // or output size on adjustParam.
                m_CurrentAdjustParam = param.clsAdjustmentParameters.clone();
            }

            // Status starts as success and each step overwrites it; a failed step jumps to L0, so
            // later steps never run on an error.
            int returnValue = (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS;
            string versionCheckErrorMessage = "";
            ulong processedVersion = 0;
            uint dllSerialNo = 0;
            // These native pointers are either filled by getInputImage or copied from param. The
            // catch blocks pass them to imageEditEndCallBack with whatever value they held when
            // the exception arose.
            IntPtr pImageFileInput = IntPtr.Zero;
            IntPtr pLensprofileData = IntPtr.Zero;
            IntPtr pImageData = IntPtr.Zero;
            IntPtr pComputeInput = IntPtr.Zero;
            IntPtr pComputeOutput = IntPtr.Zero;
            IntPtr pComputeSetTemp = IntPtr.Zero;
            IntPtr pFullImageData = IntPtr.Zero;
            uint uiFullImageWidth = 0;
            uint uiFullImageHeight = 0;
            Bitmap cbBitmap = null;
            ImageFileInfo fileInfo = null;
            stRECT stRect = new stRECT();
            ClassAdjustmentParameters adjustParam = null;
            // Stays all -1 unless the developing mode is DORTANEX or LOUPE, where it is copied
            // from rcLoupeLockImagePixel.
            stRECT stLoupePositionPixel = new stRECT(-1, -1, -1, -1);
            // Becomes true once the output buffer is a surface from the manager rather than a
            // pinned managed array; it decides whether cleanup returns the surface or frees the
            // GCHandle. editImage can also change it through its ref parameter.
            bool memoryReleaseFlag = false;
            IntPtr pWhichSize = IntPtr.Zero;
            IntPtr pSurfaceAddress = IntPtr.Zero;
            // A default GCHandle reports IsAllocated as false, so the Free calls in cleanup are
            // skipped when the managed-buffer path was never taken.
            GCHandle gcHandle = new GCHandle();
            bool isResetJpegLossLevel = false;
            bool isMulitiOutputImage = false;

            try
            {
                // A null request skips all work with status 1 and drops through to L0; image is
                // left untouched because the assignment there also checks param.
                if (param == null)
                {
                    returnValue = 1;
                }
                else
                {
                    DortanexPhotoProUtility.Log("***GetLock***");

                    // The file name stays published in m_funcImageFileName for the length of the
                    // call and is set back to empty at L0 or in finally.
                    m_funcImageFileName = param.fileInfo.FileName;
                    fileInfo = param.fileInfo;
                    stRect = param.rcInputImagePixel;
                    adjustParam = param.clsAdjustmentParameters;

                    // For DNG files the first entry of x3fDataList is checked, so that list needs
                    // at least one element. The error message, processed version and serial number
                    // found here feed capability selection and getOutputImageSize.
                    if (fileInfo.FileType == EmFileType.TypeDNG)
                    {
                        checkX3FFileVersion(fileInfo.x3fDataList[0],
                            ref versionCheckErrorMessage, ref processedVersion, ref dllSerialNo);
                    }
                    else
                    {
                        checkX3FFileVersion(fileInfo,
                            ref versionCheckErrorMessage, ref processedVersion, ref dllSerialNo);
                    }

                    // A new, non-zero window ID causes the native state of the previous window to
                    // be finalized first; a zero ID never triggers this and never replaces the
                    // stored ID.
                    if (m_usLastProcessedWindowID != adjustParam.usWindowID && adjustParam.usWindowID != 0)
                    {
                        DortanexPhotoProUtility.Log("usWindowID change from:" + m_usLastProcessedWindowID.ToString() +
                        " to:" + adjustParam.usWindowID.ToString() +
                        " So call freeDLLMemory()");

                        // Capability data for the current file is chosen from the version results
                        // just gathered, while the previous window's data is looked up by its ID
                        // and may be null.
                        ClassDllCapabilityData clsDllCurrentCapabilityDataStruct = SelectDllCapabilityData.
                            selectDllCapabilityData(
                            clsDllCapabilityDataList, dllSerialNo, versionCheckErrorMessage, processedVersion,
                            getCamFWVersion(fileInfo), fileInfo.getImageLimitStatus());

                        ClassDllCapabilityData clsDllLastCapabilityDataStruct =
                            getCapabilityClassFromWindowID(m_usLastProcessedWindowID);


                        // The extra finalize with E_FREE_DLL_WINDOWID_CHANGE_V1_5_2 runs only when
                        // the previous ulProcessVersion is at least 0x0003000000000000 and below
                        // 0xFFFE000000000000. Both finalize calls receive the old window ID, not
                        // the new one.
                        if (clsDllLastCapabilityDataStruct != null &&
                            0x0003000000000000UL <= clsDllLastCapabilityDataStruct.ulProcessVersion &&
                            clsDllLastCapabilityDataStruct.ulProcessVersion < 0xFFFE000000000000UL)
                        {
                            finalizeEditImageMain(clsDllLastCapabilityDataStruct, false, m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_WINDOWID_CHANGE_V1_5_2);
                        }

                        finalizeEditImageMain(clsDllCurrentCapabilityDataStruct, false,
                            m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_WINDOWID_CHANGE);

                        // The WB_GAIN presence bit is set on the first request from a new window;
                        // on later requests from the same window, the next branch clears it in the
                        // four listed save modes. While it is set, it forces the auto-adjust path
                        // below.
                        SetAdjustmentParameters.SetFieldPresents(adjustParam, (ulong)
                            (EAdjustmentParameters.IFP_FP0_WB_GAIN));

                        // Storing the new ID only after both finalize calls keeps those calls
                        // pointed at the old window.
                        m_usLastProcessedWindowID = adjustParam.usWindowID;
                    }
                    else if (m_usLastProcessedWindowID == adjustParam.usWindowID)
                    {
                        if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_FULLFHDJPG ||
                            adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_9M_10B_SRGB_JPG ||
                            adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_JPG ||
                            adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_BMP)
                        {
                            // Clearing WB_GAIN here means it no longer forces isPresetParam to
                            // true further down.
                            SetAdjustmentParameters.ReSetFieldPresents(adjustParam,
                                EAdjustmentParameters.IFP_FP0_WB_GAIN);
                        }
                    }

                    // The color space follows the same DNG rule as the version check: the first
                    // x3fDataList entry for DNG, fileInfo itself otherwise.
                    if (fileInfo.FileType == EmFileType.TypeDNG)
                    {
                        adjustParam.eColorSpace = getColorSpacePhoto(fileInfo.x3fDataList[0], adjustParam);
                    }
                    else
                    {
                        adjustParam.eColorSpace = getColorSpacePhoto(fileInfo, adjustParam);
                    }

                    DortanexPhotoProUtility.Log("*************** " +
                        "WindowsID:" + param.clsAdjustmentParameters.usWindowID.ToString() +
                        " fileName:" + m_funcImageFileName);

                    // A zero cpInputImage means the caller has no decoded input yet, so it is
                    // produced here; otherwise the else branch reuses the caller's buffers.
                    if (IntPtr.Zero == param.cpInputImage)
                    {


                        uint uiDataSize = 0;

                        DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");
                        // When fileInfoX3F is non-null and of TypeX3I, the input is decoded from
                        // it instead of fileInfo. stRect and the other ref arguments receive the
                        // decoded rectangle, buffers and sizes.
                        if (fileInfoX3F != null && fileInfoX3F.FileType == EmFileType.TypeX3I)
                        {
                            getInputImage(fileInfoX3F, adjustParam.usWindowID,
                                ref pImageData, ref pLensprofileData, ref stRect,
                                ref pImageFileInput, ref uiDataSize, ref pComputeOutput,
                                ref pComputeSetTemp,
                                ref pFullImageData, ref uiFullImageWidth, ref uiFullImageHeight,
                                false, -1);
                        }
                        else
                        {
                            getInputImage(fileInfo, adjustParam.usWindowID,
                                ref pImageData, ref pLensprofileData, ref stRect,
                                ref pImageFileInput, ref uiDataSize, ref pComputeOutput,
                                ref pComputeSetTemp,
                                ref pFullImageData, ref uiFullImageWidth, ref uiFullImageHeight,
                                false, -1);
                        }
                        DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                        // In the four save modes, a zero width or height is replaced by the
                        // decoded rectangle's right and bottom. For example, right 6000 and bottom
                        // 4000 give a 6000 x 4000 output; the ushort cast wraps values above
                        // 65535.
                        if (adjustParam.usWidth == 0 || adjustParam.usHeight == 0)
                        {
                            if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_FULLFHDJPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_9M_10B_SRGB_JPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_JPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_BMP)
                            {
                                adjustParam.usWidth = (ushort)stRect.right;
                                adjustParam.usHeight = (ushort)stRect.bottom;
                            }
                        }

                        // The lens profile pointer is passed on for HEIF only when it is non-zero,
                        // never for DNG, and for every other file type as it is, even when it is
                        // zero.
                        if ((fileInfo.FileType == EmFileType.TypeHEIF && pLensprofileData != IntPtr.Zero) ||
                            (fileInfo.FileType != EmFileType.TypeHEIF && fileInfo.FileType != EmFileType.TypeDNG))
                        {
                            adjustParam.pLensProfileData = pLensprofileData;
                        }

                        // The camera-file pointer follows the same file-type rule as the lens
                        // profile pointer.
                        if ((fileInfo.FileType == EmFileType.TypeHEIF && pImageFileInput != IntPtr.Zero) ||
                            (fileInfo.FileType != EmFileType.TypeHEIF && fileInfo.FileType != EmFileType.TypeDNG))
                        {
                            adjustParam.pCamfileData = pImageFileInput;
                        }


                        // isPresetParam chooses the auto-adjust path. It starts from the WB_PRESET
                        // presence bit, is set to true for HEIF or DNG files with no camera-file
                        // data or when WB_GAIN is present, and is forced false in the two
                        // SRGB_8BIT modes, which win because they are tested last. Example: a DNG
                        // with a zero pImageFileInput in SRGB_8BIT_BMP mode goes true, then false,
                        // so setSaveImageParam runs instead.
                        bool isPresetParam = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters,
                                (EAdjustmentParameters.IFP_FP0_WB_PRESET));
                        if (fileInfo.FileType == EmFileType.TypeHEIF ||
                            fileInfo.FileType == EmFileType.TypeDNG)
                        {
                            if (pImageFileInput == IntPtr.Zero)
                            {
                                isPresetParam = true;
                            }
                        }
                        if (SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters,
                                (EAdjustmentParameters)((ulong)EAdjustmentParameters.IFP_FP0_WB_GAIN)))
                        {
                            isPresetParam = true;
                        }

                        if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_JPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_BMP)
                        {
                            isPresetParam = false;
                        }

                        if (isPresetParam)
                        {
                            // With no auto parameter set yet, one is cloned from the request's
                            // adjustment parameters, so that initAutoParam and copyAutoParam below
                            // have an object to work on.
                            if (param.clsAutoAdjustmentParameters == null)
                            {
                                param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                            }

                            // The pointer rules are applied again right before
                            // getAutoAdjustParam_1St reads adjustParam.
                            if ((fileInfo.FileType == EmFileType.TypeHEIF && pLensprofileData != IntPtr.Zero) ||
                                (fileInfo.FileType != EmFileType.TypeHEIF && fileInfo.FileType != EmFileType.TypeDNG))
                            {
                                adjustParam.pLensProfileData = pLensprofileData;
                            }

                            if ((fileInfo.FileType == EmFileType.TypeHEIF && pImageFileInput != IntPtr.Zero) ||
                                (fileInfo.FileType != EmFileType.TypeHEIF && fileInfo.FileType != EmFileType.TypeDNG))
                            {
                                adjustParam.pCamfileData = pImageFileInput;
                            }

                            // These three settings are saved because getAutoAdjustParam_1St
                            // receives adjustParam by ref. Only PLAYBACK filter mode restores
                            // them; ISP mode instead copies the auto results into adjustParam, and
                            // any other mode keeps whatever the call left.
                            EWhiteBalancePreset wbBackup = adjustParam.eWhiteBalancePreset;
                            EColorMode colorModeBackup = adjustParam.eColorMode;
                            EColorModeDuoTone duoToneBackup = adjustParam.eDuoTonePreset;

                            returnValue = getAutoAdjustParam_1St(fileInfo,
                                uiDataSize, ref adjustParam,
                                pImageData, ref param,
                                param.progressBarCallBack, param.objData);

                            DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                            // A failure is mapped by getReqProErrReturnStatus and jumps to L0,
                            // skipping the output-size and edit steps; no output buffer exists yet
                            // at this point.
                            if (returnValue != (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                            {
                                returnValue = (int)getReqProErrReturnStatus((EIFReturnCode)returnValue);
                                DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                                goto L0;
                            }

                            // The auto set is initialized before ISP mode copies from it, so the
                            // copy sees the initialized values.
                            param.m_clsAutoAdjustmentParameters.initAutoParam();

                            if (EmFilterMode.E_FM_ISP == param.filterMode)
                            {
                                param.m_clsAutoAdjustmentParameters.copyAutoParam(ref adjustParam);
                            }
                            else if (EmFilterMode.E_FM_PLAYBACK == param.filterMode)
                            {
                                adjustParam.eWhiteBalancePreset = wbBackup;
                                adjustParam.eColorMode = colorModeBackup;
                                adjustParam.eDuoTonePreset = duoToneBackup;
                            }

                            // Each working presence mask is replaced by its Org copy, so the
                            // request built later is based on the Org bit sets rather than on bits
                            // changed on the working masks during this call.
                            adjustParam.ulFieldPresents0 = adjustParam.ulFieldPresents0Org;
                            adjustParam.ulFieldPresents1 = adjustParam.ulFieldPresents1Org;
                            adjustParam.ulFieldPresents2 = adjustParam.ulFieldPresents2Org;
                            adjustParam.ulFieldPresents3 = adjustParam.ulFieldPresents3Org;
                            adjustParam.ulFieldPresents4 = adjustParam.ulFieldPresents4Org;
                            adjustParam.ulFieldPresents5 = adjustParam.ulFieldPresents5Org;
                            // For the two FULLEVFS modes, output width and height are recalculated
                            // from the decoded rectangle's right and bottom.
                            if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_FULLEVFSJPG ||
                               adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_FULLEVFSHEIF)
                            {
                                calcOutputWidthAndHeight(stRect.right, stRect.bottom, ref adjustParam);
                            }
                        }
                        else if ((param.clsAdjustmentParameters.uiDevelopingDesignation ==
                                (uint)(ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_JPG)) ||
                            (param.clsAdjustmentParameters.uiDevelopingDesignation ==
                             (uint)(ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_BMP)))
                        {
                            // Reached only when the auto path was not taken in an SRGB_8BIT mode;
                            // setSaveImageParam receives pImageData by ref and may replace it.
                            setSaveImageParam(uiDataSize, fileInfo, ref adjustParam, ref pImageData);
                        }
                    }
                    else
                    {
                        // The caller supplied decoded input. The four picker modes first run
                        // checkPointerOfAdjustParam and then recompute the adjustment with
                        // getPickerAdjustParam; a failure goes to L0 as on the auto path.
                        if (param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_WB ||
                           param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_EXP ||
                           param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_CONT ||
                           param.pickerMode == E_SELF_ADJ.E_SELF_ADJ_SELECTFILTER)
                        {
                            checkPointerOfAdjustParam(fileInfo, ref adjustParam, ref param);
                            returnValue = getPickerAdjustParam(fileInfo, ref param, ref adjustParam);

                            DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                            if (returnValue != (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                            {
                                returnValue = (int)getReqProErrReturnStatus((EIFReturnCode)returnValue);
                                DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                                goto L0;
                            }
                        }
                        // From here on, including in the catch callbacks, the locals point at the
                        // caller's buffers; the camera-file pointer comes from the request's
                        // adjustment parameters.
                        pImageData = param.cpInputImage;
                        pLensprofileData = param.cpLensInfo;
                        pImageFileInput = param.clsAdjustmentParameters.pCamfileData;
                    }

                    if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_DORTANEX ||
                        adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_LOUPE)
                    {
                        stLoupePositionPixel.left
                            = adjustParam.rcLoupeLockImagePixel.left;
                        stLoupePositionPixel.top
                            = adjustParam.rcLoupeLockImagePixel.top;
                        stLoupePositionPixel.right
                            = adjustParam.rcLoupeLockImagePixel.right;
                        stLoupePositionPixel.bottom
                            = adjustParam.rcLoupeLockImagePixel.bottom;
                    }

                    // Tone curve points are initialized before getPreparationRequestProcess
                    // converts the class into StructAdjustmentParameters, which is the form
                    // getOutputImageSize and editImage receive.
                    adjustParam.initToneCurvePoints();

                    StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();

                    getPreparationRequestProcess(fileInfo, ref adjustParam, ref param, ref stAdjustmentParameters);

                    int outImageSize = 0;
                    ushort surfaceSurface5SizeTableId = 0;

                    // Capability data for sizing and editing is looked up from param.fileInfo,
                    // separately from the selection made on a window change.
                    ClassDllCapabilityData clsDllCapabilityDataStruct = getCapabilityDataClass(param.fileInfo);

                    // outImageSize receives the expected output byte count. It decides which kind
                    // of buffer is used and how many bytes the chunk loop below must use up.
                    returnValue = m_clsImageProcessingManager.getOutputImageSize(
                        stAdjustmentParameters, clsDllCapabilityDataStruct,
                        dllSerialNo, versionCheckErrorMessage, processedVersion,
                        stRect, getPixcelByteSize(fileInfo, pImageData),
                        adjustParam.uiDevelopingDesignation, getCamFWVersion(fileInfo),
                        ref outImageSize);

                    DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                    if (returnValue != (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                    {
                        returnValue = (int)getReqProErrReturnStatus((EIFReturnCode)returnValue);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                    }
                    else
                    {
                        // Output below NEED_TO_USE_SURFACE_SIZE in a 64-bit process (IntPtr.Size
                        // of 8) goes into a pinned managed array; everything else, including any
                        // 32-bit run, uses a surface from the manager.
                        if ((outImageSize < ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE) && (IntPtr.Size != 4))
                        {
                            // The id is the whole millions plus one, and the array holds that many
                            // million bytes, so it is always larger than outImageSize. Example:
                            // 2,500,000 gives 2 + 1 = 3 and a 3,000,000-byte array; exactly
                            // 2,000,000 also gives 3.
                            surfaceSurface5SizeTableId = (ushort)(outImageSize / 1000 / 1000 + 1);
                            byte[] editedImageWork = new byte[surfaceSurface5SizeTableId * 1000 * 1000];
                            // The array is pinned so its address stays fixed while native code
                            // writes to it; memoryReleaseFlag stays false on this path, so cleanup
                            // frees the handle instead of returning a surface.
                            gcHandle = GCHandle.Alloc(editedImageWork, GCHandleType.Pinned);
                            pComputeInput = gcHandle.AddrOfPinnedObject();
                        }
                        else
                        {
                            // Two unmanaged cells receive, from getSurface, the sizeSurface5
                            // surface address and a size code.
                            pSurfaceAddress = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                            pWhichSize = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
                            returnValue = m_clsImageProcessingManager.getSurface(
                                m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5,
                                pSurfaceAddress, pWhichSize);

                            DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                            UInt32 whichSize = (UInt32)Marshal.PtrToStructure(pWhichSize, typeof(UInt32));
                            // The mask and shift keep bits 16 to 23 of the size code, and one is
                            // subtracted to form the table index. Example: 0x00020000 gives 2, so
                            // index 1, and that table entry becomes the id passed to editImage.
                            surfaceSurface5SizeTableId = (ushort)(Const.SURFACE_NUMSIZETABLE[(int)(((whichSize & 0x00ffff00) >> 16) - 1)]);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                            // On success the surface address is read from its cell and
                            // memoryReleaseFlag is set, so L0 or finally returns the surface; a
                            // failure is mapped through getSurfaceErrReturnStatus and jumps to L0.
                            if (returnValue == (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                            {
                                pComputeInput = (IntPtr)Marshal.PtrToStructure(pSurfaceAddress, typeof(System.IntPtr));
                                memoryReleaseFlag = true;
                            }
                            else
                            {
                                returnValue = (int)getSurfaceErrReturnStatus((EIFSurfaceReturnCode)returnValue);
                                goto L0;
                            }
                        }

                        // The presence masks, size and mode are logged exactly as they are about
                        // to be sent to editImage.
                        DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------");
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + stAdjustmentParameters.ulFieldPresents0.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + stAdjustmentParameters.ulFieldPresents1.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + stAdjustmentParameters.ulFieldPresents2.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + stAdjustmentParameters.ulFieldPresents3.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + stAdjustmentParameters.ulFieldPresents4.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + stAdjustmentParameters.ulFieldPresents5.ToString("X8"));

                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + stAdjustmentParameters.usWidth.ToString());
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + stAdjustmentParameters.usHeight.ToString());
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + adjustParam.uiDevelopingDesignation.ToString());

                        // m_pLastCamFile is only compared here for logging and is not updated.
                        if (m_pLastCamFile != stAdjustmentParameters.pCamfileData)
                        {
                            DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile.ToString() + " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData.ToString());
                        }


                        // Receives the tag's numerator and denominator, in that order.
                        int[] tagValue = new int[2];

                        // Exposure compensation is taken from the maker-note tag only when
                        // fileInfoX3F exists and is not TypeX3I; color and monochrome exposure get
                        // the same fraction.
                        if (fileInfoX3F != null && fileInfoX3F.FileType != EmFileType.TypeX3I)
                        {
                            EmReturn tagRet = fileInfoX3F.IfdInfo.getTagValue(EmTagID.MakerNote_ACESMETADATA5_CameraSettings_ExposureCompensation, ref tagValue);
                            if (tagRet == EmReturn.SUCCESS)
                            {
                                // The division is done in floating point, so the fraction is kept
                                // before Math.Pow. For example, a tag of 7/3 gives 2.33.
                                double tagValExp = (double)tagValue[0] / tagValue[1];
                                // Example: a tag of 1/1 gives 1.0, 2.15 to the power -1 is about
                                // 0.4651, 15 × (0.4651 − 1) is about −8.02, and the int cast
                                // truncates toward zero, storing −8/1. A tag of 0/1 gives Pow 1
                                // and stores 0.
                                double expPow = Math.Pow(2.15, -tagValExp);
                                int val = 0;
                                val = (int)(15 * (expPow - 1));
                                stAdjustmentParameters.srExposureColor.slNum = val;
                                stAdjustmentParameters.srExposureColor.slDen = tagValue[1];
                                stAdjustmentParameters.srExposureMonochrome.slNum = val;
                                stAdjustmentParameters.srExposureMonochrome.slDen = tagValue[1];
                            }
                        }

                        // editImage writes the output into pComputeInput. Because both the buffer
                        // pointer and memoryReleaseFlag are passed by ref, the values after the
                        // call are whatever the manager left. WARNING_CANNOT_COMPLETE_PROCESSING
                        // means only part of the output was produced.
                        returnValue = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters,
                            clsDllCapabilityDataStruct, stRect, getPixcelByteSize(fileInfo, pImageData),
                            stLoupePositionPixel, adjustParam.uiDevelopingDesignation, pImageData,
                            param.progressBarCallBack, param.objData, ref pComputeInput, ref memoryReleaseFlag, getCamFWVersion(fileInfo), surfaceSurface5SizeTableId);

                        DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                        // Any other non-success code is shown through ExceptionMsgBoxShowIF and
                        // then mapped; with that status neither deploy branch runs, and image
                        // becomes null at L0.
                        if (returnValue != (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS && ClassImageProcessingConst.WARNING_CANNOT_COMPLETE_PROCESSING != returnValue)
                        {
                            ExceptionMsgBoxShowIF(returnValue, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                            returnValue = (int)getReqProErrReturnStatus((EIFReturnCode)returnValue);
                        }

                        DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                        if (IntPtr.Zero != pComputeInput && returnValue == (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                        {
                            int outputSizeFor75Percentage = 0;
                            bool isHEIF = false;
                            // isHEIF is true for the four listed save modes.
                            if (adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_9M_10B_SRGB_JPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_BMP ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_FULLFHDJPG ||
                                adjustParam.uiDevelopingDesignation == (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_SRGB_8BIT_JPG)
                            {
                                isHEIF = true;
                            }

                            bool checkHDR = false;
                            int iBitsPerPixel = 0;

                            // The file header and info header are copied from the start of the
                            // output. biBitCount sits at offset 14 of BITMAPINFOHEADER, after the
                            // 14-byte BITMAPFILEHEADER, hence offset 28; a value equal to the
                            // 48-bit constant sets checkHDR.
                            byte[] bInfoHeader = new byte[Const.BITMAPFILEHEADER_SIZE + Const.BITMAPINFOHEADER_SIZE];
                            Marshal.Copy(pComputeInput, bInfoHeader, 0, Const.BITMAPFILEHEADER_SIZE + Const.BITMAPINFOHEADER_SIZE);
                            iBitsPerPixel = BitConverter.ToInt16(bInfoHeader, 28);
                            if ((ushort)iBitsPerPixel == Const.BITMAPINFOHEADER_BIRSPERPIXEL_48)
                            {
                                checkHDR = true;
                            }

                            bInfoHeader = null;

                            bool forceCalculateRMS = false;
                            // isResetJpegLossLevel is raised only for 48-bit output in these
                            // modes, passed to DeployOutputImage, and lowered again through
                            // forceCalculateRMS, so it is false when L0 tests it.
                            if (isHEIF & checkHDR && !isResetJpegLossLevel)
                            {
                                isResetJpegLossLevel = true;
                                forceCalculateRMS = true;
                            }
                            if (adjustParam.usWindowID == 0 & isHEIF & !checkHDR & isResetJpegLossLevel)
                            {
                                isResetJpegLossLevel = false;
                            }
                            DeployOutputImage(pComputeInput, memoryReleaseFlag, adjustParam, ref cbBitmap, ref outputSizeFor75Percentage, isResetJpegLossLevel,
                                true, fileInfo);
                            if (forceCalculateRMS)
                            {
                                isResetJpegLossLevel = false;
                            }

                        }
                        else if (IntPtr.Zero != pComputeInput && returnValue == ClassImageProcessingConst.WARNING_CANNOT_COMPLETE_PROCESSING)
                        {
                            
                            int cbUsedSize = 0;

                            // The first partial chunk is deployed, and cbUsedSize receives the
                            // number of bytes it used.
                            DeployOutputImage(pComputeInput, memoryReleaseFlag, adjustParam, ref cbBitmap, ref cbUsedSize, isResetJpegLossLevel, 
                                true, fileInfo);

                            // The expected size is rounded up to a multiple of 4 before the used
                            // bytes are subtracted; for example, 10 becomes 12.
                            if (outImageSize % 4 != 0)
                            {
                                outImageSize = ((outImageSize + 3) / 4) * 4;
                            }
                            int cbRemainingSize = outImageSize - cbUsedSize;

                            // Each pass requests a continuation with UI_DVLPNG_MODE_CNT_BTCH.
                            // Trace with 12 bytes expected: the first chunk uses 5, leaving 7; a
                            // warning chunk uses 4, leaving 3; a warning chunk uses 3, leaving 0,
                            // which turns the warning into success and ends the loop. A success
                            // return deploys and breaks at once, whatever remains.
                            while (cbRemainingSize > 0)
                            {
                                DortanexPhotoProUtility.Log("Try Next image requestProcess:");

                                returnValue = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters,
                                clsDllCapabilityDataStruct, stRect, getPixcelByteSize(fileInfo, pImageData),
                                stLoupePositionPixel, (uint)ClassADJUSTMENT_PARAMETERS_FIELD.UI_DVLPNG_MODE_CNT_BTCH, pImageData,
                                param.progressBarCallBack, param.objData, ref pComputeInput, ref memoryReleaseFlag, getCamFWVersion(fileInfo), surfaceSurface5SizeTableId);

                                DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                                if (returnValue != (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS && ClassImageProcessingConst.WARNING_CANNOT_COMPLETE_PROCESSING != returnValue)
                                {
                                    // Before the error is reported, any temp.bin in m_tmpPath is
                                    // deleted.
                                    string filePath = m_tmpPath + @"\temp.bin";
                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }
                                    ExceptionMsgBoxShowIF(returnValue, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                                    returnValue = (int)getReqProErrReturnStatus((EIFReturnCode)returnValue);
                                    break;
                                }

                                DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");

                                if (IntPtr.Zero != pComputeInput && returnValue == (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS)
                                {
                                    cbUsedSize = 0;
                                    // Continuation chunks call DeployOutputImage with true and
                                    // false for the two flags, where the first chunk passed
                                    // isResetJpegLossLevel and true.
                                    DeployOutputImage(pComputeInput, memoryReleaseFlag, adjustParam, ref cbBitmap, ref cbUsedSize, true, 
                                        false, fileInfo);
                                    break;
                                }
                                else if (IntPtr.Zero != pComputeInput && returnValue == ClassImageProcessingConst.WARNING_CANNOT_COMPLETE_PROCESSING)
                                {
                                    cbUsedSize = 0;
                                    DeployOutputImage(pComputeInput, memoryReleaseFlag, adjustParam, ref cbBitmap, ref cbUsedSize, true,
                                        false, fileInfo);
                                    cbRemainingSize = cbRemainingSize - cbUsedSize;
                                    if (cbRemainingSize <= 0 && ClassImageProcessingConst.WARNING_CANNOT_COMPLETE_PROCESSING == returnValue)
                                    {
                                        returnValue = (int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS;
                                    }

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                                }
                            }
                        }
                    }
                }
            // L0 is reached at the end of the normal path and by every goto; it does the cleanup
            // that finally then skips, because lockTaken is cleared here.
            L0:
                if (memoryReleaseFlag | isResetJpegLossLevel | isMulitiOutputImage)
                {
                    // The surface address is recorded in param.cpOutputImage before the surface
                    // goes back to the manager.
                    param.cpOutputImage = pComputeInput;
                    m_clsImageProcessingManager.returnSurface(pComputeInput, 0);

                    if (isMulitiOutputImage)
                    {
                        m_clsImageProcessingManager.deleteSurface();
                    }
                }

                m_funcImageFileName = string.Empty;

                DortanexPhotoProUtility.Log("***ReleaseLock***");
                // The pinned array is freed only when no surface was taken and the managed-buffer
                // path actually allocated the handle.
                if (!memoryReleaseFlag && gcHandle.IsAllocated)
                {
                    gcHandle.Free();
                }

                DortanexPhotoProUtility.Log("returnStatus [" + returnValue + "]");
                // The lock is released here, and lockTaken is cleared so that finally does not
                // release it a second time.
                if (lockTaken)
                {
                    Monitor.Exit(m_syncObject);
                }
                m_lockTaken = lockTaken = false;

                // After the lock is released, the Bitmap is handed back only on success; any other
                // status sets image to null.
                if (param != null)
                {
                    if ((int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS == returnValue)
                    {
                        image = cbBitmap;
                        DortanexPhotoProUtility.garbageCollect();
                    }
                    else
                    {
                        image = null;
                    }
                }

                // endRequestProcess and a garbage collection close the request on the normal path.
                endRequestProcess();
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProUtility.Log("Thread end");
            }
            catch (DortanexPhotoProException e)
            {
                // For the application's own exception type, an earlier failure status is kept;
                // only a status that is still success is replaced by the status derived from the
                // exception. The callback then receives the current pointers, a null image and
                // that status.
                if (param != null)
                {
                    EReturnStatus expReturnStatus = DortanexPhotoProException.getReturnStatusFromExp(e);
                    if ((int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS == returnValue)
                    {
                        returnValue = (int)expReturnStatus;
                    }
                    param.imageEditEndCallBack.Invoke(pImageData, pLensprofileData, null,
                        stRect, pImageFileInput, returnValue, param);
                }
            }

            catch (Exception e)
            {
                if (param != null)
                {
                    // Any other exception is mapped through its error-message ID to a status, with
                    // the same rule of keeping an earlier failure.
                    E_ErrMsgID errMsgID = DortanexPhotoProException.getErrMsgId(e);
                    EReturnStatus expReturnStatus = DortanexPhotoProException.getReturnStatusFromMsgId(errMsgID);
                    if ((int)EReturnStatus.IMAGEPG_SPPRO_STATUS_SUCCESS == returnValue)
                    {
                        returnValue = (int)expReturnStatus;
                    }
                    param.imageEditEndCallBack.Invoke(pImageData, pLensprofileData, null,
                        stRect, pImageFileInput, returnValue, param);
                }
            }
            finally
            {
                // finally runs on every path, but lockTaken is still true only when an exception
                // left before the release at L0. It then returns a taken surface, clears the file
                // name, releases the lock, frees a pinned array and ends the request.
                if (lockTaken)
                {
                    if (memoryReleaseFlag | isResetJpegLossLevel)
                    {
                        m_clsImageProcessingManager.returnSurface(pComputeInput, 0);
                    }
                    m_funcImageFileName = string.Empty;
                    Monitor.Exit(m_syncObject);
                    m_lockTaken = lockTaken = false;

                    if (!memoryReleaseFlag && gcHandle.IsAllocated)
                    {
                        gcHandle.Free();
                    }
                    endRequestProcess();
                    DortanexPhotoProUtility.garbageCollect();
                }
            }

            // Returns 1 for a null request, a mapped error or warning status, or success.
            return returnValue;
        }
    }
}
