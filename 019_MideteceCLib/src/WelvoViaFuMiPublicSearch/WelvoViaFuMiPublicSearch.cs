/*
 * Offers a read-only search over public processing products. The metadata holds a single product
 * stem row taken from the ProduktStammCmb list. getDatenSuche runs a LIKE search and getDaten
 * loads one record into the "IXFuMiVerarbeitungsproduktPublic" table, and both merge the metadata
 * into the data. The string-array GetDaten and Update throw NotSupportedException.
 */
using System;
using System.Data;
using Midetec.Core;
using BusinessBaseObject = BusinessLayerBase.BusinessBaseObject;

namespace Midetec.eCLib.WelvoViaFuMiPublicSearch
{
    public class WelvoViaFuMiPublicSearch : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public static String OBJECTNAME = "IXFuMi";
        /// <summary>
        /// Built once from OBJECTNAME when the type is initialized.
        /// </summary>
        public static String DATATABLENAME = OBJECTNAME + "VerarbeitungsproduktPublic";
        public static String DATATABLENAMEKDL = OBJECTNAME + "VerarbeitungsproduktKDLPublic";
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        public WelvoViaFuMiPublicSearch()
        {
        }

        /// <summary>
        /// Uses the given DataSet as this object's data.
        /// </summary>
        public WelvoViaFuMiPublicSearch(DataSet daten) : this()
        {
            base.Daten = daten;
        }

        /// <summary>
        /// Gets or sets the _ds meta.
        /// </summary>
        /// <value>The _ds meta.</value>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Lädt die Metadaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            //alle Produktzweige laden und nur den 3. (Fu) behalten
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ProduktStammCmb");
            // Only the fourth parameter is set, to "1".
            DataTable produktStamm = dao.GetDaten(new String[] {null, null, null, "1"});
            // Keeps the product stem row with this one key.
            produktStamm.DefaultView.RowFilter = "PK_Produktstamm = '9B8CBF02-AD05-44FA-96AB-E4518DC64918'";
            // ToTable copies the filtered rows into a new table, so the added table holds only
            // that row.
            produktStamm = produktStamm.DefaultView.ToTable();
            produktStamm.PrimaryKey = new[] {produktStamm.Columns[0]};
            DsMeta.Tables.Add(produktStamm);
        }



        #region IDataLib

        /// <summary>
        /// nicht unterstützt
        /// </summary>
        /// <param name="param">The param.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public void GetDaten(String[] param)
        {
            throw new NotSupportedException();
        }

        public void getDatenSuche(String handelsbezeichnung, Guid fkKategorie, String anbieter)
        {
            // The category key is turned into a string with ConvertEx before the LIKE search.
            FillDaten(DATATABLENAME, new String[] {handelsbezeichnung, ConvertEx.ToString(fkKategorie), anbieter},
                BusinessBaseObject.SearchMethod.LIKE);
            Daten.Merge(MetaDaten);
            // Only the search also loads the "Reportpfad" setting.
            LoadEinstellung("Reportpfad");
        }

        public void getDaten(Guid pkVerarbeitungsproduktZuVerarbeiter)
        {
            FillDaten(DATATABLENAME, pkVerarbeitungsproduktZuVerarbeiter,
                BusinessBaseObject.SearchMethod.SEARCH);
            Daten.Merge(MetaDaten);
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
