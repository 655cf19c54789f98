/*
 * Loads and saves the financial data of one person and Mandant. GetDaten reads the FinanzDaten row
 * and creates it in memory with a new key when none exists. It then loads the fee-criteria links
 * and the yearly turnover rows for that key and sets defaults for new turnover rows. Update writes
 * the three tables in one transaction, and GetDaten(string[]) from the interface does nothing, so
 * callers use the typed overload.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
 
namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für FinanzDaten.
	/// </summary>
	public class FinanzDaten : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region "Constructor"

		public FinanzDaten() : base()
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
                // The season lookup is the only metadata this class keeps.
                _DsMeta.Tables.Add(this.GetKonZertSaison("Saison", true));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion


        void IDataLib.GetDaten(string[] param)
        {
        }
        public void GetDaten(Guid pk_Person, int fk_Mandant)
        {
            DataTable dt = this.addDsTable("FinanzDaten", pk_Person.ToString(), fk_Mandant.ToString());
            Guid pk_FinanzDaten;

            // With no stored row, a new row with a fresh key is added in memory, so the next
            // Update inserts it; that key is also used to load the two child tables.
            if (dt.Rows.Count == 0)
            {
                DataRow row = dt.NewRow();

                row["PK_FinanzDaten"] = pk_FinanzDaten = Guid.NewGuid();
                row["FK_Person"] = pk_Person;
                row["FK_Mandant"] = fk_Mandant;

                dt.Rows.Add(row);
            }
            else
            {
                pk_FinanzDaten = (Guid)dt.Rows[0]["PK_FinanzDaten"];
            }

            this.addDsTable("FinanzDatenZuFinanzDatenGebuehrenKriterien", pk_FinanzDaten.ToString());

            DataTable dtUmsatz = this.addDsTable("FinanzDatenUmsatzJahresDaten", pk_FinanzDaten.ToString());

            this.RegisterAutoSetPK(dtUmsatz);
            // These defaults apply to turnover rows added later, e.g. a new row gets
            // FK_FinanzDaten set to the key above, Wert 0 and the user's FK_KonzertSaisonGuid.
            dtUmsatz.Columns["FK_FinanzDaten"].DefaultValue = pk_FinanzDaten;
            dtUmsatz.Columns["Wert"].DefaultValue = 0;
            dtUmsatz.Columns["FK_Saison"].DefaultValue = Midetec.eCLib.User.FK_KonzertSaisonGuid;

        }

        public void Update()
        {
            IDataAccessObject _IDataAccessObjectFinanzDaten = this.getDataAccessObject("FinanzDaten", true);
            IDataAccessObject _IDataAccessObjectMsKZA = this.getDataAccessObject("FinanzDatenZuFinanzDatenGebuehrenKriterien", true);
            IDataAccessObject _IDataAccessObjectFinanzUmsatz = this.getDataAccessObject("FinanzDatenUmsatzJahresDaten", true);

            try
            {
                // All three writes share one transaction, with FinanzDaten first because the other
                // tables carry its key as FK_FinanzDaten. Any failure rolls everything back and
                // rethrows.
                this.BeginnTran();

                //key Daten bearbeiten
                _IDataAccessObjectFinanzDaten.Update(this.DsDaten.Tables["FinanzDaten"]);

                _IDataAccessObjectMsKZA.Update(this.DsDaten.Tables["FinanzDatenZuFinanzDatenGebuehrenKriterien"]);
 
                _IDataAccessObjectFinanzUmsatz.Update(this.DsDaten.Tables["FinanzDatenUmsatzJahresDaten"]);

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
