/*
 * Keeps one shared registry of documents, held both in a dictionary and in a DataTable that
 * mirrors them row by row, and ties it to a single document manager window. CreateInstance must
 * run first: it builds the registry once and builds the window whenever no usable one exists, and
 * AddDocument later calls into that window. Each added document is subscribed to its ready,
 * status, transfer position and error events. Each handler first forwards the event to the window
 * if it is still open, then writes the new value into the document's row. Show brings the window
 * up as an MDI child on the UI thread.
 */
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    using Document = Ecert.Onsite.DocumentBase.Document;

    /// <summary>
    /// The constructor is private, so callers get an instance only through CreateInstance, and all
    /// of them share the same document list and table.
    /// </summary>
    public class DocumentManagerFormObject : IStatusUpdater, IDocumentManagerFormObject
    {
        /// <summary>
        /// Lazily created instance that every CreateInstance call returns.
        /// </summary>
        private static DocumentManagerFormObject documentManagerFormObject;
        private DataTableConverter dataTableConverter = new DataTableConverter();
        /// <summary>
        /// Keyed by BuildIdentifier, while table rows are found by Document.Identifier instead.
        /// </summary>
        public Dictionary<string, Document> documents = new Dictionary<string, Document>();
        /// <summary>
        /// Static, so a window rebuilt by CreateInstance or Show replaces the one that every
        /// handler forwards to.
        /// </summary>
        public static DocumentManager documentManager;
        public DataTable dataTable;

        /// <summary>
        /// The closing behaviour applies only when a new window is built here; an existing usable
        /// window keeps its own.
        /// </summary>
        public static DocumentManagerFormObject CreateInstance(ClosingBehaviour closingBehaviour = ClosingBehaviour.Standard)
        {
            if (documentManagerFormObject == null)
            {
                documentManagerFormObject = new DocumentManagerFormObject();
            }

            // A new window is built when none exists, it is hidden, or it has been closed, so
            // callers always get a form that can be shown while the shared document list stays
            // midetec.
            if (documentManager == null || !documentManager.Visible || documentManager.Isclosed)
            {
                documentManager = new DocumentManager(documentManagerFormObject, closingBehaviour);
            }
            return documentManagerFormObject;
        }

        private DocumentManagerFormObject()
        {
            // Builds the table schema from the Document type, names the table Documents and passes
            // Identifier, the column that the Rows.Find lookups below search by.
            dataTable = dataTableConverter.Convert(typeof(Document), "Documents", "Identifier");
        }

        /// <summary>
        /// Concatenates with no separator, so Id 12 and OrderId 345 give the key 12345.
        /// </summary>
        private string BuildIdentifier(Document document)
        {
            return document.Id.ToString() + document.OrderId.ToString();
        }

        public void AddDocument(Document document)
        {
            string docIdFromList = BuildIdentifier(document);

            // A new key stores the document, subscribes to its events and adds a row; a known key
            // replaces the stored document and then adds or updates its row.
            if (!documents.ContainsKey(docIdFromList))
            {
                documents.Add(docIdFromList, document);

                //listen to events
                document.documentEvent.ReadyChanged += document_ReadyChanged;
                document.documentEvent.StatusChanged += document_StatusChanged;
                document.documentEvent.TransferPositionInDocumentChanged += document_TransferPositionInDocumentChanged;
                document.documentEvent.DocumentError += document_DocumentError;

                //Add the document also to the datatable
                try
                {
                    // A NullReferenceException from the converter is swallowed, so the dictionary
                    // entry and subscriptions stay in place even without a row.
                    dataTableConverter.AddObjectToDataTable(dataTable, document);
                }
                catch (NullReferenceException)
                { }
            }
            else
            {
                Document oldDocument = documents[docIdFromList];
                string oldDocIdFromList = BuildIdentifier(oldDocument);

                // The old document was found by this same key, so removing and re-adding swaps the
                // stored object under it.
                documents.Remove(oldDocIdFromList);
                documents.Add(docIdFromList, document);

                // The filter is a DataTable expression, so single quotes are doubled: an
                // identifier a'b becomes 'a''b'. Appending an empty string turns a null identifier
                // into an empty one.
                DataRow[] rows = dataTable.Select(" Identifier = '" + (document.Identifier + "").Replace("'", "''") + "'");
                // If no row matches, for example after RemoveDocument, the row is added again
                // instead of updated.
                if (rows.Count() == 0)
                {
                    try
                    {
                        dataTableConverter.AddObjectToDataTable(dataTable, document);
                    }
                    catch (NullReferenceException)
                    { }
                }
                else
                {
                    try
                    {
                        dataTableConverter.UpdateObjectInDataTable(rows.First(), document);
                    }
                    catch (NullReferenceException)
                    { }
                }
                //listen to events again
                document.documentEvent.ReadyChanged += document_ReadyChanged;
                document.documentEvent.StatusChanged += document_StatusChanged;
                document.documentEvent.TransferPositionInDocumentChanged += document_TransferPositionInDocumentChanged;
                document.documentEvent.DocumentError += document_DocumentError;
            }
            // Relies on CreateInstance having set documentManager, and runs for new and replaced
            // documents alike.
            documentManager.SetTimer();
        }

        public void RemoveDocument(Document document)
        {
            // Only the table row is deleted; the dictionary entry stays, so a later AddDocument
            // with the same key takes the replace path and puts the row back.
            DataRow row = dataTable.Rows.Find(document.Identifier);
            if (row != null)
            {
                row.Delete();
            }
        }

        #region document events
        private void document_DocumentError(object sender, ErrorEventArgs e)
        {
            // The window gets the event only while it is open, but the table is updated either
            // way, so a window built later still sees current values.
            if (documentManager != null && !documentManager.Isclosed)
                documentManager.document_DocumentError(sender, e);
            var doc = (Document)sender;
            // Any exception while writing the row is swallowed so it does not reach the code
            // raising the document event.
            try
            {
                DataRow row = dataTable.Rows.Find(doc.Identifier);
                if (row != null)
                {
                    row["Error"] = e.ErrorMessage;
                }
            }
            catch (Exception)
            { }
        }

        private void document_TransferPositionInDocumentChanged(object sender, TransferPositionInDocumentEventArgs e)
        {
            if(documentManager != null && !documentManager.Isclosed)
                documentManager.document_TransferPositionInDocumentChanged(sender, e);

            var doc = (Document)sender;
            try
            {
                DataRow row = dataTable.Rows.Find(doc.Identifier);
                if (row != null)
                {
                    row["TransferPositionInDocument"] = e.TransferPositionInDocument;
                    // Priority is refreshed along with the position and is read from the document,
                    // not from the event.
                    row["Priority"] = doc.Priority;
                }
            }
            catch (Exception)
            { }
        }

        private void document_StatusChanged(object sender, StatusEventArgs e)
        {
            if (documentManager != null && !documentManager.Isclosed)
                documentManager.document_StatusChanged(sender, e);

            var doc = (Document)sender;
            try
            {
                DataRow row = dataTable.Rows.Find(doc.Identifier);
                if (row != null)
                {
                    // Stores the enum member name as text, while StatusValue below holds the
                    // document's own value.
                    row["Status"] = Enum.GetName(typeof(Ecert.Onsite.DocumentBase.Status), e.Status_);
                }
                if (row != null)
                {
                    row["StatusValue"] = doc.StatusValue;
                }
            }
            catch (Exception)
            { }
        }

        private void document_ReadyChanged(object sender, Ecert.Onsite.DocumentBase.StatusReadyEventArgs e)
        {
            if (documentManager != null && !documentManager.Isclosed)
                documentManager.document_ReadyChanged(sender, e);

            var doc = (Document)sender;
            try
            {
                DataRow row = dataTable.Rows.Find(doc.Identifier);
                if (row != null)
                {
                    row["Ready"] = e.Ready;
                }
            }
            catch (Exception)
            { }
        }
        #endregion

        public void Show()
        {
            if (documentManager != null)
            {
                if (documentManager.InvokeRequired)
                {
                    // From another thread only a plain Show is marshalled; the disposed check and
                    // MDI display run only on the form's own thread.
                    documentManager.Invoke(new Action(() => documentManager.Show()));

                }
                else
                {
                    if (documentManager.IsDisposed)
                    {
                        // A disposed window is rebuilt with ClosingTimer behaviour, unlike the
                        // Standard default in CreateInstance.
                        documentManager = new DocumentManager(this, ClosingBehaviour.ClosingTimer);
                    }
                    // The runtime service found through ServiceManager hosts the window as an MDI
                    // child.
                    ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(documentManager);
                }
            }
        }

        public void UpdateStatus(Document document)
        {
            // Status changes reach the table through the document event handlers instead; calling
            // this always throws.
            throw new NotSupportedException();
        }
    }
}
