/*
 * Loads one export line and the tables that hang off it into DsDaten. GetDaten adds the
 * SSExportZeilenLandwirt table and takes the first row's PK_SS_ExportZeile. It passes that key to
 * GetDatenExportZeilen, which fetches the SSExpLandwirt rows for the key, then the product rows
 * for the first SSExpLandwirt key through GetProdZuLandwirt, and finally the SSExportError rows.
 * Each target table is cleared before its merge, so loading another line replaces the earlier rows
 * instead of adding to them. Meta data lives in a static DataSet shared by all instances of the
 * class.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class SSExpLandwirt : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
		#region private variables
        /// <summary>
        /// Static, so one meta DataSet is shared by every instance of this class; each class in
        /// this library declares its own such field.
        /// </summary>
        static private DataSet _dsMeta = null;
		#endregion

		#region protected methods
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion
        /// <summary>
        /// Konstruktor
        /// </summary>
		#region public methods

        public SSExpLandwirt()
            : base()
        {

        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            try
            {
            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
		}

        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            try
            {
	            addDsTable("SSExportZeilenLandwirt", param);
    
				// Needs at least one row in SSExportZeilenLandwirt; with none, Rows[0] throws and
				// the exception is rethrown to the caller.
				GetDatenExportZeilen(DsDaten.Tables["SSExportZeilenLandwirt"].Rows[0]["PK_SS_ExportZeile"].ToString());
			}
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
        }

        public void GetProdZuLandwirt(string FK_SS_Exp_Landwirt)
        {
            IDataAccessLayerBase.IDataAccessObject daoSSProdZuLandwirt = getDataAccessObject("SS_ExpProduktZuLandwirt");
            DataTable zSSExpProdZuLandwirt = daoSSProdZuLandwirt.GetDatenSuche(new string[] { FK_SS_Exp_Landwirt});
            zSSExpProdZuLandwirt.TableName = "SSExpProdZuLandwirt";

            // Clearing the existing table before Merge drops the rows of a previously loaded key;
            // without it they would stay next to the new ones.
            if (DsDaten.Tables.Contains("SSExpProdZuLandwirt"))
                DsDaten.Tables["SSExpProdZuLandwirt"].Clear();

            DsDaten.Merge(zSSExpProdZuLandwirt);
        }

        public void GetDatenExportZeilen(string pk_ExportZeile)
        {
            #region Tabelle SSExpLandwirt

            IDataAccessLayerBase.IDataAccessObject daoSSExportZeile = getDataAccessObject("SS_ExpLandwirt");
            DataTable zSSExpZeile = daoSSExportZeile.GetDatenSuche(new string[] { pk_ExportZeile });
            zSSExpZeile.TableName = "SSExpLandwirt";

            if (DsDaten.Tables.Contains("SSExpLandwirt"))
                DsDaten.Tables["SSExpLandwirt"].Clear();

            DsDaten.Merge(zSSExpZeile);

            // With no SSExpLandwirt row the product lookup still runs, with a null key, so the
            // product table is still cleared and re-merged with whatever the DAO returns for null.
            if (zSSExpZeile.Rows.Count > 0)
                GetProdZuLandwirt(zSSExpZeile.Rows[0]["PK_SS_Exp_Landwirt"].ToString());
            else
                GetProdZuLandwirt(null);
            #endregion

            #region Tabelle SSExportError

            IDataAccessLayerBase.IDataAccessObject daoSSExportError = getDataAccessObject("SS_ExportError");
            DataTable zSSExportError = daoSSExportError.GetDatenSuche(new string[] { pk_ExportZeile });
            zSSExportError.TableName = "SSExportError";

            if (DsDaten.Tables.Contains("SSExportError"))
                DsDaten.Tables["SSExportError"].Clear();

            DsDaten.Merge(zSSExportError);
            #endregion
        }
        #endregion
    }
}
