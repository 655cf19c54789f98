/*
 * Runs Sel_AlleEinheit with only the inherited Sprache value as @Sprache and returns the rows as a
 * new table named hilEinheit. param is never read. CleanUp runs after the fill in every case, and
 * the table is not passed to SetPK.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleEinheit : Dal
    {
        #region eigene Methoden

        public Get_AlleEinheit()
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
                DataAdapter.SelectCommand.CommandText = "Sel_AlleEinheit";
                // Sprache is inherited from Dal, so which rows come back can vary with how the
                // instance was set up, not with param.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilEinheit";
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
