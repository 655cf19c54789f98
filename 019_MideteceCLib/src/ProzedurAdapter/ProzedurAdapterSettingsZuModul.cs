/*
 * Loads, filters and saves the assignments of stored-procedure adapters to modules, and the
 * per-module conditions of those adapters, as two tables in DsDaten. InitDatenModul loads a
 * module's assignment rows once, tracked in loadedModule, and picks the first assignment matching
 * data module and category. It then calls InitDatenAdapter, which loads that assignment's
 * condition rows once, tracked in loadedAdapter. The Reload methods clear rows and tracking lists
 * to force a fresh load. Update saves everything and UpdateForModul saves only one module's rows,
 * each in a transaction, and CheckIsDirty reports pending changes for a module.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ProzedurAdapter
{
    /// <summary>
    /// 04.09.2013: ProzedurAdapter zu Modulen
    /// </summary>
    public class ProzedurAdapterSettingsZuModul : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Module keys whose assignment rows have been requested.
        /// </summary>
        private List<Guid> loadedModule;
        /// <summary>
        /// Assignment keys (PK_ProzedurAdapterZuModul) whose condition rows have been requested,
        /// although the load itself is by adapter and module key.
        /// </summary>
        private List<Guid> loadedAdapter;
        #endregion Variablen

        #region Konstruktor
        public ProzedurAdapterSettingsZuModul()
            : base()
        {
            this.loadedModule = new List<Guid>();
            this.loadedAdapter = new List<Guid>();
        }
        #endregion Konstruktor

        #region Methoden
        public const string _ProzedurAdapterZuModul = "ProzedurAdapterZuModul";
        public const string _ProzedurAdapterBedingungZuModul = "ProzedurAdapterBedingungZuModul";
        /// <summary>
        /// Static, so the lookup tables built by GetMetaDaten are shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {

            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterModul", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterKategorie", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterAuspraegung", StDeletedRow.Show));
        }

        #region Tabellenzugriff

        /// <summary>
        /// 04.09.2013: DataTable ProzedurAdapterBedingungZuModul
        /// </summary>
        public System.Data.DataTable Dt_ProzedurAdapterBedingungZuModul
        {
            get { return this.DsDaten.Tables[_ProzedurAdapterBedingungZuModul]; }
        }
        /// <summary>
        /// 04.09.2013: DataTable ProzedurAdapterZuModul
        /// </summary>
        public System.Data.DataTable Dt_ProzedurAdapterZuModul
        {
            get { return this.DsDaten.Tables[_ProzedurAdapterZuModul]; }
        }
        #endregion Tabellenzugriff
        /// <summary>
        /// 04.09.2013, Identification
        /// </summary>
        /// <param name="param">[0] ... Identification</param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// 04.09.2013: holt alle Daten des Moduls und der Bedingungen für die Adapter
        /// </summary>
        public void InitDatenModul(Guid fk_Modul, int fk_DatenModul, int fk_HaupKategorie)
        {
            System.Data.DataTable dtPA_zuModul = Dt_ProzedurAdapterZuModul;

            // True when the table does not exist yet or this module has not been loaded.
            bool newT = dtPA_zuModul == null || !this.loadedModule.Contains(fk_Modul);

            if (newT)
            {
                dtPA_zuModul = base.addDsTable(_ProzedurAdapterZuModul, _ProzedurAdapterZuModul, true, true, new string[] { fk_Modul.ToString() });
                this.loadedModule.Add(fk_Modul);
            }
            // bei differnzierungen zum Modul, Kategorie ist eine Einschränkuung und Ansicht gefordert
            dtPA_zuModul.DefaultView.RowFilter = string.Format("FK_Modul = '{0}' and FK_DatenModul = {1} and FK_HaupKategorie = {2}", fk_Modul.ToString(), fk_DatenModul, fk_HaupKategorie);

            // The filter keeps only the module's rows with the given data module and category,
            // e.g. 3 and 7. The first match supplies the assignment and adapter keys; with no
            // match both are Guid.Empty, which is loaded and tracked like a real key.
            if (dtPA_zuModul.DefaultView.Count > 0)
                this.InitDatenAdapter((Guid)dtPA_zuModul.DefaultView[0]["PK_ProzedurAdapterZuModul"], (Guid)dtPA_zuModul.DefaultView[0]["FK_ProzedurAdapter"], fk_Modul);
            else
                this.InitDatenAdapter(Guid.Empty, Guid.Empty, fk_Modul);
        }

        /// <summary>
        /// neuladen, wenn etwas verändert worden ist
        /// </summary>
        public void ReloadForModul(Guid pk_Modul, int fk_DatenModul, int fk_HaupKategorie)
        {
            // Discards all loaded rows of every module, unsaved edits included. Both tables must
            // already exist, as they do after an earlier InitDatenModul.
            Dt_ProzedurAdapterZuModul.Clear();
            Dt_ProzedurAdapterBedingungZuModul.Clear();
            loadedAdapter.Clear();
            loadedModule.Clear();

            this.InitDatenModul(pk_Modul, fk_DatenModul, fk_HaupKategorie);
        }
        public void InitDatenAdapter(Guid pk_ProzedurAdapterZuModul, Guid fk_ProzedurAdapter, Guid fk_Modul)
        {
            System.Data.DataTable dtBedingung = Dt_ProzedurAdapterBedingungZuModul;

            // True when the condition table does not exist yet or this assignment's conditions
            // have not been loaded.
            bool newT = dtBedingung == null || !this.loadedAdapter.Contains(pk_ProzedurAdapterZuModul);

            if (newT)
            {
                dtBedingung = base.addDsTable(_ProzedurAdapterBedingungZuModul, _ProzedurAdapterBedingungZuModul, true, true, new string[] { fk_ProzedurAdapter.ToString(), fk_Modul.ToString() });
                this.loadedAdapter.Add(pk_ProzedurAdapterZuModul);
            }
            // Set on every call so the view shows only the conditions of this adapter in this
            // module.
            dtBedingung.DefaultView.RowFilter = string.Format("FK_ProzedurAdapter = '{0}' and FK_Modul = '{1}'", fk_ProzedurAdapter, fk_Modul);
        }

        /// <summary>
        /// noch einmal holt die PA-Bedingungen
        /// </summary>
        public void ReloadBedingungenForModul(Guid fk_ProzedurAdapterZuModul, Guid fk_ProzedurAdapter, Guid fk_Modul)
        {
            // Drops all condition rows and their tracking but keeps the assignment rows.
            Dt_ProzedurAdapterBedingungZuModul.Clear();
            loadedAdapter.Clear();

            this.InitDatenAdapter(fk_ProzedurAdapterZuModul, fk_ProzedurAdapter, fk_Modul);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject ad1 = getDataAccessObject(_ProzedurAdapterZuModul, true);
            IDataAccessLayerBase.IDataAccessObject ad2 = getDataAccessObject(_ProzedurAdapterBedingungZuModul, true);
            // Aktuelles Tabellenobjekt updaten
            try
            {
                // Both tables are saved in one transaction; any failure rolls back and rethrows.
                BeginnTran();
                ad1.Update(this.Dt_ProzedurAdapterZuModul);
                ad2.Update(this.Dt_ProzedurAdapterBedingungZuModul);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        public void UpdateForModul(Guid fK_Modul)
        {
            IDataAccessLayerBase.IDataAccessObject ad1 = getDataAccessObject(_ProzedurAdapterZuModul, true);
            IDataAccessLayerBase.IDataAccessObject ad2 = getDataAccessObject(_ProzedurAdapterBedingungZuModul, true);
            // Aktuelles Tabellenobjekt updaten
            try
            {
                BeginnTran();
                // Select with CurrentRows | Deleted includes rows marked deleted, so this module's
                // deletions are saved too. Pending changes of other modules stay in the tables.
                ad1.Update(this.Dt_ProzedurAdapterZuModul.Select(string.Format("FK_Modul = '{0}'", fK_Modul), "", DataViewRowState.CurrentRows | DataViewRowState.Deleted));
                ad2.Update(this.Dt_ProzedurAdapterBedingungZuModul.Select(string.Format("FK_Modul = '{0}'", fK_Modul), "", DataViewRowState.CurrentRows | DataViewRowState.Deleted));
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// 04.09.2013: prüft ob Daten verändert wurden
        /// </summary>
        public bool CheckIsDirty(Guid fk_Modul)
        {
            // True when either table has an added, deleted or modified row for the module.
            return this.Dt_ProzedurAdapterZuModul.Select(string.Format("FK_Modul = '{0}'", fk_Modul),
                                                          "",
                                                          DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0 ||
                   this.Dt_ProzedurAdapterBedingungZuModul.Select(string.Format("FK_Modul = '{0}'", fk_Modul),
                                                           "",
                                                           DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0;
        }
        #endregion Methoden
    }
}
