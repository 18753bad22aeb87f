namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// X3FFile情報の位置基準オフセット長定義
    /// </summary>
    public enum EmX3fSize
    {
        /// <summary>
        /// These are byte lengths used as base offsets when locating data in the file.
        /// </summary>
        IMAGE_HEADER = 28, //イメージヘッダ長
        SPPA_HEADER = 20   //拡張ヘッダ長
    }
}
