/*
 * A set of data-library classes that each load named tables into the shared DsDaten DataSet
 * through data access objects, keep a per-class static metadata DataSet built in GetMetaDaten, and
 * save edited rows inside a transaction in Update. MetaDatenPool is a static front end over the
 * private MDPManager. MDPManager caches one metadata DataSet per scope name in a dictionary stored
 * in Ticket. It merges that cached data into a caller's DataSet and then sets the "Nr1"/"Nr2"
 * display labels of a localized object. In KontrollAuftragWeb, GetDatenSuche must run before
 * GetNewRecord and Update, because it creates the empty KontrollAuftragWeb1 table they use.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib
{
    using System.Data;
    using ValnoVio.eCInterfaces;
    using IBusinessLayerBase.Authentication;
    using BusinessLayerBase;
    using IBusinessLayerBase;
    using IDataAccessLayerBase;


    public class KontrollAuftragWeb : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every KontrollAuftragWeb instance shares one metadata DataSet, separate from
        /// the fields of the other classes in this file.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// The override stores the base class's metadata in this class's own static field instead
        /// of a field shared across classes.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public DataSet DsHistory = new DataSet();

        public KontrollAuftragWeb()
            : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                IDataAccessObject daoResults = getDataAccessObject("KontrollAuftragWebErgebnisse");
                IDataAccessObject daoDienstleistung = getDataAccessObject("KonZertDienstleistung");

                DataTable tabResults = daoResults.GetDaten();
                tabResults.TableName = "hilResult";
                ds.Tables.Add(tabResults);

                DataTable tabSaison = GetKonZertSaison("Saison");
                // Only the first row with a negative reihung is removed; any further such rows
                // stay in the table.
                DataRow[] rfSaison = tabSaison.Select("reihung < 0");
                if (rfSaison.Length > 0)
                {
                    tabSaison.Rows.Remove(rfSaison[0]);
                }

                // Shortens each label to the part before the first slash, for example "2023/24"
                // becomes "2023", so the labels can be compared with plain year strings below.
                foreach (DataRow drSaison in tabSaison.Rows)
                {
                    string value = StringFromColumn(drSaison, "Bezeichnung");
                    if (!string.IsNullOrEmpty(value) && value.Contains("/"))
                    {
                        drSaison["Bezeichnung"] = value.Split('/')[0];
                    }
                }

                // If no season row is labelled with the current year, a row is created with a new
                // key and Reihung 1000 and inserted at position 0.
                string aktJahr = DateTime.Now.Year.ToString();
                if (tabSaison.Select(string.Format("Bezeichnung='{0}'", aktJahr)).Length == 0)
                {
                    DataRow newSaison = tabSaison.NewRow();
                    newSaison["PK_KonZertSaison"] = Guid.NewGuid();
                    newSaison["Bezeichnung"] = aktJahr;
                    newSaison["Reihung"] = 1000;
                    tabSaison.Rows.InsertAt(newSaison, 0);
                }
                // Marks the removal, the relabelling and the inserted row as accepted, so none of
                // them count as pending changes in the metadata.
                tabSaison.AcceptChanges();
                ds.Tables.Add(tabSaison);

                ds.Tables.Add(this.GetAlleKontrollArten("KontrollArten", false));
                ds.Tables.Add(daoDienstleistung.GetDatenSuche());
                ds.Tables.Add(this.GetHilfsDatenLeer("CFHKonZertStatus", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empties DsDaten, refills the KontrollAuftragWeb table from its data access object, and
        /// adds the metadata tables.
        /// </summary>
        public void GetDaten(string[] param)
        {
            IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWeb");
            DsDaten.Clear();
            FillDaten(daoKA, "KontrollAuftragWeb", param);
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            this.DsDaten.Clear();

            // A three-element param gets the default year interval inserted after its first entry,
            // so {a, b, c} becomes {a, from, to, b, c}. Params of any other length are passed
            // through unchanged.
            if (param.Length == 3)
            {
                string[] vonbis = getDefaultSearchIntervall();
                param = new string[] { param[0], vonbis[0], vonbis[1], param[1], param[2] };
            }

            IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWeb");
            DataTable tabKA = daoKA.GetDatenSuche(param);
            tabKA.Columns.Add("Text", typeof(string));

            // The cast needs a non-null DatumKontrolle in every row; a DBNull value throws
            // InvalidCastException.
            foreach (DataRow row in tabKA.Rows)
            {
                string text = string.Format("{0} ({1}, {2}, {3}",
                        StringFromColumn(row, "Jahr"),
                        ((DateTime)row["DatumKontrolle"]).ToShortDateString(),
                        StringFromColumn(row, "Result"),
                        StringFromColumn(row, "AnmerkungKontrollor"));

                // Only trailing empty parts are trimmed. For a row with Jahr 2023 and empty Result
                // and remark, "2023 (01.02.2023, , " is cut twice to "2023 (01.02.2023", and then
                // ")" is added. An empty part in the middle still leaves ", , " in the text.
                while (text.EndsWith(", "))
                {
                    text = text.Substring(0, text.Length - 2);
                }
                text += ")";

                row["Text"] = text;
            }


            // Text2 takes the year from DatumKontrolle instead of the Jahr column and adds the
            // service as a fifth part. Trailing empty parts are trimmed the same way.
            tabKA.Columns.Add("Text2", typeof(string));

            foreach (DataRow row in tabKA.Rows)
            {
                string text2 = string.Format("{0} ({1}, {2}, {3}, {4}",
                        ((DateTime)row["DatumKontrolle"]).Year,
                        ((DateTime)row["DatumKontrolle"]).ToShortDateString(),
                        StringFromColumn(row, "Result"),
                        StringFromColumn(row, "AnmerkungKontrollor"),
                        StringFromColumn(row, "KonZertDienstleistung"));

                while (text2.EndsWith(", "))
                {
                    text2 = text2.Substring(0, text2.Length - 2);
                }
                text2 += ")";

                row["Text2"] = text2;
            }


            // Clone copies only the schema, so KontrollAuftragWeb1 starts empty. It has the same
            // column order as KontrollAuftragWeb, and GetNewRecord relies on that order.
            DataTable tabNew = tabKA.Clone();
            tabNew.TableName = "KontrollAuftragWeb1";

            this.DsDaten.Merge(tabKA);
            this.DsDaten.Merge(tabNew);

            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSucheUebersicht(string[] param)
        {
            this.DsDaten.Clear();

            IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWebUebersicht");

            DsDaten.Merge(daoKA.GetDatenSuche(param));
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Does not clear DsDaten and does not merge metadata, unlike the other loaders.
        /// </summary>
        public void GetDatenJahre(string fkKunde)
        {
            IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWebJahre");
            FillDaten(daoKA, "KontrollAuftragWebJahre", new string[] { fkKunde });
        }

        /// <summary>
        /// Saves only the rows collected in KontrollAuftragWeb1. On any failure the transaction is
        /// rolled back and the exception is thrown again.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWeb", true);
                BeginnTran();
                daoKA.Update(DsDaten.Tables["KontrollAuftragWeb1"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Builds a new order row from the first row returned for the customer and accreditation;
        /// an empty result throws at Rows[0]. The new row's key is returned to the caller.
        /// </summary>
        public Guid GetNewRecord(string pk_kunde, string fk_Akkreditierung, string fk_kdl)
        {
            IDataAccessObject daoKA = getDataAccessObject("KontrollAuftragWebNew");
            DataTable tabData = daoKA.GetDaten(pk_kunde, fk_Akkreditierung);

            DataRow newParent = tabData.Rows[0];
            DataRow newRow = base.newRow(DsDaten.Tables["KontrollAuftragWeb"]);

            Guid pk = Guid.NewGuid();
            newRow["PK_KonZertSammelauftrag"] = pk;
            newRow["FK_Kunde"] = pk_kunde;
            newRow["PlanDatum"] = newParent["PlanDatum"];
            // KontrolleBis is set one year after the current time, for example a control on
            // 2024-03-10 runs until 2025-03-10.
            newRow["DatumKontrolle"] = DateTime.Now;
            newRow["KontrolleBis"] = DateTime.Now.AddYears(1);
            newRow["FK_KonZertSaison"] = newParent["FK_KonZertSaison"];
            newRow["FK_KontrollStelle"] = newParent["FK_KontrollStelle"];
            newRow["FK_KonZertDienstleistung"] = newParent["FK_KonZertDienstleistung"];
            // A non-empty fk_kdl overrides the service taken from the template row. It must parse
            // as a Guid, or the constructor throws FormatException.
            if (!string.IsNullOrEmpty(fk_kdl))
                newRow["FK_KonZertDienstleistung"] = new Guid(fk_kdl);

            // Values are copied by position through ItemArray into KontrollAuftragWeb1, so that
            // table must exist with matching columns. GetDatenSuche creates it.
            DsDaten.Tables["KontrollAuftragWeb1"].Rows.Add(newRow.ItemArray);
            return pk;
        }

        /// <summary>
        /// Calls a stored procedure with the person key and the current user's key, and returns the
        /// PK_Kunde column of its result. Ticket.User must implement IUserLight, or the cast
        /// throws.
        /// </summary>
        public string Get__PK_Kunde(string pk_person)
        {
            ProzedurParameterCollection parameter = new ProzedurParameterCollection();
            parameter.Add("@PK_Person", pk_person);
            parameter.Add("@PK_User", ((IUserLight)Ticket.User).PK_User);
            return StringFromColumn(ExecuteProcedur("eCert_CreateKundeZuPerson@Ins", parameter), "PK_Kunde");
        }

        /// <summary>
        /// Returns {from, to} as year strings. "to" is the label of the first season row with
        /// Aktuell = 1, and "from" is three years earlier, for example {"2021", "2024"}. Indexing
        /// [0] throws if no row is marked Aktuell.
        /// </summary>
        public string[] getDefaultSearchIntervall()
        {
            string jahr = this.DsMetaDaten.Tables["hilSaison"].Select("Aktuell = 1")[0]["Bezeichnung"].ToString();
            string vor = null;

            int tmp;
            if (int.TryParse(jahr, out tmp))
            {
                vor = (tmp - 3).ToString();
                // Flags the season row for the "from" year as the default choice, adding a bool
                // DefaultItem column to the metadata table the first time.
                DataRow[] foundRows = this.DsMetaDaten.Tables["hilSaison"].Select("Bezeichnung='" + vor + "'");
                if (foundRows.Length > 0)
                {
                    if (!foundRows[0].Table.Columns.Contains("DefaultItem"))
                        foundRows[0].Table.Columns.Add("DefaultItem", typeof(bool));

                    foundRows[0]["DefaultItem"] = true;
                }
            }
            else
            {
                // A non-numeric current season label yields {null, null}.
                jahr = null;
            }

            return new string[] { vor, jahr };
        }
    }

    public class Anredenverwaltung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Anredenverwaltung()
            : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(this.GetAlleSprachen("Sprachen", false));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads into a separate DataSet first. Only the Anredenverwaltung table is cleared before
        /// the merge, so other tables in DsDaten stay and old rows do not mix with the new ones.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoAV = getDataAccessObject("Anredenverwaltung");
                ds.Tables.Add(daoAV.GetDaten(param));

                if (DsDaten.Tables.Contains("Anredenverwaltung"))
                    DsDaten.Tables["Anredenverwaltung"].Clear();

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessObject daoAV = getDataAccessObject("Anredenverwaltung", true);
            try
            {
                BeginnTran();
                daoAV.Update(DsDaten.Tables["Anredenverwaltung"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

    }

    public class AuftragZuKosten : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AuftragZuKosten()
            : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                // The true and StDeletedRow.Show arguments are passed on to GetHilfsDaten
                // unchanged.
                ds.Tables.Add(this.GetHilfsDaten("Auftragskosten Kategorie", true, eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// param[0] must hold the order key. It becomes the default FK_Auftrag, so every row added
        /// afterwards belongs to that order.
        /// </summary>
        public void GetDaten(string[] param)
        {
            this.DsDaten.Clear();

            this.RegisterAutoSetPK(this.addDsTable("AuftragZuKosten", param));

            // Defaults apply to rows added later in the client: zero amounts and category, the
            // current time for Datum and "Erfasst am", and the current user for the person, user
            // and "durch" columns.
            this.DsDaten.Tables["AuftragZuKosten"].Columns["FK_Kategorie"].DefaultValue = 0;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["Datum"].DefaultValue = DateTime.Now;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["FK_PersonMitarbeiter"].DefaultValue = this.User;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["Betrag"].DefaultValue = 0;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["BetragVerrechenbar"].DefaultValue = 0;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["Kostendifferenz"].DefaultValue = 0;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["FK_Auftrag"].DefaultValue = param[0];
            this.DsDaten.Tables["AuftragZuKosten"].Columns["Erfasst am"].DefaultValue = DateTime.Now;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["FK_User"].DefaultValue = this.User;
            this.DsDaten.Tables["AuftragZuKosten"].Columns["durch"].DefaultValue = Midetec.eCLib.User.FullName;

            IDataAccessObject daoHF = getDataAccessObject("AuftragZuKostenAlleArbeitspakete");
            // Merged after the defaults are set, so this result lands in DsDaten beside
            // AuftragZuKosten and is not cleared.
            DsDaten.Merge(daoHF.GetDaten(param));
        }

        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("AuftragZuKosten", true);

            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["AuftragZuKosten"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }

    public class ConfirmUserData : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConfirmUserData()
            : base()
        {
        }

        /// <summary>
        /// The try block is empty, so the metadata for this class is always an empty DataSet.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the contents of DsDaten with the ConfirmUserData table and then adds the
        /// metadata tables.
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                DataSet ds = new DataSet();
                IDataAccessObject dao = getDataAccessObject("ConfirmUserData");
                ds.Tables.Add(dao.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);

                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("ConfirmUserData");
                BeginnTran();

                dao.Update(DsDaten.Tables["ConfirmUserData"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }

    public class ConformatedResetLoginPassword : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConformatedResetLoginPassword()
            : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds three tables from the same param without clearing DsDaten first.
        /// </summary>
        public void GetDaten(string[] param)
        {
            addDsTable("ConformatedResetLoginPassword", param);
            addDsTable("ConformationInformation", param);
            addDsTable("ConformationInformationModule", param);
        }

        /// <summary>
        /// Rolls back on any failure and rethrows the original exception unchanged.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("ConformatedResetLoginPassword");
                BeginnTran();

                dao.Update(DsDaten.Tables["ConformatedResetLoginPassword"]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }

    /// <summary>
    /// Every entry point turns scopeEnum into a string with ToString, so the member name selects
    /// the scope. "CertificateHolder" and "CertificateHolderMSC" get their own filters, and any
    /// other name gets NotSet.
    /// </summary>
    public class MetaDatenPool
    {
        public static void MergeMetaDaten(object scopeEnum, DataSet daten)
        {
            MergeMetaDaten(scopeEnum, daten, null);
        }

        /// <summary>
        /// objekt names the localized object whose "Nr1"/"Nr2" labels are updated after the merge.
        /// With null, no labels are touched.
        /// </summary>
        public static void MergeMetaDaten(object scopeEnum, DataSet daten, string objekt)
        {
            new MDPManager(objekt).MergeData(scopeEnum.ToString(), daten);
        }

        /// <summary>
        /// Drops the cached scope, so the next MergeMetaDaten for it loads fresh metadata.
        /// </summary>
        public static void ResetData(object scopeEnum)
        {
            new MDPManager().ResetData(scopeEnum.ToString());
        }

        public static MetaDatenPoolImplementaion.IFilter GetMDPFilter(object scopeEnum)
        {
            MDPManager scopemanager = new MDPManager();
            return scopemanager.GetMDPFilter(scopeEnum.ToString());
        }

        /// <summary>
        /// GetMDPFilter always returns a newly created filter from setFilter.
        /// </summary>
        public static string getAkkreditierung(object scopeEnum)
        {
            MetaDatenPoolImplementaion.IFilter filter = GetMDPFilter(scopeEnum);
            if (filter != null)
                return filter.FK_AkkreditierungsArt;
            else
                return null;
        }

        /// <summary>
        /// Instances created by the public constructors serve one call each. Instances created by
        /// the private constructor are the cached per-scope entries kept in Ticket.
        /// </summary>
        private class MDPManager : eCDataLib
        {
            /// <summary>
            /// Key under which the scope-to-manager dictionary is stored in Ticket, so the cache
            /// lives as long as that ticket.
            /// </summary>
            private static string MDPManagerKey = "MDPManagerKey";
            private string scope = string.Empty;
            private DataSet ds = null;
            private string objekt = null;
            private MetaDatenPoolImplementaion.IFilter filter = null;

            private MDPManager(string scope, DataSet ds, string objekt, MetaDatenPoolImplementaion.IFilter filter)
            {
                this.scope = scope;
                this.ds = ds;
                this.objekt = objekt;
                this.filter = filter;
            }

            /// <summary>
            /// Tables with the same name are removed from the target first, so the cached tables
            /// replace them instead of merging rows into them.
            /// </summary>
            private void executeDataMerge(DataSet target, DataSet source)
            {
                foreach (System.Data.DataTable t in source.Tables)
                    if (target.Tables.Contains(t.TableName))
                        target.Tables.Remove(t.TableName);

                target.Merge(source);
            }

            private void executeNummerMerge(DataSet ds, MDPManager scopeManager)
            {
                if (ds == null || scopeManager == null)
                    return;

                setNummer(ds, scopeManager, "1");
                setNummer(ds, scopeManager, "2");
            }
            /// <summary>
            /// nr "2" looks up attribute "Nr2" and the row whose StartSeiteReihung is 2 for the
            /// scope's accreditation type. If no such row exists, the label keeps its text.
            /// </summary>
            private void setNummer(DataSet ds, MDPManager scopeManager, string nr)
            {
                if (scopeManager.Objekt == null)
                    return;

                ILocAttribute attr = LocObjectStoreProvider.Instance[scopeManager.Objekt].TryGet("Nr" + nr);

                if (attr != null)
                {
                    // Requires the cached DataSet to contain NummerartZuAkkreditierung and the
                    // cached filter to be set. The accreditation value is written into the filter
                    // expression without quotes.
                    DataRow[] rows = scopeManager.DS.Tables["NummerartZuAkkreditierung"].Select(string.Format("FK_Akkreditierung = {0} and StartSeiteReihung = {1}",
                        scopeManager.Filter.FK_AkkreditierungsArt, nr));

                    if (rows.Length > 0) attr.Text = rows[0]["Nummerart"].ToString();
                }
            }

            public MDPManager()
                : base()
            {
            }

            public MDPManager(string objekt)
                : this()
            {
                this.objekt = objekt;
            }

            public DataSet DS
            {
                get { return ds; }
            }

            public string Objekt
            {
                get { return objekt; }
                set { objekt = value; }
            }

            public MetaDatenPoolImplementaion.IFilter Filter
            {
                get { return filter; }
            }

            /// <summary>
            /// The first call for a scope loads its metadata once and caches it. Later calls reuse
            /// the cached DataSet and only switch the object whose labels are set.
            /// </summary>
            public void MergeData(string scope, DataSet ds)
            {
                Dictionary<string, MDPManager> managers = Ticket[MDPManagerKey] as Dictionary<string, MDPManager>;

                if (managers == null || !managers.ContainsKey(scope))
                {
                    if (managers == null)
                        managers = new Dictionary<string, MDPManager>();

                    // Arguments are evaluated left to right, so getMetaDatenToScope runs setFilter
                    // before Filter is read. The cached entry therefore gets the filter that
                    // matches its scope.
                    managers.Add(scope, new MDPManager(scope, getMetaDatenToScope(scope), this.Objekt, Filter));
                    // Written back each time the scope is added, because the dictionary may have
                    // just been created.
                    Ticket[MDPManagerKey] = managers;
                }
                else if (managers[scope].Objekt != this.Objekt)
                {
                    managers[scope].Objekt = this.Objekt;
                }

                // Caller's DataSet is the merge target and the cached scope data the source; the
                // labels are set afterwards from the same cached entry.
                executeDataMerge(ds, managers[scope].DS);
                executeNummerMerge(ds, managers[scope]);
            }

            public void ResetData(string scope)
            {
                Dictionary<string, MDPManager> managers = Ticket[MDPManagerKey] as Dictionary<string, MDPManager>;

                if (managers != null && managers.ContainsKey(scope))
                    managers.Remove(scope);
            }

            public MetaDatenPoolImplementaion.IFilter GetMDPFilter(string scopeEnum)
            {
                setFilter(scopeEnum);
                return Filter;
            }

            /// <summary>
            /// Sets the filter for the scope and asks MetaDaten for the pool tables that match it.
            /// </summary>
            private DataSet getMetaDatenToScope(string scope)
            {
                // heraussuchen scopezugehörigen Metadatentabellen

                setFilter(scope);

                MetaDatenPoolImplementaion.MetaDaten md = new MetaDatenPoolImplementaion.MetaDaten(filter);


                return md.GetPoolMetaDaten();
            }

            /// <summary>
            /// Always assigns a new filter object, so Filter is never null after this runs.
            /// </summary>
            private void setFilter(string scope)
            {
                switch (scope)
                {
                    case "CertificateHolder":
                        filter = new MetaDatenPoolImplementaion.CertificateHolder();
                        break;
                    case "CertificateHolderMSC":
                        filter = new MetaDatenPoolImplementaion.CertificateHolderMSC();
                        break;
                    default:
                        filter = new MetaDatenPoolImplementaion.NotSet();
                        break;
                }
            }
        }
    }
}
