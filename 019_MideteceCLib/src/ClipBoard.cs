/*
 * Loads clipboard types, the clipboards assigned to them and their items, and shows one type at a
 * time by setting DefaultView row filters. GetDaten fills the tables, sets defaults for new
 * assignment rows, and then filters both views to Guid.Empty. With that key, only rows whose own
 * primary key is also the empty Guid show. Items are fetched per type on demand. Update saves only
 * the clipboard-to-type assignments.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class ClipBoard : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get
            {
                return ClipBoard._dsMeta;
            }
            set
            {
                ClipBoard._dsMeta = value;
            }
        }
        public ClipBoard() { }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject daoCBTypes = getDataAccessObject("ClipBoardTypes");
            IDataAccessLayerBase.IDataAccessObject daoCBZuCBTypes = getDataAccessObject("ClipBoardZuClipBoardTypes");
            DsDaten.Merge(daoCBTypes.GetDaten());
            DsDaten.Merge(daoCBZuCBTypes.GetDaten());
            if (DsDaten.Tables.Contains("ClipBoardZuClipBoardTypes"))
            {
                DataTable dt = DsDaten.Tables["ClipBoardZuClipBoardTypes"];
                if (dt.Columns.Contains("TimeStamp"))
                    dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                if (dt.Columns.Contains("TimeStampAnl"))
                    dt.Columns["TimeStampAnl"].DefaultValue = DateTime.Now;
                if (dt.Columns.Contains("FK_User"))
                    dt.Columns["FK_User"].DefaultValue = User;
                if (dt.Columns.Contains("FK_UserAnl"))
                    dt.Columns["FK_UserAnl"].DefaultValue = User;
                if (dt.Columns.Contains("Del"))
                    dt.Columns["Del"].DefaultValue = false;
            }
            // Must run after the assignment table is loaded, because GetClipBoardsZuClipBoardTypes
            // filters that table without fetching it.
            GetClipBoardsZuClipBoardTypes(Guid.Empty);
            GetClipBoardItemsZuClipBoardTypes(Guid.Empty);
        }
        public void GetClipBoardItemsZuClipBoardTypes(Guid PK_ClipBoardTypes)
        {
            // Items are fetched only when the table is missing or holds no row for this type. A
            // type with no items is therefore queried again on every call.
            if (!DsDaten.Tables.Contains("ClipBoardItemsZuClipBoardTypes") || DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Select("FK_ClipBoardTypes = '" + PK_ClipBoardTypes.ToString() + "'").Length == 0)
            {
                IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("ClipBoardItemsZuClipBoardTypes");
                DsDaten.Merge(dataAccessObject.GetDaten(new string[]
		{
			PK_ClipBoardTypes.ToString()
		}));
            }
            // The filter quotes the Guid string, e.g. FK_ClipBoardTypes = '1b2c…'; views of other
            // types are hidden but their cached rows stay.
            DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].DefaultView.RowFilter = "FK_ClipBoardTypes = '" + PK_ClipBoardTypes.ToString() + "'";
            // For the empty Guid, the extra key clause leaves only a row whose primary key is
            // itself the empty Guid.
            if (PK_ClipBoardTypes == Guid.Empty)
            {
                DataView defaultView = DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].DefaultView;
                string rowFilter = defaultView.RowFilter;
                string str = " and PK_ClipBoardItemsZuClipBoardTypes = '";
                Guid empty = Guid.Empty;
                defaultView.RowFilter = rowFilter + str + empty.ToString() + "'";
            }
        }
        public void GetClipBoardsZuClipBoardTypes(Guid PK_ClipBoardTypes)
        {
            // No fetch happens here; the table must already be in DsDaten from GetDaten, or the
            // indexer yields null.
            DsDaten.Tables["ClipBoardZuClipBoardTypes"].DefaultView.RowFilter = "FK_ClipBoardTypes = '" + PK_ClipBoardTypes.ToString() + "'";
            if (PK_ClipBoardTypes == Guid.Empty)
            {
                DataView defaultView = DsDaten.Tables["ClipBoardZuClipBoardTypes"].DefaultView;
                string rowFilter = defaultView.RowFilter;
                string str = " and PK_ClipBoardZuClipBoardTypes = '";
                Guid empty = Guid.Empty;
                defaultView.RowFilter = rowFilter + str + empty.ToString() + "'";
            }
        }
        public void Update()
        {
            // Types and items are read-only here; only assignment changes are written, in one
            // transaction rolled back on error.
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("ClipBoardZuClipBoardTypes", true);
            try
            {
                BeginnTran();
                dataAccessObject.Update(DsDaten.Tables["ClipBoardZuClipBoardTypes"]);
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
