/*
 * Contract for a command run on a composite transfer item, returning nothing.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface ITransferCommand<T>
         where T : KeyItem
    {
        void Execute(TransferItemComposite<T> transferItemComposite);
    }
}
