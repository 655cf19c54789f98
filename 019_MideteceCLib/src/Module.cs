/*
 * Loads, caches and saves the configuration of one module, keeping its rows as named tables in the
 * inherited DsDaten DataSet, lookup tables in a metadata DataSet held in a static field, and admin
 * menu rows in a separate DataSet. GetMetaDaten records whether the eCert-specific tables can be
 * queried (eCertDB) or not (NutriDB). GetDaten can move that mode down to NutriDB, and both
 * GetDaten and Update use it to decide which tables to read and write. GetDaten clears DsDaten,
 * merges the module's base tables and then calls the per-table loaders. Most loaders fetch rows
 * through a named data access object only when the cache has none for the module, then narrow the
 * table's DefaultView to that module. Update writes the loaded tables back in one transaction,
 * while the smaller Update methods save single tables the same way.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IDataAccessLayerBase;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Datenbank-Funktionalität der eCLib zur Verfügung.
    /// </summary>
    public class Module:eCDataLib,IDataLib
  {
        /// <summary>
        /// Database flavour this instance works against; eCertDB enables the workflow, page,
        /// export, value-list and settings tables, and NutriDB leaves them out.
        /// </summary>
        public enum DB_Modus
        {
            eCertDB,
            NutriDB
        }

        /// <summary>
        /// Static, so the metadata set is shared by every Module instance, and each assignment
        /// through _DsMeta replaces it for all of them.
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

        /// <summary>
        /// Exposes the same DataSet instance for the object's whole life; GetDatenAdminMenueModule
        /// refills it with Clear and Merge instead of replacing it.
        /// </summary>
        public DataSet DSAdminMenueModule
        {
            get
            {
                return dsAdminMenueModule;
            }
        }

        /// <summary>
        /// Read-only to callers; only GetMetaDaten sets eCertDB, while GetMetaDaten and GetDaten
        /// can switch it to NutriDB.
        /// </summary>
        public DB_Modus DBModus
        {
            get
            {
                return _dbModus;
            }
        }

        /// <summary>
        /// Starts as eCertDB, so GetDaten assumes the eCert tables until a probe fails.
        /// </summary>
        private DB_Modus _dbModus = DB_Modus.eCertDB;
        private DataSet dsAdminMenueModule = new DataSet();

        public Module()
        {
        }

        /// <summary>
        /// Rebuilds the lookup tables and decides the database mode by probing the eCert-only
        /// template table.
        /// </summary>
        public override void GetMetaDaten()
        {

            //Hilftabellen zu Status
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            // Every lookup is requested with StDeletedRow.Show, and all of them are added to the
            // one DataSet, so each returned table needs a distinct name or Tables.Add throws.
            ds.Tables.Add(GetHilfsDaten("Page", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Gruppen", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Product", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Rolle", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("KontrolldatenSchnellerfassungsFeld", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Workflows", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("DatenZuModulArt", StDeletedRow.Show));
            ds.Tables.Add(this.FillDatenTable("ZertObjektType", "hilZertObjektType", (string[])null));
            // These two lookups come from GetHilfsDatenLeer, not GetHilfsDaten, unlike the ones
            // above.
            ds.Tables.Add(GetHilfsDatenLeer("Modulkategorie", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("Modulgruppen", StDeletedRow.Show));
			// The template query acts as the mode probe: any exception, whatever its cause, is
			// caught and turns the mode into NutriDB instead of failing the metadata load.
			try
            {
                ds.Tables.Add(getDataAccessObject("Vorlagen").GetDaten());
                // Renamed after adding so it fits the "hil" prefix used for lookup tables in this
                // set.
                ds.Tables["Vorlagen"].TableName = "hilVorlagen";
                _dbModus = DB_Modus.eCertDB;
            }
            catch
            {
                _dbModus = DB_Modus.NutriDB;
            }
            // The start-type value lists are only loaded when the probe succeeded.
            if (_dbModus == DB_Modus.eCertDB)
            {
                //Eingefügt, damit das Weitersetzen von Startseite eines Moduls immer geht, egal
                //ob diese "neu" hinzugefügt wurde oder schon an diesem Modul gebunden ist
                DataTable dtart = getDataAccessObject("Wertelisten").GetDaten(new string[] { "true" });
                dtart.TableName = "hilStArt";
                ds.Tables.Add(dtart);
                // A DataTable can belong to only one DataSet, so the second start-type lookup has
                // to be a Copy (structure and rows) under its own name, and the two tables stay
                // independent afterwards.
                DataTable dt2 = dtart.Copy();
                dt2.TableName = "hilStArt2";
                ds.Tables.Add(dt2);
            }
        }

        /// <summary>
        /// Daten ermitteln
        /// </summary>
        /// <param name="param">[0] PK_APE; [1]PK_DatenObj</param>
        public void GetDaten(string[] param)
        {
            // Rows are gathered in a local set first and merged into DsDaten in one step after
            // DsDaten has been cleared.
            DataSet dsMod = new DataSet();

            // param[0] is used below as the module key for every per-table loader.
            IDataAccessObject dao = getDataAccessObject("Module");
            IDataAccessObject daogrp = getDataAccessObject("GruppeZuModule");
            IDataAccessObject daomodpage = getDataAccessObject("PageZuModule");
            IDataAccessObject daopage = getDataAccessObject("Page");
            IDataAccessObject daogruppen = getDataAccessObject("ModuleGruppen");

            IDataAccessObject daoprod = getDataAccessObject("Product");
            IDataAccessObject daoModuleToProduct = getDataAccessObject("ModuleToProduct");
            IDataAccessObject daorole = getDataAccessObject("Rolle");
            IDataAccessObject daoWorkflow = getDataAccessObject("Workflows");
            IDataAccessObject daorolemod = getDataAccessObject("RolleZuModule");
            IDataAccessObject dakontrol = getDataAccessObject("KontrollAuftragsChecksZuModule");
            IDataAccessObject daoEinstZuMod = getDataAccessObject("EinstellungZuModul");
            IDataAccessObject daoKonfTempl = getDataAccessObject("ConformationVorlageZuModul");
            IDataAccessObject daoberech = getDataAccessObject("BerechnungsartZuModule");
            IDataAccessObject daodatenzumodule = getDataAccessObject("DatenZuModule");
            IDataAccessObject daoModuleZuKategorie = getDataAccessObject("ModuleZuKategorie");
            //Folgende Zeile hinzugefügt nach Einführung von optionalen eCert-Tabellenspalten
            IDataAccessObject daoMandantTableToModuleAll = getDataAccessObject("MandantTableToModuleAll");

            // The module table and several link tables are filtered by the whole param array,
            // while others are loaded unfiltered.
            dsMod.Tables.Add(dao.GetDaten(param));
            dsMod.Tables.Add(daodatenzumodule.GetDaten());
            dsMod.Tables.Add(daogruppen.GetDaten(new string[0]));
            dsMod.Tables.Add(daogrp.GetDaten());
            // The rename must come before the merge so DsDaten receives the table as "Gruppen".
            dsMod.Tables["ModuleGruppen"].TableName = "Gruppen";
            dsMod.Tables.Add(daoprod.GetDaten());
            dsMod.Tables.Add(daoModuleToProduct.GetDaten());
            dsMod.Tables.Add(daorole.GetDaten());
            dsMod.Tables.Add(daorolemod.GetDaten(param));
            dsMod.Tables.Add(daoModuleZuKategorie.GetDaten(param));
            dsMod.Tables.Add(daoMandantTableToModuleAll.GetDaten(param));
            // The mode can also change here: if loading the settings table throws, NutriDB is
            // recorded on the instance and the eCert tables below are skipped.
            bool isEcert = _dbModus == DB_Modus.eCertDB;
            try
            {
                // This call runs against DsDaten before it is cleared, so it is only a probe; its
                // rows are dropped by Clear below and it is called again afterwards.
                GetEinstellungZuModule(param[0],false);
            }
            catch
            {
                _dbModus = DB_Modus.NutriDB;
                isEcert = false;
            }
            if (isEcert)
            {
                dsMod.Tables.Add(daopage.GetDaten());
                dsMod.Tables.Add(daomodpage.GetDaten());
                dsMod.Tables.Add(getDataAccessObject("WorkflowZuModule").GetDaten());
                dsMod.Tables.Add(getDataAccessObject("WorkflowUebergangZuWorkflowZuModule").GetDaten());
                // Workflow steps are keyed by the empty GUID here;
                // load_WorkflowUebergangZuWorkflowZuModule clears and refills this table for a
                // real workflow.
                dsMod.Tables.Add(getDataAccessObject("WorkflowSchritt").GetDaten(new string[] { Guid.Empty.ToString() }));
                // A freshly generated GUID matches no stored key, so this mostly puts the table in
                // place; it is filled per workflow by load_WorkflowUebergangZuWorkflowZuModule,
                // which passes module, workflow and null in the same positions.
                dsMod.Tables.Add(getDataAccessObject("WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld").GetDaten(new string[] { Guid.NewGuid().ToString(), null, null }));
                dsMod.Tables.Add(dakontrol.GetDaten(param));
            }
            // DataSet.Clear removes the rows of every table but keeps the tables, so the loaders
            // below see empty tables and refetch for the module, except when param[0] is the empty
            // GUID, where they keep the empty table and only filter it.
            DsDaten.Clear();
            DsDaten.Merge(dsMod);
            // In NutriDB mode none of these eCert loaders run, so their tables exist in DsDaten
            // only if an earlier load put them there.
            if (isEcert)
            {
                GetEinstellungZuModule(param[0], false);
                GetExporteZuModul(param[0]);
                GetWerteListenZuModule(param[0]);
                // "-1" goes unquoted into a numeric filter on FK_StArt.
                GetWerteListenItemsZuModule(param[0], "-1");
                GetKonZertWorkflowSchritteZuModul(param[0]);
                GetModuleZuWSMethodes(param[0]);
                GetZertObjektTypeZuModule(param[0]);
                GetModuleZuKategorie(param[0]);
                // Called with the empty GUID, an empty workflow and start type -1, so an already
                // present table is not reloaded, and its view is filtered to "FK_Module =
                // '00000000-0000-0000-0000-000000000000' and FK_Workflow = '' and FK_STArt = -1".
                GetSTZuWorkflowZuModule(Guid.Empty.ToString(), "", -1);
            }
            // These loaders run in both modes.
            GetConformationVorlageZuModule(param[0]);
            GetConformationGruppeZuModul(param[0]);
            GetBerechnungsartZuModul(param[0]);
            GetSpracheZuModul(param[0]);
            GetVerknuepfungsartZuPersonZuModule(param[0]);
            GetVorlagenZuModule(param[0]);
            // Unlike the other loaders, this one reloads its table on every call and does not
            // filter by module.
            GetKulturOptionenVorlagen();
            GetRelatedData("DocumentContentTypeZuModule", param[0], true);
        }
        /// <summary>
        /// Returns true only when the stored procedure returns exactly one row; zero rows, or more
        /// than one, give false.
        /// </summary>
        public bool IsModuleIncluded(Guid guid)
        {
            DataTable dt = ExecuteProcedur("eCert_CheckModulZugeordnet@Sel", new ProzedurParameter("@PK_Modul", guid));
            if (dt.Rows.Count == 1) return true;
            else return false;
        }
        /// <summary>
        /// Generic version of the cache-then-filter loader used by the named Get methods, for any
        /// table with an FK_Module column.
        /// </summary>
        public void GetRelatedData(string tablename, string FK_Module, bool withParameter = false)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables[tablename];
            if (dtCheck != null)
            {
                dr = dtCheck.Select("FK_Module = '" + FK_Module + "'");
                // Setting DefaultValue means rows added to this table later get the module key
                // without the caller setting it; this happens only when the table already existed
                // on entry, not on the call that first creates it.
                dtCheck.Columns["FK_Module"].DefaultValue = FK_Module;
            }

            // A fetch happens when the table is missing, or when it has no rows for this module
            // and the key is not the empty GUID. For a new, unsaved module passed as Guid.Empty
            // the existing empty view is kept, so no database call is made.
            if (dtCheck == null || dr == null || (dr.Length == 0 && FK_Module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject(tablename);
                DataTable dt;
                // withParameter decides whether the data access object gets the module key or is
                // asked for all rows.
                if (withParameter)
                    dt = dao.GetDaten(new string[] { FK_Module });
                else dt = dao.GetDaten();
                DsDaten.Merge(dt);
            }
            // Callers bind to DefaultView, so the filter decides which rows they see even though
            // other modules' rows stay cached in the table.
            DsDaten.Tables[tablename].DefaultView.RowFilter = "FK_Module = '" + FK_Module + "'";
        }
        public void GetKulturOptionenVorlagen()
        {
            IDataAccessObject dao = getDataAccessObject("STKulturOptionsZuModule");
            // When the table exists it is cleared and refilled in place, so the existing DataTable
            // object stays attached to DsDaten rather than being replaced by a new one.
            if (DsDaten.Tables.Contains("STKulturOptionsZuModule"))
            {
                DsDaten.Tables["STKulturOptionsZuModule"].Clear();
                DsDaten.Tables["STKulturOptionsZuModule"].Merge(dao.GetDaten());
            }
            else
            {
                DsDaten.Tables.Add(dao.GetDaten());
            }
        }
        /// <summary>
        /// Caching follows the module only, so all data kinds of a module are fetched once and the
        /// view then narrows by kind.
        /// </summary>
        public void GetDatenZuModul(string fk_module, int fk_stdatenart)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["DatenZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("DatenZuModule");
                DataTable dt = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dt);
            }
            // For example fk_stdatenart 3 gives "FK_Module = '<key>' and FK_STDatenart = 3"; the
            // number goes in unquoted.
            DsDaten.Tables["DatenZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "' and FK_STDatenart = " + fk_stdatenart;
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the template links.
        /// </summary>
        public void GetVorlagenZuModule(string fk_module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["VorlagenZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("VorlagenZuModule");
                DataTable dt = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["VorlagenZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "'";
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the person link types.
        /// </summary>
        public void GetVerknuepfungsartZuPersonZuModule(string fk_Module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["VerknuepfungsartZuPersonZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_Module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_Module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("VerknuepfungsartZuPersonZuModule");
                DataTable dt = dao.GetDaten(new string[] { fk_Module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["VerknuepfungsartZuPersonZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_Module + "'";
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the language links.
        /// </summary>
        public void GetSpracheZuModul(string fk_Module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["SpracheZuModul"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_Module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_Module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("SpracheZuModul");
                DataTable dt = dao.GetDaten(new string[] { fk_Module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["SpracheZuModul"].DefaultView.RowFilter = "FK_Module = '" + fk_Module + "'";
        }

        /// <summary>
        /// The cache check here needs all three keys to match, so a new workflow or start type for
        /// a module that is already cached still triggers a fetch.
        /// </summary>
        public void GetSTZuWorkflowZuModule(string FK_Module, string FK_Workflow, int FK_STart)
        {
            DataRow[] dr = null;

            DataTable dtCheck = DsDaten.Tables["STZuWorkflowZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + FK_Module + "' and FK_Workflow = '" + FK_Workflow + "' and FK_STArt = " + FK_STart.ToString());

            // As elsewhere, an empty-GUID module skips the fetch even when the triple is not
            // cached.
            if (dtCheck == null || dr == null || (dr.Length == 0 && FK_Module != Guid.Empty.ToString()))
            {
                DataTable dt = FillDatenTable("STZuWorkflowZuModule", new[] { FK_Module, FK_Workflow, FK_STart.ToString() });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["STZuWorkflowZuModule"].DefaultView.RowFilter = "FK_Module = '" + FK_Module + "' and FK_Workflow = '" + FK_Workflow + "' and FK_STArt = " + FK_STart.ToString(); ;

        }
        /// <summary>
        /// Loaded through FillDatenTable rather than a data access object; GetDaten has already
        /// merged this table from the base query, so this call usually only sets the filter.
        /// </summary>
        public void GetModuleZuKategorie(string fk_Module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["ModuleZuKategorie"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_Module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_Module != Guid.Empty.ToString()))
            {
                DataTable dt = FillDatenTable("ModuleZuKategorie", new[] { fk_Module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["ModuleZuKategorie"].DefaultView.RowFilter = "FK_Module = '" + fk_Module + "'";

        }
        /// <summary>
        /// Loaded through FillDatenTable with the module key, then filtered to it.
        /// </summary>
        public void GetZertObjektTypeZuModule(string fk_Module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["ZertObjektTypeZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_Module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_Module != Guid.Empty.ToString()))
            {
                DataTable dt = FillDatenTable("ZertObjektTypeZuModule", new[] { fk_Module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["ZertObjektTypeZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_Module + "'";

        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the calculation types.
        /// </summary>
        public void GetBerechnungsartZuModul(string fk_Module)
        {
            DataRow[] dr = null;
            DataTable dtCheck = DsDaten.Tables["BerechnungsartZuModule"];
            if (dtCheck != null) dr = dtCheck.Select("FK_Module = '" + fk_Module + "'");
            if (dtCheck == null || dr == null || (dr.Length == 0 && fk_Module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("BerechnungsartZuModule");
                DataTable dt = dao.GetDaten(new string[] { fk_Module });
                DsDaten.Merge(dt);
            }
            DsDaten.Tables["BerechnungsartZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_Module + "'";
        }
        public void GetExporteZuModul(string fk_module)
        {
            DataRow[] dr = null;
            // This table names its module column FK_Modul, not FK_Module, so both the cache check
            // and the view filter use that spelling.
            DataTable dt = DsDaten.Tables["ExportZuModul"];
            if (dt != null) dr = dt.Select("FK_Modul = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("ExportZuModul");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }
            DsDaten.Tables["ExportZuModul"].DefaultView.RowFilter = "FK_Modul = '" + fk_module + "'";
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the web service methods.
        /// </summary>
        public void GetModuleZuWSMethodes(string fk_module)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["ModuleZuWSMethodes"];
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("ModuleZuWSMethodes");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }
            DsDaten.Tables["ModuleZuWSMethodes"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "'";
        }
        /// <summary>
        /// Loads the certificate workflow step link for the module, then loads the validations for
        /// the first link the filtered view shows.
        /// </summary>
        public void GetKonZertWorkflowSchritteZuModul(string fk_module)
        {
            string filter = string.Format("FK_Modul = '{0}'", fk_module);
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["KonZertWorkflowSchrittZuModule"];
            if (dt != null) dr = dt.Select(filter);
            DataView view;
            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
                DsDaten.Merge(getDataAccessObject("KonZertWorkflowSchrittZuModule").GetDaten(new string[] { fk_module }));
            // Looked up again after the possible merge, because a table missing on entry is only
            // created by that merge.
            dt = DsDaten.Tables["KonZertWorkflowSchrittZuModule"];
            view = dt.DefaultView;
            view.RowFilter = filter;
            // Only view[0] is used; if the module has no link, both keys become LeerGuid so the
            // validation view still gets a filter.
            if (view.Count > 0)
                getKonZertWorkFlowValidationZuModul(view[0]["PK_KonZertWorkflowSchrittZuModule"], view[0]["FK_KonZertWorkFlow"]);
            else getKonZertWorkFlowValidationZuModul(LeerGuid, LeerGuid);
        }
        /// <summary>
        /// Takes the keys as objects because they come straight from DataRow cells; string.Format
        /// turns them into the quoted filter values.
        /// </summary>
        public void getKonZertWorkFlowValidationZuModul(Object pk_KonZertWorkflowSchritZuModule, Object fk_KonZertWorkFlow)
        {
            String filter = string.Format("FK_KonZertWorkflowSchrittZuModule = '{0}' and FK_KonZertWorkFlow = '{1}'",
                pk_KonZertWorkflowSchritZuModule, fk_KonZertWorkFlow);
            DataTable dt = DsDaten.Tables["KonZertWorkFlowValidationZuModul"];
            // Unlike the module loaders there is no empty-key shortcut, so with LeerGuid keys and
            // no matching rows it queries every time.
            if (dt == null || dt.Select(filter).Length == 0)
                DsDaten.Merge(getDataAccessObject("KonZertWorkFlowValidationZuModul").GetDaten(
                    new string[] { Convert.ToString(pk_KonZertWorkflowSchritZuModule), Convert.ToString(fk_KonZertWorkFlow) }));
            DsDaten.Tables["KonZertWorkFlowValidationZuModul"].DefaultView.RowFilter = filter;
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the value list links.
        /// </summary>
        public void GetWerteListenZuModule(string fk_module)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["WerteListenZuModule"];
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("WerteListenZuModule");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }
            DsDaten.Tables["WerteListenZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "'";
        }

        /// <summary>
        /// Always reloads the module's workflow links. The transitions are cleared too, so they
        /// stay empty until load_WorkflowUebergangZuWorkflowZuModule is called for a chosen link;
        /// both tables must already exist, which GetDaten ensures only in eCert mode.
        /// </summary>
        public void load_WorkflowZuModule(string fk_Module)
        {
            DsDaten.Tables["WorkflowZuModule"].Clear();
            DsDaten.Tables["WorkflowUebergangZuWorkflowZuModule"].Clear();
            DsDaten.Merge(getDataAccessObject("WorkflowZuModule").GetDaten(new string[] { fk_Module }));
        }

        /// <summary>
        /// Replaces transitions, steps and step fields with those of one workflow link, so the
        /// three tables always belong to the same selection.
        /// </summary>
        public void load_WorkflowUebergangZuWorkflowZuModule(string fk_WorkflowZuModule, string fk_Workflow, string fk_Module)
        {
            DsDaten.Tables["WorkflowUebergangZuWorkflowZuModule"].Clear();
            DsDaten.Tables["WorkflowSchritt"].Clear();
            DsDaten.Tables["WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld"].Clear();
            DsDaten.Merge(getDataAccessObject("WorkflowUebergangZuWorkflowZuModule").GetDaten(new string[] { fk_WorkflowZuModule, fk_Workflow, fk_Module }));
            // Steps are loaded for the workflow alone and handed to InsertRowForNothingSelected
            // before the step fields are merged.
            DataTable dt = addDsTable("WorkflowSchritt", new string[] { fk_Workflow });
            InsertRowForNothingSelected(dt);
            // Module and workflow fill the first two key positions, matching the placeholder call
            // in GetDaten.
            DsDaten.Merge(getDataAccessObject("WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld").GetDaten(new string[] { fk_Module, fk_Workflow, null }));
        }



        /// <summary>
        /// fk_start goes unquoted into the filter, so it must be a number in text form, such as
        /// "-1" from GetDaten.
        /// </summary>
        public void GetWerteListenItemsZuModule(string fk_module, string fk_start)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["WerteListenItemsZuModule"];
            // Cache hits need both module and start type, while the empty-GUID shortcut looks at
            // the module only.
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "' and FK_StArt = " + fk_start);

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("WerteListenItemsZuModule");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module, fk_start });
                DsDaten.Merge(dttemp);
            }
            DsDaten.Tables["WerteListenItemsZuModule"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "' and FK_StArt = " + fk_start;
        }
        /// <summary>
        /// Besides serving callers, GetDaten uses this loader as a probe for eCert mode, since a
        /// failing query here switches the instance to NutriDB.
        /// </summary>
        public void GetEinstellungZuModule(string fk_module, bool demo)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["EinstellungZuModul"];
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("EinstellungZuModul");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }
            // The view shows only rows that are neither Release nor Dev, with Demo matching the
            // flag; demo false gives "... and Demo = False and Release = false and Dev = false".
            DsDaten.Tables["EinstellungZuModul"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "' and Demo = " + demo.ToString() + " and Release = false and Dev = false";
        }

        /// <summary>
        /// Always reloads: existing rows are cleared first so rows of a previously loaded module
        /// cannot linger alongside the new ones.
        /// </summary>
        public void GetMandantTableToModuleAll(string pk_Module)
        {
            if (DsDaten.Tables.Contains("MandantTableToModuleAll")) DsDaten.Tables["MandantTableToModuleAll"].Clear();
            DsDaten.Merge(getDataAccessObject("MandantTableToModuleAll").GetDaten(new string[] { pk_Module }));
        }

        /// <summary>
        /// Loads the group links of one client table link into DsDaten through addDsTable.
        /// </summary>
        public void GetMandantTableToModuleToGruppe( Guid PK_MandantTableToModule)
        {
            DataTable dt = addDsTable("MandantTableToModuleToGroups", new string[] { PK_MandantTableToModule.ToString() });
        }

        /// <summary>
        /// Works on the separate admin menu set rather than DsDaten; null, empty and empty-GUID
        /// keys leave the current contents untouched.
        /// </summary>
        public void GetDatenAdminMenueModule(string fk_module)
        {
            DataSet ds = new DataSet();

                if (fk_module != Guid.Empty.ToString() && fk_module != null && fk_module != "")
                {
                    IDataAccessObject dao = getDataAccessObject("AdminMenueModule");
                    IDataAccessObject dao2 = getDataAccessObject("AdminMenueEintragModule");

                    ds.Tables.Add(dao.GetDaten(new string[] { fk_module }));
                    ds.Tables.Add(dao2.GetDaten(new string[] { fk_module }));
                    // Opened for writing so the yes/no flag of each entry can be edited before
                    // UpdateAdminMenueModule saves it.
                    ds.Tables["AdminMenueEintragModule"].Columns["JaNein"].ReadOnly = false;
                    // Clear and Merge keep the DataSet exposed by DSAdminMenueModule the same
                    // object.
                    DSAdminMenueModule.Clear();
                    DSAdminMenueModule.Merge(ds);
                }
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, plus required template columns.
        /// </summary>
        public void GetConformationVorlageZuModule(string fk_module)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["ConformationVorlageZuModul"];
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("ConformationVorlageZuModul");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }

            // Issue, reissue and terminate templates become required, so adding or ending an edit
            // on a row without one fails. The rule is applied on every call, and if a loaded row
            // already holds DBNull in one of these columns, setting AllowDBNull itself throws.
            DsDaten.Tables["ConformationVorlageZuModul"].Columns["FK_VorlageIssue"].AllowDBNull = false;
            DsDaten.Tables["ConformationVorlageZuModul"].Columns["FK_VorlageReIssue"].AllowDBNull = false;
            DsDaten.Tables["ConformationVorlageZuModul"].Columns["FK_VorlageTerminate"].AllowDBNull = false;

            DsDaten.Tables["ConformationVorlageZuModul"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "'";
        }
        /// <summary>
        /// Same cache check and module filter as GetRelatedData, for the confirmation groups.
        /// </summary>
        public void GetConformationGruppeZuModul(string fk_module)
        {
            DataRow[] dr = null;
            DataTable dt = DsDaten.Tables["ConformationGruppeZuModul"];
            if (dt != null) dr = dt.Select("FK_Module = '" + fk_module + "'");

            if (dt == null || dr == null || (dr.Length == 0 && fk_module != Guid.Empty.ToString()))
            {
                IDataAccessObject dao = getDataAccessObject("ConformationGruppeZuModul");
                DataTable dttemp = dao.GetDaten(new string[] { fk_module });
                DsDaten.Merge(dttemp);
            }
            DsDaten.Tables["ConformationGruppeZuModul"].DefaultView.RowFilter = "FK_Module = '" + fk_module + "'";
        }

        /// <summary>
        /// Returns the rows of the terms-of-use templates straight from the data access object
        /// without caching them in DsDaten.
        /// </summary>
        public DataTable getVorlagenTermsOfUse()
        {
            DataTable dt = new DataTable();

            IDataAccessObject dao = getDataAccessObject("VorlagenTermsOfUse");
            dt = dao.GetDaten();
            return dt;
        }

        /// <summary>
        /// Saves only the admin menu entries; the menu table loaded with them is not written.
        /// </summary>
        public void UpdateAdminMenueModule()
        {
            // Begin, update and commit share one try block so any failure rolls the transaction
            // back and is passed on to the caller.
            try
            {
                BeginnTran();
                IDataAccessObject daoModLan = getDataAccessObject("AdminMenueEintragModule", true);
                daoModLan.Update(dsAdminMenueModule.Tables["AdminMenueEintragModule"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Writes the whole ExportZuModul table, all cached modules' changes included, not just the
        /// filtered view.
        /// </summary>
        public void UpdateExporteZuModul()
        {
            try
            {
                BeginnTran();
                IDataAccessObject dao = getDataAccessObject("ExportZuModul", true);
                dao.Update(DsDaten.Tables["ExportZuModul"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Saves the value list links in their own transaction.
        /// </summary>
        public void UpdateWerteListenZuModule()
        {
            try
            {
                BeginnTran();
                IDataAccessObject dao = getDataAccessObject("WerteListenZuModule", true);
                dao.Update(DsDaten.Tables["WerteListenZuModule"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Here the data access object is obtained before the transaction starts, so a failure
        /// there leaves nothing to roll back.
        /// </summary>
        public void UpdateWerteListenItemsZuModule()
        {
            IDataAccessObject dao = getDataAccessObject("WerteListenItemsZuModule", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["WerteListenItemsZuModule"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Has no transaction of its own; when called from Update it runs inside Update's
        /// transaction. Each table must be present in DsDaten.
        /// </summary>
        public void UpdateWorkflowZuModule()
        {
            IDataAccessObject dao1 = getDataAccessObject("WorkflowZuModule", true);
            IDataAccessObject dao2 = getDataAccessObject("WorkflowUebergangZuWorkflowZuModule", true);
            IDataAccessObject dao3 = getDataAccessObject("WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld", true);
            // Workflow links are written before the transitions and step fields that are loaded
            // per link.
            dao1.Update(DsDaten.Tables["WorkflowZuModule"]);
            dao2.Update(DsDaten.Tables["WorkflowUebergangZuWorkflowZuModule"]);
            dao3.Update(DsDaten.Tables["WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld"]);
        }

        /// <summary>
        /// Saves all module tables in one transaction, so if any write throws, the writes already
        /// done are rolled back together.
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoModDaten = getDataAccessObject("DatenZuModule", true);
            IDataAccessObject daoMod = getDataAccessObject("Module", true);
            IDataAccessObject daoModgrp = getDataAccessObject("GruppeZuModule", true);
            IDataAccessObject daoModpage = getDataAccessObject("PageZuModule", true);
            IDataAccessObject daoModrole = getDataAccessObject("RolleZuModule", true);
            IDataAccessObject daoModKontrol = getDataAccessObject("KontrollAuftragsChecksZuModule");
            IDataAccessObject daoModExport = getDataAccessObject("ExportZuModul", true);
            IDataAccessObject daoModWerteLst = getDataAccessObject("WerteListenZuModule", true);
            IDataAccessObject daoModWerteLstItems = getDataAccessObject("WerteListenItemsZuModule", true);
            IDataAccessObject daoKonZertWSchrittZuModule = getDataAccessObject("KonZertWorkflowSchrittZuModule", true);
            IDataAccessObject daoModuleZuWSMethodes = getDataAccessObject("ModuleZuWSMethodes", true);
            IDataAccessObject daoEinstZuMod = getDataAccessObject("EinstellungZuModul", true);
            //Folgende Zeile hinzugefügt nach Einführung von optionalen eCert-Tabellenspalten
            IDataAccessObject daoMandantTableToModuleAll = getDataAccessObject("MandantTableToModuleAll", true);
            IDataAccessObject daoKonfTempl = getDataAccessObject("ConformationVorlageZuModul", true);
            IDataAccessObject daoKonfgrp = getDataAccessObject("ConformationGruppeZuModul", true);
            IDataAccessObject daoberech = getDataAccessObject("BerechnungsartZuModule", true);
            IDataAccessObject daoSprache = getDataAccessObject("SpracheZuModul", true);
            IDataAccessObject daoVerknuepfungsartZuPersonZuModule = getDataAccessObject("VerknuepfungsartZuPersonZuModule", true);
            IDataAccessObject daoVorlagenZuModule = getDataAccessObject("VorlagenZuModule", true);
            IDataAccessObject daoZertObjektTypeZuModule = getDataAccessObject("ZertObjektTypeZuModule", true);
            IDataAccessObject daoModuleZuKategorie = getDataAccessObject("ModuleZuKategorie", true);
            IDataAccessObject daoSTZuWorkflowZuModule = getDataAccessObject("STZuWorkflowZuModule", true);
            IDataAccessObject daoMandantTableToModuleToGroups = getDataAccessObject("MandantTableToModuleToGroups", true);
            IDataAccessObject daoDocumentContentTypeZuModule = getDataAccessObject("DocumentContentTypeZuModule", true);

            // The mode is read once, so the tables written below are chosen by the mode GetDaten
            // left behind.
            bool isEcert = _dbModus == DB_Modus.eCertDB;
            try
            {
                BeginnTran();
                // The module row goes first, before the link tables that refer to it by FK_Module.
                daoMod.Update(DsDaten.Tables["Module"]);
                if (isEcert)
                {
                    // Settings are written right after the module, and only in eCert mode, matching
                    // the tables that GetDaten loads.
                    daoEinstZuMod.Update(DsDaten.Tables["EinstellungZuModul"]);
                }
                daoModgrp.Update(DsDaten.Tables["GruppeZuModule"]);
                daoMandantTableToModuleAll.Update(DsDaten.Tables["MandantTableToModuleAll"]);
                // Pages and everything in the block below are eCert-only, matching the tables
                // GetDaten loads in that mode.
                if (isEcert)
                    daoModpage.Update(DsDaten.Tables["PageZuModule"]);
                daoModrole.Update(DsDaten.Tables["RolleZuModule"]);
                if (isEcert)
                {
                    // Workflow tables join the surrounding transaction through this call.
                    UpdateWorkflowZuModule();
                    daoModKontrol.Update(DsDaten.Tables["KontrollAuftragsChecksZuModule"]);
                    daoModExport.Update(DsDaten.Tables["ExportZuModul"]);
                    daoKonZertWSchrittZuModule.Update(DsDaten.Tables["KonZertWorkflowSchrittZuModule"]);
                    getDataAccessObject("KonZertWorkFlowValidationZuModul").Update(DsDaten.Tables["KonZertWorkFlowValidationZuModul"]);
                    daoModWerteLst.Update(DsDaten.Tables["WerteListenZuModule"]);
                    daoModWerteLstItems.Update(DsDaten.Tables["WerteListenItemsZuModule"]);
                    daoModuleZuWSMethodes.Update(DsDaten.Tables["ModuleZuWSMethodes"]);
                }
                // From here on the tables are written in both modes.
                daoKonfTempl.Update(DsDaten.Tables["ConformationVorlageZuModul"]);
                daoKonfgrp.Update(DsDaten.Tables["ConformationGruppeZuModul"]);
                daoberech.Update(DsDaten.Tables["BerechnungsartZuModule"]);
                daoSprache.Update(DsDaten.Tables["SpracheZuModul"]);
                daoVerknuepfungsartZuPersonZuModule.Update(DsDaten.Tables["VerknuepfungsartZuPersonZuModule"]);
                daoModDaten.Update(DsDaten.Tables["DatenZuModule"]);
                daoVorlagenZuModule.Update(DsDaten.Tables["VorlagenZuModule"]);
                daoZertObjektTypeZuModule.Update(DsDaten.Tables["ZertObjektTypeZuModule"]);
                daoModuleZuKategorie.Update(DsDaten.Tables["ModuleZuKategorie"]);
                daoSTZuWorkflowZuModule.Update(DsDaten.Tables["STZuWorkflowZuModule"]);
                daoMandantTableToModuleToGroups.Update(DsDaten.Tables["MandantTableToModuleToGroups"]);
                daoDocumentContentTypeZuModule.Update(DsDaten.Tables["DocumentContentTypeZuModule"]);
                // Commit comes only after every table update has succeeded.
                CommitTran();
            }
            catch (Exception ex)
            {
                // The rollback runs before the exception is passed on, so the caller sees the
                // failure with nothing from this call committed.
                RollBackTran();
                throw ex;
            }
        }
  }
}
