/*
 * Serializes an in-memory IFD into a file through FileIOReadWrite: a 16-bit entry count, then per
 * entry a tag, field type, count and 4-byte value-or-offset field, with larger values appended
 * afterwards. The calls must run in order: writeIfdToFile writes the directory and records on each
 * IfdEntry where the entry starts (entryStartOffsetInFile) and where its value field sits
 * (valueOffset). writeIfdDataToFile then appends every value that does not fit in 4 bytes and
 * seeks back to overwrite that entry's placeholder with the data position minus diffOffset.
 * isValueSizeOver is the shared inline-or-out-of-line rule, so both passes must get the same ASCII
 * flag. updateIfdOffsets, updateIfdOffset and updateIfdCounts rewrite single fields afterwards,
 * using the positions kept on each IfdEntry.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no state besides the tag mask; all positions live on the IfdEntry objects and in the
    /// current FileIOReadWrite position.
    /// </summary>
    public class FileIOComIfdWrite
    {
        /// <summary>
        /// Keeps the low 16 bits of an EmTagID so that it can be compared with the 16-bit tag keys
        /// in searchTagEntryFromTagIDOnly.
        /// </summary>
        const uint TAG_MASK_TAGID_ONLY = 0x0000FFFF;

        /// <summary>
        /// Writes the entries in ifd.list enumeration order and writes no next-IFD offset. It stops
        /// at the first non-OK result from a value writer and returns NG for a field type outside
        /// the switch. Out-of-line entries get a placeholder equal to their own value-field
        /// position, which writeIfdDataToFile must overwrite later.
        /// </summary>
        public EmReturn writeIfdToFile(FileIOReadWrite fileWrite, Ifd ifd, bool isWriteOriginalASCIIByteFlag = false)
        {
            EmReturn ret = EmReturn.OK;
            ushort entryNum = (ushort)ifd.Count;
            ret = fileWrite.writeValue(entryNum);

            foreach (KeyValuePair<uint,IfdEntry> pair in ifd.list)
            {
                // writeIfdDataToFile later seeks to entryStartOffsetInFile plus 8 (tag 2 + type 2
                // + count 4) to patch this entry's value field.
                IfdEntry entry = pair.Value;
                // IdfEntryの開始位置を保存しておく
                entry.entryStartOffsetInFile = (uint)fileWrite.getPresentPosition();

                // IfdEntry:TAGIDを出力
                ushort tagId = (ushort)entry.tagId;
                ret = fileWrite.writeValue(tagId);

                // IfdEntry:Data Typeを出力
                ushort fieldType = (ushort)entry.fieldType;
                ret = fileWrite.writeValue(fieldType);
                // IfdEntry:Valueの個数を出力

                uint count = 0;
                // ASCIIで元のバイト配列を使う場合はバイト数をcountに設定する
                if (isWriteOriginalASCIIByteFlag && entry.fieldType == EmFieldType.ASCII)
                {
                    // With the flag, count is the stored byte length, e.g. 5 original bytes give
                    // count 5. The data pass may add one padding byte to reach an even length, and
                    // count does not include it.
                    count = (uint)entry.OriginalASCIIByteArray.Length;
                }
                else
                {
                    count = (uint)entry.count;
                }
                // After this write the position is the start of the 4-byte value field. It is kept
                // in entry.valueOffset so that out-of-line writers can emit it as a placeholder
                // and updateIfdOffset/updateIfdCounts can later seek to it, or 4 bytes before it.
                ret = fileWrite.writeValue(count);

                // ここからは値用のデータ
                // IfdEntryの値の相対的なオフセット位置を出力
                entry.valueOffset = (uint)fileWrite.getPresentPosition();

                //**valueの出力**
                switch (entry.fieldType)
                {
                    case EmFieldType.ASCII:
                    case EmFieldType.UNICODE:
                        // UNICODE entries share the ASCII writer, so their Value[0] must also be a
                        // string.
                        ret = writeIfdACSIIToFile(fileWrite, entry, isWriteOriginalASCIIByteFlag);
                        break;
                    case EmFieldType.BYTE:
                    case EmFieldType.SBYTE:
                        ret = writeIfdBYTEToFile(fileWrite, entry);
                        break;
                    case EmFieldType.DFLOAT:
                        ret = writeIfdDFLOATToFile(fileWrite, entry);
                        break;
                    case EmFieldType.FLOAT:
                        ret = this.writeIfdFLOATToFile(fileWrite, entry);
                        break;
                    case EmFieldType.LONG:
                        ret = this.writeIfdLONGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.RATIONAL:
                        ret = this.writeIfdRATIONALToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SHORT:
                        ret = this.writeIfdSHORTToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SLONG:
                        ret = this.writeIfdSLONGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SRATIONAL:
                        ret = this.writeIfdSRATIONALGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SSHORT:
                        ret = this.writeIfdSSHORTToFile(fileWrite, entry);
                        break;
                    case EmFieldType.UNDEFINED:
                        ret = this.writeIfdUNDEFINEDToFile(fileWrite, entry);
                        break;
                    // Any field type not listed ends the whole write with NG, leaving the
                    // directory only partly written.
                    default:
                        return EmReturn.NG;
                }

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills the 4-byte value field of a string entry. Inline strings are copied into a
        /// zero-filled 4-byte buffer, e.g. "AB" becomes 41 42 00 00. Otherwise the placeholder
        /// valueOffset is written.
        /// </summary>
        private EmReturn writeIfdACSIIToFile(FileIOReadWrite fileWrite, IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, isWriteOriginalASCIIByteFlag) == false)
            {
                byte[] writeData;
                if (isWriteOriginalASCIIByteFlag)
                {
                    writeData = new byte[4];
                    // isValueSizeOver returned false, so the original array has at most 4 bytes
                    // and fits the buffer, with zeros after it.
                    Array.Copy(entry.OriginalASCIIByteArray, writeData, entry.OriginalASCIIByteArray.Length);
                }
                else
                {
                    // 1以上の場合は、 \0エスケープ文字付きでASCIIで出力する
                    string data = (string)entry.Value[0];
                    // Encoding.ASCII turns non-ASCII characters into '?'. The encoded length must
                    // not exceed 4 here, which relies on entry.valueSize matching the string.
                    byte[] writeDataTmp = System.Text.Encoding.ASCII.GetBytes(data);
                    writeData = new byte[4];
                    for (int count = 0; count < writeDataTmp.Length; count++)
                    {
                        writeData[count] = writeDataTmp[count];
                    }
                }
                return fileWrite.writeBytes(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }
        /// <summary>
        /// Packs up to 4 byte values left-aligned into the field with zero padding, e.g. values 1,2
        /// give 01 02 00 00. Each Value item must be a boxed byte, also for SBYTE entries, because
        /// unboxing any other type throws InvalidCastException.
        /// </summary>
        private EmReturn writeIfdBYTEToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                // 1byte出力する
                byte[] vals = new byte[entry.Value.Count];
                for (int count = 0; count < vals.Length; count++)
                {
                    vals[count] = (byte)entry.Value[count];
                }

                // 固定長の4バイトに設定する
                byte[] writeData = new byte[4];
                for (int count = 0; count < vals.Length; count++)
                {
                    writeData[count] = vals[count];
                }
                return fileWrite.writeBytes(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }
        /// <summary>
        /// A double is 8 bytes, so isValueSizeOver always reports DFLOAT as out of line and only
        /// the placeholder is written.
        /// </summary>
        private EmReturn writeIfdDFLOATToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超えるので、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            // 値データのoffsetを出力する
            uint valueOffset = entry.valueOffset;
            return fileWrite.writeValue(valueOffset);
        }
        /// <summary>
        /// A single 4-byte float goes inline. BitConverter gives machine-order bytes, which pass
        /// through fileWrite.swap before writing, the same step the data pass applies. With more
        /// than one value the placeholder is written.
        /// </summary>
        private EmReturn writeIfdFLOATToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                byte[] writeData = BitConverter.GetBytes((float)entry.Value[0]);
                fileWrite.swap(writeData);
                return fileWrite.writeBytes(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }
        /// <summary>
        /// A single value is inline, and Value[0] must be a boxed uint. Its BitConverter bytes go
        /// through fileWrite.swap like the FLOAT case. With two or more values the placeholder is
        /// written.
        /// </summary>
        private EmReturn writeIfdLONGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                byte[] writeData = BitConverter.GetBytes((uint)entry.Value[0]);
                fileWrite.swap(writeData);
                return fileWrite.writeBytes(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }
        private EmReturn writeIfdRATIONALToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // RATIONALの場合は必ず値のサイズが4バイトを超えるので、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            // 値データのoffsetを出力する
            uint valueOffset = entry.valueOffset;
            return fileWrite.writeValue(valueOffset);
        }
        /// <summary>
        /// Inline for up to 2 values by Value.Count. With entry.count 1, the value is followed by
        /// two zero bytes so that the field stays 4 bytes; otherwise Value[0] and Value[1] fill it.
        /// The branch follows entry.count while the inline test uses Value.Count, so the two must
        /// agree.
        /// </summary>
        private EmReturn writeIfdSHORTToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                if (entry.count == 1)
                {
                    // 1値で2バイトだけ出力する
                    ushort writeData = (ushort)entry.Value[0];
                    ret = fileWrite.writeValue(writeData);

                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    ushort dummy = 0;
                    ret = fileWrite.writeValue(dummy);
                    return ret;
                }
                else
                {
                    // 2値で4バイト出力
                    ushort writeData0 = (ushort)entry.Value[0];
                    ret = fileWrite.writeValue(writeData0);

                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    ushort writeData1 = (ushort)entry.Value[1];
                    ret = fileWrite.writeValue(writeData1);
                    return ret;
                }
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                ret = fileWrite.writeValue(valueOffset);
                return ret;
            }
        }
        /// <summary>
        /// Unlike LONG and FLOAT, the inline value is written through writeValue(int) rather than
        /// through BitConverter plus swap.
        /// </summary>
        private EmReturn writeIfdSLONGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                int writeData = (int)entry.Value[0];
                return fileWrite.writeValue(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }
        private EmReturn writeIfdSRATIONALGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            // 値のサイズが4バイトを超えるので、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            // 値データのoffsetを出力する

            uint valueOffset = entry.valueOffset;
            ret = fileWrite.writeValue(valueOffset);
            return ret;
        }
        /// <summary>
        /// Same layout as the SHORT writer but with signed 16-bit values; the padding is a zero
        /// short.
        /// </summary>
        private EmReturn writeIfdSSHORTToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                if (entry.count == 1)
                {
                    // 1値で2バイトだけ出力する
                    short writeData = (short)entry.Value[0];
                    ret = fileWrite.writeValue(writeData);

                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    short dummy = 0;
                    ret = fileWrite.writeValue(dummy);
                    return ret;
                }
                else
                {
                    // 2値で4バイト出力
                    short writeData0 = (short)entry.Value[0];
                    ret = fileWrite.writeValue(writeData0);

                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    short writeData1 = (short)entry.Value[1];
                    ret = fileWrite.writeValue(writeData1);
                    return ret;
                }
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                ret = fileWrite.writeValue(valueOffset);
                return ret;
            }
        }
        /// <summary>
        /// Same packing as BYTE: up to 4 boxed byte values, left-aligned and zero-padded in the
        /// 4-byte field.
        /// </summary>
        private EmReturn writeIfdUNDEFINEDToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // 値のサイズが4バイトを超える場合は、上位で確保したデータ出力領域の開始位置を出力し、後段でデータを出力する
            if (this.isValueSizeOver(entry, false) == false)
            {
                // 1byte出力する
                byte[] vals = new byte[entry.Value.Count];
                for (int count = 0; count < vals.Length; count++)
                {
                    vals[count] = (byte)entry.Value[count];
                }

                // 固定長の4バイトに設定する
                byte[] writeData = new byte[4];
                for (int count = 0; count < vals.Length; count++)
                {
                    writeData[count] = vals[count];
                }
                return fileWrite.writeBytes(writeData);
            }
            else
            {
                // 値データのoffsetを出力する
                uint valueOffset = entry.valueOffset;
                return fileWrite.writeValue(valueOffset);
            }
        }

        /// <summary>
        /// Second pass, run after writeIfdToFile on the same ifd with the same flag. For each
        /// out-of-line entry it writes the value at the current position and then patches the
        /// entry's value field. diffOffset turns an absolute position into the stored offset, e.g.
        /// data at 1200 with diffOffset 12 stores 1188. Inline entries are skipped, and so are
        /// entries keyed by the two tag values below, whose placeholders stay as written.
        /// </summary>
        public EmReturn writeIfdDataToFile(FileIOReadWrite fileWrite,Ifd ifd,uint diffOffset, bool isWriteOriginalASCIIByteFlag = false)
        {
            EmReturn ret = EmReturn.OK;
            foreach (KeyValuePair<uint,IfdEntry> pair in ifd.list)
            {
                uint Tag = pair.Key;
                IfdEntry entry = pair.Value;

                // データのサイズが4バイトを超えていなければfalse
                if (!isValueSizeOver(entry, isWriteOriginalASCIIByteFlag))
                {
                    continue;
                }

                // MakerNoteタグ等の場合は出力しない
                if (Tag == 168572u || Tag == 50740u)
                {
                    continue;
                }

                // Start of this entry's data; the patched offset is derived from this position,
                // not from the placeholder.
                uint currentWriteStartOffset = (uint)fileWrite.getPresentPosition();
                switch (entry.fieldType)
                {
                    case EmFieldType.ASCII:
                    case EmFieldType.UNICODE:
                        ret = writeIfdDataACSIIToFile(fileWrite, entry, isWriteOriginalASCIIByteFlag);
                        break;
                    case EmFieldType.BYTE:
                    case EmFieldType.SBYTE:
                        ret = this.writeIfdDataBYTEToFile(fileWrite, entry);
                        break;
                    case EmFieldType.DFLOAT:
                        ret = this.writeIfdDataDFLOATToFile(fileWrite, entry);
                        break;
                    case EmFieldType.FLOAT:
                        ret = this.writeIfdDataFLOATToFile(fileWrite, entry);
                        break;
                    case EmFieldType.LONG:
                        ret = this.writeIfdDataLONGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.RATIONAL:
                        ret = this.writeIfdDataRATIONALToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SHORT:
                        ret = this.writeIfdDataSHORTToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SLONG:
                        ret = this.writeIfdDataSLONGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SRATIONAL:
                        ret = this.writeIfdDataSRATIONALGToFile(fileWrite, entry);
                        break;
                    case EmFieldType.SSHORT:
                        ret = this.writeIfdDataSSHORTToFile(fileWrite, entry);
                        break;
                    case EmFieldType.UNDEFINED:
                        ret = this.writeIfdDataUNDEFINEDToFile(fileWrite, entry);
                        break;
                    default:
                        return EmReturn.NG;
                }

                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // End of the data, kept so that writing resumes here after the back-patch.
                uint nextWriteOffset = (uint)fileWrite.getPresentPosition();

                // The value field follows the 2-byte tag, 2-byte type and 4-byte count, e.g. an
                // entry starting at 10 has its value field at 18.
                uint valueOffsetOffset = entry.entryStartOffsetInFile + 2 + 2 + 4;
                ret = fileWrite.seek(valueOffsetOffset);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                // IfdEntryの値の相対的なオフセット位置を出力
                byte[] offsetByte = new byte[4];
                uint offset = currentWriteStartOffset - diffOffset;
                // From here on, entry.valueOffset holds the relative data offset instead of the
                // value-field position that writeIfdToFile recorded. Later updateIfdOffset and
                // updateIfdCounts calls for this entry seek using this new number.
                entry.valueOffset = offset;
                fileWrite.uintToBytes(offset, ref offsetByte);
                fileWrite.writeBytes(offsetByte);

                // Restores the end position so that the next entry's data follows this one instead
                // of landing inside the directory.
                ret = fileWrite.seek(nextWriteOffset);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes an out-of-line string. With the flag it writes the stored bytes rounded up to an
        /// even length. Otherwise it writes entry.count bytes of ASCII text followed by one or two
        /// zero bytes, so that the total length is even.
        /// </summary>
        private EmReturn writeIfdDataACSIIToFile(FileIOReadWrite fileWrite, IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            // 1以上の場合は、 \0エスケープ文字付きでASCIIで出力する
            byte[] writeData;
            // ASCIIの場合は、ファイル保存したものを優先して使用する
            if (isWriteOriginalASCIIByteFlag)
            {
                // 文字列を2バイトに揃える
                writeData = new byte[(entry.OriginalASCIIByteArray.Length + 1) / 2 * 2];
                // The buffer length was rounded up to even, e.g. 5 bytes give 6 and 6 stay 6; any
                // extra byte after the copy stays zero.
                Array.Copy(entry.OriginalASCIIByteArray, writeData, entry.OriginalASCIIByteArray.Length);
                // 数字を保持していないASCII文字列のデータを保存する場合、スペースで初期化しておく
                if (entry.Value.Count >= 1)
                {
                    string data = (string)entry.Value[0];
                    // data.Length <= 0 holds only for an empty Value[0]. Only then is the first
                    // byte that is not a space cleared to 0x00, e.g. 20 20 41 becomes 20 20 00; a
                    // buffer of only spaces is left unchanged.
                    if (data != null && data.Length < writeData.Length && data.Length <= 0)
                    {
                        for (int i = 0; i < writeData.Length; i++)
                        {
                            if (writeData[i] != 0x20) // スペース
                            {
                                // 数値が格納されておらず、しかも空白文字でなければ、Tiff仕様に従って、先頭文字を0x00で落とす
                                writeData[i] = 0x00;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                string data = (string)entry.Value[0];
                byte[] writeDataTmp = System.Text.Encoding.ASCII.GetBytes(data);
                // Sized by entry.count, so count must be at least the string's ASCII length;
                // shorter text leaves trailing zero bytes.
                writeData = new byte[entry.count];
                for (int count = 0; count < writeData.Length; count++)
                {
                    writeData[count] = 0;
                }
                for (int count = 0; count < writeDataTmp.Length; count++)
                {
                    writeData[count] = writeDataTmp[count];
                }
            }

            // データのサイズが4バイトを超えていなければ文字列データを出力して終了
            if (this.isValueSizeOver(entry, isWriteOriginalASCIIByteFlag) == false)
            {
                return fileWrite.writeBytes(writeData);
            }
            // 元データの存在するVTRのバイト配列で出力する場合の判定
            if (isWriteOriginalASCIIByteFlag)
            {
                // The original-byte buffer is already even in length, so no terminator bytes are
                // appended.
                return fileWrite.writeBytes(writeData);
            }

            // 文字列の文字数+1バイトは最低でも確保する必要がある。
            fileWrite.writeBytes(writeData);

            // Example: count 7 gives 7 + 1 = 8, so one zero byte is written. Count 6 gives 7,
            // which is odd, so two zero bytes are written, 8 in total. These bytes are not part of
            // the stored count.
            int nullCount = 1; // 最低でも1バイトは出力する必要がある。

            // 偶数に出力サイズを調整する
            int writeSizeTmp = writeData.Length + nullCount;
            if ((writeSizeTmp / 2 * 2) != writeSizeTmp)
            {
                nullCount++;

            }

            byte[] writeDataNull = Enumerable.Repeat((byte)0, nullCount).ToArray();

            return fileWrite.writeBytes(writeDataNull);
        }
        /// <summary>
        /// Writes exactly entry.count bytes: the boxed byte values first, then zeros for any
        /// remainder, e.g. count 6 with values 1 to 5 gives 01 02 03 04 05 00.
        /// </summary>
        private EmReturn writeIfdDataBYTEToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // データを1byteで出力する
            byte[] vals = new byte[entry.Value.Count];
            int valCount = 0;
            foreach (object val in entry.Value)
            {
                vals[valCount] = (byte)entry.Value[valCount];
                valCount++;
            }

            // countのバイト数に設定する
            byte[] writeData = new byte[entry.count];
            for (int count = 0; count < writeData.Length; count++)
            {
                writeData[count] = 0;
            }
            for (int count = 0; count < vals.Length; count++)
            {
                writeData[count] = vals[count];
            }

            return fileWrite.writeBytes(writeData);
        }
        /// <summary>
        /// Writes each value as 8 bytes (BitConverter, then fileWrite.swap), so n values take 8n
        /// bytes. The first failed write stops the loop.
        /// </summary>
        private EmReturn writeIfdDataDFLOATToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((double)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes each boxed float as 4 swapped bytes; the first failed write ends the loop with
        /// its result.
        /// </summary>
        private EmReturn writeIfdDataFLOATToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((float)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }

            }
            return ret;
        }
        /// <summary>
        /// Writes each boxed uint as 4 swapped bytes, so 3 values take 12 bytes.
        /// </summary>
        private EmReturn writeIfdDataLONGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;
            foreach(object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((uint)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// Each list item is unboxed as uint and written as 4 bytes, so the bytes written total 4
        /// times Value.Count. The total is not derived from entry.count.
        /// </summary>
        private EmReturn writeIfdDataRATIONALToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((uint)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }            
            return ret;
        }
        /// <summary>
        /// Writes each boxed ushort as 2 swapped bytes, e.g. 3 values take 6 bytes.
        /// </summary>
        public EmReturn writeIfdDataSHORTToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((ushort)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes each boxed int as 4 swapped bytes.
        /// </summary>
        private EmReturn writeIfdDataSLONGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((int)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// Like the RATIONAL writer but each item must be a boxed int: 4 swapped bytes per item.
        /// </summary>
        public EmReturn writeIfdDataSRATIONALGToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;
            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((int)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes each boxed short as 2 swapped bytes.
        /// </summary>
        private EmReturn writeIfdDataSSHORTToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            foreach (object val in entry.Value)
            {
                byte[] vals = BitConverter.GetBytes((short)val);
                fileWrite.swap(vals);
                ret = fileWrite.writeBytes(vals);

                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes Value.Count bytes with no padding, either to entry.count or to an even length,
        /// unlike the BYTE data writer.
        /// </summary>
        private EmReturn writeIfdDataUNDEFINEDToFile(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn ret = EmReturn.OK;

            // 1byte出力する
            byte[] vals = new byte[entry.Value.Count];
            for (int count = 0; count < vals.Length; count++)
            {
                vals[count] = (byte)entry.Value[count];
            }
            ret = fileWrite.writeBytes(vals);

            return ret;
        }

        /**********************************
        * 関数：isValueSizeOver
        * 指定したエンティティサイズが4バイトを超えているか判定する
        * 引数：entry:判定対象のエンティティ
        * 戻り値：bool：データのサイズが4バイトを超えていればtrue,超えていなければfalse
        */
        public bool isValueSizeOver(IfdEntry entry, bool isWriteOriginalASCIIByteFlag)
        {
            bool ret = false;
            // The limits follow from the 4-byte field: up to 4 BYTE, SBYTE, UNDEFINED or UNICODE
            // items, 2 SHORT or SSHORT, and 1 LONG, SLONG or FLOAT. RATIONAL, SRATIONAL and DFLOAT
            // are always out of line.
            switch (entry.fieldType)
            {
                case EmFieldType.BYTE:
                case EmFieldType.SBYTE:
                    if (entry.Value.Count > 4)
                    { ret = true; }
                    break;
                // With the flag and a non-null original array, its length decides, e.g. 5 bytes
                // are out of line. Otherwise entry.valueSize decides; Value.Count is not used for
                // ASCII.
                case EmFieldType.ASCII:
                    // 文字情報は元バイト配列で判定する
                    if (isWriteOriginalASCIIByteFlag && (entry.OriginalASCIIByteArray != null))
                    {
                        if (entry.OriginalASCIIByteArray.Length > 4)
                        {
                            ret = true;
                        }
                    }
                    else if (entry.valueSize > 4)
                    { ret = true; }
                    break;
                case EmFieldType.SHORT:
                case EmFieldType.SSHORT:
                    if (entry.Value.Count > 2)
                    { ret = true; }
                    break;
                case EmFieldType.LONG:
                case EmFieldType.SLONG:
                    if (entry.Value.Count > 1)
                    { ret = true; }
                    break;
                case EmFieldType.RATIONAL:
                case EmFieldType.SRATIONAL:
                    ret = true;
                    break;
                case EmFieldType.UNDEFINED:
                    if (entry.Value.Count > 4)
                    { ret = true; }
                    break;
                case EmFieldType.FLOAT:
                    if (entry.Value.Count > 1)
                    { ret = true; }
                    break;
                case EmFieldType.DFLOAT:
                    ret = true;
                    break;
                case EmFieldType.UNICODE:
                    if (entry.Value.Count > 4)
                    { ret = true; }
                    break;
                // Unknown types count as out of line, and both write passes return NG for them in
                // their own switch.
                default:
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Builds a one-value LONG entry with count 1 and valueSize 0, and throws for any other
        /// type. value must be a boxed uint, or the unbox throws InvalidCastException. Positions
        /// are set only once the entry goes through writeIfdToFile.
        /// </summary>
        public IfdEntry createIfdEntry(uint tagId, EmFieldType fieldType, object value)
        {
            IfdEntry ret = new IfdEntry();


            if (fieldType == EmFieldType.LONG)
            {
                // 出力固有のデータなので、直接キャストして問題ないとする。
                ret.Value.Add((uint)value);

                ret.valueSize = 0;
            }
            else
            {
                throw new Exception("not Support type");
            }
            ret.count = ret.Value.Count;
            ret.fieldType = fieldType;
            ret.tagId = tagId;

            return ret;

        }

        /**********************************
        * 関数：searchTagEntryFromTagIDOnly
        * タグIDのみを指定して一致するエンティティを返す
        * 引数：ifd：検索対象になるIFD
        * 戻り値：見つかったエンティティ：エンティティが見つからない場合、nullを返す
        */
        public IfdEntry searchTagEntryFromTagIDOnly(Ifd ifd,EmTagID searchTagId)
        {
            // TagIDに重複がないので、見つかった最初のIvDentryを返す
            IfdEntry ret = ifd.list.Where(ex => (ex.Key == (((uint)searchTagId) & TAG_MASK_TAGID_ONLY))).Select(ex => ex.Value).FirstOrDefault();
            // The search id is masked to its low 16 bits before it is compared with each key, e.g.
            // 0x00012345 looks for key 0x2345, so keys above 0xFFFF never match. The LINQ query
            // scans the pairs in order.
            return ret;
        }

        /**********************************
        * 関数：updateIfdOffsets
        * 指定したIfdEntryに登録されている値のOffsetを更新する
        * 引数：fileWrite:更新対象のファイル 
        * 引数:  updateJpegIfdDictionary: 更新対象のオフセットを持つIfdEntryと書き込む新規データ
        * 戻り値：EmReturn:実行結果（OK/NG）
        */
        public EmReturn updateIfdOffsets(FileIOReadWrite fileWrite, Dictionary<IfdEntry, object> updateJpegIfdDictionary)
        {
            // Applies updateIfdOffset to every pair. ret is overwritten each time, so only the
            // last entry's result is returned.
            EmReturn ret = EmReturn.OK;
            foreach (KeyValuePair<IfdEntry, object> pair in updateJpegIfdDictionary)
            {
                ret = this.updateIfdOffset(fileWrite, pair.Key, pair.Value);
            }

            return ret;
        }

        /// <summary>
        /// ファイルデータのIfdEntryから探してそのNextOffsetを更新する
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="ifdEntry"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public EmReturn updateIfdOffset(FileIOReadWrite fileWrite, IfdEntry ifdEntry, object newValue)
        {
            // Seeks to entry.valueOffset and overwrites 4 bytes there with a uint. This hits the
            // value field only while valueOffset still holds the position set by writeIfdToFile. A
            // non-uint value returns NOT_SUPPORT without writing, and the seek and write results
            // are not checked.
            EmReturn ret = EmReturn.OK;

            fileWrite.seek((long)ifdEntry.valueOffset);

            if (newValue is uint)
            {
                byte[] valueByteArray = new byte[4];
                fileWrite.uintToBytes((uint)newValue, ref valueByteArray);
                fileWrite.writeBytes(valueByteArray);
            }
            else
            {
                ret = EmReturn.NOT_SUPPORT;
            }

            return ret;
        }

        /// <summary>
        /// ファイルデータのIfdEntryから探してそのCountsを更新する
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="updateJpegIfdDictionary"></param>
        /// <returns></returns>
        public EmReturn updateIfdCounts(FileIOReadWrite fileWrite, Dictionary<IfdEntry, object> updateJpegIfdDictionary)
        {
            // The count field is the 4 bytes just before the value field, so it seeks to
            // valueOffset - 4, e.g. a value field at 108 puts the count at 104. The first non-uint
            // value stops the loop with NOT_SUPPORT, and counts rewritten before it stay
            // rewritten.
            EmReturn ret = EmReturn.OK;
            foreach (KeyValuePair<IfdEntry, object> pair in updateJpegIfdDictionary)
            {
                IfdEntry ifdEntry = pair.Key;
                object newValue = pair.Value;
                fileWrite.seek((long)(ifdEntry.valueOffset - 4));

                if (newValue is uint)
                {
                    byte[] valueByteArray = new byte[4];
                    fileWrite.uintToBytes((uint)newValue, ref valueByteArray);
                    fileWrite.writeBytes(valueByteArray);
                }
                else
                {
                    ret = EmReturn.NOT_SUPPORT;
                    break;
                }
            }
            return ret;
        }
    }
}
