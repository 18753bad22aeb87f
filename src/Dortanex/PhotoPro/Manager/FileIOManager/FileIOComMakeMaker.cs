/*
 * Builds Exif and maker-note directory entries for a file being written. It reads tags from the
 * source file's parsed IFD list (fileInfo.IfdInfo.list) and appends freshly built IfdEntry objects
 * to an output Ifd supplied by the caller. Many tags exist both as a standard ID and as a suffixed
 * variant that holds text; the code turns that text into the numeric SHORT, LONG, RATIONAL or
 * SRATIONAL form and writes it under the standard ID, while other tags get fixed values or come
 * from arguments such as the digitized time, colour space and pixel size. makeIfdExif and
 * makeIfdExif2 are alternative Exif builders: the second writes a superset of the first's tags in
 * a different order. makeIfdNote fills a maker-note IFD from the source file, a parameter Ifd and
 * a second file info, and makeIfdGPS copies the GPS tags listed in TagIDConst.enifdGPSForWrite.
 * The class keeps no state of its own, so each call only appends to the Ifd it is given.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// IFDを作成するクラス
    /// </summary>
    public class FileIOComMakeMaker
    {


        /// <summary>
        /// Appends the Exif entries for one output file to ifd, section by section, in the fixed
        /// order of the regions below. Preconditions: ifdParam must hold TAG_WHITEBALANCE, because
        /// it is read with the dictionary indexer, and strTime must not be null. Text variants are
        /// parsed with Convert, which throws on malformed or out-of-range text, so one bad source
        /// tag stops the method partway and leaves the entries already added in ifd. Casts such as
        /// (ushort)Value[0] unbox, so each stored object must have exactly the boxed type named in
        /// the cast.
        /// </summary>
        public void makeIfdExif( ImageFileInfo fileInfo, string strTime, string colorSpace,
                                 uint pixelXDimension, uint pixelYDimension,
                                 Ifd ifd, Ifd ifdParam, bool interoperabilityOffsetFlag = false )
        {
            // These three locals are reused by every section. Each section assigns newEntry a new
            // IfdEntry before filling it, so the entries added to ifd are separate objects.
            IfdEntry oldEntry = null;
            IfdEntry newEntry = null;
            string tagValue = null;


            #region TAG_EXPOSUREPROGRAM

            // The text form in TAG_EXPOSUREMODE_2 takes priority over a numeric
            // TAG_EXPOSUREPROGRAM, and the result is always written under TAG_EXPOSUREPROGRAM. If
            // neither tag exists, nothing is added for this region.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREMODE_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                newEntry = new IfdEntry();
                // The first value must be a string, or the cast throws InvalidCastException.
                string str = (string)oldEntry.Value[0];

                ushort vaule = 0;

                // Each single-letter code maps to a number from 0 to 8. Any other text, including
                // an empty string or a lowercase letter, falls to 9. Example: "A" gives 3, "L"
                // gives 8, "a" gives 9.
                switch( str )
                {
                    case "U":
                        vaule = 0;
                        break;
                    case "M":
                        vaule = 1;
                        break;
                    case "P":
                        vaule = 2;
                        break;
                    case "A":
                        vaule = 3;
                        break;
                    case "S":
                        vaule = 4;
                        break;
                    case "C":
                        vaule = 5;
                        break;
                    case "X":
                        vaule = 6;
                        break;
                    case "I":
                        vaule = 7;
                        break;
                    case "L":
                        vaule = 8;
                        break;
                    default:
                        vaule = 9;
                        break;
                }

                // count 1 with valueSize 0 is the pattern this class uses for a single SHORT or
                // LONG that needs no separate value area. The same settings recur in every
                // one-value numeric entry below.
                newEntry.Value.Add( vaule );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREPROGRAM ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM];
                newEntry = new IfdEntry();
                // The numeric tag is copied through as is. Unboxing requires the source value to
                // be a boxed ushort.
                ushort val = (ushort)oldEntry.Value[0];


                newEntry.Value.Add( val );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry( newEntry );
            }

            #endregion

            // FOVi files skip both ISO and recommended exposure index. For every other file type,
            // the text ISO variant wins over the numeric tag.
            if ( fileInfo.FileType != EmFileType.FOVi )
            {
                if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_ISOSPEEDRATINGS_2 ) )
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDRATINGS_2];
                    newEntry = new IfdEntry();
                    string str = (string)oldEntry.Value[0];

                    // Convert.ToUInt16 accepts decimal digits only: "400" gives 400, "ISO400"
                    // throws FormatException, and "70000" throws OverflowException.
                    ushort vaule = Convert.ToUInt16( str );

                    newEntry.Value.Add( vaule );
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.SHORT;
                    newEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDRATINGS;
                    ifd.addEntry( newEntry );
                }
                else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_ISOSPEEDRATINGS ) )
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDRATINGS];
                    newEntry = new IfdEntry();
                    ushort val = (ushort)oldEntry.Value[0];


                    newEntry.Value.Add( val );
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.SHORT;
                    newEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDRATINGS;
                    ifd.addEntry( newEntry );
                }


                // This check is independent of which ISO branch ran, so recommended exposure index
                // is copied as a LONG whenever the source has it. It also needs a boxed uint.
                if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX ) )
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX];
                    newEntry = new IfdEntry();

                    uint vaule = (uint)oldEntry.Value[0];

                    newEntry.Value.Add( vaule );
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.LONG;
                    newEntry.tagId = (uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX;
                    ifd.addEntry( newEntry );
                }
            }


            #region TAG_EXIFVERSION

            // The source bytes are copied one by one, and each element must be a boxed byte. count
            // is forced to 4 whatever the source length is.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXIFVERSION ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXIFVERSION];
                newEntry = new IfdEntry();

                foreach ( byte val in oldEntry.Value )
                {
                    newEntry.Value.Add( val );
                }
                newEntry.count = 4;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_EXIFVERSION;
                ifd.addEntry( newEntry );
            }

            else
            {
                // A fixed four-byte value is written when the source has no Exif version, so the
                // output always carries this tag.
                byte[] c = { 0x30, 0x32, 0x33, 0x30 };
                newEntry = new IfdEntry();
                foreach ( byte val in c )
                {
                    newEntry.Value.Add( val );
                }
                newEntry.count = 4;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_EXIFVERSION;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_DATETIMEORIGINAL
            
            // The legacy tag holds a whole number of seconds as text. Those seconds are added to
            // the base moment built just below. Example: "86400" lands exactly one day after the
            // base. Text that uint.TryParse rejects (letters, a sign, a value over uint.MaxValue)
            // leaves result false, and the base moment itself is written.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_OLDDATETIMEORIGINAL ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_OLDDATETIMEORIGINAL];
                newEntry = new IfdEntry();

                string val = (string)oldEntry.Value[0];
                uint val2;
                bool result = uint.TryParse( val, out val2 );
                var sTime = new DateTime( 1970, 1, 1, 0, 0, 0 );
                DateTime oTime;
                if( result == true )
                {
                    oTime = sTime.AddSeconds( val2 );
                }
                else
                {
                    oTime = new DateTime( 1970, 1, 1, 0, 0, 0 );
                }

                // The format string produces 19 characters, so count is 20 with the terminator.
                // The count > 4 test therefore always takes the first branch here, and valueSize
                // becomes 20.
                string str1 = oTime.ToString( "yyyy:MM:dd HH:mm:ss" );

                newEntry.Value.Add( str1 );
                newEntry.count = str1.Length + 1;
                if( newEntry.count > 4 )
                {
                    newEntry.valueSize = str1.Length + 1;
                }
                else
                {
                    newEntry.valueSize = 0;
                }
                newEntry.fieldType = EmFieldType.ASCII;
                newEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_DATETIMEORIGINAL ) )
            {
                // Used only when the legacy seconds tag is absent. The first value must be a
                // string.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];
                // python ではyear style 14つだったので、
                // ここでも以前と同じ形式にそろえる
                str = str.Replace( "/", ":" );

                // Replacing '/' with ':' swaps one character for one, so the length is unchanged.
                // That is why count, valueSize and fieldType can be copied from the old entry and
                // still match the new text.
                newEntry.Value.Add( str );
                newEntry.count = oldEntry.count;
                newEntry.valueSize = oldEntry.valueSize;
                newEntry.fieldType = oldEntry.fieldType;
                newEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry( newEntry );
            }
            
            #endregion

            // TAG_DATETIMEDIGITIZED
            newEntry = new IfdEntry();
            // Digitized time always comes from the strTime argument, never from the source. count
            // is Length + 1 to include the ASCII terminator. Here valueSize is set to the same
            // value without the four-byte check used for the original time.
            newEntry.Value.Add( strTime );
            newEntry.count = strTime.Length + 1;
            newEntry.valueSize = strTime.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_DATETIMEDIGITIZED;
            ifd.addEntry( newEntry );

            // TAG_COMPONENTSCONFIGURATION
            byte[] targetArrayTag920 = { 0x01, 0x02, 0x03, 0x00 };
            // Components configuration is always written as the fixed four bytes declared just
            // above, typed UNDEFINED with count 4.
            newEntry = new IfdEntry();
            foreach ( byte val in targetArrayTag920 )
            {
                newEntry.Value.Add( val );
            }
            newEntry.count = 4;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_COMPONENTSCONFIGURATION;
            ifd.addEntry( newEntry );


            // For non-FOVi files, a numeric exposure time is preferred and the text variant is the
            // fallback. This is the opposite order from ISO and exposure program.
            if ( fileInfo.FileType != EmFileType.FOVi )
            {
                if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSURETIME ) )
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME];
                    newEntry = new IfdEntry();

                    // A RATIONAL is stored as two values, numerator first and denominator second,
                    // each a boxed uint. valueSize 8 covers the two four-byte halves, while count
                    // stays 1 because it counts rationals.
                    uint val1 = (uint)oldEntry.Value[0];
                    newEntry.Value.Add( val1 );

                    uint val2 = (uint)oldEntry.Value[1];

                    newEntry.Value.Add( val2 );
                    newEntry.count = 1;
                    newEntry.valueSize = 8;
                    newEntry.fieldType = EmFieldType.RATIONAL;
                    newEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry( newEntry );
                }
                else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSURETIME_2 ) )
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME_2];
                    newEntry = new IfdEntry();

                    // The denominator starts at 100 so that the decimal branch below keeps two
                    // decimal places. The slash branch overwrites it.
                    uint numberator = 0;
                    uint denumerator = 100;

                    string str = (string)oldEntry.Value[0];

                    char splitChara = '/';
                    // IndexOf > 0 needs at least one character before the slash. "1/250" splits
                    // into 1 and 250, but "/250" goes to the decimal branch. UInt32.TryParse
                    // writes 0 to its out argument when parsing fails, so a bad half becomes 0.
                    // Text after a second slash is ignored.
                    if ( str.IndexOf( splitChara ) > 0 )
                    {
                        var splitStr = str.Split( splitChara );
                        UInt32.TryParse( splitStr[0], out numberator );
                        UInt32.TryParse( splitStr[1], out denumerator );
                    }
                    else
                    {
                        // The decimal path scales by 100 and truncates. Example: "0.5" gives
                        // 50/100, and "0.004" gives 0.4, which truncates to 0/100. If floatParse
                        // reports failure, the numerator stays 0.
                        float val1 = 0;
                        if( DortanexPhotoProUtility.floatParse( str, ref val1 ) )
                        {
                            numberator = (uint)( val1 * denumerator );
                        }
                    }

                    newEntry.Value.Add( numberator );
                    newEntry.Value.Add( denumerator );
                    newEntry.count = 1;
                    newEntry.valueSize = 8;
                    newEntry.fieldType = EmFieldType.RATIONAL;
                    newEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry( newEntry );
                }
            }


            // The numeric F-number is preferred. Its two boxed uint values are copied as one
            // RATIONAL.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FNUMBER ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add( val1 );

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add( val2 );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FNUMBER_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER_2];
                newEntry = new IfdEntry();

                // The initial 100 is a placeholder: each branch below sets its own denominator.
                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];
                // Text with a dot becomes tenths, rounded. Example: "5.6" gives 56/10. Math.Round
                // matters because 5.6f * 10 in float arithmetic may fall just under 56, and a
                // plain cast would truncate it to 55. The floatParse result is not checked, so a
                // parse failure leaves the value at 0 and writes 0/10.
                if( str.IndexOf( '.' ) >= 0 )
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse( str, ref val );
                    denumerator = 10;
                    numberator = (uint)Math.Round( val * denumerator );
                }
                else if( str.IndexOf( '/' ) >= 0 )
                {
                    var valArray = str.Split( '/' );
                    numberator = Convert.ToUInt32( valArray[0] );
                    denumerator = Convert.ToUInt32( valArray[1] );

                }
                else
                {
                    // A plain whole number becomes N/1. Example: "8" gives 8/1. Non-numeric text
                    // throws FormatException.
                    numberator = Convert.ToUInt32( str );
                    denumerator = 1;

                }


                newEntry.Value.Add( numberator );
                newEntry.Value.Add( denumerator );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry( newEntry );
            }

            #region TAG_FOCALLENGTH

            // Same rule as the F-number: the numeric rational comes first, then the text variant.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FOCALLENGTH ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add( val1 );

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add( val2 );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FOCALLENGTH_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH_2];
                newEntry = new IfdEntry();

                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];
                // Focal length text follows the F-number rules: "4.5" gives 45/10, "35/1" gives
                // 35/1, and "24" gives 24/1.
                if( str.IndexOf( '.' ) >= 0 )
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse( str, ref val );
                    denumerator = 10;
                    numberator = (uint)Math.Round( val * denumerator );
                }
                else if( str.IndexOf( '/' ) >= 0 )
                {
                    var valArray = str.Split( '/' );
                    numberator = Convert.ToUInt32( valArray[0] );
                    denumerator = Convert.ToUInt32( valArray[1] );

                }
                else
                {
                    numberator = Convert.ToUInt32( str );
                    denumerator = 1;

                }


                newEntry.Value.Add( numberator );
                newEntry.Value.Add( denumerator );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_FOCALLENGTHIN35MMFILM

            // The 35 mm equivalent is copied as a SHORT when present numerically. The value must
            // be a boxed ushort.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];
                newEntry.Value.Add( val );

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_35MMFOCALLENGTH ) )
            {
                // The text form is parsed as a float and then truncated by the (int) cast.
                // Example: "24.7" gives 24. Convert.ToUInt16 throws OverflowException for a
                // negative number or one above 65535. An unparsed string leaves 0.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_35MMFOCALLENGTH];
                newEntry = new IfdEntry();

                float val = 0;
                DortanexPhotoProUtility.floatParse( (string)oldEntry.Value[0], ref val );
                ushort vaule1 = Convert.ToUInt16( (int)val );

                newEntry.Value.Add( vaule1 );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_EXPOSUREBIASVALUE

            // Exposure bias is signed. Both halves must be boxed int and are written as one
            // SRATIONAL.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREBIASVALUE ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREBIASVALUE];
                newEntry = new IfdEntry();

                int val1 = (int)oldEntry.Value[0];
                newEntry.Value.Add( val1 );

                val1 = (int)oldEntry.Value[1];
                newEntry.Value.Add( val1 );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREBIASVALUE;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREBIASVALUE_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREBIASVALUE_2];
                newEntry = new IfdEntry();

                // These are signed counterparts of the F-number parsing. Example: "-0.7" gives
                // -7/10, "-1/3" gives -1/3, "+1/3" gives 1/3 because Convert.ToInt32 accepts a
                // leading sign, and "0" gives 0/1.
                int numberator = 0;
                int denumerator = 100;

                string str = (string)oldEntry.Value[0];
                if( str.IndexOf( '.' ) >= 0 )
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse( str, ref val );
                    denumerator = 10;
                    numberator = (int)Math.Round( val * denumerator );
                }
                else if( str.IndexOf( '/' ) >= 0 )
                {
                    var valArray = str.Split( '/' );
                    numberator = Convert.ToInt32( valArray[0] );
                    denumerator = Convert.ToInt32( valArray[1] );

                }
                else
                {
                    numberator = Convert.ToInt32( str );
                    denumerator = 1;

                }


                newEntry.Value.Add( numberator );
                newEntry.Value.Add( denumerator );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREBIASVALUE;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_MAXAPERTUREVALUE

            // Here the text variant is preferred over the numeric tag. The text is split on
            // spaces, and only the first token is treated as the f-number.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MAXAPERTUREVALUE_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTUREVALUE_2];
                newEntry = new IfdEntry();

                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];

                string[] valDataArray = str.Split( ' ' );
                float valData = 0;
                DortanexPhotoProUtility.floatParse( valDataArray[0], ref valData );
                float valdummy = 0;
                if( valDataArray.Length > 2 )
                {
                    DortanexPhotoProUtility.floatParse( valDataArray[2], ref valdummy );
                }


                // The f-number N is turned into an APEX aperture value, 2 * log2(N), expressed as
                // log10 ratios. Example: "2.8" gives 2.97, stored as round(29.7) = 30 over 10; "4"
                // gives 40/10. An N of 1 or less, or an unparsed token, leaves apex at 0 and
                // writes 0/10, which also keeps the log away from zero and negative input.
                double apex = 0;
                if( valData > 1 )
                {
                    apex = ( 2 * Math.Log10( (double)valData ) / Math.Log10( 2 ) );
                }


                denumerator = 10;
                numberator = (uint)Math.Round( apex * denumerator );


                newEntry.Value.Add( numberator );
                newEntry.Value.Add( denumerator );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_MAXAPERTUREVALUE;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MAXAPERTUREVALUE ) )
            {
                // The numeric form is copied unchanged. Both halves must be boxed uint.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTUREVALUE];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add( val1 );

                val1 = (uint)oldEntry.Value[1];
                newEntry.Value.Add( val1 );
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_MAXAPERTUREVALUE;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_METERINGMODE
            // The text variant wins. "A" maps to 2, "C" to 3 and "8" to 5. Every other string,
            // including empty, maps to 0.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_METERINGMODE_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_2];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];

                ushort vaule = 0;
                switch( str )
                {
                    case "A":
                        vaule = 2;
                        break;
                    case "C":
                        vaule = 3;
                        break;
                    case "8":
                        vaule = 5;
                        break;
                    default:
                        vaule = 0;
                        break;
                }


                newEntry.Value.Add( vaule );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_METERINGMODE ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];


                newEntry.Value.Add( val );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_FLASH
            // The flash text is compared case-sensitively. Exactly "OFF" gives 0, and any other
            // text, including "off" or an empty string, gives 1.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FLASH_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH_2];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];

                ushort vaule = 0;
                if( str == "OFF" )
                {
                    vaule = 0;
                }
                else
                {
                    vaule = 1;
                }


                newEntry.Value.Add( vaule );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry( newEntry );
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FLASH ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];


                newEntry.Value.Add( val );
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_MAKERNOTE

            // The maker note is copied byte by byte, and each element must be a boxed byte. count,
            // valueSize and fieldType are taken from the source, so a maker note of any length
            // passes through.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MAKERNOTE ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTE];
                newEntry = new IfdEntry();

                foreach( byte val in oldEntry.Value )
                {
                    newEntry.Value.Add( val );
                }
                newEntry.count = oldEntry.count;
                newEntry.valueSize = oldEntry.valueSize;
                newEntry.fieldType = oldEntry.fieldType;
                newEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry( newEntry );
            }
            else
            {
                // Without a source maker note, a single uint 0 is written as an UNDEFINED
                // placeholder so that the tag always exists. valueSize is not set here and keeps
                // whatever IfdEntry starts with.
                newEntry = new IfdEntry();
                uint numberator = 0;
                newEntry.Value.Add( numberator );
                newEntry.count = 1;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry( newEntry );
            }

            #endregion

            #region TAG_FLASHPIXVERSION

            // Flashpix version is always written from these four fixed bytes, typed UNDEFINED with
            // count 4.
            byte[] c2 = { 0x30, 0x31, 0x30, 0x30 };
            newEntry = new IfdEntry();
            foreach( byte val in c2 )
            {
                newEntry.Value.Add( val );
            }
            newEntry.count = 4;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_FLASHPIXVERSION;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_COLORSPACE

            newEntry = new IfdEntry();
            ushort colorSpaceval = 0;
            // The comparison is exact and case-sensitive. "sRGB" gives 1, and anything else,
            // including "srgb" or null, gives 65535.
            if( colorSpace == "sRGB" )
            {
                colorSpaceval = 1;
            }
            else
            {
                colorSpaceval = 65535;
            }

            newEntry.Value.Add( colorSpaceval );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_COLORSPACE;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_PIXELDIMENSION

            // Pixel width and height come straight from the arguments as LONG entries and are not
            // checked against the source.
            newEntry = new IfdEntry();
            newEntry.Value.Add( pixelXDimension );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.LONG;
            newEntry.tagId = (uint)EmTagID.TAG_PIXELXDIMENSION;
            ifd.addEntry( newEntry );

            newEntry = new IfdEntry();
            newEntry.Value.Add( pixelYDimension );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.LONG;
            newEntry.tagId = (uint)EmTagID.TAG_PIXELYDIMENSION;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_SENSINGMETHOD

            // Sensing method is always written with the fixed SHORT 2, whatever the source says.
            newEntry = new IfdEntry();

            ushort val4 = 2;
            newEntry.Value.Add( val4 );

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_SENSINGMETHOD;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_FILESOURCE

            // File source is a single fixed byte 3, typed UNDEFINED, so the value is one byte
            // rather than a SHORT.
            newEntry = new IfdEntry();

            byte val5 = 3;
            newEntry.Value.Add( val5 );

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_FILESOURCE;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_CUSTOMRENDERED

            // Custom rendered is always written as the fixed SHORT 1.
            newEntry = new IfdEntry();

            ushort val6 = 1;
            newEntry.Value.Add( val6 );

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_CUSTOMRENDERED;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_EXPOSUREMODE

            // The exposure mode defaults to 0 and is then refined. If TAG_AUTOHDR exists and its
            // text is anything but a single space (an empty string counts as different), the
            // result is 2. If that text is exactly one space, the result falls back to
            // TAG_EXPOSUREMODE_2. When there is no AUTOHDR tag, TAG_EXPOSUREMODE_2 is consulted
            // directly.
            ushort rangeMeasurement = 0;
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_AUTOHDR ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AUTOHDR];
                string str = (string)oldEntry.Value[0];

                // TAG_AUTOHDRが分かればそっち
                if( str != " " )
                {
                    rangeMeasurement = 2;
                }
                else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREMODE_2 ) )
                {
                    // TAG_EXPOSUREMODE分かればそっち
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                    // Only the exact text "M" gives 1. Every other exposure-mode string gives 0.
                    if( (string)oldEntry.Value[0] == "M" )
                    {
                        rangeMeasurement = 1;
                    }
                    else
                    {
                        rangeMeasurement = 0;    // AutoExposure
                    }
                }
            }
            else if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREMODE_2 ) )
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                if( (string)oldEntry.Value[0] == "M" )
                {
                    rangeMeasurement = 1;
                }
                else
                {
                    rangeMeasurement = 0;    // AutoExposure;
                }
            }

            // The entry is added even when no source tag exists, carrying the default 0.
            newEntry = new IfdEntry();
            newEntry.Value.Add( rangeMeasurement );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREMODE;
            ifd.addEntry( newEntry );

            #endregion

            #region TAG_WHITEBALANCE

            // White balance comes from ifdParam, not from the source file. The indexer throws
            // KeyNotFoundException when the tag is missing, and the stored value must be a boxed
            // ushort.
            oldEntry = ifdParam.list[(uint)EmTagID.TAG_WHITEBALANCE];
            ushort whiteBalance = (ushort)oldEntry.Value[0];

            newEntry = new IfdEntry();
            newEntry.Value.Add( whiteBalance );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCE;
            ifd.addEntry( newEntry );

            #endregion


            #region TAG_SCENECAPTURETYPE

            // Scene capture type is always written as the fixed SHORT 0.
            ushort sceneCaptureType = 0;

            newEntry = new IfdEntry();
            newEntry.Value.Add( sceneCaptureType );
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_SCENECAPTURETYPE;
            ifd.addEntry( newEntry );

            #endregion


            #region TAG_IMAGEUNIQUEID
            // getTagValue fills tagValue through ref and reports success with IFD_ENTRY_ERROR.OK.
            // Any other result discards tagValue and rebuilds the ID from the file header.
            tagValue = "";
            if( fileInfo.IfdInfo.getTagValue( EmTagID.TAG_IMAGEUNIQUEID, ref tagValue ) != IFD_ENTRY_ERROR.OK )
            {
                tagValue = "";
                // The fallback ID is built from the first 16 bytes of uniqueIdentifier, each as
                // two uppercase hex digits, giving 32 characters and a count of 33. Example: bytes
                // 0x0A, 0xFF start the string "0AFF". The header array must hold at least 16
                // elements, or the index throws.
                for( int i = 0; i < 16; i++ )
                {
                    tagValue += fileInfo.FileHeader.uniqueIdentifier[i].ToString( "X2" );
                }
            }

            newEntry = new IfdEntry();
            newEntry.Value.Add( tagValue );
            newEntry.count = tagValue.Length + 1;
            newEntry.valueSize = tagValue.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_IMAGEUNIQUEID;
            ifd.addEntry( newEntry );
            #endregion


            #region TAG_LENSMODEL
            // The lens model is added only when the tag exists and the source IFD is not empty.
            // The entry is the object fineIfdEntry returns, whereas CreateIfd wraps its result in
            // the IfdEntry copy constructor.
            if ( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_LENSMODEL ) && fileInfo.IfdInfo.Count != 0 )
            {
                newEntry = new IfdEntry();
                newEntry = fileInfo.fineIfdEntry( EmTagID.TAG_LENSMODEL );
                ifd.addEntry( newEntry );
            }
            #endregion
        }

        /// <summary>
        /// makeIfdExif2
        /// </summary>
        public void makeIfdExif2(ImageFileInfo fileInfo, string strTime, string colorSpace,
                                 uint pixelXDimension, uint pixelYDimension,
                                 Ifd ifd, Ifd ifdParam, bool interoperabilityOffsetFlag = false)
        {
            // Builds the Exif entries in a different order from makeIfdExif and adds many more
            // optional tags: sensitivity type, the three offset-time strings, compressed bits per
            // pixel, shutter speed, aperture, brightness, subject distance, light source, user
            // comment, focal-plane resolution, digital zoom, contrast, saturation, sharpness, body
            // serial number, lens make, lens specification and gamma. Every tag makeIfdExif writes
            // is written here too, using the same conversions. It has the same preconditions:
            // ifdParam must hold TAG_WHITEBALANCE and strTime must not be null.
            IfdEntry oldEntry = null;
            IfdEntry newEntry = null;
            string tagValue = null;

            // ISO and recommended exposure index come first in this method and are again skipped
            // for FOVi files. The text ISO variant wins over the numeric tag.
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISOSPEEDRATINGS_2))
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDRATINGS_2];
                    newEntry = new IfdEntry();
                    string str = (string)oldEntry.Value[0];

                    // Only plain decimal text converts: "800" gives 800. Text with letters throws
                    // FormatException, and values above 65535 throw OverflowException.
                    ushort vaule = Convert.ToUInt16(str);

                    newEntry.Value.Add(vaule);
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.SHORT;
                    newEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDRATINGS;
                    ifd.addEntry(newEntry);
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_ISOSPEEDRATINGS))
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_ISOSPEEDRATINGS];
                    newEntry = new IfdEntry();
                    ushort val = (ushort)oldEntry.Value[0];


                    newEntry.Value.Add(val);
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.SHORT;
                    newEntry.tagId = (uint)EmTagID.TAG_ISOSPEEDRATINGS;
                    ifd.addEntry(newEntry);
                }


                // Copied as a LONG whenever present. The value must be a boxed uint.
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX))
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX];
                    newEntry = new IfdEntry();

                    uint vaule = (uint)oldEntry.Value[0];

                    newEntry.Value.Add(vaule);
                    newEntry.count = 1;
                    newEntry.valueSize = 0;
                    newEntry.fieldType = EmFieldType.LONG;
                    newEntry.tagId = (uint)EmTagID.TAG_RECOMMENDEDEXPOSUREINDEX;
                    ifd.addEntry(newEntry);
                }
            }


            #region EXPOSUREPROGRAM
            // This mapping table duplicates the one in makeIfdExif, so a change to one letter code
            // must be made in both methods to keep their output consistent.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREMODE_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                newEntry = new IfdEntry();
                string str = (string)oldEntry.Value[0];

                ushort vaule = 0;

                switch (str)
                {
                    case "U":
                        vaule = 0;
                        break;
                    case "M":
                        vaule = 1;
                        break;
                    case "P":
                        vaule = 2;
                        break;
                    case "A":
                        vaule = 3;
                        break;
                    case "S":
                        vaule = 4;
                        break;
                    case "C":
                        vaule = 5;
                        break;
                    case "X":
                        vaule = 6;
                        break;
                    case "I":
                        vaule = 7;
                        break;
                    case "L":
                        vaule = 8;
                        break;
                    default:
                        vaule = 9;
                        break;
                }

                newEntry.Value.Add(vaule);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREPROGRAM))
            {
                // When only the numeric exposure program exists, it is copied unchanged as a
                // SHORT.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREPROGRAM];
                newEntry = new IfdEntry();
                ushort val = (ushort)oldEntry.Value[0];


                newEntry.Value.Add(val);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREPROGRAM;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region METERINGMODE
            // The same letter mapping as makeIfdExif: "A" gives 2, "C" gives 3, "8" gives 5,
            // anything else gives 0.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_2];
                newEntry = new IfdEntry();

                ushort vaule = 0;

                string str = (string)oldEntry.Value[0];
                switch (str)
                {
                    case "A":
                        vaule = 2;
                        break;
                    case "C":
                        vaule = 3;
                        break;
                    case "8":
                        vaule = 5;
                        break;
                    default:
                        vaule = 0;
                        break;
                }

                newEntry.Value.Add(vaule);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_METERINGMODE))
            {
                // The numeric metering mode is copied as is. The value must be a boxed ushort.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_METERINGMODE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region MAXAPERTUREVALUE
            // The text variant wins here too. Only the first space-separated token is used as the
            // f-number.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXAPERTUREVALUE_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTUREVALUE_2];
                newEntry = new IfdEntry();

                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];

                string[] valDataArray = str.Split(' ');
                float valData = 0;
                DortanexPhotoProUtility.floatParse(valDataArray[0], ref valData );
                float valdummy = 0;
                if (valDataArray.Length > 2)
                {
                    DortanexPhotoProUtility.floatParse(valDataArray[2], ref valdummy );
                }


                // APEX value 2 * log2(N) in tenths. Example: "5.6" gives 4.97, stored as 50/10;
                // "1.4" gives 0.97, stored as 10/10. Values of 1 or less are left at 0.
                double apex = 0;
                if (valData > 1)
                {
                    apex = (2 * Math.Log10((double)valData) / Math.Log10(2));
                }


                denumerator = 10;
                numberator = (uint)Math.Round(apex * denumerator);


                newEntry.Value.Add(numberator);
                newEntry.Value.Add(denumerator);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_MAXAPERTUREVALUE;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAXAPERTUREVALUE))
            {
                // The numeric max aperture is copied as one RATIONAL from two boxed uint values.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAXAPERTUREVALUE];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                val1 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val1);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_MAXAPERTUREVALUE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region EXPOSURETIME
            // Exposure time is placed after the aperture in this method. FOVi files skip it, and
            // the numeric form is preferred over the text form.
            if (fileInfo.FileType != EmFileType.FOVi)
            {
                if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIME))
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME];
                    newEntry = new IfdEntry();

                    uint val1 = (uint)oldEntry.Value[0];
                    newEntry.Value.Add(val1);

                    uint val2 = (uint)oldEntry.Value[1];

                    newEntry.Value.Add(val2);
                    newEntry.count = 1;
                    newEntry.valueSize = 8;
                    newEntry.fieldType = EmFieldType.RATIONAL;
                    newEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(newEntry);
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSURETIME_2))
                {
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSURETIME_2];
                    newEntry = new IfdEntry();

                    uint numberator = 0;
                    uint denumerator = 100;

                    string str = (string)oldEntry.Value[0];

                    char splitChara = '/';
                    // "1/60" gives 1/60. A slash in the first position sends the text to the
                    // decimal branch instead. A failed TryParse writes 0 into that half.
                    if (str.IndexOf(splitChara) > 0)
                    {
                        var splitStr = str.Split(splitChara);
                        UInt32.TryParse(splitStr[0], out numberator);
                        UInt32.TryParse(splitStr[1], out denumerator);
                    }
                    else
                    {
                        // Decimal seconds are scaled to hundredths and truncated. Example: "2.5"
                        // gives 250/100, and "0.001" gives 0/100.
                        float val1 = 0;
                        if (DortanexPhotoProUtility.floatParse(str, ref val1 ))
                        {
                            numberator = (uint)(val1 * denumerator);
                        }
                    }

                    newEntry.Value.Add(numberator);
                    newEntry.Value.Add(denumerator);
                    newEntry.count = 1;
                    newEntry.valueSize = 8;
                    newEntry.fieldType = EmFieldType.RATIONAL;
                    newEntry.tagId = (uint)EmTagID.TAG_EXPOSURETIME;
                    ifd.addEntry(newEntry);
                }
            }
            #endregion


            #region FNUMBER
            // F-number: the numeric rational comes first, then the text variant parsed as a
            // decimal (in tenths), a fraction, or a whole number.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FNUMBER))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FNUMBER_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FNUMBER_2];
                newEntry = new IfdEntry();

                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];
                // "2.8" gives 28/10 after rounding, "16/1" is taken as written, and "11" gives
                // 11/1. The two Convert branches throw on text that is not a plain number.
                if (str.IndexOf('.') >= 0)
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse(str, ref val );
                    denumerator = 10;
                    numberator = (uint)Math.Round(val * denumerator);
                }
                else if (str.IndexOf('/') >= 0)
                {
                    var valArray = str.Split('/');
                    numberator = Convert.ToUInt32(valArray[0]);
                    denumerator = Convert.ToUInt32(valArray[1]);

                }
                else
                {
                    numberator = Convert.ToUInt32(str);
                    denumerator = 1;

                }


                newEntry.Value.Add(numberator);
                newEntry.Value.Add(denumerator);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FNUMBER;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region SENSITIVITYTYPE
            // Sensitivity type has no text variant. It is copied only when present, as a SHORT
            // that must be a boxed ushort.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SENSITIVITYTYPE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SENSITIVITYTYPE];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_SENSITIVITYTYPE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region EXIFVERSION
            // Exif version: the source bytes are copied with count fixed at 4, or the fixed
            // fallback bytes are used when the tag is missing.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXIFVERSION))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXIFVERSION];
                newEntry = new IfdEntry();

                foreach (byte val in oldEntry.Value)
                {
                    newEntry.Value.Add(val);
                }
                newEntry.count = 4;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_EXIFVERSION;
                ifd.addEntry(newEntry);
            }
            else
            {
                byte[] exifVersion = { 0x30, 0x32, 0x33, 0x30 };
                newEntry = new IfdEntry();
                foreach (byte val in exifVersion)
                {
                    newEntry.Value.Add(val);
                }
                newEntry.count = 4;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_EXIFVERSION;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region DATETIMEORIGINAL
            // The legacy seconds-count text is turned into formatted time starting from the base
            // moment. A parse failure writes the base moment itself.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OLDDATETIMEORIGINAL))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_OLDDATETIMEORIGINAL];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];
                uint timeVal;
                bool result = uint.TryParse(str, out timeVal);
                var sTime = new DateTime(1970, 1, 1, 0, 0, 0);
                DateTime oTime;
                if (result == true)
                {
                    oTime = sTime.AddSeconds(timeVal);
                }
                else
                {
                    oTime = new DateTime(1970, 1, 1, 0, 0, 0);
                }

                // str is reused for the formatted result. Its fixed 19-character format makes
                // count 20, so valueSize is always set to 20.
                str = oTime.ToString("yyyy:MM:dd HH:mm:ss");

                newEntry.Value.Add(str);
                newEntry.count = str.Length + 1;
                if (newEntry.count > 4)
                {
                    newEntry.valueSize = str.Length + 1;
                }
                else
                {
                    newEntry.valueSize = 0;
                }
                newEntry.fieldType = EmFieldType.ASCII;
                newEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DATETIMEORIGINAL))
            {
                // The slash-to-colon swap keeps the string length, so the source count and
                // valueSize stay valid.
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DATETIMEORIGINAL];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];
                // python ではyear style 14つだったので、
                // ここでも以前と同じ形式にそろえる
                str = str.Replace("/", ":");

                newEntry.Value.Add(str);
                newEntry.count = oldEntry.count;
                newEntry.valueSize = oldEntry.valueSize;
                newEntry.fieldType = oldEntry.fieldType;
                newEntry.tagId = (uint)EmTagID.TAG_DATETIMEORIGINAL;
                ifd.addEntry(newEntry);
            }
            #endregion

            // TAG_DATETIMEDIGITIZED
            newEntry = new IfdEntry();
            // Digitized time is always taken from strTime, with count and valueSize both set to
            // Length + 1.
            newEntry.Value.Add(strTime);
            newEntry.count = strTime.Length + 1;
            newEntry.valueSize = strTime.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_DATETIMEDIGITIZED;
            ifd.addEntry(newEntry);

            #region OFFSETTIME
            // The offset time is written only when the tag key exists. If getTagValue still fails,
            // the tag is written with an empty string and a count of 1. Example: "+09:00" gives
            // count 7.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIME))
            {
                tagValue = "";
                if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIME, ref tagValue) != IFD_ENTRY_ERROR.OK)
                {
                    tagValue = "";
                }

                newEntry = new IfdEntry();
                newEntry.Value.Add(tagValue);
                newEntry.count = tagValue.Length + 1;
                newEntry.valueSize = tagValue.Length + 1;
                newEntry.fieldType = EmFieldType.ASCII;
                newEntry.tagId = (uint)EmTagID.TAG_OFFSETTIME;
                ifd.addEntry(newEntry);
            }
            #endregion


            #region OFFSETTIMEORIGINAL
            // Same handling for the original-time offset: it is written only when the key exists,
            // and becomes an empty string if the value cannot be read as text.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIMEORIGINAL))
            {
                tagValue = "";
                if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIMEORIGINAL, ref tagValue) != IFD_ENTRY_ERROR.OK)
                {
                    tagValue = "";
                }

                newEntry = new IfdEntry();
                newEntry.Value.Add(tagValue);
                newEntry.count = tagValue.Length + 1;
                newEntry.valueSize = tagValue.Length + 1;
                newEntry.fieldType = EmFieldType.ASCII;
                newEntry.tagId = (uint)EmTagID.TAG_OFFSETTIMEORIGINAL;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region OFFSETTIMEDIGITIZED
            // Same handling for the digitized-time offset.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_OFFSETTIMEDIGITIZED))
            {
                tagValue = "";
                if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_OFFSETTIMEDIGITIZED, ref tagValue) != IFD_ENTRY_ERROR.OK)
                {
                    tagValue = "";
                }

                newEntry = new IfdEntry();
                newEntry.Value.Add(tagValue);
                newEntry.count = tagValue.Length + 1;
                newEntry.valueSize = tagValue.Length + 1;
                newEntry.fieldType = EmFieldType.ASCII;
                newEntry.tagId = (uint)EmTagID.TAG_OFFSETTIMEDIGITIZED;
                ifd.addEntry(newEntry);
            }
            #endregion


            // TAG_COMPONENTSCONFIGURATION
            byte[] targetArrayTag920 = { 0x01, 0x02, 0x03, 0x00 };
            // Components configuration is always written from the fixed four bytes declared above.
            newEntry = new IfdEntry();
            foreach (byte val in targetArrayTag920)
            {
                newEntry.Value.Add(val);
            }
            newEntry.count = 4;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_COMPONENTSCONFIGURATION;
            ifd.addEntry(newEntry);

            #region COMPRESSEDBITSPERPIXEL
            // Compressed bits per pixel is copied as one RATIONAL when present, from two boxed
            // uint halves.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_COMPRESSEDBITSPERPIXEL;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region SHUTTERSPEEDVALUE
            // Shutter speed is signed. The halves must be boxed int and are written as SRATIONAL,
            // so a negative numerator survives.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SHUTTERSPEEDVALUE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SHUTTERSPEEDVALUE];
                newEntry = new IfdEntry();

                int val1 = (int)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                val1 = (int)oldEntry.Value[1];
                newEntry.Value.Add(val1);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_SHUTTERSPEEDVALUE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region APERTUREVALUE
            // The aperture value is copied as an unsigned RATIONAL when present. Unlike max
            // aperture, it has no text variant to convert.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_APERTUREVALUE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_APERTUREVALUE];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_APERTUREVALUE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region BRIGHTNESSVALUE
            // Brightness is signed and copied as SRATIONAL. Both halves must be boxed int.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_BRIGHTNESSVALUE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_BRIGHTNESSVALUE];
                newEntry = new IfdEntry();

                int val1 = (int)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                val1 = (int)oldEntry.Value[1];
                newEntry.Value.Add(val1);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_BRIGHTNESSVALUE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region EXPOSUREBIASVALUE
            // Exposure bias: the numeric SRATIONAL is preferred, and the signed text variant is
            // the fallback.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREBIASVALUE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREBIASVALUE];
                newEntry = new IfdEntry();

                int val1 = (int)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                val1 = (int)oldEntry.Value[1];
                newEntry.Value.Add(val1);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREBIASVALUE;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREBIASVALUE_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREBIASVALUE_2];
                newEntry = new IfdEntry();

                int numberator = 0;
                int denumerator = 100;

                string str = (string)oldEntry.Value[0];
                // "-1.3" gives -13/10, "2/3" gives 2/3, and "1" gives 1/1. The fraction and
                // whole-number branches throw on text that Convert.ToInt32 rejects.
                if (str.IndexOf('.') >= 0)
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse(str, ref val );
                    denumerator = 10;
                    numberator = (int)Math.Round(val * denumerator);
                }
                else if (str.IndexOf('/') >= 0)
                {
                    var valArray = str.Split('/');
                    numberator = Convert.ToInt32(valArray[0]);
                    denumerator = Convert.ToInt32(valArray[1]);

                }
                else
                {
                    numberator = Convert.ToInt32(str);
                    denumerator = 1;

                }


                newEntry.Value.Add(numberator);
                newEntry.Value.Add(denumerator);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.SRATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREBIASVALUE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region SUBJECTDISTANCE
            // Subject distance is copied as a RATIONAL when present. Only the first two values are
            // read.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SUBJECTDISTANCE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SUBJECTDISTANCE];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_SUBJECTDISTANCE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region LIGHTSOURCE
            // Light source is copied as a SHORT when present. The value must be a boxed ushort.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LIGHTSOURCE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_LIGHTSOURCE];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_LIGHTSOURCE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region FLASH
            // Flash text: exactly "OFF" gives 0, and anything else gives 1. The comparison is
            // case-sensitive.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH_2];
                newEntry = new IfdEntry();

                string str = (string)oldEntry.Value[0];

                ushort vaule = 0;
                if (str == "OFF")
                {
                    vaule = 0;
                }
                else
                {
                    vaule = 1;
                }

                newEntry.Value.Add(vaule);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FLASH))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FLASH];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];

                newEntry.Value.Add(val);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FLASH;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region FOCALLENGTH
            // Focal length: the numeric rational is preferred, and the text variant follows the
            // same decimal, fraction and whole-number rules as the F-number.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALLENGTH))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALLENGTH_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTH_2];
                newEntry = new IfdEntry();

                uint numberator = 0;
                uint denumerator = 100;

                string str = (string)oldEntry.Value[0];

                char splitChara = '.';
                // splitChara is the dot, so decimals become tenths. Example: "18.5" gives 185/10.
                // If floatParse fails, the value stays 0 and the result is 0/10.
                if (str.IndexOf(splitChara) >= 0)
                {
                    float val = 0;
                    DortanexPhotoProUtility.floatParse(str, ref val );
                    denumerator = 10;
                    numberator = (uint)Math.Round(val * denumerator);
                }
                else if (str.IndexOf('/') >= 0)
                {
                    var valArray = str.Split('/');
                    numberator = Convert.ToUInt32(valArray[0]);
                    denumerator = Convert.ToUInt32(valArray[1]);

                }
                else
                {
                    numberator = Convert.ToUInt32(str);
                    denumerator = 1;

                }

                newEntry.Value.Add(numberator);
                newEntry.Value.Add(denumerator);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTH;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region FOCALLENGTHIN35MMFILM
            // The 35 mm equivalent: the numeric SHORT comes first. The text fallback is truncated
            // to a whole number before Convert.ToUInt16, which throws on negatives or values above
            // 65535.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM];
                newEntry = new IfdEntry();

                ushort val = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM;
                ifd.addEntry(newEntry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_35MMFOCALLENGTH))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_35MMFOCALLENGTH];
                newEntry = new IfdEntry();

                float val = 0;
                DortanexPhotoProUtility.floatParse((string)oldEntry.Value[0], ref val );
                ushort vaule1 = Convert.ToUInt16((int)val);

                newEntry.Value.Add(vaule1);
                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALLENGTHIN35MMFILM;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region MAKERNOTE
            // The maker note is copied byte by byte with its original count, size and type.
            // Without one, a one-value UNDEFINED placeholder is written so the tag always exists.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_MAKERNOTE))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTE];
                newEntry = new IfdEntry();

                foreach (byte val in oldEntry.Value)
                {
                    newEntry.Value.Add(val);
                }
                newEntry.count = oldEntry.count;
                newEntry.valueSize = oldEntry.valueSize;
                newEntry.fieldType = oldEntry.fieldType;
                newEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(newEntry);
            }
            else
            {
                newEntry = new IfdEntry();
                uint numberator = 0;
                newEntry.Value.Add(numberator);
                newEntry.count = 1;
                newEntry.fieldType = EmFieldType.UNDEFINED;
                newEntry.tagId = (uint)EmTagID.TAG_MAKERNOTE;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region USERCOMMENT
            // The user comment is copied byte by byte only when present. Unlike the maker note, no
            // placeholder is written when it is missing.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_USERCOMMENT))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_USERCOMMENT];
                newEntry = new IfdEntry();

                foreach (byte val in oldEntry.Value)
                {
                    newEntry.Value.Add(val);
                }
                newEntry.count = oldEntry.count;
                newEntry.valueSize = oldEntry.valueSize;
                newEntry.fieldType = oldEntry.fieldType;
                newEntry.tagId = (uint)EmTagID.TAG_USERCOMMENT;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region FLASHPIXVERSION
            // Flashpix version is always written from the four fixed bytes.
            byte[] flashpixVersion = { 0x30, 0x31, 0x30, 0x30 };
            newEntry = new IfdEntry();
            foreach (byte val in flashpixVersion)
            {
                newEntry.Value.Add(val);
            }
            newEntry.count = 4;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_FLASHPIXVERSION;
            ifd.addEntry(newEntry);
            #endregion

            #region COLORSPACE

            newEntry = new IfdEntry();
            ushort colorSpaceval = 0;
            // Exact, case-sensitive "sRGB" gives 1. Every other value, including null, gives
            // 65535.
            if (colorSpace == "sRGB")
            {
                colorSpaceval = 1;
            }
            else
            {
                colorSpaceval = 65535;
            }

            newEntry.Value.Add(colorSpaceval);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_COLORSPACE;
            ifd.addEntry(newEntry);

            #endregion

            #region TAG_PIXELDIMENSION

            // Width and height are passed in by the caller and written as LONG without checks.
            newEntry = new IfdEntry();
            newEntry.Value.Add(pixelXDimension);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.LONG;
            newEntry.tagId = (uint)EmTagID.TAG_PIXELXDIMENSION;
            ifd.addEntry(newEntry);

            newEntry = new IfdEntry();
            newEntry.Value.Add(pixelYDimension);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.LONG;
            newEntry.tagId = (uint)EmTagID.TAG_PIXELYDIMENSION;
            ifd.addEntry(newEntry);

            // When the flag is set, a LONG 0 is written as a placeholder. count comes from
            // Value.Count, which is 1 here. The zero is not computed in this method.
            if (interoperabilityOffsetFlag)
            {
                newEntry = new IfdEntry();
                newEntry.Value.Add((uint)0);
                newEntry.count = newEntry.Value.Count;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.LONG;
                newEntry.tagId = (uint)EmTagID.TAG_INTEROPERABILITYOFFSET;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region TAG_SENSINGMETHOD

            // Sensing method is always the fixed SHORT 2.
            newEntry = new IfdEntry();

            ushort val4 = 2;
            newEntry.Value.Add(val4);

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_SENSINGMETHOD;
            ifd.addEntry(newEntry);

            #endregion

            #region TAG_FOCALPLANEXRESOLUTION
            // Focal-plane X resolution is copied as one RATIONAL from two boxed uint halves when
            // present.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANEXRESOLUTION))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANEXRESOLUTION];
                newEntry = new IfdEntry();

                uint val21 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val21);

                uint val22 = (uint)oldEntry.Value[1];

                newEntry.Value.Add(val22);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALPLANEXRESOLUTION;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region TAG_FOCALPLANEYRESOLUTION
            // Focal-plane Y resolution gets the same treatment as the X resolution above.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANEYRESOLUTION))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANEYRESOLUTION];
                newEntry = new IfdEntry();

                uint val23 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val23);

                uint val24 = (uint)oldEntry.Value[1];

                newEntry.Value.Add(val24);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALPLANEYRESOLUTION;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region TAG_FOCALPLANERESOLUTIONUNIT
            // The focal-plane resolution unit is copied as a SHORT. It is written independently of
            // whether the X and Y resolutions exist.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_FOCALPLANERESOLUTIONUNIT))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCALPLANERESOLUTIONUNIT];
                newEntry = new IfdEntry();

                ushort val25 = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val25);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_FOCALPLANERESOLUTIONUNIT;
                ifd.addEntry(newEntry);
            }
            #endregion
            #region FILESOURCE

            // File source is always one fixed UNDEFINED byte with value 3.
            newEntry = new IfdEntry();

            byte val5 = 3;
            newEntry.Value.Add(val5);

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.UNDEFINED;
            newEntry.tagId = (uint)EmTagID.TAG_FILESOURCE;
            ifd.addEntry(newEntry);

            #endregion

            #region CUSTOMRENDERED

            // Custom rendered is always the fixed SHORT 1.
            newEntry = new IfdEntry();

            ushort val6 = 1;
            newEntry.Value.Add(val6);

            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_CUSTOMRENDERED;
            ifd.addEntry(newEntry);

            #endregion

            #region EXPOSUREMODE

            // Same decision as in makeIfdExif. AUTOHDR text other than a single space gives 2; a
            // single space, or no AUTOHDR tag, falls back to TAG_EXPOSUREMODE_2, where "M" gives 1
            // and anything else gives 0. With no source tag at all, the result is 0.
            ushort rangeMeasurement = 0;
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_AUTOHDR))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AUTOHDR];
                string str = (string)oldEntry.Value[0];

                // TAG_AUTOHDRが分かればそっち
                if (str != " ")
                {
                    rangeMeasurement = 2;
                }
                else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREMODE_2))
                {
                    // TAG_EXPOSUREMODE分かればそっち
                    oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                    if ((string)oldEntry.Value[0] == "M")
                    {
                        rangeMeasurement = 1;
                    }
                    else
                    {
                        rangeMeasurement = 0;    // AutoExposure
                    }
                }
            }
            else if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_EXPOSUREMODE_2))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                if ((string)oldEntry.Value[0] == "M")
                {
                    rangeMeasurement = 1;
                }
                else
                {
                    rangeMeasurement = 0;    // AutoExposure;
                }
            }

            // The exposure mode is always added, so the default 0 is written when neither source
            // tag exists.
            newEntry = new IfdEntry();
            newEntry.Value.Add(rangeMeasurement);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_EXPOSUREMODE;
            ifd.addEntry(newEntry);

            #endregion

            #region WHITEBALANCE

            // White balance is read from ifdParam with the indexer, so ifdParam must contain the
            // tag or KeyNotFoundException is thrown.
            oldEntry = ifdParam.list[(uint)EmTagID.TAG_WHITEBALANCE];
            ushort whiteBalance = (ushort)oldEntry.Value[0];

            newEntry = new IfdEntry();
            newEntry.Value.Add(whiteBalance);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_WHITEBALANCE;
            ifd.addEntry(newEntry);
            #endregion

            #region DIGITALZOOMRATIO
            // The digital zoom ratio is copied as one RATIONAL when present.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_DIGITALZOOMRATIO))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_DIGITALZOOMRATIO];
                newEntry = new IfdEntry();

                uint val23 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val23);

                uint val24 = (uint)oldEntry.Value[1];

                newEntry.Value.Add(val24);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_DIGITALZOOMRATIO;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region SCENECAPTURETYPE

            // Scene capture type is always the fixed SHORT 0.
            ushort sceneCaptureType = 0;

            newEntry = new IfdEntry();
            newEntry.Value.Add(sceneCaptureType);
            newEntry.count = 1;
            newEntry.valueSize = 0;
            newEntry.fieldType = EmFieldType.SHORT;
            newEntry.tagId = (uint)EmTagID.TAG_SCENECAPTURETYPE;
            ifd.addEntry(newEntry);
            #endregion

            #region CONTRAST
            // Contrast is copied as a SHORT when present. The value must be a boxed ushort.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_CONTRAST))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CONTRAST];
                newEntry = new IfdEntry();

                ushort val1 = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_CONTRAST;
                ifd.addEntry(newEntry);

            }
            #endregion

            #region SATURATION

            // Saturation is copied the same way as contrast.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SATURATION))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SATURATION];
                newEntry = new IfdEntry();

                ushort val1 = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_SATURATION;
                ifd.addEntry(newEntry);

            }
            #endregion

            #region SHARPNESS
            // Sharpness is copied the same way as contrast.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_SHARPNESS))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SHARPNESS];
                newEntry = new IfdEntry();

                ushort val1 = (ushort)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                newEntry.count = 1;
                newEntry.valueSize = 0;
                newEntry.fieldType = EmFieldType.SHORT;
                newEntry.tagId = (uint)EmTagID.TAG_SHARPNESS;
                ifd.addEntry(newEntry);

            }
            #endregion

            #region IMAGEUNIQUEID
            // The image unique ID comes from the tag if getTagValue succeeds. Otherwise it is 32
            // uppercase hex digits from the first 16 header bytes, with a count of 33.
            tagValue = "";
            if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_IMAGEUNIQUEID, ref tagValue) != IFD_ENTRY_ERROR.OK)
            {
                tagValue = "";
                for (int i = 0; i < 16; i++)
                {
                    tagValue += fileInfo.FileHeader.uniqueIdentifier[i].ToString("X2");
                }
            }

            newEntry = new IfdEntry();
            newEntry.Value.Add(tagValue);
            newEntry.count = tagValue.Length + 1;
            newEntry.valueSize = tagValue.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_IMAGEUNIQUEID;
            ifd.addEntry(newEntry);
            #endregion

            #region BODYSERIALNUMBER
            // The body serial number is always written. When the tag is missing or unreadable, it
            // is an empty string with a count of 1.
            tagValue = "";
            if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_BODYSERIALNUMBER, ref tagValue) != IFD_ENTRY_ERROR.OK)
            {
                tagValue = "";
            }

            newEntry = new IfdEntry();
            newEntry.Value.Add(tagValue);
            newEntry.count = tagValue.Length + 1;
            newEntry.valueSize = tagValue.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_BODYSERIALNUMBER;
            ifd.addEntry(newEntry);
            #endregion

            #region LENSSPECIFICATION

            // Lens specification: only Value[0] and Value[1] are read, and they are written as a
            // single RATIONAL with count 1. Any further source values are not carried over.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LENSSPECIFICATION))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_LENSSPECIFICATION];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_LENSSPECIFICATION;
                ifd.addEntry(newEntry);
            }
            #endregion

            #region LENSMAKE
            // Lens make is always written, falling back to an empty string with a count of 1 when
            // it cannot be read.
            tagValue = "";
            if (fileInfo.IfdInfo.getTagValue(EmTagID.TAG_LENSMAKE, ref tagValue) != IFD_ENTRY_ERROR.OK)
            {
                tagValue = "";
            }

            newEntry = new IfdEntry();
            newEntry.Value.Add(tagValue);
            newEntry.count = tagValue.Length + 1;
            newEntry.valueSize = tagValue.Length + 1;
            newEntry.fieldType = EmFieldType.ASCII;
            newEntry.tagId = (uint)EmTagID.TAG_LENSMAKE;
            ifd.addEntry(newEntry);
            #endregion

            #region LENSMODEL
            // The lens model is added only when the tag exists and the source IFD count is not
            // zero, using the entry returned by fineIfdEntry.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_LENSMODEL) && fileInfo.IfdInfo.Count != 0)
            {
                newEntry = new IfdEntry();
                newEntry = fileInfo.fineIfdEntry(EmTagID.TAG_LENSMODEL);
                ifd.addEntry(newEntry);
            }
            #endregion

            #region GAMMA
            // Gamma is copied as one RATIONAL from two boxed uint halves when present.
            if (fileInfo.IfdInfo.list.ContainsKey((uint)EmTagID.TAG_GAMMA))
            {
                oldEntry = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_GAMMA];
                newEntry = new IfdEntry();

                uint val1 = (uint)oldEntry.Value[0];
                newEntry.Value.Add(val1);

                uint val2 = (uint)oldEntry.Value[1];
                newEntry.Value.Add(val2);
                newEntry.count = 1;
                newEntry.valueSize = 8;
                newEntry.fieldType = EmFieldType.RATIONAL;
                newEntry.tagId = (uint)EmTagID.TAG_GAMMA;
                ifd.addEntry(newEntry);
            }
            #endregion
        }

        /// <summary>
        /// サマリー: DortanexMakerNote IFDを更新する
        /// 
        /// 引数:
        ///  fileInfo:
        ///    入力  IFD構造体 オリジナルファイルのIFD構造体インスタンス
        ///  photoProVersion:
        ///    入力  PhotoPro Version情報
        ///  colorSpace:
        ///    入力  カラースペース情報
        ///  ifd:
        ///    出力  書き出しIFD情報構造体
        ///  param:
        ///    入力  書き出し時のImageParam情報構造体
        ///  inFileInfo:
        ///    入力  書き出し時の追加Param情報
        ///  addPreviewImageOffsetFlag:
        ///    入力  プレビュー画像のオフセット関連タグを追加するか
        /// 
        /// 戻り値:
        ///  なし
        /// </summary>
        public void makeIfdNote(ImageFileInfo fileInfo, string photoProVersion, string colorSpace,
                                Ifd ifd, Ifd param,
                                ImageFileInfo inFileInfo, bool addPreviewImageOffsetFlag = false)
        {
            // oldIfd and newIfd are reused per tag, and str holds the text for the entries rebuilt
            // as ASCII. The method appends to ifd in this order: param entries selected by the key
            // mask, then tags renamed or copied from fileInfo, then process flags, which may be
            // taken from inFileInfo, then selected param tone-curve entries, then optional
            // placeholders.
            IfdEntry oldIfd = null;
            IfdEntry newIfd = null;
            string str = null;


            // カメラパラメータ参照リスト
            foreach( KeyValuePair<uint, IfdEntry> kvp in param.list )
            {
                // Every param entry whose key has the 0x00080000 bit set is added as the same
                // object, not a copy. Example: a key of 0x00080001 passes, while 0x00010001 does
                // not.
                IfdEntry val = kvp.Value;
                // Tag部分が分かれば出力側に追加
                if( ( kvp.Key & ( 0x00080000 ) ) != 0 )
                {
                    ifd.addEntry( val );
                }
            }


            #region DortanexMakerNote IFD
            // The pattern used through this region is that a _2 or _3 variant wins, is duplicated
            // with the IfdEntry copy constructor, and is renamed to the canonical tag ID. The
            // canonical tag is used only when no variant exists.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MAKERNOTEVERSION_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTEVERSION_2];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_MAKERNOTEVERSION;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MAKERNOTEVERSION ) )
            {
                // The canonical maker-note version is duplicated with the copy constructor without
                // setting tagId.
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MAKERNOTEVERSION];
                newIfd = new IfdEntry( oldIfd );
                ifd.addEntry( newIfd );
            }


            // Processing backend: the variant is duplicated and renamed. Otherwise the canonical
            // tag's values, count, size and type are copied field by field into a new entry.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSINGBACKEND_3 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSINGBACKEND_3];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSINGBACKEND;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSINGBACKEND ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSINGBACKEND];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSINGBACKEND;
                ifd.addEntry( newIfd );
            }


            // The processing backend version follows the same variant-first rule as the backend.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSINGBACKENDVER_3 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSINGBACKENDVER_3];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSINGBACKENDVER;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSINGBACKENDVER ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSINGBACKENDVER];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSINGBACKENDVER;
                ifd.addEntry( newIfd );
            }


            // The AF mode variant is renamed to TAG_AFMODE. Otherwise the canonical AF mode values
            // are copied field by field.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_AFMODE_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AFMODE_2];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_AFMODE;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_AFMODE ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AFMODE];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_AFMODE;
                ifd.addEntry( newIfd );
            }

            // TAG_AFMODE_2 feeds a second output tag. Its text is also written as an ASCII focus
            // setting, with count equal to the string length and no terminator added. Example:
            // "AF-S" has length 4, so valueSize is 0, while "AF-C-Ex" has length 7, so valueSize
            // is 7.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_AFMODE_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AFMODE_2];
                str = (string)oldIfd.Value[0];
                newIfd = new IfdEntry();
                newIfd.Value.Add( str );
                newIfd.count = str.Length;
                if( newIfd.count > 4 )
                {
                    newIfd.valueSize = str.Length;
                }
                else
                {
                    newIfd.valueSize = 0;
                }
                newIfd.fieldType = EmFieldType.ASCII;
                newIfd.tagId = (uint)EmTagID.TAG_FOCUSSETTING;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_FOCUSSETTING ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_FOCUSSETTING];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_FOCUSSETTING;
                ifd.addEntry( newIfd );
            }



            // The file's white-balance mode is skipped whenever param has a TAG_WHITEBALANCEMODE
            // entry. findIfdEntry returning null is the only case in which this block adds
            // anything.
            if( param.findIfdEntry( EmTagID.TAG_WHITEBALANCEMODE ) == null )
            {
                // TAG_TEMPERATUREAUTO, when present, is duplicated and written under the
                // white-balance mode ID. Otherwise the canonical white-balance mode is copied.
                if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_TEMPERATUREAUTO ) )
                {
                    oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_TEMPERATUREAUTO];
                    newIfd = new IfdEntry( oldIfd );
                    newIfd.tagId = (uint)EmTagID.TAG_WHITEBALANCEMODE;
                    ifd.addEntry( newIfd );
                }
                else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_WHITEBALANCEMODE ) )
                {
                    oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_WHITEBALANCEMODE];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        newIfd.Value.Add( val );
                    }
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_WHITEBALANCEMODE;
                    ifd.addEntry( newIfd );
                }
            }


            // The same exposure-mode text that makeIfdExif turns into numbers is copied here
            // unchanged, renamed to the exposure-mode-setting tag.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREMODE_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODE_2];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_EXPOSUREMODESETTING;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_EXPOSUREMODESETTING ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_EXPOSUREMODESETTING];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_EXPOSUREMODESETTING;
                ifd.addEntry( newIfd );
            }

            // The metering-mode text variant is duplicated unchanged under the
            // metering-mode-setting ID. Otherwise the canonical setting is copied.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_METERINGMODE_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODE_2];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_METERINGMODESETTING;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_METERINGMODESETTING ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_METERINGMODESETTING];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_METERINGMODESETTING;
                ifd.addEntry( newIfd );
            }


            // The mode ID variant must hold a string. It is rewritten as ASCII with count equal to
            // its length and no terminator; strings longer than four characters get valueSize
            // equal to that length.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MODEID_3 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MODEID_3];
                newIfd = new IfdEntry();
                str = (string)oldIfd.Value[0];
                newIfd.Value.Add( str );
                newIfd.count = str.Length;
                if( newIfd.count > 4 )
                {
                    newIfd.valueSize = str.Length;
                }
                else
                {
                    newIfd.valueSize = 0;
                }
                newIfd.fieldType = EmFieldType.ASCII;
                newIfd.tagId = (uint)EmTagID.TAG_MODEID;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_MODEID ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_MODEID];
                newIfd = new IfdEntry();

                // The canonical mode ID may hold either a string or a ushort. Each type gets a
                // matching field type, and a value of any other type adds no entry. valueSize is
                // not set in either branch.
                if( oldIfd.Value[0] is string )
                {
                    str = (string)oldIfd.Value[0];
                    newIfd.Value.Add( str );
                    newIfd.count = str.Length;
                    newIfd.fieldType = EmFieldType.ASCII;
                    newIfd.tagId = (uint)EmTagID.TAG_MODEID;
                    ifd.addEntry( newIfd );
                }
                else if( oldIfd.Value[0] is ushort )
                {
                    newIfd.Value.Add( oldIfd.Value[0] );
                    newIfd.count = 1;
                    newIfd.fieldType = EmFieldType.SHORT;
                    newIfd.tagId = (uint)EmTagID.TAG_MODEID;
                    ifd.addEntry( newIfd );
                }
            }


            // Burst shot: the variant is duplicated and renamed. Otherwise the canonical tag is
            // copied field by field.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_BURSTSHOT_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_BURSTSHOT_2];
                newIfd = new IfdEntry( oldIfd );
                newIfd.tagId = (uint)EmTagID.TAG_BURSTSHOT;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_BURSTSHOT ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_BURSTSHOT];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_BURSTSHOT;
                ifd.addEntry( newIfd );
            }


            // tagNo 0 means neither drive-mode tag was found. This relies on neither enum value
            // being 0.
            uint tagNo = 0;
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_DRIVEMODE_2 ) )
            {
                tagNo = (uint)EmTagID.TAG_DRIVEMODE_2;
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_DRIVEMODE ) )
            {
                tagNo = (uint)EmTagID.TAG_DRIVEMODE;
            }

            if( tagNo > 0 )
            {
                // Whichever drive-mode tag was found, its values are written under TAG_DRIVEMODE_2
                // as ASCII, with valueSize set from the source count rather than the source
                // valueSize.
                oldIfd = fileInfo.IfdInfo.list[tagNo];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.count;
                newIfd.fieldType = EmFieldType.ASCII;
                newIfd.tagId = (uint)EmTagID.TAG_DRIVEMODE_2;
                ifd.addEntry( newIfd );
            }



            // The PhotoPro version argument is always written as ASCII, with count and valueSize
            // equal to its length. A null argument throws at the Length access.
            newIfd = new IfdEntry();
            newIfd.tagId = (uint)EmTagID.TAG_PHOTOPROVERSION;
            newIfd.count = photoProVersion.Length;
            newIfd.valueSize = photoProVersion.Length;
            newIfd.fieldType = EmFieldType.ASCII;
            newIfd.Value.Add( photoProVersion );
            ifd.addEntry( newIfd );



            // The sensor-area crop is copied field by field when present, keeping the source type
            // and sizes.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_SENSORAREACROP ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SENSORAREACROP];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_SENSORAREACROP;
                ifd.addEntry( newIfd );
            }


            // The SD version is copied field by field when present.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_SDVERSION ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_SDVERSION];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_SDVERSION;
                ifd.addEntry( newIfd );
            }


            // For FOVi files the process flags are read from inFileInfo instead of fileInfo. A
            // candidate flag is preferred there and is remapped bit by bit. For other file types,
            // the candidate or the plain flag from fileInfo is copied unchanged.
            if( fileInfo.FileType == EmFileType.FOVi )
            {
                if( inFileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_CANDIDATEPROCESSFLAG ) )
                {
                    oldIfd = inFileInfo.IfdInfo.list[(uint)EmTagID.TAG_CANDIDATEPROCESSFLAG];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        // Each flag value is converted with Convert.ToUInt32, which throws for
                        // values that cannot be converted. The steps below move two five-bit
                        // groups down and keep every other bit as it was.
                        uint valInt = Convert.ToUInt32( val );

                        // The first step clears the bits 0x8 to 0x80. It runs before the copy so
                        // that old low bits cannot survive alongside the moved ones.
                        if( ( valInt & 0x8 ) != 0 )                // RemoveFlares
                        {
                            valInt = valInt & ( ~(uint)0x8 );
                        }
                        if( ( valInt & 0x10 ) != 0 )                // DynamicRangeOptimizer_Redistribute
                        {
                            valInt = valInt & ( ~(uint)0x10 );
                        }
                        if( ( valInt & 0x20 ) != 0 )                // DynamicRangeOptimizer_Restore
                        {
                            valInt = valInt & ( ~(uint)0x20 );
                        }
                        if( ( valInt & 0x40 ) != 0 )                // DynamicRangeOptimizer_WhiteLimit
                        {
                            valInt = valInt & ( ~(uint)0x40 );
                        }
                        if( ( valInt & 0x80 ) != 0 )                // DynamicRangeOptimizer_Expansion
                        {
                            valInt = valInt & ( ~(uint)0x80 );
                        }

                        // The bits 0x20000 to 0x200000 are copied down to 0x8 to 0x80, in matching
                        // order.
                        if( ( valInt & 0x20000 ) != 0 )              // DetailOptimizer_LSC
                        {
                            valInt = valInt | 0x8;
                        }
                        if( ( valInt & 0x40000 ) != 0 )             // DetailOptimizer_Shading
                        {
                            valInt = valInt | 0x10;
                        }
                        if( ( valInt & 0x80000 ) != 0 )              // DetailOptimizer_CA
                        {
                            valInt = valInt | 0x20;
                        }
                        if( ( valInt & 0x100000 ) != 0 )             // DetailOptimizer_Distortion
                        {
                            valInt = valInt | 0x40;
                        }
                        if( ( valInt & 0x200000 ) != 0 )            // DetailOptimizer_Vignetting
                        {
                            valInt = valInt | 0x80;
                        }


                        // The source high bits are cleared after the copy. Example: 0x20008
                        // becomes 0x20000 after the first step, 0x20008 after the copy, and 0x8 at
                        // the end.
                        if( ( valInt & 0x20000 ) != 0 )             // DetailOptimizer_LSC
                            valInt = valInt & ( ~(uint)0x20000 );

                        if( ( valInt & 0x40000 ) != 0 )             // DetailOptimizer_Shading
                            valInt = valInt & ( ~(uint)0x40000 );

                        if( ( valInt & 0x80000 ) != 0 )              // DetailOptimizer_CA
                            valInt = valInt & ( ~(uint)0x80000 );

                        if( ( valInt & 0x100000 ) != 0 )             // DetailOptimizer_Distortion
                            valInt = valInt & ( ~(uint)0x100000 );

                        if( ( valInt & 0x200000 ) != 0 )             // DetailOptimizer_Vignetting
                            valInt = valInt & ( ~(uint)0x200000 );


                        // The second group works the same way. The bits 0x100 to 0x1000 are
                        // cleared first so that only the moved values remain in that range.
                        if( ( valInt & 0x100 ) != 0 )              // DynamicRangeOptimizer_Redistribute gain
                            valInt = valInt & ( ~(uint)0x100 );

                        if( ( valInt & 0x200 ) != 0 )              // DynamicRangeOptimizer_Redistribute
                            valInt = valInt & ( ~(uint)0x200 );

                        if( ( valInt & 0x400 ) != 0 )              // DynamicRangeOptimizer_Restore Highlight
                            valInt = valInt & ( ~(uint)0x400 );

                        if( ( valInt & 0x800 ) != 0 )              // DynamicRangeOptimizer_Restore Shadow
                            valInt = valInt & ( ~(uint)0x800 );

                        if( ( valInt & 0x1000 ) != 0 )             // DynamicRangeOptimizer_WhiteLimit
                            valInt = valInt & ( ~(uint)0x1000 );


                        // The bits 0x400000 to 0x4000000 are copied down to 0x100 to 0x1000.
                        if( ( valInt & 0x400000 ) != 0 )            // DynamicRangeOptimizer_Controller gain
                            valInt = valInt | 0x100;

                        if( ( valInt & 0x800000 ) != 0 )            // DynamicRangeOptimizer_Red highlight
                            valInt = valInt | 0x200;

                        if( ( valInt & 0x1000000 ) != 0 )           // DynamicRangeOptimizer_Restore Shadow
                            valInt = valInt | 0x400;

                        if( ( valInt & 0x2000000 ) != 0 )           // DynamicRangeOptimizer_Blue Highlight
                            valInt = valInt | 0x800;
                        if( ( valInt & 0x4000000 ) != 0 )           // DynamicRangeOptimizer_Blue Shadow
                            valInt = valInt | 0x1000;

                        // The moved high bits are cleared. Example: 0x400100 becomes 0x400000,
                        // then 0x400100, then 0x100. Bits such as 0x1 or 0x2000 pass through
                        // unchanged.
                        if( ( valInt & 0x400000 ) != 0 )            // DynamicRangeOptimizer_Controller gain
                            valInt = valInt & ( ~(uint)0x400000 );
                        if( ( valInt & 0x800000 ) != 0 )            // DynamicRangeOptimizer_Red highlight
                            valInt = valInt & ( ~(uint)0x800000 );
                        if( ( valInt & 0x1000000 ) != 0 )           // DynamicRangeOptimizer_Restore Shadow
                            valInt = valInt & ( ~(uint)0x1000000 );
                        if( ( valInt & 0x2000000 ) != 0 )           // DynamicRangeOptimizer_Blue Highlight
                            valInt = valInt & ( ~(uint)0x2000000 );
                        if( ( valInt & 0x4000000 ) != 0 )           // DynamicRangeOptimizer_Blue Shadow
                            valInt = valInt & ( ~(uint)0x4000000 );

                        newIfd.Value.Add( valInt );
                    }
                    // count, size and field type are copied from the source entry, although the
                    // stored values are now boxed uint.
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_PROCESSFLAG;
                    ifd.addEntry( newIfd );
                }
                else if( inFileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSFLAG ) )
                {
                    // Without a candidate flag in inFileInfo, the plain process flag from
                    // inFileInfo is copied unchanged.
                    oldIfd = inFileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSFLAG];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        newIfd.Value.Add( val );
                    }
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_PROCESSFLAG;
                    ifd.addEntry( newIfd );
                }
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_CANDIDATEPROCESSFLAG ) )
            {
                // For files other than FOVi, the candidate flag from fileInfo is copied unchanged
                // and renamed to TAG_PROCESSFLAG.
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_CANDIDATEPROCESSFLAG];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSFLAG;
                ifd.addEntry( newIfd );
            }
            else if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESSFLAG ) )
            {
                // The plain process flag from fileInfo is used only when no candidate flag exists.
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_PROCESSFLAG];
                newIfd = new IfdEntry();
                foreach ( object val in oldIfd.Value )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = oldIfd.count;
                newIfd.valueSize = oldIfd.valueSize;
                newIfd.fieldType = oldIfd.fieldType;
                newIfd.tagId = (uint)EmTagID.TAG_PROCESSFLAG;
                ifd.addEntry( newIfd );
            }


            // The QP level is copied only for FOVi, FOVb, JPEG and TIFF files, and only when
            // present.
            if( fileInfo.FileType == EmFileType.FOVi ||
                fileInfo.FileType == EmFileType.FOVb ||
                fileInfo.FileType == EmFileType.JPEG ||
                fileInfo.FileType == EmFileType.TIFF )
            {
                if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_QPLEVEL ) )
                {
                    oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_QPLEVEL];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        newIfd.Value.Add( val );
                    }
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_QPLEVEL;
                    ifd.addEntry( newIfd );
                }
            }

            // The average bitrate is copied only for FOVb, the two DNG_Process6 types, JPEG and
            // TIFF, when present.
            if( fileInfo.FileType == EmFileType.FOVb ||
                fileInfo.FileType == EmFileType.DNG_Process6_Frame ||
                fileInfo.FileType == EmFileType.DNG_Process6_Still ||
                fileInfo.FileType == EmFileType.JPEG ||
                fileInfo.FileType == EmFileType.TIFF )
            {
                if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_AVERAGEBITRATE ) )
                {
                    oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_AVERAGEBITRATE];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        newIfd.Value.Add( val );
                    }
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_AVERAGEBITRATE;
                    ifd.addEntry( newIfd );
                }
            }


            // Each tone-curve and highlight entry comes from param through findIfdEntry and is
            // added only when found. The returned object is added as is.
            newIfd = param.findIfdEntry( EmTagID.TAG_HIGHLIGHTPIXCELSWITCH );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_1ST_RANGE );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_2ND_RANGE );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_3RD_RANGE );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_4TH_RANGE );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_5TH_RANGE );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_SHADOW );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_DARK );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_LIGHT );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            newIfd = param.findIfdEntry( EmTagID.TAG_TONECURVE_HIGHLIGHT );
            if( newIfd != null )
            {
                ifd.addEntry( newIfd );
            }

            // For FOVi and FOVb files, the source TAG_THUMBSHORTSIZE values are copied field by
            // field under the TAG_PURPLEREDUCTION ID.
            if( fileInfo.FileType == EmFileType.FOVi ||
                fileInfo.FileType == EmFileType.FOVb )
            {
                if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_THUMBSHORTSIZE ) )
                {
                    oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_THUMBSHORTSIZE];
                    newIfd = new IfdEntry();
                    foreach ( object val in oldIfd.Value )
                    {
                        newIfd.Value.Add( val );
                    }
                    newIfd.count = oldIfd.count;
                    newIfd.valueSize = oldIfd.valueSize;
                    newIfd.fieldType = oldIfd.fieldType;
                    newIfd.tagId = (uint)EmTagID.TAG_PURPLEREDUCTION;
                    ifd.addEntry( newIfd );
                }
            }


            // The process version is duplicated through CreateIfd. The ContainsKey check ensures
            // fineIfdEntry has an entry to find.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_PROCESS_VERSION ) )
            {
                newIfd = new IfdEntry();
                newIfd = CreateIfd( fileInfo, EmTagID.TAG_PROCESS_VERSION );
                ifd.addEntry( newIfd );
            }


            // The TV_2 variant is copied as one RATIONAL under TAG_XTOLD_TV. The values must be
            // boxed uint.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_TV_2 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_TV_2];
                newIfd = new IfdEntry();

                uint val1 = (uint)oldIfd.Value[0];
                newIfd.Value.Add( val1 );

                val1 = (uint)oldIfd.Value[1];
                newIfd.Value.Add( val1 );
                newIfd.count = 1;
                newIfd.valueSize = 8;
                newIfd.fieldType = EmFieldType.RATIONAL;
                newIfd.tagId = (uint)EmTagID.TAG_XTOLD_TV;
                ifd.addEntry( newIfd );
            }

            // This check is independent of the TV_2 one, so both TV-derived entries can be written
            // for the same file.
            if( fileInfo.IfdInfo.list.ContainsKey( (uint)EmTagID.TAG_TV_3 ) )
            {
                oldIfd = fileInfo.IfdInfo.list[(uint)EmTagID.TAG_TV_3];
                newIfd = new IfdEntry();

                uint val1 = (uint)oldIfd.Value[0];
                newIfd.Value.Add( val1 );

                val1 = (uint)oldIfd.Value[1];
                newIfd.Value.Add( val1 );
                newIfd.count = 1;
                newIfd.valueSize = 8;
                newIfd.fieldType = EmFieldType.RATIONAL;
                newIfd.tagId = (uint)EmTagID.TAG_ACTUALORGTV;
                ifd.addEntry( newIfd );
            }


            // When the flag is set, zero LONG placeholders for preview offset and size are added.
            // count comes from Value.Count, which is 1. Nothing in this method fills in real
            // values.
            if( addPreviewImageOffsetFlag )
            {
                newIfd = new IfdEntry();
                newIfd.Value.Add( (uint)0 );
                newIfd.count = newIfd.Value.Count;
                newIfd.valueSize = 0;
                newIfd.fieldType = EmFieldType.LONG;
                newIfd.tagId = (uint)EmTagID.TAG_PREVIEWIMAGEOFFSET;
                ifd.addEntry( newIfd );

                newIfd = new IfdEntry();
                newIfd.Value.Add( (uint)0 );
                newIfd.count = newIfd.Value.Count;
                newIfd.valueSize = 0;
                newIfd.fieldType = EmFieldType.LONG;
                newIfd.tagId = (uint)EmTagID.TAG_PREVIEWIMAGESIZE;
                ifd.addEntry( newIfd );

                // The supported-file-format entry is always these four fixed bytes, typed
                // UNDEFINED, with count taken from Value.Count, which is 4.
                byte[] c = { 0x30, 0x31, 0x30, 0x30 };
                newIfd = new IfdEntry();
                foreach ( byte val in c )
                {
                    newIfd.Value.Add( val );
                }
                newIfd.count = newIfd.Value.Count;
                newIfd.valueSize = 0;
                newIfd.fieldType = EmFieldType.UNDEFINED;
                newIfd.tagId = (uint)EmTagID.TAG_SUPPORTEDFILEFORMAT;
                ifd.addEntry( newIfd );
            }
            #endregion

        }

        /// <summary>
        /// サマリー: IFDエントリを複製する
        /// 
        /// 引数:
        ///  imageFileInfo:
        ///    入力  IFD構造体 オリジナルファイルのIFD構造体インスタンス
        ///  emTagID:
        ///    入力  IFDタグのid
        /// 
        /// 戻り値:
        ///  指定タグのIFDエントリの複製
        /// </summary>
        private IfdEntry CreateIfd(ImageFileInfo imageFileInfo, EmTagID emTagID)
        {
            // Looks up the entry for the tag and returns a new IfdEntry built by the copy
            // constructor. Callers check ContainsKey first, so the lookup has an entry to find.
            var ifdEntry = imageFileInfo.fineIfdEntry(emTagID);
            return new IfdEntry(ifdEntry);
        }

        /// <summary>
        /// サマリー: IFDを作成する
        /// 
        /// 引数:
        ///  fileInfo:
        ///    入力  IFD構造体 オリジナルファイルのIFD構造体インスタンス
        ///  ifd:
        ///    入力  IFD構造体 書き出し時のブランクインスタンス
        ///  param:
        ///    入力  追加Param IFD構造体
        ///  inFileInfo
        ///    入力  追加Param IFD構造体
        ///  addPreviewImageOffsetFlag:
        ///    入力  追加時のフラグ引数
        /// 
        /// 戻り値:
        ///  なし
        /// </summary>
        public void makeIfdGPS( ImageFileInfo fileInfo, Ifd ifd, Ifd param,
                                ImageFileInfo inFileInfo, bool addPreviewImageOffsetFlag = false )
        {
            // GPS IFD
            foreach ( EmTagID tagID in TagIDConst.enifdGPSForWrite )
            {
                // Tags are visited in the order of TagIDConst.enifdGPSForWrite, so that list fixes
                // the output order. Only tags present in the source are duplicated through
                // CreateIfd.
                if( fileInfo.IfdInfo.list.ContainsKey( (uint)tagID ) )
                {
                    ifd.addEntry( CreateIfd( fileInfo, tagID ) );
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileIOComMakeMaker()
        {
        }

    }
}
