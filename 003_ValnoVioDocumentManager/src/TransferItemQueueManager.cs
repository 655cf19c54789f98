/*
 * Builds transfer items from documents and keeps asynchronous ones in a lock-guarded queue that a
 * consumer thread can wait on. TransferItemComposer wraps a document in a TransferItem, and some
 * overloads attach a PackageAttitude sized from the document's file size and set to the chosen
 * package mode. TransferItemQueue accepts only asynchronous items and, after enqueueing one while
 * no consumer is flagged as running, pulses the monitor behind SyncRoot to wake a waiting thread.
 * TransferItemQueueManager is an abstract base whose subclasses define how items are added.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ValnoVio.DocumentManagerBase;
using BusinessLayerBase;
using System.Threading;

namespace ValnoVio.DocumentManager
{
  public class TransferItemComposer
  {
    public TransferItemComposer()
    {
    }

    public virtual void Dispose()
    {
    }

    ~TransferItemComposer()
    {
    }

    public TransferItem Compose(Document document, TransferArt transferArt,
                                TransferMode transferMode,
                                CompressionMode compressionMode)
    {
      return new TransferItem(document, transferArt, transferMode, compressionMode);
    }

    public TransferItem Compose(Document document, TransferArt transferArt,
                                TransferMode transferMode,
                                PackageMode packageMode,
                                CompressionMode compressionMode, bool checkRollen = true)
    {
      PackageAttitude packageAttitude = CreatePackageAttitude(document, packageMode);
      return new TransferItem(document, transferArt, transferMode, compressionMode, packageAttitude, checkRollen);
    }

    public TransferItem Compose(Document document, TransferArt transferArt,
                                TransferMode transferMode, PackageMode packageMode,
                                CompressionMode compressionMode, DocumentManagerBase.Action action)
    {
      PackageAttitude packageAttitude = CreatePackageAttitude(document, packageMode);
      return new TransferItem(document, transferArt, transferMode, compressionMode, packageAttitude, action);
    }

    public TransferItem Compose(Document document, TransferArt transferArt, 
                                TransferMode transferMode, PackageMode packageMode,
                                CompressionMode compressionMode, 
                                CustomPostActionDelegate customPostActionFunction)
    {
      PackageAttitude packageAttitude = CreatePackageAttitude(document, packageMode);
      return new TransferItem(document, transferArt, transferMode, compressionMode, packageAttitude, customPostActionFunction);
    }

    /// <summary>
    /// Seeds the attitude with document.Filesize and then sets its mode, so every packaged overload
    /// sizes packages the same way.
    /// </summary>
    private PackageAttitude CreatePackageAttitude(Document document, PackageMode packageMode)
    {
      PackageAttitude packageAttitude = new PackageAttitude(document.Filesize);
      packageAttitude.PackageMode_ = packageMode;
      return packageAttitude;
    }

  }

  public class TransferItemQueue<T, M> : IEnumerable<T>, IEnumerable, ICollection where T: TransferItemComposite<M>
                                                                                      where M: KeyItem
  { 
    private Queue<T> queue;
    private volatile object queueLockObject = new object();
    private volatile object lockObject = new object();
    private volatile bool consuming = false;
    private object consumingLockObject = new object();
    private TransferProcessing transferProcessing_;
    public TransferProcessing TransferProcessing_
    {
      get
      {
        return transferProcessing_;
      }
    }

    public TransferItemQueue(TransferProcessing transferProcessing)
    {
      queue = new Queue<T>();
      transferProcessing_ = transferProcessing;
    }

    public virtual void Dispose()
    {
    }

    ~TransferItemQueue()
    {
    }

    /// <summary>
    /// The queue holds only asynchronous items, so Count and enumeration never include synchronous
    /// ones.
    /// </summary>
    public void Enqueue(T item)
    {
      lock (queueLockObject)
      {
        // Items with any other transfer mode are dropped silently, with no exception and no
        // signal.
        if (item.TransferItem_.TransferMode_ == TransferMode.Asynchron) 
        {
          queue.Enqueue(item);

          // The volatile field is read directly here rather than through the Consuming property. A
          // pulse is sent only when no consumer is flagged as running.
          if (!consuming) 
          {
            // Monitor.Pulse needs the caller to own the lock on the same object, and it wakes only
            // a thread already waiting on lockObject.
            lock (lockObject)
            {
              Monitor.Pulse(lockObject);
            }
          }

        }
      }
    }

    public T Dequeue()
    {
      lock (queueLockObject)
      {
        // Queue.Dequeue throws InvalidOperationException when the queue is empty, so callers need
        // to check Count first or handle the exception.
        return queue.Dequeue();
      }
    }

    public void Clear()
    {
      lock (queueLockObject) 
      {
        queue.Clear();
      }
    }

    public bool Contains(T item)
    {
      lock (queueLockObject)
      {
        return queue.Contains(item);
      }
    }

    public T Peek()
    {
      return queue.Peek();
    }

    public IEnumerator<T> GetEnumerator()
    {
      lock (queueLockObject)
      {
        // Enumerates a copy taken under the lock, so later Enqueue or Dequeue calls do not
        // invalidate an enumeration in progress.
        return new List<T>(queue).GetEnumerator();
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Copies the inner TransferItem of each composite rather than the composites themselves, in
    /// queue order. With index 2 and three queued items, slots 2, 3 and 4 are filled. A null array
    /// returns silently.
    /// </summary>
    public void CopyTo(Array array, int index)
    {
      List<TransferItem> transferItemList = new List<TransferItem>();
      int posIndex = 0;

      // new List<T>(this) goes through GetEnumerator, so the copy comes from a snapshot taken
      // under queueLockObject.
      foreach (T transferItemComposite in new List<T>(this))
      {
        TransferItemComposite<M> composite = transferItemComposite;
        transferItemList.Add(composite.TransferItem_);
      }
      
      if (array == null)
      {
        return;
      }

      foreach (TransferItem transferItem in transferItemList)
      {
        array.SetValue(transferItem, index + posIndex);
        posIndex++;
      }
    }

    public int Count
    {
      get
      {
        return queue.Count;
      }
    }

    public bool IsSynchronized
    {
      get { return true; }
    }

    /// <summary>
    /// Returns lockObject, the object pulsed in Enqueue, not queueLockObject, which guards the
    /// queue contents.
    /// </summary>
    public object SyncRoot
    {
      get { return lockObject; }
    }

    /// <summary>
    /// Set by the consumer and read under its own lock, separate from the queue locks. Enqueue
    /// skips the pulse while this is true.
    /// </summary>
    public bool Consuming
    {
      get 
      {
        lock (consumingLockObject)
        {
          return consuming;
        }
      }
      set
      {
        lock (consumingLockObject)
        {
          consuming = value;
        }
      }
    }

  }

  public abstract class TransferItemQueueManager<T> : IDisposable
    where T: KeyItem
  {
    public IVisualize iVisualize;
    public abstract void Add(TransferItem TransferItem);
    public abstract void Add(TransferItemComposite<T> transferItemComposite);

    public TransferItemQueueManager()
    {
    }

    public virtual void Dispose()
    {
    }

    ~TransferItemQueueManager()
    {
    }

  }
}
