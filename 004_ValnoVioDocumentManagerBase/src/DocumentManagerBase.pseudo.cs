/*
 * Models document transfer jobs: a TransferItem ties a Document to a transfer kind, mode,
 * compression setting and a PackageAttitude that tracks byte progress. It raises events when its
 * status, package position or post-action state changes. PackageAttitude raises its own event
 * whenever TransferPosition is assigned, and a TransferItem built with an explicit PackageAttitude
 * subscribes to it and re-raises it as OnPackageTransfered. Post-action listeners are stored in a
 * WeakReferenceMulticastDelegate. WeakReferenceDelegate holds a delegate's target weakly together
 * with its MethodInfo. The visualizer commands pass a TransferItem to IDocumentManager.Transfer,
 * either as a delete or as a rerun of its own transfer kind.
 */
namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Subclasses supply Data and FinishedEditing; the constructor, finalizer and Dispose here do
    /// nothing, so any release of resources has to come from an override of Dispose.
    /// </summary>
    public abstract class DocumentContent
    {
        public abstract bool FinishedEditing { get; }
        public abstract byte[] Data { get; }

        public DocumentContent()
        {
        }

        ~DocumentContent()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Holds the progress of one transfer as a current byte position against a total size, plus
    /// package mode and size; only TransferPosition notifies listeners.
    /// </summary>
    public class PackageAttitude
    {
        private long transferPosition;
        private long transferSize;
        private PackageMode packageMode_;
        private PackageSize packageSize_;

        public long TransferPosition
        {
            get { return transferPosition; }
            // Every assignment raises OnTransferPositionChanged, even when the value is unchanged,
            // and handlers run synchronously on the thread that sets the position.
            set
            {
                transferPosition = value;
                if (OnTransferPositionChanged != null)
                {
                    OnTransferPositionChanged(this);
                }
            }
        }
        
        public event TransferPositionChanged OnTransferPositionChanged;

        public long TransferSize
        {
            get { return transferSize; }
            set { transferSize = value; }
        }

        public PackageMode PackageMode_
        {
            get { return packageMode_; }
            set { packageMode_ = value; }
        }

        public PackageSize PackageSize_
        {
            get { return packageSize_; }
            set { packageSize_ = value; }
        }

        public PackageAttitude()
        {
            transferPosition = 0L;
            transferSize = 0L;
        }

        /// <summary>
        /// The caller supplies the total size directly; the position starts at 0.
        /// </summary>
        public PackageAttitude(long filesize)
        {
            transferPosition = 0L;
            transferSize = filesize;
        }

        /// <summary>
        /// Length is read once here, so later growth of the stream is not reflected, and a stream
        /// that does not support seeking throws NotSupportedException.
        /// </summary>
        public PackageAttitude(System.IO.Stream stream)
        {
            transferPosition = 0L;
            transferSize = stream.Length;
        }

        /// <summary>
        /// When the file does not exist, transferSize keeps its default of 0 rather than failing.
        /// </summary>
        public PackageAttitude(string pathToFile)
        {
            transferPosition = 0L;
            ExtendedFile.IFileInfo fileInfo = ExtendedFile.FileInfoFactory.Create(pathToFile);
            if (fileInfo.Exists())
            {
                transferSize = fileInfo.Length;
            }
        }

        ~PackageAttitude()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// One queued transfer of a Document: the settings used for it, its status and result, and an
    /// optional post action or custom post-action function.
    /// </summary>
    [System.Serializable]
    public class TransferItem : System.IDisposable
    {
        private System.Nullable<System.Guid> id;
        private TransferMode transferMode_;
        private Action action_;
        private bool actionExecuted;
        private CustomPostActionDelegate customPostActionFunction_;
        private Document document_;
        private TransferStatus transferStatus_;
        private TransferArt transferArt_;
        private PackageAttitude packageAttitude_;
        private CompressionMode compressionMode_;
        private TotalResult totalResult_;
        private TransferProcessing transferProcessing_;
        /// <summary>
        /// Defaults to true and can only be changed through the constructor that takes checkRollen.
        /// </summary>
        private bool checkRollen = true;
        private readonly object transferStatusChangedLockObject = new object();
        private readonly object packageTransferedLockObject = new object();
        private readonly object postActionTransferedLockObject = new object();
        private WeakReferenceMulticastDelegate transferStatusChangedWeakMulticastDelegate;
        private WeakReferenceMulticastDelegate packageTransferedWeakMulticastDelegate;
        private WeakReferenceMulticastDelegate postActionTransferedWeakMulticastDelegate;

        public System.Nullable<System.Guid> Id
        {
            get { return id; }
            set { id = value; }
        }

        public TransferMode TransferMode_
        {
            get { return transferMode_; }
            set { transferMode_ = value; }
        }

        public Action Action_
        {
            get { return action_; }
            set { action_ = value; }
        }

        public bool ActionExecuted
        {
            get { return actionExecuted; }
            // Assigning true notifies post-action listeners with the current action_, and does so
            // again on every later assignment of true; assigning false only stores the flag.
            set
            {
                actionExecuted = value;
                if (actionExecuted)
                {
                    PostActionExecuted(action_, this);
                }
            }
        }

        public bool CheckRollen
        {
            get { return checkRollen; }
        }

        public CustomPostActionDelegate CustomPostActionFunction_
        {
            get { return customPostActionFunction_; }
            set { customPostActionFunction_ = value; }
        }

        public Document Document_
        {
            get { return document_; }
            set { document_ = value; }
        }

        public TransferStatus TransferStatus_
        {
            get { return transferStatus_; }
            // Listeners are notified on every assignment, including a repeat of the same status.
            set
            {
                transferStatus_ = value;
                TransferStatusChanged(transferStatus_, this);
            }
        }

        public TransferArt TransferArt_
        {
            get { return transferArt_; }
            set { transferArt_ = value; }
        }

        public PackageAttitude PackageAttitude_
        {
            get { return packageAttitude_; }
            set { packageAttitude_ = value; }
        }

        public CompressionMode CompressionMode_
        {
            get { return compressionMode_; }
            set { compressionMode_ = value; }
        }

        public TotalResult TotalResult_
        {
            get { return totalResult_; }
            // The result is mirrored onto document_, so document_ must be non-null before this is
            // set.
            set
            {
                totalResult_ = value;
                document_.TotalResult_ = totalResult_;
            }
        }

        public TransferProcessing TransferProcessing_
        {
            get { return transferProcessing_; }
            set { transferProcessing_ = value; }
        }

        public event TransferStatusChangedDelegate OnTransferStatusChanged;
        public event PackageTransfered OnPackageTransfered;

        /// <summary>
        /// Custom accessors create the listener store lazily under postActionTransferedLockObject,
        /// so concurrent adds share one store; a remove before any add does nothing.
        /// </summary>
        public event PostActionDelegate OnPostActionExecuted
        {
            add
            {
                lock (postActionTransferedLockObject)
                {
                    if (postActionTransferedWeakMulticastDelegate == null)
                    {
                        postActionTransferedWeakMulticastDelegate = new WeakReferenceMulticastDelegate();
                    }
                    postActionTransferedWeakMulticastDelegate.Combine(value);
                }
            }
            remove
            {
                lock (postActionTransferedLockObject)
                {
                    if (postActionTransferedWeakMulticastDelegate != null)
                    {
                        postActionTransferedWeakMulticastDelegate.Remove(value);
                    }
                }
            }
        }

        /// <summary>
        /// Base constructor that all others chain to: a fresh Guid and the StandardTransferSettings
        /// defaults. Resetting TransferPosition to 0 raises the attitude's own event, but this
        /// constructor does not subscribe to it, so items built only through this path never raise
        /// OnPackageTransfered.
        /// </summary>
        public TransferItem(Document document, TransferArt transferArt)
        {
            id = System.Guid.NewGuid();
            transferArt_ = transferArt;
            document_ = document;
            transferMode_ = StandardTransferSettings.StandardTransferMode;
            packageAttitude_ = StandardTransferSettings.StandardPackageAttitude;
            compressionMode_ = StandardTransferSettings.StandardCompressionMode;
            packageAttitude_.TransferPosition = 0L;
        }

        /// <summary>
        /// Replaces the default mode and compression after the base constructor has applied the
        /// defaults.
        /// </summary>
        public TransferItem(Document document, TransferArt transferArt, TransferMode transferMode, CompressionMode compressionMode)
            : this(document, transferArt)
        {
            transferMode_ = transferMode;
            compressionMode_ = compressionMode;
        }

        public TransferItem(Document document, TransferArt transferArt, Action action)
            : this(document, transferArt)
        {
            action_ = action;
        }

        /// <summary>
        /// Only constructors that reach this one forward position changes: the given attitude
        /// replaces the default, and its position event is wired to OnPackageTransfered. The base
        /// constructor has already reset the default attitude's position, not this one's.
        /// </summary>
        public TransferItem(Document document, TransferArt transferArt, TransferMode transferMode, CompressionMode compressionMode, PackageAttitude packageAttitude, bool checkRollen = true)
            : this(document, transferArt, transferMode, compressionMode)
        {
            packageAttitude_ = packageAttitude;
            this.checkRollen = checkRollen;
            packageAttitude_.OnTransferPositionChanged += packageAttitude__OnTransferPositionChanged;
        }

        /// <summary>
        /// Same as the constructor above with checkRollen fixed to true, plus a post action.
        /// </summary>
        public TransferItem(Document document, TransferArt transferArt, TransferMode transferMode, CompressionMode compressionMode, PackageAttitude packageAttitude, Action action)
            : this(document, transferArt, transferMode, compressionMode, packageAttitude, true)
        {
            action_ = action;
        }

        /// <summary>
        /// Same wiring with checkRollen true; stores a custom post-action function instead of an
        /// Action.
        /// </summary>
        public TransferItem(Document document, TransferArt transferArt, TransferMode transferMode, CompressionMode compressionMode, PackageAttitude packageAttitude, CustomPostActionDelegate customPostActionFunction)
            : this(document, transferArt, transferMode, compressionMode, packageAttitude, true)
        {
            customPostActionFunction_ = customPostActionFunction;
        }

        /// <summary>
        /// Turns a position change on the attitude into this item's PackageTransfered notification,
        /// so listeners receive both the attitude and the owning item.
        /// </summary>
        private void packageAttitude__OnTransferPositionChanged(PackageAttitude packageAttitude)
        {
            PackageTransfered(packageAttitude, this);
        }

        protected virtual void TransferStatusChanged(TransferStatus transferStatus, TransferItem transferItem)
        {
            if (OnTransferStatusChanged != null)
            {
                OnTransferStatusChanged(transferStatus, transferItem);
            }
        }

        protected virtual void PackageTransfered(PackageAttitude packageAttitude, TransferItem transferItem)
        {
            if (OnPackageTransfered != null)
            {
                OnPackageTransfered(packageAttitude, transferItem);
            }
        }

        /// <summary>
        /// Post-action listeners go through the weak multicast store instead of a plain event; when
        /// nothing was ever added, the store is null and nothing is raised.
        /// </summary>
        protected virtual void PostActionExecuted(Action action, TransferItem transferItem)
        {
            if (postActionTransferedWeakMulticastDelegate != null)
            {
                postActionTransferedWeakMulticastDelegate.Invoke(action, transferItem);
            }
        }

        /// <summary>
        /// Builds a multi-line summary. document_ and packageAttitude_ must be non-null. Result
        /// lines appear only when a TotalResult is set, and error lines only when its Result_ is
        /// not Ok_. Enum.GetName returns null for a value with no defined name, which leaves an
        /// empty value on that line.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("Size: ").AppendLine(document_.Filesize.ToString());
            builder.Append("Transfer status: ").AppendLine(System.Enum.GetName(typeof(TransferStatus), transferStatus_));

            if (totalResult_ != null)
            {
                builder.Append("Transaction status: ").AppendLine(System.Enum.GetName(typeof(CompensatingTransactionResult), totalResult_.TransactionResult_));
                if (!totalResult_.Result_.Ok_)
                {
                    builder.Append("Transaction Error: ").AppendLine(System.Enum.GetName(typeof(TransferArtErrors), totalResult_.Result_.TransferArtErrors_));
                    builder.Append("Transaction Error Message: ").AppendLine(totalResult_.Result_.ResultMessage_);
                }
            }

            builder.Append("Transfer art: ").AppendLine(System.Enum.GetName(typeof(TransferArt), transferArt_));
            builder.Append("Transfer mode: ").AppendLine(System.Enum.GetName(typeof(TransferMode), transferMode_));
            builder.Append("Transfer processing: ").AppendLine(System.Enum.GetName(typeof(TransferProcessing), transferProcessing_));
            builder.Append("Compression mode: ").AppendLine(System.Enum.GetName(typeof(CompressionMode), compressionMode_));
            builder.Append("Package mode: ").AppendLine(System.Enum.GetName(typeof(PackageMode), packageAttitude_.PackageMode_));
            builder.Append("Post action: ");

            // When there is no post action, the text ends with "Post action: " and no line break.
            if (action_ != null)
            {
                // Keeps the last dot-separated part of the type name, e.g. "Ns.Sub.MoveAction"
                // becomes "MoveAction"; nested types keep their '+' form such as "Outer+Inner".
                string[] typeNameParts = action_.GetType().ToString().Split('.');
                builder.AppendLine(typeNameParts[typeNameParts.Length - 1]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Standard dispose pattern: releases the listener stores, then stops the finalizer from
        /// running a second pass.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Work happens only when disposing is true; the finalizer passes false and so releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (transferStatusChangedWeakMulticastDelegate != null)
                {
                    transferStatusChangedWeakMulticastDelegate.Dispose();
                }
                if (packageTransferedWeakMulticastDelegate != null)
                {
                    packageTransferedWeakMulticastDelegate.Dispose();
                }
            }
        }

        ~TransferItem()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Sends the item to the document manager as a delete, whatever transfer kind the item had
    /// before.
    /// </summary>
    public class VisualizerCommandDelete : VisualizerCommand
    {
        public VisualizerCommandDelete(IDocumentManager documentManager)
            : base(documentManager)
        {
        }

        public override void Execute(TransferItem transferItem)
        {
            documentManager.Transfer(TransferArt.Delete, transferItem);
        }
    }

    /// <summary>
    /// Re-sends the item with its own stored transfer kind, so it runs the same kind of transfer
    /// again.
    /// </summary>
    public class VisualizerCommandRestart : VisualizerCommand
    {
        public VisualizerCommandRestart(IDocumentManager documentManager)
            : base(documentManager)
        {
        }

        public override void Execute(TransferItem transferItem)
        {
            documentManager.Transfer(transferItem.TransferArt_, transferItem);
        }
    }

    /// <summary>
    /// Typed wrapper over System.WeakReference; Target casts the stored object to T, so a collected
    /// target yields null.
    /// </summary>
    internal class WeakReference<T> : System.WeakReference where T : class
    {
        public WeakReference(T target)
            : base(target)
        {
        }

        public WeakReference(T target, bool trackResurrection)
            : base(target, trackResurrection)
        {
        }

        /// <summary>
        /// Deserialization constructor, passed straight to the base WeakReference.
        /// </summary>
        public WeakReference(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        public new T Target
        {
            get { return (T)base.Target; }
            set { base.Target = value; }
        }
    }

    /// <summary>
    /// Stores a delegate as a weak reference to its target plus the method to call. A delegate to a
    /// static method has a null target, so Invoke on it always returns null.
    /// </summary>
    internal class WeakReferenceDelegate
    {
        private System.WeakReference target_;
        private System.Reflection.MethodInfo method_;

        public System.WeakReference Target_
        {
            get { return target_; }
            set { target_ = value; }
        }

        public System.Reflection.MethodInfo Method_
        {
            get { return method_; }
            set { method_ = value; }
        }

        public WeakReferenceDelegate(System.Delegate delegate_)
        {
            target_ = new System.WeakReference(delegate_.Target);
            method_ = delegate_.Method;
        }

        public object Invoke(params object[] arguments)
        {
            // The target is copied into a local first, which keeps it reachable for the call once
            // the liveness check passes.
            object target = target_.Target;
            if (target != null && target_.IsAlive)
            {
                // Returns the method's result; a method with no return value or a collected target
                // both give null, so callers cannot tell the two apart from the return value.
                return method_.Invoke(target, arguments);
            }
            return null;
        }
    }
}
