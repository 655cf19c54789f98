/*
 * Turns one inspection order into the typed report dataset for the inspection report and returns
 * it wrapped in a DataSetReportDatasource. Load fills one entry-page row step by step across
 * several regions and adds it only once all of them have written to it; the remaining tables are
 * filled straight from the order's objects and its DataSet. The sanction list is fetched once at
 * the start and shared by two steps: AddPoint uses it to date deviations while it walks each
 * checklist tree recursively, and the Sanctions table is built from it. Subclasses can swap the
 * dataset through CreateDatasource and add fields through the virtual hooks, which Load calls at
 * fixed points.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Ecert.Onsite.Core.Data.Classes;

using Ecert.Onsite.Core.Services;

using ValnoVio.eCInterfaces.Checkliste;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Services.Reporting;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

    /// <summary>
    /// Stateless loader: every value it writes comes from the order passed to Load, so one instance
    /// can serve repeated calls. The virtual members are the extension points; the private helpers
    /// only serve Load.
    /// </summary>
    public class IxberaKontrollBerichtDatasourceLoader : IReportDatasourceLoader
    {
        #region IReportDatasourceLoader Members

        /// <summary>
        /// Expects an InspectionOrder, and any other object fails at the cast. Each call creates a
        /// new dataset through CreateDatasource, so results from earlier calls are never mixed in.
        /// </summary>
        public IReportDatasource Load(object datasource)
        {
            InspectionOrder order = (InspectionOrder)datasource;
            DataSet ds = order.Storage.Data;

            IxberaKontrollBerichtDatasource rds = CreateDatasource();

            // Fetched once with argument false and reused in two places: AddPoint matches
            // deviations against it, and the Sanctions region writes one row per entry. Both
            // therefore show the same set of sanctions.
            SanktionsUndFristenNanagementList fristen = order.GetSanktionsUndFristenManagement(false);

            #region Einstiegsseite
            // This row is only added to EntryPage after the regulation, ZH/JA, extension-hook and
            // inspection-period steps below have also written into it. Code that reads EntryPage
            // must run after that point.
            IxberaKontrollBerichtDatasource.EntryPageRow row = rds.EntryPage.NewEntryPageRow();

            row.InspectionOrderID = order.IDKonzertSammelauftrag;
            row.InspectedClient = order.Customer;
            row.InspectedClientAdrCity = order.CustomerAddressCity;
            row.InspectedClientAdrCountryCode = order.CustomerAddressLand;
            row.InspectedClientAdrPostal = order.CustomerAddressPostal;
            row.InspectedClientAdrStreet = order.CustomerAddressStreet;
            row.InspectedClientAdrStreet2 = order.CustomerAddressStreet2;
            row.InspectionDate = order.DatumKontrolle;
            row.InspectionNo = order.InspectionNumber;
            row.Inspector = order.InspectorName;
            row.InspectorLastname = order.InspectorLastname;
            row.InspectorFirstname = order.InspectorFirstname;

            row.Comment = order.Anmerkungen;
            row.Recommendation = order.Empfehlungen;
            row.AdditionalInfo = order.Frei1;
            row.InspectedClientNo1 = order.ClientNumber1;
            row.InspectedClientNo2 = order.ClientNumber2;
            row.InspectionSaison = order.Saison;

            row.InspectedClientCountry = order.Country;
            row.InspectedClientState = order.CustomerState;

            row.InspectionBodyID = order.FK_KontrollStelle;
            row.InspectionBody = order.InspectionBodyName;
            row.ClientIDs = order.ClientIDs;
            row.InspectionAnnounced = order.KontrolleAngemeldet;

            row.InspectedClientAdditionalInfo = order.CustomerAdditional;
            // The null-coalescing operator gives InspectedClientEMail an empty string when the
            // order has no e-mail, while InspectedClientMail further down receives the value
            // unchanged.
            row.InspectedClientEMail = order.CustomerEMail ?? "";

            row.InspectedClientAdrMunicipality = order.CustomerAddressMunicipality;
            row.InspectedClientAdrDistrict = order.CustomerAddressDistrict;
            row.InspectedClientAdrName = order.CustomerAddressName;
            row.InspectedClientAdrType = order.CustomerAddressType;
            row.InspectedClientAdrDeliveryType = order.CustomerAddressDeliveryType;

            row.InspectorMobile = order.InspectorMobile;
            row.InspectorPhone = order.InspectorPhone;
            row.InspectorMail = order.InspectorMail;
            row.InspectorNo = order.InspectorCode;

            row.InspectedClientPhone = order.CustomerPhone;
            row.InspectedClientMobile = order.CustomerMobile;
            row.InspectedClientMail = order.CustomerEMail;
            #endregion

            #region Addresses
            // The whole address region depends only on the Adresse table being present. Inside it,
            // PersonPersonenDatenLocAdressen and PersonPersonenDatenLocAdressenLoc are read by
            // name and must exist as well.
            if (order.m_DataStorage.Data.Tables.Contains("Adresse"))
            {
                foreach (DataRow drAdresse in order.m_DataStorage.Data.Tables["Adresse"].Rows)
                {
                    IxberaKontrollBerichtDatasource.AddressesRow rdsAdr = rds.Addresses.NewAddressesRow();
                    // Finds the matching row in PersonPersonenDatenLocAdressen through the same
                    // PK_Adresse, with the Guid quoted as text in the filter. It is used only for
                    // the address-type ID below, so a matching row must exist for every address.
                    DataRow drPA = order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressen"].Select(
                        string.Format("PK_Adresse = '{0}'", drAdresse["PK_Adresse"])).FirstOrDefault();

                    rdsAdr.AddressID = (Guid)drAdresse["PK_Adresse"];
                    rdsAdr.PersonID = (Guid)drAdresse["FK_Person"];
                    rdsAdr.Street = drAdresse["Strasse"].ToString();
                    rdsAdr.Street2 = drAdresse["Strasse2"].ToString();

                    rdsAdr.Name = drAdresse["Bezeichnung"].ToString();
                    rdsAdr.Postal = drAdresse["PLZ"].ToString();
                    rdsAdr.City = drAdresse["Ort"].ToString();
                    rdsAdr.CountryCode = drAdresse["Land"].ToString();
                    rdsAdr.Municipality = drAdresse["Gemeinde"].ToString();
                    rdsAdr.District = drAdresse["Bezirk"].ToString();
                    rdsAdr.State = drAdresse["Bundesland"].ToString();
                    rdsAdr.Country = drAdresse["LandName"].ToString();
                    rdsAdr.DeliveryType = drAdresse["ZustellService"].ToString();
                    rdsAdr.AddressType = drAdresse["AdressArt"].ToString();

                    // When FK_AdressArt is null, AddressTypeID is simply not assigned for this
                    // address.
                    if (!drPA.IsNull("FK_AdressArt"))
                    {
                        rdsAdr.AddressTypeID = (int)drPA["FK_AdressArt"];
                    }

                    rdsAdr.IsDefault = (bool)drAdresse["Standard"];
                    // Base rows carry IsTranslation false and no Language. Translated copies of
                    // the same AddressID are appended by the second loop.
                    rdsAdr.IsTranslation = false;

                    rds.Addresses.AddAddressesRow(rdsAdr);
                }
                // Second pass: one extra Addresses row for each localized address row. Each
                // localized row must point through FK_Adresse to an Adresse row. That base row
                // supplies the IDs, CountryCode, Country and IsDefault, while the texts come from
                // the localized row.
                foreach (DataRow drAdresseLoc in order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].Rows)
                {
                    DataRow drAdresse = order.m_DataStorage.Data.Tables["Adresse"].Select(
                        string.Format("PK_Adresse = '{0}'", drAdresseLoc["FK_Adresse"])).FirstOrDefault();
                    DataRow drPA = order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressen"].Select(
                        string.Format("PK_Adresse = '{0}'", drAdresse["PK_Adresse"])).FirstOrDefault();

                    IxberaKontrollBerichtDatasource.AddressesRow rdsAdr = rds.Addresses.NewAddressesRow();

                    rdsAdr.AddressID = (Guid)drAdresse["PK_Adresse"];
                    rdsAdr.PersonID = (Guid)drAdresse["FK_Person"];
                    
                    rdsAdr.Street = drAdresseLoc["Strasse"].ToString();
                    rdsAdr.Street2 = drAdresseLoc["Strasse2"].ToString();
                    rdsAdr.Name = drAdresseLoc["Bezeichnung"].ToString();
                    rdsAdr.Postal = drAdresseLoc["PLZ"].ToString();
                    rdsAdr.City = drAdresseLoc["Ort"].ToString();
                    rdsAdr.CountryCode = drAdresse["Land"].ToString();
                    rdsAdr.Municipality = drAdresseLoc["Gemeinde"].ToString();
                    rdsAdr.District = drAdresseLoc["Bezirk"].ToString();
                    rdsAdr.State = drAdresseLoc["Bundesland"].ToString();
                    rdsAdr.Country = drAdresse["LandName"].ToString();
                    rdsAdr.DeliveryType = drAdresseLoc["ZustellService"].ToString();
                    rdsAdr.AddressType = drAdresseLoc["AdressArt"].ToString();

                    rdsAdr.IsDefault = (bool)drAdresse["Standard"];
                    // Language, together with IsTranslation true, tells a report which copy to
                    // use. An address with two translations yields three Addresses rows that share
                    // one AddressID.
                    rdsAdr.Language = drAdresseLoc["SpracheLoc"].ToString();

                    if (!drPA.IsNull("FK_AdressArt"))
                    {
                        rdsAdr.AddressTypeID = (int)drPA["FK_AdressArt"];
                    }

                    rdsAdr.IsTranslation = true;

                    rds.Addresses.AddAddressesRow(rdsAdr);
                }
            }
            #endregion

            #region Regulation & InspectionTypes
            // Regulations end up one per line. Inspection types end up comma-separated and without
            // repeats.
            StringBuilder regulations = new StringBuilder();
            StringBuilder inspectionTypes = new StringBuilder();

            foreach (Kontrolle drKontrolle in order.Kontrollen)
            {
                if (!string.IsNullOrEmpty(drKontrolle.Verordnung))
                {
                    regulations.Append(drKontrolle.Verordnung).Append(Environment.NewLine);
                }
                // The duplicate check is a substring test on the text built so far. With "Organic,
                // " already built, a later "Organic" is skipped, and so is any type whose text is
                // contained in an earlier entry.
                if (!string.IsNullOrEmpty(drKontrolle.KontrollArt) && !inspectionTypes.ToString().Contains(drKontrolle.KontrollArt))
                {
                    inspectionTypes.Append(drKontrolle.KontrollArt).Append(", ");
                }
            }

            // Both builders end with the separator appended after their last entry, so the final
            // two characters are cut off. "A\r\nB\r\n" becomes "A\r\nB", and "X, Y, " becomes "X,
            // Y". An empty builder is left alone, so an order with no values gives empty strings.
            if (regulations.Length > 0)
            {
                regulations.Remove(regulations.Length - 2, 2);
            }
            if (inspectionTypes.Length > 0)
            {
                inspectionTypes.Remove(inspectionTypes.Length - 2, 2);
            }

            row.Regulations = regulations.ToString();
            row.InspectionTypes = inspectionTypes.ToString();
            #endregion

            #region Special ZH/JA
            // Runs only when the order language, upper-cased, equals one of these three culture
            // names. For every other language, InspectedClientZHJA and InspectionTypesZHJA stay
            // unset and InspectionTypes keeps the deduplicated list built above.
            if (((order.Sprache.Name.ToUpper() == "JA-JP") || (order.Sprache.Name.ToUpper() == "ZH-CHT") || (order.Sprache.Name.ToUpper() == "KO-KR")))
            {
                // Reads the system setting Global.NameOrder and uses "LF" when it is not
                // configured. Any value other than exactly "LF" puts the first name first.
                string nameOrder = ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting<string>("Global.NameOrder", "LF");

                // Returns { Nachname, Vorname } from the first localized master-data row whose
                // SpracheLoc equals the order language. If there is no such row, it returns two
                // empty strings, and the name below becomes empty.
                var clientNames = GetStringForLanguage(
                    order.Storage.Data.Tables["PersonPersonenDatenLocStammDatenLoc"],
                    "SpracheLoc", order.Sprache.Name,
                    new[] { "Nachname", "Vorname" });

                if (nameOrder == "LF")
                {
                    // With last name "L" and first name "F", the result is "L F", or "F L" in the
                    // other branch. The space is added only when the second part is non-empty, so
                    // a missing first name gives plain "L" with no trailing space.
                    row.InspectedClientZHJA = clientNames[0] + (clientNames[1].Length > 0 ? " " + clientNames[1] : "");
                }

                else
                {
                    row.InspectedClientZHJA = clientNames[1] + (clientNames[0].Length > 0 ? " " + clientNames[0] : "");
                }
                // Each order service is looked up in Dt_IxberaReportServices by its
                // IDKonzertDienstleistung. Services without a matching row add nothing to either
                // list.
                if (order.Storage.Dt_IxberaReportServices != null)
                {
                    StringBuilder ait = new StringBuilder();
                    StringBuilder type = new StringBuilder();
                    foreach (Kontrolle drKontrolle in order.Kontrollen)
                    {
                        DataRow drKDL = order.Storage.Dt_IxberaReportServices.Select(
                            "PK_KonZertDienstleistung = '" + drKontrolle.IDKonzertDienstleistung.ToString() + "'").FirstOrDefault();
                        if (drKDL != null)
                        {
                            // The separator goes before every entry except the first. Both
                            // builders get exactly one entry per matched service, so the two lists
                            // stay aligned position by position.
                            if (ait.Length > 0)
                            {
                                ait.Append(", ");
                            }
                            if (type.Length > 0)
                            {
                                type.Append(", ");
                            }
                            // The additional (localized) type text is used when it is non-empty;
                            // otherwise the base type fills the slot. With a first service whose
                            // additional type is "X2" and a second one that has only type "Y", ait
                            // becomes "X2, Y".
                            if (drKDL["InspectionTypeAdditional"].ToString() != "")
                            {
                                ait.Append(drKDL["InspectionTypeAdditional"].ToString());
                            }
                            else
                            {
                                ait.Append(drKDL["InspectionType"].ToString());
                            }
                            type.Append(drKDL["InspectionType"].ToString());
                        }
                    }
                    row.InspectionTypesZHJA = ait.ToString();
                    // For these languages InspectionTypes is overwritten with the types from
                    // Dt_IxberaReportServices. This replaces the deduplicated list built above,
                    // and here each order service is listed even when types repeat.
                    row.InspectionTypes = type.ToString();
                }
            }
            #endregion

            #region OrderData Exentions
            // Derived loaders can add entry-page fields here. The hook runs before the
            // inspection-period fields are set, so any of those fields an override writes is
            // replaced whenever the order has the matching value.
            FillEntryPageRowEx(row, order);
            #endregion

            // Each part of the inspection period is copied only when it has a value. For the two
            // time parts, only the time of day is kept.
            if (order.KontrolleVon.HasValue)
            {
                row.InspectionFrom = order.KontrolleVon.GetValueOrDefault();
            }
            if (order.KontrolleVonZeit.HasValue)
            {
                row.InspectionFromTime = order.KontrolleVonZeit.GetValueOrDefault().TimeOfDay;
            }
            if (order.KontrolleBis.HasValue)
            {
                row.InspectionTo = order.KontrolleBis.GetValueOrDefault();
            }
            if (order.KontrolleBisZeit.HasValue)
            {
                row.InspectionToTime = order.KontrolleBisZeit.GetValueOrDefault().TimeOfDay;
            }

            // A duration is computed only when all four parts are present and start and end fall
            // on the same calendar day. A period that spans several days leaves InspectionDuration
            // unset.
            if (order.KontrolleVon.HasValue && order.KontrolleBis.HasValue && order.KontrolleVonZeit.HasValue && order.KontrolleBisZeit.HasValue)
            {
                if (order.KontrolleVon.Value.Date == order.KontrolleBis.Value.Date)
                {
                    // Both times are placed on today's date so that only their clock values are
                    // compared. Hour, minute and second are taken from the stored times.
                    DateTime a = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleVonZeit.Value.Hour, order.KontrolleVonZeit.Value.Minute, order.KontrolleVonZeit.Value.Second);
                    DateTime b = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleBisZeit.Value.Hour, order.KontrolleBisZeit.Value.Minute, order.KontrolleBisZeit.Value.Second);

                    if ((a < b) && (a.Date == b.Date))
                    {
                        // Seconds are dropped from the difference. From 08:15:30 to 10:40:00 this
                        // gives 640 − 495 = 145 minutes, so hours is 2 and newMinutes is 25. The
                        // duration is stored as today's date at 02:25.
                        int minutes = b.Hour * 60 + b.Minute - a.Hour * 60 - a.Minute;
                        int hours = minutes / 60;
                        int newMinutes = minutes - (hours * 60);
                        row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, newMinutes, 0);
                    }
                    else
                    {
                        // When the end time is not after the start time (equal or earlier), the
                        // duration is stored as today at 00:00.
                        row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    }
                }
            }

            #region General Company Data Datasource
            // The row is added only here, so every entry-page assignment made above is included.
            rds.EntryPage.AddEntryPageRow(row);
            // One GeneralCompanyData row per entry, in the order the list returns them.
            var generalCompanyDataList = order.GetAllgemeineBetriebsangaben();

            foreach (var generalCompanyData in generalCompanyDataList)
            {
                var generalCompanyDataRow = rds.GeneralCompanyData.NewGeneralCompanyDataRow();
                generalCompanyDataRow.Title = generalCompanyData.Anforderung;
                generalCompanyDataRow.Description = generalCompanyData.AngabenText;

                generalCompanyDataRow.Code = generalCompanyData.Code;
                generalCompanyDataRow.CategoryID = generalCompanyData.FkAnforderung;

                rds.GeneralCompanyData.Rows.Add(generalCompanyDataRow);
            }
            #endregion

            #region Services
            // First pass: one Services row per Kontrolle, built from the order's own fields.
            // Optional values such as contract dates, inspection body and contract status are
            // assigned only when they are present.
            if (order.Kontrollen != null)
            {
                foreach (Kontrolle drKontrolle in order.Kontrollen)
                {
                    IxberaKontrollBerichtDatasource.ServicesRow rdsKDL = rds.Services.NewServicesRow();
                    rdsKDL.Version = drKontrolle.LeitfadenVersion;
                    rdsKDL.ServiceName = drKontrolle.Dienstleistung;
                    rdsKDL.InspectionType = drKontrolle.KontrollArt;
                    rdsKDL.NotInspected = drKontrolle.NichtKontrolliert;
                    rdsKDL.ChecklistName = drKontrolle.ChecklistName;
                    if (drKontrolle.KontrollvertragSeit.HasValue)
                    {
                        rdsKDL.ContractFrom = drKontrolle.KontrollvertragSeit.Value;
                    }
                    if (drKontrolle.Date7.HasValue)
                    {
                        rdsKDL.OrganicAgency = drKontrolle.Date7.Value;
                    }
                    if (drKontrolle.FK_KontrollStelle.HasValue)
                    {
                        rdsKDL.InspectionBodyID = drKontrolle.FK_KontrollStelle.Value;
                    }
                    if (drKontrolle.KontrollStelleName != null)
                    {
                        rdsKDL.InspectionBody = drKontrolle.KontrollStelleName;
                    }
                    if (drKontrolle.FK_KonrollvertragsStatus.HasValue)
                    {
                        rdsKDL.ContractStatusID = drKontrolle.FK_KonrollvertragsStatus.Value;
                        rdsKDL.ContractStatus = drKontrolle.KonrollvertragsStatus;
                    }
                    // The result name is found by matching FK_KontrollorErgebnis against the
                    // service's own KontrollErgebnisse list. An empty Guid, a null list or no
                    // match leaves InspectionResult unset.
                    if ((drKontrolle.FK_KontrollorErgebnis != Guid.Empty) &&
                        (drKontrolle.KontrollErgebnisse != null))
                    {
                        KontrolleErgebnis result = drKontrolle.KontrollErgebnisse
                            .Where(x => x.ID == drKontrolle.FK_KontrollorErgebnis).FirstOrDefault();
                        if (result != null)
                        {
                            rdsKDL.InspectionResult = result.Bezeichnung;
                        }
                    }
                    rdsKDL.Comment = drKontrolle.Anmerkung;
                    rds.Services.AddServicesRow(rdsKDL);
                }
                // This adds a second Services row for each order service found in
                // Dt_IxberaReportServices, carrying both base and localised names. A service can
                // therefore appear twice in Services: once from the order and once from this
                // table.
                if (order.Storage.Dt_IxberaReportServices != null)
                {
                    foreach (Kontrolle drKontrolle in order.Kontrollen)
                    {
                        DataRow drKDL = order.Storage.Dt_IxberaReportServices.Select(
                            "PK_KonZertDienstleistung = '" + drKontrolle.IDKonzertDienstleistung.ToString() + "'").FirstOrDefault();
                        if (drKDL != null)
                        {
                            // These rows carry the base and localized service and inspection-type
                            // names from the lookup table. They do not carry contract,
                            // contract-status, inspection-body or date fields.
                            IxberaKontrollBerichtDatasource.ServicesRow rdsKDL = rds.Services.NewServicesRow();
                            rdsKDL.Version = drKontrolle.LeitfadenVersion;
                            rdsKDL.ServiceName = drKDL["Name"].ToString();
                            rdsKDL.ServiceNameZHJA = drKDL["NameAdditional"].ToString();
                            rdsKDL.InspectionType = drKDL["InspectionType"].ToString();
                            rdsKDL.InspectionTypeZHJA = drKDL["InspectionTypeAdditional"].ToString();
                            rdsKDL.NotInspected = drKontrolle.NichtKontrolliert;
                            rdsKDL.ChecklistName = drKontrolle.ChecklistName;
                            if ((drKontrolle.FK_KontrollorErgebnis != Guid.Empty) &&
                                (drKontrolle.KontrollErgebnisse != null))
                            {
                                KontrolleErgebnis result = drKontrolle.KontrollErgebnisse
                                    .Where(x => x.ID == drKontrolle.FK_KontrollorErgebnis).FirstOrDefault();
                                if (result != null)
                                {
                                    rdsKDL.InspectionResult = result.Bezeichnung;
                                }
                            }
                            rdsKDL.Comment = drKontrolle.Anmerkung;
                            rds.Services.AddServicesRow(rdsKDL);
                        }
                    }
                }
            }
            #endregion

            #region EntryPagePersons
            // Rows whose __RowStatus is 3 are left out. Function is looked up by integer ID in
            // GetKontrollbegleitungen and stays unset when there is no match. ExtendedFunction
            // takes the text stored in FunktionsName.
            foreach (DataRow drContrPerson in ds.Tables["KontrollbegleitungZuEinstiegsseite"].Select(string.Format("{0} <> 3", "__RowStatus")))
            {
                IxberaKontrollBerichtDatasource.EntryPagePersonsRow entryPagePersonsRow = rds.EntryPagePersons.NewEntryPagePersonsRow();

                entryPagePersonsRow.InspectionOrderID = order.IDKonzertSammelauftrag;
                entryPagePersonsRow.Person = drContrPerson["BegleitungName"].ToString();
                entryPagePersonsRow.ExtendedFunction = drContrPerson["FunktionsName"].ToString();

                if (!Midetec.Core.CompareEx.IsNull(drContrPerson["FK_Kontrollbegleitung"]))
                {
                    var function = order.GetKontrollbegleitungen().FirstOrDefault(ab => ab.ID == (Int32)drContrPerson["FK_Kontrollbegleitung"]);

                    if (function != null)
                        entryPagePersonsRow.Function = function.Name;
                }

                rds.EntryPagePersons.AddEntryPagePersonsRow(entryPagePersonsRow);
            }

            foreach (DataRow drAudPerson in ds.Tables["AuditbegleitungZuEinstiegsseite"].Select(string.Format("{0} <> 3", "__RowStatus")))
            {

                IxberaKontrollBerichtDatasource.EntryPageAccompanimentRow entryPageAccompanimentRow = rds.EntryPageAccompaniment.NewEntryPageAccompanimentRow();

                entryPageAccompanimentRow.InspectionOrderID = order.IDKonzertSammelauftrag;
                // A null isCoAuditor counts as false; otherwise the stored boolean is used.
                entryPageAccompanimentRow.CoAuditor = !drAudPerson.IsNull("isCoAuditor") && (Boolean)drAudPerson["isCoAuditor"];
                entryPageAccompanimentRow.Person = drAudPerson["BegleitungName"].ToString();
                entryPageAccompanimentRow.ExtendedFunction = drAudPerson["FunktionsName"].ToString();

                if (!Midetec.Core.CompareEx.IsNull(drAudPerson["FK_Auditbegleitung"]))
                {
                    var function = order.GetAuditbegleitungen()
                                        .FirstOrDefault(ab => ab.ID == (Int32)drAudPerson["FK_Auditbegleitung"]);

                    if (function != null)
                        entryPageAccompanimentRow.Function = function.Name;
                }

                rds.EntryPageAccompaniment.AddEntryPageAccompanimentRow(entryPageAccompanimentRow);
            }
            #endregion

            // Only the top-level points of each Kontrolle are passed in, at depth 0. AddPoint adds
            // their descendants itself, so the whole tree goes into Checklist and Deviation.
            foreach (Kontrolle kontrolle in order.Kontrollen)
            {
                #region Checklist points

                foreach (ChecklistPoint point in kontrolle.ChecklistPoints)
                {
                    AddPoint(rds, order, kontrolle, point, 0, fristen);
                }

                #endregion
            }

            #region Sanctionen
            // One Sanctions row per entry of the shared list. Dates are guarded with
            // CompareEx.IsNull, so the DateTime.Now fallback of GetValue is never reached and a
            // missing date stays empty rather than showing the current time.
            foreach (SanktionUndFristenManagement sanction in fristen)
            {
                IxberaKontrollBerichtDatasource.SanctionsRow sanctionRow = rds.Sanctions.NewSanctionsRow();
                if (!CompareEx.IsNull(sanction.FaelligAm)) sanctionRow.Deadline = GetValue(sanction.FaelligAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.MaxDatum)) sanctionRow.MaxDate = GetValue(sanction.MaxDatum, DateTime.Now);
                if (!CompareEx.IsNull(sanction.Frist))
                {
                    // TimeLimit and the unit in LimitName are set only together, and only when
                    // Frist is present.
                    sanctionRow.TimeLimit = GetValue(sanction.Frist, 0);
                    sanctionRow.LimitName = GetValue(sanction.Zeiteinheit, "");
                }
                if (!CompareEx.IsNull(sanction.Kontrolldatum)) sanctionRow.InspectionDate = GetValue(sanction.Kontrolldatum, DateTime.Now);
                sanctionRow.InspectionService = GetValue(sanction.Dienstleistung, "");
                sanctionRow.InspectionType = GetValue(sanction.KontrollArt, "");
                if (!CompareEx.IsNull(sanction.Ergebnis)) sanctionRow.Result = GetValue(sanction.Ergebnis, "");
                sanctionRow.CriteriaType = GetValue(sanction.KriterienArt, "");
                sanctionRow.CodeCategory = GetValue(sanction.Code_Kategorie, "");
                sanctionRow.Category = GetValue(sanction.Kategorie, "");
                sanctionRow.PointCode = GetValue(sanction.CodeCheckliste, "");
                sanctionRow.PointText = GetValue(sanction.KontrollPunktText, "");
                sanctionRow.DeviationCode = GetValue(sanction.CodeAbweichung, "");
                sanctionRow.DeviationText = GetValue(sanction.AbweichungText, "");
                sanctionRow.MeasureCode = GetValue(sanction.CodeMassnahme, "");
                sanctionRow.MeasureText = GetValue(sanction.MassnahmeText, "");
                sanctionRow.Sanction = GetValue(sanction.Sanktionsstufe, "");
                sanctionRow.Comment = GetValue(sanction.Anmerkung, "");
                sanctionRow.ResponsibleMeasure = GetValue(sanction.FristVerantwortlich, "");
                sanctionRow.RootCauseAnalysis = GetValue(sanction.RootCauseAnalysis, "");
                sanctionRow.ExtendAnalysis = GetValue(sanction.ExtendAnalysis, "");
                sanctionRow.ImplementationCheck = GetValue(sanction.ImplementationCheck, "");

                if (!CompareEx.IsNull(sanction.FK_Verantwortlichkeit))
                {
                    // The responsible function is resolved by Guid from the sanction's own
                    // Verantwortlichkeit list. Entries with a null key are skipped before the
                    // cast, and no match leaves ResponsibleFunction unset.
                    var function = sanction.Verantwortlichkeit.FirstOrDefault(v => (!CompareEx.IsNull(v.PK_Verantwortlichkeit)) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (function != null) sanctionRow.ResponsibleFunction = function.Verantwortlichkeit;
                }
                sanctionRow.Repetition = sanction.Wiederholung;
                // A null or zero FK_Fristart skips the lookup. The keys are compared as strings,
                // so PK_ST need not be an int for the match to work.
                int fkFristArt = GetValue(sanction.FK_Fristart, 0);
                if (fkFristArt > 0)
                {
                    var sanctionType = sanction.STFristart.FirstOrDefault(x => x.PK_ST.ToString() == fkFristArt.ToString());
                    if (sanctionType != null)
                    {
                        sanctionRow.SanctionType = sanctionType.Bezeichnung;
                    }
                }
                if (!CompareEx.IsNull(sanction.DatumZertifizierung)) sanctionRow.CertificationDate = GetValue(sanction.DatumZertifizierung, DateTime.Now);
                sanctionRow.MeasureDescription = GetValue(sanction.MassnahmeBeschreibung, "");
                sanctionRow.PerformanceMethod = GetValue(sanction.Erfuellungsmethode, "");
                sanctionRow.Status = GetValue(sanction.Status, "");
                sanctionRow.StatusID = GetValue(sanction.FK_FristStatus, 0);
                sanctionRow.Number = GetValue(sanction.NrFrist, "");
                sanctionRow.Inspector = GetValue(sanction.NameKontrollor, "");
                sanctionRow.CertificationOfficer = GetValue(sanction.NameZertifizierer, "");

                if (!CompareEx.IsNull(sanction.CreateDate)) sanctionRow.CreatedOn = GetValue(sanction.CreateDate, DateTime.Now);
                if (!CompareEx.IsNull(sanction.LastUpdate)) sanctionRow.ChangedOn = GetValue(sanction.LastUpdate, DateTime.Now);
                sanctionRow.Season = GetValue(sanction.Saison, "");

                if (!CompareEx.IsNull(sanction.ErledigtAm)) sanctionRow.FinishedOn = GetValue(sanction.ErledigtAm, DateTime.Now);

                if (!CompareEx.IsNull(sanction.NaechsteErinnerung)) sanctionRow.ReminderOn = GetValue(sanction.NaechsteErinnerung, DateTime.Now);

                sanctionRow.Reference = GetValue(sanction.ReferenzAbw, "");

                // SanctionLevelSequence takes Reihung from the level list that GetSanktionsStufen
                // returns for Guid.Empty. A null FK_Sanktionsstufe is compared as Guid.Empty.
                var sanctionLevel = order.GetSanktionsStufen(Guid.Empty).FirstOrDefault(ss =>
                    ss.ID == GetValue(sanction.FK_Sanktionsstufe, Guid.Empty));
                if (sanctionLevel != null) sanctionRow.SanctionLevelSequence = sanctionLevel.Reihung;

                if (!CompareEx.IsNull(sanction.FK_KonZertDienstleistung)) sanctionRow.InspectionServiceID = (Guid)sanction.FK_KonZertDienstleistung;

                rds.Sanctions.AddSanctionsRow(sanctionRow);
            }
            #endregion

            #region Sanctionen History
            // This mirrors the Sanctions region field for field but writes into SanctionsHistory,
            // using the entries from GetSanktionsUndFristenManagementHistory(false, null). A
            // change to one mapping usually needs the same change in the other.
            foreach (SanktionUndFristenManagement sanction in
                order.GetSanktionsUndFristenManagementHistory(false, null))
            {
                IxberaKontrollBerichtDatasource.SanctionsHistoryRow sanctionRow = rds.SanctionsHistory.NewSanctionsHistoryRow();
                if (!CompareEx.IsNull(sanction.FaelligAm)) sanctionRow.Deadline = GetValue(sanction.FaelligAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.MaxDatum)) sanctionRow.MaxDate = GetValue(sanction.MaxDatum, DateTime.Now);
                if (!CompareEx.IsNull(sanction.Frist))
                {
                    sanctionRow.TimeLimit = GetValue(sanction.Frist, 0);
                    sanctionRow.LimitName = GetValue(sanction.Zeiteinheit, "");
                }
                if (!CompareEx.IsNull(sanction.Kontrolldatum)) sanctionRow.InspectionDate = GetValue(sanction.Kontrolldatum, DateTime.Now);
                sanctionRow.InspectionService = GetValue(sanction.Dienstleistung, "");
                sanctionRow.InspectionType = GetValue(sanction.KontrollArt, "");
                if (!CompareEx.IsNull(sanction.Ergebnis)) sanctionRow.Result = GetValue(sanction.Ergebnis, "");
                sanctionRow.CriteriaType = GetValue(sanction.KriterienArt, "");
                sanctionRow.CodeCategory = GetValue(sanction.Code_Kategorie, "");
                sanctionRow.Category = GetValue(sanction.Kategorie, "");
                sanctionRow.PointCode = GetValue(sanction.CodeCheckliste, "");
                sanctionRow.PointText = GetValue(sanction.KontrollPunktText, "");
                sanctionRow.DeviationCode = GetValue(sanction.CodeAbweichung, "");
                sanctionRow.DeviationText = GetValue(sanction.AbweichungText, "");
                sanctionRow.MeasureCode = GetValue(sanction.CodeMassnahme, "");
                sanctionRow.MeasureText = GetValue(sanction.MassnahmeText, "");
                sanctionRow.Sanction = GetValue(sanction.Sanktionsstufe, "");
                sanctionRow.Comment = GetValue(sanction.Anmerkung, "");
                sanctionRow.ResponsibleMeasure = GetValue(sanction.FristVerantwortlich, "");
                sanctionRow.RootCauseAnalysis = GetValue(sanction.RootCauseAnalysis, "");
                sanctionRow.ExtendAnalysis = GetValue(sanction.ExtendAnalysis, "");
                sanctionRow.ImplementationCheck = GetValue(sanction.ImplementationCheck, "");

                if (!CompareEx.IsNull(sanction.FK_Verantwortlichkeit))
                {
                    var function = sanction.Verantwortlichkeit.FirstOrDefault(v => (!CompareEx.IsNull(v.PK_Verantwortlichkeit)) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (function != null) sanctionRow.ResponsibleFunction = function.Verantwortlichkeit;
                }
                sanctionRow.Repetition = sanction.Wiederholung;
                int fkFristArt = GetValue(sanction.FK_Fristart, 0);
                if (fkFristArt > 0)
                {
                    var sanctionType = sanction.STFristart.FirstOrDefault(x => x.PK_ST.ToString() == fkFristArt.ToString());
                    if (sanctionType != null)
                    {
                        sanctionRow.SanctionType = sanctionType.Bezeichnung;
                    }
                }
                if (!CompareEx.IsNull(sanction.DatumZertifizierung)) sanctionRow.CertificationDate = GetValue(sanction.DatumZertifizierung, DateTime.Now);
                sanctionRow.MeasureDescription = GetValue(sanction.MassnahmeBeschreibung, "");
                sanctionRow.PerformanceMethod = GetValue(sanction.Erfuellungsmethode, "");
                sanctionRow.Status = GetValue(sanction.Status, "");
                sanctionRow.StatusID = GetValue(sanction.FK_FristStatus, 0);
                sanctionRow.Number = GetValue(sanction.NrFrist, "");
                sanctionRow.Inspector = GetValue(sanction.NameKontrollor, "");
                sanctionRow.CertificationOfficer = GetValue(sanction.NameZertifizierer, "");

                if (!CompareEx.IsNull(sanction.CreateDate)) sanctionRow.CreatedOn = GetValue(sanction.CreateDate, DateTime.Now);
                if (!CompareEx.IsNull(sanction.LastUpdate)) sanctionRow.ChangedOn = GetValue(sanction.LastUpdate, DateTime.Now);
                sanctionRow.Season = GetValue(sanction.Saison, "");

                if (!CompareEx.IsNull(sanction.ErledigtAm)) sanctionRow.FinishedOn = GetValue(sanction.ErledigtAm, DateTime.Now);

                if (!CompareEx.IsNull(sanction.NaechsteErinnerung)) sanctionRow.ReminderOn = GetValue(sanction.NaechsteErinnerung, DateTime.Now);

                sanctionRow.Reference = GetValue(sanction.ReferenzAbw, "");

                var sanctionLevel = order.GetSanktionsStufen(Guid.Empty).FirstOrDefault(ss =>
                    ss.ID == GetValue(sanction.FK_Sanktionsstufe, Guid.Empty));
                if (sanctionLevel != null) sanctionRow.SanctionLevelSequence = sanctionLevel.Reihung;

                if (!CompareEx.IsNull(sanction.FK_KonZertDienstleistung)) sanctionRow.InspectionServiceID = (Guid)sanction.FK_KonZertDienstleistung;

                rds.SanctionsHistory.AddSanctionsHistoryRow(sanctionRow);
            }
            #endregion

            #region Confirmation Methods
            // Only rows that are selected and whose __RowStatus is not 3 are reported. The display
            // name comes from the STUeberpruefungsmethoden helper list.
            if (order.m_DataStorage.Dt_KontrolleChecklisteUeberpruefungsMethode != null)
            {
                var liste = order.GetHilfsDaten("STUeberpruefungsmethoden");

                DataRow[] rows = order.m_DataStorage.Dt_KontrolleChecklisteUeberpruefungsMethode.Select(
                    string.Format("{0} <> 3 AND Selected=true", "__RowStatus"));
                foreach (DataRow row1 in rows)
                {
                    IxberaKontrollBerichtDatasource.ConfirmationMethodRow confirmationMethodRow = rds.ConfirmationMethod.NewConfirmationMethodRow();
                    // FieldI supplies the given default when a field is null: Guid.Empty for the
                    // IDs, null for the comment and 0 for the method key.
                    confirmationMethodRow.ConfirmationMethodID = row1.FieldI("PK_KontrolleChecklisteUeberpruefungsMethode", Guid.Empty);
                    confirmationMethodRow.Comment = row1.FieldI<string>("Anmerkung", null);
                    confirmationMethodRow.ChecklistPointID = row1.FieldI("FK_KontrolleCheckliste", Guid.Empty);
                    int fkUeberprüfungsmethode = row1.FieldI<int>("FK_Ueberpruefungsmethode", 0);
                    // The keys are compared as strings, as in the sanction-type lookup. A key of 0
                    // or an unknown key leaves Name unset.
                    var ueberprüfungsmethode = liste.Where(x => x.PK_ST.ToString() == fkUeberprüfungsmethode.ToString()).FirstOrDefault();
                    if (ueberprüfungsmethode != null)
                    {
                        confirmationMethodRow.Name = ueberprüfungsmethode.Bezeichnung;
                    }
                    rds.ConfirmationMethod.AddConfirmationMethodRow(confirmationMethodRow);
                }
            }
            #endregion

            #region Client Group Data
            // Group rows are copied column by column through string indexers. The localized names
            // are copied only when the source table has NameAdditional, and that table must then
            // also have NameParentAdditional.
            if (order.m_DataStorage.Dt_IxberaReportGruppen != null)
            {
                foreach (var item in order.m_DataStorage.Dt_IxberaReportGruppen.Select())
                {
                    
                    IxberaKontrollBerichtDatasource.ClientGroupsRow newRow = rds.ClientGroups.NewClientGroupsRow();
                    newRow["PK_Group"] = item["PK_Gruppe"];
                    newRow["GroupName"] = item["Name"];
                    newRow["FK_ParentGroup"] = item["FK_GruppeParent"];
                    newRow["ParentGroupName"] = item["NameParent"];
                    if (item.Table.Columns.Contains("NameAdditional"))
                    {
                        newRow["GroupNameZHJA"] = item["NameAdditional"];
                        newRow["ParentGroupNameZHJA"] = item["NameParentAdditional"];
                    }
                    rds.ClientGroups.AddClientGroupsRow(newRow);
                }
            }
            #endregion

            #region KontrolleAZ
            // Per-day working time: rows whose __RowStatus is 3 are skipped, as elsewhere.
            if (order.m_DataStorage.Dt_AZKontrolleDatum != null)
            {
                foreach (var row3 in order.m_DataStorage.Dt_AZKontrolleDatum.Select(string.Format("{0} <> 3", "__RowStatus")))
                {
                    IxberaKontrollBerichtDatasource.WorkingTimeDatesRow newRow = rds.WorkingTimeDates.NewWorkingTimeDatesRow();
                    newRow.EmployeeID = (Guid)row3["FK_PersonMA"];
                    newRow.Date = (DateTime)row3["Datum"];

                    // Rows.Find searches the primary key of AZPersonen, so that table must be
                    // keyed on the employee Guid. An unknown employee leaves Employee unset.
                    DataRow drAZPerson = order.m_DataStorage.Data.Tables["AZPersonen"].Rows.Find(newRow.EmployeeID);

                    if (drAZPerson != null)
                        newRow.Employee = drAZPerson["NamePerson"].ToString();

                    // A null ZeitTag is reported as 0 hours rather than being left empty.
                    if (!row3.IsNull("ZeitTag"))
                        newRow.WorkingTime = (decimal)row3["ZeitTag"];
                    else
                        newRow.WorkingTime = 0;

                    rds.WorkingTimeDates.AddWorkingTimeDatesRow(newRow);
                }

                // One WorkingTime row per time slot that has hours or minutes. For such rows,
                // ZeitVon and ZeitBis are cast directly, so both must be non-null.
                foreach (var row4 in order.m_DataStorage.Dt_AZKontrolleAZ.Select(
                    string.Format("{0} <> 3", "__RowStatus")))
                {
                    if (!row4.IsNull("ZeitH") || !row4.IsNull("ZeitMin"))
                    {
                        IxberaKontrollBerichtDatasource.WorkingTimeRow newRow = rds.WorkingTime.NewWorkingTimeRow();
                        newRow.EmployeeID = (Guid)row4["FK_PersonMA"];
                        newRow.Date = (DateTime)row4["Datum"];
                        newRow.From = (DateTime)row4["ZeitVon"];
                        newRow.To = (DateTime)row4["ZeitBis"];

                        rds.WorkingTime.AddWorkingTimeRow(newRow);
                    }
                }
            }
            #endregion

            #region Verantwortlichkeiten
            // Only PK_Verantwortlichkeit, Name and Verantwortlichkeit are required. The other
            // columns are read only when the table has them, and a table without IsDefault reports
            // every responsibility as non-default.
            if (ds.Tables.Contains("Verantwortlichkeiten"))
            {
                foreach (DataRow row5 in ds.Tables["Verantwortlichkeiten"].Rows)
                {
                    IxberaKontrollBerichtDatasource.ResponsibilitiesRow newRow = rds.Responsibilities.NewResponsibilitiesRow();
                    newRow.ResponsibilityID = (Guid)row5["PK_Verantwortlichkeit"];

                    if (row5.Table.Columns.Contains("FK_Verantwortlichkeit"))
                    {
                        newRow.ResponsibilityTypeID = (Guid)row5["FK_Verantwortlichkeit"];
                    }

                    newRow.Employee = row5["Name"].ToString();
                    newRow.Responsibility = row5["Verantwortlichkeit"].ToString();
                    if (row5.Table.Columns.Contains("IsDefault"))
                    {
                        newRow.DefaultResponsibility = (bool)row5["IsDefault"];
                    }
                    else
                    {
                        newRow.DefaultResponsibility = false;
                    }
                    if (row5.Table.Columns.Contains("Telefon"))
                    {
                        newRow.ResponsibilityPhone = row5["Telefon"].ToString();
                    }
                    if (row5.Table.Columns.Contains("EMail"))
                    {
                        newRow.ResponsibilityMail = row5["EMail"].ToString();
                    }

                    rds.Responsibilities.AddResponsibilitiesRow(newRow);
                }
            }

            // Link rows that attach each responsibility to the inspection services it covers. They
            // join Responsibilities on ResponsibilityID and the service rows on
            // InspectionServiceID.
            if (ds.Tables.Contains("VerantwortlichkeitenZuKDL"))
            {
                foreach (DataRow row6 in ds.Tables["VerantwortlichkeitenZuKDL"].Rows)
                {
                    IxberaKontrollBerichtDatasource.ResponsibilityServicesRow newRow = rds.ResponsibilityServices.NewResponsibilityServicesRow();
                    newRow.ResponsibilityID = (Guid)row6["FK_Verantwortlichkeit"];
                    newRow.InspectionService = row6["Bezeichnung"].ToString();
                    newRow.InspectionServiceID = (Guid)row6["FK_KonZertDienstleistung"];
                    rds.ResponsibilityServices.AddResponsibilityServicesRow(newRow);
                }
            }
            #endregion

            // Wraps the filled typed dataset as the report datasource handed back to the caller.
            return new DataSetReportDatasource(rds);
        }
        #endregion

        /// <summary>
        /// Returns the default when CompareEx.IsNull reports the value as null; otherwise it
        /// unboxes with a direct cast. For value types the boxed type must match T exactly, so an
        /// int column read as decimal throws.
        /// </summary>
        private T GetValue<T>(object value, T defaultValue)
        {
            if (CompareEx.IsNull(value))
                return defaultValue;

            return (T)value;
        }

        /// <summary>
        /// Empty by default. Load calls it once, after the ZH/JA step and before the
        /// inspection-period fields are set and the row is added.
        /// </summary>
        protected virtual void FillEntryPageRowEx(DataRow row, InspectionOrder order)
        { }
        /// <summary>
        /// Empty by default. AddPoint calls it right after the checklist row has been added to the
        /// Checklist table.
        /// </summary>
        protected virtual void FillChecklistPointRowEx(DataRow row, InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point)
        { }

        /// <summary>
        /// Factory for the dataset. An override can return a derived dataset that has extra tables
        /// or columns for the hooks to fill.
        /// </summary>
        protected virtual IxberaKontrollBerichtDatasource CreateDatasource()
        {
            return new IxberaKontrollBerichtDatasource();
        }

        /// <summary>
        /// Writes one Checklist row for the point, then its deviations when it is a criterion, then
        /// recurses into its children with depth + 1. Rows therefore come out in pre-order: a
        /// parent always before its subtree.
        /// </summary>
        private void AddPoint(IxberaKontrollBerichtDatasource rds, InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point, int depth, SanktionsUndFristenNanagementList fristen)
        {
            IxberaKontrollBerichtDatasource.ChecklistRow rdsChecklist = rds.Checklist.NewChecklistRow();

            rdsChecklist.InspectionOrderID = order.IDKonzertSammelauftrag;
            rdsChecklist.InspectionService = kontrolle.Name;

            // Type is stored as the numeric value of the enum.
            rdsChecklist.Type = (Int32)point.Type;
            rdsChecklist.Depth = depth;
            rdsChecklist.Code = point.Code;
            rdsChecklist.Text = point.Text;
            rdsChecklist.Name = point.Bezeichnung;
            rdsChecklist.Description = point.Beschreibung;
            rdsChecklist.Comment = point.Anmerkung;
            rdsChecklist.InspectionType = point.Kontrolle.KontrollArt;
            rdsChecklist.Regulation = point.Kontrolle.Verordnung;
            rdsChecklist.ChecklistPointID = point.ID;
            rdsChecklist.Criteria = point.Kriterienart;

            rdsChecklist.NameChecklist = point.Kontrolle.LeitfadenNameClean;
            rdsChecklist.VersionChecklist = point.Kontrolle.LeitfadenVersion;

            rdsChecklist.Level = point.Level;

            

            #region Ordering (string)
            // Builds a sort key from the index of the point and every ancestor, each padded to
            // four digits, with the root first. A point with index 13, under a parent with index
            // 5, under a root with index 2, gets "0002 0005 0013 ", including the trailing space.
            // Sorting on this string keeps tree order while indexes stay below 10000.
            string ordering = "";

            for (ChecklistPoint p = point; p != null; p = p.Parent)
            {
                int i = (int)p.Index;
                ordering = i.ToString().PadLeft(4, '0') + " " + ordering;
            }

            rdsChecklist.Ordering = ordering;

            /* Add chapter text */
            ChecklistPoint root = point;

            // Walks up to the top-level point, whose Text becomes the chapter title and whose
            // padded index becomes OrderingChapter, for example "0002".
            while (root.Parent != null)
                root = root.Parent;

            if (root != null)
            {
                rdsChecklist.Chapter = root.Text;

                int j = (int)root.Index;

                rdsChecklist.OrderingChapter = j.ToString().PadLeft(4, '0');
            }

            #endregion

            #region Results
            // The result flags are written before the row is added. SetPointResults may add
            // Result_ columns to the shared Checklist table while doing so.
            SetPointResults(rdsChecklist, point);
            #endregion

            rds.Checklist.AddChecklistRow(rdsChecklist);
            FillChecklistPointRowEx(rdsChecklist, order, kontrolle, point);

            // This table of deviations and measures is passed to every criterion point, which
            // loads its current entries from it.
            var dt = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;

            // Deviations are reported only for points of type Criteria; other node types add only
            // their checklist row.
            if (point.Type == LeitfadenKnotenType.Criteria)
            {
                foreach (AbweichungMassnahme abweichungMassnahme in point.LoadCurrentAbweichungMassnahmen(dt))
                {
                    var rdsDeviation = rds.Deviation.NewDeviationRow();
                    // The matching sanction is the one whose FK_ID equals the ID of this
                    // deviation. It supplies the due date and the status ID, and without a match
                    // both stay unset.
                    var sanction = fristen.FirstOrDefault(f => !CompareEx.IsNull(f.FK_ID) && (Guid)f.FK_ID == abweichungMassnahme.ID);

                    rdsDeviation.ChecklistPointID = point.ID;
                    rdsDeviation.CodeDeviation = abweichungMassnahme.AbweichungCode;
                    rdsDeviation.Deviation = abweichungMassnahme.AbweichungText;
                    // Only a stored value of exactly 1 counts as selected.
                    rdsDeviation.Selected = abweichungMassnahme.Selected == 1;
                    rdsDeviation.Sanction = abweichungMassnahme.SanktionsStufe;
                    rdsDeviation.CodeMeasure = abweichungMassnahme.MassnahmeCode;
                    rdsDeviation.Measure = abweichungMassnahme.MassnahmeText;
                    rdsDeviation.Reference = abweichungMassnahme.Referenz;
                    rdsDeviation.Repetition = abweichungMassnahme.Wiederholung;
                    rdsDeviation.TimeLimit = abweichungMassnahme.Frist;
                    rdsDeviation.LimitName = abweichungMassnahme.Zeiteinheit;

                    if (sanction != null)
                    {
                        if (!CompareEx.IsNull(sanction.FaelligAm))
                            rdsDeviation.DateDeviation = GetValue(sanction.FaelligAm, DateTime.Now);

                        rdsDeviation.DeviationStatusID = GetValue(sanction.FK_FristStatus, 0);
                    }

                    if (abweichungMassnahme.MaxDatum.HasValue)
                        rdsDeviation.MaxDate = abweichungMassnahme.MaxDatum.GetValueOrDefault();

                    rdsDeviation.Function = abweichungMassnahme.Kontrollbegleitung;
                    rdsDeviation.Comment = abweichungMassnahme.Anmerkung;

                    rds.Deviation.AddDeviationRow(rdsDeviation);
                }
            }

            // Recursion happens after the point's own row and deviations, which gives the
            // pre-order layout described above.
            foreach (ChecklistPoint p in point.ChecklistPoints)
            {
                AddPoint(rds, order, kontrolle, p, depth + 1, fristen);
            }
        }

        /// <summary>
        /// Adds a boolean column named "Result_" plus ColName for each possible result of the
        /// point, when the column is missing, with a default of false. The columns belong to the
        /// whole Checklist table, so points processed earlier can widen its schema for points
        /// processed later.
        /// </summary>
        protected virtual void SetPointResults(IxberaKontrollBerichtDatasource.ChecklistRow row, ChecklistPoint point)
        {
            foreach (ChecklistPointResult result in point.Results)
            {
                string columnName = "Result_" + result.ColName;
                if (!row.Table.Columns.Contains(columnName))
                {
                    row.Table.Columns.Add(columnName, typeof(bool)).DefaultValue = false;
                }
            }

            // Only the chosen result (ResultKO) is flagged true, and its Ergebnis text becomes
            // Answer. A point with no ResultKO keeps its flags at their default and leaves Answer
            // unset.
            if (point.ResultKO != null)
            {
                string columnName = "Result_" + point.ResultKO.ColName;
                row[columnName] = true;
                row.Answer = point.ResultKO.Ergebnis;
            }

        }

        private void SetParentPointFields(IxberaKontrollBerichtDatasource.ChecklistRow row, ChecklistPoint point, int depth)
        {
            while (point.Parent != null)
            {
                point = point.Parent;
                depth--;

                string codeColumn = "Code_" + depth;
                string nameColumn = "Name_" + depth;
                string textColumn = "Text_" + depth;

                if (!row.Table.Columns.Contains(codeColumn))
                {
                    row.Table.Columns.Add(codeColumn, typeof(string));
                    row.Table.Columns.Add(nameColumn, typeof(string));
                    row.Table.Columns.Add(textColumn, typeof(string));
                }

                row[codeColumn] = point.Code;
                row[nameColumn] = point.Bezeichnung;
                row[textColumn] = point.Text;
            }
        }

        private string GetStringForLanguage(DataTable table, string langColumn, string langValue, string returnColumn, string defaultValue = "")
        {
            string result = GetStringForLanguage(table, langColumn, langValue, new[] { returnColumn })[0];

            if (result == "")
                return defaultValue;

            return result;
        }

        /// <summary>
        /// Looks up the first row whose language column equals langValue, quoted as text in the
        /// filter. When no row matches, it returns one empty string per requested column, so
        /// callers can always index every position they asked for.
        /// </summary>
        private string[] GetStringForLanguage(DataTable table, string langColumn, string langValue, string[] returnColumns)
        {
            var drWorkingTable = table.Select(string.Format("{0} = '{1}'", langColumn, langValue)).FirstOrDefault();

            if (drWorkingTable == null)
                return returnColumns.Select(c => "").ToArray();

            return returnColumns.Select(c => drWorkingTable[c].ToString()).ToArray();
        }

        private string GetAddressStringForLanguage(DataTable table, string langColumn, string langValue, string returnColumn, string defaultValue = "")
        {
            string result = GetAddressStringForLanguage(table, langColumn, langValue, new[] { returnColumn })[0];

            if (result == "")
                return defaultValue;

            return result;
        }

        private string[] GetAddressStringForLanguage(DataTable table, string langColumn, string langValue, string[] returnColumns)
        {
            var pa = table.DataSet.Tables["Adresse"].Select("Standard = true").FirstOrDefault();

            if (pa == null)
                return returnColumns.Select(c => "").ToArray();

            var drWorkingTable = table.Select(string.Format("FK_Adresse = '{0}' and {1} = '{2}'", pa["PK_Adresse"].ToString(), langColumn, langValue)).FirstOrDefault();

            if (drWorkingTable == null)
                return returnColumns.Select(c => "").ToArray();

            return returnColumns.Select(c => drWorkingTable[c].ToString()).ToArray();
        }
    }
}
