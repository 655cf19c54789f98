/*
 * Buyer-side mirror of PurchaseTransactionSearch for sales transactions. GetMetaDaten fills a
 * static meta data set with booking statuses, countries and the KulturStammSuche table.
 * GetDatenSuche queries the SupplierManagementSalesTransaction data access object directly and
 * adds the result through addDsTable. The filter methods load superior, subsidiary and site LE
 * tables, and each higher level resets the levels below it.
 */
using System;
using System.Data;

namespace Midetec.eCLib.SupplierManagement
{
    public class SalesTransactionSearch : eCDataLib
		{
			/// <summary>
			/// Static, so the meta data is shared by every instance and replaced by each
			/// GetMetaDaten call.
			/// </summary>
			private static DataSet _dsMeta;

			#region Konstruktoren
			public SalesTransactionSearch()
			{
			}

			/// <summary>
			/// Works on the supplied DataSet instead of a new one.
			/// </summary>
			public SalesTransactionSearch(DataSet ds)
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
				// Each lookup table goes through InsertRowForNothingSelected before it joins the
				// meta set.
				InsertRowForNothingSelected(tableTypeBooking);
				t.Tables.Add(tableTypeBooking);

				// # StaatenTabelle
				DataTable dtLanguage = GetLaender("StLaender");
				InsertRowForNothingSelected(dtLanguage);
				t.Tables.Add(dtLanguage);

				IDataAccessLayerBase.IDataAccessObject data = getDataAccessObject("SupplierManagementKulturStammSuche");
				// Language and user are set before the query; the arguments match the purchase
				// search.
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
        /// <param name="fk_SuperiorLe"></param>
        /// <param name="landIsoCode"></param>
        /// <param name="fk_Kultur"></param>
        /// <param name="fk_Status"></param>
        /// <param name="fkSubsidiaryLe"></param>
        /// <param name="fkSiteLe"></param>
        /// <param name="pk_person_CurrentContext"></param>
        /// <param name="rows"></param>
        /// <returns></returns>
        public DataSet GetDatenSuche(DateTime? dateFrom, DateTime? dateTo, DateTime? bookingDateFrom, DateTime? bookingDateTo, string invoiceNumber, string fk_SuperiorLe, string landIsoCode, string fk_Kultur, int fk_Status, string fkSubsidiaryLe, string fkSiteLe, string pk_person_CurrentContext, int rows = -1)
        {
            IDataAccessLayerBase.IDataAccessObject data = getDataAccessObject("SupplierManagementSalesTransaction");
            // The same 13 positional values as the purchase search, but the status is formatted
            // with the current culture and the query runs directly instead of through FillDaten.
            // Unset dates become empty strings.
            DataTable dt = data.GetDatenSuche(new string[] { dateFrom.ToString(),
				dateTo.ToString(),
				bookingDateFrom.ToString(),
				bookingDateTo.ToString(),
				invoiceNumber, 
				fk_SuperiorLe, 
				landIsoCode,
				fk_Kultur, 
				fk_Status.ToString(), 
				fkSubsidiaryLe, 
				fkSiteLe, 
				pk_person_CurrentContext, 
				rows.ToString() }); 
            // The result reaches DsDaten through addDsTable, which is also what this method
            // returns.
            addDsTable(dt);
            return DsDaten;
        }

        public void GetCustomFilterDaten(string pkPerson)
        {

            // Loads buyer superior LE options for the given person.
            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject("SupplierManagementSalesTransaction_BuyerSuperiorLE");
            DataTable dt = data.GetDaten(pkPerson);
            this.addDsTable(dt);

            //when fresh search, there is no more than the first level filter
            getDatenSubsidiaryLE(Guid.NewGuid().ToString());
            // A newly generated GUID matches no existing key, so a fresh search leaves the
            // subsidiary and site tables practically empty; the site table is loaded twice, once
            // inside getDatenSubsidiaryLE.
            getDatenSiteLE(Guid.NewGuid().ToString());

        }


        /// <summary>
        /// Loads subsidiaries of the chosen superior LE and then resets the site level.
        /// </summary>
        public void getDatenSubsidiaryLE(string pkSuperiorLE)
        {

            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject("SupplierManagementSalesTransaction_BuyerSubsidiaryLE");
            DataTable dt = data.GetDaten(pkSuperiorLE);
            this.addDsTable(dt);
            getDatenSiteLE(Guid.NewGuid().ToString());

        }

        /// <summary>
        /// Loads sites of the chosen subsidiary; as the last level, nothing below it is reset.
        /// </summary>
        public void getDatenSiteLE(string pkSubsidiaryLE)
        {

            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject("SupplierManagementSalesTransaction_BuyerSiteLE");
            DataTable dt = data.GetDaten(pkSubsidiaryLE);
            this.addDsTable(dt);
        }


        #endregion
    }
}
