/*
 * Part of MainProcess that moves adjustment data between the application and image files: it
 * stores a white-balance flag as an IFD entry, builds a 64-bit process version for each file type,
 * and writes adjustment parameters through m_fileIoManager. Saving always ends in
 * saveX3FAdjustmentParametersMain, which turns the parameters into an Ifd with one of two
 * converters, skips read-only files, and calls writeFileInfo. That method leaves its outcome in
 * the thread-static s_iSaveMainResult, which the batch entry point reads right after the call. The
 * public writers share one error pattern: they return 0 or -1, rethrow the application's own
 * exception, wrap any other exception, and log methodName whenever the result is not 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        #region GetHistoryFromImageFile

        /// <summary>
        /// Exifに書き込みます。(From FileInfo)
        /// </summary>
        /// <param name="fileinfo">読み込んだFileInfo</param>
        /// <param name="param">キャッシュファイルのparam</param>
        /// <param name="ifd">IFDエントリ</param>
        private void setWhiteBalanceExif(ImageFileInfo fileinfo, ClassAdjustmentParameters param, Ifd ifd)
        {
            // Starts at 0, so an X3F file whose preset is Custom keeps 0.
            ushort pReset = 0;           

            // Only an X3F file with parameters gets its value from the GUI preset: any preset but
            // Custom gives 1. Any other file type, or a null param, copies the value already
            // stored in the file.
            if ((null != param) && (EmFileType.FT_X3F == fileinfo.FileType))
            {
                if (EWhiteBalancePreset.Custom != param.eWhiteBalancePreset)
                {
                    pReset = 1;
                }
            }
            else
            {
                pReset = setWhiteBalanceExifFromFileInfo(fileinfo, ifd);
            }

            //WBの保存
            IfdEntry ifdEntry = new IfdEntry();

            // The entry holds a single SHORT, so count is 1 to match the one value added.
            ifdEntry.Value.Add(pReset);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.emSHORT;
            ifdEntry.tagId = (uint)EmTagID.SPECIAL_WhiteBalance;
            ifd.addEntry(ifdEntry);
        }
        /// <summary>
        /// Exifに書き込みます。
        /// </summary>
        /// <param name="fileinfo">FileInfo</param>
        /// <param name="ifd">ifd</param>
        /// <returns>WBの値</returns>
        private ushort setWhiteBalanceExifFromFileInfo(ImageFileInfo fileinfo, Ifd ifd)
        {
            // If the file has no such tag, 0 is returned, provided getTagValue leaves the ref
            // argument unchanged when the tag is missing.
            ushort pReset = 0;
            //WBの保存
            fileinfo.getTagValue(EmTagID.SPECIAL_WhiteBalance, ref pReset);

            return pReset;
        }
        #endregion

        #region SetImageHeaderInfo

        /// <summary>
        /// ヘッダインフォ（fileinfo＝ヘッダ、tagInfo＝データ）
        /// </summary>
        /// <param name="fileInfo">書き込む情報</param>
        /// <param name="tagInfo">書き込むデータ</param>
        public int setImageHeaderInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            int iRetVal = 0;
            // methodName goes to the error helper by ref and is then logged, so the logged text is
            // whatever that helper leaves in it.
            String methodName = ERROR_CODE_C_14;

            try
            {
                // A null file or tag set is a failure (-1), not an exception; nothing is written.
                if (null != fileInfo && null != tagInfo)
                {
                    if (m_fileIoManager.writeFileInfo(fileInfo, tagInfo) != EmReturn.EM_RET_NOERROR)
                    {
                        iRetVal = -1;
                    }
                }
                else
                {
                    iRetVal = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                // Exceptions of the application's own type pass straight up. Anything else is
                // wrapped by throwDortanexException after the return value is set to -1.
                throw e;
            }
            catch (Exception e)
            {
                iRetVal = -1;
                // The finally block runs whether or not this call throws, so the failure is still
                // logged.
                DortanexPhotoProException.throwDortanexException(e, ref methodName);
            }
            finally
            {
                if (iRetVal != 0)
                {
                    logOut(methodName);
                }
            }
            return iRetVal;
        }
        #endregion

        #region GetAdjustMentParamFromApp

        /// <summary>
        /// checkX3FFileVersion
        /// </summary>
        public void checkX3FFileVersion(ImageFileInfo fileInfo, ref string sCammodel, ref ulong ulProcessVersion, ref uint uiX3FileVersion)
        {
            if (null != fileInfo)
            {
                if (EmFileType.FT_X3F == fileInfo.FileType)
                {
                    // The version decides the route: below 0x00040000 the process version comes
                    // from the model and firmware lookup, otherwise straight from the file header.
                    uiX3FileVersion = fileInfo.version; ;
                    if (uiX3FileVersion < 0x00040000)
                    {
                        // The model tag comes first; if it is still null, the property section is
                        // searched for a CAMMODEL entry, and the model becomes "" if none is
                        // found, so the lookup below never gets null.
                        fileInfo.getTagValue(EmTagID.FTAG_CAMMODEL, ref sCammodel);

                        if (null == sCammodel)
                        {
                            bool bIsFind = false;
                            foreach (PropertySectionEntry entry in fileInfo.Property.entry)
                            {
                                if (entry.propName.Equals("CAMMODEL"))
                                {
                                    sCammodel = entry.propValue;
                                    bIsFind = true;
                                    break;
                                }
                            }
                            if (!bIsFind)
                            {
                                sCammodel = "";
                            }
                        }

                        string sCamFWVersion = getCamFWVersion(fileInfo);

                        // The header fields are not used on this route; the process version comes
                        // from the lookup with version, model and firmware string.
                        SelectDllCapabilityData.selectusProcessVersion(uiX3FileVersion, sCammodel, sCamFWVersion, ref ulProcessVersion);
                    }
                    else
                    {
                        sCammodel = "";
                        ulProcessVersion = 0;
                        // Each header part gets its own 16 bits, since 16 * 3 is evaluated before
                        // the shift. For example major 2, minor 1, revision 0, build 5 give (2 <<
                        // 48) + (1 << 32) + 5 = 0x0002000100000005, as long as each part fits in
                        // 16 bits.
                        ulProcessVersion = fileInfo.FileHeader.processMajorVersion * (1UL << 16 * 3);
                        ulProcessVersion += fileInfo.FileHeader.processMinorVersion * (1UL << 16 * 2);
                        ulProcessVersion += fileInfo.FileHeader.processRevision * (1UL << 16 * 1);
                        ulProcessVersion += fileInfo.FileHeader.processBuildVersion;
                    }
                }
                else if (EmFileType.FT_X3IV == fileInfo.FileType)
                {
                    // An X3IV file takes its version from the first entry of x3fDataList, so the
                    // list must hold at least one entry.
                    uiX3FileVersion = fileInfo.x3fDataList[0].version;
                    sCammodel = "";
                    ulProcessVersion = 0;
                    ulProcessVersion = fileInfo.FileHeader.processMajorVersion * (1UL << 16 * 3);
                    ulProcessVersion += fileInfo.FileHeader.processMinorVersion * (1UL << 16 * 2);
                    ulProcessVersion += fileInfo.FileHeader.processRevision * (1UL << 16 * 1);
                    ulProcessVersion += fileInfo.FileHeader.processBuildVersion;
                }
                else if (EmFileType.FT_X2ATP == fileInfo.FileType)
                {
                    // A fixed constant is used for this type; the same value is set for 8-bit JPEG
                    // below.
                    ulProcessVersion = 18446462598732840960;
                }
                else if (EmFileType.FT_DNG == fileInfo.FileType ||
                         EmFileType.FT_CR3 == fileInfo.FileType ||
                         EmFileType.FT_CR2 == fileInfo.FileType)
                {
                    ulProcessVersion = 0;
                    // The SDK version tag must hold exactly four values; if it is missing or of
                    // another length the version stays 0. For example values 1, 2, 3, 4 give
                    // 0x0001000200030004.
                    IfdEntry ifdEntry = fileInfo.fineIfdEntry(EmTagID.C91A_ADOBE_RAW_SDKVER);
                    if (null != ifdEntry && 4 == ifdEntry.Value.Count)
                    {
                        // Each value is unboxed as ushort before widening, so the stored elements
                        // must be ushort; another boxed type would throw InvalidCastException.
                        ulProcessVersion += (ulong)(ushort)ifdEntry.Value[0] << 48;
                        ulProcessVersion += (ulong)(ushort)ifdEntry.Value[1] << 32;
                        ulProcessVersion += (ulong)(ushort)ifdEntry.Value[2] << 16;
                        ulProcessVersion += (ushort)ifdEntry.Value[3];
                    }
                }
                else if (EmFileType.FT_JPEG == fileInfo.FileType)
                {
                    ushort bit = 0;
                    fileInfo.getTagValue(EmTagID.CANON_BitDepth, ref bit);
                    // Only bit depths 8 and 16 set a version; any other depth, or a missing tag,
                    // leaves ulProcessVersion as the caller passed it.
                    if (8 == bit)
                    {
                        ulProcessVersion = 18446462598732840960;
                    }
                    else if (16 == bit)
                    {
                        ulProcessVersion = 18446181123756130304;
                    }
                }
            }
        }
        #endregion

        #region SetAdjustMentParamBeforSaving

        /// <summary>
        /// gui画面パラメータx3pを書き込む
        /// </summary>
        /// <param name="fileInfo">使用するGUIのファイルフォーマット</param>
        /// <param name="clsAdjustmentParameters">書き込むパラメータ</param>
        public int setX3FAdjustmentParameters(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters)
        {
            int iRetVal = 0;
            String methodName = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    StructAdjustmentParametersFloat structAdjustmentParametersFloat = new StructAdjustmentParametersFloat();
                    Ifd ifdTag = new Ifd();
                    // Here the older float-struct converter is used for any file type except X3IV
                    // when the version is below 0x00040000, while saveX3FAdjustmentParametersMain
                    // also requires FT_X3F; all other files go through the raw converter, which
                    // also takes the file by ref.
                    if (fileInfo.version < 0x00040000 && EmFileType.FT_X3IV != fileInfo.FileType)
                    {
                        SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref structAdjustmentParametersFloat);
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecific(fileInfo, structAdjustmentParametersFloat, ref ifdTag);
                    }
                    else
                    {
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref fileInfo, clsAdjustmentParameters, ref ifdTag, m_fileIoManager);

                    }
                    //書き込み
                    if (m_fileIoManager.writeFileInfo(fileInfo, ifdTag) != EmReturn.EM_RET_NOERROR)
                    {
                        iRetVal = -1;
                    }
                }
                else
                {
                    iRetVal = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRetVal = -1;
                DortanexPhotoProException.throwDortanexException(e, ref methodName);
            }
            finally
            {
                if (iRetVal != 0)
                {
                    logOut(methodName);
                }
            }
            return iRetVal;
        }
        #endregion

        #region SaveAdjustMentParamAfterUsedGui

        /// <summary>
        /// 保存処理の結果（0：成功、-1：失敗）
        /// </summary>
        [ThreadStatic]
        private static int s_iSaveMainResult;

        /// <summary>
        /// バッチ保存でｘ3pに保存
        /// </summary>
        /// <param name="fileInfo">ファイルタイプ、書き込むファイルのパスを含む</param>
        /// <param name="clsAdjustmentParameters">調整するパラメータ</param>
        /// <returns>成功か失敗か</returns>
        public int saveX3FAdjustmentParametersBatch(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters)
        {
            int iRetVal = 0;
            // Failures in the main routine reach the caller as its result or as exceptions.
            saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);
            // This is the value saveX3FAdjustmentParametersMain stored in its finally block on
            // this thread. If that method throws, this line is never reached.
            iRetVal = s_iSaveMainResult;

            return iRetVal;
        }

        /// <summary>
        /// 即時保存でｘ3pに保存
        /// </summary>
        /// <param name="fileInfo">ファイルタイプ、書き込むファイルのパスを含む</param>
        /// <param name="clsAdjustmentParameters">調整するパラメータ</param>
        /// <returns>成功か失敗か</returns>
        private int saveX3FAdjustmentParametersRealtime(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters)
        {
            int iRetVal = 0;
            // rtWB keeps only the 0x10000000 bit of ulFieldPresents0, and rtOther the bits of
            // ulFieldPresents1 that lie in 0x3F03FFFF. For example, with ulFieldPresents0 =
            // 0x10000000 rtWB is nonzero and the save goes ahead.
            uint rtWB = (uint)clsAdjustmentParameters.ulFieldPresents0 & 0x10000000u;
            uint rtOther = (uint)clsAdjustmentParameters.ulFieldPresents1 & 0x3F03FFFFu;
            // "1 > x" on a uint means x == 0, so nothing is saved only when none of the selected
            // bits is set.
            if ((1 > rtWB)
                && (1 > rtOther))
            {
                return iRetVal;
            }

            // The result of the main routine is not read here; this method returns 0 whenever it
            // returns normally.
            saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);

            return iRetVal;
        }

        /// <summary>
        /// 保存処理
        /// </summary>
        /// <param name="fileInfo">ファイルタイプ、書き込むファイルのパスを含む</param>
        /// <param name="clsAdjustmentParameters">調整するパラメータ</param>
        public void saveX3FAdjustmentParametersMain(ImageFileInfo fileInfo,  ClassAdjustmentParameters clsAdjustmentParameters)
        {
            int iRetVal = 0;
            String methodName = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    StructAdjustmentParametersFloat structAdjustmentParametersFloat = new StructAdjustmentParametersFloat();
                    Ifd ifdTag = new Ifd();

                    // Only X3F files with a version below 0x00040000 use the float-struct
                    // conversion.
                    if ((EmFileType.FT_X3F == fileInfo.FileType) && 
                        fileInfo.version < 0x00040000)
                    {
                        SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref structAdjustmentParametersFloat);
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecific(fileInfo, structAdjustmentParametersFloat, ref ifdTag);
                    }
                    else
                    {
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref fileInfo, clsAdjustmentParameters, ref ifdTag, m_fileIoManager);
                    }

                    // check file read only
                    FileAttributes attributes = File.GetAttributes(fileInfo.FileName);

                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // A read-only file is skipped with iRetVal still 0, so the finally block
                        // records success (0) in s_iSaveMainResult.
                        return;
                    }

                    //書き込み
                    if (m_fileIoManager.writeFileInfo(fileInfo, ifdTag) != EmReturn.EM_RET_NOERROR)
                    {
                        iRetVal = -1;
                    }
                }
                else
                {
                    iRetVal = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRetVal = -1;
                DortanexPhotoProException.throwDortanexException(e, ref methodName);
            }
            finally
            {
                if (iRetVal != 0)
                {
                    logOut(methodName);
                }
                // Runs on every exit, including the early read-only return and the exception
                // paths, so the field always reflects the latest call on this thread.
                s_iSaveMainResult = iRetVal;
            }
        }
        #endregion

        #region UpDataX3FMultiSetsIFDByGroup

        /// <summary>
        /// gui画面保存パッチで指定文を書き込む
        /// </summary>
        /// <param name="fileInfo">使用するGUIのファイルフォーマット</param>
        /// <param name="clsAdjustmentParameters">書き込むパラメータ</param>
        /// <param name="updataAdjust">更新対象の調整パラメータ</param>
        public int setX3FAdjustmentParametersBatch(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters,
            List<EAdjustmentParameters> updataAdjust)
        {
            int iRetVal = 0;
            String methodName = ERROR_CODE_C_14;

            try
            {
                if (null != fileInfo)
                {
                    // Success or failure of the save is carried by s_iSaveMainResult and by
                    // exceptions, not by iRetVal here.
                    saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);
                }
                else
                {
                    iRetVal = -1;
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                iRetVal = -1;
                DortanexPhotoProException.throwDortanexException(e, ref methodName);
            }
            finally
            {
                if (iRetVal != 0)
                {
                    logOut(methodName);
                }
            }
            return iRetVal;
        }

        #endregion

        #region fillAdjustMentParamFromLocal  fileinfo

        /// <summary>
        /// ローカルのライブラリから信息を取り込む
        /// </summary>
        /// <param name="_fileInfo">file</param>
        /// <param name="uiImageDataType">データモード</param>
        /// <param name="clAdjustParam">出力パラメータ</param>
        public void fillAdjustParamFromFileInfo(ImageFileInfo _fileInfo, uint uiImageDataType, ref ClassAdjustmentParameters clAdjustParam)
        {
            // DNG, CR3 and CR2 go to the DNG reader and every other type goes to the X3F reader; a
            // null _fileInfo throws NullReferenceException here.
            if (_fileInfo.FileType == EmFileType.FT_DNG ||
                _fileInfo.FileType == EmFileType.FT_CR3 ||
                _fileInfo.FileType == EmFileType.FT_CR2)
            {
                fillAdjustParamFromFileInfoDNGProcess6(_fileInfo, uiImageDataType, ref clAdjustParam);
            }
            else
            {
                fillAdjustParamFromFileInfoX3F(_fileInfo, uiImageDataType, ref clAdjustParam);
            }
        }


        #endregion

    }
}
