/*
 * Copies a document by committing a database step and a document-service step, both built for
 * TransferArt.Copy. The outcome is stored on the composite's TransferItem_.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Führt einzelne Backend-Transaktionen unter Berücksichtigung der Kompensation durch.
    /// </summary>
    public class Copy<T> : ITransferCommand<T> where T : KeyItem
    {
        CompensatingTransaction<T> compensatingTransaction;

        #region Constructor/Destructor
        /// <summary>
        /// The database step comes first, then the document-service step. The chain is built once
        /// and reused by each Execute.
        /// </summary>
        public Copy()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Copy);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Copy);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~Copy()
        {
        }
        #endregion

        #region Methoden
        /// <summary>
        /// No prerequisites are checked here. The transfer is Completed only when the commit
        /// reports CommitSuccessfull and its Result_ is Ok_; otherwise it is Failed, and in both
        /// cases TotalResult_ carries the commit's result.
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
