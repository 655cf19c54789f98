/*
 * Maps a transfer kind to a new document-service step. Each call of CreateTransaction builds a
 * fresh instance and the factory keeps no state, so one factory can serve several commands.
 * Command constructors such as GetLatestVersion call it and wrap the step in a
 * DocumentServiceCompensatable before adding it to their compensating transaction.
 */
namespace ValnoVio.DocumentManager
{
    public class DocumentServiceCommunicationFactory<T> : ITransactionFactory<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        public DocumentServiceCommunicationFactory()
        {
        }

        ~DocumentServiceCommunicationFactory()
        {
        }

        public virtual void Dispose()
        {
        }

        public ITransaction<T> CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt transferArt)
        {
            switch (transferArt)
            {
                // AddNew and Copy share one step class, so a plain Copy is handled here exactly
                // like a new document.
                case ValnoVio.DocumentManagerBase.TransferArt.AddNew:
                case ValnoVio.DocumentManagerBase.TransferArt.Copy:
                    return new AddNewDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.CheckIn:
                    return new CheckInDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.CheckOut:
                    return new CheckOutDocumentServiceCommunication<T>();
                // CopyNewDocumentBasedOnLocalDocument, not Copy, is the kind that yields the copy
                // step.
                case ValnoVio.DocumentManagerBase.TransferArt.CopyNewDocumentBasedOnLocalDocument:
                    return new CopyDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.Delete:
                    return new DeleteDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.DeleteLocal:
                    return new DeleteLocalDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.DeletePhysical:
                    return new DeletePhysicalDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.GetLatestVersion:
                    return new GetLatestVersionDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.HistoryReset:
                    return new HistoryResetDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.HistoryCheckOut:
                    return new HistoryCheckOutDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.RevokeCheckOut:
                    return new RevokeCheckOutDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.AddNewHistory:
                    return new AddNewHistoryDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.HistoryCopy:
                    return new HistoryCopyDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.UndoCheckout:
                    return new UndoCheckoutDocumentServiceCommunication<T>();
                case ValnoVio.DocumentManagerBase.TransferArt.RenameDocument:
                    return new RenameDocumentServiceCommunication<T>();
                // DeleteDocument yields the same step class as Delete, so both kinds behave alike
                // at the document service.
                case ValnoVio.DocumentManagerBase.TransferArt.DeleteDocument:
                    return new DeleteDocumentServiceCommunication<T>();

                // Any kind not listed gets a no-operation step instead of an exception, so a
                // command never receives null from this factory.
                default:
                    return new NoOperationDocumentServiceCommunication<T>();
            }
        }
    }
}
