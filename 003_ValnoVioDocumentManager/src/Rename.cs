/*
 * Renames a document as a command: the constructor adds a database transaction and then a document
 * service transaction, both created for TransferArt.RenameOnline, to one CompensatingTransaction.
 * Execute commits them with the given composite, stores the TotalResult on the transfer item, and
 * sets SuccessfullyProcessed only when both the transaction result and the inner Result_ report
 * OK, otherwise ProcessingError.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager {
  public class Rename<T> : ITransferCommand<T> where T : KeyItem {

    private CompensatingTransaction<T> compensatingTransaction;

    public Rename() {

      compensatingTransaction = new CompensatingTransaction<T>();

      ITransactionFactory<T> databaseCommunicationFactory = new DatabaseCommunicationFactory<T>();
      ITransaction<T> databaseTransaction = databaseCommunicationFactory.CreateTransaction(TransferArt.RenameOnline);
      ICompensatable<T> databaseCompensatable = new DatabaseCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);

      ITransactionFactory<T> documentServiceCommunicationFactory = new DocumentServiceCommunicationFactory<T>();
      databaseTransaction = documentServiceCommunicationFactory.CreateTransaction(TransferArt.RenameOnline);
      databaseCompensatable = new DocumentServiceCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);
    }

    ~Rename() {
    }

    public void Execute(TransferItemComposite<T> transferItemComposite) {
      TotalResult result = compensatingTransaction.Commit(transferItemComposite);
      transferItemComposite.TransferItem_.TotalResult_ = result;
      // Whatever the outcome, the document status and any attached action are left unchanged here.
      if ((result.TransactionResult_ == CompensatingTransactionResult.CompensatingTransactionOk)
        && result.Result_.Ok_) {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.SuccessfullyProcessed;
      } else {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ProcessingError;
      }
    }
  }
}
