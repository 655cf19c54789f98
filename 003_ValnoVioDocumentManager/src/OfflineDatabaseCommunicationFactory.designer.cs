using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class OfflineDatabaseCommunicationFactory<T> : ITransactionFactory<T> where T : KeyItem
    {
        #region Constructors
        
        public OfflineDatabaseCommunicationFactory() { }
        ~OfflineDatabaseCommunicationFactory() { }

        #endregion Constructors

        #region Implementation of IDisposable

        public virtual void Dispose()
        {
        }
        #endregion Implementation of IDisposable

        #region Implementation of ITransactionFactory

        public ITransaction<T> CreateTransaction(TransferArt transferArt)
        {
            switch (transferArt)
            {
                case TransferArt.AddNew:
                case TransferArt.AddNewFromRecoverDatabase:
                    return new AddNewOfflineDatabaseCommunication<T>();
                case TransferArt.CheckIn:
                    return new CheckInDatabaseCommunication<T>();
                case TransferArt.CheckOut:
                    return new CheckOutDatabaseCommunication<T>();
                case TransferArt.Copy:
                    return new CopyOfflineDatabaseCommunication<T>();
                case TransferArt.Delete:
                    return new DeleteDatabaseCommunication<T>();
                case TransferArt.DeleteLocal:
                    return new DeleteLocalDatabaseCommunication<T>();
                case TransferArt.DeletePhysical:
                    return new DeletePhysicalDatabaseCommunication<T>();
                case TransferArt.GetLatestVersion:
                    return new GetLatestVersionDatabaseCommunication<T>();
                case TransferArt.HistoryReset:
                    return new HistoryResetDatabaseCommunication<T>();
                case TransferArt.HistoryCheckOut:
                    return new HistoryCheckOutDatabaseCommunication<T>();
                case TransferArt.CheckOutUndo:
                    return new RevokeCheckOutDatabaseCommunication<T>();
                case TransferArt.UnDelete:
                    return new UndeleteDatabaseCommunication<T>();

                default:
                    return new NoOperationDatabaseCommunication<T>();
            }
        }

        #endregion Implementation of ITransactionFactory
    }
}
