/*
 * Loads the history of a checklist guide into the LeitfadenHistory table, passing the caller's
 * parameters through unchanged, and writes that table back in a transaction.
 */
using ValnoVio.eCInterfaces;
using Midetec.eCLib;

namespace Midetec.eCLib
{
    /// <summary>
    /// LeitfadenHistory
    /// </summary>
    public class LeitfadenHistory : eCDataLib, IDataLib
    {

        // CONST -----------------------------------------------------------
        private const string STR_LeitfadenHistory = "LeitfadenHistory";


        public void GetDaten(string[] param)
        {
            var dao = getDataAccessObject(STR_LeitfadenHistory);

            // The param array goes to addDsTable as it is, so its count and order must match what
            // the LeitfadenHistory query expects.
            this.addDsTable(STR_LeitfadenHistory, param);
        }

        /// <summary>
        /// Writes the loaded history table back through its data-access object.
        /// </summary>
        public void Update()
        {
            var dao = getDataAccessObject(STR_LeitfadenHistory, true);
            try
            {
                BeginnTran();
                dao.Update(this.DsDaten.Tables[STR_LeitfadenHistory]);
                CommitTran();
            }
            catch (System.Exception)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
