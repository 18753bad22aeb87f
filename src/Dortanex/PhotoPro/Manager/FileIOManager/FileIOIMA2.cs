/*
 * Provides a .ima read entry point that takes a reader and file info and returns EmReturn.OK
 * without using either.
 */
using Dortanex.PhotoPro.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// .imaファイルIO
    /// </summary>
    public class FileIOIMA2
    {
        #region 公開関数
        public EmReturn readIma2(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            return EmReturn.OK;
        }
        #endregion
    }
}
