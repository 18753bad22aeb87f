/*
 * Builds the tag entries of an EXIF sub-directory, a maker-note directory and a GPS directory for
 * an image being written. Values come from the source file's parsed tags (fileInfo.IfdInfo.list),
 * from a processing-parameter Ifd and from a few caller arguments. For many tags a string-valued
 * "_PLUS" or "_YYY" source entry is converted and preferred, and the plain tag's raw value is
 * copied as the fallback. Each block creates an IfdEntry, fills Value, count, valueSize, fieldType
 * and tagId, and passes it to ifd.addEntry, which is the only output. The methods share no fields,
 * so they can be called in any order, each with its own target Ifd.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Stateless builder: it has no fields, and every method works only on the ImageFileInfo and
    /// Ifd objects passed in. Instances can therefore be reused freely.
    /// </summary>
    public class FileIOComMakeMaker
    {
        #region Proc
        /// <summary>
        /// Appends EXIF tags to ifd in a fixed order, one tag block after another. Source tags are
        /// looked up by key with ContainsKey before the indexer is used, so a missing optional tag
        /// only skips its block. Several tags are written unconditionally: ExifVersion,
        /// DateTimeDigitized, ComponentsConfiguration, MakerNote, FlashpixVersion, ColorSpace, both
        /// pixel dimensions, SensingMethod, FileSource, CustomRendered, ExposureMode, WhiteBalance,
        /// SceneCaptureType and ImageUniqueID. ifdParam must hold TAG_WHITEBALANCE and strTime must
        /// be non-null, or the method throws partway through and leaves ifd partly filled.
        /// </summary>
        public void makeIfdExif(ImageFileInfo fileInfo, string strTime, string colorSpace,
            uint pixelXDimension, uint pixelYDimension, Ifd ifd, Ifd ifdParam, bool interoperabilityOffsetFlag = false)
        {
            // Scratch variables shared by all the tag blocks below. Each block creates a new
            // IfdEntry before it fills one, so no entry object is reused. The numeric scratch
            // values keep whatever the previous block left in them until they are reassigned.
            IfdEntry tmpIfdEntryOld = null;
            IfdEntry tmpIfdEntry = null;

            // value1, inNumerator and inDenominator carry signed SRATIONAL parts. uValue1 and
            // uValue2 carry unsigned RATIONAL or LONG parts, uw1 carries SHORT values, and value
            // holds string forms read from "_PLUS" and "_YYY" entries.
            int value1 = 0, inNumerator = 0, inDenominator = 0;
            uint uValue1 = 0, uValue2 = 0;
            ushort uw1 = 0;
            string value = null;

            //-- Tag ---------------------------
            // ExposureProgram
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
            {
                // The "_PLUS" form holds the exposure program as a one-letter string in Value[0].
                // The cast needs a string there; any other stored type throws
                // InvalidCastException.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];

                // The switch matches case-sensitively, so "A" becomes APERTURE_PRIORITY_AE while
                // "a", an empty string or a null string falls to the default and becomes OTHER.
                switch (value)
                {
                    case "U":
                        uw1 = (ushort)EmExposureProgram.NOT_DEFINED;
                        break;
                    case "M":
                        uw1 = (ushort)EmExposureProgram.MANUAL;
                        break;
                    case "P":
                        uw1 = (ushort)EmExposureProgram.PROGRAM_AE;
                        break;
                    case "A":
                        uw1 = (ushort)EmExposureProgram.APERTURE_PRIORITY_AE;
                        break;
                    case "S":
                        uw1 = (ushort)EmExposureProgram.SHUTTER_PRIORITY_AE;
                        break;
                    case "C":
                        uw1 = (ushort)EmExposureProgram.CREATIVE_PROGRAM;
                        break;
                    case "X":
                        uw1 = (ushort)EmExposureProgram.HIGH_SPEED_PROGRAM;
                        break;
                    case "I":
                        uw1 = (ushort)EmExposureProgram.PORTRAIT_MODE;
                        break;
                    case "L":
                        uw1 = (ushort)EmExposureProgram.LANDSCAPE_MODE;
                        break;
                    default:
                        uw1 = (ushort)EmExposureProgram.OTHER;
                        break;
                }

                // Exposure program is written as one SHORT. A 2-byte value fits in the entry
                // itself, which is why valueSize stays 0 here and in the other single-SHORT
                // blocks.
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM))
            {
                // Fallback: the plain tag is copied number for number. The cast unboxes Value[0],
                // so the stored object must be exactly a boxed ushort; a boxed int would throw
                // InvalidCastException.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM];
                tmpIfdEntry = new IfdEntry();
                
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);
            }


            //-- Tag ---------------------------
            // ISO Speed Ratings
            //-- Check . (FOV is not)
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                // ISO blocks run only when the file type is not FOVi. Within that, the string
                // "_PLUS" form wins over the plain ISO_SPEED_RATINGS entry.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISO_SPEED_PLUS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISO_SPEED_PLUS];
                    tmpIfdEntry = new IfdEntry();
                    
                    value = (string)tmpIfdEntryOld.Value[0];

                    // Convert.ToUInt16 parses a whole-number string: "200" gives 200. "100.0" or
                    // any other non-integer text throws FormatException, and a value above 65535
                    // throws OverflowException, which ends the whole method.
                    uw1 = System.Convert.ToUInt16(value);
                    tmpIfdEntry.Value.Add(uw1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.SHORT;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISO_SPEED_RATINGS;
                    ifd.addEntry(tmpIfdEntry);

                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISO_SPEED_RATINGS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISO_SPEED_RATINGS];
                    tmpIfdEntry = new IfdEntry();
                    
                    // The plain ISO entry is copied as its first value only, so any additional ISO
                    // values in the source entry are not carried over.
                    uw1 = (ushort)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uw1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.SHORT;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISO_SPEED_RATINGS;
                    ifd.addEntry(tmpIfdEntry);
                }

                //-- Tag ---------------------------
                // ISO Speed Latitude yyy
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY))
                {
                    // ISO speed latitude has no string variant. Its first value must be a boxed
                    // uint and is written back as a single LONG under the same tag ID.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY];
                    tmpIfdEntry = new IfdEntry();
                    
                    uValue1 = (uint)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.LONG;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY;
                    ifd.addEntry(tmpIfdEntry);

                }
            }

            //-- Tag ---------------------------
            // Exif Version
            byte[] byteObj1;
            // Default version bytes, the ASCII characters '0','2','3','0'. They are used only when
            // the source has no TAG_EXIFLEVEL entry.
            byteObj1 = new byte[4] { (byte)'0', (byte)'2', (byte)'3', (byte)'0' };
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXIFLEVEL))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXIFLEVEL];
                tmpIfdEntry = new IfdEntry();

                // Every source value is copied as a byte, but count is fixed at 4 below. The
                // source entry is therefore expected to carry exactly four byte values.
                for (int i = 0; i < tmpIfdEntryOld.Value.Count; i++)
                {
                    // Each element must be a boxed byte for this unboxing cast to succeed.
                    byte code = (byte)tmpIfdEntryOld.Value[i];
                    tmpIfdEntry.Value.Add(code);
                }
                tmpIfdEntry.count = 4;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXIFLEVEL;
                ifd.addEntry(tmpIfdEntry);
            }
            else
            {
                // No source version: the four default bytes are written as an UNDEFINED entry of
                // count 4, which fits in the entry itself, so valueSize is 0.
                tmpIfdEntry = new IfdEntry();

                foreach (byte uwX in byteObj1)
                {
                    tmpIfdEntry.Value.Add(uwX);
                }
                tmpIfdEntry.count = 4;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXIFLEVEL;
                ifd.addEntry(tmpIfdEntry);
            }

            //
            // DateTimeOriginal
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DATETIMEORIGINAL_YYY))
            {
                // The "_YYY" original time is a decimal string of seconds counted from the
                // DateTime base built below. It is rebuilt as an EXIF-style text timestamp.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL_YYY];
                tmpIfdEntry = new IfdEntry();

                value = (string)tmpIfdEntryOld.Value[0];
                // TryParse fails on an empty string, a sign, a fraction or anything above
                // uint.MaxValue. It also sets uValue1 to 0, and in those cases the else branch
                // uses the base time.
                bool flg = UInt32.TryParse(value, out uValue1);

                // The base DateTime has Kind Unspecified, and AddSeconds applies no time-zone
                // shift. "86400" therefore lands exactly one day after the base at midnight.
                DateTime baseDateTime = new DateTime(1970, 1, 1, 0, 00, 00);
                DateTime calcDateTime;
                if (flg == true)
                {
                    // Even uint.MaxValue seconds, about 136 years, stays inside DateTime's range,
                    // so AddSeconds cannot throw for any value TryParse accepts.
                    calcDateTime = baseDateTime.AddSeconds(uValue1);
                }
                else
                {
                    calcDateTime = new DateTime(1970, 1, 1, 0, 00, 00);
                }

                // The custom format always yields 19 characters: four-digit year, two-digit month,
                // day, hour, minute and second, with colon separators between the date parts.
                value = calcDateTime.ToString("yyyy:MM:dd HH:mm:ss");

                tmpIfdEntry.Value.Add(value);
                // ASCII counts in this file include one extra character for the terminator, so
                // this count is 20 for the fixed-width format above.
                tmpIfdEntry.count = value.Length + 1;

                //-- Check
                if (tmpIfdEntry.count > Declaration.NUM4)
                {
                    // Strings whose count is larger than Declaration.NUM4 record their byte length
                    // in valueSize. A short string keeps 0.
                    tmpIfdEntry.valueSize = value.Length + 1;
                }
                else
                {
                    tmpIfdEntry.valueSize = 0;
                }

                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DATETIMEORIGINAL))
            {
                // Fallback: the stored original time string is kept, with every '/' turned into
                // ':'. Replace swaps one character for one, so the length is unchanged and copying
                // the source count and valueSize stays consistent.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];
                value = value.Replace("/", ":");

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // DateTimeDigitized
            tmpIfdEntry = new IfdEntry();
            
            // DateTimeDigitized comes from the caller's strTime, not from the source file. A null
            // strTime throws NullReferenceException at strTime.Length.
            tmpIfdEntry.Value.Add(strTime);
            tmpIfdEntry.count = strTime.Length + 1;
            // Unlike the DateTimeOriginal block, valueSize is set to length plus one here without
            // any comparison against Declaration.NUM4.
            tmpIfdEntry.valueSize = strTime.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEDIGITIZED;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // ComponentsConfiguration
            byte[] byteObj2;
            // ComponentsConfiguration is written from these fixed four bytes whatever the source
            // file contains.
            byteObj2 = new byte[4] { 1, 2, 3, 0 };
            tmpIfdEntry = new IfdEntry();

            foreach (byte uwX in byteObj2)
            {
                tmpIfdEntry.Value.Add(uwX);
            }
            tmpIfdEntry.count = 4;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_COMPONENTSCONFIGURATION;
            ifd.addEntry(tmpIfdEntry);

            //-- Check . (FOV is not)
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                //-- Tag ---------------------------
                // ExposureTime
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIME))
                {
                    // Raw ExposureTime is copied as numerator Value[0] and denominator Value[1];
                    // both must be boxed uint. One RATIONAL occupies 8 bytes, which is why count
                    // is 1 and valueSize is 8.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME];
                    tmpIfdEntry = new IfdEntry();
                    
                    uValue1 = (uint)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uValue1);
                    uValue1 = (uint)tmpIfdEntryOld.Value[1];
                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 8;
                    tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(tmpIfdEntry);

                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SS))
                {
                    // The TAG_SS string may be a fraction or a decimal number; each form is turned
                    // into a RATIONAL below.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SS];
                    tmpIfdEntry = new IfdEntry();
                    
                    value = (string)tmpIfdEntryOld.Value[0];
                    Char separator = '/';
                    // These defaults decide the result when the string matches neither form:
                    // 0/100.
                    uValue1 = 0;
                    uValue2 = 100;
                    float flValue = 0;

                    //-- Calu
                    if (value.IndexOf(separator) > 0)
                    {
                        //-- Split
                        string[] val = value.Split(separator);
                        // IndexOf > 0 requires text before the '/', so "/250" skips this path and
                        // goes to the float parse. For "1/250", Split gives "1" and "250", and the
                        // result is 1/250. Only the first two parts of "1/2/3" are read, and a
                        // non-numeric numerator leaves uValue1 at 0.
                        uint.TryParse(val[0], out uValue1);
                        if (uint.TryParse(val[1], out uValue2))
                        {
                            //MyString = "1/". uValue2 = 0;
                        }
                    }
                    //-- Float
                    else if (DortanexPhotoProUtility.floatParse(value, out flValue))
                    {
                        // The decimal form is scaled by the default denominator 100 and truncated,
                        // not rounded: "0.5" gives 50/100, "2" gives 200/100 and "0.333" gives
                        // 33/100.
                        uValue1 = (uint)(flValue * uValue2);
                    }

                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.Value.Add(uValue2);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 8;
                    tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(tmpIfdEntry);
                }
            }


            //-- Tag ---------------------------
            // FNumber
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FNUMBER))
            {
                // Raw FNumber is copied as two boxed uint values, numerator then denominator, into
                // one RATIONAL.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_AV))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AV];
                tmpIfdEntry = new IfdEntry();
                
                // The TAG_AV string comes in three forms: decimal, fraction or whole number. Each
                // is turned into numerator and denominator below, and the '.' test runs first.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    // Decimals get denominator 10. "2.8" gives 28/10. Math.Round matters because
                    // 2.8f times 10 can come out as 27.999998, which a plain cast would truncate
                    // to 27.
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    uValue2 = 10;
                    uValue1 = (uint)Math.Round(flValue * uValue2);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    // A fraction string keeps its parts as written: "28/10" stays 28/10.
                    // Convert.ToUInt32 throws on non-numeric or negative parts, and only the first
                    // two parts are read.
                    uValue1 = Convert.ToUInt32(val[0]);
                    uValue2 = Convert.ToUInt32(val[1]);
                }
                else
                {
                    // A whole number becomes an integer ratio: "8" gives 8/1. A non-numeric string
                    // throws FormatException here.
                    uValue1 = Convert.ToUInt32(value);
                    uValue2 = 1;
                }

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // FocalLength
            //            
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALLENGTH))
            {
                // Raw FocalLength is preferred here, unlike several other tags where the string
                // form wins. Both of its values must be boxed uint.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                // The string focal length uses the same three-way parse as the aperture: "35.5"
                // gives 355/10, "24/1" gives 24/1 and "50" gives 50/1.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    uValue2 = 10;
                    uValue1 = (uint)Math.Round(flValue * uValue2);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    uValue1 = Convert.ToUInt32(val[0]);
                    uValue2 = Convert.ToUInt32(val[1]);
                }
                else
                {
                    uValue1 = Convert.ToUInt32(value);
                    uValue2 = 1;
                }

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // FocalLengthIn35mmFilm
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM))
            {
                // The raw 35 mm-equivalent focal length is copied as one boxed ushort SHORT and
                // takes precedence over the string form.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM];
                tmpIfdEntry = new IfdEntry();
               
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS];
                tmpIfdEntry = new IfdEntry();

                float flValue;
                // The string form is parsed as a float and truncated by the int cast before
                // conversion: "50.7" becomes 50. Convert.ToUInt16 throws OverflowException for
                // negative results or results above 65535.
                DortanexPhotoProUtility.floatParse((string)tmpIfdEntryOld.Value[0], out flValue);
                uw1 = Convert.ToUInt16((int)flValue);
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ExposureBiasValue
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIMEBIAS))
            {
                // The raw exposure bias is signed: both values must be boxed int and are written
                // as one SRATIONAL of 8 bytes.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIMEBIAS];
                tmpIfdEntry = new IfdEntry();
                
                value1 = (int)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(value1);
                value1 = (int)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(value1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIMEBIAS;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURE_COMPENSATION))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURE_COMPENSATION];
                tmpIfdEntry = new IfdEntry();
                
                // The compensation string is converted to a signed ratio using the same three
                // forms as the aperture.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    inDenominator = 10;
                    // "-0.7" gives round(-7.0) = -7, so the result is -7/10.
                    inNumerator = (int)Math.Round(flValue * inDenominator);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    // Convert.ToInt32 accepts a leading sign, so "-1/3" gives -1/3 and "+2/3"
                    // gives 2/3.
                    inNumerator = Convert.ToInt32(val[0]);
                    inDenominator = Convert.ToInt32(val[1]);
                }
                else
                {
                    // A whole number such as "-2" becomes -2/1.
                    inNumerator = Convert.ToInt32(value);
                    inDenominator = 1;
                }

                tmpIfdEntry.Value.Add(inNumerator);
                tmpIfdEntry.Value.Add(inDenominator);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIMEBIAS;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // MaxApertureValue
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXAPERTURE))
            {
                // The MAXAPERTURE string is split on single spaces. Only the first word feeds the
                // result below.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTURE];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];
                Char[] separators = { ' ' };
                //-- Split
                string[] val = value.Split(separators);

                float flValue;
                DortanexPhotoProUtility.floatParse(val[0], out flValue);
                float flValue2 = 0;
                if (val.Length > 2)
                {
                    DortanexPhotoProUtility.floatParse(val[2], out flValue2);
                }

                //-- APEX value
                double apexValue = 0;
                // APEX aperture value is 2·log2(N). For f/2.8: log2(2.8) ≈ 1.485, doubled ≈ 2.971,
                // times 10 ≈ 29.71, rounded to 30, so the entry is 30/10. An f-number of 1 or
                // less, or one that did not parse, leaves apexValue at 0, giving 0/10.
                if (flValue > 1d)
                {
                    apexValue = 2d * Math.Log10(flValue) / Math.Log10(2d);
                }
                uValue2 = 10;
                // Math.Round uses round-half-to-even by default, so an exact 12.5 becomes 12
                // rather than 13.
                uValue1 = (uint)Math.Round(apexValue * uValue2);

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAXIMUMLENSAPERTURE;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXIMUMLENSAPERTURE))
            {
                // With no string form, the raw maximum-lens-aperture rational is copied as two
                // boxed uint values.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXIMUMLENSAPERTURE];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAXIMUMLENSAPERTURE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // MeteringMode
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE_PLUS))
            {
                // The letter codes map onto EXIF MeteringMode values. "A" gives 2 (center-weighted
                // average), "C" gives 3 (spot), "8" gives 5 (pattern), and any other string,
                // including lowercase, gives 0 (unknown).
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];

                switch (value)
                {
                    case "A":
                        uw1 = 2;
                        break;
                    case "C":
                        uw1 = 3;
                        break;
                    case "8":
                        uw1 = 5;
                        break;
                    default:
                        uw1 = 0;
                        break;
                }

                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(tmpIfdEntry);


            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE))
            {
                // Raw metering mode is copied as one boxed ushort.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE];
                tmpIfdEntry = new IfdEntry();
                
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Flash
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH_PLUS))
            {
                // The string flash state is reduced to a single SHORT of 0 or 1.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];

                // Only the exact text "OFF" yields 0. "off", "Off", an empty string or any other
                // text yields 1.
                if (value == "OFF")
                {
                    uw1 = 0;
                }
                else
                {
                    uw1 = 1;
                }

                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH))
            {
                // Raw Flash is copied as one boxed ushort, so any detail bits it carries pass
                // through unchanged.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH];
                tmpIfdEntry = new IfdEntry();

                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // MakerNote
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAKERNOTE))
            {
                // MakerNote bytes are copied one by one, each needing a boxed byte. count,
                // valueSize and fieldType come from the source unchanged, so their sizes must
                // already agree with the copied bytes.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTE];
                tmpIfdEntry = new IfdEntry();

                for (int i = 0; i < tmpIfdEntryOld.Value.Count; i++)
                {
                    byte code = (byte)tmpIfdEntryOld.Value[i];
                    tmpIfdEntry.Value.Add(code);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(tmpIfdEntry);

            }
            else
            {
                // With no source MakerNote, a one-element UNDEFINED entry is still written so the
                // tag is present. valueSize is not assigned here and keeps whatever IfdEntry
                // starts with.
                tmpIfdEntry = new IfdEntry();
                
                uValue2 = (uint)0;
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Flashpix Version
            //
            byteObj1 = new byte[4] { (byte)'0', (byte)'1', (byte)'0', (byte)'0' };
            // FlashpixVersion is written unconditionally from the four ASCII bytes
            // '0','1','0','0'.
            tmpIfdEntry = new IfdEntry();
            
            foreach (byte uwX in byteObj1)
            {
                tmpIfdEntry.Value.Add(uwX);
            }
            tmpIfdEntry.count = 4;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASHPIXVERSION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Color Space
            tmpIfdEntry = new IfdEntry();
            
            // Only the exact, case-sensitive string "sRGB" gives ColorSpace 1. Anything else,
            // including null or "srgb", gives 0xFFFF, the EXIF value for uncalibrated.
            if (colorSpace == "sRGB")
            {
                uw1 = 0x01;
            }
            else
            {
                uw1 = 0xffff;
            }
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_COLORSPACE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Pixel X Dimension
            tmpIfdEntry = new IfdEntry();
            
            // The pixel dimensions come from the caller's arguments, not from the source file, and
            // are written as LONG values.
            tmpIfdEntry.Value.Add(pixelXDimension);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.LONG;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_PIXELXDIMENSION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Pixel Y Dimension
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(pixelYDimension);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.LONG;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_PIXELYDIMENSION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Sensing Method
            tmpIfdEntry = new IfdEntry();
            
            //-- 0x02 : One Chip Color Area Sensor
            uw1 = 0x02;
            // SensingMethod is written as a fixed single SHORT on every call.
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_SENSINGMETHOD;
            ifd.addEntry(tmpIfdEntry);


            //-- Tag ---------------------------
            // File Source
            tmpIfdEntry = new IfdEntry();
            
            //-- 0x03 : Digital Camera
            byte codeW3 = 3;
            // FileSource is stored as one byte with type UNDEFINED, so the value must be a boxed
            // byte rather than a ushort.
            tmpIfdEntry.Value.Add(codeW3);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_FILESOURCE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // CustomRendered
            tmpIfdEntry = new IfdEntry();
            
            // CustomRendered is written as 1 on every call, regardless of the source.
            uw1 = 1;
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_CUSTOMRENDERED;
            ifd.addEntry(tmpIfdEntry);


            //-- Tag ---------------------------
            // ExposureMode

            uValue2 = 0;
            // ExposureMode starts at 0, which remains the result when neither TAG_SENSORSHAPE nor
            // TAG_EXPOSUREPROGRAM_PLUS exists.
            uw1 = 0;
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SENSORSHAPE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SENSORSHAPE];
                value = (string)tmpIfdEntryOld.Value[0];
                // The test compares against a single space exactly. An empty string or two spaces
                // counts as different and yields 2.
                if (value != " ")
                {
                    //Auto bracket
                    uw1 = 2;
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                    value = (string)tmpIfdEntryOld.Value[0];
                    if (value == "M")
                    {
                        //Manual
                        uw1 = 1;
                    }
                    else
                    {
                        //Auto
                        uw1 = 0;
                    }
                }

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
            {
                // Without a TAG_SENSORSHAPE entry, only the exposure-program letter decides: "M"
                // gives 1 and every other letter gives 0.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                value = (string)tmpIfdEntryOld.Value[0];
                if (value == "M")
                {
                    //Manual
                    uw1 = 1;
                }
                else
                {
                    //Auto
                    uw1 = 0;
                }
            }

            tmpIfdEntry = new IfdEntry();
            
            // ExposureMode is written even when no source tag was found; uw1 is then 0.
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREMODE;
            ifd.addEntry(tmpIfdEntry);



            //-- Tag ---------------------------
            // WhiteBalance
            tmpIfdEntry = new IfdEntry();
            
            // White balance comes from ifdParam, not from the source file. ifdParam must contain
            // TAG_WHITEBALANCE: the indexer has no ContainsKey guard and throws when the key is
            // absent. The value must be a boxed ushort.
            tmpIfdEntryOld = ifdParam.list[(uint)EmTagID.TAG_WHITEBALANCE];
            uw1 = (ushort)tmpIfdEntryOld.Value[0];

            //---------------------------------------------------------
            // Set Only Auto
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // SceneCaptureType
            tmpIfdEntry = new IfdEntry();
            
            //-- Check
            uw1 = 0;
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS];
                value = (string)tmpIfdEntryOld.Value[0];
                ushort.TryParse(value, out uw1);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CAMERA_MODEL_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_PLUS];
                if ((string)tmpIfdEntryOld.Value[0] == "DORTANEX SD9" && fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_PLUS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_PLUS];
                    value = (string)tmpIfdEntryOld.Value[0];
                    ushort.TryParse(value, out uw1);
                    uw1 = (ushort)(uw1 * 1.7);
                }
            }

            uw1 = 0;
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_SCENECAPTURETYPE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // ImageUniqueID
            value = "";
            // getTagValue fills value and reports success through EmReturn. Any result other than
            // OK switches to a hexadecimal ID built from the file header.
            EmReturn emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEUNIQUEID, ref value);
            if(emRet != EmReturn.OK)
            {
                value = "";
                for (int j = 0; j < Declaration.NUM16; j++)
                {
                    // Each header byte becomes two uppercase hex digits, so 10 gives "0A" and 255
                    // gives "FF". The ID is therefore twice Declaration.NUM16 characters long, and
                    // uniqueIdentifier must hold at least that many bytes.
                    value += fileInfo.FileHeader.uniqueIdentifier[j].ToString("X2");
                }
            }
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(value);
            // count and valueSize both hold the length plus the terminator; a 32-character ID
            // gives 33.
            tmpIfdEntry.count = value.Length + 1;
            tmpIfdEntry.valueSize = value.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_IMAGEUNIQUEID;
            ifd.addEntry(tmpIfdEntry);
            
            // LensModel is added only when the tag exists and the source directory is non-empty.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LENSMODEL) && fileInfo.IfdInfo.Count != 0)
            {
                tmpIfdEntry = new IfdEntry();
                // The entry returned by fineIfdEntry is handed to addEntry as returned, without
                // retagging or type conversion.
                tmpIfdEntry = fileInfo.fineIfdEntry(EmTagID.TAG_LENSMODEL);
                ifd.addEntry(tmpIfdEntry);
            }
        }
        /// <summary>
        /// Fuller variant of makeIfdExif. It writes the same core EXIF tags in a different order
        /// and adds SensitivityType, the three time offsets, CompressedBitsPerPixel, ShutterSpeed,
        /// Aperture and Brightness values, SubjectDistance, LightSource, UserComment, focal-plane
        /// resolution, DigitalZoomRatio, contrast, saturation and sharpness, BodySerialNumber,
        /// LensMake, MaxApertureUsingLens and OpticalAxisAngle. interoperabilityOffsetFlag adds an
        /// interoperability pointer entry. The preconditions are the same: a non-null strTime and a
        /// TAG_WHITEBALANCE entry in ifdParam.
        /// </summary>
        public void makeIfdExif2(ImageFileInfo fileInfo, string strTime, string colorSpace,
            uint pixelXDimension, uint pixelYDimension, Ifd ifd, Ifd ifdParam, bool interoperabilityOffsetFlag = false)
        {
            IfdEntry tmpIfdEntryOld = null;
            IfdEntry tmpIfdEntry = null;

            int value1 = 0, inNumerator = 0, inDenominator = 0;
            uint uValue1 = 0, uValue2 = 0;
            ushort uw1 = 0;
            string value = null;
            // emRet receives the result of each getTagValue lookup. It is overwritten before every
            // check, so no earlier result leaks into a later block.
            EmReturn emRet = EmReturn.OK;

            //-- Tag ---------------------------
            //-- Check FOV
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                //
                // ISO Speed Ratings
                //
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISO_SPEED_PLUS))
                {
                    // ISO blocks come first in this method and are again skipped for FOVi files.
                    // The string "_PLUS" form is preferred over the raw tag.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISO_SPEED_PLUS];
                    tmpIfdEntry = new IfdEntry();
                    
                    value = (string)tmpIfdEntryOld.Value[0];

                    // The string must be a plain integer within 0..65535. "400" gives 400, while
                    // "ISO 400" throws FormatException.
                    uw1 = System.Convert.ToUInt16(value);
                    tmpIfdEntry.Value.Add(uw1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.SHORT;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISO_SPEED_RATINGS;
                    ifd.addEntry(tmpIfdEntry);

                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISO_SPEED_RATINGS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISO_SPEED_RATINGS];
                    tmpIfdEntry = new IfdEntry();
                    
                    // Raw ISO copy. Only the first value is kept, and it must be a boxed ushort.
                    uw1 = (ushort)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uw1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.SHORT;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISO_SPEED_RATINGS;
                    ifd.addEntry(tmpIfdEntry);

                }

                //-- Tag ---------------------------
                // ISO Speed Latitude yyy
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY];
                    tmpIfdEntry = new IfdEntry();
                    
                    // The latitude value must be a boxed uint and is rewritten under its own tag
                    // as one LONG.
                    uValue1 = (uint)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 0;
                    tmpIfdEntry.fieldType = EmFieldType.LONG;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDLATITUDEYYY;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // ExposureProgram
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
            {
                // Same letter-to-code mapping as in makeIfdExif. Unknown, lowercase or empty
                // letters become EmExposureProgram.OTHER.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];

                switch (value)
                {
                    case "U":
                        uw1 = (ushort)EmExposureProgram.NOT_DEFINED;
                        break;
                    case "M":
                        uw1 = (ushort)EmExposureProgram.MANUAL;
                        break;
                    case "P":
                        uw1 = (ushort)EmExposureProgram.PROGRAM_AE;
                        break;
                    case "A":
                        uw1 = (ushort)EmExposureProgram.APERTURE_PRIORITY_AE;
                        break;
                    case "S":
                        uw1 = (ushort)EmExposureProgram.SHUTTER_PRIORITY_AE;
                        break;
                    case "C":
                        uw1 = (ushort)EmExposureProgram.CREATIVE_PROGRAM;
                        break;
                    case "X":
                        uw1 = (ushort)EmExposureProgram.HIGH_SPEED_PROGRAM;
                        break;
                    case "I":
                        uw1 = (ushort)EmExposureProgram.PORTRAIT_MODE;
                        break;
                    case "L":
                        uw1 = (ushort)EmExposureProgram.LANDSCAPE_MODE;
                        break;
                    default:
                        uw1 = (ushort)EmExposureProgram.OTHER;
                        break;
                }

                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM];
                tmpIfdEntry = new IfdEntry();
                
                // Raw exposure program: one boxed ushort, copied unchanged.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);
            }

            //
            // MeteringMode
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                // Only the exact strings "A", "C" and "8" map to nonzero codes; any other content
                // is recorded as 0.
                value = (string)tmpIfdEntryOld.Value[0];

                switch (value)
                {
                    case "A":
                        uw1 = 2;
                        break;
                    case "C":
                        uw1 = 3;
                        break;
                    case "8":
                        uw1 = 5;
                        break;
                    default:
                        uw1 = 0;
                        break;
                }

                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(tmpIfdEntry);


            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE];
                tmpIfdEntry = new IfdEntry();
                
                // The raw metering mode is used only when no "_PLUS" string exists.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // MaxAperture
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXAPERTURE))
            {
                // MAXAPERTURE is converted to an APEX rational. For f/4: log2(4) = 2, doubled = 4,
                // times 10 = 40, so the entry is 40/10.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTURE];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];
                Char[] separators = { ' ' };
                //-- Split
                string[] val = value.Split(separators);

                float flValue;
                DortanexPhotoProUtility.floatParse(val[0], out flValue);
                float flValue2 = 0;
                // Split always returns at least one element, so val[0] is safe. val[2] is read
                // only when three or more words exist, avoiding IndexOutOfRangeException on
                // shorter strings.
                if (val.Length > 2)
                {
                    DortanexPhotoProUtility.floatParse(val[2], out flValue2);
                }

                //-- APEX value
                double apexValue = 0;
                // The guard skips logarithms of values of 1 or less, including 0 from a failed
                // parse, and keeps the result at 0/10.
                if (flValue > 1d)
                {
                    apexValue = 2d * Math.Log10(flValue) / Math.Log10(2d);
                }
                uValue2 = 10;
                uValue1 = (uint)Math.Round(apexValue * uValue2);

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAXIMUMLENSAPERTURE;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXIMUMLENSAPERTURE))
            {
                // With no string form, the raw rational is passed through with its numerator and
                // denominator unchanged.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXIMUMLENSAPERTURE];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAXIMUMLENSAPERTURE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // check FOV
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                // ExposureTime
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIME))
                {
                    // Exposure time is skipped for FOVi files. Otherwise the raw rational is
                    // preferred over the TAG_SS string.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME];
                    tmpIfdEntry = new IfdEntry();
                    
                    uValue1 = (uint)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(uValue1);
                    uValue1 = (uint)tmpIfdEntryOld.Value[1];
                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 8;
                    tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(tmpIfdEntry);

                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SS];
                    tmpIfdEntry = new IfdEntry();
                    
                    value = (string)tmpIfdEntryOld.Value[0];
                    Char separator = '/';
                    uValue1 = 0;
                    // Starting values 0 and 100 serve two roles: 100 is the fixed denominator for
                    // decimal strings, and 0/100 results when no form matches.
                    uValue2 = 100;
                    float flValue = 0;

                    //-- Calcu
                    if (value.IndexOf(separator) > 0)
                    {
                        //-- Split
                        string[] val = value.Split(separator);
                        // For "1/8000" the result is 1/8000. A non-numeric part leaves that side
                        // at 0, because TryParse writes 0 into its out value on failure.
                        uint.TryParse(val[0], out uValue1);
                        if (uint.TryParse(val[1], out uValue2))
                        {
                            //Mystring = "1/" -> uValue2 = 0
                        }
                    }
                    //-- Float
                    else if (DortanexPhotoProUtility.floatParse(value, out flValue))
                    {
                        // "0.25" gives 0.25 × 100 = 25, so the entry is 25/100. The cast
                        // truncates, so "0.004" gives 0/100.
                        uValue1 = (uint)(flValue * uValue2);
                    }

                    tmpIfdEntry.Value.Add(uValue1);
                    tmpIfdEntry.Value.Add(uValue2);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.valueSize = 8;
                    tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // FNumber
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FNUMBER))
            {
                // Raw FNumber is preferred over the TAG_AV string.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_AV))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AV];
                tmpIfdEntry = new IfdEntry();
                
                // The '.' test comes first, so "5.6/1" is handled as a decimal and the whole
                // string is passed to floatParse.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    uValue2 = 10;
                    // "5.6" gives round(56.0) = 56, so the entry is 56/10.
                    uValue1 = (uint)Math.Round(flValue * uValue2);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    uValue1 = Convert.ToUInt32(val[0]);
                    // "56/10" keeps its written parts: 56/10.
                    uValue2 = Convert.ToUInt32(val[1]);
                }
                else
                {
                    uValue1 = Convert.ToUInt32(value);
                    // "16" gives 16/1.
                    uValue2 = 1;
                }

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // SensitivityType
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SENSITIVITYTYPE))
            {
                // SensitivityType is written only by this method and only when present. Its value
                // must be a boxed ushort.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SENSITIVITYTYPE];
                tmpIfdEntry = new IfdEntry();
                
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SENSITIVITYTYPE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Exif Version
            byte[] byteObj1;
            // Default ExifVersion bytes, used when the source has no TAG_EXIFLEVEL.
            byteObj1 = new byte[4] { (byte)'0', (byte)'2', (byte)'3', (byte)'0' };
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXIFLEVEL))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXIFLEVEL];
                tmpIfdEntry = new IfdEntry();

                // Copies every source value as a byte while count stays fixed at 4, so a four-byte
                // source is assumed.
                for (int i = 0; i < tmpIfdEntryOld.Value.Count; i++)
                {
                    byte code = (byte)tmpIfdEntryOld.Value[i];
                    tmpIfdEntry.Value.Add(code);
                }
                tmpIfdEntry.count = 4;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXIFLEVEL;
                ifd.addEntry(tmpIfdEntry);
            }
            else
            {
                tmpIfdEntry = new IfdEntry();
                
                foreach (byte uwX in byteObj1)
                {
                    tmpIfdEntry.Value.Add(uwX);
                }
                tmpIfdEntry.count = 4;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXIFLEVEL;
                ifd.addEntry(tmpIfdEntry);
            }

            //
            // DateTimeOriginal
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DATETIMEORIGINAL_YYY))
            {
                tmpIfdEntry = new IfdEntry();
                
                // The seconds string is parsed as in makeIfdExif. "3600" lands one hour after the
                // base, and an unparsable string gives the base time itself.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL_YYY];
                value = (string)tmpIfdEntryOld.Value[0];
                bool flg = UInt32.TryParse(value, out uValue1);

                DateTime baseDateTime = new DateTime(1970, 1, 1, 0, 00, 00);
                DateTime calcDateTime;
                if (flg == true)
                {
                    calcDateTime = baseDateTime.AddSeconds(uValue1);
                }
                else
                {
                    calcDateTime = new DateTime(1970, 1, 1, 0, 00, 00);
                }

                value = calcDateTime.ToString("yyyy:MM:dd HH:mm:ss");

                tmpIfdEntry.Value.Add(value);
                // The formatted timestamp is always 19 characters, so count is 20 here.
                tmpIfdEntry.count = value.Length + 1;

                //-- Check
                if (tmpIfdEntry.count > Declaration.NUM4)
                {
                    tmpIfdEntry.valueSize = value.Length + 1;
                }
                else
                {
                    tmpIfdEntry.valueSize = 0;
                }

                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DATETIMEORIGINAL))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL];
                tmpIfdEntry = new IfdEntry();
                
                value = (string)tmpIfdEntryOld.Value[0];
                // Slash-separated source timestamps are normalised to colon separators. The count
                // copied from the source still matches because the length does not change.
                value = value.Replace("/", ":");

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // DateTimeDigitized
            tmpIfdEntry = new IfdEntry();
            
            // DateTimeDigitized uses the caller's strTime, with valueSize always set to length
            // plus one.
            tmpIfdEntry.Value.Add(strTime);
            tmpIfdEntry.count = strTime.Length + 1;
            tmpIfdEntry.valueSize = strTime.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_DATETIMEDIGITIZED;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // OffsetTime
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIME))
            {
                // OffsetTime is written only when the tag exists. If reading its string fails, an
                // empty string is written with count and valueSize 1, only the terminator.
                value = "";
                emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIME, ref value);
                if (emRet != EmReturn.OK)
                {
                    value = "";
                }
                
                tmpIfdEntry = new IfdEntry();

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = value.Length + 1;
                tmpIfdEntry.valueSize = value.Length + 1;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_OFFSETTIME;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // OffsetTimeOriginal
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIMEORIGINAL))
            {
                // Same rule for OffsetTimeOriginal: present tag, string read through getTagValue,
                // empty string on failure.
                value = "";
                emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIMEORIGINAL, ref value);
                if (emRet != EmReturn.OK)
                {
                    value = "";
                }

                tmpIfdEntry = new IfdEntry();

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = value.Length + 1;
                tmpIfdEntry.valueSize = value.Length + 1;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_OFFSETTIMEORIGINAL;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // OffsetTimeDigitized
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIMEDIGITIZED))
            {
                // Same rule for OffsetTimeDigitized.
                value = "";
                emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIMEDIGITIZED, ref value);
                if (emRet != EmReturn.OK)
                {
                    value = "";
                }

                tmpIfdEntry = new IfdEntry();

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = value.Length + 1;
                tmpIfdEntry.valueSize = value.Length + 1;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_OFFSETTIMEDIGITIZED;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ComponentsConfiguration
            byte[] byteObj2;
            // ComponentsConfiguration is fixed to these four bytes on every call.
            byteObj2 = new byte[4] { 1, 2, 3, 0 };
            tmpIfdEntry = new IfdEntry();
            
            foreach (byte uwX in byteObj2)
            {
                tmpIfdEntry.Value.Add(uwX);
            }
            tmpIfdEntry.count = 4;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_COMPONENTSCONFIGURATION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // CompressedBitsPerPixel
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL))
            {
                // CompressedBitsPerPixel is copied as an unsigned rational; both values must be
                // boxed uint.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ShutterSpeedValue
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SHUTTERSPEEDVALUE))
            {
                // ShutterSpeedValue is signed, so its two values must be boxed int and are written
                // as SRATIONAL.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SHUTTERSPEEDVALUE];
                tmpIfdEntry = new IfdEntry();
                
                value1 = (int)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(value1);
                value1 = (int)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(value1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SHUTTERSPEEDVALUE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ApertureValue
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_APERTUREVALUE))
            {
                // ApertureValue is unsigned: two boxed uint values written as RATIONAL.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_APERTUREVALUE];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_APERTUREVALUE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // BrightnessValue
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_BRIGHTNESSVALUE))
            {
                // BrightnessValue can be negative: two boxed int values written as SRATIONAL.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_BRIGHTNESSVALUE];
                tmpIfdEntry = new IfdEntry();
                
                value1 = (int)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(value1);
                value1 = (int)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(value1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_BRIGHTNESSVALUE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ExposureBiasValue
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIMEBIAS))
            {
                // The raw bias rational is preferred; the compensation string is the fallback.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIMEBIAS];
                tmpIfdEntry = new IfdEntry();
                
                value1 = (int)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(value1);
                value1 = (int)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(value1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIMEBIAS;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURE_COMPENSATION))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURE_COMPENSATION];
                tmpIfdEntry = new IfdEntry();
                
                // The compensation string uses three forms: "-0.3" gives -3/10, "-1/3" gives -1/3
                // and "1" gives 1/1.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    inDenominator = 10;
                    // Math.Round keeps -0.3f × 10, which may come out as -2.9999998, from
                    // truncating to -2.
                    inNumerator = (int)Math.Round(flValue * inDenominator);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    inNumerator = Convert.ToInt32(val[0]);
                    inDenominator = Convert.ToInt32(val[1]);
                }
                else
                {
                    inNumerator = Convert.ToInt32(value);
                    inDenominator = 1;
                }

                tmpIfdEntry.Value.Add(inNumerator);
                tmpIfdEntry.Value.Add(inDenominator);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.SRATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIMEBIAS;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // SubjectDistance
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SUBJECTDISTANCE))
            {
                // SubjectDistance is copied as a two-part unsigned rational.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SUBJECTDISTANCE];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SUBJECTDISTANCE;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // LightSource
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LIGHTSOURCE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_LIGHTSOURCE];
                tmpIfdEntry = new IfdEntry();
                
                // LightSource is copied as one boxed ushort.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_LIGHTSOURCE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Flash
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                // Only the exact text "OFF" gives 0; any other string gives 1.
                value = (string)tmpIfdEntryOld.Value[0];

                if (value == "OFF")
                {
                    uw1 = 0;
                }
                else
                {
                    uw1 = 1;
                }

                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(tmpIfdEntry);

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH];
                tmpIfdEntry = new IfdEntry();

                // The raw flash value is copied, preserving all bits of the stored ushort.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(tmpIfdEntry);
            }

            //
            // FocalLength
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALLENGTH))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH];
                tmpIfdEntry = new IfdEntry();
                
                // The raw focal length is preferred. Both of its values must be boxed uint.
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_PLUS];
                tmpIfdEntry = new IfdEntry();
                
                // The string focal length is parsed as decimal, fraction or whole number: "18.5"
                // gives 185/10.
                value = (string)tmpIfdEntryOld.Value[0];

                //-- Calcu
                if (value.IndexOf('.') >= 0)
                {
                    float flValue;
                    DortanexPhotoProUtility.floatParse(value, out flValue);
                    uValue2 = 10;
                    uValue1 = (uint)Math.Round(flValue * uValue2);
                }
                //-- Fraction
                else if (value.IndexOf('/') >= 0)
                {
                    string[] val = value.Split('/');
                    uValue1 = Convert.ToUInt32(val[0]);
                    uValue2 = Convert.ToUInt32(val[1]);
                }
                else
                {
                    uValue1 = Convert.ToUInt32(value);
                    uValue2 = 1;
                }

                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(tmpIfdEntry);

            }

            //-- Tag ---------------------------
            // FocalLengthIn35mmFilm
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM];
                tmpIfdEntry = new IfdEntry();
               
                // The raw 35 mm focal length is copied as one boxed ushort.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS];
                tmpIfdEntry = new IfdEntry();

                float flValue;
                // The float from the string is truncated to an int before the ushort conversion:
                // "27.9" becomes 27.
                DortanexPhotoProUtility.floatParse((string)tmpIfdEntryOld.Value[0], out flValue);
                uw1 = Convert.ToUInt16((int)flValue);
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_FILM;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // MakerNote
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAKERNOTE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTE];
                tmpIfdEntry = new IfdEntry();

                // MakerNote bytes are copied element by element; each must be a boxed byte. Sizes
                // and type are taken from the source entry.
                for (int i = 0; i < tmpIfdEntryOld.Value.Count; i++)
                {
                    byte code = (byte)tmpIfdEntryOld.Value[i];
                    tmpIfdEntry.Value.Add(code);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(tmpIfdEntry);

            }
            else
            {
                // The no-MakerNote case still emits a one-element UNDEFINED MakerNote entry and
                // leaves valueSize unassigned.
                tmpIfdEntry = new IfdEntry();
                
                uValue2 = (uint)0;
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // UserComment
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_USERCOMMENT))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_USERCOMMENT];
                tmpIfdEntry = new IfdEntry();

                // UserComment bytes are copied the same way, each a boxed byte. The tag is omitted
                // when the source lacks it.
                for (int i = 0; i < tmpIfdEntryOld.Value.Count; i++)
                {
                    byte code = (byte)tmpIfdEntryOld.Value[i];
                    tmpIfdEntry.Value.Add(code);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_USERCOMMENT;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Flashpix Version
            byteObj1 = new byte[4] { (byte)'0', (byte)'1', (byte)'0', (byte)'0' };
            // FlashpixVersion is written unconditionally from the four ASCII bytes shown.
            tmpIfdEntry = new IfdEntry();
            
            foreach (byte uwX in byteObj1)
            {
                tmpIfdEntry.Value.Add(uwX);
            }
            tmpIfdEntry.count = 4;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_FLASHPIXVERSION;
            ifd.addEntry(tmpIfdEntry);


            //-- Tag ---------------------------
            // Color Space
            tmpIfdEntry = new IfdEntry();
            
            // Case-sensitive "sRGB" gives 1; every other value gives 0xFFFF.
            if (colorSpace == "sRGB")
            {
                uw1 = 0x01;
            }
            else
            {
                uw1 = 0xffff;
            }
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_COLORSPACE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Pixel X Dimension
            tmpIfdEntry = new IfdEntry();
            
            // Image dimensions come from the caller's arguments and are stored as LONG values.
            tmpIfdEntry.Value.Add(pixelXDimension);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.LONG;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_PIXELXDIMENSION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Pixel Y Dimension
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(pixelYDimension);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.LONG;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_PIXELYDIMENSION;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Interoperability Offset
            if (interoperabilityOffsetFlag)
            {
                // With the flag set, an interoperability pointer entry is added holding a LONG of
                // 0. count is taken from Value.Count, which is 1.
                tmpIfdEntry = new IfdEntry();
                tmpIfdEntry.Value.Add((uint)(0));
                tmpIfdEntry.count = tmpIfdEntry.Value.Count;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.LONG;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_INTEROPERABILITYIFDPOINTER;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Sensing Method
            tmpIfdEntry = new IfdEntry();
            
            //-- 0x02 : One Chip Color Area Sensor
            uw1 = 0x02;
            // SensingMethod is written unconditionally as one SHORT.
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_SENSINGMETHOD;
            ifd.addEntry(tmpIfdEntry);


            //-- Tag ---------------------------
            // FocalPlaneXResolution
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANEXRES))
            {
                // Focal-plane X resolution is copied as a rational, with uValue1 as numerator and
                // uValue2 as denominator.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANEXRES];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue2 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALPLANEXRES;
                ifd.addEntry(tmpIfdEntry);
            }
            //-- Tag ---------------------------
            // FocalPlaneYResolution
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANEYRES))
            {
                // Focal-plane Y resolution is copied the same way; both values must be boxed uint.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANEYRES];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue2 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALPLANEYRES;
                ifd.addEntry(tmpIfdEntry);
            }
            //-- Tag ---------------------------
            // FocalPlaneResolutionUnit
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANERESUNIT))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANERESUNIT];
                tmpIfdEntry = new IfdEntry();
                
                // The resolution unit is one boxed ushort.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCALPLANERESUNIT;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // File Source
            tmpIfdEntry = new IfdEntry();
            
            //-- 0x03 : Digital Camera
            byte codeW3 = 3;
            // FileSource is one UNDEFINED byte, written unconditionally.
            tmpIfdEntry.Value.Add(codeW3);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_FILESOURCE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // CustomRendered
            tmpIfdEntry = new IfdEntry();
            
            // CustomRendered is fixed at 1 on every call.
            uw1 = 1;
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_CUSTOMRENDERED;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // ExposureMode

            uValue2 = 0;
            // ExposureMode defaults to 0 when neither source tag is present.
            uw1 = 0;
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SENSORSHAPE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SENSORSHAPE];
                value = (string)tmpIfdEntryOld.Value[0];
                // Any TAG_SENSORSHAPE text other than exactly one space selects 2, without
                // consulting the exposure program.
                if (value != " ")
                {
                    //Auto bracket
                    uw1 = 2;
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                    value = (string)tmpIfdEntryOld.Value[0];
                    if (value == "M")
                    {
                        //Manual
                        uw1 = 1;
                    }
                    else
                    {
                        //Auto
                        uw1 = 0;
                    }
                }

            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
            {
                // When there is no TAG_SENSORSHAPE, the exposure-program letter "M" gives 1; every
                // other letter gives 0.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                value = (string)tmpIfdEntryOld.Value[0];
                if (value == "M")
                {
                    //Manual
                    uw1 = 1;
                }
                else
                {
                    //Auto
                    uw1 = 0;
                }
            }

            tmpIfdEntry = new IfdEntry();
            
            // ExposureMode is emitted on every call.
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_EXPOSUREMODE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // WhiteBalance
            tmpIfdEntry = new IfdEntry();
            
            // As in makeIfdExif, white balance is read from ifdParam with an unguarded indexer, so
            // the parameter Ifd must hold TAG_WHITEBALANCE as a boxed ushort.
            tmpIfdEntryOld = ifdParam.list[(uint)EmTagID.TAG_WHITEBALANCE];
            uw1 = (ushort)tmpIfdEntryOld.Value[0];

            //---------------------------------------------------------
            // Set Only Auto
            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // DigitalZoomRatio
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DIGITALZOOMRATIO))
            {
                // DigitalZoomRatio is copied as an unsigned rational when present.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DIGITALZOOMRATIO];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DIGITALZOOMRATIO;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // SceneCaptureType
            tmpIfdEntry = new IfdEntry();
            
            //-- Check
            uw1 = 0;
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCAL_LENGTH_IN_35MM_PLUS];
                value = (string)tmpIfdEntryOld.Value[0];
                ushort.TryParse(value, out uw1);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CAMERA_MODEL_PLUS))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_PLUS];
                if ((string)tmpIfdEntryOld.Value[0] == "DORTANEX SD9" && fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCAL_LENGTH_PLUS))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_PLUS];
                    value = (string)tmpIfdEntryOld.Value[0];
                    ushort.TryParse(value, out uw1);
                    uw1 = (ushort)(uw1 * 1.7);
                }

            }
            uw1 = 0;

            tmpIfdEntry.Value.Add(uw1);
            tmpIfdEntry.count = 1;
            tmpIfdEntry.valueSize = 0;
            tmpIfdEntry.fieldType = EmFieldType.SHORT;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_SCENECAPTURETYPE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // ContrastControl
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CONTRASTCONTROL))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CONTRASTCONTROL];
                tmpIfdEntry = new IfdEntry();
                
                // Contrast, saturation and sharpness, here and in the next two blocks, are each
                // copied as one boxed ushort and written only when present.
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_CONTRASTCONTROL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // SaturationControl
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SATURATIONCONTROL))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SATURATIONCONTROL];
                tmpIfdEntry = new IfdEntry();
                
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SATURATIONCONTROL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // SharpnessControl
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SHAPENESSCONTROL))
            {
                // The sharpness tag is named TAG_SHAPENESSCONTROL in EmTagID and is used under
                // that name for both lookup and output.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SHAPENESSCONTROL];
                tmpIfdEntry = new IfdEntry();
                
                uw1 = (ushort)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uw1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.SHORT;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SHAPENESSCONTROL;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // ImageUniqueID
            value = "";
            // The stored unique ID is preferred. If reading it fails, a hex string is built from
            // the file header bytes instead.
            emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEUNIQUEID, ref value);
            if (emRet != EmReturn.OK)
            {
                value = "";
                for (int i = 0; i < Declaration.NUM16; i++)
                {
                    // Two uppercase hex digits per byte: bytes 1 and 171 give "01" and "AB".
                    value += fileInfo.FileHeader.uniqueIdentifier[i].ToString("X2");
                }
            }
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(value);
            tmpIfdEntry.count = value.Length + 1;
            tmpIfdEntry.valueSize = value.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_IMAGEUNIQUEID;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // BodySerialNumber
            value = "";
            // BodySerialNumber is written on every call. A missing or unreadable serial becomes an
            // empty string with count 1.
            emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_BODYSERIALNUMBER, ref value);
            if (emRet != EmReturn.OK)
            {
                value = "";
            }
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(value);
            tmpIfdEntry.count = value.Length + 1;
            tmpIfdEntry.valueSize = value.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_BODYSERIALNUMBER;
            ifd.addEntry(tmpIfdEntry);


            //-- Tag ---------------------------
            // MaxApertureUsingLens
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXAPERTURE_USING_LENS_YYY))
            {
                // MaxApertureUsingLens is copied as two boxed uint values under the same "_YYY"
                // tag ID.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTURE_USING_LENS_YYY];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_MAXAPERTURE_USING_LENS_YYY;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // LensMake
            value = "";
            // LensMake is written on every call, falling back to an empty string with count 1.
            emRet = fileInfo.IfdInfo.getTagValue(EmTagID.TAG_LENSMAKE, ref value);
            if (emRet != EmReturn.OK)
            {
                value = "";
            }
            tmpIfdEntry = new IfdEntry();
            
            tmpIfdEntry.Value.Add(value);
            tmpIfdEntry.count = value.Length + 1;
            tmpIfdEntry.valueSize = value.Length + 1;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_LENSMAKE;
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // LensModel
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LENSMODEL) && fileInfo.IfdInfo.Count != 0)
            {
                tmpIfdEntry = new IfdEntry();
                // fineIfdEntry's result is passed to addEntry directly, without changing its tag.
                tmpIfdEntry = fileInfo.fineIfdEntry(EmTagID.TAG_LENSMODEL);
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Optical Axis Angle
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OPTICAL_AXIS_ANGLE))
            {
                // OpticalAxisAngle is copied as an unsigned rational when present.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_OPTICAL_AXIS_ANGLE];
                tmpIfdEntry = new IfdEntry();
                
                uValue1 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue1);
                uValue1 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue1);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_OPTICAL_AXIS_ANGLE;
                ifd.addEntry(tmpIfdEntry);
            }
        }
        /// <summary>
        /// Fills the maker-note Ifd. It first copies selected entries from param, then takes a
        /// series of camera and processing tags from fileInfo, preferring "_YYY" variants that are
        /// copied and retagged. It adds the caller's photoProVersion string, parametric parameters,
        /// which for FOVi come from inFileInfo with remapped bits, file-type-dependent tags,
        /// tone-curve entries from param and focal-plane values. addPreviewImageOffsetFlag appends
        /// three extra fixed entries. param.list must actually be a SortedList&lt;uint,
        /// IfdEntry&gt;.
        /// </summary>
        public void makeIfdNote(ImageFileInfo fileInfo, 
                                string photoProVersion, 
                                string colorSpace,
                                Ifd ifd, 
                                Ifd param, 
                                ImageFileInfo inFileInfo, 
                                bool addPreviewImageOffsetFlag = false)
        {
            IfdEntry tmpIfdEntryOld = null;
            IfdEntry tmpIfdEntry = null;
            // uValue2 carries rational parts, tagId records which last-modifier key was found, and
            // value holds strings read from "_YYY" entries.
            uint uValue2 = 0;
            uint tagId = 0;
            string value = null;

            // The explicit cast throws InvalidCastException if param.list is any other collection
            // type. A SortedList is iterated in ascending key order, so matching entries are added
            // from lowest key to highest.
            foreach (KeyValuePair<uint, IfdEntry> kvp2 in (SortedList<uint, IfdEntry>)param.list)
            {
                IfdEntry tmpIfdEntry2 = kvp2.Value;
                // The test keeps keys with bit 0x00080000 set. 0x0008001C & 0x00080000 =
                // 0x00080000, which is greater than 0, so that key is copied, while a key such as
                // 0x0000001C gives 0 and is skipped.
                if ((kvp2.Key & 0x00080000) > 0)
                {
                    // These are param's own IfdEntry objects, passed to addEntry as they are
                    // rather than rebuilt here.
                    ifd.addEntry(tmpIfdEntry2);
                }
            }


            //-- Tag ---------------------------
            // SDK Version
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SDKIDENTIFY_YYY))
            {
                // The "_YYY" SDK entry is duplicated with the copy constructor and then given the
                // plain SDK tag ID.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SDKIDENTIFY_YYY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SDKIDENTIFY;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SDKIDENTIFY))
            {
                // Without a "_YYY" variant, the plain SDK entry is duplicated unchanged, including
                // its tag ID.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SDKIDENTIFY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Image Source
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_IMAGE_SOURCE_YYY))
            {
                // The "_YYY" image-source entry is copied and retagged to TAG_IMAGE_SOURCE.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_IMAGE_SOURCE_YYY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_IMAGE_SOURCE;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_IMAGE_SOURCE))
            {
                
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_IMAGE_SOURCE];
                // Fallback: a fresh entry is built from the source's value objects, with count,
                // valueSize and fieldType taken from the source.
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_IMAGE_SOURCE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // CaptureOneSetting
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_COS_SETTING_YYY))
            {
                // The "_YYY" setting entry wins and is copied under TAG_COS_SETTING.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_COS_SETTING_YYY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_COS_SETTING;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_COS_SETTING))
            {
                
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_COS_SETTING];
                // The plain TAG_COS_SETTING entry is copied value by value, with its size fields
                // unchanged.
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_COS_SETTING;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // FocusSetting
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CAMERA_MODEL_NAME_YYY))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_NAME_YYY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCUS_SETTING;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCUS_SETTING))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCUS_SETTING];
                // The plain focus-setting entry is copied value by value when it is used.
                tmpIfdEntry = new IfdEntry();

                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_FOCUS_SETTING;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Camera model name
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CAMERA_MODEL_NAME_YYY))
            {
                // The "_YYY" model name string is written as ASCII with count equal to the string
                // length and no terminator added. "ABCDEFGH" gives count 8 and valueSize 8, while
                // "ABC" gives count 3 and valueSize 0 if Declaration.NUM4 is at least 3.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_NAME_YYY];
                value = (string)tmpIfdEntryOld.Value[0];
                tmpIfdEntry = new IfdEntry();

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = value.Length;
                tmpIfdEntry.valueSize = (value.Length > Declaration.NUM4) ? value.Length : 0;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_CAMERA_MODEL_NAME;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CAMERA_MODEL_NAME))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CAMERA_MODEL_NAME];
                // The plain model-name entry is copied object by object, with count, valueSize and
                // fieldType kept from the source.
                tmpIfdEntry = new IfdEntry();
                foreach (Object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }

                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_CAMERA_MODEL_NAME;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // White Blance in case of Color Temperature mode
            //
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_WHITEBALANCEMODE);
            // The source file's white-balance mode is consulted only when param has no
            // TAG_WHITEBALANCEMODE entry of its own.
            if (tmpIfdEntry == null)
            {
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_DETAIL_YYY))
                {
                    
                    // The "_YYY" parametric-detail entry is copied whole and retagged as
                    // TAG_WHITEBALANCEMODE.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_DETAIL_YYY];
                    tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCEMODE;
                    ifd.addEntry(tmpIfdEntry);
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_WHITEBALANCEMODE))
                {
                    
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_WHITEBALANCEMODE];
                    // Otherwise the plain white-balance-mode entry is copied value by value.
                    tmpIfdEntry = new IfdEntry();
                    
                    foreach (object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCEMODE;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // Exposure program
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS))
            {
                // Here the "_PLUS" exposure-program entry is copied as stored, string included,
                // under the note tag, rather than mapped to a code as in the EXIF methods.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM_PLUS];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_NOTE_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_NOTE_EXPOSUREPROGRAM))
            {
                
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_NOTE_EXPOSUREPROGRAM];
                // The plain note exposure-program entry is the fallback and is copied unchanged.
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_NOTE_EXPOSUREPROGRAM;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Metering mode
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE_PLUS))
            {
                // The "_PLUS" metering entry is copied and stored under TAG_DP_COLOR_MODE.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_PLUS];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DP_COLOR_MODE;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DP_COLOR_MODE))
            {
                
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DP_COLOR_MODE];
                // Without it, an existing TAG_DP_COLOR_MODE entry is copied value by value.
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_DP_COLOR_MODE;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Mode
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PROC_MODE_YYY))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROC_MODE_YYY];
                tmpIfdEntry = new IfdEntry();

                // The "_YYY" mode string is written as ASCII with count equal to its length, and
                // valueSize is the length only above Declaration.NUM4.
                value = (string)tmpIfdEntryOld.Value[0];

                tmpIfdEntry.Value.Add(value);
                tmpIfdEntry.count = value.Length;
                tmpIfdEntry.valueSize = (value.Length > Declaration.NUM4) ? value.Length : 0;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_PROC_MODE;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PROC_MODE))
            {
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROC_MODE];
                tmpIfdEntry = new IfdEntry();

                // The plain mode entry is dispatched on the runtime type of Value[0]. A string
                // becomes ASCII, a ushort becomes SHORT, and any other type adds nothing.
                // valueSize is not assigned in either branch.
                if (tmpIfdEntryOld.Value[0] is string)
                {
                    value = (string)tmpIfdEntryOld.Value[0];
                    tmpIfdEntry.Value.Add(value);
                    tmpIfdEntry.count = value.Length;
                    tmpIfdEntry.fieldType = EmFieldType.ASCII;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PROC_MODE;
                    ifd.addEntry(tmpIfdEntry);
                }
                else if (tmpIfdEntryOld.Value[0] is ushort)
                {
                    // The boxed ushort is passed through as the same object, with count 1.
                    tmpIfdEntry.Value.Add(tmpIfdEntryOld.Value[0]);
                    tmpIfdEntry.count = 1;
                    tmpIfdEntry.fieldType = EmFieldType.SHORT;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PROC_MODE;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // Program
            //
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LAYER_SET_YYY))
            {
                
                // The "_YYY" layer-set entry is copied and retagged to TAG_LAYER_SET.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_LAYER_SET_YYY];
                tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_LAYER_SET;
                ifd.addEntry(tmpIfdEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LAYER_SET))
            {
                
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_LAYER_SET];
                // Fallback copy of the plain layer-set entry with its size fields.
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_LAYER_SET;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // lastModify
            tagId = 0;
            // Unlike the other blocks, the plain TAG_LAST_MODIFIER is preferred over its "_YYY"
            // variant. tagId stays 0 when neither exists, and that skips the block below.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LAST_MODIFIER))
            {
                tagId = (uint)EmTagID.TAG_LAST_MODIFIER;
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LAST_MODIFIER_YYY))
            {
                tagId = (uint)EmTagID.TAG_LAST_MODIFIER_YYY;
            }

            if (0 < tagId)
            {
                // Whichever key was found, the copy is stored under the plain tag ID and forced to
                // ASCII, with valueSize set equal to count.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[tagId];
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.count;
                tmpIfdEntry.fieldType = EmFieldType.ASCII;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_LAST_MODIFIER;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // PhotoPro version
            tmpIfdEntry = new IfdEntry();
            // The caller's photoProVersion string is written on every call with count equal to its
            // length and no terminator, so "1.2.3" gives count 5. A null string throws
            // NullReferenceException.
            tmpIfdEntry.tagId = (uint)EmTagID.TAG_PHOTOPRO_VERSION;
            tmpIfdEntry.count = photoProVersion.Length;
            tmpIfdEntry.valueSize = photoProVersion.Length;
            tmpIfdEntry.fieldType = EmFieldType.ASCII;
            tmpIfdEntry.Value.Add(photoProVersion);
            ifd.addEntry(tmpIfdEntry);

            //-- Tag ---------------------------
            // Setting information
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SETTING_INFO))
            {
                // Setting information is copied value by value when present, keeping source count,
                // size and type.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SETTING_INFO];
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_SETTING_INFO;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // Parametric setting
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_SETTING))
            {
                // The parametric setting is copied the same way when present.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_SETTING];
                tmpIfdEntry = new IfdEntry();
                
                foreach (object x in tmpIfdEntryOld.Value)
                {
                    tmpIfdEntry.Value.Add(x);
                }
                tmpIfdEntry.count = tmpIfdEntryOld.count;
                tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_PARAMETRIC_SETTING;
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // OpticalCorrectInformation
            if (fileInfo.FileType == EmFileType.FOVi)
            {
                // For FOVi files the parametric parameters come from inFileInfo, the separate file
                // passed by the caller, not from fileInfo. The "_YYY" variant is remapped bit by
                // bit.
                if (inFileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_PARAMETER_YYY))
                {
                    tmpIfdEntryOld = inFileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_PARAMETER_YYY];
                    tmpIfdEntry = new IfdEntry();
                    foreach (Object x in tmpIfdEntryOld.Value)
                    {
                        // Convert.ToUInt32 accepts any numeric boxed type, but throws
                        // OverflowException for a negative value.
                        uint bx = Convert.ToUInt32(x);

                        // This step and the next four clear bits 3 through 7 so the moved bits can
                        // be placed there.
                        if ((bx & 0x00000008) != 0)
                        {
                            bx &= 0xfffffff7;
                        }
                        if ((bx & 0x00000010) != 0)
                        {
                            bx &= 0xffffffef;
                        }
                        if ((bx & 0x00000020) != 0)
                        {
                            bx &= 0xffffffdf;
                        }
                        if ((bx & 0x00000040) != 0)
                        {
                            bx &= 0xffffffbf;
                        }
                        if ((bx & 0x00000080) != 0)
                        {
                            bx &= 0xffffff7f;
                        }

                        // Bits 17 through 21 are copied down by 14 positions into bits 3 through
                        // 7.
                        if ((bx & 0x00020000) != 0)
                        {
                            bx |= 0x00000008;
                        }
                        if ((bx & 0x00040000) != 0)
                        {
                            bx |= 0x00000010;
                        }
                        if ((bx & 0x00080000) != 0)
                        {
                            bx |= 0x00000020;
                        }
                        if ((bx & 0x00100000) != 0)
                        {
                            bx |= 0x00000040;
                        }
                        if ((bx & 0x00200000) != 0)
                        {
                            bx |= 0x00000080;
                        }

                        // After the copy, bits 17 through 21 are cleared.
                        if ((bx & 0x00020000) != 0)
                        {
                            bx &= 0xfffdffff;
                        }
                        if ((bx & 0x00040000) != 0)
                        {
                            bx &= 0xfffbffff;
                        }
                        if ((bx & 0x00080000) != 0)
                        {
                            bx &= 0xfff7ffff;
                        }
                        if ((bx & 0x00100000) != 0)
                        {
                            bx &= 0xffefffff;
                        }
                        if ((bx & 0x00200000) != 0)
                        {
                            bx &= 0xffdfffff;
                        }

                        // Bits 8 through 12 are cleared to make room for the second group.
                        if ((bx & 0x00000100) != 0)
                        {
                            bx &= 0xfffffeff;
                        }
                        if ((bx & 0x00000200) != 0)
                        {
                            bx &= 0xfffffdff;
                        }
                        if ((bx & 0x00000400) != 0)
                        {
                            bx &= 0xfffffbff;
                        }
                        if ((bx & 0x00000800) != 0)
                        {
                            bx &= 0xfffff7ff;
                        }
                        if ((bx & 0x00001000) != 0)
                        {
                            bx &= 0xffffefff;
                        }

                        // Bits 22 through 26 are copied down by 14 positions into bits 8 through
                        // 12.
                        if ((bx & 0x00400000) != 0)
                        {
                            bx |= 0x00000100;
                        }
                        if ((bx & 0x00800000) != 0)
                        {
                            bx |= 0x00000200;
                        }
                        if ((bx & 0x01000000) != 0)
                        {
                            bx |= 0x00000400;
                        }
                        if ((bx & 0x02000000) != 0)
                        {
                            bx |= 0x00000800;
                        }
                        if ((bx & 0x04000000) != 0)
                        {
                            bx |= 0x00001000;
                        }

                        // Finally bits 22 through 26 are cleared, so bits 17 to 26 all end up as
                        // 0.
                        if ((bx & 0x00400000) != 0)
                        {
                            bx &= 0xffbfffff;
                        }
                        if ((bx & 0x00800000) != 0)
                        {
                            bx &= 0xff7fffff;
                        }
                        if ((bx & 0x01000000) != 0)
                        {
                            bx &= 0xfeffffff;
                        }
                        if ((bx & 0x02000000) != 0)
                        {
                            bx &= 0xfdffffff;
                        }
                        if ((bx & 0x04000000) != 0)
                        {
                            bx &= 0xfbffffff;
                        }
                        // The net result is (bx & ~0x07FE1FF8) | ((bx >> 14) & 0x1FF8); bits 0–2,
                        // 13–16 and 27–31 are unchanged. Example: 0x00420088 loses 0x08 and 0x80,
                        // then gains 0x08 from bit 17 and 0x100 from bit 22, giving 0x00000108.
                        // Each result is stored as a uint.
                        tmpIfdEntry.Value.Add(bx);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PARAMETRIC_PARAMETER;
                    ifd.addEntry(tmpIfdEntry);
                }
                else if (inFileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_PARAMETER))
                {
                    // The plain FOVi parametric parameter is copied without any bit changes.
                    tmpIfdEntryOld = inFileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_PARAMETER];
                    tmpIfdEntry = new IfdEntry();
                    foreach (Object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PARAMETRIC_PARAMETER;
                    ifd.addEntry(tmpIfdEntry);
                }
            }
            else
            {
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_PARAMETER_YYY))
                {
                    // For other file types the "_YYY" parameter is copied from fileInfo without
                    // remapping and retagged to the plain ID.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_PARAMETER_YYY];
                    tmpIfdEntry = new IfdEntry();
                    foreach (Object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PARAMETRIC_PARAMETER;
                    ifd.addEntry(tmpIfdEntry);
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PARAMETRIC_PARAMETER))
                {
                    // The plain parameter is the fallback, copied unchanged.
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PARAMETRIC_PARAMETER];
                    tmpIfdEntry = new IfdEntry();
                    foreach (Object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PARAMETRIC_PARAMETER;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // Old DP level
            if (fileInfo.FileType == EmFileType.FOVi || fileInfo.FileType == EmFileType.FOVb || fileInfo.FileType == EmFileType.JPEG || fileInfo.FileType == EmFileType.TIFF)
            {
                // The old DP level is carried over only for FOVi, FOVb, JPEG and TIFF files, and
                // only when present.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OLD_DP_LEVEL))
                {
                    
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_OLD_DP_LEVEL];
                    tmpIfdEntry = new IfdEntry();
                    
                    foreach (object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_OLD_DP_LEVEL;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // Production.
            if (fileInfo.FileType == EmFileType.FOVb || fileInfo.FileType == EmFileType.DNG_Process6_Frame || fileInfo.FileType == EmFileType.DNG_Process6_Still || fileInfo.FileType == EmFileType.JPEG || fileInfo.FileType == EmFileType.TIFF)
            {
                // Production is carried over only for FOVb, the two DNG_Process6 types, JPEG and
                // TIFF.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PRODUCTION))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PRODUCTION];
                    tmpIfdEntry = new IfdEntry();
                    
                    foreach (object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_PRODUCTION;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // No3 image data
            //-- ORIGINAL_CORRECT_INFORMATION
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_HIGHLIGHTPIXCELSWITCH);
            // The highlight switch and tone curves below come from param, not from the file.
            // findIfdEntry results are null-checked, so absent entries are skipped and the entry
            // objects found are added as they are.
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }

            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_1ST_RANGE);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_2ND_RANGE);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_3RD_RANGE);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }

            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_4TH_RANGE);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_5TH_RANGE);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }

            // The four zone tone curves follow the same rule: each is added only when param holds
            // it.
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_SHADOW);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_DARK);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }
            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_LIGHT);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }

            tmpIfdEntry = param.findIfdEntry(EmTagID.TAG_TONECURVE_HIGHLIGHT);
            if (tmpIfdEntry != null)
            {
                ifd.addEntry(tmpIfdEntry);
            }

            if (fileInfo.FileType == EmFileType.FOVi || fileInfo.FileType == EmFileType.FOVb)
            {
                // The "_YYY" hue-zone entry is copied and retagged, but only for FOVi and FOVb
                // files.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DP_HUE_ZONE_YYY))
                {
                    tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DP_HUE_ZONE_YYY];
                    tmpIfdEntry = new IfdEntry();
                    
                    foreach (object x in tmpIfdEntryOld.Value)
                    {
                        tmpIfdEntry.Value.Add(x);
                    }
                    tmpIfdEntry.count = tmpIfdEntryOld.count;
                    tmpIfdEntry.valueSize = tmpIfdEntryOld.valueSize;
                    tmpIfdEntry.fieldType = tmpIfdEntryOld.fieldType;
                    tmpIfdEntry.tagId = (uint)EmTagID.TAG_DP_HUE_ZONE;
                    ifd.addEntry(tmpIfdEntry);
                }
            }

            //-- Tag ---------------------------
            // Process version
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_PROCESS_VERSION))
            {
                // Process version is duplicated through CreateIfd, keeping its original tag ID and
                // values.
                tmpIfdEntry = CreateIfd(fileInfo, EmTagID.TAG_PROCESS_VERSION);
                ifd.addEntry(tmpIfdEntry);
            }

            //-- Tag ---------------------------
            // FocalPlanRes X & Y
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAX_JPEG_DATA_WIDTH))
            {
                // The width entry's first two values, both boxed uint, are written as one RATIONAL
                // under the note X resolution tag.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAX_JPEG_DATA_WIDTH];
                tmpIfdEntry = new IfdEntry();
                
                uValue2 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue2);
                uValue2 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_NOTE_FOCALPLANEXRES;
                ifd.addEntry(tmpIfdEntry);
            }

            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAX_JPEG_DATA_HEIGHT))
            {
                // The height entry is converted the same way under the note Y resolution tag.
                tmpIfdEntryOld = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAX_JPEG_DATA_HEIGHT];
                tmpIfdEntry = new IfdEntry();
                
                uValue2 = (uint)tmpIfdEntryOld.Value[0];
                tmpIfdEntry.Value.Add(uValue2);
                uValue2 = (uint)tmpIfdEntryOld.Value[1];
                tmpIfdEntry.Value.Add(uValue2);
                tmpIfdEntry.count = 1;
                tmpIfdEntry.valueSize = 8;
                tmpIfdEntry.fieldType = EmFieldType.RATIONAL;
                tmpIfdEntry.tagId = (uint)EmTagID.TAG_NOTE_FOCALPLANEYRES;
                ifd.addEntry(tmpIfdEntry);
            }

            if (addPreviewImageOffsetFlag)
            {
                // With the flag set, two LONG entries of value 0 are added under raw tag IDs whose
                // bit 0x00080000 is set. Their count comes from Value.Count, which is 1.
                tmpIfdEntry = new IfdEntry();
                tmpIfdEntry.Value.Add((uint)(0));
                tmpIfdEntry.count = tmpIfdEntry.Value.Count;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.LONG;
                tmpIfdEntry.tagId = 0x0008001C;
                ifd.addEntry(tmpIfdEntry);

                tmpIfdEntry = new IfdEntry();
                tmpIfdEntry.Value.Add((uint)(0));
                tmpIfdEntry.count = tmpIfdEntry.Value.Count;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.LONG;
                tmpIfdEntry.tagId = 0x0008001D;
                ifd.addEntry(tmpIfdEntry);

                byte[] byteObj2;
                // The third flagged entry holds the four ASCII bytes '0','1','0','0' as UNDEFINED,
                // with count 4 taken from Value.Count.
                byteObj2 = new byte[4] { (byte)'0', (byte)'1', (byte)'0', (byte)'0' };
                tmpIfdEntry = new IfdEntry();
                
                foreach (byte uwX in byteObj2)
                {
                    tmpIfdEntry.Value.Add(uwX);
                }
                tmpIfdEntry.count = tmpIfdEntry.Value.Count;
                tmpIfdEntry.valueSize = 0;
                tmpIfdEntry.fieldType = EmFieldType.UNDEFINED;
                tmpIfdEntry.tagId = 0x0008001F;
                ifd.addEntry(tmpIfdEntry);
            }
        }
        #endregion

        #region certification
        /// <summary>
        /// Looks up an entry with fineIfdEntry and returns a copy made with IfdEntry's copy
        /// constructor, keeping the tag ID. Both callers in this file check ContainsKey before
        /// calling.
        /// </summary>
        private IfdEntry CreateIfd(ImageFileInfo imageFileInfo, EmTagID emTagID)
        {
            IfdEntry tmpIfdEntryOld = null;
            IfdEntry tmpIfdEntry = null;
            tmpIfdEntryOld = imageFileInfo.fineIfdEntry(emTagID);
            tmpIfdEntry = new IfdEntry(tmpIfdEntryOld);
            return tmpIfdEntry;
        }
        #endregion

        #region GPS
        /// <summary>
        /// Copies each GPS tag listed in TagIDConst.enifdGPSForWrite that the source file contains.
        /// Entries are added in that list's order, without conversion. Tags missing from the source
        /// are skipped.
        /// </summary>
        public void makeIfdGPS(ImageFileInfo fileInfo, Ifd ifd, Ifd param, ImageFileInfo inFileInfo, bool addPreviewImageOffsetFlag = false)
        {
            IfdEntry tmpIfdEntryOld = null;

            foreach (EmTagID tagId in TagIDConst.enifdGPSForWrite)
            {
                // The ContainsKey check guarantees that CreateIfd is called only for tags present
                // in fileInfo.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)tagId))
                {
                    ifd.addEntry(CreateIfd(fileInfo, tagId));
                }
            }
        }
        #endregion

    }
}
