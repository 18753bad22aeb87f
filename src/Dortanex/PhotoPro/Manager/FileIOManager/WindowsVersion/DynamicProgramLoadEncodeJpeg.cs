using System;
using System.Drawing;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// LoadEncodeJpegAPI動的呼出し用メソッドクラス
    /// </summary>
    public class DynamicProgramLoadEncodeJpeg
    {

        /// <summary>
        /// サムネイル画像メソッドの関数名
        /// </summary>
        private const string methodNamWriteThumb = "WriteThumbnail";

        /// <summary>
        /// 標準画像メソッドの関数名
        /// </summary>
        private const string methodNameWriteJPEGImage = "WriteJPEGImage";


        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadEncodeJpeg()
        {
        }


        /// <summary>
        /// Thumb関数を動的に実行する
        /// </summary>
        /// <param name="hdlDortanexDll">dllハンドル</param>
        /// <param name="pOutputFilePath">結果出力先ファイルのパスを指定する</param>
        /// <param name="quality">作成ファイルの圧縮率0～100</param>
        /// <param name="pInputImage">画像データの先頭アドレス</param>
        /// <param name="iWidth">入力画像幅</param>
        /// <param name="iHeight">入力画像高さ</param>
        /// <param name="iStride">Width * ColorChannel</param>
        /// <param name="pTempThumbFolderPath">一時作業フォルダのパスを指定する(ファイル名なし)</param>
        /// <returns>エラー番号 0:正常終了、1:メモリ不足、2:パラメータエラー、3:ファイル操作エラー、4:AP側で異常判定、
        ///           5:プログラムエラー、6:作業ファイルが残っている
        ///</returns>
        /// <exception cref="Exception">error</exception>
        public static int dllExecuteWriteThumnail(UnManagedDll hdlDortanexDll, IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride, IntPtr pTempThumbFolderPath)
        {

            Int32 iResult = 0;
            // Pointers reach native code unchanged, and nothing here checks them. The output path,
            // the pixel buffer and the temporary folder string must stay allocated until the call
            // returns. iStride follows Width × ColorChannel; for example, 640 × 3 = 1920 for a
            // 640-pixel-wide three-channel image.
            try
            {

                //Thumb使用関数のデリゲートを作成する
                ProcDelegateWriteThumnail _procWrite = hdlDortanexDll.GetProcDelegate<ProcDelegateWriteThumnail>(methodNamWriteThumb);

                //呼出し
                if (_procWrite != null)
                {

                    // The export returns a pointer-sized value. In a 32-bit process the explicit
                    // IntPtr-to-Int32 cast is exact. In a 64-bit process that cast would throw
                    // OverflowException for a value outside Int32. The value is therefore widened
                    // with ToInt64 and then cast, which in the default unchecked context keeps the
                    // low 32 bits. A return of 3 gives 3 either way.
                    if (IntPtr.Size == 4)
                    {
                        //32bit の場合
                        iResult = (Int32)_procWrite(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride, pTempThumbFolderPath);
                    }
                    else
                    {
                        //64bit の場合
                        iResult = (Int32)_procWrite(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride, pTempThumbFolderPath).ToInt64();
                    }
                }
                else
                {
                    //デリゲートが作成できない場合はエラー
                    iResult = 4; //AP側で異常判定
                }
                // 4 is also returned when the export cannot be bound. A caller cannot tell a
                // missing WriteThumbnail export from a 4 returned by the export itself.
                return iResult;
            }
            catch (SystemException ex)
            {
                // Only SystemException is caught here, and it is rethrown; other exceptions pass
                // through untouched. An exception raised while binding or calling is never turned
                // into a result code.
                throw ex;
            }
        }

        /// <summary>
        /// 標準画像メソッドを動的に実行する
        /// </summary>
        /// <param name="hdlDortanexDll">dllハンドル</param>
        /// <param name="pOutputFilePath">結果出力先ファイルのパスを指定する</param>
        /// <param name="quality">作成ファイルの圧縮率0～100</param>
        /// <param name="pInputImage">画像データの先頭アドレス</param>
        /// <param name="iWidth">入力画像幅</param>
        /// <param name="iHeight">入力画像高さ</param>
        /// <param name="iStride">Width * ColorChannel</param>
        /// <returns>エラー番号 0:正常終了、1:メモリ不足、2:パラメータエラー、3:ファイル操作エラー、4:AP側で異常判定、 5:プログラムエラー
        ///</returns>
        /// <exception cref="Exception">error</exception>
        public static int dllExecuteWriteJPEGImage(UnManagedDll hdlDortanexDll, IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride)
        {

            Int32 iResult = 0;
            try
            {

                //JPEG使用関数のデリゲートを作成する
                ProcDelegateWriteJPEGImage _procWrite = hdlDortanexDll.GetProcDelegate<ProcDelegateWriteJPEGImage>(methodNameWriteJPEGImage);

                //呼出し
                if (_procWrite != null)
                {

                    // Same pointer-width handling as the thumbnail call: an exact cast on 32-bit,
                    // and on 64-bit a widening to Int64 followed by a cast that keeps the low 32
                    // bits.
                    if (IntPtr.Size == 4)
                    {
                        //32bit の場合
                        iResult = (Int32)_procWrite(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride);
                    }
                    else
                    {
                        //64bit の場合
                        iResult = (Int32)_procWrite(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride).ToInt64();
                    }
                }
                else
                {
                    //デリゲートが作成できない場合はエラー
                    iResult = 4; //AP側で異常判定
                }
                // As with the thumbnail, 4 also stands for a WriteJPEGImage export that could not
                // be bound.
                return iResult;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 標準画像関数のデリゲート
        /// </summary>
        /// <param name="pOutputFilePath">結果出力先ファイルのパスを指定する</param>
        /// <param name="quality">作成ファイルの圧縮率0～100</param>
        /// <param name="pInputImage">画像データの先頭アドレス</param>
        /// <param name="iWidth">入力画像幅</param>
        /// <param name="iHeight">入力画像高さ</param>
        /// <param name="iStride">Width * ColorChannel</param>
        /// <returns>エラー番号 0:正常終了、1:メモリ不足、2:パラメータエラー、3:ファイル操作エラー、4:AP側で異常判定、 5:プログラムエラー</returns>
        delegate IntPtr ProcDelegateWriteJPEGImage(IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride);

        /// <summary>
        /// サムネイル関数のデリゲート
        /// </summary>
        /// <param name="pOutputFilePath">結果出力先ファイルのパスを指定する</param>
        /// <param name="quality">作成ファイルの圧縮率0～100</param>
        /// <param name="pInputImage">画像データの先頭アドレス</param>
        /// <param name="iWidth">入力画像幅</param>
        /// <param name="iHeight">入力画像高さ</param>
        /// <param name="iStride">Width * ColorChannel</param>
        /// <param name="pTempThumbFolderPath">一時作業フォルダのパスを指定する(ファイル名なし)</param>
        /// <returns>エラー番号 0:正常終了、1:メモリ不足、2:パラメータエラー、3:ファイル操作エラー、4:AP側で異常判定、
        ///          5:プログラムエラー、6:作業ファイルが残っている
        ///</returns>
        delegate IntPtr ProcDelegateWriteThumnail(IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride, IntPtr pTempThumbFolderPath);

    }
}
