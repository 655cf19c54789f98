/*
 * Adds a document while offline by running a compensating transaction with two participants, an
 * offline database transaction added first and an offline local document transaction second, both
 * built from the same transfer art. Execute commits that transaction and stores its total result
 * on the transfer item. The item becomes CHECKED_OUT and TRANSFERRED only on full success;
 * otherwise it is marked ERROR.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class AddNewOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        CompensatingTransaction<T> compensatingTransaction;

        // Constructor
        public AddNewOffline(TransferArt art)
        {
            // One instance holds one transaction set, built once here and reused by every Execute
            // call.
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> databaseCommunicationFactory_ = new OfflineDatabaseCommunicationFactory<T>();
            ITransaction<T> dbt = databaseCommunicationFactory_.CreateTransaction(art);
            ICompensatable<T> dbc = new DatabaseCompensatable<T>(dbt);
            compensatingTransaction.Add(dbc);

            ITransactionFactory<T> documentCommunicationFactory_ = new OfflineLocalCommunicationFactory<T>();
            // The locals are overwritten for the second participant; the first is already in the
            // transaction, so it is not lost.
            dbt = documentCommunicationFactory_.CreateTransaction(art);
            dbc = new DocumentServiceCompensatable<T>(dbt);
            compensatingTransaction.Add(dbc);
        }

        // Destructor
        ~AddNewOffline()
        {
        }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
            // The result is stored before the branch, so both the success and the error paths
            // carry it.
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;

            // Success needs both a NoRollback transaction outcome and an Ok result; anything else
            // marks the item ERROR and skips the action.
            if ((totalResult.TransactionResult_ == CompensatingTransactionResult.NoRollback) &&
                (totalResult.Result_.Ok_ == true))
            {
                transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.CHECKED_OUT;
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.TRANSFERRED;

                if (transferItemComposite.TransferItem_.Action_ != null)
                {
                    transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
                    // The flag is set only after Execute returns, so it stays unchanged if the
                    // action throws.
                    transferItemComposite.TransferItem_.ActionExecuted = true;
                }
            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ERROR;
            }
            return;
        }
    }
}
