/*
 * Holds a reduced ticket: its ID, language, session and a UserLight copy of the user's key, names
 * and languages. Ticket(ITicketLight) turns it back into a full ticket and reuses the
 * LocObjectStore this class creates on first use.
 */
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;


namespace BusinessLayerBase.Authentication
{
    public class TicketLight : ITicketLight
    {
        private ILocObjectStore _locObjectStore;

        public TicketLight(string ticketId, IUser user, string sprache, string sessionID)
        {
            TicketID = ticketId;
            Sprache = sprache;
            SessionID = sessionID;

            // Builds a new UserLight, so later changes to the source user's languages are not seen
            // here.
            var newUser = new UserLight(user.PK_UserUI, user.Vorname, user.Nachname, user.UserName)
            {
                Sprache = user.Sprache,
                SpracheUI = user.SpracheUI,
            };
            User = newUser;
        }

        public string TicketID { get; set; }

        public IUserLight User { get; set; }

        public string Sprache { get; set; }

        public string SessionID { get; set; }

        public ILocObjectStore LocObjectStoreWeb
        {
            get
            {
                if (_locObjectStore == null)
                    _locObjectStore = new LocObjectStore();
                return _locObjectStore;
            }
        }
    }
}
