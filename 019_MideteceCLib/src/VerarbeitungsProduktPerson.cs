/*
 * Loads several lookup tables into the shared data set through named data access objects and
 * narrows what their default views show with row filters. Each loader empties and refills a table
 * that already exists, keeping the same table object, or otherwise adds the fetched table.
 * GetDatenLohnverarbeiter must run before GetProdukteZuLV, which only changes a filter.
 * GetVerarbeitungsproduktZuBrandowner keeps rows for several key pairs and shows one pair at a
 * time. Only the BrandownerZuVerarbeiterDetail table is written back, inside a transaction.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Data;

    using ValnoVio.eCInterfaces;

    public class VerarbeitungsProduktPerson : eCDataLib, IDataLib
    {
        #region IDataLib Member

        //DataSet fuer MetaDaten
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return VerarbeitungsProduktPerson._dsMeta;
            }
            set
            {
                VerarbeitungsProduktPerson._dsMeta = value;
            }
        }

        #region Konstruktoren
        public VerarbeitungsProduktPerson()
            : base()
        {
        }
        #endregion Konstruktoren

        #region Datenzugriff
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet DSMeta = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Datenzugriff

        #region Daten laden
        public void GetDaten(string[] param)
        {
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }



        }

        public void GetDatenLohnverarbeiter(string[] param)
        {
            try
            {   
                IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("LohnverarbeiterZuVerarbeitungsprodukte");
                IDataAccessLayerBase.IDataAccessObject helper2 = getDataAccessObject("VerarbeitungsprodukteZuLohnverarbeiter");
                // Refilling an existing table keeps its object identity, so views and filters
                // already attached to it stay in place; an added table is later found by name, so
                // the access object must return a table with that name.
                if (DsDaten.Tables.Contains("LohnverarbeiterZuVerarbeitungsprodukte"))
                {
                    DsDaten.Tables["LohnverarbeiterZuVerarbeitungsprodukte"].Clear();
                    DsDaten.Tables["LohnverarbeiterZuVerarbeitungsprodukte"].Merge(helper.GetDaten(param));
                }
                else
                    DsDaten.Tables.Add(helper.GetDaten(param));                
                    
                if (DsDaten.Tables.Contains("VerarbeitungsprodukteZuLohnverarbeiter"))
                {
                    DsDaten.Tables["VerarbeitungsprodukteZuLohnverarbeiter"].Clear();
                    DsDaten.Tables["VerarbeitungsprodukteZuLohnverarbeiter"].Merge(helper2.GetDaten(param));
                }
                else
                    DsDaten.Tables.Add(helper2.GetDaten(param));

                // This filter is never true, so it hides every row until GetProdukteZuLV sets a
                // filter for one person.
                DsDaten.Tables["VerarbeitungsprodukteZuLohnverarbeiter"].DefaultView.RowFilter = "1=2";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetProdukteZuLV(string pkPerson)
        {            
            // The table exists only after GetDatenLohnverarbeiter has run; otherwise the name
            // lookup yields null and setting the filter throws.
            DataTable dt = DsDaten.Tables["VerarbeitungsprodukteZuLohnverarbeiter"];
            // Only the view changes and no data is fetched; this filter replaces the one set at
            // load time.
            dt.DefaultView.RowFilter = "FK_Lohnverarbeiter = '" + pkPerson + "'";
        }

        public void GetDatenBrandowner(string fk_verarbeiter)
        {
            try
            {

                IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("BrandownerZuVerarbeiterDetail");

                // Same clear-and-merge pattern as above, with the key passed in as the only
                // parameter.
                if (DsDaten.Tables.Contains("BrandownerZuVerarbeiterDetail"))
                {
                    DsDaten.Tables["BrandownerZuVerarbeiterDetail"].Clear();
                    DsDaten.Tables["BrandownerZuVerarbeiterDetail"].Merge(helper.GetDaten(new string[] { fk_verarbeiter }));
                }
                else
                    DsDaten.Tables.Add(helper.GetDaten(new string[] { fk_verarbeiter }));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Defaults to reusing rows already held for the pair.
        /// </summary>
        public void GetVerarbeitungsproduktZuBrandowner(string fk_PersonBrandowner, string fk_Verarbeiter)
        {
            GetVerarbeitungsproduktZuBrandowner(fk_PersonBrandowner, fk_Verarbeiter, false);
        }

        public void GetVerarbeitungsproduktZuBrandowner(string fk_PersonBrandowner, string fk_Verarbeiter, bool reload)
        {
            IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("VerarbeitungsproduktZuBrandowner");
            

            if (DsDaten.Tables.Contains("VerarbeitungsproduktZuBrandowner"))
            {
                // A reload drops the rows of every pair, not just this one, and then fetches only
                // the requested pair.
                if (reload)
                {
                    DsDaten.Tables["VerarbeitungsproduktZuBrandowner"].Clear();
                    DsDaten.Tables["VerarbeitungsproduktZuBrandowner"].Merge(helper.GetDaten(new string[] { fk_PersonBrandowner, fk_Verarbeiter }));
                }
                else
                {
                    DataRow[] drow = DsDaten.Tables["VerarbeitungsproduktZuBrandowner"].Select(
                        "FK_PersonBrandowner  = '" + fk_PersonBrandowner + "' and FK_Verarbeiter = '" + fk_Verarbeiter + "'");
                    // Rows build up pair by pair, and a fetch happens only when the pair has no
                    // rows yet. Example: (A,V) then (B,V) fetches twice; (A,V) again fetches
                    // nothing, and the last line switches the view back. A pair whose fetch
                    // returned no rows is fetched again on each call.
                    if (drow.Length == 0)
                        DsDaten.Tables["VerarbeitungsproduktZuBrandowner"].Merge(helper.GetDaten(new string[] { fk_PersonBrandowner, fk_Verarbeiter }));
                }
            }
            else
            {
                DsDaten.Tables.Add(helper.GetDaten(new string[] { fk_PersonBrandowner, fk_Verarbeiter }));
            }
            // The filter is set on every path, so the view always shows just the requested pair.
            DsDaten.Tables["VerarbeitungsproduktZuBrandowner"].DefaultView.RowFilter = "FK_PersonBrandowner = '" + fk_PersonBrandowner + "' and FK_Verarbeiter = '" + fk_Verarbeiter + "'";
        }
        #endregion Daten laden

        public void UpdateBrandownerZuVerarbeiterDetail()
        {
            // The access object is taken before the try, so a failure here neither begins nor
            // rolls back a transaction.
            IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("BrandownerZuVerarbeiterDetail", true);
            try
            {
                BeginnTran();
                // When the table was never loaded, the transaction is begun and committed with
                // nothing written.
                if (DsDaten.Tables.Contains("BrandownerZuVerarbeiterDetail"))
                    helper.Update(DsDaten.Tables["BrandownerZuVerarbeiterDetail"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void Update()
        {
        }

        #endregion IDataLib Member
    }
}
