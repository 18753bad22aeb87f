/*
 * Extracts one embedded image from an X3F-style file, decoding it to a System.Drawing.Image or, in
 * extractMainImage, copying its bytes to a file. Readers parse the directory with
 * FileIODirectorySection, read a color flag word from the header, and pick an IMA2 or IMAG entry
 * by its 1-based position through getImageEntry. Each entry holds type, width and height 12, 16
 * and 20 bytes in, with the payload from byte 28. JPEG payloads that lack a start-of-image marker
 * get one, and 24-bit RGB payloads become a BMP through makeImageBitMap3. Readers using
 * fileInfo.HeadOffset add it to every position they read.
 */
using System;
using System.Drawing;
using System.IO;
using ImageProcessingManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// X3Fイメージ処理Class
    /// </summary>
    public class FileIOX3fImage
    {

        /// <summary>
        /// イメージ取得
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="image">イメージ</param>
        /// <param name="uiReadFormat">データ読み込み形式</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fImage(ImageFileInfo fileInfo, ref System.Drawing.Image image, uint uiReadFormat = 0)
        {
            // Returns OK with image set from the chosen entry. It returns NOT_IMAGE when a nonzero
            // uiReadFormat differs from the entry's stored type, and NG when the entry's span runs
            // past the end of the file or the bytes fail to decode. It can also return the failing
            // status of an earlier open or read. All file positions in this method are absolute,
            // with no head offset added.
            EmReturn ret = EmReturn.OK;


            //今回イメージで使用するファイルハンドルを作る
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // ファイルを読み込みモードで開く
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // ファイルのバイトオーダーを入れる
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //------------------------------------------------
            //読込みバイトオーダーを決める
            //------------------------------------------------
            uint startOffset = 0;
            uint length = 0;
            DirectorySectionEntry selectEntry = null;

            // ディレクトリ情報を取得する
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
            // The directory is read with no head offset, so each entry Offset used below is a
            // position from the start of the file. This read must succeed before getImageEntry can
            // search directory.entry, and a failure returns its status unchanged.
            ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // カラー情報
            EmColor color = EmColor.NON;
            // color starts as NON, so getColor runs on every call. It seeks to byte 24, or to byte
            // 36 when the header version is 0x00040000 or higher, and reports MONOCHROME when the
            // bit with value 2 is set in the word there.
            if (color == EmColor.NON)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool ismonochromeimage = false;
            bool isfoveonimage = false;
            bool iscamfsd14 = false;

            // This count comes from fileInfo.Directory, the directory already held in fileInfo,
            // not from the directory just read. Only a countIma2 result of exactly four sets
            // isfoveonimage.
            int CunFindImage2 = fileInfo.Directory.countIma2();
            if (CunFindImage2 == 4)
            {
                isfoveonimage = true;
            }
            string camModel = "";
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
            // This is a substring test, so any model string that contains SD14 anywhere sets
            // iscamfsd14. An empty model left by getTagValue keeps it false.
            if (-1 != camModel.IndexOf("SD14"))
            {
                iscamfsd14 = true;
            }

            // A THUMBNAIL_I16 request ignores the color flag. For example, model SD14 with a
            // countIma2 of four takes the fourth image entry, SD14 with any other count takes the
            // third, and every other model takes the first.
            if (uiReadFormat == (uint)EmReadFormat.THUMBNAIL_I16)
            {
                //SD14が増えたらDSLRQuattroというフラグを作る，現状１００％25bitであるのでそこは困らない
                if (iscamfsd14 == true)
                {
                    if (isfoveonimage)
                    {
                        selectEntry = getImageEntry(directory, 4);	//Gain1
                    }
                    else
                    {
                        selectEntry = getImageEntry(directory, 3);
                    }
                }
                else
                {
                    selectEntry = getImageEntry(directory, 1);
                }
            }
            else
            {
                // Other requests choose by color. COLOR takes the third entry when findImage3
                // reports one (the fourth for SD14 with a count of four), otherwise the first.
                // MONOCHROME prefers the fourth, then the third, then the first. ismonochromeimage
                // is raised on the two branches reached because findImage3 succeeded, and it gates
                // the model check below.
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            if (isfoveonimage == true && iscamfsd14 == true)
                            {
                                selectEntry = getImageEntry(directory, 4);
                            }
                            else
                            {
                                selectEntry = getImageEntry(directory, 3);
                            }
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            selectEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        selectEntry = getImageEntry(directory, 1);
                        break;
                }
            }
            uint type = 0;
            // Each image entry carries a header read at fixed distances from entry.Offset: type at
            // +12, width at +16, height at +20, and the payload from +28. This first type read
            // only feeds the 16-bit model check below, and a nonzero uiReadFormat replaces it.
            ret = fileRead.readValue((long)(selectEntry.Offset + 12), ref type);
            if (uiReadFormat != 0)
            {
                type = uiReadFormat;
            }

            //SD10の１６ビット画像のみ特殊処理
            //注意:この方法が最適の方法ではない。
            //本来ならトータルのビット数が等しくなる配置をしておくことが望ましい
            //SD10の３×１６ビットとFovneonの３×８ビットは等しくなる
            //このとき３×８ビット画像のみをカウントして、１６ビット画像であるならば、符号なし１６ビットに変更すればよい。
            if (ismonochromeimage == true)
            {
                // On an ismonochromeimage branch with a 16-bit requested or stored type, a model
                // naming none of SD14, SD10 or SD9 falls back to the first image entry. An empty
                // model counts as none of them. The three named models keep the entry chosen
                // above.
                if (type == (uint)EmReadFormat.THUMBNAIL_I16 || type == (uint)EmReadFormat.IMAGE_16_BIT)
                {
                    camModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
                    if (-1 == camModel.IndexOf("SD14")
                     && -1 == camModel.IndexOf("SD10")
                     && -1 == camModel.IndexOf("SD9"))
                    {//普通のカメラ
                        selectEntry = null;
                        selectEntry = getImageEntry(directory, 1);
                    }
                }
            }

            // 画像データを読みだす
            System.Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start  fileRead.readBytes");
            // The payload is taken as the whole entry Length, starting 28 bytes past the entry
            // offset. For example, Offset 5000 and Length 120000 read bytes 5028 through 125027.
            startOffset = selectEntry.Offset + 28;
            length = selectEntry.Length;
            // isRangeInFile checks the span against the file's current length before any buffer is
            // allocated. An entry Length larger than the rest of the file therefore returns NG,
            // after closing fileRead, instead of attempting the allocation.
            if (!isRangeInFile(fileInfo.FileName, (long)selectEntry.Offset + 28, length))
            {
                fileRead.close();
                return EmReturn.NG;
            }

            byte[] buf = new byte[length];
            if (buf == null)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }
            ret = fileRead.readBytes(startOffset, ref buf);
            if (ret != EmReturn.OK)
            {
                buf = null;
                return ret;
            }
            System.Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end  fileRead.readBytes");

            type = 0;
            // type is read again from the file, so the comparison below sees the stored type
            // rather than the uiReadFormat override. width and height come from the same entry
            // header. ret afterwards holds the height read's status, and on success that status
            // becomes the method's return value.
            ret = fileRead.readValue((long)(selectEntry.Offset + 12), ref type);

            int width = 0;
            ret = fileRead.readValue((long)(selectEntry.Offset + 16), ref width);
            int height = 0;
            ret = fileRead.readValue((long)(selectEntry.Offset + 20), ref height);

            // Closing here, after the last header read, means the decoding below works only on the
            // in-memory copy in buf.
            fileRead.close();
            if (uiReadFormat != 0)
            {
                // With a nonzero uiReadFormat the caller's format must match the stored type
                // exactly. For example, asking for IMAGE_16_BIT on an entry whose stored type is
                // one of the JPEG formats yields NOT_IMAGE. With uiReadFormat zero this check is
                // skipped and the stored type alone picks the decoder.
                if (uiReadFormat != type)
                {
                    ret = EmReturn.NOT_IMAGE;
                    buf = null;
                    return ret;
                }
            }

            //--MemoryStreamを取る
            MemoryStream memStream = null;
            // bitmapBuf and memSetBuf hold the BMP copy and the marker-prefixed copy. They are
            // declared outside the try so that both the early NG exit and the finally block can
            // drop them.
            byte[] bitmapBuf = null;
            byte[] memSetBuf = null;
            try
            {
                // The stored type picks the decoder. A type outside these cases leaves memStream
                // null, and Image.FromStream then throws an ArgumentException-derived exception.
                // The handler below catches it, and if image is null at that point the method
                // returns NG.
                switch (type)
                {
                    // RGB 16bit画像の時の処理
                    case (uint)EmReadFormat.IMAGE_16_BIT:
                        //bmp形式に変換して渡す。
                        bitmapBuf = makeImageBitMap3(buf, width, height);
                        // makeImageBitMap3 returns null when width or height is not positive or
                        // when buf is shorter than the padded pixel rows. memStream then stays
                        // null and decoding fails the same way as for an unknown type.
                        memStream = (bitmapBuf != null) ? new MemoryStream(bitmapBuf) : memStream;
                        break;
                    case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                    case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                    // These three types are decoded as JPEG. A payload that does not begin with
                    // 0xFF 0xD8, the JPEG start-of-image marker, is copied two bytes to the right
                    // and the marker is written in front. For example, a 100-byte payload becomes
                    // a 102-byte stream. An empty payload makes buf[0] throw
                    // IndexOutOfRangeException, which reaches the outer catch.
                    case (uint)EmReadFormat.THUMBNAIL_I16:
                        //表示形式はJpeg
                        if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                        {
                            // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                            memSetBuf = new byte[buf.Length + 2];
                            System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                            memSetBuf[0] = 0xFF;
                            memSetBuf[1] = 0xD8;
                            memStream = new MemoryStream(memSetBuf);
                        }
                        else
                        {
                            memStream = new MemoryStream(buf);
                        }
                        break;
                }

                try
                {
                    // The console lines before and after the decode, like those around readBytes,
                    // print a millisecond timestamp for timing. They are the only difference from
                    // readX3fImageForMac.
                    System.Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start Image.FromStream(memStream)");
                    //--Imageを取る
                    image = System.Drawing.Image.FromStream(memStream);
                    System.Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end Image.FromStream(memStream)");
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException and its subclasses are logged and absorbed here.
                    // FromStream raises these for unreadable image data or a null stream. Other
                    // exceptions go on to the outer catch.
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                }

                // A null image after the decode attempt signals failure. The stream is closed
                // before returning NG, and because memStream is set to null, the finally block
                // skips closing it again.
                if (image == null)
                {
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;

                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                // Any other exception, such as IndexOutOfRangeException from an empty JPEG
                // payload, is logged and passed to throwDortanexException together with the file
                // name.
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }
            finally
            {
                // The finally block runs on every exit from the try, including the NG return
                // above, and closes whatever stream was built.
                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }
                buf = null;
                bitmapBuf = null;
                memSetBuf = null;
            }


            //--成功
            return ret;
        }

        /// <summary>
        /// イメージ取得
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="image">イメージ</param>
        /// <param name="uiReadFormat">データ読み込み形式</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fImageForMac(ImageFileInfo fileInfo, ref System.Drawing.Image image, uint uiReadFormat = 0)
        {
            // Follows readX3fImage step for step, with the same entry choice, absolute offsets and
            // status codes. It differs only in writing no console timing lines around the payload
            // read and the decode.
            EmReturn ret = EmReturn.OK;

            //今回イメージで使用するファイルハンドルを作る
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // ファイルを読み込みモードで開く
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // ファイルのバイトオーダーを入れる
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //------------------------------------------------
            //読込みバイトオーダーを決める
            //------------------------------------------------
            uint startOffset = 0;
            uint length = 0;
            DirectorySectionEntry selectEntry = null;

            // ディレクトリ情報を取得する
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
            // A failed directory read returns its status before the color word or any entry is
            // read.
            ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // カラー情報
            EmColor color = EmColor.NON;
            if (color == EmColor.NON)
            {
                color = getColor(fileRead, fileInfo.FileHeader.version);
            }

            bool ismonochromeimage = false;
            bool isfoveonimage = false;
            bool iscamfsd14 = false;

            // As in readX3fImage, the four-entry test reads fileInfo.Directory, while the entry
            // selection below searches the directory parsed just above.
            int CunFindImage2 = fileInfo.Directory.countIma2();
            if (CunFindImage2 == 4)
            {
                isfoveonimage = true;
            }
            string camModel = "";
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
            if (-1 != camModel.IndexOf("SD14"))
            {
                iscamfsd14 = true;
            }

            // THUMBNAIL_I16 requests bypass the color switch. SD14 picks the fourth entry when
            // countIma2 is four and the third otherwise, and every other model takes the first.
            if (uiReadFormat == (uint)EmReadFormat.THUMBNAIL_I16)
            {
                //SD14が増えたらDSLRQuattroというフラグを作る，現状１００％25bitであるのでそこは困らない
                if (iscamfsd14 == true)
                {
                    if (isfoveonimage)
                    {
                        selectEntry = getImageEntry(directory, 4);	//Gain1
                    }
                    else
                    {
                        selectEntry = getImageEntry(directory, 3);
                    }
                }
                else
                {
                    selectEntry = getImageEntry(directory, 1);
                }
            }
            else
            {
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            if (isfoveonimage == true && iscamfsd14 == true)
                            {
                                selectEntry = getImageEntry(directory, 4);
                            }
                            else
                            {
                                selectEntry = getImageEntry(directory, 3);
                            }
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            selectEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        selectEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint type = 0;
            // The stored type read here only decides whether the 16-bit model fallback below
            // applies, and a nonzero uiReadFormat takes its place.
            ret = fileRead.readValue((long)(selectEntry.Offset + 12), ref type);
            if (uiReadFormat != 0)
            {
                type = uiReadFormat;
            }

            //SD10の１６ビット画像のみ特殊処理
            //注意:この方法が最適の方法ではない。
            //本来ならトータルのビット数が等しくなる配置をしておくことが望ましい
            //SD10の３×１６ビットとFovneonの３×８ビットは等しくなる
            //このとき３×８ビット画像のみをカウントして、１６ビット画像であるならば、符号なし１６ビットに変更すればよい。
            if (ismonochromeimage == true)
            {
                // The fallback replaces selectEntry after the type check. The payload, width and
                // height below then come from the first entry, while the type tested here came
                // from the entry chosen earlier.
                if (type == (uint)EmReadFormat.THUMBNAIL_I16 || type == (uint)EmReadFormat.IMAGE_16_BIT)
                {
                    camModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
                    if (-1 == camModel.IndexOf("SD14")
                     && -1 == camModel.IndexOf("SD10")
                     && -1 == camModel.IndexOf("SD9"))
                    {//普通のカメラ
                        selectEntry = null;
                        selectEntry = getImageEntry(directory, 1);
                    }
                }
            }


            // 画像データを読みだす
            startOffset = selectEntry.Offset + 28;
            length = selectEntry.Length;
            // For example, in a 1,000,000-byte file, an entry at Offset 999,000 with Length 2,000
            // starts its payload at 999,028. Only 972 bytes remain after that point, so the check
            // fails and NG is returned.
            if (!isRangeInFile(fileInfo.FileName, (long)selectEntry.Offset + 28, length))
            {
                fileRead.close();
                return EmReturn.NG;
            }

            byte[] buf = new byte[length];
            if (buf == null)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }
            ret = fileRead.readBytes(startOffset, ref buf);
            if (ret != EmReturn.OK)
            {
                buf = null;
                return ret;
            }

            type = 0;
            // Reading type again from the final selectEntry means that, after a fallback to the
            // first entry, the mismatch test uses that entry's own stored type.
            ret = fileRead.readValue((long)(selectEntry.Offset + 12), ref type);

            int width = 0;
            ret = fileRead.readValue((long)(selectEntry.Offset + 16), ref width);
            int height = 0;
            ret = fileRead.readValue((long)(selectEntry.Offset + 20), ref height);

            fileRead.close();
            // NOT_IMAGE is returned after fileRead has been closed, so this exit needs no cleanup
            // beyond dropping buf.
            if (uiReadFormat != 0)
            {
                if (uiReadFormat != type)
                {
                    ret = EmReturn.NOT_IMAGE;
                    buf = null;
                    return ret;
                }
            }

            //--MemoryStreamを取る
            MemoryStream memStream = null;
            byte[] bitmapBuf = null;
            byte[] memSetBuf = null;
            try
            {
                // The decoder dispatch matches readX3fImage. IMAGE_16_BIT becomes an in-memory
                // BMP, the JPEG-family types get a start-of-image marker if needed, and any other
                // type leaves memStream null, which ends in NG.
                switch (type)
                {
                    // RGB 16bit画像の時の処理
                    case (uint)EmReadFormat.IMAGE_16_BIT:
                        //bmp形式に変換して渡す。
                        bitmapBuf = makeImageBitMap3(buf, width, height);
                        memStream = (bitmapBuf != null) ? new MemoryStream(bitmapBuf) : memStream;
                        break;
                    case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                    case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                    case (uint)EmReadFormat.THUMBNAIL_I16:
                        //表示形式はJpeg
                        if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                        {
                            // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                            memSetBuf = new byte[buf.Length + 2];
                            System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                            memSetBuf[0] = 0xFF;
                            memSetBuf[1] = 0xD8;
                            memStream = new MemoryStream(memSetBuf);
                        }
                        else
                        {
                            memStream = new MemoryStream(buf);
                        }
                        break;
                }

                try
                {
                    //--Imageを取る
                    image = System.Drawing.Image.FromStream(memStream);
                }
                catch (ArgumentException ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                }

                if (image == null)
                {
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;

                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                // Exceptions other than ArgumentException are logged and handed to
                // throwDortanexException with the file name. One example is indexing an empty JPEG
                // payload.
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }
                buf = null;
                bitmapBuf = null;
                memSetBuf = null;
            }


            //--成功
            return ret;
        }

        /// <summary>
        /// イメージ取得(X3I)
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="image">イメージ</param>
        /// <param name="uiReadFormat">データ読み込み形式</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fImageFromX3i(ImageFileInfo fileInfo, ref System.Drawing.Image image, uint uiReadFormat = 0)
        {
            // Same flow as readX3fImage, but for data that starts at fileInfo.HeadOffset. The
            // directory is parsed relative to that offset and bounded by fileInfo.fileSize, the
            // color word comes from getColorFromHead, and every entry position read below has
            // HeadOffset added. Entry choice never consults the countIma2 test.
            EmReturn ret = EmReturn.OK;

            //今回イメージで使用するファイルハンドルを作る
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // ファイルを読み込みモードで開く
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // ファイルのバイトオーダーを入れる
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //------------------------------------------------
            //読込みバイトオーダーを決める
            //------------------------------------------------
            uint startOffset = 0;
            uint length = 0;
            DirectorySectionEntry selectEntry = null;

            // ディレクトリ情報を取得する
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
            // Entry offsets from this directory are used below only after adding HeadOffset. A
            // failed read returns its status before anything else is read.
            ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // カラー情報
            EmColor color = EmColor.NON;
            if (color == EmColor.NON)
            {
                // The flag word is read at 24 or 36 bytes past HeadOffset.
                color = getColorFromHead(fileRead, fileInfo.FileHeader.version, fileInfo.HeadOffset);
            }

            bool ismonochromeimage = false;
            // For a THUMBNAIL_I16 request, an SD14 model takes the third image entry and every
            // other model takes the first. Unlike readX3fImage, there is no fourth-entry case
            // here.
            if (uiReadFormat == (uint)EmReadFormat.THUMBNAIL_I16)
            {
                string model = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref model);
                if (-1 != model.IndexOf("SD14"))
                {
                    selectEntry = getImageEntry(directory, 3);	//Gain1
                }
                else
                {
                    selectEntry = getImageEntry(directory, 1);
                }
            }
            else
            {
                switch (color)
                {
                    case EmColor.COLOR:
                        // COLOR takes the third entry whenever findImage3 reports one, regardless
                        // of model, and raises ismonochromeimage. MONOCHROME keeps the fourth,
                        // third, first order used by readX3fImage.
                        if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            selectEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        selectEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint type = 0;
            // Positions add three parts. For example, HeadOffset 4096 and entry Offset 200 put the
            // type at 4308, width at 4312, height at 4316, and the payload from 4324.
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 12), ref type);
            if (uiReadFormat != 0)
            {
                type = uiReadFormat;
            }

            //SD10の１６ビット画像のみ特殊処理
            //注意:この方法が最適の方法ではない。
            //本来ならトータルのビット数が等しくなる配置をしておくことが望ましい
            //SD10の３×１６ビットとFovneonの３×８ビットは等しくなる
            //このとき３×８ビット画像のみをカウントして、１６ビット画像であるならば、符号なし１６ビットに変更すればよい。
            if (ismonochromeimage == true)
            {
                // As in readX3fImage, a 16-bit type on an ismonochromeimage branch reverts to the
                // first image entry unless the model contains SD14, SD10 or SD9.
                if (type == (uint)EmReadFormat.THUMBNAIL_I16 || type == (uint)EmReadFormat.IMAGE_16_BIT)
                {
                    string model = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref model);
                    if (-1 == model.IndexOf("SD14")
                     && -1 == model.IndexOf("SD10")
                     && -1 == model.IndexOf("SD9"))
                    {//普通のカメラ
                        selectEntry = null;
                        selectEntry = getImageEntry(directory, 1);
                    }
                }
            }


            // 画像データを読みだす
            startOffset = fileInfo.HeadOffset + selectEntry.Offset + 28;
            length = selectEntry.Length;
            if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + selectEntry.Offset + 28, length))
            {
                fileRead.close();
                return EmReturn.NG;
            }

            byte[] buf = new byte[length];
            if (buf == null)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }
            ret = fileRead.readBytes(startOffset, ref buf);
            if (ret != EmReturn.OK)
            {
                buf = null;
                return ret;
            }

            type = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 12), ref type);

            int width = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 16), ref width);
            int height = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 20), ref height);

            fileRead.close();
            // The status returned on success is the one from the height read just above, since ret
            // is not reassigned on that path.
            if (uiReadFormat != 0)
            {
                if (uiReadFormat != type)
                {
                    ret = EmReturn.NOT_IMAGE;
                    buf = null;
                    return ret;
                }
            }

            //--MemoryStreamを取る
            MemoryStream memStream = null;
            byte[] bitmapBuf = null;
            byte[] memSetBuf = null;
            try
            {
                // Decoding matches readX3fImage. HeadOffset matters only for locating bytes in the
                // file, not for the in-memory stream.
                switch (type)
                {
                    // RGB 16bit画像の時の処理
                    case (uint)EmReadFormat.IMAGE_16_BIT:
                        //bmp形式に変換して渡す。
                        bitmapBuf = makeImageBitMap3(buf, width, height);
                        memStream = (bitmapBuf != null) ? new MemoryStream(bitmapBuf) : memStream;
                        break;
                    case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                    case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                    case (uint)EmReadFormat.THUMBNAIL_I16:
                        //表示形式はJpeg
                        if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                        {
                            // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                            memSetBuf = new byte[buf.Length + 2];
                            System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                            memSetBuf[0] = 0xFF;
                            memSetBuf[1] = 0xD8;
                            memStream = new MemoryStream(memSetBuf);
                        }
                        else
                        {
                            memStream = new MemoryStream(buf);
                        }
                        break;
                }

                try
                {
                    //--Imageを取る
                    image = System.Drawing.Image.FromStream(memStream);
                }
                catch (ArgumentException ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                }

                if (image == null)
                {
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;

                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }
                buf = null;
                bitmapBuf = null;
                memSetBuf = null;
            }


            //--成功
            return ret;
        }

        /// <summary>
        /// 表示用Image処理 X3I用
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="image">イメージ</param>
        /// <param name="uiReadFormat">データ読み込み形式</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fImageFromX3iForMac(ImageFileInfo fileInfo, ref System.Drawing.Image image, uint uiReadFormat = 0)
        {
            // Identical in every step and offset to readX3fImageFromX3i, including the HeadOffset
            // arithmetic, the SD14 third-entry choice for THUMBNAIL_I16 requests, and the fallback
            // to the first entry. Keep the two in step when changing either.
            EmReturn ret = EmReturn.OK;

            //今回イメージで使用するファイルハンドルを作る
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // ファイルを読み込みモードで開く
            ret = fileRead.openRead(fileInfo.FileName);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // ファイルのバイトオーダーを入れる
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //------------------------------------------------
            //読込みバイトオーダーを決める
            //------------------------------------------------
            uint startOffset = 0;
            uint length = 0;
            DirectorySectionEntry selectEntry = null;

            // ディレクトリ情報を取得する
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
            // The directory read is bounded by fileInfo.fileSize. A failure returns its status
            // before any entry is chosen.
            ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // カラー情報
            EmColor color = EmColor.NON;
            if (color == EmColor.NON)
            {
                // The flag word is read at its header position past HeadOffset.
                color = getColorFromHead(fileRead, fileInfo.FileHeader.version, fileInfo.HeadOffset);
            }

            bool ismonochromeimage = false;
            // For THUMBNAIL_I16 the choice depends on the model alone: SD14 gives the third entry
            // and anything else gives the first.
            if (uiReadFormat == (uint)EmReadFormat.THUMBNAIL_I16)
            {
                string model = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref model);
                if (-1 != model.IndexOf("SD14"))
                {
                    selectEntry = getImageEntry(directory, 3);	//Gain1
                }
                else
                {
                    selectEntry = getImageEntry(directory, 1);
                }
            }
            else
            {
                switch (color)
                {
                    case EmColor.COLOR:
                        if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4())
                        {
                            selectEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3())
                        {
                            selectEntry = getImageEntry(directory, 3);
                            ismonochromeimage = true;
                        }
                        else
                        {
                            selectEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        selectEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint type = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 12), ref type);
            if (uiReadFormat != 0)
            {
                type = uiReadFormat;
            }

            //SD10の１６ビット画像のみ特殊処理
            //注意:この方法が最適の方法ではない。
            //本来ならトータルのビット数が等しくなる配置をしておくことが望ましい
            //SD10の３×１６ビットとFovneonの３×８ビットは等しくなる
            //このとき３×８ビット画像のみをカウントして、１６ビット画像であるならば、符号なし１６ビットに変更すればよい。
            if (ismonochromeimage == true)
            {
                // When uiReadFormat is nonzero, the type tested here is the caller's format. A
                // caller asking for IMAGE_16_BIT therefore triggers the fallback even if the
                // stored type differs.
                if (type == (uint)EmReadFormat.THUMBNAIL_I16 || type == (uint)EmReadFormat.IMAGE_16_BIT)
                {
                    string model = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref model);
                    if (-1 == model.IndexOf("SD14")
                     && -1 == model.IndexOf("SD10")
                     && -1 == model.IndexOf("SD9"))
                    {//普通のカメラ
                        selectEntry = null;
                        selectEntry = getImageEntry(directory, 1);
                    }
                }
            }


            // 画像データを読みだす
            startOffset = fileInfo.HeadOffset + selectEntry.Offset + 28;
            length = selectEntry.Length;
            // For example, HeadOffset 512, entry Offset 100 and Length 3000 ask for bytes 640
            // through 3639. A file shorter than 3640 bytes fails the check and returns NG.
            if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + selectEntry.Offset + 28, length))
            {
                fileRead.close();
                return EmReturn.NG;
            }

            byte[] buf = new byte[length];
            if (buf == null)
            {
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException");
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName, null);
            }
            ret = fileRead.readBytes(startOffset, ref buf);
            if (ret != EmReturn.OK)
            {
                buf = null;
                return ret;
            }

            type = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 12), ref type);

            int width = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 16), ref width);
            int height = 0;
            ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 20), ref height);

            fileRead.close();
            if (uiReadFormat != 0)
            {
                if (uiReadFormat != type)
                {
                    ret = EmReturn.NOT_IMAGE;
                    buf = null;
                    return ret;
                }
            }

            //--MemoryStreamを取る
            MemoryStream memStream = null;
            byte[] bitmapBuf = null;
            byte[] memSetBuf = null;
            try
            {
                // width and height reach makeImageBitMap3 directly from the entry header. That
                // method rejects non-positive values and payloads too short for the padded rows.
                switch (type)
                {
                    // RGB 16bit画像の時の処理
                    case (uint)EmReadFormat.IMAGE_16_BIT:
                        //bmp形式に変換して渡す。
                        bitmapBuf = makeImageBitMap3(buf, width, height);
                        memStream = (bitmapBuf != null) ? new MemoryStream(bitmapBuf) : memStream;
                        break;
                    case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                    case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                    case (uint)EmReadFormat.THUMBNAIL_I16:
                        //表示形式はJpeg
                        if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                        {
                            // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                            memSetBuf = new byte[buf.Length + 2];
                            System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                            memSetBuf[0] = 0xFF;
                            memSetBuf[1] = 0xD8;
                            memStream = new MemoryStream(memSetBuf);
                        }
                        else
                        {
                            memStream = new MemoryStream(buf);
                        }
                        break;
                }

                try
                {
                    //--Imageを取る
                    image = System.Drawing.Image.FromStream(memStream);
                }
                catch (ArgumentException ex)
                {
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                }

                // Both a null stream and undecodable bytes end here with NG after the stream is
                // closed.
                if (image == null)
                {
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;

                    return EmReturn.NG;
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                DortanexPhotoProException.throwDortanexException(ex, fileInfo.FileName);
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                    memStream = null;
                }
                buf = null;
                bitmapBuf = null;
                memSetBuf = null;
            }


            //--成功
            return ret;
        }

        /// <summary>
        /// 読み込み範囲がファイル内に収まるか判定
        /// </summary>
        private static bool isRangeInFile(string fileName, long offset, long length)
        {
            // The length comes from the file system on each call, so the check reflects the file
            // as it is now rather than fileInfo.fileSize.
            long fileLength = new System.IO.FileInfo(fileName).Length;
            // The last test is written as length <= fileLength - offset rather than offset +
            // length <= fileLength, so the sum cannot overflow. For example, fileLength 1000,
            // offset 990 and length 20 fail because 20 > 10, while offset 1000 with length 0
            // passes.
            return offset >= 0 && length >= 0 && offset <= fileLength && length <= fileLength - offset;
        }


        /// <summary>
        /// Wraps 3-bytes-per-pixel data as an uncompressed 24-bit BMP in memory: a 14-byte file
        /// header, a 40-byte info header, then the rows stored bottom-up with each pixel's first
        /// and third bytes swapped. buf is read with the same padded row stride as the output.
        /// Returns null for non-positive sizes or when buf holds fewer than stride × height bytes.
        /// </summary>
        private byte[] makeImageBitMap3(byte[] buf, int width, int height)
        {
            // The stride here is width × 3 rounded up to a multiple of 4, computed in long so
            // large sizes do not overflow. For example, width 5 and height 2 need ((15 + 3) / 4) ×
            // 4 = 16 bytes per row, 32 in all.
            if (width <= 0 || height <= 0 || ((((long)width * 3 + 3) / 4) * 4) * height > buf.Length)
            {
                return null;
            }
            // The same stride in int arithmetic: 24 bits per pixel is 3 bytes, padded up to the
            // next multiple of 4 because BMP rows are 4-byte aligned. For example, width 5 gives
            // 15, padded to 16, and width 4 gives 12, unchanged.
            int linebyte = (width * 24) / 8;
            if (linebyte % 4 != 0)
            {
                linebyte = (linebyte / 4 + 1) * 4;		//4の倍数に調整
            }
            byte[] bitmapHeader = new byte[14];
            byte[] bitmapInfoHeader = new byte[40];
            // The total BMP size is the 54 header bytes plus the padded pixel rows. For example,
            // width 5 and height 2 give 54 + 32 = 86.
            int endsize = (int)((uint)(bitmapHeader.Length + bitmapInfoHeader.Length + linebyte * height));
            byte[] memSetBuf = new byte[endsize];
            bitmapHeader[0] = 0x42;		//B
            bitmapHeader[1] = 0x4D;		//M

            // Offset 10 of the file header holds the position of the pixel data. 0x36 is 54,
            // exactly 14 + 40, the sizes of the two headers written here.
            bitmapHeader[10] = 0x36;	//? bitmapHeaderサイズ+bitmapInfoHeaderサイズが何故かずれる

            // The file size goes into bytes 2 to 5 of the file header. BitConverter uses the
            // machine's byte order while BMP fields are little-endian, so these bytes are correct
            // on a little-endian machine.
            byte[] btmp = BitConverter.GetBytes(endsize);
            System.Buffer.BlockCopy(btmp, 0, bitmapHeader, 2, 4);

            byte[] temp1 = System.BitConverter.GetBytes(width);
            byte[] temp2 = System.BitConverter.GetBytes(height);

            // Info header layout as written: size 40 (0x28) at 0, width at 4, height at 8, one
            // plane at 12, and 24 bits per pixel (0x18) at 14. Compression and the remaining
            // fields stay zero. A positive height marks the rows as stored bottom-up.
            bitmapInfoHeader[0] = 0x28;
            System.Buffer.BlockCopy(temp1, 0, bitmapInfoHeader, 4, 4);
            System.Buffer.BlockCopy(temp2, 0, bitmapInfoHeader, 8, 4);
            bitmapInfoHeader[12] = 0x01;
            bitmapInfoHeader[14] = 0x18;

            System.Buffer.BlockCopy(bitmapHeader, 0, memSetBuf, 0, bitmapHeader.Length);
            System.Buffer.BlockCopy(bitmapInfoHeader, 0, memSetBuf, bitmapHeader.Length, bitmapInfoHeader.Length);

            //画像データの並び替え
            byte[] refbuf = new byte[linebyte * height];
            // This repeats the size test from the top in int arithmetic. When it fails, the method
            // returns null in the same way.
            if (buf.Length >= (linebyte * height))
            {
                for (int i = 0; i < height; i++)
                {
                    // avgsrc walks rows top-down through buf, while avgdst starts at the last
                    // output row and moves up, flipping the image vertically for the bottom-up
                    // BMP. For example, with height 3 and stride 16, row 0 goes to offset 32 and
                    // row 2 to offset 0.
                    int avgsrc = i * linebyte;
                    int avgdst = linebyte * height - linebyte * i - linebyte;
                    // The inner loop runs stride / 3 times, which covers each pixel. When the
                    // padding is exactly 3 bytes it runs once more and copies the padding. For
                    // example, width 7 has stride 24 and runs 8 times.
                    for (int j = 0; j < linebyte / 3; j++)
                    {
                        // Bytes 0 and 2 of each pixel swap places and byte 1 stays, since BMP
                        // stores each 24-bit pixel blue first. Source data in red-first order
                        // therefore comes out in the right colors.
                        refbuf[avgdst + j * 3] = buf[avgsrc + j * 3 + 2];
                        refbuf[avgdst + j * 3 + 1] = buf[avgsrc + j * 3 + 1];
                        refbuf[avgdst + j * 3 + 2] = buf[avgsrc + j * 3];
                    }
                }
                System.Buffer.BlockCopy(refbuf, 0, memSetBuf, bitmapHeader.Length + bitmapInfoHeader.Length, refbuf.Length);
            }
            else
            {
                memSetBuf = null;
            }
            return (memSetBuf);
        }


        /// <summary>
        /// サムネォイル画像取得
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="color">カラー情報</param>
        /// <param name="image">サムネイル画像</param>
        /// <param name="fileInfo">ファイル情報</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fThumbnail(FileIOReadWrite fileRead, EmColor color, ref System.Drawing.Image image, ImageFileInfo fileInfo)
        {
            // Builds a small thumbnail from the already opened fileRead in up to three attempts.
            // An attempt that throws is logged, sets ret to NG, pauses 500 ms and retries, while a
            // failing status code returns at once. The result is either a Bitmap copy of the JPEG
            // located by the JPEG interchange tags, or a GetThumbnailImage copy sized by
            // calculationThumbnailImageRatio with 160.
            EmReturn ret = EmReturn.OK;
            byte[] buf = null;
            byte[] memSetBuf = null;
            MemoryStream memStream = null;
            System.Drawing.Image image2 = null;

            //画像を取得して
            bool monochromeflg = false;
            // monochromeflg lives outside the loop, so a value set in one attempt stays set in
            // later attempts.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    uint version = 0;
                    // The version word is read from absolute byte 4. It later selects both the
                    // color-word position in getColor and whether the 0x00020002 re-encode step
                    // runs.
                    ret = fileRead.readValue(4, ref version);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    // ディレクトリ情報を取得する
                    DirectorySection directory = new DirectorySection();
                    FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
                    // The directory is read again on each attempt, with absolute offsets, from the
                    // fileRead passed in.
                    ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    bool isfoveonimage = false;
                    bool iscamfsd14 = false;
                    // As in readX3fImage, these flags come from fileInfo rather than from the
                    // directory just read. Only an SD14 model with a countIma2 of four moves a
                    // COLOR selection to the fourth entry.
                    int CunFindImage2 = fileInfo.Directory.countIma2();
                    if (CunFindImage2 == 4)
                    {
                        isfoveonimage = true;
                    }
                    string camModel = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref camModel);
                    if (-1 != camModel.IndexOf("SD14"))
                    {
                        iscamfsd14 = true;
                    }

                    //Jpegはとりあえず最初のページにある
                    //Preview画像はSD15以降はグレースケール
                    // 表示画像があるかないか
                    DirectorySectionEntry selectEntry = null;
                    EmColor incolor = color;
                    // A caller-supplied color skips the header read, and only NON triggers
                    // getColor.
                    if (incolor == EmColor.NON)
                    {
                        incolor = getColor(fileRead, version);
                    }
                    // The entry order matches readX3fImage, but monochromeflg marks the
                    // first-entry fallback instead of the third-entry cases. It is raised for
                    // COLOR and MONOCHROME files lacking a third image and in the default case.
                    switch (incolor)
                    {
                        // カラー画像のケース
                        case EmColor.COLOR:
                            if (directory.findImage3())		// 3テーブルがあったならば、抽出位置は３つ目
                            {
                                if (isfoveonimage == true && iscamfsd14 == true)
                                {
                                    selectEntry = getImageEntry(directory, 4);
                                }
                                else
                                {
                                    selectEntry = getImageEntry(directory, 3);
                                }
                            }
                            else		// そうでなければ、抽出位置は一つ目
                            {
                                selectEntry = getImageEntry(directory, 1);
                                monochromeflg = true;
                            }
                            break;

                        // 白黒画像のケース
                        case EmColor.MONOCHROME:
                            if (directory.findImage4())		// 4テーブルがあったならば、抽出位置は４つ目
                            {
                                selectEntry = getImageEntry(directory, 4);
                            }
                            else if (directory.findImage3())		// 3テーブルがあったならば、抽出位置は３つ目
                            {
                                selectEntry = getImageEntry(directory, 3);
                            }
                            else		// そうでなければ、抽出位置は一つ目
                            {
                                selectEntry = getImageEntry(directory, 1);
                                monochromeflg = true;
                            }
                            break;

                        // エラー処理
                        default:
                            selectEntry = getImageEntry(directory, 1);
                            monochromeflg = true;
                            break;
                    }

                    uint iPicType = 0;
                    int width = 0;
                    int height = 0;
                    // iPicType is the stored type at entry offset + 12. This method takes no
                    // caller format, so nothing overrides it.
                    ret = fileRead.readValue((long)(selectEntry.Offset + 12), ref iPicType);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    //JPEGを取りに行こうとしているのであって、サイズの大きくなる逆変換をしている場合はカエル
                    if (monochromeflg == false || iPicType != (uint)EmReadFormat.THUMBNAIL_I16)
                    {
                        // This branch runs unless the first-entry fallback holds a THUMBNAIL_I16
                        // entry. That case skips the payload and later reads the JPEG named by
                        // tags, leaving width and height at zero. Here the payload, width and
                        // height are read, and then fileRead is closed.
                        uint startOffset = selectEntry.Offset + 28;
                        uint length = selectEntry.Length;
                        if (!isRangeInFile(fileInfo.FileName, (long)selectEntry.Offset + 28, length))
                        {
                            return EmReturn.NG;
                        }

                        buf = new byte[length];
                        if (buf == null)
                        {
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")");
                            return EmReturn.NG;
                        }
                        ret = fileRead.readBytes(startOffset, ref buf);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        ret = fileRead.readValue((long)(selectEntry.Offset + 16), ref width);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        ret = fileRead.readValue((long)(selectEntry.Offset + 20), ref height);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        fileRead.close();
                    }
                    else
                    {//浮沈化の場合は表示用のJPEGをとる
                    }

                    switch (iPicType)
                    {
                        // RGB 16bit画像の時の処理
                        case (uint)EmReadFormat.IMAGE_16_BIT:
                            //bmp形式に変換して渡す。
                            byte[] temp = makeImageBitMap3(buf, width, height);
                            // A null result from makeImageBitMap3 leaves memStream as it was,
                            // which is null on entry to an attempt, so the decode below fails into
                            // the NG path.
                            memStream = (temp != null) ? new MemoryStream(temp) : memStream;
                            temp = null;
                            break;
                        case (uint)EmReadFormat.THUMBNAIL_I16:

                            // For the first-entry fallback, the JPEG is located by two tag values:
                            // TAG_1TH_JPEGINTERCHANGEFORMAT gives its offset and the LENGTH tag
                            // gives its size. The offset is counted from 40 bytes past the entry
                            // offset (28 + 12). For example, entry Offset 1000 and a tag offset of
                            // 500 read from byte 1540.
                            if (monochromeflg == true)
                            {
                                // サムネイルを取得するための確認
                                uint imageByteSize = 0;		//イメージテーブル内のサイズ
                                uint imageDataSize = 0;		//イメージデーターのサイズ
                                ret = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref imageByteSize);
                                ret = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref imageDataSize);
                                if (!isRangeInFile(fileInfo.FileName, (long)selectEntry.Offset + imageByteSize + 28 + 12, imageDataSize))
                                {
                                    fileRead.close();
                                    return EmReturn.NG;
                                }
                                byte[] jpegBuff = new byte[imageDataSize];

                                // 元画像を取りに行く
                                ret = fileRead.readBytes((long)(selectEntry.Offset + imageByteSize + 28 + 12), ref jpegBuff);
                                fileRead.close();
                                if (ret != EmReturn.OK)
                                {
                                    return ret;
                                }

                                memStream = new MemoryStream(jpegBuff);

                                image2 = System.Drawing.Image.FromStream(memStream, false, false);  // ←ファイルクローズさせないために第2,3引数はfalse
                                jpegBuff = null;

                                // image2 is decoded from a stream that finally closes, so the
                                // result handed back is a new Bitmap copy, made after a forced
                                // collection. The early return below still runs finally, which
                                // disposes image2 while the copy in image stays usable.
                                DortanexPhotoProUtility.garbageCollect();
                                image = new Bitmap(image2);		// クローンを作成
                            }
                            else
                            {
                                //表示形式はJpeg
                                if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                                {
                                    // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                                    memSetBuf = new byte[buf.Length + 2];
                                    if (memSetBuf == null)
                                    {
                                        DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                        buf = null;
                                        return EmReturn.NG;
                                    }
                                    System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                                    memSetBuf[0] = 0xFF;
                                    memSetBuf[1] = 0xD8;
                                    memStream = new MemoryStream(memSetBuf);
                                }
                                else
                                {
                                    memStream = new MemoryStream(buf);
                                }

                            }
                            // 退避していたデータを破壊
                            buf = null;
                            memSetBuf = null;

                            break;

                        case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                        // Stored JPEG types get the same start-of-image repair as the full-image
                        // readers. buf and memSetBuf are dropped once the stream wraps them.
                        case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                            //表示形式はJpeg
                            if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                            {
                                // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                                memSetBuf = new byte[buf.Length + 2];
                                if (memSetBuf == null)
                                {
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                    buf = null;
                                    return EmReturn.NG;
                                }
                                System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                                memSetBuf[0] = 0xFF;
                                memSetBuf[1] = 0xD8;
                                memStream = new MemoryStream(memSetBuf);
                            }
                            else
                            {
                                memStream = new MemoryStream(buf);
                            }

                            buf = null;
                            memSetBuf = null;

                            break;
                    }

                    // On the tag-JPEG path image is already set, so the method returns OK here
                    // with the readBytes status. finally still disposes image2 and closes the
                    // stream.
                    if (monochromeflg == true && image != null)
                    {
                        return ret;
                    }


                    // For header version 0x00020002 with a width above 221 pixels, the decoded
                    // image is written to a BMP stream, loaded again, and re-encoded as JPEG into
                    // a fresh memStream before scaling. The intermediate images and streams are
                    // disposed afterwards.
                    if (version == 0x00020002 && width > 221)
                    {//SD14 QisでのJPEGサイズが大きすぎて容量上がりすぎるため。
                        Bitmap tempImage = new System.Drawing.Bitmap(memStream);
                        MemoryStream memStream2 = new System.IO.MemoryStream();
                        tempImage.Save(memStream2, System.Drawing.Imaging.ImageFormat.Bmp);
                        System.Drawing.Image tImage = System.Drawing.Image.FromStream(memStream2, false, false);
                        memStream.Close(); //■
                        memStream = new System.IO.MemoryStream();//■
                        tImage.Save(memStream, System.Drawing.Imaging.ImageFormat.Jpeg); //■

                        memStream2.Close();
                        memStream2.Dispose();
                        tImage.Dispose();
                        tempImage.Dispose();
                    }


                    //正方形即ち１０６点に相当する画像を求める。
                    int outWidth = 0;
                    int outHeight = 0;
                    FileIOUtility.calculationThumbnailImageRatio(160, width, height, ref outWidth, ref outHeight, true);
                    try
                    {
                        image2 = System.Drawing.Image.FromStream(memStream, false, false);  // ←ファイルクローズさせないために第2,3引数はfalse
                    }
                    catch (ArgumentException ex)
                    {
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                    }

                    // A decode failure caught as ArgumentException returns NG directly instead of
                    // retrying, since that exception never reaches the outer catch.
                    if (image2 == null)
                    {
                        if (memStream != null)
                        {
                            memStream.Close();
                            memStream = null;
                        }
                        buf = null;
                        memSetBuf = null;

                        return EmReturn.NG;
                    }

                    // GetThumbnailImage draws a new outWidth × outHeight image from image2, so
                    // image2 can be disposed in finally while image is kept.
                    image = image2.GetThumbnailImage(outWidth, outHeight, null, System.IntPtr.Zero);

                    if (image != null)
                    {
                        // Ends the retry loop on success. If all three attempts throw, the last
                        // ret, NG, is returned and image may still be null.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown inside the attempt lead to a retry, after a 500 ms
                    // pause. continue runs finally first, and the next attempt re-reads the
                    // version and directory.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + ex.Message);
                    ret = EmReturn.NG;
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    // Bitmap意外をdisposeするとスレッドセーフとして動作しないことがあるので、
                    // Bitmapクラスにキャストするかどうかの判定をここでは行わない（できない）
                    if (image2 != null)
                    {
                        image2.Dispose();
                    }

                    // Clearing memStream here lets the next attempt start without a stream, which
                    // the IMAGE_16_BIT null-result case relies on to reach the NG path.
                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;
                }
            }

            //--成功
            return (ret);
        }

        /// <summary>
        /// サムネォイル画像取得
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="color">カラー情報</param>
        /// <param name="image">サムネイル画像</param>
        /// <param name="fileInfo">ファイル情報</param>
        /// <returns>成功/失敗</returns>
        public EmReturn readX3fFrameThumbnail(FileIOReadWrite fileRead, EmColor color, ref System.Drawing.Image image, ImageFileInfo fileInfo)
        {
            // Thumbnail reader for data that starts at fileInfo.HeadOffset, using the same
            // three-attempt loop and decode steps as readX3fThumbnail. HeadOffset is added to the
            // version position, the directory read, the color word, and each entry and tag
            // position. It drops the countIma2 and SD14 tests, and it forces garbage collection
            // before decoding, after a failed attempt, and after the loop.
            EmReturn ret = EmReturn.OK;
            byte[] buf = null;
            byte[] memSetBuf = null;
            MemoryStream memStream = null;
            System.Drawing.Image image2 = null;

            //画像を取得して
            bool monochromeflg = false;
            // ret is declared outside the loop, so after three attempts that each throw, the NG
            // set in the catch block is what the method returns.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    uint version = 0;
                    // The version is at HeadOffset + 4. The flag word is also read past
                    // HeadOffset.
                    ret = fileRead.readValue(4 + fileInfo.HeadOffset, ref version);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    // ディレクトリ情報を取得する
                    DirectorySection directory = new DirectorySection();
                    FileIODirectorySection fileDirectoryDirectory = new FileIODirectorySection();
                    ret = fileDirectoryDirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    //Jpegはとりあえず最初のページにある
                    //Preview画像はSD15以降はグレースケール
                    // 表示画像があるかないか
                    DirectorySectionEntry selectEntry = null;
                    EmColor incolor = color;
                    if (incolor == EmColor.NON)
                    {
                        // The color word is taken at HeadOffset + 24 or HeadOffset + 36, depending
                        // on the version read at HeadOffset + 4.
                        incolor = getColorFromHead(fileRead, version, fileInfo.HeadOffset);
                    }
                    switch (incolor)
                    {
                        // カラー画像のケース
                        case EmColor.COLOR:
                            if (directory.findImage3())		// 3テーブルがあったならば、抽出位置は３つ目
                            {
                                selectEntry = getImageEntry(directory, 3);
                            }
                            else		// そうでなければ、抽出位置は一つ目
                            {
                                selectEntry = getImageEntry(directory, 1);
                                monochromeflg = true;
                            }
                            break;

                        // 白黒画像のケース
                        case EmColor.MONOCHROME:
                            if (directory.findImage4())		// 4テーブルがあったならば、抽出位置は４つ目
                            {
                                selectEntry = getImageEntry(directory, 4);
                            }
                            else if (directory.findImage3())		// 3テーブルがあったならば、抽出位置は３つ目
                            {
                                selectEntry = getImageEntry(directory, 3);
                            }
                            else		// そうでなければ、抽出位置は一つ目
                            {
                                selectEntry = getImageEntry(directory, 1);
                                monochromeflg = true;
                            }
                            break;

                        // エラー処理
                        default:
                            selectEntry = getImageEntry(directory, 1);
                            monochromeflg = true;
                            break;
                    }

                    uint iPicType = 0;
                    int width = 0;
                    int height = 0;
                    // For example, HeadOffset 2048 and entry Offset 300 read the stored type at
                    // 2360 and, when the payload is read, take it from 2376.
                    ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 12), ref iPicType);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }

                    //JPEGを取りに行こうとしているのであって、サイズの大きくなる逆変換をしている場合はカエル
                    if (monochromeflg == false || iPicType != (uint)EmReadFormat.THUMBNAIL_I16)
                    {
                        uint startOffset = fileInfo.HeadOffset + selectEntry.Offset + 28;
                        uint length = selectEntry.Length;
                        if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + selectEntry.Offset + 28, length))
                        {
                            return EmReturn.NG;
                        }

                        buf = new byte[length];
                        if (buf == null)
                        {
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")");
                            return EmReturn.NG;
                        }
                        ret = fileRead.readBytes(startOffset, ref buf);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 16), ref width);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        ret = fileRead.readValue((long)(fileInfo.HeadOffset + selectEntry.Offset + 20), ref height);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }

                        fileRead.close();
                    }
                    else
                    {//浮沈化の場合は表示用のJPEGをとる
                    }

                    switch (iPicType)
                    {
                        // RGB 16bit画像の時の処理
                        case (uint)EmReadFormat.IMAGE_16_BIT:
                            //bmp形式に変換して渡す。
                            byte[] temp = makeImageBitMap3(buf, width, height);
                            memStream = (temp != null) ? new MemoryStream(temp) : memStream;
                            temp = null;
                            break;
                        case (uint)EmReadFormat.THUMBNAIL_I16:
                            if (monochromeflg == true)
                            {
                                // サムネイルを取得するための確認
                                uint imageByteSize = 0;          //イメージテーブル内のサイズ
                                uint imageDataSize = 0;          //イメージデーターのサイズ
                                ret = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref imageByteSize);
                                ret = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref imageDataSize);
                                // The tag JPEG position adds HeadOffset too, as HeadOffset + entry
                                // Offset + tag offset + 40. For example, 2048 + 300 + 500 + 40 =
                                // 2888.
                                if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + selectEntry.Offset + imageByteSize + 28 + 12, imageDataSize))
                                {
                                    fileRead.close();
                                    return EmReturn.NG;
                                }
                                byte[] jpegBuff = new byte[imageDataSize];

                                // 元画像を取りに行く
                                ret = fileRead.readBytes((long)(fileInfo.HeadOffset + selectEntry.Offset + imageByteSize + 28 + 12), ref jpegBuff);
                                fileRead.close();
                                if (ret != EmReturn.OK)
                                {
                                    return ret;
                                }

                                memStream = new MemoryStream(jpegBuff);
                                image2 = System.Drawing.Image.FromStream(memStream, false, false);  // ←ファイルクローズさせないために第2,3引数はfalse
                                jpegBuff = null;

                                DortanexPhotoProUtility.garbageCollect();
                                // As in readX3fThumbnail, the decoded JPEG is copied into a new
                                // Bitmap because finally disposes image2 and closes its stream,
                                // even on the early return that follows.
                                image = new Bitmap(image2);		// クローンを作成
                            }
                            else
                            {
                                //表示形式はJpeg
                                if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                                {
                                    // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                                    memSetBuf = new byte[buf.Length + 2];
                                    if (memSetBuf == null)
                                    {
                                        DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                        buf = null;
                                        return EmReturn.NG;
                                    }
                                    System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                                    memSetBuf[0] = 0xFF;
                                    memSetBuf[1] = 0xD8;
                                    memStream = new MemoryStream(memSetBuf);
                                }
                                else
                                {
                                    memStream = new MemoryStream(buf);
                                }
                            }
                            // 退避していたデータを破壊
                            buf = null;
                            memSetBuf = null;

                            break;

                        case (uint)EmReadFormat.IMAGE_JPEG_BIT:
                        case (uint)EmReadFormat.THUMBNAIL_JPEG_IMAGE:
                            //表示形式はJpeg
                            if ((buf[0] != 0xFF) || (buf[1] != 0xD8))
                            {
                                // SD14の一番最初の Jpeg画像の頭２Byteはjpegフォーマットになってないので対処
                                memSetBuf = new byte[buf.Length + 2];
                                if (memSetBuf == null)
                                {
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image");
                                    buf = null;
                                    return EmReturn.NG;
                                }
                                System.Buffer.BlockCopy(buf, 0, memSetBuf, 2, buf.Length);
                                memSetBuf[0] = 0xFF;
                                memSetBuf[1] = 0xD8;
                                memStream = new MemoryStream(memSetBuf);
                            }
                            else
                            {
                                memStream = new MemoryStream(buf);
                            }

                            buf = null;
                            memSetBuf = null;

                            break;
                    }

                    // The tag-JPEG path ends here. image already holds the Bitmap copy, ret holds
                    // the readBytes status, and finally disposes image2 and closes the stream.
                    if (monochromeflg == true && image != null)
                    {
                        return ret;
                    }


                    // The 0x00020002 test uses the version read at HeadOffset + 4, so it checks
                    // the embedded data's header rather than the start of the file.
                    if (version == 0x00020002 && width > 221)
                    {//SD14 QisでのJPEGサイズが大きすぎて容量上がりすぎるため。
                        Bitmap tempImage = new System.Drawing.Bitmap(memStream);
                        MemoryStream memStream2 = new System.IO.MemoryStream();
                        tempImage.Save(memStream2, System.Drawing.Imaging.ImageFormat.Bmp);
                        System.Drawing.Image tImage = System.Drawing.Image.FromStream(memStream2, false, false);
                        memStream.Close();
                        memStream = new System.IO.MemoryStream();
                        tImage.Save(memStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                        memStream2.Close();
                        memStream2.Dispose();
                        tImage.Dispose();
                        tempImage.Dispose();
                    }


                    //正方形即ち１０６点に相当する画像を求める。
                    int outWidth = 0;
                    int outHeight = 0;
                    FileIOUtility.calculationThumbnailImageRatio(160, width, height, ref outWidth, ref outHeight, true);

                    DortanexPhotoProUtility.garbageCollect();
                    try
                    {
                        image2 = System.Drawing.Image.FromStream(memStream, false, false);  // ←ファイルクローズさせないために第2,3引数はfalse
                    }
                    catch (ArgumentException ex)
                    {
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                    }

                    if (image2 == null)
                    {
                        if (memStream != null)
                        {
                            memStream.Close();
                            memStream = null;
                        }
                        buf = null;
                        memSetBuf = null;

                        return EmReturn.NG;
                    }

                    image = image2.GetThumbnailImage(outWidth, outHeight, null, System.IntPtr.Zero);

                    if (image != null)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Besides logging and setting ret to NG, this path forces a collection before
                    // the 500 ms pause and the next attempt.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + ex.Message);
                    ret = EmReturn.NG;
                    DortanexPhotoProUtility.garbageCollect();
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    // Bitmap意外をdisposeするとスレッドセーフとして動作しないことがあるので、
                    // Bitmapクラスにキャストするかどうかの判定をここでは行わない（できない）
                    if (image2 != null)
                    {
                        image2.Dispose();
                    }

                    if (memStream != null)
                    {
                        memStream.Close();
                        memStream = null;
                    }
                    buf = null;
                    memSetBuf = null;
                }
            }

            // This collection runs after the loop ends, whether by success or by three failed
            // attempts. Early returns inside the loop bypass it.
            DortanexPhotoProUtility.garbageCollect();
            //--成功
            return (ret);
        }

        /// <summary>
        /// Returns false in all cases, and its signature fits Image.GetThumbnailImageAbort.
        /// </summary>
        public bool thumbnailCallback()
        {
            return (false);
        }


        /// <summary>
        /// イメージ取得
        /// </summary>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="outputFilePath">Jpeg出力パス</param>
        /// <returns>成功/失敗</returns>
        public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath)
        {
            //入力ファイル
            //入力ファイルからヘッダ部を取得する


            EmReturn ret = EmReturn.OK;


            //今回イメージで使用するファイルハンドルを作る
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // ファイルを読み込みモードで開く
            ret = fileRead.openRead(fileInfo.FileName);
            // Copies the payload of one image entry, byte for byte and without decoding, to
            // outputFilePath. The entry is looked up in fileInfo.Directory rather than in a
            // freshly read directory, and fileRead is used only for the payload read.
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // ファイルのバイトオーダーを入れる
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            //------------------------------------------------
            //読込みバイトオーダーを決める
            //------------------------------------------------
            uint startOffset = 0;
            uint length = 0;
            DirectorySectionEntry selectEntry = null;

            // findFirstIMA2's result is passed to getImageEntry as a 1-based sequence number among
            // IMA2 and IMAG entries.
            int ima2Offset = fileInfo.Directory.findFirstIMA2();
            // When findFirstIMA2 returns -1, the method returns OK and writes no output file.
            if (ima2Offset == -1)
            {
                return ret;
            }
            selectEntry = getImageEntry(fileInfo.Directory, ima2Offset);


            // 画像データを読みだす
            startOffset = selectEntry.Offset + 28 + fileInfo.HeadOffset; //現行はﾌｧｲﾙ先頭にあるので、HeadOffset加算もHeadOffset=0になるだけ
            // Unlike the readers, which read the whole entry Length from offset 28, this subtracts
            // the 28 header bytes when the length allows. For example, Length 1028 copies 1000
            // bytes from Offset + 28, while a Length of 28 or less is used unchanged.
            if (28 < selectEntry.Length)
            {
                length = selectEntry.Length - 28;
            }
            else
            {
                length = selectEntry.Length;
            }


            // The range check uses the same sum as startOffset, and a span outside the file
            // returns NG before anything is written.
            if (!isRangeInFile(fileInfo.FileName, (long)selectEntry.Offset + 28 + fileInfo.HeadOffset, length))
            {
                fileRead.close();
                return EmReturn.NG;
            }
            byte[] buf = new byte[length];


            ret = fileRead.readBytes(startOffset, ref buf);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            fileRead.close();
            FileIOReadWrite FileWrite = new FileIOReadWrite();

            DortanexPhotoProUtility.Log("before openWrite");
            // writeBytes overwrites the openWrite status, so the returned status is the one from
            // the write.
            ret = FileWrite.openWrite(outputFilePath);
            ret = FileWrite.writeBytes(buf);
            FileWrite.close();
            DortanexPhotoProUtility.Log("after close");

            return ret;
        }


        /// <summary>
        /// Image1オフセット＆レンス取得処理
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="directory">ディレクトリ情報</param>
        /// <param name="startOffset">読み込み開始位置</param>
        /// <param name="length">読み込みサイズ</param>
        /// <returns>成功/失敗</returns>
        private EmReturn getImage1OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            // Finds the first IMA2 or IMAG entry, reads a 16-bit header size at entry Offset + 32,
            // and starts the span after it. The span ends one byte before the first CAMF entry.
            // For example, IMA2 at 1000 gives a size word at 1032, a size of 16 starts the span at
            // 1048, and CAMF at 5000 gives a length of 4999 - 1048 = 3951.
            EmReturn ret = EmReturn.OK;

            uint IMAVector = 0;
            ushort HeadSize = 0;

            // IMAOffsetを求める
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    IMAVector = entry.Offset + 32;
                    break;
                }
            }

            HeadSize = 0;
            // With no IMA2 or IMAG entry, IMAVector stays 0 and the size word is read from byte 0
            // of the file.
            ret = fileRead.readValue(IMAVector, ref HeadSize);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            startOffset = IMAVector + HeadSize;

            //CAMFのオフセットを求める
            uint CAMFVec = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "CAMF")
                {
                    CAMFVec = entry.Offset;
                    break;
                }
            }
            //ユーザーDataサイズを求める
            uint SetSize = CAMFVec - 1;

            length = SetSize - startOffset;

            return ret;
        }

        /// <summary>
        /// Image3オフセット＆レンス取得処理
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="directory">ディレクトリ情報</param>
        /// <param name="startOffset">読み込み開始位置</param>
        /// <param name="length">読み込みサイズ</param>
        /// <returns>成功/失敗</returns>
        private EmReturn getImage3OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            // Sets startOffset and length from the third IMA2 or IMAG entry, skipping its 28
            // header bytes in both values. With fewer than three such entries the outputs are left
            // as passed in, and OK is returned in every case.
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (count == 2)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length - 28;
                        break;
                    }
                    count++;
                }
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Image4オフセット＆レンス取得処理
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="directory">ディレクトリ情報</param>
        /// <param name="startOffset">読み込み開始位置</param>
        /// <param name="length">読み込みサイズ</param>
        /// <returns>成功/失敗</returns>
        private EmReturn getImage4OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length)
        {
            // Counts IMA2 entries only, not IMAG, and takes the fourth. length is the full entry
            // Length, not reduced by 28 as in the third-entry version. Missing entries leave the
            // outputs unchanged.
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2")
                {
                    if (count == 3)
                    {
                        startOffset = entry.Offset + 28;
                        length = entry.Length;
                        break;
                    }
                    count++;
                }
            }

            return EmReturn.OK;

        }

        /// <summary>
        /// イメージエントリ取得
        /// </summary>
        /// <param name="directory">ディレクトリ情報</param>
        /// <param name="seqNo">xSeqNo</param>
        /// <returns>ディレクトリセクションエントリ</returns>
        private DirectorySectionEntry getImageEntry(DirectorySection directory, int seqNo)
        {
            // seqNo is 1-based over entries whose Type is IMA2 or IMAG, in directory order, and
            // other types are skipped without counting. For example, entries IMAG, PROP, IMA2,
            // IMA2 with seqNo 3 return the fourth entry, the third image. A seqNo below 1 or above
            // the image count returns null.
            int count = 0;
            foreach (DirectorySectionEntry entry in directory.entry)
            {
                if (entry.Type == "IMA2" || entry.Type == "IMAG")
                {
                    if (count == seqNo - 1)
                    {
                        return entry;
                    }
                    count++;
                }
            }

            return null;
        }

        /// <summary>
        /// カラー取得
        /// </summary>
        /// <param name="fileRead">読み込み用クラス</param>
        /// <param name="version">バージョン情報</param>
        /// <returns>白黒/カラー</returns>
        private EmColor getColor(FileIOReadWrite fileRead, uint version)
        {

            // カラーに関する部分を返す
            long pos;
            // The flag word sits at absolute byte 36 for header versions 0x00040000 and above, and
            // at byte 24 below that. The position is not adjusted for any head offset.
            if (version >= 0x00040000)
            {
                pos = 36;
            }
            else
            {
                pos = 24;
            }
            // seek sets fileRead's current position, and the readValue overload below, which takes
            // no offset, reads from that position.
            fileRead.seek(pos);

            uint bitFlags = 0;
            fileRead.readValue(ref bitFlags);


            uint MONOCHROMEBits = 2;
            // Only the bit with value 2 is tested. For example, flags 0x3 or 0x2 give MONOCHROME,
            // while 0x1 or 0 give COLOR. NON is never returned.
            if (((uint)MONOCHROMEBits & (uint)bitFlags) != 0)
            {
                return EmColor.MONOCHROME;
            }

            return EmColor.COLOR;


        }

        /// <summary>
        /// Reads the color flag word at the same header position as getColor, counted from headOffset.
        /// </summary>
        private EmColor getColorFromHead(FileIOReadWrite fileRead, uint version, long headOffset)
        {
            // For example, headOffset 4096 with version 0x00040000 reads the flag word at 4132,
            // and with version 0x00030000 at 4120.
            long pos = (version >= 0x00040000) ? 36 : 24;
            fileRead.seek(headOffset + pos);

            uint bitFlags = 0;
            fileRead.readValue(ref bitFlags);

            uint MONOCHROMEBits = 2;
            // Same test as getColor: if the bit with value 2 is set the result is MONOCHROME,
            // otherwise COLOR.
            if ((MONOCHROMEBits & bitFlags) != 0)
            {
                return EmColor.MONOCHROME;
            }

            return EmColor.COLOR;
        }

    }
}
