/*
 * Loads seller-side purchase transaction search data. GetMetaDaten fills a static meta data set,
 * shared by all instances, with booking statuses, countries and the KulturStammSuche table.
 * GetDatenSuche runs the main search through FillDaten and returns DsDaten. The filter methods
 * load superior, subsidiary and site LE tables in a cascade, where choosing a higher level reloads
 * the levels below it.
 */
using System;
using System.Data;
using System.Globalization;

namespace Midetec.eCLib.SupplierManagement
{
	public class PurchaseTransactionSearch : eCDataLib
	{
		public const string _DataAccesObject = "SupplierManagementPurchaseTransaction";
		/// <summary>
		/// Static, so each GetMetaDaten call replaces the meta data seen by every instance.
		/// </summary>
		private static DataSet _dsMeta;

		#region Konstruktoren
		public PurchaseTransactionSearch()
		{
		}

		/// <summary>
		/// Works on the supplied DataSet instead of a new one.
		/// </summary>
		public PurchaseTransactionSearch(DataSet ds)
		{
			DsDaten = ds;
		}
		#endregion

		// # MetaDaten-Table für die Suche
		#region Überschriebene Methoden
		/// <summary>
		/// mit Aufruf der Methode "GetMetaDaten" werden vorhandene Daten bereinigt --> DsMetaDaten wird mit neuen Daten aktualisiert.
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public override void GetMetaDaten()
		{
			//#################################################
			// # DataSet mit Metadaten-Tabellen befüllen
			DataSet t = DsMeta = new DataSet();

			DataTable tableTypeBooking = GetHilfsDaten("TransactionBookingStatus", StDeletedRow.Show);
			// Each lookup table goes through InsertRowForNothingSelected before it joins the meta
			// set.
			InsertRowForNothingSelected(tableTypeBooking);
			t.Tables.Add(tableTypeBooking);

			// # StaatenTabelle
			DataTable dtLanguage = GetLaender("StLaender");
			InsertRowForNothingSelected(dtLanguage);
			t.Tables.Add(dtLanguage);

			IDataAccessLayerBase.IDataAccessObject data = getDataAccessObject("SupplierManagementKulturStammSuche");
			// Language and user are set on the data access object before the query runs.
			data.Sprache = Sprache;
			data.User = this.User;
			DataTable dtKultur = data.GetDaten(null, null, "0", "0", "0");
			// Renamed so the table can be found as KulturStammSuche in the meta set.
			dtKultur.TableName = "KulturStammSuche";
			t.Tables.Add(dtKultur);
		}
		#endregion

		#region Methoden
        /// <summary>
        /// Holt die Daten für die Suche. 
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bookingDateFrom"></param>
        /// <param name="bookingDateTo"></param>
        /// <param name="invoiceNumber"></param>
        /// <param name="fkSuperiorLe"></param>
        /// <param name="landIsoCode"></param>
        /// <param name="fkKultur"></param>
        /// <param name="fkStatus"></param>
        /// <param name="fkSubsidiaryLe"></param>
        /// <param name="fkSiteLe"></param>
        /// <param name="pkPersonCurrentContext"></param>
        /// <param name="rows"></param>
        /// <returns></returns>
        public DataSet GetDatenSuche(DateTime? dateFrom, DateTime? dateTo, DateTime? bookingDateFrom, DateTime? bookingDateTo, string invoiceNumber, string fkSuperiorLe, string landIsoCode, string fkKultur, int fkStatus, string fkSubsidiaryLe, string fkSiteLe, string pkPersonCurrentContext, int rows = -1)
		{
            // The 13 values are positional. Unset dates become empty strings, the status uses the
            // invariant culture, and rows stays -1 when the caller omits it.
            FillDaten(_DataAccesObject, new string[] { dateFrom.ToString(), dateTo.ToString(), bookingDateFrom.ToString(), bookingDateTo.ToString(), invoiceNumber, fkSuperiorLe, landIsoCode,
				fkKultur, fkStatus.ToString(CultureInfo.InvariantCulture), fkSubsidiaryLe, fkSiteLe, pkPersonCurrentContext, rows.ToString() },
				BusinessLayerBase.BusinessBaseObject.SearchMethod.GetDatenSuche);

            return DsDaten;
		}

        public void GetCustomFilterDaten(string pkPerson)
        {

            // Each filter level has its own data access name, built from the constant plus a level
            // suffix.
            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject(_DataAccesObject + "_SellerSuperiorLE");
            DataTable dt = data.GetDaten(pkPerson);
            this.addDsTable(dt);

            //when fresh search, there is no more than the first level filter
            getDatenSubsidiaryLE(Guid.NewGuid().ToString());
            // A newly generated GUID matches no existing key, so this refresh leaves the
            // lower-level tables practically empty. The site table is loaded twice here, once
            // inside getDatenSubsidiaryLE.
            getDatenSiteLE(Guid.NewGuid().ToString());

        }

	    /// <summary>
	    /// Loads subsidiaries of the chosen superior LE and resets the site level in the same way.
	    /// </summary>
	    public void getDatenSubsidiaryLE(string pkSuperiorLE)
	    {

            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject(_DataAccesObject + "_SellerSubsidiaryLE");
            DataTable dt = data.GetDaten(pkSuperiorLE);
            this.addDsTable(dt);
            getDatenSiteLE(Guid.NewGuid().ToString());

	    }

        /// <summary>
        /// Loads sites of the chosen subsidiary; as the last level, nothing below it is reset.
        /// </summary>
        public void getDatenSiteLE(string pkSubsidiaryLE)
        {
            
            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject(_DataAccesObject + "_SellerSiteLE");
            DataTable dt = data.GetDaten(pkSubsidiaryLE);
            this.addDsTable(dt);
        }
		#endregion
	}
}
