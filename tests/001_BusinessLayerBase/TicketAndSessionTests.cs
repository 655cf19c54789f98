/*
 * Checks a ticket built without a server: its context keys, and how it goes through the state
 * service. The state service keeps a light copy of the ticket for each session id. A ticket
 * rebuilt from that copy, session context values and cleanup are then checked in that order.
 */
using System;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using Xunit;

namespace Tests.BusinessLayerBaseTests
{
    public class TicketAndSessionTests
    {
        [Fact]
        public void OfflineTicketKeepsItsContextAndTravelsThroughTheStateService()
        {
            var pkUser = Guid.NewGuid();
            var ticket = new TicketExt(pkUser, "de-DE");

            // Context keys ignore case; null removes; "Sprache" also sets the user's language.
            ticket["Mode"] = "edit";
            // Setting the context key "Sprache" also changes ticket.Sprache, as the assert on it
            // shows.
            ticket["Sprache"] = "fr-FR";
            Assert.Equal("edit", ticket["MODE"]);
            Assert.Equal("edit", ticket.Mode);
            Assert.Equal("fr-FR", ticket.Sprache);
            ticket["mode"] = null;
            Assert.Null(ticket.Mode);

            // The web keeps a light copy per session and rebuilds the ticket from it.
            var sessionId = Guid.NewGuid().ToString();
            var state = StateServiceProvider.Instanz;
            Assert.True(state.PushTicket(sessionId, new TicketLight(ticket.TicketID, ticket.User, ticket.Sprache, sessionId)));
            // A second push for a session id that already has a ticket is refused. The later
            // checks show that the first ticket, with its id and fr-FR, is the one kept.
            Assert.False(state.PushTicket(sessionId, new TicketLight(Guid.NewGuid().ToString(), ticket.User, "en-GB", sessionId)));

            // The light copy holds the user as the string form of the Guid, so PK_User compares
            // against pkUser.ToString().
            var rebuilt = new Ticket(state.GetTicket(sessionId));
            Assert.Equal(ticket.TicketID, rebuilt.TicketID);
            Assert.Equal(pkUser.ToString(), rebuilt.User.PK_User);
            Assert.Equal("fr-FR", rebuilt.Sprache);

            state.SetContextDetail(sessionId, "Filter", 42);
            Assert.Equal(42, state.GetContextDetail<int>(sessionId, "Filter"));
            // GetContext hands out a copy, so writing 7 into it leaves the stored 42 as it was.
            state.GetContext(sessionId)["Filter"] = 7; // a copy
            Assert.Equal(42, state.GetContextDetail<int>(sessionId, "Filter"));

            // Cleanup returns the ticket it removes, so a second GetTicket for the session gives
            // null.
            Assert.NotNull(state.CleanupTicket(sessionId));
            Assert.Null(state.GetTicket(sessionId));
        }
    }
}
