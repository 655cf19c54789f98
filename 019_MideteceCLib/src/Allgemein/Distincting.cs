using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public static class Distincting
    {        
        /// <summary>
        /// Effiziente Funktion, um DateTables mit zwei Columns zu distincten
        /// </summary>
        public static DataTable Distinct(this DataTable dataTable, string columName1, string columName2)
        {
            // Two rows count as duplicates when both columns match by object.Equals, so DBNull
            // equals DBNull. The hash uses only the first column; rows that differ only in the
            // second column land in the same bucket and are told apart by the equality check.
            EqualityComparer<DataRow> equalityComparer = new EqualityComparer<DataRow>(
                (x, y) =>
                    object.Equals(x.Field<object>(columName1), y.Field<object>(columName1))
                    && object.Equals(x.Field<object>(columName2), y.Field<object>(columName2)), (x) => x.Field<object>(columName1)?.GetHashCode() ?? 0);
            
            // Pass the specified comparer object
            var query = dataTable.AsEnumerable().Distinct(equalityComparer);

            // CopyToDataTable throws when the query has no rows, so an empty input table yields an
            // empty clone of its schema instead.
            var distinctedTable = query.Any() ? query.CopyToDataTable() : dataTable.Clone();
            // CopyToDataTable does not carry over the table name; it is restored so callers can
            // still find the table by name in a DataSet.
            distinctedTable.TableName = dataTable.TableName;
            return distinctedTable;
        }
    }

    /// <summary>
    /// Used to compare different columns of DataTables
    /// Nutztz der Distinct befehl
    /// </summary>
    public class EqualityComparer<T>: IEqualityComparer<T>
    {
        /// <summary>
        /// Without a hash function, GetHashCode falls back to the object's own hash, so the
        /// equality function must agree with it or Distinct will miss duplicates.
        /// </summary>
        private Func<T, T, bool> equalsFunction;
        private Func<T, int> getHashCodeFunction;

        public EqualityComparer(Func<T, T, bool> equalsFunction)
        {
            this.equalsFunction = equalsFunction;
        }
               
        public EqualityComparer(Func<T, T, bool> equalsFunction, Func<T, int> getHashCodeFunction):this(equalsFunction)
        {
            this.getHashCodeFunction = getHashCodeFunction;
        }
        
        public bool Equals(T a, T b)
        {
            return equalsFunction(a, b);
        }

        public int GetHashCode(T obj)
        {
            return getHashCodeFunction == null ? obj.GetHashCode() : getHashCodeFunction(obj);
        }
    }
}
