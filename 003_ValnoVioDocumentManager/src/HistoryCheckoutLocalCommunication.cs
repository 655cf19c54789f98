/*
 * Local step of a history checkout: when HashcodeChanged is set, the loaded DocumentContent_ bytes
 * are written either to the file at LocalFileNameWithPath or into a new MemoryStream attached to
 * the document, depending on ContentType_. File documents are then set read-only whether or not
 * anything was written, because that part sits outside the hash check. Compensate deletes the
 * local file for file documents and reports success without acting for any other content type.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;
using System.IO;

namespace ValnoVio.DocumentManager
{
    class HistoryCheckoutLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // Nur wenn sich am HashCode etwas geaendert hat...
            if (transferItemComposite.HashcodeChanged)
            {
                // ... Dokument in der Datei mit dem clientseitigen Dateinamen ablegen
                if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
                {
                    // FileMode.Create truncates an existing file, so content from an earlier
                    // checkout is fully replaced rather than partly overwritten.
                    using (FileStream fileStream = new FileStream(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath, FileMode.Create, FileAccess.Write))
                    {
                        // Writes the whole Data array in one call; a null DocumentContent_ or Data
                        // would throw here.
                        fileStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                    }
                }
                else if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.Stream)
                {
                    // The stream is handed to the document and not disposed here; its position is
                    // reset to the start after writing.
                    MemoryStream memoryStream = new MemoryStream();
                    memoryStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                    memoryStream.Position = 0;
                    transferItemComposite.TransferItem_.Document_.Stream_ = memoryStream;
                }
            }

            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
            {
                // The flag is set on the document before ReadOnlyMode runs, and ReadOnlyMode
                // receives the whole composite rather than only the path.
                transferItemComposite.TransferItem_.Document_.ReadOnly = true;
                new ReadOnlyMode().SetReadOnlyMode(transferItemComposite);
            }

            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
            {
                // Deletes the same path that Perform wrote to.
                IFileInfo localFile = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
                if (localFile.Exists())
                {
                    localFile.Delete();

                    return new Result();
                }
                else
                {
                    // A file that is already gone counts as a failed compensation.
                    return new Result(TransferArtErrors.FILESYSTEM);
                }
            }

            // Perform wrote nothing to disk for stream documents, so there is nothing to remove.
            return new Result();
        }
    }
}
