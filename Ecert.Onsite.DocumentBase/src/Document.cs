using System;
using System.Xml.Serialization;
using Ecert.Onsite.DocumentBase.PriorityQueue;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// One document of a transfer job. It is saved with its order item in the task file, shown
    /// row by row in the document manager (one column per public property) and raises its
    /// changes through documentEvent.
    /// </summary>
    public class Document
    {
        private Status status;
        private bool ready;
        private long transferPositionInDocument;
        private Error error;

        /// <summary>
        /// A public field, so it is neither saved nor turned into a grid column.
        /// </summary>
        [XmlIgnore]
        public DocumentEvent documentEvent = new DocumentEvent();

        public Guid Id { get; set; }

        public Guid OrderId { get; set; }

        /// <summary>
        /// Key of the document manager's table: Id and OrderId as text, one after the other.
        /// </summary>
        public string Identifier
        {
            get { return this.Id.ToString() + this.OrderId.ToString(); }
        }

        public string Name { get; set; }

        public long Length { get; set; }

        public byte[] HashCode { get; set; }

        public string ContentType { get; set; }

        public bool NoCheckin { get; set; }

        public AccessMode AccessMode { get; set; }

        public int SystemFileArt { get; set; }

        public bool IsOperatorSummary { get; set; }

        public string No1 { get; set; }

        public string OrderNumber { get; set; }

        public Guid FK_DocumentHistory { get; set; }

        /// <summary>
        /// Folder of the local copy; the file name is built from Name and Id.
        /// </summary>
        public string LocalPath { get; set; }

        public QueuePriority Priority { get; set; } = QueuePriority.DEFAULT;

        public Status Status
        {
            get { return this.status; }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.documentEvent?.OnStatusChanged(this, value);
                }
            }
        }

        public int StatusValue
        {
            get { return (int)this.status; }
        }

        public bool Ready
        {
            get { return this.ready; }
            set
            {
                if (this.ready != value)
                {
                    this.ready = value;
                    this.documentEvent?.OnReadyChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Bytes already transferred; a resumed transfer starts here.
        /// </summary>
        public long TransferPositionInDocument
        {
            get { return this.transferPositionInDocument; }
            set
            {
                if (this.transferPositionInDocument != value)
                {
                    this.transferPositionInDocument = value;
                    this.documentEvent?.OnTransferPositionInDocumentChanged(this, value);
                }
            }
        }

        public Error Error
        {
            get { return this.error; }
            set
            {
                this.error = value;
                if (value != null)
                {
                    this.documentEvent?.OnDocumentError(this, value.ErrorMessage);
                }
            }
        }
    }
}
