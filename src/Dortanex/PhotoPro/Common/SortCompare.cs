/*
 * Orders strings naturally, so that embedded numbers compare by value. A regex split gives
 * alternating text and digit runs; text runs compare case-insensitively in the current culture and
 * digit runs compare numerically. Compare casts both arguments to string, so any other type throws
 * InvalidCastException.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dortanex.PhotoPro.Common
{

    public class SortCompare : IComparer
    {
        StringComparison comparisonType = StringComparison.CurrentCultureIgnoreCase;
        public int Compare(object obj1, object obj2)
        {
            return myCompare((string)obj1, (string)obj2);
        }

        private int myCompare(string obj1, string obj2)
        {
            // A null sorts before any string, and two nulls compare equal.
            if (obj1 == null)
            {
                if (obj2 == null)
                {
                    return 0;
                }
                return -1;
            }
            else if (obj2 == null)
            {
                return 1;
            }
            Regex regex = new Regex(@"\s*([0-9]+)\s*");
            // Split keeps the captured digits, so even indexes hold text and odd indexes hold
            // digit runs; "a10b" gives "a", "10", "b".
            String[] array1 = regex.Split(obj1);
            String[] array2 = regex.Split(obj2);
            int len = Math.Min(array1.Length, array2.Length);
            // Keeps the first length difference between digit runs of equal value, so "007"
            // against "7" gives 2 and "007" sorts later when nothing else differs.
            int zeroCmp = 0;
            for (int i = 0; i < len; i = i + 1)
            {
                string ss1 = array1[i];
                string ss2 = array2[i];

                int compResult = string.Compare(ss1, ss2, comparisonType);
                if (compResult != 0)
                {
                    return compResult;
                }

                i = i + 1;
                if (len <= i)
                {
                    break;
                }
                ss1 = array1[i];
                ss2 = array2[i];
                if (DortanexPhotoProUtility.doubleParse(ss1, out double value1) &&
                    DortanexPhotoProUtility.doubleParse(ss2, out double value2))
                {
                    if (value1 != value2)
                    {
                        return value1.CompareTo(value2);
                    }
                    else if (zeroCmp == 0)
                    {
                        // 数値が一致したが、"0"スタートになっている小さい桁から比較
                        zeroCmp = ss1.Length - ss2.Length;
                    }
                }
                else
                {
                    return string.Compare(ss1, ss2, comparisonType);
                }
            }
            if (zeroCmp != 0)
            {
                return zeroCmp;
            }
            // If every run ties, the shorter whole string comes first.
            return obj1.Length - obj2.Length;
        }
    }
}
