/*
 * Rewrites an X3F-style file with a new preview image. The source is read through one
 * FileIOReadWrite while a copy is written through another to FileName plus ".tmp", and that copy
 * replaces the original only when every step returns OK. writeX3fThumbnailMain reads the directory
 * and picks a layout from the first image entry. It copies the header and the sections ahead of
 * the preview, writes a 28-byte section header with the buffer built by makeThumbnail (preview
 * JPEG, two TIFF-style IFDs, small JPEG), and appends the directory last. The helpers share the
 * DirectorySection and rewrite its entries' Offset and Length as they place sections, which is why
 * outDirectory must run after all of them.
 */
using Dortanex.PhotoPro.Common;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
	/// <summary>
	/// Writes thumbnail data into X3I files.
	/// </summary>
	public class FileIOSaveX3iFile : FileIOSaveX3fFile
	{
		/// <summary>
		/// write thumbnail to x3f
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="color"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		public EmReturn writeX3fThumbnail(ImageFileInfo fileInfo, EmColor color, SKImage image)
		{
			EmReturn emReturn = EmReturn.OK;
			int iCnt = 0;

			// Makes up to three attempts, with a 2-second pause after each failed one, the last
			// included. On success the break leaves iCnt below 3. If all three fail, the loop ends
			// with iCnt at 3 and an IOException is thrown instead of returning NG.
			for (iCnt = 0; iCnt < 3; iCnt++)
			{
				emReturn = writeX3fThumbnailMain(fileInfo, color, image);
				if (emReturn == EmReturn.OK)
				{
					break;
				}

				Thread.Sleep(2000);
			}
			if (iCnt == 3)
			{
				throw new System.IO.IOException();
			}

			return emReturn;
		}

		/// <summary>
		/// write thumbnail to x3f
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="color"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		public EmReturn writeX3fThumbnailMain(ImageFileInfo fileInfo, EmColor color, SKImage image)
		{
			// Each stage stores its status in emReturn and jumps to end on failure. The directory
			// is written and the temp file swapped in only while emReturn is still OK. Exceptions
			// become NG, and the finally block closes both files and removes any temp file left
			// behind.
			EmReturn emReturn = EmReturn.OK;
			// Set file name.
			string tmpFileName = fileInfo.FileName + ".tmp";
			// Handle file.
			FileIOReadWrite fileWrite = new FileIOReadWrite();
			FileIOReadWrite fileRead = new FileIOReadWrite();
			try
			{
				// Both handles use the byte order recorded for this file, so values read from the
				// source and values written to the copy share one layout.
				fileRead.byteOrder = fileInfo.x3fByteOrder;
				emReturn = fileRead.openRead(fileInfo.FileName);

				fileWrite.byteOrder = fileInfo.x3fByteOrder;
				DortanexPhotoProUtility.Log("before openWrite");
				emReturn = fileWrite.openWrite(tmpFileName);

				// Read directory.
				DirectorySection directorySection = new DirectorySection();
				FileIODirectorySection fileIo_DirectorySection = new FileIODirectorySection();
				// Fills directorySection with the entry list; every helper below reads these
				// entries and rewrites them in place.
				emReturn = fileIo_DirectorySection.readX3IDirectorySection(fileRead, directorySection);

				// Get color thumbnail DirctoryEntry
				DirectorySectionEntry entry = this.getColorEntry(directorySection);

				// Create Thumbnail Buffer
				byte[] thumbnailBuf;
				int width = 0;
				int height = 0;

				// There are three layouts: no image entry at all, a format-26 first image with
				// colour output, and every other case. Each writes header bytes, the new preview
				// section and any carried-over sections, and leaves the directory ready for
				// outDirectory.
				if (entry == null)
				{
					// Move file's tail.
					uint oldOffset = fileRead.getFileSize();
					// The last 4 bytes of the file hold the directory's start offset, the same
					// value outDirectory writes at the end. Everything before that offset is
					// section data, so the new section takes the old directory's place.
					uint directoryoffset = 0;
					emReturn = fileRead.readValue(oldOffset - 4, ref directoryoffset);
					if (emReturn != EmReturn.OK)
					{
						goto end;
					}

					// Add entry data.
					DirectorySectionEntry newEntry = new DirectorySectionEntry();
					newEntry.Offset = directoryoffset;
					// 28 is only a placeholder; outThumbnail_firstV4 later sets Length to the
					// buffer size plus padding plus its 28-byte header.
					newEntry.Length = 28;
					newEntry.Type = "IMA2";
					directorySection.entry.Add(newEntry);
					directorySection.EntriesNumber++;

					// The entry was just appended, so its index is the new count minus one; with 3
					// old entries it is 3.
					int entryIdx = (int)directorySection.EntriesNumber - 1;

					// create thumbnail buffer
					int thumWidth = 1440;
					int thumHeight = 960;
					int thumbSize = 0;

					if (thumWidth > thumHeight)
					{
						thumbSize = thumWidth;
					}
					else
					{
						thumbSize = thumHeight;
					}

					int resizeWidth = 0;
					int resizeHeight = 0;

					// makeThumbnail returns the fitted size through resizeWidth and resizeHeight,
					// which the section header must carry. copyHeaderBlock then copies the source
					// up to the old directory offset, so the new section starts where the
					// directory was.
					thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, thumbSize, ref resizeWidth, ref resizeHeight);

					// copyHeaderBlock
					emReturn = copyHeaderBlock(fileInfo, fileRead, fileWrite, newEntry.Offset, color);
					if (emReturn != EmReturn.OK)
					{
						goto end;
					}

					emReturn = outThumbnail_firstV4(directorySection, entryIdx, fileRead, fileWrite, thumbnailBuf, resizeWidth, resizeHeight, color);
				}
				else
				{
					// Bytes 12 to 15 of a section header hold the image data type, matching the
					// layout outThumbnail_firstV4 writes: 4-byte id, version, a word, type, width,
					// height, data length.
					emReturn = fileRead.seek(entry.Offset + 12);
					if (emReturn != EmReturn.OK)
					{
						goto end;
					}

					int iFormat = 0;
					fileRead.readValue(ref iFormat);

					// Colour output over a monochrome thumbnail (format 26) takes a separate path, in
					// which a new section is put in front of the existing first image.
					if ((iFormat == 26) && (color == EmColor.COLOR))
					{
						// copyHeaderBlock
						emReturn = copyHeaderBlock(fileInfo, fileRead, fileWrite, entry.Offset, color);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						// add entry
						DirectorySectionEntry newEntry = new DirectorySectionEntry();
						// With colour output copyHeaderBlock takes its plain branch and copies
						// exactly entry.Offset bytes from the start, so the new section begins at
						// the old image's offset.
						newEntry.Offset = entry.Offset;
						newEntry.Length = 28;
						newEntry.Type = "IMA2";
						// The index is taken before the count grows, so the new entry goes in at
						// old count minus one and the entry previously there moves to entryIdx +
						// 1.
						int entryIdx = (int)directorySection.EntriesNumber - 1;
						directorySection.entry.Insert(entryIdx, newEntry);
						directorySection.EntriesNumber++;

						// create thumbnail buffer
						int thumWidth = 1440;
						int thumHeight = 960;
						int thumbSize;

						if (thumWidth > thumHeight)
						{
							thumbSize = thumWidth;
						}
						else
						{
							thumbSize = thumHeight;
						}

						int resizeWidth = 0;
						int resizeHeight = 0;

						thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, thumbSize, ref resizeWidth, ref resizeHeight);

						width = resizeWidth;
						height = resizeHeight;

						// outThumbnail
						emReturn = outThumbnail_firstV4(directorySection, entryIdx, fileRead, fileWrite, thumbnailBuf, width, height, color);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						// copySection writes the old image section after the new one and returns
						// its new offset in tmpEntry; the displaced entry, now at entryIdx + 1,
						// takes that offset.
						DirectorySectionEntry tmpEntry = new DirectorySectionEntry();

						// copy Section
						emReturn = copySection(fileRead, fileWrite, entry, tmpEntry, false);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						directorySection.entry[entryIdx + 1].Offset = tmpEntry.Offset;
					}
					else
					{
						// copy image size
						emReturn = fileRead.seek(entry.Offset + 16);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						emReturn = fileRead.readValue(ref width);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						emReturn = fileRead.readValue(ref height);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						int thumWidth = 1440;
						int thumHeight = 960;
						int thumbSize;

						if (thumWidth > thumHeight)
						{
							thumbSize = thumWidth;
						}
						else
						{
							thumbSize = thumHeight;
						}

						int resizeWidth = 0;
						int resizeHeight = 0;

						// create thumbnail buffer
						thumbnailBuf = this.makeThumbnail(fileInfo, image, image.Width, image.Height, thumbSize, ref resizeWidth, ref resizeHeight);

						// version and version2 bracket copyHeaderBlock, which can raise
						// FileHeader.version when it converts the header; the log records any
						// change.
						uint version = fileInfo.FileHeader.version;

						// copyHeaderBlock
						emReturn = copyHeaderBlock(fileInfo, fileRead, fileWrite, directorySection.entry[0].Offset, color);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						uint version2 = fileInfo.FileHeader.version;

						DortanexPhotoProUtility.Log("version changed from:" + version.ToString() + " to:" + version2.ToString());

						// data update exists
						bool isUpdated = false;

						// get offset of 2nd IMA2/IMAG
						uint offsetIMA2 = entry.Offset;

						// The read position is saved and restored around this peek at offset + 12,
						// so later sequential reads from fileRead are not disturbed.
						long presentPosition = fileRead.getPresentPosition();
						fileRead.seek(offsetIMA2 + 12);

						byte[] tmpBuf = new byte[4];
						fileRead.readBytes(ref tmpBuf);

						fileRead.seek(presentPosition);

						int format = BitConverter.ToInt32(tmpBuf, 0);

						// countIma2 counts IMA2 and IMAG entries before any entry is added below;
						// outThumbnai uses it to decide where its header comes from.
						int countIma2 = directorySection.countIma2();

						// A monochrome file that has only one image section gets a second, empty
						// entry with the same type. It is placed right after the first, so
						// outThumbnai has a slot to fill.
						if ((color == EmColor.MONOCHROME) && (countIma2 == 1))
						{
							if ((format == (int)EmImageData.X3FV4Linear) || (format == (int)EmImageData.X3FV2FFCBJpeg))
							{
								// add entry
								DirectorySectionEntry newEntry = new DirectorySectionEntry();
								// The offset is provisional and is reset after copyDataBlock;
								// Length 0 stays until outThumbnai sets the real length.
								newEntry.Offset = entry.Offset + entry.Length;
								newEntry.Length = 0;
								newEntry.Type = entry.Type;
								directorySection.entry.Add(newEntry);
								directorySection.EntriesNumber++;
							}
						}

						// copyDataBlock overwrites entryIdx with the slot it picks. For colour
						// output that slot is the first image, whose section the preview replaces.
						int entryIdx = (int)directorySection.EntriesNumber - 1;

						// copy data
						emReturn = copyDataBlock(directorySection, fileRead, fileWrite, color, fileInfo, ref entryIdx, isUpdated);
						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						// Places the last entry right after the entry before it in the output,
						// using the offsets copyDataBlock has just updated. For example, a
						// previous entry at 1000 with length 500 puts the last one at 1500.
						// outThumbnai's monochrome path seeks to this offset before writing.
						directorySection.entry[(int)directorySection.EntriesNumber - 1].Offset = directorySection.entry[(int)directorySection.EntriesNumber - 2].Offset + directorySection.entry[(int)directorySection.EntriesNumber - 2].Length;

						// out Thumbnai
						emReturn = outThumbnai(directorySection, entryIdx, fileRead, fileWrite, thumbnailBuf, resizeWidth, resizeHeight, color, countIma2, isUpdated, offsetIMA2);

						if (emReturn != EmReturn.OK)
						{
							goto end;
						}

						// Only colour output carries the second image section (the monochrome
						// thumbnail) over after the preview.
						if (color == EmColor.COLOR)
						{
							emReturn = outMonoThumbnai(directorySection, fileRead, fileWrite);
							if (emReturn != EmReturn.OK)
							{
								goto end;
							}
						}
					}
				}

			end:
				// directory
				if (emReturn == EmReturn.OK)
				{
					// The directory goes last, after every section, since it records their final
					// offsets and lengths.
					emReturn = outDirectory(directorySection, fileWrite);

					if (emReturn == EmReturn.OK)
					{
						// Both handles are closed before changeTempToBase replaces FileName with
						// the temp file; the finally block closes them again.
						fileRead.close();
						fileWrite.close();
						Dortanex.PhotoPro.Common.DortanexPhotoProUtility.Log("after close");

						if (!DortanexPhotoProUtility.changeTempToBase(tmpFileName, fileInfo.FileName))
						{
							emReturn = EmReturn.NG;
						}
					}
				}
			}
			catch (Exception e)
			{
				DortanexPhotoProUtility.Log("--Exception--:" + e.Message);
				emReturn = EmReturn.NG;
			}
			finally
			{
				// Runs on every path, failures and exceptions included; a temp file still present
				// is deleted here.
				fileRead.close();
				fileWrite.close();
				if (File.Exists(tmpFileName))
				{
					File.Delete(tmpFileName);
				}
			}
			return emReturn;
		}

		/// <summary>
		/// get color thumbnail DirctoryEntry
		/// </summary>
		/// <param name="directory"></param>
		private DirectorySectionEntry getColorEntry(DirectorySection directory)
		{
			// Returns the first entry typed IMA2 or IMAG, or null when the directory has none; the
			// counter stops the search at the first match.
			int imageCnt = 0;
			for (int i = 0; i < directory.entry.Count; i++)
			{
				if (directory.entry[i].Type == "IMA2" || directory.entry[i].Type == "IMAG")
				{
					imageCnt++;

					if (imageCnt == 1)
					{
						return directory.entry[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// makeThumbnail
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="image"></param>
		/// <param name="imageWidth"></param>
		/// <param name="imageHeight"></param>
		/// <param name="maxSize"></param>
		/// <param name="resizeWidth"></param>
		/// <param name="resizeHeight"></param>
		/// <returns></returns>
		private byte[] makeThumbnail(ImageFileInfo fileInfo, SKImage image, int imageWidth, int imageHeight,
						 int maxSize, ref int resizeWidth, ref int resizeHeight)
		{
			// Builds the preview payload in this order: full-size JPEG, 0th IFD, 1st IFD, small
			// JPEG. Every IFD offset counts from 8 bytes before the buffer, so a buffer position
			// is its offset minus ifd0thOffset.
			Dortanex.PhotoPro.Common.DortanexPhotoProUtility.Log("base thumbnailSize with AspectRatio width:" + imageWidth.ToString() + " height:" + imageHeight.ToString());

			// Derives resizeWidth and resizeHeight from maxSize and the source size; every later
			// step uses only that derived size.
			FileIOUtility.calculationThumbnailImageRatio(maxSize, imageWidth, imageHeight, ref resizeWidth, ref resizeHeight, true);

			// calculate thumbnail size
			uint ifd0thOffset = 8;
			uint off0thDataStart = 0;
			uint off0thDataEnd = 0;
			uint off1thtDataStart = 0;
			uint off1thtDataEnd = 0;
			uint offThumbnailwStart = 0;

			Ifd ifd0th = new();
			Ifd ifd1th = new();
			this.makeIfd0th(fileInfo, ifd0th, (ushort)resizeWidth, (ushort)resizeHeight);

			// squareThumbnailSize
			ushort squareThumbnailSize = 160;
			ushort jpeg1thWidth = 160;
			ushort jpeg1thHeight = 120;

			// The small image keeps the preview's aspect ratio with its longer side at 160. For
			// 1440 x 960 it is 160 x 106 (106.67 truncated); for 960 x 1440 it is 106 x 160.
			if (resizeWidth < resizeHeight)
			{
				jpeg1thHeight = squareThumbnailSize;
				jpeg1thWidth = (ushort)((float)jpeg1thHeight * (float)resizeWidth / (float)resizeHeight);
			}
			else
			{
				jpeg1thHeight = (ushort)((float)squareThumbnailSize * (float)resizeHeight / (float)resizeWidth);
			}

			this.makeIfd1th(fileInfo, ifd1th, jpeg1thWidth, jpeg1thHeight);

			// get file buffer
			SKImage tnImage = null;
			// tnImage is the preview at resizeWidth x resizeHeight. It is encoded as JPEG at
			// quality 100, shrunk again for the small JPEG, and disposed at the end.
			FileIOUtility.resizeImage(image, resizeWidth, resizeHeight, ref tnImage);

			if (fileInfo.SaveJpgTiff)
			{
				FileIOUtility.RGBX2BGR(ref tnImage);
			}

			byte[] buf0th = SKBitmap.FromImage(tnImage).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();

			// The 0th IFD follows the full-size JPEG and takes 12 bytes per entry, plus a 2-byte
			// entry count and a 4-byte next-IFD link. With a 10000-byte JPEG and 12 entries,
			// off0thDataEnd is 10008 and off0thDataStart is 10158 before chgValueOffset.
			off0thDataEnd = ifd0thOffset + (uint)buf0th.Length;
			off0thDataStart = (uint)(off0thDataEnd + ifd0th.Count * 12 + 2 + 4);

			// change Ifd value
			this.chgValueOffset(ifd0th, ref off0thDataStart);
			DortanexPhotoProUtility.Log("chgValueOffset complete off0thDataEnd:" + off0thDataStart.ToString());

			// chgValueOffset has advanced off0thDataStart by reference. The result is where the
			// 1st IFD begins, and its distance from off0thDataEnd is the space reserved for the
			// 0th IFD.
			off1thtDataStart = off0thDataStart;
			// The 1st IFD needs ifd1th.Count * 12 + 6 bytes. chgValueOffset then moves
			// off1thtDataEnd on, and the small JPEG starts at the result.
			off1thtDataEnd = off0thDataStart + (uint)(ifd1th.Count * 12 + 2 + 4);

			DortanexPhotoProUtility.Log("*** Save JPEG **** before chgValueOffset off1thtDataEnd:" + off1thtDataEnd.ToString());

			this.chgValueOffset(ifd1th, ref off1thtDataEnd);
			DortanexPhotoProUtility.Log("*** Save JPEG **** after chgValueOffset off1thtDataEnd:" + off1thtDataEnd.ToString());

			// get 0th image buffer
			// The 1st-IFD image is jpeg1thWidth x jpeg1thHeight, as that IFD declares.
			SKImage jpeg1thImage = FileIOUtility.ImageResize(tnImage, jpeg1thWidth, jpeg1thHeight);
			byte[] jpegBuf = SKBitmap.FromImage(jpeg1thImage).Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
			jpeg1thImage.Dispose();

			uint tmpSize = 0;
			// The small JPEG's recorded length is rounded up to a multiple of FOUR_ALIGNMENT. The
			// buffer reserves tmpSize bytes, so the rounding bytes stay zero.
			if ((jpegBuf.Length % FileIOConstant.FOUR_ALIGNMENT) > 0)
			{
				tmpSize = (uint)((jpegBuf.Length / FileIOConstant.FOUR_ALIGNMENT) * FileIOConstant.FOUR_ALIGNMENT + FileIOConstant.FOUR_ALIGNMENT);
			}
			else
			{
				tmpSize = (uint)jpegBuf.Length;
			}

			offThumbnailwStart = off1thtDataEnd;

			// The 0th IFD is pointed at the small JPEG and at the full-size JPEG strip, which
			// starts at offset ifd0thOffset and spans buf0th.Length bytes.
			ifd0th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT, offThumbnailwStart);
			DortanexPhotoProUtility.Log("*** Save JPEG *** offThumbnailwStart:" + offThumbnailwStart.ToString());

			ifd0th.setTagValue(EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH, tmpSize);
			DortanexPhotoProUtility.Log("*** Save JPEG *** thumbnailLen:" + tmpSize.ToString());

			ifd0th.setTagValue(EmTagID.TAG_STRIPOFFSETS, ifd0thOffset);
			ifd0th.setTagValue(EmTagID.TAG_STRIPBYTECOUNTS, (uint)buf0th.Length);

			// copy file
			byte[] outBuffer = new byte[ifd0thOffset + buf0th.Length + tmpSize + (off1thtDataEnd - off1thtDataStart) + (off0thDataStart - off0thDataEnd)];
			// Offsets count from 8 bytes before the buffer: the first JPEG starts the section data,
			// where the readers decode it, at strip offset ifd0thOffset.
			int count = 0;

			// The full-size JPEG sits at buffer position 0, which is offset 8.
			buf0th.CopyTo(outBuffer, count);
			count += buf0th.Length;

			buf0th = null;
			byte[] ifdBuff0th = new byte[ifd0th.Count * 12 + 2 + 4];
			this.chgIFDtoArray(ifd0th, ref ifdBuff0th);
			// The last 4 bytes of each IFD are its next-IFD link: the 0th IFD points at the 1st,
			// and the 1st ends the chain with 0.
			BitConverter.GetBytes(off1thtDataStart).CopyTo(ifdBuff0th, ifdBuff0th.Length - 4);
			ifdBuff0th.CopyTo(outBuffer, count);
			// The cursor jumps to the 1st IFD's offset minus 8. ifdBuff0th holds only Count * 12 +
			// 6 bytes, so any space chgValueOffset reserved beyond it stays zero.
			count = (int)(off1thtDataStart - ifd0thOffset);

			ifdBuff0th = null;
			byte[] ifdBuff1th = new byte[ifd1th.Count * 12 + 2 + 4];
			this.chgIFDtoArray(ifd1th, ref ifdBuff1th);
			BitConverter.GetBytes((uint)0).CopyTo(ifdBuff1th, ifdBuff1th.Length - 4);
			ifdBuff1th.CopyTo(outBuffer, count);
			// Same jump for the small JPEG: its recorded offset minus 8 gives its buffer position.
			count = (int)(offThumbnailwStart - ifd0thOffset);

			ifdBuff1th = null;

			jpegBuf.CopyTo(outBuffer, count);
			count += jpegBuf.Length;

			tnImage.Dispose();
			tnImage = null;

			return outBuffer;
		}

		/// <summary>
		/// thumbnailCallback
		/// </summary>
		/// <returns></returns>
		public bool thumbnailCallback()
		{
			// Always reports false.
			return false;
		}

		/// <summary>
		/// copyHeaderBlock
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="offsetIMA2"></param>
		private EmReturn copyHeaderBlock(ImageFileInfo fileInfo, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, uint offsetIMA2, EmColor color)
		{
			EmReturn result = EmReturn.OK;

			// non upgrade
			string tmpString = null;
			// Only a file whose version is 0x00030000 or below, with sensor id F20 and monochrome
			// output, has its header rewritten by upHeader and upExtendedHeader. Every other file
			// gets bytes 0 to offsetIMA2 copied unchanged, which leaves the write position at
			// offsetIMA2.
			fileInfo.getTagValue(EmTagID.TAG_PROP_SENSORID, ref tmpString);

			if ((fileInfo.version <= 0x00030000) && (tmpString == "F20") && (color == EmColor.MONOCHROME))
			{
				result = upHeader(fileRead, fileWrite);
				result = upExtendedHeader(fileRead, fileWrite, fileInfo);
			}
			else
			{
				result = fileRead.seek(0);
				FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)offsetIMA2);
			}
			return result;
		}

		/// <summary>
		/// update header strings
		/// </summary>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <returns></returns>
		private EmReturn upHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
		{
			// Copies the first 40 bytes of the source and replaces bytes 4 to 7 with fixed values.
			// The read position is left at 40 for upExtendedHeader.
			byte[] buf = new byte[40];
			fileRead.seek(0);
			fileRead.readBytes(ref buf);
			buf[4] = 1; buf[5] = 0; buf[6] = 3; buf[7] = 0;
			return fileWrite.writeBytes(buf);
		}

		/// <summary>
		/// upExtendedHeader
		/// </summary>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="fileInfo"></param>
		private EmReturn upExtendedHeader(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, ImageFileInfo fileInfo)
		{
			EmReturn emReturn = EmReturn.OK;

			// read/write
			byte[] bufl32 = new byte[32];
			byte[] bufp0_32 = new byte[32];

			// init
			for (int i = 0; i < 32; i++)
			{
				bufl32[i] = 0;
				bufp0_32[i] = 0;
			}

			byte[] bufl32_2 = new byte[32];

			byte[] bufl128 = new byte[128];

			byte[] bufl64 = new byte[64];

			byte[] bufl256 = new byte[256];

			// Continues from where upHeader left the read position. Versions 0x00020001 and
			// 0x00020002 copy 32 bytes, then add 32 zero bytes. They copy 32 more and add 32
			// zeros, then copy 128 and add 128 zeros. 0x00020003 copies three 32-byte blocks with
			// 32 zeros after the third, then does the same 128-byte pair. 0x00030000 copies 384
			// bytes unchanged, and any other version writes nothing here.
			switch (fileInfo.FileHeader.version)
			{
				case 0x00020001:
				case 0x00020002:
					{
						fileRead.readBytes(ref bufl32);
						fileWrite.writeBytes(bufl32);
						fileWrite.writeBytes(bufp0_32);
						fileRead.readBytes(ref bufl32_2);
						fileWrite.writeBytes(bufl32_2);

						// 32->96
						for (int i = 0; i < 32; i++) { bufl32_2[i] = 0; }
						fileWrite.writeBytes(bufl32_2);

						fileRead.readBytes(ref bufl128);
						fileWrite.writeBytes(bufl128);

						// 128->384
						for (int i = 0; i < 128; i++) { bufl128[i] = 0; }
						fileWrite.writeBytes(bufl128);
					}
					break;
				case 0x00020003:
					{
						fileRead.readBytes(ref bufl32);
						fileWrite.writeBytes(bufl32);
						fileRead.readBytes(ref bufp0_32);
						fileWrite.writeBytes(bufp0_32);
						fileRead.readBytes(ref bufl32_2);
						fileWrite.writeBytes(bufl32_2);

						// 32->96
						for (int i = 0; i < 32; i++) { bufl32_2[i] = 0; }
						fileWrite.writeBytes(bufl32_2);

						fileRead.readBytes(ref bufl128);
						fileWrite.writeBytes(bufl128);

						// 128->384
						for (int i = 0; i < 128; i++) { bufl128[i] = 0; }
						fileWrite.writeBytes(bufl128);
					}
					break;
				case 0x00030000:
					{
						fileRead.readBytes(ref bufl32);
						fileWrite.writeBytes(bufl32);
						fileRead.readBytes(ref bufp0_32);
						fileWrite.writeBytes(bufp0_32);
						fileRead.readBytes(ref bufl64);
						fileWrite.writeBytes(bufl64);
						fileRead.readBytes(ref bufl256);
						fileWrite.writeBytes(bufl256);
					}
					break;
			}

			// version upgrade
			if (fileInfo.FileHeader.version < 0x00030001)
			{
				Dortanex.PhotoPro.Common.DortanexPhotoProUtility.Log("-*/*-*/*- convert from:" + fileInfo.FileHeader.version.ToString() + " to:0x00030000");

				/* Older versions are raised to 0x00030001, which supports IMAG/IMA2 entries. */
				fileInfo.FileHeader.version = 0x00030001;
			}

			return emReturn;
		}

		/// <summary>
		/// copyDataBlock
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="color"></param>
		/// <param name="fileInfo"></param>
		/// <param name="entryIdx"></param>
		/// <param name="isUpdated"></param>
		private EmReturn copyDataBlock(DirectorySection directory, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, EmColor color, ImageFileInfo fileInfo,
				   ref int entryIdx, bool isUpdated)
		{
			EmReturn emReturn = EmReturn.OK;

			// Picks copyEnd, the number of leading entries copied unchanged, and entryIdx, the
			// slot the preview goes into. Colour output stops at the first image entry. For
			// monochrome output, a first image of type X3FV4Jpeg is replaced and one of type
			// X3FV4Linear is kept, with the slot after it used. Any other first type moves on to
			// the second image entry. With no image entry nothing is copied and entryIdx keeps the
			// caller's value.
			int copyEnd = 0;
			int iIMA2Count = 0;

			for (int i = 0; i < directory.entry.Count; i++)
			{
				if (directory.entry[i].Type == "IMA2" || directory.entry[i].Type == "IMAG")
				{
					iIMA2Count++;

					if (color == EmColor.COLOR)
					{
						if (iIMA2Count == 1)
						{
							copyEnd = i;
							entryIdx = i;
							break;
						}
					}
					else
					{
						if (iIMA2Count == 1)
						{
							// check input data
							uint OffsetIMA2 = directory.entry[i].Offset;
							long presentPosition = fileRead.getPresentPosition();
							fileRead.seek(OffsetIMA2 + 12);

							byte[] tmpBuf = new byte[4];
							fileRead.readBytes(ref tmpBuf);

							fileRead.seek(presentPosition);

							int format = BitConverter.ToInt32(tmpBuf, 0);
							if (format == (int)EmImageData.X3FV4Jpeg)
							{
								copyEnd = i;
								entryIdx = i;
								break;
							}
							else if (format == (int)EmImageData.X3FV4Linear)
							{
								copyEnd = i + 1;
								entryIdx = i + 1;
								break;
							}
						}
						else if (iIMA2Count == 2)
						{
							copyEnd = i;
							entryIdx = i;
							break;
						}
					}
				}
			}

			// Each copied section lands at the current write position, and its entry's Offset is
			// updated so the directory points at the copy. A failed copy stops the loop and its
			// status is returned.
			for (int i = 0; i < copyEnd; i++)
			{
				DirectorySectionEntry entryOld = directory.entry[i];
				DirectorySectionEntry entryNew = new DirectorySectionEntry();
				emReturn = copySection(fileRead, fileWrite, entryOld, entryNew, isUpdated);
				if (emReturn != EmReturn.OK)
				{
					break;
				}
				entryOld.Offset = entryNew.Offset;
			}
			return emReturn;
		}

		/// <summary>
		/// copySection
		/// </summary>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="entryOld"></param>
		/// <param name="entryNew"></param>
		/// <param name="isUpdated"></param>
		private EmReturn copySection(FileIOReadWrite fileRead, FileIOReadWrite fileWrite, DirectorySectionEntry entryOld, DirectorySectionEntry entryNew,
				 bool isUpdated)
		{
			EmReturn emReturn = EmReturn.OK;

			// With isUpdated the copy starts 160 bytes before the entry's offset; every call in
			// this class passes false. The range is checked first, so a section running past the
			// end of the source returns NG before anything is written.
			long readStart = isUpdated ? (long)entryOld.Offset - 160 : (long)entryOld.Offset;
			if (!isRangeInFile(fileRead, readStart, entryOld.Length))
			{
				return EmReturn.NG;
			}

			entryNew.Offset = (uint)fileWrite.getPresentPosition();
			entryNew.Length = entryOld.Length;
			entryNew.Type = entryOld.Type;

			if (isUpdated)
			{
				fileRead.seek(entryOld.Offset - 160);
				FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
			}
			else
			{
				fileRead.seek(entryOld.Offset);
				FileIOUtility.smallByteCopyFromFileToFile(fileRead, fileWrite, (int)entryNew.Length);
			}

			return emReturn;
		}

		/// <summary>
		/// check that a section range lies within the source file
		/// </summary>
		private static bool isRangeInFile(FileIOReadWrite fileRead, long start, uint length)
		{
			// Rejects negative starts and lengths above int.MaxValue, since the copy takes an int
			// length. The sum is taken as ulong so it cannot overflow. A start of 100 with length
			// 50 fits a 150-byte file but not a 149-byte one.
			if (start < 0 || length > int.MaxValue)
			{
				return false;
			}
			return (ulong)start + length <= fileRead.getFileSize();
		}

		/// <summary>
		/// outThumbnai
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="entryIdx"></param>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="thumbnailBuf"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="color"></param>
		/// <param name="iIMA2Count"></param>
		/// <param name="isUpdated"></param>
		/// <param name="offset"></param>
		private EmReturn outThumbnai(DirectorySection directory, int entryIdx, FileIOReadWrite fileRead, FileIOReadWrite fileWrite, byte[] thumbnailBuf,
					 int width, int height, EmColor color, int iIMA2Count, bool isUpdated, uint offset)
		{
			// Colour output writes at the current position. It copies the first image's 16-byte
			// header from the source, then reads the type back from the copy so that X3FV2FFCBJpeg
			// can be rewritten as X3FV4Linear.
			EmReturn emReturn = EmReturn.OK;

			if (color == EmColor.COLOR)
			{
				// copy header
				fileRead.seek(offset);
				byte[] buf = new byte[16];
				fileRead.readBytes(ref buf);
				fileWrite.writeBytes(buf);

				// data type
				byte[] dataType = new byte[4];
				long nextPos = fileWrite.getPresentPosition();
				fileWrite.seek(nextPos - 4);
				fileWrite.readBytes(ref dataType);
				fileWrite.seek(nextPos);

				if (BitConverter.ToInt32(dataType, 0) == (int)EmImageData.X3FV2FFCBJpeg)
				{
					fileWrite.seek(nextPos - 4);
					dataType = BitConverter.GetBytes((int)EmImageData.X3FV4Linear);
					fileWrite.writeBytes(dataType);
				}

				fileWrite.writeValue(width);
				fileWrite.writeValue(height);

				fileWrite.writeValue(thumbnailBuf.Length);
				fileWrite.writeBytes(thumbnailBuf);

				// padding
				int outPos = (int)fileWrite.getPresentPosition();
				// Pads with zero bytes up to the next multiple of FOUR_ALIGNMENT. A position that
				// is already aligned gets none, because the subtraction then yields FOUR_ALIGNMENT
				// itself, which is reset to 0.
				int resAlignLen = 0;
				resAlignLen = FileIOConstant.FOUR_ALIGNMENT - outPos % FileIOConstant.FOUR_ALIGNMENT;
				if (resAlignLen == FileIOConstant.FOUR_ALIGNMENT)
				{
					resAlignLen = 0;
				}

				byte[] paddin1 = new byte[1];
				paddin1[0] = 0;

				for (int j = 0; j < resAlignLen; j++)
				{
					fileWrite.writeBytes(paddin1);
				}

				// Length covers the 28-byte header (16 copied bytes plus width, height and data
				// length), the data and the padding.
				directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + resAlignLen + 28);
			}
			else
			{
				byte[] buf = new byte[16];
				// Monochrome output takes its header from the source's first image when there is
				// one image entry, and otherwise from the section before the slot in the output.
				// It then writes at entry[entryIdx].Offset.
				if (iIMA2Count == 1)
				{
					uint OffsetIMA2 = offset;
					uint OffsetSEC = offset;

					// check input data
					fileRead.seek(OffsetIMA2 + 12);

					byte[] tmpBuf = new byte[4];
					fileRead.readBytes(ref tmpBuf);

					int format = BitConverter.ToInt32(tmpBuf, 0);
					// A source header of type X3FV4Linear or X3FV2FFCBJpeg is reused with its type
					// changed to X3FV4Jpeg; an X3FV4Jpeg header is copied as it is.
					if (format == (int)EmImageData.X3FV4Linear || format == (int)EmImageData.X3FV2FFCBJpeg)
					{
						fileRead.seek(OffsetIMA2);
						fileRead.readBytes(ref buf);

						BitConverter.GetBytes((int)EmImageData.X3FV4Jpeg).CopyTo(buf, 12);
					}
					else if (format == (int)EmImageData.X3FV4Jpeg)
					{
						fileRead.seek(OffsetSEC);
						fileRead.readBytes(ref buf);
					}
					else
					{
						// check input data
						fileRead.seek(OffsetSEC + 12);
						fileRead.readBytes(ref tmpBuf);

						int format10 = BitConverter.ToInt32(tmpBuf, 0);

						if (format10 == (int)EmImageData.X3FV4Linear || format10 == (int)EmImageData.X3FV2FFCBJpeg || format10 == (int)EmImageData.X3FV4Jpeg)
						{
							fileRead.seek(OffsetSEC);
							fileRead.readBytes(ref buf);
						}
					}
				}
				else
				{
					// The header is read back through the write handle from the section just
					// before the slot, and X3FV2FFCBJpeg is turned into X3FV4Jpeg here as well.
					fileWrite.seek(directory.entry[entryIdx - 1].Offset);
					fileWrite.readBytes(ref buf);

					int format = BitConverter.ToInt32(buf, 12);
					if (format == (int)EmImageData.X3FV2FFCBJpeg)
					{
						byte[] tmpBuf = BitConverter.GetBytes((int)EmImageData.X3FV4Jpeg);
						tmpBuf.CopyTo(buf, 12);
					}
				}

				// The slot's offset was set just before this call in writeX3fThumbnailMain.
				fileWrite.seek(directory.entry[entryIdx].Offset);
				fileWrite.writeBytes(buf);

				fileWrite.writeValue(width);
				fileWrite.writeValue(height);

				fileWrite.writeValue(thumbnailBuf.Length);
				fileWrite.writeBytes(thumbnailBuf);

				// padding
				int outPos = (int)fileWrite.getPresentPosition();

				int resAlignLen = FileIOConstant.FOUR_ALIGNMENT - outPos % FileIOConstant.FOUR_ALIGNMENT;
				if (resAlignLen == FileIOConstant.FOUR_ALIGNMENT)
				{
					resAlignLen = 0;
				}

				byte[] paddin1 = new byte[1];
				paddin1[0] = 0;

				for (int j = 0; j < resAlignLen; j++)
				{
					fileWrite.writeBytes(paddin1);
				}

				directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + resAlignLen + 28);
			}

			return emReturn;
		}

		/// <summary>
		/// outThumbnai
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="entryIdx"></param>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		/// <param name="thumbnailBuf"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="color"></param>
		private EmReturn outThumbnail_firstV4(DirectorySection directory, int entryIdx, FileIOReadWrite fileRead, FileIOReadWrite fileWrite,
						  byte[] thumbnailBuf, int width, int height, EmColor color)
		{
			// Writes a complete 28-byte section header itself instead of copying one: id, version
			// word, 2, data type, width, height and data length, each 4 bytes. The preview buffer
			// and padding follow at the current write position.
			EmReturn emReturn = EmReturn.OK;
			fileRead.seek(directory.entry[entryIdx].Offset);

			byte[] buf = new byte[4];
			string tmpStr = "SECi";

			buf = System.Text.Encoding.ASCII.GetBytes(tmpStr);
			fileWrite.writeBytes(buf);

			uint version = 0x00200000;
			fileWrite.writeValue(version);

			uint rawIMAGE = 2;
			fileWrite.writeValue(rawIMAGE);

			// TYPE
			uint type = (uint)EmImageData.X3FV4Linear;
			// Colour previews are typed X3FV4Linear and monochrome ones X3FV4Jpeg.
			if (color == EmColor.MONOCHROME)
			{
				type = (uint)EmImageData.X3FV4Jpeg;
			}

			fileWrite.writeValue(type);

			fileWrite.writeValue(width);
			fileWrite.writeValue(height);

			fileWrite.writeValue(thumbnailBuf.Length);
			fileWrite.writeBytes(thumbnailBuf);

			// padding
			int outPos = (int)fileWrite.getPresentPosition();

			int resAlignLen = FileIOConstant.FOUR_ALIGNMENT - outPos % FileIOConstant.FOUR_ALIGNMENT;
			if (resAlignLen == FileIOConstant.FOUR_ALIGNMENT)
			{
				resAlignLen = 0;
			}

			byte[] paddin1 = new byte[1];
			paddin1[0] = 0;

			for (int j = 0; j < resAlignLen; j++)
			{
				fileWrite.writeBytes(paddin1);
			}

			// Example: a 50001-byte buffer with 3 padding bytes gives a Length of 50032.
			directory.entry[entryIdx].Length = (uint)(thumbnailBuf.Length + resAlignLen + 28);
			return emReturn;
		}

		/// <summary>
		/// outMonoThumbnai
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="fileRead"></param>
		/// <param name="fileWrite"></param>
		private EmReturn outMonoThumbnai(DirectorySection directory, FileIOReadWrite fileRead, FileIOReadWrite fileWrite)
		{
			EmReturn result = EmReturn.OK;

			int copyEnd = 0;
			int iIMA2Count = 0;

			// Finds the second image entry. copyEnd stays 0 when there is none, and index 0 can
			// never be a second image, so 0 means there is nothing to carry over.
			for (int i = 0; i < directory.entry.Count; i++)
			{
				if (directory.entry[i].Type == "IMA2" || directory.entry[i].Type == "IMAG")
				{
					iIMA2Count++;

					if (iIMA2Count == 2)
					{
						copyEnd = i;
						break;
					}
				}
			}

			if (copyEnd == 0)
			{
				return result;
			}

			// An entry with Length 0 gets a 28-byte stub at the end of the output: the previous
			// section's 16-byte header followed by zero width, height and data length.
			if (directory.entry[copyEnd].Length == 0)
			{
				directory.entry[copyEnd].Offset = (uint)fileWrite.getPresentPosition();
				directory.entry[copyEnd].Length = 28;
				directory.entry[copyEnd].Type = directory.entry[copyEnd - 1].Type;

				// The 16 bytes are read back from the output at the previous entry's new offset;
				// the write position is then restored so the stub is appended.
				long presentPosition = fileWrite.getPresentPosition();
				fileWrite.seek(directory.entry[copyEnd - 1].Offset);

				byte[] buffer = new byte[16];
				fileWrite.readBytes(ref buffer);

				// dummy
				uint dum = 0;
				fileWrite.seek(presentPosition);
				fileWrite.writeBytes(buffer);
				fileWrite.writeValue(dum);
				fileWrite.writeValue(dum);
				fileWrite.writeValue(dum);
			}
			else
			{
				// A stored section is copied whole from the source, and its entry is repointed to
				// where the copy starts.
				if (!isRangeInFile(fileRead, directory.entry[copyEnd].Offset, directory.entry[copyEnd].Length))
				{
					return EmReturn.NG;
				}

				fileRead.seek(directory.entry[copyEnd].Offset);

				byte[] buffer = new byte[directory.entry[copyEnd].Length];
				fileRead.readBytes(ref buffer);

				directory.entry[copyEnd].Offset = (uint)fileWrite.getPresentPosition();
				fileWrite.writeBytes(buffer);
			}

			return result;
		}

		/// <summary>
		/// outDirectory
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="fileWrite"></param>
		private EmReturn outDirectory(DirectorySection directory, FileIOReadWrite fileWrite)
		{
			// Appends the directory: section id, version, entry count, then offset, length and
			// type for each entry. Last comes the directory's own start offset, which
			// writeX3fThumbnailMain reads from a file's last 4 bytes.
			byte[] buffer = System.Text.Encoding.ASCII.GetBytes(directory.SectionId);
			fileWrite.writeBytes(buffer);

			uint sectionVersion = directory.SectionVersion;
			fileWrite.writeValue(sectionVersion);

			uint count = directory.EntriesNumber;
			fileWrite.writeValue(count);

			foreach (DirectorySectionEntry entry in directory.entry)
			{
				uint entryOffset = entry.Offset;
				fileWrite.writeValue(entryOffset);

				uint entryLength = entry.Length;
				fileWrite.writeValue(entryLength);

				buffer = System.Text.Encoding.ASCII.GetBytes(entry.Type);
				fileWrite.writeBytes(buffer);
			}

			// Counting SectionId and each Type as one FOUR_ALIGNMENT-sized field, the directory
			// has 3 head fields and 3 fields per entry. Stepping back (Count + 1) * 3 fields from
			// the end therefore lands on its start; with 4 entries that is 15 fields.
			uint totalDirectoryOffset = (uint)((uint)fileWrite.getPresentPosition() - (directory.entry.Count + 1) * FileIOConstant.FOUR_ALIGNMENT * 3);
			return fileWrite.writeValue(totalDirectoryOffset);
		}

		/// <summary>
		/// makeIfd0th
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="ifd"></param>
		/// <param name="usImageWidth"></param>
		/// <param name="usImageHeight"></param>
		private void makeIfd0th(ImageFileInfo fileInfo, Ifd ifd, ushort usImageWidth, ushort usImageHeight)
		{
			// Builds the 12 entries of the 0th IFD with fixed TIFF values: orientation 1, 180/1
			// resolution on both axes with unit 2 (inches), one strip holding all rows, and
			// compression 6 (JPEG). The strip offset, strip byte count and both 1TH JPEG fields
			// start as placeholders that makeThumbnail sets once the layout is known.
			IfdEntry entry = null;
			ushort tmpVal = 0;
			uint ltmpLongValue = 0;

			// TAG_IMAGEWIDTH
			entry = new IfdEntry();
			tmpVal = usImageWidth;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_IMAGEWIDTH;

			ifd.addEntry(entry);

			// TAG_IMAGE_LENGTH
			entry = new IfdEntry();
			tmpVal = usImageHeight;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_IMAGE_LENGTH;

			ifd.addEntry(entry);

			// TAG_ORIENTATION
			entry = new IfdEntry();
			tmpVal = 1;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_ORIENTATION;

			ifd.addEntry(entry);
			DortanexPhotoProUtility.Log("TAG_ORIENTATION complete");

			// TAG_XRESOLUTION
			entry = new IfdEntry();
			// A RATIONAL value is two LONGs, numerator then denominator, so valueSize is 8.
			ltmpLongValue = 180;
			entry.Value.Add(ltmpLongValue);
			ltmpLongValue = 1;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.valueSize = 8;
			entry.fieldType = EmFieldType.RATIONAL;
			entry.tagId = (uint)EmTagID.TAG_X_RESOLUTION;

			ifd.addEntry(entry);
			DortanexPhotoProUtility.Log("TAG_XRESOLUTION complete");

			// TAG_YRESOLUTION
			entry = new IfdEntry();
			ltmpLongValue = 180;
			entry.Value.Add(ltmpLongValue);
			ltmpLongValue = 1;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.valueSize = 8;
			entry.fieldType = EmFieldType.RATIONAL;
			entry.tagId = (uint)EmTagID.TAG_Y_RESOLUTION;

			ifd.addEntry(entry);
			DortanexPhotoProUtility.Log("TAG_YRESOLUTION complete");

			// TAG_RESOLUTION
			entry = new IfdEntry();
			tmpVal = 2;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.valueSize = 0;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_RESOLUTION;

			ifd.addEntry(entry);
			DortanexPhotoProUtility.Log("TAG_RESOLUTION complete");

			// TAG_STRIPOFFSETS
			entry = new IfdEntry();
			ltmpLongValue = 8;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_STRIPOFFSETS;

			ifd.addEntry(entry);

			// TAG_ROWS_PER_STRIP
			entry = new IfdEntry();
			tmpVal = usImageHeight;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_ROWS_PER_STRIP;

			ifd.addEntry(entry);

			// TAG_STRIPBYTECOUNTS
			entry = new IfdEntry();
			ltmpLongValue = 0;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_STRIPBYTECOUNTS;

			ifd.addEntry(entry);

			// TAG_COMPRESSION
			entry = new IfdEntry();
			tmpVal = 6;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_COMPRESSION;

			ifd.addEntry(entry);

			// TAG_1TH_JPEGINTERCHANGEFORMAT
			entry = new IfdEntry();
			ltmpLongValue = 0;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_1TH_JPEGINTERCHANGEFORMAT;

			ifd.addEntry(entry);

			// TAG_1TH_JPEGINTERCHANGEFORMATLENGTH
			entry = new IfdEntry();
			ltmpLongValue = 0;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_1TH_JPEGINTERCHANGEFORMATLENGTH;

			ifd.addEntry(entry);
		}

		/// <summary>
		/// makeIfd1th
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="ifd"></param>
		/// <param name="usWidth"></param>
		/// <param name="usHeight"></param>
		private void makeIfd1th(ImageFileInfo fileInfo, Ifd ifd, ushort usWidth, ushort usHeight)
		{
			// Builds the 10 entries of the 1st IFD for the small image: its size, compression 6, 3
			// samples per pixel, planar configuration 1, and the same 180/1 per-inch resolution.
			IfdEntry entry = null;
			ushort tmpVal = 0;
			uint ltmpLongValue = 0;

			// TAG_IMAGEWIDTH
			entry = new IfdEntry();
			tmpVal = usWidth;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_IMAGEWIDTH;

			ifd.addEntry(entry);

			// TAG_1TH_IMAGE_LENGTH
			entry = new IfdEntry();
			tmpVal = usHeight;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_IMAGE_LENGTH;

			ifd.addEntry(entry);

			// TAG_1TH_COMPRESSION
			entry = new IfdEntry();
			tmpVal = 6;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_COMPRESSION;

			ifd.addEntry(entry);

			// TAG_1TH_STRIPOFFSETS
			entry = new IfdEntry();
			ltmpLongValue = 8;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_1TH_STRIPOFFSETS;

			ifd.addEntry(entry);

			// TAG_1TH_SAMPLESPERPIXEL
			entry = new IfdEntry();
			tmpVal = 3;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_SAMPLESPERPIXEL;

			ifd.addEntry(entry);

			// TAG_1TH_STRIPBYTECOUNTS
			entry = new IfdEntry();
			ltmpLongValue = 0;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.fieldType = EmFieldType.LONG;
			entry.tagId = (uint)EmTagID.TAG_1TH_STRIPBYTECOUNTS;

			ifd.addEntry(entry);

			// TAG_1TH_XRESOLUTION
			entry = new IfdEntry();
			ltmpLongValue = 180;
			entry.Value.Add(ltmpLongValue);
			ltmpLongValue = 1;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.valueSize = 8;
			entry.fieldType = EmFieldType.RATIONAL;
			entry.tagId = (uint)EmTagID.TAG_1TH_X_RESOLUTION;

			ifd.addEntry(entry);

			// TAG_1TH_YRESOLUTION
			entry = new IfdEntry();
			ltmpLongValue = 180;
			entry.Value.Add(ltmpLongValue);
			ltmpLongValue = 1;
			entry.Value.Add(ltmpLongValue);

			entry.count = 1;
			entry.valueSize = 8;
			entry.fieldType = EmFieldType.RATIONAL;
			entry.tagId = (uint)EmTagID.TAG_1TH_Y_RESOLUTION;

			ifd.addEntry(entry);

			// TAG_1TH_PLANARCONFIGURATION
			entry = new IfdEntry();
			tmpVal = 1;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_PLANARCONFIGURATION;

			ifd.addEntry(entry);

			// TAG_1TH_RESOLUTIONUNIT
			entry = new IfdEntry();
			tmpVal = 2;
			entry.Value.Add(tmpVal);

			entry.count = 1;
			entry.valueSize = 0;
			entry.fieldType = EmFieldType.SHORT;
			entry.tagId = (uint)EmTagID.TAG_1TH_RESOLUTIONUNIT;

			ifd.addEntry(entry);
		}
	}
}
