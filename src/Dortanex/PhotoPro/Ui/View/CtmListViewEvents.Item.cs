namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// 項目の強調表示状態
    /// </summary>
    internal enum ItemHighlightState
    {
        /// <summary>
        /// 強調表示していない
        /// </summary>
        NotHighlighted = 0,

        /// <summary>
        /// 強調表示しているが、選択はしていない
        /// </summary>
        HighlightedAndUnSelected = 1,

        /// <summary>
        /// 強調表示しており、選択もしている
        /// </summary>
        HighlightedAndSelected = 2
    }
}
