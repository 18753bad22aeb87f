/*
 * Reads image-adjustment settings from an image file's tag entries into a
 * StructAdjustmentParametersFloat, and provides helpers that write single values back as IFD
 * entries. The public entry point sets the header fields and the process mode for every file, then
 * routes by version and file type. Version 0x00040000 or later, or any SIRF file, goes to the V4
 * methods. Older DNG, ARW and SR2 files go to the DNG reader, and the rest to the V3 reader here.
 * The V3 reader pulls most values through FileIOToStructFloatData, which converts the supported
 * field types to float and falls back to the value already in the struct, so defaults must be in
 * the struct before the call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        public SetAdjustmentParametersFileIO()
        {

        }

        ~SetAdjustmentParametersFileIO()
        {
        }

        /// <summary>
        /// Stores a float under tagHead and records it in ifd. If setTagValue succeeds, the entry
        /// fineIfdEntry finds for tagHead is added to ifd. Otherwise a new single-value fieldType11
        /// entry is built, and that same object is added to both imageFileInfo and ifd.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, UInt32 tagHead, float value, ref Ifd ifd)
        {
            if (EmReturn.SUCCESS == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                IfdEntry ifdEntry = new IfdEntry();
                ifdEntry.count = 1;
                ifdEntry.fieldType = EmFieldType.fieldType11;
                ifdEntry.tagId = tagHead;
                ifdEntry.Value.Add(value);
                imageFileInfo.addIfdEntry(ifdEntry);
                ifd.addEntry(ifdEntry);
            }
        }

        /// <summary>
        /// Same pattern as the float overload, but a new entry is a single-value fieldType4 entry,
        /// the type FileIOToStructFloatData reads back as a uint.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, UInt32 tagHead, UInt32 value, ref Ifd ifd)
        {
            if (EmReturn.SUCCESS == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                IfdEntry ifdEntry = new IfdEntry();
                ifdEntry.count = 1;
                ifdEntry.fieldType = EmFieldType.fieldType4;
                ifdEntry.tagId = tagHead;
                ifdEntry.Value.Add(value);
                imageFileInfo.addIfdEntry(ifdEntry);
                ifd.addEntry(ifdEntry);
            }

        }

        /// <summary>
        /// String overload: a new entry is fieldType2 with count set to the string's character
        /// count, e.g. "Auto" gives count 4, and the whole string is stored as its one Value item.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, UInt32 tagHead, string value, ref Ifd ifd)
        {
            int		iStrLength;        

            if (EmReturn.SUCCESS == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                iStrLength = value.Length;

                IfdEntry ifdEntry = new IfdEntry();
                ifdEntry.count = iStrLength;
                ifdEntry.fieldType = EmFieldType.fieldType2;
                ifdEntry.tagId = tagHead;
                ifdEntry.Value.Add(value);
                imageFileInfo.addIfdEntry(ifdEntry);
                ifd.addEntry(ifdEntry);
            }
        }


        /// <summary>
        /// Turns a step index into a fraction through an 11-entry table: 0 through 10 give 0.0
        /// through 1.0 in steps of 0.1, e.g. 5 gives 0.5.
        /// </summary>
        private static float getFringeStep(int value)
        {
            float[] s_step = new float[11]{0f,0.1f,0.2f,0.3f,0.4f,0.5f,0.6f,0.7f,0.8f,0.9f,1.0f};

            return s_step[value];
        }

        /// <summary>
        /// Reads one tag as a float whatever its stored field type. fInitValue comes back unchanged
        /// when the tag has no entry, when a typed getTagValue call fails, or for an unhandled
        /// field type. Callers pass the struct's current value so a file without the tag keeps it.
        /// </summary>
        private static float FileIOToStructFloatData(ImageFileInfo imagefileinfo, EmTagID tagId, float fInitValue = 0.0f)
        {
        	float				fReturnVal = fInitValue;

            IfdEntry ifdEntry = imagefileinfo.fineIfdEntry(tagId);
            if (null == ifdEntry)
            {
                return fReturnVal;
            }

            // Field types 2 and 13 are read as text and parsed, and types 4 and 11 go through
            // typed getTagValue calls. The rest are taken straight from the entry's Value list by
            // casting its first one or two items.
            switch (ifdEntry.fieldType)
            {
            case EmFieldType.fieldType2:
            case EmFieldType.fieldType13:
                string stirngValue = null;
                if (imagefileinfo.getTagValue(tagId, ref stirngValue) == EmReturn.SUCCESS)
                {
                    DortanexPhotoProUtility.floatParse(stirngValue, ref fReturnVal);
                }
                break;

		    case EmFieldType.fieldType4:
                uint longValue = default;
                if (imagefileinfo.getTagValue(tagId, ref longValue) == EmReturn.SUCCESS)
                {
                    // A uint converts to float exactly only up to 2^24; larger values are rounded
                    // to the nearest float.
                    fReturnVal = longValue;
                }
                break;

		    case EmFieldType.fieldType11:
                float fValue = default;
                if (imagefileinfo.getTagValue(tagId, ref fValue) == EmReturn.SUCCESS)
                {
                    fReturnVal = fValue;
                }
                break;

            // A two-item entry is read as numerator over denominator, e.g. Value [28, 10] gives
            // 2.8. The division is done in float, so a zero denominator yields Infinity or NaN
            // instead of throwing.
            case EmFieldType.fieldType5:
                uint l_denominator = (uint)ifdEntry.Value[1];
                fReturnVal = ((uint)ifdEntry.Value[0] / (float)l_denominator);
                break;

            // Signed form of the ratio above, e.g. [-3, 10] gives -0.3.
            case EmFieldType.fieldType10:
                int l_denominator2 = (int)ifdEntry.Value[1];
                fReturnVal = ((int)ifdEntry.Value[0] / (float)l_denominator2);
				break;

            // The 16-bit and 8-bit types use only Value[0]; any further items are ignored.
            case EmFieldType.fieldType8:
                fReturnVal = (short)ifdEntry.Value[0];
				break;

			case EmFieldType.fieldType3:
                fReturnVal = (ushort)ifdEntry.Value[0];
				break;

            case EmFieldType.fieldType1:
                fReturnVal = (byte)ifdEntry.Value[0];
                break;   

	        default:
			    // An unhandled field type stops debug builds; release builds return fInitValue.
			    Debug.Assert(false);
			    break;
            }

            return fReturnVal;
        }

        /// <summary>
        /// Reads a four-value rectangle tag. Only a fieldType3 entry with exactly four items fills
        /// left, top, right and bottom, in that order. A missing tag, a different count or any
        /// other field type returns a default-constructed stRECT.
        /// </summary>
        private static stRECT FileIOToStructRectData(ImageFileInfo imagefileinfo, EmTagID tagId)
        {
            stRECT stReturnVal = new stRECT();

            IfdEntry ifdEntry = imagefileinfo.fineIfdEntry(tagId);
            if (null == ifdEntry)
            {
                return stReturnVal;
            }

            switch (ifdEntry.fieldType)
            {
		        case EmFieldType.fieldType3:
                    if( 4 == ifdEntry.Value.Count)
                    {
                        stReturnVal.left	= (ushort)ifdEntry.Value[0];
                        stReturnVal.top		= (ushort)ifdEntry.Value[1];
                        stReturnVal.right	= (ushort)ifdEntry.Value[2];
                        stReturnVal.bottom	= (ushort)ifdEntry.Value[3];
                    }
                    break;
			
		        case EmFieldType.fieldType1:
                    break;

		        case EmFieldType.fieldType2:
                    break;

		        case EmFieldType.fieldType4:
                    break;

		        case EmFieldType.fieldType5:
                    break;

		        case EmFieldType.fieldType6:
                    break;

		        case EmFieldType.fieldType7:
                    break;

		        case EmFieldType.fieldType8:
                    break;

		        case EmFieldType.fieldType9:
                    break;

		        case EmFieldType.fieldType10:
                    break;

		        case EmFieldType.fieldType11:
                    break;

		        case EmFieldType.fieldType12:
                    break;

		        case EmFieldType.fieldType13:
                    break;

		        default:
			        break;
            }

            return stReturnVal;
        }

        /// <summary>
        /// Fills stAdjustment from IfParam.cFileInfo. The version, size, rotation and process mode
        /// are set here for every file. The remaining fields come from one reader chosen by version
        /// and file type, or from the V4 common method followed by one V4 reader.
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatData(AdjustmentParametersIF IfParam,
	                                    ref StructAdjustmentParametersFloat	stAdjustment)
        {
            uint pFieldMarkData = default;

	        stAdjustment.uiX3FileVersion = IfParam.cFileInfo.version;
	        // Width and height are reset to 0 here instead of being read from the file.
	        stAdjustment.usWidth = 0;
	        stAdjustment.usHeight =  0;

            // pFieldMarkData starts at 0, so eRotate is 0 unless this read sets a value.
            IfParam.cFileInfo.getTagValue((EmTagID)0x01000002u, ref pFieldMarkData);
            stAdjustment.eRotate = (float)pFieldMarkData;

	        // Reset so the process-mode check below does not start from the rotation value.
	        pFieldMarkData = 0;

	        // eProcessMode stays 0 when getFileTagMarkValue returns false. When it returns true,
	        // the mode always becomes MASUMI or KIASOBI.
	        stAdjustment.eProcessMode = 0;

	        if (FileIOUtility.getFileTagMarkValue( IfParam.cFileInfo, ref pFieldMarkData ))
	        {
                // The bit with mask 2 selects MASUMI, but only for X3F, SIRF, DNG, SR2 and ARW
                // files. For example, a mark of 3 on an X3F file gives MASUMI, while a mark of 1
                // gives KIASOBI for any file type.
                if((pFieldMarkData & 2u) == 2u)
	            {
		            if( IfParam.cFileInfo.FileType == EmFileType.FileTypeX3F || 
		                IfParam.cFileInfo.FileType == EmFileType.FileTypeSIRF || 
		                IfParam.cFileInfo.FileType == EmFileType.FileTypeDNG || 
		                IfParam.cFileInfo.FileType == EmFileType.FileTypeSR2 ||
                        IfParam.cFileInfo.FileType == EmFileType.FileTypeARW )
			        {
				        stAdjustment.eProcessMode = (float)ProcessMode.PROCESS_MASUMI;
			        }
			        else
			        {
				        stAdjustment.eProcessMode  = (float)ProcessMode.PROCESS_KIASOBI;
			        }
	            }
		        else
		        {
			        stAdjustment.eProcessMode  = (float)ProcessMode.PROCESS_KIASOBI;
		        }
	        }

            // Version 0x00040000 or higher, or any SIRF file whatever its version, takes the V4
            // path. For example, version 0x00030002 on an X3F file falls through to the V3 reader.
            if (0x00040000u <= stAdjustment.uiX3FileVersion || IfParam.cFileInfo.FileType == EmFileType.FileTypeSIRF)
            {
                // The V4 common fields are read first, before either the SPPA reader or the header
                // reader runs.
                AdjustmentParametersFileIOToStructFloatDataV4Common(IfParam.cFileInfo, ref stAdjustment);
                // As soon as an entry's Type compares equal to "SPPA", the SPPA reader runs and
                // the method returns. The header reader below therefore runs only when no such
                // entry exists.
                foreach (DirectorySectionEntry entry in IfParam.cFileInfo.Directory.entry)
                {
                    if (entry.Type.CompareTo("SPPA") == 0)
                    {
                        AdjustmentParametersFileIOToStructFloatDataV4FromSppa(IfParam, ref stAdjustment);
                        return;
                    }
                }
                AdjustmentParametersFileIOToStructFloatDataV4FromHeader(IfParam.cFileInfo, ref stAdjustment);
            }
            else
            {
                if (IfParam.cFileInfo.FileType == EmFileType.FileTypeDNG || IfParam.cFileInfo.FileType == EmFileType.FileTypeARW || IfParam.cFileInfo.FileType == EmFileType.FileTypeSR2)
                {
                    // Older DNG, ARW and SR2 files use the DNG reader, called with true as its
                    // last argument.
                    AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustment, true);
                }
                else
                {
                    // Every other older file uses the V3 reader below, which sets the version,
                    // size and rotation again itself.
                    AdjustmentParametersFileIOToStructFloatDataV3(IfParam.cFileInfo, ref stAdjustment);
                }
            }
        }


        /// <summary>
        /// Reads V3 tags into stAdjustment. Most numeric fields use the struct's current value as
        /// their fallback, so missing tags keep what the caller set. The noise fields fall back to
        /// 0.5 instead, and the sensor, white balance and color modes are decoded from text tags.
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatDataV3(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat	stAdjustment)
        {
            uint pFieldMarkData = 0;
            string pFieldMarkAsciiData = null;

	        stAdjustment.uiX3FileVersion = imageFileInfo.version;
	        stAdjustment.usWidth = 0;
	        stAdjustment.usHeight =  0;

	        imageFileInfo.getTagValue((EmTagID)0x01000002u, ref pFieldMarkData);
	        stAdjustment.eRotate = (float)pFieldMarkData;

            imageFileInfo.getTagValue((EmTagID)0x00100110u, ref stAdjustment.pCamfileData);
            pFieldMarkAsciiData = null;
            imageFileInfo.getTagValue((EmTagID)0x00100054u, ref pFieldMarkAsciiData);
            // Only the exact texts F23, F20, F13 and F7 set eSensorModel, to the number after the
            // F; null or any other text gives 0.
            if (null != pFieldMarkAsciiData)
            {
                if ("F23" == pFieldMarkAsciiData)
                {
                    stAdjustment.eSensorModel = 23;
                }
                else if ("F20" == pFieldMarkAsciiData)
                {
                    stAdjustment.eSensorModel = 20;
                }
                else if ("F13" == pFieldMarkAsciiData)
                {
                    stAdjustment.eSensorModel = 13;
                }
                else if ("F7" == pFieldMarkAsciiData)
                {
                    stAdjustment.eSensorModel = 7;
                }
                else
                {
                    stAdjustment.eSensorModel = 0;
                }
            }
            else
            {
                stAdjustment.eSensorModel = 0;
            }

            stAdjustment.ulIsoSpeed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00108827u, stAdjustment.ulIsoSpeed);

            stAdjustment.urFocalLength = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0010920Au, stAdjustment.urFocalLength);
            stAdjustment.urFNumber = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0010829Du, stAdjustment.urFNumber);
            // Shutter speed comes from getShutterValueFloat rather than the generic reader and
            // gets no fallback argument.
            stAdjustment.urShutterSpeed = getShutterValueFloat(imageFileInfo);
            stAdjustment.urObjectDistance = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00029206u, stAdjustment.urObjectDistance );

            stAdjustment.srExposureCamera = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x00109204u, stAdjustment.srExposureCamera );

            pFieldMarkAsciiData = null;
            imageFileInfo.getTagValue((EmTagID)0x00109209u, ref pFieldMarkAsciiData);
            // Only the exact text OFF clears usFlash. A null result or any other text, including
            // lowercase "off", sets it to 1, because string == is an ordinal, case-sensitive
            // comparison.
            if ("OFF" == pFieldMarkAsciiData)
            {
                stAdjustment.usFlash = 0;
            }
            else
            {
                stAdjustment.usFlash = 1;
            }
			
			stAdjustment.srExposureColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000001u, stAdjustment.srExposureColor );

			stAdjustment.srContrastColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000002u, stAdjustment.srContrastColor );

			stAdjustment.srShadowColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000003u, stAdjustment.srShadowColor );

			stAdjustment.srHighlightColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000004u, stAdjustment.srHighlightColor );

			stAdjustment.srSaturationColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000005u, stAdjustment.srSaturationColor );

			stAdjustment.srSharpnessColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000006u, stAdjustment.srSharpnessColor );

			stAdjustment.srX3FillLightColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200000Au, stAdjustment.srX3FillLightColor );

		    // Read only when the entry exists; otherwise srHighlightCorrection keeps its current
		    // value.
		    IfdEntry ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x0200000Fu);
            if (null != ifdEntry)
            {
                stAdjustment.srHighlightCorrection = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200000Fu, stAdjustment.srHighlightCorrection);
            }

			stAdjustment.srExposureMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Eu, stAdjustment.srExposureMonochrome );

			stAdjustment.srContrastMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Fu, stAdjustment.srContrastMonochrome );

			stAdjustment.srShadowMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000020u, stAdjustment.srShadowMonochrome );

			stAdjustment.srHighlightMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000021u, stAdjustment.srHighlightMonochrome );

			stAdjustment.srSharpnessMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000022u, stAdjustment.srSharpnessMonochrome );

			stAdjustment.srX3FillLightMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000023u, stAdjustment.srX3FillLightMonochrome );

			stAdjustment.usColorAdjustRed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000007u, stAdjustment.usColorAdjustRed );
            // A red gain of 0, whether read from the file or left in the struct when the tag is
            // missing, becomes 1.0. The green and blue checks below do the same, so no
            // color-adjust channel ends at 0.
            if (stAdjustment.usColorAdjustRed == 0)
            {
                stAdjustment.usColorAdjustRed = 1.0f;
            }

			stAdjustment.usColorAdjustGreen = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000008u, stAdjustment.usColorAdjustGreen );
            if (stAdjustment.usColorAdjustGreen == 0)
            {
                stAdjustment.usColorAdjustGreen = 1.0f;
            }

			stAdjustment.usColorAdjustBlue = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000009u, stAdjustment.usColorAdjustBlue );
            if (stAdjustment.usColorAdjustBlue == 0)
            {
                stAdjustment.usColorAdjustBlue = 1.0f;
            }

	        // Preset to 0, which a null text leaves in place. Daylight and Sunlight both map to 2,
	        // unlisted text also gives 0, and matching is exact and case-sensitive.
	        stAdjustment.eWhiteBalancePreset = 0;
	        pFieldMarkAsciiData = null;
	        imageFileInfo.getTagValue((EmTagID)0x01000003u, ref pFieldMarkAsciiData);
	        if (pFieldMarkAsciiData == null) {
	        }
	        else if("Daylight" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 2;
	        }
	        else if ("Sunlight" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 2;
	        }
	        else if ("Shade" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 3;
	        }
	        else if ("Overcast" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 4;
	        }
	        else if ("Incandescent" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 5;
	        }
	        else if ("Fluorescent" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 6;
	        }
	        else if ("Flash" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 7;
	        }
	        else if ("Auto" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 1;
	        }
	        else if ("Monochrome" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eWhiteBalancePreset = 9;
	        }
	        else if ("Custom" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eWhiteBalancePreset = 8;
	        }
	        else if ("ColorTemp" == pFieldMarkAsciiData)
	        {
				stAdjustment.eWhiteBalancePreset = 11;
	        }
            else if ("Auto(Natural)" == pFieldMarkAsciiData)
            {
                stAdjustment.eWhiteBalancePreset = 10;
            }
	        else
            {
	            stAdjustment.eWhiteBalancePreset = 0;
            }


	        pFieldMarkAsciiData = null;
	        imageFileInfo.getTagValue((EmTagID)0x01000004u, ref pFieldMarkAsciiData);
            // Null, empty and unknown text all give eColorMode 0, but unknown text also trips
            // Debug.Assert in debug builds. FCGreen and ForestGreen both map to 10.
            if (null == pFieldMarkAsciiData) {
		        stAdjustment.eColorMode = 0;
	        }
	        else if ("Standard" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 3;
	        }
	        else if ("Vivid" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 4;
	        }
	        else if ("Neutral" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 5;
	        }
	        else if ("Portrait" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 6;
	        }
	        else if ("Landscape" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 7;
	        }
	        else if ("FCBlue" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 8;
	        }
	        else if ("Cinematic" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 12;
	        }
	        else if ("SunsetRed" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 9;
	        }
	        else if ("FCGreen" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 10;
	        }
	        else if ("ForestGreen" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 10;
	        }
	        else if ("FCYellow" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 11;
	        }
            else if ("" == pFieldMarkAsciiData)
	        {
		        stAdjustment.eColorMode = 0;
	        }
	        else
	        {
				Debug.Assert(false);
		        stAdjustment.eColorMode = 0;
	        }

            // Unlike the fields above, each noise setting falls back to 0.5 when its entry is
            // missing, instead of keeping the struct's value. An existing entry that cannot be
            // read still keeps the struct's value.
            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x0200000Cu);
            if (null != ifdEntry)
			{
				stAdjustment.srChromaNoiseColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200000Cu, stAdjustment.srChromaNoiseColor );
			}
	        else
	    	{
		        stAdjustment.srChromaNoiseColor = 0.5f;
			}
		
            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x0200000Du);
            if (null != ifdEntry)
			{
				stAdjustment.srLumaNoiseColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200000Du , stAdjustment.srLumaNoiseColor );
			}
	        else
	    	{
		        stAdjustment.srLumaNoiseColor = 0.5f;
			}

            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x02000017u);
            if (null != ifdEntry)
			{
				stAdjustment.srBandingNoiseColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000017u , stAdjustment.srBandingNoiseColor );
			}
	        else
	    	{
		        stAdjustment.srBandingNoiseColor = 0.5f;
			}

            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x0200002Cu);
            if (null != ifdEntry)
            {
                stAdjustment.srResidualColor = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200002Cu, stAdjustment.srResidualColor);
            }
            else
            {
                stAdjustment.srResidualColor = 0.5f;
            }

            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x02000024u);
            if (null != ifdEntry)
            {
                stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000024u, stAdjustment.srLumaNoiseMonochrome);
            }
            else
            {
                stAdjustment.srLumaNoiseMonochrome = 0.5f;
            }

            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x02000025u);
            if (null != ifdEntry)
            {
                stAdjustment.srBandingNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000025u, stAdjustment.srBandingNoiseMonochrome);
            }
            else
            {
                stAdjustment.srBandingNoiseMonochrome = 0.5f;
            }

            ifdEntry = imageFileInfo.fineIfdEntry((EmTagID)0x0200002Cu);
            if (null != ifdEntry)
            {
                stAdjustment.srResidualMonochrome = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200002Cu, stAdjustment.srResidualMonochrome);
            }
            else
            {
                stAdjustment.srResidualMonochrome = 0.5f;
            }

            // The switch tag is read as a float starting at 0, so unless the read sets a nonzero
            // value, eColorAberrationSwitch is 0. A nonzero switch then picks NORMAL when tag
            // 0x02000014u reads as 0, and STRONG otherwise.
            float pFieldMarkDataTemp = 0;
            imageFileInfo.getTagValue((EmTagID)0x02000011u, ref pFieldMarkDataTemp);
            if (0 == pFieldMarkDataTemp)
            {
                stAdjustment.eColorAberrationSwitch = 0;
            }
            else
            {
                float pProfileNumOr = 0;
                imageFileInfo.getTagValue((EmTagID)0x02000014u, ref pProfileNumOr);
                if (0 == pProfileNumOr)
                {
                    stAdjustment.eColorAberrationSwitch = (float)DefectCorrectionGain.DEFECTCORRECTIONGAIN_NORMAL;
                }
                else
                {
                    stAdjustment.eColorAberrationSwitch = (float)DefectCorrectionGain.DEFECTCORRECTIONGAIN_STRONG;
                }
            }
			// The profile and the red and blue amounts are read whatever the switch value is.
			stAdjustment.srColorAberrationProfile = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000010u, stAdjustment.srColorAberrationProfile );
			stAdjustment.srColorAberrationRed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000012u, stAdjustment.srColorAberrationRed );
			stAdjustment.srColorAberrationBlue = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000013u, stAdjustment.srColorAberrationBlue );

	        // Reset before reuse, so unless the read sets a nonzero value, the block below is
	        // skipped and the defringe fields keep their current values.
	        pFieldMarkData = 0;
            imageFileInfo.getTagValue((EmTagID)0x02000015u, ref pFieldMarkData);			// DefringeControl

	        if( pFieldMarkData != 0 )
	        {
                // The uint read holds a float's bit pattern. Reinterpreting its bytes as float and
                // truncating to uint gives the packed integer whose bits are decoded below.
                pFieldMarkData = (uint)BitConverter.ToSingle(BitConverter.GetBytes(pFieldMarkData), 0);
                // Bits are decoded as: 24-27 mode, 16-23 hue, 8-11 range step, 1-4 fuzziness step.
                // For example, packed 0x01200506 gives mode 1, hue 0x20 (32), range
                // getFringeStep(5) = 0.5 and fuzziness getFringeStep(3) = 0.3.
                uint uiGreenDefringeMode = (pFieldMarkData >> 24) & 0x0F;
                uint pFieldMarkDataB = 0;
		        // The magenta value is read only when the green value is nonzero, and it is
		        // decoded with the same layout. Because it starts at 0, it decodes to mode 0, hue
		        // 0 and both steps 0 unless the read sets it.
		        imageFileInfo.getTagValue((EmTagID)0x02000016u, ref pFieldMarkDataB);			// DefringeControl

                pFieldMarkDataB = (uint)BitConverter.ToSingle(BitConverter.GetBytes(pFieldMarkDataB), 0);
                uint uiMagentaDefringeMode = (pFieldMarkDataB >> 24) & 0x0F;

		        // eDefringeSwitch is a sum of flags: 1 when the green mode is nonzero and 2 when
		        // the magenta mode is. Both give 3, and neither gives 0.
		        stAdjustment.eDefringeSwitch = 0;
		        if( 0 != uiGreenDefringeMode )
		        {
			        stAdjustment.eDefringeSwitch += 1;
		        }

		        if( 0 != uiMagentaDefringeMode )
		        {
			        stAdjustment.eDefringeSwitch += 2;
		        }

		        stAdjustment.ssDefringeGreenHue = ((pFieldMarkData >> 16) & 0xFF);
		        stAdjustment.srDefringeGreenRange = getFringeStep(((int)pFieldMarkData >> 8) & 0x0F);
		        stAdjustment.srDefringeGreenFuzziness = getFringeStep(((int)pFieldMarkData >> 1) & 0x0F);

		        stAdjustment.ssDefringeMagentaHue = ((pFieldMarkDataB >> 16) & 0xFF);
		        stAdjustment.srDefringeMagentaRange = getFringeStep(((int)pFieldMarkDataB >> 8) & 0x0F);
		        stAdjustment.srDefringeMagentaFuzziness = getFringeStep(((int)pFieldMarkDataB >> 1) & 0x0F);
	        }

            // The color mixing values are read only when their entries exist; missing ones keep
            // the struct's values.
            if (null != imageFileInfo.fineIfdEntry((EmTagID)0x02000018u))
	        {
		        stAdjustment.usColorMixingRed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000018u, stAdjustment.usColorMixingRed );
	        }

            if (null != imageFileInfo.fineIfdEntry((EmTagID)0x02000019u))
	        {
		        stAdjustment.usColorMixingGreen = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000019u, stAdjustment.usColorMixingGreen );
	        }

            if (null != imageFileInfo.fineIfdEntry((EmTagID)0x0200001Au))
	        {
		        stAdjustment.usColorMixingBlue = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Au, stAdjustment.usColorMixingBlue );
	        }

	        // usFilmGrainSwitch always goes through the generic reader. Size and roughness are
	        // read with fallback 0 and applied only when greater than 0, so a missing, zero or
	        // negative value keeps the struct's current setting.
	        stAdjustment.usFilmGrainSwitch = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Du, stAdjustment.usFilmGrainSwitch );
	        if (null != imageFileInfo.fineIfdEntry((EmTagID)0x0200001Bu))
	        {
                var _srFilmGrainSize = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Bu, 0);
                if (_srFilmGrainSize > 0)
                {
                    stAdjustment.srFilmGrainSize = _srFilmGrainSize;
                }
            }
            if (null != imageFileInfo.fineIfdEntry((EmTagID)0x0200001Cu))
	        {
                var _srFilmGrainRoughness = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200001Cu, 0);
                if (_srFilmGrainRoughness > 0)
                {
                    stAdjustment.srFilmGrainRoughness = _srFilmGrainRoughness;
                }

            }

	        // The vignetting switch, midpoint and amount keep the struct's values when their tags
	        // are missing.
	        stAdjustment.usVignettingEffectSwitch = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200002Bu, stAdjustment.usVignettingEffectSwitch );
	        stAdjustment.srVignettingEffectMidpoint = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x0200002Au, stAdjustment.srVignettingEffectMidpoint );
	        stAdjustment.srVignettingEffectAmount = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000029u, stAdjustment.srVignettingEffectAmount );

            stAdjustment.usMonochromeToneRed = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000026u, stAdjustment.usMonochromeToneRed);
            // As with the color-adjust gains, a monochrome tone channel of 0 becomes 1.0.
            if (stAdjustment.usMonochromeToneRed == 0)
            {
                stAdjustment.usMonochromeToneRed = 1.0f;
            }

            stAdjustment.usMonochromeToneGreen = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000027u, stAdjustment.usMonochromeToneGreen);
            if (stAdjustment.usMonochromeToneGreen == 0)
            {
                stAdjustment.usMonochromeToneGreen = 1.0f;
            }

            stAdjustment.usMonochromeToneBlue = FileIOToStructFloatData(imageFileInfo, (EmTagID)0x02000028u, stAdjustment.usMonochromeToneBlue);
            if (stAdjustment.usMonochromeToneBlue == 0)
            {
                stAdjustment.usMonochromeToneBlue = 1.0f;
            }


            // The preset starts as custom. It is replaced by the preset of the first
            // MONOTONE_DISP_DATAS entry whose color roundValueCompareTo accepts against the three
            // tone channels, with 0.025 as the second argument. Entries without a color are
            // skipped.
            stAdjustment.eMonochromeTonePreset = (float)(MonoTone.MONOTONE_PRESET_CUSTOM);
            FColorFloat monoToneDispData = new FColorFloat(stAdjustment.usMonochromeToneRed, stAdjustment.usMonochromeToneGreen, stAdjustment.usMonochromeToneBlue);

            foreach (Const.MonoTornDispData dispData in Const.MONOTONE_DISP_DATAS)
            {
                if (dispData.color == null)
                    continue;

                if (monoToneDispData.roundValueCompareTo(dispData.color, 0.025))
                {
                    // The preset is cast to int and stored as a float, and the break keeps the
                    // first match when several entries would match.
                    stAdjustment.eMonochromeTonePreset = (int)(dispData.preset);
                    break;
                }
            }
        }
    }
}
