/*
 * Runs Get_AlleNiveauZuQSStandard for the key in param[0], together with the inherited Sprache,
 * and returns the rows in a new table named AlleNiveauZuQSStandard. No write procedures are
 * configured, and the table is not passed to SetPK. CleanUp runs whether the fill succeeds or
 * throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleNiveauZuQSStandard : Dal
    {
        #region eigene Methoden

        public Get_AlleNiveauZuQSStandard()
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
                DataAdapter.SelectCommand.CommandText = "Get_AlleNiveauZuQSStandard";
                // param[0] goes as a string. A null or empty param array throws before the query,
                // and a null element leaves @FK_QSStandard without a value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_QSStandard", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "AlleNiveauZuQSStandard";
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
