/*
 * Reads rows from Sel_GruppeLoc for one group key and defines how changed rows are written back.
 * InitUpdateCommands points the update command at UP_GruppeLoc, with each parameter mapped to a
 * column of the same name, and points insert and delete at Ins_Dummy and Del_Dummy without
 * parameters. GetDaten clears and rebinds the select command, then fills the table, names it and
 * applies SetPK. Each command's parameters are cleared first, so running the setup again does not
 * duplicate them.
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

    public class GruppeLoc : Dal 
    {

        public GruppeLoc()
        {
        }
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            // Insert and delete carry no parameters, so when the adapter processes added or
            // deleted rows, none of their column values are sent.
            this.DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;



            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_GruppeLoc";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The fourth argument names the source column. During an adapter update, each
            // parameter therefore takes its value from that column of the row being written.
            this.DataAdapter.UpdateCommand.Parameters.Add("@Pk_GruppeLoc", SqlDbType.Int, 0, "Pk_GruppeLoc");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            this.DataAdapter.UpdateCommand.Parameters.Add("@ToolTip", SqlDbType.NVarChar, 0, "ToolTip");
            // @FK_User is not mapped to a column. It holds the value User had when this method
            // ran, and that value is the same for every row.
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            // Because the parameter is InputOutput, the value that UP_GruppeLoc returns in
            // @TimeStamp is copied back into the row's TimeStamp column after the row is updated.
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {

                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_GruppeLoc";
                // param[0] is the group key and is the only entry read.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "GruppeLoc";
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
