/*
 * A database step for local deletion that does no work. Perform and Compensate each return a new
 * default Result, the value the other steps return on success. The class holds no state, unlike
 * the database communications that wrap a data-library object.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class DeleteLocalDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        #region Constructors & Destructor

        public DeleteLocalDatabaseCommunication()
        {
        }

        ~DeleteLocalDatabaseCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        #endregion
    }
}
