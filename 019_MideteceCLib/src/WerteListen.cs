/*
 * Edits value lists, their items, WerteListenItemsLoc rows and alternative codes, all held in
 * DsDaten. GetDaten loads the lists plus initial sets of the other tables and sets column
 * defaults. The Get methods for items, Loc rows and codes fetch rows for a key only when none are
 * cached, then filter the default view. Update saves all four tables in one transaction and then
 * runs a parent check; if anything fails it rolls back and restores the pending edits.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class WerteListen : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }

        }

        public WerteListen()
        {

        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            // A null parameter is replaced by a single 0, so param[0] can be read below.
            if (param == null)
                param = new string[] { "0" };
            IDataAccessLayerBase.IDataAccessObject doWertelisten = getDataAccessObject("WerteListen");
            IDataAccessLayerBase.IDataAccessObject doWertelistenItems = getDataAccessObject("WerteListenItems");
            IDataAccessLayerBase.IDataAccessObject doWertelistenItemsLoc = getDataAccessObject("WerteListenItemsLoc");
            IDataAccessLayerBase.IDataAccessObject doAternativcodes = getDataAccessObject("AlterNativerCodeZuTable");
            // Set before this object's GetDaten call; GetWerteListenItemsLoc sets it the same way.
            doWertelistenItemsLoc.SetPrimaryCol = false;
            DsDaten.Merge(doWertelisten.GetDaten(param));
            // Items use the first parameter as their last argument, while the Loc rows and
            // alternative codes start from -1 keys.
            DsDaten.Merge(doWertelistenItems.GetDaten("-1", "0", param[0]));
            DsDaten.Merge(doWertelistenItemsLoc.GetDaten("-1", "-1"));
            DsDaten.Merge(doAternativcodes.GetDaten(null, "-1", "ST"));

            // These settings need all three tables to be present after the merges. New items
            // default to being usable as parents with parent 0, and OriginalBezeichnung must be
            // filled in.
            DsDaten.Tables["WerteListen"].Columns["FK_StArtParent"].DefaultValue = 0;
            DsDaten.Tables["WerteListenItems"].Columns["UseAsParent"].DefaultValue = true;
            DsDaten.Tables["WerteListenItems"].Columns["FK_StParent"].DefaultValue = 0;
            DsDaten.Tables["WerteListenItems"].Columns["OriginalBezeichnung"].AllowDBNull = false;
            DsDaten.Tables["AlterNativerCodeZuTable"].Columns["Table"].DefaultValue = "ST";
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doWertelisten = getDataAccessObject("WerteListen", true);
            IDataAccessLayerBase.IDataAccessObject doWertelistenItems = getDataAccessObject("WerteListenItems", true);
            IDataAccessLayerBase.IDataAccessObject doWertelistenItemsLoc = getDataAccessObject("WerteListenItemsLoc", true);
            IDataAccessLayerBase.IDataAccessObject doAternativcodes = getDataAccessObject("AlterNativerCodeZuTable", true);
            // The copies keep the pending row states, so the catch block can put back unsaved
            // edits after a rollback.
            DataTable savedListen = DsDaten.Tables["WerteListen"].Copy();
            DataTable savedItems = DsDaten.Tables["WerteListenItems"].Copy();
            DataTable savedCodes = DsDaten.Tables["AlterNativerCodeZuTable"].Copy();

            try
            {
                BeginnTran();
                DataTable processedRows = DsDaten.Tables["WerteListenItems"].Copy();
                doWertelisten.Update(DsDaten.Tables["WerteListen"]);
                doWertelistenItems.Update(DsDaten.Tables["WerteListenItems"]);
                doAternativcodes.Update(DsDaten.Tables["AlterNativerCodeZuTable"]);
                // Runs after the items are written and before the Loc rows, so each Loc row takes
                // the item's PK_ST as it stands after that write.
                WriteNewPK_St();
                doWertelistenItemsLoc.Update(DsDaten.Tables["WerteListenItemsLoc"]);
                // The check runs inside the same transaction. Any returned row resets the items
                // table and aborts the save with STParentValidationException.
                DataSet dsResult = ExecuteProcedurDS("eCert_WerteListenItemsValidParents@Sel", new IDataAccessLayerBase.ProzedurParameter[0], null, Trans);
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    DsDaten.Tables["WerteListenItems"].Rows.Clear();
                    DsDaten.Tables["WerteListenItems"].Merge(processedRows, false);
                    throw new STParentValidationException(dsResult.Tables[0]);
                }

                CommitTran();
            }
            catch (Exception ex)
            {
                // WerteListenItemsLoc has no snapshot; it is emptied in finally.
                RollBackTran();
                RestoreTable(savedListen);
                RestoreTable(savedItems);
                RestoreTable(savedCodes);
                throw ex;
            }
            finally
            {
                // Runs after success and failure alike, so callers must reload Loc rows through
                // GetWerteListenItemsLoc.
                DsDaten.Tables["WerteListenItemsLoc"].Clear();
            }
        }

        public void GetWerteListenItems(string PK_STArt, bool SetAsRowFilter, bool IgnoreModul = false)
        {
            DataTable dt = DsDaten.Tables["WerteListenItems"];
            // The key goes into the filter without quotes, so it must be a numeric string.
            DataRow[] rows = dt.Select("FK_StArt = " + PK_STArt);
            if (rows.Length == 0)
            {
                IDataAccessLayerBase.IDataAccessObject doWertelistenItems = getDataAccessObject("WerteListenItems");
                // IgnoreModul is sent as the text True or False.
                DataTable dtWertelistenItems = doWertelistenItems.GetDaten(PK_STArt, "0", IgnoreModul.ToString());
                DsDaten.Merge(dtWertelistenItems);
            }
            if (SetAsRowFilter)
                DsDaten.Tables["WerteListenItems"].DefaultView.RowFilter = "FK_StArt = " + PK_STArt;
        }

        public void GetWerteListenItemsLoc(string PK_ST, string PK_StArt)
        {
            DataTable dt = DsDaten.Tables["WerteListenItemsLoc"];
            DataRow[] rows = dt.Select("FK_ST = " + PK_ST + " and FK_StArt = " + PK_StArt);
            if (rows.Length == 0)
            {
                IDataAccessLayerBase.IDataAccessObject doWertelistenItemsLoc = getDataAccessObject("WerteListenItemsLoc");
                doWertelistenItemsLoc.SetPrimaryCol = false;
                DataTable dtWertelistenItemsLoc = doWertelistenItemsLoc.GetDaten(PK_ST, PK_StArt);
                DsDaten.Merge(dtWertelistenItemsLoc);
            }
            DsDaten.Tables["WerteListenItemsLoc"].DefaultView.RowFilter = "FK_ST = " + PK_ST + " and FK_StArt = " + PK_StArt;
        }

        public void GetAlternativerCodeZuNummer(string pkSt)
        {
            IDataAccessLayerBase.IDataAccessObject doNeu = getDataAccessObject("AlterNativerCodeZuTable");
            // FKInt is compared as a quoted string, unlike the numeric filters above.
            DataRow[] rows = DsDaten.Tables["AlterNativerCodeZuTable"].Select("FKInt = '" + pkSt + "'");
            if (rows.Length == 0)
            {
                DsDaten.Merge(doNeu.GetDaten(null, pkSt, "ST"));
            }
            DsDaten.Tables["AlterNativerCodeZuTable"].DefaultView.RowFilter = "FKInt = '" + pkSt + "'";
        }


        private void RestoreTable(DataTable saved)
        {
            DataTable dt = DsDaten.Tables[saved.TableName];
            dt.Rows.Clear();
            // Merging with preserveChanges false brings back the snapshot rows together with their
            // row states.
            dt.Merge(saved, false);
        }

        private void WriteNewPK_St()
        {
            // Example: an item with RelationID 7, FK_StArt 12 and PK_ST 345 sets FK_ST to 345 on
            // the Loc row with PK_StLoc 7 and FK_StArt 12. Items with RelationID -1 are skipped.
            DataRow[] rows = DsDaten.Tables["WerteListenItems"].Select("RelationID <> -1");

            foreach (DataRow row in rows)
            {
                DataRow[] rowLoc = DsDaten.Tables["WerteListenItemsLoc"].Select("PK_StLoc = " + row["RelationID"].ToString() + " and FK_StArt = " + row["FK_StArt"].ToString());
                foreach (DataRow rowloc in rowLoc)
                {
                    rowloc["FK_ST"] = row["PK_ST"];
                }
            }
        }


        public void DeleteWerteListeReal(string PK_StArt)
        {
            ExecuteProcedurNonQuery("eCert_WerteListenDel"
                                       , new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("PK_StArt", PK_StArt) }
                                       , 300);
            // The database delete has already run; Find needs an integer key, and it returns null
            // if the row is not cached.
            DataRow dr = DsDaten.Tables["WerteListen"].Rows.Find(int.Parse(PK_StArt));
            dr.Delete();
            // AcceptChanges after Delete removes the row from the table, so Update sends no second
            // delete.
            dr.AcceptChanges();

        }

        public void DeleteWerteListeItemReal(string PK_St)
        {
            ExecuteProcedurNonQuery("eCert_WerteListenItemsDel"
                                            , new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("PK_St", PK_St) }
                                            , 300);
            DataRow dr = DsDaten.Tables["WerteListenItems"].Rows.Find(int.Parse(PK_St));
            dr.Delete();
            dr.AcceptChanges();

        }

        public void SetModulDeveloper(string PK_StArt)
        {
            IDataAccessLayerBase.ProzedurParameterCollection pCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            pCol.Add("PK_StArt", PK_StArt);
            // The link row gets a new random key and is marked checked and not deleted for a fixed
            // module.
            pCol.Add("PK_STArtZuModule", Guid.NewGuid());
            pCol.Add("FK_Module", new Guid("E62BB011-37DC-4F92-91C9-0D1CD7892F53"));
            pCol.Add("Checked", 1);
            pCol.Add("Del", 0);
            ExecuteProcedurNonQuery("eCert_WerteListenZuModule@Upd", pCol);
        }

    }
    /// <summary>
    /// Thrown by Update when the parent check returns rows; InvalidItems holds those rows.
    /// </summary>
    public class STParentValidationException : Exception
    {
        public STParentValidationException(DataTable dtInvalidItems)
        {
            this.InvalidItems = dtInvalidItems;
        }
        public DataTable InvalidItems { get; private set; }
    }
}
