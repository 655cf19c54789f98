/*
 * Event argument classes, each wrapping a single value that only its constructor sets and that
 * readers cannot change: a Status, a ready flag, an error message or a position in a document.
 */
using System;

namespace Ecert.Onsite.DocumentBase
{
    public class StatusEventArgs : EventArgs
    {
        public StatusEventArgs(Status status)
        {
            this.Status_ = status;
        }

        public Status Status_ { get; private set; }
    }

    public class StatusReadyEventArgs : EventArgs
    {
        public StatusReadyEventArgs(bool ready)
        {
            this.Ready = ready;
        }

        public bool Ready { get; private set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }

    public class TransferPositionInDocumentEventArgs : EventArgs
    {
        public TransferPositionInDocumentEventArgs(long transferPositionInDocument)
        {
            this.TransferPositionInDocument = transferPositionInDocument;
        }

        /// <summary>
        /// A long, so positions past Int32.MaxValue still fit.
        /// </summary>
        public long TransferPositionInDocument { get; private set; }
    }
}
