/*
 * Reads and updates a person's Active Directory login domain through one shared
 * ActiveDirectoryAccessLib.UserLoginDomain data object. UpdateUserLoginDomain edits only rows
 * already loaded into that object. GetUserLoginDomain must therefore run first, for the same
 * person on the same instance.
 */
using Midetec.ActiveDirectoryAccessLib;
using System;
using System.Data;
using System.Linq;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class UserLoginDomain
    {
        ActiveDirectoryAccessLib.UserLoginDomain userLoginDomain = new ActiveDirectoryAccessLib.UserLoginDomain();

        public bool GetUserLoginDomain(Guid pk_person, out string domain)
        {
            domain = string.Empty;
            userLoginDomain.GetDaten(pk_person);
            // Returns true only when exactly one row exists, its AuthenticateInActiveDirectory is
            // true and its Domain is non-empty. On every false result, domain is the empty string,
            // because Convert.ToString yields an empty string for DBNull.
            if (userLoginDomain.DsDaten.Tables[nameof(ActiveDirectoryAccessLib.UserLoginDomain)].Rows.Count == 1 &&
                userLoginDomain.DsDaten.Tables[nameof(ActiveDirectoryAccessLib.UserLoginDomain)].AsEnumerable().Select(w => w.Field<bool>("AuthenticateInActiveDirectory")).First())
            {                
                domain = Convert.ToString(userLoginDomain.DsDaten.Tables[nameof(ActiveDirectoryAccessLib.UserLoginDomain)].Rows[0]["Domain"]);
                if (!String.IsNullOrEmpty(domain))
                {
                    return true;
                }
            }            
            return false;
        }

        public void UpdateUserLoginDomain(Guid pk_person, string domain)
        {
            // Find searches the table's primary key. A person who was not loaded earlier gives
            // null, and the method then saves nothing.
            DataRow datarow = userLoginDomain.DsDaten.Tables[nameof(ActiveDirectoryAccessLib.UserLoginDomain)].Rows.Find(pk_person);
            if (datarow != null)
            {
                datarow["AuthenticateInActiveDirectory"] = true;
                datarow["Domain"] = domain;                
                userLoginDomain.Update();           
            }            
        }
    }
}
