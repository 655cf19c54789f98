/*
 * Resolves the DataTable behind a grid's data source. The two grid overloads pass their
 * DataSource, DataMember and Name to the general overload. That overload handles a DataSet
 * (choosing a table by DataMember, or by a relation index taken from the control name), a
 * DataTable or a DataView. It returns null for anything else, or when any step throws.
 */
using System;
using System.Linq;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    public static class ControlUtils
    {
        public static System.Data.DataTable GetDataTableFromDataSource(C1FlexGrid _flex)
        {
            return ControlUtils.GetDataTableFromDataSource(_flex.DataSource, _flex.DataMember, _flex.Name);
        }

        public static System.Data.DataTable GetDataTableFromDataSource(Infragistics.Win.UltraWinGrid.UltraGrid _flex)
        {
            return ControlUtils.GetDataTableFromDataSource(_flex.DataSource, _flex.DataMember, _flex.Name);
        }

        /// <summary>
        /// Returns null when DataSource is null, when it is of an unhandled type, or when any step
        /// throws, because the empty catch leaves dt null.
        /// </summary>
        public static System.Data.DataTable GetDataTableFromDataSource(object DataSource, string DataMember, string ControlName)
        {
            System.Data.DataTable dt = null;

            if (DataSource == null)
            {
                return dt;
            }
            try
            {
                Type dsType = DataSource.GetType();

                //DataSet verarbeiten
                if (typeof(System.Data.DataSet).IsAssignableFrom(dsType))
                {
                    System.Data.DataSet ds = (System.Data.DataSet)DataSource;
                    // Only a DataMember with a dot after its first character, on a DataSet that
                    // has relations, takes the relation path. For example, with ControlName
                    // "grd_R2" the suffix is "R2", the number 2 becomes index 1, and the child
                    // table of Relations[1] replaces DataMember.
                    if (ds.Relations.Count > 0 && DataMember.IndexOf(".") > 0)
                    {
                        string TableName = ControlName.Substring(ControlName.LastIndexOf("_") + 1);
                        // A suffix not starting with "R" leaves DataMember unchanged. An empty
                        // suffix, or a non-numeric or out-of-range number, throws and ends in the
                        // catch.
                        if (TableName.Substring(0, 1) == "R")
                        {
                            // zwischen der Tabelle und den Relations gibt es in DataMember die ".", um daran nur die Relation zu lesen muß das Array dahinter
                            // geteilt werden.
                            int RelationCount = Convert.ToInt16(TableName.Substring(1));
                            RelationCount -= 1;
                            DataMember = ds.Relations[RelationCount].ChildTable.TableName;
                        }
                    }

                    // A null or empty DataMember yields null even when the DataSet holds a single
                    // table.
                    if (DataMember != null && DataMember != string.Empty && ds.Tables.Contains(DataMember))
                    {
                        dt = ds.Tables[DataMember];
                    }
                }
                // DataTable verarbeiten
                else if (typeof(System.Data.DataTable).IsAssignableFrom(dsType))
                {
                    dt = (System.Data.DataTable)DataSource;
                }
                // DataView verarbeiten
                else if (typeof(System.Data.DataView).IsAssignableFrom(dsType))
                {
                    // ToTable builds a new DataTable from the rows visible in the view, so edits
                    // to the result don't reach the view's underlying table.
                    dt = ((System.Data.DataView)DataSource).ToTable();
                }
            }
            catch (Exception)
            {
            }

            return dt;

        }

    }
}
