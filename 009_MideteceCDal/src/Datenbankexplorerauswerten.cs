/*
 * Passes text to Sel_Auswerten and returns its result as a table named Datenbankexplorerauswerten,
 * with no write commands configured.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class Datenbankexplorerauswerten : Dal
    {
        #region constructor
        public Datenbankexplorerauswerten()
        {

        }
        #endregion

        #region Im- Export

        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Auswerten";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Text", param[0]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
				result.TableName = "Datenbankexplorerauswerten";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return result;
        }

        #endregion
    }
}
