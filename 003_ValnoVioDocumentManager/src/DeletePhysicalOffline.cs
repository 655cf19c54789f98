/*
 * Rejects physical deletion in offline mode: no transaction is built, and each Execute call
 * reports a ConceptualError with the OfflineNotSupported code and sets the item to Error.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    public class DeletePhysicalOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DeletePhysicalOffline() { }

        //<summary>
        //Destruktor
        //</summary>
        ~DeletePhysicalOffline() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = new TotalResult(CompensatingTransactionResult.ConceptualError, new Result(TransferArtErrors.OfflineNotSupported)); 
            
            // Replaces the result's message with readable text before it is stored on the item.
            result.Result_.ResultMessage_ = "Delete physical offline not supported";

            transferItemComposite.TransferItem_.TotalResult_ = result;

            transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
        }
    
    }
}
