/*
 * Manages web-service providers and the methods assigned to them. GetMetaDaten builds a status
 * lookup, and GetDaten replaces only the WSProvider table in DsDaten. The two GetWSMethods methods
 * act as caches: they query a provider's method assignments only when the table is absent or holds
 * no rows for that provider, merge the result, and then filter the table's DefaultView to that
 * provider. Update saves the providers and, if loaded, the assignments within one transaction.
 */
using System;
using System.Data;



using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Verwaltung der Web-Service-Provider und deren Methoden.
    /// </summary>
    ///
    public class WSProvider : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches Feld, das sämtliche Metadaten aller Listen in einem DataSet hält.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Static, so it is shared by all instances; the combo method puts its string form into the
        /// row filter, so it must be set before that call.
        /// </summary>
        public static Guid WSConsumerImportExport;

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
        public WSProvider()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Abfrage der Metadaten
        /// </summary>

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                // The status lookup is the only table added to DsMeta.
                ds.Tables.Add(GetHilfsDaten("WSCStatus", StDeletedRow.Show));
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

                ds.Tables.Add(dao.GetDaten(param));

                // Only WSProvider is cleared, so cached method assignments in DsDaten stay.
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
        /// Example: a first call for provider A finds no table and loads A's rows; a second call
        /// for A finds them and skips the query; a call for B loads B's rows beside A's. A provider
        /// with no assignments is queried again on every call.
        /// </summary>
        public void GetWSMethodsZuWSProvider(string PK_WSProvider)
        {
            DataTable dt = null;
            DataRow[] row = null;
            bool flag = true;
            if (DsDaten.Tables.Contains("WSProviderZuWSMethodes"))
            {
                dt = DsDaten.Tables["WSProviderZuWSMethodes"];
                row = dt.Select("FK_WSProvider = '" + PK_WSProvider + "'");
                flag = false;
            }

            if (flag || row.Length == 0)
            {
                IDataAccessObject dao = getDataAccessObject("WSProviderZuWSMethodes");
                DataTable dtWSProviderZuWSMethodes = dao.GetDaten(new string[] { PK_WSProvider });

                // No clear before the merge, so rows of earlier providers stay; the returned table
                // must be named WSProviderZuWSMethodes for the filter below.
                DsDaten.Merge(dtWSProviderZuWSMethodes);
            }

            // The filter only narrows the default view; the table still holds every loaded
            // provider's rows.
            DsDaten.Tables["WSProviderZuWSMethodes"].DefaultView.RowFilter = "FK_WSProvider = '" + PK_WSProvider + "'";
        }



        /// <summary>
        /// Same cache as GetWSMethodsZuWSProvider, kept in a separate table so this filter does not
        /// change the other table's view.
        /// </summary>
        public void GetWSMethodsZuWSProviderComboStyle(string PK_WSProvider, string FK_WSAction)
        {
            DataTable dt = null;
            DataRow[] row = null;
            bool flag = true;

            if (DsDaten.Tables.Contains("WSProviderZuWSMethodesCombo"))
            {
                dt = DsDaten.Tables["WSProviderZuWSMethodesCombo"];
                row = dt.Select("FK_WSProvider = '" + PK_WSProvider + "'");
                flag = false;
            }
            
            if (flag || row.Length == 0)
            {
                IDataAccessObject dao = getDataAccessObject("WSProviderZuWSMethodes");
                DataTable dtWSProviderZuWSMethodesTmp = dao.GetDaten(new string[] { PK_WSProvider });
                // Renamed before the merge so these rows go into the combo table, not into
                // WSProviderZuWSMethodes.
                dtWSProviderZuWSMethodesTmp.TableName = "WSProviderZuWSMethodesCombo";
                
                DsDaten.Merge(dtWSProviderZuWSMethodesTmp);
            }
            
            // For provider P and action X this filter keeps rows where FK_WSProvider is P, Checked
            // is 1, FK_WSAction is X and FK_WSConsumerImportExport is the static field's value.
            DsDaten.Tables["WSProviderZuWSMethodesCombo"].DefaultView.RowFilter = "FK_WSProvider = '" + PK_WSProvider + "' and " +
                                                                                  "Checked = 1 and " +
                                                                                  "FK_WSAction = '" + FK_WSAction + "' and " +
                                                                                  "FK_WSConsumerImportExport = '" + WSConsumerImportExport.ToString() + "'";
        }


        /// <summary>
        /// Speichert die Provider und, falls geladen, deren Methodenzuordnungen
        /// in der Datenbank.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSProvider", true);
            IDataAccessObject daoRel = getDataAccessObject("WSProviderZuWSMethodes", true);

            try
            {
                this.BeginnTran();
                // Providers are written before their method assignments, within the same
                // transaction.
                dao.Update(DsDaten.Tables["WSProvider"]);

                // Assignments are saved only if one of the GetWSMethods methods created the table;
                // the combo table is never written.
                if (DsDaten.Tables.Contains("WSProviderZuWSMethodes"))
                    daoRel.Update(DsDaten.Tables["WSProviderZuWSMethodes"]);
                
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
