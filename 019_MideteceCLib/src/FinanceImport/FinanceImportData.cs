/*
 * Manages finance imports. A key row records each imported file, and the imported rows belong to
 * it. GetDaten loads both tables into DsDaten. InsertUpateFinanceImport and
 * DeleteFinanceImportData change the key table and save it in a transaction. BulkInsert writes the
 * data rows into FinanceImportData. InsertUpdateFinanceImportData then runs a stored procedure for
 * one import and client. While that procedure runs, server info messages reach the InfoMessage
 * event.
 */
using ValnoVio.eCInterfaces;
using System.Data;
using System.Data.SqlClient;
using System;

namespace Midetec.eCLib.FinanceImport
{
    public class FinanceImportData : eCDataLib, IDataLib
    {
        // IDataLib: saves the import keys in one transaction (the data rows go in through BulkInsert).
        void IDataLib.Update()
        {
            var dao = this.getDataAccessObject("FinanceImport", true);
            try
            {
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["FinanceImportKey"]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Static, so all instances of FinanceImportData share one meta DataSet, kept apart from
        /// the one in FinanceImport.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set
            {
                _dsMeta = value;
            }
            get
            {
                return _dsMeta;
            }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            var result = DsMeta;

            try
            {
                MandantSelect mandantSelect = new MandantSelect();
                DataTable dtUserMandant = mandantSelect.getUserMandanten(Midetec.eCLib.User.PK_Person, false);

                DataTable dt = dtUserMandant.Copy();
                dt.DefaultView.RowFilter = "RechnungsMandant = 1";
                // The copy is added to DsMeta under the name MandantSelectCopy. The filter limits
                // only its DefaultView to invoice Mandants.
                dt.TableName = "MandantSelectCopy";

                result.Tables.Add(dt);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet result = new DataSet();
            try
            {
                var dao = this.getDataAccessObject("FinanceImportKey");
                result.Tables.Add(dao.GetDaten(param));

                var dao2 = this.getDataAccessObject("FinanceImportData");
                result.Tables.Add(dao2.GetDaten(param));

                // Both the key table and the data table are replaced by what the query returns for
                // param.
                this.DsDaten.Clear();
                this.DsDaten.Merge(result);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void DeleteFinanceImportData(Guid PK_FinanceImport)
        {
            var dao = this.getDataAccessObject("FinanceImportKey", true);
            try
            {
                // Delete only marks the matching key row. The database row is removed later, when
                // dao.Update writes the table.
                foreach(DataRow dr in this.DsDaten.Tables["FinanceImportKey"].Rows)
                {
                    if (PK_FinanceImport.Equals(dr["PK_FinanceImport"]))
                        dr.Delete();
                }
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["FinanceImportKey"]);
                this.CommitTran();
                // After the commit, any changes still pending in the key table are undone. The
                // loaded data rows are emptied, and AcceptChanges leaves the whole DsDaten
                // unchanged.
                this.DsDaten.Tables["FinanceImportKey"].RejectChanges();
                this.DsDaten.Tables["FinanceImportData"].Clear();
                this.DsDaten.AcceptChanges();
            }
            catch (System.Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public void BulkInsert(DataTable dataTable)
        {
            // The rows are written into the FinanceImportData table through the base overload.
            BulkInsert(dataTable, "FinanceImportData", false);
        }

        /// <summary>
        /// Adds the key row when PK_FinanceImport is new, or else overwrites its file and client
        /// fields. Either way the date is set to the current local time, Error is reset to false
        /// and ErrorCount to 0. Rows.Find needs a primary key on the FinanceImportKey table.
        /// </summary>
        public void InsertUpateFinanceImport(Guid PK_FinanceImport, string filepath, string filename, int fk_Client)
        {
            var dao = this.getDataAccessObject("FinanceImport", true);
            try
            {
                if(this.DsDaten.Tables["FinanceImportKey"].Rows.Find(PK_FinanceImport) == null)
                {
                    DataRow drFinanceImport = this.DsDaten.Tables["FinanceImportKey"].NewRow();
                    drFinanceImport["PK_FinanceImport"] = PK_FinanceImport;
                    drFinanceImport["Filename"] = filename;
                    drFinanceImport["Filepath"] = filepath;
                    drFinanceImport["FK_ClientValue"] = fk_Client;
                    drFinanceImport["Date"] = DateTime.Now;
                    drFinanceImport["Error"] = false;
                    drFinanceImport["ErrorCount"] = 0;

                    this.DsDaten.Tables["FinanceImportKey"].Rows.Add(drFinanceImport);
                }
                else
                {
                    DataRow drFinanceImportKey = this.DsDaten.Tables["FinanceImportKey"].Rows.Find(PK_FinanceImport);
                    drFinanceImportKey["Filename"] = filename;
                    drFinanceImportKey["Filepath"] = filepath;
                    drFinanceImportKey["FK_ClientValue"] = fk_Client;
                    drFinanceImportKey["Date"] = DateTime.Now;
                    drFinanceImportKey["Error"] = false;
                    drFinanceImportKey["ErrorCount"] = 0;
                }

                // Only the key table is written here, using the data access object for
                // FinanceImport.
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["FinanceImportKey"]);
                this.CommitTran();
            }
            catch (System.Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public void InsertUpdateFinanceImportData(Guid PK_FinanceImport, int FK_Client, bool importPerMandant = false)
        {
            // The base class forwards the server's info messages to InfoMessage during this call.
            this.ExecuteProcedurNonQuery(
                "eCert_FinanceImportData@Execute",
                "",
                new IDataAccessLayerBase.ProzedurParameterCollection()
                {
                    new IDataAccessLayerBase.ProzedurParameter("@PK_FinanceImport", PK_FinanceImport),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_Client", FK_Client),
                    new IDataAccessLayerBase.ProzedurParameter("@ImportPerMandant", importPerMandant),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
                },
                true
            );
        }

        private void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            // The null check skips forwarding when the event has no subscribers.
            if(this.InfoMessage != null)
            {
                this.InfoMessage(sender, e);
            }
        }
    }
}
