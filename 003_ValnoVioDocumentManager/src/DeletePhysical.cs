/*
 * Carries out a physical delete of a transfer item through a compensating transaction with two
 * participants, a database step and a document-service step, each built from its own factory for
 * TransferArt.eeHD and registered in that order. Execute commits the item through this
 * transaction, records the combined result on the item, and sets its status from that result.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// This is the execution class for the command DeletePhysical
    /// </summary>
    public class DeletePhysical<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Built once in the constructor and reused by every Execute call on this instance.
        /// </summary>
        private CompensatingTransaction<T> compensatingTransaction;

        /// <summary>
        /// Main constructor
        /// </summary>
        public DeletePhysical()
        {
            compensatingTransaction = new CompensatingTransaction<T>();
            ITransactionFactory<T> transactionFactory;
            ITransaction<T> transaction;
            ICompensatable<T> compensatable;

            transactionFactory = new DatabaseCommunicationFactory<T>();
            transaction = transactionFactory.CreateTransaction(TransferArt.eeHD);
            compensatable = new DatabaseCompensatable<T>(transaction);
            this.compensatingTransaction.Add(compensatable);

            transactionFactory = new DocumentServiceCommunicationFactory<T>();
            transaction = transactionFactory.CreateTransaction(TransferArt.eeHD);
            compensatable = new DocumentServiceCompensatable<T>(transaction);
            this.compensatingTransaction.Add(compensatable);
        }

        /// <summary>
        /// Main destructor
        /// </summary>
        ~DeletePhysical()
        {
        }

        /// <summary>
        /// This fuction is called to execute the command
        /// </summary>
        /// <param name="transferItemComposite"></param>
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult totalResult = this.compensatingTransaction.Commit(transferItemComposite);

            // The result is stored before the status is chosen, so it stays on the item even when
            // the delete fails.
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;
            // Closed requires both a successful transaction outcome and an Ok result; if either
            // one fails, the item is marked Unfulfilled.
            if (totalResult.TransactionResult_ == CompensatingTransactionResult.Success && totalResult.Result_.Ok_)
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Closed;
            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Unfulfilled;
            }
        }
    }
}
