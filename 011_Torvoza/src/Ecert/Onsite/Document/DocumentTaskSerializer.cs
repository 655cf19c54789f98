/*
 * Stores OrderItem objects as XML files in a general folder, one file per item ID and worker type,
 * and reads, deletes and clears them away. Each method runs its file work under the shared
 * DocumentTaskSerializerLocking.LockingObject, so saves, reads and deletes made through this class
 * do not overlap. Serialize also skips writing while
 * DocumentTaskSerializerLocking.UploadDownloadLocked is set. Reads and writes first test the file
 * with IsFileLocked, which tries an exclusive open. Serialize and Deserialize show errors in
 * message boxes and do not throw, while DeleteComplete can throw.
 */
using Ecert.Onsite.DocumentBase;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Ecert.Onsite.Document
{
    public class DocumentTaskSerializer
    {
        private LocalPathBuilder localPathBuilder = new LocalPathBuilder();
        
        private readonly String xml = ".xml";
        private readonly String directory = "\\";
        private static Object lockObject = new Object();

        public void Serialize(OrderItem orderItem)
        {
            String generalPath = localPathBuilder.BuildGeneralPath();

            // While the upload/download flag is set, the method returns without writing and
            // without a message, so the caller cannot tell the item was not saved.
            if (!DocumentTaskSerializerLocking.UploadDownloadLocked)
            {
                lock (DocumentTaskSerializerLocking.LockingObject)
                {
                    try
                    {
                        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OrderItem));
                        // The name is the general path, a backslash, the item's ID, an underscore,
                        // the WorkerType member name and .xml. For a type named Upload this gives
                        // <general>\<id>_Upload.xml, which is the name the Guid overload of
                        // Deserialize and Delete rebuild.
                        String fileName = String.Concat(generalPath, directory, orderItem.ID, "_", Enum.GetName(typeof(WorkerType), orderItem.Type), xml);

                        bool success = false;
                        Exception lastError = null;

                        // There are up to five attempts, with a 250 ms sleep after each one where
                        // the file was locked or the write threw. A file held elsewhere therefore
                        // gets about 1.25 seconds to be released while the lock is held.
                        for (int attempt = 0; attempt < 5; attempt++)
                        {
                            try
                            {
                                FileInfo file = new FileInfo(fileName);
                                // IsFileLocked returns false for a file that does not exist yet,
                                // so the first save of an item goes straight to the write.
                                if (!IsFileLocked(file))
                                {
                                    // This StreamWriter constructor creates the file or truncates
                                    // an existing one, so each save replaces the earlier content.
                                    using (TextWriter writer = new StreamWriter(fileName))
                                    {
                                        xmlSerializer.Serialize(writer, orderItem);
                                        success = true;
                                        writer.Flush();
                                        writer.Close();

                                        break;
                                    }
                                }

                                Thread.Sleep(250);
                            }
                            catch (Exception ex)
                            {
                                lastError = ex;
                                Thread.Sleep(250);
                            }
                        }

                        if (!success)
                        {
                            // Hands the last captured exception to the outer catch, which turns it
                            // into a message box.
                            throw lastError;
                        }
                    } 
                    catch (Exception ex)
                    {
                        MessageBox.Show("DocumentTaskSerializer.Serialize " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads an item from a file name relative to the general folder. It returns null when the
        /// file is missing, is held open elsewhere, or fails to parse, and the parse case also
        /// shows a message box, so callers must check for null.
        /// </summary>
        public OrderItem Deserialize(String fileName)
        {
            String generalPath = localPathBuilder.BuildGeneralPath();

            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                string fullFilePath = generalPath + directory + fileName;
                FileInfo fileInfo = new FileInfo(fullFilePath);
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OrderItem));

                    if (fileInfo.Exists && !IsFileLocked(fileInfo))
                    {
                        using (StreamReader reader = new StreamReader(fullFilePath))
                        {
                            return (OrderItem)xmlSerializer.Deserialize(reader);
                        }
                    }
                }
                catch (XmlException)
                {
                    MessageBox.Show("There was an error in an Upload/Download File");
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("There was an error in an Upload/Download File");
                }
                catch (Exception exception)
                {
                    MessageBox.Show("DocumentTaskSerializer.Deserialize " + exception.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// Builds the file name the same way Serialize does, so it reads back what Serialize wrote
        /// for this ID and worker type.
        /// </summary>
        public OrderItem Deserialize(Guid orderId, WorkerType workerType)
        {
            String generalPath = localPathBuilder.BuildGeneralPath();

            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                string fullFilePath = generalPath + directory + orderId.ToString() + "_" + Enum.GetName(typeof(WorkerType), workerType) + xml;
                FileInfo fileInfo = new FileInfo(fullFilePath);
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OrderItem));

                    if (fileInfo.Exists && !IsFileLocked(fileInfo))
                    {
                        using (StreamReader reader = new StreamReader(fullFilePath))
                        {
                            return (OrderItem)xmlSerializer.Deserialize(reader);
                        }
                    }
                }
                catch (XmlException)
                {
                    MessageBox.Show("There was an error in an Upload/Download File");
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("There was an error in an Upload/Download File");
                }
                catch (Exception exception)
                {
                    MessageBox.Show("DocumentTaskSerializer.Deserialize " + exception.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// Probes the file by opening it with exclusive read/write access, and any failure,
        /// including missing permissions, counts as locked. The finally block closes the probe
        /// stream, so a false result leaves the file free, but another process can still open it
        /// before the caller does.
        /// </summary>
        bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                if (file.Exists)
                {
                    stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        /// <summary>
        /// If the file is missing, nothing happens. Any exception is caught and discarded, so a
        /// failed delete is silent.
        /// </summary>
        public void Delete(OrderItem orderItem)
        {
            // This path comes from BuildGeneralPath, as in Serialize.
            String localPath = localPathBuilder.BuildGeneralPath();
            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                try
                {
                    FileInfo info = new FileInfo(localPath + directory + orderItem.ID.ToString() + "_" + Enum.GetName(typeof(WorkerType), orderItem.Type) + xml);
                    if (info.Exists)
                    {
                        info.Delete();
                    }
                }
                catch (Exception ex)
                {
                    String s = ex.Message;
                }
            }
        }

        /// <summary>
        /// Removes both XML task files for the order and then the whole per-order folder built by
        /// BuildLocalPath.
        /// </summary>
        public void DeleteComplete(Guid orderId)
        {
            String localPath = localPathBuilder.BuildLocalPath(orderId);
            String generalPath = localPathBuilder.BuildGeneralPath();

            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                // These two deletions are outside any try, so a failure here propagates before the
                // folder is touched.
                FileInfo info = new FileInfo(generalPath + directory + orderId.ToString() + "_Download" + xml);
                if (info.Exists)
                {
                    info.Delete();
                }

                info = new FileInfo(generalPath + directory + orderId.ToString() + "_Upload" + xml);
                if (info.Exists)
                {
                    info.Delete();
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(localPath);
                if (directoryInfo.Exists)
                {
                    try
                    {
                        // Resets attributes such as read-only on the folder's top-level files so
                        // the recursive delete can remove them. Files in subfolders keep their
                        // attributes.
                        foreach (FileInfo file in directoryInfo.GetFiles())
                        {
                            File.SetAttributes(file.FullName, FileAttributes.Normal);
                        }

                        directoryInfo.Delete(true);
                    }
                    catch
                    {
                        // Any failure in this block, whatever its cause, reaches the caller as
                        // this generic exception, and the original error is not attached.
                        throw new Exception("Could not delete files. No permissions.");
                    }
                }
            }
        }
    }
}
