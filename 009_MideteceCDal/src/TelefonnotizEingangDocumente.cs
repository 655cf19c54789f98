/*
 * Handles document rows attached to a PK_Telefonnotiz value. GetDaten loads the document rows that
 * Sel_TelefonnotizEingangDocumente returns for one PK_Telefonnotiz into a table named
 * TelefonnotizEintragDocumente and applies SetPK. InitUpdateCommands lets the shared DataAdapter
 * insert document metadata, update only Systemfileart and TimeStamp of an existing document, and
 * delete by PK_Document.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class TelefonnotizEingangDocumente: Dal
    {
        public TelefonnotizEingangDocumente()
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

            DataAdapter.InsertCommand.CommandText = "Ins_TelefonnotizEingangDocumente";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
            // @fileName, @Extension and @fileLength take their values from the columns fileName,
            // ContentType and FileSize. The last two differ from their parameter names, so those
            // exact column names must exist in the saved table.
            DataAdapter.InsertCommand.Parameters.Add("@fileName", SqlDbType.NVarChar, 0, "fileName");
            DataAdapter.InsertCommand.Parameters.Add("@Extension", SqlDbType.NVarChar, 0, "ContentType");
            DataAdapter.InsertCommand.Parameters.Add("@fileLength", SqlDbType.Int, 0, "FileSize");
            // PK_Telefonnotiz is read from the document row itself, so each inserted document row
            // has to carry that column.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Telefonnotiz", SqlDbType.UniqueIdentifier, 0, "PK_Telefonnotiz");
            DataAdapter.InsertCommand.Parameters.Add("@Systemfileart", SqlDbType.Int, 0, "Systemfileart");
            // The row's TimeStamp is sent in, and the procedure's returned value can be written
            // back to the same column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "UP_TelefonnotizEingangDocumente";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The update sends only PK_Document and Systemfileart plus TimeStamp and FK_User.
            // Changes to fileName, ContentType or FileSize in a modified row are not passed to the
            // procedure.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
            DataAdapter.UpdateCommand.Parameters.Add("@Systemfileart", SqlDbType.Int, 0, "Systemfileart");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_TelefonnotizEingangDocumente";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Deleting a document needs only its PK_Document column.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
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
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_TelefonnotizEingangDocumente";
                // param[0] carries the PK_Telefonnotiz value and must exist. Unlike the
                // TelefonnotizEingang lookup, no @FK_User is sent here.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Telefonnotiz", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, d);

                d.TableName = "TelefonnotizEintragDocumente";

                SetPK(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs whether the fill succeeded or threw.
                CleanUp();
            }
        }

        #endregion
    }
}
