/*
 * Renames a document through the document service; compensation does nothing and reports success.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;

    class RenameDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    { 
        public RenameDocumentServiceCommunication()
        {
        }

        ~RenameDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.
                PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                // The service must find the document before Rename runs, and Rename's own result
                // is returned unchanged. A failed check returns UploadError; an unreachable
                // service returns UploadFileServiceError.
                if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                {
                    return packageTransferMode.Rename(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_);
                }
            }
            else
            {
                return new Result(TransferArtErrors.UploadFileServiceError);
            }

            return new Result(TransferArtErrors.UploadError);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            // Nothing is undone here, so a rename that already ran stays in place.
            return new Result();
        }
    }
}
