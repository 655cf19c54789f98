/*
 * Abstract base for document-service steps in a compensating transfer: each subclass supplies
 * Perform and its undo Compensate for one transfer item composite, and it carries a public hashing
 * checker field that this class never reads.
 */
namespace ValnoVio.DocumentManager
{
    public abstract class DocumentServiceCommunication<T> : ITransaction<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        public DocumentServiceHashingChecker documentServiceHashingChecker;
        public abstract ValnoVio.DocumentManagerBase.Result Perform(TransferItemComposite<T> transferItemComposite);
        public abstract ValnoVio.DocumentManagerBase.Result Compensate(TransferItemComposite<T> transferItemComposite);

        public DocumentServiceCommunication()
        {
        }

        ~DocumentServiceCommunication()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
