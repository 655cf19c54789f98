/*
 * A factory makes a transaction for a given TransferArt, and each transaction can perform a
 * composite transfer item and compensate it again.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface ITransactionFactory<T>
         where T : KeyItem
    {
        ITransaction<T> CreateTransaction(TransferArt TransferArt);
    }

    public interface ITransaction<T>
         where T : KeyItem
    {
        Result Perform(TransferItemComposite<T> TransferItem);
        Result Compensate(TransferItemComposite<T> TransferItem);
    }

}
