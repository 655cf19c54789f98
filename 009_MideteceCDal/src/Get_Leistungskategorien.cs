/*
 * Reads the rows of Get_Leistungskategorien for a Tierstamm key and a Landwirt key and returns
 * them as hilLeistungskategorien with SetPK applied. Both inputs pass through the inherited
 * convert helper before they are bound. CleanUp runs in finally whatever the outcome.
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

    public class Get_Leistungskategorien : Dal 
    {

        public Get_Leistungskategorien()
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
                DataAdapter.SelectCommand.CommandText = "Get_Leistungskategorien";
                // param needs at least two entries: index 0 holds the Tierstamm key and index 1
                // the Landwirt key.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", convert(param[0]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", convert(param[1]));
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                // The table name differs from the procedure name, so callers that look up the
                // table by name must use hilLeistungskategorien.
                dt.TableName = "hilLeistungskategorien";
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
