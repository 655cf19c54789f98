/*
 * Loads and saves links between person conditions and products, and looks up the product behind a
 * processing-product entry. The metadata set stays empty. GetDaten replaces DsDaten with one
 * table, and Update writes that table back by name inside a transaction.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class AuflagenZuPersonZuProdukt : eCDataLib, IDataLib 
    {
        #region Variablen

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
	        set { _dsMeta = value; }
        }
        #endregion

        public AuflagenZuPersonZuProdukt()
        {
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            // Nothing is loaded here, so the metadata set remains an empty DataSet.
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Daten abrufen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonZuProdukt");

                dsDaten.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonZuProdukt", true);
            try
            {
                BeginnTran();
                dao.Update(this.DsDaten.Tables["AuflagenZuPersonZuProdukt"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the FK_ProduktStamm of the first row found. When the query returns null or no
        /// rows, it returns Guid.Empty; a DBNull in that column makes the cast throw.
        /// </summary>
        public Guid GetProduktFromVerarbeitungsproduktZuVerarbeiter(Guid PK_VerarbeitungsproduktZuVerarbeiter)
        {
            // Get produkt from Verarbeitungsproduktzuverarbeiter ID
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenGetProdukt");
            DataTable dt = dao.GetDaten(new string[] { PK_VerarbeitungsproduktZuVerarbeiter.ToString() });
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                return (Guid)dt.Rows[0]["FK_ProduktStamm"];
            }
            return Guid.Empty;
        }

    }
}
