namespace Midetec.eCLib
{
    // Lookup keys KonZertDienstleistung gives a new self-assessment job as defaults
    // ("0 years before the last inspection"). The code shows no numbers for them: check them
    // against the lookups (EinheitGueltigkeitZertifikat, the reminder's reference dates and times).

    public enum DatumtypReminderDatumReferenzFeld
    {
        KDLLetztePruefung = 1
    }

    public enum EinheitGueltigkeitZertifikat
    {
        Jahr = 1
    }

    public enum EnumZeitpunkt
    {
        davor = 1
    }
}
