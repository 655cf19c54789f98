/*
 * Workflow menu entries with fixed numbers, not in declaration order; none of them is zero.
 */
namespace Midetec.eCLib.FenleVex.ImportProduct
{
    public enum WFMenueItems
    {
        Offen = 3117440,
        Exporteur = 3117436,
        Kontrollstelle = 3117437,
        Importeur = 3117438,
        FenleVex = 3117439,
        Abgeschlossen = 3117441
    }
}
