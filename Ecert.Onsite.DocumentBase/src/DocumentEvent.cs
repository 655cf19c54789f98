using System;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// The events of one document. Forms hand the same instance on from one Document to its
    /// transfer copy, so listeners keep hearing the copy. The sender is always the document.
    /// </summary>
    public class DocumentEvent
    {
        public event EventHandler<StatusEventArgs> StatusChanged;
        public event EventHandler<StatusReadyEventArgs> ReadyChanged;
        public event EventHandler<ErrorEventArgs> DocumentError;
        public event EventHandler<TransferPositionInDocumentEventArgs> TransferPositionInDocumentChanged;

        internal void OnStatusChanged(Document sender, Status status)
        {
            StatusChanged?.Invoke(sender, new StatusEventArgs(status));
        }

        internal void OnReadyChanged(Document sender, bool ready)
        {
            ReadyChanged?.Invoke(sender, new StatusReadyEventArgs(ready));
        }

        internal void OnDocumentError(Document sender, string errorMessage)
        {
            DocumentError?.Invoke(sender, new ErrorEventArgs(errorMessage));
        }

        internal void OnTransferPositionInDocumentChanged(Document sender, long position)
        {
            TransferPositionInDocumentChanged?.Invoke(sender, new TransferPositionInDocumentEventArgs(position));
        }
    }

    /// <summary>
    /// The events of one order item; the sender is the order item.
    /// </summary>
    public class OrderItemEvent
    {
        public event EventHandler<StatusEventArgs> StatusChanged;
        public event EventHandler<StatusReadyEventArgs> ReadyChanged;
        public event EventHandler<ErrorEventArgs> Error;

        internal void OnStatusChanged(OrderItem sender, Status status)
        {
            StatusChanged?.Invoke(sender, new StatusEventArgs(status));
        }

        internal void OnReadyChanged(OrderItem sender, bool ready)
        {
            ReadyChanged?.Invoke(sender, new StatusReadyEventArgs(ready));
        }

        internal void OnError(OrderItem sender, string errorMessage)
        {
            Error?.Invoke(sender, new ErrorEventArgs(errorMessage));
        }
    }
}
