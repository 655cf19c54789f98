/*
 * Connects TelefonnotizEingang records to their stored procedures. GetDaten fetches the rows for
 * one PK_Telefonnotiz, passes the current User as well, and returns them as a table named
 * TelefonnotizEintrag after SetPK. InitUpdateCommands gives the shared DataAdapter matching insert
 * and update procedures. Both take the same seventeen column-bound parameters plus TimeStamp and
 * FK_User, and a delete procedure is keyed only by PK_Telefonnotiz.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class TelefonnotizEingang: Dal
    {
        public TelefonnotizEingang()
        {
        }

        #region Initialisierung

        /// <summary>
        /// Update-/Insert-/Deletebefehlen zuweisen
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //--> Insert
            DataAdapter.InsertCommand.Parameters.Clear();

            // The parameters were cleared just above, so calling this method again rebuilds the
            // list instead of adding a second set with the same names. CommandType.StoredProcedure
            // makes ADO.NET treat CommandText as a procedure name.
            DataAdapter.InsertCommand.CommandText = "Ins_TelefonnotizEingang";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Each Add binds a parameter to the DataRow column named in its last argument. Size 0
            // leaves the length to be inferred from the value, so NVarChar fields such as Memo and
            // MemoHtml are sent at their full length.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Telefonnotiz", SqlDbType.UniqueIdentifier, 0, "PK_Telefonnotiz");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Account", SqlDbType.UniqueIdentifier, 0, "FK_Person_Account");
            DataAdapter.InsertCommand.Parameters.Add("@ST_Anrufart", SqlDbType.Int, 0, "ST_Anrufart");
            DataAdapter.InsertCommand.Parameters.Add("@ST_AlternativeAnrufart", SqlDbType.Int, 0, "ST_AlternativeAnrufart");
            DataAdapter.InsertCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
            DataAdapter.InsertCommand.Parameters.Add("@Anrufbegin", SqlDbType.DateTime, 0, "Anrufbegin");
            DataAdapter.InsertCommand.Parameters.Add("@Anrufende", SqlDbType.DateTime, 0, "Anrufende");
            // Anrufdauer and AnrufdauerMinuten are both sent as stored in the row. Nothing here
            // derives one from the other or from Anrufbegin and Anrufende, so the caller has to
            // keep them consistent.
            DataAdapter.InsertCommand.Parameters.Add("@Anrufdauer", SqlDbType.Int, 0, "Anrufdauer");
            DataAdapter.InsertCommand.Parameters.Add("@AnrufdauerMinuten", SqlDbType.Int, 0, "AnrufdauerMinuten");
            DataAdapter.InsertCommand.Parameters.Add("@Anrufer", SqlDbType.NVarChar, 0, "Anrufer");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Anrufer", SqlDbType.UniqueIdentifier, 0, "FK_Person_Anrufer");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Person_Mitarbeiter");
            DataAdapter.InsertCommand.Parameters.Add("@Betreff", SqlDbType.NVarChar, 0, "Betreff");
            DataAdapter.InsertCommand.Parameters.Add("@Memo", SqlDbType.NVarChar, 0, "Memo");
            DataAdapter.InsertCommand.Parameters.Add("@MemoHtml", SqlDbType.NVarChar, 0, "MemoHtml");
            DataAdapter.InsertCommand.Parameters.Add("@IsAlternative", SqlDbType.Bit, 0, "IsAlternative");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KorrespondenzKategorie", SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
            // InputOutput sends the row's TimeStamp in and lets the procedure's returned value be
            // written back into that column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // This value is read from User once, when this method runs, so every row saved through
            // this command carries the same FK_User.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            // The update uses its own procedure but the same column bindings as the insert, in the
            // same order. Keep the two lists in step when a column is added or renamed.
            DataAdapter.UpdateCommand.CommandText = "UP_TelefonnotizEingang";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Telefonnotiz", SqlDbType.UniqueIdentifier, 0, "PK_Telefonnotiz");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Account", SqlDbType.UniqueIdentifier, 0, "FK_Person_Account");
            DataAdapter.UpdateCommand.Parameters.Add("@ST_Anrufart", SqlDbType.Int, 0, "ST_Anrufart");
            DataAdapter.UpdateCommand.Parameters.Add("@ST_AlternativeAnrufart", SqlDbType.Int, 0, "ST_AlternativeAnrufart");
            DataAdapter.UpdateCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrufbegin", SqlDbType.DateTime, 0, "Anrufbegin");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrufende", SqlDbType.DateTime, 0, "Anrufende");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrufdauer", SqlDbType.Int, 0, "Anrufdauer");
            DataAdapter.UpdateCommand.Parameters.Add("@AnrufdauerMinuten", SqlDbType.Int, 0, "AnrufdauerMinuten");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrufer", SqlDbType.NVarChar, 0, "Anrufer");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Anrufer", SqlDbType.UniqueIdentifier, 0, "FK_Person_Anrufer");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Person_Mitarbeiter");
            DataAdapter.UpdateCommand.Parameters.Add("@Betreff", SqlDbType.NVarChar, 0, "Betreff");
            DataAdapter.UpdateCommand.Parameters.Add("@Memo", SqlDbType.NVarChar, 0, "Memo");
            DataAdapter.UpdateCommand.Parameters.Add("@MemoHtml", SqlDbType.NVarChar, 0, "MemoHtml");
            DataAdapter.UpdateCommand.Parameters.Add("@IsAlternative", SqlDbType.Bit, 0, "IsAlternative");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KorrespondenzKategorie", SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // As with the insert, FK_User is fixed when the commands are built, not taken per row.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_TelefonnotizEingang";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Deleting sends only the key, read from the row's PK_Telefonnotiz column.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Telefonnotiz", SqlDbType.UniqueIdentifier, 0, "PK_Telefonnotiz");
            //<-- Delete
        }

        #endregion



        #region Daten

        /// <summary>
        /// Daten holen
        /// </summary>
        /// <param name="param">Eine string[] mit den Parametern welche zum Abfragen der Daten nötig sind</param>
        /// <returns>DataTable</returns>
        public override DataTable GetDaten(string[] param) // PK_Telefonnotiz
        {
            // A new table is created for every call, so each result holds only the rows of this
            // one query.
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_TelefonnotizEingang";
                // param[0] is required and is sent as a string. A missing element throws inside
                // the try, and the exception passes on after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Telefonnotiz", param[0]);
                // The select also receives the current User. The other GetDaten methods in this
                // document send no @FK_User.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                DataAccessBaseObject.FillData(DataAdapter, d);

                // Callers find the result under the name TelefonnotizEintrag, not under the class
                // name.
                d.TableName = "TelefonnotizEintrag";

                SetPK(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs both on success and after a rethrown failure.
                CleanUp();
            }
        }

        #endregion
    }
}
