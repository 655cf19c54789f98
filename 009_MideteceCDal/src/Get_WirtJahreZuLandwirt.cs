/*
 * Runs Get_WirtJahreZuLandwirt for a Landwirt key and a second value bound as @Table, and returns
 * the rows as Get_WirtJahreZuLandwirt with SetPK applied. The select command is cleared and
 * rebound on each call, and CleanUp runs in finally on success and failure.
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

    public class Get_WirtJahreZuLandwirt : Dal 
    {

        public Get_WirtJahreZuLandwirt()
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
                DataAdapter.SelectCommand.CommandText = "Get_WirtJahreZuLandwirt";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                // param[1] is passed unchanged as @Table, with no check on its value. A
                // single-entry array throws here.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Table", param[1]);

                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Get_WirtJahreZuLandwirt";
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
