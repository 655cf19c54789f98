/*
 * Runs Sel_AlleVerantwortlichkeiten with the inherited Sprache and a filter from param[0], then
 * names the filled table hilVerantwortlichkeit and passes it to SetPK. CleanUp runs in the finally
 * block after success or failure, and no write procedures are configured.
 */
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleVerantwortlichkeiten : Dal
    {
        #region eigene Methoden

        public Get_AlleVerantwortlichkeiten()
            : base()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        #endregion

        #region overrides

        /// <summary>
        /// param[0] is the web-display filter. There is no catch block, so an exception leaves this
        /// method with its stack trace midetec.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleVerantwortlichkeiten";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                // An empty or null param[0] becomes null, which SqlClient does not send as a
                // value, so the procedure never receives an empty-string filter. The change is
                // also written into the caller's array.
                if (string.IsNullOrEmpty(param[0])) param[0] = null;
                DataAdapter.SelectCommand.Parameters.AddWithValue("@AnzeigeImWeb", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilVerantwortlichkeit";

                SetPK(dtDaten);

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
