/*
 * Drains a shared transfer queue on a background thread. Consume starts the worker, which waits on
 * the queue's SyncRoot monitor while the queue is empty and reports its state through the queue's
 * Consuming flag. Dispose sets a flag and pulses that monitor so a waiting worker wakes up. Each
 * dequeued item is turned into commands by TransferCommandFactory and run while the lock is held,
 * after which the item's optional callback fires.
 */
namespace ValnoVio.DocumentManager
{
    public class TranferItemConsumer<T> where T : ValnoVio.DocumentManagerBase.KeyItem
    {
        private TransferItemQueue<TransferItemComposite<T>, T> transferItemQueue_;
        private bool disposed = false;

        public TranferItemConsumer(TransferItemQueue<TransferItemComposite<T>, T> transferItemQueue)
        {
            transferItemQueue_ = transferItemQueue;
        }

        ~TranferItemConsumer()
        {
        }

        public virtual void Dispose()
        {
            // disposed is set before the pulse so the woken worker sees it and leaves its wait
            // loop.
            disposed = true;

            // Aufwecken eventuell Schlafender Consumer
            if (transferItemQueue_.Consuming != true)
            {
                lock (transferItemQueue_.SyncRoot)
                {
                    System.Threading.Monitor.Pulse(transferItemQueue_.SyncRoot);
                }
            }
        }

        public void Consume()
        {
            System.Threading.Thread consumerWorker = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ConsumeWork));
            // Being a background thread, the worker does not keep the process alive.
            consumerWorker.IsBackground = true;
            consumerWorker.Start();
        }

        private void ConsumeWork(object work)
        {
            // After Dispose the loop runs until the queue is empty: with two items still queued,
            // it processes both and stops on the third pass.
            while (!disposed || ((disposed == true) && (transferItemQueue_.Count != 0)))
            {
                lock (transferItemQueue_.SyncRoot)
                {
                    while ((transferItemQueue_.Count == 0) && (disposed == false))
                    {
                        transferItemQueue_.Consuming = false;
                        System.Threading.Monitor.Wait(transferItemQueue_.SyncRoot);
                    }

                    transferItemQueue_.Consuming = true;
                    // This exit is taken when a Dispose pulse wakes the worker and nothing is
                    // queued.
                    if ((disposed == true) && (transferItemQueue_.Count == 0)) return;

                    // Und nun Arbeit
                    TransferItemComposite<T> transferItemComposite = transferItemQueue_.Dequeue();

                    // Items that are not Synchonous, or whose TransferProcessing_ differs from the
                    // queue's, are dequeued without being run, and their status and callback are
                    // left untouched.
                    if ((transferItemComposite.TransferItem_.TransferMode_ == ValnoVio.DocumentManagerBase.TransferMode.Synchonous) && (transferItemQueue_.TransferProcessing_ == transferItemComposite.TransferItem_.TransferProcessing_))
                    {
                        ITransferCommand<T>[] transferCommands = TransferCommandFactory<T>.CreateCommands(transferItemComposite.TransferItem_);
                        ValnoVio.DocumentManagerBase.TotalResult failedResult = null;
                        foreach (ITransferCommand<T> transferCommand in transferCommands)
                        {
                            try
                            {
                                transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Processing;
                                transferCommand.Execute(transferItemComposite);
                            }
                            catch (System.Exception exception)
                            {
                                // A throwing command does not stop the remaining commands; its
                                // failure is recorded and the later commands still run.
                                transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
                                transferItemComposite.TransferItem_.TotalResult_ = new ValnoVio.DocumentManagerBase.TotalResult(ValnoVio.DocumentManagerBase.CompensatingTransactionResult.NotCompensated);
                                transferItemComposite.TransferItem_.TotalResult_.Result_ = new ValnoVio.DocumentManagerBase.Result(ValnoVio.DocumentManagerBase.TransferArtErrors.Unknown, exception.Message);
                                failedResult = transferItemComposite.TransferItem_.TotalResult_;
                            }
                        }

                        // The last recorded failure is written back after all commands, so a later
                        // command that ends Ok cannot hide an earlier exception.
                        if (failedResult != null)
                        {
                            transferItemComposite.TransferItem_.TransferStatus_ = ValnoVio.DocumentManagerBase.TransferStatus.Error;
                            transferItemComposite.TransferItem_.TotalResult_ = failedResult;
                        }

                        // The callback runs whatever the outcome and still inside the lock, so any
                        // other code locking SyncRoot waits until it returns.
                        if (transferItemComposite.TransferItem_.CustomPostActionFunction_ != null)
                        {
                            transferItemComposite.TransferItem_.CustomPostActionFunction_(transferItemComposite.TransferItem_);
                        }
                    }
                }
            }
        }
    }
}
