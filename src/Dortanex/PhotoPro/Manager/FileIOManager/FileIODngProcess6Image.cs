/*
 * Reads one embedded image block of a DNG file into a byte array. The block's offset and byte
 * count come from tag values that ImageFileInfo already holds. Each public reader opens the file
 * read-only, looks up its own tags, seeks to the offset, checks the range against the file length
 * with checkImageRange and reads that many bytes. The thumbnail, primary-preview and
 * alternate-preview readers use separate uint offset and count tags (main strip, sub 1, sub 2);
 * the gain-map reader takes both numbers from one long-array tag. Errors are logged and passed to
 * throwDortanexException with the file name.
 */
using System;
using System.IO;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no state; each call opens and disposes its own FileStream, so the readers can be
    /// called in any order.
    /// </summary>
    public class FileIODngProcess6Image
    {
        /// <summary>
        /// DNG撮影画像上書き（RAWファイル保存前に実行する）のサムネイル部分解析処理
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="outByteImage">byteサムネイル画像</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn readDngThumbnailImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            // Cleared first so the out parameter is assigned on every path, including when the
            // catch block is entered.
            outByteImage = null;
            try
            {
                // garbageCollect is called at entry, in the catch block and before the normal
                // return.
                DortanexPhotoProUtility.garbageCollect();

                using (System.IO.FileStream file = new FileStream(imageFileInfo.FileName,
                                                                    FileMode.Open,
                                                                    FileAccess.Read))
                {
                    // サムネイル画像の開始位置を取得
                    uint nOffsetThumbnail = 0;
                    // The status from getTagValue is not checked; if the value stays 0 and the
                    // count lookup also leaves 0, the range check passes and an empty array is
                    // returned with OK.
                    imageFileInfo.getTagValue(EmTagID.TAG_STRIPOFFSETS, ref nOffsetThumbnail);

                    // 開始位置までシーク
                    file.Seek(nOffsetThumbnail, System.IO.SeekOrigin.Begin);

                    // サムネイル画像のサイズを取得
                    uint nCountThumbnail = 0;
                    imageFileInfo.getTagValue(EmTagID.TAG_STRIPBYTECOUNTS, ref nCountThumbnail);
                    // FileStream allows seeking past the end, so a bad offset is first rejected
                    // here, before the buffer is allocated; for example offset 900 with count 200
                    // in a 1,000-byte file throws InvalidDataException.
                    checkImageRange(file, nOffsetThumbnail, nCountThumbnail);

                    // サムネイル画像分のサイズを確保
                    outByteImage = new byte[nCountThumbnail];

                    // サムネイル画像データを設定
                    file.Read(outByteImage, 0, (int)nCountThumbnail);

                }
            }
            catch (Exception e)
            {
                // Any failure, including the range check, is logged and rethrown through
                // throwDortanexException with the file name, so callers never see a failing
                // EmReturn from these readers.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);

                // garbageCollect runs here before the exception is passed on with the file name,
                // matching the call at the end of the normal path.
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(
                    e, imageFileInfo.FileName
                );
            }

            DortanexPhotoProUtility.garbageCollect();
            // OK is the only value this method returns.
            return EmReturn.OK;
        }

        /// <summary>
        /// DNG撮影画像上書き（RAWファイル保存前に実行する）のプライマリプリビュー部分解析処理
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="outByteImage">byteプライマリプリビュー画像</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn readDngPrimaryPreviewImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (System.IO.FileStream file = new FileStream(imageFileInfo.FileName,
                                                                    FileMode.Open,
                                                                    FileAccess.Read))
                {
                    // サブ1画像の開始位置を取得
                    uint nOffsetThumbnail = 0;
                    // Same steps as the thumbnail reader, but the offset and count come from the
                    // sub 1 strip tags.
                    imageFileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPOFFSETS, ref nOffsetThumbnail);

                    // 開始位置までシーク
                    file.Seek(nOffsetThumbnail, System.IO.SeekOrigin.Begin);

                    // サブ1画像のサイズを取得
                    uint nCountThumbnail = 0;
                    imageFileInfo.getTagValue(EmTagID.TAG_SUB1_STRIPBYTECOUNTS, ref nCountThumbnail);
                    checkImageRange(file, nOffsetThumbnail, nCountThumbnail);

                    // サブ1画像分のサイズを確保
                    outByteImage = new byte[nCountThumbnail];

                    // サブ1画像データを設定
                    file.Read(outByteImage, 0, (int)nCountThumbnail);
                }
            }
            catch (Exception e)
            {

                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(
                    e, imageFileInfo.FileName
                );
            }

            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }

        /// <summary>
        /// DNG撮影画像上書き（RAWファイル保存前に実行する）のオルタネートプレビュー部分解析処理
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="outByteImage">byteオルタネートプレビュー画像</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn readDngAlternatePreviewImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (System.IO.FileStream file = new FileStream(imageFileInfo.FileName,
                                                                    FileMode.Open,
                                                                    FileAccess.Read))
                {
                    // サブ2画像の開始位置を取得
                    uint nOffsetThumbnail = 0;
                    // The sub 2 strip tags locate this block; all other steps match the thumbnail
                    // reader.
                    imageFileInfo.getTagValue(EmTagID.TAG_SUB2_STRIPOFFSETS, ref nOffsetThumbnail);

                    // 開始位置までシーク
                    file.Seek(nOffsetThumbnail, System.IO.SeekOrigin.Begin);

                    // サブ2画像のサイズを取得
                    uint nCountThumbnail = 0;
                    imageFileInfo.getTagValue(EmTagID.TAG_SUB2_STRIPBYTECOUNTS, ref nCountThumbnail);
                    checkImageRange(file, nOffsetThumbnail, nCountThumbnail);

                    // サブ2画像分のサイズを確保
                    outByteImage = new byte[nCountThumbnail];

                    // サブ2画像データを設定
                    file.Read(outByteImage, 0, (int)nCountThumbnail);
                }
            }
            catch (Exception e)
            {

                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(
                    e, imageFileInfo.FileName
                );
            }

            DortanexPhotoProUtility.garbageCollect();
            return EmReturn.OK;
        }

        /// <summary>
        /// DNG撮影画像上書き（RAWファイル保存前に実行する）のゲインマップ部分解析処理
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="outByteImage">byteゲインマップ画像</param>
        /// <returns>EmReturn：戻り値</returns>
        public EmReturn readDngGainMapImage(ImageFileInfo imageFileInfo, out byte[] outByteImage)
        {
            // Unlike the other readers, this status is returned: it carries the gain-map tag
            // lookup result out of the using block.
            EmReturn emRet = EmReturn.OK;
            outByteImage = null;
            try
            {
                DortanexPhotoProUtility.garbageCollect();

                using (System.IO.FileStream file = new FileStream(imageFileInfo.FileName,
                                                                    FileMode.Open,
                                                                    FileAccess.Read))
                {
                    long[] lOffsetGainMap = null;
                    // The array is read as [offset, byteCount]; for example {4096, 512} seeks to
                    // byte 4096 and reads 512 bytes.
                    emRet = imageFileInfo.getTagValue(EmTagID.TAG_GAINMAP_OFFSET_BYTES, ref lOffsetGainMap);
                    // If the lookup fails, nothing is read and its non-OK code is returned with
                    // outByteImage still null.
                    if (EmReturn.OK == emRet)
                    {
                        // ゲインマップの開始位置までシーク
                        file.Seek(lOffsetGainMap[0], System.IO.SeekOrigin.Begin);

                        // ゲインマップのサイズ分のバッファを確保
                        if (lOffsetGainMap.Length == 2 &&
                            0 <= lOffsetGainMap[1])
                        {
                            // Reached only when the array has exactly two entries and a
                            // non-negative count; otherwise the method returns OK with
                            // outByteImage still null.
                            checkImageRange(file, lOffsetGainMap[0], lOffsetGainMap[1]);
                            outByteImage = new byte[lOffsetGainMap[1]];
                            // ゲインマップ画像を取得
                            file.Read(outByteImage, 0, (int)lOffsetGainMap[1]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message);

                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(
                    e, imageFileInfo.FileName
                );
            }

            DortanexPhotoProUtility.garbageCollect();
            // Returns the tag lookup status, not a status for the read itself.
            return emRet;
        }

        /// <summary>
        /// 画像データの範囲がファイル内に収まっているか確認する
        /// </summary>
        private static void checkImageRange(FileStream file, long offset, long count)
        {
            // The count is compared with the space left after the offset instead of adding offset
            // and count, so the sum cannot overflow; a zero count at offset equal to Length
            // passes.
            if (offset < 0 || count < 0 || offset > file.Length || count > file.Length - offset)
            {
                // Each reader's catch block logs this exception and forwards it with the file
                // name.
                throw new InvalidDataException("Image data range exceeds file size.");
            }
        }

    }
}
