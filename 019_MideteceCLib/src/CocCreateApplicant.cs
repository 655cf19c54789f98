/*
 * Holds the state of a form for creating or taking over a certificate applicant in one single-row
 * filter table, which CreateFilterTable builds and every typed property reads or writes as row 0.
 * GetMetaDaten loads lookup lists, adding the inspection-body list only for users in the
 * inspection-body admin role. The two search methods run the same paged search procedure;
 * GetFirstAndOnlyApplicantSearchByNumber copies a unique hit into the filter row. Extra reminder
 * addresses are kept as rows of a keyed table and flattened into one comma-joined field by
 * AdditionalAdressesDtToMember. For non-admin users the inspection body is fixed from the user's
 * group membership rather than chosen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using DataTableExtensions = Midetec.Core.Data.DataTableExtensions;

namespace Midetec.eCLib
{
    public class CocCreateApplicant: eCDataLib, IDataLib
    {
        /// <summary>
        /// Cache from a person key to the inspection body found for it, filled by
        /// GetKontrollstelleOfPerson.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _kontrollStelleAndPerson = new Dictionary<Guid, Guid>();

        public const string DataTableCreateApplicant = "CertificateTransfer";
        public const string DataTableCocSearch = "CocSearchPA";
        public const string DataTableAdditionalReminder = "AdditionalReminder";
        public const string DataTableASCOnlyApplicant = "ASCOnlyGroup";
        /// <summary>
        /// Fixed key kept as a public static string; it is not used within this class.
        /// </summary>
        public static string FkKdlCoc = "7B0B1375-FAB3-46C4-9A00-94465BE99FD6";

        public DataTable DtCreateApplicant
        {
            get { return DsDaten.Tables[DataTableCreateApplicant]; }
        }
        public DataTable DtCocSearch
        {
            get { return DsDaten.Tables[DataTableCocSearch]; }
        }
        public DataTable DtAdditionalReminder
        {
            get { return DsDaten.Tables[DataTableAdditionalReminder]; }
        }
        public DataTable DtAscOnlyApplicant
        {
            get { return DsDaten.Tables[DataTableASCOnlyApplicant]; }
        }

        /// <summary>
        /// An Empty result is never treated as a cache hit, so a person with no inspection body is
        /// looked up again on every call and the Empty result stored again.
        /// </summary>
        public Guid GetKontrollstelleOfPerson(Guid pkPersonKontrollstelle)
        {
            Guid result;
            _kontrollStelleAndPerson.TryGetValue(pkPersonKontrollstelle, out result);
            if (result == Guid.Empty)
            {
                result = new Person().GetKontrollstelleZuPerson(pkPersonKontrollstelle);
                _kontrollStelleAndPerson[pkPersonKontrollstelle] = result;
            }
            
            return result;
        }

        /// <summary>
        /// Admin users get the value from row 0, or Empty when the filter table does not exist.
        /// Others get the key returned by the group check; when that is Empty, a new random Guid is
        /// returned, so two reads can differ.
        /// </summary>
        public Guid FK_PersonKST
        {
            get
            {
                Guid pkKst = DtCreateApplicant != null ? DataTableExtensions.FieldWithCheck<Guid>(DtCreateApplicant, "FK_PersonKST", 0) : Guid.Empty;
                if (IsUserKontrollstellenAdminRolle) return pkKst; 

                pkKst = Guid.NewGuid();
                BusinessLayerBase.BusinessBaseObject.Ticket.User.IsUserInGruppeConformation(71, out pkKst);
                if (pkKst == Guid.Empty) pkKst = Guid.NewGuid();

                return pkKst;
            }
        }

        /// <summary>
        /// Like the properties below, the setter writes row 0 directly and fails unless
        /// CreateFilterTable has added the row.
        /// </summary>
        public bool ThisIsACertificateTransfer
        {
            get { return DataTableExtensions.FieldWithCheck<bool>(DtCreateApplicant, "ThisIsACertificateTransfer", 0); }
            set { DtCreateApplicant.Rows[0]["ThisIsACertificateTransfer"] = value; }
        }

        public bool ASCOnlyApplicant
        {
            get { return DataTableExtensions.FieldWithCheck<bool>(DtCreateApplicant, "isASCOnly", 0); }
            // The value is kept in the isASCOnly column of row 0.
            set { DtCreateApplicant.Rows[0]["isASCOnly"] = value; }
        }

        public int FK_ZertifikatsTyp
        {
            get { return DataTableExtensions.FieldWithCheck<int>(DtCreateApplicant, "FK_ZertifikatsTyp", 0); }
            set { DtCreateApplicant.Rows[0]["FK_ZertifikatsTyp"] = value; }
        }

        public Guid FK_PersonKSTOld
        {
            get { return DataTableExtensions.FieldWithCheck<Guid>(DtCreateApplicant, "FK_PersonKSTOld", 0); }
            set { DtCreateApplicant.Rows[0]["FK_PersonKSTOld"] = value; }
        }

        public Guid FK_CertificateHolder
        {
            get { return DataTableExtensions.FieldWithCheck<Guid>(DtCreateApplicant, "FK_CertificateHolder", 0); }
            set { DtCreateApplicant.Rows[0]["FK_CertificateHolder"] = value;}
        }

        public string CertificateHolder
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "CertificateHolder", 0); }
            set { DtCreateApplicant.Rows[0]["CertificateHolder"] = value; }
        }

        public string CertNumber
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "CertNumber", 0); }
            set { DtCreateApplicant.Rows[0]["CertNumber"] = value; }
        }

        public string CertNumberSet
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "CertNumberSet", 0); }
            set { DtCreateApplicant.Rows[0]["CertNumberSet"] = value; }
        }

        public DateTime? TakeoverReplyUntil
        {
            // Read straight from row 0 without the existence check used by the other getters, so
            // it needs the filter table to exist.
            get { return DtCreateApplicant.Rows[0].FieldI<DateTime?>("TakeoverReplyUntil"); }
            set { DtCreateApplicant.Rows[0]["TakeoverReplyUntil"] = value; }
        }

        public string TakeoverComment
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "TakeoverComment", 0); }
            set { DtCreateApplicant.Rows[0]["TakeoverComment"] = value; }
        }

        /// <summary>
        /// All Reminder Recipients, with "," sep. String
        /// </summary>
        public string AdditionalReminderRecipients
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "AdditionalReminderRecipients", 0); }
            set { DtCreateApplicant.Rows[0]["AdditionalReminderRecipients"] = value; }
        }

        /// <summary>
        /// Input od Mail Adress with "," sep String
        /// </summary>
        public string AdditionalReminderInput
        {
            get { return DataTableExtensions.FieldWithCheck<string>(DtCreateApplicant, "AdditionalReminderInput", 0); }
            set { DtCreateApplicant.Rows[0]["AdditionalReminderInput"] = value; }
        }

        public override void GetMetaDaten()
        {
            // Replaces the metadata set; the inspection-body table exists only for admin users, so
            // code reading hilKontrollstellen must first check the role.
            var dataSet = DsMeta = new DataSet();
            dataSet.Tables.Add(GetHilfsDaten("Zertifikatstyp", StDeletedRow.Hide));
            dataSet.Tables.Add(GetHilfsDaten("YesNo", StDeletedRow.Hide));
            if (IsUserKontrollstellenAdminRolle)
            {
                var tblKontrollstellen = GetAlleKontrollstellen("Kontrollstellen");
                DataRow[] rows = tblKontrollstellen.Select("del=0");
                // CopyToDataTable throws on an empty array, so when no row has del=0 an empty
                // clone with the same columns is used instead.
                tblKontrollstellen = rows.Length > 0 ? rows.CopyToDataTable() : tblKontrollstellen.Clone();
                tblKontrollstellen.TableName = "hilKontrollstellen";
                dataSet.Tables.Add(tblKontrollstellen);
            }
            var dtCountry = GetAlleLaender("Country", true);
            // Sets ISOCode as the key only when the country table arrives without one, so
            // countries can be found by their ISO code.
            if (dtCountry.PrimaryKey.Length == 0) 
                dtCountry.PrimaryKey = new DataColumn[] { dtCountry.Columns["ISOCode"] };
            dataSet.Tables.Add(dtCountry);
        }

        public void CreateFilterTable()
        {
            // Every typed property works on row 0, so this table must be built before any of them
            // is used.
            var dtCreateApplicant = new DataTable(DataTableCreateApplicant);
            dtCreateApplicant.Columns.Add(new DataColumn("ThisIsACertificateTransfer", typeof(bool)) {DefaultValue = false});
            dtCreateApplicant.Columns.Add(new DataColumn("CertNumber", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("CertificateHolder", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("FK_CertificateHolder", typeof(Guid)));
            dtCreateApplicant.Columns.Add(new DataColumn("FK_PersonKST", typeof(Guid)));
            dtCreateApplicant.Columns.Add(new DataColumn("FK_PersonKSTOld", typeof(Guid)));
            dtCreateApplicant.Columns.Add(new DataColumn("KSTName", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("FK_ZertifikatsTyp", typeof(int)));
            dtCreateApplicant.Columns.Add(new DataColumn("CertNumberSet", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("TakeoverComment", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("AdditionalReminderRecipients", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("AdditionalReminderInput", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("TakeoverReplyUntil", typeof(DateTime)));
            dtCreateApplicant.Columns.Add(new DataColumn("SearchCertificateType", typeof(int)));
            dtCreateApplicant.Columns.Add(new DataColumn("SearchCertificateCode", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("SearchCountry", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("SearchCertificateHolder", typeof(string)));
            dtCreateApplicant.Columns.Add(new DataColumn("isASCOnly", typeof(bool)));

            var dr = dtCreateApplicant.NewRow();
            dtCreateApplicant.Rows.Add(dr);

            addDsTable(dtCreateApplicant);
            // Non-admin users are bound to their own inspection body, so its key and name are
            // preset; admin users leave both empty to choose.
            if (!IsUserKontrollstellenAdminRolle)
            {
                var pkKst = FK_PersonKST;
                dr["FK_PersonKSt"] = pkKst;
                dr["KSTName"] = new Person().GetKontrollstelleNameZuPerson(pkKst);
            }
            // Accepting changes makes the prefilled row the unchanged starting state, so only
            // later user edits show as modifications.
            dtCreateApplicant.AcceptChanges();

            var dt= new DataTable(DataTableAdditionalReminder);
            dt.Columns.Add(new DataColumn("Email", typeof(string)));
            // Email is the primary key, so adding the same address twice raises a constraint error
            // instead of storing a duplicate.
            dt.PrimaryKey = new[] {dt.Columns["Email"]};
            addDsTable(dt);
        }

        /// <summary>
        /// Resets only the four search criteria in row 0 to DBNull and does nothing when the filter
        /// table is missing or empty.
        /// </summary>
        public void CleanSearchFIlter()
        {
            if (DtCreateApplicant != null && DtCreateApplicant.Rows.Count > 0)
            {
                DtCreateApplicant.Rows[0].SetFieldI("SearchCertificateType", DBNull.Value);
                DtCreateApplicant.Rows[0].SetFieldI("SearchCertificateCode", DBNull.Value);
                DtCreateApplicant.Rows[0].SetFieldI("SearchCountry", DBNull.Value);
                DtCreateApplicant.Rows[0].SetFieldI("SearchCertificateHolder", DBNull.Value);
            }
        }

        /// <summary>
        /// Admin users also lose the chosen inspection body; non-admin users keep the one set in
        /// CreateFilterTable.
        /// </summary>
        public void ClearSetData()
        {
            CertNumber = CertNumberSet = "";
            CertificateHolder = "";
            FK_CertificateHolder = Guid.Empty;
            FK_PersonKSTOld = Guid.Empty;
            if (IsUserKontrollstellenAdminRolle)
            {
                DtCreateApplicant.Rows[0]["FK_PersonKSt"] = System.Guid.Empty;
                DtCreateApplicant.Rows[0]["KSTName"] = string.Empty;
            }
        }

        public void GetApplicantSearch(bool init, int certificateType, string certificateCode, string countryIso, string certificateHolder)
        {
            var param = new ProzedurParameterCollection();

            // 0 and -1 both mean no type filter and are sent as null; any other type is sent as
            // text, e.g. 3 becomes "3".
            param.Add("@CertType", certificateType == 0 || certificateType == -1 ? null : certificateType.ToString());
            param.Add("@Nr1", certificateCode);
            // "---" is treated as no country and sent as null.
            if (!string.IsNullOrEmpty(countryIso) && countryIso == "---")
                countryIso = null;
            param.Add("@Country", countryIso);
            param.Add("@Name", certificateHolder);

            // If no parameter holds a value other than DBNull.Value, the search is forced into
            // init mode, whatever the caller passed.
            var nullFilter = true;
            foreach (ProzedurParameter p in param)
            {
                if (p.Value != DBNull.Value)
                {
                    nullFilter = false;
                    break;
                }
            }
            if (nullFilter)
                init = true;

            param.Add("@Init", init);

            // The result is added through addDsTable under the CocSearchPA name, so DtCocSearch
            // reads it afterwards.
            IDataAccessObject dao = getDataAccessObjectPA(DataTableCocSearch);
            DataTable dt = dao.GetDaten(param);
            addDsTable(dt);
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
        }

        /// <summary>
        /// Succeeds only on exactly one match; zero or several matches both return false. On
        /// success the holder data fills row 0, the reply deadline is set to ten days after today
        /// and the old inspection body is resolved from the match.
        /// </summary>
        public bool GetFirstAndOnlyApplicantSearchByNumber(string certNumber)
        {
            if(certNumber != null) certNumber = certNumber.Trim();
            var param = new ProzedurParameterCollection();

            param.Add("@Init", false);
            param.Add("@CertType", null);
            param.Add("@Nr1", certNumber);
            param.Add("@Country", null);
            param.Add("@Name", null);
            IDataAccessObject dao = getDataAccessObjectPA(DataTableCocSearch);
            var dt = dao.GetDaten(param);
            if (dt.Rows.Count == 1)
            {
                CertNumber = CertNumberSet = dt.Rows[0].FieldI<string>("CertNumber");
                CertificateHolder = dt.Rows[0].FieldI<string>("Name");
                FK_CertificateHolder = dt.Rows[0].FieldI<Guid>("PK_Person");

                TakeoverReplyUntil = DateTime.Today.AddDays(10);
                FK_ZertifikatsTyp = dt.Rows[0].FieldI<int>("FK_Zertifikatstyp",0);
                FK_PersonKSTOld = new Person().GetPersonKontrollstelle(dt.Rows[0].FieldI<Guid>("FK_KST"));
                addDsTable(dt);

                return true;
            }

            // On failure the matched fields are reset, but CertNumber keeps whatever the caller
            // entered.
            CertNumberSet = "";
            CertificateHolder = "";
            FK_CertificateHolder = Guid.Empty;
            FK_PersonKSTOld = Guid.Empty;

            return false;
        }

        /// <summary>
        /// Joins every Email row into one comma-separated string, e.g. rows A and B give "A,B"; an
        /// empty table gives an empty string.
        /// </summary>
        public void AdditionalAdressesDtToMember()
        {
            var strLst = new List<string>();
            foreach (DataRow dr in DtAdditionalReminder.Rows)
            {
                strLst.Add(ConvertEx.ToString(dr["Email"]));
            }
            AdditionalReminderRecipients = string.Join(",", strLst);
        }
    }
}
