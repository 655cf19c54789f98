/*
 * Gets the latest local version of a document while offline. The local file must exist for every
 * content type, otherwise NotFoundInFileSystem is returned. For byte-array content, the file's
 * bytes are appended to the document's stream, if it has one, and the stream is rewound. For
 * file-system content, ReadOnlyMode sets the file's read-only state. Compensate does nothing.
 */
using System;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;
using System.IO;
using System.Windows.Forms;

namespace ValnoVio.DocumentManager
{
    internal class GetLatestVersionOfflineLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
            if (!fileInfo.Exists())
            {
                return new Result(TransferArtErrors.NotFoundInFileSystem);
            }

            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.ByteArray)
            {
                try
                {
                    using (FileStream fileStreamRead = new FileStream(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath, FileMode.Open, FileAccess.Read))
                    {
                        byte[] data = new byte[fileStreamRead.Length];
                        // One Read call fills the buffer. The buffer size is the file length at
                        // the moment it was opened.
                        fileStreamRead.Read(data, 0, data.Length);

                        // When the document has no stream, the file is read but its bytes are not
                        // passed on.
                        if (transferItemComposite.TransferItem_.Document_.Stream_ != null)
                        {
                            transferItemComposite.TransferItem_.Document_.Stream_.Write(data, 0, data.Length);
                            // Rewinding lets the caller read the content from the start. The bytes
                            // were added at the stream's current position.
                            transferItemComposite.TransferItem_.Document_.Stream_.Position = 0;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A read or write error is shown in a message box and then swallowed, so
                    // Perform still returns a success Result.
                    MessageBox.Show(ex.Message);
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
