/*
 * Loads, reloads and saves one collection table of brand-to-processing-product rows, and runs a
 * duplicate check whose result is merged into the same DsDaten. Update writes back the table that
 * GetDaten put into DsDaten, so GetDaten must run first. The metadata set stays empty.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class BrandZuVerarbeitungsprodukt : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and replaces the same metadata DataSet
        /// through the override below.
        /// </summary>
        private static DataSet _dsMeta = null;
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

        public BrandZuVerarbeitungsprodukt()
        {
        }
        public override void GetMetaDaten()
        {
            // The previous shared metadata set is disposed before an empty one replaces it; no
            // tables are loaded here.
            if (DsMeta != null) DsMeta.Dispose();
            DsMeta = new DataSet();
        }
        public void GetDaten(string[] param)
        {
            IDataAccessObject dalProjekte = getDataAccessObject("BrandZuVerarbeitungsproduktSammel");
            // On reload the rows are cleared and the new result merged in, so the existing table
            // object and its schema stay in place. The first call adds the returned table itself.
            if (DsDaten.Tables.Contains("BrandZuVerarbeitungsproduktSammel"))
            {
                DsDaten.Tables["BrandZuVerarbeitungsproduktSammel"].Clear();
                DsDaten.Merge(dalProjekte.GetDaten(param));
            }
            else
            {
                DsDaten.Tables.Add(dalProjekte.GetDaten(new string[] { }));
            }
        }
        public void Update()
        {
            try
            {
                IDataAccessObject dalAdresse = getDataAccessObject("BrandZuVerarbeitungsproduktSammel", true);
                // The table is written inside one transaction; any failure rolls it back and the
                // exception goes on to the caller.
                this.BeginnTran();
                dalAdresse.Update(this.DsDaten.Tables["BrandZuVerarbeitungsproduktSammel"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        public void ExportAndLoadData(Guid SammelID)
        {
        }
        public void CleanUpExportJob(Guid SammelID)
        {
        }

        public void CheckDuplicates(string[] paras)
        {
            IDataAccessObject dalDuplicates = getDataAccessObject("BrandZuVerarbeitungsproduktSammelDuplicates");
            DsDaten.Merge(dalDuplicates.GetDaten(paras));
        }
    }
}
