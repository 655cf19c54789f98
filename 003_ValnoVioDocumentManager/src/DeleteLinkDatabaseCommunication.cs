/*
 * Deletes a document's link for the composite's key item in the database and restores it when
 * compensating. Both calls go to one DeleteLinkDocument instance, and its result is returned
 * unchanged.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    public class DeleteLinkDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        private DeleteLinkDocument deleteLinkDocument;
        
        public DeleteLinkDatabaseCommunication()
        {
            this.deleteLinkDocument = new DeleteLinkDocument();
        }

        ~DeleteLinkDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // The key item is handed over as is, with no null check, unlike the add-history step.
            result = this.deleteLinkDocument.DeleteLink(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            result = this.deleteLinkDocument.RevokeDeleteLink(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
            return result;
        }
    }
}
