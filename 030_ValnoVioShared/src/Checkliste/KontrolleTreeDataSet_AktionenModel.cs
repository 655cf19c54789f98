namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// Column names of the checklist tree data set: the guideline tree, the inspection checklist
    /// rows (with their inspector "Ko" and certifier "Zert" columns) and the measures.
    /// </summary>
    public static class KontrolleTreeDataSet_AktionenModel
    {
        public static class eKontrolleTreeColumns
        {
            public const string PK_KontrolleCheckliste = "PK_KontrolleCheckListe";
            public const string Anmerkung = "Anmerkung";
            public const string Comment2 = "Comment2";
            public const string BetragBetragsCP = "BetragBetragsCP";
            public const string Dokumente = "Dokumente";
            public const string Aktiv = "Aktiv";
            public const string ValueDate = "ValueDate";
            public const string ValueNumeric = "ValueNumeric";
            public const string ValueBool = "ValueBool";
        }

        /// <summary>
        /// The same names as the control and certifier views of ChecklisteColunmMappings.
        /// </summary>
        public static class eKontrolleCLColumns
        {
            public const string KOFK_STKontrollErgebnis = "KOFK_STKontrollErgebnis";
            public const string KOFK_KontrollErgebnis = "KOFK_KontrollErgebnis";
            public const string KOAnmerkung = "KOAnmerkung";
            public const string KOComment2 = "KOComment2";
            public const string KOBetragBetragsCP = "KOBetragBetragsCP";
            public const string KOFK_WaehrungBetragsCP = "KOFK_WaehrungBetragsCP";
            public const string AktivKo = "AktivKo";
            public const string ValueDateKo = "ValueDateKo";
            public const string ValueNumericKo = "ValueNumericKo";
            public const string ValueBoolKo = "ValueBoolKo";

            public const string ZEFK_STKontrollErgebnis = "ZEFK_STKontrollErgebnis";
            public const string ZertFK_KontrollErgebnis = "ZertFK_KontrollErgebnis";
            public const string ZertAnmerkung = "ZertAnmerkung";
            public const string ZertComment2 = "ZertComment2";
            public const string ZertBetragBetragsCP = "ZertBetragBetragsCP";
            public const string ZertFK_WaehrungBetragsCP = "ZertFK_WaehrungBetragsCP";
            public const string AktivZert = "AktivZert";
            public const string ValueDateZert = "ValueDateZert";
            public const string ValueNumericZert = "ValueNumericZert";
            public const string ValueBoolZert = "ValueBoolZert";

            public const string Dokumente = "Dokumente";
        }

        public static class eLeitfadenTreeColumns
        {
            public const string FK_KontrolleChecklisteArr = "FK_KontrolleChecklisteArr";
            public const string CountCheckpoints = "CountCheckpoints";
        }

        public static class eMassnahmeColumns
        {
            public const string JaNein = "JaNein";
            public const string Frei = "Frei";
            public const string Standard = "Standard";
            public const string Begruendung = "Begruendung";
        }
    }

    /// <summary>Value of a measure's JaNein column: 1 when the measure is chosen.</summary>
    public enum eJaNein
    {
        nein = 0,
        ja = 1
    }

    /// <summary>
    /// Special result codes: 2 is an open answer (CheckpunktAbhaengigkeitChecker.Offen), -2 marks a
    /// measure that belongs to every answer (ChecklisteData_Gemerged).
    /// </summary>
    public enum eFK_StKontrollErgebnis
    {
        Alle = -2,
        Offen = 2
    }

    /// <summary>
    /// Result codes that get no column in the guideline tree. Their stored numbers are not in the
    /// code; negative ones are assumed, beside -2 (all answers).
    /// </summary>
    public enum ChecklisteKontrollErgebnis
    {
        Unbekannt = -1,
        Massnahme = -3,
        MultipleChoice = -4
    }

    /// <summary>Art of a checklist row: 2 is a criteria point (as in CoopModell), 1 a criterion above it.</summary>
    public enum ChecklieteArt
    {
        _Kriterium = 1,
        _Kriterienpunkt = 2
    }

    public static class Enums
    {
        /// <summary>
        /// Standard result codes. 2 to 5 are the codes the scoring models count (GlobalGap: 5
        /// fulfilled, 3 not relevant, 4 not fulfilled); the overall TNC results after them are
        /// assumed.
        /// </summary>
        public enum ST_KontrollErgebnis
        {
            offen = 2,
            nichtRelevant = 3,
            nichtErfuellt = 4,
            erfuellt = 5,
            sehrGut = 6,
            gut = 7,
            befriedigend = 8,
            naNotDefined = 9
        }
    }
}
