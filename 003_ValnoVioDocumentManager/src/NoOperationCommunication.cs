/*
 * Holds two steps that do nothing: Perform and Compensate both return the parameterless Result,
 * the same value the other steps return when they succeed. Both derive from
 * DocumentServiceCommunication, including the one named for the database stage.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    class NoOperationDatabaseCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }

    class NoOperationDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }
}
