/*
 * Fetches the rows of Sel_Parametrisieren for one query key, passed as param[0], and returns them
 * as a keyed table named Parametrisieren. No write commands are set, so the class only reads.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Parametrisieren :  Dal
    {
        public Parametrisieren()
        {

        }

        protected override void InitUpdateCommands()
        {
            
           
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Parametrisieren";
                // The key arrives as a string and is sent as one. An empty param array throws
                // before the fill, and CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Query", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "Parametrisieren";
                SetPK(table);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
