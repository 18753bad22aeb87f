/*
 * Lists where a TIFF thumbnail comes from; values run 0–2 in order.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    // サムネール取得先
    public enum EmTiffThumbnailGetType
    {
        FILE,						// ファイルから取得
        RESOURCE_H,					// リソース（横長）
        RESOURCE_V,					// リソース（縦長）
    }
}
