/*
 * Enumerations for the custom list view's caching, column headers and item drawing; ColumnState is
 * the only one marked as flags, so it is the only one whose values are meant to be combined.
 */
using System;

namespace Dortanex.PhotoPro.Ui.View
{
    public enum CacheMode
    {
        OnDemand = 0,
        Continuous = 1
    }

    public enum CacheState
    {
        Unknown = 0,
        Cached = 1,
        Error = 2
    }

    public enum CacheThread
    {
        Thumbnail = 0,
        Details = 1
    }

    internal enum CachedImageType
    {
        Thumbnail = 0,
        SmallIcon = 1,
        LargeIcon = 2
    }

    /// <summary>
    /// Each value is a single bit, so states combine: a hovered sort column is Hovered | SortColumn
    /// = 9, and None (0) means no state is set.
    /// </summary>
    [Flags]
    public enum ColumnState
    {
        None = 0,
        Hovered = 1,
        SeparatorHovered = 2,
        SeparatorSelected = 4,
        SortColumn = 8
    }

    public enum ColumnType
    {
        /// <summary>
        /// Custom is 0, so a ColumnType left at its default reads as Custom;
        /// FileSystemAdaptor.GetDetails tags each value it returns with one of these members.
        /// </summary>
        Custom = 0,
        Name = 1,
        DateAccessed = 2,
        DateCreated = 3,
        DateModified = 4,
        FileType = 5,
        FileName = 6,
        FilePath = 7,
        FileSize = 8,
        Dimensions = 9,
        Resolution = 10,
        ImageDescription = 11,
        EquipmentModel = 12,
        DateTaken = 13,
        Artist = 14,
        Copyright = 15,
        ExposureTime = 16,
        FNumber = 17,
        ISOSpeed = 18,
        UserComment = 19,
        Rating = 20,
        Software = 21,
        FocalLength = 22
    }

    public enum ItemDrawOrder
    {
        ItemIndex = 0,
        ZOrder = 1,
        HoveredNormalSelected = 2,
        HoveredSelectedNormal = 3,
        NormalHoveredSelected = 4,
        NormalSelectedHovered = 5,
        SelectedHoveredNormal = 6,
        SelectedNormalHovered = 7
    }
}
