/*
 * Loads and saves control results together with their alternative codes. GetDaten replaces DsDaten
 * with the STKontrollErgebnis rows and also merges the meta tables in. GetAlternativerCode loads
 * the alternative codes for one result on demand, only when none for that key are present, and
 * filters the view to that key. Update saves the results table and the alternative-code table in
 * one transaction.
 */
using System;
using System.Data;
using System.Linq;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class STKontrollErgebnis : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public STKontrollErgebnis()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            dsMetaDaten.Tables.Add(GetHilfsDaten("CodeArt",  eCDataLib.StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();
            try
            {
                #region Suche Ausführen

                // Suche Ausfhühren an die Instanz 
                // Ausführen der DAOs

                IDataAccessLayerBase.IDataAccessObject daoErg = getDataAccessObject("STKontrollErgebnis");
                dsSuche.Tables.Add(daoErg.GetDaten(param)); //STKontrollErgebnis

                #endregion

                #region DsDaten
                //füge nur die veränderten bzw geänderten Tabellen dazu
                DsDaten.Clear();
                DsDaten.Merge(dsSuche);
                // After this merge DsDaten holds the meta lookups as well as the result table;
                // Update still expects the result table at index 0.
                DsDaten.Merge(DsMetaDaten);

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetAlternativerCode(string pkSt)
        {
            IDataAccessLayerBase.IDataAccessObject daoAltCode = getDataAccessObject("AlterNativerCodeZuTable");

            // Codes are fetched only when no row for this key is present yet, so showing the same
            // result again reuses the loaded rows along with any unsaved edits.
            if (DsDaten.Tables.Contains("AlterNativerCodeZuTable"))
            {
                DataRow[] rows = DsDaten.Tables["AlterNativerCodeZuTable"].Select("FKInt = '" + pkSt + "'");
                if (rows.Length == 0)
                {
                    DsDaten.Merge(daoAltCode.GetDaten(new string[] { null, pkSt, "STKontrollErgebnis" }));
                }
            }
            else
                DsDaten.Merge(daoAltCode.GetDaten(new string[] { null, pkSt, "STKontrollErgebnis" }));

            // Whether the codes were loaded now or earlier, the default view is narrowed to the
            // rows of pkSt.
            DsDaten.Tables["AlterNativerCodeZuTable"].DefaultView.RowFilter = "FKInt = '" + pkSt + "'";
        }
       
        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoErgebnis = getDataAccessObject("STKontrollErgebnis", true);
                IDataAccessLayerBase.IDataAccessObject daoAltCode = getDataAccessObject("AlterNativerCodeZuTable", true);


                BeginnTran();

                daoErgebnis.Update(DsDaten.Tables[0]);
                // Requires GetAlternativerCode to have run at least once; otherwise the indexer
                // yields null for this table.
                daoAltCode.Update(DsDaten.Tables["AlterNativerCodeZuTable"]);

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
