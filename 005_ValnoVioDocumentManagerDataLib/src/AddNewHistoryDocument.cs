/*
 * Records a new version entry for a document in the history table, and can delete that entry
 * again. History calls GetDaten with the key, which reloads the DocumentManager and
 * DocumentToDocumentManagerHistory rows for it into DsDaten. It then derives the next version
 * number, adds one history row and writes both tables in one transaction through Update.
 * RevokeHistory works only on an instance that has already run History, because it checks the
 * table field that History sets.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;
using BusinessLayerBase;

namespace ValnoVio.DocumentManager.DataLib
{
    /// <summary>
    /// Klasse für die Manipulierung der MetaDaten 
    /// </summary>
    public class AddNewHistoryDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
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

        #region History / Revoke History

        /// <summary>
        /// Set by History and checked by RevokeHistory; GetDaten resets it to null on every call.
        /// </summary>
        private DataTable documentManagerDataTable = null;
        private DataTable documentManagerHistoryDataTable = null;

        public AddNewHistoryDocument(){}
        public Result History(Document document, KeyItem keyItem)
        {
         

            //Daten holen
            GetDaten(new string[] { keyItem.Key.ToString() });

            this.documentManagerDataTable = DsDaten.Tables["DocumentManager"];
            this.documentManagerHistoryDataTable = DsDaten.Tables["DocumentToDocumentManagerHistory"];

            // Exactly one document row must exist for the key; otherwise VersionsNummer_Error is
            // returned and nothing is written.
            if (this.documentManagerDataTable.Rows.Count == 1)
            {
                int version = 1;

                if (this.documentManagerHistoryDataTable.Rows.Count == 0)
                {
                    version = 1;
                }
                else
                {
                    try
                    {
                        // Select with an aggregate expression returns the rows holding the highest
                        // version. Example: versions 1, 2 and 3 give 4. If several rows share the
                        // maximum, or the select throws, version stays 1.
                        System.Data.DataRow[] rows = this.documentManagerHistoryDataTable.Select(" Version = Max(Version) ");
                        if (rows.Length == 1)
                        {
                            version = Convert.ToInt32(rows[0]["Version"]) + 1;
                        }
                    }
                    catch 
                    {
                    }
                }

                DataRow dr = this.documentManagerHistoryDataTable.NewRow();

                // The history row takes the PK of the passed document, while FK_Document comes
                // from the loaded document row; RevokeHistory later finds the entry by that same
                // document.PK.
                dr["PK_DocumentHistory"] = document.PK;
                dr["FK_Document"] = this.documentManagerDataTable.Rows[0]["PK_Document"];
                dr["Version"] = version;
                dr["FileName"] = document.Filename;
                dr["FileSize"] = document.Filesize;
                dr["ContentType"] = document.ContentType;
                dr["Anmerkung"] = document.Comment;
                dr["Aenderungsdatum"] = document.Changedate;

                if (document.CheckedOutInformation_ != null && document.CheckedOutInformation_.FK_CheckedOutUser.HasValue)
                    dr["FK_PersonCheckedOutUser"] = document.CheckedOutInformation_.FK_CheckedOutUser;

                dr["HashCode"] = document.HashCode;
                // TimeStamp is the local time of this call and FK_User is the person on the
                // current ticket, independent of the document's Changedate.
                dr["TimeStamp"] = DateTime.Now;
                dr["FK_User"] = BusinessBaseObject.Ticket.User.PK_Person;


                this.documentManagerHistoryDataTable.Rows.Add(dr);

                Update();

                return new Result();
            }
            else
                return new Result(DocumentManagerBase.TransferArtErrors.VersionsNummer_Error);
        
        }

        public Result RevokeHistory(Document document, KeyItem keyItem)
        {
            //Daten holen

            if (this.documentManagerDataTable != null)
            {
                GetDaten(new string[] { keyItem.Key.ToString() });
                this.documentManagerDataTable = DsDaten.Tables["DocumentManager"];
                this.documentManagerHistoryDataTable = DsDaten.Tables["DocumentToDocumentManagerHistory"];

                if (this.documentManagerHistoryDataTable.Rows.Count > 0)
                {
                    // Rows.Find looks up by the table's primary key; an unknown PK deletes nothing
                    // but still returns success.
                    DataRow dr = DsDaten.Tables["DocumentToDocumentManagerHistory"].Rows.Find(document.PK);

                    if (dr != null)
                    {
                        dr.Delete();

                        Update();
                    }
                    return new Result();
                }
            }

            // Also reached when the history table for the key is empty.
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
            // Resets the field on every load, and History assigns it again right afterwards, so
            // only a History call that got past GetDaten enables RevokeHistory.
            this.documentManagerDataTable = null;
            DataSet ds = new DataSet();

            IDataAccessObject daoDocumentManager = getDataAccessObject("DocumentManager");
            IDataAccessObject daoDocumentManagerHistory = getDataAccessObject("DocumentToDocumentManagerHistory");

            ds.Tables.Add(daoDocumentManager.GetDaten(param));
            ds.Tables.Add(daoDocumentManagerHistory.GetDaten(param));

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
            IDataAccessObject daoDocumentObject = getDataAccessObject("DocumentManagerHistory");

            try
            {
                this.BeginnTran();

                daoDocument.Update(DsDaten.Tables["DocumentManager"]);
                // The history table is written through the DocumentManagerHistory access object
                // after the document table, in one transaction that is rolled back and rethrown on
                // failure.
                daoDocumentObject.Update(DsDaten.Tables["DocumentToDocumentManagerHistory"]);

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
