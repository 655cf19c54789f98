/*
 * Deletes the item's local file through the inherited DeleteLocalFile and reports success either
 * way; compensation does nothing and also reports success.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManagerBase.ExtendedFile;

    public class DeleteLocalAllCheckedInFiles<T> : LocalCommunication<T>
          where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            try
            {
                this.DeleteLocalFile(transferItemComposite);

                return new Result();
            }
            catch
            {
                // Any exception from the delete is caught and turned into success, so this step
                // never returns a failure.
                return new Result(); 
            }
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }
}
