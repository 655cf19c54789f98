/*
 * Removes rows that repeat the values of the given columns. The table is sorted on those columns
 * so equal rows sit next to each other, and the first row of each run is kept. The kept rows are
 * returned ordered by a separate sort column.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    using System;
    using System.Linq;
    using System.Data;
    public static class DataTableHelper
    {
        public static DataTable Distinct(DataTable table, string[] fields, string sort)
        {
            DataTable result;

            string columns = string.Join(", ", fields);
            // An empty filter with CurrentRows takes every current row, and sorting on the key
            // fields makes duplicates adjacent.
            DataView dv = new DataView(table, "", columns, DataViewRowState.CurrentRows);
            result = table.Clone();
            object[] oPreviousRow = null;
            foreach (DataRowView row in dv)
            {
                if (oPreviousRow == null)
                {
                    result.LoadDataRow(row.Row.ItemArray, false);
                }
                else
                {
                    // A row is skipped only when it equals the previous row on every named field
                    // found in the table. Missing names are ignored, so if none exist only the
                    // first row is kept.
                    bool skip = true;
                    object[] thisValues = row.Row.ItemArray;

                    foreach (string field in fields)
                    {
                        int columnIndex = table.Columns.IndexOf(field);

                        // ignore wrong names
                        if (columnIndex < 0)
                            continue;
                        if (!ColumnEqual(oPreviousRow[columnIndex], thisValues[columnIndex]))
                        {
                            skip = false;
                            break;
                        }
                    }

                    if (!skip)
                    {
                        result.LoadDataRow(row.Row.ItemArray, false);
                    }
                }

                // Also updated after skipped rows, so each row is compared with its immediate
                // predecessor in key order.
                oPreviousRow = row.Row.ItemArray;
            }

            // Re-sorts by the sort column, such as __Sort, and ToTable copies the rows into a new
            // table in that order.
            DataView dv2 = new DataView(result, "", sort, DataViewRowState.CurrentRows);
            return dv2.ToTable();
        }

        /// <summary>
        /// DBNull is equal only to DBNull. Other values use Equals, which compares boxed values
        /// such as Guid or int by value.
        /// </summary>
        private static bool ColumnEqual(object A, object B)
        {
            // Compares two values to see if they are equal. Also compares DBNULL.Value.

            if (A == DBNull.Value && B == DBNull.Value) //  both are DBNull.Value
                return true;
            if (A == DBNull.Value || B == DBNull.Value) //  only one is DBNull.Value
                return false;
            return (A.Equals(B));  // value type standard comparison
        }
    }
}
