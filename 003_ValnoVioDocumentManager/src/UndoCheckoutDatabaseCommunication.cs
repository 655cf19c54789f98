/*
 * Undoes a document's checkout in the database and revokes that undo on compensation. Both calls
 * go through one UndoCheckout instance, which receives only the document.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    class UndoCheckoutDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        private UndoCheckout undoCheckout;
        
        public UndoCheckoutDatabaseCommunication()
        {
            this.undoCheckout = new UndoCheckout(); 
        }

        ~UndoCheckoutDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // Unlike PostUndoCheckoutDatabaseCommunication this calls UndoeCheckOut, yet both
            // classes compensate with the same RevokeUndoCheckout.
            return this.undoCheckout.UndoeCheckOut(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return this.undoCheckout.RevokeUndoCheckout(transferItemComposite.TransferItem_.Document_);
        }
    }
}
