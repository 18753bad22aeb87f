/*
 * Rewrites a DNG/TIFF file into a temporary copy, section by section, and then swaps the copy in
 * for the source. Each write step reads an IFD or image block from the source through the original
 * ImageFileInfo and appends it at the writer's current position. It then merges the written
 * entries into newImageFileInfo and seeks back to patch pointers, counts or offsets held in IFDs
 * already written, so the step order in the two Main methods matters. The first-save path encodes
 * a new preview and thumbnail from an SKImage into the DNGPrivateData block; the later-save path
 * merges caller-supplied private-data entries and carries the stored images over. The two public
 * entry points serialize on one static lock and make up to three attempts.
 */
using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Dortanex.PhotoPro.Manager.FileIOManager.FileIODngProcess6PrivateDataImage;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /**
     * @~English
     * @brief Save DNG File class.
     * @~Japanese
     * @brief DNGファイル保存クラス
     */
    public class FileIOSaveDngProcess6File
    {
        /**
         * @~English
         * @brief Class of writeing of IFD
         * @~Japanese
         * @brief IFD書き込みクラス
         */
        private FileIOComIfdWrite fileIOComIfdWrite = new FileIOComIfdWrite();


        /**
         * @~English
         * @brief Class of DNGPrivateData 
         * @~Japanese
         * @brief DNGPrivateData画像クラス
         */
        private FileIODngProcess6PrivateDataImage fileIODngProcess6PrivateDataImage = new FileIODngProcess6PrivateDataImage();

        /**
         * @~English
         * @brief DNG RawImage  class
         * @~Japanese
         * @brief DNG RawImage 
         */
        private FileIODngProcess6RawImage fileIODngProcess6RawImage = new FileIODngProcess6RawImage();


        /// <summary>
        /// Target aspect ratio for the private-data thumbnail source, long side to short side as 4
        /// to 3. reMakeThumbnailImageFromSize pads any other shape to this ratio before the image
        /// is resized to 160×120.
        /// </summary>
        private const int THUMBNAIL_IMAGE_RATIO_LONG = 4;
        private const int THUMBNAIL_IMAGE_RATIO_SHORT = 3;

        /// <summary>
        /// Largest chunk copyFileBlockCommon moves per read/write pair (1 MiB). This bounds the
        /// buffer size however large a raw image, preview or gain map block is.
        /// </summary>
        private const uint COPY_BLOCK_SIZE = 1024 * 1024;

        /// <summary>
        /// Selects which 4-byte field of a 12-byte TIFF directory entry updateIFDOffsetCommonValue
        /// overwrites. TAG_COUNT patches the count that follows the 2-byte tag and 2-byte type;
        /// TAG_VALUE_ONLY patches the value/offset field 4 bytes further on.
        /// </summary>
        private enum EmIFDTagUpdateMode
        {
            TAG_COUNT = 0,
            TAG_VALUE_ONLY,
        };

        /// <summary>
        /// Only mode accepted by updateIFDOffsetCommonArray. The values are written as consecutive
        /// 4-byte words at the entry's valueOffset, that is, into the out-of-line array the entry
        /// points to rather than into the entry itself.
        /// </summary>
        private enum EmIFDTagUpdateOverOffsetMode
        {
            TAG_VALUE_OFFSET = 0,
        };

        /// <summary>
        /// Static, so it is shared by every instance. writeDngPreviewAndThumbnail and
        /// writeDngPrivateDataIfd hold it for their whole retry loop, so saves started through them
        /// run one at a time across all instances; the Main methods take no lock of their own.
        /// </summary>
        private static Object syncObject = new Object();


        /**
         * @~English
         * @brief This function judges whether DNG has PrivateData images.
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] color
         * @return true / false
         */
        public bool isExistDNGPrivateDataImageByColorMode(ImageFileInfo imageFileInfo, EmColor color)
        {

            // The result is true only when the stored private data already holds the image set for
            // the requested color. BOTH_EXIST answers yes for either mode, COLOR_ONLY only for a
            // color request and MONO_ONLY only for a monochrome request; any other state leaves
            // false.
            bool rtn = false;

            // Only entries whose key carries the private-data tag kind are gathered, so the state
            // check sees nothing from the 0th, Exif or other IFDs.
            Ifd srcPrivateData = copyIFDFromTagKindCommon(imageFileInfo, EmTagKind.TAG_KIND_DNG_PRIVATEDATA);

            bool isMonochrome = color == EmColor.MONOCHROME;
            EmPrivateImageThumbExistState exist = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, srcPrivateData);

            if (EmPrivateImageThumbExistState.TAG_BOTH_EXIST == exist)
            {
                rtn = true;
            }
            else if (EmPrivateImageThumbExistState.TAG_COLOR_ONLY == exist)
            {
                if (!isMonochrome)
                {
                    rtn = true;
                }
            }
            else if (EmPrivateImageThumbExistState.TAG_MONO_ONLY == exist)
            {
                if (isMonochrome)
                {
                    rtn = true;
                }
            }

            return rtn;
        }

        
        /**
         * @~English
         * @brief This function writes DNG Preview and Thumbnail Image (First Save).
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] color
         * @param [in] image
         * @return EmReturn returnValue
         */
        public EmReturn writeDngPreviewAndThumbnail(ImageFileInfo imageFileInfo, EmColor color, SKImage image)
        {
            // The lock is held across all attempts and the sleeps between them, so a second caller
            // can block for the whole retry time. Each attempt reruns the full Main method from
            // the unchanged source file.
            lock (syncObject)
            {
                EmReturn rtn = EmReturn.OK;

                uint Retry = 3;
                uint loopCount = 0;

                // Up to three attempts, with a 2-second pause after each failed one. Main catches
                // its own exceptions and returns NG, so an exception in any step also leads to a
                // retry. Example: NG, NG, OK returns OK after about 4 seconds; three NG results
                // sleep three times and then throw.
                for (loopCount = 0; loopCount < Retry; loopCount++)
                {
                    rtn = writeDngPreviewAndThumbnailMain(imageFileInfo, color, image);
                    if (rtn == EmReturn.OK)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                    }
                }
                // loopCount reaches Retry only when no attempt broke out with OK. So this method
                // returns only OK; every failure reaches the caller as an IOException.
                if (loopCount == Retry)
                {
                    throw new IOException();
                }

                return rtn;
            }
        }

        
        /**
         * @~English
         * @brief This function writes DNG Preview and Thumbnail Image
         *  (First Save) (Main Part).
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] color
         * @param [in] image
         * @return EmReturn returnValue
         */
        public EmReturn writeDngPreviewAndThumbnailMain(ImageFileInfo orgImageFileInfo, EmColor color, SKImage image)
        {
            EmReturn rtn = EmReturn.OK;

            // The output is built in a sibling file named by appending .tmp. The source is opened
            // read-only and is replaced only by changeTempToBase at the very end, so a failure at
            // any step leaves the source file as it was.
            string workFile = orgImageFileInfo.FileName + ".tmp";

            FileIOReadWrite orgFile = new FileIOReadWrite();
            FileIOReadWrite tmpToC = new FileIOReadWrite();

            try
            {
                // Both streams use the source's Exif byte order. Values copied as raw bytes and
                // values serialized through the writer then agree with the TIFF header that
                // write0thIfd writes in that same order.
                orgFile.byteOrder = orgImageFileInfo.exifByteOrder;
                orgFile.openRead(orgImageFileInfo.FileName);

                tmpToC.byteOrder = orgImageFileInfo.exifByteOrder;
                tmpToC.openWrite(workFile);
                // Collects every entry written in this save. Later steps look up the IFD they must
                // patch here rather than in orgImageFileInfo, whose entries describe positions in
                // the source.
                ImageFileInfo newImageFileInfo = new ImageFileInfo();

                // Order matters. The 0th IFD comes first because write0thSubIfd, writeExif,
                // writeGPS, writeExtraCameraProfile, writeThumbnailImage and the private-data step
                // patch entries in it. writeExif must precede writeMakerNote, whose pointer lives
                // in the Exif IFD. The sub-IFDs must precede writeRawImage and the two preview
                // steps, which patch SUB0, SUB1 and SUB2. writeMakerNote must precede
                // writeGainMapImage, which patches the maker note IFD.
                rtn = write0thIfd(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from write0thIfd() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = write0thSubIfd(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from write0thSubIfd() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeExif(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeExif() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeMakerNote(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeMakerNote() : rtn =" + rtn.ToString());
                    return rtn;
                }

                // First-save overload. It encodes a new preview and thumbnail JPEG from image for
                // the chosen color side and writes them, plus any stored images of the other side,
                // into a rebuilt private-data block.
                rtn = writeDNGPrivateData(orgImageFileInfo, orgFile, tmpToC, image, color, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeDNGPrivateData() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeExtraCameraProfile(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeExtraCameraProfile() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeThumbnailImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeThumbnailImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeRawImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeRawImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writePrimaryPreviewImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writePrimaryPreviewImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeAlternatePreviewImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeAlternatePreviewImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeGPS(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeGPS() : rtn =" + rtn.ToString());
                    return rtn;
                }

                // A gain map failure is only logged. The temp file is still committed, so the file
                // is swapped in when the gain map tag is missing or its copy returns an error.
                EmReturn rtn2 = writeGainMapImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn2)
                {
                    DortanexPhotoProUtility.Log("error return from writeGainMapImage() : rtn =" + rtn2.ToString());
                }

                // Both streams are closed before the swap, so this method no longer holds either
                // file open when changeTempToBase moves the temp file over the source name.
                orgFile.close();
                tmpToC.close();
                if (DortanexPhotoProUtility.changeTempToBase(workFile, orgImageFileInfo.FileName) == false)
                {
                    DortanexPhotoProUtility.Log("error return from changeTempToBase() : rtn =" + rtn.ToString());
                    return EmReturn.NG;
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by a step becomes NG here, including the one
                // copyFileBlockCommon rethrows. The retry wrapper treats NG as a failed attempt.
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                rtn = EmReturn.NG;
            }
            finally
            {
                // Runs on every path, including the early returns after a failed step. The temp
                // file is deleted whenever it still exists, so a failed attempt leaves no partial
                // output for the next attempt to start from.
                orgFile.close();
                tmpToC.close();
                if (File.Exists(workFile))
                {
                    File.Delete(workFile);
                }
            }

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes DNG PrivateData - IFD
         *  (Save except for the first time)
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] ifd
         * @return EmReturn returnValue
         */
        public EmReturn writeDngPrivateDataIfd(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            lock (syncObject)
            {
                EmReturn rtn = EmReturn.OK;

                uint Retry = 3;
                uint loopCount = 0;

                for (loopCount = 0; loopCount < Retry; loopCount++)
                {
                    rtn = writeDngPrivateDataMain(imageFileInfo, ifd);
                    if (rtn == EmReturn.OK)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                    }
                }
                if (loopCount == Retry)
                {
                    throw new IOException();
                }

                return rtn;
            }
        }


        /**
         * @~English
         * @brief This function writes DNG PrivateData - IFD
         *  (Save except for the first time)(Main Part).
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] ifd
         * @return EmReturn returnValue
         */
        public EmReturn writeDngPrivateDataMain(ImageFileInfo orgImageFileInfo, Ifd ifd)
        {
            EmReturn rtn = EmReturn.OK;

            string workFile = orgImageFileInfo.FileName + ".tmp";

            FileIOReadWrite orgFile = new FileIOReadWrite();
            FileIOReadWrite tmpToC = new FileIOReadWrite();

            try
            {
                orgFile.byteOrder = orgImageFileInfo.exifByteOrder;
                orgFile.openRead(orgImageFileInfo.FileName);

                tmpToC.byteOrder = orgImageFileInfo.exifByteOrder;
                tmpToC.openWrite(workFile);
                ImageFileInfo newImageFileInfo = new ImageFileInfo();

                // The entry keyed 0x112 in the caller's IFD is moved into orgImageFileInfo as
                // TAG_ORIENTATION, so write0thIfd writes it into the 0th IFD. It must be removed
                // from ifd because writeDNGPrivateData rejects any entry whose key lies outside
                // the selected SPPA section. The removal changes the caller's Ifd, so a retry
                // finds the key gone and keeps the value already stored in orgImageFileInfo.
                if (ifd.list.ContainsKey(0x112))
                {
                    // Unboxing with a cast needs a boxed ushort here. Any other boxed type throws
                    // InvalidCastException, which the catch below turns into NG.
                    ushort val = (ushort)ifd.list[0x112].Value[0];
                    rtn = orgImageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION, val);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                    ifd.list.Remove(0x112);
                }

                // The entry keyed 0x8002F is handled the same way as TAG_MARKBITS. It must be
                // stored before writeDNGPrivateData runs, because that method reads bit 1 of
                // TAG_MARKBITS to decide whether this save is for the monochrome side.
                if (ifd.list.ContainsKey(0x8002F))
                {
                    // Unboxing needs a boxed uint here; any other boxed type throws.
                    uint val = (uint)ifd.list[0x8002F].Value[0];
                    rtn = orgImageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, (val));
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                    ifd.list.Remove(0x8002F);
                }

                // Same chain as the first save, except that writeGPS runs right after writeExif.
                // GPS only patches its pointer in the 0th IFD, so its place among the appending
                // steps decides only where the GPS IFD lands in the file.
                rtn = write0thIfd(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from write0thIfd() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = write0thSubIfd(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from write0thSubIfd() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeExif(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeExif() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeGPS(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeGPS() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeMakerNote(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeMakerNote() : rtn =" + rtn.ToString());
                    return rtn;
                }


                // Later-save overload. It merges the caller's entries into the stored private-data
                // IFD and copies the stored images over without encoding anything new.
                rtn = writeDNGPrivateData(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo, ifd);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeDNGPrivateData() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeExtraCameraProfile(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeExtraCameraProfile() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeThumbnailImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeThumbnailImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeRawImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeRawImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writePrimaryPreviewImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writePrimaryPreviewImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                rtn = writeAlternatePreviewImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn)
                {
                    DortanexPhotoProUtility.Log("error return from writeAlternatePreviewImage() : rtn =" + rtn.ToString());
                    return rtn;
                }

                // As in the first save, a gain map failure is logged but does not stop the commit.
                EmReturn rtn2 = writeGainMapImage(orgImageFileInfo, orgFile, tmpToC, newImageFileInfo);
                if (EmReturn.OK != rtn2)
                {
                    DortanexPhotoProUtility.Log("error return from writeGainMapImage() : rtn =" + rtn2.ToString());
                }

                orgFile.close();
                tmpToC.close();
                if (DortanexPhotoProUtility.changeTempToBase(workFile, orgImageFileInfo.FileName) == false)
                {
                    DortanexPhotoProUtility.Log("error return from changeTempToBase() : rtn =" + rtn.ToString());
                    return EmReturn.NG;
                }
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                rtn = EmReturn.NG;
            }
            finally
            {
                orgFile.close();
                tmpToC.close();
                if (File.Exists(workFile))
                {
                    File.Delete(workFile);
                }
            }

            return rtn;
        }


        /**
         * @~English
         * @brief This function writes 0th IFD.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn write0thIfd(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            // Entries of the 0th IFD are taken from the source info. Their positions in the new
            // file become known only once writeIFDCommon has written them.
            Ifd ifd0th = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_0TH);


            bool writeNextOffset = true;

            // Copies the first 8 bytes of the source to offset 0 of the output. It then writes the
            // 0th IFD directory, a next-IFD value of 0 and the out-of-line data of its entries.
            // With hederSize 8, the directory starts at offset 8, which matches the first-IFD
            // offset in the header written below.
            rtn = writeIFDCommon(fileRead, fileWrite,
                ifd0th,
                8,
                0,
                0,
                0xFFFF,
                writeNextOffset,
                Convert.ToUInt32(0)
                );

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // The current end of the output. The writer returns here after rewriting the header,
            // and the next step appends from this position.
            uint presentPost = (uint)fileWrite.getPresentPosition();

            // The file always starts with a TIFF header in the writer's byte order, that is "II" or
            // "MM" followed by 42, with the first IFD at offset 8. It overwrites the 8 bytes copied
            // from the source before the 0th IFD.
            byte[] tiffHeader = (fileWrite.byteOrder == EmByteOrder.BIG_ENDIAN)
                ? new byte[8] { (byte)'M', (byte)'M', 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08 }
                : new byte[8] { (byte)'I', (byte)'I', 0x2A, 0x00, 0x08, 0x00, 0x00, 0x00 };

            rtn = fileWrite.seek(0);
            if (EmReturn.OK != rtn)
            {
                return rtn;

            }
            rtn = fileWrite.writeBytes(tiffHeader);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPost);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // Merged only after writing. Later steps then find the 0th IFD's entries in
            // newImageFileInfo when they patch sub-IFD, Exif and GPS pointers, strip offsets,
            // profile pointers and the private-data tag.
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifd0th);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes 0th Sub-IFD.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn write0thSubIfd(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            // Only DNG stills carry sub-IFDs here. For any other file the step writes nothing and
            // succeeds, and writeRawImage then patches the 0th IFD instead of SUB0.
            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }

            EmReturn rtn = EmReturn.OK;

            uint offsetWriteTop = (uint)fileWrite.getPresentPosition();

            // The pointer entry is taken from newImageFileInfo because its offset array must be
            // patched in the new file. Its Value list, taken over from the source, holds the
            // positions to read each sub-IFD from. If the 0th IFD has no such entry, the save
            // fails with FILE_ERROR.
            IfdEntry ifdEntry = newImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUBIFD1);
            if (ifdEntry == null)
            {
                return EmReturn.FILE_ERROR;
            }

            // The n-th pointer in TAG_SUBIFD1 is paired with the n-th kind in this list: the first
            // sub-IFD is rebuilt from SUB0 entries, the second from SUB1 and the third from SUB2.
            // The offset array has one slot per kind.
            List<EmTagKind> sub0NewTagKind = new List<EmTagKind>
            {
                EmTagKind.TAG_KIND_0TH_SUB0,EmTagKind.TAG_KIND_0TH_SUB1 ,EmTagKind.TAG_KIND_0TH_SUB2
            };

            uint[] eachSubIFDWriteOffset = new uint[sub0NewTagKind.Count];

            int sub0Cnt = 0;
            foreach (uint ifd0thSub0 in ifdEntry.Value)
            {
                Ifd srcIfd0thSub0 = copyIFDFromTagKindCommon(orgImageFileInfo, sub0NewTagKind[sub0Cnt]);

                eachSubIFDWriteOffset[sub0Cnt] = (uint)fileWrite.getPresentPosition();
                bool writeNextOffset = true;
                UInt16 writeNextOffsetValue = 0;

                // hederSize 0 copies nothing before the directory and leaves the writer where it
                // is, so the directory starts at the recorded offset. Each sub-IFD is followed by
                // a next-IFD value of 0.
                rtn = writeIFDCommon(fileRead, fileWrite,
                    srcIfd0thSub0,
                    0,
                    ifd0thSub0,
                    eachSubIFDWriteOffset[sub0Cnt],
                    0xFFFF,
                    writeNextOffset,
                    writeNextOffsetValue
                    );

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // Merged so that writeRawImage and the two preview steps can later patch strip
                // offsets inside SUB0, SUB1 and SUB2.
                MargeNewIfdToImageFileInfo(ref newImageFileInfo, srcIfd0thSub0);
                sub0Cnt++;

            }

            uint presentPost = (uint)fileWrite.getPresentPosition();

            Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // Overwrites the sub-IFD pointer array in the new 0th IFD with the positions just
            // written. Example: sub-IFDs written at 2000, 2400 and 2700 put those three words at
            // the array's valueOffset.
            rtn = updateIFDOffsetCommonArray(fileWrite, ifd0th, EmTagID.TAG_SUBIFD1, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, eachSubIFDWriteOffset);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }


            rtn = fileWrite.seek(presentPost);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes Exif.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeExif(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;


            uint offsetWriteTop = (uint)fileWrite.getPresentPosition();

            Ifd ifdExif = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_EXIF);

            // The pointer is read from the source info to find where the Exif IFD sits in the
            // source. A file with no Exif pointer fails the whole save with UNDEINED_TAG.
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXIF_IFD_POINTER);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            bool writeNextOffset = true;
            UInt16 writeNextOffsetValue = 0;
            uint offsetReadTop = (uint)ifdEntry.Value[0];
            rtn = writeIFDCommon(fileRead, fileWrite,
                ifdExif,
                0,
                offsetReadTop,
                offsetWriteTop,
                0xFFFF,
                writeNextOffset,
                writeNextOffsetValue
                );

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdExif);

            uint presentPost = (uint)fileWrite.getPresentPosition();

            Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // Patches the value field of the pointer entry in the new 0th IFD with the Exif IFD's
            // new position. TAG_VALUE_ONLY skips the 2-byte tag, the 2-byte type and the 4-byte
            // count.
            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0th, EmTagID.TAG_EXIF_IFD_POINTER, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetWriteTop);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // The patch moved the writer back into the 0th IFD. This seek returns it to the end of
            // the data, so the next step appends after the Exif IFD instead of overwriting it.
            fileWrite.seek(presentPost);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes GPS 
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeGPS(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            uint offsetWriteTop = (uint)fileWrite.getPresentPosition();

            Ifd ifdGPS = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_GPS);
            // With no GPS entries, nothing is written and the 0th IFD pointer keeps the value
            // copied with the 0th IFD. Only a file that has GPS entries but no GPS pointer fails.
            if (ifdGPS.Count == 0)
            {
                return rtn;
            }
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GPS_IFD_POINTER);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            bool writeNextOffset = true;
            ushort writeNextOffsetValue = 0;
            uint offsetReadTop = (uint)ifdEntry.Value[0];
            rtn = writeIFDCommon(fileRead, fileWrite,
                ifdGPS,
                0,
                offsetReadTop,
                offsetWriteTop,
                0xFFFF,
                writeNextOffset,
                writeNextOffsetValue
                );

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdGPS);

            uint presentPost = (uint)fileWrite.getPresentPosition();

            Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // Same patch as for Exif: the GPS pointer in the new 0th IFD is repointed at
            // offsetWriteTop.
            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0th, EmTagID.TAG_GPS_IFD_POINTER, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetWriteTop);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            fileWrite.seek(presentPost);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes MakerNote 
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeMakerNote(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;


            uint offsetWriteTop = (uint)fileWrite.getPresentPosition();

            Ifd ifdNote = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_NOTE);

            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            bool writeNextOffset = true;
            UInt16 writeNextOffsetValue = 0;
            // The maker note is located through its entry's valueOffset rather than Value[0]. The
            // 10 bytes starting there are copied verbatim before the maker note IFD is rebuilt
            // after them.
            uint offsetReadTop = ifdEntry.valueOffset;
            rtn = writeIFDCommon(fileRead, fileWrite,
                ifdNote,
                10,
                offsetReadTop,
                offsetWriteTop,
                0xFFFF,
                writeNextOffset,
                writeNextOffsetValue
                );

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // Merged so that writeGainMapImage can later patch its tag inside the maker note IFD.
            MargeNewIfdToImageFileInfo(ref newImageFileInfo, ifdNote);

            uint presentPost = (uint)fileWrite.getPresentPosition();

            // The maker note tag sits in the Exif IFD, so writeExif must already have merged that
            // IFD into newImageFileInfo.
            Ifd ifdExif = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_EXIF);

            rtn = updateIFDOffsetCommonValue(fileWrite, ifdExif, EmTagID.TAG_MAKERNOTE, EmIFDTagUpdateMode.TAG_VALUE_ONLY, offsetWriteTop);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // The count becomes the number of bytes written for the maker note, including the
            // copied 10 bytes. Example: a maker note written from 5000 to 5800 gets a count of
            // 800.
            rtn = updateIFDOffsetCommonValue(fileWrite, ifdExif, EmTagID.TAG_MAKERNOTE, EmIFDTagUpdateMode.TAG_COUNT, presentPost - offsetWriteTop);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            fileWrite.seek(presentPost);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes ExtraCameraProfile
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeExtraCameraProfile(ImageFileInfo imageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            uint offsetWriteTop = (uint)fileWrite.getPresentPosition();

            // The tag is optional; without it the step succeeds and writes nothing. The entry
            // comes from the source, and its Value list holds the source position of each profile.
            IfdEntry ifdEntry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXTRACAMERAPROFILE);
            if (ifdEntry == null)
            {
                return EmReturn.OK;
            }


            // Profiles are paired with these kinds by position. The offset array is sized for
            // these seven kinds.
            List<EmTagKind> oth0NewTagKind = new List<EmTagKind> {
                EmTagKind.TAG_KIND_Oth_EXTCAMERA0  ,EmTagKind.TAG_KIND_Oth_EXTCAMERA1  ,
                EmTagKind.TAG_KIND_Oth_EXTCAMERA2  ,EmTagKind.TAG_KIND_Oth_EXTCAMERA3  ,EmTagKind.TAG_KIND_Oth_EXTCAMERA4  ,
                EmTagKind.TAG_KIND_Oth_EXTCAMERA5  ,EmTagKind.TAG_KIND_Oth_EXTCAMERA6};

            uint[] eachIFDWriteOffset = new uint[oth0NewTagKind.Count];

            int Oth0Cnt = 0;
            foreach (uint ifdExtraCamera0 in ifdEntry.Value)
            {
                Ifd newIfdExtraCamera0 = copyIFDFromTagKindCommon(imageFileInfo, oth0NewTagKind[Oth0Cnt]);

                eachIFDWriteOffset[Oth0Cnt] = ((uint)fileWrite.getPresentPosition());

                // Each profile is written with the 8 bytes that precede its directory in the
                // source, and with no next-IFD value.
                bool writeNextOffset = false;
                UInt16 writeNextOffsetValue = 0;
                rtn = writeIFDCommon(
                    fileRead,
                    fileWrite,
                    newIfdExtraCamera0,
                    8,
                    ifdExtraCamera0,
                    eachIFDWriteOffset[Oth0Cnt],
                    0xFFFF,
                    writeNextOffset,
                    writeNextOffsetValue
                    );

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // The profile IFDs are not merged into newImageFileInfo; the only later patch is
                // the pointer array in the 0th IFD.
                Oth0Cnt++;
            }

            uint presentPost = (uint)fileWrite.getPresentPosition();

            Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // Only as many offsets as profiles were written go into the array. Example: two
            // profiles written at 3000 and 3600 patch exactly two words.
            rtn = updateIFDOffsetCommonArray(fileWrite, ifd0th, EmTagID.TAG_EXTRACAMERAPROFILE, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, eachIFDWriteOffset.Take(Oth0Cnt).ToArray());
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPost);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes ThumbnailImage
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeThumbnailImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }

            // Only the first strip of the 0th IFD is used: one offset and one byte count, both
            // required for DNG stills. The block is copied unchanged.
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_STRIPOFFSETS);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            IfdEntry ifdEntrySub = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_STRIPBYTECOUNTS);
            if (ifdEntrySub == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            uint writeStartOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, (uint)ifdEntry.Value[0], writeStartOffset, (uint)ifdEntrySub.Value[0]);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            uint presentPosition = (uint)fileWrite.getPresentPosition();

            Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // The 0th IFD's StripOffsets value is repointed to where the strip landed. Its byte
            // count stays valid because the size is unchanged.
            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0th, EmTagID.TAG_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, writeStartOffset);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPosition);

            return rtn;
        }

        /**
         * @~English
         * @brief This function alignes first tile data.
         * @~Japanese
         *
         * @param [in] fileWrite
         * @param [in,out] currentImageStartOffset
         * @param [in] FirstAlign
         * @param [in] FirstResidual
         * @return EmReturn returnValue
         */
        private EmReturn FirstTileShift(FileIOReadWrite fileWrite, ref uint currentImageStartOffset, uint FirstAlign, uint FirstResidual)
        {
            // Pads with zero bytes until currentImageStartOffset % FirstAlign equals
            // FirstResidual, and moves the ref offset forward by the padding. Example with align 4
            // and residual 2: offset 1001 (remainder 1) gets 1 byte and becomes 1002; offset 1003
            // (remainder 3) gets 4 + 2 - 3 = 3 bytes and becomes 1006, whose remainder is 2. A
            // matching offset writes nothing.
            EmReturn rtn = EmReturn.OK;
            int ModAddr = (int)(currentImageStartOffset % FirstAlign);
            int ShiftByte = 0;
            if (ModAddr != FirstResidual)
            {
                if (ModAddr < FirstResidual)
                {
                    ShiftByte = (int)FirstResidual - ModAddr;
                }
                else
                {
                    ShiftByte = (int)FirstAlign + (int)FirstResidual - ModAddr;
                }

                currentImageStartOffset += (uint)ShiftByte;

                byte[] ShiftBuf = new byte[ShiftByte];
                for (uint i = 0; i < ShiftByte; i++)
                {
                    ShiftBuf[i] = 0;
                }
                // The padding is written at the writer's current position. The caller reads
                // currentImageStartOffset from that same position just before calling, so the two
                // stay in step.
                rtn = fileWrite.writeBytes(ShiftBuf);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }
            }

            return EmReturn.OK;
        }

        /**
         * @~English
         * @brief This function writes RawImage.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeRawImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            // fileIODngProcess6RawImage decides from the source info which offsets and byte-count
            // tags describe the raw data. Both tags must be present, or the save fails with
            // UNDEINED_TAG.
            EmTagID tagID = fileIODngProcess6RawImage.getTagIDRawOffsetsByComp(orgImageFileInfo);

            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(tagID);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            EmTagID tagIDByteCounts = fileIODngProcess6RawImage.getTagIDRawByteCountsByComp(orgImageFileInfo);

            IfdEntry ifdEntryByteCounts = orgImageFileInfo.IfdInfo.findIfdEntry(tagIDByteCounts);
            if (ifdEntryByteCounts == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            // One slot per source tile or strip. After the loop each slot holds that chunk's new
            // position, and the slots are written back into the IFD below.
            uint[] readStartOffset = new uint[ifdEntry.Value.Count];

            ushort[] ProcessVersionValue = new ushort[4];
            // When the first process-version value is 8, the first chunk is placed 2 bytes past a
            // 4-byte boundary; otherwise it starts on a 4-byte boundary.
            orgImageFileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref ProcessVersionValue);
            uint FirstAlign = 4;
            uint FirstResidual = 0;
            uint NextAlign = 4;
            uint shiftSize = 0;

            // Only the first chunk is aligned; each later chunk starts exactly where the previous
            // copy ended.
            for (int readCnt = 0; readCnt < readStartOffset.Length; readCnt++)
            {
                uint writeStartOffset = (uint)fileWrite.getPresentPosition();
                if (readCnt == 0)
                {
                    if (ProcessVersionValue[0] == 8)
                    {
                        FirstResidual = 2;
                    }
                    rtn = FirstTileShift(fileWrite, ref writeStartOffset, FirstAlign, FirstResidual);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                }

                uint writeSize = 0;
                // A chunk other than the last is copied from its source offset up to the next
                // chunk's source offset. Any gap between chunks in the source is therefore copied
                // too, and the spacing between chunks stays as in the source. Source offsets must
                // increase, or the uint subtraction wraps around.
                if (readCnt < readStartOffset.Length - 1)
                {
                    //Not last Tile
                    writeSize = (uint)ifdEntry.Value[readCnt + 1] - (uint)ifdEntry.Value[readCnt];

                }
                else
                {
                    //last Tile
                    shiftSize = (uint)ifdEntryByteCounts.Value[readCnt] % NextAlign;
                    // The last chunk's byte count is rounded up to a multiple of 4. Example: 1001
                    // bytes gives 1001 % 4 = 1, so 1001 + 4 - 1 = 1004 bytes are copied, the extra
                    // 3 coming from whatever follows in the source; 1000 bytes are copied as they
                    // are.
                    if (shiftSize != 0)
                    {
                        writeSize = (uint)ifdEntryByteCounts.Value[readCnt] + NextAlign - shiftSize;
                    }
                    else
                    {
                        writeSize = (uint)ifdEntryByteCounts.Value[readCnt];
                    }
                }

                // copyFileBlockCommon seeks the writer to writeStartOffset, which after
                // FirstTileShift already equals the current position.
                rtn = copyFileBlockCommon(fileRead, fileWrite, (uint)ifdEntry.Value[readCnt], writeStartOffset, writeSize);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }
                readStartOffset[readCnt] = writeStartOffset;
            }

            uint presentPosition = (uint)fileWrite.getPresentPosition();

            // DNG stills keep the raw data in SUB0; other files keep it in the 0th IFD. A single
            // chunk's offset is stored inline in the entry, so only the value field is patched.
            // For several chunks, the array the entry points to is rewritten.
            if (fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                Ifd ifd0thSub0 = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB0);
                if (readStartOffset.Length <= 1)
                {
                    rtn = updateIFDOffsetCommonValue(fileWrite, ifd0thSub0, tagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, readStartOffset[0]);
                }
                else
                {
                    rtn = updateIFDOffsetCommonArray(fileWrite, ifd0thSub0, tagID, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, readStartOffset);
                }
            }
            else
            {
                Ifd ifd0th = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);
                if (readStartOffset.Length <= 1)
                {
                    rtn = updateIFDOffsetCommonValue(fileWrite, ifd0th, tagID, EmIFDTagUpdateMode.TAG_VALUE_ONLY, readStartOffset[0]);
                }
                else
                {
                    rtn = updateIFDOffsetCommonArray(fileWrite, ifd0th, tagID, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, readStartOffset);
                }
            }

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPosition);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes PrimaryPreviewImage.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writePrimaryPreviewImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }
            // Copies the first strip of SUB1 and repoints SUB1's strip offset. This needs
            // write0thSubIfd to have merged the SUB1 entries, and both tags must exist in the
            // source.
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB1_STRIPOFFSETS);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            IfdEntry ifdEntrySub = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB1_STRIPBYTECOUNTS);
            if (ifdEntrySub == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            uint writeStartOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, (uint)ifdEntry.Value[0], writeStartOffset, (uint)ifdEntrySub.Value[0]);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            uint presentPosition = (uint)fileWrite.getPresentPosition();

            Ifd ifd0thSub1 = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB1);

            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0thSub1, EmTagID.TAG_SUB1_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, writeStartOffset);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPosition);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes AlternatePreviewImage.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeAlternatePreviewImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }
            // Same as the primary preview, but for the first strip of SUB2.
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB2_STRIPOFFSETS);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            IfdEntry ifdEntrySub = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_SUB2_STRIPBYTECOUNTS);
            if (ifdEntrySub == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            uint writeStartOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, (uint)ifdEntry.Value[0], writeStartOffset, (uint)ifdEntrySub.Value[0]);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            uint presentPosition = (uint)fileWrite.getPresentPosition();

            Ifd ifd0thSub2 = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH_SUB2);

            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0thSub2, EmTagID.TAG_SUB2_STRIPOFFSETS, EmIFDTagUpdateMode.TAG_VALUE_ONLY, writeStartOffset);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPosition);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes GainMapImage.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in,out] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeGainMapImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            if (!fileIODngProcess6RawImage.isDNGStill(orgImageFileInfo))
            {
                return EmReturn.OK;
            }

            // The tag holds two values, an offset and a byte count. The block is copied unchanged,
            // and both words of the array in the maker note IFD are rewritten.
            IfdEntry ifdEntry = orgImageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GAINMAP_OFFSET_BYTES);
            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }

            uint writeStartOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, (uint)ifdEntry.Value[0], writeStartOffset, (uint)ifdEntry.Value[1]);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            uint presentPosition = (uint)fileWrite.getPresentPosition();

            // The new offset and the number of bytes actually written, which equals the source
            // count. Example: a gain map written from 9000 to 9500 gives {9000, 500}.
            uint[] eachIFDWriteOffset = new uint[2] { writeStartOffset, presentPosition - writeStartOffset };

            Ifd ifdNote = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_NOTE);

            rtn = updateIFDOffsetCommonArray(fileWrite, ifdNote, EmTagID.TAG_GAINMAP_OFFSET_BYTES, EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET, eachIFDWriteOffset);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            rtn = fileWrite.seek(presentPosition);

            return rtn;
        }

        /**
         * @~English
         * @brief This function extracts 'Ifd' by comparing tagKind and tag address.
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] tagKind
         * @return Ifd
         */
        private Ifd copyIFDFromTagKindCommon(ImageFileInfo imageFileInfo, EmTagKind tagKind)
        {
            // Keys of IfdInfo carry the tag kind in their upper 16 bits. An entry is picked when
            // those bits equal the kind's numeric value, so each call yields the entries of one
            // IFD. The source entries are first copied into a scratch Ifd; when no key matches, an
            // empty Ifd is returned.
            Ifd orgIfd = new Ifd();
            orgIfd.copyEntry(imageFileInfo.IfdInfo);
            Ifd newIfd = new Ifd();
            foreach (KeyValuePair<UInt32, IfdEntry> ifdBase in orgIfd.list)
            {
                if ((ifdBase.Key & 0xFFFF0000) == (Convert.ToUInt32(tagKind)))
                {
                    newIfd.addEntry(ifdBase.Value);
                }
            }
            return newIfd;
        }

        /**
         * @~English
         * @brief This function copies DNG files of specified section 
         * @~Japanese
         *
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in] readStartOffse
         * @param [in] writeStartOffset
         * @param [in] copySize
         * @return EmReturn returnValue
         */
        private EmReturn copyFileBlockCommon(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, uint readStartOffset, uint writeStartOffset, uint copySize)
        {
            EmReturn rtn = EmReturn.OK;

            // A size of zero returns OK without seeking either stream, so the writer position is
            // left untouched. writeIFDCommon relies on this when hederSize is 0.
            if (copySize <= 0)
            {
                return EmReturn.OK;
            }

            byte[] Buffer = null;
            try
            {
                rtn = fileRead.seek(readStartOffset);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                rtn = fileWrite.seek(writeStartOffset);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // Copies in blocks of at most COPY_BLOCK_SIZE. Example: 2.5 MiB runs as 1 MiB, 1
                // MiB and 0.5 MiB, and the buffer is reallocated only for the smaller last block.
                // Each readBytes call is relied on to fill the whole buffer.
                uint remainSize = copySize;
                while (remainSize > 0)
                {
                    uint blockSize = Math.Min(remainSize, COPY_BLOCK_SIZE);
                    if (Buffer == null || Buffer.Length != blockSize)
                    {
                        Buffer = new byte[blockSize];
                    }

                    rtn = fileRead.readBytes(ref Buffer);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }

                    rtn = fileWrite.writeBytes(Buffer);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }

                    remainSize -= blockSize;
                }
            }
            catch (Exception)
            {
                // The exception is passed on to the caller; the Main methods turn it into NG.
                Buffer = null;
                throw;
            }
            return rtn;
        }

        /**
         * @~English
         * @brief This function copies data with common writing of Ifd.
         *  (With the exception of RAW / TN / PV images.)
         * @~Japanese
         *
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in] writeifdData
         * @param [in] hederSize
         * @param [in] offsetReadTop
         * @param [in] offsetWriteTop
         * @param [in] tagIDMaskValue
         * @param [in] writeNextOffset
         * @param [in] writeNextOffsetValue
         * @param [in] diffOffset
         * @return EmReturn returnValue
         */
        private EmReturn writeIFDCommon(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, Ifd writeifdData, uint hederSize, uint offsetReadTop, uint offsetWriteTop, uint tagIDMaskValue, bool writeNextOffset = false, uint writeNextOffsetValue = 0, uint diffOffset = 0)
        {
            EmReturn rtn = EmReturn.OK;

            // Copies hederSize bytes from offsetReadTop in the source to offsetWriteTop in the
            // output, which leaves the writer at offsetWriteTop + hederSize, where the directory
            // goes. With hederSize 0 nothing is copied and the writer stays put, so callers then
            // pass their current position as offsetWriteTop.
            rtn = copyFileBlockCommon(fileRead, fileWrite, offsetReadTop, offsetWriteTop, hederSize);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            bool isFileHeaderStyle = true;
            // The directory is written first, then the optional next-IFD value, then the entries'
            // out-of-line data. Every caller that writes a next-IFD value passes 0. diffOffset is
            // handed on to writeIfdDataToFile; only the private-data writers pass a nonzero value,
            // the block's start position.
            rtn = fileIOComIfdWrite.writeIfdToFile(fileWrite, writeifdData, isFileHeaderStyle);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            if (writeNextOffset)
            {
                rtn = fileWrite.writeValue(writeNextOffsetValue);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }
            }

            rtn = fileIOComIfdWrite.writeIfdDataToFile(fileWrite, writeifdData, diffOffset, isFileHeaderStyle);

            return rtn;
        }

        /**
         * @~English
         * @brief This function updates 'IFD offset' specified with 'IFD value (count) or 'IFD value' commonly.
         * @~Japanese
         *
         * @param [in] fileWrite
         * @param [in] tagKindIFD
         * @param [in] tagID
         * @param [in] eIFDTagUpdateMode
         * @param [in] writeValues
         * @return EmReturn returnValue
         */
        private EmReturn updateIFDOffsetCommonValue(FileIOReadWrite fileWrite, Ifd tagKindIFD, EmTagID tagID, EmIFDTagUpdateMode eIFDTagUpdateMode, uint writeValues)
        {
            EmReturn rtn = EmReturn.OK;
            IfdEntry ifdEntry = tagKindIFD.findIfdEntry(tagID);

            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            // The patch position comes from the entry's entryStartOffsetInFile. Every caller
            // passes an IFD that was written earlier in the same save. Example: an entry at 200
            // has its count at 204 and its value/offset field at 208.
            uint orgIFDEntryTopOffset = ifdEntry.entryStartOffsetInFile;
            // Both enum members pass this test; only a value outside the enum reaches NOT_SUPPORT.
            if (eIFDTagUpdateMode <= EmIFDTagUpdateMode.TAG_VALUE_ONLY)
            {
                uint orgIFDTagValueOrCountTopOffset = orgIFDEntryTopOffset + 2 + 2;
                if (eIFDTagUpdateMode == EmIFDTagUpdateMode.TAG_VALUE_ONLY)
                {
                    orgIFDTagValueOrCountTopOffset += 4;
                }

                rtn = fileWrite.seek(orgIFDTagValueOrCountTopOffset);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                byte[] Buffer = new byte[4];

                fileWrite.uintToBytes(writeValues, ref Buffer);

                rtn = fileWrite.writeBytes(Buffer);
                if (EmReturn.OK != rtn)
                {
                    Buffer = null;
                    return rtn;
                }
                Buffer = null;
            }
            else
            {
                rtn = EmReturn.NOT_SUPPORT;
            }

            return rtn;
        }

        /**
         * @~English
         * @brief This function updates 'IFD offset' (Sequential number) commonly.
         * @~Japanese
         *
         * @param [in] fileWrite
         * @param [in] tagKindIFD
         * @param [in] tagID
         * @param [in] eIFDTagUpdateOffsetMode
         * @param [in] writeValues
         * @return EmReturn returnValue
         */
        private EmReturn updateIFDOffsetCommonArray(FileIOReadWrite fileWrite, Ifd tagKindIFD, EmTagID tagID, EmIFDTagUpdateOverOffsetMode eIFDTagUpdateOffsetMode, uint[] writeValues)
        {
            EmReturn rtn = EmReturn.OK;
            IfdEntry ifdEntry = tagKindIFD.findIfdEntry(tagID);

            if (ifdEntry == null)
            {
                return EmReturn.UNDEINED_TAG;
            }
            uint orgIFDEntryTopOffset = ifdEntry.entryStartOffsetInFile;
            if (eIFDTagUpdateOffsetMode == EmIFDTagUpdateOverOffsetMode.TAG_VALUE_OFFSET)
            {
                // Seeks to valueOffset, where the entry's out-of-line array lives, and overwrites
                // one 4-byte word per element of writeValues, in order. The entry's count is not
                // changed, so callers pass at most as many values as the array holds.
                rtn = fileWrite.seek((ifdEntry.valueOffset));
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }
                foreach (uint value in writeValues)
                {
                    byte[] Buffer = new byte[4];

                    fileWrite.uintToBytes(value, ref Buffer);

                    rtn = fileWrite.writeBytes(Buffer);
                    if (EmReturn.OK != rtn)
                    {
                        Buffer = null;
                        return rtn;
                    }
                    Buffer = null;
                }
            }
            else
            {
                rtn = EmReturn.NOT_SUPPORT;
            }

            return rtn;
        }

        /**
        * @~English
        * @brief This function adds the entries of 'newIfd' to 'newImageFileInfo'.
        * @~Japanese
        *
        * @param [in, out] newImageFileInfo
        * @param [in] newIfd
        */
        private void MargeNewIfdToImageFileInfo(ref ImageFileInfo newImageFileInfo, Ifd newIfd)
        {
            // Adds each entry of newIfd to the info. Callers merge right after writing an IFD, so
            // later patches find the entries written in this save.
            foreach (KeyValuePair<UInt32, IfdEntry> i in newIfd.list)
            {
                newImageFileInfo.addIfdEntry(i.Value);
            }
        }

        /**
         * @~English
         * @brief This function writes DNGPrivateData (First Save)
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in] image
         * @param [in] color
         * @param [in] newImageFileInfo
         * @return EmReturn returnValue
         */
        private EmReturn writeDNGPrivateData(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, SKImage image, EmColor color, ImageFileInfo newImageFileInfo)
        {
            EmReturn rtn = EmReturn.OK;

            byte[] previewImageBuf = null;
            byte[] thumbnailImageBuf = null;

            // The block starts at the writer's current position. Every image offset stored inside
            // it is relative to this point.
            uint privateDataStartOffset = (uint)fileWrite.getPresentPosition();
            try
            {
                Ifd orgPrivateData = copyIFDFromTagKindCommon(orgImageFileInfo, EmTagKind.TAG_KIND_DNG_PRIVATEDATA);
                bool isMonochrome = color == EmColor.MONOCHROME;


                // beforeState describes what the source private data holds.
                // createDNGPrivateDataIFD derives afterState, the state after this save, which is
                // stored in TAG_DNG_IMAGE_THUMBEXIST below.
                FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState beforeState = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, orgPrivateData);

                FileIODngProcess6PrivateDataImage.EmPrivateImageThumbExistState afterState = beforeState;

                rtn = fileIODngProcess6PrivateDataImage.createDNGPrivateDataIFD(isMonochrome, orgPrivateData, beforeState, out afterState);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                ushort previewWidth = 0;
                ushort previewHeight = 0;
                // Both JPEGs are encoded before anything is written, because their byte lengths go
                // into the IFD entries that are written ahead of the image data.
                rtn = creareDNGPrivateDataPreviewImage(orgImageFileInfo, image, ref previewImageBuf, out previewWidth, out previewHeight);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                ushort thumbnailWidth = 0;
                ushort thumbnailHeight = 0;

                rtn = creareDNGPrivateDataThumbnailImage(orgImageFileInfo, image, ref thumbnailImageBuf, out thumbnailWidth, out thumbnailHeight);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                orgPrivateData.setTagValue(EmTagID.TAG_DNG_IMAGE_THUMBEXIST, (ushort)afterState);

                EmTagKindDNGImage ePvTKindPri = isMonochrome ?
                    EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW : EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
                EmTagID ePvTgIDBits = EmTagID.TAG_BITSPERSAMPLE;
                EmTagID ePvTgIDCompre = EmTagID.TAG_COMPRESSION;
                EmTagID ePvTgIDPhotMet = EmTagID.TAG_PHOTOMETRICINTERPRETATION;

                // Fills in the size and encoding tags of the preview section for the current color
                // side, using the JPEG's byte length. The thumbnail section below is filled the
                // same way with the same three tag IDs.
                rtn = fileIODngProcess6PrivateDataImage.setDNGPrivateDataImageIFD(orgImageFileInfo, ePvTKindPri,
                                orgPrivateData, previewWidth, previewHeight,
                                (uint)previewImageBuf.Length, ePvTgIDBits, ePvTgIDCompre, ePvTgIDPhotMet);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                EmTagKindDNGImage tnTKindPri = isMonochrome ?
                    EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW : EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;

                rtn = fileIODngProcess6PrivateDataImage.setDNGPrivateDataImageIFD(orgImageFileInfo, tnTKindPri,
                                orgPrivateData, thumbnailWidth, thumbnailHeight,
                                (uint)thumbnailImageBuf.Length, ePvTgIDBits, ePvTgIDCompre, ePvTgIDPhotMet);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // The source position of the block is needed because the 16 bytes in front of the
                // private-data IFD are copied verbatim from there.
                IfdEntry orgifdEntry_TAG_DNGPRIVATEDATA = orgImageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
                if (orgifdEntry_TAG_DNGPRIVATEDATA == null)
                {
                    return EmReturn.NOT_EXIST;
                }

                uint privateDataReadOffset = orgifdEntry_TAG_DNGPRIVATEDATA.valueOffset;

                // Writes the 16 copied bytes, the private-data IFD and its data, with no next-IFD
                // value; privateDataStartOffset is passed as diffOffset.
                rtn = writeIFDCommon(fileRead, fileWrite,
                        orgPrivateData, 16,
                        privateDataReadOffset,
                        privateDataStartOffset,
                        0xFFFF,
                        false, 0,
                        privateDataStartOffset);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                uint offsetImageTop1OffsetValue = 0;
                uint offsetImageTop2OffsetValue = 0;
                // Color images always come before monochrome images in the block. A monochrome
                // save copies the stored color images ahead of its new ones; a color save writes
                // its new images first and copies the stored monochrome ones after them. Either
                // way the copied offsets end up in the sub slots of updateOffsetInDNGPrivateData.
                if ((isMonochrome) && ((beforeState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY)
                                            || (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST)))
                {
                    bool writeToMonochromeSide = false;

                    rtn = writeDNGPrivateExistImage(orgImageFileInfo,
                                   fileRead, fileWrite, writeToMonochromeSide,
                                   out offsetImageTop1OffsetValue,
                                   out offsetImageTop2OffsetValue);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                }

                uint offsetOfPreviewDataMain = (uint)fileWrite.getPresentPosition();

                // writeImage pads to a 4-byte file position after the JPEG, so the thumbnail that
                // follows starts on a 4-byte boundary.
                rtn = writeImage(fileWrite, previewImageBuf, previewWidth, previewHeight);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }


                uint offsetOfThumbnailDataMain = (uint)fileWrite.getPresentPosition();

                rtn = writeImage(fileWrite, thumbnailImageBuf, thumbnailWidth, thumbnailHeight);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                if ((!isMonochrome) && ((beforeState == EmPrivateImageThumbExistState.TAG_MONO_ONLY)
                                            || (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST)))
                {
                    bool writeToMonochromeSide = true;

                    rtn = writeDNGPrivateExistImage(orgImageFileInfo,
                                   fileRead, fileWrite, writeToMonochromeSide,
                                   out offsetImageTop1OffsetValue,
                                   out offsetImageTop2OffsetValue);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                }

                uint privateDataEndOffset = (uint)fileWrite.getPresentPosition();

                // Size of the whole block: copied header, IFD, its data and all images. Example: a
                // start of 4000 and an end of 9000 give 5000.
                uint ifdDataSizeOfPrivateData = privateDataEndOffset - privateDataStartOffset;

                // The main offsets are the new images. The sub offsets are the copied images of
                // the other side, or 0 when none were copied, in which case those tags are left as
                // written.
                rtn = updateOffsetInDNGPrivateData(fileWrite,
                                orgPrivateData, isMonochrome,
                                privateDataStartOffset,
                                offsetOfPreviewDataMain,
                                offsetOfThumbnailDataMain,
                                offsetImageTop1OffsetValue,
                                offsetImageTop2OffsetValue);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // Repoints the 0th IFD's private-data tag at the new block and sets its new size.
                rtn = update0thPrivateDataTag(newImageFileInfo, fileWrite, ifdDataSizeOfPrivateData, privateDataStartOffset);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                // The offset patches moved the writer back into the block; this returns it to the
                // end so the next step appends after the block.
                fileWrite.seek(privateDataEndOffset);
            }
            finally
            {
                previewImageBuf = null;
                thumbnailImageBuf = null;
            }
            return rtn;
        }

        /**
         * @~English
         * @brief This function writes DNGPrivateData (Save except for the first time)
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in] newImageFileInfo
         * @param [in] newIfd
         * @return EmReturn returnValue
         */
        private EmReturn writeDNGPrivateData(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo newImageFileInfo, Ifd newIfd)
        {
            EmReturn rtn = EmReturn.OK;

            uint privateDataStartOffset = (uint)fileWrite.getPresentPosition();

            try
            {

                // The color side comes from bit 1 of TAG_MARKBITS, which writeDngPrivateDataMain
                // may already have updated from the caller's IFD. Example: mark 3 gives 3 & 2 = 2,
                // so monochrome; mark 1 gives 0, so color.
                EmColor color = EmColor.COLOR;
                uint mark = 0;
                orgImageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref mark);
                color = (mark & 2) == 0 ? EmColor.COLOR : EmColor.MONOCHROME;

                EmTagKindDNGSPPA ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;


                // Starts at 1 and is then read from the section identifier tag of the chosen side.
                // Values 1, 2 and 3 select the SPPA kind; anything else fails with NG.
                ushort sectionIdentifer = 1;
                EmTagID eMonochromeIntendedSectionIdentifierTagID = EmTagID.TAG_DNG_OTHER_COLOR_DATASECTIONIDENTIFIER;
                if (color == EmColor.MONOCHROME)
                {

                    eMonochromeIntendedSectionIdentifierTagID = EmTagID.TAG_DNG_OTHER_MONOCHROME_DATASECTIONIDENTIFIER;
                }
                orgImageFileInfo.getTagValue(eMonochromeIntendedSectionIdentifierTagID, ref sectionIdentifer);

                switch (sectionIdentifer)
                {
                    case 1:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA1;
                        break;
                    case 2:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA2;
                        break;
                    case 3:
                        ePvSPPAKind = EmTagKindDNGSPPA.TAG_KIND_DNG_PV_SPPA3;
                        break;
                    default:
                        DortanexPhotoProUtility.Log("error of sectionIdentifer : sectionIdentifer =" + sectionIdentifer.ToString());
                        return EmReturn.NG;
                }

                // Every entry the caller passed must belong to the chosen SPPA section: its key
                // with the low 12 bits cleared must equal 0x300000 combined with that kind. A
                // single entry outside the section rejects the whole save.
                List<IfdEntry> ifdEntryValuesHaveNoSPPA =
                        newIfd.list.Where(ex =>
                        !((ex.Key & 0xFFFFF000) == ((uint)0x300000 | (uint)ePvSPPAKind))
                        ?
                        true
                        :
                        false
                        ).Select(ex =>
                            ex.Value
                        ).ToList();

                if (ifdEntryValuesHaveNoSPPA.Count > 0)
                {
                    DortanexPhotoProUtility.Log("ifdentry tagKind error : count =" + ifdEntryValuesHaveNoSPPA.Count.ToString());
                    DortanexPhotoProUtility.Log("error return from sectionIdentifer() : rtn =" + rtn.ToString());
                    return EmReturn.NG;
                }


                // Rebuilds the private-data IFD from the source entries, taking the caller's value
                // wherever a tag ID matches and the field types agree. A type mismatch is only
                // logged and keeps the source value, and entries the caller lacks keep their
                // source values too.
                Ifd orgIfdBase = new Ifd();
                orgIfdBase.copyEntry(orgImageFileInfo.IfdInfo);
                Ifd orgPrivateData = new Ifd();
                foreach (KeyValuePair<UInt32, IfdEntry> ifdBase in orgIfdBase.list)
                {
                    if ((ifdBase.Key & 0xFFFF0000) == ((uint)EmTagKind.TAG_KIND_DNG_PRIVATEDATA))
                    {
                        IfdEntry ifdEntryPri = newIfd.findIfdEntry(ifdBase.Value.tagId);
                        if (ifdEntryPri != null)
                        {
                            if (ifdEntryPri.fieldType == ifdBase.Value.fieldType)
                            {
                                ifdBase.Value.Value = new List<object>(ifdEntryPri.Value);
                            }
                            else
                            {
                                DortanexPhotoProUtility.Log("error unmatch field Type : TagID =" + ifdBase.Value.tagId.ToString());
                            }
                        }

                        // The section identifier of the chosen side is set to the value read
                        // above.
                        if (ifdBase.Value.tagId == (uint)eMonochromeIntendedSectionIdentifierTagID)
                        {
                            ifdBase.Value.Value[0] = sectionIdentifer;
                        }
                        orgPrivateData.addEntry(ifdBase.Value);
                    }
                }
                bool isMonochrome = color == EmColor.MONOCHROME;


                // The state is computed on the merged entries and decides which stored images are
                // copied below.
                EmPrivateImageThumbExistState beforeState = fileIODngProcess6PrivateDataImage.checkDNGPrivateDataIFState(isMonochrome, orgPrivateData);


                IfdEntry orgifdEntry_TAG_DNGPRIVATEDATA = orgImageFileInfo.fineIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
                if (orgifdEntry_TAG_DNGPRIVATEDATA == null)
                {
                    return EmReturn.NOT_EXIST;
                }

                // As in the first save, the 16 bytes in front of the private-data IFD are copied
                // from its source position.
                uint privateDataReadOffset = orgifdEntry_TAG_DNGPRIVATEDATA.valueOffset;

                rtn = writeIFDCommon(fileRead, fileWrite,
                        orgPrivateData, 16,
                        privateDataReadOffset,
                        privateDataStartOffset,
                        0xFFFF,
                        false, 0,
                        privateDataStartOffset);

                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                uint imageDataWriteOffsetMainColor = 0;
                uint imageDataWriteOffsetSubColor = 0;

                uint imageDataWriteOffsetMainMono = 0;
                uint imageDataWriteOffsetSubMono = 0;

                uint offsetImageTop1OffsetValue = 0;
                uint offsetImageTop2OffsetValue = 0;

                // Stored images are copied color side first, then monochrome side, each as preview
                // then thumbnail. The Main/Sub variable names do not mean color and monochrome:
                // Main ends up holding the pair on the side that isMonochrome finally names, and
                // Sub holds the other pair.
                if ((beforeState == EmPrivateImageThumbExistState.TAG_COLOR_ONLY)
                    || (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                {
                    bool writeToMonochromeSide = false;
                    rtn = writeDNGPrivateExistImage(orgImageFileInfo, fileRead, fileWrite, writeToMonochromeSide, out offsetImageTop1OffsetValue, out offsetImageTop2OffsetValue);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                    // Example, BOTH_EXIST on a monochrome save: the color pair goes into the Mono
                    // variables here. The monochrome block below then puts the monochrome pair
                    // into the Color variables and sets isMonochrome to true, so the monochrome
                    // pair is patched as the primary BW tags and the color pair as the sub COLOR
                    // tags. When only one side is stored, isMonochrome is set to that side.
                    if (isMonochrome && (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                    {
                        imageDataWriteOffsetMainMono = offsetImageTop1OffsetValue;
                        imageDataWriteOffsetSubMono = offsetImageTop2OffsetValue;
                    }
                    else
                    {
                        imageDataWriteOffsetMainColor = offsetImageTop1OffsetValue;
                        imageDataWriteOffsetSubColor = offsetImageTop2OffsetValue;
                        isMonochrome = false;
                    }
                }

                if ((beforeState == EmPrivateImageThumbExistState.TAG_MONO_ONLY)
                    || (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                {
                    bool writeToMonochromeSide = true;
                    rtn = writeDNGPrivateExistImage(orgImageFileInfo, fileRead, fileWrite, writeToMonochromeSide, out offsetImageTop1OffsetValue, out offsetImageTop2OffsetValue);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }

                    if ((!isMonochrome) && (beforeState == EmPrivateImageThumbExistState.TAG_BOTH_EXIST))
                    {
                        imageDataWriteOffsetMainMono = offsetImageTop1OffsetValue;
                        imageDataWriteOffsetSubMono = offsetImageTop2OffsetValue;
                    }
                    else
                    {
                        imageDataWriteOffsetMainColor = offsetImageTop1OffsetValue;
                        imageDataWriteOffsetSubColor = offsetImageTop2OffsetValue;
                        isMonochrome = true;
                    }
                }

                uint privateDataEndOffset = (uint)fileWrite.getPresentPosition();

                uint ifdDataSizeOfPrivateData = privateDataEndOffset - privateDataStartOffset;

                // With TAG_NON nothing was copied, so the offset tags are left as they were
                // written.
                if (beforeState != EmPrivateImageThumbExistState.TAG_NON)
                {
                    rtn = updateOffsetInDNGPrivateData(fileWrite,
                                    orgPrivateData, isMonochrome,
                                    privateDataStartOffset,
                                    imageDataWriteOffsetMainColor,
                                    imageDataWriteOffsetSubColor,
                                    imageDataWriteOffsetMainMono,
                                    imageDataWriteOffsetSubMono);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                }

                // The 0th IFD's private-data tag is repointed even when no images were copied,
                // because the block itself has moved.
                rtn = update0thPrivateDataTag(newImageFileInfo, fileWrite, ifdDataSizeOfPrivateData, privateDataStartOffset);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }

                fileWrite.seek(privateDataEndOffset);
            }
            catch (Exception e)
            {
                // Exceptions here become NG within this method, while the first-save overload lets
                // them propagate to Main.
                DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
                rtn = EmReturn.NG;
            }
            return rtn;
        }


        /**
         * @~English
         * @brief This function updates ifdDataSizeOfPrivateData and ifdStartOffsetPrivateData of 0th IFD.
         * @~Japanese
         *
         * @param [in] newImageFileInfo
         * @param [in] fileWrite
         * @param [in] ifdDataSizeOfPrivateData
         * @param [in] ifdStartOffsetPrivateData
         * @return EmReturn returnValue
         */
        private EmReturn update0thPrivateDataTag(ImageFileInfo newImageFileInfo, FileIOReadWrite fileWrite, uint ifdDataSizeOfPrivateData, uint ifdStartOffsetPrivateData)
        {
            EmReturn rtn = EmReturn.OK;

            // The count and the value of the 0th IFD's private-data entry are patched in two
            // separate writes, count first and then offset.
            Ifd ifd0thPrivateData = copyIFDFromTagKindCommon(newImageFileInfo, EmTagKind.TAG_KIND_0TH);

            // Example: a block written from 4000 to 9000 gets a count of 5000 and an offset of
            // 4000.
            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0thPrivateData, EmTagID.TAG_DNGPRIVATEDATA, EmIFDTagUpdateMode.TAG_COUNT, ifdDataSizeOfPrivateData);

            if (EmReturn.OK != rtn)
            {
                return rtn;
            }
            rtn = updateIFDOffsetCommonValue(fileWrite, ifd0thPrivateData, EmTagID.TAG_DNGPRIVATEDATA, EmIFDTagUpdateMode.TAG_VALUE_ONLY, ifdStartOffsetPrivateData);

            return rtn;
        }

        /**
         * @~English
         * @brief This function updates offset in PrivateData.
         * @~Japanese
         *
         * @param [in] fileWrite
         * @param [in] newPrivateDataIFD
         * @param [in] isMonochrome
         * @param [in] privateDataStartOffset
         * @param [in] previewImageOffsetMain
         * @param [in] thumbnailImageOffsetMain
         * @param [in] previewImageOffsetSub
         * @param [in] thumbnailImageOffsetSub
         * @return EmReturn returnValue
         */
        private EmReturn updateOffsetInDNGPrivateData(FileIOReadWrite fileWrite, Ifd newPrivateDataIFD, bool isMonochrome, uint privateDataStartOffset, uint previewImageOffsetMain, uint thumbnailImageOffsetMain, uint previewImageOffsetSub, uint thumbnailImageOffsetSub)
        {
            EmReturn rtn = EmReturn.OK;

            EmTagKindDNGImage ePvTKindPri;
            EmTagKindDNGImage tnTKindPri;
            EmTagKindDNGImage ePvTKindSub;
            EmTagKindDNGImage tnTKindSub;

            // Whatever the names say, the tn* kinds here are previews and the ePv* kinds
            // thumbnails: preview offsets go to PREVIEW tags and thumbnail offsets to THUMB tags.
            // The Pri pair belongs to the side isMonochrome names, the Sub pair to the other side.
            if (isMonochrome)
            {
                ePvTKindPri = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                tnTKindPri = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;
                ePvTKindSub = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                tnTKindSub = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
            }
            else
            {
                ePvTKindPri = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_COLOR;
                tnTKindPri = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_COLOR;
                ePvTKindSub = EmTagKindDNGImage.TAG_KIND_DNG_THUMB_BW;
                tnTKindSub = EmTagKindDNGImage.TAG_KIND_DNG_PREVIEW_BW;

            }

            EmTagID tagIDtoUpdate = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tnTKindPri, EmTagID.TAG_DNG_IMAGE_OFFSETS);


            // Stored relative to the start of the private-data block. Example: a block at 4000
            // with its preview at 4600 writes 600.
            uint valueOffsetValue = previewImageOffsetMain - privateDataStartOffset;

            rtn = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, tagIDtoUpdate, EmIFDTagUpdateMode.TAG_VALUE_ONLY, valueOffsetValue);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }
            tagIDtoUpdate = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(ePvTKindPri, EmTagID.TAG_DNG_IMAGE_OFFSETS);

            valueOffsetValue = thumbnailImageOffsetMain - privateDataStartOffset;

            rtn = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, tagIDtoUpdate, EmIFDTagUpdateMode.TAG_VALUE_ONLY, valueOffsetValue);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            // A sub offset of 0 means no image was copied for the other side, so its tag is
            // skipped. A copied image never sits at file position 0, because it always follows the
            // block header.
            if (previewImageOffsetSub > 0)
            {
                tagIDtoUpdate = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(tnTKindSub, EmTagID.TAG_DNG_IMAGE_OFFSETS);

                valueOffsetValue = previewImageOffsetSub - privateDataStartOffset;

                rtn = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, tagIDtoUpdate, EmIFDTagUpdateMode.TAG_VALUE_ONLY, valueOffsetValue);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }
            }

            if (thumbnailImageOffsetSub > 0)
            {
                tagIDtoUpdate = fileIODngProcess6PrivateDataImage.makeDNGPrivateDataTagID(ePvTKindSub, EmTagID.TAG_DNG_IMAGE_OFFSETS);

                valueOffsetValue = thumbnailImageOffsetSub - privateDataStartOffset;
                rtn = updateIFDOffsetCommonValue(fileWrite, newPrivateDataIFD, tagIDtoUpdate, EmIFDTagUpdateMode.TAG_VALUE_ONLY, valueOffsetValue);
                return rtn;
            }

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes the image of the 
         *  reverse side when the captured image is already in the File.
         * @~Japanese
         *
         * @param [in] orgImageFileInfo
         * @param [in] fileRead
         * @param [in] fileWrite
         * @param [in] isWriteMonochrome
         * @param [out] previewDataOffset
         * @param [out] thumbnailDataOffset
         * @return EmReturn returnValue
         */
        private EmReturn writeDNGPrivateExistImage(ImageFileInfo orgImageFileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, bool isWriteMonochrome, out uint previewDataOffset, out uint thumbnailDataOffset)
        {
            EmReturn rtn = EmReturn.OK;

            // Copies the stored preview and then the stored thumbnail of the requested side back
            // to back, with no alignment padding, and returns their absolute positions; the caller
            // converts them to block-relative offsets.
            previewDataOffset = 0;
            thumbnailDataOffset = 0;

            // A separate helper instance serves the lookups. imageParam is reused, so the second
            // getImageParam call replaces the preview's offset and size with the thumbnail's.
            FileIODngProcess6PrivateDataImage fileIODngProcess6PrivateDataImageWork = new FileIODngProcess6PrivateDataImage();

            bool isThumbMode = false;
            FileIODngProcess6PrivateDataImage.PrivateImageParam imageParam = new FileIODngProcess6PrivateDataImage.PrivateImageParam();

            isThumbMode = false;
            rtn = fileIODngProcess6PrivateDataImageWork.getImageParam(orgImageFileInfo, isThumbMode, isWriteMonochrome, ref imageParam);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }


            previewDataOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, imageParam.Offsets, previewDataOffset, imageParam.ByteCounts);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }



            isThumbMode = true;
            rtn = fileIODngProcess6PrivateDataImageWork.getImageParam(orgImageFileInfo, isThumbMode, isWriteMonochrome, ref imageParam);
            if (EmReturn.OK != rtn)
            {
                return rtn;
            }

            thumbnailDataOffset = (uint)fileWrite.getPresentPosition();

            rtn = copyFileBlockCommon(fileRead, fileWrite, imageParam.Offsets, thumbnailDataOffset, imageParam.ByteCounts);

            return rtn;
        }

        /**
         * @~English
         * @brief This function writes the image after adjusting 4 - byte boundaries.
         * @~Japanese
         *
         * @param [in] fileWrite
         * @param [in] thumbnailBuf
         * @param [in] width
         * @param [in] height
         * @return EmReturn returnValue
         */
        private EmReturn writeImage(FileIOReadWrite fileWrite, byte[] thumbnailBuf, int width, int height)
        {
            EmReturn rtn = EmReturn.OK;
            byte[] Buffer = null;
            try
            {
                rtn = fileWrite.writeBytes(thumbnailBuf);
                if (EmReturn.OK != rtn)
                {
                    return rtn;
                }


                // Padding follows the absolute file position, not the JPEG length. Example: a
                // position of 1030 after the write gives 4 - 2 = 2 zero bytes, ending at 1032; a
                // position of 1032 gives 4, which is turned into 0.
                int writeSize = (int)(fileWrite.getPresentPosition());

                int adjustSize = 4 - ((writeSize) % 4);
                if (adjustSize == 4)
                {
                    adjustSize = 0;
                }

                Buffer = new byte[1];
                Buffer[0] = (byte)(0);
                for (int cnt = 0; cnt < adjustSize; cnt++)
                {
                    rtn = fileWrite.writeBytes(Buffer);
                    if (EmReturn.OK != rtn)
                    {
                        return rtn;
                    }
                }
            }
            finally
            {
                Buffer = null;
            }
            return rtn;
        }


        /**
         * @~English
         * @brief This function creates the preview image data for DNGPrivateData.
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] orgImage
         * @param [in] previewBuf
         * @param [out] previewImageWidth
         * @param [out] previewImageHeight
         * @return EmReturn returnValue
         */
        private EmReturn creareDNGPrivateDataPreviewImage(ImageFileInfo imageFileInfo, SKImage orgImage, ref byte[] previewBuf, out ushort previewImageWidth, out ushort previewImageHeight)
        {
            int rtn = (int)EmReturn.OK;

            // The channel swap for SaveJpgTiff is applied to the result of FileIOUtility.Clone,
            // not to orgImage.
            SKImage work = FileIOUtility.Clone(orgImage);
            if (imageFileInfo.SaveJpgTiff)
            {
                FileIOUtility.RGBX2BGR(ref work);
            }


            // The JPEG is encoded at quality 100 from the image at its own size. The width and
            // height handed back are the constants 1440 and 960, and these go into the preview
            // section's tags.
            int previewWidth = 1440;
            int previewHeight = 960;
            previewBuf = SKBitmap.FromImage(work).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();

            previewImageWidth = (ushort)previewWidth;
            previewImageHeight = (ushort)previewHeight;
            return (EmReturn)rtn;
        }

        /**
         * @~English
         * @brief This function creates the thumbnail image data for DNGPrivateData.
         * @~Japanese
         *
         * @param [in] imageFileInfo
         * @param [in] orgImage
         * @param [in] thumbnailBuf
         * @param [out] thumbnailImageWidth
         * @param [out] thunbnailImageHeight
         * @return EmReturn returnValue
         */
        private EmReturn creareDNGPrivateDataThumbnailImage(ImageFileInfo imageFileInfo, SKImage orgImage, ref byte[] thumbnailBuf, out ushort thumbnailImageWidth, out ushort thunbnailImageHeight)
        {
            int rtn = (int)EmReturn.OK;

            int thumbnailWidth = 160;
            int thumbnailHeight = 120;

            // The image is first padded to 4:3 (or 3:4 when it is taller than wide), then resized
            // to 160×120 and encoded at quality 100. The size handed back is that 160×120 target.
            SKImage makeToThumbnailImage = reMakeThumbnailImageFromSize(orgImage);
            SKImage resizedImage = null;

            FileIOUtility.resizeImage(makeToThumbnailImage, thumbnailWidth, thumbnailHeight, ref resizedImage);

            if (imageFileInfo.SaveJpgTiff)
            {
                FileIOUtility.RGBX2BGR(ref resizedImage);
            }

            thumbnailBuf = SKBitmap.FromImage(resizedImage).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();

            thumbnailImageWidth = (ushort)thumbnailWidth;
            thunbnailImageHeight = (ushort)thumbnailHeight;

            return (EmReturn)rtn;
        }

        /**
         * @~English
         * @brief This function recreates images according to the image size.
         * @~Japanese
         *
         * @param [in] orgImage
         * @return SKImage
         */
        private SKImage reMakeThumbnailImageFromSize(SKImage orgImage)
        {
            SKImage newOrgImage = orgImage;

            int orgPixelWidth = orgImage.Width;
            int orgPixelHeight = orgImage.Height;
            int newPixelWidth = orgPixelWidth;
            int newPixelHeight = orgPixelHeight;
            bool isReMake = false;



            int workPixel = 0;
            int workThumbPixel = 0;
            // workPixel is the longer side and workThumbPixel the shorter; for a square image,
            // height counts as the longer side.
            if (orgPixelWidth > orgPixelHeight)
            {
                workPixel = orgPixelWidth;
                workThumbPixel = orgPixelHeight;
            }
            else
            {
                workPixel = orgPixelHeight;
                workThumbPixel = orgPixelWidth;
            }


            // An image already exactly 4:3 (long × 3 equals short × 4) is returned as the same
            // object, with no new canvas.
            if ((workPixel * THUMBNAIL_IMAGE_RATIO_SHORT) != (workThumbPixel * THUMBNAIL_IMAGE_RATIO_LONG))
            {
                isReMake = true;
            }



            if (isReMake)
            {
                // Landscape or square: the too-short side is padded. Example: 1000×600 gives 3000
                // > 2400, so the height becomes 3000 / 4 = 750; 1000×800 gives 3000 < 3200, so the
                // width becomes 3200 / 3 = 1066; 1000×1000 gives a width of 1333.
                if (orgPixelWidth >= orgPixelHeight)
                {
                    if ((workPixel * THUMBNAIL_IMAGE_RATIO_SHORT) > (workThumbPixel * THUMBNAIL_IMAGE_RATIO_LONG))
                    {
                        newPixelHeight = ((workPixel * THUMBNAIL_IMAGE_RATIO_SHORT) / THUMBNAIL_IMAGE_RATIO_LONG);
                    }
                    else
                    {
                        newPixelWidth = ((workThumbPixel * THUMBNAIL_IMAGE_RATIO_LONG) / THUMBNAIL_IMAGE_RATIO_SHORT);
                    }
                }
                else
                {
                    // Portrait: the result is 3:4. Example: 600×1000 gives 2400 < 3000, so the
                    // width becomes 3000 / 4 = 750; 800×1000 gives 3200 > 3000, so the height
                    // becomes 3200 / 3 = 1066.
                    if ((workThumbPixel * THUMBNAIL_IMAGE_RATIO_LONG) > (workPixel * THUMBNAIL_IMAGE_RATIO_SHORT))
                    {
                        newPixelHeight = ((workThumbPixel * THUMBNAIL_IMAGE_RATIO_LONG) / THUMBNAIL_IMAGE_RATIO_SHORT);
                    }
                    else
                    {
                        newPixelWidth = ((workPixel * THUMBNAIL_IMAGE_RATIO_SHORT) / THUMBNAIL_IMAGE_RATIO_LONG);
                    }
                }

            }

            if (isReMake)
            {
                // The original is drawn centered on the larger canvas, with the padding halved by
                // integer division. Example: 1000×600 on 1000×750 is drawn 75 rows down, leaving
                // 75 rows below.
                SKBitmap newThumbBitmap = new SKBitmap(newPixelWidth, newPixelHeight);
                using (SKCanvas newThumbCanvas = new SKCanvas(newThumbBitmap))
                {
                    int paddingWidth = (newPixelWidth - orgPixelWidth) / 2;
                    int paddingHeight = (newPixelHeight - orgPixelHeight) / 2;
                    newThumbCanvas.DrawImage(orgImage, paddingWidth, paddingHeight);
                }
                newOrgImage = SKImage.FromBitmap(newThumbBitmap);
            }
            return newOrgImage;
        }

        /**
         * @~English
         * @brief This function returns false.
         * @~Japanese
         *
         * @return bool returnValue
         */
        private bool thumbnailCallback()
        {
            return false;
        }
    }
}
