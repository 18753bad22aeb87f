/*
 * Reads, writes and converts image files of several formats (two camera raw container types, JPEG,
 * TIFF, plain DNG, three Process6 DNG variants and AVI) by working out the format of each file and
 * handing the work to a format-specific reader or writer class. The format comes from the file
 * extension checked against the file's first bytes (getFileTypeWithoutIFDTag), or from the
 * FileType already stored in an ImageFileInfo. readFileInfo fills that ImageFileInfo first, and
 * most later calls (thumbnail, main image, raw data, writing) switch on its FileType. A native
 * Huffman library handle is held in a static field shared by all instances, so it is loaded once
 * by the parameterless constructor and then passed to the raw decoders and the JPEG encoders. Most
 * methods report their outcome as an EmReturn code rather than by throwing.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;

using SkiaSharp;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOManager
    {
        public const string sDllFileNameHuffman = "HuffmanDll.dylib";
        public const string sDllFileNameHuffmanNotException = "HuffmanDll.dll Not Found";
        /// <summary>
        /// Shared native library handle, set by the first call to the parameterless constructor and
        /// passed to the raw-image readers, the JPEG saver and the Process6 JPEG exporter; it stays
        /// null if only the isDummy constructor has been used.
        /// </summary>
        private static UnManagedDll hdlDortanexHuffmanDll = null;

        [DllImport("/System/Library/Frameworks/ApplicationServices.framework/Versions/A/Frameworks/CoreGraphics.framework/Versions/A/Resources/BridgeSupport/CoreGraphics.dylib", EntryPoint = "CGColorSpaceCreateWithICCProfile")]
        public static extern IntPtr CGColorSpaceCreateWithICCProfile(IntPtr data);

        public const int THUM_DATA_FORMAT_COLOR = 25;
        public const int THUM_DATA_FORMAT_MONO = 26;
        /// <summary>
        /// Passed as the data-format argument to the X3F/X3I readers in readInCameraJPEGImage so
        /// that they return the in-camera JPEG.
        /// </summary>
        public const int THUM_DATA_FORMAT_IN_CAMERA = 18;
        public const int THUM_DATA_FORMAT_UNCOMP_BMP = 3;

        private Object criticalSec = new Object();

        /// <summary>
        /// Loads the native Huffman library on first use, resolving it two directories above the
        /// entry assembly's folder (entry folder + "/../../" + sDllFileNameHuffman); throws
        /// NotSupportedException("Huffman") if the module handle comes back as IntPtr.Zero.
        /// </summary>
        public FileIOManager()
        {
            if (hdlDortanexHuffmanDll == null)
            {
                hdlDortanexHuffmanDll = new UnManagedDll(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "/../../" + sDllFileNameHuffman);

                if (hdlDortanexHuffmanDll.ipModuleHandle.Equals(IntPtr.Zero))
                {
                    throw new NotSupportedException("Huffman");
                }
            }
        }
        /// <summary>
        /// Builds an instance without touching the native library; raw decoding, JPEG saving and
        /// extractMainImage for Process6 Still then rely on the static handle having been loaded by
        /// an earlier parameterless construction.
        /// </summary>
        public FileIOManager(Boolean isDummy)
        {
        }

        ~FileIOManager()
        {
        }

        /// <summary>
        /// Detects an ImageFileInfo that was read in skip mode and re-reads it in full. Returns OK
        /// with newImageFileInfo left null when no re-read is needed, so callers must test for null
        /// rather than rely on the return code. Any FOVi file is always re-read; other files are
        /// re-read only when tag 168572u is present but holds no values. For example, a FOVi file
        /// is re-read, while a JPEG without that tag returns OK at once with null.
        /// </summary>
        public EmReturn reReadFileInfoIfSkip(ImageFileInfo oldImageFileInfo, out ImageFileInfo newImageFileInfo, bool bNotOverWriteRAW = false)
        {
            EmReturn emReturn = EmReturn.OK;
            newImageFileInfo = null;

            bool blReReadRequired = false;

            //Fast Detect (X3fの場合に、スキップ読み込みされているかを簡易チェック)
            if (oldImageFileInfo.FileType == EmFileType.FOVi)
            {
                blReReadRequired = true;
            }
            //Deep Detect (スキップ読み込みされた情報かどうかを厳密チェック)
            //Offset情報だけなのを厳密にチェック
            else if (oldImageFileInfo.IfdInfo.list.ContainsKey(168572u))
            {
                if (oldImageFileInfo.IfdInfo.list[168572u].Value.Count <= 0)
                {
                    blReReadRequired = true;
                }
            }

            if (blReReadRequired)
            {
                newImageFileInfo = new ImageFileInfo();
                // Re-reads with bSkip false so the full IFD data is loaded, and passes no
                // image-request handler because this path never reaches the Cinema reader with
                // one.
                emReturn = readFileInfo(oldImageFileInfo.FileName, newImageFileInfo,false, null, false, bNotOverWriteRAW);
                if (oldImageFileInfo.FileType == EmFileType.FOVb || oldImageFileInfo.FileType == EmFileType.FOVi)
                {
                    // For the two raw container types, UNDEINED_TAG from the full read is treated
                    // as success, so the new info is kept.
                    if (emReturn == EmReturn.UNDEINED_TAG)
                    {
                        emReturn = EmReturn.OK;
                    }
                }
                if (emReturn != EmReturn.OK)
                {
                    // On failure the half-filled object is dropped so callers never see partial
                    // info.
                    newImageFileInfo = null;
                    return emReturn;
                }
            }
            return emReturn;
        }



        //----------------------------------------------------------------
        //				パブリック関数
        //----------------------------------------------------------------

        /*
         * ファイル情報取得
         */
        //--- 処理高速化 スキップモード追加 2011/05/19 ---
        public EmReturn readFileInfo(String fileName, ImageFileInfo fileInfo, Boolean bSkip = false, FileIOComDefine.GetRequestImageHandler GetRequestImageEvent = null, Boolean isEnableSenserRequestImage = false, bool bNotOverWriteRAW = false)
        {
            // Fills fileInfo from the file on disk: opens it, records name and size, determines
            // the type, runs the per-type info reader, closes the file, then adds the raw data
            // format and maker details. bSkip asks the FOVb, FOVi, JPEG and DNG readers for a
            // faster partial read; TIFF ignores it. The two trailing steps run even when the type
            // reader failed, so emReturn reflects only the type reader's result. An unsupported
            // but recognised type yields UNDEINED_TAG.
            EmReturn emReturn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            //ファイルをリードオープン
            emReturn = fileRead.openRead(fileName);
            if (emReturn != EmReturn.OK)
            {
                // When open fails nothing has been written into fileInfo yet.
                return emReturn;
            }
            fileInfo.FileName = fileName;
            fileInfo.fileSize = fileRead.getFileSize();

            //ファイルのタイプを取得する
            EmFileType fileType = EmFileType.NON;
            // Determines the type from the extension and the file's first bytes; on failure the
            // file is closed here because the normal close at the end is skipped.
            emReturn = getFileTypeWithoutIFDTag(fileRead, fileName, fileInfo, ref fileType);
            if (emReturn != EmReturn.OK)
            {
                fileRead.close();
                return emReturn;
            }

            //ファイルタイプをセットする
            fileInfo.FileHeader.fileType = fileType;
            fileInfo.FileType = fileType;

            //ファイルタイプごとの処理を行う
            switch (fileInfo.FileHeader.fileType)
            {
                case EmFileType.FOVb:
                    FileIOX3ffileInfo x3fFileInfo = new FileIOX3ffileInfo();
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    emReturn = x3fFileInfo.readX3fInfo(fileRead, fileInfo, bSkip);
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    break;

                case EmFileType.FOVi:
                    FileIOX3ifileInfo x3iFileInfo = new FileIOX3ifileInfo();
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    emReturn = x3iFileInfo.readX3iInfo(fileRead, fileInfo, bSkip);
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    break;

                case EmFileType.JPEG:
                    FileIOJpgInfo jpgInfo = new FileIOJpgInfo();
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    emReturn = jpgInfo.readJpgInfo(fileRead, fileInfo, bSkip);
                    //--- 処理高速化 スキップモード追加 2011/05/19 ---
                    break;

                case EmFileType.TIFF:
                    FileIOTIfInfo tifInfo = new FileIOTIfInfo();
                    emReturn = tifInfo.readTifInfo(fileRead, fileInfo);
                    break;

                case EmFileType.DNG:
                    FileIODngInfo dngInfo = new FileIODngInfo();
                    emReturn = dngInfo.readDngInfo(fileRead, fileInfo, bSkip, bNotOverWriteRAW);
                    break;
                // The Cinema reader works from fileInfo and the optional request callback only; it
                // does not use the opened stream.
                case EmFileType.DNG_Process6_Cinema:
                    FileIODngCinemaInfo cinemaDngInfo = new FileIODngCinemaInfo();
                    emReturn = cinemaDngInfo.readDngInfo(fileInfo, GetRequestImageEvent, isEnableSenserRequestImage);
                    break;

                default:
                    emReturn = EmReturn.UNDEINED_TAG;
                    break;
            }
            // Closed before the two trailing steps, which open the file themselves when needed
            // (readMakerNote reopens it by name).
            fileRead.close();


            // The return value is ignored. For types other than FOVb and FOVi this only yields
            // NOT_IMAGE. For FOVi it yields NG if the list is empty.
            readRawImageDataFormat(fileInfo);
            //上で読み込んだIFD情報から、固有情報を決める
            setImageSpecificInfo(ref fileInfo);

            return emReturn;
        }

        /*
         * サムネイル取得
         */
        public EmReturn readThumbnail(String fileName, EmColor color, ref SKImage image, ImageFileInfo fileInfo)
        {
            // Produces a thumbnail into image using the open stream, the file name or fileInfo,
            // depending on the format. Returns NOT_IMAGE for formats with no thumbnail reader.
            EmFileType fileType = EmFileType.NON;
            EmReturn emReturn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            //ファイルをリードオープン

            emReturn = fileRead.openRead(fileName);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            // The three Process6 DNG types are taken from fileInfo because
            // getOutFileTypeFromFileExtention never returns Still or Frame, and returns Cinema
            // only for the metadata XMP. Every other type is detected again from the file.
            if (fileInfo.FileType == EmFileType.DNG_Process6_Still ||
                fileInfo.FileType == EmFileType.DNG_Process6_Frame ||
                fileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                fileType = fileInfo.FileType;
            }
            else
            {
                //横着の為に毎回ファイルタイプのチェックを行う

                emReturn = getFileTypeWithoutIFDTag(fileRead, fileName, fileInfo, ref fileType);
                if (emReturn != EmReturn.OK)
                {
                    fileRead.close();
                    return emReturn;
                }
            }
            //ファイルの先頭へ
            fileRead.seek(0);


            switch (fileType)
            {
                case EmFileType.FOVb:
                    FileIOX3fImage x3fImage = new FileIOX3fImage();
                    emReturn = x3fImage.readX3fThumbnail(fileRead, color, ref image, fileInfo);
                    break;

                case EmFileType.FOVi:
                    // An FOVi file with no entries in x3fDataList is read through the single-frame
                    // X3F thumbnail reader; otherwise the X3I reader picks from the list.
                    if (fileInfo.x3fDataList.Count() == 0)
                    {
                        FileIOX3fImage x3fFrame = new FileIOX3fImage();
                        emReturn = x3fFrame.readX3fFrameThumbnail(fileRead, color, ref image, fileInfo);
                    }
                    else
                    {
                        FileIOX3iImage x3iImage = new FileIOX3iImage();
                        emReturn = x3iImage.readX3iThumbnail(fileRead, color, ref image, fileInfo);
                    }
                    break;

                case EmFileType.JPEG:
                    FileIOJpgImage jpgImage = new FileIOJpgImage();
                    // The JPEG and TIFF readers open the file again by name and do not use the
                    // stream opened here.
                    emReturn = jpgImage.readJpgThumbnail(fileName, ref image);
                    break;

                case EmFileType.TIFF:
                    FileIOTifImage tifImage = new FileIOTifImage();
                    emReturn = tifImage.readTifThumbnail(fileName, ref image);
                    break;

                case EmFileType.DNG:
                    FileIODngImage dngImage = new FileIODngImage();
                    emReturn = dngImage.readDngThumbnail(fileInfo, ref image);
                    break;

                case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage = new FileIODngProcess6PrivateDataImage();

                    // Process6 Still first tries the thumbnail stored in the DNG private data for
                    // the requested colour, and falls back to the ordinary DNG thumbnail only if
                    // that fails.
                    emReturn = dngP6PrivateDataImage.readDngPrivateDataThumbnail(fileInfo, color, ref image);
                    if (emReturn != EmReturn.OK)
                    {
                        FileIODngImage dngImage2 = new FileIODngImage();
                        emReturn = dngImage2.readDngThumbnail(fileInfo, ref image);
                    }
                    break;

                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage2 = new FileIODngProcess6PrivateDataImage();

                    // Process6 Frame tries the private-data thumbnail first. In DNG-S mode it
                    // falls back to the DNG thumbnail and then to readDngFrameFixThumbnail. In any
                    // other mode it goes straight to readDngFrameFixThumbnail.
                    emReturn = dngP6PrivateDataImage2.readDngPrivateDataThumbnail(fileInfo, color, ref image);
                    if (emReturn != EmReturn.OK)
                    {
                        dngImage = new FileIODngImage();
                        //DNG-Sの場合はサムネイルを取得して、Frameアプリで変形する必要がある
                        if (fileInfo.FileMode == "DNG-S")
                        {
                            emReturn = dngImage.readDngThumbnail(fileInfo, ref image);
                                if (emReturn != EmReturn.OK)
                                {
                                    dngImage.readDngFrameFixThumbnail(ref image);
                                }
                            }
                        else
                        {
                            //Frame/Stillサムネイル取得処理
                            dngImage.readDngFrameFixThumbnail(ref image);
                        }
                    }
                    break;

                case EmFileType.DNG_Process6_Cinema:
                    FileIODngCinemaImage dngCinemaImage = new FileIODngCinemaImage();
                    emReturn = dngCinemaImage.readDngThumbnailFromXmp(fileInfo, ref image);
                    break;

                case EmFileType.AVI:
                    FileIOAviImage aviImage = new FileIOAviImage();
                    emReturn = aviImage.readAviThumbnail(fileRead, ref image);
                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }
            fileRead.close();
            return emReturn;
        }

        /*
         * サムネイル取得
         */
        public EmReturn readThumbnail(String fileName, EmColor color, ref SKImage image, ImageFileInfo fileInfo, int targetIndex)
        {
            // Reads the thumbnail at targetIndex through the X3I reader, whatever the file type;
            // callers are expected to use it only for files whose data list the index refers to.
            EmReturn emReturn = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            //ファイルをリードオープン
            emReturn = fileRead.openRead(fileName);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }
            FileIOX3iImage x3iImage = new FileIOX3iImage();
            emReturn = x3iImage.readX3iThumbnail(fileRead, color, ref image, fileInfo, targetIndex);
            fileRead.close();
            return emReturn;
        }

        /*
         * メイン画像（イメージ）データ取得
         */
        public EmReturn readMainImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Reads the main image into image by switching on fileInfo.FileType, so fileInfo must
            // already have been filled by readFileInfo. DNG_Process6_Cinema has no case here and
            // returns NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            switch (fileInfo.FileType)
            {

                //X3fの場合は２層を１つの画像として見て、Y＞C変換をしないで返す。
                case EmFileType.FOVb:
                    FileIOX3fImage x3fImage = new FileIOX3fImage();
                    emReturn = x3fImage.readX3fImage(fileInfo, ref image, 0u);
                    break;

                //X3iの場合は次の条件で1枚目のメイン画像を返す。
                // 1.ピクチャーレシピが「モノクロ」設定ならモノクロのイメージ
                // 2.ピクチャーレシピが「モノクロ以外」設定ならカラーのイメージ
                //カメラコアがProcess6以上なら、処理済みのJPGイメージを返す
                case EmFileType.FOVi:
                    FileIOX3iImage x3ifovi = new FileIOX3iImage();
                    emReturn = x3ifovi.readX3iImage(fileInfo, ref image, 0u);
                    if (emReturn != EmReturn.OK)
                    {
                        // If the first X3I read fails, tries the other overload with index 0 and
                        // data format 0.
                        emReturn = x3ifovi.readX3iImage(fileInfo, ref image, 0, 0);
                    }
                    break;

                case EmFileType.JPEG:
                    FileIOJpgImage jpgImage = new FileIOJpgImage();
                    emReturn = jpgImage.readJpgImage(fileInfo, ref image);
                    break;

                case EmFileType.TIFF:
                    FileIOTifImage tifImage = new FileIOTifImage();
                    emReturn = tifImage.readTifImage(fileInfo, ref image);
                    break;

                case EmFileType.DNG:
                    FileIODngImage dngImage = new FileIODngImage();
                    emReturn = dngImage.readDngImage(fileInfo, ref image);
                    break;

                case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage = new FileIODngProcess6PrivateDataImage();
                    // Process6 Still and Frame first try the preview stored in the DNG private
                    // data. Still falls back to the plain DNG image. Frame falls back only in
                    // DNG-S mode; in any other mode the failure code from the private-data read is
                    // returned.
                    emReturn = dngP6PrivateDataImage.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);

                    if (emReturn != EmReturn.OK)
                    {
                        FileIODngImage dngImage2 = new FileIODngImage();
                        emReturn = dngImage2.readDngImage(fileInfo, ref image);
                    }
                    break;

                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage2 = new FileIODngProcess6PrivateDataImage();
                    emReturn = dngP6PrivateDataImage2.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);

                    if (emReturn != EmReturn.OK)
                    {
                        dngImage = new FileIODngImage();
                        //DNG-Sの場合はプレビューを取得して、Frameアプリで処理する
                        if (fileInfo.FileMode == "DNG-S")
                        {
                            emReturn = dngImage.readDngImage(fileInfo, ref image);
                        }
                    }
                    break;

                case EmFileType.AVI:
                    FileIOAviImage aviImage = new FileIOAviImage();
                    emReturn = aviImage.readAviImage(fileInfo, ref image);
                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }

            return emReturn;
        }

        /*
         * メイン画像（イメージ）データ取得
         */
        public EmReturn readMainImage(ImageFileInfo fileInfo, ref SKImage image, int targetIndex)
        {
            // Same dispatch as readMainImage, except for FOVi. There targetIndex selects the frame
            // in a single call with data format 0 and no fallback. FOVb ignores targetIndex and
            // always reads frame 0u.
            EmReturn emReturn = EmReturn.OK;

            switch (fileInfo.FileType)
            {
                //X3fの場合は２層を１つの画像として見て、Y＞C変換をしないで返す。
                case EmFileType.FOVb:
                    FileIOX3fImage x3fImage = new FileIOX3fImage();
                    emReturn = x3fImage.readX3fImage(fileInfo, ref image, 0u);
                    break;

                //X3iの場合は指定されたインデックスのメイン画像を返す。
                case EmFileType.FOVi:
                    FileIOX3iImage x3fovi = new FileIOX3iImage();
                    emReturn = x3fovi.readX3iImage(fileInfo, ref image, targetIndex, 0);
                    break;

                case EmFileType.JPEG:
                    FileIOJpgImage jpgImage = new FileIOJpgImage();
                    emReturn = jpgImage.readJpgImage(fileInfo, ref image);
                    break;

                case EmFileType.TIFF:
                    FileIOTifImage tifImage = new FileIOTifImage();
                    emReturn = tifImage.readTifImage(fileInfo, ref image);
                    break;

                case EmFileType.DNG:
                    FileIODngImage dngImage = new FileIODngImage();
                    emReturn = dngImage.readDngImage(fileInfo, ref image);
                    break;

                //新規ファイルタイプ追加対応の際に、画像タイプが追加になれば、
                //場合異義に応じて修正変更してください。
                //--- 新規ファイルタイプ追加対応 2012/05/24 ---
                case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage = new FileIODngProcess6PrivateDataImage();
                    emReturn = dngP6PrivateDataImage.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);

                    if (emReturn != EmReturn.OK)
                    {
                        FileIODngImage dngImage2 = new FileIODngImage();
                        emReturn = dngImage2.readDngImage(fileInfo, ref image);
                    }
                    break;

                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage dngP6PrivateDataImage2 = new FileIODngProcess6PrivateDataImage();
                    emReturn = dngP6PrivateDataImage2.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);

                    if (emReturn != EmReturn.OK)
                    {
                        dngImage = new FileIODngImage();
                        //DNG-Sの場合はプレビューを取得して、Frameアプリで処理する
                        if (fileInfo.FileMode == "DNG-S")
                        {
                            emReturn = dngImage.readDngImage(fileInfo, ref image);
                        }
                    }
                    break;

                case EmFileType.AVI:
                    FileIOAviImage aviImage = new FileIOAviImage();
                    emReturn = aviImage.readAviImage(fileInfo, ref image);
                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }

            return emReturn;
        }

        /// <summary>
        /// RAWデータのNormalData区間のDataFormatを取得する
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <returns>処理結果</returns>
        public EmReturn readRawImageDataFormat(ImageFileInfo fileInfo)
        {
            // Reads the raw data format for FOVb and FOVi files and stores it in fileInfo. Every
            // other type returns NOT_IMAGE without changing fileInfo, which is why readFileInfo
            // can call it for any file.
            EmReturn emReturn = EmReturn.OK;

            switch (fileInfo.FileType)
            {

                //X3fの場合は２層を１つの画像として見て、Y＞C変換をしないで返す。
                case EmFileType.FOVb:
                    FileIOX3fRawImage x3fRawImage = new FileIOX3fRawImage();
                    emReturn = x3fRawImage.readX3fRawImageDataformat(fileInfo);
                    break;

                //X3iの場合は、DataFormatの取得を行います。
                case EmFileType.FOVi:
                    FileIOX3fRawImage x3fovi = new FileIOX3fRawImage();
                    // For X3I the format of the first frame stands for the whole file and is
                    // copied up to fileInfo.DataFormat. This returns NG if x3fDataList is empty.
                    if (fileInfo.x3fDataList.Count() == 0)
                    {
                        return EmReturn.NG;
                    }
                    // Example: with three frames in x3fDataList only entry 0 is parsed, and its
                    // DataFormat becomes the file-level value; entries 1 and 2 are not read here.
                    emReturn = x3fovi.readX3fRawImageDataformat(fileInfo.x3fDataList[0]);

                    if (emReturn != EmReturn.OK)
                    {
                        return emReturn;
                    }
                    fileInfo.DataFormat = fileInfo.x3fDataList[0].DataFormat;

                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }

            return emReturn;
        }

        /*
         * RawデータのShutterSpeedを取得
         * 引数    ：カメラファイルのハンドラ
         */
        public float getShutterSpeed(IntPtr camFile)
        {
            // Delegates to the X3I raw reader with a native camera file handle; nothing in this
            // class checks the handle.
            FileIOX3iRawImage fileIOX3i = new FileIOX3iRawImage();

            return fileIOX3i.getShutterSpeed(camFile);
        }

        /*
         * RAWデータ取得
         */
        public EmReturn readRawImage(ImageFileInfo fileInfo, String lensFilePath, RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
        {
            // Decodes the raw data of FOVb files only, using the shared Huffman library handle and
            // the caller's surfHuffman buffer, and reports the uncompressed size through
            // iUnCompSize. Every other type returns NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            if (fileInfo.FileType == EmFileType.FOVb)
            {
                FileIOX3fRawImage x3fRaw = new FileIOX3fRawImage();
                // A positive HeadOffset means the raw data starts that many bytes into the file,
                // so the offset overload is used; zero or negative uses the overload without an
                // offset.
                if (fileInfo.HeadOffset > 0)
                {
                    emReturn = x3fRaw.readX3fRawImage(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo, surfHuffman, ref iUnCompSize, fileInfo.HeadOffset);
                }
                else
                {
                    emReturn = x3fRaw.readX3fRawImage(hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo, surfHuffman, ref iUnCompSize);
                }
                return emReturn;
            }
            else
            {
                emReturn = EmReturn.NOT_IMAGE;
            }
            return emReturn;
        }

        /*
         * RAWデータ取得 Process6以降
         */
        public EmReturn readDngProcess6RawImage(ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman)
        {
            // Decodes Process6 DNG raw data with the shared Huffman handle. No file-type check is
            // made here, so callers must pass a Process6 DNG.
            FileIODngProcess6RawImage fileIODngP6RawImage = new FileIODngProcess6RawImage();

            return fileIODngP6RawImage.readDngRawImage(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman);
        }

        /*
         * Dng Tiffの「IFD0」にある「VFileInfo」から、「MakerNote」情報を取得
         */
        public EmReturn getMakerNoteIFDData(ImageFileInfo imageFileInfo, out UInt32 makerNoteIFDOffset, out Byte[] makerNoteIFDData)
        {
            // Both this and getRawIFDData delegate to the Process6 binary-data reader, which
            // returns the IFD's offset and its bytes through the out parameters.
            FileIODngProcess6BinaryData fileIODngP6BinaryData = new FileIODngProcess6BinaryData();

            return fileIODngP6BinaryData.getMakerNoteIFDData(imageFileInfo, out makerNoteIFDOffset, out makerNoteIFDData);
        }

        /*
         * Dng Tiffの「IFD0」にある「VFileInfo」から、「RawIFD」情報を取得
         */
        public EmReturn getRawIFDData(ImageFileInfo imageFileInfo, out UInt32 rawIFDOffset, out Byte[] rawIFDData)
        {
            FileIODngProcess6BinaryData fileIODngP6BinaryData = new FileIODngProcess6BinaryData();

            return fileIODngP6BinaryData.getRawIFDData(imageFileInfo, out rawIFDOffset, out rawIFDData);
        }

        /*
         * カメラ内JPEG取得
         * 引数    ：カメラ内JPEGイメージデータ
         * 戻り値  ：読み込み結果
         */
        public EmReturn readInCameraJPEGImage(ImageFileInfo fileInfo, ref SKImage image)
        {
            // Returns the image the camera itself produced: the in-camera JPEG for FOVb and FOVi,
            // and the ordinary DNG image for Process6 Still. All other types, including Process6
            // Frame and Cinema, return NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            switch (fileInfo.FileType)
            {

                //X3fの場合はカメラ内JPEGを返す。
                case EmFileType.FOVb:
                    FileIOX3fImage image1 = new FileIOX3fImage();
                    // The extension check compares only exactly ".x3i" or ".X3I", so mixed-case
                    // spellings take the readX3fImage branch.
                    if ((Path.GetExtension(fileInfo.FileName).Equals(".x3i")) || (Path.GetExtension(fileInfo.FileName).Equals(".X3I")))
                    {
                        emReturn = image1.readX3fImageFromX3i(fileInfo, ref image, THUM_DATA_FORMAT_IN_CAMERA);
                    }
                    else
                    {
                        emReturn = image1.readX3fImage(fileInfo, ref image, THUM_DATA_FORMAT_IN_CAMERA);
                    }
                    break;

                // X3iの場合は、最終画像より前の画像のカメラ内JPEGを返す。
                case EmFileType.FOVi:
                    FileIOX3iImage image2 = new FileIOX3iImage();
                    // The frame index is the list count halved by integer division; for example 5
                    // entries give index 2, 4 give index 2, and an empty list gives index 0.
                    emReturn = image2.readX3iImage(fileInfo, ref image, (fileInfo.x3fDataList.Count() / 2), THUM_DATA_FORMAT_IN_CAMERA);
                    break;

                case EmFileType.DNG_Process6_Still:
                    FileIODngImage image3 = new FileIODngImage();
                    emReturn = image3.readDngImage(fileInfo, ref image);
                    break;
                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }
            return emReturn;
        }

        /*
         * ファイル情報の書き込み
         */
        public EmReturn writeFileInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            // Writes tag changes back into the file by dispatching to the per-format info writer.
            // Process6 Still and Frame share one writer, while plain DNG and Cinema each have
            // their own. AVI and unknown types return NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            switch (fileInfo.FileType)
            {
                case EmFileType.FOVb:
                    FileIOX3ffileInfo x3fWriteFileInfo = new FileIOX3ffileInfo();
                    emReturn = x3fWriteFileInfo.writeX3fInfo(fileInfo, tagInfo);
                    break;

                case EmFileType.FOVi:
                    FileIOX3ifileInfo x3iWriteFileInfo = new FileIOX3ifileInfo();
                    emReturn = x3iWriteFileInfo.writeX3iInfo(fileInfo, tagInfo);
                    break;

                case EmFileType.JPEG:
                    FileIOJpgInfo jpgWriteFileInfo = new FileIOJpgInfo();
                    emReturn = jpgWriteFileInfo.writeJpgInfo(fileInfo, tagInfo);
                    break;

                case EmFileType.TIFF:
                    FileIOTIfInfo tifWriteFileInfo = new FileIOTIfInfo();
                    emReturn = tifWriteFileInfo.writeTifInfo(fileInfo, tagInfo);
                    break;

                case EmFileType.DNG:
                    FileIODngInfo dngWriteFileInfo = new FileIODngInfo();
                    emReturn = dngWriteFileInfo.writeDngInfo(fileInfo, tagInfo);
                    break;

                case EmFileType.DNG_Process6_Still:
                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6Info dngWriteFileInfoP6 = new FileIODngProcess6Info();
                    emReturn = dngWriteFileInfoP6.writeDngInfo(fileInfo, tagInfo);
                    break;
                case EmFileType.DNG_Process6_Cinema:
                    FileIODngCinemaInfo dngWriteFileInfoCinema = new FileIODngCinemaInfo();
                    emReturn = dngWriteFileInfoCinema.writeDngInfo(fileInfo, tagInfo);
                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }
            return emReturn;
        }

        /*
         * ファイルの書き込み
         */
        public EmReturn writeFile(ImageFileInfo fileInfo, String outFileName, SKImage image, Ifd param)
        {
            // The output format comes from the extension of outFileName, not from fileInfo. For
            // example "out.JPG" gives JPEG, "out.tiff" gives TIFF, and "out.dng" gives NOT_IMAGE.
            EmFileType fileTypeOut = getOutFileTypeFromFileExtention(outFileName);
            EmReturn emReturn = EmReturn.OK;

            switch (fileTypeOut)
            {
                case EmFileType.JPEG:
                    FileIOSaveJpgFile jpgWriteImage = new FileIOSaveJpgFile();
                    // FileIOSaveJpgFileはSystem.Drawingの画像を受け取る
                    using (System.Drawing.Bitmap bitmap = FileIOUtility.ToBitmap(image))
                    {
                        emReturn = jpgWriteImage.saveJpgFile(hdlDortanexHuffmanDll, fileInfo, outFileName, bitmap, param);
                    }
                    break;

                case EmFileType.TIFF:
                    FileIOSaveTifFile tifWriteImage = new FileIOSaveTifFile();
                    emReturn = tifWriteImage.saveTifFile(fileInfo, outFileName, image, param);
                    break;

                default:
                    emReturn = EmReturn.NOT_IMAGE;
                    break;
            }
            return emReturn;
        }

        /*
         * ファイルの書き込み（16bit書き込み専用）
         */
        public EmReturn writeFile_Tiff16(ImageFileInfo fileInfo, String outFileName, Byte[] imageByte, Ifd param, ref SKImage img)
        {
            // Saves 16-bit TIFF from raw bytes; only a .tif or .tiff output name is accepted,
            // anything else returns NOT_IMAGE without writing.
            EmFileType fileTypeOut = getOutFileTypeFromFileExtention(outFileName);
            EmReturn emReturn = EmReturn.OK;

            if (fileTypeOut == EmFileType.TIFF)
            {
                FileIOSaveTifFile tifWriteImage = new FileIOSaveTifFile();
                emReturn = tifWriteImage.saveTifFile_16Bit(fileInfo, outFileName, imageByte, param, ref img);
            }
            else
            {
                emReturn = EmReturn.NOT_IMAGE;
            }
            return emReturn;
        }

        /*
         * サムネイルの書き込み
         */
        public EmReturn writeThumbnail(ImageFileInfo fileInfo, EmColor color, SKImage image)
        {
            // Only FOVb, FOVi and Process6 Still and Frame files can have a thumbnail written
            // back; every other type is rejected before any writer is created.
            if ((fileInfo.FileType != EmFileType.FOVb)
                && (fileInfo.FileType != EmFileType.FOVi)
                && (fileInfo.FileType != EmFileType.DNG_Process6_Still)
                && (fileInfo.FileType != EmFileType.DNG_Process6_Frame))
            {
                return EmReturn.NOT_IMAGE;
            }

            EmReturn emReturn = EmReturn.OK;

            if (fileInfo.FileType == EmFileType.FOVb)
            {
                FileIOSaveX3fFile x3fSaveFile = new FileIOSaveX3fFile();
                emReturn = x3fSaveFile.writeX3fThumbnail(fileInfo, color, image);
            }
            else if(fileInfo.FileType == EmFileType.DNG_Process6_Still ||
                      fileInfo.FileType == EmFileType.DNG_Process6_Frame)
            {
                // For Process6 files the writer updates both the preview and the thumbnail from
                // the one image.
                FileIOSaveDngProcess6File dngSaveFile = new FileIOSaveDngProcess6File();
                emReturn = dngSaveFile.writeDngPreviewAndThumbnail(fileInfo, color, image);
            }
            else
            {
                // Only FOVi reaches this branch after the guard above.
                FileIOSaveX3iFile x3iSaveFile = new FileIOSaveX3iFile();
                emReturn = x3iSaveFile.writeX3fThumbnail(fileInfo, color, image);
            }
            return emReturn;
        }

        /*
      * サムネイルの書き込み
      */
        public EmReturn writeThumbnail(ImageFileInfo fileInfo, SKImage image)
        {
            // Writes a Cinema DNG thumbnail into its XMP metadata file; every other type returns
            // NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            if (fileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            {
                FileIODngCinemaImage dngCinemaImage = new FileIODngCinemaImage();
                emReturn = dngCinemaImage.writeDngCinemaThumbnailToXmp(fileInfo, image);
            }
            else
            {
                emReturn = EmReturn.NOT_IMAGE;
            }
            return emReturn;
        }

        /// <summary>
        /// 指定された色モードのイメージが、DNG内のプライベートタグに格納されているかを判定します
        /// </summary>
        /// <param name="imageFileInfo">ImageFileInfo</param>
        /// <param name="color">カラーモード</param>
        public Boolean IsExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EmColor color)
        {
            // Only Process6 Frame files are checked; every other type, Process6 Still included,
            // returns false without looking at the file.
            bool isExist = false;

            if (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame)
            {
                FileIOSaveDngProcess6File dngSaveFile = new FileIOSaveDngProcess6File();
                isExist = dngSaveFile.isExistDNGPrivateDataImageByColorMode(imageFileInfo, color);
            }

            return isExist;
        }

        /*
        * メイン画像を抽出して、同一Folderに出力する
        */
        public EmReturn extractMainImage(ImageFileInfo fileInfo, String outputFilePath)
        {
            // Writes the main image out to outputFilePath through the per-format extractor.
            // Process6 Still is exported as JPEG, which needs the shared Huffman handle. Process6
            // Frame, JPEG, TIFF, AVI and Cinema return NOT_IMAGE.
            EmReturn emReturn = EmReturn.OK;

            if (fileInfo.FileType == EmFileType.FOVb)
            {
                FileIOX3fImage x3f = new FileIOX3fImage();
                emReturn = x3f.extractMainImage(fileInfo, outputFilePath);
            }
            else if (fileInfo.FileType == EmFileType.FOVi)
            {
                FileIOX3iImage x3i = new FileIOX3iImage();
                emReturn = x3i.extractMainImage(fileInfo, outputFilePath);
            }
            else if (fileInfo.FileType == EmFileType.DNG)
            {
                FileIODngImage dng = new FileIODngImage();
                emReturn = dng.extractMainImage(fileInfo, outputFilePath);
            }
            else if (fileInfo.FileType == EmFileType.DNG_Process6_Still)
            {
                FileIODngProcess6ExportJpg dngP6 = new FileIODngProcess6ExportJpg();
                emReturn = dngP6.saveExportJpgFile(hdlDortanexHuffmanDll, fileInfo, outputFilePath);
            }
            else
            {
                emReturn = EmReturn.NOT_IMAGE;
            }
            return emReturn;
        }

        //----------------------------------------------------------------
        //				プライベート関数
        //----------------------------------------------------------------

        /*
         * IFDを使わない、ファイルのタイプを取得
         */
        private EmReturn getFileTypeWithoutIFDTag(FileIOReadWrite fileRead, String fileName, ImageFileInfo imageFileInfo, ref EmFileType fileType)
        {

            // Step one is the extension; a name with no recognised extension fails here without
            // reading the file.
            EmFileType fileTypeIn = getOutFileTypeFromFileExtention(fileName);
            if (fileTypeIn == EmFileType.NON)
            {
                return EmReturn.NOT_IMAGE;
            }

            //CinemaDNGのxmpマージファイルの場合は、先頭の文字列の判定を行わない
            if(fileTypeIn == EmFileType.DNG_Process6_Cinema)
            {
                fileType = fileTypeIn;
                return EmReturn.OK;
            }

            //--- CinemaDNG STRUCTURE UPDATE 2012/12/25 ---
            Byte[] byteFactor = new Byte[4];
            // Reads the first four bytes; the file must already be open, and a short or failed
            // read returns the read error unchanged.
            EmReturn emReturn = fileRead.readBytes(0, ref byteFactor);
            if (emReturn != EmReturn.OK)
            {
                return emReturn;
            }

            //-- SPEED UP 2011/05/17 ---
            switch (fileTypeIn)
            {
                case EmFileType.FOVb:
                    if ((byteFactor[0] == 0x46) && (byteFactor[1] == 0x4f) && (byteFactor[2] == 0x56) && (byteFactor[3] == 0x62))
                    {
                        //X3fの場合
                        fileType = EmFileType.FOVb;
                    }
                    break;

                case EmFileType.FOVi:
                    if ((byteFactor[0] == 0x46) && (byteFactor[1] == 0x4f) && (byteFactor[2] == 0x56) && (byteFactor[3] == 0x69))
                    {
                        //X3iの場合 (2012年2月17日 X3i/X3F拡張子チェック変更)
                        fileType = EmFileType.FOVi;
                    }
                    break;

                case EmFileType.JPEG:
                    // Only the two bytes of the JPEG start-of-image marker are checked; the third
                    // and fourth bytes are not used.
                    if ((byteFactor[0] == 0xFF) && (byteFactor[1] == 0xD8))
                    {
                        //Jpegの場合
                        fileType = EmFileType.JPEG;
                    }
                    break;

                case EmFileType.TIFF:
                    if (((byteFactor[0] == 0x49) && (byteFactor[1] == 0x49)) ||
                        ((byteFactor[0] == 0x4D) && (byteFactor[1] == 0x4D)))
                    {
                        //Tifの場合
                        fileType = EmFileType.TIFF;
                    }
                    break;

                case EmFileType.DNG:
                    // DNG uses the same TIFF byte-order test as TIFF, so only the extension tells
                    // the two apart.
                    if (((byteFactor[0] == 0x49) && (byteFactor[1] == 0x49)) ||
                        ((byteFactor[0] == 0x4D) && (byteFactor[1] == 0x4D)))
                    {
                        //Dngの場合
                        fileType = EmFileType.DNG;
                    }
                    break;

                case EmFileType.AVI:
                    // Checks the RIFF container tag only, not the AVI form type that follows it.
                    if ((byteFactor[0] == 0x52) && (byteFactor[1] == 0x49) && (byteFactor[2] == 0x46) && (byteFactor[3] == 0x46))
                    {
                        //Aviの場合
                        fileType = EmFileType.AVI;
                    }
                    break;

                default:
                    fileType = EmFileType.NON;
                    break;
            }
            //-- SPEED UP 2011/05/17 ---

            if (fileType == EmFileType.NON)
            {
                return EmReturn.NOT_IMAGE;
            }
            return EmReturn.OK;

        }

        /*
         * ファイルのタイプを取得する
         */
        public EmFileType getOutFileTypeFromFileExtention(String fileName)
        {
            //拡張子を取得する
            String fileTypeStr = Path.GetExtension(fileName);

            //拡張子が無い場合は未定義を返す
            if (fileTypeStr == "")
            {
                return EmFileType.NON;
            }

            //Jpegの場合
            if (string.Compare(fileTypeStr, ".jpg", true) == 0)
            {
                return EmFileType.JPEG;
            }
            if (string.Compare(fileTypeStr, ".jpeg", true) == 0)
            {
                return EmFileType.JPEG;
            }
            if (string.Compare(fileTypeStr, ".jpe", true) == 0)
            {
                return EmFileType.JPEG;
            }

            //Tifの場合
            if (string.Compare(fileTypeStr, ".tif", true) == 0)
            {
                return EmFileType.TIFF;
            }
            if (string.Compare(fileTypeStr, ".tiff", true) == 0)
            {
                return EmFileType.TIFF;
            }

            //X3iの場合 (2012年2月17日 X3i/X3F拡張子チェック変更)
            if (string.Compare(fileTypeStr, ".x3i", true) == 0)
            {
                return EmFileType.FOVi;
            }
            if (string.Compare(fileTypeStr, ".X3I", true) == 0)
            {
                return EmFileType.FOVi;
            }
            //X3fの場合 (2012年2月17日 X3i/X3F拡張子チェック変更)
            if (string.Compare(fileTypeStr, ".x3f", true) == 0)
            {
                return EmFileType.FOVb;
            }

            //Aviの場合 (2012年2月17日 X3i/X3F拡張子チェック変更)
            if (string.Compare(fileTypeStr, ".avi", true) == 0)
            {
                return EmFileType.AVI;
            }
            if (string.Compare(fileTypeStr, ".AVI", true) == 0)
            {
                return EmFileType.AVI;
            }

            //Dngの場合
            if (string.Compare(fileTypeStr, ".dng", true) == 0)
            {
                return EmFileType.DNG;
            }

            //--- メタ情報ファイルのチェック方法を見直し 2012/10/22 ---
            //CinemaDNGのxmpマージファイルの場合
            if (string.Compare(fileTypeStr, ".xmp", true) == 0)
            {
                //メタ情報ファイルの場合だけ、DNGのCinemaファイルタイプ認識させる
                if (Path.GetFileName(fileName) == "SPP_metadata.xmp")
                {
                    return EmFileType.DNG_Process6_Cinema;
                }
            }
            //--- メタ情報ファイルのチェック方法を見直し 2012/10/22 ---

            return EmFileType.NON;
        }

        /*
         * メーカー判定とMakerNoteのバージョンを固有情報として設定する
         */
        private void setImageSpecificInfo(ref ImageFileInfo fileinfo)
        {
            // Sets the maker flag from the loaded IFD data, then the MakerNote version. If the
            // version cannot be read, usMakerNoteVer keeps whatever value it already had; the
            // local 768 is only written when the read succeeds and has overwritten it.
            fileinfo.IsDortanexImage = FileIOUtility.checkMaker(fileinfo);

            ushort makerVer = 768;
            if (readMakerNote(fileinfo, ref makerVer) == EmReturn.OK)
            {
                fileinfo.usMakerNoteVer = makerVer;
            }
        }

        /*
         * ファイルからMakerNoteのバージョンを取得する
         */
        private EmReturn readMakerNote(ImageFileInfo fileInfo, ref ushort usMakerNoteVer)
        {
            // Reads the MakerNote version as an unsigned 16-bit value from the file. Returns NG
            // when the file no longer exists or the loaded IFD has no MakerNote entry.
            FileIOReadWrite fileRead = new FileIOReadWrite();
            EmReturn emReturn = EmReturn.NG;
            if (File.Exists(fileInfo.FileName) == false)
            {
                return emReturn;
            }

            fileRead.openRead(fileInfo.FileName);

            //MakerNoteの絶対アドレスを求める
            //現状ではMPF付RawのIFD1から取得は不能
            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            if (ifdEntry == null)
            {
                fileRead.close();
                return emReturn;
            }

            // The version is read at the MakerNote's value offset plus 8 bytes, taken as an
            // absolute position in the file.
            emReturn = fileRead.readValue(ifdEntry.valueOffset + 8, ref usMakerNoteVer);
            fileRead.close();
            return emReturn;
        }

        //--- CinemaDNG STRUCTURE UPDATE 2012/12/25 ---
        /// <summary>
        /// 引数で指定されたフォルダがCinemaDNGのファイル群を含んでいるかを判定します。
        /// <para>Return TRUE</para> CinemaDNGのファイル群を含んでいます。
        /// <para>Return False</para> CinemaDNGのファイル群を含んでいません。
        /// </summary>
        /// <param name="folderPath">フォルダのフルパスを指定します。</param>
        /// <returns>CinemaDNGのファイル群がフォルダにが含まれているかどうか。</returns>
        public bool isCinemaDNGFolder(string folderPath)
        {
            // Delegates to the Cinema DNG info class, which inspects the given folder.
            FileIODngCinemaInfo dngCinemaInfo = new FileIODngCinemaInfo();
            return dngCinemaInfo.isCinemaDNGFolder(folderPath);
        }

        //「RAWの幅 FullWidth」の取得
        public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
        {
            // This and the next three getters each delegate to the Process6 raw image class, which
            // returns the tag ID that holds the value for this particular file.
            FileIODngProcess6RawImage fileIODngP6RawImage = new FileIODngProcess6RawImage();

            return fileIODngP6RawImage.getTagIDRawWidth(imageFileInfo);
        }

        //「RAWの有効領域とマスク領域を計算する、DefaultCropSize」の取得
        public EmTagID getTagIDRawDefaultCropSize(ImageFileInfo imageFileInfo)
        {
            FileIODngProcess6RawImage fileIODngP6RawImage = new FileIODngProcess6RawImage();

            // The default crop size is looked up through getTagIDRawImageValidPixels.
            return fileIODngP6RawImage.getTagIDRawImageValidPixels(imageFileInfo);
        }

        //「RAWの長さ FullHeight」の取得
        public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
        {
            FileIODngProcess6RawImage fileIODngP6RawImage = new FileIODngProcess6RawImage();

            return fileIODngP6RawImage.getTagIDRawHeight(imageFileInfo);
        }

        //「「RAW 1pixelあたりのbit数 」の取得
        public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
        {
            FileIODngProcess6RawImage fileIODngP6RawImage = new FileIODngProcess6RawImage();

            return fileIODngP6RawImage.getTagIDRawBitPerSample(imageFileInfo);
        }

        /*
         * 保存画像の画像サイズを算出
         */
        //---2012/10/09 出力時画像サイズ算出方法見直し ---
        public void calculateImageSaveSize(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
        {
            // Delegates to FileIOUtility, which may replace clsAdjustParam through the ref
            // parameter.
            FileIOUtility.calculateImageSaveSize(ifd, imageFileInfo, ref clsAdjustParam);
        }
    }
}
