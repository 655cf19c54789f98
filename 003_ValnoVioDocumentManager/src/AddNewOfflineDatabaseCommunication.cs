/*
 * Records a new document in the offline database and, if a later step fails, removes that record
 * again. Both directions go through one AddNewDocument instance that is created with the object.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    internal class AddNewOfflineDatabaseCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {
        private AddNewDocument addNewDocument;

        public AddNewOfflineDatabaseCommunication()
        {
            addNewDocument = new AddNewDocument();
        }

        ~AddNewOfflineDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // Passes true to AddOfflineDocument only for AddNewWithoutFileTransfer. Every other
            // transfer kind that reaches this step passes false.
            if (transferItemComposite.TransferItem_.TransferArt_ == TransferArt.AddNewWithoutFileTransfer)
                return this.addNewDocument.AddOfflineDocument(transferItemComposite.TransferItem_.Document_, true);
            else
                return this.addNewDocument.AddOfflineDocument(transferItemComposite.TransferItem_.Document_, false);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            // Undoes Perform by removing the same document through the same AddNewDocument
            // instance.
            return this.addNewDocument.RemoveDocument(transferItemComposite.TransferItem_.Document_);
        }

    }
}
