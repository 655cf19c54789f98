/*
 * Loads and saves a Kongressplanung together with its language, detail and Themenkategorie tables.
 * GetMetaDaten fills several lookups and the list of all languages. GetDaten reads the four tables
 * with the same parameters and replaces the contents of DsDaten with them, and Update writes them
 * in one transaction that is rolled back on failure. GetFirmaZuPerson refreshes only the
 * KongressplanungDetailFirma table for one person.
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
	/// Zusammenfassung für Kongressplanung.
	/// </summary>
    public class Kongressplanung : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region "Constructor"

		public Kongressplanung() : base()
		{
		}

		#endregion
        #region IDataLib Members

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _DsMeta = DsMeta;

            try
            {
                _DsMeta.Tables.Add(this.GetHilfsDaten("Event", eCDataLib.StDeletedRow.Show));
                _DsMeta.Tables.Add(this.GetHilfsDaten("Raum", eCDataLib.StDeletedRow.Show));
                _DsMeta.Tables.Add(this.GetHilfsDaten("Veranstaltungsart", eCDataLib.StDeletedRow.Show));
                _DsMeta.Tables.Add(this.GetHilfsDaten("Sprecher", eCDataLib.StDeletedRow.Show));
                _DsMeta.Tables.Add(this.GetHilfsDaten("Kongressplanungsstatus", eCDataLib.StDeletedRow.Show));
                _DsMeta.Tables.Add(this.GetHilfsDaten("KongressSprachart", eCDataLib.StDeletedRow.Show));
                // This entry alone is loaded through GetAlleSprachen, under the name Sprachen.
                _DsMeta.Tables.Add(this.GetAlleSprachen("Sprachen", false));
                _DsMeta.Tables.Add(this.GetHilfsDaten("Vortragsstatus", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion

        public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
            
			try
			{

                IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Kongressplanung");    //Tabelle
                IDataAccessObject _IDataAccessObjectSprachen = this.getDataAccessObject("KongressplanungZuSprache");
                IDataAccessObject _IDataAccessObjectDetail = this.getDataAccessObject("KongressplanungDetail");
                IDataAccessObject _IDataAccessObjectThemenkategorie = this.getDataAccessObject("KongressplanungZuThemenkategorie");
                
                // All four access objects get the same param array, so the four tables are read
                // with identical parameters.
                ds.Tables.Add(_IDataAccessObject.GetDaten(param));
                ds.Tables.Add(_IDataAccessObjectSprachen.GetDaten(param));
                ds.Tables.Add(_IDataAccessObjectDetail.GetDaten(param));
                ds.Tables.Add(_IDataAccessObjectThemenkategorie.GetDaten(param));

				// Clear runs only after all four loads have succeeded, so a failed load leaves the
				// previous data in DsDaten.
				this.DsDaten.Clear();
				this.DsDaten.Merge(ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
			}
		}

		public void Update()
		{
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Kongressplanung", true);
            IDataAccessObject _IDataAccessObjectDetails = this.getDataAccessObject("KongressplanungDetail", true);
            IDataAccessObject _IDataAccessObjectSprachen = this.getDataAccessObject("KongressplanungZuSprache", true);
            IDataAccessObject _IDataAccessObjectThemenkategorie = this.getDataAccessObject("KongressplanungZuThemenkategorie", true);
            
            try
            {
                // Kongressplanung is written first, then the languages, details and categories. A
                // failure in any of them rolls back every write of the transaction.
                this.BeginnTran();

                _IDataAccessObject.Update(this.DsDaten.Tables["Kongressplanung"]); //Tabelle

                _IDataAccessObjectSprachen.Update(this.DsDaten.Tables["KongressplanungZuSprache"]);

                _IDataAccessObjectDetails.Update(this.DsDaten.Tables["KongressplanungDetail"]);

                _IDataAccessObjectThemenkategorie.Update(this.DsDaten.Tables["KongressplanungZuThemenkategorie"]);

                this.CommitTran();
            }
            catch(Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }

        }

        /// <summary>
        /// Empties and refills only KongressplanungDetailFirma for the given person; the other
        /// tables in DsDaten stay as they are.
        /// </summary>
        public void GetFirmaZuPerson(string pkPerson)
        {
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("KongressplanungDetailFirma");
            if (this.DsDaten.Tables.Contains("KongressplanungDetailFirma")) this.DsDaten.Tables["KongressplanungDetailFirma"].Clear();
            this.DsDaten.Merge(_IDataAccessObject.GetDaten(new string[] { pkPerson }));
        }
    }
}
