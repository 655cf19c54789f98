/*
 * Loads the ProduktionsdatenimportPruefkriterien table into DsDaten and writes it back inside a
 * transaction. A reload empties only that table's rows before merging, so other tables in DsDaten
 * are untouched. The meta set is replaced by an empty one.
 */
using System;
using System.Linq;
using System.Data;

namespace Midetec.eCLib
{
    public class ProduktionsdatenimportPruefkriterien : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public ProduktionsdatenimportPruefkriterien() { }


		public override void GetMetaDaten() 
		{
			DsMeta = new DataSet();
			DataSet dsMeta = DsMeta;
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// The DAO is called without parameters, so param is not passed on and every row the DAO
        /// returns is loaded.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoProduktionsdatenimport = getDataAccessObject("ProduktionsdatenimportPruefkriterien");

                // The table is fetched before the old rows are cleared, so a failing query leaves
                // the previous rows in place.
                ds.Tables.Add(daoProduktionsdatenimport.GetDaten());
                if (DsDaten.Tables.Contains("ProduktionsdatenimportPruefkriterien"))
                    DsDaten.Tables["ProduktionsdatenimportPruefkriterien"].Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }




        /// <summary>
        /// The single table is written through the DAO obtained with the extra true argument, and a
        /// failure rolls it back.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoProduktionsdatenimport = getDataAccessObject("ProduktionsdatenimportPruefkriterien", true);
            try
            {
                BeginnTran();

                daoProduktionsdatenimport.Update(DsDaten.Tables["ProduktionsdatenimportPruefkriterien"]);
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
