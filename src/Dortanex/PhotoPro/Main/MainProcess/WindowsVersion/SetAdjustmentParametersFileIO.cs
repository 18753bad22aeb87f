/*
 * Moves image adjustment parameters between the tag entries of an ImageFileInfo and the
 * StructAdjustmentParametersFloat used for processing. To write, one of three
 * setAdjustmentParameterToImageFileInfo overloads updates a tag or creates a one-value entry, then
 * adds that entry to the caller's Ifd. To read, AdjustmentParametersFileIOToStructFloatData sets
 * version, rotation and process mode, then picks a reader by file version and type: the V4
 * readers, the DNG reader or the V3 reader. FileIOToStructFloatData and FileIOToStructRectData
 * turn one tag into a float or a rectangle, and fall back to a default when the tag is missing.
 */
using System;
using System.Linq;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;
using System.IO;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    //    /***************************************************************************
    //Function   ：SetAdjustmentParametersFileIO
    //Description：Utility class for setting adjustment parameters to/from files
    //Argument   ：None
    //Return value：None
    //****************************************************************************/
    public partial class  SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// The methods of this class are static, so no instance is needed to call them.
        /// </summary>
        public SetAdjustmentParametersFileIO() { }

        ~SetAdjustmentParametersFileIO() { }

        /*************************************************************************
          ファイル情報にパラメータを設定
        *************************************************************************/
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, uint tagHead, float value, ref Ifd ifd)
        {
            // A normal return means the tag already held a value that is now replaced, so the
            // stored entry is fetched and added to ifd. Any other return builds a new entry and
            // registers it in both imageFileInfo and ifd, so the two stay in step.
            if (EmReturn.RETURN_NORMAL == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                //存在しないデータの場合、新規登録を行う

                //エントリの作成
                IfdEntry wkIfdEntry = new IfdEntry();

                // A float parameter is stored as a single FLOAT value.
                wkIfdEntry.count = 1;
                wkIfdEntry.fieldType = EmFieldType.SSP_FIELD_TYPE_FLOAT;
                wkIfdEntry.tagId = tagHead;
                wkIfdEntry.Value.Add(value);

                //ファイル情報更新
                imageFileInfo.addIfdEntry(wkIfdEntry);

                //IFD更新
                ifd.addEntry(wkIfdEntry);
            }
        }

        /// <summary>
        /// Same flow as the float overload, but a new entry is typed LONG for unsigned integer
        /// parameters.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, uint tagHead, uint value, ref Ifd ifd)
        {
            if (EmReturn.RETURN_NORMAL == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                //存在しないデータの場合、新規登録を行う

                //エントリの作成
                IfdEntry wkIfdEntry = new IfdEntry();

                wkIfdEntry.count = 1;
                wkIfdEntry.fieldType = EmFieldType.SSP_FIELD_TYPE_LONG;
                wkIfdEntry.tagId = tagHead;
                wkIfdEntry.Value.Add(value);

                //ファイル情報更新
                imageFileInfo.addIfdEntry(wkIfdEntry);

                //IFD更新
                ifd.addEntry(wkIfdEntry);
            }
        }

        /// <summary>
        /// Same flow for text parameters, stored as an ASCII entry.
        /// </summary>
        private static void setAdjustmentParameterToImageFileInfo(ImageFileInfo imageFileInfo, uint tagHead, string value, ref Ifd ifd)
        {
            if (EmReturn.RETURN_NORMAL == imageFileInfo.setTagValue((EmTagID)tagHead, value))
            {
                ifd.addEntry(imageFileInfo.fineIfdEntry(tagHead));
            }
            else
            {
                //存在しないデータの場合、新規登録を行う

                //エントリの作成
                IfdEntry wkIfdEntry = new IfdEntry();

                // The count is the string length in characters, so "abc" gives 3, and no
                // terminator is counted. A null value throws here before any entry is added.
                wkIfdEntry.count = (int)value.Length;
                wkIfdEntry.fieldType = EmFieldType.SSP_FIELD_TYPE_ASCII;
                wkIfdEntry.tagId = tagHead;
                wkIfdEntry.Value.Add(value);

                //ファイル情報更新
                imageFileInfo.addIfdEntry(wkIfdEntry);

                //IFD更新
                ifd.addEntry(wkIfdEntry);
            }
        }

        /*************************************************************************
          レートステップを求める
        *************************************************************************/
        private static float getFringeStep(int value)
        {
            // Index n maps to n/10 for n from 0 to 10, so 3 gives 0.3f. Any index outside 0..10
            // throws IndexOutOfRangeException.
            float[] wkStep = { 0, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1.0f };

            return wkStep[value];
        }

        /// <summary>
        /// Fills stAdjustment from the file held in IfParam, returning as soon as one format reader
        /// has run.
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatData(AdjustmentParametersIF IfParam, ref StructAdjustmentParametersFloat stAdjustment)
        {
            uint wkDataInt = 0;

            stAdjustment.uiX3FileVersion = IfParam.cFileInfo.version;

            // Width and height are always reset to 0 here and are not read from the file in this
            // method.
            stAdjustment.usWidth = 0;
            stAdjustment.usHeight = 0;

            // The return of getTagValue is not checked, so eRotate takes whatever wkDataInt holds
            // after the call, which started at 0.
            IfParam.cFileInfo.getTagValue(EmTagID.SSP_TAG_SSPR_ROTATE, ref wkDataInt);
            stAdjustment.eRotate = wkDataInt;

            // 補完モード指定用にtagValueをチェック
            wkDataInt = 0;
            // The process mode stays 0 when getFileTagMarkValue returns false.
            stAdjustment.eProcessMode = 0;

            if (FileIOUtility.getFileTagMarkValue(IfParam.cFileInfo, ref wkDataInt))
            {
                // Mode 1 needs both the process-mode bit and one of the five listed file types.
                // Every other combination leaves mode 0.
                if ((wkDataInt & IX3FILE_SPP3X.SPP3X_FILETAG_PROCESSMODE_BIT) != 0)
                {
                    // bit値が1ならNatural処理
                    if ((IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_X3F) || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_DNG)
                        || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE)
                        || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE_DEVELOPED)
                        || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE_EXPORT))
                    {
                           stAdjustment.eProcessMode = 1;
                    }
                    else
                    {
                        stAdjustment.eProcessMode = 0;
                    }
                }
                else
                {
                    stAdjustment.eProcessMode = 0;
                }
            }


            //V4フォーマットから読み出し
            if ((IfParam.cFileInfo.version >= DortanexPhotoProDefine.SPPA_FILE_VERSION_4) || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_PARAM))
            {
                //旧フォーマットからの取り出し
                AdjustmentParametersFileIOToStructFloatDataV4Common(IfParam.cFileInfo, ref stAdjustment);


                // The common V4 reader always runs first. Then the first directory entry of type
                // "SPPA" sends reading to the SPPA reader. With no such entry, the header reader
                // is used instead.
                foreach (DirectorySectionEntry dataEntry in IfParam.cFileInfo.Directory.entry)
                {
                    if (dataEntry.Type.CompareTo("SPPA") == 0)
                    {
                        //新フォーマットからの取り出し
                        AdjustmentParametersFileIOToStructFloatDataV4FromSppa(IfParam, ref stAdjustment);
                        return;
                    }
                }

                //古いフォーマットからの取り出し
                AdjustmentParametersFileIOToStructFloatDataV4FromHeader(IfParam.cFileInfo, ref stAdjustment);
                return;
            }


            // Only files below V4 that are not parameter files get here. DNG and the native types
            // use the DNG reader with true passed. X3F and any other type go to the V3 reader,
            // although X3F does count for the process-mode check above.
            if ((IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_DNG) || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE)
                || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE_DEVELOPED) || (IfParam.cFileInfo.FileType == EmFileType.SSP_FILE_TYPE_NATIVE_EXPORT))
            {
                AdjustmentParametersFileIOToStructFloatDataDNGProcess6(IfParam, ref stAdjustment, true);
                return;
            }

            AdjustmentParametersFileIOToStructFloatDataV3(IfParam.cFileInfo, ref stAdjustment);

        }

        /// <summary>
        /// Reads one tag as a float. fInitValue is returned when the tag is missing or its field
        /// type has no case below, such as SLONG, DOUBLE, SBYTE or BINARY.
        /// </summary>
        private static float FileIOToStructFloatData(ImageFileInfo imagefileinfo, EmTagID tagId, float fInitValue = 0)
        {
            float ret = fInitValue;// 戻り値
            IfdEntry wkentry;
            String addWhiteBalance = null;

            wkentry = imagefileinfo.fineIfdEntry(tagId);
            if (null == wkentry)
            {
                return ret;
            }
            switch (wkentry.fieldType)
            {
                case EmFieldType.SSP_FIELD_TYPE_ASCII:
                case EmFieldType.SSP_FIELD_TYPE_UNDEFINED:
                    // Text is parsed with floatParse. Because ret is passed by ref, it starts out
                    // holding fInitValue.
                    if (EmReturn.RETURN_NORMAL == imagefileinfo.getTagValue(tagId, ref addWhiteBalance))
                    {
                        DortanexPhotoProUtility.floatParse(addWhiteBalance, ref ret);
                    }
                    break;
                case EmFieldType.SSP_FIELD_TYPE_LONG:
                    uint ilong = 0;
                    // A failed read leaves ret at fInitValue. A success converts the unsigned
                    // value to float, which can round values above 2^24.
                    if (EmReturn.RETURN_NORMAL == imagefileinfo.getTagValue(tagId, ref ilong))
                    {
                        ret = ilong;
                    }
                    break;
                case EmFieldType.SSP_FIELD_TYPE_FLOAT:
                    float ifloat = 0;
                    if (EmReturn.RETURN_NORMAL == imagefileinfo.getTagValue(tagId, ref ifloat))
                    {
                        ret = ifloat;
                    }
                    break;
                case EmFieldType.SSP_FIELD_TYPE_RATIONAL:
                    // The result is Value[0] divided by Value[1], so Value {1, 4} gives 0.25. A
                    // zero in Value[1] gives infinity or NaN under float division rather than an
                    // exception.
                    uint rationalnum = (uint)wkentry.Value[1];
                    uint rationaldenom = (uint)wkentry.Value[0];
                    ret = ((float)rationaldenom / (float)rationalnum);
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SRATIONAL:
                    // The signed form is computed the same way, so Value {-3, 4} gives -0.75.
                    int srationalnum = (int)wkentry.Value[1];
                    int srationaldenom = (int)wkentry.Value[0];
                    ret = ((float)srationaldenom / (float)srationalnum);
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SHORT:
                    // SHORT, SSHORT and BYTE read only the first value, straight from the entry
                    // rather than through getTagValue.
                    ushort ishort = (ushort)wkentry.Value[0];
                    ret = ishort;
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SSHORT:
                    short isshort = (short)wkentry.Value[0];
                    ret = isshort;
                    break;
                case EmFieldType.SSP_FIELD_TYPE_BYTE:
                    byte ibyte = (byte)wkentry.Value[0];
                    ret = ibyte;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Reads a tag as a rectangle. A missing tag returns a default stRECT, built with the
        /// struct's parameterless constructor.
        /// </summary>
        private static stRECT FileIOToStructRectData(ImageFileInfo imagefileinfo, EmTagID tagId)
        {
            stRECT ret;
            ret = new stRECT();
            IfdEntry wkentry;

            wkentry = imagefileinfo.fineIfdEntry(tagId);
            if (null == wkentry)
            {
                return ret;
            }

            switch (wkentry.fieldType)
            {
                case EmFieldType.SSP_FIELD_TYPE_SHORT:
                    // Only a SHORT entry with exactly four values fills the rectangle, in the
                    // order left, top, right, bottom. For example, {0, 0, 640, 480} gives right
                    // 640 and bottom 480.
                    if (4 == wkentry.Value.Count)
                    {
                        ret.left = (ushort)wkentry.Value[0];
                        ret.top = (ushort)wkentry.Value[1];
                        ret.right = (ushort)wkentry.Value[2];
                        ret.bottom = (ushort)wkentry.Value[3];
                    }
                    break;
                // Every other field type falls through unchanged and returns the default
                // rectangle.
                case EmFieldType.SSP_FIELD_TYPE_BYTE:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_ASCII:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_LONG:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_RATIONAL:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SBYTE:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_BINARY:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SSHORT:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SLONG:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_SRATIONAL:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_FLOAT:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_DOUBLE:
                    break;
                case EmFieldType.SSP_FIELD_TYPE_UNDEFINED:
                    break;
            }

            return ret;
        }
    }
}
