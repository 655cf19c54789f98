/*
 * Puts a document's content under a new local name and removes that file again when compensating.
 * The new name comes from the key item, which must be a RenameItem; otherwise both methods stop
 * with PreCheckError. File content is written to disk, while byte-array content is placed in a
 * memory stream on the document.
 */
namespace ValnoVio.DocumentManager
{
    using System.IO;
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManagerBase.ExtendedFile;

    class RenameLocalCommunication<T> : LocalCommunication<T>
           where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            string newFileName = string.Empty;
            // The is test also rejects a null key item.
            if (transferItemComposite.KeyItem_ is RenameItem)
            {
                newFileName = (transferItemComposite.KeyItem_ as RenameItem).RenameName;
            }
            else
            {
                return new Result(TransferArtErrors.PreCheckError);
            }

            if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.CTFile)
            {
                // The target path is a plain concatenation of LocalPath and the new name, so
                // LocalPath must end in a separator: "docs\" plus "b.txt" gives "docs\b.txt".
                // FileMode.Create overwrites an existing file of that name.
                using (FileStream fileStream = new FileStream(transferItemComposite.TransferItem_.Document_.LocalPath + newFileName, FileMode.Create,
                                                              FileAccess.Write))
                {
                    // The whole Data array is written from offset zero in one call.
                    fileStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.
                        Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                }

                return new Result();
            }
            else if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.CTByteArray)
            {
                // For byte-array content nothing is written to disk. The data goes into a new
                // stream on the document, rewound to its start.
                MemoryStream memoryStream = new MemoryStream();
                memoryStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
                memoryStream.Position = 0;
                transferItemComposite.TransferItem_.Document_.Stream_ = memoryStream;

                return new Result();
            }           

            // Content of any other type returns UploadError.
            return new Result(TransferArtErrors.UploadError);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            string newFileName = string.Empty;
            if (transferItemComposite.KeyItem_ is RenameItem)
            {
                newFileName = (transferItemComposite.KeyItem_ as RenameItem).RenameName;
            }
            else
            {
                return new Result(TransferArtErrors.PreCheckError);
            }

            // Only a file under the new name is removed. Byte-array content left nothing on disk,
            // so in that case no file exists and the method returns UploadError.
            IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalPath + newFileName);
            if (fileInfo.Exists())
            {
                fileInfo.Delete();

                return new Result();
            }

            return new Result(TransferArtErrors.UploadError);
        }
    }
}
