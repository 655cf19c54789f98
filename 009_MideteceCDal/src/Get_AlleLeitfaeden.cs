/*
 * Runs Sel_AlleLeitfaeden with no parameters and returns its rows in a new DataTable named
 * hilLeitfaeden, without calling SetPK. param is ignored. If FillData throws, the exception
 * propagates to the caller and CleanUp still runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleLeitfaeden : Dal
    {
        #region eigene Methoden

        public Get_AlleLeitfaeden()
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
            // Created fresh on every call, so rows from an earlier call are never mixed in.
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleLeitfaeden";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilLeitfaeden";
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
