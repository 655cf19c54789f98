/*
 * Process-wide queue manager holding one TransferItemQueue set to parallel processing, which
 * accepts only TransferItemComposite entries; adding a bare TransferItem throws
 * NotSupportedException. The constructor is private, so instances come from CreateInstance, which
 * builds one lazily on the first call and returns the same object afterwards.
 */
using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class GlobalTransferItemQueueManager<TKeyItem> : TransferItemQueueManager<TKeyItem> where TKeyItem : KeyItem
    {
        /// <summary>
        /// Public field, so callers can reach the queue directly as well as through Add.
        /// </summary>
        public TransferItemQueue<TransferItemComposite<TKeyItem>, TKeyItem> transferItemQueue;

        /// <summary>
        /// Being a static field in a generic class, this holds one instance per TKeyItem type
        /// argument, not one overall.
        /// </summary>
        private static GlobalTransferItemQueueManager<TKeyItem> globalTranferItemQueueManager;

        private GlobalTransferItemQueueManager()
        {
            transferItemQueue = new TransferItemQueue<TransferItemComposite<TKeyItem>, TKeyItem>(TransferProcessing.Parallel);
        }
        
        ~GlobalTransferItemQueueManager()
        {
        }

        public override void Dispose()
        {
        }

        public static GlobalTransferItemQueueManager<TKeyItem> CreateInstance()
        {
            if (globalTranferItemQueueManager == null)
            {
                globalTranferItemQueueManager = new GlobalTransferItemQueueManager<TKeyItem>();
            }
            return globalTranferItemQueueManager;
        }

        /// <param name="transferItemComposite">The instance of DocumentManager.TransferItemComposite.</param>
        public override void Add(TransferItemComposite<TKeyItem> transferItemComposite)
        {
            transferItemQueue.Enqueue(transferItemComposite);
        }

        public override void Add(TransferItem TransferItem)
        {
            throw new NotSupportedException();
        }
    }
}
