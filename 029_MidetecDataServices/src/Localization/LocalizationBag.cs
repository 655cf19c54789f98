/*
 * Plain data holders: a LocalizationBag groups the LocalizationRow entries that
 * LocalizationService reads for one requested object name.
 */
namespace Midetec.DataServices.Localization
{
    public class LocalizationBag
    {
        public string ObjectName { get; set; }
        public LocalizationRow[] Rows { get; set; }
    }

    public class LocalizationRow
    {
        public string ObjectName { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
    }
}
