/*
 * Runs and undoes the database side of a deletion. Perform passes the transfer item's document to
 * a DeleteDocument's Delete, and Compensate passes it to RevokeDelete. Each returns that object's
 * Result unchanged.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class DeleteDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Created once in the constructor and shared by both Perform and Compensate.
        /// </summary>
        private DeleteDocument deleteDocument;

        #region Constructors & Destructor

        public DeleteDatabaseCommunication()
        {
            deleteDocument = new DeleteDocument();
        }

        ~DeleteDatabaseCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return deleteDocument.Delete(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return deleteDocument.RevokeDelete(transferItemComposite.TransferItem_.Document_);
        }

        #endregion
    }
}
