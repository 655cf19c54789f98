/*
 * Pairs Perform with a Compensate counterpart, both taking a composite transfer item and returning
 * a Result.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface ICompensatable<T>
         where T : KeyItem
    {
        Result Compensate(TransferItemComposite<T> transferItem);
        Result Perform(TransferItemComposite<T> transferItem);
    }
}
