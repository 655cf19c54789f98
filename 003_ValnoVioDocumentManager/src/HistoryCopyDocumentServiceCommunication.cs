/*
 * Copies a document through the document service for a given key item and deletes that copy when
 * compensating. The transfer mode comes from the item's package mode. Each method checks the
 * service first, acts, and then calls CheckDocument to confirm the document is present after the
 * copy or gone after the delete.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManager.DataLib;
    
    class HistoryCopyDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
         where T : KeyItem
    {
        public HistoryCopyDocumentServiceCommunication()
        {
        }

        ~HistoryCopyDocumentServiceCommunication()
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

            // An unreachable service gives UploadFileServiceError; a failed copy or a failed check
            // afterwards gives UploadError.
            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.Copy(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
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
                // Delete takes the key item here, unlike the delete in the add-history step. Every
                // failure, including an unreachable service, returns UploadError.
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
                {
                    // Because the check is inverted, success depends on the document no longer
                    // being found.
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
