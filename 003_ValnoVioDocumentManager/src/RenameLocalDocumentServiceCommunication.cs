/*
 * Loads a document through the document service and removes it on compensation. The transfer mode
 * is chosen from the item's package mode. Each method checks the service, calls Load or Delete,
 * and then confirms with CheckDocument that the document is present after loading or absent after
 * deleting.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;

    class RenameLocalDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        public RenameLocalDocumentServiceCommunication()
        {
        }

        ~RenameLocalDocumentServiceCommunication()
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

            // An unreachable service returns UploadFileServiceError; a failed load or a failed
            // check returns UploadError.
            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.Load(transferItemComposite.TransferItem_).Ok_)
                {
                    if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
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
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.
                PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                // Delete is called without the key item. Success requires CheckDocument to fail
                // after the delete, and any failure, including an unreachable service, gives
                // DownloadError.
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_).Ok_)
                {
                    if (!packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
            }

            return new Result(TransferArtErrors.DownloadError);
        }
    }
}
