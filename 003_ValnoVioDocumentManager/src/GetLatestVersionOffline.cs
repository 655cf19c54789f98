/*
 * Fetches the latest version of a document while offline through one step from the offline local
 * factory, kept in a compensating transaction that the constructor builds once. Execute commits
 * the item through it, stores the TotalResult, and sets Done or Error. On Done it also runs the
 * item's follow-up action on the document if one is attached.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    public class GetLatestVersionOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public GetLatestVersionOffline()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> transactionFactory = new OfflineLocalCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.GetLatestVersionOnline);

            ICompensatable<T> compensatable = new DocumentServiceCompensatable<T>(transaction);

            compensatingTransaction.Add(compensatable);                
        }

        ~GetLatestVersionOffline() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = compensatingTransaction.Commit(transferItemComposite);

            transferItemComposite.TransferItem_.TotalResult_ = result;

            if (   (result.TransactionResult_ == CompensatingTransactionResult.Ok)
                && (result.Result_.Ok_ == true))
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Done;

                // The action runs only after a fully successful commit; a null action is skipped,
                // and ActionExecuted then keeps whatever value it had before.
                if (transferItemComposite.TransferItem_.Action_ != null)
                {
                    transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);

                    transferItemComposite.TransferItem_.ActionExecuted = true;
                }

            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
            }
        }

    }
}
