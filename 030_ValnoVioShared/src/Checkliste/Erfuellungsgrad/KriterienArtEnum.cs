namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    /// <summary>
    /// Criteria type ids as stored in the database; the values are persisted keys and must not
    /// change.
    /// </summary>
    public enum KriterienArtEnum
    {
        NotSet = 0,

        /// <summary>BRC Fundamental</summary>
        Fundamental_BRC = 3056012,

        /// <summary>BRC Core</summary>
        Core = 3070644,

        /// <summary>BRC Development</summary>
        Development = 3070645,

        /// <summary>BRC Major</summary>
        Major = 3070646,

        /// <summary>Item</summary>
        Item = 8000001,

        /// <summary>Alert</summary>
        Alert = 8000002,

        /// <summary>KO</summary>
        KO = 8000003,

        /// <summary>Temperature</summary>
        Temperature = 8000004,

        /// <summary>Dirty Surface</summary>
        Dirty_surface = 8000005,

        /// <summary>Past use by date</summary>
        Past_use_by_date = 8000006,

        /// <summary>Past best before date</summary>
        Past_best_before_date = 8000007,

        /// <summary>Verstoß Grund</summary>
        Reasons = 8000116,

        /// <summary>Verstoß  Gerät</summary>
        Equipment = 8000117,

        /// <summary>Kritisches Musskriterium (Food Alliance)</summary>
        Kritisches_Musskriterium = 60000049,

        /// <summary>Nichtkritisches Musskriterium (Food Alliance)</summary>
        Nichtkritisches_Musskriterium = 60000050,

        /// <summary>Empfehlung (Food Alliance)</summary>
        Empfehlung = 60000051,

        /// <summary>Critical (Global GAP)</summary>
        Critical = 60000298,

        /// <summary>Obligatory  (Global GAP)</summary>
        Obligatory = 60000299,

        /// <summary>Standard (Global GAP)</summary>
        Standard = 60000300,

        /// <summary>Complies with ... (QMS)</summary>
        QMS = 3142662
    }
}
