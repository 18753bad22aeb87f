using System;
using SkiaSharp;
#if IOS || MACCATALYST
using SkiaSharp.Views.iOS;
#endif
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
#if IOS || MACCATALYST
using UIKit;
#endif
using static Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager;
using static Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassImageProcessingManager;


namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// Loads the image for the active review window into native memory and fills the out
        /// parameters. Before loading, it dumps the other two windows' images to their temp files.
        /// Returns a ReturnCode value, 1 for a null fileInfo, or -1 when the preliminary dump
        /// fails. Library errors are logged and rethrown as DortanexPhotoProException.
        /// </summary>
        public int getInputImage(ImageFileInfo fileInfo, int iLastActiveWindowNo, ref IntPtr cpInputImage, 
            ref IntPtr cpLensInfo, ref stRECT rcInputImagePixel , ref IntPtr cpCamFile, 
            ref uint uiImageDatType, ref IntPtr cpFile, ref IntPtr cpDngMakerNote, ref IntPtr cpDngRawData, // 230905_MOD 判定用データ対応
            ref uint dngMakerNoteOffset, ref uint dngRawDataOffset, bool isPreliminary = false, int x3i_index = -1) // 230905_MOD 判定用データ対応
        {
            DortanexPhotoProUtility.Log("Start");
            string strErrorMessage = null;
            if (null == fileInfo)
            {
                return 1;
            }

            RawImageInfo rawImageInfo = null;

            rcInputImagePixel.left = 0;
            rcInputImagePixel.top = 0;

            SKSizeI sizeInput = FileIOUtility.GetImageSize(fileInfo);
            if (0 >= rcInputImagePixel.right)
            {
                rcInputImagePixel.right = sizeInput.Width;
            }
            if (0 >= rcInputImagePixel.bottom)
            {
                rcInputImagePixel.bottom = sizeInput.Height;
            }

            int iResult = (int)ReturnCode.OK;

            int iSrcWindowNo = 0;
            int iDstWindowNo1 = 0;
            string strDstDumpFilePath1 = @"";
            string strDstDumpFilePath2 = @"";
            int dstDumpSize1 = 0;
            int dstDumpSize2 = 0;

            //　初期化中はアクティブウィンドウを1として考える。
            string strTmpFilePath = @"";
            // The active window picks which two other windows get dumped, and to which temp files.
            // For example, active window 2 dumps window 1 to TEMP_INPUT_IMAGE1 and window 3 to
            // TEMP_INPUT_IMAGE3, then looks for its own TEMP_INPUT_IMAGE2. Any unknown number is
            // treated as window 1.
            switch (iLastActiveWindowNo)
            {
                case (int)ReviewWindowNo.WINDOW1:
                default:
                    iLastActiveWindowNo = (int)ReviewWindowNo.WINDOW1;
                    iSrcWindowNo = (int)ReviewWindowNo.WINDOW2;
                    iDstWindowNo1 = (int)ReviewWindowNo.WINDOW3;
                    strDstDumpFilePath1 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE2;
                    strDstDumpFilePath2 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE3;
                    dstDumpSize1 = m_iInputImageSize2;
                    dstDumpSize2 = m_iInputImageSize3;
                    strTmpFilePath = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE1;
                    break;
                case (int)ReviewWindowNo.WINDOW2:
                    iSrcWindowNo = (int)ReviewWindowNo.WINDOW1;
                    iDstWindowNo1 = (int)ReviewWindowNo.WINDOW3;
                    strDstDumpFilePath1 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE1;
                    strDstDumpFilePath2 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE3;
                    dstDumpSize1 = m_iInputImageSize1;
                    dstDumpSize2 = m_iInputImageSize3;
                    strTmpFilePath = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE2;
                    break;
                case (int)ReviewWindowNo.WINDOW3:
                    iSrcWindowNo = (int)ReviewWindowNo.WINDOW1;
                    iDstWindowNo1 = (int)ReviewWindowNo.WINDOW2;
                    strDstDumpFilePath1 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE1;
                    strDstDumpFilePath2 = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE2;
                    dstDumpSize1 = m_iInputImageSize1;
                    dstDumpSize2 = m_iInputImageSize2;
                    strTmpFilePath = m_tmpPath + MainProcess.TEMP_INPUT_IMAGE3;
                    break;
            }

            // 他のウィンドウのDumpを退避
            if (IntPtr.Zero != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[iSrcWindowNo - 1].cpInputImage)
            {
                try
                {
                    dumpInputImage(strDstDumpFilePath1, dstDumpSize1, iSrcWindowNo);
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally
                {
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                }
            }

            IntPtr sizeSurface = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            IntPtr uipIndex = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
            if (IntPtr.Zero != m_reviewWindowInfoManagement.reviewWindowInfoItemArray[iDstWindowNo1 - 1].cpInputImage)
            {
                try
                {
                    dumpInputImage(strDstDumpFilePath2, dstDumpSize2, iDstWindowNo1);
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally
                {
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                }
            }

            // If this window already has a dump file, the image is restored from it and the method
            // returns early. Lens, camera and DNG outputs are not filled on this path.
            if (File.Exists(strTmpFilePath))
            {
                // Dumpファイルから現像する。
                try
                {
                    // 事前現像ファイルを調査
                    string strDatDumpImageFilePath = m_tmpPath + @"/" + fileInfo.FileName.GetHashCode().ToString();
                    // cpFile gets the pre-developed file path only when that file exists and this
                    // is not a preliminary run.
                    if (File.Exists(strDatDumpImageFilePath) && !isPreliminary)
                    {
                        byte[] acTmpBuf = new byte[1024]; // MAX_PATH
                        // The buffer holds 1024 chars and is zeroed for the name length plus one,
                        // so the copied name is NUL terminated. The encoded name must stay under
                        // that size.
                        cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * acTmpBuf.Length);
                        byte[] acFileName = (Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strDatDumpImageFilePath));
                        Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * acTmpBuf.Length], 0, cpFile, acFileName.Length + 1);
                        Marshal.Copy(acFileName, 0, cpFile, acFileName.Length);
                    }

                    if (IntPtr.Zero == m_InputSurface)
                    {
                        Marshal.StructureToPtr(65536u, uipIndex, false);
                        iResult = getSurfaceForImage(fileInfo, sizeSurface, uipIndex);
                        if ((int)ReturnCode.OK != iResult)
                        {
                            return iResult;
                        }
                    }
                    getInputImageFromDumpFile(strTmpFilePath);
                    cpInputImage = m_InputSurface;
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally
                {
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                }
                return (int)ReturnCode.OK;
            }

            // This seeds the surface index with 65536 before getSurfaceForImage reads it.
            Marshal.StructureToPtr(65536u, uipIndex, false);
            if (IntPtr.Zero == m_InputSurface)
            {
                iResult = getSurfaceForImage(fileInfo, sizeSurface, uipIndex);
                if ((int)ReturnCode.OK != iResult)
                {
                    return iResult;
                }
            }
            // 事前現像ファイルを調査
            string strDatImageFilePath = m_tmpPath + @"/" + fileInfo.FileName.GetHashCode().ToString();
            // A pre-developed cache is used only outside a preliminary run. A preliminary run
            // always develops the image again and then rewrites the cache below.
            if (File.Exists(strDatImageFilePath) && !isPreliminary)
            {
                try
                {
                    if (EmFileType.RAW == fileInfo.FileType || EmFileType.X3I == fileInfo.FileType)
                    {
                        // Only 14-bit and 12-bit Bayer RAW data is read from the cache. For other
                        // formats, cpInputImage gets the current surface without loading anything.
                        switch ( fileInfo.DataFormat )
                        {
                            // RAW
                            case (uint)EmDataFormat.EN_DTF_BAYER14 :
                            case (uint)EmDataFormat.EN_DTF_BAYER12 :
                                Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start 事前現像済みファイル読込:" + strDatImageFilePath);
                                getInputImageFromDumpFile(strDatImageFilePath);
                                Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end 事前現像済みファイル読込:" + strDatImageFilePath);
                                break;
                        }
                    }
                    cpInputImage = m_InputSurface;
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally
                {
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                }
                // 事前現像ファイルに紐づくlensInfo
                FileStream fsTmpLens = new FileStream(strDatImageFilePath + "_lens", FileMode.Open, FileAccess.Read);
                Byte[] fsTmpLensBytes = new byte[fsTmpLens.Length];
                fsTmpLens.Read(fsTmpLensBytes, 0, fsTmpLensBytes.Length);
                fsTmpLens.Close();
                cpLensInfo = convertByteToIntPtr(fsTmpLensBytes);
                // 事前現像ファイルに紐づくcamFile
                FileStream fsTmpCam = new FileStream(strDatImageFilePath + "_cam", FileMode.Open, FileAccess.Read);
                Byte[] fsTmpCamBytes = new byte[fsTmpCam.Length];
                fsTmpCam.Read(fsTmpCamBytes, 0, fsTmpCamBytes.Length);
                fsTmpCam.Close();
                cpCamFile = convertByteToIntPtr(fsTmpCamBytes);
                // 事前現像ファイルに記載された表示領域を設定
                rcInputImagePixel.right = (int)fileInfo.FileHeader.imageRows;
                rcInputImagePixel.bottom = (int)fileInfo.FileHeader.imageColumns;

                byte[] acTmpBuf = new byte[1024]; // MAX_PATH
                cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * acTmpBuf.Length);
                byte[] acFileName = (Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strDatImageFilePath));
                Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * acTmpBuf.Length], 0, cpFile, acFileName.Length + 1);
                Marshal.Copy(acFileName, 0, cpFile, acFileName.Length);
                return (int)ReturnCode.OK;
            }

            // The RAW path needs a second surface (sizeSurface6) as scratch space for
            // readRawImage. It is handed back with returnSurface after the read.
            if (EmFileType.RAW == fileInfo.FileType)
            {
                rawImageInfo = new RawImageInfo();
                string LensDBPath = getLensDBPath();
                uint uiMaxSize = (uint)Marshal.PtrToStructure(uipIndex, typeof(uint));
                rawImageInfo.rawImage = m_InputSurface;
                IntPtr refRawImageInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                IntPtr outRawImageInfoMaxSize = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
                // getSurface gets 131072 as the in/out max size; the value it writes back is
                // passed to returnSurface.
                uint iRawImageInfoMaxSize = 131072u;
                Marshal.StructureToPtr(iRawImageInfoMaxSize, outRawImageInfoMaxSize, false);
                try
                {
                    iResult = m_clsImageProcessingManager.getSurface(
                        (m_clsImageProcessingManager.stNumberOfSurface.sizeSurface6),
                        refRawImageInfo, outRawImageInfoMaxSize);
                    if ((int)ReturnCode.OK != iResult)
                    {
                        Marshal.FreeHGlobal(refRawImageInfo);
                        Marshal.FreeHGlobal(outRawImageInfoMaxSize);
                        return (int)ReturnCode.MEM_ERROR;
                    }
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    Marshal.FreeHGlobal(refRawImageInfo);
                    Marshal.FreeHGlobal(outRawImageInfoMaxSize);
                    Marshal.FreeHGlobal(uipIndex);
                    Marshal.FreeHGlobal(sizeSurface);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    Marshal.FreeHGlobal(refRawImageInfo);
                    Marshal.FreeHGlobal(outRawImageInfoMaxSize);
                    Marshal.FreeHGlobal(uipIndex);
                    Marshal.FreeHGlobal(sizeSurface);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally 
                {
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                }
                iRawImageInfoMaxSize = (uint)Marshal.PtrToStructure(outRawImageInfoMaxSize, typeof(uint));
                IntPtr ipRawImageInfo = (IntPtr)Marshal.PtrToStructure(refRawImageInfo, typeof(IntPtr));

                DortanexPhotoProUtility.garbageCollect();
                int iUnCompSize = 0;
                m_fileIoManager.readRawImage(fileInfo, LensDBPath, rawImageInfo, ipRawImageInfo, ref iUnCompSize);
                // 非圧縮サイズを格納
                setImageSizeToActiveWindow(iLastActiveWindowNo, iUnCompSize);
                iResult = m_clsImageProcessingManager.returnSurface(ipRawImageInfo, iRawImageInfoMaxSize);
                // 非圧縮データ格納
                cpInputImage = rawImageInfo.rawImage;
                cpLensInfo = convertByteToIntPtr(rawImageInfo.lensInfo);
                cpCamFile = convertByteToIntPtr(rawImageInfo.camFile);
                uiImageDatType = rawImageInfo.typeImageData;
                rcInputImagePixel.right = (int)fileInfo.FileHeader.imageRows;
                rcInputImagePixel.bottom = (int)fileInfo.FileHeader.imageColumns;

                // A preliminary run writes the developed image, lens info and camera file, so
                // later calls can take the cache path above.
                if (isPreliminary)
                {
                    //取得した現像データorデフォルトの現像データをファイルに書き出す
                    iResult = dumpPreliminaryInputImage(strDatImageFilePath, iUnCompSize, rawImageInfo.rawImage);

                    if (iResult != (int)ReturnCode.OK)
                    {
                        // If the dump fails, the method returns -1 and skips the lens and camera
                        // files, so no cache is left half written.
                        return -1;
                    }
                    else
                    {
                        // lensInfo.binを保存
                        FileStream fsTmpLens = new FileStream(strDatImageFilePath + "_lens", FileMode.Create, FileAccess.Write);
                        fsTmpLens.Write(rawImageInfo.lensInfo, 0, rawImageInfo.lensInfo.Length);
                        fsTmpLens.Close();
                        // camFile.binを保存
                        FileStream fsTmpCam = new FileStream(strDatImageFilePath + "_cam", FileMode.Create, FileAccess.Write);
                        fsTmpCam.Write(rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                        fsTmpCam.Close();

                        // RAW 事前現像ファイルから読み込んだ画像にファイルパスを記録
                        byte[] acTmpBuf = new byte[1024]; // MAX_PATH
                        cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * acTmpBuf.Length);
                        byte[] acFileName = (Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(strDatImageFilePath));
                        Marshal.Copy(new byte[Marshal.SizeOf(typeof(byte)) * acTmpBuf.Length], 0, cpFile, acFileName.Length + 1);
                        Marshal.Copy(acFileName, 0, cpFile, acFileName.Length);
                        DortanexPhotoProUtility.InitLog("◆◆◆ end   getPreInputImage:" + fileInfo.FileName + "->" + strDatImageFilePath);
                    }

                }
            }
            else if (EmFileType.DNG == fileInfo.FileType || EmFileType.M_RAW == fileInfo.FileType || EmFileType.HII == fileInfo.FileType)
            {
                try
                {
                    uint uiMaxSize = (uint)Marshal.PtrToStructure(uipIndex, typeof(uint));
                    // DNG, M_RAW and HII files are developed natively. The MakerNote and RAW IFD
                    // blocks are also returned with their offsets.
                    iResult = getDNGImputImage(fileInfo, iLastActiveWindowNo, ref cpInputImage);
                    if ((int)ReturnCode.OK != iResult)
                    {
                        DortanexPhotoProUtility.Log("error return of getDNGImputImage() : " + iResult.ToString());
                        return iResult;
                    }

                    iResult = getDNGAdjustParamInfo(fileInfo, ref cpDngMakerNote, ref cpDngRawData, // 230905_MOD 判定用データ対応
                    ref dngMakerNoteOffset, ref dngRawDataOffset); // 230905_MOD 判定用データ対応
                    if ((int)ReturnCode.OK != iResult)
                    {
                        DortanexPhotoProUtility.Log("error return of getDNGAdjustParamInfo() : " + iResult.ToString());
                        return iResult;
                    }

                    // The visible area is the DefaultCropSize tag, in width-then-height order.
                    long[] iaDefaultCropSize = new long[2];
                    fileInfo.getTagValue(m_fileIoManager.getTagIDRawDefaultCropSize(fileInfo), ref iaDefaultCropSize);
                    rcInputImagePixel.right = (int)iaDefaultCropSize[0];
                    rcInputImagePixel.bottom = (int)iaDefaultCropSize[1];
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred when RawImage of Dng read. msg:" + (e).Message);
                    Marshal.FreeHGlobal(uipIndex);
                    Marshal.FreeHGlobal(sizeSurface);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
            }
            else
            {
                // Any other file type uses its preview, rotated by EXIF orientation and stored as
                // an uncompressed bottom-up BMP in the input surface.
                SKImage skimage = null;
                try
                {
                    try
                    {
                        iResult = m_mainProcess.getPreviewImage(fileInfo, ref skimage);
                        if (iResult != (int)ReturnCode.OK)
                        {
                            DortanexPhotoProUtility.garbageCollect();
                            return iResult;
                        }
                        else
                        {
#if IOS || MACCATALYST
                            UIImage uiimagepreview = skimage.ToUIImage();
#endif

                            ushort usDngRotate = 0;
                            fileInfo.getTagValue(EmTagID.EXIF_TAG_ORIENTATION, ref usDngRotate);
                            if (0 != usDngRotate)
                            {
                                // These are EXIF orientation values mapped to transforms. Value 1
                                // and unknown values leave the image unchanged.
                                Dictionary<ushort, FileIOUtility.RotateFlipType> dicIccorrect = new Dictionary<ushort, FileIOUtility.RotateFlipType>
                            {
                                { 6, FileIOUtility.RotateFlipType.Rotate90FlipNone },
                                { 3, FileIOUtility.RotateFlipType.Rotate180FlipNone },
                                { 8, FileIOUtility.RotateFlipType.Rotate270FlipNone },
                                { 2, FileIOUtility.RotateFlipType.RotateNoneFlipX },
                                { 7, FileIOUtility.RotateFlipType.Rotate90FlipX },
                                { 4, FileIOUtility.RotateFlipType.Rotate90FlipY },
                                { 5, FileIOUtility.RotateFlipType.Rotate270FlipX }
                            };
                                FileIOUtility.RotateFlipType rotateFlipType = default(FileIOUtility.RotateFlipType);
                                if (dicIccorrect.TryGetValue(usDngRotate, out rotateFlipType))
                                {
                                    FileIOUtility.RotateFlip(ref skimage, rotateFlipType);
                                }
                            }
                        }
                    }
                    catch (DortanexPhotoProException spe)
                    {
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + (spe).Message);
                        DortanexPhotoProException.throwDortanexException(spe);
                    }

                    // The rectangle is read after rotation, so a 90 or 270 degree rotation swaps
                    // width and height.
                    rcInputImagePixel.right = skimage.Width;
                    rcInputImagePixel.bottom = skimage.Height;

                    DortanexPhotoProUtility.garbageCollect();

                    (IntPtr argb, int length, int width, int height) newpungkey = FileIOUtility.RGBX2RGB(skimage);

                    // This is the pixel byte count, stride × rows. For example, a 3000-byte stride
                    // and 1000 rows gives 3,000,000 bytes, and the file size field becomes
                    // 3,000,054.
                    int iSizeInput = Math.Abs(newpungkey.length * newpungkey.height);
                    cpInputImage = m_InputSurface;
                    // The 0x36-byte header is a 14-byte BMP file header plus a 40-byte (0x28) info
                    // header. Pixel data starts at offset 0x36.
                    byte[] bHeader = new byte[0x36];
                    bHeader[0x00] = 0x42;
                    bHeader[0x01] = 0x4D;
                    BitConverter.GetBytes(iSizeInput + 0x36).CopyTo(bHeader, 0x02);
                    BitConverter.GetBytes(0x36).CopyTo(bHeader, 0x0A);
                    BitConverter.GetBytes(0x28).CopyTo(bHeader, 0x0E);
                    byte[] ipsizeW = BitConverter.GetBytes(rcInputImagePixel.right);
                    byte[] ipsizeH = BitConverter.GetBytes(rcInputImagePixel.bottom);
                    ipsizeW.CopyTo(bHeader, 0x12);
                    // A positive height here marks the BMP as bottom-up, which matches the
                    // reversed row copy below.
                    ipsizeH.CopyTo(bHeader, 0x16);
                    ipsizeW = null; ipsizeH = null;

                    // The BMP format requires the plane count to be 1.
                    BitConverter.GetBytes((ushort)1).CopyTo(bHeader, 0x1A);

                    // Bits per pixel is bytes per row divided by width, times 8. For example, 3000
                    // / 1000 × 8 = 24.
                    BitConverter.GetBytes((ushort)(newpungkey.length / newpungkey.width * 8)).CopyTo(bHeader, 0x1C);

                    Marshal.Copy(bHeader, 0, cpInputImage, bHeader.Length);
                    bHeader = null;

                    byte[] byaTmpbuf = new byte[newpungkey.length];

                    for (int i = 0; i < newpungkey.height; i++)
                    {
                        // Rows are copied in reverse order: i = 0 takes the last source row,
                        // giving bottom-up BMP order.
                        Marshal.Copy(newpungkey.argb + (newpungkey.length * ((newpungkey.height - (i + 1)))), byaTmpbuf, 0, newpungkey.length);
                        Marshal.Copy(byaTmpbuf, 0, cpInputImage + 0x36 + (i * newpungkey.length), newpungkey.length);
                    }

                    byaTmpbuf = null;

                    // The RGB buffer from RGBX2RGB is native memory and is freed here once it has
                    // been copied.
                    Marshal.FreeHGlobal(newpungkey.argb);

                    // The stored size includes the 0x36 header, so a later dump writes the header
                    // and the pixels together.
                    switch (iLastActiveWindowNo)
                    {
                        case (int)ReviewWindowNo.WINDOW1:
                            m_iInputImageSize1 = iSizeInput + 0x36;
                            break;
                        case (int)ReviewWindowNo.WINDOW2:
                            m_iInputImageSize2 = iSizeInput + 0x36;
                            break;
                        case (int)ReviewWindowNo.WINDOW3:
                            m_iInputImageSize3 = iSizeInput + 0x36;
                            break;
                    }
                }
                catch (DortanexPhotoProException spe)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                    throw;
                }
                catch (Exception e)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                    DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
                }
                finally
                {
                    // The preview image is disposed on every path, including after errors.
                    if (null != skimage)
                    {
                        skimage.Dispose();
                        skimage = null;
                    }
                    if (null != strErrorMessage)
                    {
                        logOut(strErrorMessage);
                    }
                    DortanexPhotoProUtility.garbageCollect();
                }
            }
            DortanexPhotoProUtility.Log("End");
            return (int)ReturnCode.OK;
        }

        // 指定されたSurfaceを取得
        private int getSurfaceForImage(ImageFileInfo fileInfo, IntPtr ipSurface, IntPtr uipIndex)
        {
            int iResult = (int)ReturnCode.OK;
            string strErrorMessage = string.Empty;

            try
            {
                // Surface取得
                if ((EmFileType.DNG == fileInfo.FileType) || (EmFileType.M_RAW == fileInfo.FileType) || (EmFileType.HII == fileInfo.FileType))
                {
                    iResult = m_clsImageProcessingManager.getSurface(
                        (m_clsImageProcessingManager.stNumberOfSurface.sizeSurface4), ipSurface, uipIndex);
                }
                else
                {
                    iResult = m_clsImageProcessingManager.getSurface(
                        (m_clsImageProcessingManager.stNumberOfSurface.sizeSurface4), ipSurface, uipIndex);
                }
                if ((int)ReturnCode.OK == iResult)
                {
                    // Surfaceデータ格納
                    m_InputSurface = (IntPtr)Marshal.PtrToStructure(ipSurface, typeof(IntPtr));
                }
                else
                {
                    Marshal.FreeHGlobal(uipIndex);
                    Marshal.FreeHGlobal(ipSurface);
                    m_InputSurface = IntPtr.Zero;
                    return (int)ReturnCode.MEM_ERROR;
                }
            }
            catch (DortanexPhotoProException spe)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                Marshal.FreeHGlobal(uipIndex);
                Marshal.FreeHGlobal(ipSurface);
                m_InputSurface = IntPtr.Zero;
                throw;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + (e).Message);
                Marshal.FreeHGlobal(uipIndex);
                Marshal.FreeHGlobal(ipSurface);
                m_InputSurface = IntPtr.Zero;
                DortanexPhotoProException.throwDortanexException(e, ref strErrorMessage);
            }
            finally
            {
                if (!string.IsNullOrEmpty(strErrorMessage))
                {
                    logOut(strErrorMessage);
                }
            }
            return iResult;
        }

        // 画像の取得
        private int getDNGImputImage(ImageFileInfo fileInfo, int iLastActiveWindowNo, ref IntPtr cpInputImage)
        {
            // 画像サイズを取得
            SKSizeI sizeInput = FileIOUtility.GetImageSize(fileInfo);

            // 資源確保（全体）
            IntPtr refRawImage = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            IntPtr outRawImageMaxSize = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
            // getSurface gets 131072 as the in/out max size; the value it writes back is passed to
            // returnSurface.
            uint iRawImageMaxSize = 131072u;
            Marshal.StructureToPtr(iRawImageMaxSize, outRawImageMaxSize, false);

            // Surface取得
            try
            {
                int iResult = m_clsImageProcessingManager.getSurface(
                    (m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5), refRawImage, outRawImageMaxSize);
                if ((int)ReturnCode.OK != iResult)
                {
                    Marshal.FreeHGlobal(refRawImage);
                    Marshal.FreeHGlobal(outRawImageMaxSize);
                    return (int)ReturnCode.MEM_ERROR;
                }
            }
            catch (DortanexPhotoProException spe)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + (spe).Message);
                Marshal.FreeHGlobal(refRawImage);
                Marshal.FreeHGlobal(outRawImageMaxSize);
                throw;
            }

            iRawImageMaxSize = (uint)Marshal.PtrToStructure(outRawImageMaxSize, typeof(uint));
            IntPtr ipRawImage = (IntPtr)Marshal.PtrToStructure(refRawImage, typeof(IntPtr));
            Marshal.FreeHGlobal(refRawImage);
            Marshal.FreeHGlobal(outRawImageMaxSize);

            // DNG画像
            RawImageInfo rawImageInfo = new RawImageInfo();
            rawImageInfo.rawImage = m_InputSurface;
            EmReturn iFileStatus = m_fileIoManager.readDngProcess6RawImage(fileInfo, rawImageInfo, ipRawImage);

            if (iFileStatus != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when RawImage of Dng read. rtn:" + iFileStatus.ToString());
                m_clsImageProcessingManager.returnSurface(ipRawImage, iRawImageMaxSize);
                return (int)ReturnCode.FILE_ERROR;
            }

            setImageSizeToActiveWindow(iLastActiveWindowNo, (int)rawImageInfo.rowSize);

            // 非圧縮データ格納
            m_clsImageProcessingManager.returnSurface(ipRawImage, iRawImageMaxSize);

            cpInputImage = rawImageInfo.rawImage;

            return (int)ReturnCode.OK;
        }

        // DNGのMakerNoteとRAWのIFDデータを取得
        private int getDNGAdjustParamInfo(ImageFileInfo fileInfo, ref IntPtr cpDngMakerNote, ref IntPtr cpDngRawData, // 230905_MOD 判定用データ対応
            ref uint dngMakerNoteOffset, ref uint dngRawDataOffset) // 230905_MOD 判定用データ対応
        {
            EmReturn isFileStatus = EmReturn.OK;
            
            uint uiIFDOffset = 0;
            Byte[] pcIFDData = null;

            isFileStatus = m_fileIoManager.getMakerNoteIFDData(fileInfo, out uiIFDOffset, out pcIFDData);

            if (isFileStatus != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when MakerNoteIFDData of Dng read. rtn:" + isFileStatus.ToString());
                return (int)ReturnCode.FILE_ERROR;
            }

            dngMakerNoteOffset = uiIFDOffset;
            cpDngMakerNote = convertByteToIntPtr(pcIFDData);

            uint uiRawIFDOffset = 0;
            Byte[] pcRawIFDData = null;
            isFileStatus = m_fileIoManager.getRawIFDData(fileInfo, out uiRawIFDOffset, out pcRawIFDData);

            if (isFileStatus != EmReturn.OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when RawIFDData of Dng read. rtn:" + isFileStatus.ToString());
                return (int)ReturnCode.FILE_ERROR;
            }

            dngRawDataOffset = uiRawIFDOffset;
            cpDngRawData = convertByteToIntPtr(pcRawIFDData);

            return (int)ReturnCode.OK;
        }

        /// <summary>
        /// Records the byte size used when this window's image is dumped. Unknown window numbers
        /// are ignored.
        /// </summary>
        private void setImageSizeToActiveWindow(int iLastActiveWindowNo, int iUnCompSize)
        {
            switch (iLastActiveWindowNo)
            {
                case (int)ReviewWindowNo.WINDOW1:
                    m_iInputImageSize1 = iUnCompSize;
                    break;
                case (int)ReviewWindowNo.WINDOW2:
                    m_iInputImageSize2 = iUnCompSize;
                    break;
                case (int)ReviewWindowNo.WINDOW3:
                    m_iInputImageSize3 = iUnCompSize;
                    break;
            }
        }
    }
}
