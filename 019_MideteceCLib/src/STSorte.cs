/*
 * Maintains STSorte records. GetMetaDaten puts two Kulturkategorie lookups into the static meta
 * DataSet, one from GetHilfsDatenLeer and one from GetHilfsDaten. GetDaten adds the STSorte table,
 * passes it to RegisterAutoSetPK and merges the meta tables into DsDaten. Update saves STSorte in
 * a transaction.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class STSorte : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public STSorte()
            : base()
        {

        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// für Sorte
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            try
            {
                #region Tabelle Kulturkategorie
                dsMetaDaten.Tables.Add(GetHilfsDatenLeer("Kulturkategorie", StDeletedRow.Show));
                // The table from GetHilfsDatenLeer arrives as hilKulturkategorie and is renamed to
                // hilKulturkategorieSuche, so the two Kulturkategorie lookups sit under different
                // names.
                dsMetaDaten.Tables["hilKulturkategorie"].TableName = "hilKulturkategorieSuche";
                dsMetaDaten.Tables.Add(GetHilfsDaten("Kulturkategorie", StDeletedRow.Show));
                #endregion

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
            DataSet dsSuche = new DataSet();

            try
            {
                #region Suche Ausführen

                // Suche Ausfhühren
                // Ausführen der DAOs

                RegisterAutoSetPK(addDsTable("STSorte", param));
                                
                #endregion

                #region DsDaten
                // Unlike most GetDaten methods here, DsDaten is not cleared first; the meta tables
                // are merged in alongside STSorte.
                DsDaten.Merge(DsMetaDaten);
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
		}

        /// <summary>
        /// Update der Sorten
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject STSorte = getDataAccessObject("STSorte", true);
            try
            {
                BeginnTran();
                // Only STSorte is saved; the meta tables merged into DsDaten are left untouched.
                STSorte.Update(DsDaten.Tables["STSorte"]);
                

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
		#endregion
    }
}
