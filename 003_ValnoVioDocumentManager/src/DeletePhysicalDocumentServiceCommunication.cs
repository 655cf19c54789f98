/*
 * Deletes a document on the document service through a package transfer mode chosen by the item's
 * PackageMode_, then confirms it is gone. Perform calls CheckService, Delete and CheckDocument in
 * that order and stops at the first call that is not Ok_. Compensate does nothing.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager {

    internal class DeletePhysicalDocumentServiceCommunication<T> : DocumentServiceCommunication<T> where T : KeyItem {

        public DeletePhysicalDocumentServiceCommunication() {
        }

        ~DeletePhysicalDocumentServiceCommunication() {
        }
        
        public override void Dispose() {
        }


        public override Result Perform(TransferItemComposite<T> transferItemComposite) {
            IPackageTransferMode<T> packageTransferMode;
            Result result;
            
            packageTransferMode = PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);
            
            result = packageTransferMode.CheckService();
            if (result.Ok_) {
                result = packageTransferMode.Delete(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_);
                if (result.Ok_) {
                    // CheckDocument acts as an existence test here. A failing result means the
                    // document no longer exists, which becomes a default Result, while a passing
                    // one gives NotDeletedExist.
                    result = packageTransferMode.CheckDocument(transferItemComposite.TransferItem_);
                    if (!result.Ok_) {
                        return new Result();
                    }
                    else {
                        return new Result(TransferArtErrors.NotDeletedExist);
                    }
                }
            }
            else { 
                return new Result(TransferArtErrors.ServiceDownlights);
            }
            
            // Reached only when Delete fails. Its own result is discarded and LocalNotFound is
            // returned in its place.
            return new Result(TransferArtErrors.LocalNotFound);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite) {
            return new Result();
        }
    }
}
