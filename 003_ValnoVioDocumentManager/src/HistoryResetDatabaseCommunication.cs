/*
 * Database side of resetting a document's history: Perform resets it for the composite's document
 * and key item, and Compensate calls the revoking counterpart on the same ResetHistoryDocument,
 * created once per instance, with the same document and key item.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    internal class HistoryResetDatabaseCommunication<TKeyItem> : DatabaseCommunication<TKeyItem> where TKeyItem : KeyItem
    {
	    private ResetHistoryDocument historyDocument;
	
	    public HistoryResetDatabaseCommunication()
	    {
	        historyDocument = new ResetHistoryDocument();
	    }
	
	    ~HistoryResetDatabaseCommunication()
	    {
	    }
	
	    public override void Dispose()
	    {
	    }

        public override Result Perform(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            // A null key item is replaced by a new KeyItem stored on the composite, so Compensate
            // later receives that same object.
            if (transferItemComposite.KeyItem_ == null) transferItemComposite.KeyItem_ = (TKeyItem)new KeyItem();
            return historyDocument.ResetHistory(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
        }

        public override Result Compensate(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return historyDocument.RevokeResetHistory(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
        }
    }
}
