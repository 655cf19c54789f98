/*
 * Runs Get_Alm with three positional filters from param and returns the rows in a new table named
 * Alm, without SetPK. No write procedures are configured, and CleanUp runs whether the fill
 * succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_Alm : Dal
    {
        #region eigene Methoden

        public Get_Alm()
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
                DataAdapter.SelectCommand.CommandText = "Get_Alm";
                // param needs at least three entries: param[0] goes to @FK_Person, param[1] to
                // @Code and param[2] to @Nummer, all sent as strings. A shorter array throws
                // IndexOutOfRangeException before the query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Code", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nummer", param[2]);


                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "Alm";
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
