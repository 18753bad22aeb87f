/*
 * Reads and writes a thumbnail stored as a base64 string inside a DNG Cinema XMP sidecar XML file,
 * turning it into or out of a System.Drawing image. On read, the width and height text is parsed,
 * recorded as SHORT IFD entries on the ImageFileInfo, and then used to size a 32bpp bitmap into
 * which the decoded bytes are copied raw. On write, the image is rotated by the stored
 * orientation, converted to bytes and base64, and appended under the first rdf:Description only
 * when no xmp:Thumbnails element exists yet. The class holds no fields, so any instance behaves
 * the same.
 */
using System;
using System.Drawing;
using System.Xml;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Dng Cinemaのサムネイル操作クラス
    /// </summary>
    public class FileIODngCinemaImage
    {
        /// <summary>
        /// サムネイルをxmpXmlから読み込む
        /// </summary>
        /// <param name="cinemaImageFileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readDngThumbnailFromXmp(ImageFileInfo cinemaImageFileInfo, ref System.Drawing.Image image)
        {
            EmReturn ret = EmReturn.OK;

            try
            {
                FileIODngCinemaInfo fileIODngCinemaInfo = new FileIODngCinemaInfo();
                // The XMP path comes from DNGCinemaXMPFileName; every later lookup searches this
                // whole document by qualified tag name, so only elements using the exact xmpGImg
                // prefix are found.
                XmlDocument xmlDocument = fileIODngCinemaInfo.loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);
                XmlNodeList xmlNodeList = null;

                //横幅
                xmlNodeList = xmlDocument.GetElementsByTagName(
                    string.Format("{0}:{1}", "xmpGImg", "width"));
                // A missing tag gives NOT_IMAGE, while a present but unparsable value gives NG
                // from setIfdEntryUShort; callers can tell the two cases apart.
                if (xmlNodeList.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }
                ushort thumbnailWidth = 0;
                // This adds a width IFD entry to cinemaImageFileInfo before the height or image
                // data is checked, so a later failure still leaves the width entry in place.
                ret = this.setIfdEntryUShort(cinemaImageFileInfo, EmTagID.TAG_IMAGEWIDTH, xmlNodeList[0].InnerText, out thumbnailWidth);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                //縦幅
                xmlNodeList = xmlDocument.GetElementsByTagName(
                    string.Format("{0}:{1}", "xmpGImg", "height"));
                if (xmlNodeList.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }
                ushort thumbnailHeight = 0;
                // The parsed height and width are passed on below, so the bitmap size always
                // matches what was just recorded in the IFD.
                ret = this.setIfdEntryUShort(cinemaImageFileInfo, EmTagID.TAG_IMAGEHEIGHT, xmlNodeList[0].InnerText, out thumbnailHeight);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                //サムネイルデータ
                xmlNodeList = xmlDocument.GetElementsByTagName(
                    string.Format("{0}:{1}", "xmpGImg", "image"));
                if (xmlNodeList.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }
                //image取得
                ret = this.getImageFromThumbnailString(xmlNodeList[0].InnerText, thumbnailWidth, thumbnailHeight, ref image);
                // Base64 and bitmap errors are caught inside getImageFromThumbnailString and come
                // back as NG, not as exceptions.
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                // Exceptions of the application's own type become a plain NG return value.
                DortanexPhotoProUtility.Log("DortanexPhotoProException occurred msg:" + ex.Message, false);
                ret = EmReturn.NG;
            } 
            catch (Exception ex)
            {
                // Any other exception is logged and handed to throwDortanexException along with
                // the file name.
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                DortanexPhotoProException.throwDortanexException(ex, cinemaImageFileInfo.FileName, null);
            }

            return ret;
        }

        /// <summary>
        /// Ifdに文字列をushortで変換してセットする
        /// </summary>
        /// <param name="cinemaImageFileInfo"></param>
        /// <param name="tagId"></param>
        /// <param name="ushortString"></param>
        /// <param name="usValue"></param>
        /// <returns></returns>
        private EmReturn setIfdEntryUShort(ImageFileInfo cinemaImageFileInfo, EmTagID tagId, string ushortString, out ushort usValue)
        {
            usValue = 0;
            // Null, empty, non-numeric or out-of-range text such as "70000" all yield NG with
            // usValue left at 0, and no IFD entry is added.
            if (string.IsNullOrEmpty(ushortString))
            {
                return EmReturn.NG;
            }
            if (!ushort.TryParse(ushortString, out usValue))
            {
                return EmReturn.NG;
            }
            // The entry holds a single SHORT value, so count is 1.
            IfdEntry ifdEntry = new IfdEntry();
            ifdEntry.tagId = (uint)tagId;
            ifdEntry.fieldType = EmFieldType.SHORT;
            ifdEntry.Value.Add(usValue);
            ifdEntry.count = ifdEntry.Value.Count;
            cinemaImageFileInfo.addIfdEntry(ifdEntry);

            return EmReturn.OK;
        }

        /// <summary>
        /// base64文字列をImageオブジェクトに変換する
        /// </summary>
        /// <param name="thimnnailBase64String"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private EmReturn getImageFromThumbnailString(string thimnnailBase64String, ushort imageWidth, ushort imageHeight, ref System.Drawing.Image image)
        {
            EmReturn ret = EmReturn.OK;
            byte[] byteArray = null;

            // A malformed base64 string, or a zero width or height, which makes new Bitmap throw,
            // is turned into NG here; image keeps its previous value in either case.
            try
            {
                //base64をbyte配列へ変換
                byteArray = this.base64Decode(thimnnailBase64String);

                //byte配列をBitmapに変換
                image = this.byteArrayToBitmap(byteArray, imageWidth, imageHeight);
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("image decode error :" + ex.Message, false);
                ret = EmReturn.NG;
            }
            finally
            {
                // This only drops the local reference; the bitmap does not keep the array.
                byteArray = null;
            }

            return ret;
        }

        /// <summary>
        /// GetElementsByTagName matches the qualified name, so a Thumbnails element under a
        /// different prefix counts as absent.
        /// </summary>
        public bool isExistThumbnailTag(XmlDocument xmlDocument)
        {
            XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName("xmp:Thumbnails");

            if (xmlNodeList == null || xmlNodeList.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// サムネイルをxmpXmlに書き込む
        /// </summary>
        /// <param name="cinemaImageFileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn writeDngCinemaThumbnailToXmp(ImageFileInfo cinemaImageFileInfo, System.Drawing.Image image)
        {
            EmReturn ret = EmReturn.OK;
            byte[] thumbnailByteArray = null;

            try
            {
                //回転情報を見て画像の回転を加える（サムネイル登録）
                ushort orientation = 0;
                // RotateFlip changes the caller's image in place, so the rotation stays after this
                // method returns. If the orientation tag cannot be read, no rotation is applied.
                if (cinemaImageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation) == EmReturn.OK)
                {
                    // The mapping is 6 to Rotate270, 3 to Rotate180, and 8 to Rotate90. Any other
                    // value leaves the image as it is.
                    switch (orientation)
                    { 
                        case 6:
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case 3:
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 8:
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        default:
                            break;
                    }
                }

                //byte配列に変換
                FileIOComImage imgCom = new FileIOComImage();
                // The cast throws for any Image that is not a Bitmap; the catch below logs it and
                // hands it to throwDortanexException.
                thumbnailByteArray = imgCom.bitmapToByteArray((Bitmap)image);

                //base64に変換
                string base64ImageString = this.base64Encode(thumbnailByteArray);

                //DngCinemaXmpのXMLを開く
                FileIODngCinemaInfo fileIODngCinemaInfo = new FileIODngCinemaInfo();
                XmlDocument xmlDocument = fileIODngCinemaInfo.loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);

                // An existing thumbnail is never replaced. The XMP file is saved only when a new
                // one has been added, and otherwise the encoded string is discarded.
                if (!isExistThumbnailTag(xmlDocument))
                {
                    //xml用DOM作成
                    FileIODngCinemaImage fileIODngCinemaImage = new FileIODngCinemaImage();
                    // Width and height are read after rotation, so for orientations 6 and 8 they
                    // are the swapped values. Example: a 160x120 image is recorded as 120x160.
                    ret = fileIODngCinemaImage.createThumbnailXml(xmlDocument, image.Width, image.Height, base64ImageString);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    //xmlファイル書き込み
                    fileIODngCinemaInfo.saveXmpXmlDocument(xmlDocument, cinemaImageFileInfo.DNGCinemaXMPFileName);
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message, false);
                DortanexPhotoProException.throwDortanexException(ex, cinemaImageFileInfo.FileName, null);
            }
            finally
            {
                thumbnailByteArray = null;
            }

            return ret;
        }

        /// <summary>
        /// 変更無しのxmpXmlにサムネイル情報を作成する
        /// </summary>
        /// <param name="newXmlDocument"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="base64ImageString"></param>
        /// <returns></returns>
        private EmReturn createThumbnailXml(XmlDocument newXmlDocument, int imageWidth, int imageHeight, string base64ImageString)
        {
            //サムネイルを入れ込む"rdf:Description"のノードを取得
            XmlNodeList nodeListDescription = newXmlDocument.GetElementsByTagName("rdf:Description");
            // A document without rdf:Description cannot take the thumbnail, so FILE_ERROR is
            // returned and the caller skips the save.
            if (nodeListDescription == null ||
                nodeListDescription.Count <= 0)
            {
                return EmReturn.FILE_ERROR;
            }
            // When there are several Description nodes, only the first receives the thumbnail.
            XmlNode xmlNodeDescription = nodeListDescription[0];

            //追加するパラメータの作成
            XmlElement xmlElementThumbnails = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "xmp", "Thumbnails"), "http://ns.adobe.com/xap/1.0/");

            // The resulting nesting is xmp:Thumbnails, then rdf:Alt, then one rdf:li with
            // parseType Resource that holds width, height, format and image.
            // readDngThumbnailFromXmp finds the leaf elements by these same qualified names.
            XmlElement xmlElementAlt = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "rdf", "Alt"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            XmlElement xmlElementLi = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "rdf", "li"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            XmlAttribute xmlAttributeParseType = newXmlDocument.CreateAttribute(
                string.Format("{0}:{1}", "rdf", "parseType"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            xmlAttributeParseType.Value = "Resource";
            xmlElementLi.Attributes.Append(xmlAttributeParseType);

            XmlElement xmlElementWidth = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "xmpGImg", "width"), "https://www.photo-vendor.example/");
            xmlElementWidth.InnerText = imageWidth.ToString();

            XmlElement xmlElementHeight = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "xmpGImg", "height"), "https://www.photo-vendor.example/");
            xmlElementHeight.InnerText = imageHeight.ToString();

            XmlElement xmlElementFormat = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "xmpGImg", "format"), "https://www.photo-vendor.example/");
            // The format is always written as the fixed text JPEG, whatever the encoding produced
            // by bitmapToByteArray.
            xmlElementFormat.InnerText = "JPEG";

            XmlElement xmlElementImage = newXmlDocument.CreateElement(
                string.Format("{0}:{1}", "xmpGImg", "image"), "https://www.photo-vendor.example/");
            xmlElementImage.InnerText = base64ImageString;

            //パラメータ追加
            xmlElementLi.AppendChild(xmlElementWidth);
            xmlElementLi.AppendChild(xmlElementHeight);
            xmlElementLi.AppendChild(xmlElementFormat);
            xmlElementLi.AppendChild(xmlElementImage);

            xmlElementAlt.AppendChild(xmlElementLi);
            xmlElementThumbnails.AppendChild(xmlElementAlt);

            // Nothing is written to disk here; the caller saves the changed document.
            xmlNodeDescription.AppendChild(xmlElementThumbnails);

            return EmReturn.OK;
        }

        /// <summary>
        /// 不明
        /// </summary>
        /// <returns></returns>
        private bool thumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// バイト配列をBASE64文字列に変換する
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns></returns>
        public string base64Encode(byte[] byteData)
        {
            string base64String = Convert.ToBase64String(byteData);
            return base64String;
        }

        /// <summary>
        /// BASE64文字列をバイト配列に変換する
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public byte[] base64Decode(string base64String)
        {
            // FromBase64String throws FormatException on invalid input, and
            // getImageFromThumbnailString turns that into NG.
            byte[] bytes = Convert.FromBase64String(base64String);
            return bytes;
        }

        /// <summary>
        /// バイト配列をImageに変換する
        /// </summary>
        /// <param name="rgbValues"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <returns></returns>
        public Bitmap byteArrayToBitmap(byte[] rgbValues, ushort imageWidth, ushort imageHeight)
        {
            // Bitmap throws ArgumentException when either size is 0.
            Bitmap bmp = new Bitmap(imageWidth, imageHeight);
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            System.Drawing.Imaging.BitmapData bmpData =
                                    bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            IntPtr iPtr = bmpData.Scan0;
            // Stride can be negative for bottom-up layouts, so its absolute value is used.
            // Example: for 160x120 at 32bpp the stride is 640, giving a buffer of 76800 bytes. A
            // shorter array fills only the leading rows, and extra bytes are ignored.
            int copyLength = Math.Min(rgbValues.Length, Math.Abs(bmpData.Stride) * bmpData.Height);
            // The bytes are copied as raw pixel data in the locked 32bpp ARGB layout; they are not
            // decoded as a compressed image.
            System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, iPtr, copyLength);
            bmp.UnlockBits(bmpData);
            return bmp;
        }
    }
}
