/*
 * Loads temporary person replacements for a certification application, checks whether a person may
 * be assigned to an order, and creates Active Directory accounts.
 * UpdatePersonInActiveDirectoryIntern reads the person's login data and, when AD authentication is
 * switched on and both login and domain are set, calls CreateUserInActiveDirectory. The resulting
 * item is appended to the caller's result collection. CreateUserInActiveDirectory reports each
 * outcome as a result value instead of throwing: setting switched off, domain unreachable, user
 * already present, creation failed, or success. It also catches any exception raised inside its
 * try block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.DataContracts;
using IDataAccessLayerBase;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Midetec.ActiveDirectoryAccessClient;
using Midetec.ActiveDirectoryAccess;
using BusinessLayerBase;

namespace Midetec.eCLib.ZertAuftrag
{
    public class TempPersonReplace : eCDataLib, IDataLib
    {
        public const string _TempPersonReplace = "TempPersonReplace";
        public const string _UserLoginDomain = "UserLoginDomain";

        private const string AUTHENTICATEINACTIVEDIRECTORY = "AuthenticateInActiveDirectory";
        private const string LOGIN = "Login";
        private const string DOMAIN = "Domain";

        private static DataSet _dsMeta;

        public TempPersonReplace()
        {
            
        }

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();

        }

        public DataTable DtTempPersonReplace
        {
            get
            {
                return DsDaten.Tables[_TempPersonReplace];
            }
        }
        public Guid FK_ZertAntrag { get; private set; }


        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {

        }

        #endregion


        public void GetDaten(Guid fk_ZertAntrag)
        {
            FK_ZertAntrag = fk_ZertAntrag;
            // The application key is kept in FK_ZertAntrag before loading the table.
            DataTable dt = addDsTable(_TempPersonReplace, fk_ZertAntrag.ToString());

            mergeMetadatenToDsDaten();
        }

        public bool CheckPersonInAutragOK(Guid fk_ZertAuftrag, Guid fk_Person)
        {
            using (DataTable dt = getDataAccessObject("CheckZertAuftragZuZertPerson").GetDaten(fk_ZertAuftrag.ToString(), fk_Person.ToString()))
            {
                // The check counts as passed only when the check query returns no rows for this
                // order and person.
                return dt.Rows.Count == 0;
            }
        }

        

        public void Update()
        {
            IDataAccessObject da = getDataAccessObject(_TempPersonReplace, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[_TempPersonReplace]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }   
        }

        public void UpdatePersonInActiveDirectoryIntern(
            ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult,
            Guid pk_person)
        {
            IDataAccessObject da = getDataAccessObject(_UserLoginDomain, true);
            DataTable dtUser = da.GetDaten(pk_person.ToString());

            // Exactly one login row is required. Zero or several rows add no result item at all.
            if (dtUser.Rows.Count == 1)
            {
                bool? authenticateInActiveDirectory = dtUser.Rows[0].Field<bool?>(AUTHENTICATEINACTIVEDIRECTORY);
                string login = dtUser.Rows[0].Field<string>(LOGIN);
                string domain = dtUser.Rows[0].Field<string>(DOMAIN);

                // A null AD flag is treated like false, and so is an empty login or domain.
                if (authenticateInActiveDirectory.HasValue
                    && authenticateInActiveDirectory.Value
                    && !string.IsNullOrEmpty(login)
                    && !string.IsNullOrEmpty(domain))
                {
                    // user only exists in eCert database
                    // -> create the user in active directory
                    ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem item = CreateUserInActiveDirectory(pk_person, login, domain);
                    updateTrainerInActiveDirectoryResult.UpdateTrainerInActiveDirectoryResults.Add(item);
                }
            }
        }

        private ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem CreateUserInActiveDirectory(
            Guid pk_person,
            string login,
            string domain)
        {
            // A setting value of "1" reports DomainNotReachable without contacting any domain.
            // This call sits outside the try block.
            if (LoadEinstellung("ActiveDirectory.NotAvailable") == "1")
            {
                return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                {
                    Domain = domain,
                    Name = login,
                    Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable
                };
            }

            try
            {
                ActiveDirectoryAccessClient.ActiveDirectoryAccessClient adClient =
                    new ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(domain);

                if (!adClient.CheckDomain())
                {
                    return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                    {
                        Domain = domain,
                        Name = login,
                        Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable
                    };
                }

                // An account that already exists is reported as UserAlreadyExists and left
                // unchanged.
                if (adClient.CheckDomainForUser(login, false))
                {
                    return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                    {
                        Domain = domain,
                        Name = login,
                        Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.UserAlreadyExists
                    };
                }

                ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
                user.Domain = domain;
                user.Name = login;
                user.Loginname = login;
                user.SamAccountname = login;

                // The remaining user fields are filled from the person record identified by
                // pk_person.
                DomainUserDataFiller datafiller = new DomainUserDataFiller();
                datafiller.Fill(pk_person, user);

                if (!adClient.CreateUserAccount(user))
                {
                    return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                    {
                        Domain = domain,
                        Name = login,
                        Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.UserCreationFailed
                    };
                }

                // The account creation is recorded in the database before group membership is set.
                // If a later group assignment throws, the catch below still reports
                // DomainNotReachable even though the account exists and is recorded.
                ExecuteProcedurNonQuery("eCert_PersonInADCreated@Upd",
                            new ProzedurParameter[]
                            {
                                new ProzedurParameter("@FK_Person", pk_person, true, SqlDbType.UniqueIdentifier),
                                new ProzedurParameter("@Created", true, true, SqlDbType.Bit),
                                new ProzedurParameter("@FK_User", BusinessBaseObject.Ticket.User.PK_User, true, SqlDbType.UniqueIdentifier)
                            },
                            300);

                ActiveDirectoryAccessGroups adGroups = new ActiveDirectoryAccessGroups();
                // Adds the new user to every group that ActiveDirectoryAccessGroups lists for the
                // client's domain.
                foreach (Group grp in adGroups.Groups(adClient.Domain))
                {
                    adClient.UserToGroup(user, grp);
                }

                return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                {
                    Domain = domain,
                    Name = login,
                    Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.OK
                };
            }
            catch
            {
                // Every exception inside the try block is reported as DomainNotReachable, whatever
                // step raised it.
                return new ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultItem()
                {
                    Domain = domain,
                    Name = login,
                    Result = ZertAntragZuZertPerson.UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable
                };
            }
        }

    }
}
