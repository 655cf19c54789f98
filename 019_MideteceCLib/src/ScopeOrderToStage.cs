/*
 * Loads the whole ScopeOrderToStage table into DsDaten and saves it back directly, without a
 * transaction.
 */
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ScopeOrderToStage : eCDataLib, IDataLib
    {
        #region properties

        public DataTable DT_ScopeOrderToStage
        {
            get { return DsDaten.Tables["ScopeOrderToStage"]; }
        }

        #endregion
        public void GetDaten(string[] param)
        {
        }

        public void GetDaten()
        {
            // Reset empties DsDaten first, dropping every table, so adding a table of the same
            // name again does not fail.
            DsDaten.Reset();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ScopeOrderToStage");

            DsDaten.Tables.Add(dao.GetDaten());
        }


        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ScopeOrderToStage");
            dao.Update(DT_ScopeOrderToStage);
        }
    }
}
