/*
 * Writes TIFF-style IFDs through FileIOReadWrite in two passes. writeIfdToFile emits the entry
 * count and each 12-byte entry (tag, type, count and a 4-byte value field). It stores values
 * inline when isValueSizeOver says they fit and a placeholder otherwise, and it records each
 * entry's start and value-field positions on the entry. writeIfdDataToFile then appends the
 * overflowing values and seeks back to patch each placeholder with the data position minus
 * diffOffset. The update methods later rewrite a value field or count field in place, using
 * positions saved on the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dortanex.Manager.ImageProcessing;
using Dortanex.Common.CommonUtility;

/**
 * @brief   IFD操作クラス
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /**
    *@brief IFD操作クラス
    */
    public class FileIOComIfdWrite
    {
        /// <summary>
        /// Keeps only the low 16 bits of an EmTagID, which is how tag IDs are compared with the
        /// IFD's dictionary keys in searchTagEntryFromTagIDOnly.
        /// </summary>
        const UInt32 TAG_MASK_TAGID_ONLY = 0x0000FFFF; //TagID 取得用マスク

        /// <summary>
        /// Must run before writeIfdDataToFile on the same IFD, because it sets the
        /// entryStartOffsetInFile and valueOffset that the second pass seeks to. The first failing
        /// type writer stops the loop and its code is returned. An unknown field type returns NG
        /// immediately, leaving a partly written table.
        /// </summary>
        public EmReturn writeIfdToFile(FileIOReadWrite fileWrite, basetiff.Ifd ifd, bool isWriteOriginalASCIIByteFlag = false)
        {
            EmReturn emRet = EmReturn.OK;
            //IFD 個数を書き込む
            UInt16 uintRet = (UInt16)ifd.Count;
            emRet = fileWrite.writeValue( uintRet );

            foreach (KeyValuePair<UInt32, basetiff.IfdEntry> pair in ifd.list)
            {
                // The position is recorded before the tag is written, so the second pass can find
                // this entry's value field at start + 2 + 2 + 4.
                basetiff.IfdEntry ifdEntry = pair.Value;
                //ファイル内開始オフセット
                ifdEntry.entryStartOffsetInFile = (UInt32)fileWrite.getPresentPosition();

                //TAG書き込む
                UInt16 tagGouka = (UInt16)ifdEntry.tagId;
                emRet = fileWrite.writeValue( tagGouka );
                //TYPE書き込む
                UInt16 typeGouka = (UInt16)ifdEntry.fieldType;
                emRet = fileWrite.writeValue( typeGouka );

                //要素数を書き込む
                UInt32 count = 0;
                // With the flag set, an ASCII count is the length of the original byte array
                // rather than entry.count, so it matches the bytes the ASCII writers emit. For
                // example, a 5-byte original array gives count 5 whatever entry.count holds.
                if ( isWriteOriginalASCIIByteFlag == true && 
                     ifdEntry.fieldType == basetiff.EmFieldType.ASCII)
                {
                    count = (UInt32)ifdEntry.OriginalASCIIByteArray.Length;
                }
                else
                {
                    count = (UInt32)ifdEntry.count;
                }
                emRet = fileWrite.writeValue( count );

                //値開始位置を記憶する
                ifdEntry.valueOffset = (UInt32)fileWrite.getPresentPosition();

                // valueOffset now holds the position of this entry's 4-byte value field. The
                // overflow branches write that position itself into the field as a placeholder,
                // and updateIfdCounts relies on it to find the count field 4 bytes earlier.
                switch (ifdEntry.fieldType)
                {
                    case basetiff.EmFieldType.ASCII:
                    case basetiff.EmFieldType.UNICODE:
                        emRet = writeIfdACSIIToFile(fileWrite, ifdEntry, isWriteOriginalASCIIByteFlag);
                        break;

                    case basetiff.EmFieldType.BYTE:
                    case basetiff.EmFieldType.SBYTE:
                        emRet = writeIfdBYTEToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.DFLOAT:
                        emRet = writeIfdDFLOATToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.FLOAT:
                        emRet = writeIfdFLOATToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.LONG:
                        emRet = writeIfdLONGToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.RATIONAL:
                        emRet = writeIfdRATIONALToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.SHORT:
                        emRet = writeIfdSHORTToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.SLONG:
                        emRet = writeIfdSLONGToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.SRATIONAL:
                        emRet = writeIfdSRATIONALGToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.SSHORT:
                        emRet = writeIfdSSHORTToFile(fileWrite, ifdEntry);
                        break;

                    case basetiff.EmFieldType.UNDEFINED:
                        emRet = writeIfdUNDEFINEDToFile(fileWrite, ifdEntry);
                        break;

                    default:
                        return EmReturn.NG;
                }
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            return emRet;
        }


        //値開始位置格納値のファイル書き込み
        //*** ファイルに書き込むだけのメソッド
        private EmReturn writeIfdACSIIToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            // Inline values are padded into a 4-byte buffer so the value field is exactly 4 bytes;
            // for example, the string "AB" becomes 41 42 00 00. When the value does not fit, the
            // entry's own value-field position is written instead, for writeIfdDataToFile to
            // overwrite.
            Byte[] byteArray;
            if ( isValueSizeOver( entry, isWriteOriginalASCIIByteFlag) == false )
            {
                // 値を格納できる場合
                if ( isWriteOriginalASCIIByteFlag == true )
                {
                    //『.』『 』が原因でカウント数と、実データ数が異なる場合がある。

                    byteArray = new byte[4];
                    // When isValueSizeOver measured the original array, its length is at most 4
                    // here, so it fits the buffer.
                    System.Array.Copy( entry.OriginalASCIIByteArray, byteArray, entry.OriginalASCIIByteArray.Length );
                }
                else
                {
                    // Only the first Value element is used as the string, and its ASCII bytes fill
                    // the front of a zeroed buffer.
                    string strVal = (string)entry.Value[0];
                    Byte[] temp = Encoding.ASCII.GetBytes(strVal);
                    byteArray = new Byte[4];

                    for (int i = 0; i < temp.Length; i++)
                    {
                        byteArray[i] = temp[i];
                    }
                }
                return fileWrite.writeBytes(byteArray);
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }


        /// <summary>
        /// Up to 4 byte values are copied into a zero-filled 4-byte buffer; for example, values 1,
        /// 2 are written as 01 02 00 00, filling the value field.
        /// </summary>
        private EmReturn writeIfdBYTEToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            if ( isValueSizeOver( entry, false ) == false)
            {
                Byte[] byteValueArray = new Byte[entry.Value.Count];
                for (int i = 0; i < byteValueArray.Length; i++)
                {
                    byteValueArray[i] = (Byte)entry.Value[i];
                }

                Byte[] byteArray = new Byte[4];
                for (int i = 0; i < byteValueArray.Length; i++)
                {
                    byteArray[i] = byteValueArray[i];
                }
                return fileWrite.writeBytes( byteArray );
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }


        /// <summary>
        /// isValueSizeOver always reports DFLOAT as overflowing, so only the placeholder is written
        /// here and the 8-byte values follow in the data pass.
        /// </summary>
        private EmReturn writeIfdDFLOATToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            // 格納できない場合は、オフセット位置を設定する
            UInt32 offSet = entry.valueOffset;
            return fileWrite.writeValue(offSet);
        }


        /// <summary>
        /// A single float fits inline. BitConverter gives host byte order, and the bytes go through
        /// swap before being written.
        /// </summary>
        private EmReturn writeIfdFLOATToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            if ( isValueSizeOver( entry, false ) == false)
            {
                Single val = (Single)entry.Value[0];
                Byte[] byteArray = BitConverter.GetBytes(val);
                fileWrite.swap(byteArray);
                return fileWrite.writeBytes( byteArray );
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }

        private EmReturn writeIfdLONGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            // Only a single LONG fits inline; with two or more values the placeholder is written.
            if ( isValueSizeOver( entry, false ) == false)
            {
                UInt32 val = (UInt32)entry.Value[0];
                Byte[] byteArray = BitConverter.GetBytes(val);
                // Unlike the SLONG inline path, the bytes are passed through swap
                // before writing, to match the file's byte order.
                fileWrite.swap(byteArray);
                return fileWrite.writeBytes( byteArray );
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }
        /// <summary>
        /// RATIONAL always overflows in isValueSizeOver, so the value field only gets the
        /// placeholder position.
        /// </summary>
        private EmReturn writeIfdRATIONALToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            // 格納できない場合は、オフセット位置を設定する
            UInt32 offSet = entry.valueOffset;
            return fileWrite.writeValue(offSet);
        }
        /// <summary>
        /// Two 16-bit slots fill the 4-byte field. A single value is followed by a zero pad, and
        /// two values are written in order. If count is not 1 but Value holds one element, that
        /// element fills both slots; for example, Value {5} with count 2 writes 5, 5.
        /// </summary>
        private EmReturn writeIfdSHORTToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;

            if ( isValueSizeOver( entry, false ) == false)
            {
                if (entry.count == 1)
                {
                    // 1つだけの場合は、以下で書き込み
                    UInt16 val1 = (UInt16)entry.Value[0];
                    emRet = fileWrite.writeValue(val1);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }

                    // あふれた部分を0で埋める
                    UInt16 val2 = 0;
                    emRet = fileWrite.writeValue(val2);
                    return emRet;
                }
                else
                {
                    UInt16 val1 = (UInt16)entry.Value[0];
                    emRet = fileWrite.writeValue(val1);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }

                    UInt16 val2 = (UInt16)entry.Value[entry.Value.Count > 1 ? 1 : 0];
                    emRet = fileWrite.writeValue(val2);
                    return emRet;
                }
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                emRet = fileWrite.writeValue(offSet);
                return emRet;
            }
        }

        /// <summary>
        /// Only one SLONG fits inline, and it goes through writeValue directly rather than through
        /// BitConverter and swap.
        /// </summary>
        private EmReturn writeIfdSLONGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            if ( isValueSizeOver( entry, false ) == false)
            {
                Int32 val = (Int32)entry.Value[0];
                return fileWrite.writeValue(val);
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }
        /// <summary>
        /// SRATIONAL always overflows in isValueSizeOver, so only the placeholder position is
        /// written.
        /// </summary>
        private EmReturn writeIfdSRATIONALGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            // 格納できない場合は、オフセット位置を設定する
            UInt32 offSet = entry.valueOffset;
            return fileWrite.writeValue(offSet);
        }


        /// <summary>
        /// Signed counterpart of the SHORT writer: a single value gets a zero pad, and a lone
        /// element is repeated when count is above 1.
        /// </summary>
        private EmReturn writeIfdSSHORTToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            {
                if ( isValueSizeOver( entry, false ) == false)
                {
                    if (entry.count == 1)
                    {
                        // 1つだけの場合は、以下で書き込み
                        Int16 val1 = (Int16)entry.Value[0];
                        emRet = fileWrite.writeValue(val1);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }

                        // あふれた部分を0で埋める
                        Int16 val2 = 0;
                        emRet = fileWrite.writeValue(val2);
                        return emRet;
                    }
                    else
                    {
                        //2つ以上は、以下で書き込み
                        Int16 val1 = (Int16)entry.Value[0];
                        emRet = fileWrite.writeValue(val1);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }

                        Int16 val2 = (Int16)entry.Value[entry.Value.Count > 1 ? 1 : 0];
                        emRet = fileWrite.writeValue(val2);
                        return emRet;
                    }
                }
                else
                {
                    // 格納できない場合は、オフセット位置を設定する
                    UInt32 offSet = entry.valueOffset;
                    emRet = fileWrite.writeValue(offSet);
                    return emRet;
                }
            }
        }

        /// <summary>
        /// 
        /// 値をファイルへ書き込む
        /// 　１値  or  値リスト
        /// 
        /// UNDEFINEDの値のサイズもBYTEと同じとする。
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdUNDEFINEDToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            if ( isValueSizeOver( entry, false ) == false)
            {

                Byte[] byteValueArray = new Byte[entry.Value.Count];
                for (int i = 0; i < byteValueArray.Length; i++)
                {
                    byteValueArray[i] = (Byte)entry.Value[i];
                }

                // Padding to 4 bytes keeps the inline field fixed-width; for example, three values
                // a, b, c are written as a b c 00.
                Byte[] byteArray = new Byte[4];
                for (int i = 0; i < byteValueArray.Length; i++)
                {
                    byteArray[i] = byteValueArray[i];
                }

                return fileWrite.writeBytes(byteArray);
            }
            else
            {
                // 格納できない場合は、オフセット位置を設定する
                UInt32 offSet = entry.valueOffset;
                return fileWrite.writeValue(offSet);
            }
        }


        // 値開始位置格納サイズ部分以降に格納するを分割。
        // 書くべきファイルのシークを指定して書き込むへ分割。

        /// <summary>
        ///  isWriteOriginalASCIIByteFlag: ASCIITYPEの場合は、そのままのByte[]を書き出す場合はtrue。書きだし先のバイト数を４から拡張したら、関数内の4をきりかえる
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="ifd"></param>
        /// <param name="diffOffset"></param>
        /// <param name="isWriteOriginalASCIIByteFlag"></param>
        /// <returns></returns>
        public EmReturn writeIfdDataToFile(FileIOReadWrite fileWrite, basetiff.Ifd ifd, UInt32 diffOffset, bool isWriteOriginalASCIIByteFlag = false)
        {
            // Call at the position where overflow data should start, after writeIfdToFile has run
            // on the same IFD. Entries are visited in the same ifd.list order as the table, so
            // their data is laid out consecutively in that order.
            EmReturn emRet = EmReturn.OK;
            {
                foreach (KeyValuePair<UInt32, basetiff.IfdEntry> pair in ifd.list)
                {
                    UInt32 tag = pair.Key;
                    basetiff.IfdEntry ifdEntry = pair.Value;
                    // Entries whose values fit were already written inline and are skipped.
                    // Entries keyed 168572 or 50740 are skipped too, so their value fields keep
                    // the placeholder from the first pass.
                    if ( isValueSizeOver( ifdEntry, isWriteOriginalASCIIByteFlag ) == true &&
                         tag != 168572 &&
                         tag != 50740 )
                    {
                        // 次回の先頭位置を取得
                        UInt32 newOffSet = (UInt32)fileWrite.getPresentPosition();

                        // newOffSet was read before any data for this entry is written, so it
                        // marks where the entry's values begin.
                        switch (ifdEntry.fieldType)
                        {
                            case basetiff.EmFieldType.ASCII:
                            case basetiff.EmFieldType.UNICODE:
                                emRet = writeIfdDataACSIIToFile(fileWrite, ifdEntry, isWriteOriginalASCIIByteFlag);
                                break;

                            case basetiff.EmFieldType.BYTE:
                            case basetiff.EmFieldType.SBYTE:
                                emRet = writeIfdDataBYTEToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.DFLOAT:
                                emRet = writeIfdDataDFLOATToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.FLOAT:
                                emRet = writeIfdDataFLOATToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.LONG:
                                emRet = writeIfdDataLONGToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.RATIONAL:
                                emRet = writeIfdDataRATIONALToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.SHORT:
                                emRet = writeIfdDataSHORTToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.SLONG:
                                emRet = writeIfdDataSLONGToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.SRATIONAL:
                                emRet = writeIfdDataSRATIONALGToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.SSHORT:
                                emRet = writeIfdDataSSHORTToFile(fileWrite, ifdEntry);
                                break;

                            case basetiff.EmFieldType.UNDEFINED:
                                   emRet = writeIfdDataUNDEFINEDToFile(fileWrite, ifdEntry);
                                break;

                            default:
                                return EmReturn.NG;
                        }
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }

                        // シークを元に戻し、先頭位置を修正する
                        UInt32 currentPos = (UInt32)fileWrite.getPresentPosition();
                        // The value field follows the 2-byte tag, 2-byte type and 4-byte count, so
                        // it is 8 bytes past the entry start recorded by writeIfdToFile.
                        UInt32 seekPos = ifdEntry.entryStartOffsetInFile + 2 + 2 + 4;
                        emRet = fileWrite.seek((Int64)seekPos);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }

                        Byte[] offset = new Byte[4];

                        // diffOffset converts the absolute file position into the offset stored in
                        // the file; for example, data at 0x200 with diffOffset 0x0C is recorded as
                        // 0x1F4. valueOffset is replaced by this stored offset, so after this pass
                        // it no longer points at the value field.
                        UInt32 newValOffset = newOffSet - diffOffset;
                        ifdEntry.valueOffset = newValOffset;

                        fileWrite.uintToBytes(newValOffset, ref offset);
                        fileWrite.writeBytes(offset);
                        // Returning to the end of the appended data lets the next overflowing
                        // entry's values follow directly after this one.
                        emRet = fileWrite.seek((Int64)currentPos);
                        if (emRet != EmReturn.OK)
                        {
                            return emRet;
                        }
                    }
                }
                return emRet;
            }
        }


        /// <summary>
        /// With the flag, the original bytes go into a buffer rounded up to an even length and are
        /// written as they are; for example, 5 bytes become 6 with a trailing zero, and 6 stay 6.
        /// Without the flag, the first Value string is copied into a zeroed buffer of entry.count
        /// bytes. In the overflow case that buffer is followed by one or two zero bytes so the
        /// total length is even.
        /// </summary>
        private EmReturn writeIfdDataACSIIToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            Byte[] byteArray;
            if ( isWriteOriginalASCIIByteFlag == true )
            {
                //カウント数が不一致のことがある。
                UInt32 count = (UInt32)((entry.OriginalASCIIByteArray.Length + 1) / 2 ) * 2;
                byteArray = new Byte[count];
                System.Array.Copy( entry.OriginalASCIIByteArray, byteArray, entry.OriginalASCIIByteArray.Length );

                // The condition holds only when the first Value element is an empty string. The
                // first byte that is not a space (0x20) is then set to zero, keeping any leading
                // spaces and ending the data there.
                if ( entry.Value.Count >= 1 )
                {
                    string test = ( string )entry.Value[ 0 ];
                    if ( ( test != null ) &&
                         ( test.Length < byteArray.Length ) &&
                         ( test.Length <= 0 ) )
                    {
                        for ( int i = 0; i < byteArray.Length; i++ )
                        {
                            if ( byteArray[ i ] != 0x20 )
                            {
                                byteArray[ i ] = 0;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                //'\0'が終端文字のため、カウント一致しない場合がある。（中コン取扱説明書6−10）
                string strVal = (string)entry.Value[0];
                Byte[] temp = Encoding.ASCII.GetBytes(strVal);
                byteArray = new Byte[entry.count];
                for (int i = 0; i < byteArray.Length; i++)
                {
                    byteArray[i] = 0;
                }

                for (int i = 0; i < temp.Length; i++)
                {
                    byteArray[i] = temp[i];
                }
            }

            if (isValueSizeOver( entry, isWriteOriginalASCIIByteFlag ) == false )
            {
                return fileWrite.writeBytes(byteArray);
            }
            else
            {
                if ( isWriteOriginalASCIIByteFlag == true )
                {
                    return fileWrite.writeBytes(byteArray);
                }

                fileWrite.writeBytes(byteArray);

                // 書き込んだ文字列が偶数になるとき、あふれた文字列を0で埋める
                int length = 1;
                int byteArrayCount = byteArray.Length + length;
                if (byteArrayCount / 2 * 2 != byteArrayCount)
                {
                    length = length + 1;
                }

                byte[] sprit = Enumerable.Repeat((byte)0x00, length).ToArray();

                return fileWrite.writeBytes(sprit);
            }
        }
        /// <summary>
        /// Writes exactly entry.count bytes. Value elements fill the front of a zeroed buffer, so
        /// fewer elements than count leave trailing zeros.
        /// </summary>
        private EmReturn writeIfdDataBYTEToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            Byte[] byteValueArray = new Byte[entry.Value.Count];
            int i = 0;
            foreach (object val in entry.Value)
            {
                byteValueArray[i] = (Byte)entry.Value[i];
                i++;
            }

            Byte[] byteArray = new Byte[entry.count];
            for (i = 0; i < byteArray.Length; i++)
            {
                byteArray[i] = 0;
            }

            for (i = 0; i < byteValueArray.Length; i++)
            {
                byteArray[i] = byteValueArray[i];
            }

            return fileWrite.writeBytes(byteArray);
        }

        /// <summary>
        /// Each Value element becomes 8 bytes after swap. The loop stops at the first failed write
        /// and returns its code.
        /// </summary>
        private EmReturn writeIfdDataDFLOATToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            {
                foreach (object val in entry.Value)
                {
                    Double longVal = (Double)val;
                    Byte[] byteArray = BitConverter.GetBytes(longVal);
                    fileWrite.swap(byteArray);

                    emRet = fileWrite.writeBytes(byteArray);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                }
                return emRet;
            }
        }

        private EmReturn writeIfdDataFLOATToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                Single longVal = (Single)val;
                Byte[] byteArray = BitConverter.GetBytes(longVal);
                fileWrite.swap(byteArray);

                emRet = fileWrite.writeBytes(byteArray);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            return emRet;
        }
        /// <summary>
        /// Every data writer unboxes elements with an exact-type cast. An element boxed as any
        /// other type, for example an Int32 in a LONG entry, throws InvalidCastException.
        /// </summary>
        private EmReturn writeIfdDataLONGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                UInt32 longVal = (UInt32)val;
                Byte[] byteArray = BitConverter.GetBytes(longVal);
                fileWrite.swap(byteArray);

                emRet = fileWrite.writeBytes(byteArray);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }

            }
            return emRet;
        }

        /// <summary>
        /// Each Value element becomes one 4-byte unsigned word, so the data length is 4 bytes per
        /// element.
        /// </summary>
        private EmReturn writeIfdDataRATIONALToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            {
                foreach ( object val in entry.Value )
                {
                    UInt32 longVal = (UInt32)val;
                    Byte[] byteArray = BitConverter.GetBytes(longVal);
                    fileWrite.swap(byteArray);

                    emRet = fileWrite.writeBytes(byteArray);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                }
                return emRet;
            }
        }

        /// <summary>
        /// Each element is written as 2 bytes with no padding; for example, 3 values take 6 bytes.
        /// </summary>
        public EmReturn writeIfdDataSHORTToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                UInt16 shortVal = (UInt16)val;
                Byte[] byteArray = BitConverter.GetBytes(shortVal);
                fileWrite.swap(byteArray);

                emRet = fileWrite.writeBytes(byteArray);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            return emRet;
        }

        /// <summary>
        /// Unlike the inline SLONG path, overflow values go through BitConverter and swap before
        /// writing.
        /// </summary>
        private EmReturn writeIfdDataSLONGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            {
                EmReturn emRet = EmReturn.OK;
                foreach (object val in entry.Value)
                {
                    Int32 longVal = (Int32)val;
                    Byte[] byteArray = BitConverter.GetBytes(longVal);
                    fileWrite.swap(byteArray);

                    emRet = fileWrite.writeBytes(byteArray);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }

                }
                return emRet;
            }
        }

        /// <summary>
        /// Signed counterpart of the RATIONAL data writer: each element is written as a 4-byte
        /// signed word.
        /// </summary>
        public EmReturn writeIfdDataSRATIONALGToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            EmReturn emRet = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                Int32 longVal = (Int32)val;
                Byte[] byteArray = BitConverter.GetBytes(longVal);
                fileWrite.swap(byteArray);

                emRet = fileWrite.writeBytes(byteArray);
                if (emRet != EmReturn.OK)
                {
                    return emRet;
                }
            }
            return emRet;
        }

        /// <summary>
        /// Each signed 16-bit element is written as 2 bytes after swap, stopping at the first
        /// failed write.
        /// </summary>
        private EmReturn writeIfdDataSSHORTToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            {
                EmReturn emRet = EmReturn.OK;
                foreach (object val in entry.Value)
                {
                    Int16 shortVal = (Int16)val;
                    Byte[] byteArray = BitConverter.GetBytes(shortVal);
                    fileWrite.swap(byteArray);

                    emRet = fileWrite.writeBytes(byteArray);
                    if (emRet != EmReturn.OK)
                    {
                        return emRet;
                    }
                }
                return emRet;
            }
        }

        /// <summary>
        /// Writes Value.Count bytes with no padding to entry.count. The BYTE data writer instead
        /// sizes its buffer by entry.count.
        /// </summary>
        private EmReturn writeIfdDataUNDEFINEDToFile(FileIOReadWrite fileWrite, basetiff.IfdEntry entry)
        {
            {
                EmReturn emRet = EmReturn.OK;

                //値を配列に、ムーブする。
                Byte[] byteValueArray = new Byte[entry.Value.Count];
                for (int i = 0; i < byteValueArray.Length; i++)
                {
                    byteValueArray[i] = (Byte)entry.Value[i];
                }
                emRet = fileWrite.writeBytes(byteValueArray);

                return emRet;
            }
        }

        /// <summary>
        /// Decides whether an entry's values exceed the 4-byte value field. By element count, BYTE,
        /// SBYTE, UNDEFINED and UNICODE fit up to 4, SHORT and SSHORT up to 2, and LONG, SLONG and
        /// FLOAT only 1. RATIONAL, SRATIONAL, DFLOAT and any unlisted type always overflow.
        /// </summary>
        public bool isValueSizeOver( basetiff.IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            bool blRet = false;

            switch ( entry.fieldType )
            {
                case basetiff.EmFieldType.SRATIONAL:
                case basetiff.EmFieldType.RATIONAL:
                    blRet = true;
                    break;

                case basetiff.EmFieldType.DFLOAT:
                    blRet = true;
                    break;

                case basetiff.EmFieldType.BYTE:
                case basetiff.EmFieldType.SBYTE:
                    if ( entry.Value.Count > 4 )
                    {
                        blRet = true;
                    }
                    break;

                case basetiff.EmFieldType.ASCII:
                    // ASCII is measured by the original byte length only when the flag is set and
                    // that array exists. A null array falls back to valueSize even with the flag.
                    if ( isWriteOriginalASCIIByteFlag == true &&
                         entry.OriginalASCIIByteArray != null )
                    {
                        if ( entry.OriginalASCIIByteArray.Length > 4 )
                        {
                            blRet = true;
                        }

                    }
                    else
                    {
                        if ( entry.valueSize > 4 )
                        {
                            blRet = true;
                        }
                    }
                    break;

                case basetiff.EmFieldType.SHORT:
                case basetiff.EmFieldType.SSHORT:
                    if ( entry.Value.Count > 2 )
                    {
                        blRet = true;
                    }
                    break;

                case basetiff.EmFieldType.LONG:
                case basetiff.EmFieldType.SLONG:
                    if ( entry.Value.Count > 1 )
                    {
                        blRet = true;
                    }
                    break;

                case basetiff.EmFieldType.UNDEFINED:
                    if ( entry.Value.Count > 4 )
                    {
                        blRet = true;
                    }
                    break;

                case basetiff.EmFieldType.FLOAT:
                    //要素数が2以上の場合、サイズオーバー
                    if ( entry.Value.Count > 1 )
                    {
                        blRet = true;
                    }
                    break;

                case basetiff.EmFieldType.UNICODE:
                    if ( entry.Value.Count > 4 )
                    {
                        blRet = true;
                    }
                    break;

                default:
                    blRet = true;

                    break;
            }
            return blRet;
        }

        /// <summary>
        /// Only LONG entries can be built, and any other type throws. value must be a boxed UInt32,
        /// or the unboxing cast throws. The count comes from Value, so it is 1, and valueSize is
        /// set to 0.
        /// </summary>
        public basetiff.IfdEntry createIfdEntry(UInt32 tagId, basetiff.EmFieldType fieldType, object value)
        {
            basetiff.IfdEntry entry = new basetiff.IfdEntry();
            if (fieldType == basetiff.EmFieldType.LONG)
            {
                {
                    entry.Value.Add((UInt32)value);

                    entry.valueSize = 0;
                }
            }
            else
            {
                throw new Exception("not Support type");
            }

            entry.count = entry.Value.Count;
            entry.fieldType = fieldType;
            entry.tagId = tagId;

            return entry;
        }

        public basetiff.IfdEntry searchTagEntryFromTagIDOnly( basetiff.Ifd ifd , basetiff.EmTagID searchTagId)
        {
            // The search ID is masked to its low 16 bits before comparing with keys; for example,
            // 0x00020110 matches key 0x0110. Returns default when no key matches.
            basetiff.IfdEntry ifdEntry = ifd.list
                .Where( ex => ex.Key == ( ( UInt32 )( searchTagId ) & TAG_MASK_TAGID_ONLY ) )
                .Select( ex => ex.Value )
                .FirstOrDefault();

            return ifdEntry;
        }

        /// <summary>
        /// Applies updateIfdOffset to each pair; the key is the entry and the dictionary value is
        /// the new UInt32.
        /// </summary>
        public EmReturn updateIfdOffsets(FileIOReadWrite fileWrite, Dictionary<basetiff.IfdEntry ,object> updateJpegIfdDictionary)
        {
            EmReturn retEm = EmReturn.OK;
            foreach(KeyValuePair<basetiff.IfdEntry ,object> pair in updateJpegIfdDictionary)
            {
                retEm = this.updateIfdOffset(fileWrite, pair.Key, pair.Value);
            }
            return retEm;
        }


        /// <summary>
        /// Overwrites the 4 bytes at the entry's valueOffset with the new UInt32. Which field that
        /// is depends on timing: after writeIfdToFile alone it is the value field, but
        /// writeIfdDataToFile replaces valueOffset for overflowed entries with the stored data
        /// offset. A non-UInt32 value yields NOT_SUPPORT after the seek, with nothing written.
        /// </summary>
        public EmReturn updateIfdOffset(FileIOReadWrite fileWrite, basetiff.IfdEntry ifdEntry , object newValue)
        {
            EmReturn retEm = EmReturn.OK;

            fileWrite.seek((Int64)ifdEntry.valueOffset);
            if (newValue is UInt32)
            {
                Byte[] byteArray = new Byte[4];

                fileWrite.uintToBytes((UInt32)newValue, ref byteArray);
                fileWrite.writeBytes( byteArray );
            }
            else
            {
                retEm = EmReturn.NOT_SUPPORT;
            }
            return retEm;
        }

        /// <summary>
        /// Rewrites each entry's count field, which lies 4 bytes before the value-field position
        /// saved in valueOffset by writeIfdToFile. For example, a value field at 0x30 gets its
        /// count written at 0x2C. The first non-UInt32 value stops the loop with NOT_SUPPORT, and
        /// counts rewritten before it stay changed.
        /// </summary>
        public EmReturn updateIfdCounts(FileIOReadWrite fileWrite, Dictionary<basetiff.IfdEntry, object> updateJpegIfdDictionary)
        {
            EmReturn retEm = EmReturn.OK;
            foreach (KeyValuePair<basetiff.IfdEntry, object> pair in updateJpegIfdDictionary)
            {
                basetiff.IfdEntry entry = pair.Key;
                Object newValue = pair.Value;

                fileWrite.seek((Int64)(entry.valueOffset - 4));

                if (newValue is UInt32)
                {
                    Byte[] byteArray = new Byte[4];

                    fileWrite.uintToBytes((UInt32)newValue, ref byteArray);
                    fileWrite.writeBytes( byteArray );
                }
                else
                {
                    retEm = EmReturn.NOT_SUPPORT;
                    break;
                }
            }
            return retEm;
        }
    }
}
