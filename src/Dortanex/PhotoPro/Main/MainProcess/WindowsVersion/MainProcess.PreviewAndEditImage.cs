/*
 * Forwards file queries (DNG tag IDs, the CinemaDNG folder test, raw data format, shutter speed,
 * save size) to m_fileIoManager, reads preview and in-camera JPEG images, and starts image edit
 * jobs. Each edit entry point checks its required inputs and packs them into one FuncImagePram.
 * Except for the X3I path, it then asks getRequestProcessExecute whether to run and starts a Task
 * that runs funcImageDNGProcess6 for DNG raw types or funcImage for the rest. Most methods return
 * an EReturnStatus int and log an error code through logOut in finally when the status is not
 * SUCCESS. They rethrow DortanexPhotoProException and convert any other exception with
 * throwDortanexException. getEditImageMain also rewrites the instance field isX3IPrint on each
 * call.
 */
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    ///     ProcessManager処理クラス
    /// </summary>
    public partial class MainProcess
    {
        #region 引数チェック

        /// <summary>
        /// カラーモードのProcessVersionチェック
        /// </summary>
        /// <param name="value">入力パラメータ</param>
        /// <returns>ProcessVersionであればtrue、それ以外はfalse</returns>
        public bool checkColorModeProcessVersion(EProcessVersion value)
        {
            // The range is half-open: CRS_V01 itself passes, while SPP and every member declared
            // after it fail, so the result depends on the enum's declaration order and a member
            // added between them would also pass.
            if (value >= EProcessVersion.CRS_V01 && value < EProcessVersion.SPP)
            {
                return true;
            }

            return false;
        }

        #endregion 引数チェック

        /// <summary>
        /// CinemaDNGファイルチェック
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <returns>CinemaDNGならtrue</returns>
        public bool isCinemaDNGFolder(string folderPath)
        {
            // Pure delegation; no null check, logging or status conversion happens at this layer.
            return m_fileIoManager.isCinemaDNGFolder(folderPath);
        }

        /// <summary>
        /// 幅取得タグ
        /// </summary>
        /// <returns>幅取得タグ</returns>
        public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
        {
            // The tag ID is resolved per file by m_fileIoManager rather than being a constant
            // here; getPixcelByteSize shows the usage, handing the returned ID to
            // fileInfo.getTagValue.
            return m_fileIoManager.getTagIDRawWidth(imageFileInfo);
        }

        /// <summary>
        /// サイズ取得タグ
        /// </summary>
        /// <returns>サイズ取得タグ</returns>
        public EmTagID getTagIDDefaultCropSize(ImageFileInfo imageFileInfo)
        {
            // Forwards to the manager's getTagIDRawDefaultCropSize; the public name here drops the
            // Raw part.
            return m_fileIoManager.getTagIDRawDefaultCropSize(imageFileInfo);
        }

        /// <summary>
        /// 高さ取得タグ
        /// </summary>
        /// <returns>高さ取得タグ</returns>
        public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
        {
            // Same pattern as the width tag: the ID comes from the manager for this particular
            // file.
            return m_fileIoManager.getTagIDRawHeight(imageFileInfo);
        }

        /// <summary>
        /// サンプル毎のビット数取得タグ
        /// </summary>
        /// <returns>サンプル毎のビット数取得タグ</returns>
        public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
        {
            // getPixcelByteSize depends on this lookup to read the bits-per-sample value of DNG
            // files.
            return m_fileIoManager.getTagIDRawBitPerSample(imageFileInfo);
        }

        /// <summary>
        /// バイト配列をアンマネージメモリへコピー
        /// </summary>
        /// <returns>確保したメモリのポインタ</returns>
        private IntPtr convertByteToIntPtr(byte[] byteData)
        {
            // IntPtr.Zero is returned for a null or empty array, so callers have to test for it
            // before reading through the pointer.
            IntPtr returnIntPtreData = IntPtr.Zero;
            int dataCount = 0;
            if (null != byteData && 0 < byteData.Length)
            {
                try
                {
                    // Marshal.SizeOf of a byte is 1, so the size equals the array length; a
                    // 30-byte array allocates 30 bytes.
                    dataCount = Marshal.SizeOf(byteData[0]) * byteData.Length;
                    // AllocHGlobal memory is outside the garbage collector; whoever receives the
                    // pointer owns it and has to release it with Marshal.FreeHGlobal.
                    returnIntPtreData = Marshal.AllocHGlobal(dataCount);
                    Marshal.Copy(byteData, 0, returnIntPtreData, byteData.Length);
                }
                catch
                {
                    returnIntPtreData = IntPtr.Zero;
                    // throw; rethrows the original exception with its stack trace, so the caller
                    // sees the allocation or copy failure itself.
                    throw;
                }
            }
            return returnIntPtreData;
        }

        /// <summary>
        /// ピクセルあたりのバイトサイズ取得
        /// </summary>
        /// <argument>>画像情報</argument>
        /// <returns>ピクセルあたりのバイトサイズ</returns>
        private int getPixcelByteSize(ImageFileInfo fileInfo, IntPtr cpInputImage)
        {
            // 0 is the result whenever no branch sets a size: a null fileInfo, a null input image
            // for a non-X3F, non-DNG type, data not starting with "BM", or a bit count of 0.
            int pixcelSize = 0;
            short bitCount = 0;
            string errorCode = null;
            try
            {
                if (null != fileInfo)
                {
                    // Compressed X3F and X3I files take the constant X3F_PIXCEL_BYTE_SIZE and
                    // never read cpInputImage.
                    if ((EmFileType.FT_X3F_COMPRESS == fileInfo.FileType) || (EmFileType.FT_X3I == fileInfo.FileType))
                    {
                        // X3Fならデータ取得ではなく固定値
                        pixcelSize = X3F_PIXCEL_BYTE_SIZE;
                    }
                    else if ((EmFileType.FT_DNGCRAW == fileInfo.FileType) ||
                             (EmFileType.FT_DNGCRAW_COMPRESS == fileInfo.FileType) ||
                             (EmFileType.FT_JPEG_DNGCRAW == fileInfo.FileType))
                    {
                        // DNGならファイル情報からピクセルサイズをセットする
                        ushort rawBitsPerSample = 0;
                        EmTagID emTagID = m_mainProcess.getTagIDRawBitPerSample(fileInfo);
                        // Worked values: 12 bits gives (12+7)/8 = 2, 14 bits gives (14+7)/8 = 2, 8
                        // bits gives (8+7)/8 = 1.
                        fileInfo.getTagValue(emTagID, ref rawBitsPerSample);
                        // The tag value is in bits, so it is converted to whole bytes, rounding up.
                        pixcelSize = ((int)rawBitsPerSample + 7) / 8; // bit -> byte
                    }
                    else if (IntPtr.Zero != cpInputImage)
                    {
                        // Loupeなら入力画像データから計算する
                        byte[] byteData = new byte[30];
                        // Exactly 30 bytes are copied from the pointer, so cpInputImage must
                        // address at least 30 readable bytes; that covers the 14-byte BMP file
                        // header and the info header up to its bit-count field.
                        Marshal.Copy(cpInputImage, byteData, 0, 30);

                        // 0x42 and 0x4D are the ASCII letters of the BMP signature; any other
                        // leading bytes leave the size at 0.
                        if ((0x42 == byteData[0]) && (0x4D == byteData[1]))
                        {
                            // "BM"で始まる場合のみ有効
                            bitCount = BitConverter.ToInt16(byteData, 28);
                            // Offset 28 is the 16-bit bit-count field of the BITMAPINFOHEADER that
                            // follows the 14-byte file header (14 + 14), read in the machine's
                            // byte order by BitConverter.
                            if (0 != bitCount)
                            {
                                // Integer division truncates: 24 bits gives 3, 32 gives 4, and 1-
                                // or 4-bit images give 0.
                                pixcelSize = bitCount / 8; // bit -> byte
                            }
                        }
                    }
                }
                else
                {
                    // A null fileInfo raises no exception: the code is only recorded here, finally
                    // logs it, and 0 is returned.
                    errorCode = ERROR_CODE_C_14;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                // The application's own exception type is passed on without rewrapping. Any other
                // exception is converted by throwDortanexException.
                throw ex;
            }
            catch (Exception ex)
            {
                // errorCode is passed by ref, so whatever it holds after this call decides whether
                // finally logs anything.
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (errorCode != null)
                {
                    logOut(errorCode);
                }
            }
            return pixcelSize;
        }

        /// <summary>
        /// clsAdjustParam is passed by ref, so any reassignment the manager makes reaches the
        /// caller's variable.
        /// </summary>
        public void calculateImageSaveSize(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            m_fileIoManager.calculateImageSaveSize(ifd, imageFileInfo, ref clsAdjustParam);
        }

        /// <summary>
        /// プレビュー画像取得
        /// </summary>
        /// <remarks>
        ///  ファイルからプレビュー画像を取得する
        /// </remarks>
        /// <argument>画像情報</argument>
        /// <returns>処理結果</returns>
        public int getPreviewImage(ImageFileInfo fileInfo, ref Image img)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            EmReturn errorSts = EmReturn.Success;
            // errorCode starts as ERROR_CODE_C_14, so every failure path logs that same code in
            // finally: a null fileInfo, a non-Success read or a converted exception.
            string errorCode = MainProcess.ERROR_CODE_C_14;
            try
            {
                if (null != fileInfo)
                {
                    // readMainImage writes into img by ref; callers should check the returned
                    // status before using img.
                    errorSts = m_fileIoManager.readMainImage(fileInfo, ref img);
                    if (EmReturn.Success != errorSts)
                    {
                        returnSts = (int)EReturnStatus.FAIL;
                    }
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                // Application exceptions are logged and rethrown unchanged; returnSts is still
                // SUCCESS on this path, so finally does not log errorCode.
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                // returnSts is set to FAIL before the conversion throws, so finally still logs
                // errorCode even though no status is returned to the caller.
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                // A plain FAIL status from the manager or a null fileInfo is logged here without
                // any exception being raised.
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }
            return returnSts;
        }

        /// <summary>
        /// 指定ページプレビュー画像取得
        /// </summary>
        /// <remarks>
        ///  ファイルから指定ページプレビュー画像を取得する
        /// </remarks>
        /// <argument>画像情報</argument>
        /// <returns>処理結果</returns>
        public int getPreviewImage(ImageFileInfo fileInfo, ref Image img, int targetIndex)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            EmReturn errorSts = EmReturn.Success;
            string errorCode = MainProcess.ERROR_CODE_C_14;
            try
            {
                if (null != fileInfo)
                {
                    // Same flow as the single-image overload, except that targetIndex selects
                    // which image in the file is read; it is passed on unchecked.
                    errorSts = m_fileIoManager.readMainImage(fileInfo, ref img, targetIndex);
                    if (EmReturn.Success != errorSts)
                    {
                        returnSts = (int)EReturnStatus.FAIL;
                    }
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }
            return returnSts;
        }

        /// <summary>
        /// カメラJPEG画像取得
        /// </summary>
        /// <remarks>
        ///  SIGMA専用プレビュー画像取得
        /// </remarks>
        /// <argument>画像情報</argument>
        /// <returns>処理結果</returns>
        public int getInCameraJPEGImage(ImageFileInfo fileInfo, ref Image img)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            EmReturn errorSts = EmReturn.Success;
            string errorCode = MainProcess.ERROR_CODE_C_14;
            try
            {
                if (null != fileInfo)
                {
                    // Reads the camera-embedded JPEG through readInCameraJPEGImage instead of the
                    // main image; status, logging and exception handling match getPreviewImage.
                    errorSts = m_fileIoManager.readInCameraJPEGImage(fileInfo, ref img);
                    if (EmReturn.Success != errorSts)
                    {
                        returnSts = (int)EReturnStatus.FAIL;
                    }
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }
            return returnSts;
        }

        /// <summary>
        /// 画像編集処理
        /// </summary>
        public int getEditImage(E_RPEventID eRpEventId,
                                ClassAdjustmentParameters clsAdjustmentParameters,
                                ImageFileInfo fileInfo,
                                funcPtrPercentage progressBarCallBack,
                                IntPtr objData,
                                funcImageEditEndPtr imageEditEndCallBack,
                                IntPtr cpInputImage,
                                IntPtr cpLensInfo,
                                stRECT rcInputImagePixel, object oRevForm)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            ClassAdjustmentParameters clsAutoAdjustmentParameters = null;

            // Filter mode is fixed to OFF, and the local auto-adjustment variable starts as null
            // and is dropped after the call; the returned status only says whether the job was
            // handed off, since most jobs keep running after this returns.
            returnSts = getEditImageMain(eRpEventId,
                clsAdjustmentParameters,
                fileInfo,
                progressBarCallBack,
                objData,
                imageEditEndCallBack,
                cpInputImage,
                cpLensInfo,
                rcInputImagePixel,
                EmFilterMode.EM_FILTER_MODE_OFF,
                ref clsAutoAdjustmentParameters,
                oRevForm);
            
            return returnSts;
        }

        public int getEditImage(E_RPEventID eRpEventId,
                                ClassAdjustmentParameters clsAdjustmentParameters,
                                ImageFileInfo fileInfo,
                                funcPtrPercentage progressBarCallBack,
                                IntPtr objData,
                                funcImageEditEndPtr imageEditEndCallBack,
                                IntPtr cpInputImage,
                                IntPtr cpLensInfo,
                                stRECT rcInputImagePixel, object oRevForm,
                                EmFilterMode mode)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            ClassAdjustmentParameters clsAutoAdjustmentParameters = null;

            // Identical to the overload above, except that the caller chooses the filter mode.
            returnSts = getEditImageMain(eRpEventId,
                clsAdjustmentParameters,
                fileInfo,
                progressBarCallBack,
                objData,
                imageEditEndCallBack,
                cpInputImage,
                cpLensInfo,
                rcInputImagePixel,
                mode,
                ref clsAutoAdjustmentParameters,
                oRevForm);

            return returnSts;
        }

        public int getEditImage(E_RPEventID eRpEventId,
                                ClassAdjustmentParameters clsAdjustmentParameters,
                                ImageFileInfo fileInfo,
                                funcPtrPercentage progressBarCallBack,
                                IntPtr objData,
                                funcImageEditEndPtr imageEditEndCallBack,
                                IntPtr cpInputImage,
                                IntPtr cpLensInfo,
                                stRECT rcInputImagePixel,
                                EmFilterMode filterMode,
                                ref ClassAdjustmentParameters clsAutoAdjustmentParameters,
                                object oRevForm)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;

            // The caller's clsAutoAdjustmentParameters is passed on by ref; getEditImageMain
            // copies its current value into the job parameters and assigns nothing back to it.
            returnSts = getEditImageMain(eRpEventId,
                clsAdjustmentParameters,
                fileInfo,
                progressBarCallBack,
                objData,
                imageEditEndCallBack,
                cpInputImage,
                cpLensInfo,
                rcInputImagePixel,
                filterMode,
                ref clsAutoAdjustmentParameters,
                oRevForm);

            return returnSts;
        }

        public int getEditImage(ClassAdjustmentParameters clsAdjustmentParameters,
                                ImageFileInfo fileInfo,
                                funcPtrPercentage progressBarCallBack,
                                funcImageEditEndPtr imageEditEndCallBack,
                                IntPtr cpInputImage,
                                IntPtr cpLensInfo,
                                stRECT rcInputImagePixel,
                                E_SELF_ADJ eType,
                                UInt16 usPositionX,
                                UInt16 usPositionY)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            ClassAdjustmentParameters clsAutoAdjustmentParameters = null;

            // The picker overload takes no event ID, objData or form; getEditImageWithPicker uses
            // the PICKER event, filter mode OFF, and the picked type and pixel position.
            returnSts = getEditImageWithPicker(clsAdjustmentParameters,
                fileInfo,
                progressBarCallBack,
                imageEditEndCallBack,
                cpInputImage,
                cpLensInfo,
                rcInputImagePixel,
                EmFilterMode.EM_FILTER_MODE_OFF,
                ref clsAutoAdjustmentParameters,
                eType,
                usPositionX,
                usPositionY);
            
            return returnSts;
        }

        private int getEditImageMain(E_RPEventID eRpEventID,
            ClassAdjustmentParameters clsAdjustmentParameters,
            ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack,
            IntPtr objData,
            funcImageEditEndPtr imageEditEndCallBack,
            IntPtr cpInputImage,
            IntPtr cpLensInfo,
            stRECT rcInputImagePixel,
            EmFilterMode filterMode,
            ref ClassAdjustmentParameters clsAutoAdjustmentParameters,
            object oRevForm)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            string errorCode = ERROR_CODE_C_14;

            try
            {
                // These four references are required: if any is null, nothing starts, FAIL is
                // returned and ERROR_CODE_C_14 is logged. objData, the pointers and oRevForm are
                // not checked here.
                if ((null != clsAdjustmentParameters) &&
                    (null != fileInfo) &&
                    (null != progressBarCallBack) &&
                    (null != imageEditEndCallBack))
                {
                    #region

                    // isX3IPrint is an instance field rewritten on every call: it is true only for
                    // an X3I file with the PRINTSERVER event, so the next call of any other kind
                    // resets it to false.
                    if (EmFileType.FT_X3I == fileInfo.FileType && E_RPEventID.PRINTSERVER == eRpEventID)

                    {
                        this.isX3IPrint = true;
                    }
                    else
                    {
                        this.isX3IPrint = false;
                    }

                    #endregion

                    // The inputs are bundled into one FuncImagePram because a Task<int> receives a
                    // single object state; the lambdas below cast it back.
                    FuncImagePram funcImagePram = new FuncImagePram();
                    funcImagePram.fileInfo = fileInfo;
                    funcImagePram.progressBarCallBack = progressBarCallBack;
                    funcImagePram.objData = objData;
                    funcImagePram.imageEditEndCallBack = imageEditEndCallBack;
                    funcImagePram.clsAdjustmentParameters = clsAdjustmentParameters;
                    funcImagePram.cpInputImage = cpInputImage;
                    funcImagePram.cpLensInfo = cpLensInfo;
                    funcImagePram.rcInputImagePixel = rcInputImagePixel;
                    funcImagePram.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
                    funcImagePram.filterMode = filterMode;
                    funcImagePram.RevForm = oRevForm;

                    // getRequestProcessExecute decides from the event ID and parameters whether
                    // this job runs now; for any answer other than SUCCESS no task starts and the
                    // unchanged status, SUCCESS, is returned.
                    if (EReturnStatus.SUCCESS != this.getRequestProcessExecute(eRpEventID, funcImagePram))
                    {
                        return returnSts;
                    }

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***");
                    Task funcImageTask = null;
                    // The three DNG file types run funcImageDNGProcess6; every other type, X3F and
                    // X3I included, runs funcImage.
                    if ((EmFileType.FT_DNGCRAW == fileInfo.FileType) || (EmFileType.FT_DNGCRAW_COMPRESS == fileInfo.FileType) || (EmFileType.FT_JPEG_DNGCRAW == fileInfo.FileType))
                    {
                        // The task's int result is not read anywhere in this method.
                        Func<object, int> funcImageDNG6 = (o) => { return funcImageDNGProcess6((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImageDNG6, funcImagePram);
                    }
                    else
                    {
                        Func<object, int> funcImage = (o) => { return this.funcImage((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImage, funcImagePram);
                    }
                    DortanexPhotoProUtility.Log("funcImageTask.Start()");
                    // Start schedules the work on the current task scheduler and returns at once,
                    // so this method usually returns before editing ends, and an exception inside
                    // the task does not reach the catch blocks below.
                    funcImageTask.Start();

                    if (fileInfo.FileType == EmFileType.FT_JPEG_DNGCRAW)
                    {
                        // Only the JPEG+DNG type makes the caller wait for the job; if that job
                        // faults, Wait throws an AggregateException, which the general catch
                        // converts with throwDortanexException.
                        funcImageTask.Wait();
                    }
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }

            return returnSts;
        }

        public int getEditImageMainX3I(E_RPEventID eRpEventId,
            ClassAdjustmentParameters clsAdjustmentParameters,
            ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack,
            funcImageEditEndPtr imageEditEndCallBack,
            IntPtr cpInputImage,
            IntPtr cpLensInfo,
            stRECT rcInputImagePixel,
            object oRevForm,
            ref System.Drawing.Image image,
            ImageFileInfo fileInfoX3F)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            string errorCode = ERROR_CODE_C_14;
            ClassAdjustmentParameters clsAutoAdjustmentParameters = null;

            try
            {
                // Unlike getEditImageMain, this path runs the edit synchronously on the caller's
                // thread, skips getRequestProcessExecute, leaves isX3IPrint untouched and always
                // uses filter mode ALL.
                if ((null != clsAdjustmentParameters) &&
                    (null != fileInfo) &&
                    (null != progressBarCallBack) &&
                    (null != imageEditEndCallBack))
                {
                    FuncImagePram funcImagePram = new FuncImagePram();
                    funcImagePram.fileInfo = fileInfo;
                    funcImagePram.progressBarCallBack = progressBarCallBack;
                    funcImagePram.imageEditEndCallBack = imageEditEndCallBack;
                    funcImagePram.clsAdjustmentParameters = clsAdjustmentParameters;
                    funcImagePram.cpInputImage = cpInputImage;
                    funcImagePram.cpLensInfo = cpLensInfo;
                    funcImagePram.rcInputImagePixel = rcInputImagePixel;
                    // The auto-adjustment value is always null here, and objData is never set.
                    // funcImageX3IEdit below then receives image by ref plus the separate
                    // fileInfoX3F, and its status becomes this method's result.
                    funcImagePram.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
                    funcImagePram.filterMode = EmFilterMode.EM_FILTER_MODE_ALL;
                    funcImagePram.RevForm = oRevForm;

                    // 編集を行う
                    returnSts = this.funcImageX3IEdit(funcImagePram ,ref image, fileInfoX3F);
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }

            return returnSts;
        }

        /// <summary>
        /// Rebuilds a job from a stored FuncImagePram and starts it again; only the adjustment
        /// parameters come from the caller, and everything else is copied field by field from
        /// m_OrderParam.
        /// </summary>
        private int getEditImageMainRetry(ClassAdjustmentParameters clsAdjustmentParameters, FuncImagePram m_OrderParam)
        {
            DortanexPhotoProUtility.Log("+Loupe+CancelRetryRequest");

            int returnSts = (int)EReturnStatus.SUCCESS;
            string errorCode = ERROR_CODE_C_14;
            try
            {
                // On this path there is no request gate and no isX3IPrint update; the task is
                // started directly.
                if (null != m_OrderParam)
                {
                    FuncImagePram funcImagePram = new FuncImagePram();
                    funcImagePram.fileInfo = m_OrderParam.fileInfo;
                    funcImagePram.progressBarCallBack = m_OrderParam.progressBarCallBack;
                    funcImagePram.objData = m_OrderParam.objData;
                    funcImagePram.imageEditEndCallBack = m_OrderParam.imageEditEndCallBack;
                    // The job works on the copy returned by clone(), not on the caller's instance.
                    funcImagePram.clsAdjustmentParameters = clsAdjustmentParameters.clone();
                    funcImagePram.cpInputImage = m_OrderParam.cpInputImage;
                    funcImagePram.cpLensInfo = m_OrderParam.cpLensInfo;
                    funcImagePram.rcInputImagePixel = m_OrderParam.rcInputImagePixel;
                    funcImagePram.clsAutoAdjustmentParameters = m_OrderParam.clsAutoAdjustmentParameters;
                    funcImagePram.filterMode = m_OrderParam.filterMode;
                    funcImagePram.RevForm = m_OrderParam.RevForm;
                    // Only this builder carries bNeedToneCurveHistogramUpdate over; the other
                    // builders in this file leave it at its default.
                    funcImagePram.bNeedToneCurveHistogramUpdate = m_OrderParam.bNeedToneCurveHistogramUpdate;

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***");

                    Task funcImageTask = null;
                    // Here only FT_DNGCRAW and FT_DNGCRAW_COMPRESS go to funcImageDNGProcess6,
                    // FT_JPEG_DNGCRAW runs funcImage, and no call waits for the task.
                    if ((EmFileType.FT_DNGCRAW == m_OrderParam.fileInfo.FileType) || (EmFileType.FT_DNGCRAW_COMPRESS == m_OrderParam.fileInfo.FileType))
                    {
                        Func<object, int> funcImageDNG6 = (o) => { return funcImageDNGProcess6((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImageDNG6, funcImagePram);
                    }
                    else
                    {
                        Func<object, int> funcImage = (o) => { return this.funcImage((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImage, funcImagePram);
                    }
                    DortanexPhotoProUtility.Log("funcImageTask.Start()");
                    funcImageTask.Start();
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }

            return returnSts;
        }

        private int getEditImageWithPicker(ClassAdjustmentParameters clsAdjustmentParameters,
            ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack,
            funcImageEditEndPtr imageEditEndCallBack,
            IntPtr cpInputImage,
            IntPtr cpLensInfo,
            stRECT rcInputImagePixel,
            EmFilterMode filterMode,
            ref ClassAdjustmentParameters clsAutoAdjustmentParameters,
            E_SELF_ADJ eType,
            UInt16 usPositionX,
            UInt16 usPositionY)
        {
            int returnSts = (int)EReturnStatus.SUCCESS;
            string errorCode = ERROR_CODE_C_14;

            try
            {
                // The same four references as in getEditImageMain are required, with the same FAIL
                // result and logging when one is null.
                if ((null != clsAdjustmentParameters) &&
                    (null != fileInfo) &&
                    (null != progressBarCallBack) &&
                    (null != imageEditEndCallBack))
                {
                    // 傾いてる場合は回転の情報をセットする
                    updateRotateInfotoAdjustParam(
                        fileInfo, ref clsAdjustmentParameters);

                    // The parameter object stored below is the one updateRotateInfotoAdjustParam
                    // may have changed or replaced through ref.
                    FuncImagePram funcImagePram = new FuncImagePram();
                    funcImagePram.fileInfo = fileInfo;
                    funcImagePram.progressBarCallBack = progressBarCallBack;
                    funcImagePram.imageEditEndCallBack = imageEditEndCallBack;
                    funcImagePram.clsAdjustmentParameters = clsAdjustmentParameters;
                    funcImagePram.cpInputImage = cpInputImage;
                    funcImagePram.cpLensInfo = cpLensInfo;
                    funcImagePram.rcInputImagePixel = rcInputImagePixel;
                    funcImagePram.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
                    funcImagePram.filterMode = filterMode;
                    // pickerMode and the X/Y position are set only on this path; objData and
                    // RevForm stay unset.
                    funcImagePram.pickerMode = eType;
                    funcImagePram.pickerPositionX = usPositionX;
                    funcImagePram.pickerPositionY = usPositionY;

                    // The gate uses the fixed PICKER event; if it does not return SUCCESS, the
                    // method returns SUCCESS without starting a task, as getEditImageMain does.
                    if (EReturnStatus.SUCCESS != this.getRequestProcessExecute(E_RPEventID.PICKER, funcImagePram))
                    {
                        return returnSts;
                    }

                    DortanexPhotoProUtility.Log("***RunFuncImageThread***");

                    Task funcImageTask = null;
                    // As in the retry path, only the two DNG raw types use funcImageDNGProcess6,
                    // and the task is never waited on.
                    if ((EmFileType.FT_DNGCRAW == fileInfo.FileType) || (EmFileType.FT_DNGCRAW_COMPRESS == fileInfo.FileType))
                    {
                        Func<object, int> funcImageDNG6 = (o) => { return funcImageDNGProcess6((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImageDNG6, funcImagePram);
                    }
                    else
                    {
                        Func<object, int> funcImage = (o) => { return this.funcImage((FuncImagePram)o); };
                        funcImageTask = new Task<int>(funcImage, funcImagePram);
                    }
                    DortanexPhotoProUtility.Log("funcImageTask.Start()");
                    funcImageTask.Start();
                }
                else
                {
                    returnSts = (int)EReturnStatus.FAIL;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message);
                returnSts = (int)EReturnStatus.FAIL;
                DortanexPhotoProException.throwDortanexException(ex, ref errorCode);
            }
            finally
            {
                if (returnSts != (int)EReturnStatus.SUCCESS)
                {
                    logOut(errorCode);
                }
            }

            return returnSts;
        }
        #region RAWイメージデータフォーマット取得

        /// <summary>
        /// ファイルからRAWイメージデータフォーマットを取得
        /// </summary>
        /// <param name="fileInfo">画像情報</param>
        /// <returns>エラー情報</returns>
        public EmReturn getInputImageDataformat(ImageFileInfo fileInfo)
        {
            // The manager's EmReturn is returned directly, without the status conversion, logging
            // or exception wrapping used by the edit methods.
            return m_fileIoManager.readRawImageDataFormat(fileInfo);
        }

        /// <summary>
        /// シャッタースピードを取得
        /// </summary>
        /// <param name="camFile">CAMファイル情報</param>
        /// <returns>シャッタースピードの値</returns>
        public float getShutterSpeed(IntPtr camFile)
        {
            // The native pointer is not checked for IntPtr.Zero at this layer before the manager
            // receives it.
            return m_fileIoManager.getShutterSpeed(camFile);
        }

        #endregion
    }
}
