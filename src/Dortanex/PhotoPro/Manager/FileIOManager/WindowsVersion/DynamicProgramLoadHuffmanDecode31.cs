using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// HuffmanDecode31API動的呼出し用メソッドクラス
    /// </summary>
    public class DynamicProgramLoadHuffmanDecode31
    {


        /// <summary>
        /// ハフマン符号解読(画素情報)メソッドの関数名
        /// </summary>
        private const string methodName = "HuffmanDecode31";

        /// <summary>
        /// ハフマン符号解読(カメラファイル)メソッドの関数名
        /// </summary>
        private const string methodNameCAMF = "HuffmanDecodeCAMF_forM7";


        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadHuffmanDecode31()
        {
        }


        /// <summary>
        /// ハフマン符号解読(画素情報)を動的に実行する
        /// </summary>
        /// <param name="hdlDortanexDll">dllハンドル</param>
        /// <param name="ucpDataBuf">圧縮されたデータ配列</param>
        /// <param name="ucpimage">作成したRAWイメージを返すバッファへのポインタ</param>
        /// <param name="iWidth">画像の幅</param>
        /// <param name="iHeight">画像の高さ</param>
        /// <param name="uipiCodeSize">符号サイズテーブル</param>
        /// <param name="uspiCode">符号テーブル</param>
        /// <param name="uspiLength">符号長テーブル</param>
        /// <param name="uspDefInit">初期値</param>
        /// <param name="iImageFormatVersion">イメージファイル形式バージョン</param>
        /// <param name="iImageTypeData">imageタイプに対応したdefine文の値</param>
        /// <param name="iDataFormat">データフォーマットに対応したdefine文の値</param>
        /// <param name="uiRawSize">RAWデータサイズ</param>
        /// <param name="uiPixInfoH">画素情報(H)</param>
        /// <param name="uiPixInfoV">画素情報(V)</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        /// <exception cref="Exception">error</exception>
        public static int dllExecuteHuffmanDecode31(UnManagedDll hdlDortanexDll, IntPtr ucpDataBuf, IntPtr ucpimage, UInt16 iWidth, UInt16 iHeight, IntPtr uipiCodeSize, IntPtr uspiCode, IntPtr uspiLength, IntPtr uspDefInit, int iImageFormatVersion, int iImageTypeData, int iDataFormat, UInt32 uiRawSize, IntPtr uiPixInfoH, IntPtr uiPixInfoV)
        {

            // iWidth and iHeight are UInt16, so each dimension is limited to 0 to 65535 and must
            // be narrowed by the caller. None of the buffers or tables is checked here. The output
            // buffer and the code, length and size tables must be allocated by the caller, sized
            // for the given dimensions and uiRawSize, and kept valid for the whole call.
            Int32 iResult = 0;
            // Unlike the JPEG wrappers, there is no 32/64-bit split here: the IntPtr result is
            // cast straight to Int32. In a 64-bit process, a result outside the Int32 range makes
            // that cast throw OverflowException. That exception is a SystemException, so it leaves
            // through the catch below.
            try
            {

                //HuffmanDecode31使用関数のデリゲートを作成する
                ProcDelegateHuffmanDecode31 _procHuffmanDecode31 = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecode31>(methodName);

                //ハフマン符号解読を実行
                if (_procHuffmanDecode31 != null)
                {
                    //戻り値のIntPtrをInt32にキャストして返す
                    iResult = (Int32)_procHuffmanDecode31(ucpDataBuf, ucpimage, iWidth, iHeight, uipiCodeSize, uspiCode,
                                                                                                                uspiLength, uspDefInit, iImageFormatVersion, iImageTypeData,
                                                                                                                iDataFormat, uiRawSize, uiPixInfoH, uiPixInfoV);

                }
                else
                {
                    //デリゲートが作成できない場合はエラー
                    iResult = 4; //AP側で異常判定
                }
                // Passed back unmapped. The documented convention here is 0 for failure and
                // non-zero for success, the reverse of the JPEG wrappers, so results from the two
                // kinds of call cannot be checked the same way.
                return iResult;
            }
            catch (SystemException ex)
            {
                // Exceptions are rethrown rather than converted into a result code.
                throw ex;
            }

        }

        /// <summary>
        /// ハフマン符号解読(カメラファイル)を動的に実行する
        /// </summary>
        /// <param name="hdlDortanexDll">dllハンドル</param>
        /// <param name="ucpDataBuf">圧縮されたデータ配列</param>
        /// <param name="pOutBuf">作成したRAWイメージを返すバッファへのポインタ</param>
        /// <param name="ulSectionFormatVersion">セクションフォーマットバージョン固有の情報</param>
        /// <param name="ulTypeOfCamfileData">カメラファイルデータの種類</param>
        /// <param name="ulLengthOfDataInBytes">データの長さ[ｂｙｔｅ]</param>
        /// <param name="usInitVal">正規化された差分値の初期値</param>
        /// <param name="usImageInitVal">データ変換後の初期値</param>
        /// <param name="ulCambCol">データを配置する2次元配列の列数</param>
        /// <param name="ulCambRow">データを配置する2次元配列の行数</param>
        /// <param name="uspiCode">符号テーブル</param>
        /// <param name="uspiLength">符号長テーブル</param>
        /// <param name="ucpReserved">予約エリア</param>
        /// <param name="ulCompDataLength">圧縮データ部の長さ</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        /// <exception cref="Exception">error</exception>
        public static int dllExecuteHuffmanDecodeCAMF_forM7(UnManagedDll hdlDortanexDll, IntPtr ucpDataBuf, IntPtr pOutBuf, UInt32 ulSectionFormatVersion, UInt32 ulTypeOfCamfileData, UInt32 ulLengthOfDataInBytes, UInt16 usInitVal, UInt16 usImageInitVal, UInt32 ulCambCol, UInt32 ulCambRow, IntPtr uspiCode, IntPtr uspiLength, IntPtr ucpReserved, UInt32 ulCompDataLength)
        {

            // Nothing here relates ulLengthOfDataInBytes, ulCompDataLength, ulCambCol × ulCambRow
            // and the buffers to each other. The caller keeps them consistent and keeps every
            // pointer valid until the call returns.
            Int32 iResult = 0;
            try
            {

                //HuffmanDecodeCAMF_forM7使用関数のデリゲートを作成する
                ProcDelegateHuffmanDecodeCAMF_forM7 _procDecodeCAMF_forM7 = hdlDortanexDll.GetProcDelegate<ProcDelegateHuffmanDecodeCAMF_forM7>(methodNameCAMF);

                //呼出し
                if (_procDecodeCAMF_forM7 != null)
                {
                    // Same direct IntPtr-to-Int32 cast as HuffmanDecode31, so a 64-bit process
                    // gets the same OverflowException for an out-of-range result.
                    iResult = (Int32)_procDecodeCAMF_forM7(ucpDataBuf, pOutBuf, ulSectionFormatVersion, ulTypeOfCamfileData, ulLengthOfDataInBytes, usInitVal, usImageInitVal, ulCambCol, ulCambRow, uspiCode, uspiLength, ucpReserved, ulCompDataLength);
                }
                else
                {
                    //デリゲートが作成できない場合はエラー
                    iResult = 4; //AP側で異常判定
                }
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
        /// <param name="ucpDataBuf">圧縮されたデータ配列</param>
        /// <param name="ucpimage">作成したRAWイメージを返すバッファへのポインタ</param>
        /// <param name="iWidth">画像の幅</param>
        /// <param name="iHeight">画像の高さ</param>
        /// <param name="uipiCodeSize">符号サイズテーブル</param>
        /// <param name="uspiCode">符号テーブル</param>
        /// <param name="uspiLength">符号長テーブル</param>
        /// <param name="uspDefInit">初期値</param>
        /// <param name="iImageFormatVersion">イメージファイル形式バージョン</param>
        /// <param name="iImageTypeData">imageタイプに対応したdefine文の値</param>
        /// <param name="iDataFormat">データフォーマットに対応したdefine文の値</param>
        /// <param name="uiRawSize">RAWデータサイズ</param>
        /// <param name="uiPixInfoH">画素情報(H)</param>
        /// <param name="uiPixInfoV">画素情報(V)</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        delegate IntPtr ProcDelegateHuffmanDecode31(IntPtr ucpDataBuf, IntPtr ucpimage, UInt16 iWidth, UInt16 iHeight, IntPtr uipiCodeSize, IntPtr uspiCode, IntPtr uspiLength, IntPtr uspDefInit, int iImageFormatVersion, int iImageTypeData, int iDataFormat, UInt32 uiRawSize, IntPtr uiPixInfoH, IntPtr uiPixInfoV);

        /// <summary>
        /// ハフマン復号関数(カメラファイル)のデリゲート
        /// </summary>
        /// <param name="ucpDataBuf">圧縮されたデータ配列</param>
        /// <param name="cpimage">作成したRAWイメージを返すバッファへのポインタ</param>
        /// <param name="ulSectionFormatVersion">セクションフォーマットバージョン固有の情報</param>
        /// <param name="ulTypeOfCamfileData">カメラファイルデータの種類</param>
        /// <param name="ulLengthOfDataInBytes">データの長さ[ｂｙｔｅ]</param>
        /// <param name="usInitVal">正規化された差分値の初期値</param>
        /// <param name="usImageInitVal">データ変換後の初期値</param>
        /// <param name="ulCambCol">データを配置する2次元配列の列数</param>
        /// <param name="ulCambRow">データを配置する2次元配列の行数</param>
        /// <param name="uspiCode">符号テーブル</param>
        /// <param name="uspiLength">符号長テーブル</param>
        /// <param name="ucpReserved">予約エリア</param>
        /// <param name="ulCompDataLength">圧縮データ部の長さ</param>
        /// <returns>エラー番号 変換失敗：0     変換成功：0以外</returns>
        delegate IntPtr ProcDelegateHuffmanDecodeCAMF_forM7(IntPtr ucpDataBuf, IntPtr cpimage, UInt32 ulSectionFormatVersion, UInt32 ulTypeOfCamfileData, UInt32 ulLengthOfDataInBytes, UInt16 usInitVal, UInt16 usImageInitVal, UInt32 ulCambCol, UInt32 ulCambRow, IntPtr uspiCode, IntPtr uspiLength, IntPtr ucpReserved, UInt32 ulCompDataLength);

    }
}
