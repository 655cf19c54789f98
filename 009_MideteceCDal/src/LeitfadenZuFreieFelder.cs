/*
 * Maps LeitfadenZuFreieFelder rows to stored procedures in both directions. GetDaten fills a fresh
 * table from Sel_LeitfadenZuFreieFelder for one key, names it and passes it to SetPK.
 * InitUpdateCommands binds the insert, update and delete procedure parameters to that table's
 * columns, so the adapter can later write each changed row back. The column names used here must
 * match the columns the select returns, because the parameters pick their values by column name.
 */
using System;
using Midetec.Core;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class LeitfadenZuFreieFelder: Dal
    {
        #region Construction and Destruction

        public LeitfadenZuFreieFelder()
        {
        }
       #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_LeitfadenZuFreieFelder";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The fourth argument is the source column. For each inserted row, the adapter reads
            // this parameter's value from the row's PK_LeitfadenZuFreieFelder column, so the key
            // is supplied by the caller, not created here. Size 0 is irrelevant for fixed-size
            // types such as uniqueidentifier.
            DataAdapter.InsertCommand.Parameters.Add("@PK_LeitfadenZuFreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenZuFreieFelder");
            DataAdapter.InsertCommand.Parameters.Add("@FK_LeitFaden", SqlDbType.UniqueIdentifier, 0, "FK_LeitFaden");
            DataAdapter.InsertCommand.Parameters.Add("@FK_FreieFelderArt", SqlDbType.UniqueIdentifier, 0, "FK_FreieFelderArt");
			// InputOutput sends the row's current TimeStamp, and with the command's default
			// UpdatedRowSource, any value the procedure leaves in @TimeStamp is copied back into
			// that row. This keeps the row in step with the database after a write.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Unlike the column-bound parameters, this value is taken from User when this method
            // runs. Every row in the batch gets the same @FK_User.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_LeitfadenZuFreieFelder";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_LeitfadenZuFreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenZuFreieFelder");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_LeitFaden", SqlDbType.UniqueIdentifier, 0, "FK_LeitFaden");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_FreieFelderArt", SqlDbType.UniqueIdentifier, 0, "FK_FreieFelderArt");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_LeitfadenZuFreieFelder";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // A delete needs only the key. No TimeStamp or user is passed, so the procedure gets
            // nothing beyond the row's PK_LeitfadenZuFreieFelder.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_LeitfadenZuFreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenZuFreieFelder");
        }

        /// <summary>
        /// Methode zum Selektieren der Daten aus der Tabelle "LeitfadenZuFreieFelder"
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable DtbTemp = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LeitfadenZuFreieFelder";
                // Only param[0] is read, and it is sent as a string. The procedure's declared type
                // governs any conversion of the value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_LeitFaden", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                DtbTemp.TableName = "LeitfadenZuFreieFelder";
                SetPK(DtbTemp);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DtbTemp;
        }
    }
}
