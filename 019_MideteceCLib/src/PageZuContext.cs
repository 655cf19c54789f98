/*
 * Loads and saves the data that assigns pages to a context: a main table plus its role, module,
 * sort, system-group, filter-group and menu-entry tables, all held in DsDaten, and lookup tables
 * held in DsMeta. GetMetaDaten builds the project and form lookups. GetDaten fills the data tables
 * for one record and ends by refreshing the page lookup through ReloadPage. The Get... and
 * filter... methods narrow each detail table's DefaultView to one parent key, fetching from the
 * database only when no matching row is cached, and Update writes every table back inside one
 * transaction.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using BusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCDal;
using DocUtil;

namespace Midetec.eCLib
{
    /// <summary>
    /// Pages in Context setzen
    /// </summary>
    public class PageZuContext : eCDataLib, IDataLib
    {
        #region ' Interne Konstanten '
        /// <summary>
        /// Hauptview
        /// </summary>
        public const string _PageZuContext = "PageZuContext";
        /// <summary>
        /// Module
        /// </summary>
        public const string _PageZuContextModule = "PageZuContextModule";
        /// <summary>
        /// Sort
        /// </summary>
        public const string _PageZuContextSort = "PageZuContextSort";
        /// <summary>
        /// Rollen
        /// </summary>
        public const string _PageZuContextRollen = "PageZuContextRollen";
        /// <summary>
        /// Systemgruppen/ Filtergruppen
        /// </summary>
        public const string _PageZuContextZuSystemGruppe = "PageZuContextZuSystemGruppe";
        /// <summary>
        /// Filtergruppen
        /// </summary>
        public const string _PageZuContextFilterGruppen = "PageZuContextFilterGruppen";
        /// <summary>
        /// Systemgruppen
        /// </summary>
        public const string _PageZuContextSystemGruppen = "PageZuContextSystemGruppen";
        /// <summary>
        /// Menüeinträge
        /// </summary>
        public const string _MenuEintragLoc = "MenuEintragLoc";

        #endregion

        /// <summary>
        /// Datatable der Hauptview
        /// </summary>
        public DataTable Dt_PageZuContext
        {
            get
            {
                // The name indexer returns null when GetDaten has not added this table yet, so
                // callers such as setFilter must cope with a null table.
                return DsDaten.Tables[_PageZuContext];
            }
        }
        /// <summary>
        /// Like the main table accessor, each of these only reads the table GetDaten added under
        /// the matching constant name; none of them loads data.
        /// </summary>
        public DataTable Dt_PageZuContextModule
        {
            get
            {
                return DsDaten.Tables[_PageZuContextModule];
            }
        }
        public DataTable Dt_PageZuContextSort
        {
            get
            {
                return DsDaten.Tables[_PageZuContextSort];
            }
        }
        public DataTable Dt_PageZuContextRollen
        {
            get
            {
                return DsDaten.Tables[_PageZuContextRollen];
            }
        }
        public DataTable Dt_PageZuContextFilterGruppen
        {
            get
            {
                return DsDaten.Tables[_PageZuContextFilterGruppen];
            }
        }
        public DataTable Dt_PageZuContextSystemGruppen
        {
            get
            {
                return DsDaten.Tables[_PageZuContextSystemGruppen];
            }
        }
        #region Public Declarations

        /// <summary>
        /// Static field behind _DsMeta, so whatever is stored through that property is held once
        /// for the type and shared by every PageZuContext instance.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Metadaten-DataSet
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        /// <summary>
        /// Metadaten (Projekte, FilemanagerForm) laden
        /// </summary>
        public override void GetMetaDaten()
        {
            //Metadatenset anlegen und zuweisen
            DsMeta = new DataSet();
            // Tables are added through this local reference to the set just assigned to DsMeta.
            DataSet _dsTemp = DsMeta;
            //WebProjekt
            _dsTemp.Tables.Add(this.GetHilfsDatenLeer("WebProjekt", StDeletedRow.Show));
            //hilProjekt
            DataTable dt = this.GetHilfsDatenLeer("WebProjekt", StDeletedRow.Show);
            // The same project lookup is loaded a second time and renamed, because a DataSet
            // rejects two tables with one name; both copies then exist, as WebProjekt and
            // hilProjekt.
            dt.TableName = "hilProjekt";
            _dsTemp.Tables.Add(dt);

            //filemanagerForm
            _dsTemp.Tables.Add(InsertRowForNothingSelected(getDataAccessObject("FilemanagerForm").GetDaten("hilFilemanagerForm"), -1));
        }
        
        #region ' Zugriffsmethoden '
        /// <summary>
        /// Tabelle PageZuContext aus Datenbank lesen (clear und zeilenweise Datatable laden)
        /// </summary>
        /// <param name="param">PK_PageZuContext; ID_System;pk_Daten(Längeninfo)</param>
        public void GetDaten(string[] param)
        {
            //_PageZuContext
            addDsTable(_PageZuContext, param).Columns["FK_Projekt"].DefaultValue = Convert.ToInt32(param[1]);

            //_PageZuContextRollen
            addDsTable(_PageZuContextRollen, new string[] {param[0]});

            //_PageZuContextModule
            addDsTable(_PageZuContextModule, new string[] { param[0] });

            //_PageZuContextSort
            addDsTable(_PageZuContextSort, new string[] { param[0] });

            //_PageZuContextSystemGruppe
            addDsTable(_PageZuContextZuSystemGruppe, _PageZuContextSystemGruppen, true, new string[] { param[0] });

            //_PageZuContextFilterGruppe
            addDsTable(_PageZuContextZuSystemGruppe, _PageZuContextFilterGruppen, true, new string[] { param[0] });

            //_MenuEintragLoc
            addDsTable(_MenuEintragLoc, new string[] { param[0] });

            //Pages für das hilPageZuContextPages
            ReloadPage();
        }

        /// <summary>
        /// Page aktualisieren
        /// </summary>
        public void ReloadPage()
        {
            IDataAccessObject doa = getDataAccessObject("PageZuContextPages");
            // The array holds a single null element, so the page lookup is requested without a
            // record key.
            DataTable dt = doa.GetDaten(new string[1]);
            dt.TableName = "hilPageZuContextPages";
            // A '---' placeholder keyed by Guid.Empty goes on top so a selection list can offer
            // "no page"; the first column of this table must therefore hold Guids.
            AddLeer(true, dt);
            // On the first call the table does not exist yet and Merge creates it with its schema;
            // on later calls the old rows are cleared first, since Merge would otherwise keep
            // pages no longer returned, and, without a primary key, append every row a second
            // time.
            if (DsMeta.Tables.Contains("hilPageZuContextPages")) DsMeta.Tables["hilPageZuContextPages"].Clear();
            DsMeta.Merge(dt);
        }

        /// <summary>
        /// leere Zeile einfügen
        /// </summary>
        /// <param name="isGuid">
        /// Bsp.:
        /// Guid = true
        /// integer = false
        /// </param>
        /// <param name="dt"></param>
        private void AddLeer(bool isGuid, DataTable dt)
        {
            DataRow r = dt.NewRow();
            // The first column gets the empty key: Guid.Empty when isGuid is true, otherwise the
            // integer 0; the cast to object gives both branches of the conditional one type.
            r[0] = ((isGuid) ? Guid.Empty : (object)0);
            r["Bezeichnung"] = "---";
            // Inserting at index 0 puts the placeholder before all loaded rows, e.g. three pages
            // become four rows with '---' first.
            dt.Rows.InsertAt(r, 0);
        }

        /// <summary>
        /// Updatemethode für die Tabelle PageZuContext
        /// _sDaten wird für den Update benötigt
        /// </summary>
        public void Update()
        {
            IDataAccessObject doa = getDataAccessObject(_PageZuContext, true);
            IDataAccessObject doRollen = getDataAccessObject(_PageZuContextRollen, true);
            IDataAccessObject doModule = getDataAccessObject(_PageZuContextModule, true);
            IDataAccessObject doSort = getDataAccessObject(_PageZuContextSort, true);
            // One access object serves both group tables, matching GetDaten, which loads system
            // and filter groups from the same PageZuContextZuSystemGruppe source.
            IDataAccessObject doGruppe = getDataAccessObject(_PageZuContextZuSystemGruppe, true);
            IDataAccessObject doEinstieg = getDataAccessObject(_MenuEintragLoc, true);

            try
            {
                BeginnTran();
                // The main table is written before the detail tables, whose rows are keyed by
                // PK_PageZuContext or FK_PageZuContext.
                doa.Update(DsDaten.Tables[_PageZuContext]);
                doRollen.Update(DsDaten.Tables[_PageZuContextRollen]);
                doModule.Update(DsDaten.Tables[_PageZuContextModule]);
                doSort.Update(DsDaten.Tables[_PageZuContextSort]);
                doGruppe.Update(DsDaten.Tables[_PageZuContextFilterGruppen]);
                doGruppe.Update(DsDaten.Tables[_PageZuContextSystemGruppen]);
                doEinstieg.Update(DsDaten.Tables[_MenuEintragLoc]);
                CommitTran();
            }
            catch
            {
                // A failure in any of the seven writes undoes all of them; the bare throw rethrows
                // the original exception with its stack trace.
                RollBackTran();
                throw;
            }
        }

        #region filter


        /// <summary>
        /// Rollen pro Datensatz laden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von hilPageZuContext</param>
        public void GetRollen(string PK_PageZuContext)
        {
            // For a key abc the filter is PK_PageZuContext = 'abc', used both to probe the cache
            // and as the view's row filter.
            string filter = string.Format("PK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_PageZuContextRollen];
            DataRow[] drs = dt.Select(filter);
            // The database is asked only when no cached row matches, so a record that really has
            // no roles is fetched again on every call.
            if (drs.Length == 0)
            {
                IDataAccessObject doa = getDataAccessObject(_PageZuContextRollen);
                DataTable dnew = doa.GetDaten(new string[] { PK_PageZuContext });
                // Merge folds the fetched rows into DsDaten beside the rows already cached for
                // other records.
                DsDaten.Merge(dnew);
            }
            // The filter is set even after an empty fetch, so the view shows nothing rather than
            // the rows of the previously selected record.
            DsDaten.Tables[_PageZuContextRollen].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Systemgruppen pro Datensatz laden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von hilPageZuContext</param>
        public void GetSystemGruppen(string PK_PageZuContext)
        {
            // System and filter group tables link to the record through FK_PageZuContext, while
            // roles, modules and sorts use PK_PageZuContext.
            string filter = string.Format("FK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_PageZuContextSystemGruppen];
            DataRow[] drs = dt.Select(filter);
            if (drs.Length == 0)
            {
                // Both group tables come from one source; here the second key is 0, in
                // GetFilterGruppen it is 1, and the target table name differs too.
                addDsTable(_PageZuContextZuSystemGruppe, _PageZuContextSystemGruppen, true, true, new string[] { PK_PageZuContext, "0" });
            }
            DsDaten.Tables[_PageZuContextSystemGruppen].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Gruppen pro Datensatz laden, die in den Filtern verwendet werden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von PageZuContext</param>
        public void GetFilterGruppen(string PK_PageZuContext)
        {
            string filter = string.Format("FK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_PageZuContextFilterGruppen];
            DataRow[] drs = dt.Select(filter);
            if (drs.Length == 0)
            {
                // Same load as in GetSystemGruppen, but with 1 as second key and the filter group
                // table as target.
                addDsTable(_PageZuContextZuSystemGruppe, _PageZuContextFilterGruppen, true, true, new string[] { PK_PageZuContext, "1" });
            }
            DsDaten.Tables[_PageZuContextFilterGruppen].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Menüeinträge pro Datensatz laden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von hilPageZuContext</param>
        public void GetMenueEintragLoc(string PK_PageZuContext)
        {
            // Same cache-then-fetch pattern as GetRollen, keyed by FK_PageZuContext.
            string filter = string.Format("FK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_MenuEintragLoc];
            DataRow[] drs = dt.Select(filter);
            if (drs.Length == 0)
            {
                IDataAccessObject doa = getDataAccessObject(_MenuEintragLoc);
                DataTable dnew = doa.GetDaten(new string[] { PK_PageZuContext });
                DsDaten.Merge(dnew);
            }
            DsDaten.Tables[_MenuEintragLoc].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Module pro Datensatz laden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von hilPageZuContext</param>
        public void GetModule(string PK_PageZuContext)
        {
            // Same cache-then-fetch pattern as GetRollen, for modules.
            string filter = string.Format("PK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_PageZuContextModule];
            DataRow[] drs = dt.Select(filter);
            if (drs.Length == 0)
            {
                IDataAccessObject doa = getDataAccessObject(_PageZuContextModule);
                DataTable dnew = doa.GetDaten(new string[] { PK_PageZuContext });
                DsDaten.Merge(dnew);
            }
            DsDaten.Tables[_PageZuContextModule].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Sorts pro Datensatz laden
        /// </summary>
        /// <param name="PK_PageZuContext">PK von hilPageZuContext</param>
        public void GetSort(string PK_PageZuContext)
        {
            // Only sorts whose Bezeichnung begins with Custom count; if the cache holds other
            // sorts for this record but none named Custom..., the database is queried and merged
            // again.
            string filter = string.Format("Bezeichnung like 'Custom%' and PK_PageZuContext = '{0}'", PK_PageZuContext);
            DataTable dt = DsDaten.Tables[_PageZuContextSort];
            DataRow[] drs = dt.Select(filter);
            if (drs.Length == 0)
            {
                IDataAccessObject doa = getDataAccessObject(_PageZuContextSort);
                DataTable dnew = doa.GetDaten(new string[] { PK_PageZuContext });
                DsDaten.Merge(dnew);
            }
            DsDaten.Tables[_PageZuContextSort].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// nach _PageZuContextModule filtern
        /// </summary>
        /// <param name="pk_PageZuContext"></param>
        /// <param name="txt"></param>
        public void filterPageZuContextModule(string pk_PageZuContext, string txt)
        {
            // The module and role filters search Bezeichnung only.
            setFilter(pk_PageZuContext, txt, Dt_PageZuContextModule, " and Bezeichnung like '%{0}%'");
        }

        /// <summary>
        /// nach _PageZuContextRollen filtern
        /// </summary>
        /// <param name="pk_PageZuContext"></param>
        /// <param name="txt"></param>
        public void filterPageZuContextRollen(string pk_PageZuContext, string txt)
        {
            setFilter(pk_PageZuContext, txt, Dt_PageZuContextRollen, " and Bezeichnung like '%{0}%'");
        }

        /// <summary>
        /// nach _PageZuContextFilterGruppen filtern
        /// </summary>
        /// <param name="pk_PageZuContext"></param>
        /// <param name="txt"></param>
        public void filterPageZuContextFilterGruppen(string pk_PageZuContext, string txt)
        {
            // The group filters search Gruppe or GruppeLoc; {0} appears twice and both take the
            // same escaped text.
            setFilter(pk_PageZuContext, txt, Dt_PageZuContextFilterGruppen, " and (Gruppe like '%{0}%' or GruppeLoc like '%{0}%')");
        }

        /// <summary>
        /// nach _PageZuContextSystemGruppen filtern
        /// </summary>
        /// <param name="pk_PageZuContext"></param>
        /// <param name="txt"></param>
        public void filterPageZuContextSystemGruppen(string pk_PageZuContext, string txt)
        {
            setFilter(pk_PageZuContext, txt, Dt_PageZuContextSystemGruppen, " and (Gruppe like '%{0}%' or GruppeLoc like '%{0}%')");
        }

        /// <summary>
        /// Filter auf übergebene DataTable setzen
        /// </summary>
        /// <param name="pk_PageZuContext">PK</param>
        /// <param name="txt">anzuwendender Filter</param>
        /// <param name="dt">Datatable auf welche der Filter anzuwenden ist</param>
        /// <param name="filterExpression">Filter Expression mit "{0}" als Platzhalter für das anzuzeigende Datum</param>
        private void setFilter(string pk_PageZuContext, string txt, DataTable dt, string filterExpression)
        {
            // Without a table or key the method leaves the view's current RowFilter unchanged.
            if (dt == null || string.IsNullOrEmpty(pk_PageZuContext)) return;
            // The key column is picked from what the table has: roles and modules carry
            // PK_PageZuContext, the group tables FK_PageZuContext.
            string filter = (dt.Columns.Contains("PK_PageZuContext") ? string.Format("PK_PageZuContext = '{0}'", pk_PageZuContext)
                                                                    : string.Format("FK_PageZuContext = '{0}'", pk_PageZuContext)); ;
            // With empty txt only the key part applies and all rows of the record show; e.g. key
            // abc and txt Rol on roles give PK_PageZuContext = 'abc' and Bezeichnung like '%Rol%'.
            if (!string.IsNullOrEmpty(txt))
            {
                // These escapes are for DataView filter syntax: a quote is doubled, and [, % and
                // * are bracketed so they match literally. For example, "50%" becomes "50[%]", which
                // gives like '%50[%]%'.
                txt = txt.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
                filter += string.Format(filterExpression, txt);
            }
            // Setting RowFilter changes only the DefaultView; the rows in the table stay as they
            // are.
            dt.DefaultView.RowFilter = filter;
        }


        #endregion

        /// <summary>
        /// Projekt holen
        /// </summary>
        /// <param name="pkPageZuContext"></param>
        /// <returns></returns>
        public int GetProjectFromPkPageZuContext(Guid pkPageZuContext)
        {
            var storedProcedureName = "PageZuContext_GetProject";
            // The stored procedure runs with the Guid as an ID search, and its result is then read
            // back from Daten under the procedure's name.
            FillDaten(storedProcedureName, pkPageZuContext, BusinessBaseObject.SearchMethod.ID_Suche);
            var dt = Daten.Tables[storedProcedureName];

            // When no row comes back, 0 is returned as the project.
            if (dt.Rows.Count == 0)
                return 0;

            return Daten.Tables[storedProcedureName].FieldWithCheck<int>("FK_Projekt", 0, 0);
        }

        /// <summary>
        /// Editierbarkeit der PageZuContextPages aktualisieren
        /// </summary>
        /// <param name="dr"></param>
        public void UpPageZuContextPages(DataRow dr)
        {
            IDataAccessObject doa = getDataAccessObject("PageZuContextPages");
            // Only this one row is written, outside any transaction, so other edited rows of the
            // page lookup stay unsaved.
            doa.Update(new[] { dr });
        }

        #endregion
    }

}
