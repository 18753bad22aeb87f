/*
 * Supplies list-view items that come from image files on disk, using an ImageFileInfoItem as each
 * item's key. The adaptor reads the file path from that key and does three things with it. It
 * builds a thumbnail with ThumbnailExtractor, returns the path as the source image, and gathers
 * file-system dates, size and folder as column details. Dispose only raises a flag, and after that
 * every method returns null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using lib = Dortanex.PhotoPro.Common;
using Utility = Dortanex.PhotoPro.Utility;
using Main = Dortanex.PhotoPro.Main;


namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// Static container that holds the concrete item adaptors; the list view is given an instance
    /// of a nested class.
    /// </summary>
    public static class CtmListViewItemAdaptors
    {
        /// <summary>
        /// ファイルシステム用のアダプタクラス
        /// </summary>
        public class FileSystemAdaptor : CtmListView.CtmListViewItemAdaptor
        {
            #region private member variable

            /// <summary>
            /// Set by Dispose; once true, every public method returns null without touching the key
            /// or the disk.
            /// </summary>
            private bool disposed;

            #endregion

            #region public constructor

            public FileSystemAdaptor()
            {
                this.disposed = false;
            }

            #endregion


            #region public method

            /// <summary>
            /// The key must be a Main.MainProcess.ImageFileInfoItem. Any other type throws
            /// InvalidCastException at the cast, and a null key throws when its field is read.
            /// </summary>
            public override Image GetThumbnail(object key, Size size, UseEmbeddedThumbnails useEmbeddedThumbnails,
                bool useExifOrientation, bool useWIC)
            {
                if (this.disposed)
                {
                    return null;
                }

                string fullPathName = ((Main.MainProcess.ImageFileInfoItem)key).imageFileInfo.FileName;

                // A file that no longer exists yields null and not an exception, so callers must
                // handle a missing thumbnail.
                if (File.Exists(fullPathName))
                {
                    return ThumbnailExtractor.FromFile(fullPathName, size, useEmbeddedThumbnails, useExifOrientation, useWIC);
                }
                return null;
            }

            /// <summary>
            /// Returns the path as stored, with no check that the file still exists.
            /// </summary>
            public override string GetSourceImage(object key)
            {
                if (this.disposed)
                {
                    return null;
                }

                return ((Main.MainProcess.ImageFileInfoItem)key).imageFileInfo.FileName;
            }

            public override Utility.Tuple<ColumnType, string, object>[] GetDetails(object key, bool useWIC)
            {
                if (this.disposed)
                {
                    return null;
                }

                string fullPathName = ((Main.MainProcess.ImageFileInfoItem)key).imageFileInfo.FileName;

                // If the file is missing the list stays empty and an empty array is returned. Null
                // is returned only after Dispose.
                List<Utility.Tuple<ColumnType, string, object>> details = new List<Utility.Tuple<ColumnType, string, object>>();

                if (File.Exists(fullPathName))
                {
                    FileInfo fileInfo = new FileInfo(fullPathName);

                    // Each property is read in its own try, so one that throws (for example access
                    // denied) is dropped while the rest are still added. The string field is left
                    // empty for these built-in columns.
                    try { details.Add(new Utility.Tuple<ColumnType, string, object>(ColumnType.DateCreated, string.Empty, fileInfo.CreationTime)); }
                    catch (Exception) { }

                    try { details.Add(new Utility.Tuple<ColumnType, string, object>(ColumnType.DateAccessed, string.Empty, fileInfo.LastAccessTime)); }
                    catch (Exception) { }

                    try { details.Add(new Utility.Tuple<ColumnType, string, object>(ColumnType.DateModified, string.Empty, fileInfo.LastWriteTime)); }
                    catch (Exception) { }

                    try { details.Add(new Utility.Tuple<ColumnType, string, object>(ColumnType.FileSize, string.Empty, fileInfo.Length)); }
                    catch (Exception) { }

                    // DirectoryName is null for a root path, and that case is turned into "".
                    try { details.Add(new Utility.Tuple<ColumnType, string, object>(ColumnType.FilePath, string.Empty, fileInfo.DirectoryName ?? "")); }
                    catch (Exception) { }
                }

                return details.ToArray();
            }

            /// <summary>
            /// Holds no unmanaged resources; this only blocks further use of the adaptor.
            /// </summary>
            public override void Dispose()
            {
                this.disposed = true;
            }

            #endregion
        }
    }
}
