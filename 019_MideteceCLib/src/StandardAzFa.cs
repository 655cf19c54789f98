/*
 * Loads and saves StandardAzFa data. GetMetaDaten loads the MandantTableToModule rows for
 * "Arbeitszeiterfassung" into the static meta DataSet, and UseAZMandantentrennung reads them.
 * GetDaten adds StandardAzFa plus the WTagStunden rows for param[1], and Update saves both tables
 * in one transaction. GetAzFirma adds an AzFirma table for a date, an art and a Mandant.
 */
using System;
using System.Data;
using System.Linq;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class StandardAzFa: eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables
        static private DataSet _dsMeta = null;
        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public Boolean UseAZMandantentrennung
        {
            // True only when the meta table exists, has a row, and its first row's
            // SetGlobalAllowed is false. Example: SetGlobalAllowed true gives false, and a table
            // with no rows gives false.
            get { return DsMeta.Tables.Contains("MandantTableToModule") && 
                                    DsMeta.Tables["MandantTableToModule"].Rows.Count > 0 && 
                                    !Convert.ToBoolean(DsMeta.Tables["MandantTableToModule"].Rows[0]["SetGlobalAllowed"]); }
        }

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public StandardAzFa()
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
                #region Tabelle MandantTableToModule

                IDataAccessLayerBase.IDataAccessObject daoMandantTableToModule = getDataAccessObject("MandantTableToModule");
                // The table keeps the name the DAO gives it; UseAZMandantentrennung looks it up as
                // MandantTableToModule.
                dsMetaDaten.Tables.Add(daoMandantTableToModule.GetDaten(new String[] { "Arbeitszeiterfassung" }));
                #endregion

            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
		}

        public void GetDaten(string[] param)
        {
            try
            {
                addDsTable("StandardAzFa", param);
                // param needs at least two elements; only param[1] is passed on to WTagStunden.
                addDsTable("WTagStunden", new String[] { param[1] });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update der Standardzeiten
        /// </summary>
        public void Update()
        {
          IDataAccessLayerBase.IDataAccessObject StandardAzFa = getDataAccessObject("StandardAzFa", true);
          IDataAccessLayerBase.IDataAccessObject StundenZuWochentag = getDataAccessObject("WTagStunden", true);
            try
            {
                BeginnTran();
                // Tables[0] has to be StandardAzFa, which holds as long as it was the first table
                // added to DsDaten.
                StandardAzFa.Update(DsDaten.Tables[0]);
                StundenZuWochentag.Update(DsDaten.Tables["WTagStunden"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        // Für das AZ die Firma ausgeben
        public void GetAzFirma(string inputDatum, string art, int FK_Mandant)
        {
            try
            {
                addDsTable("AzFirma", new String[] { inputDatum, art, FK_Mandant.ToString() });
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
		#endregion
    }
}
