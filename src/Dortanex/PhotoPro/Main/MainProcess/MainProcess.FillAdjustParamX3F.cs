/*
 * Fills the ClassAdjustmentParameters passed by ref with capture settings read from an X3F image's
 * metadata tags, so that later processing starts from the camera's own values. For an X3FJpeg file
 * the tags come from the first entry of x3fDataList. The version gate, the composite mark and the
 * file-type checks still look at the outer file info. Most settings follow one pattern: try a
 * numeric rational tag, fall back to a text tag and parse it, and otherwise store a neutral value,
 * for several fields also clearing that field's present flag through
 * SetAdjustmentParameters.ReSetFieldPresents. Files older than X3F2_1_2_Ver that are not X3FJpeg
 * are decoded from text such as "Auto" or "Vivid"; newer ones are decoded from byte or rational
 * tags.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using System.Diagnostics;
using SkiaSharp;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    #region Program Class

    public partial class MainProcess
    {
        /// <summary>
        /// uiImageDataType is used in only one place, where it is stored near the end. Fields that
        /// no branch writes, such as the ISO speed when its text is empty, keep whatever the caller
        /// put in clAdjustParam, and the caller must set uiDevelopingDesignation first because the
        /// color-space step reads it.
        /// </summary>
        public void fillAdjustParamFromFileInfoX3F(ImageFileInfo _fileInfo,
        uint uiImageDataType, ref ClassAdjustmentParameters clAdjustParam)
        {
            float fValue = 0.0f;
            float fFnumber = 0.0f;

            // Every tag read below goes through this object. For X3FJpeg it is the first embedded
            // entry, so x3fDataList must hold at least one item for such files.
            ImageFileInfo _MainImageFileInfo;
            if (_fileInfo.FileType == EmFileType.X3FJpeg)
            {
                _MainImageFileInfo = _fileInfo.x3fDataList[0];
            }
            else
            {
                _MainImageFileInfo = _fileInfo;
            }

            // A shutter speed the caller already set, with both parts nonzero, is kept. Only a
            // zero numerator or denominator makes the method read the value from the file.
            if (clAdjustParam.urShutterSpeed.ulNum == 0 || clAdjustParam.urShutterSpeed.ulDen == 0)
            {
                clAdjustParam.urShutterSpeed =
                    SetAdjustmentParametersFileIO.getShutterValueRational(_MainImageFileInfo);
            }

            // A fresh two-element array is made before each rational read. If getTagValue does not
            // fill it, element 1 stays 0 and the text fallback runs.
            uint[] ui32Val = new uint[2];
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmIfdExposureInfo, ref ui32Val);
            if (ui32Val[1] != 0)
            {
                clAdjustParam.urFocalLength.ulNum = ui32Val[0];
                clAdjustParam.urFocalLength.ulDen = ui32Val[1];
            }
            else
            {
                string focalLenVal = "0";
                // The text starts as "0", so if the read leaves it unchanged, the whole-number
                // branch below stores 0/10.
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFocalLenAtCapture, ref focalLenVal);
                if (!string.IsNullOrEmpty(focalLenVal))
                {
                    // Decimal text is scaled to tenths and rounded. For example, "12.34" gives
                    // 12.34 * 10 = 123.4, which rounds to 123 and is stored as 123/10, so digits
                    // past the first decimal are rounded away.
                    if (focalLenVal.IndexOf('.') >= 0)  //if "12.3mm"
                    {
                        DortanexPhotoProUtility.floatParse(focalLenVal, ref fValue);
                        clAdjustParam.urFocalLength.ulDen = 10;
                        clAdjustParam.urFocalLength.ulNum = ((uint)Math.Round(fValue * clAdjustParam.urFocalLength.ulDen));
                    }
                    else if (focalLenVal.IndexOf('/') >= 0)  //if "1230/100"
                    {
                        // Text that is not a number, such as a unit suffix or a part with no
                        // digits, falls back to 0/1.
                        string[] focalLenArray = focalLenVal.Split('/');
                        // Only the first two '/'-separated pieces are used, and they are stored as
                        // written and not reduced. For example, "1230/100" stays 1230/100.
                        uint focalNum = 0, focalDen = 0;
                        if (uint.TryParse(focalLenArray[0], out focalNum) && uint.TryParse(focalLenArray[1], out focalDen))
                        {
                            clAdjustParam.urFocalLength.ulNum = focalNum;
                            clAdjustParam.urFocalLength.ulDen = focalDen;
                        }
                        else
                        {
                            clAdjustParam.urFocalLength.ulNum = 0;
                            clAdjustParam.urFocalLength.ulDen = 1;
                        }
                    }
                    else  //if 123
                    {
                        // A whole number is scaled to tenths, so "123" becomes 1230/10. Text that
                        // uint.TryParse rejects becomes 0/1 instead.
                        clAdjustParam.urFocalLength.ulDen = 10;
                        uint focalWhole = 0;
                        if (uint.TryParse(focalLenVal, out focalWhole))
                        {
                            clAdjustParam.urFocalLength.ulNum = focalWhole * 10;
                        }
                        else
                        {
                            clAdjustParam.urFocalLength.ulNum = 0;
                            clAdjustParam.urFocalLength.ulDen = 1;
                        }

                    }
                }
                else
                {
                    // Null or empty text gives 0/1, the same neutral value as the parse failures
                    // above.
                    clAdjustParam.urFocalLength.ulNum = 0;
                    clAdjustParam.urFocalLength.ulDen = 1;
                }
            }

            ui32Val = new uint[2];
            // The F-number follows the focal-length pattern, but uses a fixed denominator of
            // 100000 for text values.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagFNumber, ref ui32Val);

            if (ui32Val[1] != 0)
            {
                clAdjustParam.urFNumber.ulNum = ui32Val[0];
                clAdjustParam.urFNumber.ulDen = ui32Val[1];
            }
            else
            {
                string fnumberVal = "0";
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFNumberAtCapture, ref fnumberVal);

                if (!string.IsNullOrEmpty(fnumberVal))
                {
                    // For example, "4.5" gives 4.5 * 100000 = 450000, stored as 450000/100000, so
                    // up to five decimal places survive the rounding.
                    if (fnumberVal.IndexOf('.') >= 0)  // if "4.5"
                    {
                        DortanexPhotoProUtility.floatParse(fnumberVal, ref fFnumber);
                        clAdjustParam.urFNumber.ulDen = 100000;
                        clAdjustParam.urFNumber.ulNum = ((uint)Math.Round(fFnumber * clAdjustParam.urFNumber.ulDen));
                    }
                    else if (fnumberVal.IndexOf('/') >= 0)  //if "450000/100000"
                    {
                        // Both halves are stored exactly as written. For example, "450000/100000"
                        // stays 450000/100000.
                        string[] fnumberArray = fnumberVal.Split('/');
                        clAdjustParam.urFNumber.ulNum = Convert.ToUInt32(fnumberArray[0]);
                        clAdjustParam.urFNumber.ulDen = Convert.ToUInt32(fnumberArray[1]);
                    }
                    else  //if "4"
                    {
                        // A whole number uses the same scale as the decimal branch, so "4" becomes
                        // 400000/100000.
                        clAdjustParam.urFNumber.ulDen = 100000;
                        clAdjustParam.urFNumber.ulNum = Convert.ToUInt32(fnumberVal) * 100000;

                    }
                }
                else
                {
                    clAdjustParam.urFNumber.ulNum = 0;
                    clAdjustParam.urFNumber.ulDen = 1;
                }
            }

            ui32Val = new uint[2];
            // Subject distance has no text fallback. A zero denominator always gives 0/1.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.TagSubjectDist, ref ui32Val);
            if (ui32Val[1] != 0)
            {
                clAdjustParam.urObjectDistance.ulNum = ui32Val[0];
                clAdjustParam.urObjectDistance.ulDen = ui32Val[1];
            }
            else
            {
                clAdjustParam.urObjectDistance.ulNum = 0;
                clAdjustParam.urObjectDistance.ulDen = 1;
            }

            // A signed array is used here because exposure bias can be negative.
            int[] ui32Val2 = new int[2];
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.TagExposureBiasValue, ref ui32Val2);
            if (ui32Val2[1] != 0)
            {
                clAdjustParam.srExposureCamera.slNum = ui32Val2[0];
                clAdjustParam.srExposureCamera.slDen = ui32Val2[1];
            }
            else
            {
                string changevalstring = "";
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdExposureBiasAtCapture, ref changevalstring);
                // Text bias is stored in tenths, and the int cast truncates toward zero. For
                // example, "1.25" gives 12.5, which is stored as 12/10, and "-1.25" gives -12/10.
                if (!string.IsNullOrEmpty(changevalstring))
                {
                    float changeval = 0.0f ;
                    DortanexPhotoProUtility.floatParse(changevalstring, ref changeval);
                    clAdjustParam.srExposureCamera.slDen = 10;
                    clAdjustParam.srExposureCamera.slNum = ((int)(changeval * 10));
                }
                else
                {
                    // A missing bias is stored as 0/10, keeping the text branch's denominator.
                    clAdjustParam.srExposureCamera.slNum = 0;
                    clAdjustParam.srExposureCamera.slDen = 10;
                }
            }

            string strVal = "";
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdISOSpeedAtCapture, ref strVal);
            // Empty ISO text leaves ulIsoSpeed as the caller set it. Non-numeric text stores 0,
            // because uint.TryParse sets its out argument to 0 when it fails.
            if (strVal != "")
            {
                uint ISOvalue = 0;
                uint.TryParse(strVal, out ISOvalue);
                clAdjustParam.ulIsoSpeed = ISOvalue;
            }

            uint ui32Tag = 0;
            //First the image may have orientation tags of its own, so that should be checked

            if (EmFileType.X3F == _MainImageFileInfo.FileType || EmFileType.X3FJpeg == _MainImageFileInfo.FileType)
            {
                ui32Tag = 0;
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdCameraRotation, ref ui32Tag);

                switch (ui32Tag)
                {
                    case 0: clAdjustParam.eRotate = Dortanex.PhotoPro.Common.ERotate.kRotateNormal; break;
                    case 90: clAdjustParam.eRotate = Dortanex.PhotoPro.Common.ERotate.kRotate90CCW; break;
                    case 180: clAdjustParam.eRotate = Dortanex.PhotoPro.Common.ERotate.kRotate180; break;
                    case 270: clAdjustParam.eRotate = Dortanex.PhotoPro.Common.ERotate.kRotate90CW; break;
                    default: clAdjustParam.eRotate = Dortanex.PhotoPro.Common.ERotate.kRotateNone; break;
                }
            }
            else
            {
                ushort ui16Tag = 0;
                // Other file types use the standard orientation tag and cast its number straight
                // to ERotate, which relies on the enum's values lining up with the tag's. If the
                // read does not return Ok, eRotate keeps the caller's value.
                if (EmReturn.Ok == _MainImageFileInfo.getTagValue(EmTagID.CmTagOrientation, ref ui16Tag))
                {
                    clAdjustParam.eRotate = ((Dortanex.PhotoPro.Common.ERotate)(ui16Tag));
                }
            }

            //获取X3F BaseVersion，并更新eProcessVersion
            String strVersion = ""; 
            ulong ulBaseVersion = 0;
            uint ulMainVersion = 0;
            // The version is read from the same object that supplies the tags: the embedded first
            // entry for X3FJpeg, otherwise the file itself.
            if (_fileInfo.FileType == EmFileType.X3FJpeg)
            {
                checkX3FFileVersion(_fileInfo.x3fDataList[0], ref strVersion, ref ulBaseVersion, ref ulMainVersion);
            }
            else
            {
                checkX3FFileVersion(_fileInfo, ref strVersion, ref ulBaseVersion, ref ulMainVersion);
            }

            // The base version is cast directly to EProcessVersion. The sensor choice further down
            // compares against sdqh_bayer_Ver, so this assignment has to happen before it.
            clAdjustParam.eProcessVersion = (EProcessVersion)ulBaseVersion;

            // Process whether or not the file was a composited file
            uint ui32TagMarkValue = 0;
            // ModeStandard is the default. ModeBracket is chosen only when the file's tag mark can
            // be read and has bit 0x2 set; for example, a mark of 0x3 gives ModeBracket and a mark
            // of 0x1 stays ModeStandard.
            clAdjustParam.eProcessMode = EProcessMode.ModeStandard;
            if (_fileInfo.FileType == EmFileType.X3F ||
                _fileInfo.FileType == EmFileType.X3FJpeg)
            {
                if (FileIOUtility.getFileTagMarkValue(_fileInfo, ref ui32TagMarkValue) == true)
                {
                    if ((ui32TagMarkValue & 0x00000002) != 0)
                    {
                        switch (_fileInfo.FileType)
                        {
                            case EmFileType.X3F:
                            case EmFileType.X3FJpeg:
                                clAdjustParam.eProcessMode = EProcessMode.ModeBracket;
                                break;
                            default:
                                clAdjustParam.eProcessMode = EProcessMode.ModeStandard;
                                break;
                        }
                    }
                    else
                    {
                        clAdjustParam.eProcessMode = EProcessMode.ModeStandard;
                    }
                }
            }
            
            // Find the camera model
            strVal = "";

            // Older non-X3FJpeg files name the sensor in text. For example, "F13" loses its first
            // character to give "13", and 13 is cast to ESensorModel. A name that does not start
            // with "F" leaves eSensorModel unchanged, and digits that int.TryParse rejects give
            // model 0.
            if (_fileInfo.version < (uint)EmVersion.X3F2_1_2_Ver &&
                _fileInfo.FileType != EmFileType.X3FJpeg)
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdCameraModelName, ref strVal);

                if (strVal != "")
                {
                    if (strVal.StartsWith("F"))
                    {
                        int sensor = 0;
                        int.TryParse(strVal.Remove(0, 1), out sensor);
                        clAdjustParam.eSensorModel = (ESensorModel)((ushort)sensor);
                    }
                }
                else // We can't depend on the model name string.  Look for
                // closest match by dortanex version
                if (ClassImageProcessingConst.ulMajorVersionF13 == (ulBaseVersion & ClassImageProcessingConst.ulMajorVersionMask))
                {
                    // With no model name, the base version masked with ulMajorVersionMask picks
                    // the sensor: ulMajorVersionF13 maps to kSensorSD1, ulMajorVersionF7 maps to
                    // kSensorDP1, and any other value maps to kSensorUnknown.
                    clAdjustParam.eSensorModel = ESensorModel.kSensorSD1;
                }
                else if (ClassImageProcessingConst.ulMajorVersionF7 == (ulBaseVersion & ClassImageProcessingConst.ulMajorVersionMask))
                {
                    clAdjustParam.eSensorModel = ESensorModel.kSensorDP1;
                }
                else // others are unknown
                {
                    clAdjustParam.eSensorModel = ESensorModel.kSensorUnknown;
                }
            }
            else if (clAdjustParam.eProcessVersion == (EProcessVersion.sdqh_bayer_Ver))  //means the Version is BAYER_VERSION
            {
                // Newer files and X3FJpeg files get kSensorSDQH only when the process version set
                // above equals sdqh_bayer_Ver. All other cases get kSensorUnknown.
                clAdjustParam.eSensorModel = ESensorModel.kSensorSDQH;  //SDQH is Quattro H
            }
            else
            {
                clAdjustParam.eSensorModel = ESensorModel.kSensorUnknown;
            }

            short int16Tag = 0;
            // The numeric flash tag takes priority when it reads Ok, and any nonzero value means
            // the flash fired. Otherwise the status text decides: exactly "OFF" gives false, and
            // the comparison is case-sensitive, so "off" gives true. Any other non-empty text
            // gives true, and empty text gives false.
            if (_MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFlashAtCapture, ref int16Tag) == EmReturn.Ok)
            {
                clAdjustParam.bFlash = (int16Tag != 0);
            }
            else
            {
                // Standard EXIF value is Flash
                string strAcc = "";
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdStatus0, ref strAcc);
                if (!String.IsNullOrEmpty(strAcc))
                {
                    if (strAcc.Equals("OFF"))
                    {
                        clAdjustParam.bFlash = false;
                    }
                    else
                    {
                        clAdjustParam.bFlash = true;
                    }
                }
                else
                {
                    clAdjustParam.bFlash = false;
                }
            }

            // The size text comes from CmTagSubfileType, or from CmTagBodySerial when that read is
            // not Ok. Only "HI", "MED" and "LOW" map to sizes, matched case-sensitively; any other
            // text, including empty text, gives E_IMAGE_SIZE_NONE.
            strVal = "";
            // JPEGtinySizeHighFlag
            if (_MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagSubfileType, ref strVal) != EmReturn.Ok)
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagBodySerial, ref strVal);
            }

            if (strVal != "")
            {
                switch (strVal)
                {
                    case "HI": clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_HIGH; break;
                    case "MED": clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_MEDIUM; break;
                    case "LOW": clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_LOW; break;
                    default: clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_NONE; break;
                }
            }
            else
            {
                clAdjustParam.eImageSize = E_IMAGE_SIZE.E_IMAGE_SIZE_NONE;
            }

            // ColorSpaceFlag

            if (clAdjustParam.uiDevelopingDesignation == 0 ||
                clAdjustParam.uiDevelopingDesignation == 1 ||
                clAdjustParam.uiDevelopingDesignation == 2 ||
                clAdjustParam.uiDevelopingDesignation == 3)  // 0:All profiles 1:sRGB 2:AdobeRGB 3:ProPhotoRGB
            {
                // This block runs only when uiDevelopingDesignation is 0 to 3; for other values
                // eColorSpace is left as it was. The preference text is read as an int, and text
                // that does not parse leaves 0, which selects the maker color space taken from the
                // file's tag.
                string sXmlFilePath = "Preference/" + "X3FColorSpace";
                string colorSpaceCase = PreferenceManager.getSPhotoproXMLFileStringValue(sXmlFilePath);
                int ColorSpacexmlValues = 0;
                try
                {
                    int x = 0;
                    int.TryParse(colorSpaceCase, out x);
                    ColorSpacexmlValues = x;
                }
                catch
                {
                    ColorSpacexmlValues = 0;
                }

                if (_MainImageFileInfo.FileType == EmFileType.X3F || _MainImageFileInfo.FileType == EmFileType.X3FJpeg)
                {
                    // Preference values 1 to 4 each pick a fixed color space. Any other number
                    // falls back to sRGB.
                    switch (ColorSpacexmlValues)
                    {
                        case 0:
                            clAdjustParam.eColorSpace = getMakerColorSpaceFromTag(_MainImageFileInfo);
                            break;
                        case 1:
                            clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                            break;
                        case 2:
                            clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ProPhoto;
                            break;
                        case 3:  // Adobe RGB
                            clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_AdobeRGB;
                            break;
                        case 4:
                            clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_DisplayP3;
                            break;
                        default:
                            clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_SRGB;
                            break;
                    }
                    // The preference choice is first stored in clAdjustParam, and clAdjustParam is
                    // then passed to getColorSpacePhoto along with the file info. The value that
                    // call returns is what finally remains in eColorSpace.
                    clAdjustParam.eColorSpace = getColorSpacePhoto(_MainImageFileInfo, clAdjustParam);
                }
                else
                {
                    clAdjustParam.eColorSpace = E_COLOR_SPACE.E_COLOR_SPACE_ThroughRAW;  // good as default
                }
            }

            int[] arValue = new int[2];
            // Flash exposure compensation follows the exposure-bias pattern. For example, text
            // "-0.5" becomes (int)(-5.0) = -5 over 10, and missing data gives 0/10.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFlashExposureCompensation, ref arValue);
            if (arValue[1] != 0)
            {
                clAdjustParam.srFlashExposure.slNum = arValue[0];
                clAdjustParam.srFlashExposure.slDen = arValue[1];
            }
            else
            {
                string fevstring = "";
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFEV, ref fevstring);
                if (!String.IsNullOrEmpty(fevstring))
                {
                    float fev = 0.0f;
                    DortanexPhotoProUtility.floatParse(fevstring, ref fev);
                    clAdjustParam.srFlashExposure.slDen = 10;
                    clAdjustParam.srFlashExposure.slNum = ((int)(fev * 10));
                }
                else
                {
                    clAdjustParam.srFlashExposure.slNum = 0;
                    clAdjustParam.srFlashExposure.slDen = 10;
                }
                
            }

            strVal = "";
            // The text tag is tried first. When it does not read Ok, a custom lookup of
            // CmIfdIMAGEUNIQUEID is used, and only a byte[] result is turned into text, at two
            // upper-case hex digits per byte; for example, {0x0A, 0xFF} gives "0AFF". Any other
            // result leaves strVal as it was.
            if (_MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdIMAGEUNIQUEID, ref strVal) != EmReturn.Ok)
            {
                object obiUniqueImageID = SetAdjustmentParametersFileIO.getTagValueCustom(_MainImageFileInfo, EmTagID.CmIfdIMAGEUNIQUEID);
                if (obiUniqueImageID != null)
                {
                    if (obiUniqueImageID.GetType() == typeof(byte[]))
                    {
                        // Have to manually convert obiUniqueImageID to its hex value, unfortunately.
                        for (int i = 0; i < ((byte[])obiUniqueImageID).Length; i++)
                        {
                            strVal += ((byte[])obiUniqueImageID)[i].ToString("X2");
                        }
                    }
                }
            }

            // StringToHGlobalAnsi allocates unmanaged memory holding an ANSI copy of the text,
            // even when the text is empty. That block can only be released with
            // Marshal.FreeHGlobal by whoever owns clAdjustParam.
            clAdjustParam.pImageUniqueID = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strVal);
            // The caller's data type is stored unchanged, cast through int to E_IMAGE_DATA.
            clAdjustParam.eImageData = (E_IMAGE_DATA)(int)uiImageDataType;

            strVal = "";
            // Continuous-shooting text is looked up first. The DNG tag is read only when that text
            // comes back empty.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdContShootingAtCapture, ref strVal);
            if (strVal == "")
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagBorderItuCountry, ref strVal);   // for DNG
            }

            if (strVal != "")
            {
                string[] arStr = strVal.Split(' ');
                // The text must split on single spaces into exactly three tokens. Any other count
                // gives 0xffff and clears the bracket present flag.
                if (arStr.Length != 3)
                {
                    clAdjustParam.usBracket = 0xffff;
                    SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_BRACKET);
                }
                else
                {
                    UInt16 uValue = 0xffff, lValue = 0xffff;
                    bool bret1 = UInt16.TryParse(arStr[0], out uValue);
                    bool bret2 = UInt16.TryParse(arStr[2], out lValue);

                    // If either outer token fails to parse, the bracket is 0xffff, but unlike the
                    // token-count case the present flag is left as it was.
                    if (bret1 == false || bret2 == false)
                    {
                        clAdjustParam.usBracket = 0xffff;
                    }
                    else
                    {
                        // The first and third tokens are packed as the high and low byte, and the
                        // middle token is ignored. For example, "2 - 3" gives (2 << 8) | 3 =
                        // 0x0203 = 515. The UInt16 cast keeps only the low 16 bits, so a first
                        // token above 255 loses its high bits.
                        clAdjustParam.usBracket = (UInt16)((uValue << 8) | lValue);
                    }
                }
            }
            else
            {
                clAdjustParam.usBracket = 0xffff;
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_BRACKET);
            }

            strVal = "";
            // Burst text is read first, with the DNG tag as a fallback when it is empty.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdBurstAtCapture, ref strVal);
            if (strVal == "")
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagDigitalZoomRatio, ref strVal);  // for DNG
            }

            if (strVal != "")
            {
                UInt16 Value = 0xffff;
                // UInt16.TryParse sets Value to 0 on failure, so non-numeric or out-of-range text
                // stores 0 and keeps the present flag. Only text parsing to exactly 65535 clears
                // the flag below.
                UInt16.TryParse(strVal, out Value);
                clAdjustParam.usBurst = Value;

                if (clAdjustParam.usBurst == 0xffff)
                {
                    SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_BURST);
                }
            }
            else
            {
                // With no text at all, the burst is 0xffff and its present flag is cleared, the
                // same as an empty bracket.
                clAdjustParam.usBurst = 0xffff;
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_BURST);
            }

            strVal = "";

            // Older non-X3FJpeg files name the white balance in text, matched case-sensitively.
            // The pairs "Sunlight"/"Daylight", "Overcast"/"Cloudy" and "Incandescent"/"Tungsten"
            // each share one preset.
            if (_fileInfo.version < (uint)(EmVersion.X3F2_1_2_Ver) &&
                _fileInfo.FileType != EmFileType.X3FJpeg)
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdWBAtCapture, ref strVal);
                if (strVal != "")
                {
                    switch (strVal)
                    {
                        case "Auto":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_AUTO;
                            break;
                        case "Sunlight":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_SUNLIGHT;
                            break;
                        case "Daylight":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_SUNLIGHT;
                            break;
                        case "Shade":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_SHADE;
                            break;
                        case "Overcast":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_CLOUDY;
                            break;
                        case "Cloudy":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_CLOUDY;
                            break;
                        case "Incandescent":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_TUNGSTEN;
                            break;
                        case "Tungsten":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_TUNGSTEN;
                            break;
                        case "Fluorescent":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_FLUORESCENT;
                            break;
                        case "Flash":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_FLASH;
                            break;
                        case "Custom":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_CUSTOM;
                            break;
                        case "Monochrome":
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_MONOCHROME;
                            break;
                        default:
                            // Unknown text gives WB_PRESET_INIT and clears the WB present flag,
                            // the same as empty text below.
                            clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_INIT;
                            SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_WB);
                            break;
                    }
                }
                else
                {
                    clAdjustParam.eWB_Desc = EWhiteBalancePreset.WB_PRESET_INIT;
                    SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_WB);
                }
            }
            else
            {
                byte bValue = 0;
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdWBMode, ref bValue);
                // Newer files store the preset as a byte that is cast straight to
                // EWhiteBalancePreset, so a failed read stores preset 0. The present flag is not
                // touched on this path.
                clAdjustParam.eWB_Desc = (EWhiteBalancePreset)((ushort)bValue);
            }

            // The same version gate chooses between color-mode text and a byte. Text is matched
            // case-sensitively, and "FCBlue" maps to CM_FLAT as the switch shows.
            if (_fileInfo.version < (uint)(EmVersion.X3F2_1_2_Ver) &&
                _fileInfo.FileType != EmFileType.X3FJpeg)
            {
                string sColorMode = "";
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdColorAtCapture, ref sColorMode);
                if (sColorMode != "")
                {
                    switch (sColorMode)
                    {
                        case "Standard":
                            clAdjustParam.eCM_Desc = EColorMode.CM_STANDARD;
                            break;
                        case "Vivid":
                            clAdjustParam.eCM_Desc = EColorMode.CM_VIVID;
                            break;
                        case "Neutral":
                            clAdjustParam.eCM_Desc = EColorMode.CM_NEUTRAL;
                            break;
                        case "Portrait":
                            clAdjustParam.eCM_Desc = EColorMode.CM_PORTRAIT;
                            break;
                        case "Landscape":
                            clAdjustParam.eCM_Desc = EColorMode.CM_LANDSCAPE;
                            break;
                        case "FCBlue":
                            clAdjustParam.eCM_Desc = EColorMode.CM_FLAT;
                            break;
                        case "Sepia":
                            clAdjustParam.eCM_Desc = EColorMode.CM_SEPHIA;
                            break;
                        case "Monochrome":
                            clAdjustParam.eCM_Desc = EColorMode.CM_MONOCHROME;
                            break;
                        default:
                            // Unknown color-mode text gives CM_INITIAL and clears the CM present
                            // flag, the same as empty text below.
                            clAdjustParam.eCM_Desc = EColorMode.CM_INITIAL;
                            SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_CM);
                            break;
                    }
                }
                else
                {
                    clAdjustParam.eCM_Desc = EColorMode.CM_INITIAL;
                    SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_CM);
                }
            }
            else
            {
                byte bValue = 0;
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdColorMode, ref bValue);
                // Newer files cast the color-mode byte directly, so a failed read leaves bValue at
                // 0 and stores (EColorMode)0.
                clAdjustParam.eCM_Desc = (EColorMode)((ushort)bValue);
            }

            string Output1 = "";
            int[] _DNGShutterspeed = new int[2];
            if (_fileInfo.version < (uint)(EmVersion.X3F2_1_2_Ver) &&
                _fileInfo.FileType != EmFileType.X3FJpeg)
            {
                // Older files give the exposure as float text, scaled to hundredths and truncated;
                // for example, "0.5" becomes 50/100. Empty text or a failed parse leaves the array
                // at 0/0.
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdExposureAtCapture, ref Output1);

                if (Output1 != "")
                {
                    float fshu = 0.0f;
                    if (DortanexPhotoProUtility.floatParse(Output1, ref fshu) == true)
                    {
                        _DNGShutterspeed[0] = (int)(fshu * 100);
                        _DNGShutterspeed[1] = 100;
                    }
                }
            }
            else
            {
                // Newer files read a signed rational straight into the array.
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdExposure, ref _DNGShutterspeed);
            }

            // A zero denominator from either path marks the value as absent, stored as -1/-1 with
            // the shutter present flag cleared.
            if (_DNGShutterspeed[1] != 0)
            {
                clAdjustParam.srExpnet.slNum = _DNGShutterspeed[0];
                clAdjustParam.srExpnet.slDen = _DNGShutterspeed[1];
            }
            else
            {
                clAdjustParam.srExpnet.slNum = -1;
                clAdjustParam.srExpnet.slDen = -1;
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_SHUTTER);
            }

            string Output2 = "";
            int[] _DNGApex = new int[2];
            if (_fileInfo.version < (uint)(EmVersion.X3F2_1_2_Ver) &&
                _fileInfo.FileType != EmFileType.X3FJpeg)
            {
                // Older files hold this value as integer text, stored over 1; for example, "8"
                // becomes 8/1. Text with a decimal point fails int.TryParse and leaves 0/0.
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdApexAtCapture, ref Output2);
                if (Output2 != "")
                {
                    int iapex = 0;
                    if (int.TryParse(Output2, out iapex) == true)
                    {
                        _DNGApex[0] = iapex;
                        _DNGApex[1] = 1;
                    }
                }
            }
            else
            {
                uint[] uValue = new uint[2];
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmIfdApex, ref uValue);
                if (uValue[1] != 0)
                {
                    // Newer files hold a rational that is converted to thousandths and truncated,
                    // but still stored over 1. For example, 5/2 gives 2.5 * 1000 = 2500, stored as
                    // 2500/1, and a zero denominator leaves 0/0.
                    _DNGApex[0] = (int)((float)uValue[0] / (float)uValue[1] * 1000);
                    _DNGApex[1] = 1;
                }
            }

            // As with the shutter, a zero denominator gives -1/-1 and clears the APEX present
            // flag.
            if (_DNGApex[1] != 0)
            {
                clAdjustParam.srExptime.slNum = _DNGApex[0];
                clAdjustParam.srExptime.slDen = _DNGApex[1];
            }
            else
            {
                clAdjustParam.srExptime.slNum = -1;
                clAdjustParam.srExptime.slDen = -1;
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_APEX);
            }

            strVal = "";
            // Focus text is read first, with the DNG tag as a fallback when it is empty.
            _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.DortanexIfdFocusModeAtCapture, ref strVal);
            if (strVal == "")
            {
                _MainImageFileInfo.IfdInfo.getTagValue(EmTagID.CmTagCFARepeatPatternDim, ref strVal); // DNG
            }
            if (strVal != "")
            {
                // "AF", "NO LOCK", "M" and "AUTOSELECT" map directly. Unknown or empty text also
                // gives FOCUS_MODE_NO_LOCK but clears the focus present flag, so only the flag
                // tells it apart from a real "NO LOCK".
                switch (strVal)
                {
                    case "AF":
                        clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_AF);
                        break;
                    case "NO LOCK":
                        clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_NO_LOCK);
                        break;
                    case "M":
                        clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_M);
                        break;
                    case "AUTOSELECT":
                        clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_AUTOSELECT);
                        break;
                    default:
                        clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_NO_LOCK);
                        SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_FOCUS);
                        break;
                }
            }
            else
            {
                clAdjustParam.eFocus = (E_FOCUS_MODE.FOCUS_MODE_NO_LOCK);
                SetAdjustmentParameters.ReSetFieldPresents(clAdjustParam, EAdjustmentParameters.PARAM_SB_PARAM_EFLAGS_FOCUS);
            }

            // The debug rationals, the preview raw size and the two pointers are reset on every
            // call, replacing anything the caller had placed there, and bAutoProcess is switched
            // on.
            clAdjustParam.srDebug3.slNum = 0;
            clAdjustParam.srDebug3.slDen = 10;
            clAdjustParam.srDebug4.slNum = 0;
            clAdjustParam.srDebug4.slDen = 10;
            clAdjustParam.usPreviewRawWidth = 0;
            clAdjustParam.usPreviewRawHeight = 0;

            clAdjustParam.pPreliminaryFilename = IntPtr.Zero;
            clAdjustParam.pToneCurveEditorHistogram = IntPtr.Zero;
            clAdjustParam.bAutoProcess = true;
        }
    }
    #endregion //Program Class

}
