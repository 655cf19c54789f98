/*
 * Reads and writes NaehrstoffBedarfZuKulturstamm rows through stored procedures.
 * InitUpdateCommands binds the insert and update procedures to the same nine parameters and binds
 * the delete procedure to the key alone. GetDaten selects the rows for one FK_Kulturstamm value,
 * fills a new table, names it and passes it to SetPKConstraints, with CleanUp in finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NaehrstoffBedarfZuKulturstamm : Dal
    {

        public NaehrstoffBedarfZuKulturstamm()
        {
        }

        protected override void InitUpdateCommands()
        {
            // Each Clear comes before the Add calls, so calling InitUpdateCommands again rebuilds
            // the parameter list instead of appending duplicate names to it.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_NaehrstoffBedarfZuKulturstamm";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The key is an input here, so a row must already carry its Guid in
            // PK_NaehrstoffBedarfZuKulturstamm before it is inserted; no key is bound to come back
            // through this parameter.
            DataAdapter.InsertCommand.Parameters.Add("@PK_NaehrstoffBedarfZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_NaehrstoffBedarfZuKulturstamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kulturstamm", SqlDbType.UniqueIdentifier, 0, "FK_Kulturstamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Naehrstoff", SqlDbType.Int, 0, "FK_Naehrstoff");
            DataAdapter.InsertCommand.Parameters.Add("@Menge", SqlDbType.Int, 0, "Menge");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Einheit", SqlDbType.Int, 0, "FK_Einheit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_BezugsgroesseKultur", SqlDbType.Int, 0, "FK_BezugsgroesseKultur");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Land", SqlDbType.Int, 0, "FK_Land");
            // InputOutput lets the adapter copy the TimeStamp returned by the procedure back into
            // the inserted row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // User is read once, here; its value stays fixed in the command until
            // InitUpdateCommands runs again.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_NaehrstoffBedarfZuKulturstamm";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_NaehrstoffBedarfZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_NaehrstoffBedarfZuKulturstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kulturstamm", SqlDbType.UniqueIdentifier, 0, "FK_Kulturstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Naehrstoff", SqlDbType.Int, 0, "FK_Naehrstoff");
            DataAdapter.UpdateCommand.Parameters.Add("@Menge", SqlDbType.Int, 0, "Menge");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Einheit", SqlDbType.Int, 0, "FK_Einheit");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_BezugsgroesseKultur", SqlDbType.Int, 0, "FK_BezugsgroesseKultur");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Land", SqlDbType.Int, 0, "FK_Land");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_NaehrstoffBedarfZuKulturstamm";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete sends only the key; unlike insert and update, it passes no @FK_User.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_NaehrstoffBedarfZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_NaehrstoffBedarfZuKulturstamm");
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                // Clearing first removes any parameters already on the select command, such as
                // those left by an earlier call.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NaehrstoffBedarfZuKulturstamm";
                // param[0] goes in as a .NET string, and AddWithValue types the parameter from it.
                // An empty param array throws here, before FillData, and the exception reaches the
                // caller after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kulturstamm", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "NaehrstoffBedarfZuKulturstamm";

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
