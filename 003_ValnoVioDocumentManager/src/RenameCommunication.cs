/*
 * Renames a document in the database through one RenameDocument instance, using the composite's
 * key item. Compensation calls the same Rename with the same document and key item.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class RenameCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem 
    {
        private RenameDocument renameDocument; 

        public RenameCommunication()
        {
            this.renameDocument = new RenameDocument();
        }

        ~RenameCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // A missing key item is replaced by a new KeyItem cast to T and stored back on the
            // composite. Later steps and Compensate then see that object rather than null.
            if (transferItemComposite.KeyItem_ == null) transferItemComposite.KeyItem_ = (T)new KeyItem();
            result = this.renameDocument.Rename(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            result = this.renameDocument.Rename(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            return result;
        }
    }
}
