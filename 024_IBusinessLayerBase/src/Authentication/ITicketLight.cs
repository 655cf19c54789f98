/*
 * Reduced ticket contract with session ID, ticket ID, user, language text and localization store.
 */
namespace IBusinessLayerBase.Authentication {
	public interface ITicketLight {

		string SessionID { get; }
		string TicketID { get; }
		IUserLight User { get; }

		string Sprache { get; }
		ILocObjectStore LocObjectStoreWeb { get; }
	}
}
