/*
 * Writes processed images and their tag data back to files, and reads version information out of
 * loaded image files, as part of the partial MainProcess class. saveImageFile first adds the
 * adjustment parameters and a white-balance entry to the Ifd. It then takes its pixels either from
 * the given SKImage or from a temporary input file under m_tmpPath, rotates and thumbnails them
 * for raw-derived types, and hands them to m_fileIoManager. The adjustment-parameter writers
 * convert a ClassAdjustmentParameters into a fresh Ifd and pass it to
 * m_fileIoManager.writeFileInfo, and the last result of the main writer is kept in the per-thread
 * field s_iSaveMainResult. The methods that return int use 0 for success and -1 for failure.
 */
namespace Dortanex.PhotoPro.Main.MainProcess {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Dortanex.PhotoPro.Manager.FileIOManager;
    using Dortanex.PhotoPro.Manager.ImageProcessingManager;
    using Dortanex.PhotoPro.Manager.ParameterManager;
    using Dortanex.PhotoPro.Manager.PreferenceManager;
    using Dortanex.PhotoPro.Manager.VersionCheckManager;
    using Dortanex.PhotoPro.Common;
    using SkiaSharp;

    /// <summary>
    /// メインプロセス
    /// </summary>
    public partial class MainProcess {

        #region ファイル出力系処理

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="outFileName"></param>
        /// <param name="image"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int saveImageFile(ImageFileInfo fileInfo, string outFileName, SKImage image, Ifd param, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clAdjustParam) {

            // retVal starts at 0 and is set to -1 on any failure; the finally block checks it to
            // decide whether sErrCode is logged.
            int retVal = 0;
            // sErrCode is passed by reference to throwDortanexException, so the code that gets
            // logged in finally is whatever that call leaves in it.
            string sErrCode = ERROR_CODE_C_14;
            try {
                // A null fileInfo skips all work and returns -1, yet the finally block still
                // deletes the temporary input file.
                if (fileInfo != null) {

                    // Adjustment tags are added to param before any writer runs, so the writers
                    // below see them; with a null clAdjustParam this step is skipped entirely.
                    if (clAdjustParam != null) {
                        // The four raw-derived types plus DNGJPGAppleProRAW get maker-note tags as
                        // well; JPG and TIFF16 get only the JPEG/TIFF tags; any other type gets
                        // none here.
                        if (fileInfo.FileType == EmFileType.X3F ||
									fileInfo.FileType == EmFileType.X3I ||
									fileInfo.FileType == EmFileType.DNGJPG ||
									fileInfo.FileType == EmFileType.DNGJPGNoCompress ||
									fileInfo.FileType == EmFileType.DNGJPGAppleProRAW) {
										SetIfdFromAdjustParameter setIfdFromAdjustParameter = new SetIfdFromAdjustParameter();
										setIfdFromAdjustParameter.setIfdMakerNoteJpegTiffFromAdjustParam(param, clAdjustParam, fileInfo);
                        }
                        else if (fileInfo.FileType == EmFileType.JPG || fileInfo.FileType == EmFileType.TIFF16) {
                            SetIfdFromAdjustParameter setIfdFromAdjustParameter = new SetIfdFromAdjustParameter();
                            setIfdFromAdjustParameter.setIfdJpegTiffFromAdjustParam(param, clAdjustParam);
                        }
                    }
                    // Exif White Balance値の設定
                    setWhiteBalanceExif(fileInfo, clAdjustParam, param);

                    // tmpBuffer stays null unless the temporary file's header holds 48; a non-null
                    // buffer later selects the 16-bit TIFF writer.
                    byte[] tmpBuffer = null;

                    // Without a caller-supplied image, the pixels come from the temporary input
                    // file under m_tmpPath.
                    if (image == null) {
                        using (FileStream fs = new FileStream(m_tmpPath + System.IO.Path.DirectorySeparatorChar +
                                                              Const.TMP_INPUT_NAME, FileMode.Open, FileAccess.Read)) {
                            // Only the first 54 bytes are read, to take the 16-bit unsigned value
                            // at byte offset 28 in the machine's byte order.
                            byte[] byteBuffer = new byte[54];
                            fs.Read(byteBuffer, 0, byteBuffer.Length);
                            ushort iBitPerSample = 0;
                            iBitPerSample = BitConverter.ToUInt16(byteBuffer, 28);
                            byteBuffer = null;
                            // Rewinds so that the full read below starts at byte 0 and includes
                            // the header bytes.
                            fs.Seek(0, SeekOrigin.Begin);
                            // At 48 the whole file, header included, is kept as raw bytes; any
                            // other value sends the file through SkiaSharp decoding instead.
                            if (iBitPerSample == 48) {
                                tmpBuffer = new byte[fs.Length];
                                fs.Read(tmpBuffer, 0, tmpBuffer.Length);
                            }
                            else {
                                DortanexPhotoProUtility.LogDebug("+++JPEG or 8bit TIFF save start");
                                DortanexPhotoProUtility.InitLog("JPEG or 8bit TIFF save start", true);
                                // SKImage.FromEncodedData returns null when the data cannot be
                                // decoded; image then stays null, and with tmpBuffer also null the
                                // method ends with -1.
                                image = SkiaSharp.SKImage.FromEncodedData(m_tmpPath + System.IO.Path.DirectorySeparatorChar +
                                    Const.TMP_INPUT_NAME); 
                                // DNGJPGAppleProRAW is not listed here; it is another name of
                                // DNG, as DNGJPG is, so a DNG gets this step too.
                                if (fileInfo.FileType == EmFileType.X3F ||
                                    fileInfo.FileType == EmFileType.X3I ||
                                    fileInfo.FileType == EmFileType.DNGJPG ||
                                    fileInfo.FileType == EmFileType.DNGJPGNoCompress) {
                                    // The color interpretation comes from bit 1 of the file tag
                                    // mark. Example: a value of 3 gives 3 & 2 = 2, so MONOCHROME;
                                    // 5 gives 5 & 2 = 0, so NOT_MONOCHROME; if the lookup fails it
                                    // stays NOT_FOUND.
                                    uint uiTagValue = 0;
                                    EmColor emColorInterpretation = EmColor.NOT_FOUND;
                                    if (FileIOUtility.getFileTagMarkValue(fileInfo, ref uiTagValue)) {
                                        if ((uiTagValue & 2u) != 0) {
                                            emColorInterpretation = EmColor.MONOCHROME;
                                        }
                                        else {
                                            emColorInterpretation = EmColor.NOT_MONOCHROME;
                                        }
                                    }

                                    // The image is replaced through ref; only the three listed
                                    // quarter turns rotate it, and any other eRotate leaves it as
                                    // it is. Rotating before the thumbnail step makes the
                                    // thumbnail match the saved orientation.
                                    switch (clAdjustParam.eRotate) {
                                        case Common.ERotate.Dortanex_RL_270:
                                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate270FlipNone);
                                            break;
                                        case Common.ERotate.Dortanex_RL_180:
                                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate180FlipNone);
                                            break;
                                        case Common.ERotate.Dortanex_RL_90:
                                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate90FlipNone);
                                            break;
                                        default:
                                            break;
                                    }

                                    // サムネイルの作成
                                    if (!m_block) {    //[ProcessMajorV15535_PageNo4_1]
                                        fileInfo.SaveJpgTiff = true;
                                        setThumbnailImage(fileInfo, emColorInterpretation, image);
                                    }
                                }
                            }
                            fs.Close();
                        }
                    }
                    else {
                        // A caller-supplied image goes through the same tag check, rotation and
                        // thumbnail steps as a decoded one, for the same four types.
                        if (fileInfo.FileType == EmFileType.X3F ||
                                    fileInfo.FileType == EmFileType.X3I ||
                                    fileInfo.FileType == EmFileType.DNGJPG ||
                                    fileInfo.FileType == EmFileType.DNGJPGNoCompress) {
                            uint uiTagValue = 0;
                            EmColor emColorInterpretation = EmColor.NOT_FOUND;
                            if (FileIOUtility.getFileTagMarkValue(fileInfo, ref uiTagValue)) {
                                if ((uiTagValue & 2u) != 0) {
                                    emColorInterpretation = EmColor.MONOCHROME;
                                }
                                else {
                                    emColorInterpretation = EmColor.NOT_MONOCHROME;
                                }
                            }

                            switch (clAdjustParam.eRotate) {
                                case Common.ERotate.Dortanex_RL_270:
                                    FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate270FlipNone);
                                    break;
                                case Common.ERotate.Dortanex_RL_180:
                                    FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate180FlipNone);
                                    break;
                                case Common.ERotate.Dortanex_RL_90:
                                    FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate90FlipNone);
                                    break;
                                default:
                                    break;
                            }

                            // サムネイルの作成
                            if (!m_block) {  //[ProcessMajorV15535_PageNo4_1]
                                fileInfo.SaveJpgTiff = true;
                                setThumbnailImage(fileInfo, emColorInterpretation, image);
                            }
                        }
                    }
                    // Reaching here with a null image means either the 48-bit buffer was loaded or
                    // decoding produced nothing.
                    if (image == null) {
                        if (tmpBuffer != null) { 
                            // writeFile_Tiff16 takes image by ref and may set it; the rotation and
                            // thumbnail steps below work on that result. A non-OK return sets -1
                            // but does not stop those steps.
                            if (m_fileIoManager.writeFile_Tiff16(fileInfo, outFileName, tmpBuffer, param, ref image) != EmReturn.OK) {
                                retVal = -1;
                            }
							// The same tag check, rotation and thumbnail as above, now applied to
							// the image produced by the 16-bit writer.
							if(fileInfo.FileType == EmFileType.X3F ||
										fileInfo.FileType == EmFileType.X3I ||
										fileInfo.FileType == EmFileType.DNGJPG ||
										fileInfo.FileType == EmFileType.DNGJPGNoCompress) {
												uint uiTagValue = 0;
												EmColor emColorInterpretation = EmColor.NOT_FOUND;
												if(FileIOUtility.getFileTagMarkValue(fileInfo, ref uiTagValue)) {
														if((uiTagValue & 2u) != 0) {
																emColorInterpretation = EmColor.MONOCHROME;
														} else {
																emColorInterpretation = EmColor.NOT_MONOCHROME;
														}
												}

												switch(clAdjustParam.eRotate) {
														case Common.ERotate.Dortanex_RL_270:
																FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate270FlipNone);
																break;
														case Common.ERotate.Dortanex_RL_180:
																FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate180FlipNone);
																break;
														case Common.ERotate.Dortanex_RL_90:
																FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate90FlipNone);
																break;
														default:
																break;
												}

												// サムネイルの作成
												if(!m_block) {
													fileInfo.SaveJpgTiff = true;
													setThumbnailImage(fileInfo, emColorInterpretation, image);
												}
											}
									}
									else {
										// Neither a decoded image nor a 48-bit buffer is
										// available, so nothing is written.
										retVal = -1;
									}
							}
                    else {
                        // Encoded-image path: the writer gets the possibly rotated image together
                        // with the tag set built above.
                        if (m_fileIoManager.writeFile(fileInfo, outFileName, image, param) != EmReturn.OK) {
                            retVal = -1;
                        }
                    }
                }
                else {
                    retVal = -1;
                }
            }
            catch (DortanexPhotoProException) {
                // DortanexPhotoProException passes through unchanged. Any other exception is turned
                // into one carrying ERROR_CODE_C_14 by throwDortanexException.
                throw;
            }
            catch (Exception sysExp) {
                // retVal is set before the wrapping call so that the finally block logs sErrCode
                // for this failure.
                retVal = -1;
                DortanexPhotoProException.throwDortanexException(sysExp, ref sErrCode);
            }
            finally {
                // This logging also happens while an exception is propagating, because it sits in
                // finally.
                if (retVal != 0) {
                    logOut(sErrCode);
                }
                // The temporary input file is removed on every exit, success or failure, so a
                // later call without an image needs a newly written temporary file.
                if (File.Exists(m_tmpPath + @"/" +
                                Const.TMP_INPUT_NAME)) {
                    File.Delete(m_tmpPath + @"/" +
                                Const.TMP_INPUT_NAME);
                }
            }
            // Reached only when no exception leaves the try block.
            DortanexPhotoProUtility.Log("complete saveImageFile", false);
            return (retVal);
        }

        #endregion

        #region WhiteBalanceの設定

        /// <summary>
        /// Exif White Balance値の設定
        /// </summary>
        /// <param name="fileinfo"></param>
        /// <param name="param"></param>
        /// <param name="ifd"></param>
        private void setWhiteBalanceExif(
             ImageFileInfo fileinfo,
             ClassAdjustmentParameters param,
             Ifd ifd) {
            //--- EXIF ---
            // Exif_WhiteBalance
            ushort exifWB = 0;

            // For X3F with parameters, the Auto preset gives 0 and any other preset gives 1; for
            // other types, or with null parameters, the file's own EXIF white-balance value is
            // copied.
            if (param != null && fileinfo.FileType == EmFileType.X3F) {
                if (param.eWhiteBalancePreset != Common.EWhiteBalancePreset.Auto) {
                    // Manual
                    exifWB = (ushort)1;
                }
            } else {
                exifWB = setWhiteBalanceExifFromFileInfo(fileinfo, ifd);
            }
            // Exif_WhiteBalance
            IfdEntry ent = new IfdEntry();
            // The entry holds one SHORT value and is added to the Ifd that was passed in, which in
            // saveImageFile is the tag set handed to the writers.
            ent.Value.Add(exifWB);
            ent.count = 1;
            ent.valueSize = 0;

            ent.fieldType = EmFieldType.SHORT;
            ent.tagId = (uint)EmTagID.EXIF_WhiteBalance;
            ifd.addEntry(ent);
        }


        /// <summary>
        /// ImageFileInfoよりWhiteBalanceを取得
        /// </summary>
        /// <param name="fileinfo"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        private ushort setWhiteBalanceExifFromFileInfo(
              ImageFileInfo fileinfo,
              Ifd ifd) {
            // Returns 0 unless getTagValue stores a value into exifWB.
            ushort exifWB = 0;
            fileinfo.getTagValue((EmTagID)TagId.EXIF_WhiteBalance, ref exifWB);
            return exifWB;
        }

        #endregion

        /// <summary>
        /// イメージファイルの付加情報設定メソッド
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="tagInfo"></param>
        /// <returns></returns>
        public int setImageHeaderInfo(ImageFileInfo fileInfo, Ifd tagInfo) {
            // setImageHeaderInfo needs both arguments non-null; otherwise it returns -1 without
            // writing anything.
            int retVal = 0;
            string sErrCode = ERROR_CODE_C_14;
            try {
                if (fileInfo != null && tagInfo != null) {
                    // tagInfo is written to the file described by fileInfo; any result other than
                    // OK gives -1.
                    if (m_fileIoManager.writeFileInfo(fileInfo, tagInfo) != EmReturn.OK) {
                        retVal = -1;
                    }
                }
                else {
                    retVal = -1;
                }
            }
            catch (DortanexPhotoProException) {
                throw;
            }
            catch (Exception sysExp) {
                retVal = -1;
                DortanexPhotoProException.throwDortanexException(sysExp, ref sErrCode);
            }
            finally {
                if (retVal != 0) {
                    logOut(sErrCode);
                }
            }
            return (retVal);
        }

        /// <summary>
        /// X3Fファイルに設定されているバージョン情報の取得メソッド
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="sCammodel"></param>
        /// <param name="ulProcessVersion"></param>
        /// <param name="uiX3FileVersion"></param>
        public void checkX3FFileVersion(ImageFileInfo fileInfo, ref string sCammodel, ref ulong ulProcessVersion, ref uint uiX3FileVersion) {

            // A null fileInfo leaves every ref output exactly as the caller passed it, and so does
            // a file type not handled below.
            if (fileInfo != null) {
                if (EmFileType.X3F == fileInfo.FileType) {
                    // Versions below 0x00040000, for example 0x00030002, take the legacy branch;
                    // 0x00040000 and above pack the header's process fields.
                    uiX3FileVersion = fileInfo.version;

                    if (uiX3FileVersion < (0x00040000)) {             // Dortanex Raw Ver 4.0
                        // ---CAMMODEL---
                        bool bProcess = false;
                        // The camera model is looked up in three steps: first the EXIF Model tag,
                        // then a CAMMODEL property entry, and finally an empty string.
                        fileInfo.getTagValue((EmTagID)TagId.EXIF_Model, ref sCammodel);
                        if (sCammodel == null) {
                            foreach (PropertySectionEntry item in fileInfo.Property.entry) {
                                if (item.propName.Equals("CAMMODEL")) {
                                    sCammodel = item.propValue;
                                    bProcess = true;
                                    break;
                                }
                            }
                            if (!bProcess) {
                                sCammodel = "";
                            }
                        }

                        // For legacy files the process version is looked up from the file version,
                        // camera model and firmware version instead of being read from the header.
                        string camfwVer = getCamFWVersion(fileInfo);
                        SelectDllCapabilityData.selectusProcessVersion(uiX3FileVersion, sCammodel, camfwVer, ref ulProcessVersion);
                    }
                    else {                                             // Dortanex Raw Ver 4.0 or later
                        sCammodel = "";

                        // ---ProcessVersion---
                        ulProcessVersion = 0;
                        // Packs the four header parts into 16-bit fields. Example: major 1, minor
                        // 2, revision 3, build 4 give 0x0001000200030004; the fields stay separate
                        // only while each part is below 0x10000.
                        ulProcessVersion = (ulong)fileInfo.FileHeader.processMajorVersion * (0x0001000000000000);   // 48bit shift
                        ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processMinorVersion) * (0x0000000100000000);   // 32bit shift
                        ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processRevision) * (0x0000000000010000);   // 16bit shift
                        ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processBuildVersion);   // not need shift
                    }
                }
                else if (EmFileType.X3I == fileInfo.FileType) {
                    // X3I takes its version from the first entry of x3fDataList, so that list
                    // needs at least one entry; the model is always empty for X3I.
                    uiX3FileVersion = fileInfo.x3fDataList[0].version;
                    sCammodel = "";

                    // ---ProcessVersion---
                    ulProcessVersion = 0;
                    ulProcessVersion = (ulong)fileInfo.FileHeader.processMajorVersion * (0x0001000000000000);   // 48bit shift
                    ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processMinorVersion) * (0x0000000100000000);   // 32bit shift
                    ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processRevision) * (0x0000000000010000);   // 16bit shift
                    ulProcessVersion = ulProcessVersion + (ulong)(fileInfo.FileHeader.processBuildVersion);   // not need shift
                }
                else if (EmFileType.JPG == fileInfo.FileType) {
                    // JPG gets the fixed value 0xFFFF000000000000 instead of a packed version.
                    ulProcessVersion = 0xFFFF000000000000u;
                }
                else if(EmFileType.DNGJPG == fileInfo.FileType || EmFileType.DNGJPGNoCompress == fileInfo.FileType || EmFileType.DNGJPGAppleProRAW == fileInfo.FileType) {
                    // ---ProcessVersion---
                    ulProcessVersion = 0;

                    // DNG variants take the process version from this tag only when it holds
                    // exactly four values; a missing tag or any other count leaves 0.
                    IfdEntry fileTagResolutionEntry = fileInfo.fineIfdEntry(EmTagID.DortanexRaw_FileTagProcessVersion);
                    if (fileTagResolutionEntry != null) {
                        if (4 == fileTagResolutionEntry.Value.Count) {
                            // Packed the same way as the header fields. Example: values 5, 0, 1, 2
                            // give 0x0005000000010002.
                            ulProcessVersion = (ulong)(ushort)fileTagResolutionEntry.Value[0] << 48;
                            ulProcessVersion = ulProcessVersion + ((ulong)(ushort)fileTagResolutionEntry.Value[1] << 32);
                            ulProcessVersion = ulProcessVersion + ((ulong)(ushort)fileTagResolutionEntry.Value[2] << 16);
                            ulProcessVersion = ulProcessVersion + (ushort)fileTagResolutionEntry.Value[3];
                        }
                    }
                }
                else if (EmFileType.TIFF16 == fileInfo.FileType) {
                    // An 8-bit TIFF gets the same value as JPG, and a 16-bit TIFF gets
                    // 0xFFFE000000000000; any other depth leaves ulProcessVersion as the caller
                    // passed it.
                    ushort iBitPerSample = 0;
                    fileInfo.getTagValue((EmTagID)TagId.BitsPerSample, ref iBitPerSample);
                    if (8 == iBitPerSample) {
                        ulProcessVersion = 0xFFFF000000000000u;	// 8 bit
                    }
                    else if (16 == iBitPerSample) {
                        ulProcessVersion = 0xFFFE000000000000u;	// 16 bit
                    }

                }
            }
        }

        /// <summary>
        /// 画像調整パラメータのファイルへの書き込みメソッド
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="clsAdjustmentParameters"></param>
        /// <returns></returns>
        public int setX3FAdjustmentParameters(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters) {
            int retVal = 0;
            string sErrCode = ERROR_CODE_C_14;
            Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustmentParameters;
            Ifd tagInfo = null;
            try {
                if (fileInfo != null) {
                    stAdjustmentParameters = new Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat();
                    tagInfo = new Ifd();

                    // The legacy path here is taken by any type except X3I whose version is below
                    // 0x00040000, while saveX3FAdjustmentParametersMain requires X3F as well.
                    if (fileInfo.version < 0x00040000 && fileInfo.FileType != EmFileType.X3I) {		                // Dortanex Raw Ver < 4.0
                        // Legacy path: the parameter class is first converted into the float
                        // struct, and that struct is then turned into tagInfo.
                        SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustmentParameters);
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecific(fileInfo, stAdjustmentParameters, ref tagInfo);
                    }
                    else {                                                                                  // Dortanex Raw Ver 4.0 or later
                        // fileInfo is passed by ref, so this routine may replace it, and
                        // writeFileInfo below uses whatever it leaves behind.
                        SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref fileInfo, clsAdjustmentParameters, ref tagInfo, m_fileIoManager);
                    }

                    // This method has no read-only check; the result of writeFileInfo alone
                    // decides between 0 and -1.
                    if (m_fileIoManager.writeFileInfo(fileInfo, tagInfo) != EmReturn.OK) {
                        retVal = -1;
                    }
                }
                else {
                    retVal = -1;
                }
            }
            catch (DortanexPhotoProException) {
                throw;
            }
            catch (Exception sysExp) {
                retVal = -1;
                DortanexPhotoProException.throwDortanexException(sysExp, ref sErrCode);
            }
            finally {
                if (retVal != 0) {
                    logOut(sErrCode);
                }
            }
            return (retVal);
        }

		/// <summary>
		/// 保存処理の結果（0：成功、-1：失敗）
		/// </summary>
		[ThreadStatic]
		private static int s_iSaveMainResult;

		/// <summary>
		/// 画像調整パラメータのファイルへの書き込みメソッド
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="clsAdjustmentParameters"></param>
		/// <returns></returns>
		public int saveX3FAdjustmentParametersBatch(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters) {
			int retVal = 0;

		
			// Failures in the main routine reach the caller as its result or as exceptions.
			saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);
			// s_iSaveMainResult is per thread, so reading it right after the call on the same
			// thread gives the value that call stored in its finally block; if the call throws,
			// this line is not reached.
			retVal = s_iSaveMainResult;

			return retVal;
		}

		/// <summary>
		/// 画像調整パラメータのファイルへの書き込みメソッド
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="clsAdjustmentParameters"></param>
		/// <returns></returns>
		private int saveX3FAdjustmentParametersRealtime(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters) {
			int retVal = 0;

			// The masks keep bit 28 of ulFieldPresents0 and bits 0-17 and 24-29 of
			// ulFieldPresents1.
			uint fieldPresents0 = clsAdjustmentParameters.ulFieldPresents0 & 0x10000000u;
			uint fieldPresents1 = clsAdjustmentParameters.ulFieldPresents1 & 0x3F03FFFFu;

			// On uint values, "1 > x" means x is 0. Example: 0x00000001 and 0x00040000 both mask
			// to 0, so the method returns without writing.
			if(1 > fieldPresents0 && 1 > fieldPresents1) {
				return retVal;
			}

			saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);

			// Returns 0 on every path; the main routine's own outcome is kept only in
			// s_iSaveMainResult.
			return retVal;
		}

		/// <summary>
		/// 画像調整パラメータのファイルへの書き込みメソッド
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="clsAdjustmentParameters"></param>
		public void saveX3FAdjustmentParametersMain(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters) {

			Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat stAdjustmentParameters;
			Ifd tagInfo = null;
			int retVal = 0;
			string sErrCode = ERROR_CODE_C_14;
			try {
				if(fileInfo != null) {
					stAdjustmentParameters = new Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParametersFloat();
					tagInfo = new Ifd();

					// Only X3F below 0x00040000 takes the legacy path; every other type and
					// version goes through the Raw routine.
					if(fileInfo.FileType == EmFileType.X3F && fileInfo.version < 0x00040000) {     // Dortanex Raw Ver < 4.0
						SetAdjustmentParametersUI.AdjustmentParametersStrucClassDataTotFloatData(clsAdjustmentParameters, ref stAdjustmentParameters);
						SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecific(fileInfo, stAdjustmentParameters, ref tagInfo);
					} else {                                                                                  // Dortanex Raw Ver 4.0 or later
						SetAdjustmentParametersFileIO.AdjustmentParametersStructDataToClassDataSpecificRaw(ref fileInfo, clsAdjustmentParameters, ref tagInfo, m_fileIoManager);
                    }

                    // 書き込み不可の場合スキップ
                    FileAttributes attr = File.GetAttributes(fileInfo.FileName);
                    // The read-only check comes after tagInfo is built. Returning here leaves
                    // retVal at 0, so finally stores 0 and nothing is written. File.GetAttributes
                    // throws when the file is missing, which lands in the general catch.
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                        return;
                    }

                    if(m_fileIoManager.writeFileInfo(fileInfo, tagInfo) != EmReturn.OK) {
						retVal = -1;
					}

				}
				else {
					// A null fileInfo stores -1 in s_iSaveMainResult through the finally block.
					retVal = -1;
				}
			}
			catch(DortanexPhotoProException) {
				// When a DortanexPhotoProException passes through here, retVal is still 0, so the
				// finally block stores 0.
				throw;
			}
			catch(Exception sysExp) {
				retVal = -1;
				DortanexPhotoProException.throwDortanexException(sysExp, ref sErrCode);
			}
			finally {
				if(retVal != 0) {
					logOut(sErrCode);
				}
				// Stored on every exit, including the read-only return and exceptions, and kept
				// separately for each thread.
				s_iSaveMainResult = retVal;
			}

		}

		/// <summary>
		/// 画像調整パラメータのファイルへの書き込みメソッド
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="clsAdjustmentParameters"></param>
		/// <returns></returns>
		public int setX3FAdjustmentParametersBatch(ImageFileInfo fileInfo, ClassAdjustmentParameters clsAdjustmentParameters, List<Dortanex.PhotoPro.Common.EAdjustmentParameters> updataAdjust) {
			int retVal = 0;
			string sErrCode = ERROR_CODE_C_14;
			try {
				if(fileInfo != null) {

					// The return value does not read s_iSaveMainResult, so it stays 0 whenever
					// fileInfo is non-null and no exception escapes, even if the main routine's
					// write failed.
					saveX3FAdjustmentParametersMain(fileInfo, clsAdjustmentParameters);
				}
				else {
					retVal = -1;
				}
			}
			catch(DortanexPhotoProException) {
				throw;
			}
			catch(Exception sysExp) {
				retVal = -1;
				DortanexPhotoProException.throwDortanexException(sysExp, ref sErrCode);
			}
			finally {
				if(retVal != 0) {
					logOut(sErrCode);
				}
			}
			return (retVal);
		}

        /// <summary>
        /// HEIF/DNGファイルからの調整パラメータ取得処理
        /// </summary>
        /// <param name="_fileInfo"></param>
        /// <param name="uiImageDataType">呼び出しDLLメジャーバージョン</param>
        /// <param name="clAdjustParam"></param>
        public void fillAdjustParamFromFileInfo(ImageFileInfo _fileInfo, uint uiImageDataType, ref ClassAdjustmentParameters clAdjustParam) {
            // DNG,HEIFからの取扱を処理する
            if (_fileInfo.FileType == EmFileType.DNGJPG || _fileInfo.FileType == EmFileType.DNGJPGNoCompress || _fileInfo.FileType == EmFileType.DNGJPGAppleProRAW) {
                // The three DNG variants go to the DNG routine; every other type, JPG and TIFF16
                // included, goes to the X3F routine. _fileInfo must be non-null, since its
                // FileType is read first.
                fillAdjustParamFromFileInfoDNGProcess6(_fileInfo, uiImageDataType, ref clAdjustParam);
            }
            else {
                fillAdjustParamFromFileInfoX3F(_fileInfo, uiImageDataType, ref clAdjustParam);
            }
        }
    }
}
