/*
 * Defines one read method that returns EmReturn.OK for any input and never touches either of its
 * arguments.
 */
using STDLib;
using System.Security.Cryptography;
using BaseDataCls;
using Managers;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOIMA2
    {
        public EmReturn readIma2(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
        {
            return EmReturn.OK;
        }
    }
}
