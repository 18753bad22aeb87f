namespace Dortanex.PhotoPro.Common
{
    /// <summary>Print source</summary>
    public enum EmPrintSource : int
    {
        /// <summary>Print all</summary>
        ALL_SOURCE = 0,

        /// <summary>Print marked</summary>
        MARK_SOURCE,

        /// <summary>Print selected</summary>
        SELECT_SOURCE,
    }
}
