/*
 * Runs the certificate holder search and prepares the lookup tables its search form needs.
 * GetMetaDaten builds these tables, switching to MOTS query variants when the web project name
 * contains "mots". It also narrows the code list to the persons allowed by the control-body query,
 * when that query returns rows. The GetDaten overloads fill the result table and merge in the meta
 * tables. Static helpers decide the MOTS access mode from the user's group memberships. Other
 * methods check search rights and obtain new certificate and order numbers.
 */
using BusinessLayerBase;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib
{
    public class CertificateHolderSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Declares
        public const int PK_GroupCertificate = 3017995;
        public const int PK_CfoCertificate = 3112830;
        public const int PK_MultisiteCertificate = 3017993;
        public const int PK_SingleCertificate = 3017991;
        #endregion Declares

        #region Constants
        /// <summary>
        /// Passed as the third parameter of the "Kontrollergebnisse" search in GetMetaDaten, with
        /// the first two parameters left null.
        /// </summary>
        private const string FKAkkreditierungsArt = "409";
        /// <summary>
        /// Setting key; its loaded value is the single parameter of the numbers-by-type query.
        /// </summary>
        private const string CodeNummerart = "FSCKSTCodeFK_Nummerart";
        /// <summary>
        /// GetDatenAll fills the table under this name plus "_All", then renames it back to this
        /// name.
        /// </summary>
        public static string DATATABLENAME = "CertificateHolderSuche";
        #endregion Constants

        #region Fields
        public static string FK_KDL_COC = "7B0B1375-FAB3-46C4-9A00-94465BE99FD6";
        #endregion Fields

        #region Construction
        public CertificateHolderSuche() : base() { }
        public CertificateHolderSuche(DataSet daten)
            : this()
        {
            Daten = daten;
        }
        #endregion Construction
        #region MyProperties
        /// <summary>
        /// A new list is built on every read; it is used only as the join key set in
        /// GetMotsRestrictedAccessMode.
        /// </summary>
        private static IEnumerable<Guid> RestrictedGroups
        {
            get
            {
                return new Guid[]
                {
                    new Guid("9A3C9C26-DB0A-4C93-9E27-41094D69A042"),
                    new Guid("B1A9E63E-43AC-45E7-BCD3-5170455973A4"),
                    new Guid("7949F6CD-AF05-4DC2-9481-B7D1A3850C16"),
                    new Guid("9220FF08-93B5-472C-9881-9F09A36F5B16"),
                    new Guid("D066B0C8-DB38-4DE7-89C3-4FF3797A99AA")
                }.ToList();
            }
        }
        #endregion MyProperties

        #region Public Methods
        public override void GetMetaDaten()
        {
            // newds and DsMeta are the same new DataSet, so every table added to newds becomes
            // meta data.
            DataSet newds = DsMeta = new DataSet();

            DataTable dtBase = GetHilfsDatenLeer("Zertifikatstyp", eCDataLib.StDeletedRow.Show);

            newds.Tables.Add(dtBase);

            DataTable dt = GetHilfsDatenLeer("ZertifikatstypMOTS", eCDataLib.StDeletedRow.Show);
            // The MOTS type table gets the standard types merged into it, so it lists both sets
            // while the standard table stays separate.
            dt.Merge(dtBase); // Combine standard certificates.
            newds.Tables.Add(dt);

            newds.Tables.Add(GetHilfsDatenLeer("CFHKonZertStatus", eCDataLib.StDeletedRow.Show));
            newds.Tables.Add(GetHilfsDatenLeer("Sites", eCDataLib.StDeletedRow.Show));
            newds.Tables.Add(GetHilfsDatenLeer("YesNo", eCDataLib.StDeletedRow.Show));

            DataTable dtLaender = GetLaender("StLaender");
            // A primary key on ISOCode lets rows be found with Rows.Find and matched by code when
            // this table is merged elsewhere.
            dtLaender.PrimaryKey = new DataColumn[] { dtLaender.Columns["ISOCode"] };

            newds.Tables.Add(dtLaender);

            DataTable ergebnisDt = FillDatenTableSuche("Kontrollergebnisse", "hilKontrollergebnis", new string[] { null, null, FKAkkreditierungsArt });
            newds.Merge(InsertRowForNothingSelected(ergebnisDt));

            // ToLower makes the match case-insensitive, e.g. "Cert.MOTS.Web" gives true, while a
            // null or empty project name gives false.
            bool isMots = !string.IsNullOrEmpty(WebApplicationSettings.WebProject) && WebApplicationSettings.WebProject.ToLower().Contains("mots");

            DataTable nummernDT = FillDatenTable(isMots ? @"AlleNummernZuArtMOTS" : @"AlleNummernZuArt", new string[] { LoadEinstellung(CodeNummerart) });
            DataTable kstByPerson = FillDatenTable(isMots ? "ConformationKontrollstelleMOTS" : "ConformationKontrollstelle", null);
            // Rows here mean the code list is cut down to the persons they name; with no rows, the
            // full list is used.
            if (kstByPerson.Rows.Count > 0)
            {
                // Clone copies the schema and primary key but no rows, so the table starts empty
                // under the new name.
                DataTable hilCodeKST = nummernDT.Clone();
                hilCodeKST.TableName = @"hilCodeKST";
                // copy data from all thats allowed.
                foreach (DataRow dr in kstByPerson.Rows)
                {
                    // The person key is quoted inside the filter, e.g. FK_PersonKST abc gives
                    // "PK_Person='abc'".
                    DataRow[] rows = nummernDT.Select($"PK_Person='{dr["FK_PersonKST"]}'");
                    foreach (DataRow r in rows)
                        if (hilCodeKST.Rows.Find(r["PK_Person"]) == null)
                            hilCodeKST.Rows.Add(r.ItemArray);
                }
                newds.Merge(hilCodeKST);
            }
            else
            {
                nummernDT.TableName = @"hilCodeKST";
                newds.Merge(InsertRowForNothingSelected(nummernDT));
            }
        }

        /// <summary>
        /// Calls through IDataLib load nothing; searches go through the typed GetDaten overload
        /// below.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public bool IsUserAdmin()
        {
            return BusinessBaseObject.Ticket.User.IsInRolle("2C569637-616A-49D4-B105-79821F1492EC") // Admin / Conformation.
                   || BusinessBaseObject.Ticket.User.IsInRolle("3E68FB83-1145-475B-BE0A-30F580E50E4E") // SuperAdmin
                   || BusinessBaseObject.Ticket.User.IsSystemAdmin;
        }

        public void GetDaten(string fkPersonKst, string certType, string sites,
            string name, string name2, string nr1, string nr2, string action, string status, string country,
            string oldCoCCode, bool motsSearch)
        {
            // The MOTS flag reaches the query as the string "1" or "0" in the last parameter slot.
            string motsShGivSearch = "0";
            if (motsSearch)
            {
                motsShGivSearch = "1";
            }

            // Parameter order must match the query: twelve values, with oldCoCCode eleventh and
            // the MOTS flag last.
            FillDaten(DATATABLENAME, new string[] { fkPersonKst, certType, sites, name, name2, nr1, nr2, action, status, country, oldCoCCode,
                motsShGivSearch}, BusinessBaseObject.SearchMethod.Query);
            DsDaten.Merge(DsMetaDaten);
        }
        public DataTable GetDatenAll(string fkPersonKst, string certType, string sites,
                                    string name, string name2, string nr1, string nr2, string action, string status, string country)
        {
            // A fresh DsDaten drops any earlier search result before this fill.
            DsDaten = new DataSet();
            DataTable daten = FillDaten(DATATABLENAME + "_All", new string[] { fkPersonKst, certType, sites,
                                           name, name2, nr1, nr2, action, status, country }, BusinessBaseObject.SearchMethod.Query);
            // Renaming to DATATABLENAME means callers find the result under the same name GetDaten
            // uses.
            DsDaten.Tables[daten.TableName].TableName = DATATABLENAME;
            DsDaten.Merge(DsMetaDaten);
            return daten;
        }

        public void GetDatenCertificateTransfer()
        {
            DataTable dt = new DataTable(@"CertificateTransfer");
            dt.Columns.Add(new DataColumn("YesNo", typeof(int)) { DefaultValue = 0 });
            dt.Columns.Add(new DataColumn("CertNumber", typeof(string)));
            dt.Columns.Add(new DataColumn("CertificateHolder", typeof(string)));
            dt.Columns.Add(new DataColumn("FK_CertificateHolder", typeof(Guid)));
            // AcceptChanges on the schema and again after adding the row leaves that row
            // Unchanged, so it is not counted as a pending insert.
            dt.AcceptChanges();

            // The new row takes YesNo = 0 from the column default; the other fields stay null.
            DataRow dr = dt.NewRow();
            dt.Rows.Add(dr);
            dt.AcceptChanges();

            addDsTable(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Plain groups are checked before conformation groups, so a user in a restricted group of
        /// both kinds gets Restricted. A join followed by Any is true when the user's group ids and
        /// RestrictedGroups share at least one Guid.
        /// </summary>
        public static MotsAccessMode GetMotsRestrictedAccessMode()
        {
            // Normal group members
            if (BusinessBaseObject.Ticket.User.Gruppen.AsEnumerable()
                .Join(RestrictedGroups,
                dr => dr.FieldI<Guid>("ID"),
                r => r,
                (dr, r) => r).Any())
                return MotsAccessMode.Restricted;

            // Conformation grp members
            if (BusinessBaseObject.Ticket.User.GruppenConformation
                .Join(RestrictedGroups,
                g => g.PkGruppeGuid,
                r => r,
                (dr, r) => r).Any())
                return MotsAccessMode.RestrictedConformation;

            return MotsAccessMode.Default;
        }

        public bool CheckPersonHasSearchRights()
        {
            // Runs with an empty parameter array, then reads Allowed from row 0 of the result,
            // passing false as the fallback.
            FillDaten("CertificateHolderSucheMotsRight", new string[] { }, BusinessBaseObject.SearchMethod.Query);
            bool result = Daten.Tables["CertificateHolderSucheMotsRight"].FieldWithCheck<bool>("Allowed", 0, false);
            return result;
        }

        public void Update()
        { }

        public string GetNewNextCertificateCode(string nrKreis)
        {
            // A "NewNumber" data lib built by the builder does the numbering; nrKreis and "0" are
            // its two parameters, and the result is the "Nr" column of its first table.
            eCLibBuilder.eCLibBuilder eCLBuilder = new Midetec.eCLib.eCLibBuilder.eCLibBuilder();
            var eCLInstance = eCLBuilder.Create("NewNumber");
            eCLInstance.GetDaten(new string[] { nrKreis, "0" });
            return StringFromColumn(eCLInstance.DsDaten.Tables[0], "Nr");
        }

        public DataTable GetNextAufNr(string[] param)
        {
            DataTable dtDoktart = new DataTable();
            IDataAccessLayerBase.IDataAccessObject daoGetNextNr = getDataAccessObject("Get_NextNr");
            // Language and user are copied onto the data-access object before the fetch, and the
            // result is renamed "hilNextNr".
            daoGetNextNr.Sprache = Sprache;
            daoGetNextNr.User = User;
            dtDoktart = daoGetNextNr.GetDaten(param);
            dtDoktart.TableName = "hilNextNr";
            return dtDoktart;
        }
        #endregion Public Methods

        #region MotsEnums
        /// <summary>
        /// Values returned by GetMotsRestrictedAccessMode: Default when no restricted group
        /// matches.
        /// </summary>
        public enum MotsAccessMode
        {
            Default,
            Restricted,
            RestrictedConformation
        }
        #endregion MotsEnums
    }
}
