/*
 * Connects rows of the TaetigkeitVorlage table to stored procedures through the DataAdapter
 * inherited from Dal. GetDaten loads the rows for one key through Sel_TaetigkeitVorlage, names the
 * table and applies SetPK. InitUpdateCommands prepares the insert and delete procedures so saved
 * rows are sent column by column, while the update command points at UP_Dummy with no parameters.
 * Both methods reconfigure the same adapter's command objects in place each time they run.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class TaetigkeitVorlage: Dal
    {
        public TaetigkeitVorlage()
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

            DataAdapter.InsertCommand.CommandText = "Ins_TaetigkeitVorlage";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The parameter names differ from their source columns here. Values come from the row
            // columns PK_AuftragZuTaetigkeit and FK_Auftrag, so the DataTable being saved needs
            // columns with exactly those names.
            DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragZuTaetigkeitVorlage", SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragVorlage", SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Taetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_Taetigkeit");
            // InputOutput sends the row's TimeStamp to the procedure and lets the value the
            // procedure returns be written back into that column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // This is a fixed value taken from User when this method runs. It is the same for
            // every inserted row and is not read from a column.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Insert

            //--> Update == Dummy
            DataAdapter.UpdateCommand.Parameters.Clear();

            // No parameters are bound to the update command, so modified rows reach UP_Dummy
            // without any column values.
            DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_TaetigkeitVorlage";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Add("@PK_AuftragZuTaetigkeitVorlage", SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
            //<-- Delete
        }

        #endregion



        #region Daten

        /// <summary>
        /// Daten holen
        /// </summary>
        /// <param name="param">Eine string[] mit den Parametern welche zum Abfragen der Daten nötig sind</param>
        /// <returns>DataTable</returns>
        public override DataTable GetDaten(string[] param) // System.String FK_AuftragVorlage
        {
            // The table is created outside the try. param[0] must exist: a null or empty array
            // throws inside the try, the exception is rethrown, and CleanUp still runs.
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_TaetigkeitVorlage";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_AuftragVorlage", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, d);

                d.TableName = "TaetigkeitVorlage";

                SetPK(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
        }

        #endregion
    }
}
