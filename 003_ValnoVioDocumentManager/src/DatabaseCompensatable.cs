/*
 * Adapts a database ITransaction to the ICompensatable interface that CompensatingTransaction
 * accepts. Perform and Compensate are forwarded to the wrapped step, and its Result is returned
 * unchanged.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class DatabaseCompensatable<T> : ICompensatable<T> where T: KeyItem
    {
        /// <summary>
        /// Set once in the constructor. A null passed there only surfaces as an exception when
        /// Perform or Compensate is called.
        /// </summary>
        private ITransaction<T> iTransaction;

        #region Constructor/Destructor
        public DatabaseCompensatable(ITransaction<T> iTransaction)
        {
            this.iTransaction = iTransaction;
        }

        ~DatabaseCompensatable()
        {
        }
        #region Methoden

        public virtual void Dispose()
        {
        }

        #endregion
        #endregion

        #region Methoden
        public ValnoVio.DocumentManagerBase.Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return this.iTransaction.Compensate(transferItemComposite);
        }

        public ValnoVio.DocumentManagerBase.Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return this.iTransaction.Perform(transferItemComposite);
        }
        #endregion
    }
}
