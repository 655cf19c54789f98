namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    /// <summary>Die Daten werden in Kontrolle und Zertifizierung unterschiedlich geladen.</summary>
    public enum ErfGradCalcModus
    {
        /// <summary>Teil der Kontrollseite: Berechnungen beziehen sich auf die Kontrolle.</summary>
        Kontrolle,
        /// <summary>Teil der Zertifizierungsseite: Berechnungen beziehen sich auf die Ko-Zertifizierung, das schreiben von Kontrollergebnissen ist deaktiviert.</summary>
        Zertifizierung,
        /// <summary>Erfassung des Coop-Kontrollberichts (KOE 01): Berechnungen beziehen sich auf die Kontrolle.</summary>
        Koe01erfassung,
        // Names eCLib's KonZertCheckliste uses: the inspection modes calculate on the inspection,
        // the others on the (frozen) audit of the certification page.
        Inspection = Kontrolle,
        AuditFreezed = Zertifizierung
    }
}
