/*
 * Copies a person's stored contact and address data onto a User. It reads the row for the person
 * key through DomainUserData and writes each column to the matching User property.
 */
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Data;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class DomainUserDataFiller
    {
        public void Fill(Guid pk_Person, User user)
        {
            Midetec.ActiveDirectoryAccessLib.DomainUserData domainUserData = new Midetec.ActiveDirectoryAccessLib.DomainUserData();
            domainUserData.GetDaten(pk_Person);
            // Exactly one row is required, so the loop below runs once. With no rows or several
            // rows, the user is left untouched.
            if (domainUserData.DsDaten.Tables[nameof(Midetec.ActiveDirectoryAccessLib.DomainUserData)].Rows.Count == 1)
            {
                foreach (DataRow dr in domainUserData.DsDaten.Tables[nameof(Midetec.ActiveDirectoryAccessLib.DomainUserData)].Rows)
                {
                    user.FirstName = dr.Field<string>("Vorname");
                    user.LastName = dr.Field<string>("Nachname");
                    user.Organisation = dr.Field<string>("Organisation");
                    // The Organisation column fills both Organisation and Company.
                    user.Company = dr.Field<string>("Organisation");
                    user.Description = dr.Field<string>("Beschreibung");
                    user.Telephonenumber = dr.Field<string>("Telefon");
                    user.Homephone = dr.Field<string>("Homephone");
                    user.Mobile = dr.Field<string>("Mobil");
                    user.MailAdresse = dr.Field<string>("Email");
                    user.Website = dr.Field<string>("Homepage");
                    user.Street = dr.Field<string>("Strasse");
                    user.Postcode = dr.Field<string>("PLZ");
                    user.City = dr.Field<string>("Ort");
                    user.Province = dr.Field<string>("Bundesland");
                    user.Country = dr.Field<string>("Land");
                    // Every user filled here is set active, whatever the stored data says. A
                    // column holding DBNull leaves the matching property null, since Field<string>
                    // returns null for it.
                    user.Active = true;
                }
            }
        }
    }
}
