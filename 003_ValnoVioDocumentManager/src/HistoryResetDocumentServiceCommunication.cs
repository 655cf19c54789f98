/*
 * Document-service side of resetting history. Perform builds a transfer mode from the item's
 * package mode and, in order, checks the service, asks it to reset the item's history for the key
 * item, and checks the document; only when all three succeed does it return a default Result,
 * otherwise E_DOCUMENTMANAGERSERVICE. Compensate undoes nothing.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class HistoryResetDocumentServiceCommunication<TKeyItem> : DocumentServiceCommunication<TKeyItem> where TKeyItem : KeyItem
    {
	    public HistoryResetDocumentServiceCommunication()
	    {
	    }
	
	    ~HistoryResetDocumentServiceCommunication()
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
                // The key item goes through as stored, with no default put in when it is null,
                // unlike the database side.
                if (packageTransferMode.HistoryReset(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
                {
                    if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                }
            }
            else
            {
                new Result(TransferArtErrors.DMS_D_SERVICE_DOWN);
            }
            return new Result(TransferArtErrors.E_DOCUMENTMANAGERSERVICE);
        }

        public override Result Compensate(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return new Result();
        }
    }
}
