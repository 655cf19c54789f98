/*
 * Runs the Get_AZRundung procedure with no parameters and returns its rows as a new table named
 * AZRundung. param is never read, so any array, even null, may be passed. InitUpdateCommands sets
 * up no write procedures here, and CleanUp runs whether the fill succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AZRundung : Dal
    {
        #region eigene Methoden

        public Get_AZRundung()
            : base()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        #endregion

        #region overrides

        public override DataTable GetDaten(string[] param)
        {
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_AZRundung";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "AZRundung";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dtDaten;
        }

        #endregion
    }
}
