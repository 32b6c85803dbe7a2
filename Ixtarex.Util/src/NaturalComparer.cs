/*
 * Sorts strings so that digit runs compare by numeric value and text runs compare ordinally.
 * Compare splits both strings through Split, which caches each split in table; that table grows
 * with every distinct string and nothing here removes entries. The first differing pair of runs
 * decides the result through ComparePart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtarex.Util
{
    public class NaturalComparer : IComparer<string>, IComparer
    {
        Dictionary<string, string[]> table;

        public NaturalComparer()
        {
            table = new Dictionary<string, string[]>();
        }

        /// <summary>
        /// Compares text runs ordinally and digit runs by their number, so "file9" sorts before
        /// "file10". Null sorts first.
        /// </summary>
        public int Compare(string x, string y)
        {
            if (x == y)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            var left = Split(x);
            var right = Split(y);

            for (int i = 0; i < left.Length && i < right.Length; i++)
            {
                if (left[i] != right[i])
                    return ComparePart(left[i], right[i]);
            }

            // When all shared runs match, more runs sorts later: "a" against "a1" gives 1 - 3 =
            // -2.
            return left.Length - right.Length;
        }

        public int Compare(object x, object y)
        {
            return Compare(x as string, y as string);
        }

        /// <summary>
        /// Text and digit runs, alternating, starting with text (maybe empty); kept in table.
        /// </summary>
        string[] Split(string value)
        {
            string[] parts;

            if (!table.TryGetValue(value, out parts))
            {
                // The capturing group keeps digit runs in the result; "file10" gives "file", "10",
                // "".
                parts = Regex.Split(value, "([0-9]+)");
                table[value] = parts;
            }

            return parts;
        }

        static int ComparePart(string left, string right)
        {
            decimal leftNumber, rightNumber;

            // Equal numbers such as "007" and "7" fall through to ordinal order, so "007" sorts
            // first.
            if (decimal.TryParse(left, out leftNumber) && decimal.TryParse(right, out rightNumber) && leftNumber != rightNumber)
                return leftNumber.CompareTo(rightNumber);

            return string.CompareOrdinal(left, right);
        }
    }
}
