/*
 * Collects the local files of an inspection order that must be sent, and adds an upload entry for
 * each one to the given OrderItem's Documents. Newly added documents and operator summaries are
 * handled first, then changed existing documents. Each pass may save the inspection order and
 * returns the documents whose local file could not be opened. Depending on the
 * Onsite.CopyModifiedFiles setting, a changed existing document is either updated in place or
 * copied under a new GUID, with CopyData building a new document row and its group rows.
 * CreateDocument turns either kind into the upload entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.Classes
{
    using Document = Ecert.Onsite.Core.Data.Classes.Document;
    public class DocumentUploadPreparer
    {
        /// <summary>
        /// Returns true with an empty list when every selected file could be opened, and otherwise
        /// false with the documents that could not. The added pass runs before the update pass, so
        /// a copy created by the update pass is marked Added but is not picked up again in the same
        /// call.
        /// </summary>
        public Tuple<bool, List<Ecert.Onsite.Core.Data.Classes.Document>> PrepareDocuments(InspectionOrderStorageItem item, Ecert.Onsite.DocumentBase.OrderItem order, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            List<Ecert.Onsite.Core.Data.Classes.Document> missingLocalDocuments = new List<Ecert.Onsite.Core.Data.Classes.Document>();

            List<Ecert.Onsite.Core.Data.Classes.Document> addedDocs = PrepareAddedDocuments(item, order, inspectionOrder);
            List<Ecert.Onsite.Core.Data.Classes.Document> docs = PrepareUpdateDocuments(item, order, inspectionOrder);
            // Union drops entries that are equal under Document's default equality, so a document
            // reported by both passes is listed once.
            missingLocalDocuments = addedDocs.Union(docs).ToList();

            bool result = true;

            if (missingLocalDocuments.Count > 0)
            {
                result = false;
            }

            return new Tuple<bool, List<Ecert.Onsite.Core.Data.Classes.Document>>(result, missingLocalDocuments);
        }

        private List<Ecert.Onsite.Core.Data.Classes.Document> PrepareUpdateDocuments(InspectionOrderStorageItem item, Ecert.Onsite.DocumentBase.OrderItem order, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            List<Ecert.Onsite.Core.Data.Classes.Document> missingLocalDocuments = new List<Ecert.Onsite.Core.Data.Classes.Document>(); ;

            // The candidates are documents that are checked in, not read-only, already existing
            // (neither Added nor operator summaries), and whose physical coordination status is
            // Waiting or InProcessing.
            List<Ecert.Onsite.Core.Data.Classes.Document> docs = inspectionOrder.Documents.Where(doc => !doc.NoCheckin && doc.AccessMode != Ecert.Onsite.DocumentBase.AccessMode.Readonly && !doc.Added && !doc.IsOperatorSummary && (doc.PhysicalCoordinationStatus_ == Core.Data.Classes.PhysicalCoordinationStatus.Waiting || doc.PhysicalCoordinationStatus_ == Core.Data.Classes.PhysicalCoordinationStatus.InProcessing)).ToList();

            // True is the fallback value passed to GetSetting. True keeps the original row and
            // uploads a new copy; false overwrites the original's metadata.
            bool copyModifiedFile = Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting<bool>("Onsite.CopyModifiedFiles", true);
            bool hasInspectorionOrderChange = false;
            foreach (Ecert.Onsite.Core.Data.Classes.Document document in docs)
            {
                LocalDocumentInspector documentInspector = new LocalDocumentInspector();

                // A file that cannot be opened is reported as missing. A file that opens but is
                // unchanged is left out of the upload without being reported.
                if (documentInspector.TryOpen(document))
                {
                    // Because && short-circuits, the length check runs only when CheckChange
                    // reports a change. CheckChange may also fill in document.LocalPath, which
                    // every inspector call below passes on.
                    if (CheckChange(document) && CheckLength(document))
                    {
                        if (copyModifiedFile)
                        {
                            var newId = Guid.NewGuid();

                            // The copy uses the same path and name, with newId in place of the old
                            // ID. If copying fails, the document is neither uploaded nor reported
                            // missing.
                            if (documentInspector.CopyDocument(document.LocalPath, document.Name, document.ID.ToString(), newId))
                            {
                                // Length, hash and change date are read from the copy, not the
                                // original, so the new row describes the file that is actually
                                // uploaded.
                                long newDocumentLength = documentInspector.GetDocumentLength(document.LocalPath, document.Name, newId.ToString());
                                byte[] newDocumentHashCode = documentInspector.GenerateHashCode(document.LocalPath, document.Name, newId.ToString());
                                DateTime newDocumentChangeDate = documentInspector.GetDocumentChangeDate(document.LocalPath, document.Name, newId.ToString());
                                //Neu erstellte/kopierte Datei als Update-Datei vormerken

                                var oldId = document.ID;

                                // The original row is kept. CopyData adds a separate row under
                                // newId whose ParentId points back to oldId.
                                CopyData(inspectionOrder, document, newId, newDocumentLength, newDocumentHashCode, newDocumentChangeDate, oldId);

                                // The upload entry carries newId instead of the original's ID.
                                var doc = CreateDocument(document, item, newDocumentHashCode, newDocumentLength, newId);
                                order.Documents.Add(doc);

                                hasInspectorionOrderChange = true;
                            }
                        }
                        else
                        {
                            var oldId = document.ID;
                            var newhDocumentLength = documentInspector.GetDocumentLength(document.LocalPath, document.Name, oldId.ToString());
                            var newDocumentHashCode = documentInspector.GenerateHashCode(document.LocalPath, document.Name, oldId.ToString());
                            var newDocumentChangeDate = documentInspector.GetDocumentChangeDate(document.LocalPath, document.Name, oldId.ToString());

                            // A fresh FK_DocumentHistory is set before CreateDocument copies it
                            // into the upload entry, so each in-place upload gets its own history
                            // key.
                            document.FK_DocumentHistory = Guid.NewGuid();

                            document.Length = newhDocumentLength;
                            // This is integer division: a 2047-byte file gives KB 1, and anything
                            // under 1024 bytes gives 0.
                            document.KB = newhDocumentLength / 1024;
                            document.HashCode = newDocumentHashCode;
                            document.Aenderungsdatum = newDocumentChangeDate;

                            var doc = CreateDocument(document, item, newDocumentHashCode, newhDocumentLength);
                            order.Documents.Add(doc);

                            hasInspectorionOrderChange = true;
                        }
                    }
                }
                else
                {
                    missingLocalDocuments.Add(document);
                }
            }

            // EndTrackChanges and Save run once after the loop, and only if at least one document
            // was copied or updated in place.
            if (hasInspectorionOrderChange)
            {
                inspectionOrder.EndTrackChanges();
                inspectionOrder.Save();
            }

            return missingLocalDocuments;
        }

        /// <summary>
        /// Creates the row for a copied document under newId and copies the original's metadata
        /// into it. It then gives the copy group rows: one for the original's object, one for its
        /// person when that differs, one for each other object the original was grouped with, and
        /// finally ones for the collective order and the order's person when these are missing.
        /// Each group starts with Link false and Source 0, then takes Link and Source from the
        /// original's group row for the same object wherever those values are non-null.
        /// </summary>
        private void CopyData(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Document document, Guid newId, long length, byte[] hashCode, DateTime changeDate, Guid oldId)
        {
            var documentGroupId = Guid.NewGuid();
            var doc = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.Document>(inspectionOrder.m_DataStorage.Dt_Documents, "PK_Document", newId);
            doc.ID = newId;
            doc.Name = document.Name;
            doc.Length = length;
            doc.KB = length / 1024;
            var cypher = new ValnoVio.CypherLib.Cypher();
            // EncryptedPK holds the encrypted string form of newId.
            doc.EncryptedPK = cypher.Encrypt(newId.ToString());
            doc.HashCode = hashCode;
            doc.Aenderungsdatum = changeDate;

            doc.LfdNr = document.LfdNr;
            // ObjektKey
            Guid objektKey;
            // If the original's ObjektId parses as a GUID, it is reused. Otherwise the collective
            // order key from the first header row is used, which requires that row to exist. If
            // that key does not parse either, ObjektId is left as AddObjectToRows set it.
            if (Guid.TryParse(document.ObjektId.ToString(), out objektKey))
            {
                doc.ObjektId = objektKey;
            }
            else // SammelauftragsKey
            {
                if (Guid.TryParse(inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_KonZertSammelauftrag"].ToString(), out objektKey))
                {
                    doc.ObjektId = objektKey;
                }
            }

            doc.PhysicalCoordinationStatus_ = Core.Data.Classes.PhysicalCoordinationStatus.None;
            doc.PhysicalAvailable = true;
            doc.Subject = document.Subject;
            // ParentId links the copy to the original, whose row stays in the order.
            doc.ParentId = document.ID;
            Guid parentPersonId;
            // This uses the same fallback as ObjektId, but with PK_Person from the first header
            // row.
            if (Guid.TryParse(document.PersonId.ToString(), out parentPersonId))
            {
                doc.PersonId = parentPersonId;
            }
            else // PersonId
            {
                if (Guid.TryParse(inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_Person"].ToString(), out parentPersonId))
                {
                    doc.PersonId = parentPersonId;
                }
            }
            // Added makes a later PrepareAddedDocuments run treat the copy as an added document.
            doc.Added = true;

            doc.FilemangerFormKey = document.FilemangerFormKey;
            doc.Filemanagerform = document.Filemanagerform;
            doc.LinkedPerson = document.LinkedPerson;
            doc.Ersteller = document.Ersteller;
            doc.ContentType = document.ContentType;
            doc.Systemfileart = document.Systemfileart;
            doc.Anmerkung = document.Anmerkung;
            doc.Icon = document.Icon;
            doc.DocumentWebStatus = document.DocumentWebStatus;
            doc.Dokumentpruefstatus = document.Dokumentpruefstatus;
            doc.Link = document.Link;
            inspectionOrder.Documents.Add(doc);

            // DocumentGruppe für Objekt
            var documentGroup = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", documentGroupId);
            documentGroup.ID = documentGroupId;
            documentGroup.ObjektId = document.ObjektId;
            documentGroup.DocumentId = newId;
            documentGroup.Source = 0;
            documentGroup.Link = false;
            inspectionOrder.m_DataStorage.Dt_DocumentGruppe.AsDataView().RowFilter = " FK_Document = '" + oldId + "'";
            // Every group row of the original for the same object is visited. When several match,
            // the last non-null Link and Source win.
            foreach (var dr in inspectionOrder.m_DataStorage.Dt_DocumentGruppe.AsEnumerable().Where(dr => dr["FK_Document"] != System.DBNull.Value && dr.Field<Guid>("FK_Document") == oldId))
            {
                if (dr.Field<Guid>("FK_ObjektKey") == document.ObjektId)
                {
                    if (dr["Link"] != System.DBNull.Value)
                    {
                        documentGroup.Row["Link"] = dr["Link"];
                    }
                    if (dr["Source"] != System.DBNull.Value)
                    {
                        documentGroup.Row["Source"] = dr["Source"];
                    }
                }
            }

            // The group goes into both the copy's own list and the order-wide list. The existence
            // checks further down read these lists.
            doc.DocumentGruppe_.Add(documentGroup);
            inspectionOrder.DocumentGruppe.Add(documentGroup);

            // DocumentGruppe für Person

            if (document.PersonId != Guid.Empty)
            {
                // No separate person group is made when the person key equals the object key,
                // because the first group already covers it.
                if (document.ObjektId != document.PersonId)
                {
                    var documentGroup2Id = Guid.NewGuid();
                    var documentGroup2 = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", documentGroup2Id);
                    documentGroup2.ID = documentGroup2Id;
                    documentGroup2.ObjektId = document.PersonId;
                    documentGroup2.DocumentId = newId;
                    documentGroup2.Source = 0;
                    documentGroup2.Link = false;

                    foreach (var dr in inspectionOrder.m_DataStorage.Dt_DocumentGruppe.AsEnumerable().Where(dr => dr["FK_Document"] != System.DBNull.Value && dr.Field<Guid>("FK_Document") == oldId))
                    {
                        if (dr.Field<Guid>("FK_ObjektKey") == document.PersonId)
                        {
                            if (dr["Link"] != System.DBNull.Value)
                            {
                                documentGroup2.Row["Link"] = dr["Link"];
                            }
                            if (dr["Source"] != System.DBNull.Value)
                            {
                                documentGroup2.Row["Source"] = dr["Source"];
                            }
                        }
                    }
                    
                    doc.DocumentGruppe_.Add(documentGroup2);
                    inspectionOrder.DocumentGruppe.Add(documentGroup2);
                }
            }

            //Übernehme weiter Dokumentgruppen
            foreach (DocumentGruppe originalGroup in inspectionOrder.DocumentGruppe.ToList().Where(dg => dg.DocumentId == oldId))
            {
                DocumentGruppe hasDocumentGroup = document.DocumentGruppe_.Find(dg => dg.DocumentId == newId && dg.ObjektId == originalGroup.ObjektId && dg.Link == originalGroup.Link);
                DocumentGruppe hasDocumentGroup2 = doc.DocumentGruppe_.Find(dg => dg.DocumentId == newId && dg.ObjektId == originalGroup.ObjektId);
                if (hasDocumentGroup == null && hasDocumentGroup2 == null)
                {
                    var docGroupId = Guid.NewGuid();
                    var docGroup = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", docGroupId);
                    docGroup.ID = docGroupId;
                    docGroup.ObjektId = originalGroup.ObjektId;
                    docGroup.DocumentId = newId;
                    docGroup.Source = 0;
                    docGroup.Link = false;

                    foreach (var dr in inspectionOrder.m_DataStorage.Dt_DocumentGruppe.AsEnumerable().Where(dr => dr["FK_Document"] != System.DBNull.Value && dr.Field<Guid>("FK_Document") == oldId))
                    {
                        if (dr.Field<Guid>("FK_ObjektKey") == originalGroup.ObjektId)
                        {
                            if (dr["Link"] != System.DBNull.Value)
                            {
                                docGroup.Row["Link"] = dr["Link"];
                            }
                            if (dr["Source"] != System.DBNull.Value)
                            {
                                docGroup.Row["Source"] = dr["Source"];
                            }
                        }
                    }

                    doc.DocumentGruppe_.Add(docGroup);
                    inspectionOrder.DocumentGruppe.Add(docGroup);
                }
            }
            
            
            // These IDs come from the order itself. Example: if the object group already points at
            // IDKonzertSammelauftrag with Source 0, no group is added for it below; if its Source
            // was copied as a nonzero value, one more is added.
            Guid orderObjectId = inspectionOrder.IDKonzertSammelauftrag;
            Guid personObjectId = inspectionOrder.IDPerson;

            // Adds a group for the collective order only when the copy has none yet under newId.
            if (doc.DocumentGruppe_.Where(dg => dg.DocumentId == newId).Where(dg => dg.ObjektId == orderObjectId && dg.Source == 0).Count() == 0)
            {
                var documentGroup3Id = Guid.NewGuid();
                var documentGroup3 = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", documentGroup3Id);
                documentGroup3.ID = documentGroup3Id;
                documentGroup3.ObjektId = orderObjectId;
                documentGroup3.DocumentId = newId;
                documentGroup3.Source = 0;
                documentGroup3.Link = false;

                doc.DocumentGruppe_.Add(documentGroup3);
                inspectionOrder.DocumentGruppe.Add(documentGroup3);
            }

            // Same as above for the order's person: a group linking the copy to the person is
            // added only when none exists yet.
            if (doc.DocumentGruppe_.Where(dg => dg.DocumentId == newId).Where(dg => dg.ObjektId == personObjectId && dg.Source == 0).Count() == 0)
            {
                var documentGroup3Id = Guid.NewGuid();
                var documentGroup3 = inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", documentGroup3Id);
                documentGroup3.ID = documentGroup3Id;
                documentGroup3.ObjektId = personObjectId;
                documentGroup3.DocumentId = newId;
                documentGroup3.Source = 0;
                documentGroup3.Link = false;

                doc.DocumentGruppe_.Add(documentGroup3);
                inspectionOrder.DocumentGruppe.Add(documentGroup3);
            }
        }

        /// <summary>
        /// Delegates to a fresh LocalDocumentInspector's CheckLocalFileLenght. Its result is the
        /// second condition for treating a document as changed.
        /// </summary>
        private bool CheckLength(Ecert.Onsite.Core.Data.Classes.Document document)
        {
            LocalDocumentInspector documentInspector = new LocalDocumentInspector();
            return documentInspector.CheckLocalFileLenght(document);
        }

        /// <summary>
        /// Reads the stored hash string first. If LocalPath is empty, it fills it in from the
        /// active profile's name and the document's OrderItem_. It then returns what the inspector
        /// reports when comparing the local file against that stored hash. Setting LocalPath here
        /// changes the document itself.
        /// </summary>
        private bool CheckChange(Ecert.Onsite.Core.Data.Classes.Document document)
        {
            
            string oldHashCode = document.HashCodeString;

            if (string.IsNullOrEmpty(document.LocalPath))
            {
                Ecert.Onsite.DocumentBase.LocalPathBuilderBase pathBuilder = new DocumentBase.LocalPathBuilderBase(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.Name);
                document.LocalPath = pathBuilder.BuildLocalPath(document.OrderItem_);
            }

            LocalDocumentInspector documentInspector = new LocalDocumentInspector();
            return documentInspector.CheckLocalHashCodeChanged(document, oldHashCode);
        }

        /// <summary>
        /// Handles documents marked Added and operator summaries. A document whose local file does
        /// not exist is skipped without being reported; one that exists but cannot be opened is
        /// returned as missing. For each file that opens, the length and hash are compared with the
        /// stored values.
        /// </summary>
        private List<Ecert.Onsite.Core.Data.Classes.Document> PrepareAddedDocuments(InspectionOrderStorageItem item, Ecert.Onsite.DocumentBase.OrderItem order, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            List<Ecert.Onsite.Core.Data.Classes.Document> missingLocalDocuments = new List<Ecert.Onsite.Core.Data.Classes.Document>(); ;

            var docs = inspectionOrder.Documents.Where(doc => doc.Added || doc.IsOperatorSummary).ToArray();

            LocalDocumentInspector documentInspector = new LocalDocumentInspector();

            var hasInspectorionOrderChange = false;
            foreach (var document in docs)
            {
                if (documentInspector.CheckLocalExists(document))
                {
                    // The length is read from the file before TryOpen is tried.
                    long recLength = documentInspector.GetDocumentLength(document);

                    if (documentInspector.TryOpen(document))
                    {
                        byte[] hc = documentInspector.GenerateHashCode(document);
                        // A mismatch in either length or hash triggers an update. The length is
                        // always taken over, but the hash, HasLocalChanges and the save flag are
                        // set only when a hash was produced.
                        if (document.Length != recLength || !(hc.SequenceEqual(document.HashCode)))
                        {
                            document.Length = recLength;
                            if (hc != null)
                            {
                                document.HashCode = hc;
                                document.HasLocalChanges = true;
                                hasInspectorionOrderChange = true;
                            }
                        }

                        // An operator summary is uploaded only when it has local changes, whether
                        // from this run or an earlier one; otherwise it is skipped entirely.
                        if (document.IsOperatorSummary)
                        {
                            if (!document.HasLocalChanges)
                            {
                                continue;
                            }

                            // AcceptChanges first puts each row in the Unchanged state, which
                            // DataRow.SetAdded requires. The summary and its group rows then count
                            // as new rows in their tables.
                            document.Row.AcceptChanges();
                            document.Row.SetAdded();
                            foreach (var dg in document.DocumentGruppe_)
                            {
                                dg.Row.AcceptChanges();
                                dg.Row.SetAdded();
                            }
                        }

                        // An upload entry already attached to the document is reused; otherwise
                        // one is built from the stored hash and length.
                        if (document.Document_ != null)
                        {
                            order.Documents.Add(document.Document_);
                        }
                        else
                        {
                            var doc = CreateDocument(document, item, document.HashCode, document.Length);
                            order.Documents.Add(doc);
                        }


                    }
                    else
                    {
                        missingLocalDocuments.Add(document);
                    }
                }
            }

            // Save runs only when a hash changed, so a correction to the length alone is not saved
            // here.
            if (hasInspectorionOrderChange)
            {
                inspectionOrder.EndTrackChanges();
                inspectionOrder.Save();
            }

            return missingLocalDocuments;
        }

        /// <summary>
        /// Builds the upload entry with status New, Ready false and transfer position 0, taking
        /// order data from the storage item and file fields from the document. Copies pass id so
        /// the entry points at the new row; without it, the document's own ID is used.
        /// </summary>
        private Ecert.Onsite.DocumentBase.Document CreateDocument(Ecert.Onsite.Core.Data.Classes.Document document, InspectionOrderStorageItem item, byte[] hashCode, long length, Guid? id = null)
        {
            var doc = new Ecert.Onsite.DocumentBase.Document();

            if (id != null)
            {
                doc.Id = id.Value;
            }
            else
            {
                doc.Id = document.ID;
            }

            doc.Length = length;
            doc.Name = document.Name;
            doc.OrderId = item.ID;
            doc.No1 = item.No1;
            doc.OrderNumber = item.InspectionNo;
            doc.TransferPositionInDocument = 0;
            doc.Ready = false;

            doc.Status = Ecert.Onsite.DocumentBase.Status.New;
            doc.HashCode = hashCode;

            doc.ContentType = document.ContentType;

            doc.NoCheckin = document.NoCheckin;
            doc.AccessMode = document.AccessMode;
            doc.SystemFileArt = document.Systemfileart;

            doc.IsOperatorSummary = document.IsOperatorSummary;

            doc.FK_DocumentHistory = document.FK_DocumentHistory;

            return doc;
        }
    }
}
