/*
 * Event argument types raised around CtmListView items: a base class carrying the affected item,
 * with subclasses that add the click position and buttons, the item hovered before, the collection
 * change action, or the exception and cache thread of a failed load. Every property is set only in
 * its constructor and cannot be changed afterwards. DropFileEventArgs and ColumnHoverEventArgs do
 * not derive from the item base, and ColumnHoverEventArgs carries no data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dortanex.PhotoPro.Ui.View
{
    public class ItemEventArgs : EventArgs
    {
        public CtmListViewItem Item { get; private set; }

        public ItemEventArgs(CtmListViewItem item)
        {
            Item = item;
        }
    }

    public class ItemClickEventArgs : ItemEventArgs
    {
        public Point Location { get; private set; }
        public MouseButtons Buttons { get; private set; }

        public ItemClickEventArgs(CtmListViewItem item, Point location, MouseButtons buttons) : base(item)
        {
            Location = location;
            Buttons = buttons;
        }
    }

    public class ItemHoverEventArgs : ItemEventArgs
    {
        public CtmListViewItem PreviousItem { get; private set; }

        /// <summary>
        /// Carries both the item now hovered and the one hovered before, so a handler can tell the
        /// two apart from a single event.
        /// </summary>
        public ItemHoverEventArgs(CtmListViewItem item, CtmListViewItem previousItem) : base(item)
        {
            PreviousItem = previousItem;
        }
    }

    public class ItemCollectionChangedEventArgs : ItemEventArgs
    {
        public CollectionChangeAction Action { get; private set; }

        public ItemCollectionChangedEventArgs(CollectionChangeAction action, CtmListViewItem item) : base(item)
        {
            Action = action;
        }
    }

    public class CacheErrorEventArgs : ItemEventArgs
    {
        public Exception Error { get; private set; }
        public CacheThread CacheThread { get; private set; }

        /// <summary>
        /// CtmListViewItem.GetCachedImage raises this with CacheThread.Thumbnail when the adapter
        /// throws while fetching a thumbnail.
        /// </summary>
        public CacheErrorEventArgs(CtmListViewItem item, Exception error, CacheThread cacheThread) : base(item)
        {
            Error = error;
            CacheThread = cacheThread;
        }
    }

    public class DropFileEventArgs : EventArgs
    {
        public string[] FileNames { get; private set; }

        public DropFileEventArgs(string[] fileNames)
        {
            FileNames = fileNames;
        }
    }

    public class ColumnHoverEventArgs : EventArgs
    {
    }
}
