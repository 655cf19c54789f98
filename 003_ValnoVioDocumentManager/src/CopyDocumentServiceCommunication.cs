/*
 * Runs and undoes the document-service side of a copy through a transfer mode that
 * PackageTransferModeFactory picks from the item's package mode. Perform copies the item for the
 * composite's key item and confirms it with CheckDocument. Compensate deletes the item for that
 * key item and expects CheckDocument to fail afterwards. No hashcode prerequisite is consulted, so
 * Copy is called whenever the service check passes.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CopyDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    {
        #region Constructors & Destructor

        public CopyDocumentServiceCommunication()
        {
        }

        ~CopyDocumentServiceCommunication()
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
    		if (packageTransferMode.CheckService().Ok_){
                if (packageTransferMode.Copy(
                    transferItemComposite.TransferItem_, 
                    transferItemComposite.KeyItem_).Ok_)
    			{
                    if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
    			}
    		}else{
    			// Only a failed service check gives Functional_Effect. A failed copy or check
    			// falls through to Service_Error.
    			return new Result(TransferArtErrors.Functional_Effect);
    		}
            return new Result(TransferArtErrors.Service_Error);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                if (packageTransferMode.Delete(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
                {
                    // Success requires that CheckDocument no longer finds the document after the
                    // delete.
                    if (!packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {

                        return new Result();
                    }
                }
            }

            // Any failure in Compensate, including the service check, reports Service_Error.
            return new Result(TransferArtErrors.Service_Error);
        }
        #endregion
    }
}
