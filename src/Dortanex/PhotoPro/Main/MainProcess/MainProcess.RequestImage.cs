/*
 * Runs a single preliminary full-image request through the editing engine and handles the
 * per-window engine memory and parameter flags around it. getRequestImage uses
 * requestingClassAdjustmentParameters as a busy marker. It fills the parameters from preferences,
 * file tags and first-generation values, then calls getEditImage with a progress callback and an
 * end callback. imageEditEndCallBack frees native buffers, may write a thumbnail, finalizes engine
 * memory and clears the shared request state through freeRequestImage. Any failure writes a
 * diagnostic text file through logOut. The TimeLapse helpers keep the tone-curve/histogram flag in
 * step across the two m_stRpOrder slots.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using SkiaSharp;
using System.IO;
using System.Diagnostics;
using ObjCRuntime;
using Dortanex.PhotoPro.Manager.PreferenceManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// pParameterが変更されたら、同じWindowであってもFreeDllMemoryを呼び出す為の制御
        /// </summary>
        /// <param name="clsAdjustmentParameters"></param>
        /// <param name="fileInfo"></param>
        private void UpdateLastProcessedWindowID(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo, uint uiX3FileVersion, string sCammodel, ulong ulProcessVersion /*取り敢えずX3F対応版*/ )
        {
            // A window ID of 0 never triggers a release. Moving to a different non-zero window
            // releases engine memory held under the old ID and then records the new one. For
            // example, last 3 and incoming 5 finalize window 3, and 5 becomes the last ID. An
            // incoming 0 with a non-zero last ID matches neither branch and changes nothing. A
            // last ID of 0 with an incoming 0 takes the same-window branch.
            if ((m_usLastProcessedWindowID != clsAdjustmentParameters.usWindowID) && (clsAdjustmentParameters.usWindowID != 0))
            {
                DortanexPhotoProUtility.Log("usWindowID change from:" + m_usLastProcessedWindowID + " to:" + clsAdjustmentParameters.usWindowID + " So call freeDLLMemory()",false);
                // The capability entry is chosen for the current file from its file version,
                // camera model, process version, firmware version and image limit status. The
                // general release below uses it for the old window ID.
                ClassDllCapabilityData currentCapablityClass = SelectDllCapabilityData.selectDllCapabilityData
                    (
                        clsDllCapabilityDataList,
                        uiX3FileVersion,
                        sCammodel,
                        ulProcessVersion,
                        getCamFWVersion(fileInfo),
                        fileInfo.getImageLimitStatus()
                    );

                // The lookup may return null, and then the border-color release step is skipped.
                ClassDllCapabilityData previousCapablityClass = getCapabilityClassFromWindowID( m_usLastProcessedWindowID );
                // The border-color release for the old window runs only when that window's process
                // version lies in the half-open range tested here. It runs before the general
                // release.
                if( previousCapablityClass != null &&
                    0x0003000000000000ul <= previousCapablityClass.ulProcessVersion && previousCapablityClass.ulProcessVersion < 0xFFFE000000000000ul ) // X3F 2504 move 905F to end FreeDLLmemory error 
                {
                    finalizeEditImageMain
                    (
                        previousCapablityClass,
                        false,
                        m_usLastProcessedWindowID,
                        E_FREE_DLL.E_FREE_DLL_FinalizeDLLMemory_SoftwareRenderingBorderColor
                    );
                }
                // The general release always runs on a window change, for the old window ID. It
                // runs after the optional border-color step.
                finalizeEditImageMain
                (
                    currentCapablityClass,
                    false,
                    m_usLastProcessedWindowID,
                    E_FREE_DLL.E_FREE_DLL_FinalizeDLLMemory
                );
                // The flag is set on the incoming parameters, so the next engine call for the new
                // window includes the EgSensorEnable field.
                SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.EgSensorEnable); //Lostとなるため強要的に各専用で設定
                // The new ID is stored only after both finalize calls, because those calls must
                // still receive the old ID.
                m_usLastProcessedWindowID = clsAdjustmentParameters.usWindowID;
            }
            else if (m_usLastProcessedWindowID == clsAdjustmentParameters.usWindowID)
            {
                // On the same window, designation values 4, 5, 6 and 7 clear EgSensorEnable so it
                // is not sent again. Any other value leaves the presence flags as they are.
                if (clsAdjustmentParameters.uiDevelopingDesignation == 6u ||
                    clsAdjustmentParameters.uiDevelopingDesignation == 7u ||
                    clsAdjustmentParameters.uiDevelopingDesignation == 4u || // '15-12-10 SAKURA #36597 [iPad] 現像レビューでWindowが追加された場合
                    clsAdjustmentParameters.uiDevelopingDesignation == 5u ) // '15-12-10 SAKURA #36597 [iPad] 現像レビューでWindowが追加された場合
                {
                    SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.EgSensorEnable);
                }
            }
        }


        /// <summary>
        /// Stores the DNG maker-note and raw-IFD offsets and pointers in the parameters only when
        /// all four inputs are non-zero. If any input is zero, nothing changes and previously
        /// stored values stay. Both branches end with the same four assignments.
        /// </summary>
        private void SetAdjustmentParametersPtr
            (
                ClassAdjustmentParameters clsAdjustmentParameters,
                ImageFileInfo fileInfo,
                uint dngMakerNoteOffset,
                IntPtr cpDngMakerNote,
                uint dngRawDataOffset,
                IntPtr cpDngRawData
            )
        {
            // This branch is taken when the parameters hold none of the four values yet.
            if (dngMakerNoteOffset > 0 && cpDngMakerNote != IntPtr.Zero &&
                dngRawDataOffset > 0 && cpDngRawData != IntPtr.Zero &&
                clsAdjustmentParameters.uiMakerNoteOffset == 0 && clsAdjustmentParameters.pMakerNoteData == IntPtr.Zero &&
                clsAdjustmentParameters.uiRawIFDOffset == 0 && clsAdjustmentParameters.pRawIFDData == IntPtr.Zero)
            {
                clsAdjustmentParameters.uiMakerNoteOffset = dngMakerNoteOffset;
                clsAdjustmentParameters.pMakerNoteData = cpDngMakerNote;
                clsAdjustmentParameters.uiRawIFDOffset = dngRawDataOffset;
                clsAdjustmentParameters.pRawIFDData = cpDngRawData;
            }
            else if (dngMakerNoteOffset > 0 && cpDngMakerNote != IntPtr.Zero &&
                     dngRawDataOffset > 0 && cpDngRawData != IntPtr.Zero)
            {
                // The parameters already hold some values. They are overwritten when any one of
                // the four differs, for example a new pointer with the same offsets.
                if (clsAdjustmentParameters.uiMakerNoteOffset != dngMakerNoteOffset ||
                    clsAdjustmentParameters.pMakerNoteData != cpDngMakerNote ||
                    clsAdjustmentParameters.uiRawIFDOffset != dngRawDataOffset ||
                    clsAdjustmentParameters.pRawIFDData != cpDngRawData)
                {
                    clsAdjustmentParameters.uiMakerNoteOffset = dngMakerNoteOffset;
                    clsAdjustmentParameters.pMakerNoteData = cpDngMakerNote;
                    clsAdjustmentParameters.uiRawIFDOffset = dngRawDataOffset;
                    clsAdjustmentParameters.pRawIFDData = cpDngRawData;
                }
            }
        }

        /// <summary>
        /// The presence flags are read from param.clsAdjustmentParameters, while the designation is
        /// read from the separate clsAdjustmentParameters argument. The result is true when
        /// ColorSpace or EgSensorEnable is present, unless the designation is 4 or 5, which forces
        /// false. For example, ColorSpace absent, EgSensorEnable present and designation 0 give
        /// true, while the same flags with designation 5 give false.
        /// </summary>
        private bool getIsColorModeNeedUpdate(FuncImagePram param, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo)
        {
            bool bColorMode = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.ColorSpace);

            if( SetAdjustmentParameters.IsFieldPresents( param.clsAdjustmentParameters, EAdjustmentParameters.EgSensorEnable ) ) // [M4 Bug #100027]
            {
                bColorMode = true;
            }
            if (clsAdjustmentParameters.uiDevelopingDesignation == 4u ||
                clsAdjustmentParameters.uiDevelopingDesignation == 5u) // '15-12-10 SAKURA #36597 [iPad] 現像レビューでWindowが追加された場合
            {
                bColorMode = false;
            }

            return bColorMode;
        }

        //Review TimeLapse起動時
        private void SetONAllFieldPresents(ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // All six presence words are restored from their Org copies, so every field flagged in
            // the saved copies is marked present again.
            clsAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
            clsAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
            clsAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
            clsAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
            clsAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
            clsAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;
        }

        /// <summary>
        /// Handles only the three file types listed in the switch. Any other type returns 0 at once
        /// and leaves param untouched. For those three types it sets the sensor model, copies the
        /// parameters into param.m_clsAutoAdjustmentParameters, then adjusts the copy's presence
        /// flags and window ID. The return value is always 0.
        /// </summary>
        private int getAutoAdjustParam_1St_ForDNG(ImageFileInfo fileInfo, uint uiImageDataType,
                ref ClassAdjustmentParameters clsAdjustmentParameters, IntPtr cpInputImage,
                ref FuncImagePram param, funcPtrPercentage funcProgressBarCallBack, IntPtr objData)
        {
            DortanexPhotoProUtility.Log("Start",false);
            int iRet = 0;
            EmFileType emFileType = fileInfo.FileHeader.fileType;
            switch (emFileType)
            {
                case EmFileType.JEDIT:
                case EmFileType.PSEUDO_DNG_FILE_DIG_FILTER:
                case EmFileType.PSEUDO_DNG_FILE_REVENG:
                    // DQ2 is the default. The DNG sensor-model tag then overrides it: a first
                    // value of 7 selects DP2MERRILL and 8 selects DPSD_QUATTRO_TOP. Any other
                    // value keeps DQ2.
                    clsAdjustmentParameters.eSensorModel = ESensorModel.DQ2;
                    // A four-element buffer is passed by reference, and only element 0 is
                    // inspected below.
                    UInt16[] us_pTagData = new UInt16[4];
                    fileInfo.getTagValue((EmTagID)(PublicConstantsCommon.DNG_SENSOR_MODEL), ref us_pTagData);

                    if (us_pTagData[0] == (ushort)7)
                    {
                        clsAdjustmentParameters.eSensorModel = ESensorModel.DP2MERRILL;
                    }
                    else if (us_pTagData[0] == (ushort)8)
                    {
                        clsAdjustmentParameters.eSensorModel = ESensorModel.DPSD_QUATTRO_TOP;
                    }
                    break;
                default:
                    return iRet;
            }
            // The copy is taken after the sensor model is set, so the auto-adjust parameters carry
            // the chosen model.
            clsAdjustmentParameters.copy(ref param.m_clsAutoAdjustmentParameters);

            // The copy gets the Org presence words, not the current ones. Fields cleared on the
            // working parameters are therefore flagged present again in the auto-adjust copy.
            param.m_clsAutoAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

            // When a review window is active and the copy names a different window, the copy is
            // retargeted to the active window and EgSensorEnable is set.
            if ( m_reviewWindowInfoManagement.lastActiveWindowNo != 0 && param.m_clsAutoAdjustmentParameters.usWindowID != (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo ) // [M8.0 Bug #145685] UNDERのProcessMemoをCLOSEしたままROが重くなる
            {
                param.m_clsAutoAdjustmentParameters.usWindowID = (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo;
                SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.EgSensorEnable);
            }

            // This check and the two after it keep each pointer-backed field from being flagged
            // present while its pointer is zero. The pointers checked are cam file data, image
            // unique ID and lens profile data.
            if (param.m_clsAutoAdjustmentParameters.pCamfileData == IntPtr.Zero &&
                SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.CamFileData))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.CamFileData);
            }

            // The same rule as above, for the image unique ID pointer.
            if (param.m_clsAutoAdjustmentParameters.pImageUniqueID == IntPtr.Zero &&
                SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID);
            }

            // The same rule as above, for the lens profile pointer.
            if (param.m_clsAutoAdjustmentParameters.pLensProfileData == IntPtr.Zero &&
                SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.LensProfileData))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.LensProfileData);
            }

            // [iPad] TimeLapse配下の現像窓で、TimeLapse current窓と現像窓のparameter値を保持して、
            // TimeLapse current窓をMoveした際、新規で起動されたROはfieldpresentsが殆ど１
            // なので、設定値がdefaultとなって、そのまま起動される  #34505 #33999
            resetFieldPresentsFromPROP(ref param.m_clsAutoAdjustmentParameters);

            // This clear runs after resetFieldPresentsFromPROP, so EgSensorEnable is absent from
            // the copy on return whatever was set earlier.
            SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.EgSensorEnable);

            DortanexPhotoProUtility.Log("End",false);
            return iRet;
        }

        //Global Logパス名格納フォルダ
        public void logOut(String errStr)
        {
            #region nullチェック
            // A null message writes no file. An empty message is replaced by ERROR_CODE_C_15
            // before the report is built.
            if (errStr == null) return;
            if (errStr == "")
            {
                errStr = ERROR_CODE_C_15;
            }
            #endregion

            #region クラスバージョン取得
            // The version of the executing assembly is written as the report's first line.
            String SPPVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            #endregion

            #region 消費メモリ取得
            Process curProcess = System.Diagnostics.Process.GetCurrentProcess();
            curProcess.Refresh();
            // Integer division by 1,000,000 gives truncated decimal megabytes. For example,
            // 734,003,200 bytes becomes 734.
            long processMemSize = curProcess.PrivateMemorySize64 / 1000000; //java.lang.OutOfMemoryError: Java Heap Space対応 1024*1024 -> 1000000 [Bug #33132]
            String convertMem = processMemSize.ToString();
            // The Process object is disposed as soon as the memory figure has been read.
            curProcess.Dispose();
            #endregion

            #region 日付取得
            DateTime dt = DateTime.Now;
            // One timestamp is used both in the report text and in the file name. Two reports
            // within the same second share a name, and File.WriteAllText lets the later one
            // replace the earlier.
            string date = dt.ToString("yyyyMMdd_HHmmss");
            #endregion

            #region プロセスバージョン取得
            String process = null;
            String convert = null;
            String bufS1, bufS2, bufS3, bufS4;
            String sData = null;

            foreach (ClassDllCapabilityData clsCapabilityData in m_clsDllCapabilityDataList)
            {
                process += "ProcessVersion:";
                ulong processDLLVersion = clsCapabilityData.ulProcessVersion;
                convert = processDLLVersion.ToString("x16");

                string version = convert.Substring(0, 4);
                try
                {
                    bufS1 = (Convert.ToInt32(version, 10)).ToString();
                }
                catch (Exception e)
                {
                    bufS1 = version;
                }

                version = convert.Substring(4, 4);
                try
                {
                    bufS2 = (Convert.ToInt32(version, 10)).ToString();
                }
                catch (Exception e)
                {
                    bufS2 = version;
                }

                version = convert.Substring(8, 4);
                try
                {
                    bufS3 = (Convert.ToInt32(version, 10)).ToString();
                }
                catch (Exception e)
                {
                    bufS3 = version;
                }

                version = convert.Substring(12, 4);
                try
                {
                    bufS4 = (Convert.ToInt32(version, 10)).ToString();
                }
                catch (Exception e)
                {
                    bufS4 = version;
                }

                process += bufS1 + "." + bufS2 + "." + bufS3 + "." + bufS4;
                process += "\r\n";
            }

            #endregion

            #region パス取得

            String path = null;
            // Only windows with a file name are listed. If there are none, path stays null and
            // adds nothing to the report.
            foreach (ReviewWindowInfoItem reviewWindowInfoItem in m_reviewWindowInfoManagement.reviewWindowInfoItemArray)
            {
                if (reviewWindowInfoItem.strFileName != null)
                {
                    path += "FilePath:";
                    path += reviewWindowInfoItem.strFileName;
                    path += "\r\n";
                }
            }
            #endregion

            #region StackTraceの取得
            // StackTrace(true) asks for file and line data where available. Frames without a file
            // name omit it, and a line number of 0 is left out. Frames are numbered from 1 and
            // padded to width 3, as in "  1: ". The first frame is logOut itself.
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
            System.Diagnostics.StackFrame[] sf = st.GetFrames();
            String stackTrace = "StackTrace:\r\n";
            int i = 1;
            foreach (System.Diagnostics.StackFrame f in sf)
            {
                String filename = f.GetFileName();
                String lineno = f.GetFileLineNumber().ToString();
                String meth = f.GetMethod().Name;
                String klass = f.GetMethod().ReflectedType.Name;

                stackTrace += "\t" + (i.ToString()).PadLeft(3) + ": ";
                i = i + 1;  //プログラム番号

                if (filename != null)
                {
                    stackTrace += filename;
                }
                if (lineno != "0")
                {
                    stackTrace += "(" + lineno + ") :";
                }

                stackTrace += klass + "::" + meth + "\r\n";
            }
            #endregion

            // The report order is: app version, process versions, date, file paths, memory in MB,
            // error code, then the stack trace.
            sData = "APP Version:" + SPPVersion + "\r\n" + process + "Date:" + date + "\r\n" + path + "Process Memory:" + convertMem + "MB\r\nError code:" + errStr + "\r\n";
            sData += stackTrace;

            #region 出力先決定
            // The log folder is built from the user profile path, the library and app-support
            // constants, the executable's process name and "/Log". It is created when absent.
            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + Const.LIBRALY_DIRECTORY + Const.APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + "/Log";
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            #endregion

            string file;
            // The file name is SPP_Log_ followed by the yyyyMMdd_HHmmss timestamp.
            file = string.Format(directory+"/SPP_Log_{0}.txt", date);
            #region ファイル書きだし
            try
            {
                // Only write failures are swallowed here. Errors from the directory step above are
                // not caught by this method.
                File.WriteAllText(file, sData);
            }
            catch (Exception e)
            {
                return;
            }
            #endregion

        }

        #region requestImage

        /// <summary>
        /// プロシャイメージデータ取得処理。<br />
        /// 画像1やImageIDentyfyで使用する為、画像全体を取得する。<br />
        /// </summary>
        /// <param name="imageFileInfo">情報求める画像の構造体</param>
        /// <param name="imageWidth">情報求める画像の幅</param>
        /// <param name="imageHeight">情報求める画像の縦</param>
        public Int32 getRequestImage(ImageFileInfo imageFileInfo, ushort imageWidth, ushort imageHeight)
        {
            // Error paths log logCode through logOut in the finally block. A generic exception may
            // change logCode, because it is passed by reference below.
            int iRet = 0;
            String logCode = ERROR_CODE_C_14; //取得用(Log_output)

            // iAppSDK_RD2_engMilestone#3416(ImageEngineResultSystemId#16498) build=5 v07回帰不具合 iabe_process was used by another thread じゃないかと思う。
            if (requestingClassAdjustmentParameters != null)
            {
                // While a request is in flight, a second call returns -1 at once. It does no
                // logging and leaves the running request's state alone, because this return is
                // outside the try block.
                return -1;
            }

            DortanexPhotoProUtility.Log("get image start",false);

            try
            {
                // The end callback reads requestingImageFileInfo. The finally block resets it to
                // null whenever this method leaves the try block.
                requestingImageFileInfo = imageFileInfo;
                // The new object is the busy marker tested above and by isRunningGetRequestImage.
                // freeRequestImage releases it on error, or the end callback releases it.
                requestingClassAdjustmentParameters = new ClassAdjustmentParameters();
                AdjustmentParametersIF adjustParameterIF = new AdjustmentParametersIF(imageFileInfo);
                EmFilterMode filterMode = EmFilterMode.FILTER_MODE_PREVIEW;

                // BINNING対応：現像パラメータにBINNING設定値を設定する
                setAdjustParametersFromSetting(requestingClassAdjustmentParameters);

                // The process mode depends only on whether getFileTag_BwValue returns true. The
                // value it reads into blackWhiteData is not examined.
                UInt32 blackWhiteData = 0;
                if (FileIOUtility.getFileTag_BwValue(imageFileInfo, ref blackWhiteData))
                {
                    requestingClassAdjustmentParameters.eProcessMode = EProcessMode.PROCESS_BW;
                }
                else
                {
                    requestingClassAdjustmentParameters.eProcessMode = EProcessMode.PROCESS_COLOR;
                }

                // First-generation values are filled in after binning, GPU and process mode are
                // set, using the preview filter mode and the file-backed interface.
                m_mainProcess.getAdjustmentParametersFirstGeneration(filterMode, 0, string.Empty, adjustParameterIF, ref requestingClassAdjustmentParameters);

                // The save size is calculated against an IFD whose single X3F file version entry
                // is 0.
                Ifd ifdImageSizeJustification = createIfdForCalcrateImageSize();
                calculateImageSaveSize(ifdImageSizeJustification, imageFileInfo, ref requestingClassAdjustmentParameters);

                // Designation 0 and the file's color space are set after the first-generation
                // step, so they override anything that step wrote.
                requestingClassAdjustmentParameters.uiDevelopingDesignation = 0u;
                requestingClassAdjustmentParameters.eColorSpace = getColorSpace(imageFileInfo);

                IntPtr cpLensInfo = IntPtr.Zero;
                IntPtr cpCamFile = IntPtr.Zero;

                // An all-zero rectangle and zero lens and cam-file pointers are passed to the
                // engine.
                stRECT stDefaultRect = new stRECT();
                stDefaultRect.left = 0;
                stDefaultRect.top = 0;
                stDefaultRect.right = 0;
                stDefaultRect.bottom = 0;

                // The caller's width and height replace whatever the earlier steps stored.
                requestingClassAdjustmentParameters.usWidth = imageWidth;
                requestingClassAdjustmentParameters.usHeight = imageHeight;

                {
                    // The request is a preliminary event with both callbacks. A non-zero result is
                    // logged, the request state is freed and the code is returned. The finally
                    // block still runs and, because iRet is non-zero, writes a log file.
                    iRet = m_mainProcess.getEditImage(E_RPEventID.E_RP_PRELIMINARY, requestingClassAdjustmentParameters, imageFileInfo,
                        new funcPtrPercentage(progressBarCallBack), IntPtr.Zero, new funcImageEditEndPtr(imageEditEndCallBack),
                       cpLensInfo, cpCamFile, stDefaultRect, this);

                    if (iRet != 0)
                    {
                        DortanexPhotoProUtility.Log("getEditImage return error, returnStatus:" + iRet,false);
                        freeRequestImage();
                        return iRet;
                    }
                }
            }
            catch (DortanexPhotoProException se)
            {
                // The exception is rethrown unchanged after cleanup. The finally block logs
                // because iRet is -1.
                DortanexPhotoProUtility.Log("DortanexPhotoProException occurred msg:" + se.Message,false);
  
                freeRequestImage();
                iRet = -1;
                throw;
            }
            catch (System.Exception e)
            {
                // The exception is handed to throwDortanexException, which receives logCode by
                // reference. The finally block then writes whatever logCode holds.
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message,false);
    
                freeRequestImage();
                iRet = -1;
                DortanexPhotoProException.throwDortanexException(e, ref logCode);
            }
            finally
            {
                DortanexPhotoProUtility.Log("get image end : returnStatus=" + iRet,false);
           

                // A log file is written for every non-zero outcome: engine error codes and both
                // exception paths.
                if (iRet != 0)
                {
                    logOut(logCode);
                }

                requestingImageFileInfo = null;
            }

            return iRet;
        }

        /// <summary>
        /// Binning is off when the preference is missing or holds a non-zero value, and on only
        /// when it holds 0. GPU is on when its preference is missing or non-zero, and off only at
        /// 0. In both GPU branches any previously held unmanaged GPU-card block is freed and zeroed
        /// first. The on branch then stores a new block from getGPUCardStructre.
        /// </summary>
        private void setAdjustParametersFromSetting(ClassAdjustmentParameters requestingClassAdjustmentParameters)
        {
            if (PreferenceManager.getSPhotoproXMLFileStringValue("Preference/Binning") == null)
            {
                requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.BINNING_OFF;
            }
            else if (PreferenceManager.getSPhotoproXMLFileIntValue("Preference/Binning") != 0)
            {
                requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.BINNING_OFF;
            }
            else
            {
                requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.BINNING_ON;
            }

            if (PreferenceManager.getSPhotoproXMLFileStringValue("Preference/GPU") == null ||
                PreferenceManager.getSPhotoproXMLFileIntValue("Preference/GPU") != 0)
            {
                requestingClassAdjustmentParameters.bGPUProcessing = true;
                if (requestingClassAdjustmentParameters.stSavedGPUCard != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(requestingClassAdjustmentParameters.stSavedGPUCard);
                    requestingClassAdjustmentParameters.stSavedGPUCard = IntPtr.Zero;
                }
                requestingClassAdjustmentParameters.stSavedGPUCard = m_mainProcess.getGPUCardStructre();
            }
            else
            {
                requestingClassAdjustmentParameters.bGPUProcessing = false;
                if (requestingClassAdjustmentParameters.stSavedGPUCard != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(requestingClassAdjustmentParameters.stSavedGPUCard);
                    requestingClassAdjustmentParameters.stSavedGPUCard = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// ImageSize調整用のIFDを生成する。<br/>
        /// X3Fファイルバージョンのエントリを1件持つ。
        /// </summary>
        /// <returns></returns>
        private Ifd createIfdForCalcrateImageSize()
        {
            // The IFD holds one INT32 entry with count 1 and value 0, tagged as the X3F file
            // version.
            Ifd ifdImageSizeJustification = new Ifd();
            int x3FileVersion = 0;
            IfdEntry ifdEntry = new IfdEntry();
            ifdEntry.count = 1;
            ifdEntry.fieldType = EmFieldType.TIFF_INT32;
            ifdEntry.tagId = (uint)EmTagID.X3F_FILE_VERSION;
            ifdEntry.Value.Add(x3FileVersion);

            ifdImageSizeJustification.addEntry(ifdEntry);

            return ifdImageSizeJustification;

        }

        /// <summary>
        /// ファイルから色空間を取得して、設定値に置き換えて返す。<br />
        /// ファイルには設定値、大文字、小文字いろいろ入っているので、変換テーブルを作ることにする。
        /// </summary>
        /// <param name="imageFileInfo">情報求める画像の構造体</param>
        /// <returns></returns>
        private E_COLOR_SPACE getColorSpace(ImageFileInfo imageFileInfo)
        {
            // Tag strings are matched exactly and case-sensitively. Anything unlisted, empty or
            // absent yields sRGB. For example, "adobergb(1998)" in lowercase falls to the default
            // and gives sRGB.
            E_COLOR_SPACE eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_SRGB;
            string cspValue = string.Empty;
            imageFileInfo.getTagValue((EmTagID)PublicConstantsCommon.X3F_CSPACE_PROP, ref cspValue);
            if (string.IsNullOrEmpty(cspValue) == false)
            {
                switch (cspValue)
                {
                    case "sRGB":
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_SRGB;
                        break;
                    case "AppleRGB":
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_APPLERGB;
                        break;
                    case "AdobeRGB(1998)":
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_ADOBERGB;
                        break;
                    case "Colormatch RGB":
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_COLORMATCH;
                        break;
                    case "ROMM RGB":
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_ROMM;
                        break;
                    default:
                        eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_SRGB;
                        break;
                }
            }
            else
            {
                eColorSpace = E_COLOR_SPACE.HISTOGRAMINFO_COLORSPACE_SRGB;
            }
            return eColorSpace;
        }

        /// <summary>
        /// The attribute registers this static method as a native callback for the Mono runtime. It
        /// always answers iApp2DllNormalID (0), never iApp2DllCancelID, whatever the percentage.
        /// </summary>
        [MonoPInvokeCallback(typeof(funcPtrPercentage))]
        private static int progressBarCallBack(int iPercentage, IntPtr objData)
        {
            return m_mainProcess.iApp2DllNormalID;
        }

        /// <summary>
        /// Statuses 0 and 12 take the release path. It returns the initial surface when an input
        /// image exists and frees the lens-info and cam-file unmanaged blocks. Any other status
        /// throws UNEXPECTED_ERROR. Zeroing cpLensInfo and cpCamFile changes only the local copies.
        /// </summary>
        private void imageEditEndCallBack(IntPtr cpInputImage, IntPtr cpLensInfo, SKBitmap bmOutputImage, stRECT rcInputImagePixel, IntPtr cpCamFile, int returnStatus, FuncImagePram param)
        {
            try
            {
                DortanexPhotoProUtility.Log("Start, returnStatus=" + returnStatus, false);
                switch (returnStatus)
                {
                    case 0:
                    case 12:
                        if (IntPtr.Zero != cpInputImage)
                        {
                            m_mainProcess.returnInitialSurface();
                        }
                        if (IntPtr.Zero != cpLensInfo)
                        {
                            Marshal.FreeHGlobal(cpLensInfo);
                            cpLensInfo = IntPtr.Zero;
                        }
                        if (IntPtr.Zero != cpCamFile)
                        {
                            Marshal.FreeHGlobal(cpCamFile);
                            cpCamFile = IntPtr.Zero;
                        }
                        // A thumbnail is written only for status 0 with a bitmap and a
                        // PSEUDO_DNG_FILE_REVENG file, so status 12 never writes one.
                        if (returnStatus == 0 && bmOutputImage != null && requestingImageFileInfo.FileType == EmFileType.PSEUDO_DNG_FILE_REVENG)
                        {
                            m_fileIoManager.writeThumbnail(requestingImageFileInfo, SKImage.FromBitmap(bmOutputImage));
                        }
                        return;
                    default:
                        throw new DortanexPhotoProException(E_ErrMsgID.UNEXPECTED_ERROR);
                }
            }
            catch (DortanexPhotoProException se)
            {
                DortanexPhotoProUtility.Log("DortanexPhotoProException occur, message= " + se.Message, false);
                // The custom exception, including the one thrown for an unexpected status, is
                // logged and passed on.
                throw se;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("exception occur, message= " + e.Message, false);
                // Other exceptions are converted with the requesting file's name attached.
                DortanexPhotoProException.throwDortanexException(e, requestingImageFileInfo.FileName, null);
            }
            finally
            {
                // Finalization runs before freeRequestImage, because freeRequestImage nulls
                // requestingImageFileInfo, which is passed here. Both run on every outcome of the
                // callback.
                m_mainProcess.finalizeEditImage(requestingImageFileInfo, false, param.clsAdjustmentParameters.usWindowID, E_FREE_DLL.E_FREE_DLL_FinalizeDLLMemory_SoftwareRenderingBorderColor);
                freeRequestImage();
                DortanexPhotoProUtility.Log("End", false);
            }
        }

        /// <summary>
        /// Disposing and nulling the parameters clears the busy marker, so getRequestImage can
        /// accept a new request. A repeated call finds null and only resets the file info.
        /// </summary>
        private void freeRequestImage()
        {
            if (requestingClassAdjustmentParameters != null)
            {
                requestingClassAdjustmentParameters.Dispose();
                requestingClassAdjustmentParameters = null;
            }
            requestingImageFileInfo = null;
        }

        /// <summary>
        /// BW process mode maps to MONOCHROME, and every other mode maps to COLOR.
        /// </summary>
        public bool isExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EProcessMode eProcessMode)
        {
            EmColor emColor = EmColor.COLOR;
            if (eProcessMode == EProcessMode.PROCESS_BW)
            {
                emColor = EmColor.MONOCHROME;
            }
            return m_fileIoManager.IsExistDNGPrivateDataImageByColorMode(imageFileInfo, emColor);
        }

        public bool isRunningGetRequestImage()
        {
            // Returns true from the start of a request until freeRequestImage runs.
            return requestingClassAdjustmentParameters != null;
        }

        public bool isEnableSenserRequestImage()
        {
            // Returns false while a review window is active, the first frame-check window form
            // exists, m_isPreliminary is set, or a request is running. Index 0 requires
            // frameCheckWindowInfoItemArray to hold at least one item.
            if (m_mainProcess.reviewWindowInfoManagement.lastActiveWindowNo != 0)
            {
                return false;
            }
            if (m_mainProcess.frameCheckWindowInfoManagement.frameCheckWindowInfoItemArray[0].FrameCheckWindowForm != null)
            {
                return false;
            }
            if (m_isPreliminary)
            {
                return false;
            }
            if (isRunningGetRequestImage())
            {
                return false;
            }
            return true;
        }

        #region TimeLapse

        private void initRequestProcessOrderCtrl()
        {
            // Slot 0 holds the first order and slot 1 the latest, as the eOldRpOrder and
            // eNewRpOrder properties read them. Both slots start as E_RP_ELSE_ORDER with fresh
            // parameter objects.
            m_stRpOrder[0].m_eRpOrder  = E_RPEventID.E_RP_ELSE_ORDER; // 最初は何もしない
            m_stRpOrder[0].m_OrderParam = new FuncImagePram();
            m_stRpOrder[1].m_eRpOrder  = E_RPEventID.E_RP_ELSE_ORDER; // 最初は何もしない
            m_stRpOrder[1].m_OrderParam = new FuncImagePram();

            m_eRpFirstRetryDlgOrder = E_RPEventID.E_RP_ELSE_ORDER;

            this.bNewEditImage = false;
        }

        /// <summary>
        /// 渡すパラメータに新しい値が含まれているかどうか
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private bool isNeedToneCurveHistogramUpdate(E_RPEventID order)
        {
            // Four orders need an update: release yes and release no, and force update and cancel
            // recalc. Every other order returns false.
            switch (order)
            {
                case E_RPEventID.E_RP_RELEASE_YES:
                case E_RPEventID.E_RP_RELEASE_NO:
                    // State 1/2 しか来ないが、引き継いだ場合よる flag が変わるので、 switch 構成をとっている
                    return true;
                case E_RPEventID.E_RP_FORCE_UPDATE:
                case E_RPEventID.E_RP_CANCEL_RECALC:
                    // State 3/4
                    return true;
                default:
                    // State 1/2(について呼ばれた又は引き継いだ場合) or 変更なし
                    return false;
            }
        }


        /// <summary>
        /// State 5/6 のとき、旧パラメータから引き継いだ場合(利用されている)は旧パラメータの flag を使用して記憶(重要)する。
        /// </summary>
        /// <param name="order"></param>
        /// <param name="sourceParam"></param>
        /// <param name="isUseOld"></param>
        private void setNeedToneCurveHistogramUpdate(E_RPEventID order, FuncImagePram sourceParam, bool isUseOld = false)
        {
            // Order E_RP_FORCE_UPDATE yields true regardless of isUseOld. For any other unlisted
            // order with isUseOld true, slot 0's stored flag is inherited, so a true there still
            // gives true. The result is written to sourceParam and to slot 1 when each is
            // non-null.
            bool useNow = isNeedToneCurveHistogramUpdate(order); // 実際にUpdateが必要な場合はこの判定で良い
            if ( ! useNow && isUseOld && m_stRpOrder[0].m_OrderParam != null )
            {
                // 旧情報を引き継いだ場合
                useNow = m_stRpOrder[0].m_OrderParam.bNeedToneCurveHistogramUpdate;
            }

            if ( sourceParam != null )
            {
                sourceParam.bNeedToneCurveHistogramUpdate = useNow; // sourceParam は TimeLapse.requestImage の呼び出し元が New
            }

            if (m_stRpOrder[1].m_OrderParam != null)
            {
                m_stRpOrder[1].m_OrderParam.bNeedToneCurveHistogramUpdate = useNow;
            }
        }

        /// <summary>
        /// TimeLapse.requestImage呼び出し中Globalフラグをクリア
        /// </summary>
        public void clearNeedToneCurveHistogramUpdateFlag()
        {
            // Both slots are cleared, and null slot parameters are skipped.
            if ( m_stRpOrder[0].m_OrderParam != null )
            {
                m_stRpOrder[0].m_OrderParam.bNeedToneCurveHistogramUpdate = false;
            }

            if ( m_stRpOrder[1].m_OrderParam != null )
            {
                m_stRpOrder[1].m_OrderParam.bNeedToneCurveHistogramUpdate = false;
            }
        }

        #endregion

        #endregion

        public event EventHandler FuncPrintImage_Load;
        public event EventHandler FuncBtnOkEnabledTrue;

        #region リクエスト順管理
        /// <summary>
        /// This property reads m_eRpFirstRetryDlgOrder, which initRequestProcessOrderCtrl resets to
        /// E_RP_ELSE_ORDER.
        /// </summary>
        public E_RPEventID eRpFirstRetryDlgOrder { get { return m_eRpFirstRetryDlgOrder; } }

        /// <summary>
        /// These are fixed codes for the engine exchange. progressBarCallBack returns the normal
        /// code, 0.
        /// </summary>
        public int iApp2DllCancelID { get { return 1; } }
        public int iApp2DllNormalID { get { return 0; } }
        public int iDll2AppCancelDoneID { get { return 65535; } } // -1

        // 変更依頼処理中かどうか output用
        public object oProcessingFrom { get { return m_stRpOrder[1].m_OrderParam.RevForm; } }

        // 最初のリクエストを行ったオーダー
        public E_RPEventID eOldRpOrder { get { return m_stRpOrder[0].m_eRpOrder; } }
        // 最後のリクエストを行ったオーダー
        public E_RPEventID eNewRpOrder { get { return m_stRpOrder[1].m_eRpOrder; } }

        /// <summary>
        /// initRequestProcessOrderCtrl resets this to false.
        /// </summary>
        public bool bNewEditImage { get; set; }

        #endregion

    }

}
