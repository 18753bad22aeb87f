namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// WIDTH and HEIGHT are in a 4:3 ratio. The maximum sizes allow a larger box of 240x160.
    /// </summary>
    public enum EmThumbnail
    {
        /// <summary>
        /// サムネイル横サイズ
        /// </summary>
        WIDTH = 160,
        /// <summary>
        /// サムネイル縦サイズ
        /// </summary>
        HEIGHT = 120,
        /// <summary>
        /// サムネイル最大横サイズ
        /// </summary>
        WIDTH_MAX = 240,
        /// <summary>
        /// サムネイル最大縦サイズ
        /// </summary>
        HEIGHT_MAX = 160
    }
}
