/*
 * Contract for compensating a TransferItem; unlike ICompensatable, it returns nothing.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface ICompensate
    {
        void Compensate(TransferItem TransferItem);
    }
}
