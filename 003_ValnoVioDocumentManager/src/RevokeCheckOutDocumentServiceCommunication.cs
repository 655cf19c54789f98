/*
 * Document-service side of revoking a checkout, in which Perform and Compensate make no service
 * calls and each returns a default-constructed Result, and Dispose and the finalizer release
 * nothing.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class RevokeCheckOutDocumentServiceCommunication<TKeyItem> : DocumentServiceCommunication<TKeyItem> where TKeyItem : KeyItem
    {
        public RevokeCheckOutDocumentServiceCommunication()
        {
        }

        ~RevokeCheckOutDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            return new Result();
        }

    }
}
