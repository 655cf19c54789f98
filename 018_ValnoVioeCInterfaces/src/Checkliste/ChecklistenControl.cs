using System;
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces.Checkliste
{
    /// <summary>
    /// Integer values are written out, so stored numbers keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum StageEnum
    {
        NoStage = 0,
        StageOne = 1,
        StageTwo = 2
    }

    /// <summary>
    /// Four states: besides checked and unchecked there is an in-between state and one for a point
    /// that does not apply.
    /// </summary>
    public enum ChecklisteCheckBoxState : int
    {
        NichtAngehakt = 0,
        Angehakt = 1,
        Intermediate = 2,
        NotAvailable = 3,
        // Names the checklist model (030) uses: an offered answer not chosen is Nein (Undefined
        // when it is clicked), a group with some children answered is Teilweise (Child), an answer
        // not offered is Unbekannt.
        Nein = NichtAngehakt,
        Undefined = NichtAngehakt,
        Ja = Angehakt,
        Checked = Angehakt,
        Teilweise = Intermediate,
        Child = Intermediate,
        Unbekannt = NotAvailable
    }

    /// <summary>
    /// The numbers have gaps, with no 4, 5 or 8; they are written out, so a new mode must not reuse
    /// a stored value.
    /// </summary>
    public enum KontrollModusEnum : int
    {
        NotSet = -1,
        Kontrolle = 0,
        Zertifizierung = 1,
        Selbstauskunft = 2,
        Review = 3,
        GesuchSachbearbeiter = 6,
        GesuchAbteilungsleiter = 7,
        SammelKontrolle = 9,
        BackOffice = 10,

        // Modes the eCLib (019) and Shared (030) use. Only their names are in the code; they get
        // new values above the stored ones (DB keys go through FK_KontrollModusEnum in eCLib).
        Beide = 11,
        Sach,
        Bearbeiten,
        Buchung,
        Zertifikat,
        ZertifikatVisieren,
        ZertifikatVisierenAblehnen,
        RestoreFromZertifikat,
        PDZReadOnly,
        StKoReadOnly,
        StKoAenderungFuerZertifizierer,
        QSReadOnly,
        KO,
        KOZ,
        KN_Modus,
        KN_Modus_KO,
        KN_ModusFinal_SA,
        KN_ModusFinal_ZU_SA,
        KN_ModusFinal_ZU_SA_KO,
        KN_Modus_SixPack,
        Kn_ModusQM,
        final,
        nichtfinal,
        arm_sop_final,
        trainings_final,
        managementsystem_final,
        Zerfifikatsdruck,
        Auditor,
        Prüfung,
        Prüfung_Ohne_Erfassung_vorhandener_Produkte,
        Raw,
        RegulärerPlan,
        KontrolleFührt,
        KompletterPlan,
        KontrolleBegleitet,
        ReadOnly,
        ExtraRollen,
        AccessRightsUndCreationOnly,
        AbKlaerung,
        Plausibilisieren,
        ModusZurNutzung,
        NachDienstleistung,
        Kontrollanweisung,
        Zeiterfassung,
        Auditdurchfuehrung,
        KontrolleKontrolleur,

        // eCLib's deadline management sends this number to the database ("+ 10 Korrespondenz").
        Korrespondenz = 10,
        // Other spellings of the modes above.
        Backoffice = BackOffice,
        bearbeiten = Bearbeiten,
        None = NotSet
    }

    /// <summary>
    /// Error is set to 99, apart from the real node types 0 to 5.
    /// </summary>
    public enum MassnahmenKnotenTyp
    {
        Root = 0,
        AntwortKnoten = 1,
        Gruppe = 2,
        Massnahme = 3,
        MassnahmeInGruppe = 4,
        FristenGruppe = 5,

        Error = 99
    }

    /// <summary>
    /// There is no 8, Error is 99 and MasterCheckpunkt is 100; the inline note marks answer nodes
    /// as starting from 100.
    /// </summary>
    public enum LeitfadenKnotenType
    {
        Root = 0,
        Ordner = 1,
        Checkpunkt = 2,
        Delete = 3,
        Cut = 4,
        Check = 5,
        CustomOrdner = 6,
        Gruppe = 7,

        MergeGruppe = 9,
        MergeCheckpunkt = 10,
        MasterCheckpunkt = 100,  // ab hier kommen Antworten in Leitfaden

        Error = 99,

        // Names the checklist model (030) uses. Art 9 is the merge node whose values are written
        // on to its children (KontrolleNavTreeNode.SetValue), the criteria of the scoring models
        // are checkpoints (Art 2).
        LEITFADEN = Root,
        Leitfaden = Root,
        Master = Root,
        KATEGORIE = Ordner,
        Kategorie = Ordner,
        kategorie = Ordner,
        CHECKPUNKT = Checkpunkt,
        Checkpoint = Checkpunkt,
        Criteria = Checkpunkt,
        Krit = Checkpunkt,
        KontrollPunkt = Checkpunkt,
        CheckListPoint = Checkpunkt,
        Merge = MergeGruppe,
        MERGECHECKPUNKT = MergeGruppe,
        NodeMerged = MergeGruppe,
        Mergecheckpunkt = MergeCheckpunkt,
        MERGECHECKPUNKTCHILD = MergeCheckpunkt,
        MASTERCHECKPUNKT = MasterCheckpunkt,
        CheckpointMasterCL = MasterCheckpunkt,
        // Their stored numbers are not in the code; they follow the highest one.
        FRAGEBOGEN = 101,
        MASTERCLQUESTIONNAIRE = 102,
        CHECKLISTE = 103,
        MERGECHECKPKT4M = 104,
        MERGECHECKLIST4M = 105,
        Unterkategorie = 106,
        Kapitel = 107,
        Überschrift = 108,
        Dienstleistung = 109,
        KatCMWF = 110,
        KritCMWF = 111,
        Generic = 112,
        Pruefpunkt = 113,
        Pruefpunktergebnis = 114,
        StichprobenAbhängig = 115,
        Unabhängig = 116,
        FuerMassnahme = 117,
        Frage = 118,
        // A checkpoint: the point whose measures and result the dependency checker (030) resets
        // and sets, and whose deviations the report loaders (013) list.
        Punkt = Checkpunkt,
        Line = 120,
        Hinweis = 121,
        LeitfadenAbbruch = 122,
        Unbekannt = 123,
        Leer = 124,
        Basettel = 125,
        Massnahme = 126,
        AnzBer = 127,
        Geraet = 128,
        GeraeteVon = 129,
        GeraeteGruppe = 130,

        // Names the inspection-order checklist page (013) uses for the node kinds of its grid rows.
        Leitfadenobjekt = Root,
        Compound = Ordner,
        Block = Gruppe,
        Item = Checkpunkt,
        MergedItem = MergeGruppe,
        WFKlasse = 131,
        Eingabe = 132,

        // Names eCLib's KonZertCheckliste uses for the guideline tree. Root, category, sub-category
        // and chapter are the nodes above; master, sub-chapter, dependent and template nodes are
        // told apart in its switches, and their stored numbers are not in the code.
        rootKnoten = Root,
        kategorieKnoten = Ordner,
        subKategorieKnoten = Unterkategorie,
        kapitelKnoten = Kapitel,
        masterKnoten = 133,
        unterKapitelKnoten = 134,
        abhaengigeKnoten = 135,
        vorlageKnoten = 136
    }

    /// <summary>
    /// The large values are written out and must stay exactly as they are; NotSet is 0.
    /// </summary>
    public enum MeasurementDatenTyp
    {
        NotSet = 0,
        Date = 3120114,
        Integer = 3120115,
        Decimal1 = 3120116,
        Decimal2 = 3120117,
        // The key of the calendar-week type is not in the code; the next free one is assumed.
        DatenTypKalenderwoche = 3120118,
        // Names the Onsite module (013) and the checklist model (030) use.
        NoType = NotSet,
        Int = Integer,
        DatenTypDatum = Date,
        DatenTypGanzzahl = Integer,
        DatenTypDezimalzahl = Decimal1
    }

    /// <summary>
    /// Values look like bit flags: SetAndDel is 3, which is Del 1 plus Set 2, and EditAbw is 4 and
    /// EditMassn 8, so they can be combined.
    /// </summary>
    public enum MassnahmenBegruendungEnum
    {
        NotSet = 0,
        Del = 1,
        Set = 2,
        SetAndDel = 3,
        EditAbw = 4,
        EditMassn = 8,
        // Names the checklist model (030) uses: Force asks for a reason when a measure is
        // switched off, Clear when one is switched on, ForceBoth for both.
        NichtErforderlich = NotSet,
        DeleteErforderlich = Del,
        Force = Del,
        SetErforderlich = Set,
        Clear = Set,
        BeideErforderlich = SetAndDel,
        ForceBoth = SetAndDel,
        AbwTextEdit = EditAbw,
        MassnTextEdit = EditMassn,
        // Reasons eCLib's KonZertCheckliste words (KCAmGrund texts DelOn, SetOne, EditAbw, EditMassn).
        // A merge group dissolved because its node became a child is a reason of its own beside
        // keineMergeGruppeMerged; its number is not in the code (next free flag).
        checkListeAntwortGeaendert = Del,
        keineMergeGruppeMerged = Set,
        keineMergeGruppeNodeIsChild = 16,
        AbweichungTextChanged = EditAbw,
        massnahmeTextChanged = EditMassn
    }
}

namespace ValnoVio.eCInterfaces.Controls
{
    using System;

    /// <summary>
    /// Holds separators as strings, so a separator may be longer than one character.
    /// </summary>
    public struct SpracheCultureSeperatorInfo
    {
        public String NumericDecimalSeperator;
        public String NumericGroupSeperator;
    }
}
