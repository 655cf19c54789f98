/*
 * Returns the rows of Get_StandardEinheitZuTierstamm for one Tierstamm key as a table of the same
 * name, with SetPK applied. The key is bound directly from param[0], without the convert helper
 * that Get_Leistungskategorien applies to its @FK_Tierstamm. CleanUp runs in finally whatever the
 * outcome.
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

    public class Get_StandardEinheitZuTierstamm : Dal 
    {

        public Get_StandardEinheitZuTierstamm()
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
                DataAdapter.SelectCommand.CommandText = "Get_StandardEinheitZuTierstamm";
                // Only param[0] is read. An empty array throws before the fill, and that exception
                // is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Get_StandardEinheitZuTierstamm";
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
