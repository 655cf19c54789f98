/*
 * Reads LieferantZuVerZutaten rows for one @FK_Verarbeitungsprodukt value and maps inserts,
 * updates and deletes of those rows to stored procedures. GetDaten fills a new table from
 * Sel_LieferantZuVerZutaten, names it and passes it to SetPKConstraints instead of SetPK.
 * InitUpdateCommands binds the parameters to the table's columns, and it also carries a Del flag
 * and the current User. Because parameters are matched by name, the select must return columns
 * called PK_LieferantZuVerZutaten, FK_VerarbeitungsProduktZutaten, FK_Person, TimeStamp and Del.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;


namespace Midetec.eCDal
{
    public class LieferantZuVerZutaten: Dal
    {
        #region Construction and Destruction

        public LieferantZuVerZutaten()
        {
        }
       #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_LieferantZuVerZutaten";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Each parameter added with a source column draws its value from the row being
            // written. A row whose FK_Person is DBNull therefore sends NULL for that argument.
            DataAdapter.InsertCommand.Parameters.Add("@PK_LieferantZuVerZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuVerZutaten");
            DataAdapter.InsertCommand.Parameters.Add("@FK_VerarbeitungsProduktZutaten", SqlDbType.UniqueIdentifier, 0, "FK_VerarbeitungsProduktZutaten");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            // InputOutput lets the value the procedure sets for @TimeStamp flow back into the
            // row's TimeStamp column after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// @Del is read from the row's Del column as a bit. Both insert and update pass it, so
			// the flag a caller sets on a row travels with that row's write.
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_LieferantZuVerZutaten";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_LieferantZuVerZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuVerZutaten");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_VerarbeitungsProduktZutaten", SqlDbType.UniqueIdentifier, 0, "FK_VerarbeitungsProduktZutaten");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_LieferantZuVerZutaten";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_LieferantZuVerZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuVerZutaten");
			// The delete command also sends @FK_User, taken from User when this method runs.
			// LieferantZuZutaten's delete sends only the key.
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		/// <summary>
		/// Methode zum Selektieren der Daten aus der Tabelle "LieferantZuVerZutaten"
		/// </summary>
		public override DataTable GetDaten(string[] param)
        {
            DataTable DtbTemp = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LieferantZuVerZutaten";
                // The parameter name here differs from the FK_VerarbeitungsProduktZutaten column
                // used for writes. param[0] is sent as @FK_Verarbeitungsprodukt, and an empty
                // array throws before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verarbeitungsprodukt", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                DtbTemp.TableName = "LieferantZuVerZutaten";
                // The table is named before this call, so SetPKConstraints works on a table that
                // already has its final name and the filled columns.
                SetPKConstraints(DtbTemp);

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
