/*
 * Links a list of order documents to their live transfer objects and works out whether each file
 * is present locally. CoordinateDocuments first picks the order item to attach, preferring a
 * stored download task with the same order ID from the active profile. For each document it takes
 * the transfer object from the document queue's history or, failing that, from the order item's
 * own document list. It then subscribes to that object's status changes, attaches the document's
 * matching groups and calls CheckDocument. CheckDocument sets PhysicalAvailable and
 * PhysicalCoordinationStatus_ from the transfer state and from a check of the local file and its
 * hash.
 */
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using ValnoVio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class DocumentCoordinator
    {
        public void CoordinateDocuments(List<Document> documents, List<DocumentGruppe> documentGruppen, OrderItem orderItem)
        {

            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            OrderItem orderItemTask = null;
            try
            {
                if (runtimeService != null)
                {
                    try
                    {
                        DocumentTaskSerializerBase documentTaskSerializer = new DocumentTaskSerializerBase(runtimeService.ActiveProfile.Name);

                        // TryDeserialize looks for a saved download task under the order item's
                        // ID; when none is found, the order item passed in is used as it is.
                        if (!documentTaskSerializer.TryDeserialize(orderItem.ID, out orderItemTask, WorkerType.Download))
                        {
                            orderItemTask = orderItem;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is shown to the user and the loop below still runs with
                        // orderItemTask left null, so documents keep whatever OrderItem_ they
                        // already had; the same happens when no runtime service is registered.
                        MessageBox.Show("DocumentCoordinator.CoordinateDocuments " + ex.Message);
                    }
                }
            }
            catch
            {
                orderItemTask = orderItem;
            }

            foreach (Document document in documents)
            {
                if (orderItemTask != null)
                {
                    document.OrderItem_ = orderItemTask;
                }
                // A document found in the queue's history takes the queued object rather than the
                // one in the order item, so completion events from the running transfer reach this
                // document.
                if (DocumentQueue.Queue().DocumentHistories.ContainsKey(document.ID))
                {
                    Ecert.Onsite.DocumentBase.Document doc = DocumentQueue.Queue().DocumentHistories[document.ID];
                    document.Document_ = doc;
                    document.Document_.documentEvent.StatusChanged += (object obj, StatusEventArgs e) =>
                    {
                        // Only completion marks the file as locally present; a cancelled
                        // download keeps the state the document's own handler gives it.
                        if (e.Status_ == Status.Complete)
                        {
                            document.PhysicalAvailable = true;
                            document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.LocalExist;
                        }
                    };
                }
                else
                {
                    if (document.OrderItem_ != null)
                    {
                        // There is no break: if several entries share the ID the last one wins,
                        // and with no match Document_ keeps its previous value.
                        document.OrderItem_.Documents.ForEach(doc =>
                        {
                            if (doc.Id == document.ID)
                            {
                                document.Document_ = doc;
                            }
                        });
                    }

                    // Document_ is still null here when neither the queue nor the order item knows
                    // the ID; then no handler is attached and CheckDocument relies on the local
                    // file alone.
                    if (document.Document_ != null)
                    {
                        document.Document_.documentEvent.StatusChanged += (object obj, StatusEventArgs e) =>
                        {
                            if (e.Status_ == Status.Complete)
                            {
                                document.PhysicalAvailable = true;
                                document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.LocalExist;
                            }
                        };

                    }
                }

                // Gives every document a new list of the groups whose DocumentId equals its ID,
                // which is empty when none match.
                document.DocumentGruppe_ = documentGruppen.Where(docGruppe => docGruppe.DocumentId == document.ID).ToList();


                // Runs last so that the local path is built from the order item assigned above.
                CheckDocument(document);
            }

        }

        /// <summary>
        /// Does nothing when no runtime service is registered, leaving LocalPath and both status
        /// fields unchanged.
        /// </summary>
        public void CheckDocument(Document document)
        {

            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            LocalPathBuilderBase localPath;
            LocalDocumentInspector localDocInspector;
            if (runtimeService != null)
            {
                localPath = new LocalPathBuilderBase(runtimeService.ActiveProfile.Name);
                // The local path depends on the active profile name and the document's order item,
                // so it is rebuilt on every check.
                document.LocalPath = localPath.BuildLocalPath(document.OrderItem_);
                localDocInspector = new LocalDocumentInspector();
                if (document.Document_ != null)
                {
                    if (document.Document_.Status == Status.Downloading || document.Document_.Status == Status.Paused)
                    {
                        document.PhysicalAvailable = false;
                        document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.Downloading;
                    }
                }
                if (document.Document_ != null)
                {
                    // Returns before the local checks, so while uploading or waiting the status
                    // stays Uploading whatever the local file looks like.
                    if ((document.Document_.Status == Status.Uploading || document.Document_.Status == Status.Waiting))
                    {
                        document.PhysicalAvailable = false;
                        document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.Uploading;
                        return;
                    }
                }
                // Two checks give three outcomes: no file gives NotLocalExist, a file whose hash
                // does not match gives LocalExistsWrongHash, and only a file with a matching hash
                // counts as available.
                if (localDocInspector.CheckLocalExists(document))
                {
                    if (localDocInspector.CheckLocalExistsAndHash(document))
                    {
                        document.PhysicalAvailable = true;
                        document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.LocalExist;
                    }
                    else
                    {
                        document.PhysicalAvailable = false;
                        document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.LocalExistsWrongHash;
                    }
                }
                else
                {
                    document.PhysicalAvailable = false;
                    document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.NotLocalExist;
                }
            }
        }
    }
}
