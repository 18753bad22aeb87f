/*
 * Delegates for the custom list view's events: item click, double-click and checkbox click,
 * dropped files, cache errors, item collection changes, column clicks, and column and item hover.
 * Each takes the sender plus its own event-args type. Each is marked EditorBrowsable Never, so it
 * stays usable from code but is left out of IntelliSense listings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using lib = Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Ui.View
{
    #region 共通イベント・クラス

    #region 各項目クリック

    #region ItemClickEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ItemDoubleClickEventHandler(object sender, ItemClickEventArgs e);
    /// <summary>
    /// Unlike the two click handlers above, this one takes ItemEventArgs and not
    /// ItemClickEventArgs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ItemCheckBoxClickEventHandler(object sender, ItemEventArgs e);
    #endregion

    #endregion

    #region ドラッグ＆ドロップイベント
    #region DropFileEventHandler
    /// <summary>
    /// The delegate name is plural, DropFilesEventHandler, while its region and argument type say
    /// DropFile; subscribe using the plural name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void DropFilesEventHandler(object sender, DropFileEventArgs e);
    #endregion
    #endregion

    #region キャッシュイベント
    #region CacheErrorEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void CacheErrorEventHandler(object sender, CacheErrorEventArgs e);
    #endregion

    #endregion

    #region 選択状態の変更
    #region ItemCollectionChangedEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ItemCollectionChangedEventHandler(object sender, ItemCollectionChangedEventArgs e);
    #endregion
    #endregion

    #region ソートイベント
    #region ColumnClickEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ColumnClickEventHandler(object sender, ColumnClickEventArgs e);
    #endregion
    #endregion

    #region マウスホバー
    #region ColumnHoverEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ColumnHoverEventHandler(object sender, ColumnHoverEventArgs e);
    #endregion

    #region ItemHoverEventHandler
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void ItemHoverEventHandler(object sender, ItemHoverEventArgs e);
    #endregion
    #endregion

    #endregion

}
