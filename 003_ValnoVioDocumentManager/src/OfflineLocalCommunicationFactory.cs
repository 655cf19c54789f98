/*
 * Chooses which local-disk step runs for each transfer kind while offline. AddNew and
 * AddNewWithoutFileTransfer share one step, which itself uses the transfer kind and hash-code
 * state to decide what to do. CheckIn, Delete and Rename use local communication classes whose
 * names carry no Offline prefix.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    class OfflineLocalCommunicationFactory<T> : ITransactionFactory<T> where T : KeyItem
    {


        #region ITransactionFactory-Member

        /// <summary>
        /// Any transfer kind not listed gets a step that does nothing.
        /// </summary>
        public ITransaction<T> CreateTransaction(DocumentManagerBase.TransferArt transferArt)
        {
            // Each call returns a new instance, so the steps keep no state between transfers.
            switch (transferArt)
            {
                case TransferArt.AddNew:
                case TransferArt.AddNewWithoutFileTransfer:
                    return new AddNewOfflineLocalCommunication<T>();
                case TransferArt.CheckIn:
                    return new CheckInLocalCommunication<T>();
                case TransferArt.CheckOut:
                    return new CheckOutOfflineLocalCommunication<T>();
                case TransferArt.Copy:
                    return new CopyOfflineLocalCommunication<T>();
                case TransferArt.GetLatestVersion:
                    return new GetLatestVersionOfflineLocalCommunication<T>();
                case TransferArt.Delete:
                    return new DeleteLocalCommunication<T>();
                case TransferArt.Rename:
                    return new RenameLocalCommunication<T>();
                default:
                    return new NoOperationDocumentServiceCommunication<T>();
            }
        }

        #endregion
    }
}
