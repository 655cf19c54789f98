namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    /// <summary>
    /// Calculation methods, stored as numeric ids; the values must not change, since they are
    /// persisted keys.
    /// </summary>
    public enum ChecklisteBerechnungsArt
    {
        None = 0,

        /// <summary>Prozentwert je Leitfaden / 1 Leitfaden, 3 Kriterienarten</summary>
        Gefahrenklassenmodell = 3025526,

        /// <summary>Prozentwert je Leitfaden / 1 Leitfaden, 4 Kriterienarten</summary>
        Erfüllungsgradmodell = 3025527,

        /// <summary>Food alliance PMR</summary>
        Food_alliance = 3029649,

        /// <summary>Option 3: GlobalGAP</summary>
        GlobalGap = 3029655,

        /// <summary>
        /// Handled by TNC_Berechnungsmodell with Global GAP criteria types.
        /// </summary>
        TNC_Berechnungsmodell = 3050107,

        /// <summary>BRC Global Standard Food Safety</summary>
        BRC_Global_Standard_Food_Safety = 3056043,

        /// <summary>CyvaLia: Scoring (F4F)</summary>
        CyvaLia_Scoring = 3070647,

        /// <summary>Erfüllungsgrad des Moduls (in %)</summary>
        ErfüllungsGradModulGesamt = 3094367,

        /// <summary>Berechnung der Fragen mit Punkten (Antwort) x Gewichtung (hinterlegt in den Fragen)</summary>
        ChecklisteAntwortPunkte = 3108866,

        /// <summary>Berechnung der Platzhalter mit Summe aller Antwort-Punkte x Gewichtung (hinterlegt in den Fragen)</summary>
        ChecklisteAntwortPunkteModulGesamt = 3108870,

        /// <summary>IFS Raiting</summary>
        IFS_Rating = 3121303,

        GRASP = 3142258,

        Syrivo_Score = 3144606
    }
}
