/*
 * Runs Get_NextAuftragNr with no arguments and returns its rows as hilNextAuftragNr with SetPK
 * applied. param is never read, so its length and content do not affect the call.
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

    public class Get_NextAuftragNr : Dal 
    {

        public Get_NextAuftragNr()
        {
        }
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try{
                // Clearing still matters even though no parameters are added: nothing left on the
                // inherited select command is sent along with this procedure.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_NextAuftragNr";

                // If the fill throws, the exception is rethrown after CleanUp has run.
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "hilNextAuftragNr";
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
