using System;
using System.Collections.Generic;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Product : eCDataLib, IDataLib
    {

        //Name der Tabelle im Dataset:
        public const string _ModuleToProduct = "ModuleToProduct";


        #region properties

        /// <summary>
        /// Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Übergibt das Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        //Die bereits geladenen Produkte
        private List<Guid> loadedProducte = new List<Guid>();


        #endregion


        #region Constructor


        /// <summary>
        /// Service-Konstruktor
        /// </summary>
        public Product()
        {
        }


        #endregion

        #region Member

        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;

            dsMeta.Tables.Add(this.GetHilfsDaten("Module", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDaten("Modulgruppen", StDeletedRow.Show));
        }




        #endregion



        /// <summary>
        /// Tabelle mit den aktuellen Module-Product Zuordnungen aus dem Dataset
        /// holen
        /// </summary>
        public DataTable DtModuleToProduct
        {
            get
            {
                return DsDaten.Tables[_ModuleToProduct];

            }
        }



        /// <summary>
        /// Abruf der Datensätze
        /// </summary>
        /// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
        public void GetDaten(string[] param)
        {
            DataTable dt1 = RegisterAutoSetPK(addDsTable("Product", param));
            RegisterAutoSetPK(addDsTable(_ModuleToProduct, param));
            // The module assignment table is requested twice with the same parameters. Any change
            // here should keep it registered only once in effect.
            RegisterAutoSetPK(addDsTable(_ModuleToProduct, param));
            addDsTable("Module", param);
            // The detail filter starts on the first loaded product. With no products it filters on
            // Guid.Empty, which leaves the assignment view empty unless rows carry that key.
            if (dt1.Rows.Count > 0) GetDatenDetail(dt1.Rows[0].Field<Guid>("PK_Produkt"));
            else GetDatenDetail(Guid.Empty);
        }

        /// <summary>
        /// Filtert die Modul-Zuordnungen auf das angegebene Produkt
        /// </summary>
        /// <param name="pk_Produkt">Primärschlüssel des Produktes</param>
        public void GetDatenDetail(Guid pk_Produkt)
        {
            // The Guid string is quoted because DataView filter syntax needs a quoted literal to
            // compare against a Guid column.
            string rowFilter = String.Format("FK_Product = '{0}'", pk_Produkt.ToString());
            this.DtModuleToProduct.DefaultView.RowFilter = rowFilter;
        }


        /// <summary>
        /// Alle Änderungen in der Datenbank speichern
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Product", true);
            IDataAccessLayerBase.IDataAccessObject LDataAccessObjectProduct = this.getDataAccessObject(_ModuleToProduct, true);

            try
            {
                //now save everything again..
                this.BeginnTran();

                // Products are written before their module assignments, in the same transaction,
                // so new assignment rows can reference products saved in this call.
                LDataAccessObject.Update(this.DsDaten.Tables["Product"]);
                LDataAccessObjectProduct.Update(this.DsDaten.Tables[_ModuleToProduct]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
    }
}
