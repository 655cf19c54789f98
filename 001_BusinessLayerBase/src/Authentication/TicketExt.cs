/*
 * Creates tickets through the protected base constructor with a new comb-GUID ID and a UserExt
 * user, using "EN-GB" when no language is given; it sets no IP, browser or session and writes no
 * log row.
 */
using System;
using Midetec.Core;

namespace BusinessLayerBase.Authentication
{
    public class TicketExt : Ticket
    {
        public TicketExt()
            : this("EN-GB")
        {
        }

        public TicketExt(string sprache)
            : base(GuidEx.NewCombGuid().ToString())
        {
            user = new UserExt(sprache);
        }

        public TicketExt(Guid pk_User, string sprache)
            :base(GuidEx.NewCombGuid().ToString())
        {
            user = new UserExt(pk_User, sprache);
        }
    }
}
