/*
 * Checks that DocumentTaskSerializerBase reads back an order task file written with XmlSerializer
 * into the profile's general path. The file is named after the order ID with an "_Upload.xml"
 * suffix. TryDeserialize is expected to find it only when asked for WorkerType.Upload, although
 * the saved order's Type was UploadWorker. The read order comes back with status New, while its
 * single document keeps its identifier, hash, transfer position, status and access mode. Delete is
 * expected to remove the task, so a second read fails.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Xunit;

namespace Tests.DocumentBaseTests
{
    public class DocumentTaskSerializerBaseTests
    {
        [Fact]
        public void SavedTaskIsReadBackUnderItsWorkerTypeAndDeletedWhenDone()
        {
            // A fresh GUID in the profile name keeps this run's folders apart from any other
            // profile; both are deleted in finally.
            string profile = "Test" + Guid.NewGuid().ToString("N");
            var order = new OrderItem(true, Guid.NewGuid()) { Type = WorkerType.UploadWorker, CustomerName = "Muster AG", FK_KontrollorPerson = Guid.NewGuid() };
            var document = new Document { Id = Guid.NewGuid(), OrderId = order.ID, Name = "Plan.pdf", Length = 150000, HashCode = new byte[] { 1, 2, 3 }, TransferPositionInDocument = 65536, Status = Status.Uploading, AccessMode = AccessMode.SignEdit, Priority = QueuePriority.Normal };
            order.Documents.Add(document);
            // The serializer built for the same profile reads from this folder, so the file is
            // written here before the serializer is created.
            string generalPath = new LocalPathBuilderBase(profile).BuildGeneralPath();
            try
            {
                // The task file as the task serializer of Ecert.Onsite.Document writes it.
                using (var writer = new StreamWriter(generalPath + "\\" + order.ID + "_Upload.xml"))
                {
                    new XmlSerializer(typeof(OrderItem)).Serialize(writer, order);
                }

                var serializer = new DocumentTaskSerializerBase(profile);
                OrderItem read;
                // Asking for Download first shows that the worker type selects which file is
                // looked for.
                Assert.False(serializer.TryDeserialize(order.ID, out read, WorkerType.Download));
                Assert.True(serializer.TryDeserialize(order.ID, out read, WorkerType.Upload));

                // Read back as Upload although the order was saved with UploadWorker.
                Assert.Equal(WorkerType.Upload, read.Type);
                Assert.Equal(Status.New, read.Status);
                Assert.Equal(order.FK_KontrollorPerson, read.FK_KontrollorPerson);
                var readDocument = Assert.Single(read.Documents);
                Assert.Equal(document.Identifier, readDocument.Identifier);
                Assert.Equal(new byte[] { 1, 2, 3 }, readDocument.HashCode);
                Assert.Equal(65536, readDocument.TransferPositionInDocument);
                Assert.Equal(Status.Uploading, readDocument.Status);
                Assert.Equal(AccessMode.SignEdit, readDocument.AccessMode);

                serializer.Delete(read);
                Assert.False(serializer.TryDeserialize(order.ID, out read, WorkerType.Upload));
            }
            finally
            {
                Directory.Delete(generalPath, true);
                // The profile also has a folder under local application data, which is removed
                // too, so no profile is left behind.
                Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Example Vendor\Ecert.Onsite\Profiles." + profile, true);
            }
        }
    }
}
