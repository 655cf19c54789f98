/*
 * Reads the rows of Sel_GruppeZuGruppeRecht for one group in the object's Sprache and sets up the
 * adapter to write changes back through stored procedures. InitUpdateCommands maps insert and
 * update to the columns PK_GruppeZUGruppeRecht, FK_Gruppe, FK_UnterGruppe and FK_Recht, plus the
 * current User and a TimeStamp that is returned to the row. Delete is mapped to the key alone.
 * GetDaten clears and rebinds the select command, fills the table, names it and applies SetPK,
 * with CleanUp in finally.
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

    public class GruppeZuGruppeRecht : Dal 
    {

        public GruppeZuGruppeRecht()
        {
        }
        protected override void InitUpdateCommands()
        {
            // Every command's parameter list is cleared before it is rebuilt, so calling this
            // method more than once does not add duplicate parameters.
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_GruppeZuGruppeRecht";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // As InputOutput, the key returned by Ins_GruppeZuGruppeRecht replaces the value in
            // the inserted row's PK_GruppeZUGruppeRecht column. Later update and delete calls on
            // that row then send the returned key.
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_GruppeZUGruppeRecht", SqlDbType.Int, 0, "PK_GruppeZUGruppeRecht").Direction = ParameterDirection.InputOutput;
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_UnterGruppe", SqlDbType.Int, 0, "FK_UnterGruppe");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Recht", SqlDbType.Int, 0, "FK_Recht");
            // The User value is read once, when this method runs, and is not taken from the row,
            // so every row inserted through this command is stamped with the same user.
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // After each insert, the TimeStamp returned by the procedure is copied into the row,
            // so a following update sends the current value.
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_GruppeZuGruppeRecht";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // On update the key is input only, so the row must already hold the key it received at
            // insert.
            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_GruppeZUGruppeRecht", SqlDbType.Int, 0, "PK_GruppeZUGruppeRecht");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_UnterGruppe", SqlDbType.Int, 0, "FK_UnterGruppe");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Recht", SqlDbType.Int, 0, "FK_Recht");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // Delete sends only the key, with no @FK_User and no @TimeStamp, unlike insert and
            // update.
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_GruppeZuGruppeRecht";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_GruppeZUGruppeRecht", SqlDbType.Int, 0, "PK_GruppeZUGruppeRecht");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_GruppeZuGruppeRecht";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[0]);
                // Sprache comes from the object. Only param[0], the group key, comes from the
                // caller.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "GruppeZuGruppeRecht";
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
