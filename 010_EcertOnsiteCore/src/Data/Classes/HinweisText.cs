/*
 * Wraps a data row and reads its Hinweistext column as Text, with an empty-string fallback;
 * HasText is true only for non-empty text.
 */
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class HinweisText : DataRowContainer
    {
        public HinweisText(System.Data.DataRow row) : base(row) { }

        public string Text
        {
            get
            {
                return GetValue("Hinweistext", "");
            }
        }

        public bool HasText
        {
            get
            {
                return Text.Length > 0;
            }
        }
    }
}
