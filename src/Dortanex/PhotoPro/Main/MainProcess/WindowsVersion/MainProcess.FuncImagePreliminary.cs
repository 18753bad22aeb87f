/*
 * Runs the preliminary development step for a newly opened image under the m_syncObject lock and
 * returns a status code. If the caller gives no input buffer, it loads one: X3I files run a
 * multi-frame composition over every entry marked Compose, and other types make one getInputImage
 * call. It then decides whether automatic adjustment should recompute the parameters, and passes
 * the result to editImage. Native buffers (lens info, camfile) are tracked as IntPtr locals, and
 * each exit path releases the lock and calls endRequestProcess. On an exception,
 * imageEditEndCallBack reports the mapped status to the caller.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	public partial class MainProcess
	{
		#region 現像処理フロー
		/// <summary>
		/// 新規ファイルオープン時の処理
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public int funcImagePreliminary(FuncImagePram param)
		{
			DortanexPhotoProUtility.Log("Thread Start", false);
			bool lockTaken = false;
			// The lock is taken with a ref flag so that each exit path can tell whether it still
			// owns it. Every path that calls Monitor.Exit also clears lockTaken and m_lockTaken,
			// so the finally block does not exit a second time.
			System.Threading.Monitor.Enter(m_syncObject, ref lockTaken);

			int returnStatus = 0;
			string messageId = "";
			ulong errLevel = 0;
			uint errCode = 0;
			IntPtr pLensInfo = IntPtr.Zero;
			IntPtr pPreliminaryFilename = IntPtr.Zero;
			IntPtr pCamFile = IntPtr.Zero;
			IntPtr cpInputImage = IntPtr.Zero;
			IntPtr ppWindow = IntPtr.Zero;
			IntPtr pMainLensInfo = IntPtr.Zero;
			uint uiMainImageHeight = 0;
			uint uiMainImageWidth = 0;
			ImageFileInfo fileInfo = null;
			stRECT rcInputMainImagePixel = new stRECT();
			ClassAdjustmentParameters clsAdjustmentParameters = null;
			// This margin of -1 on all sides is passed to both composeImage and editImage, and it
			// is set to -1 again before the edit call.
			stRECT rcRc_Margin = new stRECT(-1, -1, -1, -1);
			bool cancelFlag = false;
			IntPtr pEditImage = IntPtr.Zero; // 編集後画像のポインタ
			// This handle is only ever freed in the finally block, and only when the request was
			// not cancelled.
			System.Runtime.InteropServices.GCHandle focusFrameWindowHndl = new System.Runtime.InteropServices.GCHandle();

			try
			{
				if (param == null)
				{
					// A null param skips all the work, but the code still releases the lock, calls
					// endRequestProcess and returns 1.
					returnStatus = 1;
				}
				else
				{
					fileInfo = param.fileInfo;
					rcInputMainImagePixel = param.rcInputImagePixel;
					cpInputImage = param.cpInputImage;
					clsAdjustmentParameters = param.clsAdjustmentParameters;

					//207018_1 ExposureCheck Start
					if (fileInfo.FileType == EmFileType.X3I)
					{
						// For X3I files the first entry of x3fDataList stands in for the whole
						// file, both for the version check and for the color space below.
						checkX3FFileVersion(fileInfo.x3fDataList[0], ref messageId, ref errLevel, ref errCode);
					}
					else
					{
						checkX3FFileVersion(fileInfo, ref messageId, ref errLevel, ref errCode);
					}

					if (fileInfo.FileType == EmFileType.X3I)
					{
						clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo.x3fDataList[0], clsAdjustmentParameters);
					}
					else
					{
						clsAdjustmentParameters.eColorSpace = getColorSpacePhoto(fileInfo, clsAdjustmentParameters);
					}
					//207018_1 ExposureCheck End

					List<StructComposeFrame> cpList = new List<StructComposeFrame>();
					bool skipDevelop = false;
					// Loading and auto adjustment run only when the caller supplied no input
					// buffer. With a supplied buffer, the code goes straight to the edit step
					// using the caller's rectangle and parameters.
					if (IntPtr.Zero == param.cpInputImage)
					{
						// 現像バッファのコピーの取得：入力画像を入手したばかり

						m_mainProcess.RequestComposeRetry = false;

						uint uiImageDataType = 0;
						DortanexPhotoProUtility.LogDebug("+++MakeInputImage Start");

						float shutterSpeed = 0;
						int colorImageFrameNumber = 1;

						if (fileInfo.FileType == EmFileType.X3I)
						{
							int photoColorImage = 0;
							// The first pass counts the composed frames into photoColorImage. Only
							// the first composed frame is actually loaded (with false, -1), to
							// read its shutter speed, image size and focus.
							for (int intCountFile = 0; intCountFile < fileInfo.x3fDataList.Count(); intCountFile++)
							{
								if (fileInfo.x3fDataList[intCountFile].Compose == true)
								{
									if (photoColorImage == 0)
									{
										ClassAdjustmentParameters tempAdjust = new ClassAdjustmentParameters();
										fillAdjustParamFromFileInfo(fileInfo.x3fDataList[intCountFile], 0, ref tempAdjust);
										getInputImage(fileInfo.x3fDataList[intCountFile], clsAdjustmentParameters.usWindowID, ref cpInputImage,
														ref pLensInfo, ref rcInputMainImagePixel,
														ref pCamFile, ref uiImageDataType, ref pPreliminaryFilename,
														ref ppWindow, ref pMainLensInfo, ref uiMainImageHeight,
														ref uiMainImageWidth, false, -1);

										shutterSpeed = m_mainProcess.getShutterSpeed(pCamFile);

										// These lens and camfile buffers serve only the shutter
										// speed; the second pass loads its own, so they are freed
										// here.
										if (IntPtr.Zero != pLensInfo)
										{
											Marshal.FreeHGlobal(pLensInfo);
											pLensInfo = IntPtr.Zero;
										}
										if (IntPtr.Zero != pCamFile)
										{
											Marshal.FreeHGlobal(pCamFile);
											pCamFile = IntPtr.Zero;
										}

										clsAdjustmentParameters.eImageSize = tempAdjust.eImageSize;
										clsAdjustmentParameters.eFocus = tempAdjust.eFocus;
									}
									photoColorImage++;
								}
							}

							// x3iの場合は全てのデータを取得してからループを回す
							for (int intCountFile = fileInfo.x3fDataList.Count() - 1; intCountFile >= 0; intCountFile--)
							{
								// The second pass walks the list from back to front. With three
								// entries all composed, index 2 gets frame 1, index 1 gets frame 2
								// and index 0 gets frame 3, so the last composed entry becomes the
								// main image.
								if (fileInfo.x3fDataList[intCountFile].Compose == true)
								{
									StructComposeFrame compFrame = new StructComposeFrame();
									compFrame.cpLensInfo = IntPtr.Zero;
									compFrame.cpCamFile = IntPtr.Zero;
									compFrame.cpOutputImage = IntPtr.Zero;
									compFrame.cpInputImage = IntPtr.Zero;
									compFrame.rcInputImagePixel = new stRECT();//rcInputImagePixel
									compFrame.uiImageDataType = 0;
									compFrame.imageFileInfo = fileInfo.x3fDataList[intCountFile];
									// Each frame works on its own clone, so its shutter value,
									// lens pointer and camfile pointer do not overwrite the shared
									// parameters.
									compFrame.clsAdjustmentParameters = clsAdjustmentParameters.clone();

									getInputImage(fileInfo.x3fDataList[intCountFile], clsAdjustmentParameters.usWindowID, ref compFrame.cpInputImage,
												ref compFrame.cpLensInfo, ref compFrame.rcInputImagePixel,
												ref compFrame.cpCamFile, ref compFrame.uiImageDataType, ref pPreliminaryFilename,
												ref ppWindow, ref pMainLensInfo, ref uiMainImageHeight, 
												ref uiMainImageWidth, true, colorImageFrameNumber);

									// Frame 1 supplies the main buffers and pointers used by the
									// rest of the method. For that reason its lens and camfile
									// buffers are kept rather than freed after composing.
									if (colorImageFrameNumber == 1)
									{
										cpList.Add(compFrame);
										cpInputImage = compFrame.cpInputImage;
										pLensInfo = compFrame.cpLensInfo;
										rcInputMainImagePixel = compFrame.rcInputImagePixel;
										pCamFile = compFrame.cpCamFile;
										uiImageDataType = compFrame.uiImageDataType;

										clsAdjustmentParameters.pLensProfileData = pLensInfo;
										clsAdjustmentParameters.pCamfileData = pCamFile;

										fileInfo.DataFormat = fileInfo.x3fDataList[intCountFile].DataFormat;
									}

									Console.WriteLine("cpInputImage:" + cpInputImage.ToString());

									compFrame.clsAdjustmentParameters.urShutterSpeed = SetAdjustmentParametersFileIO.getShutterValueRational(compFrame.imageFileInfo);
									compFrame.clsAdjustmentParameters.pLensProfileData = compFrame.cpLensInfo;
									compFrame.clsAdjustmentParameters.pCamfileData = compFrame.cpCamFile;
									compFrame.clsAdjustmentParameters.initToneCurvePoints();
									compFrame.clsAdjustmentParameters.pPreliminaryFilename = pPreliminaryFilename;
									StructAdjustmentParameters tempstAdAdjustmentParameters = new StructAdjustmentParameters();
									getPreparationRequestProcess(fileInfo.x3fDataList[intCountFile], ref compFrame.clsAdjustmentParameters, ref param, ref tempstAdAdjustmentParameters);

									ClassDllCapabilityData capabilityDataClass = getCapabilityDataClass(fileInfo.x3fDataList[intCountFile]);

									// Each call receives the total frame count, this frame's
									// number and the shutter speed from the first pass, together
									// with the same margin and the constant 13 that editImage
									// uses.
									returnStatus = m_clsImageProcessingManager.composeImage(tempstAdAdjustmentParameters, capabilityDataClass, compFrame.rcInputImagePixel, getPixcelByteSize(fileInfo.x3fDataList[intCountFile], compFrame.cpInputImage), rcRc_Margin, 13, compFrame.cpInputImage, param.progressBarCallBack, param.objData, ref cancelFlag, getCamFWVersion(fileInfo.x3fDataList[intCountFile]),
										(ushort)photoColorImage, (ushort)colorImageFrameNumber, shutterSpeed);

									//207018_1 ExposureCheck Start
									if (colorImageFrameNumber > 1)
									{
										// Frames after the first free their lens and camfile
										// buffers once composed, since no other variable keeps
										// them.
										if (IntPtr.Zero != compFrame.cpLensInfo)
										{
											Marshal.FreeHGlobal(compFrame.cpLensInfo);
											compFrame.cpLensInfo = IntPtr.Zero;
										}
										if (IntPtr.Zero != compFrame.cpCamFile)
										{
											Marshal.FreeHGlobal(compFrame.cpCamFile);
											compFrame.cpCamFile = IntPtr.Zero;
										}
									}
									// Every frame except the last must return 0, and the last must
									// return 2. With three frames, frames 1 and 2 need 0 and frame
									// 3 needs 2; any other result stops the loop.
									if ((photoColorImage != colorImageFrameNumber && returnStatus != 0) || (photoColorImage == colorImageFrameNumber && returnStatus != 2))
									{
										break;
									}
									colorImageFrameNumber++;
									//207018_1 ExposureCheck End

									DortanexPhotoProUtility.garbageCollect();
								}
							}

							// Any final status other than 2 is mapped through
							// getReqProErrReturnStatus and skips development. This includes 0 left
							// over when no entry was marked Compose.
							if (2 != returnStatus)
							{
								returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
								DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
								skipDevelop = true;
							}
						}
						else
						{
							// Other file types fill all buffers with a single getInputImage call.
							getInputImage(fileInfo, clsAdjustmentParameters.usWindowID, ref cpInputImage, ref pLensInfo, ref rcInputMainImagePixel,
										 ref pCamFile, ref uiImageDataType, ref pPreliminaryFilename, ref ppWindow,
										 ref pMainLensInfo, ref uiMainImageHeight, ref uiMainImageWidth, true, -1);
							Console.WriteLine("cpInputImage:" + cpInputImage.ToString());
						}

						if (!skipDevelop)
						{
							DortanexPhotoProUtility.LogDebug("+++MakeInputImage End");
							// Without a preliminary filename the method returns -1 after releasing
							// the lock. Because lockTaken is then false, the finally block does
							// nothing and endRequestProcess is not called.
							if (pPreliminaryFilename == IntPtr.Zero)
							{
								if (lockTaken) System.Threading.Monitor.Exit(m_syncObject);
								m_lockTaken = lockTaken = false;
								return -1;
							}

							//x3iの場合、現像を行わない
							if (fileInfo.FileType == EmFileType.X3I)
							{
								// A successful X3I composition ends here with 0, so newly composed
								// X3I files never reach editImage in this call.
								returnStatus = 0;
								if (lockTaken) System.Threading.Monitor.Exit(m_syncObject);
								m_lockTaken = lockTaken = false;
								return returnStatus;
							}

							//202056_1 Start
							//202056_1 妙にパフォーマンスが悪い現象への対応2
							if (((fileInfo.FileType == EmFileType.RAW) && (pLensInfo != IntPtr.Zero))
								|| ((fileInfo.FileType != EmFileType.RAW) && (fileInfo.FileType != EmFileType.X3I)))
							{
								// A RAW file replaces the pointer only when a buffer was loaded,
								// so an existing pointer is kept otherwise. Other non-X3I types
								// always take the local value, even when it is zero.
								clsAdjustmentParameters.pLensProfileData = pLensInfo;
							}
							if (((fileInfo.FileType == EmFileType.RAW) && (pCamFile != IntPtr.Zero))
								|| ((fileInfo.FileType != EmFileType.RAW) && (fileInfo.FileType != EmFileType.X3I)))
							{
								// The camfile pointer follows the same rule as the lens pointer
								// above.
								clsAdjustmentParameters.pCamfileData = pCamFile;
							}
							//202056_1 End

							bool bIsAutoAdjust = SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters,
								EAdjustmentParameters.CAMERA |
								EAdjustmentParameters.WHITEBALANCE_PRESET |
								EAdjustmentParameters.EXPOSURE_COMPENSATION |
								EAdjustmentParameters.SHARPNESS_STRENGTH |
								EAdjustmentParameters.SHADOW_CORRECT_MODE |
								EAdjustmentParameters.SHADOW_CORRECT |
								EAdjustmentParameters.COLOR_MODE //合成カラー追加
								);
							// Auto adjustment starts as true if any of the listed fields is
							// present. It is then forced true for RAW or X3I without a camfile, or
							// when JPEG compression is present. The guide check comes last, so
							// guide copy or save always ends up false.
							if ((fileInfo.FileType == EmFileType.RAW) || (fileInfo.FileType == EmFileType.X3I))
							{
								// RAW展開済バッファが無い時,オート調整判定をする
								if (pCamFile == IntPtr.Zero)
								{
									bIsAutoAdjust = true;
								}
							}
							if (SetAdjustmentParameters.IsFieldPresents(param.clsAdjustmentParameters, EAdjustmentParameters.JPEG_COMPRESSION))
							{
								// JPEG保存の時も調整値を変更できるように修正
								bIsAutoAdjust = true;
							}

							//ガイド機能複写、オートでガイドが消えないように修正
							if ((clsAdjustmentParameters.uiDevelopingDesignation == (UInt32)EmDevelopingDesignation.COPY_FROM_GUIDE) ||
								(clsAdjustmentParameters.uiDevelopingDesignation == (UInt32)EmDevelopingDesignation.SAVE_IMAGE_FROM_GUIDE))
							{
								bIsAutoAdjust = false;
							}
							if (bIsAutoAdjust)
							{
								if (param.clsAutoAdjustmentParameters == null)
								{
									// If no auto parameter set exists yet, one is created as a
									// clone of the current adjustment parameters.
									param.m_clsAutoAdjustmentParameters = param.m_clsAdjustmentParameters.clone();
								}

								// 調整値更新後でないとオート補正計算ロジックが動作しないため最初にオートタブの設定計算を実施する
								if (((fileInfo.FileType == EmFileType.RAW) && (pLensInfo != IntPtr.Zero))
									|| ((fileInfo.FileType != EmFileType.RAW) && (fileInfo.FileType != EmFileType.X3I)))
								{
									clsAdjustmentParameters.pLensProfileData = pLensInfo;
								}
								if (((fileInfo.FileType == EmFileType.RAW) && (pCamFile != IntPtr.Zero))
									|| ((fileInfo.FileType != EmFileType.RAW) && (fileInfo.FileType != EmFileType.X3I)))
								{
									clsAdjustmentParameters.pCamfileData = pCamFile;
								}

								// ユーザ設定からオートに切り替わった時にユーザ設定を再現できるように退避する
								EWhiteBalancePreset lastWhiteBalancePreset = clsAdjustmentParameters.eWhiteBalancePreset;
								EColorMode lastColorMode = clsAdjustmentParameters.eColorMode;
								EColorModeDuoTone lastDuoTonePreset = clsAdjustmentParameters.eDuoTonePreset;

								// getAutoAdjustParam_1St may change white balance, color mode and
								// duotone. The values saved just above let User mode put them back
								// afterwards.
								returnStatus = getAutoAdjustParam_1St(fileInfo, uiImageDataType, ref clsAdjustmentParameters, cpInputImage, ref param, param.progressBarCallBack, param.objData);
								DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");

								if (returnStatus != (int)EIFReturnCode.IMG_RTN_NORMAL)
								{
									// A failed auto calculation maps its status and skips the edit
									// step.
									returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
									DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
									skipDevelop = true;
								}
								else
								{
									// 自動補正フィルタコピー
									param.m_clsAutoAdjustmentParameters.initAutoParam();
									// In Auto mode the computed auto values are copied into the
									// working parameters. In User mode only the three saved values
									// are restored, and any other mode changes neither.
									if (EmFilterMode.Auto == param.filterMode)
									{
										// オート
										param.m_clsAutoAdjustmentParameters.copyAutoParam(ref clsAdjustmentParameters);
									}
									else if (EmFilterMode.User == param.filterMode)
									{
										// ユーザ
										// ユーザ設定からオートに切り替わった時にユーザ設定を再現できるように戻す
										clsAdjustmentParameters.eWhiteBalancePreset = lastWhiteBalancePreset;
										clsAdjustmentParameters.eColorMode = lastColorMode;
										clsAdjustmentParameters.eDuoTonePreset = lastDuoTonePreset;
									}

									// All six field-present masks are set back to their Org copies
									// after the auto calculation.
									clsAdjustmentParameters.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0Org;
									clsAdjustmentParameters.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1Org;
									clsAdjustmentParameters.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2Org;
									clsAdjustmentParameters.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3Org;
									clsAdjustmentParameters.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4Org;
									clsAdjustmentParameters.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5Org;

									// 出力サイズが見直される型か調整タブで指定している場合
									if ((clsAdjustmentParameters.uiDevelopingDesignation == (UInt32)EmDevelopingDesignation.OPEN_FILE)
										|| (clsAdjustmentParameters.uiDevelopingDesignation == 0))
									{
										// The output size is recalculated from the input
										// rectangle's right and bottom only for OPEN_FILE or a
										// designation of 0.
										calcOutputWidthAndHeight(rcInputMainImagePixel.right, rcInputMainImagePixel.bottom, ref clsAdjustmentParameters);
									}
								}
							}
							// ガイド機能複写、一応調整パラメータのセットを行う
							else if ((param.clsAdjustmentParameters.uiDevelopingDesignation == (UInt32)EmDevelopingDesignation.COPY_FROM_GUIDE) ||
									(param.clsAdjustmentParameters.uiDevelopingDesignation == (UInt32)EmDevelopingDesignation.SAVE_IMAGE_FROM_GUIDE))
							{
								// Guide copy and save skip the auto calculation but still set the
								// save-image parameters through setSaveImageParam.
								setSaveImageParam(uiImageDataType, fileInfo, ref clsAdjustmentParameters, ref cpInputImage);
							}
						}
					}

					// This edit step also runs when the caller supplied cpInputImage, with both
					// the margin and the tone curve reset first.
					if (!skipDevelop)
					{
						//画像の調整状態をJPEGで表示
						rcRc_Margin.left = -1;
						rcRc_Margin.top = -1;
						rcRc_Margin.right = -1;
						rcRc_Margin.bottom = -1;
						clsAdjustmentParameters.pPreliminaryFilename = pPreliminaryFilename;
						clsAdjustmentParameters.initToneCurvePoints();

						StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();
						getPreparationRequestProcess(fileInfo, ref clsAdjustmentParameters, ref param, ref stAdjustmentParameters);

						ushort usFFNumber = 0;
						ClassDllCapabilityData dll_data = getCapabilityDataClass(param.fileInfo);
						// A change in the camfile pointer since the last request is only logged;
						// it does not alter the flow.
						if (m_pLastCamFile != stAdjustmentParameters.pCamfileData)
						{
							DortanexPhotoProUtility.Log("----- m_pLastCamFile:" + m_pLastCamFile.ToString() +
								" stAdjustmentParameters.pCamfileData:" + stAdjustmentParameters.pCamfileData.ToString());
						}

						//Bugzilla_207418 X3F編集処理移行
						returnStatus = (int)m_clsImageProcessingManager.editImage(ref stAdjustmentParameters, dll_data, rcInputMainImagePixel, 
							getPixcelByteSize(fileInfo, cpInputImage), rcRc_Margin, 13, cpInputImage, 
							param.progressBarCallBack, param.objData, ref pEditImage, ref cancelFlag, getCamFWVersion(fileInfo), usFFNumber);

						// editImage writes its result to pEditImage and is always called with
						// frame number 0.
						DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");

						Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff")
							+ "★★★★★★★★★★★ 事前現像RequestProcess終了 return status:" + returnStatus);

						//207018_1 ※追記　[getReqProErrReturnStatus()]の中にexceptionがの戻された場合、異常として処理する
						if (returnStatus != (int)EIFReturnCode.IMG_RTN_NORMAL
							&& returnStatus != 3)
						{
							// Status 3 passes through unchanged, like a normal return. Any other
							// status shows a message box and is then mapped through
							// getReqProErrReturnStatus.
							ExceptionMsgBoxShowIF(returnStatus, "Occurrence of an DLL error ImageProcessingManager.editImage()");
							returnStatus = getReqProErrReturnStatus((EIFReturnCode)returnStatus);
						}

						DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");
					}
				}

				DortanexPhotoProUtility.Log("***ReleaseLock***");
				DortanexPhotoProUtility.Log("returnStatus [" + returnStatus + "]");

				// The lock is released before cleanup. Because lockTaken becomes false, the
				// finally block skips its own release and its second endRequestProcess call.
				if (lockTaken) System.Threading.Monitor.Exit(m_syncObject);
				m_lockTaken = lockTaken = false;

				// The extra garbage collection runs only after a normal result for a non-null
				// param.
				if (param != null && returnStatus == (int)EIFReturnCode.IMG_RTN_NORMAL)
				{
					DortanexPhotoProUtility.garbageCollect();
				}

				//201086_1 Start
				endRequestProcess();
				//201086_1 End

				//場所、放置されていたので移動
				DortanexPhotoProUtility.garbageCollect();
				DortanexPhotoProUtility.Log("Thread end");
			}
			catch (DortanexPhotoProException spe)
			{
				// 外部API問題発生時の、元処理なしで上位処理へ通知するスタイルに合わせ、排他を抜けたところで処理を実施
				if (null != param)
				{
					EReturnStatus eStatus = DortanexPhotoProException.getReturnStatusFromExp(spe);
					// The exception's status is used only if no status was set earlier. The caller
					// is then notified through imageEditEndCallBack with the current buffers and
					// null as the third argument. The lock itself is released in the finally
					// block.
					if (0 == returnStatus)
					{
						returnStatus = (int)eStatus;
					}
					param.imageEditEndCallBack(
						cpInputImage, pLensInfo, null, rcInputMainImagePixel,
						pCamFile, returnStatus, param
					);
				}
			}
			catch (Exception ex)
			{
				// 外部API問題発生時の、元処理なしで上位処理へ通知するスタイルに合わせ、排他を抜けたところで処理を実施
				if (null != param)
				{
					E_ErrMsgID eMsgId = DortanexPhotoProException.getErrMsgId(ex);
					// For exceptions other than DortanexPhotoProException, the status is found
					// through the error message id.
					EReturnStatus eStatus = DortanexPhotoProException.getReturnStatusFromMsgId(eMsgId);
					if (0 == returnStatus)
					{
						returnStatus = (int)eStatus;
					}
					param.imageEditEndCallBack(
						cpInputImage, pLensInfo, null, rcInputMainImagePixel,
						pCamFile, returnStatus, param
					);
				}
			}
			finally
			{
				// lockTaken is still true here only when an exception left the try block before
				// its own release. In that case this block performs the release and the cleanup.
				if (lockTaken)
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(m_syncObject);
					}
					m_lockTaken = lockTaken = false;
					// focusFrameWindowHndl が割り付け済みなら解放する
					if (!cancelFlag)
					{
						if (focusFrameWindowHndl.IsAllocated)
						{
							focusFrameWindowHndl.Free();
						}
					}
					endRequestProcess();//201086.202029_1
					DortanexPhotoProUtility.garbageCollect();
				}
			}
			// Apart from the early returns, every path returns here. The value is the last status
			// reached: a mapped error code, 0 or a normal return code.
			return returnStatus;
		}
		#endregion  // 現像処理フロー
	}
}
