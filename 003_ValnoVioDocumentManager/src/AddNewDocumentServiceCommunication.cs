/*
 * Stores or deletes a transfer item's document through a package transfer mode chosen from the
 * item's PackageMode, checking the service first and verifying the outcome afterwards. Perform
 * succeeds only when the service check, the save and the document check all report Ok_. Compensate
 * succeeds only when the delete works and the document check then fails, which means the document
 * is gone.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class AddNewDocumentServiceCommunication<T> : DocumentServiceCommunication<T> where T : KeyItem
    {
        public AddNewDocumentServiceCommunication()
        {
        }

        ~AddNewDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // A new mode object is made on each call, so each call also builds fresh proxies in
            // the PackageTransferMode constructor.
            IPackageTransferMode<T> pm = PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

            if (pm.CheckService().Ok_)
            {
                if (pm.Save(transferItemComposite.TransferItem_).Ok_)
                {
                    if (pm.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
            }
            else
            {
                return new Result(TransferArtErrors.ChecksoomService);
            }

            // Reached when the save or the following document check fails; a failed service check
            // has already returned ChecksoomService.
            return new Result(TransferArtErrors.VerificationError);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> pm = PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

            if (pm.CheckService().Ok_)
            {
                if (pm.Delete(transferItemComposite.TransferItem_).Ok_)
                {
                    // The test is inverted: after a delete, a failing CheckDocument is the success
                    // condition.
                    if (!pm.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
            }

            return new Result(TransferArtErrors.UndoError);
        }
    }
}
