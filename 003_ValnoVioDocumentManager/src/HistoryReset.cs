/*
 * Resets a document's history in two compensating stages. The constructor fills a copy transaction
 * with a database and a document-service history-copy step, and a main transaction with the
 * factory-made HistoryReset steps for the database and the document service. Execute runs the main
 * transaction only after the copy transaction has succeeded, and it restores the item's Document_
 * between the two stages. Items whose role is not Editable are left untouched.
 */
namespace ValnoVio.DocumentManager
{
    public class HistoryReset<T> : ITransferCommand<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;
        /// <summary>
        /// Holds the history-copy steps, which are committed before the reset itself.
        /// </summary>
        private CompensatingTransaction<T> historyCompensationTransaction;
        public HistoryReset()
        {
            compensatingTransaction = new CompensatingTransaction<T>();
            historyCompensationTransaction = new CompensatingTransaction<T>();

            #region Testcode ### KOMPENSATION ###

            // In each stage the database step is registered before the document-service step.
            ITransaction<T> iTransaction = new HistoryResetCopyDatabaseCommunication<T>();
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            historyCompensationTransaction.Add(iCompensatable);

            #endregion

            // Die unabhaengigen Ressourcen
            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.HistoryReset);
            iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            #region #### Temporaerer Testcode ####

            iTransaction = new HistoryResetCopyDocumentServiceCommunication<T>();
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            historyCompensationTransaction.Add(iCompensatable);

            #endregion

            // Die abhaengigen Ressourcen
            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.HistoryReset);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~HistoryReset()
        {
        }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            IRollenPrequisit iRollenPrequisit = new DokumentRollePrequisit();
            // Only Editable documents qualify; for any other role neither transaction runs, and
            // TransferStatus_ and TotalResult_ keep whatever values they had.
            if (iRollenPrequisit.Check(transferItemComposite.TransferItem_, new DokumentRolle[] { DokumentRolle.Editable }))
            {
                #region Testcode ### KOMPENSATION ###

                // Document_ is saved before the copy stage so that the main stage starts from the
                // same document even if a copy step replaces it on the item.
                ValnoVio.DocumentManagerBase.Document documentBackup = transferItemComposite.TransferItem_.Document_;

                ValnoVio.DocumentManagerBase.TotalResult historyCopyResult = historyCompensationTransaction.Commit(transferItemComposite);
                // If the copy stage fails, this copy result stays on the item and the main stage
                // never runs.
                transferItemComposite.TransferItem_.TotalResult_ = historyCopyResult;
                if ((historyCopyResult.TransactionResult_ == ValnoVio.DocumentManagerBase.CompensatingTransactionResult.Ok) && (historyCopyResult.Result_.Ok_ == true))
                {
                    #endregion

                    transferItemComposite.TransferItem_.Document_ = documentBackup;

                    // The main result overwrites the copy result, so after a full run TotalResult_
                    // reflects only the reset stage.
                    ValnoVio.DocumentManagerBase.TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
                    transferItemComposite.TransferItem_.TotalResult_ = totalResult;
                    // As in the copy stage, the item is set to Error unless both the transaction
                    // result and the inner Result report Ok.
                    if ((totalResult.TransactionResult_ == ValnoVio.DocumentManagerBase.CompensatingTransactionResult.Ok) && (totalResult.Result_.Ok_ == true))
                    {
                        transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Ok;
                    }
                    else
                    {
                        transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
                    }

                    #region Testcode ### KOMPENSATION ###

                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
                }

                #endregion
            }
        }
    }
}
