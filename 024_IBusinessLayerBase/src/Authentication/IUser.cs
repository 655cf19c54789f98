/*
 * Declares the contract for an application user. IUser combines the .NET identity interface with
 * the lighter IUserLight name-and-language members. It adds person, customer, country,
 * organisation and concert-season keys, setting flags, and queries for group, role and module
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;

namespace IBusinessLayerBase.Authentication
{
    /// <summary>
    /// Because IIdentity is inherited, every implementation must also supply Name,
    /// AuthenticationType and IsAuthenticated alongside the members below.
    /// </summary>
    public interface IUser : IIdentity, IUserLight
    {
        string Password { get; set; }
        UserInfo UserConformationParent { get; }

        string SpracheSystem { get; set; }
        string SpracheSpellCheck { get; set; }
        string EMail { get; set; }
        bool AuthenticateInActiveDirectory { get; set; }
        bool ShowOriginalTranslations { get; set; }
        bool IsSystemAdmin { get; set; }
        bool OverrideReleaseMode { get; set; }
        bool IsUserGruppenFilterErgebnis { get; set; }
        bool IsUserGroupRelevant { get; set; }
        string Domain { get; set; }

        string PK_Person { get; set; }
        string FK_Person { get; set; }
        Guid PK_Kunde { get; set; }
        string PK_Land { get; set; }
        string Land { get; set; }
        string IsoCode { get; set; }
        string NameOrder { get; set; }

        string FK_Org { get; set; }
        string Organisation { get; set; }
        string Produkt { get; set; }

        string FK_KonzertSaison { get; set; }
        string AktuelleKonzertSaison { get; set; }
        bool IsAktuelleSaison { get; }

        string Theme { get; set; }

        string GetForeignKeyValue(string keyName);

        bool IsInGruppe(string gruppe);
        /// <summary>
        /// Group membership can be checked either by group name or by integer group key.
        /// </summary>
        bool IsInGruppe(int pk_Gruppe);

        bool IsInRolle(string rolle);

        bool HasIssuedConformationForModule(string module);

        IDataAccessLayerBase.DatabaseModeEnum DatabaseMode { get; }
        bool SupportDatabase { get; }

        int FK_Client { get; set; }
        string MandantClientName { get; set; }
        int FK_LogUserLogin { get; set; }
        /// <summary>
        /// Groups and roles are exposed both as DataTables here and as typed lists below, all
        /// through get-only properties.
        /// </summary>
        DataTable Gruppen { get; }
        DataTable Rollen { get; }

        List<GruppeZuPersonObject> GruppenConformation { get; }
        List<RolleZuPersonObject> RollenConformation { get; }

        /// <summary>
        /// C# requires the out parameter to be assigned on every return, so callers receive a Guid
        /// even when the method returns false.
        /// </summary>
        bool IsUserInGruppeConformation(int fk_Gruppe, out Guid fk_PersonGruppe);
    }
    public interface IUserLight
    {
        /// <summary>
        /// The user key appears twice, once as a Guid and once as a string, and both are get-only.
        /// </summary>
        Guid PK_UserUI { get; }
        string UserName { get; set; }
        string PK_User { get; }
        string Nachname { get; set; }
        string Vorname { get; set; }
        string FullName { get; }
        string Sprache { get; set; }
        string SpracheUI { get; set; }
    }
}
