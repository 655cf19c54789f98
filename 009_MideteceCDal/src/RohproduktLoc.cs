/*
 * Loads the language rows of one raw product into a DataTable named RohproduktLoc and lets changes
 * go back only through updates. Insert and delete point to dummy procedures without parameters.
 * Update sends the row's key, product key, language, name and note, together with TimeStamp and
 * User.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class RohproduktLoc : Dal
    {
        public RohproduktLoc() { }

        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            // Insert gets no parameters, so the values of a new row do not reach the dummy
            // procedure.
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_RohproduktLoc";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // This key is bound as Int, not as uniqueidentifier like the product key next to it.
            DataAdapter.UpdateCommand.Parameters.Add("@Pk_RohproduktLoc", SqlDbType.Int, 0, "Pk_RohproduktLoc");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Rohprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Rohprodukt");
            DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            DataAdapter.UpdateCommand.Parameters.Add("@ProduktName", SqlDbType.NVarChar, 0, "ProduktName");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            // TimeStamp is sent from the row, and the returned value is written back into it; User
            // is fixed at setup.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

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
                DataAdapter.SelectCommand.CommandText = "Sel_RohproduktLoc";
                // Only param[0] is read; an empty array throws IndexOutOfRangeException and extra
                // elements are ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rohprodukt", param[0]);
                
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

                table.TableName = "RohproduktLoc";
                SetPK(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
    }
}
