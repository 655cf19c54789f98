/*
 * Refuses a history reset in offline mode: Execute builds no transaction, stores a ConceptualError
 * result with the OfflineNotSupported code and its own message on the item, and always leaves the
 * item in Error.
 */
using ValnoVio.DocumentManagerBase;
using DocumentManagerLib;

namespace ValnoVio.DocumentManager
{
    public class HistoryResetOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HistoryResetOffline() { }

        ///<summary>
        ///Destruktor
        ///</summary>
        ~HistoryResetOffline() { }

        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            TotalResult result = new TotalResult(CompensatingTransactionResult.ConceptualError, new Result(TransferArtErrors.OfflineNotSupported));
            
            result.Result_.ResultMessage_ = "History reset offline not supported";

            // Callers read the reason from TotalResult_, since the status alone only says Error.
            transferItemComposite.TransferItem_.TotalResult_ = result;

            transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Error;
        }   
    }
}
