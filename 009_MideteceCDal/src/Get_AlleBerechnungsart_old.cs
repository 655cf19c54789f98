/*
 * Runs Sel_AlleBerechnungsart with no parameters and returns the rows in a new table named
 * hilBerechnungsart, without passing it to SetPK. param is unused and no write procedures are
 * configured. CleanUp runs whether FillData succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleBerechnungsart_old : Dal
    {
        #region eigene Methoden

        public Get_AlleBerechnungsart_old()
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
            // Created per call, so separate calls never share or append to one table.
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleBerechnungsart";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilBerechnungsart";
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
