/*
 * Runs and undoes the database side of a copy. Perform hands the transfer item's document and the
 * composite's key item to a CopyDocument. Compensate asks the same object to delete the copy for
 * that same document and key item.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CopyDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Built in the constructor and used by both Perform and Compensate.
        /// </summary>
        private CopyDocument copyDocument;

        #region Constructors & Destructor

        public CopyDatabaseCommunication()
        {
            copyDocument = new CopyDocument();
        }

        ~CopyDatabaseCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // The composite's key item is cast to KeyItem before the call. Compensate passes the
            // same document and key item pair.
            return copyDocument.Copy(transferItemComposite.TransferItem_.Document_, (KeyItem)transferItemComposite.KeyItem_);

        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return copyDocument.DeleteCopy(transferItemComposite.TransferItem_.Document_, (KeyItem)transferItemComposite.KeyItem_);
        }
        #endregion
    }
}
