/*
 * Calls the JPEG writers exported by a dynamically loaded native library. Each method looks up an
 * exported function by name through an UnManagedDll wrapper, calls it through a delegate whose
 * return value is pointer-sized, and narrows that value to an int status. When the export cannot
 * be found the status is 4 and nothing is written.
 */
using System;


using Dortanex.PhotoPro.Manager.ImageProcessingManager;

using SkiaSharp;
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class DynamicProgramLoadEncodeJpeg
    {
        // 動的ロードする仮想制御関数の名前
        private const string methodNamWriteThumb = "WriteThumbnail";
        private const string methodNameWriteJPEGImage = "WriteJPEGImage";

        ~DynamicProgramLoadEncodeJpeg()
        {
        }

        // サムネイル書き込み
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateWriteThumnail(IntPtr pOutputFilePath, int quality,IntPtr pInputImage,int iWidth,int iHeight,int iStride,IntPtr pTempThumbFolderPath);

        /// <summary>
        /// サムネイルの書き込みを行う
        /// </summary>
        /// <param name="hdlDortanexDll">DLLのラッパ</param>
        /// <param name="pOutputFilePath">Jpeg埋め込み画像ファイルのパス</param>
        /// <param name="quality">書き込み品質</param>
        /// <param name="pInputImage">書き込み画像データの入力ポインタ</param>
        /// <param name="iWidth">書き込み画像データの横サイズ</param>
        /// <param name="iHeight">書き込み画像データの縦サイズ</param>
        /// <param name="iStride">書き込み画像データのストライド</param>
        /// <param name="pTempThumbFolderPath">テンポラリサムネイルフォルダのパス</param>
        public static int dllExecuteWriteThumnail(UnManagedDll hdlDortanexDll, IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride, IntPtr pTempThumbFolderPath)
        {
            // Writes a thumbnail JPEG through the native WriteThumbnail export. The image is given
            // as a pointer with its width, height and stride, and the paths are passed as native
            // pointers. Returns the export's status, or 4 when the export is missing.
            int retVal = 0;

            try
            {
                // JPEGイメージの書き込み
                ProcDelegateWriteThumnail deletateWriteThumb = hdlDortanexDll.GetProcDelegate<ProcDelegateWriteThumnail>(methodNamWriteThumb);

                if (deletateWriteThumb != null)
                {
                    // The native return is pointer-sized: on 32-bit processes it is read as Int32;
                    // on 64-bit it is read as Int64 and cast to int, which keeps only the low 32
                    // bits.
                    if (IntPtr.Size == 4)
                    {
                        retVal = deletateWriteThumb(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride, pTempThumbFolderPath).ToInt32();
                    }
                    else
                    {
                        retVal = (int)deletateWriteThumb(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride, pTempThumbFolderPath).ToInt64();
                    }
                }
                else
                {
                    // 有名の仮想制御関数が存在しない
                    retVal = 4;
                }

                return retVal;
            }
            catch (SystemException ex)
            {
                // SystemException from the lookup or the native call is rethrown to the caller;
                // nothing is handled here.
                throw ex;
            }
        }

        // JPEG書き込み
        [ObjCRuntime.MonoNativeFunctionWrapper]
        private delegate IntPtr ProcDelegateWriteJPEGImage(IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride);

        /// <summary>
        /// JPEGを書き込む
        /// </summary>
        /// <param name="hdlDortanexDll">DLLのラッパ</param>
        /// <param name="pOutputFilePath">出力ファイルのパス</param>
        /// <param name="quality">書き込み品質</param>
        /// <param name="pInputImage">書き込み画像データの入力ポインタ</param>
        /// <param name="iWidth">書き込み画像データの横サイズ</param>
        /// <param name="iHeight">書き込み画像データの縦サイズ</param>
        /// <param name="iStride">書き込み画像データのストライド</param>
        public static int dllExecuteWriteJPEGImage(UnManagedDll hdlDortanexDll, IntPtr pOutputFilePath, int quality, IntPtr pInputImage, int iWidth, int iHeight, int iStride)
        {
            // Same pattern as dllExecuteWriteThumnail, for the WriteJPEGImage export, which takes
            // no thumbnail folder; returns 4 when the export is missing.
            int retVal = 0;

            try
            {
                // JPEGイメージの書き込み
                ProcDelegateWriteJPEGImage deletateWriteJPEGImage = hdlDortanexDll.GetProcDelegate<ProcDelegateWriteJPEGImage>(methodNameWriteJPEGImage);

                if (deletateWriteJPEGImage != null)
                {
                    if (IntPtr.Size == 4)
                    {
                        retVal = deletateWriteJPEGImage(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride).ToInt32();
                    }
                    else
                    {
                        retVal = (int)deletateWriteJPEGImage(pOutputFilePath, quality, pInputImage, iWidth, iHeight, iStride).ToInt64();
                    }
                }
                else
                {
                    // 有名の仮想制御関数が存在しない
                    retVal = 4;
                }

                return retVal;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
        }
    }
}
