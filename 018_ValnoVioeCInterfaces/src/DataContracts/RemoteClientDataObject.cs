using System;
using System.Runtime.Serialization;

namespace ValnoVio.eCInterfaces.DataContracts
{
    #region RemoteClientDataObject
    /// <summary>
    /// Remote client data
    /// </summary>
    [Serializable]
    [DataContract(Name = "RemoteClientDataObject")]
    public class RemoteClientDataObject
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public RemoteClientDataObject()
        {
        }

        /// <summary>
        /// Gets or sets the primary key of the client data.
        /// </summary>
        [DataMember]
        public Guid PK_WSClientData { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the foreign key of the client.
        /// </summary>
        [DataMember]
        public Nullable<int> FK_Client { get; set; }

        public override string ToString()
        {
            // Returns only the type name; the data fields are not included.
            return base.ToString();
        }
    }
    #endregion
}
