using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using System.Text;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

#if __MACOS__ || __MACCATALYST__
using AppKit;
#endif

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    class FileIODngProcess6PrivateDataImage
    {

        public EmReturn readDngPrivateDataPreview(ImageFileInfo imageFileInfo, ref SKImage image, EmColor color = EmColor.NON)
        {
            EmReturn emRCD = EmReturn.OK;
            Byte[] imageArray = null;
            bool isTumbnailOrPreview = false;

            try
            {
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();

                bool isMonochome = false;

                //画像がMONOCHOME/COLORかを取得
                emRCD = getIsMonochromeMode(imageFileInfo, color, ref isMonochome);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }

                emRCD = readComDngPrivateData(imageFileInfo, isTumbnailOrPreview, isMonochome, out imageArray);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }

                image = SKImage.FromEncodedData(imageArray);
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(ex, imageFileInfo.FileName);
            }
            finally
            {
                imageArray = null;

            }

            //メモリ開放
            DortanexPhotoProUtility.garbageCollect();

            return emRCD;
        }

#if __MACOS__ || __MACCATALYST__
        public EmReturn readDngPrivateDataPreviewForMac(ImageFileInfo imageFileInfo, ref NSImage image, EmColor color = EmColor.NON)
        {
            EmReturn emRCD = EmReturn.OK;
            Byte[] imageArray = null;
            bool isTumbnailOrPreview = false;

            try
            {
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();

                bool isMonochome = false;

                //画像がMONOCHOME/COLORかを取得
                emRCD = getIsMonochromeMode(imageFileInfo, color, ref isMonochome);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }

                emRCD = readComDngPrivateData(imageFileInfo, isTumbnailOrPreview, isMonochome, out imageArray);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }

                image = new NSImage(Foundation.NSData.FromArray(imageArray));
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(ex, imageFileInfo.FileName);
            }
            finally
            {
                imageArray = null;

            }

            //メモリ開放
            DortanexPhotoProUtility.garbageCollect();

            return emRCD;
        }
#endif
        public EmReturn readDngPrivateDataThumbnail(ImageFileInfo imageFileInfo, EmColor color, ref SKImage image)
        {
            EmReturn emRCD = EmReturn.OK;
            Byte[] imageArray = null;
            bool isTumbnailOrPreview = false;

            try
            {
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();

                bool isMonochome = false;

                //画像がMONOCHOME/COLORかを取得
                emRCD = getIsMonochromeMode(imageFileInfo, color, ref isMonochome);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }
                emRCD = readComDngPrivateData(imageFileInfo, isTumbnailOrPreview, isMonochome, out imageArray);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }

                SKImage orgImage = SKImage.FromEncodedData(imageArray);

                image = resizePrevieToThumbnail(orgImage);
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("--Exception occurred msg:" + ex.Message);
                //メモリ開放
                DortanexPhotoProUtility.garbageCollect();
                DortanexPhotoProException.throwDortanexException(ex, imageFileInfo.FileName);
            }
            finally
            {
                imageArray = null;
            }

            //メモリ開放
            DortanexPhotoProUtility.garbageCollect();

            return emRCD;
        }

        SKImage resizePrevieToThumbnail(SKImage orgImage)
        {
            int THUMB_MAXW = 160;
            int THUMB_MAXH = 120;

            int newWid = THUMB_MAXW;
            int newHit = THUMB_MAXH;

            if ((orgImage.Width * THUMB_MAXH) > (orgImage.Height * THUMB_MAXW))
            {
                newWid = THUMB_MAXW;
                newHit = orgImage.Height * newWid / orgImage.Width;
            }
            else
            {
                newWid = orgImage.Width * newHit / orgImage.Height;
                newHit = THUMB_MAXH;
            }

            return FileIOUtility.ImageResize(orgImage, newWid, newHit, SKFilterQuality.Medium);
        }

        private EmReturn readComDngPrivateData(ImageFileInfo imageFileInfo, bool isTumbnailOrPreview, bool isMonochome, out Byte[] imageArray)
        {
            imageArray = null;

            Byte[] headerArray = null;

            PrivateImageParam privateImageParam = new PrivateImageParam();

            EmReturn emRCD = getImageParam(imageFileInfo, isTumbnailOrPreview, isMonochome, ref privateImageParam);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            try
            {
                using (FileStream streamInput = new FileStream(imageFileInfo.FileName, FileMode.Open, FileAccess.Read))
                {
                    headerArray = new Byte[ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                    headerArray[0] = 66;
                    headerArray[1] = 77;

                    Byte[] intArray;
                    ushort samplesPerPixel = 0;
                    emRCD = imageFileInfo.getTagValue(EmTagID.TAG_SAMPLESPERPIXEL, ref samplesPerPixel);
                    if (emRCD != EmReturn.OK)
                    {
                        return emRCD;
                    }
                    intArray = BitConverter.GetBytes(privateImageParam.Width * privateImageParam.Height * samplesPerPixel);
                    intArray.CopyTo(headerArray, 2);
                    intArray = BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_HEADER_SIZE);
                    intArray.CopyTo(headerArray, 10);
                    intArray = BitConverter.GetBytes(ImageFileInfo.TOKEN_BMP_INFO_HEADER_SIZE);
                    intArray.CopyTo(headerArray, 14);
                    intArray = BitConverter.GetBytes((int)privateImageParam.Width);
                    intArray.CopyTo(headerArray, 18);
                    intArray = BitConverter.GetBytes((int)privateImageParam.Height * -1);
                    intArray.CopyTo(headerArray, 22);

                    Byte[] shortArray;

                    shortArray = BitConverter.GetBytes((ushort)1);
                    shortArray.CopyTo(headerArray, 26);
                    shortArray = BitConverter.GetBytes((ushort)(privateImageParam.BitPerSampleArray[0]*8));
                    shortArray.CopyTo(headerArray, 28);

                    uint imageByteCount = privateImageParam.ByteCounts;

                    long imageOffset = (long)privateImageParam.Offsets;
                    if (imageOffset > streamInput.Length ||
                        (long)imageByteCount > streamInput.Length - imageOffset ||
                        (long)imageByteCount > (long)int.MaxValue - ImageFileInfo.TOKEN_BMP_HEADER_SIZE)
                    {
                        return EmReturn.NOT_IMAGE;
                    }

                    streamInput.Seek(imageOffset, SeekOrigin.Begin);

                    if (privateImageParam.BitPerSampleArray[0] != 8)
                    {
                        imageArray = new Byte[(int)imageByteCount + ImageFileInfo.TOKEN_BMP_HEADER_SIZE];
                        headerArray.CopyTo(imageArray, 0);
                        streamInput.Read(imageArray, ImageFileInfo.TOKEN_BMP_HEADER_SIZE, (int)imageByteCount);
                    }
                    else
                    {
                        imageArray = new Byte[(int)imageByteCount];
                        streamInput.Read(imageArray, 0, (int)imageByteCount);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                headerArray = null;
            }

            return EmReturn.OK;
        }

        public EmReturn getIsMonochromeMode(ImageFileInfo imageFileInfo, EmColor color, ref bool isMonochome)
        {
            EmReturn emRCD = EmReturn.OK;

            switch (color)
            {
                case EmColor.COLOR:
                    isMonochome = false;
                    break;
                case EmColor.MONOCHROME:
                    isMonochome = true;
                    break;
                default:
                    uint markbits = 0;
                    emRCD = imageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref markbits);
                    if (emRCD != EmReturn.OK)
                    {
                        return emRCD;
                    }
                    isMonochome = (markbits & 0x00000002) != 0;
                    break;
            }

            emRCD = checkColorModeByExistImage(imageFileInfo, ref isMonochome);            

            return emRCD;
        }

        private EmReturn checkColorModeByExistImage(ImageFileInfo imageFileInfo, ref bool isMonochome)
        {
            EmReturn emRCD = EmReturn.OK;
            ushort imageThumbExistState = 0;

            emRCD = imageFileInfo.getTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, ref imageThumbExistState);
            if (emRCD != EmReturn.OK)
            {
                return EmReturn.NOT_IMAGE;
            }

            switch ((EmPrivateImageThumbExistState)imageThumbExistState)
            {
                case EmPrivateImageThumbExistState.TAG_COLOR_ONLY:
                    isMonochome = false;
                    break;
                case EmPrivateImageThumbExistState.TAG_MONO_ONLY:
                    isMonochome = true;
                    break;
                case EmPrivateImageThumbExistState.TAG_BOTH_EXIST:
                    break;
                default:
                    emRCD = EmReturn.NOT_IMAGE;
                    break;
            }

            return emRCD;
        }

        private EmTagKindDNGImage getEmTagKindDNGImage(bool isTumbnailOrPreview, bool isMonochome)
        {
            EmTagKindDNGImage emTagKindDNGImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;

            if (isTumbnailOrPreview)
            {
                emTagKindDNGImage = isMonochome ? EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW : EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
            }
            else
            {
                emTagKindDNGImage = isMonochome ? EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW : EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
            }

            return emTagKindDNGImage;
        }

        public EmReturn getImageParam(ImageFileInfo imageFileInfo, bool isTumbnailOrPreview, bool isMonochome, ref PrivateImageParam privateImageParam)
        {
            EmReturn emRCD = EmReturn.OK;

            EmTagKindDNGImage emTagKindDNGImage = getEmTagKindDNGImage(isTumbnailOrPreview, isMonochome);

            //モノクロ(カラー)画像存在状態を取得
            ushort imageThumbExistState = 0;
            emRCD = imageFileInfo.getTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, ref imageThumbExistState);
            if (emRCD != EmReturn.OK)
            {
                return EmReturn.NOT_IMAGE;
            }
            else
            {
                EmPrivateImageThumbExistState emThumbExistState = (EmPrivateImageThumbExistState)imageThumbExistState;

                //要求された画像が存在するかチェック
                if (isMonochome)
                {
                    if ((emThumbExistState != EmPrivateImageThumbExistState.TAG_MONO_ONLY) &&
                        (emThumbExistState != EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                    {
                        return EmReturn.NOT_IMAGE;
                    }
                }
                else
                {
                    if ((emThumbExistState != EmPrivateImageThumbExistState.TAG_COLOR_ONLY) &&
                        (emThumbExistState != EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                    {
                        return EmReturn.NOT_IMAGE;
                    }
                }
            }

            ushort imageWidth = 0;
            EmTagID eTagIDPreImageWidth = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            emRCD = imageFileInfo.getTagValue(eTagIDPreImageWidth, ref imageWidth);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort imageHight = 0;
            EmTagID eTagIDPreImageHight = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            emRCD = imageFileInfo.getTagValue(eTagIDPreImageHight, ref imageHight);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort[] bitPerSampleArray = new ushort[3];
            EmTagID eTagIDPreBitPerSample = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            emRCD = imageFileInfo.getTagValue(eTagIDPreBitPerSample, ref bitPerSampleArray);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort compression = 0;
            EmTagID eTagIDPreCompression = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
            emRCD = imageFileInfo.getTagValue(eTagIDPreCompression, ref compression);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort interPretation = 0;
            EmTagID eTagIDPreInterPretation = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
            emRCD = imageFileInfo.getTagValue(eTagIDPreInterPretation, ref interPretation);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            uint offSet = 0;
            EmTagID eTagIDPreOffSet = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            emRCD = imageFileInfo.getTagValue(eTagIDPreOffSet, ref offSet);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            IfdEntry ifdDngPrivateData = imageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
            if (ifdDngPrivateData == null)
            {
                return EmReturn.NOT_EXIST;
            }
            offSet += ifdDngPrivateData.valueOffset;

            uint imageBytes = 0;
            EmTagID eTagIDPreImageBytes = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            emRCD = imageFileInfo.getTagValue(eTagIDPreImageBytes, ref imageBytes);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            privateImageParam.Width = imageWidth;
            privateImageParam.Height = imageHight;
            privateImageParam.BitPerSampleArray = bitPerSampleArray;
            privateImageParam.Compression = compression;
            privateImageParam.PhotometricInterpretation = interPretation;
            privateImageParam.Offsets = offSet;
            privateImageParam.ByteCounts = imageBytes;

            return emRCD;
        }

        public EmTagID makeDNGPrivateDataTagID(EmTagKindDNGImage emTagKindDNGImage, EmTagID dngTagID)
        {
            uint privateDataTagID = 0x00300000u | (uint)emTagKindDNGImage | (uint)dngTagID;
            return (EmTagID)privateDataTagID;
        }

        public EmPrivateImageThumbExistState checkDNGPrivateDataIFState(bool isMonochome, Ifd newPrivateDataIFD)
        {
            EmPrivateImageThumbExistState newImageThumbExistState = EmPrivateImageThumbExistState.TAG_NON;

            bool isTumbnailOrPreview = true;
            EmTagKindDNGImage targetTumbKingKind = getEmTagKindDNGImage(isTumbnailOrPreview, isMonochome);
            EmTagID targetTumbTagID = makeDNGPrivateDataTagID(targetTumbKingKind, EmTagID.TAG_DNG_IMAGE_WIDTH);
            IfdEntry oldIfdEntry = newPrivateDataIFD.findIfdEntry(targetTumbTagID);

            EmTagKindDNGImage refTumbKingKind = getEmTagKindDNGImage(isTumbnailOrPreview, !isMonochome);
            EmTagID refTumbTagID = makeDNGPrivateDataTagID(refTumbKingKind, EmTagID.TAG_DNG_IMAGE_WIDTH);
            IfdEntry refOldIfdEntry = newPrivateDataIFD.findIfdEntry(refTumbTagID);

            if (oldIfdEntry == null)
            {
                if (refOldIfdEntry == null)
                {
                    newImageThumbExistState = EmPrivateImageThumbExistState.TAG_NON;
                }
                else
                {
                    newImageThumbExistState = isMonochome ? EmPrivateImageThumbExistState.TAG_COLOR_ONLY : EmPrivateImageThumbExistState.TAG_MONO_ONLY;
                }
            }
            else
            {
                if (refOldIfdEntry == null)
                {
                    newImageThumbExistState = isMonochome ? EmPrivateImageThumbExistState.TAG_MONO_ONLY : EmPrivateImageThumbExistState.TAG_COLOR_ONLY;
                }
                else
                {
                    newImageThumbExistState = EmPrivateImageThumbExistState.TAG_BOTH_EXIST;
                }
            }

            return newImageThumbExistState;
        }

        public EmReturn createDNGPrivateDataIFD(bool isMonochome, Ifd newPrivateDataIFD, EmPrivateImageThumbExistState preImageExistState, out EmPrivateImageThumbExistState newImageExistState)
        {
            EmReturn emRCD = EmReturn.OK;

            newImageExistState = preImageExistState;
            EmTagKindDNGImage emTagKindPrivateImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;

            if (isMonochome)
            {
                if ((preImageExistState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY) ||
                    (preImageExistState == EmPrivateImageThumbExistState.TAG_NON))
                {

                    emTagKindPrivateImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                    createDNGPrivateDataImageIFD(emTagKindPrivateImage, newPrivateDataIFD);

                    emTagKindPrivateImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;
                    createDNGPrivateDataImageIFD(emTagKindPrivateImage, newPrivateDataIFD);

                    if (preImageExistState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY)
                    {
                        newImageExistState = EmPrivateImageThumbExistState.TAG_BOTH_EXIST;
                    }
                    else
                    {
                        newImageExistState = EmPrivateImageThumbExistState.TAG_MONO_ONLY;
                    }
                }
            }
            else
            {
                if ((preImageExistState == EmPrivateImageThumbExistState.TAG_MONO_ONLY) ||
                    (preImageExistState == EmPrivateImageThumbExistState.TAG_NON))
                {
                    emTagKindPrivateImage = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                    createDNGPrivateDataImageIFD(emTagKindPrivateImage, newPrivateDataIFD);

                    emTagKindPrivateImage = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
                    createDNGPrivateDataImageIFD(emTagKindPrivateImage, newPrivateDataIFD);

                    if (preImageExistState == EmPrivateImageThumbExistState.TAG_MONO_ONLY)
                    {
                        newImageExistState = EmPrivateImageThumbExistState.TAG_BOTH_EXIST;
                    }
                    else
                    {
                        newImageExistState = EmPrivateImageThumbExistState.TAG_COLOR_ONLY;
                    }
                }
            }

            return emRCD;
        }

        private void createDNGPrivateDataImageIFD(EmTagKindDNGImage emTagKindDNGImage, Ifd newIfd)
        {
            ushort parentData = 0;
            uint parentDataLong = 0;
            EmTagID privateTagID = EmTagID.TAG_DNG_IMAGE_THUMBEXIST;
            IfdEntry privateIfdEntry = null;

            if (newIfd.findIfdEntry(EmTagID.TAG_DNG_IMAGE_THUMBEXIST) == null)
            {
                privateTagID = EmTagID.TAG_DNG_IMAGE_THUMBEXIST;
                privateIfdEntry = new IfdEntry();
                privateIfdEntry.Value.Add(parentData);
                privateIfdEntry.count = 1;
                privateIfdEntry.valueSize = 0;
                privateIfdEntry.fieldType = EmFieldType.SHORT;
                privateIfdEntry.tagId = (uint)privateTagID;
                newIfd.addEntry(privateIfdEntry);
            }

            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.SHORT;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);
            
            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.SHORT;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);
            
            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.count = 3;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.SHORT;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);

            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.SHORT;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);
            
            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentData);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.SHORT;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);

            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentDataLong);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.LONG;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);

            privateTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            privateIfdEntry = new IfdEntry();
            privateIfdEntry.Value.Add(parentDataLong);
            privateIfdEntry.count = 1;
            privateIfdEntry.valueSize = 0;
            privateIfdEntry.fieldType = EmFieldType.LONG;
            privateIfdEntry.tagId = (uint)privateTagID;
            newIfd.addEntry(privateIfdEntry);
        }

        public EmReturn setDNGPrivateDataImageIFD(ImageFileInfo imageFileInfo, EmTagKindDNGImage emTagKindDNGImage, Ifd newifd, ushort imageWidth, ushort imageHeight, uint imageSize, EmTagID eTagIDPreBitPerSample, EmTagID eTagIDPreCompression, EmTagID eTagIDPreInterPretation)
        {
            EmReturn emRCD = EmReturn.OK;

            EmTagID emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_WIDTH);
            emRCD = newifd.setTagValue(emTagID, imageWidth);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_HEIGHT);
            emRCD = newifd.setTagValue(emTagID, imageHeight);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort[] bitparSample = new ushort[3] { 8, 8, 8 };
            emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BITPERSAMPLE);
            emRCD = newifd.setTagValue(emTagID, bitparSample);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }

            ushort compression = 0;
            emRCD = imageFileInfo.getTagValue(eTagIDPreCompression, ref compression);
            if (emRCD == EmReturn.OK)
            {
                emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_COMPRESSION);
                emRCD = newifd.setTagValue(emTagID, compression);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }
            }
            else
            {
                return emRCD;
            }

            ushort interPretation = 0;
            emRCD = imageFileInfo.getTagValue(eTagIDPreInterPretation, ref interPretation);
            if (emRCD == EmReturn.OK)
            {
                emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_PHOTOMETRIC_INTERPRETATION);
                emRCD = newifd.setTagValue(emTagID, interPretation);
                if (emRCD != EmReturn.OK)
                {
                    return emRCD;
                }
            }
            else
            {
                return emRCD;
            }

            uint newDataOffset = 0;
            emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_OFFSETS);
            emRCD = newifd.setTagValue(emTagID, newDataOffset);
            if (emRCD != EmReturn.OK)
            {
                return emRCD;
            }


            emTagID = makeDNGPrivateDataTagID(emTagKindDNGImage, EmTagID.TAG_DNG_IMAGE_BYTECOUNTS);
            emRCD = newifd.setTagValue(emTagID, imageSize);

            return emRCD;
        }

        public class PrivateImageParam
        {
            public ushort Width { get; set; }
            public ushort Height { get; set; }
            public ushort[] BitPerSampleArray { get; set; }
            public ushort Compression { get; set; }
            public ushort PhotometricInterpretation { get; set; }
            public uint Offsets { get; set; }
            public uint ByteCounts { get; set; }
        }

        public enum EmPrivateImageThumbExistState
        {
            TAG_NON = 0,
            TAG_COLOR_ONLY = 1,
            TAG_MONO_ONLY = 2,
            TAG_BOTH_EXIST = 3
        }
    }
}
