/*
 * Copies a historical version of a document through a database step and a document-service step,
 * both placed by the constructor into one compensating transaction that each Execute call on the
 * instance reuses. Execute checks that the transfer item has the Editable role before anything is
 * committed. When the check passes, it commits, stores the TotalResult and sets Done or Error,
 * running the item's follow-up action only after full success. When the check fails, it stores an
 * authority error and sets Error without committing.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

using DocumentServer;

using Midetec.eCMessages;


namespace ValnoVio.DocumentManager
{
    public class HistoryCopy<T> : ITransferCommand<T> where T : KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public HistoryCopy() 
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> transactionFactory = new DatabaseCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.HistoryCopy);

            ICompensatable<T> compensatable = new DatabaseCompensatable<T>(transaction);

            // Registered ahead of the document-service step added next.
            compensatingTransaction.Add(compensatable);

            ITransactionFactory<T> transactionFactory2 = new DocumentServiceCommunicationFactory<T>();

            ITransaction<T> transaction2 = transactionFactory2.CreateTransaction(TransferArt.HistoryCopy);

            ICompensatable<T> compensatable2 = new DocumentServiceCompensatable<T>(transaction2);

            compensatingTransaction.Add(compensatable2);                       
        }

        ~HistoryCopy() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // Prüfung der Berechtigung
            IRollenPrequisit prequisit_ = new DokumentRollePrequisit();

            // Because this check precedes Commit, a denied item causes no database or
            // document-service call from this command.
            if (prequisit_.Check(transferItemComposite.TransferItem_,
                new DokumentRolle[] { DokumentRolle.Editable }))
            { 
                TotalResult result = compensatingTransaction.Commit(transferItemComposite);

                transferItemComposite.TransferItem_.TotalResult_ = result;

                // Example: TransactionResult_ Ok but Result_.Ok_ false sets Error and skips the
                // action.
                if (   (result.TransactionResult_ == CompensatingTransactionResult.Ok)
                    && (result.Result_.Ok_ == true))
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Done;

                    if (transferItemComposite.TransferItem_.Action_ != null)
                    {
                        transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);

                        transferItemComposite.TransferItem_.ActionExecuted = true;
                    }

                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
                }
            }
            else // Es besteht keine Berechtigung
            {
                // A fresh TotalResult is created here because no commit ran; its Result_ is then
                // set to the AuthorityError code with the enum name as message.
                transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.ConceptualError);

                transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(
                    TransferArtErrors.AuthorityError, TransferArtErrors.AuthorityError.ToString());

                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
            }
        }
    }
}
