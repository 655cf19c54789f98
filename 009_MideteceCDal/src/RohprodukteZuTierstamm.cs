/*
 * Loads RohprodukteZuTierstamm rows for one key into a DataTable and binds insert, update and
 * delete to stored procedures. Insert and update send an identical list taken from the row's
 * columns, plus TimeStamp as a round-tripping value and User fixed at setup. Delete sends only the
 * key and User. The select is filtered by param[0] and by the object's Sprache, so the language
 * comes from the object's state and not from the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class RohprodukteZuTierstamm : Dal
    {
        public RohprodukteZuTierstamm() { }

        /// <summary>
        /// Each collection is cleared before it is filled, so that a repeated call does not
        /// duplicate parameter names. Each bound parameter reads the same-named column of the row
        /// being saved.
        /// </summary>
        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_RohprodukteZuTierstamm";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_RohprodukteZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTierstamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
			// FaustzahlMin and FaustzahlMax are Float, so on the row they are doubles, and each is
			// sent from its own column.
			DataAdapter.InsertCommand.Parameters.Add("@FaustzahlMin" , SqlDbType.Float, 0, "FaustzahlMin" );
			DataAdapter.InsertCommand.Parameters.Add("@FaustzahlMax" , SqlDbType.Float, 0, "FaustzahlMax" );
			// The unit keys are bound as Int, unlike the uniqueidentifier keys above. Each value
			// column travels with its own unit column: Faustzahl with FK_EinheitFaustzahl and
			// Zeitspanne with FK_EinheitZeitspanne.
			DataAdapter.InsertCommand.Parameters.Add("@FK_EinheitFaustzahl" , SqlDbType.Int, 0, "FK_EinheitFaustzahl" );
			DataAdapter.InsertCommand.Parameters.Add("@Zeitspanne" , SqlDbType.Int, 0, "Zeitspanne" );
			DataAdapter.InsertCommand.Parameters.Add("@FK_EinheitZeitspanne" , SqlDbType.Int, 0, "FK_EinheitZeitspanne" );
			DataAdapter.InsertCommand.Parameters.Add("@StandardErtrag" , SqlDbType.Float, 0, "StandardErtrag" );
			// StandardProdukt and Del are Bit, so they are sent from boolean columns of the row.
			DataAdapter.InsertCommand.Parameters.Add("@StandardProdukt" , SqlDbType.Bit, 0, "StandardProdukt" );
			DataAdapter.InsertCommand.Parameters.Add("@Del" , SqlDbType.Bit, 0, "Del" );
			// TimeStamp is sent and the procedure's returned value is written back into the row;
			// User is the value it has when this method runs.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_RohprodukteZuTierstamm";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // The update repeats the insert list name for name and in the same order, so a column
            // added to one has to be added to the other to reach both procedures.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_RohprodukteZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTierstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
			DataAdapter.UpdateCommand.Parameters.Add("@FaustzahlMin" , SqlDbType.Float, 0, "FaustzahlMin" );
			DataAdapter.UpdateCommand.Parameters.Add("@FaustzahlMax" , SqlDbType.Float, 0, "FaustzahlMax" );
			DataAdapter.UpdateCommand.Parameters.Add("@FK_EinheitFaustzahl" , SqlDbType.Int, 0, "FK_EinheitFaustzahl" );
			DataAdapter.UpdateCommand.Parameters.Add("@Zeitspanne" , SqlDbType.Int, 0, "Zeitspanne" );
			DataAdapter.UpdateCommand.Parameters.Add("@FK_EinheitZeitspanne" , SqlDbType.Int, 0, "FK_EinheitZeitspanne" );
			DataAdapter.UpdateCommand.Parameters.Add("@StandardErtrag" , SqlDbType.Float, 0, "StandardErtrag" );
			DataAdapter.UpdateCommand.Parameters.Add("@StandardProdukt" , SqlDbType.Bit, 0, "StandardProdukt" );
			DataAdapter.UpdateCommand.Parameters.Add("@Del" , SqlDbType.Bit, 0, "Del" );
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			
			// DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_RohprodukteZuTierstamm";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete sends only the key and User; the row's other columns and its TimeStamp are
            // not passed.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_RohprodukteZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_RohprodukteZuTierstamm");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
			
			try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_RohprodukteZuTierstamm";
				// Only param[0] is read: an empty array throws IndexOutOfRangeException and extra
				// elements are ignored.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", param[0]);
				// Sprache is read when GetDaten runs, so its current value on the object is the
				// language that filters the rows.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

				table.TableName = "RohprodukteZuTierstamm";
				// Like RohprodukteZuTiergruppe, this loader ends with SetPKConstraints rather than
				// SetPK.
				SetPKConstraints(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
	}
}
