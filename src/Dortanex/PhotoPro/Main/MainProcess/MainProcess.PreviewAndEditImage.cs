#region using

using System;

using SkiaSharp;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

#endregion

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        #region public function

        /// <summary>
        /// Check the version of the process used for image adjustment.
        /// </summary>
        /// <param name="value">the version of the process</param>
        /// <returns>true:supported　false:not supported</returns>
        public bool checkColorModeProcessVersion(EProcessVersion value)
        {
            // Accepted range is half-open: values from 0x1000200000000 up to but not including
            // 0xFFFE000000000000 are supported, and anything below or at or above those bounds
            // returns false.
            if (0x1000200000000 <= (ulong)value && 0xFFFE000000000000 > (ulong)value)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check whether the folder is a CinemaDNG folder.
        /// </summary>
        /// <param name="folderPath">folder path</param>
        /// <returns>true:CinemaDNG folder　false:other</returns>
        public bool isCinemaDNGFolder(string folderPath)
        {
            return m_fileIoManager.isCinemaDNGFolder(folderPath);
        }
        #endregion

        #region private method
        /// <summary>
        /// Receives and get tag id. raw width
        /// </summary>
        /// <returns>the id of width</returns>
        public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
        {
            return m_fileIoManager.getTagIDRawWidth(imageFileInfo);
        }
        /// <summary>
        /// Receives and get tag id. raw default crop size
        /// </summary>
        /// <returns>the id of default crop size</returns>
        public EmTagID getTagIDDefaultCropSize(ImageFileInfo imageFileInfo)
        {
            return m_fileIoManager.getTagIDRawDefaultCropSize(imageFileInfo);
        }

        /// <summary>
        /// Receives and get tag id. raw height
        /// </summary>
        /// <returns>the id of height</returns>
        public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
        {
            return m_fileIoManager.getTagIDRawHeight(imageFileInfo);
        }

        /// <summary>
        /// Receives and get tag id. raw BitPerSample
        /// </summary>
        /// <returns>the id of BitPerSample</returns>
        public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
        {
            return m_fileIoManager.getTagIDRawBitPerSample(imageFileInfo);
        }

        /// <summary>
        /// Convert array of bytes to an unmanaged memory block.
        /// </summary>
        /// <param name="byteData">byte data of image</param>
        /// <returns>Pointer to image data</returns>
        private IntPtr convertByteToIntPtr(byte[] byteData)
        {
            IntPtr ptr = IntPtr.Zero;

            // A null or empty array allocates nothing and returns IntPtr.Zero, so callers must
            // treat zero as "no data" and free the block only when it is non-zero.
            if (null != byteData && 0 < byteData.Length)
            {
                try
                {
                    // Allocation size is element size times count; for a byte array that is one
                    // byte per element, so a 1,000-byte array reserves 1,000 bytes of unmanaged
                    // memory.
                    ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                        System.Runtime.InteropServices.Marshal.SizeOf(byteData[0]) * byteData.Length);
                    System.Runtime.InteropServices.Marshal.Copy(byteData, 0, ptr, byteData.Length);
                }
                catch
                {
                    // The pointer is reset before rethrowing, but the exception still reaches the
                    // caller, so a failed copy never returns a pointer.
                    ptr = IntPtr.Zero;
                    throw;
                }
            }

            return ptr;
        }

        /// <summary>
        /// Get pixcel byte size from filetype or cp input image data.
        /// </summary>
        /// <param name="fileInfo">file info data</param>
        /// <param name="cpInputImage">pixcel data</param>
        /// <returns>pixcel byte size</returns>
        private int getPixcelByteSize(ImageFileInfo fileInfo, IntPtr cpInputImage)
        {
            // Zero is returned for every case not matched below, including an unrecognised file
            // type with no input image.
            int pixByteSize = 0;
            string strErrLog = null;

            try
            {
                if (null != fileInfo)
                {
                    if (EmFileType.X3F == fileInfo.FileType || EmFileType.X3I == fileInfo.FileType)
                    {
                        pixByteSize = X3F_PIXCEL_BYTE_SIZE;
                    }
                    else if (EmFileType.DNG == fileInfo.FileType
                        || EmFileType.RW2 == fileInfo.FileType
                        || EmFileType.CinemaDNGFolder == fileInfo.FileType)
                    {
                        // If getTagValue leaves the value unchanged, the result stays 0.
                        ushort usData = 0;
                        EmTagID tagID = m_mainProcess.getTagIDRawBitPerSample(fileInfo);
                        fileInfo.getTagValue(tagID, ref usData);

                        // For DNG, RW2 and CinemaDNG the value read with the bits-per-sample tag
                        // is converted from bits to whole bytes, rounding up, for the size.
                        pixByteSize = (usData + 7) / 8;
                    }
                    else if (IntPtr.Zero != cpInputImage)
                    {
                        // Only the first 30 bytes are read, so cpInputImage must point to at least
                        // 30 readable bytes or the copy reads past the block.
                        byte[] byteInputIamge = new byte[30];
                        System.Runtime.InteropServices.Marshal.Copy(cpInputImage, byteInputIamge, 0, 30); // Get header data

                        // The first two header bytes must be 0x42 and 0x4D for the data to be
                        // treated as BMP; any other header leaves the size at 0.
                        if (0x42 == byteInputIamge[0] && 0x4d == byteInputIamge[1])
                        {
                            // BMP
                            short bitCount = BitConverter.ToInt16(byteInputIamge, 28);
                            // A zero bit count is skipped, so the result stays 0.
                            if (0 != bitCount)
                            {
                                // Integer division drops any remainder, so bit counts below 8 give
                                // 0 bytes per pixel.
                                pixByteSize = bitCount / 8;
                            }
                        }
                    }
                }
                else
                {
                    // A null fileInfo is logged in the finally block but does not throw; the
                    // method still returns 0.
                    strErrLog = ERROR_CODE_C_14;
                }

            }
            catch (DortanexPhotoProException sppex)
            {
                // Errors that are already DortanexPhotoProException pass through unwrapped; all
                // others are converted by throwDortanexException.
                throw sppex;
            }
            catch (Exception ex)
            {
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (null != strErrLog)
                {
                    logOut(strErrLog);
                }
            }

            return pixByteSize;
        }
        #endregion


        #region public method

        /// <summary>
        /// Calculates the size of the image saved when the adjustment parameters are changed.
        /// </summary>
        /// <param name="ifd">Target IFD</param>
        /// <param name="imageFileInfo">file info data</param>
        /// <param name="clsAdjustParam">adjustment value</param>
        public void calculateImageSaveSize(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            m_fileIoManager.calculateImageSaveSize(ifd, imageFileInfo, ref clsAdjustParam);
        }
        #endregion

        #region public method

        /// <summary>
        /// Get the preview image.
        /// </summary>
        /// <param name="fileInfo">file info data</param>
        /// <param name="img">get image data</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getPreviewImage(ImageFileInfo fileInfo, ref SKImage img)
        {
            int iRet = 0;
            EmReturn emReadMainImgRet = EmReturn.SUCCESS;
            // The error log text is set up front, so every failure path, including a null
            // fileInfo, logs the same code.
            string strErrLog = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    emReadMainImgRet = m_fileIoManager.readMainImage(fileInfo, ref img);
                    if (EmReturn.SUCCESS != emReadMainImgRet)
                    {
                        iRet = (-1);
                    }
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                // iRet is set to -1 before converting, so the finally block logs even when
                // throwDortanexException rethrows.
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                // Logging happens only when iRet is non-zero, which covers both a failed read and
                // an exception converted below.
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }
        /// <summary>
        /// Get the preview image.
        /// </summary>
        /// <param name="fileInfo">file info data</param>
        /// <param name="img">get image data</param>
        /// <param name="targetIndex">target index</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getPreviewImage(ImageFileInfo fileInfo, ref SKImage img, int targetIndex)
        {
            int iRet = 0;
            EmReturn emReadMainImgRet = EmReturn.SUCCESS;
            string strErrLog = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    // Same as the overload without an index, except that targetIndex chooses which
                    // image is read.
                    emReadMainImgRet = m_fileIoManager.readMainImage(fileInfo, ref img, targetIndex);
                    if (EmReturn.SUCCESS != emReadMainImgRet)
                    {
                        iRet = (-1);
                    }
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }
        /// <summary>
        /// Get the inCameraJPEG image.
        /// </summary>
        /// <param name="fileInfo">file info data</param>
        /// <param name="img">get image data</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getInCameraJPEGImage(ImageFileInfo fileInfo, ref SKImage img)
        {
            int iRet = 0;
            EmReturn emReadMainImgRet = EmReturn.SUCCESS;
            string strErrLog = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    // Reads the camera-embedded JPEG rather than the main image; any result other
                    // than SUCCESS becomes -1.
                    emReadMainImgRet = m_fileIoManager.readInCameraJPEGImage(fileInfo, ref img);
                    if (EmReturn.SUCCESS != emReadMainImgRet)
                    {
                        iRet = (-1);
                    }
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }
        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="eRpEventId">RP event ID</param>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="objData">callback data</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="oRevForm">revision from form instance</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getEditImage(E_RPEventID eRpEventId, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, IntPtr objData, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, object oRevForm)
        {
            // These overloads pass a null auto-adjust parameter set by reference; the result
            // written back is discarded.
            ClassAdjustmentParameters clsAutoAdjustParams = null;

            return getEditImageMain(eRpEventId, clsAdjustmentParameters, fileInfo, progressBarCallBack, objData, imageEditEndCallBack,
                cpInputImage, cpLensInfo, rcInputImagePixel, EmFilterMode.NORMAL, ref clsAutoAdjustParams, oRevForm);
        }
        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="eRpEventId">RP event ID</param>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="objData">callback data</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="oRevForm">revision from form instance</param>
        /// <param name="mode">image outputmode</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getEditImage(E_RPEventID eRpEventId, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, IntPtr objData, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, object oRevForm, EmFilterMode mode)
        {
            ClassAdjustmentParameters clsAutoAdjustParams = null;

            return getEditImageMain(eRpEventId, clsAdjustmentParameters, fileInfo, progressBarCallBack, objData, imageEditEndCallBack,
                cpInputImage, cpLensInfo, rcInputImagePixel, mode, ref clsAutoAdjustParams, oRevForm);
        }

        /// <summary>
        /// Gets the edit images with filtermode.
        /// </summary>
        /// <param name="eRpEventId">RP event ID</param>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="objData">callback data</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="filterMode">image filterMode</param>
        /// <param name="clsAutoAdjustmentParameters">image adjustment parameter</param>
        /// <param name="oRevForm">revision from form instance</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getEditImage(E_RPEventID eRpEventId, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, IntPtr objData, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, EmFilterMode filterMode, ref ClassAdjustmentParameters clsAutoAdjustmentParameters, object oRevForm)
        {
            // This overload passes the caller's auto-adjust parameters by reference so any result
            // written back reaches the caller.
            return getEditImageMain(eRpEventId, clsAdjustmentParameters, fileInfo, progressBarCallBack, objData, imageEditEndCallBack,
                cpInputImage, cpLensInfo, rcInputImagePixel, filterMode, ref clsAutoAdjustmentParameters, oRevForm);
        }

        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="eType">Self Adjust focus mode</param>
        /// <param name="usPositionX">Picker point X</param>
        /// <param name="usPositionY">Picker point Y</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getEditImage(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, E_SELF_ADJ eType, UInt16 usPositionX, UInt16 usPositionY)
        {
            ClassAdjustmentParameters clsAutoAdjustParams = null;

            // The picker variant always uses NORMAL filter mode and no callback data object.
            return getEditImageWithPicker(clsAdjustmentParameters, fileInfo, progressBarCallBack, imageEditEndCallBack, cpInputImage,
                cpLensInfo, rcInputImagePixel, EmFilterMode.NORMAL, ref clsAutoAdjustParams, eType, usPositionX, usPositionY);
        }

        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="eRpEventId">RP event ID</param>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="objData">callback data</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="oRevForm">revision from form instance</param>
        /// <returns>0:success　Other than 0:failure</returns>
        private int getEditImageMain(E_RPEventID eRpEventId, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, IntPtr objData, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, EmFilterMode filterMode, ref ClassAdjustmentParameters clsAutoAdjustmentParameters, object oRevForm)
        {
            int iRet = 0;
            string strErrLog = ERROR_CODE_C_14;

            try
            {
                // Adjustment parameters, file info and both callbacks are required; if any is
                // null, -1 is returned and no job starts.
                if (null != clsAdjustmentParameters && null != fileInfo && null != progressBarCallBack && null != imageEditEndCallBack)
                {
                    // isX3IPrint is set on every call, so a previous print request never leaves
                    // the flag set for a later non-print job.
                    if ((EmFileType.X3I == fileInfo.FileType) && (E_RPEventID.PRINT == eRpEventId))
                        isX3IPrint = true;
                    else
                        isX3IPrint = false;

                    FuncImagePram param = new FuncImagePram();

                    param.fileInfo = fileInfo;
                    param.progressBarCallBack = progressBarCallBack;
                    param.objData = objData;
                    param.imageEditEndCallBack = imageEditEndCallBack;
                    param.clsAdjustmentParameters = clsAdjustmentParameters;
                    param.cpInputImage = cpInputImage;
                    param.cpLensInfo = cpLensInfo;
                    param.rcInputImagePixel = rcInputImagePixel;
                    param.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
                    param.filterMode = filterMode;
                    param.RevForm = oRevForm;

                    // When the request dispatcher does not return RP_EXECUTE, the job is not started
                    // and 0 is still returned, so a zero result does not mean an image was
                    // produced.
                    if (getRequestProcessExecute(eRpEventId, param) != EReturnStatus.RP_EXECUTE)
                    {
                        return iRet;
                    }

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***", false);
                    System.Threading.Tasks.Task funcImageTask = null;
                    // DNG, RW2 and CinemaDNG use the DNG pipeline; every other type, including X3F
                    // and X3I, uses funcImage.
                    if (fileInfo.FileType == EmFileType.DNG || fileInfo.FileType == EmFileType.RW2 || fileInfo.FileType == EmFileType.CinemaDNGFolder)
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImageDNGProcess6((FuncImagePram)o), param);
                    }
                    else
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImage((FuncImagePram)o), param);
                    }
                    // Task start
                    DortanexPhotoProUtility.Log("funcImageTask.Start()", false);
                    // Tasks are created cold and started explicitly, so param is fully filled
                    // before the worker can read it.
                    funcImageTask.Start();
                    // Only CinemaDNG folders block the caller until processing finishes; all other
                    // types return at once, and the result reaches the caller through
                    // imageEditEndCallBack.
                    if (fileInfo.FileType == EmFileType.CinemaDNGFolder)
                    {
                        // Wait rethrows a worker failure as AggregateException, which the general
                        // catch below converts.
                        funcImageTask.Wait();
                    }
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            // For asynchronous jobs, 0 only means the job was started; failures inside the task
            // are not reflected here.
            return iRet;
        }

        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="eRpEventId">RP event ID</param>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="oRevForm">revision from form instance</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public int getEditImageMainX3I(E_RPEventID eRpEventId, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, object oRevForm, ref SKImage image, ImageFileInfo fileInfoX3F)
        {
            int iRet = 0;
            string strErrLog = ERROR_CODE_C_14;
            ClassAdjustmentParameters clsAutoAdjustParams = null;

            try
            {
                if (null != clsAdjustmentParameters && null != fileInfo && null != progressBarCallBack && null != imageEditEndCallBack)
                {
                    FuncImagePram param = new FuncImagePram();

                    param.fileInfo = fileInfo;
                    param.progressBarCallBack = progressBarCallBack;
                    param.imageEditEndCallBack = imageEditEndCallBack;
                    param.clsAdjustmentParameters = clsAdjustmentParameters;
                    param.cpInputImage = cpInputImage;
                    param.cpLensInfo = cpLensInfo;
                    param.rcInputImagePixel = rcInputImagePixel;
                    // X3I edits always start with no auto-adjust parameters and with the X3I
                    // filter mode.
                    param.clsAutoAdjustmentParameters = clsAutoAdjustParams;
                    param.filterMode = EmFilterMode.X3I;
                    param.RevForm = oRevForm;

                    // Unlike the other edit paths, this one runs synchronously on the calling
                    // thread and writes its result into image.
                    iRet = funcImageX3IEdit(param, ref image, fileInfoX3F);
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }

        /// <summary>
        /// Gets the edit images.
        /// </summary>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="m_OrderParam">Image editing data</param>
        /// <returns>0:success　Other than 0:failure</returns>
        private int getEditImageMainRetry(ClassAdjustmentParameters clsAdjustmentParameters, FuncImagePram m_OrderParam)
        {
            //Cancel等処理中にEditImage
            DortanexPhotoProUtility.Log("+Loupe+CancelRetryRequest", false);
            // Restarts a job that was queued while another one was being cancelled, reusing every
            // setting of the queued order except the adjustments.
            int iRet = 0;
            string strErrLog = ERROR_CODE_C_14;
            try
            {
                // A null order returns -1; clsAdjustmentParameters is not checked and must be
                // non-null when an order exists.
                if (null != m_OrderParam)
                {
                    FuncImagePram param = new FuncImagePram();

                    param.fileInfo = m_OrderParam.fileInfo;
                    param.progressBarCallBack = m_OrderParam.progressBarCallBack;
                    param.objData = m_OrderParam.objData;
                    param.imageEditEndCallBack = m_OrderParam.imageEditEndCallBack;
                    // The adjustments are cloned so later edits by the caller do not change the
                    // parameters the restarted job is using.
                    param.clsAdjustmentParameters = clsAdjustmentParameters.clone();
                    param.cpInputImage = m_OrderParam.cpInputImage;
                    param.cpLensInfo = m_OrderParam.cpLensInfo;
                    param.rcInputImagePixel = m_OrderParam.rcInputImagePixel;
                    param.clsAutoAdjustmentParameters = m_OrderParam.clsAutoAdjustmentParameters;
                    param.filterMode = m_OrderParam.filterMode;
                    param.RevForm = m_OrderParam.RevForm;
                    param.bNeedToneCurveHistogramUpdate = m_OrderParam.bNeedToneCurveHistogramUpdate;

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***", false);
                    System.Threading.Tasks.Task funcImageTask = null;
                    // CinemaDNG is not routed to the DNG pipeline here, unlike in
                    // getEditImageMain, and the retry never waits.
                    if (m_OrderParam.fileInfo.FileType == EmFileType.DNG || m_OrderParam.fileInfo.FileType == EmFileType.RW2)
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImageDNGProcess6((FuncImagePram)o), param);
                    }
                    else
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImage((FuncImagePram)o), param);
                    }

                    // Task start
                    DortanexPhotoProUtility.Log("funcImageTask.Start()", false);
                    funcImageTask.Start();
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }

        /// <summary>
        /// Gets the edit images with AUTO FOCUS mode.
        /// </summary>
        /// <param name="clsAdjustmentParameters">image adjustment parameter</param>
        /// <param name="fileInfo">file info data</param>
        /// <param name="progressBarCallBack">progress bar call back function</param>
        /// <param name="imageEditEndCallBack">Callback function at the end of process</param>
        /// <param name="cpInputImage">input image data</param>
        /// <param name="cpLensInfo">Lens compensation data</param>
        /// <param name="rcInputImagePixel">Difference data width height</param>
        /// <param name="filterMode">image outputmode</param>
        /// <param name="clsAutoAdjustmentParameters">image adjustment parameter</param>
        /// <param name="eType">Self Adjust focus mode</param>
        /// <param name="usPositionX">Self Adjust point X</param>
        /// <param name="usPositionY">Self Adjust point Y</param>
        /// <returns>0:success　Other than 0:failure</returns>
        private int getEditImageWithPicker(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, EmFilterMode filterMode, ref ClassAdjustmentParameters clsAutoAdjustmentParameters,
            E_SELF_ADJ eType, UInt16 usPositionX, UInt16 usPositionY)
        {
            int iRet = 0;
            string strErrLog = ERROR_CODE_C_14;

            try
            {
                if (null != clsAdjustmentParameters && null != fileInfo && null != progressBarCallBack && null != imageEditEndCallBack)
                {
                    // Rotation from the file is written into the adjustment parameters before they
                    // are copied into param, so the picker job sees the rotated coordinates.
                    updateRotateInfotoAdjustParam(fileInfo, ref clsAdjustmentParameters);
                    FuncImagePram param = new FuncImagePram();

                    param.fileInfo = fileInfo;
                    param.progressBarCallBack = progressBarCallBack;
                    param.imageEditEndCallBack = imageEditEndCallBack;
                    param.clsAdjustmentParameters = clsAdjustmentParameters;
                    param.cpInputImage = cpInputImage;
                    param.cpLensInfo = cpLensInfo;
                    param.rcInputImagePixel = rcInputImagePixel;
                    param.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
                    param.filterMode = filterMode;
                    param.pickerMode = eType;
                    param.pickerPositionX = usPositionX;
                    param.pickerPositionY = usPositionY;

                    // Picker jobs always go through the dispatcher as AUTO_FOCUS, whatever the
                    // picker type.
                    if (getRequestProcessExecute(E_RPEventID.AUTO_FOCUS, param) != EReturnStatus.RP_EXECUTE)
                    {
                        return iRet;
                    }

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***", false);
                    System.Threading.Tasks.Task funcImageTask = null;
                    // CinemaDNG falls through to funcImage on this path.
                    if (fileInfo.FileType == EmFileType.DNG || fileInfo.FileType == EmFileType.RW2)
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImageDNGProcess6((FuncImagePram)o), param);
                    }
                    else
                    {
                        funcImageTask = new System.Threading.Tasks.Task<int>(o => funcImage((FuncImagePram)o), param);
                    }

                    // Task start
                    DortanexPhotoProUtility.Log("funcImageTask.Start()", false);
                    funcImageTask.Start();
                }
                else
                {
                    iRet = (-1);
                }
            }
            catch (DortanexPhotoProException spex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + spex.Message, false);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                iRet = (-1);
                DortanexPhotoProException.throwDortanexException(ex, ref strErrLog);
            }
            finally
            {
                if (0 != iRet)
                {
                    this.logOut(strErrLog);
                }
            }

            return iRet;
        }

        /// <summary>
        /// Get the data format of the input image for the image processing engine.
        /// </summary>
        /// <param name="fileInfo">file information</param>
        /// <returns>0:success　Other than 0:failure</returns>
        public EmReturn getInputImageDataformat(ImageFileInfo fileInfo)
        {
            return m_fileIoManager.readRawImageDataFormat(fileInfo);
        }

        /// <summary>
        /// Get the shutter speed.
        /// </summary>
        /// <param name="camFile">camear file data</param>
        /// <returns>shutter speed</returns>
        public float getShutterSpeed(IntPtr camFile)
        {
            return m_fileIoManager.getShutterSpeed(camFile);
        }
        #endregion
    }
}
