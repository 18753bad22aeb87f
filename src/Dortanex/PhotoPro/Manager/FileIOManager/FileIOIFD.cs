/*
 * Parses TIFF/Exif-style image file directories from a FileIOReadWrite into ImageFileInfo, and
 * writes single 12-byte directory entries back. readIfd finds the byte order at a base offset and
 * reads IFD0 and the IFD1 chained after it. It then follows pointer tags already stored in
 * fileInfo to the Exif, Interoperability, maker note, GPS and, for DNG, SubIFD directories;
 * readSPPIFD, readDNGPrivateData and readExtraCameraProfile read further directories the same way.
 * Each directory is read in two passes: getIFDEntry decodes every entry header and widens the span
 * in m_ValOffsetStart and m_ValOffsetEnd through UpdateOffsetStartEnd, that span is loaded once
 * into a buffer, and getValue decodes each value, with ReadMemoryOrFile serving it from the buffer
 * when it lies inside the span and from the file otherwise. A per-directory tagKind is added to
 * every 16-bit tag number so that entries from different directories stay distinct in one store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// An instance keeps the value span of the directory being read in fields that each directory
    /// reader resets, so one instance can only serve one directory read at a time, and a
    /// directory's preloaded buffer stops matching the span as soon as the next directory read
    /// starts.
    /// </summary>
    public class FileIOIFD
    {
		//--------------------------------------------------------------------------------
		//メンバー変数
		//--------------------------------------------------------------------------------
		public long		 m_lNextDataPos;					// 各IFDを読み込む前のファイルポインタの位置
		/// <summary>
		/// Absolute start of the merged out-of-line value span for the directory being read; zero
		/// together with m_ValOffsetEnd means no span yet. ReadMemoryOrFile subtracts it to index
		/// into the preloaded buffer, so it must not change between loading that buffer and the
		/// getValue pass.
		/// </summary>
		internal long	 m_ValOffsetStart;					// オフセット値の最小値
		/// <summary>
		/// Exclusive end of that span, so the preloaded buffer length is this value minus
		/// m_ValOffsetStart.
		/// </summary>
		internal long	 m_ValOffsetEnd;					// オフセット値の最大値
		/// <summary>
		/// Largest gap in bytes that UpdateOffsetStartEnd will bridge when joining a new value
		/// range to the current span; the bytes in such a gap are loaded along with the values.
		/// </summary>
		private long	 Thr_Align = 16;					// アライメント値

		/// <summary>
        /// IFD基底読み込み
		/// </summary>
        public EmReturn readIfd(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
            EmReturn ret = EmReturn.OK;

            // Two bytes hold the byte-order mark found at the base offset.
            byte[] buf = new byte[2];

			// 基準位置からのオフセットでバイトオーダー判定
			ret = fileRead.readBytes(byteOrderOffset, ref buf);
			if (EmReturn.OK != ret) {
				return ret;
			}

			// The pair 0x4d 0x4d selects big endian; any other pair, including the little-endian
			// mark, falls back to little endian, so an unrecognised mark is never rejected here.
			if (0x4d == buf[0] && 0x4d == buf[1]) {
                // Big Endian
                fileRead.byteOrder = EmByteOrder.BIG_ENDIAN;
            }
            else
            {
                // Little Endian
                fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;
            }

            // Saved so that read1stIFD, readSubIFD and readSPPIFD can restore this order after
            // another reader has forced a different one on fileRead.
            fileInfo.byteOrderOffset = byteOrderOffset;
            fileInfo.exifByteOrder = fileRead.byteOrder;

            // 識別子読み込み
            ushort us = 0;
			// The 16-bit identifier after the mark is read only to move the read position on to
			// the first-directory offset.
			ret = fileRead.readValue(ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // 紐づくIFDのIFDの位置読み込み
            uint ui = 0;
			// Offset of IFD0 from the file header, relative to the base offset.
			ret = fileRead.readValue(ref ui);
			if (EmReturn.OK != ret) {
				return ret;
			}
			// Made absolute because read0thIFD reads its entry count at exactly the position it is
			// given; e.g. a base of 12 and a stored offset of 8 give position 20.
			ui += byteOrderOffset;

			// Tag kind 0 leaves IFD0 tag numbers unchanged. On return ui holds the next-directory
			// offset from IFD0's trailer, still relative to the base, which read1stIFD adds back
			// itself.
			ret = read0thIFD(fileRead, fileInfo, byteOrderOffset, 0, ref ui, bSkip, bNotOverWriteRAW);
			if (EmReturn.OK != ret) {
				return ret;
			}

			// A zero trailer offset means no IFD1 follows, so the IFD1 read is left out.
			if (0 != ui) {
				// 1つ目のIFD読み込み
				ret = read1stIFD(fileRead, fileInfo, byteOrderOffset, ui, 0x10000, bSkip, bNotOverWriteRAW);
				if (EmReturn.OK != ret) {
					return ret;
				}
			}

			// Exif IFD
			ret = readExifIFD(fileRead, fileInfo, byteOrderOffset, 0x20000, bSkip, bNotOverWriteRAW);
			// The Exif, Interoperability, maker note and GPS readers each look up their pointer
			// tag in fileInfo.IfdInfo, so each relies on the directories read before it; a reader
			// whose pointer tag is missing returns OK without reading anything.
			if (EmReturn.OK != ret) {
				return ret;
			}

			// Exif IFDのInteroperability IFD
			ret = readInteroperabilityIFD(fileRead, fileInfo, byteOrderOffset, 0x40000, bSkip, bNotOverWriteRAW);
			if (EmReturn.OK != ret) {
				return ret;
			}

			// メーカーノートIFD
			if (FileIOUtility.checkMaker(fileInfo))	{
				// checkMaker decides whether the maker note is parsed as a directory; tag kind
				// 0x80000 keeps its tag ids apart from the main ones.
				ret = readMakerNote(fileRead, fileInfo, byteOrderOffset, 0x80000, bSkip, bNotOverWriteRAW);
			}
			else if (EmFileType.DNG == fileInfo.FileType			||
					 EmFileType.DNG_Process6_Still == fileInfo.FileType	||
					 EmFileType.DNG_Process6_Frame == fileInfo.FileType	||
					 EmFileType.DNG_Process6_Cinema == fileInfo.FileType) {
                // DNG files whose maker note is not parsed end the whole read here with
                // NOT_SUPPORT, before GPS and SubIFDs are read; other file types carry on with ret
                // still OK from the Interoperability read.
                return EmReturn.NOT_SUPPORT;
			}

			// ret here is either the maker note result or the OK left by the Interoperability
			// read.
			if (EmReturn.OK != ret) {
				return ret;
			}

			// GPS IFD
			ret = readGPSIFD(fileRead, fileInfo, byteOrderOffset, 0x70000, bSkip, bNotOverWriteRAW);
			if (EmReturn.OK != ret) {
				return ret;
			}

			// SubIFD offsets come from the SubIFD tag stored while IFD0 was read; the first three
			// get tag kinds 0x50000, 0x30000 and 0x60000 in that order and any further offsets are
			// not read.
			if (EmFileType.DNG == fileInfo.FileType) {
				// SubIFD
				long[] subIFDArray = new long[0];
				// A failed lookup or a null array leaves the SubIFDs unread without turning the
				// result into an error.
				if (EmReturn.OK == fileInfo.getTagValue(EmTagID.TAG_SUBIFD1, ref subIFDArray) && null != subIFDArray) {
					// SubIFD
					if (subIFDArray.Length > 0) {
						ret = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIFDArray[0], 0x50000, bSkip, bNotOverWriteRAW);
						if (EmReturn.OK != ret) {
							return ret;
						}
					}
					// SubIFD
					if (subIFDArray.Length > 1) {
						ret = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIFDArray[1], 0x30000, bSkip, bNotOverWriteRAW);
						if (EmReturn.OK != ret) {
							return ret;
						}
					}
					// SubIFD
					if (subIFDArray.Length > 2) {
						ret = readSubIFD(fileRead, fileInfo, byteOrderOffset, subIFDArray[2], 0x60000, bSkip, bNotOverWriteRAW);
						if (EmReturn.OK != ret) {
							return ret;
						}
					}
				}
			}
			return ret;
        }

        /// <summary>
        /// 0thIFD取り扱い
        /// </summary>
        private EmReturn read0thIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, ref uint ifdOffset, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Reads one directory whose 16-bit entry count sits at the absolute position
			// ifdOffset, then replaces ifdOffset with the raw next-directory offset from the
			// directory's trailer, relative to the base, so callers can chain to the following
			// directory. Entries are stored in fileInfo.IfdInfo, where the pointer readers later
			// look them up.
			EmReturn ret = EmReturn.OK;

            // エントリ数
            ushort us = 0;
			// The count is 16-bit, so a directory holds at most 65535 entries of 12 bytes each.
			ret = fileRead.readValue(ifdOffset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // IFDエントリ開始位置(基準位置からのオフセット)
            uint uiEntryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            // IFDブロック読み込み
            byte[] ifdBlockBuf = new byte[us * 12];
			// The entry block offset was taken just after the count and made relative to the base
			// so getIFDEntry can add byteOrderOffset back when it records entry positions; the
			// whole entry table is then read in one call.
			ret = fileRead.readBytes(ref ifdBlockBuf);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // 次IFD位置
			ret = fileRead.readValue(ref ifdOffset);

			//--------------------------------------
			// 1度メモリからまとめて読み込むデータの、最小と最大の位置を算出する
			//--------------------------------------
			FileIOReadMemory fileIOReadMemory = null;

			// The read of the trailer just above leaves the read position after the table.
			// ReadMemoryOrFile tries the preloaded buffer first, then this memory reader when it
			// is not null, then the file; the finally block releases the reader only when one was
			// assigned.
			try
			{
				// One IfdEntry per table entry, filled in table order by both passes through the
				// same index.
				IfdEntry[] IfdEntryBuf = new IfdEntry[us];
				for (int i = 0; i < us; i++)
				{
					IfdEntryBuf[i] = new IfdEntry();
				}

				// オフセット値の最小値、最大値を算出する
				m_ValOffsetStart = 0;
				// The span is reset for every directory, which is why one directory's preloaded
				// buffer cannot serve the next.
				m_ValOffsetEnd = 0;

				// 各エントリ情報取得
				uint uiIfdEntryBufIdx = 0;
				// First pass: i steps through the table 12 bytes at a time and getIFDEntry decodes
				// each header, widening the span for values stored outside the entry; an unknown
				// field type aborts the whole directory before any entry is stored.
				for (int i = 0; i < 12 * us; i += 12)
				{
					ret = getIFDEntry(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret) {
						return ret;
					}
					uiIfdEntryBufIdx++;
				}

				//--------------------------------------
				// 「最小と最大の位置」間のデータをメモリにロードして、
				// データ処理をする
				//--------------------------------------

				//ファイルが読み込み専用になっていれば、ファイル中の「最小~最大の範囲」のデータを一度、まとめて読み込む
				byte[] valueBuf = new byte[System.Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
				// Loads the whole span in one read; with no out-of-line values both bounds stay 0
				// and the buffer is empty. Passing null as the last argument sends this read
				// straight to the memory reader or the file.
				ret = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd, null);
				if (EmReturn.OK != ret) {
					return ret;
				}

				uiIfdEntryBufIdx = 0;
				for (int i = 0; i < 12 * us; i += 12)
				{
					// Second pass: entries rejected by DecideSkipByIDList are dropped entirely,
					// while entries rejected by DecideSkip are still stored with their header
					// fields set but an empty value list.
					if (this.DecideSkipByIDList(IfdEntryBuf[uiIfdEntryBufIdx], bSkip, bNotOverWriteRAW))
					{
						uiIfdEntryBufIdx++;
						continue;
					}

					// getValue has to run after the span load because it indexes valueBuf by
					// subtracting m_ValOffsetStart from each value position.
					ret = getValue(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, valueBuf, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret)
					{
						return ret;
					}
					// Directories read by this method go into fileInfo.IfdInfo, the store that
					// readExifIFD and the other pointer readers search afterwards.
					fileInfo.IfdInfo.addEntry(IfdEntryBuf[uiIfdEntryBufIdx]);
					uiIfdEntryBufIdx++;
				}//for
			}
			finally
			{
				//作っていたら必ず、destory
				if (null != fileIOReadMemory)
				{
					fileIOReadMemory.Dispose();
					fileIOReadMemory = null;
				}
			}
            // 値取り出し
            return ret;
        }

        /// <summary>
        /// 1stIFD取り扱い
        /// </summary>
        public EmReturn read1stIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint ifdOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Reads a directory given by an offset relative to the base, first restoring the order
			// saved by readIfd so that an order forced by another reader, such as the little
			// endian set by readDNGPrivateData, does not carry over. Unlike read0thIFD it does not
			// read the next-directory trailer and it stores entries through fileInfo.addIfdEntry.
			EmReturn ret = EmReturn.OK;

            // 現在設定されているバイトオーダーはExif IFDとIFD0となっている
            // 1stIFD読み込みの時にバイトオーダー変更しない
            fileRead.byteOrder = fileInfo.exifByteOrder;

            // エントリ数取得
            ushort us = 0;
			// The relative offset is made absolute here; e.g. base 12 and an IFD1 offset of 2000
			// put the entry count at 2012.
			ret = fileRead.readValue(byteOrderOffset + ifdOffset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // IFDエントリ開始位置(基準位置からのオフセット)
            uint uiEntryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            // IFDブロック読み込み
            byte[] ifdBlockBuf = new byte[us * 12];
			// The table is read straight after the count, as in read0thIFD.
			ret = fileRead.readBytes(ref ifdBlockBuf);
			if (EmReturn.OK != ret) {
				return ret;
			}

			//--------------------------------------
			// 1度メモリからまとめて読み込むデータの、最小と最大の位置を算出する
			//--------------------------------------
			FileIOReadMemory fileIOReadMemory = null;

			try
			{
				IfdEntry[] IfdEntryBuf = new IfdEntry[us];
				for (int i = 0; i < us; i++)
				{
					IfdEntryBuf[i] = new IfdEntry();
				}

				// オフセット値の最小値、最大値を算出する
				m_ValOffsetStart = 0;
				m_ValOffsetEnd = 0;

				// 各エントリ情報取得
				uint uiIfdEntryBufIdx = 0;
				// Same first pass as read0thIFD: entry headers are decoded and the span widened
				// before any value is read.
				for (int i = 0; i < 12 * us; i += 12)
				{
					ret = getIFDEntry(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret) {
						return ret;
					}
					uiIfdEntryBufIdx++;
				}

				//--------------------------------------
				// 「最小と最大の位置」間のデータをメモリにロードして、
				// データ処理をする
				//--------------------------------------

				//ファイルが読み込み専用になっていれば、ファイル中の「最小~最大の範囲」のデータを一度、まとめて読み込む
				byte[] valueBuf = new byte[System.Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
				// The span is loaded in one read before any value is decoded.
				ret = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd, null);
				if (EmReturn.OK != ret) {
					return ret;
				}

				// 各エントリ情報取得
				uiIfdEntryBufIdx = 0;
				for (int i = 0; i < 12 * us; i += 12)
				{
					// DecideSkipByIDList repeats the first-pass decision, so entries it rejects
					// never reach getValue or the store.
					if (this.DecideSkipByIDList(IfdEntryBuf[uiIfdEntryBufIdx], bSkip, bNotOverWriteRAW))
					{
						uiIfdEntryBufIdx++;
						continue;
					}

					ret = getValue(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, valueBuf, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret)
					{
						return ret;
					}
					// Entries go through fileInfo.addIfdEntry rather than
					// fileInfo.IfdInfo.addEntry, unlike read0thIFD.
					fileInfo.addIfdEntry(IfdEntryBuf[uiIfdEntryBufIdx]);
					uiIfdEntryBufIdx++;
				}//for
			}
			finally
			{
				//作っていたら必ず、destory
				if (null != fileIOReadMemory)
				{
					fileIOReadMemory.Dispose();
					fileIOReadMemory = null;
				}
			}
			return ret;
        }

        /// <summary>
        /// SubIFD取り扱い
        /// </summary>
        public EmReturn readSubIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, long ifdOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Same two-pass read as read1stIFD, but the offset arrives as a long taken from the
			// SubIFD tag values, and the sum with byteOrderOffset is formed as a long.
			EmReturn ret = EmReturn.OK;

            // 現在設定されているバイトオーダーはExif IFDとIFD0となっている
            // 1stIFD読み込みの時にバイトオーダー変更しない
            fileRead.byteOrder = fileInfo.exifByteOrder;

            // エントリ数取得
            ushort us = 0;
			// Position of the entry count: the SubIFD offset plus the base.
			ret = fileRead.readValue(byteOrderOffset + ifdOffset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // IFDエントリ開始位置(基準位置からのオフセット)
            uint uiEntryBlockOffset = (uint)fileRead.getPresentPosition() - byteOrderOffset;

            // IFDブロック読み込み
            byte[] ifdBlockBuf = new byte[us * 12];
			ret = fileRead.readBytes(ref ifdBlockBuf);
			if (EmReturn.OK != ret) {
				return ret;
			}

			//--------------------------------------
			// 1度メモリからまとめて読み込むデータの、最小と最大の位置を算出する
			//--------------------------------------
			FileIOReadMemory fileIOReadMemory = null;

			try
			{
				IfdEntry[] IfdEntryBuf = new IfdEntry[us];
				for (int i = 0; i < us; i++)
				{
					IfdEntryBuf[i] = new IfdEntry();
				}

				// オフセット値の最小値、最大値を算出する
				m_ValOffsetStart = 0;
				m_ValOffsetEnd = 0;

				// 各エントリ情報取得
				uint uiIfdEntryBufIdx = 0;
				for (int i = 0; i < 12 * us; i += 12)
				{
					// First pass over the SubIFD table, widening the span for out-of-line values.
					ret = getIFDEntry(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret) {
						return ret;
					}
					uiIfdEntryBufIdx++;
				}
				
				//--------------------------------------
				// 「最小と最大の位置」間のデータをメモリにロードして、
				// データ処理をする
				//--------------------------------------

				//ファイルが読み込み専用になっていれば、ファイル中の「最小~最大の範囲」のデータを一度、まとめて読み込む
				byte[] valueBuf = new byte[System.Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
				// The span is loaded once here; later value reads inside it are copied from this
				// buffer.
				ret = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd, null);
				if (EmReturn.OK != ret) {
					return ret;
				}

				// 各エントリ情報取得
				uiIfdEntryBufIdx = 0;
				for (int i = 0; i < 12 * us; i += 12)
				{
					if (this.DecideSkipByIDList(IfdEntryBuf[uiIfdEntryBufIdx], bSkip, bNotOverWriteRAW))
					{
						uiIfdEntryBufIdx++;
						continue;
					}

					ret = getValue(fileRead, byteOrderOffset, uiEntryBlockOffset, tagKind, ifdBlockBuf, i, IfdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, valueBuf, bSkip, bNotOverWriteRAW);
					if (EmReturn.OK != ret)
					{
						return ret;
					}
					// SubIFD entries share the store used by read1stIFD.
					fileInfo.addIfdEntry(IfdEntryBuf[uiIfdEntryBufIdx]);
					uiIfdEntryBufIdx++;
				}//for
			}
			finally
			{
				//作っていたら必ず、destory
				if (null != fileIOReadMemory)
				{
					fileIOReadMemory.Dispose();
					fileIOReadMemory = null;
				}
			}
			return ret;
        }


        /// <summary>
        /// Exif分のIFD取り扱い
        /// </summary>
        private EmReturn readExifIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Follows the Exif pointer found among the IFD0 entries; without that entry the method
			// returns OK and reads nothing.
			EmReturn ret = EmReturn.OK;

            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXIF_IFD_POINTER);
			if (null == ifdEntry)
			{
				return EmReturn.OK;
			}

            // Exif IFD取得
            uint exifIFD0Offset = (uint)ifdEntry.Value[0];

            // IFDのエントリ数取得
            ushort us = 0;
			// Value[0] is the Exif directory offset relative to the base. A failed count read here
			// ends the method before read0thIFD reads the same count again.
			ret = fileRead.readValue(byteOrderOffset + exifIFD0Offset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // read0thIFD takes an absolute position, so the base is added here.
            uint uiTmpOffset = exifIFD0Offset + byteOrderOffset;
			ret = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref uiTmpOffset, bSkip, bNotOverWriteRAW);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // 1stIFD取得
            exifIFD0Offset = uiTmpOffset;
			// A nonzero trailer offset chains to a second directory, read by read1stIFD with the
			// same tag kind, so its tags share the Exif id range.
			if (0 != exifIFD0Offset) {

				ret = read1stIFD(fileRead, fileInfo, byteOrderOffset, exifIFD0Offset, tagKind, bSkip, bNotOverWriteRAW);
				if (EmReturn.OK != ret) {
					return ret;
				}
			}

			return ret;
        }

        /// <summary>
        /// Interoperability IFD取り扱い
        /// </summary>
        private EmReturn readInteroperabilityIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Reads the Interoperability directory whose pointer tag was stored while the Exif
			// directory was read; with no such entry it returns OK.
			EmReturn ret = EmReturn.OK;

			//--------------------------------------
			// IFDオフセット値のポインタを取得
			//--------------------------------------
            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_INTEROPERABILITY_IFD_POINTER);
			if (null == ifdEntry) {
				return EmReturn.OK;
			}

            // IFD取得
            uint uiInteropIFD0Offset = (uint)ifdEntry.Value[0];

            // IFDのエントリ数取得
            ushort us = 0;
			// The count read checks the position before read0thIFD reads the directory.
			ret = fileRead.readValue(byteOrderOffset + uiInteropIFD0Offset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // The pointer is relative to the base and made absolute for read0thIFD; its trailer
            // offset is not followed.
            uint uiInteropIFD0OffsetTmp = uiInteropIFD0Offset + byteOrderOffset;
			ret = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref uiInteropIFD0OffsetTmp, bSkip, bNotOverWriteRAW);
			return ret;
        }

        /// <summary>
        /// メーカーノート取り扱い
        /// </summary>
        private EmReturn readMakerNote(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Reads the maker note as a directory; with no maker note entry in fileInfo.IfdInfo it
			// returns OK.
			EmReturn ret = EmReturn.OK;

			//--------------------------------------
			// メーカーノートのテーブルを取得
			//--------------------------------------
            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_MAKERNOTE);
			if (null == ifdEntry) {
				return EmReturn.OK;
			}

            // For an out-of-line entry valueOffset is already absolute, since getIFDEntry or
            // DecideSkip replaced it with the stored pointer plus byteOrderOffset, so no base is
            // added. Offsets inside the maker note are still resolved against the main base passed
            // to read0thIFD.
            uint uiMakerOffset = ifdEntry.valueOffset + 10; // 先頭に10バイトのヘッダが付いているので

            // エントリ数取得
            ushort us = 0;
			// The entry count sits right after the header bytes.
			ret = fileRead.readValue(uiMakerOffset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

			ret = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref uiMakerOffset, bSkip, bNotOverWriteRAW);
			return ret;
        }

        /// <summary>
        /// GPS取り扱い
        /// </summary>
        private EmReturn readGPSIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, uint tagKind, bool bSkip, bool bNotOverWriteRAW = false)
        {
			// Reads the GPS directory through its pointer tag in fileInfo.IfdInfo; without that
			// entry it returns OK.
			EmReturn ret = EmReturn.OK;

            IfdEntry ifdEntry = fileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_GPS_IFD_POINTER);
			if (null == ifdEntry) {
				return EmReturn.OK;
			}

            // IFD取得
            uint uiInteropIFD0Offset = (uint)ifdEntry.Value[0];

            // IFDのエントリ数取得
            ushort us = 0;
			// Value[0] is the GPS directory offset relative to the base.
			ret = fileRead.readValue(byteOrderOffset + uiInteropIFD0Offset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // Made absolute for read0thIFD; the GPS trailer offset is not followed.
            uint uiInteropIFD0OffsetTmp = uiInteropIFD0Offset + byteOrderOffset;
			ret = read0thIFD(fileRead, fileInfo, byteOrderOffset, tagKind, ref uiInteropIFD0OffsetTmp, bSkip, bNotOverWriteRAW);
			return ret;
        }

        /// <summary>
        /// IFDのエントリ情報取得
        /// </summary>
        public EmReturn getIFDEntry(FileIOReadWrite fileRead, uint byteOrderOffset, uint entryBlockOffset, uint tagKind, byte[] buf, int bufIdx, IfdEntry ifdEntry, FileIOReadMemory fileIOReadMemory, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
			// Decodes one 12-byte entry header from buf at bufIdx: two bytes of tag, two of field
			// type, four of count and four of value or offset. It sets valueOffset to the data
			// position and widens the span, but reads no values.
			EmReturn ret = EmReturn.OK;

			long lOffsetStartTmp = 0;
			long lOffsetEndTmp = 0;

            // Each field is copied out so it can be swapped on its own.
            byte[] tmpBuf1 = new byte[2]{0,0};
            byte[] tmpBuf2 = new byte[2]{0,0};
            byte[] tmpBuf3 = new byte[4]{0,0,0,0};
            byte[] tmpBuf4 = new byte[4]{0,0,0,0};

            // Field boundaries inside the entry are at 0, 2, 4 and 8 bytes from bufIdx.
            Buffer.BlockCopy(buf, bufIdx, tmpBuf1, 0, tmpBuf1.Length);
            Buffer.BlockCopy(buf, bufIdx + 2, tmpBuf2, 0, tmpBuf2.Length);
            Buffer.BlockCopy(buf, bufIdx + 4, tmpBuf3, 0, tmpBuf3.Length);
            Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);

			// Andoridで実行時、IFD毎にスワップを行なわないと正しく動作できないため
			// この場所に読み込み動作を追加します
			fileRead.swap(tmpBuf1);
			// Only the first three fields are swapped here; the last four bytes are swapped later
			// and only when they hold an offset, because inline values are decoded item by item in
			// getValue.
			fileRead.swap(tmpBuf2);
			fileRead.swap(tmpBuf3);

			//--------------------------------------
			// TagID,タイプ,カウントを取得
			//--------------------------------------
			ifdEntry.tagId = BitConverter.ToUInt16(tmpBuf1, 0) + tagKind;
            // tagId above is the raw tag plus tagKind, so the same tag in different directories
            // gets different ids; e.g. raw 0x0100 with kind 0x10000 becomes 0x10100.
            ifdEntry.fieldType = (EmFieldType)BitConverter.ToUInt16(tmpBuf2, 0);
            ifdEntry.count = BitConverter.ToInt32(tmpBuf3, 0);
            // valueOffset starts as the absolute position of the entry's own value field: with
            // base 12, an entry table at relative 10 and the third entry (bufIdx 24) it is
            // 10+24+8+12 = 54, and entryStartOffsetInFile is 46.
            ifdEntry.valueOffset = entryBlockOffset + (uint)bufIdx + 8 + byteOrderOffset;
            ifdEntry.entryStartOffsetInFile = entryBlockOffset + (uint)bufIdx + byteOrderOffset;

            // Skipped entries return OK with the span untouched; DecideSkip may still have pointed
            // valueOffset at the out-of-line data.
            if (this.DecideSkip(fileRead, ifdEntry, tmpBuf4, byteOrderOffset, bSkip, bNotOverWriteRAW))
            {
                return EmReturn.OK;
            }
            if (this.DecideSkipByIDList(ifdEntry, bSkip, bNotOverWriteRAW))
            {
                return EmReturn.OK;
            }

            // A value moves out of the entry once it needs more than 4 bytes: over 4 BYTE, ASCII,
            // SBYTE or UNDEFINED items, over 2 SHORT or SSHORT, over 1 LONG, SLONG or FLOAT, any
            // RATIONAL or SRATIONAL, any nonzero DFLOAT count. Then valueOffset becomes the stored
            // pointer plus the base and the data range is offered to the span.
            switch (ifdEntry.fieldType)
            {
                case EmFieldType.BYTE:
                    if (ifdEntry.count > 4)
                    {
                        // E.g. 20 bytes at stored pointer 300 with base 12 give valueOffset 312
                        // and the range 312 up to 332.
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;
                                
                        //--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.ASCII:
                    if (ifdEntry.count > 4)
                    {
                        // ASCII strings longer than 4 bytes, terminator included, are located the
                        // same way as bytes.
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;
					
						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
									   
                    }
                    break;
                case EmFieldType.SHORT:
                    // Each SHORT takes 2 bytes, so 3 or more no longer fit in 4 bytes; the range
                    // length is count*2.
                    if (ifdEntry.count > 2)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;
								  
						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*2;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}                                               
                    break;
                case EmFieldType.LONG:
                    // A LONG takes all 4 bytes, so any count above 1 is out of line and the range
                    // length is count*4.
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*4;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}                                              
                    break;
                // A RATIONAL is two 32-bit numbers, 8 bytes, so even a single one is stored out of
                // line.
                case EmFieldType.RATIONAL:
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*4*2;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.SBYTE:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.UNDEFINED:
                    if (ifdEntry.count > 4)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.SSHORT:
                    // Signed shorts follow the same 2-byte rule as SHORT.
                    if (ifdEntry.count > 2)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*2;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.SLONG:
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*4;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.SRATIONAL:
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*4*2;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.FLOAT:
                    // FLOAT items take 4 bytes, as LONG does.
                    if (ifdEntry.count > 1)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*4;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                case EmFieldType.DFLOAT:
                    // DFLOAT items take 8 bytes each, so every nonzero count is out of line.
                    if (ifdEntry.count > 0)
                    {
                        fileRead.swap(tmpBuf4); ifdEntry.valueOffset = BitConverter.ToUInt32(tmpBuf4, 0) + byteOrderOffset;

						//--------------------------------------
						// 最小と最大のオフセット値を現在値に応じて設定する
						//--------------------------------------
						lOffsetStartTmp	= ifdEntry.valueOffset;
						lOffsetEndTmp	= lOffsetStartTmp + ifdEntry.count*8;

						//しきい値内であれば、まとめてロードできるようオフセットの最小値、最大値を更新する
						this.UpdateOffsetStartEnd(ref m_ValOffsetStart, ref m_ValOffsetEnd, lOffsetStartTmp, lOffsetEndTmp);
					}
                    break;
                default:
                    // Any other field type returns NG, and every directory reader aborts the
                    // directory on it.
                    ret = EmReturn.NG;
                    break;
            }//switch

            return ret;
        }

        /// <summary>
        /// IFDのエントリ値読み込み
        /// </summary>
        public EmReturn getValue(FileIOReadWrite fileRead, uint byteOrderOffset, uint entryBlockOffset, uint tagKind, byte[] buf, int bufIdx, IfdEntry ifdEntry, FileIOReadMemory fileIOReadMemory, byte[] bufOffsetValue, bool bSkip = false, bool bNotOverWriteRAW = false)
        {
			// Second-pass decoder: appends the entry's values to ifdEntry.Value using the field
			// type and valueOffset set by getIFDEntry. Out-of-line data comes through
			// ReadMemoryOrFile; inline data comes from the 4 value bytes at bufIdx+8 of the same
			// table buffer, so buf and bufIdx must be the ones used in the first pass.
			EmReturn ret = EmReturn.OK;

            // 今のところ使用しないデータ
			if (DecideSkip(fileRead, ifdEntry, null, byteOrderOffset, bSkip, bNotOverWriteRAW)) {
                // Entries DecideSkip rejects keep an empty Value list; passing null as its buffer
                // leaves valueOffset as getIFDEntry set it.
                return ret;
            }

            byte[] tmpBuf1 = null;
            byte[] tmpBuf3 = new byte[4] { 0, 0, 0, 0 };
            byte[] tmpBuf4 = new byte[4] { 0, 0, 0, 0 };

            switch (ifdEntry.fieldType)
            {
                case EmFieldType.BYTE:
                    if (ifdEntry.count > 4)
                    {

						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count;

                        // The byte array is sized to count, which matches the range end minus
                        // start that ReadMemoryOrFile copies.
                        tmpBuf1 = new byte[ifdEntry.count];
						
						ret = ReadMemoryOrFile(tmpBuf1, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

						// Each byte is appended as its own value; valueSize is set only when the
						// data was out of line.
						for (int i = 0; i < tmpBuf1.Length; i++)
						{
							ifdEntry.Value.Add(tmpBuf1[i]);
						}
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else 
                    {
                        // Inline bytes are taken in file order with no swap, count of the 4
                        // available.
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        for (int i = 0; i < ifdEntry.count; i++) {
                            ifdEntry.Value.Add(tmpBuf4[i]);
                        }
                    }
                    break;
                case EmFieldType.ASCII:
                    if (ifdEntry.count > 4)
                    {

						// valueOffset already points at the string's data, so the read covers
						// exactly count bytes.
						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count;
						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

						//デバック用途のため、オリジナルにとっていたものと
						ifdEntry.OriginalASCIIByteArray = new byte[byteBuf.Length];
						// The raw bytes, including the terminator and anything after it, are kept
						// in OriginalASCIIByteArray while Value gets the decoded text.
						Array.Copy(byteBuf, ifdEntry.OriginalASCIIByteArray, byteBuf.Length);

						int strLen = 0;

                        // The string ends at the first zero byte or, without one, after count
                        // bytes; e.g. bytes 'A','B',0,'C' give a length of 2.
                        for (strLen = 0; strLen < ifdEntry.count; strLen++) {
							//0(NULL)文字を終端文字と解釈
							if (byteBuf[strLen] == 0) {
                                break;
                            }
                        }

						byte[] strByte = new byte[strLen];
                        Buffer.BlockCopy(byteBuf, 0, strByte, 0, strByte.Length);
                        bool bAscii = true;
			            // For tag ids 33432 and 315 any byte of 128 or more leaves the string
			            // empty; other tags are decoded as ASCII regardless, where .NET turns
			            // bytes above 127 into '?'.
			            if ((33432 == ifdEntry.tagId) ||
				            (315	== ifdEntry.tagId))
                        {
                            for(int i=0; i<strByte.Length; i++)
                            {
                                if(128<=strByte[i])
                                {
                                    bAscii = false;
                                    break;
                                }
                            }
                        }
                        string strConv = "";
                        if(bAscii)
                        {
                            strConv = System.Text.Encoding.ASCII.GetString(strByte);
                        }
                        // Trailing whitespace is trimmed before the string is stored.
                        strConv = strConv.TrimEnd();
						ifdEntry.Value.Add(strConv);
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else 
                    {
                        // ascii文字列が4文字までしか格納できないケース
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);

						byte[] byteBuf	= new byte[ifdEntry.count];
						// With 4 bytes or fewer the characters sit inside the entry, so they are
						// read from the file at the entry's own value field, the position
						// getIFDEntry left in valueOffset.
						ret = fileRead.readBytes(ifdEntry.valueOffset, ref byteBuf);
                        if (EmReturn.OK != ret) {
                            return ret;
                        }

						//デバック用途のため、オリジナルにとっていたものと
						ifdEntry.OriginalASCIIByteArray = new byte[byteBuf.Length];
						Array.Copy(byteBuf, ifdEntry.OriginalASCIIByteArray, byteBuf.Length);

						int strLen = 0;
						// Same terminator rule as the out-of-line case.
						for (strLen = 0; strLen < ifdEntry.count; strLen++) {
							if (byteBuf[strLen] == 0) {
								break;
							}
						}

						byte[] strByte = new byte[strLen];
						Buffer.BlockCopy(byteBuf, 0, strByte, 0, strByte.Length);
                        bool bAscii = true;
			            if ((33432 == ifdEntry.tagId) ||
				            (315	== ifdEntry.tagId))
                        {
                            for(int i=0; i<strByte.Length; i++)
                            {
                                if(128<=strByte[i])
                                {
                                    bAscii = false;
                                    break;
                                }
                            }
                        }
                        string strConv = "";
                        if(bAscii)
                        {
                            strConv = System.Text.Encoding.ASCII.GetString(strByte);
                        }
                        strConv = strConv.TrimEnd();
						ifdEntry.Value.Add(strConv);
                    }
                    break;
                case EmFieldType.SHORT:
                    if (ifdEntry.count > 2)
                    {

						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*2;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count * 2];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // Little-endian files are converted with BitConverter directly; big-endian
                        // items are copied out and swapped first, e.g. file bytes 01 02 become 258
                        // on a little-endian host.
                        for (int i = 0; i < ifdEntry.count; i++) {
							UInt16 ushortData = 0;
							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								ushortData = BitConverter.ToUInt16(byteBuf, i * 2);
							} else {
								tmpBuf1 = new byte[2];
								Buffer.BlockCopy(byteBuf, i * 2, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								ushortData = BitConverter.ToUInt16(tmpBuf1, 0);
							}
							ifdEntry.Value.Add(ushortData);
                        }
                        // valueSize records the byte length of the out-of-line data, count*2 here.
                        ifdEntry.valueSize = ifdEntry.count * 2;
                    }
                    else 
                    {
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        // Up to two SHORTs sit in the value field, each swapped separately; for a
                        // count of 1 the second pair is padding and is not read.
                        for (int i = 0; i < ifdEntry.count; i++) {
                            // 4バイトのデータの場合は2バイトで格納されて、残りの2バイトにはパディング0が入っているので書き込む必要はない
                            tmpBuf1 = new byte[2];
                            Buffer.BlockCopy(tmpBuf4, i * 2, tmpBuf1, 0, tmpBuf1.Length);
                            fileRead.swap(tmpBuf1);
                            UInt16 ushortData = BitConverter.ToUInt16(tmpBuf1, 0);
                            ifdEntry.Value.Add(ushortData);
                        }
                    }
                    break;
                case EmFieldType.LONG:
                    if (ifdEntry.count > 1)
                    {

						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*4;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count * 4];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // Each 4-byte item is converted in the same way as the shorts above.
                        for (int i = 0; i < ifdEntry.count; i++) {
                            UInt32 uintData = 0;

							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								uintData = BitConverter.ToUInt32(byteBuf, i * 4);
							}
							else {
								tmpBuf1 = new byte[4];
								Buffer.BlockCopy(byteBuf, i * 4, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								uintData = BitConverter.ToUInt32(tmpBuf1, 0);
							}

							ifdEntry.Value.Add(uintData);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 4;
                    }
                    else
                    {
                        // A single LONG fills the value field and is swapped as one 4-byte unit.
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        fileRead.swap(tmpBuf4);
                        UInt32 uintData = BitConverter.ToUInt32(tmpBuf4, 0);
						ifdEntry.Value.Add(uintData);
                    }
                    break;
                case EmFieldType.RATIONAL:
                    {
						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*4*2;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[8 * ifdEntry.count];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // Numerator and denominator are appended as separate values, so Value
                        // holds count*2 numbers; e.g. one rational 72/1 gives 72 then 1.
                        for (int i = 0; i < ifdEntry.count * 2; i++) {
                            UInt32 rationalData = 0;

							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								rationalData = BitConverter.ToUInt32(byteBuf, i * 4);
							}
							else {
								tmpBuf1 = new byte[4];
								Buffer.BlockCopy(byteBuf, i * 4, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								rationalData = BitConverter.ToUInt32(tmpBuf1, 0);
							}
							ifdEntry.Value.Add(rationalData);
                        }
                        // valueSize is 8 bytes per rational.
                        ifdEntry.valueSize = ifdEntry.count * 2 * 4;
                    }
                    break;
                case EmFieldType.SBYTE:
                    if (ifdEntry.count > 4)
                    {
						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // SBYTE data is appended byte by byte, like BYTE.
                        for (int i = 0; i < byteBuf.Length; i++) {
                            ifdEntry.Value.Add(byteBuf[i]);
                        }
                        ifdEntry.valueSize = ifdEntry.count;
                    } else {
                        // Inline signed bytes are taken unswapped, count of the 4.
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        for (int i = 0; i < ifdEntry.count; i++) {
                            ifdEntry.Value.Add(tmpBuf4[i]);
                        }
                    }
                    break;
                case EmFieldType.UNDEFINED:
                    if (ifdEntry.count > 4)
                    {
						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // UNDEFINED data is appended byte by byte with no interpretation.
                        for (int i = 0; i < byteBuf.Length; i++) {
                            ifdEntry.Value.Add(byteBuf[i]);
                        }
                        ifdEntry.valueSize = ifdEntry.count;
                    }
                    else {
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        for (int i = 0; i < ifdEntry.count; i++) {
                            ifdEntry.Value.Add(tmpBuf4[i]);
                        }
                    }
                    break;
                case EmFieldType.SSHORT:
                    if (ifdEntry.count > 2)
                    {

						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*2;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count * 2];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // Signed shorts use the same byte-order handling as SHORT.
                        for (int i = 0; i < ifdEntry.count; i++) {
                            Int16 sshortData = 0;

							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								sshortData = BitConverter.ToInt16(byteBuf, i * 2);
							}
							else {
								tmpBuf1 = new byte[2];
								Buffer.BlockCopy(byteBuf, i * 2, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								sshortData = BitConverter.ToInt16(tmpBuf1, 0);
							}

							ifdEntry.Value.Add(sshortData);
                            // valueSize gets the same result on every iteration.
                            ifdEntry.valueSize = ifdEntry.count * 2;
                        }
                    }
                    else {
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        // Up to two signed shorts sit in the value field, each swapped on its own.
                        for (int i = 0; i < ifdEntry.count; i++) {
                            tmpBuf3 = new byte[2];
                            Buffer.BlockCopy(tmpBuf4, i * 2, tmpBuf3, 0, tmpBuf3.Length);
                            fileRead.swap(tmpBuf3);
                            Int16 sshortData = BitConverter.ToInt16(tmpBuf3, 0);
                            ifdEntry.Value.Add(sshortData);
                        }
                    }
                    break;
                case EmFieldType.SLONG:
                    if (ifdEntry.count > 1)
                    {

						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*4;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[ifdEntry.count * 4];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        for (int i = 0; i < ifdEntry.count; i++) {
							Int32 longData = 0;

							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								longData = BitConverter.ToInt32(byteBuf, i * 4);
							}
							else {
								tmpBuf1 = new byte[4];
								Buffer.BlockCopy(byteBuf, i * 4, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								longData = BitConverter.ToInt32(tmpBuf1, 0);
							}
							ifdEntry.Value.Add(longData);
                            ifdEntry.valueSize = ifdEntry.count * 4;
                        }
                    }
                    else {
                        Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);
                        // A single SLONG fills the value field and is swapped as one unit.
                        fileRead.swap(tmpBuf4);
                        Int32 longData = BitConverter.ToInt32(tmpBuf4, 0);
                        ifdEntry.Value.Add(longData);
                    }
                    break;
                case EmFieldType.SRATIONAL:
                    {
						long lOffsetTmp = ifdEntry.valueOffset;
						long lEndTmp	= lOffsetTmp + ifdEntry.count*4*2;

						//一度がっつりメモリにためるためのメモリバッファ
						byte[] byteBuf = new byte[8 * ifdEntry.count];

						//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
						ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
						if (EmReturn.OK != ret)
						{
							return ret;
						}

                        // Signed rationals are stored as count*2 signed numbers, numerator then
                        // denominator.
                        for (int i = 0; i < ifdEntry.count * 2; i++) {
                            Int32 srationalData = 0;

							if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
								// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
								srationalData = BitConverter.ToInt32(byteBuf, i * 4);
							}
							else {
								tmpBuf1 = new byte[4];
								Buffer.BlockCopy(byteBuf, i * 4, tmpBuf1, 0, tmpBuf1.Length);
								fileRead.swap(tmpBuf1);
								srationalData = BitConverter.ToInt32(tmpBuf1, 0);
							}

							ifdEntry.Value.Add(srationalData);
                        }
                        ifdEntry.valueSize = ifdEntry.count * 2 * 4;
                    }
                    break;
                case EmFieldType.FLOAT:
                    {
						// A single FLOAT is inline and swapped as a 4-byte unit; more than one is
						// read out of line.
						if (ifdEntry.count > 1) {
							long lOffsetTmp = ifdEntry.valueOffset;
							long lEndTmp	= lOffsetTmp + ifdEntry.count*4;

							//一度がっつりメモリにためるためのメモリバッファ
							byte[] byteBuf = new byte[ifdEntry.count * 4];

							//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
							ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
							if (EmReturn.OK != ret)
							{
								return ret;
							}

							for (int i = 0; i < ifdEntry.count; i++) {
								float floatData = 0;

								if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
									// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
									floatData = BitConverter.ToSingle(byteBuf, i * 4);
								}
								else {
									tmpBuf1 = new byte[4];
									Buffer.BlockCopy(byteBuf, i * 4, tmpBuf1, 0, tmpBuf1.Length);
									fileRead.swap(tmpBuf1);
									floatData = BitConverter.ToSingle(tmpBuf1, 0);
								}

								ifdEntry.Value.Add(floatData);
							}
							ifdEntry.valueSize = ifdEntry.count * 4;
						} else {
							Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);

							fileRead.swap(tmpBuf4);
							float floatData = BitConverter.ToSingle(tmpBuf4, 0);

							ifdEntry.Value.Add(floatData);
						}
                    }
                    break;
                case EmFieldType.DFLOAT:
                    {
						// With a positive count DFLOAT data is always read out of line, 8 bytes
						// per item.
						if (ifdEntry.count > 0) {
							long lOffsetTmp = ifdEntry.valueOffset;
							long lEndTmp	= lOffsetTmp + ifdEntry.count*8;

							//一度がっつりメモリにためるためのメモリバッファ
							byte[] byteBuf = new byte[ifdEntry.count * 8];

							//現在おかれているべき場所(メモリorファイル)に即して、データを読み込む
							ret = ReadMemoryOrFile(byteBuf, fileRead, fileIOReadMemory, lOffsetTmp, lEndTmp, bufOffsetValue);
							if (EmReturn.OK != ret)
							{
								return ret;
							}

							for (int i = 0; i < ifdEntry.count; i++) {
								double doubleData = 0.0;

								if (fileRead.byteOrder == EmByteOrder.LITTLE_ENDIAN) {
									// アンドロイドはリトルエンディアンなので4バイトまで4バイトのはスワップ不要
									doubleData = BitConverter.ToDouble(byteBuf, i * 8);
								}
								else {
									tmpBuf1 = new byte[8];
									Buffer.BlockCopy(byteBuf, i * 8, tmpBuf1, 0, tmpBuf1.Length);
									fileRead.swap(tmpBuf1);
									doubleData = BitConverter.ToDouble(tmpBuf1, 0);
								}

								ifdEntry.Value.Add(doubleData);
							}
							ifdEntry.valueSize = ifdEntry.count * 8;
						} else {
							Buffer.BlockCopy(buf, bufIdx + 8, tmpBuf4, 0, tmpBuf4.Length);

							fileRead.swap(tmpBuf4);
                            double doubleData = BitConverter.ToDouble(tmpBuf4, 0);

							ifdEntry.Value.Add(doubleData);
						}
                    }
                    break;
                default:
                    // Unknown field types return NG, matching getIFDEntry.
                    ret = EmReturn.NG;
                    break;
            }//switch
            return ret;
        }

		/// <summary>
		/// Returns true for entries whose values are not decoded. When byteOffset is given, as in
		/// the getIFDEntry pass, it also swaps it and points valueOffset at the stored pointer plus
		/// the base, so the data position stays available to later readers; getValue passes null
		/// and only gets the decision. With bSkip set, tag id 168572 of type UNDEFINED and tag ids
		/// 328004, 328005, 324 and 325 are skipped.
		/// </summary>
		private bool DecideSkip(FileIOReadWrite fileRead, IfdEntry ifdEntry, byte[] byteOffset, uint byteOrderOffset, bool bSkip = false, bool bNotOverWriteRAW = false) {
			if (bSkip)
			{
				if (168572 == ifdEntry.tagId &&
					EmFieldType.UNDEFINED == ifdEntry.fieldType)
				{
					// Marker情報の場合は次IFD位置まで設定
					if (null != byteOffset)
					{
						fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
					}
					return true;
				}

				if (328004 == ifdEntry.tagId ||
					328005 == ifdEntry.tagId)
				{
                    // SubIFDのタイル情報は処理しない
					if (null != byteOffset) { 
						fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
					}
					return true;
				}

				if (324 == ifdEntry.tagId ||
					325 == ifdEntry.tagId)
				{
					// タイル情報は処理しない
					if (null != byteOffset) {
						fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
					}
					return true;
				}
			} 

			// Tag id 50740 of type BYTE is always skipped; a 50740 entry of another type is never
			// skipped here, not even by the count limit.
			if (50740 == ifdEntry.tagId)
			{
				if (EmFieldType.BYTE == ifdEntry.fieldType)
				{
					// DNGPrivateDataは処理しない
					if (null != byteOffset) {
						fileRead.swap(byteOffset);
                        ifdEntry.valueOffset = BitConverter.ToUInt32(byteOffset, 0) + byteOrderOffset;
					}
					return true;
				}
			}
			else
			{
				// 大きすぎる場合はデータサイズに異常があるので防止する
				if (1000000 < ifdEntry.count)
				{
					// Any other tag with more than 1000000 items is skipped without changing
					// valueOffset and without touching the span.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// id別に扱いを決める
		/// </summary>
		private bool DecideSkipByIDList(IfdEntry ifdEntry, bool bSkip, bool bNotOverWriteRAW)
		{
			// Two exclusion lists: the first applies when bSkip is set and the second when
			// bNotOverWriteRAW is set. tagId already includes the tagKind offset, so the lists
			// match ids in that combined form.
			if (bSkip && TagIDConst.unenableIfdTags.Contains((EmTagID)ifdEntry.tagId))
			{
				//EnableSkipTagsに定義されないものは処理しない
				return true;
			}

			if (bNotOverWriteRAW && TagIDConst.unenableIfdTagsNotOverWriteRAW.Contains((EmTagID)ifdEntry.tagId))
			{
				//WriteTagに定義しているものでRAWに上書きしてはいけないものも処理しない
				return true;
			}
			return false;
		}

		/// <summary>
		/// オフセットの最小値、最大値を更新する
		/// </summary>
		private void UpdateOffsetStartEnd(ref long ValOffsetStart, ref long ValOffsetEnd, long TempStart, long TempEnd)
		{
			//初期値だった場合は、初期値をセットして終了
			if (ValOffsetStart == 0 && ValOffsetEnd == 0)
			{
				// The first range offered simply becomes the span.
				ValOffsetStart = TempStart;
				ValOffsetEnd = TempEnd;
				return;
			}

			//最大値判定
			if (TempStart >= ValOffsetEnd && TempStart <= (ValOffsetEnd + Thr_Align)) {
				// A range that starts at the current end or up to Thr_Align bytes after it extends
				// the end; e.g. span 100 to 140 and range 150 to 170 give 100 to 170, loading the
				// 10-byte gap too.
				ValOffsetEnd = TempEnd;
			}
			// 最小値判定
			if (TempEnd <= ValOffsetStart && TempEnd >= (ValOffsetStart - Thr_Align)) {
				// A range that ends at the start or up to Thr_Align bytes before it extends the
				// start. A range meeting neither test, such as 300 to 320 in the example, leaves
				// the span unchanged, and its data is later read from the file; since ranges are
				// tested in table order, a far range stays outside even if later ranges come
				// closer to it.
				ValOffsetStart = TempStart;
			}

		}

		/// <summary>
		/// 事前にまとめて読み込んだバッファ、メモリ、ファイルの順にデータを読み込む
		/// </summary>
		public EmReturn ReadMemoryOrFile(byte[] byteBuf, FileIOReadWrite fileRead, FileIOReadMemory fileIOReadMemory, long byteStart, long byteEnd, byte[] bufOffsetValue = null)
		{
			// Fills byteBuf with the bytes at absolute position byteStart, trying the preloaded
			// buffer, the memory reader and the file in turn.
			EmReturn ret = EmReturn.OK;

			if (null == byteBuf)
			{
				// A null target returns NG before any source is tried.
				return EmReturn.NG;
			}

			bool bFlgRead = false;	//一度読み込みができたら、それを判定するためのフラグ

			if (null != bufOffsetValue)
			{
				//オフセット値にてメモリが確定していて、かつ、そこにあるだろう、という時は最優先でファイル中のオフセット値のデータを拾いに行く
				//事前にまとめてロードしているデータなので、配列の参照を減らすことと、ファイルアクセスが無いことで最速で情報を取れる
				Int64 lStart	= byteStart - m_ValOffsetStart;
				// lStart and lEnd are the range relative to m_ValOffsetStart; e.g. span start
				// 1000, buffer length 64 and range 1020 to 1028 give 20 and 28, which fit, so 8
				// bytes are copied.
				Int64 lEnd		= byteEnd - m_ValOffsetStart;
				if (0 <= lStart && 
					lEnd <= (Int64)(bufOffsetValue.Length))
				{
					// byteBuf.Length bytes are copied, so callers size byteBuf to byteEnd minus
					// byteStart.
					Buffer.BlockCopy(bufOffsetValue, (int)lStart, byteBuf, 0, byteBuf.Length);
					bFlgRead = true;
				}
			}
			if (!bFlgRead)
			{
				//読み込みに成功していないときは次に速い箇所として、ファイルが作ってあるデータを拾いに行く
				if (null != fileIOReadMemory)
				{
					// The memory reader takes the start as a 32-bit position.
					ret = fileIOReadMemory.readBytesFromMemory((uint)byteStart, ref byteBuf);
				}

				if (null == fileIOReadMemory || EmReturn.OK != ret)
				{
					//メモリ上のファイルにも値が無い時は、最終的にファイルから直接ロードする。遅いけれど。
					ret = fileRead.readBytes(byteStart, ref byteBuf);
				}
			}

			return ret;
		}


        // for write
        public EmReturn setField(FileIOReadWrite fileUpdate, uint byteOrderOffset, uint entryBlockOffset, ushort usTagID, EmFieldType usType, uint uiCount, object adjustValue, long lOffsetFromSPPAHeader, ref long lDataOffset)
        {
            // Writes one 12-byte entry at the current file position, with every field in host byte
            // order from BitConverter.GetBytes; out-of-line data goes to lDataOffset plus
            // lOffsetFromSPPAHeader and lDataOffset is moved past it for the next caller.
            byte[] tagID = BitConverter.GetBytes(usTagID);
            byte[] fieldType = BitConverter.GetBytes((ushort)usType);
            byte[] fieldCount = BitConverter.GetBytes(uiCount);
            byte[] valueOffset = new byte[4];
            byte[] tmpBytes = new byte[8];

            // Offsetは基準位置から
            long lCurrOffset = fileUpdate.getPresentPosition();
            // lCurrOffset is kept so out-of-line writes can seek back to where the entry goes.
            switch (usType)
            {
                case EmFieldType.BYTE:
                    // BYTE writes its value as a 2-byte number into the first two bytes of the
                    // value field; the other two stay zero.
                    valueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    break;

                case EmFieldType.SHORT:
                    if (1 < uiCount)
                    {
                       // Several SHORTs arrive packed into one 64-bit number; its 8 bytes go to
                       // lDataOffset plus lOffsetFromSPPAHeader, and the entry stores lDataOffset
                       // itself.
                       ulong adjustValulong = Convert.ToUInt64(adjustValue); 
                        tmpBytes = BitConverter.GetBytes(adjustValulong);
                        valueOffset = BitConverter.GetBytes((int)lDataOffset);
                        fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, tmpBytes);
                        // lDataOffset becomes the position after the write minus
                        // lOffsetFromSPPAHeader; e.g. writing 8 bytes from 200 + 12 ends at 220
                        // and leaves 208 for the next out-of-line value.
                        lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                        // Seeking back puts the entry itself at the position the method was called
                        // with.
                        fileUpdate.seek(lCurrOffset);
                    }
                    else
                    {
                        // A single SHORT sits in the first two bytes of the value field.
                        valueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    }
                    break;

                case EmFieldType.SSHORT:
                    if (1 < uiCount)
                    {
                        // SSHORT with more than one item takes adjustValue as ready-made bytes and
                        // writes them unchanged.
                        tmpBytes = (byte[])adjustValue;
                        valueOffset = BitConverter.GetBytes((int)lDataOffset);
                        fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, tmpBytes);
                        lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                        fileUpdate.seek(lCurrOffset);
                    }
                    else
                    {
                        valueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue));
                    }
                    break;

                case EmFieldType.RATIONAL:
                case EmFieldType.SRATIONAL:
                    // Each rational is written as one 64-bit number of 8 bytes, always out of
                    // line.
                    if (usType == EmFieldType.RATIONAL)
                    {
                        tmpBytes = BitConverter.GetBytes(Convert.ToUInt64(adjustValue));
                    }
                    else
                    {
                        tmpBytes = BitConverter.GetBytes(Convert.ToInt64(adjustValue));
                    }
                    valueOffset = BitConverter.GetBytes((int)lDataOffset);
                    fileUpdate.writeBytes(lDataOffset + lOffsetFromSPPAHeader, tmpBytes);
                    lDataOffset = fileUpdate.getPresentPosition() - lOffsetFromSPPAHeader;
                    fileUpdate.seek(lCurrOffset);
                    break;

                // ASCII, UNDEFINED, LONG and any other type leave the 4-byte value field zero.
                case EmFieldType.ASCII:
                    break;

                case EmFieldType.UNDEFINED:
                    break;

                case EmFieldType.LONG:
                    break;

                default:
                    break;
            }

            // Fields are laid out 2+2+4+4 at offsets 0, 2, 4 and 8.
            byte[] writeBytes = new byte[12];
            tagID.CopyTo(writeBytes, 0);
            fieldType.CopyTo(writeBytes, tagID.Length);
            fieldCount.CopyTo(writeBytes, tagID.Length + fieldType.Length);
            valueOffset.CopyTo(writeBytes, tagID.Length + fieldType.Length + fieldCount.Length);
            return fileUpdate.writeBytes(writeBytes);
        }

        // for write
        public EmReturn setField_fromIFD(FileIOReadWrite fileUpdate, uint byteOrderOffset, uint entryBlockOffset, ushort usTagID, EmFieldType usType, uint uiCount, IfdEntry adjustValue, long lOffsetFromSPPAHeader, ref long lDataOffset)
        {
            // Rewrites an entry in place from the values of a previously read IfdEntry: the header
            // goes to lOffsetFromSPPAHeader + byteOrderOffset rather than the current position,
            // and out-of-line data goes to adjustValue.valueOffset, where reading found it.
            EmReturn ret = EmReturn.OK;

            byte[] tagID = BitConverter.GetBytes(usTagID);
            byte[] fieldType = BitConverter.GetBytes((ushort)usType);
            byte[] fieldCount = BitConverter.GetBytes(uiCount);
            byte[] valueOffset = new byte[4];
            byte[] tmpBytes = null;

            switch (usType)
            {
                case EmFieldType.BYTE:
                    // BYTE writes its first value as a 2-byte number into the value field.
                    valueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue.Value[0]));
                    break;

                case EmFieldType.SHORT:
                    if (1 < uiCount)
                    {
                        // Values are taken back from Value in order and packed 2 bytes each in
                        // host order.
                        ushort[] tmpShort = new ushort[uiCount];
                        for(int i = 0; i<(long)uiCount; ++i)
                        {
                            tmpShort[i] = (ushort)adjustValue.Value[i];
                        }
                        tmpBytes = new byte[2*uiCount];
                        for(int i = 0; i < (long)uiCount; ++i)
                        {
                            BitConverter.GetBytes(tmpShort[i]).CopyTo(tmpBytes, i*2);
                        }
                        // More than two SHORTs go back to their out-of-line position; exactly two
                        // fill the 4-byte value field, and setting tmpBytes to null marks the
                        // entry as inline.
                        if (2 < uiCount)
                        {
                            fileUpdate.writeBytes(adjustValue.valueOffset, tmpBytes);
                        }
                        else
                        {
                            valueOffset = tmpBytes;
                            tmpBytes = null;
                        }
                    }
                    else
                    {
                        valueOffset = BitConverter.GetBytes(Convert.ToUInt16(adjustValue.Value[0]));
                    }
                    break;

                case EmFieldType.SSHORT:
                    // Only the first SSHORT value is written, into the value field.
                    valueOffset = BitConverter.GetBytes(Convert.ToInt16(adjustValue.Value[0]));
                    break;

                case EmFieldType.RATIONAL:
                case EmFieldType.SRATIONAL:
                    if (usType == EmFieldType.RATIONAL)
                    {
                        // Rational values were stored as numerator and denominator pairs, so
                        // 2*count numbers are repacked into 8*count bytes.
                        UInt32[] tmpUint32 = new UInt32[2*uiCount];
                        for(int i = 0; i < 2*uiCount; ++i)
                        {
                            tmpUint32[i] = (UInt32)adjustValue.Value[i];
                        }
                        tmpBytes = new byte[8*uiCount];
                        for(int i = 0; i < 2*uiCount; ++i)
                        {
                            BitConverter.GetBytes(tmpUint32[i]).CopyTo(tmpBytes, i*4);
                        }
                    }
                    else
                    {
                        Int32[] tmpInt32 = new Int32[2*uiCount];
                        for(int i = 0; i < 2*uiCount; ++i)
                        {
                            tmpInt32[i] = (Int32)adjustValue.Value[i];
                        }
                        tmpBytes = new byte[8*uiCount];
                        for(int i = 0; i < 2*uiCount; ++i)
                        {
                            BitConverter.GetBytes(tmpInt32[i]).CopyTo(tmpBytes, i*4);
                        }
                    }
                    // Rational data always goes back to its out-of-line position.
                    fileUpdate.writeBytes(adjustValue.valueOffset, tmpBytes);
                    break;

                case EmFieldType.ASCII:
                    break;

                case EmFieldType.UNDEFINED:
                    break;

                case EmFieldType.LONG:
                    break;

                default:
                    break;
            }

            // With out-of-line data written, only the 8 header bytes are written, leaving the
            // stored offset in the value field unchanged.
            if(tmpBytes != null)
            {
                byte[] writeBytes = new byte[8];
                tagID.CopyTo(writeBytes, 0);
                fieldType.CopyTo(writeBytes, tagID.Length);
                fieldCount.CopyTo(writeBytes, tagID.Length + fieldType.Length);

                // メタに戻して、上書きで書く
                ret = fileUpdate.writeBytes(lOffsetFromSPPAHeader + byteOrderOffset, writeBytes);
                writeBytes = null;
            }
            else
            {
                // Inline values are written as a full 12-byte entry.
                byte[] writeBytes = new byte[12];
                tagID.CopyTo(writeBytes, 0);
                fieldType.CopyTo(writeBytes, tagID.Length);
                fieldCount.CopyTo(writeBytes, tagID.Length + fieldType.Length);
                valueOffset.CopyTo(writeBytes, tagID.Length + fieldType.Length + fieldCount.Length);

                // メタに戻して、上書きで書く
                ret = fileUpdate.writeBytes(lOffsetFromSPPAHeader + byteOrderOffset, writeBytes);
                writeBytes = null;
            }
            tagID = null;
            fieldType = null;
            fieldCount = null;
            valueOffset = null;
            tmpBytes = null;
            return ret;
        }

		public EmReturn readSPPIFD(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint byteOrderOffset, bool bSkip)
        {
			// Reads a chain of three directories with tag kinds 0x210000, 0x220000 and 0x230000 in
			// the saved Exif byte order. Each block has a 4-byte field before a 32-bit entry
			// count, and the offset stored right after its entries gives the start of the next
			// block relative to the base.
			EmReturn ret = EmReturn.OK;

            // 現在設定されているバイトオーダーはExif IFDとIFD0となっている
            // 1stIFD読み込みの時にバイトオーダー変更しない
            fileRead.byteOrder = fileInfo.exifByteOrder;

			byte[] tmpBytes = null;

			// サイズ
            uint uiEntryCount = 0;
            // The first block starts 20 bytes after the base.
            uint uiSppaOffset = 20;

			// オプションないIFD
			for (uint uiKind = 0x00210000; uiKind < 0x00240000; uiKind += 0x00010000) {
				uiEntryCount = 0;
				tmpBytes = null;

				// Trace for the first block: the count is read at 20+4 = 24 and, after the next
				// step, the entries start at 28 relative to the base.
				uiSppaOffset += 4;	// this SPPAの次IFDを飛ばす
				ret = fileRead.readValue(byteOrderOffset + uiSppaOffset, ref uiEntryCount);
				if (EmReturn.OK != ret) {
					return ret;
				}
				uiSppaOffset += 4;	// エントリ数を飛ばす

				// エントリブロックが配列として確保できない数は不正
				if (uiEntryCount > (uint)(int.MaxValue / 12)) {
					// Counts above int.MaxValue / 12 are rejected so uiEntryCount * 12 still fits
					// a byte array length.
					return EmReturn.NG;
				}

				// メモリブロック読み込み
				tmpBytes = new byte[uiEntryCount * 12];
				ret = fileRead.readBytes(ref tmpBytes);
				if (EmReturn.OK != ret) {
					return ret;
				}

				//--------------------------------------
				// 1度メモリからまとめて読み込むデータの、最小と最大の位置を算出する
				//--------------------------------------
				FileIOReadMemory fileIOReadMemory = null;

				try
				{
					IfdEntry[] ifdEntryBuf = new IfdEntry[uiEntryCount];
					for (int i = 0; i < uiEntryCount; i++)
					{
						ifdEntryBuf[i] = new IfdEntry();
					}

					// オフセット値の最小値、最大値を算出する
					m_ValOffsetStart = 0;
					m_ValOffsetEnd = 0;

					uint uiIfdIdx = 0;
					for (int i = 0; i < 12 * uiEntryCount; i += 12)
					{
						// uiSppaOffset is now the entry table start relative to the base, as
						// getIFDEntry expects; no skip flags are passed, so every entry header is
						// decoded in the first pass.
						ret = getIFDEntry(fileRead, byteOrderOffset, uiSppaOffset, uiKind, tmpBytes, i, ifdEntryBuf[uiIfdIdx], fileIOReadMemory);
						if (EmReturn.OK != ret)
						{
							return ret;
						}
						uiIfdIdx++;
					}

					//--------------------------------------
					// 「最小と最大の位置」間のデータをメモリにロードして、
					// データ処理をする
					//--------------------------------------

					//ファイルが読み込み専用になっていれば、ファイル中の「最小~最大の範囲」のデータを一度、まとめて読み込む
					byte[] valueBuf = new byte[System.Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
					// The span is loaded once for this block, as in the TIFF directory readers.
					ret = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd, null);
					if (EmReturn.OK != ret) {
						return ret;
					}


					uiIfdIdx = 0;
					for (int i = 0; i < 12 * uiEntryCount; i += 12)
					{
						// Here bSkip keeps only tags on the EnableSPPATagsSkip list, the opposite
						// of the exclusion lists used for the TIFF directories.
						if (bSkip && !((System.Collections.Generic.ICollection<uint>)TagIDConst.EnableSPPATagsSkip).Contains(ifdEntryBuf[uiIfdIdx].tagId))
						{
							uiIfdIdx++;
							continue;
						}

						// Both skip flags reach getValue as false, so only DecideSkip's count
						// limit and its tag 50740 rule apply.
						ret = getValue(fileRead, byteOrderOffset, uiSppaOffset, uiKind, tmpBytes, i, ifdEntryBuf[uiIfdIdx], fileIOReadMemory, valueBuf, false, false);
						if (EmReturn.OK != ret)
						{
							return ret;
						}
						fileInfo.addIfdEntry(ifdEntryBuf[uiIfdIdx]);
						uiIfdIdx++;
					}
				}
				finally
				{
					//作っていたら必ず、destory
					if (null != fileIOReadMemory)
					{
						fileIOReadMemory.Dispose();
						fileIOReadMemory = null;
					}
				}
				// このSPPAの終端Offsetを次IFDの記入先とする
				uiSppaOffset = this.getNextApd(fileRead, uiEntryCount, byteOrderOffset + uiSppaOffset - 4);
			}
			return ret;
		}

        // 単純にIFD前進だけやってます
        private uint getNextApd(FileIOReadWrite fR, uint entryCount, uint uiOffset) {
            // Returns the next-block offset stored right after an entry table; readSPPIFD uses it
            // relative to the base.
            uint ret = 0;

            // ブロックサイズは呼ばれる毎に変更となるのでここで定義
            // 引数は基準位置からのオフセット
            uiOffset += 12 * entryCount + 4;   // 4byteは　次APDテーブル開始　を指す
			fR.readValue(uiOffset, ref ret);

            return ret;
        }

		public EmReturn readDNGPrivateData(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
		{
			// Reads the directory held in the private-data tag, always as little endian; its entry
			// pointers are resolved against the tag's data position rather than the file base.
			EmReturn ret = EmReturn.OK;

            // 現在設定されているバイトオーダーはExif IFDとIFD0となっている
            // 1stIFD読み込みの時にバイトオーダー変更しない
            fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

            // DNGPrivateDataの取得
            IfdEntry ifdEntry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_DNGPRIVATEDATA);
			if (null == ifdEntry)
			{
				// A missing tag returns UNDEINED_TAG, unlike the other pointer readers, which
				// return OK.
				return EmReturn.UNDEINED_TAG;
			}

            // valueOffset is the absolute data position set when the tag was read.
            uint uiDngOffset = ifdEntry.valueOffset;
			// The 16-bit entry count sits 16 bytes into the data and the entries start 2 bytes
			// later, at 18; e.g. data at 5000 puts the count at 5016 and the first entry at 5018.
			uint uiApdOffset = uiDngOffset + 16;

			// IFDのエントリ数取得
			ushort us = 0;
			ret = fileRead.readValue(uiApdOffset, ref us);
			if (EmReturn.OK != ret) {
				return ret;
			}

            // IFDエントリ開始位置(基準位置からのオフセット)
            uint uiEntryBlockOffset = (uint)fileRead.getPresentPosition();

            // IFDブロック読み込み
            byte[] tmpBytes = new byte[us * 12];
			// The table is read straight after the count.
			ret = fileRead.readBytes(ref tmpBytes);
			if (EmReturn.OK != ret) {
				return ret;
			}

				//1度メモリからまとめて読み込むデータの、最小と最大の位置を算出する
				FileIOReadMemory	fileIOReadMemory = null;
				//DNG10EPではメモリ展開データ取得は実装しない

				try
				{
					IfdEntry[] ifdEntryBuf = new IfdEntry[us];
					for (int i = 0; i < us; i++)
					{
						ifdEntryBuf[i] = new IfdEntry();
					}

					// オフセット値の最小値、最大値を算出する
					m_ValOffsetStart = 0;
					m_ValOffsetEnd = 0;

					// 各エントリ情報取得
					uint	uiIfdEntryBufIdx = 0;
					// uiDngOffset as the base and 18 as the table offset make getIFDEntry compute
					// positions from the data start; the second entry's value field is at
					// 5000+18+12+8 = 5038 in the example above.
					uint	uiPlusForDngOffset = 18;
					for (int i = 0; i < 12 * us; i += 12){
						// Tag kind 0x00300000 keeps these ids apart from every other directory
						// read here.
						ret = getIFDEntry(fileRead, uiDngOffset, uiPlusForDngOffset, 0x00300000, tmpBytes, i, ifdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory);
						if (EmReturn.OK != ret){
							return ret;
						}
						uiIfdEntryBufIdx++;
					}

				//--------------------------------------
				// 「最小と最大の位置」間のデータをメモリにロードして、
				// データ処理をする
				//--------------------------------------

				//ファイルが読み込み専用になっていれば、ファイル中の「最小~最大の範囲」のデータを一度、まとめて読み込む
				byte[] valueBuf = new byte[System.Math.Max(m_ValOffsetEnd - m_ValOffsetStart, 0)];
				// The span is loaded once before values are decoded.
				ret = ReadMemoryOrFile(valueBuf, fileRead, fileIOReadMemory, m_ValOffsetStart, m_ValOffsetEnd, null);
				if (EmReturn.OK != ret) {
					return ret;
				}

				uiIfdEntryBufIdx = 0;
				for (int i = 0; i < 12 * us; i += 12)
				{
					// With bSkip only tags on EnablePrivateDataTagsSkip are decoded.
					if (bSkip && !((System.Collections.Generic.ICollection<uint>)TagIDConst.EnablePrivateDataTagsSkip).Contains(ifdEntryBuf[uiIfdEntryBufIdx].tagId))
					{
						uiIfdEntryBufIdx++;
						continue;
					}

					ret = getValue(fileRead, uiDngOffset, uiPlusForDngOffset, 0x00300000, tmpBytes, i, ifdEntryBuf[uiIfdEntryBufIdx], fileIOReadMemory, valueBuf, false, false);
					if (EmReturn.OK != ret)
					{
						return ret;
					}
					// Entries go into fileInfo.IfdInfo, like IFD0 entries.
					imageFileInfo.IfdInfo.addEntry(ifdEntryBuf[uiIfdEntryBufIdx]);
					uiIfdEntryBufIdx++;
				}//for
				}
				finally
				{
					//作っていたら必ず、destory
					if (null != fileIOReadMemory)
					{
						fileIOReadMemory.Dispose();
						fileIOReadMemory = null;
					}
				}
			return ret;
		}

		/// <summary>
		/// Process6 New CIE 系 拡張プロファイル取り扱い
		/// Process6 Cinema 系 拡張プロファイル取り扱い
		/// </summary>
		public EmReturn readExtraCameraProfile(FileIOReadWrite fileRead, ImageFileInfo imageFileInfo, bool bSkip)
		{
			// Reads the profile directories, little endian, whose positions are the values of the
			// extra-camera-profile tag; a missing tag returns OK.
			EmReturn ret = EmReturn.OK;

			// dng10 Intel
			fileRead.byteOrder = EmByteOrder.LITTLE_ENDIAN;

			// ExtraCameraProfileの取得
			IfdEntry ifdEntry = imageFileInfo.IfdInfo.findIfdEntry(EmTagID.TAG_EXTRACAMERAPROFILE);
			if (null == ifdEntry)
			{
				return EmReturn.OK;
			}

			//IFDの種類。Count7、Offset7であることが要求される。仕様通りで決打ちで配列を作る
			EmTagKind[] emTagKindArray = new EmTagKind[]
			{
				EmTagKind.TAG_KIND_Oth_EXTCAMERA0
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA1
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA2
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA3
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA4
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA5
				,	EmTagKind.TAG_KIND_Oth_EXTCAMERA6
			};

			//ifdEntry に内包するはずの個数と、予期している長さが合っていなければ処理不正
			if (ifdEntry.Value.Count != emTagKindArray.Length)
			{
				// The tag must hold exactly as many offsets as there are tag kinds, seven; any
				// other count returns TAG_TYPE_UNMATCH.
				return EmReturn.TAG_TYPE_UNMATCH;
			}

			//0から数えていって、emTagKindArrayで指定した種類のIFDを読む
			int iIdx = 0;
			foreach (uint uiExtraApdOffset in ifdEntry.Value)
			{
				// Each profile offset becomes the base for its directory, and the entry count is
				// read 8 bytes after it; e.g. a profile at 9000 has its count at 9008 and its
				// inner pointers are added to 9000.
				uint	uiExtraApdOffset_inner = uiExtraApdOffset + 8;
				// bNotOverWriteRAW keeps its default false; the trailer offset written back into
				// uiExtraApdOffset_inner is not followed.
				ret = read0thIFD(fileRead, imageFileInfo, uiExtraApdOffset, (uint)emTagKindArray[iIdx], ref uiExtraApdOffset_inner, bSkip);
				if (EmReturn.OK != ret)
				{
					return ret;
				}
				iIdx++;
			}
			return ret;
		}


		/// <summary>
		/// dng等、そもそもファイルが読み込み専用のものに対して、
		/// データをまとめてロードしてメモリ上で参照したほうがたくさんアクセスがある時は処理速度向上のため、
		/// メモリ上にファイルを一度ロードしてそこから値を取り出すための処理をするクラスを作る
		/// </summary>
		/// <param name="fileRead">ファイルのライター</param>
		/// <param name="fileInfo">ファイル情報</param>
		/// <returns>作成したオブジェクト 対象外または失敗時はnull</returns>
		private FileIOReadMemory ifNeeddFileIOReadMemory(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
		{
			// Creates a memory reader only for file types that
			// FileIOReadMemory.isSupportedFileType accepts; null means an unsupported type or
			// failed initialisation, and ReadMemoryOrFile then reads from the file.
			FileIOReadMemory	retObj = null;
			//ファイルの種類が当てはまれば、メモリ上読み込み専用に初期化
			if (FileIOReadMemory.isSupportedFileType(fileInfo.FileType))
			{
				retObj = new FileIOReadMemory();
				if (EmReturn.OK != retObj.InitMemoryReadFileData(fileRead))
				{
					return null;
				}
			}
			return retObj;
		}

		/// <summary>
		/// この場合はSetByteがかかっている場合の処理
		/// </summary>
		private FileIOReadMemory ifNeeddFileIOReadMemorySetByte(FileIOReadWrite fileRead, ImageFileInfo fileInfo, uint SetByte)
		{
			// Same as ifNeeddFileIOReadMemory but initialises through
			// InitMemoryReadFileDataSetByte with the SetByte value.
			FileIOReadMemory retObj = null;

			//ファイルの種類が当てはまれば、メモリ上読み込み専用に初期化
			if (FileIOReadMemory.isSupportedFileType(fileInfo.FileType))
			{
				retObj = new FileIOReadMemory();
				if (EmReturn.OK != retObj.InitMemoryReadFileDataSetByte(fileRead, SetByte))
				{
					return null;
				}
			}

			return retObj;
		}

    }
}
