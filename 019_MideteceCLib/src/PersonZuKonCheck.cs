/*
 * Loads, filters and saves the links between a person's check record and its suppliers, exports
 * and reports, and loads certificate details, all as DataTables in the inherited DsDaten and
 * DsMeta datasets. GetMetaDaten fills the lookup tables in DsMeta. Most loaders then call
 * mergeMetadatenToDsDaten. The Get methods fetch data access objects by name and merge their
 * results into DsDaten. Many of them first clear or remove the previous table, and some set a
 * DefaultView.RowFilter that callers then read. Update writes the four link tables in one
 * transaction, so GetDaten or the per-record loaders must have filled them before it runs.
 */
using System;
using System.Collections;
using System.Data;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using static Midetec.eCLib.PExport.ExporterBase;
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib
{
    public class PersonZuKonCheck : eCDataLib, IDataLib
    {
        /// <summary>
        /// The override of _DsMeta is backed by this static field, so every instance of this class
        /// shares one meta DataSet. A GetMetaDaten call on any instance replaces it for all of
        /// them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public const string _ZertifizierungsDetails = "ZertifizierungsDetails";

        public PersonZuKonCheck() { }

        /// <summary>
        /// Runs the empty constructor first, then hands an already loaded DataSet to the inherited
        /// Daten property.
        /// </summary>
        public PersonZuKonCheck(DataSet daten)
            : this()
        {
            Daten = daten;
        }

        public override void GetMetaDaten()
        {
            // With EnforceConstraints off, tables from separate queries can be added and merged
            // without keys or relations being checked against each other.
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;
            DsMeta.Tables.Add(GetHilfsDatenLeer("KonCheckZuPersonAktivFilter", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Farben", StDeletedRow.Show));

            DsMeta.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", false, false, true, true, Midetec.eCLib.User.FK_Client));

            var dalKDLSMCmb = getDataAccessObject("KonzertdienstleisungSMCmb");
            var dtKDLSMCmb = dalKDLSMCmb.GetDaten();
            // The table gets the "hil" prefix, as do the export-user and report tables below.
            // GetLaender("StLaender") evidently yields "hilStLaender" on its own, because that is
            // the name read two steps later.
            dtKDLSMCmb.TableName = "hilKonzertdienstleisungSMCmb";
            DsMeta.Tables.Add(dtKDLSMCmb);

            var dalExportUser = getDataAccessObject("AlleExportUser");
            DsMeta.Tables.Add(dalExportUser.GetDaten());
            // The rename can only happen after Add, because the table is found by the name the
            // data access object gave it.
            DsMeta.Tables["AlleExportUser"].TableName = "hilAlleExportUser";

            var dalReports = getDataAccessObject("AlleReports");
            DsMeta.Tables.Add(dalReports.GetDaten());
            DsMeta.Tables["AlleReports"].TableName = "hilAlleReports";

            DsMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));

            DsMeta.Tables.Add(GetLaender("StLaender"));
            // Making the first column the primary key lets Rows.Find and Merge match country rows
            // by key.
            DsMeta.Tables["hilStLaender"].PrimaryKey = new[] { DsMeta.Tables["hilStLaender"].Columns[0] };

            // Builds the export-mode lookup in memory, one row per ExportMode member. For example,
            // a member Foo = 2 becomes the row Name "Foo", Wert 2.
            var dtExportmodi = new DataTable("ExportModi");
            dtExportmodi.Columns.Add("Name", typeof(string));
            dtExportmodi.Columns.Add("Wert", typeof(int));
            // Enum.GetValues returns members ordered by value. If two members share a value,
            // GetName returns the same name for both, which gives identical rows.
            foreach (ExportMode em in Enum.GetValues(typeof(ExportMode)))
            {
                dtExportmodi.Rows.Add(Enum.GetName(typeof(ExportMode), em), (int)em);
            }
            DsMeta.Tables.Add(dtExportmodi);
        }

        public readonly String DataTableNameZertifizierungDruckPa = "ZertifizierungDruckPA";
        /// <summary>
        /// Returns null until a table named ZertifizierungDruckPA has been added to DsDaten,
        /// because the DataTableCollection indexer gives null for unknown names.
        /// </summary>
        public DataTable DtZertifizierungDruckPa { get { return DsDaten.Tables[DataTableNameZertifizierungDruckPa]; } }

        /// <summary>
        /// Loads the check record and its suppliers with the caller's parameters. It then
        /// overwrites param[0] in the caller's own array with the empty Guid string before loading
        /// exports and reports. Rows for a specific record are fetched later by GetExportZuKonCheck
        /// and GetReportsZuKonCheck.
        /// </summary>
        public void GetDaten(string[] param)
        {
            addDsTable("KonCheckZuPerson", param);

            // addDsTable returns the loaded table, so the web app can extend it here.
            DataTable dt = addDsTable("KonCheckZuPersonZuLieferant", param);
            if (ApplicationSettings.IsWebApp)
            {
                if (!dt.Columns.Contains("Selected"))
                {
                    // No data type is given, so this is a string column. AcceptChanges marks every
                    // loaded row Unchanged, so only edits made after loading reach Update.
                    DataColumn dc = new DataColumn("Selected");
                    dc.DefaultValue = false;
                    dt.Columns.Add(dc);
                    dt.AcceptChanges();
                }
            }

            // Länder, nur Land von Änderungsuser
            param[0] = Guid.Empty.ToString();

            addDsTable("KonCheckZuPersonZuExport", param);
            addDsTable("KonCheckZuPersonZuReport", param);

            // Länder, nur Land von Änderungsuser
            param[0] = Guid.Empty.ToString();

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Empties the previous LieferantAdd results and runs a new supplier search. If name, code,
        /// logo and land are all null or empty, a fixed placeholder name is used so that the search
        /// always has one criterion. The isASC setting (default false) is passed as "True" or
        /// "False". The search receives land before logo, which is the reverse of this method's
        /// parameter order.
        /// </summary>
        public void getDatenLieferantenAddSuche(Guid pkKonCheckZuPerson, string pkPerson, string name = null, string code = null, string logo = null, string land = null)
        {
            // Clear keeps the table and its schema, so Merge fills the same table with the new
            // rows.
            if (DsDaten.Tables.Contains("LieferantAdd")) DsDaten.Tables["LieferantAdd"].Clear();

            if ((name == null || name == "") && (code == null || code == "") && (logo == null || logo == "") && (land == null || land == "")) name = "XXXXXXXX";

            Boolean isASC = LoadEinstellung("isASC", false);

            var dalAdd = getDataAccessObject("LieferantAdd");
            DsDaten.Merge(dalAdd.GetDatenSuche(pkKonCheckZuPerson.ToString(), pkPerson, name, code, land, logo, isASC.ToString()));
        }

        /// <summary>
        /// The parent KonCheckZuPerson table is written before the three child tables that carry
        /// FK_KonCheckZuPerson, so new parent rows exist before children refer to them. Any failure
        /// rolls back all four writes and rethrows the exception.
        /// </summary>
        public void Update()
        {
            var dalKoncheckzuperson = getDataAccessObject("KonCheckZuPerson", true);
            var dalLieferanten = getDataAccessObject("KonCheckZuPersonZuLieferant", true);
            var dalExporte = getDataAccessObject("KonCheckZuPersonZuExport", true);
            var dalReports = getDataAccessObject("KonCheckZuPersonZuReport", true);

            try
            {
                BeginnTran();

                dalKoncheckzuperson.Update(DsDaten.Tables["KonCheckZuPerson"]);
                dalLieferanten.Update(DsDaten.Tables["KonCheckZuPersonZuLieferant"]);
                dalExporte.Update(DsDaten.Tables["KonCheckZuPersonZuExport"]);
                dalReports.Update(DsDaten.Tables["KonCheckZuPersonZuReport"]);
                
                CommitTran();
            }
            catch (Exception err)
            {
                RollBackTran();
                throw err;
            }
        }

        /// <summary>
        /// Saves the LieferantAdd table filled by getDatenLieferantenAddSuche, in its own
        /// transaction. Any failure rolls back and rethrows.
        /// </summary>
        public void UpdateLieferant()
        {
            var dalExporte = getDataAccessObject("LieferantAdd", true);

            try
            {
                BeginnTran();

                dalExporte.Update(DsDaten.Tables["LieferantAdd"]);

                CommitTran();
            }
            catch (Exception err)
            {
                RollBackTran();
                throw err;
            }
        }

        /// <summary>
        /// Loads suppliers for one check record only when needed, then narrows the table's default
        /// view to that record. A fetch happens only if no current row has that key, the key is not
        /// the empty Guid, and the table is either empty or its first row is not deleted. Example:
        /// key k with 3 unrelated rows loaded gives a fetch; a second call finds k's rows and does
        /// not fetch again. Status is appended as raw text, so "1" gives "FK_KonCheckZuPerson = 'k'
        /// and Aktiv = 1".
        /// </summary>
        public void GetLiefernatenZuKonCheck(string PK_KonCheckZuPersonen, string Status)
        {
            var dtAssigned = DsDaten.Tables["KonCheckZuPersonZuLieferant"];
            // Select without a row-state argument ignores Deleted rows, so a record whose rows
            // were all deleted counts as not loaded.
            var position = dtAssigned.Select("FK_KonCheckZuPerson = '" + PK_KonCheckZuPersonen + "'");
            if (position.Length == 0 && PK_KonCheckZuPersonen != Guid.Empty.ToString() &&
                (dtAssigned.Rows.Count > 0 && dtAssigned.Rows[0].RowState != DataRowState.Deleted ||
                dtAssigned.Rows.Count == 0))
            {
                var dalLieferanten = getDataAccessObject("KonCheckZuPersonZuLieferant");
                var dt = dalLieferanten.GetDaten(PK_KonCheckZuPersonen);

                DsDaten.Merge(dt);
            }

            string filter = "FK_KonCheckZuPerson = '" + PK_KonCheckZuPersonen + "'";
            if (Status != null)
                filter += " and Aktiv = " + Status;

            DsDaten.Tables["KonCheckZuPersonZuLieferant"].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Passes null for pageKey, gruppe, kdl and kdlStatus, which leads to the standard search.
        /// </summary>
        public void GetLiefernatenZuKonCheckFilter(String pk_Person, String fk_KonCheckZuPerson, String lieferantUndNummer,
                                                   String lieferant, String nummer, String kdNr,
                                                   String plz, String ort, String status, String seit)
        {
            GetLiefernatenZuKonCheckFilter(pk_Person, fk_KonCheckZuPerson, lieferantUndNummer, lieferant, nummer, kdNr, plz, ort, status,
                                               seit, null, null, null, null);
        }

        public void GetLiefernatenZuKonCheckFilter(String pk_Person, String fk_KonCheckZuPerson, String lieferantUndNummer, 
											   String lieferant, String nummer, String kdNr, 
											   String plz, String ort, String status, String seit, String pageKey)
        {
            // pageKey is passed on; gruppe, kdl and kdlStatus stay null.
            GetLiefernatenZuKonCheckFilter(pk_Person, fk_KonCheckZuPerson, lieferantUndNummer, lieferant, nummer, kdNr, plz, ort, status,
                                               seit, pageKey, null, null, null);
        }
        
        /// <summary>
        /// Passing a null filter array selects the standard search in the full overload.
        /// </summary>
        public void GetLiefernatenZuKonCheckFilter(String pk_Person, String fk_KonCheckZuPerson, String lieferantUndNummer,
                                                    String lieferant, String nummer, String kdNr,
                                                    String plz, String ort, String status, String seit, String pageKey,
                                                    String gruppe, 
                                                    String kdl, String kdlStatus)
        {
            GetLiefernatenZuKonCheckFilter(pk_Person, fk_KonCheckZuPerson, lieferantUndNummer, lieferant, nummer, kdNr, plz, ort, status,
                                               seit, pageKey, gruppe, kdl, kdlStatus, null);
        }

        /// <summary>
        /// Replaces the supplier table with a fresh search result. A null filter runs the standard
        /// search with all named criteria. Otherwise the extended search gets a flat string array:
        /// the nine fixed values, then each filter entry. pageKey, gruppe, kdl and kdlStatus are
        /// not sent to the extended search. status is never sent to either search; it only decides
        /// whether inactive rows are dropped before the merge.
        /// </summary>
        public void GetLiefernatenZuKonCheckFilter(String pk_Person, String fk_KonCheckZuPerson, String lieferantUndNummer,
                                   String lieferant, String nummer, String kdNr,
                                   String plz, String ort, String status, String seit, String pageKey,
                                   String gruppe,
                                   String kdl, String kdlStatus, String[] filter)
        {
            var dalSuche = getDataAccessObject("KonCheckZuPersonZuLieferant");
            DataTable dt = DsDaten.Tables["KonCheckZuPersonZuLieferant"];
            DataTable dtEffectiveData = null;
            // Removing the old table lets the merge below create it again with the schema of this
            // search, instead of adding rows to the previous result.
            if (dt != null) DsDaten.Tables.Remove(dt);
            if (filter == null)
            {
                dtEffectiveData = dalSuche.GetDatenSuche(pk_Person, fk_KonCheckZuPerson, lieferantUndNummer,
                    lieferant, nummer, kdNr,
                    plz, ort, seit, pageKey,
                    gruppe,
                    kdl, kdlStatus);
            }
            else
            {
                // The extended search result is renamed so that it merges under the same table
                // name as the standard search.
                dalSuche = getDataAccessObject("KonCheckZuPersonZuLieferantErweitert");
                ArrayList parameters = new ArrayList();
                parameters.Add(pk_Person);
                parameters.Add(fk_KonCheckZuPerson);
                parameters.Add(lieferantUndNummer);
                parameters.Add(lieferant);
                parameters.Add(nummer);
                parameters.Add(kdNr);
                parameters.Add(plz);
                parameters.Add(ort);
                parameters.Add(seit);
                for (var i = 0; i < filter.Length; i++)
                    parameters.Add(filter[i]);

                // The data access object reads these values by position, so their order must match
                // what it expects.
                dtEffectiveData = dalSuche.GetDatenSuche((String[]) parameters.ToArray(typeof (string)));
                dtEffectiveData.TableName = "KonCheckZuPersonZuLieferant";
            }
            if (ApplicationSettings.IsWebApp)
            {
                // Selected is added to the new result before the merge, so the merged table has
                // it. Here the column is typed Boolean.
                dt = dtEffectiveData;
                if (!dt.Columns.Contains("Selected"))
                {
                    DataColumn dc = new DataColumn("Selected", typeof(Boolean));
                    dc.DefaultValue = false;
                    dt.Columns.Add(dc);
                    dt.AcceptChanges();
                }
            }
            
            // Falls Status gesetzt ist, nach Aktiv filtern...
            if (status != null)
                DsDaten.Merge(dtEffectiveData.Select("Aktiv='true'"));
            else
                DsDaten.Merge(dtEffectiveData);

            // If status was set and no row had Aktiv true, merging an empty row array adds no
            // table. The empty clone then puts the table back with its schema, so callers can
            // still find it by name.
            if (DsDaten.Tables["KonCheckZuPersonZuLieferant"] == null)
                DsDaten.Merge(dtEffectiveData.Clone());
        }

        /// <summary>
        /// Replaces the previous number-search results. It runs the search for the given XML
        /// numbers and drops every row whose PK_Person is in personRemove before merging. Rows are
        /// collected first and removed afterwards, because removing rows while enumerating Rows
        /// throws InvalidOperationException. Field&lt;Guid&gt; throws if PK_Person holds DBNull.
        /// </summary>
        public void SearchLieferantenByNumber(String xmlNumbers, String searchType, String pageKey, System.Collections.Generic.List<Guid> personRemove)
        {
            var dalSuche = getDataAccessObject("KonCheckLieferantenSuche");
            DataTable dt = DsDaten.Tables["KonCheckLieferantenSuche"];
            if (dt != null) DsDaten.Tables.Remove(dt);
            DataTable dtEffectiveData = dalSuche.GetDatenSuche(xmlNumbers, searchType, pageKey);

            // Entferne getarnte Lieferanten
            if (personRemove != null && personRemove.Count > 0)
            {
                System.Collections.Generic.List<DataRow> rowsToRemove = new System.Collections.Generic.List<DataRow>();
                foreach (DataRow row in dtEffectiveData.Rows)
                {
                    if (personRemove.Contains(row.Field<Guid>("PK_Person")))
                        rowsToRemove.Add(row);
                }

                for (int i = 0; i < rowsToRemove.Count; i++)
                {
                    dtEffectiveData.Rows.Remove(rowsToRemove[i]);
                }
            }
            DsDaten.Merge(dtEffectiveData);

        }
        
        /// <summary>
        /// Loads this table into the shared static DsMeta, so the cleared and reloaded rows are
        /// visible to every instance of this class.
        /// </summary>
        public void GetMeldeServicesKundeZuLieferant(String fk_person, String fk_lieferant)
        {
            if (DsMeta.Tables.Contains("KoncheckZuLieferant")) DsMeta.Tables["KoncheckZuLieferant"].Clear();

            var dalMSKZL = getDataAccessObject("KoncheckZuLieferant");
            DsMeta.Merge(dalMSKZL.GetDaten(fk_person,fk_lieferant));
        }

        /// <summary>
        /// Builds a new DataSet of lookups for the extended search and assigns it to DsDaten. This
        /// discards every table DsDaten held before. Certificate statuses are loaded only for the
        /// first service row. The check key comes from the first service row, else from the first
        /// cost-centre row, else stays null. It is then passed with "1" to the work-products query.
        /// </summary>
        public void GetFilterDatenExtendedSearch(string pk_koncheckZuPerson)
        {
            var dsLookups = new DataSet();

            DataTable dtKontrollvertragsStatus = GetHilfsDaten("KontrollvertragsStatus", StDeletedRow.Show);
            // The added Checked column has no default, so it starts as DBNull on every row.
            dtKontrollvertragsStatus.Columns.Add(new DataColumn("Checked", typeof(bool)));
            dsLookups.Tables.Add(dtKontrollvertragsStatus);

            var dalKDL = getDataAccessObject("KdlZuKoncheckZuPerson");
            var dtKDL = dalKDL.GetDaten(pk_koncheckZuPerson);
            dsLookups.Tables.Add(dtKDL);

            if (dtKDL.Rows.Count > 0)
                dsLookups.Tables.Add(GetZertStatusZuKDL(StringFromColumn(dtKDL.Rows[0], "PK_KonZertDienstleistung")));

            var dalKST = getDataAccessObject("KstZuKoncheckZuPerson");
            dsLookups.Tables.Add(dalKST.GetDaten(pk_koncheckZuPerson));

            dsLookups.Tables.Add(GetKonZertSaison("Saison"));

            String strKoncheck = null;
            if (dsLookups.Tables["KdlZuKoncheckZuPerson"].Rows.Count > 0)
                strKoncheck = StringFromColumn(dsLookups.Tables["KdlZuKoncheckZuPerson"].Rows[0], "FK_Koncheck");
            else if (dsLookups.Tables["KstZuKoncheckZuPerson"].Rows.Count > 0)
                strKoncheck = StringFromColumn(dsLookups.Tables["KstZuKoncheckZuPerson"].Rows[0],
                                               "FK_Koncheck");

            var dalWorkProdukte = getDataAccessObject("KonCheckWorkProdukte");
            DataTable dtWorkProdukte = dalWorkProdukte.GetDaten(strKoncheck, "1");
            dsLookups.Tables.Add(dtWorkProdukte);

            DsDaten = dsLookups;
        }

        /// <summary>
        /// Loads the certificate statuses for one service under the name ZertStatZuKdl and adds an
        /// untyped-default Checked column. The table is returned to the caller, not added to
        /// DsDaten.
        /// </summary>
        public DataTable GetZertStatusZuKDL(String pk_kdl)
        {
            var dalZert = getDataAccessObject("KonZertDienstleistungZuFK_ST");
            DataTable dt = dalZert.GetDaten(pk_kdl, "ZertStatus");
            dt.TableName = "ZertStatZuKdl";
            dt.Columns.Add(new DataColumn("Checked", typeof(bool)));
            return dt;
        }

        /// <summary>
        /// Runs the same paged search twice. The first run passes three extra "1" values and stores
        /// the result as KonCheckZuPersonZuLieferantKDLMaster. The second run omits them and stores
        /// under the default name. An empty Guid and DateTime.MinValue become null, meaning not
        /// set. Dates are formatted with ToShortDateString in the current culture. active is sent
        /// as "1" or "0".
        /// </summary>
        public void GetLieferantenZuKonCheckKDL(string pkPerson, Guid fkKoncheck, string nameNr, string town, string since, bool active, DateTime dtZertRegIssueDateFrom, DateTime dtZertRegIssueDateTo, DateTime dtZertWebIssueDateFrom, DateTime dtZertWebIssueDateTo)
        {
            FillDaten("KonCheckZuPersonZuLieferantKDL", new String[] { pkPerson,
                                                                        fkKoncheck.Equals(Guid.Empty) ? null : fkKoncheck.ToString(),
                                                                        nameNr,
                                                                        town,
                                                                        since,
                                                                        active ? "1" : "0",
                                                                        dtZertRegIssueDateFrom == DateTime.MinValue ? null : dtZertRegIssueDateFrom.ToShortDateString(), 
                                                                        dtZertRegIssueDateTo == DateTime.MinValue ? null : dtZertRegIssueDateTo.ToShortDateString(),
                                                                        dtZertWebIssueDateFrom == DateTime.MinValue ? null : dtZertWebIssueDateFrom.ToShortDateString(),
                                                                        dtZertWebIssueDateTo == DateTime.MinValue ? null : dtZertWebIssueDateTo.ToShortDateString(),
                                                                        "1","1","1"//filtering is already done before effectively migrating
															          }, 
                      BusinessLayerBase.BusinessBaseObject.SearchMethod.Paing, "KonCheckZuPersonZuLieferantKDLMaster");

            // This reference is taken before the second FillDaten, which writes a different table,
            // so it stays on the master result.
            var dtLieferanten = DsDaten.Tables["KonCheckZuPersonZuLieferantKDLMaster"];
            FillDaten("KonCheckZuPersonZuLieferantKDL", new String[] { pkPerson,
                                                                        fkKoncheck.Equals(Guid.Empty) ? null : fkKoncheck.ToString(),
                                                                        nameNr,
                                                                        town,
                                                                        since,
                                                                        active ? "1" : "0",
                                                                        dtZertRegIssueDateFrom == DateTime.MinValue ? null : dtZertRegIssueDateFrom.ToShortDateString(), 
                                                                        dtZertRegIssueDateTo == DateTime.MinValue ? null : dtZertRegIssueDateTo.ToShortDateString(),
                                                                        dtZertWebIssueDateFrom == DateTime.MinValue ? null : dtZertWebIssueDateFrom.ToShortDateString(),
                                                                        dtZertWebIssueDateTo == DateTime.MinValue ? null : dtZertWebIssueDateTo.ToShortDateString()
															          }, 
                      BusinessLayerBase.BusinessBaseObject.SearchMethod.Paing);

            var dtSubLieferantenKDL = DsDaten.Tables["KonCheckZuPersonZuLieferantKDL"];

            string filter =
                         string.Empty;

			// The condition is false only when RegFrom is unset and RegTo, WebFrom and WebTo are
			// all set; in that case the filter stays empty and every master row is shown.
			// Otherwise the master view is limited to the distinct FK_Person values of the second
			// result. Example: persons A, B, A give "IN ( 'A', 'B')". No rows give "IN ( '')",
			// which matches nothing.
			if ((dtZertRegIssueDateFrom != DateTime.MinValue) || (dtZertRegIssueDateTo == DateTime.MinValue) ||
				(dtZertWebIssueDateFrom == DateTime.MinValue) || (dtZertWebIssueDateTo == DateTime.MinValue))
			{
				var personIds = new System.Collections.Generic.List<Guid>();
				DataRow[] rows = dtSubLieferantenKDL.Select();
				for (int index = 0; index < rows.Length; index++)
				{
					Guid fkPerson = rows[index].Field<Guid>("FK_Person");
					if (!personIds.Contains(fkPerson))
						personIds.Add(fkPerson);
				}
				// Convert turns the Guid column into a string so that it can be compared with the
				// quoted Guid strings in the IN list.
				filter = string.Format("Convert(FK_Person,'System.String') IN ( '{0}')", string.Join("', '", personIds));
			}
			dtLieferanten.DefaultView.RowFilter = filter;

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Sends the key list as a single string, together with the user as a Guid, to a stored
        /// procedure. DsDaten is not changed, so callers must reload to see the result.
        /// </summary>
        public void RemoveLieferantenZuKoncheckKDL(string allPK_KoncheckZuPersonZuLieferant)
        {
            ProzedurParameterCollection paras = new ProzedurParameterCollection();
            paras.Add("@AllPK_KoncheckZuPersonZuLieferant", allPK_KoncheckZuPersonZuLieferant);
            paras.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_KonCheckZuPersonZuLieferantKDLRemove@Upd", paras);
        }

        /// <summary>
        /// Loads the web certificate history and the older service statuses for a supplier, check
        /// and season. The older statuses replace the previous MeldeServiceZertifizierung table.
        /// The history table is cleared and merged again. The season lookup is fetched into the
        /// shared DsMeta only once. Finally a service combo table is built from the loaded
        /// statuses.
        /// </summary>
        public void GetZertififizierungsDetails(string fk_lieferant, string fk_koncheck, string fk_saison, string datumHist, Boolean checkDelayOnWeb)
        {
            IDataAccessObject dal = null;
            String[] paras = null;

            dal = getDataAccessObject("MeldeServiceZertifizierung");
            paras = new String[] { fk_lieferant, fk_koncheck, fk_saison, datumHist, Convert.ToString(checkDelayOnWeb) };
            var dalZertWebIssueDateHist = getDataAccessObject("ZertifizierungHistWeb");
            var dtZertWebIssueDateHist = dalZertWebIssueDateHist.GetDaten(fk_lieferant, fk_saison, fk_koncheck, Convert.ToString(checkDelayOnWeb));
            //isMatch web
            //existing rule
            if (dtZertWebIssueDateHist.Rows.Count > 0 && ((DateTime)dtZertWebIssueDateHist.Rows[0][0]).ToString() == datumHist)
                datumHist = null;

            DataTable dt = DsDaten.Tables["MeldeServiceZertifizierung"];
            if (dt != null) DsDaten.Tables.Remove(dt);

            //old service statuses
            DsDaten.Merge(dal.GetDaten(paras));
            //Web service statuses
            if (DsDaten.Tables.Contains("ZertifizierungHistWeb")) DsDaten.Tables["ZertifizierungHistWeb"].Clear();
            DsDaten.Merge(dtZertWebIssueDateHist);
            dtZertWebIssueDateHist.DefaultView.Sort = "TimeStampValue desc";
            // The DsMeta indexer returns null for a missing table, so this check loads the seasons
            // only on first use.
            if (DsMeta.Tables["MeldeServiceKonzertSaison"]==null)
            {
                var dalSaison = getDataAccessObject("MeldeServiceKonzertSaison");
                DsMeta.Merge(dalSaison.GetDaten());
            }

            //add all services for filter
            var dtServicesCmb = new System.Data.DataTable("hilServicesCmb");
            dtServicesCmb.AddColumn("PK_KonZertDienstleisung", typeof(Guid));
            dtServicesCmb.AddColumn("Bezeichnung", typeof(String));
            // ToTable(true, …) returns distinct key and name pairs of the rows visible through the
            // default view, so each service appears once in the combo. Example: 5 status rows over
            // 2 services give 2 combo rows.
            foreach (DataRow row in DsDaten.Tables["MeldeServiceZertifizierung"].DefaultView.ToTable(true, "FK_KonZertDienstleistung", "KonZertDienstleistungName").Rows)
            {
                DataRow newRow = dtServicesCmb.NewRow();
                newRow["PK_KonZertDienstleisung"] = row["FK_KonZertDienstleistung"];
                newRow["Bezeichnung"] = row["KonZertDienstleistungName"];
                dtServicesCmb.Rows.Add(newRow);
            }
            addDsTable(dtServicesCmb);

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Loads the legend rows for the same supplier, check and season, then merges the meta
        /// tables.
        /// </summary>
        public void GetZertififizierungsDetailsLegende(string fk_lieferant, string fk_koncheck, string fk_saison)
        {
            addDsTable("MeldeServiceZertLegende", new string[] { fk_lieferant, fk_koncheck, fk_saison });
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Delegates with pageKey and vorsaison null, lieferantenManagement false and fkKDL null.
        /// </summary>
        public void GetZertifikate(string fk_person)
        {
            GetZertifikate(fk_person, null, null);
        }

        public void GetZertifikate(string fk_person, String pageKey, String vorsaison, Boolean lieferantenManagement = false, String fkKDL = null)
        {
	        // lieferantenManagement becomes "True" or "False" through the invariant culture, so
	        // the string does not depend on the user's locale.
	        addDsTable("ZertifizierungDruckMeldeService", new String[]{ fk_person, pageKey, vorsaison, lieferantenManagement.ToString(System.Globalization.CultureInfo.InvariantCulture), fkKDL});
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Fetches certificates through the procedure adapter and adds the result to DsDaten. The
        /// service keys are joined with "|", so two Guids g1 and g2 become "g1|g2". A null list
        /// gives null and an empty list gives "".
        /// </summary>
        public void GetPaZertifikate(Guid pkPerson, System.Collections.Generic.List<Guid> KDLs, Guid pkCertMonitor, string certificateType, bool isWidget = false, bool dontValidateFiles = false)
        {
            var pa = getProzedurAdapter(ProzedurAdapterModul.Zertifizierung, ProzedurAdapterKategorie.Zertifikat, ProzedurAdapterAuspraegung.Standard);
            String paraKDLs = KDLs != null ? String.Join("|", KDLs) : null;
            var dtZertifikatPa = pa.GetDaten(pkPerson.ToSelParamStr(), certificateType, paraKDLs, pkCertMonitor.ToSelParamStr(), isWidget.ToString(), dontValidateFiles.ToString());
            dtZertifikatPa = addDsTable(dtZertifikatPa);
        }

        /// <summary>
        /// Returns true as soon as DsDaten already holds certificate rows. Otherwise it queries Web
        /// certificates with no service filter and the empty monitor key, and returns false only if
        /// that query returns no rows. The ZertifizierungDruckPA table must exist in DsDaten, or
        /// reading its Rows throws NullReferenceException.
        /// </summary>
        public bool CheckShowCertificatesInWeb(Guid PK_Person)
        {
            Boolean showCert = true;

            if (DsDaten.Tables["ZertifizierungDruckPA"].Rows.Count == 0)
            {
                var pa = getProzedurAdapter(ProzedurAdapterModul.Zertifizierung, ProzedurAdapterKategorie.Zertifikat, ProzedurAdapterAuspraegung.Standard);
                string selKDL = null;
                string certificateType = "Web";
                bool isWidget = false;
                Guid pkCertMonitor = Guid.Empty;
                DataTable dtZertifikatPa = pa.GetDaten(PK_Person.ToSelParamStr(), certificateType, selKDL, pkCertMonitor.ToSelParamStr(), isWidget.ToString());
                if (dtZertifikatPa.Rows.Count == 0)
                    showCert = false;
            }

            return showCert;
        }

        #region Export

        /// <summary>
        /// Uses the same on-demand rule as GetLiefernatenZuKonCheck: it fetches only when no
        /// current export row has the key, the key is not the empty Guid, and the table is empty or
        /// its first row is not deleted. The fetch also passes fk_koncheck. The view is then
        /// filtered to the record.
        /// </summary>
        public void GetExportZuKonCheck(string fk_KonCheckZuPerson, string fk_koncheck)
        {
            DataTable dt = DsDaten.Tables["KonCheckZuPersonZuExport"];

            var position = dt.Select("FK_KonCheckZuPerson = '" + fk_KonCheckZuPerson + "'");
            if (position.Length == 0 && fk_KonCheckZuPerson != Guid.Empty.ToString() &&
                (dt.Rows.Count > 0 && dt.Rows[0].RowState != DataRowState.Deleted || dt.Rows.Count == 0))
            {
                var dalExport = getDataAccessObject("KonCheckZuPersonZuExport");
                var dtEffectiveData = dalExport.GetDaten(fk_KonCheckZuPerson, fk_koncheck);

                DsDaten.Merge(dtEffectiveData);
            }

            string filter = "FK_KonCheckZuPerson = '" + fk_KonCheckZuPerson + "'";
            DsDaten.Tables["KonCheckZuPersonZuExport"].DefaultView.RowFilter = filter;
        }

        #endregion

        #region Reports

        /// <summary>
        /// Same on-demand load and view filter as the export variant, applied to the report links.
        /// </summary>
        public void GetReportsZuKonCheck(string fk_koncheckZuPerson, string fk_koncheck)
        {
            DataTable dt = DsDaten.Tables["KonCheckZuPersonZuReport"];

            var position = dt.Select("FK_KonCheckZuPerson = '" + fk_koncheckZuPerson + "'");
            if (position.Length == 0 && fk_koncheckZuPerson != Guid.Empty.ToString() &&
                (dt.Rows.Count > 0 && dt.Rows[0].RowState != DataRowState.Deleted || dt.Rows.Count == 0))
            {
                var dalExport = getDataAccessObject("KonCheckZuPersonZuReport");
                var dtEffectiveData = dalExport.GetDaten(fk_koncheckZuPerson, fk_koncheck);

                DsDaten.Merge(dtEffectiveData);
            }

            string filter = "FK_KonCheckZuPerson = '" + fk_koncheckZuPerson + "'";
            DsDaten.Tables["KonCheckZuPersonZuReport"].DefaultView.RowFilter = filter;
        }

        #endregion

        /// <summary>
        /// Delegates with fk_status null.
        /// </summary>
        public Guid NewRowDetail(string fk_koncheckzuperson, string fk_lieferant, String nr1, string nr2, String name, string plz,
                               string ort, String strasse, String land, Boolean status)
        {
            return NewRowDetail(fk_koncheckzuperson, fk_lieferant, nr1, nr2, name, plz, ort, strasse, land, status, null);
        }

        /// <summary>
        /// Creates a supplier link row with a new Guid in the first column and returns that Guid.
        /// DatumVon is set to today as a short date string in the current culture. An inactive link
        /// also gets DatumBis set to today. The table name differs in case from the loaded
        /// KonCheckZuPersonZuLieferant; DataSet lookup ignores case when only one table matches.
        /// </summary>
        public Guid NewRowDetail(string fk_koncheckzuperson, string fk_lieferant, String nr1, string nr2, String name, string plz,
                               string ort, String strasse, String land, Boolean status, String fk_status)
        {
            DataRow row = newRow(DsDaten.Tables["KoncheckZuPersonZuLieferant"]);
            Guid newGuid = Guid.NewGuid();

            row[0] = newGuid;
            row["FK_KonCheckZuPerson"] = fk_koncheckzuperson;
            row["FK_Lieferant"] = fk_lieferant;
            row["Nr1"] = nr1;
            row["Nr2"] = nr2;
            row["Name"] = name;
            row["PLZ"] = plz;
            row["Ort"] = ort;
            row["Strasse"] = strasse;
            row["Land"] = land;
            row["DatumVon"] = DateTime.Now.Date.ToShortDateString();
            row["Aktiv"] = status;
            row["FK_Status"] = fk_status;
            if (!status)
                row["DatumBis"] = DateTime.Now.Date.ToShortDateString();
            return newGuid;
        }

        //anhand eines Kunden die Hauptverantwortlichkeits Daten für "Fallweise Kontrolle durch Verband" laden
        public DataTable GetLieferantHauptverantwortlichDaten(String FK_PersonLieferant)
        {
            // The result is returned directly and not added to DsDaten, so the caller owns the
            // table.
            var dalHauptverantwortlichkeiten = getDataAccessObject("KonCheckZuPersonZuLieferantHauptverantwortlichkeiten");

            return dalHauptverantwortlichkeiten.GetDaten(FK_PersonLieferant);            
        }
    }
}
