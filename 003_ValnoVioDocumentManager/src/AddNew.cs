/*
 * Runs an add-new transfer as a command built from three steps added, in this order, to one
 * CompensatingTransaction: a database transaction for the given TransferArt, a signation entry,
 * and a document service transaction for the same TransferArt. Execute commits them with the
 * composite and stores the TotalResult on the transfer item. It then sets the transfer status from
 * that result. Only when both the transaction result and the inner Result_ report OK does it run
 * the hash-code prerequisite check, which decides whether the document is finalized.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager {
  public class AddNew<T> : ITransferCommand<T> where T : KeyItem {

    /// <summary>
    /// Built once in the constructor, so every Execute call commits this same set of steps.
    /// </summary>
    private CompensatingTransaction<T> compensatingTransaction;

    public AddNew(TransferArt art) {

      compensatingTransaction = new CompensatingTransaction<T>();

      ITransactionFactory<T> databaseCommunicationFactory = new DatabaseCommunicationFactory<T>();
      ITransaction<T> databaseTransaction = databaseCommunicationFactory.CreateTransaction(art);
      ICompensatable<T> databaseCompensatable = new DatabaseCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);

      // The signation step is created directly rather than through a factory, so the TransferArt
      // argument does not affect it.
      ITransaction<T> addNewSignationEntry = new AddNewSignationCommunication<T>(); 
      ICompensatable<T> addNewSignationCommunication = new DatabaseCompensatable<T>(addNewSignationEntry);
      compensatingTransaction.Add(addNewSignationCommunication);

      ITransactionFactory<T> documentServiceCommunicationFactory = new DocumentServiceCommunicationFactory<T>();
      // The local variables are reused for the document service step; objects already passed to
      // Add keep their own references.
      databaseTransaction = documentServiceCommunicationFactory.CreateTransaction(art);
      databaseCompensatable = new DocumentServiceCompensatable<T>(databaseTransaction);
      compensatingTransaction.Add(databaseCompensatable);
    }

    ~AddNew() {
    }

    public void Execute(TransferItemComposite<T> transferItemComposite) {
      TotalResult result = compensatingTransaction.Commit(transferItemComposite);
      transferItemComposite.TransferItem_.TotalResult_ = result;
      if ((result.TransactionResult_ == CompensatingTransactionResult.CompensatingTransactionOk) 
        && result.Result_.Ok_) {
        IPrequisit hashCodePrerequisit = new HashcodePrequisit();
        bool hashcodesHaveToBeChanged = hashCodePrerequisit.Check(transferItemComposite.TransferItem_);
        if (hashcodesHaveToBeChanged == false) {
          // No hash codes need changing, so the document is marked Ok, its corrupt flag is cleared
          // and any attached action runs.
          transferItemComposite.TransferItem_.Document_.Status = DocumentStatus.Ok;
          transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.SuccessfullyProcessed;
          AddNewDocument manager = new AddNewDocument();
          manager.UnsetCorrupt(transferItemComposite.TransferItem_.Document_); 
          if (transferItemComposite.TransferItem_.Action_ != null) {
            transferItemComposite.TransferItem_.Action_.Execute(transferItemComposite.TransferItem_.Document_);
            transferItemComposite.TransferItem_.ActionExecuted = true;
          }
        } else {
          // Hash codes still need changing, so the document status, corrupt flag and action are
          // left untouched.
          transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.SuccessfullyProcessedWithMissingHashCodes;
        }
      } else {
        transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.ProcessingError;
      }
    }
  }
}
