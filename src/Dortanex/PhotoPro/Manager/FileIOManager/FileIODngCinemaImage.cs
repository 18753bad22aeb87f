/*
 * Stores and recovers a small preview image inside the XMP sidecar of a cinema DNG sequence.
 * Writing turns an SKImage into raw 4-byte-per-pixel BGRA data and base64-encodes it. It then
 * appends the data with its width and height under the first rdf:Description, but only when no
 * xmp:Thumbnails block exists yet. Reading takes the first xmpGImg:width, xmpGImg:height and
 * xmpGImg:image elements and records width and height as IFD entries on the ImageFileInfo. It then
 * rebuilds the image by swapping the blue and red bytes into RGBA order. Both directions load the
 * sidecar through FileIODngCinemaInfo at ImageFileInfo.DNGCinemaXMPFileName.
 */
using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// cinema dngの整理前は，SPP_metadata.xmpの再構築が必要となるため，Image用のクラスを分離した．
    /// </summary>
    public class FileIODngCinemaImage
    {
        /// <summary>
        /// Read thumbnail image from xmp file
        /// </summary>
        /// <param name="cinemaImageFileInfo"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public EmReturn readDngThumbnailFromXmp(ImageFileInfo cinemaImageFileInfo, ref SKImage image)
        {
            // Each lookup below takes the first matching element in document order, so the first
            // thumbnail block wins if there are several. A missing element gives NOT_IMAGE rather
            // than NG.
            EmReturn rtn = EmReturn.OK;
            try
            {
                FileIODngCinemaInfo fileIODngCinemaInfo = new FileIODngCinemaInfo();
                XmlDocument xmlDocument = fileIODngCinemaInfo.loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);

                var elments = xmlDocument.GetElementsByTagName(string.Format("{0}:{1}", "xmpGImg", "width"));
                if (elments.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }

                // Width is parsed and added as a TAG_IMAGEWIDTH entry before height is looked up,
                // so a later failure still leaves that entry on cinemaImageFileInfo.
                ushort imageWidth = 0;
                rtn = setIfdEntryUShort(cinemaImageFileInfo, EmTagID.TAG_IMAGEWIDTH, elments[0].InnerText, out imageWidth);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                elments = xmlDocument.GetElementsByTagName(string.Format("{0}:{1}", "xmpGImg", "height"));
                if (elments.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }

                ushort imageHeight = 0;
                rtn = setIfdEntryUShort(cinemaImageFileInfo, EmTagID.TAG_IMAGEHEIGHT, elments[0].InnerText, out imageHeight);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                elments = xmlDocument.GetElementsByTagName(string.Format("{0}:{1}", "xmpGImg", "image"));
                if (elments.Count <= 0)
                {
                    return EmReturn.NOT_IMAGE;
                }
                // The image text must hold base64 of the raw pixel layout produced by
                // imageToByteArray, at least width × height × 4 bytes, not an encoded picture
                // file.
                rtn = getImageFromThumbnailString(elments[0].InnerText, imageWidth, imageHeight, ref image);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("DortanexPhotoProException occurred msg:" + ex.Message, false);
                rtn = EmReturn.NG;
            }
            catch (Exception ex1)
            {
                // Other exceptions are logged and handed to throwDortanexException with the file
                // name instead of being mapped to a return code.
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex1.Message, false);
                DortanexPhotoProException.throwDortanexException(ex1, cinemaImageFileInfo.FileName);
            }

            return rtn;
        }

        /// <summary>
        /// Accepts only text that UInt16.TryParse reads as 0 to 65535. For example, "384" yields
        /// usValue 384 and one SHORT entry with count 1, while "" or "70000" returns NG with
        /// usValue 0 and adds nothing.
        /// </summary>
        private EmReturn setIfdEntryUShort(ImageFileInfo cinemaImageFileInfo, EmTagID tagId, string ushortString, out ushort usValue)
        {
            usValue = 0;
            if (string.IsNullOrEmpty(ushortString))
            {
                return EmReturn.NG;
            }

            if (!UInt16.TryParse(ushortString, out usValue))
            {
                return EmReturn.NG;
            }

            IfdEntry tagInfo = new IfdEntry();
            tagInfo.tagId = (uint)tagId;
            tagInfo.fieldType = EmFieldType.SHORT;
            tagInfo.Value.Add(usValue);
            tagInfo.count = tagInfo.Value.Count;

            cinemaImageFileInfo.addIfdEntry(tagInfo);

            return EmReturn.OK;
        }

        /// <summary>
        /// Any decode failure, such as malformed base64 or pixel data shorter than width × height ×
        /// 4, is logged and becomes NG. image is assigned only after a full decode, so on failure
        /// the caller's reference is unchanged.
        /// </summary>
        private EmReturn getImageFromThumbnailString(string thimnnailBase64String, ushort imageWidth, ushort imageHeight, ref SKImage image)
        {
            EmReturn rtn = EmReturn.OK;

            var rgbValues = default(byte[]);
            try
            {
                rgbValues = base64Decode(thimnnailBase64String);
                image = byteArrayToImage(rgbValues, imageWidth, imageHeight);
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.Log("image decode error :" + ex1.Message, false);
                rtn = EmReturn.NG;
            }
            finally
            {
                rgbValues = null;
            }

            return rtn;
        }
        /// <summary>
        /// Matches by the qualified name xmp:Thumbnails, so a block is found only when it uses
        /// exactly that prefix.
        /// </summary>
        public bool isExistThumbnailTag(XmlDocument xmlDocument)
        {
            var elements = xmlDocument.GetElementsByTagName("xmp:Thumbnails");

            if (elements == null || elements.Count <= 0)
            {
                return false;
            }

            return true;
        }
        public EmReturn writeDngCinemaThumbnailToXmp(ImageFileInfo cinemaImageFileInfo, SKImage image)
        {
            EmReturn rtn = EmReturn.OK;
            var byteArray = default(byte[]);

            try
            {
                // Rotates for orientation 3, 6 and 8 before encoding so the stored pixels are
                // upright; any other value or a missing tag leaves the image as given. image is a
                // by-value parameter, so a replacement made through ref changes only this method's
                // reference, not the caller's.
                ushort orientation = 0;
                if (cinemaImageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation) == EmReturn.OK)
                {
                    switch (orientation)
                    {
                        case 3:
                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate180FlipNone);
                            break;
                        case 6:
                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate270FlipNone);
                            break;
                        case 8:
                            FileIOUtility.RotateFlip(ref image, FileIOUtility.RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                }

                // For a 384 × 216 image this gives 384 × 216 × 4 = 331,776 bytes, which base64
                // turns into 442,368 characters.
                byteArray = imageToByteArray(image);
                string base64ImageString = base64Encode(byteArray);
                FileIODngCinemaInfo fileIODngCinemaInfo = new FileIODngCinemaInfo();
                XmlDocument newXmlDocument = fileIODngCinemaInfo.loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);

                // An existing thumbnail block is kept as it is: nothing is saved and OK is
                // returned.
                if (!isExistThumbnailTag(newXmlDocument))
                {
                    FileIODngCinemaImage fileIODngCinemaImage = new FileIODngCinemaImage();
                    // Width and height are read from image after the rotation above, so they
                    // describe the stored pixels.
                    rtn = fileIODngCinemaImage.createThumbnailXml(newXmlDocument, image.Width, image.Height, base64ImageString);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }
                    fileIODngCinemaInfo.saveXmpXmlDocument(newXmlDocument, cinemaImageFileInfo.DNGCinemaXMPFileName);
                }
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex1.Message, false);
                DortanexPhotoProException.throwDortanexException(ex1, cinemaImageFileInfo.FileName);
            }
            finally
            {
                byteArray = null;
            }

            return rtn;
        }

        /// <summary>
        /// Builds xmp:Thumbnails containing rdf:Alt, which contains rdf:li with parseType Resource.
        /// The rdf:li holds width, height, format and image in that order. The block is appended to
        /// the first rdf:Description; with no Description nothing is added and FILE_ERROR is
        /// returned.
        /// </summary>
        private EmReturn createThumbnailXml(XmlDocument newXmlDocument, int imageWidth, int imageHeight, string base64ImageString)
        {
            var descriptionElments = newXmlDocument.GetElementsByTagName("rdf:Description");
            if (descriptionElments == null || descriptionElments.Count <= 0)
            {
                return EmReturn.FILE_ERROR;
            }

            var descriptionElment = descriptionElments[0];

            XmlElement thumnnailElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "xmp", "Thumbnails"), "http://ns.adobe.com/xap/1.0/");
            XmlElement rdfAltElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "rdf", "Alt"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            XmlElement rdfLiElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "rdf", "li"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");

            XmlAttribute parseTypeAttribute = newXmlDocument.CreateAttribute(string.Format("{0}:{1}", "rdf", "parseType"), "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            parseTypeAttribute.Value = "Resource";

            rdfLiElment.Attributes.Append(parseTypeAttribute);

            XmlElement xmlThumbnailWidthElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "xmpGImg", "width"), "https://www.imaging-vendor.example/");
            xmlThumbnailWidthElment.InnerText = imageWidth.ToString();

            XmlElement xmlThumbnailHeightElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "xmpGImg", "height"), "https://www.imaging-vendor.example/");
            xmlThumbnailHeightElment.InnerText = imageHeight.ToString();

            XmlElement xmlThumbmnailFormatElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "xmpGImg", "format"), "https://www.imaging-vendor.example/");
            xmlThumbmnailFormatElment.InnerText = "JPEG";

            XmlElement xmlThumbmnailImageElment = newXmlDocument.CreateElement(string.Format("{0}:{1}", "xmpGImg", "image"), "https://www.imaging-vendor.example/");
            xmlThumbmnailImageElment.InnerText = base64ImageString;

            {
                // The subtree is assembled bottom-up and attached to the document only in the last
                // step, once every element exists.
                rdfLiElment.AppendChild(xmlThumbnailWidthElment);
                rdfLiElment.AppendChild(xmlThumbnailHeightElment);
                rdfLiElment.AppendChild(xmlThumbmnailFormatElment);
                rdfLiElment.AppendChild(xmlThumbmnailImageElment);

                rdfAltElment.AppendChild(rdfLiElment);
                thumnnailElment.AppendChild(rdfAltElment);
                descriptionElment.AppendChild(thumnnailElment);
            }

            return EmReturn.OK;
        }

        #region thumbnail

        private bool thumbnailCallback()
        {
            return false;
        }

        public string base64Encode(byte[] byteData)
        {
            string retValue;

            retValue = Convert.ToBase64String(byteData);

            return retValue;

        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on malformed text;
        /// getImageFromThumbnailString's catch turns that into NG.
        /// </summary>
        public byte[] base64Decode(string base64String)
        {
            var retValue = default(byte[]);

            retValue = Convert.FromBase64String(base64String);

            return retValue;
        }

        /// <summary>
        /// Allocates an unmanaged buffer of width × height × 4 bytes and has Skia convert the
        /// pixels into it as BGRA8888, with rows packed at width × 4 bytes. The buffer is then
        /// copied into a managed array and freed.
        /// </summary>
        public byte[] imageToByteArray(SKImage srcImage)
        {
            int memoryByteSize = srcImage.Width * srcImage.Height * 4;

            var imagePointer = Marshal.AllocHGlobal(memoryByteSize);
            SKImageInfo dstImageInfo = new SKImageInfo(srcImage.Width, srcImage.Height, SKColorType.Bgra8888);
            srcImage.ReadPixels(dstImageInfo, imagePointer);

            byte[] rgbValues = new byte[memoryByteSize];
            Marshal.Copy(imagePointer, rgbValues, 0, memoryByteSize);
            Marshal.FreeHGlobal(imagePointer);

            return rgbValues;
        }

        /// <summary>
        /// Expects the layout imageToByteArray produces, BGRA rows packed at width × 4 bytes, and
        /// returns an RGBA image.
        /// </summary>
        public unsafe SKImage byteArrayToImage(byte[] rgbValues, ushort imageWidth, ushort imageHeight)
        {
            // The size product is computed in long. For 65535 × 65535 × 4 it is 17,179,344,900,
            // which would overflow int and could let a short array through.
            if (rgbValues == null || rgbValues.Length < (long)imageWidth * imageHeight * 4)
            {
                throw new ArgumentException("pixel data is shorter than the image size", nameof(rgbValues));
            }

            // Alpha is declared premultiplied and copied unchanged, so the input is taken as
            // already premultiplied.
            var skBitmap = new SKBitmap((int)imageWidth, (int)imageHeight, SKColorType.Rgba8888, SKAlphaType.Premul);

            var imagePointer = skBitmap.GetPixels();
            byte* imageBufferPointer = (byte*)imagePointer.ToPointer();

            fixed (byte* dataP = rgbValues)
            {
                // One running index serves both buffers. This holds because both use 4 bytes per
                // pixel and the bitmap allocated here has rows of width × 4 bytes. Bytes 0 and 2
                // are swapped, so a source pixel B=10, G=20, R=30, A=255 is stored as 30, 20, 10,
                // 255.
                int pixelIndex = 0;
                for (int y = 0; y < skBitmap.Height; y++)
                {
                    for (int x = 0; x < skBitmap.Width; x++)
                    {
                        imageBufferPointer[pixelIndex + 0] = dataP[pixelIndex + 2];
                        imageBufferPointer[pixelIndex + 1] = dataP[pixelIndex + 1];
                        imageBufferPointer[pixelIndex + 2] = dataP[pixelIndex + 0];
                        imageBufferPointer[pixelIndex + 3] = dataP[pixelIndex + 3];
                        pixelIndex += 4;
                    }
                }
            }

            return SKImage.FromBitmap(skBitmap);
        }
        #endregion thumbnail
    }
}
