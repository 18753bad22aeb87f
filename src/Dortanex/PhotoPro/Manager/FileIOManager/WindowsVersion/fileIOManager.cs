/*
 * Serves as the entry point for reading and writing the supported image formats: it picks a
 * format-specific reader or writer from the file type and delegates to it. readFileInfo comes
 * first. It opens the file, settles the type from the extension and leading bytes, fills an
 * ImageFileInfo through the format reader, then derives the raw data format and maker-note
 * version. The other read, write and extract methods switch on the FileType it stored. The
 * ordinary constructor loads the Huffman DLL into a static handle shared by all instances, which
 * raw decoding, JPEG saving and export pass on.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;

using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.Drawing;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
	/// <summary>
	/// 画像ファイルIO操作のマネージャです。
	/// </summary>
	public class FileIOManager
	{
		#region Constant

		/// <summary>
		/// Huffman圧縮のDLL名
		/// </summary>
		public const string sDllFileNameHuffman = "HuffmanDll.dll";

		/// <summary>
		/// エラーメッセージ用のHuffman圧縮DLL名
		/// </summary>
		public const string sDllFileNameHuffmanNotException = "HuffmanDll.dll Not Found";

		/// <summary>
		/// サムネイルデータフォーマット（カラー）
		/// </summary>
		public const int THUM_DATA_FORMAT_COLOR = 25;

		/// <summary>
		/// サムネイルデータフォーマット（モノクロ）
		/// </summary>
		public const int THUM_DATA_FORMAT_MONO = 26;

		/// <summary>
		/// サムネイルデータフォーマット（カメラ内JPEG）
		/// </summary>
		public const int THUM_DATA_FORMAT_IN_CAMERA = 18;

		/// <summary>
		/// サムネイルデータフォーマット（非圧縮BMP）
		/// </summary>
		public const int THUM_DATA_FORMAT_UNCOMP_BMP = 3;
        
		#endregion

		#region Private Property

		/// <summary>
		/// Huffman圧縮のDLLハンドル
		/// </summary>
		private static UnManagedDll hdlDortanexHuffmanDll;

		/// <summary>
		/// 排他用オブジェクト
		/// </summary>
		private object criticalSec = new object();

		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FileIOManager()
		{
			// The handle is static, so the DLL is loaded at most once per process and later
			// instances reuse it; its path is the executing assembly's folder joined with the DLL
			// name. The field is assigned before the zero-handle check, so after a failed load the
			// exception is thrown once and later constructions see a non-null field and do not try
			// again.
			if (hdlDortanexHuffmanDll == null)
			{
				//HuffmanDLLのパスを格納
				string strHuffmanDLLPath =
					Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				strHuffmanDLLPath += "\\" + sDllFileNameHuffman;

				//HuffmanDLLのハンドルを格納
				hdlDortanexHuffmanDll = new UnManagedDll(strHuffmanDLLPath);

				if (hdlDortanexHuffmanDll.ipModuleHandle.Equals(IntPtr.Zero))
				{
					//HuffmanDLL無い場合
					throw new NotSupportedException("Huffman");
				}
			}
		}

		/// <summary>
		/// Leaves the shared Huffman handle as it is: null unless an instance built with the other
		/// constructor already loaded it. The flag's value is never read, so true and false behave
		/// alike.
		/// </summary>
		public FileIOManager(bool isDummy)
		{
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~FileIOManager()
		{
		}

		#endregion
		#region Public Method
		/// <summary>
		/// 読み込みスキップが無効なIFDを読み直す
		/// </summary>
		/// <param name="oldImageFileInfo">Tagを含めた画像ファイル情報（引数）</param>
		/// <param name="newImageFileInfo">Tagを含めた画像ファイル情報（返却値）</param>
		/// <param name="bNotOverWriteRAW">DL3Cinemaで2回目のアクセス以降、RAWは上書きしない判定する。上書きしない判定の場合true。上書きする場合false</param>
		/// <returns></returns>
		public EmReturn reReadFileInfoIfSkip(ImageFileInfo oldImageFileInfo, out ImageFileInfo newImageFileInfo, bool bNotOverWriteRAW = false)
		{
			EmReturn iRtn = EmReturn.OK;
			// newImageFileInfo stays null whenever no re-read is needed, and OK is still returned,
			// so a caller tells a re-read apart from none by checking for null, not by the status.
			newImageFileInfo = null;
			var stOldImageFileInfo = oldImageFileInfo;

			bool bJpgPreview = false;
			// A re-read is needed for every FOVi file. For other types it is needed only when the
			// IFD list has an entry under key 168572u whose value list is empty; a missing key
			// means no re-read.
			if (oldImageFileInfo.FileType == EmFileType.FOVi)
			{
				bJpgPreview = true;
			}
			else if(stOldImageFileInfo.IfdInfo.list.ContainsKey(168572u))
			{
				var Ifd = stOldImageFileInfo.IfdInfo.list[168572u];
				if (Ifd.Value.Count <= 0)
				{
					bJpgPreview = true;
				}
			}

			if (bJpgPreview)
			{
				newImageFileInfo = new ImageFileInfo();
				// A fresh object is filled with bSkip false, the old file name and no
				// image-request callback; the old object is left as it was.
				iRtn = this.readFileInfo(stOldImageFileInfo.FileName, newImageFileInfo, false, null, false, bNotOverWriteRAW);
				if (stOldImageFileInfo.FileType == EmFileType.FOVb|| stOldImageFileInfo.FileType == EmFileType.FOVi)
				{
					// For FOVb and FOVi an UNDEINED_TAG result counts as success, so the re-read
					// info is handed back; for any other type it is treated as a failure.
					if (iRtn == EmReturn.UNDEINED_TAG)
					{
						iRtn = EmReturn.OK;
					}
				}
				if (iRtn != EmReturn.OK)
				{
					// On failure the partly filled object is dropped and the caller gets null
					// together with the error.
					newImageFileInfo = null;
					return iRtn;
				}
			}
			return iRtn;
		}

		/// <summary>
		/// Tag情報の読み込み
		/// </summary>
		/// <param name="fileName">画像ファイルパス</param>
		/// <param name="fileInfo">Tagを含めた画像ファイル情報</param>
		/// <param name="bNotOverWriteRAW">DL3Cinemaで2回目のアクセス以降、RAWは上書きしない判定する。上書きしない判定の場合true。上書きする場合false</param>
		/// <returns></returns>
		public EmReturn readFileInfo(string fileName, ImageFileInfo fileInfo, bool bSkip = false
			, FileIOComDefine.GetRequestImageHandler GetRequestImageEvent = null, bool isEnableSenserRequestImage = false, bool bNotOverWriteRAW = false)
		{
			EmReturn iRtn = EmReturn.OK;

			FileIOReadWrite objFileRead = new FileIOReadWrite();

			//ファイルをオープンする。
			iRtn = objFileRead.openRead(fileName);
			// If the file cannot be opened, the method returns before touching fileInfo.
			if (iRtn != EmReturn.OK)
			{
				return iRtn;
			}

			//画像ファイルのファイル名を格納する。
			fileInfo.FileName = fileName;

			//ファイルサイズを取得する。
			fileInfo.fileSize = objFileRead.getFileSize();

			//ファイルタイプを取得する。
			EmFileType iFileType = EmFileType.NON;
			// Detection compares the extension with the first bytes. On failure the file is closed
			// and the error returned, but FileName and fileSize have already been stored in
			// fileInfo.
			iRtn = this.getFileTypeWithoutIFDTag(objFileRead, fileName, fileInfo, ref iFileType);
			if (iRtn != EmReturn.OK)
			{
				objFileRead.close();
				return iRtn;
			}

			//ファイルタイプを格納する。
			fileInfo.FileHeader.fileType = iFileType;
			// The type is kept both in the header and at top level; the later read and write
			// methods of this class switch on the top-level FileType.
			fileInfo.FileType = iFileType;

			switch (fileInfo.FileHeader.fileType)
			{
				case EmFileType.FOVb:
					FileIOX3ffileInfo objFileReadX3f = new FileIOX3ffileInfo();
					// bSkip reaches the FOVb, FOVi, JPEG and DNG readers but not the TIFF or
					// Cinema readers.
					iRtn = objFileReadX3f.readX3fInfo(objFileRead, fileInfo, bSkip);
					break;
				case EmFileType.FOVi:
					//FOViの場合Tag情報はない。
					FileIOX3ifileInfo objFileReadX3i = new FileIOX3ifileInfo();
					iRtn = objFileReadX3i.readX3iInfo(objFileRead, fileInfo, bSkip);
					break;
				case EmFileType.JPEG:
					//JPEGの場合Tag情報はない。
					FileIOJpgInfo objFileReadJpg = new FileIOJpgInfo();
					iRtn = objFileReadJpg.readJpgInfo(objFileRead, fileInfo, bSkip);
					break;
				case EmFileType.TIFF:
					//TIFFの場合TAG情報を読み込む。
					FileIOTIfInfo objFileReadTIf = new FileIOTIfInfo();
					iRtn = objFileReadTIf.readTifInfo(objFileRead, fileInfo);
					break;
				case EmFileType.DNG:
					FileIODngInfo objFileReadDng = new FileIODngInfo();
					// bNotOverWriteRAW is used only by the plain DNG reader.
					iRtn = objFileReadDng.readDngInfo(objFileRead, fileInfo, bSkip, bNotOverWriteRAW);
					break;
				case EmFileType.DNG_Process6_Cinema:
					FileIODngCinemaInfo objFileReadDngProcess6 = new FileIODngCinemaInfo();
					// The Cinema reader gets neither the open handle nor bSkip. It works from
					// fileInfo, whose FileName here is the SPP_metadata.xmp path, together with
					// the image-request callback.
					iRtn = objFileReadDngProcess6.readDngInfo(fileInfo, GetRequestImageEvent, isEnableSenserRequestImage);
					break;
				// Types that pass detection but have no info reader end here. AVI is one: a .avi
				// file starting with RIFF is detected as AVI and then gets UNDEINED_TAG.
				default:
					iRtn = EmReturn.UNDEINED_TAG;
					break;
			}

			// The handle is closed before post-processing because readMakerNote opens the file
			// again with its own handle.
			objFileRead.close();

			// Both steps run whatever the reader returned, and their own results are not merged
			// in, so the method's status comes from the format reader alone.
			// readRawImageDataFormat acts only for FOVb and FOVi; for other types its NOT_IMAGE is
			// discarded here.
			readRawImageDataFormat(fileInfo);
			// Sets the maker flag and, when the maker-note tag can be read, the maker-note
			// version.
			setImageSpecificInfo(ref fileInfo);

			return iRtn;
		}

		/// <summary>
		/// Thumbnail画像をファイルから読み込む。
		/// </summary>
		/// <param name="fileName">ファイル名称</param>
		/// <param name="color">CFAカラー</param>
		/// <param name="image">サムネイル画像用イメージバッファへのポインタ</param>
		/// <param name="fileInfo">ファイル情報（getTagInfo済み）</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn readThumbnail(string fileName, EmColor color, ref Image image, ImageFileInfo fileInfo)
		{
			EmReturn iRtn = EmReturn.OK;

			//読み込みモードでファイルをオープンする。
			EmFileType fileType = EmFileType.NON;
			FileIOReadWrite objFileRead = new FileIOReadWrite();
			// The file is opened even for types whose readers work from the file name or fileInfo;
			// every path past type detection closes it at the end.
			iRtn = objFileRead.openRead(fileName);
			if (iRtn != EmReturn.OK)
			{
				return iRtn;
			}

			// DL3Cinema対応によりfalleinfo.FileTypeがDNG_Processの場合はgetFileTypeWithOutIFDTagは実施しない
			if (fileInfo.FileType == EmFileType.DNG_Process6_Still || fileInfo.FileType == EmFileType.DNG_Process6_Frame || fileInfo.FileType == EmFileType.DNG_Process6_Cinema)
			{
				// Extension-based detection never yields Still or Frame, and yields Cinema only
				// for the metadata xmp file. For these three types the type already stored in
				// fileInfo is therefore used instead of detecting it again.
				fileType = fileInfo.FileType;
			}
			else
			{
				//ファイルタイプを取得する。
				iRtn = this.getFileTypeWithoutIFDTag(objFileRead, fileName, fileInfo, ref fileType);
				if (iRtn != EmReturn.OK)
				{
					objFileRead.close();
					return iRtn;
				}
			}


			//ファイル位置を戦闘に戻す。
			objFileRead.seek(0);

			//ファイルからサムネイル画像を読み込む。
			switch (fileType)
			{
				case EmFileType.FOVb:
					FileIOX3fImage oFileReadX3fImage = new FileIOX3fImage();
					iRtn = oFileReadX3fImage.readX3fThumbnail(objFileRead, color, ref image, fileInfo);
					break;
				case EmFileType.FOVi:
					// Without frame entries the FOVi file is read with the X3F frame-thumbnail
					// routine; with frames, the X3I reader takes the thumbnail from the frame
					// list.
					if (fileInfo.x3fDataList.Count() == 0)
					{
						//フレーム情報が無い場合は、FI_Imageフォルダ下に2VRGBのDataがあるとみなす
						FileIOX3fImage oFileReadX3fImage2 = new FileIOX3fImage();
						iRtn = oFileReadX3fImage2.readX3fFrameThumbnail(objFileRead, color, ref image, fileInfo);
					}
					else
					{
						FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
						iRtn = oFileReadX3iImage.readX3iThumbnail(objFileRead, color, ref image, fileInfo);
					}
					break;
				case EmFileType.JPEG:
					FileIOJpgImage oFileReadJpgImage = new FileIOJpgImage();
					// JPEG and TIFF thumbnails are read by file name, so the open handle goes
					// unused for them.
					iRtn = oFileReadJpgImage.readJpgThumbnail(fileName, ref image);
					break;
				case EmFileType.TIFF:
					FileIOTifImage oFileReadTifImage = new FileIOTifImage();
					iRtn = oFileReadTifImage.readTifThumbnail(fileName, ref image);
					break;
				case EmFileType.DNG:
                    FileIODngImage oFileReadDngImage = new FileIODngImage();
                    iRtn = oFileReadDngImage.readDngThumbnail(fileInfo, ref image);
                    break;
				case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage oFileReadDngProcess6PrivateDataImage = new FileIODngProcess6PrivateDataImage();

                    // Still: the private-data thumbnail in the requested color is tried first. If
                    // it fails, the standard DNG thumbnail is read and its status is the one
                    // returned.
                    iRtn = oFileReadDngProcess6PrivateDataImage.readDngPrivateDataThumbnail(fileInfo, color, ref image);
                    if (iRtn != EmReturn.OK)
                    {
                        FileIODngImage oFileReadDngDngImage = new FileIODngImage();
                        iRtn = oFileReadDngDngImage.readDngThumbnail(fileInfo, ref image);
                    }
                    break;
                    
				case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage oFileReadDngProcess6PrivateDataImage_Frame = new FileIODngProcess6PrivateDataImage();
                    // Frame: after a failed private-data read, DNG-S mode tries the standard DNG
                    // thumbnail and then the fixed frame thumbnail; any other mode goes straight
                    // to the fixed frame thumbnail.
                    iRtn = oFileReadDngProcess6PrivateDataImage_Frame.readDngPrivateDataThumbnail(fileInfo, color, ref image);

                    if (iRtn != EmReturn.OK)
                    {
                        FileIODngImage oFileReadDngDngImage_Frame = new FileIODngImage();

						if (fileInfo.FileMode == "DNG-S")
						{
							iRtn = oFileReadDngDngImage_Frame.readDngThumbnail(fileInfo, ref image);
							//Selectのアクセスではファイルがなくてもエラーにしない
							if (iRtn != EmReturn.OK)
							{
								oFileReadDngDngImage_Frame.readDngFrameFixThumbnail(ref image);
							}
						}
						else
						{
							oFileReadDngDngImage_Frame.readDngFrameFixThumbnail(ref image);
						}

                    }
                    break;

                case EmFileType.DNG_Process6_Cinema:
                    FileIODngCinemaImage objFileReadDngProcess6Cinema = new FileIODngCinemaImage();
                    // Cinema thumbnails come from the XMP data described by fileInfo, not from the
                    // open handle.
                    iRtn = objFileReadDngProcess6Cinema.readDngThumbnailFromXmp (fileInfo, ref image);
                    break;
                case EmFileType.AVI:
					FileIOAviImage oFileReadAviImage = new FileIOAviImage();
					// AVI, like FOVb and FOVi, is read through the open handle.
					iRtn = oFileReadAviImage.readAviThumbnail(objFileRead, ref image);
					break;

				default:
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}

			objFileRead.close();

            return iRtn;
		}

		/// <summary>
		/// Thumbnail画像をファイルから読み込む。
		/// </summary>
		/// <param name="fileName">ファイル名称</param>
		/// <param name="image">サムネイル画像用イメージバッファへのポインタ</param>
		/// <param name="fileInfo">ファイル情報（getTagInfo済み）</param>
		/// <param name="targetIndex">フレーム中央に付けたい画像が最初から何枚目か</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn readThumbnail(string fileName, EmColor color, ref Image image, ImageFileInfo fileInfo, int targetIndex) 
		{
            // Skips type detection and always uses the X3I reader, so fileInfo must describe an
            // FOVi file. targetIndex picks which frame's thumbnail is read, counted from the
            // first.
            EmReturn iRtn = EmReturn.OK;

            // 読み込みモードでファイルをオープンする。
            FileIOReadWrite objFileRead = new FileIOReadWrite();
			iRtn = objFileRead.openRead (fileName);
			if (iRtn != EmReturn.OK)
			{
				return iRtn;
			}

			// ファイルからサムネイル画像を読み込む。
			FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
			iRtn = oFileReadX3iImage.readX3iThumbnail (objFileRead, color, ref image, fileInfo, targetIndex);

			objFileRead.close();

			return iRtn;
		}

		/// <summary>
		/// メイン画像をファイルから読み込む。
		/// </summary>
		/// <param name="fileInfo">ファイル情報（getTagInfo済み）</param>
		/// <param name="image">メイン画像用イメージバッファへのポインタ</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn readMainImage(ImageFileInfo fileInfo, ref Image image)
		{
			// No file is opened here. Each reader works from fileInfo, so readFileInfo must
			// already have filled it, FileType included.
			EmReturn iRtn = EmReturn.OK;

			//ファイルタイプに応じた処理をする。
			switch (fileInfo.FileType)
			{
				case EmFileType.FOVb:
					FileIOX3fImage oFileReadX3fImage = new FileIOX3fImage();
					iRtn = oFileReadX3fImage.readX3fImage(fileInfo, ref image);
					break;
				case EmFileType.FOVi:
					FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
					iRtn = oFileReadX3iImage.readX3iImage(fileInfo, ref image);
					// If the default FOVi read fails, it is retried once with frame index 0, and
					// the retry's status is returned.
					if (iRtn != EmReturn.OK)
					{
						iRtn = oFileReadX3iImage.readX3iImage(fileInfo, ref image, 0);
					}
					break;
				case EmFileType.JPEG:
					FileIOJpgImage oFileReadJpgImage = new FileIOJpgImage();
					iRtn = oFileReadJpgImage.readJpgImage(fileInfo, ref image);
					break;
				case EmFileType.TIFF:
					FileIOTifImage oFileReadTifImage = new FileIOTifImage();
					iRtn = oFileReadTifImage.readTifImage(fileInfo, ref image);
					break;
				case EmFileType.DNG:
					FileIODngImage oFileReadDngImage = new FileIODngImage();
					iRtn = oFileReadDngImage.readDngImage(fileInfo, ref image);
					break;
				case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage objFileReadDngProcess6PreviewImage = new FileIODngProcess6PrivateDataImage();
                    // Still: the private-data preview is read with EmColor.NON; on failure the
                    // standard DNG image is read instead.
                    iRtn = objFileReadDngProcess6PreviewImage.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);
                    if (iRtn != EmReturn.OK)
                    {
                        FileIODngImage oFileReadDngProcess6DngImage = new FileIODngImage();
                        iRtn = oFileReadDngProcess6DngImage.readDngImage(fileInfo, ref image);
                    }
					break;
                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage oFileReadDngProcess6PreviewImage_Frame = new FileIODngProcess6PrivateDataImage();
                    iRtn = oFileReadDngProcess6PreviewImage_Frame.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);
                    if (iRtn != EmReturn.OK)
                    {
						// Frame: the standard DNG fallback is tried only in DNG-S mode; in other
						// modes the preview error is returned as it is.
						if (fileInfo.FileMode == "DNG-S")
						{
							FileIODngImage oFileReadDngProcess6DngImage_Frame = new FileIODngImage();
							iRtn = oFileReadDngProcess6DngImage_Frame.readDngImage(fileInfo, ref image);
						}
                    }
                    break;

                case EmFileType.AVI:
					FileIOAviImage oFileReadAviImage = new FileIOAviImage();
					iRtn = oFileReadAviImage.readAviImage(fileInfo, ref image);
					break;

				default:
					// DNG_Process6_Cinema has no case in this switch, so it gets NOT_IMAGE along
					// with NON.
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}
			return iRtn;
		}
		/// <summary>
		/// メイン画像をファイルから読み込む。
		/// </summary>
		/// <param name="fileInfo">ファイル情報（getTagInfo済み）</param>
		/// <param name="image">メイン画像用イメージバッファへのポインタ</param>
		/// <param name="targetIndex">[FOVi専用]フレームの何番目か</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn readMainImage(ImageFileInfo fileInfo, ref Image image, int targetIndex)
		{
			// Works like the two-argument overload, except that FOVi reads the frame at
			// targetIndex directly with no retry at index 0.
			EmReturn iRtn = EmReturn.OK;

			//ファイルタイプに応じた処理をする。
			switch (fileInfo.FileType)
			{
				case EmFileType.FOVb:
					FileIOX3fImage oFileReadX3fImage = new FileIOX3fImage();
					iRtn = oFileReadX3fImage.readX3fImage(fileInfo, ref image);
					break;
				case EmFileType.FOVi:
					FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
					iRtn = oFileReadX3iImage.readX3iImage(fileInfo, ref image,targetIndex);
					break;
				case EmFileType.JPEG:
					FileIOJpgImage oFileReadJpgImage = new FileIOJpgImage();
					iRtn = oFileReadJpgImage.readJpgImage(fileInfo, ref image);
					break;
				case EmFileType.TIFF:
					FileIOTifImage oFileReadTifImage = new FileIOTifImage();
					iRtn = oFileReadTifImage.readTifImage(fileInfo, ref image);
					break;
				case EmFileType.DNG:
					FileIODngImage oFileReadDngImage = new FileIODngImage();
					iRtn = oFileReadDngImage.readDngImage(fileInfo, ref image);
					break;
				case EmFileType.DNG_Process6_Still:
                    FileIODngProcess6PrivateDataImage objFileReadDngProcess6PreviewImage = new FileIODngProcess6PrivateDataImage();
                    iRtn = objFileReadDngProcess6PreviewImage.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);
                    if (iRtn != EmReturn.OK)
                    {
                        FileIODngImage oFileReadDngProcess6DngImage = new FileIODngImage();
                        iRtn = oFileReadDngProcess6DngImage.readDngImage(fileInfo, ref image);
                    }
					break;

                case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6PrivateDataImage oFileReadDngProcess6PreviewImage_Frame = new FileIODngProcess6PrivateDataImage();
                    iRtn = oFileReadDngProcess6PreviewImage_Frame.readDngPrivateDataPreview(fileInfo, ref image, EmColor.NON);
                    // Same DNG-S-only fallback as the two-argument overload, written as one
                    // condition.
                    if (iRtn != EmReturn.OK && fileInfo.FileMode == "DNG-S")
                    {
                        FileIODngImage oFileReadDngProcess6DngImage_Frame = new FileIODngImage();
                        iRtn = oFileReadDngProcess6DngImage_Frame.readDngImage(fileInfo, ref image);
                    }
                    break;

                case EmFileType.AVI:
					FileIOAviImage oFileReadAviImage = new FileIOAviImage();
					iRtn = oFileReadAviImage.readAviImage(fileInfo, ref image);
					break;

				default:
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}

			return iRtn;
		}

		/// <summary>
		/// Raw画像の情報(各行の圧縮後のサイズ、圧縮)を読み取る
		/// </summary>
		/// <param name="fileInfo">画像ヘッダ情報</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		/// <remarks>
		/// 圧縮のタイプ、各行の圧縮後のサイズ、ＲＡＷ画像まで
		/// ファイルポインタをシークされる。
		/// </remarks>
		public EmReturn readRawImageDataFormat(ImageFileInfo fileInfo)
		{
			// Called from readFileInfo after the format reader has run, so fileInfo must already
			// hold the header and frame data.
			EmReturn iRtn = EmReturn.OK;

			//ファイルタイプに応じた処理をする。
			switch (fileInfo.FileType)
			{
				case EmFileType.FOVb:
					FileIOX3fRawImage oFileReadX3fRawImage = new FileIOX3fRawImage();
					// FOVb fills its data format straight into fileInfo and returns that status.
					iRtn = oFileReadX3fRawImage.readX3fRawImageDataformat(fileInfo);
					return iRtn;

				case EmFileType.FOVi:
					FileIOX3fRawImage oFileRead = new FileIOX3fRawImage();
					// FOVi takes its data format from the first frame; with no frame entries an
					// error is returned.
					if (fileInfo.x3fDataList.Count() == 0)
					{
						return EmReturn.NG;
					}
					// Only frame 0 is read here.
					iRtn = oFileRead.readX3fRawImageDataformat(fileInfo.x3fDataList[0]);
					if (iRtn != EmReturn.OK)
					{
						return iRtn;
					}
					// Frame 0's format is copied up, so fileInfo.DataFormat is set for FOVi as
					// well as FOVb.
					fileInfo.DataFormat = fileInfo.x3fDataList[0].DataFormat;
					break;

				default:
					// Other types have no raw data format to read and get NOT_IMAGE; readFileInfo
					// discards this result.
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}
			return iRtn;
		}

		/// <summary>
		/// シャッタースピードを取得する
		/// </summary>
		/// <param name="camFile">カメラファイルのポインタ</param>
		/// <returns>シャッタースピード</returns>
		public float getShutterSpeed(IntPtr camFile)
		{
			// camFile is passed to the X3I raw helper unchanged; the manager adds no checks of its
			// own.
			FileIOX3iRawImage objFileIOX3iRawImage = new  FileIOX3iRawImage();

			return objFileIOX3iRawImage.getShutterSpeed(camFile);

		}

		/// <summary>
		/// RAW画像をファイルから読みこむ。
		/// </summary>
		/// <param name="fileInfo">ファイル情報（readRawImageHeader済み）</param>
		/// <param name="lensFilePath">レンズキャリブレーション情報ファイルパス</param>
		/// <param name="rawImageInfo">format付きイメージバッファ構造体</param>
		/// <param name="surfHuffman">huffmanデコード用ワーク領域</param>
		/// <param name="iUnCompSize">huffmanデコード結果格納バッファサイズ</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn readRawImage(
			ImageFileInfo fileInfo, string lensFilePath,
			RawImageInfo rawImageInfo, IntPtr surfHuffman, ref int iUnCompSize)
		{
			EmReturn iRtn = EmReturn.OK;

			// ファイルタイプに応じた処理をする。
			switch (fileInfo.FileType)
			{
				// Only FOVb raw data is decoded here. The shared Huffman handle is passed on, so
				// an instance built with the dummy constructor passes whatever the static field
				// holds, possibly null.
				case EmFileType.FOVb:
					// X3Fの場合
					FileIOX3fRawImage oFileReadRawImage = new FileIOX3fRawImage();
					// A positive HeadOffset is handed to the overload that takes a start offset;
					// zero uses the overload without one.
					if (fileInfo.HeadOffset > 0)
					{
						// X3Iの場合
						iRtn = oFileReadRawImage.readX3fRawImage(
							hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo,
							surfHuffman, ref iUnCompSize, fileInfo.HeadOffset);
					}
					else
					{
						// X3Fの場合
						iRtn = oFileReadRawImage.readX3fRawImage(
							hdlDortanexHuffmanDll, fileInfo, lensFilePath, rawImageInfo,
							surfHuffman, ref iUnCompSize);
					}
					return iRtn;

				default:
					iRtn = EmReturn.NOT_IMAGE;
					break;

			}

			return iRtn;
		}


        public EmReturn readDngProcess6RawImage(ImageFileInfo imageFileInfo, RawImageInfo rawImageInfo, IntPtr surfHuffman)
        {
            FileIODngProcess6RawImage oFileIODngProcess6RawImage = new FileIODngProcess6RawImage();
            // No type check is made; fileInfo goes straight to the DNG raw reader along with the
            // shared Huffman handle.
            EmReturn retEm = oFileIODngProcess6RawImage.readDngRawImage(hdlDortanexHuffmanDll, imageFileInfo, rawImageInfo, surfHuffman);

            return retEm;

		}

		/// <summary>
		/// メーカーノートIFDのデータを取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <param name="makerNoteIFDOffset"></param>
		/// <param name="makerNoteIFDData"></param>
		/// <returns></returns>
		public EmReturn getMakerNoteIFDData(ImageFileInfo imageFileInfo, out uint makerNoteIFDOffset, out byte[] makerNoteIFDData)
		{
			FileIODngProcess6BinaryData fileIODngProcess6BinaryData = new FileIODngProcess6BinaryData();
			// Both out values come from the binary-data helper; the manager only forwards them
			// with its status.
			EmReturn retEm = fileIODngProcess6BinaryData.getMakerNoteIFDData(imageFileInfo, out makerNoteIFDOffset, out makerNoteIFDData);
			return retEm;
		}

		/// <summary>
		/// RAWIFDのデータを取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <param name="rawIFDOffset"></param>
		/// <param name="rawIFDData"></param>
		/// <returns></returns>
		public EmReturn getRawIFDData(ImageFileInfo imageFileInfo, out uint rawIFDOffset, out byte[] rawIFDData)
		{
			FileIODngProcess6BinaryData fileIODngProcess6BinaryData = new FileIODngProcess6BinaryData();
			// Forwards the helper's RAW IFD offset, bytes and status unchanged.
			EmReturn retEm = fileIODngProcess6BinaryData.getRawIFDData(imageFileInfo, out rawIFDOffset, out rawIFDData); 
			return retEm;
		}

		/// <summary>
		/// メイン画像を読み込む
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <returns></returns>
		public EmReturn readInCameraJPEGImage(ImageFileInfo fileInfo, ref Image image)
		{
			EmReturn iRtn = EmReturn.OK;

			//ファイルタイプに応じた処理をする。
			switch (fileInfo.FileType)
			{
				case EmFileType.FOVb:
					FileIOX3fImage oFileReadX3fImage = new FileIOX3fImage();
					// Only the exact spellings .x3i and .X3I take the X3I path; other letter cases
					// of that extension fall to the X3F branch. Both branches ask for
					// THUM_DATA_FORMAT_IN_CAMERA data.
					if (Path.GetExtension(fileInfo.FileName).Equals(".x3i") || Path.GetExtension(fileInfo.FileName).Equals(".X3I"))
					{
						// X3Iの場合
						iRtn = oFileReadX3fImage.readX3fImageFromX3i(fileInfo, ref image, THUM_DATA_FORMAT_IN_CAMERA);
					}
					else
					{
						// X3Fの場合
						iRtn = oFileReadX3fImage.readX3fImage(fileInfo, ref image, THUM_DATA_FORMAT_IN_CAMERA);
					}
					break;
				case EmFileType.FOVi:
					FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
					// The middle frame is used, with the index equal to the frame count divided by
					// 2 in integer division. For example, 5 frames give index 2, 4 frames also
					// give 2, and no frames give 0.
					iRtn = oFileReadX3iImage.readX3iImage(fileInfo, ref image, (fileInfo.x3fDataList.Count() / 2), THUM_DATA_FORMAT_IN_CAMERA);
					break;
				case EmFileType.DNG_Process6_Still:
                    FileIODngImage oFileReadDngProcess6DngImage = new FileIODngImage();
                    // Still reads the standard DNG image directly; Frame, plain DNG and all other
                    // types get NOT_IMAGE.
                    iRtn = oFileReadDngProcess6DngImage.readDngImage(fileInfo, ref image);
					break;
				default:
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}
			return iRtn;
		}

		/// <summary>
		/// Tag情報を書き込む
		/// </summary>
		/// <param name="fileName">画像ファイルパス</param>
		/// <param name="fileInfo">Tagを含めた画像ファイル情報</param>
		/// <returns>0 正常終了</returns>
		public EmReturn writeFileInfo(ImageFileInfo fileInfo, Ifd tagInfo)
		{
			// The writer is chosen from fileInfo.FileType, and tagInfo carries the tags to write.
			EmReturn iRtn = EmReturn.OK;

			//TAG情報を書き込む。
			switch (fileInfo.FileType)
			{
				case EmFileType.FOVb:
					FileIOX3ffileInfo oFileWriteX3f = new FileIOX3ffileInfo();
					iRtn = oFileWriteX3f.writeX3fInfo(fileInfo, tagInfo);
					break;
				case EmFileType.FOVi:
					FileIOX3ifileInfo oFileWriteX3i = new FileIOX3ifileInfo();
					iRtn = oFileWriteX3i.writeX3iInfo(fileInfo, tagInfo);
					break;
				case EmFileType.JPEG:
					FileIOJpgInfo oFileWriteJpg = new FileIOJpgInfo();
					iRtn = oFileWriteJpg.writeJpgInfo(fileInfo, tagInfo);
					break;
				case EmFileType.TIFF:
					FileIOTIfInfo oFileWriteTif = new FileIOTIfInfo();
					iRtn = oFileWriteTif.writeTifInfo(fileInfo, tagInfo);
					break;
				case EmFileType.DNG:
					FileIODngInfo oFileWriteDng = new FileIODngInfo();
					iRtn = oFileWriteDng.writeDngInfo(fileInfo, tagInfo);
					break;
				case EmFileType.DNG_Process6_Still:
				// Still and Frame share one writer.
				case EmFileType.DNG_Process6_Frame:
                    FileIODngProcess6Info oFileWriteDngProcess6 = new FileIODngProcess6Info();
                    iRtn = oFileWriteDngProcess6.writeDngInfo(fileInfo, tagInfo);
					break;
                case EmFileType.DNG_Process6_Cinema:
                    FileIODngCinemaInfo oFileWriteDngProcess6Cinema = new FileIODngCinemaInfo();
                    iRtn = oFileWriteDngProcess6Cinema.writeDngInfo(fileInfo, tagInfo);
                    break;

                default:
					// AVI and NON have no tag writer and get NOT_IMAGE.
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}

			return iRtn;
		}

		/// <summary>
		/// Jpegファイル or Tiffファイルに書き込む
		/// </summary>
		/// <param name="outFileName">出力ファイル名称</param>
		/// <param name="imageData">書き込むイメージバッファへのポインタ</param>
		/// <param name="param">書き込むパラメーター情報</param>
		/// <returns></returns>
		public EmReturn writeFile(ImageFileInfo fileInfo, string outFileName, Image image, Ifd param)
		{
			//拡張子よりファイルタイプ[Jpeg/Tiff]を取得する
			EmFileType fileType = getOutFileTypeFromFileExtention(outFileName);

			// The output format comes from outFileName's extension, not from fileInfo, and the
			// comparison ignores case: out.TIFF saves a TIFF, while out.png gets NOT_IMAGE.
			EmReturn iRtn = EmReturn.OK;
			//ファイルタイプに応じた処理をする。
			switch (fileType)
			{
				case EmFileType.JPEG:
					FileIOSaveJpgFile oFileSaveJpgFile = new FileIOSaveJpgFile();
					// Only the JPEG saver needs the shared Huffman handle.
					iRtn = oFileSaveJpgFile.saveJpgFile(hdlDortanexHuffmanDll, fileInfo, outFileName, image, param);
					break;
				case EmFileType.TIFF:
					FileIOSaveTifFile oFileSaveTifFile = new FileIOSaveTifFile();
					iRtn = oFileSaveTifFile.saveTifFile(fileInfo, outFileName, image, param);
					break;
				default:
					iRtn = EmReturn.NOT_IMAGE;
					break;
			}
			return iRtn;
		}

        /// <summary>
        /// Tiff16bitのファイルを作成し、ファイルパスを取得します。
        /// </summary>
        /// <param name="outFileName">保存ファイルパス</param>
        /// <param name="imageByte">バイト画像配列</param>
        public EmReturn writeFile_Tiff16(ImageFileInfo fileInfo, string outFileName, byte[] imageByte, Ifd param, ref Image img)
        {
            //拡張子よりファイルタイプ[Jpeg/Tiff]を取得する
            EmFileType fileType = getOutFileTypeFromFileExtention(outFileName);

            EmReturn iRtn = EmReturn.OK;

            // Only a .tif or .tiff path is accepted. img is passed by reference, so the 16-bit
            // saver may assign a new image to it.
            if (fileType == EmFileType.TIFF)
            {
                FileIOSaveTifFile oFileSaveTifFile = new FileIOSaveTifFile();
                iRtn = oFileSaveTifFile.saveTifFile_16Bit(fileInfo, outFileName, imageByte, param, ref img);
            }
			else
            {
                iRtn = EmReturn.NOT_IMAGE;
            }
            return iRtn;
        }

		/// <summary>
		/// X3f or X3iファイルに書き込む
		/// </summary>
		/// <param name="outFileName">出力ファイル名称</param>
		/// <param name="color">CFAカラー</param>
		/// <param name="image">書き込むイメージバッファへのポインタ</param>
		/// <returns></returns>
		public EmReturn writeThumbnail(ImageFileInfo fileInfo, EmColor color, Image image)
		{
			//ファイルタイプを取得する
			EmFileType fileType = fileInfo.FileType;

			// Only FOVb, FOVi, Still and Frame files can take a thumbnail here; every other type
			// returns NOT_IMAGE before any writer is created.
			if (fileType != EmFileType.FOVb
				&& fileType != EmFileType.FOVi
				&& fileType != EmFileType.DNG_Process6_Still
				&& fileType != EmFileType.DNG_Process6_Frame
				)
			{
				return EmReturn.NOT_IMAGE;
			}

			EmReturn iRtn = EmReturn.OK;

			if (fileType == EmFileType.FOVb)
			{
				//ファイルタイプに応じた処理をする。
				FileIOSaveX3fFile oFileSaveX3fFile = new FileIOSaveX3fFile();
				iRtn = oFileSaveX3fFile.writeX3fThumbnail(fileInfo, color, image);
			}
			else if (fileType == EmFileType.DNG_Process6_Still || fileType == EmFileType.DNG_Process6_Frame)
			{
				//ファイルタイプに応じた処理をする。
				FileIOSaveDngProcess6File oFileSaveDngProcess6File = new FileIOSaveDngProcess6File();
				// Still and Frame get their preview and thumbnail written together by the DNG
				// saver.
				iRtn = oFileSaveDngProcess6File.writeDngPreviewAndThumbnail(fileInfo, color, image);

			}
			else
			{
				// Given the guard above, only FOVi reaches this branch, and it goes to the X3I
				// saver's writeX3fThumbnail.
				FileIOSaveX3iFile oFileSaveX3iFile = new FileIOSaveX3iFile();
				iRtn = oFileSaveX3iFile.writeX3fThumbnail(fileInfo, color, image);

			}

			return iRtn;
		}

		/// <summary>
		/// Thumbnailをxmpに書き込む（DL3Cinema専用）
		/// </summary>
        /// <param name="fileInfo">FileInfo</param>
		/// <param name="image">サムネイル画像</param>
		/// <returns></returns>
		public EmReturn writeThumbnail(ImageFileInfo fileInfo, Image image)
		{
			EmReturn iRtn = EmReturn.OK;
            // Only Cinema files, whose thumbnail goes into the XMP data, are handled; all other
            // types get NOT_IMAGE.
            if (fileInfo.FileType == EmFileType.DNG_Process6_Cinema)
            { 
				FileIODngCinemaImage objFileIODngProcess6CinemaImage = new FileIODngCinemaImage();
				iRtn = objFileIODngProcess6CinemaImage.writeDngCinemaThumbnailToXmp(fileInfo, image); 
			}
			else
            {
                iRtn = EmReturn.NOT_IMAGE;
            }
            return iRtn;
		}

		/// <summary>
		/// 指定カラーのPrivateData(Preview)が存在するか確認する。
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		public bool IsExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EmColor color)
		{
			bool bExist = false;
			// Only Frame files are checked; every other type, Still included, reports false.
			if (imageFileInfo.FileType == EmFileType.DNG_Process6_Frame)
			{
				FileIOSaveDngProcess6File oFileSaveDngProcess6File = new FileIOSaveDngProcess6File();
				bExist = oFileSaveDngProcess6File.isExistDNGPrivateDataImageByColorMode(imageFileInfo, color);
			}

			return bExist;
		}

		/// <summary>
		/// メイン画像をファイルとして出力する。
		/// </summary>
		/// <param name="fileInfo">ファイル情報（getTagInfo済み）</param>
		/// <param name="image">メイン画像用イメージバッファへのポインタ</param>
		/// <returns>正常時は 0 を返却、エラー時はエラー値</returns>
		public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath)
		{
			// FOVb, FOVi and plain DNG use their own readers' extract routines, and Still is
			// exported as a JPEG through the shared Huffman handle. Every other type, JPEG, TIFF
			// and Frame included, gets NOT_IMAGE.
			EmReturn iRtn = EmReturn.OK;

			//ファイルタイプに応じた処理をする。
			if (fileInfo.FileType == EmFileType.FOVb)
			{
				FileIOX3fImage oFileReadX3fImage = new FileIOX3fImage();
				iRtn = oFileReadX3fImage.extractMainImage(fileInfo, outputFilePath);
			}
			else if (fileInfo.FileType == EmFileType.FOVi)
			{
				FileIOX3iImage oFileReadX3iImage = new FileIOX3iImage();
				iRtn = oFileReadX3iImage.extractMainImage(fileInfo, outputFilePath);

			}
			else if (fileInfo.FileType == EmFileType.DNG)
			{
				FileIODngImage oFileReadDngImage = new FileIODngImage();
				iRtn = oFileReadDngImage.extractMainImage(fileInfo, outputFilePath);
			}
			else if (fileInfo.FileType == EmFileType.DNG_Process6_Still)
			{
				FileIODngProcess6ExportJpg oFileReadDngProcess6Image = new FileIODngProcess6ExportJpg();
				iRtn = oFileReadDngProcess6Image.saveExportJpgFile(hdlDortanexHuffmanDll, fileInfo, outputFilePath);
			}
			else
			{
				iRtn = EmReturn.NOT_IMAGE;
			}

			return iRtn;
		}

        #endregion

        #region Private Method

        /// <summary>
        /// ファイル拡張子とファイル先頭のヘッダよりファイルタイプを判定する
        /// </summary>
        /// <param name="fileName">ファイルパス</param>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <param name="fileType">ファイルタイプ</param>
        /// <returns></returns>
        /// <remarks>
        /// [ファイル名]FileIOManager.cs
        /// </remarks>
        private EmReturn getFileTypeWithoutIFDTag(FileIOReadWrite fileRead, string fileName, ImageFileInfo imageFileInfo, ref EmFileType fileType)
        {
            // The extension sets the candidate type; a path without a recognised extension fails
            // with NOT_IMAGE before the file is read.
            EmFileType fileTypeExt = getOutFileTypeFromFileExtention(fileName);
            if (fileTypeExt == EmFileType.NON)
            {
                return EmReturn.NOT_IMAGE;
            }
            // The Cinema metadata xmp file is accepted on its name alone, with no header check.
            if (fileTypeExt == EmFileType.DNG_Process6_Cinema)
            {
                fileType = fileTypeExt;
                return EmReturn.OK;
            }

            //ファイルヘッダー情報取得用のベースポインタ
            byte[] cpBuf = new byte[4];

            //ファイルポインタをチェック対象のオフセットにセットする。
            EmReturn iRtn = fileRead.readBytes(0, ref cpBuf);
            if (iRtn != EmReturn.OK)
            {
                return iRtn;
            }
            // The four bytes read from offset 0 must match the signature the extension implies. On
            // a mismatch fileType keeps the value passed in, and both callers pass NON. A .jpg
            // file starting with II therefore ends as NOT_IMAGE rather than being taken for TIFF.
            switch (fileTypeExt)
            {
                //出力ファイルタイプがFOVbの場合
                case EmFileType.FOVb:
                     if (cpBuf[0] == 'F' && cpBuf[1] == 'O' && cpBuf[2] == 'V' && cpBuf[3] == 'b')
                    {
                        fileType = EmFileType.FOVb;
                    }
                    break;
                //出力ファイルタイプがFOViの場合
                case EmFileType.FOVi:
                     if (cpBuf[0] == 'F' && cpBuf[1] == 'O' && cpBuf[2] == 'V' && cpBuf[3] == 'i')
                    {
                        fileType = EmFileType.FOVi;
                    }
                    break;
                //出力ファイルタイプがJPEGの場合
                case EmFileType.JPEG:
                    // JPEG checks only the two-byte start-of-image marker FF D8.
                    if (cpBuf[0] == 0xff && cpBuf[1] == 0xd8)
                    {
                        fileType = EmFileType.JPEG;
                    }
                    break;
                //出力ファイルタイプがTIFFの場合
                case EmFileType.TIFF:
                    // TIFF and DNG accept the same byte-order marks, II or MM, so only the
                    // extension tells them apart: a .dng file beginning with II is DNG, and a .tif
                    // one is TIFF.
                    if ((cpBuf[0] == 'I' && cpBuf[1] == 'I') || (cpBuf[0] == 'M' && cpBuf[1] == 'M'))
                    {
                        fileType = EmFileType.TIFF;
                    }
                    break;
                //出力ファイルタイプがDNGの場合
                case EmFileType.DNG:
                    if ((cpBuf[0] == 'I' && cpBuf[1] == 'I') || (cpBuf[0] == 'M' && cpBuf[1] == 'M'))
                    {
                        fileType = EmFileType.DNG;
                    }
                    break;

                //出力ファイルタイプがAVIの場合
                case EmFileType.AVI:
                     // AVI is recognised by the RIFF container signature alone.
                     if (cpBuf[0] == 'R' && cpBuf[1] == 'I' && cpBuf[2] == 'F' && cpBuf[3] == 'F')
                    {
                        fileType = EmFileType.AVI;
                    }
                    break;
                default:
                    fileType = EmFileType.NON;
                    break;
            }

            // NON here means the header did not match the extension.
            if (fileType == EmFileType.NON)
            {
                return EmReturn.NOT_IMAGE;
            }

            return EmReturn.OK;
        }

        //#40 2013.01.09 start
        /// <summary>
        /// [戻り値]ファイル拡張子より判定した出力ファイルタイプ
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        /// <remarks>
        /// [ファイル名]FileIOManager.cs
        /// </remarks>
        public EmFileType getOutFileTypeFromFileExtention(string fileName)
        {
            // Public because writeFile and writeFile_Tiff16 also use it to pick the output format.
            // Path.GetExtension keeps the dot, and a name with no extension gives an empty string,
            // which maps to NON.
            string ext = Path.GetExtension(fileName);
            if (ext == "")
            {
                return EmFileType.NON;
            }

            //出力ファイルタイプがJPEGの場合
            if ((string.Compare(ext, ".jpg", true) == 0)
                || (string.Compare(ext, ".jpeg", true) == 0)
                || (string.Compare(ext, ".jpe", true) == 0))
            {
                // Every comparison here passes ignoreCase true, so .JPG, .Jpeg and .jpe all reach
                // this return.
                return EmFileType.JPEG;
            }

            //出力ファイルタイプがTIFFの場合
            if ((string.Compare(ext, ".tif", true) == 0)
                || (string.Compare(ext, ".tiff", true) == 0))
            {
                return EmFileType.TIFF;
            }

            //出力ファイルタイプがFOViの場合
            if (string.Compare(ext, ".x3i", true) == 0)
            {
                return EmFileType.FOVi;
            }

            //出力ファイルタイプがFOViの場合
            if (string.Compare(ext, ".X3I", true) == 0)
            {
                return EmFileType.FOVi;
            }

            //出力ファイルタイプがFOVbの場合
            if (string.Compare(ext, ".x3f", true) == 0)
            {
                return EmFileType.FOVb;
            }

            //出力ファイルタイプがAVIの場合
            if (string.Compare(ext, ".avi", true) == 0)
            {
                return EmFileType.AVI;
            }

            //出力ファイルタイプがAVIの場合
            if (string.Compare(ext, ".AVI", true) == 0)
            {
                return EmFileType.AVI;
            }

            //出力ファイルタイプがDNGの場合
            if (string.Compare(ext, ".dng", true) == 0)
            {
                return EmFileType.DNG;
            }

            //出力ファイルタイプがDNG_Process6_Cinemaの場合
            if (string.Compare(ext, ".xmp", true) == 0 && Path.GetFileName(fileName) == "SPP_metadata.xmp")
            {
                //この時点でモード振り分けの判定はできないため拡張子情報だけで判定する
                return EmFileType.DNG_Process6_Cinema;
            }

            // Reached for any other extension and for xmp files not named exactly
            // SPP_metadata.xmp. The name test above is case-sensitive, so spp_metadata.xmp also
            // ends here.
            return EmFileType.NON;

        }
        //#40 2013.01.09 end

        /// <summary>
        /// ファイル読み込むとき、各ファイルに対する対応を行う
        /// </summary>
        /// <param name="fileinfo"></param>
        private void setImageSpecificInfo(ref ImageFileInfo fileinfo)
        {
            //メーカーノート取得
            fileinfo.IsDortanexImage = FileIOUtility.checkMaker(fileinfo);

            //メーカーノートバージョン情報を格納
            ushort MakerNoteVersion = 0x0300;
            // The version starts at 0x0300 but is stored only when readMakerNote returns OK. If
            // the file or the maker-note tag is missing, usMakerNoteVer keeps whatever fileInfo
            // already held.
            EmReturn result = readMakerNote(fileinfo, ref MakerNoteVersion);
            if (result == EmReturn.OK)
            {
                fileinfo.usMakerNoteVer = MakerNoteVersion;
            }
        }


        private EmReturn readMakerNote(ImageFileInfo fileInfo, ref ushort usMakerNoteVer)
        {
            // Opens its own handle because readFileInfo has already closed the one used for
            // parsing. The status starts as NG, so each early exit reports failure.
            FileIOReadWrite fileRead = new FileIOReadWrite();
            EmReturn iRtn = EmReturn.NG;

            //ファイルの存在確認
            if (File.Exists(fileInfo.FileName) == false)
            {
                return iRtn;
            }

            //ファイルをオープンする。
            fileRead.openRead(fileInfo.FileName);

            //Makernote
            IfdEntry makernoteEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            // Without a maker-note tag in the IFD info, the method closes the file and returns NG,
            // leaving the version as passed in.
            if (makernoteEntry == null)
            {
                fileRead.close();
                return iRtn;
            }
            // The version is read as a ushort 8 bytes past the maker-note value offset; for an
            // offset of 1000 it is read from byte 1008.
            iRtn = fileRead.readValue(makernoteEntry.valueOffset + 8, ref usMakerNoteVer);

            fileRead.close();
            return iRtn;
        }

		public bool isCinemaDNGFolder(string folderPath)
		{
            FileIODngCinemaInfo objFileReadDngProcess6Cinema = new FileIODngCinemaInfo();
            bool bExist = objFileReadDngProcess6Cinema.isCinemaDNGFolder(folderPath);

            return bExist;
		}

		/// <summary>
		/// Tag_2:RawWidthのTag種別を取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <returns></returns>
		public EmTagID getTagIDRawWidth(ImageFileInfo imageFileInfo)
		{
			// Each of these tag lookups creates a fresh DNG raw-image helper and returns its
			// answer unchanged.
			FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();
			return fileIODngProcess6RawImage.getTagIDRawWidth(imageFileInfo);
		}

		/// <summary>
		/// Tag_45:DefaultCropSizeのTag種別を取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <returns></returns>
		public EmTagID getTagIDRawDefaultCropSize(ImageFileInfo imageFileInfo)
		{
			FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();
			// Returns the tag kind that getTagIDRawImageValidPixels reports for the file.
			return fileIODngProcess6RawImage.getTagIDRawImageValidPixels(imageFileInfo);
		}

		/// <summary>
		/// Tag_3:RawHeightのTag種別を取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <returns></returns>
		public EmTagID getTagIDRawHeight(ImageFileInfo imageFileInfo)
		{
			FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();
			return fileIODngProcess6RawImage.getTagIDRawHeight(imageFileInfo);
		}
		
		/// <summary>
		/// Tag_259:BitPerSampleのTag種別を取得する
		/// </summary>
		/// <param name="imageFileInfo"></param>
		/// <returns></returns>
		public EmTagID getTagIDRawBitPerSample(ImageFileInfo imageFileInfo)
		{
			FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();
			return fileIODngProcess6RawImage.getTagIDRawBitPerSample(imageFileInfo);
		}
		#endregion

		/// <summary>
		/// 画像サイズを計算します
		/// </summary>
		/// <param name="ifd"></param>
		/// <param name="imageFileInfo"></param>
		/// <param name="clsAdjustParam"></param>
		public void calculateImageSaveSize(Ifd ifd, ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustParam)
		{
			// The work is done by FileIOUtility. clsAdjustParam is passed by reference, so the
			// utility may replace the caller's object.
			FileIOUtility.calculateImageSaveSize(ifd, imageFileInfo, ref clsAdjustParam);
		}


	}
}
