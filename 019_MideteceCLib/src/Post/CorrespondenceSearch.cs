/*
 * Runs a configured filter for the correspondence overview and registers the result in DsDaten.
 * Update saves the CorrespondencePA table inside a transaction and rolls back on any exception.
 */
using System;
using System.Data;
using Midetec.eCLib.Filters;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Post
{
    using ValnoVio.eCInterfaces;

    public class CorrespondenceSearch : eCDataLib, IDataLib
    {
        private const string _CorrespondencePA = "CorrespondencePA";

        public DataTable DtCorrespondencePA
        {
            get { return DsDaten.Tables[_CorrespondencePA]; }
        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            IDataAccessObject da = this.getDataAccessObject(_CorrespondencePA, true);
            try
            {
                this.BeginnTran();
                // Saves DtCorrespondencePA, which is null unless a table with that name has been
                // registered.
                da.Update(this.DtCorrespondencePA);
                this.CommitTran();
            }
            catch (Exception err)
            {
                this.RollBackTran();
                throw err;
            }
        }

        /// <summary>
        /// The filter result comes from FilterData.ExecInstance, with init passed through
        /// unchanged. The returned table is whatever addDsTable registers.
        /// </summary>
        public DataTable LoadDataOverview(FilterInstance instance, bool init)
        {
            return this.addDsTable(new FilterData().ExecInstance(instance, init));
        }

        #endregion
    }
}
