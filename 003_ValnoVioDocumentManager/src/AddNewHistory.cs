/*
 * Adds a new history entry for a document through one compensating transaction with two steps, a
 * database step and a document-service step, built once in the constructor and reused by every
 * Execute call on the instance. Execute commits it for a transfer item and stores the outcome on
 * that item. On success it marks the document checked in and runs the item's follow-up action.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    public class AddNewHistory<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Holds both steps; filled by the constructor and read by each Execute.
        /// </summary>
        private CompensatingTransaction<T> compensatingTransaction;

        public AddNewHistory()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> transactionFactory = new DatabaseCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.AddNewHistory);

            ICompensatable<T> compensatable = new DatabaseCompensatable<T>(transaction);

            // Registered before the document-service step below.
            compensatingTransaction.Add(compensatable);

            ITransactionFactory<T> transactionFactory2 = new DocumentServiceCommunicationFactory<T>();

            ITransaction<T> transaction2 = transactionFactory2.CreateTransaction(TransferArt.AddNewHistory);

            ICompensatable<T> compensatable2 = new DocumentServiceCompensatable<T>(transaction2);

            compensatingTransaction.Add(compensatable2);                       
        }

        ~AddNewHistory() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = compensatingTransaction.Commit(transferItemComposite);

            transferItemComposite.TransferItem_.TotalResult_ = result;

            // Both the transaction-level outcome and the inner result must report success; for
            // example, Ok with Result_.Ok_ false still ends in Error.
            if (   (result.TransactionResult_ == CompensatingTransactionResult.Ok)
                && (result.Result_.Ok_ == true))
            {
                transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.CheckedIn;
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Done;
                

                if (transferItemComposite.TransferItem_.Action_ != null)
                {
                    transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);

                    // Set only after Execute returns, so an exception from the action leaves the
                    // flag unset.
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
