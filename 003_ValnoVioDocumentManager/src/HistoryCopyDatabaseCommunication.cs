/*
 * Copies a document's history for a key item in the database and deletes that copy on
 * compensation. Both calls go to one CopyHistoryDocument instance.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class HistoryCopyDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        private CopyHistoryDocument copyHistoryDocument;

        public HistoryCopyDatabaseCommunication()
        {
            this.copyHistoryDocument = new CopyHistoryDocument();
        }

        ~HistoryCopyDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // Compensate passes the same document and key item to DeleteCopy. Neither method makes
            // a null check on the key item, unlike the add-history step.
            result = this.copyHistoryDocument.Copy(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
 
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            result = this.copyHistoryDocument.DeleteCopy(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);

            return result;
        }
    }
}
