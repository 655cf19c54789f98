/*
 * Adapts any ITransaction to ICompensatable by forwarding Perform and Compensate unchanged to the
 * wrapped transaction. Results and exceptions therefore come straight from that transaction.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class LocalCompensatable<T> : ICompensatable<T> where T : KeyItem
    {
        private ITransaction<T> iTransaction;

        public LocalCompensatable(ITransaction<T> iTransaction)
        {
            this.iTransaction = iTransaction;
        }

        public Result Compensate(TransferItemComposite<T> transferItem)
        {
            return iTransaction.Compensate(transferItem);
        }

        public Result Perform(TransferItemComposite<T> transferItem)
        {
            return iTransaction.Perform(transferItem);
        }
    }
}
