namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// 現像指定
    /// </summary>
    /// <remarks>
    /// 追加する場合は、png画像生成処理(※)に追加する必要有り。
    /// 1.プレビュー現像(通常、ピンチイン、ピンチアウト) : E_PREVIEW_DEVELOPING
    /// 2.ファルル写現像                                  : E_FURUREZO_DEVELOPMENT
    /// 3.ルーペ(通常)                                   : E_LOUPE
    /// 4.ルーペ(ロック)                                 : E_LOUPE_LOCK
    /// 5.分割保存                                    ：E_DIVIDE_SAVE
    /// 6.クイックプレビュー（無限スクロール）                   ：E_QUICKPREVIEW_DEVELOPING
    /// 7.ズーム                                      ：E_ZOOM_DEVELOPING
    /// 8.ファルル自動現像                                ：E_FURUREZO_AUTO_DEVELOPING
    /// </remarks>
    public class ImageProcFormats
    { 

        /// <summary>
        /// png画像生成する現像指定
        /// </summary>
        public static readonly EDevelopingDesignation[] pictSaveIDs = new EDevelopingDesignation[] {
            EDevelopingDesignation.E_PREVIEW_DEVELOPING,
            EDevelopingDesignation.E_FURUREZO_DEVELOPMENT,
            EDevelopingDesignation.E_LOUPE,
            EDevelopingDesignation.E_LOUPE_LOCK,
            EDevelopingDesignation.E_DIVIDE_SAVE, EDevelopingDesignation.E_QUICKPREVIEW_DEVELOPING,
            EDevelopingDesignation.E_ZOOM_DEVELOPING,
            EDevelopingDesignation.E_FURUREZO_AUTO_DEVELOPING};

    }
}
