/*
 * Compares stored data with self-assessment data, one table per business object listed in the
 * SelfAssessmentOrderCompareSections table. Call order matters: set FK_SelfAssessmentAuftrag, call
 * GetDatenGroups, then load the compare tables. In each table, rows with RowType 0 and RowType 1
 * are paired by the column at index 1. GetChangeType and GetDifferences classify each pair.
 * UpdateApprovedData drops placeholder rows and writes every loaded table in one transaction, and
 * ApplyData sends the order key to the import object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayerBase;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib.SelfAssessment
{
    public class SelfAssessmentDataImport : eCDataLib
        , ValnoVio.eCInterfaces.IDataLib
    {
        #region static variables
        private static System.Data.DataSet _dsMeta;
        #endregion static variables

        #region properties
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion properties

        /// <summary>
        /// Must be set before any compare table is loaded, because it is the only query parameter
        /// for each business object.
        /// </summary>
        public Guid FK_SelfAssessmentAuftrag { get; set; }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var dsmeta = DsMeta;
        }
        #region Methods
        /// <summary>
        /// Must run before the other methods, which all index the sections table. DataSet rejects a
        /// second table with the same name, so call this once.
        /// </summary>
        public void GetDatenGroups()
        {
            IDataAccessObject DAO = getDataAccessObject("SelfAssessmentOrderCompareSections");
            DsDaten.Tables.Add(DAO.GetDaten());
        }

        public void GetDatenCompareRows()
        {
            // An empty filter with CurrentRows selects every row except deleted ones.
            foreach (DataRow row in DsDaten.Tables["SelfAssessmentOrderCompareSections"].Select("", "", DataViewRowState.CurrentRows))
            {
                LoadCompareRows(row);
            }
        }

        public void GetDatenCompareRows(string groupName, string businessObject)
        {
            // Each business object is loaded only once. Later calls keep the existing table and
            // any edits made in it.
            if (!DsDaten.Tables.Contains(businessObject))
            {
                IDataAccessObject DAO = getDataAccessObject(businessObject);
                DsDaten.Tables.Add(DAO.GetDaten(FK_SelfAssessmentAuftrag.ToString()));
                DsDaten.Tables[businessObject].Columns.Add("Source", typeof(string));
                foreach (DataRow row in DsDaten.Tables[businessObject].Select("", "", DataViewRowState.CurrentRows))
                {
                    // RowType must hold a byte, or the unboxing cast throws. The label depends
                    // only on whether the row is CurrentData.
                    if ((byte)row["RowType"] == (byte)SelfAssessmentRowType.CurrentData)
                        row["Source"] = "Data in eCert";
                    else
                        row["Source"] = "Data of SelfAssessment";
                }
                // Accepts the Source values so that adding the column does not mark rows as
                // Modified for a later update.
                DsDaten.Tables[businessObject].AcceptChanges();
            }
        }

        public bool LoadCompareRows(DataRow row)
        {
            string businessObject = row["BusinessObject"].ToString();
            string groupName = row["Groupname"].ToString();
            // True only when the section names a business object and its table exists after
            // loading.
            if (!string.IsNullOrEmpty(businessObject))
            {
                GetDatenCompareRows(groupName, businessObject);
                if (DsDaten.Tables.Contains(businessObject))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public void GetDaten(Guid FK_SelfAssessmentAuftrag, SelfAssessmentRowType rowType)
        {
        }

        public void GetDaten(string[] param)
        {
        }

        public void CreateTempRowForAddedRows(string businessObject, Guid identifier)
        {
            // Adds a placeholder RowType CurrentData row only when no RowType 0 row exists for
            // this identifier. Column 0 gets a new key and column 1 the identifier. The row stays
            // Added, so GetChangeType reports it as Added and UpdateApprovedData removes it before
            // writing.
            if (DsDaten.Tables[businessObject].Select(DsDaten.Tables[businessObject].Columns[1] + "='" + identifier.ToString() + "' and RowType = 0", "", DataViewRowState.CurrentRows).Length == 0)
            {
                DataRow newRow = DsDaten.Tables[businessObject].NewRow();
                newRow[0] = Guid.NewGuid();
                newRow[1] = identifier;
                newRow["RowType"] = (byte)SelfAssessmentRowType.CurrentData;
                newRow["Source"] = "Data in eCert";
                DsDaten.Tables[businessObject].Rows.Add(newRow);
            }
        }

        public void ApplyData()
        {
            try
            {
                BeginnTran();
                // A one-column, one-row table carries only the order key. LoadDataRow with false
                // leaves the row in Added state for the update.
                DataTable dt = new DataTable();
                dt.Columns.Add("FK_SelfAssessmentAuftrag", typeof(Guid));
                dt.LoadDataRow(new object[1] { FK_SelfAssessmentAuftrag }, false);

                IDataAccessObject DAO = getDataAccessObject("SelfAssessmentOrderImport", true);
                DAO.User = this.User;
                DAO.Update(dt);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        public void ApplyAll()
        {
            ApplyRejectAll(true);
        }

        public void RejectAll()
        {
            ApplyRejectAll(false);
        }

        /// <summary>
        /// Every table from GetAllBusinessObjectTables must have a Selected column.
        /// </summary>
        public void ApplyRejectAll(bool apply)
        {
            foreach (DataTable dt in GetAllBusinessObjectTables())
            {
                foreach (DataRow row in dt.Rows)
                {
                    row["Selected"] = apply;
                }
            }
        }

        public DataTable[] GetAllBusinessObjectTables()
        {
            List<DataTable> dts = new List<DataTable>();
            // Only sections whose business object table has been loaded are returned.
            foreach (DataRow row in DsDaten.Tables["SelfAssessmentOrderCompareSections"].Select("", "", DataViewRowState.CurrentRows))
            {
                if (DsDaten.Tables.Contains(row["BusinessObject"].ToString()))
                    dts.Add(DsDaten.Tables[row["BusinessObject"].ToString()]);
            }
            return dts.ToArray();
        }

        public void UpdateApprovedData()
        {
            try
            {
                BeginnTran();

                foreach (DataRow row in DsDaten.Tables["SelfAssessmentOrderCompareSections"].Rows)
                {
                    string businessObject = row["BusinessObject"].ToString();
                    if (DsDaten.Tables.Contains(businessObject))
                    {
                        IDataAccessObject DAO = getDataAccessObject(businessObject, true);
                        // RejectChanges removes Added rows from their table, so placeholders never
                        // reach the database. Select returns an array, which keeps the removal
                        // from disturbing the loop.
                        DataRow[] rows = DsDaten.Tables[businessObject].Select("", "", DataViewRowState.Added);
                        foreach (DataRow newRow in rows)
                            newRow.RejectChanges();
                        // The remaining changes of every table are written inside the one
                        // transaction.
                        DAO.Update(DsDaten.Tables[businessObject]);
                    }
                }

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }


        }

        /// <summary>
        /// Without a RowType 0 row, the result is Added if a RowType 1 row exists with Del false,
        /// and otherwise None. With one, an Added placeholder gives Added, a RowType 1 row with Del
        /// true gives Deleted, and otherwise any differing column gives Modified. Example: both
        /// rows exist, Del is false and one column differs, so the result is Modified.
        /// </summary>
        public SelfAssessmentDataChangeType GetChangeType(string businessObject, Guid identifier)
        {
            DataRow currentRow = null;
            DataRow newRow = null;
            GetCompareDetailRows(businessObject, identifier, out currentRow, out newRow);
            if (currentRow == null)
            {
                // Del must hold a non-null bool, or the cast throws.
                if (newRow != null && (bool)newRow["Del"] == false)
                    return SelfAssessmentDataChangeType.Added;
                else
                    return SelfAssessmentDataChangeType.None;
            }
            else
            {
                if (currentRow.RowState == DataRowState.Added)
                    return SelfAssessmentDataChangeType.Added;
                else if (newRow != null && (bool)newRow["Del"] == true)
                    return SelfAssessmentDataChangeType.Deleted;
                else
                {
                    string[] differences = GetDifferences(businessObject, identifier);
                    if (differences.Length > 0)
                        return SelfAssessmentDataChangeType.Modified;
                    else
                        return SelfAssessmentDataChangeType.None;

                }
            }
        }

        private void GetCompareDetailRows(string businessObject, Guid identifier, out DataRow rowLeft, out DataRow rowRight)
        {
            DataTable dt = DsDaten.Tables[businessObject];
            rowLeft = null;
            rowRight = null;
            // The identifier is matched as quoted text against the column at index 1. Only the
            // first current match per RowType is used.
            string filter = dt.Columns[1].ColumnName + " = '" + identifier.ToString() + "'";
            DataRow[] rows = dt.Select(filter + " and RowType = 0", "", DataViewRowState.CurrentRows);
            if (rows.Length > 0)
                rowLeft = rows[0];
            rows = dt.Select(filter + " and RowType = 1", "", DataViewRowState.CurrentRows);
            if (rows.Length > 0)
                rowRight = rows[0];
        }

        public string[] GetDifferences(string businessObject, Guid identifier)
        {
            DataRow rowLeft = null;
            DataRow rowRight = null;
            GetCompareDetailRows(businessObject, identifier, out rowLeft, out rowRight);
            List<string> differences = new List<string>();

            // RowType, PK_Row, Source and Selected are skipped, compared in lower case. If either
            // row is missing, every other column counts as a difference. Otherwise values are
            // compared with Equals, so two DBNull values are equal.
            foreach (DataColumn col in DsDaten.Tables[businessObject].Columns)
            {
                if (col.ColumnName.ToLower() == "rowtype" || col.ColumnName.ToLower() == "pk_row" || col.ColumnName.ToLower() == "source" || col.ColumnName.ToLower() == "selected")
                    continue;
                if (rowLeft == null || rowRight == null)
                    differences.Add(col.ColumnName);
                else if (rowLeft[col].Equals(rowRight[col]) == false)
                    differences.Add(col.ColumnName);
            }
            return differences.ToArray();
        }
        #endregion methods
        #region IDataLib
        public void Update()
        {
        }
        #endregion
    }
}
