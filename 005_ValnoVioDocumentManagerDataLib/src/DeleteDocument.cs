/*
 * Deletes a DocumentManager record, either subject to its checkout state or without any check, and
 * can afterwards change the record's DocumentManagerDeleted row. Delete and DeleteStrict load the
 * record through GetDaten, mark its row Deleted, and save through Update, which writes the
 * DocumentManager and DocumentManagerDeleted tables in one transaction. RevokeDelete reloads by
 * the same key and writes 0 into the Del column of the DocumentManagerDeleted row. It only acts
 * after Delete or DeleteStrict has run on the same instance.
 */
using System;
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
    public class DeleteDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        /// <summary>
        /// Content der Tabelle DocumentManager.
        /// </summary>
        private DataTable documentManagerDataTable = null;

        // MetaDaten
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <inheritdoc />
        public DocumentManagerBase.Result Delete(DocumentManagerBase.Document document)
        {
            GetDaten(new string[] { Convert.ToString(document.PK) });
            documentManagerDataTable = DsDaten.Tables["DocumentManager"];

            if (documentManagerDataTable.Rows.Count == 1)
            {
                DataRow dataRow = documentManagerDataTable.Rows[0];

                // A DBNull status becomes an empty string, which Enum.Parse rejects with an
                // exception.
                DocumentManagerBase.DocumentStatus documentStatus = (DocumentManagerBase.DocumentStatus)Enum.Parse(typeof(DocumentManagerBase.DocumentStatus), Convert.ToString(dataRow["CheckedOut"]));
                Guid? fkCheckedOutUser = dataRow["FK_PersonCheckedOutUser"] != System.DBNull.Value ? (Guid?)dataRow["FK_PersonCheckedOutUser"] : null;
                string checkedOutComputername = dataRow["CheckedOutUserComputername"] as string;

                // When LoadEinstellung returns true for "DeleteInEveryCheckStatus", the status
                // check is skipped. Otherwise the record must be free, newly opened, or locked by
                // the same user and computer that the document reports. Any other lock yields
                // CheckedOut.
                if (this.LoadEinstellung("DeleteInEveryCheckStatus", false) ||
                   (
                    documentStatus == DocumentManagerBase.DocumentStatus.NotCheckedOut
                    || documentStatus == DocumentManagerBase.DocumentStatus.NewOpen
                    || (documentStatus == DocumentManagerBase.DocumentStatus.BusyEditing && document.CheckedOutInformation_.FK_CheckedOutUser == fkCheckedOutUser && document.CheckedOutInformation_.CheckedOutComputerName == checkedOutComputername)
                   )
                  )
                {
                    // Delete only marks the row, and Update sends the deletion.
                    dataRow.Delete();
                    Update();
                    return new DocumentManagerBase.Result();
                }
                else
                {
                    return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.CheckedOut);
                }
            }
            else
            {
                return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.UnknownError);
            }
        }

        /// <inheritdoc />
        public DocumentManagerBase.Result DeleteStrict(DocumentManagerBase.Document document)
        {
            // Deletes regardless of status or lock holder; only a missing or duplicate record
            // gives UnknownError.
            GetDaten(new string[] { Convert.ToString(document.PK) });
            documentManagerDataTable = DsDaten.Tables["DocumentManager"];
            if (documentManagerDataTable.Rows.Count == 1)
            {
                DataRow dataRow = documentManagerDataTable.Rows[0];

                dataRow.Delete();
                Update();
                return new DocumentManagerBase.Result();
            }
            else
            {
                return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.UnknownError);
            }
        }

        /// <inheritdoc />
        public DocumentManagerBase.Result RevokeDelete(DocumentManagerBase.Document document)
        {
            // Only Delete or DeleteStrict assign this field before a revoke, so a revoke on a
            // fresh instance returns Result(false).
            if (this.documentManagerDataTable != null)
            {
                GetDaten(new string[] { Convert.ToString(document.PK) });
                DataTable documentManagerDeletedTable = DsDaten.Tables["DocumentManagerDeleted"];

                // Exactly one DocumentManagerDeleted row must come back for the key; otherwise
                // nothing is written.
                if (documentManagerDeletedTable.Rows.Count == 1)
                {
                    DataRow dataRow = documentManagerDeletedTable.Rows[0];

                    dataRow["Del"] = 0;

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
            // Loading drops the instance's table reference, and callers reassign it from DsDaten
            // after the call.
            documentManagerDataTable = null;
            DataSet tempDs = new DataSet();
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerDeleted", t1: true);
            tempDs.Tables.Add(dataObject.GetDaten(param));
            tempDs.Tables.Add(dataObject2.GetDaten(param));

            // Clear removes the rows of every table in DsDaten but keeps the tables, so rows from
            // an earlier load do not mix with this one.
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
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerDeleted", t1: true);

            try
            {
                // Both tables are written inside one transaction. On any exception RollBackTran
                // runs and the exception is rethrown.
                BeginnTran();
                dataObject.Update(DsDaten.Tables["DocumentManager"]);
                dataObject2.Update(DsDaten.Tables["DocumentManagerDeleted"]);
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
