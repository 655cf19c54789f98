/*
 * Reads the rows of Sel_GruppeZuPerson for one group in the object's Sprache and sets up insert,
 * update and delete through Ins_GruppeZuPerson, UP_GruppeZuPerson and Del_GruppeZuPerson. Insert
 * and update map the same five columns, PK_GruppeZuPerson, FK_Gruppe, FK_Person, Del and
 * TimeStamp, and both add the current User. Delete sends the key and the user. GetDaten clears and
 * rebinds the select command, then fills, names and applies SetPK before CleanUp runs in finally.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using DataAccessLayerBase;
using System.Windows.Forms;
using Midetec.Core;
using Midetec.eCDal;


namespace Midetec.eCDal
{
    //*****************************************************
    //Stored Procedures
    //*****************************************************

    public class GruppeZuPerson : Dal 
    {

        public GruppeZuPerson()
        {
        }
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_GruppeZuPerson";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The key is a UniqueIdentifier and is input only on insert, so each new row must
            // already hold its Guid in PK_GruppeZuPerson before the adapter inserts it. In
            // GruppeZuGruppeRecht, by contrast, the key is InputOutput.
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_GruppeZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPerson");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            // @Del is read from the row's Del column as a Bit, on insert and on update alike.
            this.DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // The User value is captured once when this method runs and is not read per row, so
            // all rows inserted through this command carry the same user.
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput copies the TimeStamp returned by the procedure back into the row after
            // the insert.
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_GruppeZuPerson";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // Update maps the same columns as insert, and here too the key is input only.
            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_GruppeZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPerson");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


            // Delete sends the key from the row together with the captured User value, but no
            // TimeStamp.
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_GruppeZuPerson";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_GruppeZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPerson");
            this.DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_GruppeZuPerson";
                // param[0] is the group key and is the only entry read from the caller.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Gruppe", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "GruppeZuPerson";
                SetPK(dt);
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dt;
        }
    }


}
