/*
 * Prepares adjustment parameters for an external image engine and turns its output buffer into a
 * bitmap. getAutoAdjustParam_1St, getPickerAdjustParam and setSaveImageParam fill a
 * ClassAdjustmentParameters from file info and engine calls. getPreparationRequestProcess and
 * checkPointerOfAdjustParam then decide which fields are flagged as present, by comparing against
 * the last values sent held in m_usLastWidth, m_usLastHeight and the m_pLast pointers, before
 * building the struct list. DeployOutputImage reads a BMP from unmanaged memory into an SKBitmap,
 * or dumps it to temp.bin under m_tmpPath. The get...ErrReturnStatus helpers map exception and
 * engine return codes to status integers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using ImageProcessingManager = Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using System.IO;
using SkiaSharp;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	public partial class MainProcess
	{
		/// <summary>
		/// Logs a nonzero engine return code as "C" followed by the number. Code 1 returns without
		/// logging anything. The text argument is not written out.
		/// </summary>
		private void ExceptionMsgBoxShowIF(int code, string text)
		{
			if (code == 1)
			{
				return;
			}

			logOut("C" + code.ToString());
		}

		/// <summary>
		/// Reads the BMP that the engine left at cpOutputImage and reports its byte size through
		/// bufSize. Depending on flags and bit depth, it either decodes the image into bmp with
		/// SkiaSharp or writes it to temp.bin through dumpOutputTempImage. If the buffer does not
		/// start with "BM", neither bmp nor bufSize is touched and OK is returned.
		/// </summary>
		private EmMainReturn DeployOutputImage(IntPtr cpOutputImage, bool isUseSurfaceManager,ClassAdjustmentParameters clsAdjustParam, ref SKBitmap bmp, ref int bufSize, bool isNeedTempDump, bool isFirst, ImageFileInfo fileInfo)
		{
			Common.DortanexPhotoProUtility.Log("Start", false);
			EmMainReturn rtnCd = EmMainReturn.OK;
			int writeSize = 0;

			byte[] bmpHeader = new byte[6];
			// Only the first six bytes are copied at first, enough to check the "BM" signature
			// before reading the full 54-byte header.
			Marshal.Copy(cpOutputImage, bmpHeader, 0, bmpHeader.Length);

			if (bmpHeader[0] == (byte)'B' && bmpHeader[1] == (byte)'M')
			{
				int outBMPWidth = 0;	// outBMP幅
				int outBMPHeight = 0;	// outBMP高さ
				int outBMPDepth = 0;	// outBMPビット数
				byte[] bytInfo = new byte[54];
				Marshal.Copy(cpOutputImage, bytInfo, 0, bytInfo.Length);
				// The offsets follow the BMP header layout: file size at 2, width at 18, height at
				// 22 and bits per pixel at 28, all read little-endian as BitConverter does on the
				// usual platforms.
				outBMPWidth = BitConverter.ToInt32(bytInfo, 18);
				outBMPHeight = BitConverter.ToInt32(bytInfo, 22);
				outBMPDepth = (int)BitConverter.ToInt16(bytInfo, 28);
				Common.DortanexPhotoProUtility.Log("******** [editImage Output: outBMPWidth:" + outBMPWidth.ToString(), false);
				Common.DortanexPhotoProUtility.Log("******** [editImage Output: outBMPHeight:" + outBMPHeight.ToString(), false);

				// A nonzero file size in the header is used as is. Otherwise the size is computed
				// from width, absolute height and bytes per pixel plus the 54-byte header. For
				// example, width 100, height -50 and depth 24 give 100*50*3+54 = 15054 bytes.
				int bmpSize = BitConverter.ToInt32(bytInfo, 2);
				if (bmpSize != 0)
				{
					writeSize = bmpSize;
				}
				else
				{
					outBMPWidth = BitConverter.ToInt32(bytInfo, 18);
					outBMPHeight = BitConverter.ToInt32(bytInfo, 22);
					// A negative height marks a top-down bitmap, so the absolute value is used for
					// the size.
					if (outBMPHeight < 0)
					{
						outBMPHeight = Math.Abs(outBMPHeight);
					}

					writeSize = outBMPWidth * outBMPHeight * (outBMPDepth / 8) + 54;
				}

				bytInfo = null;
				// bufSize is set before any branch, so callers get the size even when the image
				// goes to the temp file.
				bufSize = writeSize;
				// When a temp dump is requested, the image is written to disk and bmp is left as
				// passed in. The method returns early, so the closing "End" log line is skipped.
				if (isNeedTempDump)
				{
					if (Directory.Exists(this.m_tmpPath) == false)
					{
						System.IO.Directory.CreateDirectory(this.m_tmpPath);
					}

					//-------out put temp
					string tempFileName = @"temp.bin";
					dumpOutputTempImage(this.m_tmpPath + @"/" + tempFileName, writeSize, outBMPHeight, cpOutputImage, isFirst);
					return EmMainReturn.OK;
				}
				else
				{
					byte[] writebuff = null;	// 書込バッファ

					DortanexPhotoProUtility.garbageCollect();	// ガベージコレクション(Jpeg or Tiff時の例外対策)

					try
					{
						// Images that are not 48 bits per pixel are copied into a managed array
						// and decoded by SkiaSharp. 48-bit images are dumped to the temp file
						// instead.
						if (outBMPDepth != 48)
						{
							writebuff = new byte[writeSize];
							if (writebuff == null)
							{
								Common.DortanexPhotoProUtility.Log("new byte[" + writeSize.ToString() + "] failed. throw OutOfMemoryException", false);
								Common.DortanexPhotoProException.throwDortanexException(new OutOfMemoryException());
							}

							Marshal.Copy(cpOutputImage, writebuff, 0, writeSize);

							// FromEncodedData parses the copied BMP bytes, including the header,
							// so writeSize must cover the whole file.
							bmp = SKBitmap.FromImage(SKImage.FromEncodedData(writebuff));
							// This step applies only in BLACKPOINT developing mode on a 64-bit
							// process (pointer size other than 4). It resizes the decoded bitmap
							// to the requested size reduced by an integer scale factor.
							if (clsAdjustParam.uiDevelopingDesignation == (uint)EProcessMode.BLACKPOINT && IntPtr.Size != 4)   //簡易結果32bit版以外
							{
								// Integer division: usWidth 4000 with an output width of 1000
								// gives scale 4. With usHeight 3000, the size on the next lines is
								// then 1000 x 750.
								var scale = clsAdjustParam.usWidth / outBMPWidth;
                                Console.WriteLine("★★★★★★★★★★簡易結果の場合、要求サイズで作成する Start: " + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                                var size = new SKSizeI(clsAdjustParam.usWidth / scale, clsAdjustParam.usHeight / scale);
								var newBmp = bmp.Resize(new SKImageInfo(size.Width, size.Height), SKFilterQuality.High);
                                // The old bitmap is disposed before bmp is replaced, so only the
                                // resized bitmap stays referenced through the ref parameter.
                                bmp.Dispose();
                                bmp = null;
                                bmp = newBmp;
                                newBmp = null;
                                Console.WriteLine("★★★★★★★★★★簡易結果の場合、要求サイズで作成する End: " + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
							}
						}
						else
						{
							if (Directory.Exists(this.m_tmpPath) == false)
							{
								System.IO.Directory.CreateDirectory(this.m_tmpPath);
							}
							//-------out put temp x64
							string tempFileName = @"temp.bin";
							dumpOutputTempImage(this.m_tmpPath + @"/" + tempFileName, writeSize, outBMPHeight, cpOutputImage, isFirst);
							return EmMainReturn.OK;
						}
					}
					catch (Exception ex)
					{
						// A partly created bitmap is released so the caller never receives a
						// half-built image after an exception.
						if (bmp != null)
						{
							bmp.Dispose();
							bmp = null;
						}
						writebuff = null;
						DortanexPhotoProUtility.garbageCollect();
						Common.DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);

						// On a 64-bit process the exception is rethrown as the application's
						// exception type; on a 32-bit process the image goes to the temp file
						// instead, as in the 48-bit branch, and bmp stays null.
						if (IntPtr.Size != 4)
						{
							Common.DortanexPhotoProException.throwDortanexException(ex);
						}
						else
						{
							if (Directory.Exists(this.m_tmpPath) == false)
							{
								System.IO.Directory.CreateDirectory(this.m_tmpPath);
							}
							dumpOutputTempImage(this.m_tmpPath + @"/" + @"temp.bin", writeSize, outBMPHeight, cpOutputImage, isFirst);
						}
					}

					// Dropping the managed copy lets the buffer be collected once SkiaSharp has
					// decoded it.
					writebuff = null;
				}
			}

			Common.DortanexPhotoProUtility.Log("End", false);
			return rtnCd;
		}

		/// <summary>
		/// Builds the auto-adjustment parameters in param.m_clsAutoAdjustmentParameters for the
		/// first pass, then asks the engine to fill them for formats other than X3F. Returns the
		/// engine's code, where 0 means success.
		/// </summary>
		private int getAutoAdjustParam_1St(ImageFileInfo fileInfo, uint uiImageDataType, ref ClassAdjustmentParameters clsAdjustmentParameters, IntPtr cpInputImage, ref FuncImagePram param, ImageProcessingManager.funcPtrPercentage funcProgressBarCallBack, IntPtr objData)
		{
			Common.DortanexPhotoProUtility.Log("Start", false);
			int rtnCd = 0;
			byte[] pMakerColorSpace;
			byte[] writeBinary;

			// For files other than X3F and MergedX3F, the maker color space taken from the file
			// tags is written as a UInt16 into bytes 6 and 7 of the input image buffer. The code
			// reads the first 8 bytes, patches them and writes them back, so bytes 0 to 5 keep
			// their values.
			if (fileInfo.FileType != EmFileType.X3F && fileInfo.FileType != EmFileType.MergedX3F)
			{
				pMakerColorSpace = System.BitConverter.GetBytes((UInt16)getMakerColorSpaceFromTag(fileInfo));
				writeBinary = new byte[8];
				Marshal.Copy(cpInputImage, writeBinary, 0, writeBinary.Length);
				pMakerColorSpace.CopyTo(writeBinary, 6);
				Marshal.Copy(writeBinary, 0, cpInputImage, writeBinary.Length);
			}

			// The sensor model for X3F files follows the data format. Formats outside the three
			// listed groups leave eSensorModel unchanged.
			if (fileInfo.FileType == EmFileType.X3F || fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (fileInfo.DataFormat == (uint)EmDataFormat.X3F || fileInfo.DataFormat == (uint)EmDataFormat.X3I)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD9;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F2 || fileInfo.DataFormat == (uint)EmDataFormat.X3I2)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD10;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F3 || fileInfo.DataFormat == (uint)EmDataFormat.X3I3
						 || fileInfo.DataFormat == (uint)EmDataFormat.X3F4 || fileInfo.DataFormat == (uint)EmDataFormat.X3I4)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD14;
				}
			}

			// After the copy, the present-field masks are restored from the ...Org fields. The
			// auto parameters therefore start from the original flags, not from flags changed by
			// earlier steps.
			clsAdjustmentParameters.copy(ref param.m_clsAutoAdjustmentParameters);
			param.m_clsAutoAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
			param.m_clsAutoAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
			param.m_clsAutoAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
			param.m_clsAutoAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
			param.m_clsAutoAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
			param.m_clsAutoAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

			// When a review window is active and its number differs from the stored window ID, the
			// ID is updated and GamutProfileID is flagged. The flag is cleared again at the end of
			// a successful run.
			if (m_reviewWindowInfoManagement.lastActiveWindowNo != 0)//(アクティブなレビューウィンドウが存在する場合)
			{
				if (param.m_clsAutoAdjustmentParameters.usWindowID != (UInt16)m_reviewWindowInfoManagement.lastActiveWindowNo)
				{
					param.m_clsAutoAdjustmentParameters.usWindowID = (UInt16)m_reviewWindowInfoManagement.lastActiveWindowNo;
					SetAdjustmentParameters.SetFieldPresents(param.m_clsAutoAdjustmentParameters, (int)EAdjustmentParameters.GamutProfileID);
				}

			}

			// String型フィールド用の対策
			if (fileInfo.FileType == EmFileType.X3F
			  || fileInfo.FileType == EmFileType.MergedX3F)
			{
				// A field whose pointer is zero must not stay flagged as present, so the engine is
				// not told to read it. CamfileData and LensProfile are checked only for X3F types,
				// ImageUniqueID for every type.
				if (param.m_clsAutoAdjustmentParameters.pCamfileData == IntPtr.Zero
					&& SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.CamfileData))
				{
					SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.CamfileData);
				}
			}
			if (param.m_clsAutoAdjustmentParameters.pImageUniqueID == IntPtr.Zero
				&& SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID))
			{
				SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.ImageUniqueID);
			}
			if (fileInfo.FileType == EmFileType.X3F
			  || fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (param.m_clsAutoAdjustmentParameters.pLensProfileData == IntPtr.Zero
					&& SetAdjustmentParameters.IsFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.LensProfile))
				{
					SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.LensProfile);
				}
			}
			// resetFieldPresentsFromPROP runs after the pointer checks, so its result is the last
			// word on the flags before the engine call.
			resetFieldPresentsFromPROP(ref param.m_clsAutoAdjustmentParameters);

			// All X3F data formats skip the engine call, which leaves rtnCd at 0. Every other
			// format goes to getAutoAdjustmentParametersMainProcess with the current developing
			// designation.
			switch (fileInfo.DataFormat)
			{
				case (uint)EmDataFormat.X3F:
				case (uint)EmDataFormat.X3I:
				case (uint)EmDataFormat.X3F2:
				case (uint)EmDataFormat.X3I2:
				case (uint)EmDataFormat.X3F3:
				case (uint)EmDataFormat.X3I3:
				case (uint)EmDataFormat.X3F4:
				case (uint)EmDataFormat.X3I4:
					break;
				default:
					rtnCd = getAutoAdjustmentParametersMainProcess(fileInfo, cpInputImage, ref param.m_clsAutoAdjustmentParameters, funcProgressBarCallBack, objData, param.m_clsAutoAdjustmentParameters.uiDevelopingDesignation);
					break;
			}

			// On a nonzero code the method returns before GamutProfileID is cleared, so that flag
			// stays set on the error path.
			if (rtnCd != 0)
			{
				ExceptionMsgBoxShowIF(rtnCd, "Occurrence of an DLL error getPickerAdjustmentParameter()");
				return rtnCd;
			}

			SetAdjustmentParameters.ReSetFieldPresents(param.m_clsAutoAdjustmentParameters, EAdjustmentParameters.GamutProfileID);

			Common.DortanexPhotoProUtility.Log("End", false);
			return rtnCd;
		}

		/// <summary>
		/// Fills clsAdjustmentParameters from the file info for saving and writes the resulting
		/// color space into the input buffer for non-raw types. Always returns OK.
		/// </summary>
		private EmMainReturn setSaveImageParam(uint uiImageDataType, ImageFileInfo fileInfo, ref ClassAdjustmentParameters clsAdjustmentParameters,
			ref IntPtr cpInputImage)
		{
			// A merged X3F takes its parameters from the first entry in x3fDataList. eProcessMode
			// is saved before the call and restored after it.
			if (fileInfo.FileType == EmFileType.MergedX3F)
			{
				EProcessMode OrgProcMode = clsAdjustmentParameters.eProcessMode;		//設定前のCalcMode
				fillAdjustParamFromFileInfo(fileInfo.x3fDataList[0], uiImageDataType, ref clsAdjustmentParameters);
																						//Mask、重ね等の際clsAdjustmentParameters.eProcessModeが書き換わるので上書きしないように
				clsAdjustmentParameters.eProcessMode = OrgProcMode;
			}
			else
			{
				fillAdjustParamFromFileInfo(fileInfo, uiImageDataType, ref clsAdjustmentParameters);
			}

			// The same 8-byte read, patch and write as in getAutoAdjustParam_1St, but the value
			// comes from eColorSpace. X3F, MergedX3F, Raw and SX3F buffers are left unchanged.
			if (fileInfo.FileType != EmFileType.X3F
			  && fileInfo.FileType != EmFileType.MergedX3F
				&& fileInfo.FileType != EmFileType.Raw
				&& fileInfo.FileType != EmFileType.SX3F)
			{
				byte[] putMakerColorSpace = System.BitConverter.GetBytes((UInt16)(int)clsAdjustmentParameters.eColorSpace);
				byte[] writeBinary = new byte[8];
				Marshal.Copy(cpInputImage, writeBinary, 0, writeBinary.Length);
				putMakerColorSpace.CopyTo(writeBinary, 6);
				Marshal.Copy(writeBinary, 0, cpInputImage, writeBinary.Length);
			}

			return EmMainReturn.OK;
		}

		/// <summary>
		/// Calls the engine picker at the given position and mode, then copies the auto values into
		/// param.m_clsAdjustmentParameters. On a nonzero engine code it returns early, and nothing
		/// is copied.
		/// </summary>
		private int getPickerAdjustParam(ImageFileInfo fileInfo, ref FuncImagePram param, ref ClassAdjustmentParameters clsAdjustmentParameters)
		{
			Common.DortanexPhotoProUtility.Log("Start", false);
			int rtnCd = getPickerAdjustmentParameters(fileInfo, param.cpInputImage, ref clsAdjustmentParameters, param.pickerMode, param.pickerPositionX, param.pickerPositionY, param.progressBarCallBack, param.objData);
			if (rtnCd != 0)
			{
				ExceptionMsgBoxShowIF(rtnCd, "Occurrence of an DLL error getPickerAdjustmentParameter()");
				return rtnCd;
			}

			// In print self-adjust mode, the fringe correction switch is derived from which fringe
			// levels the engine flagged. Color levels alone give COLOR, VH levels alone give VH,
			// and both give COLOR_VH. With neither, the switch and its flag stay as they were.
			if (param.pickerMode == E_SELF_ADJ.PRINT_SELF_ADJ)
			{
				bool isColorFringeSet = false;
				bool isGrayFringeSet = false;

				isColorFringeSet = SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.StartColorFringeCorrectionLevel)
				|| SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ColorFringeCorrectionLevel)
				|| SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.EndColorFringeCorrectionLevel);

				isGrayFringeSet = SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.StartVHFringeCorrectionLevel)
				|| SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.VHFringeCorrectionLevel)
				|| SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.EndVHFringeCorrectionLevel);

				if (isColorFringeSet == true && isGrayFringeSet == false)
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.FringeCorrectionSwitch);
					clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.COLOR_FRINGE_CORRECT;
				}
				else if (isColorFringeSet == false && isGrayFringeSet == true)
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.FringeCorrectionSwitch);
					clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.VH_FRINGE_CORRECT;
				}
				else if (isColorFringeSet == true && isGrayFringeSet == true)
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.FringeCorrectionSwitch);
					clsAdjustmentParameters.eDefringeSwitch = EFringeCorrectionSwitch.COLOR_VH_FRINGE_CORRECT;
				}
			}

			clsAdjustmentParameters.copyAutoParam(ref param.m_clsAdjustmentParameters);
			Common.DortanexPhotoProUtility.Log("End", false);
			return rtnCd;
		}

		/// <summary>
		/// Decides which fields to flag, builds stAdjustmentParameters from the class through the
		/// parameter manager, then sets the sensor model on the struct. The return value comes from
		/// checkPointerOfAdjustParam.
		/// </summary>
		private EmMainReturn getPreparationRequestProcess(ImageFileInfo fileInfo,ref ClassAdjustmentParameters clsAdjustmentParameters, ref FuncImagePram param, ref StructAdjustmentParameters stAdjustmentParameters)
		{
			EmMainReturn rtnCd = EmMainReturn.OK;
			//クラスからStruct型調整値リストを作成
			rtnCd = checkPointerOfAdjustParam(fileInfo,ref clsAdjustmentParameters, ref param);
			// Output width is flagged only when it differs from m_usLastWidth, so an unchanged
			// size is not sent again. It is cleared when equal and set when different but not yet
			// flagged.
			if (m_usLastWidth == clsAdjustmentParameters.usWidth)
			{
				// 減らす 出力横ピクセル
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputWidth);
			}
			else if (m_usLastWidth != clsAdjustmentParameters.usWidth
				&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputWidth) == false)
			{
				// 増やす 出力横ピクセル
				SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.OutputWidth);
			}

			// Same rule for the height, compared against m_usLastHeight.
			if (m_usLastHeight == clsAdjustmentParameters.usHeight)
			{
				// 減らす 出力縦ピクセル
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputHeight);
			}
			else if (m_usLastHeight != clsAdjustmentParameters.usHeight
				&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputHeight) == false)
			{
				// 増やす 出力縦ピクセル
				SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.OutputHeight);
			}

			resetFieldPresentsFromPROP(ref clsAdjustmentParameters);
			// The list is built before the sensor model is set below. The struct therefore gets
			// its own assignment alongside the class.
			m_clsParameterManager.makeAdjustmentParametersList(ref stAdjustmentParameters, clsAdjustmentParameters);

			if (fileInfo.FileType == EmFileType.X3F
				|| fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (fileInfo.DataFormat == (uint)EmDataFormat.X3F
					|| fileInfo.DataFormat == (uint)EmDataFormat.X3I)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD9;
					stAdjustmentParameters.eSensorModel = Common.ESensorModel.SD9;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F2
					|| fileInfo.DataFormat == (uint)EmDataFormat.X3I2)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD10;
					stAdjustmentParameters.eSensorModel = Common.ESensorModel.SD10;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F3 || fileInfo.DataFormat == (uint)EmDataFormat.X3I3
						 || fileInfo.DataFormat == (uint)EmDataFormat.X3F4 || fileInfo.DataFormat == (uint)EmDataFormat.X3I4)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD14;
					stAdjustmentParameters.eSensorModel = Common.ESensorModel.SD14;
				}
			}

			// Raw, SX3F and TX3F set only the struct's model here; checkPointerOfAdjustParam has
			// already set the class to the same model. The model defaults to fp and becomes fpL or
			// fpL2 when the first ZEmvr tag value matches Ver1_00 or Ver1_01.
			if (fileInfo.FileType == EmFileType.Raw
				|| fileInfo.FileType == EmFileType.SX3F
				|| fileInfo.FileType == EmFileType.TX3F)
			{
				stAdjustmentParameters.eSensorModel = Common.ESensorModel.fp;

				UInt16[] zEmvr = new UInt16[4];
				fileInfo.getTagValue(EmTagID.ZEmvr, ref zEmvr);
				switch (zEmvr[0])
				{
					case (UInt16)EmCaptureVersion.Ver1_00:// 部内評価機対応追加.  CaptureVersion:7
						stAdjustmentParameters.eSensorModel = Common.ESensorModel.fpL;
						break;
					case (UInt16)EmCaptureVersion.Ver1_01:// 部内評価機対応追加.  CaptureVersion:8
						stAdjustmentParameters.eSensorModel = Common.ESensorModel.fpL2;
						break;
					default:
						break;
				}
			}
			return rtnCd;
		}

		/// <summary>
		/// Adjusts the present flags of the pointer fields and sets the sensor model. Always
		/// returns OK.
		/// </summary>
		private EmMainReturn checkPointerOfAdjustParam(ImageFileInfo fileInfo, ref ClassAdjustmentParameters clsAdjustmentParameters, ref FuncImagePram param)
		{
			EmMainReturn rtnCd = EmMainReturn.OK;
			// First pass: a zero pointer clears its flag.
			if (fileInfo.FileType == EmFileType.X3F
			  || fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (clsAdjustmentParameters.pCamfileData == IntPtr.Zero
						&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.CamfileData))
				{
					SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.CamfileData);
				}
			}
			if (clsAdjustmentParameters.pImageUniqueID == IntPtr.Zero
				&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ImageUniqueID))
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ImageUniqueID);
			}
			if (fileInfo.FileType == EmFileType.X3F
			  || fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (clsAdjustmentParameters.pLensProfileData == IntPtr.Zero
					&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.LensProfile))
				{
					SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.LensProfile);
				}
			}

			// 前回の呼び出しと違う値の場合はフィールド属性をONにする
			if (fileInfo.FileType == EmFileType.X3F
				|| fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (clsAdjustmentParameters.pCamfileData != IntPtr.Zero
					&& clsAdjustmentParameters.pCamfileData != m_pLastCamFile
					&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.CamfileData) == false)
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.CamfileData);
				}
			}
			if (fileInfo.FileType == EmFileType.X3F
				|| fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (clsAdjustmentParameters.pLensProfileData != IntPtr.Zero
					&& clsAdjustmentParameters.pLensProfileData != m_pLastLensData
					&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.LensProfile) == false)
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.LensProfile);
				}
			}
			if (clsAdjustmentParameters.pImageUniqueID != IntPtr.Zero
				&& clsAdjustmentParameters.pImageUniqueID != m_pLastImageUniqueID
				&& SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ImageUniqueID) == false)
			{
				SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.ImageUniqueID);
			}

			// Uses the same data-format-to-model mapping as getAutoAdjustParam_1St.
			if (fileInfo.FileType == EmFileType.X3F
				|| fileInfo.FileType == EmFileType.MergedX3F)
			{
				if (fileInfo.DataFormat == (uint)EmDataFormat.X3F
					|| fileInfo.DataFormat == (uint)EmDataFormat.X3I)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD9;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F2
					|| fileInfo.DataFormat == (uint)EmDataFormat.X3I2)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD10;
				}
				else if (fileInfo.DataFormat == (uint)EmDataFormat.X3F3 || fileInfo.DataFormat == (uint)EmDataFormat.X3I3
						 || fileInfo.DataFormat == (uint)EmDataFormat.X3F4 || fileInfo.DataFormat == (uint)EmDataFormat.X3I4)
				{
					clsAdjustmentParameters.eSensorModel = Common.ESensorModel.SD14;
				}
			}

			// The model defaults to fp. The first element of the ZEmvr tag can change it to fpL or
			// fpL2, and any other value keeps fp.
			if (fileInfo.FileType == EmFileType.Raw
				|| fileInfo.FileType == EmFileType.SX3F
				|| fileInfo.FileType == EmFileType.TX3F)
			{
				clsAdjustmentParameters.eSensorModel = Common.ESensorModel.fp;

				UInt16[] zEmvr = new UInt16[4];
				fileInfo.getTagValue(EmTagID.ZEmvr, ref zEmvr);
				switch (zEmvr[0])
				{
					case (UInt16)EmCaptureVersion.Ver1_00:// 部内評価機対応追加.  CaptureVersion:7
						clsAdjustmentParameters.eSensorModel = Common.ESensorModel.fpL;
						break;
					case (UInt16)EmCaptureVersion.Ver1_01:// 部内評価機対応追加.  CaptureVersion:8
						clsAdjustmentParameters.eSensorModel = Common.ESensorModel.fpL2;
						break;
					default:
						break;
				}
			}
			return rtnCd;
		}
		/// <summary>
		/// Maps the error message ID of an application exception to a status code. OUT_OF_MEMORY,
		/// RESOURCE_ALLOC and FILE_ACCESS each have their own status. Any other ID gives
		/// STATUS_OTHER_INTERNAL_FUNCTION_ERROR.
		/// </summary>
		public int getExErrReturnStatus(Exception ex)
		{
			int rtnStatus = 0;

			// The initial -1 is always replaced by one of the switch branches.
			rtnStatus = -1;
			// This assumes ex is a DortanexPhotoProException; any other type throws
			// InvalidCastException here.
			switch (((Common.DortanexPhotoProException)ex).eErrMsgId)
			{
				case Common.E_ErrMsgID.OUT_OF_MEMORY:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_OUT_OF_MEMORY;
					break;
				case Common.E_ErrMsgID.RESOURCE_ALLOC:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_RESOURCE_ALLOC;
					break;
				case Common.E_ErrMsgID.FILE_ACCESS:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_FILE_ACCESS;
					break;
				default:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_OTHER_INTERNAL_FUNCTION_ERROR;
					break;
			}
			return rtnStatus;
		}

		/// <summary>
		/// Converts an engine return code to a status number. Codes -19, -18 and -17 use named
		/// status values, and the other listed codes use fixed numbers. Any code not listed gives
		/// 18.
		/// </summary>
		private int getReqProErrReturnStatus(EIFReturnCode eifCode)
		{
			int rtnStatus = 0;

			rtnStatus = -1;
			switch ((int)eifCode)
			{
				case -20:
					rtnStatus = 36;
					break;
				case -19:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_FILE_ACCESS;
					break;
				case -18:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_RESOURCE_ALLOC;
					break;
				case -17:
					rtnStatus = (int)EmSetCreateStatusCode.STATUS_OUT_OF_MEMORY;
					break;
				case -13:
					rtnStatus = 17;
					break;
				case -11:
					rtnStatus = 16;
					break;
				case -4:
					rtnStatus = 15;
					break;
				case -2:
					rtnStatus = 14;
					break;
				case -1:
					rtnStatus = 13;
					break;
				case 1:
					rtnStatus = 12;
					break;
				default:
					rtnStatus = 18;
					break;
			}
			return rtnStatus;
		}
		/// <summary>
		/// Converts a surface return code to a status number, using the same values as
		/// getReqProErrReturnStatus for -13 and -1. Any other code gives 18.
		/// </summary>
		private int getSurfaceErrReturnStatus(EIFSurfaceReturnCode eifCode)
		{
			int rtnStatus = 0;

			rtnStatus = -1;
			switch ((int)eifCode)
			{
				case -13:
					rtnStatus = 17;
					break;
				case -1:
					rtnStatus = 13;
					break;
				default:
					rtnStatus = 18;
					break;
			}
			return rtnStatus;
		}
		/// <summary>
		/// Caps the requested output width and height at the source dimensions, and only for fields
		/// flagged as present. For rotations of 90 or 270 degrees, with or without mirroring, the
		/// sides are swapped. For example, with a 6000x4000 source rotated R90 and usWidth 5000,
		/// the width is compared with the height 4000 and capped to 4000.
		/// </summary>
		public void calcOutputWidthAndHeight(int width, int height, ref ClassAdjustmentParameters clsAdjustmentParameters)
		{
			// Fit Outputの計算
			if (SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputWidth))
			{
				if (clsAdjustmentParameters.eRotate == ERotate.R90 || clsAdjustmentParameters.eRotate == ERotate.MR90
					|| clsAdjustmentParameters.eRotate == ERotate.M90 || clsAdjustmentParameters.eRotate == ERotate.MR270)
				{
					// A value is only ever lowered, never raised, and only when the source side is
					// smaller than the current UInt16 value. A non-negative source side therefore
					// fits the UInt16 cast.
					if (height < clsAdjustmentParameters.usWidth)
					{
						clsAdjustmentParameters.usWidth = (UInt16)height;
					}
				}
				else
				{
					if (width < clsAdjustmentParameters.usWidth)
					{
						clsAdjustmentParameters.usWidth = (UInt16)width;
					}
				}

			}
			if (SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.OutputHeight))
			{
				if (clsAdjustmentParameters.eRotate == ERotate.R90 || clsAdjustmentParameters.eRotate == ERotate.MR90
					|| clsAdjustmentParameters.eRotate == ERotate.M90 || clsAdjustmentParameters.eRotate == ERotate.MR270)
				{
					if (width < clsAdjustmentParameters.usHeight)
					{
						clsAdjustmentParameters.usHeight = (UInt16)width;
					}
				}
				else
				{
					if (height < clsAdjustmentParameters.usHeight)
					{
						clsAdjustmentParameters.usHeight = (UInt16)height;
					}
				}
			}
		}
	}
}
