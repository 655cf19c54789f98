/*
 * Manages currencies and their rate periods per client, identified by fk_Mandant. GetDaten loads
 * the currency table and then the periods of its first currency. getBuchKursAkt looks up the book
 * rate for a date and ISO code, loading data on first use. MainWaehrung reads from the shared
 * metadata the currency whose book rate is 1. Update saves currencies and then periods in one
 * transaction.
 */
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    public class Waehrung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static and shared; MainWaehrung reads it directly.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return Waehrung._dsMeta; }
            set { Waehrung._dsMeta = value; }
        }

        public Waehrung()
        {
        }

        /// <summary>
        /// laden der benötigten Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet myDs = this.DsMeta;

            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("Waehrung");
            // Währungen
            DsMeta.Tables.Add(dao.GetDaten(new string[0], "hilWaehrung"));
        }

        /// <summary>
        /// fügt die Daten von der Datenbank den Daten die sich im Objekt befinden hinzu
        /// </summary>
        /// <param name="alle">wenn true werden alle Waehrungen geladen, wenn false nur die aktuelle</param>
        /// <param name="fk_Mandant"></param>
        public void GetDaten(bool alle, int fk_Mandant)
        {
            // alle is passed as "1" or "0". The periods then loaded belong to the first returned
            // currency, or to an empty key when no currency comes back.
            DataTable dtWaehrung = this.addDsTable("Waehrung", new string[] { alle ? "1" : "0", fk_Mandant.ToString() });

            string pkWaehrung = string.Empty;

            if (dtWaehrung.Rows.Count > 0)
                pkWaehrung = Convert.ToString(dtWaehrung.Rows[0]["PK_Waehrung"]);

            // Currencies added later default to this client.
            dtWaehrung.Columns["FK_Mandant"].DefaultValue = fk_Mandant;
            
            getWaehrungZeitraum(pkWaehrung, fk_Mandant);
        }

        #region IDataLib Member
        /// <summary>
        /// Interface call does nothing; loading needs the client-specific overload.
        /// </summary>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            // do nothing
            return;
        }
        #endregion
        /// <summary>
        /// lädt die Währungszeiträume für den den Datensatz
        /// </summary>
        /// <param name="pkWaehrung"></param>
        public void getWaehrungZeitraum(string pkWaehrung, int fk_Mandant)
        {
            // Datentabelle hinzufügen
            DataTable dt = this.addDsTable("WaehrungZeitraum", "WaehrungZeitraum", true, true, new string[] { pkWaehrung, fk_Mandant.ToString()});

            // Period bounds are required because getBuchKursAkt casts both to DateTime.
            dt.Columns["ZeitVon"].AllowDBNull = false;
            dt.Columns["ZeitBis"].AllowDBNull = false;
            dt.Columns["FK_Mandant"].DefaultValue = fk_Mandant;

            // With an empty key, no currency default is set and the view stays unfiltered.
            if (!string.IsNullOrEmpty(pkWaehrung))
            {
                dt.Columns["FK_Waehrung"].DefaultValue = pkWaehrung;

                dt.DefaultView.RowFilter = string.Format("FK_Waehrung = '{0}' and FK_Mandant = {1}", pkWaehrung, fk_Mandant);
            }
        }

        /// <summary>
        /// Speichert die Daten im Dataset in der Datenbank bzw löscht die Daten die im Dataset als deleted gekennzeichnet sind
        /// </summary>
        public void Update()
        {
            // DataAccessObject vom Factory holen
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("Waehrung", true);

            try
            {
                this.BeginnTran();

                // Currencies are saved before periods, which carry FK_Waehrung. Both are saved in
                // one transaction.
                dao.Update(this.DsDaten.Tables["Waehrung"]);

                // DataAccessObject vom Factory holen
                dao = this.getDataAccessObject("WaehrungZeitraum", true);
                dao.Update(this.DsDaten.Tables["WaehrungZeitraum"]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// liefert den Buchkurs des Datums
        /// </summary>
        /// <param name="belegDatum"></param>
        /// <param name="waehrungIso"></param>
        /// <returns></returns>
        public double getBuchKursAkt(DateTime belegDatum, string waehrungIso, int mandant)
        {
            // wenn keine Tabelle vorhanden -> Daten laden
            if (!this.DsDaten.Tables.Contains("Waehrung"))
            {
                // First use loads only the current currency for the client.
                this.GetDaten(false, mandant);
            }

            double buchKurs = 0;

            // Returns 0 when no currency has this ISO code.
            DataRow[] dr = this.DsDaten.Tables["Waehrung"].Select(string.Format("Bezeichnung_ISO = '{0}'", waehrungIso));

            if (dr.Length > 0)
            {
                Guid pk_waehrung = (Guid)dr[0]["PK_Waehrung"];
                getWaehrungZeitraum(pk_waehrung.ToString(), mandant);
                DataRow[] drZeit = this.DsDaten.Tables["WaehrungZeitraum"].Select(
                                                        string.Format("FK_Waehrung = '{0}'", pk_waehrung));

                // The first period whose start and end days enclose the document day is used, with
                // both ends inclusive and times of day ignored. A period whose start and end fall
                // on the document day matches.
                DataRow dr1 = drZeit.Where(r => ((DateTime)r["ZeitVon"]).Date <= belegDatum.Date
                                        && belegDatum.Date <= ((DateTime)r["ZeitBis"]).Date).FirstOrDefault();

                if (dr1 != null)
                    buchKurs = Convert.ToDouble(dr1["BuchKurs"]);
                else
                    buchKurs = Convert.ToDouble(dr[0]["BuchKurs"]);
            }

            return buchKurs;
        }

        public static DataRow MainWaehrung
        {
            get 
            {
                Waehrung w;
                // With no shared metadata yet, a throwaway instance loads it. If it is still
                // missing or has no hilWaehrung table, the result is null.
                if (_dsMeta == null)
                {
                    w = new Waehrung();
                    if (_dsMeta == null)
                        w.GetMetaDaten();
                }
                if (_dsMeta != null && _dsMeta.Tables.Contains("hilWaehrung"))
                {
                    // The first currency with BuchKurs 1 is taken as the main currency; with none,
                    // the result is null.
                    DataRow[] dr = _dsMeta.Tables["hilWaehrung"].Select("BuchKurs = 1");
                    if (dr.Length > 0)
                        return dr[0];
                }
                return null;
            }
        }
    }
}
