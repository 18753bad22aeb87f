/*
 * Paints the tiles of a CtmListView in thumbnail view. A static delegate lets the host fill a list
 * of information strings for each item. TilesRenderer sizes each tile in MeasureItem and paints it
 * in DrawItem in layers: background frames, state overlays, the thumbnail, the information text,
 * status icons, label colour, rating stars, a file-flag indicator, and last the borders and focus
 * rectangle. Any other view is handed to the base renderer. CtmListView.WindowMode changes the
 * layout: select mode drops the rating strip and status icons and shows check boxes instead. A
 * designer class adds extra action lists for the control at design time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;
using Dortanex.PhotoPro.Ui.View.Properties;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// Defines a class containing renderers for use with a CtmListView
    /// </summary>
    public static class CtmListViewRenderers
    {
        #region 自プロジェクトのChapterサムネイルビュー用の描画
        //##### 自プロジェクトのサムネイルビュー用の描画 #####
        public delegate void HandleGetThumnail(CtmListViewItem item, List<string> informationList);

        /// <summary>
        /// Static, so one handler is shared by every TilesRenderer and every list view in the
        /// process. It must be assigned before painting; while it is null, tiles show no
        /// information rows.
        /// </summary>
        public static HandleGetThumnail handleGetThumnail = null;
        
        // 画像情報取得
        private static void getThumbnailInformation(CtmListViewItem item, List<string> informationList)
        {
            // With no handler the list stays empty, so the row loop in DrawItem draws nothing and
            // only the name and icons appear.
            if (handleGetThumnail != null)
            {
                // The handler appends strings to the list it is given. DrawItem draws them top to
                // bottom and gives the last two a larger font. The list is created new for each
                // item paint and cleared afterwards, so the handler always starts from an empty
                // list.
                handleGetThumnail(item, informationList);
            }
        }
        #endregion

        /// <summary>
        /// CtmListViewのデフォルトレンダラ
        /// </summary>
        public class DefaultRenderer : CtmListView.CtmListViewRenderer
        {
            /// <summary>
            /// Constructs an instance of the DefaultRenderer class
            /// </summary>
            public DefaultRenderer()
                : base()
            {
            }
        }


        /// <summary>
        /// FileIndicatorの描画処理
        /// </summary>
        public class TilesRenderer : CtmListView.CtmListViewRenderer
        {
            // ### 定数 ###
            private const int iConstWidth = 124;    // サムネイルビューのアイテム横幅
            /// <summary>
            /// Base tile height used by MeasureItem whatever the font or thumbnail height; the
            /// width constant above is the default extra width for the parameterless constructor.
            /// </summary>
            private const int iConstHeight = 154;    // サムネイルビューのアイテム高さ

            /// <summary>
            /// Created lazily by CaptionFont and released in Dispose. Only its Height is read, to
            /// size the text rows; the text itself is drawn in Verdana.
            /// </summary>
            private Font mCaptionFont;          // sub캡션 폰트 
            /// <summary>
            /// Extra width beyond the thumbnail. It is added to the tile width in MeasureItem and
            /// also sets the widths of the information rows (mTileWidth + 4) and the file name box
            /// (mTileWidth + 32).
            /// </summary>
            private int mTileWidth;		        // アイテム横幅 サムネイルビューのアイテムのイメージ部分以外でどれだけ広く表示するか
            /// <summary>
            /// Overwritten with iConstHeight on every thumbnail measure and read only there as the
            /// base height.
            /// </summary>
            private int mTextHeight;		    // 文字高 タイル表示のXXXのエリアとあとはオマケの部分で表示するエリアになります。

            ///// <summary>
            ///// サムネイルビューのClassicの際に使用するアイテムの幅を取得、設定する
            ///// </summary>
            public int TileWidth
            {
                // Returns the stored extra width; the default constructor sets it to 124.
                get
                {
                    return mTileWidth;
                }
                // Only stores the value and starts no layout pass. The new width takes effect the
                // next time the list view calls MeasureItem.
                set
                {
                    mTileWidth = value;
                }
            }
	

            /// <summary>
            /// キャプションフォントを取得する
            /// </summary>
            private Font CaptionFont
            {
                get
                {
                    // Built on first read from the owning control's font, so CtmListView must
                    // already be attached when DrawItem first asks for it. After that the same
                    // Font object is reused for the life of the renderer.
                    if (mCaptionFont == null)
                    {
                        mCaptionFont = new Font(this.CtmListView.Font, FontStyle.Bold);
                    }
                    return mCaptionFont;
                }
            }
                        
            // ####################  Constructor ############################################

            /// <summary>
            /// Constructs an instance of the TilesRenderer class
            /// </summary>
            public TilesRenderer()
                : this(iConstWidth)
            {
            }

            /// <summary>
            /// The width is stored unchecked. A smaller value narrows both the tile and the text
            /// columns drawn in DrawItem.
            /// </summary>
            public TilesRenderer(int tileWidth)
            {
                mTileWidth = tileWidth;
            }

            public override void Dispose()
            {
                // The caption font exists only if a thumbnail item has been drawn, so the null
                // check covers renderers that never painted.
                if(mCaptionFont != null)
                    mCaptionFont.Dispose();

                base.Dispose();
            }

            /// <summary>
            /// Sizes thumbnail tiles from the configured thumbnail width plus the extra tile width.
            /// For example, ThumbnailSize.Width 96 with the default mTileWidth 124 gives 96 + 4*4 +
            /// 124 = 236 wide. The height is 154, plus RateLabelHeight outside select mode.
            /// </summary>
            public override Size MeasureItem(View view)
            {
                if (view == View.Thumbnails)
                {
                    Size size = new Size();

                    // The height is fixed and does not follow ThumbnailSize.Height, so large
                    // thumbnails rely on GetSizedImageBounds to fit inside it.
                    mTextHeight = iConstHeight;

                    Size spacing = new Size(4, 4);

                    // 4 * spacing.Width adds 16 pixels of padding around the thumbnail column
                    // before the extra tile width.
                    size.Width = CtmListView.ThumbnailSize.Width + 4 * spacing.Width + mTileWidth;
                    size.Height = mTextHeight;

                    // #### レイティング表示
                    if (CtmListView.WindowMode != WindowMode.SelectMode)
                    {
                        // Adds room for the strip at the bottom where DrawItem places the label
                        // chip, label colour and stars. Those are measured upward from
                        // bounds.Bottom by RateLabelHeight, so this keeps them inside the tile.
                        size.Height = size.Height + CtmListView.RateLabelHeight;
                    }

                    return size;
                }
                else
                {
                    return base.MeasureItem(view);
                }
            }


            /// <summary>
            /// アイテムへの描画処理
            /// </summary>
            /// <param name="g">Graphic</param>
            /// <param name="item">Item</param>
            /// <param name="state">Item状態</param>
            /// <param name="bounds">Item領域</param>
            public override void DrawItem(Graphics g, CtmListViewItem item, ItemState state, Rectangle bounds)
            {
                // Only thumbnail view is custom-drawn here; every other view goes to base.DrawItem
                // at the end.
                if (CtmListView.View == View.Thumbnails)
                {
                    // 初期設定
                    Size m_TilesSpacing = new Size(4, 4);    // サムネイルビューのスペース
                    // True for odd indexes. Only the background brush choice reads it, together
                    // with a SimpleList check.
                    bool altItem = (item.Index % 2) == 1;   // アルトアイテム（listボタンシーンの偶数行を背景色をグレーに変えてるやつですよ）
                    

                    #region アイテム枠の矩形描画
                    // アイテムの枠を描く予定
                    if (CtmListView.Enabled)
                    {
                        using (Brush backgroundBrush = new SolidBrush((true == altItem) && (View.SimpleList == CtmListView.View) ? 
                            CtmListView.Colors.AlternateBackColor : CtmListView.Colors.BackColor))
                        {
                            // 内側の枠
                            using (Pen innerBorderPen = new Pen(CtmListView.Colors.UnFocusedColor2))
                            {
                                // Each frame is a pair of rectangles one pixel apart:
                                // UnFocusedColor2 at the bounds and UnFocusedColor1 shifted
                                // up-left by one, giving a two-tone edge. Width and height are
                                // reduced by one because GDI+ DrawRectangle covers x through x +
                                // width.
                                Rectangle innerBorder = new Rectangle(bounds.X + 1 - 1,
                                                                      bounds.Y + 1 - 1,
                                                                      bounds.Width - 1,
                                                                      bounds.Height - 1);
                                g.DrawRectangle(innerBorderPen, innerBorder);

                                using (Pen BorderPen = new Pen(CtmListView.Colors.UnFocusedColor1))
                                {
                                    innerBorder = new Rectangle(bounds.X + 0 - 1,
                                                                bounds.Y + 0 - 1,
                                                                bounds.Width - 1,
                                                                bounds.Height - 1);
                                    g.DrawRectangle(BorderPen, innerBorder);
                                }
                            }

                            // サムネイル画像の枠
                            using (Pen innerBorderPen2 = new Pen(CtmListView.Colors.UnFocusedColor2))
                            {
                                // The second frame pair starts 134 pixels below the tile top and
                                // runs to the bottom, outlining the lower part of the tile.
                                int WindowsThumbnailItemHeight = 134;
                                Rectangle innerBorder = new Rectangle(bounds.X + 1 - 1,
                                                                      bounds.Y + 1 - 1 + WindowsThumbnailItemHeight,
                                                                      bounds.Width - 1,
                                                                      bounds.Height - 1 - WindowsThumbnailItemHeight);
                                g.DrawRectangle(innerBorderPen2, innerBorder);

                                using (Pen BolderPen = new Pen(CtmListView.Colors.UnFocusedColor1))
                                {
                                    innerBorder = new Rectangle(bounds.X + 0 - 1,
                                                                bounds.Y + 0 - 1 + WindowsThumbnailItemHeight,
                                                                bounds.Width - 1,
                                                                bounds.Height - 1 - WindowsThumbnailItemHeight);
                                    g.DrawRectangle(BolderPen, innerBorder);
                                }
                            }

                            // テクスト情報表示部の枠
                            // テキストの背景付き矩形領域
                            using (Brush tmpBrush = new SolidBrush(Color.FromArgb(77, 77, 77)))
                            {
                                // A dark grey panel starts 120 pixels from the left edge. Its
                                // bottom margin is 22, or 40 outside select mode. For example, a
                                // 236 x 184 tile in normal mode gets a 116 x 143 panel (184 - 40,
                                // starting 1 pixel down).
                                int tmpWidthInfoAreaLeftPos = 120;
                                int margineBottom = 22;
                                if (CtmListView.WindowMode != WindowMode.SelectMode)
                                {
                                    margineBottom += 18;    // レイティング領域分
                                }
                                Rectangle backgroundBounds = new Rectangle(bounds.X + tmpWidthInfoAreaLeftPos, bounds.Y + 1,
                                                                            bounds.Width - tmpWidthInfoAreaLeftPos, bounds.Height - margineBottom);
                                g.FillRectangle(tmpBrush, backgroundBounds);
                            }
                        }
                    }
                    else
                    {
                        // 　# gray
                        using (Brush backgroundBrush = new SolidBrush(CtmListView.Colors.DisabledBackColor))
                        {
                            // When the whole control is disabled, the tile gets only a flat fill,
                            // with no frames or dark panel.
                            g.FillRectangle(backgroundBrush, bounds);
                        }
                    }
                    #endregion

                    #region 揮発的アイテム枠の描画
                    // アイテムの枠を上塗りする
                    if ((state & ItemState.Disabled) != 0)         // 　# disabled
                    {
                        // Gradient overlay for the item's own Disabled state, separate from the
                        // control-level disabled fill above. It takes precedence over the selected
                        // highlight.
                        using (Brush fs = new LinearGradientBrush(bounds, CtmListView.Colors.DisabledColor1, CtmListView.Colors.DisabledColor2, LinearGradientMode.Vertical))
                        {
                            Utility.FillRoundedRectangle(g, fs, bounds, 4);
                        }
                    }
                    else if (((state & ItemState.Selected) != 0) ||           //##### selected #####   非選択＋ローオーバー＋選択
                             (((state & ItemState.Selected) != 0) && ((state & ItemState.Hovered) != 0)) ||
                             item.Index == CtmListView.OtherFocusIndex)
                    {
                        // Selected items, and the item at OtherFocusIndex even when it is not
                        // selected, get a gradient fill. The frame pairs are then drawn again so
                        // they stay visible over it. The corner radius is 2 in SimpleList and 4
                        // otherwise.
                        using (Brush fs = new LinearGradientBrush(bounds, CtmListView.Colors.SelectedColor1, CtmListView.Colors.SelectedColor2, LinearGradientMode.Vertical))
                        {
                           // どの行かで角を丸くするか四角とかにするかしています
                           Utility.FillRoundedRectangle(g, fs, bounds, (View.SimpleList == CtmListView.View) ? 2 : 4);

                            // 内側の枠  アクティブ背景色を塗りつぶし、選択時の枠色
                            using (Pen innerBorderPen = new Pen(CtmListView.Colors.UnFocusedColor2))
                            {
                                Rectangle innerBorder = new Rectangle(bounds.X + 1 - 1,
                                                                      bounds.Y + 1 - 1,
                                                                      bounds.Width - 1,
                                                                      bounds.Height - 1);
                                g.DrawRectangle(innerBorderPen, innerBorder);

                                using (Pen BorderPen = new Pen(CtmListView.Colors.UnFocusedColor1))
                                {
                                    innerBorder = new Rectangle(bounds.X + 0 - 1,
                                                                bounds.Y + 0 - 1,
                                                                bounds.Width - 1,
                                                                bounds.Height - 1);
                                    g.DrawRectangle(BorderPen, innerBorder);
                                }
                            }

                            // サムネイル画像の枠
                            using (Pen innerBorderPen2 = new Pen(CtmListView.Colors.UnFocusedColor2))
                            {
                                int WindowsThumbnailItemHeight = 134;
                                Rectangle innerBorder = new Rectangle(bounds.X + 1 - 1,
                                                                      bounds.Y + 1 - 1 + WindowsThumbnailItemHeight,
                                                                      bounds.Width - 1,
                                                                      bounds.Height - 1 - WindowsThumbnailItemHeight);
                                g.DrawRectangle(innerBorderPen2, innerBorder);

                                using (Pen BorderPen2 = new Pen(CtmListView.Colors.UnFocusedColor1))
                                {
                                    innerBorder = new Rectangle(bounds.X + 0 - 1,
                                                                bounds.Y + 0 - 1 + WindowsThumbnailItemHeight,
                                                                bounds.Width - 1,
                                                                bounds.Height - 1 - WindowsThumbnailItemHeight);
                                    g.DrawRectangle(BorderPen2, innerBorder);
                                }
                            }
                        }
                    }
                    // This is a separate if rather than an else branch, so a hovered item that is
                    // also selected or disabled gets the hover gradient painted on top of that
                    // fill.
                    if ((state & ItemState.Hovered) != 0)     // ##### hover #####   ハイライト描画
                    {
                        using (Brush fs = new LinearGradientBrush(bounds, CtmListView.Colors.HoverColor1, CtmListView.Colors.HoverColor2, LinearGradientMode.Vertical))
                        {
                            // 　## リストも詳細も両方角丸矩形にさせてますが・・・
                            Utility.FillRoundedRectangle(g, fs, bounds, 4);
                        }
                    }
                    #endregion


                    // -----------------------------------------------------------------------------
                    #region サムネイル部描画
                    Image thumbnailImage = item.GetCachedImage(CachedImageType.Thumbnail);
                    // Without a cached thumbnail the image and its borders are skipped, but text,
                    // icons and borders are still drawn.
                    if (thumbnailImage != null)
                    {
                        // 　#　ボーダーラインを意識したレイアウトです
                        Rectangle bounds2 = Utility.GetSizedImageBounds(thumbnailImage, new Rectangle(bounds.Location + m_TilesSpacing,
                                                                        CtmListView.ThumbnailSize), 0, 50);
                        // The sized image is moved 10 pixels down. Images taller than wide are
                        // also moved 19 pixels right, so portrait thumbnails sit further in from
                        // the left edge.
                        bounds2.Y += 10;
                        if (thumbnailImage.Width < thumbnailImage.Height)
                        {
                            bounds2.X += 19;
                        }
                        g.DrawImage(
                            thumbnailImage,
                            bounds2);

                        // Both borders are skipped when either drawn side is 32 pixels or less, as
                        // the inline note says.
                        if (Math.Min(bounds2.Width, bounds2.Height) > 32) // preview image is too small if less than 32 pixels on any of the two sides
                        {
                            using (var outerBorderPen = new Pen(CtmListView.Colors.ImageOuterBorderColor))
                            {
                                g.DrawRectangle(outerBorderPen, bounds2);
                            }

                            // The inner border tests the configured ThumbnailSize rather than the
                            // drawn image size, so a small image in a large slot still gets it if
                            // it passed the check above.
                            if (Math.Min(CtmListView.ThumbnailSize.Width, CtmListView.ThumbnailSize.Height) > 32)
                            {
                                using (var innerBorderPen = new Pen(CtmListView.Colors.ImageInnerBorderColor))
                                {
                                    g.DrawRectangle(innerBorderPen, Rectangle.Inflate(bounds2, -1, -1));
                                }
                            }
                        }
                    }
                    #endregion


                    #region タイトル部描画
                    // The whole text, icon, rating and indicator section is skipped when the
                    // thumbnail height is below ThumbInfoLimitSize. In that case RateLabelLocation
                    // is not refreshed either.
                    if (CtmListView.ThumbnailSize.Height >= CtmListView.ThumbInfoLimitSize)    // ## サムネイルの縦サイズがしきい値以上であれば表示
                    {
                        // The caption font height sets the height of every text row and the name
                        // box, even though the text is drawn in Verdana at other sizes.
                        int iTextHeigt = CaptionFont.Height;          // キャプションフォント高
                        using (StringFormat captionFormat = new StringFormat())
                        {
                            Color textColor = CtmListView.Colors.ForeColor;
                            if ((state & ItemState.Disabled) != 0)
                            {
                                textColor = CtmListView.Colors.DisabledForeColor;
                            }

                            // TextRenderer => System.Drawing.Graphics.DrawStringよりも最適化改善されています
                            // #### フォント「Verdana」をここで使うぐらいです
                            String tmp_fontStr = "Verdana";
                            Rectangle rctColmun;
                            Font tmpFont;
                            // 情報表示部
                            int fontSize = 7;
                            // tmpFont is replaced several times below. Each replacement first
                            // disposes the previous font, so every Font created here is released
                            // before the method leaves the block.
                            tmpFont = new Font(tmp_fontStr, fontSize);

                            // Row pitch is 4 * 3 = 12 pixels between information lines.
                            int tmpInfoYPosOffset = m_TilesSpacing.Height * 3;
                            int lastRowHeight = 2;
                            int imageDispXPos;
                            int imageDispYPos;

                            List<string> PhotoProInformationList = new List<string>();
                            // A new list is filled for each item on each paint, so a handler that
                            // reads item state sees current values every repaint.
                            CtmListViewRenderers.getThumbnailInformation(item, PhotoProInformationList);

                            // タイトル部　ファイル名＿トラン文字　ロック部
                            int namePosX = bounds.Left + 4 + 2 * m_TilesSpacing.Width + CtmListView.ThumbnailSize.Width;
                            // The rows start to the right of the thumbnail column. For example,
                            // with bounds.Left 0, Top 0 and ThumbnailSize.Width 96, the first row
                            // is at x = 0 + 4 + 8 + 96 = 108, y = 8.
                            int namePosY = (bounds.Top + 2 * m_TilesSpacing.Height);

                            for(int cnt = 0; cnt < PhotoProInformationList.Count; cnt++)
                            {
                                // The last two entries use 8 pt and all earlier ones 7 pt. With
                                // five entries, indexes 0 to 2 are 7 pt at y offsets 8, 20 and 32,
                                // and indexes 3 and 4 are 8 pt at 44 and 56. The 8 pt font is
                                // rebuilt on each of those two passes. With one entry, that entry
                                // gets 8 pt.
                                if(cnt >= PhotoProInformationList.Count - 2)
                                {
                                    // 항목1.Locked/항목2.ファイル名 조정
                                    fontSize = 8;
                                    tmpFont.Dispose();
                                    tmpFont = new Font(tmp_fontStr, fontSize);                              
                                    
                                }
                                // Each row is clipped to mTileWidth + 4 wide and one caption-font
                                // height tall; EndEllipsis cuts long text with an ellipsis instead
                                // of wrapping.
                                rctColmun = new Rectangle(namePosX, namePosY, mTileWidth + 4, iTextHeigt);
                                TextRenderer.DrawText(g, PhotoProInformationList[cnt], tmpFont, rctColmun, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                                                                
                                // 行Y位置替える
                                namePosY += tmpInfoYPosOffset;
                            }
                            // The list is emptied after drawing; the next paint builds a fresh
                            // list anyway.
                            PhotoProInformationList.Clear();


                            float verIconSize = 6.25f;
                            tmpFont.Dispose();
                            // Smaller font for the file name line under the thumbnail.
                            tmpFont = new Font(tmp_fontStr, verIconSize);

                            namePosX = bounds.Left + 4;
                            // The name line sits 24 pixels below the bottom of the thumbnail slot
                            // (Top + 4 + ThumbnailSize.Height + 24).
                            namePosY = bounds.Top + m_TilesSpacing.Height + CtmListView.ThumbnailSize.Height + 24;

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // Normal mode shows item.Text unchanged. Select mode drops the
                                // extension and starts 30 pixels further right, leaving space for
                                // the check box.
                                rctColmun = new Rectangle(namePosX, namePosY, mTileWidth + 32, iTextHeigt);
                                TextRenderer.DrawText(g, item.Text, tmpFont, rctColmun, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                            }
                            else
                            {
                                rctColmun = new Rectangle(namePosX + 30, namePosY, mTileWidth + 32, iTextHeigt);
                                TextRenderer.DrawText(g, Path.GetFileNameWithoutExtension(item.Text), tmpFont, rctColmun, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                            }

                            // The icon section below draws only images, so the last font is
                            // released here.
                            tmpFont.Dispose();

                            // サムネイル下部　アイコン
                            lastRowHeight = 2;
                            // imageDispXPos carries the running X of the icon row; each icon
                            // advances it past the previous icon plus a 2-pixel gap
                            // (lastRowHeight).
                            imageDispXPos = 0;
                            imageDispYPos = 0;

                            // サムネビュー時のアイコン情報
                            // LOCK画像読み込み
                            Image imgLockBit = null;
                            Image bmpMark = null;
                            Image bmpMono = null;
                            Image imgHdrBit = null;
                            Image imageExBmp = null;
                            Image imgLabel = null;
                            Image imgstatic = null;

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            { 
                                // The lock icon goes at the right edge of rctColmun, the name box
                                // just drawn. The name drawing must therefore come first, or the
                                // icon row would use the information-row rectangle.
                                if (item.mLock == true) { imgLockBit = Resources.ico_lock_; }
                                else { imgLockBit = Resources.ico_nonlock; }
                                g.DrawImage(imgLockBit, imageDispXPos = rctColmun.X + rctColmun.Width, rctColmun.Y + lastRowHeight, imgLockBit.Width, imgLockBit.Height);
                            }
                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                if (item.mMark == true) 
                                { bmpMark = Resources.ico_mark; }
                                else 
                                { bmpMark = Resources.ico_nonmark; }
                                // The mark icon's X is advanced by the lock icon's width.
                                // imgLockBit is set in the block above under the same WindowMode
                                // check, so both blocks run together or not at all.
                                g.DrawImage(bmpMark, imageDispXPos = imageDispXPos + (imgLockBit.Width + lastRowHeight), rctColmun.Y + lastRowHeight, bmpMark.Width, bmpMark.Height);
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                if (item.mMono == true) { bmpMono = Resources.ico_mono; }
                                else { bmpMono = Resources.ico_nonmono; }
                                // The mono and HDR icons sit 4 pixels below the row top, while
                                // lock and mark sit 2 pixels below it.
                                g.DrawImage(bmpMono, imageDispXPos = imageDispXPos + (bmpMark.Width + lastRowHeight), rctColmun.Y + 4, bmpMono.Width, bmpMono.Height);
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                if (item.mHDR == true) { imgHdrBit = Resources.ico_hdrgainmap; }
                                else { imgHdrBit = Resources.ico_nonhdrgainmap; }
                                g.DrawImage(imgHdrBit, imageDispXPos = imageDispXPos + (imgHdrBit.Width + lastRowHeight), rctColmun.Y + 4, imgHdrBit.Width, imgHdrBit.Height);
                            }

                            // スチル情報
                            // 拡張子によって、アイコン切り替え
                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // A null extension shows no type icon. Extensions are compared
                                // lowercased, and one that matches none of the branches leaves
                                // imageExBmp null, so nothing is drawn. The gap after the HDR icon
                                // is 3 pixels for JPEG and TIFF and 6 for the others.
                                if (item.extension != null)
                                {
                                    // 拡張子が取得されているとき
                                    if ((item.extension.ToLower() == ".jpg") || (item.extension.ToLower() == ".jpeg") || (item.extension.ToLower() == ".jpe"))// JPG;
                                    {
                                        imageExBmp = Resources.jpg_ico;
                                        imageDispXPos += imgHdrBit.Width + 3;
                                    }
                                    else if (item.extension.ToLower() == ".tif" || item.extension.ToLower() == ".tiff")// TIF;
                                    {
                                        imageExBmp = Resources.Tiff_ico;
                                        imageDispXPos += imgHdrBit.Width + 3;
                                    }
                                    else if (item.extension.ToLower() == ".x3f")// X3F;
                                    {
                                        imageExBmp = Resources.X3F_ico;
                                        imageDispXPos += imgHdrBit.Width + 6;
                                    }
                                    else if (item.extension.ToLower() == ".x3i")// X3I;
                                    {
                                        imageExBmp = Resources.X3I_ico;
                                        imageDispXPos += imgHdrBit.Width + 6;
                                    }
                                    else if (item.extension.ToLower() == ".avi")// AVI;
                                    {
                                        imageExBmp = Resources.Avi_ico;
                                        imageDispXPos += imgHdrBit.Width + 6;
                                    }
                                    else if (item.extension == ".X3I")// X3I;
                                    {
                                        imageExBmp = Resources.X3I_ico;
                                        imageDispXPos += imgHdrBit.Width + 6;
                                    }
                                    else if (item.extension == ".AVI")// AVI;
                                    {
                                        imageExBmp = Resources.Avi_ico;
                                        imageDispXPos += imgHdrBit.Width + 6;
                                    }
                                    else if ((item.imageFileInfoItem.imageFileInfo.FileType == EmFileType.FileType_DortanexCDNG_CS) || (item.extension.ToLower() == ".xmp"))
                                    {
                                        imageExBmp = Resources.file_CinemaDNG;
                                        imageDispXPos += imgHdrBit.Width + 3 + 3;
                                    }
                                    else if (item.extension.ToLower() == ".dng")
                                    {
                                        imageExBmp = Resources.file_DNG;
                                        imageDispXPos += imgHdrBit.Width + 3 + 3;
                                    }

                                    if (imageExBmp != null)
                                    {
                                        g.DrawImage(imageExBmp, imageDispXPos, rctColmun.Y + 5, imageExBmp.Width, imageExBmp.Height);
                                    }
                                }
                            }

                            // チェックボックス
                            if (CtmListView.WindowMode == WindowMode.SelectMode)
                            {
                                if (CtmListView.ShowCheckBoxes)
                                {
                                    // The check box area comes from the layout manager rather than
                                    // from bounds. The image is centred in it using the
                                    // ChkBox_Stay size. For example, a 20-pixel-wide area and a
                                    // 14-pixel image put it 3 pixels in.
                                    Rectangle bRect = CtmListView.layoutManager.GetCheckBoxBounds(item.Index);

                                    Size b = Resources.ChkBox_Stay.Size;

                                    PointF drawLoc = new PointF(bRect.X + ((float)bRect.Width - (float)b.Width) / 2F,
                                                          bRect.Y + ((float)bRect.Height - (float)b.Height) / 2F);

                                    // The rollover image replaces the resting box while the mouse
                                    // is over the item; the Check image is then drawn over
                                    // whichever box is shown when the item is checked.
                                    if (item.MouseOver == true)
                                    {
                                        imgstatic = Resources.ChkBox_rollover;
                                    }
                                    else
                                    {
                                        imgstatic = Resources.ChkBox_Stay;
                                    }
                                    g.DrawImage(imgstatic, drawLoc.X, drawLoc.Y, imgstatic.Width, imgstatic.Height);

                                    if (item.Checked == true)
                                    {
                                        imgLabel = Resources.Check;

                                        g.DrawImage(imgLabel, drawLoc.X, drawLoc.Y, imgLabel.Width, imgLabel.Height);
                                    }
                                }
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // The label chip appears only while the label area is hovered or
                                // the item is selected. LabeleColorNo 1 to 5 picks red, yellow,
                                // green, blue or purple; any other value keeps rabel_off.
                                if (item.LabelMouseOver || item.Selected)
                                {
                                    Image imgRabel = Resources.rabel_off;             // ##### ポイントする時のピコピコ

                                    if (item.LabeleColorNo == 1)
                                    {
                                        imgRabel = Resources.rabel_red;
                                    }
                                    else if (item.LabeleColorNo == 2)
                                    {
                                        imgRabel = Resources.rabel_yellow;
                                    }
                                    else if (item.LabeleColorNo == 3)
                                    {
                                        imgRabel = Resources.rabel_green;
                                    }
                                    else if (item.LabeleColorNo == 4)
                                    {
                                        imgRabel = Resources.rabel_blue;
                                    }
                                    else if (item.LabeleColorNo == 5)
                                    {
                                        imgRabel = Resources.rabel_purple;
                                    }

                                    // The chip sits 18 pixels in from the right edge and 2 pixels
                                    // below the top of the bottom strip (bounds.Bottom -
                                    // RateLabelHeight).
                                    PointF drawLoc = new PointF((float)bounds.Left + bounds.Width - 18, (float)bounds.Top + bounds.Height - CtmListView.RateLabelHeight + 2);
                                    // ##### ポイントする時にやるピコピコするラベル #####
                                    if (item.LabelMouseOver)
                                    {
                                        // On hover, a RateBackColor patch 1 pixel larger on each
                                        // side is filled behind the chip before the chip is drawn.
                                        Rectangle labelRect = new Rectangle((int)drawLoc.X - 1, (int)drawLoc.Y - 1, imgRabel.Width + 2, imgRabel.Height + 2);
                                        Brush background = new SolidBrush(CtmListView.Colors.RateBackColor);
                                        g.FillRectangle(background, labelRect);
                                        background.Dispose();
                                    }
                                    g.DrawImage(imgRabel, drawLoc.X, drawLoc.Y, imgRabel.Width, imgRabel.Height);
                                }

                                //      ラベル色がある場合は表示する　
                                if (item.LabeleColorNo != 0)
                                {
                                    // A 19-pixel band across the bottom strip, inset one pixel on
                                    // each side, is filled with the label colour. A non-zero value
                                    // outside 1 to 5 fills it with the plain BackColor.
                                    Rectangle labbelColorRect = new Rectangle(bounds.Left + 1, bounds.Top + bounds.Height - CtmListView.RateLabelHeight, bounds.Width - 2, 19);
                                    Brush labbelColorbackground = new SolidBrush(CtmListView.Colors.BackColor);     // #### ラベル色によってサムネイル下部を色を変えてるやつです

                                    if (item.LabeleColorNo == 1)
                                    {
                                        labbelColorbackground = new SolidBrush(CtmListView.Colors.LabelColorRed);
                                    }
                                    else if (item.LabeleColorNo == 2)
                                    {
                                        labbelColorbackground = new SolidBrush(CtmListView.Colors.LabelColorYellow);
                                    }
                                    else if (item.LabeleColorNo == 3)
                                    {
                                        labbelColorbackground = new SolidBrush(CtmListView.Colors.LabelColorGreen);
                                    }
                                    else if (item.LabeleColorNo == 4)
                                    {
                                        labbelColorbackground = new SolidBrush(CtmListView.Colors.LabelColorBlue);
                                    }
                                    else if (item.LabeleColorNo == 5)
                                    {
                                        labbelColorbackground = new SolidBrush(CtmListView.Colors.LabelColorPurple);
                                    }

                                    g.FillRectangle(labbelColorbackground, labbelColorRect);
                                    labbelColorbackground.Dispose();
                                }
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // レート(カーソル)
                                if (item.RateMouseOver)
                                {
                                    // Hover backdrop for the stars, 54 x 12, starting 26 pixels
                                    // left of the tile centre so it covers the star row drawn
                                    // below.
                                    Rectangle rateRect = new Rectangle(bounds.Left + bounds.Width / 2 - 26, bounds.Top + bounds.Height - CtmListView.RateLabelHeight + 2, 54, 12);
                                    Brush background = new SolidBrush(CtmListView.Colors.RateBackColor);
                                    g.FillRectangle(background, rateRect);
                                    background.Dispose();
                                }

                                // レート
                                Image imgRateBit = null;
                                // Always draws five stars, the first RatingNo of them lit. For
                                // example, RatingNo 3 gives three rate_on and two rate_off. Star X
                                // offsets from the centre are -22, -12, -2, 8 and 18. A RatingNo
                                // of 0 or below lights none, and 5 or more lights all.
                                for (int i = 0; i < 5; i++)
                                {
                                    if (i < item.RatingNo)
                                    {
                                        imgRateBit = Resources.rate_on;
                                    }
                                    else
                                    {
                                        imgRateBit = Resources.rate_off;
                                    }
                                    // 星の表示位置調整
                                    PointF drawLoc = new PointF((float)bounds.Left + bounds.Width / 2f - 22 + i * 10, (float)bounds.Top + bounds.Height - (float)CtmListView.RateLabelHeight / 2 - 4);
                                    g.DrawImage(imgRateBit, drawLoc.X, drawLoc.Y, imgRateBit.Width, imgRateBit.Height);
                                }
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // #### アイコン表示関係の揮発的表示
                                // Predev表示
                                imageDispXPos = bounds.Left + CtmListView.ThumbnailSize.Width - 9;
                                // The indicator is anchored near the bottom right of the thumbnail
                                // slot: X = Left + ThumbnailSize.Width - 9, Y = Top + 4 +
                                // ThumbnailSize.Height - 2.
                                imageDispYPos = bounds.Top + m_TilesSpacing.Height + CtmListView.ThumbnailSize.Height - 2;

                                Image png_pdevIcon = null;
                                // The state comes from files in m_tmpPath, named by the decimal
                                // GetHashCode of item.FileName, and is checked on every paint. A
                                // ".LOCK" file shows the m_Predev_run frame at m_nowCount.
                                // Otherwise, a file with no suffix shows m_Predev_00.
                                if (File.Exists(m_tmpPath + "\\" + item.FileName.GetHashCode().ToString() + ".LOCK"))
                                {
                                    png_pdevIcon = m_Predev_run[m_nowCount];
                                }
                                else if (File.Exists(m_tmpPath + "\\" + item.FileName.GetHashCode().ToString()))
                                {
                                    png_pdevIcon = m_Predev_00;
                                }
                                // A ".DEL" file overrides both results above: m_Predev_00 is shown
                                // when m_nowCount is 0, 2, 4 or 6, and nothing for any other
                                // count.
                                if (File.Exists(m_tmpPath + "\\" + item.FileName.GetHashCode().ToString() + ".DEL"))
                                {
                                    switch (m_nowCount)
                                    {
                                        case 0:
                                        case 2:
                                        case 4:
                                        case 6:
                                            png_pdevIcon = m_Predev_00;
                                            break;
                                        default:
                                            png_pdevIcon = null;
                                            break;
                                    }
                                }

                                if (png_pdevIcon != null)
                                {
                                    PointF drawLoc = new PointF(imageDispXPos, imageDispYPos);

                                    // A half-transparent black square, twice the icon size and
                                    // starting 3 pixels up-left of the anchor, is drawn only when
                                    // the item's ThumbnailImage is larger than 140 on both sides.
                                    if (item.ThumbnailImage != null)
                                    {
                                        // サムネが大きい場合は濃い背景
                                        if (item.ThumbnailImage.Size.Width > 140)
                                        {
                                            if (item.ThumbnailImage.Size.Height > 140)
                                            {
                                                // 背景色画像
                                                SolidBrush PreDevBackBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
                                                g.FillRectangle(PreDevBackBrush, drawLoc.X - 3, drawLoc.Y - 3, png_pdevIcon.Width * 2, png_pdevIcon.Height * 2);
                                            }
                                        }
                                    }

                                    // The icon itself is drawn 2 pixels right and 1 down from the
                                    // anchor, at its natural size.
                                    g.DrawImage(png_pdevIcon, drawLoc.X + 2.0f, drawLoc.Y + 1.0f, png_pdevIcon.Width, png_pdevIcon.Height);
                                }
                            }

                            if (CtmListView.WindowMode != WindowMode.SelectMode)
                            {
                                // Stores the tile's bottom-centre point on the item each time the
                                // info section is painted outside select mode; select mode leaves
                                // the previous value untouched.
                                item.RateLabelLocation = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height);
                            }
                        }
                    }
                    #endregion

                    // アクティブビューの時の枠線の色
                    #region アクティブ部枠線部
                    using (Pen fs = new Pen(Color.FromArgb(128, CtmListView.Colors.ControlBackColor)))
                    {
                        // A half-transparent ControlBackColor outline, inset by one pixel, is
                        // drawn on every thumbnail tile before the state border.
                        Utility.DrawRoundedRectangle(g, fs, bounds.Left + 1, bounds.Top + 1, bounds.Width - 3, bounds.Height - 3, 4);
                    }
                    // Exactly one state border follows: disabled first, then selected with the
                    // control focused, then selected without focus, then unselected.
                    if ((state & ItemState.Disabled) != 0)
                    {
                        using (Pen disabledborder = new Pen(CtmListView.Colors.DisabledBorderColor))
                        {
                            Utility.DrawRoundedRectangle(g, disabledborder, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1, 4);
                        }
                    }
                    else if (CtmListView.Focused &&
                             ((state & ItemState.Selected) != 0))
                    {
                        // With DispSelFrame on, a selected item gets a 2-pixel white frame whether
                        // the control has focus or not. This also suppresses the dashed focus
                        // rectangle at the end.
                        if (CtmListView.DispSelFrame == true)
                        {
                            using (Pen selborder = new Pen(Color.White, 2))
                            {
                                Utility.DrawRoundedRectangle(g, selborder, bounds.Left + 1, bounds.Top + 1, bounds.Width - 4, bounds.Height - 3, 4);
                            }
                        }
                        else
                        {
                            using (Pen selborder = new Pen(CtmListView.Colors.SelectedBorderColor))
                            {
                                Utility.DrawRoundedRectangle(g, selborder, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1, 4);
                            }
                        }
                    }
                    else if ((CtmListView.Focused == false) &&
                             ((state & ItemState.Selected) != 0))
                    {
                        if (CtmListView.DispSelFrame == true)
                        {
                            using (Pen selborder = new Pen(Color.White, 2))
                            {
                                Utility.DrawRoundedRectangle(g, selborder, bounds.Left + 1, bounds.Top + 1, bounds.Width - 4, bounds.Height - 3, 4);
                            }
                        }
                        else
                        {
                            using (Pen unselborder2 = new Pen(CtmListView.Colors.UnFocusedBorderColor))
                            {
                                Utility.DrawRoundedRectangle(g, unselborder2, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1, 4);
                            }
                        }

                    }
                    else if ((state & ItemState.Selected) == 0)
                    {
                        using (Pen border = new Pen(CtmListView.Colors.BorderColor))
                        {
                            Utility.DrawRoundedRectangle(g, border, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1, 4);
                        }
                    }

                    // The hover border is drawn only while the control has focus, on top of
                    // whichever state border was drawn.
                    if (CtmListView.Focused &&
                        ((state & ItemState.Hovered) != 0))
                    {
                        using (Pen hoverborder = new Pen(CtmListView.Colors.HoverBorderColor))
                        {
                            Utility.DrawRoundedRectangle(g, hoverborder, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1, 4);
                        }
                    }
                    #endregion

                    // #### フォーカス枠（破線）を表示します
                    if (CtmListView.DispSelFrame == false)
                    {
                        // The dashed focus rectangle needs DispSelFrame off, the control focused
                        // and the item in the Focused state.
                        if (CtmListView.Focused && (state & ItemState.Focused) != 0)
                        {
                            ControlPaint.DrawFocusRectangle(g, bounds);
                        }
                    }
                }
                else
                {
                    // Non-thumbnail views get the base renderer's drawing unchanged.
                    base.DrawItem(g, item, state, bounds);
                }
            }
        }
    }

    /// <summary>
    /// A class with no members; nothing in this file creates or refers to it.
    /// </summary>
    class NamespaceDoc
    {
    }

    /// <summary>
    /// Design-time designer that extends the control's smart-tag actions.
    /// </summary>
    class CtmListViewDesigner : System.Windows.Forms.Design.ControlDesigner
    {

        /// <summary>
        /// Cached on first read so the extra list is added only once.
        /// </summary>
        private System.ComponentModel.Design.DesignerActionListCollection actionLists;

        public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
        {
            get
            {
                // The base lists are fetched once and CtmListViewActionLists for the designed
                // component is appended. Later reads return the same collection, so the extra list
                // is never added twice.
                if (actionLists == null)
                {
                    actionLists = base.ActionLists;
                    actionLists.Add(new CtmListViewActionLists(Component));
                }
                return actionLists;
            }
        }
    }
}
