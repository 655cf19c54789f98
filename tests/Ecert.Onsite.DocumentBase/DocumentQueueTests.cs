/*
 * Drives the queue returned by DocumentQueue.Queue() with transfer delegates and checks what it
 * does to documents and orders. The first test blocks the worker inside one delegate until a gate
 * event is set, so two more documents are both queued before the worker takes its next item. It
 * then expects the higher priority to run first, the document's StatusChanged and ReadyChanged
 * events to fire, and the finished document to be kept in DocumentHistories by Id. The second test
 * throws from one delegate and expects the error to reach the document, its order and their events
 * while the next document still runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Xunit;

namespace Tests.DocumentBaseTests
{
    public class DocumentQueueTests
    {
        /// <summary>
        /// Gives each document a fresh Id and links it to the order through OrderId. It also adds
        /// the document to order.Documents, so the order's list holds the same object that gets
        /// queued.
        /// </summary>
        static Document Doc(OrderItem order, string name)
        {
            var document = new Document { Id = Guid.NewGuid(), OrderId = order.ID, Name = name };
            order.Documents.Add(document);
            return document;
        }

        [Fact]
        public void RunsWaitingDocumentsByPriorityAndRaisesTheirStatus()
        {
            var queue = DocumentQueue.Queue();
            var order = new OrderItem(true, Guid.NewGuid()) { Type = WorkerType.FileTransfer };
            var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            // Holds the worker so both of the next documents are waiting when it turns to them.
            queue.Enqueue(order, Doc(order, "running"), QueuePriority.DEFAULT, (o, d) => { started.Set(); gate.Wait(); });
            // Waits until the worker is inside the blocking delegate. Only from then on are the
            // next two enqueues sure to be waiting together; the five-second timeout turns a hang
            // into a failure.
            Assert.True(started.Wait(5000));

            var ran = new List<string>();
            // Counts down once per transfer, so the wait at the end returns only after both low
            // and high have run.
            var done = new CountdownEvent(2);
            // The delegate sets Status and Ready itself. The event assertions below expect those
            // setters to raise StatusChanged and ReadyChanged.
            Action<OrderItem, Document> transfer = (o, d) => { ran.Add(d.Name); d.Status = Status.Complete; d.Ready = true; done.Signal(); };
            var low = Doc(order, "low");
            var high = Doc(order, "high");
            var statuses = new List<Status>();
            var ready = false;
            high.documentEvent.StatusChanged += (s, e) => { Assert.Same(high, s); statuses.Add(e.Status_); };
            high.documentEvent.ReadyChanged += (s, e) => ready = e.Ready;

            queue.Enqueue(order, low, QueuePriority.Queue512, transfer);
            // high is queued after low but with INTERMEDIATE priority. The expected run order,
            // high then low, shows that priority and not arrival picks the next item.
            queue.Enqueue(order, high, QueuePriority.INTERMEDIATE, transfer);
            gate.Set();

            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "high", "low" }, ran.ToArray());
            // The delegate only sets Complete, so Paused and Downloading must come from the queue
            // itself while the document waits and then starts.
            Assert.Equal(new[] { Status.Paused, Status.Downloading, Status.Complete }, statuses.ToArray());
            Assert.True(ready);
            Assert.Same(low, queue.DocumentHistories[low.Id]);
        }

        [Fact]
        public void FailedTransferMarksDocumentAndOrderAndTheQueueGoesOn()
        {
            var order = new OrderItem(true, Guid.NewGuid()) { Type = WorkerType.Upload };
            var failing = Doc(order, "failing");
            string documentError = null, orderError = null;
            failing.documentEvent.DocumentError += (s, e) => documentError = e.ErrorMessage;
            order.orderItemEvent.Error += (s, e) => orderError = e.ErrorMessage;
            var next = Doc(order, "next");
            var done = new ManualResetEventSlim();

            // The assertions below expect the queue to catch this exception and set the document
            // to Error with the exception's message. Both the document's DocumentError event and
            // the order's Error event are expected to fire.
            DocumentQueue.Queue().Enqueue(order, failing, QueuePriority.Normal, (o, d) => { throw new IOException("server gone"); });
            // This delegate runs only if the queue carries on after the failure; done.Set lets the
            // test wait for it.
            DocumentQueue.Queue().Enqueue(order, next, QueuePriority.Normal, (o, d) => { d.Status = Status.TemporaryNotSuccessfull; done.Set(); });

            Assert.True(done.Wait(5000));
            Assert.Equal(Status.Error, failing.Status);
            Assert.Equal("server gone", failing.Error.ErrorMessage);
            Assert.Equal("server gone", documentError);
            Assert.Equal("server gone", orderError);
            Assert.Equal(Status.TemporaryNotSuccessfull, next.Status);
        }
    }
}
