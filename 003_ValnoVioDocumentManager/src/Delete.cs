/*
 * Deletes a document through a single database step built for TransferArt.Delete, but only when
 * the item holds the Editable role. The outcome goes onto the composite's TransferItem_.
 */
using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Überprüft Vorraussetzungen und führt einzelne Backend-Transaktionen unter Berücksichtigung der Kompensation durch.
    /// </summary>
    public class Delete<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// A one-step chain built in the constructor and reused by every Execute.
        /// </summary>
        CompensatingTransaction<T> compensatingTransaction;

        #region Constructor/Destructor
        public Delete()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Delete);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~Delete()
        {
        }
        #endregion

        #region Methoden
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // Only the role is checked here, not PK and filename as in Checkin and Checkout. A
            // missing Editable role records a CommitFailed TotalResult with AccessDenied, and no
            // step runs.
            IRollenPrequisit iRollenPrequisit = new DokumentRollePrequisit();
            if (iRollenPrequisit.Check(transferItemComposite.TransferItem_, DokumentRolle.Editable))
            {
                TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
                transferItemComposite.TransferItem_.TotalResult_ = totalResult;
                // Both conditions are required: a commit reported as successful whose Result_ is
                // not Ok_ still marks the transfer Failed.
                if ((totalResult.TransactionResult_ == CompensatingTransactionResult.CommitSuccessfull) && totalResult.Result_.Ok_)
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Completed;
                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
                }
            }
            else
            {
                transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.CommitFailed);
                transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(TransferArtErrors.AccessDenied, System.Enum.GetName(typeof(TransferArtErrors), TransferArtErrors.AccessDenied));
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
            }
        }

        #endregion
    }
}
