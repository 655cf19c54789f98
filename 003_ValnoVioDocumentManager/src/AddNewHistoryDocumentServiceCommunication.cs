/*
 * Saves a document through the document service and removes it again on compensation. Both methods
 * pick a transfer mode from the item's package mode, confirm the service is reachable, act, and
 * then use CheckDocument to verify the outcome: present after a save, absent after a delete.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;

    class AddNewHistoryDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    { 
        public AddNewHistoryDocumentServiceCommunication()
        {
        }

        ~AddNewHistoryDocumentServiceCommunication()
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

            // A failed service check returns UploadFileServiceError; a failure in Save or in the
            // check after it falls through to UploadError.
            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.Save(transferItemComposite.TransferItem_).Ok_)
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
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_).Ok_)
                {
                    // Success here means the document can no longer be found after the delete. Any
                    // failure, including an unreachable service, returns DownloadError.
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
