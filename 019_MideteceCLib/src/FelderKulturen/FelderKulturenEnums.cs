/*
 * View and start-tab selectors; in FelderKulturenAnsicht, SchnellEingabeKulturen is zero and
 * therefore the default.
 */
namespace Midetec.eCLib.FelderKulturen
{
    public enum FelderKulturenAnsicht
    {
        SchnellEingabeFelder = 1,
        SchnellEingabeKulturen = 0
    }

    public enum FelderKulturenStartTab
    {
        KulturenAnsicht = 0,
        FelderAnsicht = 1,
        Felder = 2
    }
}
