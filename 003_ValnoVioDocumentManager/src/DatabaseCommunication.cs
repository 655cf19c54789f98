/*
 * Abstract base for database steps. Subclasses supply Perform and Compensate, each taking the
 * transfer composite and returning a Result, and Dispose does nothing unless overridden.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
	public abstract class DatabaseCommunication<T>: ITransaction<T> where T: KeyItem
	{
		#region Constructor/Destructor
		public DatabaseCommunication()
		{
		}
		~DatabaseCommunication()
		{
		}

		#endregion

		#region Methoden

        public virtual void Dispose()
        {
        }

		#endregion

		public abstract ValnoVio.DocumentManagerBase.Result Perform(TransferItemComposite<T> TransferItem);
        public abstract ValnoVio.DocumentManagerBase.Result Compensate(TransferItemComposite<T> TransferItem);
	}
}
