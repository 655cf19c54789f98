/*
 * Revokes a checkout as one compensating transfer command. The constructor registers a database
 * step and then a document-service step for RevokeCheckOut, and Execute commits them and maps the
 * outcome to the item's status.
 */
namespace ValnoVio.DocumentManager
{
    public class RevokeCheckout<T> : ITransferCommand<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public RevokeCheckout()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            // Die unabhaengigen Ressourcen
            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.RevokeCheckOut);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            // Die abhaengigen Ressourcen
            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.RevokeCheckOut);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~RevokeCheckout()
        {
        }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // Unlike GetLatestVersion and HistoryReset, this command runs no role check first, so
            // every item that reaches it is committed.
            ValnoVio.DocumentManagerBase.TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
            // The result is stored before the check so that it is also available on failure.
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;
            // Ok needs both the transaction result and the inner Result's Ok_ flag to report Ok;
            // any other combination becomes Error.
            if ((totalResult.TransactionResult_ == ValnoVio.DocumentManagerBase.CompensatingTransactionResult.Ok) && (totalResult.Result_.Ok_ == true))
            {
                transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Ok;
            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
            }
        }
    }
}
