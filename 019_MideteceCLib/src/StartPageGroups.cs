/*
 * Loads start page groups and, for each group, its GroupToStartPages rows, then combines them into
 * DsDaten. Update saves the groups before the links inside one transaction.
 * AddNewGroupToStartPages adds one group's link rows to the data already loaded.
 * ResetAllUserSettings runs a data access object and ignores its result.
 */
using System;
using System.Data;

using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class StartPageGroups : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public StartPageGroups()
            : base()
        {
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception e)
            { throw e; }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject ida = getDataAccessObject("StartPageGroups");
                ds.Tables.Add(ida.GetDaten(param));

                IDataAccessObject idaG = getDataAccessObject("GroupToStartPages");

                // With no groups, the link query still runs with Guid.Empty, and its rows are
                // cleared. This leaves DsDaten with an empty GroupToStartPages table, which Update
                // then finds by name.
                if (ds.Tables["StartPageGroups"].Rows.Count == 0)
                {
                    DataTable tbl = idaG.GetDaten(new string[] { Guid.Empty.ToString() });
                    tbl.Clear();
                    ds.Merge(tbl);
                }
                else
                {
                    // One query per group, and Merge gathers every group's link rows into a single
                    // GroupToStartPages table in ds.
                    foreach (DataRow row in ds.Tables["StartPageGroups"].Rows)
                    {
                        Guid gStartPageGroups = row.Field<Guid>("PK_StartPageGroups");
                        DataTable tblG = idaG.GetDaten(new string[] { gStartPageGroups.ToString() });
                        ds.Merge(tblG);
                    }
                }

                // Cleared only after all reads have succeeded, so a failed read keeps the previous
                // data.
                DsDaten.Clear();

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Merges without clearing, so rows already in DsDaten stay; incoming rows with a matching
        /// primary key overwrite the current values.
        /// </summary>
        public void AddNewGroupToStartPages(Guid PK_StartPageGroups)
        {
            IDataAccessObject ida = getDataAccessObject("GroupToStartPages");
            DataTable tbl = ida.GetDaten(new string[] { PK_StartPageGroups.ToString() });
            DsDaten.Merge(tbl);
        }

        public void ResetAllUserSettings()
        {
            IDataAccessObject ida = getDataAccessObject("ResetPersonToStartPagesDefaultSettings");
            // The returned table is discarded; only the call itself matters here.
            ida.GetDaten(new string[] { });
        }

        public void Update()
        {
            try
            {
                // Groups are written before their links, and both are inside one transaction.
                BeginnTran();
                IDataAccessObject ida = getDataAccessObject("StartPageGroups", true);
                ida.Update(DsDaten.Tables["StartPageGroups"]);

                IDataAccessObject idaG = getDataAccessObject("GroupToStartPages", true);
                idaG.Update(DsDaten.Tables["GroupToStartPages"]);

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
