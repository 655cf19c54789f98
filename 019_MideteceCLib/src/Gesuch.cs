/*
 * Loads, searches and saves Gesuch records, optionally in a DataSet handed in by the caller.
 * Metadata holds the Gesuchsart lookup and the GesuchErgebnis list as hilGesuchErgebnis. GetDaten
 * also caches the hilGesuchVerantwortliche list in DsMetaDaten and reloads it only when it has no
 * rows for the Verarbeiter in param[0]. GetDatenSuche and GetDatenJournal fill DsDaten with search
 * results or journal rows.
 */
using System;
using System.Data;
using System.Security;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für Gesuch.
	/// </summary>
	public class Gesuch : eCDataLib,IDataLib 
	{

        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region "Constructor"

		public Gesuch() : base()
		{
		}

		/// <summary>
		/// Runs the default constructor first, then assigns the given DataSet to Daten.
		/// </summary>
		public Gesuch(DataSet daten) : this()
        {
            this.Daten = daten;
        }
        #endregion


        #region IDataLib Members

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _DsMeta = DsMeta;

            _DsMeta.Tables.Add(  this.GetHilfsDatenLeer  ( "Gesuchsart", eCDataLib.StDeletedRow.Show ));

            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("GesuchErgebnis");
            DataTable _DT = _IDataAccessObject.GetDaten();
            _DT.TableName = "hilGesuchErgebnis";
            _DsMeta.Tables.Add(_DT);
        }

        #endregion

        /// <summary>
        /// param[0] is compared with FK_Verarbeiter in the cached list, param[1] is passed when the
        /// list is reloaded, and the whole array goes to the Gesuch load.
        /// </summary>
        public void GetDaten(string[] param)
		{
            DataSet ds = new DataSet();
             
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Gesuch");

            bool getMeta = false;
            // Reloads when the cached list has no row for param[0] or was never loaded; e.g. a
            // list cached for Verarbeiter A is cleared and refilled on a call for B.
            if (this.DsMetaDaten.Tables.Contains("hilGesuchVerantwortliche")
                 && DsMetaDaten.Tables["hilGesuchVerantwortliche"].Select("FK_Verarbeiter='" + param[0] + "'").Length==0)
            {
                DsMetaDaten.Tables["hilGesuchVerantwortliche"].Clear();
                getMeta = true;
            }
            else if (!this.DsMetaDaten.Tables.Contains("hilGesuchVerantwortliche")) getMeta = true;

            if (getMeta)
            {
                DataTable hilGesuchVerantwortliche = this.GetGesuchVerantwortliche(param[1]);
                // The cleared or missing table in DsMetaDaten is refilled by this merge.
                DsMetaDaten.Merge(hilGesuchVerantwortliche);
            }

            // On a repeat load the Gesuch rows are replaced, and the responsible-staff rows too when
            // they were reloaded; other tables already in DsDaten are kept.
            if (DsDaten.Tables.Contains("Gesuch"))
            {
                DsDaten.Tables["Gesuch"].Clear();
                this.DsDaten.Merge(_IDataAccessObject.GetDaten(param));
                if (getMeta)
                {
                    if (DsDaten.Tables.Contains("hilGesuchVerantwortliche")) DsDaten.Tables["hilGesuchVerantwortliche"].Clear();
                    this.DsDaten.Merge(DsMetaDaten.Tables["hilGesuchVerantwortliche"]);
                }
            }
            else
            {
                // On the first load DsDaten is emptied and receives the Gesuch rows plus every
                // metadata table, including hilGesuchVerantwortliche.
                this.DsDaten.Clear();
                this.DsDaten.Merge(_IDataAccessObject.GetDaten(param));
                this.DsDaten.Merge(DsMetaDaten);
            }
        }


        public DataTable GetGesuchVerantwortliche(string FK_Verarbeiter)
        {
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("GesuchVerantwortliche");
            DataTable ret = _IDataAccessObject.GetDaten(new string[] {  FK_Verarbeiter});
            ret.TableName = "hilGesuchVerantwortliche";
            return ret;
        }


        /// <summary>
        /// Replaces the rows of DsDaten with the search result; a null dtName keeps the table name
        /// that the access object returned.
        /// </summary>
        public void GetDatenSuche(string[] param,string dtName)
        {
            DataSet ds = new DataSet();

            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Gesuch");

            DataTable tab = _IDataAccessObject.GetDatenSuche(param);
            if (dtName != null)
                tab.TableName = dtName;
 
            this.DsDaten.Clear();
            this.DsDaten.Merge(tab);
        }


        /// <summary>
        /// Only GesuchJournal is emptied and refilled for the given key, so the other tables in
        /// DsDaten stay as they are.
        /// </summary>
        public void GetDatenJournal(string fk_VerarbeitungsproduktZuVerarbeiter)
		{
			DataSet ds = new DataSet();

			IDataAccessObject _IDataAccessObject = this.getDataAccessObject("GesuchJournal");

			if(this.DsDaten.Tables.Contains("GesuchJournal")) this.DsDaten.Tables["GesuchJournal"].Clear();
			this.DsDaten.Merge(_IDataAccessObject.GetDaten(new string[]{fk_VerarbeitungsproduktZuVerarbeiter}));
		}


        public void Update()
        {
            // Saves only the Gesuch table in one transaction; on failure the transaction is rolled
            // back and the exception is passed on to the caller.
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Gesuch", true);
            try
            {
                this.BeginnTran();
                _IDataAccessObject.Update(this.DsDaten.Tables["Gesuch"]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
    }
}
