/*
 * Loads and saves the JunghennenLieferantenZuKunde rows of one customer. The two convenience
 * overloads build the parameter array, whose first entry must be the customer Guid. GetDaten then
 * reloads DsDaten and sets defaults so that new rows are filled in. Update saves that table in a
 * transaction, and GetMetaDaten only creates an empty lookup DataSet.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// JunghennenLieferantenZuKunde Control
    /// </summary>
    public class JunghennenLieferantenZuKunde : eCDataLib, IDataLib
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
        public JunghennenLieferantenZuKunde()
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

        public void GetDaten(string fk_kunde)
        {
            GetDaten(new string[] { fk_kunde });
        }

        public void GetDaten(string fk_kunde, System.DateTime von, System.DateTime bis)
        {
            // Von is passed as a short date without its time, and bis with its time. Both are
            // formatted in the current culture.
            GetDaten(new string[] { fk_kunde, von.ToShortDateString(), bis.ToString() });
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
                IDataAccessObject statement = getDataAccessObject("JunghennenLieferantenZuKunde");

                ds.Tables.Add(statement.GetDaten(param));

                DataTable tab = ds.Tables["JunghennenLieferantenZuKunde"];

                // Param[0] and User must be Guid strings, or the Guid constructor throws
                // FormatException.
                tab.Columns["FK_Kunde"].DefaultValue = new System.Guid(param[0]);
                // Both times are taken once at load. A row added an hour later still gets the load
                // time for DatumVon and TimeStamp.
                tab.Columns["DatumVon"].DefaultValue = System.DateTime.Now;
                tab.Columns["FK_User"].DefaultValue = new System.Guid(User);
                tab.Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
                tab.Columns["Del"].DefaultValue = 0;

                // Input Daten in das Dataset holen

                DsDaten.Clear();
                DsDaten.Merge(ds);
                // Merge keeps the defaults of existing columns, so this load's defaults are copied.
                foreach (DataColumn col in tab.Columns)
                    DsDaten.Tables["JunghennenLieferantenZuKunde"].Columns[col.ColumnName].DefaultValue = col.DefaultValue;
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
            IDataAccessObject statement = getDataAccessObject("JunghennenLieferantenZuKunde", true);

            try
            {
                BeginnTran();
                statement.Update(DsDaten.Tables["JunghennenLieferantenZuKunde"]);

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
