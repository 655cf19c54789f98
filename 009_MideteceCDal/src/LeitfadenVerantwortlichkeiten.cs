/*
 * Reads rows from the Sel_LeitfadenVerantwortlichkeiten procedure for one @Sprache value into a
 * DataTable, and points the inherited DataAdapter's write commands at their procedures. GetDaten
 * sets up the shared SelectCommand, fills a new table through DataAccessLayerBase, names it,
 * passes it to SetPK and calls CleanUp in a finally block. InitUpdateCommands sets only the
 * procedure names and command types.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;


namespace Midetec.eCDal
{
    public class LeitfadenVerantwortlichkeiten: Dal
    {
        #region Construction and Destruction

        public LeitfadenVerantwortlichkeiten()
        {
        }
       #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
            // Clearing first stops repeated calls from adding parameters twice. No parameters are
            // added afterwards, so none of the three procedures receives values from the rows.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_LeitfadenVerantwortlichkeiten";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_LeitfadenVerantwortlichkeiten";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_LeitfadenVerantwortlichkeiten";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        /// <summary>
        /// Methode zum Selektieren der Daten aus der Tabelle "LeitfadenVerantwortlichkeiten"
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable DtbTemp = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LeitfadenVerantwortlichkeiten";
                // param needs at least one element. An empty array throws IndexOutOfRangeException
                // here, before any database call. A null element leaves @Sprache with no value,
                // which is not the same as sending DBNull.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                DtbTemp.TableName = "LeitfadenVerantwortlichkeiten";
                SetPK(DtbTemp);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs on both paths, so CleanUp still happens when FillData fails and the
                // catch rethrows.
                CleanUp();
            }
            return DtbTemp;
        }
    }
}
