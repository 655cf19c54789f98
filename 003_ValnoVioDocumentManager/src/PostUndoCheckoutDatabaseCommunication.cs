/*
 * Records in the database an undo of a checkout whose local file was not deleted, and revokes that
 * undo when compensating. Only the document is passed, through one UndoCheckout instance.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class PostUndoCheckoutDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        private UndoCheckout undoCheckout;

        public PostUndoCheckoutDatabaseCommunication()
        {
            this.undoCheckout = new UndoCheckout();
        }

        ~PostUndoCheckoutDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            // This calls PostFileNotDeletedUndoeCheckOut, not the UndoeCheckOut used by
            // UndoCheckoutDatabaseCommunication, though both classes compensate with
            // RevokeUndoCheckout.
            result = this.undoCheckout.PostFileNotDeletedUndoeCheckOut(transferItemComposite.TransferItem_.Document_);
            return result;
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            Result result = new Result();
            result = this.undoCheckout.RevokeUndoCheckout(transferItemComposite.TransferItem_.Document_);
            return result;
        }
    }
}
