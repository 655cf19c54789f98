/*
 * Loads and saves the links between Konzertdienstleistung rows and an audit project, and fetches
 * history and contract status lookups on demand. GetDaten with a project key loads the links and
 * hides rows marked Del in the default view. GetDatenHistory and
 * GetDatenKonzertDienstleistungVertragsStatusFilter query the database for a key only when the
 * table holds no rows for it yet. Update writes the links and clears the history, so the next
 * history request reads from the database again.
 */
using IDataAccessLayerBase;
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.AuditProject
{
    /// <summary>
    /// Klassenbeschreibung für KonzertdienstleistungZuAuditproject Datenzugriff
    /// </summary>
    public class KonzertdienstleistungZuAuditproject : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für KonzertdienstleistungZuAuditproject
        /// </summary>
        private static DataSet _dsMeta;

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

        #endregion

        #region Constructor
        #endregion

        #region PublicMethods
        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        /// <remarks>Datenanalyse, Formular-ID als Integer, DA-Methode zum Laden der Daten, Übergabeparameter und Bezeichnung des erzeugten DataSets als string[] im Aufruf</remarks>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                #region Tabellen
                #region DropDowns
                #endregion
                #region Formularkopf
                #endregion
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid PK_AuditProject)
        {
            // The links table returned by addDsTable is registered with RegisterAutoSetPK.
            this.RegisterAutoSetPK(addDsTable("KonzertdienstleistungZuAuditproject", new string[] { PK_AuditProject.ToString() }));

            // Rows with Del set stay in the table, and therefore go into the next Update, but do
            // not appear through the default view.
            DsDaten.Tables["KonzertdienstleistungZuAuditproject"].DefaultView.RowFilter = "Del = 0";

            // Calling this with Guid.Empty creates the history table up front. Update clears that
            // table without checking that it exists, so GetDaten must run before Update.
            GetDatenHistory(Guid.Empty);
        }


        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("KonzertdienstleistungZuAuditproject", true);
            dao.Update(DsDaten.Tables["KonzertdienstleistungZuAuditproject"]);

            // After clearing, the table still exists but is empty, so the next GetDatenHistory
            // call finds no rows for its key and loads them again.
            DsDaten.Tables["KonzertdienstleistungZuAuditProjectHistory"].Clear();

        }

        public void GetDatenKonzertDienstleistungVertragsStatusFilter(Guid pk_Kdl)
        {


            string sFilter = string.Format("FK_Konzertdienstleistung = '{0}'", pk_Kdl);

            // The table is created on first use. After that, rows are fetched only for a
            // Konzertdienstleistung key that has none yet. Example: calls for A, A and B query the
            // database for A and for B only.
            if (!DsDaten.Tables.Contains("KonzertDienstleistungVertragsStatusFilter"))
                addDsTable("KonzertDienstleistungVertragsStatusFilter", new string[] { pk_Kdl.ToString() });
            else
            {
                if (DsDaten.Tables["KonzertDienstleistungVertragsStatusFilter"].Select(sFilter).Length == 0)
                    addDsTable("KonzertDienstleistungVertragsStatusFilter", "KonzertDienstleistungVertragsStatusFilter", true, true, new string[] { pk_Kdl.ToString() });
            }




        }

        /// <summary>
        /// Uses the same on-demand loading, keyed by the link row, and then narrows the view to
        /// that key.
        /// </summary>
        public void GetDatenHistory(Guid pk_KdlZuAuditprojekt)
        {
            string sFilter = string.Format("FK_KonzertdienstleistungZuAuditProject = '{0}'", pk_KdlZuAuditprojekt);

            if (!DsDaten.Tables.Contains("KonzertdienstleistungZuAuditProjectHistory"))
                addDsTable("KonzertdienstleistungZuAuditProjectHistory", new string[] { pk_KdlZuAuditprojekt.ToString() });
            else
            {
                if (DsDaten.Tables["KonzertdienstleistungZuAuditProjectHistory"].Select(sFilter).Length == 0)
                    addDsTable("KonzertdienstleistungZuAuditProjectHistory", "KonzertdienstleistungZuAuditProjectHistory", true, true, new string[] { pk_KdlZuAuditprojekt.ToString() });
            }


            // The view shows only the requested link's history, even when rows for other links are
            // already held in the table.
            DsDaten.Tables["KonzertdienstleistungZuAuditProjectHistory"].DefaultView.RowFilter = sFilter;
        }
        #endregion

    }
}
