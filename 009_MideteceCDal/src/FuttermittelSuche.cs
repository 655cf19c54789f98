/*
 * Runs the Sel_FuttermittelSuche procedure with Sprache and four positional filter strings and
 * returns the rows as a new table named FuttermittelSuche, passed to SetPKConstraints. CleanUp
 * runs after the fill whether it succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FuttermittelSuche : Dal
    {
        #region eigene Methoden

        public FuttermittelSuche()
            : base()
        {
        }

        /// <summary>
        /// Left empty, so this class sets up no insert, update or delete procedure of its own.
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
                DataAdapter.SelectCommand.CommandText = "Sel_FuttermittelSuche";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Code", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Bezeichnung", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Futtermittelart", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Statusart", param[3]);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "FuttermittelSuche";
                SetPKConstraints(dtDaten);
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
