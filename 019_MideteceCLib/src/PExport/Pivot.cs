/*
 * Turns a table where each key repeats over several rows, one row per label and value pair, into
 * one row per key with one column per distinct label. GetPivot first copies the source without its
 * label, value and PK_Eindeutig columns and removes duplicate rows. It then clones that schema and
 * adds a column for every distinct non-empty label. BuildTable fills the clone once per pair,
 * inserting rows on the first pass and updating them by key afterwards. Progress is reported
 * through the static PivotStep event, using static counters that GetPivot resets on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.PExport
{
    public sealed class Pivot
    {
        public delegate void EventHandlerPivotStep(int MaxSteps, int Step, string ToDo);

        private const string EmptyPivotColumn = "NA";
        private static int ActStep;
        private static int MaxSteps;

        public static event EventHandlerPivotStep PivotStep;

        private Pivot()
        {
        }

        static Pivot()
        {
            ActStep = 0;
            MaxSteps = 0;
        }

        public static DataTable GetPivot(DataTable SourceTable, List<PivotColumns> SourceColumns)
        {
            ActStep = 0;
            // With 10 rows and 2 pivot pairs this gives 10*2 + 2*10 = 40. DistinctTable raises 10
            // steps, AddPivotCols 20, and GoToMaxSteps emits the last 10.
            MaxSteps = SourceTable.Rows.Count*2 + SourceColumns.Count*SourceTable.Rows.Count;
            DataTable newTable = DistinctTable(SourceTable, SourceColumns);
            // The clone starts with the deduplicated schema and no rows; after AddPivotCols it
            // holds the label columns and becomes the result.
            DataTable TmpTable = newTable.Clone();
            Hashtable CopyCol = AddPivotCols(SourceTable, TmpTable, SourceColumns);
            string PKCol = GetPKColumn(SourceTable);

            // Without a key column no pivot is built, and the source table itself is returned once
            // progress is driven to the end.
            if (PKCol != null)
            {
                foreach (PivotColumns pc in SourceColumns)
                {
                    // BuildTable returns the work table, so from the first pair on, newTable
                    // refers to TmpTable and later pairs update its rows.
                    newTable = BuildTable(SourceTable, newTable, TmpTable, PKCol,
                                          pc.BezeichnungCol, pc.WertCol);
                }
                GoToMaxSteps();
                return newTable;
            }
            GoToMaxSteps();
            return SourceTable;
        }

        private static string GetPKColumn(DataTable SourceTable)
        {
            // PK_PersonJob wins when present. Otherwise the first column starting with PK_ that
            // ExporterBase.IsInternColumn does not flag is used.
            if (SourceTable.Columns.Contains("PK_PersonJob")) return SourceTable.Columns["PK_PersonJob"].ColumnName;
            foreach (DataColumn dc in SourceTable.Columns)
            {
                if (!ExporterBase.IsInternColumn(dc)
                    && dc.ColumnName.StartsWith("PK_"))
                {
                    return dc.ColumnName;
                }
            }
            return null;
        }

        private static DataTable DistinctTable(DataTable SourceTable, List<PivotColumns> SourceColumns)
        {
            // Works on a copy so removing columns leaves the caller's table midetec.
            DataTable origin = SourceTable.Copy();
            Hashtable hashlist = new Hashtable();
            origin.PrimaryKey = null; //If we have a primary key all checks on rows will fail!
            //Delete PK_Eindeutig Columns => Unfoncitonal if more than one rows of the same day are available.
            origin.Columns.Remove("PK_Eindeutig");
            //Delete pivot columns becaue they are not needed
            foreach (PivotColumns p in SourceColumns)
            {
                // DataColumnCollection.Remove throws ArgumentException for a missing name, so the
                // source needs PK_Eindeutig and every listed label and value column.
                origin.Columns.Remove(p.BezeichnungCol);
                origin.Columns.Remove(p.WertCol);
            }


            DataTable distinctTable = origin.Clone();
            foreach (DataRow row in origin.Rows)
            {
                //It was possible to use LoadDataRow with same PK. Therfore we must exclude it, else we get more rows than necessary.
                if (!hashlist.Contains(String.Concat(row.ItemArray).GetHashCode()))
                {
                    // Rows count as duplicates when the hash code of their values joined into one
                    // string matches; the first such row is kept.
                    hashlist.Add(String.Concat(row.ItemArray).GetHashCode(), null);
                    distinctTable.LoadDataRow(row.ItemArray, true);
                }
                RaiseEventPivotStep(null);
            }
            return distinctTable;
        }

        private static Hashtable AddPivotCols(DataTable SourceTable, DataTable TableToBeAdded,
                                              List<PivotColumns> SourceColumns)
        {
            Hashtable CopyCol = new Hashtable();
            foreach (PivotColumns pc in SourceColumns)
            {
                foreach (DataRow row in SourceTable.Rows)
                {
                    string strNewCol = string.Empty;
                    RaiseEventPivotStep(null);
                    if (row[pc.BezeichnungCol] != null && row[pc.BezeichnungCol] != DBNull.Value
                        && row[pc.BezeichnungCol].ToString() != string.Empty)
                    {
                        {
                            strNewCol = row[pc.BezeichnungCol].ToString();
                            // A label already added by an earlier row or pair keeps its first
                            // column and type.
                            if (!TableToBeAdded.Columns.Contains(strNewCol))
                            {
                                TableToBeAdded.Columns.Add(strNewCol, pc.DataTypeOfNewCol);
                                CopyCol.Add(strNewCol, pc);
                            }
                        }
                    }
                }
            }
            return CopyCol;
        }

        private static DataTable BuildTable(DataTable SourceTable, DataTable TableToBeAdded, DataTable dtWork,
                                            string keyCol, string bezCol, string valueCol)
        {
            string nSP = keyCol, nWert = valueCol, nLabel = bezCol;
            DataTable SP = SourceTable, SPNeu = new DataTable();

            DataRow SatzNeu;
            // This start value differs from the first row's key text unless that key reads
            // //dummy//, so the first row opens a record.
            string Transaktion = "//dummy//";
            int j = 0, i = 0, nColLabel = 0, nColWert = 0;
            string label;
            bool first = true;

            nColWert = SP.Columns[nWert].Ordinal;
            nColLabel = SP.Columns[nLabel].Ordinal;

            for (i = 0; i <= SP.Columns.Count - 1; i++)
            {
                if (i != nColWert && i != nColLabel)
                    SPNeu.Columns.Add(SP.Columns[i].ColumnName, SP.Columns[i].DataType);
            }

            SatzNeu = SPNeu.NewRow();

            // Sorting by the key makes the rows of one key adjacent, so a change of key text marks
            // a finished record.
            foreach (DataRow row in SP.Select("", keyCol))
            {
                if (row[nSP].ToString() != Transaktion)
                {
                    if (!first) SPNeu.Rows.Add(SatzNeu);
                    SatzNeu = SPNeu.NewRow();
                    first = false;
                    // j covers Length - 2 positions, the number of non-pivot columns SPNeu began
                    // with, copying each by name.
                    for (j = 0; j <= row.ItemArray.Length - 3; j++)
                    {
                        SatzNeu[j] = row[SPNeu.Columns[j].ToString()];
                    }
                    Transaktion = row[nSP].ToString();
                }

                label = row[nColLabel].ToString();
                if (!String.IsNullOrEmpty(label))
                {
                    // The value lands in a column named by the label; a repeated label within one
                    // key overwrites the earlier value.
                    if (!SPNeu.Columns.Contains(label)) SPNeu.Columns.Add(label, SP.Columns[nColLabel].DataType);
                    SatzNeu[label] = row[nColWert];
                }
            }

            // Adds the last key's record, which the loop never adds itself.
            SPNeu.Rows.Add(SatzNeu);
            // On the first pair the work table is empty, so each record becomes a new row, copying
            // only the columns the work table has.
            if (dtWork.Rows.Count == 0)
            {
                foreach (DataRow r in SPNeu.Rows)
                {
                    DataRow row = dtWork.NewRow();

                    foreach (DataColumn c in SPNeu.Columns)
                    {
                        if (dtWork.Columns.Contains(c.ColumnName))
                            row[c.ColumnName] = r[c.ColumnName];
                    }
                    dtWork.Rows.Add(row);
                }
            }
            else
            {
                foreach (DataRow r in SPNeu.Rows)
                {
                    // Later pairs update rows whose key matches, with quotes doubled so O'Brien is
                    // matched as 'O''Brien'. Keys absent from the work table add no row.
                    foreach (
                        DataRow row in dtWork.Select(keyCol + " = '" + r[keyCol].ToString().Replace("'", "''") + "'")
                        )
                    {
                        foreach (DataColumn c in SPNeu.Columns)
                        {
                            if (dtWork.Columns.Contains(c.ColumnName))
                                row[c.ColumnName] = r[c.ColumnName];
                        }
                    }
                }
            }
            return dtWork;
        }

        private static void RaiseEventPivotStep(string ToDo)
        {
            ActStep++;
            if (PivotStep != null)
            {
                PivotStep(MaxSteps, ActStep, ToDo);
            }
        }

        private static void GoToMaxSteps()
        {
            while (ActStep < MaxSteps)
            {
                RaiseEventPivotStep(null);
                // DoEvents lets the Windows Forms message loop handle pending messages between the
                // remaining steps.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Describes one label/value pair. BezeichnungCol supplies the new column names, WertCol
        /// their values, and DataTypeOfNewCol the type AddPivotCols gives those columns.
        /// </summary>
        public struct PivotColumns
        {
            public string BezeichnungCol;
            public string WertCol;
            public int IndexOfCol;
            public Type DataTypeOfNewCol;
        }
    }
}
