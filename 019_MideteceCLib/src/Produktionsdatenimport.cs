/*
 * Holds imported production data and its per-record details in DsDaten. It lets the details be
 * filtered in a view and writes changes, or runs the import, inside transactions. GetDaten
 * refreshes only the main table's rows. GetProduktionsdatenimportDetail loads all details once,
 * then narrows the default view to one main key. GetMetaDaten fills the static meta set with a
 * season table, three status helper tables and an error-status table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Produktionsdatenimport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public Produktionsdatenimport() { }


		/// <summary>
		/// dsMeta and DsMeta are the same object, so tables added through either name land in one
		/// set.
		/// </summary>
		public override void GetMetaDaten() 
		{
			DsMeta = new DataSet();
			DataSet dsMeta = DsMeta;

            DsMeta.Tables.Add(GetKonZertSaison(new object[]{"Konzertsaison"}));

            dsMeta.Tables.Add(GetHilfsDaten("WSImportStatus", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Betriebsverrechnungsstatus", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Kontrollvertragsstatus", true, StDeletedRow.Show));
            IDataAccessObject daoStatus = getDataAccessObject("ErrorStatus");
            DataTable st = daoStatus.GetDaten();
            // The table is renamed before Merge, so it arrives in the meta set as hilErrorStatus
            // rather than under its fetched name.
            st.TableName = "hilErrorStatus";
            dsMeta.Merge(st);
        }

        /// <summary>
        /// Only the Produktionsdatenimport rows are emptied; other tables in DsDaten, such as the
        /// details, keep their rows.
        /// </summary>
        public void GetDaten(string[] param)
        {
            if (DsDaten.Tables.Contains("Produktionsdatenimport"))
                DsDaten.Tables["Produktionsdatenimport"].Clear();
            IDataAccessObject daoProduktionsdatenimport = getDataAccessObject("Produktionsdatenimport");

            DsDaten.Merge(daoProduktionsdatenimport.GetDaten(param));
        }

        /// <summary>
        /// Passing an empty key with a non-null paras list reloads all details. Any other key only
        /// refilters rows already in DsDaten without querying.
        /// </summary>
        public void GetProduktionsdatenimportDetail(string pK_WSTempBSDatenaustauschLW,string Saison, List<string> paras)
        {
            IDataAccessObject daoProduktionsdatenimportDetail = getDataAccessObject("ProduktionsdatenimportDetail");

            // The comparison is with the literal empty string, so a null key never triggers a
            // reload.
            if (pK_WSTempBSDatenaustauschLW == "" && paras != null)
            {
                if (DsDaten.Tables.Contains("ProduktionsdatenimportDetail"))
                    DsDaten.Tables["ProduktionsdatenimportDetail"].Clear();
                DsDaten.Merge(daoProduktionsdatenimportDetail.GetDaten(paras.ToArray()));
            }
            // The filter always applies, even after a reload: an empty key shows rows whose key
            // column equals ''. With key "abc" only rows with that value stay visible, sorted by
            // Code. The table must already exist in DsDaten.
            DsDaten.Tables["ProduktionsdatenimportDetail"].DefaultView.RowFilter = "pK_WSTempBSDatenaustauschLW='" + pK_WSTempBSDatenaustauschLW + "'";
            DsDaten.Tables["ProduktionsdatenimportDetail"].DefaultView.Sort = "Code";
        }




        public void Update()
        {
            // Both DAOs are fetched before the transaction, and both tables are written in the
            // same one.
            IDataAccessObject daoProduktionsdatenimport = getDataAccessObject("Produktionsdatenimport", true);
            IDataAccessObject daoProduktionsdatenimportDetail = getDataAccessObject("ProduktionsdatenimportDetail", true);
            try
            {
                BeginnTran();

                daoProduktionsdatenimport.Update(DsDaten.Tables["Produktionsdatenimport"]);
                daoProduktionsdatenimportDetail.Update(DsDaten.Tables["ProduktionsdatenimportDetail"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// The main table is passed to the ProduktionsdatenimportPerform DAO rather than the normal
        /// one, in its own transaction.
        /// </summary>
        public void Import()
        {
            IDataAccessObject daoProduktionsdatenimport = getDataAccessObject("ProduktionsdatenimportPerform", true);
            try
            {
                BeginnTran();

                daoProduktionsdatenimport.Update(DsDaten.Tables["Produktionsdatenimport"]);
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
