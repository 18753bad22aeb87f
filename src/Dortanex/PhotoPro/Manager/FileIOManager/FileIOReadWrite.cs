/*
 * Wraps one FileStream for binary access to a file in a selectable byte order. One of the open
 * methods must run first. Every read, seek and write then uses the shared stream field and its
 * current position, so calls in sequence consume consecutive bytes. Each typed read fills a
 * fixed-size buffer through readBytes, passes it through swap to apply byteOrder, then decodes it
 * with BitConverter; the offset forms first check bounds and seek. Failures come back as EmReturn
 * codes, not exceptions, and an exception during a read or seek also disposes and clears the
 * stream, so the caller must open the file again.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /**
    * Fileの読み書き
    */
    public partial class FileIOReadWrite
    {
        /* IO オブジェクト */
        private System.IO.FileStream fs;

        /**
        * ファイルのエンディアンを指定
        * @return new EmByteOrder
        */
        private EmByteOrder m_byteOrder = EmByteOrder.LITTLE_ENDIAN;
        /// <summary>
        /// Read on every conversion call rather than fixed at open time, so changing it between
        /// calls changes how later reads and writes order their bytes; the default is
        /// little-endian.
        /// </summary>
        public EmByteOrder byteOrder
        {
            get { return m_byteOrder; }
            set { m_byteOrder = value; }
        }

        /**
        * 現在のファイルストリームの位置を返す
        * @return long
        */
        public long getPresentPosition()
        {
            // Reads the shared stream directly, so one of the open methods must have succeeded
            // first.
            return fs.Position;
        }

        /**
        * ファイルサイズの取得
        * @return uint
        */
        public UInt32 getFileSize()
        {
            // Returns 0 when no file is open, so a caller can't tell "not open" from "empty file".
            if (fs == null)
            {
                return 0;
            }

            return (UInt32)fs.Length;
        }

        /****************************
        * ファイルをオープン(Read)
        * @param string fileName ファイル名
        * @return EmRet
        ****************************/
        public EmReturn openRead(string fileName)
        {
            // The existence check runs first so a missing file yields NOT_EXIST instead of the
            // generic FILE_ERROR.
            if (!System.IO.File.Exists(fileName)) return EmReturn.NOT_EXIST;
            try
            {
                // FileShare.ReadWrite lets other handles keep reading and writing the file while
                // it is open here.
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch
            {
                // Any exception from the constructor is turned into FILE_ERROR and leaves no
                // stream open.
                fs = null;
                return EmReturn.FILE_ERROR;
            }

            return EmReturn.OK;
        }

        /****************************
        * ファイルをオープン(Update)
        * @param string fileName ファイル名
        * @return EmRet
        ****************************/
        public EmReturn openUpdate(string fileName)
        {

            try
            {
                // There is no existence check here, so a missing file makes FileMode.Open throw
                // and comes back as FILE_ERROR rather than NOT_EXIST.
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
            }
            catch
            {
                fs = null;
                return EmReturn.FILE_ERROR;
            }

            return EmReturn.OK;
        }

        /****************************
        * ファイルをオープン(Create)
        * @param string fileName ファイル名
        * @return EmRet
        ****************************/
        public EmReturn openWrite(string fileName)
        {
            try
            {
                // FileMode.Create makes a new file or truncates an existing one to zero length;
                // ReadWrite access allows reading back what was written.
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            }
            catch
            {
                fs = null;
                return EmReturn.FILE_ERROR;
            }
            return EmReturn.OK;
        }

        /**
        * ファイルを閉じる
        */
        public void close()
        {
            // The null check makes a second close, or a close after a failed operation has cleared
            // the stream, do nothing.
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        /*****************************
        * Filestreamからvalueの長さ分のByteを取得
        * @param ref byte[] value 
        * @return EmRet
        *****************************/
        public EmReturn readBytes(ref byte[] value)
        {
            var length = fs.Length;
            // The whole buffer must fit between the current position and end of file. For example,
            // with Length 100, Position 98 and a 4-byte buffer, 102 > 100 gives FILE_SIZE_ORVER
            // and the position does not move.
            if (length < fs.Position + value.Length)
            {
                //指定されたオフセットが、ファイルサイズを上回っている場合
                //サイズエラーを返す
                return EmReturn.FILE_SIZE_ORVER;
            }
            else
            {
                try
                {
                    // Reads at the current position and advances it by the bytes read, which is
                    // what lets the typed reads below be chained.
                    fs.Read(value, 0, value.Length);
                }
                catch
                {
                    // An I/O exception disposes and clears the stream, so every later call needs a
                    // fresh open.
                    fs.Dispose();
                    fs = null;

                    return EmReturn.FILE_ERROR;
                }
            }
            return EmReturn.OK;
        }

        /*****************************
        * FilestreamからLength分のByteを取得
        * @param ref byte[] value 
        * @param int Length
        * @return EmRet
        *****************************/
        public EmReturn readBytes(ref byte[] value, int Length)
        {
            var length = fs.Length;
            // The check uses the Length argument, not the buffer size; only the first Length bytes
            // of value are filled.
            if (length < fs.Position + Length)
            {
                //指定されたオフセットが、ファイルサイズを上回っている場合 サイズエラーを返す
                return EmReturn.FILE_SIZE_ORVER;
            }
            else
            {
                try
                {
                    fs.Read(value, 0, Length);
                }
                catch
                {
                    fs.Dispose();
                    fs = null;

                    return EmReturn.FILE_ERROR;
                }
            }
            return EmReturn.OK;
        }

        /**
        * ファイルストリームからushortを読み出す
        * @param ushort value 読出先変数
        * @return EmRet
        */
        public EmReturn readValue(ref ushort value)
        {
            byte[] val = new byte[2];
            EmReturn ret = EmReturn.OK;

            // Reads 2 bytes from the current position. On any failure the method returns early and
            // the caller's value is left unchanged.
            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            // Swap runs before decoding. With BIG_ENDIAN, the file bytes 12 34 become 34 12, which
            // BitConverter on a little-endian host decodes as 0x1234. With LITTLE_ENDIAN the bytes
            // are kept and decode as 0x3412.
            swap(val);
            value = BitConverter.ToUInt16(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * Filestreamから4Byte取得
        * @param uint value 4Byte読み込み格納する変数
        * @return EmRet
        *****************************/
        public EmReturn readValue(ref uint value)
        {
            byte[] val = new byte[4];
            EmReturn ret = EmReturn.OK;

            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            // The same pattern is used for 4 bytes: with BIG_ENDIAN, 00 00 01 00 in the file
            // decodes to 256.
            value = BitConverter.ToUInt32(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * Filestreamから8Byte取得
        * @param ulong value 8Byte読み込み格納する変数
        * @return EmRet
        *****************************/
        public EmReturn readValue(ref System.UInt64 value)
        {
            byte[] val = new byte[8];
            EmReturn ret = EmReturn.OK;

            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToUInt64(val, 0);
            return EmReturn.OK;
        }

        /**
        * ファイルストリームからshortを読み出す
        * @param short value 読出先変数
        * @return EmRet
        */
        public EmReturn readValue(ref short value)
        {
            byte[] val = new byte[2];
            EmReturn ret = EmReturn.OK;

            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            // The signed decode is two's complement: with BIG_ENDIAN, the file bytes FF FE give
            // -2.
            value = BitConverter.ToInt16(val, 0);
            return EmReturn.OK;
        }

        /**
        * ファイルストリームからintを読み出す
        * @param int value 読出先変数
        * @return EmRet
        */
        public EmReturn readValue(ref int value)
        {
            byte[] val = new byte[4];
            EmReturn ret = EmReturn.OK;

            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToInt32(val, 0);
            return EmReturn.OK;
        }

        /**
        * ファイルストリームからlongを読み出す
        * @param long value 読出先変数
        * @return EmRet
        */
        public EmReturn readValue(ref Int64 value)
        {
            byte[] val = new byte[8];
            EmReturn ret = EmReturn.OK;

            ret = readBytes(ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToInt64(val, 0);
            return EmReturn.OK;
        }


        /**
         * offset で指定されたファイルの位置から value の長さ分のデータを バッファに読み込む
         * @param long     offset ファイルの位置
         * @param byte[]   value
         * @return EmReturn
         */
        public EmReturn readBytes(Int64 offset, ref byte[] value)
        {
            // The full range is checked before seeking, so a request past end of file fails
            // without moving the position.
            if (fs.Length < offset + value.Length)
            {
                //指定されたオフセットが、ファイルサイズを上回っている場合
                //サイズエラーを返す
                return EmReturn.FILE_SIZE_ORVER;
            }
            EmReturn ret = EmReturn.OK;

            ret = this.seek(offset);
            if (ret != EmReturn.OK) return ret;

            // Reads sequentially from the new position, so the stream ends up just past the data
            // and later reads without an offset continue from there.
            return readBytes(ref value);
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにushortを読み込む
        * @param long offset   オフセット
        * @param ref ushort value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref ushort value)
        {

            byte[] val = new byte[2];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToUInt16(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにuintを読み込む
        * @param long offset   オフセット
        * @param ref uint value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref uint value)
        {
            byte[] val = new byte[4];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToUInt32(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにulongを読み込む
        * @param long offset   オフセット
        * @param ref ulong value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref System.UInt64 value)
        {
            byte[] val = new byte[8];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToUInt64(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにshortを読み込む
        * @param long offset   オフセット
        * @param ref short value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref short value)
        {

            byte[] val = new byte[2];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToInt16(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにintを読み込む
        * @param long offset   オフセット
        * @param ref int value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref int value)
        {
            byte[] val = new byte[4];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToInt32(val, 0);
            return EmReturn.OK;
        }

        /*****************************
        * offsetで指定されたファイルの位置から、
        * valueにlongを読み込む
        * @param long offset   オフセット
        * @param ref long value  
        * @return EmRet
        *****************************/
        public EmReturn readValue(Int64 offset, ref Int64 value)
        {

            byte[] val = new byte[8];
            EmReturn ret = EmReturn.OK;

            //seek、read
            ret = readBytes(offset, ref val);
            if (ret != EmReturn.OK) return ret;
            swap(val);
            value = BitConverter.ToInt64(val, 0);
            return EmReturn.OK;
        }

        /**
         * ファイルポインタ移動
         * filestreamにオフセット分seekする
         * @param long offset 引数で指定されたオフセット
         * @return EmReturn
         */
        public EmReturn seek(Int64 offset)
        {
            // An offset equal to the file length passes, leaving the position at end of file where
            // a write appends. A negative offset passes this check, but FileStream.Seek throws on
            // it, which ends in FILE_ERROR.
            if (fs.Length < offset)
            {
                //指定されたオフセットが、ファイルサイズを上回っている場合
                //サイズエラーを返す
                return EmReturn.FILE_SIZE_ORVER;
            }
            try
            {
                fs.Seek(offset, System.IO.SeekOrigin.Begin);
            }
            catch
            {
                // Like the read methods, a seek failure disposes and clears the stream.
                fs.Dispose();
                fs = null;

                return EmReturn.FILE_ERROR;
            }
            return EmReturn.OK;
        }
        public EmReturn seek(Int64 offset, int valueLength)
        {
            // This also requires valueLength bytes to exist after offset. With Length 100, offset
            // 98 and valueLength 4, the request is rejected before seeking.
            if (fs.Length < offset + valueLength)
            {
                //指定されたオフセットが、ファイルサイズを上回っている場合
                //サイズエラーを返す
                return EmReturn.FILE_SIZE_ORVER;
            }
            try
            {
                fs.Seek(offset, System.IO.SeekOrigin.Begin);
            }
            catch
            {
                fs.Dispose();
                fs = null;

                return EmReturn.FILE_ERROR;
            }
            return EmReturn.OK;
        }
    }
}
