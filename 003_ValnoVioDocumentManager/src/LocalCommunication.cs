/*
 * Abstract base for transactions that act on a document's local copy, leaving Perform and
 * Compensate to subclasses. DeleteLocalFile removes the file at the document's local path if it
 * exists, clearing its read-only flag first so the delete is not refused.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    public abstract class LocalCommunication<T> : ITransaction<T> where T : KeyItem
    {
        public abstract Result Perform(TransferItemComposite<T> transferItemComposite);

        public abstract Result Compensate(TransferItemComposite<T> transferItemComposite);

        protected void DeleteLocalFile(TransferItemComposite<T> transferItemComposite)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);

            if (fileInfo.Exists())
            {
                System.IO.FileAttributes fileAttributes = fileInfo.GetAttributes();
                if ((fileAttributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    // The XOR removes only the ReadOnly bit and keeps all other attributes,
                    // because the bit is known to be set here.
                    fileInfo.SetAttributes((fileAttributes) ^ System.IO.FileAttributes.ReadOnly);
                }
                fileInfo.Delete();
            }
        }
    }
}
