/*
 * Prepares and maintains the SPP_metadata.xmp sidecar that describes a cinema DNG sequence. In
 * readDngInfo, the main path, the sidecar is located and its spp:TopFile and spp:TotalSize are
 * read. The ImageFileInfo is repointed at the top DNG file and that file is parsed. The sidecar is
 * then checked for an x:xmpmeta root, every attribute listed in FileIODngCinemaXmpDefine and a
 * thumbnail. When something is missing or differs, attributes are filled from the parsed DNG tags,
 * changed files are saved with one attribute per line, and a thumbnail is requested through a
 * caller-supplied handler. writeDngInfo later pushes Orientation and Markbits edits into both the
 * sidecar and the in-memory tags.
 */
using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Holds no fields; methods reload the sidecar from disk, so one method's changes are visible
    /// to the next only after a save.
    /// </summary>
    public class FileIODngCinemaInfo
    {

        /// <summary>
        /// True only when the folder holds a file named exactly SPP_metadata.xmp whose first
        /// spp:TopFile element names a file existing in the same folder. Any exception, such as
        /// malformed XML, yields false.
        /// </summary>
        public bool isCinemaDNGFolder(string folderPath)
        {
            try
            {
                string dngCinemaXmpFullPathName = Path.Combine(folderPath, "SPP_metadata.xmp");
                if (File.Exists(dngCinemaXmpFullPathName))
                {
                    // This lookup compares the actual file names with ordinal ==, so a file that
                    // File.Exists accepted under different casing on a case-insensitive file
                    // system is rejected here.
                    var fileNameList = Directory.GetFiles(folderPath, "*.xmp").Where(ex => Path.GetFileName(ex) == "SPP_metadata.xmp").ToList();
                    if (string.IsNullOrEmpty(fileNameList.FirstOrDefault()))
                    {
                        return false;
                    }

                    XmlDocument orgXmpXmlDocument = loadXmpXmlDocument(dngCinemaXmpFullPathName);

                    //nodeの指定
                    XmlNodeList topfileElments = orgXmpXmlDocument.GetElementsByTagName("spp:TopFile");
                    if (topfileElments != null && topfileElments.Count > 0)
                    {
                        //属性値の取得
                        string dngTopFileName = topfileElments[0].InnerText;
                        string dngTopFileFullPath = Path.Combine(folderPath, dngTopFileName);

                        if (File.Exists(dngTopFileFullPath))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public EmReturn readDngInfo(ImageFileInfo cinemaImageFileInfo, FileIOComDefine.GetRequestImageHandler GetRequestImageEvent, bool isEnableSenserRequestImage)
        {
            EmReturn rtn = EmReturn.OK;
            // Empty unless the chosen path ends in SPP_metadata.xmp. An empty path makes the load
            // below throw, and that exception is logged and rethrown.
            string xmpFileFullPathName = getXmpFileName(cinemaImageFileInfo);

            XmlDocument orgXmlDocument = null;
            try
            {
                //読込んだら，DOMでアクセスし直して，これは整理前のやつなので．厳密な属性がついていることを要求して，ついてなかったら足す．
                XmlDocument newXmlDocument = loadXmpXmlDocument(xmpFileFullPathName);

                //nodeの指定
                rtn = readNessaryTag(xmpFileFullPathName, newXmlDocument, out var dngTopFileName, out int dngFileSize);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                // TopFile is resolved against the folder of the incoming FileName, which must be
                // read before FileName is overwritten two lines below.
                string dngTopFileFullPath = Path.Combine(Path.GetDirectoryName(cinemaImageFileInfo.FileName), dngTopFileName);
                cinemaImageFileInfo.DNGCinemaXMPFileName = xmpFileFullPathName;
                cinemaImageFileInfo.FileName = dngTopFileFullPath;
                cinemaImageFileInfo.fileSize = (uint)dngFileSize;

                // Parses the top DNG's tags into cinemaImageFileInfo; later steps compare these
                // tags with the sidecar and copy them into it.
                rtn = readDngFileInfo(cinemaImageFileInfo, dngTopFileFullPath);
                {
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }
                }

                bool isNecessaryNewCreate = false;
                // orgXmlDocument becomes either the loaded document or a rebuilt copy wrapped in
                // x:xmpmeta. In the rebuilt case the flag is already true, so the sidecar reads
                // and checks below are skipped.
                rtn = checkExistBaseTag(cinemaImageFileInfo, newXmlDocument, out orgXmlDocument, ref isNecessaryNewCreate);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                //RAWデータから取得した必須タグに矛盾が発生する(MARKBITSとOrientation)ので事前に必須タグの矛盾を無くしている
                if (!isNecessaryNewCreate)
                {
                    //RAWデータから埋めたタグをXMPタグに埋める
                    updateImageFileInfoFromXMP(cinemaImageFileInfo, orgXmlDocument);

                    //必須タグがついているかどうか
                    rtn = isNecessaryTagAndAttrCheck(cinemaImageFileInfo, orgXmlDocument, ref isNecessaryNewCreate);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    // シネマDNGの整理前でサムネイルがない物向けでサムネイルがない場合は生成ように必要生成する
                    if (!isNecessaryNewCreate && !new FileIODngCinemaImage().isExistThumbnailTag(orgXmlDocument))
                    {
                        // A sidecar missing only its thumbnail still goes through the attribute
                        // pass below, so the thumbnail request is reached.
                        isNecessaryNewCreate = true;
                    }
                }

                //新規作成．dngFileInfoから取得してきて並べる．
                //順序を気にしなくてはならない．
                if (!isNecessaryNewCreate)
                {
                    // Nothing is written when the root, every defined attribute and the thumbnail
                    // block are all present.
                    return EmReturn.OK;
                }
                {
                    // cinemaImageFileInfo is passed as both target and tag source, so tag values
                    // just copied from the sidecar by updateImageFileInfoFromXMP are among those
                    // compared and written. The out flag is reset and ends true only if an
                    // attribute was added or changed.
                    rtn = makXmpAttribute(cinemaImageFileInfo, orgXmlDocument, cinemaImageFileInfo, out isNecessaryNewCreate);
                    if (rtn != EmReturn.OK)
                    {
                        return rtn;
                    }

                    if (isNecessaryNewCreate)
                    {
                        // Saves only when an attribute changed. A root rebuilt by
                        // checkExistBaseTag with no attribute change is not saved here.
                        saveXmpXmlDocument(orgXmlDocument, xmpFileFullPathName);
                    }

                    // The thumbnail request comes after the save because makeXmpThumbnailTag
                    // reloads the sidecar from disk to look for an existing block.
                    if (GetRequestImageEvent != null && isEnableSenserRequestImage)
                    {
                        rtn = makeXmpThumbnailTag(cinemaImageFileInfo, GetRequestImageEvent);
                        if (rtn != EmReturn.OK)
                        {
                            return rtn;
                        }
                    }
                }

            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.Log("DortanexPhotoProException error : " + ex.ToString(), false);
                rtn = EmReturn.NG;
            }
            catch (Exception ex1)
            {
                // Exceptions of the program's own type become NG above; every other exception is
                // logged here and rethrown.
                DortanexPhotoProUtility.Log("Exception error : " + ex1.ToString(), false);
                rtn = EmReturn.NG;
                throw;
            }

            return rtn;
        }

        /// <summary>
        /// Only when the sidecar on disk has no xmp:Thumbnails yet, asks the handler for a 384 ×
        /// 216 thumbnail, or 216 × 384 for orientation 6 or 8. Any handler result other than
        /// EmReturn.OK as an int becomes NG.
        /// </summary>
        private EmReturn makeXmpThumbnailTag(ImageFileInfo cinemaImageFileInfo, FileIOComDefine.GetRequestImageHandler GetRequestImageEvent)
        {
            EmReturn rtn = EmReturn.OK;

            //xmpファイルを構築
            //仕様変更で縦撮影も埋め込むように見直し

            FileIODngCinemaInfo fileIODngCinemaInfo = new FileIODngCinemaInfo();
            XmlDocument newXmlDocument = fileIODngCinemaInfo.loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);
            FileIODngCinemaImage fileIODngCinemaImage = new FileIODngCinemaImage();
            if (!fileIODngCinemaImage.isExistThumbnailTag(newXmlDocument))
            {
                ushort width = 384;
                ushort height = 216;

                ushort orientation = 0;
                if (cinemaImageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref orientation) == EmReturn.OK)
                {
                    if (6 == orientation || 8 == orientation)
                    {
                        width = 216;
                        height = 384;
                    }
                }

                if (GetRequestImageEvent(cinemaImageFileInfo, width, height) != (int)EmReturn.OK)
                {
                    return EmReturn.NG;
                }
            }

            return rtn;
        }

        #region シネマDNG xmp

        /// <summary>
        /// Exceptions from reading or parsing the file propagate to the caller.
        /// </summary>
        public XmlDocument loadXmpXmlDocument(string xmpFileFullPathName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(xmpFileFullPathName);
            return xmlDocument;
        }
        /// <summary>
        /// Inserts a line break before "xmlns:spp" and before each "prefix:name=" listed in
        /// FileIODngCinemaXmpDefine, so the attributes of rdf:Description land one per line. For an
        /// entry with prefix tiff and name Orientation, every "tiff:Orientation=" starts a new
        /// line. Each occurrence anywhere in the text is split, not only those inside tags.
        /// </summary>
        public void saveXmpXmlDocument(XmlDocument xmlDocument, string xmpFileFullPathName)
        {
            var addReturnValues = new List<string>();
            addReturnValues.Add("xmlns:spp");

            addReturnValues.AddRange(FileIODngCinemaXmpDefine.xmlNameSpaceList.Select(ex => string.Format("{0}:{1}=", ex.XmpPrefix, ex.XmpPropertyName)).ToList());
            addReturnValues.AddRange(FileIODngCinemaXmpDefine.xmpFileDefineInfoList.Select(ex => string.Format("{0}:{1}=", ex.XmpPrefix, ex.XmpPropertyName)).ToList());

            var xmlString = string.Empty;
            using (var memoryStream = new MemoryStream())
            {
                xmlDocument.Save(memoryStream);
                memoryStream.Position = 0;
                using (var streamReader = new StreamReader(memoryStream, Encoding.GetEncoding(0)))
                {
                    xmlString = streamReader.ReadToEnd();
                }
            }

            foreach (string addReturnItem in addReturnValues)
            {
                xmlString = xmlString.Replace(addReturnItem, System.Environment.NewLine + addReturnItem);
            }

            string xmplVersionText = "<?xml version=\"1.0\" encoding=\"shift_jis\"?>" + System.Environment.NewLine;

            // A leading declaration is removed only when it matches this exact shift_jis text
            // followed by a line break; any other declaration is kept.
            if (xmlString.StartsWith(xmplVersionText))
            {
                xmlString = xmlString.Replace(xmplVersionText, string.Empty);
            }

            File.WriteAllText(xmpFileFullPathName, xmlString, Encoding.GetEncoding(0));
        }

        /// <summary>
        /// Prefers DNGCinemaXMPFileName over FileName and returns the chosen path only when its
        /// file name is exactly SPP_metadata.xmp; otherwise the result is empty.
        /// </summary>
        private string getXmpFileName(ImageFileInfo cinemaImageFileInfo)
        {
            string xmpFileName = string.Empty;
            if (!string.IsNullOrEmpty(cinemaImageFileInfo.DNGCinemaXMPFileName))
            {
                xmpFileName = cinemaImageFileInfo.DNGCinemaXMPFileName;
            }
            else
            {
                xmpFileName = cinemaImageFileInfo.FileName;
            }

            string xmpFileFullPathName = string.Empty;
            if (Path.GetFileName(xmpFileName) == "SPP_metadata.xmp")
            {
                xmpFileFullPathName = xmpFileName;
            }

            return xmpFileFullPathName;
        }

        /// <summary>
        /// Both tags are required. A missing one is logged by the local helper and gives
        /// NOT_SUPPORT, with the outputs left empty and 0.
        /// </summary>
        private EmReturn readNessaryTag(string xmpFileFullPathName, XmlDocument orgXmlDocument, out string dngTopFileName, out int dngFileSize)
        {
            dngTopFileName = string.Empty; dngFileSize = 0;

            string getValueTemp;
            if (readNecessaryTagValue("spp:TopFile", out getValueTemp) != EmReturn.OK)
            {
                return EmReturn.NOT_SUPPORT;
            }

            if (readNecessaryTagValue("spp:TotalSize", out var getValueTempFileSize) != EmReturn.OK)
            {
                return EmReturn.NOT_SUPPORT;
            }
            // TotalSize is read in units of 1024 bytes, so "2048" yields 2,097,152. Text that does
            // not parse as int leaves 0, and fileSize then becomes 0 without an error.
            int.TryParse(getValueTempFileSize, out dngFileSize);
            dngFileSize *= 1024;

            dngTopFileName = getValueTemp;

            return EmReturn.OK;

            EmReturn readNecessaryTagValue(string TagName, out string value)
            {
                var elements = orgXmlDocument.GetElementsByTagName(TagName);

                value = string.Empty;
                if (elements == null || elements.Count <= 0)
                {
                    DortanexPhotoProUtility.Log(xmpFileFullPathName + " format error : " + TagName, false);
                    return EmReturn.NOT_SUPPORT;
                }
                value = elements[0].InnerText;

                return EmReturn.OK;
            }

        }
        /// <summary>
        /// The reader is closed in finally, so the file handle is released on every return path,
        /// including a parse failure after a successful open.
        /// </summary>
        private EmReturn readDngFileInfo(ImageFileInfo cinemaImageFileInfo, string dngTopFileFullPath)
        {
            EmReturn rtn = EmReturn.OK;

            FileIOReadWrite readWrite = new FileIOReadWrite();
            //クラスをインスタンス化して終わり近くでDispose
            try
            {
                FileIODngInfo fileIODngInfo = new FileIODngInfo();

                rtn = readWrite.openRead(dngTopFileFullPath);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }

                rtn = fileIODngInfo.readDngInfo(readWrite, cinemaImageFileInfo, false, false);
                if (rtn != EmReturn.OK)
                {
                    return rtn;
                }
            }
            finally
            {
                readWrite.close();
                readWrite = null;
            }

            return rtn;
        }


        /// <summary>
        /// When the document has no x:xmpmeta element, its whole inner XML is wrapped in one and
        /// reparsed. Each namespace from xmlNameSpaceList is then added to the first
        /// rdf:Description as a prefix:name attribute holding its URI, and the flag is set so the
        /// caller rewrites the file. Otherwise the original document is returned unchanged.
        /// </summary>
        private EmReturn checkExistBaseTag(ImageFileInfo cinemaImageFileInfo, XmlDocument orgXmlDocument,out XmlDocument newXmlDocument, ref bool isNecessaryNewCreate)
        {
            EmReturn rtn = EmReturn.OK;

            newXmlDocument = orgXmlDocument;
            var elements = orgXmlDocument.GetElementsByTagName("x:xmpmeta");
            if (elements == null || elements.Count <= 0)
            {
                newXmlDocument = new XmlDocument();

                string xmpString = string.Format("{0} {1} {2}", "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">", orgXmlDocument.InnerXml, "</x:xmpmeta>");
                newXmlDocument.LoadXml(xmpString);

                var descriptionElments = newXmlDocument.GetElementsByTagName("rdf:Description");
                if (descriptionElments == null || descriptionElments.Count <= 0)
                {
                    return EmReturn.FILE_ERROR;
                }

                var descriptionAttributes = descriptionElments[0].Attributes;
                foreach (var xmlFileInfo in FileIODngCinemaXmpDefine.xmlNameSpaceList)
                {
                    XmlAttribute xmlAttribute = newXmlDocument.CreateAttribute(string.Format("{0}:{1}", xmlFileInfo.XmpPrefix, xmlFileInfo.XmpPropertyName));
                    xmlAttribute.Value = xmlFileInfo.Uri;
                    descriptionAttributes.Append(xmlAttribute);
                }

                isNecessaryNewCreate = true;
            }

            return rtn;
        }

        /// <summary>
        /// Sets the flag at the first defined attribute missing from the first rdf:Description and
        /// stops. An empty define list checks nothing and returns OK even without a Description.
        /// </summary>
        private EmReturn isNecessaryTagAndAttrCheck(ImageFileInfo cinemaImageFileInfo, XmlDocument newXmlDocument, ref bool isNecessaryNewCreate)
        {
            EmReturn rtn = EmReturn.OK;
            foreach (var xmpFileDefineInfo in FileIODngCinemaXmpDefine.xmpFileDefineInfoList)
            {
                var descriptionElments = newXmlDocument.GetElementsByTagName("rdf:Description");
                if (descriptionElments == null || descriptionElments.Count <= 0)
                {
                    return EmReturn.FILE_ERROR;
                }
                var imgResult = descriptionElments[0].Attributes.GetNamedItem(string.Format("{0}:{1}", xmpFileDefineInfo.XmpPrefix, xmpFileDefineInfo.XmpPropertyName));

                if (imgResult == null)
                {
                    isNecessaryNewCreate = true;
                    break;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Copies Markbit and Orientation from the sidecar into the in-memory tags, so values saved
        /// earlier by writeDngInfo replace those read from the DNG. An absent attribute leaves the
        /// DNG value, and non-numeric text arrives as 0.
        /// </summary>
        private void updateImageFileInfoFromXMP(ImageFileInfo cinemaImageFileInfo, XmlDocument newXmlDocument)
        {
            uint attributeValue = 0;

            if (getAttributeOnXMPTag(newXmlDocument, "rdf:Description", "spp:Markbit", out attributeValue) == EmReturn.OK)
            {
                cinemaImageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, attributeValue);
            }

            if (getAttributeOnXMPTag(newXmlDocument, "rdf:Description", "tiff:Orientation", out attributeValue) == EmReturn.OK)
            {
                cinemaImageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION, (ushort)attributeValue);
            }

        }
        /// <summary>
        /// Returns FILE_ERROR when the parent element or the attribute is missing, but OK when the
        /// text is not a uint; value is then 0.
        /// </summary>
        private EmReturn getAttributeOnXMPTag(XmlDocument xmlDocument, string xmParentTagName, string xmlAttributePropertyName, out uint value)
        {
            value = 0;
            var descriptionElments = xmlDocument.GetElementsByTagName(xmParentTagName);
            if (descriptionElments == null || descriptionElments.Count <= 0)
            {
                return EmReturn.FILE_ERROR;
            }

            var attribute = descriptionElments[0].Attributes.GetNamedItem(xmlAttributePropertyName);
            if (attribute == null)
            {
                return EmReturn.FILE_ERROR;
            }

            UInt32.TryParse(attribute.InnerText, out value);

            return EmReturn.OK;
        }
        /// <summary>
        /// For each defined tag present in the DNG info, formats its value, then adds the attribute
        /// if absent or replaces its text if different. The out flag ends true if any attribute was
        /// touched. A field type with no format returns NG at once, possibly after earlier
        /// attributes were already changed in memory.
        /// </summary>
        private EmReturn makXmpAttribute(ImageFileInfo cinemaImageFileInfo, XmlDocument newXmlDocument, ImageFileInfo dngTopFileInfo, out bool isNessesaryNewClreate)
        {
            EmReturn rtn = EmReturn.OK;

            isNessesaryNewClreate = false;
            var descriptionElments = newXmlDocument.GetElementsByTagName("rdf:Description");
            if (descriptionElments == null || descriptionElments.Count <= 0)
            {
                return EmReturn.FILE_ERROR;
            }

            var descriptionElment = descriptionElments[0];
            var descriptionAttributes = descriptionElment.Attributes;
            foreach (var xmpFileDefineInfo in FileIODngCinemaXmpDefine.xmpFileDefineInfoList)
            {
                var dngEntry = dngTopFileInfo.fineIfdEntry(xmpFileDefineInfo.DngTagId);
                if (dngEntry != null)
                {
                    string imgFileInfoString = getImageFileInfoString(dngEntry, xmpFileDefineInfo);
                    if (imgFileInfoString == null)
                    {
                        return EmReturn.NG;
                    }

                    string xmlNameString = string.Format("{0}:{1}", xmpFileDefineInfo.XmpPrefix, xmpFileDefineInfo.XmpPropertyName);
                    var isAttribute = (XmlAttribute)descriptionAttributes.GetNamedItem(xmlNameString);

                    if (isAttribute == null)
                    {

                        isAttribute = newXmlDocument.CreateAttribute(xmlNameString, xmpFileDefineInfo.Uri);
                        isAttribute.Value = imgFileInfoString;
                        ((XmlElement)descriptionElments[0]).SetAttributeNode(isAttribute);
                        isNessesaryNewClreate = true;
                    }
                    else
                    {
                        if (isAttribute.InnerText != imgFileInfoString)
                        {
                            isAttribute.InnerText = imgFileInfoString;
                            isNessesaryNewClreate = true;
                        }
                    }

                    cinemaImageFileInfo.addIfdEntry(dngEntry);
                }

            }

            return rtn;
        }

        /// <summary>
        /// Scalar types take the element at ValueArrayIndex. RATIONAL and SRATIONAL ignore the
        /// index and join Value[0] and Value[1], so 28 and 10 give "28/10". Other field types give
        /// null, which makXmpAttribute treats as NG.
        /// </summary>
        private string getImageFileInfoString(IfdEntry dngEntry, FileIODngCinemaXmpDefine.XmpFileDefineAttributeInfo xmlFileDefineInfo)
        {
            string xmpString = null;
            switch (xmlFileDefineInfo.DngFieldType)
            {
                case EmFieldType.LONG:
                    xmpString = dngEntry.Value[xmlFileDefineInfo.ValueArrayIndex].ToString();
                    break;
                case EmFieldType.ASCII:
                    xmpString = dngEntry.Value[xmlFileDefineInfo.ValueArrayIndex].ToString();
                    break;
                case EmFieldType.SHORT:
                    xmpString = dngEntry.Value[xmlFileDefineInfo.ValueArrayIndex].ToString();
                    break;
                case EmFieldType.RATIONAL:
                    xmpString = string.Format("{0}/{1}", (uint)dngEntry.Value[0], (uint)dngEntry.Value[1]);
                    break;
                case EmFieldType.SRATIONAL:
                    xmpString = string.Format("{0}/{1}", (int)dngEntry.Value[0], (int)dngEntry.Value[1]);
                    break;
                case EmFieldType.BYTE:
                    xmpString = dngEntry.Value[xmlFileDefineInfo.ValueArrayIndex].ToString();
                    break;
            }

            return xmpString;
        }
        #endregion シネマDNG xmp

        /// <summary>
        /// Handles only Orientation and Markbits, each in the same order: save to the sidecar, set
        /// the in-memory tag, then read it back. Orientation goes first, so a Markbits failure
        /// leaves Orientation already saved. Any exception becomes NG.
        /// </summary>
        public EmReturn writeDngInfo(ImageFileInfo cinemaImageFileInfo, Ifd tagInfo)
        {
            EmReturn rtn = EmReturn.OK;
            try
            {
                //Orientationか，MarkBitsが存在している．
                if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_ORIENTATION))
                {
                    var value = (ushort)tagInfo.list[(uint)EmTagID.TAG_ORIENTATION].Value[0];

                    // The attribute must already exist in the sidecar, because
                    // saveAttributeOnXMPTag only changes existing attributes.
                    rtn = saveAttributeOnXMPTag(cinemaImageFileInfo, "rdf:Description", "tiff:Orientation", value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("saveMarkBitsToXMPFile(TAG_ORIENTATION) error", false);
                        return rtn;
                    }

                    rtn = cinemaImageFileInfo.setTagValue(EmTagID.TAG_ORIENTATION, value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("setTagValue(TAG_ORIENTATION) error", false);
                        return rtn;
                    }

                    rtn = cinemaImageFileInfo.getTagValue(EmTagID.TAG_ORIENTATION, ref value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("getTagValue(TAG_ORIENTATION) error", false);
                        return rtn;
                    }
                }

                if (tagInfo.list.ContainsKey((uint)EmTagID.TAG_MARKBITS))
                {
                    uint value = (uint)tagInfo.list[(uint)EmTagID.TAG_MARKBITS].Value[0];

                    rtn = saveAttributeOnXMPTag(cinemaImageFileInfo, "rdf:Description", "spp:Markbit", value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("saveMarkBitsToXMPFile(TAG_MARKBITS) error", false);
                        return rtn;
                    }

                    rtn = cinemaImageFileInfo.setTagValue(EmTagID.TAG_MARKBITS, value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("setTagValue(TAG_MARKBITS) error", false);
                        return rtn;
                    }
                    rtn = cinemaImageFileInfo.getTagValue(EmTagID.TAG_MARKBITS, ref value);
                    if (rtn != EmReturn.OK)
                    {
                        DortanexPhotoProUtility.Log("getTagValue(TAG_MARKBITS) error", false);
                        return rtn;
                    }
                }
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.Log("Exception error : " + ex1.ToString(), false);
                return EmReturn.NG;
            }

            return rtn;
        }

        /// <summary>
        /// Reloads the sidecar from disk, changes an existing attribute on the first matching
        /// parent element and saves the whole document, so each call is a separate load and write.
        /// </summary>
        private EmReturn saveAttributeOnXMPTag(ImageFileInfo cinemaImageFileInfo, string xmParentTagName, string xmlAttributePropertyName, uint uiValue)
        {
            XmlDocument newXmlDocument = loadXmpXmlDocument(cinemaImageFileInfo.DNGCinemaXMPFileName);

            var descriptionElments = newXmlDocument.GetElementsByTagName(xmParentTagName);
            if (descriptionElments == null || descriptionElments.Count <= 0)
            {
                return EmReturn.FILE_ERROR;
            }

            var attribute = descriptionElments[0].Attributes.GetNamedItem(xmlAttributePropertyName);
            if (attribute == null)
            {
                return EmReturn.FILE_ERROR;
            }

            attribute.InnerText = uiValue.ToString();
            saveXmpXmlDocument(newXmlDocument, cinemaImageFileInfo.DNGCinemaXMPFileName);

            return EmReturn.OK;
        }

        /// <summary>
        /// ストリームボム無しの文字列出力クラスのエンコーディング変更
        /// </summary>
        private class StringWriterSJJIS : StringWriter
        {
            /// <summary>
            /// Reports Shift-JIS as the writer's encoding, so an XmlWriter writing through it
            /// declares that encoding in the XML header.
            /// </summary>
            public override Encoding Encoding => Encoding.GetEncoding("shift-jis");
        }
    }
}
