/*
 * Adapts any ITransaction to ICompensatable so it can be added to a CompensatingTransaction.
 * Perform and Compensate pass the composite to the wrapped step and return its Result unchanged;
 * the wrapped step is not checked for null before use.
 */
namespace ValnoVio.DocumentManager
{
    public class DocumentServiceCompensatable<T> : ICompensatable<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        private ITransaction<T> iTransaction;

        public DocumentServiceCompensatable(ITransaction<T> iTransaction)
        {
            this.iTransaction = iTransaction;
        }

        ~DocumentServiceCompensatable()
        {
        }

        public virtual void Dispose()
        {
        }

        public ValnoVio.DocumentManagerBase.Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return iTransaction.Compensate(transferItemComposite);
        }

        public ValnoVio.DocumentManagerBase.Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return iTransaction.Perform(transferItemComposite);
        }
    }
}
