/*
 * Two options for how asynchronous transfers assign threads to transfer items.
 */
namespace ValnoVio.DocumentManager
{
    public enum AsynchronTransferMode
    {
        OneThreadPerSingleTransferItem,
        OneThreadPerAllTransferItems
    }
}
