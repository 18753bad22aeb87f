/*
 * Builds DNG tag entries from a file's existing IFD entries with new adjustment values, reads tag
 * values as boxed objects by field type, derives shutter speed as a reduced rational, and checks
 * for a lens profile file. The two setters look up the tag in the ImageFileInfo, build a new
 * IfdEntry from it, write the value according to the entry's field type, and add the entry to the
 * caller's Ifd only on success. For shutter speed, getShutterValueFloat calls
 * getShutterValueRational, which picks two exposure tag IDs by file type. getShutterValueSub then
 * reads each tag through getTagValueCustom and parses string or uint[] results, reducing fractions
 * with gcd.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Dortanex.PhotoPro.Common;
using static Dortanex.PhotoPro.Common.Const;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System.Linq;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// FileIOManagerに渡す値を作成する処理
    /// </summary>
    public partial class SetAdjustmentParametersFileIO
    {
        #region public static メソッド

        #region 調整値を元ファイルにセットする
        /// <summary>
        /// 調整値を元ファイルにセットする
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <param name="tagID">タグID</param>
        /// <param name="value">セットする値</param>
        /// <param name="newIfd">セットするIFD格納先</param>
        /// <param name="changeFieldType">フィールドタイプ</param>
        /// <returns>エラーコード</returns>
        private static EmReturn setAdjustmentParameterToImageFileInfoDNG(
            ImageFileInfo imageFileInfo, uint tagID, object value, ref Ifd newIfd, EmFieldType changeFieldType = EmFieldType.UNKNOWN)
        {
            // retCode changes only in the field-type checks below; it decides both whether finally
            // logs and whether the entry is added to newIfd.
            EmReturn retCode = EmReturn.SUCCESS;

            // A missing tag returns NG_PARAMETER_ERROR before anything is built, so newIfd is left
            // as it was.
            IfdEntry targetIfdEntry = imageFileInfo.fineIfdEntry(tagID);
            if (targetIfdEntry == null)
            {
                DortanexPhotoProUtility.Log("undefined tag:" + tagID.ToString("X8"));
                return EmReturn.NG_PARAMETER_ERROR;
            }

            // The switch below reads fieldType and count from this new entry, and only this entry
            // is written to.
            IfdEntry newIfdEntry = new IfdEntry(targetIfdEntry);

            try
            {
                // Only BYTE, SHORT and SSHORT are written here; any other field type gives
                // NG_ILLEGAL_ARGUMENT and nothing is added.
                switch (newIfdEntry.fieldType)
                {
                    //タグに値をセットする
                    case EmFieldType.BYTE:
                        // A BYTE entry takes one value only; an entry with count above 1 is
                        // rejected with NG_PARAMETER_OVER_SIZE instead of being partly written.
                        if (newIfdEntry.count > 1)
                        {
                            retCode = EmReturn.NG_PARAMETER_OVER_SIZE;
                        }
                        else
                        {
                            // Convert.ToByte throws OverflowException outside 0..255, e.g. 300,
                            // and that exception reaches the caller instead of a return code.
                            newIfdEntry.Value[0] = Convert.ToByte(value);
                        }
                        break;

                    case EmFieldType.SHORT:
                        if (newIfdEntry.count > 1)
                        {
                            retCode = EmReturn.NG_PARAMETER_OVER_SIZE;
                        }
                        else
                        {
                            // Convert.ToUInt16 likewise throws for values outside 0..65535, such
                            // as -1.
                            newIfdEntry.Value[0] = Convert.ToUInt16(value);
                        }
                        break;

                    case EmFieldType.SSHORT:
                        // For several SSHORT values, value must be a short[] with at least count
                        // elements; with count 3 the first three are copied, and a shorter array
                        // or another type throws from the cast or Array.Copy.
                        if (newIfdEntry.count > 1)
                        {
                            short[] uiWork = new short[newIfdEntry.count];
                            Array.Copy((short[])value, uiWork, newIfdEntry.count);
                            for (int index = 0; index < uiWork.Length; index++)
                            {
                                newIfdEntry.Value[index] = uiWork[index];
                            }
                        }
                        else
                        {
                            newIfdEntry.Value[0] = Convert.ToInt16(value);
                        }
                        break;

                    default:
                        retCode = EmReturn.NG_ILLEGAL_ARGUMENT;
                        break;
                }
            }
            catch
            {
                // Exceptions leave unchanged; retCode is still SUCCESS when one is thrown, so
                // finally logs nothing for it.
                throw;
            }
            finally
            {
                if (retCode != EmReturn.SUCCESS)
                {
                    DortanexPhotoProUtility.Log("return from imageFileInfo.setTagValue retCode:" + retCode.ToString());
                }
            }

            //タグをセットする
            if (retCode == EmReturn.SUCCESS)
            {
                // Adding only on success means a failed call leaves newIfd unchanged.
                newIfd.addEntry(newIfdEntry);
            }
            return retCode;

        }

        /// <summary>
        /// 調整値を元ファイルにセットする
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <param name="tagID">タグID</param>
        /// <param name="value">セットする値</param>
        /// <param name="newIfd">セットするIFD格納先</param>
        /// <returns>エラーコード</returns>
        private static EmReturn setAdjustmentParameterToImageFileInfoDNG_SRATIONAL(
            ImageFileInfo imageFileInfo, uint tagID, ClassAdjustmentParameters.SRATIONAL value, ref Ifd newIfd)
        {
            EmReturn retCode = EmReturn.SUCCESS;

            IfdEntry targetIfdEntry = imageFileInfo.fineIfdEntry(tagID);
            if (targetIfdEntry == null)
            {
                DortanexPhotoProUtility.Log("undefined tag:" + tagID.ToString("X8"));
                return EmReturn.NG_PARAMETER_ERROR;
            }

            IfdEntry newIfdEntry = new IfdEntry(targetIfdEntry);

            try
            {
                // Only an SRATIONAL entry accepts the value; numerator goes to Value[0] and
                // denominator to Value[1], so -1/3 is stored as -1 and 3.
                if (newIfdEntry.fieldType == EmFieldType.SRATIONAL)
                {
                    int[] workSrat = { value.slNum, value.slDen };

                    newIfdEntry.Value[0] = workSrat[0];
                    newIfdEntry.Value[1] = workSrat[1];
                }
                else
                {
                    retCode = EmReturn.NG_ILLEGAL_ARGUMENT;
                }
            }
            catch
            {
                // As above, exceptions pass through and finally logs only a non-success code.
                throw;
            }
            finally
            {
                if (retCode != EmReturn.SUCCESS)
                {
                    DortanexPhotoProUtility.Log("return from imageFileInfo.setTagValue retCode:" + retCode.ToString());
                }
            }

            //タグをセットする
            if (retCode == EmReturn.SUCCESS)
            {
                // Added only on success, so a type mismatch leaves newIfd untouched.
                newIfd.addEntry(newIfdEntry);
            }

            return retCode;
        }
        #endregion

        #region 指定したIDのタグ情報を返す
        /// <summary>
        /// 指定したIDのタグ情報を返す
        /// </summary>
        /// <param name="clsImageFileInfo">ファイル情報</param>
        /// <param name="uiId">指定するタグID</param>
        /// <returns></returns>
        public static object getTagValueCustom(ImageFileInfo clsImageFileInfo, EmTagID uiId)
        {
            // Stays null when the tag is missing or its type is UNKNOWN or unlisted; otherwise the
            // boxed CLR type depends on the field type, and getShutterValueSub relies on that to
            // tell strings from uint[] pairs.
            object objReturn = null;
            string strWork = null;
            byte iWork = 0;
            double doubleWork = 0;
            float floatWork = 0;
            // RATIONAL reads fill this two-element array, one numerator and one denominator.
            uint[] uiArrayWork = new uint[2];
            short sWork = 0;
            ushort usWork = 0;
            int iArrayWork = 0;
            uint tmpSS = 0;

            IfdEntry retIfdEntry = clsImageFileInfo.fineIfdEntry(uiId);
            if (retIfdEntry == null)
            {
                return null;
            }

            EmFieldType dwType = retIfdEntry.fieldType;

            switch (dwType)
            {
                case EmFieldType.ASCII:
                // ASCII and IFD entries are both read as a string.
                case EmFieldType.IFD:
                    clsImageFileInfo.getTagValue(uiId, ref strWork);
                    objReturn = strWork;
                    break;
                case EmFieldType.BYTE:
                    // A BYTE entry with count above 1 comes back as a byte[] of that length,
                    // otherwise as a single byte; UNDEFINED below follows the same rule.
                    if (retIfdEntry.count > 1)
                    {
                        byte[] ucArrayWork = new byte[retIfdEntry.count];
                        clsImageFileInfo.getTagValue(uiId, ref ucArrayWork);
                        objReturn = ucArrayWork;
                    }
                    else
                    {
                        clsImageFileInfo.getTagValue(uiId, ref iWork);
                        objReturn = iWork;
                    }
                    break;
                case EmFieldType.DOUBLE:
                    clsImageFileInfo.getTagValue(uiId, ref doubleWork);
                    objReturn = doubleWork;
                    break;
                case EmFieldType.FLOAT:
                    clsImageFileInfo.getTagValue(uiId, ref floatWork);
                    objReturn = floatWork;
                    break;
                case EmFieldType.LONG:
                    // LONG is read as a single uint and SLONG below as a single int.
                    clsImageFileInfo.getTagValue(uiId, ref tmpSS);
                    objReturn = tmpSS;
                    break;
                case EmFieldType.SLONG:
                    clsImageFileInfo.getTagValue(uiId, ref iArrayWork);
                    objReturn = iArrayWork;
                    break;
                case EmFieldType.RATIONAL:
                    clsImageFileInfo.getTagValue(uiId, ref uiArrayWork);
                    objReturn = uiArrayWork;
                    break;
                case EmFieldType.SBYTE:
                    // SBYTE is read into the byte variable, so the returned object is a byte, not
                    // an sbyte.
                    clsImageFileInfo.getTagValue(uiId, ref iWork);
                    objReturn = iWork;
                    break;
                case EmFieldType.SHORT:
                    clsImageFileInfo.getTagValue(uiId, ref usWork);
                    objReturn = usWork;
                    break;
                case EmFieldType.SRATIONAL:
                    // Two ints per count hold numerator and denominator pairs, e.g. count 2 gives
                    // an array of 4.
                    int[] intArrayWork = new int[2 * retIfdEntry.count];
                    clsImageFileInfo.getTagValue(uiId, ref intArrayWork);
                    objReturn = intArrayWork;
                    break;
                case EmFieldType.SSHORT:
                    clsImageFileInfo.getTagValue(uiId, ref sWork);
                    objReturn = sWork;
                    break;
                case EmFieldType.UNDEFINED:
                    if (retIfdEntry.count > 1)
                    {
                        byte[] ucUndefinedArrayWork = new byte[retIfdEntry.count];
                        clsImageFileInfo.getTagValue(uiId, ref ucUndefinedArrayWork);
                        objReturn = ucUndefinedArrayWork;
                    }
                    else
                    {
                        clsImageFileInfo.getTagValue(uiId, ref iWork);
                        objReturn = iWork;
                    }
                    break;
                case EmFieldType.UNKNOWN:
                default:
                    break;
            }

            return objReturn;
        }
        #endregion

        #region シャッタースピード 取得 float/RATIONAL
        /// <summary>
        /// シャッタースピード取得 float
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <returns></returns>
        public static float getShutterValueFloat(ImageFileInfo imageFileInfo)
        {
            ClassAdjustmentParameters.RATIONAL value = getShutterValueRational(imageFileInfo);
            // getShutterValueRational never returns a zero denominator, so 1/250 gives 0.004 and
            // an absent value gives 0/1 = 0.
            return (float)(value.ulNum) / (float)(value.ulDen);
        }
        /// <summary>
        /// シャッタースピード取得 RATIONAL
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <returns></returns>
        public static ClassAdjustmentParameters.RATIONAL getShutterValueRational(ImageFileInfo imageFileInfo)
        {
            // For file types matched by neither branch, both slots keep the enum's default value
            // and that ID is looked up twice.
            EmTagID[] eIDs = new EmTagID[2];
            // TIF4 at or above this version and the listed raw types read EXIF_ExposureTime then
            // SS_ExposureTime; older TIF4 reads TIFF_ExposureTime then TIF3_ShutterSpeedValue.
            if ((imageFileInfo.FileType == EmFileType.TIF4 && 0x00040000u <= imageFileInfo.version)
                || (imageFileInfo.FileType == EmFileType.DNG || imageFileInfo.FileType == EmFileType.SR2 || imageFileInfo.FileType == EmFileType.X3F || imageFileInfo.FileType == EmFileType.ARW || imageFileInfo.FileType == EmFileType.NEF || imageFileInfo.FileType == EmFileType.RW2))
            {
                eIDs[0] = EmTagID.EXIF_ExposureTime;
                eIDs[1] = EmTagID.SS_ExposureTime;
            }
            else if (
                imageFileInfo.FileType == EmFileType.TIF4)
            {
                eIDs[0] = EmTagID.TIFF_ExposureTime;
                eIDs[1] = EmTagID.TIF3_ShutterSpeedValue;
            }
            // Both IDs are passed in order; a later tag that yields a value overrides the earlier
            // one.
            return getShutterValueSub(imageFileInfo, eIDs);
        }
        /// <summary>
        /// シャッタースピード取得
        /// </summary>
        /// <param name="imageFileInfo">ファイル情報</param>
        /// <param name="eIDs">取得元のID</param>
        /// <returns></returns>
        private static ClassAdjustmentParameters.RATIONAL getShutterValueSub(ImageFileInfo imageFileInfo, EmTagID[] eIDs)
        {
            ClassAdjustmentParameters.RATIONAL retValue = new ClassAdjustmentParameters.RATIONAL();
            // Starts as 0/0, so if neither tag gives a value the result falls back to 0/1 below.
            uint[] uiValue = new uint[2];
            string strValue = "0";

            foreach (EmTagID eID in eIDs)
            {
                // 値の取得
                object objWork = getTagValueCustom(imageFileInfo, eID);

                // 以下にて、
                // #1.取れた値を0.1[s]等の秒に切り替える。
                // #2.値が無い場合は0を返却する。
                //   露出時間の値は秒なので、上記2点を戻してやる必要がある。
                if (objWork != null)
                {
                    if (objWork.GetType() == typeof(string))
                    {
                        // A string with no separator after index 0, such as "250", leaves uiValue
                        // unchanged.
                        strValue = (string)objWork;

                        // [X.Y]秒表記の場合は、XYという表記に変更する
                        int iPoint = strValue.IndexOf('.');

                        // A separator at index 0 counts as absent. The '.' is tried first, then
                        // ',', then '/', and only the first one found is used.
                        if (iPoint <= 0)
                        {
                            iPoint = strValue.IndexOf(',');
                            if (iPoint <= 0)
                            {
                                iPoint = strValue.IndexOf('/');
                            }
                        }

                        if (0 < iPoint)
                        {
                            int iTmpValue = 0;

                            // iPoint can point at '/' only when '.' and ',' were not found after
                            // index 0.
                            if (strValue[iPoint] == '/')
                            {
                                // A fraction such as "1/250" is read as numerator and denominator.
                                int iTmpDen = 0;
                                // "1/250" gives 1 and 250; a part that fails to parse stays 0,
                                // which the final check turns into 0/1.
                                int.TryParse(strValue.Substring(0, iPoint), out iTmpValue);
                                int.TryParse(strValue.Substring(iPoint + 1), out iTmpDen);
                                uiValue[0] = (uint)iTmpValue;
                                uiValue[1] = (uint)iTmpDen;
                            }
                            else
                            {
                                // "0.25" with iPoint 1 becomes "025", i.e. 25 over 10^(3-1) = 100,
                                // and gcd 25 reduces it to 1/4; "0,5" likewise gives 5/10, reduced
                                // to 1/2.
                                strValue = strValue.Remove(iPoint, 1);
                                int.TryParse(strValue, out iTmpValue);

                                uiValue[0] = (uint)iTmpValue;
                                uiValue[1] = (uint)Math.Pow(10.0, strValue.Length - iPoint);
                            }

                            // XYUWの場合は、XY/UWというRATIONAL表記になるので、amountを上記のようにして、約分しておく
                            UInt32 uiCommonDivisor = (uiValue[1] == 0) ? 0 : gcd(uiValue[0], uiValue[1]);

                            // A zero denominator skips gcd and leaves a divisor of 0, so gcd never
                            // takes the modulo by zero here.
                            if (0 < uiCommonDivisor)
                            {
                                uiValue[0] = uiValue[0] / uiCommonDivisor;
                                uiValue[1] = uiValue[1] / uiCommonDivisor;
                            }
                        }
                    }
                    if (objWork.GetType() == typeof(uint[]))
                    {
                        // A RATIONAL tag returns a uint[] pair, which replaces uiValue directly
                        // without reduction.
                        uiValue = (uint[])objWork;
                    }
                }
            }

            // A zero numerator or denominator gives 0/1, so callers never divide by zero.
            if ((0 != uiValue[0]) && (0 != uiValue[1]))
            {
                retValue.ulNum = uiValue[0];
                retValue.ulDen = uiValue[1];
            }
            else
            {
                retValue.ulNum = 0;
                retValue.ulDen = 1;
            }

            return retValue;
        }
        /// <summary>
        /// 最大公約数を求める
        /// </summary>
        /// <param name="x">分子</param>
        /// <param name="y">分母</param>
        /// <returns></returns>
        private static uint gcd(uint x, uint y)
        {
            // Euclid's algorithm by alternating remainders; y must be nonzero on entry, which the
            // only caller ensures. gcd(25, 100): x = 25, y = 100 % 25 = 0, returns 25; gcd(0, 100)
            // returns 100, giving 0/1.
            do
            {
                x = x % y;
                if (x == 0)
                {
                    return y;
                }

                y = y % x;
            } while (y != 0);

            return x;
        }
        #endregion

        /// <summary>
        /// Returns true only when a lens profile source file name is read from either tag and a
        /// file of that name with ".lpi" exists in the lens DB directory.
        /// </summary>
        public static bool getLensProfileExistence(ImageFileInfo _fileInfo)
        {
            ImageFileInfo tmphinfo = _fileInfo;
            if (_fileInfo.FileType == EmFileType.X3F)
            {
                // For X3F the tags are read from the first element of x3fDataList instead of the
                // file itself.
                tmphinfo = _fileInfo.x3fDataList[0];
            }

            string strDir = MainProcess.getInstance().getLensDBPath();
            EmReturn ret = EmReturn.SUCCESS;
            string strSourceFileName = null;
            ret = tmphinfo.getTagValue(EmTagID.LensProfile_SourceFileName, ref strSourceFileName);

            // 新TAG管理の場合
            if (ret != EmReturn.SUCCESS)
            {
                // If the first tag read fails, the DPPEx_ tag is tried; if both fail, the result
                // is false.
                ret = tmphinfo.getTagValue(EmTagID.DPPEx_LensProfile_SourceFileName, ref strSourceFileName);
            }

            if (ret != EmReturn.SUCCESS)
            {
                return false;
            }

            // The path is the lens DB directory, "/", the source file name and the ".lpi"
            // extension.
            if (!File.Exists(strDir + "/" + strSourceFileName + ".lpi"))
            {
                return false;
            }

            return true;
        }

        #endregion
    }

}
