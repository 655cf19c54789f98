/*
 * Contract for a transfer backend over key type T: save, load and delete a transfer item, key-item
 * operations such as copy, rename and history, and checks on document, history and service, each
 * returning a Result.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface IPackageTransferMode<T>
         where T : KeyItem
    {
        Result Save(TransferItem transferItem);
        Result Load(TransferItem transferItem);
        Result Delete(TransferItem transferItem);
        Result Delete(TransferItem transferItem, T keyItem);
        Result Copy(TransferItem transferItem, T keyItem);
        Result Rename(TransferItem transferItem, T keyItem);
        Result History(TransferItem transferItem, T keyItem);
        Result HistoryReset(TransferItem transferItem, T keyItem);
        Result CheckDocument(TransferItem transferItem);
        Result CheckDocumentHistory(TransferItem transferItem);
        Result CheckService();
    }
}
