/*
 * Database step of a history checkout: Perform passes the transfer item's document to a
 * HistoryCheckoutDocument created once per instance, and Compensate asks that same object to
 * revoke the checkout, returning its Result unchanged.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    class HistoryCheckOutDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        private HistoryCheckoutDocument historyCheckOutDocument;

        public HistoryCheckOutDatabaseCommunication()
        {
            historyCheckOutDocument = new HistoryCheckoutDocument();
        }

        ~HistoryCheckOutDatabaseCommunication()
        {
        }

        /// <summary>
        /// Releases nothing; the HistoryCheckoutDocument field simply goes away with the instance.
        /// </summary>
        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return this.historyCheckOutDocument.HistoryCheckOut(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return this.historyCheckOutDocument.RevokeHistoryCheckout(transferItemComposite.TransferItem_.Document_);
        }
    }
}
