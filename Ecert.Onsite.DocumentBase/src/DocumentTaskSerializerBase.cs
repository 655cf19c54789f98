using System;
using System.IO;
using System.Xml.Serialization;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Reads and removes the saved transfer jobs of a profile: one XML file per order item and
    /// worker type, "&lt;ID&gt;_&lt;WorkerType&gt;.xml" in the profile's Documents folder, as the
    /// task serializer writes them.
    /// </summary>
    public class DocumentTaskSerializerBase
    {
        private readonly string xml = ".xml";
        private readonly string directory = "\\";
        private readonly LocalPathBuilderBase localPathBuilder;

        public DocumentTaskSerializerBase(string profileName)
        {
            this.localPathBuilder = new LocalPathBuilderBase(profileName);
        }

        private string BuildFileName(Guid orderId, WorkerType workerType)
        {
            return this.localPathBuilder.BuildGeneralPath() + this.directory + orderId.ToString() + "_" + Enum.GetName(typeof(WorkerType), workerType) + this.xml;
        }

        /// <summary>
        /// False when no job of that type is saved for the order, or when the file cannot be read
        /// (locked or not a saved order item); orderItem is then null.
        /// </summary>
        public bool TryDeserialize(Guid orderId, out OrderItem orderItem, WorkerType workerType)
        {
            orderItem = null;
            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                var fileInfo = new FileInfo(BuildFileName(orderId, workerType));
                if (!fileInfo.Exists)
                {
                    return false;
                }

                try
                {
                    using (var stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        orderItem = (OrderItem)new XmlSerializer(typeof(OrderItem)).Deserialize(stream);
                    }
                }
                catch (IOException)
                {
                    return false;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }

                return orderItem != null;
            }
        }

        /// <summary>
        /// Removes the saved job of this order item's worker type, once the job is done.
        /// </summary>
        public void Delete(OrderItem orderItem)
        {
            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                var fileInfo = new FileInfo(BuildFileName(orderItem.ID, orderItem.Type));
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }
            }
        }
    }
}
