/*
 * Keeps the parameter list of a template group and regenerates it from the result of a stored
 * procedure. GetDaten and GetDatenParameter each load one of two parameter tables together with
 * VorlagenGruppeBusinessObject; Update and UpdateParameter write those same pairs back.
 * ParameterTable, GetTableNames and Generate all work on VorlagenGruppeParameterParameter, so
 * GetDatenParameter must run first. Generate changes that table only in memory; UpdateParameter
 * persists its added, changed and deleted rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class VorlagenGruppeParameter : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public VorlagenGruppeParameter() { }

        /// <summary>
        /// The meta set holds only the table ObjectHelper returns for VorlageGruppe.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(ObjectHelper("VorlageGruppe"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoVorlagenGruppeParameter = getDataAccessObject("VorlagenGruppeParameter");
                IDataAccessObject daoVorlagenGruppeBusinessObject = getDataAccessObject("VorlagenGruppeBusinessObject");


                ds.Tables.Add(daoVorlagenGruppeParameter.GetDaten(param));
                ds.Tables.Add(daoVorlagenGruppeBusinessObject.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same as GetDaten except that the parameter table comes from the
        /// VorlagenGruppeParameterParameter DAO. Clear empties DsDaten first, so rows from a
        /// previous GetDaten are emptied.
        /// </summary>
        public void GetDatenParameter(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoVorlagenGruppeParameter = getDataAccessObject("VorlagenGruppeParameterParameter");
                IDataAccessObject daoVorlagenGruppeBusinessObject = getDataAccessObject("VorlagenGruppeBusinessObject");

                ds.Tables.Add(daoVorlagenGruppeParameter.GetDaten(param));
                ds.Tables.Add(daoVorlagenGruppeBusinessObject.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject daoVorlagenGruppeParameter = getDataAccessObject("VorlagenGruppeParameter", true);
                IDataAccessObject daoVorlagenGruppeBusinessObject = getDataAccessObject("VorlagenGruppeBusinessObject", true);

                BeginnTran();
                daoVorlagenGruppeParameter.Update(DsDaten.Tables["VorlagenGruppeParameter"]);
                daoVorlagenGruppeBusinessObject.Update(DsDaten.Tables["VorlagenGruppeBusinessObject"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Pairs with GetDatenParameter: the VorlagenGruppeParameterParameter table and the
        /// business-object table are written in one transaction.
        /// </summary>
        public void UpdateParameter()
        {
            try
            {
                IDataAccessObject daoVorlagenGruppeParameter = getDataAccessObject("VorlagenGruppeParameterParameter", true);
                IDataAccessObject daoVorlagenGruppeBusinessObject = getDataAccessObject("VorlagenGruppeBusinessObject", true);

                BeginnTran();
                daoVorlagenGruppeParameter.Update(DsDaten.Tables["VorlagenGruppeParameterParameter"]);
                daoVorlagenGruppeBusinessObject.Update(DsDaten.Tables["VorlagenGruppeBusinessObject"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Returns null until GetDatenParameter has created this table in DsDaten.
        /// </summary>
        public DataTable ParameterTable
        {
            get 
            {
                return DsDaten.Tables["VorlagenGruppeParameterParameter"];
            }
        }

        /// <summary>
        /// Rows are taken in TableIndex order, deleted rows excluded, and each name is kept once at
        /// its first position. For example, (B,1),(A,0),(B,1) sort to A,B,B and give ["A","B"].
        /// </summary>
        public string[] GetTableNames()
        {
            List<string> Tables = new List<string>();
            foreach (DataRow dr in ParameterTable.Select("", "TableIndex", DataViewRowState.CurrentRows))
            {
                if (!Tables.Contains(dr["TableName"].ToString()))
                    Tables.Add(dr["TableName"].ToString());
            }
            return Tables.ToArray();
        }

        /// <summary>
        /// Brings ParameterTable in line with the columns the procedure returns. It adds a row for
        /// each new column, corrects TableIndex for known ones, and deletes rows whose table or
        /// column is gone.
        /// </summary>
        public void Generate(string businessObjectName, int FK_VorlagenGruppe)
        {
            DataSet dsReturn = null;
            try
            {
                // The procedure name is built from the business object: "Kunde" becomes
                // eCert_Kunde@Sel. It runs with no parameters and the current user's language.
                dsReturn = ExecuteProcedurDS(string.Format("eCert_{0}@Sel", businessObjectName), new ProzedurParameter[] { }, Midetec.eCLib.User.Sprache);

                if (dsReturn.Tables.Count == 0)
                    throw new Exception("No tables returned!");
                // Table 0 must be the meta table. This check throws only when both TableName and
                // TableIndex are missing.
                if (!dsReturn.Tables[0].Columns.Contains("TableName") && !dsReturn.Tables[0].Columns.Contains("TableIndex"))
                    throw new Exception("No meta table returned!");
            }
            catch (Exception ex)
            {
                // Every failure above, including the two checks, is rethrown as a new exception
                // whose message adds the original message to a fixed prefix.
                throw new Exception("Could not generate data for template! " + ex.Message);
            }


            // Each meta row names a result table by position: TableIndex 0 refers to
            // dsReturn.Tables[1], because table 0 is the meta table itself.
            DataTable dtMeta = dsReturn.Tables[0];

            foreach (DataRow drMeta in dtMeta.Rows)
            {
                // The cast requires TableIndex to come back as a 32-bit integer.
                int TableIndex = (int)drMeta["TableIndex"];
                string TableName = drMeta["TableName"].ToString();

                DataTable dtSource = dsReturn.Tables[TableIndex + 1];
                foreach (DataColumn dc in dtSource.Columns)
                {
                    // Rows are matched by TableName and the column name stored as BindingName, and
                    // deleted rows are ignored.
                    DataRow[] findRows = ParameterTable.Select(string.Format("TableName = '{0}' and BindingName = '{1}'", TableName, dc.ColumnName), "", DataViewRowState.CurrentRows);
                    // A new column gets a fresh key, and the column name is used for both Name and
                    // BindingName, so a user-edited Name is only ever set here for new rows.
                    if (findRows.Length == 0)
                    {
                        DataRow drNew = ParameterTable.NewRow();
                        drNew["PK_VorlagenGruppeParameter"] = Guid.NewGuid();
                        drNew["FK_VorlagenGruppe"] = FK_VorlagenGruppe;
                        drNew["Name"] = dc.ColumnName;
                        drNew["BindingName"] = dc.ColumnName;
                        drNew["TableName"] = TableName;
                        drNew["TableIndex"] = TableIndex;

                        ParameterTable.Rows.Add(drNew);
                    }
                    else
                    {
                        // Only differing values are assigned, so unchanged rows keep their row
                        // state and UpdateParameter does not write them again.
                        if (findRows[0]["TableName"].ToString() != TableName)
                            findRows[0]["TableName"] = TableName;
                        if ((int)findRows[0]["TableIndex"] != TableIndex)
                            findRows[0]["TableIndex"] = TableIndex;
                    }
                }
            }

            //Delete
            foreach (DataRow dr in ParameterTable.Select("", "", DataViewRowState.CurrentRows))
            {
                // The Select result is an array, so Delete inside the loop does not disturb
                // iteration. Each current row is checked against the current meta and result
                // tables.
                string TableName = dr["TableName"].ToString();
                string BindingName = dr["BindingName"].ToString();
                DataRow[] findMetaRows = dtMeta.Select(string.Format("TableName = '{0}'",TableName));
                // A row survives only if its table still appears in the meta table and the result
                // table at that position still has its BindingName column.
                if (findMetaRows.Length > 0)
                {
                    int TableIndex = (int)findMetaRows[0]["TableIndex"];

                    if (!dsReturn.Tables[TableIndex + 1].Columns.Contains(BindingName))
                    {
                        dr.Delete();
                    }
                }
                else
                {
                    // Delete on a row that was added and never saved removes it at once; saved
                    // rows are only marked deleted until UpdateParameter writes them.
                    dr.Delete();
                }
            }
        }
    }
}
