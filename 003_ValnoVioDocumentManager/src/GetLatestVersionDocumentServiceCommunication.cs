/*
 * Document-service side of fetching the latest version. Perform builds a transfer mode from the
 * item's package mode, checks that the service answers, then runs a hash-code prerequisite to
 * decide whether the document needs loading. When the hash code changed, the document is loaded
 * and then checked; when it did not, the item is marked complete without loading. Compensate
 * undoes nothing and returns a default Result.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class GetLatestVersionDocumentServiceCommunication<TKeyItem> : DocumentServiceCommunication<TKeyItem> where TKeyItem : KeyItem
    {
        public GetLatestVersionDocumentServiceCommunication()
        {
        }

        ~GetLatestVersionDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            IPackageTransferMode<TKeyItem> packageTransferMode = PackageTransferModeFactory<TKeyItem>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);
            if (packageTransferMode.CheckService().Ok_)
            {
                IPrequisit prequisit = new HashcodePrequisit();
                // The prerequisite's answer is kept on the composite as HashcodeChanged, not only
                // used for the branch below.
                transferItemComposite.HashcodeChanged = prequisit.Check(transferItemComposite.TransferItem_);
                if (transferItemComposite.HashcodeChanged)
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
                    // Setting the position equal to the size, for example 4096 of 4096, marks the
                    // transfer as done with nothing fetched.
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferPosition = transferItemComposite.TransferItem_.PackageAttitude_.TransferSize;
                    return new Result();
                }
            }
            else
            {
                new Result(TransferArtErrors.DMS_D_SERVICE_DOWN);
            }
            // Every failure path ends here with the same error code, whether the service check,
            // the load or the document check failed.
            return new Result(TransferArtErrors.E_DOCUMENTMANAGERSERVICE);
        }

        public override Result Compensate(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return new Result();
        }
    }
}
