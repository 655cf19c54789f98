/*
 * Runs the item's optional follow-up action on its document. When an action exists, it marks the
 * transfer completed with a result that needs no compensation; items without an action are left
 * unchanged.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  public class PostAction<T> : ITransferCommand<T> where T : KeyItem
  {
    public void Execute(TransferItemComposite<T> transferItemComposite)
    {
      if (transferItemComposite.TransferItem_.Action_ != null)
      {
        transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
        transferItemComposite.TransferItem_.ActionExecuted = true;
        transferItemComposite.TransferItem_.TotalResult_ = new TotalResult(CompensatingTransactionResult.NotNeccessary, new Result(true));
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Completed;
      }
    }
  }
}
