/*
 * Loads RohprodukteZuTiergruppe rows for a pair of keys and binds insert, update and delete to
 * stored procedures. Insert and update send the same column set, including both
 * VorProduktionsmenge and Produktionsmenge, so whatever the row holds in each is written as it is.
 * Delete sends only the key and User. GetDaten needs two elements in param and ends with
 * SetPKConstraints instead of SetPK.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	/// <summary>
	/// Alle Eigenschaften, Funktionen und verwendeten SQL-Anweisungen die zu einem Roh-Produkt gehören, das einer Tiergruppe zugeordnet gehört.
    /// Die zukünfitge(1CS) oder eingesetzte(2CS) Menge pro Tier bestimmt die Produktionsmenge des Roh-Produktes in einer Tiergruppe. 
    /// Aber eine ermittelt Produktionsmenge kann auch geändert werden. Die ursprüngliche Menge steht dann in der Spalte VorProduktionsmenge.
	/// </summary>
    public class RohprodukteZuTiergruppe : Dal
    {
        public RohprodukteZuTiergruppe() { }

        /// <summary>
        /// Each collection is cleared first, so that a repeated call does not add every name twice.
        /// Parameters with a source column take their value from that column of the row being
        /// saved.
        /// </summary>
        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_RohprodukteZuTiergruppe";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_RohprodukteZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTiergruppe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
            DataAdapter.InsertCommand.Parameters.Add("@ZeitraumVon", SqlDbType.DateTime, 0, "ZeitraumVon");
			DataAdapter.InsertCommand.Parameters.Add("@ZeitraumBis" , SqlDbType.DateTime, 0, "ZeitraumBis" );
			DataAdapter.InsertCommand.Parameters.Add("@FK_BioStatus" , SqlDbType.Int, 0, "FK_BioStatus" );
			// This code copies neither quantity into the other; each is sent from its own column
			// as a Float, which is a double on the row.
			DataAdapter.InsertCommand.Parameters.Add("@VorProduktionsmenge" , SqlDbType.Float, 0, "VorProduktionsmenge" );
			DataAdapter.InsertCommand.Parameters.Add("@Produktionsmenge" , SqlDbType.Float, 0, "Produktionsmenge" );
			// @Del is sent from the row's Del column on insert as well as on update.
			DataAdapter.InsertCommand.Parameters.Add("@Del" , SqlDbType.Bit, 0, "Del" );
			// TimeStamp is sent and written back into the row from the procedure's output, and
			// User is fixed when this method runs.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_RohprodukteZuTiergruppe";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // The update sends the same parameters in the same order as the insert, so the two
            // lists have to change together for both procedures to get the same columns.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_RohprodukteZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTiergruppe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
			DataAdapter.UpdateCommand.Parameters.Add("@ZeitraumVon", SqlDbType.DateTime, 0, "ZeitraumVon");
			DataAdapter.UpdateCommand.Parameters.Add("@ZeitraumBis" , SqlDbType.DateTime, 0, "ZeitraumBis" );
			DataAdapter.UpdateCommand.Parameters.Add("@FK_BioStatus" , SqlDbType.Int, 0, "FK_BioStatus" );
			DataAdapter.UpdateCommand.Parameters.Add("@VorProduktionsmenge" , SqlDbType.Float, 0, "VorProduktionsmenge" );
			DataAdapter.UpdateCommand.Parameters.Add("@Produktionsmenge" , SqlDbType.Float, 0, "Produktionsmenge" );
			DataAdapter.UpdateCommand.Parameters.Add("@Del" , SqlDbType.Bit, 0, "Del" );
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_RohprodukteZuTiergruppe";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete sends only the key and User, not the row's TimeStamp.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_RohprodukteZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTiergruppe");

            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
			
			try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_RohprodukteZuTiergruppe";
                // Both param[0] and param[1] are read, so an array with fewer than two elements
                // throws IndexOutOfRangeException before the fill. Each value goes out as a
                // string.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

				table.TableName = "RohprodukteZuTiergruppe";
				// This loader calls SetPKConstraints, not the SetPK that most loaders here use.
				SetPKConstraints(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
	}
}
