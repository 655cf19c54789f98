/*
 * Writes a history record for a reset copy in the database and revokes it on compensation. Both
 * calls go through one HistoryResetCopyDocument instance and run only when the composite carries a
 * key item.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class HistoryResetCopyDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    { 
        private HistoryResetCopyDocument historyResetCopyDocument;
        
        public HistoryResetCopyDatabaseCommunication()
        {
            this.historyResetCopyDocument = new HistoryResetCopyDocument();
        }

        ~HistoryResetCopyDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // Perform hands the whole transfer item to History, while Compensate passes only its
            // document to RevokeHistory.
            if (transferItemComposite.KeyItem_ != null)
                result = this.historyResetCopyDocument.History(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_);
            else
                return new Result(false);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // A null key item returns a failed Result before the data layer is called, the same as
            // in Perform.
            if (transferItemComposite.KeyItem_ != null)
                result = this.historyResetCopyDocument.RevokeHistory(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            else 
                return new Result(false);
            return result;
        }
    }
}
