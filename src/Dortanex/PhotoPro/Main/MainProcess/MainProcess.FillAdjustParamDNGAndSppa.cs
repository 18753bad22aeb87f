/*
 * Fills a ClassAdjustmentParameters object from the tags of a parsed ImageFileInfo, using fixed
 * defaults whenever a tag is missing or a rational has a zero denominator. It also settles the
 * colour space from a preference, the file's colour space tags and a mapping to photo profiles.
 * Other methods cut the camera firmware version to two parts and extract the main image through
 * m_fileIoManager. The rest manage an "SPPA" section: they check that it exists, build it on a
 * temporary copy (retried up to three times) and reload the file info, then read or write which
 * selection group is the last one. For JPG and TIFF that group lives in a tag, and other types go
 * through FileIOSPP.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// クラス：MainProcess
    /// </summary>
	public partial class MainProcess
    {
		/// <summary>
		/// RAWファイルオープンに必要なパラメータを、調整用パラメータ領域に埋める
		/// </summary>
        /// <param name="fileInfo">ファイル情報（読み込んだファイルのパース後のファイル情報を参照渡し）</param>
        /// <param name="uiImageDataType">イメージデータタイプ</param>
        /// <param name="clAdjustParam">調整用パラメータ</param>
		public void fillAdjustParamFromFileInfoDNGProcess6(ImageFileInfo fileInfo,
            uint uiImageDataType, ref ClassAdjustmentParameters clAdjustParam)
        {
			// iValue holds a signed numerator/denominator pair reused for several signed rational
			// tags; the unsigned rational tags use urValue the same way.
			int[] iValue = new int[2];
			uint uiValue = 0;
			ushort usValue = 0;
			byte bValue = 0;
			string strValue = "";

			// The shutter speed is only read from the file when either part is zero, so a value
			// already present (for example 1/250) is kept as it is.
			if (clAdjustParam.urShutterSpeed.ulNum == 0 || clAdjustParam.urShutterSpeed.ulDen == 0)
			{
				clAdjustParam.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(fileInfo);
			}

			uint[] urValue = new uint[2];

			// F値
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_FNUMBER, ref urValue);
			// A zero denominator, from a missing tag or an undefined rational, falls back to 0/1,
			// so the stored rational never has a zero denominator; focal length and subject
			// distance below follow the same rule.
			if (urValue[1] != 0)
			{
				clAdjustParam.urFNumber.ulNum = urValue[0];
				clAdjustParam.urFNumber.ulDen = urValue[1];
			}
			else
			{
				clAdjustParam.urFNumber.ulNum = 0;
				clAdjustParam.urFNumber.ulDen = 1;
			}

			// 焦点距離（実焦点距離）
			urValue = new uint[2];
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_FOCAL_LENGTH, ref urValue);
			if (urValue[1] != 0)
			{
				clAdjustParam.urFocalLength.ulNum = urValue[0];
				clAdjustParam.urFocalLength.ulDen = urValue[1];
			}
			else
			{
				clAdjustParam.urFocalLength.ulNum = 0;
				clAdjustParam.urFocalLength.ulDen = 1;
			}

			// 被写体距離
			urValue = new uint[2];
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_SUBJECT_DISTANCE, ref urValue);
			if (urValue[1] != 0)
			{
				clAdjustParam.urObjectDistance.ulNum = urValue[0];
				clAdjustParam.urObjectDistance.ulDen = urValue[1];
			}
			else
			{
				clAdjustParam.urObjectDistance.ulNum = 0;
				clAdjustParam.urObjectDistance.ulDen = 1;
			}

			// 露出補正値（Exposure Compensation）
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_EXPOSURE_BIAS_VALUE, ref iValue);
			// Signed rationals default to 0/10 rather than the 0/1 used for unsigned ones; both
			// stand for zero.
			if (iValue[1] != 0)
			{
				clAdjustParam.srExposureCamera.slNum = iValue[0];
				clAdjustParam.srExposureCamera.slDen = iValue[1];
			}
			else
			{
				clAdjustParam.srExposureCamera.slNum = 0;
				clAdjustParam.srExposureCamera.slDen = 10;
			}

			// ISO感度
			if (fileInfo.getTagValue(EmTagID.E_TAG_ISO, ref uiValue) == EmReturn.RETURN_OK)
			{
				clAdjustParam.ulIsoSpeed = uiValue;
			}

			// 回転方向
			if (fileInfo.getTagValue(EmTagID.E_TAG_ORIENTATION, ref usValue) == EmReturn.RETURN_OK)
			{
				// The raw tag number is cast straight to ERotate, so the enum's numeric values
				// must match the tag's values.
				clAdjustParam.eRotate = (ERotate)usValue;
			}

            // X3Fファイルバージョン
            // X3FバージョンはProcessVersionとして使うようにした。
            string sX3FFileVersion = "";
            UInt64 uiMaxVersion = 0;
            UInt32 uiHeaderVersion = 0;
            // checkX3FFileVersion fills three outputs, but only the maximum version is used here;
            // it is cast directly into EProcessVersion.
            this.checkX3FFileVersion(fileInfo, ref sX3FFileVersion, ref uiMaxVersion, ref uiHeaderVersion);
            clAdjustParam.eProcessVersion = (EProcessVersion)uiMaxVersion;

            // getProcessModeは使用不可。
            // 前景・背景の場合はProcessModeをマージモードに
            uint ui32MergeProcessMode = 0;
            if (fileInfo.getTagValue(EmTagID.E_TAG_MERGE_PROCESS_MODE, ref ui32MergeProcessMode) == EmReturn.RETURN_OK)
            {
                // Only bit 0x2 of the merge tag is tested: a value of 3 gives MODE_MERGE, and a
                // value of 1 gives MODE_SINGLE.
                clAdjustParam.eProcessMode = ((ui32MergeProcessMode & 0x00000002) != 0) ? EProcessMode.MODE_MERGE : EProcessMode.MODE_SINGLE;
            }

            // センサーモデル
            if (fileInfo.getTagValue(EmTagID.E_TAG_SENSOR_MODEL, ref usValue) == EmReturn.RETURN_OK)
            {
                // eSensorModel must be set before getColorSpacePhoto runs further down, because
                // that method passes it to getColorSpaceFromTag.
                clAdjustParam.eSensorModel = (ESensorModel)usValue;
            }

            // フラッシュ点灯
            if (fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_FLASH, ref usValue) == EmReturn.RETURN_OK)
            {
                // Only bit 0 is tested, so a flash value of 0x0019 gives true and 0x0010 gives
                // false; a failed read forces false instead of keeping the old value.
                clAdjustParam.bFlash = (usValue & 0x0001) != 0;							// ストロボ点灯（フラッシュの発光の有無）
            }
            else
            {
                clAdjustParam.bFlash = false;
            }

            // 画像サイズ
            fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_IMAGE_RESOLUTION_MODE, ref strValue);
            // The match is exact and case sensitive, so any other text ("hi", "4K") and a missing
            // tag both end up as E_IMAGE_SIZE_MAX.
            if (strValue != "")
            {
                switch (strValue)
                {
                    case "HI":
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_HI;
                        break;
                    case "MED":
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_MED;
                        break;
                    case "LOW":
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_LOW;
                        break;
                    case "UHD":
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_UHD;
                        break;
                    case "FHD":
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_FHD;
                        break;
                    default:
                        clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_MAX;
                        break;
                }
            }
            else
            {
                clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_MAX;
            }

            // The colour space is only worked out for designations 0 to 3; any other value leaves
            // eColorSpace as the caller set it.
            if ((clAdjustParam.uiDevelopingDesignation == 0) ||
                (clAdjustParam.uiDevelopingDesignation == 1) ||
                (clAdjustParam.uiDevelopingDesignation == 2) ||    // ブラケット用
                (clAdjustParam.uiDevelopingDesignation == 3))      // バースト用
            {
				// PhotoProのX3Fの設定
				int iPrefX3FColorSpace = 0;
				// int.TryParse leaves 0 when the preference is missing or not numeric, so those
				// cases act like choice 0 and take the colour space from the file's tag.
				int.TryParse(Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/" + "X3FColorSpace"), out iPrefX3FColorSpace);
                switch (iPrefX3FColorSpace)
                {
                    case 0:	// 画像に依存
						// Color Spaceの初期値として保持
						clAdjustParam.eColorSpace = getMakerColorSpaceFromTag(fileInfo);
                        break;
                    case 1: // sRGB
                        clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                    case 2: // AppleRGB
                        clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_APPLE_RGB;
                        break;
                    case 3: // Adobe RGB
                        clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ADOBE_RGB;
                        break;
                    case 4: // ROMM RGB
                        clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ROMM_RGB;
                        break;
                    default:
                        clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                }

				// This must come after the switch, because getColorSpacePhoto reads
				// clAdjustParam.eColorSpace and may replace it with its _PHOTO counterpart. For
				// file types outside RAW, JPG, TIFF and LINEARRAW it returns E_COLOR_SPACE_MAX,
				// and that value is stored.
				clAdjustParam.eColorSpace = this.getColorSpacePhoto(fileInfo, clAdjustParam);
			}


			// FlashExposure(フラッシュの露出補正値)
			iValue = new int[2];
			// iValue was reset just above, so a flash compensation lookup that writes nothing
			// falls to 0/10 instead of reusing the exposure bias pair.
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_FLASH_EXPOSURE_COMP, ref iValue);
			if (iValue[1] != 0)
			{
				clAdjustParam.srFlashExposure.slNum = iValue[0];
				clAdjustParam.srFlashExposure.slDen = iValue[1];
			}
			else
			{
				clAdjustParam.srFlashExposure.slNum = 0;
				clAdjustParam.srFlashExposure.slDen = 10;
			}

			// pImageUniqueIDの設定
			strValue = "";
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_IMAGE_UNIQUE_ID, ref strValue);
			// StringToHGlobalAnsi allocates unmanaged memory that must be released with
			// Marshal.FreeHGlobal by whoever owns clAdjustParam; an empty tag value still gets an
			// allocation.
			clAdjustParam.pImageUniqueID = Marshal.StringToHGlobalAnsi(strValue);

			// EImageData
            clAdjustParam.eImageData = E_IMAGE_DATA.E_IMAGE_DATA_X3F;			// X3Fのみなので固定

			// ブラケット設定
			clAdjustParam.usBracket = 0;										// ブラケットは使わないのでとりあえず0

			// バーストオーダー
			clAdjustParam.usBurst = 0;											// バーストは使わないのでとりあえず0
            
			// WB_Desc
			bValue = 0;
			// bValue is zeroed before each byte read, so a lookup that writes nothing yields
			// preset or mode 0.
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_WHITE_BALANCE, ref bValue);
			clAdjustParam.eWB_Desc = (EWhiteBalancePreset)bValue;

			// CM_Desc
			bValue = 0;
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_COLOR_MODE, ref bValue);
			clAdjustParam.eCM_Desc = (EColorMode)bValue;

            // RAWはExposureCompの値は使用しないので0を強制で入れます。
            clAdjustParam.srExpnet.slNum = 0;
            // The exposure net value is forced to zero (0/10) no matter what the file holds.
            clAdjustParam.srExpnet.slDen = 10;

            // ExposureTimeを、裏刻みから精刻みに変換する。
            int[] iExpValue = new int[2];

            // Exposure time is turned into thousandths of a second, stored as n/1.
            uint[] a_ui32ExpValue = new uint[2];
            fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_EXPOSURE_TIME, ref a_ui32ExpValue);
            if (a_ui32ExpValue[1] != 0)
            {
                // Worked values: 1/250 s gives 0.004*1000 = 4, stored as 4/1; 30/1 gives 30000/1;
                // 1/8000 gives 0.125, which truncates to 0/1.
                iExpValue[0] = (int)((((float)a_ui32ExpValue[0]) / Convert.ToSingle(a_ui32ExpValue[1])) * 1000);
                iExpValue[1] = 1;
            }

            // iExpValue[1] stays 0 only when the tag's denominator was 0; that case stores -1/-1
            // and resets the ExposureTime field through ReSetFieldPresents.
            if (iExpValue[1] != 0)
            {
                clAdjustParam.srExptime.slNum = iExpValue[0];
                clAdjustParam.srExptime.slDen = iExpValue[1];
            }
            else
            {
                clAdjustParam.srExptime.slNum = -1;
                clAdjustParam.srExptime.slDen = -1;
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAMETER_FIELD_ExposureTime);
            }


            E_FOCUS_MODE ef = E_FOCUS_MODE.FOCUS_UNKNOWN;
            strValue = "";
            fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_FOCUS_MODE, ref strValue);
            if (strValue != "")
            {
                // AF-S and AF-C both map to FOCUS_AF. Any other string and a missing tag give
                // FOCUS_UNKNOWN, which also resets the FocusMode field just below.
                switch (strValue)
                {
                    case "AF-S":
                    case "AF-C":
                        ef = E_FOCUS_MODE.FOCUS_AF;
                        break;
                    case "NO LOCK":
                        ef = E_FOCUS_MODE.FOCUS_AF_FAIL;
                        break;
                    case "M":
                        ef = E_FOCUS_MODE.FOCUS_MANUAL;
                        break;
                    case "AUTOSELECT":
                        ef = E_FOCUS_MODE.FOCUS_AUTOSELECT;
                        break;
                    default:
                        ef = E_FOCUS_MODE.FOCUS_UNKNOWN;
                        break;
                }
            }
            else
            {
                ef = E_FOCUS_MODE.FOCUS_UNKNOWN;
            }
            clAdjustParam.eFocus = ef;
            if (clAdjustParam.eFocus == E_FOCUS_MODE.FOCUS_UNKNOWN)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAMETER_FIELD_FocusMode);
            }

			clAdjustParam.srDebug3.slNum = 0;			// とりあえず0
			clAdjustParam.srDebug3.slDen = 10;			// 分母にゴミが入っておりﾌﾟﾛｾｽ属性のﾊﾟﾗﾒｰﾀ作成でｴﾗｰがでたので修正。

			clAdjustParam.srDebug4.slNum = 0;			// とりあえず0
			clAdjustParam.srDebug4.slDen = 10;			// 分母にゴミが入っておりﾌﾟﾛｾｽ属性のﾊﾟﾗﾒｰﾀ作成でｴﾗｰがでたので修正。

			clAdjustParam.usPreviewRawWidth = 0;		// とりあえず0
			clAdjustParam.usPreviewRawHeight = 0;		// とりあえず0

			clAdjustParam.pPreliminaryFilename = IntPtr.Zero;	// とりあえずNull
			clAdjustParam.pToneCurveEditorHistogram = IntPtr.Zero;	// とりあえずNull

			clAdjustParam.bAutoProcess = true;

			// 露出値
			iValue = new int[2];
			// Brightness uses the same signed default as the other signed rationals: a zero
			// denominator gives 0/10.
			fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_BRIGHTNESS_VALUE, ref iValue);
			if (iValue[1] != 0)
			{
				clAdjustParam.srBrightnessValue.slNum = iValue[0];
				clAdjustParam.srBrightnessValue.slDen = iValue[1];
			}
			else
			{
				clAdjustParam.srBrightnessValue.slNum = 0;
				clAdjustParam.srBrightnessValue.slDen = 10;
			}

            // 補正タグから補正可/不可領域解析
            bValue = 0;
            // Bits of the allowed flag: 0x02 sets bDistortionAllowedOFF and 0x08 sets
            // bColorAberrationAllowedOFF, so 0x0A sets both and 0x01 sets neither.
            fileInfo.getTagValue(EmTagID.E_TAG_DIGITAL_CORRECTION_ALLOWED_FLAG, ref bValue);
            clAdjustParam.bDistortionAllowedOFF = ((bValue & 0x02) != 0);
            clAdjustParam.bColorAberrationAllowedOFF = ((bValue & 0x08) != 0);

            // 補正タグから補正設定
            bValue = 0;
            // Bits of the setting flag: 0x01 is distortion, 0x02 is vignetting and 0x08 is
            // chromatic aberration, so 0x03 turns on distortion and vignetting but not CA.
            fileInfo.getTagValue(EmTagID.E_TAG_DIGITAL_CORRECTION_SETTING_FLAG, ref bValue);
            clAdjustParam.bDistCorrectionEffect = ((bValue & 0x01) != 0);
            clAdjustParam.bCACorrectionEffect = ((bValue & 0x08) != 0);
            clAdjustParam.bVignettingCorrectionEffect = ((bValue & 0x02) != 0);
        }


        /// <summary>
        /// カメラ本体のファームウェアバージョンを取得
        /// </summary>
        /// <param name="fileInfo">[I] ファイル情報</param>
        /// <returns>カメラ本体のファームウェアバージョン</returns>
		public string getCamFWVersion(ImageFileInfo fileInfo)
		{
			// There are three results: "1.00" when the tag is empty, null when the text has no
			// period, and otherwise only the first two dot-separated parts. Callers must handle a
			// null return.
			string camFWVersion = "";
			fileInfo.getTagValue(Dortanex.PhotoPro.Manager.FileIOManager.EmTagID.E_TAG_FIRMWARE, ref camFWVersion);
			if (camFWVersion != "")
			{
				// 最後まで56.45.61.32のような4桁でバージョン情報が来るときがあるので、
				// 2桁までで見る.
				int iPeriodIdx = camFWVersion.IndexOf(".");

                if (iPeriodIdx < 0)
                    return null;

				string camFWVersionmajor = camFWVersion.Substring(0, iPeriodIdx);
				// Traces: "2.10.3" gives major "2" and remainder "10.3", which is cut at its
				// period to "10", so the result is "2.10". "1.02" has no second period and stays
				// "1.02".
				string camFWVersionminor = camFWVersion.Substring(iPeriodIdx + 1);
				iPeriodIdx = camFWVersionminor.IndexOf(".");
				string camFWVersionSub = "";
				if (iPeriodIdx == -1)
				{
					camFWVersionSub = camFWVersionminor;
				}
				else
				{
					camFWVersionSub = camFWVersionminor.Substring(0, iPeriodIdx);
				}
				camFWVersion = camFWVersionmajor + "." + camFWVersionSub;
			}
			else
			{
                camFWVersion = "1.00";
			}
			return camFWVersion;
		}

        /// <summary>
        /// メインJPEG抽出
        /// </summary>
        /// <param name="fileInfo">[I] ファイル情報</param>
        /// <param name="outFileName">[I] 出力ファイル名</param>
        /// <returns>成功：0  失敗:-1</returns>
		public int extractMainImage(ImageFileInfo fileInfo, string outFileName)
		{
			// Returns 0 on success and (int)RETURN_ERR on any failure, including a null fileInfo.
			int iRetCode = 0;
			//バッファ確保失敗
			string sErrMsg = ERROR_CODE_C_14;
            // sErrMsg starts as ERROR_CODE_C_14, and the finally block logs it whenever iRetCode
            // is nonzero. The generic catch sets iRetCode before handing the exception to
            // throwDortanexException, so that path is logged too.
            try
            {
				if (fileInfo != null)
				{
					if (m_fileIoManager.extractMainImage(fileInfo, outFileName) != EmReturn.RETURN_OK)
					{
						iRetCode = (int)EmReturn.RETURN_ERR;
					}
				}
				else
				{
					iRetCode = (int)EmReturn.RETURN_ERR;
				}
            }
            catch (DortanexPhotoProException ex)
            {
                // Exceptions already of the PhotoPro type are rethrown without changing iRetCode,
                // so the finally block does not log them.
                throw ex;
            }
            catch (System.Exception ex)
            {
				iRetCode = (int)EmReturn.RETURN_ERR;
				DortanexPhotoProException.throwDortanexException(ex, ref sErrMsg);
			}
			finally
			{
				if (iRetCode != 0)
				{
					logOut(sErrMsg);
				}
			}
			return iRetCode;
		}

        /// <summary>
        /// ファイル内に挿入されているカラースペース(ICCプロファイル)情報を返します
        /// </summary>
        /// <param name="fileInfo">[I] ファイル情報</param>
        /// <returns>E_COLOR_SPACE型</returns>
        public E_COLOR_SPACE getMakerColorSpaceFromTag(ImageFileInfo fileInfo)
        {
            // The tag text must match exactly: "AdobeRGB(1998)" gives Adobe RGB, but "Adobe RGB"
            // or an empty tag gives sRGB.
            string strColorSpace = "";
            E_COLOR_SPACE eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
            fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_COLOR_SPACE, ref strColorSpace);
            if (strColorSpace != "")
            {
                switch (strColorSpace)
                {
                    case "sRGB":
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                    case "AppleRGB":
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_APPLE_RGB;
                        break;
                    case "AdobeRGB(1998)":
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ADOBE_RGB;
                        break;
                    case "Colormatch RGB":
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_COLOR_MATCH_RGB;
                        break;
                    case "ROMM RGB":
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ROMM_RGB;
                        break;
                    default:    // 画像に依存
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                        break;
                }
            }
            else
            {
                eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
            }
            return eColorSpace;
        }
        /// <summary>
        /// 写真用のプロファイルをRaw・LinearRAW時に指定のプロファイルへﾌﾟﾛﾌｧｲﾙ変換した設定を返す
        /// </summary>
        /// <param name="fileInfo">[I] ファイル情報</param>
        /// <param name="clAdjustParam">[I] 調整用パラメータ</param>
        /// <returns></returns>
        public E_COLOR_SPACE getColorSpacePhoto(ImageFileInfo fileInfo, ClassAdjustmentParameters clAdjustParam)
        {
            MainProcess param = this;
            // 対象外のファイルの場合には処理しない
            if ((fileInfo.FileType != EmFileType.E_FILETYPE_RAW) && 
                (fileInfo.FileType != EmFileType.E_FILETYPE_JPG) &&
                (fileInfo.FileType != EmFileType.E_FILETYPE_TIFF) &&
                (fileInfo.FileType != EmFileType.E_FILETYPE_LINEARRAW))
            {
                return E_COLOR_SPACE.E_COLOR_SPACE_MAX;
            }

            E_COLOR_SPACE eColorSpace = clAdjustParam.eColorSpace;

            // getColorSpaceFromTag returns only SRGB or MAX. When it returns SRGB, the stored
            // colour space is returned unchanged. Otherwise each base space becomes its _PHOTO
            // variant, existing _PHOTO values are kept, and anything else becomes SRGB_PHOTO.
            if (param.getColorSpaceFromTag(fileInfo, clAdjustParam.eSensorModel) != E_COLOR_SPACE.E_COLOR_SPACE_SRGB)      // 通常はsRGB
            {

                // Example, with a sensor other than 60D: a COLOR_SPACE_INFO of "1" leaves
                // ADOBE_RGB as it is, while "2" or an empty tag turns it into ADOBE_RGB_PHOTO.
                switch (eColorSpace)
                {
                    case E_COLOR_SPACE.E_COLOR_SPACE_SRGB:
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB_PHOTO;
                        break;
                    case E_COLOR_SPACE.E_COLOR_SPACE_APPLE_RGB:
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_APPLE_RGB_PHOTO;
                        break;
                    case E_COLOR_SPACE.E_COLOR_SPACE_ADOBE_RGB:
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ADOBE_RGB_PHOTO;
                        break;
                    case E_COLOR_SPACE.E_COLOR_SPACE_COLOR_MATCH_RGB:
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_COLOR_MATCH_RGB_PHOTO;
                        break;
                    case E_COLOR_SPACE.E_COLOR_SPACE_ROMM_RGB:
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ROMM_RGB_PHOTO;
                        break;
                    default:
                        if (eColorSpace != E_COLOR_SPACE.E_COLOR_SPACE_SRGB_PHOTO &&
                            eColorSpace != E_COLOR_SPACE.E_COLOR_SPACE_APPLE_RGB_PHOTO &&
                            eColorSpace != E_COLOR_SPACE.E_COLOR_SPACE_ADOBE_RGB_PHOTO &&
                            eColorSpace != E_COLOR_SPACE.E_COLOR_SPACE_COLOR_MATCH_RGB_PHOTO &&
                            eColorSpace != E_COLOR_SPACE.E_COLOR_SPACE_ROMM_RGB_PHOTO)
                        {
                            eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB_PHOTO;
                        }
                        break;
                }
            }
            return eColorSpace;
        }

        /// <summary>
        /// ファイル内に挿入されているカラースペース(ICCプロファイル)情報を返します
        /// </summary>
        /// <param name="fileInfo">[I] ファイル情報</param>
        /// <param name="sensorModel">[I] センサーモデル</param>
        /// <returns>E_COLOR_SPACE型</returns>
        private E_COLOR_SPACE getColorSpaceFromTag(ImageFileInfo fileInfo, ESensorModel sensorModel)
        {
            string strColorSpace = "";
            E_COLOR_SPACE eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_MAX;
            // The 60D sensor model always counts as sRGB, without reading the tag.
            if (sensorModel == ESensorModel.SENSOR_MODEL_60D)
            {
                // 他と 処理が違うので・・・
                eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
            }
            else
            {
                fileInfo.IfdInfo.getTagValue(EmTagID.E_TAG_COLOR_SPACE_INFO, ref strColorSpace);
                if (strColorSpace != "")
                {
                    int result = 0;
                    // The tag text is parsed as an integer, and only 1 gives SRGB; empty,
                    // non-numeric or other values leave E_COLOR_SPACE_MAX.
                    int.TryParse(strColorSpace, out result);

                    if (result == 1)
                    {
                        eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                    }
                }
            }
            return eColorSpace;
        }


        /// <summary>
        /// Sppaチャンクの確認
        /// </summary>
        /// <param name="imageFileInfo">[I] ファイル情報</param>
        public EmReturn checkSppaSection(ImageFileInfo imageFileInfo)
        {
            // Results: RETURN_OK for JPG/TIFF without any check, RETURN_EXPT when the version is
            // below 0x00040000, RETURN_ERR when no SPPA entry is found, and RETURN_OK when one is.
            UInt32 ui32Offset = 0;
            EmReturn eRetCode = EmReturn.RETURN_OK;
            UInt32 ui32Version;
            // For X3I the version comes from the first x3fDataList element; an X3I with an empty
            // list uses imageFileInfo.version instead.
            if (imageFileInfo.FileType == EmFileType.E_FILETYPE_X3I && imageFileInfo.x3fDataList.Count > 0)
            {
                ui32Version = imageFileInfo.x3fDataList[0].version;
            }
            else if (imageFileInfo.FileType == EmFileType.E_FILETYPE_JPG ||
                     imageFileInfo.FileType == EmFileType.E_FILETYPE_TIFF)
            {
                return EmReturn.RETURN_OK;
            }
            else
            {
                ui32Version = imageFileInfo.version;
            }
            // バージョンが古い場合はSPPセクション無し
            if ((UInt32)0x00040000 > ui32Version)
            {
                eRetCode = EmReturn.RETURN_EXPT;
                return eRetCode;
            }
            // SPPA見つけたら抜ける   
            foreach (DirectorySectionEntry item in imageFileInfo.Directory.entry)
            {
                // The first entry whose Type equals "SPPA" wins. An entry found with offset 0 is
                // still reported as missing by the check below.
                if (item.Type.CompareTo("SPPA") == 0)
                {
                    ui32Offset = item.Offset;
                    break;
                }
            }

            if (ui32Offset <= 0)
            {
                // セクションは見つからなかったので、-1を返す
                eRetCode = EmReturn.RETURN_ERR;
            }
            return eRetCode;
        }

        /// <summary>
        /// SPPセクションの作成
        /// </summary>
        /// <param name="imageFileInfo">[I] ファイル情報</param>
        /// <param name="eNum">[I] 現像Full画像の格納位置</param>
        /// <param name="eMode">[I] プロセスモード</param>
        public EmReturn setSppaLastSection(ImageFileInfo imageFileInfo,
										E_SPPA_SELECT_GROUP eNum, EProcessMode eMode)
        {
            // Each non-RETURN_OK result, RETURN_EXPT included, counts as a failure. The call is
            // tried three times with a 2-second sleep after each failure, so the calling thread
            // can block about 6 seconds before the IOException is thrown.
            EmReturn retVal = EmReturn.RETURN_OK;
            int i = 0;
            // 3回
            for (; i < 3; i++)
            {
                retVal = setSppaLastSectionPerformance(imageFileInfo, eNum, eMode);
                if (retVal == EmReturn.RETURN_OK)
                {
                    break;
                }
                // 2sec
                Thread.Sleep(2000);
            }
            if (i == 3)
            {
                throw new System.IO.IOException();
            }
            return retVal;
        }

        public EmReturn setSppaLastSectionPerformance(ImageFileInfo imageFileInfo,
										E_SPPA_SELECT_GROUP eNum, EProcessMode eMode)
        {
            EmReturn retVal = EmReturn.RETURN_OK;
            try
            {
                if (imageFileInfo.FileType == EmFileType.E_FILETYPE_JPG ||
                    imageFileInfo.FileType == EmFileType.E_FILETYPE_TIFF)
                {
                    // The result of setSppaLastSectionMain is not assigned on this path, so retVal
                    // stays RETURN_OK.
                    setSppaLastSectionMain(imageFileInfo, eNum, eMode);
                }
                else
                {
                    // Non-X3I files below version 0x00040000 return RETURN_OK without writing
                    // anything. X3I skips this test because checkSppaSection reads its version
                    // from x3fDataList.
                    if ((UInt32)0x00040000 > imageFileInfo.version && 
                        imageFileInfo.FileType != EmFileType.E_FILETYPE_X3I)
                    {
                        return retVal;
                    }

                    // SPPA Checkする
                    retVal = checkSppaSection(imageFileInfo);

                    // The section is rebuilt when it is missing (RETURN_ERR) or when
                    // X3FF23SPPAddTagFlag is set. A RETURN_EXPT result skips the rebuild and, not
                    // being RETURN_OK, also skips setSppaLastSectionMain below.
                    if (((int)EmReturn.RETURN_ERR == (int)retVal) || imageFileInfo.X3FF23SPPAddTagFlag == true)
                    {


                        // A NULL group is promoted to 1ST so that a newly built section is
                        // followed by setting the last section at the end of this method.
                        if (eNum == E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_NULL)
                        {
                            eNum = E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1ST;
                        }
                        // The temporary copy uses the original file name plus a fixed suffix,
                        // ending in .X3F or .X3I by file type. Any earlier copy is deleted first
                        // because File.Copy without overwrite throws if the target exists.
                        string pchTmpFullPath = imageFileInfo.FileName + "p7COa6Yok.X3F";
                        if (imageFileInfo.FileType == EmFileType.E_FILETYPE_X3I)
                        {
                            pchTmpFullPath = imageFileInfo.FileName + "p7COa6Yok.X3I";
                        }
                        if (File.Exists(pchTmpFullPath))
                        {
                            File.Delete(pchTmpFullPath);
                        }
                        File.Copy(imageFileInfo.FileName, pchTmpFullPath);
                        FileIOManager fileIOManager = new FileIOManager();
                        ImageFileInfo imageFileInfoTemp = new ImageFileInfo();
                        retVal = fileIOManager.readFileInfo(pchTmpFullPath, imageFileInfoTemp, false, null, false, false);
                        // A result of -4 from readFileInfo is treated here the same as RETURN_OK.
                        if ((retVal != EmReturn.RETURN_OK) && ((int)retVal != -4))
                        {
                            DortanexPhotoProUtility.Log("readFileInfo file:" + imageFileInfo.FileName + " failed retCode:" + retVal.ToString(), false);
                        }
                        else
                        {
                            if (imageFileInfo.X3FF23SPPAddTagFlag == true)
                            {
                                // When the flag is set, the existing section is removed from the
                                // copy before a new one is made; a failure returns that error at
                                // once.
                                retVal = removeSppaSection(ref imageFileInfoTemp);
                                if (retVal != EmReturn.RETURN_OK)
                                {
                                    DortanexPhotoProUtility.Log("removeSppaSection file:" + imageFileInfo.FileName + " failed retCode:" + retVal.ToString(), false);
                                    return retVal;
                                }
                            }
                            retVal = createSppaSection1st(ref imageFileInfoTemp, imageFileInfo);
                            if (retVal != EmReturn.RETURN_OK)
                            {
                                DortanexPhotoProUtility.Log("createSppaSection1st:" + imageFileInfo.FileName + " failed retCode:" + retVal.ToString(), false);
                            }
                            else  if (!DortanexPhotoProUtility.changeTempToBase(imageFileInfoTemp.FileName, imageFileInfo.FileName))
                            {
                                retVal = EmReturn.RETURN_ERR;
                            }
                            else
                            {
                                ImageFileInfo imageFileInfoTempToo = new ImageFileInfo();
                                // The file is read again and copied into the caller's
                                // imageFileInfo. This lets setSppaLastSectionMain below, and later
                                // calls, see the new directory rather than the one loaded before
                                // the rebuild.
                                retVal = fileIOManager.readFileInfo(imageFileInfo.FileName, imageFileInfoTempToo, false, null, false, false);
                                if (retVal != EmReturn.RETURN_OK)
                                {
                                    DortanexPhotoProUtility.Log("readFileInfo file:" + imageFileInfo.FileName + " failed retCode:" + retVal.ToString(), false);
                                }
                                else {
                                    // SPP再読みする ★
                                    imageFileInfo.copyFileInfo(imageFileInfoTempToo);
                                }
                            }
                        }
                        // The temporary copy is deleted only when the sequence failed.
                        if (retVal != EmReturn.RETURN_OK && File.Exists(pchTmpFullPath))
                        {
                            File.Delete(pchTmpFullPath);
                        }
                    }
          
                    // The last section is only written once the section exists and a non-NULL
                    // group was requested.
                    if (retVal == EmReturn.RETURN_OK && eNum != E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_NULL)
                    {
                        retVal = setSppaLastSectionMain(imageFileInfo, eNum, eMode);
                    }
                }

            }
            catch (System.Exception e)
            {
                // Any exception is logged and turned into RETURN_ERR, which makes
                // setSppaLastSection try again.
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message, false);
                retVal = EmReturn.RETURN_ERR;
            }
            return retVal;
        }


        public EmReturn setSppaLastSectionMain(ImageFileInfo imageFileInfo,
                                        E_SPPA_SELECT_GROUP eNum, EProcessMode eMode)
        {
            EmReturn retVal;
            retVal = EmReturn.RETURN_OK;
            if (imageFileInfo.FileType == EmFileType.E_FILETYPE_JPG ||
                imageFileInfo.FileType == EmFileType.E_FILETYPE_TIFF)
            {
                E_SPPA_SELECT_GROUP temp = eNum;
                if (temp != E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_NULL)
                {
                    // A group outside 1ST..3RD is clamped to 1ST, which relies on the enum's
                    // order. A NULL group writes nothing and returns RETURN_OK.
                    if (temp < E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1ST ||
                        temp > E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_3RD)
                    {
                        temp = E_SPPA_SELECT_GROUP.E_SPPA_SELECT_GROUP_1ST;
                    }
                    EmTagID tag = EmTagID.E_TAG_PICTURE_PROJECT;
                    // Merge mode writes the group to E_TAG_PICTURE_PROJECT2 and other modes use
                    // E_TAG_PICTURE_PROJECT; getSppaLastSection reads back from the same pair.
                    if (eMode == EProcessMode.MODE_MERGE)
                    {
                        tag = EmTagID.E_TAG_PICTURE_PROJECT2;
                    }
                    UInt16 sectionNum = (UInt16)temp;
                    imageFileInfo.setTagValue(tag, sectionNum);
                }
            }
            else
            {
                // X3Iの場合は移動してないので


                FileIOSPP fileIOSPP = new FileIOSPP();
                // Other file types store the group through FileIOSPP.setLastSection, and its
                // result is returned.
                retVal = fileIOSPP.setLastSection(imageFileInfo, eNum, eMode);
            }
            return retVal;
        }


        /// <summary>
        /// SPPセクションを読み込みフルサイズ現像結果情報を返す。
        /// </summary>
        /// <remarks>
        /// SPPセクション存在チェックは、ファイルオープンの時に
        /// 一緒にしているのでここでは行わない
        /// </remarks>
        /// <param name="imageFileInfo">[I] ファイル情報</param>
        /// <param name="eMode">[I] プロセスモード</param>
        /// <returns>フルサイズ現像結果情報</returns>
        public E_SPPA_SELECT_GROUP getSppaLastSection(ImageFileInfo imageFileInfo, EProcessMode eMode)
        {
            if (imageFileInfo.FileType == EmFileType.E_FILETYPE_JPG ||
                imageFileInfo.FileType == EmFileType.E_FILETYPE_TIFF)
            {
                // eMode must match the mode used when writing, since merge mode reads
                // E_TAG_PICTURE_PROJECT2 and other modes read E_TAG_PICTURE_PROJECT.
                EmTagID tag = EmTagID.E_TAG_PICTURE_PROJECT;
                if (eMode == EProcessMode.MODE_MERGE)
                {
                    tag = EmTagID.E_TAG_PICTURE_PROJECT2;
                }
                UInt16 UIretvalue = 0;
                imageFileInfo.getTagValue(tag, ref UIretvalue);
                // If the lookup writes nothing, the value stays 0 and is cast as it is to
                // E_SPPA_SELECT_GROUP.
                return (E_SPPA_SELECT_GROUP)UIretvalue;

            }
            // X3Iの場合は移動してないので
            FileIOSPP fileIOSPP = new FileIOSPP();
			// Non-JPG/TIFF files read the group through FileIOSPP.getLastSection, matching
			// setSppaLastSectionMain.
			return fileIOSPP.getLastSection(imageFileInfo, eMode);
        }
    }
}
