/*
 * Loads the history rows of one raw product into a DataTable named RohproduktHist and wires the
 * adapter to append history rows. Only insert has parameters bound to the row. Update and delete
 * point to dummy procedures and get no parameters, so an edited or removed row sends none of its
 * values.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class RohproduktHist : Dal
    {
        public RohproduktHist() { }

        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_RohproduktHist";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// The key is InputOutput: the row's key is sent, and the value the procedure returns
			// is written back into the row's key column.
			DataAdapter.InsertCommand.Parameters.Add("@PK_RohproduktHist", SqlDbType.UniqueIdentifier, 0, "PK_RohproduktHist").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
			DataAdapter.InsertCommand.Parameters.Add("@ProduktName", SqlDbType.NVarChar, 0, "ProduktName");
			DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.InsertCommand.Parameters.Add("@Gueltig" , SqlDbType.Bit, 0, "Gueltig" );
			DataAdapter.InsertCommand.Parameters.Add("@Anlagedatum" , SqlDbType.DateTime, 0, "Anlagedatum" );
			DataAdapter.InsertCommand.Parameters.Add("@UngueltigAb" , SqlDbType.DateTime, 0, "UngueltigAb" );
			DataAdapter.InsertCommand.Parameters.Add("@FK_UegueltigVon" , SqlDbType.UniqueIdentifier, 0, "FK_UegueltigVon" );
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Del" , SqlDbType.Bit, 0, "Del" );
			// TimeStamp round-trips the same way as the key, while User is stored as a fixed value
			// when this method runs.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
			// Update and delete are only given a name and a type, so the dummy procedures receive
			// nothing from the row.
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_RohproduktHist";
				// param[0] selects the raw product. Only that element is read, and an empty array
				// throws IndexOutOfRangeException.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rohprodukt", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

				table.TableName = "RohproduktHist";
				SetPK(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
	}
}
