/*
 * Runs Get_AlleQSStandards with no parameters and returns the rows in a new table named
 * AlleQSStandards, with no SetPK call following. param is not read, so even a null array works.
 * CleanUp runs in the finally block after success or failure, and InitUpdateCommands sets up no
 * write procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleQSStandards : Dal
    {
        #region eigene Methoden

        public Get_AlleQSStandards()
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
                DataAdapter.SelectCommand.CommandText = "Get_AlleQSStandards";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "AlleQSStandards";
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
