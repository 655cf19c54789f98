/*
 * Fetches the latest version of a document as one compensating transfer command. The constructor
 * registers three GetLatestVersion steps: a database step as the independent resource, then a
 * document-service step and a local step as the dependent ones. Execute first checks the document
 * role, then commits the transaction and turns its outcome into the item's TransferStatus_,
 * running the item's post-action only on success.
 */
namespace ValnoVio.DocumentManager
{
    public class GetLatestVersion<T> : ITransferCommand<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public GetLatestVersion()
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            // Die unabhaengigen Ressourcen
            ITransactionFactory<T> iTransactionFactory = new DatabaseCommunicationFactory<T>();
            ITransaction<T> iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.GetLatestVersion);
            ICompensatable<T> iCompensatable = new DatabaseCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            // Die abhaengigen Ressourcen
            iTransactionFactory = new DocumentServiceCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.GetLatestVersion);
            iCompensatable = new DocumentServiceCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);

            iTransactionFactory = new LocalCommunicationFactory<T>();
            iTransaction = iTransactionFactory.CreateTransaction(ValnoVio.DocumentManagerBase.TransferArt.GetLatestVersion);
            iCompensatable = new LocalCompensatable<T>(iTransaction);
            compensatingTransaction.Add(iCompensatable);
        }

        ~GetLatestVersion()
        {
        }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // DokMan007 - Prequisit fuer Historyreset funktioniert so nicht => muss ebenfalls hier vor Ausfuehrung geprueft werden
            IRollenPrequisit iRollenPrequisit = new DokumentRollePrequisit();
            // Both ReadOnly and Editable documents may fetch the latest version; any other role
            // skips the commit entirely.
            if (iRollenPrequisit.Check(transferItemComposite.TransferItem_, new DokumentRolle[] { DokumentRolle.ReadOnly, DokumentRolle.Editable }))
            {
                // The combined result is stored on the item before it is checked, so callers can
                // read it whether the run succeeded or failed.
                ValnoVio.DocumentManagerBase.TotalResult totalResult = compensatingTransaction.Commit(transferItemComposite);
                transferItemComposite.TransferItem_.TotalResult_ = totalResult;
                // Success needs both a transaction-level Ok and a true Ok_ flag on the inner
                // Result; either one alone leaves the item in Error.
                if ((totalResult.TransactionResult_ == ValnoVio.DocumentManagerBase.CompensatingTransactionResult.Ok) && (totalResult.Result_.Ok_ == true))
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Ok;

                    // Post-Aktion
                    if (transferItemComposite.TransferItem_.Action_ != null)
                    {
                        // ActionExecuted is set only after Execute returns, so if the post-action
                        // throws, the flag stays false and the exception reaches the caller with
                        // TransferStatus_ already set to Ok.
                        transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
                        transferItemComposite.TransferItem_.ActionExecuted = true;
                    }
                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
                }
            }
            else
            {
                // No step ran, so the refusal is reported as NotCompensated, with
                // TransferArtNotAllowed as the error code and that enum member's name as the
                // message.
                transferItemComposite.TransferItem_.TotalResult_ = new ValnoVio.DocumentManagerBase.TotalResult(ValnoVio.DocumentManagerBase.CompensatingTransactionResult.NotCompensated);
                transferItemComposite.TransferItem_.TotalResult_.Result_ = new ValnoVio.DocumentManagerBase.Result(ValnoVio.DocumentManagerBase.TransferArtErrors.TransferArtNotAllowed, System.Enum.GetName(typeof(ValnoVio.DocumentManagerBase.TransferArtErrors), ValnoVio.DocumentManagerBase.TransferArtErrors.TransferArtNotAllowed));
                transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
            }
        }
    }
}
