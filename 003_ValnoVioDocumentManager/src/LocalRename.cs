/*
 * Renames a document locally through a compensating transaction that holds one step: a transaction
 * from the local communication factory, wrapped as a document-service compensatable. Execute
 * commits the item through it, stores the TotalResult, and sets Done or Error. No role check is
 * made and no follow-up action is run.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

using DocumentServer;

using Midetec.eCMessages;


namespace ValnoVio.DocumentManager
{
    public class LocalRename<T> : ITransferCommand<T> where T : KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public LocalRename() 
        {
            compensatingTransaction = new CompensatingTransaction<T>();

            ITransactionFactory<T> transactionFactory = new DocumentServiceCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.LocalRename);



            ITransactionFactory<T> transactionFactory2 = new LocalCommunicationFactory<T>();

            ITransaction<T> transaction2 = transactionFactory2.CreateTransaction(TransferArt.LocalRename);

            // Only this one is added to the compensating transaction.
            ICompensatable<T> compensatable = new DocumentServiceCompensatable<T>(transaction2);   

            compensatingTransaction.Add(compensatable);                       
        }

        ~LocalRename() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = compensatingTransaction.Commit(transferItemComposite);

            transferItemComposite.TransferItem_.TotalResult_ = result;

            // Done requires an Ok transaction outcome and an Ok inner result; otherwise the item
            // is set to Error.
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
    }
}
