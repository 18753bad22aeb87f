/*
 * Supplies the byte-order conversion and the write half of FileIOReadWrite, sharing its stream and
 * byteOrder setting with the read methods. swap reorders a buffer in place for reads and for float
 * conversion. ushortToBytes and uintToBytes instead build bytes with shifts, so their output does
 * not depend on the host's byte order. Typed writes convert a value into a small buffer and pass
 * it to writeBytes, which writes at the current position; the offset form seeks first. As with
 * reads, a write exception disposes and clears the stream.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /**
    * Fileの読み書き
    */
    public partial class FileIOReadWrite
    {

        /**************************************
         * 引数が 1 バイトの場合は何もしない
         * 引数が 2 バイト以上の場合は、引数 value のバイト順を逆に並べ替える
         * @param byte[] value
         */

        public void swap(Byte[] value)
        {
            // Only BIG_ENDIAN reverses the buffer; LITTLE_ENDIAN leaves the bytes as BitConverter
            // produced or expects them.
            if (m_byteOrder == EmByteOrder.BIG_ENDIAN)
            {
                int idx = value.Length - 1;
                // The loop swaps from both ends toward the middle, so an odd-length buffer keeps
                // its middle byte in place. For example, 01 02 03 becomes 03 02 01.
                for (int i = 0; i < value.Length / 2; i++)
                {
                    byte tmp = value[i];

                    value[i] = value[idx];
                    value[idx] = tmp;
                    idx--;
                }
            }
        }

        /* ushort[2byte]を分割して byte[]に格納する */
        public void ushortToBytes(ushort src, ref byte[] dst)
        {
            if (m_byteOrder == EmByteOrder.BIG_ENDIAN)
            {
                // Most significant byte first: 0x1234 becomes 12 34. The little-endian branch
                // gives 34 12. dst must already hold at least 2 bytes.
                dst[0] = (byte)((src & 0xff00) >> 8);
                dst[1] = (byte)((src & 0x00ff) >> 0);
            }
            else
            {
                dst[1] = (byte)((src & 0xff00) >> 8);
                dst[0] = (byte)((src & 0x00ff) >> 0);
            }
        }

        /* uint[4byte]を分割して byte[]に格納する */
        public void uintToBytes(uint src, ref byte[] dst)
        {
            if (m_byteOrder == EmByteOrder.BIG_ENDIAN)
            {
                // With BIG_ENDIAN, 0x12345678 becomes 12 34 56 78. The else branch gives 78 56 34
                // 12. dst must hold at least 4 bytes.
                dst[0] = (byte)((src & 0xff000000) >> 24);
                dst[1] = (byte)((src & 0x00ff0000) >> 16);
                dst[2] = (byte)((src & 0x0000ff00) >> 8);
                dst[3] = (byte)((src & 0x000000ff) >> 0);
            }
            else
            {
                dst[3] = (byte)((src & 0xff000000) >> 24);
                dst[2] = (byte)((src & 0x00ff0000) >> 16);
                dst[1] = (byte)((src & 0x0000ff00) >> 8);
                dst[0] = (byte)((src & 0x000000ff) >> 0);
            }
        }

        /* float[4byte]を分割して byte[]に格納する */
        public void floatToBytes(float src, ref byte[] dst)
        {
            // GetBytes uses the host byte order and replaces dst with a new 4-byte array, so the
            // caller's original array is not filled. swap then reverses it only for BIG_ENDIAN.
            dst = BitConverter.GetBytes(src);
            this.swap(dst);
        }

        /**
         * filestreamに引数のデータ(byte)を書き込む
         * @param byte[] value
         * @return EmReturn
         */
        public EmReturn writeBytes(byte[] value)
        {
            try
            {
                // Writes at the current position and advances it, so consecutive writes lay values
                // out back to back.
                fs.Write(value, 0, value.Length);
            }
            catch
            {
                fs.Dispose();
                fs = null;
                return EmReturn.FILE_ERROR;
            }

            return EmReturn.OK;
        }

        /**
         * filestreamに引数のデータ(byte)を書き込む
         * @param byte[] value
         * @param int startIdx
         * @param int length
         */
        public EmReturn writeBytes(Byte[] value, int startIdx, int length = -1)
        {
            try
            {
                // A length of 0 or the default -1 both write the rest of the array from startIdx.
                // For example, a 10-byte array with startIdx 4 writes 6 bytes.
                if (length > 0)
                {
                    fs.Write(value, startIdx, length);
                }
                else
                {
                    fs.Write(value, startIdx, value.Length - startIdx);
                }
            }
            catch
            {
                fs.Dispose();
                fs = null;
                return EmReturn.FILE_ERROR;
            }

            return EmReturn.OK;
        }

        /**
         * filestreamに引数のデータ(uint)を書き込む
         * @param uint value
         * @return EmReturn
         */
        public EmReturn writeValue(uint value)
        {
            byte[] val = new byte[4];

            this.uintToBytes(value, ref val);

            return this.writeBytes(val);
        }

        /**
         * filestreamに引数のデータ(int)を書き込む
         * @param int value
         * @return EmReturn
         */
        public EmReturn writeValue(int value)
        {
            // The cast keeps the bit pattern, so -1 is written as FF FF FF FF in either byte
            // order.
            return this.writeValue((uint)value);
        }

        /**
         * filestreamに引数のデータ(ushort)を書き込む
         * @param ushort value
         * @return EmReturn
         */
        public EmReturn writeValue(ushort value)
        {
            byte[] val = new byte[2];

            this.ushortToBytes(value, ref val);

            return this.writeBytes(val);
        }

        /**
         * filestreamに引数のデータ(short)を書き込む
         * @param short value
         * @return EmReturn
         */
        public EmReturn writeValue(short value)
        {
            // The cast keeps the bit pattern, so -2 is written as FF FE for BIG_ENDIAN or FE FF
            // for LITTLE_ENDIAN.
            return this.writeValue((ushort)value);
        }


        /**
         * offset の位置から、引数で指定されたバイト配列の内容を書き込む
         * @param long offset ファイルの位置
         * @param byte[] value
         * @return EmReturn
         */
        public EmReturn writeBytes(Int64 offset, byte[] value)
        {
            EmReturn ret = EmReturn.OK;

            // seek only rejects offsets beyond the file length, so an offset equal to the length
            // appends and the write extends the file.
            ret = this.seek(offset);
            if (ret != EmReturn.OK) return ret;

            return writeBytes(value);
        }

        /**
         * offset の位置から、引数で指定された数値( uint )を書き込む
         * @param long offset ファイルの位置
         * @param uint value
         * @return EmReturn
         */
        public EmReturn writeValue(Int64 offset, uint value)
        {
            byte[] val = new byte[4];

            this.uintToBytes(value, ref val);

            return this.writeBytes(offset, val);
        }
    }
}
