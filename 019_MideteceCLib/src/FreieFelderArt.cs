/*
 * Fetches the FreieFelderArt rows for the given parameters into DsDaten, together with a
 * FeldFormat lookup, and writes edits back inside one transaction. GetMetaDaten fills the meta set
 * with the lookup, GetDaten clears DsDaten and merges the fetched table and then DsMetaDaten, and
 * Update saves the first table of DsDaten.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class FreieFelderArt : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and replaces the same meta DataSet through
        /// _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public FreieFelderArt()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("FeldFormat", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            var ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("FreieFelderArt");
                iData.Sprache = this.Sprache;
                iData.User = this.User;
                ds.Tables.Add(iData.GetDaten(param));

                // Clear drops the rows of every table but keeps their schemas, so rows from an
                // earlier load do not linger beside the new ones.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject iData = this.getDataAccessObject("FreieFelderArt", true);
                this.BeginnTran();
                iData.Update(this.DsDaten.Tables[0]);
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
