/*
 * Shows image items as an owner-drawn grid of thumbnails or a one-column list, with selection,
 * hover, focus and optional check boxes. CtmListViewLayoutManager turns the renderer's MeasureItem
 * size plus an 8-pixel margin into columns, rows and a content size. UpdateLayout reruns that
 * layout whenever size, view, mode, items or renderer change, pushes the ranges to the external
 * scroll bars and re-clamps the scroll offset. Painting, hit testing and check-box rectangles all
 * take their positions from that layout and the current offset, so they agree. Mouse handlers
 * change Selected, Checked and MouseOver on the items and raise the control's events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dortanex.PhotoPro.Ui.View.Properties;
using Dortanex.PhotoPro.Main.MainProcess;

namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// 表示形式
    /// </summary>
    public enum View
    {
        Thumbnails = 0,
        SimpleList = 1
    }

    /// <summary>
    /// ウィンドウの動作モード（SelectMode：チェックボックスで選ぶ画面）
    /// </summary>
    public enum WindowMode
    {
        NormalMode = 0,
        SelectMode = 1
    }

    /// <summary>
    /// 項目の描画状態
    /// </summary>
    [Flags]
    public enum ItemState
    {
        /// <summary>
        /// Each state is one bit so OnPaint can combine them, e.g. a selected item under the
        /// pointer gets Selected | Hovered = 3. DrawItem's background then picks Selected over
        /// Hovered.
        /// </summary>
        None = 0,
        Hovered = 1,
        Selected = 2,
        Focused = 4,
        Disabled = 8
    }

    public enum UseEmbeddedThumbnails
    {
        Auto = 0,
        Always = 1,
        Never = 2
    }

    /// <summary>
    /// サムネイル一覧コントロール。項目はアダプタから画像を受け取り、レンダラが描画する。
    /// スクロールは外に置いた CtmVScrollBar / CtmHScrollBar（VScrollBar / HScrollBar）で行う。
    /// </summary>
    [Designer(typeof(CtmListViewDesigner))]
    public class CtmListView : Control
    {
        /// <summary>
        /// Internal because CtmListViewLayoutManager.Update calls its MeasureItem. It is replaced
        /// only through SetRenderer, which disposes the previous renderer.
        /// </summary>
        internal CtmListViewRenderer mRenderer;
        private CtmListViewItemCollection mItems;
        private View mView = View.Thumbnails;
        private WindowMode mWindowMode = WindowMode.NormalMode;
        private Size mThumbnailSize = new Size(120, 120);
        private CtmVScrollBar mVScrollBar;
        private CtmHScrollBar mHScrollBar;
        private CtmListViewItem mHoveredItem;
        private CtmListViewItem mFocusedItem;
        internal CtmListViewLayoutManager layoutManager;
        /// <summary>
        /// Pixels of content scrolled past the top-left corner. ScrollTo keeps each axis between 0
        /// and content size minus client size, GetItemBounds subtracts the offset and HitTest adds
        /// it back.
        /// </summary>
        private Point mViewOffset;

        public event ItemClickEventHandler ItemClick;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event ItemCheckBoxClickEventHandler ItemCheckBoxClick;
        public event ItemHoverEventHandler ItemHover;
        public event ItemCollectionChangedEventHandler ItemCollectionChanged;
        public event CacheErrorEventHandler CacheError;
        public event EventHandler SelectionChanged;

        public CtmListView()
        {
            // Double-buffered user painting keeps the clear-and-redraw in OnPaint from flickering.
            // ResizeRedraw repaints on every resize, and Selectable lets OnMouseDown take focus.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            // The collection and layout manager must exist before SetRenderer below, because
            // SetRenderer runs UpdateLayout, which reads Items.Count and asks the renderer for
            // MeasureItem.
            mItems = new CtmListViewItemCollection(this);
            layoutManager = new CtmListViewLayoutManager(this);
            Colors = new CtmListViewColor();
            RateLabelHeight = 20;
            ThumbInfoLimitSize = 100;
            OtherFocusIndex = -1;
            SetRenderer(new CtmListViewRenderers.DefaultRenderer());
        }

        #region property
        public CtmListViewColor Colors { get; set; }
        public int RateLabelHeight { get; set; }
        /// <summary>サムネイル高さがこれ以上のとき情報行を描く</summary>
        public int ThumbInfoLimitSize { get; set; }
        /// <summary>選択とは別に選択色で描く項目のインデックス（-1：なし）</summary>
        public int OtherFocusIndex { get; set; }
        public bool DispSelFrame { get; set; }
        public bool ShowCheckBoxes { get; set; }

        public View View
        {
            get { return mView; }
            // MeasureItem depends on the view (full-width rows for SimpleList), so every change
            // reruns the layout. The same holds for the other layout setters.
            set { mView = value; UpdateLayout(); }
        }

        public WindowMode WindowMode
        {
            get { return mWindowMode; }
            set { mWindowMode = value; UpdateLayout(); }
        }

        public Size ThumbnailSize
        {
            get { return mThumbnailSize; }
            set { mThumbnailSize = value; UpdateLayout(); }
        }

        public CtmListViewItemCollection Items
        {
            get { return mItems; }
            set { mItems = value; UpdateLayout(); }
        }

        public CtmVScrollBar VScrollBar
        {
            get { return mVScrollBar; }
            set
            {
                mVScrollBar = value;
                mVScrollBar.ScrollControl = this;
                // The bar reports only its own axis, so the handler keeps the current X and
                // scrolls vertically. ScrollTo clamps the value to the content.
                mVScrollBar.ChangeValue += (sender) => ScrollTo(mViewOffset.X, sender.iValue);
                UpdateLayout();
            }
        }

        public CtmHScrollBar HScrollBar
        {
            get { return mHScrollBar; }
            set
            {
                mHScrollBar = value;
                mHScrollBar.ScrollControl = this;
                mHScrollBar.ChangeValue += (sender) => ScrollTo(sender.iValue, mViewOffset.Y);
                UpdateLayout();
            }
        }
        #endregion

        #region public method
        public void SetRenderer(CtmListViewRenderer renderer)
        {
            if (mRenderer != null)
            {
                mRenderer.Dispose();
            }
            mRenderer = renderer;
            // The back-reference is set before UpdateLayout because MeasureItem and DrawItem read
            // ClientSize, Font, ThumbnailSize and Colors through it.
            mRenderer.CtmListView = this;
            UpdateLayout();
        }

        /// <summary>
        /// 項目の配置とスクロールバーの範囲を計算し直して再描画する
        /// </summary>
        public void UpdateLayout()
        {
            // The layout runs first because the scroll ranges below are taken from its ContentSize
            // and ItemStep.
            layoutManager.Update();
            Size view = ClientSize;
            if (mVScrollBar != null)
            {
                // The maximum is the content height but never less than the client height or 1:
                // content 485 with client 300 gives 485, and content 200 gives 300. One small step
                // scrolls one row of items, and a large step scrolls one client height.
                mVScrollBar.iMaximum = Math.Max(layoutManager.ContentSize.Height, Math.Max(view.Height, 1));
                mVScrollBar.iSmallChange = layoutManager.ItemStep.Height;
                mVScrollBar.iLargeChange = view.Height;
                mVScrollBar.setPartsLocation();
            }
            if (mHScrollBar != null)
            {
                mHScrollBar.iMaximum = Math.Max(layoutManager.ContentSize.Width, Math.Max(view.Width, 1));
                mHScrollBar.iSmallChange = layoutManager.ItemStep.Width;
                mHScrollBar.iLargeChange = view.Width;
                mHScrollBar.setPartsLocation();
            }
            // Re-clamps the current offset against the new content size and repaints, e.g. once
            // content shrinks to the client height an offset of 185 drops to 0.
            ScrollTo(mViewOffset.X, mViewOffset.Y);
        }

        /// <summary>
        /// 表示位置（内容の左上からの画素数）を移す。範囲外は端に丸める。
        /// </summary>
        private void ScrollTo(int x, int y)
        {
            // With content 485 high and a client 300 high the largest offset is 185, so a request
            // for 500 gives 185 and one for -10 gives 0. When content is smaller than the client,
            // Min goes negative and Max turns it into 0.
            mViewOffset.X = Math.Max(0, Math.Min(x, layoutManager.ContentSize.Width - ClientSize.Width));
            mViewOffset.Y = Math.Max(0, Math.Min(y, layoutManager.ContentSize.Height - ClientSize.Height));
            Invalidate();
        }

        public Point ViewOffset
        {
            get { return mViewOffset; }
        }

        /// <summary>
        /// クライアント座標にある項目（なければnull）
        /// </summary>
        public CtmListViewItem HitTest(Point pt)
        {
            int index = layoutManager.HitTest(pt);
            // The layout manager returns -1 for margins, gaps and empty cells, which becomes null
            // here.
            return (index < 0) ? null : mItems[index];
        }
        #endregion

        #region event
        internal void OnItemCollectionChanged(ItemCollectionChangedEventArgs e)
        {
            // The layout is updated before the handlers run, so they already see the new content
            // size and item positions.
            UpdateLayout();
            if (ItemCollectionChanged != null)
            {
                ItemCollectionChanged(this, e);
            }
        }

        internal void OnCacheError(CacheErrorEventArgs e)
        {
            if (CacheError != null)
            {
                CacheError(this, e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateLayout();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole clip is cleared to the control background first, and item backgrounds,
            // including the translucent hover color, are drawn over it.
            e.Graphics.Clear(Colors.ControlBackColor);
            for (int i = 0; i < mItems.Count; i++)
            {
                // Bounds already have the scroll offset subtracted, so only items inside the
                // repainted area are drawn. The loop still visits every item.
                Rectangle bounds = layoutManager.GetItemBounds(i);
                if (bounds.IntersectsWith(e.ClipRectangle))
                {
                    CtmListViewItem item = mItems[i];
                    ItemState state = ItemState.None;
                    if (item.Selected) state |= ItemState.Selected;
                    if (item == mHoveredItem) state |= ItemState.Hovered;
                    if (item == mFocusedItem) state |= ItemState.Focused;
                    mRenderer.DrawItem(e.Graphics, item, state, bounds);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// 押した項目を選ぶ（Ctrl：選択を反転）。SelectModeのチェックボックス上ならチェックを切り替える。
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus lets DrawItem draw the focus rectangle, which it does only while the
            // control has focus.
            Focus();
            CtmListViewItem item = HitTest(e.Location);
            // A press on the check-box area changes only Checked, not the selection. This happens
            // only in SelectMode with ShowCheckBoxes on.
            if (item != null && WindowMode == WindowMode.SelectMode && ShowCheckBoxes &&
                layoutManager.GetCheckBoxBounds(item.Index).Contains(e.Location))
            {
                item.Checked = !item.Checked;
                if (ItemCheckBoxClick != null)
                {
                    ItemCheckBoxClick(this, new ItemEventArgs(item));
                }
            }
            else if (item != null && (ModifierKeys & Keys.Control) != 0)
            {
                // Ctrl toggles just this item and leaves the other selections as they are.
                item.Selected = !item.Selected;
                OnSelectionChanged();
            }
            else
            {
                // A plain press selects only the pressed item, and a press on empty space
                // deselects everything. SelectionChanged fires only if some Selected value
                // actually changed, so pressing the already sole selected item raises nothing.
                bool changed = false;
                foreach (CtmListViewItem it in mItems)
                {
                    changed |= (it.Selected != (it == item));
                    it.Selected = (it == item);
                }
                if (changed)
                {
                    OnSelectionChanged();
                }
            }
            mFocusedItem = item ?? mFocusedItem;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            CtmListViewItem item = HitTest(e.Location);
            if (item != null && ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(item, e.Location, e.Button));
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            CtmListViewItem item = HitTest(e.Location);
            if (item != null && ItemDoubleClick != null)
            {
                ItemDoubleClick(this, new ItemClickEventArgs(item, e.Location, e.Button));
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            CtmListViewItem item = HitTest(e.Location);
            // MouseOver is set true only while the pointer is over the item's check-box rectangle,
            // whatever the window mode.
            bool overCheckBox = (item != null) && layoutManager.GetCheckBoxBounds(item.Index).Contains(e.Location);
            // Hover is re-evaluated when the pointer moves to another item or crosses the
            // check-box edge inside the same item, so the check-box highlight follows the pointer.
            if (item != mHoveredItem || (item != null && item.MouseOver != overCheckBox))
            {
                if (mHoveredItem != null)
                {
                    mHoveredItem.MouseOver = false;
                }
                if (item != null)
                {
                    item.MouseOver = overCheckBox;
                }
                SetHoveredItem(item);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetHoveredItem(null);
            base.OnMouseLeave(e);
        }

        private void SetHoveredItem(CtmListViewItem item)
        {
            // ItemHover fires only when the hovered item changes, carrying the new and the
            // previous item (either may be null).
            if (item != mHoveredItem)
            {
                CtmListViewItem previous = mHoveredItem;
                mHoveredItem = item;
                if (ItemHover != null)
                {
                    ItemHover(this, new ItemHoverEventArgs(item, previous));
                }
            }
            // Repaints even for the same item, because a change in check-box MouseOver needs a
            // redraw too.
            Invalidate();
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mRenderer.Dispose();
                foreach (CtmListViewItem item in mItems)
                {
                    item.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region CtmListViewItemCollection
        /// <summary>
        /// 項目の一覧。追加した項目はアダプタと組になり、Indexが振られる。
        /// </summary>
        public class CtmListViewItemCollection : IEnumerable<CtmListViewItem>
        {
            private readonly List<CtmListViewItem> mList = new List<CtmListViewItem>();
            private readonly CtmListView mCtmListView;

            internal CtmListViewItemCollection(CtmListView owner)
            {
                mCtmListView = owner;
            }

            public int Count
            {
                get { return mList.Count; }
            }

            public CtmListViewItem this[int index]
            {
                get { return mList[index]; }
            }

            public void Add(CtmListViewItem item, CtmListViewItemAdaptor adaptor)
            {
                // The item is tied to this control and its adaptor. Its Index is the count before
                // the add, so the first item gets 0 and the third gets 2, matching its position in
                // the list.
                item.mCtmListView = mCtmListView;
                item.mAdaptor = adaptor;
                item.Index = mList.Count;
                mList.Add(item);
                // The Add event reruns the layout, so every Add recomputes rows and scroll ranges.
                mCtmListView.OnItemCollectionChanged(new ItemCollectionChangedEventArgs(CollectionChangeAction.Add, item));
            }

            /// <summary>
            /// 比較子（ExtensionComparer など）で並べ替え（同順位は元の順のまま）、Indexを振り直す
            /// </summary>
            public void Sort(IComparer<CtmListViewItem> comparer)
            {
                // ToList is needed before Clear: OrderBy is deferred, so clearing mList first
                // would leave the query nothing to sort.
                List<CtmListViewItem> sorted = mList.OrderBy(item => item, comparer).ToList();
                mList.Clear();
                mList.AddRange(sorted);
                // Index must equal the list position, because OnMouseDown and OnMouseMove pass
                // item.Index to GetCheckBoxBounds to locate the check box.
                for (int i = 0; i < mList.Count; i++)
                {
                    mList[i].Index = i;
                }
                mCtmListView.OnItemCollectionChanged(new ItemCollectionChangedEventArgs(CollectionChangeAction.Refresh, null));
            }

            public IEnumerator<CtmListViewItem> GetEnumerator()
            {
                return mList.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return mList.GetEnumerator();
            }
        }
        #endregion

        #region CtmListViewItemAdaptor
        /// <summary>
        /// 項目のキーから画像と情報を取り出すアダプタの基底
        /// </summary>
        public abstract class CtmListViewItemAdaptor : IDisposable
        {
            public abstract Image GetThumbnail(object key, Size size, UseEmbeddedThumbnails useEmbeddedThumbnails, bool useExifOrientation, bool useWIC);
            public abstract string GetSourceImage(object key);
            public abstract Utility.Tuple<ColumnType, string, object>[] GetDetails(object key, bool useWIC);
            public abstract void Dispose();
        }
        #endregion

        #region CtmListViewRenderer
        /// <summary>
        /// 項目の大きさと描画を決めるレンダラの基底。Thumbnails以外の表示と DefaultRenderer はこの描画を使う。
        /// </summary>
        public class CtmListViewRenderer : IDisposable
        {
            /// <summary>プレ現像マークのある一時フォルダ（MainProcess.m_tmpPath）</summary>
            protected string m_tmpPath
            {
                get { return MainProcess.getInstance().m_tmpPath; }
            }
            /// <summary>プレ現像中アイコンのコマ番号（0-7）</summary>
            public int m_nowCount;
            protected Image m_Predev_00 = Resources.predev_00;
            /// <summary>
            /// Frames 1 to 8 of the running icon are loaded from resources once per renderer
            /// instance.
            /// </summary>
            protected Image[] m_Predev_run = new Image[] { Resources.predev_01, Resources.predev_02, Resources.predev_03, Resources.predev_04,
                                                           Resources.predev_05, Resources.predev_06, Resources.predev_07, Resources.predev_08 };

            public CtmListView CtmListView { get; internal set; }

            public CtmListViewRenderer()
            {
            }

            public virtual void Dispose()
            {
            }

            public virtual Size MeasureItem(View view)
            {
                if (view == View.SimpleList)
                {
                    // SimpleList rows fill the client width less 8, at least 1, e.g. a client 400
                    // wide gives 392. With the 8-pixel margin the step is 400, and (400 - 8) / 400
                    // = 0 columns is raised to 1, so the list stays one column.
                    return new Size(Math.Max(CtmListView.ClientSize.Width - 8, 1), CtmListView.Font.Height + 8);
                }
                // A thumbnail cell is the thumbnail plus 8 wide and the thumbnail plus text height
                // plus 16 tall, e.g. 120x120 with Font.Height 15 gives 128x151.
                return new Size(CtmListView.ThumbnailSize.Width + 8, CtmListView.ThumbnailSize.Height + CtmListView.Font.Height + 16);
            }

            public virtual void DrawItem(Graphics g, CtmListViewItem item, ItemState state, Rectangle bounds)
            {
                CtmListViewColor colors = CtmListView.Colors;
                // Selected wins over Hovered, which wins over the plain background color.
                Color back = ((state & ItemState.Selected) != 0) ? colors.SelectedColor1 : ((state & ItemState.Hovered) != 0) ? colors.HoverColor1 : colors.BackColor;
                using (Brush brush = new SolidBrush(back))
                {
                    Utility.FillRoundedRectangle(g, brush, bounds, 4);
                }

                // For SimpleList the image is a square of the row height minus 8 at the left, and
                // the text fills the rest of the row. Thumbnails replaces both with the thumbnail
                // box at 4,4 and the text below it.
                Rectangle imageArea = new Rectangle(bounds.X + 4, bounds.Y + 4, bounds.Height - 8, bounds.Height - 8);
                Rectangle textArea = new Rectangle(imageArea.Right + 4, bounds.Y, bounds.Right - imageArea.Right - 4, bounds.Height);
                if (CtmListView.View == View.Thumbnails)
                {
                    imageArea = new Rectangle(bounds.Location + new Size(4, 4), CtmListView.ThumbnailSize);
                    textArea = new Rectangle(bounds.X, imageArea.Bottom + 4, bounds.Width, bounds.Bottom - imageArea.Bottom - 4);
                }
                Image image = item.GetCachedImage(CachedImageType.Thumbnail);
                if (image != null)
                {
                    g.DrawImage(image, Utility.GetSizedImageBounds(image, imageArea, 50, 50));
                }
                TextRenderer.DrawText(g, item.Text, CtmListView.Font, textArea, colors.ForeColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

                if (CtmListView.Focused && (state & ItemState.Focused) != 0)
                {
                    ControlPaint.DrawFocusRectangle(g, bounds);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 項目を格子に並べる。項目の大きさはレンダラの MeasureItem に余白を足したもの。
    /// </summary>
    internal class CtmListViewLayoutManager
    {
        private const int iMargin = 8;
        private readonly CtmListView mCtmListView;
        private int mCols = 1;

        public Size ItemSize { get; private set; }
        public Size ItemStep { get; private set; }
        public Size ContentSize { get; private set; }

        public CtmListViewLayoutManager(CtmListView owner)
        {
            mCtmListView = owner;
        }

        public void Update()
        {
            ItemSize = mCtmListView.mRenderer.MeasureItem(mCtmListView.View);
            ItemStep = ItemSize + new Size(iMargin, iMargin);
            // Columns are the number of whole steps that fit after the left margin, at least 1,
            // e.g. width 600 with step 136 gives 592 / 136 = 4.
            mCols = Math.Max(1, (mCtmListView.ClientSize.Width - iMargin) / ItemStep.Width);
            // Ceiling division: 10 items in 4 columns give 3 rows. No items give 0 rows and a
            // content height of just the margin, 8.
            int rows = (mCtmListView.Items.Count + mCols - 1) / mCols;
            // With 4 columns, 3 rows and a step of 136x159 the content is 4*136+8 = 552 wide by
            // 3*159+8 = 485 high.
            ContentSize = new Size(mCols * ItemStep.Width + iMargin, rows * ItemStep.Height + iMargin);
        }

        public Rectangle GetItemBounds(int index)
        {
            // Cells fill row by row: index 5 with 4 columns is column 1, row 1, at (8+136, 8+159)
            // = (144, 167) before the scroll offset is subtracted.
            return new Rectangle(new Point(iMargin + (index % mCols) * ItemStep.Width - mCtmListView.ViewOffset.X,
                                           iMargin + (index / mCols) * ItemStep.Height - mCtmListView.ViewOffset.Y), ItemSize);
        }

        /// <summary>
        /// SelectMode のファイル名の左（ファイル名はここを空けて30画素右から描かれる）
        /// </summary>
        public Rectangle GetCheckBoxBounds(int index)
        {
            Rectangle bounds = GetItemBounds(index);
            // For a cell at (8, 8) and a 120-pixel thumbnail the box is 26x18 at (12, 154).
            return new Rectangle(bounds.Left + 4, bounds.Top + 4 + mCtmListView.ThumbnailSize.Height + 22, 26, 18);
        }

        public int HitTest(Point pt)
        {
            // Undoes the margin and the scroll offset, so x and y are content coordinates measured
            // from the first cell.
            int x = pt.X + mCtmListView.ViewOffset.X - iMargin;
            int y = pt.Y + mCtmListView.ViewOffset.Y - iMargin;
            // A point misses if it falls in an 8-pixel gap (remainder past ItemSize), left of or
            // above the grid, or right of the last column. For example, x = 142 and y = 162 with
            // step 136x159 land in column 1, row 1, giving index 5.
            if (x < 0 || y < 0 || x % ItemStep.Width >= ItemSize.Width || y % ItemStep.Height >= ItemSize.Height || x / ItemStep.Width >= mCols)
            {
                return -1;
            }
            int index = (y / ItemStep.Height) * mCols + x / ItemStep.Width;
            // A point in an empty cell of the last, partly filled row gives an index at or past
            // Count, so it misses.
            return (index < mCtmListView.Items.Count) ? index : -1;
        }
    }

    /// <summary>
    /// CtmListView の配色
    /// </summary>
    public class CtmListViewColor
    {
        public Color ControlBackColor { get; set; } = Color.FromArgb(40, 40, 40);
        public Color BackColor { get; set; } = Color.FromArgb(58, 58, 58);
        public Color AlternateBackColor { get; set; } = Color.FromArgb(66, 66, 66);
        public Color ForeColor { get; set; } = Color.FromArgb(230, 230, 230);
        public Color BorderColor { get; set; } = Color.FromArgb(24, 24, 24);
        public Color UnFocusedColor1 { get; set; } = Color.FromArgb(20, 20, 20);
        public Color UnFocusedColor2 { get; set; } = Color.FromArgb(96, 96, 96);
        public Color UnFocusedBorderColor { get; set; } = Color.FromArgb(128, 128, 128);
        public Color SelectedColor1 { get; set; } = Color.FromArgb(84, 110, 150);
        public Color SelectedColor2 { get; set; } = Color.FromArgb(52, 76, 112);
        public Color SelectedBorderColor { get; set; } = Color.FromArgb(150, 180, 220);
        /// <summary>
        /// White at alpha 48, so the hover fill brightens the control background beneath it instead
        /// of covering it.
        /// </summary>
        public Color HoverColor1 { get; set; } = Color.FromArgb(48, 255, 255, 255);
        public Color HoverColor2 { get; set; } = Color.FromArgb(16, 255, 255, 255);
        public Color HoverBorderColor { get; set; } = Color.FromArgb(160, 160, 160);
        public Color DisabledBackColor { get; set; } = Color.FromArgb(72, 72, 72);
        public Color DisabledForeColor { get; set; } = Color.FromArgb(140, 140, 140);
        public Color DisabledColor1 { get; set; } = Color.FromArgb(90, 90, 90);
        public Color DisabledColor2 { get; set; } = Color.FromArgb(70, 70, 70);
        public Color DisabledBorderColor { get; set; } = Color.FromArgb(100, 100, 100);
        public Color ImageOuterBorderColor { get; set; } = Color.FromArgb(16, 16, 16);
        public Color ImageInnerBorderColor { get; set; } = Color.FromArgb(90, 90, 90);
        public Color RateBackColor { get; set; } = Color.FromArgb(110, 110, 110);
        public Color LabelColorRed { get; set; } = Color.FromArgb(190, 40, 40);
        public Color LabelColorYellow { get; set; } = Color.FromArgb(210, 190, 40);
        public Color LabelColorGreen { get; set; } = Color.FromArgb(40, 160, 60);
        public Color LabelColorBlue { get; set; } = Color.FromArgb(40, 90, 200);
        public Color LabelColorPurple { get; set; } = Color.FromArgb(140, 60, 180);
    }
}
