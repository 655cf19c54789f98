/*
 * Supplies the data for forwarding a Gesuch. Metadata holds the Mitarbeiter lookup filtered to
 * rows with Del=0. GetDaten replaces the rows in DsDaten with the result of the
 * GesuchWeiterleitenCheck access object for the given parameters, and Update writes nothing.
 */
using System;
using System.Data;
using System.Security;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für GesuchWeiterleiten.
	/// </summary>
	public class GesuchWeiterleiten : eCDataLib,IDataLib
	{
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region "Constructor"

		public GesuchWeiterleiten()
			: base()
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
                // The next line looks the table up as hilMitarbeiter, so the table returned here
                // must carry that name.
                _DsMeta.Tables.Add(this.GetMitarbeiter("Mitarbeiter"));
                //nur aktive Verarbeiter
                _DsMeta.Tables["hilMitarbeiter"].DefaultView.RowFilter = "Del=0";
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
                // Daten 
                IDataAccessObject _IDataAccessObject = this.getDataAccessObject("GesuchWeiterleitenCheck");
                // Clearing first drops the rows of an earlier call, so only the current check
                // result remains.
                this.DsDaten.Clear();
                this.DsDaten.Merge(_IDataAccessObject.GetDaten(param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
        }


        public void Update()
        {
        }
    }
}
