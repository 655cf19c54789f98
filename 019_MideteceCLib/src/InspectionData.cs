/*
 * Loads inspection data for stores into the shared data set in two views, ongoing and finished.
 * Each view runs four queries for items, contacts, client representatives and inspector
 * representatives. It collects their tables in a temporary data set, then replaces DsDaten's rows
 * with them and merges the lookup data back. Update writes the table named GetActionItemStore in
 * one transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class InspectionData : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public InspectionData()
        {
        }

        public override void GetMetaDaten()
        {
            // The lookup set of this type is empty, so merging it back adds no rows.
            DataSet dsHlfDaten = new DataSet();
            this.DsMeta = dsHlfDaten;
        }

        public void GetDatenOngoing(string stores, string seasons)
        {
            try
            {
                DataSet dtsAllDaten = new DataSet();

                // Only the items query takes seasons; the contact and representative queries are
                // filtered by stores alone.
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("GetInspectionDataOngoingItems");
                DataTable tabItems = dao.GetDaten(new string[] { stores, seasons });
                // Tables keep the names the data access layer gives them, so two results with the
                // same non-empty name would make Tables.Add throw.
                dtsAllDaten.Tables.Add(tabItems);

                IDataAccessLayerBase.IDataAccessObject daoOngoingContact = this.getDataAccessObject("GetInspectionDataOngoingContact");
                DataTable tabContact = daoOngoingContact.GetDaten(new string[] { stores });
                dtsAllDaten.Tables.Add(tabContact);

                IDataAccessLayerBase.IDataAccessObject daoClientsRepresentative = this.getDataAccessObject("GetInspectionDataOngoingClientsRepresentatives");
                DataTable tabClientsRepresentative = daoClientsRepresentative.GetDaten(new string[] { stores });
                dtsAllDaten.Tables.Add(tabClientsRepresentative);

                IDataAccessLayerBase.IDataAccessObject daoInspectorRepresentative = this.getDataAccessObject("GetInspectionDataOngoingInspectorsRepresentatives");
                DataTable tabInspectorloieRepresentative = daoInspectorRepresentative.GetDaten(new string[] { stores });
                dtsAllDaten.Tables.Add(tabInspectorloieRepresentative);

                // Clear empties every table in DsDaten but keeps its tables, so the merge refills
                // them and adds any new ones. Lookup data is merged back afterwards because Clear
                // removed it as well.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dtsAllDaten);
                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With a date, each of the four queries gets it as a second parameter, turned into text by
        /// DateTime.ToString in the current culture; without one, only stores is passed.
        /// </summary>
        public void GetDatenFinished(string stores, DateTime? dateTime = null)
        {
            try
            {
                DataSet dtsAllDaten = new DataSet();

                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("GetInspectionDataFinishedItems");
                if (dateTime.HasValue)
                {
                    DataTable tabItems = dao.GetDaten(new string[] { stores, dateTime.ToString() });
                    dtsAllDaten.Tables.Add(tabItems);
                }
                else
                {
                    DataTable tabItems = dao.GetDaten(new string[] { stores });
                    dtsAllDaten.Tables.Add(tabItems);
                }

                IDataAccessLayerBase.IDataAccessObject daoFinishedContact = this.getDataAccessObject("GetInspectionDataFinishedContact");
                if (dateTime.HasValue)
                {
                    DataTable tabContact = daoFinishedContact.GetDaten(new string[] { stores, dateTime.ToString() });
                    dtsAllDaten.Tables.Add(tabContact);
                }
                else
                {
                    DataTable tabContact = daoFinishedContact.GetDaten(new string[] { stores });
                    dtsAllDaten.Tables.Add(tabContact);
                }

                IDataAccessLayerBase.IDataAccessObject daoClientsRepresentative = this.getDataAccessObject("GetInspectionDataFinishedClientsRepresentatives");
                if (dateTime.HasValue)
                {
                    DataTable tabClientsRepresentative = daoClientsRepresentative.GetDaten(new string[] { stores, dateTime.ToString() });
                    dtsAllDaten.Tables.Add(tabClientsRepresentative);
                }
                else
                {
                    DataTable tabClientsRepresentative = daoClientsRepresentative.GetDaten(new string[] { stores });
                    dtsAllDaten.Tables.Add(tabClientsRepresentative);
                }                

                IDataAccessLayerBase.IDataAccessObject daoInspectorRepresentative = this.getDataAccessObject("GetInspectionDataFinishedInspectorsRepresentatives");
                if (dateTime.HasValue)
                {
                    DataTable tabInspectorRepresentative = daoInspectorRepresentative.GetDaten(new string[] { stores, dateTime.ToString() });
                    dtsAllDaten.Tables.Add(tabInspectorRepresentative);
                }
                else
                {
                    DataTable tabInspectorRepresentative = daoInspectorRepresentative.GetDaten(new string[] { stores });
                    dtsAllDaten.Tables.Add(tabInspectorRepresentative);
                }

                this.DsDaten.Clear();
                this.DsDaten.Merge(dtsAllDaten);
                this.DsDaten.Merge(this.DsMetaDaten);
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
        /// Saves the pending changes of the GetActionItemStore table in one transaction, and rolls
        /// back and rethrows on failure.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("GetActionItemStore");

                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["GetActionItemStore"]);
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
