/*
 * Builds the insert, update and delete stored-procedure commands for a document history table and
 * loads that history through a two-value lookup. The insert and update commands bind their
 * parameters to same-named row columns, with FK_User fixed to base.User when the commands are
 * built. GetDaten resets the shared select command, fills a new DataTable named HistoryDocument
 * and calls CleanUp afterwards in every case.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FileManagerHistory : Midetec.eCDal.Dal
    {
        public FileManagerHistory()
        {
        }

        /// <summary>
        /// Each command's parameters are cleared first, so rerunning the method rebuilds the lists
        /// rather than extending them. The update command sends the insert's columns except
        /// Anmerkung and FK_PersonCheckedOutUser, so changes to those two columns on an existing
        /// row are not passed to Up_DocumentHistory.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_DocumentHistory";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.InsertCommand.Parameters.Add("@PK_DocumentHistory", SqlDbType.UniqueIdentifier, 0, "PK_DocumentHistory");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
            this.DataAdapter.InsertCommand.Parameters.Add("@Version", SqlDbType.Int, 0, "Version");
            this.DataAdapter.InsertCommand.Parameters.Add("@FileName", SqlDbType.NVarChar, 0, "FileName");
            this.DataAdapter.InsertCommand.Parameters.Add("@FileSize", SqlDbType.Int, 0, "FileSize");
            this.DataAdapter.InsertCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 0, "ContentType");
            this.DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_PersonCheckedOutUser", SqlDbType.UniqueIdentifier, 0, "FK_PersonCheckedOutUser");
            this.DataAdapter.InsertCommand.Parameters.Add("@Aenderungsdatum", SqlDbType.DateTime, 0, "Aenderungsdatum");
            this.DataAdapter.InsertCommand.Parameters.Add("@DigitalerAkt", SqlDbType.Bit, 0, "DigitalerAkt");
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", base.User);
            // TimeStamp goes in from the row and may come back from the procedure into the same
            // column; FK_User above is a fixed value, not a column binding.
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "Up_DocumentHistory";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_DocumentHistory", SqlDbType.UniqueIdentifier, 0, "PK_DocumentHistory");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Version", SqlDbType.Int, 0, "Version");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FileName", SqlDbType.NVarChar, 0, "FileName");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FileSize", SqlDbType.Int, 0, "FileSize");
            this.DataAdapter.UpdateCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 0, "ContentType");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Aenderungsdatum", SqlDbType.DateTime, 0, "Aenderungsdatum");
            this.DataAdapter.UpdateCommand.Parameters.Add("@DigitalerAkt", SqlDbType.Bit, 0, "DigitalerAkt");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_DocumentHistory";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Rows are deleted by key alone; unlike insert and update, no user or TimeStamp is
            // sent.
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_DocumentHistory", SqlDbType.UniqueIdentifier, 0, "PK_DocumentHistory");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_DocumentHistory";

                // param needs at least two entries. param[0] and param[1] are sent as strings
                // under the names @PK_Systemfileart and @FK_Objekt, and any further entries are
                // ignored.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Systemfileart", param[0]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", param[1]);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                // The table is named HistoryDocument, not after the class, so code that finds this
                // table by name must use HistoryDocument.
                tb.TableName = "HistoryDocument";
                this.SetPK(tb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs after both a successful fill and a failed one, before the exception
                // reaches the caller.
                this.CleanUp();
            }

            return tb;
        }
    }
}
