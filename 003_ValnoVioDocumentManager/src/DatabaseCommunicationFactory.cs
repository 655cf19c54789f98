/*
 * Chooses the database step for a given TransferArt and returns a new instance on every call.
 * Commands such as Checkin, Checkout, Copy and Delete therefore each get their own object to wrap
 * in their compensating chain.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class DatabaseCommunicationFactory<T> : ITransactionFactory<T> where T : KeyItem
    {
        #region Constructor/Destructor
        public DatabaseCommunicationFactory()
        {
        }

        ~DatabaseCommunicationFactory()
        {
        }
        #region Methoden

        /// <summary>
        /// Empty; the factory holds no state to release.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion
        #endregion

        /// <summary>
        /// Maps each transfer kind to its database step, with AddNew and AddStrictMode sharing one
        /// implementation. Any kind not listed gets NoOperationDatabaseCommunication rather than an
        /// exception. A new TransferArt value therefore needs its own case here to reach a specific
        /// database step.
        /// </summary>
        public ITransaction<T> CreateTransaction(TransferArt transferArt)
        {
            // For example, Checkin's constructor passes TransferArt.Checkin and gets a
            // CheckInDatabaseCommunication, while Checkout passes TransferArt.Checkout and gets a
            // CheckOutDatabaseCommunication.
            switch (transferArt)
            {
                case TransferArt.AddNew:
                case TransferArt.AddStrictMode:
                    return new AddNewDatabaseCommunication<T>();
                case TransferArt.Checkin:
                    return new CheckInDatabaseCommunication<T>();
                case TransferArt.Checkout:
                    return new CheckOutDatabaseCommunication<T>();
                case TransferArt.Copy:
                    return new CopyDatabaseCommunication<T>();
                case TransferArt.Delete:
                    return new DeleteDatabaseCommunication<T>();
                // DeleteLocal has a database step here, but the DeleteLocal command builds its
                // chain only from LocalCommunicationFactory, so that command never reaches this
                // case.
                case TransferArt.DeleteLocal:
                    return new DeleteLocalDatabaseCommunication<T>();
                case TransferArt.DeletePhysical:
                    return new DeletePhysicalDatabaseCommunication<T>();
                case TransferArt.GetLatestVersion:
                    return new GetLatestVersionDatabaseCommunication<T>();
                // The history kinds each have their own step here. Checkin does not go through
                // these cases; it creates HistoryDatabaseCommunication directly.
                case TransferArt.HistoryReset:
                    return new HistoryResetDatabaseCommunication<T>();
                case TransferArt.HistoryCheckout:
                    return new HistoryCheckOutDatabaseCommunication<T>();
                case TransferArt.RevokeCheckout:
                    return new RevokeCheckOutDatabaseCommunication<T>();
                case TransferArt.Rename:
                    return new RenameCommunication<T>();
                case TransferArt.Undelete:
                    return new UndeleteDatabaseCommunication<T>();
                case TransferArt.DeleteLink:
                    return new DeleteLinkDatabaseCommunication<T>();
                case TransferArt.AddHistory:
                    return new AddNewHistoryDatabaseCommunication<T>();
                case TransferArt.HistoryCopy:
                    return new HistoryCopyDatabaseCommunication<T>();
                case TransferArt.UndoCheckout:
                    return new UndoCheckoutDatabaseCommunication<T>();
                case TransferArt.PostUndoCheckout:
                    return new PostUndoCheckoutDatabaseCommunication<T>();
                case TransferArt.DeleteStrict:
                    return new DeleteStrictDatabaseCommunication<T>();
                default:
                    return new NoOperationDatabaseCommunication<T>();
            }
        }
    }
}
