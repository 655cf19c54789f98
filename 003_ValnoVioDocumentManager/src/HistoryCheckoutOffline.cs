/*
 * Refuses a history checkout in offline mode: the command holds no transaction, and Execute always
 * stores a ConceptualError result with the OfflineNotSupported code on the item and sets its
 * status to Error.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    public class HistoryCheckoutOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HistoryCheckoutOffline() { }

        //<summary>
        //Destruktor
        //</summary>
        ~HistoryCheckoutOffline() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = new TotalResult(CompensatingTransactionResult.ConceptualError, new Result(TransferArtErrors.OfflineNotSupported));

            // Gives the stored result a readable message for this operation.
            result.Result_.ResultMessage_ = "History checkout offline not supported";

            transferItemComposite.TransferItem_.TotalResult_ = result;

            transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
        } 
    }
}
