/*
 * Database side of revoking a checkout: Perform calls RevokeCheckOut and Compensate calls
 * RevokeRevokeCheckout on the item's document, both through one RevokeCheckout helper created per
 * instance, and each returns that helper's Result; the key item plays no part.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    internal class RevokeCheckOutDatabaseCommunication<TKeyItem> : DatabaseCommunication<TKeyItem> where TKeyItem : KeyItem
    {
	    private RevokeCheckout revokeCheckout;
	
	    public RevokeCheckOutDatabaseCommunication()
	    {
            revokeCheckout = new RevokeCheckout();
	    }
	
	    ~RevokeCheckOutDatabaseCommunication()
	    {
	    }
	
	    public override void Dispose()
	    {
	    }

        public override Result Perform(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return revokeCheckout.RevokeCheckOut(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return revokeCheckout.RevokeRevokeCheckout(transferItemComposite.TransferItem_.Document_);
        }
    }
}
