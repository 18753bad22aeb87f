/*
 * Parses a property section from a file opened through FileIOReadWrite into a PropertySection
 * object. The header at propOffset is a 4-byte ASCII identifier, five 32-bit values, then one
 * 8-byte pair of name and value offsets per entry. All of it is read in sequence, so the calls
 * must stay in that order. Each entry's name and value are then read as zero-terminated UTF-16LE
 * strings placed relative to the data area after the entry table. Any non-OK code from the file
 * layer stops parsing and is returned unchanged, leaving the object partly filled.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /**
    * PropertySection の読み書き
    */
    public class FileIOPropertySection
    {
        /****************************
        * プロパティセクションの読み込み
        * @param FileIOReadWrite fileIO ファイルIO
        * @param uint propOffset       プロパティセクションのオフセット
        * @param PropertySection property プロパティセクション
        * @return EmRet
        ****************************/
        public EmReturn readPropertySection(FileIOReadWrite fileRead, uint propOffset, PropertySection property)
        {
            EmReturn ret = EmReturn.OK;

            //プロパティオフセットを取得
            property.propOffset = propOffset;
            //プロパティヘッダを取得
            ret = this.readPropHeader(fileRead, propOffset, property);
            if (ret != EmReturn.OK) return ret;
            //プロパティプロパティセクションを読み込む
            foreach (PropertySectionEntry entry in property.entry)
            {
                // The data area starts after the 24-byte header (4 identifier bytes plus five
                // 4-byte values) and the 8-byte entry pairs. For example, propOffset 100 with 3
                // entries gives 100 + 24 + 24 = 148, and each entry's doubled offsets are added to
                // that.
                ret = this.readPropValue(fileRead, (propOffset + 24 + 8 * property.entriesNumber), entry);
                if (ret != EmReturn.OK) return ret;
            }
            return ret;
        }

        /****************************
        * プロパティヘッダの読み込み
        * @param FileIO fileIO ファイルIO
        * @param uint propOffset       プロパティセクションのオフセット
        * @param PropertySection property プロパティセクション
        * @return EmReturn
        ****************************/
        private EmReturn readPropHeader(FileIOReadWrite fileRead, uint propOffset, PropertySection property)
        {
            EmReturn ret = EmReturn.OK;
            byte[] buf = new byte[4];

            // This offset read seeks to propOffset. Every read after it continues in sequence from
            // there, which is why the field order below must match the file.
            ret = fileRead.readBytes(propOffset, ref buf);
            if (ret != EmReturn.OK) return ret;
            property.sectionIdentifier = System.Text.Encoding.ASCII.GetString(buf, 0, buf.Length);

            uint val = 0;
            // One local is reused for each field. Each readValue applies the byteOrder swap, so
            // byteOrder must be set before readPropertySection is called.
            ret = fileRead.readValue(ref val);
            if (ret != EmReturn.OK) return ret;
            property.sectionVersion = val;

            ret = fileRead.readValue(ref val);
            if (ret != EmReturn.OK) return ret;
            property.entriesNumber = val;

            ret = fileRead.readValue(ref val);
            if (ret != EmReturn.OK) return ret;
            property.characterFormat = val;

            ret = fileRead.readValue(ref val);
            if (ret != EmReturn.OK) return ret;
            property.encryptionKey = val;

            ret = fileRead.readValue(ref val);
            if (ret != EmReturn.OK) return ret;
            property.totalLength = val;

            // The entry table follows totalLength directly, so it is read from the current
            // position without a seek.
            ret = this.readPropList(fileRead, property.entriesNumber, property.entry);

            return ret;
        }

        /**************************************
        * プロパティリストを読み込む
        ***************************************
        * @param FileIO fileIO ファイルIO
        * @param uint numEntries
        * （プロパティ名と値のオフセットだけが格納された、プロパティリスト）
        ***************************************
        * @return EmReturn
        **************************************/
        private EmReturn readPropList(FileIOReadWrite fileRead, uint entriesNumber, System.Collections.Generic.List<PropertySectionEntry> propEntry)
        {
            EmReturn ret = EmReturn.OK;

            // Zero entries reads nothing and returns OK. Entries are appended in file order to
            // whatever the list already holds.
            for (uint idx = 0; idx < entriesNumber; ++idx)
            {
                PropertySectionEntry entry = new PropertySectionEntry();

                uint offsetName  = 0;
                uint offsetValue = 0;
                ret = fileRead.readValue(ref offsetName );
                if (ret != EmReturn.OK) return ret;
                ret = fileRead.readValue(ref offsetValue);
                if (ret != EmReturn.OK) return ret;

                // Stored offsets are doubled before being kept. A stored 5 becomes 10, meaning 10
                // bytes past the start of the data area.
                entry.offsetName  = (offsetName  * 2);
                entry.offsetValue = (offsetValue * 2);

                // An entry is added only after both its offsets are read, so a failure never
                // leaves a half-read pair in the list.
                propEntry.Add(entry);
            }

            return ret;
        }

        /****************************
        * プロパティヴァリュー
        * @param FileIO fileIO ファイルIO
        * @param uint propOffset
        * @param PropertySectionEntry entry プロパティ
        * @return EmRet
        ****************************/
        private EmReturn readPropValue(FileIOReadWrite fileRead, uint propOffset, PropertySectionEntry entry)
        {
            EmReturn ret = EmReturn.OK;
            string buf = null;

            //Prop Nameを取得
            ret = this.readString(fileRead, (propOffset + entry.offsetName), ref buf);
            if (ret != EmReturn.OK) return ret;
            entry.propName = buf;

            //Prop Valueを取得
            buf = null;
            ret = this.readString(fileRead, (propOffset + entry.offsetValue), ref buf);
            if (ret != EmReturn.OK) return ret;
            entry.propValue = buf;
            return ret;
        }

        /****************************
        * ファイルから文字列xを取得
        * @param FileIO fileIO ファイルIO
        * @param uint offset 文字列xのあるオフセット
        * @param string strBuf 文字列x
        * @return EmRet
        ****************************/
        private EmReturn readString(FileIOReadWrite fileRead, uint offset, ref string strBuf)
        {
            // Reads 2-byte UTF-16LE units until a zero unit. A string with no terminator before
            // end of file ends with FILE_SIZE_ORVER.
            EmReturn ret = EmReturn.OK;

            // Fails with FILE_SIZE_ORVER when the string offset lies beyond end of file.
            ret = fileRead.seek(offset);
            if (ret != EmReturn.OK) return ret;

            byte[] nameBuf = new byte[2];
            while (true)
            {
                ret = fileRead.readBytes(ref nameBuf);
                if (ret != EmReturn.OK) return ret;
                // Two zero bytes are the terminator. If the first unit is zero, nothing is
                // appended and strBuf stays null rather than empty.
                if ((0 == nameBuf[0]) && (0 == nameBuf[1]))
                    return ret;
                // Each unit is decoded on its own with Encoding.Unicode, which is little-endian,
                // and no swap is applied, so byteOrder does not affect strings.
                string str = System.Text.Encoding.Unicode.GetString(nameBuf);
                strBuf += str;
            }
        }

    }

}
