/*
 * Checks a document back in by overwriting its stored DocumentManager row and syncing its object
 * links in DocumentManagerGruppe, and can restore part of that row afterwards. Checkin loads both
 * tables for the PK through GetDaten and keeps a copy of the document table as it was before any
 * change. It then applies the new values and writes both tables in one transaction through Update.
 * RevokeCheckin needs a prior Checkin on the same instance and copies selected columns back from
 * the saved copy. UnsetCorrupt clears the Corrupt flag that Checkin sets.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.DocumentManager.DataLib;
using IDataAccessLayerBase;
using BusinessLayerBase;
using ValnoVio.DocumentManagerBase;


namespace ValnoVio.DocumentManager.DataLib
{
    public class CheckinDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {

        #region Override Properties

        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }


        #endregion

        #region Checkin / Revoke Checkin

        /// <summary>
        /// Set by Checkin and checked by RevokeCheckin; GetDaten resets it to null.
        /// </summary>
        private DataTable documentManagerDataTable = null;
        /// <summary>
        /// Snapshot of the document table taken before Checkin edits it; RevokeCheckin restores
        /// values from it.
        /// </summary>
        private DataTable revokeDocumentManagerDataTable = null;
        private DataTable documentManagerObjectsDataTable = null;

        public CheckinDocument(){}
        public Result Checkin(Document document)
        {
          

            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });
            
            // Copy duplicates the rows before any edit, so later changes to the live table do not
            // reach the snapshot.
            this.revokeDocumentManagerDataTable = DsDaten.Tables["DocumentManager"].Copy();
            
            this.documentManagerDataTable = DsDaten.Tables["DocumentManager"];
            this.documentManagerObjectsDataTable = DsDaten.Tables["DocumentManagerGruppe"];

            // Exactly one row must exist for the PK; otherwise VersionsNummer_Error is returned.
            if (this.documentManagerDataTable.Rows.Count == 1)
            {
                DataRow drDocument = this.documentManagerDataTable.Rows[0];

                // The stored status is read as text and parsed case-sensitively into
                // DocumentStatus, so both an enum name and a numeric string are accepted; any
                // other value makes Enum.Parse throw.
                DocumentStatus checkedOut = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), Convert.ToString(drDocument["CheckedOut"]), false);

                Guid? checkedOutUser;
                if (drDocument["FK_PersonCheckedOutUser"] != DBNull.Value)
                    checkedOutUser = (Guid?)drDocument["FK_PersonCheckedOutUser"];
                else
                    checkedOutUser = null;

                string checkedOutComputername = drDocument["CheckedOutUserComputername"] as String;

                // Check-in is allowed when the row is CheckedIn or OfflineCheckIn, or when it is
                // Locked by the same user and computer that the document names. Example: a row
                // locked by user U on PC1 passes for a document carrying U and PC1, while PC2
                // gives CheckedOut_Error. Two null users, or two null computer names, count as
                // equal.
                if (checkedOut == DocumentStatus.CheckedIn ||
                   checkedOut == DocumentStatus.OfflineCheckIn ||
                   (checkedOut == DocumentStatus.Locked && document.CheckedOutInformation_.FK_CheckedOutUser == checkedOutUser
                                                            && document.CheckedOutInformation_.CheckedOutComputerName == checkedOutComputername))
                {
                    #region Checkin

                    drDocument["Filesize"] = document.Filesize;
                    drDocument["ContentType"] = document.ContentType;
                    drDocument["Filename"] = document.Filename;
                    drDocument["HashCode"] = document.HashCode;

                    // Unlike in AddDocument, optional values overwrite the stored column only when
                    // present; absent ones keep the stored value instead of becoming DBNull.
                    if (document.FK_Person.HasValue)
                        drDocument["FK_Person"] = document.FK_Person;

                    if (document.FK_Person2.HasValue)
                        drDocument["FK_Person2"] = document.FK_Person2;

                    if (document.FK_DocumentVorlage.HasValue)
                        drDocument["FK_DocumentVorlage"] = document.FK_DocumentVorlage;

                    if (document.Comment != null)
                        drDocument["Anmerkung"] = document.Comment;

                    if (document.SystemFileArt != 0)
                        drDocument["Systemfileart"] = document.SystemFileArt;

                    if (document.Link_ != null)
                        drDocument["IsDocumentLink"] = document.Link_.IsLink;

                    if (document.Link_ != null && !string.IsNullOrEmpty(document.Link_.DocumentLink))
                        drDocument["DocumentLink"] = document.Link_.DocumentLink;

                    // An empty object list skips CheckinObjects and leaves the loaded link rows as
                    // they are.
                    if (document.FK_Objects.Count > 0)
                    {
                        CheckinObjects(document);
                    }

                    if (!string.IsNullOrEmpty(document.Subject_.Subject_))
                        drDocument["Betreff"] = document.Subject_.Subject_;

                    if (document.Subject_.SubjectDate_.HasValue)
                        drDocument["BetreffDatum"] = document.Subject_.SubjectDate_;

                    if (document.DocumentWebStatus.HasValue)
                        drDocument["DocumentWebStatus"] = document.DocumentWebStatus;


                    // Clears the checkout owner and computer and sets the status to CheckedIn,
                    // which releases any lock.
                    drDocument["FK_PersonCheckedOutUser"] = DBNull.Value;
                    drDocument["CheckedOutUserComputername"] = DBNull.Value;

                    drDocument["Aenderungsdatum"] = document.Changedate;

                    drDocument["CheckedOut"] = DocumentStatus.CheckedIn;

                    drDocument["ElectronicSignature"] = document.ElectronicSignature;

                    // The row is marked Corrupt again on every check-in; UnsetCorrupt clears it.
                    drDocument["Corrupt"] = true;

                    drDocument["SignatureWithDocuSign"] = document.SignatureWithDocuSign;
                    drDocument["SignedBy"] = document.SignedBy;

                    if (document.LastModifiedExternally.HasValue == true)
                        drDocument["LastModifiedExternally"] = document.LastModifiedExternally;

                    Update();

                    return new Result();

                    #endregion
                }
                else
                    return new Result(TransferArtErrors.CheckedOut_Error);
            }
            else
                return new Result(TransferArtErrors.VersionsNummer_Error);
        }

        /// <summary>
        /// Korruption-Flag entfernen, wenn Dokument-Upload im Web fehlschlägt
        /// </summary>
        /// <returns></returns>
        public ValnoVio.DocumentManagerBase.Result UnsetCorrupt(Document document)
        {
            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });

            DataTable dt = DsDaten.Tables["DocumentManager"];

            if (dt.Rows.Count == 1)
            {
                dt.Rows[0]["Corrupt"] = false;
                Update();
            }

            return new ValnoVio.DocumentManagerBase.Result();
        }

        private void CheckinObjects(Document document)
        {
            foreach (Guid objektID in document.FK_Objects)
            {
                DataRow[] selectedRows = this.documentManagerObjectsDataTable.Select(" FK_Objekt = '" + objektID.ToString() + "'");

                // An existing unchanged link is marked Modified so that the cleanup loop below
                // keeps it. A missing link is added with the current ticket's person as FK_User.
                // If two or more rows match, neither branch runs.
                if (selectedRows.Length == 1 && selectedRows[0].RowState == DataRowState.Unchanged)
                {
                    selectedRows[0].SetModified();
                }
                else if (selectedRows.Length == 0)
                {
                    DataRow dr = this.documentManagerObjectsDataTable.NewRow();
                    dr["PK_DocumentGruppe"] = Guid.NewGuid();
                    dr["FK_Document"] = document.PK;
                    dr["FK_Objekt"] = objektID;
                    dr["FK_User"] = BusinessBaseObject.Ticket.User.PK_Person;

                    this.documentManagerObjectsDataTable.Rows.Add(dr);
                }
            }

            // Every row still Unchanged at this point belongs to an object missing from the
            // document's list, and is marked for deletion. Example: stored links A and B with a
            // document listing B and C keep B, add C and delete A.
            foreach (DataRow row in this.documentManagerObjectsDataTable.Rows)
            {
                if (row.RowState == DataRowState.Unchanged)
                {
                    row.Delete();
                }
            }
        }

        public Result RevokeCheckin(Document document)
        {
            // Null unless Checkin ran on this instance and got past its own GetDaten; in that case
            // Result(false) is returned.
            if (this.documentManagerDataTable != null)
            {
                
                // The snapshot from Checkin is read into a local; GetDaten reloads DsDaten but
                // leaves this field as it was.
                DataTable revokeDocumentManagerDataTable = this.revokeDocumentManagerDataTable;

                GetDaten(new string[] { document.PK.ToString() });

                this.documentManagerDataTable = DsDaten.Tables["DocumentManager"];

                if (this.documentManagerDataTable.Rows.Count == 1 && revokeDocumentManagerDataTable.Rows.Count == 1)
                {
                    DataRow drDocument = this.documentManagerDataTable.Rows[0];
                    DataRow drrevokeDocumentManagerDataTable = revokeDocumentManagerDataTable.Rows[0];

                    // Only these eight columns are copied back; Filename, ContentType, the other
                    // columns set by Checkin and the link rows keep their checked-in values.
                    drDocument["Filesize"] = drrevokeDocumentManagerDataTable["Filesize"];
                    drDocument["HashCode"] = drrevokeDocumentManagerDataTable["HashCode"];
                    drDocument["Betreff"] = drrevokeDocumentManagerDataTable["Betreff"];
                    drDocument["CheckedOut"] = drrevokeDocumentManagerDataTable["CheckedOut"];
                    drDocument["BetreffDatum"] = drrevokeDocumentManagerDataTable["BetreffDatum"];
                    drDocument["FK_PersonCheckedOutUser"] = drrevokeDocumentManagerDataTable["FK_PersonCheckedOutUser"];
                    drDocument["CheckedOutUserComputername"] = drrevokeDocumentManagerDataTable["CheckedOutUserComputername"];
                    drDocument["Aenderungsdatum"] = drrevokeDocumentManagerDataTable["Aenderungsdatum"];

                    Update();

                    return new Result();
                }
            }

            // Also returned when either the reloaded table or the snapshot does not hold exactly
            // one row.
            return (new Result(false));
        }

        #endregion

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet _DsMeta = DsMeta;


            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Holt die Daten aus der DB
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Reset on every load, so RevokeCheckin runs only after a Checkin that reached its own
            // assignment of this field.
            this.documentManagerDataTable = null;
            DataSet ds = new DataSet();

            IDataAccessObject daoDocumentManager = getDataAccessObject("DocumentManager");
            IDataAccessObject daoObjektGruppe = getDataAccessObject("DocumentManagerGruppe");

            ds.Tables.Add(daoDocumentManager.GetDaten(param));
            ds.Tables.Add(daoObjektGruppe.GetDaten(param));

            // Clearing first drops rows from any earlier load before the new tables and
            // DsMetaDaten are merged in.
            DsDaten.Clear();

            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Hier werden die Tabellen ausgelesen und je nach Transferart werden über die Einzelnen DAOs die Änderungen persistiert
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoDocument = getDataAccessObject("DocumentManager");
            IDataAccessObject daoObjektGruppe = getDataAccessObject("DocumentManagerGruppe");

            try
            {
                this.BeginnTran();

                // The document table is written first and the link table second, in one
                // transaction that is rolled back and rethrown on failure.
                daoDocument.Update(DsDaten.Tables["DocumentManager"]);
                daoObjektGruppe.Update(DsDaten.Tables["DocumentManagerGruppe"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }

        }
    }
}
