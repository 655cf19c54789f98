/*
 * Data access layer for quotation generation jobs and their per-person items, keeping loaded
 * tables in the inherited DsDaten under the STR_ table names. GetMetaDaten fills a static DsMeta,
 * shared by every instance, with invoice templates, document templates and concert seasons for the
 * current client. CreateJob and CreateJobItems insert new rows. GetJob and GetJobItems load rows
 * into DsDaten, where DT_QuotationGenJob and DT_QuotationGenJobItem expose them, and UpdateJob and
 * UpdateItems write those same tables back inside a transaction. So a caller has to load through
 * GetJob or GetJobItems before editing rows and saving with UpdateJob or UpdateItems.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase;
using Midetec.Core;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCInterfaces;
using ValnoVio.eCLib;
using IDataAccessLayerBase;
using Midetec.eCLib.Quotation;
using IDataAccessObject = IDataAccessLayerBase.IDataAccessObject;
using ProzedurParameter = IDataAccessLayerBase.ProzedurParameter;

namespace Midetec.eCLib.Reminder.SAIQuotationGenerateJob
{
    public class QuotationGenJob : eCDataLib, IDataLib
    {
        // IDataLib: loads all quotation generation jobs.
        void IDataLib.GetDaten(string[] param) { GetAllJobs(); }


        const string STR_QuotationGenJob = "QuotationGenJob";
        const string STR_QuotationGenJobItem = "QuotationGenJobItem";
        const string STR_QuotationGenJobItemServices = "QuotationGenJobItemServices";
        const string STR_RechnungVorlageCmb = "RechnungVorlageCmb";
        const string STR_DocumentVorlagen = "DocumentVorlagen";

        /// <summary>
        /// Looks up the table by name in DsDaten, so it is null until GetJob or GetAllJobs has
        /// added it.
        /// </summary>
        public DataTable DT_QuotationGenJob
        {
            get { return DsDaten.Tables[STR_QuotationGenJob]; }
        }

        public DataTable DT_QuotationGenJobItem
        {
            get { return DsDaten.Tables[STR_QuotationGenJobItem]; }
        }

        /// <summary>
        /// Static, so the metadata set is shared across all QuotationGenJob instances and every
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // Replaces the shared metadata set with a fresh one before refilling it, so tables
            // from a previous call do not linger.
            DsMeta = new System.Data.DataSet();

            //Formularvorlagen im Kombobox holen.
            var dsMeta = DsMeta;
            IDataAccessObject iDMO = getDataAccessObject(STR_RechnungVorlageCmb);
            var dt = iDMO.GetDaten(new string[] { BusinessBaseObject.Ticket.User.FK_Client.ToString() });
            // Merge copies every template row but not the view, so the merged table gets the filter
            // that hides inbound invoice templates.
            dt.DefaultView.RowFilter = $"Eingangsrechnung = 0";
            dsMeta.Merge(dt);
            dsMeta.Tables[dt.TableName].DefaultView.RowFilter = $"Eingangsrechnung = 0";


            IDataAccessObject iDMO2 = getDataAccessObject(STR_DocumentVorlagen);
            // Three parameters: null in the first slot, the current client key, and the
            // Rechnung_ZBS default form converted to its integer value.
            var dt2 = iDMO2.GetDaten(new string[] { null, BusinessBaseObject.Ticket.User.FK_Client.ToString(), (((int)DefaultRecords.DefaultForm.Rechnung_ZBS)).ToString() });
            dsMeta.Merge(dt2);

            //Alle Konzertsaisonen holen.
            dsMeta.Merge(GetAlleKonZertSaisonen("KonzertSaison"));

        }

        /// <summary>
        /// Runs the eCert_QuotationGenJobSaison@Sel procedure for the job and returns its scalar
        /// result as a Guid, or Guid.Empty when CompareEx.IsNull reports no value.
        /// </summary>
        public Guid GetOrderKonzertSaison(Guid PK_QuotationGenJob)
        {
            var result =
                ExecuteProcedurScalar("eCert_QuotationGenJobSaison@Sel", new ProzedurParameter("@PK_QuotationGenJob", PK_QuotationGenJob));
            if (CompareEx.IsNull(result))
                return Guid.Empty;

            // A non-null result that is not a Guid throws InvalidCastException here.
            return (Guid)result;


        }

        /// <summary>
        /// Inserts one item row per person key in a single BulkUpdate; an empty list adds no rows,
        /// and a person listed twice gets two items.
        /// </summary>
        public void CreateJobItems(Guid PK_QuotationGenJob, List<Guid> personList)
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJobItem);
            // A newly generated Guid can match no existing job, so the table is used only for its
            // columns and as the target for new rows.
            DataTable dt = iDMO.GetDaten(new [] { Guid.NewGuid().ToString() });

            foreach (Guid PK_Person in personList)
            {
                var row = dt.NewRow();
                // Each item gets a comb Guid key, while the job key is taken from the caller.
                row["PK_QuotationGenJobItem"] = GuidEx.NewCombGuid();
                row["FK_QuotationGenJob"] = PK_QuotationGenJob;
                row["FK_Person"] = PK_Person;
                dt.Rows.Add(row);
            }

            iDMO.BulkUpdate(dt);
        }

        /// <summary>
        /// Inserts one job row with the given key, template, report template and season; there is
        /// no transaction here, unlike UpdateJob.
        /// </summary>
        public void CreateJob(Guid PK_QuotationGenJob, Guid FK_KonzertSaison, Guid FK_Rechnungsvorlage, Guid FK_ReportTemplate)
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJob);
            DataTable dt = iDMO.GetDaten(new[] { "0", Guid.NewGuid().ToString() });

            var row = dt.NewRow();
            row["PK_QuotationGenJob"] = PK_QuotationGenJob;
            row["FK_Rechnungsvorlage"] = FK_Rechnungsvorlage;
            row["FK_ReportTemplate"] = FK_ReportTemplate;
            row["FK_KonzertSaison"] = FK_KonzertSaison;
            dt.Rows.Add(row);
            iDMO.Update(dt);
        }

        /// <summary>
        /// Used by IDataLib.GetDaten: loads the job table with the "0" selector and an item table
        /// for a random job key into DsDaten.
        /// </summary>
        public void GetAllJobs()
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJob);
            IDataAccessObject iDMO2 = getDataAccessObject(STR_QuotationGenJobItem);
            addDsTable(iDMO.GetDaten(new[] { "0" }));
            addDsTable(iDMO2.GetDaten(new[] { Guid.NewGuid().ToString() }));
        }

        /// <summary>
        /// The "1" selector is the one doJob treats as pending jobs; the table is returned without
        /// being added to DsDaten.
        /// </summary>
        public DataTable GetPendingJobs()
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJob);
            return iDMO.GetDaten(new[] { "1" });
        }

        /// <summary>
        /// Loads one job into DsDaten and returns its first row, or null when nothing was found, so
        /// callers must check for null.
        /// </summary>
        public DataRow GetJob(Guid PK_QuotationGenJob)
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJob);
            addDsTable(iDMO.GetDaten(new[] { "0", PK_QuotationGenJob.ToString() }));
            if (DT_QuotationGenJob.Rows.Count > 0) return DT_QuotationGenJob.Rows[0];
            return null;
        }

        /// <summary>
        /// Adds the items of one job to DsDaten and returns that table, so edits to its rows are
        /// what UpdateItems later saves.
        /// </summary>
        public DataTable GetJobItems(Guid PK_QuotationGenJob)
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJobItem);
            return addDsTable(iDMO.GetDaten(new[] { PK_QuotationGenJob.ToString() }));
        }

        /// <summary>
        /// Returns the services for one item directly, without storing them in DsDaten.
        /// </summary>
        public DataTable GetJobItemServices(Guid PK_QuotationGenJobItem)
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJobItemServices);
            return iDMO.GetDaten(new[] { PK_QuotationGenJobItem.ToString() });
        }

        public void Update()
        {

        }

        /// <summary>
        /// Saves DT_QuotationGenJob in a transaction; on any failure it rolls back and rethrows, so
        /// callers see the original exception.
        /// </summary>
        public void UpdateJob()
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJob, true);
            try
            {
                BeginnTran();
                iDMO.Update(DT_QuotationGenJob);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// Same transaction pattern as UpdateJob, for the item table; doJob calls it after each
        /// item so progress is persisted item by item.
        /// </summary>
        public void UpdateItems()
        {
            IDataAccessObject iDMO = getDataAccessObject(STR_QuotationGenJobItem, true);
            try
            {
                BeginnTran();
                iDMO.Update(DT_QuotationGenJobItem);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }
    }
}
