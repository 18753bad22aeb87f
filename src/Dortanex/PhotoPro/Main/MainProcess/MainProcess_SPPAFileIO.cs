#if IOS || MACCATALYST
using UIKit;
using CoreGraphics;
#elif ANDROID
using Android.Widget;
using SkiaSharp.Views.Android;
#endif
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using FileIOManager = Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// メインプロセスにおけるSPPAファイルアクセスのためのクラスです
    /// </summary>
    public partial class MainProcess
    {

        #region SPPA削除

        /// <summary>
        /// Remove SPPA section
        /// </summary>
        /// <param name="imageFileInfo">現像処理の対象となるファイルの情報が格納された画像情報クラス</param>
        /// <returns>処理結果</returns>
        private EmReturn removeSppaSection(ref ImageFileInfo imageFileInfo)
        {
            EmReturn retCode = EmReturn.EmReturnANY;

            FileIOSPP fileIOSPP = new FileIOSPP();
            FileIOReadWrite fileRead = new FileIOReadWrite();
            FileIOReadWrite fileWriteTemp = new FileIOReadWrite();

            string fileNameTemp = imageFileInfo.FileName + string.Format(".{0}", DateTime.Now.ToString("HHmmssfff"));
            try
            {
                DortanexPhotoProUtility.Log("before openUpdate");
                retCode = fileRead.openRead(imageFileInfo.FileName);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("fileRead.openUpdate file:" + imageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                    return retCode;
                }

                DortanexPhotoProUtility.Log("before openWrite");
                retCode = fileWriteTemp.openWrite(fileNameTemp);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("fileWriteTemp.openWrite file:" + fileNameTemp + " failed retCode:" + retCode.ToString());
                    return retCode;
                }

                retCode = fileIOSPP.removeSppSection(fileRead, fileWriteTemp, imageFileInfo);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("fileIOSPP.removeSppSection failed retCode:" + retCode.ToString());
                    return retCode;
                }

                fileRead.close();
                fileWriteTemp.close();
                DortanexPhotoProUtility.Log("after close");

                if (!DortanexPhotoProUtility.changeTempToBase(fileNameTemp, imageFileInfo.FileName))
                {
                    DortanexPhotoProUtility.Log("DortanexPhotoProUtility.changeTempToBase failed ");
                    return EmReturn.EmReturnANY;
                }

                ImageFileInfo newImageFileInfo = new ImageFileInfo();
                FileIOManager.FileIOManager fileIoManager = new FileIOManager.FileIOManager();
                retCode = fileIoManager.readFileInfo(imageFileInfo.FileName, newImageFileInfo, false, null, false, false);

                if (retCode == EmReturn.EmReturnNoSPPAError)
                {
#if IOS
                    DortanexPhotoProUtility.Log("fileIoManager.readFileInfo file:" + imageFileInfo.FileName + " NoSPPAError");
#endif
                    retCode = EmReturn.EmReturnOK;
                }
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("readFileInfo file:" + imageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                    return EmReturn.EmReturnANY;
                }
                imageFileInfo.copyFileInfo(newImageFileInfo);
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw ex;
            }
            finally
            {
                fileRead.close();
                fileWriteTemp.close();
                if (File.Exists(fileNameTemp))
                {
                    File.Delete(fileNameTemp);
                }
                DortanexPhotoProUtility.Log("after close");
            }

            return retCode;
        }

        #endregion

        #region SPPA作成

        /// <summary>
        /// Create SPPA section
        /// </summary>
        /// <param name="newImageFileInfo">現像処理の対象となるファイルの情報が格納された画像情報クラス(書き込み先)</param>
        /// <param name="orgImageFileInfo">現像処理の対象となるファイルの情報が格納された画像情報クラス(読み込み元)</param>

        /// <returns>処理結果</returns>
        private EmReturn createSppaSection1st(ref ImageFileInfo newImageFileInfo, ImageFileInfo orgImageFileInfo)
        {
            EmReturn retCode = EmReturn.EmReturnANY;

            FileIOSPP fileIOSPP = new FileIOSPP();
            FileIOReadWrite fileRead = new FileIOReadWrite();
            FileIOManager.FileIOManager fileIoManager = new FileIOManager.FileIOManager();
            ImageFileInfo retImageFileInfo = new ImageFileInfo();
            try
            {
                DortanexPhotoProUtility.Log("before openUpdate");
                retCode = fileRead.openUpdate(newImageFileInfo.FileName);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("fileRead.openUpdate file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                    return retCode;
                }

                retCode = fileIOSPP.writeSppSection1st(fileRead, newImageFileInfo);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("fileIOSPP.writeSppSection1st failed retCode:" + retCode.ToString());
                    return retCode;
                }

                fileRead.close();
                DortanexPhotoProUtility.Log("after close");

                retCode = fileIoManager.readFileInfo(newImageFileInfo.FileName, retImageFileInfo, false, null, false, false);
                if (retCode != EmReturn.EmReturnOK)
                {
                    DortanexPhotoProUtility.Log("readFileInfo file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                    return retCode;
                }
                newImageFileInfo.copyFileInfo(retImageFileInfo);

                #region SetAdjustmentParameters

                // Get ClassAdjustmentParameters default value
                ClassAdjustmentParameters clsAdjustmentParameters = new ClassAdjustmentParameters();

                StructAdjustmentParametersFloat adjustmentParametersFloatData = new StructAdjustmentParametersFloat();

                // Set AdjustmentParameters(ClassData to StructDataFloat and 初期値)
                SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref adjustmentParametersFloatData);

                // Set AdjustmentParameters(読み込んだImageFileInfoから、現在のパラメータで書き込み)
                SetAdjustmentParametersFileIO.AdjustmentParametersFileIOToStructFloatDataV4FromHeader(newImageFileInfo, ref adjustmentParametersFloatData);
                ClassDllCapabilityData targetDllCapabilityData = getCapabilityDataClass(newImageFileInfo);
                SetAdjustmentParametersUI.AdjustmentParametersStructFloatDataToClassData(clsAdjustmentParameters, adjustmentParametersFloatData, targetDllCapabilityData);

                FileIOcHeaderExtended extended = new FileIOcHeaderExtended();
                Ifd ifd = null;
                for (int i = 3; i >= 1; i--)
                {
                    ifd = null;
                    ifd = new Ifd();

                    retCode = setSppaLastSectionMain(newImageFileInfo, (E_SPPA_SELECT_GROUP)i, EProcessMode.COLOR);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("setSppaLastSectionMain Group:" + i.ToString() + ") ProcessMode:COLOR failed retCode:" + retCode.ToString());
                        return retCode;
                    }
                    clsAdjustmentParameters.eProcessMode = EProcessMode.COLOR;

                    // Get IFD parameter. -> E/S from clsAdjustmentParameters
                    SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref newImageFileInfo, clsAdjustmentParameters, ref ifd, m_fileIoManager);

                    #region SPPA転送

                    // 備忘録用のタグ
                    if (orgImageFileInfo.X3FF23SPPAddTagFlag)
                    {
                        retCode = updateSppaIfdFromOrgTag(ifd, (E_SPPA_SELECT_GROUP)i, orgImageFileInfo);
                        if (retCode != EmReturn.EmReturnOK)
                        {
                            DortanexPhotoProUtility.Log("updateSppaIfdFromOrgTag for COLOR file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                            return retCode;
                        }
                    }

                    #endregion

                    // Write Extended data(write Orignal SPP section)

                    DortanexPhotoProUtility.Log("before openUpdate");
                    retCode = fileRead.openUpdate(newImageFileInfo.FileName);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("fileRead.openUpdate for COLOR file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                        return retCode;
                    }

                    retCode = extended.update(fileRead, newImageFileInfo, ifd, EProcessMode.COLOR);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("ext.update for COLOR file:" + newImageFileInfo.FileName + " ProcessMode:COLOR failed retCode:" + retCode.ToString());
                        return retCode;
                    }
                    fileRead.close();
                    DortanexPhotoProUtility.Log("after close");
                    ifd = null;
                    ifd = new Ifd();

                    retCode = setSppaLastSectionMain(newImageFileInfo, (E_SPPA_SELECT_GROUP)i, EProcessMode.MONO);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("setSppaLastSectionMain Group:" + i.ToString() + ") ProcessMode:MONO failed retCode:" + retCode.ToString());
                        return retCode;
                    }
                    clsAdjustmentParameters.eProcessMode = EProcessMode.MONO;
                    // Get IFD parameter.
                    SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref newImageFileInfo, clsAdjustmentParameters, ref ifd, m_fileIoManager);

                    #region SPPA転送

                    // 備忘録用のタグ
                    if (orgImageFileInfo.X3FF23SPPAddTagFlag)
                    {
                        retCode = updateSppaIfdFromOrgTag(ifd, (E_SPPA_SELECT_GROUP)i, orgImageFileInfo);
                        if (retCode != EmReturn.EmReturnOK)
                        {
                            DortanexPhotoProUtility.Log("updateSppaIfdFromOrgTag for NONO file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                            return retCode;
                        }
                    }

                    #endregion

                    // Write Extended data(write Orignal SPP section)

                    DortanexPhotoProUtility.Log("before openUpdate");
                    retCode = fileRead.openUpdate(newImageFileInfo.FileName);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("fileRead.openUpdate for MONO file:" + newImageFileInfo.FileName + " failed retCode:" + retCode.ToString());
                        return retCode;
                    }

                    retCode = extended.update(fileRead, newImageFileInfo, ifd, EProcessMode.MONO);
                    if (retCode != EmReturn.EmReturnOK)
                    {
                        DortanexPhotoProUtility.Log("ext.update for MONO file:" + newImageFileInfo.FileName + " ProcessMode:COLOR failed retCode:" + retCode.ToString());
                        return retCode;
                    }
                    fileRead.close();
                    DortanexPhotoProUtility.Log("after close");
                }
                #endregion
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + ex.Message);
                throw ex;
            }
            finally
            {
                fileRead.close();
                DortanexPhotoProUtility.Log("after close");
            }

            return retCode;
        }


        /// <summary>
        /// IFDオブジェクトの値を、指定したタグから取得した値に書き換えます
        /// 値を書き換えたいときに使います
        /// エントリがない場合はなにもしません。
        /// オリジナルの値のエントリがない場合はなにもしません。
        /// 型が違う場合はエラーになります。
        /// 要素の数が違うときはエラーになります。
        /// </summary>
        /// <param name="ifd">更新するIFDオブジェクト</param>
        /// <param name="selectGroup">SPPグループ</param>
        /// <param name="orgImageFileInfo">オリジナル画像ファイルのImageFileInfoクラス</param>
        /// <returns></returns>
        public EmReturn updateSppaIfdFromOrgTag(Ifd ifd, E_SPPA_SELECT_GROUP selectGroup, ImageFileInfo orgImageFileInfo)
        {
            EmReturn retErr = EmReturn.EmReturnOK;

            // 備忘録タグ付加フラグ無しなら終了
            if (!orgImageFileInfo.X3FF23SPPAddTagFlag)
            {
                return EmReturn.EmReturnOK;
            }

            foreach (KeyValuePair<uint, IfdEntry> item in ifd.list)
            {
                //updateする値のTag
                uint targetEntryTag = (uint)SPPA_GROUP_TAG_KIND_MAP_X3F[selectGroup] | item.Key;

                // updateする値のエントリ
                IfdEntry updateEntry = item.Value;

                // オリジナルの値のエントリ
                IfdEntry orgImageEntry = orgImageFileInfo.fineIfdEntry(targetEntryTag);

                // オリジナルの値があれば値を書き換える。
                if (orgImageEntry != null)
                {
                    // 要素数か、値の型が異なっているとERROR
                    if (updateEntry.fieldType != orgImageEntry.fieldType || updateEntry.Value.Count != orgImageEntry.Value.Count)
                    {
                        return EmReturn.EmReturnANY;
                    }

                    for (int j = 0; j < updateEntry.Value.Count; j++)
                    {
                        // ↑型と要素数が一緒だからオーケー
                        updateEntry.Value[j] = orgImageEntry.Value[j];
                    }
                }
            }
            return retErr;
        }


        /// <summary>
        /// ImageFileInfoがもつModelDataIdentの値から、CapabilityDataクラスを返します
        /// </summary>
        /// <param name="imageFileInfo"></param>
        /// <returns></returns>
        public ClassDllCapabilityData getCapabilityDataClass(ImageFileInfo imageFileInfo)
        {
            string fwVersion = "";
            ulong serialNo = 0;
            uint processingModelId = 0;
            ClassDllCapabilityData retClass = null;

            if (imageFileInfo != null && m_clsDllCapabilityDataList != null && m_clsDllCapabilityDataList.Count != 0)
            {
                // X3FならDllCapabilityを取り出して
                string camFWVersion = null;
                if (imageFileInfo.FileType == EmFileType.EmFileTypeX3F)
                {
                    // はじめのフレームから取る
                    checkX3FFileVersion(imageFileInfo.x3fDataList[0], ref fwVersion, ref serialNo, ref processingModelId);
                    camFWVersion = getCamFWVersion(imageFileInfo.x3fDataList[0]);
                }
                else
                {
                    checkX3FFileVersion(imageFileInfo, ref fwVersion, ref serialNo, ref processingModelId);
                    camFWVersion = getCamFWVersion(imageFileInfo);
                }

                retClass = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, processingModelId, fwVersion, serialNo, camFWVersion, imageFileInfo.getImageLimitStatus());
            }

            return retClass;
        }

        #endregion

    }
}
