/*
 * Runs Sel_AllePersonen with no parameters and returns the rows in a new table named
 * hilAllePersonen after passing it to SetPK. param is never read. Any exception from the fill is
 * rethrown, CleanUp runs whether the call succeeds or not, and no write commands are set up.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AllePersonen : Dal
    {
        #region eigene Methoden

        public Get_AllePersonen()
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
                DataAdapter.SelectCommand.CommandText = "Sel_AllePersonen";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilAllePersonen";
                // Reached only when FillData returns normally, so a failed fill never gets to
                // SetPK.
                SetPK(dtDaten);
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
