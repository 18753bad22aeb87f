/*
 * Stores the entries of one IFD keyed by tag id and gives typed access to their values. Ifd keeps
 * a SortedList from tag id to IfdEntry. addEntry replaces any entry with the same tag; for ASCII
 * text it sets count to the string length plus one, and valueSize to that count when it exceeds 4.
 * Each getTagValue overload finds the entry, checks its field type, requires a non-empty value
 * list, and converts either the first element or all of them. Each setTagValue overload overwrites
 * elements already in the list and never grows it. IfdEntry holds the tag, type, count, boxed
 * values and offsets; its copy constructor re-boxes the values per type and turns UNICODE into
 * ASCII.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// IFD値公開クラス
    /// </summary>
    [Serializable()]
    public class Ifd
    {
        /// <summary>
        /// IFDエントリー数
        /// </summary>
        public int Count
        {
            // addEntry replaces an entry that has the same tag, so this is the number of distinct
            // tags.
            get { return sortList.Count; }
        }

        /// <summary>
        /// ソート済みIFDエントリリストプロパティ
        /// </summary>
        public SortedList<uint, IfdEntry> list
        {
            // Returns the live SortedList. Changes made through it skip addEntry's duplicate
            // removal and ASCII count handling, and SortedList.Add throws ArgumentException for a
            // key that is already present.
            get { return sortList; }
        }

        #region 公開関数

        /// <summary>
        /// 強制的にリストを空にする
        /// </summary>
        public void clear()
        {
            // Removes every entry; the list object itself is kept.
            sortList.Clear();
        }

        /// <summary>
        /// タグIDを指定してIFDエントリを探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <returns>IfdEntry</returns>
        public IfdEntry findIfdEntry(EmTagID tagId)
        {
            // The enum value is used as the numeric key, so EmTagID values must equal the raw tag
            // ids stored in the list.
            uint emTagID = (uint)tagId;
            return findIfdEntry(emTagID);
        }

        /// <summary>
        /// タグIDを指定してIFDエントリを探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <returns>IfdEntry</returns>
        public IfdEntry findIfdEntry(uint tagId)
        {
            // Walks the pairs in ascending key order and returns the first entry whose key
            // matches. Keys in a SortedList are unique, so at most one can match; null means the
            // tag is absent.
            foreach (KeyValuePair<uint, IfdEntry> keyValueIfd in sortList)
            {
                IfdEntry valueIfd = keyValueIfd.Value;
                if (tagId == keyValueIfd.Key)
                {
                    return valueIfd;
                }
            }
            return null;
        }

        /// <summary>
        /// タグIDを指定してタグの値(BYTE)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref byte value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                // Every getTagValue overload leaves the caller's value unchanged when it returns
                // anything other than OK.
                return EmReturn.UNDEINED_TAG;
            }
            // Only BYTE qualifies; UNDEFINED entries are read with the byte[] overload instead.
            if (currentIfdEntry.fieldType != EmFieldType.BYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                // An entry with no values gets the same code as a type mismatch, so callers cannot
                // tell the two cases apart.
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Only the first element is read. Convert.ToByte throws OverflowException when a
            // stored number lies outside 0..255.
            value = Convert.ToByte(currentIfdEntry.Value[0]);

            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(STRING)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref string value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.ASCII)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            //念のためToStringしちゃう
            value = Convert.ToString(currentIfdEntry.Value[0]);
            // For these two tags every space is removed, so a stored "A B" comes back as "AB".
            // Other tags return the text as stored.
            if (EmTagID.TAG_HEAD_COLOR_MODE == tagId || EmTagID.TAG_PROP_CM_DESC == tagId)
            {
                //スペースがあるので除去
                value = value.Replace(" ", "");
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(Ushrt(uint16))を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref ushort value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Unlike the other getters, this one accepts two field types: SHORT is read directly,
            // LONG is narrowed.
            if (currentIfdEntry.fieldType != EmFieldType.SHORT)
            {
                // LONG entries are accepted here as well. Their first value is truncated to
                // 16 bits and returned.
                if (currentIfdEntry.fieldType == EmFieldType.LONG)
                {
                    //現状対応方法が無いのでLONGとSHORTは同一の処理を行う
                    if (currentIfdEntry.Value.Count == 0)
                    {
                        return EmReturn.TAG_TYPE_UNMATCH;
                    }
                    // The cast keeps only the low 16 bits. A LONG value of 70000 (0x11170) comes
                    // back as 4464 (0x1170) with OK and no sign of the truncation.
                    uint uint32Value = Convert.ToUInt32(currentIfdEntry.Value[0]);
                    value = (ushort)uint32Value;
                    return EmReturn.OK;
                }
                else
                {
                    return EmReturn.TAG_TYPE_UNMATCH;
                }
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Convert.ToUInt16 throws OverflowException for a stored value outside 0..65535.
            value = Convert.ToUInt16(currentIfdEntry.Value[0]);
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(Ushrt(uint16)Array)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref ushort[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // The array form takes SHORT only; LONG entries are refused here, unlike the single
            // ushort overload.
            if (currentIfdEntry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // A new array with one slot per stored element replaces whatever the caller passed in.
            value = new ushort[currentIfdEntry.Value.Count];
            
            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {
                
                value[i] = Convert.ToUInt16(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(UInt32)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref uint value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Only LONG qualifies; SHORT entries are refused even though they would fit.
            if (currentIfdEntry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            value = Convert.ToUInt32(currentIfdEntry.Value[0]);
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(Ulong(int64)Array)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref long[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Long arrays are filled from LONG entries, not from any 64-bit type.
            if (currentIfdEntry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            value = new long[currentIfdEntry.Value.Count];

            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {

                // Each element goes through ToUInt32 first, so it must lie in 0..4294967295 before
                // it is widened to long. Negative or larger values make Convert throw
                // OverflowException.
                value[i] = Convert.ToUInt32(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(UInt32)を探す
        /// RATIONALのアクセスメソッドです
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref uint[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // RATIONAL entries are returned as a flat array of their stored elements; no pairing
            // or division happens here.
            if (currentIfdEntry.fieldType != EmFieldType.RATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // The array length equals Value.Count, which need not match the entry's count field.
            value = new uint[currentIfdEntry.Value.Count];
            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {
                value[i] = Convert.ToUInt32(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(SINT8)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref sbyte value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Only SBYTE qualifies; BYTE entries are refused even when their value is below 128.
            if (currentIfdEntry.fieldType != EmFieldType.SBYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            value = Convert.ToSByte(currentIfdEntry.Value[0]);
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(UInt8Array)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref byte[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Byte arrays come from UNDEFINED entries only; a BYTE entry is refused even when it
            // holds several values.
            if (currentIfdEntry.fieldType != EmFieldType.UNDEFINED)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Every element must convert to 0..255, or Convert.ToByte throws OverflowException.
            value = new byte[currentIfdEntry.Value.Count];
            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {
                value[i] = Convert.ToByte(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(SINT16(short))を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref short value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Only SSHORT qualifies; SHORT entries are refused even when their value would fit.
            if (currentIfdEntry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            value = Convert.ToInt16(currentIfdEntry.Value[0]);
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(SINT16Array(short))を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref short[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Sized to the stored element count; each element must lie in -32768..32767 for
            // Convert.ToInt16.
            value = new short[currentIfdEntry.Value.Count];
            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {
                value[i] = Convert.ToInt16(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(SINT32)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref int value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Only SLONG qualifies; LONG entries are refused here.
            if (currentIfdEntry.fieldType != EmFieldType.SLONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            value = Convert.ToInt32(currentIfdEntry.Value[0]);
            return EmReturn.OK;
        }

        /// <summary>
        /// タグIDを指定してタグの値(SINT32 Array)を探す
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref int[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // The int array form reads SRATIONAL entries, not SLONG; an SLONG entry returns
            // TAG_TYPE_UNMATCH.
            if (currentIfdEntry.fieldType != EmFieldType.SRATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Like the RATIONAL overload, this returns the stored elements flat, one int per
            // element.
            value = new int[currentIfdEntry.Value.Count];
            for (int i = 0; i < currentIfdEntry.Value.Count; i++)
            {
                value[i] = Convert.ToInt32(currentIfdEntry.Value[i]);
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// Ifdエントリ値(float)取得
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref float value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.FLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // The first element is converted through its string form with
            // DortanexPhotoProUtility.floatParse, not by unboxing.
            DortanexPhotoProUtility.floatParse(currentIfdEntry.Value[0].ToString(), ref value );

            // OK is returned once floatParse has been called; this method does not look at
            // anything floatParse reports.
            return EmReturn.OK;
        }

        /// <summary>
        /// Ifdエントリ値(double)取得
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <param name="value">value</param>
        /// <returns>EmReturn</returns>
        public EmReturn getTagValue(EmTagID tagId, ref double value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.DFLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            if (currentIfdEntry.Value.Count == 0)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // The first element is converted through its string form with
            // DortanexPhotoProUtility.doubleParse, not by unboxing.
            DortanexPhotoProUtility.doubleParse(currentIfdEntry.Value[0].ToString(), out value);

            // OK is returned once doubleParse has been called, whatever value it wrote through the
            // out parameter.
            return EmReturn.OK;
        }

        /// <summary>
        /// 値設定対象IFDエントリのオフセット値を書き換える
        /// 用途は、主に書き込み後(セーブ処理完了直前での動作)
        /// </summary>
        /// <param name="tagId">ifdタグID</param>
        /// <param name="offset">対象IFDエントリに設定したいオフセット値</param>
        /// <returns>EmReturn 結果</returns>
        public EmReturn setTagOffet(EmTagID tagId, uint offset)
        {
            //エントリへ取得した値のセット
            IfdEntry currentIfdEntry = null;
            // Any entry with this tag qualifies, whatever its field type.
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Only valueOffset changes; the values, count and valueSize stay as they were.
            currentIfdEntry.valueOffset = offset;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, byte value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // Every setter refuses a type mismatch in the same way as the getters, with
            // TAG_TYPE_UNMATCH, and changes nothing.
            if (currentIfdEntry.fieldType != EmFieldType.BYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Overwrites the first element in place. The list must already hold at least one
            // element, or the List indexer throws ArgumentOutOfRangeException.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, string value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.ASCII)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // count and valueSize are not recomputed here. Only addEntry sets them from the string
            // length, so a text of a different length leaves them at their old values.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, ushort value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed ushort, which is the exact type the copy constructor unboxes for
            // SHORT entries.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, uint value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.LONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed uint, matching the (uint) unboxing the copy constructor uses for
            // LONG.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, uint[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.RATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Overwrites element by element from index 0. The list must already hold at least
            // value.Length elements; elements past value.Length keep their old values. Example:
            // with 4 stored elements and a 2-element value, elements 0 and 1 change and elements 2
            // and 3 stay.
            for (int i = 0; i < value.Length; i++)
            {
                currentIfdEntry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, sbyte value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SBYTE)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed sbyte, the type the copy constructor expects for SBYTE.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, byte[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.UNDEFINED)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Same in-place rule as the other array setters: the list is neither grown nor
            // shortened, and count is not updated.
            for (int i = 0; i < value.Length; i++)
            {
                currentIfdEntry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, short value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SSHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed short, matching the copy constructor's SSHORT cast.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, int value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SLONG)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed int, matching the copy constructor's SLONG cast.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, int[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SRATIONAL)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // SRATIONAL elements are written as boxed ints, one per array element, in place.
            for (int i = 0; i < value.Length; i++)
            {
                currentIfdEntry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, float value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.FLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed float. getTagValue(float) reads it back through ToString and
            // floatParse.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }
        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, double value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.DFLOAT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Stored as a boxed double, read back through ToString and doubleParse.
            currentIfdEntry.Value[0] = value;

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリ値へ設定してます
        /// </summary>
        /// <param name="tagId">引数1</param>
        /// <param name="value">引数2</param>
        /// <returns>EmReturn</returns>
        public EmReturn setTagValue(EmTagID tagId, ushort[] value)
        {
            IfdEntry currentIfdEntry = null;
            currentIfdEntry = this.findIfdEntry(tagId);
            if (currentIfdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            if (currentIfdEntry.fieldType != EmFieldType.SHORT)
            {
                return EmReturn.TAG_TYPE_UNMATCH;
            }
            // Writes boxed ushorts in place; the list must already be at least as long as value.
            for (int i = 0; i < value.Length; i++)
            {
                currentIfdEntry.Value[i] = value[i];
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// IFDエントリを追加する
        /// </summary>
        /// <param name="entry">引数</param>
        public void addEntry(IfdEntry entry)
        {
            // An entry with the same tag is removed first, because SortedList.Add throws on a
            // duplicate key. The last entry added for a tag wins.
            if (null != findIfdEntry(entry.tagId))
            {
                sortList.Remove(entry.tagId);
            }
            // Text handling applies only when the first element really is a string. An ASCII entry
            // whose first element has another type is added without count changes.
            if ((entry.fieldType == EmFieldType.ASCII)
             && (entry.Value.Count > 0)
             && (entry.Value[0].GetType() == typeof(string)))
            {
                // The plus one allows for the terminating zero byte of the stored text.
                int strLength = (entry.Value[0] as string).Length + 1;
                // 4バイトを超える文字列の場合は、count、valueSizeを更新
                if (strLength != entry.count || strLength != entry.valueSize)
                {
                    entry.count = strLength;
                    // Example: "ABCDEFG" gives count 8 and valueSize 8, while "AB" gives count 3
                    // and valueSize 0. A string of 3 characters gives count 4, which still counts
                    // as fitting, so valueSize is 0.
                    entry.valueSize = entry.count > 4 ? entry.count : 0;
                }
            }
            // The caller's object is stored itself, not a copy, so later changes through the
            // caller's reference show up in this Ifd.
            sortList.Add(entry.tagId, entry);
        }

        /// <summary>
        /// IFDエントリ値をコピーする
        /// </summary>
        /// <param name="src">引数</param>
        public void copyEntry(Ifd src)
        {
            foreach (KeyValuePair<uint, IfdEntry> keyValueIfdEntry in src.sortList)
            {
                // Each source entry is deep-copied, so later changes to src do not reach this Ifd.
                // The copy also turns UNICODE into ASCII before addEntry runs its text handling.
                IfdEntry entry = new IfdEntry(keyValueIfdEntry.Value);
                // Entries from src replace entries here that have the same tag; tags that exist
                // only here are kept.
                addEntry(entry);
            }
        }
        #endregion

        #region 非公開関数
        /// <summary>
        /// IFDエントリに存在しているか判定
        /// </summary>
        /// <param name="tagId">tagId</param>
        /// <returns>true(存在する) false(存在しない)</returns>
        private bool existIfdEntry(EmTagID tagId)
        {
            // Compares each entry's own tagId rather than the list key; the two agree for entries
            // added through addEntry.
            foreach (KeyValuePair<uint, IfdEntry> keyValueIfd in this.list)
            {
                IfdEntry valueIfd = keyValueIfd.Value;
                if ((uint)tagId == valueIfd.tagId)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region private member variable
        /// <summary>
        /// IFDエントリリスト
        /// クラス定義から抽出したIFDエントリリスト
        /// SortedList変更に伴いIEnumerator, IEnumerableその他増えたメソッドは自己責任です(例：Add,Justつもり)
        /// 
        /// SortedList変更に伴い、同一IFDエントリを作ることが出来ない(インデキシール化)
        /// addEntryを使って操作を行って頂く(addRangeは実装していないので要望があったら実装)
        /// 
        /// </summary>
        private SortedList<uint, IfdEntry> sortList = new SortedList<uint, IfdEntry>();
        #endregion
    }

    /// <summary>
    /// IFD Entry 定義クラス
    /// </summary>
    [Serializable()]
    public class IfdEntry
    {
        private uint m_tagId;
        /// <summary>
        /// Chooses which getTagValue and setTagValue overloads accept this entry, and which cast
        /// the copy constructor applies.
        /// </summary>
        private EmFieldType m_fieldType;
        private int m_count;
        /// <summary>
        /// Boxed values. The copy constructor unboxes them with exact casts, so each element must
        /// be boxed as the type that belongs to m_fieldType; a boxed int in a LONG entry throws
        /// InvalidCastException there.
        /// </summary>
        private List<object> m_value = new List<object>();
        private uint m_valueOffset;
        /// <summary>
        /// addEntry and the copy constructor derive this from count: for ASCII or UNICODE with
        /// count above 4 it equals count, and for SHORT with count above 2 it is twice count.
        /// </summary>
        private int m_valueSize;

        /// <summary>
        /// Exposed as entryStartOffsetInFile and carried over by the copy constructor.
        /// </summary>
        private uint m_entryValueOffset;

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IfdEntry()
        {
            // Starts with no type and an empty value list; tag, count, offsets and valueSize keep
            // their default of 0.
            fieldType = EmFieldType.NON;
            m_value.Clear();
        }

        /// <summary>
        /// Makes a deep copy: the scalar fields are copied, the original byte array is duplicated,
        /// and the values are re-boxed one by one according to the field type.
        /// </summary>
        public IfdEntry(IfdEntry src)
        {
            m_tagId = src.m_tagId;                      // タグ
            m_fieldType = src.m_fieldType;              // フィールド型
            m_count = src.m_count;                      // 値の数
            m_valueOffset = src.m_valueOffset;          // Value or Offset
            m_valueSize = src.m_valueSize;              // 実際の値のサイズ
            m_entryValueOffset = src.m_entryValueOffset;// エントリ値

            // OriginalASCIIByteArray
            if (src.OriginalASCIIByteArray != null)
            {
                // コピー元が有るなら、コピー
                OriginalASCIIByteArray = new byte[src.OriginalASCIIByteArray.Length];
                // A separate array, so changing the copy's bytes does not touch the source.
                Array.Copy(src.OriginalASCIIByteArray, OriginalASCIIByteArray, src.OriginalASCIIByteArray.Length);
            }

            // A field type with no case here, NON for example, leaves the copy's value list empty
            // while count still holds the source's count.
            switch (m_fieldType)
            {
                case EmFieldType.BYTE:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((byte)elm);
                    }
                    break;
                case EmFieldType.ASCII:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((string)elm);
                    }
                    // Example: count 10 gives valueSize 10. Count 3 keeps the source's valueSize
                    // as copied above.
                    if (src.m_count > 4)
                    {
                        m_valueSize = src.m_count;
                    }
                    break;
                case EmFieldType.SHORT:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((ushort)elm);
                    }
                    if (src.m_count > 2)
                    {
                        // Two bytes per SHORT: 5 values give valueSize 10, while 2 values fit and
                        // keep the source's valueSize.
                        m_valueSize = 2 * src.m_count;
                    }
                    break;
                // LONG has no valueSize recompute, so the source's valueSize is kept as is.
                case EmFieldType.LONG:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((uint)elm);
                    }
                    break;
                case EmFieldType.RATIONAL:
                    foreach (object elm in src.m_value)
                    {
                        // RATIONAL elements are unboxed as uint, the type setTagValue(uint[])
                        // stores.
                        m_value.Add((uint)elm);
                    }
                    break;
                case EmFieldType.SBYTE:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((sbyte)elm);
                    }
                    break;
                case EmFieldType.UNDEFINED:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((byte)elm);
                    }
                    break;
                case EmFieldType.SSHORT:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((short)elm);
                    }
                    break;
                case EmFieldType.SLONG:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((int)elm);
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    foreach (object elm in src.m_value)
                    {
                        // SRATIONAL elements are unboxed as int, matching setTagValue(int[]).
                        m_value.Add((int)elm);
                    }
                    break;
                case EmFieldType.FLOAT:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((float)elm);
                    }
                    break;
                case EmFieldType.DFLOAT:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((double)elm);
                    }
                    break;
                // UNICODE text is copied as strings with the same valueSize rule as ASCII.
                // OriginalASCIIByteArray, copied above, keeps the source bytes.
                case EmFieldType.UNICODE:
                    foreach (object elm in src.m_value)
                    {
                        m_value.Add((string)elm);
                    }
                    if (src.m_count > 4)
                    {
                        m_valueSize = src.m_count;
                    }
                    // fieldTypeをASCIIへ変換して利用
                    m_fieldType = EmFieldType.ASCII;
                    // Because the type becomes ASCII, string getters and setters and addEntry's
                    // text handling all work on the copy, but not on the UNICODE source.
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Tag ID (Numerical order)
        /// </summary>
        public uint tagId
        {
            get
            {
                return m_tagId;
            }
            set
            {
                m_tagId = value;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public EmFieldType fieldType
        {
            get
            {
                return m_fieldType;
            }
            set
            {
                m_fieldType = value;
            }
        }

        /// <summary>
        /// Count
        /// </summary>
        public int count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }

        /// <summary>
        /// Value List
        /// プラットフォームはC#.NETなのでリスト形式で値情報を格納する
        /// </summary>
        public List<object> Value
        {
            // Returns the live list, so the setters and callers change it in place. If it is set
            // to null, every getTagValue throws when it reads Value.Count.
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }

        /// <summary>
        /// オフセット
        /// </summary>
        public uint valueOffset
        {
            get { return m_valueOffset; }
            // setTagOffet writes here.
            set { m_valueOffset = value; }
        }

        /// <summary>
        /// 実際の値のサイズ
        /// </summary>
        public int valueSize
        {
            get
            {
                return m_valueSize;
            }
            set
            {
                m_valueSize = value;
            }
        }

        /// <summary>
        /// オフセット
        /// </summary>
        public uint entryStartOffsetInFile
        {
            // Reads and writes m_entryValueOffset.
            get { return m_entryValueOffset; }
            set { m_entryValueOffset = value; }
        }

        /// <summary>
        /// オリジナルのUTF-8エンコードされた副情報文字列
        /// 移行ファイルの場合にfieldTypeをASCIIに変換しているため 元がASCII or がUNICODE化が明確に判断できないので追加する
        /// </summary>
        public byte[] OriginalASCIIByteArray
        {
            // Null unless set; the copy constructor duplicates it only when it is non-null.
            get;
            set;
        }

    }
}
