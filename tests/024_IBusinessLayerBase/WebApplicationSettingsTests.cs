/*
 * Checks the static session store of WebApplicationSettings. Values stored as text under a session
 * id are read back typed, a text that does not parse as a Guid yields Guid.Empty, and after the
 * session is removed a read returns null.
 */
using System;
using IBusinessLayerBase;
using Xunit;

namespace Tests.IBusinessLayerBaseTests
{
    public class WebApplicationSettingsTests
    {
        [Fact]
        public void SimulatedSessionStoreReadsGuidsStoredAsTextAndForgetsRemovedSessions()
        {
            // A fresh Guid as session id keeps this test's entries apart from anything else in the
            // shared static store.
            string session = Guid.NewGuid().ToString();
            Guid ticket = Guid.NewGuid();

            WebApplicationSettings.SetSessionKeyValue(session, WebApplicationSettings.SessionValueKey.Ticket, ticket.ToString());
            WebApplicationSettings.SetSessionKeyValue(session, "Nummer", "keine Guid");

            Assert.Equal(ticket, WebApplicationSettings.GetSessionKeyValue<Guid>(session, WebApplicationSettings.SessionValueKey.Ticket));
            Assert.Equal(Guid.Empty, WebApplicationSettings.GetSessionKeyValue<Guid>(session, "Nummer"));

            WebApplicationSettings.RemoveSessionWrapper(session);
            Assert.Null(WebApplicationSettings.GetSessionKeyValue<string>(session, "Nummer"));
        }
    }
}
