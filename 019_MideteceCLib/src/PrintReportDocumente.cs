/*
 * Loads report document variants with the languages each one is available in, and adds one int
 * column per distinct language to the print table. Each variant and language pair is marked
 * checked, unchecked or inactive, and the print table is saved in a transaction. The preselected
 * language comes from the constructor argument or, when that is null, from the user language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PrintReportDocumente : eCDataLib, IDataLib
    {
        public static string TBLPRINT = "PrintReportDocumente";
        public string PreSelectedSprache;

        /// <summary>
        /// Stored as their int values in the language columns, e.g. Inactive as 2.
        /// </summary>
        public enum CheckState
        {
            UnChecked = 0,
            Checked = 1,
            Inactive = 2
        }

        public PrintReportDocumente(string sprache)
        {
            if (sprache == null) PreSelectedSprache = Midetec.eCLib.User.Sprache;
            else PreSelectedSprache = sprache;
        }

        private List<DataColumn> ReportSprachenColumns;
        public List<DataColumn> ReportSprachenColumnList
        {
            get { return ReportSprachenColumns; }
        }

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            if (DsMeta != null) DsMeta.Dispose();
            DsMeta = new DataSet();
        }
        #region nicht in der Schnittstelle 

        public void GetDaten(DocumentArt.DocumentArtEnum[] docArten)
        {
            // A null docArten leaves the single parameter null. Otherwise each name is followed by
            // a space, e.g. two values X and Y give 'X Y '.
            string[] param = new string[1];
            if (docArten != null)
            {
                System.Text.StringBuilder docArt = new System.Text.StringBuilder();
                for (int i = 0; i < docArten.Length; i++)
                {
                    docArt.Append(System.Enum.GetName(typeof(DocumentArt.DocumentArtEnum), docArten[i]));
                    docArt.Append(' ');
                }
                param[0] =  docArt.ToString();
            }
            GetDaten(param);
        }
        #endregion
        public void GetDaten(string[] param)
        {
            // The language columns of an earlier load are removed first; the desktop keeps the
            // table object, so BuildSprachenColumns could not add them again.
            if (ReportSprachenColumns != null && DsDaten.Tables.Contains(TBLPRINT))
                foreach (DataColumn sprach in ReportSprachenColumns)
                    if (DsDaten.Tables[TBLPRINT].Columns.Contains(sprach.ColumnName)) DsDaten.Tables[TBLPRINT].Columns.Remove(sprach.ColumnName);
            // Both tables are merged before BuildSprachenColumns, which reads the language table.
            DsDaten.Merge(addDsTable(TBLPRINT, param));
            DsDaten.Merge(addDsTable("PrintReportDocumenteSprachen", param));
            BuildSprachenColumns();

            // A lone row is preselected. AcceptChanges then marks this and the check states as
            // unchanged, so they are not pending row changes.
            if (DsDaten.Tables[TBLPRINT].Rows.Count == 1) DsDaten.Tables[TBLPRINT].Rows[0]["Selected"] = true;
            DsDaten.Tables[TBLPRINT].AcceptChanges();
        }
        private void BuildSprachenColumns()
        {
            DataTable tblSprachen = DsDaten.Tables["PrintReportDocumenteSprachen"];
            // One column is built per distinct ReportSprache value. ColEqual compares captions,
            // which equal the column names because no caption is set.
            ReportSprachenColumns = tblSprachen.AsEnumerable().Select(row => new DataColumn(row["ReportSprache"].ToString(), typeof(int))).Distinct(new ColEqual()).ToList();
            DsDaten.Tables[TBLPRINT].Columns.AddRange(ReportSprachenColumns.ToArray());
            // Each language column moves to Freigegeben's current ordinal and pushes Freigegeben
            // right, so the languages end up in list order just before it. Example: with
            // Freigegeben at 3 and de, en after it, de moves to 3, en to 4 and Freigegeben to 5.
            foreach (DataColumn sprach in ReportSprachenColumns)
                DsDaten.Tables[TBLPRINT].Columns[sprach.Caption].SetOrdinal(DsDaten.Tables[TBLPRINT].Columns["Freigegeben"].Ordinal);

            foreach (DataRow row in DsDaten.Tables[TBLPRINT].Rows)
            {
                string selectedSprach = null;
                bool ok = false;
                foreach (DataColumn sprach in ReportSprachenColumns)
                    if (tblSprachen.Select("PK_ReportDocumentVariante = '" + row["PK_ReportDocumentVariante"] + "' AND ReportSprache = '" + sprach.Caption + "'").Length == 0)
                        row[sprach.Caption] = CheckState.Inactive;
                    else
                    {
                        if (selectedSprach == null) selectedSprach = sprach.Caption;
                        // A language is checked when the preselected language starts with the
                        // column name, e.g. 'de-DE' checks 'de'.
                        if (PreSelectedSprache.StartsWith(sprach.Caption))
                        {
                            row[sprach.Caption] = CheckState.Checked;
                            ok = true;
                        }                            
                        else row[sprach.Caption] = CheckState.UnChecked;
                    }
                // Without a match, the first language the variant has is checked; a variant with
                // no language gets nothing checked.
                if (!ok && selectedSprach != null)
                {
                    row[selectedSprach] = CheckState.Checked;
                }
            }
              
        }
        public void Update()
        {
            try
            {
                BeginnTran();
                // Only the print table is written back.
                getDataAccessObject(TBLPRINT, true).Update(DsDaten.Tables[TBLPRINT]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw (ex);
            }
        }
    }
    public class ColEqual : System.Collections.Generic.IEqualityComparer<DataColumn>
    {
        #region IEqualityComparer<DataColumn> Members

        /// <summary>
        /// Equality uses Caption while GetHashCode uses ColumnName; the two agree for columns whose
        /// caption was never set.
        /// </summary>
        public bool Equals(DataColumn x, DataColumn y)
        {
            return x.Caption == y.Caption;
        }
        public int GetHashCode(DataColumn obj)
        {
            return obj.ColumnName.GetHashCode();
        }
        #endregion
    }
    public class ColComp : System.Collections.Generic.IComparer<DataColumn>
    {
        #region IComparer<DataColumn> Members

        /// <summary>
        /// Orders by ColumnName with String.CompareTo, which compares by the current culture.
        /// </summary>
        public int Compare(DataColumn x, DataColumn y)
        {
            return x.ColumnName.CompareTo(y.ColumnName);
        }
        #endregion
    }
}
