/*
 * Loads the pictures stored in image entries of files whose directory section lists IMA2 or IMAG
 * entries, and turns them into SkiaSharp images at full size or as thumbnails. The four full-image
 * readers share one path: open the file with FileIOReadWrite, set its byte order from
 * ImageFileInfo, parse the directory, decide colour or monochrome with getColor, and pick an entry
 * through getImageEntry. They then read the entry's format, width and height at offsets 12, 16 and
 * 20 and its payload from offset 28, after isRangeInFile approves the range. Format 3 payloads are
 * wrapped into a BMP by makeImageBitMap3, while formats 0x12, 0x19 and 0x1A get an FF D8 start
 * marker when it is missing and are decoded as they are. The X3i readers add
 * ImageFileInfo.HeadOffset to every position, the thumbnail readers retry up to three times on a
 * caller-opened reader, and extractMainImage copies raw entry bytes to a file.
 */
using System;

using System.IO;

using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System.Threading;

namespace Dortanex.PhotoPro.Manager.FileIOManager{
    /// <summary>
    /// X3fIO拡張クラス
    /// </summary>
    public class FileIOX3fImage{

        /// <summary>
        /// 画像データ（カメラ内現像済み画像）の読み込み
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <param name="uiReadFormat"></param>
        public EmReturn readX3fImage(ImageFileInfo fileInfo, ref SKImage image, uint uiReadFormat = 0){
            // res carries the status of each step in turn; on the success path the value finally
            // returned is the status of the height read, because nothing later in the method
            // assigns it.
            EmReturn res = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            // openRead must succeed before any read. The byte order is set right after it and
            // before readDirectorySection, so that every multi-byte header value below is
            // interpreted in the file's own ordering.
            res = fileRead.openRead(fileInfo.FileName);
            if (res != EmReturn.OK){
                return res;
            }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint offset = 0;        // ファイル上のイメージデータの位置
            uint length = 0;        // イメージデータ格納領域のバイト数。

            // The entry is chosen from the directory parsed here, while the IMA 4 count below
            // comes from the separately stored fileInfo.Directory, so two directory objects take
            // part in the choice.
            DirectorySectionEntry targetEntry = null;
            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            // readDirectorySection fills directory with its entries in file order. getImageEntry
            // later counts IMA2 and IMAG entries in that order, so the numbers 1, 3 and 4 used
            // below are positions in this list.
            res = fileIODirectory.readDirectorySection(fileRead, directory);
            if (res != EmReturn.OK){
                return res;
            }

            EmColor color = EmColor.NON; // image.isMonochrome()...
            // color starts as NON, so this condition always holds and getColor always decides;
            // getColor yields only COLOR or MONOCHROME.
            if (color == EmColor.NON){
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // IMA3取得
            bool correction = false;    // IMA3から取得したRAWに対して補正処理が必要か
            bool exist_Ima4 = false;
            bool if_dp2 = false;//if_dp2はfp3のファイルにfp2のイメージが入っている
            // exist_Ima4 is true only when countIma2 returns exactly 4; any other count leaves it
            // false.
            if (fileInfo.Directory.countIma2() == 4){
                exist_Ima4 = true;
            }

            string str_cam = "";
            // str_cam starts empty. If getTagValue leaves it that way, none of the model substring
            // tests below match.
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str_cam);


            // if_dp2 comes from a substring test, so any model string that contains SD14 anywhere
            // sets it.
            if (-1 != str_cam.IndexOf("SD14")){
                if_dp2 = true;
            }

            // 画像格納位置決定(RAW画像)
            if (uiReadFormat == 0x12){
                // RAWパッチコード対応
                if (if_dp2){
                    // When the caller requests format 0x12 the colour result is ignored. An SD14
                    // match takes IMA 4 if four IMA2 entries exist and IMA 3 otherwise, and every
                    // other model takes IMA 1. correction stays false on this path.
                    if (exist_Ima4){
                        targetEntry = getImageEntry(directory, 4);// IMA 4取得
                    }
                    else{// if文追加。(MacからfP2から出力したファイルはIMA 4が無い)
                        targetEntry = getImageEntry(directory, 3);// IMA 3取得
                    }
                }
                else{
                    targetEntry = getImageEntry(directory, 1);// IMA 1取得
                }
            }
            else{
                // Without a raw request the entry follows the colour mode. For example, a colour
                // file whose directory has a third image entry and no SD14 match takes IMA 3 and
                // sets correction, while a colour file without one takes IMA 1.
                switch (color){
                    case EmColor.COLOR:
                        // correction is set whenever the IMA 3 test succeeds for a colour file,
                        // whether IMA 4 or IMA 3 was finally taken.
                        if (directory.findImage3()){
                            if (exist_Ima4 && if_dp2){
                                targetEntry = getImageEntry(directory, 4);// IMA 4取得
                            }
                            else{// if文追加。(MacからfP2から出力したファイルはIMA 4が無い)
                                targetEntry = getImageEntry(directory, 3);// IMA 3取得
                            }
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        // Monochrome prefers IMA 4, then IMA 3 (which sets correction), then IMA
                        // 1. Taking IMA 4 does not set correction.
                        if (directory.findImage4()){
                            targetEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        // Any other colour value falls back to the first image entry.
                        targetEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            // イメージデータ格納先決定
            uint format = 0;
            // Offset 12 inside the entry holds the stored format code, offsets 16 and 20 hold
            // width and height, and the payload begins at 28. Every reader here uses this layout.
            res = fileRead.readValue(targetEntry.Offset + 12, ref format);

            // A nonzero requested format replaces the stored code only for the correction test
            // below. The stored code is read again after the payload and must then equal the
            // request.
            if (uiReadFormat != 0){
                format = uiReadFormat;
            }

            // Correction step: for format 0x12 or 3, only models containing SD14, SD10 or SD9 keep
            // the IMA 3 or IMA 4 choice. Every other model string, including an empty one, is sent
            // back to IMA 1. For example, a colour file with IMA 3 and a model lacking all three
            // substrings ends on entry 1.
            if (correction){
                if ((format == 0x12) || (format == 3)){
                    // The model tag is read again into a cleared string here, so this test does
                    // not rely on the earlier if_dp2 result.
                    str_cam = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str_cam);

                    if ((str_cam.IndexOf("SD14") == -1) && (str_cam.IndexOf("SD10") == -1)
                        && (str_cam.IndexOf("SD9") == -1)){
                        targetEntry = null;
                        targetEntry = getImageEntry(directory, 1);
                    }
                }
            }
            // Timestamped console lines bracket the payload read and the decode, so the two
            // durations can be compared in the console output.
            Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start  fileRead.readBytes");
            // The payload starts 28 bytes past the entry offset, and the whole entry Length is
            // requested from there. isRangeInFile must accept that range against the file's
            // current size before a buffer of that size is allocated.
            offset = targetEntry.Offset + 28;
            length = targetEntry.Length;
            if (!isRangeInFile(fileInfo.FileName, (long)targetEntry.Offset + 28, length)){
                return EmReturn.NG;
            }

            //ファイル読込
            byte[] imageData = new byte[length];
            if (imageData == null){
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName);
            }
            // readBytes fills imageData starting at offset; a failing status is returned as it is.
            res = fileRead.readBytes(offset, ref imageData);
            if (res != EmReturn.OK){
                imageData = null;
                return res;
            }
            Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end  fileRead.readBytes");
            // format is cleared and read again from the file, so the stored code and not the
            // request drives the decoding switch. Width and height are used only by
            // makeImageBitMap3.
            format = 0;
            res = fileRead.readValue(targetEntry.Offset + 12, ref format);
            int width = 0;
            res = fileRead.readValue(targetEntry.Offset + 16, ref width);
            int height = 0;
            res = fileRead.readValue(targetEntry.Offset + 20, ref height);
            // The reader is closed once the header values and payload are in memory; everything
            // after this works on imageData alone.
            fileRead.close();

            // A caller that asked for a specific format gets NOT_IMAGE when the chosen entry
            // stores a different code. For example, a request for 0x12 against an entry whose
            // stored code is 3 stops here.
            if (uiReadFormat != 0){
                if (uiReadFormat != format){
                    res = EmReturn.NOT_IMAGE;
                    imageData = null;
                    return res;
                }
            }

            // memStream stays null for any format other than 3, 18, 25 and 26, and also for format
            // 3 when makeImageBitMap3 returns null.
            System.IO.MemoryStream memStream = null;
            byte[] tmpImageData3 = null;
            byte[] tmpImageData = null;
            try{
                switch (format){
                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。
                    case 3://format: GBMx8bit(BGR)
                        // makeImageBitMap3 prepends a 54-byte BMP header to the rows and reverses
                        // their order, so the decoder can read the result as an ordinary BMP.
                        tmpImageData3 = this.makeImageBitMap3(imageData, width, height);
                        memStream = tmpImageData3 != null ? new MemoryStream(tmpImageData3) : memStream;
                        break;
                    // Decimal 18, 25 and 26 are the same codes as 0x12, 0x19 and 0x1A in the other
                    // readers. Reading imageData[0] and [1] needs at least two bytes; a shorter
                    // payload throws, and the outer catch logs it and passes it to
                    // throwDortanexException.
                    case 18://RAW
                    case 25://JPG
                    case 26://JPG
                        // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                        // この状態だと、Image.FromStreamに失敗する。
                        // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                        // けどね、SOIとJPGの区別はつかないんだよね。・・・先頭1バイト目に固定で付けちまうか。
                        if ((imageData[0] != 0xFF) || (imageData[1] != 0xD8)){
                            // When the first two bytes are not FF D8, a copy two bytes longer is
                            // made with the marker in front and the payload shifted by two. For
                            // example, a 1000-byte payload becomes 1002 bytes.
                            tmpImageData = new byte[imageData.Length + 2];
                            System.Buffer.BlockCopy(imageData, 0, tmpImageData, 2, imageData.Length);
                            tmpImageData[0] = 0xFF;
                            tmpImageData[1] = 0xD8;
                            memStream = new MemoryStream(tmpImageData);
                        }
                        else{
                            // With the marker already present, the stream wraps imageData itself
                            // and no copy is made.
                            memStream = new MemoryStream(imageData);
                        }

                        break;
                    default:
                        break;
                }
                try{
                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ start Image.FromStream(memStream)");
                    // FromEncodedData detects the encoding from the bytes, BMP or JPEG here. An
                    // ArgumentException from it is only logged, and image keeps the value it had
                    // before the call.
                    image = SKImage.FromEncodedData(memStream);
                    // ImageRotationCorrect gets the same stream and the stored format code, and
                    // runs only when FromEncodedData returned without throwing. The ForMac readers
                    // do not make this call.
                    FileIOUtility.ImageRotationCorrect(ref image, memStream, format);
                    Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★   end Image.FromStream(memStream)");
                }
                catch (System.ArgumentException e){
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }

                // The stream is closed and nulled here, so the finally block sees null and skips
                // its own close.
                if (image == null){
                    if (memStream != null){
                        memStream.Close();
                        memStream = null;
                    }
                    imageData = null;
                    tmpImageData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception e){
                // Any other exception is logged and handed, with the file name, to
                // throwDortanexException; the finally block still closes the stream.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName);
            }
            finally{
                // MemoryStreamは成否にかかわらず解放
                if (memStream != null){
                    // finally runs on every exit from the try, including the NG return above.
                    memStream.Close();
                    memStream = null;
                }
                imageData = null;
                tmpImageData3 = null;
                tmpImageData = null;
            }

            return res;
        }

        /// <summary>
        /// Cのreadx3f_image関数相当 Mac用RAW画像読み込み
        /// </summary>
        /// <param name="FileIO"></param>
        /// <param name="image"></param>
        public EmReturn readX3fImageForMac(ImageFileInfo fileInfo, ref SKImage image, uint uiReadFormat = 0){
            // Follows the same selection, read and decode sequence as readX3fImage, with positions
            // counted from the start of the file. It writes no timing lines and does not call
            // ImageRotationCorrect after decoding.
            EmReturn res = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            res = fileRead.openRead(fileInfo.FileName);
            if (res != EmReturn.OK){
                return res;
            }
            // Byte order must be in place before readDirectorySection runs.
            fileRead.byteOrder = fileInfo.x3fByteOrder;


            uint offset = 0;
            uint length = 0;//占拠バイト数
            DirectorySectionEntry targetEntry = null;

            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            // The directory is read without HeadOffset or a file size, the same way readX3fImage
            // reads it, unlike the X3i readers.
            res = fileIODirectory.readDirectorySection(fileRead, directory);

            if (res != EmReturn.OK){
                return res;
            }

            //モノクロ実験的に設定
            EmColor color = EmColor.NON; // image.isMonochrome()...
            if (color == EmColor.NON){
                // getColor is called with its default headOffset of 0, so the flags are read at
                // byte 24 or 36 from the file start.
                color = this.getColor(fileRead, fileInfo.FileHeader.version);
            }

            // IMA3取得
            bool correction = false;    // IMA3から取得したRAWに対して補正処理が必要か	// Addition for SD15
            bool exist_Ima4 = false;
            bool if_dp2 = false;
            // The four-entry test uses fileInfo.Directory, not the directory parsed just above.
            if (fileInfo.Directory.countIma2() == 4){
                exist_Ima4 = true;
            }

            string str_cam = "";
            fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str_cam);
            if (-1 != str_cam.IndexOf("SD14")){
                if_dp2 = true;
            }

            // 画像格納位置決定(RAW画像)
            if (uiReadFormat == 0x12){// RAWパッチコード対応
                // With a raw request only an SD14 match chooses between IMA 4 and IMA 3, and the
                // colour mode is not consulted.
                if (if_dp2){
                    if (exist_Ima4){
                        targetEntry = getImageEntry(directory, 4);// IMA 4取得
                    }
                    else{// if文追加。(MacからfP2から出力したファイルはIMA 4が無い)
                        targetEntry = getImageEntry(directory, 3);// IMA 3取得
                    }
                }
                else{
                    targetEntry = getImageEntry(directory, 1);// IMA 1取得
                }
            }
            else{
                // Colour-mode selection matches readX3fImage, including IMA 4 for SD14 files that
                // have four IMA2 entries.
                switch (color){
                    case EmColor.COLOR:
                        if (directory.findImage3()){
                            if (exist_Ima4 && if_dp2){
                                targetEntry = getImageEntry(directory, 4);// IMA 4取得
                            }
                            else{// if文追加。(MacからfP2から出力したファイルはIMA 4が無い)
                                targetEntry = getImageEntry(directory, 3);// IMA 3取得
                            }
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4()){
                            targetEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        targetEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint format = 0;
            // The stored format code is read at entry offset 12 and then replaced by any nonzero
            // request.
            res = fileRead.readValue(targetEntry.Offset + 12, ref format);

            if (uiReadFormat != 0){
                format = uiReadFormat;
            }

            // Models lacking SD14, SD10 and SD9 fall back to IMA 1 for format 0x12 or 3, as in
            // readX3fImage.
            if (correction){
                if ((format == 0x12) || (format == 3)){
                    str_cam = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str_cam);

                    // fp temporary
                    if ((str_cam.IndexOf("SD14") == -1) && (str_cam.IndexOf("SD10") == -1)
                        && (str_cam.IndexOf("SD9") == -1)){
                        targetEntry = null;
                        targetEntry = getImageEntry(directory, 1);
                    }
                }
            }

            // The payload range, starting 28 bytes into the entry and spanning its Length, is
            // checked against the file size before allocation.
            offset = targetEntry.Offset + 28;
            length = targetEntry.Length;
            if (!isRangeInFile(fileInfo.FileName, (long)targetEntry.Offset + 28, length)){
                return EmReturn.NG;
            }

            byte[] imageData = new byte[length];
            if (imageData == null){
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName);
            }
            // A read failure returns before any header field is read again.
            res = fileRead.readBytes(offset, ref imageData);
            if (res != EmReturn.OK){
                imageData = null;
                return res;
            }


            format = 0;
            // The stored code is reread so that the switch below uses the code actually in the
            // file.
            res = fileRead.readValue(targetEntry.Offset + 12, ref format);

            int width = 0;
            res = fileRead.readValue(targetEntry.Offset + 16, ref width);

            int height = 0;
            res = fileRead.readValue(targetEntry.Offset + 20, ref height);

            // Closed before decoding; only the in-memory copy is used afterwards.
            fileRead.close();

            if (uiReadFormat != 0){
                // A mismatch between the requested and stored format ends here with NOT_IMAGE.
                if (uiReadFormat != format){
                    res = EmReturn.NOT_IMAGE;
                    imageData = null;
                    return res;
                }
            }

            System.IO.MemoryStream memStream = null;
            byte[] tmpImageData3 = null;
            byte[] tmpImageData = null;
            try{
                // Format 3 becomes a BMP, and the three JPEG-style codes get a start marker when
                // it is missing; other codes leave memStream null.
                switch (format){
                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。			
                    case 3:
                        tmpImageData3 = this.makeImageBitMap3(imageData, width, height);
                        memStream = tmpImageData3 != null ? new MemoryStream(tmpImageData3) : memStream;
                        break;

                    case 0x12:
                    case 0x19:
                    case 0x1A:
                        {
                            // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                            // この状態だと、Image.FromStreamに失敗する。
                            // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                            // けどね、SOIとJPGの区別はつかないんだよね。・・・先頭1バイト目に固定で付けちまうか。
                            if ((imageData[0] != 0xFF) || (imageData[1] != 0xD8))
                            {
                                // The two-byte FF D8 prefix is added in a copy two bytes longer
                                // than the payload.
                                tmpImageData = new byte[imageData.Length + 2];
                                System.Buffer.BlockCopy(imageData, 0, tmpImageData, 2, imageData.Length);
                                tmpImageData[0] = 0xFF;
                                tmpImageData[1] = 0xD8;
                                memStream = new MemoryStream(tmpImageData);
                            }
                            else
                            {
                                memStream = new MemoryStream(imageData);
                            }
                        }
                        break;
                    default:
                        break;
                }
                try{
                    // Decoding is the last step in this variant; no rotation correction follows.
                    image = SKImage.FromEncodedData(memStream);
                }
                catch (System.ArgumentException e){
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }

                // A null result closes the stream and returns NG.
                if (image == null){
                    if (memStream != null){
                        memStream.Close();
                        memStream = null;
                    }
                    imageData = null;
                    tmpImageData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception e){
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName);
            }
            finally{
                // The stream is closed here on every exit from the try.
                if (memStream != null){
                    memStream.Close();
                    memStream = null;
                }
                imageData = null;
                tmpImageData3 = null;
                tmpImageData = null;
            }

            return res;
        }

        /// <summary>
        /// Cのreadx3f_image関数相当 Mac用RAW画像読み込み（IMAGE from X3I）
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <param name="uiReadFormat">RAWパッチコード対応のための追加引数</param>
        public EmReturn readX3fImageFromX3i(ImageFileInfo fileInfo, ref SKImage image, uint uiReadFormat = 0){
            // Reads the same kind of entry as readX3fImage, but from a structure that starts at
            // fileInfo.HeadOffset inside the file. The directory, colour flags, header fields and
            // payload are all positioned relative to that offset. For example, HeadOffset 0x1000
            // with an entry at 0x200 puts the format code at 0x120C and the payload at 0x121C.
            EmReturn res = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            res = fileRead.openRead(fileInfo.FileName);
            if (res != EmReturn.OK){
                return res;
            }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint offset = 0;
            uint length = 0;//占拠バイト数
            DirectorySectionEntry targetEntry = null;

            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            // Unlike readX3fImage, HeadOffset and fileInfo.fileSize are passed to
            // readDirectorySection.
            res = fileIODirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
            if (res != EmReturn.OK){
                return res;
            }

            //モノクロ実験的に設定
            EmColor color = EmColor.NON; // image.isMonochrome()...
            if (color == EmColor.NON){
                // getColor adds HeadOffset to its 24 or 36 byte position.
                color = this.getColor(fileRead, fileInfo.FileHeader.version, fileInfo.HeadOffset);
            }

            // IMA3取得
            bool correction = false;    // IMA3から取得したRAWに対して補正処理が必要か	// Addition for SD15

            // 画像格納位置決定(RAW画像)
            if (uiReadFormat == 0x12){// RAWパッチコード対応
                // For a raw request an SD14 model takes IMA 3 and any other model takes IMA 1.
                // This reader makes no IMA 4 test, so if_dp2 and exist_Ima4 do not appear here.
                string str = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str);
                if (-1 != str.IndexOf("SD14")){
                    targetEntry = getImageEntry(directory, 3);
                }
                else{
                    targetEntry = getImageEntry(directory, 1);
                }
            }
            else{
                // Colour files take IMA 3 whenever it exists and never IMA 4; monochrome files
                // keep the IMA 4, IMA 3, IMA 1 order of preference.
                switch (color){
                    case EmColor.COLOR:
                        if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4()){
                            targetEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        targetEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint format = 0;
            // The format code is read at HeadOffset plus entry offset plus 12.
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 12, ref format);

            //RAWパッチ対応のためCのreadx3f_imageからこの行を引っ張ってきました
            if (uiReadFormat != 0){
                format = uiReadFormat;
            }

            // The same model-based fallback to IMA 1 as in the other readers applies for format
            // 0x12 or 3.
            if (correction){
                if ((format == 0x12) || (format == 3)){
                    string str = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str);

                    // fp temporary
                    if ((str.IndexOf("SD14") == -1) && (str.IndexOf("SD10") == -1)
                        && (str.IndexOf("SD9") == -1)){
                        targetEntry = null;
                        targetEntry = getImageEntry(directory, 1);
                    }
                }
            }

            // offset is summed in uint, while isRangeInFile receives the same sum computed in long
            // because its first operand is cast.
            offset = fileInfo.HeadOffset + targetEntry.Offset + 28;
            length = targetEntry.Length;
            if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + targetEntry.Offset + 28, length)){
                return EmReturn.NG;
            }

            byte[] imageData = new byte[length];
            if (imageData == null){
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName);
            }
            // The payload is read from the HeadOffset-relative position computed above.
            res = fileRead.readBytes(offset, ref imageData);
            if (res != EmReturn.OK){
                imageData = null;
                return res;
            }


            format = 0;
            // Format, width and height are reread, all relative to HeadOffset.
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 12, ref format);

            int width = 0;
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 16, ref width);

            int height = 0;
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 20, ref height);

            fileRead.close();

            // A request that differs from the stored code returns NOT_IMAGE.
            if (uiReadFormat != 0){
                if (uiReadFormat != format){
                    res = EmReturn.NOT_IMAGE;
                    imageData = null;
                    return res;
                }
            }

            System.IO.MemoryStream memStream = null;
            byte[] tmpImageData3 = null;
            byte[] tmpImageData = null;
            try{
                // Decoding preparation is the same as in readX3fImage.
                switch (format){
                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。			
                    case 3:
                        tmpImageData3 = this.makeImageBitMap3(imageData, width, height);
                        memStream = tmpImageData3 != null ? new MemoryStream(tmpImageData3) : memStream;
                        break;
                    case 0x12:
                    case 0x19:
                    case 0x1A:
                        // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                        // この状態だと、Image.FromStreamに失敗する。
                        // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                        // けどね、SOIとJPGの区別はつかないんだよね。・・・先頭1バイト目に固定で付けちまうか。
                        if ((imageData[0] != 0xFF) || (imageData[1] != 0xD8)){
                            // Marker prefix, as in the other readers.
                            tmpImageData = new byte[imageData.Length + 2];
                            System.Buffer.BlockCopy(imageData, 0, tmpImageData, 2, imageData.Length);
                            tmpImageData[0] = 0xFF;
                            tmpImageData[1] = 0xD8;
                            memStream = new MemoryStream(tmpImageData);
                        }
                        else{
                            memStream = new MemoryStream(imageData);
                        }
                        break;
                    default:
                        break;
                }
                try{
                    image = SKImage.FromEncodedData(memStream);
                    // This reader applies rotation correction after decoding, like readX3fImage.
                    FileIOUtility.ImageRotationCorrect(ref image, memStream, format);
                }
                catch (System.ArgumentException e){
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }

                // A null image returns NG after closing the stream.
                if (image == null){
                    if (memStream != null){
                        memStream.Close();
                        memStream = null;
                    }
                    imageData = null;
                    tmpImageData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception e){
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName);
            }
            finally{
                // The finally block closes the stream on every exit.
                if (memStream != null){
                    memStream.Close();
                    memStream = null;
                }
                imageData = null;
                tmpImageData3 = null;
                tmpImageData = null;
            }
            return res;
        }

        /// <summary>
        /// Cのreadx3f_image関数相当 Mac用RAW画像読み込み（IMAGE from X3I）
        /// </summary>
        /// <param name="FileIO"></param>
        /// <param name="image"></param>
        public EmReturn readX3fImageFromX3iForMac(ImageFileInfo fileInfo, ref SKImage image, uint uiReadFormat = 0){
            // Uses HeadOffset-relative reading as in readX3fImageFromX3i, and leaves out rotation
            // correction after decoding.
            EmReturn res = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();
            res = fileRead.openRead(fileInfo.FileName);
            if (res != EmReturn.OK){
                return res;
            }
            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint offset = 0;
            uint length = 0;//占拠バイト数
            DirectorySectionEntry targetEntry = null;

            DirectorySection directory = new DirectorySection();
            FileIODirectorySection fileIODirectory = new FileIODirectorySection();
            // The directory is located with HeadOffset and fileInfo.fileSize.
            res = fileIODirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
            if (res != EmReturn.OK){
                return res;
            }

            //モノクロ実験的に設定
            EmColor color = EmColor.NON; // image.isMonochrome()...
            if (color == EmColor.NON){
                // The colour flags are read relative to HeadOffset.
                color = this.getColor(fileRead, fileInfo.FileHeader.version, fileInfo.HeadOffset);
            }

            bool correction = false;    // IMA3から取得したRAWに対して補正処理が必要か	// Addition for SD15

            // 画像格納位置決定(RAW画像)
            if (uiReadFormat == 0x12){// RAWパッチコード対応
                // For a raw request, an SD14 model takes IMA 3 and any other model takes IMA 1.
                string str = "";
                fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str);
                if (-1 != str.IndexOf("SD14")){
                    targetEntry = getImageEntry(directory, 3);
                }
                else{
                    targetEntry = getImageEntry(directory, 1);
                }
            }
            else{
                // Colour files never take IMA 4 in this reader.
                switch (color){
                    case EmColor.COLOR:
                        if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    case EmColor.MONOCHROME:
                        if (directory.findImage4()){
                            targetEntry = getImageEntry(directory, 4);
                        }
                        else if (directory.findImage3()){
                            targetEntry = getImageEntry(directory, 3);
                            correction = true;
                        }
                        else{
                            targetEntry = getImageEntry(directory, 1);
                        }
                        break;
                    default:
                        targetEntry = getImageEntry(directory, 1);
                        break;
                }
            }

            uint format = 0;
            // The stored format code comes from HeadOffset plus entry offset plus 12.
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 12, ref format);

            //RAWパッチ対応のためCのreadx3f_imageからこの行を引っ張ってきました
            if (uiReadFormat != 0){
                format = uiReadFormat;
            }

            if (correction){
                // The model check can send a corrected choice back to IMA 1.
                if ((format == 0x12) || (format == 3)){
                    string str = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str);

                    // fp temporary
                    if ((str.IndexOf("SD14") == -1) && (str.IndexOf("SD10") == -1)
                        && (str.IndexOf("SD9") == -1)){
                        targetEntry = null;
                        targetEntry = getImageEntry(directory, 1);
                    }
                }
            }

            // The payload starts at HeadOffset plus entry offset plus 28, and the range is checked
            // before the buffer is allocated.
            offset = fileInfo.HeadOffset + targetEntry.Offset + 28;
            length = targetEntry.Length;
            if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + targetEntry.Offset + 28, length)){
                return EmReturn.NG;
            }

            byte[] imageData = new byte[length];
            if (imageData == null){
                DortanexPhotoProUtility.Log("new byte[" + length.ToString() + "] failed. throw OutOfMemoryException", false);
                DortanexPhotoProException.throwDortanexException(new OutOfMemoryException(), fileInfo.FileName);
            }
            // Any failed read returns its status.
            res = fileRead.readBytes(offset, ref imageData);
            if (res != EmReturn.OK){
                imageData = null;
                return res;
            }


            format = 0;
            // Header fields are reread after the payload.
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 12, ref format);

            int width = 0;
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 16, ref width);

            int height = 0;
            res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 20, ref height);

            fileRead.close();

            // The NOT_IMAGE check applies to requested formats.
            if (uiReadFormat != 0){
                if (uiReadFormat != format){
                    res = EmReturn.NOT_IMAGE;
                    imageData = null;
                    return res;
                }
            }

            System.IO.MemoryStream memStream = null;
            byte[] tmpImageData3 = null;
            byte[] tmpImageData = null;
            try{
                // Format 3 is wrapped as a BMP, and the JPEG-style codes are checked for the start
                // marker.
                switch (format){
                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。			
                    case 3:
                        tmpImageData3 = this.makeImageBitMap3(imageData, width, height);
                        memStream = tmpImageData3 != null ? new MemoryStream(tmpImageData3) : memStream;
                        break;
                    case 0x12:
                    case 0x19:
                    case 0x1A:
                        // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                        // この状態だと、Image.FromStreamに失敗する。
                        // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                        // けどね、SOIとJPGの区別はつかないんだよね。・・・先頭1バイト目に固定で付けちまうか。
                        if ((imageData[0] != 0xFF) || (imageData[1] != 0xD8)){
                            // The prefixed copy is two bytes longer than the payload.
                            tmpImageData = new byte[imageData.Length + 2];
                            System.Buffer.BlockCopy(imageData, 0, tmpImageData, 2, imageData.Length);
                            tmpImageData[0] = 0xFF;
                            tmpImageData[1] = 0xD8;
                            memStream = new MemoryStream(tmpImageData);
                        }
                        else{
                            memStream = new MemoryStream(imageData);
                        }
                        break;
                    default:
                        break;
                }
                try{
                    // Decoding is not followed by rotation correction here.
                    image = SKImage.FromEncodedData(memStream);
                }
                catch (System.ArgumentException e){
                    DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                }

                // A null image returns NG.
                if (image == null) {
                    if (memStream != null) {
                        memStream.Close();
                        memStream = null;
                    }
                    imageData = null;
                    tmpImageData = null;
                    return EmReturn.NG;
                }
            }
            catch (Exception e){
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                DortanexPhotoProException.throwDortanexException(e, fileInfo.FileName);
            }
            finally{
                // The finally block closes the stream.
                if (memStream != null){
                    memStream.Close();
                    memStream = null;
                }
                imageData = null;
                tmpImageData3 = null;
                tmpImageData = null;
            }
            return res;
        }

        /// <summary>
        /// FP4より取得するGBRのイメージ（GBMx8bit(BGR)）に画像ヘッダを付加したByte配列を返す
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private byte[] makeImageBitMap3(byte[] buf, int width, int height){
            // Builds a complete BMP file in memory: a 14-byte file header, a 40-byte info header
            // and height rows of rowBoundary bytes each. Returns null when width or height is not
            // positive, or when buf holds fewer than padded-row times height bytes. That size is
            // computed in long, so large dimensions do not overflow the check.
            int bufferLength = 0;
            if (width <= 0 || height <= 0
                || ((long)width * 3 + 3) / 4 * 4 * height > buf.Length){
                return null;
            }
            //bitmapは4byte境界
            int rowBoundary = width * 24 / 8;
            // Each row takes width * 3 bytes rounded up to a multiple of 4. For example, width 5
            // gives 15, and 15 % 4 = 3, so rowBoundary becomes (3 + 1) * 4 = 16; width 4 gives 12,
            // which stays as it is.
            if (rowBoundary % 4 != 0){
                rowBoundary = (rowBoundary / 4 + 1) * 4;
            }

            //buffer確保
            byte[] bmi_header = new byte[14];
            byte[] bi_header = new byte[40];
            int headerSize = bmi_header.Length + bi_header.Length;
            // For example, width 5 and height 2 give 54 + 16 * 2 = 86 bytes in total.
            bufferLength = headerSize +  rowBoundary * height;

            byte[] returnBuff = new byte[bufferLength];

            // The first two bytes are the ASCII signature BM. Byte 10 holds 0x36 = 54, the offset
            // where pixel data starts, which equals the two header sizes combined.
            bmi_header[0] = 0x42;
            bmi_header[1] = 0x4D;
            bmi_header[10] = 0x36;

            // 書き込むデータ
            byte[] wbuf = BitConverter.GetBytes(bufferLength);
            // Bytes 2 to 5 get the total file size. BitConverter uses the machine's byte order,
            // which matches the little-endian BMP layout only on little-endian hosts.
            for (int i = 0; i < 4; i++){
                bmi_header[i + 2] = wbuf[i];
            }
            // ヘッダサイズ: bitmapヘッダサイズは40byte固定
            // 1：plane
            // 24:色ビット数 ⇛ 16進数変換すると18となる
            wbuf = BitConverter.GetBytes(width);
            byte[] hbuf = BitConverter.GetBytes(height);
            // biSize is 40 (0x28), width sits at bytes 4 to 7 and height at 8 to 11. A positive
            // height marks a bottom-up BMP, which is why the rows are written in reverse order
            // below.
            bi_header[0] = 0x28;//biSize
            for (int i = 0; i < 4; i++){
                bi_header[i + 4] = wbuf[i];
                bi_header[i + 8] = hbuf[i];
            }
            // One plane is set at byte 12 and 24 bits per pixel at byte 14. Compression and the
            // remaining fields stay zero, which means uncompressed data.
            bi_header[12] = 1;
            bi_header[14] = 0x18;


            // The headers go first into returnBuff, and the pixel block is copied after them at
            // offset 54.
            System.Buffer.BlockCopy(bmi_header, 0, returnBuff, 0, bmi_header.Length);
            System.Buffer.BlockCopy(bi_header, 0, returnBuff, bmi_header.Length, bi_header.Length);
            byte[] tmpData;

            //tmpDataの初期化は0が望ましい

            tmpData = new byte[rowBoundary * height];

            // The source is expected to use the same padded row stride as the output.
            if (buf.Length >= rowBoundary * height){
                // ピクセル配置(画像の上下ひっくり返るのでピクセル配置も'上下反転'しなきゃならんよ)
                for (int row = 0; row < height; row++){
                    // 横1列の先頭位置
                    int pos = row * rowBoundary;
                    // 上下反転しているので、コピー先は下から配置してゆく
                    int inv_pos = (rowBoundary * height) - (rowBoundary * row) - rowBoundary;

                    // Source row r, read from r * rowBoundary, is written at (height - 1 - r) *
                    // rowBoundary; with height 3 and rowBoundary 16, row 0 lands at 32 and row 2
                    // at 0. The inner loop walks rowBoundary / 3 three-byte groups, which can
                    // include padding bytes, and swaps the first and third byte of each group.
                    for (int col = 0; col < (rowBoundary / 3); col++){
                        // BGR→RGBの入れ替わりをここでやっちゃう
                        tmpData[inv_pos + (col * 3)] = buf[pos + (col * 3) + 2];
                        // The middle byte of each group keeps its place.
                        tmpData[inv_pos + (col * 3) + 1] = buf[pos + (col * 3) + 1];
                        tmpData[inv_pos + (col * 3) + 2] = buf[pos + (col * 3)];
                    }
                }

                // Pixel data is appended after the 54 header bytes.
                System.Buffer.BlockCopy(tmpData, 0, returnBuff, bmi_header.Length + bi_header.Length, tmpData.Length);
            }
            else{
                returnBuff = null;
            }
            // Callers wrap a non-null result in a MemoryStream; a null result leaves their stream
            // unset.
            return returnBuff;
        }

        /// <summary>
        /// サムネイル画像取得(IMA1・THM7)
        /// </summary>
        /// <param name="FileIO"></param>
        /// <param name="image"></param>
        /// <param name="fileInfo"></param>
        public EmReturn readX3fThumbnail(FileIOReadWrite fileRead, EmColor color, ref SKImage image, ImageFileInfo fileInfo){
            // Produces a thumbnail in up to three attempts on a reader the caller has already
            // opened. Each attempt rereads the version and the directory, picks an entry as
            // readX3fImage does without a raw request, and then either decodes the entry payload
            // or, for a raw IMA 1 entry, the embedded JPEG located by tags. The decoded picture is
            // resized to a size derived from 160 and written to image.
            EmReturn res = EmReturn.OK;
            byte[] b_bfr = null;
            byte[] biHeaderSrc = null;
            System.IO.MemoryStream memStream = null;
            SKImage thumb = null;
            // unalloc records that IMA 1 was picked because no preferred entry exists; together
            // with format 0x12 it skips reading the entry payload. It is declared outside the
            // loop, so a value set in one attempt stays set in the next.
            bool unalloc = false;

            // A directory or read error returns at once. An exception or a null resize result
            // moves on to the next attempt.
            for (int i = 0; i < 3; i++){
                try{
                    uint version = 0;
                    // The version is the 32-bit value at file offset 4. It decides getColor's flag
                    // position and the re-encode step further down.
                    res = fileRead.readValue(4, ref version);
                    if (res != EmReturn.OK){
                        return res;
                    }

                    DirectorySection directory = new DirectorySection();
                    FileIODirectorySection fileIODirectory = new FileIODirectorySection();
                    // The directory is parsed without HeadOffset, from the start of the file.
                    res = fileIODirectory.readDirectorySection(fileRead, directory);

                    if (res != EmReturn.OK){
                        return res;
                    }

                    bool correction = false;
                    bool if_dp2 = false;
                    // Here correction only records that four IMA2 entries exist. It feeds the IMA
                    // 4 choice and has no fallback role as it does in the full-image readers.
                    if (fileInfo.Directory.countIma2() == 4){
                        correction = true;
                    }

                    string str = "";
                    fileInfo.getTagValue(EmTagID.TAG_PROP_CAMMODEL, ref str);
                    // Any model string containing SD14 enables the IMA 4 choice.
                    if (-1 != str.IndexOf("SD14")){
                        if_dp2 = true;
                    }



                    uint offset = 0;
                    uint length = 0;
                    DirectorySectionEntry targetEntry = null;

                    EmColor emColor = color;
                    // A colour passed in by the caller other than NON is used as it is; NON asks
                    // getColor.
                    if (emColor == EmColor.NON){
                        emColor = this.getColor(fileRead, version);
                    }
                    switch (emColor){
                        case EmColor.COLOR:
                            // Colour files take IMA 4 when both four IMA2 entries and an SD14
                            // model are present, IMA 3 otherwise, and IMA 1 when no third entry
                            // exists.
                            if (directory.findImage3()){
                                if (correction && if_dp2){
                                    targetEntry = getImageEntry(directory, 4);// IMA 4取得
                                }
                                else{// if文追加。(MacからfP2から出力したファイルはIMA 4が無い)
                                    targetEntry = getImageEntry(directory, 3);// IMA 3取得
                                }
                            }
                            else{
                                targetEntry = getImageEntry(directory, 1);
                                // IMA 1 is read into b_bfr only when it is not RAW. For RAW format
                                // the JPEG that the tags point to is used instead.
                                unalloc = true;
                            }
                            break;
                        case EmColor.MONOCHROME:
                            // Monochrome files take IMA 4, IMA 3 or IMA 1, and only the last sets
                            // unalloc.
                            if (directory.findImage4()){
                                targetEntry = getImageEntry(directory, 4);
                            }
                            else if (directory.findImage3()){
                                targetEntry = getImageEntry(directory, 3);
                            }
                            else{
                                targetEntry = getImageEntry(directory, 1);
                                unalloc = true;
                            }
                            break;
                        default:
                            // Any other colour value takes IMA 1 and sets unalloc.
                            targetEntry = getImageEntry(directory, 1);
                            unalloc = true;
                            break;
                    }

                    uint format = 0;
                    int width = 0;
                    int height = 0;
                    // The format code is read first, because it decides whether the entry payload
                    // is needed at all.
                    res = fileRead.readValue(targetEntry.Offset + 12, ref format);
                    if (res != EmReturn.OK){
                        return res;
                    }
                    // Payload, width and height are read in every case except a raw IMA 1 entry.
                    // In that case b_bfr stays null and width and height stay 0, and the JPEG
                    // branch below supplies the picture.
                    if (!unalloc || format != 0x12){
                        offset = targetEntry.Offset + 28;
                        length = targetEntry.Length;
                        // The payload range is checked against the file size before allocation.
                        if (!isRangeInFile(fileInfo.FileName, (long)targetEntry.Offset + 28, length)){
                            return EmReturn.NG;
                        }

                        b_bfr = new byte[length];

                        if (b_bfr == null){
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")", false);
                            return EmReturn.NG;
                        }
                        res = fileRead.readBytes(offset, ref b_bfr);
                        if (res != EmReturn.OK){
                            return res;
                        }
                        res = fileRead.readValue(targetEntry.Offset + 16, ref width);
                        if (res != EmReturn.OK){
                            return res;
                        }

                        res = fileRead.readValue(targetEntry.Offset + 20, ref height);
                        if (res != EmReturn.OK){
                            return res;
                        }

                        // fileRead is closed after reading, so the reader the caller passed in is
                        // closed when this method returns from here on.
                        fileRead.close();
                    }

                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。			
                    switch (format){
                        // Format 3 becomes a BMP stream; a null result from makeImageBitMap3
                        // leaves memStream as it was.
                        case 3:// GBMx8bit(BGR)
                            byte[] biHeader = this.makeImageBitMap3(b_bfr, width, height);
                            memStream = biHeader != null ? new MemoryStream(biHeader) : memStream;
                            biHeader = null;
                            break;
                        case 0x12://unsignedInt8 RAW
                        case 0x19:
                        case 0x1A:
                            // For a raw entry reached through IMA 1, the JPEG offset and length
                            // tags locate the thumbnail, read from entry offset + jpegOffset + 40
                            // (the 28-byte entry header plus 12). For example, an entry at 0x100
                            // with jpegOffset 0x20 is read from 0x148.
                            if ((format == 0x12) && unalloc){
                                // 埋め込みJPEGサムネイルを読み込む
                                uint jpegOffset = 0;
                                uint jpegLength = 0;
                                res = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref jpegOffset);
                                res = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref jpegLength);
                                if (!isRangeInFile(fileInfo.FileName, (long)targetEntry.Offset + jpegOffset + 28 + 12, jpegLength)){
                                    return EmReturn.NG;
                                }
                                byte[] jpegData = new byte[jpegLength];
                                // The reader is closed whether or not this read succeeded, and a
                                // failure status is returned.
                                res = fileRead.readBytes(targetEntry.Offset + jpegOffset + 28 + 12, ref jpegData);
                                fileRead.close();
                                if (res != EmReturn.OK){
                                    return res;
                                }
                                memStream = new MemoryStream(jpegData);
                                // The JPEG is decoded, copied through an SKBitmap into image, and
                                // this path skips resizing. thumb itself is disposed in the
                                // finally block.
                                thumb = SKImage.FromEncodedData(memStream);
                                jpegData = null;
                                DortanexPhotoProUtility.garbageCollect();
                                SKBitmap thumbBitmap = SKBitmap.FromImage(thumb);
                                image = SKImage.FromBitmap(thumbBitmap);
                                break;
                            }
                            // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                            // この状態だと、Image.FromStreamに失敗する。
                            // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                            // SOIとJPGの区別はつかないけど、JPGなのにSOIが無いのは対象外なので先頭1バイト目を証拠に今のところOKとする
                            if ((b_bfr[0] != 0xFF) || (b_bfr[1] != 0xD8)){
                                // When the first two bytes are not FF D8, a copy two bytes longer
                                // is made with the marker in front.
                                biHeaderSrc = new byte[b_bfr.Length + 2];
                                if (biHeaderSrc == null){
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                    b_bfr = null;
                                    return EmReturn.NG;
                                }
                                System.Buffer.BlockCopy(b_bfr, 0, biHeaderSrc, 2, b_bfr.Length);
                                biHeaderSrc[0] = 0xFF;
                                biHeaderSrc[1] = 0xD8;
                                memStream = new MemoryStream(biHeaderSrc);
                            }
                            else{
                                // b_bfr is dropped right after this, but memStream still refers to
                                // the same array.
                                memStream = new MemoryStream(b_bfr);
                            }

                            b_bfr = null;
                            biHeaderSrc = null;
                            break;
                        default:
                            break;
                    }
                    // After the JPEG path, a non-null image ends the method with the status of the
                    // JPEG read, and the finally block still runs.
                    if (unalloc){
                        if (image != null){
                            return res;
                        }
                    }

                    // Files with version 0x00020002 and an entry wider than 221 pixels are decoded
                    // and re-encoded as quality-100 JPEG before thumbnailing; the old stream is
                    // closed and replaced.
                    if ((version == 0x00020002) && (width > 221)){
                        SKImage imageK = SKImage.FromEncodedData(memStream);
                        memStream.Close();
                        memStream = new MemoryStream(SKBitmap.FromImage(imageK).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
                    }
                    int width_t = 0;
                    int height_t = 0;
                    // calculationThumbnailImageRatio takes 160 and the source size and fills
                    // width_t and height_t, which resizeImage then uses.
                    FileIOUtility.calculationThumbnailImageRatio(160, width, height, ref width_t, ref height_t, true);
                    try{
                        // An ArgumentException from decoding is only logged and leaves thumb null.
                        thumb = SKImage.FromEncodedData(memStream);
                    }
                    catch (System.ArgumentException e){
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                    }

                    // A decode failure returns NG at once instead of trying again.
                    if (thumb == null){
                        if (memStream != null){
                            memStream.Close();
                            memStream = null;
                        }
                        b_bfr = null;
                        biHeaderSrc = null;
                        return EmReturn.NG;
                    }
                    // resizeImage writes into image; a null result starts the next attempt.
                    FileIOUtility.resizeImage(thumb, width_t, height_t, ref image);
                    if (image == null){
                        continue;
                    }
                    break;

                }
                catch (Exception e){
                    // An exception sets NG and waits 500 ms before the next attempt, so three
                    // failing attempts return NG.
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + e.Message, false);
                    res = EmReturn.NG;
                    Thread.Sleep(500);
                    continue;
                }
                finally{
                    // thumb is disposed and the stream closed after every attempt, whether it
                    // returned, continued or broke out of the loop.
                    if (thumb != null){
                        // メモリリーク対応
                        thumb.Dispose();
                    }
                    if (memStream != null){
                        memStream.Close();
                        memStream = null;
                    }
                    b_bfr = null;
                    biHeaderSrc = null;
                }
            }
            // Returns the status left by the last attempt that ran.
            return res;
        }

        /// <summary>
        /// MacサムネイルのIMA3画像取得(IMA1・THM7)
        /// </summary>
        /// <param name="FileIO"></param>
        /// <param name="image"></param>
        /// <param name="fileInfo"></param>
        public EmReturn readX3fFrameThumbnail(FileIOReadWrite fileRead, EmColor color, ref SKImage image, ImageFileInfo fileInfo){
            // Uses the same three-attempt thumbnail flow as readX3fThumbnail, for a structure that
            // starts at fileInfo.HeadOffset: the directory, header fields, payload and embedded
            // JPEG positions all add HeadOffset. Colour files take IMA 3 when present and never
            // IMA 4, and garbage collection is requested around decoding and after the loop.
            EmReturn res = EmReturn.OK;
            byte[] b_bfr = null;
            byte[] biHeaderSrc = null;
            System.IO.MemoryStream memStream = null;
            SKImage thumb = null;
            bool unalloc = false;

            for (int i = 0; i < 3; i++){
                try{
                    uint version = 0;
                    // The version field is read relative to the embedded header at HeadOffset.
                    // getColor reads offsets 24 or 36 relative to HeadOffset as well.
                    res = fileRead.readValue(4 + fileInfo.HeadOffset, ref version);// 付け足し
                    if (res != EmReturn.OK){
                        return res;
                    }

                    DirectorySection directory = new DirectorySection();
                    FileIODirectorySection fileIODirectory = new FileIODirectorySection();
                    // The directory is located with HeadOffset and fileInfo.fileSize.
                    res = fileIODirectory.readDirectorySection(fileRead, directory, fileInfo.HeadOffset, fileInfo.fileSize);
                    if (res != EmReturn.OK){
                        return res;
                    }

                    uint offset = 0;
                    uint length = 0;
                    DirectorySectionEntry targetEntry = null;

                    EmColor emColor = color;

                    if (emColor == EmColor.NON){
                        // The colour flags are read relative to HeadOffset.
                        emColor = this.getColor(fileRead, version, fileInfo.HeadOffset);
                    }

                    // There is no four-entry or model test here; colour files choose only between
                    // IMA 3 and IMA 1.
                    switch (emColor){
                        case EmColor.COLOR:
                            if (directory.findImage3()){
                                targetEntry = getImageEntry(directory, 3);
                            }
                            else{
                                targetEntry = getImageEntry(directory, 1);
                                unalloc = true;
                            }
                            break;
                        case EmColor.MONOCHROME:
                            if (directory.findImage4()){
                                targetEntry = getImageEntry(directory, 4);
                            }
                            else if (directory.findImage3()){
                                targetEntry = getImageEntry(directory, 3);
                            }
                            else{
                                targetEntry = getImageEntry(directory, 1);
                                unalloc = true;
                            }
                            break;
                        default:
                            targetEntry = getImageEntry(directory, 1);
                            unalloc = true;
                            break;
                    }

                    uint format = 0;
                    // The format code is read at HeadOffset plus entry offset plus 12.
                    res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 12, ref format);
                    if (res != EmReturn.OK){
                        return res;
                    }

                    int width = 0;
                    int height = 0;
                    // A raw IMA 1 entry skips the payload read, leaving width, height and b_bfr
                    // unset.
                    if (!unalloc || format != 0x12){
                        offset = fileInfo.HeadOffset + targetEntry.Offset + 28;
                        length = targetEntry.Length;
                        // The range check includes HeadOffset.
                        if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + targetEntry.Offset + 28, length)){
                            return EmReturn.NG;
                        }

                        b_bfr = new byte[length];

                        if (b_bfr == null){
                            DortanexPhotoProUtility.Log("Could not alloc buf(size:" + length.ToString() + ")", false);
                            return EmReturn.NG;
                        }

                        res = fileRead.readBytes((long)offset, ref b_bfr);
                        if (res != EmReturn.OK){
                            return res;
                        }

                        res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 16, ref width);
                        if (res != EmReturn.OK){
                            return res;
                        }

                        res = fileRead.readValue(fileInfo.HeadOffset + targetEntry.Offset + 20, ref height);
                        if (res != EmReturn.OK){
                            return res;
                        }

                        // The caller's reader is closed after its values have been read.
                        fileRead.close();
                    }

                    // Footprintから転送されてくる1個目のデータはGBMx8bit(BGR)。
                    // GBMx8bit(BGR)に、14byteのBitmapのヘッダを付加する。		
                    switch (format){
                        case 3:
                            byte[] biHeader = this.makeImageBitMap3(b_bfr, width, height);
                            memStream = biHeader != null ? new MemoryStream(biHeader) : memStream;
                            biHeader = null;
                            break;
                        case 0x12:
                        case 0x19:
                        case 0x1A:
                            // The embedded JPEG is read at HeadOffset + entry offset + jpegOffset
                            // + 40. For example, HeadOffset 0x1000, an entry at 0x100 and
                            // jpegOffset 0x20 give 0x1148.
                            if ((format == 0x12) && unalloc){
                                // 埋め込みJPEGサムネイルを読み込む
                                uint jpegOffset = 0;
                                uint jpegLength = 0;
                                res = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, ref jpegOffset);
                                res = fileInfo.getTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, ref jpegLength);
                                if (!isRangeInFile(fileInfo.FileName, (long)fileInfo.HeadOffset + targetEntry.Offset + jpegOffset + 28 + 12, jpegLength)){
                                    return EmReturn.NG;
                                }
                                byte[] jpegData = new byte[jpegLength];
                                res = fileRead.readBytes(fileInfo.HeadOffset + targetEntry.Offset + jpegOffset + 28 + 12, ref jpegData);
                                fileRead.close();
                                if (res != EmReturn.OK){
                                    return res;
                                }
                                memStream = new MemoryStream(jpegData);
                                thumb = SKImage.FromEncodedData(memStream);
                                jpegData = null;
                                // Collection is requested after the JPEG buffer reference is
                                // dropped.
                                DortanexPhotoProUtility.garbageCollect();
                                SKBitmap thumbBitmap = SKBitmap.FromImage(thumb);
                                image = SKImage.FromBitmap(thumbBitmap);
                                break;
                            }
                            // JPEGイメージの場合、データ部頭位置が0xFF,0xD8:SOIでない可能性がある。
                            // この状態だと、Image.FromStreamに失敗する。
                            // ファイルオフセット16byte目が0xd8でない場合は、2バイトのSOI(0xFF, 0xD8)を足す
                            // SOIとJPGの区別はつかないけど、JPGなのにSOIが無いのは対象外なので先頭1バイト目を証拠に今のところOKとする
                            if ((b_bfr[0] != 0xFF) || (b_bfr[1] != 0xD8)){
                                biHeaderSrc = new byte[b_bfr.Length + 2];
                                if (biHeaderSrc == null){
                                    DortanexPhotoProUtility.Log("Could not alloc buffer for Image", false);
                                    b_bfr = null;
                                    return EmReturn.NG;
                                }
                                System.Buffer.BlockCopy(b_bfr, 0, biHeaderSrc, 2, b_bfr.Length);
                                biHeaderSrc[0] = 0xFF;
                                biHeaderSrc[1] = 0xD8;
                                memStream = new MemoryStream(biHeaderSrc);
                            }
                            else{
                                memStream = new MemoryStream(b_bfr);
                            }

                            b_bfr = null;
                            biHeaderSrc = null;
                            break;
                        default:
                            break;
                    }
                    // When the embedded JPEG produced an image, the method returns without
                    // resizing.
                    if (unalloc){
                        if (image != null){
                            return res;
                        }
                    }
                    // The same version 0x00020002 re-encode applies for widths above 221.
                    if ((version == 0x00020002) && (width > 221)){
                        SKImage imageK = SKImage.FromEncodedData(memStream);
                        memStream.Close();
                        memStream = new MemoryStream(SKBitmap.FromImage(imageK).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
                    }

                    int width_t = 0;
                    int height_t = 0;
                    FileIOUtility.calculationThumbnailImageRatio(160, width, height, ref width_t, ref height_t, true);
                    // Collection is requested before decoding the stream.
                    DortanexPhotoProUtility.garbageCollect();
                    try{
                        thumb = SKImage.FromEncodedData(memStream);
                    }
                    catch (System.ArgumentException e){
                        DortanexPhotoProUtility.Log("--Exception occurred msg:" + e.Message, false);
                    }

                    if (thumb == null){
                        if (memStream != null){
                            memStream.Close();
                            memStream = null;
                        }
                        b_bfr = null;
                        biHeaderSrc = null;
                        return EmReturn.NG;
                    }
                    // A null resize result continues with the next attempt.
                    FileIOUtility.resizeImage(thumb, width_t, height_t, ref image);
                    if (image == null){
                        continue;
                    }
                    break;
                }
                catch (Exception e){
                    DortanexPhotoProUtility.Log("--Exception occurred " + (i + 1).ToString() + "times attempt. sleep 2sec and retry. msg:" + e.Message, false);
                    res = EmReturn.NG;
                    // Collection is also requested before the 500 ms wait.
                    DortanexPhotoProUtility.garbageCollect();
                    Thread.Sleep(500);
                    continue;
                }
                finally{
                    if (thumb != null){
                        // メモリリーク対応
                        thumb.Dispose();
                    }
                    if (memStream != null){
                        memStream.Close();
                        memStream = null;
                    }
                    b_bfr = null;
                    biHeaderSrc = null;
                }
            }
            // This final collection request runs only when the loop ends normally; returns inside
            // the loop skip it.
            DortanexPhotoProUtility.garbageCollect();
            return res;
        }

        //全リトライ失敗時のコールバック
        public bool thumbnailCallback(){
            return false;
        }

        /// <summary>
        /// Copies the bytes of one image entry, found through fileInfo.Directory.findFirstIMA2 and
        /// getImageEntry, to outputFilePath without decoding. A result of -1 from findFirstIMA2
        /// returns OK and writes nothing.
        /// </summary>
        public EmReturn extractMainImage(ImageFileInfo fileInfo, string outputFilePath){
            EmReturn res = EmReturn.OK;

            FileIOReadWrite fileRead = new FileIOReadWrite();
            res = fileRead.openRead(fileInfo.FileName);
            if (res != EmReturn.OK){
                return res;
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            uint offset = 0;
            uint length = 0;//占拠バイト数
            DirectorySectionEntry targetEntry = null;
            int correct_target_index = fileInfo.Directory.findFirstIMA2();
            if (correct_target_index == -1){
                return EmReturn.OK;
            }

            // The index from findFirstIMA2 is passed to getImageEntry as its 1-based sequence
            // number.
            targetEntry = getImageEntry(fileInfo.Directory, correct_target_index);

            // The copy starts 28 bytes into the entry, and the position includes HeadOffset.
            offset = targetEntry.Offset + 28 + fileInfo.HeadOffset;
            // Entries longer than 28 bytes have 28 taken off the copy length; others keep their
            // full length. For example, Length 1000 copies 972 bytes.
            if (28 < targetEntry.Length){
                length = targetEntry.Length - 28;
            }
            else{
                length = targetEntry.Length;
            }

            if (!isRangeInFile(fileInfo.FileName, (long)targetEntry.Offset + 28 + fileInfo.HeadOffset, length)){
                return EmReturn.NG;
            }
            byte[] imageData = new byte[length];
            // The whole range is read into memory before the output file is opened.
            res = fileRead.readBytes(offset, ref imageData);
            if (res != EmReturn.OK){
                return res;
            }
            fileRead.close();


            FileIOReadWrite fileWrite = new FileIOReadWrite();
            DortanexPhotoProUtility.Log("before openWrite", false);
            // The output file is opened, written in one call and closed; the returned status is
            // that of writeBytes.
            res = fileWrite.openWrite(outputFilePath);
            res = fileWrite.writeBytes(imageData);
            fileWrite.close();
            DortanexPhotoProUtility.Log("after close", false);
            return res;
        }

        /// <summary>
        /// Computes a byte range from the first IMA2 or IMAG entry and the first CAMF entry. A
        /// 16-bit value is read at entry offset + 32; startOffset is that position plus the value,
        /// and length runs to one byte before the CAMF offset. For example, an entry at 0x100 and a
        /// value of 0x40 give startOffset 0x160, and CAMF at 0x1000 gives length 0xFFF - 0x160 =
        /// 0xE9F.
        /// </summary>
        private EmReturn getImage1OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length){
            EmReturn res = EmReturn.OK;

            uint CammfOffset = 0;
            ushort capORG;
            uint capOff;
            uint camfOff;

            // Without an IMA2 or IMAG entry, CammfOffset stays 0 and the value is read from file
            // offset 0.
            foreach (DirectorySectionEntry entry in directory.entry){
                if (entry.Type == "IMA2" || entry.Type == "IMAG"){
                    CammfOffset = entry.Offset + 28 + 4;
                    break;
                }
            }
            capORG = 0;
            res = fileRead.readValue(CammfOffset, ref capORG);
            if (res != EmReturn.OK){
                return res;
            }

            startOffset = CammfOffset + capORG;

            //最後のオフセットを取得
            camfOff = 0;
            // Without a CAMF entry camfOff stays 0, and the uint subtractions below wrap in
            // unchecked arithmetic.
            foreach (DirectorySectionEntry entry in directory.entry){
                if (entry.Type == "CAMF"){
                    camfOff = entry.Offset;
                    break;
                }
            }

            capOff = camfOff - 1;
            //長さを計算
            length = capOff - startOffset;

            return res;
        }

        /// <summary>
        /// Finds the third IMA2 or IMAG entry in directory order; the range starts 28 bytes into it
        /// and is 28 bytes shorter than the entry. With fewer than three such entries, startOffset
        /// and length keep the caller's values. OK is returned either way, and fileRead is not
        /// used.
        /// </summary>
        private EmReturn getImage3OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length){

            int cnt = 0;
            foreach (DirectorySectionEntry entry in directory.entry){
                if (entry.Type == "IMA2" || entry.Type == "IMAG"){
                    if (cnt == 2){
                        startOffset = entry.Offset + 28;
                        length = entry.Length - 28;
                        break;
                    }
                    else{
                        cnt++;
                    }
                }
            }

            return EmReturn.OK;
        }

        /// <summary>
        /// Counts only entries typed IMA2, not IMAG, and takes the fourth. Unlike
        /// getImage3OffsetLength, the length is the full entry Length, not reduced by 28.
        /// </summary>
        private EmReturn getImage4OffsetLength(FileIOReadWrite fileRead, DirectorySection directory, ref uint startOffset, ref uint length){

            int cnt = 0;
            foreach (DirectorySectionEntry entry in directory.entry){
                if (entry.Type == "IMA2"){
                    if (cnt == 3){
                        startOffset = entry.Offset + 28;
                        length = entry.Length;
                        break;
                    }
                    else{
                        cnt++;
                    }
                }
            }
            return EmReturn.OK;
        }

        /// <summary>
        /// Returns the seqNo-th entry, counting from 1, among IMA2 and IMAG entries in directory
        /// order; entries of other types are skipped without being counted. Null is returned when
        /// fewer such entries exist, or when seqNo is 0 or negative.
        /// </summary>
        private DirectorySectionEntry getImageEntry(DirectorySection directory, int seqNo){
            int cnt = 0;
            foreach (DirectorySectionEntry entry in directory.entry){
                if (entry.Type == "IMA2" || entry.Type == "IMAG"){
                    if (cnt == seqNo - 1){
                        return entry;
                    }
                    else{
                        cnt++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks a range against the file's length on disk at the time of the call. Testing length
        /// &lt;= fileLength - offset avoids the overflow that offset + length could reach. For
        /// example, a 1000-byte file accepts offset 900 with length 100, rejects length 101, and
        /// accepts offset 1000 with length 0.
        /// </summary>
        private static bool isRangeInFile(string fileName, long offset, long length){
            // FileInfo.Length is read afresh on each call and throws if the file does not exist.
            long fileLength = new System.IO.FileInfo(fileName).Length;
            return offset >= 0 && length >= 0 && offset <= fileLength && length <= fileLength - offset;
        }

        /// <summary>
        /// 色番号を取得(mono[0x0002]/[color]/[FOVEON生RAW])
        /// </summary>
        /// <param name="FileIO"></param>
        /// <param name="version"></param>
        private EmColor getColor(FileIOReadWrite fileRead, uint version, uint headOffset = 0){
            // The header field holding the colour flags moves from offset 24 to offset 36 starting
            // with version 0x00040000, counted from headOffset. Bit 0x0002 set means monochrome;
            // every other value is treated as colour.
            if (0x00040000 <= version){
                fileRead.seek(headOffset + 36);
            }
            else{
                fileRead.seek(headOffset + 24);
            }

            uint val = 0;
            // readValue without a position reads from the seek position. Its status is ignored, so
            // if val is left at 0 the result is COLOR.
            fileRead.readValue(ref val);

            // colorに変更
            uint mask = 0x0002;
            // Only the value-2 bit is tested: 0x0002 or 0x0003 give MONOCHROME, while 0x0001 or
            // 0x0004 give COLOR.
            if ((val & mask) != 0){
                return EmColor.MONOCHROME;
            }
            else{
                return EmColor.COLOR;
            }
        }
    }
}
