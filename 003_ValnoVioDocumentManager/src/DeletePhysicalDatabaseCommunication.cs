/*
 * Deletes a document's database record as a transfer step. One DeleteDocument instance, built in
 * the constructor, serves both directions: Perform calls Delete and Compensate calls RevokeDelete
 * on the same Document_, passing each result straight back.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager {

    internal class DeletePhysicalDatabaseCommunication<T> : DatabaseCommunication<T> where T : KeyItem {
        private DeleteDocument deleteDocument;

        public DeletePhysicalDatabaseCommunication() {
            deleteDocument = new DeleteDocument();
        }

        ~DeletePhysicalDatabaseCommunication() {
        }

        public override void Dispose() {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite) {
            return deleteDocument.Delete(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite) {
            return deleteDocument.RevokeDelete(transferItemComposite.TransferItem_.Document_);
        }
    }
}
