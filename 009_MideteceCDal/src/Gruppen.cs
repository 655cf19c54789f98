/*
 * Loads the groups from Sel_Gruppen in the object's Sprache and returns them as a table named
 * Gruppen, without SetPK. param is never read, so its content does not affect the result. The
 * select command is cleared first, and CleanUp runs in finally on success and failure.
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
     
    public class Gruppen : Dal 
    {
        
        public Gruppen()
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
                DataAdapter.SelectCommand.CommandText = "Sel_Gruppen";
                // Sprache is the only parameter, and it comes from the object, not from the
                // caller.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Gruppen";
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
