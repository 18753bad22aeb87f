/*
 * Loads the input image for one of three review windows into a native surface and returns it with
 * lens info, camera file name, pixel rectangle, a checkpoint path and, for DNG files, maker-note
 * and raw IFD blocks. getInputImage first has the other two windows' current inputs dumped to temp
 * files. It then takes the first source that applies: this window's own dump, a preliminary
 * checkpoint keyed by the hash of the file name, a raw read for normal files, a DNG read, or a
 * decoded bitmap copied behind a 54-byte bitmap header. Shared state is m_InputSurface, which
 * getSurfaceForImage fills when it is zero and later calls reuse, and the per-window sizes
 * m_iInputImageSize1 to 3. Temporary work buffers come from the image processing manager's
 * getSurface and go back through returnSurface.
 */
using System;
using Dortanex.PhotoPro.Manager.FileIOManager;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;
using System.Drawing;
using System.IO;
using System.Text;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// MainProcess 処理クラス
    /// </summary>
    public partial class MainProcess
    {
        #region メソッド

        /// <summary>
        /// アクティブウィンドウで事前現像したファイルから入力データと画像サイズを取得する
        /// </summary>
        /// <param name="fileInfo">ファイルパス</param>
        /// <param name="iLastActiveWindowNo">前回現像必要ウィンドウ(1～3)</param>
        /// <param name="cpInputImage">取得した入力データ</param>
        /// <param name="cpLensInfo">取得したレンズ情報</param>
        /// <param name="rcInputImagePixel">取得した画像サイズ</param>
        /// <param name="cpCamFile">取得したカメラファイル名</param>
        /// <param name="uiImageDatType">ファイルから取得した入力データ種別</param>
        /// <param name="cpFile">取得した事前現像結果ファイル</param>
        /// <returns>正常時:0 異常時:エラー番号</returns>
        public int getInputImage(ImageFileInfo fileInfo,
                                    int iLastActiveWindowNo,
                                    ref IntPtr cpInputImage,
                                    ref IntPtr cpLensInfo,
                                    ref stRECT rcInputImagePixel,
                                    ref IntPtr cpCamFile,
                                    ref UInt32 uiImageDatType,
                                    ref IntPtr cpFile,
                                    ref IntPtr cpDngMakerNote,
                                    ref IntPtr cpDngRawData,
                                    ref UInt32 dngMakerNoteOffset,
                                    ref UInt32 dngRawDataOffset,
                                    bool isPreliminary = false,
                                    int x3i_index = -1)
        {
            DortanexPhotoProUtility.Log("Start", false);
            string errInfo = null;

            // A null file info returns error code 1 before any unmanaged memory is allocated or
            // any temp file is touched.
            if (null == fileInfo)
            {
                return 1;
            }

            RawImageInfo rawImageInfo = null;
            // The origin is reset, but right and bottom keep a positive value passed in by the
            // caller. Only zero or negative values are filled from the file's size: right 0 with a
            // 6000-pixel-wide file becomes 6000. Most branches below overwrite both values, but
            // the own-dump branch returns with them as set here.
            rcInputImagePixel.left = 0;
            rcInputImagePixel.top = 0;
            Size originalSize = FileIOUtility.GetImageSize(fileInfo);
            if (0 >= rcInputImagePixel.right)
            {
                rcInputImagePixel.right = originalSize.Width;
            }
            if (0 >= rcInputImagePixel.bottom)
            {
                rcInputImagePixel.bottom = originalSize.Height;
            }
            int rtn = 0;

            int targetDisplay = 0;
            int anotherDisplayA = 0;
            string anotherDisplayDattmpA = "";
            string anotherDisplayDattmpB = "";
            int anotherDisplayImageSizeA = 0;
            int anotherDisplayImageSizeB = 0;
            string currentDisplayDattmp = "";

            #region 事前現像画像には3パターンある
            // Maps the active window to the two other windows, their dump paths and stored sizes,
            // and its own dump path. For window 2, the other windows are 1 and 3, the dumps are
            // TEMP_INPUT_IMAGE1 and TEMP_INPUT_IMAGE3, and its own is TEMP_INPUT_IMAGE2. Despite
            // its name, targetDisplay is the first other window, not the active one.
            switch (iLastActiveWindowNo)
            {
                case 1:
                    targetDisplay = 2;
                    anotherDisplayA = 3;
                    anotherDisplayDattmpA = m_tmpPath + TEMP_INPUT_IMAGE2;
                    anotherDisplayDattmpB = m_tmpPath + TEMP_INPUT_IMAGE3;
                    anotherDisplayImageSizeA = this.m_iInputImageSize2;
                    anotherDisplayImageSizeB = this.m_iInputImageSize3;
                    currentDisplayDattmp = m_tmpPath + TEMP_INPUT_IMAGE1;
                    break;
                case 2:
                    targetDisplay = 1;
                    anotherDisplayA = 3;
                    anotherDisplayDattmpA = m_tmpPath + TEMP_INPUT_IMAGE1;
                    anotherDisplayDattmpB = m_tmpPath + TEMP_INPUT_IMAGE3;
                    anotherDisplayImageSizeA = this.m_iInputImageSize1;
                    anotherDisplayImageSizeB = this.m_iInputImageSize3;
                    currentDisplayDattmp = m_tmpPath + TEMP_INPUT_IMAGE2;
                    break;
                case 3:
                    targetDisplay = 1;
                    anotherDisplayA = 2;
                    anotherDisplayDattmpA = m_tmpPath + TEMP_INPUT_IMAGE1;
                    anotherDisplayDattmpB = m_tmpPath + TEMP_INPUT_IMAGE2;
                    anotherDisplayImageSizeA = this.m_iInputImageSize1;
                    anotherDisplayImageSizeB = this.m_iInputImageSize2;
                    currentDisplayDattmp = m_tmpPath + TEMP_INPUT_IMAGE3;
                    break;
                // Any number outside 1 to 3 is treated as window 1. iLastActiveWindowNo itself is
                // rewritten, so the size bookkeeping further down also lands on window 1.
                default:
                    iLastActiveWindowNo = 1;
                    targetDisplay = 2;
                    anotherDisplayA = 3;
                    anotherDisplayDattmpA = m_tmpPath + TEMP_INPUT_IMAGE2;
                    anotherDisplayDattmpB = m_tmpPath + TEMP_INPUT_IMAGE3;
                    anotherDisplayImageSizeA = this.m_iInputImageSize2;
                    anotherDisplayImageSizeB = this.m_iInputImageSize3;
                    currentDisplayDattmp = m_tmpPath + TEMP_INPUT_IMAGE1;
                    break;
            }
            #endregion 事前現像画像には3パターンある

            #region 前回事前現像無し画像読込 1
            // The array is indexed by window number minus one. When the first other window holds a
            // native image, dumpInputImage receives that window's dump path and its stored size.
            if (this.m_reviewWindowInfoManagement.reviewWindowInfoItemArray[targetDisplay - 1].cpInputImage != IntPtr.Zero)
            {
                try
                {
                    dumpInputImage(anotherDisplayDattmpA, anotherDisplayImageSizeA, targetDisplay);
                }
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        this.logOut(errInfo);
                    }
                }
            }
            #endregion

            #region 前回事前現像無し画像読込 2
            // Two unmanaged cells receive getSurface's outputs: a pointer-sized slot for the
            // surface address and a UInt32 slot for its size. They are allocated before the
            // own-dump branch because both that branch and the main path may pass them to
            // getSurfaceForImage.
            IntPtr ipSurface3 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            IntPtr uipIndex3 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
            // Same dump step for the second other window, using its own path and stored size.
            if (this.m_reviewWindowInfoManagement.reviewWindowInfoItemArray[anotherDisplayA - 1].cpInputImage != IntPtr.Zero)
            {
                try
                {
                    dumpInputImage(anotherDisplayDattmpB, anotherDisplayImageSizeB, anotherDisplayA);
                }
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        this.logOut(errInfo);
                    }
                }
            }

            #endregion

            #region この画像が前回事前現像処理されている場合のパターン
            // If this window's own dump file exists, the image is reloaded from it and OK is
            // returned at once. The source file is not read, and lens info, camera file and DNG
            // outputs are left as the caller passed them.
            if (File.Exists(currentDisplayDattmp))
            {
                try
                {
                    // The checkpoint name is the temp folder plus the file name string's hash
                    // code. The checkpoint branch below builds the same text, so both refer to the
                    // same file.
                    string conversionFilePath = m_tmpPath + @"\" + fileInfo.FileName.GetHashCode();
                    // The checkpoint path is handed back in cpFile only when a checkpoint exists
                    // and this is not a preliminary run; otherwise cpFile is left unchanged.
                    if (File.Exists(conversionFilePath) && (!isPreliminary))
                    {
                        // PF事前現像に存在するファイル名を戻り値に入れる。なければ、何も入れない
                        Char[] filePath = new char[1024];
                        // The block is sized from the 1024-element array. The first copy zeroes
                        // the path's byte length plus one byte from an all-zero array, then the
                        // encoded path is written over it. For a 30-byte path, bytes 0 to 30
                        // become zero, 0 to 29 are overwritten, and byte 30 stays as the
                        // terminator.
                        cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * filePath.Length);
                        Byte[] bytefilePath = System.Text.Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(conversionFilePath);
                        Byte[] initbytefilePath = new Byte[Marshal.SizeOf(typeof(Byte)) * filePath.Length];
                        Marshal.Copy(initbytefilePath, 0, cpFile, bytefilePath.Length + 1); // 文字列の\n\0までまとめて0でクリア
                        Marshal.Copy(bytefilePath, 0, cpFile, bytefilePath.Length);
                    }

                    // A surface is requested only when none is held. An existing m_InputSurface is
                    // reused, and the dump is loaded before cpInputImage takes that pointer.
                    if (this.m_InputSurface == IntPtr.Zero)
                    {
                        rtn = getSurfaceForImage(fileInfo, ipSurface3, uipIndex3);
                        // A nonzero result, 10 when getSurface fails, is returned directly. By
                        // then getSurfaceForImage has already freed ipSurface3 and uipIndex3 and
                        // reset m_InputSurface to zero.
                        if (rtn != 0) { return rtn; }
                    }
                    getInputImageFromDumpFile(currentDisplayDattmp);
                    cpInputImage = this.m_InputSurface;
                }
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        this.logOut(errInfo);
                    }
                }
                return (int)ClassImageProcessingConst.emReturn.emRtn_OK;
            }
            #endregion 以前に現像処理したファイルからの取得処理

            // Seeds the UInt32 size slot with 65536 before it is passed to getSurfaceForImage
            // below.
            UInt32 Type1BufSiz = 65536;

            Marshal.StructureToPtr(Type1BufSiz, uipIndex3, false);

            #region Input Type CPPを取得
            // The input surface is allocated only if none is held yet. A failure returns
            // getSurfaceForImage's code, and in that case the two cells are already freed.
            if (this.m_InputSurface == IntPtr.Zero)
            {
                // OCV対応用
                rtn = getSurfaceForImage(fileInfo, ipSurface3, uipIndex3);
                if (rtn != 0) { return rtn; }
            }
            #endregion ここまで

            #region 事前現像済みファイルからの取得処理
            // Same path as conversionFilePath above: concatenating the int directly or through
            // ToString yields identical text.
            string checkPointFilePath = m_tmpPath + @"\" + fileInfo.FileName.GetHashCode().ToString();
            // Reuses a checkpoint that an earlier preliminary run wrote, together with its _lens
            // and _cam companions written by the isPreliminary block further down. Preliminary
            // runs skip this branch so that they rebuild the checkpoint.
            if (File.Exists(checkPointFilePath) && (!isPreliminary))
            {
                try
                {
                    // The checkpoint image is loaded only for normal or X3i files whose data
                    // format is 35 or 36. For any other file, cpInputImage still receives
                    // m_InputSurface as it stands, and the lens, camera and path outputs are still
                    // filled.
                    if ((fileInfo.FileType == EmFileType.emFileNormal || fileInfo.FileType == EmFileType.emFileX3i)
                        && (fileInfo.DataFormat == 35 || fileInfo.DataFormat == 36))
                    {
                        // These timing lines go to the console rather than the application log,
                        // and they bracket only the checkpoint load.
                        string logstartstr = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start 事前現像済みファイル読込:" + checkPointFilePath;
                        Console.WriteLine(logstartstr);

                        getInputImageFromDumpFile(checkPointFilePath);

                        string logendstr = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end 事前現像済みファイル読込:" + checkPointFilePath;
                        Console.WriteLine(logendstr);
                    }

                    cpInputImage = this.m_InputSurface;
                }
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        this.logOut(errInfo);
                    }
                }

                // The _lens and _cam companions are opened outside the try block. If the
                // checkpoint exists without them, FileStream throws FileNotFoundException, which
                // escapes without the logging used elsewhere.
                using (var fs = new FileStream(checkPointFilePath + "_lens", FileMode.Open, FileAccess.Read))
                {
                    var bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, bytes.Length);
                    cpLensInfo = convertByteToIntPtr(bytes);
                }

                using (var fs = new FileStream(checkPointFilePath + "_cam", FileMode.Open, FileAccess.Read))
                {
                    var bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, bytes.Length);
                    cpCamFile = convertByteToIntPtr(bytes);
                }

                // right takes the header's imageRows and bottom takes imageColumns, the same
                // pairing the raw branch uses.
                rcInputImagePixel.right = (int)fileInfo.FileHeader.imageRows;
                rcInputImagePixel.bottom = (int)fileInfo.FileHeader.imageColumns;

                // PF事前現像に存在するファイル名を戻り値に入れる。なければ、何も入れない
                Char[] filePath = new char[1024];
                // Returns the checkpoint path in cpFile, zero-terminated in the same way as in the
                // own-dump branch.
                cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * filePath.Length);
                Byte[] bytefilePath = System.Text.Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(checkPointFilePath);
                Byte[] initbytefilePath = new Byte[Marshal.SizeOf(typeof(Byte)) * filePath.Length];
                Marshal.Copy(initbytefilePath, 0, cpFile, bytefilePath.Length + 1); // 文字列の\n\0までまとめて0でクリア
                Marshal.Copy(bytefilePath, 0, cpFile, bytefilePath.Length);

                return (int)ClassImageProcessingConst.emReturn.emRtn_OK;
            }
            #endregion

            #region iFUSIONCAMERAファイル読込(いままでの実装)
            // For normal files, readRawImage fills a raw description whose destination image is
            // m_InputSurface, and it uses a separate temporary work buffer from the manager.
            if ((EmFileType.emFileNormal == fileInfo.FileType))
            {
                // NormalファイルではRaw情報取得
                rawImageInfo = new RawImageInfo();
                String lensDBPath = getLensDBPath();

                Type1BufSiz = (UInt32)Marshal.PtrToStructure(uipIndex3, typeof(UInt32));
                rawImageInfo.rawImage = this.m_InputSurface;

                // OCV対応用
                // OCV対応用 Startポインタ用の領域確保
                IntPtr ipSurface4 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                IntPtr uipIndex4 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
                // バッファサイズを設定
                UInt32 imagebufSiz = 131072;
                Marshal.StructureToPtr(imagebufSiz, uipIndex4, false);
                // OCV対応用 End
                try
                {  // OCV対応用
                    rtn = m_clsImageProcessingManager.getSurface(
                    m_clsImageProcessingManager.stNumberOfSurface.sizeSurface6, ipSurface4, uipIndex4);
                    // On a nonzero result the work-buffer cells are freed and code 10 is returned.
                    if (rtn != 0)
                    {
                        // OCV対応用
                        Marshal.FreeHGlobal(ipSurface4);
                        Marshal.FreeHGlobal(uipIndex4);
                        return 10;
                    }
                }
                // OCV対応用
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    Marshal.FreeHGlobal(ipSurface4);
                    Marshal.FreeHGlobal(uipIndex4);
                    Marshal.FreeHGlobal(uipIndex3);
                    Marshal.FreeHGlobal(ipSurface3);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    Marshal.FreeHGlobal(ipSurface4);
                    Marshal.FreeHGlobal(uipIndex4);
                    Marshal.FreeHGlobal(uipIndex3);
                    Marshal.FreeHGlobal(ipSurface3);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        this.logOut(errInfo);
                    }
                }
                // OCV対応用 End

                // OCV対応用
                imagebufSiz = (UInt32)Marshal.PtrToStructure(uipIndex4, typeof(UInt32));
                IntPtr bufferr = (IntPtr)Marshal.PtrToStructure(ipSurface4, typeof(IntPtr));

                DortanexPhotoProUtility.garbageCollect();
                int UnCompSize = 0;
                // readRawImage decodes through the work buffer and reports the uncompressed byte
                // count in UnCompSize. That count becomes this window's stored size, which the
                // dump step at the top uses when another window becomes active.
                m_fileIoManager.readRawImage(fileInfo, lensDBPath, rawImageInfo, bufferr, ref UnCompSize);

                setImageSizeToActiveWindow(iLastActiveWindowNo, UnCompSize);

                // OCV対応用 Start
                //入力画像バッファ破棄(確保したのは、iFusionCameraデータ)
                rtn = m_clsImageProcessingManager.returnSurface(bufferr, imagebufSiz);
                // OCV対応用 Start
                cpInputImage = rawImageInfo.rawImage;
                // Lens and camera byte arrays are turned into native pointers. The rectangle comes
                // from the file header and replaces the size set at the top.
                cpLensInfo = convertByteToIntPtr(rawImageInfo.lensInfo);
                cpCamFile = convertByteToIntPtr(rawImageInfo.camFile);
                uiImageDatType = rawImageInfo.typeImageData;
                rcInputImagePixel.right = (int)fileInfo.FileHeader.imageRows;
                rcInputImagePixel.bottom = (int)fileInfo.FileHeader.imageColumns;

                // A preliminary run writes a checkpoint: UnCompSize bytes of the decoded image,
                // then lens and camera bytes in _lens and _cam companions. Later non-preliminary
                // calls read it in the branch above. A failed image dump returns -1 before the
                // companions are written.
                if (isPreliminary)
                {
                    rtn = dumpPreliminaryInputImage(checkPointFilePath, UnCompSize, rawImageInfo.rawImage);
                    if (0 != rtn)
                    {
                        return -1;
                    }

                    // FileMode.Create replaces any companion file left by an earlier run, so the
                    // companions match the image dump just written.
                    using (var fileStream = new FileStream(checkPointFilePath + "_lens", FileMode.Create, FileAccess.Write))
                    {
                        fileStream.Write(rawImageInfo.lensInfo, 0, rawImageInfo.lensInfo.Length);
                    }

                    using (var fileStream = new FileStream(checkPointFilePath + "_cam", FileMode.Create, FileAccess.Write))
                    {
                        fileStream.Write(rawImageInfo.camFile, 0, rawImageInfo.camFile.Length);
                    }

                    // PF事前現像に存在するファイル名を戻り値に入れる。なければ、何も入れない
                    Char[] filePath = new char[1024];
                    cpFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Char)) * filePath.Length);
                    Byte[] bytefilePath = System.Text.Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(checkPointFilePath);
                    Byte[] initbytefilePath = new Byte[Marshal.SizeOf(typeof(Byte)) * filePath.Length];
                    Marshal.Copy(initbytefilePath, 0, cpFile, bytefilePath.Length + 1); // 文字列の\n\0までまとめて0でクリア
                    Marshal.Copy(bytefilePath, 0, cpFile, bytefilePath.Length);

                    DortanexPhotoProUtility.InitLog("◆◆◆ end   getPreInputImage:" + fileInfo.FileName + "->" + checkPointFilePath, false);
                }
            }
            #endregion
            #region DNGファイル読込
            else if ((EmFileType.emFileDNGGeneric == fileInfo.FileType)
                || (EmFileType.emFileDNGProcess6 == fileInfo.FileType)
                || (EmFileType.emFileDNGx3i == fileInfo.FileType))
            {
                try
                {
                    // DNGではRaw情報取得
                    Type1BufSiz = (UInt32)Marshal.PtrToStructure(uipIndex3, typeof(UInt32));
                    rtn = getDNGImputImage(fileInfo, iLastActiveWindowNo, ref cpInputImage);
                    if (rtn != 0)
                    {
                        DortanexPhotoProUtility.Log("error return of getDNGImputImage() : " + rtn, false);
                        // A helper's nonzero code, 10 or 28, is returned as is after logging.
                        return rtn;
                    }
                    rtn = getDNGAdjustParamInfo(fileInfo, ref cpDngMakerNote, ref cpDngRawData, ref dngMakerNoteOffset, ref dngRawDataOffset);
                    if (rtn != 0)
                    {
                        DortanexPhotoProUtility.Log("error return of getDNGAdjustParamInfo() : " + rtn, false);
                        return rtn;
                    }

                    long[] tagValue = new long[2];
                    fileInfo.getTagValue(
                        m_fileIoManager.getTagIDRawDefaultCropSize(fileInfo), ref tagValue);
                    rcInputImagePixel.right = (int)tagValue[0];
                    rcInputImagePixel.bottom = (int)tagValue[1];
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred when RawImage of Dng read. msg:" + ex.Message, false);
                    Marshal.FreeHGlobal(uipIndex3);
                    Marshal.FreeHGlobal(ipSurface3);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
            }
            #endregion
            #region TIFFフォーマットファイル(Jpegファイル、各GraphicsファイルでtiffのExifが存在するファイル)
            else
            {
                Image bitmap = null;

                try
                {
                    try
                    {
                        EmReturn rtnFileIOManager;
                        rtnFileIOManager = (EmReturn)m_mainProcess.getPreviewImage(fileInfo, ref bitmap);

                        if (rtnFileIOManager != EmReturn.emRtn_OK)
                        {
                            DortanexPhotoProUtility.garbageCollect();

                            // Both fallbacks use the same work file, so each conversion overwrites
                            // the previous one.
                            const string workPath = "\\tempI.bin";
                            // PF現像
                            startFileConverter(fileInfo, Const.TMP_INPUT_NAME,
                                m_tmpPath + workPath, null, 1);

                            // imageバッファ作る
                            bitmap = new Bitmap(m_tmpPath + workPath);
                        }
                    }
                    catch (DortanexPhotoProException ex)
                    {
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);

                        const string workPath = "\\tempI.bin";
                        // PF現像
                        startFileConverter(fileInfo, Const.TMP_INPUT_NAME,
                            m_tmpPath + workPath, null, 1);

                        // imageバッファ作る
                        bitmap = new Bitmap(m_tmpPath + workPath);
                    }

                    #region Tiff to PixelNum
                    // 前回と高さと幅と持ってくる
                    rcInputImagePixel.right = bitmap.Width;
                    // The rectangle is taken from the decoded bitmap, which can differ from the
                    // file-based size set at the top.
                    rcInputImagePixel.bottom = bitmap.Height;

                    DortanexPhotoProUtility.garbageCollect();

                    // The bitmap is locked as 24-bit RGB whatever its stored format. Stride is
                    // then three bytes per pixel padded to a multiple of four: 1001 pixels give
                    // 3003 bytes, rounded up to 3004.
                    Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                    System.Drawing.Imaging.BitmapData bmpData =
                        ((Bitmap)bitmap).LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                    // サイズ確保
                    int size = Math.Abs(bmpData.Stride * bmpData.Height);

                    // Header and pixels are written straight into m_InputSurface, so that surface
                    // must hold at least size + 54 bytes.
                    cpInputImage = this.m_InputSurface;

                    // ヘッダ作り出す
                    Byte[] header = new Byte[54];
                    header[0] = 66;
                    header[1] = 77;
                    Byte[] fileSize = BitConverter.GetBytes(size + 54);
                    fileSize.CopyTo(header, 2);
                    fileSize = null;
                    Byte[] offset = BitConverter.GetBytes(54);
                    offset.CopyTo(header, 10);
                    offset = null;
                    Byte[] headerSize = BitConverter.GetBytes(40);
                    headerSize.CopyTo(header, 14);
                    headerSize = null;
                    Byte[] width = BitConverter.GetBytes(rcInputImagePixel.right);
                    Byte[] height = BitConverter.GetBytes(rcInputImagePixel.bottom);
                    width.CopyTo(header, 18);
                    height.CopyTo(header, 22);
                    width = null;
                    height = null;
                    Int16 bitpp1 = 1;
                    Byte[] bitpp2 = BitConverter.GetBytes(bitpp1);
                    bitpp2.CopyTo(header, 26);
                    // Bits per pixel is derived from the stride using integer division: 3004 /
                    // 1001 = 3, times 8 gives 24.
                    Int16 bitpp = (Int16)((bmpData.Stride / bmpData.Width) * 8);
                    Byte[] bitpp3 = BitConverter.GetBytes(bitpp);
                    bitpp3.CopyTo(header, 28);
                    bitpp3 = null;

                    // ヘッダをinputImageにに書き込む
                    Marshal.Copy(header, 0, cpInputImage, header.Length);
                    header = null;

                    Byte[] bytefromBitmap = new Byte[bmpData.Stride];
                    if (null == bytefromBitmap)
                    {
                        DortanexPhotoProUtility.Log("new byte[" + bmpData.Stride + "] failed. throw OutOfMemoryException", false);
                        DortanexPhotoProException.throwDortanexException(
                            new System.OutOfMemoryException(), fileInfo.FileName, null);
                    }

                    // Rows are copied bottom-up: output row i comes from source row Height - 1 -
                    // i, so with 667 rows, i = 0 copies row 666. This gives the bottom-to-top
                    // order that a positive height field implies, with each row staged through a
                    // one-stride managed buffer.
                    for (int i = 0; i < bmpData.Height; i++)
                    {
                        Marshal.Copy(bmpData.Scan0 + bmpData.Stride * (bmpData.Height - (i + 1)),
                            bytefromBitmap, 0, bmpData.Stride);
                        Marshal.Copy(bytefromBitmap, 0, (IntPtr)cpInputImage + 54 + i * bmpData.Stride
                            , bmpData.Stride);
                    }

                    bytefromBitmap = null;
                    ((Bitmap)bitmap).UnlockBits(bmpData);
                    bmpData = null;

                    // The window's stored size becomes the header plus the pixel bytes, for
                    // example 2,003,668 + 54 = 2,003,722. The default case cannot be reached with
                    // an out-of-range number, because the earlier switch rewrote it to 1.
                    switch (iLastActiveWindowNo)
                    {
                        case 1:
                            // imageバッファ作る
                            m_iInputImageSize1 = size + 54;
                            break;
                        case 2:
                            // imageバッファ作る
                            m_iInputImageSize2 = size + 54;
                            break;
                        case 3:
                            // imageバッファ作る
                            m_iInputImageSize3 = size + 54;
                            break;
                        default:
                            break;
                    }
                    #endregion
                }
                catch (DortanexPhotoProException ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    throw;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                    DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
                }
                finally
                {
                    // obj破棄
                    if (null != bitmap)
                    {
                        bitmap.Dispose();
                        bitmap = null;
                    }
                    // エラーあったら、ログを出力する
                    if (null != errInfo)
                    {
                        logOut(errInfo);
                    }
                    DortanexPhotoProUtility.garbageCollect();
                }
            }
            #endregion
            // Normal, DNG and bitmap sources all end here with 0. The dump and checkpoint branches
            // returned OK earlier.
            DortanexPhotoProUtility.Log("End", false);
            return 0;
        }

        /// <summary>
        /// cpInputImageがintptrで実体を指している？※今の使われていないメソッド
        /// </summary>
        /// <param name="imageWidth">取得する画像の幅の配列</param>
        /// <param name="imageDepth">取得する画像の高さの配列</param>
        /// <param name="inputBitDepth">取得する画像の深さの配列</param>
        /// <param name="imageSize">取得する画像の大きさ</param>
        /// <param name="cpLensInfo">レンズ情報</param>
        /// <returns>正常:0 異常:エラー番号</returns>
        public int getFusionCameraInfo(
                                Int32[] imageWidth
                                , Int32[] imageDepth
                                , Int32[] inputBitDepth
                                , ref Int32 imageSize
                                , ref IntPtr cpLensInfo)
        {
            RawImageInfo rawImageInfo = new RawImageInfo();

            // 事前現像ファイルが無い時
            rawImageInfo.rowSize = imageWidth[0];
            rawImageInfo.columnSize = imageDepth[0];
            rawImageInfo.bitRow = Type1BayerBit;
            rawImageInfo.bitColumn = Type1BayerBit;
            rawImageInfo.type = Type1Bayer;
            rawImageInfo.bayerRatio = Type1BayerCompressionRate;
            rawImageInfo.pack = Type1BayerPackRatio;
            rawImageInfo.bitRaw = Type1BayerBit;
            rawImageInfo.bitpix = Type1BayerBit;
            // The bit count is multiplied in and divided out again, so imageSize equals width ×
            // depth (4000 × 3000 = 12,000,000). This holds only while the intermediate product
            // stays within Int32.
            imageSize = Type1BayerBit * imageWidth[0] * imageDepth[0] / Type1BayerBit;
            DortanexPhotoProUtility.garbageCollect();
            cpLensInfo = FileIOManager.getLensInformation(rawImageInfo);
            return (int)ClassImageProcessingConst.emReturn.emRtn_OK;
        }
        #endregion
        /// <summary>
        /// CPPの入力画像を取得する
        /// </summary>
        /// <param name="fileInfo">ファイルパス</param>
        /// <param name="ipSurface">cpppointer</param>
        /// <returns></returns>
        private int getSurfaceForImage(ImageFileInfo fileInfo, IntPtr ipSurface, IntPtr uipIndex)
        {
            // Obtains the input surface into the caller's cells and stores the pointer in
            // m_InputSurface. Both file-type branches request the same sizeSurface4 pool.
            int rtn = 0;
            string errInfo = string.Empty;
            try
            {
                // OCV対応用 Startポインタ用の領域確保
                if ((EmFileType.emFileDNGGeneric == fileInfo.FileType)
                    || (EmFileType.emFileDNGProcess6 == fileInfo.FileType)
                    || (EmFileType.emFileDNGx3i == fileInfo.FileType))
                {
                    rtn = this.m_clsImageProcessingManager.getSurface(
                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface4, ipSurface, uipIndex);
                }
                else
                {
                    rtn = this.m_clsImageProcessingManager.getSurface(
                        m_clsImageProcessingManager.stNumberOfSurface.sizeSurface4, ipSurface, uipIndex);
                }

                //ポインタに確保したデータを変換
                if (rtn == 0)
                {
                    this.m_InputSurface = (System.IntPtr)Marshal.PtrToStructure(ipSurface, typeof(System.IntPtr));
                }
                else
                {
                    Marshal.FreeHGlobal(uipIndex);
                    Marshal.FreeHGlobal(ipSurface);
                    this.m_InputSurface = System.IntPtr.Zero;
                    return 10;
                }
                // OCV対応用 End
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                Marshal.FreeHGlobal(uipIndex);
                Marshal.FreeHGlobal(ipSurface);
                this.m_InputSurface = System.IntPtr.Zero;
                throw;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                Marshal.FreeHGlobal(uipIndex);
                Marshal.FreeHGlobal(ipSurface);
                this.m_InputSurface = System.IntPtr.Zero;
                DortanexPhotoProException.throwDortanexException(ex, ref errInfo);
            }
            finally
            {
                // エラーあったら、ログを出力する
                if (!string.IsNullOrEmpty(errInfo))
                {
                    this.logOut(errInfo);
                }
            }
            return rtn;
        }

        /// <summary>
        /// Dng入力画像を取得する
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="cpInputImage"></param>
        /// <returns></returns>
        private int getDNGImputImage(ImageFileInfo fileInfo, int iLastActiveWindowNo, ref IntPtr cpInputImage)
        {
            // Takes a temporary work buffer from the sizeSurface5 pool, with its size slot seeded
            // to 131072. It reads the DNG raw image into m_InputSurface through that buffer,
            // records rowSize as the window's size, returns the buffer, and hands back the image
            // pointer.
            Size originalSize = FileIOUtility.GetImageSize(fileInfo);
            IntPtr ipSurface = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            IntPtr uipIndex = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
            UInt32 bufSiz = 131072;
            Marshal.StructureToPtr(bufSiz, uipIndex, false);

            int rtn = 0;
            try
            {
                rtn = m_clsImageProcessingManager.getSurface(
                     m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, ipSurface, uipIndex);
                // A nonzero getSurface result frees both cells and returns 10, the same code
                // getSurfaceForImage uses.
                if (rtn != 0)
                {
                    Marshal.FreeHGlobal(ipSurface);
                    Marshal.FreeHGlobal(uipIndex);
                    return 10;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                Marshal.FreeHGlobal(ipSurface);
                Marshal.FreeHGlobal(uipIndex);
                throw;
            }
            // The granted size and buffer address are read from the cells, because returnSurface
            // needs both.
            bufSiz = (UInt32)Marshal.PtrToStructure(uipIndex, typeof(UInt32));
            IntPtr buffer = (IntPtr)Marshal.PtrToStructure(ipSurface, typeof(IntPtr));

            // DNGではRaw情報取得
            RawImageInfo rawImageInfo = new RawImageInfo();
            rawImageInfo.rawImage = this.m_InputSurface;

            var emReturn = m_fileIoManager.readDngProcess6RawImage(fileInfo, rawImageInfo, buffer);
            // A non-OK read result maps to error code 28, which getInputImage returns to its
            // caller.
            if (emReturn != EmReturn.emRtn_OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when RawImage of Dng read. rtn:" + emReturn, false);
                return 28;
            }

            // rowSize, as readDngProcess6RawImage leaves it, becomes this window's stored input
            // size for later dumps.
            setImageSizeToActiveWindow(iLastActiveWindowNo, (int)rawImageInfo.rowSize);

            //入力画像バッファ破棄(確保したのは、iFusionCameraデータではなく、Dngの入力画像)
            rtn = m_clsImageProcessingManager.returnSurface(buffer, bufSiz);
            cpInputImage = rawImageInfo.rawImage;

            return 0;
        }
        /// <summary>
        /// Stores a byte count for window 1, 2 or 3. Any other number leaves all three sizes
        /// unchanged.
        /// </summary>
        private void setImageSizeToActiveWindow(int iLastActiveWindowNo, int iUnCompSize)
        {
            switch (iLastActiveWindowNo)
            {
                default:
                    break;
                case 1:
                    // imageバッファ作る
                    m_iInputImageSize1 = iUnCompSize;
                    break;
                case 2:
                    // imageバッファ作る
                    m_iInputImageSize2 = iUnCompSize;
                    break;
                case 3:
                    // imageバッファ作る
                    m_iInputImageSize3 = iUnCompSize;
                    break;
            }
        }

        /// <summary>
        /// Fetches the maker-note IFD block and the raw-data IFD block, each with its offset, and
        /// converts the byte arrays to native pointers. The first failure returns 28 and leaves the
        /// outputs that follow it untouched.
        /// </summary>
        private int getDNGAdjustParamInfo(ImageFileInfo fileInfo
                        , ref IntPtr cpDngMakerNote
                        , ref IntPtr cpDngRawData
                        , ref UInt32 dngMakerNoteOffset
                        , ref UInt32 dngRawDataOffset
                        )
        {
            EmReturn emReturn = EmReturn.emRtn_OK;

            //DNG MakerNoteのIFDポインター転送
            UInt32 ifdOffset = 0;  //0のままではPF側でエラーになる
            byte[] bMakerNote = null;
            emReturn = m_fileIoManager.getMakerNoteIFDData(fileInfo, ref ifdOffset, ref bMakerNote);
            if (emReturn != EmReturn.emRtn_OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when MakerNoteIFDData of Dng read. rtn:" + emReturn, false);
                return 28;
            }
            // The maker-note outputs are set only after a successful read, so the raw-data outputs
            // depend on this step having succeeded.
            dngMakerNoteOffset = ifdOffset;
            cpDngMakerNote = convertByteToIntPtr(bMakerNote);

            //DNG RawDataのIFDポインター、Offset転送
            UInt32 ifdOffsetRaw = 0;
            byte[] bRawIFDData = null;
            emReturn = m_fileIoManager.getRawIFDData(fileInfo, ref ifdOffsetRaw, ref bRawIFDData);
            if (emReturn != EmReturn.emRtn_OK)
            {
                DortanexPhotoProUtility.Log("-- Error return occurred when RawIFDData of Dng read. rtn:" + emReturn, false);
                return 28;
            }
            dngRawDataOffset = ifdOffsetRaw;
            cpDngRawData = convertByteToIntPtr(bRawIFDData);

            return 0;
        }
    }
}
