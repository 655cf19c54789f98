namespace ValnoVio.DocumentManager
{
    using System.IO;

    using DocumentManagerBase.ExtendedFile;
    using DocumentManagerBase;

    /// <summary>
    /// Implements the local communication for check out.
    /// </summary>
    /// <typeparam name="T">Type which extends the class <see cref="KeyItem"/>.</typeparam>
    internal class CheckOutLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        /// <summary>
        /// Checks out the specified transfer item.
        /// </summary>
        /// <param name="transferItemComposite">The transfer item composite.</param>
        /// <returns>
        /// <see cref="Result"/> object which holds the result of the check out.
        /// </returns>
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // Content is written only when the hash code changed; otherwise the existing local
            // file or stream is left as is, but read-only mode below is still applied.
            if (transferItemComposite.HashcodeChanged)
            {
                if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.LocalFile)
                {
                    // An existing file is removed first, since a file marked read-only by an
                    // earlier check out could block FileMode.Create from overwriting it.
                    this.DeleteLocalFile(transferItemComposite);

                    using (var fileStream = new FileStream(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath, FileMode.Create, FileAccess.Write))
                    {
                        fileStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                    }
                }
                else if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.Stream)
                {
                    // The stream is handed to the document and not disposed here. Its position is
                    // reset to the start of the written data.
                    var stream = new MemoryStream();
                    stream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                    stream.Position = 0;

                    transferItemComposite.TransferItem_.Document_.Stream_ = stream;
                }
            }

            // This runs even when nothing was rewritten, so every checked-out local file ends up
            // read-only.
            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.LocalFile)
            {
                new ReadOnlyMode().SetReadOnlyMode(transferItemComposite);
            }

            return new Result();
        }

        /// <summary>
        /// Compensates the effect from the transfer item on the local path.
        /// </summary>
        /// <param name="transferItemComposite">The transfer item composite.</param>
        /// <returns>
        /// Object <see cref="Result"/>.
        /// </returns>
        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.LocalFile)
            {
                IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);

                // A missing file is reported as an error, not ignored, so the caller can tell that
                // the rollback found nothing to delete.
                if (fileInfo.Exists())
                {
                    fileInfo.Delete();

                    return new Result();
                }
                else
                {
                    return new Result(TransferArtErrors.FileOrFolderNotFound);
                }
            }
            else
            {
                // Stream content has no local file, so there is nothing to undo.
                return new Result();
            }
        }
    }
}
