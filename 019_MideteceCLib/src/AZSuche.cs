/*
 * Loads search rows into "AZSuche" and reports role checks and a client-separation flag for time
 * recording. GetMetaDaten loads the MandantTableToModule row for "Arbeitszeiterfassung" into the
 * meta set. UseAZMandantentrennung reads that row, so it is only meaningful after GetMetaDaten has
 * run. Update saves the search table through the "ArbeitszeiterfassungStd" data access object in
 * one transaction.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class AZSuche : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        /// <summary>
        /// Each read asks the current user for a fixed role id again; nothing is cached.
        /// </summary>
        public bool HasRolleAzPruefen => Midetec.eCLib.User.HasRolle(new Guid("7DC4EAD0-F666-43A5-93AF-8A1C0E021F0A"));
        public bool HasRolleFinishExternAZ => Midetec.eCLib.User.HasRolle(new Guid("D81F803A-7A09-4EEB-B960-B71737F7A632"));

        /// <summary>
        /// True only when the meta table exists, has at least one row, and its first row's
        /// SetGlobalAllowed is false. A missing or empty table gives false.
        /// </summary>
        public bool UseAZMandantentrennung => DsMeta.Tables.Contains("MandantTableToModule") &&
                                              DsMeta.Tables["MandantTableToModule"].Rows.Count > 0 &&
                                              !System.Convert.ToBoolean(DsMeta.Tables["MandantTableToModule"].Rows[0]["SetGlobalAllowed"]);

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
                var da = getDataAccessObject("MandantTableToModule");
                ds.Tables.Add(da.GetDaten("Arbeitszeiterfassung"));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // addDsTable loads the rows into DsDaten; the returned table is not used here.
                var tabelle = addDsTable("AZSuche", param);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            // The writer belongs to the "ArbeitszeiterfassungStd" object, not "AZSuche", so edits
            // to the search rows are saved through that object's update logic.
            var da = getDataAccessObject("ArbeitszeiterfassungStd", true);

            try
            {
                this.BeginnTran();
                da.Update(DsDaten.Tables["AzSuche"]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
