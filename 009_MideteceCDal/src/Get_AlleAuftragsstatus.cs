/*
 * Runs Sel_AlleAuftragsstatus with no parameters and returns the rows in a new table named
 * hilAuftragsstatus. Unlike several lookups beside it, it does not pass the table to SetPK. param
 * is not read, and CleanUp runs after the fill whether it succeeds or fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleAuftragsstatus : Dal
    {
        #region eigene Methoden

        public Get_AlleAuftragsstatus()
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
            // A new table is created per call, so each caller gets its own copy of the rows.
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleAuftragsstatus";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilAuftragsstatus";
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
