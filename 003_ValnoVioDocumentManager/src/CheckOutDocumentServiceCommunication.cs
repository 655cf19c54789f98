/*
 * Runs and undoes the document-service side of a check-out. Perform gets a transfer mode from the
 * factory for the item's package mode and checks the service. It loads the item only when the
 * hashcode prerequisite reports a change, then verifies the item with CheckDocument. Compensate
 * uses no transfer mode: it deletes the local client file named by the document.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    internal class CheckOutDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        #region Constructors & Destructor

        public CheckOutDocumentServiceCommunication()
        {
        }

        ~CheckOutDocumentServiceCommunication()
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
                // The prerequisite's outcome is kept on the composite for use after this call.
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
                    // With an unchanged hashcode nothing is loaded, and the position is set to the
                    // size so the transfer counts as complete.
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferPosition =
                        transferItemComposite.TransferItem_.PackageAttitude_.TransferSize;
                    return new Result();
                }
            }
            else
            {
                return new Result(TransferArtErrors.Functional_Effect);
            }

            // Reached when Load or CheckDocument fails after the service check has passed.
            return new Result(TransferArtErrors.Service_Error);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            // Only the client-side file is touched. If that file does not exist, Service_Error is
            // returned instead of success.
            IFileInfo checkOutFile = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.Clientfilename);
            if (checkOutFile.Exists())
            {
                checkOutFile.Delete();
                return new Result();
            }

            return new Result(TransferArtErrors.Service_Error);
        }
        #endregion
    }
}
