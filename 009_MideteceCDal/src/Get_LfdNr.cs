/*
 * Reads rows from Sel_LfdNr and, in the same call, executes Up_LfdNr. GetDaten fills the table,
 * names it and applies SetPK, then calls InitUpdateCommands, which runs Up_LfdNr without
 * parameters. CleanUp follows in finally.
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

    public class Get_LfdNr : Dal 
    {
       /// <summary>
       /// Holds the table from the most recent GetDaten call; each call replaces it.
       /// </summary>
       private DataTable dt;
       
        public Get_LfdNr()
        {
        }
        protected override void InitUpdateCommands()
        {
            System.Data.SqlClient.SqlCommand ac = new System.Data.SqlClient.SqlCommand("Up_LfdNr");
            // The command uses the connection of the adapter's update command and does not create
            // a connection of its own.
            ac.Connection = this.DataAdapter.UpdateCommand.Connection;
            ac.CommandType = CommandType.StoredProcedure;
            ac.ExecuteNonQuery();
        }

        public override DataTable GetDaten(string[] param)
        { 
            dt = new DataTable();
            try{
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LfdNr";
                // If param is empty, Sel_LfdNr is called without @FK_NrKreisArt. A null array
                // throws here.
                if(param.Length != 0)
                   DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_NrKreisArt",param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "LfdNr";
                SetPK(dt);
                // This call runs only after the fill has succeeded, so Up_LfdNr is never executed
                // when the fill throws.
                InitUpdateCommands();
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
