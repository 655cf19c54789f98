/*
 * Handles the links between one processing product and its brands. It loads a product's links,
 * builds a brand pick list for them, reports brands whose required remark is missing, and saves
 * the links in a transaction. GetMetaDaten must run before GetDaten, which copies rows from the
 * Brand metadata table. checkCanSave expects a Brand table in DsDaten. The second constructor
 * works on the DsDaten of a VerarbeitungsproduktZuVerarbeiter object instead of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class VerarbeitungsproduktZuBrands : eCDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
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

        public VerarbeitungsproduktZuBrands()
        {
        }
        public VerarbeitungsproduktZuBrands(VerarbeitungsproduktZuVerarbeiter objVzv)
        {
            // Uses the given object's data set as this object's DsDaten.
            DsDaten = objVzv.DsDaten;
        }
        /// <summary>
        /// Returns the Bezeichnung of each brand whose link requires a remark but has a null or
        /// empty one, joined by ", ". For example, two such links to brands A and B give "A, B",
        /// and an empty string means no such link. Every FK_Brand must be found in the Brand table.
        /// </summary>
        public string checkCanSave()
        {
            string strResult = "";
            bool isEmpty = true;
            DataRow[] dRows = DsDaten.Tables["VerarbeitungsproduktZuBrands"].Select("AnmerkungErforderlich = true and (Anmerkung is null or Anmerkung = '')");
            DataRow drBrand = null;
            foreach (DataRow drVBrands in dRows)
            {
                drBrand = DsDaten.Tables["Brand"].Rows.Find(drVBrands["FK_Brand"]);
                if (isEmpty)
                {
                    isEmpty = false;
                    strResult = drBrand["Bezeichnung"].ToString();
                }
                else
                    strResult += ", " + drBrand["Bezeichnung"].ToString();
            }
            return strResult;
        }
        /// <summary>
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            
            if (DsMeta != null) DsMeta.Dispose();
            DsMeta = new DataSet();

            //Lieferant der HauptVerarbeitungsproduktZuVerarbeiters
            IDataAccessLayerBase.IDataAccessObject dalLac = getDataAccessObject("VerarbeitungsproduktZuBrandsPersonen");
            DsMeta.Tables.Add(dalLac.GetDaten());
            // Renamed after adding so the lookup carries the hil prefix.
            DsMeta.Tables["VerarbeitungsproduktZuBrandsPersonen"].TableName = "hilVerarbeitungsproduktZuBrandsPersonen";

            IDataAccessObject dalBrand = getDataAccessObject("Brand");
            // The parameters null and "1" go to the Brand query. GetDaten later reads this table
            // by the name Brand.
            DsMeta.Tables.Add(dalBrand.GetDaten(new string[] { null, "1" }));
        }
       
        /// <summary>
        /// Holt die Datensätze aus der Datenbank
        /// </summary>
        public void GetDaten(Guid pkVerarbeitungsprodukt)
        {
            // The product key is the only search value. It is parsed back into a Guid for the
            // column default.
            string[] param = new string[] { pkVerarbeitungsprodukt.ToString() };

            IDataAccessObject dalVerarbeitungsproduktZuVerarbeiter = getDataAccessObject("VerarbeitungsproduktZuBrands");
            if (DsDaten.Tables.Contains("VerarbeitungsproduktZuBrands"))
            {
                DsDaten.Tables["VerarbeitungsproduktZuBrands"].Clear();
                // Merging into the cleared table keeps the existing table and its column settings,
                // including AllowDBNull on FK_Brand from the first load.
                DsDaten.Tables["VerarbeitungsproduktZuBrands"].Merge(dalVerarbeitungsproduktZuVerarbeiter.GetDaten(param));
                DsDaten.Tables["VerarbeitungsproduktZuBrands"].Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = new Guid(param[0]);
            }
            else
            {
                DsDaten.Tables.Add(dalVerarbeitungsproduktZuVerarbeiter.GetDaten(param));
                DataColumnCollection VerarbeitungsproduktZuBrandsColumns = DsDaten.Tables["VerarbeitungsProduktZuBrands"].Columns;
                // Set when the table is first created. This lets new link rows be added
                // before a brand is chosen, and fills the parent key in automatically. Later calls
                // set the default to the product being loaded.
                VerarbeitungsproduktZuBrandsColumns["FK_Brand"].AllowDBNull = true;
                VerarbeitungsproduktZuBrandsColumns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = new Guid(param[0]);
            }

            // BrandCmb is rebuilt on each call. The old one is removed first because adding a
            // second table with the same name throws.
            if (DsDaten.Tables.Contains("BrandCmb"))
            {
                DsDaten.Tables.Remove("BrandCmb");
            }
            
            // Clone copies only the schema, including the primary key, so Rows.Find works on
            // BrandCmb.
            DataTable dtBrandCmb = DsMeta.Tables["Brand"].Clone();
            dtBrandCmb.TableName = "BrandCmb";

            // The list starts with all brands where Del is 0. Then any other brand still
            // referenced by a loaded link is added, so a link to a brand with Del = 1 adds just
            // that brand. An FK_Brand not found in Brand adds nothing.
            DataRow[] drs = DsMeta.Tables["Brand"].Select("Del = 0");
            foreach (DataRow dr in drs)
            {
                dtBrandCmb.Rows.Add(dr.ItemArray);
            }
            foreach (DataRow dr in DsDaten.Tables["VerarbeitungsProduktZuBrands"].Rows)
            {
                if (dtBrandCmb.Rows.Find(dr["FK_Brand"]) == null)
                {
                    DataRow drBrand = DsMeta.Tables["Brand"].Rows.Find(dr["FK_Brand"]);
                    if (drBrand != null)
                        dtBrandCmb.Rows.Add(drBrand.ItemArray);
                }
            }
            // Marks the copied rows unchanged so they are not treated as new rows.
            dtBrandCmb.AcceptChanges();
            DsDaten.Tables.Add(dtBrandCmb);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Typespezifisches Update ausführen
        /// </summary>
        public void Update()
        {
            try
            {
                // The link table is written inside one transaction, which is rolled back and the
                // exception rethrown on failure.
                IDataAccessLayerBase.IDataAccessObject dalAdresse = getDataAccessObject("VerarbeitungsproduktZuBrands", true);
                this.BeginnTran();
                dalAdresse.Update(this.DsDaten.Tables["VerarbeitungsproduktZuBrands"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Looks up the first stored date for processor, brand and brand owner and returns DatumVon
        /// from the first row. When there is no row, today's date is returned as a short-date
        /// string, so callers get either the stored value or text.
        /// </summary>
        public object GetDefaultDate(Guid FK_Verarbeiter, Guid FK_Brand, Guid FK_PersonBrandowner)
        {
            addDsTable("VerarbeitungsProduktBrandsFirstDefaultDate", new string[] { FK_Verarbeiter.ToString(), FK_Brand.ToString(), FK_PersonBrandowner.ToString() });
            if (DsDaten.Tables["VerarbeitungsProduktBrandsFirstDefaultDate"].Rows.Count > 0)
                return DsDaten.Tables["VerarbeitungsProduktBrandsFirstDefaultDate"].Rows[0]["DatumVon"];
            return DateTime.Now.ToShortDateString();
        }
    }
}
