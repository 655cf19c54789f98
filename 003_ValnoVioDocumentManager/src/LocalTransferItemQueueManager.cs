/*
 * Per-caller queue manager pairing a sequential TransferItemQueue with a TranferItemConsumer built
 * on that same queue. In asynchronous mode the constructor starts consumption at once; in other
 * modes the consumer exists but is not started here. Add marks each composite Running before
 * enqueuing it, and Dispose hands cleanup to the consumer.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class LocalTransferItemQueueManager<TKeyItem> : TransferItemQueueManager<TKeyItem> where TKeyItem : KeyItem
    {
        private TransferItemQueue<TransferItemComposite<TKeyItem>, TKeyItem> transferItemQueue;

        private TranferItemConsumer<TKeyItem> transferItemConsumer;

        private TransferMode transferMode;

        public LocalTransferItemQueueManager(TransferMode transferMode)
        {
            transferItemQueue = new TransferItemQueue<TransferItemComposite<TKeyItem>, TKeyItem>(TransferProcessing.Sequence);
            transferItemConsumer = new TranferItemConsumer<TKeyItem>(transferItemQueue);
            this.transferMode = transferMode;
            if (transferMode == TransferMode.Asynchron) transferItemConsumer.Consume();
        }
        
        ~LocalTransferItemQueueManager()
        {
        }

        public override void Dispose()
        {
            transferItemConsumer.Dispose();
        }

        public override void Add(TransferItem transferItem)
        {
            
        }

        /// <summary>
        /// Puts the transferItemComposite into the queue.
        /// </summary>
        /// <param name="transferItemComposite">The instance of DocumentManager.TransferItemComposite.</param>
        public override void Add(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            // The status is set before Enqueue so that a consumer already draining the queue
            // cannot pick the item up while it still shows its earlier status.
            transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Running;
            transferItemQueue.Enqueue(transferItemComposite);
        }
    }
}
