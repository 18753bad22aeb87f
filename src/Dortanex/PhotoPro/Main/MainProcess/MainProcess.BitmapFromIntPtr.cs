/*
 * Moves raw pixel data between unmanaged memory and SkiaSharp bitmaps, with small helpers for
 * adjustment parameters, capability lookup and the binning preference. createBitmapFromIntPtr and
 * diffBitmapVsIntPtr both take a converted buffer, stride and row count from
 * FileIOUtility.RGBX2RGB. They read source rows starting iStartSize bytes into src, and the sign
 * of iHeight sets the row order. Each frees the RGBX2RGB buffer with Marshal.FreeHGlobal on every
 * return path.
 */
using System;
using SkiaSharp;
using System.Drawing;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.PreferenceManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// Clears the present flag of each adjustment parameter whose field still holds its
        /// sentinel: 0xFFFF for bracketing and burst, __DUMMY__ for white balance, colour mode and
        /// focus mode, and -1 in slNum for both exposure fields. The checks are independent, so any
        /// mix can be reset in one call, and fields with real values are left as they are.
        /// </summary>
        private void resetFieldPresentsFromPROP(ref ClassAdjustmentParameters clsAdjustParam)
        {
            if (clsAdjustParam.usBracket == 0xFFFF)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_BRACKETING);
            }
            if (clsAdjustParam.usBurst == 0xFFFF)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_BURST);
            }
            if (clsAdjustParam.eWB_Desc == EWhiteBalancePreset.__DUMMY__)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_WB);
            }
            if (clsAdjustParam.eCM_Desc == EColorMode.__DUMMY__)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_COLOUR_MODE);
            }
            if (clsAdjustParam.srExpnet.slNum == -1)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_EXPNET);
            }
            if (clsAdjustParam.srExptime.slNum == -1)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_EXPTIME);
            }
            if (clsAdjustParam.eFocus == E_FOCUS_MODE.__DUMMY__)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.ADJ_PARAM_FOCUS_MODE);
            }
        }

        /// <summary>
        /// Copies iDataSize bytes from src into dest in slices of at most 10240 bytes, each landing
        /// at the same offset in dest as in src. dest must hold at least iDataSize bytes. An
        /// exception in any slice returns false, with earlier slices already copied. A size of zero
        /// or less copies nothing and returns true.
        /// </summary>
        private bool SplitCopy(nint src, ref byte[] dest, int iDataSize)
        {
            bool blRet = true;
            try
            {
                for (int idx = 0; idx < iDataSize;)
                {
                    int iStepSize = 0;

                    // The final slice is trimmed to what remains: 25000 bytes are copied as 10240,
                    // 10240 and 4520.
                    if(iDataSize < (idx + 10 * 1024))
                    {
                        iStepSize = iDataSize - idx;
                    }
                    else
                    {
                        iStepSize = 10 * 1024;
                    }
                    Marshal.Copy(src + idx, dest, idx, iStepSize);
                    idx += iStepSize;
                }
            }
            catch
            {
                blRet = false;
            }
            return blRet;
        }

        /// <summary>
        /// Fills bmp from the raw rows at src and returns true, or returns false without writing to
        /// bmp when the source looks blank. Rows are first staged in the RGBX2RGB buffer, then
        /// written into bmp pixel by pixel.
        /// </summary>
        private Boolean createBitmapFromIntPtr(nint src, ref SKBitmap bmp, int iStartSize, int iHeight)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, Math.Abs(bmp.Height));

            (nint scans0, int Stride, int h, int Height) = FileIOUtility.RGBX2RGB(bmp);

            int iRGB = 0;
            byte[] dmyArray = new byte[4];
            // Blank check: sums four bytes sampled every Stride/10 bytes over Stride*Height bytes.
            // With Stride 300 the step is 30, giving ten samples per row; a total under 50, as for
            // an all-zero source, counts as no image.
            for (int j = 0; j < (Stride * Height); j += (Stride/10))
            {
                Marshal.Copy(src + j + iStartSize, dmyArray, 0, dmyArray.Length);

                iRGB += dmyArray[0];
                iRGB += dmyArray[1];
                iRGB += dmyArray[2];
                iRGB += dmyArray[3];
            }
            dmyArray = null;

            Console.WriteLine("★★★iRGB[" + iRGB.ToString() + "]");
            if (iRGB < 50)
            {
                Console.WriteLine("★★★NoCopy");

                Marshal.FreeHGlobal(scans0);
                return false;
            }
            
            byte[] debugDataArray = new byte[Stride];

            // A positive iHeight means the source stores rows bottom-up, so target row y takes
            // source row bmp.Height - y - 1; otherwise rows keep their order.
            if (0 < iHeight)
            {
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(src + (bmp.Height - y - 1) * Stride + iStartSize, debugDataArray, 0, Stride);
                    Marshal.Copy(debugDataArray, 0, scans0 + (y * Stride), Stride);
                }

            }
            else
            {
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(src + y * Stride + iStartSize, debugDataArray, 0, Stride);
                    Marshal.Copy(debugDataArray, 0, scans0 + (y * Stride), Stride);
                }
            }
            // scans0 is only a converted copy, so the rows are written into the bitmap itself,
            // R, G, B as RGBX2RGB lays them out, before it is freed.
            for (int y = 0; y < Height; y++)
            {
                Marshal.Copy(scans0 + (y * Stride), debugDataArray, 0, Stride);
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Only the first three bytes of each pixel's slot are used, as red, green and
                    // blue, and this SKColor constructor makes the pixel fully opaque.
                    bmp.SetPixel(x, y, new SKColor(debugDataArray[x * 3], debugDataArray[x * 3 + 1], debugDataArray[x * 3 + 2]));
                }
            }
            debugDataArray = null;

            Marshal.FreeHGlobal(scans0);

            return true;
        }

        /// <summary>
        /// Compares the raw rows at src, read with the same offset and row order rule as
        /// createBitmapFromIntPtr, byte by byte over the full stride against the converted copy of
        /// bmp. Returns true at the first differing byte and false when all rows match, so true
        /// means the data differ.
        /// </summary>
        private Boolean diffBitmapVsIntPtr(nint src, ref SKBitmap bmp, int iStartSize, int iHeight)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

            (nint scans0, int Stride, int h, int Height) = FileIOUtility.RGBX2RGB(bmp);

            byte[] DataArray = new byte[Stride];
            byte[] dmyArray = new byte[Stride];

            for (int y = 0; y < Height; y++)
            {
                if (0 < iHeight)
                {
                    Marshal.Copy(src + (bmp.Height - y - 1) * Stride + iStartSize, DataArray, 0, Stride);
                }
                else
                {
                    Marshal.Copy(src + y * Stride + iStartSize, DataArray, 0, Stride);
                }
                Marshal.Copy(scans0 + (y * Stride), dmyArray, 0, Stride);

                for (int x = 0; x < Stride; x++)
                {
                    if (DataArray[x] != dmyArray[x])
                    {
                        dmyArray = null;
                        DataArray = null;
                        Marshal.FreeHGlobal(scans0);


                        Console.WriteLine("★★★Not Match i[" + y.ToString() + "] xx[" + x.ToString() + "]");
                        return true;
                    }
                }
            }
            dmyArray = null;
            DataArray = null;

            Marshal.FreeHGlobal(scans0);

            Console.WriteLine("★★★Match");

            return false;
        }

        /// <summary>
        /// Returns the capability entry for the image in a review window, or null when the ID is 0
        /// or the slot has no image file. checkX3FFileVersion fills the image ID string, camera
        /// individual number and hardware firmware version through its ref arguments. Together with
        /// the firmware version string and limit status, these select the entry from
        /// clsDllCapabilityDataList.
        /// </summary>
        private ClassDllCapabilityData getCapabilityClassFromWindowID(ushort usWindowID)
        {
            // Window IDs start at 1, so ID n uses array slot n - 1. ID 0 (no window developed yet) has no image.
            ImageFileInfo imageFileInfo = usWindowID == 0 ? null : reviewWindowInfoManagement.reviewWindowInfoItemArray[usWindowID - 1].imageFileInfo;
            if (imageFileInfo == null)
            {
                return null;
            }

            string strImageIDStr = "";
            UInt64 tmpd_CameraIndividualNum = 0;
            uint tmpf_CameraHardwareFWVersion = 0;
            checkX3FFileVersion(imageFileInfo, ref strImageIDStr,
                                                ref tmpd_CameraIndividualNum,
                                                ref tmpf_CameraHardwareFWVersion);

            string fCameraFWVer = getCamFWVersion(imageFileInfo);
            bool isLimitImage = imageFileInfo.getImageLimitStatus();
            ClassDllCapabilityData ret = SelectDllCapabilityData.selectDllCapabilityData(this.clsDllCapabilityDataList,
                                                                          tmpf_CameraHardwareFWVersion,
                                                                          strImageIDStr,
                                                                          tmpd_CameraIndividualNum,
                                                                          fCameraFWVer,
                                                                          isLimitImage);
            return ret;
        }

        /// <summary>
        /// Only a stored value of 0 gives BINNING_OFF; any other value gives BINNING_ON.
        /// </summary>
        public static EBinningSettingParameters eBinningSetting()
        {
            if (PreferenceManager.getSPhotoproXMLFileIntValue("Preference/Binning") == 0)
            {
                return EBinningSettingParameters.BINNING_OFF;
            }
            else
            {
                return EBinningSettingParameters.BINNING_ON;
            }
        }
    }
}
