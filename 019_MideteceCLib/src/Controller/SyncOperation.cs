/*
 * Sync state codes: Synced is zero, followed by Insert, Update, Replace and Error.
 */
namespace Midetec.eCLib.Controller
{
    public enum SyncOperation
    {
        Synced = 0,
        Insert = 1,
        Update = 2,
        Replace = 3,
        Error = 4
    }
}
