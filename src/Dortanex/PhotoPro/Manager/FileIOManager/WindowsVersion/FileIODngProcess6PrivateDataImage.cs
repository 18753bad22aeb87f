/*
 * Reads the thumbnail and preview images stored in a DNG file's private data, and prepares IFD
 * entries for writing new ones. On the read path, a public reader first resolves color versus
 * monochrome with getIsMonochromeMode, and checkColorModeByExistImage corrects that choice against
 * the THUMBEXIST tag. getImageParam then collects size, bit depth, compression, photometric value,
 * offset and byte count through tag IDs built by makeDNGPrivateDataTagID. readComDngPrivateData
 * loads the bytes, adding a BMP header when the first bit depth is not 8, and ImageConverter
 * decodes them. On the write path, checkDNGPrivateDataIFState reports which color variants an IFD
 * holds, createDNGPrivateDataIFD adds zeroed entries for a missing variant, and
 * setDNGPrivateDataImageIFD writes their values.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    using System;
    using System.IO;
    using System.Drawing;

    using Dortanex.PhotoPro.Common;

    /// <summary>
    /// Serviceクラス DNG PrivateData内Imageの処理
    /// </summary>
    internal class FileIODngProcess6PrivateDataImage
    {
        /// <summary>
        /// PrivateData内Imageの存在状態
        /// </summary>
        public enum EmPrivateImageThumbExistState
        {
            /// <summary>
            /// Values of the existence tag, always compared by equality; BOTH_EXIST equals
            /// COLOR_ONLY | MONO_ONLY numerically, but no code here tests individual bits.
            /// </summary>
            TAG_NON = 0,
            TAG_COLOR_ONLY = 1,
            TAG_MONO_ONLY = 2,
            TAG_BOTH_EXIST = 3,
        }

        /// <summary>
        /// privateDataから、Previewの抜き出し（Fileから）
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="image">内部データImageクラス</param>
        /// <param name="color">内部データ Color Or Monochrome</param>
        /// <returns>strut EmReturn</returns>
        public EmReturn readDngPrivateDataPreview(ImageFileInfo imageFileInfo, ref Image image, EmColor color = EmColor.NON)
        {
            // Stays OK unless a helper reports a failure; that code is then returned as it is, no
            // image is built, and image is left untouched.
            EmReturn retValue = EmReturn.OK;
            byte[] imageArray = null;

            try
            {
                // Garbage is collected before and after the read; a return from inside the try
                // still runs the finally block but skips the collection at the end of the method.
                DortanexPhotoProUtility.garbageCollect();

                // false selects the preview-kind tags in getEmTagKindDNGImage.
                bool isTumbnailOrPreview = false;

                bool isMonochome = false;

                // For EmColor.NON (the default) the mark bits decide; the result is then corrected
                // against the images that exist, and NOT_IMAGE comes back when none exists.
                retValue = this.getIsMonochromeMode(imageFileInfo, color, ref isMonochome);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }

                // On success imageArray holds a BMP header plus pixel bytes, or only the stored
                // bytes when the first bit depth is 8.
                retValue = this.readComDngPrivateData(imageFileInfo, isTumbnailOrPreview, isMonochome, out imageArray);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }

                // ImageConverter reads the byte array as an image stream, so the bytes must form a
                // format System.Drawing can decode.
                ImageConverter imageConverter = new ImageConverter();
                image = (Image)imageConverter.ConvertFrom(imageArray);
            }
            catch (Exception exception)
            {
                // Any exception, including a decoding failure in ImageConverter, is logged,
                // followed by a collection, and passed to throwDortanexException together with the
                // file name.
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exception.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exception, imageFileInfo.FileName);
            }
            finally
            {
                // Drops the local reference to the buffer before the final collection.
                imageArray = null;
            }

            DortanexPhotoProUtility.garbageCollect();
            return retValue;
        }

        /// <summary>
        /// privateDataから、Thumbailの抜き出し（Fileから）
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="color">内部データ Color Or Monochrome</param>
        /// <param name="image">内部データImageクラス</param>
        /// <returns>strut EmReturn</returns>
        public EmReturn readDngPrivateDataThumbnail(ImageFileInfo imageFileInfo, EmColor color, ref Image image)
        {
            // Same flow as readDngPrivateDataPreview, except that the decoded picture is scaled
            // into a 160 by 120 box before it is handed back; color has no default here.
            EmReturn retValue = EmReturn.OK;
            byte[] imageArray = null;

            try
            {
                DortanexPhotoProUtility.garbageCollect();

                // false selects the preview-kind tags, so the source is the stored preview, which
                // resizePrevieToThumbnail then shrinks.
                bool isTumbnailOrPreview = false;

                bool isMonochome = false;

                retValue = this.getIsMonochromeMode(imageFileInfo, color, ref isMonochome);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }

                retValue = this.readComDngPrivateData(imageFileInfo, isTumbnailOrPreview, isMonochome, out imageArray);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }

                ImageConverter imageConverter = new ImageConverter();
                Image image160X20 = (Image)imageConverter.ConvertFrom(imageArray);

                // Only the scaled Bitmap is handed back through image; the decoded source is used
                // only as drawing input.
                image = this.resizePrevieToThumbnail(image160X20);
            }
            catch (Exception exception)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + exception.Message, false);
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(exception, imageFileInfo.FileName);
            }
            finally
            {
                imageArray = null;
            }


            DortanexPhotoProUtility.garbageCollect();
            return retValue;
        }

        /// <summary>
        /// 縦横が4：3でない場所は、4：3になるように画像を貼り付ける。
        /// 　縦/横 = 3/4 かつ 160:120でない場合
        ///   → 横 = 160 で 高さはそれに合わせる。（比を同じにする）
        /// 　縦/横 ≠ 3/4 かつ 160:120でない場合
        ///   →　高さ＝120 で 横はそれに合わせる。（比を同じにする）
        ///
        /// （縦）/（横） = 3/4
        ///   170 : 127（基準値に対して50%の値）
        ///   160 : 120（基準値）
        /// </summary>
        /// <param name="orgImage">元のImage</param>
        /// <returns>縦横が「4：3」でリサイズされたImage</returns>
        private Image resizePrevieToThumbnail(Image orgImage)
        {
            // Fits the picture into a 160 by 120 box and keeps its aspect ratio, without padding.
            // One side is pinned to the box, and integer division truncates the other side to
            // match.
            Image img = orgImage;

            int widthTmp = 160;
            int heightTmp = 120;

            // Compares Width/Height with 160/120 by cross-multiplying, so no floating point is
            // needed. 640x400: 76800 > 64000, so width 160 and height 400*160/640 = 100. 300x400:
            // 36000 is not greater than 64000, so height 120 and width 300*120/400 = 90. An exact
            // 4:3 source such as 640x480 ties, takes the else branch and gives 160x120.
            if (orgImage.Width * 120 > orgImage.Height * 160)
            {
                widthTmp = (int)160;
                // Width is positive whenever this branch runs, so the division is defined. A very
                // wide source such as 2000x1 gives height 0 here, and the Bitmap constructor then
                // throws.
                heightTmp = (int)(orgImage.Height * widthTmp / orgImage.Width);
            }
            else
            {
                // A source with zero height reaches this branch only when its width is also zero,
                // and then this division throws.
                widthTmp = (int)(orgImage.Width * heightTmp / orgImage.Height);
                heightTmp = (int)120;
            }


            // DrawImage scales the whole source onto the new Bitmap; the Graphics is disposed, the
            // source image is not.
            Bitmap bitmap = new Bitmap(widthTmp, heightTmp);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(orgImage, 0, 0, widthTmp, heightTmp);
            }

            img = bitmap;

            return img;
        }

        /// <summary>
        /// privateData内の Thumbnail Or Privewの読込み
        /// </summary>
        /// <param name="imageFileInfo">イメージファイル情報</param>
        /// <param name="isTumbnailOrPreview">TUmbnail Or Previewの識別 0:Thumbnail 1:Preview</param>
        /// <param name="isMonochome">Color Or Monochrome 0:カラー 1:モノクロ</param>
        /// <param name="imageArray">privateData内の Thumbnail Or Previwの読込んだイメージ</param>
        /// <returns>strut EmReturn</returns>
        private EmReturn readComDngPrivateData(ImageFileInfo imageFileInfo, bool isTumbnailOrPreview, bool isMonochome, out byte[] imageArray)
        {
            // 出力結果
            imageArray = null;
            // Holds a 54-byte BMP header: a 14-byte file header followed by a 40-byte info header.
            // BitConverter writes each field in the machine's byte order, and BMP fields are
            // little-endian.
            byte[] bmpHeaderData = null;

            // Image parameters are fetched before the file is opened, so a missing tag or an
            // absent color variant returns without touching the file.
            FileIODngProcess6PrivateDataImage.PrivateImageParam privateImageParam = new PrivateImageParam();
            EmReturn retValue = this.getImageParam(imageFileInfo, isTumbnailOrPreview, isMonochome, ref privateImageParam);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            try
            {
                // BMPヘッダを生成する
                using (FileStream fileStream = new FileStream(imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    // The header starts with the two-byte BMP signature.
                    bmpHeaderData = new byte[54];
                    bmpHeaderData[0] = 0x42;
                    bmpHeaderData[1] = 0x4D;

                    UInt16 plane = 0;
                    // Samples per pixel comes from imageFileInfo's own tag set, not from the
                    // private image's tags.
                    retValue = imageFileInfo.getTagValue(EmTagID.TAG_SAMPLESPERPIXEL, ref plane);
                    if (retValue != EmReturn.OK)
                    {
                        return retValue;
                    }

                    // The size stored at offset 2 is Width x Height x samples per pixel, for
                    // example 160 x 120 x 3 = 57600.
                    int imageSizeTmp = (int)(privateImageParam.Width * privateImageParam.Height * plane);

                    byte[] imageSize = BitConverter.GetBytes(imageSizeTmp);
                    imageSize.CopyTo(bmpHeaderData, 2);
                    imageSize = null;

                    // Offset 10: pixel data begins right after the 54-byte header.
                    imageSize = BitConverter.GetBytes((int)54);
                    imageSize.CopyTo(bmpHeaderData, 10);
                    imageSize = null;

                    // Offset 14: size of the info header, 40 bytes.
                    imageSize = BitConverter.GetBytes((int)40);
                    imageSize.CopyTo(bmpHeaderData, 14);
                    imageSize = null;

                    // Offset 18: width in pixels.
                    imageSize = BitConverter.GetBytes((int)privateImageParam.Width);
                    imageSize.CopyTo(bmpHeaderData, 18);
                    imageSize = null;

                    // Offset 22: in BMP a negative height marks top-down row order, so the first
                    // stored row is drawn at the top; a height of 120 is written as -120.
                    imageSize = BitConverter.GetBytes((int)(privateImageParam.Height * -1));
                    imageSize.CopyTo(bmpHeaderData, 22);
                    imageSize = null;

                    // Offset 26: one color plane.
                    imageSize = BitConverter.GetBytes((UInt16)1);
                    imageSize.CopyTo(bmpHeaderData, 26);
                    imageSize = null;

                    // Offset 28: bits per pixel, written as the first BitPerSample entry times 8;
                    // the other two entries are not used. The header is attached only in the
                    // branch below where that entry is not 8.
                    imageSize = BitConverter.GetBytes((UInt16)(privateImageParam.BitPerSampleArray[0] * 8));
                    imageSize.CopyTo(bmpHeaderData, 28);
                    imageSize = null;

                    // Both values are widened to long before adding, so the sum cannot wrap. Data
                    // that would run past the end of the file gives NOT_IMAGE, and the using block
                    // closes the stream.
                    if ((long)privateImageParam.Offsets + (long)privateImageParam.ByteCounts > fileStream.Length)
                    {
                        return EmReturn.NOT_IMAGE;
                    }

                    // Offsets is already an absolute file position, because getImageParam added
                    // the private data entry's valueOffset to it.
                    fileStream.Seek(privateImageParam.Offsets, SeekOrigin.Begin);

                    UInt32 byteCount = privateImageParam.ByteCounts;

                    // The BMP header is prepended only when the first bit depth is not 8; with 8,
                    // the bytes are returned exactly as stored and must decode on their own.
                    if (privateImageParam.BitPerSampleArray[0] != 8)
                    {
                        // Pixel bytes are read to index 54, right after the header.
                        imageArray = new byte[byteCount + 54];        // BMPヘッダ 54Byteを先頭に付加
                        bmpHeaderData.CopyTo(imageArray, 0);
                        fileStream.Read(imageArray, 54, (int)byteCount);
                    }
                    else
                    {
                        imageArray = new byte[byteCount];
                        fileStream.Read(imageArray, 0, (int)byteCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the public readers, which log and wrap the exception; finally still
                // clears bmpHeaderData.
                throw ex;
            }
            finally
            {
                bmpHeaderData = null;
            }

            return EmReturn.OK;
        }

        #region Get Monochrome or Color
        /// <summary>
        /// MonochromeかColorを取得する
        /// </summary>
        /// <param name="imageFileInfo">ImageFileInfoクラスのインスタンス</param>
        /// <param name="color">Monochrome or Colorの指示</param>
        /// <param name="isMonochome">Color Or Monochrome AutoMode NG</param>
        /// <returns>EmReturn</returns>
        public EmReturn getIsMonochromeMode(ImageFileInfo imageFileInfo, EmColor color, ref bool isMonochome)
        {
            // Chooses color or monochrome in two stages: the request or the mark bits give a first
            // choice, then the images that exist can override it.
            EmReturn retValue = EmReturn.OK;

            switch (color)
            {
                case EmColor.COLOR:
                    isMonochome = false;
                    break;

                case EmColor.MONOCHROME:
                    isMonochome = true;
                    break;

                // EmColor.NON and any other value fall back to the file's mark bits; if the tag
                // read fails, that code is returned and isMonochome is not changed.
                default:
                    UInt32 markBits = 0;
                    retValue = imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref markBits);
                    if (retValue != EmReturn.OK)
                    {
                        return retValue;
                    }

                    // Bit 0x2 of the mark bits selects monochrome: 0x2 or 0x3 gives true, 0x1 or 0
                    // gives false.
                    isMonochome = ((markBits & 0x2u) != 0);
                    break;
            }

            // Runs on every path, so an explicit COLOR or MONOCHROME request can still be
            // overridden or rejected.
            retValue = checkColorModeByExistImage(imageFileInfo, ref isMonochome);

            return retValue;
        }

        /// <summary>
        /// check AtuoMode NG
        /// </summary>
        /// <param name="imageFileInfo">ImageFileInfoクラスのインスタンス</param>
        /// <param name="isMonochome">Color Or Monochrome AtuoMode NG</param>
        /// <returns>EmReturn</returns>
        private EmReturn checkColorModeByExistImage(ImageFileInfo imageFileInfo, ref bool isMonochome)
        {
            // Switches to the variant that is present when only one exists, keeps the choice when
            // both exist, and rejects a file with none.
            EmReturn retValue = EmReturn.OK;

            UInt16 imageThumbExist = 0;
            // Any failure reading the existence tag is reported as NOT_IMAGE instead of the
            // underlying code.
            retValue = imageFileInfo.getTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, ref imageThumbExist);
            if (retValue != EmReturn.OK)
            {
                return EmReturn.NOT_IMAGE;
            }

            // The raw tag value is cast straight to the enum, so a value outside 0 to 3 lands in
            // default. Example: a MONOCHROME request with TAG_COLOR_ONLY sets isMonochome to false
            // and returns OK.
            switch ((EmPrivateImageThumbExistState)imageThumbExist)
            {
                case EmPrivateImageThumbExistState.TAG_COLOR_ONLY:
                    isMonochome = false;
                    break;

                case EmPrivateImageThumbExistState.TAG_MONO_ONLY:
                    isMonochome = true;
                    break;

                // Both variants exist, so the caller's choice stands.
                case EmPrivateImageThumbExistState.TAG_BOTH_EXIST:
                    break;

                // isMonochome is left as it was when NOT_IMAGE is returned.
                case EmPrivateImageThumbExistState.TAG_NON:
                default:
                    retValue = EmReturn.NOT_IMAGE;
                    break;
            }

            return retValue;
        }
        #endregion

        /// <summary>
        /// privateData_Color or Monochrome ＆ Thumnail or Previw判断
        /// </summary>
        /// <param name="isTumbnailOrPreview">TUmbnail Or Previewの識別 0:Thumbnail 1:Preview</param>
        /// <param name="isMonochome">Color Or Monochrome 0:カラー 1:モノクロ</param>
        /// <returns>EmTagKindDNGImage</returns>
        private EmTagKindDNGImage getEmTagKindDNGImage(bool isTumbnailOrPreview, bool isMonochome)
        {
            // Maps the two flags to one of four image kinds: true gives a thumbnail kind and false
            // a preview kind, each in color or BW according to isMonochome. The initial value is
            // always overwritten.
            EmTagKindDNGImage emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
            if (isTumbnailOrPreview)
            {
                // IsTumbnail
                emTagKindDNGImage = (isMonochome) ? EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW : EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
            }
            else
            {
                // IsPreview
                emTagKindDNGImage = (isMonochome) ? EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW : EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
            }

            return emTagKindDNGImage;
        }

        /// <summary>
        /// DngImageの情報を取得
        /// </summary>
        /// <param name="imageFileInfo">IFDの情報を管理するクラス</param>
        /// <param name="isTumbnailOrPreview">TUmbnail Or Previewの識別 0:Thumbnail 1:Preview</param>
        /// <param name="isMonochome">Color Or Monochrome 0:カラー 1:モノクロ</param>
        /// <param name="privateImageParam">Image情報</param>
        /// <returns>STRUCT EmReturn</returns>
        public EmReturn getImageParam(ImageFileInfo imageFileInfo, bool isTumbnailOrPreview, bool isMonochome, ref PrivateImageParam privateImageParam)
        {
            // Reads every parameter of one private image and copies them into privateImageParam
            // only after all reads succeed, so on any failure the object keeps its earlier values.
            EmReturn retValue = EmReturn.OK;

            EmTagKindDNGImage emTagKindDNGImage = this.getEmTagKindDNGImage(isTumbnailOrPreview, isMonochome);

            // The existence tag is checked again here, so a direct caller asking for an absent
            // variant gets NOT_IMAGE before any per-image tag is read.
            UInt16 imageThumbExist = 0;
            retValue = imageFileInfo.getTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, ref imageThumbExist);
            if (retValue != EmReturn.OK)
            {
                return EmReturn.NOT_IMAGE;
            }

            EmPrivateImageThumbExistState ptmExist = (EmPrivateImageThumbExistState)imageThumbExist;

            // Monochrome needs MONO_ONLY or BOTH_EXIST, and color needs COLOR_ONLY or BOTH_EXIST;
            // NON and out-of-range values fail both checks.
            if (isMonochome)
            {
                if (ptmExist != EmPrivateImageThumbExistState.TAG_MONO_ONLY && ptmExist != EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                {
                    return EmReturn.NOT_IMAGE;
                }
            }
            else
            {
                if (ptmExist != EmPrivateImageThumbExistState.TAG_COLOR_ONLY && ptmExist != EmPrivateImageThumbExistState.TAG_BOTH_EXIST)
                {
                    return EmReturn.NOT_IMAGE;
                }
            }

            // Each per-image tag is looked up through its combined ID; the first failed read
            // returns its code unchanged.
            UInt16 width = 0;
            EmTagID tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            retValue = imageFileInfo.getTagValue(tagID, ref width);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            UInt16 height = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            retValue = imageFileInfo.getTagValue(tagID, ref height);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // Three entries are allocated; only index 0 is read later in this file.
            UInt16[] bitPerSampleArray = new UInt16[3];
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            retValue = imageFileInfo.getTagValue(tagID, ref bitPerSampleArray);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            UInt16 compression = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
            retValue = imageFileInfo.getTagValue(tagID, ref compression);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            UInt16 photometricInterpretation = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
            retValue = imageFileInfo.getTagValue(tagID, ref photometricInterpretation);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            UInt32 offsets = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            retValue = imageFileInfo.getTagValue(tagID, ref offsets);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // The stored offset is treated as relative to the private data block, so the block's
            // own entry must exist; without it the result is NOT_EXIST.
            IfdEntry ifdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
            if (ifdEntry == null)
            {
                return EmReturn.NOT_EXIST;
            }

            // Example: a stored offset of 0x200 in a block whose valueOffset is 0x1000 gives file
            // position 0x1200.
            offsets += ifdEntry.valueOffset;

            UInt32 byteCounts = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            retValue = imageFileInfo.getTagValue(tagID, ref byteCounts);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // privateImage構造体に情報をセットする
            privateImageParam.Width = width;
            privateImageParam.Height = height;
            privateImageParam.BitPerSampleArray = bitPerSampleArray;
            privateImageParam.Compression = compression;
            privateImageParam.PhotometricInterpretation = photometricInterpretation;
            privateImageParam.Offsets = offsets;
            privateImageParam.ByteCounts = byteCounts;

            return retValue;
        }

        /// <summary>
        /// EmTagKindDNGImage と EmTagID を | で結合したEmTagIDを返す
        /// </summary>
        /// <param name="emTagKindDNGImage">DNG Image 種類と Image Part</param>
        /// <param name="dngTagID">DNG TAG ID</param>
        /// <returns>EmTagID</returns>
        public EmTagID makeDNGPrivateDataTagID(EmTagKindDNGImage emTagKindDNGImage, EmTagID dngTagID)
        {
            // ORs a fixed base, the image kind and the part tag into one ID. The same pair always
            // gives the same ID, which is how getImageParam and checkDNGPrivateDataIFState find
            // entries written by createDNGPrivateDataImageIFD and setDNGPrivateDataImageIFD.
            EmTagID emTagID = (EmTagID)(0x300000u | (uint)emTagKindDNGImage | (uint)dngTagID);
            return emTagID;
        }

        /// <summary>
        /// privateDataのImageを判断する
        /// </summary>
        /// <param name="isMonochome">Color Or Monochrome 0:カラー 1:モノクロ</param>
        /// <param name="newPrivateDataIFD">PrivateDataのIFD情報</param>
        /// <returns>EmPrivateImageThumbExistState</returns>
        public EmPrivateImageThumbExistState checkDNGPrivateDataIFState(bool isMonochome, Ifd newPrivateDataIFD)
        {
            // Probes the IFD entries directly instead of the existence tag, and looks only at the
            // thumbnail width entries of the two color variants.
            EmPrivateImageThumbExistState imageExistState = EmPrivateImageThumbExistState.TAG_NON;

            // true selects the thumbnail kind, so preview entries are not consulted.
            bool isTumbnailOrPreview = true;

            EmTagKindDNGImage emTagKindDNGImage = this.getEmTagKindDNGImage(isTumbnailOrPreview, isMonochome);

            EmTagID tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            IfdEntry preImgData = newPrivateDataIFD.findIfdEntry(tagID);

            // Same probe for the opposite color.
            EmTagKindDNGImage emTagKindDNGImageAnother = this.getEmTagKindDNGImage(isTumbnailOrPreview, !isMonochome);

            EmTagID tagIDAnother = this.makeDNGPrivateDataTagID(emTagKindDNGImageAnother, EmTagID.TAG_DNG_IMAGE_WIDTH);
            IfdEntry preImgDataInvIndi = newPrivateDataIFD.findIfdEntry(tagIDAnother);

            // Example: isMonochome true with the BW entry present and the color entry missing
            // gives TAG_MONO_ONLY; with both missing the result is TAG_NON.
            if (preImgData == null)
            {
                if (preImgDataInvIndi == null)
                {
                    imageExistState = EmPrivateImageThumbExistState.TAG_NON;
                }
                else
                {
                    // Only the opposite variant exists, so the result names that variant.
                    imageExistState = (isMonochome) ? EmPrivateImageThumbExistState.TAG_COLOR_ONLY : EmPrivateImageThumbExistState.TAG_MONO_ONLY;
                }
            }
            else
            {
                if (preImgDataInvIndi == null)
                {
                    imageExistState = (isMonochome) ? EmPrivateImageThumbExistState.TAG_MONO_ONLY : EmPrivateImageThumbExistState.TAG_COLOR_ONLY;
                }
                else
                {
                    imageExistState = EmPrivateImageThumbExistState.TAG_BOTH_EXIST;
                }
            }

            return imageExistState;
        }

        /// <summary>
        /// privateData内のIFD情報の作成
        /// </summary>
        /// <param name="isMonochome">Color Or Monochrome 0:カラー 1:モノクロ</param>
        /// <param name="newPrivateDataIFD">PrivateData内Image用IFD情報</param>
        /// <param name="preImageExistState">PrivateDataのデータ状態</param>
        /// <param name="newImageExistState">新PrivateDataのデータ状態</param>
        /// <returns>EmReturn</returns>
        public EmReturn createDNGPrivateDataIFD(bool isMonochome, Ifd newPrivateDataIFD, EmPrivateImageThumbExistState preImageExistState, out EmPrivateImageThumbExistState newImageExistState)
        {
            // Adds entries for the requested color only when preImageExistState does not already
            // record that variant, and reports the resulting state. The return value is always OK.
            EmReturn retValue = EmReturn.OK;
            EmTagKindDNGImage emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;

            // Starts equal to the old state, so a variant that already exists leaves both the IFD
            // and the state unchanged.
            newImageExistState = preImageExistState;

            if (isMonochome)
            {
                if (preImageExistState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY || preImageExistState == EmPrivateImageThumbExistState.TAG_NON)
                {
                    // PrivateDataに新規のMonochromeのTumbnailとPreviwのIFD情報を作成する
                    emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                    // Thumbnail and preview entries are always added as a pair.
                    createDNGPrivateDataImageIFD(emTagKindDNGImage, newPrivateDataIFD);

                    emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;
                    createDNGPrivateDataImageIFD(emTagKindDNGImage, newPrivateDataIFD);

                    // Transition: COLOR_ONLY becomes BOTH_EXIST, and NON becomes MONO_ONLY.
                    newImageExistState = (preImageExistState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY) ? EmPrivateImageThumbExistState.TAG_BOTH_EXIST : EmPrivateImageThumbExistState.TAG_MONO_ONLY;
                }
            }
            else
            {
                // Mirrors the monochrome branch for color.
                if (preImageExistState == EmPrivateImageThumbExistState.TAG_MONO_ONLY || preImageExistState == EmPrivateImageThumbExistState.TAG_NON)
                {
                    // PrivateDataに新規のColorのTumbnailとPreviwのIFD情報を作成する
                    emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                    createDNGPrivateDataImageIFD(emTagKindDNGImage, newPrivateDataIFD);

                    emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
                    createDNGPrivateDataImageIFD(emTagKindDNGImage, newPrivateDataIFD);

                    // Transition: MONO_ONLY becomes BOTH_EXIST, and NON becomes COLOR_ONLY.
                    newImageExistState = (preImageExistState == EmPrivateImageThumbExistState.TAG_MONO_ONLY) ? EmPrivateImageThumbExistState.TAG_BOTH_EXIST : EmPrivateImageThumbExistState.TAG_COLOR_ONLY;
                }
            }

            return retValue;
        }

        /// <summary>
        /// privateData内に追加するImage情報を作成する
        /// </summary>
        /// <param name="emTagKindDNGImage">DNG Image 種類</param>
        /// <param name="newIfd">PrivateData内Image用IFD情報</param>
        private void createDNGPrivateDataImageIFD(EmTagKindDNGImage emTagKindDNGImage, Ifd newIfd)
        {
            // Adds zero-valued entries for one image kind; setDNGPrivateDataImageIFD writes values
            // under the same combined tag IDs.
            UInt16 dataValue = 0;
            UInt32 dataValueA32 = 0;
            
            EmTagID tagID = EmTagID.TAG_DNG_IMAGE_THUMBEXIST;
            IfdEntry ifdEntry = null;
            
            // The shared existence entry is added only when absent, so a second kind does not
            // create a duplicate; it starts at 0, and this method leaves an existing entry as it
            // is.
            IfdEntry thumbExit = newIfd.findIfdEntry(EmTagID.TAG_DNG_IMAGE_THUMBEXIST);
            if (thumbExit == null)
            {
                tagID = EmTagID.TAG_DNG_IMAGE_THUMBEXIST;
                ifdEntry = new IfdEntry();
                ifdEntry.Value.Add(dataValue);
                ifdEntry.count = 1;
                ifdEntry.valueSize = 0;
                ifdEntry.fieldType = EmFieldType.SHORT;
                ifdEntry.tagId = (UInt32)tagID;
                newIfd.addEntry(ifdEntry);
            }

            // Each entry is a SHORT with count 1 and a zero value, except BitPerSample with three
            // SHORTs and Offsets and ByteCounts, which are LONG.
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValue);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValue);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            // Three zero SHORTs, matching the three-value array written by
            // setDNGPrivateDataImageIFD.
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValue);
            ifdEntry.Value.Add(dataValue);
            ifdEntry.Value.Add(dataValue);
            ifdEntry.count = 3;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValue);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValue);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            // Offsets and ByteCounts are 32-bit LONG entries, matching the UInt32 values
            // getImageParam reads back.
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValueA32);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);

            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            ifdEntry = new IfdEntry();
            ifdEntry.Value.Add(dataValueA32);
            ifdEntry.count = 1;
            ifdEntry.valueSize = 0;
            ifdEntry.fieldType = EmFieldType.LONG;
            ifdEntry.tagId = (UInt32)tagID;
            newIfd.addEntry(ifdEntry);
        }

        /// <summary>
        /// privateData内Image用IFD情報をセットする
        /// </summary>
        /// <param name="imageFileInfo">ImageFileInfo情報クラスのインスタンス</param>
        /// <param name="emTagKindDNGImage">DNG Image 種類</param>
        /// <param name="newifd">PrivateData内Image用IFD情報</param>
        /// <param name="imageWidth">Image幅</param>
        /// <param name="imageHeight">Image高さ</param>
        /// <param name="imageSize">Image Size</param>
        /// <param name="eTagIDPreBitPerSample">生成元ImageのPrivateData BitPerSampeのTagID</param>
        /// <param name="eTagIDPreCompression">生成元ImageのPrivateData CompressionのTagID</param>
        /// <param name="eTagIDPreInterPretation">生成元ImageのPrivateData PhotometricのTagID</param>
        /// <returns>EmReturn</returns>
        public EmReturn setDNGPrivateDataImageIFD(ImageFileInfo imageFileInfo, EmTagKindDNGImage emTagKindDNGImage, Ifd newifd, UInt16 imageWidth, UInt16 imageHeight, UInt32 imageSize, EmTagID eTagIDPreBitPerSample, EmTagID eTagIDPreCompression, EmTagID eTagIDPreInterPretation)
        {
            // Writes the values for one image kind in a fixed order and returns at the first
            // failure; values already written stay in place.
            EmReturn retValue = EmReturn.OK;

            EmTagID tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            retValue = newifd.setTagValue(tagID, imageWidth);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            retValue = newifd.setTagValue(tagID, imageHeight);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // Bit depth is always written as 8, 8, 8, whatever the source, so
            // readComDngPrivateData returns such images without adding a BMP header.
            UInt16[] u16BitArray = new UInt16[] { 8, 8, 8 };
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            retValue = newifd.setTagValue(tagID, u16BitArray);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // Compression and photometric values are copied from source tags named by the caller;
            // a failed read returns its code and the remaining fields are skipped.
            UInt16 compress = 0;
            retValue = imageFileInfo.getTagValue(eTagIDPreCompression, ref compress);
            if (retValue == EmReturn.OK)
            {
                tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
                retValue = newifd.setTagValue(tagID, compress);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }
            }
            else
            {
                return retValue;
            }

            UInt16 interPretation = 0;
            retValue = imageFileInfo.getTagValue(eTagIDPreInterPretation, ref interPretation);
            if (retValue == EmReturn.OK)
            {
                tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
                retValue = newifd.setTagValue(tagID, interPretation);
                if (retValue != EmReturn.OK)
                {
                    return retValue;
                }
            }
            else
            {
                return retValue;
            }

            // The offset is written as 0; this method computes no position.
            UInt32 imageOffset = 0;
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            retValue = newifd.setTagValue(tagID, imageOffset);
            if (retValue != EmReturn.OK)
            {
                return retValue;
            }

            // The byte count is imageSize as given, and the result of this write is returned
            // directly.
            tagID = this.makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            retValue = newifd.setTagValue(tagID, imageSize);

            return retValue;
        }

        /// <summary>
        /// PrivateImageの情報
        /// </summary>
        public class PrivateImageParam
        {
            /// <summary>
            /// Gets or sets 幅
            /// </summary>
            public UInt16 Width { get; set; }

            /// <summary>
            /// Gets or sets 高さ
            /// </summary>
            public UInt16 Height { get; set; }

            /// <summary>
            /// Gets or sets 各色の画素情報の深さ
            /// </summary>
            public UInt16[] BitPerSampleArray { get; set; }

            /// <summary>
            /// Gets or sets データの圧縮方式
            /// </summary>
            public UInt16 Compression { get; set; }

            /// <summary>
            /// Gets or sets 画素の属性（RGB等）
            /// </summary>
            public UInt16 PhotometricInterpretation { get; set; }

            /// <summary>
            /// Gets or sets データへのオフセット
            /// </summary>
            public UInt32 Offsets { get; set; }

            /// <summary>
            /// Gets or sets データのサイズ
            /// </summary>
            public UInt32 ByteCounts { get; set; }
        }
    }
}
