/*
 * Deletes a document link through a single database step, but only for transfer items whose
 * document role passes an Editable check. The constructor builds the compensating transaction
 * once. Execute first asks the role prerequisite, and only on success commits, stores the
 * TotalResult and sets Done or Error. A denied item never reaches the database and gets a
 * ConceptualError with an authority error instead.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;


namespace ValnoVio.DocumentManager
{
    public class DeleteLink<T> : ITransferCommand<T> where T : KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public DeleteLink() 
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> transactionFactory = new DatabaseCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.DeleteLink);

            ICompensatable<T> compensatable = new DatabaseCompensatable<T>(transaction);

            compensatingTransaction.Add(compensatable);         
        }

        ~DeleteLink() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // Prüfung der Berechtigung
            IRollenPrequisit prequisit_ = new DokumentRollePrequisit();

            // The required roles are passed as an array; here it holds Editable alone.
            if (prequisit_.Check(transferItemComposite.TransferItem_,
                new DokumentRolle[] { DokumentRolle.Editable }))
            {
                TotalResult result = compensatingTransaction.Commit(transferItemComposite);

                transferItemComposite.TransferItem_.TotalResult_ = result;

                if (   (result.TransactionResult_ == CompensatingTransactionResult.Ok)
                    && (result.Result_.Ok_ == true))
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Done;
                }
                else
                {
                    transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
                }

            }
            else // Es besteht keine Berechtigung
            {
                // The TotalResult is assigned first and its Result_ replaced afterwards, so
                // callers see one object carrying both the ConceptualError outcome and the
                // AuthorityError code, whose message is the enum member's name.
                transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.ConceptualError);

                transferItemComposite.TransferItem_.TotalResult_.Result_ = new Result(
                    TransferArtErrors.AuthorityError, TransferArtErrors.AuthorityError.ToString());

                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
            }
        }
    }
}
