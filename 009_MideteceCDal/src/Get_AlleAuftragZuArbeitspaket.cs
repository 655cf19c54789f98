/*
 * Fetches all rows of Sel_AlleAuftragZuArbeitspaket into a fresh DataTable named
 * hilAuftragZuArbeitspaket, then calls SetPK on it. The procedure gets no parameters and param
 * goes unused. If FillData throws, the exception is rethrown to the caller, and CleanUp runs in
 * either case.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleAuftragZuArbeitspaket : Dal
    {
        #region eigene Methoden

        public Get_AlleAuftragZuArbeitspaket()
            : base()
        {
        }

        /// <summary>
        /// Empty, so no insert, update or delete procedure is configured by this class.
        /// </summary>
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
                DataAdapter.SelectCommand.CommandText = "Sel_AlleAuftragZuArbeitspaket";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilAuftragZuArbeitspaket";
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
