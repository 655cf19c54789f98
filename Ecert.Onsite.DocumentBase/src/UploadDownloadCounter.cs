/*
 * Keeps per-order counts of running uploads and downloads in two dictionaries behind one lock, so
 * any thread can add, remove and query them. An order has an entry only while its count is at
 * least one, so HasUpload can test key presence and the totals just sum the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Counts the uploads and downloads running per order, so the host can warn before closing and
    /// the overview can tell an order that is still uploading. Each Add is matched by one Remove;
    /// a Remove without an Add does nothing.
    /// </summary>
    public static class UploadDownloadCounter
    {
        /// <summary>
        /// One lock covers both dictionaries, so a total is never read in the middle of an update
        /// to either.
        /// </summary>
        private static readonly object lockObject = new object();
        private static readonly Dictionary<Guid, int> uploads = new Dictionary<Guid, int>();
        private static readonly Dictionary<Guid, int> downloads = new Dictionary<Guid, int>();

        public static int UploadCounter
        {
            // Sums over all orders: two uploads for one order and one for another give 3.
            get { lock (lockObject) { return uploads.Values.Sum(); } }
        }

        public static int DownloadCounter
        {
            get { lock (lockObject) { return downloads.Values.Sum(); } }
        }

        public static void AddUpload(Guid orderId)
        {
            Add(uploads, orderId);
        }

        public static void RemoveUpload(Guid orderId)
        {
            Remove(uploads, orderId);
        }

        public static void AddDownload(Guid orderId)
        {
            Add(downloads, orderId);
        }

        public static void RemoveDownload(Guid orderId)
        {
            Remove(downloads, orderId);
        }

        public static bool HasUpload(Guid orderId)
        {
            lock (lockObject)
            {
                return uploads.ContainsKey(orderId);
            }
        }

        private static void Add(Dictionary<Guid, int> counter, Guid orderId)
        {
            lock (lockObject)
            {
                int count;
                // A missing key leaves count at 0, so the first Add stores 1.
                counter.TryGetValue(orderId, out count);
                counter[orderId] = count + 1;
            }
        }

        private static void Remove(Dictionary<Guid, int> counter, Guid orderId)
        {
            lock (lockObject)
            {
                int count;
                if (counter.TryGetValue(orderId, out count))
                {
                    // At a count of 1 the key is removed rather than set to 0, so an order with
                    // nothing running has no entry: 2 becomes 1, then the entry goes.
                    if (count > 1)
                    {
                        counter[orderId] = count - 1;
                    }
                    else
                    {
                        counter.Remove(orderId);
                    }
                }
            }
        }
    }
}
