/*
 * Creates a new DocumentManager record as a copy of an existing one, and can delete such a copy
 * again. CopyOffline and Copy both load the source record through GetDaten and make sure the
 * caller's key item holds a key for the copy. They then build a detached row from the source,
 * adjust its fields and add it back as a new row. When the key item is a CopyItem, they also add
 * DocumentManagerGruppe rows through AddObject before Update writes both tables in one
 * transaction. DeleteCopy removes the record stored under the key item's key, and only after a
 * copy method has run on the same instance.
 */
using System;
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
    public class CopyDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        // Content der Tabelle DocumentManager.
        private DataTable documentManagerDataTable = null;

        // MetaDaten
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Appends a DocumentManagerGruppe row with a fresh primary key that links the document key
        /// to one object. The row stays in the Added state until Update writes it.
        /// </summary>
        private void AddObject(Guid pk_Document, Guid object_)
        {
            DataTable documentManagerGroupDataTable = DsDaten.Tables["DocumentManagerGruppe"];
            DataRow newDataRow = documentManagerGroupDataTable.NewRow();

            newDataRow["PK_DocumentGruppe"] = Guid.NewGuid();
            newDataRow["FK_Document"] = pk_Document;
            newDataRow["FK_Objekt"] = object_;
            documentManagerGroupDataTable.Rows.Add(newDataRow);
        }


        /// <inheritdoc />
        public DocumentManagerBase.Result CopyOffline(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            GetDaten(new string[] { Convert.ToString(document.PK) });

            Guid keyValue = keyItem.Key;

            // An empty key is replaced inside the caller's own keyItem. After the call keyItem.Key
            // holds the copy's key, which DeleteCopy later uses.
            if (keyValue == Guid.Empty)
            {
                keyItem.Key = Guid.NewGuid();
            }

            documentManagerDataTable = DsDaten.Tables["DocumentManager"];

            // Exactly one source row is required; any other count returns UnknownError and writes
            // nothing.
            if (documentManagerDataTable.Rows.Count == 1)
            {
                //Source - Neuer Dokumentdatensatz
                DataTable sourceTable = documentManagerDataTable.Clone();      //Tabellenstruktur des Namensdatensatzes
                // Clone takes only the schema, and ImportRow adds a copy of the source row, so the
                // edits below never touch the loaded source row.
                sourceTable.ImportRow(documentManagerDataTable.Rows[0]);       //Daten des Namensdatensatzes

                sourceTable.Rows[0]["PK_Document"] = keyItem.Key;
                sourceTable.Rows[0]["BetreffDatum"] = DateTime.Now;

                if (document.FK_Person.HasValue) sourceTable.Rows[0]["FK_Person"] = document.FK_Person;
                if (document.FK_Person2.HasValue) sourceTable.Rows[0]["FK_Person2"] = document.FK_Person2;

                // The copy starts as NewOpen, with the lock holder and computer name taken from
                // the document's checkout information.
                sourceTable.Rows[0]["CheckedOut"] = DocumentManagerBase.DocumentStatus.NewOpen;
                sourceTable.Rows[0]["FK_PersonCheckedOutUser"] = document.CheckedOutInformation_.FK_CheckedOutUser;
                sourceTable.Rows[0]["CheckedOutUserComputername"] = document.CheckedOutInformation_.CheckedOutComputerName;

                // SetAdded only works on a row in the Unchanged state, so AcceptChanges must come
                // first. The row then counts as new, and Update inserts it instead of updating an
                // existing key.
                sourceTable.AcceptChanges();            //Änderungspuffer löschen
                sourceTable.Rows[0].SetAdded();         //Änderunsstatus auf new setzen

                if (keyItem is DocumentManagerBase.CopyItem)
                {
                    DocumentManagerBase.CopyItem tempInstance = (DocumentManagerBase.CopyItem)keyItem;
                    // A zero Systemfileart keeps the source value, while the form key is always
                    // overwritten.
                    if (tempInstance.CopySystemfileart != 0) sourceTable.Rows[0]["Systemfileart"] = tempInstance.CopySystemfileart;
                    sourceTable.Rows[0]["FK_FilemanagerForm"] = tempInstance.CopyFilemanagerFormKey;
                    sourceTable.Rows[0]["FK_Objekt"] = System.DBNull.Value;

                    // FK_Objekt is reset and then set to the first object only, while every
                    // object, the first included, gets its own group row. Example: CopyObjects
                    // holding A and B gives FK_Objekt = A and two group rows for A and B under the
                    // new key. An empty list leaves FK_Objekt as DBNull and adds no group rows.
                    bool first = false;
                    foreach (Guid key in tempInstance.CopyObjects)
                    {
                        if (!first)
                        {
                            sourceTable.Rows[0]["FK_Objekt"] = key.ToString();
                            first = true;
                        }
                        AddObject(keyItem.Key, key);
                    }
                }

                // ImportRow keeps the Added state, and the loaded source row stays as it was. The
                // source's own group rows, loaded by GetDaten, are not duplicated.
                documentManagerDataTable.ImportRow(sourceTable.Rows[0]);
                Update();
                return new DocumentManagerBase.Result();
            }
            else
            {
                return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.UnknownError);
            }
        }


        /// <inheritdoc />
        public DocumentManagerBase.Result Copy(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            // Follows the same steps as CopyOffline with three differences: it leaves the status
            // and lock fields as in the source, copies the document's signature fields, and lets a
            // CopyItem change or clear the person keys.
            GetDaten(new string[] { Convert.ToString(document.PK) });

            Guid keyValue = keyItem.Key;

            if (keyValue == Guid.Empty)
            {
                keyItem.Key = Guid.NewGuid();
            }

            documentManagerDataTable = DsDaten.Tables["DocumentManager"];

            if (documentManagerDataTable.Rows.Count == 1)
            {
                //Source - Neuer Dokumentdatensatz
                DataTable sourceTable = documentManagerDataTable.Clone();      //Tabellenstruktur des Namensdatensatzes
                sourceTable.ImportRow(documentManagerDataTable.Rows[0]);       //Daten des Namensdatensatzes

                sourceTable.Rows[0]["PK_Document"] = keyItem.Key;
                sourceTable.Rows[0]["BetreffDatum"] = DateTime.Now;

                sourceTable.Rows[0]["SignatureWithDocuSign"] = document.SignatureWithDocuSign;
                sourceTable.Rows[0]["SignedBy"] = document.SignedBy;

                if (document.FK_Person.HasValue) sourceTable.Rows[0]["FK_Person"] = document.FK_Person;
                if (document.FK_Person2.HasValue) sourceTable.Rows[0]["FK_Person2"] = document.FK_Person2;

                // As in CopyOffline, the row must be Unchanged before SetAdded can mark it as new.
                // The edits that follow keep it in the Added state.
                sourceTable.AcceptChanges();            //Änderungspuffer löschen
                sourceTable.Rows[0].SetAdded();         //Änderunsstatus auf new setzen

                if (keyItem is DocumentManagerBase.CopyItem)
                {
                    DocumentManagerBase.CopyItem tempInstance = (DocumentManagerBase.CopyItem)keyItem;

                    // Person keys are resolved in this order: the source row, then the document's
                    // FK_Person and FK_Person2, then a non-empty CopyPerson or CopyPerson2.
                    // DoNotCopyPersons clears both keys. Example: CopyPerson = P with an empty
                    // CopyPerson2 gives FK_Person = P and keeps the earlier FK_Person2.
                    if (tempInstance.DoNotCopyPersons)
                    {
                        sourceTable.Rows[0]["FK_Person"] = System.DBNull.Value;
                        sourceTable.Rows[0]["FK_Person2"] = System.DBNull.Value;
                    }
                    else
                    {
                        // Each non-empty key overrides its own column independently, and an empty
                        // Guid leaves that column unchanged.
                        if (tempInstance.CopyPerson != Guid.Empty)
                        {
                            if (tempInstance.CopyPerson2 != Guid.Empty)
                            {
                                sourceTable.Rows[0]["FK_Person2"] = tempInstance.CopyPerson2;
                            }

                            sourceTable.Rows[0]["FK_Person"] = tempInstance.CopyPerson;

                        }
                        else if (tempInstance.CopyPerson2 != Guid.Empty)
                        {
                            sourceTable.Rows[0]["FK_Person2"] = tempInstance.CopyPerson2;
                        }
                    }

                    if (tempInstance.CopySystemfileart != 0) sourceTable.Rows[0]["Systemfileart"] = tempInstance.CopySystemfileart;

                    sourceTable.Rows[0]["FK_FilemanagerForm"] = tempInstance.CopyFilemanagerFormKey;
                    // As in CopyOffline, FK_Objekt ends as the first listed object or DBNull, and
                    // each object gets its own group row.
                    sourceTable.Rows[0]["FK_Objekt"] = System.DBNull.Value;

                    bool first = false;
                    foreach (Guid key in tempInstance.CopyObjects)
                    {
                        if (!first)
                        {
                            sourceTable.Rows[0]["FK_Objekt"] = key.ToString();
                            first = true;
                        }
                        AddObject(keyItem.Key, key);
                    }
                }

                documentManagerDataTable.ImportRow(sourceTable.Rows[0]);
                Update();
                return new DocumentManagerBase.Result();
            }
            else
            {
                return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.UnknownError);
            }
        }


        /// <inheritdoc />
        public DocumentManagerBase.Result DeleteCopy(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            // Copy and CopyOffline assign this field after loading, so without a prior copy call
            // the method returns Result(false) without loading anything.
            if (this.documentManagerDataTable != null)
            {
                // Loads by the copy's key from keyItem, not by the document's key.
                GetDaten(new string[] { Convert.ToString(keyItem.Key) });
                documentManagerDataTable = DsDaten.Tables["DocumentManager"];

                if (documentManagerDataTable.Rows.Count == 1)
                {
                    documentManagerDataTable.Rows[0].Delete();
                    Update();
                    return new DocumentManagerBase.Result();
                }
            }
            return new DocumentManagerBase.Result(false);
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Führt das Laden eines Owners mittels des Instanzobjektes vom Typ DataSet aus.
        /// </summary>
        /// <param name="param">Parameterarray</param>
        public void GetDaten(string[] param)
        {
            documentManagerDataTable = null;
            DataSet tempDs = new DataSet();
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerGruppe", t1: true);
            tempDs.Tables.Add(dataObject.GetDaten(param));
            tempDs.Tables.Add(dataObject2.GetDaten(param));


            // Clear keeps the tables but drops their rows, so rows from an earlier load do not mix
            // with this one.
            DsDaten.Clear();

            DsDaten.Merge(tempDs);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Führt das Update in den Owner aus.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerGruppe", t1: true);

            try
            {
                // Both tables are written inside one transaction. On any exception RollBackTran
                // runs and the exception is rethrown.
                BeginnTran();
                dataObject.Update(DsDaten.Tables["DocumentManager"]);
                dataObject2.Update(DsDaten.Tables["DocumentManagerGruppe"]);
                CommitTran();
            }
            catch (Exception exc)
            {
                RollBackTran();
                throw exc;
            }
        }
    }
}
