/*
 * Fans calls out to a list of visualizers and queues transfer items. A local queue manager is
 * built from the transfer mode, and a global one comes from
 * GlobalTransferItemQueueManager.CreateInstance. Add shows the TransferItem_ in every visualizer
 * before queuing the composite locally. Activation filters visualizers by their Global and
 * Disposed flags.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class TransferItemQueueManagerMediator<T>
         where T : KeyItem
    {
        private LocalTransferItemQueueManager<T> localTransferItemQueueManager;
        private GlobalTransferItemQueueManager<T> globalTransferItemQueueManager;
        /// <summary>
        /// The caller's list is kept by reference, so visualizers it adds or removes later take
        /// part in every later call.
        /// </summary>
        private List<IVisualize> visualizers;

        public TransferItemQueueManagerMediator(List<IVisualize> visualizers, TransferMode transferMode)
        {
            this.visualizers = visualizers;
            this.localTransferItemQueueManager = new LocalTransferItemQueueManager<T>(transferMode);
            this.globalTransferItemQueueManager = GlobalTransferItemQueueManager<T>.CreateInstance();
        }

        /// <summary>
        /// Disposes only the local queue manager; the visualizers and the global manager are not
        /// touched here.
        /// </summary>
        public void Dispose()
        {
            localTransferItemQueueManager.Dispose();
        }

        /// <summary>
        /// Visualizers are told of the item before it enters the local queue.
        /// </summary>
        public void Add(TransferItemComposite<T> transferItemComposite)
        {
            AddToVisualizers(transferItemComposite.TransferItem_);
            localTransferItemQueueManager.Add(transferItemComposite);
        }

        /// <summary>
        /// Loops over a snapshot, so a visualizer that changes the list during Activate does not
        /// break the enumeration; disposed ones are skipped.
        /// </summary>
        public void ActivateVisualizers()
        {
            IVisualize[] visualizersArray = CopyToArray();

            foreach (IVisualize visualizer in visualizersArray)
            {
                if (!visualizer.Disposed)
                    visualizer.Activate();
            }
        }
        public void ActivateLocalVisualizers()
        {
            IVisualize[] visualizersArray = CopyToArray();

            foreach (IVisualize visualizer in visualizersArray)
            {
                if(!visualizer.Global && !visualizer.Disposed)
                    visualizer.Activate();
            }
        }

        /// <summary>
        /// Iterates the live list without a snapshot, unlike the other
        /// activate methods.
        /// </summary>
        public void ActivateGlobalVisualizers()
        {
            foreach (IVisualize visualizer in visualizers)
            {
                if (visualizer.Global && !visualizer.Disposed)
                    visualizer.Activate();
            }
        }

        /// <summary>
        /// Unlike activation, deactivating and closing reach every visualizer, including disposed
        /// and global ones, and iterate the live list.
        /// </summary>
        public void DeactivateVisualizers()
        {
            foreach (IVisualize visualizer in visualizers)
            {
                visualizer.Deactivate();
            }
        }

        public void CloseVisualizers()
        {
            foreach (IVisualize visualizer in visualizers)
            {
                visualizer.Close();
            }
        }

        private void AddToVisualizers(TransferItem transferItem)
        {
            foreach (IVisualize visualizer in visualizers)
            {
                visualizer.Add(transferItem);
            }
        }

        private IVisualize[] CopyToArray()
        {
            IVisualize[] array = new IVisualize[visualizers.Count];
            visualizers.CopyTo(array);
            return array;
        }
    }
}
