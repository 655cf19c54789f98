/*
 * Checks out a document. After the PK/filename and Editable-role checks pass, Execute commits
 * three steps built once in the constructor and records the result on the composite's
 * TransferItem_. On success the document is marked Checkedout, and an optional follow-up action
 * runs on it.
 */
using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
	/// <summary>
	/// Überprüft Vorraussetzungen und führt einzelne Backend-Transaktionen unter Berücksichtigung der Kompensation durch.
	/// </summary>
    public class Checkout<T> : ITransferCommand<T> where T : KeyItem
	{
        /// <summary>
        /// Built once per instance and reused by every Execute call.
        /// </summary>
        CompensatingTransaction<T> compensatingTransaction;

        #region Constructor/Destructor
        /// <summary>
        /// Steps are added as database, document service, then local. Each is created by its
        /// factory for TransferArt.Checkout and wrapped in the matching compensatable type.
        /// </summary>
        public Checkout()
        {
            compensatingTransaction = new CompensatingTransaction<T>();
            
            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkout);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkout);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new LocalCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkout);
            iCompensatable = new LocalCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~Checkout()
        {
        }
        #endregion

        #region Methoden
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {           
            IPrequisit iCommonPrequisit = new PKAndFilenamePrequisit();
            IRollenPrequisit iRollenPrequisit = new DokumentRollePrequisit();            
            // A failed PK/filename check only sets the status to Failed and leaves TotalResult_ as
            // it was. The role failure below, by contrast, records a CommitFailed result with
            // AccessDenied.
            if (iCommonPrequisit.Check(transferItemComposite.TransferItem_))
            {
                if (iRollenPrequisit.Check(transferItemComposite.TransferItem_, DokumentRolle.Editable))
                {
                    TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
                    transferItemComposite.TransferItem_.TotalResult_ = totalResult;
                    if ((totalResult.TransactionResult_ == CompensatingTransactionResult.CommitSuccessfull) && totalResult.Result_.Ok_)
                    {
                        transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.Checkedout;
                        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Completed;
                        // The action runs only after a successful commit and only when one is set.
                        // ActionExecuted is set after the action's Execute returns, so an
                        // exception from the action leaves the flag false and propagates, because
                        // this method has no catch.
                        if (transferItemComposite.TransferItem_.Action_ != null)
                        {
                            transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
                            transferItemComposite.TransferItem_.ActionExecuted = true;
                        }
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
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
            }
        }

        #endregion
	}
}
