using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// HuffmanDecode50API動的呼出し用メソッドクラス
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode50
    {

        /// <summary>
        /// ハフマン符号解読(画素情報)メソッドの関数名
        /// </summary>
        private const string methodName = "HuffmanDecode50";


        /// <summary>
        /// ハフマン符号解読(画素情報)を動的に実行する
        /// </summary>
        /// <param name="hdlDortanexDll">dllハンドル</param>
        /// <param name="pDataInputBuf">入力データ配列</param>
        /// <param name="pDataOutputBuf">作成したイメージを返すバッファへのポインタ</param>
        /// <param name="iWidth">画像の幅</param>
        /// <param name="iHeight">画像の高さ</param>
        /// <param name="iBitPerPixel">1画素あたりのビット数</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        public static int dllExecuteHuffmanDecode50(UnManagedDll hdlDortanexDll, IntPtr pDataInputBuf, IntPtr pDataOutputBuf, UInt16 iWidth, UInt16 iHeight, UInt16 iBitPerPixel)
        {

            // Width, height and bits per pixel are all UInt16, so each is capped at 65535. The
            // output buffer must be sized by the caller to match them.
            Int32 iResult = 0;
            try
            {

                //HuffmanDecode50使用関数のデリゲートを作成する
                ProcDelegateHuffmanDecode50 _procHuffmanDecode50 = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode50>(methodName);

                //ハフマン符号解読を実行
                if (_procHuffmanDecode50 != null)
                {
                    // IntPtr.ToInt32 is exact in a 32-bit process. In a 64-bit process it throws
                    // OverflowException for a result outside Int32, which is caught and rethrown
                    // below.
                    iResult = _procHuffmanDecode50(pDataInputBuf, pDataOutputBuf, iWidth, iHeight, iBitPerPixel).ToInt32();
                }
                else
                {
                    //デリゲートが作成できない場合はエラー
                    iResult = 4; //AP側で異常判定
                }
                // 0 is documented as failure here, as for HuffmanDecode31.
                return iResult;
            }
            catch (SystemException ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// ハフマン復号関数(画素情報)のデリゲート
        /// </summary>
        /// <param name="pDataInputBuf">入力データ配列</param>
        /// <param name="pDataOutputBuf">作成したイメージを返すバッファへのポインタ</param>
        /// <param name="iWidth">画像の幅</param>
        /// <param name="iHeight">画像の高さ</param>
        /// <param name="iBitPerPixel">1画素あたりのビット数</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        delegate IntPtr ProcDelegateHuffmanDecode50(IntPtr pDataInputBuf, IntPtr pDataOutputBuf, UInt16 iWidth, UInt16 iHeight, UInt16 iBitPerPixel);

    }
}
