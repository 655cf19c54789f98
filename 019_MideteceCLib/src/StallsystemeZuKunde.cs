/*
 * Loads and saves StallsystemeZuKunde rows for one Kunde and keeps the hilStallSysteme lookup in
 * step with the requested art. The two convenience overloads build the parameter array, call
 * GetDaten(string[]) and then GetStallSysteme. GetStallSysteme picks one of three lookup keys from
 * art and replaces the hilStallSysteme rows in the meta data. GetDaten sets column defaults so
 * that new rows start filled with the Kunde, art, user and current time.
 */
using System;
using System.Data;
using System.Linq;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class StallsystemeZuKunde : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public StallsystemeZuKunde()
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
                #region Tabelle Stallsysteme

                IDataAccessLayerBase.IDataAccessObject daoStallplatztyp = getDataAccessObject("StallSysteme");
                // The meta data starts with the "Cnf Legehennen" list, the same one
                // GetStallSysteme picks for art "cnpei".
                DataTable tblStallSysteme = daoStallplatztyp.GetDaten(new[] { "Cnf Legehennen" });
                tblStallSysteme.TableName = "hilStallSysteme";
                dsMetaDaten.Tables.Add(tblStallSysteme);

                #endregion

            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
        }
        public void GetDaten(string fk_kunde, string art)
        {
            GetDaten(new[] {fk_kunde, art });
            GetStallSysteme(art);

        }

        public void GetDaten(string fk_kunde, string art, DateTime von, DateTime bis)
        {
            // von is passed as a short date string and bis with its time, both in the current
            // culture's format.
            GetDaten(new[] { fk_kunde, art, von.ToShortDateString(), bis.ToString() });
            GetStallSysteme(art);

        }

        public void GetStallSysteme(string art)
        {
            // The comparison ignores case by lowering art: "CnpEi" selects "Cnf Legehennen",
            // "cnpjunghennen" selects "Cnf Junghennen", and any other art falls back to "Cnp
            // Legehennen". A null art throws at ToLower.
            string auswahl = "Cnp Legehennen";
            if (art.ToLower() == "cnpei")
            {
                auswahl = "Cnf Legehennen";
            }
            else if (art.ToLower() == "cnpjunghennen")
            {
                auswahl = "Cnf Junghennen";
            }
            IDataAccessLayerBase.IDataAccessObject daoStallplatztyp = getDataAccessObject("StallSysteme");
            var tbl = daoStallplatztyp.GetDaten(new[] { auswahl });
            tbl.TableName = "hilStallSysteme";

            // Clearing first keeps the rows of a previous art out of the lookup.
            if (DsMetaDaten.Tables.Contains("hilStallSysteme"))
                DsMetaDaten.Tables["hilStallSysteme"].Clear();
            DsMetaDaten.Merge(tbl);
        }

        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject daoStandPlatz
                    = getDataAccessObject("StallsystemeZuKunde");

                dsSuche.Tables.Add(daoStandPlatz.GetDaten(param));
                var tblStallsysteme = dsSuche.Tables["StallsystemeZuKunde"];
                tblStallsysteme.Columns["StallNr"].DefaultValue = "0";
                tblStallsysteme.Columns["MaxPlaetze"].DefaultValue = 0;
                // param[0] must be a Guid string and param[1] the art; a key that is not a Guid
                // makes the constructor throw a FormatException.
                tblStallsysteme.Columns["FK_Kunde"].DefaultValue = new Guid(param[0]);
                // DateTime.Now is evaluated once here, so every row added later gets the time of
                // this load, not the time the row was created.
                tblStallsysteme.Columns["DatumVon"].DefaultValue = DateTime.Now;
                tblStallsysteme.Columns["Art"].DefaultValue = param[1];
                // User must also parse as a Guid.
                tblStallsysteme.Columns["FK_User"].DefaultValue = new Guid(User);
                tblStallsysteme.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                tblStallsysteme.Columns["Del"].DefaultValue = 0;

                // Defaults are set on the search table and copied to DsDaten after merging, since
                // Merge keeps the defaults of existing columns.
                DsDaten.Clear();
                DsDaten.Merge(dsSuche);
                foreach (DataColumn col in tblStallsysteme.Columns)
                    DsDaten.Tables["StallsystemeZuKunde"].Columns[col.ColumnName].DefaultValue = col.DefaultValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update der Stallsysteme
        /// </summary>
        public void Update()
        {
        IDataAccessLayerBase.IDataAccessObject StallSystemeZuKunde = getDataAccessObject("StallsystemeZuKunde", true);
            try
            {
                BeginnTran();
                StallSystemeZuKunde.Update(DsDaten.Tables["StallsystemeZuKunde"]);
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
