/*
 * Runs one image-edit request while holding a monitor lock. It reads the file's version data and,
 * when the window ID changes, releases the native state held for the previous window. It then
 * decodes the input image or reuses the caller's, optionally computes automatic or picker
 * adjustments, and sizes and acquires an output buffer. The image processing manager's editImage
 * fills that buffer, and DeployOutputImage turns it into an SKBitmap returned as an SKImage.
 * Instance fields such as m_syncObject, m_usLastProcessedWindowID and m_funcImageFileName carry
 * state between calls, so the lock serializes requests. Errors jump to FUNC_END for cleanup, while
 * exceptions report through the parameter's imageEditEndCallBack.
 */
using SkiaSharp;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.InteropServices;


namespace Dortanex.PhotoPro.Main.MainProcess
{
	public partial class MainProcess
	{
		/// <summary>
		/// Returns 0 on success and fills image from the decoded bitmap. Any nonzero status leaves
		/// image null, or leaves it untouched if an exception was reported through the callback
		/// instead.
		/// </summary>
		public int funcImageX3IEdit(FuncImagePram param, ref SKImage image, ImageFileInfo fileInfoX3F)
		{
			DortanexPhotoProUtility.Log("Thread Start");

			bool lockTaken = false;
			// Passing lockTaken by ref means it is true only if the lock was really acquired, so
			// the release paths below can test it even if an exception interrupts. m_lockTaken
			// mirrors the flag for other members of the class.
			Monitor.Enter(m_syncObject, ref lockTaken);
			m_lockTaken = lockTaken;
			// Snapshot of the caller's adjustments taken before this method edits them. A null
			// param yields null here rather than throwing.
			m_CurrentAdjustParam = param?.clsAdjustmentParameters.clone();
			ClassAdjustmentParameters clsAdjustmentParameters;

			var returnStatus = 0;
			// x3fVesion, processVersion and OP_self_adj are filled by checkX3FFileVersion, then
			// used for capability selection and getOutputImageSize.
			String x3fVesion = "";
			ulong processVersion = 0;
			uint OP_self_adj = 0;
			IntPtr pInputImage = IntPtr.Zero;
			IntPtr pLensInfo = IntPtr.Zero;
			IntPtr pOutputImage = IntPtr.Zero;
			IntPtr pCamfile = IntPtr.Zero;

			IntPtr pCamfile2 = IntPtr.Zero;
			IntPtr pLensInfo2 = IntPtr.Zero;
			uint addDataLength = 0;
			uint pCvtBufSize = 0;
			SKBitmap outBitmap = null;

			stRECT rcInputImagePixel = new stRECT();
			
			// The -1 rectangle is passed to editImage as is, unless designation 2 or 3 replaces it
			// with the loupe-lock rectangle.
			stRECT originalRect = new stRECT(-1, -1, -1, -1);
			
			// Becomes true when the output buffer is a manager surface rather than the pinned
			// array. It decides whether the surface is returned and whether the pinned handle is
			// freed.
			bool maxImageOk = false;
			IntPtr pTempBuffer = IntPtr.Zero;
			GCHandle pMaxImageGC = new GCHandle();
			bool privousBefore = false;
			bool surfaceDelete = false;
			try
			{
				// A null request gets status 1. FUNC_END then skips the image assignment because
				// param is null.
				if (null == param)
				{
					returnStatus = 1;
					goto FUNC_END;
				}
				else
				{
					DortanexPhotoProUtility.Log("***GetLock***");

                    m_funcImageFileName = param.fileInfo.FileName;
					ImageFileInfo param_fileInfo = param.fileInfo;
					rcInputImagePixel = param.rcInputImagePixel;
					clsAdjustmentParameters = param.clsAdjustmentParameters;

					// Merged files take their version data from the first entry of x3fDataList.
					if (param_fileInfo.FileType == EmFileType.TYPE_X3F_MERGED)
					{
						checkX3FFileVersion(param_fileInfo.x3fDataList[0], ref x3fVesion, ref processVersion, ref OP_self_adj);
					}
					else
					{
						checkX3FFileVersion(param_fileInfo, ref x3fVesion, ref processVersion, ref OP_self_adj);
					}
					// A different, nonzero window ID finalizes native state for the previous
					// window first. The old capability is finalized with E_FREE_DLL_NONE only when
					// its process version lies in the half-open range tested below. The newly
					// selected capability is finalized with E_FREE_DLL_LTNRML, still under the old
					// ID. The base-reference flag is then set before the new ID is recorded.
					if ((m_usLastProcessedWindowID != clsAdjustmentParameters.usWindowID) && 
						(clsAdjustmentParameters.usWindowID != 0))
					{
						DortanexPhotoProUtility.Log("usWindowID change from:" + m_usLastProcessedWindowID.ToString() + " to:" + clsAdjustmentParameters.usWindowID.ToString() + " So call freeDLLMemory()");
						var capD = SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, OP_self_adj, x3fVesion, processVersion, getCamFWVersion(param_fileInfo), param_fileInfo.getImageLimitStatus());
						ClassDllCapabilityData capDOld = getCapabilityClassFromWindowID(m_usLastProcessedWindowID);
						if (capDOld != null)
						{
							if ((capDOld.ulProcessVersion < 0xFFFE000000000000UL) &&
								(capDOld.ulProcessVersion >= 0x0003000000000000UL))
							{
								finalizeEditImageMain(capDOld, false, m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_NONE);
							}
						}
						finalizeEditImageMain(capD, false, m_usLastProcessedWindowID, E_FREE_DLL.E_FREE_DLL_LTNRML);

						SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.FIELD_PRESENCE_BASE_REFERENCE);

						m_usLastProcessedWindowID = clsAdjustmentParameters.usWindowID;
					}
					else if (m_usLastProcessedWindowID == clsAdjustmentParameters.usWindowID)
					{
						// Designations 4 to 7 on the same window clear the base-reference flag
						// that the window-change branch would have set.
						if ((clsAdjustmentParameters.uiDevelopingDesignation == 6) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 7) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 4) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 5))
						{
							// PixelRemappingの場合かつ前回と同一画像の場合はHDR関連の再作成を防止する
							SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.FIELD_PRESENCE_BASE_REFERENCE);
						}
					}

					if (param_fileInfo.FileType == EmFileType.TYPE_X3F_MERGED)
					{
						clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(param_fileInfo.x3fDataList[0], clsAdjustmentParameters);
					}
					else
					{
						clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(param_fileInfo, clsAdjustmentParameters);
					}

					DortanexPhotoProUtility.Log("*************** WindowsID:" + param.clsAdjustmentParameters.usWindowID.ToString() + " fileName:" + m_funcImageFileName);
                    List<StructComposeFrame> LightenNoiseFrameList = new List<StructComposeFrame>();

					// With no input image from the caller, getInputImage decodes one. An
					// X3F_PLUS_JPEG companion file, when given, is decoded instead of param's
					// file.
					if (IntPtr.Zero == param.cpInputImage)
					{
						uint max_width_height = 0;
						DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");
						if ((fileInfoX3F != null) && (fileInfoX3F.FileType == EmFileType.TYPE_X3F_PLUS_JPEG))
						{
							getInputImage(fileInfoX3F, clsAdjustmentParameters.usWindowID, ref pInputImage, ref pLensInfo, ref rcInputImagePixel, ref pCamfile, ref max_width_height, ref pOutputImage, ref pLensInfo2, ref pCamfile2, ref addDataLength, ref pCvtBufSize, false, -1);
						}
						else
						{
							getInputImage(param_fileInfo, clsAdjustmentParameters.usWindowID, ref pInputImage, ref pLensInfo, ref rcInputImagePixel, ref pCamfile, ref max_width_height, ref pOutputImage, ref pLensInfo2, ref pCamfile2, ref addDataLength, ref pCvtBufSize, false, -1);
						}
						DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");
						// For designations 4 to 7, a zero width or height is replaced by the input
						// rectangle's right and bottom, truncated to ushort.
						if ((clsAdjustmentParameters.usWidth == 0) || (clsAdjustmentParameters.usHeight == 0))
						{
							if ((clsAdjustmentParameters.uiDevelopingDesignation == 6) ||
								(clsAdjustmentParameters.uiDevelopingDesignation == 7) ||
								(clsAdjustmentParameters.uiDevelopingDesignation == 4) ||
								(clsAdjustmentParameters.uiDevelopingDesignation == 5))
							{
								clsAdjustmentParameters.usWidth = (ushort)(rcInputImagePixel.right);
								clsAdjustmentParameters.usHeight = (ushort)(rcInputImagePixel.bottom);
							}
						}
						// JPEG files adopt lens and camfile pointers only when they are non-zero.
						// Merged files never adopt them, and every other type adopts them even
						// when they are zero.
						if (((param_fileInfo.FileType == EmFileType.TYPE_JPEG) && (pLensInfo != IntPtr.Zero)) ||
						 ((param_fileInfo.FileType != EmFileType.TYPE_JPEG) && (param_fileInfo.FileType != EmFileType.TYPE_X3F_MERGED)))
						{
							clsAdjustmentParameters.pLensProfileData = pLensInfo;
						}
						if (((param_fileInfo.FileType == EmFileType.TYPE_JPEG) && (pCamfile != IntPtr.Zero)) ||
						 ((param_fileInfo.FileType != EmFileType.TYPE_JPEG) && (param_fileInfo.FileType != EmFileType.TYPE_X3F_MERGED)))
						{
							clsAdjustmentParameters.pCamfileData = pCamfile;
						}
						// Starts from the auto-param flag. It is forced true for JPEG or merged
						// files without a camfile, or when base-reference is set, and forced false
						// for designations 4 and 5. For example, a camfile-less JPEG at
						// designation 4 ends false and takes the setSaveImageParam branch.
						bool sendAutoAjustImage = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.FIELD_PRESENCE_AUTO_PARAM);
						if ((param_fileInfo.FileType == EmFileType.TYPE_JPEG) || (param_fileInfo.FileType == EmFileType.TYPE_X3F_MERGED))
						{
							if (pCamfile == IntPtr.Zero)
							{
								sendAutoAjustImage = true;
							}
						}
						if (SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.FIELD_PRESENCE_BASE_REFERENCE))
						{
							sendAutoAjustImage = true;
						}
						if ((clsAdjustmentParameters.uiDevelopingDesignation == 4) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 5))
						{
							sendAutoAjustImage = false;
						}

						if (sendAutoAjustImage)
						{
							//自動調整用パラメーター作成
							if (null == param.clsAutoAdjustmentParameters)
							{
								param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
							}
							if (((param_fileInfo.FileType == EmFileType.TYPE_JPEG) && (pLensInfo != IntPtr.Zero)) ||
								((param_fileInfo.FileType != EmFileType.TYPE_JPEG) && (param_fileInfo.FileType != EmFileType.TYPE_X3F_MERGED)))
							{
								clsAdjustmentParameters.pLensProfileData = pLensInfo;
							}
							if (((param_fileInfo.FileType == EmFileType.TYPE_JPEG) && (pCamfile != IntPtr.Zero)) ||
								((param_fileInfo.FileType != EmFileType.TYPE_JPEG) && (param_fileInfo.FileType != EmFileType.TYPE_X3F_MERGED)))
							{
								clsAdjustmentParameters.pCamfileData = pCamfile;
							}

							// Saved so RandomMode can restore them after getAutoAdjustParam_1St
							// overwrites the parameters.
							EWhiteBalancePreset wbPreset = clsAdjustmentParameters.eWhiteBalancePreset;
							EColorMode colorMode = clsAdjustmentParameters.eColorMode;
							EColorModeDuoTone dtMode = clsAdjustmentParameters.eDuoTonePreset;
							// param and clsAdjustmentParameters are passed by ref, so this call
							// may replace either object.
							returnStatus = getAutoAdjustParam_1St(param_fileInfo, max_width_height, ref clsAdjustmentParameters, pInputImage, ref param, param.progressBarCallBack, param.objData);
							DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
							if (0 != returnStatus)
							{
								returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
								DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
								goto FUNC_END;
							}

							//おすすめ採用
							param.m_clsAutoAdjustmentParameters.initAutoParam();

							if (EmFilterMode.RecommendMode == param.filterMode)//おすすめ
							{
								// RecommendMode copies the computed auto values into the working
								// parameters. RandomMode restores the three saved presets, and any
								// other mode keeps what the auto pass wrote.
								param.m_clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);
							}
							else if (EmFilterMode.RandomMode == param.filterMode)
							{
								clsAdjustmentParameters.eWhiteBalancePreset = wbPreset;
								clsAdjustmentParameters.eColorMode = colorMode;
								clsAdjustmentParameters.eDuoTonePreset = dtMode;
							}
							//リトライ。フラグ復帰
							clsAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
							clsAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
							clsAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
							clsAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
							clsAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
							clsAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

							if ((clsAdjustmentParameters.uiDevelopingDesignation == 1) ||
								(clsAdjustmentParameters.uiDevelopingDesignation == 0))
							{
								// 出力サイズの計算
								calcOutputWidthAndHeight(rcInputImagePixel.right, rcInputImagePixel.bottom, ref clsAdjustmentParameters);
							}
						}
						else if ((4 == param.clsAdjustmentParameters.uiDevelopingDesignation) ||
								 (5 == param.clsAdjustmentParameters.uiDevelopingDesignation))
						{
							setSaveImageParam(max_width_height, param_fileInfo, ref clsAdjustmentParameters, ref pInputImage);
						}
					}
					else
					{
						// Only the four auto picker modes recompute values here. The caller's
						// image, lens and camfile pointers are reused in every case.
						if ((param.pickerMode == E_SELF_ADJ.SELF_WB_AUTO) ||
							(param.pickerMode == E_SELF_ADJ.SELF_CONTRAST_AUTO) ||
							(param.pickerMode == E_SELF_ADJ.SELF_HIGHLIGHT_AUTO) ||
							(param.pickerMode == E_SELF_ADJ.SELF_SHADOW_AUTO))
						{
							checkPointerOfAdjustParam(param_fileInfo, ref clsAdjustmentParameters, ref param);
							returnStatus = getPickerAdjustParam(param_fileInfo, ref param, ref clsAdjustmentParameters);
							DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
							if (0 != returnStatus)
							{
								returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
								DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
								goto FUNC_END;
							}
						}

						pInputImage = param.cpInputImage;
						
						pLensInfo = param.cpLensInfo;
						pCamfile = param.clsAdjustmentParameters.pCamfileData;
					}

					if ((clsAdjustmentParameters.uiDevelopingDesignation == 2) ||
						(clsAdjustmentParameters.uiDevelopingDesignation == 3))
					{
						originalRect.left = clsAdjustmentParameters.rcLoupeLockImagePixel.left;
						originalRect.top = clsAdjustmentParameters.rcLoupeLockImagePixel.top;
						originalRect.right = clsAdjustmentParameters.rcLoupeLockImagePixel.right;
						originalRect.bottom = clsAdjustmentParameters.rcLoupeLockImagePixel.bottom;
					}

					// 必要なデータだけコピーする為、ローカル変数にコピー
					clsAdjustmentParameters.initToneCurvePoints();

					// getPreparationRequestProcess copies the class parameters into this struct,
					// which is the form handed to the native size and edit calls.
					StructAdjustmentParameters clsAdjustmentParams = new StructAdjustmentParameters();
					getPreparationRequestProcess(param_fileInfo, ref clsAdjustmentParameters, ref param, ref clsAdjustmentParams);
					int bufSize = 0;
					ushort pixcelByteSize = 0;
					ClassDllCapabilityData dllcapmsg = getCapabilityDataClass(param.fileInfo);
					
					// bufSize receives the byte size the output buffer must hold for this request.
					returnStatus = m_clsImageProcessingManager.getOutputImageSize(clsAdjustmentParams, dllcapmsg, OP_self_adj, x3fVesion, processVersion, rcInputImagePixel, getPixcelByteSize(param_fileInfo, pInputImage), clsAdjustmentParameters.uiDevelopingDesignation, getCamFWVersion(param_fileInfo), ref bufSize);
					DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
					if (0 != returnStatus)
					{
						returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
						DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
						goto FUNC_END;
					}

					// Below NEED_TO_USE_SURFACE_SIZE in a 64-bit process, a pinned managed array
					// is used, rounded up to the next whole million bytes. For example, bufSize
					// 2,500,000 gives 2500000/1000/1000+1 = 3, so 3,000,000 bytes. pixcelByteSize
					// carries that count in millions to editImage; otherwise a surface is
					// requested from the manager.
					if ((bufSize < ClassImageProcessingConst.NEED_TO_USE_SURFACE_SIZE) && (IntPtr.Size != 4))
					{
						pixcelByteSize = (ushort)((bufSize / 1000 / 1000) + 1);
						pMaxImageGC = GCHandle.Alloc(new byte[(uint)(pixcelByteSize * 1000) * 1000], GCHandleType.Pinned);
						pTempBuffer = pMaxImageGC.AddrOfPinnedObject();
					}
					else
					{
						// Unmanaged cells that getSurface fills with the surface pointer and the
						// surface count word.
						IntPtr pResult = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
						IntPtr pNumberOfSurface = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
						returnStatus = m_clsImageProcessingManager.getSurface(m_clsImageProcessingManager.stNumberOfSurface.sizeSurface5, pResult, pNumberOfSurface);
						DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
							
						uint numberOfSurface = (uint)Marshal.PtrToStructure(pNumberOfSurface, typeof(uint));
						// Bits 16 to 23 of the count word pick a 1-based entry of
						// SURFACE_NUMSIZETABLE. For example, 0x00020000 gives 2, which reads index
						// 1.
						pixcelByteSize = (ushort)Const.SURFACE_NUMSIZETABLE[((numberOfSurface & 0x00FF0000) >> 16) - 1];
						DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
						if (0 == returnStatus)
						{
							pTempBuffer = (IntPtr)Marshal.PtrToStructure(pResult, typeof(IntPtr));
							maxImageOk = true;
						}
						else
						{
							returnStatus = getSurfaceErrReturnStatus((EIFSurfaceReturnCode)returnStatus);
							goto FUNC_END;
						}
					}
					DortanexPhotoProUtility.Log("---------------------before requestProcess() FieldPresents---------------------");
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents0 : 0x" + clsAdjustmentParams.ulFieldPresents0.ToString("X8"));
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents1 : 0x" + clsAdjustmentParams.ulFieldPresents1.ToString("X8"));
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents2 : 0x" + clsAdjustmentParams.ulFieldPresents2.ToString("X8"));
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents3 : 0x" + clsAdjustmentParams.ulFieldPresents3.ToString("X8"));
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents4 : 0x" + clsAdjustmentParams.ulFieldPresents4.ToString("X8"));
					DortanexPhotoProUtility.Log("stAdjustmentParameters.FieldPresents5 : 0x" + clsAdjustmentParams.ulFieldPresents5.ToString("X8"));
					DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usWidth:" + clsAdjustmentParams.usWidth);
					DortanexPhotoProUtility.Log("++++++++ [editImage Pre: usHeight:" + clsAdjustmentParams.usHeight);
					DortanexPhotoProUtility.Log("++++++++ [editImage Pre: uiDevelopingDesignation:" + clsAdjustmentParameters.uiDevelopingDesignation);
					if (m_pLastCamFile != clsAdjustmentParams.pCamfileData)
					{
						DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile.ToString() + " stAdjustmentParameters.pCamfileData:" + clsAdjustmentParams.pCamfileData.ToString());
					}

					//------------------------------RAW Developing Backlight Adjustment------------------------------
					var rowData = new int[2];
					// Exposure bias is numerator over denominator, with 0 used when the
					// denominator is zero; gain is 2.15 to the minus bias, and the value is
					// 15*(gain-1) truncated. For example, bias 1/1 gives gain 0.465 and
					// 15*(-0.535) = -8.02, so -8. A bias of 0 gives 0.
					if (fileInfoX3F != null)
					{
						if (fileInfoX3F.FileType != EmFileType.TYPE_X3F_PLUS_JPEG)
						{
							if ((fileInfoX3F.IfdInfo.getTagValue(EmTagID.EXPOSURE_BIAS_X3F, ref rowData) == EmReturn.SUCCESS))
							{
								double expBias = (rowData[1] != 0) ? (double)rowData[0] / rowData[1] : 0.0;
								double gain = Math.Pow(2.15, -expBias);
								int gainValue = 0;
								gainValue = (int)(15 * (gain - 1));
								clsAdjustmentParams.srExposureColor.slNum = gainValue;
								clsAdjustmentParams.srExposureColor.slDen = rowData[1];
								clsAdjustmentParams.srExposureMonochrome.slNum = gainValue;
								clsAdjustmentParams.srExposureMonochrome.slDen = rowData[1];
							}
						}
					}
					//------------------------------------------------------------------------------------------------

					returnStatus = m_clsImageProcessingManager.editImage(ref clsAdjustmentParams, dllcapmsg, rcInputImagePixel, getPixcelByteSize(param_fileInfo, pInputImage), originalRect, clsAdjustmentParameters.uiDevelopingDesignation, pInputImage, param.progressBarCallBack, param.objData, ref pTempBuffer, ref maxImageOk, getCamFWVersion(param_fileInfo), pixcelByteSize);
					DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
					if ((returnStatus != 0) && (3 != returnStatus))
					{
						ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");

						returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
					}
					DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
					// The 16-bit value at byte offset 28 of the buffer's first 54 bytes decides
					// finishcopy; only the value 48 sets it.
					if ((IntPtr.Zero != pTempBuffer) && (0 == returnStatus))
					{
						int useMaxImageSize = 0;
						bool privous = false;
						if ((clsAdjustmentParameters.uiDevelopingDesignation == 7) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 5) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 6) ||
							(clsAdjustmentParameters.uiDevelopingDesignation == 4))
						{
							privous = true;
						}
						bool finishcopy = false;
						byte[] mybyte = new byte[54];
						Marshal.Copy(pTempBuffer, mybyte, 0, 54);

						if (BitConverter.ToInt16(mybyte, 28) == 48)
						{
							finishcopy = true;
						}
						mybyte = null;
						bool privous2 = false;
						// privousBefore is raised only for this DeployOutputImage call when
						// designations 4 to 7 meet finishcopy, and lowered again right after.
						if (privous && finishcopy && !privousBefore)
						{
							privousBefore = true;
							privous2 = true;
						}
						if ((clsAdjustmentParameters.usWindowID == 0) && privous && !finishcopy && privousBefore)
						{
							privousBefore = false;
						}
						DeployOutputImage(pTempBuffer, maxImageOk, clsAdjustmentParameters, ref outBitmap, ref useMaxImageSize, privousBefore, true, param_fileInfo);
						if (privous2)
						{
							privousBefore = false;
						}
					}
					else if ((IntPtr.Zero != pTempBuffer) && (3 == returnStatus))
					{
						int useMaxImageSize = 0;
						DeployOutputImage(pTempBuffer, maxImageOk, clsAdjustmentParameters, ref outBitmap, ref useMaxImageSize, privousBefore, true, param_fileInfo);

						// bufSize is rounded up to a multiple of 4, for example 10 to 12. dest
						// then tracks the bytes still missing after each deployed chunk.
						if ((bufSize % 4) != 0)
						{
							bufSize = (bufSize + 3) / 4 * 4;
						}

						int dest = bufSize;
						dest -= useMaxImageSize;

						int i = 0;
						
						while (dest > 0)
						{
							DortanexPhotoProUtility.Log("Try Next image requestProcess:");
							
							// Follow-up calls pass designation 8 instead of the caller's value,
							// reusing the same buffer and parameters.
							returnStatus = m_clsImageProcessingManager.editImage(ref clsAdjustmentParams, dllcapmsg, rcInputImagePixel, getPixcelByteSize(param_fileInfo, pInputImage), originalRect, 8, pInputImage, param.progressBarCallBack, param.objData, ref pTempBuffer, ref maxImageOk, getCamFWVersion(param_fileInfo), pixcelByteSize);
							DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
							if ((returnStatus != 0) && (3 != returnStatus))
							{
								// On error, temp.bin in m_tmpPath is deleted before the error is
								// shown and mapped.
								string fileFullPathSrc = m_tmpPath + "/" + "temp.bin";
								if (File.Exists(fileFullPathSrc))
								{
									File.Delete(fileFullPathSrc);
								}

								ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");

								returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
								break;
							}
							else
							{
								DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
								if ((IntPtr.Zero != pTempBuffer) && (0 == returnStatus))
								{
									useMaxImageSize = 0;
									// Later chunks pass true and false to DeployOutputImage, where
									// the first chunk passed privousBefore and true. A final
									// status of 0 ends the loop.
									DeployOutputImage(pTempBuffer, maxImageOk, clsAdjustmentParameters, ref outBitmap, ref useMaxImageSize, true, false, param_fileInfo);
									break;
								}
								else if ((IntPtr.Zero != pTempBuffer) && (3 == returnStatus))
								{
									useMaxImageSize = 0;
									DeployOutputImage(pTempBuffer, maxImageOk, clsAdjustmentParameters, ref outBitmap, ref useMaxImageSize, true, false, param_fileInfo);

									dest -= useMaxImageSize;
									// Once the chunks cover bufSize while status is still 3, the
									// status is turned into 0 so the caller sees success; dest <=
									// 0 then ends the loop.
									if ((dest <= 0) && (returnStatus == 3))
									{
										returnStatus = 0; //差異が発生しないように
									}
									DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
								}
							}
							i++;
						}
					}
				}

			// Reached both by goto and by falling through. A surface buffer is handed back to the
			// manager here and its address stored in cpOutputImage.
			FUNC_END:
				if (maxImageOk || privousBefore || surfaceDelete)
				{
					param.cpOutputImage = pTempBuffer;
					m_clsImageProcessingManager.returnSurface(pTempBuffer, 0);
					if (surfaceDelete)
					{
						m_clsImageProcessingManager.deleteSurface();
					}
				}
				m_funcImageFileName = string.Empty;
				DortanexPhotoProUtility.Log("***ReleaseLock***");
				// The pinned array is freed only when the buffer was not a surface.
				if (!maxImageOk)
				{
					if (pMaxImageGC.IsAllocated)
					{
						pMaxImageGC.Free();
					}
				}
				DortanexPhotoProUtility.Log("returnStatus [" + returnStatus.ToString() + "]");
				// Releasing here and clearing lockTaken makes the finally block skip its cleanup
				// on this path.
				if (lockTaken)
				{
					Monitor.Exit(m_syncObject);
				}
				m_lockTaken = lockTaken = false;

				if (null != param)
				{
					if (0 == returnStatus)
					{
						// Only a zero status turns outBitmap into the returned SKImage.
						image = SKImage.FromBitmap(outBitmap);
						DortanexPhotoProUtility.garbageCollect();
					}
					else
					{
						image = null;
					}
				}

				endRequestProcess();
				DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProUtility.Log("Thread end");
			}
			catch (DortanexPhotoProException exp)
			{
				// Exceptions leave image unset and call imageEditEndCallBack with no output. A
				// status already nonzero is kept; otherwise one is derived from the exception.
				if (null != param)
				{
					EReturnStatus eRetStatus = DortanexPhotoProException.getReturnStatusFromExp(exp);
					if (0 == returnStatus)
					{
						returnStatus = (int)eRetStatus;
					}
					param.imageEditEndCallBack.Invoke(pInputImage, pLensInfo, null, rcInputImagePixel, pCamfile, returnStatus, param);
				}
			}
			catch (Exception exp)
			{
				if (null != param)
				{
					EReturnStatus eRetStatus = DortanexPhotoProException.getReturnStatusFromMsgId(DortanexPhotoProException.getErrMsgId(exp));
					if (0 == returnStatus)
					{
						returnStatus = (int)eRetStatus;
					}
					param.imageEditEndCallBack.Invoke(pInputImage, pLensInfo, null, rcInputImagePixel, pCamfile, returnStatus, param);
				}
			}
			finally
			{
				// lockTaken is still true here only when an exception escaped before FUNC_END
				// released the lock. In that case the surface, lock, pinned array and request
				// state are cleaned up here.
				if (lockTaken)
				{
					if (maxImageOk)
					{
						if (privousBefore)
						{
							m_clsImageProcessingManager.returnSurface(pTempBuffer, 0);
						}
					}
					m_funcImageFileName = string.Empty;
					if (lockTaken)
					{
						Monitor.Exit(m_syncObject);
					}
					m_lockTaken = lockTaken = false;
					if (!maxImageOk)
					{
						if (pMaxImageGC.IsAllocated)
						{
							pMaxImageGC.Free();
						}
					}
					endRequestProcess();
					DortanexPhotoProUtility.garbageCollect();
				}
			}

			// 0 on success, otherwise a mapped error status or 1 for a null request.
			return returnStatus;
		}

    }
}
