/*
 * Both methods return a new default Result without doing any work. That is the same value the
 * other document-service steps return on success, so this delete step always succeeds.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class DeleteDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        #region Constructors & Destructor

        public DeleteDocumentServiceCommunication()
        {
        }

        ~DeleteDocumentServiceCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // No transfer mode is created and no service check runs, so an unreachable service
            // cannot stop this step.
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        #endregion
    }
}
