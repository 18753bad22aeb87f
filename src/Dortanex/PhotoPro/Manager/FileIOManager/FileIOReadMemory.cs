/*
 * Caches a block of a file in memory so that later reads by absolute file offset do not move the
 * file reader. One of the two Init methods must run first. Each records the reader's current
 * position as the block's origin, reads into a new buffer, and seeks the reader back to where it
 * was. readBytesFromMemory then turns a file offset into a buffer index by subtracting that origin
 * and copies from the buffer. Dispose drops the buffer and the origin.
 */
using Dortanex.PhotoPro.Common;
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// EF,SF,MLV専用メモリ読み出しクラス
    /// FileIOReadWriteクラスのメモリ読み込み定義クラス
    /// 読み込み途中で読み込み対象IFDが変わる事があるため この機能を作成
    /// </summary>
    public class FileIOReadMemory : IDisposable
    {

        /// <summary>
        /// EM,SM,SFファイル用の定義
        /// </summary>
        private const uint READ_MEMORY_SIZE_DEFAULT = 0x0000EA60;

        /// <summary>
        /// メモリ上に読み出した情報
        /// </summary>
        private byte[] memoryData;

        /// <summary>
        /// メモリ上に読み出したデータのオリジ位置
        /// </summary>
        private uint startPositionOfMemoryData = (uint)0;


        #region 公開関数
        /// <summary>
        /// ファイルタイプ判別
        /// EF,SF,MLVのみ
        /// </summary>
        /// <param name="paramFileType">paramFileType</param>
        /// <returns>bool</returns>
        public static bool isSupportedFileType(EmFileType paramFileType)
        {
            // Only FOVb, FOVi, SDR and SDI give true; every other EmFileType falls to default and
            // gives false.
            bool result = false;
            switch (paramFileType)
            {
                case EmFileType.FOVb:
                case EmFileType.FOVi:
                case EmFileType.SDR:
                case EmFileType.SDI:
                    result = true;
                    break;

                default:
                    break;

            }

            return result;
        }

        #endregion

        #region IDisposable member
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します

            Dispose(true);
            // Cleanup has already run through Dispose(true), so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region protected
        /// <summary>
        /// Disposeの実装本体
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            //マネージ領域とアンマネージ領域と。オプションとして解放する。今回は、マネージ領域のみ解放する
            if (disposing)
            {
                //マネージ領域の解放
                memoryData = null;
                // After this, readBytesFromMemory returns NOT_EXIST until an Init method runs
                // again.
                startPositionOfMemoryData = 0;
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~FileIOReadMemory()
        {
            // The finalizer path passes false, so the managed fields are left alone.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// メモリ上へ１度に全ファイルを読みだす
        /// </summary>
        /// <param name="fileRead">fileRead</param>
        /// <returns>EmReturn</returns>
        public EmReturn InitMemoryReadFileData(FileIOReadWrite fileRead)
        {
            EmReturn emRet = EmReturn.OK;
            uint presentPosition = (uint)fileRead.getPresentPosition();
            try
            {
                if (EmReturn.OK != emRet)
                {
                    return emRet;
                }
                // Buffer index 0 corresponds to the reader's position at call time;
                // readBytesFromMemory subtracts this origin from every requested offset.
                startPositionOfMemoryData = presentPosition;
                memoryData = new byte[READ_MEMORY_SIZE_DEFAULT];
                // When readBytes fails, that result goes back to the caller, but the origin and
                // the buffer have already been replaced.
                emRet = fileRead.readBytes(ref memoryData);
                if (EmReturn.OK != emRet)
                {
                    return emRet;
                }

            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the caller finds
                // the reader where it was before the call.
                fileRead.seek(presentPosition);
            }
            return emRet;
        }

        /// <summary>
        /// メモリ上へ１度に全ファイルを読みだす
        /// </summary>
        /// <param name="fileRead">fileRead</param>
        /// <returns>EmReturn</returns>
        public EmReturn InitMemoryReadFileDataSetByte(FileIOReadWrite fileRead, uint SetByte)
        {
            EmReturn emRet = EmReturn.OK;
            uint presentPosition = (uint)fileRead.getPresentPosition();
            try
            {
                if (EmReturn.OK != emRet)
                {
                    return emRet;
                }
                startPositionOfMemoryData = presentPosition;
                // Works like InitMemoryReadFileData, except that the caller picks the buffer
                // length. With SetByte 0, only a zero-length request at the origin succeeds.
                memoryData = new byte[SetByte];
                emRet = fileRead.readBytes(ref memoryData);
                if (EmReturn.OK != emRet)
                {
                    return emRet;
                }

            }
            finally
            {
                fileRead.seek(presentPosition);
            }
            return emRet;
        }

        /// <summary>
        /// メモリへ展開したデータを引き渡す
        /// </summary>
        /// <param name="valueOffset">メモリからの読み出し開始オフセット</param>
        /// <param name="value">メモリからの読み出しバッファ</param>
        /// <returns>EmReturn</returns>
        public EmReturn readBytesFromMemory(uint valueOffset, ref byte[] value)
        {
            if (memoryData == null)
            {
                return EmReturn.NOT_EXIST;
            }
            // Rejects requests that run past the cached window. Example: origin 1000 and buffer
            // length 500 cover offsets 1000..1499; offset 1400 with a value length of 200 ends at
            // 1600, which is more than 1500, so the result is FILE_SIZE_ORVER.
            if (((uint)(startPositionOfMemoryData + memoryData.Length) < (valueOffset + value.Length)))
            {
                return EmReturn.FILE_SIZE_ORVER;
            }
            // This runs after the end check. With the window above, offset 900 and length 50 pass
            // the end check and get NOT_EXIST here.
            if (valueOffset < startPositionOfMemoryData)
            {
                return EmReturn.NOT_EXIST;
            }
            try
            {
                // The length of value sets how many bytes are copied, so the caller must size the
                // array first.
                uint offset = valueOffset - startPositionOfMemoryData;
                Array.Copy(memoryData, offset, value, 0, value.Length);
            }
            catch
            {
                // Any exception from Array.Copy is reported as NG instead of being thrown.
                return EmReturn.NG;
            }
            return EmReturn.OK;
        }
    }
}
