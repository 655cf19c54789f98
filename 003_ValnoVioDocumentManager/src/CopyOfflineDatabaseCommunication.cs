/*
 * Makes the database copy of a document for the key item while offline, through one CopyDocument
 * instance created with the object. Compensate deletes that copy, using the same document and key
 * item that Perform used.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    internal class CopyOfflineDatabaseCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {
        private CopyDocument copyDocument;

        public CopyOfflineDatabaseCommunication()
        {
            copyDocument = new CopyDocument();
        }

        ~CopyOfflineDatabaseCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // The key item identifies the target of the copy. Compensate must receive the same key
            // to find the copy again.
            return copyDocument.CopyOffline(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return copyDocument.DeleteCopy(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
        }

    }
}
