/*
 * Creates a new DocumentManager record from one history entry and copies the source document's
 * group rows onto it. GetDaten loads three things: the history entry by the document's key, the
 * DocumentGruppeCopy rows of the document that entry belongs to, and a DocumentManager table
 * fetched by a freshly generated key. Copy fills one new DocumentManager row from the history
 * entry. Update inserts that row and then a re-keyed copy of each DocumentGruppeCopy row pointing
 * at it, all in one transaction. DeleteCopy removes the record stored under the key item's key
 * after Copy has run on the same instance.
 */
using System;
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
    public class CopyHistoryDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        private DataTable documentManagerHistoryAndDocumenteDataTable = null;

        private DataTable documentManagerDataTable = null;

        // MetaDaten
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DocumentManagerBase.Result Copy(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            GetDaten(new string[] { Convert.ToString(document.PK) });

            // Only an empty key is replaced, and the new key is written back into the caller's
            // keyItem.
            if (keyItem != null && keyItem.Key == Guid.Empty)
            {
                keyItem.Key = Guid.NewGuid();
            }

            documentManagerHistoryAndDocumenteDataTable = DsDaten.Tables["DocumentManagerHistoryAndDocumente"];

            // Exactly one history row is required; any other count returns UnknownError without
            // writing.
            if (documentManagerHistoryAndDocumenteDataTable.Rows.Count == 1)
            {
                documentManagerDataTable = DsDaten.Tables["DocumentManager"];
                DataRow attachmentDataRow = documentManagerDataTable.NewRow();

                attachmentDataRow["PK_Document"] = keyItem.Key;
                // Field<T> with a value type such as int or bool throws on DBNull, so FileSize,
                // Systemfileart, IsDocumentLink and FK_FilemanagerForm must be filled in the
                // history row. Columns read through the plain indexer pass DBNull through.
                attachmentDataRow["FileName"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("FileName");
                attachmentDataRow["FileSize"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<int>("FileSize");
                attachmentDataRow["ContentType"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("ContentType");
                attachmentDataRow["FK_Person"] = documentManagerHistoryAndDocumenteDataTable.Rows[0]["FK_Person"];
                attachmentDataRow["FK_Person2"] = documentManagerHistoryAndDocumenteDataTable.Rows[0]["FK_Person2"];
                attachmentDataRow["Systemfileart"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<int>("Systemfileart");
                attachmentDataRow["Anmerkung"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("Anmerkung");
                attachmentDataRow["HashCode"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("HashCode");
                attachmentDataRow["FK_Objekt"] = documentManagerHistoryAndDocumenteDataTable.Rows[0]["FK_Objekt"];
                attachmentDataRow["Betreff"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("Betreff");
                attachmentDataRow["BetreffDatum"] = documentManagerHistoryAndDocumenteDataTable.Rows[0]["BetreffDatum"];
                attachmentDataRow["IsDocumentLink"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<bool>("IsDocumentLink");
                attachmentDataRow["DocumentLink"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("DocumentLink");
                attachmentDataRow["FK_FilemanagerForm"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<int>("FK_FilemanagerForm");
                attachmentDataRow["LinkedPerson"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("LinkedPerson");
                attachmentDataRow["LfdNr"] = documentManagerHistoryAndDocumenteDataTable.Rows[0].Field<string>("LfdNr");
                attachmentDataRow["Checkedout"] = 0;
                // The key in EncryptedPK comes from the document object, not from the history
                // entry.
                attachmentDataRow["EncryptedPK"] = document.EncryptedPK;

                documentManagerDataTable.Rows.Add(attachmentDataRow);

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
            // Copy assigns this field only when it finds a history row, so without such a call the
            // method returns Result(false).
            if (this.documentManagerDataTable != null)
            {
                // Only the DocumentManager table is reloaded here. Clear leaves DocumentGruppeCopy
                // empty, so the following Update adds no group rows.
                DsDaten.Clear();
                DsDaten.Merge(getDataAccessObject("DocumentManager", t1: true).GetDaten(new string[] { Convert.ToString(keyItem.Key) }));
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

        /// <summary>
        /// Führt das Laden eines Owners mittels des Instanzobjektes vom Typ DataSet aus.
        /// </summary>
        /// <param name="param">Parameterarray</param>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerHistoryAndDocumente", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject3 = getDataAccessObject("DocumentGruppeCopy", t1: true);
            DsDaten.Merge(dataObject2.GetDaten(param));

            // Group rows are loaded for the history row's FK_Document, with the second parameter
            // fixed to "1". Without a history row, a newly generated Guid is passed instead, so
            // the DocumentGruppeCopy table still ends up in DsDaten for Update.
            if (DsDaten.Tables["DocumentManagerHistoryAndDocumente"].Rows.Count > 0)
            {
                DsDaten.Merge(dataObject3.GetDaten(new string[] { DsDaten.Tables["DocumentManagerHistoryAndDocumente"].Rows[0]["FK_Document"].ToString(), "1" }));
            }
            else
                DsDaten.Merge(dataObject3.GetDaten(new string[] { Guid.NewGuid().ToString(), "1" }));

            // The freshly generated key yields the DocumentManager table for its columns. Copy
            // then adds its new row to this table, so Rows[0] in Update is that row.
            DsDaten.Merge(dataObject.GetDaten(new string[] { Guid.NewGuid().ToString() }));
        }

        /// <summary>
        /// Führt das Update in den Owner aus.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentGruppe", t1: true);

            try
            {
                BeginnTran();
                dataObject.Update(DsDaten.Tables["DocumentManager"]);

                // Group rows are copied only when DocumentManager has a row, and that row's
                // PK_Document becomes the FK_Document of every copied group row.
                if (DsDaten.Tables["DocumentManager"].Rows.Count > 0 )
                {
                    // Rows made with NewRow are in the Added state and get inserted. The loaded
                    // rows are edited in place only to supply the values that ItemArray copies
                    // over. Example: three group rows of source document D give three new rows
                    // with fresh keys and FK_Document set to the copy's key.
                    DataTable documentGruppeTable = DsDaten.Tables["DocumentGruppeCopy"].Clone();

                    foreach (DataRow dataRow in DsDaten.Tables["DocumentGruppeCopy"].Rows)
                    {
                        dataRow["FK_Document"] = DsDaten.Tables["DocumentManager"].Rows[0]["PK_Document"];
                        dataRow["PK_DocumentGruppe"] = Guid.NewGuid();

                        DataRow newDataRow = documentGruppeTable.NewRow();
                        newDataRow.ItemArray = dataRow.ItemArray;
                        documentGruppeTable.Rows.Add(newDataRow);
                    }

                    // The new rows are written through the DocumentGruppe access object, not the
                    // DocumentGruppeCopy one used for loading.
                    dataObject2.Update(documentGruppeTable);
                }
                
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
