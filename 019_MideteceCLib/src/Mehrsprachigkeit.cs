/*
 * Keeps localised texts for one entry and kind in DsDaten, loading them only when they are not yet
 * present, and picks a display text by language through a fallback chain. The metadata holds the
 * language list that GetText uses to find default languages. CopyForNewFk loads the texts,
 * rewrites their FK and primary key in place, and saves them through Update. LocalisierungsartEnum
 * supplies the FK_Art number that, together with FK, says whose texts are meant.
 */
using System;
using System.Linq;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class Mehrsprachigkeit : eCDataLib, IDataLib
    {
        /// <summary>
        /// Serves as the table name in DsDaten and as the name handed to getDataAccessObject and
        /// addDsTable. The table the data access object returns must carry this name, or the name
        /// lookups below find nothing.
        /// </summary>
        public const string _Mehrsprachigkeit = "Mehrsprachigkeit";

        /// <summary>
        /// Static, so whatever is kept through _DsMeta is shared by all instances of this class.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // A set left over from an earlier call is disposed before it is replaced.
            if (DsMeta != null)
                DsMeta.Dispose();

            DsMeta = new DataSet();
            // GetText later reads a table named hilSprachen from DsMeta, with the columns Sprache,
            // Default and ProgDefault.
            DsMeta.Tables.Add(GetAlleSprachen("Sprachen"));
        }

        /// <summary>
        /// gibt die Mehrsprachigkeitseinträge zurück.
        /// </summary>
        public DataTable Dt_Mehrsprachigkeit
        {
            // Returns null while DsDaten has no table of that name, because the
            // DataTableCollection name indexer yields null for unknown names.
            get { return DsDaten.Tables[_Mehrsprachigkeit]; }
        }

        /// <summary>
        /// Mehrsprachigkeitseinträge für einen bestimmten Eintrag holen.
        /// </summary>
        /// <param name="pk_Eintrag">PK des betreffenden Eintrags</param>
        /// <param name="art">Art der Mehrsprachigkeit</param>
        /// <param name="sprachen">Sprachen; Komma-getrennt.</param>
        public void GetDaten(System.Guid pk_Eintrag, LocalisierungsartEnum art, string sprachen)
        {
            //Hinweis: Diese Einträge müssen schnell geholt werden können. Hier nur die Daten holen,
            //wenn die entsprechenden Einträge noch nicht in der Dataview sind; ansonsten wird die
            //Dataview zwar geupdatet, der vorherige Stand in den Grids aber nicht mehr angezeigt.
            //Das ergäbe dann den sehr lästigen Effekt, dass sich die Dropdownliste plötzlich schließt.
            string art_s = ((int)art).ToString();
            DataTable dt = Dt_Mehrsprachigkeit;
            // For example, art Label becomes art_s "17", and the filter reads FK = '<pk_Eintrag>'
            // and FK_Art = '17'. A single matching row is enough to skip loading, which keeps rows
            // already bound to grids unchanged.
            bool dataSetup = dt == null || dt.Select(string.Format("FK = '{0}' and FK_Art = '{1}'", pk_Eintrag, art_s)).Length == 0;

            // sprachen may be null, as it is when CopyForNewFk calls this method.
            if (dataSetup)
                addDsTable(_Mehrsprachigkeit, _Mehrsprachigkeit, true, true, new string[] { pk_Eintrag.ToString(), art_s, sprachen });
        }

        public void GetDaten(string[] param)
        {
            // A missing table is added straight from the data access object. Once the table
            // exists, string.Format receives the string array itself as its argument array, so
            // param[0] fills FK and param[1] fills FK_Art. An array with fewer than two elements
            // then makes it throw FormatException.
            if (!DsDaten.Tables.Contains(_Mehrsprachigkeit))
                DsDaten.Tables.Add(getDataAccessObject(_Mehrsprachigkeit).GetDaten(param));
            else
                if (DsDaten.Tables[_Mehrsprachigkeit].Select(string.Format("FK = '{0}' and FK_Art = '{1}'", param)).Length == 0)
                    DsDaten.Merge(getDataAccessObject(_Mehrsprachigkeit).GetDaten(param));

            // The metadata is merged on every call, even when no new rows were loaded.
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Kopieren der Mehrsprachigkeitstexte in einen neuen Datensatz. Copy-Funktion lässt neue PKs vergeben.
        /// </summary>
        /// <param name="existingFk">Vorhandener Datensatz.</param>
        /// <param name="newFk">FK des neuen Datensatzes.</param>
        /// <param name="art"></param>
        public static void CopyForNewFk(System.Guid existingFk, System.Guid newFk, LocalisierungsartEnum art)
        {
            Mehrsprachigkeit mehrsp = new Mehrsprachigkeit();
            mehrsp.GetDaten(existingFk, art, null);
            // Only rows whose FK equals existingFk are changed; any other row stays as it is.
            foreach (DataRow row in mehrsp.Dt_Mehrsprachigkeit.Rows)
                //Eigentlich sollte das FK-Feld immer schon gesetzt sein. 
                if (row.FieldI<Guid>("FK", default(Guid)) == existingFk)
                {
                    // Each matching row gets the new FK and a fresh comb GUID as its primary key,
                    // so the copy does not reuse the source key.
                    row.SetFieldI("FK", newFk, false);
                    row.SetFieldI("PK_Localisierungseintrag", GuidEx.NewCombGuid(), false);
                }
            mehrsp.Update();
        }

        /// <summary>
        /// Text abrufen
        /// gesuchte Sprache (bzw. alternative zur gleichen Sprache)-> Programmdefault Sprache-> Defaultwert
        /// </summary>
        /// <param name="language">Sprache</param>
        /// <param name="defaultValue">wird verwendet falls weder der Text in der gesuchten Sprache noch in der Default-Sprache gesetzt ist</param>
        /// <returns></returns>
        public string GetText(string language, string defaultValue)
        {
            // Only rows with a non-empty Bezeichnung count, so a blank text in a language falls
            // through to the next step. The filter looks at language alone, and the
            // Mehrsprachigkeit table must already be in DsDaten.
            string selStr = "Sprache = '{0}' and Bezeichnung is not null and Bezeichnung <> ''";
            DataRow[] drsLocalisierungen;

            //Ermittle Text in der gesuchten Sprache
            drsLocalisierungen = DsDaten.Tables[_Mehrsprachigkeit].Select(string.Format(selStr, language));
            // If this step finds nothing, the next one calls language.Substring(0, 2), so a
            // language shorter than two characters throws ArgumentOutOfRangeException there.
            if (drsLocalisierungen.Length > 0)
                return drsLocalisierungen[0]["Bezeichnung"].ToString();

            //Ermittle Text in Default-Sprache (in der selben Sprache)
            DataRow[] drss_temp = DsMeta.Tables["hilSprachen"].Select(string.Format("Default = true and Sprache like '{0}-*' and Sprache <> '{1}'", language.Substring(0, 2), language));
            // Trace for "de-CH": the query above searches hilSprachen for a row with Default =
            // true whose Sprache starts with "de-" and is not "de-CH", such as "de-DE". The first
            // such row's language is then searched for a text.
            if (drss_temp.Length > 0)
            {
                drsLocalisierungen = DsDaten.Tables[_Mehrsprachigkeit].Select(string.Format(selStr, drss_temp[0]["Sprache"].ToString()));
                if (drsLocalisierungen.Length > 0)
                    return drsLocalisierungen[0]["Bezeichnung"].ToString();
            }

            //Ermittle Text des gesetzten Default in gesuchter Sprache
            DataRow[] drss = DsMeta.Tables["hilSprachen"].Select(string.Format("ProgDefault = true"));
            // The last language fallback is the language flagged ProgDefault, whatever its prefix.
            // Only the first flagged row is used.
            if (drss.Length > 0)
            {
                drsLocalisierungen = DsDaten.Tables[_Mehrsprachigkeit].Select(string.Format(selStr, drss[0]["Sprache"].ToString()));
                if (drsLocalisierungen.Length > 0)
                    return drsLocalisierungen[0]["Bezeichnung"].ToString();
            }

            // Reached when none of the three lookups found a non-empty text.
            return defaultValue;
        }

        /// <summary>
        /// Methode um Änderungen in der Datenbank zu speichern.
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();
                // With no table present nothing is written, but the transaction is still opened
                // and committed. Tables[0] is taken to be the localisation table.
                if (DsDaten.Tables.Count > 0)
                    getDataAccessObject(_Mehrsprachigkeit, true).Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Each member's number is what GetDaten sends as FK_Art, so changing a number changes
        /// which rows match. Names that differ only in case, such as KonZertDienstleistung and
        /// KonzertDienstLeistung, are separate members with separate values.
        /// </summary>
        public enum LocalisierungsartEnum
        { 
            /// <summary>
            /// NotSet is default(LocalisierungsartEnum), so an unset value of this type gives
            /// FK_Art "0".
            /// </summary>
            NotSet = 0,
            Rohprodukte = 1,
            Duengemittelstamm = 2,
            KulturStamm = 3,
            Zutaten = 4,
            ProduktStamm = 5,
            KontrollErgebnis = 6,
            Futtermittel = 7,
            SanktionsstufenModell = 8,
            SanktionsStufe = 9,
            NummerArt = 10,
            Aktionskategorien = 11,
            KontrollArtenModell = 12,
            KontrollArten = 13,
            Tierstamm = 14,
            KonZertDienstleistung = 15,
            Rollen = 16,
            Label = 17,
            Taetigkeit = 18,
            KategorieZuVerknuepfungsart = 19,
            Handelsbezeichnung = 20,
            Sachbezeichnung = 21,
            ArtikelBezeichnung = 22,
            TreueRabattBezeichnung = 23,
            RabattStaffelBezeichnung = 24,
            UStGruppeBezeichnung = 25,
            UStGruppeTextAufRechnung = 26,
            Betreff = 27,
            Kommentar = 28,
            WorkFlowBezeichnung = 29,
            Verantwortlichkeit = 30,
            LeitfadenReihungGruppe = 31,
            KontrollErgebnisKurzBez = 32,
            WorkflowAktion = 33,
            WorkflowStatus = 34,
            WorkflowRolle = 35,
            STSorte = 36,
            Workflowschritt = 37,
            AnmerkungTierstamm = 38,
            ArtikelBeschreibung = 39,
            VorlageRechnungText1 = 40,
            VorlageRechnungText2 = 41,
            Mitarbeiter = 42,
            KontrollEinteilungsChecks = 43,
            EportTabellen = 44,
            ExportSpalten = 45,
            ExportParameter = 46,
            WelvoVia = 47,
            WerteListenBezeichnung = 48,
            WerteListenBeschreibung = 49,
            KundenArtikelBezeichnung = 50,
            VerteilerListeName = 51,
            VerteilerListeBeschreibung = 52,
            VerteilerListeBemerkung = 53,
            UmsatzDeklarationAbsatzPostenBezeichnung = 54,
            UmsatzDeklarationAbsatzPostenBeschreibung = 55,
            AuflagenText = 56,
            AuflagenTextPerson = 57,
            Laender = 58,
            KonzertDienstLeistung = 59,
            WorkflowschrittWeb = 60,
            Vertrag = 61,
            RollenBeschreibung = 62,
            VorlagenParameter = 63,
            VorlagenParameterBeschreibung = 64,
            Sprache = 65,
            TemplateViewSpaltenNamen = 66,
            BerechnungsartZuModul = 67,
            KonzertDienstleistungAnmerkung = 68,
            Ort = 69,
            WorkflowSchrittWeb = 70,
            ClipBoardTypes = 71,
            ClipBoardItems = 72,
            KulturstammAnmerkung = 73,
            TierstammAnmerkung = 74,
            VerarbeitungsproduktAnmerkung = 75,
            TiergruppeAnmerkung = 76,
            TiergruppeAnmerkung1 = 77,
            TiergruppeTextfeld1 = 78,
            KulturenFlaechenNutzungAnmerkung = 79,
            KulturenFlaechenNutzungAnmerkungIntern = 80,
            FlaechenNutzungZuFeldstueckAnmerkung = 81,
            FeldstueckAnmerkung = 82,
            ArbeitsPaket = 83,
            RechnungSummeText1 = 84,
            RechnungSummeText2 = 85,
            RechnungSummeTextOrig = 86,
            Zahlungskondition = 87,
            AnmerkungTeamDruck = 88,
            AnmerkungTeamIntern = 89,
            AnmerkungFirmaDruck = 90,
            AnmerkungFirmaIntern = 91,
            StickstoffHerkunft = 92,
            Wirkungsprinzip = 93,
            DuengemittelTyp = 94,
            DuengemittelKategorie = 95,
            VPKBezeichnung = 96,
            VPKHersteller = 97,
            VPKDetailBezeichnung = 98,
            VPKAusgangsmaterial = 99,
            VPKDetails = 100,
            VPKAnmerkung = 101,
            VPKHerkunftAnmerkung = 102,
            VPDDetailBezeichnung = 103,
            VPDAnteil = 104,
            VPDBezeichnung = 105,
            VPDBeschreibung = 106,
            VPDAnmerkung = 107,
            PSMZulassungsNummer = 108,
            PSMAnwendungEdit = 109,
            Wartefrist = 110,
            FMProduktionsStandort = 111,
            FMHerstellungsverfahren = 112,
            FMZusammenSetzung = 113,
            KonzertDienstleistungAnmerkung2 = 114,
            AlternativerCodeProdukt = 115,
            KonZertValidationBez = 116,
            KonZertValidationBeschr = 117,
            KonZertValidationText = 118,
            ProduktZuKDLBegruendung = 119,
            ProduktZuKDLAnmerkung = 120,
            STAktionMessage = 121,
            CfhActionWarnMessage = 122,
            CfHActionValidationFailMessage = 123,
            CfhStatusDisplayMessage = 124,                
            CO2Article_Name = 125,
            CO2Article_Comment = 126,
            Einheitart = 127,
            Einheitfaktor_Bezeichnung = 128,
            Einheitfaktor_KurzBezeichnung = 129,
            CO2Process = 130,
            CO2Process_Comment = 131,
            PersonValidationBez = 132,
            PersonValidationBeschr = 133,
            PersonValidationText = 134,
            ZertObjektType = 135,
            ZertObjektType_TabellenName = 136,
            ZertAntragType = 137,
            /// <summary>
            /// No member uses 139; the numbering continues at 140.
            /// </summary>
            ZertAntragTypeAnmerkung = 138,
            //Mehrsprachigkeit-Eintrag auch für ZertAuftragType notwendig
            ZertAuftragType = 140,
            ZertAuftragTypeAnmerkung = 141,
            WizardItemTitle = 142,
            WizardItemDescription = 143,
            ReText1 = 144,
            ReText2 = 145,
            RePosArtikel = 146,
            RePosBeschreibung = 147,
            AnalyseServiceBezeichnung = 148,
            PersonValidationBubbleText = 149,
            FisheryAssessmentType = 150,
            FisheryAssessmentTypeComment = 151,
            FisheryAssessmentTypeStage = 152,
            FisheryAssessmentTypeDocument = 153,
            FisheryAssessmentTypeMilestone = 154,
            FisheryAssessmentTypePhase = 155,
            PageZuContextInfoText = 156,
            FilemanagerFormFormKey = 157,
            FilemanagerFormPlaceForm =158,
            UmsatzdeklarationRabattStaffel = 159,
            KonzertdienstleistungZuKundeScopes = 160,
            Spesenart = 161,
            PersonTreeTyp = 162,
            CertMonitorSetting = 163,
            CertMonitor = 164,
            CertMonitorBesr = 165,
            PersonTreeNodeTyp = 166,
            PersonTreeNodeTypBesr = 167,
            /// <summary>
            /// These three values lie outside the running sequence, and the members after them
            /// resume at 168.
            /// </summary>
            Module = 3067786,
            KDL_Bezeichnung_Web = 3067787,
            Einheit = 30677,
            DiscountModelCategory = 168,
            FilterSystem = 171,
            AnmerkungBiologischGaertnern = 182,
            AnmerkungEinkaufsquelleDruck = 183,
            AnmerkungEinkaufsquelleURLDruck = 184,
            AnmerkungAnwendungszweckDruck = 185,
            PSMWarteFristHuK = 186,
            PSMAnwendungEditHuK = 187,
            WorkflowUebergangTemplate = 188,
            Leitfaden = 189,
            FilterSystemDescription = 190,
            KonZertDienstleistungCode = 191,
            AuditProgram = 192,
            LeitfadenCustomBoolValueName = 193,
            MultiplierTextTemplate = 194,
            LeitfadenReihungCustomBoolValueName=195,
            /// <summary>
            /// Several numbers up to 219 have no member, for instance 169, 170, 172 to 181 and 196
            /// to 218.
            /// </summary>
            ProduktStammAnmerkung2 = 219,
        }
    }
}
