using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Main処理のスレッド
    /// </summary>
    public partial class MainProcess
    {
        /// <summary>
        /// DNG画像補正実行処理
        /// </summary>
        /// <param name="param">参照パラメータ</param>
        /// <returns>戻り値</returns>
        public int funcImageDNGProcess6(FuncImagePram param)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★★★★★★★★★★★★★★ start funcImageDNGProcess6:" + param.fileInfo.FileName);

            // スレッド開始ログ
            DortanexPhotoProUtility.Log("Thread Start", false);

            // preliminaryStop is called before the lock is requested, so it runs without holding
            // m_syncObject.
            preliminaryStop(true, true, false);

            // ImageProcessingManagerに影響する処理に関してはロックを行う
            bool lockTaken = false;
            // With this ref overload, lockTaken becomes true only once the lock is actually held.
            // Every Monitor.Exit below is guarded by it, so a release is attempted only when there
            // is something to release.
            Monitor.Enter(m_syncObject, ref lockTaken);
            // m_lockTaken is kept equal to the local flag, and both are cleared together wherever
            // the lock is released.
            m_lockTaken = lockTaken;

            // 画像補正実行IPPリクエストを行う前の暫定補正パラメータ情報を取得
            m_CurrentAdjustParam = param.clsAdjustmentParameters.clone();

            // m_CurrentAdjustParam has just been set to a clone of the caller's parameters, taken
            // before any step below edits them. returnStatus is compared against
            // EIFReturnCode.IPP_RETURN_CODE_OK after each request, and it is also what the
            // callback, the catch blocks and the final return report, so each failing step
            // overwrites it before leaving the do block.
            int returnStatus = 0;
            bool isRestoredPreAdjustParam = false;
            string cameraFWVer = string.Empty;
            UInt64 shutterCount = 0;
            UInt32 makerCode = 0;
            // These native pointers are filled by getInputImage on the first-time path, or copied
            // from param on the reuse path. They are handed to imageEditEndCallBack at the end,
            // whether the request succeeded or not.
            IntPtr cpLensInfo = IntPtr.Zero;
            IntPtr cpCamfileData = IntPtr.Zero;
            IntPtr cpPrelimaryFilename = IntPtr.Zero;
            // Holds the output buffer address, which is either the pinned managed array or the
            // surface returned by getSurface. editImage gets it by ref and may change it between
            // rounds.
            IntPtr saveImages = IntPtr.Zero;
            IntPtr cpInputImage = IntPtr.Zero;
            SKBitmap skBitmap = null;
            ImageFileInfo fileInfo = null;
            stRECT rcInputImagePixel = new stRECT();
            ClassAdjustmentParameters clsAdjustmentParameters = null;
            // Stays at (-1,-1,-1,-1) unless designation 2 or 3 copies the loupe-lock rectangle
            // into it. The value is passed unchanged to every editImage call, including the
            // continuation rounds.
            stRECT rcRangeOutputPixel = new stRECT(-1, -1, -1, -1);
            // Set when getSurface succeeds, and editImage may also change it through ref. It
            // decides whether the tail returns a surface and whether the pinned handle is freed.
            bool isDeployedOutputImage = false;
            // Allocated only when the work buffer is small enough for a managed array in a 64-bit
            // process. It is freed at the end only while isDeployedOutputImage is false.
            GCHandle handleOutputImage = new GCHandle();
            // Set by the getSurface branch for designations 4 to 7 and adjusted after the output
            // header check. Together with isDeployedOutputImage it decides whether returnSurface
            // is called.
            bool isX3IUseSurface5 = false;
            byte[] stackByteArray = null;
            try
            {

                // 引数の判定(引数がnullの場合returnStatusを1とする)
                if (param == null)
                {
                    // With a null param the body is skipped and 1 is returned. No callback is
                    // made, because both callback sites check param for null.
                    returnStatus = 1;
                }
                else
                {
                    // エラー時はbreakで後処理へ抜ける
                    do
                    {
                        // ロック取得ログ
                        DortanexPhotoProUtility.Log("***GetLock***");

                        // 処理中画像の名称
                        m_funcImageFileName = param.fileInfo.FileName;

                        // コンディションを設定
                        fileInfo = param.fileInfo;
                        // The do/while(false) body runs once, and every break inside it lands on
                        // the shared tail, which returns surfaces, frees the pinned handle,
                        // releases the lock and calls the callback. On the first-time path
                        // getInputImage receives rcInputImagePixel by ref and may overwrite the
                        // rectangle copied here.
                        rcInputImagePixel = param.rcInputImagePixel;
                        clsAdjustmentParameters = param.clsAdjustmentParameters;

                        // checkX3FFileVersion fills cameraFWVer, shutterCount and makerCode by
                        // ref. All three are later passed to UpdateLastProcessedWindowID and to
                        // getOutputImageSize.
                        checkX3FFileVersion(fileInfo, ref cameraFWVer, ref shutterCount, ref makerCode);

                        // 窓 IDが変更された場合は、最後に実施した情報は無効
                        if (m_usLastProcessedWindowID != clsAdjustmentParameters.usWindowID && clsAdjustmentParameters.uiDevelopingDesignation == 9u)
                        {
                            // Designation 9 is the one that selects editImage_quick further down.
                            // When the request comes from a different window than the last
                            // processed one, the quick designation is replaced with the
                            // designation stored in m_pretAdjustParam, so the full editImage path
                            // runs unless that stored value is also 9.
                            clsAdjustmentParameters.uiDevelopingDesignation = m_pretAdjustParam.uiDevelopingDesignation;
                        }

                        UpdateLastProcessedWindowID(clsAdjustmentParameters, fileInfo, makerCode, cameraFWVer, shutterCount);

                        // The colour space is recomputed from the file and the parameters on every
                        // call, overwriting whatever value the caller set.
                        clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo, clsAdjustmentParameters);

                        DortanexPhotoProUtility.Log("*************** WindowsID:" + param.clsAdjustmentParameters.usWindowID.ToString() + " fileName:" + m_funcImageFileName);

                        // 入力画像取得    初回 or プリント時
                        if (IntPtr.Zero == param.cpInputImage || isEditPrint)
                        {
                            // First-time path: param holds no input image yet, or this is a print
                            // edit. The image, lens info, camera file data and the native
                            // parameter buffers are fetched again here, and the history fields are
                            // updated at the end of this branch.
                            m_mainProcess.RequestComposeRetry = false;

                            // 画像データ種別
                            UInt32 uiImageData = 0;
                            // 画像補正実行IPPリクエスト用処理パラメータ
                            IntPtr cpAdjustmentParameters = IntPtr.Zero;
                            // 画像補正実行IPPリクエスト用補間パラメータ
                            IntPtr cpAdjustmentParameterInterpolation = IntPtr.Zero;
                            // Const集格納変数(サイズ)
                            UInt32 iAdjustmentParametersSize = 0;
                            // Const集格納変数(サイズ)
                            UInt32 iAdjustmentParameterInterpolationSize = 0;

                            DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ getInputImage start");

                            // getInputImage fills the input image, lens info, camera file data,
                            // pixel rectangle, image data kind, preliminary file name, and two
                            // native parameter buffers with their sizes. Each of these is used by
                            // a later step of this method.
                            returnStatus = getInputImage(fileInfo, clsAdjustmentParameters.usWindowID,
                                ref cpInputImage, ref cpLensInfo, ref rcInputImagePixel,
                                ref cpCamfileData, ref uiImageData, ref cpPrelimaryFilename, ref cpAdjustmentParameters,
                                ref cpAdjustmentParameterInterpolation, ref iAdjustmentParametersSize, ref iAdjustmentParameterInterpolationSize, false, -1);

                            if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                            {
                                // This return leaves before any callback is made. The finally
                                // block still sees lockTaken as true, so it releases the lock,
                                // frees the pinned handle if one exists and calls
                                // endRequestProcess.
                                return returnStatus;
                            }
                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ getInputImage   end");
                            Console.WriteLine("cpInputImage:" + cpInputImage.ToString());

                            DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");

                            // 出力サイズを入力画像の画素数を初期値として設定
                            if (!(clsAdjustmentParameters.usWidth > 0 && clsAdjustmentParameters.usHeight > 0))
                            {
                                // The output size is filled only when the width or the height is
                                // zero, and only for designations 4 to 7. For example, an input
                                // rectangle with right 6000 and bottom 4000 gives a 6000 x 4000
                                // output. The other designations keep the zero size here, although
                                // 0 and 1 may get a size from calcOutputWidthAndHeight below.
                                if (clsAdjustmentParameters.uiDevelopingDesignation == 6u ||
                                     clsAdjustmentParameters.uiDevelopingDesignation == 7u ||
                                     clsAdjustmentParameters.uiDevelopingDesignation == 4u ||
                                     clsAdjustmentParameters.uiDevelopingDesignation == 5u
                                     )
                                {
                                    clsAdjustmentParameters.usWidth = (UInt16)rcInputImagePixel.right;
                                    clsAdjustmentParameters.usHeight = (UInt16)rcInputImagePixel.bottom;
                                }
                            }

                            // 画像補正実行IPPリクエスト情報クラスを、IPPリクエスト用構造体に変換
                            SetAdjustmentParametersPtr(clsAdjustmentParameters, fileInfo, iAdjustmentParametersSize, cpAdjustmentParameters, iAdjustmentParameterInterpolationSize, cpAdjustmentParameterInterpolation);

                            // SetAdjustmentParametersPtr has just written the class parameters
                            // into the native buffers returned by getInputImage, using their
                            // sizes. getIsColorModeNeedUpdate then decides whether an automatic
                            // adjustment pass runs on this path. When it returns false,
                            // designations 4 and 5 go to setSaveImageParam instead.
                            if (getIsColorModeNeedUpdate(param, clsAdjustmentParameters, fileInfo))
                            {
                                // The auto-parameter object is seeded from the current parameters
                                // when none exists yet, so that initAutoParam and copyAutoParam
                                // below have an object to work on.
                                if (param.clsAutoAdjustmentParameters == null)
                                {
                                    param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
                                }
                                // The native buffers are written again just before the auto
                                // request, so they reflect the parameters as they stand at this
                                // point.
                                SetAdjustmentParametersPtr(clsAdjustmentParameters, fileInfo, iAdjustmentParametersSize, cpAdjustmentParameters, iAdjustmentParameterInterpolationSize, cpAdjustmentParameterInterpolation);

                                // The white balance preset, colour mode and duo-tone preset are
                                // saved before the auto request, which takes
                                // clsAdjustmentParameters by ref. Custom mode writes these three
                                // values back afterwards.
                                EWhiteBalancePreset eWhiteBalancePreset;
                                EColorMode eColorMode;
                                EColorModeDuoTone eDuoTonePreset;

                                eWhiteBalancePreset = clsAdjustmentParameters.eWhiteBalancePreset;
                                eColorMode = clsAdjustmentParameters.eColorMode;
                                eDuoTonePreset = clsAdjustmentParameters.eDuoTonePreset;

                                // 自動補正リクエスト
                                returnStatus = getAutoAdjustParam_1St_ForDNG(fileInfo, uiImageData, ref clsAdjustmentParameters, cpInputImage, ref param, param.progressBarCallBack, param.objData);

                                // The auto request above ran on the freshly fetched cpInputImage,
                                // with the uiImageData reported by getInputImage, and it reported
                                // progress through param's callback and objData.
                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                                if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                                {
                                    // The raw request code is mapped through
                                    // getReqProErrReturnStatus before the break leaves the do
                                    // block, so the caller receives the mapped status.
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                    break;
                                }

                                // initAutoParam runs on the auto-parameter object before any of
                                // its values are copied back into the working parameters.
                                param.m_clsAutoAdjustmentParameters.initAutoParam();

                                // In Auto mode the auto results replace the current parameters and
                                // the lens-correction switches are set again. In Custom mode only
                                // the three saved presets are restored. Any other mode keeps
                                // whatever the auto request left.
                                if (param.filterMode == EmFilterMode.Auto)
                                {
                                    // 自動補正パラメータ情報結果を画像補正実行IPPリクエストに引き渡す
                                    param.m_clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);

                                    // 現像指定を自動補正用に変更
                                    if (clsAdjustmentParameters.uiDevelopingDesignation == 0u ||
                                        clsAdjustmentParameters.uiDevelopingDesignation == 1u)
                                    {
                                        // Designations 0 and 1 become 11 and 12. Because of this,
                                        // the 0/1 check in front of calcOutputWidthAndHeight below
                                        // can only be true in modes other than Auto.
                                        if (clsAdjustmentParameters.uiDevelopingDesignation == 0u)
                                        {
                                            clsAdjustmentParameters.uiDevelopingDesignation = 11u;
                                        }
                                        // This check follows the first assignment. Since a 0 has
                                        // already become 11 by this point, it cannot be converted
                                        // a second time.
                                        if (clsAdjustmentParameters.uiDevelopingDesignation == 1u)
                                        {
                                            clsAdjustmentParameters.uiDevelopingDesignation = 12u;
                                        }
                                    }

                                    // 要求機能を参考に有効にする必要があるかどうかだけで判断
                                    // 歪み
                                    Byte btmp = 0;
                                    // One byte is reused for every tag read. A field is assigned
                                    // only when getTagValue returns EM_RTN_OK, so a missing tag
                                    // leaves the field as the auto request set it, and any
                                    // non-zero byte counts as on. When switching distortion
                                    // correction off is not allowed, both switches are forced on
                                    // and the file tags are not read at all.
                                    if (!clsAdjustmentParameters.bDistortionAllowedOFF)
                                    {
                                        clsAdjustmentParameters.bDistortionProfileSwitchColor = true;
                                        clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = true;

                                    }
                                    else
                                    {
                                        // カラー
                                        if (fileInfo.getTagValue(EmTagID.DistortionProfileSwitchColor, ref btmp) == EmReturn.EM_RTN_OK)
                                        {
                                            clsAdjustmentParameters.bDistortionProfileSwitchColor = (btmp == 0 ? false : true);
                                        }
                                        // モノクロ
                                        if (fileInfo.getTagValue(EmTagID.DistortionProfileSwitchMonochrome, ref btmp) == EmReturn.EM_RTN_OK)
                                        {
                                            clsAdjustmentParameters.bDistortionProfileSwitchMonochrome = (btmp == 0 ? false : true);
                                        }
                                    }

                                    // 色収差
                                    if (!clsAdjustmentParameters.bColorAberrationAllowedOFF)
                                    {
                                        // Colour aberration follows the same rule. It is forced ON
                                        // unless switching it off is allowed, and in that case a
                                        // tag byte of 0 gives OFF and any other value gives ON.
                                        clsAdjustmentParameters.eColorAberrationSwitch = EColorAberrationSwitch.ON;
                                    }
                                    else
                                    {
                                        if (fileInfo.getTagValue(EmTagID.ColorAberrationSwitch, ref btmp) == EmReturn.EM_RTN_OK)
                                        {
                                            clsAdjustmentParameters.eColorAberrationSwitch = (btmp == 0 ? EColorAberrationSwitch.OFF : EColorAberrationSwitch.ON);
                                        }
                                    }

                                    // 光量落ち
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.VignettingProfileSwitchColor, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        // Vignetting, diffraction and shading have no forcing
                                        // flag, so they follow the file tags whenever those tags
                                        // can be read.
                                        clsAdjustmentParameters.bVignettingProfileSwitchColor = (btmp == 0 ? false : true);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.VignettingProfileSwitchMonochrome, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        clsAdjustmentParameters.bVignettingProfileSwitchMonochrome = (btmp == 0 ? false : true);
                                    }

                                    // 回折現象
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.DiffractionSwitchColor, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        clsAdjustmentParameters.bDiffractionSwitchColor = (btmp == 0 ? false : true);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.DiffractionSwitchMonochrome, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        clsAdjustmentParameters.bDiffractionSwitchMonochrome = (btmp == 0 ? false : true);
                                    }

                                    // シェーディング
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.ShadingCorrectionSwitchColor, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        clsAdjustmentParameters.bShadingCorrectionSwitchColor = (btmp == 0 ? false : true);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.ShadingCorrectionSwitchMonochrome, ref btmp) == EmReturn.EM_RTN_OK)
                                    {
                                        clsAdjustmentParameters.bShadingCorrectionSwitchMonochrome = (btmp == 0 ? false : true);
                                    }
                                }
                                else if (param.filterMode == EmFilterMode.Custom)
                                {
                                    // 自動補正前のホワイトバランス・カラーモードに戻す
                                    clsAdjustmentParameters.eWhiteBalancePreset = eWhiteBalancePreset;
                                    clsAdjustmentParameters.eColorMode = eColorMode;
                                    clsAdjustmentParameters.eDuoTonePreset = eDuoTonePreset;
                                }

                                // 補正チェック項目はすべてON
                                SetONAllFieldPresents(clsAdjustmentParameters);

                                // 出力サイズ情報の再設定
                                if (clsAdjustmentParameters.uiDevelopingDesignation == 1u ||
                                     clsAdjustmentParameters.uiDevelopingDesignation == 0u)
                                {
                                    // SetONAllFieldPresents has just marked the correction fields
                                    // as present, whatever mode was chosen.
                                    // calcOutputWidthAndHeight derives the output size from the
                                    // input rectangle's right and bottom. Because Auto mode has
                                    // already moved 0 and 1 to 11 and 12, this runs only in the
                                    // other modes.
                                    calcOutputWidthAndHeight(rcInputImagePixel.right, rcInputImagePixel.bottom, ref clsAdjustmentParameters);
                                }
                            }
                            else if (param.clsAdjustmentParameters.uiDevelopingDesignation == 4u ||
                                      param.clsAdjustmentParameters.uiDevelopingDesignation == 5u)
                            {
                                // This is reached only when no colour-mode update was needed.
                                // setSaveImageParam receives cpInputImage by ref and may replace
                                // it.
                                setSaveImageParam(uiImageData, fileInfo, ref clsAdjustmentParameters, ref cpInputImage);
                            }

                            // The mode and a clone of the parameters are stored as the history
                            // that the reuse path restores when switching into Auto. Default
                            // requests and X3I printing leave this history untouched.
                            if (param.filterMode != EmFilterMode.Default && !m_mainProcess.isX3IPrint) // Default処理では現像点補正の履歴を残さない
                            {
                                m_preMode = param.filterMode;
                                m_pretAdjustParam = param.clsAdjustmentParameters.clone();
                            }


                            // Both branches set the same ulFieldPresents3 bit that the reuse path
                            // pairs with bAutoProcess. Only the value differs: bAutoProcess is
                            // true for Auto requests that are not designation 9.
                            if (param.filterMode == EmFilterMode.Auto && param.clsAdjustmentParameters.uiDevelopingDesignation != 9u)
                            {
                                clsAdjustmentParameters.ulFieldPresents3 |= 0x00004000u;
                                clsAdjustmentParameters.bAutoProcess = true;
                            }
                            else
                            {
                                clsAdjustmentParameters.ulFieldPresents3 |= 0x00004000u;
                                clsAdjustmentParameters.bAutoProcess = false;
                            }

                        }

                        // 入力画像取得以外
                        else
                        {
                            // Reuse path: the image pointers already in param are kept. For the
                            // four D5 picker modes, checkPointerOfAdjustParam and
                            // getPickerAdjustParam first adjust the parameters.
                            if (param.pickerMode == E_SELF_ADJ.D5AF || param.pickerMode == E_SELF_ADJ.D5AWB || param.pickerMode == E_SELF_ADJ.D5EV || param.pickerMode == E_SELF_ADJ.D5MF)
                            {
                                checkPointerOfAdjustParam(fileInfo, ref clsAdjustmentParameters, ref param);

                                // With binning OFF, the output width and height are saved and
                                // written back after the picker request, so that request cannot
                                // change the output size. With binning enabled, whatever size the
                                // picker request leaves is kept.
                                if (clsAdjustmentParameters.eBinningSetting == EBinningSettingParameters.OFF)
                                {
                                    // 出力サイズ情報を一時保存
                                    UInt16 tmpWidthForAspectRatio = clsAdjustmentParameters.usWidth;
                                    UInt16 tmpHeightForAspectRatio = clsAdjustmentParameters.usHeight;

                                    returnStatus = getPickerAdjustParam(fileInfo, ref param, ref clsAdjustmentParameters);

                                    clsAdjustmentParameters.usHeight = tmpHeightForAspectRatio;
                                    clsAdjustmentParameters.usWidth = tmpWidthForAspectRatio;

                                }
                                else
                                {
                                    returnStatus = getPickerAdjustParam(fileInfo, ref param, ref clsAdjustmentParameters);
                                }

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                                if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                                {
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                    break;
                                }
                            }

                            // Designations 2 and 3 take the output range from the loupe-lock
                            // rectangle and skip the Auto handling below. Later, their zoom fields
                            // in the struct are also left as they are.
                            if (clsAdjustmentParameters.uiDevelopingDesignation == 2u ||
                                clsAdjustmentParameters.uiDevelopingDesignation == 3u)
                            {
                                rcRangeOutputPixel.left = clsAdjustmentParameters.rcLoupeLockImagePixel.left;
                                rcRangeOutputPixel.top = clsAdjustmentParameters.rcLoupeLockImagePixel.top;
                                rcRangeOutputPixel.right = clsAdjustmentParameters.rcLoupeLockImagePixel.right;
                                rcRangeOutputPixel.bottom = clsAdjustmentParameters.rcLoupeLockImagePixel.bottom;
                            }
                            else
                            {
                                // オート時の補正
                                if (param.filterMode == EmFilterMode.Auto && m_preMode != EmFilterMode.Auto)
                                {
                                    // オートモードになった時の初回処理
                                    m_preMode = EmFilterMode.Auto;

                                    // This is the entry into Auto from another mode. m_preMode is
                                    // set to Auto at once, so this branch runs once per switch,
                                    // and later Auto requests fall to the else branch. The stored
                                    // parameters are restored, but the current output width,
                                    // height and process mode are kept. The working parameters and
                                    // the auto-parameter object both start from this restored
                                    // copy.
                                    if (m_pretAdjustParam != null)
                                    {
                                        // 前回の補正パラメータを基に、出力サイズと処理モードは現在の値を引き継ぐ
                                        UInt16 beforeAutoWidth = clsAdjustmentParameters.usWidth;
                                        UInt16 beforeAutoHeight = clsAdjustmentParameters.usHeight;
                                        EProcessMode beforeAutoProcessMode = clsAdjustmentParameters.eProcessMode;
                                        // This flag later makes designation 10 clear the two
                                        // lowest bits of ulFieldPresents0, even when the zoom size
                                        // has changed.
                                        isRestoredPreAdjustParam = true;
                                        clsAdjustmentParameters = m_pretAdjustParam.clone();
                                        clsAdjustmentParameters.usWidth = beforeAutoWidth;
                                        clsAdjustmentParameters.usHeight = beforeAutoHeight;
                                        clsAdjustmentParameters.eProcessMode = beforeAutoProcessMode;
                                        param.m_clsAutoAdjustmentParameters = clsAdjustmentParameters.clone();
                                    }
                                    else
                                    {
                                        param.m_clsAutoAdjustmentParameters = clsAdjustmentParameters.clone();
                                    }

                                    // Unlike the first-time path, this auto request runs on the
                                    // image already held in param.cpInputImage. The image data
                                    // kind is taken from param's parameters rather than from
                                    // getInputImage.
                                    returnStatus = getAutoAdjustParam_1St_ForDNG(fileInfo, (UInt32)param.clsAdjustmentParameters.eImageData, ref clsAdjustmentParameters, param.cpInputImage, ref param, param.progressBarCallBack, param.objData);

                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                                    // オートでは解除されるフラグ
                                    Byte bVal = 0;
                                    // The same lens-correction rules as on the first-time path are
                                    // applied here, but to the auto-parameter object. Each
                                    // assignment also marks its field with SetFieldPresents, which
                                    // the first-time path does not do.
                                    if (!param.m_clsAutoAdjustmentParameters.bDistortionAllowedOFF)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchColor = true;
                                        param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchMonochrome = true;

                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDistortionProfileSwitchColor);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDistortionProfileSwitchMonochrome);
                                    }
                                    else
                                    {
                                        // カラー
                                        if (fileInfo.getTagValue(EmTagID.DistortionProfileSwitchColor, ref bVal) == EmReturn.EM_RTN_OK)
                                        {
                                            param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchColor = (bVal == 0 ? false : true);
                                            SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDistortionProfileSwitchColor);
                                        }
                                        // モノクロ
                                        if (fileInfo.getTagValue(EmTagID.DistortionProfileSwitchMonochrome, ref bVal) == EmReturn.EM_RTN_OK)
                                        {
                                            param.m_clsAutoAdjustmentParameters.bDistortionProfileSwitchMonochrome = (bVal == 0 ? false : true);
                                            SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDistortionProfileSwitchMonochrome);
                                        }
                                    }

                                    // 色収差
                                    if (!param.m_clsAutoAdjustmentParameters.bColorAberrationAllowedOFF)
                                    {
                                        param.m_clsAutoAdjustmentParameters.eColorAberrationSwitch = EColorAberrationSwitch.ON;
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.eColorAberrationSwitch);
                                    }
                                    else
                                    {
                                        if (fileInfo.getTagValue(EmTagID.ColorAberrationSwitch, ref bVal) == EmReturn.EM_RTN_OK)
                                        {
                                            param.m_clsAutoAdjustmentParameters.eColorAberrationSwitch = (bVal == 0 ? EColorAberrationSwitch.OFF : EColorAberrationSwitch.ON);
                                            SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.eColorAberrationSwitch);
                                        }
                                    }

                                    // 光量落ち
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.VignettingProfileSwitchColor, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bVignettingProfileSwitchColor = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bVignettingProfileSwitchColor);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.VignettingProfileSwitchMonochrome, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bVignettingProfileSwitchMonochrome = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bVignettingProfileSwitchMonochrome);
                                    }

                                    // 回折現象
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.DiffractionSwitchColor, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bDiffractionSwitchColor = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDiffractionSwitchColor);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.DiffractionSwitchMonochrome, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bDiffractionSwitchMonochrome = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bDiffractionSwitchMonochrome);
                                    }

                                    // シェーディング
                                    // カラー
                                    if (fileInfo.getTagValue(EmTagID.ShadingCorrectionSwitchColor, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bShadingCorrectionSwitchColor = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bShadingCorrectionSwitchColor);
                                    }
                                    // モノクロ
                                    if (fileInfo.getTagValue(EmTagID.ShadingCorrectionSwitchMonochrome, ref bVal) == EmReturn.EM_RTN_OK)
                                    {
                                        param.m_clsAutoAdjustmentParameters.bShadingCorrectionSwitchMonochrome = (bVal == 0 ? false : true);
                                        SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.bShadingCorrectionSwitchMonochrome);
                                    }

                                    // The adjusted auto values are copied into the working
                                    // parameters, and that result becomes the new history in
                                    // m_pretAdjustParam.
                                    param.m_clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);

                                    m_pretAdjustParam = clsAdjustmentParameters.clone();

                                    clsAdjustmentParameters.ulFieldPresents3 |= 0x00004000u;
                                    clsAdjustmentParameters.bAutoProcess = true;

                                    // The status of the auto request is checked only here, after
                                    // the flags and the history above were already updated. A
                                    // failed request therefore still leaves m_pretAdjustParam
                                    // replaced before the break.
                                    if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                                    {
                                        returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                        break;
                                    }
                                }
                                else
                                {
                                    // Leaving Auto for a non-Default mode keeps the
                                    // ulFieldPresents3 bit set with bAutoProcess false, and every
                                    // other case clears the bit. m_preMode is not changed here, so
                                    // it stays Auto until the history update below runs.
                                    if (m_preMode == EmFilterMode.Auto && param.filterMode != EmFilterMode.Auto && param.filterMode != EmFilterMode.Default)
                                    {
                                        clsAdjustmentParameters.ulFieldPresents3 |= 0x00004000u;
                                        clsAdjustmentParameters.bAutoProcess = false;
                                    }
                                    else
                                    {
                                        clsAdjustmentParameters.ulFieldPresents3 &= ~0x00004000u;
                                        clsAdjustmentParameters.bAutoProcess = false;
                                    }

                                    // Unlike the first-time path, designation 9 requests leave the
                                    // history unchanged as well.
                                    if (param.filterMode != EmFilterMode.Default && !m_mainProcess.isX3IPrint && clsAdjustmentParameters.uiDevelopingDesignation != 9u) // Default処理では現像点補正の履歴を残さない
                                    {
                                        m_preMode = param.filterMode;
                                        m_pretAdjustParam = clsAdjustmentParameters.clone();
                                    }
                                }
                            }

                            // On this path the input image, the lens info and the camera file data
                            // are taken from param. The camera file data comes from param's
                            // parameter object.
                            cpInputImage = param.cpInputImage;
                            cpLensInfo = param.cpLensInfo;
                            cpCamfileData = param.clsAdjustmentParameters.pCamfileData;
                        }

                        // The quick snapshot is cleared on every call. It is set again only after
                        // an editImage_quick run.
                        if (m_pretAdjustParam_quick != null)
                        {
                            m_pretAdjustParam_quick = null;
                        }

                        // cpPrelimaryFilename is non-zero only when getInputImage ran during this
                        // call.
                        if (cpPrelimaryFilename != IntPtr.Zero)
                        {
                            clsAdjustmentParameters.pPreliminaryFilename = cpPrelimaryFilename;
                        }

                        // initToneCurvePoints runs on the final working parameters, just before
                        // they are converted into the struct.
                        clsAdjustmentParameters.initToneCurvePoints();

                        // 画像補正実行IPPリクエストクラスを、構造体に変換
                        StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();
                        // getPreparationRequestProcess fills the struct from the class and
                        // receives both the class and param by ref. From here on the struct, not
                        // the class, is what the size query and editImage receive.
                        getPreparationRequestProcess(fileInfo, ref clsAdjustmentParameters, ref param, ref stAdjustmentParameters);

                        int workBufferSize = 0;
                        UInt16 useSurfaceNum = 0;

                        #region 現像設定にて出力画像 100PerCentの領域を取得する

                        // Designation 10 sizes the output to the zoom rectangle. For example, zoom
                        // left 100, right 1100, top 50 and bottom 850 give a 1000 x 800 output.
                        if (clsAdjustmentParameters.uiDevelopingDesignation == 10u)
                        {
                            // ズーム領域を出力サイズとする
                            UInt16 prevWidth = stAdjustmentParameters.usWidth;
                            UInt16 prevHeight = stAdjustmentParameters.usHeight;
                            stAdjustmentParameters.usWidth = (UInt16)(stAdjustmentParameters.usZoomRight - stAdjustmentParameters.usZoomLeft);
                            stAdjustmentParameters.usHeight = (UInt16)(stAdjustmentParameters.usZoomBottom - stAdjustmentParameters.usZoomTop);

                            // When the parameters were restored on entry to Auto, or the size did
                            // not change, the two lowest bits of ulFieldPresents0 are cleared.
                            if (isRestoredPreAdjustParam || (prevWidth == stAdjustmentParameters.usWidth && prevHeight == stAdjustmentParameters.usHeight))
                            {
                                stAdjustmentParameters.ulFieldPresents0 &= ~0x00000001u;
                                stAdjustmentParameters.ulFieldPresents0 &= ~0x00000002u;
                            }
                        }
                        else if (clsAdjustmentParameters.uiDevelopingDesignation != 2u
                             && clsAdjustmentParameters.uiDevelopingDesignation != 3u)
                        {
                            // For every designation other than 2, 3 and 10, both zoom rectangles
                            // are set inverted, with left and top at 65535 and right and bottom at
                            // 0.
                            stAdjustmentParameters.usZoomDisplayLeft = 65535;
                            stAdjustmentParameters.usZoomDisplayRight = 0;
                            stAdjustmentParameters.usZoomDisplayTop = 65535;
                            stAdjustmentParameters.usZoomDisplayBottom = 0;
                            stAdjustmentParameters.usZoomLeft = 65535;
                            stAdjustmentParameters.usZoomRight = 0;
                            stAdjustmentParameters.usZoomTop = 65535;
                            stAdjustmentParameters.usZoomBottom = 0;

                            // Without a stored zoom-view position, the display ratio becomes
                            // int.MaxValue over int.MaxValue, which is a ratio of 1.
                            if (!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.iZoomViewStopedPos))
                            {
                                stAdjustmentParameters.srDisplayRatio.slDen = int.MaxValue;
                                stAdjustmentParameters.srDisplayRatio.slNum = int.MaxValue;
                            }
                        }

                        #endregion

                        // 出力画像サイズを取得する為のリクエスト
                        ClassDllCapabilityData dllCapablilityData = getCapabilityDataClass(param.fileInfo);

                        // The capability data passed here is the same object passed to every
                        // editImage call below. getOutputImageSize reports the required buffer
                        // size in workBufferSize, and both the buffer choice and the chunk loop
                        // depend on that value.
                        returnStatus = m_clsImageProcessingManager.getOutputImageSize(stAdjustmentParameters, dllCapablilityData, makerCode, cameraFWVer, shutterCount, rcInputImagePixel, getPixcelByteSize(fileInfo, cpInputImage), clsAdjustmentParameters.uiDevelopingDesignation, getCamFWVersion(fileInfo), ref workBufferSize);
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                        if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                        {
                            // エラー処理
                            returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                            break;
                        }

                        // Small buffers in a 64-bit process use a pinned managed array. Larger
                        // buffers, and every 32-bit run, take a surface from
                        // m_clsImageProcessingManager instead.
                        if (workBufferSize < ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE && (IntPtr.Size != 4))
                        {
                            // 自前のバッファを1000000Byte単位で確保する
                            useSurfaceNum = (UInt16)(workBufferSize / 1000 / 1000 + 1);    // 1000で切り捨てなので１を足す

                            // The size is counted in whole blocks of 1,000,000 bytes: integer
                            // division drops the remainder and one block is added. For example,
                            // 2,500,000 bytes gives 2 + 1 = 3 blocks, or 3,000,000 bytes, and
                            // exactly 2,000,000 also gives 3. The array is pinned so its address
                            // stays fixed while native code writes into it.
                            handleOutputImage = GCHandle.Alloc(new byte[useSurfaceNum * 1000 * 1000], GCHandleType.Pinned);

                            saveImages = handleOutputImage.AddrOfPinnedObject();
                        }
                        else
                        {
                            // These two unmanaged cells receive the surface pointer and the
                            // surface size from getSurface.
                            IntPtr getUseSurfhHandleForPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                            IntPtr getUseSurfhSize = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));

                            // Both branches make the same getSurface call. Only designations 4 to
                            // 7 also set isX3IUseSurface5.
                            if (clsAdjustmentParameters.uiDevelopingDesignation == 7u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 5u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 6u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 4u)
                            {
                                returnStatus = m_clsImageProcessingManager.getSurface(m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, getUseSurfhHandleForPtr, getUseSurfhSize);

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                UInt32 surfaceSize = (UInt32)Marshal.PtrToStructure(getUseSurfhSize, typeof(UInt32));
                                // The surface count is looked up in a table, indexed by bits 16 to
                                // 23 of the reported size minus one. For example, 0x00030000 gives
                                // (0x030000 & 0xFFFF00) >> 16 = 3, which is index 2.
                                useSurfaceNum = (UInt16)Const.SURFACE_NUMSIZETABLE[(int)((surfaceSize & 0xFFFF00) >> 16) - 1];
                                isX3IUseSurface5 = true;
                            }
                            else
                            {
                                returnStatus = m_clsImageProcessingManager.getSurface(m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, getUseSurfhHandleForPtr, getUseSurfhSize);

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                UInt32 surfaceSize = (UInt32)Marshal.PtrToStructure(getUseSurfhSize, typeof(UInt32));
                                useSurfaceNum = (UInt16)Const.SURFACE_NUMSIZETABLE[(int)((surfaceSize & 0xFFFF00) >> 16) - 1];
                            }

                            DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                            // This result is compared with EIFSurfaceReturnCode, and a failure is
                            // mapped with getSurfaceErrReturnStatus rather than the request-error
                            // mapping used elsewhere.
                            if (returnStatus == (int)EIFSurfaceReturnCode.IPP_RETURN_CODE_OK)
                            {
                                // The surface address is read out of the cell filled by
                                // getSurface. isDeployedOutputImage then makes the tail return
                                // this surface instead of freeing a pinned handle.
                                saveImages = (IntPtr)Marshal.PtrToStructure(getUseSurfhHandleForPtr, typeof(IntPtr));

                                isDeployedOutputImage = true;
                            }
                            else
                            {
                                returnStatus = getSurfaceErrReturnStatus((EIFSurfaceReturnCode)returnStatus);
                                break;
                            }
                        }

                        DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------");
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + stAdjustmentParameters.ulFieldPresents0.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + stAdjustmentParameters.ulFieldPresents1.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + stAdjustmentParameters.ulFieldPresents2.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + stAdjustmentParameters.ulFieldPresents3.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + stAdjustmentParameters.ulFieldPresents4.ToString("X8"));
                        DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + stAdjustmentParameters.ulFieldPresents5.ToString("X8"));
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + stAdjustmentParameters.usWidth.ToString());
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + stAdjustmentParameters.usHeight.ToString());
                        DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + clsAdjustmentParameters.uiDevelopingDesignation.ToString());

                        if (clsAdjustmentParameters.uiDevelopingDesignation == 2u ||
                             clsAdjustmentParameters.uiDevelopingDesignation == 3u)
                        {
                            DortanexPhotoProUtility.Log("++++++++ [editImage Pre: rcLoupeLockImagePixel:("
                                        + rcRangeOutputPixel.left + "," + rcRangeOutputPixel.top + "," + rcRangeOutputPixel.right + "," + rcRangeOutputPixel.bottom + ")");
                        }

                        // ★ログ出力
                        if (m_pLastCamFile != stAdjustmentParameters.pCamfileData)
                        {
                            DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile.ToString() + " stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData.ToString());
                        }

                        // isQuick is cleared before the request and set to true only just before a
                        // successful callback.
                        isQuick = false;
                        // Designation 9, read from param's parameters, goes through
                        // editImage_quick, which takes the struct by value. editImage takes it by
                        // ref, so only that path can change the width and height read back
                        // afterwards. isRunQuick is true only while the quick call runs.
                        if (param.clsAdjustmentParameters.uiDevelopingDesignation == 9u)
                        {
                            isRunQuick = true;
                            returnStatus = m_clsImageProcessingManager.editImage_quick(stAdjustmentParameters,
                                                                      dllCapablilityData,
                                                                      rcInputImagePixel,
                                                                      getPixcelByteSize(fileInfo, cpInputImage),
                                                                      rcRangeOutputPixel,
                                                                      clsAdjustmentParameters.uiDevelopingDesignation,
                                                                      cpInputImage,
                                                                      param.progressBarCallBack,
                                                                      param.objData,
                                                                      ref saveImages,
                                                                      ref isDeployedOutputImage,
                                                                      getCamFWVersion(fileInfo),
                                                                      useSurfaceNum);
                            // The parameters used for the quick run are kept until the next call
                            // clears them.
                            m_pretAdjustParam_quick = clsAdjustmentParameters.clone();
                            isRunQuick = false;
                        }
                        else
                        {
                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ requestProcess start");
                            returnStatus = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters,
                                                                      dllCapablilityData,
                                                                      rcInputImagePixel,
                                                                      getPixcelByteSize(fileInfo, cpInputImage),
                                                                      rcRangeOutputPixel,
                                                                      clsAdjustmentParameters.uiDevelopingDesignation,
                                                                      cpInputImage,
                                                                      param.progressBarCallBack,
                                                                      param.objData,
                                                                      ref saveImages,
                                                                      ref isDeployedOutputImage,
                                                                      getCamFWVersion(fileInfo),
                                                                      useSurfaceNum);
                            Console.WriteLine($"{DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")}★★★★★★★★★★★ requestProcess   end");
                        }
                        Console.WriteLine("RequestProcess End   : " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));

                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                        // 画像補正実行IPPリクエストが同じカメラファイル、レンズファイル、画像IDを持っているのかをチェック
                        m_pLastCamFile = clsAdjustmentParameters.pCamfileData;
                        // The camera file, lens profile and image ID pointers are recorded whether
                        // or not the request succeeded. On the next call the log line before the
                        // request compares against m_pLastCamFile.
                        m_pLastLensData = clsAdjustmentParameters.pLensProfileData;
                        m_pLastImageUniqueID = clsAdjustmentParameters.pImageUniqueID;

                        if (returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                        {
                            // On success, the last output size is taken from the struct as the
                            // request left it, and so are the auto-parameter values when that
                            // object exists.
                            m_usLastWidth = stAdjustmentParameters.usWidth;
                            m_usLastHeight = stAdjustmentParameters.usHeight;

                            if (param.clsAutoAdjustmentParameters != null)
                            {
                                SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(param.clsAutoAdjustmentParameters, stAdjustmentParameters);
                            }
                        }

                        // OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE is not treated as an error here,
                        // because it leads into the chunked output below. Any other failure shows
                        // the error box and is then mapped.
                        if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK && returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE)
                        {
                            ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                            returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                        }
                        DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                        // 出力画像
                        if (IntPtr.Zero != saveImages && returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                        {
                            // The whole output arrived at once. Designations 4 to 7 count as
                            // working surface 5 for the header check below.
                            int sizeToSave = 0;
                            bool workingSurface5 = false;
                            if (clsAdjustmentParameters.uiDevelopingDesignation == 7u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 5u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 6u ||
                                 clsAdjustmentParameters.uiDevelopingDesignation == 4u)
                            {
                                workingSurface5 = true;
                            }

                            // 出力画像ヘッダのビット深度(48bit)を確認する
                            bool isX3IHeader = false;

                            // The first 54 bytes of the output are copied out, and the 16-bit
                            // value at offset 0x1C is compared with 48, the bit depth named in the
                            // comment above.
                            stackByteArray = new byte[54];
                            Marshal.Copy(saveImages, stackByteArray, 0, 54);

                            if (BitConverter.ToInt16(stackByteArray, 0x1C) == 48)
                            {
                                isX3IHeader = true;

                            }
                            stackByteArray = null;

                            // A 48-bit result for designations 4 to 7 that did not take the
                            // surface-5 branch sets isX3IUseSurface5 only for the
                            // DeployOutputImage call. The flag is cleared again right after that
                            // call.
                            bool freeSurface5RightNow = false;
                            if (workingSurface5 && isX3IHeader && !isX3IUseSurface5)
                            {
                                isX3IUseSurface5 = true;
                                freeSurface5RightNow = true; // すぐに返却
                            }

                            // For window 0, a result for designations 4 to 7 that is not 48-bit
                            // clears the flag. DeployOutputImage then gets false, and the tail no
                            // longer returns the surface on account of this flag.
                            if (clsAdjustmentParameters.usWindowID == 0 && workingSurface5 && !isX3IHeader && isX3IUseSurface5)
                            {
                                isX3IUseSurface5 = false;
                            }

                            DeployOutputImage(saveImages, isDeployedOutputImage, clsAdjustmentParameters, ref skBitmap, ref sizeToSave, isX3IUseSurface5, true, fileInfo);
                            if (freeSurface5RightNow)
                            {
                                isX3IUseSurface5 = false;
                            }
                        }
                        else if (IntPtr.Zero != saveImages && returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE)
                        {
                            // バッファサイズ不足時の続き出力処理
                            int sizeToSave = 0;
                            // The first part is deployed, and sizeToSave reports how many bytes
                            // that part held.
                            DeployOutputImage(saveImages, isDeployedOutputImage, clsAdjustmentParameters, ref skBitmap, ref sizeToSave, isX3IUseSurface5, true, fileInfo);

                            // The expected total is rounded up to a multiple of 4 before the
                            // remainder is computed, so 10 becomes 12 while 12 stays 12.
                            if ((workBufferSize % 4) != 0)    // 端数を4単位に切り上げる
                            {
                                workBufferSize = ((workBufferSize + 3) / 4) * 4;
                            }

                            // The remaining byte count is the rounded total minus the first part.
                            // Continuation requests keep running while this value is above zero.
                            int diffBufferSize = workBufferSize;
                            diffBufferSize -= sizeToSave;
                            while (diffBufferSize > 0) //まだ続きがある!
                            {
                                DortanexPhotoProUtility.Log("Try Next image requestProcess:");
                                // Continuation requests pass designation 8 instead of the real
                                // designation, and reuse the same struct, buffer and surface
                                // count.
                                returnStatus = m_clsImageProcessingManager.editImage(ref stAdjustmentParameters,
                                                                                     dllCapablilityData,
                                                                                     rcInputImagePixel,
                                                                                     getPixcelByteSize(fileInfo, cpInputImage),
                                                                                     rcRangeOutputPixel,
                                                                                     8u,
                                                                                     cpInputImage,
                                                                                     param.progressBarCallBack,
                                                                                     param.objData,
                                                                                     ref saveImages,
                                                                                     ref isDeployedOutputImage,
                                                                                     getCamFWVersion(fileInfo),
                                                                                     useSurfaceNum);

                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                // On failure, temp.bin in m_tmpPath is deleted if it exists, and
                                // then the error is shown and mapped. The break leaves only the
                                // while loop, after which the do block ends anyway.
                                if (returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OK && returnStatus != (int)EIFReturnCode.IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE)
                                {
                                    string tmpFile = m_tmpPath + "/temp.bin";
                                    if (File.Exists(tmpFile))
                                    {
                                        File.Delete(tmpFile);
                                    }

                                    ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");
                                    returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
                                    break;
                                }
                                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                // A final OK part is deployed and ends the loop. Continuation
                                // DeployOutputImage calls pass true and false for their last two
                                // flags, where the first call passed isX3IUseSurface5 and true.
                                if (IntPtr.Zero != saveImages && returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                                {
                                    sizeToSave = 0;
                                    DeployOutputImage(saveImages, isDeployedOutputImage, clsAdjustmentParameters, ref skBitmap, ref sizeToSave, true, false, fileInfo);
                                    break;
                                }
                                else if (IntPtr.Zero != saveImages && returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE)
                                {
                                    sizeToSave = 0;
                                    DeployOutputImage(saveImages, isDeployedOutputImage, clsAdjustmentParameters, ref skBitmap, ref sizeToSave, true, false, fileInfo);

                                    // For example, with a total of 12,000,000 and a first part of
                                    // 5,000,000, a second part of 5,000,000 leaves 2,000,000, so
                                    // another round runs. Once the remainder reaches zero or below
                                    // while the status still says EXCEEDED, the status becomes OK
                                    // and the loop condition ends the loop.
                                    diffBufferSize -= sizeToSave;

                                    if (diffBufferSize <= 0 && (int)EIFReturnCode.IPP_RETURN_CODE_OUTPUT_IMAGESIZE_EXCEEDED_ASSURED_SIZE == returnStatus)
                                    {
                                        returnStatus = (int)EIFReturnCode.IPP_RETURN_CODE_OK;
                                    }
                                    DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
                                }
                            }
                        }
                    } while (false);
                }

                // return状態チェック
                if (isDeployedOutputImage | isX3IUseSurface5)
                {
                    // When either flag is set, saveImages is handed to param.cpOutputImage and
                    // then passed to returnSurface.
                    param.cpOutputImage = saveImages;
                    m_clsImageProcessingManager.returnSurface(saveImages, 0);
                }

                m_funcImageFileName = String.Empty;

                // ロック解除ログ
                DortanexPhotoProUtility.Log("***ReleaseLock***");

                // A pinned managed buffer that was never deployed to a surface is freed here.
                // IsAllocated covers the case where no handle was created.
                if (!isDeployedOutputImage && handleOutputImage.IsAllocated)
                {
                    handleOutputImage.Free();
                }

                // 戻り値ログ
                DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");

                // Releasing the lock here and clearing lockTaken tells the finally block that the
                // cleanup has already been done.
                if (lockTaken)
                {
                    Monitor.Exit(m_syncObject);
                }
                m_lockTaken = lockTaken = false;

                // On success the callback receives skBitmap and isQuick is set; on any failure the
                // bitmap argument is null. The input image, lens info, rectangle and camera file
                // pointers are passed in both cases.
                if (param != null)
                {
                    if (returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                    {
                        isQuick = true;
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, skBitmap, rcInputImagePixel, cpCamfileData, returnStatus, param);
                    }
                    else
                    {
                        param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImagePixel, cpCamfileData, returnStatus, param);
                    }
                }
                // endRequestProcess and garbageCollect run after the callback, with the lock
                // already released.
                endRequestProcess();

                DortanexPhotoProUtility.garbageCollect();

                // スレッド終了ログ
                DortanexPhotoProUtility.Log("Thread end");
            }
            catch (DortanexPhotoProException exp)
            {
                // An error status that was already set is kept, and the exception's mapped status
                // is used only while returnStatus is still OK. The callback then receives a null
                // bitmap, and the lock is released in the finally block.
                if (param != null)
                {
                    EReturnStatus exceptionReturnStatus = DortanexPhotoProException.getReturnStatusFromExp(exp);
                    if (returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                    {
                        returnStatus = (int)exceptionReturnStatus;
                    }
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImagePixel, cpCamfileData, returnStatus, param);
                }
            }
            catch (Exception exp)
            {
                if (param != null)
                {
                    // Other exceptions are mapped through their message ID in the same way.
                    EReturnStatus exceptionReturnStatus = DortanexPhotoProException.getReturnStatusFromMsgId(DortanexPhotoProException.getErrMsgId(exp));
                    if (returnStatus == (int)EIFReturnCode.IPP_RETURN_CODE_OK)
                    {
                        returnStatus = (int)exceptionReturnStatus;
                    }
                    param.imageEditEndCallBack(cpInputImage, cpLensInfo, null, rcInputImagePixel, cpCamfileData, returnStatus, param);
                }
            }
            finally
            {
                // lockTaken is still true only when the normal tail did not reach the release,
                // after the early return or an exception. This block then repeats the tail's
                // cleanup, except that a surface is returned only when both isDeployedOutputImage
                // and isX3IUseSurface5 are set.
                if (lockTaken)
                {
                    if (isDeployedOutputImage)
                    {
                        if (isX3IUseSurface5)
                        {
                            m_clsImageProcessingManager.returnSurface(saveImages, 0);
                        }
                    }
                    m_funcImageFileName = String.Empty;

                    if (lockTaken)
                    {
                        Monitor.Exit(m_syncObject);
                    }
                    m_lockTaken = lockTaken = false;

                    if (!isDeployedOutputImage && handleOutputImage.IsAllocated)
                    {
                        handleOutputImage.Free();
                    }
                    endRequestProcess();
                    DortanexPhotoProUtility.garbageCollect();
                }
                // The header copy is dropped on every exit path, including the ones that skip the
                // cleanup above.
                stackByteArray = null;
            }
            // The early return inside the input-image fetch does not reach this line; in that case
            // the value from getInputImage is returned directly, with no callback.
            return returnStatus;
        }

    }
}
