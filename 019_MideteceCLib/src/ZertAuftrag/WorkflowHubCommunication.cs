/*
 * Holds one workflow communication entry. The constructor generates a comb Guid key, stamps the
 * current local time, and takes the text, user and system-message flag from its arguments.
 */
using Midetec.Core;
using System;

namespace Midetec.eCLib.ZertAuftrag
{
    public class WorkflowHubCommunication
    {
        public WorkflowHubCommunication(string comment, Guid fkUser, string userName, bool isSystemMessage)
        {
            this.PK_Kommunikation = GuidEx.NewCombGuid();
            // DateTime.Now is local time, the same way Kommunikation.addNewRow stamps its rows.
            this.Timestamp = DateTime.Now;
            this.Anmerkung = comment;
            this.UserName = userName;
            this.FK_User = fkUser;
            this.IsSystemMessage = isSystemMessage;
        }

        public bool IsSystemMessage
        {
            get;
            set;
        }

        public Guid PK_Kommunikation { get; set; }

        public string Anmerkung { get; set; }

        public Guid FK_User { get; set; }

        public string UserName { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
