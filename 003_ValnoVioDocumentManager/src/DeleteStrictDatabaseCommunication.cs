/*
 * Deletes a document in the database through DeleteDocument.DeleteStrict and undoes it through
 * RevokeDelete on compensation. Only the document is used; the key item plays no part.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class DeleteStrictDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem 
    {
        private DeleteDocument deleteDocument;
        
        public DeleteStrictDatabaseCommunication()
        {
            this.deleteDocument = new DeleteDocument();
        }

        ~DeleteStrictDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // The default Result created above is always replaced by the data layer's result.
            result = this.deleteDocument.DeleteStrict(transferItemComposite.TransferItem_.Document_);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            result = this.deleteDocument.RevokeDelete(transferItemComposite.TransferItem_.Document_);
            return result;
        }
    }
}
