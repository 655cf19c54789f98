/*
 * Reads and updates MitarbeiterZuMandant rows through stored procedures. InitUpdateCommands maps
 * the update procedure's parameters to table columns, while insert and delete point at procedures
 * given no parameters. GetDaten calls Sel_MitarbeiterZuMandant for the FK_Mitarbeiter value given,
 * fills a new table and passes it to SetPKConstraints, with CleanUp in finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class MitarbeiterZuMandant : Dal
    {

        public MitarbeiterZuMandant()
        {
        }

        protected override void InitUpdateCommands()
        {
            // Insert and delete carry no parameters, so added or removed rows send none of their
            // column values; only modified rows pass data to a procedure.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_MitarbeiterZuMandant";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Mitarbeiter");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Mandant", SqlDbType.UniqueIdentifier, 0, "FK_Mandant");
            // Because it is InputOutput, the TimeStamp the procedure returns is copied back into
            // the row's TimeStamp column when the adapter updates that row.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // AddWithValue stores User as it is now, so every row updated later sends this same
            // value until InitUpdateCommands runs again.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_MitarbeiterZuMandant";
                // falls der Guid leer ist hier DBNull.Value übergeben
                if (param[0] == Guid.Empty.ToString())
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", DBNull.Value);
                else
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "MitarbeiterZuMandant";

                SetPKConstraints(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return result;
        }
    }
}
