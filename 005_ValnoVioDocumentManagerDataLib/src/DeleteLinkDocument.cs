/*
 * Removes links between a document and a list of objects one at a time, and can restore the
 * removed links. DeleteLink uses GetDaten to check that the document exists. For each object it
 * then loads the single link row through GetDatenLink, saves the row's values in
 * deletedLinkDataTable, deletes the row and commits through Update. RevokeDeleteLink puts the
 * saved rows back into the DocumentManagerLink table and writes them through RevokeUpdate. Both
 * loading methods clear DsDaten, so only the most recently loaded table holds rows.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
    public class DeleteLinkDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        // Content der Tabelle DocumentManager.
        private DataTable documentManagerLinkDataTable = null;
        private DataTable documentManagerDataTable = null;
        /// <summary>
        /// Holds the values of the links removed by the latest DeleteLink call, as Unchanged rows.
        /// It stays null until a link is actually deleted.
        /// </summary>
        private DataTable deletedLinkDataTable = null;

        // MetaDaten
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        /// <inheritdoc />
        public DocumentManagerBase.Result DeleteLink(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            // Resetting here means a revoke only restores links from the latest DeleteLink call.
            deletedLinkDataTable = null;

            GetDaten(new string[] { Convert.ToString(document.PK) });
            documentManagerDataTable = DsDaten.Tables["DocumentManager"];

            if (documentManagerDataTable.Rows.Count == 1)
            {
                // This is a direct cast, so a key item of another type throws
                // InvalidCastException.
                DocumentManagerBase.DeleteLinkItem tempInstance = (DocumentManagerBase.DeleteLinkItem)keyItem;

                //Delete links
                foreach (Guid key in tempInstance.DeleteLinkObjects)
                {
                    GetDatenLink(new string[] { Convert.ToString(document.PK), key.ToString()});
                    documentManagerLinkDataTable = DsDaten.Tables["DocumentManagerLink"];

                    if(documentManagerLinkDataTable.Rows.Count == 1)
                    {
                        DataRow dataRow = documentManagerLinkDataTable.Rows[0];
                        // The values are read before Delete, because a deleted row's current
                        // values can no longer be read.
                        object[] values = dataRow.ItemArray;
                        if (deletedLinkDataTable == null)
                            deletedLinkDataTable = documentManagerLinkDataTable.Clone();
                        dataRow.Delete();
                        // Each link is deleted and committed in its own transaction before the
                        // next link is looked up.
                        Update();
                        // LoadDataRow with acceptChanges set to true adds the saved values as an
                        // Unchanged row.
                        deletedLinkDataTable.LoadDataRow(values, true);
                    }
                    else
                    {
                       // A missing link stops the loop at once, but links deleted earlier stay
                       // deleted and remain in deletedLinkDataTable. Example: for objects A, B and
                       // C, where B has no link, A is deleted and recorded, NotFound is returned,
                       // and C is left alone.
                       return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.NotFound);
                    }
                }

                // An empty object list also ends here with success, and deletedLinkDataTable stays
                // null.
                return new DocumentManagerBase.Result();
            }
            else
            {
                return new DocumentManagerBase.Result(DocumentManagerBase.TransferArtErrors.UnknownError);
            }
        }

        /// <inheritdoc />
        public DocumentManagerBase.Result RevokeDeleteLink(DocumentManagerBase.Document document, DocumentManagerBase.KeyItem keyItem)
        {
            // Puts all links removed by the last DeleteLink call back into the link table.
            if (this.documentManagerLinkDataTable != null && this.deletedLinkDataTable != null)
            {
                // Clear drops any link rows currently loaded, then the saved rows are imported
                // with their Unchanged state.
                documentManagerLinkDataTable.Clear();
                foreach (DataRow deletedRow in deletedLinkDataTable.Rows)
                {
                    documentManagerLinkDataTable.ImportRow(deletedRow);
                }
                // Marking each row Modified makes it a pending change when RevokeUpdate hands the
                // table to the DocumentManagerLinkRevoke access object.
                foreach (DataRow dataRow in documentManagerLinkDataTable.Rows)
                {
                    dataRow.SetModified();
                }
                // Update() von Revoke ausführen
                RevokeUpdate();
                return new DocumentManagerBase.Result();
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
            // DeleteLink loads the DocumentManager and DocumentManagerDeleted tables only to check
            // that the document has exactly one row.
            documentManagerDataTable = null;
            DataSet tempDs = new DataSet();

            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManager", t1: true);
            IDataAccessLayerBase.IDataAccessObject dataObject2 = getDataAccessObject("DocumentManagerDeleted", t1: true);

            tempDs.Tables.Add(dataObject.GetDaten(param));
            tempDs.Tables.Add(dataObject2.GetDaten(param));

            DsDaten.Clear();

            DsDaten.Merge(tempDs);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Führt das Laden eines Owners mittels des Instanzobjektes vom Typ DataSet aus.
        /// </summary>
        /// <param name="param">Parameterarray</param>
        public void GetDatenLink(string[] param)
        {
            documentManagerDataTable = null;
            DataSet tempDs = new DataSet();

            IDataAccessLayerBase.IDataAccessObject dataObject3 = getDataAccessObject("DocumentManagerLink", t1: true);

            if(tempDs.Tables.Contains("DocumentManagerLink"))
            {
                tempDs.Tables.Remove("DocumentManagerLink");
            }

            tempDs.Tables.Add(dataObject3.GetDaten(param));

            // Clearing here also empties the DocumentManager rows loaded earlier by GetDaten.
            DsDaten.Clear();

            DsDaten.Merge(tempDs);
            DsDaten.Merge(DsMetaDaten);
        }


        /// <summary>
        /// Führt das Update in den Owner aus.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManagerLink", t1: true);

            try
            {
                // Only the link table is written, in its own transaction; on any exception
                // RollBackTran runs and the exception is rethrown.
                BeginnTran();
                dataObject.Update(DsDaten.Tables["DocumentManagerLink"]);
                CommitTran();
            }
            catch (Exception exc)
            {
                RollBackTran();
                throw exc;
            }
        }

        /// <summary>
        /// Führt das Update in den Owner aus.
        /// </summary>
        public void RevokeUpdate()
        {
            // Writes the same DsDaten link table, but through the DocumentManagerLinkRevoke access
            // object instead of DocumentManagerLink.
            IDataAccessLayerBase.IDataAccessObject dataObject = getDataAccessObject("DocumentManagerLinkRevoke", t1: true);

            try
            {
                BeginnTran();
                dataObject.Update(DsDaten.Tables["DocumentManagerLink"]);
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
