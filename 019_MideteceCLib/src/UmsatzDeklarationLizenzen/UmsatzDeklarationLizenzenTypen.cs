namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    /// <summary>
    /// UmsatzDeklarationAbsatzPostenTypen
    /// Fk_Stammtabelle = 1
    /// PK for the types of AbsatzPosten
    /// </summary>
    public enum UmsatzDeklarationAbsatzPostenTypen
    {
        /// <summary>
        /// Abzug
        /// </summary>
        Abzug = 3025754,
        /// <summary>
        /// Umsatz
        /// </summary>
        Umsatz = 3025753,
        /// <summary>
        /// Gutschrift
        /// </summary>
        Gutschrift = 3028297,

        /// <summary>
        /// Jahresgebühr
        /// </summary>
        Jahresgebuehr = 3047282
    }
    /// <summary>
    /// UmsatzDeklarationAuswirkungen
    /// Fk_Stammtabelle = 1
    /// PK for the effects of AbsatzPosten
    /// </summary>
    public enum UmsatzDeklarationAuswirkungen
    {
        /// <summary>
        /// Addition
        /// </summary>
        Addition = 3025756,
        /// <summary>
        /// Subtraktion
        /// </summary>
        Subtraktion = 3025757
    }

    /// <summary>
    /// UmsatzDeklarationLocalisierungsID
    /// Fk_Stammtabelle = 1
    /// PK for Locallised datas
    /// </summary>
    public enum LocalisierungsIDs
    {
        /// <summary>
        /// AbsatzPosten Bezeichnung
        /// </summary>
        UmsatzDeklarationAbsatzPostenBezeichnung = 54,
        /// <summary>
        /// AbsatzPosten Beschreibung
        /// </summary>
        UmsatzDeklarationAbsatzPostenBeschreibung = 55,
        /// <summary>
        /// Umsatzdeklaration Rabattstaffel
        /// </summary>
        UmsatzdeklarationRabattStaffel = 159

    }
    /// <summary>
    /// UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus
    /// </summary>
    public enum UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus
    {
        /// <summary>
        /// Kein Status/Intern
        /// </summary>
        None = 0,
        /// <summary>
        /// Umsatzdeklaration erstellt; Deklaration nicht bearbeitet
        /// </summary>
        Erstellt = 3025760,
        /// <summary>
        /// Der Name, unter dem FileDownLoadMail die noch nicht bearbeiteten Deklarationen sucht
        /// </summary>
        Unbearbeitet = Erstellt,
        /// <summary>
        /// Deklarationsgesuch mit Zahlungsaviso verschickt
        /// </summary>
        Deklerationsgesuch = 3025761,
        /// <summary>
        /// Bestaetigungsgesuch (Vorlage fehlte)
        /// </summary>
        Bestaetigungsgesuch = 3051599,
        /// <summary>
        /// Mahnung 1 mit Zahlungsaviso verschickt
        /// </summary>
        Mahnung1 = 3025762,
        /// <summary>
        /// Mahnung 2 mit Zahlungsaviso verschickt
        /// </summary>
        Mahnung2 = 3025763,
        /// <summary>
        /// Mahnung 3 mit Zahlungsaviso verschickt
        /// </summary>
        Mahnung3 = 3025764,
        /// <summary>
        /// Dokument erhalten, noch nicht bearbeitet
        /// </summary>
        DokumentErhalten = 3049107,
        /// <summary>
        /// Dokument unvollständig erhalten
        /// </summary>
        Dokument_unvollst_erhalten = 3053364,
        /// <summary>
        /// Dokument erhalten, in Bearbeitung
        /// </summary>
        InBearbeitung = 3025765,
        /// <summary>
        /// Dokument erhalten und erfasst
        /// </summary>
        DokumentErfasst = 3025766,
        /// <summary>
        /// freigegeben
        /// </summary>
        Freigegeben = 3025767,
        /// <summary>
        /// verrechnet und gebucht
        /// </summary>
        VerrechnetGebucht = 3025768,
        /// <summary>
        /// Erledigt ohne Verrechnung
        /// </summary>
        ErledigtohneVerrechnung = 3028303,
        /// <summary>
        /// Verrechnet, ohne Schlussrechnung
        /// </summary>
        Verrechnet_Ohne_Schlussrechnung = 3053489,
        /// <summary>
        /// Ohne Deklaration, nicht verrechnet, Von eCert automatisch gesetzt
        /// </summary>
        OhneDeklaration = 3028314,
        /// <summary>
        /// Status wurde zurueck gesetzt
        /// </summary>
        StatusZurueckgesetzt = 3028995,
        /// <summary>
        /// Manuelle Deklaration
        /// </summary>
        ManuelleDeklaration = 3051598,
        /// <summary>
        /// Akontozahlung wurde erhalten
        /// </summary>
        Akontozahlung = 3028307,

        /// <summary>
        /// Wiedereröffnet
        /// </summary>
        WiederEroeffnen = 3074535,
        /// <summary>
        /// Umsatz umverteilt
        /// </summary>
        Umsatz_umverteilen = 3127185,
        /// <summary>
        /// Produkte entsperren
        /// </summary>
        Produkte_entsperren = 3127186,
        /// <summary>
        /// Ignore threshold selected
        /// </summary>
        Ignore_threshold_selected = 3130405,
        /// <summary>
        /// Ignore threshold deselected
        /// </summary>
        Ignore_threshold_deselected = 3133293,
		/// <summary>
		/// Umsatz ändern
		/// </summary>
		Umsatz_ändern = 3127187,
        /// <summary>
        /// Beendet/Terminated
        /// </summary>
        Terminated = 3155361

    }
    /// <summary>
    /// Spalten Koffecient of tblUmsatzDeklarationLizenzGebuehrenRegel
    /// </summary>
    public enum UmsatzDeklarationPayment
    {
        /// <summary>
        /// Kein Status/Intern
        /// </summary>
        Default = 0,
        /// <summary>
        /// Custom percentage Marketing contribution
        /// </summary>
        Custom_percentage_Marketing_contribution = 3134392,
        /// <summary>
        /// Custom percentage Marketing contribution applied to product level
        /// </summary>
        Custom_percentage_Marketing_contribution_applied_to_product_level = 3134393,
        /// <summary>
        /// Annual limit Marketing contribution
        /// </summary>
        Annual_limit_Marketing_contribution = 3134394,
        /// <summary>
        /// Biannual limit Marketing contribution
        /// </summary>
        Biannual_limit_Marketing_contribution = 3134395,
        /// <summary>
        /// Quarter limit Marketing contribution
        /// </summary>
        Quarter_limit_Marketing_contribution = 3134396,
        /// <summary>
        /// Custom percentage strategic partnership discount
        /// </summary>
        Custom_percentage_strategic_partnership_discount = 3134397,
        /// <summary>
        /// Annual limit strategic partnership discount
        /// </summary>
        Annual_limit_strategic_partnership_discount = 3134398,
        /// <summary>
        /// Biannual limit strategic partnership discount
        /// </summary>
        Biannual_limit_strategic_partnership_discount = 3134399,

        /// <summary>
        /// This is the third of the strategic partnership discount limits. Annual, biannual and
        /// quarter take 3134398 to 3134400, in the same order as the marketing contribution limits
        /// at 3134394 to 3134396. The Prepaid members sit at 3151122 to 3151124, outside the
        /// 3134392 to 3134401 block, so a range check over that block misses them.
        /// </summary>
        Quarter_limit_strategic_partnership_discount = 3134400,

        /// <summary>
        /// Fee per site - Gebühr pro Standort
        /// </summary>
        Fee_per_site = 3134401,
        /// <summary>
        /// Annual limit Marketing Contribution Prepaid
        /// </summary>
        Annual_limit_Marketing_contribution_Prepaid = 3151122,
        /// <summary>
        /// Biannual limit Marketing Contribution Prepaid
        /// </summary>
        Biannual_limit_Marketing_contribution_Prepaid = 3151123,
        /// <summary>
        /// Quarter limit Marketing Contribution Prepaid
        /// </summary>
        Quarter_limit_Marketing_contribution_Prepaid = 3151124
    }

    /// <summary>
    /// Enum Umsatzdeklaration Periode
    /// </summary>
    public enum UmsatzdeklarationPeriodeEnum
    {
        /// <summary>
        /// Kein Status/Intern
        /// </summary>
        Default = 0,
        /// <summary>
        /// Jahr
        /// </summary>
        Jahr = 3046044,
        /// <summary>
        /// Halbjahr
        /// </summary>
        Halbjahr = 3046045,
        /// <summary>
        /// ViertelJahr
        /// </summary>
        ViertelJahr = 3046046,
        /// <summary>
        /// Monat
        /// </summary>
        Monat = 3046047
    }

    /// <summary>
    /// Enum Umsatzdeklaration Art
    /// </summary>
    public enum UmsatzdeklarationTypEnum
    {
        /// <summary>
        /// kein/undefiniert
        /// </summary>
        None = 0,
        /// <summary>
        /// UmsatzDeklaration
        /// </summary>
        Umsatzdeklaration = 3065017,
        /// <summary>
        /// BezugsDeklaration
        /// </summary>
        Bezugsdeklaration = 3065018,
        /// <summary>
        /// Produkt-Umsatzdeklaration (FileDownLoadMail); der Schlüssel steht nicht im Code, der nächste ist angenommen
        /// </summary>
        Product = 3065019

    }
}
