/*
 * Loads the full result of Get_RechnungsStati, which is called without parameters, into a table
 * named StatiRechnung and applies SetPK. param is never read, so any array is accepted. CleanUp
 * runs in finally.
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

    public class Get_RechnungsStati : Dal 
    {

        public Get_RechnungsStati()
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
                DataAdapter.SelectCommand.CommandText = "Get_RechnungsStati";
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                // The table name is StatiRechnung, not the procedure name, so lookups by name must
                // use this value.
                dt.TableName = "StatiRechnung";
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
