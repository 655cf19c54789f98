/*
 * Loads the "UStGruppe" table for one client and invoice direction, gives rows added later default
 * column values, and writes changes back in a transaction. GetDaten has to run before Update,
 * because Update reads DsDaten.Tables["UStGruppe"]. The metadata set is a fresh empty DataSet kept
 * in a static field that all instances share.
 */
using IDataAccessLayerBase;
using System.Data;

namespace Midetec.eCLib
{
    public class UStGruppe : Midetec.eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every UStGruppe instance reads and replaces the same metadata set through the
        /// _DsMeta override.
        /// </summary>
        private static System.Data.DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public UStGruppe()
		{
		}


		public override void GetMetaDaten()
		{
            DsMeta = new DataSet();
			DataSet dsMetaDaten = DsMeta;
		}

        public void GetDaten(int fk_client, bool eingangsrechnung)
        {
            // The client key and the flag go to addDsTable as strings, for example "12" and
            // "True".
            DataTable dt = this.RegisterAutoSetPK(addDsTable("UStGruppe", fk_client.ToString(), eingangsrechnung.ToString()));

            // DefaultValue only fills rows created after this point, for example through NewRow;
            // rows already loaded keep their stored values.
            dt.Columns["MandantenModus"].DefaultValue = false;
            // The user key is read once, when this method runs, and is not looked up again for
            // each new row.
            dt.Columns["FK_User"].DefaultValue = Midetec.eCLib.User.PK_Person;
            dt.Columns["Code"].DefaultValue = string.Empty;
            dt.Columns["Text"].DefaultValue = string.Empty;
            dt.Columns["UStSatzInland"].DefaultValue = 0;
            dt.Columns["UStSatzEU"].DefaultValue = 0;
            dt.Columns["UStSatzDrittland"].DefaultValue = 0;
            dt.Columns["ErtragsKontoInland"].DefaultValue = string.Empty;
            dt.Columns["ErtragsKontoEU"].DefaultValue = string.Empty;
            dt.Columns["ErtragsKontoDrittland"].DefaultValue = string.Empty;
            dt.Columns["KostenStelleInland"].DefaultValue = string.Empty;
            dt.Columns["KostenStelleEU"].DefaultValue = string.Empty;
            dt.Columns["KostenStelleDrittland"].DefaultValue = string.Empty;
            // New rows take the same direction flag the table was loaded with, so they match that
            // load.
            dt.Columns["Eingangsrechnung"].DefaultValue = eingangsrechnung;
        }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

        public void Update()
        {
            IDataAccessObject daUStGruppe = getDataAccessObject("UStGruppe", true);
            try
            {
                base.BeginnTran();
                daUStGruppe.Update(DsDaten.Tables["UStGruppe"]);

                base.CommitTran();
            }
            catch
            {
                // The transaction is rolled back before the exception is rethrown to the caller
                // unchanged.
                base.RollBackTran();
                throw;
            }
        }


    }
}
