/*
 * Writes a history version of a document through the document service and deletes it again on
 * compensation. A transfer mode chosen from the item's package mode does the work. The service is
 * checked first, then History or Delete runs with the key item, and CheckDocument verifies the
 * outcome.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManager.DataLib;

    class HistoryResetCopyDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    { 
        public HistoryResetCopyDocumentServiceCommunication()
        {
        }

        ~HistoryResetCopyDocumentServiceCommunication()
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

            // No separate service error is reported here: an unreachable service, a failed History
            // call and a failed check all end in UploadError.
            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.History(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
                {
                    if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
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
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
                {
                    // Success requires the document to be missing after the delete. Every other
                    // path, including an unreachable service, returns UploadError.
                    if (!packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
            }

            return new Result(TransferArtErrors.UploadError);
        }
    }
}
