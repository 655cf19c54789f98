/*
 * Prepares CoopAmtlich Leitfaden data for import or export. The constructor fills a static
 * metadata set with lookup tables whose names carry a hil prefix. GetDaten loads the
 * CoopAmtlichLeitfadenImportExport table and merges it with those lookups into DsDaten, so data
 * and lookups are reachable through one set. Update writes back only the table with that name, so
 * GetDaten must have filled it first; on any failure it rolls back and rethrows.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Data.OleDb;

namespace Midetec.eCLib
{
    public class CoopAmtlichLeitfadenImportExport : eCDataLib, IDataLib
    {
        #region Local Objects

        #region Attributes

        #region Public Attributes

        /// <summary>
        /// Static, so every instance reads the lookup tables that the most recently constructed
        /// instance loaded.
        /// </summary>
        private static DataSet _dsMeta = null;

        #endregion Public Attributes

        #endregion Attributes

        #region Properties

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion Properties

        #endregion Local Objects

        #region Constructor

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public CoopAmtlichLeitfadenImportExport()
            : base()
        {
            // Rebuilds the shared metadata set on each construction, before any GetDaten call can
            // merge it.
            GetMetaDaten();
        }

        #endregion Constructor

        #region public Methods

        /// <summary>
        /// Metadaten auslesen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet lDsMeta = DsMeta;

            try
            {
                // Stufe der Sanktionsstufe zum Leitfaden
                IDataAccessLayerBase.IDataAccessObject lDaoStapelH = this.getDataAccessObject("SanktionsStufeZuLeitfaden");
                lDaoStapelH.Sprache = Sprache;
                lDaoStapelH.User = User;
                DataTable dtSankstionAmt = lDaoStapelH.GetDaten(new string[] { LeerGuid });
                // The hil-prefixed name keeps the lookup table apart from data tables of the same
                // source once both are merged into DsDaten, where table names must be unique.
                dtSankstionAmt.TableName = "hilSanktionsStufeZuLeitfaden";
                lDsMeta.Tables.Add(dtSankstionAmt);

                // Kontrollartenmodell (KZA, KZU, KZR) mit Kurznamen
                lDsMeta.Tables.Add(this.getDataAccessObject("KontrollArtenModell").GetDaten(new string[] { "0" }, "hilKontrollArtenModell"));

                // Kontrollartenprioritäten
                lDsMeta.Tables.Add(GetHilfsDaten("KonZertPrioritaeten", true, StDeletedRow.Show));

                // Kriterienarten
                lDsMeta.Tables.Add(GetHilfsDaten("Kriterienart", true, StDeletedRow.Show));

                // Sanktionsergebnisse
                IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("STKontrollErgebnis");
                DataTable dt = lDao.GetDaten(new string[] { "" });
                // Renamed for the same reason as the other lookups; the query runs with an empty
                // string as its only parameter.
                dt.TableName = "hilSTKontrollErgebnis";
                lDsMeta.Tables.Add(dt);

                // Währungen
                IDataAccessLayerBase.IDataAccessObject lDaoWaehrung = this.getDataAccessObject("Waehrung");
                DataTable dtWaehrung = lDaoWaehrung.GetDaten(new string[] { "0", "1" });
                dtWaehrung.TableName = "hilWaehrung";
                lDsMeta.Tables.Add(dtWaehrung);
            }
            catch (Exception e)
            {
                // If a lookup query throws, DsMeta keeps the tables added before the failure and
                // the exception goes to the caller.
                throw e;
            }
        }

        /// <summary>
        /// Daten des Leitfaden-Imports laden
        /// </summary>
        /// <param name="param">Parameter für die Abfrage</param>
        public void GetDaten(string[] param)
        {
            System.Data.DataSet lDs = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject lDaoSankt = this.getDataAccessObject("CoopAmtlichLeitfadenImportExport");
                // SetPrimaryCol is switched off on this data access object before the fetch.
                lDaoSankt.SetPrimaryCol = false;
                lDs.Tables.Add(lDaoSankt.GetDaten(param));

                // Rows are cleared first, the fetched table is merged next and the lookup tables
                // last, so earlier rows don't linger next to the new ones.
                this.DsDaten.Clear();
                this.DsDaten.Merge(lDs);
                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Methode zum Speichern
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject lDaoSankt = this.getDataAccessObject("CoopAmtlichLeitfadenImportExport", true);
                this.BeginnTran();

                // Selected by name rather than by index, because the lookup tables merged into
                // DsDaten are not meant to be written.
                lDaoSankt.Update(this.DsDaten.Tables["CoopAmtlichLeitfadenImportExport"]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }

        #endregion public Methods
    }
}
