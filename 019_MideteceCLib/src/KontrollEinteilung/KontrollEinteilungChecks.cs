/*
 * Runs a configurable set of named plausibility checks when an inspector (Kontrollor), a certifier
 * (Zertifizierer) or a service/inspection-type combination is assigned, and returns one pass/fail
 * CheckResult per evaluated check. The constructor loads the check configuration table for the
 * current product and adds an in-memory Enabled flag to it. Each Perform method first asks
 * GetChecksEnabled whether any check applies to its role. It then asks IsCheckEnabled for every
 * check by name and calls the matching public Check method. Most Check methods fetch a data-access
 * object by name, pass string parameters to GetDaten and read the first row of the returned table.
 * Header-text methods format the result for display, using localized labels when they exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.KontrollEinteilung
{
    /// <summary>
    /// Keeps the check configuration in its DsDaten table for the lifetime of the instance; every
    /// Check method opens its own data-access object by name on each call, so no query results are
    /// cached between calls.
    /// </summary>
    public class KontrollEinteilungChecks : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and writes the same metadata DataSet
        /// through the _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Checks are Enabled by default!
        /// </summary>
        public bool EnableChecking { get; set; }

        /// <summary>
        /// Routes the base class's metadata access to the static field instead of to per-instance
        /// storage.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Created once in the constructor and reused by GetKontrollDetailAuftrag, so that method
        /// queries with the language and user set at construction.
        /// </summary>
        private IDataAccessObject objKonZertauftrag = null;

        /// <summary>
        /// Order matters: the data-access object is prepared first, then the check table is loaded,
        /// and only then can the Enabled column be added to the loaded rows.
        /// </summary>
        public KontrollEinteilungChecks(string modus)
        {
            
            // Language and user are copied from this instance right after creation, so later
            // queries on this object run with the same context as the rest of the class.
            objKonZertauftrag = getDataAccessObject("KonZertAuftrag");
            objKonZertauftrag.Sprache = Sprache;
            objKonZertauftrag.User = this.User;


            // Loads the check configuration into DsDaten under the name that CheckTable looks up,
            // passing the current product as the only query parameter so only that product's
            // checks are present.
            addDsTable("KontrollAuftragsChecks", new string[] { Midetec.eCLib.User.Produkt });
            var dt = CheckTable;

            // The Enabled column lives only in memory and is not part of the loaded data; callers
            // can switch a single check off by setting Enabled to false on its row in CheckTable.
            dt.Columns.Add("Enabled", typeof(bool));
            // Every loaded row starts enabled; IsCheckEnabled casts this value directly to bool,
            // so each row it finds needs a real boolean here.
            foreach (DataRow r in dt.Rows)
                r["Enabled"] = true;
            EnableChecking = true;
        }

        /// <summary>
        /// Looks the table up by name on every access, so it always reflects the current rows and
        /// Enabled values in DsDaten.
        /// </summary>
        public DataTable CheckTable { get { return this.DsDaten.Tables["KontrollAuftragsChecks"]; } }

        /// <summary>
        /// Answers whether at least one enabled check applies to the given role, so the Perform
        /// methods can skip all per-check lookups at once. Example: for Kontrollor the filter
        /// becomes "Enabled = true and KontrollorCheck = true", and the method returns true if even
        /// one row matches.
        /// </summary>
        public bool GetChecksEnabled(EinteilungCheckType t, bool directEntry)
        {
            if (!EnableChecking)
                return false;
            string select = "Enabled = true";
            if (t == EinteilungCheckType.Kontrollor)
                select +=  " and KontrollorCheck = true";
            else if (t == EinteilungCheckType.Zertifizierer)
                select +=  " and ZertifiziererCheck = true";
            else if (t == EinteilungCheckType.OnAssign)
                select +=  " and OnAssignCheck = true";

            // CurrentRows includes added and modified rows but leaves out deleted ones, so a check
            // whose row was deleted from CheckTable no longer counts.
            DataRow[] rows = CheckTable.Select(select,"",DataViewRowState.CurrentRows);
            return rows.Length != 0;

        }

        /// <summary>
        /// Decides whether one named check runs for a role. It returns false when no row has that
        /// name, when the role's flag column does not read as true (false is the fallback), or when
        /// a direct-entry call meets a row whose DirectEntry is not true. Otherwise the row's
        /// Enabled value decides. Example: a "Sprache" row with KontrollorCheck true and
        /// DirectEntry false, called with directEntry true, returns false.
        /// </summary>
        public bool IsCheckEnabled(string check, EinteilungCheckType t, bool directEntry)
        {
            // The name must match the Name column exactly as spelled in the Perform methods,
            // including "Dienstleitung" and "Gebietseinschränkung"; only the first matching row is
            // consulted.
            DataRow[] rows = CheckTable.Select("Name = '" + check + "'");
            if (rows.Length != 0)
            {
                if (t == EinteilungCheckType.Kontrollor && !ConvertEx.ValueOrDefault<bool>(rows[0]["KontrollorCheck"], false))
                    return false;
                else if (t == EinteilungCheckType.Zertifizierer && !ConvertEx.ValueOrDefault<bool>(rows[0]["ZertifiziererCheck"], false))
                    return false;
                else if (t == EinteilungCheckType.OnAssign && !ConvertEx.ValueOrDefault<bool>(rows[0]["OnAssignCheck"], false))
                    return false;
                if (directEntry && !ConvertEx.ValueOrDefault<bool>(rows[0]["DirectEntry"], false))
                    return false; 
                // Reached only after the role and direct-entry filters pass, so a check can be
                // configured for a role yet still be switched off at run time through Enabled.
                return (bool)rows[0]["Enabled"];
            }
            else
                return false;
        }


        /// <summary>
        /// Runs only the NumberOfYears check and returns an empty array when on-assign checks are
        /// off or that check is disabled.
        /// </summary>
        public CheckResult[] PerformOnAssignChecks(OnAssignCheckParam param, bool fromDirectEntry)
        {
            var result = new List<CheckResult>();
            string errorCol = "ErrorOnAssign";
            if (GetChecksEnabled(EinteilungCheckType.OnAssign, fromDirectEntry))
            {
                // NumberOfYears
                if (IsCheckEnabled("NumberOfYears", EinteilungCheckType.OnAssign, fromDirectEntry))
                {
                    // Each service/inspection-type pair produces its own result, so three entries
                    // in KDL_KA give three "NumberOfYears" results, each labelled with that pair's
                    // KDLBez.
                    foreach (OnAssignCheckParam.KdlKontollartKombi kdlKa in param.KDL_KA)
                    {
                        // Argument order is service key, inspection-type key, season, customer,
                        // matching the parameter order of CheckNumberOfYears.
                        CheckResult cr = CreateCheckResult(errorCol, "NumberOfYears", CheckNumberOfYears(kdlKa.PK_KDL, kdlKa.PK_KA, param.FK_KonzertSaison, param.FK_Kunde), kdlKa.KDLBez);
                        result.Add(cr);
                    }
                }
            }
            
            // Results keep the order in which they were added, one per combination.
            return result.ToArray();
        }

        /// <summary>
        /// Runs every enabled certifier check in a fixed order and collects the results. Nothing
        /// runs unless some certifier check is enabled and FK_Zertifizierer differs from LeerGuid.
        /// Most checks add exactly one result. "Dienstleitung" adds one per service row, and
        /// "GruppenUeberEinstimmung" adds either one success or one failure per returned group
        /// text.
        /// </summary>
        public CheckResult[] PerformZertifiziererChecks(Guid PK_KonZertSammelAuftrag, ZertCheckParam parameters, bool fromDirectEntry)
        {
            var result = new List<CheckResult>();
            string errorCol = "ErrorZertifizierer";
            // Both conditions must hold; without a certifier key there is nothing to check, so the
            // method returns an empty array.
            if (GetChecksEnabled(EinteilungCheckType.Zertifizierer, fromDirectEntry) && parameters.FK_Zertifizierer != LeerGuid)
            {
                // Dienstleistung
                if (IsCheckEnabled("Dienstleitung", EinteilungCheckType.Zertifizierer, fromDirectEntry) && parameters.KonZertDienstleistungen != null)
                {
                    // The service table may carry its key under either column name; when
                    // FK_Konzertdienstleistung exists it wins, even if PK_Konzertdienstleistung is
                    // also present.
                    string pk_kdlColumn = "PK_Konzertdienstleistung";
                    if (parameters.KonZertDienstleistungen.Columns.Contains("FK_Konzertdienstleistung"))
                        pk_kdlColumn = "FK_Konzertdienstleistung";

                    // Select() with no filter returns the table's current rows, so deleted service
                    // rows are not checked; each row must also have a Bezeichnung column, used as
                    // the result's additional text.
                    foreach (DataRow dr in parameters.KonZertDienstleistungen.Select())
                    {

                        // The role code "Z" passed here, and to the other Check calls in this
                        // method, tells the shared check queries they are evaluating a certifier
                        // rather than an inspector, who gets "K".
                        result.Add(CreateCheckResult(errorCol, "Dienstleitung",
                            CheckDienstleistung(parameters.FK_Zertifizierer, dr[pk_kdlColumn].ToString(), "Z", parameters.FK_KonzertSaison.ToString()),
                            dr["Bezeichnung"].ToString()));
                    }
                }

                // NegOrgan zu Person
                if (IsCheckEnabled("Negativlisten", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Negativlisten", CheckNegOrganZuPerson(parameters.FK_Zertifizierer, parameters.FK_Person, "Z")));

                // Spezialgebiet
                if (IsCheckEnabled("Spezialgebiete", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Spezialgebiete", CheckSpezialgebiet(parameters.FK_Zertifizierer, parameters.FK_Kunde, "Z")));

                // Kontrollarten
                if (IsCheckEnabled("Kontrollarten", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Kontrollarten", CheckKontrollarten(PK_KonZertSammelAuftrag.ToString(), parameters.FK_Zertifizierer, "Z")));

                // Sprache
                if (IsCheckEnabled("Sprache", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Sprache", CheckSprache(parameters.FK_Zertifizierer, parameters.FK_Kunde, "Z")));

                // Vergabezeit
                if (IsCheckEnabled("Zeit", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Zeit", CheckVergabeZeit(parameters.FK_Zertifizierer, parameters.ZeitVon, parameters.ZeitBis, "Z")));

                // Kulturkategorien
                if (IsCheckEnabled("Kulturkategorien", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Kulturkategorien", CheckKulturkategorien(parameters.FK_Zertifizierer, parameters.FK_Person, "Z", parameters.FK_KonzertSaison.ToString())));
                
                // Tierkategorien
                if (IsCheckEnabled("Tierkategorien", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Tierkategorien", CheckTierkategorien(parameters.FK_Zertifizierer, parameters.FK_Person, "Z", parameters.FK_KonzertSaison.ToString())));
                
                // Maximale Kontrollen
                if (IsCheckEnabled("MaxKontrollen", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "MaxKontrollen", CheckMaxKontrollen(parameters.FK_Zertifizierer, "Z", parameters.FK_KonzertSaison.ToString(), parameters.RowCount,parameters.FK_KontrollArten().Distinct().ToArray())));

                // Konflikt Zertifizierer/Kontrollor
                if (IsCheckEnabled("KOZertifizierer", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "KOZertifizierer", CheckKoNotZe(parameters.FK_Kontrollor, parameters.FK_Zertifizierer)));

                // Kundengruppierung
                if (IsCheckEnabled("Gruppierung", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Gruppierung", CheckKundenGruppen(parameters.FK_Zertifizierer, parameters.FK_Person, "Z", parameters.FK_KonzertSaison.ToString())));

                // Gruppenübereinstimmung KO/Zertifizierer
                if (IsCheckEnabled("GruppenUeberEinstimmung", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                {
                    // The inspector slot is null so the group query runs for the certifier only;
                    // FK_Client is forwarded because that check sets it on its data-access object.
                    var overlappingGroups = CheckGruppenUeberEinstimmung(null, parameters.FK_Zertifizierer, parameters.FK_Person, parameters.FK_Client);
                    // An empty list means no overlapping groups, which is reported as one success
                    // so the check still appears in the results.
                    if (overlappingGroups.Count == 0)
                        result.Add(CreateCheckResult(errorCol, "GruppenUeberEinstimmung", true));
                    // Each overlapping group text becomes its own failed result; with two groups
                    // returned, two failures are added and no success.
                    result.AddRange(overlappingGroups.Select(e => CreateCheckResult(errorCol, "GruppenUeberEinstimmung", false, e)));
                }

                // Warengruppe
                if (IsCheckEnabled("Warengruppe", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                {
                    // Same key-column choice as for the Dienstleitung check above.
                    string pk_kdlColumn = "PK_Konzertdienstleistung";
                    if (parameters.KonZertDienstleistungen.Columns.Contains("FK_Konzertdienstleistung"))
                        pk_kdlColumn = "FK_Konzertdienstleistung";

                    // The keys are concatenated with a trailing separator: rows with keys A and B
                    // give "A|B|", whereas string.Join below gives "A|B".
                    string kdls = "";
                    foreach (DataRow dr in parameters.KonZertDienstleistungen.Select())
                        kdls += dr[pk_kdlColumn] + "|";


                    // CheckWarengruppe passes only when its query returns no rows.
                    result.Add(CreateCheckResult(errorCol, "Warengruppe", CheckWarengruppe(kdls,
                        parameters.FK_Zertifizierer, "Z", parameters.FK_Person, parameters.FK_KonzertSaison.ToString())));
                }

                // Gruppenübereinstimmung Gruppe zu Warengruppe
                if (IsCheckEnabled("GruppenZuKDLUeberEinstimmung", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                {
                    // Keys are joined with "|" without a trailing separator, e.g. "A|B"; an empty
                    // service table gives an empty string.
                    var kdls = string.Join("|", GetKDLsFromParam(parameters.KonZertDienstleistungen));
                    // The inspector slot is null so the query evaluates the certifier side.
                    var overlappingGroups = CheckGruppenZuKDLUeberEinstimmung(kdls, null, parameters.FK_Zertifizierer, parameters.FK_Person);
                    // Item1 is the pass flag and Item2 the info text from the first conflicting
                    // row, or empty on success.
                    result.Add(CreateCheckResult(errorCol, "GruppenZuKDLUeberEinstimmung", overlappingGroups.Item1, overlappingGroups.Item2));
                }

                // Constraint von CheckZE übernommen
                if (IsCheckEnabled("CheckZEKontrollErgebnis", EinteilungCheckType.Zertifizierer, fromDirectEntry))
                {
                    var kdls = string.Join("|", GetKDLsFromParam(parameters.KonZertDienstleistungen));
                    // Evaluated per collective order and certifier; the result is whatever boolean
                    // the query's first cell holds, and false when it returns no rows.
                    var valid = CheckZEKontrollErgebnis(PK_KonZertSammelAuftrag.ToString(), parameters.FK_Zertifizierer);
                    result.Add(CreateCheckResult(errorCol, "CheckZEKontrollErgebnis", valid));
                }
            }
            
            // Results follow the fixed order of the checks above, not the order of rows in
            // CheckTable.
            return result.ToArray();
        }

        /// <summary>
        /// Runs every enabled inspector check in a fixed order. It needs an inspector key that
        /// differs from LeerGuid and at least one inspector check enabled. Beyond the checks shared
        /// with certifiers, it adds postcode-area and country-area checks, a prior-year check, and
        /// customer-side time checks. The three time checks run only when both ZeitVon and ZeitBis
        /// have values, so an open time range produces no time results at all.
        /// </summary>
        public CheckResult[] PerformKontrollorChecks(Guid PK_KonZertSammelAuftrag, KOCheckParam parameters, bool fromDirectEntry)
        {
            var result = new List<CheckResult>();
            string errorCol = "ErrorKontrollor";
            // With no inspector selected nothing is checked and an empty array is returned.
            if (GetChecksEnabled(EinteilungCheckType.Kontrollor, fromDirectEntry) && parameters.FK_Kontrollor != LeerGuid)
            {
                // via Eingeschrankt-Flag der aktuellen Kontrolle
                if (IsCheckEnabled("KOVorjahr", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "KOVorjahr",
                        CheckKoVorjahre(parameters.FK_Kontrollor, parameters.FK_KonzertSaison.ToString(), 
                        PK_KonZertSammelAuftrag.ToString(), parameters.FK_Kunde,
                        GetKDLsFromParam(parameters.KonZertDienstleistungen),
                        parameters.FK_KontrollArten().Distinct().ToArray())));
                
                // Kontrollor aus Gebiet
                if (IsCheckEnabled("Gebietbevorzugt", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Gebietbevorzugt", CheckGebietBevorzugt(parameters.FK_Kontrollor, parameters.PLZ)));
                
                // Kontrollor im Gebiet
                if (IsCheckEnabled("Gebietseinschränkung", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Gebietseinschränkung", CheckGebietEingeschraenkt(parameters.FK_Kontrollor, parameters.PLZ)));
                
                // Preferred Area CountryCode
                if (IsCheckEnabled("PreferredAreaCountry", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "PreferredAreaCountry", CheckPreferredAreaCountry(parameters.FK_Kontrollor, parameters.FK_Person)));

                // Restricted Area CountryCode
                if (IsCheckEnabled("RestrictedAreaCountry", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "RestrictedAreaCountry", CheckRestrictedAreaCountry(parameters.FK_Kontrollor, parameters.FK_Person)));
                
                // Dienstleistung
                if (IsCheckEnabled("Dienstleitung", EinteilungCheckType.Kontrollor, fromDirectEntry) && parameters.KonZertDienstleistungen != null)
                {
                    // Same key-column choice as in the certifier method; this check is skipped
                    // when KonZertDienstleistungen is null.
                    string pk_kdlColumn = "PK_Konzertdienstleistung";
                    if (parameters.KonZertDienstleistungen.Columns.Contains("FK_Konzertdienstleistung"))
                        pk_kdlColumn = "FK_Konzertdienstleistung";

                    // One result per current service row, each labelled with that row's
                    // Bezeichnung.
                    foreach (DataRow dr in parameters.KonZertDienstleistungen.Select())
                    {
                        
                        // Passes role code "K" so the shared service query evaluates the
                        // inspector.
                        result.Add(CreateCheckResult(errorCol, "Dienstleitung",
                            CheckDienstleistung(parameters.FK_Kontrollor, dr[pk_kdlColumn].ToString(), "K", parameters.FK_KonzertSaison.ToString()),
                            dr["Bezeichnung"].ToString()));
                    }
                        
                }

                // Kontrollarten
                if (IsCheckEnabled("Kontrollarten", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Kontrollarten", CheckKontrollarten(PK_KonZertSammelAuftrag.ToString(), parameters.FK_Kontrollor, "K")));

                // NegOrgan zu Person
                if (IsCheckEnabled("Negativlisten", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Negativlisten", CheckNegOrganZuPerson(parameters.FK_Kontrollor, parameters.FK_Person, "K")));

                // Spezialgebiet
                if (IsCheckEnabled("Spezialgebiete", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Spezialgebiete", CheckSpezialgebiet(parameters.FK_Kontrollor, parameters.FK_Kunde, "K")));
                
                // Sprache
                if (IsCheckEnabled("Sprache", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Sprache", CheckSprache(parameters.FK_Kontrollor, parameters.FK_Kunde, "K")));
                
                // Vergabezeit
                if (IsCheckEnabled("Zeit", EinteilungCheckType.Kontrollor, fromDirectEntry) && parameters.ZeitVon.HasValue && parameters.ZeitBis.HasValue)
                    result.Add(CreateCheckResult(errorCol, "Zeit", CheckVergabeZeit(parameters.FK_Kontrollor, parameters.ZeitVon, parameters.ZeitBis, "K")));
                
                // Vergabezeit
                if (IsCheckEnabled("ZeitKunde", EinteilungCheckType.Kontrollor, fromDirectEntry) && parameters.ZeitVon.HasValue && parameters.ZeitBis.HasValue)
                    result.Add(CreateCheckResult(errorCol, "ZeitKunde", CheckVergabeZeitKunde(parameters.FK_Kunde, parameters.ZeitVon, parameters.ZeitBis, "K")));

                // Vergabezeit
                if (IsCheckEnabled("ZeitKundeZuZeitOrgan", EinteilungCheckType.Kontrollor, fromDirectEntry) && parameters.ZeitVon.HasValue && parameters.ZeitBis.HasValue)
                    result.Add(CreateCheckResult(errorCol, "ZeitKundeZuZeitOrgan", CheckVergabeZeitKundeZuOrgan(parameters.FK_Kontrollor, parameters.FK_Kunde, parameters.ZeitVon, parameters.ZeitBis, "K")));
                
                // Kulturkategorien
                if (IsCheckEnabled("Kulturkategorien", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Kulturkategorien", CheckKulturkategorien(parameters.FK_Kontrollor, parameters.FK_Person, "K", parameters.FK_KonzertSaison.ToString())));
                
                // Tierkategorien
                if (IsCheckEnabled("Tierkategorien", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Tierkategorien", CheckTierkategorien(parameters.FK_Kontrollor, parameters.FK_Person, "K", parameters.FK_KonzertSaison.ToString())));
                
                // Maximale Kontrollen
                if (IsCheckEnabled("MaxKontrollen", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "MaxKontrollen", CheckMaxKontrollen(parameters.FK_Kontrollor, "K", parameters.FK_KonzertSaison.ToString(), parameters.RowCount, parameters.FK_KontrollArten().Distinct().ToArray())));

                // Kundengruppierung
                if (IsCheckEnabled("Gruppierung", EinteilungCheckType.Kontrollor, fromDirectEntry))
                    result.Add(CreateCheckResult(errorCol, "Gruppierung", CheckKundenGruppen(parameters.FK_Kontrollor, parameters.FK_Person, "K", parameters.FK_KonzertSaison.ToString())));

                // Gruppenübereinstimmung KO/Zertifizierer
                if (IsCheckEnabled("GruppenUeberEinstimmung", EinteilungCheckType.Kontrollor, fromDirectEntry))
                {
                    // The certifier slot is null so the group query runs for the inspector only.
                    var overlappingGroups = CheckGruppenUeberEinstimmung(parameters.FK_Kontrollor, null, parameters.FK_Person, parameters.FK_Client);
                    // No returned groups means one success result; otherwise the next line adds
                    // one failure per group.
                    if (overlappingGroups.Count == 0)
                        result.Add(CreateCheckResult(errorCol, "GruppenUeberEinstimmung", true));
                    result.AddRange(overlappingGroups.Select(e => CreateCheckResult(errorCol, "GruppenUeberEinstimmung", false, e)));
                }

                // Warengruppe
                if (IsCheckEnabled("Warengruppe", EinteilungCheckType.Kontrollor, fromDirectEntry))
                {
                    // Keys joined without a trailing separator, e.g. "A|B".
                    var kdls = string.Join("|", GetKDLsFromParam(parameters.KonZertDienstleistungen));

                    // Passes when the Warengruppe query returns no rows for these services, this
                    // inspector and the person.
                    result.Add(CreateCheckResult(errorCol, "Warengruppe", CheckWarengruppe(kdls,
                        parameters.FK_Kontrollor, "K", parameters.FK_Person, parameters.FK_KonzertSaison.ToString())));
                }

                // Gruppenübereinstimmung Gruppe zu Warengruppe
                if (IsCheckEnabled("GruppenZuKDLUeberEinstimmung", EinteilungCheckType.Kontrollor, fromDirectEntry))
                {
                    // Same key list as the Warengruppe check; it is built again here because each
                    // block runs independently.
                    var kdls = string.Join("|", GetKDLsFromParam(parameters.KonZertDienstleistungen));
                    // The certifier slot is null so the query evaluates the inspector side.
                    var overlappingGroups = CheckGruppenZuKDLUeberEinstimmung(kdls, parameters.FK_Kontrollor, null, parameters.FK_Person);
                    result.Add(CreateCheckResult(errorCol, "GruppenZuKDLUeberEinstimmung", overlappingGroups.Item1, overlappingGroups.Item2));
                }
            }
            
            // Empty when no inspector is set, when inspector checks are all off, or when every
            // individual check is disabled.
            return result.ToArray();
        }

        /// <summary>
        /// Returns the service keys of all current rows as strings, in row order;
        /// FK_Konzertdienstleistung is used when present, otherwise PK_Konzertdienstleistung. An
        /// empty table gives an empty array.
        /// </summary>
        private string[] GetKDLsFromParam(DataTable dtKDL)
        {

            string pk_kdlColumn = "PK_Konzertdienstleistung";
            if (dtKDL.Columns.Contains("FK_Konzertdienstleistung"))
                pk_kdlColumn = "FK_Konzertdienstleistung";

            return dtKDL.Select().Select(dr => dr[pk_kdlColumn].ToString()).ToArray();
        }

        
        /// <summary>
        /// Uses the localization key "Kontrollor", falling back to "Kontrollor: " when the key is
        /// missing.
        /// </summary>
        public string GetKontrollorHeaderText(string currentErrorText, string personName, string name)
        {
            return GetHeaderText("Kontrollor", "Kontrollor: ", currentErrorText, personName, name);
        }


        /// <summary>
        /// Uses the localization key "Zertifizierer", falling back to "Zertifizierer: ".
        /// </summary>
        public string GetZertifiziererHeaderText(string currentErrorText, string personName , string name)
        {
            return GetHeaderText("Zertifizierer", "Zertifizierer: ", currentErrorText, personName, name);
        }

        /// <summary>
        /// Passes an empty name, so the middle line holds only the label; the fallback "OnAssign:"
        /// has no trailing space.
        /// </summary>
        public string GetOnAssignHeaderText(string currentErrorText, string personName)
        {
            return GetHeaderText("OnAssign", "OnAssign:", currentErrorText, personName, "");
        }


        /// <summary>
        /// Builds a three-line text: person name, then label plus name, then the current error
        /// text. A localized label gets ": " appended unless it already ends in a space or colon.
        /// Example: label "Kontrollor", personName "P", name "N", error "E" gives "P\nKontrollor:
        /// N\nE"; a stored label "Kontrollor:" stays as is, so the name follows the colon directly.
        /// </summary>
        public string GetHeaderText(string lngKey, string defaultText, string currentErrorText, string personName, string name)
        {
            string header = null;
            if (!LocObjectStore["KontrollEinteilung"].Contains(lngKey))
                header = defaultText;
            else
            {
                var hc = LocObjectStore["KontrollEinteilung"][lngKey].Text;
                if (!hc.EndsWith(" ") && !hc.EndsWith(":"))
                    hc += ": ";

                header = hc;
            }

            string txt = personName + "\n";
            txt += header + name + "\n" + currentErrorText;
            return txt;
        }


        /// <summary>
        /// Shortcut for results without extra text; the additional text becomes an empty string.
        /// </summary>
        private CheckResult CreateCheckResult(string errorCol, string checkName, bool success)
        {
            return CreateCheckResult(errorCol, checkName, success, "");
        }

        /// <summary>
        /// The result's Text is the raw check name, not a localized text; the result carries only
        /// that name, the success flag and the additional text.
        /// </summary>
        private CheckResult CreateCheckResult(string errorCol, string checkName, bool success, string additionalText)
        {
            string text = checkName;

            return new CheckResult()
            {
                Text = text,
                Success = success,
                AdditionalText = additionalText,
            };
        }



        

        /// <summary>
        /// Passes when the person is not on the negative list for this organ and role. A positive
        /// count in the first cell of the first row fails the check; no rows or a count of zero
        /// passes. The first cell must hold an int for the cast.
        /// </summary>
        public bool CheckNegOrganZuPerson(string pk, string fk_person, string art)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckNegListe");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_person, art });
                // The logic is inverted compared with most checks here: a positive count means a
                // conflict, so it fails.
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = false;
                else
                    result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes only when the query reports a positive count in the first cell, i.e. the
        /// inspector or certifier is cleared for this service in the given season; no rows means
        /// failure.
        /// </summary>
        public bool CheckDienstleistung(string pk, string fk_konzertdienstleistung, string art, string KonzertSaison)
        {
            
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject objCheck = getDataAccessObject("CheckKonZertDienstleistungZuAuftrag");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_konzertdienstleistung, art, KonzertSaison});
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes only when the first cell of the first row is a positive count for this organ,
        /// customer and role; no rows fails.
        /// </summary>
        public bool CheckSpezialgebiet(string pk, string fk_kunde, string art)
        {
            
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckSpezialgebiet");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_kunde, art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Evaluated per collective order: passes when the query returns a positive count in the
        /// first cell for this organ and role, otherwise fails.
        /// </summary>
        public bool CheckKontrollarten(string pk_kza, string pk, string art)
        {
            
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckKontrollarten");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk_kza, pk, art});
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        

        /// <summary>
        /// Passes when the query reports a positive count for the organ and customer in the first
        /// cell; no rows or zero fails.
        /// </summary>
        public bool CheckSprache(string pk, string fk_kunde, string art)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckSprache");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_kunde, art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// An open time range on either side passes without querying. Otherwise both times are sent
        /// as text in the current culture's default date format, and the check passes only when the
        /// first cell holds a positive count.
        /// </summary>
        public bool CheckVergabeZeit(string pk, DateTime? VonZeit, DateTime? BisZeit, string art)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                // This return inside the try still yields true; the query is never run for a
                // partial range.
                if (!VonZeit.HasValue || !BisZeit.HasValue)
                    return true;
                var objCheck = getDataAccessObject("CheckVergabeZeit");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, VonZeit.ToString(), BisZeit.ToString(), art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as CheckVergabeZeit but keyed by the customer, using its own query; a
        /// partial range passes without a query.
        /// </summary>
        public bool CheckVergabeZeitKunde(string pk, DateTime? VonZeit, DateTime? BisZeit, string art)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                if (!VonZeit.HasValue || !BisZeit.HasValue)
                    return true;
                var objCheck = getDataAccessObject("CheckVergabeZeitKunde");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, VonZeit.ToString(), BisZeit.ToString(), art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Checks the organ and the customer together against the time range; the parameter order
        /// sent is organ, customer, from, to, role.
        /// </summary>
        public bool CheckVergabeZeitKundeZuOrgan(string pk, string pk_kunde, DateTime? VonZeit, DateTime? BisZeit, string art)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                if (!VonZeit.HasValue || !BisZeit.HasValue)
                    return true;
                var objCheck = getDataAccessObject("CheckVergabeZeitKundeZuOrgan");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, pk_kunde, VonZeit.ToString(), BisZeit.ToString(), art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes when the first cell is a positive count for organ, person, role and season; no
        /// rows fails.
        /// </summary>
        public bool CheckKulturkategorien(string pk, string fk_person, string art, string KonzertSaison)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckKulturkategorien");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_person, art, KonzertSaison});
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the culture-category check but with its own query; a positive count in
        /// the first cell passes.
        /// </summary>
        public bool CheckTierkategorien(string pk, string fk_person, string art, string KonzertSaison)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckTierkategorien");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, fk_person, art, KonzertSaison });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Checks the organ's inspection limit for the season. The query gets the organ, role,
        /// season and the inspection types joined with "|", or null when there are none. Missing
        /// columns read as -1.
        /// </summary>
        public bool CheckMaxKontrollen(string pk, string art, string KonzertSaison, int rowCount, Guid[] fk_KontrollArtArr)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckMaxKontrollen");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, art, KonzertSaison, 
                    (fk_KontrollArtArr==null || fk_KontrollArtArr.Length==0)?null: string.Join("|", fk_KontrollArtArr)});
                // A query without rows fails the check.
                if (dtCheck.Rows.Count > 0)
                {
                    var max = dtCheck.Rows[0].FieldI<int>("MaxKontrollen", -1);
                    var current = dtCheck.Rows[0].FieldI<int>("Kontrollen", -1);
                    var returnedResult = dtCheck.Rows[0].FieldI<int>("Result", -1);

                    // A limit of zero or below, including a missing column read as -1, means no
                    // limit, so the check passes.
                    if (max <= 0)
                        return true;

                    // wenn bisher 45 Kontrollorhorchecks ok waren und jetzt 3 dazu kommen sollen, dann soll bei 47 ein Fehler zurückgegeben werden
                    else if (rowCount >= 0)
                        return (current + rowCount) <= max;
                    else
                        return returnedResult > 0;
                }
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes when the organ's preferred area covers the customer's postcode, i.e. the
        /// Bevorzugt column of the first row is positive; no rows fails.
        /// </summary>
        public bool CheckGebietBevorzugt(string pk, string plzKunde)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("Checkgebiet");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, plzKunde });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Bevorzugt"] > 0)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Die Fehlertexte werden in der Liste zurück gegeben. Ist Liste (auch wenn die oben deklarierte nicht) leer, dann ist alles OK
        /// </summary>
        public List<string> CheckGruppenUeberEinstimmung(string fk_kontrollor, string fk_Zertifizierer, string fk_person, int FK_Client)
        {
            // The data-access object gets FK_Client before GetDaten, and "0" is always sent as the
            // fourth parameter. Each returned row adds its ErrorGroup text, so duplicate texts are
            // kept and a query without rows yields an empty list.
            List<string> result = new List<string>();
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckGruppenUeberEinstimmung");
                objCheck.FK_Client = FK_Client;
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_Zertifizierer, fk_person, "0" });
                if (dtCheck.Rows.Count > 0)
                    result.AddRange(dtCheck.Rows.Cast<DataRow>().Select(row => row["ErrorGroup"].ToString()));
                
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes only when the Wert column of the first row is exactly 1; any other value or no
        /// rows fails.
        /// </summary>
        public bool CheckPreferredAreaCountry(string fk_kontrollor, string fk_person)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckPreferredAreaCountry");
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_person });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Wert"] == 1)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Same rule as the preferred-country check: the Wert column must be exactly 1 to pass,
        /// using its own query.
        /// </summary>
        public bool CheckRestrictedAreaCountry(string fk_kontrollor, string fk_person)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckRestrictedAreaCountry");
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_person });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Wert"] == 1)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Uses the same "Checkgebiet" query as CheckGebietBevorzugt but reads Eingeschraenkt, with
        /// inverted logic: a positive value fails and no rows passes. Each of the two checks runs
        /// the query separately.
        /// </summary>
        public bool CheckGebietEingeschraenkt(string pk, string plzKunde)
        {
            bool result = false;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("Checkgebiet");
                DataTable dtCheck = objCheck.GetDaten(new string[] { pk, plzKunde });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Eingeschraenkt"] > 0)
                    result = false;
                else
                    result =true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Runs without a try block, so any exception from the query reaches the caller unchanged.
        /// The service keys are joined with "|" (an empty array gives an empty string) and the
        /// inspection types are sent as null when there are none. A positive Eingeschraenkt value
        /// in the first row passes.
        /// </summary>
        public bool CheckKoVorjahre(string fk_kontrollor, string fk_Konzertsaison, string fk_Konzertsammelauftrag, string fk_Kunde, string[] FK_KDLs, Guid[] fk_KontrollArtArr)
        {
            bool result = false;
            
            IDataAccessObject objCheck = getDataAccessObject("CheckKoVorjahr");
            DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_Konzertsaison, fk_Konzertsammelauftrag, 
                fk_Kunde, string.Join("|", FK_KDLs), 
                    (fk_KontrollArtArr == null || fk_KontrollArtArr.Length == 0) ? null : string.Join("|", fk_KontrollArtArr) });
            if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Eingeschraenkt"] > 0)
                result = true;
            else
                result = false;
            return result;
        }

        /// <summary>
        /// Returns a count, not a pass flag: the first cell when it is positive, otherwise 0, so a
        /// negative count or no rows both give 0.
        /// </summary>
        public int CheckVorjahrskontrollen(string fk_kontrollor, string fk_kunde, string art)
        {
            int result = 0;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("CheckVorjahrskontrollen");
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_kunde, art });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = (int)dtCheck.Rows[0][0];
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Like CheckKoVorjahre it has no try block; the inspection types are sent as null when
        /// empty, and it passes only when Wert is exactly 1.
        /// </summary>
        public bool CheckMaxVorjahrskontrollen(string fk_kontrollor, string fk_kunde, string art, Guid[] fk_KontrollArtArr)
        {
            bool result = false;

            IDataAccessObject objCheck = getDataAccessObject("CheckMaxVorjahrskontrollen");
            DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, 
                fk_kunde, art, 
                    (fk_KontrollArtArr == null || fk_KontrollArtArr.Length == 0) ? null : string.Join("|", fk_KontrollArtArr) });
            if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Wert"] == 1)
                result = true;
            else
                result = false;
            return result;
        }

        /// <summary>
        /// Returns the first cell as a count when positive, and 0 for no rows, zero or negative
        /// values.
        /// </summary>
        public int CheckPartnerbetriebe(string fk_kontrollor, string fk_person, string art, string KonzertSaison)
        {
            int result = 0;
            DataSet ds = new DataSet();
            try
            {
                var objCheck = getDataAccessObject("Checkpartnerbetriebe");
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_person, art, KonzertSaison });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0][0] > 0)
                    result = (int)dtCheck.Rows[0][0];
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Resolves both keys to the persons behind them, each within its own role group, and
        /// passes only when they differ. Example: one person acting as both inspector and certifier
        /// fails; if both lookups return the same value, including both null, the check fails too.
        /// </summary>
        public bool CheckKoNotZe(string fk_kontrollor, string fk_Zertifizierer)
        {
            bool result = false;
            try
            {
                string fk_personKo = GetFK_Person(TB.toGuid(fk_kontrollor), SystemGruppenEnum.Kontrollor);
                string fk_personZe = GetFK_Person(TB.toGuid(fk_Zertifizierer), SystemGruppenEnum.Zertifizierer);

                if(fk_personKo != fk_personZe)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Passes only when Wert in the first row is exactly 1 for this organ, person, role and
        /// season.
        /// </summary>
        public bool CheckKundenGruppen(string fk_kontrollor, string fk_person, string art, string KonzertSaison)
        {
            bool result = false;
            try
            {
                var objCheck = getDataAccessObject("CheckKundenGruppen");
                DataTable dtCheck = objCheck.GetDaten(new string[] { fk_kontrollor, fk_person, art, KonzertSaison });
                if (dtCheck.Rows.Count > 0 && (int)dtCheck.Rows[0]["Wert"] == 1)
                    result = true;
                else
                    result = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Guids are sent in their default hyphenated text form. The check passes only when the
        /// first row's OK column converts to true; no rows fails.
        /// </summary>
        public bool CheckNumberOfYears(Guid FK_KDL, Guid FK_Kontrollart, Guid FK_Saison, Guid FK_Kunde)
        {
            bool result = false;
            try
            {
                var objCheck = getDataAccessObject("CheckNumberOfYears");
                DataTable dtCheck = objCheck.GetDaten(new string[] { FK_KDL.ToString(), FK_Kontrollart.ToString(), FK_Saison.ToString(), FK_Kunde.ToString() });
                
                if (dtCheck.Rows.Count > 0)
                    if (Convert.ToBoolean(dtCheck.Rows[0]["OK"]))
                        result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Any returned row counts as a conflict, so the check passes only when the query returns
        /// nothing; the content of the rows is not read.
        /// </summary>
        public bool CheckWarengruppe(string kdls, string FK_Kontrollor, string art, string FK_Person, string FK_KonzertSaison)
        {

            bool result = false;
            try
            {
                var objCheck = getDataAccessObject("CheckWarengruppe");
                DataTable dtCheck = objCheck.GetDaten( new string[] { kdls, FK_Kontrollor, art, FK_Person, FK_KonzertSaison } );
                if (dtCheck.Rows.Count == 0)
                    result = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;

        }

        /// <summary>
        /// A returned row means a mismatch: the result is false plus the first row's InfoText,
        /// which Convert.ToString turns into an empty string for a database null. No rows gives
        /// true and an empty text.
        /// </summary>
        public Tuple<bool,string> CheckGruppenZuKDLUeberEinstimmung(string kdls, 
            string fk_Kontrollor, string fk_Zertifizierer,
            string FK_Person)
        {
            
            try
            {
                var dao = getDataAccessObject("CheckGruppenZuKDLUeberEinstimmung");
                DataTable dt = dao.GetDaten(new string[] { kdls, fk_Kontrollor, fk_Zertifizierer, FK_Person });
                if (dt.Rows.Count > 0)
                {
                    return new Tuple<bool, string>(false, Convert.ToString(dt.Rows[0]["InfoText"]));
                }
                else
                    return new Tuple<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        /// <summary>
        /// The first cell of the first row is cast directly to bool and must hold one; no rows
        /// fails. The table is disposed once the value is read.
        /// </summary>
        public bool CheckZEKontrollErgebnis(string fk_KZA, string fk_Zertifizierer)
        {
            try
            {
                var dao = getDataAccessObject("CheckZEKontrollErgebnis");
                using (DataTable dt = dao.GetDaten(new string[] { fk_KZA, fk_Zertifizierer }))
                {
                    if (dt.Rows.Count > 0)
                    {
                        return (bool)dt.Rows[0][0];
                    }
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the object prepared in the constructor and returns its table for the given
        /// collective order unchanged.
        /// </summary>
        public DataTable GetKontrollDetailAuftrag(string fk_sammelauftrag)
        {
            return objKonZertauftrag.GetDaten(new string[] { fk_sammelauftrag });
        }

        

        /// <summary>
        /// The three roles a check can apply to; each maps to a flag column in the check table:
        /// KontrollorCheck, ZertifiziererCheck and OnAssignCheck.
        /// </summary>
        public enum EinteilungCheckType 
        { 
            Kontrollor, 
            Zertifizierer,
            OnAssign
        }

        #region IDataLib Members

        /// <summary>
        /// Has an empty body, so changes made to CheckTable, such as Enabled flags, stay in memory
        /// only.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Assigns a new empty DataSet through DsMeta; through the static backing field this is
        /// shared with every other instance.
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
        }

        #endregion

        #region IDataLib Members


        /// <summary>
        /// Has an empty body; the check data is loaded in the constructor through addDsTable
        /// instead.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

       
        #endregion
    }
}
