/*
 * Runs a set of checks against an inspection order and collects each problem found as an item in
 * one shared ValidationResult. Every rule derives from InspectionOrderBaseValidator, exposes a
 * fixed Guid identifier, reads the order's in-memory data tables or properties, and appends items
 * whose message comes from its MessagePattern. ValidatorProperties decides whether an item is
 * optional, either for the whole rule or per KonzertDienstleistung key through GetOptional, and
 * ValidationResult counts optional and non-optional items. Most checklist rules walk the inspected
 * Kontrolle rows, then their active checklist rows, and label a finding from the first matching
 * guide row; a checklist point without a guide row never yields a finding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Klasse beinhaltet die bestehenden Validatoren (ursprünglich Prüfregeln).
    /// </summary>

    #region AbweichungTextBeiNeinValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte geprüft werden, ob Antworten mit JaNein = ja
    /// den Eintrage in der Tabelle dbo.KontrollCheckListeZuAbweichungMassnahme vorhanden sind
    /// - und wenn ja, ob im Abweichung_Text ein Inhalt vorhanden ist.
    /// Kurze Anmerkung: Abweichung_Text ist hierbei in der Tabelle dbo.KontrollCheckListeZuAbweichungMassnahme 
    /// gemeint und nicht etwa dbo.KontrolleCheckListe.KOAnmerkung
    /// Auf der Checklisten-Seite im NewInspection gibt es zwei Rahmel, in denen sozusagen Abweichung_Text gepflegt wird
    /// 1. Checklistentext
    /// 2. Symbolepunkt
    /// Diese Punke entsprechen einer Vermerkung eines Eintrages in der Tabelle dbo.KontrollCheckListeZuAbweichungMassnahme
    /// Geprüft wird nur für KOFK_StKontrollErgebnis = 1
    /// </summary>
    public class AbweichungTextBeiNeinValidator : InspectionOrderBaseValidator
    {
        /// <summary>
        /// The Guid is parsed from a constant string on every read, so each read returns an equal
        /// value that identifies this rule; every other rule follows the same pattern with its own
        /// constant.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("83707724-944a-489a-95c4-f7bbc92bae1e"); }
        }

        /// <summary>
        /// Reports each answered checklist point that has at least one deviation row marked JaNein
        /// = 1 with no deviation text. For each inspected Kontrolle it takes the active checklist
        /// rows with Art 2 and KOFK_StKontrollErgebnis 1, then queries the deviation table by
        /// checklist, Kontrolle and the row's KOFK_KontrollErgebnis. One item is added per
        /// checklist row, however many deviation rows lack text.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_Abweichung = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            DataTable dt_Check = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            // Only controls with NichtKontrolliert = 0 are checked; skipped controls never produce
            // findings.
            DataRow[] checkRows = order.Storage.Dt_Kontrolle.Select("NichtKontrolliert = 0");

            for (int i = 0; i < checkRows.Length; i++)
            {
                Guid kontrollePK = (Guid)checkRows[i]["PK_Kontrolle"];
                Guid kdlPK = (Guid)checkRows[i]["PK_KonzertDienstleistung"];
                // DataTable.Select filter text; Guid values must be wrapped in single quotes so
                // the expression compares them as text-converted Guids.
                DataRow[] kcRows = order.Storage.Dt_KontrolleCheckListe.Select(string.Format("AktivKo = 1 and Art = {0} and FK_Kontrolle = '{1}' and KOFK_StKontrollErgebnis = 1", 2, kontrollePK));

                for (int j = 0; j < kcRows.Length; j++)
                {
                    Guid checkPK = (Guid)kcRows[j]["FK_Checkliste"];
                    // Null and empty text both count as missing, so a deviation row with any
                    // non-empty Abweichung_Text passes this check.
                    string query = string.Format("FK_CheckListe = '{0}' and FK_Kontrolle = '{1}' and FK_KontrollErgebnis = '{2}' and JaNein = 1 and (Abweichung_Text is null or Abweichung_Text = '')", checkPK, kontrollePK, kcRows[j]["KOFK_KontrollErgebnis"]);

                    // Any match is enough; three empty deviation rows for one point still yield a
                    // single finding.
                    if (dt_Abweichung.Select(query).Length > 0)
                    {
                        DataRow[] leitfadenRows = dt_Check.Select(string.Format("FK_Checkliste = '{0}'", checkPK));
                        if (leitfadenRows.Length > 0)
                        {
                            // The message inserts the guide row's Code and Checkliste_Text into
                            // MessagePattern, e.g. code "4.1" and text "Lagerung" fill {0} with
                            // "4.1 Lagerung"; optionality comes from the Kontrolle's
                            // KonzertDienstleistung via GetOptional.
                            result.Items.Add(new ChecklistPointValidationItem(properties.GetOptional(kdlPK), "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", leitfadenRows[0]["Code"], leitfadenRows[0]["Checkliste_Text"])), (Guid)kcRows[j]["PK_KontrolleCheckliste"]));
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region ChecklistValidValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte geprüft werden, ob Antworten angegeben sind.
    /// Wenn nur einem Kontrolle-Checkliste-Zuordnung keine gültige
    /// Antwort enthält, dann kommt Validerungsmeldung 'Kontrollpunkte müssen Bewertet werden.'
    /// </summary>
    public class ChecklistValidValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("8a5c51a4-3474-49a7-9ecc-4d445b3d699d"); }
        }

        /// <summary>
        /// Reports active Art 2 checklist points of inspected controls that have no answer, i.e.
        /// KOFK_StKontrollErgebnis is null. A point is excused only when its guide row carries
        /// HasCustomFieldSet = 1, so points answered through a custom field set are not flagged
        /// here.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_Check = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            DataRow[] checkRows = order.Storage.Dt_Kontrolle.Select("NichtKontrolliert = 0");
            // Read once per run; when the guide table lacks the column, every unanswered point
            // with a guide row is reported.
            bool hasCustomFieldSet = dt_Check.Columns.Contains("HasCustomFieldSet");

            for (int i = 0; i < checkRows.Length; i++)
            {
                Guid kontrollePK = (Guid)checkRows[i]["PK_Kontrolle"];
                Guid kdlPK = (Guid)checkRows[i]["PK_KonzertDienstleistung"];
                DataRow[] kcRows = order.Storage.Dt_KontrolleCheckListe.Select(string.Format("AktivKo = 1 and Art = {0} and FK_Kontrolle = '{1}' and KOFK_StKontrollErgebnis is null", 2, kontrollePK));

                for (int j = 0; j < kcRows.Length; j++)
                {
                    Guid checkPK = (Guid)kcRows[j]["FK_Checkliste"];
                    DataRow[] leitfadenRows = dt_Check.Select(string.Format("FK_Checkliste = '{0}'", checkPK));
                    if (leitfadenRows.Length > 0)
                    {
                        //Wenn CustomFieldViewer Version 1.0.6487.3516 ist, ist HasCustomFieldSet noch nicht als Property da und die Spalte in den Kriterien der Validation funktioniert nicht
                        if (!hasCustomFieldSet || leitfadenRows[0]["HasCustomFieldSet"] == DBNull.Value || (int)leitfadenRows[0]["HasCustomFieldSet"] != 1)
                        {
                            // Reached when the column is missing, holds DBNull, or holds any value
                            // other than 1 (for example 0); the cast in the condition requires the
                            // column to hold an int.
                            result.Items.Add(new ChecklistPointValidationItem(properties.GetOptional(kdlPK), "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", leitfadenRows[0]["Code"], leitfadenRows[0]["Checkliste_Text"])), (Guid)kcRows[j]["PK_KontrolleCheckliste"]));
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region ClientRepresentativeValidator

    /// <summary>
    /// Validierung, ob für den entsprechenden Bericht
    /// die Parameter der Kontrollbegleitung (Name und Rolle) gepflegt wurden
    /// </summary>
    public class ClientRepresentativeValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("5BEA158B-1F5C-4FD0-BD3D-38D68C0A45ED"); }
        }

        /// <summary>
        /// Adds at most one item. For each Kontrolle row it checks the companion table: if that
        /// table has no rows, or any non-deleted row lacks a name or an FK_Kontrollbegleitung
        /// value, one item is added and the method returns. The companion rows are not filtered by
        /// Kontrolle, so every Kontrolle row sees the same outcome and the first Kontrolle row
        /// decides it; with no Kontrolle rows nothing is reported.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            // Requires the order's storage to be a DataSetStorage; any other storage type makes
            // this cast throw.
            DataSetStorage storage = (DataSetStorage)order.m_DataStorage;
            foreach (DataRow rowKdl in storage.Data.Tables["Kontrolle"].Rows)
            {
                object pk_KonzertDienstleistung = rowKdl["PK_KonZertDienstleistung"];
                if (storage.Data.Tables["KontrollbegleitungZuEinstiegsseite"].Rows.Count > 0)
                {
                    foreach (DataRow row in storage.Data.Tables["KontrollbegleitungZuEinstiegsseite"].Rows)
                    {
                        object strKontrollBegleitungName = row["BegleitungName"];
                        object pk_KontrollbegleitungZuEinstiegsseiteItem = row["FK_Kontrollbegleitung"];

                        // Rows flagged with the deleted state are ignored, so removing the last
                        // companion row through this flag does not count as an empty table.
                        int rowStatus = (int)row["__RowStatus"];
                        if (rowStatus != (int)EnumRowState.Deleted)
                        {
                            // DBNull, null, empty and whitespace-only values all count as missing,
                            // for both the name and the FK_Kontrollbegleitung key.
                            if (strKontrollBegleitungName == DBNull.Value || strKontrollBegleitungName == null || string.IsNullOrWhiteSpace(strKontrollBegleitungName.ToString()) ||
                                pk_KontrollbegleitungZuEinstiegsseiteItem == DBNull.Value || pk_KontrollbegleitungZuEinstiegsseiteItem == null || string.IsNullOrWhiteSpace(pk_KontrollbegleitungZuEinstiegsseiteItem.ToString())
                                )
                            {
                                result.Items.Add(new ClientRepresentativeValidationItem(properties.GetOptional((Guid)pk_KonzertDienstleistung), "ClientRepresentative", MessagePattern));
                                // Returns from Validate itself, ending both loops after the first
                                // finding.
                                return;
                            }
                        }

                    }
                }
                else
                {
                    // An empty companion table is itself a finding, reported against the first
                    // Kontrolle row.
                    result.Items.Add(new ClientRepresentativeValidationItem(properties.GetOptional((Guid)pk_KonzertDienstleistung), "ClientRepresentative", MessagePattern));
                    return;
                }
            }
        }
    }
    #endregion

    #region  FileartenUploadValidator

    /// <summary>
    /// der Upload-Files
    /// </summary>
    public class FileartenUploadValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("7EE9B6D3-0BAA-45FA-8864-51486FD97A47"); }
        }

        /// <summary>
        /// Checks that enough documents of each required file type are attached. Requirements with
        /// KO set and AnzahlKO above zero are grouped by FK_Fileart; the highest AnzahlKO in a
        /// group is the required count, compared with the number of documents whose Systemfileart
        /// equals that key. Example: two requirements of 2 and 3 for one type with 1 document gives
        /// maxAnzahl 3 and a message ending "(2)".
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            foreach (var fileart in order.GetValidierungFileArten().Where(v => v.KO == true && v.AnzahlKO > 0).GroupBy(vf => vf.FK_Fileart))
            {
                int maxAnzahl = fileart.Max(vf => vf.AnzahlKO);
                int anz = order.Documents.Count(d => d.Systemfileart == fileart.Key);
                if (anz < maxAnzahl)
                {
                    // Uses the rule-wide Optional flag, not GetOptional, because documents are
                    // counted for the whole order rather than per KonzertDienstleistung.
                    result.Items.Add(new DocumentValidationItem(properties.Optional, "Document", string.Format(MessagePattern, fileart.First().Fileart + " (" + (maxAnzahl-anz).ToString()+ ")")));
                }
            }
        }
    }

    #endregion

    #region IECValidator
    /// <summary>
    /// die gemeinsame Verantwortung
    /// </summary>
    public abstract class InspectionOrderBaseValidator : IInspectionOrderValidator
    {
        /// <summary>
        /// Each concrete rule returns a constant Guid so the rule can be matched to its
        /// configuration.
        /// </summary>
        public abstract Guid Identifier { get; }
        /// <summary>
        /// Implementations only add items to result; none of the rules shown clear or remove
        /// existing items, so several rules can share one result.
        /// </summary>
        public abstract void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result);

        /// <summary>
        /// Rules that format this text pass it to string.Format, which throws when the pattern is
        /// null, so it must be set before those rules run.
        /// </summary>
        public string MessagePattern { get; set; } // {0} = Message
    }
    #endregion

    #region ValidatorProperties
    /// <summary>
    /// Holds the optional flag of one rule plus per-KonzertDienstleistung overrides that
    /// GetOptional consults first.
    /// </summary>
    public class ValidatorProperties
    {
        public ValidatorProperties()
        {
            KDLProperties = new Dictionary<Guid, KDLValidatorProperties>();
            Optional = true;
        }

        /// <summary>
        /// Builds the flags from a configuration row and a table of per-KonzertDienstleistung rows.
        /// The rule-wide Optional stays true unless the row has a Verbindlich column; when
        /// kdlProperties is given, row must be non-null because its PK_KonZertWorkFlowValidation
        /// key selects the matching override rows.
        /// </summary>
        public ValidatorProperties(DataRow row, DataTable kdlProperties) : this()
        {
            KDLProperties = new Dictionary<Guid, KDLValidatorProperties>();
            if (row != null && row.Table.Columns.Contains("Verbindlich"))
            {
                // Verbindlich true means the finding is mandatory, so Optional becomes false; the
                // bool cast throws if the column holds DBNull.
                Optional = !(bool)row["Verbindlich"];
            }

            if (kdlProperties != null)
            {
                var kdlItems = kdlProperties.Select(String.Format("PK_KonZertWorkFlowValidation = '{0}'", row["PK_KonZertWorkFlowValidation"].ToString()));
                foreach (var kdlItem in kdlItems)
                {
                    KDLValidatorProperties item = new KDLValidatorProperties();
                    item.PK_KonzertDienstleistung = (Guid)kdlItem["FK_KonZertDienstleistung"];
                    // Each override inverts its own Verbindlich value the same way as the
                    // rule-wide flag.
                    item.Optional = !((bool)kdlItem["Verbindlich"]);
                    // When two override rows name the same KonzertDienstleistung, the first one
                    // read is kept and later ones are dropped.
                    if (!KDLProperties.ContainsKey(item.PK_KonzertDienstleistung))
                    {
                        KDLProperties.Add(item.PK_KonzertDienstleistung, item);
                    }
                }
            }
        }

        public bool Optional { get; set; } // if true, a validation error is not mandatory; default = true

        /// <summary>
        /// Returns the override for the given key if one exists, otherwise the rule-wide flag; e.g.
        /// rule-wide Optional true with an override of false for key K gives false for K and true
        /// for any other key.
        /// </summary>
        public bool GetOptional(Guid FK_KonzertDienstleistung)
        {
            if (KDLProperties.ContainsKey(FK_KonzertDienstleistung))
            {
                return KDLProperties[FK_KonzertDienstleistung].Optional;
            }

            return Optional;
        }

        public Dictionary<Guid, KDLValidatorProperties> KDLProperties { get; set; } // KDL item property

    }

    /// <summary>
    /// Klasse/Opt. Properties : Validierungen je KDL
    /// </summary>
    public class KDLValidatorProperties
    {

        public Guid PK_KonzertDienstleistung { get; set; } // KDL item property

        public bool Optional { get; set; } // if true, a validation error is not mandatory; default = true
    }
    #endregion

    #region ValidationResult
    public class ValidationResult
    {
        public ValidationResult()
        {
            Items = new List<ValidationItem>();
        }

        /// <summary>
        /// The list instance is fixed after construction; validators append to it and the count
        /// properties scan it on each read.
        /// </summary>
        public List<ValidationItem> Items { get; private set; }

        /// <summary>
        /// Counts mandatory items by scanning the whole list each time it is read.
        /// </summary>
        public int CountNonOptional
        {
            get
            {
                return Items.FindAll(delegate(ValidationItem match)
                {
                    return (!match.Optional);
                }).Count;
            }
        }

        public int CountOptional
        {
            get
            {
                return Items.FindAll(delegate(ValidationItem match)
                {
                    return (match.Optional);
                }).Count;
            }
        }
    }
    #endregion

    #region IValidationItem
    /// <summary>
    /// Shared shape of every finding: whether it is optional, the formatted message, and a category
    /// string the rules set, such as "Checklist", "Start", "End", "Document", "Introduction" or
    /// "ClientRepresentative".
    /// </summary>
    public abstract class ValidationItem
    {
        protected ValidationItem(bool optional, string category, string message)
        {
            Optional = optional;
            Message = message;
            Category = category;
        }

        public bool Optional { get; set; }
        public string Message { get; set; }
        public string Category { get; set; }
    }
    #endregion

    #region ValidationItems

    /// <summary>
    /// Carries the key of the Kontrolle checklist row the finding belongs to, in addition to the
    /// base fields.
    /// </summary>
    public class ChecklistPointValidationItem : ValidationItem
    {
        public ChecklistPointValidationItem(bool optional, string category, string message, Guid pk_KontrolleCheckliste)
            : base(optional, category, message)
        {
            PK_KontrolleCheckliste = pk_KontrolleCheckliste;
        }

        public Guid PK_KontrolleCheckliste { get; private set; }
    }

    public class EinstiegsseiteValidationItem : ValidationItem
    {
        public EinstiegsseiteValidationItem(bool optional, string category, string message)
            : base(optional, category, message)
        {
        }
    }

    public class RiskCategoryValidationItem : ValidationItem
    {
        public RiskCategoryValidationItem(bool optional, string category, string message)
            : base(optional, category, message)
        {
        }
    }

    public class ClientRepresentativeValidationItem : ValidationItem
    {
        public ClientRepresentativeValidationItem(bool optional, string category, string message)
            : base(optional, category, message)
        {
        }
    }

    public class IntroductionValidationItem : ValidationItem
    {
        public IntroductionValidationItem(bool optional, string category, string message)
            : base(optional, category, message)
        {
        }
    }

    public class DocumentValidationItem : ValidationItem
    {
        public DocumentValidationItem(bool optional, string category, string message)
            : base(optional, category, message)
        {
        }
    }

    /// <summary>
    /// Carries the Kontrolle object the finding was raised for, in addition to the base fields.
    /// </summary>
    public class KontrolleValidationItem : ValidationItem
    {
        public KontrolleValidationItem(bool optional, string category, string message, Kontrolle kontrolle)
            : base(optional, category, message)
        {
            Kontrolle = kontrolle;
        }

        public Kontrolle Kontrolle { get; private set; }
    }

    /// <summary>
    /// Carries the key of a custom field set in addition to the base fields.
    /// </summary>
    public class SchemeSpecificDataValidationItem : ValidationItem
    {
        public SchemeSpecificDataValidationItem(bool optional, string category, string message, Guid pkCustomFieldSet)
            : base(optional, category, message)
        {
            PK_CustomFieldSet = pkCustomFieldSet;
        }

        public Guid PK_CustomFieldSet { get; private set; }
    }

    #endregion

    #region IntroductionValidator

    /// <summary>
    /// Prüfregel Einleitung
    /// </summary>
    /// <remarks>
    /// dbo.Einstiegsseite.Frei1 = Einleitungsinhalt
    /// </remarks>
    public class IntroductionValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("1805E798-1DB3-41ED-A4EE-5B81F3C44C61"); }
        }

        /// <summary>
        /// Adds at most one item, mirroring the client representative rule on the Einstiegsseite
        /// table. If the table is empty, or any non-deleted row has a null, empty or whitespace
        /// Frei1, one item is added for the first Kontrolle row and the method returns; since the
        /// rows are not filtered by Kontrolle, later Kontrolle rows cannot change the outcome.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataSetStorage storage = (DataSetStorage)order.m_DataStorage;
            foreach (DataRow rowKdl in storage.Data.Tables["Kontrolle"].Rows)
            {
                object pk_KonzertDienstleistung = rowKdl["PK_KonZertDienstleistung"];
                if (storage.Data.Tables["Einstiegsseite"].Rows.Count > 0)
                {
                    foreach (DataRow row in storage.Data.Tables["Einstiegsseite"].Rows)
                    {
                        object strFrei1 = row["Frei1"];
                        // Deleted rows are skipped by comparing the stored status number with
                        // EnumRowState.Deleted; the column must hold an int.
                        int rowStatus = (int)row["__RowStatus"];
                        if (rowStatus != (int)EnumRowState.Deleted)
                        {
                            if (strFrei1 == DBNull.Value || strFrei1 == null || string.IsNullOrWhiteSpace(strFrei1.ToString()))
                            {
                                result.Items.Add(new IntroductionValidationItem(properties.GetOptional((Guid)pk_KonzertDienstleistung), "Introduction", MessagePattern));
                                return;
                            }
                        }
                    }
                }
                else
                {
                    result.Items.Add(new IntroductionValidationItem(properties.GetOptional((Guid)pk_KonzertDienstleistung), "Introduction", MessagePattern));
                    return;
                }

            }
        }
    }
    #endregion

    #region KontrollDatumValidator

    public class KontrollDatumValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("D676EB54-190A-4757-9CD6-FB2B65C1A93E"); }
        }

        /// <summary>
        /// Reports an inspection period whose start lies after its end. Equal dates pass, and when
        /// either date is missing nothing is reported here; KontrollDatumVonValidator and
        /// KontrollDatumBisValidator cover the missing dates.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            if (order.KontrolleVon.HasValue && order.KontrolleBis.HasValue && (order.KontrolleVon.Value > order.KontrolleBis.Value))
            {
                result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
            }

        }
    }
    #endregion  

    #region KontrollDatumVonValidator

    /// <summary>
    /// Prüfregel Kontroll-Datum
    /// </summary>
    public class KontrollDatumVonValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("833BC957-51CF-4041-ABB2-ACF42970A643"); }
        }

        /// <summary>
        /// Reports a missing start date using the rule-wide Optional flag and the "Start" category.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            if (!order.KontrolleVon.HasValue)
            {
                result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
            }

        }
    }
    #endregion    
    
    #region KontrolleChecklisteCustomFieldsValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte bei bestehenden CustomFielFestgeleg geprüft werden, ob Abhängge mussFelder ausgefüllt sind.
    /// </summary>
    public class KontrolleChecklisteCustomFieldsValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("de0962cb-33f7-412b-81f3-92286807331c"); }
        }

        /// <summary>
        /// Reports checklist points whose custom field result set is marked invalid. Unlike the
        /// other checklist rules it starts from the result rows: each invalid row is mapped to its
        /// active checklist row, then to an inspected Kontrolle, then to a guide row for the label.
        /// Several invalid result rows for one checklist row each add their own item, and the
        /// rule-wide Optional flag is used.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_Check = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            DataTable dt_kollontrolle = order.Storage.Dt_Kontrolle;
            DataTable dt_customFieldsResult = order.Storage.Dt_KontrolleChecklisteCustomFieldResultSet;
            DataTable dt_kontrolleCheckliste = order.Storage.Dt_KontrolleCheckListe;

            // No result table or no rows means there is nothing to check.
            if (dt_customFieldsResult == null || dt_customFieldsResult.Rows.Count == 0)
            {
                return;
            }

            // Filters with the DataTable expression isValid = false, so the column must be
            // boolean.
            DataRow[] rows = dt_customFieldsResult.Select("isValid = false");
            foreach (DataRow dr in rows)
            {
                Guid checkPK = (Guid)dr["FK_KontrolleCheckliste"];
                Guid leitfadenPK = (Guid)dr["FK_Checkliste"];
                DataRow[] kcRows = dt_kontrolleCheckliste.Select(string.Format("AktivKo = 1 and PK_KontrolleCheckliste = '{1}'", 2, checkPK));
                // Result rows whose checklist row is missing or inactive are dropped without a
                // finding.
                if (kcRows.Length > 0)
                {
                    Guid kontrollePK = (Guid)kcRows[0]["FK_Kontrolle"];
                    DataRow[] kdlRows = dt_kollontrolle.Select(string.Format("NichtKontrolliert = 0 and PK_Kontrolle = '{0}'", kontrollePK));
                    // Result rows belonging to a skipped Kontrolle (NichtKontrolliert not 0) are
                    // dropped as well.
                    if (kdlRows.Length > 0)
                    {
                        Guid kdlPK = (Guid)kdlRows[0]["PK_KonzertDienstleistung"];

                        // Invalid results without a guide row cannot be labelled, so they are
                        // skipped without a finding.
                        DataRow[] leitfadenRows = dt_Check.Select(string.Format("FK_Checkliste = '{0}'", leitfadenPK));
                        if (leitfadenRows.Length > 0)
                        {
                            result.Items.Add(new ChecklistPointValidationItem(properties.Optional, "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", leitfadenRows[0]["Code"], leitfadenRows[0]["Checkliste_Text"])), (Guid)kcRows[0]["PK_KontrolleCheckliste"]));
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region KontrolleChecklisteMassnahmeValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte geprüft werden, ob Antworten mit JaNein = Nein
    /// den Eintrage in der Tabelle dbo.KontrollCheckListeZuAbweichungMassnahme vorhanden sind
    /// - und wenn nur eine Eintrag vorhanden ist, ob im Massnahme_Text ein Inhalt vorhanden ist.
    /// </summary>
    public class KontrolleChecklisteMassnahmeValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("BB7D2D8E-468E-40DF-AECF-76069530A5FC"); }
        }

        /// <summary>
        /// Reports active Art 2 checklist points of inspected controls that have deviation rows
        /// with JaNein = 0 but none with JaNein = 1, matched on checklist, Kontrolle and
        /// KOFK_KontrollErgebnis. Example: rows with JaNein 0 and 0 give a finding, rows with 0 and
        /// 1 give none, and no deviation rows give none. The answer state of the point itself is
        /// not filtered.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_Abweichung = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            DataTable dt_Check = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            DataRow[] checkRows = order.Storage.Dt_Kontrolle.Select("NichtKontrolliert = 0");

            for (int i = 0; i < checkRows.Length; i++)
            {
                Guid kontrollePK = (Guid)checkRows[i]["PK_Kontrolle"];
                Guid kdlPK = (Guid)checkRows[i]["PK_KonzertDienstleistung"];
                DataRow[] kcRows = order.Storage.Dt_KontrolleCheckListe.Select(string.Format("AktivKo = 1 and Art = {0} and FK_Kontrolle = '{1}'", 2, kontrollePK));

                for (int j = 0; j < kcRows.Length; j++)
                {
                    Guid checkPK = (Guid)kcRows[j]["FK_Checkliste"];

                    // Two separate Select calls run per point; the first must find nothing and the
                    // second at least one row for the finding to be added.
                    if (dt_Abweichung.Select(string.Format("FK_CheckListe = '{0}' and FK_Kontrolle = '{1}' and FK_KontrollErgebnis = '{2}' and JaNein = 1", checkPK, kontrollePK, kcRows[j]["KOFK_KontrollErgebnis"])).Length == 0 &&
                        dt_Abweichung.Select(string.Format("FK_CheckListe = '{0}' and FK_Kontrolle = '{1}' and FK_KontrollErgebnis = '{2}' and JaNein = 0", checkPK, kontrollePK, kcRows[j]["KOFK_KontrollErgebnis"])).Length > 0)
                    {
                        DataRow[] leitfadenRows = dt_Check.Select(string.Format("FK_Checkliste = '{0}'", checkPK));
                        if (leitfadenRows.Length > 0)
                        {
                            result.Items.Add(new ChecklistPointValidationItem(properties.GetOptional(kdlPK), "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", leitfadenRows[0]["Code"], leitfadenRows[0]["Checkliste_Text"])), (Guid)kcRows[j]["PK_KontrolleCheckliste"]));
                        }
                    }
                }
            }
        }
    }
    #endregion    



    #region KontrolleChecklistePlaceholderReplacedValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte geprüft werden, in den KontrollerchöcklisteTexte (zB. den Bemerkungen und den
    /// Abweichungsfeldinhalten) die Platzhalter (z.B. ProtokollNrErsetzt wurde.
    /// </summary>
    public class KontrolleChecklistePlaceholderReplacedValidator : InspectionOrderBaseValidator
    {
        /// <summary>
        /// Any text containing two consecutive hash signs counts as having an unreplaced
        /// placeholder, e.g. "Protokoll ##Nr##".
        /// </summary>
        private const string WildcardPlaceholder = "##";

        public override Guid Identifier
        {
            get { return new Guid("7F22C1F1-B513-4CA8-BB2F-7DD33BDBD1F7"); }
        }

        /// <summary>
        /// Collects checklist row keys whose comments or deviation texts still contain the
        /// placeholder, then reports each one whose Kontrolle is inspected. The two collectors
        /// share one list and AddCheckpoint keeps it free of duplicates, so a point found in both
        /// places yields one item. Items follow the collection order: comment hits first, then
        /// deviation hits.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            List<Guid> liKontrolleCheckliste = new List<Guid>();
            AddCheckpointCommentValidation(order, properties, result, ref liKontrolleCheckliste);
            AddAbweichungValidation(order, properties, result, ref liKontrolleCheckliste);

            // Despite its name the list holds the keys of controls with NichtKontrolliert = 0,
            // i.e. the inspected ones.
            List<Guid> liKontrollePkNotChecked = new List<Guid>(order.Storage.Dt_Kontrolle.Select("NichtKontrolliert = 0").Select(dr => (Guid)dr["PK_Kontrolle"]));

            foreach (Guid pkKontrolleCheckliste in liKontrolleCheckliste)
            {
                // Rows.Find needs a primary key on the checklist table and looks the row up by it.
                DataRow drKontrolleCheckliste = order.Storage.Dt_KontrolleCheckListe.Rows.Find(pkKontrolleCheckliste);
                Guid pkCheckliste = drKontrolleCheckliste.FieldI<Guid>("FK_Checkliste");
                Guid pkKontrolle = drKontrolleCheckliste.FieldI<Guid>("FK_Kontrolle");
                // Points of skipped controls are collected but never reported.
                if (liKontrollePkNotChecked.Contains(pkKontrolle))
                {
                    DataRow[] drs = order.Storage.Dt_KontrolleCheckListeLeitfaden.Select(string.Format("FK_Checkliste = '{0}'", pkCheckliste));
                    if (drs.Length > 0)
                    {
                        result.Items.Add(new ChecklistPointValidationItem(properties.Optional, "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", drs[0]["Code"], drs[0]["Checkliste_Text"])), pkKontrolleCheckliste));
                    }
                }
            }
        }

        /// <summary>
        /// Scans every checklist row, without filtering on AktivKo or Art, and records rows whose
        /// comment fields contain the placeholder. A point that appears in the dependency table is
        /// checked only while it is shown: it needs an activating dependency row, its master
        /// question must have an answer, and that answer must match an activating row's
        /// FK_StKontrollErgebnis. Example: dependency on master M with result 3; M answered 3 is
        /// checked, M answered 1 or unanswered is skipped.
        /// </summary>
        private void AddCheckpointCommentValidation(InspectionOrder order, ValidatorProperties properties, ValidationResult result, ref List<Guid> liKontrolleCheckliste)
        {
            DataTable dtKCLAbhaengigVon = order.Storage.Dt_KontrolleChecklisteAbhaengigVon;
            foreach (DataRow dr in order.Storage.Dt_KontrolleCheckListe.Rows)
            {
                Guid pkCheckliste = dr.FieldI<Guid>("FK_Checkliste");

                // Points with no dependency rows at all are always checked.
                if (dtKCLAbhaengigVon.Select(String.Format("FK_Checkliste = '{0}'", pkCheckliste)).Count() > 0)
                {
                    // Suchen nach Master-Frage
                    DataRow[] masterRows = dtKCLAbhaengigVon.Select(String.Format("FK_Checkliste = '{0}' AND AktiviertFrage = true", pkCheckliste));
                    // A point that has dependency rows but none with AktiviertFrage set is
                    // skipped.
                    if (masterRows.Count() == 0)
                    {
                        continue;
                    }
                    // Only the first activating dependency row supplies the master question.
                    Guid masterFrageCheckliste = masterRows[0].FieldI<Guid>("FK_ChecklisteMaster");

                    DataRow[] masterKclRows = order.Storage.Dt_KontrolleCheckListe.Select(String.Format("FK_Checkliste = '{0}'", masterFrageCheckliste));
                    // Only the first checklist row for the master question is read; when the order
                    // holds no row for that master question, the point is not shown and is skipped.
                    if (masterKclRows.Length == 0)
                    {
                        continue;
                    }
                    // A null master result leaves the value empty, which then skips the point.
                    int? stKontrollErgebnisMaster = masterKclRows[0]["KOFK_STKontrollErgebnis"] != DBNull.Value ? (int?)masterKclRows[0]["KOFK_STKontrollErgebnis"] : null;
                    // Ist eine Antwort auf Master-Frage ausgewählt? Wurde eine Antwort mit Abhängigkeitsfragen oder Folgefragen gewählt?
                    if (!stKontrollErgebnisMaster.HasValue || dtKCLAbhaengigVon.Select(String.Format("FK_Checkliste = '{0}' AND AktiviertFrage = true AND FK_StKontrollErgebnis = {1}", pkCheckliste, stKontrollErgebnisMaster.Value)).Count() == 0)
                    {
                        // Anmerkungen aus der KOntrollCheckliste, die nicht mehr angezeigt werden, weil sie abhängig sind, 
                        // müssen aus der Prüfung herausgenommen werden
                        // Dies sen soll nur bei Abhängigkeitsfragen und Folgefragen getan werden
                        continue;
                    }
                }

                
                string strKOAnmerkung = "";
                string strKOAnmerkung2 = "";



                // Modus selects which comment pair is read: 0 reads the KO fields, 1 reads the
                // Zert fields, and any other value leaves both strings empty so the point is never
                // recorded.
                int modus = dr.FieldI<Int32>("Modus", 0);
                if (modus == 0)
                {
                    strKOAnmerkung = dr.FieldI<String>("KOAnmerkung");
                    // The second comment column is optional; without it the second string stays
                    // empty and only the first is tested.
                    if (dr.Table.Columns.Contains("KOComment2"))
                        strKOAnmerkung2 = dr.FieldI<String>("KOComment2");
                }
                else if (modus == 1)
                {
                    strKOAnmerkung = dr.FieldI<String>("ZertAnmerkung");
                    if (dr.Table.Columns.Contains("ZertComment2"))
                        strKOAnmerkung2 = dr.FieldI<String>("ZertComment2");
                }

                // Either comment alone is enough to record the point.
                bool add1 = !string.IsNullOrEmpty(strKOAnmerkung) && strKOAnmerkung.Contains(WildcardPlaceholder);
                bool add2 = !string.IsNullOrEmpty(strKOAnmerkung2) && strKOAnmerkung2.Contains(WildcardPlaceholder);

                if (add1 || add2)
                {
                    // add pkKontrolleCheckliste once only
                    AddCheckpoint(ref liKontrolleCheckliste, dr.FieldI<Guid>("PK_KontrolleCheckliste"));
                }
            }
        }

        /// <summary>
        /// Records checklist rows whose deviation rows with JaNein = 1 contain the placeholder in
        /// Abweichung_Text, Massnahme_Text or MassnahmeBeschreibung. The fields are tested in that
        /// order and the first hit records the point, so later fields are read only when earlier
        /// ones have no placeholder. Dependency visibility is not considered here.
        /// </summary>
        private void AddAbweichungValidation(InspectionOrder order, ValidatorProperties properties, ValidationResult result, ref List<Guid> liKontrolleCheckliste)
        {
            foreach (DataRow dr in order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows)
            {
                Guid pkKontrolleCheckliste = dr.FieldI<Guid>("FK_KontrolleCheckliste");
                if (dr.FieldI<Int32>("JaNein", 0) == 1)
                {
                    string strAbweichungText = dr.FieldI<String>("Abweichung_Text");
                    if (!string.IsNullOrEmpty(strAbweichungText) && strAbweichungText.Contains(WildcardPlaceholder))
                    {
                        AddCheckpoint(ref liKontrolleCheckliste, pkKontrolleCheckliste);
                    }
                    else
                    {
                        string strMassnahmeText = dr.FieldI<String>("Massnahme_Text");
                        if (!string.IsNullOrEmpty(strMassnahmeText) && strMassnahmeText.Contains(WildcardPlaceholder))
                        {
                            AddCheckpoint(ref liKontrolleCheckliste, pkKontrolleCheckliste);
                        }
                        else
                        {
                            string strBeschreibungMassnahmeText = dr.FieldI<String>("MassnahmeBeschreibung");
                            if (!string.IsNullOrEmpty(strBeschreibungMassnahmeText) && strBeschreibungMassnahmeText.Contains(WildcardPlaceholder))
                            {
                                AddCheckpoint(ref liKontrolleCheckliste, pkKontrolleCheckliste);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the key only if absent; the linear Contains keeps the list unique at the cost of a
        /// scan per add.
        /// </summary>
        private void AddCheckpoint(ref List<Guid> liKontrolleCheckliste, Guid pkKontrolleCheckliste)
        {
            if (!liKontrolleCheckliste.Contains(pkKontrolleCheckliste))
            {
                liKontrolleCheckliste.Add(pkKontrolleCheckliste);
            }
        }
    }
    #endregion    

    #region KontrolleChecklisteUebMethodeValidator

    /// <summary>
    /// Prüfregel bei einer Kontrolle-Checkliste-Zuordnung (Art Checkliste)
    /// sollte bei Pflicht einer Überprüfungsmethode geprüft werden, ob mindestens eine Methode ausgewählt ist.
    /// </summary>
    public class KontrolleChecklisteUebMethodeValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("328F136F-1D51-4B3A-92E1-48B0DBD281CE"); }
        }

        /// <summary>
        /// Reports active Art 2 checklist points of inspected controls whose guide row marks a
        /// review method as mandatory (UebMethodePflicht) while none of the point's method rows is
        /// selected. Go by the code rather than the names: dt_Check holds the checklist rows and
        /// dt_kollontrolle holds the guide rows.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_Check = order.Storage.Dt_KontrolleCheckListe;
            DataTable dt_kollontrolle = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            DataRow[] checkRows = order.Storage.Dt_Kontrolle.Select("NichtKontrolliert = 0");

            for (int i = 0; i < checkRows.Length; i++)
            {
                Guid kontrollePK = (Guid)checkRows[i]["PK_Kontrolle"];
                Guid kdlPK = (Guid)checkRows[i]["PK_KonzertDienstleistung"];
                DataRow[] kcRows = dt_Check.Select(string.Format("AktivKo = 1 and Art = {0} and FK_Kontrolle = '{1}'", 2, kontrollePK));

                foreach (DataRow row in kcRows)
                {
                    Guid checkPK = (Guid)row["FK_Checkliste"];

                    DataRow[] leitfadenRows = dt_kollontrolle.Select(String.Format("FK_Checkliste = '{0}'", checkPK));
                    if (leitfadenRows.Length == 0) continue;
                    bool uebMethodePflicht = false;
                    // A guide table without the UebMethodePflicht column treats every point as not
                    // requiring a method.
                    if (leitfadenRows[0].Table.Columns.Contains("UebMethodePflicht"))
                    {
                        uebMethodePflicht = (bool)leitfadenRows[0]["UebMethodePflicht"];
                    }

                    if (!uebMethodePflicht) continue;


                    // DataViewRowState.CurrentRows leaves out rows deleted in the table, so
                    // removed method rows no longer count.
                    DataRow[] kcrChecked = order.Storage.Dt_KontrolleChecklisteUeberpruefungsMethode.Select(String.Format("FK_KontrolleCheckliste = '{0}'", row["PK_KontrolleCheckliste"]), "", DataViewRowState.CurrentRows);
                    // A point with no method rows at all is not reported; only points that offer
                    // methods but have none selected are.
                    if (!kcrChecked.Any()) continue;

                    // The Selected column must hold a bool for every current method row, or the
                    // cast throws.
                    if (!kcrChecked.Any(c => (bool)c["Selected"]))
                    {
                        result.Items.Add(new ChecklistPointValidationItem(properties.GetOptional(kdlPK), "Checklist", string.Format(MessagePattern, string.Format("{0} {1}", leitfadenRows[0]["Code"], leitfadenRows[0]["Checkliste_Text"])), (Guid)row["PK_KontrolleCheckliste"]));
                    }

                }
            }
        }
    }
    #endregion    

    #region KontrolleResultValidator

    public class KontrolleResultValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("c845acbb-5bce-4a76-9d35-d13371106b1c"); }
        }

        /// <summary>
        /// Works on the order's Kontrolle objects rather than tables and reports each inspected one
        /// whose FK_STKontrollorErgebnis is 0, naming it in the message. Optionality comes from
        /// that Kontrolle's KonzertDienstleistung key, and the Kontrolle travels with the item
        /// under the "End" category.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            foreach (Kontrolle kontrolle in order.Kontrollen)
            {
                if (!kontrolle.NichtKontrolliert && kontrolle.FK_STKontrollorErgebnis == 0)
                {
                    result.Items.Add(new KontrolleValidationItem(properties.GetOptional(kontrolle.IDKonzertDienstleistung), "End", string.Format(MessagePattern, kontrolle.Name), kontrolle));
                }
            }
        }
    }
    #endregion

    #region KontrollDatumBisValidator

    /// <summary>
    /// Prüfregel Kontroll-Datum-Bis
    /// </summary>
    public class KontrollDatumBisValidator : InspectionOrderBaseValidator
    {
        public override Guid Identifier
        {
            get { return new Guid("FB34BA3F-B6A9-4186-9FB3-9C705AA11737"); }
        }

        /// <summary>
        /// Reports a missing end date using the rule-wide Optional flag and the "Start" category,
        /// the same one used for the start date checks.
        /// </summary>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            if (!order.KontrolleBis.HasValue)
            {
                result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
            }

        }
    }
    #endregion

}
