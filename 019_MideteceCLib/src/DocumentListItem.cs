/*
 * Loads document list data into the shared DsDaten set through named data access procedures and
 * saves document assignments in a transaction. Each of the three loaders builds a fresh DataSet
 * from one to three procedure results, clears DsDaten, merges the new tables and then merges the
 * metadata set, so the rows an earlier load left are dropped. GetSystemfilekategorien reads a
 * lookup straight into a dictionary without touching DsDaten.
 */
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib
{
    public class DocumentListItem : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the metadata set is shared by every DocumentListItem instance in the process
        /// rather than held per object.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Ermöglicht jeder Klasse die Einrichtung eines zu verwendenden Metadatenobjektes (statisch).
        /// </summary>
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

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public DocumentListItem()
            : base()
        {
        }

        /// <summary>
        /// Holt die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the shared metadata with an empty DataSet, which affects all instances.
            DsMeta = new DataSet();
            DataSet dsTemp = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(Guid documentId)
        {
            try
            {
                var ds = new DataSet();
                IDataAccessLayerBase.IDataAccessObject daoRechGrd = getDataAccessObject("GetClientDocument");
                ds.Tables.Add(daoRechGrd.GetDaten(documentId.ToString()));
                IDataAccessLayerBase.IDataAccessObject daoRevision = getDataAccessObject("GetClientDocumentItems");
                ds.Tables.Add(daoRevision.GetDaten(documentId.ToString()));

                // Clearing first drops the rows of earlier loads; Merge then adds the two
                // procedure results and the metadata tables on top.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Dictionary<int, string> GetSystemfilekategorien()
        {
            Dictionary<int, string> systemfileKategories = new Dictionary<int, string>();
            var dao = getDataAccessObject("FileManagerFormToSTDenorm");
            // Each row contributes its FK_ST as key and Bezeichnung as text. A repeated FK_ST
            // makes Dictionary.Add throw, and a null FK_ST makes Field<int> throw, while a null
            // Bezeichnung is stored as null.
            var dt = dao.GetDaten("62");
            foreach (DataRow r in dt.Rows)
            {
                systemfileKategories.Add(r.Field<int>("FK_ST"), r.Field<string>("Bezeichnung"));
            }
            return systemfileKategories;
        }

        /// <summary>
        /// Works like GetDaten(Guid) but loads only the item procedure, so the document header
        /// result is not part of DsDaten afterwards.
        /// </summary>
        public void GetDatenItem(Guid documentId)
        {
            try
            {
                var ds = new DataSet();
                IDataAccessLayerBase.IDataAccessObject daoRevision = getDataAccessObject("GetClientDocumentItems");
                ds.Tables.Add(daoRevision.GetDaten(documentId.ToString()));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// storeIds goes to all three procedures and seasons only to the inspection number query;
        /// both are passed through unchanged.
        /// </summary>
        public void GetDaten(string storeIds, string seasons)
        {
            try
            {
                var ds = new DataSet();
                IDataAccessLayerBase.IDataAccessObject daoMail = getDataAccessObject("GetDocumentListItems");
                ds.Tables.Add(daoMail.GetDaten(storeIds));
                IDataAccessLayerBase.IDataAccessObject daoInspectionNumbers = getDataAccessObject("GetDocumentListItemsInspectionNumbers");
                ds.Tables.Add(daoInspectionNumbers.GetDaten(storeIds, seasons));
                IDataAccessLayerBase.IDataAccessObject daoInspectionNumberDocuments = getDataAccessObject("GetDocumentListItemsInspectionNumbersDocuments");
                ds.Tables.Add(daoInspectionNumberDocuments.GetDaten(storeIds));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {

        }

        /// <summary>
        /// Erstellt eine Aktion mit einem Vorgang, der die zugeordneten Dokumente speichert
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PostActionItemDocument");

                // Only the save runs inside the transaction; on any error it is rolled back and
                // the exception is rethrown.
                BeginnTran();
                dao.Update(DsDaten.Tables["PostActionItemDocument"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
