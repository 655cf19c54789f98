/*
 * Loads and saves StallplatzZuKunde rows for a Kunde. Two overloads build the parameter array for
 * GetDaten(string[]), which replaces the rows of DsDaten with the DAO result. GetDatenHist instead
 * puts history rows into DsMeta under a table name chosen by the caller. Update saves the
 * StallplatzZuKunde table in a transaction.
 */
using System;
using System.Data;
using System.Linq;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class StallplatzZuKunde : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public StallplatzZuKunde()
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

        public void GetDaten(string fk_kunde, string art)
        {
            GetDaten(new string[] { fk_kunde, art });
        }

        public void GetDaten(string fk_kunde, string art, DateTime dtHistory)
        {
            // The date is passed as a third string parameter, formatted by DateTime.ToString in
            // the current culture, so the DAO receives text with date and time, not a DateTime.
            GetDaten(new string[]{ fk_kunde, art, dtHistory.ToString() });
        }

        public void GetDatenHist(string fk_kunde, string art, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("StallplatzZuKundeHist");
            DataTable tbl = dao.GetDaten(new string[] { fk_kunde, art });
            tbl.TableName = tableName;
            // Clearing before merging replaces the rows of an earlier call for the same name
            // instead of adding to them; a new tableName adds another table to DsMeta.
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(tbl);
        }

        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject daoStandPlatz
                    = getDataAccessObject("StallplatzZuKunde");

                dsSuche.Tables.Add(daoStandPlatz.GetDaten(param));

                // Clear empties every table of DsDaten, not only StallplatzZuKunde.
                DsDaten.Clear();
                DsDaten.Merge(dsSuche);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update der Stallplätze
        /// </summary>
        public void Update()
        {
          IDataAccessLayerBase.IDataAccessObject StallZuKunde = getDataAccessObject("StallplatzZuKunde", true);
            try
            {
                BeginnTran();
                StallZuKunde.Update(DsDaten.Tables["StallplatzZuKunde"]);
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
