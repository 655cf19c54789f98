/*
 * Document roles with fixed numeric values 0 to 2, from visible to editable.
 */
namespace ValnoVio.DocumentManager
{
    public enum DokumentRolle
    {
        Visible = 0,
        ReadOnly = 1,
        Editable = 2
    }
}
