/*
 * Undoes a checkout by adding three steps, in order, to one CompensatingTransaction: a database
 * transaction and a document service transaction for TransferArt.UndoCheckoutFromDatabase, then a
 * second database transaction for TransferArt.UndoCheckoutUpdateOnline. Execute stores the
 * TotalResult on the transfer item and sets SuccessfullyProcessed only when both the transaction
 * result and Result_ are OK, otherwise ProcessingError; the document status is never changed here.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager {
  public class UndoCheckout<T> : ITransferCommand<T> where T : KeyItem {

    private CompensatingTransaction<T> compensatingTransaction;

    public UndoCheckout() {
      compensatingTransaction = new CompensatingTransaction<T>();

      ITransactionFactory<T> databaseCommunicationFactory = new DatabaseCommunicationFactory<T>();
      ITransaction<T> databaseTransaction = databaseCommunicationFactory.CreateTransaction(TransferArt.UndoCheckoutFromDatabase);
      ICompensatable<T> databaseCompensatable = new DatabaseCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);

      ITransactionFactory<T> documentServiceCommunicationFactory = new DocumentServiceCommunicationFactory<T>();
      databaseTransaction = documentServiceCommunicationFactory.CreateTransaction(TransferArt.UndoCheckoutFromDatabase);
      databaseCompensatable = new DocumentServiceCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);

      // The first database factory is reused for the update step, which is added last so it
      // follows both the database and document service steps in the list.
      ITransaction<T> undoDocumentTransaction = databaseCommunicationFactory.CreateTransaction(TransferArt.UndoCheckoutUpdateOnline);
      ICompensatable<T> undoDocument = new DatabaseCompensatable<T>(undoDocumentTransaction);
      compensatingTransaction.Add(undoDocument);
    }

    ~UndoCheckout() {
    }

    public void Execute(TransferItemComposite<T> transferItemComposite) {
      TotalResult result = compensatingTransaction.Commit(transferItemComposite);
      transferItemComposite.TransferItem_.TotalResult_ = result;
      if ((result.TransactionResult_ == CompensatingTransactionResult.CompensatingTransactionOk)
        && result.Result_.Ok_) {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.SuccessfullyProcessed;
      } else {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ProcessingError;
      }
    }
  }
}
