/*
 * Runs and undoes the database side of a check-in. Perform passes the transfer item's document to
 * a CheckinDocument, and Compensate passes the same document to its RevokeCheckin. Each returns
 * that object's Result unchanged.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CheckInDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Created once in the constructor and shared by Perform and Compensate, so both calls act
        /// through one CheckinDocument per instance.
        /// </summary>
        private CheckinDocument checkInDocument;

        #region Constructors & Destructor

        public CheckInDatabaseCommunication()
        {
            checkInDocument = new CheckinDocument();
        }

        ~CheckInDatabaseCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return checkInDocument.Checkin(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return checkInDocument.RevokeCheckin(transferItemComposite.TransferItem_.Document_);
        }

        #endregion
    }
}
