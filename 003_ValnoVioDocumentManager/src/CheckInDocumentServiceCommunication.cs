/*
 * Runs and undoes the document-service side of a check-in through a transfer mode that
 * PackageTransferModeFactory builds from the item's package mode. Both methods stop early if the
 * service check fails. Perform saves the item only when the hashcode prerequisite reports a
 * change, then confirms it with CheckDocument. Compensate deletes the item and counts it as undone
 * only if CheckDocument then fails.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CheckInDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        #region Constructors & Destructor

        public CheckInDocumentServiceCommunication()
        {
        }

        ~CheckInDocumentServiceCommunication()
        {
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                IPrequisit prequisit = new HashcodePrequisit();
                // The prerequisite's outcome is stored on the composite, so it stays readable
                // there after this call returns.
                transferItemComposite.HashcodeChanged = prequisit.Check(transferItemComposite.TransferItem_);
                if (transferItemComposite.HashcodeChanged)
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
                    // With an unchanged hashcode nothing is saved, and the position is set to the
                    // size to mark the transfer finished. For example, a size of 5000 gives a
                    // position of 5000.
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferPosition =
                        transferItemComposite.TransferItem_.PackageAttitude_.TransferSize;
                    return new Result();
                }
            }
            else
            {
                return new Result(TransferArtErrors.Functional_Effect);
            }

            // Reached when Save or CheckDocument fails after the service check has passed.
            return new Result(TransferArtErrors.Service_Error);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);
            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_).Ok_)
                {
                    // Success means CheckDocument can no longer find the document once it has been
                    // deleted.
                    if (!packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {

                        return new Result();
                    }
                }
            }

            // Every failure here reports Delete_Error, including a failed service check, which
            // Perform reports as Functional_Effect.
            return new Result(TransferArtErrors.Delete_Error);
        }
        #endregion
    }
}
