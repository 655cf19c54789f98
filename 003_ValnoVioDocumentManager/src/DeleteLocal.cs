/*
 * Deletes the local copy by committing one local step for TransferArt.DeleteLocal, with no
 * prerequisite checks. It records Completed or Failed on the composite's TransferItem_.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Führt einzelne Backend-Transaktionen unter Berücksichtigung der Kompensation durch.
    /// </summary>
    public class DeleteLocal<T> : ITransferCommand<T> where T : KeyItem
    {
        CompensatingTransaction<T> compensatingTransaction;

        #region Constructor/Destructor
        /// <summary>
        /// Only LocalCommunicationFactory is used, so no database or document-service step runs for
        /// this command.
        /// </summary>
        public DeleteLocal()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> iTransactionFactory = new LocalCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(TransferArt.DeleteLocal);
            ICompensatable<T> iCompensatable = new LocalCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~DeleteLocal()
        {
        }
        #endregion

        #region Methoden
        /// <summary>
        /// TotalResult_ is overwritten with the commit's result before the status is decided, so
        /// callers see it in both the Completed and the Failed case.
        /// </summary>
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {           
            TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;
            if ((totalResult.TransactionResult_ == CompensatingTransactionResult.CommitSuccessfull) && totalResult.Result_.Ok_)
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Completed;
            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
            }
        }

        #endregion
    }
}
