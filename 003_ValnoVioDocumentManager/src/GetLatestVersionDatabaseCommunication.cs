/*
 * Database side of fetching the latest version, where Perform and Compensate do no database work
 * and each just returns a default-constructed Result, while Dispose and the empty finalizer have
 * nothing to release.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class GetLatestVersionDatabaseCommunication<TKeyItem> : DatabaseCommunication<TKeyItem> where TKeyItem : KeyItem
    {
        public GetLatestVersionDatabaseCommunication()
        {
        }

        ~GetLatestVersionDatabaseCommunication()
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
