/*
 * Loads and saves the KantonsbezogeneAbzuege table through its data access object. GetDaten passes
 * the instance's Sprache and User to the DAO before loading, then replaces the rows in DsDaten.
 * Unlike the neighbouring classes, it merges no metadata. Update writes the table in a
 * transaction, and GetMetaDaten only creates an empty lookup DataSet.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// KantonsbezogeneAbzuege Control
    /// </summary>
    public class KantonsbezogeneAbzuege : eCDataLib, IDataLib
    {
        #region Fields
        /// <summary>
        /// Metadaten Dataset
        /// </summary>
        private static System.Data.DataSet _dsMeta = null;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Metadaten (Datenquelle für Combos etc)
        /// </summary>
        protected override System.Data.DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public KantonsbezogeneAbzuege()
        {
        }

        /// <summary>
        /// Standardtabellen holen
        /// </summary>
        public override void GetMetaDaten()
        {
            // No lookup tables are loaded, so DsMeta stays an empty DataSet.
            DataSet tmpDs = DsMeta = new DataSet();
            try
            {
            }
            catch (System.Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Daten für Betriebe holen
        /// </summary>
        /// <param name="param">benötigte Parameter</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject statement = getDataAccessObject("KantonsbezogeneAbzuege");
                // Language and user are set on the DAO before the load, so the query runs with
                // them.
                statement.Sprache = Sprache;
                statement.User = this.User;

                ds.Tables.Add(statement.GetDaten(param));

                // Clear keeps the tables and removes their rows, so the merge replaces the
                // previous load.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (System.Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Input Daten in Datenbank speichern
        /// </summary>
        public void Update()
        {
            // The DAO is fetched before the try, so a failure there starts no transaction and
            // skips the rollback.
            IDataAccessObject statement = getDataAccessObject("KantonsbezogeneAbzuege", true);

            try
            {
                BeginnTran();
                statement.Update(DsDaten.Tables["KantonsbezogeneAbzuege"]);

                CommitTran();
            }
            catch (System.Exception error)
            {
                RollBackTran();
                throw error;
            }
        }
        #endregion Methods
    }
}
