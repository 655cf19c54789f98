/*
 * Runs Sel_AlleAuftragZuTaetigkeit with no parameters, fills a new table named
 * hilAuftragZuTaetigkeit and passes it to SetPK before returning it. param is never read. A failed
 * fill is rethrown to the caller, and CleanUp runs in the finally block either way. This class
 * configures no write procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class get_AlleAuftragZuTaetigkeit : Dal
    {
        #region eigene Methoden

        public get_AlleAuftragZuTaetigkeit()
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
                DataAdapter.SelectCommand.CommandText = "Sel_AlleAuftragZuTaetigkeit";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilAuftragZuTaetigkeit";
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
