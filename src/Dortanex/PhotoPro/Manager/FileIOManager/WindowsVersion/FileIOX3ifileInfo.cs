using System;
using System.IO;
using System.Linq;
using System.Text;
using ImageProcessingManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOX3ifileInfo : FileIOX3ffileInfo
    {
        /// <summary>
        /// This method returns files in x3i format.
        /// It extracts header, serach bytes order position, read ifd in x3i format, and extracts data from x3i format.
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains methods related to read </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file </param>
        /// <param name="bSkip"> skip unnecessarry data </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG. </returns>
        public EmReturn readX3iInfo(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip = false)
        {
            EmReturn ret = EmReturn.OK;

            // read X3I FILE header
            FileIOHeader fHeader = new FileIOHeader();
            ret = fHeader.readX3iHeader(fileRead, fileInfo, bSkip);      
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Calculate read byte order position
            uint byteOrderOffset = 0;
            ret = serachByteOrderPositonX3I(fileRead, fileInfo, ref byteOrderOffset);            
            if ((ret != EmReturn.OK) && (ret != EmReturn.NOT_EXIST))
            {
                return ret;
            }

            if (ret != EmReturn.NOT_EXIST)
            {
                // read IFD(metadata)
                FileIOIFD fileIfd = new FileIOIFD();
                ret = fileIfd.readIfd(fileRead, fileInfo, byteOrderOffset, bSkip, false);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
            }

            fileRead.byteOrder = fileInfo.x3fByteOrder;

            FileIOSPP fSPP = new FileIOSPP();
            ret = fSPP.readSpp(fileRead, fileInfo, bSkip);
            uint rotation = 0;
            // Set rotation value
            if (fileInfo.getTagValue(EmTagID.TAG_HEAD_ROTATION, ref rotation) == EmReturn.OK)
            {
                if (rotation != 90 && rotation != 180 && rotation != 0 && rotation != 270)
                {
                    rotation = 0;
                    fileInfo.setTagValue(EmTagID.TAG_HEAD_ROTATION, rotation);
                }
            }

            // read X3F Data
            ret = readX3FData(fileRead, fileInfo, bSkip);

            return ret;
        }

        /// <summary>
        /// This method serachs the byte order possition from x3i file  
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains read methods  </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file  </param>
        /// <param name="byteOrderOffset"> reference paramater. byte order offset is written on this instance  </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG. </returns>
        private EmReturn serachByteOrderPositonX3I(FileIOReadWrite fileRead, ImageFileInfo fileInfo, ref uint byteOrderOffset)
        {
            EmReturn ret = EmReturn.OK;

            // Read X3I directory section
            FileIODirectorySection fDir = new FileIODirectorySection();
            ret = fDir.readX3IDirectorySection(fileRead, fileInfo.Directory);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            DirectorySectionEntry dE = null;
            bool found = false;

            //it might be two strata in X3I, one is IMAG, another is IMA2, but they have the same content.
            for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
            {
                dE = fileInfo.Directory.entry[i];
                if (dE.Type == "IMA2" || dE.Type == "IMAG")
                {//Note that some X3i data contains +28 more bytes for UTF-16LE directory name (RGB2/RGB0/PRV2...), which we cannot distinguish
                 //So here needs to ignore name, we need to check if this file could be read in or not, at present ADD +28 bytes as default
                 //But the case shown on developer manual, has no the +28 bytes
                    byteOrderOffset = dE.Offset + 28;
                    // +2 → JPEG Start Marker
                    // +2 → APP1 Marker
                    // +2 → Length
                    // +6 → “Exif\x00\x00”
                    byteOrderOffset = byteOrderOffset + 2 + 2 + 2 + 6;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                return EmReturn.NOT_EXIST;
            }

            byte[] last4bytes = new byte[4];
            ret = fileRead.readBytes((uint)(dE.Offset + 28), ref last4bytes);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            if (last4bytes[0] == 0xFF && last4bytes[1] == 0xD8 && last4bytes[2] == 0xFF && last4bytes[3] == 0xE1)
            {
                return EmReturn.OK;
            }
            else
            {
                return EmReturn.NOT_EXIST;
            }
        }

        /// <summary>
        /// This method is writes meta data in x3i file format.
        /// </summary>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file </param>
        /// <param name="tagInfo"> Meta info to be written on src file. </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG. </returns>
        public EmReturn writeX3iInfo(ImageFileInfo fileInfo, Ifd tagInfo)
        {
            EmReturn ret = EmReturn.OK;
            FileIOReadWrite fileRead = new FileIOReadWrite();

            try
            {
                DortanexPhotoProUtility.Log("before openUpdate", false);
                // Open destination file
                ret = fileRead.openUpdate(fileInfo.FileName);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                fileRead.byteOrder = fileInfo.x3fByteOrder;
                // Write formated file header
                FileIOHeader fHeader = new FileIOHeader();
                ret = fHeader.update(fileRead, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }

                if (tagInfo.Count == 1)
                {
                    //Only mergeXML need do'nt update cHeader
                    if (tagInfo.list.Keys.Contains(16777217u) || tagInfo.list.Keys.Contains(16777218u))
                    {
                        return ret;
                    }
                }

                // Write cHeader tag information
                FileIOcHeaderExtended fcHeader = new FileIOcHeaderExtended();
                ret = fcHeader.update(fileRead, fileInfo, tagInfo);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                // It if mark bits exsit
                if (tagInfo.list.ContainsKey(524335u))
                {
                    //if IFD include MarkBits info
                    IfdEntry ifdEn = tagInfo.list[524335u];
                    uint mkTmp = (uint)ifdEn.Value[0];
                    fileInfo.setTagValue(EmTagID.TAG_MARKBITS, mkTmp);

                    ifdEn = fileInfo.fineIfdEntry(EmTagID.TAG_MARKBITS);

                    byte[] buf = new byte[4];
                    buf = BitConverter.GetBytes(mkTmp);

                    fileRead.swap(buf);
                    ret = fileRead.writeBytes(fileInfo.byteOrderOffset + ifdEn.valueOffset, buf);
                }
            }
            catch (Exception)
            {
                return EmReturn.NG;
            }
            finally
            {
                fileRead.close();
                DortanexPhotoProUtility.Log("after close", false);
            }
            return ret;
        }

        /// <summary>
        /// This method reads X3F data from X3I file. 
        /// It calls readX3Finfo to extract FOVb X3F startum from image file.
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains read methods  </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file  </param>
        /// <param name="bSkip"> skip unnecessarry data </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG.</returns>
        public EmReturn readX3FData(FileIOReadWrite fileRead, ImageFileInfo fileInfo, bool bSkip)
        {
            EmReturn ret = EmReturn.OK;

            uint markBits = 0;
            ret = fileInfo.getTagValue(EmTagID.TAG_HEAD_MARK_BITS, ref markBits);
            if (ret == EmReturn.NG)
            {
                return ret;
            }

            try
            {
                for (int i = 0; i < fileInfo.Directory.entry.Count(); i++)
                {
                    DirectorySectionEntry dE = fileInfo.Directory.entry[i];
                    if (dE.Type.Equals("FRAM"))
                    {
                        //read FOVb
                        FileIOX3ffileInfo xfFile = new FileIOX3ffileInfo();
                        ImageFileInfo subFileInfo = new ImageFileInfo();
                        subFileInfo.FileName = fileInfo.FileName;
                        subFileInfo.fileSize = dE.Length;
                        subFileInfo.FileHeader.fileType = EmFileType.FOVb;
                        subFileInfo.HeadOffset = dE.Offset;
                        subFileInfo.OrgIndex = i;
                        // Extract FOVb starum from x3i file
                        ret = xfFile.readX3fInfo(fileRead, subFileInfo, dE.Offset + 4, dE.Length, bSkip);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }
                        subFileInfo.SortNum = fileInfo.FileHeader.sortTable[i];

                        //composite layer
                        uint tmpMarkBits = (uint)(1 << (2 + i));
                        subFileInfo.Compose = ((markBits & tmpMarkBits)== tmpMarkBits) ? true:false;

                        fileInfo.addX3fFileInfo(subFileInfo);
                    }
                }

                fileInfo.x3fDataList.Sort();
                return ret;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                return EmReturn.NG;
            }
        }

        /// <summary>
        /// This method extracts X3F FOVb startum data from x3i file.
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains read methods  </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file  </param>
        /// <param name="targetIndex"> Target field of view number </param>
        /// <param name="buf"> reference parameter. variable to contain data. </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG.</returns>
        public EmReturn extractX3FData(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, ref byte[] buf)
        {
            EmReturn ret = EmReturn.OK;

            try
            {
                uint pos = fileInfo.Directory.entry[targetIndex].Offset;
                uint len = fileInfo.Directory.entry[targetIndex].Length;
                long fileLength = new System.IO.FileInfo(fileInfo.FileName).Length;
                if ((long)pos + (long)len > fileLength)
                {
                    return EmReturn.NG;
                }
                byte[] tgRawData = new byte[len];

                ret = fileRead.readBytes(pos, ref tgRawData);
                if (ret != EmReturn.OK)
                {
                    return ret;
                }
                buf = tgRawData;

                return ret;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                return EmReturn.NG;
            }
        }

        /// <summary>
        /// This method extracts X3F FOVb startum 32bit data from x3i file.
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains read methods  </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file </param>
        /// <param name="targetIndex"> Target field of view number </param>
        /// <param name="outPath"> path to extract file </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG.</returns>
        public EmReturn extractX3FData32(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, string outPath)
        {
            EmReturn ret = EmReturn.OK;

            try
            {
                uint pos = fileInfo.Directory.entry[targetIndex].Offset;
                uint len = fileInfo.Directory.entry[targetIndex].Length;

                uint index = 0;
                byte[] tgRawData = new byte[84000];

                FileStream FileWrite = null;
                using (FileWrite = new System.IO.FileStream(outPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                {
                    for (index = 0; (index + 84000) < len; index += 84000)
                    {
                        ret = fileRead.readBytes((uint)pos, ref tgRawData);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }
                        FileWrite.Write(tgRawData, 0, 84000);
                        tgRawData = Enumerable.Repeat((byte)0, tgRawData.Length).ToArray();
                        pos += 84000;
                    }
                    uint n = (len - index);
                    tgRawData = null;
                    tgRawData = new byte[n];
                    ret = fileRead.readBytes((uint)pos, ref tgRawData);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    FileWrite.Write(tgRawData, 0, (int)n);
                    tgRawData = Enumerable.Repeat((byte)0, tgRawData.Length).ToArray();
                    tgRawData = null;
                    FileWrite.Close();
                }
                FileWrite = null;
                return ret;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                return EmReturn.NG;
            }
        }

        /// <summary>
        /// This method extracts X3F FOVb startum 32bit data from x3i file.for DAD.
        /// </summary>
        /// <param name="fileRead"> The file IO read write instance, which contains read methods  </param>
        /// <param name="fileInfo"> The image file info object. It contains all the header, metadata, and data from the image file </param>
        /// <param name="targetIndex"> Target field of view number </param>
        /// <param name="outPath"> path to extract file </param>
        /// <returns> Result of the execution as EmReturn type. Returns OK if everything succeed, otherwize returns NG.</returns>
        public EmReturn extractX3FDataDAD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, int targetIndex, string outPath)
        {
            EmReturn ret = EmReturn.OK;

            try
            {
                uint pos = fileInfo.HeadOffset;
                uint len = fileInfo.fileSize;

                uint index = 0;
                byte[] tgRawData = new byte[84000];

                FileStream FileWrite = null;
                using (FileWrite = new System.IO.FileStream(outPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                {
                    for (index = 0; (index + 84000) < len; index += 84000)
                    {
                        ret = fileRead.readBytes((uint)pos, ref tgRawData);
                        if (ret != EmReturn.OK)
                        {
                            return ret;
                        }
                        FileWrite.Write(tgRawData, 0, 84000);
                        tgRawData = Enumerable.Repeat((byte)0, tgRawData.Length).ToArray();
                        pos += 84000;
                    }
                    uint n = (len - index);
                    tgRawData = null;
                    tgRawData = new byte[n];
                    ret = fileRead.readBytes((uint)pos, ref tgRawData);
                    if (ret != EmReturn.OK)
                    {
                        return ret;
                    }
                    FileWrite.Write(tgRawData, 0, (int)n);
                    tgRawData = Enumerable.Repeat((byte)0, tgRawData.Length).ToArray();
                    tgRawData = null;
                    FileWrite.Close();
                }
                FileWrite = null;
                return ret;
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + ex.Message, false);
                return EmReturn.NG;
            }
        }

    }
}
