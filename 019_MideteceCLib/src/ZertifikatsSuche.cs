/*
 * Searches certificates and builds the lookup lists for the search form. GetMetaDaten fills the
 * static set with seasons, languages, control offices, master services and certificate statuses.
 * Several of these lists get a "---" placeholder row at the top. RefreshMetaDaten and
 * GetKonZertDienstLeistungZuKontrollStelle reload per-client lists into DsMetaDaten by clearing
 * and then merging. The search methods also clear their result table before merging, so repeated
 * searches replace the old results.
 */
using System;
using System.Linq;
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.eCLib.ProzedurAdapter;
using BusinessLayerBase.PA;

namespace Midetec.eCLib
{
	public class ZertifikatsSuche : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

		public string header { get; private set; }

		public string description { get; private set; }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ZertifikatsSuche()
            : base() 
		{
			// Header and description are set only when the table has exactly two rows, taken from
			// the first and the second row. Otherwise both stay null. If the table is missing,
			// Tables returns null and this access throws.
			if (this.DsMetaDaten.Tables[ "lngTraderGroupProgressForm" ].Rows.Count == 2) 
			{
				this.header = this.DsMetaDaten.Tables[ "lngTraderGroupProgressForm" ].Rows[ 0 ].Field<string>( "Text" );
				this.description = this.DsMetaDaten.Tables[ "lngTraderGroupProgressForm" ].Rows[ 1 ].Field<string>( "Text" );
			}
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
            try
            {
                DataTable dt1 = GetKonZertSaison(new string[] { "KonZertSaisonen" });
                dt1.TableName = "hilKonZertSaisonen";
                DataRow dr = dt1.NewRow();
                // A row with key Guid.Empty and text "---" goes in at index 0, so it is listed
                // first.
                dr.ItemArray = new object[] { Guid.Empty, "---" };
                dt1.Rows.InsertAt(dr, 0);
                dsMeta.Tables.Add(dt1);

				DataTable dtSprache = GetSprache(new object[] { "Sprache" });
				dtSprache.TableName = "Sprache";
				dr = dtSprache.NewRow();
				// The language placeholder uses null as its key, not Guid.Empty.
				dr.ItemArray = new object[] { null, "---" };
				dtSprache.Rows.InsertAt(dr, 0);
				dsMeta.Tables.Add(dtSprache);

				// The initial control-office list is loaded with client -1. RefreshMetaDaten
				// reloads it for a real client.
				DataTable dtKontrollstelle = GetKontrollstellen(-1);
				dsMeta.Tables.Add(dtKontrollstelle);

				IDataAccessLayerBase.IDataAccessObject oDaoVersi = this.getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
				DataTable dt = oDaoVersi.GetDaten();
				// The data access object's own table name gets the hil prefix, and a placeholder
				// row is inserted by InsertRowForNothingSelected.
				dt.TableName = "hil" + dt.TableName;
				this.InsertRowForNothingSelected(dt);
				dsMeta.Tables.Add(dt);

                dsMeta.Tables.Add(GetHilfsDaten("StatusZertifikat", true, StDeletedRow.Show));
				this.AddLanguage("TraderGroupProgressForm");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetKontrollstellen(int FK_Client)
        {
            IDataAccessLayerBase.IDataAccessObject oDaoVersi = this.getDataAccessObject("KontrollStelleCmb");
            // The client number is passed as a string, followed by "1".
            DataTable dt = oDaoVersi.GetDaten(new string[] { FK_Client.ToString(), "1" });
            dt.TableName = "hilKontrollstelle";
            return dt;
            
        }

        public DataTable GetMasterService(int FK_Client)
        {
            IDataAccessLayerBase.IDataAccessObject oDaoVersi = this.getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
            // Unlike the other loads, this one passes the client as the named parameter
            // @FK_Mandant.
            IDataAccessLayerBase.ProzedurParameterCollection parameter = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameter.Add("@FK_Mandant", FK_Client);
            DataTable dt = oDaoVersi.GetDaten(parameter);
            dt.TableName = "hilMasterServiceFormKonzertDienstLeistung";
			InsertRowForNothingSelected(dt);
            return dt;
        }

        public void RefreshMetaDaten(int FK_Client)
        {
            // Existing rows are cleared before merging, so a list keeps only the rows for the new
            // client.
            string[] metaTables = new string[] { "hilKontrollStelle", "hilMasterServiceFormKonzertDienstLeistung" };
            foreach (string metaTable in metaTables)
            {
                if (this.DsMetaDaten.Tables.Contains(metaTable)) this.DsMetaDaten.Tables[metaTable].Clear();
            }

            this.DsMetaDaten.Merge(this.GetKontrollstellen(FK_Client));
            this.DsMetaDaten.Merge(this.GetMasterService(FK_Client));
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = this.getDataAccessObject("ZertifikatsSuche");
            // The select timeout is raised to 300 for this search.
            oDao.SelCommandTimeout = 300;
            addDsTable(oDao.GetDaten(param));
        }

        public string GetKonZertDienstLeistungZuKontrollStelle(string[] param, bool reset, Guid PK_MasterService)
        {
            // Without a client, -1 is passed on.
            return GetKonZertDienstLeistungZuKontrollStelle(param, reset, PK_MasterService, -1);
        }

        public string GetKonZertDienstLeistungZuKontrollStelle(string[] param, bool reset, Guid PK_MasterService, int FK_Client)
        {
            IDataAccessLayerBase.IDataAccessObject oDaoVersi = this.getDataAccessObject("KonZertDienstLeistungZuKontrollStelle");

            // param needs at least two elements. DBNull.Value.ToString() is an empty string, so
            // the third argument is "".
            DataTable dt = oDaoVersi.GetDaten(new string[] { param[0], param[1], DBNull.Value.ToString(), "1", FK_Client.ToString()});
            dt.TableName = "hilKonZertDienstleistungen";

            DataRow dr = dt.NewRow();
            // The placeholder must give one value per column, in column order: Guid.Empty key,
            // false, "---", true, 0 and the current time.
            dr.ItemArray = new object[] { Guid.Empty, false, "---", true, 0, DateTime.Now };
            dt.Rows.InsertAt(dr, 0);

            if (this.DsMetaDaten.Tables.Contains("hilKonZertDienstleistungen")) this.DsMetaDaten.Tables["hilKonZertDienstleistungen"].Clear();
            this.DsMetaDaten.Merge(dt);
            // Returns a RowFilter expression for the caller. Example: with Guid.Empty it keeps
            // rows whose JaNein is 0 or 1. With a key g it keeps rows of master service g and also
            // the placeholder row, so "---" stays selectable.
            if (PK_MasterService == Guid.Empty) return "Janein = 0 or JaNein = 1";
            else return "FK_MasterService = '" + PK_MasterService.ToString() + "' or PK_KonzertDienstLeistung ='" + Guid.Empty.ToString() + "'";
        }

        public void SearchZertifikat(string[] Parameters)
        {
            // The standard variant of the certificate-search procedure adapter is used. Its result
            // is merged under the name ZertifikatsSuche after the old rows are cleared.
            ProzedurAdapterAuspraegung adapterAuspraegung = ProzedurAdapterAuspraegung.Standard;

            DataAccessProzedurAdapter oPa = this.getProzedurAdapter(
                ProzedurAdapterModul.Zertifikatssuche,
                ProzedurAdapterKategorie.Zertifikatssuche,
                adapterAuspraegung);
            if (this.DsDaten.Tables.Contains("ZertifikatsSuche")) this.DsDaten.Tables["ZertifikatsSuche"].Clear();
            this.DsDaten.Merge(oPa.GetDaten(Parameters, "ZertifikatsSuche"));
        }

        public void SearchWarenBegleitZertifikat(string[] Parameters)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = this.getDataAccessObject("WarenBegleitZertifikatsSuche");

            DataTable dtZert = oDao.GetDaten(Parameters);
            // Clearing first keeps results from earlier searches from piling up in the table.
            if (this.DsDaten.Tables.Contains("WarenBegleitZertifikatsSuche")) this.DsDaten.Tables["WarenBegleitZertifikatsSuche"].Clear();

            this.DsDaten.Merge(dtZert);
        }

        public void Update()
        {
            // Writes the ZertifikatsSuche table back in a transaction and rolls it back if the
            // write fails.
            IDataAccessLayerBase.IDataAccessObject _oDao = this.getDataAccessObject("ZertifikatsSuche", true);
            try
            {
                this.BeginnTran();
                _oDao.Update(this.DsDaten.Tables["ZertifikatsSuche"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
