using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für den Test von Web-Service-Providern und deren Methoden.
    /// </summary>
    ///
    public class WSConsumerTest : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Meta-Daten für das Formular
        /// </summary>
        private static DataSet _dsMeta;



        /// <summary>
        /// Ueberschriebene Eigenschaft zur Sicherstellung von statischen
        /// Metadaten für Steuerelemente
        /// </summary> 
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }

            set
            {
                _dsMeta = value;
            }

        }


        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WSConsumerTest()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Abfrage der Metadaten
        /// </summary>

        public override void GetMetaDaten()
        {
            // Replaces the shared static metadata for every instance of this class.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("WSCStatus", StDeletedRow.Show));
                                
                IDataAccessObject dao = getDataAccessObject("WSProvider");
                // Loads every provider with no filter; unlike WSConsumerTemporaryTakeover, no
                // placeholder row is added.
                ds.Tables.Add(dao.GetDaten(new string[] { null, null }));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSProvider oder 0
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSProvider oder 0</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSProvider");
                IDataAccessObject daoRel = getDataAccessObject("WSProviderZuWSMethodesAll");

                ds.Tables.Add(dao.GetDaten(param));
                // The empty parameter array loads the assignments of all providers, so the
                // relation below has a child row for each provider.
                ds.Tables.Add(daoRel.GetDaten(new string[] { }));

                // The relation is created without constraints, so a FK_WSProvider value may have no
                // matching PK_WSProvider in the loaded providers.
                DataRelation rel = new DataRelation("WSProviderZuWSMethodes", ds.Tables["WSProvider"].Columns["PK_WSProvider"],
                                                                              ds.Tables["WSProviderZuWSMethodesAll"].Columns["FK_WSProvider"], false);

                ds.Relations.Add(rel);

                // Only the provider table is cleared; rows in the other tables are merged with
                // what is already loaded.
                if (DsDaten.Tables.Contains("WSProvider"))
                    DsDaten.Tables["WSProvider"].Clear();

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// Fetches the assignments of one provider from the database only when none are loaded yet,
        /// then filters the view down to that provider.
        /// </summary>
        public void GetWSMethodsZuWSProvider(string PK_WSProvider)
        {
            DataTable dt = null;
            DataRow[] row = null;
            bool flag = true;
            if (DsDaten.Tables.Contains("WSProviderZuWSMethodes"))
            {
                dt = DsDaten.Tables["WSProviderZuWSMethodes"];
                // The key is put straight into the filter text inside quotes, so it must not
                // contain a single quote.
                row = dt.Select("FK_WSProvider = '" + PK_WSProvider + "'");
                flag = false;
            }

            // When the table does not exist, flag stays true and row stays null; the || stops
            // row.Length from being read then.
            if (flag || row.Length == 0)
            {
                IDataAccessObject dao = getDataAccessObject("WSProviderZuWSMethodes");
                DataTable dtWSProviderZuWSMethodes = dao.GetDaten(new string[] { PK_WSProvider });

                // The cache holds one provider at a time: old rows are dropped before the new
                // provider's rows are merged in.
                if (DsDaten.Tables.Contains("WSProviderZuWSMethodes"))
                    DsDaten.Tables["WSProviderZuWSMethodes"].Clear();

                DsDaten.Merge(dtWSProviderZuWSMethodes);
            }

            // Only the default view is filtered; the table itself can still hold rows for other
            // providers.
            DsDaten.Tables["WSProviderZuWSMethodes"].DefaultView.RowFilter = "FK_WSProvider = '" + PK_WSProvider + "'";
        }


        /// <summary>
        /// Öffnet und bestätigt eine Transaktion, ohne Daten zu speichern.
        /// </summary>
        public void Update()
        {
            // Saves nothing; only opens and commits an empty transaction.
            try
            {
                this.BeginnTran();

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        #endregion


    }
}
