/*
 * Imports US operator data from the rows of an XML import into persons, addresses, contacts and ID
 * numbers. ImportPersonData loads the staged rows for the current import into DtImportData and
 * runs ImportPerson on each row. It reports progress to the import job every 50 rows. A failing
 * row is logged and flagged, and the loop moves on to the next row. The staged table is written
 * back only when some row failed, so that the error flags are saved. ImportDataRow gives typed
 * access to one staged row.
 */
using Midetec.Core.Data;
using static Midetec.eCLib.XmlImport.XmlUpload;
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    public class UsdaImportPerson : eCDataLib
    {
        /// <summary>
        /// Names the staged table both when filling it and when saving it back after errors.
        /// </summary>
        const string DataTableName = "UsdaImportOperationRowsForImport";

        /// <summary>
        /// The import job that supplies the XML import record, the log writer and the progress
        /// update.
        /// </summary>
        UsdaCertificationDataImport _objImport;
        /// <summary>
        /// Holds data only after FillDaten in ImportPersonData has loaded it under DataTableName.
        /// </summary>
        public DataTable DtImportData
        {
            get { return Daten.Tables[DataTableName]; }
        }

        public UsdaImportPerson(UsdaCertificationDataImport objImport)
        {
            _objImport = objImport;
        }

        public bool ImportPersonData()
        {
            // Loads the staged rows belonging to the current XML import, passing its primary key
            // as the only parameter.
            FillDaten(DataTableName, new[] { _objImport.ObjXmlImport.DrXmlImport.PK_XmlImport.ToString() });

            // i counts both successful and failed rows, so progress also advances when rows fail.
            int i = 0;
            bool error = false;
            foreach (DataRow dr in DtImportData.Rows)
            {
                ImportDataRow importRow = new ImportDataRow(dr);

                // Catching per row keeps one bad row from aborting the rest of the import.
                try
                {
                    ImportPerson(importRow);
                    i++;
                }
                catch (Exception exc)
                {
                    _objImport.WriteLogEntry(XmlImportStatus.Import, XmlImportMessageType.Error, importRow.NumberUsNopChId, null, string.Format("Import Error NOP ID {0}", importRow.NumberUsNopChId), exc, false);
                    // The flags are written into the staged DataRow itself, so the Update below
                    // saves them.
                    importRow.ImportErrorExists = true;
                    importRow.ImportErrorMessage = exc.Message;
                    error = true;

                    i++;
                }

                // Example: with 200 rows, at i=100 the value is 100/200*100*0.3 = 15. This step
                // fills only the first 30 percent of the overall progress. Rows after the last
                // multiple of 50 cause no update here.
                if (i%50 == 0)
                {
                    double percent = ((i * 1.0) / (DtImportData.Rows.Count * 1.0) * 100.0) * 0.3;
                    _objImport.ObjXmlImport.DrXmlImport.PercentFinished = new decimal?((decimal)percent);
                    _objImport.ObjXmlImport.UpdatePercentage();
                }
            }

            // The staged table is saved only when some row failed, which persists
            // ImportErrorExists and ImportErrorMessage.
            if (error)
            {
                IDataAccessLayerBase.IDataAccessObject daObject = getDataAccessObject(DataTableName, true);
                daObject.Update(DtImportData);
            }

            // True only if every row was imported without an exception.
            return !error;
        }

        /// <summary>
        /// Upserts one operator in a fixed order: the person first, so that PK_Person exists, then
        /// its addresses, contacts and numbers. Each group is saved by its own Update call. An
        /// exception in a later group propagates to ImportPersonData after the earlier Update calls
        /// have already run.
        /// </summary>
        private void ImportPerson(ImportDataRow importRow)
        {

            bool isPersonNew = false;
            Person objPerson = new Person();
            // Looks the person up by the staged FK_Person. If none is found, a new row is created
            // with that same key.
            objPerson.GetDaten(importRow.FkPerson);
            if (objPerson.DtPerson.Rows.Count == 0)
            {
                objPerson.newRow(Personenart.Person, importRow.FkPerson, true);
                isPersonNew = true;
            }
            var drPerson = new Midetec.eCLib.TypedObjects.DataRows.PersonRow(objPerson.DrPerson);

            drPerson.Nachname = importRow.PersonNachname;
            drPerson.Zusatz = importRow.PersonAdditionalInfo;
            drPerson.SetPersonenStatus(Person.PersonenStatus.Xml);
            objPerson.Update();


            Adresse dtAddress = new Adresse();
            dtAddress.GetDaten(drPerson.PK_Person);
            var addressGuidCompany = Guid.Empty;
            var addressGuidDelivery = Guid.Empty;
            // Sorting by Standard DESC makes a default address win when several exist. Only the
            // first row of type 85 and the first of type 86 are kept, and the loop stops once both
            // are found.
            foreach (DataRow drAddress in dtAddress.DtAdresse.Select(null, "Standard DESC"))
            {
                var address = new Midetec.eCLib.TypedObjects.DataRows.AdresseRow(drAddress);

                if (address.FK_Adressart == 85 && addressGuidCompany == Guid.Empty)
                    addressGuidCompany = address.PK_Adresse;
                else if (address.FK_Adressart == 86 && addressGuidDelivery == Guid.Empty)
                    addressGuidDelivery = address.PK_Adresse;

                if (addressGuidDelivery != Guid.Empty && addressGuidCompany != Guid.Empty)
                    break;
            }

            // True if any of the six company fields is non-empty. Example: only Land set gives
            // true, and all six empty gives false.
            bool hasCompanyAddress = !(string.IsNullOrEmpty(importRow.CompanyAddressStrasse)
                                       && string.IsNullOrEmpty(importRow.CompanyAddressStrasse2)
                                       && string.IsNullOrEmpty(importRow.CompanyAddressCompanyOrt)
                                       && string.IsNullOrEmpty(importRow.CompanyAddressPlz)
                                       && string.IsNullOrEmpty(importRow.CompanyAddressBundesland))
                                     || !string.IsNullOrEmpty(importRow.CompanyAddressLand);

            // Without staged company data, the existing company address is deleted. Otherwise it
            // is updated, or created first if it is missing.
            if (hasCompanyAddress == false && addressGuidCompany != Guid.Empty)
            {
                dtAddress.DtAdresse.Rows.Find(addressGuidCompany).Delete();
            }
            else if (hasCompanyAddress)
            {
                if (addressGuidCompany == Guid.Empty)
                    addressGuidCompany = dtAddress.NewRow(drPerson.PK_Person.ToString());

                var address = new Midetec.eCLib.TypedObjects.DataRows.AdresseRow(dtAddress.DtAdresse.Rows.Find(addressGuidCompany));
                address.SetAdressArt(Adresse.Adressart.Firmenadresse);
                address.Strasse = importRow.CompanyAddressStrasse;
                address.Strasse2 = importRow.CompanyAddressStrasse2;
                address.Ort = importRow.CompanyAddressCompanyOrt;
                address.PLZ = importRow.CompanyAddressPlz;
                address.Bundesland = importRow.CompanyAddressBundesland;
                address.Land = importRow.CompanyAddressLand;

                // Sets Standard only if no row in the table is already default, so an existing
                // default address is kept.
                if (!dtAddress.DtAdresse.Select("Standard=1").Any())
                    address.Standard = true;
            }

            // The delivery address depends on the staged DeliveryAddressExists flag, not on
            // whether its fields are filled.
            if (importRow.DeliveryAddressExists == false && addressGuidDelivery != Guid.Empty)
            {
                dtAddress.DtAdresse.Rows.Find(addressGuidDelivery).Delete();
            }
            else if (importRow.DeliveryAddressExists)
            {
                if (addressGuidDelivery == Guid.Empty)
                    addressGuidDelivery = dtAddress.NewRow(drPerson.PK_Person.ToString());

                var address = new Midetec.eCLib.TypedObjects.DataRows.AdresseRow(dtAddress.DtAdresse.Rows.Find(addressGuidDelivery));
                address.SetAdressArt(Adresse.Adressart.Zustelladresse);
                address.Strasse = importRow.DeliveryAddressStrasse;
                address.Strasse2 = importRow.DeliveryAddressStrasse2;
                address.Ort = importRow.DeliveryAddressOrt;
                address.PLZ = importRow.DeliveryAddressPlz;
                address.Bundesland = importRow.DeliveryAddressBundesland;
                address.Land = importRow.DeliveryAddressLand;
            }
            // A single Update saves the inserts, changes and deletions made to both addresses.
            dtAddress.Update();


            Kontakte dtContact = new Kontakte();
            dtContact.GetDaten(drPerson.PK_Person, "Kontakte");
            var contactGuidPhone = Guid.Empty;
            var contactGuidMail = Guid.Empty;
            var contactGuidHomepage = Guid.Empty;
            // Every existing contact of type 107, 110 or 111 gets the staged value. The matching
            // guid keeps the last one seen, which the blocks below use to decide between create
            // and delete.
            foreach (DataRow drContact in dtContact.DtKontakte.Select(null, "Standard DESC"))
            {
                var contact = new Midetec.eCLib.TypedObjects.DataRows.KontakteRow(drContact);


                if (contact.FK_ST == 107)
                {
                    contactGuidPhone = contact.PK_Kontakt;
                    contact.Kontakte = importRow.Phone;
                }
                else if (contact.FK_ST == 110)
                {
                    contactGuidMail = contact.PK_Kontakt;
                    contact.Kontakte = importRow.Mail;
                }
                else if (contact.FK_ST == 111)
                {
                    contactGuidHomepage = contact.PK_Kontakt;
                    contact.Kontakte = importRow.Homepage;
                }
            }

            // A missing contact is created only when the staged value is non-empty, and it is
            // marked Standard. An existing contact with an empty staged value is deleted instead.
            if (contactGuidPhone == Guid.Empty && !string.IsNullOrEmpty(importRow.Phone))
            {
                contactGuidPhone = dtContact.NewRow(drPerson.PK_Person);
                var contact = new Midetec.eCLib.TypedObjects.DataRows.KontakteRow(dtContact.DtKontakte.Rows.Find(contactGuidPhone));
                contact.SetKontaktart(Kontakte.Kontaktart.Phone);
                contact.Kontakte = importRow.Phone;
                contact.Standard = true;
            }
            else if (contactGuidPhone != Guid.Empty && string.IsNullOrEmpty(importRow.Phone))
                dtContact.DtKontakte.Rows.Find(contactGuidPhone).Delete();

            if (contactGuidMail == Guid.Empty && !string.IsNullOrEmpty(importRow.Mail))
            {
                contactGuidMail = dtContact.NewRow(drPerson.PK_Person);
                var contact = new Midetec.eCLib.TypedObjects.DataRows.KontakteRow(dtContact.DtKontakte.Rows.Find(contactGuidMail));
                contact.SetKontaktart(Kontakte.Kontaktart.Email);
                contact.Kontakte = importRow.Mail;
                contact.Standard = true;
            }
            else if (contactGuidMail != Guid.Empty && string.IsNullOrEmpty(importRow.Mail))
                dtContact.DtKontakte.Rows.Find(contactGuidMail).Delete();

            if (contactGuidHomepage == Guid.Empty && !string.IsNullOrEmpty(importRow.Homepage))
            {
                contactGuidHomepage = dtContact.NewRow(drPerson.PK_Person);
                var contact = new Midetec.eCLib.TypedObjects.DataRows.KontakteRow(dtContact.DtKontakte.Rows.Find(contactGuidHomepage));
                contact.SetKontaktart(Kontakte.Kontaktart.Homepage);
                contact.Kontakte = importRow.Homepage;
                contact.Standard = true;
            }
            else if (contactGuidHomepage != Guid.Empty && string.IsNullOrEmpty(importRow.Homepage))
                dtContact.DtKontakte.Rows.Find(contactGuidHomepage).Delete();

            // Saves under the same table name it was loaded with.
            dtContact.Update("Kontakte");


            // Matches number rows against two fixed number-type GUIDs, one for the CH ID and one
            // for the client ID.
            Nummer dtNumber = new Nummer(Nummer.NumberHistorySource.Person, "Nummer");
            dtNumber.GetDaten(importRow.FkPerson, false);
            var chIdNumberGuid = new Guid("1D4C2184-2B4E-4887-A287-A6F000B1DF22");
            var clientIdNumberGuid = new Guid("AE4EE75D-2C98-4243-BDAA-A706010C2B4A");
            var chIdNumberRowGuid = Guid.Empty;
            var clientIdNumberRowGuid = Guid.Empty;

            foreach (DataRow drNumber in dtNumber.DtNummer.Rows)
            { 
                var number = new Midetec.eCLib.TypedObjects.DataRows.NummerRow(drNumber);

                // Rows flagged Del are ignored, so a deleted number of the same type does not
                // count as existing.
                if(number.Del)
                    continue;

                if (number.FK_NummerArt == chIdNumberGuid)
                {
                    chIdNumberRowGuid = number.PK_Nummer;
                    number.Nummer = importRow.NumberUsNopChId;
                }
                else if (number.FK_NummerArt == clientIdNumberGuid)
                {
                    clientIdNumberRowGuid = number.PK_Nummer;
                    number.Nummer = importRow.NumberUsNopClientId;
                }
            }

            // The CH ID number is created whenever it is missing, even with an empty staged value,
            // and it is never deleted here. The client ID follows the create-or-delete rule used
            // for contacts.
            if (chIdNumberRowGuid == Guid.Empty)
                dtNumber.NewRow(importRow.FkPerson, chIdNumberGuid, importRow.NumberUsNopChId);
            if (clientIdNumberRowGuid == Guid.Empty && !string.IsNullOrEmpty(importRow.NumberUsNopClientId))
                dtNumber.NewRow(importRow.FkPerson, clientIdNumberGuid, importRow.NumberUsNopClientId);
            else if (clientIdNumberRowGuid != Guid.Empty && string.IsNullOrEmpty(importRow.NumberUsNopClientId))
                dtNumber.DtNummer.Rows.Find(clientIdNumberRowGuid).Delete();

            dtNumber.Update();

            // Logged after all groups have saved, and only for persons created in this call.
            if (isPersonNew)
                _objImport.WriteLogEntry(XmlImportStatus.Import, XmlImportMessageType.Info, importRow.NumberUsNopChId, null, string.Format("Operator \"{0}\" created.", importRow.PersonNachname), null, false);
        }

        /// <summary>
        /// Wraps one staged DataRow. Getters read by column name with a fallback of null, false or
        /// Guid.Empty. Setters write straight into the row, so changes land in DtImportData.
        /// </summary>
        private class ImportDataRow
        {
            private DataRow Row { get; set; }

            public ImportDataRow(DataRow row)
            {
                Row = row;
            }

            public Guid PkUsdaImportOperation
            {
                get { return Row.FieldI("PK_UsdaImportOperation", default(Guid)); }
                set { Row.SetFieldI("PK_UsdaImportOperation", value); }
            }

            public string NumberUsNopChId
            {
                get { return Row.FieldI("NumberUsNopChId", (string)null); }
                set { Row.SetFieldI("NumberUsNopChId", value); }
            }

            public string NumberUsNopCbId
            {
                get { return Row.FieldI("NumberUsNopCbId", (string)null); }
                set { Row.SetFieldI("NumberUsNopCbId", value); }
            }

            public string NumberUsNopClientId
            {
                get { return Row.FieldI("NumberUsNopClientId", (string)null); }
                set { Row.SetFieldI("NumberUsNopClientId", value); }
            }

            public string PersonNachname
            {
                get { return Row.FieldI("PersonNachname", (string)null); }
                set { Row.SetFieldI("PersonNachname", value); }
            }

            public string PersonAdditionalInfo
            {
                get { return Row.FieldI("PersonAdditionalInfo", (string)null); }
                set { Row.SetFieldI("PersonAdditionalInfo", value); }
            }


            public string CompanyAddressStrasse
            {
                get { return Row.FieldI("CompanyAddressStrasse", (string)null); }
                set { Row.SetFieldI("CompanyAddressStrasse", value); }
            }

            public string CompanyAddressStrasse2
            {
                get { return Row.FieldI("CompanyAddressStrasse2", (string)null); }
                set { Row.SetFieldI("CompanyAddressStrasse2", value); }
            }

            public string CompanyAddressCompanyOrt
            {
                get { return Row.FieldI("CompanyAddressCompanyOrt", (string)null); }
                set { Row.SetFieldI("CompanyAddressCompanyOrt", value); }
            }

            public string CompanyAddressPlz
            {
                // The column name is spelled CompanyAddressPLZ, unlike the property name.
                get { return Row.FieldI("CompanyAddressPLZ", (string)null); }
                set { Row.SetFieldI("CompanyAddressPLZ", value); }
            }

            public string CompanyAddressBundesland
            {
                get { return Row.FieldI("CompanyAddressBundesland", (string)null); }
                set { Row.SetFieldI("CompanyAddressBundesland", value); }
            }

            public string CompanyAddressLand
            {
                get { return Row.FieldI("CompanyAddressLand", (string)null); }
                set { Row.SetFieldI("CompanyAddressLand", value); }
            }

            public string DeliveryAddressStrasse
            {
                get { return Row.FieldI("DeliveryAddressStrasse", (string)null); }
                set { Row.SetFieldI("DeliveryAddressStrasse", value); }
            }

            public string DeliveryAddressStrasse2
            {
                get { return Row.FieldI("DeliveryAddressStrasse2", (string)null); }
                set { Row.SetFieldI("DeliveryAddressStrasse2", value); }
            }

            public string DeliveryAddressOrt
            {
                get { return Row.FieldI("DeliveryAddressOrt", (string)null); }
                set { Row.SetFieldI("DeliveryAddressOrt", value); }
            }

            public string DeliveryAddressPlz
            {
                get { return Row.FieldI("DeliveryAddressPLZ", (string)null); }
                set { Row.SetFieldI("DeliveryAddressPLZ", value); }
            }

            public string DeliveryAddressBundesland
            {
                get { return Row.FieldI("DeliveryAddressBundesland", (string)null); }
                set { Row.SetFieldI("DeliveryAddressBundesland", value); }
            }

            public string DeliveryAddressLand
            {
                get { return Row.FieldI("DeliveryAddressLand", (string)null); }
                set { Row.SetFieldI("DeliveryAddressLand", value); }
            }

            public string Phone
            {
                get { return Row.FieldI("Phone", (string)null); }
                set { Row.SetFieldI("Phone", value); }
            }

            public string Mail
            {
                get { return Row.FieldI("Mail", (string)null); }
                set { Row.SetFieldI("Mail", value); }
            }

            public string Homepage
            {
                get { return Row.FieldI("Homepage", (string)null); }
                set { Row.SetFieldI("Homepage", value); }
            }

            public bool DeliveryAddressExists
            {
                // Defaults to false, which means an existing delivery address is deleted.
                get { return Row.FieldI("DeliveryAddressExists", false); }
                set { Row.SetFieldI("DeliveryAddressExists", value); }
            }

            public Guid FkKonZertSaison
            {
                get { return Row.FieldI("FK_KonZertSaison", default(Guid)); }
                set { Row.SetFieldI("FK_KonZertSaison", value); }
            }
            public Guid FkKunde
            {
                get { return Row.FieldI("FK_Kunde", default(Guid)); }
                set { Row.SetFieldI("FK_Kunde", value); }
            }
            /// <summary>
            /// The key the person is looked up and created with, and under which numbers are loaded
            /// and created.
            /// </summary>
            public Guid FkPerson
            {
                get { return Row.FieldI("FK_Person", default(Guid)); }
                set { Row.SetFieldI("FK_Person", value); }
            }
            public Guid FkKontrollstelle
            {
                get { return Row.FieldI("FK_Kontrollstelle", default(Guid)); }
                set { Row.SetFieldI("FK_Kontrollstelle", value); }
            }

            public bool ImportErrorExists
            {
                // Set in ImportPersonData's catch block and saved with the staged table.
                get { return Row.FieldI("ImportErrorExists", false); }
                set { Row.SetFieldI("ImportErrorExists", value); }
            }
            public string ImportErrorMessage
            {
                get { return Row.FieldI("ImportErrorMessage", (string)null); }
                set { Row.SetFieldI("ImportErrorMessage", value); }
            }
        }
    }
}
