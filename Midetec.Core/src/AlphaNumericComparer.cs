/*
 * Orders values by their string form in natural order, walking both strings in step: digit runs
 * compare as numbers, and other characters compare one at a time in the current culture, ignoring
 * case. The same Compare serves the generic and the non-generic IComparer, and the descending flag
 * negates every result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Midetec.Core
{
    /// <summary>
    /// Natürliche Sortierung: Ziffernfolgen werden als Zahlen verglichen ("A2" vor "A10"),
    /// der Rest ohne Groß-/Kleinschreibung. null und DBNull kommen zuerst.
    /// </summary>
    public class AlphaNumericComparer : IComparer<object>, IComparer
    {
        private readonly bool m_ascending;

        public AlphaNumericComparer(bool ascending)
        {
            m_ascending = ascending;
        }

        public int Compare(object x, object y)
        {
            int result = CompareValues(CompareEx.IsNull(x) ? null : x.ToString(), CompareEx.IsNull(y) ? null : y.ToString());
            // Negating also moves null and DBNull to the end when sorting descending.
            return m_ascending ? result : -result;
        }

        private static int CompareValues(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            int ix = 0, iy = 0;
            while (ix < x.Length && iy < y.Length)
            {
                if (char.IsDigit(x[ix]) && char.IsDigit(y[iy]))
                {
                    int sx = ix, sy = iy;
                    while (ix < x.Length && char.IsDigit(x[ix])) ix++;
                    while (iy < y.Length && char.IsDigit(y[iy])) iy++;
                    // Leading zeros are dropped, so a longer remaining run is the larger number
                    // and runs of equal length compare digit by digit: "2" against "10" gives -1,
                    // so A2 comes before A10, while "007" equals "7" and the walk goes on.
                    string nx = x.Substring(sx, ix - sx).TrimStart('0');
                    string ny = y.Substring(sy, iy - sy).TrimStart('0');
                    if (nx.Length != ny.Length)
                        return nx.Length < ny.Length ? -1 : 1;
                    int c = string.CompareOrdinal(nx, ny);
                    if (c != 0)
                        return c;
                }
                else
                {
                    int c = string.Compare(x[ix].ToString(), y[iy].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0)
                        return c;
                    ix++;
                    iy++;
                }
            }
            // When one string runs out, the one with fewer characters left sorts first: "A"
            // against "A1" compares 0 with 1 and gives -1.
            return (x.Length - ix).CompareTo(y.Length - iy);
        }
    }
}
