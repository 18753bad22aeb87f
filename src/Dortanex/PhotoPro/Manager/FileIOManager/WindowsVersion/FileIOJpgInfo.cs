/*
 * Reads and patches Exif metadata in JPEG files and measures the pixel size of a JPEG frame.
 * readJpgInfo uses the Exif or JFIF signature near the start of the file to locate where the
 * byte-order header begins. It then hands that offset to FileIOIFD to parse the tag directory.
 * writeJpgInfo goes the other way: it overwrites selected tag values in place at the positions
 * held by fileInfo's entries, so fileInfo must already describe the file. getJpegImageSize walks
 * the marker segments on its own and returns the dimensions from the first start-of-frame segment.
 */
using System;
using System.IO;
using Dortanex.PhotoPro.Common;


namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// FileIOManager(JPEG系)クラス
    /// </summary>
    public class FileIOJpgInfo
    {

        /// <summary>
        /// JPEG
        /// </summary>
        /// <param name="fileRead"></param>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public EmReturn readJpgInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            EmReturn result = EmReturn.OK;
            uint byteOrderOffset = 0;

            //バイトオーダの位置を検出する
            //
            result = serachByteOrderPositon(fileRead, fileInfo, ref byteOrderOffset);
            // A failure while locating the header is returned as is and no IFD parsing happens;
            // otherwise the result of readIfd becomes the method's result.
            if (result != EmReturn.OK)
            {
                return result;
            }

            //バイトオーダはSigma独自の情報をExifから取得する
            //
            FileIOIFD ifd = new FileIOIFD();
            result = ifd.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip, false);

            return result;
        }

        /// <summary>
        /// JPEG_バイトオーダの位置を検出する
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private EmReturn serachByteOrderPositon(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn result = EmReturn.OK;
            // The six bytes at offset 6 hold the APP segment identifier when the file starts with
            // FF D8 followed by an APP marker and its two-byte length.
            byteOrderOffset = 6;
            byte[] code = new byte[6];
            result = fileRead.readBytes(byteOrderOffset, ref code);

            if (result != EmReturn.OK)
            {
                return result;
            }

            // When an Exif APP1 segment comes first, the layout is FF D8, FF E1, the length, then
            // the six-byte Exif identifier, so the byte-order header starts at 6 + 6 = 12.
            if (code[0] == 'E' && code[1] == 'x' && code[2] == 'i' && code[3] == 'f') // Exif
            {
                byteOrderOffset += 6;
            }
            else if (code[0] == 'J' && code[1] == 'F' && code[2] == 'I' && code[3] == 'F') // JFIF
            {
                // For JFIF, the APP0 segment length sits at offset 4 and counts its own two bytes,
                // so the next segment's marker starts at 4 + length.
                uint offset = 4;
                ushort length = 0;
                byte[] len = new byte[2];
                result = fileRead.readBytes(offset, ref len);

                if (result != EmReturn.OK)
                {
                    return result;
                }

                // JPEG lengths are big-endian, and swapping the bytes before BitConverter yields
                // the right value on a little-endian machine. For example, bytes 00 10 become 10
                // 00 and decode to 16.
                byte tmp = len[0];
                len[0] = len[1];
                len[1] = tmp;
                length = BitConverter.ToUInt16(len, 0);

                // Skips the next marker, its length and a six-byte identifier, assuming an Exif
                // APP1 segment follows APP0. With the common APP0 length of 16 this gives 4 + 16 +
                // 2 + 2 + 6 = 30.
                byteOrderOffset = 4u + length + 2u + 2u + /* segmentを見ていない＞ */6u;
            }

            // If neither signature matches, the offset stays 6 and OK is returned, so readIfd
            // still starts parsing there.
            return result;
        }

        /// <summary>
        /// ライタに渡すのは、最終的なポジションとバイトオーダ
        /// </summary>
        /// <param name="tagInfo"></param>
        /// <returns></returns>
        public EmReturn writeJpgInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn result = EmReturn.OK;

            uint byteOrderOffset = fileInfo.byteOrderOffset;

            FileIOReadWrite fileWrite = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openUpdate", false);

            // openUpdate opens the file for in-place writes, and each later error path closes the
            // handle before returning.
            result = fileWrite.openUpdate(fileInfo.FileName);

            if (result != EmReturn.OK)
            {
                return result;
            }
            // The Exif byte order recorded in fileInfo is given to the writer before any value is
            // converted.
            fileWrite.byteOrder = fileInfo.exifByteOrder;

            //TAG_ORIENTATIONの情報を収集します
            //
            if (tagInfo.list.ContainsKey(274u))
            {
                // Tag 274 is the standard Exif Orientation tag. Its first value, narrowed to
                // ushort, is stored in fileInfo and then written into the file.
                IfdEntry entryNew = tagInfo.list[274u];
                ushort orientation = (ushort)entryNew.Value[0];

                /* TAG設定 */
                result = fileInfo.setTagValue(EmTagID.TAG_ORIENTATION, orientation);
                if (result != EmReturn.OK)
                {
                    fileWrite.close();
                    return result;
                }

                // The entry found in fileInfo supplies valueOffset, the file position where the
                // two-byte value is overwritten.
                entryNew = fileInfo.fineIfdEntry(EmTagID.TAG_ORIENTATION);
                byte[] tmp = new byte[2];
                /* バイトオーダーを変更 */
                ushort tmpNew = orientation;
                // BitConverter yields the bytes in the machine's order, and fileWrite.swap
                // reorders them before they are written.
                tmp = BitConverter.GetBytes(tmpNew);
                fileWrite.swap(tmp);

                result = fileWrite.writeBytes(entryNew.valueOffset, tmp);
                if (result != EmReturn.OK)
                {
                    fileWrite.close();
                    return result;
                }
            }

            //TAG_MARKBITの情報を収集します
            //
            if (tagInfo.list.ContainsKey(524335u))
            {
                // The markbits entry follows the same steps as orientation, but its four-byte uint
                // value is written at the entry's valueOffset.
                IfdEntry entryNew = tagInfo.list[524335u];
                uint markbits = (uint)entryNew.Value[0];

                /* TAG設定 */
                fileInfo.setTagValue(EmTagID.TAG_MARKBITS, markbits);

                entryNew = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);
                byte[] tmp = new byte[4];
                /* バイトオーダーを変更 */
                uint tmpNew = markbits;
                tmp = BitConverter.GetBytes(tmpNew);
                fileWrite.swap(tmp);

                result = fileWrite.writeBytes(entryNew.valueOffset, tmp);
                if (result != EmReturn.OK)
                {
                    fileWrite.close();
                    return result;
                }
            }

            // The update handle is closed on every return path.
            fileWrite.close();

            DortanexPhotoProUtility.Log("after close", false);

            return result;
        }

        /// <summary>
        /// JpegImageSizeを取得
        ///  jpegファイルの先頭から順にFF Dn (Dn:D0からD9)を調べます。
        ///  5.1節より、各マーカ値の直後２バイトが＝セグメント長を表します。
        ///   および、＝セグメント長は、当該バイト数を含めた値を表します。
        ///  JPEG_F07-01-04.jpgでは、ファイルの先頭から順にマーカを調べていくと 
        /// 　a)FF D8 (SOI：Start of Image)が対応するマーカ値となります。
        ///  a)直後＝セグメント長は0010(00010=16)なので、 b)位置はFF E0 (Application Marker 0)となります。
        ///   直後＝セグメント長は0010(00010=16)なのでｃ)位置はFF DB (Define Quantization Tables)となり、 
        ///   続けて同じく直後＝セグメント長は0043(00043=67)、 
		///   次位置はFF C0 (Start of Frame 0: Baseline DCT）となり、 
        ///   ここに画像の高さ、幅の情報が込められています。
        ///   なお、符号化方式などの異なるマーカがあり、フレームの再開とプログレッシブDCTは、符号化周り等の違いがあります。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public System.Drawing.Size getJpegImageSize(string file)
        {
            System.IO.BinaryReader br = null;
            byte bl;
            byte[] buffer;
            System.Drawing.Size size = System.Drawing.Size.Empty;
            try
            {

                //b)位置（マーカ値がD8）を探します．
                // 必ずjpgマーカは0xFFから始まるので、
                //0xFFでもFFでないbyteは例外として処理します．
                br = new System.IO.BinaryReader(new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                // The file must open with FF D8, the start-of-image marker. Anything else throws,
                // and the catch below turns that into a console message and an empty size.
                bl = br.ReadByte();
                if (bl != 0xFF)
                {
                    throw new Exception("ファイルが不正です");
                }
                bl = br.ReadByte();

                //a)ファイルの先頭から調べていき，FF D8 (SOI：Start of Image)が対応するマーカ値となります．　
                if (bl != 0xD8)
                {
                    throw new Exception("ファイルが不正です");
                }
                //マーカ値がD8であった場合、次のバイトは後続のデータを識別するマーカなのでFF〜台であることを利用して
                //ヘッダーデータなどを安易に飛ばせます。2バイトの値はヘッダの構造に合わせてデータの長さを示すので
                //これから飛ばす長さが分かります。
                while (true)
                {
                    //このbyteのデータ：7byteの先頭8bit固定かつ0xFFからはじまる。
                    bl = br.ReadByte();

                    //不正なデータが来たときにエラーは受け取るが何もしない
                    while (bl != 0xFF)
                    {
                        // Stray bytes between segments are skipped until an FF appears.
                        bl = br.ReadByte();
                    }

                    // A marker code may be preceded by extra FF fill bytes; this loop consumes
                    // them so that bl ends as the marker code.
                    while (bl == 0xFF)
                    {
                        bl = br.ReadByte();
                    }

                    //マーカ値が0xFFの次にくる1byteのlengthを求める。
                    // マーカがC0〜C3であるデータなら、画像の情報が見つかったのではなく、画像情報データの長さが見つかる。
                    //なので、いずれかなら調べます。
                    //
                    if (bl >= 0xC0 && bl <= 0xC3)
                    {

                        // C0～C3のマーカに挟まれた3byteデータは調査必要
                        buffer = br.ReadBytes(3);
                        // For SOF0 to SOF3, the first three bytes are the segment length and the
                        // sample precision. ReadBytes returns fewer bytes at end of file instead
                        // of throwing, hence the length checks.
                        if (buffer.Length < 3)
                        {
                            throw new Exception("ファイルが不正です");
                        }


                        // The next four bytes are the height and then the width, both big-endian,
                        // and reading them ends the search. For example, 01 E0 02 80 gives height
                        // 480 and width 640.
                        buffer = br.ReadBytes(4);
                        if (buffer.Length < 4)
                        {
                            throw new Exception("ファイルが不正です");
                        }

                        // 取れた値はbyteたちの情報をsizeに直す。
                        //取得の時点で数値が上下逆になってしまったのを調節します。
                        //整数変換
                        size.Width = buffer[2] << 8 | buffer[3];
                        size.Height = buffer[0] << 8 | buffer[1];
						break;
                    //ここまでで、マーカ値が非C0〜C3であるなら普通に処理します。
					}else{
						// Any other marker is skipped using its big-endian length, which includes
						// the two length bytes themselves, so len - 2 bytes remain to skip.
						buffer = br.ReadBytes(2);
						if (buffer.Length < 2)
						{
							throw new Exception("ファイルが不正です");
						}
						
						//整数変換とlength識別を兼ねた処理、マーカの2byte目が、後続データの長さを意味するので変換します。
						UInt32 len = (UInt32)buffer[0] << 8 | buffer[1];
						
						//データの長さが、マーカも含めた長さと言われているので調整が必要です。
						if (len >= 2)
						{
							buffer = br.ReadBytes((int)len - 2);
						}
						// Reaching the start-of-scan marker DA without a frame header stops the
						// walk and leaves the size empty.
						if (bl == 0xDA)
						{
                        break;
						}
					}
				}
			}
			catch (System.IO.FileNotFoundException exception)
			{
				// Missing files, truncated data and the format errors thrown above are all
				// reported on the console only, and the caller gets Size.Empty.
				Console.WriteLine(exception.GetType().ToString());
			}
			catch (System.IO.EndOfStreamException exception)
			{
				Console.WriteLine(exception.GetType().ToString());
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.ToString());
			}
			finally
			{
				if (br != null)
				{
					// Closing the BinaryReader also closes the FileStream it wraps.
					br.Close(); 
				}
			}

			return size;
		}

    }
}
