/*
 * Keeps offline client records. GetDaten fetches them from Sel_Offline for a schema and the
 * current user. New and changed rows go to one procedure, InsUP_OfflineClient, and deletions go to
 * Del_Offline. Insert and update carry identical parameter lists, so the procedure receives the
 * same columns whether a row is new or modified. All three write commands read the row key from
 * the PK_Offline column, bound to @PK.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Offline : Dal
    {
        public Offline()
        {
        }

        protected override void InitUpdateCommands()
        {
            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            // One procedure serves both update and insert, so this parameter list must stay in
            // step with the insert block below.
            DataAdapter.UpdateCommand.CommandText = "InsUP_OfflineClient";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK", SqlDbType.UniqueIdentifier, 0, "PK_Offline");
            DataAdapter.UpdateCommand.Parameters.Add("@Synch", SqlDbType.Bit, 0, "Synch");
            DataAdapter.UpdateCommand.Parameters.Add("@Tabelle", SqlDbType.VarChar, 0, "Tabelle");
            // This value is fixed when the commands are built and is sent with every row; it is
            // not read from a column.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@Benutzer", User);
            // OriginalTimeStamp is a plain input here, unlike the InputOutput TimeStamp of other
            // tables, so nothing is written back to the row.
            DataAdapter.UpdateCommand.Parameters.Add("@OriginalTimeStamp", SqlDbType.DateTime, 0, "OriginalTimeStamp");
            DataAdapter.UpdateCommand.Parameters.Add("@Exclusive", SqlDbType.Int, 0, "Exclusive");
            DataAdapter.UpdateCommand.Parameters.Add("@Parent", SqlDbType.Int, 0, "Parent");
            DataAdapter.UpdateCommand.Parameters.Add("@CheckOutGuid", SqlDbType.UniqueIdentifier, 0, "CheckOutGuid");

            //INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "InsUP_OfflineClient";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK", SqlDbType.UniqueIdentifier, 0, "PK_Offline");
            DataAdapter.InsertCommand.Parameters.Add("@Synch", SqlDbType.Bit, 0, "Synch");
            DataAdapter.InsertCommand.Parameters.Add("@Tabelle", SqlDbType.VarChar, 0, "Tabelle");
            DataAdapter.InsertCommand.Parameters.AddWithValue("@Benutzer", User);
            DataAdapter.InsertCommand.Parameters.Add("@OriginalTimeStamp", SqlDbType.DateTime, 0, "OriginalTimeStamp");
            DataAdapter.InsertCommand.Parameters.Add("@Exclusive", SqlDbType.Int, 0, "Exclusive");
            DataAdapter.InsertCommand.Parameters.Add("@Parent", SqlDbType.Int, 0, "Parent");
            DataAdapter.InsertCommand.Parameters.Add("@CheckOutGuid", SqlDbType.UniqueIdentifier, 0, "CheckOutGuid");

            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Offline";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete reads column PK_Offline, as insert and update do, so the table must
            // carry the column this command expects.
            DataAdapter.DeleteCommand.Parameters.Add("@PK", SqlDbType.UniqueIdentifier, 0, "PK_Offline");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Offline";
                // param[0] supplies the schema. The user filter comes from User, not from param.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Schema", param[0]);

                DataAdapter.SelectCommand.Parameters.AddWithValue("@User", User);
                DataAccessBaseObject.FillData(DataAdapter,table);
                table.TableName = "Offline";
                SetPKConstraints(table);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
