/*
 * Sorts list items by file extension, ignoring case, by a fixed group ranking: .x3f, then .x3i,
 * then .jpg/.jpeg, then .tif/.tiff, with .avi last. Order flips the sign of the final result for
 * descending sorts. An extension outside these groups is placed by reversing how the ranked
 * extension compares against it.
 */
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Ui.View
{
    public class ExtensionComparer : IComparer<CtmListViewItem>
    {
        /// <summary>
        /// The constructor sets it, but it is public, so the sort direction can change without
        /// creating a new comparer.
        /// </summary>
        public ORDER Order { get; set; }

        public ExtensionComparer(ORDER order)
        {
            Order = order;
        }

        public int Compare(CtmListViewItem x, CtmListViewItem y)
        {
            CtmListViewItem dataX = x;
            CtmListViewItem dataY = y;

            // Both items need a non-null extension; ToLower makes '.JPG' and '.jpg' rank the same.
            string extensionX = dataX.extension.ToLower();
            string extensionY = dataY.extension.ToLower();

            int result = 0;

            // Identical extensions tie before any group logic runs, which also stops .x3f from
            // ranking below itself.
            if (extensionX.Equals(extensionY)) return result;

            // This multiplier is applied only at the end: ASC keeps the result as computed and
            // DESC negates it.
            int order = Order == ORDER.ASC ? 1 : -1;

            if (extensionX.Equals(".x3f"))
            {
                result = -1;
            }

            if (extensionX.Equals(".x3i"))
            {
                if (extensionY.Equals(".x3f"))
                {
                    result = 1;
                }
                else if (extensionX.Substring(0, 2).Equals(extensionY.Substring(0, 2)))
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }

            // Comparing the first two characters makes variants in the same group tie. For x
            // '.jpg': y '.jpeg' gives 0 (both start with '.j'), y '.x3f' gives 1 and y '.tif'
            // gives -1.
            if (extensionX.Equals(".jpg") || extensionX.Equals(".jpeg"))
            {
                if (extensionY.Equals(".x3f") || extensionY.Equals(".x3i"))
                {
                    result = 1;
                }
                else if (extensionX.Substring(0, 2).Equals(extensionY.Substring(0, 2)))
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }

            if (extensionX.Equals(".tif") || extensionX.Equals(".tiff"))
            {
                if (extensionY.Equals(".x3f") || extensionY.Equals(".x3i") || extensionY.Equals(".jpg")
                    || extensionY.Equals(".jpeg"))
                {
                    result = 1;
                }
                else if (extensionX.Substring(0, 2).Equals(extensionY.Substring(0, 2)))
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }

            // Whenever x is .avi and y differs, x sorts after y.
            if (extensionX.Equals(".avi"))
            {
                result = 1;
            }

            // If x is in none of these groups, it takes the reverse of y's ranking against x.
            if (result == 0 && !IsRanked(extensionX) && IsRanked(extensionY))
            {
                // Example, ascending, with x '.png' and y '.tif': Compare(tif, png) gives -1, so
                // this returns 1 and '.png' sorts after '.tif'. Without this step, an unranked x
                // would tie with a ranked y while the reversed call would not.
                return -Compare(y, x);
            }

            return result * order;
        }

        /// <summary>
        /// Matches exactly the extensions that have a branch in Compare, so a new group must be
        /// added in both places.
        /// </summary>
        private static bool IsRanked(string extension)
        {
            return extension.Equals(".x3f") || extension.Equals(".x3i") || extension.Equals(".jpg")
                || extension.Equals(".jpeg") || extension.Equals(".tif") || extension.Equals(".tiff")
                || extension.Equals(".avi");
        }

        public enum ORDER
        {
            ASC = 0, DESC = 1
        }
    }
}
