/*
 * Reads and patches the directory that lists a file's sections. The directory is a header of a
 * four-character id, a version and an entry count, followed by 12-byte entries that each hold an
 * offset, a length and a four-character type. The header is found through a position stored in the
 * last four bytes of the file, of a caller-given length, or of an embedded block. The read methods
 * fill a DirectorySection with the entries. writeDirectorySection and updateDirectorySection
 * rewrite entries in place through the same FileIOReadWrite and then reload fileInfo.Directory
 * from the file; both take entry counts from fileInfo.Directory before reloading it, so that
 * directory should already have been read.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Directorysection read processing class
    /// </summary>
    public class FileIODirectorySection
    {
        /// <summary>
        /// Directorysection reading process with fixed position (end of file-4 byte)
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="directory">Directorysectionis to be read</param>
        /// <returns>Processing end code</returns>
        public EmReturn readDirectorySection(FileIOReadWrite fileRead, DirectorySection directory)
        {
            EmReturn ret = EmReturn.OK;
            // Emptied before any read, so every early return leaves the list empty instead of
            // holding entries from an earlier call.
            directory.entry.Clear();

            // The directory header's absolute position is kept in the file's last four bytes; for
            // a 10000-byte file the pointer is read at 9996.
            uint lastPosition = fileRead.getFileSize();
            // Reads the header position.
            uint headerPosition = 0;
            ret = fileRead.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Read the header.
            byte[] sectionId = new byte[4];
            // Positioned read of the four-byte ASCII id at the header position that the pointer
            // gave.
            ret = fileRead.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionId = Encoding.ASCII.GetString(sectionId);
            // Only a directory whose id is "SECd" is accepted; anything else is logged and
            // reported as FILE_ERROR before any entry is read.
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            uint SectionVersion = 0;
            // Reads without a position continue where the previous one ended, so version and then
            // entry count come from the bytes right after the id.
            ret = fileRead.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionVersion = SectionVersion;

            // Get the Number of Entries.
            uint EntriesNumber = 0;
            ret = fileRead.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Counts above 255 are rejected before the loop; a count of 0 leaves the entry list
            // empty and returns OK.
            directory.EntriesNumber = EntriesNumber;
            // Overflow check
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            // Entries follow the 12-byte header back to back, 12 bytes each: offset, length and
            // four ASCII type bytes; with the header at 5000, entry 2 starts at 5000 + 12 + 2 * 12
            // = 5036.
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint Offset = 0;
                uint Length = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                // ret is overwritten by each of these three reads, so the value returned after the
                // loop is that of the final readBytes of the last entry.
                ret = fileRead.readValue(ref Offset);
                ret = fileRead.readValue(ref Length);
                ret = fileRead.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = Offset;
                de.Length = Length;
                // Type keeps all four bytes as read, so comparisons such as the "SPPA" search in
                // updateDirectorySection need the exact four characters.
                de.Type = sectionType;
                directory.entry.Add(de);
            }

            return ret;
        }

        /// <summary>
        /// Directorysection reading process with fixed position (end of file-4 byte)
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="directory">Direvtorysectionis to be read</param>
        /// <param name="len">End of file</param>
        /// <returns>Processing end code</returns>
        public EmReturn readDirectorySection(FileIOReadWrite fileRead, DirectorySection directory, uint len)
        {
            EmReturn ret = EmReturn.OK;
            directory.entry.Clear();

            // Same steps as readDirectorySection(fileRead, directory), but len stands in for the
            // file size: with len 8000 the header pointer is read at 7996. The pointer itself is
            // still taken as an absolute file position.
            uint lastPosition = len;
            // Reads the header position.
            uint headerPosition = 0;
            ret = fileRead.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Read the header.
            byte[] sectionId = new byte[4];
            ret = fileRead.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionId = Encoding.ASCII.GetString(sectionId);
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            uint SectionVersion = 0;
            ret = fileRead.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionVersion = SectionVersion;

            // Get the Number of Entries.
            uint EntriesNumber = 0;
            ret = fileRead.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.EntriesNumber = EntriesNumber;
            // Overflow check
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint Offset = 0;
                uint Length = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                ret = fileRead.readValue(ref Offset);
                ret = fileRead.readValue(ref Length);
                ret = fileRead.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = Offset;
                de.Length = Length;
                de.Type = sectionType;
                directory.entry.Add(de);
            }

            return ret;
        }

        /// <summary>
        /// Reads a directory stored inside a block that starts at position and is len bytes long.
        /// The block's last four bytes hold the header position relative to the block start, so
        /// only the header is shifted by position; the entry offsets are stored as read.
        /// </summary>
        public EmReturn readDirectorySection(FileIOReadWrite fileRead, DirectorySection directory, uint position, uint len)
        {
            EmReturn ret = EmReturn.OK;
            directory.entry.Clear();

            uint lastPosition = len + position;
            // Reads the header position.
            uint headerPosition = 0;
            ret = fileRead.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Converts the relative pointer to a file position: with position 1000 and len 500 the
            // pointer is read at 1496, and a stored 40 puts the header at 1040.
            headerPosition += position;
            // Read the header.
            byte[] sectionId = new byte[4];
            ret = fileRead.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionId = Encoding.ASCII.GetString(sectionId);
            if (directory.SectionId != "SECd")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            uint SectionVersion = 0;
            ret = fileRead.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            directory.SectionVersion = SectionVersion;

            // Get the Number of Entries.
            uint EntriesNumber = 0;
            ret = fileRead.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            directory.EntriesNumber = EntriesNumber;
            // Overflow check
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint Offset = 0;
                uint Length = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                ret = fileRead.readValue(ref Offset);
                ret = fileRead.readValue(ref Length);
                ret = fileRead.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = Offset;
                de.Length = Length;
                de.Type = sectionType;
                directory.entry.Add(de);
            }

            return ret;
        }

        /// <summary>
        /// Directorysection reading process with fixed position for X3I eyecatch image saving (end of file-4 byte)
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="directory">Directorysectionis to be read</param>
        /// <returns>Processing end code</returns>
        public EmReturn readX3IDirectorySection(FileIOReadWrite fileRead, DirectorySection directory)
        {
            EmReturn ret = EmReturn.OK;
            directory.entry.Clear();

            uint lastPosition = fileRead.getFileSize();
            // Reads the header position.
            uint headerPosition = 0;
            ret = fileRead.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            // Read the header.
            byte[] sectionId = new byte[4];
            ret = fileRead.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            directory.SectionId = Encoding.ASCII.GetString(sectionId);
            // Same steps as readDirectorySection(fileRead, directory), but only a header whose id
            // is "SECf" is accepted; a "SECd" directory is rejected here as FILE_ERROR.
            if (directory.SectionId != "SECf")
            {
                DortanexPhotoProUtility.Log("DirectorySection is invalid return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            uint SectionVersion = 0;
            ret = fileRead.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            directory.SectionVersion = SectionVersion;

            // Get the Number of Entries.
            uint EntriesNumber = 0;
            ret = fileRead.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            directory.EntriesNumber = EntriesNumber;
            // Overflow check
            if (directory.EntriesNumber > 255)
            {
                DortanexPhotoProUtility.Log("DirectoryEntry count is over 255. return EmReturn.FILE_ERROR", false);
                return EmReturn.FILE_ERROR;
            }
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint Offset = 0;
                uint Length = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                ret = fileRead.readValue(ref Offset);
                ret = fileRead.readValue(ref Length);
                ret = fileRead.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = Offset;
                de.Length = Length;
                de.Type = sectionType;
                directory.entry.Add(de);
            }

            return ret;
        }

        /// <summary>
        /// Directory process to DirectorySection
        /// </summary>
        /// <param name="fileUpdate">Reading instance</param>
        /// <param name="uiAddedOffset">Added offset</param>
        /// <param name="lAddedByteSize">Size to be added</param>
        /// <param name="strType">Added data ID</param>
        /// <returns>Processing end code</returns>
        public EmReturn writeDirectorySection(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, uint uiAddedOffset, uint lAddedByteSize, string strType)
        {
            // Adds one entry of type strType with offset uiAddedOffset and length lAddedByteSize,
            // raises the stored entry count by one, then reloads fileInfo.Directory from the file.
            EmReturn ret = EmReturn.OK;

            //Backing and reading
            uint lastPosition = fileUpdate.getFileSize();
            uint headerPosition = 0;
            // Same pointer lookup as the readers: the header position comes from the file's last
            // four bytes, and version and count are then read in sequence after the id.
            ret = fileUpdate.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            byte[] sectionId = new byte[4];
            ret = fileUpdate.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            uint SectionVersion = 0;
            ret = fileUpdate.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            fileInfo.Directory.SectionVersion = SectionVersion;

            uint EntriesNumber = 0;
            ret = fileUpdate.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Add the number of files
            EntriesNumber++;
            // fileInfo gets the new count, one more than the file held; a file listing 5 entries
            // now records 6.
            fileInfo.Directory.EntriesNumber = EntriesNumber;

            // Update the number of files
            fileUpdate.seek(fileUpdate.getPresentPosition() - 4);           // Back 4 bytes
            // Overwrites the count in place, which leaves the position at the first entry; that
            // position is saved next as the base for the seeks that follow.
            fileUpdate.writeValue(EntriesNumber);                           // Write the number of files

            // Purge the backing
            long oPresentPosition = fileUpdate.getPresentPosition();        // Save the current position

            // Update the directory area
            long endPresentPosition = fileUpdate.getPresentPosition() +
                ((EntriesNumber - 1) * 12);

            // endPresentPosition is the slot just past the old entries: with 6 entries after the
            // increment it is base + 5 * 12 = base + 60. FOVb files instead always target slot 3,
            // base + 36, whatever the count.
            if (fileInfo.FileType == EmFileType.FOVb)
            {
                fileUpdate.seek(fileUpdate.getPresentPosition() + 36);      // Partial big with only the update (SPPA + 3 IMAs) position
            }
            else
            {
                fileUpdate.seek(endPresentPosition);                        // 12 bytes from the beginning, move to the next entry
            }

            byte[] OldOffset = new byte[12];
            byte[] OldOffsetSub = new byte[12];

            // ima2Cnt comes from fileInfo.Directory as loaded before this call, not from the file,
            // and decides how many existing 12-byte entries are moved one slot down: 3 moves one,
            // 4 moves two, any other value moves none.
            int ima2Cnt = fileInfo.Directory.countIma2();                   // Get the number of IMA2

            // The entry at the target slot is copied into OldOffset before the new entry is
            // written over that slot.
            if (ima2Cnt == 3)
            {
                fileUpdate.readBytes(ref OldOffset);                        // Read the saved area
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);      // One entry back, specify the update destination
            }
            else if (ima2Cnt == 4)
            {
                fileUpdate.readBytes(ref OldOffset);                        // Read the saved area
                // Both saved entries are read before anything is written, so neither is lost when
                // the new entry and the first shifted entry take their slots.
                fileUpdate.readBytes(ref OldOffsetSub);                     // Read the saved area
                fileUpdate.seek(fileUpdate.getPresentPosition() - 24);      // Back 2 entries, specify the update destination
            }

            // The new entry uses the 12-byte layout the readers expect: offset, length, then the
            // bytes of strType, which has to be four ASCII characters to keep later entries
            // aligned.
            fileUpdate.writeValue(uiAddedOffset);                           // Write uiAddedOffset
            fileUpdate.writeValue(lAddedByteSize);                          // Write lAddedByteSize
            fileUpdate.writeBytes(Encoding.ASCII.GetBytes(strType));

            if (ima2Cnt == 3)
            {
                // In either case of findImage3, lAddedByteSize is added to the saved entry's
                // offset before it is written one slot further down; a saved offset of 5000 with
                // lAddedByteSize 300 is written as 5300. Its length and type bytes are kept.
                if (fileInfo.Directory.findImage3())
                {
                    BitConverter.GetBytes(BitConverter.ToUInt32(OldOffset, 0) + lAddedByteSize).CopyTo(OldOffset, 0);
                    fileUpdate.writeBytes(OldOffset);                           // Write the saved area
                }
                else
                {
                    BitConverter.GetBytes(BitConverter.ToUInt32(OldOffset, 0) + lAddedByteSize).CopyTo(OldOffset, 0);
                    fileUpdate.writeBytes(OldOffset);                           // Write the saved area
                }
                // The header pointer is written right after the last rewritten entry, because the
                // readers take the header position from the file's last four bytes.
                fileUpdate.writeValue(headerPosition);                      // Write position of header
            }
            else if (ima2Cnt == 4)
            {
                BitConverter.GetBytes(BitConverter.ToUInt32(OldOffset, 0) + lAddedByteSize).CopyTo(OldOffset, 0);
                fileUpdate.writeBytes(OldOffset);                           // Write the saved area

                // The second saved entry is shifted by the same lAddedByteSize and lands two slots
                // after the new entry.
                BitConverter.GetBytes(BitConverter.ToUInt32(OldOffsetSub, 0) + lAddedByteSize).CopyTo(OldOffsetSub, 0);
                fileUpdate.writeBytes(OldOffsetSub);                        // Write the saved area
                fileUpdate.writeValue(headerPosition);                      // Write position of header
            }
            else
            {
                fileUpdate.writeValue(headerPosition);                          // Write position of header
            }

            // Returning to the start of the entry list lets the loop below read back all
            // EntriesNumber entries as now stored, including the new one.
            fileUpdate.seek(oPresentPosition);                                  // Return to the saved position

            // Update fileInfo
            fileInfo.Directory.entry.Clear();

            // fileInfo.Directory is rebuilt from the file rather than edited, so its list matches
            // the bytes just written.
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint entryOffset = 0;
                uint entryLength = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                // As in the readers, only the last read's result reaches ret and is returned.
                ret = fileUpdate.readValue(ref entryOffset);
                ret = fileUpdate.readValue(ref entryLength);
                ret = fileUpdate.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = entryOffset;
                de.Length = entryLength;
                de.Type = sectionType;
                fileInfo.Directory.entry.Add(de);
            }

            return ret;
        }

        /// <summary>
        /// Directory process to DirectorySection
        /// </summary>
        /// <param name="fileUpdate">Reading instance</param>
        /// <param name="uiAddedOffset">Added offset</param>
        /// <param name="lAddedByteSize">Size to be added</param>
        /// <param name="strType">Added data ID</param>
        /// <param name="uiUpperLength">Add element part length (SPPA size)</param>
        /// <returns>Processing end code</returns>
        public EmReturn updateDirectorySection(FileIOReadWrite fileUpdate, ImageFileInfo fileInfo, uint uiAddedOffset, uint lAddedByteSize, string strType, uint uiUpperLength)
        {
            // Overwrites the offset and length of the existing SPPA entry instead of adding one.
            // The entry count is read and written back unchanged, and the type bytes of that entry
            // are left as they are.
            EmReturn ret = EmReturn.OK;

            //Backing and reading
            uint lastPosition = fileUpdate.getFileSize();
            uint headerPosition = 0;
            ret = fileUpdate.readValue(lastPosition - 4, ref headerPosition);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            byte[] sectionId = new byte[4];
            ret = fileUpdate.readBytes((long)headerPosition, ref sectionId);
            if (ret != EmReturn.OK)
            {
                return ret;
            }
            uint SectionVersion = 0;
            ret = fileUpdate.readValue(ref SectionVersion);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            fileInfo.Directory.SectionVersion = SectionVersion;

            uint EntriesNumber = 0;
            ret = fileUpdate.readValue(ref EntriesNumber);
            if (ret != EmReturn.OK)
            {
                return ret;
            }

            // Unlike writeDirectorySection, the count is not incremented, so the rewrite below
            // stores the same value.
            fileInfo.Directory.EntriesNumber = EntriesNumber;

            // Update the number of files
            fileUpdate.seek(fileUpdate.getPresentPosition() - 4);           // Back 4 bytes
            fileUpdate.writeValue(EntriesNumber);                           // Write the number of files

            // Purge the backing
            long oPresentPosition = fileUpdate.getPresentPosition();        // Save the current position

            // Update the directory area
            int putPos = 3;         // If SPPA is the four entries, it is standard, so reduce access by regarding it as 3.
            // FOVb files use slot 3 without looking. Other files search fileInfo.Directory, as
            // loaded earlier, for the first entry typed "SPPA" and keep 3 when none is found; with
            // SPPA at index 1 the write lands at base + 12.
            if (fileInfo.FileType == EmFileType.FOVb)
            {
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * putPos); // Partial big with only the update (SPPA spot) position
            }
            else
            {
                for (int i = 0; i < fileInfo.Directory.EntriesNumber; i++)
                {
                    if (fileInfo.Directory.entry[i].Type == "SPPA")
                    {
                        putPos = i;
                        break;
                    }
                }

                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * putPos); // 12 bytes from the beginning, to the position of the desired entry
            }

            fileUpdate.writeValue(uiAddedOffset);                           // Write uiAddedOffset
            fileUpdate.writeValue(lAddedByteSize);                          // Write lAddedByteSize

            // Every later seek is relative to the start of the entry list, so the position is
            // restored after each patch.
            fileUpdate.seek(oPresentPosition);                              // Return to the saved position

            // Entries after the SPPA slot are shifted by the growth of the SPPA data,
            // lAddedByteSize - uiUpperLength; 2048 - 1024 moves each patched offset by 1024. FOVb
            // patches slot putPos + 1 when ima2Cnt is at least 3, and also putPos + 2 when it is
            // exactly 4. FOVi does the same from ima2Cnt 1 and 2. Other file types get no shift.
            int ima2Cnt = fileInfo.Directory.countIma2(); // Get the number of IMA2

            if (ima2Cnt >= 3 && fileInfo.FileType == EmFileType.FOVb)
            {
                byte[] OldOffset = new byte[12];
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (putPos + 1));  // IMA1 position
                // Reading 12 bytes moves the position past the entry, so stepping back 12 puts the
                // write over the same slot; only the first four bytes, the offset, change.
                fileUpdate.readBytes(ref OldOffset);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);  // return to IMA1

                BitConverter.GetBytes(BitConverter.ToUInt32(OldOffset, 0) + (lAddedByteSize - uiUpperLength)).CopyTo(OldOffset, 0);
                fileUpdate.writeBytes(OldOffset);                           // Write offset of IMA1

                fileUpdate.seek(oPresentPosition);                              // Return to the saved position
                if (ima2Cnt == 4)
                {
                    byte[] OldOffsetSub = new byte[12];
                    fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (putPos + 2));  // IMA1Sup position
                    fileUpdate.readBytes(ref OldOffsetSub);
                    fileUpdate.seek(fileUpdate.getPresentPosition() - 12);  // return to IMA1Sup

                    BitConverter.GetBytes(BitConverter.ToUInt32(OldOffsetSub, 0) + (lAddedByteSize - uiUpperLength)).CopyTo(OldOffsetSub, 0);
                    fileUpdate.writeBytes(OldOffsetSub);                        // Write offset of IMA1Sup

                    fileUpdate.seek(oPresentPosition);                              // Return to the saved position
                }
            }
            else if (ima2Cnt >= 1 && fileInfo.FileType == EmFileType.FOVi)
            {
                byte[] OldOffset = new byte[12];
                fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (putPos + 1));  // IMA1 position
                fileUpdate.readBytes(ref OldOffset);
                fileUpdate.seek(fileUpdate.getPresentPosition() - 12);  // return to IMA1

                BitConverter.GetBytes(BitConverter.ToUInt32(OldOffset, 0) + (lAddedByteSize - uiUpperLength)).CopyTo(OldOffset, 0);
                fileUpdate.writeBytes(OldOffset);                           // Write offset of IMA1

                fileUpdate.seek(oPresentPosition);                              // Return to the saved position
                if (ima2Cnt == 2)
                {
                    byte[] OldOffsetSub = new byte[12];
                    fileUpdate.seek(fileUpdate.getPresentPosition() + 12 * (putPos + 2));  // IMA1Sup position
                    fileUpdate.readBytes(ref OldOffsetSub);
                    fileUpdate.seek(fileUpdate.getPresentPosition() - 12);  // return to IMA1Sup

                    BitConverter.GetBytes(BitConverter.ToUInt32(OldOffsetSub, 0) + (lAddedByteSize - uiUpperLength)).CopyTo(OldOffsetSub, 0);
                    fileUpdate.writeBytes(OldOffsetSub);                        // Write offset of IMA1Sup

                    fileUpdate.seek(oPresentPosition);                              // Return to the saved position
                }
            }

            // Update fileInfo
            fileInfo.Directory.entry.Clear();

            // Reloads all entries from the restored list start, so fileInfo.Directory reflects the
            // patched offset and length.
            for (int i = 0; i < (long)EntriesNumber; i++)
            {
                uint entryOffset = 0;
                uint entryLength = 0;
                String sectionType = null;

                byte[] sectionByte = new byte[4];
                ret = fileUpdate.readValue(ref entryOffset);
                ret = fileUpdate.readValue(ref entryLength);
                ret = fileUpdate.readBytes(ref sectionByte);

                sectionType = Encoding.ASCII.GetString(sectionByte);

                DirectorySectionEntry de = new DirectorySectionEntry();
                de.Offset = entryOffset;
                de.Length = entryLength;
                de.Type = sectionType;
                fileInfo.Directory.entry.Add(de);
            }

            return ret;
        }
    }
}
