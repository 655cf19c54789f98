/*
 * Fetches rows via Sel_FK_NrKreis for the key in param[0] and returns them in a new table named
 * FK_NrKreis, without SetPK. CleanUp runs whether the fill succeeds or throws, and no write
 * procedures are set up.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_FK_NrKreis : Dal
    {
        #region eigene Methoden

        public Get_FK_NrKreis()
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
                DataAdapter.SelectCommand.CommandText = "Sel_FK_NrKreis";
                // param[0] is sent as a string to @FK_Artikel. A null or empty param array throws
                // before FillData, and the catch passes the exception on.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "FK_NrKreis";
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
