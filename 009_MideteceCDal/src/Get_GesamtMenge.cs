/*
 * Loads the result of the stored procedure Sel_GesamtMenge for four keys taken in order from a
 * string array. GetDaten resets the inherited select command, binds the keys, fills a new table
 * through DataAccessBaseObject, names it and returns it. CleanUp runs in the finally block on
 * success and failure alike, and any exception is rethrown to the caller.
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
    
    public class Get_GesamtMenge : Dal 
    {
        
        public Get_GesamtMenge()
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
                // The select command belongs to the inherited adapter and is reused on every call
                // to this object, so parameters from an earlier call are removed before new ones
                // are added.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_GesamtMenge";
                // param needs at least four entries, bound in order to @FK_Person, @FK_Artikel,
                // @FK_Referenz and @FK_KonZertSaison. A shorter array throws
                // IndexOutOfRangeException before the fill, and that exception still passes
                // through finally.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Referenz", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertSaison", param[3]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "GesamtMenge";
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
