/*
 * Restores a deleted document in the database and deletes it again when compensating, through one
 * UndeleteDocument instance. Only the document is used.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManager.DataLib;
    using ValnoVio.DocumentManagerBase;

    public class UndeleteDatabaseCommunication<T> : DatabaseCommunication<T>
        where T : KeyItem
    {
        /// <summary>
        /// Created in the constructor and shared by both methods.
        /// </summary>
        private  UndeleteDocument undeleteDocument;

        public UndeleteDatabaseCommunication()
        {
            this.undeleteDocument = new UndeleteDocument();
        }

        ~UndeleteDatabaseCommunication()
        {
           
        }

        public override void Dispose()
        {
            
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            // The data layer's result is returned unchanged, and the key item plays no part.
            return this.undeleteDocument.Undelete(transferItemComposite.TransferItem_.Document_);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return this.undeleteDocument.Delete(transferItemComposite.TransferItem_.Document_);
        }
    }
}
