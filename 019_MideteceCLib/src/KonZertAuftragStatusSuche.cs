/*
 * Runs the certification-order status search and shapes its results for the desktop and web views.
 * GetDaten fills the search table from customer, date, order, role and user parameters; in the web
 * app it folds rows of one collective order together, then loads dependent tables keyed on the
 * first result row. GetDatenWeb builds on GetDaten: it applies advanced filters as a RowFilter on
 * the search table's DefaultView, then treeView copies the visible rows into a three-level tree
 * table. GetDatenWebWorkflowStatus fills a status table and fills placeholders in its Status text.
 * The metadata set is static and shared by every instance; the other tables live in the inherited
 * DsDaten.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using BusinessLayerBase;

using ValnoVio.eCInterfaces;
using System.Data.SqlClient;
using IDataAccessLayerBase;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// This class is for the search-list in page KonZertAuftragStatus
    /// </summary>
    public class KonZertAuftragStatusSuche : eCDataLib, IDataLib
    {
        #region UserSettingsKeyNames

        /// <summary>
        /// Settings key read by firstTab, which falls back to "tabFristenmanagement" when nothing
        /// is stored.
        /// </summary>
        private const string FirstTabKontrollStatus = "FirstTabKontrollStatus";

        #endregion // UserSettingsKeyNames

        #region Constants

        public const string DataTableName = "KonZertAuftragStatus";
        public const string DataTableNameSuche = "KonZertAuftragStatusSuche";
        public const string DataTableNameSucheTree = "KonZertAuftragStatusSucheTree";

        #endregion // Constants

        /// <summary>
        /// Static, so every instance reads and writes the same metadata set, and each GetMetaDaten
        /// call replaces it for all of them.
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
        /// Holds only the result of the last GetDatenKonZertAuftragStatus call, which clears it
        /// before merging.
        /// </summary>
        private DataSet dsKonZertAuftragStatus = new DataSet();

        /// <summary>
        /// Maps placeholders in a row's Status text to the column whose value replaces them. For
        /// example, "by {inspector}" with an empty DB_Kontrollor becomes "by -".
        /// </summary>
        private static readonly Dictionary<string, string> Replacements =
            new Dictionary<string, string>
            {
                { "{createdate}", "DB_TimeStampAnl" },
                { "{editdate}", "DB_TimeStamp" },
                { "{inspector}", "DB_Kontrollor" },
                { "{email inspector}", "DB_KontrollorEmail" },
                { "{emaillink inspector}", "DB_KontrollorEmailLink" },
                { "{inspection date}", "DB_Kontrolldatum" },
                { "{certification officer}", "DB_Zertifizierer" },
                { "{email certification officer}", "DB_ZertifiziererEmail" },
                { "{emaillink certification officer}", "DB_ZertifiziererEmailLink" }
            };

        /// <summary>
        /// Returns the last selected KonZertAuftragStatus dataset, as we always need access to this dataset from
        /// the 'birds-eye-view' in the web-app.
        /// </summary>
        public DataSet DsKonZertAuftragStatus
        {
            get { return dsKonZertAuftragStatus; }
        }


        /// <summary>
        /// Return the KonZertAuftragStatusSuche DataTable
        /// </summary>
        public DataTable DtKonZertAuftragStatusSuche
        {
            get { return DsDaten.Tables[DataTableNameSuche]; }
        }

        /// <summary>
        /// Return the KonZertAuftragStatusSucheTree DataTable created from that above
        /// </summary>
        public DataTable DtKonZertAuftragStatusSucheTree
        {
            get { return DsDaten.Tables[DataTableNameSucheTree]; }
        }

        public string firstTab
        {
            get
            {
                return LoadEinstellung(FirstTabKontrollStatus, "tabFristenmanagement");
            }
        }

        public KonZertAuftragStatusSuche()
        {
        }

        public KonZertAuftragStatusSuche(DataSet daten)
            : this()
        {
            Daten = daten;
        }

        /// <summary>
        /// MetaDaten for some Lookup-tables/Controls
        /// </summary>
        public override void GetMetaDaten()
        {
            // The new set is assigned to DsMeta and filled through the local reference, so the
            // tables added below belong to the set just assigned.
            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(GetHilfsDatenLeer("Systemfilekategorien", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDatenLeer("Kontrollergebnis"      , StDeletedRow.Show));
            dsMeta.Tables.Add(GetKonZertSaison(new[] { "AllSeasons" }, true));
        }

        #region IDataLib Member

        void IDataLib.GetDaten(string[] param)
        {

        }

        #endregion

        /// <summary>
        /// Get Data-table for the direct search (only one line per certification object)
        /// </summary>
        public void GetDaten(Guid fkKunde, DateTime datumVon, DateTime? datumBis, Guid fkKza, Guid fkZertAuftrag, bool geloescht)
        {
            // manager is default for CA; but if you have no role "CA manager" but the setting set to true, you won't see any that
            // you aren't allowed to change
            // see INC8002-1325
            bool showManagerDashBoard = LoadEinstellung("Fristenmanagement.Meldungsempfaenger", false);
            // Stays null unless an upper date is given, so both null and DateTime.MinValue mean
            // the search has no end date.
            string dato2 = null;

            if (datumBis != null && datumBis != DateTime.MinValue)
            {
                DateTime d = datumBis.Value;
                // Formatted with the current culture's short date pattern, as is datumVon below.
                dato2 = d.ToShortDateString();
            }

            Guid roleAdmin = new Guid("89AFCBE6-A2A8-44FC-A430-4645CCB37050");
            // Any non-deleted row for the roleAdmin role overrides the loaded setting, so these
            // users never get the manager dashboard flag.
            DataRow[] results = BusinessLayerBase.BusinessBaseObject.Ticket.User.Rollen.Select(string.Format("FK_Rolle = '{0}' and Del = 0", roleAdmin));
            if (results.Length > 0)
                showManagerDashBoard = false;

            // The parent user's key wins when one is set; otherwise the ticket user's own PK_User
            // string is parsed into a Guid.
            Guid userPK = (BusinessLayerBase.BusinessBaseObject.Ticket.User.UserConformationParent.PkUser == null) ? new Guid(BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_User) : BusinessLayerBase.BusinessBaseObject.Ticket.User.UserConformationParent.PkUser.Value;

            // The order of this array is the parameter order of the search. MinValue dates and an
            // empty fkZertAuftrag become null, fkKza is always passed as text, the deleted flag is
            // "1" or "0", and the bool becomes "True" or "False".
            DataTable dt = addDsTable(
                DataTableNameSuche
                , new[]{
                    fkKunde.ToString()
                    , datumVon == DateTime.MinValue ? null : datumVon.ToShortDateString()
                    , dato2
                    , fkKza.ToString()
                    , (fkZertAuftrag == Guid.Empty) ? null : fkZertAuftrag.ToString()
                    , geloescht ? "1" : "0"
                    , showManagerDashBoard.ToString()
                    , userPK.ToString()
                });

            // combine (like group) multiple rows with the same pk_konzertsammelauftrag
            // since the query now delivers also the workflow-schritt, the PK_KonzertAuftrag
            // and maybe may other fields that are different between multiple workflow lines
            // of a certain pk_konzertsammelauftrag
            if(ApplicationSettings.IsWebApp) mergeTableRows(dt);
            
            //ProbenZuWorkFlow
            Guid pkKonZertSammelauftrag = Guid.Empty;
            // Dependent tables follow the first row only. With no results Guid.Empty is used. The
            // web merge has already committed its deletions, so this row is a surviving one.
            if (DsDaten.Tables[DataTableNameSuche].Rows.Count > 0)
            {
                pkKonZertSammelauftrag = (Guid)DsDaten.Tables[DataTableNameSuche].Rows[0]["PK_KonZertSammelauftrag"];
            }

            // The samples and the offline log load only when their tables are absent, so a
            // repeated search on the same DsDaten keeps the first load. The deletion history and
            // journal below are requested every time.
            if (!DsDaten.Tables.Contains("ProbenZuWorkFlow"))
                GetProbenZuWorkFlow(Guid.Empty, pkKonZertSammelauftrag);

            if (!DsDaten.Tables.Contains("OfflineLog"))
                GetOfflienLogZuWorkFlow(pkKonZertSammelauftrag);

            GetDatenKonzertSammelauftragDelHistory(pkKonZertSammelauftrag);
            GetDatenKontrolleRechnungJournal(pkKonZertSammelauftrag);
        }

        public void GetDashboardSettings()
        {
            // Loaded once per DsDaten; later calls reuse the existing table.
            if (!DsDaten.Tables.Contains("WorkflowschrittDashboardSettings"))
                addDsTable(
                    "WorkflowschrittDashboardSettings"
                    );   // Alle Dashboardeinstellungen für die Rollen des Users
        }

        /// <summary>
        /// combine (like group) multiple rows with the same pk_konzertsammelauftrag
        /// </summary>
        /// <param name="dt"></param>
        private void mergeTableRows(DataTable dt)
        {
            // Only consecutive rows with the same key are merged, so the rows must arrive grouped
            // by pk_konzertsammelauftrag. Keys are compared as formatted strings.
            object pkSammelAuftrag = null;
            string kontrollArt = "";
            string dienstleistung = "";
            string bezeichnungWeb = "";
            string nichtKontrolliert = "";
            string singleKontrollArt = "";

            int mergedrowIndex = 0;
            bool mergedrow = false;

            // Both columns are added unconditionally, so the table must not already have them.
            DataColumn notAuditedImageColumn = new DataColumn("NotAuditedImage", typeof(string));
            dt.Columns.Add(notAuditedImageColumn);

            DataColumn singeKontrollArtColumn = new DataColumn("SingleKontrollArt", typeof(string));
            dt.Columns.Add(singeKontrollArtColumn);

            foreach (DataRow dr in dt.Rows)
            {
                // A new key starts a group. Its first row is kept, and the texts of the following
                // rows are appended to it with "<br />".
                if (string.Format("{0}", pkSammelAuftrag) != string.Format("{0}", dr["pk_konzertsammelauftrag"]))
                {
                    // Writes the collected texts of the finished group into its first row. This
                    // happens only when at least one row was merged into it.
                    if (mergedrow)
                    {
                        // Set the value of the merged column 
                        dt.Rows[mergedrowIndex]["KontrollArt"] = kontrollArt;
                        dt.Rows[mergedrowIndex]["Dienstleistung"] = dienstleistung;
                        dt.Rows[mergedrowIndex]["BezeichnungWeb"] = bezeichnungWeb;
                        dt.Rows[mergedrowIndex]["NotAuditedImage"] = nichtKontrolliert;
                        dt.Rows[mergedrowIndex]["SingleKontrollArt"] = singleKontrollArt;
                    }
                    kontrollArt = string.Format("{0}", dr["KontrollArt"]);
                    singleKontrollArt = string.Format("{0}", dr["KontrollArt"]); ;
                    dienstleistung = string.Format("{0}", dr["Dienstleistung"]);
                    bezeichnungWeb = string.Format("{0}", dr["BezeichnungWeb"]);
                    nichtKontrolliert = GetImageNotInspected(string.Format("{0}", dr["NichtKontrolliert"]));
                    pkSammelAuftrag = dr["pk_konzertsammelauftrag"];

                    // Now mergedrow is one of these
                    mergedrowIndex = dt.Rows.IndexOf(dr);
                    // Written at once, so single-row groups also get SingleKontrollArt.
                    // NotAuditedImage is written only when rows were merged.
                    dt.Rows[mergedrowIndex]["SingleKontrollArt"] = singleKontrollArt;
                    mergedrow = false;
                }
                else
                {
                    // The current row is to be merged with the last one
                    mergedrow = true;

                    // Example: three rows of one key with KontrollArt X, Y, X give "X<br />Y<br
                    // />X" here, but SingleKontrollArt "X<br />Y", because a value already
                    // contained in its text is skipped.
                    kontrollArt = kontrollArt + "<br />" + string.Format("{0}", dr["KontrollArt"]);
                    dienstleistung = dienstleistung + "<br />" + string.Format("{0}", dr["Dienstleistung"]);
                    bezeichnungWeb = bezeichnungWeb + "<br />" + string.Format("{0}", dr["BezeichnungWeb"]);
                    nichtKontrolliert = nichtKontrolliert + "<br />" + GetImageNotInspected(string.Format("{0}", dr["NichtKontrolliert"]));
                    if(!singleKontrollArt.Contains(string.Format("{0}", dr["KontrollArt"])))
                        singleKontrollArt = singleKontrollArt + "<br />" + string.Format("{0}", dr["KontrollArt"]);

                    // The merged row is deleted from the table; its content now lives only in the
                    // group's first row.
                    dr.Delete();
                }
            }
            // Edit the last row also
            if (mergedrow)
            {
                dt.Rows[mergedrowIndex]["KontrollArt"] = kontrollArt;
                dt.Rows[mergedrowIndex]["Dienstleistung"] = dienstleistung;
                dt.Rows[mergedrowIndex]["BezeichnungWeb"] = bezeichnungWeb;
                dt.Rows[mergedrowIndex]["NotAuditedImage"] = nichtKontrolliert;
                dt.Rows[mergedrowIndex]["SingleKontrollArt"] = singleKontrollArt;
            }
            // Commits the deletions, so the removed rows leave the table and later code sees only
            // the merged rows.
            dt.AcceptChanges();
        }

        // display images here because they are displayed as text using eclib, whereas in web (to display a header)
        // using onmouseover is to much effort
        private string GetImageNotInspected(string value)
        {
            // "0" yields the not-inspected icon as HTML; any other value, including an empty one,
            // yields a blank span. Callers join these strings with "<br />".
            if (value == "0")
                return "<img src=\"images/webImages/Not_Inspected_12.png\" />";
            else
                return "<span>&nbsp;</span>";
        }
        /// <summary>
        /// Fill dataview for the deletion history of a KonzertSammelauftrag
        /// </summary>
        /// <param name="PK_Kza">Primary key of the KonzertSammelauftrag</param>
        public void GetDatenKonzertSammelauftragDelHistory(Guid PK_Kza)
        {
            const string forKza = "FK_KonZertSammelauftrag = '{0}'";
            string forKzaKza = string.Format(forKza, PK_Kza);

            //try to fill only this record for performance
            if (!DsDaten.Tables.Contains("KonzertSammelauftragDelHistory") ||
                DsDaten.Tables["KonzertSammelauftragDelHistory"].Select(forKzaKza).Length == 0)
            {
                IDataAccessObject dao = getDataAccessObject("KonzertSammelauftragDelHistory");
                DsDaten.Merge(dao.GetDaten(new[] { PK_Kza.ToString() }));
            }

            // The view filter hides the cached rows of other keys, whether or not a fetch
            // happened.
            DsDaten.Tables["KonzertSammelauftragDelHistory"].DefaultView.RowFilter = forKzaKza;
        }

        /// <summary>
        /// Get Data-table for list of certification objects for the web-application
        /// </summary>
        public void GetDatenWeb(Guid fkKunde, DateTime datumVon, DateTime datumBis, Guid fkKza, Guid fkZertAuftrag, Dictionary<string, object> advFilter)
        {
            // With advanced filters the date range is dropped. GetDaten turns both MinValue dates
            // into null, and the date filters below take over.
            if (advFilter.Count > 0) datumVon = datumBis = DateTime.MinValue;

            // The web search never includes deleted entries.
            GetDaten(fkKunde, datumVon, datumBis, fkKza, fkZertAuftrag, false);

            if (advFilter.Count > 0)
            {
                // The "initial" value must be a bool, or the cast throws. Only then is the filter
                // metadata built from the current search results.
                if (advFilter.ContainsKey("initial") && (bool)advFilter["initial"])
                {
                    flagMetadataBySearchResultTable(DsDaten.Tables[DataTableNameSuche], "FK_ZeErgebniss", "hilKontrollergebnis");
                    buildFlaggedMetadataFromSearchResultTable(DsDaten.Tables[DataTableNameSuche], "FK_PersonKontrollor", "KontrollorName");
                    buildFlaggedMetadataFromSearchResultTable(DsDaten.Tables[DataTableNameSuche], "fk_wfschritt", "Workflowschritt");
                    buildFlaggedMetadataFromSearchResultTable(DsDaten.Tables[DataTableNameSuche], "Saison", "Saison");
                }

                // "1=1" lets every condition be added with a leading " and ". Only free-text
                // values are escaped by doubling quotes, and for the customer's LIKE also by
                // bracketing [, * and %; the other values are put into the expression as given.
                string filter = "1=1";

                if (advFilter.ContainsKey("InspectionNumber")) filter += string.Format(" and InspectionNumber = '{0}'", escapeFilterValue(advFilter["InspectionNumber"]));
                // Date and key values go into the expression between quotes exactly as supplied,
                // so their text must already suit the DataView expression syntax.
                if (advFilter.ContainsKey("DatumkontrolleVon")) filter += string.Format(" and Datumkontrolle >= '{0}'", advFilter["DatumkontrolleVon"]);
                if (advFilter.ContainsKey("DatumkontrolleBis")) filter += string.Format(" and Datumkontrolle < '{0}'", advFilter["DatumkontrolleBis"]);
                if (advFilter.ContainsKey("fk_wfschritt")) filter += string.Format(" and fk_wfschritt = '{0}'", advFilter["fk_wfschritt"]);
                if (advFilter.ContainsKey("FK_PersonKontrollor")) filter += string.Format(" and FK_PersonKontrollor = '{0}'", advFilter["FK_PersonKontrollor"]);
                if (advFilter.ContainsKey("Kunde")) filter += string.Format(" and ( Kunde like '%{0}%' or KundeNr1 = '{1}')", escapeFilterValue(advFilter["Kunde"]).Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]"), escapeFilterValue(advFilter["Kunde"]));
                if (advFilter.ContainsKey("PlanDatumVon")) filter += string.Format(" and PlanDatum >= '{0}'", advFilter["PlanDatumVon"]);
                if (advFilter.ContainsKey("PlanDatumBis")) filter += string.Format(" and PlanDatum < '{0}'", advFilter["PlanDatumBis"]);
                if (advFilter.ContainsKey("FK_ZeErgebniss")) filter += string.Format(" and FK_ZeErgebniss = '{0}'", advFilter["FK_ZeErgebniss"]);
                if (advFilter.ContainsKey("Saison")) filter += string.Format(" and Saison = '{0}'", escapeFilterValue(advFilter["Saison"]));

                if (advFilter.ContainsKey("FacilityNameNr"))
                {
                    //Filter over sammelauftrag
                    IDataAccessObject dao_fac = getDataAccessObject("FacilityZuPersonZuKZAFilter");
                    // Returns the collective orders matching the facility text for this customer.
                    // Rows.Find below needs this table to have a primary key.
                    DataTable dtFF = dao_fac.GetDaten(new[] { (string)advFilter["FacilityNameNr"], fkKunde.ToString() });

                    DataTable dt = DsDaten.Tables[DataTableNameSuche];
                    // A helper column marks matching rows. Rows never marked keep DBNull, so the "
                    // and ff = 1" condition excludes them.
                    dt.Columns.Add("ff", typeof(bool));
                    // Applied first so that only rows passing the other conditions are checked
                    // against the facility result.
                    DsDaten.Tables[DataTableNameSuche].DefaultView.RowFilter = filter;
                    foreach (var drv in dt.DefaultView.Cast<DataRowView>().Where(drv => dtFF.Rows.Find(drv["PK_KonZertSammelauftrag"]) != null))
                        drv["ff"] = true;
                    // Commits the marks so they do not appear as pending changes in the table.
                    dt.AcceptChanges();

                    filter += " and ff = 1";
                }

                DsDaten.Tables[DataTableNameSuche].DefaultView.RowFilter = filter;
            }
            else
            {
                // Without advanced filters no RowFilter is set here; only the metadata is merged
                // in.
                mergeMetadatenToDsDaten();
            }
            // Built from the filtered DefaultView, so the tree contains only the rows that passed
            // the filter.
            treeView();
        }

        private static string escapeFilterValue(object value)
        {
            // Doubles single quotes so the value cannot end the quoted literal early; null becomes
            // an empty string.
            return string.Format("{0}", value).Replace("'", "''");
        }

        public void GetDatenWebWorkflowStatus(Guid fkKunde)
        {
            FillDaten(DataTableName, fkKunde, SearchMethod.Check);
            DsDaten.Merge(GetHilfsDaten("WebWorkflowStatus", StDeletedRow.Show));
            DsDaten.Merge(MetaDaten);
            // Runs after the merges, so it works on the freshly filled status rows.
            autoReplaceDashboardStatements();
        }

        private void autoReplaceDashboardStatements()
        {
            foreach (DataRow row in DsDaten.Tables[DataTableName].Rows)
            {
                // Rows without Status text are left unchanged.
                var statement = row.FieldI<string>("Status", null);
                if (statement == null) continue;

                foreach (var el in Replacements)
                    try
                    {
                        var value = "-";
                        // A missing column or DBNull gives "-"; DateTime values use the short date
                        // format, and others use ToString.
                        if (row.Table.Columns.Contains(el.Value) && row[el.Value] != System.DBNull.Value) 
                            value = row.Table.Columns[el.Value].DataType == typeof(DateTime) ? ((DateTime)row[el.Value]).ToShortDateString() : row[el.Value].ToString();
                        // Replace acts on every occurrence of the placeholder in the text.
                        statement = statement.Replace(el.Key, value);
                    }
                    catch (Exception)
                    {
                    }

                // Written back even when nothing changed. A placeholder whose replacement threw
                // stays in the text, and the loop continues with the others.
                row["Status"] = statement;
            }

        }

        public void GetProbenZuWorkFlow(Guid pkPerson, Guid pkKonZertSammelauftrag)
        {
            // Arguments go in positional order: person key, two nulls, then the collective order
            // key. The third argument is true only outside the web app.
            addDsTable("Probe", "ProbenZuWorkFlow", !ApplicationSettings.IsWebApp, new[] { pkPerson.ToString(), null, null, pkKonZertSammelauftrag.ToString() });
        }

        public void GetOfflienLogZuWorkFlow(Guid pkKonZertSammelauftrag)
        {
            IDataAccessObject dataAccessObject = getDataAccessObject("OfflineLog");

            // Clearing first keeps only the log of the requested order in the table instead of
            // merging it into an earlier load.
            if (DsDaten.Tables.Contains("OfflineLog"))
                DsDaten.Tables["OfflineLog"].Clear();

            DsDaten.Merge(dataAccessObject.GetDaten(new[] { pkKonZertSammelauftrag.ToString() }, "OfflineLog"));
        }

        private void treeView()
        {
            DataTable dtSuche = DsDaten.Tables[DataTableNameSuche];
            Dictionary<string, string> saisons = new Dictionary<string, string>();
            Dictionary<string, string> campaigns = new Dictionary<string, string>();
            // Clone copies the schema and constraints but no rows.
            DataTable dtSucheTree = dtSuche.Clone();

            dtSucheTree.Columns.Add("Ebene", typeof(int));
            // Copied data rows carry no values for the two added columns, so they get these
            // defaults: level 2, plus the placeholder image.
            dtSucheTree.Columns["Ebene"].DefaultValue = 2;
            dtSucheTree.Columns.Add("NichtKontrolliertWeb", typeof(string));
            dtSucheTree.Columns["NichtKontrolliertWeb"].DefaultValue = "images/null.gif";
            dtSucheTree.TableName = DataTableNameSucheTree;

            int reihung = 0;

            // Walks the filtered view in view order. A season or collective order seen earlier
            // gets no second header, so rows are only grouped well when the view is ordered that
            // way.
            foreach (DataRowView dv in dtSuche.DefaultView)
            {
                DataRow dr = dv.Row;
                // Saisons
                string saison = StringFromColumn(dr, "Saison");
                // Kza
                string pkKza = StringFromColumn(dr, "PK_KonZertSammelAuftrag");

                // Example: view rows (S1,K1), (S1,K1), (S1,K2) give S1 header Reihung 0, K1 header
                // 1, rows 2 and 3, K2 header 4, and row 5.
                if (!saisons.ContainsKey(saison))
                {
                    saisons.Add(saison, saison);
                    DataRow newRow = dtSucheTree.NewRow();
                    // A fresh key gives each synthetic header row a distinct PK_KonZertAuftrag,
                    // since cloned key constraints would reject duplicates.
                    newRow["PK_KonZertAuftrag"] = Guid.NewGuid();
                    newRow["PK_KonZertSammelAuftrag"] = Guid.Empty;
                    newRow["Saison"] = saison;
                    newRow["Reihung"] = reihung++;
                    newRow["Ebene"] = 0;
                    dtSucheTree.Rows.Add(newRow);
                }

                if (!campaigns.ContainsKey(pkKza))
                {
                    campaigns.Add(pkKza, pkKza);
                    DataRow newRow = dtSucheTree.NewRow();
                    newRow["PK_KonZertAuftrag"] = Guid.NewGuid();
                    // Throws if the source row has no collective order key, because the empty
                    // string is not a valid Guid.
                    newRow["PK_KonZertSammelAuftrag"] = new Guid(pkKza);
                    newRow["FK_WfInstanz"] = dr["FK_WfInstanz"];
                    newRow["Saison"] = saison;
                    newRow["Reihung"] = reihung++;
                    newRow["Ebene"] = 1;
                    dtSucheTree.Rows.Add(newRow);
                }

                // Also changes Reihung in the search table itself, not only in the copy.
                dr["Reihung"] = reihung++;
                dtSucheTree.Rows.Add(dr.ItemArray);
            }

            // Only rows with NichtKontrolliert "-1" get the red bullet; header rows keep the
            // default image.
            foreach (DataRow dr in dtSucheTree.Rows)
                if (StringFromColumn(dr, "NichtKontrolliert") == "-1")
                    dr["NichtKontrolliertWeb"] = "images/icon/status_bullet_red_16.png";

            addDsTable(dtSucheTree);
        }

        /// <summary>
        /// Get Status-Data of one KonZert-Certification Object
        /// </summary>
        /// <param name="param">parameters for the sp</param>
        public void GetDatenKonZertAuftragStatus(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject(DataTableName);
            // Language and user are set on the data access object before the query runs.
            dao.Sprache = Sprache;
            dao.User = User;

            using (DataTable dt = dao.GetDaten(param))
            {
                // Clear then Merge keeps only the latest status. Disposing the fetched table is
                // fine, because Merge has already copied its rows.
                dsKonZertAuftragStatus.Clear();
                dsKonZertAuftragStatus.Merge(dt);
            }
        }


        /// <summary>
        /// lädt SSR Journal
        /// </summary>
        /// <param name="pk_konzertsammelauftrag"></param>
        public void GetDatenKontrolleRechnungJournal(Guid pk_konzertsammelauftrag)
        {
            addDsTable("KontrolleRechnungJournal", "KontrolleRechnungJournal", true, true, new[] { pk_konzertsammelauftrag.ToString() });

            // Limits the view to the requested order, since the table can hold rows of other
            // orders.
            DsDaten.Tables["KontrolleRechnungJournal"].DefaultView.RowFilter = "FK_KonzertSammelauftrag = '" + pk_konzertsammelauftrag + "'";
        }

        /// <summary>
        /// This method should be removed, as there are multiple editors of the
        /// KonZertAuftragStatus objectgraph
        /// </summary>
        public void Update()
        {
        }

        public void RefreshKontrollAuftragFileLinks(Guid PK_KonzertSammelauftrag)
        {
            // Runs with ForceRefresh true for the given collective order and the current user's
            // person key. The timeout argument is 5 * 60 = 300.
            ExecuteProcedurNonQuery("eCert_KontrollAuftragFileLink@Upd",
                new[]
                            {
                                                            new ProzedurParameter( "@FK_KonzertsammelAuftrag" , PK_KonzertSammelauftrag )
                                                            , new ProzedurParameter( "@ForceRefresh" , true )
                                , new ProzedurParameter( "@FK_User" , Midetec.eCLib.User.PK_Person ) // INC8001-7
                            }
                , 5 * 60   // timeout 5 minutes
                );
    }

}




}
