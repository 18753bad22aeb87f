/*
 * Reads and patches Exif metadata in JPEG files and reads a JPEG's pixel size from its frame
 * header. readJpgInfo finds where the TIFF header of the Exif data begins by matching an Exif or
 * JFIF identifier at offset 6. It then hands that offset to FileIOIFD.readIfd. writeJpgInfo takes
 * the byte order and IFD entry offsets already held in fileInfo and overwrites the orientation and
 * mark values in place. getJpegImageSize is independent and walks the markers with its own reader.
 */
using System;
using System.IO;
using Dortanex.PhotoPro.Common;
using SkiaSharp;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// jpgファイルの情報操作
    /// </summary>
    public class FileIOJpgInfo
    {
        /// <summary>
        /// jpgファイルの情報を取得
        /// </summary>
        /// <param name="fileRead">ファイルハンドル</param>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="bSkip">スキップの有無</param>
        /// <returns>処理結果</returns>
        public EmReturn readJpgInfo(FileIOReadWrite fileRead,
            ImageFileInfo fileInfo, bool bSkip)
        {
            EmReturn ret = EmReturn.OK;
            uint byteOrderPosition = 0;
            ret = serachByteOrderPositon(fileRead, fileInfo, ref byteOrderPosition);
            if (EmReturn.OK != ret)
            {
                return ret;
            }
            // The located offset is the base for IFD parsing, and bSkip is passed through
            // unchanged.
            FileIOIFD fio_ifd = new FileIOIFD();
            ret = fio_ifd.readIfd(fileRead, fileInfo, byteOrderPosition,
                    bSkip, false);

            return ret;

        }
        /// <summary>
        /// エンディアンの開始位置を探索する
        /// </summary>
        /// <param name="fileRead">ファイルハンドル</param>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="byteOrderOffset">エンディアンの開始位置オフセット値</param>
        /// <returns>処理結果</returns>
        private EmReturn serachByteOrderPositon(FileIOReadWrite fileRead,
            ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn ret = EmReturn.OK;

            int OFFST_READ_HEADER = 0;

            byte[] jfif_reference = new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F' };
            byte[] exif_reference = new byte[] { (byte)'E', (byte)'x', (byte)'i', (byte)'f' };

            // Offset 6 is where the first APPn identifier starts: 2 bytes of SOI, 2 of marker, 2
            // of length. The value 6 sizes the buffer and is also the read position, so bytes 6 to
            // 11 are read.
            byteOrderOffset = 6;
            byte[] readBytes = new byte[byteOrderOffset];
            //この部分がエンディアンの確定処理です。ここからエンディアンを参照して情報を解析するか決定します。
            ret = fileRead.readBytes(byteOrderOffset, ref readBytes);
            if (EmReturn.OK != ret)
            {
                return ret;
            }
            // "Exif" is followed by two more identifier bytes, so the TIFF header starts at 6 + 6
            // = 12. If neither identifier matches, the offset stays 6 and OK is returned.
            if (readBytes[0] == exif_reference[0] &&
                readBytes[1] == exif_reference[1] &&
                readBytes[2] == exif_reference[2] &&
                readBytes[3] == exif_reference[3])
            {//Exiffファイルかチェック
                //ここから情報解析開始位置を指定。
                byteOrderOffset += 6;
            }
            else if (readBytes[0] == jfif_reference[0] &&
                readBytes[1] == jfif_reference[1] &&
                readBytes[2] == jfif_reference[2] &&
                readBytes[3] == jfif_reference[3])
            {//jfifファイルかチェック
                // The APP0 length at offset 4 is big-endian. Swapping its two bytes lets
                // BitConverter read it on a little-endian host.
                uint headerSizeOffset = (uint)OFFST_READ_HEADER + 4;
                UInt16 headerSize = 0;
                Byte[] headerSizeBytes = new Byte[2];
                ret = fileRead.readBytes(headerSizeOffset, ref headerSizeBytes);
                if (EmReturn.OK != ret)
                {
                    return ret;
                }
                Byte tmpForSwapByte = headerSizeBytes[0];
                headerSizeBytes[0] = headerSizeBytes[1];
                headerSizeBytes[1] = tmpForSwapByte;
                headerSize = BitConverter.ToUInt16(headerSizeBytes, 0);
                // The length counts its own two bytes, so 4 + headerSize lands on the next marker.
                // After that come 2 marker bytes, 2 length bytes and the 6-byte Exif identifier.
                // With headerSize 16 the result is 4 + 16 + 2 + 2 + 6 = 30. That next segment's
                // identifier is not checked.
                byteOrderOffset = (uint)OFFST_READ_HEADER + 4 + headerSize + 2 + 2 + 6;
            }
            return ret;
        }
        /// <summary>
        /// Jpgに情報を書き込む
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="tagInfo">情報タグ</param>
        /// <returns>処理結果</returns>
        public EmReturn writeJpgInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;

            uint byteOrderPosition = fileInfo.byteOrderOffset;

            FileIOReadWrite fileRw = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openUpdate", false);
            ret = fileRw.openUpdate(fileInfo.FileName);
            if (EmReturn.OK != ret)
            {
                return ret;
            }
            try
            {

            fileRw.byteOrder = fileInfo.exifByteOrder;

            // Key 274 is the Exif Orientation tag. Its first value is cast to UInt16, stored in
            // fileInfo and written over the bytes at the entry's valueOffset found in fileInfo.
            if (tagInfo.list.ContainsKey(274))
            {
                IfdEntry ifdEntry = tagInfo.list[274];
                UInt16 newVal = (UInt16)ifdEntry.Value[0];

                ret = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, newVal);
                if (EmReturn.OK != ret)
                {
                    return ret;
                }
                ifdEntry = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                Byte[] newValBytes = new Byte[2];
                newValBytes = BitConverter.GetBytes(newVal);
                // The bytes from BitConverter go through fileRw.swap, whose byteOrder was set from
                // fileInfo.exifByteOrder above, before being written.
                fileRw.swap(newValBytes);
                ret = fileRw.writeBytes(ifdEntry.valueOffset, newValBytes);
                if (EmReturn.OK != ret)
                {
                    return ret;
                }
            }
            // Same in-place update for TAG_MARKBITS, written as four bytes from a UInt32.
            if (tagInfo.list.ContainsKey(524335u))
            {
                IfdEntry ifdEntry = tagInfo.list[524335u];
                UInt32 newVal = (UInt32)ifdEntry.Value[0];

                fileInfo.setTagValue(EmTagID.TAG_MARKBITS, newVal);
                ifdEntry = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);
                Byte[] newValBytes = new Byte[4];
                newValBytes = BitConverter.GetBytes(newVal);
                fileRw.swap(newValBytes);
                ret = fileRw.writeBytes(ifdEntry.valueOffset, newValBytes);
                if (EmReturn.OK != ret)
                {
                    return ret;
                }
            }

            }
            finally
            {
                // close is reached on every return path above, including early error returns.
                fileRw.close();
                DortanexPhotoProUtility.Log("after close", false);
            }

            return ret;

        }
        /// <summary>
        /// jpegファイルの画像サイズを取得
        /// </summary>
        /// <param name="file">取得するjpegファイルパス</param>
        /// <returns>取得したjpegファイルのサイズ</returns>
        /// <remarks>
        /// jpeg画像のサイズを取得する
        /// </remarks>
        public SKSizeI getJpegImageSize(string file)
        {
            BinaryReader br = null;
            byte readValue;
            byte[] bytes;
            //初期化処理
            SKSizeI size = new SKSizeI();
            try
            {
                //バイナリ読み込み準備
                br = new BinaryReader(
                  new FileStream(file, FileMode.Open, FileAccess.Read)
                );
                //最初の２バイトをチェック
                readValue = br.ReadByte(); //０バイト目
                // Input without the FF D8 start marker is rejected. The throw is caught below, so
                // the caller gets a zero size.
                if (readValue != 0xff) //FF
                {
                    throw new Exception("ファイルが不正です");

                }
                readValue = br.ReadByte(); //１バイト目
                if (readValue != 0xd8) //D8
                {
                    throw new Exception("ファイルが不正です");

                }
                // Each pass finds the next FF, skips repeated FF fill bytes and stops with
                // readValue on the marker code. After a segment is skipped, readValue still holds
                // that marker, so the first inner loop reads on to the next FF.
                while (true)//前の値がff且つ次の値がc0の場合を探す
                {
                    //ファイルの終端までに対象の値が見つからなかったら終端エラー
                    while (readValue != 0xff)
                    {
                        readValue = br.ReadByte();
                    }

                    //0xffが発見されても何回も0xffが連続している事がある
                    while (readValue == 0xff)
                    {
                        readValue = br.ReadByte();
                    }
                    //このif文が成立していれば対象のSOF0を見つけた
                    if (0xc0 <= readValue && readValue <= 0xc3)
                    {
                        //SOF0マーカーの後に部ポインタがあるのでそれぞれ
                        //読み込んで情報を保持する
                        bytes = br.ReadBytes(3);
                        // C0 to C3 are start-of-frame markers. The 3 bytes just read are the
                        // segment length and sample precision, and the next 4 are height then
                        // width, big-endian. ReadBytes returns a short array at end of file
                        // instead of throwing, hence the length checks.
                        if (3 > bytes.Length)
                        {
                            throw new Exception("ファイルが不正です");

                        }
                        bytes = br.ReadBytes(4);
                        if (4 > bytes.Length)
                        {
                            throw new Exception("ファイルが不正です");

                        }
                        // Example: bytes 01 E0 02 80 give height 0x01E0 = 480 and width 0x0280 =
                        // 640.
                        size.Width = (bytes[2] << 8) | bytes[3];
                        size.Height = (bytes[0] << 8) | bytes[1];

                        break;

                    }
                    else
                    {

                        //SOFが見つからない場合は、データを読み飛ばす
                        bytes = br.ReadBytes(2);
                        if (2 > bytes.Length)
                        {
                            throw new Exception("ファイルが不正です");

                        }
                        // Other segments are skipped by their big-endian length, which includes
                        // the two length bytes just read. A length below 2 skips nothing.
                        int l = (bytes[0] << 8) | bytes[1];
                        if (2 <= l)
                        {
                            bytes = br.ReadBytes(l - 2);

                        }
                        //SOSが出たら終了
                        if (readValue == 0xda)
                        {
                            // Reaching SOS (DA) before any frame header ends the search with size
                            // still 0 by 0.
                            break;

                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // Every failure, including a missing file or ReadByte hitting the end, is only
                // written to the console. The method then returns size as it stands, 0 by 0 unless
                // the frame header was already read.
                Console.WriteLine(ex.GetType().ToString());

            }
            catch (EndOfStreamException ex)
            {
                Console.WriteLine(ex.GetType().ToString());

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

            }
            finally
            {
                if (br != null) br.Close();

            }
            return size;

        }
    }
}
