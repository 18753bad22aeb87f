/*
 * Caches a block of bytes read from a file's current position so that later reads inside that
 * range can be served from memory instead of the file. An init method saves the reader's position
 * and fills a buffer through readBytes, either 60000 bytes by default or a caller-given size. It
 * then seeks the reader back to the saved position. readBytesFromMemory takes absolute file
 * offsets and translates them by the recorded start position before copying. Dispose drops the
 * buffer and resets the start, so later reads return NOT_EXIST.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ファイルの先頭から読み込んだデータを持つクラス
    /// ファイルの先頭から60KBytes読んでいるので、先頭付近をリニアに読み込む場合には
    /// 有効に働く。視点位置をランダムに動かして読んでくる場合には使用しない。
    /// 結果としてランダムに読む場合には逆に遅くなる。
    /// </summary>
    public class FileIOReadMemory : IDisposable
    {
        /// <summary>
        /// 読み込むメモリ量のデフォルト値(60KB)
        /// </summary>
        private const uint READ_MEMORY_SIZE_DEFAULT = 60000;
        /// <summary>
        /// 先頭から読み込んだファイルデータ
        /// </summary>
        private byte[] memoryData = null;
        /// <summary>
        /// 先頭からの開始位置
        /// メモリに読んできた先頭位置
        /// </summary>
        private uint startPositionOfMemoryData = 0;


        /// <summary>
        /// サポートしているファイルタイプを判断する
        /// </summary>
        /// <param name="paramFileType">ファイルイメージの形式</param>
        /// <returns>条件に合致するか確認する<br></br>
        /// </returns>
        public static bool isSupportedFileType(EmFileType paramFileType)
        {
            // Only FOVb, FOVi, JPEG and JPEG2000 set this to true; every other value falls through
            // the switch and returns false.
            bool ret = false;

            switch (paramFileType)
            {
                case EmFileType.FOVb:
                case EmFileType.FOVi:
                case EmFileType.JPEG:
                case EmFileType.JPEG2000:
                    ret = true;
                    break;
            }

            return ret;
        }

        #region "IDisposable Support"

        public void Dispose()
        {
            // Tell the GC not to bother finalizing
            // because we have already done all cleanup
            Dispose(true);
            // The finalizer only calls Dispose(false), which releases nothing, so skipping
            // finalization after an explicit Dispose loses no cleanup.
            GC.SuppressFinalize(this);
        }


        // Protected Dispose method
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path passes true, so the finalizer path leaves both fields
            // as they are.
            if (disposing)
            {
                //管理対象のリソースの破棄
                this.memoryData = null;
                this.startPositionOfMemoryData = 0;
            }
        }

        // Finalizer for this class
        ~FileIOReadMemory()
        {
            // Call Dispose with False since we are in the Finalize method,
            // and managed resources should have already been
            // cleaned up by the GC
            this.Dispose(false);
        }

        #endregion

        /// <summary>
        /// 既定量のファイルの先頭からデータを読み込む
        /// </summary>
        /// <param name="fileRead">ファイルリード用クラス</param>
        /// <returns>リード処理の結果を返す<br></br>
        /// EmReturn.OK：リード成功<br></br>
        /// EmReturn.FILE_SIZE_ORVER：指定サイズ以上のリードができない<br></br>
        /// </returns>
        public EmReturn InitMemoryReadFileData(FileIOReadWrite fileRead)
        {
            EmReturn ret = EmReturn.OK;
            // The current position is saved here because readBytes advances the reader, and the
            // finally block must restore it.
            uint keep_position = (uint)fileRead.getPresentPosition();

            try
            {
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                // The buffer starts at the reader's current position, not necessarily at offset
                // zero, so offsets passed to readBytesFromMemory are shifted by this value.
                this.startPositionOfMemoryData = keep_position;
                this.memoryData = new byte[READ_MEMORY_SIZE_DEFAULT];
                ret = fileRead.readBytes(ref this.memoryData);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            finally
            {
                // Running in finally restores the reader's position after success, after an error
                // code and after an exception.
                fileRead.seek(keep_position);
            }

            return ret;
        }

        /// <summary>
        /// サイズを指定してファイルの先頭からデータを読み込む
        /// </summary>
        /// <param name="fileRead">ファイルリード用クラス</param>
        /// <param name="SetByte">読み込むサイズ</param>
        /// <returns>リード処理の結果を返す<br></br>
        /// EmReturn.OK：リード成功<br></br>
        /// EmReturn.FILE_SIZE_ORVER：指定サイズ以上のリードができない<br></br>
        /// </returns>
        public EmReturn InitMemoryReadFileDataSetByte(FileIOReadWrite fileRead, uint SetByte)
        {
            EmReturn ret = EmReturn.OK;
            uint keep_position = (uint)fileRead.getPresentPosition();

            try
            {
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                this.startPositionOfMemoryData = keep_position;
                // With SetByte of zero the buffer is empty, and readBytesFromMemory then succeeds
                // only for a zero-length value at exactly the start position.
                this.memoryData = new byte[SetByte];
                ret = fileRead.readBytes(ref this.memoryData);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            finally
            {
                fileRead.seek(keep_position);
            }

            return ret;
        }

        /// <summary>
        /// ファイルの先頭からデータを読み込んだメモリ中のデータをリードする
        /// </summary>
        /// <param name="valueOffset">ファイル中の読込オフセット</param>
        /// <param name="value">読込用データバッファ</param>
        /// <returns>リード処理の結果を返す<br></br>
        /// EmReturn.OK：リード成功<br></br>
        /// EmReturn.FILE_SIZE_ORVER：指定サイズ以上のリードができない<br></br>
        /// EmReturn.NOT_EXIST：先頭ではない<br></br>
        /// EmReturn.NG：データコピー失敗<br></br>
        /// </returns>
        public EmReturn readBytesFromMemory(uint valueOffset, ref byte[] value)
        {
            uint _memorySize;

            if (null == this.memoryData)
            {
                //メモリ中になにもデータが入っていないので読めない
                return EmReturn.NOT_EXIST;
            }

            // This is the absolute end of the cached range. For example, with start 100 and length
            // 60000 the end is 60100.
            _memorySize = (uint)this.startPositionOfMemoryData + (uint)this.memoryData.Length;
            // uint plus int is evaluated as long, so the sum cannot wrap. With end 60100, a 4-byte
            // read at 60098 needs 60102 and is rejected, while one at 60096 fits.
            if (_memorySize < (valueOffset + value.Length))
            {
                //メモリ中のデータが不正確であり読めない
                return EmReturn.FILE_SIZE_ORVER;
            }

            // Offsets before the cached start are not held in memory, so the caller gets
            // NOT_EXIST.
            if (valueOffset < this.startPositionOfMemoryData)
            {
                //メモリ中のデータが先頭ではないので読めない
                return EmReturn.NOT_EXIST;
            }

            try
            {
                // The index is the position inside the buffer. For a 4-byte read at 60096 with
                // start 100, the index is 59996.
                uint index = (uint)(valueOffset - this.startPositionOfMemoryData);
                System.Array.Copy(this.memoryData, index, value, 0, value.Length);
            }
            catch
            {
                // Any exception thrown by Array.Copy is reported as NG rather than propagated.
                return EmReturn.NG;
            }

            return EmReturn.OK;
        }
    }
}
