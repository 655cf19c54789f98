/*
 * Creates an authentication ticket for a login. UserFactory checks the credentials and builds the
 * user, and the ticket wraps that user together with the host address, browser and session id.
 */
using System;
using BusinessLayerBase.Authentication;

namespace Midetec.eCLib.Ticket
{
    // Inside the namespace, so that it wins over the class Midetec.eCLib.User.
    using User = BusinessLayerBase.Authentication.User;
    public class TicketFactory
    {
        /// <summary>
        /// Text of the exception thrown when the credentials do not produce a user.
        /// </summary>
        protected static string UserNotValidMessage = "User not valid!";

        public static BusinessLayerBase.Authentication.Ticket CreateInstance(string login, string password, string userHostAddress, string browser = null, string sessionId = null,  bool ntUser = false)
        {
            // A null user means authentication failed. It is turned into an exception, so callers
            // never receive a ticket for invalid credentials.
            User user = UserFactory.CreateInstance(login, password, ntUser);

            //user not valid
            if (user == null)
                throw new Exception(UserNotValidMessage);

            //Create login ticket
            BusinessLayerBase.Authentication.Ticket ticket = new BusinessLayerBase.Authentication.Ticket(user, userHostAddress, browser, sessionId);

            return ticket;
        }
    }
}
