/*
 * A list item that holds a file name, display flags and a thumbnail fetched on first use. The
 * owning CtmListView and its adapter are assigned through internal fields. The first read of
 * ThumbnailImage asks the adapter once for an image keyed by imageFileInfoItem at the view's
 * ThumbnailSize, and the item keeps that image until Dispose. Changing Selected repaints the
 * owning view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Dortanex.PhotoPro.Main.MainProcess;

namespace Dortanex.PhotoPro.Ui.View
{
    /// <summary>
    /// CtmListView の1項目。imageFileInfoItem がアダプタへ渡すキーになる。
    /// サムネイルは最初に描かれるときアダプタから取り、項目が持ち続ける。
    /// </summary>
    [TypeConverter(typeof(CtmListViewItemTypeConverter))]
    public class CtmListViewItem : IDisposable
    {
        internal CtmListView mCtmListView;
        internal CtmListView.CtmListViewItemAdaptor mAdaptor;
        private Image mThumbnail;
        /// <summary>
        /// Set before the adapter call, so a thumbnail that failed or came back null is not
        /// requested again on later reads.
        /// </summary>
        private bool mThumbnailRequested;
        private bool mSelected;

        public int Index { get; internal set; }
        public string FileName { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        /// <summary>拡張子（"."付き）</summary>
        public string extension;
        public ImageFileInfoItem imageFileInfoItem;

        // サムネイル下部のアイコン・ラベル・レーティング
        public bool mLock;
        public bool mMark;
        public bool mMono;
        public bool mHDR;
        public int LabeleColorNo;
        public int RatingNo;
        public bool Checked;
        /// <summary>チェックボックスの上にマウスがある</summary>
        public bool MouseOver;
        public bool LabelMouseOver;
        public bool RateMouseOver;
        /// <summary>描画時に記録される項目の下端中央（レーティング・ラベル欄の位置）</summary>
        public Point RateLabelLocation;

        public CtmListViewItem(string fileName, string text, object tag)
        {
            FileName = fileName;
            Text = text;
            Tag = tag;
            // Path.GetExtension keeps the dot and the case, e.g. "photo.JPG" gives ".JPG".
            extension = Path.GetExtension(fileName);
        }

        public bool Selected
        {
            get { return mSelected; }
            set
            {
                mSelected = value;
                // An item not yet in a view has no owner, so setting Selected then only stores the
                // flag. Invalidate repaints the whole view, not just this item.
                if (mCtmListView != null)
                {
                    mCtmListView.Invalidate();
                }
            }
        }

        public Image ThumbnailImage
        {
            get { return GetCachedImage(CachedImageType.Thumbnail); }
        }

        internal Image GetCachedImage(CachedImageType imageType)
        {
            // Only thumbnails are cached; every other image type returns null.
            if (imageType != CachedImageType.Thumbnail)
            {
                return null;
            }
            // With no adapter, nothing is requested and the flag stays false, so a call made after
            // the adapter is assigned still fetches. mCtmListView is dereferenced here, so the
            // owner must be set together with the adapter.
            if (!mThumbnailRequested && mAdaptor != null)
            {
                mThumbnailRequested = true;
                try
                {
                    mThumbnail = mAdaptor.GetThumbnail(imageFileInfoItem, mCtmListView.ThumbnailSize, UseEmbeddedThumbnails.Auto, true, false);
                }
                catch (Exception ex)
                {
                    // The error is reported through the view's OnCacheError, and mThumbnail stays
                    // null.
                    mCtmListView.OnCacheError(new CacheErrorEventArgs(this, ex, CacheThread.Thumbnail));
                }
            }
            return mThumbnail;
        }

        public void Dispose()
        {
            // Dispose releases the image but leaves mThumbnailRequested set, so ThumbnailImage
            // returns null afterwards instead of fetching again.
            if (mThumbnail != null)
            {
                mThumbnail.Dispose();
                mThumbnail = null;
            }
        }
    }
}
