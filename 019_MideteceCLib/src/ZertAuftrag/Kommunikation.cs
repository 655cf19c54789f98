/*
 * Loads the communication entries of one object into DsDaten, viewed through a date sort and an
 * object filter on the default view, with workflow-step names as shared static metadata. GetDaten
 * stores the object and step keys, and addNewRow needs those keys; addNewRow and getLatestRow also
 * work on the table GetDaten loaded, so GetDaten has to run first. New rows are stamped with the
 * current user and step name. Update saves the table in a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.Core;
using BusinessLayerBase;

namespace Midetec.eCLib.ZertAuftrag
{
    public class Kommunikation : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// Newest entries come first unless Asc is set through the constructor or SortOrder.
        /// </summary>
        private ItemsSortOrder _sortOrder = ItemsSortOrder.Desc;

        public const string _Kommunikation = "Kommunikation";

        public enum ItemsSortOrder
        {
            Asc = 0,
            Desc = 1
        }

        public Kommunikation()
        {
        }

        public Kommunikation(ItemsSortOrder sortOrder)
        {
            _sortOrder = sortOrder;
        }


        public ItemsSortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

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
            DataSet dsMeta = DsMeta = new DataSet();
            dsMeta.Tables.Add(getDataAccessObject("WorkFlowSchrittLoc").GetDaten());
        }

        public Guid FK_Objekt { get; private set; }
        public Guid FK_WfSchritt { get; private set; }
        public Guid FK_WfSchrittFilter { get; private set; }
        public DataTable DtKommunikation
        {
            get
            {
                return DsDaten.Tables[_Kommunikation];
            }
        }

        public DataTable DtWorkFlowSchrittLoc
        {
            get
            {
                return DsMetaDaten.Tables["WorkFlowSchrittLoc"];
            }
        }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        /// <summary>
        /// Lädt Daten bzw soll sie  neu laden, wenn der der Schritt einmal da ist.
        /// </summary>
        /// <param name="fk_Objekt"></param>
        /// <param name="fk_WfSchritt">Workfow-Schritt (kann auch NULL übergeben werden, zB für neuen Zertifizierungsantrag, dann der Nächste..)</param>
        public void GetDaten(Guid fk_Objekt, Guid fk_WfSchritt)
        {
            GetDaten(fk_Objekt, fk_WfSchritt, Guid.Empty);
        }

        public void GetDaten(Guid fk_Objekt, Guid fk_WfSchritt, Guid fk_WfSchrittFilter)
        {
            FK_Objekt = fk_Objekt;
            FK_WfSchritt = fk_WfSchritt;
            FK_WfSchrittFilter = fk_WfSchrittFilter;

            // Only the object key and the filter step reach the query. The two-argument overload
            // passes Guid.Empty as the filter step.
            DataTable dt = addDsTable(_Kommunikation, fk_Objekt.ToString(), fk_WfSchrittFilter.ToString());
            // The default value gives rows created later through NewRow the current object key.
            dt.Columns["FK_Objekt"].DefaultValue = fk_Objekt;
            if (SortOrder == ItemsSortOrder.Desc)
                dt.DefaultView.Sort = "Datum DESC";
            else
                dt.DefaultView.Sort = "Datum ASC";
            // getLatestRow(int) reuses this filter and the sort, so its row order matches the
            // view.
            dt.DefaultView.RowFilter  = $"FK_Objekt = '{fk_Objekt}'";
            mergeMetadatenToDsDaten();
        }
 
        public DataRow addNewRow(string text, string name = null)
        {
            DataRow row = DtKommunikation.NewRow();
            // The key is generated on the client, so the row can be referenced before Update saves
            // it.
            row["PK_Kommunikation"] = GuidEx.NewCombGuid();
            row["Datum"] = row["TimeStamp"] = row["TimeStampAnl"] = DateTime.Now;
            row["Anmerkung"] = text;
            row["FK_WfSchritt"] = FK_WfSchritt; 
            if (FK_WfSchritt != Guid.Empty)
            {
                // Rows.Find needs the workflow-step table to come back with a primary key. An
                // unknown step leaves WorkflowSchritt unset.
                DataRow dr = DtWorkFlowSchrittLoc.Rows.Find(FK_WfSchritt);
                if (dr != null)
                    row["WorkflowSchritt"] = dr["BezeichnungLoc"];
            }

            row["FK_User"] = Midetec.eCLib.User.PK_Person;
            // An explicit name wins. Otherwise eCLib.User.FullName is used, and when that is
            // empty, the ticket user's name.
            if(string.IsNullOrWhiteSpace(name))
                name = string.IsNullOrEmpty(eCLib.User.FullName) ? BusinessBaseObject.Ticket.User.Name : eCLib.User.FullName;

            row["Name"] = name;

            // FK_User ends up as the ticket user's PK_Person, replacing the value set above. Mine
            // compares the stored value's text with that same key.
            row["FK_User"] = BusinessBaseObject.Ticket.User.PK_Person;
            if (row["FK_User"] != DBNull.Value && row["FK_User"].ToString() == BusinessBaseObject.Ticket.User.PK_Person)
                row["Mine"] = true;
            else
                row["Mine"] = false;

            row["Collapse"] = false;
            DtKommunikation.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Gibt die zu einem PK_Kommunikation gehörige DataRow zurück; der Index ist dabei immer -1.
        /// </summary>
        /// <param name="pk">Search-PK</param>
        /// <returns></returns>
        public Tuple<int, DataRow> getLatestRow(Guid pk)
        {
            if (pk != Guid.Empty)
            {
                DataRow dr = DtKommunikation.Rows.Find(pk);
        
                if (dr != null)
                {
                    // Rows.Find needs PK_Kommunikation to be the table's primary key. An empty key
                    // or an unknown key returns (-1, null).
                    return new Tuple<int, DataRow>(-1, dr);
                 }
            }
            return new Tuple<int, DataRow>(-1, null);
        }

        /// <summary>
        /// Gibt die "idx"-ste row zurück, wenn negativ, dann, von hinten gezählt, sonst, wenn greater than available index, "weiter Blätterung"
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public Tuple<int, DataRow> getLatestRow(int idx)
        {
            DataTable dt = DtKommunikation;
            // Select with the view's filter and sort produces the same rows in the same order as
            // the default view.
            DataRow[] drs = dt.Select(dt.DefaultView.RowFilter, dt.DefaultView.Sort);
            
            if (drs.Length != 0)
            {
                // Wraps the index. With 3 rows, idx -1 gives (-1 + 3) % 3 = 2, the last row, and
                // idx 4 gives 7 % 3 = 1.
                idx = (idx + drs.Length) % drs.Length;
                return new Tuple<int, DataRow>(idx, drs[idx]);
            }
            return new Tuple<int, DataRow>(-1, null);
        }

        public void Update()
        {
            // The save runs inside a transaction. Any failure rolls it back and rethrows.
            IDataAccessObject da = getDataAccessObject(_Kommunikation, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[_Kommunikation]);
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
