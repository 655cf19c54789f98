/*
 * Holds the lookup data and working tables for assigning inspections. GetMetaDaten builds a static
 * metadata set that all instances share: statuses, countries, groups, priorities,
 * responsibilities, seasons, inspection bodies and staff per cost center, several of them with a
 * "---" row at index 0. The Get…ZuKST methods and GetDatenHauptverantwortliche later clear and
 * re-merge single staff tables. The constructor creates two in-memory tables for quick entry of
 * results. LoadKDLCombination fills them, SetAllKdlResult and SetAllBegruendung write choices into
 * them, and RefreshAllKdlResult rebuilds the "All" entries and the combined result of the
 * Guid.Empty row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValnoVio.eCInterfaces;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.KontrollEinteilung
{
    public class KontrollEinteilungAuftragsdaten : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one metadata set is shared by all instances of this class.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return KontrollEinteilungAuftragsdaten._dsMeta; }
            set { KontrollEinteilungAuftragsdaten._dsMeta = value; }
        }

        public KontrollEinteilungAuftragsdaten()
        {

            // The quick-entry tables must exist before LoadKDLCombination, ClearTables or the
            // SetAll methods run, because those index them by name without checking.
            this.CreateTables();
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();

            this.DsMeta.Tables.Add(this.GetHilfsDatenKontrollenStatus("KonZertStatus", true));
            this.DsMeta.Tables.Add(this.GetAlleNummernArten("NummernArten", true));
            this.DsMeta.Tables.Add(this.GetGruppen("0", "Gruppe", true, false, false));
            this.DsMeta.Tables.Add(this.GetAlleSprachenLand("Sprachen", true));

            this.DsMeta.Tables.Add(this.GetBundeslaender("Bundeslaender", true));

            this.DsMeta.Tables.Add(this.GetHilfsDatenLeer("Spezialgebiet", eCDataLib.StDeletedRow.Show));

            this.DsMeta.Tables.Add(this.GetHilfsDatenLeer("ErgebnisBegruendung", eCDataLib.StDeletedRow.Show));

            this.DsMeta.Tables.Add(this.GetHilfsDaten("KontrolldatenSchnellerfassungsFeld", eCDataLib.StDeletedRow.Show));

            // The lookup is passed through InsertRowForNothingSelected before it is added, like
            // the countries, staff and service-form tables below.
            DataTable fo = this.GetHilfsDaten("FO-Group", eCDataLib.StDeletedRow.Show);
            InsertRowForNothingSelected(fo);
            this.DsMeta.Tables.Add(fo);

            IDataAccessObject dao = getDataAccessObject("AlleLaenderUsed");
            // The single empty-string parameter asks the query for the countries in use; the
            // result is then renamed hilLaender.
            DataTable dtLand = dao.GetDaten(new string[] { "" });
            dtLand.TableName = "hilLaender";
            InsertRowForNothingSelected(dtLand);
            this.DsMeta.Tables.Add(dtLand);

            // Guid.Empty loads the staff lookups without a cost center or a preselected person.
            // Later calls with real keys replace the contents of the same tables.
            this.GetKontrollorZuKST(Guid.Empty.ToString(), Guid.Empty);

            this.GetZertifiziererZuKST(Guid.Empty.ToString(), Guid.Empty);

            this.GetBackofficeZuKst(Guid.Empty.ToString(), Guid.Empty);


            this.DsMeta.Tables.Add(this.GetHilfsDaten("KontrollAuftragPrioritaet", eCDataLib.StDeletedRow.Show));
            // GetHilfsDaten stores the table under a "hil" prefix, which is why it is read back as
            // hilKontrollAuftragPrioritaet. The copy gives a second, separately named table with
            // the same priorities.
            DataTable prio = this.DsMeta.Tables["hilKontrollAuftragPrioritaet"].Copy();
            prio.TableName = "hilKontrollAuftragPrioritaet2";
            this.DsMeta.Tables.Add(prio);

            IDataAccessObject daoVerantwortlichkeit = getDataAccessObject("Verantwortlichkeit");
            DataTable tblVerantwortlichkeitenArt = daoVerantwortlichkeit.GetDaten();
            tblVerantwortlichkeitenArt.TableName = "hilVerantwortlichkeitenArt";


            DataRow leerRowVerantw = tblVerantwortlichkeitenArt.NewRow();
            leerRowVerantw["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
            // Columns after the first are made nullable and writable, so the blank row can be
            // inserted with only its key and label set. Column 0 is taken to be the key.
            for (int i = 1; i < tblVerantwortlichkeitenArt.Columns.Count; i++)
            {
                tblVerantwortlichkeitenArt.Columns[i].AllowDBNull = true;
                tblVerantwortlichkeitenArt.Columns[i].ReadOnly = false;
            }
            leerRowVerantw["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
            leerRowVerantw["Verantwortlich"] = "---";
            // Inserting at index 0 puts the "---" row first in bound lists.
            tblVerantwortlichkeitenArt.Rows.InsertAt(leerRowVerantw, 0);





            this.DsMeta.Tables.Add(tblVerantwortlichkeitenArt);

            IDataAccessObject daoKZA = getDataAccessObject("AlleKonZertArten");
            DataTable tblKontrollArten = daoKZA.GetDaten("00000000-0000-0000-0000-000000000001");
            tblKontrollArten.TableName = "hilKontrollArten";

            this.DsMeta.Tables.Add(tblKontrollArten);

            DataTable tblAlleKonZertSaisonen = this.GetAlleKonZertSaisonen("KonZertSaisonen");
            // The table is already in the set when the blank row is added. Because it is the same
            // instance, the row still appears there.
            this.DsMeta.Tables.Add(tblAlleKonZertSaisonen);

            DataRow leerRowKonZertSaisonen = tblAlleKonZertSaisonen.NewRow();
            leerRowKonZertSaisonen["PK_KonZertSaison"] = new Guid(LeerGuid);
            for (int i = 1; i < tblAlleKonZertSaisonen.Columns.Count; i++)
            {
                tblAlleKonZertSaisonen.Columns[i].AllowDBNull = true;
                tblAlleKonZertSaisonen.Columns[i].ReadOnly = false;
            }
            leerRowKonZertSaisonen["Bezeichnung"] = "---";
            tblAlleKonZertSaisonen.Rows.InsertAt(leerRowKonZertSaisonen, 0);

            DataTable tblAlleKontrollstellen = this.GetAlleKontrollstellen("KontrollStelle");

            DataRow leerRowKontrollstellen = tblAlleKontrollstellen.NewRow();
            leerRowKontrollstellen["PK_KontrollStelle"] = new Guid(LeerGuid);
            for (int i = 1; i < tblAlleKontrollstellen.Columns.Count; i++)
            {
                tblAlleKontrollstellen.Columns[i].AllowDBNull = true;
                tblAlleKontrollstellen.Columns[i].ReadOnly = false;
            }
            leerRowKontrollstellen["Bezeichnung"] = "---";
            tblAlleKontrollstellen.Rows.InsertAt(leerRowKontrollstellen, 0);

            this.DsMeta.Tables.Add(tblAlleKontrollstellen);

            // Befüllen für die Combo box in der Suchemaske für dei Masterservices
            IDataAccessObject daoKst = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
            DataTable dtKstZuForm = daoKst.GetDaten();
            // The "hil" prefix is added to whatever name the data access object gave the table, so
            // the name follows the same scheme as the other lookups.
            dtKstZuForm.TableName = "hil" + dtKstZuForm.TableName;
            InsertRowForNothingSelected(dtKstZuForm);
            DsMeta.Tables.Add(dtKstZuForm);

            // The initial load uses empty keys; a screen calls the method again with a person and
            // the current main responsible.
            this.GetDatenHauptverantwortliche(Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Loads the inspectors for a cost center. The existing table is cleared first, because
        /// Merge only adds or updates rows by key, so inspectors of the previous cost center would
        /// otherwise remain. Merging into the table with the same name keeps that DataTable
        /// instance, so controls bound to it stay attached.
        /// </summary>
        public void GetKontrollorZuKST(string pk_KST, Guid FK_Kontrollor)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollorZuKSt");
            DataTable dtKontrollore = dao.GetDaten(pk_KST, "00000000-0000-0000-0000-000000000001", FK_Kontrollor.ToString());
            dtKontrollore.TableName = "hilAlleKontrollore";
            InsertRowForNothingSelected(dtKontrollore);
            if (this.DsMeta.Tables.Contains("hilAlleKontrollore"))
                this.DsMeta.Tables["hilAlleKontrollore"].Clear();
            this.DsMeta.Merge(dtKontrollore);
        }

        /// <summary>
        /// Same clear-and-merge scheme as GetKontrollorZuKST, for hilAlleZertifizierer.
        /// </summary>
        public void GetZertifiziererZuKST(string pk_KST, Guid FK_Zertifizierer)
        {
            IDataAccessObject dao = getDataAccessObject("ZertifiziererZuKSt");
            DataTable dtKontrollore = dao.GetDaten(pk_KST, FK_Zertifizierer.ToString());
            dtKontrollore.TableName = "hilAlleZertifizierer";
            InsertRowForNothingSelected(dtKontrollore);
            if (this.DsMeta.Tables.Contains("hilAlleZertifizierer"))
                this.DsMeta.Tables["hilAlleZertifizierer"].Clear();
            this.DsMeta.Merge(dtKontrollore);
        }

        /// <summary>
        /// Same clear-and-merge scheme, for hilBackoffice.
        /// </summary>
        public void GetBackofficeZuKst(string pk_Kst, Guid FK_BackOffice)
        {
            IDataAccessObject dao = getDataAccessObject("BackofficeZuKSt");
            DataTable dtBackOffice = dao.GetDaten(pk_Kst, FK_BackOffice.ToString());
            dtBackOffice.TableName = "hilBackoffice";
            InsertRowForNothingSelected(dtBackOffice);
            if (this.DsMeta.Tables.Contains("hilBackoffice"))
                this.DsMeta.Tables["hilBackoffice"].Clear();
            this.DsMeta.Merge(dtBackOffice);
        }

        /// <summary>
        /// Finds all inspection bodies for kunden for given list of inspection services and season.
        /// </summary>
        /// <param name="FK_Kunden">Primary keys of <b>Kunde</b> objects.</param>
        /// <param name="FK_KonzertDienstleistungen">List of <b>KonzertDienstleistung</b> objects.</param>
        /// <param name="FK_KonzertSaison">One primary key of a <b>KonzertSaison</b> object.</param>
        public DataTable GetKontrollEinteilungInspectionBodies(Guid[] FK_Kunden, Guid[] FK_KonzertDienstleistungen, Guid FK_KonzertSaison)
        {
            IDataAccessObject dao = this.getDataAccessObject("KontrollEinteilungInspectionBodies");
            // Keys are joined with no separator, so each Guid adds its 36-character default form.
            // Two customers give a 72-character string. Null arrays throw in Select.
            return dao.GetDaten(
                string.Join("", FK_Kunden.Select(k => k.ToString()).ToArray()),
                string.Join("", FK_KonzertDienstleistungen.Select(k => k.ToString()).ToArray()),
                FK_KonzertSaison.ToString());
        }

        public void GetKonZertDienstLeistungZuKontrollStelle(Guid FK_KontrollStelle, Guid FK_KonzertSaison, Guid MasterService, bool selbstauskunft)
        {
            // Shorthand that excludes deleted services (IncludeDel false).
            this.GetKonZertDienstLeistungZuKontrollStelle(FK_KontrollStelle, FK_KonzertSaison, MasterService, selbstauskunft, false);
        }

        public void GetKonZertDienstLeistungZuKontrollStelle(Guid FK_KontrollStelle, Guid FK_KonzertSaison, Guid MasterService, bool selbstauskunft, bool IncludeDel)
        {
            IDataAccessObject daoKdlkst = getDataAccessObject("KonZertDienstLeistungZuKontrollStelleMasterService");
            // The boolean flags go to the query as "1"/"0"; the last argument is always "-1".
            DataTable dtKdlkst = daoKdlkst.GetDaten(
                FK_KontrollStelle.ToString(),
                FK_KonzertSaison.ToString(),
                MasterService.ToString(),
                selbstauskunft ? "1" : "0",
                IncludeDel ? "1" : "0",
                "-1");

            dtKdlkst.TableName = "hilKonZertDienstleistungen";

            // Before the reload, the keys of rows ticked in JaNein are remembered so the selection
            // survives the refresh.
            var alreadySelected = DsDaten.Tables.Contains("hilKonZertDienstleistungen")
                ? DsDaten.Tables["hilKonZertDienstleistungen"].Select("JaNein = true").Select(dr => (Guid)dr["PK_KonzertDienstleistung"]).ToArray()
                : null;

            // Clearing before the merge replaces the rows instead of mixing the old list with the
            // new one.
            if (DsDaten.Tables.Contains("hilKonZertDienstleistungen"))
                DsDaten.Tables["hilKonZertDienstleistungen"].Clear();

            this.DsDaten.Merge(dtKdlkst);

            if (alreadySelected != null)
            {
                foreach (var guid in alreadySelected)
                {
                    // Rows.Find needs a primary key on the merged table. Example: if A and B were
                    // ticked and the reload returns A and C, A stays ticked, B is gone and C is
                    // unticked.
                    var row = this.DsDaten.Tables["hilKonZertDienstleistungen"].Rows.Find(guid);
                    if (row != null)
                        row["JaNein"] = true;
                }
            }
            // Only the view hides inactive services; they stay in the table and Select still sees
            // them.
            this.DsDaten.Tables["hilKonZertDienstleistungen"].DefaultView.RowFilter = "Aktiv = true";
        }


        public void GetKontrollarten(string kdlString)
        {
            IDataAccessObject dao = getDataAccessObject("AlleKonZertArten");
            DataTable kdl = dao.GetDaten(kdlString);
            kdl.TableName = "hilKontrollArten";
            // The key on the first column lets Merge match existing rows instead of appending
            // duplicates.
            kdl.PrimaryKey = new DataColumn[] { kdl.Columns[0] };

            // Expects a table named hilKontrollArten in DsMetaDaten, as GetMetaDaten adds;
            // otherwise this line throws.
            this.DsMetaDaten.Tables["hilKontrollArten"].Clear();
            this.DsMetaDaten.Merge(kdl);
        }

        public void GetCostCenterToInspectionOrder(string fk_kza)
        {
            var dao = getDataAccessObject("CostCenterToInspectionOrder");
            var tblCostCenter = dao.GetDaten(fk_kza);
            // The result is merged under whatever table name the query returns.
            DsDaten.Merge(tblCostCenter);
        }

        public DataTable LoadLeitfadenReihungZuKZA(Guid[] fk_KZAArr)
        {
            // Keys are joined with "|", so two keys give "guid1|guid2".
            var lst = string.Join("|", fk_KZAArr);
            var result = InsertRowForNothingSelected(addDsTable(
                "LeitfadenReihungZuKZA", "LeitfadenReihungCmb", true, false, lst));
            return result;
        }

        public DataTable LoadLeitfadenReihungZuKDL(Guid[] fk_KDL, Guid fk_LeitfadenReihung)
        {
            var lst = string.Join("|", fk_KDL);
            // The existing combo table, if any, is held so its notifications, index upkeep and
            // constraints can be suspended while it is reloaded.
            var dt = this.DsDaten.Tables["LeitfadenReihungCmb"];

            // disable notifications
            if (dt != null) dt.BeginLoadData();

            // Loaded into LeitfadenReihungCmb, the same table LoadLeitfadenReihungZuKZA fills, so
            // both methods replace one combo source.
            var result = this.addDsTable("LeitfadenReihungZuKDL", "LeitfadenReihungCmb", true, false, lst, fk_LeitfadenReihung.ToString());
            
            InsertRowForNothingSelected(result);

            // restore notifications
            if (dt != null) dt.EndLoadData();

            // prevent DataSet set dirty
            result.AcceptChanges();

            return result;
        }

        /// <summary>
        /// Lädt die Kontrolldaten Schnellerfassung.
        /// </summary>
        /// <param name="idKDLsKe">Guids of kontrollerfassungen and comments</param>
        /// <param name="idKAs">List of idKAs</param>
        public void LoadKDLCombination(Dictionary<string, string> idKDLsKe, string[] idKAs)
        {
            // Removes everything from the previous load except the Guid.Empty "Zall" row of the
            // result table.
            this.ClearTables();

            IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungKDL");
            // The dictionary keys (service ids) and the idKAs are each joined with "|" into the
            // two search parameters.
            this.DsDaten.Merge(dao.GetDatenSuche(new string[] { string.Join("|", idKDLsKe.Keys.ToArray()), string.Join("|", idKAs) }));

            DataTable resultTable = this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            DataTable viewTable = this.DsDaten.Tables["KontrollErgebnisView"];
            // Makes sure the view has a Guid.Empty "---" entry with status 0, the choice that
            // stands for no result.
            DataRow row = viewTable.Rows.Find(Guid.Empty);
            if (row == null)
                viewTable.LoadDataRow(new object[] { Guid.Empty, "---", 0, DBNull.Value }, true);

            foreach (DataRow R in DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Rows)
            {
                string pkKDL = Convert.ToString(R["FK_KonZertDienstleistung"]);

                // Uses the dictionary value for this service if it is non-empty, otherwise
                // Guid.Empty. It becomes the fourth value of the row, which fills
                // FK_KontrollErgebnis.
                string comment = idKDLsKe.ContainsKey(pkKDL) && idKDLsKe[pkKDL] != String.Empty 
                               ? idKDLsKe[pkKDL]
                               : Guid.Empty.ToString();

                // The source can hold several rows per service, one per possible result, so Find
                // keeps it to one result row per service.
                DataRow drKDL = resultTable.Rows.Find(R["FK_KonZertDienstleistung"]);
                if (drKDL == null)
                    resultTable.LoadDataRow(new object[] { pkKDL, R["FK_KOntrollart"], R["BezeichnungKDL"], comment }, true);

                // Services with no possible result only get their result row, with no view entry.
                if (R.IsNull("FK_KontrollErgebnis"))
                    continue;

                // Each distinct result is added to the view only once.
                row = viewTable.Rows.Find(R["FK_KontrollErgebnis"]);
                if (row == null)
                    viewTable.LoadDataRow(new object[] { R["FK_KontrollErgebnis"], R["BezeichnungErg"], R["FK_STKontrollErgebnis"], R["FK_WFStatus"] }, true);
            }
        }

        public DataTable RefreshReviewer(Guid fk_Reviewer, Guid fk_KontrollStelle)
        {
            var result = addDsTable(
                "SelbstAuskunftReviewerSuche", "AlleReviewer", true, fk_Reviewer.ToString(), fk_KontrollStelle.ToString());
            // The reviewer list is reloaded with the current reviewer and inspection body, then
            // passed through InsertRowForNothingSelected before it is returned.
            InsertRowForNothingSelected(result);
            return result;
        }

        public void GetDatenHauptverantwortliche(Guid pk_person, Guid pk_HV_Current)
        {
            IDataAccessObject dao = getDataAccessObject("Hauptverantwortlicher");
            // Queried with the person and the current main responsible; like the staff lookups,
            // the old table is cleared and replaced.
            DataTable Hauptverantwortliche = dao.GetDaten( pk_person.ToString(), pk_HV_Current.ToString());
            Hauptverantwortliche.TableName = "hilHauptverantwortlicher";
            InsertRowForNothingSelected(Hauptverantwortliche);

            if (this.DsMeta.Tables.Contains("hilHauptverantwortlicher"))
                this.DsMeta.Tables["hilHauptverantwortlicher"].Clear();
            this.DsMeta.Merge(Hauptverantwortliche);
        }

        public void Update()
        {
        }

        public void GetDaten(string[] param)
        {
        }

        #region private

        /// <summary>
        /// Sets the reason on every result row whose key string is in rowIds. Keys are compared as
        /// Guid.ToString(), that is lowercase with hyphens, so the ids must use that form. An empty
        /// array changes nothing.
        /// </summary>
        public void SetAllBegruendung(string[] rowIds, int FK_Begruendung)
        {
            DataTable dt = this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];

            List<string> ids = new List<string>(rowIds);
            foreach (DataRow dr in dt.Rows)
            {
                if (!ids.Contains(dr["PK_KonZertDienstleistung"].ToString())) continue;

                dr["FK_Begruendung"] = FK_Begruendung;
            }
        }

        /// <summary>
        /// For each listed service, copies the result key of the first source row whose status
        /// equals the chosen code. Example: status 2 for service S finds S's row with
        /// FK_STKontrollErgebnis 2. A code of 0 resets to Guid.Empty, and a code the service does
        /// not offer throws.
        /// </summary>
        public void SetAllKdlResult(string[] rowIds, int FK_STKontrollErgebnis)
        {
            DataTable dt = this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];

            List<string> ids = new List<string>(rowIds);
            foreach (DataRow dr in dt.Rows)
            {
                if (!ids.Contains(dr["PK_KonZertDienstleistung"].ToString())) continue;

                // Alle, ohne auswahl
                if (FK_STKontrollErgebnis != 0)
                {
                    // Erfassung (FK_KontrollErgebnis) suchen die zur KAService (hier FK_KonZertDienstleistung)
                    // zum ausgewählten Stgus passt
                    DataRow[] rows = this.DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(
                        string.Format("FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'", dr["PK_KonZertDienstleistung"], FK_STKontrollErgebnis));

                    if (rows.Length == 0)
                        throw new Exception("Result could not be found!");

                    dr["FK_KontrollErgebnis"] = rows[0]["FK_KontrollErgebnis"];
                }
                else
                {
                    dr["FK_KontrollErgebnis"] = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Rebuilds the synthetic "All" rows in KontrollDatenSchnellerfassungKDL, then derives the
        /// result of the Guid.Empty row from the listed services.
        /// </summary>
        public void RefreshAllKdlResult(string[] rowIds)
        {
            DataTable result = this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            DataTable view = this.DsDaten.Tables["KontrollErgebnisView"];

            // Alle "Alle"-DLs löschen
            var dt = DsDaten.Tables["KontrollDatenSchnellerfassungKDL"];
            foreach (var row in dt.Select(string.Format("FK_KonZertDienstleistung = '{0}'", Guid.Empty)))
                row.Delete();
            // AcceptChanges takes the deleted rows out of the table instead of keeping them as
            // deleted rows.
            DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].AcceptChanges();

            // Alle "Alle" Zeilen neu generieren
            List<string> ids = new List<string>(rowIds);
            // The "---" entry always gets an All row. Any other result gets one only if every
            // listed service that has options offers its status. Example: A offers 1 and 2 and B
            // offers 1, so only status 1 qualifies.
            foreach (DataRow row in view.Rows)
            {
                bool addzeile = true;
                if ((Guid)row["PK_KontrollErgebnis"] != Guid.Empty)
                {
                    // eigabefelder mit eingaben: nur, wenn für alle eingaben etwas gefunden wird
                    foreach (DataRow dr in result.Rows)
                    {
                        if ((Guid)dr["PK_KonZertDienstleistung"] == Guid.Empty) continue;

                        // nur die angezeigten elemente verarbeiten
                        if (!ids.Contains(dr["PK_KonZertDienstleistung"].ToString())) continue;

                        // nur fallsinhalt eingict wurde
                        if (DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format(
                            "FK_KonZertDienstleistung = '{0}'", dr["PK_KonZertDienstleistung"])).Length == 0)
                            continue;

                        // suchen ob irgendein eintrag besteht
                        if (DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format(
                            "FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'",
                            dr["PK_KonZertDienstleistung"], row["FK_STKontrollErgebnis"])).Length == 0)
                        {
                            addzeile = false;
                            break;
                        }
                    }
                }

                // Alle-Zeile hinzufügen für gefundene kombinationem beendet
                if (addzeile)
                {
                    // Adds at most one All row per status. The values follow the column order: new
                    // key, service Guid.Empty, label "All", result key, result label, status.
                    if (DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format(
                        "FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'",
                        Guid.Empty, row["FK_STKontrollErgebnis"])).Length == 0)
                        DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].LoadDataRow(new object[] {Guid.NewGuid(),
                            Guid.Empty, "All", row["PK_KontrollErgebnis"], row["Bezeichnung"], row["FK_STKontrollErgebnis"]}, true);
                }
            }

            // Wiederherstellen des "Alle" ergebnisses (wenn verfügbar)
            int resultIndex = -1;
            // alle felder prüfen
            foreach (DataRow dr in DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Rows)
            {
                // nur angezeigte felder prüfen
                if (!ids.Contains(dr["PK_KonZertDienstleistung"].ToString())) continue;
                if (dr.IsNull("FK_KontrollErgebnis")) continue;

                DataRow row = view.Rows.Find(dr["FK_KontrollErgebnis"]);
                if (row == null) { resultIndex = 0; break; }

                // A Guid.Empty result finds the "---" view row with status 0, so any listed row
                // left empty pushes the outcome to 0 unless all are empty.
                if (resultIndex < 0) resultIndex = (int)row["FK_STKontrollErgebnis"];
                if (resultIndex != (int)row["FK_STKontrollErgebnis"]) { resultIndex = 0; break; }
            }
            // ex wurde etwas gefunden
            if (resultIndex >= 0)
            {
                // The outcome selects the All row with that status, and the Guid.Empty result row
                // takes over its result key. Expects such an All row to exist.
                DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Rows.Find(Guid.Empty)["FK_KontrollErgebnis"] =
                    DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format(
                    "FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'",
                    Guid.Empty, resultIndex))[0]["FK_KontrollErgebnis"];
            }
        }

        /// <summary>
        /// Clears the view and the source rows. Result rows other than the Guid.Empty row are
        /// deleted and then accepted, so they are removed and not left as pending deletions.
        /// </summary>
        private void ClearTables()
        {
            this.DsDaten.Tables["KontrollErgebnisView"].Clear();

            // The source table only exists after the first LoadKDLCombination merge, hence the
            // check.
            if( DsDaten.Tables.Contains("KontrollDatenSchnellerfassungKDL") )
                this.DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Clear();

            foreach (DataRow r in this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Select(
                string.Format("PK_KonZertDienstleistung <> '{0}'", Guid.Empty)))
                r.Delete();

            this.DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].AcceptChanges();
        }

        private void CreateTables()
        {
            DataTable kErgebnis = this.DsDaten.Tables.Add("KontrollDatenSchnellErfassungKontrollErgebnis");
            kErgebnis.Columns.Add("PK_KonZertDienstleistung", typeof(Guid));
            kErgebnis.Columns.Add("FK_KontrollArt", typeof(Guid));
            kErgebnis.Columns.Add("Bezeichnung", typeof(string));
            kErgebnis.Columns.Add("FK_KontrollErgebnis", typeof(Guid));
            kErgebnis.Columns.Add("FK_Begruendung", typeof(int));
            kErgebnis.PrimaryKey = new DataColumn[] { kErgebnis.Columns["PK_KonZertDienstleistung"] };
            kErgebnis.DefaultView.Sort = "Bezeichnung";
            // The permanent Guid.Empty row stands for all services. Because the default view sorts
            // by Bezeichnung, its "Zall" label sorts after labels starting A–Y. FK_Begruendung
            // stays null.
            kErgebnis.LoadDataRow(new object[] { Guid.Empty, Guid.Empty, "Zall", Guid.Empty }, true);

            DataTable Result = this.DsDaten.Tables.Add("KontrollErgebnisView");
            Result.Columns.Add("PK_KontrollErgebnis", typeof(Guid));
            Result.Columns.Add("Bezeichnung", typeof(string));
            Result.Columns.Add("FK_STKontrollErgebnis", typeof(int));
            Result.Columns.Add("FK_WfStatus", typeof(Guid));
            Result.DefaultView.Sort = "Bezeichnung";
            // The primary key lets LoadKDLCombination and RefreshAllKdlResult look up view rows
            // with Rows.Find.
            Result.PrimaryKey = new DataColumn[] { Result.Columns["PK_KontrollErgebnis"] };
        }
        #endregion
    }
}
