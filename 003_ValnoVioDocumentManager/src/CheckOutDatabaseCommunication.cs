/*
 * Runs and undoes the database side of a check-out. Perform passes the transfer item's document to
 * a CheckoutDocument, and Compensate passes the same document to its RevokeCheckout. Each returns
 * that object's Result unchanged.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CheckOutDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Created once in the constructor and shared by Perform and Compensate, so both calls act
        /// through one CheckoutDocument per instance.
        /// </summary>
        private CheckoutDocument checkOutDocument;

        #region Constructors & Destructor

        public CheckOutDatabaseCommunication()
        {
            checkOutDocument = new CheckoutDocument();
        }

        ~CheckOutDatabaseCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return checkOutDocument.CheckOut(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return checkOutDocument.RevokeCheckout(transferItemComposite.TransferItem_.Document_);
        }

        #endregion
    }
}
