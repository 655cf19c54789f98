/*
 * Loads, filters and saves the quotation search list and the compose template list. These live as
 * named tables in DsDaten, while status lookups and templates live in the meta DataSet. Search and
 * SearchComposeTemplates fill the tables, and Refresh updates one quotation's row in place.
 * SetStatus changes a row and saves at once through Update, which writes the search table inside a
 * transaction. The meta DataSet is held in a static field, so it is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.Core;
using System.Data.SqlClient;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Quotation
{
    public class QuotationSearch : eCDataLib, IDataLib
    {
        public const string STR_QuotationSearch = "QuotationSearch";
        public const string STR_QuotationComposeTemplateSearch = "QuotationComposeTemplateSearch";
        public const string STR_QuotationTemplate = "QuotationTemplate";

        //-------------------------------
        // Datensatzvorlage für statische DataSets
        //-------------------------------
        private static DataSet _dsMeta;
        /// <summary>
        /// Backed by the static _dsMeta, so replacing it in GetMetaDaten affects every
        /// QuotationSearch instance.
        /// </summary>
        protected override DataSet _DsMeta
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

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            ds.Tables.Add(GetHilfsDatenLeer("QuotationStatus", StDeletedRow.Show));
        }

        //------------------------------------------------------------
        // Properties für die View
        //-------------------------------------------------------------
        public DataTable DT_QuotationSearch
        {
            get
            {
                return this.DsDaten.Tables[STR_QuotationSearch];
            }
        }

        public DataTable DT_QuotationComposeTemplateSearch
        {
            get
            {
                return this.DsDaten.Tables[STR_QuotationComposeTemplateSearch];
            }
        }

        public void GetQuotationStatusFilter(QuotationType quotationType)
        {
            // PK_ST 0 is always kept. The other statuses depend on the type: quotation types get
            // draft, active, copied and expired, and any other type gets order, active order, won
            // and lost.
            var filter = "PK_ST = 0 ";

            if (quotationType == QuotationType.Quotation)
                filter += " or PK_ST = " + (int)QuotationStatus.Draft + " or PK_ST = " + (int)QuotationStatus.Active + " or PK_ST = " + (int)QuotationStatus.Copied +
                    " or PK_ST = " + (int)QuotationStatus.Expired;
            else
                filter += " or PK_ST = " + (int)QuotationStatus.Order + " or PK_ST = " + (int)QuotationStatus.ActiveOrder + " or PK_ST = " + (int)QuotationStatus.Won
                    + " or PK_ST = " + (int)QuotationStatus.Lose;

            var result = new DataView(DsMeta.Tables["hilQuotationStatus"], filter, "", DataViewRowState.CurrentRows).ToTable();
            result.TableName = "hilQuotationStatusFilter";
            // Clears the earlier filter rows before merging, so a filter for a different type does
            // not keep old statuses.
            if (DsDaten.Tables.Contains(result.TableName)) DsDaten.Tables[result.TableName].Rows.Clear();
            DsDaten.Merge(result);
        }

        /// <summary>
        /// Reloads one quotation by ID and adds, replaces or removes its row in the loaded search
        /// table.
        /// </summary>
        public void Refresh(Guid FK_Person, Guid ID_Quotation, int FK_Mandant)
        {
            IDataAccessObject obj = getDataAccessObject(STR_QuotationSearch);
            // Uses the same positional layout as Search, with the quotation ID in the fourth slot
            // and the status and type left null.
            DataTable dt = obj.GetDaten(FK_Person.ToSelParamStr(), null, null, ID_Quotation.ToSelParamStr(), FK_Mandant.ToString());
            var filter = $"ID_Quotation = '{ID_Quotation}'";

            var aktuell = DsDaten.Tables[STR_QuotationSearch];

            var newRow = dt.Select(filter).FirstOrDefault();
            var oldRow = aktuell.Select(filter).FirstOrDefault();

            if (newRow == null)
            {
                if (oldRow != null)
                {
                    // AcceptChanges right after Delete removes the row locally, with no pending
                    // delete left for Update to send.
                    oldRow.Delete();
                    oldRow.AcceptChanges();
                }
                return;
            }

            if (oldRow != null)
            {
                // Copies the fresh values over the existing row in place.
                oldRow.ItemArray = newRow.ItemArray;
            }
            else
            {
                aktuell.ImportRow(newRow);
            }
        }

        public void SearchComposeTemplates(string filter, int FK_Mandant)
        {
            addDsTable(STR_QuotationComposeTemplateSearch, STR_QuotationComposeTemplateSearch, true, false, filter, FK_Mandant.ToString());
        }

        public void Search(Guid FK_Person, Guid FK_AuditProject, int? FK_QuotationStatus, QuotationType? type, int FK_Mandant)
        {
            // The fourth argument, which Refresh uses for a single quotation ID, is null here, so
            // the whole filtered list is loaded.
            addDsTable(STR_QuotationSearch, STR_QuotationSearch, true, false, 
                FK_Person.ToSelParamStr(), 
                FK_QuotationStatus.HasValue ? FK_QuotationStatus.Value.ToString(): null, 
                type.HasValue ? ((int)type.Value).ToString() : null,
                null,
                FK_Mandant.ToString(),
                FK_AuditProject.ToSelParamStr());
        }

        /// <summary>
        /// Sets the status and its display name from hilQuotationStatus. Active and active order
        /// record the activating user and time, and Won records the order date and user. It then
        /// saves the whole search table right away.
        /// </summary>
        public void SetStatus(DataRow row, QuotationStatus status, Dictionary<string, object> args = null)
        {
            row["FK_QuotationStatus"] = status;
            row["QuotationStatus"] = DsMeta.Tables["hilQuotationStatus"].Rows.Find(status)["Bezeichnung"];

            if (status == QuotationStatus.Active || status == QuotationStatus.ActiveOrder)
            {
                row["FK_UserActivated"] = Midetec.eCLib.User.PK_Person;
                row["UserActivated"] = Midetec.eCLib.User.FullName;
                row["TimeStampActivated"] = DateTime.Now;
            }
            if (status == QuotationStatus.Won)
            {
                row["OrderDate"] = DateTime.Now.Date;
                row["FK_UserOrder"] = Midetec.eCLib.User.PK_Person;
                row["UserOrder"] = Midetec.eCLib.User.FullName;
            }
            Update();
        }

        private void GetQuotationTemplates(int FK_Mandant)
        {
            addDsTable(STR_QuotationTemplate, STR_QuotationTemplate, false, FK_Mandant.ToString());

            if (DsMeta.Tables.Contains(STR_QuotationTemplate)) DsMeta.Tables[STR_QuotationTemplate].Rows.Clear();
            // Keeps a copy of the templates in the shared meta DataSet, after clearing its old
            // rows so a repeated load does not add duplicates.
            DsMeta.Merge(DsDaten.Tables[STR_QuotationTemplate]);
        }


        //-------------------------------
        // Daten holen
        //-------------------------------
        public void GetDaten(string[] param)
        {
            // Data is loaded through Search, Refresh and SearchComposeTemplates instead.
            throw new NotSupportedException();
        }


        //-------------------------------
        // Daten Speichern
        //-------------------------------
        public void Update()
        {
            IDataAccessObject lu = getDataAccessObject(STR_QuotationSearch, true);
            try
            {
                // Runs the save inside a transaction. Any exception rolls it back and is then
                // rethrown to the caller.
                this.BeginnTran();
                lu.Update(this.DsDaten.Tables[STR_QuotationSearch]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Saves the compose template table the same way, through the data access object named
        /// QuotationSearch.
        /// </summary>
        public void UpdateCompose()
        {
            IDataAccessObject lu = getDataAccessObject(STR_QuotationSearch, true);
            try
            {
                this.BeginnTran();
                lu.Update(this.DsDaten.Tables[STR_QuotationComposeTemplateSearch]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
    }
}
