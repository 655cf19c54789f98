/*
 * Checks in a document by validating the item and then committing a chain of compensatable backend
 * steps. Execute runs three prerequisite checks in sequence and records a failure result on the
 * first one that fails. Once all pass, a hash check chooses between two paths. ExecuteHistory
 * commits the four-step chain built in the constructor under a fresh key, and ExecuteSetStatus
 * commits only the database and document-service checkin steps. Both paths write their outcome
 * back into the composite's TransferItem_: its TotalResult_, its TransferStatus_ and, on success,
 * the document's Status.
 */
using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Überprüft Vorraussetzungen und führt einzelne Backend-Transaktionen unter Berücksichtigung der Kompensation durch.
    /// </summary>
    public class Checkin<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Holds the four steps built in the constructor. ExecuteHistory commits this chain, while
        /// ExecuteSetStatus builds and commits its own local chain instead.
        /// </summary>
        CompensatingTransaction<T> compensatingTransaction;

        #region Constructor/Destructor

        /// <summary>
        /// Steps are added in this order: history database, database checkin, history document
        /// server, then document-service checkin. Database steps are wrapped in
        /// DatabaseCompensatable and document-server steps in DocumentServiceCompensatable, so the
        /// chain can perform or compensate each one through the same interface.
        /// </summary>
        public Checkin()
        {
            compensatingTransaction = new CompensatingTransaction<T>();
            ITransaction<T> iTransaction = new HistoryDatabaseCommunication<T>();
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkin);
            iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransaction = new HistoryDocumentServerCommunication<T>();
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkin);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~Checkin()
        {
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Results are reported only through the composite, never thrown or returned. The catch
        /// turns any exception into GeneralApplicationError with the exception's message and marks
        /// the transfer Failed.
        /// </summary>
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            try
            {
                IPrequisit iCommonPrequisit = new PKAndFilenamePrequisit();
                IPrequisit iSpecialPrequisit = new DocumentContentPrequisit();
                IRollenPrequisit iRollenPrequisit = new DokumentRollePrequisit();
                // The checks run in a fixed order, and the first failure decides the error code:
                // PK/filename gives PrequisittionFailed, the Editable role gives AccessDenied, and
                // content gives FormatError. For example, an item that passes the first check but
                // lacks the Editable role ends with AccessDenied, and the content check never
                // runs.
                if (iCommonPrequisit.Check(transferItemComposite.TransferItem_))
                {
                    if (iRollenPrequisit.Check(transferItemComposite.TransferItem_, DokumentRolle.Editable))
                    {
                        if (iSpecialPrequisit.Check(transferItemComposite.TransferItem_))
                        {
                            IPrequisit iVersionsPrequisit = new HashcodePrequisit();
                            // The check's result is stored on the composite. True routes to the
                            // history path, and false routes to the status-only path.
                            transferItemComposite.HashcodeChanged = iVersionsPrequisit.Check(transferItemComposite.TransferItem_);
                            if (transferItemComposite.HashcodeChanged)
                            {
                                // A new Guid key is put on the composite before the history chain
                                // commits, so the steps receive this key rather than the incoming
                                // one.
                                transferItemComposite.KeyItem_ = (T)new KeyItem(System.Guid.NewGuid());
                                ExecuteHistory(transferItemComposite);
                            }
                            else
                            {
                                ExecuteSetStatus(transferItemComposite);
                            }
                        }
                        else
                        {
                            // Each rejection builds a fresh TotalResult marked CommitFailed, fills
                            // its Result_ with the error code and that code's enum name as text,
                            // and marks the transfer Failed. No backend step runs.
                            transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.CommitFailed);
                            transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(TransferArtErrors.FormatError, System.Enum.GetName(typeof(TransferArtErrors), TransferArtErrors.FormatError));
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
                    transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.CommitFailed);
                    transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(TransferArtErrors.PrequisittionFailed, System.Enum.GetName(typeof(TransferArtErrors), TransferArtErrors.PrequisittionFailed));
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
                }
            }
            catch (Exception ex)
            {
                // Only Result_ is replaced here; the TotalResult_ object already on the item is
                // kept.
                transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(TransferArtErrors.GeneralApplicationError, ex.Message);
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
            }
        }

        /// <summary>
        /// Commits the full four-step chain. Success needs both CommitSuccessfull and an Ok_
        /// result; anything else marks the transfer Failed.
        /// </summary>
        private void ExecuteHistory(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;
            if ((totalResult.TransactionResult_ == CompensatingTransactionResult.CommitSuccessfull) && totalResult.Result_.Ok_)
            {
                // After a successful commit the composite gets yet another new Guid key, distinct
                // from the one assigned in Execute.
                transferItemComposite.KeyItem_ = (T)new KeyItem(System.Guid.NewGuid());

                IPrequisit iVersionsPrequisit = new HashcodePrequisit();
                // Reruns the same hash check as Execute, this time after the commit. In Execute a
                // true result was stored as HashcodeChanged.
                bool hashcodeNotChanged = iVersionsPrequisit.Check(transferItemComposite.TransferItem_);

                // When the check returns false, CheckinDocument clears the document's corrupt
                // flag, Status becomes Normal and the transfer becomes Completed. When it returns
                // true, the transfer ends as Postprocessed and Status is left unchanged.
                if (!hashcodeNotChanged)
                {
                   /* Unset corrupted dokument flag if hascode not changed between checkin whole operation */
                    ValnoVio.DocumentManager.DataLib.CheckinDocument checkinDocument = new DataLib.CheckinDocument();
                    checkinDocument.UnsetCorrupt(transferItemComposite.TransferItem_.Document_);
                    transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.Normal;
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Completed;
                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Postprocessed;
                }
            }
            else
            {
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Failed;
            }
        }

        /// <summary>
        /// Reached when the hash check in Execute returned false. Only the database and
        /// document-service checkin steps run; the history steps are skipped and the key is not
        /// replaced. Success sets Status to Normal and the transfer to Completed, as the history
        /// path does, but the corrupt flag is not touched.
        /// </summary>
        private void ExecuteSetStatus(TransferItemComposite<T> transferItemComposite)
        {
            // A chain of its own, so the four steps built in the constructor stay for any later
            // Execute on this instance.
            CompensatingTransaction<T> compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkin);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(TransferArt.Checkin);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;
            if ((totalResult.TransactionResult_ == CompensatingTransactionResult.CommitSuccessfull) && totalResult.Result_.Ok_)
            {
                transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.Normal;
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
