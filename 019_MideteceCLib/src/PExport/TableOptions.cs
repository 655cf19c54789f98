namespace Midetec.eCLib.PExport
{
    /// <summary>
    /// Sheet settings for one table when exporting to a spreadsheet.
    /// </summary>
    public class TableOptions
    {
        /// <summary>
        /// Export in separates Tabellenblatt
        /// </summary>
        public bool ExportSeparateTab { get; set; }

        /// <summary>
        /// Name des Tabellenblatts
        /// </summary>
        public string TabName { get; set; }

    }
}
