/*
 * Loads one sales or purchase declaration into the inherited DataSet, recalculates its license
 * fees and totals, and saves them again. GetDaten loads the main row and picks the declaration
 * type, which through checkMetaLanguage can switch TableName. GetDatenAbsatzPosten must run after
 * it, because it names the turnover and deduction position tables and their one-row sum tables
 * after TableName. calcValues passes both position tables through berechneBeruecksichtigtenBetrag,
 * which totals each row into an AbsatzPostenSummen in declaration currency, settlement currency
 * ("Verr") and rounding difference ("RD"). It then writes those totals into the main row. Update
 * saves the main table and both position tables in one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using IDataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class UmsatzDeklaration : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every UmsatzDeklaration instance shares this one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Points the base-class hook at the shared static field above.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Builds a fresh metadata DataSet with four lookup tables: articles renamed to hilArtikel,
        /// two currency tables, and the language table keyed on Sprache.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            IDataAccessObject dao = getDataAccessObject("UmsatzDeklarationArtikel");
            DataTable hilart = dao.GetDaten();
            // The table is renamed because tables in a DataSet are found by name, and the names in
            // one DataSet must be unique.
            hilart.TableName = "hilArtikel";
            dsMeta.Tables.Add(hilart);

            dsMeta.Tables.Add(getDataAccessObject("Waehrung").GetDaten("hilVerWaehrung"));
            dsMeta.Tables.Add(getDataAccessObject("WaehrungCmb").GetDaten("hilDekWaehrung"));

            DataTable hilSprache = GetAlleSprachen("Sprache", false);
            // A primary key on Sprache makes Rows.Find possible. Setting it throws if the loaded
            // languages contain duplicate codes.
            hilSprache.PrimaryKey = new[] { hilSprache.Columns["Sprache"] };
            dsMeta.Tables.Add(hilSprache);
        }

        /// <summary>
        /// Starts as a sales declaration on table "UmsatzDeklaration". GetDaten can later switch
        /// both to the purchase variant.
        /// </summary>
        public UmsatzDeklaration(UmsatzDeklerationsParameter umsatzDeklerationsParameter)
        {
            DeklarationTyp = UmsatzdeklarationTypEnum.Umsatzdeklaration;
            TableName = "UmsatzDeklaration";
            UmsatzDeklerationsParameter = umsatzDeklerationsParameter;
        }

        /// <summary>
        /// Gibt den Namen der von der Klasse verwendeten Basistabelle zurück, abhängig vom Deklarationstyp (Enum).
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Gibt den gesetzten Deklarationstyp zurück (Bezug oder Umsatz).
        /// </summary>
        public UmsatzdeklarationTypEnum DeklarationTyp { get; private set; }

        /// <summary>
        /// Gibt den vom Konstrukor gesetzen Deklarations-Parameter zurück.
        /// </summary>
        public UmsatzDeklerationsParameter UmsatzDeklerationsParameter { get; set; }

        /// <summary>
        /// Gibt die Deklarations-Haupttabelle zurück.
        /// </summary>
        public DataTable DtUmsatzDeklaration
        {
            // Returns null until a table with the current TableName has been added, because
            // DataTableCollection returns null for unknown names.
            get { return DsDaten.Tables[TableName]; }
        }

        /// <summary>
        /// Gibt die Umsatz-Absatzposten-Einzeltabelle, ohne Summentabelle, zurück.
        /// </summary>
        public DataTable DtUmsatzDeklarationUmsatz
        {
            // Resolved by the TableName at call time, for example "BezugsdeklarationUmsatz" after
            // GetDaten detected a purchase declaration.
            get { return DsDaten.Tables[TableName + "Umsatz"]; }
        }

        /// <summary>
        /// Gibt die Abzug-Absatzposten-Einzeltabelle, ohne Summentabelle, zurück.
        /// </summary>
        public DataTable DtUmsatzDeklarationAbzug
        {
            get { return DsDaten.Tables[TableName + "Abzug"]; }
        }

        /// <summary>
        /// Gibt die Deklarations-Währung aus der Deklarations-Haupttabelle zurück.
        /// </summary>
        public string DeklarationWaehrung
        {
            // Requires a loaded main row. getUmsatzDeklarationRow returns null otherwise, and the
            // indexer on null throws.
            get { return getUmsatzDeklarationRow()["DeklarationWaehrung"].ToString(); }
        }

        /// <summary>
        /// Gibt den Deklarations-Buchkurs aus der Deklarations-Haupttabelle zurück.
        /// </summary>
        public decimal DeklarationBuchkurs
        {
            // DBNull falls back to 1, so a missing rate leaves amounts unchanged in value when
            // Umrechnen divides by it.
            get { return toDecimal(getUmsatzDeklarationRow()["DeklarationBuchKurs"], 1m); }
        }

        /// <summary>
        /// Gibt den Verrechnungs-Buchkurs aus der Deklarations-Haupttabelle zurück.
        /// </summary>
        public decimal VerrechnungsBuchkurs
        {
            get { return toDecimal(getUmsatzDeklarationRow()["BuchkursVerr"], 1m); }
        }

        /// <summary>
        /// Sets TableName from DeklarationTyp and returns it so the caller can rename its loaded
        /// table. Only the purchase type calls CheckLanguage, once each for the main, turnover and
        /// deduction table names, paired with their sales counterparts.
        /// </summary>
        private string checkMetaLanguage()
        {
            switch (DeklarationTyp)
            {
                case UmsatzdeklarationTypEnum.Bezugsdeklaration:
                    TableName = "Bezugsdeklaration";
                    CheckLanguage("Bezugsdeklaration", "UmsatzDeklaration");
                    CheckLanguage("BezugsdeklarationUmsatz", "UmsatzDeklarationUmsatz");
                    CheckLanguage("BezugsdeklarationAbzug", "UmsatzDeklarationAbzug");
                    break;
                case UmsatzdeklarationTypEnum.Umsatzdeklaration:
                default:
                    TableName = "UmsatzDeklaration";
                    break;
            }
            return TableName;
        }

        #region IDataLib Members

        /// <summary>
        /// Through the interface this overload loads nothing. Data is loaded with the Guid-based
        /// GetDaten and GetDatenAbsatzPosten.
        /// </summary>
        void IDataLib.GetDaten(string[] param) { }

        /// <summary>
        /// Holt sich das Deklarations-Haupttabellen-Dataset aus der Datenbank und fügt sie dem DataSet hinzu; lässt aber nur die Anmerkung-Spalte zum
        /// editieren zu.
        /// </summary>
        /// <param name="pk_UmsatzDeklarationLizenzGebuehr">Primary Key der gewünschten Deklaration der Tabelle "UmsatzDeklaration".</param>
        public void GetDatenNurAnmerkung(Guid pk_UmsatzDeklarationLizenzGebuehr)
        {
            // Passes the same flag values GetDaten uses outside AllowEdit. Unlike GetDaten, it
            // leaves DeklarationTyp and the table name as they are.
            string editierbar = "1";
            string selectedflag = "1";
            DataTable dt = addDsTable(
                "UmsatzDeklaration", TableName, //1. Festgelegter ProzedurenSchlüssel, 2. frei wählbarer Name für DataSet
                true, pk_UmsatzDeklarationLizenzGebuehr.ToString(), selectedflag, editierbar);   //Parameter für Prozedur
        }

        /// <summary>
        /// Holt sich alle Daten in der Deklarations-Maske aus der Datenbank und fügt sie dem DataSet hinzu.
        /// </summary>
        /// <param name="pk_UmsatzDeklarationLizenzGebuehr">Primary Key der gewünschten Deklaration der Tabelle "UmsatzDeklaration".</param>
        /// <param name="editModus">Bestimmt, ob alle Felder zum editieren freigegeben werden sollen.</param>
        public void GetDaten(Guid pk_UmsatzDeklarationLizenzGebuehr, UmsatzdeklarationEdit editModus)
        {
            //Falls sich der Loader neu refreshen soll, kann alles auf Editierbar gesetzt werden, ansonsten sind manche Felder in Abhängigkeit vom Status
            //Edit-gesperrt.
            string editierbar = "1";
            // AllowEdit sends "0" to the procedure, and every other mode sends "1".
            if (editModus == UmsatzdeklarationEdit.AllowEdit) editierbar = "0";
            string selectedflag = "1";    //Nimmt ausgewählte statt nicht ausgewählte Daten.
            DataTable dt = addDsTable(
                "UmsatzDeklaration", TableName, //1. Festgelegter ProzedurenSchlüssel, 2. frei wählbarer Name für DataSet
                true, pk_UmsatzDeklarationLizenzGebuehr.ToString(), selectedflag, editierbar);   //Parameter für Prozedur

            // Reset first so that reloading a different declaration does not keep a purchase type
            // left over from an earlier load.
            DeklarationTyp = UmsatzdeklarationTypEnum.Umsatzdeklaration;
            // Requires at least one returned row and an integer, non-null type column. Otherwise
            // the indexer or the cast throws.
            int deklarationTyp = (int)dt.Rows[0]["FK_UmsatzdeklarationTyp"];
            // Only this exact type code selects Bezugsdeklaration. Any other value, including
            // unknown ones, stays Umsatzdeklaration.
            if (deklarationTyp == 3065018)
            {
                DeklarationTyp = UmsatzdeklarationTypEnum.Bezugsdeklaration;
            }
            //Anhand des Deklarationstyps wird hier die Table umbenannt und neue Sprachspalten hinzugefügt.
            dt.TableName = checkMetaLanguage();
        }

        /// <summary>
        /// Chooses the text language in three steps: the given language; SprachePerson from the
        /// main row when init is set or the argument is empty; and the UI language of the logged-in
        /// user when the result is still empty or missing from hilSprache. It then loads the
        /// localised texts and adds them, with a nothing-selected row, to the data. Returns the
        /// language actually used.
        /// </summary>
        public string GetUmsatzDeklarationTexte(string sprache, bool init = false)
        {
            if (init || string.IsNullOrEmpty(sprache)) sprache = DtUmsatzDeklaration.Rows[0]["SprachePerson"].ToString();
            DataTable hilSprachen = DsMetaDaten.Tables["hilSprache"];
            // Requires a hilSprache table in DsMetaDaten. A language with no matching row there is
            // treated like an empty one.
            if (string.IsNullOrEmpty(sprache) || hilSprachen.Select(string.Format("Sprache = '{0}'", sprache)).Length == 0)
            {
                sprache = ((IUserLight)BusinessBaseObject.Ticket.User).SpracheUI;
            }
            // Passes a fixed key and the chosen language to the localisation data access and names
            // the result hilUmsatzdeklarationTexte.
            DataTable dtTemp = getDataAccessObject("StLocalisierung").GetDaten(new[] { "3028315", sprache }, "hilUmsatzdeklarationTexte");
            InsertRowForNothingSelected(dtTemp);
            dtTemp = addDsTable(dtTemp, true, false, false);
            return sprache;
        }

        /// <summary>
        /// Holt sich alle Daten für die Absatzposten-Gitter aus der Datenbank und fügt sie dem DataSet hinzu;
        /// zusätzlich wird die Absatzposten-Summentabelle dem DataSet hinzugefügt.
        /// </summary>
        /// <param name="fk_UmsatzDeklaration">Foreignkey der gewünschten Deklaration der Tabelle "UmsatzDeklaration".</param>
        /// <param name="editModus">Bestimmt, ob alle Felder zum editieren freigegeben werden sollen.</param>
        public void GetDatenAbsatzPosten(Guid fk_UmsatzDeklaration, UmsatzdeklarationEdit editModus)
        {
            string editierbar = "1";
            if (editModus == UmsatzdeklarationEdit.AllowEdit) editierbar = "0";
            var dt = addDsTable(
                "UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten", TableName + "Umsatz",
                true, fk_UmsatzDeklaration.ToString(), "1", editierbar);
            addSummTable(dt);
            dt = addDsTable(
                "UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten", TableName + "Abzug",
                true, fk_UmsatzDeklaration.ToString(), "0", editierbar);
            addSummTable(dt);
        }

        /// <summary>
        /// Creates a one-row sum table named after the given table plus "Summe", with the same
        /// schema (Clone copies columns and constraints, not rows). The single row is the one
        /// setSumData later fills.
        /// </summary>
        private DataTable addSummTable(DataTable dtToCopy)
        {
            string tablename = dtToCopy.TableName + "Summe";
            DataTable dt = DsDaten.Tables[tablename];
            // An existing sum table is returned unchanged. Adding a second table of the same name
            // would throw.
            if (dt != null) return dt;
            dt = dtToCopy.Clone();
            dt.TableName = tablename;
            DataRow dr = dt.NewRow();
            // Gives the placeholder row a key value. All other columns keep their defaults until
            // setSumData writes them.
            dr["PK_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten"] = Guid.Empty;
            dt.Rows.Add(dr);
            DsDaten.Tables.Add(dt);
            return dt;
        }

        /// <summary>
        /// Returns the export list from the "UmsatzDeklarationExports" data access, called with the
        /// fixed argument "0".
        /// </summary>
        public DataTable getExports()
        {
            return getDataAccessObject("UmsatzDeklarationExports").GetDaten(new[] { "0" });
        }

        /// <summary>
        /// Speichert alle Daten in die Datenbank.
        /// </summary>
        public void Update()
        {
            // Compares the declaration rate read before and after the main table is saved. Only if
            // they differ are the position rows in declaration currency given the new rate. All
            // three tables are saved in one transaction, which is rolled back on any exception
            // before that exception is rethrown unchanged.
            IDataAccessObject dao = getDataAccessObject("UmsatzDeklaration", true);
            IDataAccessObject dao_AbsatzPosten = getDataAccessObject("UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten", true);
            decimal vor = DeklarationBuchkurs;
            try
            {
                BeginnTran();
                // The main table is saved first and inside the transaction, so it commits or rolls
                // back together with the position tables.
                dao.Update(DtUmsatzDeklaration);
                decimal nachher = DeklarationBuchkurs;
                if (vor != nachher)
                {
                    setAbsetzpostenBuchkurs(DtUmsatzDeklarationUmsatz, nachher);
                    setAbsetzpostenBuchkurs(DtUmsatzDeklarationAbzug, nachher);
                }
                dao_AbsatzPosten.Update(DtUmsatzDeklarationUmsatz);
                dao_AbsatzPosten.Update(DtUmsatzDeklarationAbzug);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // A bare throw keeps the original exception and stack trace after the rollback.
                throw;
            }
        }

        /// <summary>
        /// Nur für "Anmerkung"-Feld in der Haupttabelle.
        /// Speichert alle Daten in die Datenbank.
        /// </summary>
        public void UpdateAnmerkung()
        {
            // Uses its own data-access key and saves only the main table. The position tables are
            // left untouched.
            IDataAccessObject dao = getDataAccessObject("UmsatzDeklaration_Anmerkung", true);
            try
            {
                BeginnTran();
                dao.Update(DtUmsatzDeklaration);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Sets the new rate only on rows that are not new and whose currency equals the
        /// declaration currency. Rows in other currencies keep their own rate. Example: the rate of
        /// currency A changes to 1.1, so every saved A row gets 1.1 and a B row keeps its rate.
        /// Returns the same table.
        /// </summary>
        private DataTable setAbsetzpostenBuchkurs(DataTable dt, decimal buchkursNachher)
        {
            DataRow[] drs = dt.Select(string.Format("IsNew = 0 and DeklarationWaehrung = '{0}'", DeklarationWaehrung));
            for (int i = 0; i < drs.Length; i++)
            {
                drs[i]["DeklarationBuchKurs"] = buchkursNachher;
            }
            return dt;
        }

        /// <summary>
        /// Looks up the turnover row by primary key; Rows.Find needs a primary key on that table.
        /// For a row flagged IsNew, OnlySelectedFields saves just the turnover table in its own
        /// transaction. AllowEdit runs the full Update whether or not the row was found. Returns
        /// the row, or null.
        /// </summary>
        public DataRow UpdateUmsatzRow(Guid PK, UmsatzdeklarationEdit editModus)
        {
            DataRow dr = DtUmsatzDeklarationUmsatz.Rows.Find(PK);
            // IsNew is checked for DBNull before the cast, which would otherwise throw.
            if (dr != null && IsNotNull(dr["IsNew"]) && (bool)dr["IsNew"])
            {
                dr.BeginEdit();
                dr.EndEdit();

                if (editModus == UmsatzdeklarationEdit.OnlySelectedFields)
                {
                    IDataAccessObject dao_AbsatzPosten = getDataAccessObject("UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten", true);
                    decimal vor = DeklarationBuchkurs;
                    try
                    {
                        BeginnTran();
                        dao_AbsatzPosten.Update(DtUmsatzDeklarationUmsatz);
                        CommitTran();
                    }
                    catch
                    {
                        RollBackTran();
                        throw;
                    }
                }
            }
            if (editModus == UmsatzdeklarationEdit.AllowEdit)
            {
                Update();
            }
            return dr;
        }

        /// <summary>
        /// Loads the seasons for a new season into hilNeueSaison with a nothing-selected row. An
        /// existing table is cleared before the merge so rows missing from the new result do not
        /// remain.
        /// </summary>
        public void LoadSaison4NeueSaison()
        {
            IDataAccessObject dao = getDataAccessObject("UmsatzDeklarationSaison4NeueSaison");
            DataTable dt_hilAnlass = dao.GetDaten();
            dt_hilAnlass.TableName = "hilNeueSaison";
            InsertRowForNothingSelected(dt_hilAnlass);
            if (DsMeta.Tables.Contains("hilNeueSaison")) DsMeta.Tables["hilNeueSaison"].Clear();
            DsMeta.Merge(dt_hilAnlass);
        }

        #endregion

        /// <summary>
        /// Runs the action procedure with the declaration key, the action as status key, the
        /// current local time and the user. User must parse as a Guid, or the constructor throws.
        /// </summary>
        public void StartAktion(Guid PK_UmsatzDeklaration, int Aktion)
        {
            ProzedurParameterCollection parameters = new ProzedurParameterCollection();
            parameters.Add("@PK_UmsatzDeklaration", PK_UmsatzDeklaration);
            parameters.Add("@FK_UmsatzDeklarationBearbeitungsStatus", Aktion);
            parameters.Add("@TimeStamp", DateTime.Now);
            parameters.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_UmsatzDeklarationDoAktion@Aktion", parameters);
        }

        /// <summary>
        /// Same as calcValues(drvArtikel, false): row values and main-row totals are written.
        /// </summary>
        public DataRow calcValues(DataRowView drvArtikel)
        {
            return calcValues(drvArtikel, false);
        }

        /// <summary>
        /// Recalculates the declaration. First both position tables are totalled. With readOnly
        /// set, row values are not written and the main row is returned unchanged, but the sum
        /// tables are still refreshed by setSumData. Otherwise the turnover license is set from the
        /// article when one is given, and all totals and final-invoice amounts are written into the
        /// main row.
        /// </summary>
        public DataRow calcValues(DataRowView drvArtikel, bool readOnly)
        {
            decimal buchkurs = DeklarationBuchkurs;
            decimal buchkursVerr = VerrechnungsBuchkurs;
            string fk_artikel;
            // A missing article row, or an empty or DBNull PK_Artikel, switches to positions mode,
            // where the fees come from the position rows.
            bool artikelVonAbsatzPosten = isArtikelVonAbsatzPosten(drvArtikel, out fk_artikel);
            DataRow drDekl = getUmsatzDeklarationRow();
            AbsatzPostenSummen absatzPostenSummenUmsatz = berechneBeruecksichtigtenBetrag(DtUmsatzDeklarationUmsatz, artikelVonAbsatzPosten, 2, readOnly);
            AbsatzPostenSummen absatzPostenSummenAbzug = berechneBeruecksichtigtenBetrag(DtUmsatzDeklarationAbzug, artikelVonAbsatzPosten, 2, readOnly);
            if (readOnly)
                return drDekl;
            decimal gutschriftRD, gutschrift, gutschriftVerr, akonto, akontoVerr, akontoRDUmrechnung, akontoRD;
            if (!artikelVonAbsatzPosten)
            {
                // With a manual final amount, the stored Lizenzgebuehr is kept as the license sum.
                if (Convert.ToBoolean(drDekl["ManuellerSchlussBetrag"]))
                {
                    absatzPostenSummenUmsatz.LizenzSumme = toDecimal(drDekl["Lizenzgebuehr"], 0m);
                }
                else
                {
                    decimal drArtikelPreis = toDecimal(drvArtikel["Preis"], 0m);
                    if (!Convert.ToBoolean(drvArtikel["Preisstaffel"]))
                    {
                        absatzPostenSummenUmsatz.LizenzSumme = drArtikelPreis;
                    }
                    else
                    {
                        // The price scale is queried with the considered turnover as quantity, and
                        // the article price is the minimum. Example: price 100 and scale result 80
                        // give 100.
                        absatzPostenSummenUmsatz.LizenzSumme = getLizGebuehr(UmsatzDeklerationsParameter.FK_Person.ToString(),
                                                                        fk_artikel, absatzPostenSummenUmsatz.BeruecksichigterBetrag.ToString());
                        if (absatzPostenSummenUmsatz.LizenzSumme < drArtikelPreis) absatzPostenSummenUmsatz.LizenzSumme = drArtikelPreis;
                    }
                }
                absatzPostenSummenUmsatz.LizenzSummeVerr = umrechnen(
                    absatzPostenSummenUmsatz.LizenzSumme, DeklarationBuchkurs, buchkursVerr, 2, out absatzPostenSummenUmsatz.LizenzSummeRD);

                // In article mode the deduction license equals its considered amount.
                absatzPostenSummenAbzug.LizenzSumme = absatzPostenSummenAbzug.BeruecksichigterBetrag;
                absatzPostenSummenAbzug.LizenzSummeVerr = umrechnen(absatzPostenSummenAbzug.LizenzSumme, DeklarationBuchkurs, buchkursVerr, 2, out absatzPostenSummenAbzug.LizenzSummeRD);
            }

            // In positions mode the license sums stay as totalled from the rows.
            drDekl["artikelVonAbsatzPosten"] = artikelVonAbsatzPosten;
            drDekl["FK_Artikel"] = fk_artikel;
            //Summen, wegen runden im Gridbefehl
            drDekl["SummeUmsatz"] = absatzPostenSummenUmsatz.BeruecksichigterBetrag;//Umsatz
            drDekl["SummeUmsatzVerr"] = absatzPostenSummenUmsatz.BeruecksichigterBetragVerr;
            drDekl["SummeUmsatzRD"] = absatzPostenSummenUmsatz.BeruecksichigterBetragRD;
            // The deduction totals use the deduction license values, not the considered amount.
            drDekl["SummeAbzug"] = absatzPostenSummenAbzug.LizenzSumme;//Abzug
            drDekl["SummeAbzugRD"] = absatzPostenSummenAbzug.LizenzSummeRD;
            drDekl["SummeAbzugVerr"] = absatzPostenSummenAbzug.LizenzSummeVerr;
            //Libzenzgebühren
            drDekl["Lizenzgebuehr"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSumme, 2);
            drDekl["LizenzgebuehrRD"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeRD, 2);
            drDekl["LizenzgebuehrVerr"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeVerr, 2);
            // Turnover and deduction licenses are added. A deduction lowers the result only when
            // its amounts are negative, for example 500 + (-120) = 380.
            drDekl["LizNachAbzug"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSumme + absatzPostenSummenAbzug.LizenzSumme, 2);
            drDekl["LizNachAbzugRD"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeRD + absatzPostenSummenAbzug.LizenzSummeRD, 2);
            drDekl["LizNachAbzugVerr"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeVerr + absatzPostenSummenAbzug.LizenzSummeVerr, 2);
            //Schlussrechnungen
            gutschrift = toDecimal(drDekl["Gutschrift"], 0m);
            gutschriftVerr = umrechnen(gutschrift, buchkurs, buchkursVerr, 2, out gutschriftRD);
            akonto = toDecimal(drDekl["SummeAkonto"], 0m);
            // The settlement-currency prepayment is read from the row, not converted from akonto.
            akontoVerr = toDecimal(drDekl["SummeAkontoVerr"], 0m);
            // Rounding difference of the prepayment, taken as converted value minus original.
            // Example: 100 at rate 1 to 1.2 gives 120 - 100 = 20, and with equal rates it is 0.
            akontoRD = umrechnen(akonto, buchkurs, buchkursVerr, 2, out akontoRDUmrechnung) - akonto;

            drDekl["SummeAkontoRD"] = akontoRD;

            // Final invoice is the licenses plus final-invoice-only amounts, minus prepayment and
            // credit. Example: 380 + 0 - 100 - 50 = 230.
            drDekl["SchlussRe"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSumme + absatzPostenSummenAbzug.LizenzSumme + absatzPostenSummenUmsatz.NurSchlussRe + absatzPostenSummenAbzug.NurSchlussRe - akonto - gutschrift, 2);
            drDekl["SchlussReRD"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeRD + absatzPostenSummenAbzug.LizenzSummeRD + absatzPostenSummenUmsatz.NurSchlussReRD + absatzPostenSummenAbzug.NurSchlussReRD - akontoRD - gutschriftRD, 2);
            drDekl["SchlussReVerr"] = decimal.Round(absatzPostenSummenUmsatz.LizenzSummeVerr + absatzPostenSummenAbzug.LizenzSummeVerr + absatzPostenSummenUmsatz.NurSchlussReVerr + absatzPostenSummenAbzug.NurSchlussReVerr - akontoVerr - gutschriftVerr, 2);
            drDekl["nurSchlussRe"] = absatzPostenSummenUmsatz.NurSchlussRe + absatzPostenSummenAbzug.NurSchlussRe;
            drDekl["nurSchlussReRD"] = absatzPostenSummenUmsatz.NurSchlussReRD + absatzPostenSummenAbzug.NurSchlussReRD;
            drDekl["nurSchlussReVerr"] = absatzPostenSummenUmsatz.NurSchlussReVerr + absatzPostenSummenAbzug.NurSchlussReVerr;
            return drDekl;
        }

        /// <summary>
        /// Returns true when there is no article row or its PK_Artikel is DBNull or Guid.Empty.
        /// Guid.Empty.Equals matches only a boxed Guid, not a string. fk_Artikel is LeerGuid for a
        /// missing row and the key as text otherwise.
        /// </summary>
        public bool isArtikelVonAbsatzPosten(DataRowView drvArtikel, out string fk_Artikel)
        {
            fk_Artikel = LeerGuid;
            bool artikelVonAbsatzPosten = (drvArtikel == null);
            if (!artikelVonAbsatzPosten)
            {
                object oFk_Artikel = drvArtikel["PK_Artikel"];
                artikelVonAbsatzPosten = (IsNull(oFk_Artikel) || Guid.Empty.Equals(oFk_Artikel));
                fk_Artikel = oFk_Artikel.ToString();
            }
            return artikelVonAbsatzPosten;
        }

        /// <summary>
        /// Only DBNull maps to nullVal. Any other value goes to Convert.ToDecimal, which turns null
        /// into 0 and parses strings in the current culture.
        /// </summary>
        public decimal toDecimal(object val, decimal nullVal)
        {
            return DBNull.Value.Equals(val) ? nullVal : Convert.ToDecimal(val);
        }

        public decimal umrechnen(decimal wert, decimal buchkursVon, decimal buchkursNach, int kommaStellen, out decimal rundungsDiff)
        {
            return Umrechnen(wert, buchkursVon, buchkursNach, kommaStellen, out rundungsDiff);
        }

        /// <summary>
        /// Divides by the source rate, rounds, multiplies by the target rate and rounds again. A
        /// zero source rate counts as 1. With equal rates, the rounded input is returned and
        /// rundungsDiff records the round-trip loss. Example: 10 at rate 3 to 3 gives 3.33 * 3 =
        /// 9.99, returns 10.00 with difference -0.01. With different rates the converted value is
        /// returned with difference 0: 10 from 3 to 6 gives 19.98.
        /// </summary>
        public static decimal Umrechnen(decimal wert, decimal buchkursVon, decimal buchkursNach, int kommaStellen, out decimal rundungsDiff)
        {
            if (buchkursVon == 0m) buchkursVon = 1m;
            var vref = decimal.Round(decimal.Round(wert / buchkursVon, kommaStellen) * buchkursNach, kommaStellen);
            if (buchkursVon == buchkursNach)
            {
                rundungsDiff = decimal.Round(vref - wert, kommaStellen);
                return decimal.Round(wert, kommaStellen);
            }
            rundungsDiff = decimal.Round(0m, kommaStellen);
            return vref;
        }

        /// <summary>
        /// For each name X, writes X converted into XVerr and the rounding difference into XRD. The
        /// row needs all three columns. Returns the last converted value, or 0 when the row is null
        /// or no names are given.
        /// </summary>
        public decimal nachVerr(DataRow dr, decimal dekBuchkurs, decimal verrBuchkurs, params string[] columNames)
        {
            decimal res;
            res = 0m;
            if (dr != null)
            {
                decimal rd;
                for (int i = 0; i < columNames.Length; i++)
                {
                    dr[columNames[i] + "Verr"] = res = umrechnen(toDecimal(dr[columNames[i]], 0m),
                        dekBuchkurs, verrBuchkurs, 2, out rd);
                    dr[columNames[i] + "RD"] = rd;
                }
            }
            return res;
        }

        /// <summary>
        /// The reverse of nachVerr: reads XVerr, converts from settlement to declaration rate into
        /// X, and overwrites the same XRD column.
        /// </summary>
        public decimal vonVerr(DataRow dr, decimal dekBuchkurs, decimal verrBuchkurs, params string[] columNames)
        {
            decimal res;
            res = 0m;
            if (dr != null)
            {
                decimal rd;
                for (int i = 0; i < columNames.Length; i++)
                {
                    dr[columNames[i]] = res = umrechnen(toDecimal(dr[columNames[i] + "Verr"], 0m), verrBuchkurs,
                        dekBuchkurs, 2, out rd);
                    dr[columNames[i] + "RD"] = rd;
                }
            }
            return res;
        }

        /// <summary>
        /// Writes X converted to rate 1 into XBasis and discards the rounding difference. Returns
        /// the last value, or 0.
        /// </summary>
        public decimal nachBasis(DataRow dr, decimal buchkurs, params string[] columnNames)
        {
            decimal res;
            res = 0m;
            if (dr != null)
            {
                decimal rd;
                for (int i = 0; i < columnNames.Length; i++)
                {
                    dr[columnNames[i] + "Basis"] = res = umrechnen(toDecimal(dr[columnNames[i]], 0m),
                        buchkurs, 1m, 2, out rd);
                }
            }
            return res;
        }

        /// <summary>
        /// Sums a column. A null table, a missing column, or an empty table (where SUM gives
        /// DBNull) all yield 0. The result is rounded to 2 places.
        /// </summary>
        private decimal getSum(DataTable dt, string colName)
        {
            decimal res;
            res = 0m;
            if (dt != null && dt.Columns.Contains(colName)) res = toDecimal(dt.Compute(string.Format("SUM({0})", colName), string.Empty), 0m);
            return decimal.Round(res, 2);
        }

        /// <summary>
        /// Computes per position row the considered amount and the license fee, with the sign
        /// flipped for credit notes. It writes them to the row unless readOnly and adds them into
        /// the returned totals. Rows in another currency are converted from their own rate. At the
        /// end the sum table of the given table is updated.
        /// </summary>
        private AbsatzPostenSummen berechneBeruecksichtigtenBetrag(DataTable dtAbsetzPostent, bool artikelVonAbsatzPosten, int kommaStellen, bool readOnly)
        {
            // PercentValue is a percentage, so it is divided by 100.
            decimal maximum = 100m;
            decimal resBerKumme, lizenzbetrag, gesamtBetrag_temp, nurSchlussRekumme;
            decimal dekBuchKurs = DeklarationBuchkurs;
            decimal verrBuchKurs = VerrechnungsBuchkurs;
            string fk_person, fk_artikel_temp;
            string dekWaehrung = DeklarationWaehrung;
            DataRow drDekl = getUmsatzDeklarationRow();
            // The cast requires keineJahresGebuehr to be non-null in the main row.
            bool keineJahrGeb = (bool)drDekl["keineJahresGebuehr"];

            AbsatzPostenSummen absatzPostenSummen = new AbsatzPostenSummen(0m, 0m, 0m, 0m, dekBuchKurs, verrBuchKurs);
            foreach (DataRow dr in dtAbsetzPostent.Rows)
            {
                fk_person = Convert.ToString(dr["FK_Person"]);
                fk_artikel_temp = Convert.ToString(dr["FK_Artikel"]);
                bool use4Calc = Convert.ToBoolean(dr["useArtikel4Calculation"]);
                bool isSchlussRechnung = (int)dr["FK_UmsatzDeklarationAbsatzPostenTyp"] == 3047282;//Schlussrechnung
                bool isNurSchlussRechnung = isSchlussRechnung;

                gesamtBetrag_temp = toDecimal(dr["Gesamtbetrag"], 0m);

                // Takes the percentage of the gross amount in positions mode, or when the row
                // lacks the calculation flag, an article or a person. Example: 2000 at 5 gives
                // 100. Otherwise the price scale is queried with the gross amount as quantity.
                if (artikelVonAbsatzPosten || !use4Calc || string.IsNullOrEmpty(fk_artikel_temp) || string.IsNullOrEmpty(fk_person))
                {
                    resBerKumme = gesamtBetrag_temp * toDecimal(dr["PercentValue"], 0m) / maximum;
                }
                else
                {
                    resBerKumme = getLizGebuehr(fk_person, fk_artikel_temp, gesamtBetrag_temp.ToString());
                }

                // A final-invoice row under keineJahresGebuehr contributes no fee. In positions
                // mode, a complete row gets the scale fee for its considered amount. Every other
                // row uses the considered amount as its fee.
                if (isSchlussRechnung && keineJahrGeb)
                {
                    lizenzbetrag = 0;
                }
                else if (artikelVonAbsatzPosten && use4Calc && !string.IsNullOrEmpty(fk_artikel_temp) && !string.IsNullOrEmpty(fk_person))
                {
                    lizenzbetrag = getLizGebuehr(fk_person, fk_artikel_temp, resBerKumme.ToString());
                }
                else
                    lizenzbetrag = resBerKumme;

                // Credit-note rows are negated before they are written and summed.
                if (Convert.ToInt32(dr["FK_UmsatzDeklarationAbsatzPostenAuswirkung"]) == 3025757)//3025757=Gutschrift
                {
                    resBerKumme = -resBerKumme;
                    lizenzbetrag = -lizenzbetrag;
                }
                // The row gets rounded values, while the totals below use the unrounded ones.
                if (!readOnly) dr["BeruecksichtigterBetrag"] = decimal.Round(resBerKumme, kommaStellen);
                if (!readOnly) dr["LizenzGebuehr"] = decimal.Round(lizenzbetrag, kommaStellen);

                nurSchlussRekumme = 0;
                // In positions mode a final-invoice row's fee moves into the final-invoice-only
                // total, and its gross, considered and fee amounts count as 0. This happens after
                // the row was written, so the row keeps its own values.
                if (artikelVonAbsatzPosten && isNurSchlussRechnung)
                {
                    nurSchlussRekumme = lizenzbetrag;
                    lizenzbetrag = 0;
                    resBerKumme = gesamtBetrag_temp = lizenzbetrag;
                }

                object bK = dr["DeklarationWaehrung"];
                // Compares the row currency object with the declaration currency string. A DBNull
                // currency never matches and is handled as a different currency.
                if (!bK.Equals(dekWaehrung))//Überprüfung, ob Währung der Absatzposten mit der der Deklaration Übereinstimmt
                {
                    // Uses the row's own rate, 1 if missing, for its Basis and Verr columns and to
                    // convert it into declaration currency.
                    decimal bkAbsPost = toDecimal(dr["DeklarationBuchKurs"], 1m);
                    if (!readOnly)
                    {
                        nachBasis(dr, bkAbsPost, "GesamtBetrag", "BeruecksichtigterBetrag", "LizenzGebuehr");
                        nachVerr(dr, bkAbsPost, verrBuchKurs, "GesamtBetrag", "BeruecksichtigterBetrag", "LizenzGebuehr");
                    }
                    absatzPostenSummen.addDifferenCurrency(gesamtBetrag_temp, resBerKumme, lizenzbetrag, nurSchlussRekumme, bkAbsPost, dekBuchKurs, verrBuchKurs, kommaStellen);
                }
                else
                {
                    absatzPostenSummen.add(gesamtBetrag_temp, resBerKumme, lizenzbetrag, nurSchlussRekumme, dekBuchKurs, verrBuchKurs, kommaStellen);

                    // A same-currency row takes the declaration rate before its Basis and Verr
                    // columns are recalculated.
                    if (!readOnly) dr["DeklarationBuchKurs"] = dekBuchKurs;
                    if (!readOnly) nachBasis(dr, dekBuchKurs, "GesamtBetrag", "BeruecksichtigterBetrag", "LizenzGebuehr");
                    if (!readOnly) nachVerr(dr, dekBuchKurs, verrBuchKurs, "GesamtBetrag", "BeruecksichtigterBetrag", "LizenzGebuehr");
                }
            }
            // Runs even with readOnly, so the sum row is refreshed in both modes.
            setSumData(dtAbsetzPostent, kommaStellen, absatzPostenSummen);
            return absatzPostenSummen;
        }

        /// <summary>
        /// Writes the rounded considered, gross and license totals into the first row of the
        /// matching sum table, and copies the currency of the first position row. Without a sum
        /// table or sum row nothing is written. The final-invoice-only totals are not stored here.
        /// </summary>
        private void setSumData(DataTable dtAbsetzPostent, int kommaStellen, AbsatzPostenSummen summen)
        {
            DataTable dtSumme = DsDaten.Tables[dtAbsetzPostent.TableName + "Summe"];
            if (dtSumme != null && dtSumme.Rows.Count > 0)
            {
                DataRow dr = dtSumme.Rows[0];
                dr["BeruecksichtigterBetrag"] = decimal.Round(summen.BeruecksichigterBetrag, kommaStellen);
                dr["Gesamtbetrag"] = decimal.Round(summen.GesamtBetrag, kommaStellen);
                dr["LizenzGebuehr"] = decimal.Round(summen.LizenzSumme, kommaStellen);
                if (dtAbsetzPostent.Rows.Count > 0)
                {
                    dr["DeklarationWaehrung"] = dtAbsetzPostent.Rows[0]["DeklarationWaehrung"];
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, with 0 for no rows or DBNull. The quantity is
        /// passed as decimal text in the current culture.
        /// </summary>
        private decimal getLizGebuehr(string fk_person, string fk_artikel, string menge)
        {
            using (DataTable dt = getDataAccessObject("UmsatzDeklarationLizenzGeb").GetDaten(new[] { fk_person, fk_artikel, menge }))
            {
                if (dt.Rows.Count > 0) return toDecimal(dt.Rows[0][0], 0m);
                return Convert.ToDecimal(0);
            }
        }

        /// <summary>
        /// Returns the previous period's declaration row, or null when the query returns no rows.
        /// </summary>
        public DataRow getPreviousUmsatzDeklarationRow(Guid PK_UmsatzDeklaration)
        {
            IDataAccessObject dao = getDataAccessObject("UmsatzDeklarationVorPeriode");
            DataTable dt = dao.GetDaten(new[] { PK_UmsatzDeklaration.ToString() });
            if (dt.Rows.Count > 0) return dt.Rows[0];
            return null;
        }

        /// <summary>
        /// Returns null when the main table is missing or empty. The currency and rate properties
        /// depend on this row.
        /// </summary>
        public DataRow getUmsatzDeklarationRow()
        {
            if (DtUmsatzDeklaration != null && DtUmsatzDeklaration.Rows.Count > 0)
                return DtUmsatzDeklaration.Rows[0];
            return null;
        }

        /// <summary>
        /// Sets the Buchen flag on the main row if there is one, then saves everything through
        /// Update.
        /// </summary>
        public DataRow buchen()
        {
            var dr = getUmsatzDeklarationRow();
            if (dr != null) dr["Buchen"] = true;
            Update();
            return dr;
        }
    }

    /// <summary>
    /// Running totals of four amounts, each held three ways: in declaration currency, in settlement
    /// currency (Verr), and as the accumulated rounding difference (RD). The fields are public and
    /// mutable. add and addDifferenCurrency change them in place and return this.
    /// </summary>
    internal class AbsatzPostenSummen
    {
        public decimal GesamtBetrag;
        public decimal BeruecksichigterBetrag;
        public decimal LizenzSumme;
        public decimal NurSchlussRe;

        public decimal GesamtBetragVerr;
        public decimal BeruecksichigterBetragVerr;
        public decimal LizenzSummeVerr;
        public decimal NurSchlussReVerr;

        public decimal GesamtBetragRD;
        public decimal BeruecksichigterBetragRD;
        public decimal LizenzSummeRD;
        public decimal NurSchlussReRD;

        /// <summary>
        /// Converts the starting amounts into settlement currency. For the all-zero start used by
        /// berechneBeruecksichtigtenBetrag, every field is 0.
        /// </summary>
        public AbsatzPostenSummen(decimal gesamtBetrag, decimal beruecksichigterBetrag, decimal lizenzSumme, decimal nurSchlussRe,
            decimal buchkurs, decimal buchkursVerr)
        {
            GesamtBetrag = gesamtBetrag;
            BeruecksichigterBetrag = beruecksichigterBetrag;
            LizenzSumme = lizenzSumme;
            NurSchlussRe = nurSchlussRe;
            GesamtBetragVerr = UmsatzDeklaration.Umrechnen(gesamtBetrag, buchkurs, buchkursVerr, 2, out GesamtBetragRD);
            BeruecksichigterBetragVerr = UmsatzDeklaration.Umrechnen(beruecksichigterBetrag, buchkurs, buchkursVerr, 2, out BeruecksichigterBetragRD);
            LizenzSummeVerr = UmsatzDeklaration.Umrechnen(lizenzSumme, buchkurs, buchkursVerr, 2, out LizenzSummeRD);
            NurSchlussReVerr = UmsatzDeklaration.Umrechnen(nurSchlussRe, buchkurs, buchkursVerr, 2, out NurSchlussReRD);
        }

        /// <summary>
        /// For amounts already in declaration currency. Base totals are rounded after each
        /// addition. Verr totals add the converted amount. RD totals change only when both rates
        /// are equal; for example, with rates 3 and 3, adding 10 adds 10.00 to Verr and -0.01 to
        /// RD. Conversions always use 2 places, and kommastellen only rounds the totals.
        /// </summary>
        public AbsatzPostenSummen add(decimal gesamtBetrag, decimal beruecksichigterBetrag, decimal lizenzSumme, decimal nurSchlussRe,
            decimal buchkurs, decimal buchkursVerr, int kommastellen)
        {
            GesamtBetrag = decimal.Round(GesamtBetrag + gesamtBetrag, kommastellen);
            BeruecksichigterBetrag = decimal.Round(BeruecksichigterBetrag + beruecksichigterBetrag, kommastellen);
            LizenzSumme = decimal.Round(LizenzSumme + lizenzSumme, kommastellen);
            NurSchlussRe = decimal.Round(NurSchlussRe + nurSchlussRe, kommastellen);
            decimal tempRD1, tempRD2, tempRD3, tempRD4;
            GesamtBetragVerr += UmsatzDeklaration.Umrechnen(gesamtBetrag, buchkurs, buchkursVerr, 2, out  tempRD4);
            BeruecksichigterBetragVerr += UmsatzDeklaration.Umrechnen(beruecksichigterBetrag, buchkurs, buchkursVerr, 2, out  tempRD1);
            LizenzSummeVerr += UmsatzDeklaration.Umrechnen(lizenzSumme, buchkurs, buchkursVerr, 2, out  tempRD2);
            NurSchlussReVerr += UmsatzDeklaration.Umrechnen(nurSchlussRe, buchkurs, buchkursVerr, 2, out  tempRD3);

            GesamtBetragRD = decimal.Round(GesamtBetragRD + tempRD4, kommastellen);
            BeruecksichigterBetragRD = decimal.Round(BeruecksichigterBetragRD + tempRD1, kommastellen);
            LizenzSummeRD = decimal.Round(LizenzSummeRD + tempRD2, kommastellen);
            NurSchlussReRD = decimal.Round(NurSchlussReRD + tempRD3, kommastellen);
            return this;
        }

        /// <summary>
        /// For amounts in a position's own currency at rate buchkurs. Each amount is converted once
        /// into declaration currency and once into settlement currency. The second conversion
        /// overwrites the temporary differences, so RD totals reflect only the settlement
        /// conversion.
        /// </summary>
        public AbsatzPostenSummen addDifferenCurrency(decimal gesamtBetrag, decimal beruecksichigterBetrag, decimal lizenzSumme, decimal nurSchlussRe,
            decimal buchkurs, decimal dekBuchKurs, decimal buchkursVerr, int kommastellen)
        {
            decimal tempRD1, tempRD2, tempRD3, tempRD4;
            GesamtBetrag += UmsatzDeklaration.Umrechnen(gesamtBetrag, buchkurs, dekBuchKurs, 2, out  tempRD4);
            BeruecksichigterBetrag += UmsatzDeklaration.Umrechnen(beruecksichigterBetrag, buchkurs, dekBuchKurs, 2, out  tempRD1);
            LizenzSumme += UmsatzDeklaration.Umrechnen(lizenzSumme, buchkurs, dekBuchKurs, 2, out  tempRD2);
            NurSchlussRe += UmsatzDeklaration.Umrechnen(nurSchlussRe, buchkurs, dekBuchKurs, 2, out  tempRD3);
            GesamtBetragVerr += UmsatzDeklaration.Umrechnen(gesamtBetrag, buchkurs, buchkursVerr, 2, out  tempRD4);
            BeruecksichigterBetragVerr += UmsatzDeklaration.Umrechnen(beruecksichigterBetrag, buchkurs, buchkursVerr, 2, out  tempRD1);
            LizenzSummeVerr += UmsatzDeklaration.Umrechnen(lizenzSumme, buchkurs, buchkursVerr, 2, out  tempRD2);
            NurSchlussReVerr += UmsatzDeklaration.Umrechnen(nurSchlussRe, buchkurs, buchkursVerr, 2, out  tempRD3);
            GesamtBetragRD = decimal.Round(GesamtBetragRD + tempRD4, kommastellen);
            BeruecksichigterBetragRD = decimal.Round(BeruecksichigterBetragRD + tempRD1, kommastellen);
            LizenzSummeRD = decimal.Round(LizenzSummeRD + tempRD2, kommastellen);
            NurSchlussReRD = decimal.Round(NurSchlussReRD + tempRD3, kommastellen);
            return this;
        }
    }

}
