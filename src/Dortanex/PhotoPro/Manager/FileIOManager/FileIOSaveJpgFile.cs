/*
 * Builds a JPEG file: an Exif APP1 block made from the source image's tags with an embedded
 * thumbnail, an ICC profile APP2 segment, the main scan data and, for process version 8 or higher,
 * an MPF APP2 index plus a second, smaller JPEG appended after the main image. saveJpgFile opens a
 * little-endian writer and hands it to saveJpgContent. saveJpgContent fills Ifd tables, lays out
 * their data offsets with chgValueOffset, and encodes pixels to temporary files through calls made
 * with hdlDortanexHuffmanDll. It then writes every part in a fixed order and finally seeks back to
 * patch the MPF placeholders. Offsets computed before writing only hold if writeIfd and
 * writeIfdData emit exactly the bytes that chgValueOffset reserved, so both walk each Ifd in the
 * same order with the same filter.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Xml.Linq;

using System.Runtime.InteropServices;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no fields; all state of a save lives in the locals and parameters of each call.
    /// </summary>
    public class FileIOSaveJpgFile
    {

        /// <summary>
        /// save Jpeg File
        /// </summary>
        /// <param name="hdlDortanexHuffmanDll">Handle of Unmanaged Code Interface</param>
        /// <param name="fileInfo">image file information class</param>
        /// <param name="outFileName">output file name</param>
        /// <param name="image">Image</param>
        /// <param name="param">TagContainer class of user setting </param>
        /// <returns> success:EmReturn.OK,  fail:EmReturn.NG,  Stop:EmReturn.STOP</returns>
        public EmReturn saveJpgFile(UnManagedDll hdlDortanexHuffmanDll, ImageFileInfo fileInfo, string outFileName, Image image, Ifd param)
        {
            // Creates the writer, sets its byte order before anything is written, delegates the
            // whole layout to saveJpgContent and then closes the file. The value returned is the
            // result code of saveJpgContent.
            EmReturn	 nRet = EmReturn.OK;

            FileIOReadWrite cFileWrite = new FileIOReadWrite();

            DortanexPhotoProUtility.InitLog("before openWrite");
            nRet = cFileWrite.openWrite(outFileName);

            // All writeValue calls in the content writer follow this order. The few big-endian
            // JPEG segment lengths are handled either by swapping bytes by hand or by switching
            // the order for a single write and then restoring it.
            cFileWrite.byteOrder = EmByteOrder.LITTLE_ENDIAN;


            nRet = saveJpgContent(hdlDortanexHuffmanDll, cFileWrite,  fileInfo, image, param, outFileName);
            cFileWrite.close();
            DortanexPhotoProUtility.InitLog("after close");
            return nRet;
        }

        /// <summary>
        /// Fits the image into a width by height box. Aspect ratio is kept only when the source
        /// exceeds the box; in that case the longer side is scaled to the box. Example: 6000x4000
        /// into 160x120 gives 160x106 (4000*160/6000, truncated). A source that already fits, such
        /// as 100x80, is stretched to exactly 160x120. Square sources take the height-based branch.
        /// </summary>
        private void resizeImage(System.Drawing.Image image, int width, int height, ref System.Drawing.Image newImage)
        {
            int widthReFixed, heightReFixed;
            if (image.Width > width || image.Height > height)
            {
                if (image.Width > image.Height)
                {
                    widthReFixed = width;
                    heightReFixed = (int)(image.Height * ((double)widthReFixed / (double)image.Width));
                    newImage = new System.Drawing.Bitmap(image, widthReFixed, heightReFixed);
                }
                else
                {  //縦長画像の場合は、高さ基準でサムネイル画像を作成
                    heightReFixed = height;
                    widthReFixed = (int)(image.Width * ((double)heightReFixed / (double)image.Height));
                    newImage = new System.Drawing.Bitmap(image, widthReFixed, heightReFixed);
                }
            }
            else
            {
                heightReFixed = height;
                widthReFixed = width;
                newImage = new System.Drawing.Bitmap(image, widthReFixed, heightReFixed);
            }
        }

        /// <summary>
        /// Redraws the image at exactly width by height, with no aspect correction. The loop over
        /// InterpolationMode values only serves to pick HighQualityBicubic. The drawing is saved as
        /// BMP into a memory stream, the GDI objects are disposed, and ImageConverter rebuilds a
        /// new Image from those bytes, so newImage does not depend on bmp1 or bmp2.
        /// </summary>
        private void chgSizeImage(System.Drawing.Image image, int width, int height, ref System.Drawing.Image newImage)
        {
            System.Drawing.Bitmap bmp1 = new System.Drawing.Bitmap(image);
            System.Drawing.Bitmap bmp2 = new System.Drawing.Bitmap(width, height);
            System.Drawing.Graphics g2 = System.Drawing.Graphics.FromImage(bmp2);
            System.IO.MemoryStream MS = new System.IO.MemoryStream();
            foreach (System.Drawing.Drawing2D.InterpolationMode E in Enum.GetValues(typeof(System.Drawing.Drawing2D.InterpolationMode)))
            {
                if (E == System.Drawing.Drawing2D.InterpolationMode.Invalid)
                    continue;
                if (E.ToString() != "HighQualityBicubic")
                    continue;
                g2.InterpolationMode = E;
                g2.DrawImage(bmp1, 0, 0, width, height);
                bmp2.Save(MS, System.Drawing.Imaging.ImageFormat.Bmp);
                break;
            }
            bmp1.Dispose();
            bmp1 = null;
            bmp2.Dispose();
            bmp2 = null;
            g2.Dispose();
            g2 = null;

            byte[] cTransData = MS.ToArray();
            MS.Close();
            MS = null;
            System.Drawing.ImageConverter cConv = new System.Drawing.ImageConverter();
            newImage = (System.Drawing.Image)cConv.ConvertFrom(cTransData);
            cTransData = null;
        }

        private EmReturn saveJpgContent(UnManagedDll hdlDortanexHuffmanDll, FileIOReadWrite fileWrite, ImageFileInfo InfileInfo, Image image, Ifd param, string outFileName )
        {
            // Writes the parts in this order: SOI and APP1 header, 0th IFD with its data, Exif
            // IFD, optional GPS IFD, maker note, thumbnail IFD and thumbnail JPEG, ICC APP2,
            // optional MPF APP2, main scan data, then optional preview JPEG, and finally the MPF
            // patches. All IFD offsets count from the TIFF header that follows the Exif
            // identifier, so offset 8 is the first byte after that header.
            DortanexPhotoProUtility.InitLog("start saveJpgContent");
            EmReturn nRet = EmReturn.OK;

            ImageFileInfo fileInfo;

            // For FOVi input, tags come from the middle entry of x3fDataList: 5 entries give index
            // 2, and 4 entries also give index 2. That entry is marked FOVi while the save runs
            // and is set to FOVb at the end of this method.
            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                fileInfo = InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2];
                fileInfo.FileType = EmFileType.FOVi;
            }
            else
            {
                fileInfo = InfileInfo;
            }

            // nQualityNo goes unchanged to the main-image encoder. The thumbnail and preview
            // encodes use the fixed setting 9 instead.
            int nQualityNo = -1;
            int nRatelm = 0;
            String strPhotoProVersion = "DORTANEX Photo Pro 6.0.0.0001";

            param.getTagValue(EmTagID.TAG_PRM_SCALING_RATE, ref nRatelm);
            DortanexPhotoProUtility.InitLog("scalingRate:" + nRatelm.ToString());

            param.getTagValue(EmTagID.TAG_PRM_QUALITYNO, ref nQualityNo);
            DortanexPhotoProUtility.InitLog("qualityNo:" + nQualityNo.ToString());

            param.getTagValue(EmTagID.TAG_PRM_PHOTOPROVERSIONE, ref strPhotoProVersion);
            DortanexPhotoProUtility.InitLog("photoProVersion:" + strPhotoProVersion.ToString());

            uint offsetExif;
            uint offsetInterop;
            uint offsetThumbnailIfd;
            uint offsetThumbnailJpeg;


            // One table per Exif directory. Each table is filled, then given data offsets by
            // chgValueOffset, and only then written. An entry whose valueSize changes after its
            // offsets are assigned would shift every later offset.
            Ifd ifdMaine = new Ifd();
            Ifd ifdExif = new Ifd();
            Ifd ifdThumblnail = new Ifd();
            Ifd ifdNote = new Ifd();
            Ifd ifdInterop = new Ifd();
            Ifd ifdGPS = new Ifd();

            uint ifdSizeMaine;

            uint ifdOffsetExif;
            uint ifdOffsetNote;
            uint ifdOffsetInterop;
            uint ifdOffsetGPS = 0;

            uint thumblnailJpegSize;

            uint app1Length;            // APP1 Length ( Exif size)

            uint offThumb1thStart;

            uint offThumbnailwStart;

            uint offThumbnailDataEnd;

            // off1thStart is the thumbnail IFD's own offset and is written as the 0th IFD's
            // next-IFD pointer. off1thtDataEnd ends that IFD's out-of-line data, which is also
            // where the thumbnail JPEG bytes start.
            uint off1thtDataEnd;

            uint off1thStart;


            byte[] soi = new byte[] { 0xff, 0xd8, 0xff, 0xdb };
            byte[] eoi = new byte[] { 0xff, 0xd9 };

            // One timestamp serves both the 0th IFD and the Exif IFD. The pattern always yields 19
            // characters, so its ASCII entry is longer than four bytes and is stored out of line.
            DateTime dateTime = DateTime.Now;
            string dateString = dateTime.ToString("yyyy:MM:dd HH:mm:ss");

            // MakerColorSpace setting
            string colorSpace = "sRGB";
            // colorSpace feeds the Exif and maker note tables and later selects the ICC profile; a
            // name the switch does not list falls back to the sRGB profile.
            param.getTagValue(EmTagID.TAG_MAKERCOLORSPACE, ref colorSpace);
            DortanexPhotoProUtility.InitLog("colorSpace:" + colorSpace);

            ushort shortExifRotate = 1;
            // The orientation goes into the 0th IFD in every case, but into the thumbnail IFD only
            // when the source carried that IFD's orientation key.
            param.getTagValue(EmTagID.TAG_ORIENTATION, ref shortExifRotate);

            ushort shortCopyrightSave = 0;
            param.getTagValue(EmTagID.TAG_PRM_SAVE_COPYRIGHT, ref shortCopyrightSave);

            
            //make ifd 0th
            makeIfd0th(fileInfo, dateString, shortExifRotate, shortCopyrightSave, ifdMaine);
            DortanexPhotoProUtility.InitLog("makeIfd0th complete");

            //make ifd 1th
            makeIfd1th(fileInfo, shortExifRotate, ifdThumblnail);
            DortanexPhotoProUtility.InitLog("makeIfd1th complete");

            // make ifd Exif 2.0
            FileIOComMakeMaker cIfdMaker = new FileIOComMakeMaker();
            // The Exif IFD receives the current image size and the colour space name. makeIfdGPS
            // fills ifdGPS from the source and param; when ifdGPS ends up empty, no GPS IFD is
            // laid out or written.
            cIfdMaker.makeIfdExif2(fileInfo, dateString, colorSpace, (uint)image.Width, (uint)image.Height, ifdExif, param, false);
            DortanexPhotoProUtility.InitLog("makeIfdExif complete");

            // make ifd Gps
            cIfdMaker.makeIfdGPS(fileInfo, ifdGPS, param, InfileInfo, true);


            // The maker note is filled only for these four source types. For other types the table
            // stays empty, yet its 10-byte header and a zero entry count are still counted in the
            // offsets and written.
            if (InfileInfo.FileType == EmFileType.FOVb || InfileInfo.FileType == EmFileType.FOVi || InfileInfo.FileType == EmFileType.DNG_Process6_Frame || InfileInfo.FileType == EmFileType.DNG_Process6_Still)
            {
                // make makerNote
                cIfdMaker.makeIfdNote(fileInfo, strPhotoProVersion, colorSpace, ifdNote, param, InfileInfo, false);
                DortanexPhotoProUtility.InitLog("makeIfdNote complete");

                // make ifd interop
                makeIfdInteroperablity(fileInfo, ifdInterop);
                DortanexPhotoProUtility.InitLog("makeIfdInt complete");
            }

            // set ifd size
            ifdSizeMaine = offsetExif = 8;	//TIFFheader:8
            // Example: a 0th IFD of 11 entries spans 2 + 132 + 4 = 138 bytes, so its out-of-line
            // data starts at 146. Two RATIONALs (16 bytes) and a 24-character software string (25
            // bytes) then move offsetExif to 187, which is where the Exif IFD begins.
            offsetExif = (uint)((ifdMaine.Count * 12) + 2 + 4) + offsetExif;	//IFD size + "next IFD" + offset
            chgValueOffset(ifdMaine, ref offsetExif);
            DortanexPhotoProUtility.InitLog("chgValueOffset complete");

            // The Exif IFD starts where the 0th IFD's data ended. The same pattern repeats for
            // every table: each table's end offset becomes the next table's start.
            ifdOffsetExif = offsetInterop = offsetExif;
            offsetInterop = (uint)((ifdExif.Count * 12) + 2 + 4) + offsetInterop;		//IFD size + "next IFD" + offset
            chgValueOffset(ifdExif, ref offsetInterop);
            DortanexPhotoProUtility.InitLog("chgValueOffset complete");

            // ifdOffsetGPS is taken here even when GPS is empty. It is written into the 0th IFD
            // only when ifdGPS has entries, and in that case the GPS block sits between the Exif
            // data and the maker note.
            ifdOffsetGPS = offsetThumbnailIfd = offsetInterop;

            if (ifdGPS.Count == 0)
            { //gps null 
              //skip gps offset
                offsetThumbnailIfd = offsetInterop;
            }
            else
            {
                offsetThumbnailIfd = (uint)((ifdGPS.Count * 12) + 2 + 4) + offsetInterop;		//IFD size + "next IFD" + offset
                chgValueOffset(ifdGPS, ref offsetThumbnailIfd);
            }

            // The maker note block has no next-IFD pointer. It is laid out as the 10 header bytes
            // plus the entries, which matches what is written later: header, entries, then data.
            // Example: 20 entries give 10 + 242 = 252 bytes before its data.
            ifdOffsetNote = offsetThumbnailJpeg = offsetThumbnailIfd;
            offsetThumbnailJpeg = (uint)((ifdNote.Count * 12) + 2) + 10 + offsetThumbnailJpeg;		//IFD size + maker note header
            chgValueOffset(ifdNote, ref offsetThumbnailJpeg);
            DortanexPhotoProUtility.InitLog("chgValueOffset complete");

            // This offset marks both the end of the maker note, used for its Exif count, and the
            // start of the thumbnail IFD.
            ifdOffsetInterop = offsetThumbnailJpeg;

            offThumb1thStart = off1thStart = ifdOffsetInterop;

            DortanexPhotoProUtility.InitLog("*** Save JPEG **** off1thStart:" + off1thStart.ToString());

            // Thumbnail IFD data begins after its entries and a 4-byte next pointer. After
            // chgValueOffset, off1thtDataEnd is the position of the thumbnail JPEG bytes.
            off1thtDataEnd = offsetThumbnailJpeg + (uint)((ifdThumblnail.Count * 12) + 2 + 4);
            DortanexPhotoProUtility.InitLog("*** Save JPEG **** before chgValueOffset off1thtDataEnd:"+ off1thtDataEnd.ToString());
            chgValueOffset(ifdThumblnail, ref off1thtDataEnd);
            DortanexPhotoProUtility.InitLog("*** Save JPEG **** after chgValueOffset off1thtDataEnd:" + off1thtDataEnd.ToString());
            DortanexPhotoProUtility.InitLog("chgValueOffset complete");

            // make thumbnail
            Image newImage = null;
            // The thumbnail box follows the shape of the source: 160x120 for landscape, 160x160
            // for square, 120x160 for portrait. A portrait result is turned 90 degrees here and
            // turned back by 270 degrees before encoding. Example: 3000x4000 becomes 120x160, then
            // 160x120, then 120x160 again.
            if (image.Width > image.Height)
            {
                resizeImage(image, 160, 120, ref newImage);
            }
            else if (image.Width == image.Height)
            {
                resizeImage(image, 160, 160, ref newImage);
            }
            else
            {   
                //縦長画像の場合は、高さ基準でサムネイル画像を作成
                resizeImage(image, 120, 160, ref newImage);
                newImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            DortanexPhotoProUtility.InitLog("resize Thumbnail complete");



            ushort[] nProcessVersion = new ushort[4];
            // The tag is read into a four-element array and only element 0 is checked. A value of
            // 8 or more turns on the preview JPEG and the MPF index; a missing tag leaves the
            // element 0 and both stay off.
            fileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref nProcessVersion);

            bool flag_jpeg_thnail = false;
            if (nProcessVersion[0] >= 8)
            {
                flag_jpeg_thnail = true;
            }

            // make resize image
            int nImageWidth = 0;
            int nImageHeight = 0;
            Image FHDImage = null;
            if (flag_jpeg_thnail)
            {
                // The preview size comes from the lookup table and the return code is not checked
                // here, so an unmatched size uses the fallback. For portrait sources, width and
                // height are swapped into the Bitmap. Example: a 2160x3840 source matches no row,
                // so 1620x1080 gives a 1080x1620 bitmap, which is turned 90 degrees here and back
                // by 270 degrees before encoding.
                getFHDImageSize(fileInfo, image, out nImageWidth, out nImageHeight);

                if (image.Width >= image.Height)
                {
                    FHDImage = new Bitmap(image, nImageWidth, nImageHeight);
                }
                else
                {
                    // FHD image for vertical image handling
                    FHDImage = new Bitmap(image, nImageHeight, nImageWidth);
                    FHDImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                DortanexPhotoProUtility.InitLog("resize FHD complete");
            }

            string strAppPath = null;
            string strFilePath = null;
            string strTmpPath = null;
            string strTmpThumbnailName = null;
            string strTmpJpegName = null;
            string strTmpJpegFHDName = null;


            // Temporary files live under the local application data folder, in a subfolder named
            // from a fixed directory and the process name. Plain string concatenation adds no
            // separators, so the separators must come from the Const values.
            strAppPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            strFilePath = strAppPath + Path.Combine(Const.DORTANEX_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
            strTmpPath = strFilePath + Const.TMP_DIRECTORY;
            strTmpThumbnailName = strTmpPath + Const.TMP_THUMB_NAME;
            strTmpJpegName = strTmpPath + Const.TMP_JPEG_NAME;
            strTmpJpegFHDName = strTmpPath + Const.TMP_JPEG_FHD_NAME;
            Directory.CreateDirectory(strTmpPath);     // 作業用フォルダ（作るところが他にない）

            // These are unmanaged UTF-16 copies of the paths for the encoder calls, and each must
            // be released with Marshal.FreeHGlobal. hOutfileNameW, the temporary JPEG path, is
            // passed to both the thumbnail call and the main-image call, so it is freed only after
            // the main image is encoded.
            IntPtr hOutfileNameW = Marshal.StringToHGlobalUni(strTmpJpegName);
            IntPtr hOutfileNameWFHD = Marshal.StringToHGlobalUni(strTmpJpegFHDName);
            IntPtr hTmpPathW = Marshal.StringToHGlobalUni(strTmpPath);
            IntPtr hTmpThumbnailNameW = Marshal.StringToHGlobalUni(strTmpPath);

            BitmapData bmpData = null;

            try
            {
                // The pixels are locked as 24-bit RGB, and Scan0, Width, Height and Stride go to
                // the encoder. For portrait sources the bits are unlocked before RotateFlip and
                // locked again afterwards, so that the pointer and stride passed on describe the
                // rotated layout.
                bmpData = ((Bitmap)newImage).LockBits(new Rectangle(0, 0, newImage.Width, newImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                if (image.Width < image.Height)
                {
                    ((Bitmap)newImage).UnlockBits(bmpData);
                    bmpData = null;
                    newImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    bmpData = ((Bitmap)newImage).LockBits(new Rectangle(0, 0, newImage.Width, newImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                }

                DortanexPhotoProUtility.InitLog("start thumbnail encode with HuffmanDLL");

                // The thumbnail call gets the temporary JPEG path, setting 9 and the work folder.
                // Its output is then read back from strTmpThumbnailName below.
                nRet = (EmReturn)DynamicProgramLoadEncodeJpeg.dllExecuteWriteThumnail(hdlDortanexHuffmanDll, hOutfileNameW, 9, bmpData.Scan0, bmpData.Width, bmpData.Height, bmpData.Stride, hTmpPathW);

                DortanexPhotoProUtility.InitLog("complete thumbnail encode HuffmanDLL");

                ((Bitmap)newImage).UnlockBits(bmpData);
                bmpData = null;
            }
            catch (Exception ex)
            {
                // On failure, the temporary files are deleted, the lock is released and the
                // thumbnail bitmap is disposed, and then the exception is rethrown to the caller.
                DortanexPhotoProUtility.InitLog("---Exception occurred in HuffmanDLL msg:" + ex.Message);

                if (File.Exists(strTmpThumbnailName))
                {
                    File.Delete(strTmpThumbnailName);
                }

                if (File.Exists(strTmpJpegName))
                {
                    File.Delete(strTmpJpegName);
                }

                if (bmpData != null)
                {
                    ((Bitmap)newImage).UnlockBits(bmpData); bmpData = null;
                }
                newImage.Dispose();
                Marshal.FreeHGlobal(hOutfileNameW);
                Marshal.FreeHGlobal(hTmpPathW);


                throw ex;
            }

            if (flag_jpeg_thnail)
            {
                // Uses the same lock, rotate and encode sequence as the thumbnail, but the preview
                // goes to its own temporary file through the whole-image encoder with setting 9.
                bmpData = null;
                try
                {
                    bmpData = ((Bitmap)FHDImage).LockBits(new Rectangle(0, 0, FHDImage.Width, FHDImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    if (image.Width < image.Height)
                    {
                        ((Bitmap)FHDImage).UnlockBits(bmpData);
                        bmpData = null;
                        FHDImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        bmpData = ((Bitmap)FHDImage).LockBits(new Rectangle(0, 0, FHDImage.Width, FHDImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    }

                    DortanexPhotoProUtility.InitLog("start FHD encode with HuffmanDLL");

                    nRet = (EmReturn)DynamicProgramLoadEncodeJpeg.dllExecuteWriteJPEGImage(hdlDortanexHuffmanDll, hOutfileNameWFHD, 9, bmpData.Scan0, bmpData.Width, bmpData.Height, bmpData.Stride);
                    DortanexPhotoProUtility.InitLog("complete FHD encode HuffmanDLL");

                    ((Bitmap)FHDImage).UnlockBits(bmpData);
                    bmpData = null;
                }
                catch (Exception ex)
                {
                    DortanexPhotoProUtility.InitLog("---Exception occurred in HuffmanDLL msg:" + ex.Message);
                    if (File.Exists(strTmpJpegFHDName))
                    {
                        File.Delete(strTmpJpegFHDName);
                    }

                    if (bmpData != null)
                    {
                        ((Bitmap)FHDImage).UnlockBits(bmpData); bmpData = null;
                    }
                    FHDImage.Dispose();
                    Marshal.FreeHGlobal(hOutfileNameWFHD); 
                    Marshal.FreeHGlobal(hTmpThumbnailNameW);
                    throw ex;
                }
            }

            // Once encoded, both reduced bitmaps are no longer needed; only their temporary files
            // are read back.
            if (FHDImage != null)
            {
                FHDImage.Dispose(); FHDImage = null;
            }

            newImage.Dispose(); newImage = null;

            byte[] thumbnailBuf;
            DortanexPhotoProUtility.InitLog("open thumbnail jpeg");
            // The whole thumbnail file is read into memory, because its bytes are written inside
            // APP1 and its length goes into the thumbnail IFD.
            using (FileStream fs = new FileStream(strTmpThumbnailName, FileMode.Open, FileAccess.Read))
            {
                thumbnailBuf = new byte[fs.Length];
                fs.Read(thumbnailBuf, 0, (int)fs.Length);
            }

            DortanexPhotoProUtility.InitLog("read thumbnail complete");

            byte[] fhdImageBuf = null;
            if (flag_jpeg_thnail)
            {
                DortanexPhotoProUtility.InitLog("open FHD jpeg");
                using (FileStream fs = new FileStream(strTmpJpegFHDName, FileMode.Open, FileAccess.Read))
                {
                    fhdImageBuf = new byte[fs.Length];
                    fs.Read(fhdImageBuf, 0, (int)fs.Length);
                }
            }

            //given Thumbanl.bin delete
            if (File.Exists(strTmpThumbnailName))
            {
                File.Delete(strTmpThumbnailName);
            }
            // delete if there is thumbanl.bin occured by convStart
            if (File.Exists(strTmpThumbnailName + ".bin"))
            {
                File.Delete(strTmpThumbnailName + ".bin");
            }

            // The temporary preview file is deleted once its bytes are held in fhdImageBuf.
            if (File.Exists(strTmpJpegFHDName))
            {
                File.Delete(strTmpJpegFHDName);
            }

            try
            {
                // The full image is encoded at the user's quality into strTmpJpegName. Its bytes
                // are copied later, after the APP1 and APP2 segments, without the temporary file's
                // own SOI.
                bmpData = ((Bitmap)image).LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

                System.Diagnostics.Stopwatch cs_BGR2RGB = new System.Diagnostics.Stopwatch();
                cs_BGR2RGB.Start();
                DortanexPhotoProUtility.InitLog("BGR->RGB:" + cs_BGR2RGB.Elapsed.ToString());

                nRet = (EmReturn)DynamicProgramLoadEncodeJpeg.dllExecuteWriteJPEGImage(hdlDortanexHuffmanDll, hOutfileNameW, nQualityNo, bmpData.Scan0, bmpData.Width, bmpData.Height, bmpData.Stride);
                ((Bitmap)image).UnlockBits(bmpData);
                bmpData = null;
            }
            catch (Exception ex)
            {
                // On failure, the source image is disposed here, just as on the success path, and
                // the temporary JPEG is deleted before the exception is rethrown.
                if (bmpData != null)
                {
                    ((Bitmap)image).UnlockBits(bmpData); bmpData = null;
                }
                image.Dispose();
                Marshal.FreeHGlobal(hOutfileNameW);
                if (File.Exists(strTmpJpegName))
                {
                    File.Delete(strTmpJpegName);
                }
                throw ex;
            }
            Marshal.FreeHGlobal(hOutfileNameW);

            thumblnailJpegSize = (uint)image.Width;                 //save main image
            thumblnailJpegSize = (uint)image.Height;
            thumblnailJpegSize = 0;
            // The recorded thumbnail length is the buffer length plus 2, and the end offset of the
            // thumbnail data is derived from it. Example: off1thtDataEnd 900 and a 5000-byte
            // buffer give a length of 5002, an end offset of 5902 and an APP1 length of 5908.
            thumblnailJpegSize = (uint)(thumbnailBuf.Length + 2);
            DortanexPhotoProUtility.InitLog("*** Save JPEG *** thumbnailLen:" + thumblnailJpegSize.ToString());
            DortanexPhotoProUtility.InitLog("*** Save JPEG *** thumbnailBuf.Length:" + thumbnailBuf.Length.ToString());

            offThumbnailwStart = off1thtDataEnd;
            offThumbnailDataEnd = off1thtDataEnd + thumblnailJpegSize;

            DortanexPhotoProUtility.InitLog("*** Save JPEG *** offThumbnailwStart:" + offThumbnailwStart.ToString());
            DortanexPhotoProUtility.InitLog("*** Save JPEG *** offThumbnailDataEnd:" + offThumbnailDataEnd.ToString());

            // writeHeader keeps only 16 bits of this value, so the APP1 content, thumbnail
            // included, must stay below 65536 bytes.
            app1Length = offThumbnailDataEnd + 6;               //APP1size ExifHeader(6) + ifdSize


            // Pointer values are filled in only now, because the offsets are fixed. The GPS
            // pointer is set only when there is GPS data to write.
            ifdMaine.setTagValue(EmTagID.TAG_EXIF_IFD_POINTER, ifdOffsetExif);
            if (ifdGPS.Count > 0)
            {
                ifdMaine.setTagValue(EmTagID.TAG_GPS_IFD_POINTER, ifdOffsetGPS);
            }

            DortanexPhotoProUtility.InitLog("*** Save JPEG *** offExifStart:" + ifdOffsetExif.ToString());

            // The thumbnail IFD records where the thumbnail bytes start and how long they are,
            // using the values derived above.
            ifdThumblnail.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, offThumbnailwStart);
            DortanexPhotoProUtility.InitLog("*** Save JPEG *** offThumbnailwStart:" + offThumbnailwStart.ToString());

            ifdThumblnail.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, thumblnailJpegSize);
            DortanexPhotoProUtility.InitLog("*** Save JPEG *** thumbnailLen:" + thumblnailJpegSize.ToString());


            // The Exif pixel dimensions are set to the full size of the image being saved.
            ifdExif.setTagValue(EmTagID.TAG_PIXELXDIMENSION, (uint)image.Width);
            ifdExif.setTagValue(EmTagID.TAG_PIXELYDIMENSION, (uint)image.Height);
            // The maker note entry points at its block, and its count is the length of the block
            // from the header through its data. chgValueOffset and writeIfdData both skip this
            // entry, because its bytes are written on their own after the GPS block.
            ifdExif.setTagOffet(EmTagID.TAG_MAKERNOTE, ifdOffsetNote);


            IfdEntry ptr_ent = ifdExif.findIfdEntry(EmTagID.TAG_MAKERNOTE);
            ptr_ent.valueSize = (int)(ifdOffsetInterop - ifdOffsetNote);
            ptr_ent.count = (int)(ifdOffsetInterop - ifdOffsetNote);


            ////////////////////
            nRet = writeHeader(fileWrite, app1Length, 8);
            // After the SOI, APP1 length and TIFF header, each IFD is written as entries, then its
            // next-IFD pointer, then its out-of-line data, in the order the offsets were computed.
            // The 0th IFD's next pointer is the thumbnail IFD offset; the Exif and GPS tables are
            // reached through pointer tags instead.
            nRet = writeIfd(fileWrite, ifdMaine);

            // change for Thumbnail Location
            nRet = fileWrite.writeValue(off1thStart);
            nRet = writeIfdData(fileWrite, ifdMaine);

            nRet = writeIfd(fileWrite, ifdExif);
            uint nextIfdOffset = 0;
            // The Exif, GPS and thumbnail IFDs each end their chain with a zero pointer.
            nRet = fileWrite.writeValue(nextIfdOffset);
            nRet = writeIfdData(fileWrite, ifdExif);


            if (ifdGPS.Count > 0)
            {
                nRet = writeIfd(fileWrite, ifdGPS);
                nRet = fileWrite.writeValue(nextIfdOffset);
                nRet = writeIfdData(fileWrite, ifdGPS);
            }

            // Ten fixed bytes come before the maker note IFD, matching the 10 added when its
            // offsets were laid out. The maker note gets entries and data but no next-IFD pointer.
            byte[] makerNoteHeader = new byte[] { 0x53, 0x49, 0x47, 0x4D, 0x41, 0x00, 0x00, 0x00, 0x00, 0x03 };
            nRet = fileWrite.writeBytes(makerNoteHeader);

            nRet = writeIfd(fileWrite, ifdNote);
            nRet = writeIfdData(fileWrite, ifdNote);


            nRet = writeIfd(fileWrite, ifdThumblnail);
            nRet = fileWrite.writeValue(nextIfdOffset);
            nRet = writeIfdData(fileWrite, ifdThumblnail);

            // The thumbnail bytes land at offThumbnailwStart only because everything before them
            // was written exactly as laid out. A size mismatch earlier in the file would make the
            // recorded offset point elsewhere.
            nRet = fileWrite.writeBytes(thumbnailBuf);
            thumbnailBuf = null;

            ushort colorSpaceSize = 0;
            byte[] iccProfile = null;

            // The 16 bytes added to the profile length are the 2-byte length field, the 12-byte
            // identifier and the two chunk bytes. Example: a 3000-byte profile gives 3016. The
            // ushort cast keeps only 16 bits, so the sum must stay below 65536.
            switch (colorSpace)
            {
                case "sRGB":
                    colorSpaceSize = (ushort)(Const.ICCProfile_sRGB.Length + 16);
                    iccProfile = Const.ICCProfile_sRGB;
                    break;
                case "AdobeRGB(1998)":
                    colorSpaceSize = (ushort)(Const.ICCProfile_AdobeRGB.Length + 16);
                    iccProfile = Const.ICCProfile_AdobeRGB;
                    break;
                case "AppleRGB":
                    colorSpaceSize = (ushort)(Const.ICCProfile_AppleRGB.Length + 16);
                    iccProfile = Const.ICCProfile_AppleRGB;
                    break;
                case "Colormatch RGB":
                    colorSpaceSize = (ushort)(Const.ICCProfile_ColorMatchRGB.Length + 16);
                    iccProfile = Const.ICCProfile_ColorMatchRGB;
                    break;
                case "ROMM RGB":
                    colorSpaceSize = (ushort)(Const.ICCProfile_ROMMRGB.Length + 16);
                    iccProfile = Const.ICCProfile_ROMMRGB;
                    break;
                default:
                    colorSpaceSize = (ushort)(Const.ICCProfile_sRGB.Length + 16);
                    iccProfile = Const.ICCProfile_sRGB;
                    break;
            }
            byte[] markerSegment = {                        //APP2 marker segment
                0xFF,0xE2,                                  //Marker
                0x00,0x00,                                  //Length
                0x49,0x43,0x43,0x5F,0x50,0x52,0x4F,0x46,    //"ICC_PROFILE"+00
                0x49,0x4C,0x45,0x00,
                0x01,                                       //Chunk1
                0x01                                        //Chunk1
            };

            // ↓endian swap
            byte[] colorSpaceSizeByte;
            // BitConverter returns bytes in host order. On a little-endian host, swapping them
            // puts the high byte first, as JPEG segment lengths require: 3016 becomes 0x0B then
            // 0xC8.
            colorSpaceSizeByte = BitConverter.GetBytes(colorSpaceSize);
            byte[] colorSpaceSizeByteTmp = new byte[2];
            colorSpaceSizeByteTmp[0] = colorSpaceSizeByte[1];
            colorSpaceSizeByteTmp[1] = colorSpaceSizeByte[0];
            colorSpaceSizeByteTmp.CopyTo(markerSegment, 2);
            ////////////////////////////////////
            DortanexPhotoProUtility.InitLog("ICC_Profile write pos:" + fileWrite.getPresentPosition());
            nRet = fileWrite.writeBytes(markerSegment);
            nRet = fileWrite.writeBytes(iccProfile);
            markerSegment = null;
            iccProfile = null;


            //  Gainmap write
            uint xmpOffset = 0, xmpSize = 0;
            byte[] xmpBytes = null;
            uint ifdStartOffsetMPF = 0, MPFSize = 0;
            uint mpfHeaderOffset = 0, mainImageMPOffset = 0, previewImageMPOffset = 0, gainmapImageMPOffset = 0;

            long imageOffset = 0;
            uint imageSize = 0;
            uint previewImageOffset = 0, previewImageSize = 0;
            uint thumbnailImageOffset = 0, thumbnailImageSize = 0;

            uint gainmapImageOffset = 0, gainmapImageSize = 0;
            byte[] gainmapImageBuf = null;

            // While flag_Gainmap is false the XMP segment is skipped, and gainmapImageBuf stays
            // null. As a result writeMPF reserves two entries and the gain-map write is not
            // reached.
            bool flag_Gainmap = false;

            if (flag_jpeg_thnail)
            {
                if (flag_Gainmap)
                {
                    nRet = writeXMPMetadata(fileWrite, fileInfo, out xmpOffset, out xmpSize, out xmpBytes);
                }

                // MPF is written before the main scan data so that its entries can be patched once
                // image positions are known. writeMPF records where its own header begins, because
                // MPF offsets count from there.
                nRet = writeMPF(fileWrite, fileInfo, out ifdStartOffsetMPF, out MPFSize, out mpfHeaderOffset, out mainImageMPOffset, out previewImageMPOffset, out gainmapImageMPOffset, ref gainmapImageBuf);
            }


            if (flag_jpeg_thnail)
            {
                // imageOffset is taken after the MPF segment, so the main image size recorded in
                // MPF covers only the bytes from here to the end of the scan data.
                imageOffset = fileWrite.getPresentPosition();
            }

            // write picture
            byte[] jpegWriteByteTmp = new byte[84000];
            using (FileStream fs = new FileStream(strTmpJpegName, FileMode.Open, FileAccess.Read))
            {

                int length = (int)fs.Length - 2;

                try
                {
                    fs.Seek(2, SeekOrigin.Begin);

                    System.Diagnostics.Stopwatch cs_StrTmpJpegName = new System.Diagnostics.Stopwatch();
                    cs_StrTmpJpegName.Start();

                    int nPicCount = 0;
                    // Each pass copies one full chunk while more than 84000 bytes remain, then
                    // copies the remainder once it fits. The loop ends after the pass that brings
                    // length to zero.
                    while (length > 0)
                    {

                        if (length > 84000)
                        {
                            fs.Read(jpegWriteByteTmp, 0, jpegWriteByteTmp.Length);
                            nRet = fileWrite.writeBytes(jpegWriteByteTmp);
                            length -= 84000;
                        }
                        // length already excludes the 2 bytes consumed by the seek, so the final
                        // chunk reads length bytes. For a 100000-byte file: 84000 bytes are copied, then 15998,
                        // for a total of 99998, which is the file minus its SOI.
                        if (length <= 84000)
                        {
                            byte[] jpegWriteByteForRenameTmp = new byte[length];
                            fs.Read(jpegWriteByteForRenameTmp, 0, jpegWriteByteForRenameTmp.Length);
                            nRet = fileWrite.writeBytes(jpegWriteByteForRenameTmp);
                            length -= length;
                            jpegWriteByteForRenameTmp = null;
                        }

                        nPicCount++;
                    }
                    
                    cs_StrTmpJpegName.Stop();
                    DortanexPhotoProUtility.InitLog("+*+*+*+* CamF sw_READ_RAW_SIZE(" + 84000 + ").ElapsedMilliseconds" + cs_StrTmpJpegName.ElapsedMilliseconds);
                }
                finally
                {
                    jpegWriteByteTmp = null;
                }
            }

            if (flag_jpeg_thnail)
            {
                // The main image size is measured from imageOffset, and the preview begins right
                // after the main image.
                imageSize = (uint)(fileWrite.getPresentPosition() - imageOffset);
                previewImageOffset = (uint)fileWrite.getPresentPosition(); // mpf

                // write subIfd
                if (fhdImageBuf != null)
                {
                    // The preview carries a minimal Exif APP1: IFD0 holds only an Exif pointer,
                    // and the Exif IFD holds only the preview's pixel width and height.
                    Ifd subIfd0 = new Ifd();
                    Ifd subIfd1 = new Ifd();

                    IfdEntry entry = new IfdEntry();
                    entry.tagId = 0x8769;        // Exif IFD pointer
                    entry.fieldType = EmFieldType.LONG;
                    entry.count = 1;
                    entry.Value.Clear();
                    // 26 is where the Exif IFD lands: the 8-byte TIFF header, then IFD0's 2-byte
                    // count, one 12-byte entry and a 4-byte next pointer (8 + 2 + 12 + 4 = 26).
                    entry.Value.Add((uint)26);
                    subIfd0.addEntry(entry);

                    int nFHDImageWidth = 0;
                    int nFHDImageHeight = 0;

                    // The dimensions are added only when the table lookup matched. When the
                    // fallback size was used, getFHDImageSize returns NG and the preview's Exif
                    // IFD is written with zero entries.
                    nRet = getFHDImageSize(fileInfo, image, out nFHDImageWidth, out nFHDImageHeight);
                    if (nRet == EmReturn.OK)
                    {
                        entry = new IfdEntry();
                        entry.tagId = 0xA002;
                        entry.fieldType = EmFieldType.LONG;
                        entry.count = 1;
                        entry.Value.Clear();
                        entry.Value.Add((uint)nFHDImageWidth);
                        subIfd1.addEntry(entry);
                    }

                    if (nRet == EmReturn.OK)
                    {
                        entry = new IfdEntry();
                        entry.tagId = 0xA003;
                        entry.fieldType = EmFieldType.LONG;
                        entry.count = 1;
                        entry.Value.Clear();
                        entry.Value.Add((uint)nFHDImageHeight);
                        subIfd1.addEntry(entry);
                    }

                    // add image buffer segment
                    byte[] SOIof32 = { 0xFF, 0xD8 };
                    byte[] APPNof32 = { 0xFF, 0xE1 };
                    byte[] exifSegmenOf32 = { 0x45, 0x78, 0x69, 0x66, 0x00, 0x00 };					//"Exif" + 00 * 2
                    byte[] byteRtype32 = { 0x49, 0x49 };
                    byte[] jpegTag32 = { 0x2A, 0x00 };
                    ushort segmentLength = 12;

                    nRet = fileWrite.writeBytes(SOIof32);
                    nRet = fileWrite.writeBytes(APPNof32);
                    // The length field is reserved as zero and overwritten once the end of the
                    // segment is known. The length counts its own two bytes but not the marker.
                    long segmentLengthPos = fileWrite.getPresentPosition();
                    nRet = fileWrite.writeValue((ushort)0);
                    nRet = fileWrite.writeBytes(exifSegmenOf32);
                    nRet = fileWrite.writeBytes(byteRtype32);
                    nRet = fileWrite.writeBytes(jpegTag32);
                    nRet = fileWrite.writeValue((uint)8);
                    nRet = writeIfd(fileWrite, subIfd0);
                    if (nRet != EmReturn.OK)
                    {
                        return nRet;
                    }
                    nRet = fileWrite.writeValue((uint)0);
                    nRet = writeIfd(fileWrite, subIfd1);
                    if (nRet != EmReturn.OK)
                    {
                        return nRet;
                    }
                    nRet = fileWrite.writeValue((uint)0);
                    long segmentEndPos = fileWrite.getPresentPosition();

                    // change size
                    fileWrite.seek(segmentLengthPos);
                    // Example with both dimension tags: 2-byte length, 6-byte identifier, 8-byte
                    // TIFF header, 18-byte IFD0 and a 2 + 24 + 4 = 30-byte Exif IFD give 64. The
                    // value is then written high byte first.
                    segmentLength = (ushort)(segmentEndPos - segmentLengthPos);
                    byte[] segmentByte = BitConverter.GetBytes(segmentLength);
                    byte[] segmentByteTmp = new byte[2];
                    segmentByteTmp[0] = segmentByte[1];
                    segmentByteTmp[1] = segmentByte[0];
                    nRet = fileWrite.writeBytes(segmentByteTmp);
                    fileWrite.seek(segmentEndPos);

                    // The preview JPEG follows from its index 2 onward, which skips its SOI
                    // because one was already written above.
                    fileWrite.writeBytes(fhdImageBuf, 2, -1);
                    previewImageSize = (uint)(fileWrite.getPresentPosition() - previewImageOffset);
                }

                // write gainmap Image
                if (gainmapImageBuf != null)
                {
                    // Appends the gain-map bytes and reports their position and length for the MPF
                    // entry. A failure is only logged.
                    nRet = writeGainMapImage(fileWrite, fileInfo, out gainmapImageOffset, out gainmapImageSize, ref gainmapImageBuf);
                    if (nRet != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("MPF:writeGainMap() error");
                    }
                }

                // update offset in mpf
                nRet = updateMPFOffset(fileWrite, xmpOffset, xmpSize,
                                       ifdStartOffsetMPF, MPFSize,
                                       mpfHeaderOffset, mainImageMPOffset, previewImageMPOffset, gainmapImageMPOffset,
                                       (uint)imageOffset, imageSize, thumbnailImageOffset,
                                       thumbnailImageSize, previewImageOffset, previewImageSize,
                                       gainmapImageOffset, gainmapImageSize);

                // updateMPFOffset seeks back to earlier positions in the file, and nothing more is
                // written after it. Its result is logged on failure and becomes the value this
                // method returns.
                if (nRet != EmReturn.OK)
                {
                    DortanexPhotoProUtility.Log("MPF:updateMPFOffset() error");
                }
            }

            fhdImageBuf = null;
            // The caller's image is disposed here, so it cannot be used after saveJpgFile returns.
            image.Dispose();
            image = null;

            // The temporary main JPEG is deleted last, once its bytes have been copied into the
            // output.
            if (File.Exists(strTmpJpegName))
            {
                File.Delete(strTmpJpegName);
            }

            jpegWriteByteTmp = null;

            if (InfileInfo.FileType == EmFileType.FOVi)
            {
                // The middle x3fDataList entry, which was marked FOVi at the start, is set to
                // FOVb.
                InfileInfo.x3fDataList[InfileInfo.x3fDataList.Count / 2].FileType = EmFileType.FOVb;
            }

            DortanexPhotoProUtility.InitLog("complete saveJpgContent");
            return nRet;
        }


        /// <summary>
        /// Write Gain map image in jpeg file 
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="gainmapImageOffset"></param>
        /// <param name="gainmapImageSize"></param>
        /// <param name="gainmapImageBuf"></param>
        /// <returns></returns>
        private EmReturn writeGainMapImage(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo,
                                           out uint gainmapImageOffset, out uint gainmapImageSize, ref byte[] gainmapImageBuf)
        {
            // Records the current position as the gain-map offset before anything is written. A
            // null buffer returns OK with size 0. The finally block clears the caller's reference
            // through ref on every path, early returns included.
            EmReturn nRet = EmReturn.OK;
            gainmapImageSize = 0;
            gainmapImageOffset = (uint)fileWrite.getPresentPosition();

            try
            {
                if (gainmapImageBuf == null)
                {
                    return nRet;
                }
                nRet = fileWrite.writeBytes(gainmapImageBuf);
                if (nRet != EmReturn.OK)
                {
                    return nRet;
                }
                gainmapImageSize = (uint)gainmapImageBuf.Length;
            }
            finally
            {
                gainmapImageBuf = null;
            }

            return nRet;
        }

        /// <summary>
        /// Write the XMP METADATA in jpeg file 
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifdStartOffsetXMPMetadata"></param>
        /// <param name="XMPMetadataLength"></param>
        /// <param name="XMPMetadataBuf"></param>
        /// <returns></returns>
        private EmReturn writeXMPMetadata(FileIOReadWrite fileWrite,
                                          ImageFileInfo imageFileInfo,
                                          out uint ifdStartOffsetXMPMetadata,
                                          out uint XMPMetadataLength,
                                          out byte[] XMPMetadataBuf)
        {
            // Writes an APP1 segment: marker, big-endian length, namespace string, then an XMP
            // packet. The packet text is parsed with XDocument and serialised again with any
            // declaration prefixed, so the bytes written are the re-serialised XML, not the
            // literal text. The literal has no XML declaration, so only a newline is prefixed.
            EmReturn nRet = EmReturn.OK;

            byte[] segmentMarker2 = new byte[] { 0xFF, 0xE1 };      // APP1

            XMPMetadataLength = 0;
            XMPMetadataBuf = null;

            ifdStartOffsetXMPMetadata = (uint)fileWrite.getPresentPosition();
            string APP1_Namespace = "http://ns.adobe.com/xap/1.0/";
            string xmpMetadata =
            "<?xpacket begin=\"?\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\r\n" +
            "            <x:xmpmeta xmlns:x=\"adobe:ns:meta/\" x:xmptk=\"Adobe XMP Core 7.0-c000 1.000000, 0000/00/00-00:00:00        \">\r\n" +
            "            <rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">\r\n" +
            "            <rdf:Description rdf:about=\"\"\r\n" +
            "             xmlns:hdrgm=\"http://ns.adobe.com/hdr-gain-map/1.0/\"\r\n" +
            "             hdrgm:Version=\"1.0\">\r\n" +
            "            </rdf:Description>\r\n" +
            "            </rdf:RDF>\r\n" +
            "            </x:xmpmeta>\r\n" +
            "            <?xpacket end=\"w\"?>\r\n" +
            "            ";
                XDocument xmpDoc = XDocument.Parse(xmpMetadata);
                string updatedXml = xmpDoc.Declaration?.ToString() + "\n" + xmpDoc.ToString();
                byte[] APP1_NamespaceBuffer = System.Text.Encoding.UTF8.GetBytes(APP1_Namespace);
                byte[] xmpMetadataBuffer = System.Text.Encoding.UTF8.GetBytes(updatedXml);

            // The length counts its own two bytes, the namespace and the XML, but not the marker.
            // Above 61440 bytes the segment is skipped: OK is returned with nothing written and a
            // zero length.
            int segmentLength = APP1_NamespaceBuffer.Length + xmpMetadataBuffer.Length + 2;   // length include 2 bytes header size
            if (segmentLength > 61440)
            {
                XMPMetadataLength = 0;
                XMPMetadataBuf = null;
                return nRet;
            }
            ushort xmpMetadataLength = (ushort)(APP1_NamespaceBuffer.Length + xmpMetadataBuffer.Length + 2);

            nRet = fileWrite.writeBytes(segmentMarker2);
            if (nRet != EmReturn.OK)
            {
                return nRet;
            }

            // The writer switches to big-endian only for the length field and then restores its
            // order, so later writes keep the caller's byte order.
            EmByteOrder orgByteOrder = fileWrite.byteOrder;
            fileWrite.byteOrder = EmByteOrder.BIG_ENDIAN;
            nRet = fileWrite.writeValue(xmpMetadataLength);
            fileWrite.byteOrder = orgByteOrder;
            nRet = fileWrite.writeBytes(APP1_NamespaceBuffer);
            if (nRet != EmReturn.OK)
            {
                return nRet;
            }
            nRet = fileWrite.writeBytes(xmpMetadataBuffer);
            if (nRet != EmReturn.OK)
            {
                return nRet;
            }

            // The reported length spans from the marker to the end. The returned buffer holds the
            // namespace followed by the XML, without the marker or the length.
            XMPMetadataLength = (uint)fileWrite.getPresentPosition() - ifdStartOffsetXMPMetadata;
            XMPMetadataBuf = new byte[xmpMetadataBuffer.Length + APP1_NamespaceBuffer.Length];
            Buffer.BlockCopy(APP1_NamespaceBuffer, 0, XMPMetadataBuf, 0, APP1_NamespaceBuffer.Length);
            Buffer.BlockCopy(xmpMetadataBuffer, 0, XMPMetadataBuf, APP1_NamespaceBuffer.Length, xmpMetadataBuffer.Length);

            return nRet;
        }





        /// <summary> 
        /// Update MPF;
        /// </summary>
        /// <param name="fileIOReadWrite"></param>
        /// <param name="xmpOffset"></param>
        /// <param name="xmpSize"></param>
        /// <param name="ifdStartOffsetMPF"></param>
        /// <param name="MPFSize"></param>
        /// <param name="mpfHeaderOffset"></param>
        /// <param name="mainImageMPOffset"></param>
        /// <param name="previewImageMPOffset"></param>
        /// <param name="gainmapImageMPOffset"></param>
        /// <param name="mainImageOffset"></param>
        /// <param name="mainImageSize"></param>
        /// <param name="thumbnailImageOffset"></param>
        /// <param name="thumbnailImagetSize"></param>
        /// <param name="previewImageOffset"></param>
        /// <param name="previewImageSize"></param>
        /// <param name="gainmapImageOffset"></param>
        /// <param name="gainmapImageSize"></param>
        /// <returns></returns>
        private EmReturn updateMPFOffset(FileIOReadWrite fileIOReadWrite,
                            uint xmpOffset, uint xmpSize,
                            uint ifdStartOffsetMPF, uint MPFSize,
                            uint mpfHeaderOffset, uint mainImageMPOffset,
                            uint previewImageMPOffset, uint gainmapImageMPOffset,
                            uint mainImageOffset, uint mainImageSize,
                            uint thumbnailImageOffset, uint thumbnailImagetSize,
                            uint previewImageOffset, uint previewImageSize,
                            uint gainmapImageOffset, uint gainmapImageSize
                        )
        {
            // Fills in the fields that writeMPF reserved, after all images are written. The main
            // image entry gets its size and a zero offset. The preview and gain-map entries get
            // their size and an offset counted from mpfHeaderOffset. Example: a header at 5000 and
            // a preview at 2000000 give an offset of 1995000.
            EmReturn nRet = EmReturn.OK;

            // ifdStartOffsetMPF is the position of the marker, so adding 2 reaches the length
            // field, which is written big-endian.
            fileIOReadWrite.seek(ifdStartOffsetMPF + 2);

            EmByteOrder orgByteOrder = fileIOReadWrite.byteOrder;
            fileIOReadWrite.byteOrder = EmByteOrder.BIG_ENDIAN;
            nRet = fileIOReadWrite.writeValue((ushort)MPFSize);
            fileIOReadWrite.byteOrder = orgByteOrder;

            // Each entry slot holds a size, an offset and a zero dependent-images field; for the
            // main image the offset stays zero.
            fileIOReadWrite.seek(mainImageMPOffset);
            fileIOReadWrite.writeValue(mainImageSize);
            fileIOReadWrite.writeValue((uint)0);
            fileIOReadWrite.writeValue((uint)0);

            fileIOReadWrite.seek(previewImageMPOffset);
            fileIOReadWrite.writeValue(previewImageSize);
            fileIOReadWrite.writeValue(previewImageOffset - mpfHeaderOffset);
            fileIOReadWrite.writeValue((uint)0);

            // The gain-map slot is filled only when writeMPF reserved it and a gain map was
            // actually written.
            if (gainmapImageMPOffset > 0
                && gainmapImageSize > 0)
            {
                fileIOReadWrite.seek(gainmapImageMPOffset);
                fileIOReadWrite.writeValue(gainmapImageSize);
                fileIOReadWrite.writeValue(gainmapImageOffset - mpfHeaderOffset);
                fileIOReadWrite.writeValue((uint)0);
            }
            return nRet;
        }

        /// <summary>
        /// writeMPF
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="imageFileInfo"></param>
        /// <param name="ifdStartOffsetMPF"></param>
        /// <param name="MPFSize"></param>
        /// <param name="mpfHeaderOffset"></param>
        /// <param name="mainImageMPOffset"></param>
        /// <param name="previewImageMPOffset"></param>
        /// <param name="gainmapImageMPOffset"></param>
        /// <param name="gainmapImageBuf"></param>
        /// <returns></returns>
        private EmReturn writeMPF(FileIOReadWrite fileWrite, ImageFileInfo imageFileInfo,
            out uint ifdStartOffsetMPF, out uint MPFSize,
                                 out uint mpfHeaderOffset,
                                 out uint mainImageMPOffset,
                                 out uint previewImageMPOffset,
                                 out uint gainmapImageMPOffset, 
                                 ref byte[] gainmapImageBuf
        )
        {
            // Writes the MPF APP2 segment: a TIFF-style header, three tags (version, image count,
            // entry list), the next-IFD pointer, then one 16-byte entry per image with zero
            // placeholders. It returns the positions that updateMPFOffset overwrites later: the
            // segment start, the header start used for relative offsets, and the size field of
            // each entry.
            EmReturn nRet = EmReturn.OK;

            ifdStartOffsetMPF = (uint)fileWrite.getPresentPosition();

            MPFSize = 0;
            mainImageMPOffset = 0;
            previewImageMPOffset = 0;
            mpfHeaderOffset = 0;
            gainmapImageMPOffset = 0;

            byte[] segmentMarker2 = new byte[] { 0xFF, 0xE2 };      // APP2

            // This is the initial length; updateMPFOffset rewrites it later with the measured
            // MPFSize.
            ushort segmentLength = gainmapImageBuf != null ? (ushort)104 : (ushort)88;
            
            byte[] APP2_LengthBuf = BitConverter.GetBytes(segmentLength);
            byte[] APP2_LengthByteTmp = new byte[2] { APP2_LengthBuf[1], APP2_LengthBuf[0] };
            APP2_LengthBuf = APP2_LengthByteTmp;

            byte[] MPF_IdentifierBuf = new byte[4] { 0x4D, 0x50, 0x46, 0x00 };      // "MPF"

            byte[] byteRtype = new byte[] { 0x49, 0x49 };
            byte[] jpegTag = new byte[] { 0x2A, 0x00 };
            byte[] offsetOfIfd = new byte[] { 0x08, 0x00, 0x00, 0x00 };

            // Two images (main and preview), or three with a gain map. The entry list takes 16
            // bytes per image.
            uint images = gainmapImageBuf != null ? (uint)3 : (uint)2;

            fileWrite.writeBytes(segmentMarker2);
            fileWrite.writeBytes(APP2_LengthBuf);
            fileWrite.writeBytes(MPF_IdentifierBuf);
            // MPF entry offsets count from here, the first byte after the identifier.
            mpfHeaderOffset = (uint)fileWrite.getPresentPosition();

            fileWrite.writeBytes(byteRtype);
            fileWrite.writeBytes(jpegTag);
            fileWrite.writeBytes(offsetOfIfd);

            // Number of MP entries
            fileWrite.writeValue((ushort)3);

            // MP Version
            fileWrite.writeValue((ushort)0xB000);
            // Each tag follows the IFD entry layout of tag, type, count and value; the version is
            // four bytes held inline.
            fileWrite.writeValue((ushort)0x07);
            fileWrite.writeValue((uint)4);
            byte[] mpIndexVersionBuf = new byte[4] { 0x30, 0x31, 0x30, 0x30 };
            fileWrite.writeBytes(mpIndexVersionBuf);

            // number of images
            fileWrite.writeValue((ushort)0xb001);
            fileWrite.writeValue((ushort)0x04);
            fileWrite.writeValue((uint)1);
            fileWrite.writeValue(images);

            // images list offset
            fileWrite.writeValue((ushort)0xb002);
            fileWrite.writeValue((ushort)0x07);
            // The entries start at 8 + 2 + 3*12 + 4 = 50 bytes after the header. The zero written
            // next is the next-IFD pointer that precedes them.
            fileWrite.writeValue(16 * images);
            fileWrite.writeValue((uint)50);
            fileWrite.writeValue((uint)0);


            // The attribute bytes for the main image entry, followed by its size, offset and
            // dependent-image fields, all reserved as zero.
            byte[] mpEntryReservedBuf = new byte[4] { 0x00, 0x00, 0x03, 0x20 };

            // main image
            fileWrite.writeBytes(mpEntryReservedBuf);
            mainImageMPOffset = (uint)fileWrite.getPresentPosition();
            fileWrite.writeValue((uint)0);
            fileWrite.writeValue((uint)0);
            fileWrite.writeValue((uint)0);

            byte[] mpEntryPreviewInfo = new byte[4] { 0x02, 0x00, 0x01, 0x00 };

            // preview image (subIfd)
            fileWrite.writeBytes(mpEntryPreviewInfo);
            previewImageMPOffset = (uint)fileWrite.getPresentPosition();
            fileWrite.writeValue((uint)0);
            fileWrite.writeValue((uint)0);
            fileWrite.writeValue((uint)0);

            // gainmap image
            if (gainmapImageBuf != null)
            {
                byte[] mpEntryGainmapInfo = new byte[4] { 0x0, 0x0, 0x0, 0x0};
                fileWrite.writeBytes(mpEntryGainmapInfo);
                gainmapImageMPOffset = (uint)fileWrite.getPresentPosition();
                fileWrite.writeValue((uint)0);
                fileWrite.writeValue((uint)0);
                fileWrite.writeValue((uint)0);
            }
            // write MPF size
            MPFSize = (uint)fileWrite.getPresentPosition() - ifdStartOffsetMPF - 2;
            return nRet;
        }

        /// <summary>
        /// Calculation of  FHD image resize
        /// getFHDImageSize
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="image"></param>
        /// <param name="nImageWidth"></param>
        /// <param name="nImageHeight"></param>
        /// <returns></returns>
        private EmReturn getFHDImageSize(ImageFileInfo fileInfo, Image image, out int nImageWidth, out int nImageHeight)
        {
            // Maps listed source sizes to preview sizes, only when the process version is 8 or
            // higher. Columns 0 and 1 are the source width and height; columns 2 and 3 are the
            // preview width and height. A row matches when the image equals, is half of, or (by
            // integer division) is double the listed size. Example: 1920x1080 doubled is
            // 3840x2160, which maps to 1920x1080.
            EmReturn nRet = EmReturn.NG;
            nImageHeight = 0;
            nImageWidth = 0;
            if (image != null)
            {
                nRet = EmReturn.NG;
                ushort[] nProcessVersion = new ushort[4];
                fileInfo.getTagValue(EmTagID.TAG_PROCESS_VERSION, ref nProcessVersion);
                if (nProcessVersion[0] >= 8)
                {
                    int[,] size = new int[,] 
				   {
                        {6016, 2580, 1920, 824},
                        {6016, 3384, 1920, 1080},
                        {6016, 4012, 1620, 1080},
                        {5672, 4012, 1528, 1080},
                        {5348, 4012, 1440, 1080},
                        {4980, 4012, 1340, 1080},
                        {4012, 4012, 1080, 1080},
                        {3840, 1648, 1920, 824},
                        {3840, 2160, 1920, 1080},
                        {3840, 2560, 1620, 1080},
                        {3616, 2560, 1528, 1080},
                        {3408, 2560, 1440, 1080},
                        {3184, 2560, 1340, 1080},
                        {2560, 2560, 1080, 1080}
                    };

 

                    // The first matching row wins. Examples: 6016x4012 maps to 1620x1080, and
                    // 2560x2560 maps to 1080x1080.
                    for (int i = 0; i < size.GetLength(0); i++)
                    {
                        if (((image.Width == size[i, 0]) && (image.Height == size[i, 1])) ||
                            ((image.Width * 2 == size[i, 0]) && (image.Height * 2 == size[i, 1])) ||
                            ((image.Width / 2 == size[i, 0]) && (image.Height / 2 == size[i, 1])))
                        {
                            nImageWidth = size[i, 2];
                            nImageHeight = size[i, 3];
                            nRet = EmReturn.OK;
                            break;
                        }
                    }

                    // With no match, the third row's 1620x1080 is used as the size, but the result
                    // stays NG; callers use that result to tell a fallback from a match.
                    if (nImageWidth == 0 || nImageHeight == 0)
                    {
                        nImageWidth = size[2, 2];
                        nImageHeight = size[2, 3];
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// GetImageSizeFromJpegImageBuffer
        /// </summary>
        /// <param name="imageBuffer"></param>
        /// <param name="nImageWidth"></param>
        /// <param name="nImageHeight"></param>
        /// <returns></returns>
        private EmReturn getImageSizeFromJpegImageBuffer(byte[] imageBuffer, out int nImageWidth, out int nImageHeight)
        {
            // Walks the marker segments after SOI and stops at the first SOF0, where it reads
            // height then width as big-endian 16-bit values. Other segments are skipped by their
            // length. The result is NG with zero sizes for null input, a missing SOI, or a walk
            // that ends before any SOF0.
            EmReturn nRet = EmReturn.NG;
            nImageWidth = 0;
            nImageHeight = 0;

            if (imageBuffer != null)
            {
                uint uiReadPos = 0;

                // check SOI
                if (imageBuffer[uiReadPos++] == 0xFF &&
                    imageBuffer[uiReadPos++] == 0xD8)
                {
                    uint segmentLength;
                    // Header parse
                    while (uiReadPos < imageBuffer.Length + 1
                        && imageBuffer[uiReadPos] == 0xFF)
                    {
                        // SOF0 ? 
                        if (imageBuffer[uiReadPos] == 0xFF &&
                            imageBuffer[uiReadPos + 1] == 0xC0)
                        {
                            if (uiReadPos >= imageBuffer.Length)
                            {
                                // err
                                break;
                            }
                            //SOF0 segment 
                            uiReadPos += 2;
                            segmentLength = (((uint)imageBuffer[uiReadPos]) << 8) | (imageBuffer[uiReadPos]);
                            // After the length comes one precision byte, then the height in the
                            // next two bytes and the width in the two after that.
                            uiReadPos += 2;
                            // precision: +2/1 bytes
                            uiReadPos += 1;
                            // height:+ 3/4 bytes
                            nImageHeight = (imageBuffer[uiReadPos] << 8) | (imageBuffer[uiReadPos + 1]);
                            // width:+ 5/6 bytes
                            nImageWidth = (imageBuffer[uiReadPos + 2] << 8) | (imageBuffer[uiReadPos + 3]);
                            nRet = EmReturn.OK;
                            break;
                        }
                        else
                        {
                            // err check
                            if ((uiReadPos + 3) >= imageBuffer.Length)
                            {
                                break;
                            }
                            // Go to next marker
                            segmentLength = ((uint)imageBuffer[uiReadPos + 2] << 8) | (imageBuffer[uiReadPos + 3]);
                            // Jumps over the marker (2 bytes) and the segment, whose length
                            // includes its own two bytes. Example: an APP0 of length 16 at
                            // position 2 moves the cursor to 20.
                            uiReadPos += segmentLength + 2;
                        }
                    }
                }
            }

            return nRet;
        }




        #region Private Method

        /// <summary>
        /// remove JFIF from JPEG Image Buffer
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        private byte[] removeJFIF(MemoryStream ms)
        {
            // Keeps the first two bytes (SOI), drops the next 18, the span of a standard JFIF APP0
            // segment, and appends the rest. Example: a 1000-byte buffer becomes 982 bytes. The
            // input must be at least 20 bytes long.
            byte[] jpgtrans = ms.ToArray();
            // Removed JFIF
            byte[] jpgtrans2 = new byte[jpgtrans.Length - 18];
            System.Buffer.BlockCopy(jpgtrans, 0, jpgtrans2, 0, 2);
            System.Buffer.BlockCopy(jpgtrans, 20, jpgtrans2, 2, jpgtrans.Length - 20);
            return jpgtrans2;
        }

        private void compression(Image img, ref MemoryStream ms, long quality)
        {

            //ImageCodecInfoオブジェクトを取得
            ImageCodecInfo[] ici = ImageCodecInfo.GetImageEncoders();

            //MIMEタイプがimage/jpegのものを探す
            ImageCodecInfo ici2 = null;
            // Saves img into ms as JPEG at the given quality through the GDI+ encoder whose MIME
            // type is image/jpeg. If several encoders match, the loop keeps the last one.
            foreach (ImageCodecInfo enc in ici)
            {
                if (enc.MimeType == "image/jpeg")
                {
                    ici2 = enc;
                }
            }

            //パラメータを保持するコレクションを作成
            EncoderParameters ep = new EncoderParameters();

            //品質をしてするパラメータを追加
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            // make normal image
            img.Save(ms, ici2, ep);
        }
        /// <summary>
        /// make ifd 0th
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="strTime"></param>
        /// <param name="usExifRotate"></param>
        /// <param name="usCopyrightSave"></param>
        /// <param name="ifd"></param>
        private void makeIfd0th(ImageFileInfo fileInfo, string strTime, ushort usExifRotate, ushort usCopyrightSave, Ifd ifd)
        {
            // Fills the 0th IFD in a fixed order. Source keys in fileInfo.IfdInfo.list may carry
            // extra high bits, and writeIfd writes only the low 16 bits of tagId, so copied
            // entries are given the plain tag. Example: key 0x10010F is written as tag 0x10F. The
            // fixed entries cover orientation, resolution, software, YCbCr positioning and
            // placeholder pointers.
            IfdEntry orgEntry = null;
            IfdEntry entry = null;
            ushort value = 0;
            uint uvalue = 0;

            string value_str = null;


            // ImageDescriptionIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x10E))
            {
                orgEntry = fileInfo.IfdInfo.list[0x10E];
                entry = new IfdEntry(orgEntry); entry.tagId = 0x10E; ifd.addEntry(entry);
            }

            // MakeIfdEntry

            if (fileInfo.IfdInfo.list.ContainsKey(0x10010F))
            {
                // A Make entry under 0x10010F takes precedence over one under 0x10F. Either one is
                // copied with IfdEntry's copy constructor and given tag 0x10F.
                orgEntry = fileInfo.IfdInfo.list[0x10010F];
                entry = new IfdEntry(orgEntry); entry.tagId = 0x10F; ifd.addEntry(entry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey(0x10F))
            {
                orgEntry = fileInfo.IfdInfo.list[0x10F];
                entry = new IfdEntry(orgEntry);
                entry.tagId = 0x10F;
                ifd.addEntry(entry);
            }

            DortanexPhotoProUtility.InitLog("TAG_MAKE complete");

            // ModelIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x100110))
            {
                orgEntry = fileInfo.IfdInfo.list[0x100110];
                entry = new IfdEntry(orgEntry); entry.tagId = 0x110; ifd.addEntry(entry);
            }
            else if (fileInfo.IfdInfo.list.ContainsKey(0x110))
            {
                orgEntry = fileInfo.IfdInfo.list[0x110];
                entry = new IfdEntry(orgEntry);
                entry.tagId = 0x110;
                ifd.addEntry(entry);
            }
            DortanexPhotoProUtility.InitLog("TAG_MODEL complete");

            //ExifRotateIfdEntry
            entry = new IfdEntry();
            value = usExifRotate;
            entry.Value.Add(value);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x112;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_ORIENTATION complete");


            // xResolveIfdEntry
            entry = new IfdEntry();
            // A RATIONAL is stored as two LONG values, numerator 180 and denominator 1, with count
            // 1 and valueSize 8. chgValueOffset therefore reserves 8 bytes, and
            // writeIfdDataRATIONAL writes both values there.
            uvalue = 180;
            entry.Value.Add(uvalue);
            uvalue = 1;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x11A;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_XRESOLUTION complete");

            // yResolveIfdEntry
            entry = new IfdEntry();
            uvalue = 180;
            entry.Value.Add(uvalue);
            uvalue = 1;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x11B;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_YRESOLUTION complete");

            // ResolveIfdEntry
            entry = new IfdEntry();
            value = 2;
            entry.Value.Add(value);
            entry.count = 1;
            // valueSize 0 keeps this SHORT inline in the entry's 4-byte value field.
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x128;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_RESOLUTION complete");

            // softwareIfdEntry
            entry = new IfdEntry();
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                value_str = "DORTANEX Photo Pro";
                string major = (fileVersionInfo.FileMajorPart).ToString();
                string minor = (fileVersionInfo.FileMinorPart).ToString();
                string build = (fileVersionInfo.FileBuildPart).ToString();
                if (string.IsNullOrEmpty(major) || string.IsNullOrEmpty(minor) || string.IsNullOrEmpty(build))
                {
                    value_str = value_str + " " + "6.9.0";
                }
                else
                {
                    value_str = value_str + " " + major + "." + minor + "." + build;
                }
            }
            entry.Value.Add(value_str);
            // count is the number of characters, without the terminator. Strings longer than 4
            // characters get a valueSize equal to their length, and chgValueOffset adds one byte
            // for the terminator. Example: a 24-character string reserves 25 bytes.
            entry.count = value_str.Length;
            if (entry.count > 4)
            {
                entry.valueSize = value_str.Length;
            }
            else
            {
                entry.valueSize = 0;
            }
            entry.fieldType = EmFieldType.ASCII;
            entry.tagId = 0x131;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_SOFTWARE complete");

            // DateTimeIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x132))
            {
                // DateTime is written only when the source had one, and it uses the save time
                // rather than the source value. The 19-character string goes out of line with 20
                // bytes reserved.
                entry = new IfdEntry();
                entry.Value.Add(strTime);
                entry.count = strTime.Length;
                if (entry.count > 4)
                {
                    entry.valueSize = strTime.Length;
                }
                else
                {
                    entry.valueSize = 0;
                }
                entry.fieldType = EmFieldType.ASCII;
                entry.tagId = 0x132;
                ifd.addEntry(entry);
                DortanexPhotoProUtility.InitLog("TAG_DATETIME complete");
            }

            // YCbCrPostioning
            entry = new IfdEntry();
            value = 2;
            entry.Value.Add(value);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x213;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_YCBCRPOSITIONING complete");

            // copyrightIfdEntry
            entry = new IfdEntry();
            IfdEntry entry_t = new IfdEntry();
            if ((FileIOUtility.IsCopyrightSave(fileInfo, usCopyrightSave, ref entry_t)))
            {
                ifd.addEntry(entry_t);
            }

            // artistIfdEntry
            entry = new IfdEntry();
            IfdEntry entry_art = new IfdEntry();
            if (FileIOUtility.IsArtistSave(fileInfo, usCopyrightSave, ref entry_art))
            {
                ifd.addEntry(entry_art);
            }

            // ExifIfdPtr
            entry = new IfdEntry();
            // A placeholder pointer with value 0; saveJpgContent sets the real Exif IFD offset
            // after the layout is done.
            uvalue = 0;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x8769;
            ifd.addEntry(entry);
            DortanexPhotoProUtility.InitLog("TAG_EXIF_IFD_POINTER complete");


            // GPSIfdPtr
            if (fileInfo.IfdInfo.list.ContainsKey(0x8825))
            {
                // The GPS pointer slot exists only when the source carried one, and saveJpgContent
                // fills it in only when ifdGPS has entries.
                entry = new IfdEntry();
                uvalue = 0;
                entry.Value.Add(uvalue);
                entry.count = 1;
                entry.fieldType = EmFieldType.LONG;
                entry.tagId = 0x8825;
                ifd.addEntry(entry);
                DortanexPhotoProUtility.InitLog("TAG_GPS_IFD_POINTER complete");
            }

        }

        /// <summary>
        /// make ifd 1th
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="usExifRotate"></param>
        /// <param name="ifd"></param>
        private void makeIfd1th(ImageFileInfo fileInfo, ushort usExifRotate, Ifd ifd)
        {
            IfdEntry orgEntry = null;
            IfdEntry entry = null;
            ushort value = 0;
            uint uvalue = 0;

            // ImageCompressionIfdEntry
            entry = new IfdEntry();
            // Thumbnail IFD tags carry a 0x10000 prefix that writeIfd drops, so 0x10103 is written
            // as 0x103. Make is renamed to plain 0x10F while Model keeps 0x10110; both are written
            // by their low 16 bits.
            value = 6;                  // JPEG compression
            entry.Value.Add(value);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x10103;
            ifd.addEntry(entry);

            // MakeIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x1010F))
            {
                orgEntry = fileInfo.IfdInfo.list[0x1010F];
                entry = new IfdEntry(orgEntry); entry.tagId = 0x10F; ifd.addEntry(entry);
            }

            // ModelIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x10110))
            {
                orgEntry = fileInfo.IfdInfo.list[0x10110];
                entry = new IfdEntry(orgEntry); entry.tagId = 0x10110; ifd.addEntry(entry);
            }

            //ExifRotateIfdEntry
            if (fileInfo.IfdInfo.list.ContainsKey(0x10112))
            {
                entry = new IfdEntry();
                value = usExifRotate;
                entry.Value.Add(value);
                entry.count = 1;
                entry.fieldType = EmFieldType.SHORT;
                entry.tagId = 0x10112;
                ifd.addEntry(entry);
            }

            // xResolveIfdEntry
            entry = new IfdEntry();
            uvalue = 180;
            entry.Value.Add(uvalue);
            uvalue = 1;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x1011A;
            ifd.addEntry(entry);

            // yResolveIfdEntry
            entry = new IfdEntry();
            uvalue = 180;
            entry.Value.Add(uvalue);
            uvalue = 1;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.valueSize = 8;
            entry.fieldType = EmFieldType.RATIONAL;
            entry.tagId = 0x1011B;
            ifd.addEntry(entry);

            // ResolveIfdEntry
            entry = new IfdEntry();
            value = 2;
            entry.Value.Add(value);
            entry.count = 1;
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x10128;
            ifd.addEntry(entry);

            // JPEGInterchangeFormat
            entry = new IfdEntry();
            // The offset and length of the thumbnail JPEG start at 0; saveJpgContent sets them
            // once the thumbnail's size and position are known.
            uvalue = 0;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x10201;
            ifd.addEntry(entry);

            // JPEGInterchangeFormatLength
            entry = new IfdEntry();
            uvalue = 0;
            entry.Value.Add(uvalue);
            entry.count = 1;
            entry.fieldType = EmFieldType.LONG;
            entry.tagId = 0x10202;
            ifd.addEntry(entry);

            // YCbCrPostioning
            entry = new IfdEntry();
            value = 2;
            entry.Value.Add(value);
            entry.count = 1;
            entry.fieldType = EmFieldType.SHORT;
            entry.tagId = 0x10213;
            ifd.addEntry(entry);
        }


        private EmReturn makeIfdInteroperablity(ImageFileInfo imageFileInfo, Ifd ifd)
        {
            // Builds two inline entries. The index is R03 when the source colour space value is
            // 0xFFFF, and R98 when it differs or is absent. Count 4 covers three characters plus
            // the terminator, and with valueSize 0 writeIfdACSII pads the string into the 4-byte
            // field. The version is four UNDEFINED bytes held inline.
            EmReturn nRet = EmReturn.OK;
            IfdEntry entry = null;
            IfdEntry orgEntry = null;

            // InteroperablityIndex
            entry = new IfdEntry();
            orgEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_COLORSPACE);
            if (orgEntry != null)
            {
                if ((ushort)orgEntry.Value[0] == 0xffff)
                {
                    entry.Value.Add("R03");
                }
                else
                {
                    entry.Value.Add("R98");
                }
            }
            else
            {
                entry.Value.Add("R98");
            }
            entry.count = 4;
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.ASCII;
            entry.tagId = 0x1;
            ifd.addEntry(entry);

            // InteroperabilityVersion
            entry = new IfdEntry();
            entry.Value.Add((byte)0x30);        //0
            entry.Value.Add((byte)0x31);        //1
            entry.Value.Add((byte)0x30);        //0
            entry.Value.Add((byte)0x30);        //0
            entry.count = entry.Value.Count;
            entry.valueSize = 0;
            entry.fieldType = EmFieldType.UNDEFINED;
            entry.tagId = 0x2;
            ifd.addEntry(entry);

            return nRet;
        }

        /// <summary>
        /// make ifdInt
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="ifd"></param>
        private void makeIfdInt(ImageFileInfo fileInfo, Ifd ifd)
        {
            // Copies every source entry whose tag has the 0x40000 prefix in its high 16 bits into
            // ifd. The value list is duplicated, and the source valueOffset and valueSize are
            // kept, so chgValueOffset has to run afterwards to place the data in the new file.
            foreach (KeyValuePair<uint, IfdEntry> cPair in fileInfo.IfdInfo.list)
            {
                IfdEntry entry = cPair.Value;
                if ((entry.tagId & 0xFFFF0000) == 0x40000)
                {
                    // copy
                    IfdEntry newentry = new IfdEntry();
                    newentry.tagId = entry.tagId;
                    newentry.fieldType = entry.fieldType;
                    newentry.count = entry.count;
                    foreach (object value in entry.Value)
                    {
                        newentry.Value.Add(value);
                    }
                    newentry.valueOffset = entry.valueOffset;
                    newentry.valueSize = entry.valueSize;
                    ifd.addEntry(newentry);
                }
            }
        }

        /// <summary>
        /// chg ValueOffset
        /// </summary>
        /// <param name="ifd"></param>
        /// <param name="offsetEnd"></param>
        public void chgValueOffset( Ifd ifd, ref uint offsetEnd)
        {

            // Gives each out-of-line entry (valueSize nonzero) the next free offset and moves
            // offsetEnd past its data, plus one byte for an ASCII terminator. On return, offsetEnd
            // is the first byte after this IFD's data. The maker note entry, tag 168572, is
            // excluded. writeIfdData walks the same list with the same test, so these offsets
            // match the write order.
            foreach (KeyValuePair<uint, IfdEntry> kvp in ifd.list)
            {
               IfdEntry entry = kvp.Value;
               if (entry.valueSize != 0 && entry.tagId != 168572) // maker note
                {
                    entry.valueOffset = offsetEnd;

                    offsetEnd += (uint)entry.valueSize;

                    if (entry.fieldType == EmFieldType.ASCII)
                    {
                        offsetEnd += 1;
                    }
                }
            }
        }

        /// <summary>
        /// write Header
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="app1Length"></param>
        /// <param name="ifdOffset"></param>
        /// <returns></returns>
        private EmReturn writeHeader(FileIOReadWrite fileWrite, uint app1Length, uint ifdOffset)
        {
            // Writes SOI, the APP1 marker, the APP1 length high byte first, the Exif identifier
            // and an 8-byte TIFF header. The header's last field, ifdOffset, goes through
            // writeValue in the writer's byte order. app1Length is cut to 16 bits.
            EmReturn nRet = EmReturn.OK;

            ushort nApp1Length = (ushort)app1Length;
            byte[] soi = new byte[] { 0xff, 0xd8 };
            byte[] app1Marker = new byte[] { 0xff, 0xe1 };
            byte[] exifHeader = new byte[] { 0x45, 0x78, 0x69, 0x66, 0x0, 0x0 };
            byte[] byteRtype = new byte[] { 0x49, 0x49 };
            byte[] jpegTag = new byte[] { 0x2A, 0x00 };

            nRet = fileWrite.writeBytes(soi);
            nRet = fileWrite.writeBytes(app1Marker);

            byte[] nApp1LangthByte = BitConverter.GetBytes(nApp1Length);
            byte[] app1LengthByteTmp = new byte[2] { nApp1LangthByte[1], nApp1LangthByte[0] };
            nRet = fileWrite.writeBytes(app1LengthByteTmp);

            nRet = fileWrite.writeBytes(exifHeader);
            nRet = fileWrite.writeBytes(byteRtype);
            nRet = fileWrite.writeBytes(jpegTag);
            nRet = fileWrite.writeValue(ifdOffset);

            return nRet;
        }

        /// <summary>
        /// writeIfd
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="ifd"></param>
        /// <returns></returns>
        public EmReturn writeIfd(FileIOReadWrite fileWrite, Ifd ifd)
        {
            // Writes the entry count, then a 12-byte record for each entry: tag (low 16 bits of
            // tagId), field type, count, and 4 bytes holding either an inline value or the offset
            // set by chgValueOffset. An unknown field type returns NG at once, after that entry's
            // first 8 bytes have been written. The caller writes the next-IFD pointer.
            EmReturn nRet = EmReturn.OK;

            ushort numOfTag = (ushort)ifd.Count;
            nRet = fileWrite.writeValue(numOfTag);

            foreach (KeyValuePair<uint, IfdEntry> kvp in ifd.list)
            {
                IfdEntry entry = kvp.Value;
                ushort tagId = (ushort)entry.tagId;
                nRet = fileWrite.writeValue(tagId);
                ushort fieldType = (ushort)entry.fieldType;
                nRet = fileWrite.writeValue(fieldType);
                uint count = (uint)entry.count;
                nRet = fileWrite.writeValue(count);

                switch (entry.fieldType)
                {
                    case EmFieldType.ASCII:
                    case EmFieldType.UNICODE:
                        nRet = writeIfdACSII(fileWrite, entry);
                        break;
                    case EmFieldType.BYTE:
                    case EmFieldType.SBYTE:
                        nRet = writeIfdBYTE(fileWrite, entry);
                        break;
                    case EmFieldType.DFLOAT:
                        nRet = writeIfdDFLOAT(fileWrite, entry);
                        break;
                    case EmFieldType.FLOAT:
                        nRet = writeIfdFLOAT(fileWrite, entry);
                        break;
                    case EmFieldType.LONG:
                        nRet = writeIfdLONG(fileWrite, entry);
                        break;
                    // RATIONAL uses the LONG writer; with valueSize 8 that writer emits the data
                    // offset.
                    case EmFieldType.RATIONAL:
                        nRet = writeIfdLONG(fileWrite, entry);
                        break;
                    case EmFieldType.SHORT:
                        nRet = writeIfdSHORT(fileWrite, entry);
                        break;
                    case EmFieldType.SLONG:
                        nRet = writeIfdSLONG(fileWrite, entry);
                        break;
                    case EmFieldType.SRATIONAL:
                        nRet = writeIfdSRATIONALG(fileWrite, entry);
                        break;
                    case EmFieldType.SSHORT:
                        nRet = writeIfdSSHORT(fileWrite, entry);
                        break;
                    case EmFieldType.UNDEFINED:
                        nRet = writeIfdUNDEFINED(fileWrite, entry);
                        break;
                    default:
                        return EmReturn.NG;
                }
            }
            return nRet;
        }

        /// <summary>
        /// write Ifd ACSII
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdACSII(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // A short string is padded with zeros into the 4-byte field: "R98" becomes R, 9, 8, 0.
            // A longer string writes its data offset instead.
            if (entry.valueSize == 0)
            {
                string strValue = (string)entry.Value[0];
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strValue);
                byte[] bytesNew = new byte[4];
                for (int i = 0; i < bytes.Length; ++i) { bytesNew[i] = bytes[i]; }
                return fileWrite.writeBytes(bytesNew);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// write Ifd BYTE
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdBYTE(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Up to four bytes are placed inline and zero-padded; otherwise the data offset is
            // written.
            if (entry.valueSize == 0)
            {
                byte[] bytes = new byte[entry.Value.Count];
                for (int i = 0; i < bytes.Length; ++i) { bytes[i] = (byte)(entry.Value[i]); }
                byte[] bytesNew = new byte[4];
                for (int i = 0; i < bytes.Length; ++i) { bytesNew[i] = bytes[i]; }
                return fileWrite.writeBytes(bytesNew);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// write Ifd DFLOAT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDFLOAT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // A double needs 8 bytes, so only its data offset is written here.
            uint offset = entry.valueOffset;
            return fileWrite.writeValue(offset);
        }

        /// <summary>
        /// write Ifd FLOAT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdFLOAT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            if (entry.valueSize == 0)
            {
                float value = (float)entry.Value[0];
                byte[] bytes = BitConverter.GetBytes(value);
                return fileWrite.writeBytes(bytes);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// write Ifd LONG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdLONG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Inline LONG values pass through fileWrite.swap before being written, as the data
            // writers do. Out-of-line values write their offset through writeValue.
            if (entry.valueSize == 0)
            {
                uint value = (uint)entry.Value[0];
                byte[] bytes = BitConverter.GetBytes(value);
                fileWrite.swap(bytes);
                return fileWrite.writeBytes(bytes);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// write Ifd RATIONAL
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdRATIONAL(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // A RATIONAL needs 8 bytes, so this writes only the data offset.
            uint offset = entry.valueOffset;
            return fileWrite.writeValue(offset);
        }

        /// <summary>
        /// write Ifd SHORT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdSHORT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn nRet = EmReturn.OK;

            if (entry.valueSize == 0)
            {

                // A single SHORT is written with two zero bytes after it, so the value field fills
                // its 4 bytes.
                if (entry.count == 1)
                {
                    ushort value = (ushort)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                    ushort dumyValue = 0;
                    nRet = fileWrite.writeValue(dumyValue);
                }
                else
                {
                    ushort value = (ushort)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                    value = (ushort)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                }

            }
            else
            {
                uint offset = entry.valueOffset;
                nRet = fileWrite.writeValue(offset);
            }

            return nRet;
        }

        /// <summary>
        /// write Ifd SLONG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdSLONG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            if (entry.valueSize == 0)
            {
                // Inline SLONG values go straight through writeValue in the writer's byte order.
                int value = (int)entry.Value[0];
                return fileWrite.writeValue(value);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// write Ifd SRATIONALG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdSRATIONALG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // A signed rational needs 8 bytes, so only the data offset is written.
            uint offset = entry.valueOffset;
            return fileWrite.writeValue(offset);
        }

        /// <summary>
        /// write Ifd SSHORT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdSSHORT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn nRet = EmReturn.OK;

            if (entry.valueSize == 0)
            {

                // A single SSHORT is followed by a zero SSHORT, so the entry keeps its 12-byte
                // size.
                if (entry.count == 1)
                {
                    short value = (short)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                    short dumyValue = 0;
                    nRet = fileWrite.writeValue(dumyValue);
                }
                else
                {
                    short value = (short)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                    value = (short)entry.Value[0];
                    nRet = fileWrite.writeValue(value);
                }

            }
            else
            {
                uint offset = entry.valueOffset;
                nRet = fileWrite.writeValue(offset);
            }

            return nRet;
        }

        /// <summary>
        /// write Ifd UNDEFINED
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdUNDEFINED(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Up to four bytes are held inline and zero-padded, as with the interoperability
            // version; otherwise the data offset is written.
            if (entry.valueSize == 0)
            {
                byte[] bytes = new byte[entry.Value.Count];
                for (int i = 0; i < bytes.Length; ++i) { bytes[i] = (byte)(entry.Value[i]); }
                byte[] bytesNew = new byte[4];
                for (int i = 0; i < bytes.Length; ++i) { bytesNew[i] = bytes[i]; }
                return fileWrite.writeBytes(bytesNew);
            }
            else
            {
                uint offset = entry.valueOffset;
                return fileWrite.writeValue(offset);
            }
        }

        /// <summary>
        /// writeIfdData
        /// </summary>
        /// <param name="fileWrite" ></param>
        /// <param name="ifd" ></param>
        /// <returns></returns>
        public EmReturn writeIfdData(FileIOReadWrite fileWrite, Ifd ifd)
        {
            // Writes the out-of-line data in list order for the entries that chgValueOffset
            // placed, skipping the same maker note tag. Each write must produce exactly the number
            // of bytes reserved there, or every later offset drifts.
            EmReturn nRet = EmReturn.OK;

            foreach (KeyValuePair<uint, IfdEntry> kvp in ifd.list)
            {
                IfdEntry entry = kvp.Value;
                if (entry.valueSize != 0 && entry.tagId != 168572) // maker note tag
                {
                    switch (entry.fieldType)
                    {
                        case EmFieldType.ASCII:
                            nRet = writeIfdDataACSII(fileWrite, entry);
                            break;
                        case EmFieldType.BYTE:
                        case EmFieldType.SBYTE:
                            nRet = writeIfdDataBYTE(fileWrite, entry);
                            break;
                        case EmFieldType.DFLOAT:
                            nRet = writeIfdDataDFLOAT(fileWrite, entry);
                            break;
                        case EmFieldType.FLOAT:
                            nRet = writeIfdDataFLOAT(fileWrite, entry);
                            break;
                        case EmFieldType.LONG:
                            nRet = writeIfdDataLONG(fileWrite, entry);
                            break;
                        case EmFieldType.RATIONAL:
                            nRet = writeIfdDataRATIONAL(fileWrite, entry);
                            break;
                        case EmFieldType.SHORT:
                            nRet = writeIfdDataSHORT(fileWrite, entry);
                            break;
                        case EmFieldType.SLONG:
                            nRet = writeIfdDataSLONG(fileWrite, entry);
                            break;
                        case EmFieldType.SRATIONAL:
                            nRet = writeIfdDataSRATIONALG(fileWrite, entry);
                            break;
                        case EmFieldType.SSHORT:
                            nRet = writeIfdDataSSHORT(fileWrite, entry);
                            break;
                        case EmFieldType.UNDEFINED:
                            nRet = writeIfdDataUNDEFINED(fileWrite, entry);
                            break;
                        default:
                            return EmReturn.NG;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// write Ifd Data ACSII
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataACSII(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Writes count bytes, first zero-filled and then overlaid with the ASCII string,
            // followed by one terminator byte when the entry is out of line. That terminator
            // matches the extra byte chgValueOffset reserved.
            string strValue = (string)entry.Value[0];
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strValue);
            byte[] bytesNew = new byte[entry.count];
            for (int i = 0; i < bytesNew.Length; ++i)
            {
                bytesNew[i] = (byte)(0x00);
            }
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytesNew[i] = bytes[i];
            }

            if (entry.valueSize == 0)
            {
                return fileWrite.writeBytes(bytesNew);
            }
            else
            {
                fileWrite.writeBytes(bytesNew);
                byte[] nullBytes = new byte[] { 0x00 };
                return fileWrite.writeBytes(nullBytes);
            }

        }

        /// <summary>
        /// write Ifd Data BYTE
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataBYTE(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Copies the values into a buffer sized by count, so the output is zero-padded when
            // count exceeds the number of values.
            byte[] tmpBytes = new byte[entry.Value.Count];
            int loop1 = 0;
            foreach (object value in entry.Value)
            {
                tmpBytes[loop1] = (byte)entry.Value[loop1];
                loop1++;
            }
            byte[] bytesNew = new byte[entry.count];
            for (int i = 0; i < bytesNew.Length; ++i)
            {
                bytesNew[i] = (byte)(0x00);
            }
            for (int i = 0; i < tmpBytes.Length; ++i)
            {
                bytesNew[i] = tmpBytes[i];
            }

            return fileWrite.writeBytes(bytesNew);
        }

        /// <summary>
        /// write Ifd Data DFLOAT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataDFLOAT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Writes the first value as 8 bytes after passing them through fileWrite.swap.
            double dvalue = (double)entry.Value[0];
            byte[] bytes = BitConverter.GetBytes(dvalue);
            fileWrite.swap(bytes);
            return fileWrite.writeBytes(bytes);
        }

        /// <summary>
        /// write Ifd Data FLOAT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataFLOAT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn nRet = EmReturn.OK;
            foreach (object value in entry.Value)
            {
                float fvalue = (float)value;
                byte[] bytes = BitConverter.GetBytes(fvalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// write Ifd Data LONG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataLONG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Each value becomes 4 bytes passed through fileWrite.swap, so the bytes written equal
            // 4 times the number of values.
            EmReturn nRet = EmReturn.OK;
            foreach (UInt32 uivalue in entry.Value)
            {
                byte[] bytes = BitConverter.GetBytes(uivalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data RATIONAL
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataRATIONAL(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // The numerator and denominator are consecutive values, so each RATIONAL takes 8
            // bytes, matching valueSize 8.
            EmReturn nRet = EmReturn.OK;
            foreach (UInt32 uivalue in entry.Value)
            {
                byte[] bytes = BitConverter.GetBytes(uivalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data SHORT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataSHORT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Each value becomes 2 bytes, so a count of n takes 2n bytes.
            EmReturn nRet = EmReturn.OK;
            foreach (object value in entry.Value)
            {
                ushort svalue = (ushort)value;
                byte[] bytes = BitConverter.GetBytes(svalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data SLONG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataSLONG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn nRet = EmReturn.OK;
            foreach (object value in entry.Value)
            {
                int svalue = (int)value;
                byte[] bytes = BitConverter.GetBytes(svalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data SRATIONALG
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataSRATIONALG(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // The signed numerator and denominator are written as 4 bytes each, 8 bytes per
            // rational.
            EmReturn nRet = EmReturn.OK;
            foreach (object value in entry.Value)
            {
                int svalue = (int)value;
                byte[] bytes = BitConverter.GetBytes(svalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data SSHORT
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataSSHORT(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            EmReturn nRet = EmReturn.OK;
            foreach (object value in entry.Value)
            {
                short svalue = (short)value;
                byte[] bytes = BitConverter.GetBytes(svalue);
                fileWrite.swap(bytes);
                nRet = fileWrite.writeBytes(bytes);
            }
            return nRet;
        }

        /// <summary>
        /// wirte Ifd Data UNDEFINED
        /// </summary>
        /// <param name="fileWrite"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private EmReturn writeIfdDataUNDEFINED(FileIOReadWrite fileWrite, IfdEntry entry)
        {
            // Writes exactly Value.Count bytes, one per value, with no padding.
            byte[] bytes = new byte[entry.Value.Count];
            for (int i = 0; i < bytes.Length; ++i) { bytes[i] = (byte)(entry.Value[i]); }
            return fileWrite.writeBytes(bytes);
        }

        #endregion

    }
}
