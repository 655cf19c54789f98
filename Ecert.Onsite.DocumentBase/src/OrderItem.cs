using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// An order with the documents of one transfer job. The task serializers save it as XML under
    /// "&lt;ID&gt;_&lt;Type&gt;.xml"; a job is done when Ready is set and Status says so.
    /// </summary>
    public class OrderItem
    {
        private Status status;
        private bool ready;

        [XmlIgnore]
        public OrderItemEvent orderItemEvent = new OrderItemEvent();

        public OrderItem()
        {
            this.Documents = new List<Document>();
        }

        public OrderItem(Guid id)
            : this()
        {
            this.ID = id;
        }

        /// <summary>
        /// A new job starts in Status New.
        /// </summary>
        public OrderItem(bool isNew, Guid id)
            : this(id)
        {
            if (isNew)
            {
                this.status = Status.New;
            }
        }

        public Guid ID { get; set; }

        public string OrderNo { get; set; }

        public string No1 { get; set; }

        public string CustomerName { get; set; }

        public string Address { get; set; }

        public string Language { get; set; }

        public Guid FK_KontrollorPerson { get; set; }

        public WorkerType Type { get; set; }

        public List<Document> Documents { get; set; }

        /// <summary>
        /// Set before a chunk is written locally; EndSynchronizing after it, so a saved job shows
        /// whether its last chunk was finished.
        /// </summary>
        public bool StartSynchronizing { get; set; }

        public bool EndSynchronizing { get; set; }

        /// <summary>
        /// Lookup tables of the order (STOnsiteDocumentStatus, STOnsiteQueuePriority) for showing
        /// status and priority in the user's language; not saved.
        /// </summary>
        [XmlIgnore]
        public DataTable LocalizedStatusDataTable { get; set; }

        [XmlIgnore]
        public DataTable LocalizedPriorityDataTable { get; set; }

        public Status Status
        {
            get { return this.status; }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.orderItemEvent?.OnStatusChanged(this, value);
                }
            }
        }

        public bool Ready
        {
            get { return this.ready; }
            set
            {
                if (this.ready != value)
                {
                    this.ready = value;
                    this.orderItemEvent?.OnReadyChanged(this, value);
                }
            }
        }

        internal void OnError(string errorMessage)
        {
            this.orderItemEvent?.OnError(this, errorMessage);
        }
    }
}
