/*
 * Turns down every offline check-in: each call records a FUNCTION_NOT_AVAILABLE result and marks
 * the item ERROR, without running any transaction or changing the document status.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class CheckinOffline<T> : ITransferCommand<T> where T : KeyItem
    {
        // Constructor
        public CheckinOffline()
        {
        }

        // Destructor
        ~CheckinOffline()
        {
        }

        // Not supported.
        public void Execute(TransferItemComposite<T> transferItemComposite)
        {
            // Nothing is built or committed, so the outcome is reported as not executed rather
            // than as a rollback.
            TotalResult totalResult = new TotalResult(CompensatingTransactionResult.CompensatingTransactionNotExecuted,
                new Result(TransferArtErrors.FUNCTION_NOT_AVAILABLE));
            totalResult.Result_.ResultMessage_ = "Checkin offline not supported";
            transferItemComposite.TransferItem_.TotalResult_ = totalResult;

            transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ERROR;
            return;
        }
    }
}
