/*
 * Offers general lookups that do not keep data in DsDaten. The language list, a person's language
 * settings, quick-search results and deadline data are read from named data-access objects and
 * returned straight to the caller. The base transaction start and rollback are exposed for outside
 * callers. Of the IDataLib members, GetDaten and Update do nothing, the DsDaten and DsMetaDaten
 * setters drop their values, and GetMetaDaten installs an empty static metadata set.
 */
using System;
using System.Data;

using BusinessLayerBase;

using ValnoVio.eCInterfaces;

using Midetec.eCDal;

using IDataAccessLayerBase;

namespace Midetec.eCLib.Allgemein
{
    public class AllgemeinesLib : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;

        public AllgemeinesLib() { }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet dsAllgemein = new DataSet();

            this.DsMeta = dsAllgemein;
        }

        void IDataLib.GetDaten(String[] param)
        {
            //keine Implementierung nötig
        }

        void IDataLib.Update()
        {
            //keine Implementierung nötig
        }

        /// <summary>
        /// The empty setter means callers going through IDataLib can read the base DsDaten but
        /// cannot replace it.
        /// </summary>
        DataSet IDataLib.DsDaten
        {
            get { return DsDaten; }
            set { }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get { return DsMetaDaten; }
            set { }
        }

        public DataTable GetAlleSprachen()
        {
            return base.GetAlleSprachen("Sprache");
        }

        public DataTable GetUserSprachenSettings(String PK_Person)
        {
            // The person key goes as is to the PersonSprachEinstellung object, which
            // CultureSelection also reads.
            IDataAccessObject daten = this.getDataAccessObject("PersonSprachEinstellung");
            return daten.GetDaten(PK_Person);
        }

        public DataTable GetQuickSearch(string searchTerm)
        {
            IDataAccessObject quickSearchDal = this.getDataAccessObject("QuickSearch");
            return quickSearchDal.GetDaten(searchTerm);
        }

        /// <summary>
        /// Uses the Fristenmanagement object, not QuickSearch, keyed by the deadline key.
        /// </summary>
        public DataTable GetQuickSearchFristData(String pk_frist)
        {
            IDataAccessObject quickSearchDal = this.getDataAccessObject("Fristenmanagement");
            return quickSearchDal.GetDaten(pk_frist);
        }

        /// <summary>
        /// Opens a base transaction for a caller outside this class. This class exposes only the
        /// matching rollback.
        /// </summary>
        public void BeginTranExternal()
        {
            base.BeginnTran();
        }

        public void RollbackTranExternal()
        {
            base.RollBackTran();
        }
    }
}
