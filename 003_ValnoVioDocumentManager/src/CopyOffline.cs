/*
 * Copies a document while offline using two steps, an offline database step and an offline local
 * step, gathered in one compensating transaction built by the constructor. Execute commits the
 * transfer item through it, stores the TotalResult on the item, and sets the transfer status. No
 * document status is changed and no follow-up action is run, even if the item carries one.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Copy eines Dokuments
    /// </summary>
    public class CopyOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        private CompensatingTransaction<T> compensatingTransaction;

        public CopyOffline() 
        { 
            compensatingTransaction = new CompensatingTransaction<T>();


            ITransactionFactory<T> transactionFactory = new OfflineDatabaseCommunicationFactory<T>();

            ITransaction<T> transaction = transactionFactory.CreateTransaction(TransferArt.CopyOffline);

            ICompensatable<T> compensatable = new DatabaseCompensatable<T>(transaction);

            // The database step is registered before the local document step.
            compensatingTransaction.Add(compensatable);



            ITransactionFactory<T> transactionFactory2 = new OfflineLocalCommunicationFactory<T>();

            ITransaction<T> transaction2 = transactionFactory2.CreateTransaction(TransferArt.CopyOffline);

            ICompensatable<T> compensatable2 = new DocumentServiceCompensatable<T>(transaction2);

            compensatingTransaction.Add(compensatable2);        
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~CopyOffline() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = compensatingTransaction.Commit(transferItemComposite);

            transferItemComposite.TransferItem_.TotalResult_ = result;

            // Done only when the transaction outcome is Ok and the inner result is Ok as well;
            // anything else gives Error.
            if ((result.TransactionResult_ == CompensatingTransactionResult.Ok)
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
