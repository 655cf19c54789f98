/*
 * Reads and updates TiergattungZuOrgan rows for one FK_Organ. GetDaten passes param[0] and the
 * inherited Sprache value to Sel_TiergattungZuOrgan and finishes with SetPKConstraints. Only the
 * update command binds row columns, sending JaNein, FK_Organ and FK_ST per changed row. Insert and
 * delete point to Ins_Dummy and Del_Dummy with no parameters.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class TiergattungZuOrgan: Dal
    {
        public TiergattungZuOrgan()
        {
        }

        #region Initialisierung

        /// <summary>
        /// Update-/Insert-/Deletebefehlen zuweisen
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //--> Insert (Dummy)
            DataAdapter.InsertCommand.Parameters.Clear();

            // The insert and delete commands carry no parameters, so added or deleted rows pass no
            // column values when the adapter saves them.
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "UP_TiergattungZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // No PK column is bound. FK_Organ and FK_ST are the key values the procedure receives
            // alongside the JaNein flag of each changed row.
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
            // The row's TimeStamp goes in, and the returned value can be written back to it.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // This value is fixed from User when this method runs, not read per row.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Update

            //--> Delete (Dummy)
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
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
        public override DataTable GetDaten(string[] param) // System.String PK_Organ
        {
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_TiergattungZuOrgan";
                // param[0] must exist. Sprache comes from the inherited member, not from param, so
                // callers pass only the FK_Organ value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(DataAdapter, d);

                d.TableName = "TiergattungZuOrgan";

                // SetPKConstraints is applied here, whereas the other lookups in this document
                // call SetPK.
                SetPKConstraints(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs after both the return and a rethrown exception.
                CleanUp();
            }
        }

        #endregion
    }
}
