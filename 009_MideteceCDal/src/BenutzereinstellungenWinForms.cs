/*
 * Stores one Werte text for each pair of person key and form name. GetDaten selects the entry for
 * the person in param[0] and the form in param[1]. Insert and update send the person, the form
 * name and Werte from the row, and delete sends the person and the form name. No user or TimeStamp
 * parameter is used, and the table's key is set directly to its first column rather than through
 * SetPK.
 */
using System;
using DataAccessLayerBase;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
    public class BenutzereinstellungenWinForms : Dal
    {
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_BenutzereinstellungenWinForms";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // All three commands read PK_Person, FormName and, where used, Werte from the row, so
            // any table saved with this adapter needs those column names.
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            this.DataAdapter.InsertCommand.Parameters.Add("@FormName", SqlDbType.NVarChar, 0, "FormName");
            this.DataAdapter.InsertCommand.Parameters.Add("@Werte", SqlDbType.NVarChar, 0, "Werte");

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_BenutzereinstellungenWinForms";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FormName", SqlDbType.NVarChar, 0, "FormName");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Werte", SqlDbType.NVarChar, 0, "Werte");

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_BenutzereinstellungenWinForms";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            this.DataAdapter.DeleteCommand.Parameters.Add("@FormName", SqlDbType.NVarChar, 0, "FormName");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable Dtbl = new DataTable();
            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_BenutzereinstellungenWinForms";
                // Both param entries are required: index 0 is the person and index 1 is the form
                // name.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", (object)param[0]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FormName", (object)param[1]);
                DataAccessBaseObject.FillData(DataAdapter, Dtbl);
                // The table is named Benutzereinstellungen, not after the class, and callers that
                // look it up by name must use this string.
                Dtbl.TableName = "Benutzereinstellungen";
                // Only the first column becomes the key, and setting it throws if the selected
                // rows repeat a value in that column, because a primary key must be unique.
                Dtbl.PrimaryKey = new DataColumn[]
                {
                    Dtbl.Columns[0]
                };
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                CleanUp();
            }
            return Dtbl;
        }
	}
}
