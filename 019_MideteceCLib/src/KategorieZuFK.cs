/*
 * Loads two category mappings, one for crops and one for animals, from the same data access object
 * and saves them together. GetDaten ignores its argument and runs two queries with a fixed key and
 * the instance's language. Each result is renamed right after it is added. Update writes the first
 * two tables of DsDaten by position in one transaction, so it relies on those two tables staying
 * first.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// KategorieZuFK Control
    /// </summary>
    public class KategorieZuFK : eCDataLib, IDataLib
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
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public KategorieZuFK()
        {
        }

        /// <summary>
        /// Standardtabellen holen
        /// </summary>
        public override void GetMetaDaten()
        {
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
                IDataAccessObject statement = getDataAccessObject("KategorieZuFK");
                statement.Sprache = Sprache;
                statement.User = this.User;

                // Param is not used. Each query takes a fixed key, "Kultur" or "Tiere", plus
                // Sprache.
                ds.Tables.Add(statement.GetDaten(new string[] { "Kultur", this.Sprache })); //KULTUR 0 TIERART 1
                // Renaming by index works because each table is renamed right after it is added:
                // the crop result is index 0 and the animal result index 1.
                ds.Tables[0].TableName = "KategorieZuKultur";

                ds.Tables.Add(statement.GetDaten(new string[] { "Tiere", this.Sprache }));
                ds.Tables[1].TableName = "KategorieZuTier";

                DsDaten.Clear();
                DsDaten.Merge(ds);
                // DsMeta is created empty here, so this merge adds no lookup tables.
                DsDaten.Merge(DsMetaDaten);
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
            IDataAccessObject statement = getDataAccessObject("KategorieZuFK", true);

            try
            {
                BeginnTran();
                // Both tables are saved in one transaction, so a failure on the animal table also
                // rolls back the crop table.
                statement.Update(DsDaten.Tables[0]);
                statement.Update(DsDaten.Tables[1]);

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
