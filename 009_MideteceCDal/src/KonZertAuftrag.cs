/*
 * Sets up the shared data adapter to write KonZertAuftrag rows through stored procedures, and
 * loads the rows of one KonZertSammelauftrag in the current Sprache. InitUpdateCommands binds most
 * parameters to row columns, so the adapter reads each value from the row being saved. FK_User and
 * Sprache are fixed at the values they hold when the commands are built. Several insert parameters
 * are InputOutput, so values the procedure sets can flow back into the new row. The update command
 * sends a much smaller set of columns than the insert.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;


namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KonZertAuftrag.
    /// </summary>
    public class KonZertAuftrag : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KonZertAuftrag()
        {
        }

        /// <summary>
        ///     SqlCommands für die UpdateMethode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region Insert

            // Clearing first stops a repeated call from adding a second set of parameters to the
            // same command object.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_KonZertAuftrag";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The last argument names the DataRow column the adapter reads for each inserted row.
            // Because @PK_KonZertAuftrag is input only, the row must already carry its key, since
            // no key set by the procedure can reach the row through this parameter.
            DataAdapter.InsertCommand.Parameters.Add("@PK_KonZertAuftrag", SqlDbType.UniqueIdentifier, 0,
                "PK_KonZertAuftrag");
            // InputOutput: with the adapter's default UpdatedRowSource, whatever value the
            // procedure leaves in this parameter is copied back into the row's
            // FK_KonZertSammelauftrag column after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertSammelauftrag").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertSaison", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertSaison");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertSaisonKDL", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertSaisonKDL");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertArt", SqlDbType.UniqueIdentifier, 0, "FK_KonZertArt");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertDienstleistung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kontrollstelle", SqlDbType.UniqueIdentifier, 0,
                "FK_Kontrollstelle");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
            DataAdapter.InsertCommand.Parameters.Add("@CheckStatus", SqlDbType.Bit, 0, "CheckStatus");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // AddWithValue evaluates User now, so every row inserted through this command gets the
            // same value. If User changes later, InitUpdateCommands has to run again before
            // saving.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp")
                .Direction = ParameterDirection.InputOutput;

            // FK_Kontrollor and FK_WfInstanz, like TimeStamp above, are written back from the
            // procedure into the inserted row.
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "FK_Kontrollor")
                .Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@FK_WfInstanz", SqlDbType.UniqueIdentifier, 0, "FK_WfInstanz")
                .Direction = ParameterDirection.InputOutput;

            DataAdapter.InsertCommand.Parameters.Add("@WfName", SqlDbType.NVarChar, 0, "WfName");
            DataAdapter.InsertCommand.Parameters.Add("@InWorkflowAdded", SqlDbType.Bit, 0, "InWorkflowAdded");
            DataAdapter.InsertCommand.Parameters.Add("@Selbstauskunft", SqlDbType.Bit, 0, "Selbstauskunft");
            DataAdapter.InsertCommand.Parameters.Add("@Buchungsdatum", SqlDbType.DateTime, 0, "Buchungsdatum");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Prioritaet", SqlDbType.Int, 0, "FK_Prioritaet");
            DataAdapter.InsertCommand.Parameters.Add("@ErrorOnAssign", SqlDbType.NVarChar, 0, "ErrorOnAssign");
            DataAdapter.InsertCommand.Parameters.Add("@ErrorOA", SqlDbType.Int, 0, "ErrorOA");
            DataAdapter.InsertCommand.Parameters.Add("@KontrolleinteilungUpdate", SqlDbType.Bit, 0, "KontrolleinteilungUpdate");

            // An output NVarChar parameter needs an explicit size, so 4000 caps the text the
            // procedure can return in Msg. The input-only NVarChar parameters use 0 and take their
            // length from each value.
            DataAdapter.InsertCommand.Parameters.Add("@Msg", SqlDbType.NVarChar, 4000, "Msg")
                .Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@AutoAdded", SqlDbType.Bit, 0, "AutoAdded");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuditProjekt", SqlDbType.UniqueIdentifier, 0, "FK_AuditProjekt");
            DataAdapter.InsertCommand.Parameters.Add("@KOUnannounced", SqlDbType.Bit, 0, "KOUnannounced"); 
            // Sprache is captured at build time in the same way as User.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@Sprache", Sprache);
           
            #endregion Insert

            #region Update

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_KonZertAuftrag";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The update passes only the key, FK_KonZertSammelauftrag, FK_KonZertSaison,
            // FK_KonZertArt, FK_KonZertDienstleistung, Del, user, timestamp and language. Changes
            // to other columns of an existing row, such as FK_Kunde or CheckStatus, are not sent
            // by this command.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertAuftrag", SqlDbType.UniqueIdentifier, 0,
                "PK_KonZertAuftrag");
            // Here FK_KonZertSammelauftrag is input only, unlike on insert, so the procedure
            // cannot change it in the row.
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertSammelauftrag");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertSaison", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertSaison");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertArt", SqlDbType.UniqueIdentifier, 0, "FK_KonZertArt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0,
                "FK_KonZertDienstleistung");

            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            // The timestamp is sent and returned on update, as it is on insert.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp")
                .Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@Sprache", Sprache);

            #endregion Update

            #region Delete

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_KonZertAuftrag";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // The delete identifies the row by PK_KonZertAuftrag alone, together with the captured
            // user and language.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_KonZertAuftrag", SqlDbType.UniqueIdentifier, 0,
                "PK_KonZertAuftrag");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@Sprache", Sprache);

            #endregion Delete
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KonZertAuftrag-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable mit der KonZertAuftrag</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertAuftrag";

                // param[0] carries the KonZertSammelauftrag key as a string, which AddWithValue
                // sends as an NVarChar value. The language here comes from the Sprache property,
                // not from the array.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonzertSammelauftrag", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, ds);

                // Loosening FK_Kunde after the fill lets the caller add or keep rows without a
                // customer key. The Columns indexer returns null for a missing name, so if the
                // result has no FK_Kunde column this line throws NullReferenceException.
                ds.Columns["FK_Kunde"].AllowDBNull = true;

                ds.TableName = "KonZertAuftrag";
                SetPK(ds);
            }
            catch (Exception ex)
            {
                // Any exception from the fill or the column access reaches the caller after the
                // finally block has run CleanUp.
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return ds;
        }
    }
}
