/*
 * Runs Sel_AlleArtikel without parameters, fills a new table, names it hilAlleArtikel and hands it
 * to SetPK. param is ignored, so callers may pass any array or null. CleanUp runs in the finally
 * block on success and on failure, and InitUpdateCommands is left empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleArtikel : Dal
    {
        #region eigene Methoden

        public Get_AlleArtikel()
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


                // Clearing first drops any parameters already on the select command, so none from
                // an earlier call are sent to Sel_AlleArtikel.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleArtikel";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilAlleArtikel";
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
