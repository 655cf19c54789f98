/*
 * Loads a person's rows from Sel_Person by primary key and the object's Sprache, and returns them
 * as Get_Person with SetPK applied. The select command is rebuilt on each call. Because CleanUp
 * runs in finally, a failed fill is cleaned up before the exception reaches the caller.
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

    public class Get_Person : Dal 
    {

        public Get_Person()
        {
        }
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Person";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);
                // The language value comes from the object's Sprache, not from param. Only
                // param[0] is read from the caller.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Get_Person";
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
