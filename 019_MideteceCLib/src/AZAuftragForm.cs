/*
 * Loads "RechnungZuKonzertsammelauftrag" rows into DsDaten through addDsTable with the caller's
 * parameters. GetMetaDaten only replaces the metadata with a new, empty DataSet, and Update opens
 * and commits a transaction without writing any rows.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class AZAuftragForm : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public AZAuftragForm()
        {
        }

        /// <summary>
        /// Static, so every instance shares the same metadata set.
        /// </summary>
        static DataSet _dsMeta;
        /// <summary>
        /// Metadaten
        /// </summary>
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

        #region Methoden

        /// <summary>
        /// Metadaten holen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
            // The parameters are passed through unchanged to the data access layer.
            this.addDsTable("RechnungZuKonzertsammelauftrag", param);
        }

        /// <summary>
        /// Updaten
        /// </summary>
        public void Update()
        {
            try
            {
                // No table is written between these two calls; the existing comment names where
                // the saving takes place.
                BeginnTran();

                // hier immer noch in eCLib.Actions.AZAuftrag.Update() abgebildet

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
