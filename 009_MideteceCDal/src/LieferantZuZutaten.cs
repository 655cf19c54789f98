/*
 * Reads LieferantZuZutaten rows for one @FK_Zutaten value and maps writes of those rows to stored
 * procedures. GetDaten fills a fresh table from Sel_LieferantZuZutaten, names it and passes it to
 * SetPKConstraints. InitUpdateCommands binds the insert and update parameters to the row columns
 * PK_LieferantZuZutaten, FK_Zutaten, FK_Person and TimeStamp, and binds the delete to the key
 * alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;


namespace Midetec.eCDal
{
    public class LieferantZuZutaten: Dal
    {
        #region Construction and Destruction

        public LieferantZuZutaten()
        {
        }
       #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_LieferantZuZutaten";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Binding by source column means the adapter reads each value from the row it is
            // writing. For a row added with PK_LieferantZuZutaten set, that key goes to
            // @PK_LieferantZuZutaten unchanged.
            DataAdapter.InsertCommand.Parameters.Add("@PK_LieferantZuZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuZutaten");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Zutaten", SqlDbType.UniqueIdentifier, 0, "FK_Zutaten");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			// InputOutput sends the row's current TimeStamp, and any value the procedure returns
			// in it replaces that column in the row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // User is read once, when this method runs. If the commands are not set up again
            // later, every later write carries the same @FK_User.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_LieferantZuZutaten";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_LieferantZuZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuZutaten");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Zutaten", SqlDbType.UniqueIdentifier, 0, "FK_Zutaten");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_LieferantZuZutaten";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // The delete passes only the key taken from the row's PK_LieferantZuZutaten column,
            // with no TimeStamp or user.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_LieferantZuZutaten", SqlDbType.UniqueIdentifier, 0, "PK_LieferantZuZutaten");
        }

        /// <summary>
        /// Methode zum Selektieren der Daten aus der Tabelle "LieferantZuZutaten"
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable DtbTemp = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LieferantZuZutaten";
                // The select filters by the same FK_Zutaten name that the write commands bind as a
                // column. param[0] must exist, or an IndexOutOfRangeException is rethrown from the
                // catch.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Zutaten", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                DtbTemp.TableName = "LieferantZuZutaten";
                SetPKConstraints(DtbTemp);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs whether the fill succeeded or threw, so it is not skipped on
                // failure.
                CleanUp();
            }
            return DtbTemp;
        }
    }
}
