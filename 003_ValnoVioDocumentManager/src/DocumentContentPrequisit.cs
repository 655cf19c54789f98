/*
 * Reports whether a transfer item's document carries content that is marked as finished editing;
 * null content gives false rather than an exception.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class DocumentContentPrequisit : IPrequisit
    {
        public bool Check(TransferItem transferItem)
        {
            if (transferItem.Document_.DocumentContent_ != null && transferItem.Document_.DocumentContent_.FinishedEditing)
            {
                return true;
            }

            return false;
        }
    }
}
