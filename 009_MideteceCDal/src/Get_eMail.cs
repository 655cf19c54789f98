/*
 * Runs Sel_eMail for the key in param[0] and returns the rows in a new table named Get_eMail after
 * passing it to SetPK. No write procedures are configured, and CleanUp runs on both success and
 * failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_eMail : Dal
    {
        #region eigene Methoden

        public Get_eMail()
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
                DataAdapter.SelectCommand.CommandText = "Sel_eMail";
                // Only param[0] is read, as a string for @PK_Person. A null element leaves the
                // parameter without a value, and an empty array throws IndexOutOfRangeException
                // before the query.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "Get_eMail";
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
