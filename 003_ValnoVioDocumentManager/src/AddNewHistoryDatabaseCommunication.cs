/*
 * Records a history entry for a document in the database and revokes it again, as one reversible
 * step. Perform writes the entry through an AddNewHistoryDocument object and Compensate revokes
 * it, both for the document and key item held by the composite.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class AddNewHistoryDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Created once in the constructor and shared by Perform and Compensate.
        /// </summary>
        private AddNewHistoryDocument addNewHistoryDocument;
        
        public AddNewHistoryDatabaseCommunication()
        {
            this.addNewHistoryDocument = new AddNewHistoryDocument();
        }

        ~AddNewHistoryDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // A null key item returns a failed Result at once, without calling the data layer;
            // otherwise the data layer's result replaces the default one.
            if (transferItemComposite.KeyItem_ != null)
                result = this.addNewHistoryDocument.History(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            else
                return new Result(false);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            if (transferItemComposite.KeyItem_ != null)
                result = this.addNewHistoryDocument.RevokeHistory(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            else
                return new Result(false);
            return result;
        }
    }
}
