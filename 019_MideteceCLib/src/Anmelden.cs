/*
 * Authenticates a user against the database and, when the matching row asks for it, against Active
 * Directory; it also records login data and password hash conversions. AuthenticateUser has two
 * paths: the web path queries the user authentication data access object directly, while other
 * product versions go through GetDaten, which fills the "Anmelden" table of DsDaten. A single
 * matching row is returned. On every path except the web path's first query, that row first goes
 * through AuthenticateInActiveDirectory. No match gives null, and a failed directory check throws
 * DomainAnmeldenException.
 */
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Configuration;
using System.Data;

namespace Midetec.eCLib
{
    #region Anmelden
    public class Anmelden : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// Name of both the data access object and the DsDaten table that hold the login result.
        /// </summary>
        private readonly string ANMELDEN = "Anmelden";

      protected override DataSet _DsMeta
        {
            get { return _dsMeta ; }
            set { _dsMeta = value ; }
        }

        public Anmelden()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string HashingMode()
        {
            // Reads the Wert of the first row returned for the "HashingMode" setting; no row
            // throws IndexOutOfRangeException.
            return getDataAccessObject("LoadEinstellungModul").GetDaten(new string[] { "HashingMode" }).Rows[0]["Wert"].ToString();
        }

        public DataRow AuthenticateUser(string login, string password, string hashedPassword, string productVersion, bool writeLoginHistory = true)
        {
            if (productVersion == "Web")
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.UserAuthentication,DataAccessLayerBase");
                string webProject = IBusinessLayerBase.WebApplicationSettings.WebProject;
                string providername = ConfigurationManager.AppSettings["Providername"];

                // The login "guest" is checked with the plain password, every other login with the
                // hashed one.
                DataTable result = dao.GetDaten(login == "guest"
                    ? new string[] { login, password, webProject, productVersion, "false", providername }
                    : new string[] { login, hashedPassword, webProject, productVersion, "false", providername });

                if (result.Rows.Count == 1)
                {
                    return result.Rows[0];
                }
                else if (result.Rows.Count == 0)
                {
                    // Second try, with the plain password and the flag "True" from
                    // true.ToString(); the first query passed "false". Only here is a single row
                    // sent through the directory check. A single row from the first query is
                    // returned as it is, and two or more rows from either query end in null.
                    result = dao.GetDaten(new string[] { login, password, webProject, productVersion, true.ToString(), providername });
                    if (result.Rows.Count == 1)
                        return AuthenticateInActiveDirectory(login, password, result);
                }
            }
            else
            {
                // writeLoginHistory reaches the query as "True" or "False".
                GetDaten(new string[] { login, hashedPassword, productVersion, writeLoginHistory.ToString() });
                DataTable anmelden = DsDaten.Tables[ANMELDEN];

                if (anmelden.Rows.Count == 1)
                    return AuthenticateInActiveDirectory(login, password, anmelden);
            }

            return null;
        }

        /// <summary>
        /// Both arguments are turned into strings with ToString, so a null reference argument
        /// throws NullReferenceException.
        /// </summary>
        public DataTable GetDomainDaten<T1, T2>(T1 t1, T2 t2)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("DomainAnmelden");
            return dao.GetDaten(new string[] { t1.ToString(), t2.ToString() });
         }

        private static DataRow AuthenticateInActiveDirectory(string login, string password, DataTable anmeldenDataTable)
        {
            DataRow anmelden = anmeldenDataTable.Rows[0];
            // Field<bool> throws InvalidCastException on DBNull, so these columns must hold values
            // when present. The directory is asked only when AuthenticateInActiveDirectory is
            // true, and it is skipped when a MasterAuthenticated column exists and is true;
            // without that column the directory is always asked.
            if (anmeldenDataTable.Columns.Contains("AuthenticateInActiveDirectory") && anmelden.Field<bool>("AuthenticateInActiveDirectory"))
            {
                if (anmeldenDataTable.Columns.Contains("MasterAuthenticated"))
                {
                    if (!anmelden.Field<bool>("MasterAuthenticated"))
                        anmelden = AuthenticateInActiveDirectoryIntern(login, password, anmeldenDataTable);
                }
                else
                    anmelden = AuthenticateInActiveDirectoryIntern(login, password, anmeldenDataTable);
            }
            return anmelden;
        }
        private static DataRow AuthenticateInActiveDirectoryIntern(string login, string password, DataTable anmeldenDataTable)
        {
            // First here is the extension in IEnumerableExtention, which returns the first row or
            // null; callers pass only a table with exactly one row.
            var user = new ValnoVio.eCInterfaces.DataContracts.User { Name = login, Password = password, Domain = anmeldenDataTable.AsEnumerable().First().Field<string>("Domain") };
            var accessActiveDirectoy = new Midetec.ActiveDirectoryAccessClient.AccessActiveDirectoy();

            if (accessActiveDirectoy.CheckAnmeldungActiveDirectory(user))
                return anmeldenDataTable.AsEnumerable().First();
            else
            {
                string domainName = string.Empty;
                string address = string.Empty;

                // Domain_ and Address_ may be null; the exception then gets empty strings for
                // them.
                if (accessActiveDirectoy.Domain_ != null)
                    domainName = accessActiveDirectoy.Domain_.DomainName;

                if (accessActiveDirectoy.Address_ != null)
                    address = accessActiveDirectoy.Address_.ToString();

                string activeDirectoryAccessMode = Enum.GetName(typeof(Midetec.ActiveDirectoryAccess.ActiveDirectoryAccessMode), accessActiveDirectoy.ActiveDirectoryAccessMode_);

                throw new DomainAnmeldenException(domainName, activeDirectoryAccessMode, address);
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject anmelden = getDataAccessObject(ANMELDEN);
                dsDaten.Tables.Add(anmelden.GetDaten(param));

                #region Hilfsdaten
                // GetMetaDaten replaces the static meta set shared by all Anmelden instances with
                // a new, empty DataSet before it becomes DsMetaDaten.
                GetMetaDaten();
                DsMetaDaten = DsMeta;
                #endregion

                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
        }

        public void Update(string login)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject anmelden = getDataAccessObject(ANMELDEN, true);
                DataTable loginInfo = new DataTable();
                // One Added row holding only the login value is handed to the data access object.
                loginInfo.Columns.Add("login");
                DataRow dr = loginInfo.NewRow();
                dr["login"] = login;
                loginInfo.Rows.Add(dr);

                BeginnTran();
                anmelden.Update(loginInfo);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void UpdateHashAlgorithms(Guid pk_Person, string sha1password, string sha256password)
        {
            IDataAccessLayerBase.IDataAccessObject headerUpd = getDataAccessObject("ConvertPasswordHashAlgorithmus");

            try
            {
                BeginnTran();
                DataTable table = new DataTable("ConvertPasswordHashAlgorithmus");
                table.Columns.Add("PK_Person", typeof(Guid));
                table.Columns.Add("SHA1Password", typeof(string));
                table.Columns.Add("SHA256Password", typeof(string));

                DataRow row = table.NewRow();
                row["PK_Person"] = pk_Person;
                row["SHA1Password"] = sha1password;
                row["SHA256Password"] = sha256password;
                table.Rows.Add(row);
                // SetModified is allowed only on an Unchanged row, so AcceptChanges must come
                // first; the row is then passed as Modified instead of Added.
                table.AcceptChanges();
                table.Rows[0].SetModified();

                headerUpd.Update(table);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
    #endregion
}
