/*
 * Renders a single requested image outside the review windows, and provides the helpers around it.
 * getRequestImage builds a fresh adjustment-parameter set from preferences, file tags, a one-entry
 * dummy IFD used for size calculation, and the file's color space, then passes it to getEditImage
 * together with progressBarCallBack and imageEditEndCallBack. The end callback frees native
 * blocks, may write an RSWAV thumbnail, finalizes the engine and clears the request. The field
 * requestingClassAdjustmentParameters also serves as the busy marker: getRequestImage refuses to
 * start while it is set, isRunningGetRequestImage reports it, and freeRequestImage clears it. The
 * other members handle window-ID changes and field-present masks for DNG parameters, read
 * thumbnails, and write error reports through logOut.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using System.Drawing;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using System.IO;
using System.Windows.Media;
using PhotoProSource.C_SHARP.Main.XmpPrivateData;
using System.Windows.Automation.Peers;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// Updates engine state when the window ID in the incoming parameters differs from the last
        /// processed one. A change to a nonzero ID releases engine data tied to the previous window
        /// and flags the window-status field. A zero ID leaves m_usLastProcessedWindowID and every
        /// flag as they were. When the ID is unchanged, the window-status flag is cleared for the
        /// four developer designations checked below.
        /// </summary>
        private void UpdateLastProcessedWindowID(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo, uint uiX3FileVersion, string sCammodel, ulong ulProcessVersion)
        {
            if (this.m_usLastProcessedWindowID != clsAdjustmentParameters.usWindowID && clsAdjustmentParameters.usWindowID != 0)
            {
                DortanexPhotoProUtility.Log("usWindowID change from:" + this.m_usLastProcessedWindowID + " to:" +clsAdjustmentParameters.usWindowID + " So call freeDLLMemory()");

                // 現在のDLLのバージョン情報を取得とArrangeImageを行ったDLLのバージョン情報を取得
                ClassDllCapabilityData crtClassDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(this.clsDllCapabilityDataList, uiX3FileVersion, sCammodel, ulProcessVersion, getCamFWVersion(fileInfo), fileInfo.getImageLimitStatus());
                // Looks up the capability entry of the window processed before this one. It may be
                // null, which the next check allows for.
                ClassDllCapabilityData callArrangeImageClassDllCapabilityData = getCapabilityClassFromWindowID(this.m_usLastProcessedWindowID);
                // The full release is done only when the whole 64-bit process version lies in
                // [0x0003000000000000, 0xFFFE000000000000). For example, 0x0003000100000000
                // qualifies, while 0x0002FFFF00000000 and 0xFFFE000000000000 do not.
                if (callArrangeImageClassDllCapabilityData != null && 0x0003000000000000UL <= callArrangeImageClassDllCapabilityData.ulProcessVersion && callArrangeImageClassDllCapabilityData.ulProcessVersion < 0xFFFE000000000000UL)
                {
                    finalizeEditImageMain(callArrangeImageClassDllCapabilityData, false, m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_ALL);
                }
                // Both release calls pass the previous window ID, so they act on the old window.
                // This second call uses the capability chosen for the current file, frees only
                // parameter data, and runs whether or not the full release above took place.
                finalizeEditImageMain(crtClassDllCapabilityData, false, m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_PARAMETER);
                // getIsColorModeNeedUpdate treats this flag as requiring a color-mode update.
                SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eSpp2WindowStatus);

                // Updated only after the release calls, because they read
                // m_usLastProcessedWindowID and would otherwise target the new window.
                this.m_usLastProcessedWindowID = clsAdjustmentParameters.usWindowID;
            }
            else if (this.m_usLastProcessedWindowID == clsAdjustmentParameters.usWindowID)
            {
                // For the advanced-raw DNG designation and the Camera Raw and Lightroom openings,
                // the window-status flag is removed whether or not it was set. Other designations
                // keep whatever flag they carry.
                if (clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_ADJUSTMENT_PARAMETERS.ADJUSTMENT_PARAMETERS_FOR_DNG_ADVANCED_RAW_OPENING ||
                    clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_APPLICATION.ADOBE_CAMERARAW_RAW_OPENING ||
                    clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_APPLICATION.LIGHTROOM_RAW_OPENING ||
                    clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_APPLICATION.LIGHTROOM_DNG_OPENING)
                {
                    SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eSpp2WindowStatus);
                }
            }
        }

        /// <summary>
        /// SetAdjustmentParameterPtrメソッド
        /// ポインタ引き継ぎ処理が必要かチェックを行い、　ポインタ引き継ぎ処理
        /// </summary>
        /// <param name="clsAdjustmentParameters">今回のAdjustmentParameters</param>
        private void SetAdjustmentParametersPtr(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo, uint dngMakerNoteOffset, IntPtr cpDngMakerNote, uint dngRawDataOffset, IntPtr cpDngRawData)
        {
            // Both branches require all four incoming values to be set: offsets above zero and
            // pointers non-null. The first branch covers parameters that hold none of the four
            // yet; the second covers parameters that differ in any of the four. If any incoming
            // value is zero, or all four already match, nothing changes. Only pointer values are
            // assigned; the memory behind them is not duplicated.
            if (dngMakerNoteOffset > 0
            && cpDngMakerNote != IntPtr.Zero
            && dngRawDataOffset > 0
            && cpDngRawData != IntPtr.Zero
            && clsAdjustmentParameters.uiMakerNoteOffset == 0
            && clsAdjustmentParameters.pMakerNoteData == IntPtr.Zero
            && clsAdjustmentParameters.uiRawIFDOffset == 0
            && clsAdjustmentParameters.pRawIFDData == IntPtr.Zero)
            {
                // 今回情報に今までの値を引き継ぐ
                clsAdjustmentParameters.uiMakerNoteOffset = dngMakerNoteOffset;
                clsAdjustmentParameters.pMakerNoteData = cpDngMakerNote;
                clsAdjustmentParameters.uiRawIFDOffset = dngRawDataOffset;
                clsAdjustmentParameters.pRawIFDData = cpDngRawData;
            }
            else if (dngMakerNoteOffset > 0
            && cpDngMakerNote != IntPtr.Zero
            && dngRawDataOffset > 0
            && cpDngRawData != IntPtr.Zero
            && (clsAdjustmentParameters.uiMakerNoteOffset != dngMakerNoteOffset
            || clsAdjustmentParameters.pMakerNoteData != cpDngMakerNote
            || clsAdjustmentParameters.uiRawIFDOffset != dngRawDataOffset
            || clsAdjustmentParameters.pRawIFDData != cpDngRawData))
            {
               
                // 今回情報に今までの値を引き継ぐ
                clsAdjustmentParameters.uiMakerNoteOffset = dngMakerNoteOffset;
                clsAdjustmentParameters.pMakerNoteData = cpDngMakerNote;
                clsAdjustmentParameters.uiRawIFDOffset = dngRawDataOffset;
                clsAdjustmentParameters.pRawIFDData = cpDngRawData;
            }
        }

        /// <summary>
        /// getEditImage用のIsColorModeNeedUpdate
        /// </summary>
        private bool getIsColorModeNeedUpdate(FuncImagePram param, ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo)
        {
            // Starts from the color-mode flag of the parameters carried in param. The designation
            // check below reads the separate clsAdjustmentParameters argument instead.
            bool isNeedUpdate = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.eColorMode);
            
            if (SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.eSpp2WindowStatus))
            {
                isNeedUpdate = true;
            }
            // The Lightroom raw and DNG designations override both earlier checks. For example,
            // with eColorMode flagged and a window change marked, the result is still false for
            // LIGHTROOM_DNG_OPENING.
            if (clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_APPLICATION.LIGHTROOM_RAW_OPENING || clsAdjustmentParameters.uiDevelopingDesignation == (uint)EDEVELOPING_APPLICATION.LIGHTROOM_DNG_OPENING)
            {
                isNeedUpdate = false;
            }

            return isNeedUpdate;
        }
        /**
         *   DNGの情報でポインタＮＵＬＬになっている
         *   ブロックを全部ＯＮにしてから、ＯＦＦにする
         *
         * */
        private void SetONAllFieldPresents(ClassAdjustmentParameters clsAdjustmentParameters)
        {

            // Overwrites the six live masks with their Org copies, discarding any flag set or
            // cleared since those copies were taken.
            clsAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
            clsAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
            clsAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
            clsAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
            clsAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
            clsAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;
        }

        /// <summary>
        /// Prepares the auto-adjustment copy in param for DNG, linear DNG and CinemaDNG files.
        /// Every other file type returns at once with nothing changed. Either way, the result is
        /// ADJUSTMENTNOTICE_NORMAL.
        /// </summary>
        private int getAutoAdjustParam_1St_ForDNG(ImageFileInfo fileInfo, uint uiImageDataType, ref ClassAdjustmentParameters clsAdjustmentParameters, IntPtr cpInputImage, ref FuncImagePram param, funcPtrPercentage funcProgressBarCallBack, IntPtr objData)
        {
            DortanexPhotoProUtility.Log("Start");
            int returnValue = (int)EAdjustmentNotice.ADJUSTMENTNOTICE_NORMAL;
            switch (fileInfo.FileType)
            {
                case EmFileType.DNG:
                case EmFileType.DNG_LINEAR:
                case EmFileType.CRM_CINEMADNG:
                    // The sensor model defaults to the generic other-camera value. It is narrowed
                    // only when the first word of the UniqueCameraModel tag matches one of two
                    // class values; the other three words read into the array are not examined.
                    clsAdjustmentParameters.eSensorModel = ESensorModel.eESENSOR_MODEL_OTHER_CAMERA;
                    ushort[] uwClassUniqueModel = new ushort[4];
                    fileInfo.getTagValue(EmTagID.UniqueCameraModel_0xC614_CDUnique, ref uwClassUniqueModel);
                    if (uwClassUniqueModel[0] == (ushort)E_ClassUniqueModel.CLASS_UNIQUE_CAM_MODEL_DSC_FP)
                    {
                        clsAdjustmentParameters.eSensorModel = ESensorModel.eESENSOR_MODEL_DSC_FP;
                    }
                    else if (uwClassUniqueModel[0] == (ushort)E_ClassUniqueModel.CLASS_UNIQUE_CAM_MODEL_DSC_SD2)
                    {
                        clsAdjustmentParameters.eSensorModel = ESensorModel.eESENSOR_MODEL_DSC_SD2;   
                    }
                    break;
                default:
                    return returnValue;
            }


            // Later steps edit only this copy in param.m_clsAutoAdjustmentParameters. Apart from
            // the sensor model set above, the caller's parameters are left as they were.
            clsAdjustmentParameters.copy(ref param.m_clsAutoAdjustmentParameters);

            // The copy's masks come from the source's Org masks, so flag changes made to the
            // source after it was built do not carry over.
            param.m_clsAutoAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

            // If a review window is active and the copy names a different window, the copy is
            // retargeted to the active window and flagged as a window change.
            if (m_reviewWindowInfoManagement.lastActiveWindowNo != 0 && param.m_clsAutoAdjustmentParameters.usWindowID != (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo)
            {
                param.m_clsAutoAdjustmentParameters.usWindowID = (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo;
                SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.eSpp2WindowStatus);
            }

            // Each of these three checks clears a block's present flag when its data pointer is
            // null. After them, none of the three blocks is flagged without data behind it.
            if (param.m_clsAutoAdjustmentParameters.pCamfileData == IntPtr.Zero
                && SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eCam))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eCam);
            }

            if (param.m_clsAutoAdjustmentParameters.pImageUniqueID == IntPtr.Zero
                && SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eImageUniqueID))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eImageUniqueID);
            }

            if (param.m_clsAutoAdjustmentParameters.pLensProfileData == IntPtr.Zero
                && SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eLensProfile))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eLensProfile);
            }

            // Further mask adjustment is handed to resetFieldPresentsFromPROP, which receives the
            // copy by reference.
            resetFieldPresentsFromPROP(ref param.m_clsAutoAdjustmentParameters);

            // Cleared unconditionally, so the window-status flag set above does not remain in the
            // copy returned through param.
            SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eSpp2WindowStatus);
            DortanexPhotoProUtility.Log("End");

            return returnValue;
        }


        /// <summary>
        /// エラー情報をログファイルに書き込む
        /// </summary>
        /// <param name="errStr">エラーコード</param>
        public void logOut(string errStr)
        {
            // エラー文字列のnull判定
            if (errStr == null)
            {
                // A null code writes no report at all, while an empty code is replaced by
                // ERROR_CODE_C_15.
                return;
            }

            // 空の場合は既定のエラーコードを設定
            if (errStr == "")
            {
                errStr = ERROR_CODE_C_15;
            }
            // 現在実行中のバージョンを取得
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();//実行中のアセンブリ（実行ファイル）に関する情報の取得
            // The report is built in this order: assembly version, one ProcessVersion line per
            // capability entry, timestamp, the file of each review window that has one, private
            // memory, error code, then the stack trace.
            System.Version myVersion = myAssembly.GetName().Version;//バージョンの取得
            string sVERSION = myVersion.ToString();

            // 現在プロセスの使用メモリ値を取得
            System.Diagnostics.Process curProcess = System.Diagnostics.Process.GetCurrentProcess();
            // Refresh discards cached process data so the memory figure read next is current.
            curProcess.Refresh();
            // Bytes are divided by 1,000,000 and truncated, giving decimal megabytes. For example,
            // 250,400,000 bytes is reported as 250MB.
            long lMemoryUsed = curProcess.PrivateMemorySize64 / (1000 * 1000);
            string sMemoryUsed = lMemoryUsed.ToString();
            curProcess.Dispose();

            // 現在日時を取得
            DateTime curTime = DateTime.Now;
            // Second-level precision; the same string names the report file, so a second report
            // written within the same second replaces the first.
            string sCURTIME = curTime.ToString("yyyyMMdd_HHmmss");

            // Both strings start null, and += treats null as empty. With no capability entries,
            // sProcessVersion stays null and adds nothing to the report.
            string sProcessVersion = null;
            string sX3FileVersion = null;
            //処理版数の取得
            foreach (ClassDllCapabilityData data in this.m_clsDllCapabilityDataList)
            {
                sProcessVersion += "ProcessVersion:";
                // The 64-bit version is printed as 16 lowercase hex digits and reported as four
                // dot-separated groups of four. Each group is parsed as a decimal integer to drop
                // leading zeros, so 0x0003000100020000 becomes ProcessVersion:3.1.2.0.
                sX3FileVersion = data.ulProcessVersion.ToString("x16");
                string strTag = sX3FileVersion.Substring(0, 4);
                // In the first group, an f of either case is appended as written. For every group,
                // a hex letter also makes TryParse fail, so a group such as fffe is appended
                // unchanged.
                if (strTag.Contains("F") || strTag.Contains("f"))
                {
                    sProcessVersion += strTag;
                }
                else
                {
                    try
                    {
                        int iTag = 0;
                        bool isSuccess = Int32.TryParse(strTag, out iTag);
                        if (isSuccess)
                        {
                            sProcessVersion += iTag.ToString();
                        }
                        else
                        {
                            sProcessVersion += strTag;
                        }
                    }
                    catch
                    {
                        sProcessVersion += strTag;
                    }
                }
                // The second, third and fourth groups follow the same rules; for example, 0010
                // becomes 10.
                strTag = sX3FileVersion.Substring(4, 4);
                if (strTag.Contains("F"))
                {
                    sProcessVersion += "." + strTag;
                }
                else
                {
                    try
                    {
                        int iTag = 0;
                        bool isSuccess = Int32.TryParse(strTag, out iTag);
                        if (isSuccess)
                        {
                            sProcessVersion += "." + iTag.ToString();
                        }
                        else
                        {
                            sProcessVersion += "." + strTag;
                        }
                    }
                    catch
                    {
                        sProcessVersion += "." + strTag;
                    }
                }
                strTag = sX3FileVersion.Substring(8, 4);
                if (strTag.Contains("F"))
                {
                    sProcessVersion += "." + strTag;
                }
                else
                {
                    try
                    {
                        int iTag = 0;
                        bool isSuccess = Int32.TryParse(strTag, out iTag);
                        if (isSuccess)
                        {
                            sProcessVersion += "." + iTag.ToString();
                        }
                        else
                        {
                            sProcessVersion += "." + strTag;
                        }
                    }
                    catch
                    {
                        sProcessVersion += "." + strTag;
                    }
                }
                strTag = sX3FileVersion.Substring(12, 4);
                if (strTag.Contains("F"))
                {
                    sProcessVersion += "." + strTag;
                }
                else
                {
                    try
                    {
                        int iTag = 0;
                        bool isSuccess = Int32.TryParse(strTag, out iTag);
                        if (isSuccess)
                        {
                            sProcessVersion += "." + iTag.ToString();
                        }
                        else
                        {
                            sProcessVersion += "." + strTag;
                        }
                    }
                    catch
                    {
                        sProcessVersion += "." + strTag;
                    }
                }

                sProcessVersion += "\r\n";
            }
            // 処理ファイル名の取得
            string sProcessFile = null;
            // Review windows without a file name are skipped, so sProcessFile stays null when no
            // window has one.
            foreach (ReviewWindowInfoItem reviewWindowInfoItem in this.m_reviewWindowInfoManagement.reviewWindowInfoItemArray)
            {
                if (reviewWindowInfoItem.strFileName != null)
                {
                    sProcessFile += "FilePath:";
                    sProcessFile += reviewWindowInfoItem.strFileName;
                    sProcessFile += "\r\n";
                }
            }

            //スタックトレースの取得
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
            // StackTrace(true) includes file and line data and starts at the current method, so
            // the first frame listed is normally logOut itself.
            System.Diagnostics.StackFrame[] sfames = st.GetFrames();
            string mesStackTrace = "StackTrace:\r\n";
            int i = 1;
            foreach (System.Diagnostics.StackFrame sf in sfames)
            {
                //情報の取得
                string fileName = sf.GetFileName();
                string lineNumber = sf.GetFileLineNumber().ToString();
                string methodName = sf.GetMethod().Name;
                string classname = sf.GetMethod().ReflectedType.Name;
                // Frames are numbered from 1 and right-aligned in three columns, for example "  1:
                // ".
                mesStackTrace += "\t" + i.ToString().PadLeft(3) + ": ";
                i++;
                if (fileName != null)
                {
                    mesStackTrace += fileName;
                }
                // File name and line are added only when available. For frames without symbol
                // data, GetFileName returns null and GetFileLineNumber returns 0, leaving only
                // class::method.
                if (lineNumber != "0")
                {
                    mesStackTrace += "(" + lineNumber + ") :";
                }
                mesStackTrace += classname + "::" + methodName + "\r\n";
            }


            // 出力ファイルの内容になる文字列を取得
            string text = "APP Version:"
                + sVERSION
                + "\r\n"
                + sProcessVersion
                + "Date:"
                + sCURTIME
                + "\r\n"
                + sProcessFile
                + "Process Memory:"
                + sMemoryUsed
                + "MB\r\n"
                + "Error code:"
                + errStr
                + "\r\n";

            //スタックトレースを出力ファイルの内容に追加
            text += mesStackTrace;

            // ログ出力先ディレクトリ（LocalApplicationData配下）へのパスを格納
            string exePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // m_logOutPath is appended with no separator added, so any separator between the
            // folders must come from m_logOutPath itself.
            exePath += this.m_logOutPath;
            exePath += "\\Log";
            // ログ出力先ディレクトリが無ければ作成
            if (!Directory.Exists(exePath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(exePath);
            }
            // ログ出力先ファイルまでのパスを取得
            string path = string.Format(exePath + "\\SPP_Log_{0}.txt", sCURTIME);
            // エラー情報をファイルに出力
            try
            {
                System.IO.File.WriteAllText(path, text);
            }
            catch (Exception)
            {
                //ファイル書き込み時に失敗しても処理はそのまま継続
            }
        }
        /// <summary>
        /// Renders the given file through the engine at the requested width and height. Returns -1
        /// at once if a request is already in progress; otherwise it returns getEditImage's status.
        /// Engine exceptions propagate, and other exceptions are converted through
        /// throwDortanexException. Any nonzero status writes an error report, and
        /// requestingImageFileInfo is null on every exit.
        /// </summary>
        public int getRequestImage(
            ImageFileInfo imageFileInfo, 
            ushort imageWidth,
            ushort imageHeight)
        {
            int returnStatus = 0;
            string errStr = ERROR_CODE_C_14;
            // The parameter object is the busy marker. It is set just below and cleared by
            // freeRequestImage, either on failure here or from imageEditEndCallBack.
            if (requestingClassAdjustmentParameters != null)
            {
                return -1;
            }
            DortanexPhotoProUtility.Log("get image start");
            try
            {
                this.requestingImageFileInfo = imageFileInfo;
                // One fresh parameter set per request. Preferences, the black-and-white tag,
                // first-generation defaults and the size calculation all write into this object
                // before getEditImage receives it.
                this.requestingClassAdjustmentParameters = new ClassAdjustmentParameters();
                AdjustmentParametersIF fif = new AdjustmentParametersIF(imageFileInfo);
                
                EmFilterMode filterMode = EmFilterMode.eBAYER_ADVANCED_RAW;
                setAdjustParametersFromSetting(this.requestingClassAdjustmentParameters);

                uint x3BwValue = 0;
                bool isModeBlackWhite;
                // Only the boolean result chooses monochrome or color processing; nothing after
                // this reads x3BwValue.
                isModeBlackWhite = FileIOUtility.getFileTag_BwValue(imageFileInfo, ref x3BwValue);

                if (isModeBlackWhite)
                {
                    this.requestingClassAdjustmentParameters.eProcessMode = EProcessMode.MODE_BLACK_AND_WHITE;
                }
                else
                {
                    this.requestingClassAdjustmentParameters.eProcessMode = EProcessMode.PROCESS_COLOR;
                }

                m_mainProcess.getAdjustmentParametersFirstGeneration(
                    filterMode,
                    0,
                    string.Empty,
                    fif,
                    ref this.requestingClassAdjustmentParameters);

                
                // D240緊急対応 SPPLECOMP-542 画像サイズ計算のため、ダミーIFDを生成
                Ifd dummyIfd = createIfdForCalcrateImageSize();
                // D240緊急対応 SPPLECOMP-542 ここまで

                // D240緊急対応 SPPLECOMP-542　画像サイズの計算要求、ダミーのIFDを引数にする。
                calculateImageSaveSize(dummyIfd, imageFileInfo, ref this.requestingClassAdjustmentParameters);
                // D240緊急対応 SPPLECOMP-542 ここまで
                this.requestingClassAdjustmentParameters.uiDevelopingDesignation = (uint)EDEVELOPING_APPLICATION.PHOTOPRO_ASL_RAW_CONVERSION;
                // The designation is ASL raw conversion, and the color space comes from the file's
                // camera color-mode tag, with sRGB as the fallback.
                this.requestingClassAdjustmentParameters.eColorSpace = getColorSpace(imageFileInfo);

                // No original image, lens info or input rectangle is supplied: both pointers are
                // zero and the rectangle is all zeros.
                IntPtr originalImage = IntPtr.Zero;
                IntPtr lensInfo = IntPtr.Zero;
                stRECT rect;
                rect.left = 0;
                rect.top = 0;
                rect.right = 0;
                rect.bottom = 0;
                // These assignments come after calculateImageSaveSize, so getEditImage receives
                // the caller's width and height in usWidth and usHeight.
                this.requestingClassAdjustmentParameters.usWidth = imageWidth;
                this.requestingClassAdjustmentParameters.usHeight = imageHeight;
                returnStatus = m_mainProcess.getEditImage(
                    E_RPEventID.ASL_RAW_CONVERSION_FROM_SYSINF, //SPP2-192
                    requestingClassAdjustmentParameters, 
                    imageFileInfo,
                    new funcPtrPercentage(progressBarCallBack),
                    IntPtr.Zero,
                    new funcImageEditEndPtr(this.imageEditEndCallBack),
                    originalImage,
                    lensInfo,
                    rect,
                    this);
                //SPP2-175対応
                if (returnStatus != 0)
                {
                    // The state is freed here, but the finally block still runs, logging and
                    // writing the error report before the status is returned.
                    DortanexPhotoProUtility.Log("getEditImage return error, returnStatus:" + returnStatus);
                    freeRequestImage();
                    return returnStatus;
                }
            }
            catch (DortanexPhotoProException e)
            {
                DortanexPhotoProUtility.Log("DortanexPhotoProException occurred msg:" + e.Message);
                freeRequestImage();
                returnStatus = -1;
                // returnStatus is set to -1 before rethrowing so the finally block writes an error
                // report.
                throw;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message);
                freeRequestImage();
                returnStatus = -1;
                // Non-engine exceptions are converted through throwDortanexException using
                // ERROR_CODE_C_14.
                DortanexPhotoProException.throwDortanexException(e, ref errStr);
            }
            finally
            {
                DortanexPhotoProUtility.Log("get image end : returnStatus=" + returnStatus);
                if (returnStatus != 0)
                {
                    logOut(errStr);
                }
                // Cleared on every exit; on the failure paths, freeRequestImage has already done
                // the same.
                this.requestingImageFileInfo = null;
            }
            return returnStatus;
        }

        /// <summary>
        /// Maps two preferences into the parameters. For binning, only a stored 0 selects image
        /// quality; a missing setting or any other value selects speed. For the GPU, only a stored
        /// 0 turns processing off; a missing setting or any other value turns it on.
        /// </summary>
        private void setAdjustParametersFromSetting(ClassAdjustmentParameters requestingClassAdjustmentParameters)
        {
            if (Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/Binning") != null)
            {
                if (Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileIntValue("Preference/Binning") == 0)
                {
                    requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.PRIORITY_IMAGE_QUALITY;
                }
                else
                {
                    requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.PRIORITY_SPEED;
                }

            }
            else
            {
                // 設定名が存在しない場合
                requestingClassAdjustmentParameters.eBinningSetting = EBinningSettingParameters.PRIORITY_SPEED;
            }

            if (Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/GPU") == null
                || Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileIntValue("Preference/GPU") != 0)
            {
                requestingClassAdjustmentParameters.bGPUProcessing = true;
                // Any GPU-card block already held is released with FreeHGlobal and the field
                // zeroed before a new one is fetched, so a reused parameter object does not keep
                // the earlier block.
                if (requestingClassAdjustmentParameters.stSavedGPUCard != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(requestingClassAdjustmentParameters.stSavedGPUCard);
                    requestingClassAdjustmentParameters.stSavedGPUCard = IntPtr.Zero;
                }
                requestingClassAdjustmentParameters.stSavedGPUCard = this.m_mainProcess.getGPUCardStructre();
            }
            else
            {
                requestingClassAdjustmentParameters.bGPUProcessing = false;
                // With the GPU off, any held block is released and the field is left zero.
                if (requestingClassAdjustmentParameters.stSavedGPUCard != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(requestingClassAdjustmentParameters.stSavedGPUCard);
                    requestingClassAdjustmentParameters.stSavedGPUCard = IntPtr.Zero;
                }
            }
        }

        //D240緊急対応 SPPLECOMP-542　画像サイズ計算には非圧縮情報のw、hしか使わないため、
        //ダミーのIFDを作る形にする。
        private Ifd createIfdForCalcrateImageSize()
        {
            // The resulting IFD holds exactly one entry: PixelOrder as a single Int32 with the
            // value 0.
            Ifd ifd = new Ifd();
            int storagePixelOrder = 0; // movePixelOrderTagFromSourceToGuest に合わせてInt32がキャストされる
            IfdEntry entry = new IfdEntry();
            entry.count = 1;
            entry.fieldType = EmFieldType.Int32;
            entry.tagId = (uint)EmInnerTagID.PixelOrder;
            entry.Value.Add(storagePixelOrder);
            ifd.addEntry(entry);
            return ifd;
        }

        private E_COLOR_SPACE getColorSpace(ImageFileInfo imageFileInfo)
        {
            // The tag text must match exactly, including case. An empty tag, or any text other
            // than the five names, yields sRGB; for example, "AdobeRGB(1998)" gives the Adobe
            // space but "adobergb(1998)" gives sRGB.
            E_COLOR_SPACE colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;

            string propValue = string.Empty;
            imageFileInfo.getTagValue(EmTagID.ColorMode_0x1007_Camera, ref propValue);
            if (propValue != "")
            {
                switch (propValue)
                {
                    case "sRGB":
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                    case "AppleRGB":
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_APPLERGB;
                        break;
                    case "AdobeRGB(1998)":
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ADOBERGB;
                        break;
                    case "Colormatch RGB":
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_COLORMATCH;
                        break;
                    case "ROMM RGB":
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ROMMRGB;
                        break;
                    default:
                        colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                }
            }
            else
            {
                colorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
            }
            return colorSpace;
        }

        private int progressBarCallBack(int iPercentage, IntPtr objData)
        {
            // Returns m_mainProcess.iApp2DllNormalID on every call, whatever the percentage or
            // object data.
            int returnStatus = m_mainProcess.iApp2DllNormalID;
            return returnStatus;
        }
        /// <summary>
        /// Completion handler passed to getEditImage. Only the two normal-finish statuses are
        /// accepted; any other status raises ERROR_DCRAW_UNIDENTIFIED_PROBLEM. Whatever the
        /// outcome, the finally block finalizes the engine with a full release for the parameters'
        /// window and calls freeRequestImage, which clears the busy marker so another request can
        /// start.
        /// </summary>
        private void imageEditEndCallBack(IntPtr cpInputImage, IntPtr cpLensInfo, Bitmap bmOutputImage, stRECT rcInputImagePixel, IntPtr cpCamFile, int returnStatus, FuncImagePram param)
        {
            try
            {
                DortanexPhotoProUtility.Log("Start, returnStatus=" + returnStatus);
                switch (returnStatus)
                {
                    case (int)EApp2DllNormalID.APP2_DLL_NORMAL_FINISH:
                    case (int)EApp2DllNormalID.APP2_DLL_NORMAL_FINISH_FILLLIGHT_FALLBACK:
                        if (IntPtr.Zero != cpInputImage)
                        {
                            // For a non-null input image, the initial surface is handed back to
                            // m_mainProcess rather than freed here.
                            m_mainProcess.returnInitialSurface();
                        }

                        if (IntPtr.Zero != cpLensInfo)
                        {
                            // Lens info and camera-file data are global-heap blocks, released here
                            // with FreeHGlobal only on a normal finish.
                            Marshal.FreeHGlobal(cpLensInfo);
                            cpLensInfo = IntPtr.Zero;
                        }

                        if (IntPtr.Zero != cpCamFile)
                        {
                            Marshal.FreeHGlobal(cpCamFile);
                            cpCamFile = IntPtr.Zero;
                        }
                        // The thumbnail is written only on the plain finish, not the fill-light
                        // fallback, and only when a bitmap exists and the requested file is RSWAV.
                        if (returnStatus == (int)EApp2DllNormalID.APP2_DLL_NORMAL_FINISH &&
                            bmOutputImage != null && this.requestingImageFileInfo.FileType == EmFileType.RSWAV)
                        {
                            this.m_fileIoManager.writeThumbnail(this.requestingImageFileInfo, bmOutputImage);
                        }
                        break;
                    default:
                        throw new DortanexPhotoProException(E_ErrMsgID.ERROR_DCRAW_UNIDENTIFIED_PROBLEM);
                }
            }
            catch (DortanexPhotoProException e)
            {
                DortanexPhotoProUtility.Log("DortanexPhotoProException occur, message= " + e.Message);
                // throw e rethrows the same exception object but resets its stack trace to this
                // point.
                throw e;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("exception occur, message= " + e.Message);
                // Other exceptions are converted using the requested file's name.
                DortanexPhotoProException.throwDortanexException(e, requestingImageFileInfo.FileName, null);
            }
            finally
            {
                // Runs after any throw above, so the engine release and request cleanup happen on
                // success and failure alike. It reads requestingImageFileInfo before
                // freeRequestImage clears it.
                m_mainProcess.finalizeEditImage(requestingImageFileInfo, false, param.clsAdjustmentParameters.usWindowID, E_FREE_DLL.E_FREE_DLL_ALL);
                freeRequestImage();
                DortanexPhotoProUtility.Log("End");
            }
        }

        /// <summary>
        /// imageEditEndCallBack内で処理を停止する時、処理中のリソースをすべて開放する
        /// </summary>
        private void freeRequestImage()
        {
            // Disposes and drops the parameter set, then drops the file info. A second call skips
            // Dispose because of the null check and only clears the file info again.
            if (this.requestingClassAdjustmentParameters != null)
            {
                requestingClassAdjustmentParameters.Dispose();
                this.requestingClassAdjustmentParameters = null;
            }
            requestingImageFileInfo = null;
        }

        public bool isExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EProcessMode eProcessMode)
        {
            // Any mode other than black-and-white is looked up as Color.
            EmColor emColor = EmColor.Color;
            if (eProcessMode == EProcessMode.MODE_BLACK_AND_WHITE)
            {
                emColor = EmColor.BlackWhite;
            }

            bool result = this.m_fileIoManager.IsExistDNGPrivateDataImageByColorMode(imageFileInfo, emColor);
            return result;
        }

        public bool isRunningGetRequestImage()
        {
            // True from the start of getRequestImage until freeRequestImage runs.
            return this.requestingClassAdjustmentParameters != null;
        }

        /// <summary>
        /// センサーリクエストイメージが可能かを返す
        /// </summary>
        public bool isEnableSenserRequestImage()
        {
            // レビュー画面判定
            if (this.m_mainProcess.reviewWindowInfoManagement.lastActiveWindowNo != 0)
            {
                // A nonzero lastActiveWindowNo means a review window is active, which rules out a
                // sensor request.
                return false;
            }

            // フレームチェック画面判定
            if (this.m_mainProcess.frameCheckWindowInfoManagement.frameCheckWindowInfoItemArray[0].FrameCheckWindowForm != null)
            {
                // Only the first frame-check slot is examined.
                return false;
            }

            // 暫定画像表示判定
            if (this.m_isPreliminary)
            {
                return false;
            }

            // 外部IFでの生成中
            if (this.isRunningGetRequestImage())
            {
                // Blocks a new sensor request while getRequestImage still holds its parameters.
                return false;
            }

            // Reached only when no review window is active, frame-check slot 0 has no form, no
            // preliminary image is shown and no request is running.
            return true;
        }

        public int getThumbnailImage(string fileName, ref Image img, ImageFileInfo fileInfo)
        {
            int returnStatus = 0;
            // Both short overloads request full color and delegate. This one reads without an
            // index, and the next one passes targetIndex through.
            returnStatus = getThumbnailImage(fileName, EmColor.FullColor, ref img, fileInfo);
            return returnStatus;
        }

        public int getThumbnailImage(string fileName, ref Image img, ImageFileInfo fileInfo, int targetIndex)
        {
            int returnStatus = 0;
            returnStatus = getThumbnailImage(fileName, EmColor.FullColor, ref img, fileInfo, targetIndex);
            return returnStatus;
        }

        public int getThumbnailImage(string fileName, EmColor color, ref Image img, ImageFileInfo fileInfo)
        {
            int returnStatus = 0;
            EmReturn ret = EmReturn.EM_RETURN_SUCCESS;
            try
            {
                // A new FileIOManager is created for each read instead of using m_fileIoManager.
                Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager fileIOManager = new Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager(true);
                ret = fileIOManager.readThumbnail(fileName, color, ref img, fileInfo);
                fileIOManager = null;
                // The outcome is decided by whether img was set: null gives -1, and the finally
                // block then writes an error report with ERROR_CODE_C_14.
                if (img == null)
                {
                    returnStatus = -1;
                }
            }
            catch (DortanexPhotoProException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions are converted with the file name. On any exception path
                // returnStatus is still 0, so no error report is written.
                DortanexPhotoProException.throwDortanexException(e, fileName);
            }
            finally
            {
                if (returnStatus != 0)
                {
                    logOut(ERROR_CODE_C_14);
                }
            }
            return returnStatus;
        }

        /// <summary>
        /// Same flow as the overload above, but targetIndex is forwarded to readThumbnail.
        /// </summary>
        public int getThumbnailImage(string fileName, EmColor color, ref Image img, ImageFileInfo fileInfo, int targetIndex)
        {
            int returnStatus = 0;
            EmReturn ret = EmReturn.EM_RETURN_SUCCESS;
            try
            {
                Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager fileIOManager = new Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager(true);
                ret = fileIOManager.readThumbnail(fileName, color, ref img, fileInfo, targetIndex);
                fileIOManager = null;
                if (img == null)
                {
                    returnStatus = -1;
                }
            }
            catch (DortanexPhotoProException)
            {
                throw;
            }
            catch (Exception e)
            {
                DortanexPhotoProException.throwDortanexException(e, fileName);
            }
            finally
            {
                if (returnStatus != 0)
                {
                    logOut(ERROR_CODE_C_14);
                }
            }
            return returnStatus;
        }
    }
}
