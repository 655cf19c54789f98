/*
 * Moves an inspection order through the uploading, uploaded and downloaded states. Each step
 * updates the matching entry in InspectionOrderStorage and the order's own data, then saves the
 * order. All three methods take the same lock, so status changes do not interleave. Exceptions are
 * caught and shown in a message box instead of reaching the caller.
 */
using Ecert.Onsite.Core.Data.Classes;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.Classes
{
    public static class StatusUpdater
    {
        /// <summary>
        /// Shared by Upload, Uploading and Download. Because it is static, it serializes calls
        /// across all orders.
        /// </summary>
        private static object lockObject = new object();

        public static void Upload(Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Action refresh)
        {
            lock (lockObject)
            {
                try
                {
                    // The storage entry is looked up by the order's collective order ID. When
                    // there is none, only the order data is updated.
                    var item = InspectionOrderStorage.Instance.Items.Where(it => it.ID == order.IDKonzertSammelauftrag).FirstOrDefault();
                    if (item != null)
                    {
                        item.Status = StorageItemStatus.Uploaded;
                    }

                    // Select never returns null; an empty result leaves the header flag untouched.
                    var headerRows = order.m_DataStorage.Data.Tables["HeaderData"].Select(" PK_KonzertSammelauftrag = '" + order.IDKonzertSammelauftrag + "'");
                    if (headerRows != null && headerRows.Length > 0)
                    {
                        headerRows[0]["HasUploaded"] = true;
                    }

                    // If anything above throws, MarkUploaded, Save and the refresh callback are
                    // skipped, and only the message is shown.
                    order.MarkUploaded();
                    order.Save();

                    if (refresh != null)
                    {
                        refresh();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("StatusUpdater.Upload " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Unlike Upload, this method takes no refresh callback and does not touch the HasUploaded
        /// flag.
        /// </summary>
        public static void Uploading(Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {
            lock (lockObject)
            {
                try
                {
                    var item = InspectionOrderStorage.Instance.Items.Where(it => it.ID == order.IDKonzertSammelauftrag).FirstOrDefault();
                    if (item != null)
                    {
                        item.Status = StorageItemStatus.Uploading;
                    }

                    var headerRows = order.m_DataStorage.Data.Tables["HeaderData"].Select(" PK_KonzertSammelauftrag = '" + order.IDKonzertSammelauftrag + "'");

                    order.MarkUploading();
                    order.Save();
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show("StatusUpdater.Upload " + ex.Message);
                }
            }
        }

        /// <summary>
        /// A download does not undo an upload. When the header row has HasUploaded true, neither
        /// the storage status nor the order changes, though refresh still runs. Example:
        /// HasUploaded false gives status Normal, then MarkDownloaded and Save; true leaves both as
        /// they were.
        /// </summary>
        public static void Download(Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Action refresh)
        {
            lock (lockObject)
            {
                try
                {
                    var headerRows = order.m_DataStorage.Data.Tables["HeaderData"].Select(" PK_KonzertSammelauftrag = '" + order.IDKonzertSammelauftrag + "'");

                    var item = InspectionOrderStorage.Instance.Items.Where(it => it.ID == order.IDKonzertSammelauftrag).FirstOrDefault();

                    // A missing header row counts as not uploaded.
                    if (item != null && (headerRows.Length == 0 || !Convert.ToBoolean(headerRows[0]["HasUploaded"])))
                    {
                        item.Status = StorageItemStatus.Normal;
                    }

                    if (headerRows.Length == 0 || !Convert.ToBoolean(headerRows[0]["HasUploaded"]))
                    {
                        if (headerRows != null && headerRows.Length > 0)
                        {
                            headerRows[0]["HasUploaded"] = false;
                        }

                        order.MarkDownloaded();
                        order.Save();
                    }

                    if (refresh != null)
                    {
                        refresh();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("StatusUpdater.Download " + ex.Message);
                }
            }
        }
    }
}
