/*
 * Maps a TransferArt to the local-side transaction that carries it out, and defines the
 * delete-local transaction. DeleteLocalCommunication removes the local copy of the document,
 * clearing a read-only flag first, and treats a missing file as success. Its Compensate does
 * nothing, so a deletion is never restored.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    internal class DeleteLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);

            if (fileInfo.Exists())
            {
                // This is the same read-only handling as LocalCommunication.DeleteLocalFile,
                // repeated inline here.
                if ((fileInfo.GetAttributes() & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    fileInfo.SetAttributes(fileInfo.GetAttributes() ^ System.IO.FileAttributes.ReadOnly);
                }
                fileInfo.Delete();
                return new Result();
            }
            else
                return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }

    public class LocalCommunicationFactory<T> : ITransactionFactory<T> where T : KeyItem
    {
        public ITransaction<T> CreateTransaction(TransferArt transferArt)
        {
            switch (transferArt)
            {
                case TransferArt.CheckIn: return new CheckInLocalCommunication<T>();
                case TransferArt.CheckOut: return new CheckOutLocalCommunication<T>();
                case TransferArt.GetLatestVersion: return new GetLatestVersionLocalCommunication<T>();
                case TransferArt.DeleteLocal: return new DeleteLocalCommunication<T>();
                case TransferArt.CheckOutHistory: return new HistoryCheckoutLocalCommunication<T>();
                case TransferArt.RenameCommunication: return new RenameCommunication<T>();
                case TransferArt.RenameLocal: return new RenameLocalCommunication<T>();
            }
            // Any TransferArt not listed above, AddNewInMassenverkehr for example, gets
            // DeleteLocalCommunication, so the local file is deleted.
            return new DeleteLocalCommunication<T>();
        }
    }
}
