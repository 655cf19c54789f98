/*
 * Adds a transfer item's document through one AddNewDocument instance held for the object's
 * lifetime, and undoes that by removing the same document. Perform passes a flag chosen from the
 * transfer art, and Compensate is its rollback counterpart.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class AddNewDatabaseCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {
        private AddNewDocument addNewDocument;

        public AddNewDatabaseCommunication()
        {
            addNewDocument = new AddNewDocument();
        }

        ~AddNewDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // Only AddNewInMassenverkehr passes true as the second argument; every other
            // TransferArt passes false.
            if (transferItemComposite.TransferItem_.TransferArt_ == TransferArt.AddNewInMassenverkehr)
                return addNewDocument.AddDocument(transferItemComposite.TransferItem_.Document_, true);
            else
                return addNewDocument.AddDocument(transferItemComposite.TransferItem_.Document_, false);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return addNewDocument.RemoveDocument(transferItemComposite.TransferItem_.Document_);
        }
    }
}
