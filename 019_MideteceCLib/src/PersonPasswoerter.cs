/*
 * Loads and saves person login credentials together with reference data for countries and
 * directory domains. GetDaten and GetPersonByConformationEmail each clear DsDaten before refilling
 * it, so every call replaces earlier results. Update expects DsDaten to have been filled by
 * GetDaten and then edited. In web app mode it prepares the first person row, either by setting
 * the password in the directory or by hashing the entered passwords. It then writes the person and
 * DocuSign tables in one transaction.
 */
using Midetec.ActiveDirectoryAccessClient;
using ValnoVio.CypherLib;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Data;
using System.Runtime.Remoting.Contexts;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class PersonPasswoerter : eCDataLib, IDataLib
    {

        /// <summary>
        /// Static, so metadata loaded by one instance is seen by every instance, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public PersonPasswoerter() { }
        
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            // Constraints are off so that tables from different sources can sit in one DataSet
            // without their keys or relations being checked.
            DsMeta.EnforceConstraints = false;

            DsMeta.Tables.Add(GetLaender(new object[] { "StLaender" }));

            var daoActiveDirectoryAccessDomain = getDataAccessObject("ActiveDirectoryAccessDomain");
            var tempActiveDirectoryAccessDomain = daoActiveDirectoryAccessDomain.GetDaten();
            // The table is renamed so it can be found by this name in the metadata, whatever name
            // the data access object gave it.
            tempActiveDirectoryAccessDomain.TableName = "hilActiveDirectoryAccessDomain";
            DsMeta.Tables.Add(tempActiveDirectoryAccessDomain);

        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            var daoPerson = getDataAccessObject("PersonPWD");
            var daoMailUserAccount = getDataAccessObject("MailUserAccount");
            var daoPersonToDocuSign = getDataAccessObject("PersonToDocuSign");

            // The three results are merged into the same DataSet, so each one lands in its own
            // table by table name.
            DsDaten.Merge(daoPerson.GetDaten(param));
            DsDaten.Merge(daoMailUserAccount.GetDaten(param));
            DsDaten.Merge(daoPersonToDocuSign.GetDaten(param));

        }

        public void Update()
        {
            // The second argument, true, is passed only here, for the objects that write.
            var daoPerson = getDataAccessObject("PersonPWD",true);
            var daoDocuSign = getDataAccessObject("PersonToDocuSign", true);
            
            DataTable dtUpdate = DsDaten.Tables["PersonPWD"];

            if (ApplicationSettings.IsWebApp)
            {

                // Only the first row is prepared, and only when its state is Modified, so added
                // rows are saved without any hashing.
                if (dtUpdate != null && dtUpdate.Rows.Count > 0 && dtUpdate.Rows[0].RowState == DataRowState.Modified)
                {
                    DataRow drLogin = dtUpdate.Rows[0];



                    if (drLogin.Field<bool>("AuthenticateInActiveDirectory"))
                    {
                        //find User in ActiveDirectory
                        string login = drLogin["Login"].ToString();
                        string pwd = drLogin["Pwd"].ToString();
                        string domain = drLogin["Domain"].ToString();

                        ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User()
                        {
                            Name = login,
                            Domain = domain
                        };

                        AccessActiveDirectoy accessADForUsers = new AccessActiveDirectoy();
                        // A password that was entered but not set in the directory stops the save
                        // below; without one, the other changes are saved as before.
                        TryResetPasswordResult result = accessADForUsers.ResetLoginPasswordActiveDirectory(user, pwd);
                        // The password is trimmed only for this check. A Pwd of "   " counts as
                        // empty, so a failed reset does not stop the save.
                        if (result != TryResetPasswordResult.OK && !string.IsNullOrEmpty(pwd.Trim()))
                            throw new Exception("The password could not be set in the directory: " + result);

                        if (!string.IsNullOrEmpty(drLogin["MasterPassword"].ToString().Trim()))
                        {
                            HashingMode hash = new HashingMode();
                            HashingAlgorithm hashAlgor = new HashingAlgorithm();

                            // The login is trimmed before hashing, but the master password is not.
                            // " abc " is hashed with its spaces.
                            drLogin["MasterPasswordModified"] = BusinessLayerBase.Authentication.User.encryptLogin(drLogin["Login"].ToString().Trim(),
                                drLogin["MasterPassword"].ToString(), hash.GetHashingMode(),
                                hashAlgor.GetHashingAlgorithm());
                        }


                    }
                    else
                    {
                        // The hashing mode and algorithm come from these objects, which are shared
                        // by both fields below.
                        HashingMode hash = new HashingMode();
                        HashingAlgorithm hashAlgor = new HashingAlgorithm();

                        // A non-empty Pwd and a non-empty master password are each hashed into
                        // their own modified field.
                        if (!string.IsNullOrEmpty(drLogin["Pwd"].ToString().Trim()))
                        {

                            // In this branch only the hash in PwdModified is set, and the
                            // directory is not touched.
                            drLogin["PwdModified"] = BusinessLayerBase.Authentication.User.encryptLogin(drLogin["Login"].ToString().Trim(),
                                drLogin["Pwd"].ToString(), hash.GetHashingMode(),
                                hashAlgor.GetHashingAlgorithm());
                        }
                        if (!string.IsNullOrEmpty(drLogin["MasterPassword"].ToString().Trim()))
                        {
                            drLogin["MasterPasswordModified"] = BusinessLayerBase.Authentication.User.encryptLogin(drLogin["Login"].ToString().Trim(),
                                drLogin["MasterPassword"].ToString(), hash.GetHashingMode(),
                                hashAlgor.GetHashingAlgorithm());
                        }
                    }
                }
            }


            try
            {
                BeginnTran();

                // Persons are written before DocuSign rows, inside the same transaction, so a
                // failure in either write rolls back both.
                daoPerson.Update(dtUpdate);
                daoDocuSign.Update(DsDaten.Tables["PersonToDocuSign"]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                // The exception is rethrown after the rollback, so callers still see the failure.
                throw;
            }
        }

        public DataTable GetPersonByConformationEmail(string email)
        {
            DsDaten.Clear();

            // The search uses the email and the PasswordResetEmpfaengerEMailUseStandard setting,
            // passed in that order.
            FillDaten("PersonPWD",
                new string[] { email, LoadEinstellung("PasswordResetEmpfaengerEMailUseStandard") },
                BusinessLayerBase.BusinessBaseObject.SearchMethod.eMeldungNr);

            // DsMetaDaten is merged in after the fill, so the result set also carries those
            // metadata tables.
            DsDaten.Merge(DsMetaDaten);

            return DsDaten.Tables["PersonPWD"];

        }

    }
}
