using System;
using System.Text;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Main.MainControl;
using Preference = Dortanex.PhotoPro.Manager.PreferenceManager;
using System.Security.Cryptography;
using Talnoza.AMC;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Collections.Generic;
using Dortanex.PhotoPro.Manager.ImageProcessingManager.Interopt;
using System.Threading;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Class that sends the parameters to be used as a callback function of the alignment manager
    /// </summary>
    public partial class MainProcess
    {
        private void ExceptionMsgBoxShowIF(int code, string text)
        {
            if (1 == code)
                return;

            // Log output
            logOut(String.Format("C{0}", code));
        }


        /// <summary>
        /// Deploy output image in cpoutputimage buffer
        /// </summary>
        /// <param name="cpOutputImage">Output image holding the instruction pointer buffer</param>
        /// <param name="bmp">Bitmap of image output</param>
        /// <param name="bufSize">Size of the image buffer output</param>
        /// <param name="isNeedTempDump">True if have to output temp image down,False if it is not necessary to dump is</param>
        private EmMainReturn DeployOutputImage(
            System.IntPtr cpOutputImage,
            bool isUseSurfaceManager,
            ClassAdjustmentParameters clsAdjustParam,
            ref Bitmap bmp,
            ref int bufSize,
            bool isNeedTempDump,
            bool isFirst,
            ImageFileInfo fileInfo
            )
        {
            DortanexPhotoProUtility.Log("Start");

            EmMainReturn emReturn = EmMainReturn.OK;

            int iImgBufSize = 0;

            // deploying Image buffer
            byte[] bs = new byte[6];
            Marshal.Copy(cpOutputImage, bs, 0, 6);

            // Check whether it well Obtained image buffer described
            if (bs[0] == 66 && bs[1] == 77)
            {
                int iWidth = 0;
                int iHeight = 0;
                int iBitPixel = 0;

                byte[] wBs = new byte[54];
                Marshal.Copy(cpOutputImage, wBs, 0, 54);

                iWidth = BitConverter.ToInt32(wBs, 18);
                iHeight = BitConverter.ToInt32(wBs, 22);
                iBitPixel = BitConverter.ToInt16(wBs, 28);
                DortanexPhotoProUtility.Log("******** [editImage Output: outBMPWidth:" + iWidth.ToString());
                DortanexPhotoProUtility.Log("******** [editImage Output: outBMPHeight:" + iHeight.ToString());

                int biSizeImage = BitConverter.ToInt32(wBs, 2);
                if (biSizeImage != 0)
                {
                    // dwSize not 0 just allocate buffer
                    iImgBufSize = biSizeImage;
                }
                else
                {
                    iWidth = BitConverter.ToInt32(wBs, 18);
                    iHeight = BitConverter.ToInt32(wBs, 22);
                    if (iHeight < 0)
                        iHeight = Math.Abs(iHeight);

                    // (width * height * (bit pixcel /bigten)+ Header length)
                    iImgBufSize = (iWidth * iHeight * (iBitPixel / 8)) + 54;
                }

                // ヘッダ情報領域をfree
                wBs = null;

                // 制御実行直前のサイズを設置（TentativeupdateImage()に格納するために必要）
                bufSize = iImgBufSize;

                if (isNeedTempDump)
                {
#if DEBUG
                    // dump  temp.bin
                    String dumpfileName = "temp.bin";
                    dumpOutputTempImage(m_tmpPath + @"\" + dumpfileName, iImgBufSize, iHeight, cpOutputImage, isFirst);
#else
                    // 通常ファイルにもテンポラリの画像を出力させる(バーを進捗させるため)
                    String dumpfileName = "temp.bin";
                    dumpOutputTempImage(m_tmpPath + @"\" + dumpfileName, iImgBufSize, iHeight, cpOutputImage, isFirst);
#endif
                    return EmMainReturn.OK;
                }

                byte[] lBuffer = null;
                DortanexPhotoProUtility.garbageCollect();
                try 
                {
                    if (iBitPixel != 48)
                    {
                        // dump if same WindowID temp exists .exist to judge
                        String lastTempFileName = m_tmpPath + Const.TMP_CACHE_BIN + clsAdjustParam.usWindowID.ToString() + Const.TMP_CACHE_EXT;
                        if (File.Exists(lastTempFileName))
                        {
                            int lastWidth = 0;
                            int lastHeight = 0;

                            byte[] arrHeader = new byte[54];

                            var stream = new FileStream(lastTempFileName, FileMode.Open, FileAccess.Read);

                            stream.Read(arrHeader, 0, arrHeader.Length);

                            // EditImage Width Height Get
                            lastWidth = Math.Abs(BitConverter.ToInt32(arrHeader, 18));
                            lastHeight = Math.Abs(BitConverter.ToInt32(arrHeader, 22));

                            // Garbage collection
                            arrHeader = null;
                            stream.Close();
                            stream = null;
                            DortanexPhotoProUtility.garbageCollect();

                            // Same size in the case of master fixed process: dump again and finish
                            if (lastWidth == iWidth && lastHeight == Math.Abs(iHeight))
                            {
                                if (clsAdjustParam.uiDevelopingDesignation == 0 ||
                                    clsAdjustParam.uiDevelopingDesignation == 1)
                                {
#if DEBUG
                                    // Double dump
                                    DortanexPhotoProUtility.garbageCollect();
                                    File.Delete(lastTempFileName);
                                    dumpOutputTempImage(lastTempFileName, iImgBufSize, iHeight, cpOutputImage, isFirst);

                                    return EmMainReturn.OK;
#else
                                    // 通常ファイルにもテンポラリの画像を出力させる(バーを進捗させるため)
                                    DortanexPhotoProUtility.garbageCollect();
                                    File.Delete(lastTempFileName);
                                    dumpOutputTempImage(lastTempFileName, iImgBufSize, iHeight, cpOutputImage, isFirst);

                                    return EmMainReturn.OK;
#endif
                                }
                            }
                        }

                        // Refresh image buffer and bitmap acquire
                        IntPtr intPtrCharBuffer = IntPtr.Add(cpOutputImage, 54);

                        // RGB 4byte packing adjustment
                        int pack = (iBitPixel * iWidth) / 8;       // Number of bytes
                        if (pack % 4 > 0)
                        {
                            int remain = 4 - pack % 4;
                            pack += remain;
                        }

                        // Allocation of area in bitmap
                        bmp = new Bitmap(iWidth,
                                            Math.Abs(iHeight),
                                            System.Drawing.Imaging.PixelFormat.Format24bppRgb
                                        );

                        // Lock the bit
                        Rectangle rectLock = new Rectangle(0, 0,
                                                            iWidth, Math.Abs(iHeight)
                                                          );
                        BitmapData bmpData = bmp.LockBits(rectLock,
                                                          System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                          System.Drawing.Imaging.PixelFormat.Format24bppRgb
                                                         );

                        uint uiLockSize = (uint)(pack * Math.Abs(iHeight));

                       // Create an image
                        if (iHeight > 0)
                        {
                            // if Lines Family memory copying one by one
                            byte[] lineBuff = new byte[bmpData.Stride];
                            for (int i = 0; i < bmpData.Height; i++)
                            {
                                Marshal.Copy(IntPtr.Add(intPtrCharBuffer, bmpData.Stride * (bmpData.Height - (i + 1))), lineBuff, 0, bmpData.Stride);
                                Marshal.Copy(lineBuff, 0, IntPtr.Add(bmpData.Scan0, i * bmpData.Stride), bmpData.Stride);
                            }
                            lineBuff = null;
                        }
                        else
                        {
                            // Copy memory in bitmap area
                            CopyMemory(bmpData.Scan0, intPtrCharBuffer, uiLockSize);
                        }

                        // uninstall
                        bmp.UnlockBits(bmpData);
                        bmpData = null;

                        intPtrCharBuffer = IntPtr.Zero;

                        if (clsAdjustParam.uiDevelopingDesignation == 9 && IntPtr.Size != 4)
                        {
                            Console.WriteLine("★★★★★★★★★★簡易結果の場合、要求サイズで作成する Start: " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                            var size = new System.Drawing.Size((int)clsAdjustParam.usWidth, (int)clsAdjustParam.usHeight);

                            quickImage = (System.Drawing.Image)bmp.Clone();

                            bmp = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                            Console.WriteLine("★★★★★★★★★★簡易結果の場合、要求サイズで作成する End: " + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                        }
                        DortanexPhotoProUtility.garbageCollect();

                        if ((clsAdjustParam.uiDevelopingDesignation == 0 ||
                            clsAdjustParam.uiDevelopingDesignation == 1) && clsAdjustParam.usWindowID != 0)
                        {
#if DEBUG
                            File.Delete(lastTempFileName);
                            dumpOutputTempImage(lastTempFileName, iImgBufSize, iHeight, cpOutputImage, isFirst);
#else

                            // 通常ファイルにもテンポラリの画像を出力させる(バーを進捗させるため)
                            File.Delete(lastTempFileName);
                            dumpOutputTempImage(lastTempFileName, iImgBufSize, iHeight, cpOutputImage, isFirst);
#endif
                        }
                    }
                    else  // For TIFF 16bit image
                    {
                        // buff allocate buffer
                        lBuffer = new byte[iImgBufSize];
                        if (lBuffer == null)
                        {
                            DortanexPhotoProUtility.Log("new byte[" + iImgBufSize + "] failed. throw OutOfMemoryException");
                            DortanexPhotoProException.throwDortanexException(new OutOfMemoryException());
                        }

                        Marshal.Copy(cpOutputImage, lBuffer, 0, iImgBufSize);

                        GCHandle hpin = new GCHandle();
                        hpin = GCHandle.Alloc(lBuffer, GCHandleType.Pinned);
                        if (iHeight < 0)
                        {
                            iHeight *= -1;
                        }

                        // RGB 4byte packing adjustment (6 bytes per pixel)
                        int stride48 = iWidth * 6;
                        if (stride48 % 4 > 0)
                        {
                            stride48 += 4 - stride48 % 4;
                        }

                        bmp = new Bitmap(iWidth, iHeight,
                                         System.Drawing.Imaging.PixelFormat.Format48bppRgb
                                        );

                        BitmapData bmpData48 = bmp.LockBits(new Rectangle(0, 0, iWidth, iHeight),
                                                            System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                            System.Drawing.Imaging.PixelFormat.Format48bppRgb
                                                           );
                        for (int i = 0; i < iHeight; i++)
                        {
                            Marshal.Copy(lBuffer, 54 + i * stride48, IntPtr.Add(bmpData48.Scan0, i * bmpData48.Stride), iWidth * 6);
                        }
                        bmp.UnlockBits(bmpData48);
                        bmpData48 = null;

                        hpin.Free();
                    }
                }
                catch (Exception e)
                {
                    if (bmp != null)
                    {
                        bmp.Dispose();
                        bmp = null;
                    }

                    lBuffer = null;

                    // Garbage collection
                    DortanexPhotoProUtility.garbageCollect();

                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);

                    if (IntPtr.Size == 4)
                    {
                        // Construct path file name Bin
                        String tempFileName = m_tmpPath + Const.TMP_CACHE_BIN + clsAdjustParam.usWindowID.ToString() + Const.TMP_CACHE_EXT;

                        // It deletes it first if there is
                        File.Delete(tempFileName);

                        // Image is outputed by surface manager
                        dumpOutputTempImage(tempFileName, iImgBufSize, iHeight, cpOutputImage, isFirst);
                    }
                    else
                    {
                        DortanexPhotoProException.throwDortanexException(e);
                    }
                }
            }
            DortanexPhotoProUtility.Log("End");
            return emReturn;
        }

        private void convertColor(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustParam, int bufSize, ref IntPtr cpOutputImage, int iWidth, int iHeight)
        {
            var drvCalorDirPath = AppDomain.CurrentDomain.BaseDirectory + @"\spool\drivers\color";
            string profilePath = drvCalorDirPath + @"\ICCProfile_sRGB.icc";

            if (Directory.Exists(drvCalorDirPath) && File.Exists(profilePath) &&
                 4u != clsAdjustParam.uiDevelopingDesignation &&
                 6u != clsAdjustParam.uiDevelopingDesignation &&
                 5u != clsAdjustParam.uiDevelopingDesignation &&
                 7u != clsAdjustParam.uiDevelopingDesignation)
            {
                ColorConvertedBitmap cBmp = null;

                E_COLOR_SPACE colorSpace = E_COLOR_SPACE.SRGB;

                if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_RAW)
                {
                    colorSpace = clsAdjustParam.eColorSpace;
                }
                else
                {
                    colorSpace = getMakerColorSpaceFromTag(fileInfo);
                }

                int stride = iWidth * 3;

                if (stride % 4 != 0)
                {
                    // [-4byte pack adjustment]
                    stride += 4 - (stride % 4);
                }

                BitmapSource SrcBmpSource = null;

                SrcBmpSource = BitmapSource.Create(iWidth, Math.Abs(iHeight), 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null, IntPtr.Add(cpOutputImage, 54), bufSize - 54, stride);

                // Garbage collection
                DortanexPhotoProUtility.garbageCollect();

                // For output sRGB
                System.Windows.Media.ColorContext dstBitmapColorContext = new System.Windows.Media.ColorContext(new Uri(profilePath));
                System.Windows.Media.ColorContext sorceColorContext = null;

                bool isSetSourceColorContext = false;

                switch (colorSpace)
                {
                    // AdobeRGB
                    case E_COLOR_SPACE.ADOBE_RGB:
                        string adobePath = drvCalorDirPath + @"\ICCProfile_AdobeRGB.icc";

                        if (File.Exists(adobePath))
                        {
                            sorceColorContext = new System.Windows.Media.ColorContext(new Uri(adobePath));
                            isSetSourceColorContext = true;
                        }

                        break;

                    // AppleRGB
                    case E_COLOR_SPACE.APPLE_RGB:
                        string appleRGBPath = drvCalorDirPath + @"\ICCProfile_AppleRGB.icc";

                        if (File.Exists(appleRGBPath))
                        {
                            sorceColorContext = new System.Windows.Media.ColorContext(new Uri(appleRGBPath));
                            isSetSourceColorContext = true;
                        }

                        break;

                    // ColorMatchRGB
                    case E_COLOR_SPACE.COLOR_MATCH_RGB:
                        string colorMatchRGBPath = drvCalorDirPath + @"\ICCProfile_ColorMatchRGB.icc";

                        if (File.Exists(colorMatchRGBPath))
                        {
                            sorceColorContext = new System.Windows.Media.ColorContext(new Uri(colorMatchRGBPath));
                            isSetSourceColorContext = true;
                        }

                        break;

                    // ROMMRGB
                    case E_COLOR_SPACE.ROMM_RGB:
                        string rommgPath = drvCalorDirPath + @"\ICCProfile_ROMMRGB.icc";

                        if (File.Exists(rommgPath))
                        {
                            sorceColorContext = new System.Windows.Media.ColorContext(new Uri(rommgPath));
                            isSetSourceColorContext = true;
                        }

                        break;

                    default:
                        // Set any sRGB has a color profile on the target image
                        sorceColorContext = new System.Windows.Media.ColorContext(new Uri(profilePath));
                        isSetSourceColorContext = true;
                        break;
                }

                if (isSetSourceColorContext)
                {

                    // Color space conversion processing
                    cBmp = new ColorConvertedBitmap(SrcBmpSource, sorceColorContext, dstBitmapColorContext, System.Windows.Media.PixelFormats.Bgr24);

                    // Buffer cpOutputimage partial emptying
                    cBmp.CopyPixels(new System.Windows.Int32Rect(0, 0, iWidth, Math.Abs(iHeight)), IntPtr.Add(cpOutputImage, 54), bufSize - 54, stride);

                    // Garbage collection function object free
                    sorceColorContext = null;
                    dstBitmapColorContext = null;
                    SrcBmpSource = null;
                    cBmp = null;

                    // Garbage collection
                    DortanexPhotoProUtility.garbageCollect();

                    /************************************************************************************************
                    *
                    * For some reason the above color conversion, I Image plane black-out. Which follows, Image
                    * I Do the process to twist.
                    *
                    * (Inhibit a decrease in the processing speed of the image)
                    *
                    ************************************************************************************************/

                    // Buffer cpOutputimage partial emptying
                    SrcBmpSource = BitmapSource.Create(iWidth, Math.Abs(iHeight), 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null, IntPtr.Add(cpOutputImage, 54), bufSize - 54, stride);

                    System.Windows.Media.ColorContext dstBitmapColorContext2 = new System.Windows.Media.ColorContext(new Uri(profilePath));
                    var sourceProfilePath = getProfilePath();

                    System.Windows.Media.ColorContext sorceColorContext2 = null;

                    if (!string.IsNullOrEmpty(sourceProfilePath))
                    {
                        sorceColorContext2 = new System.Windows.Media.ColorContext(new Uri(sourceProfilePath));
                    }
                    else
                    {
                        sorceColorContext2 = new System.Windows.Media.ColorContext(new Uri(profilePath));
                    }

                    cBmp = new ColorConvertedBitmap(SrcBmpSource, dstBitmapColorContext2, sorceColorContext2, System.Windows.Media.PixelFormats.Bgr24);

                    dstBitmapColorContext2 = null;
                    sorceColorContext2 = null;
                    SrcBmpSource = null;

                    // Garbage collection
                    DortanexPhotoProUtility.garbageCollect();

                    cBmp.CopyPixels(new System.Windows.Int32Rect(0, 0, iWidth, Math.Abs(iHeight)), IntPtr.Add(cpOutputImage, 54), bufSize - 54, stride);

                    // Garbage collection function object free
                    dstBitmapColorContext2 = null;
                    sorceColorContext2 = null;
                    SrcBmpSource = null;
                    cBmp = null;
                }

                // Garbage collection
                DortanexPhotoProUtility.garbageCollect();
            }
        }

        /// <summary>
        /// Auto Get Adjust Parameters to use adjustments after the 1st time(Auto)
        /// Note: attention effect when being added and in addition, are treated as something with less adjustment parameter
        /// Call adjustment parameter acquisition ( The automatic), the midway window which had been open and reopened ,
        /// loss of midway results door court, which was developed by adjustment parameter window that were carried out, is now
        /// [ Apply changes] carried out by the button.
        /// </summary>
        /// <param name="uiImageDataType">Image developed type</param>
        /// <param name="clsAdjustmentParameters">Adjust parameter (the actual parameters used to adjust the internal)</param>
        /// <param name="cpInputImage">Target image buffer</param>
        /// <param name="param">Image parameter</param>
        /// <param name="funcProgressBarCallBack">Percentage progress callback function</param>
        /// <param name="objData">Misc. data parameter</param>
        /// <returns></returns>
        private int getAutoAdjustParam_1St(
            ImageFileInfo fileInfo,
            UInt32 uiImageDataType,
            ref ClassAdjustmentParameters clsAdjustmentParameters,
            IntPtr cpInputImage,
            ref FuncImagePram param,
            funcPtrPercentage funcProgressBarCallBack,
            IntPtr objData
            )
        {
            DortanexPhotoProUtility.Log("Start");    // MethodBase.GetCurrentMethod().Name

            int iReturn = 0;

            #region new spec color space

            if (fileInfo.FileType != EmFileType.EM_FILE_TYPE_DORTANEX_RAW && fileInfo.FileType != EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                byte[] length = BitConverter.GetBytes((UInt16)getMakerColorSpaceFromTag(fileInfo));
                byte[] bs = new byte[8];
                Marshal.Copy(cpInputImage, bs, 0, bs.Length);
                length.CopyTo(bs, 6);
                Marshal.Copy(bs, 0, cpInputImage, bs.Length);
            }

            #endregion

            #region RAW Spec kind difference of Dortanex camera

            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_RAW || fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                switch (fileInfo.DataFormat)
                {
                    case (uint)ERAW_FORMAT.ERF_SD1_12BIT:
                    case (uint)ERAW_FORMAT.ERF_SD1_14BIT:
                        clsAdjustmentParameters.eSensorModel = ESensorModel.SD1;
                        break;
                    case (uint)ERAW_FORMAT.ERF_SD1M_12BIT:
                    case (uint)ERAW_FORMAT.ERF_SD1M_14BIT:
                        clsAdjustmentParameters.eSensorModel = ESensorModel.SD1M;
                        break;
                    case (uint)ERAW_FORMAT.ERF_16X_S:
                    case (uint)ERAW_FORMAT.ERF_16X_M:
                    case (uint)ERAW_FORMAT.ERF_16X_L:
                    case (uint)ERAW_FORMAT.ERF_16X_S_MONO:
                        clsAdjustmentParameters.eSensorModel = ESensorModel.Five_FOVEON;
                        break;
                }
            }

            #endregion

            // Copy type work
            clsAdjustmentParameters.copy(ref param.m_clsAutoAdjustmentParameters);

            // ADJPRM-UI_AdjustmentList
            param.m_clsAutoAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
            param.m_clsAutoAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

            // Set ID of the window last opened in MainWindow, if it is not 0
            if (m_reviewWindowInfoManagement.lastActiveWindowNo != 0 &&
                param.m_clsAutoAdjustmentParameters.usWindowID != (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo)
            {
                param.m_clsAutoAdjustmentParameters.usWindowID = (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo;
                SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.eImageUniqueID);
            }

            // Only RAW image: [Paste camera setup data] check whether there as a REP file .exist, if not, set FieldPredent
            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_RAW || fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                if (param.m_clsAutoAdjustmentParameters.pCamfileData == IntPtr.Zero &&
                    SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ePCamFileData))
                {
                    SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ePCamFileData);
                }
            }

            // [Application unique ID of image] application ID of image Check if it exists if it does not exist, if it does not set FieldPredent
            // * Only in the case of 1G, this table is necessary
            if (param.m_clsAutoAdjustmentParameters.pImageUniqueID == IntPtr.Zero &&
                SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID))
            {
                SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID);
            }

            // Only RAW image: [Lens profile data] check whether there as a LEP file .exist, if not, set FieldPredent
            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_RAW || fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                if (param.m_clsAutoAdjustmentParameters.pLensProfileData == IntPtr.Zero &&
                    SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ePLensProfileData))
                {
                    SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ePLensProfileData);
                }
            }

            // Check pin if Null  and  field Presents ON and  memory copy
            resetFieldPresentsFromPROP(ref param.m_clsAutoAdjustmentParameters);

            // Acquisition of adjustment parameter
            switch (fileInfo.DataFormat)
            {
                // small image
                case (UInt32)ERAW_FORMAT.ERF_SD1_12BIT:    // Foveon_X3F_SD1_12bit.
                case (UInt32)ERAW_FORMAT.ERF_SD1M_12BIT:   // Foveon_X3F_SD1m_12bit.
                case (UInt32)ERAW_FORMAT.ERF_SD1_14BIT:    // Foveon_X3F_SD1_14bit.
                case (UInt32)ERAW_FORMAT.ERF_SD1M_14BIT:   // Foveon_X3F_SD1m_14bit.
                case (UInt32)ERAW_FORMAT.ERF_16X_S:        // Foveon_X3F_SDQh_16bit.
                case (UInt32)ERAW_FORMAT.ERF_16X_M:        // Foveon_X3F_SDQhM_16bit.
                case (UInt32)ERAW_FORMAT.ERF_16X_L:        // Foveon_X3F_SDQuattroH_16bit.
                case (UInt32)ERAW_FORMAT.ERF_16X_S_MONO:   // Foveon_X3F_SDQhM_16bit_Color
                    {
                        iReturn = 0;
                        break;
                    }

                // large image detailed condition acquisition processing
                
                // Note: universal access, small image and big even now pass through Here(because it wrote up as image of small size)

                default:
                    {
                        // Auto Setting Out of adjustments parameter
                        iReturn = getAutoAdjustmentParametersMainProcess(fileInfo, cpInputImage, ref param.m_clsAutoAdjustmentParameters, funcProgressBarCallBack, objData, param.m_clsAutoAdjustmentParameters.uiDevelopingDesignation);
                        break;
                    }
            }

            if (iReturn != 0)
            {
                // Exception display process
                ExceptionMsgBoxShowIF(iReturn, "Occurrence of an DLL error getPickerAdjustmentParameter()");

                return iReturn;
            }

            // Reset the image unique ID flag
            SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.eImageUniqueID);
            DortanexPhotoProUtility.Log("End");
            return iReturn;
        }

        /// <summary>
        /// Save the setting parameters
        /// </summary>
        /// <param name="clsAdjustmentParameters">Image adjustment parameter</param>
        /// <param name="cpInputImage">Target image buffer</param>
        /// <param name="uiImageDataType">Image developed type</param>
        /// <returns></returns>
        private EmMainReturn setSaveImageParam(
            uint uiImageDataType,
            ImageFileInfo fileInfo,
            ref ClassAdjustmentParameters clsAdjustmentParameters,
            ref IntPtr cpInputImage)
        {
            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                // O(゚Д゚)O 動画は、とりあえず親のRAW設定で保存
                var backupMode = clsAdjustmentParameters.eProcessMode;

                fillAdjustParamFromFileInfo(fileInfo.x3fDataList[0], uiImageDataType, ref clsAdjustmentParameters);

                clsAdjustmentParameters.eProcessMode = backupMode;
            }
            else
            {
                // Filled with attribute information read from image
                fillAdjustParamFromFileInfo(fileInfo, uiImageDataType, ref clsAdjustmentParameters);
            }

            //伸長補正の調整追加対応保存のタイミング
            if (fileInfo.FileType != EmFileType.EM_FILE_TYPE_DORTANEX_RAW && fileInfo.FileType != EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW
                && fileInfo.FileType != EmFileType.EM_FILE_TYPE_DORTANEX_TIFF && fileInfo.FileType != EmFileType.EM_FILE_TYPE_FOVEON_TYPE2_TIFF)
            {
                byte[] length = BitConverter.GetBytes((UInt16)clsAdjustmentParameters.eColorSpace);
                byte[] bs = new byte[8];
                Marshal.Copy(cpInputImage, bs, 0, bs.Length);
                length.CopyTo(bs, 6);
                Marshal.Copy(bs, 0, cpInputImage, bs.Length);
            }
            return EmMainReturn.OK;
        }

        /// <summary>
        /// CallBack function need No Exception Msg Area
        /// </summary>
        /// <param name="fileInfo">File information</param>
        /// <param name="clsAdjustmentParameters">Adjust parameter</param>
        /// <returns>return 0 is OK seek</returns>
        private int getPickerAdjustParam(ImageFileInfo fileInfo, ref FuncImagePram param, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            DortanexPhotoProUtility.Log("Start");    // MethodBase.GetCurrentMethod().Name

            int iReturn = getPickerAdjustmentParameters(fileInfo, param.cpInputImage, ref clsAdjustmentParameters, param.pickerMode, param.pickerPositionX, param.pickerPositionY, param.progressBarCallBack, param.objData);
            if (iReturn != 0)
            {
                // Exception display process
                ExceptionMsgBoxShowIF(iReturn, "Occurrence of an DLL error getPickerAdjustmentParameter()");

                return iReturn;
            }

            #region Side step processing

            // Adjustment tool --- Onmptic point adjustment  postscript(Both with verticality)
            if (param.pickerMode == E_SELF_ADJ.RIGHT_TOP)
            {
                bool isNoDataHorizontal = SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus2) ||
                                          SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus1) ||
                                          SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus0);

                bool isNoDataVertical = SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus5) ||
                                        SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus4) ||
                                        SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePickerAdjStatus3);

                // "Add both with verticality"As the condition, FieldPrecent,ATTR edgemodeProcessas
                if (isNoDataHorizontal && !isNoDataVertical)
                {
                    SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eDefringeSwitch);
                    clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.HORIZONTAL;
                }
                else if (!isNoDataHorizontal && isNoDataVertical)
                {
                    SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eDefringeSwitch);
                    clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.VERTICAL;
                }
                else if (isNoDataHorizontal && isNoDataVertical)
                {
                    SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eDefringeSwitch);
                    clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.BOTH;
                }
            }

            #endregion

            // Set parameters for paint pot
            clsAdjustmentParameters.copyAutoParam(ref param.m_clsAdjustmentParameters);

            DortanexPhotoProUtility.Log("End");
            return iReturn;
        }

        /// <summary>
        /// Get pretreatment requests
        /// </summary>
        /// <param name="fileInfo">Image file information</param>
        /// <param name="clsAdjustmentParameters">Picker mode and point Adjustment parameters set</param>
        /// <param name="stAdjustmentParameters">Priming request process adjustment parameter structure</param>
        /// <returns>process returns</returns>
        private EmMainReturn getPreparationRequestProcess(
            ImageFileInfo fileInfo,
            ref ClassAdjustmentParameters clsAdjustmentParameters,
            ref FuncImagePram param,
            ref StructAdjustmentParameters stAdjustmentParameters)
        {
            EmMainReturn emReturn = EmMainReturn.OK;

            emReturn = checkPointerOfAdjustParam(fileInfo, ref clsAdjustmentParameters, ref param);

            // Set the width and height (or had not changed)
            if (m_usLastWidth == clsAdjustmentParameters.usWidth)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputWidth);
            }
            else if (m_usLastWidth != clsAdjustmentParameters.usWidth)
            {
                if (!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputWidth))
                {
                    SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eOutputWidth);
                }
            }

            if (m_usLastHeight == clsAdjustmentParameters.usHeight)
            {
                SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputHeight);
            }
            else if (m_usLastHeight != clsAdjustmentParameters.usHeight)
            {
                if (!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputHeight))
                {
                    SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eOutputHeight);
                }
            }

            // Check the NULL check pointer and connect It is necessary (as adjustment parameter list and a class of C#)
            resetFieldPresentsFromPROP(ref clsAdjustmentParameters);

            //#### Copy parameter
            m_clsParameterManager.makeAdjustmentParametersList(ref stAdjustmentParameters, clsAdjustmentParameters);

            // Only RAW , before calling buffer analysis of LIB-side , Write the camera model information to the list
            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_RAW || fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_X3FRAW)
            {
                switch (fileInfo.DataFormat)
                {
                    // small image
                    case (UInt32)ERAW_FORMAT.ERF_SD1_12BIT:    // Foveon_X3F_SD1_12bit.
                    case (UInt32)ERAW_FORMAT.ERF_SD1_14BIT:    // Foveon_X3F_SD1_14bit.
                        {
                            clsAdjustmentParameters.eSensorModel = ESensorModel.SD1;
                            stAdjustmentParameters.eSensorModel = ESensorModel.SD1;
                            break;
                        }
                    case (UInt32)ERAW_FORMAT.ERF_SD1M_12BIT:    // Foveon_X3F_SD1m_12bit.
                    case (UInt32)ERAW_FORMAT.ERF_SD1M_14BIT:    // Foveon_X3F_SD1m_14bit.
                        {
                            clsAdjustmentParameters.eSensorModel = ESensorModel.SD1M;
                            stAdjustmentParameters.eSensorModel = ESensorModel.SD1M;
                            break;
                        }
                    // large image
                    case (UInt32)ERAW_FORMAT.ERF_16X_S:        // Foveon_X3F_SDQh_16bit.
                    case (UInt32)ERAW_FORMAT.ERF_16X_M:        // Foveon_X3F_SDQhM_16bit.
                    case (UInt32)ERAW_FORMAT.ERF_16X_L:        // Foveon_X3F_SDQuattroH_16bit.
                    case (UInt32)ERAW_FORMAT.ERF_16X_S_MONO:   // Foveon_X3F_SDQhM_16bit_Color
                        {
                            clsAdjustmentParameters.eSensorModel = ESensorModel.Five_FOVEON;
                            stAdjustmentParameters.eSensorModel = ESensorModel.Five_FOVEON;
                            break;
                        }
                }
            }

            // Use only Foveon X3 TIFF
            if (fileInfo.FileType == EmFileType.EM_FILE_TYPE_DORTANEX_TIFF || fileInfo.FileType == EmFileType.EM_FILE_TYPE_FOVEON_TYPE2_TIFF || fileInfo.FileType == EmFileType.EM_FILE_TYPE_FOVEON_TIFF)
            {
                // [Unable to get model information and certainish]Because reversing process to another camera model information is described as .
                stAdjustmentParameters.eSensorModel = ESensorModel.Five_TIFF;

                UInt16[] pCamera = new UInt16[4];
                fileInfo.getTagValue((UInt16)EmTagID.CAMERA_TYPE_ID_TIFF, ref pCamera);

                if (pCamera[0] == 7)
                {
                    stAdjustmentParameters.eSensorModel = ESensorModel.X3GP;
                }
                else if (pCamera[0] == 8)
                {
                    stAdjustmentParameters.eSensorModel = ESensorModel.X3FF_H;
                }
            }
            return emReturn;
        }
    }
}
