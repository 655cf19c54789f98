/*
 * Loads a Telefonnotizeintrag table for one PK_Telefonnotiz through Sel_Telefonnotizeintrag,
 * applies SetPK to it, and returns it. The insert, update and delete commands of the shared
 * DataAdapter are only given procedure names. No parameters are bound to row columns.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class Telefonnotizeintrag: Dal
    {
        public Telefonnotizeintrag()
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

            // No parameters follow, so inserted rows reach Ins_Telefonnotizeintrag without any
            // column values. The same holds for the update and delete commands.
            DataAdapter.InsertCommand.CommandText = "Ins_Telefonnotizeintrag";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "UP_Telefonnotizeintrag";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_Telefonnotizeintrag";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            //<-- Delete
        }

        #endregion



        #region Daten

        /// <summary>
        /// Daten holen
        /// </summary>
        /// <param name="param">Eine string[] mit den Parametern welche zum Abfragen der Daten nötig sind</param>
        /// <returns>DataTable</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Telefonnotizeintrag";
                // param[0] is required and is sent as a string. A null or empty array throws
                // inside the try and is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Telefonnotiz", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, d);

                // TableName is set after the fill, so callers always see this name, whatever the
                // fill assigned.
                d.TableName = "Telefonnotizeintrag";

                SetPK(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs on every path out of GetDaten.
                CleanUp();
            }
        }

        #endregion
    }
}
