/*
 * Locks one DocumentManager record for editing and can later undo that lock. CheckOut loads the
 * record through GetDaten, keeps an untouched copy of its table, and checks the stored status and
 * lock holder. It then writes the current session user, machine name and BusyEditing status, and
 * saves through Update. RevokeCheckout reloads the same record and writes back the fields held in
 * that copy, so it only acts on an instance where CheckOut has already run.
 */
using System;
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
    public class CheckoutDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        /// <summary>
        /// Content der Tabelle DocumentManager.
        /// </summary>
        private DataTable documentManagerDataTable = null;
        /// <summary>
        /// Snapshot of the DocumentManager table as CheckOut loaded it. It is a separate DataTable,
        /// so clearing and refilling DsDaten later leaves it as it was.
        /// </summary>
        private DataTable revokeDocumentManagerDataTable = null;

        // MetaDaten
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <inheritdoc />
        public DocumentManagerBase.Result CheckOut(DocumentManagerBase.Document document)
        {
            GetDaten(new string[] { Convert.ToString(document.PK) });
            documentManagerDataTable = DsDaten.Tables["DocumentManager"];
            // This copy is taken before any edit, so it keeps the stored values that
            // RevokeCheckout writes back.
            revokeDocumentManagerDataTable = documentManagerDataTable.Copy();

            // Any row count other than one, including a missing record, ends in UnknownError
            // without writing anything.
            if (documentManagerDataTable.Rows.Count == 1)
            {
                DataRow dataRow = documentManagerDataTable.Rows[0];

                // Enum.Parse accepts either the member name or its numeric text, so the column may
                // hold either form. A DBNull value becomes an empty string, which Enum.Parse
                // rejects with an exception.
                DocumentManagerBase.DocumentStatus documentStatus = (DocumentManagerBase.DocumentStatus)Enum.Parse(typeof(DocumentManagerBase.DocumentStatus), Convert.ToString(dataRow["CheckedOut"]));
                Guid? fkCheckedOutUser = dataRow["FK_PersonCheckedOutUser"] != System.DBNull.Value ? (Guid?)dataRow["FK_PersonCheckedOutUser"] : null;
                string checkedOutComputername = dataRow["CheckedOutUserComputername"] as string;

                // Checkout is allowed for a free or newly opened record, or to re-lock one held by
                // the same user on the same computer as the document reports. Example: a record
                // that is BusyEditing by user A on PC1 passes only when the document carries both
                // A and PC1; otherwise the method returns CheckedOut.
                if (documentStatus == DocumentManagerBase.DocumentStatus.NotCheckedOut
                    || documentStatus == DocumentManagerBase.DocumentStatus.NewOpen
                    || (documentStatus == DocumentManagerBase.DocumentStatus.BusyEditing && document.CheckedOutInformation_.FK_CheckedOutUser == fkCheckedOutUser && document.CheckedOutInformation_.CheckedOutComputerName == checkedOutComputername))
                {
                    // Empty subject text and a missing subject date leave the stored values
                    // unchanged.
                    if (!string.IsNullOrEmpty(document.Subject_.Subject_)) dataRow["Betreff"] = document.Subject_.Subject_;
                    if (document.Subject_.SubjectDate_.HasValue) dataRow["BetreffDatum"] = document.Subject_.SubjectDate_;

                    // The new lock holder comes from the session ticket and this machine, not from
                    // the document's checkout information used in the check above.
                    dataRow["FK_PersonCheckedOutUser"] = BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person;
               	    dataRow["CheckedOutUserComputername"] = System.Environment.MachineName;
                    dataRow["CheckedOut"] = DocumentManagerBase.DocumentStatus.BusyEditing;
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
        public DocumentManagerBase.Result RevokeCheckout(DocumentManagerBase.Document document)
        {
            // Only CheckOut assigns this field before a revoke, so a revoke on a fresh instance
            // returns Result(false).
            if (this.documentManagerDataTable != null)
            {
                // The copy taken by CheckOut before its edits holds the values to restore.
                DataTable tempDataTable = this.revokeDocumentManagerDataTable;

                GetDaten(new string[] { Convert.ToString(document.PK) });
                documentManagerDataTable = DsDaten.Tables["DocumentManager"];

                // The reloaded record and the snapshot must each have exactly one row; otherwise
                // nothing is written.
                if (documentManagerDataTable.Rows.Count == 1 && tempDataTable.Rows.Count == 1)
                {
                    DataRow dataRow = documentManagerDataTable.Rows[0];

                    DataRow tempDataRow = tempDataTable.Rows[0];

                    dataRow["Filesize"] = tempDataRow["Filesize"];
                    dataRow["HashCode"] = tempDataRow["HashCode"];
                    dataRow["Betreff"] = tempDataRow["Betreff"];
                    // Unlike the other fields, the status is not taken from the snapshot but is
                    // set to the literal "0".
                    dataRow["CheckedOut"] = "0";
                    dataRow["BetreffDatum"] = tempDataRow["BetreffDatum"];
                    dataRow["FK_PersonCheckedOutUser"] = tempDataRow["FK_PersonCheckedOutUser"];
                    dataRow["CheckedOutUserComputername"] = tempDataRow["CheckedOutUserComputername"];
                    dataRow["Aenderungsdatum"] = tempDataRow["Aenderungsdatum"];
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
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerGruppe", t1: true);
            // Later lookups such as DsDaten.Tables["DocumentManager"] rely on the fetched tables
            // carrying these names.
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
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerGruppe", t1: true);

            try
            {
                // Both tables are written between BeginnTran and CommitTran. Any exception
                // triggers RollBackTran and is then rethrown to the caller.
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
