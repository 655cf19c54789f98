/*
 * Handles the local-disk side of adding a document while offline. When the hash code has changed
 * and the content lives in the file system, the file is copied into the standard local document
 * folder. When the hash code is unchanged and the content is a byte array, the bytes are wrapped
 * in a stream and attached to the document for later steps. Compensate undoes a file-system add by
 * deleting the local file, and reports NotFoundInFileSystem if the file is already gone.
 */
using DocumentServer;
using System.IO;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class AddNewOfflineLocalCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // A changed hash code means the file on disk has new content, so only then is the file
            // copied. Otherwise the method only prepares the in-memory stream.
            if (transferItemComposite.HashcodeChanged)
            {
                if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.InFileSystem)
                {
                    byte[] data;

                    // Reads the whole file into memory first. The loop keeps reading until the
                    // buffer is full or Read returns 0, because one FileStream.Read call may
                    // return fewer bytes than asked for.
                    using (FileStream fileStreamRead = new FileStream(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath, FileMode.Open, FileAccess.Read))
                    {
                        data = new byte[fileStreamRead.Length];
                        int offset = 0;
                        int read;
                        while (offset < data.Length && (read = fileStreamRead.Read(data, offset, data.Length - offset)) > 0)
                            offset += read;
                    }

                    // The target is the local standard path joined with Clientfilename.
                    // FileMode.Create overwrites any file that already has that name.
                    using (FileStream fileStreamWrite = new FileStream(LocalStandardDocumentPath.LocalPath + transferItemComposite.TransferItem_.Document_.Clientfilename, FileMode.Create, FileAccess.Write))
                    {
                        fileStreamWrite.Write(data, 0, data.Length);
                    }
                }

            }
            else
            {
                // For byte-array content, nothing is written to disk. A new MemoryStream holds a
                // copy of the bytes.
                if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.ByteArray)
                {
                    MemoryStream memStream = new MemoryStream();
                    memStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                    // The stream is rewound to position 0 so that whoever reads Stream_ next
                    // starts at the first byte, not at the end where Write left it.
                    memStream.Position = 0;
                    transferItemComposite.TransferItem_.Document_.Stream_ = memStream;
                }
            }

            return new Result();
        }

        

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.InFileSystem)
            {
                DocumentManagerBase.ExtendedFile.IFileInfo fileInfo =  DocumentManagerBase.ExtendedFile.FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
                // The delete targets LocalFileNameWithPath. A missing file is returned as an
                // error, while content that is not in the file system is always treated as
                // success.
                if (fileInfo.Exists())
                {
                    fileInfo.Delete();
                    return new Result();
                }
                else
                {
                    return new Result(TransferArtErrors.NotFoundInFileSystem);
                }

            }
            else
            {
                return new Result();
            }
        }
    }
}
