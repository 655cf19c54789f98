/*
 * Checks out a document on the local disk while offline. For file-system content, the local file
 * must exist, otherwise NotFoundInFileSystem is returned before anything is changed. After that
 * check, ReadOnlyMode sets the file's read-only state for the transfer. Compensate does nothing,
 * so a failed later step leaves the file as this step left it.
 */
using ValnoVio.DocumentManagerBase;
using System.IO;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    internal class CheckOutOfflineLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // The existence check runs before the read-only change, so ReadOnlyMode is only
            // reached for a file that was present at this point.
            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.InFileSystem)
            {
                FileInfo fileInfo = new System.IO.FileInfo(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);

                if (!fileInfo.Exists)
                {
                    return new Result(TransferArtErrors.NotFoundInFileSystem);
                }
            }

            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.InFileSystem)
            {
                ReadOnlyMode readOnlyMode = new ReadOnlyMode();
                readOnlyMode.SetReadOnlyMode<T>(transferItemComposite);
            }

            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }
}
