/*
 * Restores a deleted document as a command whose CompensatingTransaction holds a single database
 * step built for TransferArt.UndeleteOnline, with no document service step. Execute commits it and
 * stores the TotalResult on the transfer item. When both result checks pass, it sets the document
 * status to Ok, marks the transfer successfully processed and runs any attached action; otherwise
 * it sets ProcessingError.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager {
  public class Undelete<T> : ITransferCommand<T> where T : KeyItem {

    private CompensatingTransaction<T> compensatingTransaction;

    public Undelete() {

      compensatingTransaction = new CompensatingTransaction<T>();

      ITransactionFactory<T> databaseCommunicationFactory = new DatabaseCommunicationFactory<T>();
      ITransaction<T> databaseTransaction = databaseCommunicationFactory.CreateTransaction(TransferArt.UndeleteOnline);
      ICompensatable<T> databaseCompensatable = new DatabaseCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);
    }

    ~Undelete() {
    }

    public void Execute(TransferItemComposite<T> transferItemComposite) {
      TotalResult result = compensatingTransaction.Commit(transferItemComposite);
      transferItemComposite.TransferItem_.TotalResult_ = result;
      if ((result.TransactionResult_ == CompensatingTransactionResult.CompensatingTransactionOk) 
        && result.Result_.Ok_) {
        transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.Ok;
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.SuccessfullyProcessed;
        // ActionExecuted is set only after Execute returns, so an action that throws leaves the
        // flag unset.
        if (transferItemComposite.TransferItem_.Action_ != null) {
          transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
          transferItemComposite.TransferItem_.ActionExecuted = true;
        }
      } else {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ProcessingError;
      }
    }
  }
}
