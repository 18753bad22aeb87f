/*
 * A Huffman table entry with fixed sequential field order, so its marshalled size is predictable.
 */
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// ハフマン符号表
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct U_HUFFMAN_TBL
    {
        private ushort usHword;
        /// <summary>
        /// The two-byte alignment puts this at offset 2, making each entry 6 bytes.
        /// </summary>
        private bit stBit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct bit
    {
        private ushort len;
        private ushort code;
    }
}
