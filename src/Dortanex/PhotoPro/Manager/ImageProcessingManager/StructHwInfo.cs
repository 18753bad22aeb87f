namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    // ハードウェア情報構造体
    public struct StructHwInfo
    {
        /// <summary>
        /// This struct has no StructLayout attribute, so it uses the default sequential layout for
        /// structs.
        /// </summary>
        public uint osArchitect;                        // OS bit architecture.
        public ulong memSixeMax;                        // Maximum memory size.
    }
}
