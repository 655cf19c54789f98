/*
 * Lists the groups of a domain that new users should be added to. It loads the group table for the
 * domain name and keeps the rows whose AddNewUserToGroup value converts to true. Each kept row
 * becomes a Group with the row's Groupname and the domain's name.
 */
using ValnoVio.eCInterfaces.DataContracts;
using Midetec.ActiveDirectoryAccessLib;
using Midetec.ActiveDirectoryAccess.LinqExtentions;
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class ActiveDirectoryAccessGroups
    {        
        public IEnumerable<Group> Groups(Domain domain)
        {
            ActiveDirectoryAccessLib.ActiveDirectoryAccessGroups activeDirectoryAccessGroups = new ActiveDirectoryAccessLib.ActiveDirectoryAccessGroups();
            activeDirectoryAccessGroups.GetDaten(domain.DomainName);
            return activeDirectoryAccessGroups.DsDaten.Tables[nameof(ActiveDirectoryAccessLib.ActiveDirectoryAccessGroups)].AsEnumerable().Where(dr => Convert.ToBoolean(dr["AddNewUserToGroup"])).ForEach(dr => new Group() { Name = dr["Groupname"].ToString(), Domain = domain.DomainName });
        }
    }     
}
